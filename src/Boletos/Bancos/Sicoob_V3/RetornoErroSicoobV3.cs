/*
 * Shapes an error body as a nullable array of messages, each carrying text and a code.
 */
namespace BrinoNor.Boletos.Bancos.Sicoob_V3
{
    public class RetornoErroSicoobV3
    {
        public MensagemSicoob[]? Mensagens { get; set; }
    }

    public class MensagemSicoob
    {
        public string Mensagem { get; set; } = "";

        public string Codigo { get; set; } = "";
    }
}
