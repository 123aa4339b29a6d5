/*
 * Edits per-product prices for either one client or a list of clients, chosen by which constructor
 * is used. Load reads the prices into the grid and copies each one into the hidden PreçoAnt column
 * as the baseline. The InserindoProd flag keeps CellValueChanged from reacting to the code's own
 * writes. Each edit is validated and formatted, then highlighted if it differs from the baseline.
 * Save turns every changed row into an update statement and sends them all in one write.
 */
using BrinoNor.Conf;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BrinoNor.Cliente
{
    public partial class Preços : Form
    {
        /// <summary>
        /// Stays true until Load has filled the grid. It is also set briefly while the change
        /// handler rewrites a cell.
        /// </summary>
        private bool InserindoProd = true;
        /// <summary>
        /// -1 means no single client. Load checks IdCliente &gt; 0 to pick the single-client query.
        /// </summary>
        private readonly int IdCliente = -1;
        /// <summary>
        /// A non-empty list switches Save into multi-client mode.
        /// </summary>
        private readonly string ListIdCliente = "";

        public Preços(int IdCliente_, string NmCliente)
        {
            InitializeComponent();
            Estilizar();
            IdCliente = IdCliente_;
            LbCliente.Text = "CLIENTE: " + NmCliente;
        }

        public Preços(string ListIdCliente_)
        {
            // Keeps only digits and commas, and null becomes empty. For example, "12, 7;x9"
            // becomes "12,79".
            ListIdCliente = new string((ListIdCliente_ ?? "").Where(ch => (ch >= '0' && ch <= '9') || ch == ',').ToArray());
            InitializeComponent();
            Estilizar();
            // The count comes from Split, so "3,5,8" gives 3 and an empty list still gives 1.
            LbCliente.Text = ListIdCliente.Split(',').Length + " CLIENTES SELECIONADOS (MOSTRANDO A MÉDIA DOS PREÇOS)";
        }

        private void Estilizar()
        {
            Tela.EstilizarDialogo(this, BtSalvar, BtSair);
            Tela.EstilizarGrid(DgvPreços);
            TxtFiltro.TextChanged += (s, e) =>
            {
                // An empty filter shows every row. Otherwise a row shows if the filter is a
                // case-insensitive substring of Descrição. The current cell is cleared first so
                // the selection isn't left on a row that becomes hidden.
                var f = TxtFiltro.Text.Trim().ToUpper();
                DgvPreços.CurrentCell = null;
                foreach (DataGridViewRow r in DgvPreços.Rows)
                    r.Visible = f.Length == 0 || (r.Cells["Descrição"].Value?.ToString() ?? "").ToUpper().Contains(f);
            };
        }

        private void Preços_Load(object? sender, EventArgs e)
        {
            // Restores saved column widths under this key, and the next line saves them again
            // whenever a width changes.
            ColunasDtgv.GetColuna(this, DgvPreços, "_List_Preços_Clientes");
            DgvPreços.ColumnWidthChanged += (_, c) => ColunasDtgv.SetColuna(this, c.Column, "_List_Preços_Clientes");
            string Filtro;
            if (IdCliente > 0)
            {
                Filtro = "select IdProd,precosClientes.Preco as 'Preco',Descricao from precosClientes join produtos on precosClientes.IdProd = produtos.codigo" +
                $" where IdCliente = {IdCliente}";
            }
            else
            {
                // Averages each product's price over the listed clients, rounded to two places.
                // For example, 10.00 and 10.25 give 10.13.
                Filtro = "select IdProd,round(avg(precosClientes.Preco),2) as 'Preco',Descricao from precosClientes join produtos on precosClientes.IdProd = produtos.codigo" +
                        $" where IdCliente in(" + ListIdCliente + ") group by IdProd";
            }
            DataTable dt = MySql.ReadMySql(Filtro);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DgvPreços.Rows.Add();
                // The casts expect IdProd as int and Preco as decimal. Every value is stored in
                // the grid as a string.
                DgvPreços["IdProd", i].Value = Convert.ToString((int)dt.Rows[i]["IdProd"]);
                DgvPreços["Preço", i].Value = Convert.ToString((decimal)dt.Rows[i]["Preco"]);
                DgvPreços["PreçoAnt", i].Value = Convert.ToString((decimal)dt.Rows[i]["Preco"]);
                DgvPreços["Descrição", i].Value = (string)dt.Rows[i]["Descricao"];
            }
            InserindoProd = false;
        }

        private void DgvPreços_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (InserindoProd)
                return;
            var v = DgvPreços[e.ColumnIndex, e.RowIndex].Value;
            if (v == null)
            {
                // A cleared cell returns to the baseline price.
                DgvPreços[e.ColumnIndex, e.RowIndex].Value = DgvPreços["PreçoAnt", e.RowIndex].Value;
                return;
            }
            if (!Global.E_numero(v.ToString() ?? ""))
            {
                DgvPreços[e.ColumnIndex, e.RowIndex].Value = DgvPreços["PreçoAnt", e.RowIndex].Value;
                return;
            }
            InserindoProd = true;
            // Rewrites the value with two decimals, so 7.5 shows as 7.50. The flag stops this
            // write from running the handler again.
            DgvPreços[e.ColumnIndex, e.RowIndex].Value = string.Format("{0:0.00}",Convert.ToDecimal(v));
            InserindoProd = false;
            // Yellow marks a price that differs from the baseline. Typing the original price back
            // removes the mark.
            bool difer = Tela.Dec(DgvPreços[e.ColumnIndex, e.RowIndex].Value) != Tela.Dec(DgvPreços["PreçoAnt", e.RowIndex].Value);
            DgvPreços[e.ColumnIndex, e.RowIndex].Style.BackColor = difer ? Color.FromArgb(255, 245, 170) : Color.Empty;
        }

        private void BtSalvar_Click(object sender, EventArgs e)
        {
            string Comandos = "";
            decimal v;
            int i;
            for (i = 0; i < DgvPreços.Rows.Count; i++)
            {
                // Rows hidden by the filter are still checked and saved.
                v = Convert.ToDecimal(DgvPreços["Preço", i].Value);
                if (Convert.ToDecimal(DgvPreços["PreçoAnt", i].Value) != v)
                {
                    // decimal.ToString follows the current culture, so a comma separator is turned
                    // into a dot for the SQL text. For example, 12,50 becomes 12.50.
                    var Pr = v.ToString().Replace(',','.');
                    var Id = (string)DgvPreços["IdProd", i].Value;
                    if (ListIdCliente.Length > 0)
                    {
                        // In list mode the one edited value is written to every listed client,
                        // replacing their individual prices.
                        Comandos += $"update precosClientes set preco = {Pr} where IdCliente in({ListIdCliente}) and idProd = {Id};";
                    }
                    else
                    {
                        Comandos += $"update precosClientes set preco = {Pr} where IdCliente = {IdCliente} and idProd = {Id};";
                    }
                }
            }
            // With no changes the form just closes. If the write fails, the form stays open.
            if (Comandos.Length == 0)
            {
                Close();
            }else if (MySql.WriteMySql(Comandos))
            {
                Global.Aviso("Salvo com sucesso");
                Close();
            }
        }

        private void BtSair_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
