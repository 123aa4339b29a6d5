/*
 * Lists products in a read-only grid, filtered by search text and group, and opens the product
 * dialog for creating or editing. Typing restarts a 300 ms timer whose tick runs
 * AtualizarDataGrid, while a group change runs it directly; each run queries off the UI thread,
 * and a version counter lets only the newest result fill the grid. Double-click, Enter or the
 * context menu go through AbrirCadastro, which loads the full product row into a Cadastro dialog.
 * After a save, EditarDataGrid re-reads and updates only that row, while a new product reloads the
 * whole grid.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.Prod
{
    public partial class Produtos : Form, ITelaResponsiva
    {
        private readonly Panel PanelPai;
        /// <summary>
        /// Debounce timer: the search runs 300 ms after the last keystroke.
        /// </summary>
        private readonly System.Windows.Forms.Timer TimerBusca = new() { Interval = 300 };
        /// <summary>
        /// Incremented per search; a search whose captured number no longer matches on completion
        /// is discarded, so a slow earlier query cannot overwrite newer results.
        /// </summary>
        private int VersaoBusca;
        /// <summary>
        /// False until Load has filled the group combo; AtualizarDataGrid returns at once while it
        /// is false.
        /// </summary>
        private bool Carregado;

        public Produtos(Panel Pai_)
        {
            InitializeComponent();
            PanelPai = Pai_;
            Tela.EstilizarGrid(dataGridView1, false);
            Tela.EstilizarBotao(BtCadastar, Tela.Verde);
            Tela.EstilizarBotao(BtImportarIbsCbs, Tela.BotaoNeutro);
            // The import button is shown only when DadosFiscais.UsaFiscal() returns true.
            BtImportarIbsCbs.Visible = DadosFiscais.UsaFiscal();
            // Stopping on the first tick makes the timer fire once per burst of typing instead of
            // every 300 ms.
            TimerBusca.Tick += (s, e) => { TimerBusca.Stop(); AtualizarDataGrid(); };
            MontarMenu();
        }

        private void MontarMenu()
        {
            var Menu = new ContextMenuStrip() { ImageScalingSize = new Size(20, 20) };
            var editar = new ToolStripMenuItem("EDITAR CADASTRO", Properties.Resources.editar_25x25,
                                               (s, e) => { if (dataGridView1.CurrentRow != null) AbrirCadastro(dataGridView1.CurrentRow.Index); })
            { Font = new Font("Segoe UI", 10F, FontStyle.Bold) };
            var precos = new ToolStripMenuItem("PREÇOS DOS CLIENTES E FORNECEDORES", Properties.Resources.editar, (s, e) => AbrirPrecos());
            Menu.Items.AddRange(new ToolStripItem[] { editar, precos });
            // With no current row the menu does not open at all.
            Menu.Opening += (s, e) => { if (dataGridView1.CurrentRow == null) e.Cancel = true; };
            dataGridView1.ContextMenuStrip = Menu;
            dataGridView1.CellMouseDown += (s, e) =>
            {
                // A right-click on a data row moves the current cell there first, so menu actions
                // act on the clicked row rather than the earlier selection; header clicks
                // (RowIndex -1) are ignored.
                if (e.Button != MouseButtons.Right || e.RowIndex < 0) return;
                dataGridView1.CurrentCell = dataGridView1["Descriçao", e.RowIndex];
            };
        }

        private void AbrirPrecos()
        {
            if (dataGridView1.CurrentRow == null) return;
            int CodProd = Convert.ToInt32(dataGridView1["Codigo", dataGridView1.CurrentRow.Index].Value);
            string Desc = Convert.ToString(dataGridView1["Descriçao", dataGridView1.CurrentRow.Index].Value) ?? "";
            using var Precos = new PrecosDoProduto(CodProd, Desc);
            Sombra.ShowDialogComSombra(Precos, this);
        }

        private void Produtos_Load(object sender, EventArgs e)
        {
            // Restores saved column widths under the key "_ListProd"; the handler below saves
            // later width changes, skipping Fill columns such as Descrição, whose width follows
            // the grid.
            BrinoNor.Conf.ColunasDtgv.GetColuna(this, dataGridView1, "_ListProd");
            dataGridView1.ColumnWidthChanged += (s, ev) =>
            {
                if (ev.Column.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill) return;
                BrinoNor.Conf.ColunasDtgv.SetColuna(this, ev.Column, "_ListProd");
            };
            CbGrupoFiltro.Items.Add("TODOS");
            CbGrupoFiltro.Items.AddRange(BrinoNor.Conf.Config.ListGrupos.Select(x => x.Nome).ToArray());
            CbGrupoFiltro.SelectedIndex = 0;
            // Subscribed after SelectedIndex = 0 is set, so the initial selection raises no extra
            // search; the single first search is the explicit call below.
            CbGrupoFiltro.SelectedIndexChanged += (s, ev) => AtualizarDataGrid();
            Carregado = true;
            AtualizarDataGrid();
            TxtLocalizar.Focus();
        }

        // F2 foca a busca; Ctrl+N abre novo cadastro; ↓ leva pro grid
        private void Produtos_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so these keys reach the form even while a child control has focus.
            if (e.KeyCode == Keys.F2)
            {
                e.SuppressKeyPress = true;
                TxtLocalizar.Focus();
                TxtLocalizar.SelectAll();
            }
            else if (e.KeyCode == Keys.N && e.Control)
            {
                e.SuppressKeyPress = true;
                BtCadastar_Click(sender, e);
            }
            else if (e.KeyCode == Keys.Down && TxtLocalizar.Focused && dataGridView1.RowCount > 0)
            {
                e.SuppressKeyPress = true;
                dataGridView1.Focus();
                dataGridView1.CurrentCell = dataGridView1.Rows[0].Cells["Descriçao"];
            }
        }

        /// <summary>
        /// With codigo &gt; 0 only that product is selected, ignoring text and group (used by
        /// EditarDataGrid). Otherwise the text, after Tela.Sql, matches either an exact code or any
        /// part of the description, so searching "12" also lists descriptions containing "12". The
        /// inner join drops products whose group has no grupoProd row.
        /// </summary>
        private string MontarQuery(int codigo = 0)
        {
            var Texto = Tela.Sql(TxtLocalizar.Text.ToUpper().Trim());
            string filtros;
            if (codigo > 0)
                filtros = $" where produtos.codigo = {codigo}";
            else
            {
                filtros = $" where (produtos.codigo = '{Texto}' or Descricao like '%{Texto}%')";
                if (CbGrupoFiltro.SelectedIndex > 0)
                    filtros += " and produtos.grupo = " + BrinoNor.Conf.Config.ListGrupos[CbGrupoFiltro.SelectedIndex - 1].Id.ToString();
            }
            return "SELECT produtos.codigo as 'Codigo',Descricao,Unidade,Nome,produtos.Preco as 'Preco'"
                 + " FROM produtos join grupoProd on produtos.grupo = grupoProd.codigo" + filtros + " order by Descricao";
        }

        // Versionada: busca em task de fundo, só mostra a consulta mais recente.
        private async void AtualizarDataGrid()
        {
            if (!Carregado) return;
            int Versao = ++VersaoBusca;
            // The query is built here, on the UI thread, because it reads controls; only the
            // database read runs in the background.
            string Query = MontarQuery();
            var dt = await System.Threading.Tasks.Task.Run(() =>
            {
                var tb = MySql.ReadMySql(Query, 1);
                // A table with no columns is treated as a failed read and becomes null, which
                // leaves the grid unchanged.
                return tb.Columns.Count > 0 ? tb : null;
            });
            // The await resumes on the UI thread; stale versions, a closed form or a failed read
            // end here.
            if (Versao != VersaoBusca || IsDisposed || dt == null) return;
            dataGridView1.SuspendLayout();
            dataGridView1.Rows.Clear();
            // Rows are built into an array and added with one AddRange instead of one Add per row.
            var buffer = new DataGridViewRow[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var Linha = dt.Rows[i];
                var row = new DataGridViewRow();
                row.CreateCells(dataGridView1,
                    Convert.ToInt32(Linha["Codigo"]), Linha["Unidade"].ToString(),
                    Linha["Descricao"].ToString(), Linha["Nome"].ToString(), Tela.Dec(Linha["Preco"]));
                buffer[i] = row;
            }
            dataGridView1.Rows.AddRange(buffer);
            dataGridView1.ResumeLayout();
            // For example, 1 row shows "1 PRODUTO"; 0 or 5 rows show "0 PRODUTOS" or "5 PRODUTOS".
            LbTotal.Text = $"{dt.Rows.Count} {(dt.Rows.Count == 1 ? "PRODUTO" : "PRODUTOS")}";
        }

        private void TxtLocalizar_TextChanged(object sender, EventArgs e)
        {
            // Stop followed by Start resets the countdown on every keystroke.
            TimerBusca.Stop();
            TimerBusca.Start();
        }

        private void DataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && dataGridView1.CurrentRow != null)
            {
                e.SuppressKeyPress = true;
                AbrirCadastro(dataGridView1.CurrentRow.Index);
            }
        }

        private void BtImportarIbsCbs_Click(object sender, EventArgs e) => ImportarClassIbsCbs.Executar(this);

        private void BtCadastar_Click(object sender, EventArgs e)
        {
            // New-product defaults: first unit, first group if any, "ROTA PADRÃO" and default
            // fiscal data; after a save the whole grid reloads, because there is no existing row
            // to update.
            var Produto = new Cadastro();
            Produto.CbUn.SelectedIndex = 0;
            Produto.CbGrupo.Items.AddRange(BrinoNor.Conf.Config.ListGrupos.Select(x => x.Nome).ToArray());
            if (Produto.CbGrupo.Items.Count > 0)
                Produto.CbGrupo.SelectedIndex = 0;
            Produto.Edicao = false;
            Produto.CbRotaForn.Items.Add("ROTA PADRÃO");
            Produto.CbRotaForn.Items.AddRange(BrinoNor.Conf.Config.ListRotasForn.Select(x => x.Nome).ToArray());
            Produto.CbRotaForn.SelectedIndex = 0;
            Produto.Fiscal = DadosFiscais.Padrao();
            Sombra.ShowDialogComSombra(Produto, this);
            if (Produto.Modificou)
                AtualizarDataGrid();
        }

        private void DataGridView1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Header clicks (RowIndex -1) and non-left buttons are ignored.
            if (e.RowIndex == -1 || e.Button != MouseButtons.Left)
                return;

            AbrirCadastro(e.RowIndex);
        }

        // Abre o cadastro já preenchido (edição); recarrega a linha se houve alteração.
        private void AbrirCadastro(int rowIndex)
        {
            int Codigo = Convert.ToInt32(dataGridView1["Codigo", rowIndex].Value);
            // Reads the complete product record synchronously; on a read error or a missing
            // product nothing opens.
            var dados = MySql.ReadMySql("SELECT * FROM produtos where codigo = " + Codigo, 1);
            if (MySql.Error || dados.Rows.Count == 0)
                return;
            var Linha = dados.Rows[0];
            var c = new Cadastro();
            c.CbGrupo.Items.AddRange(BrinoNor.Conf.Config.ListGrupos.Select(x => x.Nome).ToArray());
            c.CbRotaForn.Items.Add("ROTA PADRÃO");
            c.CbRotaForn.Items.AddRange(BrinoNor.Conf.Config.ListRotasForn.Select(x => x.Nome).ToArray());
            int RotaForn = Convert.ToInt32(Linha["RotaForn"]);
            // Index 0 is "ROTA PADRÃO"; FindIndex gives -1 for an unknown route id, so +1 selects
            // the default, and a match at ListRotasForn[2] selects index 3.
            c.CbRotaForn.SelectedIndex = BrinoNor.Conf.Config.ListRotasForn.FindIndex((x) => x.Id.Equals(RotaForn)) + 1;
            c.Edicao = true;
            c.CodProd = Codigo.ToString();
            c.TxtDesc.Text = Linha["Descricao"].ToString();
            c.TxtPreço.Text = Tela.Dec(Linha["Preco"]).ToString("0.00");
            c.TxtOcupaçao.Text = Tela.Dec(Linha["Ocupacao"]).ToString("0.00");
            int cx = Convert.ToInt32(Linha["ConvertCxUn"]);
            if (cx > 0) { c.TxtCxUn.Text = cx.ToString(); c.CbConvertCxUn.Checked = true; }
            // Stored as "a;b"; only exactly two parts fill the fields, and a missing column,
            // DBNull (empty text) or any other count leaves them empty.
            var convert = (Linha.Table.Columns.Contains("convertQnt") ? Linha["convertQnt"]?.ToString() ?? "" : "").Split(';');
            if (convert.Length == 2) { c.TxtConvert1.Text = convert[0]; c.TxtConvert2.Text = convert[1]; }
            if (Linha.Table.Columns.Contains("QntCaixa") && Linha["QntCaixa"] != DBNull.Value)
                c.NumCaixa.Value = Math.Clamp(Convert.ToInt32(Linha["QntCaixa"]), 1, 999);
            c.CbManha.Checked = Convert.ToBoolean(Linha["M"].ToString());
            c.CbTarde.Checked = Convert.ToBoolean(Linha["T"].ToString());
            int CodGrupo = Convert.ToInt32(Linha["Grupo"]);
            // Unlike CbRotaForn, CbGrupo has no leading item, so no offset is added; an unknown
            // group id gives -1, which leaves no group selected.
            c.CbGrupo.SelectedIndex = BrinoNor.Conf.Config.ListGrupos.FindIndex((x) => x.Id.Equals(CodGrupo));
            // A unit not among the combo items gives -1 and no selection.
            c.CbUn.SelectedIndex = c.CbUn.Items.IndexOf(Linha["Unidade"].ToString());
            DadosFiscais.GarantirIbsCbs();
            c.Fiscal = DadosFiscais.DaLinha(Linha);
            Sombra.ShowDialogComSombra(c, this);
            if (c.Modificou)
                EditarDataGrid(rowIndex);
        }

        private void EditarDataGrid(int rowIndex)
        {
            // Returns when the grid now has fewer rows than the index.
            if (rowIndex >= dataGridView1.RowCount)
                return;
            int Codigo = Convert.ToInt32(dataGridView1["Codigo", rowIndex].Value);
            // MontarQuery(Codigo) returns the same columns as the listing, so the row's cells are
            // updated in place and keep their position, even if the new description would sort
            // elsewhere.
            var dt = MySql.ReadMySql(MontarQuery(Codigo), 1);
            if (MySql.Error || dt.Rows.Count == 0)
                return;
            var Linha = dt.Rows[0];
            var row = dataGridView1.Rows[rowIndex];
            row.Cells["Codigo"].Value = Convert.ToInt32(Linha["Codigo"]);
            row.Cells["Descriçao"].Value = Linha["Descricao"].ToString();
            row.Cells["Unidade"].Value = Linha["Unidade"].ToString();
            row.Cells["Grupo"].Value = Linha["Nome"].ToString();
            row.Cells["Preco"].Value = Tela.Dec(Linha["Preco"]);
        }
    }
}
