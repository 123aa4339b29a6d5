using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using BrinoNor.Impressao;

namespace BrinoNor.PlanilhaOnline;

/// <summary>
/// Imprime/concatena as abas escolhidas direto a partir do modelo de dados (nao da
/// grade na tela): texto, numero, data, borda, cor, negrito... Divide em paginas pelo
/// tamanho do papel, respeitando quebras manuais, titulos repetidos e o "caber em ...".
/// </summary>
internal sealed class ImpressaoFolha : PrintDocument
{
    /// <summary>
    /// Model sizes are multiplied by K to get printer hundredths of an inch; fonts are divided by
    /// it so text keeps its size after the page transform.
    /// </summary>
    private const float K = 1.0416666f; // pontos por centesimo de polegada do modelo

    private readonly List<Folha> folhas;
    private readonly List<PaginaFolha> paginas = [];
    private int pagina;
    private readonly List<int> ordem = [];
    private readonly Dictionary<(string, float, bool, bool, bool), Font> fontes = [];
    private readonly Dictionary<Folha, AvaliadorCondicional?> avaliadores = [];
    private SizeF escalaTexto;

    private AvaliadorCondicional? Avaliador(Folha f)
        => avaliadores.TryGetValue(f, out var a) ? a : avaliadores[f] = AvaliadorCondicional.Para(f);
    /// <summary>Intervalo impresso da primeira folha (null = a area usada ou a impressao
    /// configurada da propria aba).</summary>
    public (int l1, int c1, int l2, int c2)? Intervalo { get; set; }
    /// <summary>Paginas (1-based) a imprimir; null = todas.</summary>
    public HashSet<int>? Paginas { get; set; }

    public ImpressaoFolha(List<Folha> lista, string? nomeDocumento = null)
    {
        folhas = lista;
        DocumentName = nomeDocumento ?? (lista.Count > 0 && lista[0].Nome.Length > 0 ? lista[0].Nome : "Planilha");
    }

    protected override void OnBeginPrint(PrintEventArgs e)
    {
        base.OnBeginPrint(e);
        pagina = 0;
        paginas.Clear();
        ordem.Clear();
        avaliadores.Clear();
    }

    protected override void OnEndPrint(PrintEventArgs e)
    {
        base.OnEndPrint(e);
        foreach (var f in fontes.Values) f.Dispose();
        fontes.Clear();
        avaliadores.Clear();
    }

    /// <summary>Área impressa da folha: o intervalo escolhido, a configuração da aba
    /// ou, por último, tudo que está usado.</summary>
    public static (int l1, int c1, int l2, int c2)? Area(Folha f, (int l1, int c1, int l2, int c2)? intervalo = null)
    {
        if (intervalo is { } i) return i;
        var (uL, uC) = f.UsadoComConteudo();
        var a = f.Impressao.Area;
        if (a != null && a.Length == 4)
        {
            var l1 = Math.Max(0, a[0]); var c1 = Math.Max(0, a[1]);
            // Clamped to the model limits; an inverted range after clamping falls back to the used
            // area.
            var l2 = Math.Min(99999, a[2]); var c2 = Math.Min(701, a[3]);
            if (l2 >= l1 && c2 >= c1) return (l1, c1, l2, c2);
        }
        // UsadoComConteudo returns counts, so the last index is count minus one; zero rows used
        // means there is nothing to print.
        return uL != 0 ? (0, 0, uL - 1, uC - 1) : null;
    }

    /// <summary>Parte o intervalo em pedacos conforme as quebras manuais e a
    /// largura/altura disponivel na pagina.</summary>
    private static List<(int ini, int fim)> Dividir(int ini, int fim, int[] manuais, Func<int, float> tam, float primeira, float demais)
    {
        // Only breaks strictly inside (ini, fim] count; a break at ini would produce an empty
        // leading chunk.
        var quebras = new HashSet<int>(manuais.Where(x => x > ini && x <= fim));
        var res = new List<(int, int)>();
        var p = ini;
        while (p <= fim)
        {
            var pi = p;
            // The first chunk may use a different capacity than the rest, because repeated titles
            // take space only on later pages unless they repeat on every page.
            var soma = 0f; var cap = res.Count == 0 ? primeira : demais;
            // The first row or column of a chunk is always taken even if it alone exceeds the
            // capacity, so the loop always advances and an oversized item gets a page of its own.
            // The 0.5 slack absorbs float rounding; a manual break at p starts a new chunk before
            // p.
            while (p <= fim && (p == pi || (!quebras.Contains(p) && soma + tam(p) <= cap + 0.5f))) { soma += tam(p); p++; }
            res.Add((pi, p - 1));
        }
        return res;
    }

    public static float Escala(Folha f, (int l1, int c1, int l2, int c2) a, float largura, float altura)
    {
        var cfg = f.Impressao;
        float w = 0, h = 0;
        for (int c = a.c1; c <= a.c2; c++) w += f.LarguraVisivel(c);
        for (int l = a.l1; l <= a.l2; l++) h += f.AlturaVisivel(l);
        // Modo pagina/pagina: cada eixo separado (0 = sem limite nesse eixo)
        if (cfg.AjustePaginas is { Length: 2 } ap)
        {
            var s = 1f;
            // Each axis gets the scale that fits its content into the requested page count; e.g.
            // width 700 over 2 pages with w*K=2000 gives 0.7. The smaller axis wins, never above
            // 1, floor 0.1.
            if (ap[0] > 0 && w > 0) s = Math.Min(s, largura * ap[0] / (w * K));
            if (ap[1] > 0 && h > 0) s = Math.Min(s, altura * ap[1] / (h * K));
            return Math.Max(0.1f, s);
        }
        if (cfg.Ajuste == AjusteImpressao.Percentual) return Math.Clamp(cfg.Percentual, 10, 400) / 100f;
        // Default fit shrinks only to the page width and never enlarges; Pagina mode also fits the
        // height.
        var fator = w > 0 ? Math.Min(1f, largura / (w * K)) : 1f;
        if (cfg.Ajuste == AjusteImpressao.Pagina && h > 0) fator = Math.Min(fator, altura / (h * K));
        return fator;
    }

    /// <summary>Titulos congelados (ou repeticao 0..702) visiveis na pagina, e se
    /// sao repetidos por nao estar no comeco do intervalo.</summary>
    public static (int n, bool repetido) Titulos(Folha f, bool linhas, int ini, int fim)
    {
        var n = f.Impressao is { } c ? (linhas ? c.RepetirLinhas ?? f.CongelarLinhas : c.RepetirColunas) : 0;
        n = Math.Min(n, linhas ? Folha.MaxLinhas : Folha.MaxColunas);
        if (n <= 0) return (0, false);
        // When the range starts at the top, the titles are just the first rows of the body, so
        // they are not repeated, and they are capped at the range size (e.g. n=3, fim=1 gives 2).
        if (ini == 0) return (Math.Min(n, fim + 1), false);
        // Titles repeat only when the range starts past them; a range starting inside the title
        // block gets none.
        return ini >= n ? (n, true) : (0, false);
    }

    /// <summary>Divide as folhas em paginas conforme o tamanho do papel e as
    /// quebras manuais.</summary>
    public static List<PaginaFolha> Paginar(List<Folha> folhas, (int l1, int c1, int l2, int c2)? intervalo, float largura, float altura)
    {
        var paginas = new List<PaginaFolha>();
        for (int fi = 0; fi < folhas.Count; fi++)
        {
            var f = folhas[fi];
            var a = Area(f, fi == 0 ? intervalo : null);
            if (a is not { } area) continue;
            var (l1, c1, l2, c2) = area;
            var cfg = f.Impressao;
            // Altura util da pagina, sem os extras da configuracao (no minimo 50).
            var alturaUtil = Math.Max(50, altura - ConfigImpressaoFolha.Extras(cfg));

            // Titulos congelados sempre aparecem, mesmo em outra pagina
            (int nTl, bool tlTodas) = Titulos(f, true, l1, l2);
            (int nTc, bool tcTodas) = Titulos(f, false, c1, c2);
            // Altura das linhas de titulo e largura das colunas de titulo (ocultas contam zero)
            float altTotal = 0; for (int l = 0; l < nTl; l++) altTotal += f.AlturaVisivel(l);
            float largTotal = 0; for (int c = 0; c < nTc; c++) largTotal += f.LarguraVisivel(c);

            float escala = Escala(f, area, largura, alturaUtil);
            // Com ajuste em N paginas: enquanto passar do numero pedido, reduz ~3%
            // e repagina (minimo de 10%).
            List<(int ini, int fim)> cols, lins;
            int tlUsar, tcUsar;
            for (; ; )
            {
            var areaW = largura / (K * escala);
            var areaH = alturaUtil / (K * escala);
            // Nao repete titulos maiores que meia pagina
            tlUsar = altTotal > areaH / 2 ? 0 : nTl;
            tcUsar = largTotal > areaW / 2 ? 0 : nTc;
            var largTit = tcUsar > 0 ? largTotal : 0;
            var altTit = tlUsar > 0 ? altTotal : 0;

            // Chunks made entirely of hidden columns are dropped so no blank page is printed; rows
            // below do the same.
            cols = Dividir(c1, c2, cfg.QuebrasColunas, c => f.LarguraVisivel(c), tcTodas ? areaW - largTit : areaW, areaW - largTit).Where(x => Enumerable.Range(x.ini, x.fim - x.ini + 1).Any(c => !f.ColunaOculta(c))).ToList();
            lins = Dividir(l1, l2, cfg.QuebrasLinhas, l => f.AlturaVisivel(l), tlTodas ? areaH - altTit : areaH, areaH - altTit).Where(x => Enumerable.Range(x.ini, x.fim - x.ini + 1).Any(l => !f.LinhaOculta(l))).ToList();

            // Stops when scaling is not in pages mode, the 10% floor is reached, or both axes fit
            // the requested counts (0 means no limit on that axis). Each pass shrinks by 3%, so
            // going from 1.0 to 0.1 takes about 76 passes at most.
            if (cfg.AjustePaginas is not { Length: 2 } ap || escala <= 0.1f || ((ap[0] <= 0 || cols.Count <= ap[0]) && (ap[1] <= 0 || lins.Count <= ap[1]))) break;
            escala = Math.Max(0.1f, escala * 0.97f);
            }
            // LadoAntes: percorre as colunas de cada faixa de linhas (da esquerda
            // para a direita) e so depois desce; senao desce todas as linhas de cada
            // faixa de colunas antes de ir para a direita.
            if (cfg.LadoAntes)
            {
                for (int r = 0; r < lins.Count; r++)
                for (int c = 0; c < cols.Count; c++)
                    paginas.Add(new PaginaFolha(f, lins[r].ini, lins[r].fim, cols[c].ini, cols[c].fim,
                        tlUsar > 0 && (r > 0 || tlTodas), tlUsar, escala, tcUsar > 0 && (c > 0 || tcTodas), tcUsar));
            }
            else
            {
                for (int c = 0; c < cols.Count; c++)
                for (int r = 0; r < lins.Count; r++)
                    paginas.Add(new PaginaFolha(f, lins[r].ini, lins[r].fim, cols[c].ini, cols[c].fim,
                        tlUsar > 0 && (r > 0 || tlTodas), tlUsar, escala, tcUsar > 0 && (c > 0 || tcTodas), tcUsar));
            }
        }
        return paginas;
    }

    /// <summary>Marcadores do cabeçalho (rodapé de pagina do Excel): {aba} {planilha}
    /// {pagina}{página} {paginas}{páginas} {data} {hora} — não diferencia maiúsculas.</summary>
    public static string Campos(string texto, string aba, string planilha, int pagina, int paginas, DateTime agora)
        => texto.Replace("{aba}", aba, StringComparison.OrdinalIgnoreCase)
            .Replace("{planilha}", planilha, StringComparison.OrdinalIgnoreCase)
            .Replace("{paginas}", paginas.ToString(), StringComparison.OrdinalIgnoreCase)
            .Replace("{pagina}", pagina.ToString(), StringComparison.OrdinalIgnoreCase)
            .Replace("{página}", pagina.ToString(), StringComparison.OrdinalIgnoreCase)
            .Replace("{páginas}", paginas.ToString(), StringComparison.OrdinalIgnoreCase)
            .Replace("{data}", agora.ToString("dd/MM/yyyy"), StringComparison.OrdinalIgnoreCase)
            .Replace("{hora}", agora.ToString("HH:mm"), StringComparison.OrdinalIgnoreCase);

    private Font Fonte(EstiloCelula e)
    {
        // Fonts are cached by family, size and style for the whole job and disposed in OnEndPrint,
        // so the same Font is never created per cell.
        var k = (e.FonteReal, e.TamanhoReal, e.Negrito, e.Italico, e.Sublinhado);
        if (!fontes.TryGetValue(k, out var f))
        {
            var st = (e.Negrito ? FontStyle.Bold : 0) | (e.Italico ? FontStyle.Italic : 0) | (e.Sublinhado ? FontStyle.Underline : 0);
            fontes[k] = f = EstiloCelula.CriarFonte(e.FonteReal, e.TamanhoReal / K, st);
        }
        return f;
    }

    protected override void OnPrintPage(PrintPageEventArgs e)
    {
        base.OnPrintPage(e);
        var g = e.Graphics!;
        escalaTexto = PincelGdi.EscalaTexto(g);
        // Pagination happens on the first page only, when MarginBounds from the printer is known;
        // the list is cleared at the end so a reprint paginates again.
        if (pagina == 0 && paginas.Count == 0)
        {
            paginas.AddRange(Paginar(folhas, Intervalo, e.MarginBounds.Width, e.MarginBounds.Height));
            ordem.Clear();
            for (int i = 0; i < paginas.Count; i++) if (Paginas == null || Paginas.Contains(i + 1)) ordem.Add(i);
        }
        if (ordem.Count == 0)
        {
            e.HasMorePages = false;
            return;
        }
        // pagina indexes the filtered order, while idx is the position among all pages, which is
        // what headers and footers number.
        var idx = ordem[pagina];
        var pg = paginas[idx];
        var f = pg.F;
        var cfg = f.Impressao;
        bool grade = cfg.Grade;
        bool pb = cfg.PretoBranco;

        // Reserved heights for header and footer in printer units; footer mode 2 has no footer and
        // reserves nothing.
        float extCab = string.IsNullOrWhiteSpace(cfg.Cabecalho) ? 0 : 28, extRod = cfg.RodapeModo == 2 ? 0 : 24;
        // Linhas e colunas da pagina, com os titulos congelados repetidos
        var rows = new List<int>();
        if (pg.ComTitulos) for (int l = 0; l < pg.Titulos; l++) rows.Add(l);
        for (int l = pg.L1; l <= pg.L2; l++) rows.Add(l);
        var cols = new List<int>();
        if (pg.ComTitulosCol) for (int c = 0; c < pg.TitulosCol; c++) cols.Add(c);
        for (int c = pg.C1; c <= pg.C2; c++) cols.Add(c);

        // Posicao (pontos do modelo) de cada linha/coluna na pagina, ocultas sem espaco
        var colPos = new List<(int c, float x, float w)>();
        float xx = 0;
        foreach (var c in cols)
            // oculta no Excel = ausente (nem grade nem borda), nunca "coluna preta"
            if (!f.ColunaOculta(c)) { colPos.Add((c, xx, f.Largura(c))); xx += f.Largura(c); }
        var rowPos = new List<(int l, float y, float h)>();
        float yy = 0;
        foreach (var l in rows)
            if (!f.LinhaOculta(l)) { rowPos.Add((l, yy, f.Altura(l))); yy += f.Altura(l); }

        float escala = K * pg.Escala;
        float dx = cfg.CentroH ? Math.Max(0, (e.MarginBounds.Width - xx * escala) / 2) : 0;
        float dy = cfg.CentroV ? Math.Max(0, (e.MarginBounds.Height - extCab - extRod - yy * escala) / 2) : 0;
        // The translate and scale apply only to the cells; restored before headers and footers,
        // which are drawn in plain page units.
        var estado = g.Save();
        g.TranslateTransform(e.MarginBounds.Left + dx, e.MarginBounds.Top + extCab + dy);
        g.ScaleTransform(escala, escala);
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        g.SmoothingMode = SmoothingMode.None;
        var av = Avaliador(f);
        using var linhaGrade = new Pen(Color.FromArgb(200, 200, 200), 0.6f); // grade
        // 1) preenchimentos
        foreach (var (l, y, h) in rowPos)
            foreach (var (c, x, w) in colPos)
            {
                var cel = f.Celula(l, c);
                var r = new RectangleF(x, y, w, h);
                var est = Cond(l, c, cel, av, out var barra, out var corBarra);
                if (est.Fundo != 0 && !pb)
                    using (var b = new SolidBrush(Color.FromArgb(est.Fundo))) g.FillRectangle(b, r);
                if (barra > 0) GradeFolha.DesenharBarraDeDados(g, r, barra, pb ? Color.Gray : corBarra, 2f);
                if (grade) g.DrawRectangle(linhaGrade, r.X, r.Y, r.Width, r.Height);
            }
        // 2) textos (com vazamento da célula vizinha quando ela está vazia)
        foreach (var (l, y, h) in rowPos)
            for (int ji = 0; ji < colPos.Count; ji++)
            {
                var (c, x, w) = colPos[ji];
                var cel = f.Celula(l, c);
                if (cel == null) continue; // sem registro na tabela
                if (cel.Valor == null) continue;
                var est = Cond(l, c, cel, av, out _, out var _);
                Texto(g, f, cel, est, new RectangleF(x, y, w, h), l, colPos, ji, pb);
            }
        // 3) bordas (por cima de tudo)
        using var fina = new Pen(Color.Black, 1f);
        using var grossa = new Pen(Color.Black, 2.2f);
        foreach (var (l, y, h) in rowPos)
            foreach (var (c, x, w) in colPos)
            {
                var bo = f.Celula(l, c)?.Estilo.Bordas ?? 0; // QUALQUER célula leva as bordas, até vazia
                if (bo == 0) continue;
                void seg(int bit, float xa, float ya, float xb, float yb)
                {
                    // The high nibble marks a thick edge and wins over the thin bit for the same
                    // side: 1 left, 2 top, 4 right, 8 bottom.
                    if ((bo & (bit * 16)) != 0) g.DrawLine(grossa, xa, ya, xb, yb);
                    else if ((bo & bit) != 0) g.DrawLine(fina, xa, ya, xb, yb);
                }
                seg(1, x, y, x, y + h); seg(2, x, y, x + w, y); seg(4, x + w, y, x + w, y + h); seg(8, x, y + h, x + w, y + h);
            }
        g.Restore(estado);

        // cabeçalho e rodapé da página
        var agora = DateTime.Now;
        var titulo = folhas.Count > 1 ? DocumentName + " — " + f.Nome : (f.Nome.Length > 0 ? f.Nome : DocumentName);
        if (extCab > 0)
            using (var fnt = new Font("Segoe UI", 10, FontStyle.Bold))
            using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
                PincelGdi.Escrever(g, Campos(cfg.Cabecalho, f.Nome, DocumentName, idx + 1, paginas.Count, agora),
                    fnt, Brushes.Black, new RectangleF(e.MarginBounds.Left, e.MarginBounds.Top, e.MarginBounds.Width, extCab), sf, escalaTexto);
        var rodape = cfg.RodapeModo == 1 ? $"Página {idx + 1} de {paginas.Count}"
               : cfg.RodapeModo == 2 ? null
               : cfg.RodapeModo == 3 ? Campos(cfg.RodapeTexto ?? "", f.Nome, DocumentName, idx + 1, paginas.Count, agora)
               : $"{titulo}  •  página {idx + 1} de {paginas.Count}  •  {agora:dd/MM/yyyy HH:mm}";
        if (!string.IsNullOrWhiteSpace(rodape))
            using (var rf = new Font("Segoe UI", 8))
            using (var rs = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Far, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
                PincelGdi.Escrever(g, rodape,
                    rf, Brushes.Gray, new RectangleF(e.MarginBounds.Left, e.MarginBounds.Bottom - extRod, e.MarginBounds.Width, extRod), rs, escalaTexto);

        pagina++;
        e.HasMorePages = pagina < ordem.Count;
        // Reset so the same document can be printed again from scratch.
        if (!e.HasMorePages) { pagina = 0; paginas.Clear(); ordem.Clear(); }
    }

    private void Texto(Graphics g, Folha f, CelulaFolha cel, EstiloCelula est, RectangleF r, int l, List<(int c, float x, float w)> cols, int i, bool pretoBranco)
    {
        var b = cel.Valor;
        var s = Valores.Exibir(b, est);
        if (s.Length == 0) return;
        var fonte = Fonte(est);
        using var pin = new SolidBrush(pretoBranco ? Color.Black : b is ErroFolha ? Color.FromArgb(200, 30, 30)
            : est.Cor != 0 ? Color.FromArgb(est.Cor) : Color.Black);
        var estado = g.Save();
        try
        {
            bool numero = b is double || b is DateTime;
            var alinha = est.Alinha != AlinhaH.Geral ? est.Alinha : numero ? AlinhaH.Direita : b is bool || b is ErroFolha ? AlinhaH.Centro : AlinhaH.Esquerda;
            if (est.Rotacao == 90)
            {
                // Texto girado 90°, recortado na célula.
                g.SetClip(r, CombineMode.Intersect);
                g.TranslateTransform(r.Left, r.Bottom);
                g.RotateTransform(-90);
                using var sfr = new StringFormat(StringFormat.GenericTypographic)
                { Alignment = est.AlinhaV == AlinhaV.Meio ? StringAlignment.Center : est.AlinhaV == AlinhaV.Cima ? StringAlignment.Far : StringAlignment.Near,
                  LineAlignment = est.Alinha == AlinhaH.Esquerda ? StringAlignment.Near : est.Alinha == AlinhaH.Direita ? StringAlignment.Far : StringAlignment.Center };
                if (!est.Quebrar) sfr.FormatFlags |= StringFormatFlags.NoWrap;
                // After rotating by -90 the width and height of the cell swap, so the text box is
                // Height by Width with 3 units of padding.
                PincelGdi.Escrever(g, s, fonte, pin, new RectangleF(3, 0, r.Height - 6, r.Width), sfr, escalaTexto);
                return;
            }
            var area = new RectangleF(r.X + 3, r.Y + 1, r.Width - 6, r.Height - 2);

            // "Reduzir até caber" (AutoReduceSize): escala o corpo ao tamanho da célula
            // em passos de 0,5 pt.
            bool reduziu = false;
            if (est.Reduzir && !est.Quebrar && area.Width > 0)
            {
                var u = g.MeasureString(s, fonte).Width;
                if (u > area.Width)
                {
                    reduziu = true;
                    // First guess scales the size in proportion to the overflow, rounded down to
                    // half points, with 3 pt as the floor; the loop then steps down 0.5 pt until
                    // it fits.
                    float tam = Math.Max(3, MathF.Floor(est.TamanhoReal * area.Width / u * 2) / 2);
                    fonte = Fonte(est with { Tamanho = tam });
                    while (tam > 3 && g.MeasureString(s, fonte).Width > area.Width) fonte = Fonte(est with { Tamanho = tam -= 0.5f });
                }
            }
            // "Caber" (formato Geral): encolhe o numero para a sequencia inteira
            // caber na celula.
            if (!reduziu && b is double dv && est.Formato.Length == 0 && g.MeasureString(s, fonte).Width > area.Width)
                s = Valores.GeralCabendo(dv, t => g.MeasureString(t, fonte).Width <= area.Width) ?? s;
            // Texto que vaza pela direita sobre as células vizinhas vazias. Parar em
            // qualquer conteúdo OU em borda entre colunas.
            if (!numero && !est.Quebrar && alinha == AlinhaH.Esquerda && b is string)
            {
                float largura = g.MeasureString(s, fonte).Width;
                int k = i;
                // Text spills right only across visible neighbours with no input and no border
                // between them; each step widens the area to the right edge of the next column,
                // minus padding.
                while (largura > area.Width && k + 1 < cols.Count
                    && (f.Celula(l, cols[k + 1].c)?.Entrada.Length ?? 0) == 0
                    && !GradeFolha.BordaEntre(f, l, cols[k].c, cols[k + 1].c))
                { k++; area.Width = cols[k].x + cols[k].w - 3 - area.X; }
            }
            // Limita o texto à célula de origem (mais as vizinhas vazias por onde vaza)
            g.SetClip(new RectangleF(r.X, r.Y, area.Right + 3 - r.X, r.Height), CombineMode.Intersect);
            using var sf = new StringFormat
            {
                Alignment = alinha == AlinhaH.Centro ? StringAlignment.Center : alinha == AlinhaH.Direita ? StringAlignment.Far : StringAlignment.Near,
                LineAlignment = est.AlinhaV == AlinhaV.Meio ? StringAlignment.Center : est.AlinhaV == AlinhaV.Cima ? StringAlignment.Near : StringAlignment.Far,
                Trimming = StringTrimming.None
            };
            if (!est.Quebrar) sf.FormatFlags |= StringFormatFlags.NoWrap;
            PincelGdi.Escrever(g, s, fonte, pin, area, sf, escalaTexto);
        }
        finally { g.Restore(estado); }
    }

    /// <summary>Estilo efetivo da célula na impressão: o bruto vigente ou a
    /// formatação condicional aplicada.</summary>
    private static EstiloCelula Cond(int l, int c, CelulaFolha? cel, AvaliadorCondicional? av, out float barra, out Color corBarra)
    {
        barra = 0;
        corBarra = Color.Empty;
        var bruto = cel?.Estilo ?? EstiloCelula.Padrao;
        // Conditional formatting replaces the raw style only where the rule covers the cell; bar
        // length and colour stay zero and empty otherwise.
        return av != null && av.Cobre(l, c) ? av.Aplicar(l, c, cel, bruto, out barra, out corBarra) : bruto;
    }
}
