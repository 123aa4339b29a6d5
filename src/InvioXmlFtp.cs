/*
 * Carries an XML text with its file name, issuer and emission date, each defaulting to empty.
 */
namespace BrinoNor
{
    class InvioXmlFtp
    {
        public string DataEmissao { get; set; } = "";
        public string Xml { get; set; } = "";
        public string NomeArquivo { get; set; } = "";
        public string Emissor { get; set; } = "";
    }
}
