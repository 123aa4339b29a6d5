using System.Drawing.Drawing2D;
using System.Drawing.Printing;

namespace BrinoNor.Impressao;

// Roteiro de impressão de um ou vários pedidos/ordens: monta um documento por linha da consulta
// e manda cada página para um PrintDocument (impressão direta ou pré-visualização).
internal sealed class ImpressaoDocumentos
{
    public string ListPedidos = "";
    public string ListIdProd = "";
    public TipoRelatorioImpressao Tipo;
    public bool Venda = true;
    public bool Paisagem;
    public bool Termica = true;                           // decide qual layout/impressora usar
    public PaperSize Papel;                               // papel escolhido na tela (null = padrão da impressora)
    public string Impressora = "";                        // impressora escolhida na tela (vazio = a do config)
    public Func<bool> Cancelado = () => false;            // lido entre páginas: para sem retomar
    public bool Visualizar;                               // mostra o Print Preview em vez de gerar a impressão
    public Control? Tela;                                 // dono do preview (o PrintPreviewDialog abre modal nele via Invoke)
    public Action<string, int>? Andamento;                // texto e % (0-100) para o diálogo de progresso
    public List<DocumentoImpressao>? DocumentosProntos;   // documentos já montados: vão direto para a impressão

    private int IndiceDoc;
    private int IndicePagina;
    private LayoutDoc Normal;
    private LayoutTermico Termico;

    private readonly List<DocumentoImpressao> Docs = new List<DocumentoImpressao>();
    private List<LayoutDoc.Pagina> PaginasNormal = new List<LayoutDoc.Pagina>();
    private List<LayoutTermico.Pagina> PaginasTermico = new List<LayoutTermico.Pagina>();

    public void Executar()
    {
        if (DocumentosProntos != null)
        {
            Docs.AddRange(DocumentosProntos);             // documentos já montados: segue para o preview/impressão
            Imprimir();
            return;
        }

        var rel = new RelatoriosImpressao(ListPedidos, ListIdProd, Venda);
        var dt = rel.Clientes(Tipo);
        if (dt == null) return;
        if (dt.Rows.Count == 0)
        {
            Global.Aviso("Nenhum pedido encontrado para imprimir.");
            return;
        }

        string relErro = "";
        int total = dt.Rows.Count;
        // The rows are walked from the last to the first, so Docs ends up in reverse query order
        // and prints that way; the progress counter still counts up, 1 of N to N of N.
        for (int i = total - 1; i >= 0; i--)              // do último para o primeiro
        {
            if (Cancelado()) return;
            // Integer percentage: with 3 rows it reports 33, 66, 100; total is never zero here
            // because the empty table returned above.
            Andamento?.Invoke($"PREPARANDO {total - i} DE {total}", (total - i) * 100 / total);

            try
            {
                // A null document is not fatal: its reason is appended to the error text and the
                // loop goes on with the next customer.
                var doc = rel.Montar(Tipo, dt.Rows[i], out var erroPar);
                if (doc == null)
                {
                    relErro += erroPar;
                    continue;
                }
                Docs.Add(doc);
            }
            catch (Exception e)
            {
                // An exception while building one customer's document is reported with that
                // customer's IdCli and Ape, and the other documents are still printed.
                relErro += $"{dt.Rows[i]["IdCli"]} {dt.Rows[i]["Ape"]}: {e.Message}\n";
            }
        }

        // Errors are shown all together before printing starts, and printing still happens for the
        // documents that were built.
        if (relErro.Length > 0) Global.Aviso(relErro);
        Imprimir();
    }

    private void Imprimir()
    {
        // Nothing is printed when no document was built or the user cancelled during preparation.
        if (Docs.Count == 0 || Cancelado()) return;

        using var pd = new PrintDocument();
        // A single document is named by its title and number; several documents use only the first
        // title.
        pd.DocumentName = Docs.Count == 1 ? $"{Docs[0].Titulo} {Docs[0].Numero}".Trim() : Docs[0].Titulo;
        string impr = Impressora.Length > 0 ? Impressora : (Termica ? ConfigImpr.ImprTermica.NomeImpressora : ConfigImpr.ImprNormal.NomeImpressora);
        if (impr.Length > 0) pd.PrinterSettings.PrinterName = impr;

        // A matching standard size reported by the driver is preferred over the PaperSize chosen
        // on screen, so the driver's own paper is used when it knows the name.
        if (Papel != null && Papel.Width > 0 && Papel.Height > 0)
        {
            PaperSize? opPapel = null;
            try
            {
                opPapel = pd.PrinterSettings.PaperSizes.Cast<PaperSize>()
                    .FirstOrDefault(s => s.Kind != PaperKind.Custom && s.Kind.ToString() == Papel.PaperName);
            }
            catch
            {
            }              // driver sem PaperSizes: usa o escolhido na tela
            pd.DefaultPageSettings.PaperSize = opPapel ?? Papel;
        }
        if (Paisagem) pd.DefaultPageSettings.Landscape = true;

        // The indexes are reset on every BeginPrint because the preview dialog can print the same
        // PrintDocument again and has to restart from the first page.
        pd.BeginPrint += (_, _) =>
        {
            IndiceDoc = 0;
            IndicePagina = 0;
        };
        pd.PrintPage += PrintPage;

        try
        {
            if (!Visualizar || Tela == null || Tela.IsDisposed)
            {
                pd.Print();
            }
            else
            {
                // o preview abre modal no dono da tela (a partir do thread de fundo via Invoke)
                Tela.Invoke(new MethodInvoker(() =>
                {
                    using var pv = new PrintPreviewDialog { Document = pd, WindowState = FormWindowState.Maximized, UseAntiAlias = true };
                    pv.ShowDialog();
                }));
            }
        }
        catch (Exception e)
        {
            Global.Aviso("Não foi possivel uma comunicação com a impressora " + pd.PrinterSettings.PrinterName + "\n\n" + e.Message);
        }
    }

    // Área útil em pontos: a impressora térmica imprime até a borda física (sem margem extra);
    // a impressora normal garante uma margem mínima de 20 (centésimos de polegada) em cada lado.
    private static (double X, double Y, double Larg, double Alt) AreaUtil(PrintPageEventArgs e, bool termica)
    {
        RectangleF pa = e.PageSettings.PrintableArea;
        var pat = e.PageBounds;
        float w = pa.Width, h = pa.Height;
        // When the driver reports no printable area, the whole page is used instead.
        if (w <= 0 || h <= 0) { w = pat.Width; h = pat.Height; }

        // a área imprimível segue o sentido da página
        if ((pat.Width > pat.Height) != (w > h)) (w, h) = (h, w);

        var (hx, hy) = Margem(e);                 // margens duras conforme o sentido da área
        // The area is capped so that it never passes the page edge once the hard margin is taken
        // away.
        w = Math.Min(w, pat.Width - hx);
        h = Math.Min(h, pat.Height - hy);

        float x0 = 0, y0 = 0, dx = 0, dy = 0;
        if (!termica)
        {
            x0 = Math.Max(0, 20 - hx);
            y0 = Math.Max(0, 20 - hy);
            dx = Math.Max(0, 20 - (pat.Width - hx - w));
            dy = Math.Max(0, 20 - (pat.Height - hy - h));
        }
        // Hundredths of an inch become points by multiplying by 0.72; a width of 850 gives 612 pt.
        // The width and height never go below 100 hundredths.
        return (x0 * 0.72, y0 * 0.72, Math.Max(100, w - x0 - dx) * 0.72, Math.Max(100, h - y0 - dy) * 0.72);
    }

    // Margem dura da impressora, trocada entre X e Y quando a página está deitada e a área
    // imprimível não.
    private static (float X, float Y) Margem(PrintPageEventArgs e)
    {
        RectangleF pa = e.PageSettings.PrintableArea;
        bool trocou = e.PageBounds.Width > e.PageBounds.Height && pa.Width < pa.Height;
        // margem dura nunca é negativa
        float hx = Math.Max(0, trocou ? e.PageSettings.HardMarginY : e.PageSettings.HardMarginX);
        float hy = Math.Max(0, trocou ? e.PageSettings.HardMarginX : e.PageSettings.HardMarginY);
        return (hx, hy);
    }

    private void PrintPage(object? sender, PrintPageEventArgs e)
    {
		// Without a Graphics nothing is drawn, and HasMorePages stays false, so the job ends.
		if (e.Graphics == null) return;

        if (Cancelado() || IndiceDoc >= Docs.Count)
        {
            e.Cancel = true;
            return;
        }

        var g = e.Graphics;
        // Only the preview controller starts drawing at the physical page corner; a real printer
        // already starts at its hard margin.
        bool paisagemTela = sender is PrintDocument { PrintController.IsPreview: true };
        // ConfigDoc.Previa is global state: it is set only for this page and put back in the
        // finally block, even when drawing throws.
        var cfgOrig = ConfigDoc.Previa;
        var estado = g.Save();

        try
        {
            ConfigDoc.Previa = Termica ? ConfigImpr.ImprTermica : null;
            var (X, Y, larg, alt) = AreaUtil(e, Termica);

            using var pincel = new PincelGdi(g);
            IPincelDoc canal = new PincelEconomico(pincel, Termica);

            if (paisagemTela)
            {
                // na pré-visualização o desenho começa no canto da página: desloca pela margem dura
                float hx, hy;
                (hx, hy) = Margem(e);
                g.TranslateTransform(hx * 0.72f, hy * 0.72f);
            }
            if (X > 0 || Y > 0) g.TranslateTransform((float)X, (float)Y);

            var doc = Docs[IndiceDoc];

            // Layout and pagination happen once per document, on its first page; the later pages
            // reuse PaginasTermico or PaginasNormal.
            if (IndicePagina == 0)
            {
                Andamento?.Invoke($"IMPRIMINDO {IndiceDoc + 1} DE {Docs.Count}", (IndiceDoc + 1) * 100 / Docs.Count);
                if (Termica)
                {
                    Termico = new LayoutTermico(doc, larg);
                    PaginasTermico = Termico.Paginar(canal, alt, ConfigImpr.ImprTermica.MaxProdTermica);
                }
                else
                {
                    Normal = new LayoutDoc(doc, larg);
                    PaginasNormal = Normal.Paginar(canal, alt);
                }
            }

            int totPag;
            if (Termica)
            {
                totPag = PaginasTermico.Count;
                Termico.DesenharPagina(canal, PaginasTermico[IndicePagina], IndicePagina + 1, totPag);
            }
            else
            {
                totPag = PaginasNormal.Count;
                Normal.DesenharPagina(canal, PaginasNormal[IndicePagina], alt, IndicePagina + 1, totPag);
            }

            IndicePagina++;
            // After the last page of a document, the next PrintPage call starts the next document
            // on page 0.
            if (IndicePagina >= totPag)
            {
                IndiceDoc++;
                IndicePagina = 0;
            }
            e.HasMorePages = IndiceDoc < Docs.Count;
        }
        finally
        {
            g.Restore(estado);
            ConfigDoc.Previa = cfgOrig;
        }
    }

    // Imagem (bitmap colorido) do cupom térmico contínuo, na altura total do conteúdo.
    public static Bitmap PreviaCupom(DocumentoImpressao doc, double larguraPt, double escala)
    {
        double alt;
        using (var bmpAlt = new Bitmap(1, 1))
        {
            bmpAlt.SetResolution((float)(72 * escala), (float)(72 * escala));
            using var gAlt = Graphics.FromImage(bmpAlt);
            using var pincelAlt = new PincelGdi(gAlt);
            // The first bitmap only measures: a 1x1 surface at the same resolution gives the
            // content height, plus 6 pt of top space.
            alt = new LayoutTermico(doc, larguraPt).AlturaContinua(new PincelEconomico(pincelAlt, true)) + 6;
        }
        var bmp = new Bitmap((int)Math.Ceiling(larguraPt * escala), (int)Math.Ceiling(alt * escala), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
        bmp.SetResolution((float)(72 * escala), (float)(72 * escala));
        using var g = Graphics.FromImage(bmp);
        g.Clear(Color.White);
        using var pincel = new PincelGdi(g);
        // This moves the drawing down by the same 6 pt that was added to the measured height.
        g.TranslateTransform(0, 6);
        new LayoutTermico(doc, larguraPt).DesenharContinuo(new PincelEconomico(pincel, true));
        return bmp;
    }
}
