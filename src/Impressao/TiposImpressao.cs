namespace BrinoNor.Impressao
{
    /// <summary>Papel da impressão. Termica/Térmica e Normal são os nomes antigos dos mesmos papéis.</summary>
    public enum TipoPapel
    {
        PapelTermico80,
        Papel_A4,
        Papel_A5,
        Termica = PapelTermico80,
        Térmica = PapelTermico80,
        Normal = Papel_A4,
    }

    /// <summary>O que vai no cabeçalho impresso (gravado como número nas configurações).</summary>
    public enum TipoCabeçario
    {
        Nome,
        Logo,
        LogoNome,
        Logo_Nome = LogoNome,
    }
}
