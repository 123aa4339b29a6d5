namespace BrinoNor.Gastos
{
    /// <summary>Tela que ainda tem alterações não gravadas; quem a troca pergunta antes de fechar.</summary>
    public interface ITelaComPendencias
    {
        bool TemPendencias { get; }
    }
}
