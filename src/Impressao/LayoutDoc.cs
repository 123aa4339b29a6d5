/*
 * Lays out a print document for a given page width: it derives the margin and fonts from
 * ConfigDoc, sizes the table columns around a flexible column, and splits the rows into pages.
 * Paginar and AlturaContinua run the layout through a PincelMedidor built over the given pen, and
 * DesenharPagina draws one Pagina with a real pen. All of them call Preparar first. Preparar runs
 * only once per instance, caching the table font, the row heights and the flex-column line breaks,
 * and it writes the column widths into Doc.Colunas. The first page gets the full header, and later
 * pages get a one-line continuation strip. Totals, summary boxes, obs and the closing message
 * appear only on the last page, while the footer is drawn on every page.
 */
namespace BrinoNor.Impressao;

/// <summary>Layout do documento de impressão: cabeçário, colunas, grupos, subtotais, repetição do cabeçalho
/// entre páginas, obs, totais e rodapé, sobre o <see cref="DocumentoImpressao"/>.</summary>
internal sealed class LayoutDoc
{
    public readonly double Largura;
    public readonly double Margem;
    private readonly DocumentoImpressao Doc;

    /// <summary>
    /// Padding is the inset on each side of a cell and also the extra height added to a table row.
    /// AlturaRodape is the band kept free at the bottom of every page for the footer.
    /// </summary>
    private const double Padding = 5;
    private const double AlturaRodape = 24;

    /// <summary>
    /// These are not readonly because Preparar may shrink the table and header fonts.
    /// </summary>
    private FonteDoc FTabela, FCabTabela;
    private readonly FonteDoc FRotulo = new(6.5, negrito: true);
    private readonly FonteDoc FCliente, FEndereco;
    private readonly FonteDoc FMetaTitulo = new(8.5, negrito: true);
    private readonly FonteDoc FMeta = new(8);
    private readonly FonteDoc FGrupo, FTotal, FTotalDestaque;
    private readonly FonteDoc FRodape = new(6.5);
    private readonly FonteDoc FMsg;
    private double AlturaLinhaTabela, AlturaCabTabela, AlturaGrupo;
    private bool Preparado;
    /// <summary>
    /// Quebras holds the two lines of flex-column text for rows that needed wrapping, and
    /// AlturaPorLinha holds the taller height of those same rows.
    /// </summary>
    private readonly Dictionary<LinhaDoc, List<string>> Quebras = new();
    private readonly Dictionary<LinhaDoc, double> AlturaPorLinha = new();
    /// <summary>
    /// This stays -1 when there is no flex column, so no cell in Tabela matches it and no cell uses
    /// Quebras.
    /// </summary>
    private int ColunaQuebra = -1;
    private double Conteudo => Largura - 2 * Margem;

    public LayoutDoc(DocumentoImpressao doc, double largura)
    {
        Doc = doc;
        Largura = largura;
        // The margin is 4.8% of the width, rounded. For example, a width of 595 gives 28.56, so
        // the margin is 29 and the content width is 537.
        Margem = Math.Round(largura * 0.048);
        var cfg = ConfigDoc.Atual;
        // The base size is clamped to 7–12 and the other fonts follow it. With t = 10, the table
        // header is 8.5 bold, the address and group fonts are 9.5, and the highlighted total is 12
        // bold.
        double t = Math.Clamp(cfg.FontCabeçario, 7, 12);
        FTabela = new FonteDoc(t);
        FCabTabela = new FonteDoc(Math.Max(6.5, t - 1.5), negrito: true);
        // The client font is the config size (at least 8) plus 4, clamped to 12–20. A config size
        // of 10 gives 14 bold.
        FCliente = new FonteDoc(Math.Clamp(Math.Max(cfg.FontCliente, 8) + 4, 12, 20), negrito: true);
        FEndereco = new FonteDoc(Math.Max(7, t - 0.5));
        FGrupo = new FonteDoc(Math.Max(7, t - 0.5), negrito: true);
        FTotal = new FonteDoc(t);
        FTotalDestaque = new FonteDoc(t + 2, negrito: true);
        FMsg = new FonteDoc(Math.Max(7, t - 0.5), italico: true);
    }

    /// <summary>Prepara medidas uma única vez — fonte da tabela, colunas, alturas e quebras de linha são
    /// independentes da posição no documento.</summary>
    private void Preparar(IPincelDoc p)
    {
        // The flag is set before measuring, so DesenharPagina reuses the values measured during
        // Paginar even when it is given another pen.
        if (Preparado) return;
        Preparado = true;
        // Encolhe a fonte da tabela se o espaço que sobra para a coluna flex fica abaixo de 30% do conteúdo.
        for (int tent = 0; tent < 12; tent++)
        {
            // MedirColunas runs before the size test on every pass, so the widths left in the
            // columns always match the final font. Shrinking stops at 7pt, which is ten 0.5 steps
            // down from the 12pt maximum.
            if (MedirColunas(p) >= Conteudo * 0.30 || FTabela.Tamanho <= 7) break;
            FTabela = new FonteDoc(FTabela.Tamanho - 0.5);
            FCabTabela = new FonteDoc(Math.Max(6, FCabTabela.Tamanho - 0.5), negrito: true);
        }
        // Row heights are the font line height plus fixed slack: Padding for text rows, 8 for the
        // header band and 7 for group rows.
        AlturaLinhaTabela = p.AlturaLinha(FTabela) + Padding;
        AlturaCabTabela = p.AlturaLinha(FCabTabela) + 8;
        AlturaGrupo = p.AlturaLinha(FGrupo) + 7;
        // The columns must be distributed first, because PrepararQuebras wraps text to the final
        // width of the flex column.
        DistribuirColunas();
        PrepararQuebras(p);
    }

    /// <summary>Largura mínima de cada coluna (título, conteúdo, ou ambos).</summary>
    private double MedirColunas(IPincelDoc p)
    {
        // The loop overwrites every column's Largura with its measured width plus 12, so
        // DistribuirColunas always starts from fresh values.
        double extra = 12;
        foreach (var (c, i) in Doc.Colunas.Select((c, i) => (c, i)))
        {
            double w = p.Medir(c.Titulo, FCabTabela);
            // Only Texto rows are measured. A flex column is sized from its title alone, because
            // it takes whatever space the fixed columns leave.
            foreach (var l in Doc.Linhas)
                if (l.Tipo == TipoLinhaDoc.Texto && i < l.Valores.Length && !c.Flex)
                    w = Math.Max(w, p.Medir(l.Valores[i], FTabela));
            c.Largura = w + extra;
        }
        // The result is the space left for the flex columns, which can be negative. With no flex
        // column it is the full content width, which always passes the 30% test.
        return Doc.Colunas.Any(c => c.Flex) ? Conteudo - Doc.Colunas.Where(c => !c.Flex).Sum(c => c.Largura) : Conteudo;
    }

    /// <summary>Pré-quebra o conteúdo da coluna flex em até 2 linhas; linhas que cabem são ignoradas — o
    /// resto segue pelo <see cref="CabecalhoDoc.Cortar"/> normal.</summary>
    private void PrepararQuebras(IPincelDoc p)
    {
        ColunaQuebra = Doc.Colunas.FindIndex(c => c.Flex);
        if (ColunaQuebra < 0) return;
        // Wrapping uses the cell width minus padding on both sides. It is skipped entirely when
        // that width is under 20.
        double largura = Doc.Colunas[ColunaQuebra].Largura - Padding * 2;
        double altura = p.AlturaLinha(FTabela);
        if (largura < 20) return;
        foreach (var l in Doc.Linhas)
        {
            if (l.Tipo != TipoLinhaDoc.Texto || ColunaQuebra >= l.Valores.Length) continue;
            string txt = l.Valores[ColunaQuebra];
            // Rows whose text already fits keep the normal height. If Quebrar returns fewer than
            // two parts, the row is left to be cut by Cortar.
            if (p.Medir(txt, FTabela) <= largura) continue;
            var partes = CabecalhoDoc.Quebrar(p, txt, FTabela, largura, 2);
            if (partes.Count < 2) continue;
            Quebras[l] = partes;
            // Two lines plus padding: a line height of 12 gives 29, compared with 17 for a normal
            // row.
            AlturaPorLinha[l] = 2 * altura + Padding;
        }
    }

    /// <summary>Encolhe colunas fixas se a flex ficou abaixo de 30% do conteúdo.</summary>
    private void DistribuirColunas()
    {
        // With no flex column, the spare width is shared equally by all columns. For example,
        // content 537, fixed 437 and 4 columns gives each column +25.
        var flex = Doc.Colunas.Where(c => c.Flex).ToList();
        double fixo = Doc.Colunas.Where(c => !c.Flex).Sum(c => c.Largura);
        if (flex.Count == 0)
        {
            double extra = Math.Max(0, Conteudo - fixo) / Math.Max(1, Doc.Colunas.Count);
            foreach (var c in Doc.Colunas) c.Largura += extra;
            return;
        }
        // If the flex share is below 30%, the fixed columns are scaled down, but by no less than
        // 0.40. Example: content 500, fixed 420, minimum 150, so disp is 80. The factor is 350/420
        // ≈ 0.833, the fixed total becomes 350 and the flex share becomes 150. At the 0.40 floor,
        // the flex share can stay below 30%.
        double disp = Conteudo - fixo;
        double minimo = Conteudo * 0.30;
        if (disp < minimo)
        {
            double f = Math.Max(0.40, (Conteudo - minimo) / fixo);
            foreach (var c in Doc.Colunas.Where(c => !c.Flex)) c.Largura *= f;
            disp = Conteudo - Doc.Colunas.Where(c => !c.Flex).Sum(c => c.Largura);
        }
        // Flex columns split the remaining space equally.
        foreach (var c in flex) c.Largura = disp / flex.Count;
    }

    /// <summary>
    /// Group rows use AlturaGrupo, and wrapped text rows use their stored height. Every other row,
    /// including subtotals, uses AlturaLinhaTabela.
    /// </summary>
    private double AlturaLinha(LinhaDoc l) => l.Tipo == TipoLinhaDoc.Grupo ? AlturaGrupo
        : AlturaPorLinha.GetValueOrDefault(l, AlturaLinhaTabela);

    /// <summary>Primeira página: cabeçário cheio e destinatário/datas/endereço alinhados a ele. O nome
    /// ocupa até 2 linhas à esquerda; à direita ficam número e data.</summary>
    private double TopoPrimeira(IPincelDoc p, double y)
    {
        // CabecalhoDoc.Desenhar draws the full company header and returns the y below it.
        y = CabecalhoDoc.Desenhar(p, Margem, Conteudo, y);
        y += 6;
        string num = (Doc.Titulo + " " + Doc.Numero).Trim();
        string data = DataCurta(Doc.Data);
        // An empty date gives no date line. An empty label or "DATA" shows only the date, and any
        // other label becomes "label: date".
        string datas = data.Length == 0 ? "" : Doc.RotuloData is "" or "DATA" ? data : Doc.RotuloData + ": " + data;
        double hNum = p.AlturaLinha(FMetaTitulo), hMeta = p.AlturaLinha(FMeta);
        double hDatas = (num.Length > 0 ? hNum : 0) + (datas.Length > 0 ? hMeta : 0);
        // The meta column is as wide as its wider text plus 2, capped at 45% of the content. The
        // name gets the rest minus a 12pt gap.
        double wMeta = Math.Min(Conteudo * 0.45, Math.Max(p.Medir(num, FMetaTitulo), p.Medir(datas, FMeta)) + 2);
        double wNome = Conteudo - wMeta - 12;
        var (fontCli, linhasCli) = CaberNome(p, Doc.Destinatario, wNome);
        double hCli = p.AlturaLinha(fontCli);
        double altura = linhasCli.Count * hCli;
        double bloco = Math.Max(altura, hDatas);
        // The name and the meta texts are each centred vertically in the taller block. Example: a
        // two-line name at 16 is 32 high, and meta lines of 11 + 10 = 21 start 5.5 below y.
        double top = y + (bloco - altura) / 2;
        foreach (var ln in linhasCli)
        {
            p.Texto(ln, fontCli, EstiloDoc.Texto, Margem, top, wNome);
            top += hCli;
        }
        double wCol = Margem + Conteudo - wMeta;
        double topMeta = y + (bloco - hDatas) / 2;
        if (num.Length > 0)
        {
            p.Texto(CabecalhoDoc.Cortar(p, num, FMetaTitulo, wMeta), FMetaTitulo, EstiloDoc.Acento, wCol, topMeta, wMeta, AlinhaDoc.Direita);
            topMeta += hNum;
        }
        if (datas.Length > 0)
            p.Texto(CabecalhoDoc.Cortar(p, datas, FMeta, wMeta), FMeta, EstiloDoc.Suave, wCol, topMeta, wMeta, AlinhaDoc.Direita);
        y += bloco;
        // The address is a single line, cut to the content width, placed under the taller of the
        // two blocks.
        if (Doc.Endereco.Length > 0)
        {
            double h = p.AlturaLinha(FEndereco);
            p.Texto(CabecalhoDoc.Cortar(p, Doc.Endereco, FEndereco, Conteudo), FEndereco, EstiloDoc.Suave, Margem, y + 1, Conteudo);
            y += h + 1;
        }
        return y + 8;
    }

    /// <summary>Fonte do destinatário: reduz até 12pt para caber em uma linha; se ainda não couber,
    /// quebra em até 2 linhas.</summary>
    private (FonteDoc, List<string>) CaberNome(IPincelDoc p, string nome, double largura)
    {
        var fonte = FCliente;
        // An empty name returns no lines, so the block height in TopoPrimeira comes from the meta
        // column alone.
        if (nome.Length == 0) return (fonte, new());
        // FCliente is never below 12, so in practice the name shrinks in 0.5 steps down to 12pt.
        // If it is still too wide, it is split into at most two lines at that size.
        double minimo = Math.Min(12, fonte.Tamanho);
        while (fonte.Tamanho > minimo && p.Medir(nome, fonte) > largura)
            fonte = fonte with { Tamanho = fonte.Tamanho - 0.5 };
        return p.Medir(nome, fonte) <= largura ? (fonte, [nome]) : (fonte, CabecalhoDoc.Quebrar(p, nome, fonte, largura, 2));
    }

    /// <summary>Data legível para impressão: o formato longo (dddd, dd 'de' MMMM 'de' yyyy) vira dia da semana
    /// abreviado + data curta; outros textos voltam como estão.</summary>
    internal static string DataCurta(string data)
    {
        // Parsing uses the exact long pattern in the EstiloDoc.Br culture. Any text that does not
        // match is returned unchanged.
        if (!DateTime.TryParseExact(data, "dddd, dd 'de' MMMM 'de' yyyy", EstiloDoc.Br, System.Globalization.DateTimeStyles.None, out var d))
            return data;
        string dia = d.ToString("ddd", EstiloDoc.Br).TrimEnd('.');
        // The abbreviated weekday loses its trailing period and gets a capital first letter. The
        // length check avoids indexing an empty string.
        dia = dia.Length > 0 ? char.ToUpper(dia[0]) + dia[1..] : dia;
        return dia + ", " + d.ToString("dd/MM/yyyy", EstiloDoc.Br);
    }

    private double TopoContinuacao(IPincelDoc p, double y)
    {
        var fTitulo = new FonteDoc(9.5, negrito: true);
        var fSub = new FonteDoc(8, italico: true);
        double h = p.AlturaLinha(fTitulo);
        string tit = (Doc.Titulo + " " + Doc.Numero).Trim();
        // The title is capped at half the content width. The name starts 20pt after the title and
        // the "continuação" tag, and is drawn right-aligned only if more than 30pt remains.
        double wTitulo = Math.Min(p.Medir(tit, fTitulo), Conteudo * 0.5);
        double wSub = p.Medir("continuação", fSub);
        double xNome = Margem + wTitulo + wSub + 20;
        double wNome = Margem + Conteudo - xNome;
        p.Texto(CabecalhoDoc.Cortar(p, tit, fTitulo, wTitulo), fTitulo, EstiloDoc.Acento, Margem, y, wTitulo + 1);
        // The smaller italic tag is aligned to the bottom of the title line and raised by 1.
        p.Texto("continuação", fSub, EstiloDoc.Suave, Margem + wTitulo + 6, y + (h - p.AlturaLinha(fSub)) - 1, wSub + 2);
        if (wNome > 30)
            p.Texto(CabecalhoDoc.Cortar(p, Doc.Destinatario, fTitulo, wNome), fTitulo, EstiloDoc.Texto, xNome, y, wNome, AlinhaDoc.Direita);
        y += h + 5;
        p.Linha(Margem, y, Margem + Conteudo, y, EstiloDoc.Acento, 1.2);
        // The strip takes one title line plus 5, then the accent rule, then 8 more. Paginar
        // measures this to get the top of continuation pages.
        return y + 8;
    }

    /// <summary>Tabela com as linhas [inicio, fim) do documento.</summary>
    private double Tabela(IPincelDoc p, double y, int inicio, int fim)
    {
        // The header band is filled with the accent colour, with white titles cut to each cell's
        // inner width.
        p.Retangulo(Margem, y, Conteudo, AlturaCabTabela, EstiloDoc.Acento, null, 0.6);
        double x = Margem, bl = y + (AlturaCabTabela - p.AlturaLinha(FCabTabela)) / 2;
        foreach (var c in Doc.Colunas)
        {
            p.Texto(CabecalhoDoc.Cortar(p, c.Titulo, FCabTabela, c.Largura - Padding * 2), FCabTabela,
                EstiloDoc.Branco, x + Padding, bl, c.Largura - Padding * 2, c.Alinha);
            x += c.Largura;
        }
        y += AlturaCabTabela;
        // An empty document shows a placeholder row AlturaLinhaTabela + 6 high. Paginar adds the
        // same amount to the final block height.
        if (Doc.Linhas.Count == 0)
        {
            p.Texto("Nenhum item.", FTabela, EstiloDoc.Suave, Margem, y + 6, Conteudo, AlinhaDoc.Centro);
            y += AlturaLinhaTabela + 6;
            p.Linha(Margem, y, Margem + Conteudo, y, EstiloDoc.Borda, 0.8);
            return y;
        }
        // Shading alternates only across text rows and restarts after each group, so the first
        // item of a group is never shaded. Subtotals do not change the alternation.
        bool zebra = false;
        double hLinha = p.AlturaLinha(FTabela);
        for (int n = inicio; n < fim; n++)
        {
            var lin = Doc.Linhas[n];
            double h = AlturaLinha(lin);
            if (lin.Tipo == TipoLinhaDoc.Grupo)
            {
                p.Retangulo(Margem, y, Conteudo, h, EstiloDoc.AcentoClaro, null, 0.6);
                p.Texto(CabecalhoDoc.Cortar(p, lin.Texto, FGrupo, Conteudo - Padding * 2), FGrupo, EstiloDoc.Acento,
                    Margem + Padding, y + (h - p.AlturaLinha(FGrupo)) / 2, Conteudo - Padding * 2);
                zebra = false;
                y += h;
            }
            else if (lin.Tipo == TipoLinhaDoc.Subtotal)
            {
                var fSub = new FonteDoc(FTabela.Tamanho, negrito: true);
                double blS = y + (h - p.AlturaLinha(fSub)) / 2;
                // The subtotal label is right-aligned across all columns except the last, and the
                // value is right-aligned inside the last column.
                double wVal = Doc.Colunas[^1].Largura;
                p.Linha(Margem, y, Margem + Conteudo, y, EstiloDoc.Borda, 0.6);
                p.Texto(lin.Texto, fSub, EstiloDoc.Suave, Margem + Padding, blS, Conteudo - wVal - Padding * 2, AlinhaDoc.Direita);
                p.Texto(lin.Valor, fSub, EstiloDoc.Texto, Margem + Conteudo - wVal + Padding, blS, wVal - Padding * 2, AlinhaDoc.Direita);
                y += h;
            }
            else
            {
                if (zebra) p.Retangulo(Margem, y, Conteudo, h, EstiloDoc.Zebra, null, 0.6);
                zebra = !zebra;
                x = Margem;
                double blV = y + (h - hLinha) / 2;
                for (int i = 0; i < Doc.Colunas.Count && i < lin.Valores.Length; i++)
                {
                    var c = Doc.Colunas[i];
                    double larg = c.Largura - Padding * 2;
                    // For a wrapped flex cell, the stored lines are centred vertically as a block,
                    // and each part still goes through Cortar.
                    if (i == ColunaQuebra && Quebras.TryGetValue(lin, out var partes))
                    {
                        double topo = y + (h - partes.Count * hLinha) / 2;
                        foreach (var parte in partes)
                        {
                            p.Texto(CabecalhoDoc.Cortar(p, parte, FTabela, larg), FTabela, EstiloDoc.Texto, x + Padding, topo, larg, c.Alinha);
                            topo += hLinha;
                        }
                    }
                    else p.Texto(CabecalhoDoc.Cortar(p, lin.Valores[i], FTabela, larg), FTabela, EstiloDoc.Texto, x + Padding, blV, larg, c.Alinha);
                    x += c.Largura;
                }
                y += h;
            }
        }
        p.Linha(Margem, y, Margem + Conteudo, y, EstiloDoc.Borda, 0.8);
        return y;
    }

    /// <summary>Totais à direita + caixas de resumo quebrando de linha, e a caixa PAGO quando o documento está pago.</summary>
    private double Final(IPincelDoc p, double y)
    {
        y += 8;
        double yTot = y;
        // The totals column is at most 205 wide or 55% of the content, and sits against the right
        // margin. Highlighted totals get a filled box, white text and +10 instead of +6 height,
        // and no separator line.
        double wTot = Math.Min(205, Conteudo * 0.55), xTot = Margem + Conteudo - wTot;
        double yCol = y;
        foreach (var t in Doc.Totais)
        {
            var fT = t.Destaque ? FTotalDestaque : FTotal;
            double h = p.AlturaLinha(fT) + (t.Destaque ? 10 : 6);
            double yL = yCol + (h - p.AlturaLinha(fT)) / 2;
            if (t.Destaque)
                p.Retangulo(xTot, yCol, wTot, h, EstiloDoc.Acento, null, 0.6);
            var corRot = t.Destaque ? EstiloDoc.Branco : EstiloDoc.Suave;
            var corVal = t.Destaque ? EstiloDoc.Branco : EstiloDoc.Texto;
            p.Texto(t.Rotulo, fT, corRot, xTot + 8, yL, wTot - 16, AlinhaDoc.Esquerda);
            p.Texto(t.Valor, fT, corVal, xTot + 8, yL, wTot - 16, AlinhaDoc.Direita);
            yCol += h;
            if (!t.Destaque)
                p.Linha(xTot, yCol, xTot + wTot, yCol, EstiloDoc.Borda, 0.5);
        }
        // A paid document gets an extra SITUAÇÃO/PAGO box, drawn in green with a thicker border.
        var itens = Doc.Resumo.ToList();
        if (Doc.Pago)
            itens.Add(("SITUAÇÃO", "PAGO"));
        // wCaixa is the right-edge limit for the boxes, not a width. It is 10 left of the totals
        // column, or the right margin when there are no totals.
        double pxCaixa = Margem, wCaixa = Doc.Totais.Count > 0 ? xTot - 10 : Margem + Conteudo;
        double pyCaixa = y;
        // Altura de uma caixa: rótulo + valor em 11pt + folga acima e abaixo.
        var fVal = new FonteDoc(11, negrito: true);
        // Box height is 6 + label line + 11pt bold value line + 5.
        double hRot = p.AlturaLinha(FRotulo), hCaixa = 6 + hRot + p.AlturaLinha(fVal) + 5;
        double yEsq = y;
        foreach (var (its, val) in itens)
        {
            bool pago = Doc.Pago && its == "SITUAÇÃO";
            double wItem = Math.Max(p.Medir(its, FRotulo), p.Medir(val, fVal)) + Padding * 4;
            // A box that would pass the limit wraps to a new row 6 lower, unless it is already
            // first in its row. This means a single very wide box can overflow.
            if (pxCaixa + wItem > wCaixa && pxCaixa > Margem)
            { pxCaixa = Margem; pyCaixa += hCaixa + 6; }
            var corVal = pago ? EstiloDoc.Verde : EstiloDoc.Texto;
            var corBorda = pago ? EstiloDoc.Verde : EstiloDoc.Borda;
            p.Retangulo(pxCaixa, pyCaixa, wItem, hCaixa, null, corBorda, pago ? 1.2 : 0.8);
            p.Texto(its, FRotulo, pago ? EstiloDoc.Verde : EstiloDoc.Suave, pxCaixa, pyCaixa + 6, wItem, AlinhaDoc.Centro);
            p.Texto(val, fVal, corVal, pxCaixa, pyCaixa + 6 + hRot, wItem, AlinhaDoc.Centro);
            pxCaixa += wItem + 6;
            yEsq = pyCaixa + hCaixa;
        }
        // Drawing continues below whichever is lower, the totals column or the summary boxes.
        y = Math.Max(Math.Max(yCol, yEsq), yTot);
        y = CaixaObs(p, y);
        // Carriage returns are removed and the text is split on line feeds. Each line is centred
        // and cut to the content width, and blank inner lines still take a line's height.
        string msg = ConfigDoc.Atual.MsgInferior.Replace("\r", "").Trim();
        if (msg.Length > 0)
        {
            y += 10;
            double hM = p.AlturaLinha(FMsg);
            foreach (string ln in msg.Split('\n', StringSplitOptions.None))
            {
                p.Texto(CabecalhoDoc.Cortar(p, ln.Trim(), FMsg, Conteudo), FMsg, EstiloDoc.Suave, Margem, y, Conteudo, AlinhaDoc.Centro);
                y += hM;
            }
        }
        return y;
    }

    /// <summary>Obs em caixa própria, com recuo interno de 8 em cada lado; o texto quebra em várias
    /// linhas e empurra o que vem abaixo.</summary>
    private double CaixaObs(IPincelDoc p, double y)
    {
        // With no obs, nothing is drawn and y is returned unchanged.
        if (Doc.Obs.Count == 0) return y;
        double h = p.AlturaLinha(FCabTabela), hLinha = p.AlturaLinha(FTabela) + 2;
        double maisLargura = Conteudo - 16;   // padding horizontal duplo
        y += 12;
        double yCaixa = y, yTexto = yCaixa + 8 + h + 2;
        foreach (var o in Doc.Obs)
        {
            // Each obs is prefixed with its Data and three spaces when Data is not empty.
            string texto = o.Data.Length > 0 ? o.Data + "   " + o.Texto : o.Texto;
            foreach (var ln in CabecalhoDoc.Quebrar(p, texto, FTabela, maisLargura, 99))   // 99 = sem corte: são linhas da obs
            {
                p.Texto(ln, FTabela, EstiloDoc.Texto, Margem + 8, yTexto, maisLargura);
                yTexto += hLinha;
            }
        }
        double altura = yTexto + 8 - yCaixa;
        // The border is drawn after the text so its height can enclose every wrapped line plus 8
        // at the bottom.
        p.Retangulo(Margem, yCaixa, Conteudo, altura, null, EstiloDoc.Borda, 0.8);
        p.Texto("OBS", FCabTabela, EstiloDoc.Acento, Margem + 8, yCaixa + 8, maisLargura);
        return yCaixa + altura;
    }

    private void Rodape(IPincelDoc p, double alturaPagina, int pagina, int total)
    {
        // The footer rule sits 6 below the top of the reserved band, and the text sits 4 below the
        // rule. The band is split into three equal thirds.
        double y = alturaPagina - AlturaRodape + 6;
        double hRod = p.AlturaLinha(FRodape);
        p.Linha(Margem, y, Margem + Conteudo, y, EstiloDoc.Borda, 0.6);
        y += 4;
        // The timestamp is taken at drawing time, in the EstiloDoc.Br culture.
        string emissao = "Emitido em " + DateTime.Now.ToString("dd/MM/yyyy 'às' HH:mm", EstiloDoc.Br);
        p.Texto(emissao, FRodape, EstiloDoc.Suave, Margem, y, Conteudo / 3, AlinhaDoc.Esquerda);
        if (Doc.Assinatura)
            p.Texto("Sistema de Vendas  •  (11) 5555-0100", FRodape, EstiloDoc.Suave, Margem + Conteudo / 3, y, Conteudo / 3, AlinhaDoc.Centro);
        // The page count is shown only when a positive total is given.
        if (total > 0)
            p.Texto($"Página {pagina} de {total}", FRodape, EstiloDoc.Suave, Margem + 2 * Conteudo / 3, y, Conteudo / 3, AlinhaDoc.Direita);
    }

    /// <summary>Página da paginação: intervalo de linhas [Inicio,Fim) + se é a primeira/última.</summary>
    public sealed record Pagina(int Inicio, int Fim, bool Primeira, bool Ultima);

    /// <summary>Divide as linhas em páginas: um grupo não fica sozinho no fim da página, um subtotal não
    /// abre página nova sozinho e o bloco final não cai sozinho no fim.</summary>
    public List<Pagina> Paginar(IPincelDoc medidor, double alturaPagina)
    {
        // The first-page top, the continuation top and the final block are run through the
        // PincelMedidor to get their heights. The final block is measured from y = 0, so its
        // height is its own.
        var p = new PincelMedidor(medidor);
        Preparar(p);
        double margemTopo = TopoPrimeira(p, Margem);
        double margemContinua = TopoContinuacao(p, Margem);
        double alturaFim = Final(p, 0);
        double[] altL = Doc.Linhas.Select(AlturaLinha).ToArray();
        int N = altL.Length;
        // An empty document adds the table's placeholder row to the final block, which is where it
        // is drawn.
        if (N == 0) alturaFim += AlturaLinhaTabela + 6;
        var paginas = new List<Pagina>();
        int inicio = 0;
        bool primeira = true;
        while (true)
        {
            double topo = primeira ? margemTopo : margemContinua;
            // Room for rows is the page height minus the footer band, the top area, the table
            // header and 4.
            double espaco = alturaPagina - AlturaRodape - topo - AlturaCabTabela - 4;
            int fim = inicio;
            double alt = 0;
            while (fim < N && alt + altL[fim] <= espaco) { alt += altL[fim]; fim++; }
            // If not even one row fits, it is placed on the page anyway. This guarantees progress
            // and prevents an endless loop.
            if (fim == inicio && fim < N) { alt += altL[fim]; fim++; }   // linha maior que a página
            bool ultima;
            while (true)
            {
                int fimAntes = fim;
                if (fim < N && fim - inicio > 1 && Doc.Linhas[fim - 1].Tipo == TipoLinhaDoc.Grupo)
                { fim--; alt -= altL[fim]; }
                if (fim < N && fim - inicio > 1 && Doc.Linhas[fim].Tipo == TipoLinhaDoc.Subtotal)
                { fim--; alt -= altL[fim]; }
                ultima = fim == N;
                if (ultima && alt + alturaFim > espaco && fim - inicio > 1)
                { fim--; alt -= altL[fim]; ultima = false; }   // rodapé em página nova
                if (fim == fimAntes) break;                     // sem mudança → para
            }
            // If the remaining rows still leave no room for the final block, the page is not
            // marked last. The next pass then starts at N, gets no rows, and becomes the last page
            // holding only the final block. An empty document is a single last page.
            if (ultima && alt + alturaFim > espaco && N > 0 && inicio < N) ultima = false;  // saldo em página nova
            paginas.Add(new Pagina(inicio, fim, primeira, ultima));
            // The loop also stops after 20000 pages.
            if (ultima || paginas.Count > 20000) break;   // 20000 = sanity
            inicio = fim;
            primeira = false;
        }
        return paginas;
    }

    /// <summary>Altura para papel contínuo: mede o documento inteiro como uma única página.</summary>
    public double AlturaContinua(IPincelDoc medidor)
    {
        var p = new PincelMedidor(medidor);
        Preparar(p);
        double y = TopoPrimeira(p, Margem);
        y = Tabela(p, y, 0, Doc.Linhas.Count);
        y = Final(p, y);
        // Adds 14 plus the footer band below the final block.
        return y + 14 + AlturaRodape;
    }

    public void DesenharPagina(IPincelDoc p, Pagina pg, double alturaPagina, int numero, int total)
    {
        Preparar(p);
        double y = pg.Primeira ? TopoPrimeira(p, Margem) : TopoContinuacao(p, Margem);
        // The table is drawn when the page has rows, or on the first page so that an empty
        // document still shows its placeholder row. A page with only the final block gets no table
        // header.
        if (pg.Fim > pg.Inicio || pg.Primeira) y = Tabela(p, y, pg.Inicio, pg.Fim);
        if (pg.Ultima) Final(p, y);
        Rodape(p, alturaPagina, numero, total);
    }
}
