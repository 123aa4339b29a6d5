/*
 * Shows a borderless dialog for searching employees by code, name or cell number and picking one,
 * then leaves the chosen number in Cel for the caller after the form closes. Every keystroke in
 * the search box reloads the grid. Enter in the box or the grid, the send button, and a
 * double-click on a data row all lead to Escolher. Cancel clears Cel.
 */
using System.Data;
using BrinoNor.Conf;

namespace BrinoNor.Func
{
    public partial class LocalizarFunc : Form
    {
        /// <summary>
        /// Stays empty unless a row that has a number is chosen.
        /// </summary>
        public string Cel = "";

        public LocalizarFunc()
        {
            InitializeComponent();
            Tela.EstilizarDialogo(this, BtSalvar, BtCancelar, Tela.Verde, false, true);
            Tela.EstilizarGrid(DgvFunc, true);
            TxtLocalizar.TextChanged += (s, e) => AtualizarDataGrid();
            TxtLocalizar.KeyDown += TxtLocalizar_KeyDown;
        }

        private void LocalizarFunc_Load(object? sender, EventArgs e)
        {
            ColunasDtgv.GetColuna(this, DgvFunc, "_LocalizarFunc");
            DgvFunc.ColumnWidthChanged += (s, ev) =>
            {
                // Fill columns take their width from the grid, so only fixed widths are saved.
                if (ev.Column.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill) { return; }
                ColunasDtgv.SetColuna(this, ev.Column, "_LocalizarFunc");
            };
            AtualizarDataGrid();
            DgvFunc.Focus();
            DgvFunc.Select();
        }

        private void AtualizarDataGrid()
        {
            // The trimmed text goes through Tela.Sql before it is placed in the query. Empty text
            // gives like '%%', which matches every non-null name or cell.
            string Txt = Tela.Sql(TxtLocalizar.Text.Trim());
            string SQL = "SELECT codigo,Nome,cel FROM funcionarios" +
                $" where (codigo = '{Txt}') or (nome like '%{Txt}%') or (cel like '%{Txt}%') order by Nome";
            DataTable Dt = MySql.ReadMySql(SQL, 1);
            // A result with no columns leaves the previous rows in place.
            if (Dt.Columns.Count == 0) { return; }
            DgvFunc.Rows.Clear();
            foreach (DataRow r in Dt.Rows)
            {
                DgvFunc.Rows.Add(r["Nome"].ToString(), r["cel"].ToString());
            }
            // The first row is preselected so Enter chooses it right away.
            if (DgvFunc.Rows.Count > 0) { DgvFunc.Rows[0].Selected = true; }
        }

        private void Escolher()
        {
            if (DgvFunc.SelectedRows.Count != 1) { return; }
            string Numero = DgvFunc.SelectedRows[0].Cells["Numero"].Value?.ToString() ?? "";
            // For example, "(11) 98765-4321" becomes "11987654321".
            Numero = Numero.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
            // The dialog stays open so another employee can be picked.
            if (Numero.Length == 0)
            {
                Global.Aviso("Esse funcionário não tem celular cadastrado.");
                return;
            }
            Cel = Numero;
            Close();
        }

        private void BtSalvar_Click(object sender, EventArgs e) => Escolher();
        private void BtCancelar_Click(object sender, EventArgs e) { Cel = ""; Close(); }

        private void DataGridView1_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) { return; }
            e.Handled = e.SuppressKeyPress = true;
            Escolher();
        }

        private void TxtLocalizar_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = e.SuppressKeyPress = true;
                Escolher();
                return;
            }
            // Focus moves to the grid only when there are rows to select.
            if (e.KeyCode == Keys.Down && DgvFunc.Rows.Count > 0)
            {
                e.Handled = e.SuppressKeyPress = true;
                DgvFunc.Focus();
            }
        }
        private void DgvFunc_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
        {
            // A double-click on the header row gives RowIndex -1.
            if (e.RowIndex < 0) { return; }
            Escolher();
        }
    }
}
