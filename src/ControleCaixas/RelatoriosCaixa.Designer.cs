namespace BrinoNor.ControleCaixas
{
    partial class RelatoriosCaixa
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.LbTitulo = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.TxtCliente = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.TxtCaixas = new System.Windows.Forms.TextBox();
            this.DgvCaixas = new System.Windows.Forms.DataGridView();
            this.CodigoCx = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DhUltimaLeitura = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Dias = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.aLTERARESTADOCAIXAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BtSair = new System.Windows.Forms.Button();
            this.BtAlterarEstado = new System.Windows.Forms.Button();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.BtGerarPdf = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DgvCaixas)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            this.panel1.Controls.Add(this.LbTitulo);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.TxtCliente);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.TxtCaixas);
            this.panel1.Controls.Add(this.DgvCaixas);
            this.panel1.Controls.Add(this.BtSair);
            this.panel1.Controls.Add(this.BtAlterarEstado);
            this.panel1.Controls.Add(this.checkBox1);
            this.panel1.Controls.Add(this.BtGerarPdf);
            this.panel1.Location = new System.Drawing.Point(2, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(600, 560);
            this.panel1.TabIndex = 0;
            // 
            // LbTitulo
            // 
            this.LbTitulo.AutoSize = true;
            this.LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.LbTitulo.ForeColor = System.Drawing.Color.White;
            this.LbTitulo.Location = new System.Drawing.Point(14, 10);
            this.LbTitulo.Name = "LbTitulo";
            this.LbTitulo.Size = new System.Drawing.Size(244, 32);
            this.LbTitulo.TabIndex = 0;
            this.LbTitulo.Text = "CAIXAS DO CLIENTE";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label1.ForeColor = System.Drawing.Color.Silver;
            this.label1.Location = new System.Drawing.Point(14, 47);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(143, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "CLIENTE / UNIDADE";
            // 
            // TxtCliente
            // 
            this.TxtCliente.BackColor = System.Drawing.Color.White;
            this.TxtCliente.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtCliente.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtCliente.Location = new System.Drawing.Point(14, 70);
            this.TxtCliente.Name = "TxtCliente";
            this.TxtCliente.ReadOnly = true;
            this.TxtCliente.Size = new System.Drawing.Size(440, 34);
            this.TxtCliente.TabIndex = 0;
            this.TxtCliente.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label2.ForeColor = System.Drawing.Color.Silver;
            this.label2.Location = new System.Drawing.Point(466, 47);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 20);
            this.label2.TabIndex = 2;
            this.label2.Text = "CAIXAS";
            // 
            // TxtCaixas
            // 
            this.TxtCaixas.BackColor = System.Drawing.Color.White;
            this.TxtCaixas.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtCaixas.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtCaixas.Location = new System.Drawing.Point(466, 70);
            this.TxtCaixas.Name = "TxtCaixas";
            this.TxtCaixas.ReadOnly = true;
            this.TxtCaixas.Size = new System.Drawing.Size(120, 34);
            this.TxtCaixas.TabIndex = 1;
            this.TxtCaixas.TabStop = false;
            this.TxtCaixas.Text = "0";
            this.TxtCaixas.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // DgvCaixas
            // 
            this.DgvCaixas.AllowUserToAddRows = false;
            this.DgvCaixas.AllowUserToDeleteRows = false;
            this.DgvCaixas.AllowUserToResizeRows = false;
            this.DgvCaixas.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DgvCaixas.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.CodigoCx,
            this.DhUltimaLeitura,
            this.Dias});
            this.DgvCaixas.ContextMenuStrip = this.contextMenuStrip1;
            this.DgvCaixas.Location = new System.Drawing.Point(14, 118);
            this.DgvCaixas.Name = "DgvCaixas";
            this.DgvCaixas.ReadOnly = true;
            this.DgvCaixas.RowHeadersVisible = false;
            this.DgvCaixas.RowHeadersWidth = 45;
            this.DgvCaixas.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DgvCaixas.Size = new System.Drawing.Size(572, 360);
            this.DgvCaixas.TabIndex = 2;
            // 
            // CodigoCx
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.CodigoCx.DefaultCellStyle = dataGridViewCellStyle1;
            this.CodigoCx.HeaderText = "Caixa";
            this.CodigoCx.MinimumWidth = 6;
            this.CodigoCx.Name = "CodigoCx";
            this.CodigoCx.ReadOnly = true;
            this.CodigoCx.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DhUltimaLeitura
            // 
            this.DhUltimaLeitura.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.Format = "dd/MM/yyyy HH:mm";
            this.DhUltimaLeitura.DefaultCellStyle = dataGridViewCellStyle2;
            this.DhUltimaLeitura.HeaderText = "Última leitura";
            this.DhUltimaLeitura.MinimumWidth = 160;
            this.DhUltimaLeitura.Name = "DhUltimaLeitura";
            this.DhUltimaLeitura.ReadOnly = true;
            this.DhUltimaLeitura.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Dias
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Dias.DefaultCellStyle = dataGridViewCellStyle3;
            this.Dias.HeaderText = "Dias";
            this.Dias.MinimumWidth = 6;
            this.Dias.Name = "Dias";
            this.Dias.ReadOnly = true;
            this.Dias.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aLTERARESTADOCAIXAToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(289, 30);
            // 
            // aLTERARESTADOCAIXAToolStripMenuItem
            // 
            this.aLTERARESTADOCAIXAToolStripMenuItem.Image = global::BrinoNor.Properties.Resources.editar_25x25;
            this.aLTERARESTADOCAIXAToolStripMenuItem.Name = "aLTERARESTADOCAIXAToolStripMenuItem";
            this.aLTERARESTADOCAIXAToolStripMenuItem.Size = new System.Drawing.Size(288, 26);
            this.aLTERARESTADOCAIXAToolStripMenuItem.Text = "ALTERAR ESTADO DAS CAIXAS";
            this.aLTERARESTADOCAIXAToolStripMenuItem.Click += new System.EventHandler(this.AlterarEstadoCxToolStripMenuItem_Click);
            // 
            // BtSair
            // 
            this.BtSair.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtSair.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.BtSair.ForeColor = System.Drawing.Color.White;
            this.BtSair.Location = new System.Drawing.Point(14, 498);
            this.BtSair.Name = "BtSair";
            this.BtSair.Size = new System.Drawing.Size(150, 44);
            this.BtSair.TabIndex = 6;
            this.BtSair.Text = "RETORNAR";
            this.BtSair.UseVisualStyleBackColor = false;
            this.BtSair.Click += new System.EventHandler(this.BtSair_Click);
            // 
            // BtAlterarEstado
            // 
            this.BtAlterarEstado.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtAlterarEstado.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.BtAlterarEstado.ForeColor = System.Drawing.Color.White;
            this.BtAlterarEstado.Location = new System.Drawing.Point(172, 498);
            this.BtAlterarEstado.Name = "BtAlterarEstado";
            this.BtAlterarEstado.Size = new System.Drawing.Size(173, 44);
            this.BtAlterarEstado.TabIndex = 5;
            this.BtAlterarEstado.Text = "ALTERAR ESTADO";
            this.BtAlterarEstado.UseVisualStyleBackColor = false;
            this.BtAlterarEstado.Click += new System.EventHandler(this.AlterarEstadoCxToolStripMenuItem_Click);
            // 
            // checkBox1
            // 
            this.checkBox1.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBox1.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.checkBox1.FlatAppearance.BorderSize = 0;
            this.checkBox1.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(22, 163, 74);
            this.checkBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBox1.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.checkBox1.ForeColor = System.Drawing.Color.White;
            this.checkBox1.Location = new System.Drawing.Point(350, 498);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(108, 44);
            this.checkBox1.TabIndex = 4;
            this.checkBox1.Text = "ABRIR PDF";
            this.checkBox1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox1.UseVisualStyleBackColor = false;
            // 
            // BtGerarPdf
            // 
            this.BtGerarPdf.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtGerarPdf.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.BtGerarPdf.ForeColor = System.Drawing.Color.White;
            this.BtGerarPdf.Location = new System.Drawing.Point(462, 498);
            this.BtGerarPdf.Name = "BtGerarPdf";
            this.BtGerarPdf.Size = new System.Drawing.Size(130, 44);
            this.BtGerarPdf.TabIndex = 3;
            this.BtGerarPdf.Text = "GERAR PDF";
            this.BtGerarPdf.UseVisualStyleBackColor = false;
            this.BtGerarPdf.Click += new System.EventHandler(this.BtGerarPdf_Click);
            // 
            // RelatoriosCaixa
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.ClientSize = new System.Drawing.Size(604, 564);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RelatoriosCaixa";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.Form1_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DgvCaixas)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox TxtCliente;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox TxtCaixas;
        private System.Windows.Forms.DataGridViewTextBoxColumn CodigoCx;
        private System.Windows.Forms.DataGridViewTextBoxColumn DhUltimaLeitura;
        private System.Windows.Forms.DataGridViewTextBoxColumn Dias;
        private System.Windows.Forms.ToolStripMenuItem aLTERARESTADOCAIXAToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.DataGridView DgvCaixas;
        private System.Windows.Forms.Button BtSair;
        private System.Windows.Forms.Button BtAlterarEstado;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Button BtGerarPdf;
    }
}
