namespace BrinoNor.PlanilhaOnline;

// Estado de uma pasta: nome, versão, se foi excluída e o resumo das suas abas.
internal sealed record EstadoPasta(
    string Nome,
    long Versao,
    bool Excluida,
    List<ResumoAba> Abas);
