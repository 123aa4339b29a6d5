/*
 * Runs the main window: a left menu of buttons that open child forms inside panelFormularios, and
 * a home panel with a greeting, the date, shortcut tiles, a timer button and a ResumoCaixas block.
 * The constructor wires resize, display and disposal events and sets icons and captions.
 * Inicio_Load then derives Escala from the menu width, records the full-size menu layout in
 * MenuCheio, builds the home screen and applies collapse and zoom. The collapsed state is static
 * and spreads to every open instance through MenuRecolhidoMudou. Vertical zoom is always
 * recomputed from MenuCheio, and the fonts it creates are cached in FontesMenu and disposed with
 * the form.
 */
using BrinoNor.Acertos;
using BrinoNor.AcertosMensais;
using BrinoNor.Boletos;
using BrinoNor.Cliente;
using BrinoNor.Compra;
using BrinoNor.Conf;
using BrinoNor.ControleCaixas;
using BrinoNor.Exel;
using BrinoNor.Forn;
using BrinoNor.Func;
using BrinoNor.Gastos;
using BrinoNor.Nfe;
using BrinoNor.PlanilhaOnline;
using BrinoNor.Prod;
using BrinoNor.Properties;
using BrinoNor.Promoçao;
using BrinoNor.TabCompra;
using BrinoNor.TabVendas;
using BrinoNor.Tarefas;
using BrinoNor.VendasRapido;
using Microsoft.Win32;
using System.Drawing.Drawing2D;

namespace BrinoNor
{
    public partial class Inicio : Form
    {
        /// <summary>
        /// External button passed to the constructor; Inicio_Load, InicioToolStripMenuItem_Click
        /// and Abrir rewrite its text and image to show the current screen's title.
        /// </summary>
        private readonly Button BtGuia;
        /// <summary>
        /// The highlighted menu button. It is null until the first MarcarBotao, and Abrir compares
        /// against it to skip reopening the screen that is already shown.
        /// </summary>
        private Button? BotaoAtual;
        /// <summary>
        /// Static, so it is shared by every Inicio instance. BtRecolher_Click flips it and
        /// AplicarRecolhido reads it.
        /// </summary>
        static bool MenuRecolhido = false;
        /// <summary>
        /// Lowest recorded bottom in MenuCheio plus E(10). Zero means nothing was measured, and
        /// AjustarAlturaMenu then does nothing.
        /// </summary>
        private int MenuAlturaCheia;                        // tudo cabendo na tela
        /// <summary>
        /// Set while AplicarZoomDoMenu moves controls, so the PanelMenu.Resize handler does not
        /// re-enter AjustarAlturaMenu halfway through.
        /// </summary>
        private bool AjustandoMenu;                         // evita repetir
        /// <summary>
        /// Zoom floor. If 500 px are available for a 1000 px menu, 0.5 is clamped to 0.7 and the
        /// rest is reached by scrolling.
        /// </summary>
        private const float MenuZoomMinimo = 0.7f;          // não diminuir mais que isso
        /// <summary>
        /// DeviceDpi at the moment MenuCheio was recorded or rescaled; AcompanharDpi divides the
        /// new DPI by it.
        /// </summary>
        private int DpiDoMenu;                              // em que tamanho o painel está
        /// <summary>
        /// Written only by AjustarAlturaMenu and read only by the log in AnotarMedidasDoMenu.
        /// </summary>
        private int MenuDisponivel;                         // quanto ele consegue ver agora
        /// <summary>
        /// True while every control sits exactly at its recorded bounds and font. In that case
        /// AcompanharDpi re-reads the controls instead of scaling the stored values.
        /// </summary>
        private bool MenuPuro;                              // lido no tamanho normal
        /// <summary>
        /// Full-size top, height and font of every PanelMenu child. Each zoom is computed from
        /// these, never from current bounds, so repeated zooms do not compound.
        /// </summary>
        private readonly Dictionary<Control, (int Topo, int Altura, Font Letra)> MenuCheio = new();
        /// <summary>
        /// Cache key is family name, style and size rounded to half a point.
        /// </summary>
        private readonly Dictionary<(string, FontStyle, float), Font> FontesMenu = new();
        /// <summary>
        /// -1 means no zoom has been applied. It differs from any real zoom by at least 0.01, so
        /// the next AjustarAlturaMenu always applies one.
        /// </summary>
        private float MenuZoom = -1f;
        /// <summary>
        /// Current menu icon size; icons are rebuilt only when the zoom changes this number.
        /// </summary>
        private int IconeMenuPx = 20;
        /// <summary>
        /// -1 forces AcertarRolagemDoMenu to set the scroll margin the first time, even when
        /// nothing is hidden.
        /// </summary>
        private int MenuParteEscondida = -1;                // parte do painel fora da tela
        /// <summary>
        /// Created in ConfigurarInicio; until then CentralizarInicio uses a zero reservation.
        /// </summary>
        private ResumoCaixas? Caixas;
        /// <summary>
        /// Scales a design-time pixel value by Escala: with Escala 1.25, E(60) = 75 and E(10) = 13
        /// (12.5 rounded to even).
        /// </summary>
        private int E(int valor) => (int)Math.Round(valor * Escala);
        /// <summary>
        /// Ratio of the menu's width at load to the 232 px design width. AcompanharDpi multiplies
        /// it by the DPI factor.
        /// </summary>
        private float Escala = 1f;
        private int LarguraMenu = 232;
        private int LarguraRecolhido = 60;
        /// <summary>
        /// Original captions. Collapsing blanks bt.Text, so expanding restores the captions from
        /// here.
        /// </summary>
        private readonly Dictionary<Button, string> Textos = new();
        /// <summary>
        /// 18 px icons per menu button, shown on BtGuia next to the title.
        /// </summary>
        private readonly Dictionary<Button, Image> IconesGuia = new();
        private Label[] Secoes = Array.Empty<Label>();

        /// <summary>
        /// Each instance subscribes AplicarRecolhido in its constructor and unsubscribes on
        /// Disposed. Without the unsubscribe, the static event would keep closed windows alive and
        /// keep calling them.
        /// </summary>
        static event Action? MenuRecolhidoMudou;
        /// <summary>
        /// Guards AjustarTela so the outer window's Resize handler is attached once, not on every
        /// call.
        /// </summary>
        private bool AcompanhandoJanela;                    // se liga só uma vez
        /// <summary>
        /// InitializeComponent must run first so the controls exist. ConfigurarMenu then sets
        /// icons, tooltips and the saved captions before Inicio_Load reads them.
        /// </summary>
        public Inicio(Button BtGuia_)
        {
            InitializeComponent();
            BtGuia = BtGuia_;
            ConfigurarMenu();
            PanelHome.Resize += delegate
            {
                CentralizarInicio();
            };
            Resize += delegate
            {
                AjustarTela();
            };
            // Client width changes when the vertical scrollbar appears or the menu collapses, so
            // button and section widths follow.
            PanelMenu.ClientSizeChanged += delegate
            {
                AjustarLarguraMenu();
            };
            // A new menu height may call for a different zoom or scroll margin.
            PanelMenu.Resize += delegate
            {
                AjustarAlturaMenu();
            };
            VisibleChanged += delegate
            {
                // Recomputes the zoom when the window is shown again, because size events may have
                // arrived while it was hidden.
                if (Visible)
                {
                    AjustarAlturaMenu();
                }
            };
            EventHandler antesDoDpi = delegate // Mono has no DpiChangedBeforeParent event: kept, never attached.
            {
                VoltarMenuCheio();
            };
            EventHandler depoisDoDpi = delegate // Mono has no DpiChangedAfterParent event: kept, never attached.
            {
                if (IsHandleCreated && !IsDisposed)
                {
                    BeginInvoke(AcompanharDpi);
                }
            };
            // DisplaySettingsChanged comes from SystemEvents, not from this form. BeginInvoke
            // moves the work onto the form's thread. Resetting MenuZoom and MenuParteEscondida
            // forces both to be reapplied even if the ratio is unchanged. The catch absorbs a
            // handle destroyed between the check and the call.
            EventHandler telaMudou = delegate (object? s, EventArgs e)
            {
                try { if (IsHandleCreated && !IsDisposed) BeginInvoke(() => { MenuZoom = -1f; MenuParteEscondida = -1; AjustarAlturaMenu(); }); } catch { }
            };
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += telaMudou;
            // SystemEvents is static and would hold this form through the handler; removing it on
            // disposal releases the form.
            Disposed += delegate (object? sender, EventArgs e)
            {
                Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= telaMudou;
            };
            // libera as letras do menu; sem isso cada troca de tela deixava letras
            // presas na PRIMARY_POOL do GDI e o sistema podia morrer em '-1073741572'
            Disposed += delegate (object? s, EventArgs e)
            {
                foreach (Font letra in FontesMenu.Values)
                {
                    letra.Dispose();
                }
                FontesMenu.Clear();
            };

            // o recolhimento vale para todos os menus abertos; quem recolhe avisa os outros
            Action aplicar = AplicarRecolhido;
            MenuRecolhidoMudou += aplicar;
            Disposed += delegate (object? sender, EventArgs e)
            {
                MenuRecolhidoMudou -= aplicar;
            };
        }
        /// <summary>
        /// Order matters. GuardarMedidasDoMenu must run before AplicarRecolhido, because its
        /// AjustarAlturaMenu returns early while MenuCheio is empty. Measuring first also captures
        /// the full captions. ConfigurarInicio creates Caixas, which CentralizarInicio then uses.
        /// </summary>
        private void Inicio_Load(object? sender, EventArgs e)
        {
            // Example: a 290 px panel gives Escala 1.25 and LarguraRecolhido E(60) = 75.
            Escala = PanelMenu.Width / 232f;
            LarguraMenu = PanelMenu.Width;
            LarguraRecolhido = E(60);
            GuardarMedidasDoMenu();
            ConfigurarInicio();
            AplicarRecolhido();
            AjustarAlturaMenu();
            MarcarBotao(inicioToolStripMenuItem);
            CentralizarInicio();

            BtGuia.Text = "  INÍCIO";
            // The indexer throws on a missing key; ConfigurarMenu filled this entry in the
            // constructor.
            BtGuia.Image = IconesGuia[inicioToolStripMenuItem];

        }
        /// <summary>
        /// Builds a new array on each call. Its order drives the loops and GarantirAlturaDosBotoes
        /// sorts by recorded top, so this order does not set the layout.
        /// </summary>
        private Button[] BotoesMenu() => new[]
        {
            inicioToolStripMenuItem,
            vendaToolStripMenuItem, TabVendastoolStripMenuItem1,                       // PLANILHA DE VENDAS
            RelatVendastoolStripMenuItem1, RelatoriosMensaistoolStripMenuItem,  // RELAT. VENDAS, RELAT. MENSAIS
            PedidosExelMenuItem, PromocaoToolStripMenuItem,                            // PLANILHAS, PROMOÇÕES
            compraToolStripMenuItem, PlanilhaComprasToolStripMenuItem,          // COMPRA, TAB. COMPRAS
            RelatoriosComprasToolStripMenuItem, ComprasMensaisToolStripMenuItem,        // RELAT. COMPRAS, COMPRAS MENSAIS
            RelNFeToolStripMenuItem1, ManifestoToolStripMenuItem1, BoletosToolStripMenuItem1,     // NF-e, MANIFESTO DEST., BOLETOS
            clientesToolStripMenuItem, produtosToolStripMenuItem,               // CLIENTES, PRODUTOS
            fornecedoresToolStripMenuItem, funcionariosToolStripMenuItem,           // FORNECEDORES, FUNCIONÁRIOS
            importarExelToolStripMenuItem, FerramentasToolStripMenuItem1,           // IMPORTAR EXCEL, FERRAMENTAS
            configuraçõesToolStripMenuItem              // CONFIGURAÇÕES
        };
        // cada botao tem um desenho; aqui ele vira o icone no tamanho pedido
        // se nao houver desenho usa a imagem de config
        private static Image IconeDe(Button bt, int px) => (bt.Name switch
        {
            "inicioToolStripMenuItem" => "inicio",
            "vendaToolStripMenuItem" => "venda",
            "TabVendastoolStripMenuItem1" => "planilha_vendas",
            "RelatVendastoolStripMenuItem1" => "relatorio_vendas",
            "RelatoriosMensaistoolStripMenuItem" => "lucros",
            "PedidosExelMenuItem" => "planilhas",
            "PromocaoToolStripMenuItem" => "promocoes",
            "compraToolStripMenuItem" => "compra",
            "PlanilhaComprasToolStripMenuItem" => "planilha_compras",
            "RelatoriosComprasToolStripMenuItem" => "relatorio_compras",
            "ComprasMensaisToolStripMenuItem" => "compras_mensais",
            "RelNFeToolStripMenuItem1" => "nfe",
            "ManifestoToolStripMenuItem1" => "manifesto",
            "BoletosToolStripMenuItem1" => "boletos",
            "clientesToolStripMenuItem" => "clientes",
            "produtosToolStripMenuItem" => "produtos",
            "fornecedoresToolStripMenuItem" => "fornecedores",
            "funcionariosToolStripMenuItem" => "funcionarios",
            "importarExelToolStripMenuItem" => "importar_excel",
            "FerramentasToolStripMenuItem1" => "ferramentas",
            _ => "configuracoes"
        }) is { } nome && IconesMenu.Icone(nome, px) is Image p ? p : Reduzir(Resources.config, px);

        /// <summary>
        /// Draws the image into a square of the given side, so a non-square source is stretched.
        /// The caller owns the returned bitmap; the Graphics is disposed when the using block exits
        /// through the return.
        /// </summary>
        public static Bitmap Reduzir(Image img, int tamanho)
        {
            // nova imagem do tamanho exato
            Bitmap bmp = new Bitmap(tamanho, tamanho);
            // objeto que desenha dentro dessa tela.
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // modo mais bonito de reduzir tamanho
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // qualidade maxima
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                // deixa mais nitido
                g.SmoothingMode = SmoothingMode.HighQuality;
                // desenha a imagem ajustando para o tamanho escolhido
                g.DrawImage(img, new Rectangle(0, 0, tamanho, tamanho));
                return bmp;     // devolve a imagem pronta
            }
        }
        /// <summary>
        /// Section labels keep their caption in Tag because collapsing empties Text. Tooltips are
        /// set from the captions now, while they are still present.
        /// </summary>
        private void ConfigurarMenu()
        {
            Secoes = new[] { LbSecaoVendas, LbSecaoCompras, LbSecaoFiscal, LbSecaoCadastros, LbSecaoSistema };
            foreach (Control c in Secoes)
            {
                c.Tag = c.Text;
            }
            foreach (Button bt in BotoesMenu())
            {
                bt.Image = IconeDe(bt, 20);                         // ícone do menu
                IconesGuia[bt] = IconeDe(bt, 18);                   // ícone do título
                Textos[bt] = bt.Text;
                Dicas.SetToolTip(bt, bt.Text);                      // mostra o nome quando o menu está recolhido
            }
            Dicas.SetToolTip(BtRecolher, "Recolher / abrir o menu");
        }
        /// <summary>
        /// Invoking the static event runs AplicarRecolhido on every subscribed instance, including
        /// this one.
        /// </summary>
        private void BtRecolher_Click(object? sender, EventArgs e)
        {
            MenuRecolhido = !MenuRecolhido;
            MenuRecolhidoMudou?.Invoke();         // avisa os outros menus também, quem ve o recolhimento
        }
        /// <summary>
        /// Layout is suspended while widths, texts and paddings change. AjustarTela then moves the
        /// embedded screen because the menu's right edge moved. MenuZoom is reset because Cabe
        /// skips the width check for blank buttons, so fonts that fit change with collapse.
        /// </summary>
        private void AplicarRecolhido()
        {
            SuspendLayout();
            PanelMenu.Width = MenuRecolhido ? LarguraRecolhido : LarguraMenu;
            LbLogo.Visible = !MenuRecolhido;
            foreach (Label lbSecao in Secoes)
            {
                lbSecao.Text = MenuRecolhido ? "" : lbSecao.Tag as string ?? "";
            }
            foreach (Button bt in BotoesMenu())
            {
                bt.Text = MenuRecolhido ? "" : Textos[bt];
                bt.Padding = MenuRecolhido ? Padding.Empty : new Padding(E(10), 0, 0, 0);
                bt.ImageAlign = MenuRecolhido ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft;
            }
            AjustarLarguraMenu();
            ResumeLayout();
            AjustarTela();
            MenuZoom = -1f;
            AjustarAlturaMenu();
        }
        // botões e seções acompanham a largura do painel, com uma margem;
        // o botão de recolher fica à direita, ou centralizado quando recolhido
        private void AjustarLarguraMenu()
        {
            // With a 232 px client width this gives 216 px buttons; collapsed to 60 it gives 44,
            // and never less than E(40).
            int largura = Math.Max(E(40), PanelMenu.ClientSize.Width - E(16));
            foreach (Button bt in BotoesMenu())
            {
                bt.Width = largura;
            }
            foreach (Label sec in Secoes)
            {
                sec.Width = largura;
            }
            // Collapsed at 60 px with a 40 px button: (60 - 40) / 2 = 10. Expanded, it sits E(8)
            // from the right edge.
            BtRecolher.Left = MenuRecolhido ? Math.Max(0, (PanelMenu.ClientSize.Width - BtRecolher.Width) / 2) : Math.Max(0, PanelMenu.ClientSize.Width - BtRecolher.Width - E(8));
        }
        // lê onde cada coisa está e a letra dela, com o painel no tamanho normal
        private void GuardarMedidasDoMenu()
        {
            // Records every PanelMenu child, labels and BtRecolher included. It must be called
            // with the menu at full size, since later zooms scale these values.
            MenuCheio.Clear();
            foreach (Control c in PanelMenu.Controls)
            {
                MenuCheio[c] = (c.Top, c.Height, c.Font);
            }
            GarantirAlturaDosBotoes();
            DpiDoMenu = this.DeviceDpi;
            MenuPuro = true;
        }

        // cada botão precisa de altura para a sua letra; quem cresce empurra os de baixo
        private void GarantirAlturaDosBotoes()
        {
            // With nothing recorded, MenuAlturaCheia = 0 turns AjustarAlturaMenu off.
            if (MenuCheio.Count == 0)
            {
                MenuAlturaCheia = 0;
                return;
            }
            // Buttons are processed top-down, and each button's top is read after earlier pushes,
            // so growth accumulates. These changes touch only MenuCheio; controls move on the next
            // AplicarZoomDoMenu.
            foreach (Button b in BotoesMenu().Where(MenuCheio.ContainsKey)
                .OrderBy(b => MenuCheio[b].Topo).ToList())
            {
                (int topo, int altura, Font letra) = MenuCheio[b];
                // Needs the text height plus 6. A 34 px button with 32 px text is short by 4; it
                // grows to 38 and everything recorded below it moves down 4.
                int falta = AlturaDaLetra(letra) + 6 - altura;
                if (falta <= 0)
                {
                    continue;
                }
                foreach (Control outro in MenuCheio.Keys.ToList())
                {
                    (int t, int a, Font l) = MenuCheio[outro];
                    if (outro == b)
                    {
                        MenuCheio[outro] = (t, a + falta, l);               // só cresce, o chão não muda
                    }
                    else if (t > topo)
                    {
                        MenuCheio[outro] = (t + falta, a, l);               // os de baixo descem junto
                    }
                }
            }
            MenuAlturaCheia = MenuCheio.Max(x => x.Value.Topo + x.Value.Altura) + E(10);
        }
        /// <summary>
        /// "Ág" covers both an accent above the cap height and a descender, so the measured height
        /// is the full line.
        /// </summary>
        private static int AlturaDaLetra(Font letra)
            => TextRenderer.MeasureText("Ág", letra, new Size(int.MaxValue, int.MaxValue),
                TextFormatFlags.NoPadding | TextFormatFlags.SingleLine).Height;

        // volta o menu ao tamanho normal para medir direito
        private void VoltarMenuCheio()
        {
            // Nothing to undo if nothing was recorded or the menu already sits at its recorded
            // sizes.
            if (MenuCheio.Count == 0 || MenuPuro || IsDisposed)
            {
                return;
            }
            AjustandoMenu = true;
            try
            {
                // Zoom 1 restores recorded bounds and fonts without shrinking. AjustandoMenu
                // blocks the resize events this causes.
                AplicarZoomDoMenu(1f, conferirLetra: false);    // só volta ao normal, sem conferir a letra
            }
            finally
            {
                AjustandoMenu = false;
            }
        }

        // a janela mudou de tela (ou a escala): remede o menu e recalcula tudo
        private void AcompanharDpi()
        {
            // Returns when there is nothing recorded, no reference DPI, or the DPI did not change.
            if (IsDisposed || MenuCheio.Count == 0 || DpiDoMenu <= 0 || this.DeviceDpi == DpiDoMenu)
            {
                return;
            }
            // Example: 96 to 144 DPI gives factor 1.5. Escala goes from 1 to 1.5, LarguraMenu from
            // 232 to 348, and LarguraRecolhido becomes E(60) = 90.
            float fator = (float)this.DeviceDpi / DpiDoMenu;
            Escala *= fator;
            LarguraMenu = (int)Math.Round(LarguraMenu * fator);
            LarguraRecolhido = E(60);
            // At full size the controls can simply be read again; GuardarMedidasDoMenu also
            // updates DpiDoMenu.
            if (MenuPuro)
            {
                GuardarMedidasDoMenu();
            }
            else
            {
                // Zoomed controls do not show their full size, so the stored tops, heights and
                // font sizes are scaled instead. Buttons are then regrown for the new fonts.
                foreach (Control c in MenuCheio.Keys.ToList())
                {
                    (int top, int altura, Font letra) = MenuCheio[c];
                    MenuCheio[c] = ((int)Math.Round(top * fator), (int)Math.Round(altura * fator),
                        FonteDoMenu(letra, letra.SizeInPoints * fator));
                }
                GarantirAlturaDosBotoes();
                DpiDoMenu = this.DeviceDpi;
            }
            MenuZoom = -1f;
            AjustarAlturaMenu();
        }

        // quando a tela é mais baixa que o menu inteiro, encolhe tudo (o "zoom").
        private void AjustarAlturaMenu()
        {
            // AjustandoMenu stops reentry from the resize events that applying a zoom fires
            // itself.
            if (AjustandoMenu || MenuCheio.Count == 0 || MenuAlturaCheia <= 0 || IsDisposed)
            {
                return;
            }
            int disponivel = PanelMenu.ClientSize.Height;
            try        // ate onde o painel REALMENTE aparece (janela, vizinhos e tela)
            {
                // Trims the height to what actually shows on screen. A result under E(200) is
                // ignored as an unreliable measure.
                int visivel = AreaVisivel().Bottom - PanelMenu.Top;
                if (visivel >= E(200))
                {
                    disponivel = Math.Min(disponivel, visivel);
                }
            }
            catch
            {
                // se nao deu para medir, segue com o tamanho do painel
            }
            // Below E(300) nothing is changed, which covers transient layouts such as minimizing.
            if (disponivel < E(300))
            {
                return;
            }
            MenuDisponivel = disponivel;
            AcertarRolagemDoMenu(disponivel);       // so mexe na rolagem, nunca repinta
            // Example: 630 available for a 900 px menu gives 0.7; 855 gives 0.95; 900 or more
            // gives 1.
            float zoom = Math.Clamp((float)disponivel / MenuAlturaCheia, MenuZoomMinimo, 1f);
            // Changes under 1% are skipped, so small resizes do not rebuild fonts and icons.
            if (Math.Abs(zoom - MenuZoom) < 0.01f)
            {
                return;
            }
            AjustandoMenu = true;
            try
            {
                AplicarZoomDoMenu(zoom);
            }
            finally
            {
                AjustandoMenu = false;
            }
        }

        // quanto do painel fica escondido abaixo da tela
        private void AcertarRolagemDoMenu(int disponivel)
        {
            // Example: a 710 px panel with 650 visible leaves 60 px hidden. The margin lets the
            // wheel scroll that far.
            int escondido = Math.Max(0, PanelMenu.ClientSize.Height - disponivel);
            if (escondido == MenuParteEscondida)
            {
                return;
            }
            MenuParteEscondida = escondido;
            // margem de rolagem: a roda do mouse alcança a parte escondida
            PanelMenu.AutoScrollMargin = new Size(0, escondido);
        }
        // desenha o menu com tudo encolhido ou de volta ao tamanho normal
        private void AplicarZoomDoMenu(float zoom, bool conferirLetra = true)
        {
            // Stored first so AjustarAlturaMenu compares against this zoom even if an exception
            // follows.
            MenuZoom = zoom;
            bool normal = zoom >= 0.999f;
            bool reduziu = false;
            PanelMenu.SuspendLayout();
            // Recorded tops were taken unscrolled; resetting the scroll position makes them map
            // directly onto display coordinates.
            PanelMenu.AutoScrollPosition = Point.Empty;
            foreach (var (c, (top, altura, letra)) in MenuCheio)
            {
                // Example at zoom 0.8: top 302 becomes 242 and height 34 becomes 27. Heights never
                // go below E(14) and fonts never below 7 pt.
                c.SetBounds(c.Left, normal ? top : (int)Math.Round(top * zoom),
                    c.Width, normal ? altura : Math.Max(E(14), (int)Math.Round(altura * zoom)));
                float pontos = normal ? letra.SizeInPoints : Math.Max(7f, letra.SizeInPoints * zoom);
                // At full zoom the recorded Font object itself is used; otherwise a cached size
                // such as 10.5 × 0.8 = 8.4, stored as 8.5.
                Font nova = normal ? letra : FonteDoMenu(letra, pontos);
                if (conferirLetra)
                {
                    Font cabe = LetraQueCabe(c, letra, nova);     // nunca recorta por baixo
                    // The cache returns the same object for the same size, so a different
                    // reference means LetraQueCabe shrank the font.
                    reduziu |= !ReferenceEquals(cabe, nova);
                    nova = cabe;
                }
                c.Font = nova;
            }
            // 20 px at full size; at 0.8 it is 16, and never below 12. The old bitmap is disposed
            // only after the new one is assigned.
            int icone = normal ? 20 : Math.Max(12, (int)Math.Round(20f * zoom));
            if (icone != IconeMenuPx)
            {
                IconeMenuPx = icone;
                foreach (Button b in BotoesMenu())
                {
                    Image? velha = b.Image;
                    b.Image = IconeDe(b, icone);
                    velha?.Dispose();
                }
            }
            PanelMenu.ResumeLayout(true);
            // Only full zoom with no font reduced counts as matching MenuCheio, so AcompanharDpi
            // can safely re-read the controls.
            MenuPuro = normal && !reduziu;
            AnotarMedidasDoMenu(zoom, reduziu);
        }

        // diminui meio ponto por vez até a letra caber no controle
        private Font LetraQueCabe(Control c, Font modelo, Font letra)
        {
            // Up to 20 steps of 0.5 pt, stopping at 5 pt: 10.5 can drop at most to 5. Each step
            // rebuilds from the recorded font's family and style.
            try
            {
                float pontos = letra.SizeInPoints;
                for (int t = 0; t < 20 && !Cabe(c, letra) && pontos > 5f; t++)
                {
                    pontos -= 0.5f;
                    letra = FonteDoMenu(modelo, pontos);
                }
            }
            catch
            {
                // se der algum erro na medida, fica a letra como estava
            }
            return letra;
        }

        // confere se o texto cabe na altura (e, nos botões, na largura) do controle
        private static bool Cabe(Control c, Font letra)
        {
            // An AutoSize label resizes itself to its text, so any font fits.
            if (c is Label l && l.AutoSize)
            {
                return true;        // label que cresce sozinho sempre cabe
            }
            // Empty text is measured as "Ág", so collapsed controls still need room for a full
            // line height.
            Size texto = TextRenderer.MeasureText(string.IsNullOrEmpty(c.Text) ? "Ág" : c.Text, letra,
                new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPadding | TextFormatFlags.SingleLine);
            if (c is not Button b)
            {
                return texto.Height <= c.ClientSize.Height;
            }
            // Buttons keep 4 px of vertical slack for the flat border.
            if (texto.Height > b.ClientSize.Height - 4)
            {
                return false;
            }
            if (string.IsNullOrEmpty(b.Text))
            {
                return true;        // recolhido: ícone centralizado, não tem texto para caber
            }
            else
            {
                // Example: 216 px wide, 10 px left padding and a 20 px icon leave 216 - 10 - 20 -
                // 6 = 180 px for the text.
                int dentro = b.ClientSize.Width - b.Padding.Horizontal - (b.Image?.Width ?? 0) - 6;
                return texto.Width <= dentro;
            }
        }

        // grava as medidas da tela e do menu em Logs\menu.log, para conferir o ajuste
        private void AnotarMedidasDoMenu(float zoom, bool reduziu)
        {
            // Samples one menu button as representative. The file is overwritten each time, so it
            // holds only the latest zoom. Any failure is swallowed so logging never breaks layout.
            try
            {
                Button bt = RelatVendastoolStripMenuItem1;
                Screen tela = Screen.FromControl(this);
                float real;
                using (Graphics g = CreateGraphics())
                    real = g.DpiY;
                Size texto = TextRenderer.MeasureText(string.IsNullOrEmpty(bt.Text) ? "Ág" : bt.Text, bt.Font,
                    new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPadding | TextFormatFlags.SingleLine);
                // Despite the name, this is the line separator used in the join.
                string quando = Environment.NewLine;
                string[] linha =
                {
                    $"quando: {DateTime.Now:dd/MM/yyyy HH:mm:ss}",
                    $"tela: {tela.Bounds.Width}x{tela.Bounds.Height}  area util: {tela.WorkingArea.Width}x{tela.WorkingArea.Height}  telas: {Screen.AllScreens.Length}",
                    $"dpi do monitor: {this.DeviceDpi}  dpi do sistema: {real}  modo: {Application.HighDpiMode}  escala do desenho: {CurrentAutoScaleDimensions.Height / AutoScaleDimensions.Height:0.###}  Escala: {Escala:0.###}",
                    $"menu: altura {PanelMenu.ClientSize.Height}  visível {MenuDisponivel}  fora da tela {Math.Max(0, MenuParteEscondida)}  cheio {MenuAlturaCheia}  zoom {zoom:0.###}  letra reduzida: {(reduziu ? "sim" : "não")}  recolhido: {(MenuRecolhido ? "sim" : "não")}",
                    $"botão '{bt.Text}': {bt.Width}x{bt.Height}  letra {bt.Font.SizeInPoints:0.#}pt  texto {texto.Width}x{texto.Height}  ícone {bt.Image?.Width ?? 0}px"
                };
                string texto2 = string.Join(quando, linha);
                string? pasta = Path.Combine("C:\\BrinoNor", "Logs");
                Directory.CreateDirectory(pasta);
                File.WriteAllText(Path.Combine(pasta, "menu.log"), texto2 + Environment.NewLine);
            }
            catch
            {
            }
        }

        // as letras por tamanho ficam guardadas e reaproveitadas; cada Font criada
        // sem Dispose queimava a PRIMARY_POOL do GDI e o sistema caía com -1073741572
        private Font FonteDoMenu(Font modelo, float pontos)
        {
            // Example: 8.4 × 2 = 16.8, rounded to 17, halved to 8.5. Sizes close together share
            // one cached Font. These fonts belong to the cache and are disposed with the form, so
            // callers must not dispose them.
            pontos = (float)Math.Round(pontos * 2) / 2;         // sempre meio ponto
            var chave = (modelo.FontFamily.Name, modelo.Style, pontos);
            if (!FontesMenu.TryGetValue(chave, out Font? letra))
            {
                FontesMenu[chave] = letra = new Font(modelo.FontFamily, pontos, modelo.Style, GraphicsUnit.Point);
            }
            return letra;                                       // aproveita a letra dos menus
        }

        /// <summary>
        /// The previous button returns to the designer colors. The new button's hover color equals
        /// its highlight, so hovering does not change it.
        /// </summary>
        private void MarcarBotao(Button botao)
        {
            if (BotaoAtual != null)
            {
                BotaoAtual.BackColor = Color.FromArgb(18, 18, 18);
                BotaoAtual.ForeColor = Color.Gainsboro;
                BotaoAtual.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            }
            BotaoAtual = botao;                                       // vira destaque a opçao escolhida
            botao.BackColor = Tela.Azul;
            botao.ForeColor = Color.White;
            botao.FlatAppearance.MouseOverBackColor = Tela.Azul;
        }
        // ===== TELA INICIAL DO SISTEMA =====
        private void ConfigurarInicio()
        {
            int hora = DateTime.Now.Hour;                            // visor da hora no computador

            // Hours 0–11 give "Bom dia!", 12–17 "Boa tarde!", 18–23 "Boa noite!".
            LbSaudacao.Text = hora < 12 ? "Bom dia!" : hora < 18 ? "Boa tarde!" : "Boa noite!";
            string dataCompleta = DateTime.Now.ToString("dddd, d 'de' MMMM 'de' yyyy", new System.Globalization.CultureInfo("pt-BR"));
            // The pt-BR day name starts in lowercase, so only the first character is uppercased.
            LbData.Text = dataCompleta.Length > 0 ? char.ToUpper(dataCompleta[0]) + dataCompleta[(1)..] : dataCompleta;

            // These eight menu buttons get a large tile on the home screen.
            Button[] Atalhos = new Button[] { vendaToolStripMenuItem, compraToolStripMenuItem, TabVendastoolStripMenuItem1,
            PlanilhaComprasToolStripMenuItem, RelatVendastoolStripMenuItem1, clientesToolStripMenuItem,
            produtosToolStripMenuItem, BoletosToolStripMenuItem1};
            var vao = E(3);

            FlowAtalhos.AutoScroll = true;
            foreach (Button destino in Atalhos)
            {
                // The size set here is provisional; AjustarAtalhos later gives every tile the same
                // size.
                var atalho = new Button
                {
                    Size = new Size(E(150), E(100)),
                    Margin = new Padding(vao),
                    Text = destino.Text,
                    Font = new Font("Segoe UI", 10.5f, FontStyle.Bold),
                    Image = IconeDe(destino, E(32)),
                    TextImageRelation = TextImageRelation.ImageAboveText,
                    ImageAlign = ContentAlignment.BottomCenter,
                    TextAlign = ContentAlignment.TopCenter,
                    Padding = new Padding(0, E(10), 0, E(6)),
                    TabStop = false,
                };
                Tela.EstilizarBotao(atalho, Tela.FundoPainel);
                atalho.FlatAppearance.BorderSize = 1;
                atalho.FlatAppearance.BorderColor = Color.FromArgb(50, 50, 50);
                // The tile clicks the real menu button, so it goes through the same handler,
                // PodeTrocar and highlight.
                atalho.Click += (s, e) => destino.PerformClick();
                FlowAtalhos.Controls.Add(atalho);
            }
            // botão do relógio: abre a execução das tarefas
            int ladoTimer = E(30);
            // Placed from PanelHome's current width; the Top | Right anchor keeps it at that
            // corner after resizes.
            var timer = new Button
            {
                Size = new Size(ladoTimer, ladoTimer),
                Image = Reduzir(Resources.Timer24x24, E(18)),
                ImageAlign = ContentAlignment.MiddleCenter,
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Location = new Point(PanelHome.ClientSize.Width - ladoTimer - E(10), E(10)),
                TabStop = false,
            };
            Tela.EstilizarBotao(timer, PanelHome.BackColor);
            timer.FlatAppearance.MouseOverBackColor = Color.FromArgb(40, 40, 40);
            Dicas.SetToolTip(timer, "Executar tarefas");
            timer.Click += delegate
            {
                // The dialog is disposed as soon as it closes.
                using var tarefa = new ExecutarTarefasRapido();
                Sombra.ShowDialogComSombra(tarefa, this);
            };
            PanelHome.Controls.Add(timer);
            timer.BringToFront();

            // Caixas reads the centre block's bounds and the visible area, converted from this
            // form's client coordinates to PanelHome's. When its reservation changes, the home
            // screen is recentred.
            Caixas = new ResumoCaixas
            {
                AreaOcupada = () => PanelCentro.Bounds,                   // a área que o centro ocupa
                AreaVisivel = () => PanelHome.RectangleToClient(RectangleToScreen(AreaVisivel())),
            };
            Caixas.AbrirGrafico += AbrirGraficoCaixas;
            Caixas.ReservaMudou += CentralizarInicio;
            PanelHome.Controls.Add(Caixas);
        }
        private void AbrirGraficoCaixas()
        {
            // The size is capped to the screen's working area minus 20, with a minimum of E(700) ×
            // E(450). KeyPreview lets Escape close it from any child.
            using var janela = new Form
            {
                Text = "Perda de caixas por cliente",
                StartPosition = FormStartPosition.CenterScreen,
                Size = new Size(Math.Min(E(1100), Screen.FromControl(this).WorkingArea.Width - 20),
                    Math.Min(E(720), Screen.FromControl(this).WorkingArea.Height - 20)),
                MinimumSize = new Size(E(700), E(450)),
                BackColor = Tela.Fundo,
                ShowIcon = false,
                ShowInTaskbar = false,
                MinimizeBox = false,
                KeyPreview = true,
            };
            // The constructor argument is 0 when ResumoCaixas.ModoFrequencia is set, otherwise 1.
            var grafico = new Grafico(ResumoCaixas.ModoFrequencia ? 0 : 1)
            {
                TopLevel = false,
                FormBorderStyle = FormBorderStyle.None,
                Dock = DockStyle.Fill,
                Visible = true,
            };
            janela.Controls.Add(grafico);
            janela.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Escape)
                {
                    janela.Close();
                }
            };
            janela.ShowDialog(TopLevelControl as Form ?? this);
            // Refreshed after the modal window closes.
            ResumoCaixas.Atualizar(true);
        }
        private void CentralizarInicio()
        {
            // centraliza o bloco na AREA DE CIMA do painel (acima da faixa das caixas)
            if (PanelHome.ClientSize.Width <= 0 || PanelHome.ClientSize.Height <= 0)   // 0x0
            {
                return;     // estado provisório de layout
            }
            else
            {
                // Example at Escala 1 with 913 × 710 and no reservation: width min(865, 1400) =
                // 865, height min(670, 900) = 670. x = (913 - 865) / 2 = 24, y = (710 - 670) / 2.5
                // = 16.
                int painel = PanelHome.ClientSize.Width;
                int altura = PanelHome.ClientSize.Height;
                (int direita, int acima) = Caixas?.Reserva(painel, E(480) + E(48)) ?? (0, 0);
                int area = painel - direita;                     // o que sobra ao lado da reserva das caixas
                int largura = Math.Max(E(480), Math.Min(area - E(48), E(1400)));
                int bloco = Math.Max(E(420), Math.Min(altura - E(40) - acima, E(900)));
                PanelCentro.SuspendLayout();
                // Dividing by 2.5 instead of 2 places the block above the vertical middle.
                PanelCentro.Bounds = new Rectangle(Math.Max(0, (area - largura) / 2), Math.Max(0, (int)((altura - acima - bloco) / 2.5)), largura, bloco);
                // The picture takes 30% of the block, kept between E(100) and E(300): 670 × 0.3 =
                // 201.
                pictureBox1.Height = Math.Max(E(100), Math.Min((int)(bloco * 0.30), E(300)));
                LbSaudacao.Height = LbSaudacao.Font.Height + E(14);
                LbData.Height = LbData.Font.Height + E(12);
                LbAcesso.Height = LbAcesso.Font.Height + E(20);
                PanelCentro.ResumeLayout(true);
                AjustarAtalhos();
                // The hidden field sits centred at the bottom of the block.
                TxtSenha.Location = new Point(Math.Max(0, (PanelCentro.ClientSize.Width - TxtSenha.Width) / 2), Math.Max(0, PanelCentro.ClientSize.Height - TxtSenha.Height - E(4)));
            }
            Caixas?.Posicionar();
        }
        // todos os botões com o mesmo tamanho, sem cortar nem dar barra
        // a altura nasce da letra
        private void AjustarAtalhos()
        {
            // Exits early when there are no tiles or the panel has no width yet.
            List<Button> botoes = FlowAtalhos.Controls.OfType<Button>().ToList();
            if (botoes.Count == 0 || FlowAtalhos.ClientSize.Width <= 0)
            {
                return;
            }
            int vao = E(3);
            // Every tile gets the widest caption's width plus E(28), at least E(120).
            int maior = botoes.Max(t => TextRenderer.MeasureText(t.Text, t.Font).Width);
            int largura = Math.Max(E(120), maior + E(28));
            // ícone acima do texto: em duas linhas + ícone + margens/padding + ar
            int altura = 2 * botoes[0].Font.Height + E(32) + E(10) + E(6) + E(16);
            int painel = FlowAtalhos.ClientSize.Width;
            // Example: 820 px wide with 178 px tiles and a 3 px gap gives 820 / 184 = 4 per row,
            // so 8 tiles make 2 rows.
            int porLinha = Math.Clamp(painel / (largura + 2 * vao), 1, 4);   // até 4 por linha
            int linhas = (int)Math.Ceiling((double)botoes.Count / porLinha);
            int alturaMax = Math.Max(altura, E(160));                        // o tamanho de antes: tela grande não engrossa
            // Splits the height among the rows, kept between the font-derived height and E(160).
            // With 250 px and 2 rows: 250 / 2 - 6 - 1 = 118.
            int ajusta = Math.Clamp(FlowAtalhos.ClientSize.Height / linhas - 2 * vao - 1, altura, alturaMax);
            // If the rows overflow, the scrollbar width is taken off first so the tiles still fit
            // across.
            if (linhas * (ajusta + 2 * vao) > FlowAtalhos.ClientSize.Height)         // vai ter barra de rolagem
            {
                painel -= SystemInformation.VerticalScrollBarWidth;           // desconta a barra para caber na mesma
            }
            porLinha = Math.Clamp(painel / (largura + 2 * vao), 1, 4);       // a barra pode ter descido uma coluna
            // Leftover width is spread: 820 / 4 - 6 - 1 = 198, wider than 178, so each tile is 198
            // px.
            int larguraParaCoube = Math.Max(largura, painel / porLinha - 2 * vao - 1);
            FlowAtalhos.SuspendLayout();
            foreach (Button b in botoes)
            {
                b.Size = new Size(larguraParaCoube, ajusta);
            }
            FlowAtalhos.ResumeLayout(true);
        }
        /// <summary>
        /// The embedded screen is only hidden here, not disposed; the next AddControl disposes it.
        /// </summary>
        private void InicioToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            if (!PodeTrocar())
            {
                return;
            }
            BtGuia.Text = "  INÍCIO";
            BtGuia.Image = IconesGuia[inicioToolStripMenuItem];
            panelFormularios.Visible = false;
            PanelHome.Visible = true;
            MarcarBotao(inicioToolStripMenuItem);
            ResumoCaixas.Atualizar(false);
        }
        // tela com alterações não salvas pergunta antes de trocar
        private bool PodeTrocar()
        {
            // Only the first embedded control is checked, and only forms implementing
            // ITelaComPendencias with TemPendencias set prompt the user.
            if (!panelFormularios.Visible || panelFormularios.Controls.Count == 0)
            {
                return true;
            }
            else
            {
                if (panelFormularios.Controls[0] is not ITelaComPendencias aberta || !aberta.TemPendencias)
                {
                    return true;
                }
                else
                {
                    return MessageBox.Show("Há alterações que ainda não foram salvas nesta tela.\n\nSair mesmo assim?",
                        "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
                }
            }
        }
        /// <summary>
        /// The factory runs only after PodeTrocar agrees, so a cancelled switch never builds the
        /// new screen.
        /// </summary>
        private void Abrir(Button botao, string titulo, Func<Form> criar)
        {
            // Clicking the button of the screen already shown does nothing, so it is not
            // recreated.
            if (botao == BotaoAtual && panelFormularios.Visible)
            {
                return;
            }
            if (!PodeTrocar())
            {
                return;
            }
            Form FORM = criar();
            BtGuia.Text = "  " + titulo;
            // Without an icon for this button, BtGuia keeps its previous image.
            if (IconesGuia.TryGetValue(botao, out Image? bmp))
            {
                BtGuia.Image = bmp;
            }
            AddControl(FORM);
            MarcarBotao(botao);
        }

        private void AddControl(Form FORM)
        {
            // Children are copied out before Clear, so each is removed from the panel before it is
            // disposed. Errors during disposal are ignored so the new screen still opens.
            Control[] telaVelha = panelFormularios.Controls.Cast<Control>().ToArray();
            panelFormularios.Controls.Clear();
            foreach (Control tela in telaVelha)
            {
                try { tela.Dispose(); } catch { }
            }
            // A Form must have TopLevel off before it can be added to another control's Controls.
            FORM.TopLevel = false;
            FORM.FormBorderStyle = FormBorderStyle.None;
            FORM.Visible = true;
            panelFormularios.Controls.Add(FORM);
            PanelHome.Visible = false;
            panelFormularios.Visible = true;
            panelFormularios.BringToFront();
            AcertarTelaPanel(FORM);
            Responsivo.Agendar(FORM);
        }

        // tela responsiva ocupa o painel todo; as outras ficam no tamanho delas, com um fio de borda
        private void AcertarTelaPanel(Control control)
        {
            // Responsive screens fill the panel. The others keep their own size inside a panel 4
            // px larger, placed at (2, 2), so 2 px of Tela.Borda shows around them.
            panelFormularios.AutoSize = false;
            if (control is ITelaResponsiva)
            {
                panelFormularios.AutoScroll = false;            // a propria tela mostra o que falta, sem barra no LADO
                panelFormularios.BackColor = Tela.Fundo;
                control.Dock = DockStyle.Fill;                  // o painel segue a janela
            }
            else
            {
                panelFormularios.BackColor = Tela.Borda;        // fio fino, sem borda de janela no canto
                panelFormularios.Size = new Size(control.Width + 4, control.Height + 4);
                control.Location = new Point(2, 2);
            }
            AjustarTela();
        }

        // uma tela responsiva encaixa na area visivel; o resto coube no tamanho dela
        private void AjustarTela()
        {
            if (panelFormularios.Controls.Count == 0)
            {
                return;
            }
            // Starts from the visible client area and never covers the menu, whose right edge
            // moves with collapse.
            Rectangle area = AreaVisivel();
            int esquerda = Math.Max(PanelMenu.Right, area.Left);
            int largura = Math.Max(0, area.Right - esquerda);
            if (panelFormularios.Controls[0] is ITelaResponsiva)
            {
                // A responsive screen takes the whole free area to the right of the menu.
                panelFormularios.Bounds = new Rectangle(esquerda, area.Top, largura, Math.Max(0, area.Height));
            }
            else
            {
                Control tela = panelFormularios.Controls[0];
                Size ideal = new Size(tela.Width + 4, tela.Height + 4);
                // Panel limits are the area minus E(8) wide and E(16) tall, with minimums of
                // E(320) and E(240). Scrollbars appear only when the screen exceeds them.
                int maximo = Math.Max(E(320), area.Width - E(8));
                int maximoAltura = Math.Max(E(240), area.Height - E(16));
                panelFormularios.AutoScroll = ideal.Width > maximo || ideal.Height > maximoAltura; // so desenha a barra quando precisa
                panelFormularios.Size = new Size(Math.Min(ideal.Width, maximo), Math.Min(ideal.Height, maximoAltura));
                // Example: area 1192 × 710 with the menu ending at 279 and a 600 × 400 screen. The
                // panel is 604 × 404, x = 279 + (913 - 604) / 2 = 433, y = max(8, (710 - 404) /
                // 2.5) = 122.
                int x = panelFormularios.Width <= largura
                    ? esquerda + (largura - panelFormularios.Width) / 2
                    : Math.Max(area.Left, area.Right - panelFormularios.Width);
                // um pouco acima do meio da area livre
                int y = area.Top + Math.Max(8, (int)((area.Height - panelFormularios.Height) / 2.5));
                panelFormularios.Location = new Point(x, y);
            }
            // acompanha o redimensionamento da janela de cima
            if (!AcompanhandoJanela && TopLevelControl is Form janela && janela != this)
            {
                // Only when this form is hosted inside another form: that window's resizes also
                // refit the screen.
                AcompanhandoJanela = true;
                janela.Resize += (s, e) => AjustarTela();
            }
        }
        // a area em que este controle aparece DE VERDADE: recorta pelos pais, pelos
        // controles que ficam por cima no topo e pela area util da tela
        private Rectangle AreaVisivel()
        {
            // Walks up the parents and clips to each parent's client area. At every level, a
            // visible sibling in front (a lower child index) that covers the top edge and spans at
            // least half the width pushes the top down below it.
            Rectangle area = RectangleToScreen(ClientRectangle);
            Control atras = this;
            while (atras.Parent != null)
            {
                Control pai = atras.Parent;
                area = Rectangle.Intersect(area, pai.RectangleToScreen(pai.ClientRectangle));
                int nesta = pai.Controls.GetChildIndex(atras);
                foreach (Control irmao in pai.Controls)
                {
                    if (irmao == atras || !irmao.Visible || pai.Controls.GetChildIndex(irmao) > nesta)
                    {
                        continue;
                    }
                    Rectangle espaco = pai.RectangleToScreen(irmao.Bounds);
                    if (espaco.Top <= area.Top && espaco.Bottom > area.Top && espaco.Bottom < area.Bottom && espaco.Width >= area.Width / 2)
                    {
                        area = Rectangle.FromLTRB(area.Left, espaco.Bottom, area.Right, area.Bottom);
                    }
                }
                atras = pai;
            }
            // Clipped to the working area, which leaves out the taskbar. If nothing remains, the
            // full client rectangle is returned so callers always get a usable area.
            area = Rectangle.Intersect(area, Screen.FromControl(this).WorkingArea);
            Rectangle c = RectangleToClient(area);
            if (c.Width <= 0 || c.Height <= 0)
            {
                return ClientRectangle;
            }
            else
            {
                return c;
            }
        }
        private void PictureBox1_DoubleClick(object? sender, EventArgs e)
        {
            // Double-clicking the picture reveals the hidden masked field and focuses it.
            TxtSenha.Visible = true;
            TxtSenha.Focus();
        }

        private void TxtSenha_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
            {
                return;
            }
            // SuppressKeyPress stops the Enter beep. The text is cleared and the field hidden
            // before CodigoTecnico.Abrir receives the entered value.
            e.SuppressKeyPress = true;
            string senha = TxtSenha.Text;
            TxtSenha.Visible = false;
            TxtSenha.Text = "";
            CodigoTecnico.Abrir(senha, this);
        }

        private void VendaToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            // Each menu handler passes its own button, the BtGuia title and a factory to Abrir.
            Abrir(vendaToolStripMenuItem, "VENDA", () => new BrinoNor.VendasRapido.VendaPadrão());
        }
        private void TabVendastoolStripMenuItem1_Click(object? sender, EventArgs e)
        {
            Abrir(TabVendastoolStripMenuItem1, "TAB. VENDAS", () => new TabVendas.TabVendas());
        }
        private void RelatVendastoolStripMenuItem1_Click(object? sender, EventArgs e)
        {
            Abrir(RelatVendastoolStripMenuItem1, "RELAT. VENDAS", () => new Acertos.Acertos(panelFormularios));
        }
        private void RelatMensaidtoolStripMenuItem1_Click(object? sender, EventArgs e)
        {
            Abrir(RelatoriosMensaistoolStripMenuItem, "RELAT. MENSAIS", () => new RelatoriosMensais());
        }
        private void PedidosExelMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(PedidosExelMenuItem, "PLANILHAS", () => new TelaFolha());
        }
        private void SemanaistoolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(PromocaoToolStripMenuItem, "PROMOÇÕES", () => new ListPromoção(panelFormularios));
        }
        private void CompraToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(compraToolStripMenuItem, "COMPRA", () => new CompraPadrão(null));
        }
        private void PlanilhaComprasToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(PlanilhaComprasToolStripMenuItem, "TAB. COMPRAS", () => new TabCompras());
        }
        private void RelatoriosComprasToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            // The same Acertos screen as sales reports, created with Venda set to false.
            Abrir(RelatoriosComprasToolStripMenuItem, "RELAT. COMPRAS", () => new Acertos.Acertos(panelFormularios) { Venda = false });
        }
        private void ComprasToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(ComprasMensaisToolStripMenuItem, "COMPRAS MENSAIS", () => new AcertosMensais.Pedidos());
        }

        // relatório de notas fiscais eletrônicas na opção
        private void RelNFeToolStripMenuItem1_Click(object? sender, EventArgs e)
        {
            Abrir(RelNFeToolStripMenuItem1, "RELATÓRIOS NF-e", () => new RelatoriosNfe());
        }
        private void ManifestoToolStripMenuItem1_Click(object? sender, EventArgs e)
        {
            Abrir(ManifestoToolStripMenuItem1, "MANIFESTO", () => new ManifestoDest());
        }
        // relatório de boletos na opção:
        private void BoletosToolStripMenuItem1_Click(object? sender, EventArgs e)
        {
            Abrir(BoletosToolStripMenuItem1, "BOLETOS", () => new RelatoriosBoletos(panelFormularios));
        }
        private void ClientesToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(clientesToolStripMenuItem, "CLIENTES", () => new Clientes(panelFormularios));
        }
        private void ProdutosToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(produtosToolStripMenuItem, "PRODUTOS", () => new Prod.Produtos(panelFormularios));
        }
        private void FornecedoresToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            // Several screens receive panelFormularios in their constructors.
            Abrir(fornecedoresToolStripMenuItem, "FORNECEDORES", () => new Forn.Funcionarios(panelFormularios));
        }
        private void FuncionariosToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(funcionariosToolStripMenuItem, "FUNCIONÁRIOS", () => new Func.Funcionarios(panelFormularios));
        }
        private void ImportarExelToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(importarExelToolStripMenuItem, "IMPORTAR EXCEL", () => new Importar_Exel());
        }
        private void FerramentasToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(FerramentasToolStripMenuItem1, "FERRAMENTAS", () => new Gastos.Ferramentas());
        }
        private void ConfiguraçõesToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            // Last entry of the menu list; it also matches IconeDe's default "configuracoes" key.
            Abrir(configuraçõesToolStripMenuItem, "CONFIGURAÇÕES", () => new Configuraçoes());
        }
    }
}
