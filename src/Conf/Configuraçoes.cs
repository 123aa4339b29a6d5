/*
 * Shows one settings screen at a time in the right panel, chosen from the buttons of the left
 * menu. Each click handler builds a new form and passes it with its button to Abrir, which asks
 * before leaving a screen with unsaved changes, embeds the new form, disposes the old one and
 * highlights the button. TelaAtual and BotaoAtual hold that shared state for Abrir, Centralizar
 * and MarcarBotao. On load the printing screen opens first.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor.Conf;

public partial class Configuraçoes : Form, ITelaResponsiva
{
    /// <summary>
    /// Embedded screen; null until the first Abrir call succeeds.
    /// </summary>
    private Form? TelaAtual;
    /// <summary>
    /// Highlighted menu button, restored to the plain look by MarcarBotao before the next one is
    /// marked.
    /// </summary>
    private Button? BotaoAtual;

    public Configuraçoes()
    {
        InitializeComponent();
        // Keeps the Fill panel front-most in z-order, so WinForms docks it last and it takes only
        // the space left by the Left-docked menu.
        PanelFormularios.BringToFront();
        // Re-centres screens that do not fill the panel whenever its size changes.
        PanelFormularios.Resize += (_, _) => Centralizar();

        IconesMenu.NaSecao(LbSecaoImpressao, "sec_impressao", 18);
        IconesMenu.NoBotao(BtImpressoras, "impressoras", 20);
        IconesMenu.NaSecao(LbSecaoSistema, "configuracoes", 18);
        IconesMenu.NoBotao(BtSistema, "opcoes_sistema", 20);
        IconesMenu.NoBotao(BtServicos, "email_whatsapp", 20);
        IconesMenu.NaSecao(LbSecaoCadastros, "sec_rotas", 18);
        IconesMenu.NoBotao(BtRedes, "redes", 20);
        IconesMenu.NoBotao(BtRotasClientes, "rotas_clientes", 20);
        IconesMenu.NoBotao(BtRotasForn, "rotas_forn", 20);
        IconesMenu.NaSecao(LbSecaoNfe, "nfe", 18);
        IconesMenu.NoBotao(BtEmitentes, "emitentes", 20);
        IconesMenu.NaSecao(LbSecaoBoleto, "boletos", 18);
        IconesMenu.NoBotao(BtCedentes, "cedentes", 20);
        IconesMenu.NoBotao(BtPadraoBoleto, "padrao_boleto", 20);
        IconesMenu.NaSecao(LbSecaoApp, "sec_app", 18);
        IconesMenu.NoBotao(BtApp, "celular", 20);
    }

    private void Configuraçoes_Load(object sender, System.EventArgs e)
    {
        PanelMenu.AutoScrollMargin = new Size(0, 8);
        // Opening a screen at load means a screen and a highlighted button exist from the first
        // display.
        ImpressaoToolStripMenuItem_Click(this, e);
    }

    private void Abrir(Form tela, Button botao)
    {
        // Only a screen reporting pending changes prompts. If the user does not answer Yes, the
        // just-created form is disposed and the current screen and button stay as they are.
        if (TelaAtual is Gastos.ITelaComPendencias pend && pend.TemPendencias
            && MessageBox.Show("Há alterações que ainda não foram salvas nesta tela.\n\nSair mesmo assim?",
                "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
        { tela.Dispose(); return; }

        // Kept so the old screen is disposed only after the new one is shown, since Controls.Clear
        // removes it without disposing.
        Form? anterior = TelaAtual;

        PanelFormularios.SuspendLayout();
        PanelFormularios.Controls.Clear();
        // A Form must stop being top-level before it can be added as a child control.
        tela.TopLevel = false;
        tela.FormBorderStyle = FormBorderStyle.None;
        if (tela is ITelaResponsiva) tela.Dock = DockStyle.Fill;
        PanelFormularios.Controls.Add(tela);
        tela.Show();
        // Set before Centralizar, which reads it.
        TelaAtual = tela;
        Centralizar();
        PanelFormularios.ResumeLayout();

        anterior?.Dispose();
        MarcarBotao(botao);
        tela.Focus();
    }

    /// <summary>Centraliza a tela aberta quando ela nao acompanha o tamanho do painel (classica).</summary>
    private void Centralizar()
    {
        // Scroll is reset so Location is measured from the panel origin. Example: panel 888 wide,
        // screen 600 wide gives X = 144; a wider screen gets 0, keeping its left edge reachable.
        if (TelaAtual == null || TelaAtual.Dock == DockStyle.Fill) return;
        PanelFormularios.AutoScrollPosition = Point.Empty;
        TelaAtual.Location = new Point(
            System.Math.Max(0, (PanelFormularios.ClientSize.Width - TelaAtual.Width) / 2),
            System.Math.Max(0, (PanelFormularios.ClientSize.Height - TelaAtual.Height) / 2));
    }

    private void MarcarBotao(Button botao)
    {
        if (BotaoAtual != null)
        {
            BotaoAtual.BackColor = Tela.FundoPainel;
            BotaoAtual.ForeColor = Color.Gainsboro;
            BotaoAtual.Font = new Font(BotaoAtual.Font, FontStyle.Regular);
            BotaoAtual.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
        }
        BotaoAtual = botao;
        botao.BackColor = Tela.Azul;
        botao.ForeColor = Color.White;
        botao.Font = new Font(botao.Font, FontStyle.Bold);
        botao.FlatAppearance.MouseOverBackColor = Tela.Azul;
    }

    /// <summary>
    /// Every click builds a fresh instance, even for the button already selected, and Abrir
    /// disposes the previous one.
    /// </summary>
    private void ImpressaoToolStripMenuItem_Click(object sender, System.EventArgs e) => Abrir(new ConfigImpressao(), BtImpressoras);
    private void SISTEMAToolStripMenuItem_Click(object sender, System.EventArgs e) => Abrir(new ConfigVendaCompra(), BtSistema);
    private void EmailWhatAppToolStripMenuItem_Click(object sender, System.EventArgs e) => Abrir(new ConfigEmailWhatsApp(), BtServicos);
    private void RedesToolStripMenuItem_Click(object sender, System.EventArgs e) => Abrir(new BrinoNor.Cliente.Redes(), BtRedes);
    private void RotasClientestoolStripMenuItem1_Click(object sender, System.EventArgs e) => Abrir(new BrinoNor.Cliente.Rotas(), BtRotasClientes);
    private void ROTASFORNCEDORESToolStripMenuItem_Click(object sender, System.EventArgs e) => Abrir(new BrinoNor.Forn.Rotas(), BtRotasForn);
    private void ConfigNFeToolStripMenuItem_Click(object sender, System.EventArgs e) => Abrir(new BrinoNor.Nfe.Usuarios(), BtEmitentes);
    private void CedenteToolStripMenuItem_Click(object sender, System.EventArgs e) => Abrir(new BrinoNor.Boletos.Usuarios(), BtCedentes);
    private void ConfigBoletoToolStripMenuItem_Click(object sender, System.EventArgs e) => Abrir(new BrinoNor.Boletos.ConfigBoleto(), BtPadraoBoleto);
    private void AppToolStripMenuItem_Click(object sender, System.EventArgs e) => Abrir(new BrinoNor.Sincronizacao.TelaSincronizar(), BtApp);
}
