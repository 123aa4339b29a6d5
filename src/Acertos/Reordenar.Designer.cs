namespace BrinoNor.Acertos
{
    partial class Reordenar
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            panel1 = new System.Windows.Forms.Panel();
            BtCancelar = new System.Windows.Forms.Button();
            BtSalvar = new System.Windows.Forms.Button();
            DgvOrder = new System.Windows.Forms.DataGridView();
            BtOrdem = new System.Windows.Forms.DataGridViewButtonColumn();
            Data = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Cliente = new System.Windows.Forms.DataGridViewTextBoxColumn();
            VlNota = new System.Windows.Forms.DataGridViewTextBoxColumn();
            CodVenda = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Ordem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DgvOrder).BeginInit();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(BtCancelar);
            panel1.Controls.Add(BtSalvar);
            panel1.Controls.Add(DgvOrder);
            panel1.Location = new System.Drawing.Point(4, 4);
            panel1.Margin = new System.Windows.Forms.Padding(4);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(637, 723);
            panel1.TabIndex = 0;
            // 
            // BtCancelar
            // 
            BtCancelar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtCancelar.Image = BrinoNor.Properties.Resources.Close_32;
            BtCancelar.Location = new System.Drawing.Point(75, 659);
            BtCancelar.Name = "BtCancelar";
            BtCancelar.Size = new System.Drawing.Size(182, 56);
            BtCancelar.TabIndex = 41;
            BtCancelar.Text = " CANCELAR";
            BtCancelar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            BtCancelar.UseVisualStyleBackColor = true;
            BtCancelar.Click += BtCancelar_Click;
            // 
            // BtSalvar
            // 
            BtSalvar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtSalvar.Image = BrinoNor.Properties.Resources.Salvar_32;
            BtSalvar.Location = new System.Drawing.Point(368, 659);
            BtSalvar.Name = "BtSalvar";
            BtSalvar.Size = new System.Drawing.Size(191, 56);
            BtSalvar.TabIndex = 40;
            BtSalvar.Text = " SALVAR";
            BtSalvar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            BtSalvar.UseVisualStyleBackColor = true;
            BtSalvar.Click += BtSalvar_Click;
            // 
            // DgvOrder
            // 
            DgvOrder.AllowUserToAddRows = false;
            DgvOrder.AllowUserToDeleteRows = false;
            DgvOrder.AllowUserToResizeRows = false;
            DgvOrder.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvOrder.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { BtOrdem, Data, Cliente, VlNota, CodVenda, Ordem });
            DgvOrder.Location = new System.Drawing.Point(7, 6);
            DgvOrder.Name = "DgvOrder";
            DgvOrder.RowHeadersVisible = false;
            DgvOrder.RowHeadersWidth = 51;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            DgvOrder.RowsDefaultCellStyle = dataGridViewCellStyle1;
            DgvOrder.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            DgvOrder.ShowCellErrors = false;
            DgvOrder.ShowEditingIcon = false;
            DgvOrder.ShowRowErrors = false;
            DgvOrder.Size = new System.Drawing.Size(618, 647);
            DgvOrder.TabIndex = 39;
            DgvOrder.CellMouseDown += DataGridView1_CellMouseDown;
            DgvOrder.MouseMove += DataGridView1_MouseMove;
            DgvOrder.MouseUp += DataGridView1_MouseUp;
            // 
            // BtOrdem
            // 
            BtOrdem.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtOrdem.HeaderText = "⇅";
            BtOrdem.MinimumWidth = 6;
            BtOrdem.Name = "BtOrdem";
            BtOrdem.ReadOnly = true;
            BtOrdem.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            BtOrdem.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            BtOrdem.Text = "☰";
            BtOrdem.UseColumnTextForButtonValue = true;
            BtOrdem.Width = 30;
            // 
            // Data
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            Data.DefaultCellStyle = dataGridViewCellStyle2;
            Data.HeaderText = "Data";
            Data.MaxInputLength = 32;
            Data.MinimumWidth = 6;
            Data.Name = "Data";
            Data.ReadOnly = true;
            Data.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Data.Width = 125;
            // 
            // Cliente
            // 
            Cliente.HeaderText = "Cliente";
            Cliente.MaxInputLength = 64;
            Cliente.MinimumWidth = 6;
            Cliente.Name = "Cliente";
            Cliente.ReadOnly = true;
            Cliente.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Cliente.Width = 280;
            // 
            // VlNota
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            VlNota.DefaultCellStyle = dataGridViewCellStyle3;
            VlNota.HeaderText = "Vl.Nota";
            VlNota.MaxInputLength = 16;
            VlNota.MinimumWidth = 6;
            VlNota.Name = "VlNota";
            VlNota.ReadOnly = true;
            VlNota.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            VlNota.Width = 80;
            // 
            // CodVenda
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            CodVenda.DefaultCellStyle = dataGridViewCellStyle4;
            CodVenda.HeaderText = "Codigo";
            CodVenda.MaxInputLength = 12;
            CodVenda.MinimumWidth = 6;
            CodVenda.Name = "CodVenda";
            CodVenda.ReadOnly = true;
            CodVenda.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            CodVenda.Width = 80;
            // 
            // Ordem
            // 
            Ordem.HeaderText = "Ordem";
            Ordem.MaxInputLength = 32;
            Ordem.MinimumWidth = 6;
            Ordem.Name = "Ordem";
            Ordem.ReadOnly = true;
            Ordem.Visible = false;
            Ordem.Width = 125;
            // 
            // Reordenar
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(11F, 28F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Red;
            ClientSize = new System.Drawing.Size(647, 731);
            Controls.Add(panel1);
            Font = new System.Drawing.Font("Segoe UI", 12F);
            ForeColor = System.Drawing.Color.White;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Margin = new System.Windows.Forms.Padding(4);
            Name = "Reordenar";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Reordenar";
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)DgvOrder).EndInit();
            ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.DataGridView DgvOrder;
        private System.Windows.Forms.Button BtCancelar;
        private System.Windows.Forms.Button BtSalvar;
        private System.Windows.Forms.DataGridViewButtonColumn BtOrdem;
        private System.Windows.Forms.DataGridViewTextBoxColumn Data;
        private System.Windows.Forms.DataGridViewTextBoxColumn Cliente;
        private System.Windows.Forms.DataGridViewTextBoxColumn VlNota;
        private System.Windows.Forms.DataGridViewTextBoxColumn CodVenda;
        private System.Windows.Forms.DataGridViewTextBoxColumn Ordem;
    }
}
