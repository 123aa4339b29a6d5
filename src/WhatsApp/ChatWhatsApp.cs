/*
 * This form is a WhatsApp chat screen built on the Whapi.Cloud API. It runs as a borderless,
 * non-top-level child docked inside a panel of the main window. One static instance is created by
 * Embutir or Preparar and reused on later calls. Desligar saves its cache, closes its pop-up
 * windows and disposes it. The constructor wires the conversation list, search and type filter,
 * context menu, message panel, shared audio player, drag-and-drop and poll timer, and registers a
 * process-wide filter that sends the mouse wheel to the message panel. Iniciar builds the account
 * list once, and each account selection runs CarregarConta, which replaces the cache and resets
 * per-account state before polling starts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using static BrinoNor.Conf.Config;
using static BrinoNor.Conf.ConfigGerais;
using System.Windows.Forms;
using System.Drawing;

namespace BrinoNor.WhatsApp
{
    /// <summary>Tela de WhatsApp com o visual do BrinoNor - tudo via API do Whapi.Cloud.</summary>
    public partial class ChatWhatsApp : Form, IMessageFilter, IRodadaHost
    {
        /// <summary>
        /// The single shared screen. Embutir reuses it unless it is null or disposed, and Desligar
        /// clears it before tearing the form down.
        /// </summary>
        private static ChatWhatsApp? Aberta;

        /// <summary>Evento WM_MOUSEWHEEL do filtro de mensagens do ChatWhatsApp.</summary>
        private const int WM_MOUSEWHEEL = 0x020A;

        /// <summary>
        /// Two poll intervals in milliseconds: 10 s and 30 s.
        /// </summary>
        private const int ConsultaNormalMs = 10000;
        private const int ConsultaComWebhookMs = 30000;

        /// <summary>
        /// Filled only once by Iniciar, in the same order as the CmbConta items, so
        /// CmbConta.SelectedIndex indexes straight into this list.
        /// </summary>
        private readonly List<Conta> Contas = new();
        private WhapiApi? Api;
        /// <summary>
        /// Replaced by CacheWhatsApp.Carregar on every account switch, and the outgoing cache is
        /// saved first.
        /// </summary>
        private CacheWhatsApp Cache = new();
        private Conversas? Atual;
        private string ChaveLista = "";
        private bool Atualizando;
        private bool ListaSuja;   // a lista precisa ser refeita
        private bool MudandoLista; // troca de selecao pelo codigo (nao e clique)
        private Conversas? AtualNaLista;
        /// <summary>
        /// Reset to zero on every account switch.
        /// </summary>
        private int Ciclos;
        /// <summary>
        /// Incremented on every account switch and handed to PrimeiraCarga as the number of the
        /// current account load.
        /// </summary>
        private long Geracao;
        /// <summary>
        /// Both sets are emptied on every account switch.
        /// </summary>
        private readonly HashSet<string> Baixando = new();
        private readonly HashSet<string> BaixaFalhou = new();
        /// <summary>
        /// FotoUrls is cleared on an account switch, but FotosCache is not. Its images are disposed
        /// only when the form is disposed.
        /// </summary>
        private readonly Dictionary<string, string> FotoUrls = new();
        private readonly Dictionary<string, Image> FotosCache = new();
        private readonly HashSet<string> FotoFalhou = new();
        /// <summary>
        /// Lets at most four holders in at once. LimiteDownloads below allows six.
        /// </summary>
        private readonly SemaphoreSlim LimiteFotos = new(4);
        private VisualizadorImagem? Visualizador;
        private int FotosLogadas;

        // Audios: o reprodutor e compartilhado, como no WhatsApp - tocar outro para o anterior.
        private readonly LeitorAudio Leitor = new();
        /// <summary>
        /// Repaints the panel every 120 ms, but only while audio plays or a transcription is
        /// running.
        /// </summary>
        private readonly System.Windows.Forms.Timer TimerAudio = new() { Interval = 120 };
        private readonly SemaphoreSlim LimiteDownloads = new(6);
        /// <summary>
        /// Set back to DateTime.MinValue on every account switch.
        /// </summary>
        private DateTime ContatosEm = DateTime.MinValue;

        /// <summary>
        /// These photo diagnostics are all reset by CarregarConta.
        /// </summary>
        private readonly HashSet<string> FotoSemUrl = new();
        private DateTime FotosLimpaEm = DateTime.Now;
        private string FotosResumo = "";
        private string FotosUltimoErro = "";

        private readonly ToolTip DicaStatus = new();
        /// <summary>
        /// Both are replaced with an empty list and DateTime.MinValue when the account changes.
        /// </summary>
        private List<Agendada> Agendadas = new();
        private DateTime AgendadasEm = DateTime.MinValue;

        private bool LendoAgendadas;

        /// <summary>
        /// Outgoing queue. It is not cleared on an account switch, and CarregarConta checks each
        /// item's Prov by reference so that queued messages keep their pending status.
        /// </summary>
        private readonly Queue<ItemSaida> Fila = new();
        private ItemSaida? EmEnvio;
        private bool ProcessandoFila;
        /// <summary>
        /// Ids of messages being transcribed. The panel asks about them through EstaTranscrevendo,
        /// and TimerAudio keeps repainting while the set is not empty.
        /// </summary>
        private readonly HashSet<string> Transcrevendo = new();

        private readonly ContextMenuStrip MenuConversa = new();
        private Conversas? ConversaMenu;
        private readonly ComboBox CmbTipo = new();
        private Button BtSom = null!;
        private readonly ToolTip DicaSom = new() { AutoPopDelay = 15000 };

        private readonly Dictionary<string, ResultadoPedido> Classificadas = new();
        private readonly Queue<Mensagens> FilaClassificar = new();
        private readonly HashSet<string> EmFilaClassificar = new();
        private bool ClassificandoAgora;

        private JanelaUsoGemini? JanelaUso;
        private VisualizadorVideo? JanelaVideo;

        private System.ComponentModel.IContainer? components;
        private Panel PnlEsquerda = null!;
        private Panel PnlTopoEsq = null!;
        private ListBox Lista = null!;
        private ComboBox CmbConta = null!;
        private Label LbStatus = null!;
        private TextBox TxtBusca = null!;
        private Button BtNova = null!;
        private Panel PnlDireita = null!;
        private PainelMensagens Painel = null!;
        private Panel PnlRodape = null!;
        private Button BtAnexo = null!;
        private TextBox TxtMsg = null!;
        private Button BtEnviar = null!;
        private Panel PnlCabecalho = null!;
        private Label LbNome = null!;
        private Label LbSub = null!;
        private System.Windows.Forms.Timer TimerPoll = null!;

        private RodadaGestor? Rodada;
        private JanelaRodada? JanelaRod;
        private Button? BtRodada;
        private Button? BtAuto;
        private Button? BtConfig;
        private Button? BtCotacao;
        /// <summary>Quando true, o clique nos botões da IA e da cotação é ignorado.</summary>
        private bool SuprimirClique;
        private System.Windows.Forms.Timer? TimerRodada;
        private System.Windows.Forms.Timer? TimerPlanilha;
        /// <summary>Ciclo das planilhas: a última data de cada conversa já vista por ele.</summary>
        private readonly Dictionary<string, long> MarcaAntes = new();
        /// <summary>
        /// Read-through to the message panel's value. There is no separate copy.
        /// </summary>
        private long UltimoPintado => Painel.UltimoPintado;
        private readonly ToolTip DicaCotacao = new() { AutoPopDelay = 20000 };
        private readonly ToolTip DicaAuto = new() { AutoPopDelay = 20000 };

        private string? CadastroIa;
        private DateTime CadastroIaEm = DateTime.MinValue;

        private long CicloSeq;
        private Thread? ThreadVigia;
        private ManualResetEventSlim? PararVigia;
        private System.Windows.Forms.Timer? TimerPulso;
        private long poolPediu;
        private long poolRodou;
        /// <summary>
        /// Environment.TickCount64 values are milliseconds since system start, so these stamps can
        /// be subtracted from each other for elapsed times.
        /// </summary>
        private long PulsoTelaMs = Environment.TickCount64;
        private long CicloIniciouMs = Environment.TickCount64;
        private long CicloOkMs = Environment.TickCount64;
        /// <summary>
        /// volatile so that a read from another thread sees the latest string written.
        /// </summary>
        private volatile string CicloEtapa = "";
        private volatile string CicloUltimoErro = "";

        private WebhookWhapi? Webhook;
        private bool RePuxar;
        private DateTime UltimoSalvar = DateTime.MinValue;
        private string UltimoAvisoLeitura = "";
        private DateTime UltimoAvisoLeituraEm = DateTime.MinValue;

        /// <summary>Manda a roda do mouse para o painel de mensagens quando o cursor esta sobre ele,
        /// mesmo sem foco. Retorna false para qualquer outra mensagem, que segue o caminho normal.</summary>
        public bool PreFilterMessage(ref Message m)
        {
            // Only wheel messages are handled, and only while the screen is shown and not
            // disposed.
            if (m.Msg != WM_MOUSEWHEEL || !Visible || IsDisposed) return false;
            Point cursor = Cursor.Position;
            // Cursor.Position is in screen coordinates, so it is converted to panel client
            // coordinates before the bounds test.
            Point posPainel = Painel.PointToClient(cursor);
            if (!Painel.ClientRectangle.Contains(posPainel)) return false;
            // Mono delivers the wheel to the window under the cursor; one of another process gives
            // null from FromHandle and the message is left alone.
            Control? controleSob = Control.FromHandle(m.HWnd);
            // The target window must be the panel itself or one of its descendants. Otherwise the
            // wheel belongs to some other control.
            if (controleSob == null || (controleSob != Painel && !Painel.Contains(controleSob))) return false;
            // The wheel delta is the signed high word of WParam. For example, 0x00780000 gives 120
            // (one notch up) and 0xFF880000 gives -120. Going through long first avoids an
            // overflowing int conversion of a 64-bit pointer.
            int delta = (short)((long)m.WParam >> 16);
            Painel.RolarRoda(delta);
            // Returning true consumes the message, so the control under the cursor does not scroll
            // a second time.
            return true;
        }

        /// <summary>Abre a guia do WhatsApp na janela principal.</summary>
        public static void Abrir()
        {
            // If no Principal window is open, nothing happens.
            Principal? f = Application.OpenForms.OfType<Principal>().FirstOrDefault();
            f?.AbrirGuiaWhatsApp();
        }

        /// <summary>Avisa quando o total de conversas sem leitura mudar.</summary>
        public static event Action<int>? NaoLidasMudou;

        /// <summary>Coloca a tela do WhatsApp dentro de um painel da janela principal.</summary>
        public static void Embutir(Panel painel)
        {
            if (!AcessoWhatsApp.Liberado) return;
            // A disposed instance cannot be shown again, so a new one is created in its place.
            if (Aberta == null || Aberta.IsDisposed) Aberta = new ChatWhatsApp();
            // The form is re-parented only when it is not already in this panel, so repeated calls
            // do not add it twice.
            if (!ReferenceEquals(Aberta.Parent, painel))
            {
                painel.Controls.Add(Aberta);
                Aberta.Dock = DockStyle.Fill;
            }
            Aberta.Show();
            // Called on every embed. Iniciar returns at once after the first run has filled the
            // accounts.
            Aberta.Iniciar();
        }

        /// <summary>No PC servidor, embute a tela do WhatsApp se ela ainda nao estiver aberta.</summary>
        public static void Preparar(Panel painel)
        {
            try
            {
                // Every condition must hold: access granted, this PC is the server, the feature is
                // switched on, and at least one of the two API keys is set.
                if (!AcessoWhatsApp.Liberado || !ConfigSistema.PcServidor ||
                    !ConfigGeral.Config_CompraVenda.WhatsAppBrinoNor ||
                    (ConfigWhatsApp.ApiKey.Length == 0 && ConfigWhatsApp.ApiKeyCompra.Length == 0)) return;
                // Runs before the already-open check, so it happens even when the screen exists.
                SaidaGlobal.Retomar();
                if (Aberta != null && !Aberta.IsDisposed) return;
                Embutir(painel);
            }
            catch (Exception ex)
            {
                Global.Log("WhatsApp: erro ao preparar: " + ex.Message, "WhatsApp");
            }
        }

        /// <summary>Fecha de vez a tela do WhatsApp porque a permissao acabou.</summary>
        public static void Desligar()
        {
            ChatWhatsApp? tela = Aberta;
            // Cleared first so that ResumoMemoria and SalvarTudo report the screen as off even if
            // a later step throws.
            Aberta = null;
            if (tela == null || tela.IsDisposed) return;
            // Each teardown step has its own try, so one failure does not stop the windows after
            // it from closing or the form from being disposed.
            try { tela.Cache.Salvar(); } catch { }
            try { if (tela.JanelaRod != null && !tela.JanelaRod.IsDisposed) tela.JanelaRod.Close(); } catch { }
            try { if (tela.JanelaUso != null && !tela.JanelaUso.IsDisposed) tela.JanelaUso.Close(); } catch { }
            try { if (tela.Visualizador != null && !tela.Visualizador.IsDisposed) tela.Visualizador.Close(); } catch { }
            try { if (tela.JanelaVideo != null && !tela.JanelaVideo.IsDisposed) tela.JanelaVideo.Close(); } catch { }
            try { tela.Dispose(); } catch { }
            // Listeners are told that nothing is unread any more.
            NaoLidasMudou?.Invoke(0);
        }

        /// <summary>Resumo do que a tela guarda, para o relatorio de memoria.</summary>
        internal static string ResumoMemoria()
        {
            ChatWhatsApp? tela = Aberta;
            if (tela == null || tela.IsDisposed) return "WhatsApp desligado";
            // The message total is summed over every cached conversation, so its cost grows with
            // the cache.
            return $"WhatsApp: {tela.Cache.Conversas.Count} conversas, " +
                   $"{tela.Cache.Conversas.Values.Sum(c => c.Mensagens.Count)} mensagens, " +
                   $"{tela.FotosCache.Count} fotos de perfil, painel: {tela.Painel.ResumoMemoria()}";
        }

        /// <summary>Grava o cache da tela aberta.</summary>
        public static void SalvarTudo()
        {
            try { if (Aberta != null && !Aberta.IsDisposed) Aberta.Cache.Salvar(); } catch { }
        }

        /// <summary>
        /// Owner for pop-up windows: the window holding the embedded screen, or the form itself
        /// when it has no parent.
        /// </summary>
        private Form Dono => Parent?.FindForm() ?? this;

        public ChatWhatsApp()
        {
            InitializeComponent();
            TopLevel = false; // e um painel, nao uma janela solta
            FormBorderStyle = FormBorderStyle.None;
            MinimumSize = Size.Empty;
            Dock = DockStyle.Fill;
            Tela.EstilizarBotao(BtNova, Tela.Verde);
            Tela.EstilizarBotao(BtEnviar, Tela.Verde);
            Tela.EstilizarBotao(BtAnexo, Tela.BotaoNeutro);
            CmbConta.BackColor = Color.FromArgb(17, 27, 33);
            CmbConta.ForeColor = Color.White;
            CmbConta.FlatStyle = FlatStyle.Flat;
            CmbConta.Width = 100;
            LbStatus.Left = 116;
            Lista.DrawItem += DesenharConversa;
            // Changes made by code set MudandoLista, and this handler ignores them so they do not
            // reopen a conversation.
            Lista.SelectedIndexChanged += (_, _) =>
            {
                if (MudandoLista) return;
                if (Lista.SelectedItem is Conversas c) SelecionarConversa(c);
            };
            // The list is marked dirty before the rebuild so that AtualizarLista redoes it for the
            // new search text.
            TxtBusca.TextChanged += (_, _) => { ListaSuja = true; AtualizarLista(); };
            BtNova.Click += (_, _) => NovaConversa();
            BtAnexo.Click += (_, _) => EscolherArquivos();
            BtEnviar.Click += (_, _) => EnviarDigitado();
            TxtMsg.KeyDown += TxtMsg_KeyDown;
            Painel.ArquivoClicado += async m => await AbrirArquivo(m);
            Painel.ImagemClicada += async m => await AbrirImagem(m);
            Painel.VideoClicado += async m => await AbrirVideo(m);
            PnlTopoEsq.Height = 128; // cabe o filtro por tipo abaixo da busca
            CmbTipo.DropDownStyle = ComboBoxStyle.DropDownList;
            CmbTipo.Font = new Font("Segoe UI", 9.5f);
            CmbTipo.FlatStyle = FlatStyle.Flat;
            CmbTipo.BackColor = Color.FromArgb(17, 27, 33);
            CmbTipo.ForeColor = Color.White;
            CmbTipo.SetBounds(10, 88, 290, 25);
            CmbTipo.Items.AddRange(new object[] { "Automático (desta conta + números novos)",
                "Todas as conversas", "Só clientes", "Só fornecedores", "Só números novos (sem cadastro)" });
            CmbTipo.SelectedIndex = 0;
            CmbTipo.SelectedIndexChanged += (_, _) => { ListaSuja = true; AtualizarLista(); };
            PnlTopoEsq.Controls.Add(CmbTipo);
            BtSom = new Button { TabStop = false };
            BtSom.SetBounds(306, 88, 34, 25);
            Tela.EstilizarBotao(BtSom, Tela.BotaoNeutro);
            BtSom.Click += (_, _) => AbrirAvisos();
            PnlTopoEsq.Controls.Add(BtSom);
            AtualizarBotaoSom();
            // PreferenciasAviso.Mudou is a static event. Unsubscribing on Disposed keeps the
            // static event from holding this form alive.
            PreferenciasAviso.Mudou += AoMudarAvisos;
            Disposed += (_, _) =>
            {
                PreferenciasAviso.Mudou -= AoMudarAvisos;
                BtSom?.Image?.Dispose();
            };
            MenuConversa.Items.Add("Registrar número (cliente ou fornecedor)...", null, (_, _) => RegistrarNumeroDaConversa());
            MenuConversa.Items.Add("Silenciar esta conversa", null, (_, _) => AlternarSilencioConversa());
            MenuConversa.Items.Add("Silenciar todos os grupos", null, (_, _) =>
            {
                PreferenciasAviso p = PreferenciasAviso.Atual;
                p.SilenciarGrupos = !p.SilenciarGrupos;
                p.Salvar();
            });
            MenuConversa.Items.Add("Som e avisos...", null, (_, _) => AbrirAvisos());
            // Right-click first selects the row under the mouse, then adapts the menu. Items 0, 1
            // and 2 are, in Add order, register, silence this and silence all groups.
            Lista.MouseUp += (_, e) =>
            {
                if (e.Button != MouseButtons.Right) return;
                int i = Lista.IndexFromPoint(e.Location);
                if (i < 0 || Lista.Items[i] is not Conversas c) return;
                // With the flag set, the selection handler skips SelectConversation, so a
                // right-click does not open the conversation.
                MudandoLista = true;
                Lista.SelectedIndex = i; // o menu age na conversa clicada
                MudandoLista = false;
                ConversaMenu = c;
                MenuConversa.Items[0].Enabled = !c.EhGrupo; // telefone de grupo nao existe
                PreferenciasAviso p = PreferenciasAviso.Atual;
                // While all groups are silenced, the per-conversation item is disabled and says
                // why.
                bool silenciadaPorGrupos = c.EhGrupo && p.SilenciarGrupos;
                MenuConversa.Items[1].Text = silenciadaPorGrupos ? "Silenciada (todos os grupos estão silenciados)"
                    : (c.Silenciada ? "Reativar o som desta conversa" : "Silenciar esta conversa");
                MenuConversa.Items[1].Enabled = !silenciadaPorGrupos;
                MenuConversa.Items[2].Visible = c.EhGrupo;
                MenuConversa.Items[2].Text = p.SilenciarGrupos ? "Reativar o som de todos os grupos" : "Silenciar todos os grupos";
                MenuConversa.Show(Lista, e.Location);
            };
            // A single-message order goes through the same FazerPedido path as a multi-selection,
            // wrapped in a one-item list.
            Painel.PedidoSolicitado += m => FazerPedido(new List<Mensagens> { m });
            Painel.ReenviarSolicitado += Reenviar;
            Painel.Extras = ExtrasDaConversa;
            Painel.EstaTranscrevendo = m => Transcrevendo.Contains(m.Id);
            Painel.SeloDe = SeloDoPedido;
            var btUso = new Button
            {
                Text = "IA",
                Font = new Font("Segoe UI", 9F, FontStyle.Bold),
                Size = new Size(44, 25)
            };
            Tela.EstilizarBotao(btUso, Tela.BotaoNeutro);
            var dica = new ToolTip();
            dica.SetToolTip(btUso, "Consumo do Google (transcrição de áudio e foto)");
            btUso.Click += (_, _) =>
            {
                if (JanelaUso == null || JanelaUso.IsDisposed) JanelaUso = new JanelaUsoGemini();
                if (!JanelaUso.Visible) JanelaUso.Show(Dono);
                JanelaUso.Activate();
            };
            PnlTopoEsq.Controls.Add(btUso);
            btUso.BringToFront();
            // Keeps the IA button 53 px from the panel's right edge at y 34. It is recomputed on
            // resize, handle creation and visibility change, because the width can differ at each
            // of those points.
            void PosicionarUso() => btUso.Location = new Point(PnlTopoEsq.ClientSize.Width - 53, 34);
            PnlTopoEsq.Resize += (_, _) => PosicionarUso();
            PnlTopoEsq.HandleCreated += (_, _) => PosicionarUso();
            PnlTopoEsq.VisibleChanged += (_, _) => PosicionarUso();
            PosicionarUso();
            IniciarRodada(btUso);
            // These static events are unsubscribed on Disposed for the same reason as
            // PreferenciasAviso.Mudou.
            Transcricao.Aviso += AvisoTranscricao;
            Disposed += (_, _) => Transcricao.Aviso -= AvisoTranscricao;
            SaidaGlobal.Mudou += AoMudarFilaGlobal;
            Disposed += (_, _) => SaidaGlobal.Mudou -= AoMudarFilaGlobal;
            Painel.CancelarEnvioSolicitado += CancelarEnvio;
            Painel.PedidoMultiploSolicitado += FazerPedido;
            Painel.TranscreverSolicitado += async (m, pedido) => await TranscreverAudio(m, pedido);
            Painel.SalvarComoSolicitado += async m => await SalvarComo(m);
            Painel.EncaminharSolicitado += async lista => await Encaminhar(lista);
            Painel.ObterEstadoAudio = m => Leitor.Estado(m.Id);
            Painel.AudioAlternar += async m => await AlternarAudio(m);
            // Seeking reuses AlternarAudio with the clicked fraction of the track.
            Painel.AudioBuscar += async (m, fracao) => await AlternarAudio(m, fracao);
            Leitor.Mudou += () => Painel.Repintar();
            TimerAudio.Tick += (_, _) => { if (Leitor.Tocando || Transcrevendo.Count > 0) Painel.Repintar(); };
            TimerAudio.Start();
            CmbConta.SelectedIndexChanged += (_, e) =>
            {
                // SelectedIndex is -1 while the combo is empty, so no account is loaded before
                // Iniciar fills it.
                if (CmbConta.SelectedIndex >= 0) CarregarConta(Contas[CmbConta.SelectedIndex]);
            };
            LbNome.Left = LbSub.Left = 66; // da espaco para o avatar, como no WhatsApp
            PnlCabecalho.Paint += (_, e) =>
            {
                // The avatar is drawn at 40×40 at (14,8), which leaves room left of the labels
                // moved to x 66.
                if (Atual != null)
                    DesenharAvatar(e.Graphics, Atual, new Rectangle(14, 8, 40, 40), 12f);
            };

            AllowDrop = true; // arrastar arquivos da Area de trabalho para o painel
            // Only file drops are accepted, and they are copied. Any other data gets
            // DragDropEffects.None.
            DragEnter += (_, e) =>
                e.Effect = e.Data?.GetDataPresent(DataFormats.FileDrop) == true
                    ? DragDropEffects.Copy : DragDropEffects.None;
            DragDrop += async (_, e) =>
            {
                if (e.Data?.GetData(DataFormats.FileDrop) is string[] caminhos)
                    await EnviarArquivos(caminhos);
            };

            // The tick handler is async void, so an exception escaping Ciclo is not caught here.
            TimerPoll.Tick += async (_, _) => await Ciclo();
            // The filter is process-wide and must be removed on Disposed, which happens below.
            Application.AddMessageFilter(this);
            IniciarVigia();
            FormClosing += (_, e) =>
            {
                // The cache is saved on every close. A close by the user is then cancelled and the
                // form hidden, so the same instance stays in Aberta.
                Cache.Salvar();
                if (e.CloseReason == CloseReason.UserClosing) // fechar pelo X so esconde
                {
                    e.Cancel = true;
                    Hide();
                }
            };
            Disposed += (_, _) =>
            {
                Application.RemoveMessageFilter(this);
                TimerAudio.Dispose();
                Leitor.Dispose();
                // Cached profile photos are disposed with the form.
                foreach (Image img in FotosCache.Values) img?.Dispose();
            };
            // When the screen becomes visible again, the open conversation is marked as seen.
            VisibleChanged += (_, _) => { if (Visible && Atual != null) MarcarComoVista(Atual); };
            // The composer starts hidden and disabled until a conversation is selected.
            ConfigurarEstado(false);
        }

        /// <summary>Icone do executavel do programa, ou null se nao der para extrair.</summary>
        private static Icon? Program_Icone()
        {
            try { return Icon.ExtractAssociatedIcon(Application.ExecutablePath); }
            catch { return null; }
        }

        private void Iniciar()
        {
            // Accounts are built only once. Later calls return here.
            if (Contas.Count > 0) return;
            // Vendas is added before Compras, so when both keys exist index 0 is Vendas.
            if (ConfigWhatsApp.ApiKey.Length > 0) Contas.Add(new Conta("Vendas", ConfigWhatsApp.ApiKey));
            if (ConfigWhatsApp.ApiKeyCompra.Length > 0) Contas.Add(new Conta("Compras", ConfigWhatsApp.ApiKeyCompra));
            if (Contas.Count == 0)
            {
                LbStatus.Text = "Sem chave do Whapi";
                LbStatus.ForeColor = Tela.ValorVermelho;
                LbNome.Text = "WhatsApp não configurado";
                LbSub.Text = "Coloque a chave (token) do Whapi em Configurações > Email / WhatsApp.";
                return;
            }
            CmbConta.Items.AddRange(Contas.Select(c => c.Nome).ToArray());
            CmbConta.Visible = Contas.Count > 1;
            // Layout numbers are written for a width of 8 and are scaled by the current auto-scale
            // width. For example, a width of 12 gives 1.5, so Left becomes 207 and Width 303 with
            // two accounts. Without a handle the scale stays 1.
            float escala = IsHandleCreated ? CurrentAutoScaleDimensions.Width / 8f : 1f;
            LbStatus.Left = (int)Math.Round((Contas.Count > 1 ? 138 : 10) * escala);
            LbStatus.Width = (int)Math.Round((Contas.Count > 1 ? 202 : 330) * escala);
            CmbConta.SelectedIndex = 0; // dispara CarregarConta
        }

        private void ConfigurarEstado(bool temConversa)
        {
            TxtMsg.Enabled = BtEnviar.Enabled = BtAnexo.Enabled = temConversa;
            PnlRodape.Visible = temConversa;
        }

        private void CarregarConta(Conta conta)
        {
            // Saves the previous account's cache before Cache is replaced. On the first load this
            // saves the empty cache created with the field.
            Cache.Salvar();
            // Each account load gets a new number, which PrimeiraCarga receives below.
            Geracao++;
            Api = new WhapiApi(conta.Token);
            Cache = CacheWhatsApp.Carregar(conta.Nome);
            Agendadas = new List<Agendada>();
            AgendadasEm = DateTime.MinValue;
            // Texto travado em "pendente" de uma sessao anterior: nunca entrou na fila
            // desta execucao, entao vira "nao enviado".
            foreach (Conversas conversa in Cache.Conversas.Values)
                foreach (Mensagens m in conversa.Mensagens.Where(x => x.Id.StartsWith("local-")
                    && x.Status == "pending" && !Fila.Any(f => ReferenceEquals(f.Prov, x))))
                    m.Status = "failed";
            // No conversation stays open after a switch. The panel is cleared and the composer
            // disabled below.
            Atual = null;
            Baixando.Clear();
            BaixaFalhou.Clear();
            Atualizando = false;
            Ciclos = 0;
            FotoUrls.Clear();
            FotoFalhou.Clear();
            FotoSemUrl.Clear();
            FotosLimpaEm = DateTime.Now;
            FotosResumo = "";
            FotosUltimoErro = "";
            ContatosEm = DateTime.MinValue;
            // The round feature is told about the account change after the per-account state is
            // reset.
            RodadaTrocouConta();
            Painel.Limpar();
            LbNome.Text = "WhatsApp " + conta.Nome;
            LbSub.Text = "";
            ConfigurarEstado(false);
            // The dirty flag must be set before AtualizarLista so the list is rebuilt from the new
            // cache.
            ListaSuja = true;
            AtualizarLista();
            PrimeiraCarga(Geracao);
            // Starting a timer that is already running has no further effect, so switching
            // accounts keeps a single poll.
            TimerPoll.Start();
        }
    }
}
