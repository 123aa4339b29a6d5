/*
 * Builds a print dialog for the current sheet, with a live preview that is rebuilt whenever a
 * setting changes. Each change calls Atualizar. Atualizar writes the controls back into the
 * sheet's Impressao record (GuardarNaAba) and builds an ImpressaoFolha from that record (Montar).
 * It then paginates with ImpressaoFolha.Paginar to count the pages and filter them by the typed
 * range, and hands the document to the PrintPreviewControl. The montando flag holds back these
 * refreshes while the constructor fills the controls, and while code changes a combo itself.
 * Printing, PDF, PNG and WhatsApp sending each build a fresh document with Montar, so they only
 * reflect what the last GuardarNaAba stored.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using BrinoNor.Boletos;
using BrinoNor.Func;
using BrinoNor.WhatsApp;

namespace BrinoNor.PlanilhaOnline;

/// <summary>
/// Imprimir a planilha: impressora, páginas, margens, ajuste, cabeçalho/rodapé, e prévia de verdade
/// (renderizada pelo mesmo motor de impressão). Cada aba guarda suas escolhas; o PDF sai fiel à prévia.
/// </summary>
internal sealed class TelaImpressao : Form
{
    /// <summary>
    /// Printer name that GerarPdf checks for among the installed printers and passes to Montar as
    /// the output device.
    /// </summary>
    private const string ImpressoraPdf = "Microsoft Print to PDF";

    /// <summary>
    /// Sheet being configured; GuardarNaAba replaces its Impressao with a new record on every
    /// refresh.
    /// </summary>
    private readonly Folha atual;
    /// <summary>
    /// Record held from construction; Mudou compares the sheet's current Impressao against it to
    /// tell whether anything changed.
    /// </summary>
    private readonly ConfigImpressaoAba original;
    /// <summary>
    /// Returns the sheets to print; Montar and Atualizar pass true exactly when cbOque is on "all
    /// tabs" (index 2).
    /// </summary>
    private readonly Func<bool, List<Folha>> folhas;

    /// <summary>A seleção na grade (pode ser <c>null</c>).</summary>
    private readonly (int ER, int EC, int FR, int FC)? selecao;
    /// <summary>
    /// Spreadsheet name, used in file names, in the WhatsApp messages and by ImpressaoFolha.
    /// </summary>
    private readonly string nome;
    /// <summary>
    /// Client list for the WhatsApp dialog; a null result is replaced by an empty list there.
    /// </summary>
    private readonly Func<List<Cadastro>> clientes;

    // ---------------- controles: impressão ----------------
    private readonly ComboBox cbImpressora = Combo(310);
    private readonly ComboBox cbOque = Combo(310);
    /// <summary>
    /// Copies from 1 to 99, read only by Imprimir; the constructor resets it to 1 each time.
    /// </summary>
    private readonly NumericUpDown nuCopias = Numero(1, 99, 70);
    /// <summary>
    /// Page-range text parsed by ConfigImpressaoFolha.LerPaginas; its edits reach the preview
    /// through the debounce timer.
    /// </summary>
    private readonly TextBox txtPaginas = Texto(180, "todas");

    // ---------------- controles: página ----------------
    private readonly ComboBox cbOrientacao = Combo(310);
    private readonly ComboBox cbPapel = Combo(310);
    private readonly ComboBox cbMargem = Combo(310);
    /// <summary>
    /// Custom margins in centimetres, ordered left, right, top, bottom, with one decimal from 0 to
    /// 10; the constructor and GuardarNaAba both rely on this order.
    /// </summary>
    private readonly NumericUpDown[] nuMargens = [NumeroCm(), NumeroCm(), NumeroCm(), NumeroCm()];
    /// <summary>
    /// Shown only when cbMargem is on the custom option (index 3).
    /// </summary>
    private readonly FlowLayoutPanel painelMargens;
    private readonly CheckBox ckCentroH = Marca("na horizontal");
    private readonly CheckBox ckCentroV = Marca("na vertical");

    // ---------------- controles: tamanho ----------------
    private readonly ComboBox cbAjuste = Combo(310);
    /// <summary>
    /// Scale percentage from 10 to 400; editing it switches cbAjuste back to the percentage mode.
    /// </summary>
    private readonly NumericUpDown nuPercentual = Numero(10, 400, 80);
    private readonly FlowLayoutPanel painelPercentual;
    /// <summary>
    /// Pages wide and high for the "fit to pages" mode, 0 to 50 each, where 0 leaves that direction
    /// unlimited as the hint label says.
    /// </summary>
    private readonly NumericUpDown nuLargPags = Numero(0, 50, 60);
    private readonly NumericUpDown nuAltPags = Numero(0, 50, 60);
    private readonly FlowLayoutPanel painelPaginas;
    private readonly Label lbDicaPaginas = new() { Text = "0 = automático (ex.: 1 de largura por 0 = todas as colunas numa folha, quantas folhas precisar para baixo)", AutoSize = true, ForeColor = Color.Gray, MaximumSize = new(310, 0) };
    /// <summary>
    /// Filled by Atualizar with the scale the first page ended up at, only in the fitting modes.
    /// </summary>
    private readonly Label lbEscala = new() { AutoSize = true, ForeColor = Color.Silver, Margin = new(8, 5, 0, 0) };

    // ---------------- controles: títulos e ordem ----------------
    private readonly NumericUpDown nuRepLinhas = Numero(0, 100, 60);
    private readonly NumericUpDown nuRepColunas = Numero(0, 50, 60);
    /// <summary>
    /// Shows the range of repeated columns, computed in MostrarOpcoes.
    /// </summary>
    private readonly Label lbRepColunas = new() { AutoSize = true, ForeColor = Color.Silver, Margin = new(6, 5, 0, 0) };
    private readonly ComboBox cbOrdem = Combo(310);

    // ---------------- controles: cabeçalho e rodapé ----------------
    private readonly TextBox txtCabecalho = Texto(310, "nenhum (ex.: Pedidos de {data})");
    private readonly ComboBox cbRodape = Combo(310);
    private readonly TextBox txtRodape = Texto(310, "ex.: {aba} — página {pagina} de {paginas}");

    // ---------------- controles: visual ----------------
    private readonly CheckBox ckGrade = Marca("Imprimir as linhas de grade (cinza claro)");
    private readonly CheckBox ckPretoBranco = Marca("Preto e branco (sem cores de fundo; economiza tinta)");

    // ---------------- prévia ----------------
    private readonly PrintPreviewControl previa = new() { Dock = DockStyle.Fill, AutoZoom = true, Columns = 1, Rows = 1, UseAntiAlias = true, BackColor = Color.FromArgb(70, 70, 74) };
    private readonly ComboBox cbVer = Combo(110);
    private readonly ComboBox cbZoom = Combo(130);
    private readonly Label lbPaginas = new() { AutoSize = true, ForeColor = Color.White, Font = new("Segoe UI", 10), Margin = new(8, 8, 8, 0) };
    private readonly Label lbErro = new() { AutoSize = true, ForeColor = Color.FromArgb(255, 190, 110), MaximumSize = new(310, 0) };
    /// <summary>
    /// Document currently shown in the preview; it is disposed when replaced and when the form is
    /// disposed.
    /// </summary>
    private ImpressaoFolha? doc;
    /// <summary>
    /// One-based page numbers that pass the typed page range, rebuilt by Atualizar; an empty list
    /// blocks every output action through PodeImprimir.
    /// </summary>
    private List<int> saem = [];
    /// <summary>
    /// Page count before the range filter; 0 after a failed refresh.
    /// </summary>
    private int total;
    /// <summary>
    /// While true, Atualizar and AplicarZoom return at once. It stays true until the constructor
    /// has filled every control, and is set briefly around code-driven combo changes.
    /// </summary>
    private bool montando = true;

    // ---------------- fábricas de controles ----------------

    private static ComboBox Combo(int largura) =>
        new() { DropDownStyle = ComboBoxStyle.DropDownList, Width = largura, BackColor = Tela.FundoCampo, ForeColor = Color.White, FlatStyle = FlatStyle.Flat };

    private static NumericUpDown Numero(int min, int max, int largura) =>
        new() { Minimum = min, Maximum = max, Width = largura, BackColor = Tela.FundoCampo, ForeColor = Color.White };

    /// <summary>
    /// Centimetre editor used for the four custom margins, stepping by 0.1.
    /// </summary>
    private static NumericUpDown NumeroCm() =>
        new() { Minimum = 0, Maximum = 10, DecimalPlaces = 1, Increment = 0.1m, Width = 62, BackColor = Tela.FundoCampo, ForeColor = Color.White };

    private static TextBox Texto(int largura, string dica) =>
        new() { Width = largura, BackColor = Tela.FundoCampo, ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle, PlaceholderText = dica };

    private static CheckBox Marca(string t) =>
        new() { Text = t, AutoSize = true, Margin = new(0, 6, 10, 0) };

    /// <summary>
    /// Fills every control from the sheet's stored record c and wires the events. The first real
    /// refresh waits for Shown, because montando is only cleared at the end.
    /// </summary>
    public TelaImpressao(Folha atual, Func<bool, List<Folha>> folhas, (int er, int ec, int fr, int fc)? selecao, int abas,
        string nome, Func<List<Cadastro>> clientes)
    {
        this.atual = atual;
        original = atual.Impressao;
        this.folhas = folhas;
        this.selecao = selecao;
        this.nome = nome;
        this.clientes = clientes;
        var c = atual.Impressao;

        Text = "Imprimir planilha";
        StartPosition = FormStartPosition.Manual;
        Size = new(1240, 860);
        MinimumSize = new(900, 620);
        // Sizes the window to 94% of the working area of the owner's screen, but never below
        // MinimumSize nor above the area, and centres it. Example: a 1920×1040 area gives 1804×977
        // at offset 58, 31.
        Load += (_, _) =>
        {
            var area = Screen.FromControl(Owner ?? this).WorkingArea;
            var w = Math.Max(MinimumSize.Width, area.Width * 94 / 100);
            var a = Math.Max(MinimumSize.Height, area.Height * 94 / 100);
            Bounds = new(area.X + (area.Width - w) / 2, area.Y + (area.Height - a) / 2, Math.Min(w, area.Width), Math.Min(a, area.Height));
        };
        BackColor = Tela.FundoPainel;
        ForeColor = Color.White;
        Font = new("Segoe UI", 10);
        MinimizeBox = false;
        ShowIcon = false;
        // Icon size in pixels for this monitor's DPI, shared by all the buttons and menus.
        var px = IconesFolha.Px(this.DeviceDpi, 20);

        // impressoras
        foreach (var i in ConfigImpressaoFolha.Instaladas())
            cbImpressora.Items.Add(i);
        // The default printer is picked only if it is among the installed ones; otherwise the
        // first one is picked, and none when the list is empty.
        var padrao = ConfigImpressaoFolha.ImpressoraPadrao();
        if (padrao is not null && cbImpressora.Items.Contains(padrao)) cbImpressora.SelectedItem = padrao;
        else if (cbImpressora.Items.Count > 0) cbImpressora.SelectedIndex = 0;

        // o que imprimir
        cbOque.Items.AddRange(["Esta aba", selecao is null ? "Só o que está selecionado (nada selecionado)" : "Só o que está selecionado",
            $"Todas as abas ({abas})"]);
        cbOque.SelectedIndex = 0;

        // página
        cbOrientacao.Items.AddRange(["Retrato (em pé)", "Paisagem (deitada)"]);
        // A null Paisagem counts as landscape; only an explicit false opens in portrait.
        cbOrientacao.SelectedIndex = c.Paisagem != false ? 1 : 0;

        cbMargem.Items.AddRange(["Normais", "Estreitas", "Largas", "Personalizadas (em cm)"]);
        cbMargem.SelectedIndex = Math.Clamp(c.Margem, 0, 3);
        // Stored margins are treated as hundredths of an inch and shown as centimetres, rounded to
        // one decimal and clamped to 0–10. Example: 100 becomes 2.54, which is shown as 2.5.
        var m = ConfigImpressaoFolha.Margens(c);
        int[] lados = [m.Left, m.Right, m.Top, m.Bottom];
        for (var i = 0; i < 4; i++)
            nuMargens[i].Value = Math.Clamp(Math.Round((decimal)(lados[i] * 2.54 / 100), 1), 0, 10);

        // tamanho
        cbAjuste.Items.AddRange(["Tamanho escolhido (%)", "Todas as colunas em uma página de largura",
            "A planilha inteira em uma página", "Ajustar a um número de páginas"]);
        // An AjustePaginas with exactly two entries means the "fit to pages" mode (index 3);
        // otherwise the stored Ajuste value is used as the index. GuardarNaAba stores index 3 as
        // Ajuste 2 plus AjustePaginas, which is why that array is checked first.
        cbAjuste.SelectedIndex = c.AjustePaginas is { Length: 2 } ? 3 : (int)c.Ajuste;
        nuPercentual.Increment = 5;
        nuPercentual.Value = Math.Clamp(c.Percentual, 10, 400);
        // Without a stored page count the fields start at 1 wide by 0 high.
        nuLargPags.Value = c.AjustePaginas is { Length: 2 } ? Math.Clamp(c.AjustePaginas[0], 0, 50) : 1;
        nuAltPags.Value = c.AjustePaginas is { Length: 2 } ? Math.Clamp(c.AjustePaginas[1], 0, 50) : 0;

        // títulos e ordem
        nuRepLinhas.Value = Math.Clamp(c.RepetirLinhas ?? atual.CongelarLinhas, 0, 100);
        nuRepColunas.Value = Math.Clamp(c.RepetirColunas, 0, 50);
        cbOrdem.Items.AddRange(["Para baixo, depois para o lado", "Para o lado, depois para baixo"]);
        // A null LadoAntes selects "across, then down" (index 1), just like true.
        cbOrdem.SelectedIndex = c.LadoAntes != false ? 1 : 0;

        // cabeçalho e rodapé
        txtCabecalho.Text = c.Cabecalho ?? "";
        // Index 3 is the custom text, which MostrarOpcoes uses to show txtRodape.
        cbRodape.Items.AddRange(["Nome da aba, página e data", "Só \"Página 1 de 3\"", "Sem rodapé", "Texto meu:"]);
        cbRodape.SelectedIndex = Math.Clamp(c.RodapeModo, 0, 3);
        txtRodape.Text = c.RodapeTexto ?? "";

        // visual
        ckGrade.Checked = c.Grade;
        ckPretoBranco.Checked = c.PretoBranco;
        ckCentroH.Checked = c.CentroH;
        ckCentroV.Checked = c.CentroV;
        nuCopias.Value = 1;
        // Runs after the printer choice above, because the paper list comes from the selected
        // printer.
        PreencherPapeis(c.Papel);

        // botões de ação
        var bt = new Button { Text = "  Imprimir", Size = new(150, 46), Font = new("Segoe UI", 11, FontStyle.Bold), Image = IconesFolha.Icone("printer", px, Color.White), TextImageRelation = TextImageRelation.ImageBeforeText };
        var bf = new Button { Text = "Fechar", Size = new(110, 46), DialogResult = DialogResult.Cancel };
        var bp = new Button { Text = " Salvar PDF…", Size = new(135, 38), Image = IconesFolha.Icone("file-down", px), TextImageRelation = TextImageRelation.ImageBeforeText };
        var bFoto = new Button { Text = " Foto no WhatsApp…", Size = new(170, 38), Image = IconesFolha.Icone("send", px, Color.White), TextImageRelation = TextImageRelation.ImageBeforeText };
        var bfo = new Button { Text = " Salvar foto…", Size = new(135, 38), Image = IconesFolha.Icone("scan", px), TextImageRelation = TextImageRelation.ImageBeforeText };
        var bw = new Button { Text = " PDF no WhatsApp…", Size = new(170, 38), Image = IconesFolha.Icone("send", px, Color.White), TextImageRelation = TextImageRelation.ImageBeforeText };
        Tela.EstilizarBotao(bt, Tela.Azul);
        Tela.EstilizarBotao(bf);
        Tela.EstilizarBotao(bp);
        Tela.EstilizarBotao(bfo);
        Tela.EstilizarBotao(bFoto, Tela.Verde);
        Tela.EstilizarBotao(bw, Tela.Verde);
        bt.Click += (_, _) => Imprimir();
        bp.Click += (_, _) => SalvarPdf();
        bfo.Click += (_, _) => SalvarFoto();
        var menuWhats = new ContextMenuStrip
        {
            BackColor = Color.FromArgb(30, 30, 32),
            ForeColor = Color.White,
            Font = new("Segoe UI", 10)
        };
        // Each item's async handler awaits the send, so the form is disabled while the PDF is
        // built and sent.
        menuWhats.Items.Add("Para um funcionário (números cadastrados)…", null, async (_, _) => await EnviarParaFuncionario());
        menuWhats.Items.Add("Para um cliente…", null, async (_, _) => await EnviarWhatsApp());
        IconesMenuFolha.Aplicar(menuWhats.Items, px);
        // Opens the menu just below the button.
        bw.Click += (_, _) => menuWhats.Show(bw, new(0, bw.Height));
        var menuWhatsFoto = new ContextMenuStrip
        {
            BackColor = Color.FromArgb(30, 30, 32),
            ForeColor = Color.White,
            Font = new("Segoe UI", 10)
        };
        // Same choices as the PDF menu, but these send page images instead.
        menuWhatsFoto.Items.Add("Para um funcionário (números cadastrados)…", null, async (_, _) => await EnviarParaFuncionario(foto: true));
        menuWhatsFoto.Items.Add("Para um cliente…", null, async (_, _) => await EnviarWhatsApp(foto: true));
        IconesMenuFolha.Aplicar(menuWhatsFoto.Items, px);
        bFoto.Click += (_, _) => menuWhatsFoto.Show(bFoto, new(0, bFoto.Height));

        // Two rows of custom margin fields, in the same order as nuMargens.
        painelMargens = new()
        {
            AutoSize = true,
            FlowDirection = FlowDirection.TopDown,
            WrapContents = false,
            Margin = new(0, 4, 0, 0),
            Controls =
            {
                Linha(Rot("Esquerda"), nuMargens[0], Rot("  Direita"), nuMargens[1]),
                Linha(Rot("Em cima"), nuMargens[2], Rot("  Embaixo"), nuMargens[3]),
            },
        };
        painelPercentual = Linha(Rot("Tamanho:"), nuPercentual, new Label { Text = "%", AutoSize = true, Margin = new(4, 5, 0, 0) }, lbEscala);
        // Reads as "N wide by M high" for the fit-to-pages mode.
        painelPaginas = Linha(nuLargPags, Rot(" de largura por"), nuAltPags, Rot(" de altura"));

        // Left settings column in a fixed order. Index 1 of its Controls is the PDF/photo button
        // row, which is spaced further down.
        var painel = new FlowLayoutPanel
        {
            Dock = DockStyle.Left,
            Width = 370,
            FlowDirection = FlowDirection.TopDown,
            WrapContents = false,
            AutoScroll = true,
            Padding = new(18, 14, 10, 14),
            BackColor = Color.FromArgb(32, 32, 34),
            Controls =
            {
                Linha(bt, bf),
                Linha(bp, bfo),
                Linha(bw, bFoto),
                Linha(Rot("Cópias:"), nuCopias),

                Secao("Impressão"),
                Titulo("Impressora"), cbImpressora,
                Titulo("Páginas (ex.: 1-5, 2-4 ou 1;3)"), txtPaginas,
                Titulo("O que imprimir"), cbOque,

                Secao("Página"),
                Titulo("Orientação"), cbOrientacao,
                Titulo("Papel"), cbPapel,
                Titulo("Margens"), cbMargem, painelMargens,
                Linha(Rot("Centralizar:"), ckCentroH, ckCentroV),

                Secao("Tamanho"),
                cbAjuste, painelPercentual, painelPaginas, lbDicaPaginas,

                Secao("Títulos e ordem"),
                Linha(Rot("Repetir no alto:"), nuRepLinhas, Rot(" linha(s)")),
                Linha(Rot("Repetir à esquerda:"), nuRepColunas, Rot(" coluna(s)"), lbRepColunas),
                Titulo("Ordem das páginas"), cbOrdem,

                Secao("Cabeçalho e rodapé"),
                Titulo("Cabeçalho (no alto de cada página)"), txtCabecalho,
                Titulo("Rodapé"), cbRodape, txtRodape,
                new Label { AutoSize = true, ForeColor = Color.Gray, MaximumSize = new(310, 0), Margin = new(0, 3, 0, 0), Text = "Pode usar {aba}, {planilha}, {data}, {hora}, {pagina} e {paginas}" },

                Secao("Aparência"), ckGrade, ckPretoBranco,
                lbErro,
            },
        };
        // Controls[1] is the Linha(bp, bfo) row, the second item added above.
        painel.Controls[1].Margin = new(0, 6, 0, 6);
        lbErro.Margin = new(0, 12, 0, 0);

        // troca de página e a barra da prévia
        var bAnt = new Button { Text = "◀", Size = new(40, 32) };
        var bProx = new Button { Text = "▶", Size = new(40, 32) };
        Tela.EstilizarBotao(bAnt);
        Tela.EstilizarBotao(bProx);
        // Paging moves by as many pages as the view shows at once.
        bAnt.Click += (_, _) => IrPara(previa.StartPage - PorVez);
        bProx.Click += (_, _) => IrPara(previa.StartPage + PorVez);

        cbVer.Items.AddRange(["1 página", "2 páginas", "4 páginas", "6 páginas"]);
        cbVer.SelectedIndex = 0;
        cbZoom.Items.AddRange(["Página inteira", "Largura", "50%", "75%", "100%", "125%", "150%", "200%"]);
        cbZoom.SelectedIndex = 0;
        // A new layout changes the page grid and zoom; IrPara then re-clamps the start page and
        // updates the page label.
        cbVer.SelectedIndexChanged += (_, _) => { AplicarVer(); IrPara(previa.StartPage); };
        cbZoom.SelectedIndexChanged += (_, _) => AplicarZoom();
        var barra = new FlowLayoutPanel
        {
            Dock = DockStyle.Bottom,
            Height = 46,
            FlowDirection = FlowDirection.LeftToRight,
            Padding = new(10, 6, 0, 0),
            BackColor = Color.FromArgb(40, 40, 44),
            Controls =
            {
                bAnt, lbPaginas, bProx,
                new Label { Text = "    Ver:", AutoSize = true, Margin = new(8, 8, 4, 0) },
                cbVer,
                new PictureBox { Image = IconesFolha.Icone("zoom-in", IconesFolha.Px(this.DeviceDpi, 16)), SizeMode = PictureBoxSizeMode.CenterImage, Size = new(28, 30), Margin = new(14, 2, 2, 0) },
                cbZoom,
                new Label { Text = "   (roda do mouse troca a página; Ctrl + roda dá zoom)", AutoSize = true, ForeColor = Color.Gray, Margin = new(8, 9, 0, 0) },
            },
        };
        // With Ctrl, the wheel zooms by a factor of 1.15 per notch, clamped to 0.1–5. Without it,
        // the wheel pages: a negative delta (wheel down) moves forward. Example: two pages per
        // view, delta -120 moves StartPage by +2.
        previa.MouseWheel += (_, e) =>
        {
            if ((ModifierKeys & Keys.Control) != 0)
            {
                // Ctrl + roda dá zoom na prévia
                var z = Math.Clamp(previa.Zoom * (e.Delta > 0 ? 1.15 : 1 / 1.15), 0.1, 5);
                previa.AutoZoom = false;
                previa.Zoom = z;
                // cbZoom is cleared to "no preset" under montando so its handler does nothing and
                // the free zoom stays.
                montando = true;
                cbZoom.SelectedIndex = -1;
                montando = false;
            }
            else IrPara(previa.StartPage - Math.Sign(e.Delta) * PorVez);
        };
        // Only the "Largura" preset depends on the preview's width, so only it is recomputed on
        // resize.
        previa.Resize += (_, _) => { if (cbZoom.SelectedIndex == 1) AplicarZoom(); }; // "Largura" acompanha a janela

        var centro = new Panel { Dock = DockStyle.Fill, Controls = { previa, barra } };

        // em monitores com escala maior que 100%, aumenta as larguras fixas dos controles
        var fator = this.DeviceDpi / 96f;
        if (fator > 1.05f)
        {
            Escalar(painel, fator);
            Escalar(barra, fator);
            painel.Width = (int)(painel.Width * fator);
            barra.Height = (int)(barra.Height * fator);
        }

        // a coluna da esquerda não rola para o lado
        painel.HorizontalScroll.Enabled = false;
        painel.HorizontalScroll.Visible = false;

        // The fill panel is added before the left column so docking gives the column its width
        // first and the preview takes the rest.
        Controls.Add(centro);
        Controls.Add(painel);
        CancelButton = bf;

        // ---------------- eventos: impressão ----------------
        ComboBox[] escolhas = [cbImpressora, cbOque, cbOrientacao, cbPapel, cbMargem, cbAjuste, cbOrdem, cbRodape];
        foreach (var cb in escolhas)
            cb.SelectedIndexChanged += (_, _) =>
            {
                if (cb == cbImpressora) PreencherPapeis(cbPapel.SelectedItem as string);
                if (cb == cbOque && cbOque.SelectedIndex == 1 && selecao is null) cbOque.SelectedIndex = 0;
                Atualizar();
            };
        foreach (var cb in new[] { ckGrade, ckPretoBranco, ckCentroH, ckCentroV })
            cb.CheckedChanged += (_, _) => Atualizar();
        foreach (var n in nuMargens.Concat([nuLargPags, nuAltPags, nuRepLinhas, nuRepColunas]))
            n.ValueChanged += (_, _) => Atualizar();
        // Editing the percentage switches to the percentage mode. The montando guard makes
        // cbAjuste's own handler return early, so one Atualizar runs here instead of two.
        nuPercentual.ValueChanged += (_, _) =>
        {
            if (!montando && cbAjuste.SelectedIndex != 0) { montando = true; cbAjuste.SelectedIndex = 0; montando = false; }
            Atualizar();
        };
        // Debounce for the text fields: each keystroke restarts the timer, so the refresh runs
        // once, 450 ms after the last key.
        var espera = new System.Windows.Forms.Timer { Interval = 450 };
        espera.Tick += (_, _) => { espera.Stop(); Atualizar(); };
        foreach (var t in new[] { txtPaginas, txtCabecalho, txtRodape }) t.TextChanged += (_, _) => { espera.Stop(); espera.Start(); };
        FormClosed += (_, _) => espera.Dispose();

        // From here on every change refreshes; MostrarOpcoes sets the visibility of the option
        // fields before the first refresh on Shown.
        montando = false;
        MostrarOpcoes();
        Shown += (_, _) => Atualizar();
        // Keeps the chosen printer in ConfigImpressaoFolha.Impressora on close, or the previous
        // value if none is selected.
        FormClosed += (_, _) => ConfigImpressaoFolha.Impressora = cbImpressora.SelectedItem as string ?? ConfigImpressaoFolha.Impressora;

        Label Titulo(string texto) =>
            new() { Text = texto, AutoSize = true, ForeColor = Color.Silver, Margin = new(0, 8, 0, 3) };

        Label Secao(string texto) =>
            new() { Text = texto.ToUpperInvariant(), AutoSize = true, ForeColor = Color.FromArgb(120, 170, 255), Font = new("Segoe UI", 8.5f, FontStyle.Bold), Margin = new(0, 18, 0, 0) };

        Label Rot(string texto) =>
            new() { Text = texto, AutoSize = true, Margin = new(0, 5, 6, 0) };

        // Single-row, auto-sized, non-wrapping panel used for every label-plus-field line.
        FlowLayoutPanel Linha(params Control[] itens)
        {
            var linha = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.LeftToRight, WrapContents = false, Margin = new(0, 2, 0, 2) };
            linha.Controls.AddRange(itens);
            return linha;
        }
    }

    /// <summary>Aumenta a largura dos controles (e o tamanho de botões e ícones) pela escala do monitor.</summary>
    private static void Escalar(Control pai, float k)
    {
        // Recurses only into auto-sized FlowLayoutPanels. It widens editors, enlarges buttons and
        // picture boxes, and widens labels that have a maximum width; all other controls keep
        // their size.
        foreach (Control c in pai.Controls)
        {
            switch (c)
            {
                case FlowLayoutPanel f when f.AutoSize:
                    Escalar(f, k);
                    break;
                case ComboBox or TextBox or NumericUpDown:
                    c.Width = (int)(c.Width * k);
                    break;
                case Button or PictureBox:
                    c.Size = new((int)(c.Width * k), (int)(c.Height * k));
                    break;
                case Label l when l.MaximumSize.Width > 0:
                    l.MaximumSize = new((int)(l.MaximumSize.Width * k), 0);
                    break;
            }
        }
    }

    /// <summary>A impressão foi alterada (e portanto deve ser gravada no projeto)?</summary>
    public bool Mudou => !atual.Impressao.MesmoQue(original);

    // ---------------- a prévia ----------------

    private int PorVez => cbVer.SelectedIndex switch { 1 => 2, 2 => 4, 3 => 6, _ => 1 };

    /// <summary>
    /// Maps the view choice to a page grid; six pages are three columns by two rows.
    /// </summary>
    private void AplicarVer()
    {
        (previa.Columns, previa.Rows) = cbVer.SelectedIndex switch { 1 => (2, 1), 2 => (2, 2), 3 => (3, 2), _ => (1, 1) };
        AplicarZoom();
    }

    private void AplicarZoom()
    {
        // A negative index means the zoom was set freely with Ctrl+wheel, so there is no preset to
        // apply.
        if (montando || cbZoom.SelectedIndex < 0) return;
        switch (cbZoom.SelectedIndex)
        {
            case 0: previa.AutoZoom = true; break; // página inteira
            case 1: // largura: as páginas lado a lado cabem na largura da prévia
            {
                // Fallback page size in hundredths of an inch, used until a document exists or
                // when reading its bounds fails.
                var tam = new Size(827, 1169);
                try { if (doc is not null) tam = doc.DefaultPageSettings.Bounds.Size; } catch { }
                // Width needed in pixels: the page width in inches times the preview's DPI for
                // each column, plus 10 px per gap around the pages. Example: 850 wide, 96 DPI, two
                // columns gives 1632 + 30 = 1662, and the zoom is the usable client width divided
                // by that.
                var larg = tam.Width / 100f * previa.DeviceDpi * previa.Columns + 10 * (previa.Columns + 1);
                previa.AutoZoom = false;
                previa.Zoom = Math.Clamp((previa.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 4) / Math.Max(1, larg), 0.1, 5);
                break;
            }
            // The remaining presets are percent texts. Example: "75%" becomes 0.75.
            default: previa.AutoZoom = false; previa.Zoom = int.Parse(((string)cbZoom.SelectedItem).TrimEnd('%')) / 100.0; break;
        }
    }

    /// <summary>Mostra o campo direito de cada escolha (margens, quantidade de páginas, rodapé).</summary>
    private void MostrarOpcoes()
    {
        // Also labels the repeated columns. 0 shows nothing, 1 shows "(A)", and n shows the range
        // up to Folha.NomeColuna(n - 1).
        painelMargens.Visible = cbMargem.SelectedIndex == 3;
        painelPaginas.Visible = cbAjuste.SelectedIndex == 3;
        lbDicaPaginas.Visible = painelPaginas.Visible;
        txtRodape.Visible = cbRodape.SelectedIndex == 3;
        lbRepColunas.Text = (int)nuRepColunas.Value switch { 0 => "", 1 => "(A)", var n => "(A até " + Folha.NomeColuna(n - 1) + ")" };
    }

    protected override void Dispose(bool disposing)
    {
        // Disposes the document last handed to the preview.
        if (disposing) doc?.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>Preenche a lista de papéis com os que ESTA impressora aceita.</summary>
    private void PreencherPapeis(string? atualPapel)
    {
        // Clears the list and rebuilds it from the selected printer's paper sizes, dropping
        // repeated names. It keeps the earlier paper name when this printer offers it, and
        // otherwise uses the printer's default.
        cbPapel.Items.Clear();
        try
        {
            var ps = new PrinterSettings { PrinterName = cbImpressora.SelectedItem as string ?? "" };
            if (ps.IsValid)
            {
                foreach (PaperSize p in ps.PaperSizes)
                    if (!cbPapel.Items.Contains(p.PaperName)) cbPapel.Items.Add(p.PaperName);
                var padrao = ps.DefaultPageSettings.PaperSize.PaperName;
                cbPapel.SelectedItem = atualPapel is not null && cbPapel.Items.Contains(atualPapel) ? atualPapel : padrao;
            }
        }
        catch { /* sem papéis reportados: fica o padrão da impressora */ }
        // If neither name was selected, or the printer reported nothing usable, the first listed
        // paper is taken.
        if (cbPapel.SelectedIndex < 0 && cbPapel.Items.Count > 0) cbPapel.SelectedIndex = 0;
    }

    // ---------------- lendo/gravando as escolhas ----------------

    /// <summary>Anota o que está nos controles de volta na aba (a impressão é parte do layout).</summary>
    private void GuardarNaAba()
    {
        // Rebuilds the record with "with", so any field not set here keeps its stored value.
        var d = atual.Impressao;
        // Math.Max guards against -1 when a combo has no selection.
        var margem = Math.Max(0, cbMargem.SelectedIndex);
        var ajuste = Math.Max(0, cbAjuste.SelectedIndex);
        var repL = (int)nuRepLinhas.Value;
        var cab = txtCabecalho.Text.Trim();
        var rod = txtRodape.Text.Trim();
        atual.Impressao = d with
        {
            Papel = cbPapel.SelectedItem as string,
            Paisagem = cbOrientacao.SelectedIndex == 1,
            Margem = margem,
            MargensPers = margem == 3 ? nuMargens.Select(n => (int)Math.Round((double)n.Value / 2.54 * 100)).ToArray() : null,
            Ajuste = (AjusteImpressao)(ajuste == 3 ? 2 : ajuste),
            AjustePaginas = ajuste == 3 ? [(int)nuLargPags.Value, (int)nuAltPags.Value] : null,
            Percentual = (int)nuPercentual.Value,
            Grade = ckGrade.Checked,
            PretoBranco = ckPretoBranco.Checked,
            CentroH = ckCentroH.Checked,
            CentroV = ckCentroV.Checked,
            // só grava as linhas repetidas quando já estavam gravadas ou fogem das linhas congeladas
            RepetirLinhas = d.RepetirLinhas != null || repL != atual.CongelarLinhas ? repL : null,
            RepetirColunas = (int)nuRepColunas.Value,
            LadoAntes = cbOrdem.SelectedIndex == 1,
            Cabecalho = cab.Length > 0 ? cab : null,
            RodapeModo = Math.Max(0, cbRodape.SelectedIndex),
            RodapeTexto = rod.Length > 0 ? rod : null,
        };
    }

    /// <summary>O documento com tudo como está na tela (impressora informada ou a escolhida).</summary>
    private ImpressaoFolha Montar(string? impressora = null)
    {
        // Builds a new document from the sheets chosen in cbOque. The cell range is set only for
        // "selection only". A printer that is not valid throws, and Atualizar shows that message
        // in lbErro.
        var d = new ImpressaoFolha(folhas(cbOque.SelectedIndex == 2), nome)
        {
            Intervalo = cbOque.SelectedIndex == 1 ? selecao : null,
            Paginas = ConfigImpressaoFolha.LerPaginas(txtPaginas.Text),
        };
        d.PrinterSettings.PrinterName = impressora ?? cbImpressora.SelectedItem as string ?? "";
        if (!d.PrinterSettings.IsValid) throw new InvalidOperationException($"A impressora \"{d.PrinterSettings.PrinterName}\" não está disponível.");
        // o papel escolhido na caixa, no nome que esta impressora usa (ou o de tamanho parecido)
        PaperSize? escolhido = null;
        try
        {
            var ps = new PrinterSettings { PrinterName = cbImpressora.SelectedItem as string ?? "" };
            if (ps.IsValid && cbPapel.SelectedItem is string nomePapel)
                escolhido = ps.PaperSizes.Cast<PaperSize>().FirstOrDefault(p => p.PaperName == nomePapel);
        }
        catch { }
        if (escolhido is not null)
        {
            var papel = d.PrinterSettings.PaperSizes.Cast<PaperSize>().FirstOrDefault(p => p.PaperName == escolhido.PaperName)
                        ?? d.PrinterSettings.PaperSizes.Cast<PaperSize>().FirstOrDefault(p => Math.Abs(p.Width - escolhido.Width) < 10 && Math.Abs(p.Height - escolhido.Height) < 10);
            if (papel is not null) d.DefaultPageSettings.PaperSize = papel;
        }
        d.DefaultPageSettings.Landscape = cbOrientacao.SelectedIndex == 1;
        // Margins come from the stored record, not from the controls, so this reflects the screen
        // only as of the last GuardarNaAba.
        d.DefaultPageSettings.Margins = ConfigImpressaoFolha.Margens(atual.Impressao);
        return d;
    }

    private void Atualizar()
    {
        if (montando) return;
        MostrarOpcoes();
        Cursor = Cursors.WaitCursor;
        // Remembers the current page so the preview stays in place after the rebuild.
        var pagina = previa.StartPage;
        try
        {
            GuardarNaAba();
            var d = Montar();
            var b = d.DefaultPageSettings.Bounds;
            var m = d.DefaultPageSettings.Margins;
            // Printable area is the page bounds minus the margins, in hundredths of an inch; less
            // than one inch either way is rejected. Example: 850 wide with 400 on each side leaves
            // 50 and shows the error.
            SizeF area = new(b.Width - m.Left - m.Right, b.Height - m.Top - m.Bottom);
            if (area.Width < 100 || area.Height < 100) throw new InvalidOperationException("As margens não deixam espaço na folha.");
            // o MESMO paginador do motor de impressão, sobre a folha (métrica pura: não imprime nada)
            var paginas = ImpressaoFolha.Paginar(folhas(cbOque.SelectedIndex == 2), d.Intervalo, area.Width, area.Height);
            total = paginas.Count;
            // Example: total 5 and d.Paginas holding 2, 3 and 4 gives [2, 3, 4]; a null Paginas
            // keeps every page.
            saem = Enumerable.Range(1, total).Where(n => d.Paginas is null || d.Paginas.Contains(n)).ToList();
            // em qual tamanho a planilha coube quando ela é ajustada às páginas
            lbEscala.Text = paginas.Count > 0 && cbAjuste.SelectedIndex != 0
                ? $"(fica em {Math.Round(paginas[0].Escala * 100)}%)" : "";
            // The new document is handed to the preview before the old one is disposed, so the
            // preview never holds a disposed document.
            previa.Document = d;
            doc?.Dispose();
            doc = d;
            previa.InvalidatePreview();
            // Clamps the remembered page to the new number of filtered pages.
            previa.StartPage = Math.Clamp(pagina, 0, Math.Max(0, saem.Count - 1));
            AplicarZoom();
            // An empty but non-null page set means the range text could not be used; a filter that
            // leaves no page reports the real page count instead.
            lbErro.Text = total == 0 ? "Não tem nada para imprimir."
                : d.Paginas is { Count: 0 } ? "⚠ Páginas: escreva como 1-5, 2-4 ou 1;3;5"
                : saem.Count == 0 ? $"⚠ A planilha tem {total} página(s)"
                : "";
        }
        catch (Exception ex) { lbErro.Text = "⚠ " + ex.Message; total = 0; saem = []; }
        finally { Cursor = Cursors.Default; }
        // Runs after success or failure so the page label always matches saem.
        MostrarPagina();
    }

    private void IrPara(int p)
    {
        // Nothing to move to when the last refresh left no pages.
        if (saem.Count == 0) return;
        previa.StartPage = Math.Clamp(p, 0, Math.Max(0, saem.Count - 1));
        MostrarPagina();
    }

    /// <summary>
    /// Example: saem [2, 3, 4], total 5, start 0, two per view gives "Página 2 (1 a 2 de 3
    /// escolhidas; a planilha tem 5)".
    /// </summary>
    private void MostrarPagina()
    {
        if (saem.Count == 0) { lbPaginas.Text = "—"; return; }
        var ini = Math.Min(previa.StartPage, saem.Count - 1);
        var fim = Math.Min(saem.Count - 1, ini + PorVez - 1);
        var faixa = fim > ini ? $"{ini + 1} a {fim + 1}" : $"{ini + 1}";
        lbPaginas.Text = saem.Count == total
            ? $"Página {faixa} de {total}"
            : $"Página {saem[ini]} ({faixa} de {saem.Count} escolhidas; a planilha tem {total})";
    }

    // ---------------- ações ----------------

    private bool PodeImprimir()
    {
        // Relies on saem from the last refresh; otherwise it repeats the error shown in lbErro,
        // without the warning sign.
        if (saem.Count > 0) return true;
        MessageBox.Show(lbErro.Text.Length > 0 ? lbErro.Text.TrimStart('⚠', ' ') : "Não tem nada para imprimir.", "Planilha");
        return false;
    }

    /// <summary>
    /// The dialog closes with OK only after Print returns without an exception.
    /// </summary>
    private void Imprimir()
    {
        if (cbImpressora.SelectedItem == null) { MessageBox.Show("Nenhuma impressora instalada neste computador.", "Planilha"); return; }
        if (!PodeImprimir()) return;
        try
        {
            using var d = Montar();
            d.PrinterSettings.Copies = (short)nuCopias.Value;
            // Collate makes each copy print complete, one copy after another.
            d.PrinterSettings.Collate = true;
            d.Print();
            DialogResult = DialogResult.OK;
            Close();
        }
        catch (Exception ex) { MessageBox.Show($"Não consegui imprimir: {ex.Message}", "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
    }

    /// <summary>Gera o PDF num caminho e devolve o arquivo pronto (a impressão vai para a impressora "Microsoft Print to PDF").</summary>
    private string? GerarPdf(string caminho)
    {
        if (!PodeImprimir()) return null;
        // PDF output depends on the Microsoft Print to PDF printer being installed.
        if (!ConfigImpressaoFolha.Instaladas().Contains(ImpressoraPdf))
        {
            MessageBox.Show("Para gerar PDF, o Windows precisa da impressora \"Microsoft Print to PDF\" (vem com o Windows 10 e 11).\n\nEla pode ser ligada em: Painel de Controle → Programas → Ativar ou desativar recursos do Windows → Microsoft Print to PDF.", "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return null;
        }
        Cursor = Cursors.WaitCursor;
        try
        {
            // The old file is deleted first so the wait loop below cannot accept a stale file.
            Directory.CreateDirectory(Path.GetDirectoryName(caminho)!);
            if (File.Exists(caminho)) File.Delete(caminho);
            using var d = Montar(ImpressoraPdf);
            d.PrinterSettings.PrintToFile = true;
            d.PrinterSettings.PrintFileName = caminho;
            d.PrintController = new StandardPrintController();
            d.Print();
            // o spooler grava o arquivo de forma assíncrona: espera ele terminar de escrever
            for (var i = 0; i < 300; i++)
            {
                if (File.Exists(caminho) && new FileInfo(caminho).Length > 0)
                {
                    try { using var _ = File.Open(caminho, FileMode.Open, FileAccess.Read, FileShare.None); return caminho; }
                    catch (IOException) { /* ainda sendo gravado */ }
                }
                Thread.Sleep(100);
            }
            MessageBox.Show("O PDF demorou demais para ficar pronto.", "Planilha");
            return null;
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Não consegui gerar o PDF: {ex.Message}", "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return null;
        }
        finally { Cursor = Cursors.Default; }
    }

    /// <summary>
    /// Replaces characters that are invalid in file names with "_", uses "Planilha" for an empty
    /// name, and appends the current date and time in dd-MM-yyyy HH-mm form.
    /// </summary>
    private static string NomeArquivo(string nome) =>
        $"{string.Join("_", (nome.Length > 0 ? nome : "Planilha").Split(Path.GetInvalidFileNameChars())).Trim()} {DateTime.Now:dd-MM-yyyy HH-mm}.pdf";

    /// <summary>
    /// Uma imagem (PNG) por página, renderizada no mesmo motor da impressão. Com mais de uma
    /// página, cada arquivo ganha o número da página no nome. Devolve os caminhos.
    /// </summary>
    private List<string>? GerarFotos(string caminhoBase)
    {
        if (!PodeImprimir()) return null;
        try
        {
            using var d = Montar();
            // Printing through a PreviewPrintController only collects the page images; nothing
            // goes to the printer.
            var coletora = new PreviewPrintController { UseAntiAlias = true };
            d.PrintController = coletora;
            d.Print();
            var paginas = coletora.GetPreviewPageInfo();
            if (paginas.Length == 0) { MessageBox.Show("Não tem nada para fotografar.", "Planilha"); return null; }
            var pasta = Path.GetDirectoryName(caminhoBase) ?? "";
            var nome = Path.GetFileNameWithoutExtension(caminhoBase);
            List<string> fotos = [];
            for (var i = 0; i < paginas.Length; i++)
            {
                // 3x o tamanho da página, com fundo branco
                using var pg = paginas[i].Image;
                // The physical size is in hundredths of an inch, so three times that gives 300
                // pixels per inch. Example: 850 wide becomes 2550 px.
                var w = Math.Max(1, paginas[i].PhysicalSize.Width * 3);
                var h = Math.Max(1, paginas[i].PhysicalSize.Height * 3);
                using var bmp = new Bitmap(w, h);
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.DrawImage(pg, 0, 0, w, h);
                }
                // A single page keeps the chosen name; several pages get " 1", " 2" and so on
                // appended.
                var arquivo = paginas.Length == 1 ? nome : $"{nome} {i + 1}";
                var foto = Path.Combine(pasta, $"{arquivo}.png");
                bmp.Save(foto, System.Drawing.Imaging.ImageFormat.Png);
                fotos.Add(foto);
            }
            return fotos;
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Não consegui gerar a foto: {ex.Message}", "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return null;
        }
    }

    /// <summary>
    /// Starts from the PDF-style name with a .png extension, in the Documents folder.
    /// </summary>
    private void SalvarFoto()
    {
        using var sal = new SaveFileDialog
        {
            Filter = "Foto (*.png)|*.png",
            FileName = Path.ChangeExtension(NomeArquivo(nome), ".png"),
            InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
        };
        if (sal.ShowDialog(this) != DialogResult.OK) return;
        Cursor = Cursors.WaitCursor;
        List<string>? fotos;
        try { fotos = GerarFotos(sal.FileName); }
        finally { Cursor = Cursors.Default; }
        if (fotos == null || fotos.Count == 0) return;
        var frase = fotos.Count == 1 ? "Foto salva." : $"{fotos.Count} fotos salvas (uma por página).";
        if (MessageBox.Show($"{frase} Abrir agora?", "Planilha", MessageBoxButtons.YesNo) != DialogResult.Yes) return;
        // Only the first image is opened, even when several were saved.
        try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fotos[0]) { UseShellExecute = true }); }
        catch (Exception ex) { MessageBox.Show($"Não consegui abrir: {ex.Message}", "Planilha"); }
    }

    /// <summary>
    /// The PDF is written straight to the chosen path and then offered for viewing.
    /// </summary>
    private void SalvarPdf()
    {
        using var sal = new SaveFileDialog
        {
            Filter = "PDF (*.pdf)|*.pdf",
            FileName = NomeArquivo(nome),
            InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
        };
        if (sal.ShowDialog(this) != DialogResult.OK) return;
        var pdf = GerarPdf(sal.FileName);
        if (pdf == null) return;
        if (MessageBox.Show("PDF salvo. Abrir agora?", "Planilha", MessageBoxButtons.YesNo) == DialogResult.Yes) AbrirPdf(pdf);
    }

    /// <summary>
    /// Tries the in-app PDF viewer first and falls back to the shell's default program if that
    /// throws.
    /// </summary>
    private void AbrirPdf(string caminho)
    {
        try
        {
            using var v = new VisualizadorPdf(false) { Text = Path.GetFileName(caminho) };
            v.ListcaminhosPdf.Add(caminho);
            Sombra.ShowDialogComSombra(v, this);
        }
        catch
        {
            try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(caminho) { UseShellExecute = true }); } catch { }
        }
    }

    /// <summary>Manda por mensagem: escolhe um funcionário cadastrado.</summary>
    private async Task EnviarParaFuncionario(bool foto = false)
    {
        using var achar = new LocalizarFunc();
        Sombra.ShowDialogComSombra(achar, this);
        if (achar.Cel.Length == 0) return; // fechou sem escolher
        // The phone number is passed twice: once as the target, and once as the name shown in the
        // confirmation.
        if (foto) { await EnviarFoto(achar.Cel, "Segue a planilha " + nome + ".", achar.Cel); return; }
        await Enviar(achar.Cel, "Segue a planilha " + nome + ".", achar.Cel);
    }

    private async Task EnviarWhatsApp(bool foto = false)
    {
        // The dialog returns the number, the message text and a destination label for the
        // confirmation.
        using var dlg = new DialogoWhatsApp(clientes() ?? [], "Segue a planilha " + nome + ".");
        if (dlg.ShowDialog(this) != DialogResult.OK) return;
        if (foto) { await EnviarFoto(dlg.Numero, dlg.Mensagem, dlg.Destino); return; }
        await Enviar(dlg.Numero, dlg.Mensagem, dlg.Destino);
    }

    /// <summary>Gera a imagem de cada página e manda cada uma pelo WhatsApp (fila do BrinoNor).</summary>
    private async Task EnviarFoto(string numero, string mensagem, string destino)
    {
        // Images go to a temporary folder, named like the PDF but with .png.
        var pasta = Path.Combine(Path.GetTempPath(), "BrinoNor", "Planilhas");
        Directory.CreateDirectory(pasta);
        var arquivo = Path.Combine(pasta, Path.ChangeExtension(NomeArquivo(nome), ".png"));
        Cursor = Cursors.WaitCursor;
        Enabled = false;
        try
        {
            // GerarFotos runs synchronously here; Task.FromResult only wraps the finished list.
            var fotos = await Task.FromResult(GerarFotos(arquivo));
            if (fotos == null || fotos.Count == 0) return; // o GerarFotos já informou
            var enfileiradas = 0;
            for (var i = 0; i < fotos.Count; i++)
            {
                // The message text goes only with the first image; the others are queued with
                // empty text.
                if (SaidaGlobal.EnfileirarArquivo(i == 0 ? mensagem : "", numero, fotos[i], true, true))
                    enfileiradas++;
            }
            if (enfileiradas == fotos.Count)
                MessageBox.Show(enfileiradas == 1 ? $"Foto na fila de envio para {destino}." : $"{enfileiradas} fotos na fila de envio para {destino}.",
                    "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else MessageBox.Show($"Só {enfileiradas} de {fotos.Count} fotos entraram na fila do WhatsApp. Confira se o WhatsApp do BrinoNor está ligado.",
                "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        catch (Exception ex) { MessageBox.Show($"Não consegui enviar: {ex.Message}", "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        finally { Enabled = true; Cursor = Cursors.Default; }
    }

    private async Task Enviar(string numero, string mensagem, string destino)
    {
        // The PDF goes to the same temporary folder; GerarPdf creates it and reports its own
        // errors.
        var pdf = GerarPdf(Path.Combine(Path.GetTempPath(), "BrinoNor", "Planilhas", NomeArquivo(nome)));
        if (pdf == null) return;
        Cursor = Cursors.WaitCursor;
        Enabled = false;
        try
        {
            // Success is reported only when the send returns true; a false result shows nothing
            // here.
            if (await WatsApp.SendPdfMensage(mensagem, numero, pdf, true, false, true))
                MessageBox.Show("PDF enviado para " + destino + ".", "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex) { MessageBox.Show($"Não consegui enviar: {ex.Message}", "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        finally { Enabled = true; Cursor = Cursors.Default; }
    }
}
