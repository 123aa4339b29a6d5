/*
 * Two plain result holders with no behaviour: one for a boleto registration reply with its amount,
 * codes, PDF, QR code and error text, the other for a boleto query reply with its settlement code
 * and error.
 */
namespace BrinoNor.Boletos.Bancos
{
    public class RetornoRegistroPadrao
    {
        public decimal Valor { get; set; }

        public string CodigoBarras { get; set; } = "";

        public string LinhaDigitavel { get; set; } = "";

        public string PdfBoleto { get; set; } = "";

        public string QrCode { get; set; } = "";

        public string MsgErro { get; set; } = "";
    }

    public class ConsultaBoletoPadrao
    {
        public int BaixaCodigo { get; set; }

        public string NossoNumero { get; set; } = "";

        public string SeuNumero { get; set; } = "";

        /// <summary>
        /// Stays DateTime.MinValue until a caller sets a due date, so readers can tell an unset
        /// date apart.
        /// </summary>
        public DateTime DataVencimento { get; set; } = DateTime.MinValue;

        public string BaixaDesc { get; set; } = "";

        public string Erro { get; set; } = "";
    }
}
