namespace BrinoNor.Conf;

partial class Visualização
{
	private System.ComponentModel.IContainer components = null;

	private System.Windows.Forms.Panel panel1;
	private System.Windows.Forms.Label LbTitulo, LbSub;
	private System.Windows.Forms.Label label1, label9, label17, label2, label18, label11, label23, label8, label22, label19, label21, label20, label16, label10, label12, label4, label3, label15, label24, label25, label5, LbPrevia;
	private System.Windows.Forms.TextBox TxtNome, TxtLgdr, TxtMsgSuperior, TxtBairro, TxtMostarFrente_1, TxtMostarFrente_2, TxtMostarFrente_3, TxtMunicipio, TxtEmail, TxtCaminhoLogo, TxtMsgInferior;
	private System.Windows.Forms.MaskedTextBox TxtCel_1, TxtCel_2, TxtCel_3;
	private System.Windows.Forms.NumericUpDown UpDonwNome, UpDownLimiteLogo, UpDownClientes, UpDonwCabeçario, UpDonwLarguraPapel, UpDownMaxProdTermica;
	private System.Windows.Forms.ComboBox CbUf;
	private System.Windows.Forms.Panel PanelTipo;
	private System.Windows.Forms.RadioButton RbLogoNome, RbLogo, RbNome;
	private System.Windows.Forms.Button BtCaminhoLogo, BtTirarLogo, BtCanelar, BtSalvar;
	private System.Windows.Forms.PictureBox PicPrevia;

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
		panel1 = new Panel();
		LbTitulo = new Label();
		LbSub = new Label();
		label1 = new Label();
		TxtNome = new TextBox();
		label9 = new Label();
		UpDonwNome = new NumericUpDown();
		label17 = new Label();
		TxtLgdr = new TextBox();
		label2 = new Label();
		TxtMsgSuperior = new TextBox();
		label18 = new Label();
		TxtBairro = new TextBox();
		label11 = new Label();
		TxtCel_1 = new MaskedTextBox();
		label23 = new Label();
		TxtMostarFrente_1 = new TextBox();
		label8 = new Label();
		TxtCel_2 = new MaskedTextBox();
		TxtMostarFrente_2 = new TextBox();
		label22 = new Label();
		TxtCel_3 = new MaskedTextBox();
		TxtMostarFrente_3 = new TextBox();
		label19 = new Label();
		TxtMunicipio = new TextBox();
		label21 = new Label();
		CbUf = new ComboBox();
		label20 = new Label();
		TxtEmail = new TextBox();
		label16 = new Label();
		PanelTipo = new Panel();
		RbLogoNome = new RadioButton();
		RbLogo = new RadioButton();
		RbNome = new RadioButton();
		label10 = new Label();
		TxtCaminhoLogo = new TextBox();
		BtCaminhoLogo = new Button();
		BtTirarLogo = new Button();
		label12 = new Label();
		UpDownLimiteLogo = new NumericUpDown();
		label4 = new Label();
		UpDownClientes = new NumericUpDown();
		label3 = new Label();
		UpDonwCabeçario = new NumericUpDown();
		label15 = new Label();
		UpDonwLarguraPapel = new NumericUpDown();
		label24 = new Label();
		UpDownMaxProdTermica = new NumericUpDown();
		label25 = new Label();
		TxtMsgInferior = new TextBox();
		BtCanelar = new Button();
		BtSalvar = new Button();
		label5 = new Label();
		LbPrevia = new Label();
		PicPrevia = new PictureBox();
		panel1.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)UpDonwNome).BeginInit();
		PanelTipo.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)UpDownLimiteLogo).BeginInit();
		((System.ComponentModel.ISupportInitialize)UpDownClientes).BeginInit();
		((System.ComponentModel.ISupportInitialize)UpDonwCabeçario).BeginInit();
		((System.ComponentModel.ISupportInitialize)UpDonwLarguraPapel).BeginInit();
		((System.ComponentModel.ISupportInitialize)UpDownMaxProdTermica).BeginInit();
		((System.ComponentModel.ISupportInitialize)PicPrevia).BeginInit();
		SuspendLayout();
		//
		// panel1
		//
		panel1.BackColor = Color.FromArgb(28, 28, 28);
		panel1.Controls.Add(LbTitulo);
		panel1.Controls.Add(LbSub);
		panel1.Controls.Add(label1);
		panel1.Controls.Add(TxtNome);
		panel1.Controls.Add(label9);
		panel1.Controls.Add(UpDonwNome);
		panel1.Controls.Add(label17);
		panel1.Controls.Add(TxtLgdr);
		panel1.Controls.Add(label2);
		panel1.Controls.Add(TxtMsgSuperior);
		panel1.Controls.Add(label18);
		panel1.Controls.Add(TxtBairro);
		panel1.Controls.Add(label11);
		panel1.Controls.Add(TxtCel_1);
		panel1.Controls.Add(label23);
		panel1.Controls.Add(TxtMostarFrente_1);
		panel1.Controls.Add(label8);
		panel1.Controls.Add(TxtCel_2);
		panel1.Controls.Add(TxtMostarFrente_2);
		panel1.Controls.Add(label22);
		panel1.Controls.Add(TxtCel_3);
		panel1.Controls.Add(TxtMostarFrente_3);
		panel1.Controls.Add(label19);
		panel1.Controls.Add(TxtMunicipio);
		panel1.Controls.Add(label21);
		panel1.Controls.Add(CbUf);
		panel1.Controls.Add(label20);
		panel1.Controls.Add(TxtEmail);
		panel1.Controls.Add(label16);
		panel1.Controls.Add(PanelTipo);
		panel1.Controls.Add(label10);
		panel1.Controls.Add(TxtCaminhoLogo);
		panel1.Controls.Add(BtCaminhoLogo);
		panel1.Controls.Add(BtTirarLogo);
		panel1.Controls.Add(label12);
		panel1.Controls.Add(UpDownLimiteLogo);
		panel1.Controls.Add(label4);
		panel1.Controls.Add(UpDownClientes);
		panel1.Controls.Add(label3);
		panel1.Controls.Add(UpDonwCabeçario);
		panel1.Controls.Add(label15);
		panel1.Controls.Add(UpDonwLarguraPapel);
		panel1.Controls.Add(label24);
		panel1.Controls.Add(UpDownMaxProdTermica);
		panel1.Controls.Add(label25);
		panel1.Controls.Add(TxtMsgInferior);
		panel1.Controls.Add(BtCanelar);
		panel1.Controls.Add(BtSalvar);
		panel1.Controls.Add(label5);
		panel1.Controls.Add(LbPrevia);
		panel1.Controls.Add(PicPrevia);
		panel1.Location = new Point(2, 2);
		panel1.Name = "panel1";
		panel1.Size = new Size(1160, 700);
		panel1.TabIndex = 0;
		//
		// LbTitulo
		//
		LbTitulo.AutoSize = true;
		LbTitulo.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
		LbTitulo.ForeColor = Color.White;
		LbTitulo.Location = new Point(14, 10);
		LbTitulo.Name = "LbTitulo";
		LbTitulo.Size = new Size(268, 32);
		LbTitulo.TabIndex = 0;
		LbTitulo.Text = "CONFIGURAR PÁGINA";
		//
		// LbSub
		//
		LbSub.AutoSize = true;
		LbSub.Font = new Font("Segoe UI", 9.5F);
		LbSub.ForeColor = Color.Gray;
		LbSub.Location = new Point(16, 44);
		LbSub.Name = "LbSub";
		LbSub.Size = new Size(0, 21);
		LbSub.TabIndex = 1;
		//
		// label1
		//
		label1.AutoSize = true;
		label1.Font = new Font("Segoe UI", 9F);
		label1.ForeColor = Color.Silver;
		label1.Location = new Point(16, 71);
		label1.Name = "label1";
		label1.Size = new Size(145, 20);
		label1.TabIndex = 2;
		label1.Text = "NOME DA EMPRESA";
		//
		// TxtNome
		//
		TxtNome.BackColor = Color.White;
		TxtNome.BorderStyle = BorderStyle.FixedSingle;
		TxtNome.CharacterCasing = CharacterCasing.Upper;
		TxtNome.Font = new Font("Segoe UI", 12F);
		TxtNome.Location = new Point(14, 94);
		TxtNome.Name = "TxtNome";
		TxtNome.Size = new Size(262, 34);
		TxtNome.TabIndex = 0;
		//
		// label9
		//
		label9.AutoSize = true;
		label9.Font = new Font("Segoe UI", 9F);
		label9.ForeColor = Color.Silver;
		label9.Location = new Point(284, 71);
		label9.Name = "label9";
		label9.Size = new Size(54, 20);
		label9.TabIndex = 3;
		label9.Text = "FONTE";
		//
		// UpDonwNome
		//
		UpDonwNome.BackColor = Color.White;
		UpDonwNome.Font = new Font("Segoe UI", 12F);
		UpDonwNome.Location = new Point(282, 94);
		UpDonwNome.Maximum = new decimal(new int[] { 20, 0, 0, 0 });
		UpDonwNome.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
		UpDonwNome.Name = "UpDonwNome";
		UpDonwNome.Size = new Size(72, 34);
		UpDonwNome.TabIndex = 1;
		UpDonwNome.TextAlign = HorizontalAlignment.Center;
		UpDonwNome.Value = new decimal(new int[] { 16, 0, 0, 0 });
		//
		// label17
		//
		label17.AutoSize = true;
		label17.Font = new Font("Segoe UI", 9F);
		label17.ForeColor = Color.Silver;
		label17.Location = new Point(372, 71);
		label17.Name = "label17";
		label17.Size = new Size(84, 20);
		label17.TabIndex = 4;
		label17.Text = "ENDEREÇO";
		//
		// TxtLgdr
		//
		TxtLgdr.BackColor = Color.White;
		TxtLgdr.BorderStyle = BorderStyle.FixedSingle;
		TxtLgdr.CharacterCasing = CharacterCasing.Upper;
		TxtLgdr.Font = new Font("Segoe UI", 12F);
		TxtLgdr.Location = new Point(370, 94);
		TxtLgdr.Name = "TxtLgdr";
		TxtLgdr.Size = new Size(340, 34);
		TxtLgdr.TabIndex = 10;
		//
		// label2
		//
		label2.AutoSize = true;
		label2.Font = new Font("Segoe UI", 9F);
		label2.ForeColor = Color.Silver;
		label2.Location = new Point(14, 133);
		label2.Name = "label2";
		label2.Size = new Size(350, 20);
		label2.TabIndex = 11;
		label2.Text = "MENSAGEM SUPERIOR (SOB OS CONTATOS)";
		//
		// TxtMsgSuperior
		//
		TxtMsgSuperior.BackColor = Color.White;
		TxtMsgSuperior.BorderStyle = BorderStyle.FixedSingle;
		TxtMsgSuperior.CharacterCasing = CharacterCasing.Upper;
		TxtMsgSuperior.Font = new Font("Segoe UI", 12F);
		TxtMsgSuperior.Location = new Point(14, 156);
		TxtMsgSuperior.Name = "TxtMsgSuperior";
		TxtMsgSuperior.Size = new Size(340, 34);
		TxtMsgSuperior.TabIndex = 2;
		//
		// label18
		//
		label18.AutoSize = true;
		label18.Font = new Font("Segoe UI", 9F);
		label18.ForeColor = Color.Silver;
		label18.Location = new Point(370, 133);
		label18.Name = "label18";
		label18.Size = new Size(61, 20);
		label18.TabIndex = 12;
		label18.Text = "BAIRRO";
		//
		// TxtBairro
		//
		TxtBairro.BackColor = Color.White;
		TxtBairro.BorderStyle = BorderStyle.FixedSingle;
		TxtBairro.CharacterCasing = CharacterCasing.Upper;
		TxtBairro.Font = new Font("Segoe UI", 12F);
		TxtBairro.Location = new Point(370, 156);
		TxtBairro.Name = "TxtBairro";
		TxtBairro.Size = new Size(340, 34);
		TxtBairro.TabIndex = 11;
		//
		// label11
		//
		label11.AutoSize = true;
		label11.Font = new Font("Segoe UI", 9F);
		label11.ForeColor = Color.Silver;
		label11.Location = new Point(14, 195);
		label11.Name = "label11";
		label11.Size = new Size(81, 20);
		label11.TabIndex = 13;
		label11.Text = "CELULAR 1";
		//
		// TxtCel_1
		//
		TxtCel_1.BackColor = Color.White;
		TxtCel_1.BorderStyle = BorderStyle.FixedSingle;
		TxtCel_1.Font = new Font("Segoe UI", 12F);
		TxtCel_1.Location = new Point(14, 218);
		TxtCel_1.Mask = "(00)00000-0000";
		TxtCel_1.Name = "TxtCel_1";
		TxtCel_1.Size = new Size(150, 34);
		TxtCel_1.TabIndex = 3;
		//
		// label23
		//
		label23.AutoSize = true;
		label23.Font = new Font("Segoe UI", 9F);
		label23.ForeColor = Color.Silver;
		label23.Location = new Point(117, 195);
		label23.Name = "label23";
		label23.Size = new Size(237, 20);
		label23.TabIndex = 14;
		label23.Text = "TEXTO AO LADO (EX.: WHATSAPP)";
		//
		// TxtMostarFrente_1
		//
		TxtMostarFrente_1.BackColor = Color.White;
		TxtMostarFrente_1.BorderStyle = BorderStyle.FixedSingle;
		TxtMostarFrente_1.CharacterCasing = CharacterCasing.Upper;
		TxtMostarFrente_1.Font = new Font("Segoe UI", 12F);
		TxtMostarFrente_1.Location = new Point(170, 218);
		TxtMostarFrente_1.Name = "TxtMostarFrente_1";
		TxtMostarFrente_1.Size = new Size(184, 34);
		TxtMostarFrente_1.TabIndex = 4;
		//
		// label8
		//
		label8.AutoSize = true;
		label8.Font = new Font("Segoe UI", 9F);
		label8.ForeColor = Color.Silver;
		label8.Location = new Point(16, 257);
		label8.Name = "label8";
		label8.Size = new Size(81, 20);
		label8.TabIndex = 15;
		label8.Text = "CELULAR 2";
		//
		// TxtCel_2
		//
		TxtCel_2.BackColor = Color.White;
		TxtCel_2.BorderStyle = BorderStyle.FixedSingle;
		TxtCel_2.Font = new Font("Segoe UI", 12F);
		TxtCel_2.Location = new Point(14, 280);
		TxtCel_2.Mask = "(00)00000-0000";
		TxtCel_2.Name = "TxtCel_2";
		TxtCel_2.Size = new Size(150, 34);
		TxtCel_2.TabIndex = 5;
		//
		// TxtMostarFrente_2
		//
		TxtMostarFrente_2.BackColor = Color.White;
		TxtMostarFrente_2.BorderStyle = BorderStyle.FixedSingle;
		TxtMostarFrente_2.CharacterCasing = CharacterCasing.Upper;
		TxtMostarFrente_2.Font = new Font("Segoe UI", 12F);
		TxtMostarFrente_2.Location = new Point(170, 280);
		TxtMostarFrente_2.Name = "TxtMostarFrente_2";
		TxtMostarFrente_2.Size = new Size(184, 34);
		TxtMostarFrente_2.TabIndex = 6;
		//
		// label22
		//
		label22.AutoSize = true;
		label22.Font = new Font("Segoe UI", 9F);
		label22.ForeColor = Color.Silver;
		label22.Location = new Point(16, 319);
		label22.Name = "label22";
		label22.Size = new Size(81, 20);
		label22.TabIndex = 16;
		label22.Text = "CELULAR 3";
		//
		// TxtCel_3
		//
		TxtCel_3.BackColor = Color.White;
		TxtCel_3.BorderStyle = BorderStyle.FixedSingle;
		TxtCel_3.Font = new Font("Segoe UI", 12F);
		TxtCel_3.Location = new Point(14, 342);
		TxtCel_3.Mask = "(00)00000-0000";
		TxtCel_3.Name = "TxtCel_3";
		TxtCel_3.Size = new Size(150, 34);
		TxtCel_3.TabIndex = 7;
		//
		// TxtMostarFrente_3
		//
		TxtMostarFrente_3.BackColor = Color.White;
		TxtMostarFrente_3.BorderStyle = BorderStyle.FixedSingle;
		TxtMostarFrente_3.CharacterCasing = CharacterCasing.Upper;
		TxtMostarFrente_3.Font = new Font("Segoe UI", 12F);
		TxtMostarFrente_3.Location = new Point(170, 342);
		TxtMostarFrente_3.Name = "TxtMostarFrente_3";
		TxtMostarFrente_3.Size = new Size(184, 34);
		TxtMostarFrente_3.TabIndex = 8;
		//
		// label19
		//
		label19.AutoSize = true;
		label19.Font = new Font("Segoe UI", 9F);
		label19.ForeColor = Color.Silver;
		label19.Location = new Point(370, 195);
		label19.Name = "label19";
		label19.Size = new Size(83, 20);
		label19.TabIndex = 17;
		label19.Text = "MUNICÍPIO";
		//
		// TxtMunicipio
		//
		TxtMunicipio.BackColor = Color.White;
		TxtMunicipio.BorderStyle = BorderStyle.FixedSingle;
		TxtMunicipio.CharacterCasing = CharacterCasing.Upper;
		TxtMunicipio.Font = new Font("Segoe UI", 12F);
		TxtMunicipio.Location = new Point(370, 218);
		TxtMunicipio.Name = "TxtMunicipio";
		TxtMunicipio.Size = new Size(250, 34);
		TxtMunicipio.TabIndex = 12;
		//
		// label21
		//
		label21.AutoSize = true;
		label21.Font = new Font("Segoe UI", 9F);
		label21.ForeColor = Color.Silver;
		label21.Location = new Point(630, 195);
		label21.Name = "label21";
		label21.Size = new Size(26, 20);
		label21.TabIndex = 18;
		label21.Text = "UF";
		//
		// CbUf
		//
		CbUf.DropDownStyle = ComboBoxStyle.DropDownList;
		CbUf.Font = new Font("Segoe UI", 12F);
		CbUf.FormattingEnabled = true;
		CbUf.Location = new Point(630, 218);
		CbUf.Name = "CbUf";
		CbUf.Size = new Size(80, 36);
		CbUf.TabIndex = 13;
		//
		// label20
		//
		label20.AutoSize = true;
		label20.Font = new Font("Segoe UI", 9F);
		label20.ForeColor = Color.Silver;
		label20.Location = new Point(372, 257);
		label20.Name = "label20";
		label20.Size = new Size(51, 20);
		label20.TabIndex = 19;
		label20.Text = "EMAIL";
		//
		// TxtEmail
		//
		TxtEmail.BackColor = Color.White;
		TxtEmail.BorderStyle = BorderStyle.FixedSingle;
		TxtEmail.CharacterCasing = CharacterCasing.Upper;
		TxtEmail.Font = new Font("Segoe UI", 12F);
		TxtEmail.Location = new Point(370, 280);
		TxtEmail.Name = "TxtEmail";
		TxtEmail.Size = new Size(340, 34);
		TxtEmail.TabIndex = 14;
		//
		// label16
		//
		label16.AutoSize = true;
		label16.Font = new Font("Segoe UI", 9F);
		label16.ForeColor = Color.Silver;
		label16.Location = new Point(372, 319);
		label16.Name = "label16";
		label16.Size = new Size(151, 20);
		label16.TabIndex = 20;
		label16.Text = "TIPO DE CABEÇALHO";
		//
		// PanelTipo
		//
		PanelTipo.Controls.Add(RbLogoNome);
		PanelTipo.Controls.Add(RbLogo);
		PanelTipo.Controls.Add(RbNome);
		PanelTipo.Location = new Point(370, 342);
		PanelTipo.Name = "PanelTipo";
		PanelTipo.Size = new Size(340, 40);
		PanelTipo.TabIndex = 15;
		//
		// RbLogoNome
		//
		RbLogoNome.Appearance = Appearance.Button;
		RbLogoNome.BackColor = Color.FromArgb(45, 45, 48);
		RbLogoNome.FlatAppearance.BorderSize = 0;
		RbLogoNome.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
		RbLogoNome.FlatStyle = FlatStyle.Flat;
		RbLogoNome.Font = new Font("Segoe UI", 7.8F, FontStyle.Bold, GraphicsUnit.Point, 0);
		RbLogoNome.ForeColor = Color.White;
		RbLogoNome.Location = new Point(0, 2);
		RbLogoNome.Name = "RbLogoNome";
		RbLogoNome.Size = new Size(124, 36);
		RbLogoNome.TabIndex = 0;
		RbLogoNome.Text = "LOGO + NOME";
		RbLogoNome.TextAlign = ContentAlignment.MiddleCenter;
		RbLogoNome.UseVisualStyleBackColor = false;
		//
		// RbLogo
		//
		RbLogo.Appearance = Appearance.Button;
		RbLogo.BackColor = Color.FromArgb(45, 45, 48);
		RbLogo.FlatAppearance.BorderSize = 0;
		RbLogo.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
		RbLogo.FlatStyle = FlatStyle.Flat;
		RbLogo.Font = new Font("Segoe UI", 7.8F, FontStyle.Bold);
		RbLogo.ForeColor = Color.White;
		RbLogo.Location = new Point(128, 2);
		RbLogo.Name = "RbLogo";
		RbLogo.Size = new Size(100, 36);
		RbLogo.TabIndex = 1;
		RbLogo.Text = "LOGO";
		RbLogo.TextAlign = ContentAlignment.MiddleCenter;
		RbLogo.UseVisualStyleBackColor = false;
		//
		// RbNome
		//
		RbNome.Appearance = Appearance.Button;
		RbNome.BackColor = Color.FromArgb(45, 45, 48);
		RbNome.FlatAppearance.BorderSize = 0;
		RbNome.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
		RbNome.FlatStyle = FlatStyle.Flat;
		RbNome.Font = new Font("Segoe UI", 7.8F, FontStyle.Bold);
		RbNome.ForeColor = Color.White;
		RbNome.Location = new Point(232, 2);
		RbNome.Name = "RbNome";
		RbNome.Size = new Size(108, 36);
		RbNome.TabIndex = 2;
		RbNome.Text = "NOME";
		RbNome.TextAlign = ContentAlignment.MiddleCenter;
		RbNome.UseVisualStyleBackColor = false;
		//
		// label10
		//
		label10.AutoSize = true;
		label10.Font = new Font("Segoe UI", 9F);
		label10.ForeColor = Color.Silver;
		label10.Location = new Point(14, 381);
		label10.Name = "label10";
		label10.Size = new Size(47, 20);
		label10.TabIndex = 21;
		label10.Text = "LOGO";
		//
		// TxtCaminhoLogo
		//
		TxtCaminhoLogo.BackColor = Color.White;
		TxtCaminhoLogo.BorderStyle = BorderStyle.FixedSingle;
		TxtCaminhoLogo.Font = new Font("Segoe UI", 9F);
		TxtCaminhoLogo.Location = new Point(14, 404);
		TxtCaminhoLogo.Name = "TxtCaminhoLogo";
		TxtCaminhoLogo.ReadOnly = true;
		TxtCaminhoLogo.Size = new Size(250, 27);
		TxtCaminhoLogo.TabIndex = 9;
		TxtCaminhoLogo.TabStop = false;
		//
		// BtCaminhoLogo
		//
		BtCaminhoLogo.FlatStyle = FlatStyle.Flat;
		BtCaminhoLogo.ForeColor = Color.White;
		BtCaminhoLogo.Location = new Point(270, 404);
		BtCaminhoLogo.Name = "BtCaminhoLogo";
		BtCaminhoLogo.Size = new Size(40, 34);
		BtCaminhoLogo.TabIndex = 16;
		BtCaminhoLogo.Text = "...";
		BtCaminhoLogo.UseVisualStyleBackColor = false;
		BtCaminhoLogo.Click += BtCaminhoLogo_Click;
		//
		// BtTirarLogo
		//
		BtTirarLogo.FlatStyle = FlatStyle.Flat;
		BtTirarLogo.ForeColor = Color.White;
		BtTirarLogo.Location = new Point(314, 404);
		BtTirarLogo.Name = "BtTirarLogo";
		BtTirarLogo.Size = new Size(40, 34);
		BtTirarLogo.TabIndex = 17;
		BtTirarLogo.Text = "X";
		BtTirarLogo.UseVisualStyleBackColor = false;
		BtTirarLogo.Click += BtTirarLogo_Click;
		//
		// label12
		//
		label12.AutoSize = true;
		label12.Font = new Font("Segoe UI", 9F);
		label12.ForeColor = Color.Silver;
		label12.Location = new Point(408, 441);
		label12.Name = "label12";
		label12.Size = new Size(150, 20);
		label12.TabIndex = 22;
		label12.Text = "TAMANHO DO LOGO";
		//
		// UpDownLimiteLogo
		//
		UpDownLimiteLogo.BackColor = Color.White;
		UpDownLimiteLogo.Font = new Font("Segoe UI", 12F);
		UpDownLimiteLogo.Increment = new decimal(new int[] { 5, 0, 0, 0 });
		UpDownLimiteLogo.Location = new Point(434, 464);
		UpDownLimiteLogo.Maximum = new decimal(new int[] { 150, 0, 0, 0 });
		UpDownLimiteLogo.Minimum = new decimal(new int[] { 30, 0, 0, 0 });
		UpDownLimiteLogo.Name = "UpDownLimiteLogo";
		UpDownLimiteLogo.Size = new Size(100, 34);
		UpDownLimiteLogo.TabIndex = 18;
		UpDownLimiteLogo.TextAlign = HorizontalAlignment.Center;
		UpDownLimiteLogo.Value = new decimal(new int[] { 100, 0, 0, 0 });
		//
		// label4
		//
		label4.AutoSize = true;
		label4.Font = new Font("Segoe UI", 9F);
		label4.ForeColor = Color.Silver;
		label4.Location = new Point(381, 381);
		label4.Name = "label4";
		label4.Size = new Size(113, 20);
		label4.TabIndex = 23;
		label4.Text = "FONTE CLIENTE";
		//
		// UpDownClientes
		//
		UpDownClientes.BackColor = Color.White;
		UpDownClientes.Font = new Font("Segoe UI", 12F);
		UpDownClientes.Location = new Point(391, 404);
		UpDownClientes.Maximum = new decimal(new int[] { 12, 0, 0, 0 });
		UpDownClientes.Minimum = new decimal(new int[] { 8, 0, 0, 0 });
		UpDownClientes.Name = "UpDownClientes";
		UpDownClientes.Size = new Size(100, 34);
		UpDownClientes.TabIndex = 19;
		UpDownClientes.TextAlign = HorizontalAlignment.Center;
		UpDownClientes.Value = new decimal(new int[] { 10, 0, 0, 0 });
		//
		// label3
		//
		label3.AutoSize = true;
		label3.Font = new Font("Segoe UI", 9F);
		label3.ForeColor = Color.Silver;
		label3.Location = new Point(588, 381);
		label3.Name = "label3";
		label3.Size = new Size(142, 20);
		label3.TabIndex = 24;
		label3.Text = "FONTE CABEÇALHO";
		//
		// UpDonwCabeçario
		//
		UpDonwCabeçario.BackColor = Color.White;
		UpDonwCabeçario.Font = new Font("Segoe UI", 12F);
		UpDonwCabeçario.Location = new Point(598, 404);
		UpDonwCabeçario.Maximum = new decimal(new int[] { 12, 0, 0, 0 });
		UpDonwCabeçario.Minimum = new decimal(new int[] { 8, 0, 0, 0 });
		UpDonwCabeçario.Name = "UpDonwCabeçario";
		UpDonwCabeçario.Size = new Size(112, 34);
		UpDonwCabeçario.TabIndex = 20;
		UpDonwCabeçario.TextAlign = HorizontalAlignment.Center;
		UpDonwCabeçario.Value = new decimal(new int[] { 9, 0, 0, 0 });
		//
		// label15
		//
		label15.AutoSize = true;
		label15.Font = new Font("Segoe UI", 9F);
		label15.ForeColor = Color.Silver;
		label15.Location = new Point(14, 443);
		label15.Name = "label15";
		label15.Size = new Size(166, 20);
		label15.TabIndex = 25;
		label15.Text = "LARGURA DO PAPEL A4";
		//
		// UpDonwLarguraPapel
		//
		UpDonwLarguraPapel.BackColor = Color.White;
		UpDonwLarguraPapel.Font = new Font("Segoe UI", 12F);
		UpDonwLarguraPapel.Increment = new decimal(new int[] { 10, 0, 0, 0 });
		UpDonwLarguraPapel.Location = new Point(14, 466);
		UpDonwLarguraPapel.Maximum = new decimal(new int[] { 780, 0, 0, 0 });
		UpDonwLarguraPapel.Minimum = new decimal(new int[] { 500, 0, 0, 0 });
		UpDonwLarguraPapel.Name = "UpDonwLarguraPapel";
		UpDonwLarguraPapel.Size = new Size(140, 34);
		UpDonwLarguraPapel.TabIndex = 21;
		UpDonwLarguraPapel.TextAlign = HorizontalAlignment.Center;
		UpDonwLarguraPapel.Value = new decimal(new int[] { 780, 0, 0, 0 });
		//
		// label24
		//
		label24.AutoSize = true;
		label24.Font = new Font("Segoe UI", 9F);
		label24.ForeColor = Color.Silver;
		label24.Location = new Point(186, 443);
		label24.Name = "label24";
		label24.Size = new Size(198, 20);
		label24.TabIndex = 26;
		label24.Text = "MÁX. PRODUTOS (TÉRMICA)";
		//
		// UpDownMaxProdTermica
		//
		UpDownMaxProdTermica.BackColor = Color.White;
		UpDownMaxProdTermica.Font = new Font("Segoe UI", 12F);
		UpDownMaxProdTermica.Location = new Point(186, 466);
		UpDownMaxProdTermica.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
		UpDownMaxProdTermica.Minimum = new decimal(new int[] { 30, 0, 0, 0 });
		UpDownMaxProdTermica.Name = "UpDownMaxProdTermica";
		UpDownMaxProdTermica.Size = new Size(140, 34);
		UpDownMaxProdTermica.TabIndex = 22;
		UpDownMaxProdTermica.TextAlign = HorizontalAlignment.Center;
		UpDownMaxProdTermica.Value = new decimal(new int[] { 70, 0, 0, 0 });
		//
		// label25
		//
		label25.AutoSize = true;
		label25.Font = new Font("Segoe UI", 9F);
		label25.ForeColor = Color.Silver;
		label25.Location = new Point(14, 505);
		label25.Name = "label25";
		label25.Size = new Size(228, 20);
		label25.TabIndex = 27;
		label25.Text = "MENSAGEM INFERIOR (RODAPÉ)";
		//
		// TxtMsgInferior
		//
		TxtMsgInferior.BackColor = Color.White;
		TxtMsgInferior.BorderStyle = BorderStyle.FixedSingle;
		TxtMsgInferior.CharacterCasing = CharacterCasing.Upper;
		TxtMsgInferior.Font = new Font("Segoe UI", 11F);
		TxtMsgInferior.Location = new Point(14, 528);
		TxtMsgInferior.MaxLength = 255;
		TxtMsgInferior.Multiline = true;
		TxtMsgInferior.Name = "TxtMsgInferior";
		TxtMsgInferior.ScrollBars = ScrollBars.Vertical;
		TxtMsgInferior.Size = new Size(696, 92);
		TxtMsgInferior.TabIndex = 23;
		//
		// BtCanelar
		//
		BtCanelar.FlatStyle = FlatStyle.Flat;
		BtCanelar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
		BtCanelar.ForeColor = Color.White;
		BtCanelar.Image = Properties.Resources.Close_32;
		BtCanelar.Location = new Point(14, 638);
		BtCanelar.Name = "BtCanelar";
		BtCanelar.Size = new Size(166, 44);
		BtCanelar.TabIndex = 24;
		BtCanelar.Text = " SAIR";
		BtCanelar.TextImageRelation = TextImageRelation.ImageBeforeText;
		BtCanelar.UseVisualStyleBackColor = false;
		BtCanelar.Click += BtCanelar_Click;
		//
		// BtSalvar
		//
		BtSalvar.FlatStyle = FlatStyle.Flat;
		BtSalvar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
		BtSalvar.ForeColor = Color.White;
		BtSalvar.Image = Properties.Resources.Salvar_32;
		BtSalvar.Location = new Point(537, 638);
		BtSalvar.Name = "BtSalvar";
		BtSalvar.Size = new Size(173, 44);
		BtSalvar.TabIndex = 25;
		BtSalvar.Text = " SALVAR";
		BtSalvar.TextImageRelation = TextImageRelation.ImageBeforeText;
		BtSalvar.UseVisualStyleBackColor = false;
		BtSalvar.Click += BtSalvar_Click;
		//
		// label5
		//
		label5.AutoSize = true;
		label5.Font = new Font("Segoe UI", 9F);
		label5.ForeColor = Color.Silver;
		label5.Location = new Point(737, 73);
		label5.Name = "label5";
		label5.Size = new Size(57, 20);
		label5.TabIndex = 28;
		label5.Text = "PRÉVIA";
		//
		// LbPrevia
		//
		LbPrevia.Font = new Font("Segoe UI", 8.5F);
		LbPrevia.ForeColor = Color.Gray;
		LbPrevia.Location = new Point(800, 71);
		LbPrevia.Name = "LbPrevia";
		LbPrevia.Size = new Size(346, 20);
		LbPrevia.TabIndex = 29;
		LbPrevia.Text = "como vai sair (dados de exemplo)";
		LbPrevia.TextAlign = ContentAlignment.MiddleRight;
		//
		// PicPrevia
		//
		PicPrevia.BackColor = Color.White;
		PicPrevia.Location = new Point(740, 96);
		PicPrevia.Name = "PicPrevia";
		PicPrevia.Size = new Size(406, 586);
		PicPrevia.SizeMode = PictureBoxSizeMode.Zoom;
		PicPrevia.TabIndex = 30;
		PicPrevia.TabStop = false;
		//
		// Visualização
		//
		AutoScaleDimensions = new SizeF(9F, 23F);
		AutoScaleMode = AutoScaleMode.Font;
		BackColor = Color.FromArgb(37, 99, 235);
		ClientSize = new Size(1164, 704);
		Controls.Add(panel1);
		Font = new Font("Segoe UI", 10F);
		ForeColor = Color.White;
		FormBorderStyle = FormBorderStyle.None;
		KeyPreview = true;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "Visualização";
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterScreen;
		Load += Visualização_Load;
		panel1.ResumeLayout(false);
		panel1.PerformLayout();
		((System.ComponentModel.ISupportInitialize)UpDonwNome).EndInit();
		PanelTipo.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)UpDownLimiteLogo).EndInit();
		((System.ComponentModel.ISupportInitialize)UpDownClientes).EndInit();
		((System.ComponentModel.ISupportInitialize)UpDonwCabeçario).EndInit();
		((System.ComponentModel.ISupportInitialize)UpDonwLarguraPapel).EndInit();
		((System.ComponentModel.ISupportInitialize)UpDownMaxProdTermica).EndInit();
		((System.ComponentModel.ISupportInitialize)PicPrevia).EndInit();
		ResumeLayout(false);
	}
}
