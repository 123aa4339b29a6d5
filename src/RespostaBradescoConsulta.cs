/// <summary>
/// Flat property bag for one query response. Numeric members start at 0 and text members at null.
/// Many names match RespostaBradesco members without the 10 suffix, yet types can differ:
/// identTitDda is long here and int there.
/// </summary>
public class RespostaBradescoConsulta
{
    /// <summary>
    /// agencCred and ctaCred are int while digCred is text, so digCred keeps whatever characters it
    /// receives.
    /// </summary>
    public int agencCred { get; set; } = 0;
    public int ctaCred { get; set; } = 0;
    public string digCred { get; set; }
    public int razCredt { get; set; } = 0;
    public int cip { get; set; } = 0;
    public int codStatus { get; set; } = 0;
    public string status { get; set; }
    /// <summary>
    /// cnpjCpfCedente is long here, while RespostaBradesco keeps the same name as a string, so code
    /// reading both must convert one side.
    /// </summary>
    public long cnpjCpfCedente { get; set; } = 0;
    public string nomeCedente { get; set; }
    public string endCedente { get; set; }
    public string nroEndCed { get; set; }
    public string comEndCed { get; set; }
    public string baiCedente { get; set; }
    public int cepEndCed { get; set; } = 0;
    public int cepcCedente { get; set; } = 0;
    public string cidCedente { get; set; }
    public string ufCedente { get; set; }
    public string nomeSacado { get; set; }
    public long cnpjSacado { get; set; } = 0;
    public string endSacado { get; set; }
    public string baiSacado { get; set; }
    public int cepSacado { get; set; } = 0;
    /// <summary>
    /// cepcSacado is a string while cepcCedente and cepcSacador are int, so only this one keeps
    /// leading zeros.
    /// </summary>
    public string cepcSacado { get; set; }
    public string cidSacado { get; set; }
    public string ufSacado { get; set; }
    public string enderecoEma { get; set; }
    public string cebp { get; set; }
    public string debitoAuto { get; set; }
    public string aceite { get; set; }
    public long cnpjSacador { get; set; } = 0;
    public string nomeSacador { get; set; }
    public string endSacador { get; set; }
    public int cepSacador { get; set; } = 0;
    public int cepcSacador { get; set; } = 0;
    public string cidSacador { get; set; }
    public string ufSacador { get; set; }
    public int cense { get; set; } = 0;
    public int agenOper { get; set; } = 0;
    public int bcoDepos { get; set; } = 0;
    public int agenDepos { get; set; } = 0;
    public string snumero { get; set; }
    public string especDocto { get; set; }
    public string descrEspec { get; set; }
    public string dataReg { get; set; }
    public string dataEmis { get; set; }
    /// <summary>
    /// Dates named with data are strings that stay null when absent; nothing here parses them.
    /// </summary>
    public string dataVencto { get; set; }
    public string especMoeda { get; set; }
    public int qtdeMoeda { get; set; } = 0;
    public int qtdeCas { get; set; } = 0;
    public string descrMoeda { get; set; }
    /// <summary>
    /// valMoeda, valorIof, valAbat and valMulta are int, so they hold whole numbers only.
    /// </summary>
    public int valMoeda { get; set; } = 0;
    public int valorIof { get; set; } = 0;
    public int valAbat { get; set; } = 0;
    public string dataMulta { get; set; }
    public int diasMulta { get; set; } = 0;
    public int valMulta { get; set; } = 0;
    public int qtdeCasMul { get; set; } = 0;
    public int codValMul { get; set; } = 0;
    public string descrMulta { get; set; }
    public string dataPerm { get; set; }
    public int diasJuros { get; set; } = 0;
    public int valPerm { get; set; } = 0;
    public int codComisPerm { get; set; } = 0;
    /// <summary>
    /// The three discount groups repeat the same five members, dataDescN, valDescN, qtdeCasDeN,
    /// codValDeN and descrDescN, with N being 1, 2 or 3.
    /// </summary>
    public string dataDesc1 { get; set; }
    public int valDesc1 { get; set; } = 0;
    public int qtdeCasDe1 { get; set; } = 0;
    public int codValDe1 { get; set; } = 0;
    public string descrDesc1 { get; set; }
    public string dataDesc2 { get; set; }
    public int valDesc2 { get; set; } = 0;
    public int qtdeCasDe2 { get; set; } = 0;
    public int codValDe2 { get; set; } = 0;
    public string descrDesc2 { get; set; }
    public string dataDesc3 { get; set; }
    public int valDesc3 { get; set; } = 0;
    public int qtdeCasDe3 { get; set; } = 0;
    public int codValDe3 { get; set; } = 0;
    public string descrDesc3 { get; set; }
    public string dataInstr { get; set; }
    public int diasProt { get; set; } = 0;
    public string dataCartor { get; set; }
    public string numCartor { get; set; }
    public string numProtoc { get; set; }
    public string dataPedSus { get; set; }
    public string dataSust { get; set; }
    public int despCart { get; set; } = 0;
    public int bcoCentr { get; set; } = 0;
    public int ageCentr { get; set; } = 0;
    public int acessEsc { get; set; } = 0;
    public string tipEndo { get; set; }
    public int oriProt { get; set; } = 0;
    public string corige35 { get; set; }
    public int ctpoVencto { get; set; } = 0;
    public int codInscrProt { get; set; } = 0;
    public int qtdDiasDecurPrz { get; set; } = 0;
    public string ctrlPartic { get; set; }
    public int diasComisPerm { get; set; } = 0;
    public int qmoedaComisPerm { get; set; } = 0;
    public string indTitParceld { get; set; }
    public string indParcelaPrin { get; set; }
    public string indBoletoDda { get; set; }
    public string codBarras { get; set; }
    public string linhaDig { get; set; }
    public int valorMoedaBol { get; set; } = 0;
    public string dataVenctoBol { get; set; }
    public string dataLimitePgt { get; set; }
    public int dataImpressao { get; set; } = 0;
    public int horaImpressao { get; set; } = 0;
    /// <summary>
    /// identTitDda is long here but int in RespostaBradesco, so a value above 2147483647 fits only
    /// in this class.
    /// </summary>
    public long identTitDda { get; set; } = 0;
    public string exibeLinDig { get; set; }
    public string permitePgtoParcial { get; set; }
    public int qtdePgtoParcial { get; set; } = 0;
    /// <summary>
    /// dtPagto and dtBaixa are int, unlike the string dates above, and read 0 when not set.
    /// </summary>
    public int dtPagto { get; set; } = 0;
    /// <summary>
    /// vlrPagto is a binary float with about seven significant decimal digits, unlike the decimal
    /// Total in ImporPed. For example, 1234.56f is stored as a value only close to 1234.56.
    /// </summary>
    public float vlrPagto { get; set; } = 0;
    public int qtdPagto { get; set; } = 0;
    public int dtBaixa { get; set; } = 0;
    public int bcoProc { get; set; } = 0;
    public int ageProc { get; set; } = 0;
    public int codBaixa { get; set; } = 0;
    public string descBaixa { get; set; }
    /// <summary>
    /// codMensagem and mensagem are strings that stay null when absent, so read them with a null
    /// check.
    /// </summary>
    public string codMensagem { get; set; }
    public string mensagem { get; set; }
    /// <summary>
    /// base64 is a plain string; nothing here decodes it or checks its content.
    /// </summary>
    public string base64 { get; set; }
    public string schavePix { get; set; }
    public string semvQrcode { get; set; }
    public string sfiller { get; set; }

}
