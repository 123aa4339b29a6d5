namespace BrinoNor.Cliente
{
    partial class Preços
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            panel1 = new System.Windows.Forms.Panel();
            LbTitulo = new System.Windows.Forms.Label();
            LbCliente = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            TxtFiltro = new System.Windows.Forms.TextBox();
            DgvPreços = new System.Windows.Forms.DataGridView();
            Preço = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Descrição = new System.Windows.Forms.DataGridViewTextBoxColumn();
            IdProd = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PreçoAnt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            LbDica = new System.Windows.Forms.Label();
            BtSair = new System.Windows.Forms.Button();
            BtSalvar = new System.Windows.Forms.Button();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DgvPreços).BeginInit();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(LbCliente);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(TxtFiltro);
            panel1.Controls.Add(DgvPreços);
            panel1.Controls.Add(LbDica);
            panel1.Controls.Add(BtSair);
            panel1.Controls.Add(BtSalvar);
            panel1.Location = new System.Drawing.Point(2, 2);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(580, 640);
            panel1.TabIndex = 0;
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            LbTitulo.ForeColor = System.Drawing.Color.White;
            LbTitulo.Location = new System.Drawing.Point(14, 10);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new System.Drawing.Size(247, 32);
            LbTitulo.TabIndex = 0;
            LbTitulo.Text = "PREÇOS DO CLIENTE";
            // 
            // LbCliente
            // 
            LbCliente.AutoEllipsis = true;
            LbCliente.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold);
            LbCliente.ForeColor = System.Drawing.Color.FromArgb(110, 170, 255);
            LbCliente.Location = new System.Drawing.Point(16, 46);
            LbCliente.Name = "LbCliente";
            LbCliente.Size = new System.Drawing.Size(548, 26);
            LbCliente.TabIndex = 1;
            LbCliente.Text = "CLIENTE: ";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            label1.ForeColor = System.Drawing.Color.Silver;
            label1.Location = new System.Drawing.Point(14, 75);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(155, 20);
            label1.TabIndex = 2;
            label1.Text = "PROCURAR PRODUTO";
            // 
            // TxtFiltro
            // 
            TxtFiltro.BackColor = System.Drawing.Color.White;
            TxtFiltro.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtFiltro.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtFiltro.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtFiltro.Location = new System.Drawing.Point(14, 98);
            TxtFiltro.Name = "TxtFiltro";
            TxtFiltro.PlaceholderText = "DIGITE PARTE DO NOME";
            TxtFiltro.Size = new System.Drawing.Size(552, 34);
            TxtFiltro.TabIndex = 0;
            // 
            // DgvPreços
            // 
            DgvPreços.AllowUserToAddRows = false;
            DgvPreços.AllowUserToDeleteRows = false;
            DgvPreços.AllowUserToResizeRows = false;
            DgvPreços.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvPreços.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Preço, Descrição, IdProd, PreçoAnt });
            DgvPreços.Location = new System.Drawing.Point(14, 144);
            DgvPreços.Name = "DgvPreços";
            DgvPreços.RowHeadersVisible = false;
            DgvPreços.RowHeadersWidth = 45;
            DgvPreços.ShowCellErrors = false;
            DgvPreços.ShowCellToolTips = false;
            DgvPreços.ShowEditingIcon = false;
            DgvPreços.ShowRowErrors = false;
            DgvPreços.Size = new System.Drawing.Size(552, 400);
            DgvPreços.TabIndex = 1;
            DgvPreços.CellValueChanged += DgvPreços_CellValueChanged;
            // 
            // Preço
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 10.5F, System.Drawing.FontStyle.Bold);
            Preço.DefaultCellStyle = dataGridViewCellStyle3;
            Preço.HeaderText = "Preço ✎";
            Preço.MaxInputLength = 32;
            Preço.MinimumWidth = 6;
            Preço.Name = "Preço";
            Preço.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Preço.Width = 120;
            // 
            // Descrição
            // 
            Descrição.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Descrição.HeaderText = "Produto";
            Descrição.MaxInputLength = 256;
            Descrição.MinimumWidth = 160;
            Descrição.Name = "Descrição";
            Descrição.ReadOnly = true;
            Descrição.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // IdProd
            // 
            IdProd.HeaderText = "IdProd";
            IdProd.MaxInputLength = 12;
            IdProd.MinimumWidth = 6;
            IdProd.Name = "IdProd";
            IdProd.ReadOnly = true;
            IdProd.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            IdProd.Visible = false;
            IdProd.Width = 60;
            // 
            // PreçoAnt
            // 
            PreçoAnt.HeaderText = "PreçoAnt";
            PreçoAnt.MaxInputLength = 32;
            PreçoAnt.MinimumWidth = 6;
            PreçoAnt.Name = "PreçoAnt";
            PreçoAnt.ReadOnly = true;
            PreçoAnt.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            PreçoAnt.Visible = false;
            PreçoAnt.Width = 60;
            // 
            // LbDica
            // 
            LbDica.Font = new System.Drawing.Font("Segoe UI", 9F);
            LbDica.ForeColor = System.Drawing.Color.Gray;
            LbDica.Location = new System.Drawing.Point(16, 548);
            LbDica.Name = "LbDica";
            LbDica.Size = new System.Drawing.Size(548, 40);
            LbDica.TabIndex = 3;
            LbDica.Text = "Digite o novo preço na coluna \"Preço\"; os alterados ficam amarelos até salvar.";
            // 
            // BtSair
            // 
            BtSair.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtSair.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtSair.ForeColor = System.Drawing.Color.White;
            BtSair.Location = new System.Drawing.Point(14, 588);
            BtSair.Name = "BtSair";
            BtSair.Size = new System.Drawing.Size(150, 44);
            BtSair.TabIndex = 3;
            BtSair.Text = "CANCELAR";
            BtSair.UseVisualStyleBackColor = false;
            BtSair.Click += BtSair_Click;
            // 
            // BtSalvar
            // 
            BtSalvar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtSalvar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtSalvar.ForeColor = System.Drawing.Color.White;
            BtSalvar.Location = new System.Drawing.Point(416, 588);
            BtSalvar.Name = "BtSalvar";
            BtSalvar.Size = new System.Drawing.Size(150, 44);
            BtSalvar.TabIndex = 2;
            BtSalvar.Text = "SALVAR";
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += BtSalvar_Click;
            // 
            // Preços
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            ClientSize = new System.Drawing.Size(584, 644);
            Controls.Add(panel1);
            Font = new System.Drawing.Font("Segoe UI", 10F);
            ForeColor = System.Drawing.Color.White;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Preços";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Load += Preços_Load;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)DgvPreços).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label LbCliente;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox TxtFiltro;
        private System.Windows.Forms.DataGridViewTextBoxColumn Preço;
        private System.Windows.Forms.DataGridViewTextBoxColumn Descrição;
        private System.Windows.Forms.DataGridViewTextBoxColumn IdProd;
        private System.Windows.Forms.DataGridViewTextBoxColumn PreçoAnt;
        private System.Windows.Forms.DataGridView DgvPreços;
        private System.Windows.Forms.Label LbDica;
        private System.Windows.Forms.Button BtSair;
        private System.Windows.Forms.Button BtSalvar;
    }
}
