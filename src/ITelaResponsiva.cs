namespace BrinoNor
{
    /// <summary>Marca as telas que se ajustam sozinhas ao tamanho do painel em que abrem.</summary>
    public interface ITelaResponsiva
    {
    }
}
