/*
 * Settings for one boleto account. ConfigCedenteBoleto creates its Cedente, CedenteWebservice and
 * Webservice parts in property initializers, so a new instance never has those three null. The
 * alias lets Cedente.Banco name the BrinoNor Bancos type.
 */
using BrinoNorBancos = BrinoNor.Boletos.Bancos.Bancos;

public class ConfigCedenteBoleto
{
    public int Id { get; set; } = 0;
    public bool Log { get; set; } = false;
    /// <summary>
    /// Assigning null to Cedente, CedenteWebservice or Webservice through the public setter removes
    /// that guarantee.
    /// </summary>
    public Cedente Cedente { get; set; } = new Cedente();
    public CedenteWebservice CedenteWebservice { get; set; } = new CedenteWebservice();
    public Webservice Webservice { get; set; } = new Webservice();
}

public class Cedente
{
    /// <summary>
    /// Every string member of these classes starts empty rather than null, so it can be read or
    /// concatenated without a null check.
    /// </summary>
    public string Agencia { get; set; } = "";
    public string AgenciaDigito { get; set; } = "";
    public string Conta { get; set; } = "";
    public string ContaDigito { get; set; } = "";
    /// <summary>
    /// Only property here with no default, so it starts at the default value of BrinoNorBancos.
    /// </summary>
    public BrinoNorBancos Banco { get; set; } 
    public string CodigoTransmissao { get; set; } = "";
    public string Convenio { get; set; } = "";
    public string Modalidade { get; set; } = "";
    public string CodigoCedente { get; set; } = "";
    public string ResponEmissao { get; set; } = "";
    public string Bairro { get; set; } = "";
    public string CEP { get; set; } = "";
    public string Cidade { get; set; } = "";
    public string CNPJCPF { get; set; } = "";
    public string Complemento { get; set; } = "";
    public string Logradouro { get; set; } = "";
    public string Nome { get; set; } = "";
    public string NumeroRes { get; set; } = "";
    public string Telefone { get; set; } = "";
    public string UF { get; set; } = "";
    public string TipoCarteira { get; set; } = "";
    public string TipoDocumento { get; set; } = "";
    public string TipoInscricao { get; set; } = "";
}

public class CedenteWebservice
{
    public string ClientID { get;set; } = "";
    public string ClientSecret { get; set; } = "";
}

public class Webservice
{
    public string PathGravarRegistro { get; set; } = "";
    public string PathArquivoIni { get; set; } = "";
    public string Ambiente { get; set; } = "";
    public string ArquivoCRT { get; set; } = "";
    public string ArquivoKEY { get; set; } = "";
    /// <summary>
    /// ArquivoPfx, ArquivoCRT and ArquivoKEY are plain strings; nothing here checks that they name
    /// existing files.
    /// </summary>
    public string ArquivoPfx { get; set; } = "";
    public string SenhaPfx { get; set; } = "";
}
