/*
 * Shapes the issuance response as a wrapper holding a nullable Resultado. Resultado echoes the
 * submitted payload fields and adds values the bank fills in, such as barcode, digitable line,
 * status, PDF and QR code. It reuses PagadorSicoob and BeneficiarioFinal from the payload. Numeric
 * and bool members are not nullable, so a field missing from the response reads as 0 or false and
 * cannot be told apart from a real zero.
 */
namespace BrinoNor.Boletos.Bancos.Sicoob_V3
{
    public class RetornoBoletoSicoobV3
    {
        /// <summary>
        /// Null when the response has no result object, so callers must check it before reading any
        /// field.
        /// </summary>
        public Resultado? Resultado { get; set; }
    }

    public class Resultado
    {
        public long NumeroCliente { get; set; }

        public int CodigoModalidade { get; set; }

        public long NumeroContaCorrente { get; set; }

        public long NossoNumero { get; set; }

        public string? SeuNumero { get; set; }

        public string? CodigoEspecieDocumento { get; set; }

        public string? DataEmissao { get; set; }

        public string? CodigoBarras { get; set; }

        public string? LinhaDigitavel { get; set; }

        public decimal Valor { get; set; }

        public string? DataVencimento { get; set; }

        /// <summary>
        /// The three discount values and the rebate are plain decimals, so an absent value shows up
        /// as 0.
        /// </summary>
        public decimal ValorAbatimento { get; set; }

        public int TipoDesconto { get; set; }

        public decimal ValorPrimeiroDesconto { get; set; }

        public decimal ValorSegundoDesconto { get; set; }

        public decimal ValorTerceiroDesconto { get; set; }

        public decimal ValorMulta { get; set; }

        public decimal ValorJurosMora { get; set; }

        public int NumeroParcela { get; set; }

        public bool Aceite { get; set; }

        public PagadorSicoob? Pagador { get; set; }

        public BeneficiarioFinal? BeneficiarioFinal { get; set; }

        public string[]? MensagensInstrucao { get; set; }

        public string? IdentificacaoBoletoEmpresa { get; set; }

        public int QuantidadeDiasFloat { get; set; }

        public int TipoJurosMora { get; set; }

        public string? DataJurosMora { get; set; }

        public int TipoMulta { get; set; }

        public string? DataMulta { get; set; }

        public int IdentificacaoDistribuicaoBoleto { get; set; }

        public int CodigoProtesto { get; set; }

        public int CodigoNegativacao { get; set; }

        public string? SituacaoBoleto { get; set; }

        /// <summary>
        /// Kept as the raw string from the response, with no decoding here.
        /// </summary>
        public string? PdfBoleto { get; set; }

        public string? QrCode { get; set; }

        public long NumeroContratoCobranca { get; set; }
    }
}
