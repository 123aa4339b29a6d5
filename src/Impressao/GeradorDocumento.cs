using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Collections.Concurrent;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Mg = System.Drawing.Graphics;

namespace BrinoNor.Impressao;

/// <summary>Geração dos documentos de impressão em página A5 retrato (420×595 pt), em PDF ou em bitmap.</summary>
internal static class GeradorDocumento {
    public const double LarguraA5 = 420, AlturaA5 = 595;

    public static void AdicionarPdf(PdfDocument pdf, DocumentoImpressao doc) {
        var layout = new LayoutDoc(doc, LarguraA5);
        // Mede e pagina num contexto de medição...
        List<LayoutDoc.Pagina> paginas;
        // Paginate in a measuring context first so the total page count is known before any PDF
        // page is added. Each page then gets its "i of total" numbering.
        using (var meas = XGraphics.CreateMeasureContext(new XSize(LarguraA5, AlturaA5), XGraphicsUnit.Point, XPageDirection.Downwards)) paginas = layout.Paginar(new PincelPdf(meas), AlturaA5);
        // ...e desenha cada página numa página A5 do PDF.
        for (int i = 0; i < paginas.Count; i++) {
            // Every page is forced to A5. DesenharPagina receives the page's real height, which
            // should equal AlturaA5.
            var page = pdf.AddPage();
            page.Size = PageSize.A5;
            using var g = XGraphics.FromPdfPage(page);
            layout.DesenharPagina(new PincelPdf(g), paginas[i], page.Height.Point, i + 1, paginas.Count);
        }
    }

    /// <summary>Imagem do documento inteiro numa só página contínua.
    /// Sem <paramref name="escalaFixa"/>, a escala (até 4) é reduzida até a altura caber em 16000 px, nunca abaixo de 1.</summary>
    public static Bitmap GerarFoto(DocumentoImpressao doc, double? escalaFixa = null) {
        // First measure at the maximum scale of 4. Text metrics depend on resolution, so the final
        // height is measured at the scale that will actually be drawn.
        double escala = escalaFixa ?? 4d;
        double altura = MedirFoto(doc, escala);
        if (escalaFixa == null) {
            // The scale is chosen so the bitmap is about 16000 px tall. For example, 8000 pt of
            // content gives scale 2 and 16000 px. Below 4000 pt the scale stays at 4; above 16000
            // pt it stays at 1, and the bitmap then exceeds 16000 px.
            escala = Math.Clamp(16000d / altura, 1d, 4d);
            // Remeasure only when the scale changed. The height measured at scale 4 stays valid at
            // 4.
            if (escala < 4) altura = MedirFoto(doc, escala);
        }
        float dpi = (float)(72 * escala);
        var layout = new LayoutDoc(doc, LarguraA5);
        // Pixel size is points times scale, rounded up so the last row of content is not cut off.
        var bmp = new Bitmap((int)Math.Ceiling(LarguraA5 * escala), (int)Math.Ceiling(altura * escala), PixelFormat.Format24bppRgb);
        bmp.SetResolution(dpi, dpi);
        using (var g = Mg.FromImage(bmp)) {
            g.Clear(Color.White);
            using var p = new PincelGdi(g);
            // A single page covers every line, with both flags set, and the continuous height is
            // used as the page height.
            layout.DesenharPagina(p, new LayoutDoc.Pagina(0, doc.Linhas.Count, true, true), altura, 1, 0);
        }
        return bmp;
    }

    /// <summary>Altura contínua do documento, medida numa superfície de 1×1 na resolução da escala.</summary>
    private static double MedirFoto(DocumentoImpressao doc, double escala) {
        using var bmp = new Bitmap(1, 1);
        // Measuring needs the same DPI as the final bitmap, or the measured heights would differ
        // from the drawn ones.
        bmp.SetResolution((float)(72 * escala), (float)(72 * escala));
        using var g = Mg.FromImage(bmp);
        using var p = new PincelGdi(g);
        return new LayoutDoc(doc, LarguraA5).AlturaContinua(p);
    }

    /// <summary>Prévia do cabeçalho (logo + dados) na largura dada, com margem de 10 pt.</summary>
    public static Bitmap PreviaCabecalho(double larguraPt, double escala) {
        double alturaPt;
        using (var tela = new Bitmap(1, 1)) {
            tela.SetResolution((float)(72 * escala), (float)(72 * escala));
            using var gTela = Mg.FromImage(tela);
            using var pTela = new PincelGdi(gTela);
            // A measuring pass gives the header height before the bitmap is sized. The extra 10 pt
            // is the bottom margin, matching the 10 pt top and side margins.
            alturaPt = CabecalhoDoc.Desenhar(new PincelMedidor(pTela), 10, larguraPt - 20, 10) + 10;
        }
        var bmp = new Bitmap((int)Math.Ceiling(larguraPt * escala), (int)Math.Ceiling(alturaPt * escala), PixelFormat.Format24bppRgb);
        bmp.SetResolution((float)(72 * escala), (float)(72 * escala));
        using var g = Mg.FromImage(bmp);
        g.Clear(Color.White);
        using var p = new PincelGdi(g);
        CabecalhoDoc.Desenhar(p, 10, larguraPt - 20, 10);
        return bmp;
    }

    /// <summary>Desenha o cabeçalho no Graphics e devolve sua altura em pixels do dispositivo.</summary>
    public static int CabecalhoGdi(Mg g, double larguraPx) {
        // PincelGdi changes PageUnit and quality modes on the caller's Graphics. Saving and
        // restoring leaves it as the caller had it.
        var estado = g.Save();
        try {
            // 72/DpiX turns device pixels into points.
            double pxPorPonto = 72d / g.DpiX;
            using var p = new PincelGdi(g);
            double larguraPt = larguraPx * pxPorPonto;
            // Side margin is 4.8% of the width, rounded to whole points. For example, 420 pt gives
            // a 20 pt margin.
            double margemPt = Math.Round(larguraPt * 0.048);
            // The header height comes back in points. Multiplying by DpiY/72 converts it to device
            // pixels, rounded up.
            return (int)Math.Ceiling(CabecalhoDoc.Desenhar(p, margemPt, larguraPt - 2 * margemPt, 8) * g.DpiY / 72);
        } finally { g.Restore(estado); }
    }

    /// <summary>Desenha o cabeçalho na página do PDF e devolve sua altura.</summary>
    public static int CabecalhoPdf(PdfPage page, XGraphics g) {
        // Uses the same 4.8% margin rule as CabecalhoGdi, applied to the page width in points.
        double largura = page.Width.Point, margem = Math.Round(largura * 0.048);
        return (int)Math.Ceiling(CabecalhoDoc.Desenhar(new PincelPdf(g), margem, largura - 2 * margem, 14));
    }
}
