/*
 * Plain data holder for one NF-e send, carrying identifiers, recipient details, note value and XML
 * path.
 */
namespace BrinoNor.Nfe
{
    public class InfEnvioNfe
    {
        public int cNfe { get; set; }
        /// <summary>
        /// String properties start as "", so readers get empty text instead of null.
        /// </summary>
        public string Nfe { get; set; } = "";
        public int NNfe { get; set; }
        public int IdCliente { get; set; }
        public string CodVenda { get; set; } = "";

        public string Email { get; set; } = "";
        public string UfDestino { get; set; } = "";
        public decimal VlNota { get; set; }

        public string CaminhoXml { get; set; } = "";

        /// <summary>
        /// Starts as a new contact object, so Contato is not null unless it is reassigned.
        /// </summary>
        public Cliente.ViewContatoCliente Contato { get; set; } = new Cliente.ViewContatoCliente();

    }
}
