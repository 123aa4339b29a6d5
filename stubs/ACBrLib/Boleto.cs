// Stands in for the ACBrLib .NET wrappers (not served): NF-e building, signing and SEFAZ's answers, DF-e and e-mail (the NFe files), and here the boleto enums the slip code uses, stored as ints.
namespace ACBrLib.Boleto
{
    public enum TipoDesconto { tdNaoConcederDesconto, ValorFixoAteDataInformada, PercentualAteDataInformada }

    public enum CodigoJuros { Valor_Dia, Taxa_Mensal, Isento, Valor_Mes, Taxa_Diaria_Base_2024 }

    public enum ACBrCodigoMulta { Valor_Fixo, Percentual, Isento }

    public enum TipoDiasIntrucao { diCorridos, diUteis }

    public enum CodigoNegativacao { cnNaoProtestar }

    public enum TipoImpressao { tipNormal }

    public enum CarteiraEnvio { tceCedente }
}
