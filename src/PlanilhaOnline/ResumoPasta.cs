namespace BrinoNor.PlanilhaOnline;

/// <summary>
/// O que o buscador mostra de uma planilha: nome, quando mudou pela última vez, quantas abas e
/// quem está nela.
/// </summary>
sealed internal record ResumoPasta(int Id, string Nome, DateTime? Alterada, int Abas, string Pessoas);

/// <summary>
/// Aba da pasta. O nome é o que a fórmula escreve — <c>'Jan25'</c>,
/// <c>'Análise de Preços'</c>; a <c>Ordem</c> é a posição dela na pasta.
/// </summary>
sealed internal record ResumoAba(int Id, string Nome, int Ordem);
