using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BrinoNor.PlanilhaOnline;

/// <summary>UI da planilha ("folha de cálculo").</summary>
internal sealed partial class TelaFolha : Form, ITelaResponsiva, BrinoNor.Gastos.ITelaComPendencias {
    /// <summary>
    /// Selects whether a context-menu action applies to a single cell, a whole row or a whole
    /// column.
    /// </summary>
    private enum AlvoMenu { Celula, Linha, Coluna }
}
