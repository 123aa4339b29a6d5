/*
 * A borderless dialog copies rows from the caller's grid, lets the user drag them by the ☰ handle
 * column into a new order, and on save writes changed order numbers back to vendasPed. A
 * mouse-down on the handle starts a drag, each mouse-move moves the dragged row to the hovered row
 * and scrolls near the edges, and a mouse-up ends the drag; these three handlers share isDragging
 * and draggedRowIndex. Saving hands out the original order numbers again, smallest first, in the
 * new display order, so the set of numbers stays the same. Modificou reports whether anything was
 * written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using BrinoNor.Properties;

namespace BrinoNor.Acertos
{
    public partial class Reordenar : Form
    {
        /// <summary>
        /// Set to true only after a successful database write, so code that opened the dialog can
        /// check it after the dialog closes.
        /// </summary>
        public bool Modificou = false;
        private bool isDragging = false;
        /// <summary>
        /// -1 means no row is being dragged; MouseMove needs this and isDragging both set before it
        /// moves anything.
        /// </summary>
        private int draggedRowIndex = -1;
        private readonly bool Venda;
        /// <summary>
        /// Holds each sale code with its order before any drag; saving compares against these
        /// values and reuses them.
        /// </summary>
        readonly List<OrdemVenda> ListOrdemOriginal = new();

        public Reordenar(DataGridView gridView, bool _Venda)
        {
            InitializeComponent();
            Venda = _Venda;
            Tela.EstilizarDialogo(this, BtSalvar, BtCancelar);

            // The source grid must have columns with these same names, and its Ordem cells must
            // hold boxed ints, or the cast below throws.
            for (var v = 0; v < gridView.Rows.Count; v++)
            {
                DgvOrder.Rows.Add();
                DgvOrder[CodVenda.Name, v].Value = gridView[CodVenda.Name, v].Value;
                DgvOrder[Cliente.Name, v].Value = gridView[Cliente.Name, v].Value;
                DgvOrder[VlNota.Name, v].Value = gridView[VlNota.Name, v].Value;
                DgvOrder[Data.Name, v].Value = gridView[Data.Name, v].Value;
                DgvOrder[Ordem.Name, v].Value = gridView[Ordem.Name, v].Value;

                ListOrdemOriginal.Add(new OrdemVenda { CodVenda = Convert.ToInt32(gridView[CodVenda.Name, v].Value), OrdemOriginal = (int)gridView[Ordem.Name, v].Value });
            }
        }

        private void DataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Header clicks have RowIndex -1, so only a click on a data row in the handle column
            // starts a drag.
            if (e.RowIndex >= 0 && DgvOrder.Columns[e.ColumnIndex].Name == "BtOrdem")
            {
                DgvOrder.MultiSelect = false;
                isDragging = true;
                draggedRowIndex = e.RowIndex;
                Cursor = Cursors.SizeAll; // Muda o cursor quando arrasta
            }
        }

        // Eventos para detectar o arraste
        private void DataGridView1_MouseUp(object sender, MouseEventArgs e)
        {
            DgvOrder.MultiSelect = true;
            isDragging = false;
            draggedRowIndex = -1;
            Cursor = Cursors.Default;
        }

        private void DataGridView1_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging && draggedRowIndex >= 0)
            {
                // HitTest returns RowIndex -1 over blank grid area or headers, so the guard below
                // skips any move there.
                var hitTest = DgvOrder.HitTest(e.X, e.Y);
                int newIndex = hitTest.RowIndex;

                // Se o cursor estiver perto do topo do DataGridView, role para cima
                if (e.Y < 20 && DgvOrder.FirstDisplayedScrollingRowIndex > 0)
                {
                    DgvOrder.FirstDisplayedScrollingRowIndex--;
                }

                // Se o cursor estiver perto da borda inferior, role para baixo
                if (e.Y > DgvOrder.Height - 20 && DgvOrder.FirstDisplayedScrollingRowIndex < DgvOrder.RowCount - 1)
                {
                    DgvOrder.FirstDisplayedScrollingRowIndex++;
                }

                // The row is removed and inserted at the hovered index, so it lands under the
                // pointer; dragging row 2 onto row 5 shifts rows 3–5 up one place.
                if (newIndex >= 0 && newIndex != draggedRowIndex)
                {
                    // Obtém os valores da linha arrastada
                    object[] rowData = new object[DgvOrder.Columns.Count];
                    // Values are copied by column position, so Insert gets them back in the same
                    // column order.
                    for (var j = 0; j < rowData.Length; j++)
                    {
                        rowData[j] = DgvOrder.Rows[draggedRowIndex].Cells[j].Value;
                    }

                    // Remove e insere novamente na nova posição
                    DgvOrder.Rows.RemoveAt(draggedRowIndex);
                    DgvOrder.Rows.Insert(newIndex, rowData);
                    DgvOrder.ClearSelection();
                    DgvOrder.Rows[newIndex].Selected = true;

                    // Atualiza o índice arrastado
                    draggedRowIndex = newIndex;
                }
            }
        }

        private void BtSalvar_Click(object sender, EventArgs e)
        {
            var SQL = "";
            var OrdensRemovidas = new List<int>();
            // Pool of original order numbers; each row in display order takes the smallest one
            // left, so originals 4,7,9 shown as B,C,A become B=4, C=7, A=9.
            OrdensRemovidas.AddRange(ListOrdemOriginal.Select(x => x.OrdemOriginal).ToList());

            // Atualiza a coluna "Ordem"
            foreach (DataGridViewRow linha in DgvOrder.Rows)
            {
                var menor = OrdensRemovidas.Min();
                linha.Cells["Ordem"].Value = menor;
                OrdensRemovidas.Remove(menor);
            }

            foreach (DataGridViewRow linha in DgvOrder.Rows)
            {
                var ordem = (int)linha.Cells["Ordem"].Value;
                var CodVenda = Convert.ToInt32(linha.Cells["CodVenda"].Value);
                // An UPDATE is only built for rows whose new order differs from their pre-drag
                // order.
                if (ordem != ListOrdemOriginal.First(x => x.CodVenda.Equals(CodVenda)).OrdemOriginal)
                    SQL += $"UPDATE vendasPed SET Ordem = {ordem} WHERE Codigo = {CodVenda};";
            }

            // No row changed, so the dialog closes without a write and Modificou stays false.
            if (SQL.Length == 0)
            {
                Close();
                return;
            }

            // If the write fails, the dialog stays open with the new order, so the user can save
            // again or cancel.
            if (!MySql.WriteMySql(SQL, Venda, 1))
                return;

            Modificou = true;
            Close();
        }

        private void BtCancelar_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
