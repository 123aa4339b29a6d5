/*
 * Manages the list of vehicle expense locations kept in the LocaisGastosVeiculos table: adding,
 * renaming in place and deleting them. Atualizar reloads the grid from the database after each
 * successful add or delete. The Atualizando flag, shared with the cell-change handler, marks grid
 * changes made by code so they are not saved back as renames. The hidden Codigo column carries
 * each row's key for updates and deletes, and a location is deleted only when no row in
 * gastosveiculos refers to it.
 */
using BrinoNor;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.Gastos.Veiculos {

    public class LocaisGastos : Form {
        private const string Tabela = "LocaisGastosVeiculos";
        /// <summary>
        /// Column of gastosveiculos that holds a location's code, used to count the expenses that
        /// still point at a location.
        /// </summary>
        private const string CampoGasto = "Codlocal";
        private IContainer components;
        private Label LbTitulo;
        private Label label1;
        private TextBox TxtNome;
        private Button BtAddProd;
        private DataGridViewTextBoxColumn Descriçao;
        private DataGridViewTextBoxColumn Codigo;
        private ToolStripMenuItem ExcluirToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip1;
        private DataGridView dataGridView1;
        private Label LbDica;
        /// <summary>
        /// Starts true so cell changes made while the form is being built, before the first load,
        /// are ignored.
        /// </summary>
        private bool Atualizando = true;

        public LocaisGastos() {
            InitializeComponent();
            Tela.EstilizarGrid(dataGridView1, true);
            Tela.EstilizarBotao(BtAddProd, Tela.Verde);
        }

        private void TiposDeGastos_Load(object sender, EventArgs e) {
            Atualizar();
            TxtNome.Focus();
        }

        private void Atualizar() {
            var dt = MySql.ReadMySql("Select Codigo,Descricao from LocaisGastosVeiculos order by Descricao");
            // A result with no columns is treated as a failed read, so the grid keeps its current
            // rows.
            if (dt.Columns.Count == 0) return;
            Atualizando = true;
            dataGridView1.Rows.Clear();
            foreach (DataRow row in dt.Rows) {
                // Values are added in column order: Descriçao first, then the hidden Codigo.
                dataGridView1.Rows.Add(row["Descricao"].ToString(), row["Codigo"].ToString());
            }
            Atualizando = false;
        }

        private void BtAddProd_Click(object sender, EventArgs e) {
            // The name is normalized before the checks, so "  ab " becomes "AB" and fails the
            // 3-letter minimum.
            var nome = TxtNome.Text.Trim().ToUpper();
            if (nome.Length < 3) {
                Global.Aviso("O nome deve conter pelo menos 3 letras.");
                TxtNome.Focus();
                return;
            }
            // Duplicates are checked against the loaded grid rows, ignoring case, not against the
            // database.
            if (dataGridView1.Rows.Cast<DataGridViewRow>().Any(r =>
                string.Equals(r.Cells["Descriçao"].Value?.ToString(), nome, StringComparison.OrdinalIgnoreCase))) {
                Global.Aviso($"{nome} já está cadastrado.");
                TxtNome.SelectAll();
                return;
            }
            // If the insert fails, the text is kept so the user can try again.
            if (!MySql.WriteMySql($"insert into {Tabela}(Descricao)value('{Tela.Sql(nome)}')"))
                return;
            TxtNome.Text = "";
            Atualizar();
            TxtNome.Focus();
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
            // Skips changes made by Atualizar or by the deferred write below, and header cells.
            if (Atualizando || e.RowIndex < 0) return;
            var nome = (dataGridView1["Descriçao", e.RowIndex].Value?.ToString() ?? "").Trim().ToUpper();
            var codigo = dataGridView1["Codigo", e.RowIndex].Value?.ToString() ?? "";
            if (nome.Length < 3) {
                Global.Aviso("O nome deve conter pelo menos 3 letras.");
                // The reload is deferred until this handler returns, so the grid is not rebuilt
                // while it is still committing the edit; it restores the stored name.
                BeginInvoke(new Action(Atualizar));
                return;
            }
            if (!MySql.WriteMySql($"update {Tabela} set Descricao = '{Tela.Sql(nome)}' where codigo = {codigo};")) {
                BeginInvoke(new Action(Atualizar));
                return;
            }
            var linha = e.RowIndex;
            // Writes the normalized name back into the cell after the edit ends, with Atualizando
            // set so this handler does not run again; the row check covers the grid having been
            // reloaded in between.
            BeginInvoke(() => {
                if (linha >= dataGridView1.Rows.Count) return;
                Atualizando = true;
                dataGridView1["Descriçao", linha].Value = nome;
                Atualizando = false;
            });
        }

        private void ExcluirToolStripMenuItem_Click(object sender, EventArgs e) => Excluir();

        private void Excluir() {
            if (dataGridView1.CurrentRow == null) return;
            var nome = dataGridView1.CurrentRow.Cells["Descriçao"].Value?.ToString() ?? "";
            // A row whose code does not parse as an int is left alone.
            if (!int.TryParse(dataGridView1.CurrentRow.Cells["Codigo"].Value?.ToString(), out int codigo)) return;
            //nao deixa excluir se tiver gastos lancados nesse local
            var dtUso = MySql.ReadMySql($"select count(*) from gastosveiculos where {CampoGasto} = {codigo}");
            // If the count query fails, nothing is deleted.
            if (dtUso.Columns.Count == 0) return;
            var usos = Convert.ToInt64(dtUso.Rows[0][0]);
            if (usos > 0) {
                Global.Aviso($"{nome} tem {usos} gasto(s) lançado(s) e não pode ser excluído.");
                return;
            }
            if (MessageBox.Show("Excluir " + nome + "?", "CalteNia avisa",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            if (!MySql.WriteMySql($"delete from {Tabela} where codigo = {codigo}")) return;
            Atualizar();
        }

        private void TxtNome_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode != Keys.Enter) return;
            // Keeps the Enter key from being passed on to the text box after triggering the add.
            e.SuppressKeyPress = true;
            BtAddProd.PerformClick();
        }

        private void DataGridView1_KeyDown(object sender, KeyEventArgs e) {
            // Delete is ignored while a cell is being edited, so it still erases text there.
            if (e.KeyCode != Keys.Delete || dataGridView1.IsCurrentCellInEditMode) return;
            e.Handled = true;
            Excluir();
        }

        private void DataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e) {
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0) {
                // Moves the current row to the one right-clicked, since Excluir acts on
                // CurrentRow. The target is Descriçao because Codigo is hidden and cannot be the
                // current cell.
                dataGridView1.CurrentCell = dataGridView1["Descriçao", e.RowIndex];
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
            LbTitulo = new Label();
            label1 = new Label();
            TxtNome = new TextBox();
            BtAddProd = new Button();
            Descriçao = new DataGridViewTextBoxColumn();
            Codigo = new DataGridViewTextBoxColumn();
            ExcluirToolStripMenuItem = new ToolStripMenuItem();
            contextMenuStrip1 = new ContextMenuStrip(components);
            dataGridView1 = new DataGridView();
            LbDica = new Label();
            contextMenuStrip1.SuspendLayout();
            ((ISupportInitialize)dataGridView1).BeginInit();
            SuspendLayout();
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new Size(219, 32);
            LbTitulo.TabIndex = 4;
            LbTitulo.Text = "LOCAIS DE GASTO";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(16, 46);
            label1.Name = "label1";
            label1.Size = new Size(247, 20);
            label1.TabIndex = 3;
            label1.Text = "NOVO LOCAL (EX.: POSTO, OFICINA)";
            // 
            // TxtNome
            // 
            TxtNome.BackColor = Color.White;
            TxtNome.BorderStyle = BorderStyle.FixedSingle;
            TxtNome.CharacterCasing = CharacterCasing.Upper;
            TxtNome.Font = new Font("Segoe UI", 12F);
            TxtNome.Location = new Point(14, 64);
            TxtNome.MaxLength = 60;
            TxtNome.Name = "TxtNome";
            TxtNome.Size = new Size(281, 34);
            TxtNome.TabIndex = 0;
            TxtNome.KeyDown += TxtNome_KeyDown;
            // 
            // BtAddProd
            // 
            BtAddProd.FlatStyle = FlatStyle.Flat;
            BtAddProd.ForeColor = Color.White;
            BtAddProd.Image = BrinoNor.Properties.Resources.add_20x20;
            BtAddProd.Location = new Point(301, 63);
            BtAddProd.Name = "BtAddProd";
            BtAddProd.Size = new Size(145, 36);
            BtAddProd.TabIndex = 1;
            BtAddProd.Text = "ADICIONAR";
            BtAddProd.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtAddProd.UseVisualStyleBackColor = false;
            BtAddProd.Click += BtAddProd_Click;
            // 
            // Descriçao
            // 
            Descriçao.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Descriçao.HeaderText = "Descrição  (clique para renomear)";
            Descriçao.MaxInputLength = 60;
            Descriçao.MinimumWidth = 160;
            Descriçao.Name = "Descriçao";
            Descriçao.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Codigo
            // 
            Codigo.HeaderText = "Codigo";
            Codigo.MinimumWidth = 6;
            Codigo.Name = "Codigo";
            Codigo.ReadOnly = true;
            Codigo.SortMode = DataGridViewColumnSortMode.NotSortable;
            Codigo.Visible = false;
            Codigo.Width = 60;
            // 
            // ExcluirToolStripMenuItem
            // 
            ExcluirToolStripMenuItem.Image = BrinoNor.Properties.Resources.close;
            ExcluirToolStripMenuItem.Name = "ExcluirToolStripMenuItem";
            ExcluirToolStripMenuItem.Size = new Size(138, 26);
            ExcluirToolStripMenuItem.Text = "EXCLUIR";
            ExcluirToolStripMenuItem.Click += ExcluirToolStripMenuItem_Click;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.ImageScalingSize = new Size(20, 20);
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { ExcluirToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(139, 30);
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeColumns = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { Descriçao, Codigo });
            dataGridView1.ContextMenuStrip = contextMenuStrip1;
            dataGridView1.Location = new Point(14, 112);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidth = 45;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.Size = new Size(432, 360);
            dataGridView1.TabIndex = 2;
            dataGridView1.CellMouseDown += DataGridView1_CellMouseDown;
            dataGridView1.CellValueChanged += dataGridView1_CellValueChanged;
            dataGridView1.KeyDown += DataGridView1_KeyDown;
            // 
            // LbDica
            // 
            LbDica.AutoSize = false;
            LbDica.Font = new Font("Segoe UI", 9F);
            LbDica.ForeColor = Color.Gray;
            LbDica.Location = new Point(14, 476);
            LbDica.Name = "LbDica";
            LbDica.Size = new Size(432, 40);
            LbDica.TabIndex = 1;
            LbDica.Text = "Delete ou botão direito: excluir (só se não tiver gastos lançados)";
            // 
            // LocaisGastos
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(28, 28, 28);
            ClientSize = new Size(460, 520);
            Controls.Add(LbDica);
            Controls.Add(dataGridView1);
            Controls.Add(BtAddProd);
            Controls.Add(TxtNome);
            Controls.Add(label1);
            Controls.Add(LbTitulo);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            Name = "LocaisGastos";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "LocaisGastos";
            Load += TiposDeGastos_Load;
            contextMenuStrip1.ResumeLayout(false);
            ((ISupportInitialize)dataGridView1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
