/*
 * Turns keyboard and mouse input on the sheet grid into edits, selection changes and resizing.
 * Keys reach OnKeyDown and OnKeyPress while the grid has focus, and reach TeclaNoEditor while the
 * in-cell TextBox is open. IniciarEdicao, ConfirmarSeEditando and CancelarEdicao share the
 * editando flag, and the last two close through FecharEditor. A left press picks one Arrasto mode:
 * break line, column width, row height, fill handle or selection. OnMouseMove and the auto-scroll
 * timer then keep calling ArrastarPara, and OnMouseUp applies the result once. Hiding, unhiding
 * and auto-fit all build MudancaTamanho lists that are applied through AplicarTamanhos.
 */
namespace BrinoNor.PlanilhaOnline;

/// <summary>A grade recebe o teclado e o mouse: seleção, editor dentro da célula, sugestões,
/// arrastar bordas, alça de preencher e linhas de quebra; e ocultar, reexibir e autoajuste.</summary>
internal sealed partial class GradeFolha
{
    /// <summary>
    /// This is reset to '\0' on every left press. While it is set, ArrastarPara sends selection
    /// drags to EstenderCabecalho instead of Selecionar, so the selection keeps whole rows or whole
    /// columns.
    /// </summary>
    private char arrastoCabecalho;      // 'C' / 'L' quando a seleção começou no cabeçalho

    /// <summary>
    /// Builds every child control and timer once and wires their events. The editor and the
    /// suggestion list start hidden and are added as children, so they sit over the grid area.
    /// CrescerLimites runs only after all children exist.
    /// </summary>
    public GradeFolha()
    {
        // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer makes the grid paint
        // everything itself through the double buffer. Selectable together with TabStop lets it
        // take keyboard focus.
        SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
            | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
        TabStop = true;
        BackColor = Color.White;
        penGrade = new Pen(CorGrade);
        // An alpha of 40 out of 255 makes the selection tint translucent, so cell contents stay
        // readable beneath it.
        pincelSelecao = new SolidBrush(Color.FromArgb(40, CorSelecao));
        fonteCabecalho = new Font("Segoe UI", 8.5f);
        barraV = new VScrollBar { TabStop = false };
        barraH = new HScrollBar { TabStop = false };
        // The editor is multiline with word wrap off, so Alt+Enter line breaks are kept and
        // AjustarEditor widens the box instead of wrapping. AcceptsTab keeps Tab inside the
        // editor's KeyDown.
        editor = new TextBox { Visible = false, BorderStyle = BorderStyle.None, Multiline = true, WordWrap = false, AcceptsTab = true };
        listaSugestoes = new ListBox { Visible = false, TabStop = false, IntegralHeight = true, BorderStyle = BorderStyle.FixedSingle };
        dicaMarca = new ToolTip();
        // Intervals are in milliseconds. timerArrasto is started and stopped by OnMouseMove, and
        // it runs only while a drag is past the grid edge.
        timerArrasto = new System.Windows.Forms.Timer { Interval = 60 };
        timerMarcas = new System.Windows.Forms.Timer { Interval = 150 };
        timerAnim = new System.Windows.Forms.Timer { Interval = 15 };
        timerFormigas = new System.Windows.Forms.Timer { Interval = 120 };
        barraV.ValueChanged += BarraVMudou;
        barraH.ValueChanged += BarraHMudou;
        barraV.Scroll += BarraVRolou;
        barraH.Scroll += BarraHRolou;
        editor.TextChanged += EditorMudou;
        // Marking these keys as input keys keeps the form from using Enter, Tab, Escape and the
        // vertical arrows for dialog navigation, so TeclaNoEditor receives them.
        editor.PreviewKeyDown += (_, e) => { if (e.KeyCode is Keys.Enter or Keys.Tab or Keys.Escape or Keys.Up or Keys.Down) e.IsInputKey = true; };
        editor.KeyDown += TeclaNoEditor;
        listaSugestoes.MouseClick += ListaSugestoesClique;
        timerArrasto.Tick += TimerRolagemTick;
        timerMarcas.Tick += TimerMarcasTick;
        timerAnim.Tick += TimerAnimTick;
        Controls.AddRange([barraV, barraH, editor, listaSugestoes]);
        CrescerLimites();
    }

    // ---------------- editor dentro da célula ----------------

    public bool Editando => editando;

    /// <summary>
    /// Read fresh from Folha on every access, so it always follows the current active cell.
    /// </summary>
    public EstiloCelula EstiloAtivo => Folha.EstiloEm(LinhaAtual, ColunaAtual);

    /// <summary>
    /// The TextBox holds "\r\n" breaks. Normalising them to "\n" gives stored entries one newline
    /// form, and ConfirmarSeEditando tests for that form.
    /// </summary>
    public string TextoEditor => editor.Text.Replace("\r\n", "\n");

    /// <summary>Abre o editor na célula ativa com o texto dado; com <paramref name="setasConfirmam"/>,
    /// as setas confirmam e andam (como ao digitar por cima), senão andam dentro do texto (F2).</summary>
    public void IniciarEdicao(string texto, bool setasConfirmam)
    {
        EsconderOpcoesPreencher();
        EsconderDica();
        editando = true;
        this.setasConfirmam = setasConfirmam;
        // Collapsing to "\n" before expanding to "\r\n" handles mixed input. For example,
        // "a\r\nb\nc" becomes "a\r\nb\r\nc", not "a\r\r\nb\r\nc".
        editor.Text = texto.Replace("\r\n", "\n").Replace("\n", "\r\n");
        PosicionarEditor();
        editor.Visible = true;
        editor.Focus();
        // The caret goes to the end, so typing continues after the seed text: a first keystroke
        // "5" followed by "0" gives "50".
        editor.SelectionStart = editor.TextLength;
        Invalidate();
        EdicaoMudou?.Invoke();
        // Listeners get the starting text right away, even before any change.
        TextoEdicaoMudou?.Invoke(TextoEditor);
    }

    /// <summary>Grava o que está no editor na célula ativa (Alt+Enter no texto liga a quebra de texto).</summary>
    public void ConfirmarSeEditando()
    {
        if (!editando) return;
        string texto = TextoEditor;
        // The text is read before FecharEditor hides the box, and the write happens after the
        // editor is closed.
        FecharEditor();
        var est = EstiloAtivo;
        // Example: "a\nb" in a cell whose style lacks Quebrar writes the entry and a copy of the
        // style with Quebrar = true in one DefinirCelulas call. Otherwise only the entry goes
        // through DefinirEntrada, and the style is left alone.
        if (texto.Contains('\n') && !est.Quebrar) DefinirCelulas([(LinhaAtual, ColunaAtual, texto, est with { Quebrar = true })]);
        else DefinirEntrada(LinhaAtual, ColunaAtual, texto);
    }

    /// <summary>
    /// Leaves the cell untouched and reports its stored entry through TextoEdicaoMudou, so
    /// listeners drop the discarded text.
    /// </summary>
    public void CancelarEdicao()
    {
        if (!editando) return;
        FecharEditor();
        TextoEdicaoMudou?.Invoke(Folha.EntradaEm(LinhaAtual, ColunaAtual));
    }

    private void FecharEditor()
    {
        // Focus is read before anything is hidden. The grid pulls focus back only when the editor
        // or the list held it, so a close started from elsewhere does not take focus away from
        // another control.
        bool tinhaFoco = editor.Focused || listaSugestoes.Focused;
        editando = false;
        editor.Visible = false;
        listaSugestoes.Visible = false;
        if (tinhaFoco) Focus();
        Invalidate();
        EdicaoMudou?.Invoke();
    }

    /// <summary>
    /// A single-cell shortcut that wraps the value in a one-item list for DefinirEntradas.
    /// </summary>
    public void DefinirEntrada(int l, int c, string entrada) => DefinirEntradas([(l, c, entrada)]);

    /// <summary>Põe o editor por cima da célula ativa (some se a célula saiu da tela).</summary>
    private void PosicionarEditor()
    {
        // A null rectangle means the active cell is off screen. The editor and the list are
        // hidden, but editando stays true, so a later call shows the editor again when the cell
        // scrolls back.
        if (RetanguloCelula(LinhaAtual, ColunaAtual) is not { } r) { editor.Visible = false; listaSugestoes.Visible = false; return; }
        editor.Font = Fonte(EstiloAtivo);
        editor.Location = new Point(r.X + Px(2), r.Y + 1);
        // The cell rectangle is kept in Tag, so AjustarEditor can size against it on every
        // keystroke without computing it again.
        editor.Tag = r;
        if (editando && !editor.Visible) editor.Visible = true;
        AjustarEditor();
    }

    /// <summary>O editor cresce para a direita e para baixo conforme o texto.</summary>
    private void AjustarEditor()
    {
        if (editor.Tag is not Rectangle r) return;
        // The extra "W" reserves room for the next character, so the box widens before the text
        // reaches its edge.
        var medida = TextRenderer.MeasureText(editor.Text + "W", editor.Font);
        // The box is at least the cell width minus Px(3) and grows with the text up to the grid's
        // right edge. Example: cell 80, text 200, room 150 gives Max(80 - Px(3), Min(200, 150)) =
        // 150. The height follows the same rule.
        int largura = Math.Max(r.Width - Px(3), Math.Min(medida.Width, AreaDireita - editor.Left - 1));
        int altura = Math.Max(r.Height - 2, Math.Min(medida.Height, AreaBaixo - editor.Top - 1));
        editor.Size = new Size(Math.Max(1, largura), Math.Max(1, altura));
        // Keeps the suggestion list just under the editor as the editor grows.
        if (listaSugestoes.Visible) listaSugestoes.Location = new Point(editor.Left, editor.Bottom + 2);
    }

    /// <summary>Clientes/produtos que casam com o texto (quem chama decide pela célula).</summary>
    private void AtualizarSugestoes()
    {
        // Gives an empty list when not editing, when no handler is set or when the handler returns
        // null. The handler gets the trimmed text and the active cell.
        sugestoes = editando && BuscarSugestoes != null ? BuscarSugestoes(LinhaAtual, ColunaAtual, TextoEditor.Trim()) ?? new() : new();
        listaSugestoes.BeginUpdate();
        listaSugestoes.Items.Clear();
        // Items are added in the same order as sugestoes, so SelectedIndex maps straight back to a
        // suggestion. The "(Extra)" part is left out when Extra is empty.
        foreach (var s in sugestoes) listaSugestoes.Items.Add(s.Codigo + "  " + s.Nome + (string.IsNullOrEmpty(s.Extra) ? "" : "  (" + s.Extra + ")"));
        listaSugestoes.EndUpdate();
        if (sugestoes.Count == 0) { listaSugestoes.Visible = false; return; }
        listaSugestoes.Font = Font;
        listaSugestoes.Width = Math.Max(editor.Width, Px(360));
        // Shows at most 8 rows, plus 4 pixels. Example: 3 suggestions with ItemHeight 15 gives 49,
        // and 20 suggestions gives 124.
        listaSugestoes.Height = listaSugestoes.ItemHeight * Math.Min(8, sugestoes.Count) + 4;
        listaSugestoes.Location = new Point(editor.Left, editor.Bottom + 2);
        // The first item is preselected, so a plain Enter picks it.
        listaSugestoes.SelectedIndex = 0;
        listaSugestoes.Visible = true;
        listaSugestoes.BringToFront();
    }

    private void EscolherSugestao()
    {
        int i = listaSugestoes.SelectedIndex;
        // Guards against a cleared list or a stale index.
        if (i < 0 || i >= sugestoes.Count) return;
        var s = sugestoes[i];
        int l = LinhaAtual, c = ColunaAtual;
        // Cancels instead of confirming, so the typed text is discarded. The cell was captured
        // before closing and is passed to SugestaoEscolhida with the choice.
        CancelarEdicao();
        SugestaoEscolhida?.Invoke(l, c, s);
    }

    private void TeclaNoEditor(object? sender, KeyEventArgs e)
    {
        bool lista = listaSugestoes.Visible && sugestoes.Count > 0;
        switch (e.KeyCode)
        {
            // With the list showing, Up and Down move the highlight, clamped to the list bounds.
            // Without the list, they fall through to the later cases.
            case Keys.Down or Keys.Up when lista:
                listaSugestoes.SelectedIndex = Math.Clamp(listaSugestoes.SelectedIndex + (e.KeyCode == Keys.Down ? 1 : -1), 0, sugestoes.Count - 1);
                break;
            case Keys.Enter when lista && !e.Alt:
                EscolherSugestao();
                break;
            // Alt+Enter inserts a line break at the caret. ConfirmarSeEditando later turns on
            // wrapping because of it.
            case Keys.Enter when e.Alt:
                editor.SelectedText = "\r\n";
                break;
            case Keys.Enter:
                // The value is written before moving, so it lands in the cell being left.
                ConfirmarSeEditando();
                AndarEnter(e.Shift);
                break;
            case Keys.Tab:
                ConfirmarSeEditando();
                Mover(0, e.Shift ? -1 : 1, false);
                break;
            case Keys.Escape:
                CancelarEdicao();
                break;
            // When setasConfirmam is false (after F2 or a double click), the arrows reach default
            // and move the caret inside the text.
            case Keys.Up or Keys.Down or Keys.Left or Keys.Right when setasConfirmam:
                ConfirmarSeEditando();
                Mover(e.KeyCode == Keys.Up ? -1 : e.KeyCode == Keys.Down ? 1 : 0, e.KeyCode == Keys.Left ? -1 : e.KeyCode == Keys.Right ? 1 : 0, false);
                break;
            default:
                return;
        }
        // Marks the key as handled, so the TextBox does not also act on it, for example by adding
        // a newline on Enter.
        e.Handled = e.SuppressKeyPress = true;
    }

    // ---------------- teclado na grade ----------------

    protected override bool IsInputKey(Keys keyData)
        => (keyData & Keys.KeyCode) is Keys.Up or Keys.Down or Keys.Left or Keys.Right or Keys.Tab or Keys.Enter
            or Keys.Home or Keys.End or Keys.PageUp or Keys.PageDown || base.IsInputKey(keyData);

    /// <summary>Enter anda para o lado que a aba guarda (0 baixo, 1 direita, 2 esquerda, 3 cima); Shift, ao contrário.</summary>
    private void AndarEnter(bool contrario)
    {
        // Shift flips the sign. Example: EnterVai 2 with Shift gives s = -1, so Mover(0, 1) goes
        // right. Any value other than 1, 2 or 3 moves down.
        int s = contrario ? -1 : 1;
        switch (Folha.Impressao.EnterVai)
        {
            case 1: Mover(0, s, false); break;
            case 2: Mover(0, -s, false); break;
            case 3: Mover(-s, 0, false); break;
            default: Mover(s, 0, false); break;
        }
    }

    /// <summary>Anda da célula ativa (pulando as ocultas); com <paramref name="estender"/> a âncora fica.</summary>
    private void Mover(int dl, int dc, bool estender)
    {
        // The loops step past hidden rows or columns in the direction of travel and stop at row 0
        // or 99999 and column 0 or 701. Example: moving down from row 3 with rows 4 and 5 hidden
        // lands on row 6.
        int l = LinhaAtual + dl, c = ColunaAtual + dc;
        while (dl != 0 && l > 0 && l < 99999 && Folha.LinhaOculta(l)) l += dl;
        while (dc != 0 && c > 0 && c < 701 && Folha.ColunaOculta(c)) c += dc;
        EsconderOpcoesPreencher();
        Selecionar(l, c, estender);
    }

    /// <summary>Ctrl+seta: até a beirada do bloco com conteúdo, ou até o próximo conteúdo.</summary>
    private (int l, int c) Beirada(int dl, int dc)
    {
        // A cell counts as filled when it lies inside the sheet limits and has a non-empty entry.
        bool Cheia(int l, int c) => l >= 0 && c >= 0 && l <= 99999 && c <= 701 && (Folha.Celula(l, c)?.Entrada.Length ?? 0) > 0;
        // The used extent is taken as one past the last used row and column, so the last used
        // index is fimL - 1 and fimC - 1, as Ctrl+End also assumes.
        var (fimL, fimC) = Folha.Usado();
        int a = LinhaAtual, b = ColunaAtual;
        // If both the start cell and the next cell are filled, the walk goes to the end of that
        // block. Otherwise it jumps to the next filled cell.
        bool dentro = Cheia(a, b) && Cheia(a + dl, b + dc);
        while (true)
        {
            int na = a + dl, nb = b + dc;
            if (na < 0 || nb < 0 || na > 99999 || nb > 701) break;
            // Outside a block, moving down or right past the used area stops at the last used row
            // or column. Example: from empty row 2 with fimL = 10 and nothing below, the walk
            // stops at row 9. From row 20 it stays at row 20.
            if (!dentro && (dl > 0 && na >= fimL || dc > 0 && nb >= fimC)) { (a, b) = (dl > 0 ? Math.Max(a, fimL - 1) : a, dc > 0 ? Math.Max(b, fimC - 1) : b); break; }
            // Example: rows 2 to 5 filled and the start at row 2 moving down: the walk is inside
            // the block, row 6 is empty, so row 5 is returned. Outside a block, the walk lands on
            // the filled cell it finds.
            if (dentro ? !Cheia(na, nb) : Cheia(na, nb)) { if (!dentro) (a, b) = (na, nb); break; }
            (a, b) = (na, nb);
        }
        return (a, b);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        // Does nothing while the in-cell editor is open.
        if (e.Handled || editando) return;
        bool ctrl = e.Control, shift = e.Shift;
        var (l1, c1, l2, c2) = Selecao;
        // One page is the number of visible rows minus the frozen rows minus one, and at least 1.
        // Example: 30 rows shown with 2 frozen gives 27.
        int pagina = Math.Max(1, Linhas().Count - Folha.CongelarLinhas - 1);
        switch (e.KeyCode)
        {
            case Keys.Up or Keys.Down or Keys.Left or Keys.Right:
                int dl = e.KeyCode == Keys.Up ? -1 : e.KeyCode == Keys.Down ? 1 : 0, dc = e.KeyCode == Keys.Left ? -1 : e.KeyCode == Keys.Right ? 1 : 0;
                // Ctrl+arrow jumps with Beirada. Shift keeps the anchor in both branches, so it
                // extends the selection.
                if (ctrl) { var (bl, bc) = Beirada(dl, dc); Selecionar(bl, bc, shift); }
                else Mover(dl, dc, shift);
                break;
            case Keys.Enter: AndarEnter(shift); break;
            case Keys.Tab: Mover(0, shift ? -1 : 1, false); break;
            case Keys.PageDown: Mover(pagina, 0, shift); break;
            case Keys.PageUp: Mover(-pagina, 0, shift); break;
            // Home goes to column 0. Ctrl+Home also goes to the first row below the frozen rows.
            case Keys.Home: Selecionar(ctrl ? Folha.CongelarLinhas : LinhaAtual, 0, shift); break;
            // Ctrl+End goes to the last used cell, and to cell 0,0 on an empty sheet.
            case Keys.End when ctrl: var (ul, uc) = Folha.Usado(); Selecionar(Math.Max(0, ul - 1), Math.Max(0, uc - 1), shift); break;
            case Keys.F2: IniciarEdicao(Folha.EntradaEm(LinhaAtual, ColunaAtual), false); break;
            case Keys.Delete: Limpar(); break;
            // Backspace opens an empty editor, so the old entry is replaced when confirmed.
            case Keys.Back: IniciarEdicao("", true); break;
            // Escape cancels the format painter, the marching ants and the fill options together.
            case Keys.Escape: CancelarPincel(); ApagarFormigas(); EsconderOpcoesPreencher(); break;
            // Ctrl+Space selects whole columns of the selection, and Shift+Space selects whole
            // rows.
            case Keys.Space when ctrl: SelecionarIntervalo(0, c1, 99999, c2); break;
            case Keys.Space when shift: SelecionarIntervalo(l1, 0, l2, 701); break;
            case Keys.A when ctrl: SelecionarIntervalo(0, 0, 99999, 701); break;
            case Keys.C when ctrl: Copiar(); break;
            case Keys.X when ctrl: Recortar(); break;
            // This case comes before plain Ctrl+V because the first matching case wins.
            case Keys.V when ctrl && e.Alt: PedirColarEspecial(); break;
            case Keys.V when ctrl: Colar(shift); break;
            case Keys.Z when ctrl: Desfazer(); break;
            case Keys.Y when ctrl: Refazer(); break;
            case Keys.D when ctrl: PreencherAbaixo(); break;
            case Keys.R when ctrl: PreencherDireita(); break;
            case Keys.N when ctrl: AlternarNegrito(); break;
            case Keys.I when ctrl: AlternarItalico(); break;
            case Keys.S when ctrl: AlternarSublinhado(); break;
            case Keys.Oemplus or Keys.Add when ctrl: PediuInserirExcluir?.Invoke(true); break;
            case Keys.OemMinus or Keys.Subtract when ctrl: PediuInserirExcluir?.Invoke(false); break;
            default: return;
        }
        e.Handled = e.SuppressKeyPress = true;
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
        base.OnKeyPress(e);
        // Um caractere digitado começa a edição por cima do que havia (Ctrl+letra chega como controle).
        if (e.Handled || editando || char.IsControl(e.KeyChar)) return;
        // Handled here, so the character is not processed twice. It becomes the editor's starting
        // text, with arrows set to confirm.
        e.Handled = true;
        IniciarEdicao(e.KeyChar.ToString(), true);
    }

    // ---------------- mouse ----------------

    protected override void OnMouseDown(MouseEventArgs e)
    {
        // Takes focus and commits any open edit before the click acts, because the click may move
        // the active cell.
        Focus();
        ConfirmarSeEditando();
        EsconderDica();
        var cols = Colunas(); var rows = Linhas();
        ultimoMouse = e.Location;
        // As the checks below use it, l or c is -1 on a header, both are -1 on the corner, and ok
        // is false outside the cell area.
        var (l, c, ok) = Acertar(e.Location, cols, rows);
        if (e.Button == MouseButtons.Right)
        {
            // Botão direito fora da seleção leva a célula ativa para lá (no cabeçalho, para a coluna ou linha clicada).
            var (l1, c1, l2, c2) = Selecao;
            // Example: with a selection of rows 2 to 5 and columns 1 to 3, a right click on row
            // header 8 moves to row 8 in the current column. A right click at cell 3,2 leaves the
            // selection as it is.
            if (ok && (l >= 0 || c >= 0) && !((l < 0 || l >= l1 && l <= l2) && (c < 0 || c >= c1 && c <= c2)))
                Selecionar(l < 0 ? LinhaAtual : l, c < 0 ? ColunaAtual : c, false);
            base.OnMouseDown(e);
            return;
        }
        if (e.Button != MouseButtons.Left) { base.OnMouseDown(e); return; }
        EsconderOpcoesPreencher();
        bool shift = (ModifierKeys & Keys.Shift) != 0, ctrl = (ModifierKeys & Keys.Control) != 0;
        arrastoCabecalho = '\0';
        // Order sets priority where hot zones overlap: break lines first, then column borders, row
        // borders, the fill handle, headers and the corner, and finally cells.
        if (LinhaDeQuebraEm(e.Location, cols, rows) is { } q)
        {
            // quebraPara starts at the original bound, so a release without movement raises no
            // QuebraMovida.
            arrasto = Arrasto.Quebra; quebraArrasto = (q.eixo, q.bound, q.tipo); quebraPara = q.bound;
        }
        else if (BordaColuna(e.Location, cols) is int bc and >= 0)
        {
            // The starting mouse position and size are recorded. OnMouseMove computes live sizes
            // from them, and OnMouseUp compares against them.
            arrasto = Arrasto.Largura; arrastoIndice = bc; arrastoInicioMouse = e.X; arrastoInicioTam = Folha.Largura(bc);
        }
        else if (BordaLinha(e.Location, rows) is int bl and >= 0)
        {
            arrasto = Arrasto.Altura; arrastoIndice = bl; arrastoInicioMouse = e.Y; arrastoInicioTam = Folha.Altura(bl);
        }
        else if (NaAlca(e.Location, cols, rows))
        {
            // An empty preview string means the fill preview is active. It is set to null again on
            // release.
            arrasto = Arrasto.Preencher; preenOrigem = preenDestino = Selecao; previaPreencher = "";
        }
        else if (ok && l == -1 && c == -1) SelecionarIntervalo(0, 0, 99999, 701);
        else if (ok && (l == -1 || c == -1))
        {
            // Cabeçalho: a coluna (ou a linha) inteira; arrastando, pega as vizinhas.
            arrastoCabecalho = l == -1 ? 'C' : 'L';
            // With Ctrl, the old selection is kept in outrasSelecoes. manterOutras is true only
            // around the selection call and is reset right after.
            if (ctrl) { outrasSelecoes.Add(Selecao); manterOutras = true; }
            if (shift) EstenderCabecalho(l, c);
            else if (l == -1) SelecionarIntervalo(0, c, 99999, c); else SelecionarIntervalo(l, 0, l, 701);
            manterOutras = false;
            arrasto = Arrasto.Selecao;
        }
        else if (ok)
        {
            // Ctrl+Shift extends the current range instead of adding a new one.
            if (ctrl && !shift) { outrasSelecoes.Add(Selecao); manterOutras = true; }
            Selecionar(l, c, shift);
            manterOutras = false;
            arrasto = Arrasto.Selecao;
        }
        // Capturing the mouse keeps move and up events coming while the pointer is outside the
        // control during a drag.
        Capture = arrasto != Arrasto.Nada;
        base.OnMouseDown(e);
    }

    private void EstenderCabecalho(int l, int c)
    {
        // A âncora fica na outra ponta da faixa inteira: a seleção continua ocupando linhas (ou colunas) inteiras.
        if (arrastoCabecalho == 'C') { ancL = 99999; LinhaAtual = 0; ColunaAtual = Math.Clamp(c, 0, 701); }
        else { ancC = 701; ColunaAtual = 0; LinhaAtual = Math.Clamp(l, 0, 99999); }
        Invalidate();
        SelecaoMudou?.Invoke();
    }

    /// <summary>Continua o arrasto no ponto (também usado pela rolagem automática).</summary>
    private void ArrastarPara(Point p)
    {
        var cols = Colunas(); var rows = Linhas();
        var (l, c, ok) = Acertar(p, cols, rows);
        // Points outside the cell area leave the drag unchanged.
        if (!ok) return;
        switch (arrasto)
        {
            case Arrasto.Selecao when arrastoCabecalho != '\0':
                // The header coordinate is -1, so it is raised to 0 before extending.
                EstenderCabecalho(Math.Max(0, l), Math.Max(0, c));
                break;
            case Arrasto.Selecao:
                // Selects only when the cell under the pointer changes, which avoids repeated
                // selection events.
                if (l >= 0 && c >= 0 && (l != LinhaAtual || c != ColunaAtual)) Selecionar(l, c, true);
                break;
            case Arrasto.Preencher:
                if (l < 0 || c < 0) return;
                var o = preenOrigem;
                // fl and fc are how far the pointer lies outside the origin in rows and in
                // columns, and each is 0 when inside.
                int fl = l < o.L0 ? o.L0 - l : l > o.L1 ? l - o.L1 : 0, fc = c < o.C0 ? o.C0 - c : c > o.C1 ? c - o.C1 : 0;
                // A fill extends along one axis only. The larger distance wins, and a tie favours
                // rows. Example: origin rows 2 to 3 in column 1 with the pointer at 7,2 gives fl =
                // 4 and fc = 1, so the target is rows 2 to 7 in column 1.
                preenDestino = fl == 0 && fc == 0 ? o
                    : fl >= fc ? (Math.Min(l, o.L0), o.C0, Math.Max(l, o.L1), o.C1)
                    : (o.L0, Math.Min(c, o.C0), o.L1, Math.Max(c, o.C1));
                previaPreencher = "";
                if (preenDestino != o)
                {
                    // Computes the fill values without writing them, and only for the preview.
                    // Ctrl is passed through as during the real fill.
                    var fim = Preenchimento.Calcular(Folha, o, preenDestino, (ModifierKeys & Keys.Control) != 0);
                    // Picks the far cell of the target in the drag direction, such as L0 when
                    // dragging up, to show its value as the preview.
                    var ultima = fim.FirstOrDefault(x => x.l == (l < o.L0 ? preenDestino.L0 : preenDestino.L1) && x.c == (c < o.C0 ? preenDestino.C0 : preenDestino.C1));
                    if (ultima.entrada != null) previaPreencher = Valores.Exibir(Valores.DaEntrada(ultima.entrada), ultima.est);
                }
                Invalidate();
                break;
            case Arrasto.Quebra:
                EstenderQuebra(p, cols, rows);
                Invalidate();
                break;
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        ultimoMouse = e.Location;
        switch (arrasto)
        {
            case Arrasto.Largura:
                // The pixel distance goes through Logico with its sign kept, and the size never
                // drops below 4. Sizes are written live here, but the size change is recorded only
                // on release.
                Folha.DefinirLargura(arrastoIndice, Math.Max(4, arrastoInicioTam + Logico(Math.Abs(e.X - arrastoInicioMouse)) * Math.Sign(e.X - arrastoInicioMouse)));
                AtualizarBarras(); Invalidate();
                return;
            case Arrasto.Altura:
                Folha.DefinirAltura(arrastoIndice, Math.Max(4, arrastoInicioTam + Logico(Math.Abs(e.Y - arrastoInicioMouse)) * Math.Sign(e.Y - arrastoInicioMouse)));
                AtualizarBarras(); Invalidate();
                return;
            case Arrasto.Nada:
                var cols = Colunas(); var rows = Linhas();
                // The cursor follows the same priority order as OnMouseDown, so the cursor shows
                // what a press would do.
                Cursor = LinhaDeQuebraEm(e.Location, cols, rows) is { } q ? (q.eixo == 'L' ? Cursors.HSplit : Cursors.VSplit)
                    : BordaColuna(e.Location, cols) >= 0 ? Cursors.SizeWE
                    : BordaLinha(e.Location, rows) >= 0 ? Cursors.SizeNS
                    : NaAlca(e.Location, cols, rows) ? Cursors.Cross
                    : pincel != null ? Cursors.Hand : Cursors.Default;
                MostrarDica(e.Location, cols, rows);
                return;
        }
        bool fora = e.X < CabLargura || e.Y < CabAltura || e.X > AreaDireita || e.Y > AreaBaixo;
        // The scroll timer runs only while a selection or fill drag is past the grid edge. Moving
        // back inside stops it.
        if (fora && arrasto is Arrasto.Selecao or Arrasto.Preencher) timerArrasto.Start(); else timerArrasto.Stop();
        ArrastarPara(e.Location);
    }

    /// <summary>Rolagem automática enquanto o arrasto passa da beirada da grade.</summary>
    private void RolarArrastando()
    {
        // The timer may tick after the drag has ended, so it stops itself then.
        if (arrasto is not (Arrasto.Selecao or Arrasto.Preencher)) { timerArrasto.Stop(); return; }
        var p = ultimoMouse;
        // Scrolls one row or column per tick, never above the frozen rows or columns.
        if (p.Y > AreaBaixo) topo = Math.Min(99999, topo + 1);
        else if (p.Y < CabAltura && topo > Folha.CongelarLinhas) topo--;
        if (p.X > AreaDireita) esq = Math.Min(701, esq + 1);
        else if (p.X < CabLargura && esq > Folha.CongelarColunas) esq--;
        CrescerLimites();
        AtualizarBarras();
        // The point is clamped back inside the grid, so Acertar finds the edge cell and the drag
        // follows the scrolling.
        ArrastarPara(new Point(Math.Clamp(p.X, CabLargura, AreaDireita - 1), Math.Clamp(p.Y, CabAltura, AreaBaixo - 1)));
        Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        timerArrasto.Stop();
        Capture = false;
        var era = arrasto;
        // The drag mode is cleared before the switch, so code called from here sees no drag in
        // progress.
        arrasto = Arrasto.Nada;
        switch (era)
        {
            case Arrasto.Largura:
            case Arrasto.Altura:
                char tipo = era == Arrasto.Largura ? 'C' : 'L';
                int depois = tipo == 'C' ? Folha.Largura(arrastoIndice) : Folha.Altura(arrastoIndice);
                // One change from the original size to the final size is applied, and only when
                // the size differs.
                if (depois != arrastoInicioTam) AplicarTamanhos([new MudancaTamanho(tipo, arrastoIndice, arrastoInicioTam, depois)], true);
                break;
            case Arrasto.Preencher:
                previaPreencher = null;
                if (preenDestino != preenOrigem)
                {
                    bool ctrl = (ModifierKeys & Keys.Control) != 0;
                    // The conditional rules are captured before the fill, so the options panel
                    // gets the state from before the fill.
                    var antesReg = Folha.Impressao.Condicionais;
                    bool novo = PreencherNoModo(preenOrigem, preenDestino, true, ctrl, ModoPreencher.Tudo);
                    SelecionarIntervalo(preenDestino.L0, preenDestino.C0, preenDestino.L1, preenDestino.C1);
                    MostrarOpcoesPreencher(new(preenOrigem, preenDestino, true, ctrl, antesReg, ModoPreencher.Tudo, novo));
                }
                Invalidate();
                break;
            case Arrasto.Quebra:
                // Raised only if the break line ended somewhere other than where it started.
                if (quebraPara != quebraArrasto.Ind) QuebraMovida?.Invoke(quebraArrasto.Eixo, quebraArrasto.Ind, quebraPara, quebraArrasto.Tipo);
                Invalidate();
                break;
            case Arrasto.Selecao:
                // With the format painter armed, the end of a selection drag applies it.
                if (pincel != null) AplicarPincel();
                break;
        }
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
        base.OnMouseDoubleClick(e);
        if (e.Button != MouseButtons.Left) return;
        var cols = Colunas(); var rows = Linhas();
        // Duplo clique na divisa: ajusta pelo conteúdo; logo depois de uma oculta: reexibe; na célula: edita.
        if (BordaColuna(e.Location, cols) is int bc and >= 0)
        {
            // A double click on the border before a hidden column unhides that column instead of
            // fitting width. Rows below follow the same rule.
            if (bc + 1 < Folha.MaxColunas && Folha.ColunaOculta(bc + 1)) Reexibir('C', bc + 1, bc + 1);
            else AplicarTamanhos(Ajustes('C', [bc]), true);
            return;
        }
        if (BordaLinha(e.Location, rows) is int bl and >= 0)
        {
            if (bl + 1 < Folha.MaxLinhas && Folha.LinhaOculta(bl + 1)) Reexibir('L', bl + 1, bl + 1);
            else AjustarAltura(bl);
            return;
        }
        var (l, c, ok) = Acertar(e.Location, cols, rows);
        // A double click on the fill handle does not open the editor.
        if (ok && l >= 0 && c >= 0 && !NaAlca(e.Location, cols, rows))
            IniciarEdicao(Folha.EntradaEm(LinhaAtual, ColunaAtual), false);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        EsconderDica();
    }

    /// <summary>Passando por cima de uma célula marcada: quem mudou, quando e o que era antes.</summary>
    private void MostrarDica(Point p, List<Faixa> cols, List<Faixa> rows)
    {
        var (l, c, ok) = Acertar(p, cols, rows);
        // -1 means no marked cell is under the pointer, or change marks are turned off.
        long chave = ok && l >= 0 && c >= 0 && mostrarAlteracoes && marcas.ContainsKey(Folha.Chave(l, c)) ? Folha.Chave(l, c) : -1;
        // Does nothing while the pointer stays over the same cell, so the tip is not shown again
        // on every move.
        if (chave == dicaChave) return;
        if (chave < 0) { EsconderDica(); return; }
        dicaChave = chave;
        dicaMarca.Show(TextoMarca(l, c), this, p.X + Px(12), p.Y + Px(16), 8000);
    }

    private void EsconderDica()
    {
        // Clearing the key lets the next MostrarDica show the tip again, even for the same cell.
        dicaChave = -1;
        dicaMarca.Hide(this);
    }

    // ---------------- ocultar, reexibir e ajustar ----------------

    /// <summary>A célula, ou a primeira visível depois (ou antes) dela se a linha/coluna estiver oculta.</summary>
    private (int l, int c) ForaDasOcultas(int l, int c)
    {
        // Searches forward up to max, then backward. If every index is hidden, the original index
        // is returned.
        int Visivel(int i, int max, Func<int, bool> oculta)
        {
            for (int k = i; k <= max; k++) if (!oculta(k)) return k;
            for (int k = i - 1; k >= 0; k--) if (!oculta(k)) return k;
            return i;
        }
        return (Visivel(l, 99999, Folha.LinhaOculta), Visivel(c, 701, Folha.ColunaOculta));
    }

    /// <summary>As linhas ('L') ou colunas ('C') da seleção, de-até; <paramref name="inteira"/> corta uma faixa
    /// que vai até o fim da folha no que está usado.</summary>
    public (int, int) FaixaDaSelecao(char eixo, bool inteira = false)
    {
        // With inteira, a whole-row or whole-column selection is trimmed to the used area before
        // the range is read.
        var s = inteira ? LimitarAoUsado(Selecao, false) : Selecao;
        return eixo == 'L' ? (s.l1, s.l2) : (s.c1, s.c2);
    }

    /// <summary>Esconde as linhas/colunas de <paramref name="de"/> a <paramref name="ate"/> (tamanho negativo); devolve quantas.</summary>
    public int Ocultar(char eixo, int de, int ate)
    {
        ConfirmarSeEditando();
        var lista = new List<MudancaTamanho>();
        for (int i = de; i <= ate; i++)
            if (!Folha.Oculta(eixo, i))
            {
                int t = eixo == 'L' ? Folha.Altura(i) : Folha.Largura(i);
                // Hiding stores the negative of the current size. Example: a row of height 20
                // becomes -20, and the old value comes from TamanhoGuardado. Rows or columns
                // already hidden are skipped.
                lista.Add(new MudancaTamanho(eixo, i, Folha.TamanhoGuardado(eixo, i), -t));
            }
        if (lista.Count == 0) return 0;
        AplicarTamanhos(lista, true);
        // Moves the active cell off any now-hidden row or column.
        var (l, c) = ForaDasOcultas(LinhaAtual, ColunaAtual);
        Selecionar(l, c, false);
        return lista.Count;
    }

    /// <summary>Mostra de novo as ocultas entre <paramref name="de"/> e <paramref name="ate"/>; devolve quantas.</summary>
    public int Reexibir(char eixo, int de, int ate)
    {
        ConfirmarSeEditando();
        var tamanhos = eixo == 'L' ? Folha.Alturas : Folha.Larguras;
        // A negative stored size marks a hidden entry, and flipping the sign restores it. Example:
        // -20 becomes 20.
        var lista = tamanhos.Where(x => x.Value < 0 && x.Key >= de && x.Key <= ate).OrderBy(x => x.Key)
            .Select(x => new MudancaTamanho(eixo, x.Key, x.Value, -x.Value)).ToList();
        if (lista.Count > 0) AplicarTamanhos(lista, true);
        return lista.Count;
    }

    /// <summary>O tamanho que cabe o conteúdo de cada linha ('L') ou coluna ('C'), só os que mudam.</summary>
    private List<MudancaTamanho> Ajustes(char eixo, IEnumerable<int> indices)
    {
        var alvo = indices.ToHashSet();
        var maior = new Dictionary<int, int>();
        foreach (var (k, cel) in Folha.Celulas)
        {
            var (l, c) = Folha.DeChave(k);
            // Only cells in the target rows or columns that have a value are measured.
            if (!alvo.Contains(eixo == 'L' ? l : c) || cel.Valor == null) continue;
            string texto = Valores.Exibir(cel.Valor, cel.Estilo);
            if (texto.Length == 0) continue;
            var est = cel.Estilo;
            using var fonte = EstiloCelula.CriarFonte(est.FonteReal, est.TamanhoReal, (est.Negrito ? FontStyle.Bold : 0) | (est.Italico ? FontStyle.Italic : 0));
            var flags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | (est.Quebrar ? TextFormatFlags.WordBreak : 0);
            // Wrapping text is measured against the column width minus 6, and other text is
            // measured with unlimited width.
            var m = TextRenderer.MeasureText(texto, fonte, new Size(est.Quebrar ? Folha.Largura(c) - 6 : int.MaxValue, int.MaxValue), flags);
            // Text rotated 90 degrees swaps width and height.
            if (est.Rotacao == 90) m = new Size(m.Height, m.Width);
            // The measure is padded by 6 for height and by 10 for width.
            int t = eixo == 'L' ? m.Height + 6 : m.Width + 10;
            int i = eixo == 'L' ? l : c;
            maior[i] = Math.Max(maior.GetValueOrDefault(i), t);
        }
        var lista = new List<MudancaTamanho>();
        foreach (int i in alvo.OrderBy(x => x))
        {
            int atual = eixo == 'L' ? Folha.Altura(i) : Folha.Largura(i);
            // The size has a floor of AlturaPadrao for rows and 20 for columns. A row or column
            // with nothing measured goes back to its default size.
            int novo = maior.TryGetValue(i, out var t) ? (eixo == 'L' ? Math.Max(Folha.AlturaPadrao, t) : Math.Max(20, t))
                : (eixo == 'L' ? Folha.AlturaPadrao : Folha.LarguraPadrao);
            // Hidden rows or columns and unchanged sizes are left out, so nothing is applied when
            // nothing changes.
            if (novo != atual && !Folha.Oculta(eixo, i)) lista.Add(new MudancaTamanho(eixo, i, Folha.TamanhoGuardado(eixo, i), novo));
        }
        return lista;
    }

    public void AjustarAltura(int l) { var m = Ajustes('L', [l]); if (m.Count > 0) AplicarTamanhos(m, true); }

    public void AjustarAltura()
    {
        ConfirmarSeEditando();
        var (a, b) = FaixaDaSelecao('L', true);
        // At most 1000 rows are measured, starting from the first row of the trimmed selection.
        var m = Ajustes('L', DeAte(a, Math.Min(b, a + 999)));
        if (m.Count > 0) AplicarTamanhos(m, true);
    }

    public void AjustarLargura()
    {
        ConfirmarSeEditando();
        var (a, b) = FaixaDaSelecao('C', true);
        var m = Ajustes('C', DeAte(a, b));
        if (m.Count > 0) AplicarTamanhos(m, true);
    }

    /// <summary>
    /// Every selected cell gets the default style, which resets all formatting.
    /// </summary>
    public void LimparFormatacao() => AplicarEstilo(_ => EstiloCelula.Padrao);
    public void AjustarColunas() => AjustarLargura();
    public void AjustarLinha() => AjustarAltura();
}
