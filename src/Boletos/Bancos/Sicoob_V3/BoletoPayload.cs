using System;

namespace BrinoNor.Boletos.Bancos.Sicoob_V3
{
    /// <summary>
    /// Payload de emissão do boleto Sicoob (POST /cobranca-bancaria/v3/boletos).
    /// </summary>
    public class BoletoPayload
    {
        /// <summary>
        /// Sicoob payload property names have no JsonPropertyName attributes, so the wire names
        /// depend on the serializer options used when sending.
        /// </summary>
        public long NumeroCliente { get; set; }
        public int CodigoModalidade { get; set; }
        public long NumeroContaCorrente { get; set; }

        /// <summary>Número de nosso número (8 dígitos).</summary>
        public long NossoNumero { get; set; }

        /// <summary>Obrigatório: 1 = Cooperativa emite, 2 = Cliente emite.</summary>
        public int IdentificacaoEmissaoBoleto { get; set; }

        /// <summary>
        /// Obrigatório: 1 = cooperativa distribui, 2 = cliente distribui.
        /// </summary>
        public int IdentificacaoDistribuicaoBoleto { get; set; }

        /// <summary>Valor nominal do título.</summary>
        public decimal Valor { get; set; }

        /// <summary>0=Sem, 1=Valor fixo ata, 2=Percentual, 3=Data especificada.</summary>
        public int TipoDesconto { get; set; }

        /// <summary>0=Sem, 1=Valor fixo, 2=Percentual.</summary>
        public int TipoMulta { get; set; }

        /// <summary>Formato yyyy-MM-dd.</summary>
        public string? DataMulta { get; set; }

        /// <summary>Valor ou percentual conforme TipoMulta.</summary>
        public decimal? ValorMulta { get; set; }

        /// <summary>0=Sem, 1=Valor/dia, 2=Taxa mensal, 3=Isento.</summary>
        public int TipoJurosMora { get; set; }

        /// <summary>
        /// Expected yyyy-MM-dd like the other date strings; used together with TipoJurosMora.
        /// </summary>
        public string? DataJurosMora { get; set; }

        /// <summary>Juros conforme TipoJurosMora (valor em reais ou taxa em %).</summary>
        public decimal? ValorJurosMora { get; set; }

        /// <summary>1–9.</summary>
        public int NumeroParcela { get; set; }

        /// <summary>
        /// Non-nullable, so it is always sent, false unless set.
        /// </summary>
        public bool Aceite { get; set; }

        /// <summary>0=Sem, 1=Negativação expressa automática, 3=Não protestar, 4=Suspender negativação.</summary>
        public int CodigoNegativacao { get; set; }

        /// <summary>0=Sem, 1=Protesto corrido, 3=Não protestar.</summary>
        public int CodigoProtesto { get; set; }

        /// <summary>DM, NP, RC, DS, CC, ME, TM, NF, DV, OT.</summary>
        public string CodigoEspecieDocumento { get; set; } = "";

        /// <summary>Formato yyyy-MM-dd.</summary>
        public string DataEmissao { get; set; } = "";

        /// <summary>
        /// Defaults to empty rather than null, so it is serialized as "" when not set.
        /// </summary>
        public string SeuNumero { get; set; } = "";

        /// <summary>Identificador opcional do próprio sistema do cedente (até 25 caracteres).</summary>
        public string IdentificacaoBoletoEmpresa { get; set; } = "";

        /// <summary>Formato yyyy-MM-dd. Observar regra: sem vencimento "aberto" ou > 30 anos.</summary>
        public string DataVencimento { get; set; } = "";

        /// <summary>
        /// Always initialized, so the payer object is always part of the payload.
        /// </summary>
        public PagadorSicoob Pagador { get; set; } = new();

        /// <summary>Opcional — beneficiário final do título (pessoa diferente do cedente/favorecido).</summary>
        public BeneficiarioFinal? BeneficiarioFinal { get; set; }

        /// <summary>
        /// Empty array by default, so an empty list is sent rather than null.
        /// </summary>
        public string[] MensagensInstrucao { get; set; } = Array.Empty<string>();

        /// <summary>Gerar PDF do boleto na emissão (campo gerarPDF).</summary>
        public bool GerarPdf { get; set; }

        /// <summary>Cadastrar cobrança PIX no boleto (1 sim / 0 não).</summary>
        public int CodigoCadastrarPIX { get; set; }
    }

    /// <summary>
    /// Campo beneficiarioFinal (opcional, hierarquiaPessoas 6) da cobrança bancária imediata Sicoob.
    /// </summary>
    public class BeneficiarioFinal
    {
        /// <summary>Nome ou razão social. Campo "nome" (maxLength 25 no contrato).</summary>
        public string Nome { get; set; } = "";

        /// <summary>CPF (11) ou CNPJ (14) apenas dígitos. Campo "numeroCpfCnpj".</summary>
        public string NumeroCpfCnpj { get; set; } = "";
    }
}
