namespace BrinoNor.Cliente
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Cadastro));
            panel1 = new System.Windows.Forms.Panel();
            LbTitulo = new System.Windows.Forms.Label();
            LbSecao1 = new System.Windows.Forms.Label();
            label20 = new System.Windows.Forms.Label();
            TxtCpf = new System.Windows.Forms.MaskedTextBox();
            CbPessoaFisica = new System.Windows.Forms.CheckBox();
            BtConsultar = new System.Windows.Forms.Button();
            label10 = new System.Windows.Forms.Label();
            TxtIncrissaoEstadual = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            TxtNome = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            TxtApelido = new System.Windows.Forms.TextBox();
            LbSecao2 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            TxtCidade = new System.Windows.Forms.TextBox();
            label11 = new System.Windows.Forms.Label();
            CbUf = new System.Windows.Forms.ComboBox();
            label16 = new System.Windows.Forms.Label();
            TxtCodMun = new System.Windows.Forms.TextBox();
            label7 = new System.Windows.Forms.Label();
            TxtCep = new System.Windows.Forms.MaskedTextBox();
            label15 = new System.Windows.Forms.Label();
            TxtNumero = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            TxtBairro = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            TxtEnder = new System.Windows.Forms.TextBox();
            label6 = new System.Windows.Forms.Label();
            TxtCompl = new System.Windows.Forms.TextBox();
            LbSecao3 = new System.Windows.Forms.Label();
            label9 = new System.Windows.Forms.Label();
            TxtCel = new System.Windows.Forms.MaskedTextBox();
            label8 = new System.Windows.Forms.Label();
            TxtTel = new System.Windows.Forms.MaskedTextBox();
            label12 = new System.Windows.Forms.Label();
            TxtEmail = new System.Windows.Forms.TextBox();
            LbSecao4 = new System.Windows.Forms.Label();
            label13 = new System.Windows.Forms.Label();
            CbRotas = new System.Windows.Forms.ComboBox();
            label18 = new System.Windows.Forms.Label();
            CbRedes = new System.Windows.Forms.ComboBox();
            label17 = new System.Windows.Forms.Label();
            CbEmissorNfe = new System.Windows.Forms.ComboBox();
            label14 = new System.Windows.Forms.Label();
            UpDownPrazo = new System.Windows.Forms.NumericUpDown();
            label19 = new System.Windows.Forms.Label();
            UpDownDesconto = new System.Windows.Forms.NumericUpDown();
            label21 = new System.Windows.Forms.Label();
            CbKg = new System.Windows.Forms.CheckBox();
            CbTambemForn = new System.Windows.Forms.CheckBox();
            CbFiltro1 = new System.Windows.Forms.CheckBox();
            CbFiltro2 = new System.Windows.Forms.CheckBox();
            CbFiltro3 = new System.Windows.Forms.CheckBox();
            BtSair = new System.Windows.Forms.Button();
            BtSalvar = new System.Windows.Forms.Button();
            DgvCidades = new System.Windows.Forms.DataGridView();
            dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Nome = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Uf = new System.Windows.Forms.DataGridViewTextBoxColumn();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)UpDownPrazo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)UpDownDesconto).BeginInit();
            ((System.ComponentModel.ISupportInitialize)DgvCidades).BeginInit();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(LbSecao1);
            panel1.Controls.Add(label20);
            panel1.Controls.Add(TxtCpf);
            panel1.Controls.Add(CbPessoaFisica);
            panel1.Controls.Add(BtConsultar);
            panel1.Controls.Add(label10);
            panel1.Controls.Add(TxtIncrissaoEstadual);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(TxtNome);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(TxtApelido);
            panel1.Controls.Add(LbSecao2);
            panel1.Controls.Add(label5);
            panel1.Controls.Add(TxtCidade);
            panel1.Controls.Add(label11);
            panel1.Controls.Add(CbUf);
            panel1.Controls.Add(label16);
            panel1.Controls.Add(TxtCodMun);
            panel1.Controls.Add(label7);
            panel1.Controls.Add(TxtCep);
            panel1.Controls.Add(label15);
            panel1.Controls.Add(TxtNumero);
            panel1.Controls.Add(label4);
            panel1.Controls.Add(TxtBairro);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(TxtEnder);
            panel1.Controls.Add(label6);
            panel1.Controls.Add(TxtCompl);
            panel1.Controls.Add(LbSecao3);
            panel1.Controls.Add(label9);
            panel1.Controls.Add(TxtCel);
            panel1.Controls.Add(label8);
            panel1.Controls.Add(TxtTel);
            panel1.Controls.Add(label12);
            panel1.Controls.Add(TxtEmail);
            panel1.Controls.Add(LbSecao4);
            panel1.Controls.Add(label13);
            panel1.Controls.Add(CbRotas);
            panel1.Controls.Add(label18);
            panel1.Controls.Add(CbRedes);
            panel1.Controls.Add(label17);
            panel1.Controls.Add(CbEmissorNfe);
            panel1.Controls.Add(label14);
            panel1.Controls.Add(UpDownPrazo);
            panel1.Controls.Add(label19);
            panel1.Controls.Add(UpDownDesconto);
            panel1.Controls.Add(label21);
            panel1.Controls.Add(CbKg);
            panel1.Controls.Add(CbFiltro1);
            panel1.Controls.Add(CbFiltro2);
            panel1.Controls.Add(CbFiltro3);
            panel1.Controls.Add(CbTambemForn);
            panel1.Controls.Add(BtSair);
            panel1.Controls.Add(BtSalvar);
            panel1.Controls.Add(DgvCidades);
            panel1.Location = new System.Drawing.Point(2, 2);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(900, 743);
            panel1.TabIndex = 0;
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            LbTitulo.ForeColor = System.Drawing.Color.White;
            LbTitulo.Location = new System.Drawing.Point(14, 10);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new System.Drawing.Size(281, 32);
            LbTitulo.TabIndex = 0;
            LbTitulo.Text = "CADASTRO DE CLIENTE";
            // 
            // LbSecao1
            // 
            LbSecao1.AutoSize = true;
            LbSecao1.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            LbSecao1.ForeColor = System.Drawing.Color.FromArgb(110, 170, 255);
            LbSecao1.Location = new System.Drawing.Point(16, 48);
            LbSecao1.Name = "LbSecao1";
            LbSecao1.Size = new System.Drawing.Size(138, 23);
            LbSecao1.TabIndex = 1;
            LbSecao1.Text = "IDENTIFICAÇÃO";
            // 
            // label20
            // 
            label20.AutoSize = true;
            label20.Font = new System.Drawing.Font("Segoe UI", 9F);
            label20.ForeColor = System.Drawing.Color.Silver;
            label20.Location = new System.Drawing.Point(16, 70);
            label20.Name = "label20";
            label20.Size = new System.Drawing.Size(79, 20);
            label20.TabIndex = 2;
            label20.Text = "CNPJ / CPF";
            // 
            // TxtCpf
            // 
            TxtCpf.BackColor = System.Drawing.Color.White;
            TxtCpf.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtCpf.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtCpf.Location = new System.Drawing.Point(14, 93);
            TxtCpf.Mask = "00,000,000/0000-00";
            TxtCpf.Name = "TxtCpf";
            TxtCpf.Size = new System.Drawing.Size(210, 34);
            TxtCpf.TabIndex = 0;
            TxtCpf.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // CbPessoaFisica
            // 
            CbPessoaFisica.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            CbPessoaFisica.FlatAppearance.BorderSize = 0;
            CbPessoaFisica.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            CbPessoaFisica.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CbPessoaFisica.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            CbPessoaFisica.ForeColor = System.Drawing.Color.White;
            CbPessoaFisica.Location = new System.Drawing.Point(230, 94);
            CbPessoaFisica.Name = "CbPessoaFisica";
            CbPessoaFisica.Size = new System.Drawing.Size(149, 34);
            CbPessoaFisica.TabIndex = 1;
            CbPessoaFisica.Text = "PESSOA FÍSICA";
            CbPessoaFisica.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            CbPessoaFisica.UseVisualStyleBackColor = false;
            CbPessoaFisica.CheckedChanged += CbPessoaFisica_CheckedChanged;
            // 
            // BtConsultar
            // 
            BtConsultar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtConsultar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtConsultar.ForeColor = System.Drawing.Color.White;
            BtConsultar.Image = BrinoNor.Properties.Resources.lupa20x20;
            BtConsultar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            BtConsultar.Location = new System.Drawing.Point(391, 93);
            BtConsultar.Name = "BtConsultar";
            BtConsultar.Size = new System.Drawing.Size(209, 34);
            BtConsultar.TabIndex = 2;
            BtConsultar.Text = "CONSULTAR CNPJ";
            BtConsultar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            BtConsultar.UseVisualStyleBackColor = false;
            BtConsultar.Click += BtConsultar_Click;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Font = new System.Drawing.Font("Segoe UI", 9F);
            label10.ForeColor = System.Drawing.Color.Silver;
            label10.Location = new System.Drawing.Point(636, 70);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(159, 20);
            label10.TabIndex = 3;
            label10.Text = "INSCRIÇÃO ESTADUAL";
            // 
            // TxtIncrissaoEstadual
            // 
            TxtIncrissaoEstadual.BackColor = System.Drawing.Color.White;
            TxtIncrissaoEstadual.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtIncrissaoEstadual.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtIncrissaoEstadual.Location = new System.Drawing.Point(636, 93);
            TxtIncrissaoEstadual.Name = "TxtIncrissaoEstadual";
            TxtIncrissaoEstadual.Size = new System.Drawing.Size(200, 34);
            TxtIncrissaoEstadual.TabIndex = 3;
            TxtIncrissaoEstadual.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            label1.ForeColor = System.Drawing.Color.Silver;
            label1.Location = new System.Drawing.Point(16, 146);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(168, 20);
            label1.TabIndex = 4;
            label1.Text = "NOME / RAZÃO SOCIAL";
            // 
            // TxtNome
            // 
            TxtNome.BackColor = System.Drawing.Color.White;
            TxtNome.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtNome.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtNome.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtNome.Location = new System.Drawing.Point(14, 169);
            TxtNome.Name = "TxtNome";
            TxtNome.Size = new System.Drawing.Size(430, 34);
            TxtNome.TabIndex = 4;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Segoe UI", 9F);
            label2.ForeColor = System.Drawing.Color.Silver;
            label2.Location = new System.Drawing.Point(456, 146);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(272, 20);
            label2.TabIndex = 5;
            label2.Text = "APELIDO (COMO APARECE NAS LISTAS)";
            // 
            // TxtApelido
            // 
            TxtApelido.BackColor = System.Drawing.Color.White;
            TxtApelido.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtApelido.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtApelido.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtApelido.Location = new System.Drawing.Point(456, 169);
            TxtApelido.Name = "TxtApelido";
            TxtApelido.Size = new System.Drawing.Size(430, 34);
            TxtApelido.TabIndex = 5;
            // 
            // LbSecao2
            // 
            LbSecao2.AutoSize = true;
            LbSecao2.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            LbSecao2.ForeColor = System.Drawing.Color.FromArgb(110, 170, 255);
            LbSecao2.Location = new System.Drawing.Point(16, 217);
            LbSecao2.Name = "LbSecao2";
            LbSecao2.Size = new System.Drawing.Size(98, 23);
            LbSecao2.TabIndex = 6;
            LbSecao2.Text = "ENDEREÇO";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new System.Drawing.Font("Segoe UI", 9F);
            label5.ForeColor = System.Drawing.Color.Silver;
            label5.Location = new System.Drawing.Point(16, 240);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(62, 20);
            label5.TabIndex = 7;
            label5.Text = "CIDADE";
            // 
            // TxtCidade
            // 
            TxtCidade.BackColor = System.Drawing.Color.White;
            TxtCidade.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtCidade.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtCidade.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtCidade.Location = new System.Drawing.Point(14, 262);
            TxtCidade.Name = "TxtCidade";
            TxtCidade.Size = new System.Drawing.Size(330, 34);
            TxtCidade.TabIndex = 6;
            TxtCidade.TextChanged += TxtCidade_TextChanged;
            TxtCidade.KeyDown += TxtCidade_KeyDown;
            TxtCidade.Leave += TxtCidades_Leave;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Font = new System.Drawing.Font("Segoe UI", 9F);
            label11.ForeColor = System.Drawing.Color.Silver;
            label11.Location = new System.Drawing.Point(358, 239);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(26, 20);
            label11.TabIndex = 8;
            label11.Text = "UF";
            // 
            // CbUf
            // 
            CbUf.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            CbUf.Font = new System.Drawing.Font("Segoe UI", 12F);
            CbUf.FormattingEnabled = true;
            CbUf.Location = new System.Drawing.Point(356, 262);
            CbUf.Name = "CbUf";
            CbUf.Size = new System.Drawing.Size(80, 36);
            CbUf.TabIndex = 7;
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Font = new System.Drawing.Font("Segoe UI", 9F);
            label16.ForeColor = System.Drawing.Color.Silver;
            label16.Location = new System.Drawing.Point(450, 239);
            label16.Name = "label16";
            label16.Size = new System.Drawing.Size(40, 20);
            label16.TabIndex = 9;
            label16.Text = "IBGE";
            // 
            // TxtCodMun
            // 
            TxtCodMun.BackColor = System.Drawing.Color.White;
            TxtCodMun.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtCodMun.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtCodMun.Location = new System.Drawing.Point(448, 262);
            TxtCodMun.Name = "TxtCodMun";
            TxtCodMun.Size = new System.Drawing.Size(120, 34);
            TxtCodMun.TabIndex = 8;
            TxtCodMun.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new System.Drawing.Font("Segoe UI", 9F);
            label7.ForeColor = System.Drawing.Color.Silver;
            label7.Location = new System.Drawing.Point(582, 239);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(34, 20);
            label7.TabIndex = 10;
            label7.Text = "CEP";
            // 
            // TxtCep
            // 
            TxtCep.BackColor = System.Drawing.Color.White;
            TxtCep.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtCep.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtCep.Location = new System.Drawing.Point(580, 262);
            TxtCep.Mask = "00000-000";
            TxtCep.Name = "TxtCep";
            TxtCep.Size = new System.Drawing.Size(130, 34);
            TxtCep.TabIndex = 9;
            TxtCep.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Font = new System.Drawing.Font("Segoe UI", 9F);
            label15.ForeColor = System.Drawing.Color.Silver;
            label15.Location = new System.Drawing.Point(724, 239);
            label15.Name = "label15";
            label15.Size = new System.Drawing.Size(71, 20);
            label15.TabIndex = 11;
            label15.Text = "NÚMERO";
            // 
            // TxtNumero
            // 
            TxtNumero.BackColor = System.Drawing.Color.White;
            TxtNumero.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtNumero.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtNumero.Location = new System.Drawing.Point(722, 262);
            TxtNumero.Name = "TxtNumero";
            TxtNumero.Size = new System.Drawing.Size(164, 34);
            TxtNumero.TabIndex = 10;
            TxtNumero.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new System.Drawing.Font("Segoe UI", 9F);
            label4.ForeColor = System.Drawing.Color.Silver;
            label4.Location = new System.Drawing.Point(14, 309);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(61, 20);
            label4.TabIndex = 12;
            label4.Text = "BAIRRO";
            // 
            // TxtBairro
            // 
            TxtBairro.BackColor = System.Drawing.Color.White;
            TxtBairro.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtBairro.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtBairro.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtBairro.Location = new System.Drawing.Point(14, 332);
            TxtBairro.Name = "TxtBairro";
            TxtBairro.Size = new System.Drawing.Size(280, 34);
            TxtBairro.TabIndex = 11;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Segoe UI", 9F);
            label3.ForeColor = System.Drawing.Color.Silver;
            label3.Location = new System.Drawing.Point(306, 309);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(205, 20);
            label3.TabIndex = 13;
            label3.Text = "ENDEREÇO (RUA, AVENIDA...)";
            // 
            // TxtEnder
            // 
            TxtEnder.BackColor = System.Drawing.Color.White;
            TxtEnder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtEnder.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtEnder.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtEnder.Location = new System.Drawing.Point(306, 332);
            TxtEnder.Name = "TxtEnder";
            TxtEnder.Size = new System.Drawing.Size(380, 34);
            TxtEnder.TabIndex = 12;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new System.Drawing.Font("Segoe UI", 9F);
            label6.ForeColor = System.Drawing.Color.Silver;
            label6.Location = new System.Drawing.Point(698, 309);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(115, 20);
            label6.TabIndex = 14;
            label6.Text = "COMPLEMENTO";
            // 
            // TxtCompl
            // 
            TxtCompl.BackColor = System.Drawing.Color.White;
            TxtCompl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtCompl.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtCompl.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtCompl.Location = new System.Drawing.Point(698, 332);
            TxtCompl.Name = "TxtCompl";
            TxtCompl.Size = new System.Drawing.Size(188, 34);
            TxtCompl.TabIndex = 13;
            // 
            // LbSecao3
            // 
            LbSecao3.AutoSize = true;
            LbSecao3.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            LbSecao3.ForeColor = System.Drawing.Color.FromArgb(110, 170, 255);
            LbSecao3.Location = new System.Drawing.Point(12, 389);
            LbSecao3.Name = "LbSecao3";
            LbSecao3.Size = new System.Drawing.Size(89, 23);
            LbSecao3.TabIndex = 15;
            LbSecao3.Text = "CONTATO";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Font = new System.Drawing.Font("Segoe UI", 9F);
            label9.ForeColor = System.Drawing.Color.Silver;
            label9.Location = new System.Drawing.Point(12, 411);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(69, 20);
            label9.TabIndex = 16;
            label9.Text = "CELULAR";
            // 
            // TxtCel
            // 
            TxtCel.BackColor = System.Drawing.Color.White;
            TxtCel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtCel.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtCel.Location = new System.Drawing.Point(14, 434);
            TxtCel.Mask = "(00)00000-0000";
            TxtCel.Name = "TxtCel";
            TxtCel.Size = new System.Drawing.Size(170, 34);
            TxtCel.TabIndex = 14;
            TxtCel.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Font = new System.Drawing.Font("Segoe UI", 9F);
            label8.ForeColor = System.Drawing.Color.Silver;
            label8.Location = new System.Drawing.Point(194, 411);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(77, 20);
            label8.TabIndex = 17;
            label8.Text = "TELEFONE";
            // 
            // TxtTel
            // 
            TxtTel.BackColor = System.Drawing.Color.White;
            TxtTel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtTel.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtTel.Location = new System.Drawing.Point(196, 434);
            TxtTel.Mask = "(00)0000-0000";
            TxtTel.Name = "TxtTel";
            TxtTel.Size = new System.Drawing.Size(170, 34);
            TxtTel.TabIndex = 15;
            TxtTel.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Font = new System.Drawing.Font("Segoe UI", 9F);
            label12.ForeColor = System.Drawing.Color.Silver;
            label12.Location = new System.Drawing.Point(376, 411);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(51, 20);
            label12.TabIndex = 18;
            label12.Text = "EMAIL";
            // 
            // TxtEmail
            // 
            TxtEmail.BackColor = System.Drawing.Color.White;
            TxtEmail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtEmail.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtEmail.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtEmail.Location = new System.Drawing.Point(378, 434);
            TxtEmail.Name = "TxtEmail";
            TxtEmail.Size = new System.Drawing.Size(508, 34);
            TxtEmail.TabIndex = 16;
            // 
            // LbSecao4
            // 
            LbSecao4.AutoSize = true;
            LbSecao4.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            LbSecao4.ForeColor = System.Drawing.Color.FromArgb(110, 170, 255);
            LbSecao4.Location = new System.Drawing.Point(14, 497);
            LbSecao4.Name = "LbSecao4";
            LbSecao4.Size = new System.Drawing.Size(107, 23);
            LbSecao4.TabIndex = 19;
            LbSecao4.Text = "COMERCIAL";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Font = new System.Drawing.Font("Segoe UI", 9F);
            label13.ForeColor = System.Drawing.Color.Silver;
            label13.Location = new System.Drawing.Point(14, 519);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(45, 20);
            label13.TabIndex = 20;
            label13.Text = "ROTA";
            // 
            // CbRotas
            // 
            CbRotas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            CbRotas.Font = new System.Drawing.Font("Segoe UI", 12F);
            CbRotas.FormattingEnabled = true;
            CbRotas.Location = new System.Drawing.Point(14, 542);
            CbRotas.Name = "CbRotas";
            CbRotas.Size = new System.Drawing.Size(200, 36);
            CbRotas.TabIndex = 17;
            // 
            // label18
            // 
            label18.AutoSize = true;
            label18.Font = new System.Drawing.Font("Segoe UI", 9F);
            label18.ForeColor = System.Drawing.Color.Silver;
            label18.Location = new System.Drawing.Point(226, 519);
            label18.Name = "label18";
            label18.Size = new System.Drawing.Size(45, 20);
            label18.TabIndex = 21;
            label18.Text = "REDE";
            // 
            // CbRedes
            // 
            CbRedes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            CbRedes.Font = new System.Drawing.Font("Segoe UI", 12F);
            CbRedes.FormattingEnabled = true;
            CbRedes.Location = new System.Drawing.Point(226, 542);
            CbRedes.Name = "CbRedes";
            CbRedes.Size = new System.Drawing.Size(200, 36);
            CbRedes.TabIndex = 18;
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Font = new System.Drawing.Font("Segoe UI", 9F);
            label17.ForeColor = System.Drawing.Color.Silver;
            label17.Location = new System.Drawing.Point(438, 519);
            label17.Name = "label17";
            label17.Size = new System.Drawing.Size(106, 20);
            label17.TabIndex = 22;
            label17.Text = "EMISSOR NF-E";
            // 
            // CbEmissorNfe
            // 
            CbEmissorNfe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            CbEmissorNfe.Font = new System.Drawing.Font("Segoe UI", 12F);
            CbEmissorNfe.FormattingEnabled = true;
            CbEmissorNfe.Location = new System.Drawing.Point(438, 542);
            CbEmissorNfe.Name = "CbEmissorNfe";
            CbEmissorNfe.Size = new System.Drawing.Size(200, 36);
            CbEmissorNfe.TabIndex = 19;
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Font = new System.Drawing.Font("Segoe UI", 9F);
            label14.ForeColor = System.Drawing.Color.Silver;
            label14.Location = new System.Drawing.Point(650, 519);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(103, 20);
            label14.TabIndex = 23;
            label14.Text = "PRAZO (DIAS)";
            // 
            // UpDownPrazo
            // 
            UpDownPrazo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            UpDownPrazo.Font = new System.Drawing.Font("Segoe UI", 12F);
            UpDownPrazo.Location = new System.Drawing.Point(650, 542);
            UpDownPrazo.Maximum = new decimal(new int[] { 300, 0, 0, 0 });
            UpDownPrazo.Name = "UpDownPrazo";
            UpDownPrazo.Size = new System.Drawing.Size(110, 34);
            UpDownPrazo.TabIndex = 20;
            UpDownPrazo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            UpDownPrazo.Value = new decimal(new int[] { 30, 0, 0, 0 });
            // 
            // label19
            // 
            label19.AutoSize = true;
            label19.Font = new System.Drawing.Font("Segoe UI", 9F);
            label19.ForeColor = System.Drawing.Color.Silver;
            label19.Location = new System.Drawing.Point(772, 519);
            label19.Name = "label19";
            label19.Size = new System.Drawing.Size(101, 20);
            label19.TabIndex = 24;
            label19.Text = "DESCONTO %";
            // 
            // UpDownDesconto
            // 
            UpDownDesconto.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            UpDownDesconto.DecimalPlaces = 2;
            UpDownDesconto.Font = new System.Drawing.Font("Segoe UI", 12F);
            UpDownDesconto.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            UpDownDesconto.Location = new System.Drawing.Point(772, 542);
            UpDownDesconto.Name = "UpDownDesconto";
            UpDownDesconto.Size = new System.Drawing.Size(114, 34);
            UpDownDesconto.TabIndex = 21;
            UpDownDesconto.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label21
            // 
            label21.AutoSize = true;
            label21.Font = new System.Drawing.Font("Segoe UI", 9F);
            label21.ForeColor = System.Drawing.Color.Silver;
            label21.Location = new System.Drawing.Point(14, 587);
            label21.Name = "label21";
            label21.Size = new System.Drawing.Size(96, 20);
            label21.TabIndex = 25;
            label21.Text = "MARCAÇÕES";
            // 
            // CbKg
            // 
            CbKg.Appearance = System.Windows.Forms.Appearance.Button;
            CbKg.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            CbKg.FlatAppearance.BorderSize = 0;
            CbKg.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            CbKg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CbKg.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            CbKg.ForeColor = System.Drawing.Color.White;
            CbKg.Location = new System.Drawing.Point(12, 605);
            CbKg.Name = "CbKg";
            CbKg.Size = new System.Drawing.Size(150, 34);
            CbKg.TabIndex = 22;
            CbKg.Text = "VENDE POR KG";
            CbKg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            CbKg.UseVisualStyleBackColor = false;
            // 
            // CbFiltro1
            // 
            CbFiltro1.Appearance = System.Windows.Forms.Appearance.Button;
            CbFiltro1.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            CbFiltro1.FlatAppearance.BorderSize = 0;
            CbFiltro1.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            CbFiltro1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CbFiltro1.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            CbFiltro1.ForeColor = System.Drawing.Color.White;
            CbFiltro1.Location = new System.Drawing.Point(168, 605);
            CbFiltro1.Name = "CbFiltro1";
            CbFiltro1.Size = new System.Drawing.Size(170, 34);
            CbFiltro1.TabIndex = 23;
            CbFiltro1.Text = "FILTRO 1";
            CbFiltro1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            CbFiltro1.UseVisualStyleBackColor = false;
            // 
            // CbFiltro2
            // 
            CbFiltro2.Appearance = System.Windows.Forms.Appearance.Button;
            CbFiltro2.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            CbFiltro2.FlatAppearance.BorderSize = 0;
            CbFiltro2.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            CbFiltro2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CbFiltro2.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            CbFiltro2.ForeColor = System.Drawing.Color.White;
            CbFiltro2.Location = new System.Drawing.Point(344, 605);
            CbFiltro2.Name = "CbFiltro2";
            CbFiltro2.Size = new System.Drawing.Size(170, 34);
            CbFiltro2.TabIndex = 24;
            CbFiltro2.Text = "FILTRO 2";
            CbFiltro2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            CbFiltro2.UseVisualStyleBackColor = false;
            // 
            // CbFiltro3
            // 
            CbFiltro3.Appearance = System.Windows.Forms.Appearance.Button;
            CbFiltro3.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            CbFiltro3.FlatAppearance.BorderSize = 0;
            CbFiltro3.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            CbFiltro3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CbFiltro3.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            CbFiltro3.ForeColor = System.Drawing.Color.White;
            CbFiltro3.Location = new System.Drawing.Point(520, 605);
            CbFiltro3.Name = "CbFiltro3";
            CbFiltro3.Size = new System.Drawing.Size(170, 34);
            CbFiltro3.TabIndex = 25;
            CbFiltro3.Text = "FILTRO 3";
            CbFiltro3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            CbFiltro3.UseVisualStyleBackColor = false;
            // 
            // CbTambemForn
            // 
            CbTambemForn.Appearance = System.Windows.Forms.Appearance.Button;
            CbTambemForn.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            CbTambemForn.FlatAppearance.BorderSize = 0;
            CbTambemForn.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            CbTambemForn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            CbTambemForn.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            CbTambemForn.ForeColor = System.Drawing.Color.White;
            CbTambemForn.Location = new System.Drawing.Point(696, 605);
            CbTambemForn.Name = "CbTambemForn";
            CbTambemForn.Size = new System.Drawing.Size(190, 34);
            CbTambemForn.TabIndex = 28;
            CbTambemForn.Text = "TAMBÉM É FORNECEDOR";
            CbTambemForn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            CbTambemForn.UseVisualStyleBackColor = false;
            // 
            // BtSair
            // 
            BtSair.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtSair.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtSair.ForeColor = System.Drawing.Color.White;
            BtSair.Image = BrinoNor.Properties.Resources.Close_32;
            BtSair.Location = new System.Drawing.Point(111, 666);
            BtSair.Name = "BtSair";
            BtSair.Size = new System.Drawing.Size(231, 58);
            BtSair.TabIndex = 27;
            BtSair.Text = " RETORNAR";
            BtSair.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            BtSair.UseVisualStyleBackColor = false;
            BtSair.Click += Bt_cancelar_Click;
            // 
            // BtSalvar
            // 
            BtSalvar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtSalvar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtSalvar.ForeColor = System.Drawing.Color.White;
            BtSalvar.Image = BrinoNor.Properties.Resources.Salvar_32;
            BtSalvar.Location = new System.Drawing.Point(555, 666);
            BtSalvar.Name = "BtSalvar";
            BtSalvar.Size = new System.Drawing.Size(231, 58);
            BtSalvar.TabIndex = 26;
            BtSalvar.Text = " SALVAR";
            BtSalvar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += Bt_salvar_Click;
            // 
            // DgvCidades
            // 
            DgvCidades.AllowUserToAddRows = false;
            DgvCidades.AllowUserToDeleteRows = false;
            DgvCidades.AllowUserToResizeColumns = false;
            DgvCidades.AllowUserToResizeRows = false;
            DgvCidades.BackgroundColor = System.Drawing.Color.White;
            DgvCidades.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvCidades.ColumnHeadersVisible = false;
            DgvCidades.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { dataGridViewTextBoxColumn1, Nome, Uf });
            DgvCidades.GridColor = System.Drawing.Color.Gainsboro;
            DgvCidades.Location = new System.Drawing.Point(12, 296);
            DgvCidades.MultiSelect = false;
            DgvCidades.Name = "DgvCidades";
            DgvCidades.ReadOnly = true;
            DgvCidades.RowHeadersVisible = false;
            DgvCidades.RowHeadersWidth = 45;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 11F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(30, 110, 200);
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.White;
            DgvCidades.RowsDefaultCellStyle = dataGridViewCellStyle1;
            DgvCidades.ScrollBars = System.Windows.Forms.ScrollBars.None;
            DgvCidades.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            DgvCidades.ShowCellErrors = false;
            DgvCidades.ShowCellToolTips = false;
            DgvCidades.ShowEditingIcon = false;
            DgvCidades.ShowRowErrors = false;
            DgvCidades.Size = new System.Drawing.Size(330, 0);
            DgvCidades.TabIndex = 30;
            DgvCidades.Visible = false;
            DgvCidades.CellClick += DgvCidades_CellClick;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.HeaderText = "Codigo";
            dataGridViewTextBoxColumn1.MaxInputLength = 32;
            dataGridViewTextBoxColumn1.MinimumWidth = 6;
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn1.Visible = false;
            dataGridViewTextBoxColumn1.Width = 60;
            // 
            // Nome
            // 
            Nome.HeaderText = "Nome";
            Nome.MaxInputLength = 128;
            Nome.MinimumWidth = 6;
            Nome.Name = "Nome";
            Nome.ReadOnly = true;
            Nome.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Nome.Width = 270;
            // 
            // Uf
            // 
            Uf.HeaderText = "Uf";
            Uf.MaxInputLength = 2;
            Uf.MinimumWidth = 6;
            Uf.Name = "Uf";
            Uf.ReadOnly = true;
            Uf.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Uf.Width = 56;
            // 
            // Cadastro
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            ClientSize = new System.Drawing.Size(904, 747);
            Controls.Add(panel1);
            Font = new System.Drawing.Font("Segoe UI", 10F);
            ForeColor = System.Drawing.Color.White;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Cadastro";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Load += Cadastro_Load;
            KeyDown += Editar_Cadastrar_Clientes_KeyDown;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)UpDownPrazo).EndInit();
            ((System.ComponentModel.ISupportInitialize)UpDownDesconto).EndInit();
            ((System.ComponentModel.ISupportInitialize)DgvCidades).EndInit();
            ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label LbSecao1;
        private System.Windows.Forms.Label label20;
        public System.Windows.Forms.MaskedTextBox TxtCpf;
        public System.Windows.Forms.CheckBox CbPessoaFisica;
        public System.Windows.Forms.Button BtConsultar;
        private System.Windows.Forms.Label label10;
        public System.Windows.Forms.TextBox TxtIncrissaoEstadual;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox TxtNome;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox TxtApelido;
        private System.Windows.Forms.Label LbSecao2;
        private System.Windows.Forms.Label label5;
        public System.Windows.Forms.TextBox TxtCidade;
        private System.Windows.Forms.Label label11;
        public System.Windows.Forms.ComboBox CbUf;
        private System.Windows.Forms.Label label16;
        public System.Windows.Forms.TextBox TxtCodMun;
        private System.Windows.Forms.Label label7;
        public System.Windows.Forms.MaskedTextBox TxtCep;
        private System.Windows.Forms.Label label15;
        public System.Windows.Forms.TextBox TxtNumero;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.TextBox TxtBairro;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox TxtEnder;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.TextBox TxtCompl;
        private System.Windows.Forms.Label LbSecao3;
        private System.Windows.Forms.Label label9;
        public System.Windows.Forms.MaskedTextBox TxtCel;
        private System.Windows.Forms.Label label8;
        public System.Windows.Forms.MaskedTextBox TxtTel;
        private System.Windows.Forms.Label label12;
        public System.Windows.Forms.TextBox TxtEmail;
        private System.Windows.Forms.Label LbSecao4;
        private System.Windows.Forms.Label label13;
        public System.Windows.Forms.ComboBox CbRotas;
        private System.Windows.Forms.Label label18;
        public System.Windows.Forms.ComboBox CbRedes;
        private System.Windows.Forms.Label label17;
        public System.Windows.Forms.ComboBox CbEmissorNfe;
        private System.Windows.Forms.Label label14;
        public System.Windows.Forms.NumericUpDown UpDownPrazo;
        private System.Windows.Forms.Label label19;
        public System.Windows.Forms.NumericUpDown UpDownDesconto;
        private System.Windows.Forms.Label label21;
        public System.Windows.Forms.CheckBox CbKg;
        public System.Windows.Forms.CheckBox CbFiltro1;
        public System.Windows.Forms.CheckBox CbFiltro2;
        public System.Windows.Forms.CheckBox CbFiltro3;
        public System.Windows.Forms.CheckBox CbTambemForn;
        private System.Windows.Forms.Button BtSair;
        private System.Windows.Forms.Button BtSalvar;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Nome;
        private System.Windows.Forms.DataGridViewTextBoxColumn Uf;
        private System.Windows.Forms.DataGridView DgvCidades;
    }
}
