/*
 * Settings screen for sales, purchases, printing, NF-e and filters, where most changes are saved
 * the moment the user makes them. The Load handler fills every control from the in-memory Config,
 * ConfigGerais and Filtros objects, then attaches the change handlers. Each handler writes through
 * MySql.WriteMySql or ConfigGerais.SetConfigGeral and copies the new value into memory only when
 * that call returns true; otherwise it puts the control back. The shared Carregando flag keeps
 * those programmatic reverts from triggering another write. Folder paths are saved with
 * ConfigSistema.SerealizarConfig, and the email and ESP32 IP are saved only when their SALVAR
 * buttons are clicked.
 */
namespace BrinoNor.Conf;

public class ConfigVendaCompra : Form
{
    private System.ComponentModel.IContainer components;
    private GroupBox groupBox1;
    private CheckBox CbDataVendaProximoDia;
    private CheckBox CbPlanilhaProximoDia;
    private CheckBox CbPerguntarGerarBoletoNfe;
    private CheckBox CbModificarPlanilhas;
    private CheckBox CbMostrarApelidoVencNfe;
    private CheckBox CbDupliPedExel;
    private CheckBox CbGetTabelasExelDiferente;
    private Label label7;
    private Panel PanelOrientacao;
    private RadioButton RbPlanilhaHorizontal;
    private RadioButton RbPlanilhaVertical;
    private GroupBox groupBox3;
    private Label label2;
    private ComboBox CbFormasPag;
    private Label label8;
    private Panel PanelPrazo;
    private RadioButton Rb1Semana;
    private RadioButton Rb2Semana;
    private RadioButton Rb3Semanas;
    private RadioButton Rb4Semanas;
    private GroupBox groupBox4;
    private Label label1;
    private TextBox TxtCaminhoPlanilhas;
    private Button BtCaminhoPlanilhas;
    private Label label3;
    private TextBox TxtCaminhoPdf;
    private Button BtCaminhoPdf;
    private ComboBox CbOrigemPlanilha;
    private GroupBox groupBox7;
    private CheckBox CbProdOrdemAlfabetica;
    private CheckBox CbMostrarTotalDia;
    private CheckBox CbMostrarPorcDesc;
    private CheckBox CbMostrarNumeroPedidoProdDeta;
    private GroupBox groupBox2;
    private CheckBox CbLogManifesto;
    private CheckBox CbJustCancNfe;
    private Button BtExpotCert;
    private GroupBox groupBox5;
    private Label label5;
    private TextBox TxtEmail;
    private Button BtSalvarEmail;
    private Label label4;
    private TextBox TxtIpEsp32;
    private Button BtIpEsp32;
    private GroupBox groupBox6;
    private CheckBox CbFiltro1;
    private TextBox TxtFiltro1;
    private CheckBox CbFiltro2;
    private TextBox TxtFiltro2;
    private CheckBox CbFiltro3;
    private TextBox TxtFiltro3;
    /// <summary>
    /// Despite its prefix, this is a toggle CheckBox, saved through Geral like the other
    /// ConfigGerais toggles.
    /// </summary>
    private CheckBox BtWhatsAppBrinoNor;

    /// <summary>
    /// InitializeComponent has to run first, because the buttons it styles do not exist until it
    /// creates them.
    /// </summary>
    public ConfigVendaCompra()
    {
        InitializeComponent();
        Tela.EstilizarBotao(BtCaminhoPlanilhas);
        Tela.EstilizarBotao(BtCaminhoPdf);
        Tela.EstilizarBotao(BtExpotCert);
        Tela.EstilizarBotao(BtSalvarEmail, Tela.Verde);
        Tela.EstilizarBotao(BtIpEsp32, Tela.Verde);
    }

    private static readonly System.Text.RegularExpressions.Regex Ip =
        new(@"^((25[0-5]|2[0-4]\d|1\d{2}|[1-9]?\d)\.){3}(25[0-5]|2[0-4]\d|1\d{2}|[1-9]?\d)$",
            System.Text.RegularExpressions.RegexOptions.Compiled |
            System.Text.RegularExpressions.RegexOptions.CultureInvariant);

    // Enquanto a tela carrega, os callbacks de Checked/SelectedIndexChanged ficam inertes,
    // assim montar a tela não grava nada nem chama o banco.
    private bool Carregando = true;

    /// <summary>
    /// Runs in two phases: first copy stored values into the controls, then attach the handlers
    /// that persist changes. No CheckedChanged or SelectedIndexChanged handlers exist yet while the
    /// values are being set, so filling the screen writes nothing.
    /// </summary>
    private void ConfigVendaCompra_Load(object sender, EventArgs e)
    {
        CbDataVendaProximoDia.Checked = Config.ConfvendaCompra.ProximoDia;
        CbPlanilhaProximoDia.Checked = Config.ConfvendaCompra.ProximoDiaPlanilha;
        CbModificarPlanilhas.Checked = Config.ConfvendaCompra.ModificarPlanilhas;
        CbMostrarApelidoVencNfe.Checked = Config.ConfvendaCompra.MostrarApelidoVencNfe;
        CbDupliPedExel.Checked = Config.ConfvendaCompra.DuplicarPedPlanilha;
        CbGetTabelasExelDiferente.Checked = Config.ConfvendaCompra.GetTabelasExelDiferente;
        // The sub-option can only be used when duplication is on, so its enabled state follows the
        // loaded parent value.
        CbGetTabelasExelDiferente.Enabled = CbDupliPedExel.Checked;
        CbPerguntarGerarBoletoNfe.Checked = ConfigGerais.ConfigGeral.Config_Boleto.PerguntarGerarBoletoDepoisNfe;
        CbMostrarNumeroPedidoProdDeta.Checked = ConfigGerais.ConfigGeral.Config_Impressao.MostrarNumPedProdDetalhado;
        CbMostrarTotalDia.Checked = ConfigGerais.ConfigGeral.Config_Impressao.MostrarTotalDia;
        CbLogManifesto.Checked = ConfigGerais.ConfigGeral.Config_Nf.LogManifesto;
        CbJustCancNfe.Checked = ConfigGerais.ConfigGeral.Config_Nf.JustCancelamento;
        CbMostrarPorcDesc.Checked = ConfigGerais.ConfigGeral.Config_Impressao.MostrarPorcDesconto;
        CbProdOrdemAlfabetica.Checked = ConfigGerais.ConfigGeral.Config_CompraVenda.ProdOrdemAlfabetica;
        BtWhatsAppBrinoNor.Checked = ConfigGerais.ConfigGeral.Config_CompraVenda.WhatsAppBrinoNor;
        TxtCaminhoPlanilhas.Text = Config.ConfigSistema.CaminhoPlanilhas;
        TxtCaminhoPdf.Text = Config.ConfigSistema.CaminhoPdf;
        TxtEmail.Text = Config.ConfGerais.Email;
        TxtIpEsp32.Text = ConfigGerais.ConfigGeral.TabCompras.IpEsp32;
        CbOrigemPlanilha.SelectedIndex = ConfigGerais.ConfigGeral.ConfigPlanilha.OrigemEfetiva;

        if (Config.ConfvendaCompra.PlanOrientacaoVertical)
            RbPlanilhaVertical.Checked = true;
        else
            RbPlanilhaHorizontal.Checked = true;

        // The array position is weeks minus one, so PrazoSemanas 3 checks Rb3Semanas; a stored 0
        // or 5 leaves no prazo button checked.
        var prazos = new[] { Rb1Semana, Rb2Semana, Rb3Semanas, Rb4Semanas };
        if (Config.ConfvendaCompra.PrazoSemanas is >= 1 and <= 4)
            prazos[Config.ConfvendaCompra.PrazoSemanas - 1].Checked = true;

        // An index outside the four items leaves the combo with nothing selected instead of
        // assigning an invalid index.
        if (Config.ConfvendaCompra.FormaPagCompra >= 0 &&
            Config.ConfvendaCompra.FormaPagCompra < CbFormasPag.Items.Count)
            CbFormasPag.SelectedIndex = Config.ConfvendaCompra.FormaPagCompra;

        Banco(CbDataVendaProximoDia, "DataProxDia",
            v => Config.ConfvendaCompra.ProximoDia = v);
        Banco(CbPlanilhaProximoDia, "PlanProxDia",
            v => Config.ConfvendaCompra.ProximoDiaPlanilha = v);
        Banco(CbMostrarApelidoVencNfe, "MostrarApelidoVencNfe",
            v => Config.ConfvendaCompra.MostrarApelidoVencNfe = v);
        Banco(CbModificarPlanilhas, "ModificarPlanilhas",
            v => Config.ConfvendaCompra.ModificarPlanilhas = v);
        Banco(CbGetTabelasExelDiferente, "GetTabelasExelDiferente",
            v => Config.ConfvendaCompra.GetTabelasExelDiferente = v);

        // Sendo registrado primeiro, o "desliga a sub-opção" roda depois de ter gravado.
        Banco(CbDupliPedExel, "DuplicarPedPlanilha", v =>
        {
            // Clearing a checked sub-option here fires that box's own Banco handler (Carregando is
            // false), which writes GetTabelasExelDiferente as false too. If the parent write
            // fails, Reverter flips the parent back without running this lambda, so the sub-option
            // stays as it was.
            Config.ConfvendaCompra.DuplicarPedPlanilha = v;
            if (!v) CbGetTabelasExelDiferente.Checked = false;
            CbGetTabelasExelDiferente.Enabled = v;
        });

        // Os dois radios usam o mesmo registro do banco, por isso só grava o marcado.
        RbPlanilhaVertical.CheckedChanged += (_, _) =>
        {
            if (Carregando) return;
            // Clicking HORIZONTAL unchecks VERTICAL in the same panel, so this one handler also
            // sees that change and stores false.
            if (MySql.WriteMySql(
                    $"update confvendacompra set PlanOrientacaoVertical = {RbPlanilhaVertical.Checked};", 1))
                Config.ConfvendaCompra.PlanOrientacaoVertical = RbPlanilhaVertical.Checked;
            else
            {
                // On a failed write, the radios are restored from the stored flag while Carregando
                // is true, so restoring does not write again.
                Carregando = true;
                if (Config.ConfvendaCompra.PlanOrientacaoVertical)
                    RbPlanilhaVertical.Checked = true;
                else
                    RbPlanilhaHorizontal.Checked = true;
                Carregando = false;
            }
        };

        CbFormasPag.SelectedIndexChanged += (_, _) =>
        {
            // Index -1 means nothing is selected and has no value to store.
            if (Carregando || CbFormasPag.SelectedIndex < 0) return;
            if (MySql.WriteMySql(
                    $"update confvendacompra set formaPagCompra = {CbFormasPag.SelectedIndex};", 1))
                Config.ConfvendaCompra.FormaPagCompra = CbFormasPag.SelectedIndex;
            else
            {
                Carregando = true;
                int antes = Config.ConfvendaCompra.FormaPagCompra;
                // For example, a stored FormaPagCompra of 2 selects QUINZENA again, while a stored
                // 7 (past the four items) clears the selection.
                CbFormasPag.SelectedIndex = antes is >= 0 && antes < CbFormasPag.Items.Count
                    ? antes
                    : -1;
                Carregando = false;
            }
        };

        for (int i = 0; i < prazos.Length; i++)
        {
            // A fresh copy of the week count and button for each pass, so each lambda keeps its
            // own 1 to 4 value rather than the final loop index.
            int semanas = i + 1;
            var rb = prazos[i];
            rb.CheckedChanged += (_, _) =>
            {
                // Moving from 2 to 3 weeks raises CheckedChanged on both buttons. The unchecked
                // Rb2Semana returns here, and only Rb3Semanas writes 3.
                if (Carregando || !rb.Checked) return;
                if (MySql.WriteMySql($"update confvendacompra set PrazoSemanas = {semanas};", 1))
                    Config.ConfvendaCompra.PrazoSemanas = semanas;
                else
                {
                    Carregando = true;
                    int antes = Config.ConfvendaCompra.PrazoSemanas;
                    // If the stored value was outside 1 to 4, no button was checked before, so the
                    // rejected one is simply unchecked.
                    if (antes is >= 1 and <= 4)
                        prazos[antes - 1].Checked = true;
                    else
                        rb.Checked = false;
                    Carregando = false;
                }
            };
        }

        Geral(CbProdOrdemAlfabetica, c => c.Config_CompraVenda.ProdOrdemAlfabetica,
            v => ConfigGerais.ConfigGeral.Config_CompraVenda.ProdOrdemAlfabetica = v);
        Geral(CbPerguntarGerarBoletoNfe, c => c.Config_Boleto.PerguntarGerarBoletoDepoisNfe,
            v => ConfigGerais.ConfigGeral.Config_Boleto.PerguntarGerarBoletoDepoisNfe = v);
        Geral(CbMostrarPorcDesc, c => c.Config_Impressao.MostrarPorcDesconto,
            v => ConfigGerais.ConfigGeral.Config_Impressao.MostrarPorcDesconto = v);
        Geral(CbLogManifesto, c => c.Config_Nf.LogManifesto,
            v => ConfigGerais.ConfigGeral.Config_Nf.LogManifesto = v);
        Geral(CbMostrarNumeroPedidoProdDeta, c => c.Config_Impressao.MostrarNumPedProdDetalhado,
            v => ConfigGerais.ConfigGeral.Config_Impressao.MostrarNumPedProdDetalhado = v);
        Geral(CbJustCancNfe, c => c.Config_Nf.JustCancelamento,
            v => ConfigGerais.ConfigGeral.Config_Nf.JustCancelamento = v);
        Geral(CbMostrarTotalDia, c => c.Config_Impressao.MostrarTotalDia,
            v => ConfigGerais.ConfigGeral.Config_Impressao.MostrarTotalDia = v);
        Geral(BtWhatsAppBrinoNor, c => c.Config_CompraVenda.WhatsAppBrinoNor,
            v => ConfigGerais.ConfigGeral.Config_CompraVenda.WhatsAppBrinoNor = v);

        // Where Pedidos' IMPORTAR PLANILHA takes the day's sheet from: 0 the Excel file in the
        // spreadsheet folder, 1 the Google Sheet of the saved link, 2 the program's spreadsheet.
        CbOrigemPlanilha.SelectedIndexChanged += (_, _) =>
        {
            if (Carregando) return;
            // The user's choice is written to Origem, but a failed write falls back to
            // OrigemEfetiva, the same value Load uses for the initial selection.
            if (ConfigGerais.SetConfigGeral(c => c.ConfigPlanilha.Origem, CbOrigemPlanilha.SelectedIndex))
                ConfigGerais.ConfigGeral.ConfigPlanilha.Origem = CbOrigemPlanilha.SelectedIndex;
            else
            {
                Carregando = true;
                CbOrigemPlanilha.SelectedIndex = ConfigGerais.ConfigGeral.ConfigPlanilha.OrigemEfetiva;
                Carregando = false;
            }
        };

        // The three arrays are parallel: position i holds the toggle, the name box and the object
        // for filter row Id i+1.
        var cbFiltro = new[] { CbFiltro1, CbFiltro2, CbFiltro3 };
        var txtFiltro = new[] { TxtFiltro1, TxtFiltro2, TxtFiltro3 };
        var filtro = new[] { Filtros.Filtro1, Filtros.Filtro2, Filtros.Filtro3 };
        for (int i = 0; i < 3; i++)
        {
            cbFiltro[i].Checked = filtro[i].Ativo;
            txtFiltro[i].Text = filtro[i].Nome;
            // The name can only be edited while its filter is active.
            txtFiltro[i].Enabled = filtro[i].Ativo;

            int id = i + 1;
            var cb = cbFiltro[i];
            var txt = txtFiltro[i];
            var obj = filtro[i];

            cb.CheckedChanged += (_, _) =>
            {
                if (Carregando) return;
                bool v = cb.Checked;
                // The in-memory Ativo and the text box state change only after the row update
                // succeeds; on failure the toggle is flipped back.
                if (!MySql.WriteMySql($"update Filtros set Ativo = {v} where Id = {id}", 1))
                {
                    Reverter(cb);
                    return;
                }

                obj.Ativo = v;
                txt.Enabled = v;
            };

            // Só grava no Leave, digitar a cada tecla bateria um update por letra.
            txt.Leave += (_, _) =>
            {
                // Leave has no Carregando check; it only runs on user focus changes. If the write
                // fails, obj.Nome stays old, so the next Leave retries the same text.
                string nome = txt.Text.Trim();
                if (nome == obj.Nome) return;
                if (MySql.WriteMySql($"update Filtros set Nome = '{Tela.Sql(nome)}' where Id = {id}", 1))
                    obj.Nome = nome;
            };
        }

        // From here on, user changes go to the handlers above; Reverter and the rollback branches
        // set the flag back to true only briefly.
        Carregando = false;
    }

    /// <summary>
    /// Wires a confvendacompra toggle: the checkbox value goes into the named column, and aplicar
    /// then copies it into memory. The column name goes straight into the SQL text, so it must be
    /// one of the fixed literals passed in Load.
    /// </summary>
    private void Banco(CheckBox cb, string coluna, Action<bool> aplicar)
    {
        cb.CheckedChanged += (_, _) =>
        {
            if (Carregando) return;
            if (MySql.WriteMySql($"update confvendacompra set {coluna} = {cb.Checked};", 1))
                aplicar(cb.Checked);
            else
                Reverter(cb);
        };
    }

    /// <summary>
    /// Same pattern as Banco, but saves through ConfigGerais.SetConfigGeral. The expression chooses
    /// the field, and the bool result decides between aplicar and Reverter.
    /// </summary>
    private void Geral(CheckBox cb, System.Linq.Expressions.Expression<Func<ConfigGerais, bool>> campo,
        Action<bool> aplicar)
    {
        cb.CheckedChanged += (_, _) =>
        {
            if (Carregando) return;
            if (ConfigGerais.SetConfigGeral(campo, cb.Checked))
                aplicar(cb.Checked);
            else
                Reverter(cb);
        };
    }

    // Devolve o checkbox pro estado gravado, sem disparar o evento de novo.
    private void Reverter(CheckBox cb)
    {
        Carregando = true;
        // The handler ran because the user flipped the box, so the saved state is the opposite of
        // the current one.
        cb.Checked = !cb.Checked;
        Carregando = false;
    }

    /// <summary>
    /// The dialog starts at the current folder. Cancelling changes nothing; OK stores the path in
    /// the local system config and serializes it, without touching MySQL.
    /// </summary>
    private void BtCaminhoPlanilhas_Click(object sender, EventArgs e)
    {
        using var dialog = new FolderBrowserDialog();
        dialog.SelectedPath = TxtCaminhoPlanilhas.Text;

        if (dialog.ShowDialog(this) != DialogResult.OK) return;

        TxtCaminhoPlanilhas.Text = dialog.SelectedPath;
        Config.ConfigSistema.CaminhoPlanilhas = dialog.SelectedPath;
        ConfigSistema.SerealizarConfig();
    }

    /// <summary>
    /// Same flow as the spreadsheet folder, but for the PDF and photos folder.
    /// </summary>
    private void BtCaminhoPdf_Click(object sender, EventArgs e)
    {
        using var dialog = new FolderBrowserDialog();
        dialog.SelectedPath = TxtCaminhoPdf.Text;

        if (dialog.ShowDialog(this) != DialogResult.OK) return;

        TxtCaminhoPdf.Text = dialog.SelectedPath;
        Config.ConfigSistema.CaminhoPdf = dialog.SelectedPath;
        ConfigSistema.SerealizarConfig();
    }

    /// <summary>
    /// An empty field is allowed and saves an empty email; any other text must parse as a
    /// MailAddress. A failed database write returns silently and leaves Config.ConfGerais.Email
    /// unchanged.
    /// </summary>
    private void BtSalvarEmail_Click(object sender, EventArgs e)
    {
        string email = TxtEmail.Text.Trim();
        if (email.Length > 0 && !System.Net.Mail.MailAddress.TryCreate(email, out _))
        {
            Global.Aviso("Esse email não é válido.");
            TxtEmail.Focus();
            return;
        }

        if (!MySql.WriteMySql($"update conf set Email = '{Tela.Sql(email)}';", 1)) return;

        Config.ConfGerais.Email = email;
        Global.Aviso("Salvo com sucesso");
    }

    /// <summary>
    /// An empty field is valid and saves "", which the confirmation message reports as sending to
    /// the ESP32 being turned off. The in-memory IP changes only if SetConfigGeral returns true.
    /// </summary>
    private void BtIpEsp32_Click(object sender, EventArgs e)
    {
        string ip = TxtIpEsp32.Text.Trim();
        if (ip.Length > 0 && !Ip.IsMatch(ip))
        {
            Global.Aviso("IP inválido. Exemplo: 192.168.0.50");
            TxtIpEsp32.Focus();
            return;
        }

        if (!ConfigGerais.SetConfigGeral(c => c.TabCompras.IpEsp32, ip)) return;

        ConfigGerais.ConfigGeral.TabCompras.IpEsp32 = ip;
        Global.Aviso(ip.Length > 0 ? "IP salvo." : "Envio para o ESP32 desligado.");
    }

    /// <summary>
    /// Steps run in order: choose the .pfx, type its password, choose where to save the .cer, then
    /// load and export. Cancelling either file dialog stops the flow. Cancelling the password box
    /// yields an empty string and the flow continues. Any failure while loading or exporting, such
    /// as a wrong password, is shown as a message, and the certificate object is disposed on both
    /// paths.
    /// </summary>
    private void BtExpotCert_Click(object sender, EventArgs e)
    {
        using OpenFileDialog ofd = new()
        {
            Filter = "Certificado PFX (*.pfx)|*.pfx", Multiselect = false
        };
        if (ofd.ShowDialog(this) != DialogResult.OK) return;

        string senha = Microsoft.VisualBasic.Interaction.InputBox(
            "Digite a senha do certificado PFX:", "Senha do Certificado");

        using SaveFileDialog sfd = new()
        {
            Filter = "Certificado CER (*.cer)|*.cer", FileName = "certificado_publico.cer"
        };
        if (sfd.ShowDialog(this) != DialogResult.OK) return;

        try
        {
            using var cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(
                ofd.FileName, senha);
            PfxHelper.SalvarCertificadoPublicoEmArquivoCer(cert, sfd.FileName);
            Global.Aviso("Certificado público exportado com sucesso.");
        }
        catch (Exception ex)
        {
            Global.Aviso("Erro ao exportar o certificado: " + ex.Message);
        }
    }

    /// <summary>
    /// Disposes the designer container only on an explicit dispose, then lets the base form release
    /// its controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds and lays out every control, and attaches only the Load and button Click handlers. The
    /// order of the combo Items defines the stored numbers: FormaPagCompra 0 to 3 means DIARIAMENTE
    /// to MENSAL, and the origin index 0 to 2 follows the three import options, so reordering them
    /// changes what saved values mean.
    /// </summary>
    private void InitializeComponent()
    {
        groupBox1 = new GroupBox();
        CbDataVendaProximoDia = new CheckBox();
        CbPlanilhaProximoDia = new CheckBox();
        CbPerguntarGerarBoletoNfe = new CheckBox();
        CbModificarPlanilhas = new CheckBox();
        CbMostrarApelidoVencNfe = new CheckBox();
        CbDupliPedExel = new CheckBox();
        CbGetTabelasExelDiferente = new CheckBox();
        label7 = new Label();
        PanelOrientacao = new Panel();
        RbPlanilhaHorizontal = new RadioButton();
        RbPlanilhaVertical = new RadioButton();
        groupBox3 = new GroupBox();
        label2 = new Label();
        CbFormasPag = new ComboBox();
        label8 = new Label();
        PanelPrazo = new Panel();
        Rb1Semana = new RadioButton();
        Rb2Semana = new RadioButton();
        Rb3Semanas = new RadioButton();
        Rb4Semanas = new RadioButton();
        groupBox4 = new GroupBox();
        label1 = new Label();
        TxtCaminhoPlanilhas = new TextBox();
        BtCaminhoPlanilhas = new Button();
        label3 = new Label();
        TxtCaminhoPdf = new TextBox();
        BtCaminhoPdf = new Button();
        CbOrigemPlanilha = new ComboBox();
        groupBox7 = new GroupBox();
        CbProdOrdemAlfabetica = new CheckBox();
        CbMostrarTotalDia = new CheckBox();
        CbMostrarPorcDesc = new CheckBox();
        CbMostrarNumeroPedidoProdDeta = new CheckBox();
        groupBox2 = new GroupBox();
        CbLogManifesto = new CheckBox();
        CbJustCancNfe = new CheckBox();
        BtExpotCert = new Button();
        groupBox5 = new GroupBox();
        label5 = new Label();
        TxtEmail = new TextBox();
        BtSalvarEmail = new Button();
        label4 = new Label();
        TxtIpEsp32 = new TextBox();
        BtIpEsp32 = new Button();
        groupBox6 = new GroupBox();
        CbFiltro1 = new CheckBox();
        TxtFiltro1 = new TextBox();
        CbFiltro2 = new CheckBox();
        TxtFiltro2 = new TextBox();
        CbFiltro3 = new CheckBox();
        TxtFiltro3 = new TextBox();
        BtWhatsAppBrinoNor = new CheckBox();
        groupBox1.SuspendLayout();
        PanelOrientacao.SuspendLayout();
        groupBox3.SuspendLayout();
        PanelPrazo.SuspendLayout();
        groupBox4.SuspendLayout();
        groupBox7.SuspendLayout();
        groupBox2.SuspendLayout();
        groupBox5.SuspendLayout();
        groupBox6.SuspendLayout();
        SuspendLayout();
        // 
        // groupBox1
        // 
        groupBox1.Controls.Add(CbDataVendaProximoDia);
        groupBox1.Controls.Add(CbPlanilhaProximoDia);
        groupBox1.Controls.Add(CbPerguntarGerarBoletoNfe);
        groupBox1.Controls.Add(CbModificarPlanilhas);
        groupBox1.Controls.Add(CbMostrarApelidoVencNfe);
        groupBox1.Controls.Add(CbDupliPedExel);
        groupBox1.Controls.Add(CbGetTabelasExelDiferente);
        groupBox1.Controls.Add(label7);
        groupBox1.Controls.Add(PanelOrientacao);
        groupBox1.Font = new Font("Segoe UI", 10F);
        groupBox1.ForeColor = Color.FromArgb(110, 170, 255);
        groupBox1.Location = new Point(9, 4);
        groupBox1.Name = "groupBox1";
        groupBox1.Size = new Size(436, 374);
        groupBox1.TabIndex = 0;
        groupBox1.TabStop = false;
        groupBox1.Text = "Vendas";
        // 
        // CbDataVendaProximoDia
        // 
        CbDataVendaProximoDia.Appearance = Appearance.Button;
        CbDataVendaProximoDia.BackColor = Color.FromArgb(40, 40, 43);
        CbDataVendaProximoDia.FlatAppearance.BorderSize = 0;
        CbDataVendaProximoDia.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbDataVendaProximoDia.FlatStyle = FlatStyle.Flat;
        CbDataVendaProximoDia.Font = new Font("Segoe UI", 10F);
        CbDataVendaProximoDia.ForeColor = Color.White;
        CbDataVendaProximoDia.Location = new Point(14, 28);
        CbDataVendaProximoDia.Name = "CbDataVendaProximoDia";
        CbDataVendaProximoDia.Padding = new Padding(10, 0, 0, 0);
        CbDataVendaProximoDia.Size = new Size(408, 34);
        CbDataVendaProximoDia.TabIndex = 0;
        CbDataVendaProximoDia.Text = "Data da venda no dia seguinte";
        CbDataVendaProximoDia.UseVisualStyleBackColor = false;
        // 
        // CbPlanilhaProximoDia
        // 
        CbPlanilhaProximoDia.Appearance = Appearance.Button;
        CbPlanilhaProximoDia.BackColor = Color.FromArgb(40, 40, 43);
        CbPlanilhaProximoDia.FlatAppearance.BorderSize = 0;
        CbPlanilhaProximoDia.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbPlanilhaProximoDia.FlatStyle = FlatStyle.Flat;
        CbPlanilhaProximoDia.Font = new Font("Segoe UI", 10F);
        CbPlanilhaProximoDia.ForeColor = Color.White;
        CbPlanilhaProximoDia.Location = new Point(14, 67);
        CbPlanilhaProximoDia.Name = "CbPlanilhaProximoDia";
        CbPlanilhaProximoDia.Padding = new Padding(10, 0, 0, 0);
        CbPlanilhaProximoDia.Size = new Size(408, 34);
        CbPlanilhaProximoDia.TabIndex = 1;
        CbPlanilhaProximoDia.Text = "Planilha do dia seguinte";
        CbPlanilhaProximoDia.UseVisualStyleBackColor = false;
        // 
        // CbPerguntarGerarBoletoNfe
        // 
        CbPerguntarGerarBoletoNfe.Appearance = Appearance.Button;
        CbPerguntarGerarBoletoNfe.BackColor = Color.FromArgb(40, 40, 43);
        CbPerguntarGerarBoletoNfe.FlatAppearance.BorderSize = 0;
        CbPerguntarGerarBoletoNfe.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbPerguntarGerarBoletoNfe.FlatStyle = FlatStyle.Flat;
        CbPerguntarGerarBoletoNfe.Font = new Font("Segoe UI", 10F);
        CbPerguntarGerarBoletoNfe.ForeColor = Color.White;
        CbPerguntarGerarBoletoNfe.Location = new Point(14, 106);
        CbPerguntarGerarBoletoNfe.Name = "CbPerguntarGerarBoletoNfe";
        CbPerguntarGerarBoletoNfe.Padding = new Padding(10, 0, 0, 0);
        CbPerguntarGerarBoletoNfe.Size = new Size(408, 34);
        CbPerguntarGerarBoletoNfe.TabIndex = 2;
        CbPerguntarGerarBoletoNfe.Text = "Perguntar se gera boleto depois da NF-e";
        CbPerguntarGerarBoletoNfe.UseVisualStyleBackColor = false;
        // 
        // CbModificarPlanilhas
        // 
        CbModificarPlanilhas.Appearance = Appearance.Button;
        CbModificarPlanilhas.BackColor = Color.FromArgb(40, 40, 43);
        CbModificarPlanilhas.FlatAppearance.BorderSize = 0;
        CbModificarPlanilhas.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbModificarPlanilhas.FlatStyle = FlatStyle.Flat;
        CbModificarPlanilhas.Font = new Font("Segoe UI", 10F);
        CbModificarPlanilhas.ForeColor = Color.White;
        CbModificarPlanilhas.Location = new Point(14, 145);
        CbModificarPlanilhas.Name = "CbModificarPlanilhas";
        CbModificarPlanilhas.Padding = new Padding(10, 0, 0, 0);
        CbModificarPlanilhas.Size = new Size(408, 34);
        CbModificarPlanilhas.TabIndex = 3;
        CbModificarPlanilhas.Text = "Fazer modificações nas planilhas";
        CbModificarPlanilhas.UseVisualStyleBackColor = false;
        // 
        // CbMostrarApelidoVencNfe
        // 
        CbMostrarApelidoVencNfe.Appearance = Appearance.Button;
        CbMostrarApelidoVencNfe.BackColor = Color.FromArgb(40, 40, 43);
        CbMostrarApelidoVencNfe.FlatAppearance.BorderSize = 0;
        CbMostrarApelidoVencNfe.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbMostrarApelidoVencNfe.FlatStyle = FlatStyle.Flat;
        CbMostrarApelidoVencNfe.Font = new Font("Segoe UI", 10F);
        CbMostrarApelidoVencNfe.ForeColor = Color.White;
        CbMostrarApelidoVencNfe.Location = new Point(14, 184);
        CbMostrarApelidoVencNfe.Name = "CbMostrarApelidoVencNfe";
        CbMostrarApelidoVencNfe.Padding = new Padding(10, 0, 0, 0);
        CbMostrarApelidoVencNfe.Size = new Size(408, 34);
        CbMostrarApelidoVencNfe.TabIndex = 4;
        CbMostrarApelidoVencNfe.Text = "Mostrar apelido e vencimento na NF-e";
        CbMostrarApelidoVencNfe.UseVisualStyleBackColor = false;
        // 
        // CbDupliPedExel
        // 
        CbDupliPedExel.Appearance = Appearance.Button;
        CbDupliPedExel.BackColor = Color.FromArgb(40, 40, 43);
        CbDupliPedExel.FlatAppearance.BorderSize = 0;
        CbDupliPedExel.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbDupliPedExel.FlatStyle = FlatStyle.Flat;
        CbDupliPedExel.Font = new Font("Segoe UI", 10F);
        CbDupliPedExel.ForeColor = Color.White;
        CbDupliPedExel.Location = new Point(14, 223);
        CbDupliPedExel.Name = "CbDupliPedExel";
        CbDupliPedExel.Padding = new Padding(10, 0, 0, 0);
        CbDupliPedExel.Size = new Size(408, 34);
        CbDupliPedExel.TabIndex = 5;
        CbDupliPedExel.Text = "Duplicar pedido do Excel";
        CbDupliPedExel.UseVisualStyleBackColor = false;
        // 
        // CbGetTabelasExelDiferente
        // 
        CbGetTabelasExelDiferente.Appearance = Appearance.Button;
        CbGetTabelasExelDiferente.BackColor = Color.FromArgb(40, 40, 43);
        CbGetTabelasExelDiferente.FlatAppearance.BorderSize = 0;
        CbGetTabelasExelDiferente.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbGetTabelasExelDiferente.FlatStyle = FlatStyle.Flat;
        CbGetTabelasExelDiferente.Font = new Font("Segoe UI", 10F);
        CbGetTabelasExelDiferente.ForeColor = Color.White;
        CbGetTabelasExelDiferente.Location = new Point(14, 262);
        CbGetTabelasExelDiferente.Name = "CbGetTabelasExelDiferente";
        CbGetTabelasExelDiferente.Padding = new Padding(10, 0, 0, 0);
        CbGetTabelasExelDiferente.Size = new Size(408, 34);
        CbGetTabelasExelDiferente.TabIndex = 6;
        CbGetTabelasExelDiferente.Text = "Pegar tabelas diferentes do Excel";
        CbGetTabelasExelDiferente.UseVisualStyleBackColor = false;
        // 
        // label7
        // 
        label7.AutoSize = true;
        label7.Font = new Font("Segoe UI", 9F);
        label7.ForeColor = Color.Silver;
        label7.Location = new Point(14, 302);
        label7.Name = "label7";
        label7.Size = new Size(313, 20);
        label7.TabIndex = 7;
        label7.Text = "ORIENTAÇÃO DOS CLIENTES NAS PLANILHAS";
        // 
        // PanelOrientacao
        // 
        PanelOrientacao.Controls.Add(RbPlanilhaHorizontal);
        PanelOrientacao.Controls.Add(RbPlanilhaVertical);
        PanelOrientacao.Location = new Point(14, 322);
        PanelOrientacao.Name = "PanelOrientacao";
        PanelOrientacao.Size = new Size(408, 42);
        PanelOrientacao.TabIndex = 7;
        // 
        // RbPlanilhaHorizontal
        // 
        RbPlanilhaHorizontal.Appearance = Appearance.Button;
        RbPlanilhaHorizontal.BackColor = Color.FromArgb(45, 45, 48);
        RbPlanilhaHorizontal.FlatAppearance.BorderSize = 0;
        RbPlanilhaHorizontal.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbPlanilhaHorizontal.FlatStyle = FlatStyle.Flat;
        RbPlanilhaHorizontal.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbPlanilhaHorizontal.ForeColor = Color.White;
        RbPlanilhaHorizontal.Location = new Point(0, 4);
        RbPlanilhaHorizontal.Name = "RbPlanilhaHorizontal";
        RbPlanilhaHorizontal.Size = new Size(202, 34);
        RbPlanilhaHorizontal.TabIndex = 0;
        RbPlanilhaHorizontal.Text = "HORIZONTAL";
        RbPlanilhaHorizontal.TextAlign = ContentAlignment.MiddleCenter;
        RbPlanilhaHorizontal.UseVisualStyleBackColor = false;
        // 
        // RbPlanilhaVertical
        // 
        RbPlanilhaVertical.Appearance = Appearance.Button;
        RbPlanilhaVertical.BackColor = Color.FromArgb(45, 45, 48);
        RbPlanilhaVertical.FlatAppearance.BorderSize = 0;
        RbPlanilhaVertical.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbPlanilhaVertical.FlatStyle = FlatStyle.Flat;
        RbPlanilhaVertical.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbPlanilhaVertical.ForeColor = Color.White;
        RbPlanilhaVertical.Location = new Point(206, 4);
        RbPlanilhaVertical.Name = "RbPlanilhaVertical";
        RbPlanilhaVertical.Size = new Size(202, 34);
        RbPlanilhaVertical.TabIndex = 1;
        RbPlanilhaVertical.Text = "VERTICAL";
        RbPlanilhaVertical.TextAlign = ContentAlignment.MiddleCenter;
        RbPlanilhaVertical.UseVisualStyleBackColor = false;
        // 
        // groupBox3
        // 
        groupBox3.Controls.Add(label2);
        groupBox3.Controls.Add(CbFormasPag);
        groupBox3.Controls.Add(label8);
        groupBox3.Controls.Add(PanelPrazo);
        groupBox3.Font = new Font("Segoe UI", 10F);
        groupBox3.ForeColor = Color.FromArgb(110, 170, 255);
        groupBox3.Location = new Point(9, 386);
        groupBox3.Name = "groupBox3";
        groupBox3.Size = new Size(436, 156);
        groupBox3.TabIndex = 1;
        groupBox3.TabStop = false;
        groupBox3.Text = "Compras";
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Font = new Font("Segoe UI", 9F);
        label2.ForeColor = Color.Silver;
        label2.Location = new Point(14, 19);
        label2.Name = "label2";
        label2.Size = new Size(173, 20);
        label2.TabIndex = 0;
        label2.Text = "FORMA DE PAGAMENTO";
        // 
        // CbFormasPag
        // 
        CbFormasPag.DropDownStyle = ComboBoxStyle.DropDownList;
        CbFormasPag.Font = new Font("Segoe UI", 12F);
        CbFormasPag.FormattingEnabled = true;
        CbFormasPag.Items.AddRange(new object[] { "DIARIAMENTE", "SEMANAL", "QUINZENA", "MENSAL" });
        CbFormasPag.Location = new Point(14, 42);
        CbFormasPag.Name = "CbFormasPag";
        CbFormasPag.Size = new Size(408, 36);
        CbFormasPag.TabIndex = 0;
        // 
        // label8
        // 
        label8.AutoSize = true;
        label8.Font = new Font("Segoe UI", 9F);
        label8.ForeColor = Color.Silver;
        label8.Location = new Point(14, 79);
        label8.Name = "label8";
        label8.Size = new Size(56, 20);
        label8.TabIndex = 1;
        label8.Text = "PRAZO";
        // 
        // PanelPrazo
        // 
        PanelPrazo.Controls.Add(Rb1Semana);
        PanelPrazo.Controls.Add(Rb2Semana);
        PanelPrazo.Controls.Add(Rb3Semanas);
        PanelPrazo.Controls.Add(Rb4Semanas);
        PanelPrazo.Location = new Point(14, 102);
        PanelPrazo.Name = "PanelPrazo";
        PanelPrazo.Size = new Size(408, 42);
        PanelPrazo.TabIndex = 1;
        // 
        // Rb1Semana
        // 
        Rb1Semana.Appearance = Appearance.Button;
        Rb1Semana.BackColor = Color.FromArgb(45, 45, 48);
        Rb1Semana.FlatAppearance.BorderSize = 0;
        Rb1Semana.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        Rb1Semana.FlatStyle = FlatStyle.Flat;
        Rb1Semana.Font = new Font("Segoe UI", 8F);
        Rb1Semana.ForeColor = Color.White;
        Rb1Semana.Location = new Point(0, 4);
        Rb1Semana.Name = "Rb1Semana";
        Rb1Semana.Size = new Size(100, 34);
        Rb1Semana.TabIndex = 0;
        Rb1Semana.Text = "1 SEMANA";
        Rb1Semana.TextAlign = ContentAlignment.MiddleCenter;
        Rb1Semana.UseVisualStyleBackColor = false;
        // 
        // Rb2Semana
        // 
        Rb2Semana.Appearance = Appearance.Button;
        Rb2Semana.BackColor = Color.FromArgb(45, 45, 48);
        Rb2Semana.FlatAppearance.BorderSize = 0;
        Rb2Semana.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        Rb2Semana.FlatStyle = FlatStyle.Flat;
        Rb2Semana.Font = new Font("Segoe UI", 8F);
        Rb2Semana.ForeColor = Color.White;
        Rb2Semana.Location = new Point(102, 4);
        Rb2Semana.Name = "Rb2Semana";
        Rb2Semana.Size = new Size(100, 34);
        Rb2Semana.TabIndex = 1;
        Rb2Semana.Text = "2 SEMANAS";
        Rb2Semana.TextAlign = ContentAlignment.MiddleCenter;
        Rb2Semana.UseVisualStyleBackColor = false;
        // 
        // Rb3Semanas
        // 
        Rb3Semanas.Appearance = Appearance.Button;
        Rb3Semanas.BackColor = Color.FromArgb(45, 45, 48);
        Rb3Semanas.FlatAppearance.BorderSize = 0;
        Rb3Semanas.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        Rb3Semanas.FlatStyle = FlatStyle.Flat;
        Rb3Semanas.Font = new Font("Segoe UI", 8F);
        Rb3Semanas.ForeColor = Color.White;
        Rb3Semanas.Location = new Point(204, 4);
        Rb3Semanas.Name = "Rb3Semanas";
        Rb3Semanas.Size = new Size(100, 34);
        Rb3Semanas.TabIndex = 2;
        Rb3Semanas.Text = "3 SEMANAS";
        Rb3Semanas.TextAlign = ContentAlignment.MiddleCenter;
        Rb3Semanas.UseVisualStyleBackColor = false;
        // 
        // Rb4Semanas
        // 
        Rb4Semanas.Appearance = Appearance.Button;
        Rb4Semanas.BackColor = Color.FromArgb(45, 45, 48);
        Rb4Semanas.FlatAppearance.BorderSize = 0;
        Rb4Semanas.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        Rb4Semanas.FlatStyle = FlatStyle.Flat;
        Rb4Semanas.Font = new Font("Segoe UI", 8F);
        Rb4Semanas.ForeColor = Color.White;
        Rb4Semanas.Location = new Point(306, 4);
        Rb4Semanas.Name = "Rb4Semanas";
        Rb4Semanas.Size = new Size(100, 34);
        Rb4Semanas.TabIndex = 3;
        Rb4Semanas.Text = "4 SEMANAS";
        Rb4Semanas.TextAlign = ContentAlignment.MiddleCenter;
        Rb4Semanas.UseVisualStyleBackColor = false;
        // 
        // groupBox4
        // 
        groupBox4.Controls.Add(label1);
        groupBox4.Controls.Add(TxtCaminhoPlanilhas);
        groupBox4.Controls.Add(BtCaminhoPlanilhas);
        groupBox4.Controls.Add(label3);
        groupBox4.Controls.Add(TxtCaminhoPdf);
        groupBox4.Controls.Add(BtCaminhoPdf);
        groupBox4.Controls.Add(CbOrigemPlanilha);
        groupBox4.Font = new Font("Segoe UI", 10F);
        groupBox4.ForeColor = Color.FromArgb(110, 170, 255);
        groupBox4.Location = new Point(9, 584);
        groupBox4.Name = "groupBox4";
        groupBox4.Size = new Size(436, 150);
        groupBox4.TabIndex = 2;
        groupBox4.TabStop = false;
        groupBox4.Text = "Pastas";
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Font = new Font("Segoe UI", 9F);
        label1.ForeColor = Color.Silver;
        label1.Location = new Point(14, 21);
        label1.Name = "label1";
        label1.Size = new Size(85, 20);
        label1.TabIndex = 0;
        label1.Text = "PLANILHAS";
        // 
        // TxtCaminhoPlanilhas
        // 
        TxtCaminhoPlanilhas.BackColor = Color.White;
        TxtCaminhoPlanilhas.BorderStyle = BorderStyle.FixedSingle;
        TxtCaminhoPlanilhas.Font = new Font("Segoe UI", 12F);
        TxtCaminhoPlanilhas.Location = new Point(14, 44);
        TxtCaminhoPlanilhas.Name = "TxtCaminhoPlanilhas";
        TxtCaminhoPlanilhas.ReadOnly = true;
        TxtCaminhoPlanilhas.Size = new Size(360, 34);
        TxtCaminhoPlanilhas.TabIndex = 0;
        TxtCaminhoPlanilhas.TabStop = false;
        // 
        // BtCaminhoPlanilhas
        // 
        BtCaminhoPlanilhas.FlatStyle = FlatStyle.Flat;
        BtCaminhoPlanilhas.ForeColor = Color.White;
        BtCaminhoPlanilhas.Location = new Point(380, 44);
        BtCaminhoPlanilhas.Name = "BtCaminhoPlanilhas";
        BtCaminhoPlanilhas.Size = new Size(42, 34);
        BtCaminhoPlanilhas.TabIndex = 1;
        BtCaminhoPlanilhas.Text = "...";
        BtCaminhoPlanilhas.UseVisualStyleBackColor = false;
        BtCaminhoPlanilhas.Click += BtCaminhoPlanilhas_Click;
        // 
        // label3
        // 
        label3.AutoSize = true;
        label3.Font = new Font("Segoe UI", 9F);
        label3.ForeColor = Color.Silver;
        label3.Location = new Point(14, 82);
        label3.Name = "label3";
        label3.Size = new Size(94, 20);
        label3.TabIndex = 2;
        label3.Text = "PDF E FOTOS";
        // 
        // TxtCaminhoPdf
        // 
        TxtCaminhoPdf.BackColor = Color.White;
        TxtCaminhoPdf.BorderStyle = BorderStyle.FixedSingle;
        TxtCaminhoPdf.Font = new Font("Segoe UI", 12F);
        TxtCaminhoPdf.Location = new Point(14, 105);
        TxtCaminhoPdf.Name = "TxtCaminhoPdf";
        TxtCaminhoPdf.ReadOnly = true;
        TxtCaminhoPdf.Size = new Size(360, 34);
        TxtCaminhoPdf.TabIndex = 2;
        TxtCaminhoPdf.TabStop = false;
        // 
        // BtCaminhoPdf
        // 
        BtCaminhoPdf.FlatStyle = FlatStyle.Flat;
        BtCaminhoPdf.ForeColor = Color.White;
        BtCaminhoPdf.Location = new Point(380, 105);
        BtCaminhoPdf.Name = "BtCaminhoPdf";
        BtCaminhoPdf.Size = new Size(42, 34);
        BtCaminhoPdf.TabIndex = 3;
        BtCaminhoPdf.Text = "...";
        BtCaminhoPdf.UseVisualStyleBackColor = false;
        BtCaminhoPdf.Click += BtCaminhoPdf_Click;
        // 
        // CbOrigemPlanilha
        // 
        CbOrigemPlanilha.DropDownStyle = ComboBoxStyle.DropDownList;
        CbOrigemPlanilha.Font = new Font("Segoe UI", 9F);
        CbOrigemPlanilha.Items.AddRange(new object[] { "IMPORTAR DO EXCEL DA PASTA", "IMPORTAR DO GOOGLE SHEETS", "IMPORTAR DA PLANILHA DO PROGRAMA" });
        CbOrigemPlanilha.Location = new Point(120, 18);
        CbOrigemPlanilha.Name = "CbOrigemPlanilha";
        CbOrigemPlanilha.Size = new Size(302, 28);
        CbOrigemPlanilha.TabIndex = 4;
        // 
        // groupBox7
        // 
        groupBox7.Controls.Add(CbProdOrdemAlfabetica);
        groupBox7.Controls.Add(CbMostrarTotalDia);
        groupBox7.Controls.Add(CbMostrarPorcDesc);
        groupBox7.Controls.Add(CbMostrarNumeroPedidoProdDeta);
        groupBox7.Font = new Font("Segoe UI", 10F);
        groupBox7.ForeColor = Color.FromArgb(110, 170, 255);
        groupBox7.Location = new Point(455, 4);
        groupBox7.Name = "groupBox7";
        groupBox7.Size = new Size(436, 188);
        groupBox7.TabIndex = 3;
        groupBox7.TabStop = false;
        groupBox7.Text = "Impressão e PDF";
        // 
        // CbProdOrdemAlfabetica
        // 
        CbProdOrdemAlfabetica.Appearance = Appearance.Button;
        CbProdOrdemAlfabetica.BackColor = Color.FromArgb(40, 40, 43);
        CbProdOrdemAlfabetica.FlatAppearance.BorderSize = 0;
        CbProdOrdemAlfabetica.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbProdOrdemAlfabetica.FlatStyle = FlatStyle.Flat;
        CbProdOrdemAlfabetica.Font = new Font("Segoe UI", 10F);
        CbProdOrdemAlfabetica.ForeColor = Color.White;
        CbProdOrdemAlfabetica.Location = new Point(14, 28);
        CbProdOrdemAlfabetica.Name = "CbProdOrdemAlfabetica";
        CbProdOrdemAlfabetica.Padding = new Padding(10, 0, 0, 0);
        CbProdOrdemAlfabetica.Size = new Size(408, 34);
        CbProdOrdemAlfabetica.TabIndex = 0;
        CbProdOrdemAlfabetica.Text = "Produtos em ordem alfabética";
        CbProdOrdemAlfabetica.UseVisualStyleBackColor = false;
        // 
        // CbMostrarTotalDia
        // 
        CbMostrarTotalDia.Appearance = Appearance.Button;
        CbMostrarTotalDia.BackColor = Color.FromArgb(40, 40, 43);
        CbMostrarTotalDia.FlatAppearance.BorderSize = 0;
        CbMostrarTotalDia.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbMostrarTotalDia.FlatStyle = FlatStyle.Flat;
        CbMostrarTotalDia.Font = new Font("Segoe UI", 10F);
        CbMostrarTotalDia.ForeColor = Color.White;
        CbMostrarTotalDia.Location = new Point(14, 67);
        CbMostrarTotalDia.Name = "CbMostrarTotalDia";
        CbMostrarTotalDia.Padding = new Padding(10, 0, 0, 0);
        CbMostrarTotalDia.Size = new Size(408, 34);
        CbMostrarTotalDia.TabIndex = 1;
        CbMostrarTotalDia.Text = "Mostrar total do dia (produtos detalhados)";
        CbMostrarTotalDia.UseVisualStyleBackColor = false;
        // 
        // CbMostrarPorcDesc
        // 
        CbMostrarPorcDesc.Appearance = Appearance.Button;
        CbMostrarPorcDesc.BackColor = Color.FromArgb(40, 40, 43);
        CbMostrarPorcDesc.FlatAppearance.BorderSize = 0;
        CbMostrarPorcDesc.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbMostrarPorcDesc.FlatStyle = FlatStyle.Flat;
        CbMostrarPorcDesc.Font = new Font("Segoe UI", 10F);
        CbMostrarPorcDesc.ForeColor = Color.White;
        CbMostrarPorcDesc.Location = new Point(14, 106);
        CbMostrarPorcDesc.Name = "CbMostrarPorcDesc";
        CbMostrarPorcDesc.Padding = new Padding(10, 0, 0, 0);
        CbMostrarPorcDesc.Size = new Size(408, 34);
        CbMostrarPorcDesc.TabIndex = 2;
        CbMostrarPorcDesc.Text = "Mostrar a % do desconto";
        CbMostrarPorcDesc.UseVisualStyleBackColor = false;
        // 
        // CbMostrarNumeroPedidoProdDeta
        // 
        CbMostrarNumeroPedidoProdDeta.Appearance = Appearance.Button;
        CbMostrarNumeroPedidoProdDeta.BackColor = Color.FromArgb(40, 40, 43);
        CbMostrarNumeroPedidoProdDeta.FlatAppearance.BorderSize = 0;
        CbMostrarNumeroPedidoProdDeta.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbMostrarNumeroPedidoProdDeta.FlatStyle = FlatStyle.Flat;
        CbMostrarNumeroPedidoProdDeta.Font = new Font("Segoe UI", 10F);
        CbMostrarNumeroPedidoProdDeta.ForeColor = Color.White;
        CbMostrarNumeroPedidoProdDeta.Location = new Point(14, 145);
        CbMostrarNumeroPedidoProdDeta.Name = "CbMostrarNumeroPedidoProdDeta";
        CbMostrarNumeroPedidoProdDeta.Padding = new Padding(10, 0, 0, 0);
        CbMostrarNumeroPedidoProdDeta.Size = new Size(408, 34);
        CbMostrarNumeroPedidoProdDeta.TabIndex = 3;
        CbMostrarNumeroPedidoProdDeta.Text = "Mostrar nº do pedido (produtos detalhados)";
        CbMostrarNumeroPedidoProdDeta.UseVisualStyleBackColor = false;
        // 
        // groupBox2
        // 
        groupBox2.Controls.Add(CbLogManifesto);
        groupBox2.Controls.Add(CbJustCancNfe);
        groupBox2.Controls.Add(BtExpotCert);
        groupBox2.Font = new Font("Segoe UI", 10F);
        groupBox2.ForeColor = Color.FromArgb(110, 170, 255);
        groupBox2.Location = new Point(455, 200);
        groupBox2.Name = "groupBox2";
        groupBox2.Size = new Size(436, 154);
        groupBox2.TabIndex = 4;
        groupBox2.TabStop = false;
        groupBox2.Text = "NF-e";
        // 
        // CbLogManifesto
        // 
        CbLogManifesto.Appearance = Appearance.Button;
        CbLogManifesto.BackColor = Color.FromArgb(40, 40, 43);
        CbLogManifesto.FlatAppearance.BorderSize = 0;
        CbLogManifesto.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbLogManifesto.FlatStyle = FlatStyle.Flat;
        CbLogManifesto.Font = new Font("Segoe UI", 10F);
        CbLogManifesto.ForeColor = Color.White;
        CbLogManifesto.Location = new Point(14, 28);
        CbLogManifesto.Name = "CbLogManifesto";
        CbLogManifesto.Padding = new Padding(10, 0, 0, 0);
        CbLogManifesto.Size = new Size(408, 34);
        CbLogManifesto.TabIndex = 0;
        CbLogManifesto.Text = "Guardar log do manifesto";
        CbLogManifesto.UseVisualStyleBackColor = false;
        // 
        // CbJustCancNfe
        // 
        CbJustCancNfe.Appearance = Appearance.Button;
        CbJustCancNfe.BackColor = Color.FromArgb(40, 40, 43);
        CbJustCancNfe.FlatAppearance.BorderSize = 0;
        CbJustCancNfe.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbJustCancNfe.FlatStyle = FlatStyle.Flat;
        CbJustCancNfe.Font = new Font("Segoe UI", 10F);
        CbJustCancNfe.ForeColor = Color.White;
        CbJustCancNfe.Location = new Point(14, 67);
        CbJustCancNfe.Name = "CbJustCancNfe";
        CbJustCancNfe.Padding = new Padding(10, 0, 0, 0);
        CbJustCancNfe.Size = new Size(408, 34);
        CbJustCancNfe.TabIndex = 1;
        CbJustCancNfe.Text = "Pedir justificativa ao cancelar NF-e";
        CbJustCancNfe.UseVisualStyleBackColor = false;
        // 
        // BtExpotCert
        // 
        BtExpotCert.FlatStyle = FlatStyle.Flat;
        BtExpotCert.ForeColor = Color.White;
        BtExpotCert.Location = new Point(14, 106);
        BtExpotCert.Name = "BtExpotCert";
        BtExpotCert.Size = new Size(408, 36);
        BtExpotCert.TabIndex = 2;
        BtExpotCert.Text = "EXPORTAR CERTIFICADO PÚBLICO (.cer)";
        BtExpotCert.UseVisualStyleBackColor = false;
        BtExpotCert.Click += BtExpotCert_Click;
        // 
        // groupBox5
        // 
        groupBox5.Controls.Add(BtWhatsAppBrinoNor);
        groupBox5.Controls.Add(label5);
        groupBox5.Controls.Add(TxtEmail);
        groupBox5.Controls.Add(BtSalvarEmail);
        groupBox5.Controls.Add(label4);
        groupBox5.Controls.Add(TxtIpEsp32);
        groupBox5.Controls.Add(BtIpEsp32);
        groupBox5.Font = new Font("Segoe UI", 10F);
        groupBox5.ForeColor = Color.FromArgb(110, 170, 255);
        groupBox5.Location = new Point(455, 362);
        groupBox5.Name = "groupBox5";
        groupBox5.Size = new Size(436, 208);
        groupBox5.TabIndex = 5;
        groupBox5.TabStop = false;
        groupBox5.Text = "Outros";
        // 
        // label5
        // 
        label5.AutoSize = true;
        label5.Font = new Font("Segoe UI", 9F);
        label5.ForeColor = Color.Silver;
        label5.Location = new Point(14, 26);
        label5.Name = "label5";
        label5.Size = new Size(315, 20);
        label5.TabIndex = 0;
        label5.Text = "MEU EMAIL (RECEBE OS ENVIOS \"PARA MIM\")";
        // 
        // TxtEmail
        // 
        TxtEmail.BackColor = Color.White;
        TxtEmail.BorderStyle = BorderStyle.FixedSingle;
        TxtEmail.Font = new Font("Segoe UI", 12F);
        TxtEmail.Location = new Point(14, 49);
        TxtEmail.Name = "TxtEmail";
        TxtEmail.Size = new Size(296, 34);
        TxtEmail.TabIndex = 0;
        // 
        // BtSalvarEmail
        // 
        BtSalvarEmail.FlatStyle = FlatStyle.Flat;
        BtSalvarEmail.ForeColor = Color.White;
        BtSalvarEmail.Location = new Point(316, 48);
        BtSalvarEmail.Name = "BtSalvarEmail";
        BtSalvarEmail.Size = new Size(104, 38);
        BtSalvarEmail.TabIndex = 1;
        BtSalvarEmail.Text = "SALVAR";
        BtSalvarEmail.UseVisualStyleBackColor = false;
        BtSalvarEmail.Click += BtSalvarEmail_Click;
        // 
        // label4
        // 
        label4.AutoSize = true;
        label4.Font = new Font("Segoe UI", 9F);
        label4.ForeColor = Color.Silver;
        label4.Location = new Point(14, 99);
        label4.Name = "label4";
        label4.Size = new Size(327, 20);
        label4.TabIndex = 2;
        label4.Text = "IP DO ESP32 (PAINEL DA TABELA DE COMPRAS)";
        // 
        // TxtIpEsp32
        // 
        TxtIpEsp32.BackColor = Color.White;
        TxtIpEsp32.BorderStyle = BorderStyle.FixedSingle;
        TxtIpEsp32.Font = new Font("Segoe UI", 12F);
        TxtIpEsp32.Location = new Point(14, 124);
        TxtIpEsp32.Name = "TxtIpEsp32";
        TxtIpEsp32.Size = new Size(296, 34);
        TxtIpEsp32.TabIndex = 2;
        // 
        // BtIpEsp32
        // 
        BtIpEsp32.FlatStyle = FlatStyle.Flat;
        BtIpEsp32.ForeColor = Color.White;
        BtIpEsp32.Location = new Point(316, 122);
        BtIpEsp32.Name = "BtIpEsp32";
        BtIpEsp32.Size = new Size(104, 38);
        BtIpEsp32.TabIndex = 3;
        BtIpEsp32.Text = "SALVAR";
        BtIpEsp32.UseVisualStyleBackColor = false;
        BtIpEsp32.Click += BtIpEsp32_Click;
        // 
        // groupBox6
        // 
        groupBox6.Controls.Add(CbFiltro1);
        groupBox6.Controls.Add(TxtFiltro1);
        groupBox6.Controls.Add(CbFiltro2);
        groupBox6.Controls.Add(TxtFiltro2);
        groupBox6.Controls.Add(CbFiltro3);
        groupBox6.Controls.Add(TxtFiltro3);
        groupBox6.Font = new Font("Segoe UI", 10F);
        groupBox6.ForeColor = Color.FromArgb(110, 170, 255);
        groupBox6.Location = new Point(455, 576);
        groupBox6.Name = "groupBox6";
        groupBox6.Size = new Size(436, 158);
        groupBox6.TabIndex = 6;
        groupBox6.TabStop = false;
        groupBox6.Text = "Filtros";
        // 
        // CbFiltro1
        // 
        CbFiltro1.Appearance = Appearance.Button;
        CbFiltro1.BackColor = Color.FromArgb(45, 45, 48);
        CbFiltro1.FlatAppearance.BorderSize = 0;
        CbFiltro1.FlatAppearance.CheckedBackColor = Color.FromArgb(22, 163, 74);
        CbFiltro1.FlatStyle = FlatStyle.Flat;
        CbFiltro1.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
        CbFiltro1.ForeColor = Color.White;
        CbFiltro1.Location = new Point(14, 28);
        CbFiltro1.Name = "CbFiltro1";
        CbFiltro1.Size = new Size(100, 34);
        CbFiltro1.TabIndex = 0;
        CbFiltro1.Text = "ATIVO";
        CbFiltro1.TextAlign = ContentAlignment.MiddleCenter;
        CbFiltro1.UseVisualStyleBackColor = false;
        // 
        // TxtFiltro1
        // 
        TxtFiltro1.BackColor = Color.White;
        TxtFiltro1.BorderStyle = BorderStyle.FixedSingle;
        TxtFiltro1.CharacterCasing = CharacterCasing.Upper;
        TxtFiltro1.Font = new Font("Segoe UI", 12F);
        TxtFiltro1.Location = new Point(122, 28);
        TxtFiltro1.Name = "TxtFiltro1";
        TxtFiltro1.Size = new Size(300, 34);
        TxtFiltro1.TabIndex = 1;
        // 
        // CbFiltro2
        // 
        CbFiltro2.Appearance = Appearance.Button;
        CbFiltro2.BackColor = Color.FromArgb(45, 45, 48);
        CbFiltro2.FlatAppearance.BorderSize = 0;
        CbFiltro2.FlatAppearance.CheckedBackColor = Color.FromArgb(22, 163, 74);
        CbFiltro2.FlatStyle = FlatStyle.Flat;
        CbFiltro2.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
        CbFiltro2.ForeColor = Color.White;
        CbFiltro2.Location = new Point(14, 72);
        CbFiltro2.Name = "CbFiltro2";
        CbFiltro2.Size = new Size(100, 34);
        CbFiltro2.TabIndex = 2;
        CbFiltro2.Text = "ATIVO";
        CbFiltro2.TextAlign = ContentAlignment.MiddleCenter;
        CbFiltro2.UseVisualStyleBackColor = false;
        // 
        // TxtFiltro2
        // 
        TxtFiltro2.BackColor = Color.White;
        TxtFiltro2.BorderStyle = BorderStyle.FixedSingle;
        TxtFiltro2.CharacterCasing = CharacterCasing.Upper;
        TxtFiltro2.Font = new Font("Segoe UI", 12F);
        TxtFiltro2.Location = new Point(122, 72);
        TxtFiltro2.Name = "TxtFiltro2";
        TxtFiltro2.Size = new Size(300, 34);
        TxtFiltro2.TabIndex = 3;
        // 
        // CbFiltro3
        // 
        CbFiltro3.Appearance = Appearance.Button;
        CbFiltro3.BackColor = Color.FromArgb(45, 45, 48);
        CbFiltro3.FlatAppearance.BorderSize = 0;
        CbFiltro3.FlatAppearance.CheckedBackColor = Color.FromArgb(22, 163, 74);
        CbFiltro3.FlatStyle = FlatStyle.Flat;
        CbFiltro3.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
        CbFiltro3.ForeColor = Color.White;
        CbFiltro3.Location = new Point(14, 116);
        CbFiltro3.Name = "CbFiltro3";
        CbFiltro3.Size = new Size(100, 34);
        CbFiltro3.TabIndex = 4;
        CbFiltro3.Text = "ATIVO";
        CbFiltro3.TextAlign = ContentAlignment.MiddleCenter;
        CbFiltro3.UseVisualStyleBackColor = false;
        // 
        // TxtFiltro3
        // 
        TxtFiltro3.BackColor = Color.White;
        TxtFiltro3.BorderStyle = BorderStyle.FixedSingle;
        TxtFiltro3.CharacterCasing = CharacterCasing.Upper;
        TxtFiltro3.Font = new Font("Segoe UI", 12F);
        TxtFiltro3.Location = new Point(122, 116);
        TxtFiltro3.Name = "TxtFiltro3";
        TxtFiltro3.Size = new Size(300, 34);
        TxtFiltro3.TabIndex = 5;
        // 
        // BtWhatsAppBrinoNor
        // 
        BtWhatsAppBrinoNor.Appearance = Appearance.Button;
        BtWhatsAppBrinoNor.BackColor = Color.FromArgb(40, 40, 43);
        BtWhatsAppBrinoNor.FlatAppearance.BorderSize = 0;
        BtWhatsAppBrinoNor.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        BtWhatsAppBrinoNor.FlatStyle = FlatStyle.Flat;
        BtWhatsAppBrinoNor.Font = new Font("Segoe UI", 10F);
        BtWhatsAppBrinoNor.ForeColor = Color.White;
        BtWhatsAppBrinoNor.Location = new Point(12, 168);
        BtWhatsAppBrinoNor.Name = "BtWhatsAppBrinoNor";
        BtWhatsAppBrinoNor.Padding = new Padding(10, 0, 0, 0);
        BtWhatsAppBrinoNor.Size = new Size(408, 34);
        BtWhatsAppBrinoNor.TabIndex = 4;
        BtWhatsAppBrinoNor.Text = "WhatsApp BrinoNor";
        BtWhatsAppBrinoNor.UseVisualStyleBackColor = false;
        // 
        // ConfigVendaCompra
        // 
        AutoScaleDimensions = new SizeF(9F, 23F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(14, 14, 14);
        ClientSize = new Size(944, 783);
        Controls.Add(groupBox6);
        Controls.Add(groupBox5);
        Controls.Add(groupBox2);
        Controls.Add(groupBox7);
        Controls.Add(groupBox4);
        Controls.Add(groupBox3);
        Controls.Add(groupBox1);
        Font = new Font("Segoe UI", 10F);
        ForeColor = Color.White;
        FormBorderStyle = FormBorderStyle.None;
        KeyPreview = true;
        Name = "ConfigVendaCompra";
        SizeGripStyle = SizeGripStyle.Hide;
        StartPosition = FormStartPosition.CenterScreen;
        Load += ConfigVendaCompra_Load;
        groupBox1.ResumeLayout(false);
        groupBox1.PerformLayout();
        PanelOrientacao.ResumeLayout(false);
        groupBox3.ResumeLayout(false);
        groupBox3.PerformLayout();
        PanelPrazo.ResumeLayout(false);
        groupBox4.ResumeLayout(false);
        groupBox4.PerformLayout();
        groupBox7.ResumeLayout(false);
        groupBox2.ResumeLayout(false);
        groupBox5.ResumeLayout(false);
        groupBox5.PerformLayout();
        groupBox6.ResumeLayout(false);
        groupBox6.PerformLayout();
        ResumeLayout(false);
    }
}
