/*
 * Lets the user pick a client and a product by typing into search boxes, then enter a price, shift
 * and order for the caller to read after the dialog closes. Each keystroke in a search box queries
 * the database and fills a grid under it with matching rows. Picking a row stores that record's
 * code in the text box's PlaceholderText, which is what Salvar and BuscarPreco check to decide
 * whether a pick was made. Once both codes are set, BuscarPreco fills in the price. The
 * BloquearText flag lets the pick code write into the boxes without starting a new search.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace BrinoNor.TabVendas
{
    public partial class AddProdCliente : Form
    {
        /// <summary>
        /// Both codes stay -1 unless Salvar succeeds, and Cancelar resets them to -1, so the caller
        /// can treat -1 as a cancelled dialog.
        /// </summary>
        public int CodProd = -1;
        public int CodCliente = -1;

        public string Produto = "";
        public string Cliente = "";
        public string Preço = "";

        /// <summary>
        /// These are defaults only; a successful save overwrites them from the toggle buttons.
        /// </summary>
        public bool Primario = true;
        public bool Manha = true;
        public bool Tarde = true;

        //True enquanto o preenchimento automático altera o texto dos campos.
        private bool BloquearText;

        public AddProdCliente()
        {
            InitializeComponent();
            Tela.EstilizarDialogo(this, BtSalvar, BtSair, null, false, true);
        }

        private void AddProdCliente_Load(object sender, EventArgs e)
        {
            TxtCliente.Focus();
        }

        /// <summary>
        /// Pressing Enter replaces a non-numeric price with 0,00 or rewrites it with two decimals,
        /// then saves. SuppressKeyPress keeps the Enter from reaching the KeyPress filter.
        /// </summary>
        private void TxtPreço_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;

                if (!Global.E_numero(TxtPreço.Text)) TxtPreço.Text = "0,00";
                else TxtPreço.Text = string.Format("{0:0.00}", Convert.ToDecimal(TxtPreço.Text));

                BtSalvar.PerformClick();
            }
        }

        private void BtSalvar_Click(object sender, EventArgs e)
        {
            // Typed text alone is not enough: the client counts as chosen only when
            // EscolherCliente has put a parseable integer code into PlaceholderText.
            if (!int.TryParse(TxtCliente.PlaceholderText, out int idCliente))
            {
                LbClienteInvalido.Visible = true;
                TxtCliente.Focus();
                return;
            }
            LbClienteInvalido.Visible = false;

            if (!int.TryParse(TxtProd.PlaceholderText, out int idProd))
            {
                LbProdInvalido.Visible = true;
                TxtProd.Focus();
                return;
            }
            LbProdInvalido.Visible = false;

            // This reset guarantees that Convert.ToDecimal below receives a number.
            if (!Global.E_numero(TxtPreço.Text)) TxtPreço.Text = "0,00";

            CodCliente = idCliente;
            CodProd = idProd;
            Produto = TxtProd.Text;
            Cliente = TxtCliente.Text;
            Preço = $"{Convert.ToDecimal(TxtPreço.Text):0.00}";
            Primario = RbPrimario.Checked;
            Manha = CbManha.Checked;
            Tarde = CbTarde.Checked;

            Close();
        }

        private void BtSair_Click(object sender, EventArgs e)
        {
            CodCliente = -1;
            CodProd = -1;

            Close();
        }

        /// <summary>
        /// This handler is wired to KeyPress, not KeyUp. Both '.' and ',' become ',', and a second
        /// separator is dropped when the text already has a comma. Any other key that is not a
        /// digit or backspace (8) is dropped.
        /// </summary>
        private void TxtPreço_KeyUp(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '.' || e.KeyChar == ',')
            {
                e.KeyChar = ',';
                if (TxtPreço.Text.Contains(',')) e.Handled = true;
            }
            else if (!char.IsNumber(e.KeyChar) && e.KeyChar != 8)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Every edit clears the stored code, so changing a picked client's name makes the pick
        /// invalid until a row is picked again.
        /// </summary>
        private void TxtCliente_TextChanged(object sender, EventArgs e)
        {
            if (BloquearText) return;

            DgvClientes.Rows.Clear();
            TxtCliente.PlaceholderText = "";

            string msg = Tela.Sql(TxtCliente.Text.Trim());
            if (msg.Length < 1)
            {
                DgvClientes.Visible = false;
                return;
            }

            // A row matches on the exact code or on a substring of Apelido or Nome. The shown name
            // falls back to Nome when Apelido is null or empty, and at most 10 rows are returned.
            DataTable tabela = MySql.ReadMySql(
                "select codigo,coalesce(nullif(Apelido,''),Nome) 'Apelido',Bairro from clientes" +
                $" where codigo = '{msg}' or apelido like '%{msg}%' or nome like '%{msg}%' order by Apelido limit 0,10", 1);

            foreach (DataRow item in tabela.Rows)
                DgvClientes.Rows.Add(item["codigo"].ToString(), item["Apelido"].ToString(), item["Bairro"].ToString());

            MostrarLista(DgvClientes);
        }

        /// <summary>
        /// With the list open, Enter takes the highlighted row. Without it, Enter moves on if a
        /// client is already picked and otherwise flags the box as invalid. Other keys go to
        /// MoverSelecao for arrow navigation.
        /// </summary>
        private void TxtCliente_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;

                if (DgvClientes.Visible && DgvClientes.SelectedRows.Count > 0) EscolherCliente();
                else if (TxtCliente.PlaceholderText.Length > 0) TxtProd.Focus();
                else
                {
                    LbClienteInvalido.Visible = true;
                    TxtCliente.SelectAll();
                }
            }
            else
            {
                MoverSelecao(DgvClientes, TxtCliente, e);
            }
        }

        private void DgvClientes_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DgvClientes.ClearSelection();
            DgvClientes.Rows[e.RowIndex].Selected = true;
            if (e.RowIndex >= 0) EscolherCliente();
        }

        private void EscolherCliente()
        {
            if (DgvClientes.SelectedRows.Count == 0) return;

            // Setting Text fires TextChanged, which would clear the placeholder just written and
            // start a new search. The flag makes that handler return early.
            BloquearText = true;
            TxtCliente.PlaceholderText = DgvClientes.SelectedRows[0].Cells[0].Value?.ToString() ?? "";
            TxtCliente.Text = DgvClientes.SelectedRows[0].Cells[1].Value?.ToString() ?? "";
            BloquearText = false;

            DgvClientes.Visible = false;
            LbClienteInvalido.Visible = false;

            // If a product is already picked, choosing another client looks up the price again,
            // since the price can depend on the client.
            if (TxtProd.PlaceholderText.Length > 0) BuscarPreco();
            TxtProd.Focus();
        }

        private void TxtCliente_Leave(object sender, EventArgs e)
        {
            EsconderDepois(DgvClientes);
        }

        private void TxtProduto_TextChanged(object sender, EventArgs e)
        {
            if (BloquearText) return;

            DgvProdutos.Rows.Clear();
            TxtProd.PlaceholderText = "";

            string msg = Tela.Sql(TxtProd.Text.Trim());
            if (msg.Length < 1)
            {
                DgvProdutos.Visible = false;
                return;
            }

            // This is the same search as for clients, over code or description, capped at 8 rows.
            DataTable tabela = MySql.ReadMySql(
                "select codigo,descricao,m,t from produtos" +
                $" where codigo = '{msg}' or descricao like '%{msg}%' order by descricao limit 0,8", 1);

            // A null m or t is stored as false in the hidden M and T columns.
            foreach (DataRow item in tabela.Rows)
                DgvProdutos.Rows.Add(
                    Convert.ToInt32(item["codigo"]),
                    item["descricao"].ToString(),
                    item["m"] != DBNull.Value && Convert.ToBoolean(item["m"]),
                    item["t"] != DBNull.Value && Convert.ToBoolean(item["t"]));

            MostrarLista(DgvProdutos);
        }

        private void TxtProdutos_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;

                if (DgvProdutos.Visible && DgvProdutos.SelectedRows.Count > 0) EscolherProduto();
                else if (TxtProd.PlaceholderText.Length > 0) TxtPreço.Focus();
                else
                {
                    LbProdInvalido.Visible = true;
                    TxtProd.SelectAll();
                }
            }
            else
            {
                MoverSelecao(DgvProdutos, TxtProd, e);
            }
        }

        private void DgvProdutos_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DgvProdutos.ClearSelection();
            DgvProdutos.Rows[e.RowIndex].Selected = true;
            if (e.RowIndex >= 0) EscolherProduto();
        }

        private void EscolherProduto()
        {
            if (DgvProdutos.SelectedRows.Count == 0) return;

            DataGridViewRow row = DgvProdutos.SelectedRows[0];

            BloquearText = true;
            TxtProd.PlaceholderText = row.Cells[0].Value?.ToString() ?? "";
            // The product's m and t flags preset the shift toggles, and the user can still change
            // them before saving.
            CbManha.Checked = row.Cells[2].Value is bool manha && manha;
            CbTarde.Checked = row.Cells[3].Value is bool tarde && tarde;
            TxtProd.Text = row.Cells[1].Value?.ToString() ?? "";
            BloquearText = false;

            DgvProdutos.Visible = false;
            LbProdInvalido.Visible = false;

            BuscarPreco();
            TxtPreço.Focus();
            TxtPreço.SelectAll();
        }

        private void TxtProduto_Leave(object sender, EventArgs e)
        {
            EsconderDepois(DgvProdutos);
        }

        /// <summary>
        /// Both codes must be picked, or the method returns and leaves the price as it is. With
        /// PreçoProdFixo the product's own price is used, otherwise the price stored for this
        /// client and product pair. If no row or only a null comes back, the price text is left
        /// unchanged.
        /// </summary>
        private void BuscarPreco()
        {
            if (!int.TryParse(TxtCliente.PlaceholderText, out int idCliente)) return;
            if (!int.TryParse(TxtProd.PlaceholderText, out int idProd)) return;

            string sql = Conf.Config.ConfGerais.PreçoProdFixo
                ? $"select preco from produtos where codigo = {idProd}"
                : $"select preco from precosClientes where IdCliente = {idCliente} and IdProd = {idProd} limit 1";

            DataTable tabela = MySql.ReadMySql(sql, 1);
            if (tabela.Columns.Count > 0 && tabela.Rows.Count > 0 && tabela.Rows[0][0] != DBNull.Value)
                TxtPreço.Text = $"{Convert.ToDecimal(tabela.Rows[0][0]):0.00}";
        }

        /// <summary>
        /// Scrollbars are off, so the grid's height is set to fit every row. For example, 3 rows
        /// with a template height of 25 give 77 px. BringToFront lets the list cover the fields
        /// beneath it, and selecting row 0 means Enter picks the first match.
        /// </summary>
        private static void MostrarLista(DataGridView dgv)
        {
            if (dgv.Rows.Count == 0) dgv.Visible = false;
            else
            {
                dgv.Height = dgv.RowTemplate.Height * dgv.Rows.Count + 2;
                dgv.Visible = true;
                dgv.BringToFront();
                dgv.Rows[0].Selected = true;
            }
        }

        /// <summary>
        /// Arrow keys wrap around the list. With 5 rows, Down from index 4 gives 5 % 5 = 0, and Up
        /// from 0 gives (-1 + 5) % 5 = 4. The caret is put back at the end of the text so typing
        /// goes on normally.
        /// </summary>
        private static void MoverSelecao(DataGridView dgv, TextBox txt, KeyEventArgs e)
        {
            if (!dgv.Visible || dgv.SelectedRows.Count == 0) return;
            if (e.KeyCode != Keys.Down && e.KeyCode != Keys.Up) return;

            e.SuppressKeyPress = true;

            int indice = dgv.SelectedRows[0].Index;
            int total = dgv.Rows.Count;
            indice = e.KeyCode == Keys.Down ? (indice + 1) % total : (indice - 1 + total) % total;
            dgv.ClearSelection();

            dgv.Rows[indice].Selected = true;
            txt.Select(txt.TextLength, 0);
        }

        /// <summary>
        /// Hiding waits 200 ms so a click on the grid, which takes focus away from the text box, is
        /// handled before the list disappears. The list stays visible if the grid holds focus. The
        /// timer fires once and disposes itself, and IsDisposed covers the form closing in the
        /// meantime.
        /// </summary>
        private void EsconderDepois(DataGridView dgv)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                timer.Dispose();
                if (!IsDisposed && !dgv.Focused) dgv.Visible = false;
            };
            timer.Start();
        }
    }
}
