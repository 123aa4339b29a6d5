/*
 * Shows the supplier records from the Fornecedores table in a grid with a search box, a level
 * ranking column, a sort order kept between sessions and dialogs for creating or editing a record.
 * Typing restarts a 250 ms timer, and when it fires AtualizarDataGrid runs the query, pairs each
 * row with its RankingFornecedores entry, sorts the pairs in memory through Ordenar and refills
 * the grid. Clicking a header changes CampoOrdem and OrdemDesc, writes them to a text file and
 * refills the grid. The constructor reads that file back before the first load. Saving from the
 * Cadastro dialog also triggers a refill.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrinoNor.Conf;
using BrinoNor.Ferramentas;

namespace BrinoNor.Forn
{
    public class Funcionarios : Form, ITelaResponsiva
    {
        private readonly Panel PanelPai;

        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private Label label1;
        private TextBox TxtLocalizar;
        private Button BtCadastar;
        private ToolStripMenuItem EditarToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip1;
        private DataGridView dataGridView1;
        private Label LbDica;
        private Label LbTotal;
        private DataGridViewTextBoxColumn Codigo;
        private DataGridViewTextBoxColumn Nome;
        private DataGridViewTextBoxColumn Bairro;
        private DataGridViewTextBoxColumn Cel;
        private DataGridViewTextBoxColumn Rota;

        private readonly System.Windows.Forms.Timer TimerBusca = new System.Windows.Forms.Timer() { Interval = 250 };
        /// <summary>
        /// Together with OrdemDesc, holds the active sort, and both are written by SalvarOrdem.
        /// Only "Nivel", "Nome" and "Codigo" are ever assigned, because clicks on PerfilNivel are
        /// mapped to "Nivel".
        /// </summary>
        private string CampoOrdem = "Nivel";     // padrão: estrelas — melhores primeiro
        private bool OrdemDesc = true;
        private static readonly string[] ColunasOrdenaveis = { "Codigo", "Nome", "Nivel", "PerfilNivel" };

        public Funcionarios(Panel Pai_)
        {
            InitializeComponent();
            PanelPai = Pai_;
            Tela.EstilizarGrid(dataGridView1, true);
            Tela.EstilizarBotao(BtCadastar, Tela.Verde);

            // These two columns are added after InitializeComponent has created the five designer
            // columns, so they become the sixth and seventh columns. AtualizarDataGrid passes its
            // values to Rows.Add in that same order.
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "Nivel",
                HeaderText = "Nível",
                Width = 150,
                MinimumWidth = 6,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter }
            });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "PerfilNivel",
                HeaderText = "Descrição do nível",
                Width = 260,
                MinimumWidth = 6,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = new DataGridViewCellStyle { WrapMode = DataGridViewTriState.False }
            });
            dataGridView1.ShowCellToolTips = true;

            // Programmatic sort mode makes header clicks show a glyph but leaves the row order
            // alone. The real reordering happens in Ordenar.
            foreach (var c in ColunasOrdenaveis)
            {
                dataGridView1.Columns[c].SortMode = DataGridViewColumnSortMode.Programmatic;
                dataGridView1.Columns[c].ToolTipText = "Clique no título para ordenar";
            }
            CarregarOrdem();
            dataGridView1.ColumnHeaderMouseClick += DataGridView1_ColumnHeaderMouseClick;

            // Stopping the timer first makes each pause in typing cause only one query.
            TimerBusca.Tick += (s, e) =>
            {
                TimerBusca.Stop();
                AtualizarDataGrid();
            };
            // The timer is not in the components container, so it is disposed here along with the
            // form.
            Disposed += (s, e) => TimerBusca.Dispose();
        }

        private static string ArquivoOrdem => Path.Combine(Global.DiretorioConfigInterno, "OrdemListaFornecedores.txt");

        /// <summary>
        /// The file holds "field;direction", for example "Nome;asc", which gives ascending by name.
        /// Any direction other than "desc" means ascending. A missing file, malformed content or a
        /// read error keeps the default order: Nivel, descending.
        /// </summary>
        private void CarregarOrdem()
        {
            try
            {
                if (!File.Exists(ArquivoOrdem)) return;
                var p = File.ReadAllText(ArquivoOrdem).Trim().Split(';');
                if (p.Length == 2 && (p[0] == "Nivel" || p[0] == "Nome" || p[0] == "Codigo"))
                {
                    CampoOrdem = p[0];
                    OrdemDesc = p[1] == "desc";
                }
            }
            catch { /* ordem padrão */ }
        }

        private void SalvarOrdem()
        {
            try
            {
                Directory.CreateDirectory(Global.DiretorioConfigInterno);
                File.WriteAllText(ArquivoOrdem, CampoOrdem + ";" + (OrdemDesc ? "desc" : "asc"));
            }
            catch { /* preferência de exibição — ignora */ }
        }

        /// <summary>
        /// Builds the label shown after the row count in LbTotal, for example "MELHORES PRIMEIRO"
        /// for Nivel descending.
        /// </summary>
        private string NomeOrdem() =>
            CampoOrdem == "Nome" ? (OrdemDesc ? "NOME Z-A" : "NOME A-Z")
            : CampoOrdem == "Codigo" ? (OrdemDesc ? "CÓDIGO ↓" : "CÓDIGO ↑")
            : (OrdemDesc ? "MELHORES PRIMEIRO" : "PIORES PRIMEIRO");

        /// <summary>
        /// Clears every sortable header before marking the active one, so only one glyph is shown.
        /// </summary>
        private void AtualizarGlifo()
        {
            foreach (var c in ColunasOrdenaveis)
                dataGridView1.Columns[c].HeaderCell.SortGlyphDirection = SortOrder.None;
            dataGridView1.Columns[CampoOrdem].HeaderCell.SortGlyphDirection = OrdemDesc ? SortOrder.Descending : SortOrder.Ascending;
        }

        /// <summary>
        /// A code that does not parse as an integer sorts as 0.
        /// </summary>
        private static int CodigoNum(DataRow r) => int.TryParse(r["Codigo"].ToString(), out var n) ? n : 0;

        /// <summary>
        /// Ordena pelo campo escolhido. Por nível: nível, depois pontos, depois nome.
        /// </summary>
        private System.Collections.Generic.IEnumerable<(DataRow Row, InfoRanking Ranking)> Ordenar(
            System.Collections.Generic.IEnumerable<(DataRow Row, InfoRanking Ranking)> origem)
        {
            // Rows without a ranking get -1 when sorting descending and 99/999 when ascending.
            // Either way they land after ranked rows whose values fall between those bounds. Ties
            // on level are broken by points and then by name, compared without case.
            var cmp = StringComparer.CurrentCultureIgnoreCase;
            switch (CampoOrdem)
            {
                case "Nome":
                    return OrdemDesc
                        ? origem.OrderByDescending(x => x.Row["Nome"].ToString(), cmp)
                        : origem.OrderBy(x => x.Row["Nome"].ToString(), cmp);
                case "Codigo":
                    return OrdemDesc
                        ? origem.OrderByDescending(x => CodigoNum(x.Row))
                        : origem.OrderBy(x => CodigoNum(x.Row));
                default: // Nivel (estrelas)
                    return OrdemDesc
                        ? origem.OrderByDescending(x => x.Ranking?.Nivel ?? -1)
                                .ThenByDescending(x => x.Ranking?.Pontos ?? -1d)
                                .ThenBy(x => x.Row["Nome"].ToString(), cmp)
                        : origem.OrderBy(x => x.Ranking?.Nivel ?? 99)
                                .ThenBy(x => x.Ranking?.Pontos ?? 999d)
                                .ThenBy(x => x.Row["Nome"].ToString(), cmp);
            }
        }

        private void DataGridView1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // PerfilNivel sorts by Nivel, so both rating columns control the same order. Other
            // columns are ignored.
            string campo = dataGridView1.Columns[e.ColumnIndex].Name switch
            {
                "Codigo" => "Codigo",
                "Nome" => "Nome",
                "Nivel" or "PerfilNivel" => "Nivel",
                _ => ""
            };
            if (campo.Length == 0) return;
            // Clicking the active field flips the direction, for example Nome ascending becomes
            // Nome descending. Choosing a new field starts it ascending, except Nivel, which
            // starts descending so the best suppliers come first.
            if (campo == CampoOrdem) OrdemDesc = !OrdemDesc;
            else { CampoOrdem = campo; OrdemDesc = campo == "Nivel"; } // Nivel começa pelos melhores (estrelas)
            SalvarOrdem();
            // The current code is read before the grid is cleared, so the same supplier can be
            // selected again after the refill.
            string selecionado = dataGridView1.CurrentRow?.Cells["Codigo"].Value?.ToString();
            AtualizarDataGrid(selecionado);
        }

        private void TxtLocalizar_TextChanged(object sender, EventArgs e)
        {
            // Atualiza a lista só depois de uma pausa na digitação
            TimerBusca.Stop();
            TimerBusca.Start();
        }

        private static bool TemRotas()
        {
            // Cadastro fills its route list from ListRotasForn and selects index 0, so the list
            // must not be empty.
            if (Conf.Config.ListRotasForn.Count > 0) return true;
            Global.Aviso("Cadastre primeiro uma rota de fornecedor (Configurações > Rotas).");
            return false;
        }

        // ================================ FILTROS ================================

        private string Query(string filtro) =>
            "SELECT Fornecedores.codigo as 'Codigo',Bairro,Cel,Fornecedores.Nome as 'Nome', " +
            "RotasForn.Nome as 'NomeRota' FROM Fornecedores " +
            "left join RotasForn on Fornecedores.Rota = RotasForn.codigo " +
            $"where {filtro} order by Fornecedores.Nome";

        /// <summary>
        /// A result with no columns leaves the grid as it was. The SQL "order by Nome" is replaced
        /// by the in-memory sort in Ordenar.
        /// </summary>
        private void AtualizarDataGrid(string selecionar = null)
        {
            string txt = Tela.Sql(TxtLocalizar.Text.Trim());

            DataTable tabela = MySql.ReadMySql(Query(
                $"(Fornecedores.codigo = '{txt}') or (Fornecedores.nome like '%{txt}%')" +
                $" or (Bairro like '%{txt}%') or (RotasForn.Nome like '%{txt}%')"), 1);
            if (tabela.Columns.Count == 0) return;

            dataGridView1.Rows.Clear();
            // A row whose code is not numeric gets a null ranking and shows empty rating cells.
            var linhas = tabela.Rows.Cast<DataRow>().Select(r =>
                (r, int.TryParse(r["Codigo"].ToString(), out var c) ? RankingFornecedores.Obter(c) : null));
            // The list is built in full before the grid is filled, so the sort runs once.
            foreach (var (r, ranking) in Ordenar(linhas).ToList())
            {
                int n = dataGridView1.Rows.Add(
                    r["Codigo"].ToString(),
                    r["Nome"].ToString(),
                    r["Bairro"].ToString(),
                    r["Cel"].ToString(),
                    r["NomeRota"].ToString(),
                    ranking == null ? "" : $"{ranking.Nivel}  {RankingFornecedores.Estrelas(ranking.Nivel)}",
                    ranking == null ? "" : ranking.Perfil);
                // Only the two rating cells get the colour and tooltip, matching the comment
                // below.
                if (ranking != null)
                {
                    var corCell = RankingFornecedores.Cor(ranking.Nivel);
                    var aviso = RankingFornecedores.Detalhe(ranking);
                    // Cor/aviso SÓ nas duas colunas de nota (Nível/Perfil) — os campos cadastrais ficam neutros
                    var cEstrela = dataGridView1["Nivel", n]; cEstrela.Style.ForeColor = corCell; cEstrela.ToolTipText = aviso;
                    var cPerfil = dataGridView1["PerfilNivel", n]; cPerfil.Style.ForeColor = corCell; cPerfil.ToolTipText = aviso;
                }
                // Selecting the Nome cell keeps the current row on the supplier that was passed
                // in, whether after a sort change or an edit.
                if (selecionar != null && r["Codigo"].ToString() == selecionar)
                    dataGridView1.CurrentCell = dataGridView1["Nome", n];
            }
            AtualizarGlifo();
            // Example: 12 rows sorted by Nivel descending read "12 FORNECEDOR(ES)  ·  MELHORES
            // PRIMEIRO".
            LbTotal.Text = $"{dataGridView1.Rows.Count} FORNECEDOR(ES)  ·  {NomeOrdem()}";
        }

        // ============================= EVENTOS ===============================

        private void Fornecedores_Load(object sender, EventArgs e)
        {
            // Restores saved column widths, then saves each later width change. Fill columns such
            // as Nome are skipped because their width follows the form's size.
            ColunasDtgv.GetColuna(this, dataGridView1, "_ListForn");
            dataGridView1.ColumnWidthChanged += (s, ev) =>
            {
                if (ev.Column.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill) return;
                ColunasDtgv.SetColuna(this, ev.Column, "_ListForn");
            };
            AtualizarDataGrid();
            TxtLocalizar.Focus();
        }

        // ========================= CADASTRAR / EDITAR ========================

        private void BtCadastar_Click(object sender, EventArgs e)
        {
            if (!TemRotas()) return;
            // Index 0 is safe here because TemRotas has already ensured the route list is not
            // empty.
            using var TelaCad = new Cadastro();
            TelaCad.CbRota.Items.AddRange(Conf.Config.ListRotasForn.Select(x => x.Nome).ToArray());
            TelaCad.CbRota.SelectedIndex = 0;
            Sombra.ShowDialogComSombra(TelaCad, this);
            if (TelaCad.Modificou)
                AtualizarDataGrid();
        }

        private void DataGridView1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0) Editar(e.RowIndex);
        }

        private void EditarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentRow != null)
                Editar(dataGridView1.CurrentRow.Index);
        }

        private void Editar(int linha)
        {
            // The code must parse as an integer before it is placed into the SELECT text. A blank
            // or non-numeric cell aborts the edit.
            string txt = dataGridView1["Codigo", linha].Value?.ToString() ?? "";

            if (!int.TryParse(txt, out _))
                return;

            DataTable dtForn = MySql.ReadMySql("select * from Fornecedores where codigo = " + txt, 1);

            // If the supplier is no longer found, nothing opens.
            if (dtForn.Columns.Count == 0 || dtForn.Rows.Count == 0)
                return;

            var f = dtForn.Rows[0];

            using var cadastro = new Cadastro
            {
                Edicao = true,
                CodForn = txt,
            };

            cadastro.TxtNome.Text = f["Nome"].ToString();
            cadastro.TxtBairro.Text = f["Bairro"].ToString();
            cadastro.TxtCel.Text = f["Cel"].ToString();
            cadastro.TxtCel2.Text = f["Cel2"].ToString();
            cadastro.TxtEmail.Text = f["Email"].ToString();

            cadastro.CbRota.Items.AddRange(Conf.Config.ListRotasForn.Select(x => x.Nome).ToArray());
            int rota = int.TryParse(f["Rota"].ToString(), out int rt) ? rt : 0;
            // A route id that is not in ListRotasForn gives -1, which leaves the combo with no
            // selection.
            cadastro.CbRota.SelectedIndex = Conf.Config.ListRotasForn.FindIndex(x => x.Id == rota);
            Sombra.ShowDialogComSombra(cadastro, this);

            // Passing the code reselects the edited supplier after the refresh.
            if (cadastro.Modificou)
                AtualizarDataGrid(txt);
        }

        /// <summary>
        /// The form has KeyPreview set to true, so it receives these keys even while a child
        /// control has focus.
        /// </summary>
        private void Funcionarios_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 — foco do campo de filtro
            if (e.KeyCode == Keys.F2)
            {
                e.SuppressKeyPress = true;
                TxtLocalizar.Focus();
                TxtLocalizar.SelectAll();
            }
            // Ctrl+N — novo fornecedor
            else if (e.KeyCode == Keys.N && e.Control)
            {
                e.SuppressKeyPress = true;
                BtCadastar_Click(sender, e);
            }
            // Seta baixo no campo de filtro — ir para a lista
            else if (e.KeyCode == Keys.Down && TxtLocalizar.Focused && dataGridView1.RowCount > 0)
            {
                e.SuppressKeyPress = true;
                dataGridView1.Focus();
                dataGridView1.CurrentCell = dataGridView1["Nome", 0];
            }
        }

        private void DataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter edita o fornecedor selecionado
            if (e.KeyCode == Keys.Enter && dataGridView1.CurrentRow != null)
            {
                // Handled and SuppressKeyPress stop Enter from also moving the grid to the next
                // row.
                e.Handled = e.SuppressKeyPress = true;
                Editar(dataGridView1.CurrentRow.Index);
            }
        }

        private void DataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // clique direito seleciona a linha antes do menu sair
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
                dataGridView1.CurrentCell = dataGridView1["Nome", e.RowIndex];
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the search group, the grid with its five base columns, the hint and total labels
        /// and the context menu. ShowCellToolTips is set to false here but turned back on in the
        /// constructor after this method runs.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DataGridViewCellStyle estiloCodigo = new DataGridViewCellStyle();
            DataGridViewCellStyle estiloCel = new DataGridViewCellStyle();
            groupBox1 = new GroupBox();
            label1 = new Label();
            TxtLocalizar = new TextBox();
            BtCadastar = new Button();
            EditarToolStripMenuItem = new ToolStripMenuItem();
            contextMenuStrip1 = new ContextMenuStrip(components);
            dataGridView1 = new DataGridView();
            LbDica = new Label();
            LbTotal = new Label();
            Codigo = new DataGridViewTextBoxColumn();
            Nome = new DataGridViewTextBoxColumn();
            Bairro = new DataGridViewTextBoxColumn();
            Cel = new DataGridViewTextBoxColumn();
            Rota = new DataGridViewTextBoxColumn();
            groupBox1.SuspendLayout();
            contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            SuspendLayout();
            //
            // groupBox1
            //
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(TxtLocalizar);
            groupBox1.Controls.Add(BtCadastar);
            groupBox1.ForeColor = Color.White;
            groupBox1.Location = new Point(9, 4);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(1102, 92);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Filtros";
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(14, 17);
            label1.Name = "label1";
            label1.Size = new Size(121, 20);
            label1.TabIndex = 0;
            label1.Text = "LOCALIZAR   [F2]";
            //
            // TxtLocalizar
            //
            TxtLocalizar.BackColor = Color.White;
            TxtLocalizar.BorderStyle = BorderStyle.FixedSingle;
            TxtLocalizar.CharacterCasing = CharacterCasing.Upper;
            TxtLocalizar.Font = new Font("Segoe UI", 12F);
            TxtLocalizar.Location = new Point(14, 40);
            TxtLocalizar.Name = "TxtLocalizar";
            TxtLocalizar.PlaceholderText = "NOME, BAIRRO, ROTA OU CÓDIGO";
            TxtLocalizar.Size = new Size(420, 34);
            TxtLocalizar.TabIndex = 0;
            TxtLocalizar.TextChanged += TxtLocalizar_TextChanged;
            //
            // BtCadastar
            //
            BtCadastar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            BtCadastar.FlatStyle = FlatStyle.Flat;
            BtCadastar.ForeColor = Color.White;
            BtCadastar.Image = Properties.Resources.add_20x20;
            BtCadastar.Location = new Point(847, 38);
            BtCadastar.Name = "BtCadastar";
            BtCadastar.Size = new Size(241, 40);
            BtCadastar.TabIndex = 1;
            BtCadastar.Text = "NOVO FORNECEDOR";
            BtCadastar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtCadastar.UseVisualStyleBackColor = false;
            BtCadastar.Click += BtCadastar_Click;
            //
            // EditarToolStripMenuItem
            //
            EditarToolStripMenuItem.Image = Properties.Resources.editar_25x25;
            EditarToolStripMenuItem.Name = "EditarToolStripMenuItem";
            EditarToolStripMenuItem.Size = new Size(211, 26);
            EditarToolStripMenuItem.Text = "EDITAR CADASTRO";
            EditarToolStripMenuItem.Click += EditarToolStripMenuItem_Click;
            //
            // contextMenuStrip1
            //
            contextMenuStrip1.ImageScalingSize = new Size(20, 20);
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { EditarToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(212, 30);
            //
            // dataGridView1
            //
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { Codigo, Nome, Bairro, Cel, Rota });
            dataGridView1.ContextMenuStrip = contextMenuStrip1;
            dataGridView1.Location = new Point(9, 104);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidth = 45;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowCellToolTips = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new Size(1102, 522);
            dataGridView1.TabIndex = 1;
            dataGridView1.CellMouseDoubleClick += DataGridView1_CellMouseDoubleClick;
            dataGridView1.CellMouseDown += DataGridView1_CellMouseDown;
            dataGridView1.KeyDown += DataGridView1_KeyDown;
            //
            // LbDica
            //
            LbDica.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            LbDica.Font = new Font("Segoe UI", 9F);
            LbDica.ForeColor = Color.Gray;
            LbDica.Location = new Point(9, 636);
            LbDica.Name = "LbDica";
            LbDica.Size = new Size(752, 26);
            LbDica.TabIndex = 2;
            LbDica.Text = "Duplo clique ou Enter: editar  •  Ctrl+N: novo cadastro";
            LbDica.TextAlign = ContentAlignment.MiddleLeft;
            //
            // LbTotal
            //
            LbTotal.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            LbTotal.Font = new Font("Segoe UI", 10.5F);
            LbTotal.Location = new Point(771, 636);
            LbTotal.Name = "LbTotal";
            LbTotal.Size = new Size(340, 26);
            LbTotal.TabIndex = 1;
            LbTotal.Text = "0";
            LbTotal.TextAlign = ContentAlignment.MiddleRight;
            //
            // Codigo
            //
            estiloCodigo.Alignment = DataGridViewContentAlignment.MiddleCenter;
            Codigo.DefaultCellStyle = estiloCodigo;
            Codigo.HeaderText = "Código";
            Codigo.MinimumWidth = 6;
            Codigo.Name = "Codigo";
            Codigo.ReadOnly = true;
            Codigo.Width = 80;
            //
            // Nome
            //
            Nome.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Nome.HeaderText = "Nome";
            Nome.MinimumWidth = 160;
            Nome.Name = "Nome";
            Nome.ReadOnly = true;
            //
            // Bairro
            //
            Bairro.HeaderText = "Bairro";
            Bairro.MinimumWidth = 6;
            Bairro.Name = "Bairro";
            Bairro.ReadOnly = true;
            Bairro.Width = 200;
            //
            // Cel
            //
            estiloCel.Alignment = DataGridViewContentAlignment.MiddleCenter;
            Cel.DefaultCellStyle = estiloCel;
            Cel.HeaderText = "Celular";
            Cel.MinimumWidth = 6;
            Cel.Name = "Cel";
            Cel.ReadOnly = true;
            Cel.Width = 160;
            //
            // Rota
            //
            Rota.HeaderText = "Rota";
            Rota.MinimumWidth = 6;
            Rota.Name = "Rota";
            Rota.ReadOnly = true;
            Rota.Width = 200;
            //
            // Funcionarios
            //
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(14, 14, 14);
            ClientSize = new Size(1120, 672);
            Controls.Add(LbTotal);
            Controls.Add(LbDica);
            Controls.Add(dataGridView1);
            Controls.Add(groupBox1);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MinimumSize = new Size(800, 400);
            Name = "Funcionarios";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Load += Fornecedores_Load;
            KeyDown += Funcionarios_KeyDown;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            ResumeLayout(false);
        }
    }
}
