/*
 * Collects one supplier and product pairing, with price, route, shift and primary or secondary
 * order, and hands the choice back through public fields. Typing in either search box queries
 * MySQL and fills a grid that drops down beneath it. Enter, the arrow keys or a click then pick a
 * row: its hidden code is parked in the box's PlaceholderText, and the visible Text gets the name.
 * BloquearText is raised around these programmatic writes so that TextChanged neither reruns the
 * search nor wipes the code. BtSalvar_Click reads the parked codes, validates them and copies the
 * inputs into the public fields before closing.
 */
using BrinoNor.Conf;
using BrinoNor.Ferramentas;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BrinoNor.TabCompra
{
    /// <summary>
    /// Janela de Adicionar Produto Por Fornecedor
    /// </summary>
    public partial class AddProdForn : Form
    {
        /// <summary>
        /// Set to true while code writes TxtForn or TxtProd text. Both TextChanged handlers and the
        /// supplier SelectionChanged handler return early while it is set.
        /// </summary>
        bool BloquearText = false;
        /// <summary>
        /// Result fields that the caller reads after the form closes. Only a save that passes every
        /// check fills all of them. Cancel leaves them at these defaults, except for CodForn or
        /// CodProd when an earlier failed save already assigned them.
        /// </summary>
        public int CodProd = -1;
        public int CodForn = -1;
        public int CodRota = -1;
        public string Produto = "";
        public string Fornecedor = "";
        public string Preço = "";
        public bool Primario = true;
        public bool Manha = true;
        public bool Tarde = true;
        public AddProdForn()
        {
            InitializeComponent();
            Tela.EstilizarDialogo(this, BtSalvar, BtSair, null, false, true);

            // Ao mudar o fornecedor selecionado na grid, exibe o seu ranking ao lado.
            DgvFornecedor.SelectionChanged += (s, e) =>
            {
                // Skipped during a programmatic pick and when no row is selected. Cells[0] is the
                // hidden supplier code column.
                if (BloquearText || DgvFornecedor.SelectedRows.Count == 0) return;
                MostrarRanking(DgvFornecedor.SelectedRows[0].Cells[0].Value?.ToString());
            };
        }

        // Busca o fornecedor pelo codigo e atualiza o rotulo de ranking ao lado do cabecalho.
        private void MostrarRanking(string codigo)
        {
            // A non-numeric code and an unknown code both give null. The label also stays hidden
            // while the invalid-supplier warning is showing, so a ranking never appears beside
            // that message.
            InfoRanking r = int.TryParse(codigo, out int c) ? RankingFornecedores.Obter(c) : null;
            if (r == null || LbFornInvalido.Visible)
            {
                LbRanking.Visible = false;
                return;
            }
            LbRanking.Text = RankingFornecedores.Texto(r);
            LbRanking.ForeColor = RankingFornecedores.Cor(r.Nivel);
            LbRanking.Visible = true;
        }

        private void AddProdForn_Load(object sender, System.EventArgs e)
        {
            // Route names are added in the same order as Config.ListRotasForn, so a CbRota index
            // is also an index into that list. BtSalvar_Click and the FindIndex lookups rely on
            // this.
            CbRota.Items.AddRange([.. Config.ListRotasForn.Select(x => x.Nome)]);
            TxtForn.Focus();
        }

        private void TxtPreço_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter acts here: it normalizes the price and then runs the save as if the
            // button had been clicked.
            if (e.KeyCode != Keys.Enter) return;
            // Text that Tela.TryDec parses to a value from 0 to 999999.99 is rewritten with two
            // decimals through Tela.PtBr. Anything else, such as a negative number or 1000000,
            // becomes 0,00.
            TxtPreço.Text = Tela.TryDec(TxtPreço.Text, out decimal val) && val >= 0 && val <= 999999.99M
                ? val.ToString("0.00", Tela.PtBr)
                : "0,00";
            BtSalvar.PerformClick();
        }

        /// <summary>
        /// Checks run in the order supplier, product, route and stop at the first failure. The
        /// supplier and product codes come from the PlaceholderText that a row pick stores.
        /// TextChanged clears it on any manual edit, so a typed name that was never picked fails
        /// here and shows its warning. A missing route returns without any message.
        /// </summary>
        private void BtSalvar_Click(object sender, EventArgs e)
        {
            // Verificações se o fornecedor foi selecionado corretamente
            if (Global.E_numero(TxtForn.PlaceholderText))
            {
                CodForn = Convert.ToInt32(TxtForn.PlaceholderText);
                LbFornInvalido.Visible = false;
            }
            else
            {
                LbFornInvalido.Visible = true;
                LbRanking.Visible = false;
                return;
            }
            // Verificações se o produto foi selecionado corretamente
            if (Global.E_numero(TxtProd.PlaceholderText))
            {
                CodProd = Convert.ToInt32(TxtProd.PlaceholderText);
                LbProdInvalido.Visible = false;
            }
            else
            {
                LbProdInvalido.Visible = true;
                return;
            }
            if (CbRota.SelectedIndex < 0) return;

            // The index lookup holds because CbRota mirrors the order of Config.ListRotasForn.
            CodRota = Config.ListRotasForn[CbRota.SelectedIndex].Id;
            // This repeats the Enter normalization, so a price that was never confirmed with Enter
            // is still parsed and range-checked before it is stored.
            TxtPreço.Text = Tela.TryDec(TxtPreço.Text, out decimal val) && val >= 0 && val <= 999999.99M
                ? val.ToString("0.00", Tela.PtBr)
                : "0,00";
            // Values are copied only after every check has passed, right before Close.
            Produto = TxtProd.Text;
            Fornecedor = TxtForn.Text;
            Preço = TxtPreço.Text;
            Primario = RbPrimario.Checked;
            Manha = CbManha.Checked;
            Tarde = CbTarde.Checked;
            Close();
        }

        private void BtSair_Click(object sender, EventArgs e) => Close();

        /// <summary>
        /// Inseri apenas numeros e virgula no campo de preço
        /// </summary>
        private void TxtPreço_KeyUp(object sender, KeyPressEventArgs e)
        {
            // KeyPress filter for the price box. A dot is turned into a comma, and a second comma
            // is rejected when the text already holds one. Digits and backspace (char 8) pass, and
            // every other key is swallowed. Pasted text does not go through KeyPress, but both
            // save paths re-parse the price.
            if (e.KeyChar == '.' || e.KeyChar == ',')
            {
                e.KeyChar = ',';
                if (TxtPreço.Text.Contains(','))
                {
                    e.Handled = true;
                    return;
                }
            }
            else if (!char.IsNumber(e.KeyChar) && e.KeyChar != 8)
            {
                e.Handled = true;
                return;
            }
        }

        // ==========================================================
        // FORNECEDORES
        // ==========================================================
        #region Fornecedores


        private void TxtForn_TextChanged(object sender, EventArgs e)
        {
            // Returns early while a row pick writes the name back. Otherwise the search would
            // rerun and clear the stored code.
            if (BloquearText) return;

            // Any manual edit drops the old results and the stored supplier code, so the supplier
            // must be picked from the grid again before saving.
            DgvFornecedor.Rows.Clear();
            TxtForn.PlaceholderText = "";
            LbRanking.Visible = false; // o texto mudou: codigo anterior deixa de ser valido

            if (TxtForn.Text.Length < 1)
            {
                DgvFornecedor.Visible = false;
                return;
            }

            // Traz a DataGrid para frente da label
            DgvFornecedor.BringToFront();

            // Trailing spaces are trimmed, and backslashes and single quotes are doubled, because
            // the text is placed inside the quoted literals of the query.
            string txt = TxtForn.Text.TrimEnd().Replace("\\", "\\\\").Replace("'", "''");

            // Matches the exact code or any name containing the text, joined with its route name,
            // and returns at most 10 rows. The selected column order is the order copied into the
            // grid's four columns.
            DataTable dt = MySql.ReadMySql(@"select Fornecedores.codigo 'codigo',Fornecedores.nome 'nome',bairro,rotasForn.Nome 'Rota' from Fornecedores join rotasForn on Fornecedores.rota = rotasForn.codigo" +
                $" where Fornecedores.codigo = '{txt}' or Fornecedores.nome like '%{txt}%' limit 0,10", 1);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DgvFornecedor.Rows.Add();
                DgvFornecedor[0, i].Value = dt.Rows[i][0].ToString();
                DgvFornecedor[1, i].Value = dt.Rows[i][1].ToString();
                DgvFornecedor[2, i].Value = dt.Rows[i][2].ToString();
                DgvFornecedor[3, i].Value = dt.Rows[i][3].ToString();
            }

            // The grid is sized to fit its rows exactly, for example 4 results times
            // RowTemplate.Height. With no results it is shown at zero height.
            DgvFornecedor.Size = new Size(DgvFornecedor.Width, (DgvFornecedor.RowTemplate.Height * DgvFornecedor.Rows.Count));
            DgvFornecedor.Visible = true;
            // Selecting row 0 fires SelectionChanged, so the ranking of the first suggestion shows
            // while the user is still typing.
            if (DgvFornecedor.Rows.Count > 0)
            {
                // Forca a selecao da primeira linha, dispara eventos
                DgvFornecedor.Rows[0].Selected = true;
            }
        }

        private void TxtForn_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter with a highlighted row picks it. The code goes into PlaceholderText before
            // Text is set, and both writes happen under BloquearText so TextChanged leaves the
            // code in place.
            if (e.KeyCode == Keys.Enter && DgvFornecedor.SelectedRows.Count > 0)
            {
                e.SuppressKeyPress = true;
                BloquearText = true;
                TxtForn.PlaceholderText = DgvFornecedor.SelectedRows[0].Cells[0].Value.ToString();
                TxtForn.Text = DgvFornecedor.SelectedRows[0].Cells[1].Value.ToString();
                // The route is matched by name. FindIndex returns -1 when no route has that name,
                // and that clears the combo selection.
                CbRota.SelectedIndex = Config.ListRotasForn.FindIndex(x => x.Nome.Equals((string)DgvFornecedor.SelectedRows[0].Cells[3].Value));
                BloquearText = false;

                DgvFornecedor.Visible = false;
                LbFornInvalido.Visible = false;
                MostrarRanking(TxtForn.PlaceholderText);

                TxtProd.Focus();
            }
            else if (e.KeyCode == Keys.Enter && DgvFornecedor.SelectedRows.Count == 0)
            {
                // Enter with no selected row, from an empty search or no matches, flags the
                // supplier as invalid and hides any ranking.
                e.SuppressKeyPress = true;
                LbFornInvalido.Visible = true;
                LbRanking.Visible = false;
                TxtForn.SelectAll();
            }

            else if (e.KeyCode == Keys.Down && DgvFornecedor.SelectedRows.Count > 0)
            {
                // Down moves the highlight one row and wraps from the last row to the first. With
                // 3 rows, index 2 goes to 0.
                int TemIndex = DgvFornecedor.SelectedRows[0].Index;
                DgvFornecedor.ClearSelection();
                if (TemIndex < DgvFornecedor.Rows.Count - 1)
                {
                    DgvFornecedor.Rows[TemIndex + 1].Selected = true;
                }
                else
                {
                    DgvFornecedor.Rows[0].Selected = true;
                }
            }
            else if (e.KeyCode == Keys.Up && DgvFornecedor.SelectedRows.Count > 0)
            {
                // Up wraps the other way, from row 0 to the last row.
                int mMoVe = DgvFornecedor.SelectedRows[0].Index;
                DgvFornecedor.ClearSelection();
                if (mMoVe == 0)
                {
                    DgvFornecedor.Rows[DgvFornecedor.Rows.Count - 1].Selected = true;
                }
                else
                {
                    DgvFornecedor.Rows[mMoVe - 1].Selected = true;
                }

                //Mover o cursor da pesquisa para final do campo
                TxtForn.Select(TxtForn.TextLength, 1);
            }
        }

        private void DgvFornecedor_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A click picks the row the same way Enter does. The difference is that focus stays in
            // the supplier box with its text selected, instead of moving on to the product box.
            DgvFornecedor.ClearSelection();
            DgvFornecedor.Rows[e.RowIndex].Selected = true;
            BloquearText = true;
            TxtForn.PlaceholderText = (string)DgvFornecedor.SelectedRows[0].Cells[0].Value;
            TxtForn.Text = (string)DgvFornecedor.SelectedRows[0].Cells[1].Value;
            CbRota.SelectedIndex = Config.ListRotasForn.FindIndex(x => x.Nome.Equals((string)DgvFornecedor.SelectedRows[0].Cells[3].Value));
            BloquearText = false;
            DgvFornecedor.Visible = false;
            LbFornInvalido.Visible = false;
            MostrarRanking(TxtForn.PlaceholderText);

            TxtForn.Focus();
            TxtForn.SelectAll();
            return;
        }

        private void TxtForn_Leave(object sender, EventArgs e)
        {
            // Clicking a grid row takes focus from the text box, so Leave fires before CellClick.
            // The 200 ms delay on a worker thread lets that click arrive before the grid hides.
            // Invoke is needed because the controls belong to the UI thread. The OpenForms check
            // returns once no AddProdForn is open.
            Task.Run(() =>
            {
                Thread.Sleep(200);
                if (!Application.OpenForms.OfType<AddProdForn>().Any()) return;
                DgvFornecedor.Invoke(new MethodInvoker(() =>
                {
                    DgvFornecedor.Visible = false;
                }));
                TxtForn.Invoke(new MethodInvoker(() =>
                {
                    TxtForn.SelectAll();
                }));
            });
        }
        #endregion

        // ==========================================================
        // PRODUTOS
        // ==========================================================
        #region Produtos


        private void TxtProduto_TextChanged(object sender, EventArgs e)
        {
            if (BloquearText) return;

            // As with suppliers, editing drops the results and the stored product code. The
            // ranking label is not touched here.
            DgvProdutos.Rows.Clear();
            TxtProd.PlaceholderText = "";

            if (TxtProd.Text.Length < 1)
            {
                DgvProdutos.Visible = false;
                return;
            }

            // Traz a DataGrid para frente da label
            DgvProdutos.BringToFront();

            string txt = TxtProd.Text.TrimEnd().Replace("\\", "\\\\").Replace("'", "''");

            // Matches the exact code or any description containing the text, up to 8 rows. The
            // shift flags m and t and the route id rotaForn are carried in hidden columns.
            DataTable dt = MySql.ReadMySql(@"select codigo,descricao,m,t,rotaForn from produtos" +
                $" where codigo = '{txt}' or descricao like '%{txt}%' limit 0,8", 1);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DgvProdutos.Rows.Add();
                // These casts expect each column to come back as int, string or bool exactly.
                DgvProdutos[0, i].Value = (int)dt.Rows[i]["codigo"];
                DgvProdutos[1, i].Value = (string)dt.Rows[i]["descricao"];
                DgvProdutos[2, i].Value = (bool)dt.Rows[i]["m"];
                DgvProdutos[3, i].Value = (bool)dt.Rows[i]["t"];
                DgvProdutos[4, i].Value = (int)dt.Rows[i]["rotaForn"];
            }

            DgvProdutos.Size = new Size(DgvProdutos.Width, (DgvProdutos.RowTemplate.Height * DgvProdutos.Rows.Count));
            DgvProdutos.Visible = true;
            if (DgvProdutos.Rows.Count > 0)
            {
                // Forca a selecao da primeira linha, dispara eventos
                DgvProdutos.Rows[0].Selected = true;
            }
        }

        private void TxtProdutos_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && DgvProdutos.SelectedRows.Count > 0)
            {
                e.SuppressKeyPress = true;
                // Enter picks the product. Its shift flags are copied into CbManha and CbTarde,
                // and the text is rewritten under BloquearText so the stored code survives.
                int codProd = (int)DgvProdutos.SelectedRows[0].Cells[0].Value;
                int RotaForn = (int)DgvProdutos.SelectedRows[0].Cells[4].Value;
                BloquearText = true;
                TxtProd.PlaceholderText = codProd.ToString();
                CbManha.Checked = (bool)DgvProdutos.SelectedRows[0].Cells[2].Value;
                CbTarde.Checked = (bool)DgvProdutos.SelectedRows[0].Cells[3].Value;
                TxtProd.Text = (string)DgvProdutos.SelectedRows[0].Cells[1].Value;
                // Only a positive route id changes the route; otherwise the route set by the
                // supplier pick stays. A product picked after the supplier replaces the supplier's
                // route.
                if (RotaForn > 0)
                {

                    CbRota.SelectedIndex = Config.ListRotasForn.FindIndex(x => x.Id.Equals(RotaForn));
                }
                BloquearText = false;
                DgvProdutos.Visible = false;
                LbProdInvalido.Visible = false;

                TxtPreço.Focus();
            }
            else if (e.KeyCode == Keys.Enter && DgvProdutos.SelectedRows.Count == 0)
            {
                // Enter with no selected row flags the product as invalid.
                e.SuppressKeyPress = true;
                LbProdInvalido.Visible = true;
                TxtProd.SelectAll();
            }

            else if (e.KeyCode == Keys.Down && DgvProdutos.SelectedRows.Count > 0)
            {
                // The arrow keys cycle the highlight with the same wrap-around as the supplier
                // box.
                int TemIndex = DgvProdutos.SelectedRows[0].Index;
                DgvProdutos.ClearSelection();
                if (TemIndex < DgvProdutos.Rows.Count - 1)
                {
                    DgvProdutos.Rows[TemIndex + 1].Selected = true;
                }
                else
                {
                    DgvProdutos.Rows[0].Selected = true;
                }
            }
            else if (e.KeyCode == Keys.Up && DgvProdutos.SelectedRows.Count > 0)
            {
                int mMoVe = DgvProdutos.SelectedRows[0].Index;
                DgvProdutos.ClearSelection();
                if (mMoVe == 0)
                {
                    DgvProdutos.Rows[DgvProdutos.Rows.Count - 1].Selected = true;
                }
                else
                {
                    DgvProdutos.Rows[mMoVe - 1].Selected = true;
                }

                //Mover o cursor da pesquisa para final do campo
                TxtProd.Select(TxtProd.TextLength, 1);
            }
        }

        private void DgvProdutos_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Same pick as Enter, but focus returns to the product box with its text selected.
            DgvProdutos.ClearSelection();
            DgvProdutos.Rows[e.RowIndex].Selected = true;
            int codProd = (int)DgvProdutos.SelectedRows[0].Cells[0].Value;
            int RotaForn = (int)DgvProdutos.SelectedRows[0].Cells[4].Value;
            BloquearText = true;
            TxtProd.PlaceholderText = codProd.ToString();
            CbManha.Checked = (bool)DgvProdutos.SelectedRows[0].Cells[2].Value;
            CbTarde.Checked = (bool)DgvProdutos.SelectedRows[0].Cells[3].Value;
            TxtProd.Text = (string)DgvProdutos.SelectedRows[0].Cells[1].Value;
            if (RotaForn > 0)
            {
                CbRota.SelectedIndex = Config.ListRotasForn.FindIndex(x => x.Id.Equals(RotaForn));
            }
            BloquearText = false;
            DgvProdutos.Visible = false;

            TxtProd.SelectAll();
            TxtProd.Focus();
            return;
        }

        private void TxtProduto_Leave(object sender, EventArgs e)
        {
            // Same delayed hide as the supplier box, applied to the product grid.
            Task.Run(() =>
            {
                Thread.Sleep(200);
                if (!Application.OpenForms.OfType<AddProdForn>().Any()) return;
                DgvProdutos.Invoke(new MethodInvoker(() =>
                {
                    DgvProdutos.Visible = false;
                }));
                TxtProd.Invoke(new MethodInvoker(() =>
                {
                    TxtProd.SelectAll();
                }));
            });
        }
        #endregion
    }
}
