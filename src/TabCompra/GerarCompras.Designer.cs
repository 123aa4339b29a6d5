namespace BrinoNor.TabCompra
{
    partial class GerarCompras
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panelPrincipal;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox CbDiaSemana;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker DataCompra;
        private System.Windows.Forms.Label LbInfo;
        private System.Windows.Forms.Button BtSair;
        private System.Windows.Forms.Button BtSalvar;
        private System.Windows.Forms.Panel PanelCarregando;
        private System.Windows.Forms.PictureBox ImageCarregando;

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
            this.panelPrincipal = new System.Windows.Forms.Panel();
            this.LbTitulo = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.CbDiaSemana = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.DataCompra = new System.Windows.Forms.DateTimePicker();
            this.LbInfo = new System.Windows.Forms.Label();
            this.BtSair = new System.Windows.Forms.Button();
            this.BtSalvar = new System.Windows.Forms.Button();
            this.PanelCarregando = new System.Windows.Forms.Panel();
            this.ImageCarregando = new System.Windows.Forms.PictureBox();
            this.panelPrincipal.SuspendLayout();
            this.PanelCarregando.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImageCarregando)).BeginInit();
            this.SuspendLayout();

            this.panelPrincipal.Controls.Add(this.LbTitulo);
            this.panelPrincipal.Controls.Add(this.label1);
            this.panelPrincipal.Controls.Add(this.CbDiaSemana);
            this.panelPrincipal.Controls.Add(this.label2);
            this.panelPrincipal.Controls.Add(this.DataCompra);
            this.panelPrincipal.Controls.Add(this.LbInfo);
            this.panelPrincipal.Controls.Add(this.BtSair);
            this.panelPrincipal.Controls.Add(this.BtSalvar);

            this.panelPrincipal.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            this.panelPrincipal.Location = new System.Drawing.Point(2, 2);
            this.panelPrincipal.Size = new System.Drawing.Size(480, 230);
            this.panelPrincipal.TabIndex = 0;
            this.panelPrincipal.Name = "panelPrincipal";

            this.LbTitulo.AutoSize = true;
            this.LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.LbTitulo.ForeColor = System.Drawing.Color.White;
            this.LbTitulo.Location = new System.Drawing.Point(14, 10);
            this.LbTitulo.Text = "GERAR COMPRAS";
            this.LbTitulo.Name = "LbTitulo";

            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label1.ForeColor = System.Drawing.Color.Silver;
            this.label1.Location = new System.Drawing.Point(16, 48);
            this.label1.Text = "DIA DA SEMANA (COLUNA DA TABELA)";
            this.label1.Name = "label1";

            this.CbDiaSemana.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbDiaSemana.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.CbDiaSemana.FormattingEnabled = true;
            this.CbDiaSemana.Location = new System.Drawing.Point(14, 66);
            this.CbDiaSemana.Size = new System.Drawing.Size(290, 36);
            this.CbDiaSemana.TabIndex = 0;
            this.CbDiaSemana.Items.AddRange(new object[] { "Domingo", "Segunda", "Terça", "Quarta", "Quinta", "Sexta", "Sabado" });
            this.CbDiaSemana.Name = "CbDiaSemana";

            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label2.ForeColor = System.Drawing.Color.Silver;
            this.label2.Location = new System.Drawing.Point(322, 48);
            this.label2.Text = "DATA DA COMPRA";
            this.label2.Name = "label2";

            this.DataCompra.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.DataCompra.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DataCompra.Location = new System.Drawing.Point(320, 66);
            this.DataCompra.Size = new System.Drawing.Size(146, 34);
            this.DataCompra.TabIndex = 1;
            this.DataCompra.Value = new System.DateTime(2020, 6, 14, 12, 32, 0, 0);
            this.DataCompra.ValueChanged += new System.EventHandler(this.DataCompra_ValueChanged);
            this.DataCompra.Name = "DataCompra";

            this.LbInfo.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.LbInfo.ForeColor = System.Drawing.Color.Gray;
            this.LbInfo.Location = new System.Drawing.Point(16, 112);
            this.LbInfo.Size = new System.Drawing.Size(450, 44);
            this.LbInfo.Text = "As quantidades do dia escolhido viram pedidos de compra para cada fornecedor, com a data informada.";
            this.LbInfo.Name = "LbInfo";

            this.BtSair.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtSair.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.BtSair.ForeColor = System.Drawing.Color.White;
            this.BtSair.Location = new System.Drawing.Point(14, 170);
            this.BtSair.Size = new System.Drawing.Size(150, 44);
            this.BtSair.TabIndex = 2;
            this.BtSair.Text = "CANCELAR";
            this.BtSair.UseVisualStyleBackColor = false;
            this.BtSair.Click += new System.EventHandler(this.BtSair_Click);
            this.BtSair.Name = "BtSair";

            this.BtSalvar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtSalvar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.BtSalvar.ForeColor = System.Drawing.Color.White;
            this.BtSalvar.Location = new System.Drawing.Point(296, 170);
            this.BtSalvar.Size = new System.Drawing.Size(170, 44);
            this.BtSalvar.TabIndex = 3;
            this.BtSalvar.Text = "GERAR COMPRAS";
            this.BtSalvar.UseVisualStyleBackColor = false;
            this.BtSalvar.Click += new System.EventHandler(this.BtSalvar_Click);
            this.BtSalvar.Name = "BtSalvar";

            this.PanelCarregando.Controls.Add(this.ImageCarregando);
            this.PanelCarregando.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            this.PanelCarregando.Location = new System.Drawing.Point(2, 2);
            this.PanelCarregando.Size = new System.Drawing.Size(480, 230);
            this.PanelCarregando.TabIndex = 1;
            this.PanelCarregando.Visible = false;
            this.PanelCarregando.Name = "PanelCarregando";

            this.ImageCarregando.Image = global::BrinoNor.Properties.Resources.carregandoAnimado;
            this.ImageCarregando.Location = new System.Drawing.Point(0, 0);
            this.ImageCarregando.Size = new System.Drawing.Size(480, 230);
            this.ImageCarregando.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.ImageCarregando.TabIndex = 0;
            this.ImageCarregando.TabStop = false;
            this.ImageCarregando.Name = "ImageCarregando";

            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.ClientSize = new System.Drawing.Size(484, 234);
            this.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.GerarCompras_Load);
            this.Controls.Add(this.PanelCarregando);
            this.Controls.Add(this.panelPrincipal);
            this.Name = "GerarCompras";

            this.panelPrincipal.ResumeLayout(false);
            this.panelPrincipal.PerformLayout();
            this.PanelCarregando.ResumeLayout(false);
            this.PanelCarregando.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImageCarregando)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
