/*
 * Lists the rows of the Veiculos table in a read-only grid, filtered by the text in the search
 * box. Each keystroke restarts a 250 ms timer, and when it fires AtualizarDataGrid runs the query
 * again and rebuilds the rows. Creating and editing both open CadastrarVeiculos modally through
 * Sombra, and the grid reloads only when the dialog sets Modificou. Deletion first counts
 * gastosveiculos rows for the vehicle and refuses while any exist, then asks for confirmation.
 * Keys are handled on the form, which sees them first through KeyPreview, and on the grid.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor.Gastos
{
    /// <summary>
    /// Cadastro dos veículos DA empresa – vistos no gasto dos freteiros e usados no
    /// relatório filtrado por veículo.
    /// </summary>
    public class ListVeiculos : Form, ITelaResponsiva
    {
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private Label label1;
        private TextBox TxtLocalizar;
        private Button BtCadastar;
        private DataGridViewTextBoxColumn Codigo;
        private DataGridViewTextBoxColumn Nome;
        private DataGridViewTextBoxColumn Placa;
        private DataGridViewTextBoxColumn Cor;
        private DataGridViewTextBoxColumn CodExterno;
        private ToolStripMenuItem EditarToolStripMenuItem;
        private ToolStripMenuItem ExcluirToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip1;
        private DataGridView dataGridView1;
        private Label LbDica;
        private Label LbTotal;

        /// <summary>
        /// Debounce for the search box: the query runs only once typing pauses for 250 ms.
        /// </summary>
        private readonly System.Windows.Forms.Timer TimerBusca = new System.Windows.Forms.Timer { Interval = 250 };

        public ListVeiculos()
        {
            InitializeComponent();
            Tela.EstilizarGrid(dataGridView1, leituraEscrita: true);
            Tela.EstilizarBotao(BtCadastar, Tela.Verde);
            // The timer is not added to components, so it is disposed here along with the form.
            Disposed += (s, e) => TimerBusca.Dispose();
            // Stopping first makes one pause give one query, instead of a query on every tick.
            TimerBusca.Tick += (s, e) => { TimerBusca.Stop(); AtualizarDataGrid(); };
        }

        private void Veiculos_Load(object sender, EventArgs e)
        {
            AtualizarDataGrid();
            TxtLocalizar.Focus();
        }

        /// <summary>
        /// selecionar is the code of the row to make current after the reload. The term must match
        /// the code exactly, but it matches name, plate and external code as a substring. An empty
        /// box gives '%%', so every vehicle is listed, ordered by name.
        /// </summary>
        private void AtualizarDataGrid(string selecionar = null)
        {
            string busca = Tela.Sql(TxtLocalizar.Text.Trim());
            DataTable dt = MySql.ReadMySql(
                "SELECT Codigo,Nome,Cor,Placa,CodExterno FROM Veiculos" +
                $" where (codigo = '{busca}') or (nome like '%{busca}%') or (Placa like '%{busca}%') or (CodExterno like '%{busca}%')" +
                " order by Nome", 1);
            // A result with no columns returns before Clear, so the grid and its total keep their
            // earlier contents.
            if (dt.Columns.Count == 0) return;
            dataGridView1.Rows.Clear();
            foreach (DataRow row in dt.Rows)
            {
                int i = dataGridView1.Rows.Add(row["Codigo"].ToString(), row["Nome"].ToString(), row["Placa"].ToString(),
                    row["Cor"].ToString(), row["CodExterno"].ToString());
                // Codes are compared as text. After editing vehicle 7, the call passes "7" and the
                // cursor lands on that row's Nome cell.
                if (selecionar != null && row["Codigo"].ToString() == selecionar)
                    dataGridView1.CurrentCell = dataGridView1["Nome", i];
            }
            // AllowUserToAddRows is false, so no placeholder row inflates this count.
            LbTotal.Text = $"{dataGridView1.Rows.Count} VEÍCULO(S)";
        }

        private void TxtLocalizar_TextChanged(object sender, EventArgs e)
        {
            // Stop followed by Start resets the interval, so the 250 ms counts from the last
            // keystroke.
            TimerBusca.Stop();
            TimerBusca.Start();
        }

        private void BtCadastar_Click(object sender, EventArgs e)
        {
            using (CadastrarVeiculos frm = new CadastrarVeiculos())
            {
                Sombra.ShowDialogComSombra(frm, this);
                if (frm.Modificou) AtualizarDataGrid();
            }
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0) Editar(e.RowIndex);
        }

        private void EditarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentRow != null) Editar(dataGridView1.CurrentRow.Index);
        }

        private void Editar(int linha)
        {
            DataGridViewRow row = dataGridView1.Rows[linha];
            // The dialog is filled from the grid cells rather than read again from the database.
            using (CadastrarVeiculos frm = new CadastrarVeiculos { Edição = true, CodVeiculo = row.Cells["Codigo"].Value?.ToString() ?? "" })
            {
                frm.TxtNome.Text = row.Cells["Nome"].Value?.ToString();
                frm.TxtPlaca.Text = row.Cells["Placa"].Value?.ToString();
                frm.TxtCodExterno.Text = row.Cells["CodExterno"].Value?.ToString();
                string cor = row.Cells["Cor"].Value?.ToString() ?? "";
                // A stored color that is missing from the combo's items is added so SelectedItem
                // can hold it. An empty color leaves nothing selected.
                if (cor.Length > 0 && !frm.CbCor.Items.Contains(cor)) frm.CbCor.Items.Add(cor);
                frm.CbCor.SelectedItem = cor.Length > 0 ? cor : null;

                Sombra.ShowDialogComSombra(frm, this);
                // The code read back from the dialog lets the rebuilt grid reselect the edited
                // vehicle.
                if (frm.Modificou) AtualizarDataGrid(frm.CodVeiculo);
            }
        }

        private void ExcluirToolStripMenuItem_Click(object sender, EventArgs e) => Excluir();

        private void Excluir()
        {
            if (dataGridView1.CurrentRow == null) return;
            DataGridViewRow row = dataGridView1.CurrentRow;
            string codigo = row.Cells["Codigo"].Value?.ToString() ?? "";
            string nome = row.Cells["Nome"].Value?.ToString() ?? "";
            // A code that does not parse stops here, so only an int reaches the SQL below.
            if (!int.TryParse(codigo, out int cod)) return;

            // veículo com gasto lançado não pode ser excluído
            DataTable usos = MySql.ReadMySql($"select count(*) from gastosveiculos where CodVeiculo = {cod}", 1);
            // As in AtualizarDataGrid, a result with no columns ends the deletion without any
            // message.
            if (usos.Columns.Count == 0) return;
            long qtd = Convert.ToInt64(usos.Rows[0][0]);
            if (qtd > 0)
            {
                Global.Aviso($"O veículo {nome} tem {qtd} gasto(s) lançado(s) e não pode ser excluído." +
                             "\n\nExclua os gastos no relatório primeiro, se precisar.");
                return;
            }

            if (MessageBox.Show("Excluir o veículo " + nome + "?", "CalteNia avisa",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            // The grid reloads only when the write reports success.
            if (!MySql.WriteMySql($"delete from veiculos where codigo = {cod}", 1)) return;
            AtualizarDataGrid();
        }

        private void ListVeiculos_KeyDown(object sender, KeyEventArgs e)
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
                dataGridView1.CurrentCell = dataGridView1["Nome", 0];
            }
        }

        private void DataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && dataGridView1.CurrentRow != null)
            {
                // Suppressing the key keeps the grid from also handling Enter before the dialog
                // opens.
                e.Handled = e.SuppressKeyPress = true;
                Editar(dataGridView1.CurrentRow.Index);
            }
            else if (e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
                Excluir();
            }
        }

        private void DataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A right click makes the clicked row current before the context menu opens, so Editar
            // and Excluir act on it. A click on the row header (column -1) maps to column 1, Nome.
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
                dataGridView1.CurrentCell = dataGridView1[e.ColumnIndex < 0 ? 1 : e.ColumnIndex, e.RowIndex];
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cells are looked up elsewhere by the names given to the columns here, so renaming a
        /// column breaks those lookups.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DataGridViewCellStyle estiloCodigo = new DataGridViewCellStyle();
            DataGridViewCellStyle estiloPlaca = new DataGridViewCellStyle();
            groupBox1 = new GroupBox();
            label1 = new Label();
            TxtLocalizar = new TextBox();
            BtCadastar = new Button();
            Codigo = new DataGridViewTextBoxColumn();
            Nome = new DataGridViewTextBoxColumn();
            Placa = new DataGridViewTextBoxColumn();
            Cor = new DataGridViewTextBoxColumn();
            CodExterno = new DataGridViewTextBoxColumn();
            EditarToolStripMenuItem = new ToolStripMenuItem();
            ExcluirToolStripMenuItem = new ToolStripMenuItem();
            contextMenuStrip1 = new ContextMenuStrip(components);
            dataGridView1 = new DataGridView();
            LbDica = new Label();
            LbTotal = new Label();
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
            groupBox1.Size = new Size(862, 92);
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
            TxtLocalizar.PlaceholderText = "NOME, PLACA OU CÓDIGO";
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
            BtCadastar.Location = new Point(665, 38);
            BtCadastar.Name = "BtCadastar";
            BtCadastar.Size = new Size(183, 40);
            BtCadastar.TabIndex = 1;
            BtCadastar.Text = "NOVO VEÍCULO";
            BtCadastar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtCadastar.UseVisualStyleBackColor = false;
            BtCadastar.Click += BtCadastar_Click;
            // 
            // Codigo
            // 
            estiloCodigo.Alignment = DataGridViewContentAlignment.MiddleCenter;
            Codigo.DefaultCellStyle = estiloCodigo;
            Codigo.HeaderText = "Código";
            Codigo.MinimumWidth = 6;
            Codigo.Name = "Codigo";
            Codigo.ReadOnly = true;
            Codigo.SortMode = DataGridViewColumnSortMode.NotSortable;
            Codigo.Width = 80;
            // 
            // Nome
            // 
            Nome.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Nome.HeaderText = "Nome";
            Nome.MinimumWidth = 160;
            Nome.Name = "Nome";
            Nome.ReadOnly = true;
            Nome.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Placa
            // 
            estiloPlaca.Alignment = DataGridViewContentAlignment.MiddleCenter;
            Placa.DefaultCellStyle = estiloPlaca;
            Placa.HeaderText = "Placa";
            Placa.MinimumWidth = 6;
            Placa.Name = "Placa";
            Placa.ReadOnly = true;
            Placa.SortMode = DataGridViewColumnSortMode.NotSortable;
            Placa.Width = 130;
            // 
            // Cor
            // 
            Cor.HeaderText = "Cor";
            Cor.MinimumWidth = 6;
            Cor.Name = "Cor";
            Cor.ReadOnly = true;
            Cor.SortMode = DataGridViewColumnSortMode.NotSortable;
            Cor.Width = 150;
            // 
            // CodExterno
            // 
            CodExterno.HeaderText = "Cód. externo";
            CodExterno.MinimumWidth = 6;
            CodExterno.Name = "CodExterno";
            CodExterno.ReadOnly = true;
            CodExterno.SortMode = DataGridViewColumnSortMode.NotSortable;
            CodExterno.Width = 150;
            // 
            // EditarToolStripMenuItem
            // 
            EditarToolStripMenuItem.Image = Properties.Resources.editar_25x25;
            EditarToolStripMenuItem.Name = "EditarToolStripMenuItem";
            EditarToolStripMenuItem.Size = new Size(138, 26);
            EditarToolStripMenuItem.Text = "EDITAR";
            EditarToolStripMenuItem.Click += EditarToolStripMenuItem_Click;
            // 
            // ExcluirToolStripMenuItem
            // 
            ExcluirToolStripMenuItem.Image = Properties.Resources.close;
            ExcluirToolStripMenuItem.Name = "ExcluirToolStripMenuItem";
            ExcluirToolStripMenuItem.Size = new Size(138, 26);
            ExcluirToolStripMenuItem.Text = "EXCLUIR";
            ExcluirToolStripMenuItem.Click += ExcluirToolStripMenuItem_Click;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.ImageScalingSize = new Size(20, 20);
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { EditarToolStripMenuItem, ExcluirToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(139, 56);
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { Codigo, Nome, Placa, Cor, CodExterno });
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
            dataGridView1.Size = new Size(862, 516);
            dataGridView1.TabIndex = 1;
            dataGridView1.CellDoubleClick += dataGridView1_CellDoubleClick;
            dataGridView1.CellMouseDown += DataGridView1_CellMouseDown;
            dataGridView1.KeyDown += DataGridView1_KeyDown;
            // 
            // LbDica
            // 
            LbDica.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            LbDica.Font = new Font("Segoe UI", 9F);
            LbDica.ForeColor = Color.Gray;
            LbDica.Location = new Point(9, 626);
            LbDica.Name = "LbDica";
            LbDica.Size = new Size(552, 26);
            LbDica.TabIndex = 2;
            LbDica.Text = "Duplo clique ou Enter: editar  •  Delete: excluir  •  Ctrl+N: novo veículo";
            LbDica.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // LbTotal
            // 
            LbTotal.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            LbTotal.Font = new Font("Segoe UI", 10.5F);
            LbTotal.Location = new Point(571, 626);
            LbTotal.Name = "LbTotal";
            LbTotal.Size = new Size(300, 26);
            LbTotal.TabIndex = 1;
            LbTotal.Text = "0 VEÍCULOS";
            LbTotal.TextAlign = ContentAlignment.MiddleRight;
            // 
            // ListVeiculos
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(14, 14, 14);
            ClientSize = new Size(880, 660);
            Controls.Add(LbTotal);
            Controls.Add(LbDica);
            Controls.Add(dataGridView1);
            Controls.Add(groupBox1);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Name = "ListVeiculos";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Load += Veiculos_Load;
            KeyDown += ListVeiculos_KeyDown;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            ResumeLayout(false);
        }
    }
}
