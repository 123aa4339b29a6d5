using System.Runtime.InteropServices;
using Velopack;

namespace BrinoNor.Conf;

// Atualiza o programa SOZINHO. Quem instala e usa o Instalador.exe recebe as
// versoes novas pela internet, sem instalador de novo. Quem abre o BrinoNor.exe
// solto nao recebe nada (gente de teste, programador) - la o mecanismo fica
// quieto.
static class Atualizador
{
    // Onde ficam os arquivos da atualizacao.
    public const string Endereco = "https://atualizacoes.example/BrinoNor/Arquivos/releases";

    private static UpdateManager gerente;

    // Depois de instalar, nao pergunta de novo na mesma execucao.
    private static bool atualizacaoMarcada;

    // 0 = nao verificando agora / 1 = verificando agora
    private static int verificando;

    // Hora da ultima pergunta; so pergunta de novo depois de 1 hora.
    private static DateTime ultimaPergunta = DateTime.MinValue;
    private static readonly TimeSpan IntervaloPergunta = TimeSpan.FromHours(1);
    private static readonly TimeSpan RespostaEspera = TimeSpan.FromMinutes(20);

    private static VelopackAsset? baixada;

    // Noite: a janela em que o BrinoNor pode instalar a sos (a madrugada).
    private const int NoiteInicio = 22;
    private const int NoiteFim = 5;

    [StructLayout(LayoutKind.Sequential)]
    private struct LASTINPUTINFO
    {
        public uint cbSize;
        public uint dwTime;
    }

    [DllImport("user32.dll")]
    private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

    [DllImport("user32.dll", EntryPoint = "MessageBoxTimeoutW", CharSet = CharSet.Unicode)]
    private static extern int MessageBoxTimeout(nint hWnd, string texto, string titulo, uint tipo, short idioma, int milissegundos);

    private static readonly TimeSpan ParadoParaInstalar = TimeSpan.FromMinutes(15);
    public static Func<bool> Ocupado;

    private static UpdateManager Gerente => gerente ??= new UpdateManager(Endereco);

    // So o Instalador.exe instala o Velopack. Abriu pelo BrinoNor.exe direto -
    // teste ou programador - nao ha o que atualizar aqui.
    public static bool PeloInstalador
    {
        // Any error counts as not installed, which turns updating off.
        get { try { return Gerente.IsInstalled; } catch { return false; } }
    }

    // Ao entrar no programa. Espera a verificacao terminar (pode levar minutos
    // se tiver versao nova).
    public static void VerificarAgora(Label status, ProgressBar barra, bool perguntar)
    {
        // Runs on the thread pool and blocks the caller until done; awaiting directly on the UI
        // thread while blocking it would deadlock.
        Task.Run(() => Verificar(status, barra, perguntar)).GetAwaiter().GetResult();
    }

    // perguntar = PERGUNTA antes de fechar. Sem perguntar, instala logo.
    public static async Task Verificar(Label status, ProgressBar barra, bool perguntar)
    {
        // Exchange returns the old flag, so a second caller that arrives while a check is running
        // leaves at once instead of downloading or asking twice.
        if (Interlocked.Exchange(ref verificando, 1) == 1) return;
        try
        {
            if (!PeloInstalador || atualizacaoMarcada) return;

            // Baixa uma vez so.
            if (baixada == null)
            {
                var novo = await Gerente.CheckForUpdatesAsync();
                if (novo == null) return;

                Mostrar(status, barra, "Baixando atualização...", 0);
                await Gerente.DownloadUpdatesAsync(novo, pct => Mostrar(status, barra, $"Baixando atualização... {pct}%", pct));
                Esconder(status, barra);

                // Kept only after the download finishes, so a failed download is retried on the
                // next call instead of installing a partial release.
                baixada = novo.TargetFullRelease;
            }

            // Without asking, installation happens right after downloading, with no night or
            // hourly limits.
            if (!perguntar) { Instalar(false); return; }   // instala sozinho, em silencio

            // A noite, com a maquina parada e nada em andamento, instala sem perguntar.
            if (Noite() && TempoParado() >= ParadoParaInstalar && !(Ocupado?.Invoke() ?? false))
            {
                Global.Log($"Versão {baixada.Version} instalada sozinha à noite (PC parado)", "Atualizacao");
                Instalar(true);
                return;
            }

            // Perguntou ha menos de 1 hora: fica quieto ate passar.
            if (DateTime.Now - ultimaPergunta < IntervaloPergunta) return;

            bool instalar = PerguntarComPrazo(
                "A nova versão do BrinoNor (" + baixada.Version + ") já foi baixada.\n\n" +
                "Instalar agora? O BrinoNor fecha e abre de novo sozinho.\n\n" +
                "Se escolher Não, pergunto de novo daqui a 1 hora. Se o BrinoNor ficar " +
                "aberto, ela instala sozinha à noite (depois das " + NoiteInicio + "h).");
            // Set after the dialog closes, so the hour is counted from the answer, and a timeout
            // also waits an hour before asking again.
            ultimaPergunta = DateTime.Now;
            if (instalar) Instalar(false);
        }
        catch (Exception ex)
        {
            // Any failure only hides the progress and is logged; the next call tries again.
            Esconder(status, barra);
            Global.Log("Atualização: " + ex.Message, "Atualizacao");
        }
        finally { Interlocked.Exchange(ref verificando, 0); }
    }

    private static void Instalar(bool silencioso)
    {
        // Quem entra pelo atalho /robo volta pelo atalho tambem.
        string[] args = Program.ModoRobo ? ["/robo"] : null;
        // Waits for this process to exit before applying; the restart passes /robo again when it
        // was in use.
        Gerente.WaitExitThenApplyUpdates(baixada, silencioso, restart: true, restartArgs: args);
        // Marked before closing so a check that starts while the program is shutting down does
        // nothing.
        atualizacaoMarcada = true;
        Fechar();
    }

    // Depois de instalada a versao nova, atualiza o caminho do programa em ManterLigado.
    public static void ArrumarDepoisDeInstalar()
    {
        if (!PeloInstalador) return;

        // Runs in the background and ignores errors, so startup is not held up by it.
        Task.Run(() => { try { ManterLigado.AtualizarCaminho(); } catch { } });
    }

    private static bool Noite()
    {
        int h = DateTime.Now.Hour;
        // The window crosses midnight, so it is an OR: hours 22 and 23 plus 0 through 4.
        return h >= NoiteInicio || h < NoiteFim;
    }

    // Ha quanto tempo nao ha entrada do teclado/mouse (GetLastInputInfo).
    private static TimeSpan TempoParado()
    {
        try
        {
            var ult = new LASTINPUTINFO { cbSize = (uint)Marshal.SizeOf<LASTINPUTINFO>() };
            if (!GetLastInputInfo(ref ult)) return TimeSpan.Zero;
            // Unsigned subtraction survives the 49.7-day wrap of the tick count: with TickCount at
            // 5 and dwTime at 4294967290, the difference is 11 ms, not a negative span.
            return TimeSpan.FromMilliseconds((uint)(Environment.TickCount - (int)ult.dwTime));
        }
        catch { return TimeSpan.Zero; }   // sem a conta, nunca instala a sos
    }

    private static bool PerguntarComPrazo(string texto)
    {
        // The flags are Yes/No, question icon, foreground, topmost. Only IDYES (6) counts as
        // consent, so a timeout or No leaves the update for later.
        try { return MessageBoxTimeout(IntPtr.Zero, texto, "CalteNia avisa...", 0x00000004 | 0x00000020 | 0x00010000 | 0x00040000, 0, (int)RespostaEspera.TotalMilliseconds) == 6 /*IDYES*/; }
        catch (Exception ex) when (ex is EntryPointNotFoundException or DllNotFoundException)   // Wine nao tem MessageBoxTimeoutW
        { return MessageBox.Show(texto, "CalteNia avisa...", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes; }
    }

    // Fecha o programa pela thread de uma janela aberta, se houver.
    private static void Fechar()
    {
        // Application.Exit is sent through a live window's thread because this code runs on a pool
        // thread.
        var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.IsHandleCreated && !f.IsDisposed);
        if (form != null) form.BeginInvoke(() => Application.Exit());
        else Application.Exit();
    }

    // Mostra a barra e a legenda do download, quando existem na janela.
    private static void Mostrar(Label status, ProgressBar barra, string texto, int pct)
    {
        try
        {
            // Controls without a handle or already disposed are skipped; errors are swallowed so
            // progress display never stops the download.
            if (status != null && status.IsHandleCreated && !status.IsDisposed)
                status.BeginInvoke(() => { status.Text = texto; status.Visible = true; });
            if (barra != null && barra.IsHandleCreated && !barra.IsDisposed)
                barra.BeginInvoke(() => { barra.Value = Math.Clamp(pct, 0, 100); barra.Visible = true; });
        }
        catch { }
    }

    private static void Esconder(Label status, ProgressBar barra)
    {
        try
        {
            if (status != null && status.IsHandleCreated && !status.IsDisposed)
                status.BeginInvoke(() => status.Text = "");
            if (barra != null && barra.IsHandleCreated && !barra.IsDisposed)
                barra.BeginInvoke(() => barra.Visible = false);
        }
        catch { }
    }
}
