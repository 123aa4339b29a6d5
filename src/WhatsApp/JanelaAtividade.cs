/*
 * Shows what the AI did today in one of three views, picked by two flags: the log of actions, the
 * doubts, or the diagnostic text with the latest test report above it. Mostrar rebuilds the text
 * from the gestor, restyles the three view buttons and colours each line by its markers. A
 * 4-second timer refreshes the view, and the gestor's IaMudou event updates the status pill until
 * the window closes. Testar runs the gestor's AI test asynchronously and keeps its report in
 * relatorioTeste, which only the diagnostic view shows.
 */
using System.Runtime.Versioning;

namespace BrinoNor.WhatsApp;

// Janela que mostra o que a IA fez hoje.
internal sealed class JanelaAtividade : Form
{
    /// <summary>
    /// Supplies every text and count shown here; its IaMudou handler is detached in FormClosed.
    /// </summary>
    private readonly RodadaGestor g;
    /// <summary>
    /// verDuvidas wins over verFeito in Mostrar; with both false the diagnostic view is shown.
    /// </summary>
    private bool verFeito;
    private bool verDuvidas;
    private readonly RichTextBox caixa = new() { ReadOnly = true, BorderStyle = BorderStyle.None,
        BackColor = Tela.FundoPainel, ForeColor = Color.White,
        Font = new Font("Segoe UI", 10f), DetectUrls = false, WordWrap = true };
    private readonly Button btFeito = new() { Text = "O que fiz sozinho" };
    private readonly Button btViu = new() { Text = "O que a IA viu" };
    private readonly Button btDuvidas = new() { Text = "Dúvidas" };
    private readonly Button btTestar = new() { Text = "Testar a IA agora" };
    private readonly Button btCopiar = new() { Text = "Copiar" };
    private readonly Pilula pilula = new();
    /// <summary>
    /// Its Tick handler skips refreshing while btTestar is disabled, which is the whole time Testar
    /// runs.
    /// </summary>
    private readonly System.Windows.Forms.Timer timer = new() { Interval = 4000 };
    /// <summary>
    /// Empty means no report to show. btFeito and btDuvidas clear it, but btViu and the pill keep
    /// it, so returning to the diagnostic view still shows the last result.
    /// </summary>
    private string relatorioTeste = "";

    public JanelaAtividade(RodadaGestor gestor, bool abrirNoTeste = false)
    {
        g = gestor;
        Text = "Atividade da IA";
        StartPosition = FormStartPosition.CenterParent;
        BackColor = Tela.Fundo;
        ForeColor = Color.White;
        Font = new Font("Segoe UI", 9.5f);
        ClientSize = new Size(Desenho.Dp(this, 860), Desenho.Dp(this, 600));
        MinimumSize = new Size(Desenho.Dp(this, 640), Desenho.Dp(this, 420));

        var topo = new Panel { Dock = DockStyle.Top, Height = Desenho.Dp(this, 78),
            Padding = new Padding(Desenho.Dp(this, 18), Desenho.Dp(this, 12), Desenho.Dp(this, 18), 0),
            BackColor = Tela.Fundo };
        var t = new Label { Text = "Atividade da IA", Font = new Font("Segoe UI", 15f, FontStyle.Bold), ForeColor = Color.White,
            AutoSize = true, Location = new Point(Desenho.Dp(this, 18), Desenho.Dp(this, 10)) };
        var sub = new Label { Text = "Tudo o que a IA leu e fez hoje. Se ela não respondeu a alguém, o motivo aparece aqui.",
            ForeColor = Tela.TextoSuave, AutoSize = true, Location = new Point(Desenho.Dp(this, 20), Desenho.Dp(this, 44)) };
        pilula.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        pilula.LarguraMaxima = 420;
        topo.Controls.AddRange(new Control[] { t, sub, pilula });
        // Keeps the pill right-aligned with an 18 dp margin when the header is resized.
        topo.Resize += (_, _) => pilula.Location = new Point(topo.Width - pilula.Width - Desenho.Dp(this, 18), Desenho.Dp(this, 12));

        var trocas = new FlowLayoutPanel { Dock = DockStyle.Top, Height = Desenho.Dp(this, 52),
            Padding = new Padding(Desenho.Dp(this, 18), Desenho.Dp(this, 6), Desenho.Dp(this, 18), Desenho.Dp(this, 6)),
            WrapContents = false, BackColor = Tela.Fundo };
        foreach (var b in new[] { btFeito, btViu, btDuvidas })
        {
            b.Height = Desenho.Dp(this, 36);
            b.AutoSize = true;
            b.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            b.Padding = new Padding(Desenho.Dp(this, 10), 0, Desenho.Dp(this, 10), 0);
            b.Margin = new Padding(0, 0, Desenho.Dp(this, 6), 0);
            trocas.Controls.Add(b);
        }
        btTestar.Height = Desenho.Dp(this, 36);
        btTestar.AutoSize = true;
        btTestar.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        btTestar.Padding = new Padding(Desenho.Dp(this, 14), 0, Desenho.Dp(this, 14), 0);
        btTestar.Margin = new Padding(Desenho.Dp(this, 18), 0, Desenho.Dp(this, 6), 0);
        Tela.EstilizarBotao(btTestar, Tela.Azul);
        btCopiar.Height = Desenho.Dp(this, 36);
        btCopiar.AutoSize = true;
        btCopiar.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        btCopiar.Padding = new Padding(Desenho.Dp(this, 14), 0, Desenho.Dp(this, 14), 0);
        Tela.EstilizarBotao(btCopiar);
        trocas.Controls.AddRange(new Control[] { btTestar, btCopiar });

        var painel = new Panel { Dock = DockStyle.Fill,
            Padding = new Padding(Desenho.Dp(this, 18), Desenho.Dp(this, 4), Desenho.Dp(this, 18), Desenho.Dp(this, 18)),
            BackColor = Tela.Fundo };
        caixa.Dock = DockStyle.Fill;
        caixa.Margin = new Padding(Desenho.Dp(this, 12));
        painel.Controls.Add(caixa);

        Controls.Add(painel);
        Controls.Add(trocas);
        Controls.Add(topo);
        // Docking works through the controls in reverse z-order, so the Fill panel must be at the
        // front for the two Top bars to take their space first.
        painel.BringToFront();

        btFeito.Click += (_, _) => { verFeito = true; verDuvidas = false; relatorioTeste = ""; Mostrar(); };
        btViu.Click += (_, _) => { verFeito = false; verDuvidas = false; Mostrar(); };
        btDuvidas.Click += (_, _) => { verDuvidas = true; relatorioTeste = ""; Mostrar(); };
        // Errors from the clipboard, such as it being held by another program, are swallowed so
        // that copying cannot crash the window.
        btCopiar.Click += (_, _) => { try { Clipboard.SetText(caixa.Text); } catch { } };
        pilula.Click += (_, _) => { verFeito = false; verDuvidas = false; Mostrar(); };
        btTestar.Click += async (_, _) => await Testar();
        g.IaMudou += AoMudar;
        FormClosed += (_, _) => { g.IaMudou -= AoMudar; timer.Dispose(); };
        timer.Tick += (_, _) => { if (btTestar.Enabled) Mostrar(); };
        // The initial view is the log unless the window was opened for a test; Testar clears both
        // flags again anyway.
        Shown += async (_, _) =>
        {
            verFeito = !abrirNoTeste;
            AoMudar();
            Mostrar();
            timer.Start();
            if (abrirNoTeste) await Testar();
        };
    }

    private void AoMudar()
    {
        if (IsDisposed) return;
        // IaMudou can be raised off the UI thread, so the call is re-posted to the form's thread.
        if (InvokeRequired) { BeginInvoke(AoMudar); return; }
        pilula.Definir(g.IaEstado, g.IaCor);
        // Parent is the header panel; the pill is realigned because Definir can change its width.
        pilula.Left = pilula.Parent!.Width - pilula.Width - Desenho.Dp(this, 18);
    }

    private async Task Testar()
    {
        // Disabling the button blocks a second concurrent test and pauses the timer refresh.
        btTestar.Enabled = false;
        btTestar.Text = "Testando...";
        verFeito = verDuvidas = false;
        relatorioTeste = "Testando... (leva alguns segundos, o Google é consultado de verdade)";
        Mostrar();
        try { relatorioTeste = await g.TestarIa(); }
        catch (Exception ex) { relatorioTeste = "✖  O teste deu erro: " + ex.Message; }
        // The window may have been closed while the test was awaited.
        if (IsDisposed) return;
        btTestar.Text = "Testar a IA agora";
        btTestar.Enabled = true;
        Mostrar();
    }

    private void Mostrar()
    {
        if (IsDisposed) return;
        // Doubts win over the log, and the log wins over the diagnostic. For example, verDuvidas
        // true and verFeito true gives TextoDuvidas; both false gives the test section (if any)
        // followed by TextoDiag.
        string texto = verDuvidas ? g.TextoDuvidas()
            : verFeito ? g.TextoRegistro()
            : (relatorioTeste.Length > 0 ? "RESULTADO DO TESTE\n" + relatorioTeste + "\n\n— — —\nO QUE A IA VIU\n" : "")
              + g.TextoDiag();
        // Line breaks are normalised to one character so the comparison below and the colour
        // offsets count each break as exactly 1.
        texto = texto.Replace("\r\n", "\n");
        int duvidas = g.DuvidasDeHoje;
        btDuvidas.Text = duvidas > 0 ? $"Dúvidas ({duvidas})" : "Dúvidas";
        Tela.EstilizarBotao(btFeito, !verDuvidas && verFeito ? Tela.Azul : Tela.BotaoNeutro);
        Tela.EstilizarBotao(btViu, !verDuvidas && !verFeito ? Tela.Azul : Tela.BotaoNeutro);
        Tela.EstilizarBotao(btDuvidas, verDuvidas ? Tela.Azul : (duvidas > 0 ? Tela.Laranja : Tela.BotaoNeutro));
        // Skips rewriting unchanged text so the 4-second ticks do not reset the scroll and
        // selection. The buttons are restyled before this check either way.
        if (caixa.Text.Replace("\r\n", "\n") == texto) return;
        caixa.SuspendLayout();
        caixa.Text = texto;
        int ini = 0;
        foreach (var linha in texto.Split('\n'))
        {
            // Checks run in priority order, with red first. "⚠ NÃO respondi" contains "NÃO " and
            // turns red, not yellow; "✔ ok" turns green; any other line stays white.
            Color cor = linha.Contains("ERRO") || linha.StartsWith("✖") || linha.Contains("NÃO ") ? Tela.ValorVermelho
                : linha.StartsWith("⚠") || linha.Contains("não entrei") || linha.Contains("NÃO fiz") ? Tela.ValorAmarelo
                : linha.StartsWith("✔") ? Tela.ValorVerde
                : linha.StartsWith("RESULTADO") || linha.StartsWith("O QUE A IA VIU") || linha.StartsWith("● ") ? Tela.ValorAzul
                : Color.White;
            if (cor != Color.White)
            {
                caixa.Select(ini, linha.Length);
                caixa.SelectionColor = cor;
            }
            // Adds 1 for the '\n' that Split removed.
            ini += linha.Length + 1;
        }
        // Collapses the selection so no line stays highlighted.
        caixa.Select(0, 0);
        caixa.ResumeLayout();
    }
}
