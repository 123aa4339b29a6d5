namespace BrinoNor.Forn
{
    partial class Rotas
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            LbTitulo = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            TxtNome = new System.Windows.Forms.TextBox();
            BtAddProd = new System.Windows.Forms.Button();
            Nome = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Codigo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataGridView1 = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            SuspendLayout();
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            LbTitulo.ForeColor = System.Drawing.Color.White;
            LbTitulo.Location = new System.Drawing.Point(14, 10);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new System.Drawing.Size(241, 32);
            LbTitulo.TabIndex = 4;
            LbTitulo.Text = "ROTAS DE FORNECEDORES";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            label1.ForeColor = System.Drawing.Color.Silver;
            label1.Location = new System.Drawing.Point(14, 42);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(89, 20);
            label1.TabIndex = 3;
            label1.Text = "NOVA ROTA";
            // 
            // TxtNome
            // 
            TxtNome.BackColor = System.Drawing.Color.White;
            TxtNome.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtNome.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtNome.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtNome.Location = new System.Drawing.Point(14, 64);
            TxtNome.Name = "TxtNome";
            TxtNome.Size = new System.Drawing.Size(285, 34);
            TxtNome.TabIndex = 0;
            TxtNome.KeyDown += TxtNome_KeyDown;
            // 
            // BtAddProd
            // 
            BtAddProd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtAddProd.ForeColor = System.Drawing.Color.White;
            BtAddProd.Image = global::BrinoNor.Properties.Resources.add_20x20;
            BtAddProd.Location = new System.Drawing.Point(305, 63);
            BtAddProd.Name = "BtAddProd";
            BtAddProd.Size = new System.Drawing.Size(141, 36);
            BtAddProd.TabIndex = 1;
            BtAddProd.Text = "ADICIONAR";
            BtAddProd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            BtAddProd.UseVisualStyleBackColor = false;
            BtAddProd.Click += BtAddProd_Click;
            // 
            // Nome
            // 
            Nome.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Nome.HeaderText = "Nome  (duplo clique para renomear)";
            Nome.MaxInputLength = 64;
            Nome.MinimumWidth = 160;
            Nome.Name = "Nome";
            Nome.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Codigo
            // 
            Codigo.HeaderText = "Codigo";
            Codigo.MinimumWidth = 6;
            Codigo.Name = "Codigo";
            Codigo.ReadOnly = true;
            Codigo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Codigo.Visible = false;
            Codigo.Width = 60;
            // 
            // 
            // 
            // 
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeColumns = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Nome, Codigo });
            dataGridView1.Location = new System.Drawing.Point(14, 112);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidth = 45;
            dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.Size = new System.Drawing.Size(432, 352);
            dataGridView1.TabIndex = 2;
            dataGridView1.CellValueChanged += dataGridView1_CellValueChanged;
            // 
            // Rotas
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            ClientSize = new System.Drawing.Size(460, 480);
            Controls.Add(dataGridView1);
            Controls.Add(BtAddProd);
            Controls.Add(TxtNome);
            Controls.Add(label1);
            Controls.Add(LbTitulo);
            Font = new System.Drawing.Font("Segoe UI", 10F);
            ForeColor = System.Drawing.Color.White;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "Rotas";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Rotas";
            Load += Rotas_Load;
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox TxtNome;
        private System.Windows.Forms.Button BtAddProd;
        private System.Windows.Forms.DataGridViewTextBoxColumn Nome;
        private System.Windows.Forms.DataGridViewTextBoxColumn Codigo;
        private System.Windows.Forms.DataGridView dataGridView1;
    }
}
