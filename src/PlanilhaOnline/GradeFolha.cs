/*
 * Paints a scrollable spreadsheet view and holds its selection, editing, zoom and caching state.
 * Colunas and Linhas compute the column and row strips on screen: frozen ones first, then scrolled
 * ones from esq or topo, with any animation gap. Sizes stored in logical pixels pass through Px,
 * which scales them by the monitor DPI and the zoom. OnPaint draws everything in a fixed
 * back-to-front order, reusing fonts and brushes from caches that are rebuilt on zoom changes and
 * released in Dispose. CrescerLimites and AtualizarBarras keep the scroll range and the scroll
 * bars in line with the used area and the cursor.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace BrinoNor.PlanilhaOnline;

/// <summary>Controle dos painéis da folha: desenha colunas e linhas, faz a
/// seleção, a rolagem e manda o teclado para o editor no lugar certo.</summary>
internal sealed partial class GradeFolha : Control
{
    /// <summary>
    /// These are sheet indices, not pixels, and they never go below the frozen counts: Carregar
    /// starts them there and the wheel clamps them there.
    /// </summary>
    private int topo, esq;              // primeira linha/coluna visível (a congelada fica fixa)
    /// <summary>
    /// Set only by CrescerLimites; they decide the scroll bars' maximums and the row-header width.
    /// </summary>
    private int limiteLinhas, limiteColunas; // por onde dá para rolar (vai crescendo com o uso)
    private int ancL, ancC;             // âncora da seleção

    /// <summary>
    /// Extra selection rectangles kept apart from the current one; Carregar clears them, and
    /// VariasSelecoes reports whether any exist.
    /// </summary>
    private readonly List<(int L0, int C0, int L1, int C1)> outrasSelecoes = new();

    public bool VariasSelecoes => outrasSelecoes.Count > 0;
    private bool manterOutras;
    private readonly VScrollBar barraV;
    private readonly HScrollBar barraH;
    private readonly TextBox editor;
    private readonly System.Windows.Forms.Timer timerArrasto;
    private const double SegundosPiscando = 6d;

    /// <summary>
    /// mudandoBarra is true only while AtualizarBarras is assigning scroll bar properties.
    /// </summary>
    private bool editando, setasConfirmam, mudandoBarra, mostrarAlteracoes;

    public Func<int, int, string, List<Sugestao>>? BuscarSugestoes;
    private Func<VistaQuebras>? quebrasFunc;
    /// <summary>
    /// Filled lazily in OnPaint from quebrasFunc, and only while quebrasValidas is false.
    /// </summary>
    private VistaQuebras? quebrasCache;
    private bool quebrasValidas;
    private AvaliadorCondicional? avaliador;
    /// <summary>
    /// The evaluator taken at the start of the current paint, so DesenharTexto applies the same
    /// rules as the background pass.
    /// </summary>
    private AvaliadorCondicional? avaliadorPintura;
    private bool avaliadorValido;
    private bool mostrarGrade;

    /// <summary>Onde as linhas pontilhadas desta grade estão, no último desenho.</summary>
    private VistaQuebras? quebrasNaTela;
    private readonly System.Windows.Forms.Timer timerMarcas;
    private readonly ToolTip dicaMarca;

    private (char Eixo, int Ind, TipoLinhaQuebra Tipo) quebraArrasto;
    private int quebraPara;
    public event Action<char, int, int, TipoLinhaQuebra>? QuebraMovida;
    /// <summary>
    /// Cleared on Carregar; QtdMarcas exposes how many there are.
    /// </summary>
    private readonly Dictionary<long, MarcaAlteracao> marcas = new();
    private long dicaChave = -1;
    private DateTime piscandoAte = DateTime.MinValue;
    private readonly ListBox listaSugestoes;
    private List<Sugestao> sugestoes = new();
    public event Action<int, int, Sugestao>? SugestaoEscolhida;
    public Func<char, int, int, bool>? EstruturaNoBanco;

    public event Action<List<MudancaCelula>>? CelulasMudaram;
    public event Action<List<MudancaTamanho>>? TamanhosMudaram;
    public event Action<int, int>? CongelarMudou;
    public event Action? SelecaoMudou;
    public event Action? EdicaoMudou;
    public event Action<string>? TextoEdicaoMudou;
    public event Action<bool>? PediuInserirExcluir;
    private readonly Stack<Acao> pilhaDesfazer = new();
    private readonly Stack<Acao> pilhaRefazer = new();

    /// <summary>
    /// The key has no zoom, although each font is created at size times zoom, so the Zoom setter
    /// must empty this cache whenever zoom changes.
    /// </summary>
    private readonly Dictionary<(string F, float T, bool B, bool I, bool S), Font> fontes = new();
    /// <summary>
    /// One brush per ARGB value, kept until Dispose.
    /// </summary>
    private readonly Dictionary<int, SolidBrush> pinceis = new();
    private readonly Pen penGrade;
    private readonly SolidBrush pincelSelecao;

    private Font fonteCabecalho;
    private float zoom = 1f;
    public const float ZoomMinimo = 0.1f, ZoomMaximo = 4f;
    private List<(int L0, int C0, int L1, int C1)>? areaCopiada;
    private readonly System.Windows.Forms.Timer timerFormigas;
    private bool formigasLigadas;
    private int faseFormigas;
    private List<Rectangle>? retsFormigas;
    private AnimEstrutura? anim;
    private Rectangle animVao;            // o vão que a animação abre, nas faixas desta pintura
    private readonly System.Windows.Forms.Timer timerAnim;

    private (int L0, int C0, int L1, int C1) preenOrigem, preenDestino;
    private string? previaPreencher;

    private Arrasto arrasto;
    private int arrastoIndice, arrastoInicioMouse, arrastoInicioTam;
    private Point ultimoMouse;

    private string? textoBuscado;

    private EstiloCelula[,]? pincel;
    private (int L0, int C0, int L1, int C1) pincelOrigem;
    private List<RegraCondicional>? pincelRegras;
    private const string FormatoInterno = "BrinoNor.PlanilhaOnline";

    private bool recortou;

    private ModoColar ultimoModoColar = ModoColar.Tudo;
    private bool ultimoTransporColar;
    private UltimaColagem? ultimaColagem;
    private Button? btOpcoesColar;
    private ContextMenuStrip? menuOpcoesColar;

    private UltimoPreenchimento? ultimoPreen;
    private Button? btOpcoesPreen;
    private ContextMenuStrip? menuOpcoesPreen;

    public Folha Folha { get; private set; } = new();

    public int LinhaAtual { get; private set; }
    public int ColunaAtual { get; private set; }

    public event Action? ZoomMudou;                     // para o painel marcar o percentual no botão Zoom

    public List<OutroUsuario> Outros { get; private set; } = new();

    public bool MostrarAlteracoes
    {
        get => mostrarAlteracoes;
        set { mostrarAlteracoes = value; EsconderDica(); Invalidate(); }
    }

    public int QtdMarcas => marcas.Count;

    /// <summary>
    /// Calls base first; cached fonts, brushes, pens, timers and menus are released only on
    /// explicit disposal, never from the finalizer path.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        if (!disposing) return;
        foreach (var f in fontes.Values) f.Dispose();
        foreach (var p in pinceis.Values) p.Dispose();
        penGrade.Dispose();
        pincelSelecao.Dispose();
        fonteCabecalho.Dispose();
        timerArrasto.Dispose();
        timerMarcas.Dispose();
        timerAnim.Dispose();
        timerFormigas.Dispose();
        menuOpcoesPreen?.Dispose();
        dicaMarca.Dispose();
    }

    /// <summary>Pixels de tela por pixel lógico da folha: o DPI do monitor
    /// vezes o zoom do painel.</summary>
    private float Escala => this.DeviceDpi / 96f * zoom;

    /// <summary>Descarta as quebras e o avaliador condicional guardados; é
    /// preciso chamar isto sempre que o dado ou a formatação mudarem.</summary>
    public void InvalidarQuebras()
    {
        quebrasValidas = false;
        avaliadorValido = false;      // o dado ou a formatação podem ter mudado
    }

    /// <summary>
    /// Rebuilt only after InvalidarQuebras clears avaliadorValido; otherwise every paint reuses the
    /// same instance.
    /// </summary>
    private AvaliadorCondicional Avaliador()
    {
        if (!avaliadorValido)
        {
            avaliador = AvaliadorCondicional.Para(Folha);
            avaliadorValido = true;
        }
        return avaliador!;
    }

    public Func<VistaQuebras>? Quebras
    {
        get => quebrasFunc;
        // Swapping the function also drops the cached result, so the next paint calls the new one.
        set { quebrasFunc = value; InvalidarQuebras(); }
    }

    /// <summary>Desenhar as linhas de grade entre as células. As linhas da
    /// página (pontilhadas) aparecem à parte.</summary>
    public bool MostrarGrade
    {
        get => mostrarGrade;
        set { mostrarGrade = value; Invalidate(); }
    }

    /// <summary>
    /// Moves to the next PassosZoom step above or below the current zoom. The 0.001 tolerance stops
    /// a float equal to the current step from being picked again. If no step is left in that
    /// direction, it falls back to the matching limit.
    /// </summary>
    public void MudarZoom(int direcao)
    {
        if (direcao == 0) return;
        float atual = zoom;
        Zoom = direcao > 0
            ? PassosZoom.FirstOrDefault(p => p > atual + 0.001f, ZoomMaximo)
            : PassosZoom.LastOrDefault(p => p < atual - 0.001f, ZoomMinimo);
    }

    public float Zoom
    {
        get => zoom;
        set
        {
            // Rounds to two decimals, then clamps: 4.567 becomes 4.57, then 4. A change under
            // 0.001 returns before any cache is rebuilt.
            float novo = Math.Clamp((float)Math.Round(value, 2), ZoomMinimo, ZoomMaximo);
            if (Math.Abs(novo - zoom) < 0.001f) return;
            zoom = novo;
            editor.Font = Font;
            // Cached fonts carry the old zoom in their size, so they are disposed and the header
            // font is recreated at 8.5 points times zoom.
            foreach (var f in fontes.Values) f.Dispose();
            fontes.Clear();
            fonteCabecalho.Dispose();
            fonteCabecalho = new Font("Segoe UI", 8.5f * zoom);
            // Must run after zoom is set, since the visible row and column counts it uses depend
            // on pixel sizes.
            CrescerLimites();
            AtualizarBarras();
            if (editando)
            {
                // An open editor takes the active style's font at the new zoom and moves to the
                // cell's new rectangle.
                editor.Font = Fonte(EstiloAtivo);
                PosicionarEditor();
            }
            Invalidate();
            ZoomMudou?.Invoke();
        }
    }

    /// <summary>
    /// Rounds to whole pixels with a minimum of 1: 64 logical at scale 1.5 gives 96, and a zero
    /// size still gives 1. Logico is the inverse, also never below 1.
    /// </summary>
    private int Px(int logico) => Math.Max(1, (int)Math.Round(logico * Escala));

    private int Logico(int px) => Math.Max(1, (int)Math.Round(px / Escala));

    /// <summary>
    /// AnimTam may replace the scaled size while a structure animation is running.
    /// </summary>
    private int W(int c) => AnimTam('C', c, Px(Folha.Largura(c)));

    private int H(int l) => AnimTam('L', l, Px(Folha.Altura(l)));

    private int WV(int c) => !Folha.ColunaOculta(c) ? W(c) : 0;  // oculta tem largura zero
    private int HV(int l) => !Folha.LinhaOculta(l) ? H(l) : 0;

    private int CabAltura => Px(22);

    /// <summary>
    /// Grows with the digit count of the last row number. A limit of 200 gives "201", so 12 + 21 =
    /// 33, which is raised to the minimum of 38; a limit of 99999 gives 6 digits, so 54.
    /// </summary>
    private int CabLargura => Px(Math.Max(38, 12 + 7 * (limiteLinhas + 1).ToString().Length));

    /// <summary>
    /// The vertical bar's width is taken off only while it is visible; AreaBaixo does the same with
    /// the horizontal bar's height.
    /// </summary>
    private int AreaDireita => ClientSize.Width - (barraV.Visible ? barraV.Width : 0);

    private int AreaBaixo => ClientSize.Height - (barraH.Visible ? barraH.Height : 0);

    /// <summary>
    /// Builds the FontStyle from the three flags and creates the font at TamanhoReal times zoom on
    /// first request for that key.
    /// </summary>
    private Font Fonte(EstiloCelula e)
    {
        var chave = (e.FonteReal, e.TamanhoReal, e.Negrito, e.Italico, e.Sublinhado);
        if (!fontes.TryGetValue(chave, out Font? f))
        {
            FontStyle estilo = (e.Negrito ? FontStyle.Bold : 0) | (e.Italico ? FontStyle.Italic : 0)
                | (e.Sublinhado ? FontStyle.Underline : 0);
            fontes[chave] = f = EstiloCelula.CriarFonte(e.FonteReal, e.TamanhoReal * zoom, estilo);
        }
        return f;
    }

    private SolidBrush Pincel(int argb)
    {
        if (!pinceis.TryGetValue(argb, out SolidBrush? p)) pinceis[argb] = p = new SolidBrush(Color.FromArgb(argb));
        return p;
    }

    /// <summary>As colunas que cabem na tela: primeiro as congeladas, depois as
    /// roladas a partir de esq, com o vão da animação onde ele estiver.</summary>
    private List<Faixa> Colunas()
    {
        var lista = new List<Faixa>();
        int x = CabLargura, fim = AreaDireita;
        // The frozen pass stops as soon as x reaches the right edge; hidden columns take no strip.
        for (int c = 0; c < Folha.CongelarColunas && x < fim; c++)
        {
            if (!Folha.ColunaOculta(c))
            {
                lista.Add(new Faixa(c, x, W(c)));
                x += W(c);
            }
        }
        // Clears the gap rectangle only when the animation is on this axis, so a row animation's
        // gap survives this pass.
        if (anim?.Eixo == 'C') animVao = Rectangle.Empty;
        int vao = VaoAnim('C');
        int posVao = anim?.Pos ?? 0;
        for (int c = Math.Max(esq, Folha.CongelarColunas); c < Folha.MaxColunas && x < fim; c++)
        {
            // The gap is inserted once, before the first column at or past anim.Pos, and only if
            // that position is not scrolled off to the left. Setting vao to 0 prevents a second
            // insertion. Only X and width of animVao are meaningful here.
            if (vao > 0 && c >= posVao && posVao >= esq)
            {
                animVao = new Rectangle(x, 0, vao, 0);
                x += vao;
                vao = 0;
            }
            if (!Folha.ColunaOculta(c))
            {
                lista.Add(new Faixa(c, x, W(c)));
                x += W(c);
            }
        }
        return lista;
    }

    /// <summary>
    /// Mirrors Colunas vertically: frozen rows from CabAltura, then rows from topo, with the
    /// row-axis animation gap.
    /// </summary>
    private List<Faixa> Linhas()
    {
        var lista = new List<Faixa>();
        int y = CabAltura, fim = AreaBaixo;
        for (int l = 0; l < Folha.CongelarLinhas && y < fim; l++)
        {
            if (!Folha.LinhaOculta(l))
            {
                lista.Add(new Faixa(l, y, H(l)));
                y += H(l);
            }
        }
        // Row animation sets only Y and height of animVao.
        if (anim?.Eixo == 'L') animVao = Rectangle.Empty;
        int vao = VaoAnim('L');
        int posVao = anim?.Pos ?? 0;
        for (int l = Math.Max(topo, Folha.CongelarLinhas); l < Folha.MaxLinhas && y < fim; l++)
        {
            if (vao > 0 && l >= posVao && posVao >= topo)
            {
                animVao = new Rectangle(0, y, 0, vao);
                y += vao;
                vao = 0;
            }
            if (!Folha.LinhaOculta(l))
            {
                lista.Add(new Faixa(l, y, H(l)));
                y += H(l);
            }
        }
        return lista;
    }

    /// <summary>
    /// Returns null when the cell has no strip on screen (hidden, off screen or past the edge).
    /// Callers that already hold the strip lists can pass them to avoid recomputing.
    /// </summary>
    private Rectangle? RetanguloCelula(int l, int c, List<Faixa>? cols = null, List<Faixa>? rows = null)
    {
        cols ??= Colunas();
        rows ??= Linhas();
        int ic = cols.FindIndex(x => x.I == c);
        int il = rows.FindIndex(x => x.I == l);
        if (ic < 0 || il < 0) return null;
        return new Rectangle(cols[ic].Pos, rows[il].Pos, cols[ic].Tam, rows[il].Tam);
    }

    /// <summary>
    /// Each bar runs along one edge, shortened by the other bar's thickness; Math.Max keeps lengths
    /// non-negative on a tiny client area.
    /// </summary>
    protected override void OnLayout(LayoutEventArgs levent)
    {
        base.OnLayout(levent);
        int largV = SystemInformation.VerticalScrollBarWidth;
        int altH = SystemInformation.HorizontalScrollBarHeight;
        barraV.SetBounds(ClientSize.Width - largV, 0, largV, Math.Max(0, ClientSize.Height - altH));
        barraH.SetBounds(0, ClientSize.Height - altH, Math.Max(0, ClientSize.Width - largV), altH);
        AtualizarBarras();
        if (editando) PosicionarEditor();
    }

    /// <summary>
    /// Example: 50 used rows, cursor and topo at 0, and 30 rows fitting on screen give max(max(150,
    /// 200), 0 + 60) = 200. The result is then clamped to the sheet maximum. The bars are rebuilt
    /// only when a limit actually changes.
    /// </summary>
    private void CrescerLimites()
    {
        var (usadasL, usadasC) = Folha.Usado();
        int visiveisL = Math.Max(10, AreaBaixo / Math.Max(1, Px(Folha.AlturaPadrao)));
        int visiveisC = Math.Max(5, AreaDireita / Math.Max(1, Px(Folha.LarguraPadrao)));
        int linhas = Math.Clamp(Math.Max(Math.Max(usadasL + 100, 200), Math.Max(topo, LinhaAtual) + visiveisL * 2), 1, Folha.MaxLinhas);
        int colunas = Math.Clamp(Math.Max(Math.Max(usadasC + 10, 30), Math.Max(esq, ColunaAtual) + visiveisC * 2), 1, Folha.MaxColunas);
        if (linhas != limiteLinhas || colunas != limiteColunas)
        {
            limiteLinhas = linhas;
            limiteColunas = colunas;
            AtualizarBarras();
        }
    }

    /// <summary>
    /// The page is the scrolled strips on screen minus one, because the last one may be cut off.
    /// WinForms lets Value reach only Maximum − LargeChange + 1, hence maxV + page − 1. With 200
    /// rows, none frozen and 30 on screen: page 29, Maximum 227, top value 199. The finally block
    /// resets the flag even if an assignment throws.
    /// </summary>
    private void AtualizarBarras()
    {
        mudandoBarra = true;
        try
        {
            int paginaV = Math.Max(1, Linhas().Count - Folha.CongelarLinhas - 1);
            int paginaH = Math.Max(1, Colunas().Count - Folha.CongelarColunas - 1);
            int maxV = Math.Max(0, limiteLinhas - Folha.CongelarLinhas - 1);
            int maxH = Math.Max(0, limiteColunas - Folha.CongelarColunas - 1);
            barraV.LargeChange = paginaV;
            barraV.SmallChange = 1;
            barraV.Maximum = maxV + paginaV - 1;
            barraV.Value = Math.Clamp(topo - Folha.CongelarLinhas, 0, maxV);
            barraH.LargeChange = paginaH;
            barraH.SmallChange = 1;
            barraH.Maximum = maxH + paginaH - 1;
            barraH.Value = Math.Clamp(esq - Folha.CongelarColunas, 0, maxH);
        }
        finally
        {
            mudandoBarra = false;
        }
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
        base.OnMouseWheel(e);
        // Ctrl+wheel zooms by the wheel's sign and skips scrolling entirely.
        if ((ModifierKeys & Keys.Control) != 0)
        {
            MudarZoom(Math.Sign(e.Delta));
            return;
        }
        // While the suggestion list is open, the wheel does nothing to the grid.
        if (listaSugestoes.Visible) return;
        // Three rows or columns per event, whatever the delta's size; Shift scrolls sideways.
        int passo = -Math.Sign(e.Delta) * 3;
        if ((ModifierKeys & Keys.Shift) != 0)
            esq = Math.Clamp(esq + passo, Folha.CongelarColunas, 701);
        else
            topo = Math.Clamp(topo + passo, Folha.CongelarLinhas, 99999);
        CrescerLimites();
        AtualizarBarras();
        if (editando) PosicionarEditor();
        Invalidate();
    }

    /// <summary>
    /// Editing is cancelled before Folha is replaced, so the pending edit is handled against the
    /// old sheet. Then the recalculation, caches, scroll position, selection, undo and redo history
    /// and marks are reset. SelecaoMudou fires last, once the state is consistent.
    /// </summary>
    public void Carregar(Folha folha)
    {
        CancelarEdicao();
        ApagarFormigas();
        EsconderOpcoesPreencher();
        Folha = folha;
        Folha.Recalcular();
        InvalidarQuebras();
        topo = Folha.CongelarLinhas;
        esq = Folha.CongelarColunas;
        LinhaAtual = ColunaAtual = ancL = ancC = 0;
        outrasSelecoes.Clear();
        pilhaDesfazer.Clear();
        pilhaRefazer.Clear();
        marcas.Clear();
        EsconderDica();
        CrescerLimites();
        AtualizarBarras();
        Invalidate();
        SelecaoMudou?.Invoke();
    }

    public void DefinirOutros(List<OutroUsuario> outros)
    {
        Outros = outros;
        // Resets the tooltip key so it no longer matches the previous hover.
        dicaChave = -2;
        Invalidate();
    }

    /// <summary>
    /// Layers are drawn back to front in this order: white fill, grid lines, cell and conditional
    /// backgrounds with data bars, blink, animation, page marks, text, borders, marks, breaks,
    /// other users, selection, marching ants. The cell area is clipped so nothing drawn here covers
    /// the headers, and the headers are drawn last, outside the clip.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
        var cols = Colunas();
        var rows = Linhas();
        int direita = AreaDireita, baixo = AreaBaixo;
        int cabAlt = CabAltura, cabLarg = CabLargura;
        g.FillRectangle(Brushes.White, 0, 0, direita, baixo);
        // With no column or row on screen, only the white fill is drawn.
        if (cols.Count == 0 || rows.Count == 0) return;

        // Grid lines end at the last strip or the area edge, whichever comes first.
        int fimX = Math.Min(cols[^1].Fim, direita);
        int fimY = Math.Min(rows[^1].Fim, baixo);
        g.SetClip(new Rectangle(cabLarg, cabAlt, direita - cabLarg, baixo - cabAlt));
        if (mostrarGrade)
        {
            foreach (var c in cols) g.DrawLine(penGrade, c.Fim - 1, cabAlt, c.Fim - 1, fimY);
            foreach (var r in rows) g.DrawLine(penGrade, cabLarg, r.Fim - 1, fimX, r.Fim - 1);
        }

        var aval = Avaliador();
        avaliadorPintura = aval;
        foreach (var r in rows)
        {
            foreach (var c in cols)
            {
                var cel = Folha.Celula(r.I, c.I);
                int fundo = cel != null ? cel.Estilo.Fundo : 0;
                float fracao = 0f;
                Color corBarra = Color.Empty;
                // A conditional rule can replace the fill and also report a data bar fraction and
                // colour; a fill of 0 means no background.
                if (aval != null && aval.Cobre(r.I, c.I))
                    fundo = aval.Aplicar(r.I, c.I, cel, cel?.Estilo ?? EstiloCelula.Padrao, out fracao, out corBarra).Fundo;
                if (fundo != 0) g.FillRectangle(Pincel(fundo), c.Pos, r.Pos, c.Tam, r.Tam);
                if (fracao > 0f)
                    DesenharBarraDeDados(g, new Rectangle(c.Pos, r.Pos, c.Tam - 1, r.Tam - 1), fracao, corBarra, Px(2));
            }
        }

        DesenharPiscada(g, cols, rows);
        DesenharAnimacao(g, cols, rows, direita, baixo);

        // The break layout is computed at most once per invalidation, and quebrasNaTela records
        // what was drawn.
        if (!quebrasValidas)
        {
            quebrasCache = quebrasFunc?.Invoke();
            quebrasValidas = true;
        }
        var quebras = quebrasCache;
        quebrasNaTela = quebras;
        if (quebras != null) DesenharMarcasDePagina(g, cols, rows, quebras);

        for (int il = 0; il < rows.Count; il++)
        {
            var r = rows[il];
            for (int ic = 0; ic < cols.Count; ic++)
            {
                var c = cols[ic];
                var cel = Folha.Celula(r.I, c.I);
                // The cell being edited is skipped so its text does not show beneath the editor.
                if (cel?.Valor != null && (!editando || r.I != LinhaAtual || c.I != ColunaAtual))
                    DesenharTexto(g, cel, r, c, cols, ic);
            }
        }

        DesenharBordas(g, cols, rows);
        DesenharMarcas(g, cols, rows);
        if (quebras != null) DesenharQuebras(g, cols, rows, quebras, direita, baixo);
        DesenharOutros(g, cols, rows);
        DesenharSelecao(g, cols, rows);
        DesenharFormigas(g, cols, rows);
        if (ultimoPreen != null) PosicionarOpcoesPreencher(cols, rows);
        if (ultimaColagem != null) PosicionarOpcoesColar(cols, rows);
        g.ResetClip();
        DesenharCabecalhos(g, cols, rows, direita, baixo);
    }

    /// <summary>
    /// The bar is inset by folga on all sides, and its width is the inner width times fracao, at
    /// least 1. Example: a 100 px cell with folga 2 and fracao 0.5 gives (100 − 4) × 0.5 = 48 px.
    /// The gradient fades from alpha 230 to 70 left to right, and its rectangle reaches one pixel
    /// past each side of the bar.
    /// </summary>
    internal static void DesenharBarraDeDados(Graphics g, RectangleF cx, float fracao, Color cor, float folga)
    {
        var barra = new RectangleF(cx.X + folga, cx.Y + folga,
            Math.Max(1f, (cx.Width - 2f * folga) * fracao), Math.Max(1f, cx.Height - 2f * folga));
        if (barra.Width < 1f || barra.Height < 1f) return;
        using var gradiente = new LinearGradientBrush(
            new RectangleF(barra.X - 1f, barra.Y, barra.Width + 2f, barra.Height),
            Color.FromArgb(230, cor), Color.FromArgb(70, cor), LinearGradientMode.Horizontal);
        g.FillRectangle(gradiente, barra);
        using var borda = new Pen(Color.FromArgb(200, cor), 1f);
        g.DrawRectangle(borda, barra.X, barra.Y, barra.Width - 1f, barra.Height - 1f);
    }

    /// <summary>
    /// Draws one cell's text using its conditional style if one applies. Errors are drawn in red,
    /// and text rotated 90 degrees is handed off to DesenharGirado. The default alignment is right
    /// for numbers and dates, centre for booleans and errors, and left otherwise.
    /// </summary>
    private void DesenharTexto(Graphics g, CelulaFolha cel, Faixa r, Faixa c, List<Faixa> cols, int ic)
    {
        var aval = avaliadorPintura;
        EstiloCelula est = aval != null && aval.Cobre(r.I, c.I)
            ? aval.Aplicar(r.I, c.I, cel, cel.Estilo, out _, out _)
            : cel.Estilo;
        object valor = cel.Valor;
        string texto = Valores.Exibir(valor, est);
        if (texto.Length == 0) return;

        Font fonte = Fonte(est);
        Color cor = valor is ErroFolha ? Color.FromArgb(200, 30, 30)
            : est.Cor != 0 ? Color.FromArgb(est.Cor) : Color.Black;
        int folga = Px(3);
        var ret = new Rectangle(c.Pos, r.Pos, c.Tam - 1, r.Tam - 1);
        if (est.Rotacao == 90)
        {
            DesenharGirado(g, texto, fonte, cor, ret, est);
            return;
        }

        bool numerico = valor is double or DateTime;
        AlinhaH alinha = est.Alinha != default
            ? est.Alinha
            : numerico ? AlinhaH.Direita
            : valor is bool or ErroFolha ? AlinhaH.Centro : AlinhaH.Esquerda;

        var flags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix;
        flags |= est.Quebrar ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
        flags |= alinha switch
        {
            AlinhaH.Centro => TextFormatFlags.HorizontalCenter,
            AlinhaH.Direita => TextFormatFlags.Right,
            _ => TextFormatFlags.Left,
        };
        flags |= est.AlinhaV switch
        {
            AlinhaV.Meio => TextFormatFlags.VerticalCenter,
            AlinhaV.Cima => TextFormatFlags.Top,
            _ => TextFormatFlags.Bottom,
        };

        var area = Rectangle.FromLTRB(ret.Left + folga, ret.Top + 1, ret.Right - folga, ret.Bottom - 1);
        // This is a cheap width guess; text is measured only when the guess exceeds 75% of the
        // area. For example, 10 characters at 11 pt and 96 DPI give about 10 × 11 × 1.33 × 0.62 ≈
        // 91 px.
        int estimada = (int)(texto.Length * fonte.SizeInPoints * this.DeviceDpi / 72f * 0.62f);

        // Shrink-to-fit scales the size by area over measured width and floors it to half points.
        // Example: 11 pt, a 60 px area and 120 px of text give 5.5 pt. The loop then steps down by
        // 0.5 pt until the text fits or reaches 3 pt.
        if (est.Reduzir && !est.Quebrar && estimada > area.Width * 0.75 && area.Width > 0)
        {
            int largura = TextRenderer.MeasureText(g, texto, fonte, Size.Empty, flags).Width;
            if (largura > area.Width)
            {
                float tam = Math.Max(3f, MathF.Floor(est.TamanhoReal * area.Width / largura * 2f) / 2f);
                fonte = Fonte(est with { Tamanho = tam });
                while (tam > 3f && TextRenderer.MeasureText(g, texto, fonte, Size.Empty, flags).Width > area.Width)
                    fonte = Fonte(est with { Tamanho = tam -= 0.5f });
            }
            TextRenderer.DrawText(g, texto, fonte, area, cor, flags);
            return;
        }

        // A number that does not fit first tries the general format with fewer digits, but only
        // when no format is set. Otherwise it fills the area with '#': a 50 px area and an 8 px
        // '#' give six of them.
        if (numerico && !est.Quebrar && estimada > area.Width * 0.75
            && TextRenderer.MeasureText(g, texto, fonte, Size.Empty, flags).Width > area.Width)
        {
            // Número que não cabe: o formato geral tenta menos casas; senão, cerquilhas.
            string? cabe = valor is double numero && est.Formato.Length == 0
                ? Valores.GeralCabendo(numero, t => TextRenderer.MeasureText(g, t, fonte, Size.Empty, flags).Width <= area.Width)
                : null;
            texto = cabe ?? new string('#', Math.Max(1, area.Width / Math.Max(1, TextRenderer.MeasureText(g, "#", fonte, Size.Empty, flags).Width)));
        }
        else if (!numerico && !est.Quebrar && alinha == AlinhaH.Esquerda && valor is string && estimada > area.Width * 0.75)
        {
            // Texto à esquerda transborda para as vizinhas vazias e sem borda entre elas.
            int largura = TextRenderer.MeasureText(g, texto, fonte, Size.Empty, flags).Width;
            int ate = ic;
            while (largura > area.Width && ate + 1 < cols.Count
                   && cols[ate + 1].Pos == cols[ate].Fim
                   && (Folha.Celula(r.I, cols[ate + 1].I)?.Entrada.Length ?? 0) == 0
                   && !BordaEntre(Folha, r.I, cols[ate].I, cols[ate + 1].I))
            {
                ate++;
                // The area's right edge moves to the end of the newly absorbed column, keeping the
                // same inner padding.
                area.Width = cols[ate].Fim - 1 - folga - area.Left;
            }
        }

        TextRenderer.DrawText(g, texto, fonte, area, cor, flags);
    }
}
