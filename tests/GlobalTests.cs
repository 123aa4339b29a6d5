/*
 * Checks Global's validators with one accepted and one rejected value each: a CNPJ and a document
 * that differ from their valid forms only in the final check digit, and an e-mail with nothing
 * after the @.
 */
using BrinoNor;

namespace BrinoNor.Tests
{
    public class GlobalTests
    {
        [Fact]
        public void Documentos_e_email_validos_e_um_invalido_cada()
        {
            Assert.True(Global.ValidaCnpj("11.222.333/0001-81"));
            Assert.False(Global.ValidaCnpj("11.222.333/0001-82"));
            Assert.True(Global.ValidaDocumento("529.982.247-25"));
            Assert.False(Global.ValidaDocumento("529.982.247-24"));
            Assert.True(Global.ValidaEnderecoEmail("vendas@empresa.com.br"));
            Assert.False(Global.ValidaEnderecoEmail("vendas@"));
        }
    }
}
