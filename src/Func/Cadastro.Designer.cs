namespace BrinoNor.Func
{
    partial class Cadastro
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox TxtNome;
        private System.Windows.Forms.Label label9;
        public System.Windows.Forms.MaskedTextBox TxtCel;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.MaskedTextBox TxtCpf;
        private System.Windows.Forms.Label LbSenha;
        public System.Windows.Forms.TextBox TxtSenha;
        private System.Windows.Forms.CheckBox CbMostrarSenha;
        private System.Windows.Forms.Label LbDica;
        private System.Windows.Forms.Button BtSair;
        private System.Windows.Forms.Button BtSalvar;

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
            panel1 = new System.Windows.Forms.Panel();
            LbTitulo = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            TxtNome = new System.Windows.Forms.TextBox();
            label9 = new System.Windows.Forms.Label();
            TxtCel = new System.Windows.Forms.MaskedTextBox();
            label4 = new System.Windows.Forms.Label();
            TxtCpf = new System.Windows.Forms.MaskedTextBox();
            LbSenha = new System.Windows.Forms.Label();
            TxtSenha = new System.Windows.Forms.TextBox();
            CbMostrarSenha = new System.Windows.Forms.CheckBox();
            LbDica = new System.Windows.Forms.Label();
            BtSair = new System.Windows.Forms.Button();
            BtSalvar = new System.Windows.Forms.Button();
            panel1.SuspendLayout();
            SuspendLayout();

            panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(TxtNome);
            panel1.Controls.Add(label9);
            panel1.Controls.Add(TxtCel);
            panel1.Controls.Add(label4);
            panel1.Controls.Add(TxtCpf);
            panel1.Controls.Add(LbSenha);
            panel1.Controls.Add(TxtSenha);
            panel1.Controls.Add(CbMostrarSenha);
            panel1.Controls.Add(LbDica);
            panel1.Controls.Add(BtSair);
            panel1.Controls.Add(BtSalvar);
            panel1.Location = new System.Drawing.Point(2, 2);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(460, 536);
            panel1.TabIndex = 0;

            LbTitulo.AutoSize = true;
            LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            LbTitulo.ForeColor = System.Drawing.Color.White;
            LbTitulo.Location = new System.Drawing.Point(14, 10);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new System.Drawing.Size(354, 32);
            LbTitulo.TabIndex = 0;
            LbTitulo.Text = "CADASTRO DE FUNCIONÁRIO";

            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            label1.ForeColor = System.Drawing.Color.Silver;
            label1.Location = new System.Drawing.Point(14, 47);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(52, 20);
            label1.TabIndex = 1;
            label1.Text = "NOME";

            TxtNome.BackColor = System.Drawing.Color.White;
            TxtNome.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtNome.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtNome.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtNome.Location = new System.Drawing.Point(14, 70);
            TxtNome.MaxLength = 60;
            TxtNome.Name = "TxtNome";
            TxtNome.Size = new System.Drawing.Size(432, 34);
            TxtNome.TabIndex = 0;

            label9.AutoSize = true;
            label9.Font = new System.Drawing.Font("Segoe UI", 9F);
            label9.ForeColor = System.Drawing.Color.Silver;
            label9.Location = new System.Drawing.Point(16, 109);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(159, 20);
            label9.TabIndex = 2;
            label9.Text = "CELULAR (WHATSAPP)";

            TxtCel.BackColor = System.Drawing.Color.White;
            TxtCel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtCel.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtCel.Location = new System.Drawing.Point(14, 132);
            TxtCel.Mask = "(00)00000-0000";
            TxtCel.Name = "TxtCel";
            TxtCel.Size = new System.Drawing.Size(210, 34);
            TxtCel.TabIndex = 1;
            TxtCel.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;

            label4.AutoSize = true;
            label4.Font = new System.Drawing.Font("Segoe UI", 9F);
            label4.ForeColor = System.Drawing.Color.Silver;
            label4.Location = new System.Drawing.Point(236, 109);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(33, 20);
            label4.TabIndex = 3;
            label4.Text = "CPF";

            TxtCpf.BackColor = System.Drawing.Color.White;
            TxtCpf.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtCpf.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtCpf.Location = new System.Drawing.Point(236, 132);
            TxtCpf.Mask = "000,000,000-00";
            TxtCpf.Name = "TxtCpf";
            TxtCpf.Size = new System.Drawing.Size(210, 34);
            TxtCpf.TabIndex = 2;
            TxtCpf.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;

            LbSenha.AutoSize = true;
            LbSenha.Font = new System.Drawing.Font("Segoe UI", 9F);
            LbSenha.ForeColor = System.Drawing.Color.Silver;
            LbSenha.Location = new System.Drawing.Point(14, 171);
            LbSenha.Name = "LbSenha";
            LbSenha.Size = new System.Drawing.Size(57, 20);
            LbSenha.TabIndex = 4;
            LbSenha.Text = "SENHA";

            TxtSenha.BackColor = System.Drawing.Color.White;
            TxtSenha.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtSenha.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtSenha.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtSenha.Location = new System.Drawing.Point(14, 194);
            TxtSenha.MaxLength = 30;
            TxtSenha.Name = "TxtSenha";
            TxtSenha.PasswordChar = '●';
            TxtSenha.Size = new System.Drawing.Size(330, 34);
            TxtSenha.TabIndex = 3;

            CbMostrarSenha.Appearance = System.Windows.Forms.Appearance.Button;
            CbMostrarSenha.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            CbMostrarSenha.FlatAppearance.BorderSize = 0;
            CbMostrarSenha.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(22, 163, 74);
            CbMostrarSenha.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CbMostrarSenha.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            CbMostrarSenha.ForeColor = System.Drawing.Color.White;
            CbMostrarSenha.Location = new System.Drawing.Point(352, 193);
            CbMostrarSenha.Name = "CbMostrarSenha";
            CbMostrarSenha.Size = new System.Drawing.Size(104, 36);
            CbMostrarSenha.TabIndex = 4;
            CbMostrarSenha.Text = "MOSTRAR";
            CbMostrarSenha.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            CbMostrarSenha.UseVisualStyleBackColor = false;

            LbDica.Font = new System.Drawing.Font("Segoe UI", 9F);
            LbDica.ForeColor = System.Drawing.Color.Gray;
            LbDica.Location = new System.Drawing.Point(16, 236);
            LbDica.Name = "LbDica";
            LbDica.Size = new System.Drawing.Size(430, 24);
            LbDica.TabIndex = 5;
            LbDica.Text = "O celular é usado para mandar PDFs e mensagens pelo WhatsApp.";

            BtSair.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtSair.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtSair.ForeColor = System.Drawing.Color.White;
            BtSair.Location = new System.Drawing.Point(14, 478);
            BtSair.Name = "BtSair";
            BtSair.Size = new System.Drawing.Size(150, 44);
            BtSair.TabIndex = 6;
            BtSair.Text = "CANCELAR";
            BtSair.UseVisualStyleBackColor = false;
            BtSair.Click += Bt_cancelar_Click;

            BtSalvar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtSalvar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtSalvar.ForeColor = System.Drawing.Color.White;
            BtSalvar.Location = new System.Drawing.Point(296, 478);
            BtSalvar.Name = "BtSalvar";
            BtSalvar.Size = new System.Drawing.Size(150, 44);
            BtSalvar.TabIndex = 5;
            BtSalvar.Text = "SALVAR";
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += Bt_salvar_Click;

            AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            ClientSize = new System.Drawing.Size(464, 540);
            Controls.Add(panel1);
            Font = new System.Drawing.Font("Segoe UI", 10F);
            ForeColor = System.Drawing.Color.White;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Cadastro";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            KeyDown += Editar_Cadastrar_Clientes_KeyDown;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
