/*
 * Handles teardown and keyboard shortcuts for the sheet screen, and builds its two dark toolbars.
 * MontarBarra first computes px from the screen DPI, which sizes every icon and combo width. It
 * then fills barra (file, edit, paste, insert, sort, freeze, hide, Enter direction, view, print)
 * and barra2 (font, size, style, colors, borders, alignment, number format). Bt, Menu and Sep take
 * no bar argument, and the switch of alvo from barra to barra2 partway through marks where the
 * second bar's controls start. Several grid events are wired here so that conditional rules are
 * saved and button states follow the grid.
 */
using System.Data.Common;
using System.Runtime.InteropServices;
using BrinoNor.Gastos;
using ClosedXML.Excel;

namespace BrinoNor.PlanilhaOnline;

internal sealed partial class TelaFolha : Form, ITelaResponsiva, ITelaComPendencias
{
    /// <summary>
    /// Releases the screen in a set order: it leaves the open-screens list, closes the find window,
    /// commits any cell still being typed and then stops sync. Committing before PararSincronia is
    /// what lets the last edit reach the sync.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Removed first, so nothing that walks telasAbertas finds a screen that is being torn
            // down.
            telasAbertas.Remove(this);
            var loc = localizar; if (loc != null && !loc.IsDisposed) loc.Close();     // não fica órfã
            // Any exception from the commit is swallowed so that the sync still stops and the
            // timers are still disposed.
            try { grade.ConfirmarSeEditando(); } catch { }                            // não perde o que estava sendo digitado
            PararSincronia(true);                                                     // solta a sincronia
            timerAviso.Dispose();
            timerLista.Dispose();
        }
        // Runs on both paths; when disposing is false, only the base cleanup happens.
        base.Dispose(disposing);
    }

    /// <summary>
    /// Catches shortcuts before the focused control sees them, and returning true consumes the key.
    /// Every shortcut here applies only while painelEditor is visible. keyData is compared exactly,
    /// so extra modifiers such as Ctrl+Alt+F do not match.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Ctrl+P: imprimir
        if (painelEditor.Visible && keyData == (Keys.Control | Keys.P))
        {
            Imprimir();
            return true;
        }
        // Skipped while a cell is being edited, so Ctrl+F and Ctrl+H then fall through to base.
        // Ctrl+H passes true to AbrirLocalizar, while Ctrl+F passes false.
        if (painelEditor.Visible && !grade.Editando && (keyData == (Keys.Control | Keys.F) || keyData == (Keys.Control | Keys.H)))
        {
            AbrirLocalizar(keyData == (Keys.Control | Keys.H));
            return true;
        }
        // Ctrl+0 / Ctrl+9, como no Excel: ocultar coluna / ocultar linha (Ctrl+Shift+0 / Ctrl+Shift+9 reexibe).
        if (painelEditor.Visible && grade.Focused && !grade.Editando)
        {
            // These four keys also require the grid to have focus, so they do not fire from the
            // combo boxes or the find window.
            if (keyData == (Keys.Control | Keys.D0)) { Ocultar('C'); return true; }
            if (keyData == (Keys.Control | Keys.D9)) { Ocultar('L'); return true; }
            if (keyData == (Keys.Control | Keys.Shift | Keys.D0)) { Reexibir('C'); return true; }
            if (keyData == (Keys.Control | Keys.Shift | Keys.D9)) { Reexibir('L'); return true; }
        }
        // Keys not matched above go through normal WinForms processing.
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // quadradinho segundo a cor (ou riscado, para limpar). Com "A" = o sinal da cor da LETRA
    private static Bitmap Quadrado(Color? cor, bool barrinha = false)
    {
        // The swatch is always 16x16 pixels and is not scaled by DPI. The caller owns the bitmap
        // and must dispose it.
        var bm = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bm);
        if (barrinha)
        {
            using var fonte = new Font("Segoe UI", 8f, FontStyle.Bold);
            // The letter is drawn higher than the swatch (the rectangle starts at y = -2 and is 13
            // tall), so it sits above the colored strip at y 12..15.
            TextRenderer.DrawText(g, "A", fonte, new Rectangle(0, -2, 16, 13), Color.White, TextFormatFlags.HorizontalCenter);
            // A null color in letter mode gives a black strip. This branch returns before the gray
            // frame is drawn.
            using var b = new SolidBrush(cor ?? Color.Black); g.FillRectangle(b, 1, 12, 14, 4);
            return bm;
        }
        else if (cor.HasValue)
        {
            // Fills the 14x14 inner square at (1,1), which the gray frame drawn later outlines.
            using var b = new SolidBrush(cor.Value); g.FillRectangle(b, 1, 1, 14, 14);
        }
        else
        {
            g.Clear(Color.Transparent);
            // A red diagonal from the bottom-left to the top-right on a transparent square.
            g.DrawLine(Pens.Red, 2, 14, 14, 2);         // sem cor = sem preenchimento
        }
        // DrawRectangle covers width + 1 pixels, so 13x13 from (1,1) outlines pixels 1..14, the
        // same area as the fill.
        g.DrawRectangle(Pens.Gray, 1, 1, 13, 13);
        return bm;
    }

    // ícone lucide, no tamanho dos ícones da barra
    private Bitmap Ic(string nome) => IconesFolha.Icone(nome, px);

    /// <summary>
    /// Builds both toolbars in display order: items appear in the order they are added. The
    /// item-level icons and dark colors are applied again at the end, once every item exists.
    /// </summary>
    private void MontarBarra()
    {
        // px must be set before anything else here, because Ic, the border icons and the combo
        // widths all read it.
        px = IconesFolha.Px(this.DeviceDpi, 16);                       // painel + áreas de clique seguem o DPI
        foreach (var br in new[] { barra, barra2 })
        {
            br.Renderer = new RendererEscuro();                   // a barra é escura
            br.BackColor = Color.FromArgb(30, 30, 32);
            br.ForeColor = Color.White;
            br.ImageScalingSize = new Size(px, px);               // ícones no tamanho do DPI
        }
        alvo = barra;

        // Added straight to barra rather than through alvo, so the back button is always the first
        // item of the top bar.
        var bt = new ToolStripButton("Planilhas")
        { ToolTipText = "Voltar para a lista de planilhas", Font = new Font("Segoe UI", 9f, FontStyle.Bold), Image = Ic("chevron-left"), ForeColor = Color.White };
        bt.Click += (_, _) => MostrarInicio();
        barra.Items.Add(bt);

        // o jeito fácil de gerenciar: as planilhas novas e o Excel (antigo) ficam num menu
        {
            var m = Menu("Arquivo", "Criar, renomear, Excel e imprimir", "file-spreadsheet");
            m.DropDownItems.Add(Item("Nova planilha…", (_, _) => NovaPlanilha(), "file-plus"));
            m.DropDownItems.Add(Item("Renomear esta planilha…", (_, _) => RenomearPasta(), "pencil"));
            m.DropDownItems.Add(Item("Excluir esta planilha…", (_, _) => ExcluirPasta(), "trash-2"));
            m.DropDownItems.Add(new ToolStripSeparator());
            m.DropDownItems.Add(Item("Importar do Excel (vira uma planilha nova)…",
                (_, _) => ImportarExcel(), "file-up"));
            m.DropDownItems.Add(Item("Exportar para Excel (todas as abas)…", (_, _) => ExportarExcel(), "file-down"));
            m.DropDownItems.Add(new ToolStripSeparator());
            m.DropDownItems.Add(Item("Imprimir… (Ctrl+P)", (_, _) => Imprimir(), "printer"));
        }
        Sep();
        Bt("", "Desfazer (Ctrl+Z)", () => grade.Desfazer(), "undo-2");
        Bt("", "Refazer (Ctrl+Y)", () => grade.Refazer(), "redo-2");
        Sep();
        // The submenu items come from AdicionarOpcoesDeColagem, so the paste options are defined
        // in one place.
        var cola = Menu("Colar", "Colar e opções de colagem: valores, fórmulas, formatação, formatação condicional, transpor (Ctrl+Alt+V)", "clipboard-paste");
        AdicionarOpcoesDeColagem(cola.DropDownItems);
        Sep();
        // pincel: copia o visual das células onde está e cola onde clicar
        btPincel = Bt("", "Pincel de formatação: copia o visual das células selecionadas; depois clique ou arraste onde quer colar (Esc cancela)",
            () => AlternarPincel(), "paintbrush");
        // Keeps the brush button's checked state equal to the grid's state, including when the
        // brush is turned off with Esc or after pasting.
        grade.PincelMudou += () => btPincel.Checked = grade.PincelAtivo;
        // DESFAZER e REFAZER de verdade: as regras condicionais anotadas na desfeita/refeita
        grade.RegrasRestauradas += regras => SalvarRegras(regras ?? []);
        // COPIAR/COLAR também leva as condicionais junto
        grade.RegrasCopiadas += (regras, de, para, ancora) => SalvarRegras(RegraCondicional.Colar(RegrasDaAba(), regras, de, para, ancora));
        var liImpar = Menu("", "Limpar: conteúdo, formatação ou tudo", "eraser");
        liImpar.DropDownItems.Add(Item("Limpar tudo (conteúdo e visual)", (_, _) => grade.LimparTudo(), "eraser"));
        // A null icon here, unlike the other items, so this entry shows no image.
        liImpar.DropDownItems.Add(Item("Limpar o conteúdo (Delete)", (_, _) => grade.Limpar(), null));
        liImpar.DropDownItems.Add(Item("Limpar a formatação", (_, _) => grade.LimparFormatacao(), "paint-bucket"));
        // só as CONDICIONAIS (como no Excel, Página Inicial > Limpar Regras)
        liImpar.DropDownItems.Add(new ToolStripSeparator());
        liImpar.DropDownItems.Add(Item("Limpar as regras condicionais das células selecionadas",
            (_, _) => LimparRegras(true), "highlighter"));
        Sep();
        var ins = Menu("Inserir", "Inserir linhas, colunas, cliente ou produto (Ctrl + \"+\")", "square-plus");
        ins.DropDownItems.Add(Item("Linha acima", (_, _) => InserirLinhas(true), "rows-3"));
        ins.DropDownItems.Add(Item("Linha abaixo", (_, _) => InserirLinhas(false)));
        ins.DropDownItems.Add(Item("Coluna à esquerda", (_, _) => InserirColunas(true), "columns-3"));
        ins.DropDownItems.Add(Item("Coluna à direita", (_, _) => InserirColunas(false)));
        ins.DropDownItems.Add(Item("Células copiadas (empurra para baixo ou para a direita)",
            (_, _) => InserirCopiadas(), "copy"));
        ins.DropDownItems.Add(new ToolStripSeparator());
        ins.DropDownItems.Add(Item("Cliente (com código e nome)…", (_, _) => InserirCadastro(TipoCadastro.Cliente)));
        ins.DropDownItems.Add(Item("Produto (com código e nome)…", (_, _) => InserirCadastro(TipoCadastro.Produto)));
        var exc = Menu("Excluir", "Excluir linhas ou colunas (Ctrl + \"-\")", "square-minus");
        exc.DropDownItems.Add(Item("Linhas selecionadas", (_, _) => ExcluirLinhas(), "rows-3"));
        exc.DropDownItems.Add(Item("Colunas selecionadas", (_, _) => ExcluirColunas(), "columns-3"));
        Sep();
        // CLASSIFICAR: como no Excel (Dados > Classificar de A a Z / de Z a A)
        {
            var cla = Menu("Classificar", "Pôr as linhas em ordem pela coluna da célula selecionada (o cabeçalho congelado fica no lugar)",
                "arrow-down-a-z");
            cla.DropDownItems.Add(Item("De A a Z (do menor para o maior)", (_, _) => Classificar(true), "arrow-down-a-z"));
            cla.DropDownItems.Add(Item("De Z a A (do maior para o menor)", (_, _) => Classificar(false), "arrow-up-z-a"));
        }
        // LOCALIZAR e SUBSTITUIR (Ctrl+F / Ctrl+H)
        Bt("", "Localizar e substituir (Ctrl+F / Ctrl+H)", () => AbrirLocalizar(), "search");
        // SOMA automática: põe a soma da coluna de cima (ou da linha da esquerda) na célula selecionada
        Bt("", "Soma automática: põe =SOMA() dos números logo acima (ou à esquerda) na célula selecionada", () => SomaAutomatica(), "sigma");
        Sep();
        var cong = Menu("Congelar", "Deixar linhas/colunas fixas ao rolar", "snowflake");
        cong.DropDownItems.Add(Item("Congelar até a célula atual (linhas acima e colunas à esquerda)",
            (_, _) => grade.Congelar(grade.LinhaAtual, grade.ColunaAtual)));
        // Congelar takes the number of rows and then columns: (1, 0) fixes one row and no column,
        // and (0, 0) below removes both.
        cong.DropDownItems.Add(Item("Congelar a primeira linha", (_, _) => grade.Congelar(1, 0)));
        cong.DropDownItems.Add(Item("Congelar a primeira coluna", (_, _) => grade.Congelar(0, 1)));
        cong.DropDownItems.Add(Item("Descongelar", (_, _) => grade.Congelar(0, 0)));
        // OCULTAR colunas e linhas, como no Excel (também no botão direito em cima das letras/números)
        {
            var oculta = Menu("Ocultar", "Ocultar e reexibir linhas ou colunas (como no Excel). Também no botão direito em cima das letras/números", "eye-off");
            oculta.DropDownItems.Add(Item("Ocultar as colunas selecionadas (Ctrl+0)", (_, _) => Ocultar('C'), "eye-off"));
            oculta.DropDownItems.Add(Item("Ocultar as linhas selecionadas (Ctrl+9)", (_, _) => Ocultar('L')));
            oculta.DropDownItems.Add(new ToolStripSeparator());
            oculta.DropDownItems.Add(Item("Reexibir colunas (selecione as colunas em volta)", (_, _) => Reexibir('C'), "eye"));
            oculta.DropDownItems.Add(Item("Reexibir linhas (selecione as linhas em volta)", (_, _) => Reexibir('L')));
            // Unlike Ocultar and Reexibir, ReexibirTudo is followed by DepoisDeMexer in this
            // handler.
            oculta.DropDownItems.Add(Item("Reexibir tudo desta aba", (_, _) =>
            { ReexibirTudo(); DepoisDeMexer(); }));
        }
        // a DIREÇÃO da seleção quando a pessoa aperta Enter, igualzinho no Excel (e COM MEMÓRIA:
        // cada aba guarda a preferência da pessoa)
        var enter = Menu("Enter", "Para onde a seleção vai quando você aperta Enter (cada aba guarda o seu). Shift+Enter vai para o lado contrário", "arrow-right");
        // The array index is the value stored in EnterVai: 0 down, 1 right, 2 left, 3 up, in the
        // same order as nomesDirecao.
        var direcoes = new ToolStripMenuItem[4];
        var nomesDirecao = new[] { "Para baixo (padrão)", "Para a direita", "Para a esquerda", "Para cima" };
        for (int dir = 0; dir < 4; dir++)
        {
            // Copies the loop variable. A for-loop variable is shared by every lambda, so
            // capturing dir would store 4 for every item.
            int d = dir;
            // The setting lives in the tab's Impressao record. A copy with only EnterVai changed
            // is built and passed to AplicarImpressao, which is why the choice is kept per tab.
            direcoes[dir] = Item(nomesDirecao[dir], (_, _) => AplicarImpressao(grade.Folha.Impressao with { EnterVai = d }));
        }
        enter.DropDownItems.AddRange(direcoes);
        // The checks are recomputed each time the menu opens, so they follow the active tab; with
        // EnterVai = 1, only "Para a direita" is checked.
        enter.DropDownOpening += (_, _) => { for (int i = 0; i < 4; i++) direcoes[i].Checked = grade.Folha.Impressao.EnterVai == i; };
        var ajusta = Menu("Ajustar", "Largura e altura pelo conteúdo", "move-horizontal");
        ajusta.DropDownItems.Add(Item("Largura da coluna pelo conteúdo", (_, _) => grade.AjustarColunas()));
        ajusta.DropDownItems.Add(Item("Altura da linha pelo conteúdo", (_, _) => grade.AjustarLinha()));
        Sep();
        // FORMATAÇÃO CONDICIONAL: a célula muda de cor/barra conforme o valor (igualzinho no Excel)
        MontarMenuCondicional(Menu("Condicional", "Formatação condicional: a célula muda de cor conforme o valor (como no Excel e no Google Planilhas)", "highlighter"));
        var exibir = Menu("Exibir", "O que aparece na tela", "eye");
        // verGrade is the form's own flag and is pushed to the grid on every toggle; the grid
        // itself is not read back.
        var vGrade = Item("Linhas de grade", (_, _) => { verGrade = !verGrade; grade.MostrarGrade = verGrade; DepoisDeMexer(); }, "grid-3x3");
        var vQuebras = Item("Quebras de página", (_, _) => { AlternarQuebras(); DepoisDeMexer(); }, "scissors-line-dashed");
        var vMarcas = Item("Marcas do que os outros alteraram", (_, _) => { grade.MostrarAlteracoes = !grade.MostrarAlteracoes; DepoisDeMexer(); });
        exibir.DropDownItems.AddRange(new ToolStripItem[] { vGrade, vQuebras, vMarcas });
        // All three checks are refreshed on opening, because quick-bar buttons and other tabs can
        // change these states without touching the menu.
        exibir.DropDownOpening += (_, _) => { vGrade.Checked = verGrade; vQuebras.Checked = verQuebras; vMarcas.Checked = grade.MostrarAlteracoes; };
        // Applies the starting value once, so the grid matches verGrade before the first toggle.
        grade.MostrarGrade = verGrade;
        Sep();
        // IMPRIMIR: desenha as quebras de página e abre a janela (papel, margens, várias colunas com margem)
        Bt("Imprimir", "Imprimir (Ctrl+P): escolher a impressora, deitada, caber na folha, margens, cabeçalho... vendo como vai sair",
            () => Imprimir(), "printer");
        // QUEBRAS DE PÁGINA: aqui, enquanto a pessoa trabalha
        btQuebras = Bt("Quebras", "Mostrar na planilha onde cada página termina; puxe as linhas azuis para mudar", () => AlternarQuebras(), "scissors-line-dashed");
        // as opções das quebras e da área de impressão ficam escondidas, na seta
        {
            var quebras = Menu("", "Opções das quebras de página e da área de impressão", "settings-2");
            // Empty row and column break lists mean no manual breaks, so the pages go back to
            // automatic splitting.
            quebras.DropDownItems.Add(Item("Voltar as quebras de página ao automático",
                (_, _) => { AplicarImpressao(grade.Folha.Impressao with { QuebrasLinhas = [], QuebrasColunas = [] }); DepoisDeMexer(); }));
            // The selection's corners are stored in the order top row, left column, bottom row,
            // right column.
            quebras.DropDownItems.Add(Item("Área de impressão = o que está selecionado",
                (_, _) => { var (l1, c1, l2, c2) = grade.Selecao; AplicarImpressao(grade.Folha.Impressao with { Area = [l1, c1, l2, c2] }); DepoisDeMexer(); }));
            quebras.DropDownItems.Add(Item("Imprimir tudo (tirar a área de impressão)",
                (_, _) => { AplicarImpressao(grade.Folha.Impressao with { Area = null }); DepoisDeMexer(); }));
            quebras.DropDownItems.Add(new ToolStripSeparator());
            // Stores l1 + 1 so the selected row is included: with l1 = 2, the value is 3.
            quebras.DropDownItems.Add(Item("Repetir em cada página as linhas de cima até a selecionada",
                (_, _) => { AplicarImpressao(grade.Folha.Impressao with { RepetirLinhas = grade.Selecao.l1 + 1 }); DepoisDeMexer(); }));
        }
        alvo = barra2;
        // Widths scale with px against the 16-pixel base. With px = 24, the font box is 150 * 24 /
        // 16 = 225 wide and the size box is 75.
        cbFonte = new ToolStripComboBox { AutoSize = false, Width = 150 * px / 16, DropDownStyle = ComboBoxStyle.DropDown, ToolTipText = "Fonte (o tipo da letra)",
            FlatStyle = FlatStyle.Flat,               // a seta DESENHADA (o visual padrão sumia no tema escuro)
            MaxDropDownItems = 20 };                  // vê várias fontes de uma vez, sem rolar à toa
        MontarFontes(cbFonte.ComboBox);
        // SelectionChangeCommitted fires only when the user picks from the list, so filling or
        // syncing the box from code does not apply a font.
        cbFonte.ComboBox.SelectionChangeCommitted += (_, _) => AplicarFonte((string)cbFonte.SelectedItem);
        // Enter applies whatever text was typed, so a font missing from the list is still tried.
        // SuppressKeyPress stops the key from being processed further.
        cbFonte.KeyDown += (_, e) => { if (e.KeyCode == Keys.Enter) { AplicarFonte((string)cbFonte.Text); e.SuppressKeyPress = true; } };
        barra2.Items.Add(cbFonte);
        cbTamanho = new ToolStripComboBox { AutoSize = false, Width = 50 * px / 16, DropDownStyle = ComboBoxStyle.DropDown, ToolTipText = "Tamanho da letra",
            FlatStyle = FlatStyle.Flat };
        cbTamanho.Items.AddRange(new object[] { "8", "9", "10", "11", "12", "14", "16", "18", "20", "24", "28", "36" });
        cbTamanho.SelectedIndexChanged += (_, _) => AplicarTamanho((string)cbTamanho.SelectedItem);
        // Enter allows sizes outside the list, such as "13", typed as text and passed as a string
        // like the list items.
        cbTamanho.KeyDown += (_, e) => { if (e.KeyCode == Keys.Enter) { AplicarTamanho((string)cbTamanho.Text); e.SuppressKeyPress = true; } };
        barra2.Items.Add(cbTamanho);
        btN = Bt("", "Negrito (Ctrl+N)", () => grade.AlternarNegrito(), "bold");
        btI = Bt("", "Itálico (Ctrl+I)", () => grade.AlternarItalico(), "italic");
        btS = Bt("", "Sublinhado (Ctrl+S)", () => grade.AlternarSublinhado(), "underline");
        // CORES (estilo mobile): clicar aplica NA HORA; a seta abre a GALERIA de cores
        Sep();
        btPreencher = BotaoDeCor("Cor de fundo (clique = a última cor; seta = escolher)", false,
            (Color? c) => AplicarFundo(c), "Sem preenchimento", "paint-bucket");
        btCorLetra = BotaoDeCor("Cor da letra (clique = a última cor; seta = escolher)", true,
            (Color? c) => AplicarCorLetra(c), "Automática (preta)", "baseline");
        // BORDAS (como no Excel): ícone = a região das bordas com o tracinho preto
        var bordar = Menu("", "Bordas pretas nas células selecionadas");
        // The button image is drawn by IconesFolha.Borda rather than taken from a named icon, and
        // the same call draws each item's image below.
        bordar.Image = IconesFolha.Borda(TipoBorda.Todas, px);
        bordar.DisplayStyle = ToolStripItemDisplayStyle.Image;     // só o ícone
        foreach (var (nome, tipo) in new[] { ("Todas as bordas", TipoBorda.Todas), ("Borda em volta", TipoBorda.Externa),
                ("Borda grossa em volta", TipoBorda.ExternaGrossa),
                ("Borda embaixo", TipoBorda.Baixo), ("Sem bordas", TipoBorda.Nenhuma) })
        {
            // Only the "Sem bordas" entry gets a separator before it, which puts it in its own
            // group at the bottom.
            if (tipo == TipoBorda.Nenhuma) bordar.DropDownItems.Add(new ToolStripSeparator());   // "sem" em linha à parte
            // The foreach variable is new on each pass, so each item's lambda applies its own
            // border type.
            var li = Item(nome, (_, _) => grade.AplicarBordas(tipo));
            li.Image = IconesFolha.Borda(tipo, px);
            bordar.DropDownItems.Add(li);
        }
        Sep();
        btEsq = Bt("", "Alinhar à esquerda", () => Alinhar(AlinhaH.Esquerda), "align-left");
        btCentro = Bt("", "Centralizar", () => Alinhar(AlinhaH.Centro), "align-center");
        btDir = Bt("", "Alinhar à direita", () => Alinhar(AlinhaH.Direita), "align-right");
        var valrt = Menu("", "Alinhamento vertical (em cima, no meio, embaixo)", "align-vertical-justify-center");
        // Each vertical option replaces only AlinhaV in the style copy, keeping the cell's other
        // formatting.
        valrt.DropDownItems.Add(Item("Em cima", (_, _) => grade.AplicarEstilo(e => e with { AlinhaV = AlinhaV.Cima }), null));
        valrt.DropDownItems.Add(Item("No meio", (_, _) => grade.AplicarEstilo(e => e with { AlinhaV = AlinhaV.Meio })));
        valrt.DropDownItems.Add(Item("Embaixo", (_, _) => grade.AplicarEstilo(e => e with { AlinhaV = AlinhaV.Baixo })));
        Sep();
        btGirar = Bt("", "Girar 90°: texto em pé (de baixo para cima), como os nomes dos produtos no cabeçalho",
            () => GirarTexto(), "rotate-ccw-square");
        btQuebrar = Bt("", "Quebrar texto: o texto comprido quebra em várias linhas dentro da célula",
            () => { bool v = !grade.EstiloAtivo.Quebrar; grade.AplicarEstilo(e => e with { Quebrar = v }); }, "wrap-text");
        btReduzir = Bt("", "Reduzir para caber: a letra diminui para o texto caber na largura da célula (como no Excel)",
            () => { bool v = !grade.EstiloAtivo.Reduzir; grade.AplicarEstilo(e => e with { Reduzir = v }); }, "shrink");
        // o FORMATO do NÚMERO (só a aparência; o valor nunca muda)
        Sep();
        // Both quick buttons go through FormatoRapido with the same keys ("R$" and "%") as the
        // Formato menu entries below.
        Bt("", "Moeda (R$ 1.234,50)", () => FormatoRapido("R$"), "dollar-sign");
        Bt("", "Porcentagem (15%)", () => FormatoRapido("%"), "percent");
        // MudarCasas shifts the decimal count by one up or down, while DefinirCasas in the submenu
        // sets an exact count.
        Bt("", "Menos casas decimais", () => grade.MudarCasas(-1), "decimals-arrow-left");
        Bt("", "Mais casas decimais", () => grade.MudarCasas(1), "decimals-arrow-right");
        // o menu COMPLETO do formato
        var fmt = Menu("Formato", "Como os números aparecem", "hash");
        // An empty format means Geral: the value is shown as typed.
        fmt.DropDownItems.Add(Item("Geral (como foi digitado)", (_, _) => grade.AplicarEstilo(e => e with { Formato = "" }), "hash"));
        var casas = new ToolStripMenuItem("Casas decimais") { ForeColor = Color.White, Image = Ic("decimals-arrow-right") };
        foreach (var (qtd, exemplo) in new[] { (0, "1.531"), (1, "1.530,6"), (2, "1.530,58"), (3, "1.530,585"), (4, "1.530,5854") })
        {
            // For qtd = 2 the label becomes "2 casas   (1.530,58)", and a click calls
            // DefinirCasas(2).
            string rotulo = qtd switch { 0 => "Sem casas", 1 => "1 casa", _ => $"{qtd} casas" };
            casas.DropDownItems.Add(Item(rotulo + "   (" + exemplo + ")", (_, _) => grade.DefinirCasas(qtd)));
        }
        casas.DropDownItems.Add(new ToolStripSeparator());
        var milhar = Item("Separar o milhar com ponto (1.530 ou 1530)", (_, _) => grade.AlternarMilhar());
        casas.DropDownItems.Add(milhar);
        // The thousands-separator check mirrors the active cell's format each time the submenu opens,
        // since the selection may have changed.
        casas.DropDownOpening += (_, _) => milhar.Checked = Valores.CasasDoFormato(grade.EstiloAtivo.Formato) != null && !Valores.SemMilhar(grade.EstiloAtivo.Formato);
        fmt.DropDownItems.Add(casas);
        foreach (var (nome, f, icone) in new[] { ("Moeda (R$ 1.234,50)", "R$", "dollar-sign"), ("Porcentagem (15%)", "%", "percent"), ("Data (30/10/2026)", "data", "calendar") })
            ((ToolStripDropDownItem)fmt).DropDownItems.Add(Item(nome, (_, _) => FormatoRapido(f), icone));

        // Runs after both bars are filled, so items added above get their icons sized to px as
        // well.
        IconesMenuFolha.Aplicar(barra.Items, px);               // ícones no tamanho da barra, nos botões e menus
        IconesMenuFolha.Aplicar(barra2.Items, px);
        // Colors the items of both bars for the dark background.
        PintarItens(barra.Items);                               // as duas barras escuras
        PintarItens(barra2.Items);
        // The combo boxes are colored separately, in a slightly lighter gray than the bar's (30,
        // 30, 32).
        foreach (var cb in new ToolStripComboBox[] { cbTamanho, cbFonte })      // as caixas de letra também escuras
        { cb.BackColor = Color.FromArgb(48, 48, 52); cb.ForeColor = Color.White; }
    }
}
