namespace BrinoNor.Cliente
{
    partial class EnviosDeArquivos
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            panel1 = new System.Windows.Forms.Panel();
            LbTitulo = new System.Windows.Forms.Label();
            LbNome = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            TxtPessoa = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            TxtWhatsApp = new System.Windows.Forms.MaskedTextBox();
            label2 = new System.Windows.Forms.Label();
            TxtEmail = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            CbDanf = new System.Windows.Forms.CheckBox();
            CbXml = new System.Windows.Forms.CheckBox();
            CbBoleto = new System.Windows.Forms.CheckBox();
            BtCadastrar = new System.Windows.Forms.Button();
            DgvPessoas = new System.Windows.Forms.DataGridView();
            Pessoa = new System.Windows.Forms.DataGridViewTextBoxColumn();
            WhatsApp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            EMAIL = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Danf = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Xml = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Boleto = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            LbDica = new System.Windows.Forms.Label();
            BtSair = new System.Windows.Forms.Button();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DgvPessoas).BeginInit();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(LbNome);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(TxtPessoa);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(TxtWhatsApp);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(TxtEmail);
            panel1.Controls.Add(label4);
            panel1.Controls.Add(CbDanf);
            panel1.Controls.Add(CbXml);
            panel1.Controls.Add(CbBoleto);
            panel1.Controls.Add(BtCadastrar);
            panel1.Controls.Add(DgvPessoas);
            panel1.Controls.Add(LbDica);
            panel1.Controls.Add(BtSair);
            panel1.Location = new System.Drawing.Point(2, 2);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(860, 560);
            panel1.TabIndex = 0;
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            LbTitulo.ForeColor = System.Drawing.Color.White;
            LbTitulo.Location = new System.Drawing.Point(14, 10);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new System.Drawing.Size(454, 32);
            LbTitulo.TabIndex = 0;
            LbTitulo.Text = "CONTATOS PARA ENVIO AUTOMÁTICO";
            // 
            // LbNome
            // 
            LbNome.AutoEllipsis = true;
            LbNome.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold);
            LbNome.ForeColor = System.Drawing.Color.FromArgb(110, 170, 255);
            LbNome.Location = new System.Drawing.Point(16, 46);
            LbNome.Name = "LbNome";
            LbNome.Size = new System.Drawing.Size(828, 26);
            LbNome.TabIndex = 1;
            LbNome.Text = "CLIENTE: ";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Segoe UI", 9F);
            label3.ForeColor = System.Drawing.Color.Silver;
            label3.Location = new System.Drawing.Point(16, 79);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(141, 20);
            label3.TabIndex = 2;
            label3.Text = "PESSOA / CONTATO";
            // 
            // TxtPessoa
            // 
            TxtPessoa.BackColor = System.Drawing.Color.White;
            TxtPessoa.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtPessoa.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtPessoa.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtPessoa.Location = new System.Drawing.Point(14, 102);
            TxtPessoa.Name = "TxtPessoa";
            TxtPessoa.Size = new System.Drawing.Size(260, 34);
            TxtPessoa.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            label1.ForeColor = System.Drawing.Color.Silver;
            label1.Location = new System.Drawing.Point(288, 79);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(85, 20);
            label1.TabIndex = 3;
            label1.Text = "WHATSAPP";
            // 
            // TxtWhatsApp
            // 
            TxtWhatsApp.BackColor = System.Drawing.Color.White;
            TxtWhatsApp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtWhatsApp.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtWhatsApp.Location = new System.Drawing.Point(286, 102);
            TxtWhatsApp.Mask = "(00)00000-0000";
            TxtWhatsApp.Name = "TxtWhatsApp";
            TxtWhatsApp.Size = new System.Drawing.Size(170, 34);
            TxtWhatsApp.TabIndex = 1;
            TxtWhatsApp.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Segoe UI", 9F);
            label2.ForeColor = System.Drawing.Color.Silver;
            label2.Location = new System.Drawing.Point(470, 79);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(51, 20);
            label2.TabIndex = 4;
            label2.Text = "EMAIL";
            // 
            // TxtEmail
            // 
            TxtEmail.BackColor = System.Drawing.Color.White;
            TxtEmail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtEmail.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtEmail.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtEmail.Location = new System.Drawing.Point(468, 102);
            TxtEmail.Name = "TxtEmail";
            TxtEmail.Size = new System.Drawing.Size(378, 34);
            TxtEmail.TabIndex = 2;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new System.Drawing.Font("Segoe UI", 9F);
            label4.ForeColor = System.Drawing.Color.Silver;
            label4.Location = new System.Drawing.Point(14, 141);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(205, 20);
            label4.TabIndex = 5;
            label4.Text = "ENVIAR PARA ESTE CONTATO";
            // 
            // CbDanf
            // 
            CbDanf.Appearance = System.Windows.Forms.Appearance.Button;
            CbDanf.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            CbDanf.Checked = true;
            CbDanf.CheckState = System.Windows.Forms.CheckState.Checked;
            CbDanf.FlatAppearance.BorderSize = 0;
            CbDanf.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            CbDanf.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CbDanf.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            CbDanf.ForeColor = System.Drawing.Color.White;
            CbDanf.Location = new System.Drawing.Point(14, 164);
            CbDanf.Name = "CbDanf";
            CbDanf.Size = new System.Drawing.Size(110, 36);
            CbDanf.TabIndex = 3;
            CbDanf.Text = "DANF";
            CbDanf.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            CbDanf.UseVisualStyleBackColor = false;
            // 
            // CbXml
            // 
            CbXml.Appearance = System.Windows.Forms.Appearance.Button;
            CbXml.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            CbXml.FlatAppearance.BorderSize = 0;
            CbXml.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            CbXml.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CbXml.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            CbXml.ForeColor = System.Drawing.Color.White;
            CbXml.Location = new System.Drawing.Point(130, 164);
            CbXml.Name = "CbXml";
            CbXml.Size = new System.Drawing.Size(110, 36);
            CbXml.TabIndex = 4;
            CbXml.Text = "XML";
            CbXml.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            CbXml.UseVisualStyleBackColor = false;
            // 
            // CbBoleto
            // 
            CbBoleto.Appearance = System.Windows.Forms.Appearance.Button;
            CbBoleto.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            CbBoleto.Checked = true;
            CbBoleto.CheckState = System.Windows.Forms.CheckState.Checked;
            CbBoleto.FlatAppearance.BorderSize = 0;
            CbBoleto.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            CbBoleto.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CbBoleto.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            CbBoleto.ForeColor = System.Drawing.Color.White;
            CbBoleto.Location = new System.Drawing.Point(246, 164);
            CbBoleto.Name = "CbBoleto";
            CbBoleto.Size = new System.Drawing.Size(110, 36);
            CbBoleto.TabIndex = 5;
            CbBoleto.Text = "BOLETO";
            CbBoleto.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            CbBoleto.UseVisualStyleBackColor = false;
            // 
            // BtCadastrar
            // 
            BtCadastrar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtCadastrar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtCadastrar.ForeColor = System.Drawing.Color.White;
            BtCadastrar.Image = Properties.Resources.add_20x20;
            BtCadastrar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            BtCadastrar.Location = new System.Drawing.Point(666, 160);
            BtCadastrar.Name = "BtCadastrar";
            BtCadastrar.Size = new System.Drawing.Size(180, 44);
            BtCadastrar.TabIndex = 6;
            BtCadastrar.Text = "Cadastrar";
            BtCadastrar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            BtCadastrar.UseVisualStyleBackColor = false;
            BtCadastrar.Click += BtCadastrar_Click;
            // 
            // DgvPessoas
            // 
            DgvPessoas.AllowUserToAddRows = false;
            DgvPessoas.AllowUserToDeleteRows = false;
            DgvPessoas.AllowUserToResizeColumns = false;
            DgvPessoas.AllowUserToResizeRows = false;
            DgvPessoas.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvPessoas.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Pessoa, WhatsApp, EMAIL, Danf, Xml, Boleto, Id });
            DgvPessoas.Location = new System.Drawing.Point(14, 214);
            DgvPessoas.MultiSelect = false;
            DgvPessoas.Name = "DgvPessoas";
            DgvPessoas.ReadOnly = true;
            DgvPessoas.RowHeadersVisible = false;
            DgvPessoas.RowHeadersWidth = 45;
            DgvPessoas.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            DgvPessoas.Size = new System.Drawing.Size(832, 272);
            DgvPessoas.TabIndex = 7;
            DgvPessoas.CellDoubleClick += DgvPessoas_CellDoubleClick;
            DgvPessoas.KeyDown += DgvPessoas_KeyDown;
            // 
            // Pessoa
            // 
            Pessoa.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Pessoa.HeaderText = "Pessoa / contato";
            Pessoa.MaxInputLength = 128;
            Pessoa.MinimumWidth = 160;
            Pessoa.Name = "Pessoa";
            Pessoa.ReadOnly = true;
            Pessoa.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // WhatsApp
            // 
            WhatsApp.HeaderText = "WhatsApp";
            WhatsApp.MaxInputLength = 32;
            WhatsApp.MinimumWidth = 6;
            WhatsApp.Name = "WhatsApp";
            WhatsApp.ReadOnly = true;
            WhatsApp.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            WhatsApp.Width = 150;
            // 
            // EMAIL
            // 
            EMAIL.HeaderText = "Email";
            EMAIL.MaxInputLength = 128;
            EMAIL.MinimumWidth = 6;
            EMAIL.Name = "Email";
            EMAIL.ReadOnly = true;
            EMAIL.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            EMAIL.Width = 230;
            // 
            // Danf
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            Danf.DefaultCellStyle = dataGridViewCellStyle1;
            Danf.HeaderText = "Danf";
            Danf.MaxInputLength = 32;
            Danf.MinimumWidth = 6;
            Danf.Name = "Danf";
            Danf.ReadOnly = true;
            Danf.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Danf.Width = 64;
            // 
            // Xml
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            Xml.DefaultCellStyle = dataGridViewCellStyle2;
            Xml.HeaderText = "Xml";
            Xml.MaxInputLength = 32;
            Xml.MinimumWidth = 6;
            Xml.Name = "Xml";
            Xml.ReadOnly = true;
            Xml.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Xml.Width = 64;
            // 
            // Boleto
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            Boleto.DefaultCellStyle = dataGridViewCellStyle3;
            Boleto.HeaderText = "Boleto";
            Boleto.MaxInputLength = 32;
            Boleto.MinimumWidth = 6;
            Boleto.Name = "Boleto";
            Boleto.ReadOnly = true;
            Boleto.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Boleto.Width = 64;
            // 
            // Id
            // 
            Id.HeaderText = "Id";
            Id.MaxInputLength = 64;
            Id.MinimumWidth = 6;
            Id.Name = "Id";
            Id.ReadOnly = true;
            Id.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Id.Visible = false;
            Id.Width = 60;
            // 
            // LbDica
            // 
            LbDica.Font = new System.Drawing.Font("Segoe UI", 9F);
            LbDica.ForeColor = System.Drawing.Color.Gray;
            LbDica.Location = new System.Drawing.Point(16, 494);
            LbDica.Name = "LbDica";
            LbDica.Size = new System.Drawing.Size(600, 20);
            LbDica.TabIndex = 8;
            LbDica.Text = "Duplo clique: editar o contato  •  Delete: excluir";
            // 
            // BtSair
            // 
            BtSair.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtSair.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtSair.ForeColor = System.Drawing.Color.White;
            BtSair.Location = new System.Drawing.Point(696, 502);
            BtSair.Name = "BtSair";
            BtSair.Size = new System.Drawing.Size(150, 44);
            BtSair.TabIndex = 8;
            BtSair.Text = "FECHAR";
            BtSair.UseVisualStyleBackColor = false;
            BtSair.Click += BtSair_Click;
            // 
            // EnviosDeArquivos
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            ClientSize = new System.Drawing.Size(864, 564);
            Controls.Add(panel1);
            Font = new System.Drawing.Font("Segoe UI", 10F);
            ForeColor = System.Drawing.Color.White;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "EnviosDeArquivos";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Load += EnviosDeArquivos_Load;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)DgvPessoas).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label LbNome;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox TxtPessoa;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.MaskedTextBox TxtWhatsApp;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox TxtEmail;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox CbDanf;
        private System.Windows.Forms.CheckBox CbXml;
        private System.Windows.Forms.CheckBox CbBoleto;
        private System.Windows.Forms.Button BtCadastrar;
        private System.Windows.Forms.DataGridView DgvPessoas;
        private System.Windows.Forms.DataGridViewTextBoxColumn Pessoa;
        private System.Windows.Forms.DataGridViewTextBoxColumn WhatsApp;
        private System.Windows.Forms.DataGridViewTextBoxColumn EMAIL;
        private System.Windows.Forms.DataGridViewTextBoxColumn Danf;
        private System.Windows.Forms.DataGridViewTextBoxColumn Xml;
        private System.Windows.Forms.DataGridViewTextBoxColumn Boleto;
        private System.Windows.Forms.DataGridViewTextBoxColumn Id;
        private System.Windows.Forms.Label LbDica;
        private System.Windows.Forms.Button BtSair;
    }
}
