using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor.Boletos;

partial class EmitirBoleto
{
    private IContainer components;
    private Panel PanelBorda;
    private Panel PanelPrincipal;
    private Panel panel3;
    private Label label1;
    private Label LbQntBoletos;
    private NumericUpDown UpDownBoleto;
    private Panel panel5;
    private Label LbBairro;
    private Label LbCliente;
    private Button BtEnviar;
    private Button BtSair;
    private Label label28;
    private TextBox TxtMsg2;
    private Label label27;
    private TextBox TxtMsg1;
    private Button BtPanelPrincipal;
    private CheckBox CbUnicoBoleto;
    private GroupBox groupBox5;
    private Label label15;
    private TextBox TxtVlBoleto;
    private DateTimePicker DataVenc;
    private Label label16;
    private GroupBox groupBox6;
    private Label label19;
    private ComboBox CmbTpDiasNegativaçao;
    private Label label2;
    private ComboBox CmbCodNegativaçao;
    private Label label17;
    private TextBox TxtDiasNegativaçao;
    private DateTimePicker DataNegativaçao;
    private Label label18;
    private GroupBox groupBox3;
    private CheckBox CbMultaVlFixo;
    private Label label11;
    private TextBox TxtPercMulta;
    private DateTimePicker DataMulta;
    private Label label12;
    private GroupBox groupBox2;
    private Label label9;
    private TextBox TxtVlMoraJuros;
    private DateTimePicker DataMoraJuros;
    private Label label10;
    private GroupBox groupBox1;
    private Label label8;
    private ComboBox CmbTpDesc;
    private Label label3;
    private TextBox TxtVlDesc;
    private DateTimePicker DataDescVenc;
    private Label label6;
    private GroupBox groupBox4;
    private Label label7;
    private ComboBox CmbTpDiasProtesto;
    private Label label4;
    private TextBox TxtProtestoDias;
    private DateTimePicker DataProtesto;
    private Label label5;
    private Label label13;
    private ComboBox CmbCodMoraJuros;
    private CheckBox CbDataVendaPadrao;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        PanelBorda = new Panel();
        BtPanelPrincipal = new Button();
        BtEnviar = new Button();
        BtSair = new Button();
        panel3 = new Panel();
        CbDataVendaPadrao = new CheckBox();
        CbUnicoBoleto = new CheckBox();
        LbQntBoletos = new Label();
        UpDownBoleto = new NumericUpDown();
        label1 = new Label();
        panel5 = new Panel();
        LbBairro = new Label();
        LbCliente = new Label();
        PanelPrincipal = new Panel();
        label28 = new Label();
        TxtMsg2 = new TextBox();
        label27 = new Label();
        TxtMsg1 = new TextBox();
        groupBox5 = new GroupBox();
        label15 = new Label();
        TxtVlBoleto = new TextBox();
        DataVenc = new DateTimePicker();
        label16 = new Label();
        groupBox3 = new GroupBox();
        CbMultaVlFixo = new CheckBox();
        label11 = new Label();
        TxtPercMulta = new TextBox();
        DataMulta = new DateTimePicker();
        label12 = new Label();
        groupBox6 = new GroupBox();
        label19 = new Label();
        CmbTpDiasNegativaçao = new ComboBox();
        label2 = new Label();
        CmbCodNegativaçao = new ComboBox();
        label17 = new Label();
        TxtDiasNegativaçao = new TextBox();
        DataNegativaçao = new DateTimePicker();
        label18 = new Label();
        groupBox2 = new GroupBox();
        label13 = new Label();
        CmbCodMoraJuros = new ComboBox();
        label9 = new Label();
        TxtVlMoraJuros = new TextBox();
        DataMoraJuros = new DateTimePicker();
        label10 = new Label();
        groupBox1 = new GroupBox();
        label8 = new Label();
        CmbTpDesc = new ComboBox();
        label3 = new Label();
        TxtVlDesc = new TextBox();
        DataDescVenc = new DateTimePicker();
        label6 = new Label();
        groupBox4 = new GroupBox();
        label7 = new Label();
        CmbTpDiasProtesto = new ComboBox();
        label4 = new Label();
        TxtProtestoDias = new TextBox();
        DataProtesto = new DateTimePicker();
        label5 = new Label();
        PanelBorda.SuspendLayout();
        panel3.SuspendLayout();
        ((ISupportInitialize)UpDownBoleto).BeginInit();
        panel5.SuspendLayout();
        PanelPrincipal.SuspendLayout();
        groupBox5.SuspendLayout();
        groupBox3.SuspendLayout();
        groupBox6.SuspendLayout();
        groupBox2.SuspendLayout();
        groupBox1.SuspendLayout();
        groupBox4.SuspendLayout();
        SuspendLayout();
        // 
        // PanelBorda
        // 
        PanelBorda.BackColor = Color.FromArgb(28, 28, 28);
        PanelBorda.Controls.Add(BtPanelPrincipal);
        PanelBorda.Controls.Add(BtEnviar);
        PanelBorda.Controls.Add(BtSair);
        PanelBorda.Controls.Add(panel3);
        PanelBorda.Controls.Add(panel5);
        PanelBorda.Controls.Add(PanelPrincipal);
        PanelBorda.ForeColor = Color.White;
        PanelBorda.Location = new Point(4, 4);
        PanelBorda.Name = "PanelBorda";
        PanelBorda.Size = new Size(894, 755);
        PanelBorda.TabIndex = 0;
        PanelBorda.Paint += PanelBorda_Paint;
        // 
        // BtPanelPrincipal
        // 
        BtPanelPrincipal.FlatStyle = FlatStyle.Flat;
        BtPanelPrincipal.Image = Properties.Resources.Seta_Cima_Baixo_30x30;
        BtPanelPrincipal.Location = new Point(744, 54);
        BtPanelPrincipal.Name = "BtPanelPrincipal";
        BtPanelPrincipal.Size = new Size(129, 42);
        BtPanelPrincipal.TabIndex = 30;
        BtPanelPrincipal.UseVisualStyleBackColor = true;
        BtPanelPrincipal.Click += BtPanelPrincipal_Click;
        // 
        // BtEnviar
        // 
        BtEnviar.BackColor = Color.Transparent;
        BtEnviar.FlatStyle = FlatStyle.Flat;
        BtEnviar.Font = new Font("Segoe UI", 12F);
        BtEnviar.ForeColor = SystemColors.ButtonFace;
        BtEnviar.Image = Properties.Resources.BarCode;
        BtEnviar.Location = new Point(512, 680);
        BtEnviar.Name = "BtEnviar";
        BtEnviar.Size = new Size(250, 52);
        BtEnviar.TabIndex = 29;
        BtEnviar.Text = "  GERAR   COBRANÇA";
        BtEnviar.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtEnviar.UseVisualStyleBackColor = false;
        BtEnviar.Click += BtEnviar_Click;
        // 
        // BtSair
        // 
        BtSair.BackColor = Color.Transparent;
        BtSair.FlatStyle = FlatStyle.Flat;
        BtSair.Font = new Font("Segoe UI", 12F);
        BtSair.ForeColor = SystemColors.ButtonFace;
        BtSair.Image = Properties.Resources.Close_32;
        BtSair.Location = new Point(135, 680);
        BtSair.Name = "BtSair";
        BtSair.Size = new Size(243, 52);
        BtSair.TabIndex = 28;
        BtSair.Text = "  RETORNAR";
        BtSair.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtSair.UseVisualStyleBackColor = false;
        BtSair.Click += BtSair_Click;
        // 
        // panel3
        // 
        panel3.BorderStyle = BorderStyle.Fixed3D;
        panel3.Controls.Add(CbDataVendaPadrao);
        panel3.Controls.Add(CbUnicoBoleto);
        panel3.Controls.Add(LbQntBoletos);
        panel3.Controls.Add(UpDownBoleto);
        panel3.Controls.Add(label1);
        panel3.Location = new Point(11, 8);
        panel3.Name = "panel3";
        panel3.Size = new Size(862, 40);
        panel3.TabIndex = 1;
        // 
        // CbDataVendaPadrao
        // 
        CbDataVendaPadrao.AutoSize = true;
        CbDataVendaPadrao.Location = new Point(645, 6);
        CbDataVendaPadrao.Name = "CbDataVendaPadrao";
        CbDataVendaPadrao.Size = new Size(205, 27);
        CbDataVendaPadrao.TabIndex = 4;
        CbDataVendaPadrao.Text = "DATA VENDA PADRÃO";
        CbDataVendaPadrao.UseVisualStyleBackColor = true;
        // 
        // CbUnicoBoleto
        // 
        CbUnicoBoleto.AutoSize = true;
        CbUnicoBoleto.Location = new Point(12, 3);
        CbUnicoBoleto.Name = "CbUnicoBoleto";
        CbUnicoBoleto.Size = new Size(287, 27);
        CbUnicoBoleto.TabIndex = 3;
        CbUnicoBoleto.Text = "UNICO BOLETO MESMO CLIENTE";
        CbUnicoBoleto.UseVisualStyleBackColor = true;
        // 
        // LbQntBoletos
        // 
        LbQntBoletos.AutoSize = true;
        LbQntBoletos.Font = new Font("Segoe UI", 15.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
        LbQntBoletos.Location = new Point(487, 0);
        LbQntBoletos.Name = "LbQntBoletos";
        LbQntBoletos.Size = new Size(72, 37);
        LbQntBoletos.TabIndex = 2;
        LbQntBoletos.Text = "DE 5";
        // 
        // UpDownBoleto
        // 
        UpDownBoleto.Location = new Point(428, 3);
        UpDownBoleto.Maximum = new decimal(new int[] { 0, 0, 0, 0 });
        UpDownBoleto.Name = "UpDownBoleto";
        UpDownBoleto.Size = new Size(53, 30);
        UpDownBoleto.TabIndex = 1;
        UpDownBoleto.TextAlign = HorizontalAlignment.Center;
        UpDownBoleto.ValueChanged += UpDownBoleto_ValueChanged;
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Font = new Font("Segoe UI", 15.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
        label1.Location = new Point(317, 1);
        label1.Name = "label1";
        label1.Size = new Size(112, 37);
        label1.TabIndex = 0;
        label1.Text = "BOLETO";
        // 
        // panel5
        // 
        panel5.BorderStyle = BorderStyle.Fixed3D;
        panel5.Controls.Add(LbBairro);
        panel5.Controls.Add(LbCliente);
        panel5.Location = new Point(11, 54);
        panel5.Name = "panel5";
        panel5.Size = new Size(727, 42);
        panel5.TabIndex = 2;
        // 
        // LbBairro
        // 
        LbBairro.AutoSize = true;
        LbBairro.Location = new Point(450, 9);
        LbBairro.Name = "LbBairro";
        LbBairro.Size = new Size(73, 23);
        LbBairro.TabIndex = 1;
        LbBairro.Text = "BAIRRO:";
        // 
        // LbCliente
        // 
        LbCliente.AutoSize = true;
        LbCliente.Location = new Point(3, 9);
        LbCliente.Name = "LbCliente";
        LbCliente.Size = new Size(78, 23);
        LbCliente.TabIndex = 0;
        LbCliente.Text = "CLIENTE:";
        // 
        // PanelPrincipal
        // 
        PanelPrincipal.BorderStyle = BorderStyle.Fixed3D;
        PanelPrincipal.Controls.Add(label28);
        PanelPrincipal.Controls.Add(TxtMsg2);
        PanelPrincipal.Controls.Add(label27);
        PanelPrincipal.Controls.Add(TxtMsg1);
        PanelPrincipal.Controls.Add(groupBox5);
        PanelPrincipal.Controls.Add(groupBox3);
        PanelPrincipal.Controls.Add(groupBox6);
        PanelPrincipal.Controls.Add(groupBox2);
        PanelPrincipal.Controls.Add(groupBox1);
        PanelPrincipal.Controls.Add(groupBox4);
        PanelPrincipal.Location = new Point(11, 110);
        PanelPrincipal.Name = "PanelPrincipal";
        PanelPrincipal.Size = new Size(866, 547);
        PanelPrincipal.TabIndex = 1;
        // 
        // label28
        // 
        label28.AutoSize = true;
        label28.Font = new Font("Segoe UI", 9F);
        label28.Location = new Point(382, 454);
        label28.Name = "label28";
        label28.Size = new Size(99, 20);
        label28.TabIndex = 23;
        label28.Text = "MSG LINHA 2";
        // 
        // TxtMsg2
        // 
        TxtMsg2.CharacterCasing = CharacterCasing.Upper;
        TxtMsg2.Font = new Font("Segoe UI", 12F);
        TxtMsg2.Location = new Point(378, 477);
        TxtMsg2.Name = "TxtMsg2";
        TxtMsg2.Size = new Size(295, 34);
        TxtMsg2.TabIndex = 24;
        TxtMsg2.TextAlign = HorizontalAlignment.Center;
        TxtMsg2.Leave += TxtMsg2_Leave;
        // 
        // label27
        // 
        label27.AutoSize = true;
        label27.Font = new Font("Segoe UI", 9F);
        label27.Location = new Point(15, 454);
        label27.Name = "label27";
        label27.Size = new Size(99, 20);
        label27.TabIndex = 21;
        label27.Text = "MSG LINHA 1";
        // 
        // TxtMsg1
        // 
        TxtMsg1.CharacterCasing = CharacterCasing.Upper;
        TxtMsg1.Font = new Font("Segoe UI", 12F);
        TxtMsg1.Location = new Point(12, 477);
        TxtMsg1.Name = "TxtMsg1";
        TxtMsg1.Size = new Size(320, 34);
        TxtMsg1.TabIndex = 22;
        TxtMsg1.TextAlign = HorizontalAlignment.Center;
        TxtMsg1.Leave += TxtMsg1_Leave;
        // 
        // groupBox5
        // 
        groupBox5.Controls.Add(label15);
        groupBox5.Controls.Add(TxtVlBoleto);
        groupBox5.Controls.Add(DataVenc);
        groupBox5.Controls.Add(label16);
        groupBox5.ForeColor = Color.White;
        groupBox5.Location = new Point(692, 357);
        groupBox5.Name = "groupBox5";
        groupBox5.Size = new Size(158, 169);
        groupBox5.TabIndex = 16;
        groupBox5.TabStop = false;
        groupBox5.Text = "OUTRAS INFOR";
        // 
        // label15
        // 
        label15.AutoSize = true;
        label15.Font = new Font("Segoe UI", 9F);
        label15.Location = new Point(6, 30);
        label15.Name = "label15";
        label15.Size = new Size(53, 20);
        label15.TabIndex = 2;
        label15.Text = "VALOR";
        // 
        // TxtVlBoleto
        // 
        TxtVlBoleto.Font = new Font("Segoe UI", 12F);
        TxtVlBoleto.Location = new Point(12, 53);
        TxtVlBoleto.Name = "TxtVlBoleto";
        TxtVlBoleto.PlaceholderText = "0,00";
        TxtVlBoleto.ReadOnly = true;
        TxtVlBoleto.Size = new Size(130, 34);
        TxtVlBoleto.TabIndex = 3;
        TxtVlBoleto.Text = "0,00";
        TxtVlBoleto.TextAlign = HorizontalAlignment.Center;
        // 
        // DataVenc
        // 
        DataVenc.Font = new Font("Segoe UI", 12F);
        DataVenc.Format = DateTimePickerFormat.Short;
        DataVenc.Location = new Point(9, 115);
        DataVenc.Name = "DataVenc";
        DataVenc.Size = new Size(130, 34);
        DataVenc.TabIndex = 8;
        DataVenc.ValueChanged += DataVenc_ValueChanged;
        // 
        // label16
        // 
        label16.AutoSize = true;
        label16.Font = new Font("Segoe UI", 9F);
        label16.Location = new Point(6, 97);
        label16.Name = "label16";
        label16.Size = new Size(46, 20);
        label16.TabIndex = 9;
        label16.Text = "VENC";
        // 
        // groupBox3
        // 
        groupBox3.Controls.Add(CbMultaVlFixo);
        groupBox3.Controls.Add(label11);
        groupBox3.Controls.Add(TxtPercMulta);
        groupBox3.Controls.Add(DataMulta);
        groupBox3.Controls.Add(label12);
        groupBox3.ForeColor = Color.White;
        groupBox3.Location = new Point(15, 357);
        groupBox3.Name = "groupBox3";
        groupBox3.Size = new Size(658, 77);
        groupBox3.TabIndex = 16;
        groupBox3.TabStop = false;
        groupBox3.Text = "MULTA";
        // 
        // CbMultaVlFixo
        // 
        CbMultaVlFixo.AutoSize = true;
        CbMultaVlFixo.Checked = true;
        CbMultaVlFixo.CheckState = CheckState.Checked;
        CbMultaVlFixo.Location = new Point(443, 27);
        CbMultaVlFixo.Name = "CbMultaVlFixo";
        CbMultaVlFixo.Size = new Size(190, 27);
        CbMultaVlFixo.TabIndex = 10;
        CbMultaVlFixo.Text = "MULTA VALOR FIXO?";
        CbMultaVlFixo.UseVisualStyleBackColor = true;
        CbMultaVlFixo.CheckedChanged += CbMultaVlFixo_CheckedChanged;
        // 
        // label11
        // 
        label11.AutoSize = true;
        label11.Font = new Font("Segoe UI", 9F);
        label11.Location = new Point(6, 30);
        label11.Name = "label11";
        label11.Size = new Size(54, 20);
        label11.TabIndex = 2;
        label11.Text = "PERCE.";
        // 
        // TxtPercMulta
        // 
        TxtPercMulta.Font = new Font("Segoe UI", 12F);
        TxtPercMulta.Location = new Point(64, 23);
        TxtPercMulta.Name = "TxtPercMulta";
        TxtPercMulta.PlaceholderText = "0,00";
        TxtPercMulta.Size = new Size(121, 34);
        TxtPercMulta.TabIndex = 3;
        TxtPercMulta.Text = "0,00";
        TxtPercMulta.TextAlign = HorizontalAlignment.Center;
        TxtPercMulta.Leave += TxtPercMulta_Leave;
        // 
        // DataMulta
        // 
        DataMulta.Font = new Font("Segoe UI", 12F);
        DataMulta.Format = DateTimePickerFormat.Short;
        DataMulta.Location = new Point(261, 21);
        DataMulta.Name = "DataMulta";
        DataMulta.Size = new Size(162, 34);
        DataMulta.TabIndex = 8;
        DataMulta.ValueChanged += DataMulta_ValueChanged;
        // 
        // label12
        // 
        label12.AutoSize = true;
        label12.Font = new Font("Segoe UI", 9F);
        label12.Location = new Point(209, 30);
        label12.Name = "label12";
        label12.Size = new Size(46, 20);
        label12.TabIndex = 9;
        label12.Text = "DATA";
        // 
        // groupBox6
        // 
        groupBox6.Controls.Add(label19);
        groupBox6.Controls.Add(CmbTpDiasNegativaçao);
        groupBox6.Controls.Add(label2);
        groupBox6.Controls.Add(CmbCodNegativaçao);
        groupBox6.Controls.Add(label17);
        groupBox6.Controls.Add(TxtDiasNegativaçao);
        groupBox6.Controls.Add(DataNegativaçao);
        groupBox6.Controls.Add(label18);
        groupBox6.ForeColor = Color.White;
        groupBox6.Location = new Point(450, 183);
        groupBox6.Name = "groupBox6";
        groupBox6.Size = new Size(400, 168);
        groupBox6.TabIndex = 18;
        groupBox6.TabStop = false;
        groupBox6.Text = "NEGATIVAÇÃO";
        // 
        // label19
        // 
        label19.AutoSize = true;
        label19.Font = new Font("Segoe UI", 9F);
        label19.Location = new Point(6, 111);
        label19.Name = "label19";
        label19.Size = new Size(62, 20);
        label19.TabIndex = 13;
        label19.Text = "TP DIAS";
        // 
        // CmbTpDiasNegativaçao
        // 
        CmbTpDiasNegativaçao.DropDownStyle = ComboBoxStyle.DropDownList;
        CmbTpDiasNegativaçao.Font = new Font("Segoe UI", 12F);
        CmbTpDiasNegativaçao.FormattingEnabled = true;
        CmbTpDiasNegativaçao.Location = new Point(74, 114);
        CmbTpDiasNegativaçao.Name = "CmbTpDiasNegativaçao";
        CmbTpDiasNegativaçao.Size = new Size(306, 36);
        CmbTpDiasNegativaçao.TabIndex = 12;
        CmbTpDiasNegativaçao.SelectedIndexChanged += CmbTpDiasNegativaçao_SelectedIndexChanged;
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Font = new Font("Segoe UI", 9F);
        label2.Location = new Point(6, 70);
        label2.Name = "label2";
        label2.Size = new Size(65, 20);
        label2.TabIndex = 11;
        label2.Text = "CODIGO";
        // 
        // CmbCodNegativaçao
        // 
        CmbCodNegativaçao.DropDownStyle = ComboBoxStyle.DropDownList;
        CmbCodNegativaçao.Font = new Font("Segoe UI", 12F);
        CmbCodNegativaçao.FormattingEnabled = true;
        CmbCodNegativaçao.Location = new Point(73, 63);
        CmbCodNegativaçao.Name = "CmbCodNegativaçao";
        CmbCodNegativaçao.Size = new Size(309, 36);
        CmbCodNegativaçao.TabIndex = 10;
        CmbCodNegativaçao.SelectedIndexChanged += CmbCodNegativaçao_SelectedIndexChanged;
        // 
        // label17
        // 
        label17.AutoSize = true;
        label17.Font = new Font("Segoe UI", 9F);
        label17.Location = new Point(8, 31);
        label17.Name = "label17";
        label17.Size = new Size(42, 20);
        label17.TabIndex = 2;
        label17.Text = "DIAS";
        // 
        // TxtDiasNegativaçao
        // 
        TxtDiasNegativaçao.Font = new Font("Segoe UI", 12F);
        TxtDiasNegativaçao.Location = new Point(56, 21);
        TxtDiasNegativaçao.Name = "TxtDiasNegativaçao";
        TxtDiasNegativaçao.PlaceholderText = "0,00";
        TxtDiasNegativaçao.Size = new Size(81, 34);
        TxtDiasNegativaçao.TabIndex = 3;
        TxtDiasNegativaçao.Text = "0";
        TxtDiasNegativaçao.TextAlign = HorizontalAlignment.Center;
        TxtDiasNegativaçao.Leave += TxtDiasNegativaçao_Leave;
        // 
        // DataNegativaçao
        // 
        DataNegativaçao.Font = new Font("Segoe UI", 12F);
        DataNegativaçao.Format = DateTimePickerFormat.Short;
        DataNegativaçao.Location = new Point(232, 19);
        DataNegativaçao.Name = "DataNegativaçao";
        DataNegativaçao.Size = new Size(150, 34);
        DataNegativaçao.TabIndex = 8;
        DataNegativaçao.ValueChanged += DataNegativaçao_ValueChanged;
        // 
        // label18
        // 
        label18.AutoSize = true;
        label18.Font = new Font("Segoe UI", 9F);
        label18.Location = new Point(177, 28);
        label18.Name = "label18";
        label18.Size = new Size(46, 20);
        label18.TabIndex = 9;
        label18.Text = "DATA";
        // 
        // groupBox2
        // 
        groupBox2.Controls.Add(label13);
        groupBox2.Controls.Add(CmbCodMoraJuros);
        groupBox2.Controls.Add(label9);
        groupBox2.Controls.Add(TxtVlMoraJuros);
        groupBox2.Controls.Add(DataMoraJuros);
        groupBox2.Controls.Add(label10);
        groupBox2.ForeColor = Color.White;
        groupBox2.Location = new Point(450, 3);
        groupBox2.Name = "groupBox2";
        groupBox2.Size = new Size(400, 163);
        groupBox2.TabIndex = 15;
        groupBox2.TabStop = false;
        groupBox2.Text = "MORA JUROS";
        // 
        // label13
        // 
        label13.AutoSize = true;
        label13.Font = new Font("Segoe UI", 9F);
        label13.Location = new Point(6, 85);
        label13.Name = "label13";
        label13.Size = new Size(65, 20);
        label13.TabIndex = 15;
        label13.Text = "CODIGO";
        // 
        // CmbCodMoraJuros
        // 
        CmbCodMoraJuros.DropDownStyle = ComboBoxStyle.DropDownList;
        CmbCodMoraJuros.Font = new Font("Segoe UI", 12F);
        CmbCodMoraJuros.FormattingEnabled = true;
        CmbCodMoraJuros.Location = new Point(6, 110);
        CmbCodMoraJuros.Name = "CmbCodMoraJuros";
        CmbCodMoraJuros.Size = new Size(374, 36);
        CmbCodMoraJuros.TabIndex = 14;
        CmbCodMoraJuros.SelectedIndexChanged += CmbCodMoraJuros_SelectedIndexChanged;
        // 
        // label9
        // 
        label9.AutoSize = true;
        label9.Font = new Font("Segoe UI", 9F);
        label9.Location = new Point(6, 21);
        label9.Name = "label9";
        label9.Size = new Size(53, 20);
        label9.TabIndex = 2;
        label9.Text = "VALOR";
        // 
        // TxtVlMoraJuros
        // 
        TxtVlMoraJuros.Font = new Font("Segoe UI", 12F);
        TxtVlMoraJuros.Location = new Point(12, 44);
        TxtVlMoraJuros.Name = "TxtVlMoraJuros";
        TxtVlMoraJuros.PlaceholderText = "0,00";
        TxtVlMoraJuros.Size = new Size(144, 34);
        TxtVlMoraJuros.TabIndex = 3;
        TxtVlMoraJuros.Text = "0,00";
        TxtVlMoraJuros.TextAlign = HorizontalAlignment.Center;
        TxtVlMoraJuros.Leave += TxtVlMoraJuros_Leave;
        // 
        // DataMoraJuros
        // 
        DataMoraJuros.Font = new Font("Segoe UI", 12F);
        DataMoraJuros.Format = DateTimePickerFormat.Short;
        DataMoraJuros.Location = new Point(228, 44);
        DataMoraJuros.Name = "DataMoraJuros";
        DataMoraJuros.Size = new Size(152, 34);
        DataMoraJuros.TabIndex = 8;
        DataMoraJuros.ValueChanged += DataMoraJuros_ValueChanged;
        // 
        // label10
        // 
        label10.AutoSize = true;
        label10.Font = new Font("Segoe UI", 9F);
        label10.Location = new Point(227, 19);
        label10.Name = "label10";
        label10.Size = new Size(46, 20);
        label10.TabIndex = 9;
        label10.Text = "DATA";
        // 
        // groupBox1
        // 
        groupBox1.Controls.Add(label8);
        groupBox1.Controls.Add(CmbTpDesc);
        groupBox1.Controls.Add(label3);
        groupBox1.Controls.Add(TxtVlDesc);
        groupBox1.Controls.Add(DataDescVenc);
        groupBox1.Controls.Add(label6);
        groupBox1.ForeColor = Color.White;
        groupBox1.Location = new Point(15, 3);
        groupBox1.Name = "groupBox1";
        groupBox1.Size = new Size(414, 163);
        groupBox1.TabIndex = 14;
        groupBox1.TabStop = false;
        groupBox1.Text = "DESCONTOS";
        // 
        // label8
        // 
        label8.AutoSize = true;
        label8.Font = new Font("Segoe UI", 9F);
        label8.Location = new Point(10, 85);
        label8.Name = "label8";
        label8.Size = new Size(68, 20);
        label8.TabIndex = 13;
        label8.Text = "TP DESC.";
        // 
        // CmbTpDesc
        // 
        CmbTpDesc.DropDownStyle = ComboBoxStyle.DropDownList;
        CmbTpDesc.Font = new Font("Segoe UI", 12F);
        CmbTpDesc.FormattingEnabled = true;
        CmbTpDesc.Location = new Point(10, 110);
        CmbTpDesc.Name = "CmbTpDesc";
        CmbTpDesc.Size = new Size(379, 36);
        CmbTpDesc.TabIndex = 12;
        CmbTpDesc.SelectedIndexChanged += CmbTpDesc_SelectedIndexChanged;
        // 
        // label3
        // 
        label3.AutoSize = true;
        label3.Font = new Font("Segoe UI", 9F);
        label3.Location = new Point(12, 21);
        label3.Name = "label3";
        label3.Size = new Size(53, 20);
        label3.TabIndex = 2;
        label3.Text = "VALOR";
        // 
        // TxtVlDesc
        // 
        TxtVlDesc.Font = new Font("Segoe UI", 12F);
        TxtVlDesc.Location = new Point(12, 44);
        TxtVlDesc.Name = "TxtVlDesc";
        TxtVlDesc.PlaceholderText = "0,00";
        TxtVlDesc.Size = new Size(173, 34);
        TxtVlDesc.TabIndex = 3;
        TxtVlDesc.Text = "0,00";
        TxtVlDesc.TextAlign = HorizontalAlignment.Center;
        TxtVlDesc.Leave += TxtVlDesc_Leave;
        // 
        // DataDescVenc
        // 
        DataDescVenc.Font = new Font("Segoe UI", 12F);
        DataDescVenc.Format = DateTimePickerFormat.Short;
        DataDescVenc.Location = new Point(219, 44);
        DataDescVenc.Name = "DataDescVenc";
        DataDescVenc.Size = new Size(170, 34);
        DataDescVenc.TabIndex = 8;
        DataDescVenc.ValueChanged += DataDescVenc_ValueChanged;
        // 
        // label6
        // 
        label6.AutoSize = true;
        label6.Font = new Font("Segoe UI", 9F);
        label6.Location = new Point(219, 16);
        label6.Name = "label6";
        label6.Size = new Size(46, 20);
        label6.TabIndex = 9;
        label6.Text = "DATA";
        // 
        // groupBox4
        // 
        groupBox4.Controls.Add(label7);
        groupBox4.Controls.Add(CmbTpDiasProtesto);
        groupBox4.Controls.Add(label4);
        groupBox4.Controls.Add(TxtProtestoDias);
        groupBox4.Controls.Add(DataProtesto);
        groupBox4.Controls.Add(label5);
        groupBox4.ForeColor = Color.White;
        groupBox4.Location = new Point(15, 183);
        groupBox4.Name = "groupBox4";
        groupBox4.Size = new Size(414, 168);
        groupBox4.TabIndex = 17;
        groupBox4.TabStop = false;
        groupBox4.Text = "PROTESTO";
        // 
        // label7
        // 
        label7.AutoSize = true;
        label7.Font = new Font("Segoe UI", 9F);
        label7.Location = new Point(12, 91);
        label7.Name = "label7";
        label7.Size = new Size(62, 20);
        label7.TabIndex = 11;
        label7.Text = "TP DIAS";
        // 
        // CmbTpDiasProtesto
        // 
        CmbTpDiasProtesto.DropDownStyle = ComboBoxStyle.DropDownList;
        CmbTpDiasProtesto.Font = new Font("Segoe UI", 12F);
        CmbTpDiasProtesto.FormattingEnabled = true;
        CmbTpDiasProtesto.Location = new Point(12, 114);
        CmbTpDiasProtesto.Name = "CmbTpDiasProtesto";
        CmbTpDiasProtesto.Size = new Size(377, 36);
        CmbTpDiasProtesto.TabIndex = 10;
        CmbTpDiasProtesto.SelectedIndexChanged += CmbTpDiasProtesto_SelectedIndexChanged;
        // 
        // label4
        // 
        label4.AutoSize = true;
        label4.Font = new Font("Segoe UI", 9F);
        label4.Location = new Point(12, 21);
        label4.Name = "label4";
        label4.Size = new Size(42, 20);
        label4.TabIndex = 2;
        label4.Text = "DIAS";
        // 
        // TxtProtestoDias
        // 
        TxtProtestoDias.Font = new Font("Segoe UI", 12F);
        TxtProtestoDias.Location = new Point(12, 45);
        TxtProtestoDias.Name = "TxtProtestoDias";
        TxtProtestoDias.PlaceholderText = "0,00";
        TxtProtestoDias.Size = new Size(173, 34);
        TxtProtestoDias.TabIndex = 3;
        TxtProtestoDias.Text = "0";
        TxtProtestoDias.TextAlign = HorizontalAlignment.Center;
        TxtProtestoDias.Leave += TxtProtestoDias_Leave;
        // 
        // DataProtesto
        // 
        DataProtesto.Font = new Font("Segoe UI", 12F);
        DataProtesto.Format = DateTimePickerFormat.Short;
        DataProtesto.Location = new Point(209, 45);
        DataProtesto.Name = "DataProtesto";
        DataProtesto.Size = new Size(170, 34);
        DataProtesto.TabIndex = 8;
        DataProtesto.ValueChanged += DataProtesto_ValueChanged;
        // 
        // label5
        // 
        label5.AutoSize = true;
        label5.Font = new Font("Segoe UI", 9F);
        label5.Location = new Point(219, 21);
        label5.Name = "label5";
        label5.Size = new Size(46, 20);
        label5.TabIndex = 9;
        label5.Text = "DATA";
        // 
        // EmitirBoleto
        // 
        AutoScaleDimensions = new SizeF(9F, 23F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.Red;
        ClientSize = new Size(903, 763);
        Controls.Add(PanelBorda);
        Font = new Font("Segoe UI", 10F);
        FormBorderStyle = FormBorderStyle.None;
        Name = "EmitirBoleto";
        StartPosition = FormStartPosition.CenterScreen;
        Text = "EmitirBoleto";
        Load += EmitirBoleto_Load;
        PanelBorda.ResumeLayout(false);
        panel3.ResumeLayout(false);
        panel3.PerformLayout();
        ((ISupportInitialize)UpDownBoleto).EndInit();
        panel5.ResumeLayout(false);
        panel5.PerformLayout();
        PanelPrincipal.ResumeLayout(false);
        PanelPrincipal.PerformLayout();
        groupBox5.ResumeLayout(false);
        groupBox5.PerformLayout();
        groupBox3.ResumeLayout(false);
        groupBox3.PerformLayout();
        groupBox6.ResumeLayout(false);
        groupBox6.PerformLayout();
        groupBox2.ResumeLayout(false);
        groupBox2.PerformLayout();
        groupBox1.ResumeLayout(false);
        groupBox1.PerformLayout();
        groupBox4.ResumeLayout(false);
        groupBox4.PerformLayout();
        ResumeLayout(false);
    }
}
