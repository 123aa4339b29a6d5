/// <summary>
/// Flat property bag for one response. Numeric members start at 0 and text members at null, except
/// ErrorMessage, which starts empty. Many names match RespostaBradescoConsulta members plus a 10
/// suffix, yet types differ in places.
/// </summary>
public class RespostaBradesco
{
    /// <summary>
    /// statusHttp is a plain int that defaults to 0, so an instance nobody filled can't be told
    /// apart from one that got status 0.
    /// </summary>
    public int statusHttp { get; set; } = 0;
    public int cidtfdProdCobr { get; set; } = 0;
    /// <summary>
    /// cnegocCobr is long, unlike its int neighbours, so it can hold values above 2147483647.
    /// </summary>
    public long cnegocCobr { get; set; } = 0;
    public int cpssoaJuridContr { get; set; } = 0;
    public int ctpoContrNegoc { get; set; } = 0;
    public int nseqContrNegoc { get; set; } = 0;
    public int cprodtServcOper { get; set; } = 0;
    public int ctitloCobrCdent { get; set; } = 0;
    public int tp08Reg1 { get; set; } = 0;
    public int agencCred10 { get; set; } = 0;
    public int ctaCred10 { get; set; } = 0;
    /// <summary>
    /// Text members such as digCred10 have no initializer and read as null until assigned, so check
    /// them before calling string methods on them.
    /// </summary>
    public string digCred10 { get; set; }
    public int cip10 { get; set; } = 0;
    public int codStatus10 { get; set; } = 0;
    public string status10 { get; set; }
    public string cedente10 { get; set; }
    public string endCedente10 { get; set; }
    public string baiCedente10 { get; set; }
    public int cepEndCed10 { get; set; } = 0;
    public int cepcCedente10 { get; set; } = 0;
    public string cidCedente10 { get; set; }
    public string ufCedente10 { get; set; }
    public int razCredt10 { get; set; } = 0;
    public string nomeSacado10 { get; set; }
    /// <summary>
    /// cnpjSacado10 and cnpjSacador10 are long, while cnpjCpfCedente10 further down is a string, so
    /// the three need different handling when formatted.
    /// </summary>
    public long cnpjSacado10 { get; set; } = 0;
    public string endSacado10 { get; set; }
    public string baiSacado10 { get; set; }
    public string cidSacado10 { get; set; }
    public string ufSacado10 { get; set; }
    public int cepSacado10 { get; set; } = 0;
    /// <summary>
    /// cepcSacado10 is a string, but cepcCedente10 and cepcSacador10 are int, so a leading zero
    /// survives here and is lost in those two.
    /// </summary>
    public string cepcSacado10 { get; set; }
    public string aceite10 { get; set; }
    public long cnpjSacador10 { get; set; } = 0;
    public int cepSacador10 { get; set; } = 0;
    public int cepcSacador10 { get; set; } = 0;
    public int tp08Reg2 { get; set; } = 0;
    public int cense10 { get; set; } = 0;
    public int agenOper10 { get; set; } = 0;
    public int bcoDepos10 { get; set; } = 0;
    public int agenDepos10 { get; set; } = 0;
    public string snumero10 { get; set; }
    /// <summary>
    /// Dates such as dataReg10 and dataVencto10 are kept as strings; nothing here parses them or
    /// checks their format.
    /// </summary>
    public string dataReg10 { get; set; }
    public string especDocto10 { get; set; }
    public int valorIof10 { get; set; } = 0;
    public string dataEmis10 { get; set; }
    public string especMoeda10 { get; set; }
    public int qtdeMoeda10 { get; set; } = 0;
    public int qtdeCas10 { get; set; } = 0;
    public string dataVencto10 { get; set; }
    public string descrMoeda10 { get; set; }
    /// <summary>
    /// Amounts such as valMoeda10, valAbat10 and valMulta10 are int, so they hold whole numbers
    /// only.
    /// </summary>
    public int valMoeda10 { get; set; } = 0;
    public int valAbat10 { get; set; } = 0;
    public int diasProt10 { get; set; } = 0;
    public string dataMulta10 { get; set; }
    public int valMulta10 { get; set; } = 0;
    public int qtdeCasMul10 { get; set; } = 0;
    public int codValMul10 { get; set; } = 0;
    public string dataPerm10 { get; set; }
    public int valPerm10 { get; set; } = 0;
    public int qtdeCasDe110 { get; set; } = 0;
    public int qtdeCasDe210 { get; set; } = 0;
    public int qtdeCasDe310 { get; set; } = 0;
    public int diasMulta10 { get; set; } = 0;
    public int diasJuros10 { get; set; } = 0;
    public string codBarras10 { get; set; }
    public string linhaDig10 { get; set; }
    public int despCart10 { get; set; } = 0;
    public int bcoCentr10 { get; set; } = 0;
    public int ageCentr10 { get; set; } = 0;
    public int acessEsc10 { get; set; } = 0;
    public int oriProt10 { get; set; } = 0;
    public int ctpoVencto10 { get; set; } = 0;
    public int codInscrProt10 { get; set; } = 0;
    public int codDecurPrz10 { get; set; } = 0;
    public int qtdDDecurPrz10 { get; set; } = 0;
    public int ctpoAbat10 { get; set; } = 0;
    public int codComisPerm10 { get; set; } = 0;
    public int ctpoDesc110 { get; set; } = 0;
    public int ctpoDesc210 { get; set; } = 0;
    public int ctpoDesc310 { get; set; } = 0;
    public int diasComisPerm10 { get; set; } = 0;
    public int codComisPerm101 { get; set; } = 0;
    public int qmoedaComisPerm { get; set; } = 0;
    public string cnpjCpfCedente10 { get; set; }
    public int valorMoedaBol10 { get; set; } = 0;
    public string dataVenctoBol10 { get; set; }
    public string dataLimitePgt10 { get; set; }
    /// <summary>
    /// dataImpressao10 and horaImpressao10 are int, unlike the string dates, so they can keep
    /// neither separators nor leading zeros.
    /// </summary>
    public int dataImpressao10 { get; set; } = 0;
    public int horaImpressao10 { get; set; } = 0;
    public int identTitDda10 { get; set; } = 0;
    public string exibeLinDig10 { get; set; }
    public string permPgtoParcial { get; set; }
    public int qtdePgtoParcial { get; set; } = 0;
    public string cindcdCobrMisto { get; set; }
    public string ialiasAdsaoCta { get; set; }
    public string iconcPgtoSpi { get; set; }
    public string ilinkGeracQrcd { get; set; }
    public string wqrcdPdraoMercd { get; set; }
    public int validadeAposVencimento { get; set; } = 0;
    public int sfase { get; set; } = 0;
    /// <summary>
    /// ErrorMessage is the only text member initialized to an empty string, so it can be read
    /// without a null check.
    /// </summary>
    public string ErrorMessage { get; set; } = "";
}
