/*
 * Dialog that lists the Google Sheets entries stored in the MySQL table GoogleSheets and returns
 * the chosen name and link through the static properties NomePlanilha and LinkPlanilha. Load fills
 * the grid, adding seven weekday rows with no link when the table is empty. Adding an entry
 * inserts it and appends a grid row, and editing a cell saves it at once. Choosing a row copies
 * its values out and closes the form. The Carregando flag is shared by these handlers so that rows
 * added by code are not saved again as edits.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor.Exel
{
    public class ListaPlanGoogleShets : Form
    {
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Label LbTitulo;
        private Label label1;
        private TextBox TxtNome;
        private Label label2;
        private TextBox TxtLink;
        private Button BtAdicionar;
        private DataGridViewTextBoxColumn Id;
        private DataGridViewTextBoxColumn Nome;
        private DataGridViewTextBoxColumn Link;
        private DataGridView DgvPlanilhas;
        private Button BtSair;
        private Button BtSalvar;

        //Nome e link da planilha escolhida volta para tela de impressao
        public static string NomePlanilha { get; set; } = "";
        public static string LinkPlanilha { get; set; } = "";

        /// <summary>
        /// Starts true and turns false only when Load finishes. If Load returns early, it stays
        /// true and no grid edit is ever saved.
        /// </summary>
        private bool Carregando = true;

        public ListaPlanGoogleShets()
        {
            InitializeComponent();

            //padrao visual destas telas de cadastro (fundo azul)
            Tela.EstilizarDialogo(this, BtSalvar, BtSair, Tela.Azul, false, true);
            Tela.EstilizarBotao(BtAdicionar, Tela.Verde);
            Tela.EstilizarGrid(DgvPlanilhas, true);

            //limpa a escolha anterior (vai usar so o que for marcado nesta tela)
            NomePlanilha = "";
            // The static properties outlive each form, so they are cleared here. After the form
            // closes, an empty LinkPlanilha means no sheet was chosen.
            LinkPlanilha = "";
        }

        private void ListaPlanGoogleShets_Load(object sender, EventArgs e)
        {
            //tabela GoogleSheets com nome e link de cada planilha salva
            DataTable dt = MySql.ReadMySql("SELECT * FROM GoogleSheets;", 1);
            if (dt.Columns.Count == 0)
                return;

            //primeira vez: cria as 7 planilhas da semana (DOMINGO..SABADO) sem link
            if (dt.Rows.Count == 0)
            {
                string[] dias = { "DOMINGO", "SEGUNDA", "TERCA", "QUARTA", "QUINTA", "SEXTA", "SABADO" };

                foreach (string dia in dias)
                {
                    long id = MySql.WriteMySqlGetId(
                        $"INSERT INTO GoogleSheets(nome,link)VALUES('{dia}','');", 1);

                    // The insert returns -1 on failure, and that weekday is then left out of the
                    // grid.
                    if (id != -1)
                        DgvPlanilhas.Rows.Add((int)id, dia, "");
                }
            }

            // When the table was seeded, dt was read before the inserts and has no rows. The grid
            // then holds only the rows added just above.
            foreach (DataRow row in dt.Rows)
            {
                DgvPlanilhas.Rows.Add(
                    Convert.ToInt32(row["Id"]),
                    row["nome"].ToString(),
                    row["link"].ToString());
            }

            Carregando = false;
        }

        //ENTER sai do NOME e pula pro LINK
        private void TxtNome_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;

            e.SuppressKeyPress = true;
            TxtLink.Focus();
        }

        //ENTER no LINK ja cadastra
        private void TxtLink_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;

            e.SuppressKeyPress = true;
            BtAdicionar.PerformClick();
        }

        private void BtAdicionar_Click(object sender, EventArgs e)
        {
            string nome = TxtNome.Text.Trim().ToUpper();
            string link = TxtLink.Text.Trim();

            if (nome.Length < 3 || !link.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                Global.Aviso("Digite o nome e o link da planilha (começando com https://).");
                return;
            }

            long id = MySql.WriteMySqlGetId(
                $"INSERT INTO GoogleSheets(nome,link)VALUES('{Tela.Sql(nome)}','{Tela.Sql(link)}');", 1);

            if (id == -1)
                return;

            // Carregando is raised so that the change handler ignores any cell events raised while
            // the row is added.
            Carregando = true;
            DgvPlanilhas.Rows.Add((int)id, nome, link);
            Carregando = false;

            TxtNome.Text = "";
            TxtLink.Text = "";
            TxtNome.Focus();
        }

        //alterou nome ou link direto na grade -> salva na hora
        private void DgvPlanilhas_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (Carregando || e.RowIndex < 0)
                return;

            // A null cell value becomes "".
            string valor = DgvPlanilhas.Rows[e.RowIndex].Cells[e.ColumnIndex].Value?.ToString()?.Trim() ?? "";
            string coluna = DgvPlanilhas.Columns[e.ColumnIndex].Name;

            // Only Nome and Link reach the UPDATE, so the column name placed in the SQL is always
            // one of these two.
            if (coluna != "Nome" && coluna != "Link")
                return;

            if (coluna == "Nome")
                valor = valor.ToUpper();

            // The hidden Id column holds the database key that ties this grid row to its table
            // row.
            int id = Convert.ToInt32(DgvPlanilhas.Rows[e.RowIndex].Cells["Id"].Value);
            MySql.WriteMySql($"UPDATE GoogleSheets SET {coluna} = '{Tela.Sql(valor)}' WHERE id = {id};", 1);
        }

        //duplo clique no NOME usa essa planilha
        private void DgvPlanilhas_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && DgvPlanilhas.Columns[e.ColumnIndex].Name == "Nome")
                BtSalvar.PerformClick();
        }

        //USAR ESTA PLANILHA (linha selecionada)
        private void BtSalvar_Click(object sender, EventArgs e)
        {
            // Commits a pending cell edit so that its change is saved and the values read below
            // are current.
            DgvPlanilhas.EndEdit();

            if (DgvPlanilhas.CurrentRow == null)
                return;

            string nome = DgvPlanilhas.CurrentRow.Cells["Nome"].Value?.ToString() ?? "";
            string link = DgvPlanilhas.CurrentRow.Cells["Link"].Value?.ToString() ?? "";

            // Whitespace-only links are rejected, so the seeded weekday rows cannot be chosen
            // until a link is typed in.
            if (link.Trim().Length == 0)
            {
                Global.Aviso("Essa planilha está sem link. Cole o link na coluna Link.");
                return;
            }

            NomePlanilha = nome;
            LinkPlanilha = link;

            Close();
        }

        //sair
        private void BtSair_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires every event handler. AllowUserToAddRows is off, so new
        /// entries come only through BtAdicionar.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            panel1 = new Panel();
            LbTitulo = new Label();
            label1 = new Label();
            TxtNome = new TextBox();
            label2 = new Label();
            TxtLink = new TextBox();
            BtAdicionar = new Button();
            Id = new DataGridViewTextBoxColumn();
            Nome = new DataGridViewTextBoxColumn();
            Link = new DataGridViewTextBoxColumn();
            DgvPlanilhas = new DataGridView();
            BtSair = new Button();
            BtSalvar = new Button();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DgvPlanilhas).BeginInit();
            SuspendLayout();

            // panel1
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(TxtNome);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(TxtLink);
            panel1.Controls.Add(BtAdicionar);
            panel1.Controls.Add(DgvPlanilhas);
            panel1.Controls.Add(BtSair);
            panel1.Controls.Add(BtSalvar);
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Location = new Point(2, 2);
            panel1.Size = new Size(760, 560);
            panel1.TabIndex = 0;
            panel1.Name = "panel1";

            // LbTitulo
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Text = "PLANILHAS DO GOOGLE SHEETS";
            LbTitulo.Name = "LbTitulo";

            // label1
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9f);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(16, 50);
            label1.Text = "NOME (EX.: SEGUNDA)";
            label1.Name = "label1";

            // TxtNome
            TxtNome.BackColor = Color.White;
            TxtNome.BorderStyle = BorderStyle.FixedSingle;
            TxtNome.CharacterCasing = CharacterCasing.Upper;
            TxtNome.Font = new Font("Segoe UI", 12f);
            TxtNome.Location = new Point(14, 68);
            TxtNome.Size = new Size(200, 34);
            TxtNome.TabIndex = 0;
            TxtNome.MaxLength = 40;
            TxtNome.KeyDown += TxtNome_KeyDown;
            TxtNome.Name = "TxtNome";

            // label2
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9f);
            label2.ForeColor = Color.Silver;
            label2.Location = new Point(230, 50);
            label2.Text = "LINK DA PLANILHA (COMPARTILHADA)";
            label2.Name = "label2";

            // TxtLink
            TxtLink.BackColor = Color.White;
            TxtLink.BorderStyle = BorderStyle.FixedSingle;
            TxtLink.Font = new Font("Segoe UI", 12f);
            TxtLink.Location = new Point(228, 68);
            TxtLink.Size = new Size(360, 34);
            TxtLink.TabIndex = 1;
            TxtLink.KeyDown += TxtLink_KeyDown;
            TxtLink.Name = "TxtLink";

            // BtAdicionar
            BtAdicionar.FlatStyle = FlatStyle.Flat;
            BtAdicionar.ForeColor = Color.White;
            BtAdicionar.Image = Properties.Resources.add_20x20;
            BtAdicionar.Location = new Point(596, 67);
            BtAdicionar.Size = new Size(150, 36);
            BtAdicionar.TabIndex = 2;
            BtAdicionar.Text = "ADICIONAR";
            BtAdicionar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtAdicionar.UseVisualStyleBackColor = false;
            BtAdicionar.Click += BtAdicionar_Click;
            BtAdicionar.Name = "BtAdicionar";

            // Id
            Id.HeaderText = "Id";
            Id.MinimumWidth = 6;
            Id.ReadOnly = true;
            Id.SortMode = DataGridViewColumnSortMode.NotSortable;
            Id.Visible = false;
            Id.Width = 60;
            Id.Name = "Id";

            // Nome
            Nome.HeaderText = "Nome";
            Nome.MinimumWidth = 6;
            Nome.SortMode = DataGridViewColumnSortMode.NotSortable;
            Nome.Width = 160;
            Nome.MaxInputLength = 40;
            Nome.Name = "Nome";

            // Link
            Link.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Link.HeaderText = "Link  (clique para corrigir)";
            Link.MinimumWidth = 160;
            Link.SortMode = DataGridViewColumnSortMode.NotSortable;
            Link.Name = "Link";

            // DgvPlanilhas
            DgvPlanilhas.AllowUserToAddRows = false;
            DgvPlanilhas.AllowUserToDeleteRows = false;
            DgvPlanilhas.AllowUserToResizeRows = false;
            DgvPlanilhas.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvPlanilhas.Columns.AddRange(new DataGridViewColumn[] { Id, Nome, Link });
            DgvPlanilhas.MultiSelect = false;
            DgvPlanilhas.Location = new Point(14, 116);
            DgvPlanilhas.RowHeadersVisible = false;
            DgvPlanilhas.RowHeadersWidth = 45;
            DgvPlanilhas.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DgvPlanilhas.Size = new Size(732, 360);
            DgvPlanilhas.TabIndex = 3;
            DgvPlanilhas.CellValueChanged += DgvPlanilhas_CellValueChanged;
            DgvPlanilhas.CellDoubleClick += DgvPlanilhas_CellDoubleClick;
            DgvPlanilhas.Name = "DgvPlanilhas";

            // BtSair
            BtSair.FlatStyle = FlatStyle.Flat;
            BtSair.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            BtSair.ForeColor = Color.White;
            BtSair.Location = new Point(14, 502);
            BtSair.Size = new Size(150, 44);
            BtSair.TabIndex = 5;
            BtSair.Text = "RETORNAR";
            BtSair.UseVisualStyleBackColor = false;
            BtSair.Click += BtSair_Click;
            BtSair.Name = "BtSair";

            // BtSalvar
            BtSalvar.FlatStyle = FlatStyle.Flat;
            BtSalvar.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            BtSalvar.ForeColor = Color.White;
            BtSalvar.Location = new Point(526, 502);
            BtSalvar.Size = new Size(220, 44);
            BtSalvar.TabIndex = 4;
            BtSalvar.Text = "USAR ESTA PLANILHA";
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += BtSalvar_Click;
            BtSalvar.Name = "BtSalvar";

            // ListaPlanGoogleShets
            AutoScaleDimensions = new SizeF(9f, 23f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(37, 99, 235);
            ClientSize = new Size(764, 564);
            Font = new Font("Segoe UI", 10f);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Load += ListaPlanGoogleShets_Load;
            Controls.Add(panel1);
            Name = "ListaPlanGoogleShets";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)DgvPlanilhas).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
