namespace BrinoNor.Prod
{
    partial class Cadastro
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
            panel1 = new System.Windows.Forms.Panel();
            LbTitulo = new System.Windows.Forms.Label();
            LbSecao1 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            TxtDesc = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            CbUn = new System.Windows.Forms.ComboBox();
            label2 = new System.Windows.Forms.Label();
            CbGrupo = new System.Windows.Forms.ComboBox();
            label4 = new System.Windows.Forms.Label();
            TxtPreço = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            TxtOcupaçao = new System.Windows.Forms.TextBox();
            label10 = new System.Windows.Forms.Label();
            CbRotaForn = new System.Windows.Forms.ComboBox();
            label13 = new System.Windows.Forms.Label();
            CbManha = new System.Windows.Forms.CheckBox();
            CbTarde = new System.Windows.Forms.CheckBox();
            label15 = new System.Windows.Forms.Label();
            CbConvertCxUn = new System.Windows.Forms.CheckBox();
            TxtCxUn = new System.Windows.Forms.TextBox();
            label11 = new System.Windows.Forms.Label();
            TxtConvert1 = new System.Windows.Forms.TextBox();
            label17 = new System.Windows.Forms.Label();
            TxtConvert2 = new System.Windows.Forms.TextBox();
            BtFiscal = new System.Windows.Forms.Button();
            BtSair = new System.Windows.Forms.Button();
            BtSalvar = new System.Windows.Forms.Button();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(LbSecao1);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(TxtDesc);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(CbUn);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(CbGrupo);
            panel1.Controls.Add(label4);
            panel1.Controls.Add(TxtPreço);
            panel1.Controls.Add(label5);
            panel1.Controls.Add(TxtOcupaçao);
            panel1.Controls.Add(label10);
            panel1.Controls.Add(CbRotaForn);
            panel1.Controls.Add(label13);
            panel1.Controls.Add(CbManha);
            panel1.Controls.Add(CbTarde);
            panel1.Controls.Add(label15);
            panel1.Controls.Add(CbConvertCxUn);
            panel1.Controls.Add(TxtCxUn);
            panel1.Controls.Add(label11);
            panel1.Controls.Add(TxtConvert1);
            panel1.Controls.Add(label17);
            panel1.Controls.Add(TxtConvert2);
            panel1.Controls.Add(BtFiscal);
            panel1.Controls.Add(BtSair);
            panel1.Controls.Add(BtSalvar);
            panel1.Location = new System.Drawing.Point(2, 2);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(470, 704);
            panel1.TabIndex = 0;
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            LbTitulo.ForeColor = System.Drawing.Color.White;
            LbTitulo.Location = new System.Drawing.Point(14, 10);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new System.Drawing.Size(302, 32);
            LbTitulo.TabIndex = 0;
            LbTitulo.Text = "CADASTRO DE PRODUTO";
            // 
            // LbSecao1
            // 
            LbSecao1.AutoSize = true;
            LbSecao1.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            LbSecao1.ForeColor = System.Drawing.Color.FromArgb(110, 170, 255);
            LbSecao1.Location = new System.Drawing.Point(14, 48);
            LbSecao1.Name = "LbSecao1";
            LbSecao1.Size = new System.Drawing.Size(91, 23);
            LbSecao1.TabIndex = 1;
            LbSecao1.Text = "PRODUTO";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            label1.ForeColor = System.Drawing.Color.Silver;
            label1.Location = new System.Drawing.Point(12, 71);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(88, 20);
            label1.TabIndex = 2;
            label1.Text = "DESCRIÇÃO";
            // 
            // TxtDesc
            // 
            TxtDesc.BackColor = System.Drawing.Color.White;
            TxtDesc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtDesc.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtDesc.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtDesc.Location = new System.Drawing.Point(16, 93);
            TxtDesc.Name = "TxtDesc";
            TxtDesc.Size = new System.Drawing.Size(440, 34);
            TxtDesc.TabIndex = 0;
            TxtDesc.KeyDown += TxtDesc_KeyDown;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Segoe UI", 9F);
            label3.ForeColor = System.Drawing.Color.Silver;
            label3.Location = new System.Drawing.Point(14, 143);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(30, 20);
            label3.TabIndex = 3;
            label3.Text = "UN";
            // 
            // CbUn
            // 
            CbUn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            CbUn.Font = new System.Drawing.Font("Segoe UI", 12F);
            CbUn.FormattingEnabled = true;
            CbUn.Items.AddRange(new object[] { "UN", "CX", "PE", "KG" });
            CbUn.Location = new System.Drawing.Point(16, 166);
            CbUn.Name = "CbUn";
            CbUn.Size = new System.Drawing.Size(100, 36);
            CbUn.TabIndex = 1;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Segoe UI", 9F);
            label2.ForeColor = System.Drawing.Color.Silver;
            label2.Location = new System.Drawing.Point(128, 143);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(57, 20);
            label2.TabIndex = 4;
            label2.Text = "GRUPO";
            // 
            // CbGrupo
            // 
            CbGrupo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            CbGrupo.Font = new System.Drawing.Font("Segoe UI", 12F);
            CbGrupo.FormattingEnabled = true;
            CbGrupo.Location = new System.Drawing.Point(128, 166);
            CbGrupo.Name = "CbGrupo";
            CbGrupo.Size = new System.Drawing.Size(328, 36);
            CbGrupo.TabIndex = 2;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new System.Drawing.Font("Segoe UI", 9F);
            label4.ForeColor = System.Drawing.Color.Silver;
            label4.Location = new System.Drawing.Point(14, 213);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(54, 20);
            label4.TabIndex = 5;
            label4.Text = "PREÇO";
            // 
            // TxtPreço
            // 
            TxtPreço.BackColor = System.Drawing.Color.White;
            TxtPreço.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtPreço.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtPreço.Location = new System.Drawing.Point(16, 236);
            TxtPreço.Name = "TxtPreço";
            TxtPreço.Size = new System.Drawing.Size(140, 34);
            TxtPreço.TabIndex = 3;
            TxtPreço.Text = "0,00";
            TxtPreço.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            TxtPreço.KeyDown += TxtPreço_KeyDown;
            TxtPreço.Leave += TxtPreço_Leave;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new System.Drawing.Font("Segoe UI", 9F);
            label5.ForeColor = System.Drawing.Color.Silver;
            label5.Location = new System.Drawing.Point(166, 213);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(152, 20);
            label5.TabIndex = 6;
            label5.Text = "QNT. MÁX. NA CAIXA";
            // 
            // TxtOcupaçao
            // 
            TxtOcupaçao.BackColor = System.Drawing.Color.White;
            TxtOcupaçao.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtOcupaçao.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtOcupaçao.Location = new System.Drawing.Point(166, 236);
            TxtOcupaçao.Name = "TxtOcupaçao";
            TxtOcupaçao.Size = new System.Drawing.Size(140, 34);
            TxtOcupaçao.TabIndex = 4;
            TxtOcupaçao.Text = "0,00";
            TxtOcupaçao.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            TxtOcupaçao.KeyDown += TxtOcupaçao_KeyDown;
            TxtOcupaçao.Leave += TxtOcupaçao_Leave;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Font = new System.Drawing.Font("Segoe UI", 9F);
            label10.ForeColor = System.Drawing.Color.Silver;
            label10.Location = new System.Drawing.Point(14, 279);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(169, 20);
            label10.TabIndex = 7;
            label10.Text = "ROTA DO FORNECEDOR";
            // 
            // CbRotaForn
            // 
            CbRotaForn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            CbRotaForn.Font = new System.Drawing.Font("Segoe UI", 12F);
            CbRotaForn.FormattingEnabled = true;
            CbRotaForn.Location = new System.Drawing.Point(16, 300);
            CbRotaForn.Name = "CbRotaForn";
            CbRotaForn.Size = new System.Drawing.Size(440, 36);
            CbRotaForn.TabIndex = 5;
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Font = new System.Drawing.Font("Segoe UI", 9F);
            label13.ForeColor = System.Drawing.Color.Silver;
            label13.Location = new System.Drawing.Point(16, 350);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(145, 20);
            label13.TabIndex = 8;
            label13.Text = "TURNO DE COMPRA";
            // 
            // CbManha
            // 
            CbManha.Appearance = System.Windows.Forms.Appearance.Button;
            CbManha.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            CbManha.FlatAppearance.BorderSize = 0;
            CbManha.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            CbManha.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CbManha.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            CbManha.ForeColor = System.Drawing.Color.White;
            CbManha.Location = new System.Drawing.Point(16, 373);
            CbManha.Name = "CbManha";
            CbManha.Size = new System.Drawing.Size(140, 34);
            CbManha.TabIndex = 6;
            CbManha.Text = "MANHÃ";
            CbManha.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            CbManha.UseVisualStyleBackColor = false;
            // 
            // CbTarde
            // 
            CbTarde.Appearance = System.Windows.Forms.Appearance.Button;
            CbTarde.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            CbTarde.FlatAppearance.BorderSize = 0;
            CbTarde.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            CbTarde.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CbTarde.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            CbTarde.ForeColor = System.Drawing.Color.White;
            CbTarde.Location = new System.Drawing.Point(162, 373);
            CbTarde.Name = "CbTarde";
            CbTarde.Size = new System.Drawing.Size(140, 34);
            CbTarde.TabIndex = 7;
            CbTarde.Text = "TARDE";
            CbTarde.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            CbTarde.UseVisualStyleBackColor = false;
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Font = new System.Drawing.Font("Segoe UI", 9F);
            label15.ForeColor = System.Drawing.Color.Silver;
            label15.Location = new System.Drawing.Point(12, 421);
            label15.Name = "label15";
            label15.Size = new System.Drawing.Size(137, 20);
            label15.TabIndex = 9;
            label15.Text = "CAIXA → UNIDADE";
            // 
            // CbConvertCxUn
            // 
            CbConvertCxUn.Appearance = System.Windows.Forms.Appearance.Button;
            CbConvertCxUn.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            CbConvertCxUn.FlatAppearance.BorderSize = 0;
            CbConvertCxUn.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            CbConvertCxUn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CbConvertCxUn.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            CbConvertCxUn.ForeColor = System.Drawing.Color.White;
            CbConvertCxUn.Location = new System.Drawing.Point(12, 444);
            CbConvertCxUn.Name = "CbConvertCxUn";
            CbConvertCxUn.Size = new System.Drawing.Size(220, 34);
            CbConvertCxUn.TabIndex = 8;
            CbConvertCxUn.Text = "CONVERTER CX EM UN";
            CbConvertCxUn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            CbConvertCxUn.UseVisualStyleBackColor = false;
            CbConvertCxUn.CheckedChanged += CbConverterPlanilha_CheckedChanged;
            // 
            // TxtCxUn
            // 
            TxtCxUn.BackColor = System.Drawing.Color.White;
            TxtCxUn.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtCxUn.Enabled = false;
            TxtCxUn.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtCxUn.Location = new System.Drawing.Point(238, 444);
            TxtCxUn.MaxLength = 12;
            TxtCxUn.Name = "TxtCxUn";
            TxtCxUn.PlaceholderText = "1 CX = ? UN";
            TxtCxUn.Size = new System.Drawing.Size(214, 34);
            TxtCxUn.TabIndex = 9;
            TxtCxUn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Font = new System.Drawing.Font("Segoe UI", 9F);
            label11.ForeColor = System.Drawing.Color.Silver;
            label11.Location = new System.Drawing.Point(14, 490);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(281, 20);
            label11.TabIndex = 10;
            label11.Text = "CONVERSÃO DE UNIDADE (EX.: 18 → 24)";
            // 
            // TxtConvert1
            // 
            TxtConvert1.BackColor = System.Drawing.Color.White;
            TxtConvert1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtConvert1.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtConvert1.Location = new System.Drawing.Point(12, 515);
            TxtConvert1.MaxLength = 12;
            TxtConvert1.Name = "TxtConvert1";
            TxtConvert1.PlaceholderText = "18";
            TxtConvert1.Size = new System.Drawing.Size(140, 34);
            TxtConvert1.TabIndex = 10;
            TxtConvert1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            label17.ForeColor = System.Drawing.Color.Silver;
            label17.Location = new System.Drawing.Point(160, 517);
            label17.Name = "label17";
            label17.Size = new System.Drawing.Size(35, 32);
            label17.TabIndex = 11;
            label17.Text = "→";
            // 
            // TxtConvert2
            // 
            TxtConvert2.BackColor = System.Drawing.Color.White;
            TxtConvert2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtConvert2.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtConvert2.Location = new System.Drawing.Point(194, 515);
            TxtConvert2.MaxLength = 12;
            TxtConvert2.Name = "TxtConvert2";
            TxtConvert2.PlaceholderText = "24";
            TxtConvert2.Size = new System.Drawing.Size(140, 34);
            TxtConvert2.TabIndex = 11;
            TxtConvert2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // BtFiscal
            // 
            BtFiscal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtFiscal.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtFiscal.ForeColor = System.Drawing.Color.White;
            BtFiscal.Location = new System.Drawing.Point(16, 572);
            BtFiscal.Name = "BtFiscal";
            BtFiscal.Size = new System.Drawing.Size(440, 44);
            BtFiscal.TabIndex = 21;
            BtFiscal.Text = "FISCAL (NF-E): NCM, CFOP, PIS/COFINS, IBS/CBS...";
            BtFiscal.UseVisualStyleBackColor = false;
            BtFiscal.Click += BtFiscal_Click;
            // 
            // BtSair
            // 
            BtSair.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtSair.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtSair.ForeColor = System.Drawing.Color.White;
            BtSair.Image = global::BrinoNor.Properties.Resources.Close_32;
            BtSair.Location = new System.Drawing.Point(16, 629);
            BtSair.Name = "BtSair";
            BtSair.Size = new System.Drawing.Size(140, 44);
            BtSair.TabIndex = 23;
            BtSair.Text = " SAIR";
            BtSair.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            BtSair.UseVisualStyleBackColor = false;
            BtSair.Click += BtSair_Click;
            // 
            // BtSalvar
            // 
            BtSalvar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtSalvar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtSalvar.ForeColor = System.Drawing.Color.White;
            BtSalvar.Image = global::BrinoNor.Properties.Resources.Salvar_32;
            BtSalvar.Location = new System.Drawing.Point(316, 629);
            BtSalvar.Name = "BtSalvar";
            BtSalvar.Size = new System.Drawing.Size(140, 44);
            BtSalvar.TabIndex = 22;
            BtSalvar.Text = " SALVAR";
            BtSalvar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += BtSalvar_Click;
            // 
            // Cadastro
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            ClientSize = new System.Drawing.Size(474, 710);
            Controls.Add(panel1);
            Font = new System.Drawing.Font("Segoe UI", 10F);
            ForeColor = System.Drawing.Color.White;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Cadastro";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label LbSecao1;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox TxtDesc;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.ComboBox CbUn;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ComboBox CbGrupo;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.TextBox TxtPreço;
        private System.Windows.Forms.Label label5;
        public System.Windows.Forms.TextBox TxtOcupaçao;
        private System.Windows.Forms.Label label10;
        public System.Windows.Forms.ComboBox CbRotaForn;
        private System.Windows.Forms.Label label13;
        public System.Windows.Forms.CheckBox CbManha;
        public System.Windows.Forms.CheckBox CbTarde;
        private System.Windows.Forms.Label label15;
        public System.Windows.Forms.CheckBox CbConvertCxUn;
        public System.Windows.Forms.TextBox TxtCxUn;
        private System.Windows.Forms.Label label11;
        public System.Windows.Forms.TextBox TxtConvert1;
        private System.Windows.Forms.Label label17;
        public System.Windows.Forms.TextBox TxtConvert2;
        private System.Windows.Forms.Button BtFiscal;
        private System.Windows.Forms.Button BtSair;
        private System.Windows.Forms.Button BtSalvar;
    }
}
