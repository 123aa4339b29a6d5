/*
 * Lists clients in a grid filtered by a search box and by network and route combo boxes, and opens
 * the dialogs that edit a client or its prices, contacts, promotions and boleto setup. Each change
 * in the filters leads to AtualizarDataGrid, which builds SQL in MontarQuery, runs it on a worker
 * thread and fills the grid only if no newer search has started since, using the VersaoBusca
 * counter. Typing in the search box is debounced through TimerBusca, and the combo boxes refresh
 * at once. After a new client is saved the whole list is reloaded. After an edit only that
 * client's row is re-read by code in EdtarDataGrid.
 */
using BrinoNor.Promoçao;
using System.ComponentModel;
using System.Data;
using BrinoNor.Conf;

namespace BrinoNor.Cliente
{
    /// <summary>
    /// Tela de listagem/pesquisa/edição dos clientes.
    /// O cadastro é aberto no formulário Cadastro; duplo clique ou Enter para editar.
    /// Atualização assíncrona e versionada do dataGridView.
    /// </summary>
    public partial class Clientes : Form, ITelaResponsiva
    {
        private readonly Panel PanelPai;
        /// <summary>
        /// Debounce timer for the search box. Each keystroke restarts it, so typing "ANA" quickly
        /// runs one query 300 ms after the last letter rather than three.
        /// </summary>
        private readonly System.Windows.Forms.Timer TimerBusca = new() { Interval = 300 };
        /// <summary>
        /// Counter that gives each search a number. Only the search holding the latest number may
        /// write to the grid.
        /// </summary>
        private int VersaoBusca;
        /// <summary>
        /// Stays false until Load has filled the combo boxes, which MontarQuery reads. Until then
        /// AtualizarDataGrid does nothing.
        /// </summary>
        private bool Carregado;

        public Clientes(Panel Pai_)
        {
            InitializeComponent();
            PanelPai = Pai_;

            Tela.EstilizarGrid(dataGridView1, false);
            Tela.EstilizarBotao(BtCadastar, Tela.Verde);

            // The timer is stopped before the query runs, so each debounce period fires a single
            // refresh.
            TimerBusca.Tick += (_, _) =>
            {
                TimerBusca.Stop();
                AtualizarDataGrid();
            };
        }

        #region [LOAD / ATALHOS]

        private void Clientes_Load(object sender, EventArgs e)
        {
            // "TODAS" sits at index 0 of both combos. MontarQuery treats SelectedIndex 0 as no
            // filter and any higher index as a specific network or route.
            CbRedes.Items.Add("TODAS");
            CbRotas.Items.Add("TODAS");
            CbRedes.Items.AddRange([.. Conf.Redes.ListRedes.Select(x => x.Nome)]);
            CbRotas.Items.AddRange([.. Config.ListRotasClientes.Select(x => x.Nome)]);
            CbRedes.SelectedIndex = 0;
            CbRotas.SelectedIndex = 0;
            // The handlers are attached after SelectedIndex is set to 0, so filling the combos
            // does not start extra queries.
            CbRedes.SelectedIndexChanged += (_, _) => AtualizarDataGrid();
            CbRotas.SelectedIndexChanged += (_, _) => AtualizarDataGrid();

            // Column widths are read and saved under the "_List_Clientes" key.
            ColunasDtgv.GetColuna(this, dataGridView1, "_List_Clientes");
            dataGridView1.ColumnWidthChanged += (s, ev) =>
            {
                // A Fill column's width follows the grid's size rather than the user, so only
                // fixed-width columns are saved.
                if (ev.Column.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill) return;
                ColunasDtgv.SetColuna(this, ev.Column, "_List_Clientes");
            };

            Carregado = true;
            AtualizarDataGrid();
            TxtLocalizar.Focus();
        }

        /// <summary>
        /// KeyPreview is enabled in the form's setup, so these shortcuts reach the form before the
        /// focused control.
        /// </summary>
        private void Clientes_KeyDown(object sender, KeyEventArgs e)
        {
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
                dataGridView1.CurrentCell = dataGridView1.Rows[0].Cells["Apelido"];
            }
        }

        #endregion

        #region [QUERY / DATAGRID]

        /// <summary>Monta a query. filtroCodigo != "" retorna apenas o cliente daquele código (respostas do cadastro).</summary>
        private string MontarQuery(string filtroCodigo = "")
        {
            // The search text is upper-cased, trimmed and passed through Tela.Sql before it is
            // inserted into the query.
            string Busca = Tela.Sql(TxtLocalizar.Text.ToUpper().Trim());
            string FiltroRede = "";
            string FiltroRota = "";
            // The network is found by its displayed name. If two networks share a name, the Id of
            // the first match is used.
            if (CbRedes.SelectedIndex > 0) FiltroRede = $" and IdRede = {Conf.Redes.ListRedes.First(x => x.Nome.Equals(CbRedes.Text)).Id}";
            if (CbRotas.SelectedIndex > 0) FiltroRota = $" and Rota = {Config.ListRotasClientes.First(x => x.Nome.Equals(CbRotas.Text)).Id}";

            // With a code, only that client is returned and the search and combo filters are
            // ignored. Otherwise, a search of "ANA" with a route chosen gives: where
            // ((clientes.codigo = 'ANA') or (apelido like '%ANA%') or (clientes.nome like '%ANA%')
            // or (cidade like '%ANA%'))  and Rota = id. An empty search matches every row through
            // the like clauses.
            string Filtro = filtroCodigo.Length > 0
                ? $" where clientes.codigo = {filtroCodigo}"
                : $" where ((clientes.codigo = '{Busca}') or (apelido like '%{Busca}%') or (clientes.nome like '%{Busca}%') or (cidade like '%{Busca}%')) {FiltroRede}{FiltroRota}";

            // The left join keeps clients that have no route. For them NomeRota is empty. The
            // aliases Codigo and NomeRota are the column names read by AtualizarDataGrid and
            // EdtarDataGrid.
            return "SELECT clientes.codigo as 'Codigo',Apelido,clientes.Nome as 'Nome',Cidade,Bairro,Cel, " +
                   "RotasClientes.Nome as 'NomeRota' FROM clientes left join RotasClientes " +
                   "on clientes.Rota = RotasClientes.codigo" + Filtro + " order by Apelido";
        }

        /// <summary>Busca completa, descartando resultado obsoleto.</summary>
        private async void AtualizarDataGrid()
        {
            if (!Carregado) return;
            // The number is taken and the query is built on the UI thread, before the await, so
            // the query reflects the filters at the moment of the call.
            int Versao = ++VersaoBusca;
            string Query = MontarQuery();

            DataTable dt = await Task.Run(() =>
            {
                DataTable T = MySql.ReadMySql(Query, 1);
                // A table with no columns counts as no result. The grid and the total are then
                // left as they were.
                return T.Columns.Count == 0 ? null : T;
            });

            // The await resumes on the UI thread. If calls 1 and 2 overlap and call 1 finishes
            // last, its Versao (1) no longer equals VersaoBusca (2), so its rows are dropped. The
            // form may also have closed while the query ran.
            if (Versao != VersaoBusca || IsDisposed || dt == null) return;

            dataGridView1.SuspendLayout();
            dataGridView1.Rows.Clear();
            // All rows are built first and added in one AddRange call, inside SuspendLayout,
            // instead of one Add per row.
            DataGridViewRow[] Linhas = new DataGridViewRow[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow r = dt.Rows[i];
                DataGridViewRow Row = new();
                Row.CreateCells(dataGridView1,
                    r["Codigo"].ToString(), r["Apelido"].ToString(), r["Nome"].ToString(), r["Cidade"].ToString(),
                    r["Bairro"].ToString(), r["Cel"].ToString(), r["NomeRota"].ToString());
                Linhas[i] = Row;
            }
            dataGridView1.Rows.AddRange(Linhas);
            dataGridView1.ResumeLayout();

            // The label uses the singular only for a count of 1, giving "1 CLIENTE" but "0
            // CLIENTES".
            LbTotal.Text = $"{dt.Rows.Count} {(dt.Rows.Count == 1 ? "CLIENTE" : "CLIENTES")}";
        }

        private void TxtLocalizar_TextChanged(object sender, EventArgs e)
        {
            TimerBusca.Stop();
            TimerBusca.Start();
        }

        /// <summary>Atualiza uma única linha após edição, sem recarregar a listagem inteira.</summary>
        private void EdtarDataGrid(int rowIndex, string CodCliente)
        {
            // This query runs synchronously on the UI thread and fetches a single client.
            DataTable dt = MySql.ReadMySql(MontarQuery(CodCliente), 1);
            // The grid may have been reloaded while the dialog was open. The row is located by its
            // code and left untouched if that client is no longer listed.
            if (MySql.Error || dt.Rows.Count == 0) return;

            DataRow r = dt.Rows[0];
            // The row index saved before the dialog opened is used only if that row still holds
            // the same code. Otherwise the whole grid is searched for the code.
            DataGridViewRow? Row = rowIndex < dataGridView1.RowCount && dataGridView1["Codigo", rowIndex].Value?.ToString() == CodCliente
                ? dataGridView1.Rows[rowIndex]
                : dataGridView1.Rows.Cast<DataGridViewRow>().FirstOrDefault(x => x.Cells["Codigo"].Value?.ToString() == CodCliente);
            if (Row == null) return;
            Row.Cells["Codigo"].Value = r["Codigo"].ToString();
            Row.Cells["Apelido"].Value = r["Apelido"].ToString();
            Row.Cells["Nome"].Value = r["Nome"].ToString();
            Row.Cells["Cidade"].Value = r["Cidade"].ToString();
            Row.Cells["Bairro"].Value = r["Bairro"].ToString();
            Row.Cells["Cel"].Value = r["Cel"].ToString();
            Row.Cells["Rota"].Value = r["NomeRota"].ToString();
        }

        private void DataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // On a right click on a row that is not selected, the selection is replaced by that
            // row, so the menu acts on the row under the mouse. A right click inside an existing
            // multi-row selection keeps that selection.
            if (e.Button != MouseButtons.Right || e.RowIndex < 0) return;
            DataGridViewRow Row = dataGridView1.Rows[e.RowIndex];
            if (Row.Selected) return;
            dataGridView1.ClearSelection();
            dataGridView1.CurrentCell = Row.Cells["Apelido"];
        }

        private void DataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && dataGridView1.CurrentRow != null)
            {
                e.SuppressKeyPress = true;
                AbrirCadastro(dataGridView1.CurrentRow.Index);
            }
        }

        private void ContextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            int Qtd = dataGridView1.SelectedRows.Count;
            // With no row selected the menu does not open. Editing and contacts work on one client
            // only. Prices, promotion and boleto also accept several clients.
            if (Qtd == 0) { e.Cancel = true; return; }
            EditarToolStripMenuItem.Visible = Qtd == 1;
            CadastrarContatosToolStripMenuItem.Visible = Qtd == 1;
        }

        #endregion

        #region [CADASTRO]

        /// <summary>
        /// Fills the Cadastro combos in the order of the configuration lists. AbrirCadastro then
        /// selects items by their displayed name.
        /// </summary>
        private void PreencherListas(Cadastro cadastro)
        {
            cadastro.CbUf.Items.AddRange([.. Global.ListUf.Select(x => x.Nome)]);
            cadastro.CbRedes.Items.AddRange([.. Conf.Redes.ListRedes.Select(x => x.Nome)]);
            cadastro.CbRotas.Items.AddRange([.. Config.ListRotasClientes.Select(x => x.Nome)]);
            cadastro.CbEmissorNfe.Items.AddRange([.. Config.ListEmissorNfe.Select(x => x.Apelido)]);
        }

        private void BtCadastar_Click(object sender, EventArgs e)
        {
            Cadastro Novo = new();
            PreencherListas(Novo);
            Novo.CbUf.SelectedItem = "RJ";
            if (Novo.CbRotas.Items.Count > 0) Novo.CbRotas.SelectedIndex = 0;
            if (Novo.CbEmissorNfe.Items.Count > 0) Novo.CbEmissorNfe.SelectedIndex = 0;

            Sombra.ShowDialogComSombra(Novo, this);
            // A new client's place in the list is unknown, so the whole grid is reloaded rather
            // than a single row.
            if (Novo.Modificou) AtualizarDataGrid();
        }

        private void EditarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dataGridView1.SelectedRows.Count == 1) AbrirCadastro(dataGridView1.SelectedRows[0].Index);
        }

        private void DataGridView1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex == -1 || e.Button != MouseButtons.Left) return;
            AbrirCadastro(e.RowIndex);
        }

        private void AbrirCadastro(int rowIndex)
        {
            string CodCliente = dataGridView1["Codigo", rowIndex].Value?.ToString() ?? "";
            // Only a numeric code goes on to the next query, where it is inserted without quotes.
            if (!Global.E_numero(CodCliente)) return;

            DataTable dt = MySql.ReadMySql($"select * from clientes where codigo = {CodCliente}", 1);
            if (MySql.Error || dt.Rows.Count == 0) return;
            DataRow R = dt.Rows[0];

            Cadastro Edit = new()
            {
                Edicao = true,
                CodCliente = CodCliente
            };
            PreencherListas(Edit);
            // A stored document of at most 16 characters is treated as an individual. Company
            // lookup is then turned off and the individual checkbox is ticked.
            if ((R["Cpf"]?.ToString() ?? "").Length <= 16)
            {
                Edit.BtConsultar.Enabled = false;
                Edit.CbPessoaFisica.Checked = true;
            }

            int CodRede = Convert.ToInt32(R["IdRede"].ToString());
            int CodRota = Convert.ToInt32(R["Rota"].ToString());
            int CodEmissorNfe = Convert.ToInt32(R["IdEmissorNfe"].ToString());
            Edit.TxtApelido.Text = R["Apelido"].ToString();
            Edit.TxtNome.Text = R["Nome"].ToString();
            Edit.TxtEnder.Text = R["Ender"].ToString();
            Edit.TxtBairro.Text = R["Bairro"].ToString();
            Edit.TxtCidade.Text = R["Cidade"].ToString();
            Edit.TxtCompl.Text = R["Compl"].ToString();
            Edit.TxtTel.Text = R["Tel"].ToString();
            Edit.TxtCel.Text = R["Cel"].ToString();
            Edit.TxtCep.Text = R["Cep"].ToString();
            Edit.TxtEmail.Text = R["Email"].ToString();
            Edit.TxtCpf.Text = R["Cpf"].ToString();
            Edit.TxtNumero.Text = R["Numero"].ToString();
            Edit.TxtCodMun.Text = R["cMun"].ToString();
            Edit.TxtIncrissaoEstadual.Text = R["Ie"].ToString();
            // Both values are clamped to the control's range, because NumericUpDown rejects a
            // Value outside Minimum and Maximum. A stored value above Maximum is shown as Maximum.
            Edit.UpDownPrazo.Value = Math.Clamp(Convert.ToDecimal(R["Prazo"]), Edit.UpDownPrazo.Minimum, Edit.UpDownPrazo.Maximum);
            Edit.UpDownDesconto.Value = Math.Clamp(Tela.Dec(R["DescPadrao"]), Edit.UpDownDesconto.Minimum, Edit.UpDownDesconto.Maximum);
            Edit.CbKg.Checked = Convert.ToBoolean(R["Kg"]);
            Edit.CbFiltro1.Checked = Convert.ToBoolean(R["Filtro1"]);
            Edit.CbFiltro2.Checked = Convert.ToBoolean(R["Filtro2"]);
            Edit.CbFiltro3.Checked = Convert.ToBoolean(R["Filtro3"]);

            Conf.Rotas? Rota = Config.ListRotasClientes.FirstOrDefault(x => x.Id.Equals(CodRota));
            if (Rota != null) Edit.CbRotas.SelectedItem = Rota.Nome;

            Edit.CbUf.SelectedItem = R["Estado"].ToString();

            Conf.Redes? Rede = Conf.Redes.ListRedes.FirstOrDefault(x => x.Id.Equals(CodRede));
            // A network code of 0, or one that is not in the list, leaves the network combo
            // unselected.
            if (CodRede > 0 && Rede != null) Edit.CbRedes.SelectedItem = Rede.Nome;

            EmissorNfe? Emissor = Config.ListEmissorNfe.FirstOrDefault(x => x.Id.Equals(CodEmissorNfe));
            // If the stored emitter is not in the list, the first emitter is selected instead.
            if (Emissor != null) Edit.CbEmissorNfe.SelectedItem = Emissor.Apelido;
            else if (Edit.CbEmissorNfe.Items.Count > 0) Edit.CbEmissorNfe.SelectedIndex = 0;

            Sombra.ShowDialogComSombra(Edit, this);
            // Only the edited row is refreshed, located again by its code.
            if (Edit.Modificou) EdtarDataGrid(rowIndex, CodCliente);
        }

        #endregion

        #region [OUTROS MENUS]

        /// <summary>Linhas selecionadas, em ordem de linha.</summary>
        private List<DataGridViewRow> Selecionados() =>
            [.. dataGridView1.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index)];

        private void PreçosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> Sel = Selecionados();
            // One client passes its code and nickname. Several clients pass their codes joined by
            // commas in row order, for example "12,40,57".
            if (Sel.Count == 1) Sombra.ShowDialogComSombra(new Preços(Convert.ToInt32(Sel[0].Cells["Codigo"].Value), Sel[0].Cells["Apelido"].Value?.ToString() ?? ""), this);
            else if (Sel.Count > 1) Sombra.ShowDialogComSombra(new Preços(string.Join(",", Sel.Select(r => r.Cells["Codigo"].Value))), this);
        }

        private void ConfigBoletoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> Sel = Selecionados();
            // Codes are passed as an array. The nickname is filled only when one client is
            // selected.
            if (Sel.Count == 1) Sombra.ShowDialogComSombra(new Boletos.ConfigBoleto([Sel[0].Cells["Codigo"].Value?.ToString() ?? ""], Sel[0].Cells["Apelido"].Value?.ToString() ?? ""), this);
            else if (Sel.Count > 1) Sombra.ShowDialogComSombra(new Boletos.ConfigBoleto([.. Sel.Select(r => r.Cells["Codigo"].Value?.ToString() ?? "")], ""), this);
        }

        private void CadastrarPromoçaoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> Sel = Selecionados();
            // One client uses the constructor taking the code, the nickname and -1. Several
            // clients pass comma-joined codes and an empty nickname.
            if (Sel.Count == 1) Sombra.ShowDialogComSombra(new CadastroPromoção(Convert.ToInt32(Sel[0].Cells["Codigo"].Value), Sel[0].Cells["Apelido"].Value?.ToString() ?? "", -1), this);
            else if (Sel.Count > 1) Sombra.ShowDialogComSombra(new CadastroPromoção(string.Join(",", Sel.Select(r => r.Cells["Codigo"].Value)), ""), this);
        }

        private void CadastroUnidadeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Runs only when exactly one row is selected.
            if (dataGridView1.SelectedRows.Count != 1) return;
            Sombra.ShowDialogComSombra(new Unidades(Convert.ToInt32(dataGridView1.SelectedRows[0].Cells["Codigo"].Value)), this);
        }

        private void CadastrarContatosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Contacts are per client, so anything other than a single selected row is ignored.
            if (dataGridView1.SelectedRows.Count != 1) return;
            DataGridViewRow Row = dataGridView1.SelectedRows[0];
            Sombra.ShowDialogComSombra(new EnviosDeArquivos(Convert.ToInt32(Row.Cells["Codigo"].Value), Row.Cells["Apelido"].Value?.ToString() ?? ""), this);
        }
        #endregion
    }
}
