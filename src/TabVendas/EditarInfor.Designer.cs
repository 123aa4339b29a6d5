namespace BrinoNor.TabVendas
{
    partial class EditarInfor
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.LbTitulo = new System.Windows.Forms.Label();
            this.LbProduto = new System.Windows.Forms.Label();
            this.LbCliente = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.PanelTurno = new System.Windows.Forms.Panel();
            this.CbManha = new System.Windows.Forms.CheckBox();
            this.CbTarde = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.PanelOrdem = new System.Windows.Forms.Panel();
            this.RbPrimario = new System.Windows.Forms.RadioButton();
            this.RbSecundario = new System.Windows.Forms.RadioButton();
            this.BtSair = new System.Windows.Forms.Button();
            this.BtSalvar = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.PanelTurno.SuspendLayout();
            this.PanelOrdem.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.LbTitulo);
            this.panel1.Controls.Add(this.LbProduto);
            this.panel1.Controls.Add(this.LbCliente);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.PanelTurno);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.PanelOrdem);
            this.panel1.Controls.Add(this.BtSair);
            this.panel1.Controls.Add(this.BtSalvar);
            this.panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            this.panel1.Location = new System.Drawing.Point(2, 2);
            this.panel1.Size = new System.Drawing.Size(460, 250);
            this.panel1.TabIndex = 0;
            this.panel1.Name = "panel1";
            // 
            // LbTitulo
            // 
            this.LbTitulo.AutoSize = true;
            this.LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.LbTitulo.ForeColor = System.Drawing.Color.White;
            this.LbTitulo.Location = new System.Drawing.Point(14, 10);
            this.LbTitulo.Text = "PRODUTO DO CLIENTE";
            this.LbTitulo.Name = "LbTitulo";
            // 
            // LbProduto
            // 
            this.LbProduto.AutoSize = true;
            this.LbProduto.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold);
            this.LbProduto.ForeColor = System.Drawing.Color.White;
            this.LbProduto.Location = new System.Drawing.Point(16, 48);
            this.LbProduto.Text = "Produto: ";
            this.LbProduto.Name = "LbProduto";
            // 
            // LbCliente
            // 
            this.LbCliente.AutoSize = true;
            this.LbCliente.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.LbCliente.ForeColor = System.Drawing.Color.Silver;
            this.LbCliente.Location = new System.Drawing.Point(16, 76);
            this.LbCliente.Text = "Cliente: ";
            this.LbCliente.Name = "LbCliente";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label2.ForeColor = System.Drawing.Color.Silver;
            this.label2.Location = new System.Drawing.Point(16, 108);
            this.label2.Text = "TURNO";
            this.label2.Name = "label2";
            // 
            // PanelTurno
            // 
            this.PanelTurno.Controls.Add(this.CbManha);
            this.PanelTurno.Controls.Add(this.CbTarde);
            this.PanelTurno.Location = new System.Drawing.Point(14, 126);
            this.PanelTurno.Size = new System.Drawing.Size(176, 40);
            this.PanelTurno.TabIndex = 0;
            this.PanelTurno.Name = "PanelTurno";
            // 
            // CbManha
            // 
            this.CbManha.Appearance = System.Windows.Forms.Appearance.Button;
            this.CbManha.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.CbManha.FlatAppearance.BorderSize = 0;
            this.CbManha.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.CbManha.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CbManha.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.CbManha.ForeColor = System.Drawing.Color.White;
            this.CbManha.Location = new System.Drawing.Point(0, 2);
            this.CbManha.Size = new System.Drawing.Size(92, 36);
            this.CbManha.TabIndex = 0;
            this.CbManha.Text = "MANHÃ";
            this.CbManha.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.CbManha.UseVisualStyleBackColor = false;
            this.CbManha.Name = "CbManha";
            // 
            // CbTarde
            // 
            this.CbTarde.Appearance = System.Windows.Forms.Appearance.Button;
            this.CbTarde.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.CbTarde.FlatAppearance.BorderSize = 0;
            this.CbTarde.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.CbTarde.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CbTarde.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.CbTarde.ForeColor = System.Drawing.Color.White;
            this.CbTarde.Location = new System.Drawing.Point(96, 2);
            this.CbTarde.Size = new System.Drawing.Size(78, 36);
            this.CbTarde.TabIndex = 1;
            this.CbTarde.Text = "TARDE";
            this.CbTarde.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.CbTarde.UseVisualStyleBackColor = false;
            this.CbTarde.Name = "CbTarde";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label3.ForeColor = System.Drawing.Color.Silver;
            this.label3.Location = new System.Drawing.Point(196, 108);
            this.label3.Text = "ORDEM";
            this.label3.Name = "label3";
            // 
            // PanelOrdem
            // 
            this.PanelOrdem.Controls.Add(this.RbPrimario);
            this.PanelOrdem.Controls.Add(this.RbSecundario);
            this.PanelOrdem.Location = new System.Drawing.Point(196, 126);
            this.PanelOrdem.Size = new System.Drawing.Size(250, 40);
            this.PanelOrdem.TabIndex = 1;
            this.PanelOrdem.Name = "PanelOrdem";
            // 
            // RbPrimario
            // 
            this.RbPrimario.Appearance = System.Windows.Forms.Appearance.Button;
            this.RbPrimario.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.RbPrimario.FlatAppearance.BorderSize = 0;
            this.RbPrimario.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.RbPrimario.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RbPrimario.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.RbPrimario.ForeColor = System.Drawing.Color.White;
            this.RbPrimario.Location = new System.Drawing.Point(0, 2);
            this.RbPrimario.Size = new System.Drawing.Size(108, 36);
            this.RbPrimario.TabIndex = 0;
            this.RbPrimario.Text = "PRIMÁRIO";
            this.RbPrimario.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.RbPrimario.UseVisualStyleBackColor = false;
            this.RbPrimario.Name = "RbPrimario";
            // 
            // RbSecundario
            // 
            this.RbSecundario.Appearance = System.Windows.Forms.Appearance.Button;
            this.RbSecundario.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.RbSecundario.FlatAppearance.BorderSize = 0;
            this.RbSecundario.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.RbSecundario.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RbSecundario.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.RbSecundario.ForeColor = System.Drawing.Color.White;
            this.RbSecundario.Location = new System.Drawing.Point(112, 2);
            this.RbSecundario.Size = new System.Drawing.Size(134, 36);
            this.RbSecundario.TabIndex = 1;
            this.RbSecundario.Text = "SECUNDÁRIO";
            this.RbSecundario.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.RbSecundario.UseVisualStyleBackColor = false;
            this.RbSecundario.Name = "RbSecundario";
            // 
            // BtSair
            // 
            this.BtSair.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtSair.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.BtSair.ForeColor = System.Drawing.Color.White;
            this.BtSair.Location = new System.Drawing.Point(14, 192);
            this.BtSair.Size = new System.Drawing.Size(150, 44);
            this.BtSair.TabIndex = 2;
            this.BtSair.Text = "CANCELAR";
            this.BtSair.UseVisualStyleBackColor = false;
            this.BtSair.Click += new System.EventHandler(this.BtSair_Click);
            this.BtSair.Name = "BtSair";
            // 
            // BtSalvar
            // 
            this.BtSalvar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtSalvar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.BtSalvar.ForeColor = System.Drawing.Color.White;
            this.BtSalvar.Location = new System.Drawing.Point(296, 192);
            this.BtSalvar.Size = new System.Drawing.Size(150, 44);
            this.BtSalvar.TabIndex = 3;
            this.BtSalvar.Text = "SALVAR";
            this.BtSalvar.UseVisualStyleBackColor = false;
            this.BtSalvar.Click += new System.EventHandler(this.BtSalvar_Click);
            this.BtSalvar.Name = "BtSalvar";
            // 
            // EditarInfor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.ClientSize = new System.Drawing.Size(464, 254);
            this.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Controls.Add(this.panel1);
            this.Name = "EditarInfor";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.PanelTurno.ResumeLayout(false);
            this.PanelTurno.PerformLayout();
            this.PanelOrdem.ResumeLayout(false);
            this.PanelOrdem.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label LbTitulo;
        public System.Windows.Forms.Label LbProduto;
        public System.Windows.Forms.Label LbCliente;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel PanelTurno;
        public System.Windows.Forms.CheckBox CbManha;
        public System.Windows.Forms.CheckBox CbTarde;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel PanelOrdem;
        public System.Windows.Forms.RadioButton RbPrimario;
        public System.Windows.Forms.RadioButton RbSecundario;
        private System.Windows.Forms.Button BtSair;
        private System.Windows.Forms.Button BtSalvar;
    }
}
