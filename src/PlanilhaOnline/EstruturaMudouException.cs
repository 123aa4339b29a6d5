namespace BrinoNor.PlanilhaOnline;

// A aba teve linhas/colunas inseridas ou excluídas por outro usuário, então os índices antigos não valem.
internal sealed class EstruturaMudouException : Exception
{
    /// <summary>
    /// Fixed message with no detail of which rows or columns changed.
    /// </summary>
    public EstruturaMudouException() : base("outra pessoa inseriu ou excluiu linhas/colunas nesta aba agora") { }
}
