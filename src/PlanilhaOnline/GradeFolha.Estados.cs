/*
 * Declares private types for a partial Windows Forms control: a cell position struct holding a
 * row, column and owning grid, and two enumerations.
 */
using System.Windows.Forms;

namespace BrinoNor.PlanilhaOnline
{
    internal sealed partial class GradeFolha : Control
    {
        /// <summary>
        /// Auto layout lets the runtime reorder fields, so this struct cannot be marshalled to
        /// unmanaged code.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
        private struct PosicaoCelula
        {
            public int Linha, Coluna;
            public GradeFolha Grade;
        }

        private enum Arrasto
        {
            /// <summary>
            /// Value zero, so an unassigned Arrasto field equals Nada.
            /// </summary>
            Nada,
            Selecao,
            Largura,
            Altura,
            Preencher,
            Quebra
        }

        private enum ModoPreencher
        {
            /// <summary>
            /// Value zero, the default for ModoPreencher.
            /// </summary>
            Tudo,
            SoFormato,
            SoValores
        }
    }
}
