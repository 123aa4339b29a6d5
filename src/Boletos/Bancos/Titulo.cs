/*
 * Holds every field of one boleto in a single mutable object: amounts, due and document dates,
 * interest, fine, discount, protest and negativação settings typed with ACBrLib.Boleto enums,
 * message lists, and the payer as a nested Pagador. It has no logic; callers fill it field by
 * field and read it back. Its only defaults are empty strings, empty lists, a new Pagador and
 * CodigoNegativacao set to cnNaoProtestar.
 */
using ACBrLib.Boleto;

namespace BrinoNor.Boletos.Bancos;

public class Titulo
{
    #region Propriedades

    public int Aceite { get; set; }

    public TipoDiasIntrucao TipoDiasProtesto { get; set; } 

    public TipoDiasIntrucao TipoDiasNegativacao { get; set; } 
 
    public TipoImpressao TipoImpressao { get; set; } 

    public TipoDesconto TipoDesconto { get; set; } 

    public TipoDesconto TipoDesconto2 { get; set; } 

    public TipoDesconto TipoDesconto3 { get; set; } 

    public CarteiraEnvio CarteiraEnvio { get; set; } 

    public bool MultaValorFixo { get; set; }

    public string LinhaDigitavel { get; set; } = "";

    /// <summary>
    /// Defaults to cnNaoProtestar, so negativação stays off unless a caller picks another code.
    /// </summary>
    public CodigoNegativacao CodigoNegativacao { get; set; } = CodigoNegativacao.cnNaoProtestar;

    public string NumeroDocumento { get; set; } = "";

    public string Especie { get; set; } = "";

    public string Carteira { get; set; } = "";

    public string NossoNumero { get; set; } = "";

    /// <summary>
    /// The only string property without an initializer, so it is null, not empty, until set.
    /// </summary>
    public string LocalPagamento { get; set; }
    
    public string EspecieMod { get; set; } = "";

    public DateTime Vencimento { get; set; }

    public DateTime DataDocumento { get; set; }

    public DateTime DataProcessamento { get; set; }

    /// <summary>
    /// The nullable dates stay null when unset, unlike Vencimento and the other plain DateTime
    /// fields, which default to DateTime.MinValue.
    /// </summary>
    public DateTime? DataDesconto { get; set; }

    public DateTime? DataMoraJuros { get; set; }

    public ACBrCodigoMulta CodigoMulta { get; set; }

    public DateTime? DataMulta { get; set; }

    public int DiasDeProtesto { get; set; }

    public DateTime? DataProtesto { get; set; }

    public int DiasDeNegativacao { get; set; }

    public DateTime? DataNegativacao { get; set; }

    public decimal ValorDocumento { get; set; }

    public decimal ValorDesconto { get; set; }

    public decimal ValorMoraJuros { get; set; }

    public decimal PercentualMulta { get; set; }

    public CodigoJuros CodigoMoraJuros { get; set; }

    /// <summary>
    /// Mensagem, Detalhamento and Informativo have no setter, so callers add to the existing lists.
    /// The numbers 2, 3 and 4 are only the starting capacities, not limits.
    /// </summary>
    public List<string> Mensagem { get; } = new(2);

    public List<string> Detalhamento { get; } = new(3);

    public List<string> Informativo { get; } = new(4);

    /// <summary>
    /// Created once with the Titulo and never replaced; callers fill its properties in place.
    /// </summary>
    public Pagador Pagador { get; } = new();

    public string Instrucao1 { get; set; } = "";

    public string Instrucao2 { get; set; } = "";

    public string SeuNumero { get; set; } = "";

    public string CodigoMora { get; set; } = "";

    public string PixQrCodePayload { get; set; } = "";
    
    public string BancoCodigo { get; set; } = "";
    
    public string EspecieDoc { get; set; } = "";

    public string Instrucoes { get; set; } = "";

    public string BeneficiarioNome { get; set; } = "";

    public string BeneficiarioCnpjCpf { get; set; } = "";

    public string CodigoBarras { get; set; } = "";

    public string AgenciaCodigoBeneficiario { get; set; } = "";

    public string BancoNome { get; set; } = "";

    public string BeneficiarioEndereco { get; set; } = "";
    #endregion
}

/// <summary>
/// Payer name, e-mail, tax id and address, each starting as an empty string.
/// </summary>
public class Pagador
{
    public string Nome { get; set; } = "";

    public string Email { get; set; } = "";

    public string CNPJCPF { get; set; } = "";

    public string Logradouro { get; set; } = "";

    public string Numero { get; set; } = "";

    public string Bairro { get; set; } = "";

    public string Complemento { get; set; } = "";

    public string Cidade { get; set; } = "";

    public string UF { get; set; } = "";

    public string CEP { get; set; } = "";
}
