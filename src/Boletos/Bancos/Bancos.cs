namespace BrinoNor.Boletos.Bancos
{
    /// <summary>Bank of a slip account (user_boletos.NomeBanco holds the name, Infor the number).</summary>
    public enum Bancos { Sicoob_V3, Bradesco, Cora_V2 }
}
