using System;
using System.Collections.Generic;
using System.Drawing;

namespace BrinoNor.PlanilhaOnline
{
    /// <summary>
    /// Holds both the before and after entry and style of one cell, so undo can restore the old
    /// pair and redo can reapply the new one without reading the grid.
    /// </summary>
    internal sealed record MudancaCelula(int L, int C, string EntradaAntes, EstiloCelula EstiloAntes, string Entrada, EstiloCelula Estilo);
    /// <summary>Uma coluna/linha que mudou de tamanho na grade viva.</summary>
    internal sealed record MudancaTamanho(char Tipo, int Indice, int Antes, int Depois);
    /// <summary>Uma opção do autocomplete — também guarda o dado de onde veio, pra usar no preenchimento automático.</summary>
    internal sealed record Sugestao(string Codigo, string Nome, string Extra, object Dado);

    /// <summary>Uma região com as quebras de página marcadas.</summary>
    internal sealed record VistaQuebras(int L1, int C1, int L2, int C2, List<int> Linhas, List<int> Colunas);

    /// <summary>Um colega usando a mesma planilha agora. A cor é o que a pessoa vê pintada na bordinha da célula que ele edita.</summary>
    internal sealed class OutroUsuario
    {
        public string Sessao = "", Nome = "";
        /// <summary>
        /// Default color used until a color is assigned to the colleague.
        /// </summary>
        public Color Cor = Color.OrangeRed;
        /// <summary>
        /// L and C locate the cell within the tab identified by IdAba and Aba; Editando tells
        /// whether that cell is being edited right now.
        /// </summary>
        public int L, C, IdAba; public string Aba = ""; public bool Editando;
    }

    /// <summary>Uma alteração marcada na barra: quem mexeu, quando, e o que a célula tinha (pra desfazer).</summary>
    internal sealed record MarcaAlteracao(string Quem, Color Cor, DateTime Em, string Antes, bool SoFormato, DateTime Vista);
}
