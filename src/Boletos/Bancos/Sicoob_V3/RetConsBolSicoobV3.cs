/*
 * Holds the result of a boleto lookup as plain data: an outer object whose single property,
 * resultado, carries the boleto's fields, with the payer, final beneficiary and history entries as
 * nested classes. No method runs here. Values arrive only through the public setters, and nothing
 * checks or converts them.
 */
namespace BrinoNor.Boletos.Bancos.Sicoob_V3
{
    public class RetConsBolSicoobV3
    {
        /// <summary>
        /// resultado starts as an empty Resultado, so reading its fields needs no null check unless
        /// something assigns null. Its numbers then read 0 and its strings null.
        /// </summary>
        public Resultado resultado { get; set; } = new();

        public class Resultado
        {
            public int numeroCliente { get; set; }

            public int codigoModalidade { get; set; }

            public int numeroContaCorrente { get; set; }

            public int nossoNumero { get; set; }

            public string seuNumero { get; set; }

            public string codigoEspecieDocumento { get; set; }

            /// <summary>
            /// Dates such as dataEmissao, dataVencimento, dataJurosMora and dataMulta are kept as
            /// strings, so any parsing happens in whatever code reads them.
            /// </summary>
            public string dataEmissao { get; set; }

            public string codigoBarras { get; set; }

            public string linhaDigitavel { get; set; }

            public float valor { get; set; }

            public string dataVencimento { get; set; }

            public float valorAbatimento { get; set; }

            public int tipoDesconto { get; set; }

            public float valorMulta { get; set; }

            public float valorJurosMora { get; set; }

            public int numeroParcela { get; set; }

            public bool aceite { get; set; }

            /// <summary>
            /// Unlike resultado, pagador, beneficiarioFinal, mensagensInstrucao and listaHistorico
            /// start as null, so readers must handle them being absent.
            /// </summary>
            public Pagador pagador { get; set; }

            public Beneficiariofinal beneficiarioFinal { get; set; }

            public string[] mensagensInstrucao { get; set; }

            public string identificacaoBoletoEmpresa { get; set; }

            public int quantidadeDiasFloat { get; set; }

            public Listahistorico[] listaHistorico { get; set; }

            public int tipoJurosMora { get; set; }

            public string dataJurosMora { get; set; }

            public int tipoMulta { get; set; }

            public string dataMulta { get; set; }

            public string situacaoBoleto { get; set; }

            public string qrCode { get; set; }

            public int numeroContratoCobranca { get; set; }
        }

        public class Pagador
        {
            public string nome { get; set; }

            public string numeroCpfCnpj { get; set; }

            public string endereco { get; set; }

            public string bairro { get; set; }

            public string cidade { get; set; }

            public string cep { get; set; }

            public string uf { get; set; }
        }

        public class Beneficiariofinal
        {
            public string nome { get; set; }

            public string numeroCpfCnpj { get; set; }
        }

        /// <summary>
        /// Each history entry keeps its date, type and description as strings.
        /// </summary>
        public class Listahistorico
        {
            public string dataHistorico { get; set; }

            public string tipoHistorico { get; set; }

            public string descricaoHistorico { get; set; }
        }
    }
}
