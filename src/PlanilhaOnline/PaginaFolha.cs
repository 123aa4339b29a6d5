namespace BrinoNor.PlanilhaOnline;

/// <summary>
/// Um pedaço de folha que vira uma página na impressão: intervalo de linhas e de colunas, se a aba
/// repete as linhas e as colunas como título, e a escala final.
/// </summary>
internal sealed record PaginaFolha(Folha F, int L1, int L2, int C1, int C2, bool ComTitulos, int Titulos, float Escala, bool ComTitulosCol = false, int TitulosCol = 0);
