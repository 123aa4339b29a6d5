/*
 * Provides a settings window for electronic invoice (NF-e) emission. It reads the values from an
 * ACBrLib ini file into the controls and writes fixed values plus the user's input back to that
 * file. The constructor binds one ACBrNFe instance to one ini file, and every handler then works
 * on that instance's in-memory Config. Load fills the fields, Salvar copies the fields into Config
 * and persists them, and closing the form disposes the instance. Changes made through Config, such
 * as the logo, reach disk only when Salvar calls ConfigGravar.
 */
using System.ComponentModel;
using ACBrLib.Core;
using ACBrLib.Core.DFe;
using ACBrLib.Core.NFe;
using ACBrLib.NFe;
using BrinoNor.Properties;
using static BrinoNor.Nfe.Helpers;

namespace BrinoNor.Nfe;

public class ConfigNfe : Form
{
    /// <summary>
    /// Created in the constructor and disposed on FormClosing. Every handler reads or writes its
    /// Config, which holds settings in memory until ConfigGravar writes them.
    /// </summary>
    private ACBrNFe ACBrNFe;

    private IContainer components;

    private Button BtSalvar;

    private Button BtVoltar;

    private TextBox txtLogomarca;

    private Button BtnLogoMarca;

    private Label label2;

    private Label label36;

    private TextBox txtArqNFe;

    private GroupBox groupBox4;

    private TextBox txtCertNumero;

    private Label label9;

    private Label label8;

    private TextBox txtCertPassword;

    private Label label7;

    private TextBox txtCertPath;

    private Button btnSelecionarCertificado;

    private Label label1;

    private ComboBox cmbUfDestino;

    private GroupBox groupBox3;

    private RadioButton rdbProducao;

    private RadioButton rdbHomologacao;

    private Button BtStatusServiço;

    private Button btnArquivoNfe;

    private Panel panel1;

    public ConfigNfe(string Cod)
    {
        InitializeComponent();
        // Each code gets its own ini in the internal config folder. For example, Cod "01" maps to
        // ACBrLib01.ini.
        ACBrNFe = new ACBrNFe(Path.Combine(Global.DiretorioConfigInterno, "ACBrLib" + Cod + ".ini"), "");
    }

    private void ConfigNfe_Load(object sender, EventArgs e)
    {
        try
        {
            // Default selection shown until LoadConfig replaces it with the UF read from the ini.
            cmbUfDestino.SelectedItem = "RJ";
            string text = Path.Combine(Application.StartupPath, "Logs");
            if (!Directory.Exists(text))
            {
                Directory.CreateDirectory(text);
            }
            // The log folder under the executable is set in memory before ConfigLer reads the ini.
            ACBrNFe.Config.Principal.LogPath = text;
            // Any exception from folder creation or reading the ini is swallowed, so the form
            // still opens with whatever fields were filled before the failure.
            LoadConfig();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Reads the ini into Config and then mirrors the stored UF, environment, certificate, NF-e
    /// folder and logo path into the controls.
    /// </summary>
    private void LoadConfig()
    {
        ACBrNFe.ConfigLer("");
        cmbUfDestino.SelectedItem = ACBrNFe.Config.DFe.UF;
        TipoAmbiente ambiente = ACBrNFe.Config.Ambiente;
        rdbHomologacao.Checked = ambiente == TipoAmbiente.taHomologacao;
        rdbProducao.Checked = ambiente == TipoAmbiente.taProducao;
        txtCertPath.Text = ACBrNFe.Config.DFe.ArquivoPFX;
        txtCertPassword.Text = ACBrNFe.Config.DFe.Senha;
        txtCertNumero.Text = ACBrNFe.Config.DFe.NumeroSerie;
        txtArqNFe.Text = ACBrNFe.Config.PathNFe;
        txtLogomarca.Text = ACBrNFe.Config.DANFe.PathLogo;
    }

    private void BtSalvar_Click(object sender, EventArgs e)
    {
        // PathSalvar below points at this folder, so it is created before the settings are
        // written.
        if (!Directory.Exists("C:\\BrinoNorLogs"))
        {
            Directory.CreateDirectory("C:\\BrinoNorLogs");
        }
        try
        {
            ACBrNFe.Config.AtualizarXMLCancelado = true;
            ACBrNFe.Config.ExibirErroSchema = false;
            ACBrNFe.Config.FormatoAlerta = "TAG:%TAGNIVEL% ID:%ID%/%TAG%(%DESCRICAO%) - %MSG%.";
            ACBrNFe.Config.FormaEmissao = TipoEmissao.teNormal;
            ACBrNFe.Config.ModeloDF = ModeloNFe.moNFe;
            ACBrNFe.Config.VersaoDF = VersaoNFe.ve400;
            ACBrNFe.Config.RetirarAcentos = true;
            ACBrNFe.Config.SalvarWS = false;
            ACBrNFe.Config.PathSalvar = "C:\\BrinoNorLogs";
            ACBrNFe.Config.PathSchemas = "";
            ACBrNFe.Config.IdCSC = "";
            ACBrNFe.Config.CSC = "";
            ACBrNFe.Config.DFe.UF = cmbUfDestino.Text;
            ACBrNFe.Config.SSLType = SSLType.LT_TLSv1_2;
            ACBrNFe.Config.Timeout = 5000;
            // Production is chosen whenever the homologation radio is not checked.
            ACBrNFe.Config.Ambiente = (rdbHomologacao.Checked ? TipoAmbiente.taHomologacao : TipoAmbiente.taProducao);
            ACBrNFe.Config.Visualizar = false;
            ACBrNFe.Config.SalvarWS = false;
            ACBrNFe.Config.AjustaAguardaConsultaRet = false;
            ACBrNFe.Config.AguardarConsultaRet = 0;
            ACBrNFe.Config.Tentativas = 5;
            ACBrNFe.Config.IntervaloTentativas = 1000;
            ACBrNFe.Config.Proxy.Servidor = "";
            ACBrNFe.Config.Proxy.Porta = "";
            ACBrNFe.Config.Proxy.Usuario = "";
            ACBrNFe.Config.Proxy.Senha = "";
            ACBrNFe.Config.DFe.SSLCryptLib = SSLCryptLib.cryOpenSSL;
            ACBrNFe.Config.DFe.SSLHttpLib = SSLHttpLib.httpOpenSSL;
            ACBrNFe.Config.DFe.SSLXmlSignLib = SSLXmlSignLib.xsLibXml2;
            ACBrNFe.Config.DFe.ArquivoPFX = txtCertPath.Text;
            ACBrNFe.Config.DFe.Senha = txtCertPassword.Text;
            ACBrNFe.Config.DFe.NumeroSerie = txtCertNumero.Text;
            // Holds the Base64 of the certificate only if one was picked in this session, because
            // BtnSelecionarCertificado_Click stores it in the placeholder text.
            ACBrNFe.Config.DFe.DadosPFX = txtCertPath.PlaceholderText;
            ACBrNFe.Config.SalvarGer = false;
            ACBrNFe.Config.SepararPorMes = true;
            ACBrNFe.Config.AdicionarLiteral = false;
            ACBrNFe.Config.EmissaoPathNFe = false;
            ACBrNFe.Config.SalvarArq = true;
            ACBrNFe.Config.SepararPorCNPJ = true;
            ACBrNFe.Config.SepararPorModelo = true;
            // The same folder is used for NF-e files, disablement (inutilização) files and event
            // files.
            ACBrNFe.Config.PathNFe = txtArqNFe.Text;
            ACBrNFe.Config.PathInu = txtArqNFe.Text;
            ACBrNFe.Config.PathEvento = txtArqNFe.Text;
            ACBrNFe.Config.DANFe.TipoDANFE = TipoDANFE.tiRetrato;
            ACBrNFe.Config.ValidarDigest = false;
            // All assignments above only change memory. This call writes them to the ini, so an
            // exception earlier leaves the file as it was, and the catch reports it.
            ACBrNFe.ConfigGravar("");
            Application.DoEvents();
        }
        catch (Exception e2)
        {
            MessageBox.Show(e2.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    private void ConfigNfe_FormClosing(object sender, FormClosingEventArgs e)
    {
        ACBrNFe.Dispose();
        ACBrNFe = null;
    }

    private void BtStatusServiço_Click(object sender, EventArgs e)
    {
        try
        {
            // Queries using the Config currently in memory. Edits typed into the fields count only
            // after Salvar has copied them into Config.
            MessageBox.Show(ACBrNFe.StatusServico().Resposta);
        }
        catch (Exception e2)
        {
            MessageBox.Show(e2.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    private void BtnSelectLog_Click(object sender, EventArgs e)
    {
        // A cancelled or invalid choice yields a path that does not exist, and the early return
        // leaves everything unchanged.
        string text = OpenFile("Image files (*.bmp, *.jpeg, *.png) | *.bmp; *.jpeg; *.png", "Abrir");
        if (!File.Exists(text)) return;
        txtLogomarca.Text = text;
        // The pixel size is stored as the logo size. For example, a 200x80 image gives Largura 200
        // and Altura 80. These values and PathLogo reach the ini on the next Salvar.
        Image image = Image.FromFile(txtLogomarca.Text);
        ACBrNFe.Config.DANFe.LogoMarca.Altura = image.Height;
        ACBrNFe.Config.DANFe.LogoMarca.Largura = image.Width;
        ACBrNFe.Config.DANFe.PathLogo = txtLogomarca.Text;
    }

    private void BtnSelecionarCertificado_Click(object sender, EventArgs e)
    {
        string filter = "Arquivos PFX (*.pfx)|*.pfx|Todos os Arquivos (*.*)|*.*";
        string text = OpenFile(filter, "Abrir");
        if (File.Exists(text))
        {
            byte[] inArray = File.ReadAllBytes(text);
            txtCertPath.Text = text;
            // The placeholder text is used to carry the file's Base64 contents until Salvar
            // assigns it to DadosPFX.
            txtCertPath.PlaceholderText = Convert.ToBase64String(inArray);
        }
    }

    private void BtVoltar_Click(object sender, EventArgs e)
    {
        Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout and wires the Click, Load and FormClosing handlers. Homologação starts
    /// checked until LoadConfig sets the stored environment.
    /// </summary>
    private void InitializeComponent()
    {
        BtSalvar = new Button();
        BtVoltar = new Button();
        txtLogomarca = new TextBox();
        BtnLogoMarca = new Button();
        label2 = new Label();
        label36 = new Label();
        txtArqNFe = new TextBox();
        groupBox4 = new GroupBox();
        txtCertNumero = new TextBox();
        label9 = new Label();
        label8 = new Label();
        txtCertPassword = new TextBox();
        label7 = new Label();
        txtCertPath = new TextBox();
        btnSelecionarCertificado = new Button();
        label1 = new Label();
        cmbUfDestino = new ComboBox();
        groupBox3 = new GroupBox();
        rdbProducao = new RadioButton();
        rdbHomologacao = new RadioButton();
        BtStatusServiço = new Button();
        btnArquivoNfe = new Button();
        panel1 = new Panel();
        groupBox4.SuspendLayout();
        groupBox3.SuspendLayout();
        panel1.SuspendLayout();
        SuspendLayout();
        BtSalvar.AccessibleRole = AccessibleRole.None;
        BtSalvar.BackColor = Color.Transparent;
        BtSalvar.FlatStyle = FlatStyle.Flat;
        BtSalvar.Image = Resources.Salvar_32;
        BtSalvar.Location = new Point(356, 351);
        BtSalvar.Name = "BtSalvar";
        BtSalvar.Size = new Size(123, 44);
        BtSalvar.TabIndex = 6;
        BtSalvar.Text = "  SALVAR";
        BtSalvar.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtSalvar.UseVisualStyleBackColor = false;
        BtSalvar.Click += new EventHandler(BtSalvar_Click);
        BtVoltar.AccessibleRole = AccessibleRole.None;
        BtVoltar.BackColor = Color.Transparent;
        BtVoltar.FlatStyle = FlatStyle.Flat;
        BtVoltar.Image = Resources.Close_32;
        BtVoltar.Location = new Point(113, 351);
        BtVoltar.Name = "BtVoltar";
        BtVoltar.Size = new Size(129, 44);
        BtVoltar.TabIndex = 8;
        BtVoltar.Text = "  SAIR";
        BtVoltar.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtVoltar.UseVisualStyleBackColor = false;
        BtVoltar.Click += new EventHandler(BtVoltar_Click);
        txtLogomarca.Font = new Font("Microsoft Sans Serif", 12f);
        txtLogomarca.Location = new Point(17, 35);
        txtLogomarca.Margin = new Padding(4, 3, 4, 3);
        txtLogomarca.Name = "txtLogomarca";
        txtLogomarca.Size = new Size(300, 26);
        txtLogomarca.TabIndex = 79;
        BtnLogoMarca.FlatStyle = FlatStyle.Popup;
        BtnLogoMarca.Font = new Font("Microsoft Sans Serif", 9.75f);
        BtnLogoMarca.Image = Resources.Pasta;
        BtnLogoMarca.Location = new Point(322, 31);
        BtnLogoMarca.Margin = new Padding(4, 3, 4, 3);
        BtnLogoMarca.Name = "BtnLogoMarca";
        BtnLogoMarca.Size = new Size(31, 28);
        BtnLogoMarca.TabIndex = 81;
        BtnLogoMarca.Text = "...";
        BtnLogoMarca.UseVisualStyleBackColor = true;
        BtnLogoMarca.Click += new EventHandler(BtnSelectLog_Click);
        label2.AutoSize = true;
        label2.Font = new Font("Microsoft Sans Serif", 9.75f);
        label2.Location = new Point(15, 16);
        label2.Margin = new Padding(4, 0, 4, 0);
        label2.Name = "label2";
        label2.Size = new Size(38, 16);
        label2.TabIndex = 80;
        label2.Text = "Logo";
        label36.AutoSize = true;
        label36.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        label36.Location = new Point(15, 69);
        label36.Margin = new Padding(4, 0, 4, 0);
        label36.Name = "label36";
        label36.Size = new Size(127, 16);
        label36.TabIndex = 26;
        label36.Text = "Pasta Arquivos NFe";
        txtArqNFe.Font = new Font("Microsoft Sans Serif", 12f);
        txtArqNFe.Location = new Point(17, 88);
        txtArqNFe.Margin = new Padding(4, 3, 4, 3);
        txtArqNFe.Name = "txtArqNFe";
        txtArqNFe.Size = new Size(300, 26);
        txtArqNFe.TabIndex = 25;
        groupBox4.Controls.Add(txtCertNumero);
        groupBox4.Controls.Add(label9);
        groupBox4.Controls.Add(label8);
        groupBox4.Controls.Add(txtCertPassword);
        groupBox4.Controls.Add(label7);
        groupBox4.Controls.Add(txtCertPath);
        groupBox4.Controls.Add(btnSelecionarCertificado);
        groupBox4.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
        groupBox4.ForeColor = Color.White;
        groupBox4.Location = new Point(17, 199);
        groupBox4.Margin = new Padding(4, 3, 4, 3);
        groupBox4.Name = "groupBox4";
        groupBox4.Padding = new Padding(4, 3, 4, 3);
        groupBox4.Size = new Size(513, 136);
        groupBox4.TabIndex = 14;
        groupBox4.TabStop = false;
        groupBox4.Text = "Certificados";
        txtCertNumero.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
        txtCertNumero.Location = new Point(295, 98);
        txtCertNumero.Margin = new Padding(4, 3, 4, 3);
        txtCertNumero.Name = "txtCertNumero";
        txtCertNumero.Size = new Size(167, 26);
        txtCertNumero.TabIndex = 13;
        label9.AutoSize = true;
        label9.Font = new Font("Microsoft Sans Serif", 9.75f);
        label9.Location = new Point(295, 79);
        label9.Margin = new Padding(4, 0, 4, 0);
        label9.Name = "label9";
        label9.Size = new Size(109, 16);
        label9.TabIndex = 12;
        label9.Text = "Número de Série";
        label8.AutoSize = true;
        label8.Font = new Font("Microsoft Sans Serif", 9.75f);
        label8.Location = new Point(7, 79);
        label8.Margin = new Padding(4, 0, 4, 0);
        label8.Name = "label8";
        label8.Size = new Size(46, 16);
        label8.TabIndex = 11;
        label8.Text = "Senha";
        txtCertPassword.Font = new Font("Microsoft Sans Serif", 12f);
        txtCertPassword.Location = new Point(9, 98);
        txtCertPassword.Margin = new Padding(4, 3, 4, 3);
        txtCertPassword.Name = "txtCertPassword";
        txtCertPassword.PasswordChar = '*';
        txtCertPassword.Size = new Size(262, 26);
        txtCertPassword.TabIndex = 10;
        label7.AutoSize = true;
        label7.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        label7.Location = new Point(7, 26);
        label7.Margin = new Padding(4, 0, 4, 0);
        label7.Name = "label7";
        label7.Size = new Size(60, 16);
        label7.TabIndex = 8;
        label7.Text = "Caminho";
        txtCertPath.Font = new Font("Microsoft Sans Serif", 12f);
        txtCertPath.Location = new Point(7, 42);
        txtCertPath.Margin = new Padding(4, 3, 4, 3);
        txtCertPath.Name = "txtCertPath";
        txtCertPath.Size = new Size(455, 26);
        txtCertPath.TabIndex = 6;
        btnSelecionarCertificado.FlatStyle = FlatStyle.Popup;
        btnSelecionarCertificado.Image = Resources.Pasta;
        btnSelecionarCertificado.Location = new Point(470, 40);
        btnSelecionarCertificado.Margin = new Padding(4, 3, 4, 3);
        btnSelecionarCertificado.Name = "btnSelecionarCertificado";
        btnSelecionarCertificado.Size = new Size(31, 28);
        btnSelecionarCertificado.TabIndex = 9;
        btnSelecionarCertificado.Text = "...";
        btnSelecionarCertificado.UseVisualStyleBackColor = true;
        btnSelecionarCertificado.Click += new EventHandler(BtnSelecionarCertificado_Click);
        label1.AutoSize = true;
        label1.Font = new Font("Microsoft Sans Serif", 9.75f);
        label1.Location = new Point(15, 128);
        label1.Margin = new Padding(4, 0, 4, 0);
        label1.Name = "label1";
        label1.Size = new Size(69, 16);
        label1.TabIndex = 7;
        label1.Text = "Uf Destino";
        cmbUfDestino.DropDownStyle = ComboBoxStyle.DropDownList;
        cmbUfDestino.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
        cmbUfDestino.FormattingEnabled = true;
        cmbUfDestino.Items.AddRange(new object[27]
        {
            "AC", "AL", "AM", "AP", "BA", "CE", "DF", "ES", "GO", "MA",
            "MG", "MS", "MT", "PA", "PB", "PE", "PI", "PR", "RJ", "RN",
            "RO", "RR", "RS", "SC", "SE", "SP", "TO"
        });
        cmbUfDestino.Location = new Point(15, 146);
        cmbUfDestino.Margin = new Padding(4, 3, 4, 3);
        cmbUfDestino.Name = "cmbUfDestino";
        cmbUfDestino.Size = new Size(78, 28);
        cmbUfDestino.TabIndex = 8;
        groupBox3.Controls.Add(rdbProducao);
        groupBox3.Controls.Add(rdbHomologacao);
        groupBox3.Font = new Font("Microsoft Sans Serif", 9.75f);
        groupBox3.ForeColor = Color.White;
        groupBox3.Location = new Point(399, 16);
        groupBox3.Margin = new Padding(4, 3, 4, 3);
        groupBox3.Name = "groupBox3";
        groupBox3.Padding = new Padding(4, 3, 4, 3);
        groupBox3.Size = new Size(131, 80);
        groupBox3.TabIndex = 9;
        groupBox3.TabStop = false;
        groupBox3.Text = "Ambiente";
        rdbProducao.AutoSize = true;
        rdbProducao.Font = new Font("Microsoft Sans Serif", 9.75f);
        rdbProducao.Location = new Point(8, 25);
        rdbProducao.Margin = new Padding(4, 3, 4, 3);
        rdbProducao.Name = "rdbProducao";
        rdbProducao.Size = new Size(84, 20);
        rdbProducao.TabIndex = 1;
        rdbProducao.Text = "Produção";
        rdbProducao.UseVisualStyleBackColor = true;
        rdbHomologacao.AutoSize = true;
        rdbHomologacao.Checked = true;
        rdbHomologacao.Font = new Font("Microsoft Sans Serif", 9.75f);
        rdbHomologacao.Location = new Point(8, 51);
        rdbHomologacao.Margin = new Padding(4, 3, 4, 3);
        rdbHomologacao.Name = "rdbHomologacao";
        rdbHomologacao.Size = new Size(112, 20);
        rdbHomologacao.TabIndex = 0;
        rdbHomologacao.TabStop = true;
        rdbHomologacao.Text = "Homologação";
        rdbHomologacao.UseVisualStyleBackColor = true;
        BtStatusServiço.BackColor = Color.Transparent;
        BtStatusServiço.FlatStyle = FlatStyle.Flat;
        BtStatusServiço.Location = new Point(113, 146);
        BtStatusServiço.Name = "BtStatusServiço";
        BtStatusServiço.Size = new Size(156, 28);
        BtStatusServiço.TabIndex = 37;
        BtStatusServiço.Text = "Status de serviço";
        BtStatusServiço.UseVisualStyleBackColor = false;
        BtStatusServiço.Click += new EventHandler(BtStatusServiço_Click);
        btnArquivoNfe.FlatStyle = FlatStyle.Popup;
        btnArquivoNfe.Font = new Font("Microsoft Sans Serif", 9.75f);
        btnArquivoNfe.Image = Resources.Pasta;
        btnArquivoNfe.Location = new Point(324, 86);
        btnArquivoNfe.Margin = new Padding(4, 3, 4, 3);
        btnArquivoNfe.Name = "btnArquivoNfe";
        btnArquivoNfe.Size = new Size(31, 28);
        btnArquivoNfe.TabIndex = 82;
        btnArquivoNfe.Text = "...";
        btnArquivoNfe.UseVisualStyleBackColor = true;
        panel1.BackColor = Color.FromArgb(28, 28, 28);
        panel1.Controls.Add(cmbUfDestino);
        panel1.Controls.Add(label1);
        panel1.Controls.Add(btnArquivoNfe);
        panel1.Controls.Add(groupBox4);
        panel1.Controls.Add(groupBox3);
        panel1.Controls.Add(BtStatusServiço);
        panel1.Controls.Add(label2);
        panel1.Controls.Add(BtSalvar);
        panel1.Controls.Add(txtLogomarca);
        panel1.Controls.Add(label36);
        panel1.Controls.Add(BtnLogoMarca);
        panel1.Controls.Add(txtArqNFe);
        panel1.Controls.Add(BtVoltar);
        panel1.Location = new Point(4, 12);
        panel1.Name = "panel1";
        panel1.Size = new Size(601, 395);
        panel1.TabIndex = 83;
        base.AutoScaleDimensions = new SizeF(7f, 17f);
        base.AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.Red;
        base.ClientSize = new Size(609, 411);
        base.Controls.Add(panel1);
        Font = new Font("Segoe UI", 10f);
        ForeColor = Color.White;
        base.FormBorderStyle = FormBorderStyle.None;
        base.Name = "ConfigNfe";
        base.StartPosition = FormStartPosition.CenterScreen;
        base.FormClosing += new FormClosingEventHandler(ConfigNfe_FormClosing);
        base.Load += new EventHandler(ConfigNfe_Load);
        groupBox4.ResumeLayout(false);
        groupBox4.PerformLayout();
        groupBox3.ResumeLayout(false);
        groupBox3.PerformLayout();
        panel1.ResumeLayout(false);
        panel1.PerformLayout();
        ResumeLayout(false);
    }
}
