namespace BrinoNor.PlanilhaOnline;

// Mudanças feitas por outra pessoa numa aba: células novas/editadas/apagadas, tamanhos de linhas/colunas,
// congelamentos, nome, exclusão e configuração de impressão.
internal sealed record MudancasRemotas(
    List<(int l, int c, string texto, EstiloCelula estilo, string ed)> Celulas,
    List<(char Modo, int Linha, int Coluna)> Tamanhos,
    int CongelarLinhas,
    int CongelarColunas,
    string Nome,
    bool Excluida,
    bool Recarregar = false,
    string? Impressao = null);
