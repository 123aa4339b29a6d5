using System;
using System.Windows.Forms;

namespace BrinoNor.Conf
{
    partial class ConfigEmailWhatsApp
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label LbTitulo, LbSub;
        private System.Windows.Forms.GroupBox groupBox6, groupBox1;
        private System.Windows.Forms.Label label19, label18, label23, label22, label20, label21, label6, label1;
        private System.Windows.Forms.TextBox txtNome, txtEmail, txtUsuario, txtSenha, txtHost, TxtTokenVenda, TxtTokenCompra;
        private System.Windows.Forms.CheckBox CbMostrarSenha, ckbSSL, ckbTLS;
        private System.Windows.Forms.NumericUpDown nudPorta;
        private System.Windows.Forms.Button BtSalvarEmail, BtSalvarWhatsApp;
        private System.Windows.Forms.Label LbDica;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            LbTitulo = new Label(); LbSub = new Label(); groupBox6 = new GroupBox(); label19 = new Label(); txtNome = new TextBox(); label18 = new Label(); txtEmail = new TextBox();
            label23 = new Label(); txtUsuario = new TextBox(); label22 = new Label(); txtSenha = new TextBox(); CbMostrarSenha = new CheckBox(); label20 = new Label(); txtHost = new TextBox();
            label21 = new Label(); nudPorta = new NumericUpDown(); ckbSSL = new CheckBox(); ckbTLS = new CheckBox(); BtSalvarEmail = new Button();
            groupBox1 = new GroupBox(); label6 = new Label(); TxtTokenVenda = new TextBox(); label1 = new Label(); TxtTokenCompra = new TextBox(); BtSalvarWhatsApp = new Button(); LbDica = new Label();
            groupBox6.SuspendLayout(); ((System.ComponentModel.ISupportInitialize)nudPorta).BeginInit(); groupBox1.SuspendLayout(); SuspendLayout();

            LbTitulo.AutoSize = true; LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold); LbTitulo.ForeColor = System.Drawing.Color.White; LbTitulo.Location = new System.Drawing.Point(9, 4); LbTitulo.Text = "EMAIL E WHATSAPP"; LbTitulo.Name = "LbTitulo";
            LbSub.AutoSize = true; LbSub.Font = new System.Drawing.Font("Segoe UI", 9.5F); LbSub.ForeColor = System.Drawing.Color.Gray; LbSub.Location = new System.Drawing.Point(11, 34); LbSub.Text = "Contas usadas para mandar PDFs, fotos e notas"; LbSub.Name = "LbSub";

            groupBox6.Controls.Add(label19); groupBox6.Controls.Add(txtNome); groupBox6.Controls.Add(label18); groupBox6.Controls.Add(txtEmail); groupBox6.Controls.Add(label23); groupBox6.Controls.Add(txtUsuario); groupBox6.Controls.Add(label22);
            groupBox6.Controls.Add(txtSenha); groupBox6.Controls.Add(CbMostrarSenha); groupBox6.Controls.Add(label20); groupBox6.Controls.Add(txtHost); groupBox6.Controls.Add(label21); groupBox6.Controls.Add(nudPorta);
            groupBox6.Controls.Add(ckbSSL); groupBox6.Controls.Add(ckbTLS); groupBox6.Controls.Add(BtSalvarEmail);
            groupBox6.Font = new System.Drawing.Font("Segoe UI", 10F); groupBox6.ForeColor = System.Drawing.Color.FromArgb(110, 170, 255); groupBox6.Location = new System.Drawing.Point(9, 60); groupBox6.Size = new System.Drawing.Size(802, 268); groupBox6.TabIndex = 0; groupBox6.TabStop = false; groupBox6.Text = "Email"; groupBox6.Name = "groupBox6";
            label19.AutoSize = true; label19.Font = new System.Drawing.Font("Segoe UI", 9F); label19.ForeColor = System.Drawing.Color.Silver; label19.Location = new System.Drawing.Point(14, 26); label19.Text = "NOME (APARECE COMO REMETENTE)"; label19.Name = "label19";
            txtNome.BackColor = System.Drawing.Color.White; txtNome.BorderStyle = BorderStyle.FixedSingle; txtNome.Font = new System.Drawing.Font("Segoe UI", 12F); txtNome.Location = new System.Drawing.Point(14, 44); txtNome.Size = new System.Drawing.Size(380, 34); txtNome.TabIndex = 0; txtNome.Name = "txtNome";
            label18.AutoSize = true; label18.Font = new System.Drawing.Font("Segoe UI", 9F); label18.ForeColor = System.Drawing.Color.Silver; label18.Location = new System.Drawing.Point(410, 26); label18.Text = "EMAIL DO REMETENTE"; label18.Name = "label18";
            txtEmail.BackColor = System.Drawing.Color.White; txtEmail.BorderStyle = BorderStyle.FixedSingle; txtEmail.Font = new System.Drawing.Font("Segoe UI", 12F); txtEmail.Location = new System.Drawing.Point(410, 44); txtEmail.Size = new System.Drawing.Size(378, 34); txtEmail.TabIndex = 1; txtEmail.Name = "txtEmail";
            label23.AutoSize = true; label23.Font = new System.Drawing.Font("Segoe UI", 9F); label23.ForeColor = System.Drawing.Color.Silver; label23.Location = new System.Drawing.Point(14, 90); label23.Text = "USUÁRIO"; label23.Name = "label23";
            txtUsuario.BackColor = System.Drawing.Color.White; txtUsuario.BorderStyle = BorderStyle.FixedSingle; txtUsuario.Font = new System.Drawing.Font("Segoe UI", 12F); txtUsuario.Location = new System.Drawing.Point(14, 108); txtUsuario.Size = new System.Drawing.Size(380, 34); txtUsuario.TabIndex = 2; txtUsuario.Name = "txtUsuario";
            label22.AutoSize = true; label22.Font = new System.Drawing.Font("Segoe UI", 9F); label22.ForeColor = System.Drawing.Color.Silver; label22.Location = new System.Drawing.Point(410, 90); label22.Text = "SENHA"; label22.Name = "label22";
            txtSenha.BackColor = System.Drawing.Color.White; txtSenha.BorderStyle = BorderStyle.FixedSingle; txtSenha.Font = new System.Drawing.Font("Segoe UI", 12F); txtSenha.Location = new System.Drawing.Point(410, 108); txtSenha.Size = new System.Drawing.Size(262, 34); txtSenha.TabIndex = 3; txtSenha.PasswordChar = '●'; txtSenha.Name = "txtSenha";
            CbMostrarSenha.Appearance = Appearance.Button; CbMostrarSenha.BackColor = System.Drawing.Color.FromArgb(45, 45, 48); CbMostrarSenha.FlatAppearance.BorderSize = 0; CbMostrarSenha.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(22, 163, 74); CbMostrarSenha.FlatStyle = FlatStyle.Flat; CbMostrarSenha.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold); CbMostrarSenha.ForeColor = System.Drawing.Color.White; CbMostrarSenha.Location = new System.Drawing.Point(680, 107); CbMostrarSenha.Size = new System.Drawing.Size(106, 36); CbMostrarSenha.TabIndex = 4; CbMostrarSenha.Text = "MOSTRAR"; CbMostrarSenha.TextAlign = System.Drawing.ContentAlignment.MiddleCenter; CbMostrarSenha.UseVisualStyleBackColor = false; CbMostrarSenha.Name = "CbMostrarSenha";
            label20.AutoSize = true; label20.Font = new System.Drawing.Font("Segoe UI", 9F); label20.ForeColor = System.Drawing.Color.Silver; label20.Location = new System.Drawing.Point(14, 154); label20.Text = "SERVIDOR SMTP"; label20.Name = "label20";
            txtHost.BackColor = System.Drawing.Color.White; txtHost.BorderStyle = BorderStyle.FixedSingle; txtHost.Font = new System.Drawing.Font("Segoe UI", 12F); txtHost.Location = new System.Drawing.Point(14, 172); txtHost.Size = new System.Drawing.Size(380, 34); txtHost.TabIndex = 5; txtHost.Name = "txtHost";
            label21.AutoSize = true; label21.Font = new System.Drawing.Font("Segoe UI", 9F); label21.ForeColor = System.Drawing.Color.Silver; label21.Location = new System.Drawing.Point(410, 154); label21.Text = "PORTA"; label21.Name = "label21";
            nudPorta.BackColor = System.Drawing.Color.White; nudPorta.Font = new System.Drawing.Font("Segoe UI", 12F); nudPorta.Location = new System.Drawing.Point(410, 172); nudPorta.Maximum = 65535; nudPorta.Minimum = 0; nudPorta.Size = new System.Drawing.Size(110, 34); nudPorta.TabIndex = 6; nudPorta.TextAlign = HorizontalAlignment.Center; nudPorta.Value = 587; nudPorta.Name = "nudPorta";
            ckbSSL.Appearance = Appearance.Button; ckbSSL.BackColor = System.Drawing.Color.FromArgb(45, 45, 48); ckbSSL.FlatAppearance.BorderSize = 0; ckbSSL.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(22, 163, 74); ckbSSL.FlatStyle = FlatStyle.Flat; ckbSSL.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold); ckbSSL.ForeColor = System.Drawing.Color.White; ckbSSL.Location = new System.Drawing.Point(532, 171); ckbSSL.Size = new System.Drawing.Size(80, 36); ckbSSL.TabIndex = 7; ckbSSL.Text = "SSL"; ckbSSL.TextAlign = System.Drawing.ContentAlignment.MiddleCenter; ckbSSL.UseVisualStyleBackColor = false; ckbSSL.Name = "ckbSSL";
            ckbTLS.Appearance = Appearance.Button; ckbTLS.BackColor = System.Drawing.Color.FromArgb(45, 45, 48); ckbTLS.FlatAppearance.BorderSize = 0; ckbTLS.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(22, 163, 74); ckbTLS.FlatStyle = FlatStyle.Flat; ckbTLS.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold); ckbTLS.ForeColor = System.Drawing.Color.White; ckbTLS.Location = new System.Drawing.Point(618, 171); ckbTLS.Size = new System.Drawing.Size(80, 36); ckbTLS.TabIndex = 8; ckbTLS.Text = "TLS"; ckbTLS.TextAlign = System.Drawing.ContentAlignment.MiddleCenter; ckbTLS.UseVisualStyleBackColor = false; ckbTLS.Name = "ckbTLS";
            BtSalvarEmail.FlatStyle = FlatStyle.Flat; BtSalvarEmail.ForeColor = System.Drawing.Color.White; BtSalvarEmail.Image = Properties.Resources.salvar20x20; BtSalvarEmail.Location = new System.Drawing.Point(608, 218); BtSalvarEmail.Size = new System.Drawing.Size(180, 40); BtSalvarEmail.TabIndex = 9; BtSalvarEmail.Text = "SALVAR EMAIL"; BtSalvarEmail.TextImageRelation = TextImageRelation.ImageBeforeText; BtSalvarEmail.UseVisualStyleBackColor = false; BtSalvarEmail.Click += new EventHandler(BtSalvarEmail_Click); BtSalvarEmail.Name = "BtSalvarEmail";

            groupBox1.Controls.Add(label6); groupBox1.Controls.Add(TxtTokenVenda); groupBox1.Controls.Add(label1); groupBox1.Controls.Add(TxtTokenCompra); groupBox1.Controls.Add(BtSalvarWhatsApp);
            groupBox1.Font = new System.Drawing.Font("Segoe UI", 10F); groupBox1.ForeColor = System.Drawing.Color.FromArgb(110, 170, 255); groupBox1.Location = new System.Drawing.Point(9, 340); groupBox1.Size = new System.Drawing.Size(802, 112); groupBox1.TabIndex = 1; groupBox1.TabStop = false; groupBox1.Text = "WhatsApp"; groupBox1.Name = "groupBox1";
            label6.AutoSize = true; label6.Font = new System.Drawing.Font("Segoe UI", 9F); label6.ForeColor = System.Drawing.Color.Silver; label6.Location = new System.Drawing.Point(14, 26); label6.Text = "TOKEN DE VENDAS"; label6.Name = "label6";
            TxtTokenVenda.BackColor = System.Drawing.Color.White; TxtTokenVenda.BorderStyle = BorderStyle.FixedSingle; TxtTokenVenda.Font = new System.Drawing.Font("Segoe UI", 12F); TxtTokenVenda.Location = new System.Drawing.Point(14, 44); TxtTokenVenda.Size = new System.Drawing.Size(280, 34); TxtTokenVenda.TabIndex = 0; TxtTokenVenda.Name = "TxtTokenVenda";
            label1.AutoSize = true; label1.Font = new System.Drawing.Font("Segoe UI", 9F); label1.ForeColor = System.Drawing.Color.Silver; label1.Location = new System.Drawing.Point(306, 26); label1.Text = "TOKEN DE COMPRAS"; label1.Name = "label1";
            TxtTokenCompra.BackColor = System.Drawing.Color.White; TxtTokenCompra.BorderStyle = BorderStyle.FixedSingle; TxtTokenCompra.Font = new System.Drawing.Font("Segoe UI", 12F); TxtTokenCompra.Location = new System.Drawing.Point(306, 44); TxtTokenCompra.Size = new System.Drawing.Size(280, 34); TxtTokenCompra.TabIndex = 1; TxtTokenCompra.Name = "TxtTokenCompra";
            BtSalvarWhatsApp.FlatStyle = FlatStyle.Flat; BtSalvarWhatsApp.ForeColor = System.Drawing.Color.White; BtSalvarWhatsApp.Image = Properties.Resources.salvar20x20; BtSalvarWhatsApp.Location = new System.Drawing.Point(598, 42); BtSalvarWhatsApp.Size = new System.Drawing.Size(190, 40); BtSalvarWhatsApp.TabIndex = 2; BtSalvarWhatsApp.Text = "SALVAR TOKENS"; BtSalvarWhatsApp.TextImageRelation = TextImageRelation.ImageBeforeText; BtSalvarWhatsApp.UseVisualStyleBackColor = false; BtSalvarWhatsApp.Click += new EventHandler(BtSalvarWhatsApp_Click); BtSalvarWhatsApp.Name = "BtSalvarWhatsApp";

            LbDica.Font = new System.Drawing.Font("Segoe UI", 9F); LbDica.ForeColor = System.Drawing.Color.Gray; LbDica.Location = new System.Drawing.Point(9, 456); LbDica.Size = new System.Drawing.Size(802, 40); LbDica.Text = "O token de vendas manda as notas e PDFs para os clientes; o de compras, os pedidos para os fornecedores."; LbDica.Name = "LbDica";

            AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F); AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(14, 14, 14); ClientSize = new System.Drawing.Size(820, 500); Font = new System.Drawing.Font("Segoe UI", 10F); ForeColor = System.Drawing.Color.White; FormBorderStyle = FormBorderStyle.None; KeyPreview = true; SizeGripStyle = SizeGripStyle.Hide; StartPosition = FormStartPosition.CenterScreen; Load += new EventHandler(ConfigEmailWhatsApp_Load);
            Controls.Add(LbDica); Controls.Add(groupBox1); Controls.Add(groupBox6); Controls.Add(LbSub); Controls.Add(LbTitulo); Name = "ConfigEmailWhatsApp";
            groupBox6.ResumeLayout(false); groupBox6.PerformLayout(); ((System.ComponentModel.ISupportInitialize)nudPorta).EndInit(); groupBox1.ResumeLayout(false); groupBox1.PerformLayout(); ResumeLayout(false); PerformLayout();
        }
    }
}
