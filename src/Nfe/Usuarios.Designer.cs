namespace BrinoNor.Nfe
{
    partial class Usuarios
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label LbSub;
        private System.Windows.Forms.Button BtCadastar;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Codigo;
        private System.Windows.Forms.DataGridViewTextBoxColumn Nome;
        private System.Windows.Forms.DataGridViewTextBoxColumn Cnpj;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.LbTitulo = new System.Windows.Forms.Label();
            this.LbSub = new System.Windows.Forms.Label();
            this.BtCadastar = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Codigo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Nome = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Cnpj = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)this.dataGridView1).BeginInit();
            this.SuspendLayout();

            // ================= LbTitulo =================
            this.LbTitulo.AutoSize = true;
            this.LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.LbTitulo.ForeColor = System.Drawing.Color.White;
            this.LbTitulo.Location = new System.Drawing.Point(9, 4);
            this.LbTitulo.Name = "LbTitulo";
            this.LbTitulo.Text = "EMITENTES DA NF-e";

            // ================= LbSub =================
            this.LbSub.AutoSize = true;
            this.LbSub.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.LbSub.ForeColor = System.Drawing.Color.Gray;
            this.LbSub.Location = new System.Drawing.Point(11, 34);
            this.LbSub.Name = "LbSub";
            this.LbSub.Text = "Duplo clique para editar";

            // ================= BtCadastar =================
            this.BtCadastar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.BtCadastar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtCadastar.ForeColor = System.Drawing.Color.White;
            this.BtCadastar.Image = global::BrinoNor.Properties.Resources.add_20x20;
            this.BtCadastar.Location = new System.Drawing.Point(561, 10);
            this.BtCadastar.Name = "BtCadastar";
            this.BtCadastar.Size = new System.Drawing.Size(190, 40);
            this.BtCadastar.TabIndex = 1;
            this.BtCadastar.Text = "NOVO EMITENTE";
            this.BtCadastar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.BtCadastar.UseVisualStyleBackColor = false;
            this.BtCadastar.Click += new System.EventHandler(this.BtCadastar_Click);

            // ================= dataGridView1 =================
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Anchor =
                System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left
                | System.Windows.Forms.AnchorStyles.Right;
            this.dataGridView1.ColumnHeadersHeightSizeMode =
                System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                this.Codigo,
                this.Nome,
                this.Cnpj});
            this.dataGridView1.Location = new System.Drawing.Point(9, 64);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidth = 45;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowCellErrors = false;
            this.dataGridView1.ShowCellToolTips = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.Size = new System.Drawing.Size(742, 387);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView1_CellDoubleClick);
            this.dataGridView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DataGridView1_KeyDown);

            // Colunas
            this.Codigo.MinimumWidth = 6;
            this.Codigo.Name = "Codigo";
            this.Codigo.Width = 70;
            this.Codigo.SortMode =
                System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Codigo.HeaderText = "CÓD.";
            this.Codigo.ReadOnly = true;
            this.Nome.AutoSizeMode =
                System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Nome.MinimumWidth = 160;
            this.Nome.Name = "Nome";
            this.Nome.SortMode =
                System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Nome.HeaderText = "RAZÃO SOCIAL";
            this.Nome.ReadOnly = true;
            this.Cnpj.MinimumWidth = 6;
            this.Cnpj.Name = "Cnpj";
            this.Cnpj.Width = 190;
            this.Cnpj.SortMode =
                System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Cnpj.HeaderText = "CPF / CNPJ";
            this.Cnpj.ReadOnly = true;

            // ================= Usuarios =================
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(14, 14, 14);
            this.ClientSize = new System.Drawing.Size(760, 460);
            this.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "Usuarios";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.Usuarios_Load);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.BtCadastar);
            this.Controls.Add(this.LbSub);
            this.Controls.Add(this.LbTitulo);
            ((System.ComponentModel.ISupportInitialize)this.dataGridView1).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
