/*
 * Holds a client contact (person, email, WhatsApp) plus three Danf, Xml and Boleto flags. Strings
 * default to empty.
 */
namespace BrinoNor.Cliente
{
    public class ViewContatoCliente
    {
        public bool Danf { get; set; }
        public bool Xml { get; set; }
        public bool Boleto { get; set; }
        public string Pessoa { get; set; } = "";
        public string Email { get; set; } = "";
        public string WhatsApp { get; set; } = "";
    }
}
