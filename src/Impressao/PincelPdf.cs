/*
 * Implements IPincelDoc on a PdfSharp XGraphics, where coordinates are in points. The same class
 * serves both a measuring context and real PDF pages, so measurement and drawing use identical
 * fonts. Fonts are cached per FonteDoc for the life of the instance. The logo comes from the PDF
 * copy held by LogoCache.
 */
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace BrinoNor.Impressao;

internal sealed class PincelPdf : IPincelDoc {
    private readonly XGraphics g;
    private readonly Dictionary<FonteDoc, XFont> Fontes = new();

    public PincelPdf(XGraphics g) { this.g = g; }

    private XFont Fonte(FonteDoc f) {
        if (Fontes.TryGetValue(f, out var x)) return x;
        // The bold and italic flags map to the four Arial styles, with BoldItalic used when both
        // are set.
        return Fontes[f] = new XFont("Arial", f.Tamanho, f.Negrito ? (f.Italico ? XFontStyleEx.BoldItalic : XFontStyleEx.Bold) : (f.Italico ? XFontStyleEx.Italic : XFontStyleEx.Regular));
    }

    /// <summary>
    /// The alpha channel is carried over, so partly transparent colours stay transparent in the
    /// PDF.
    /// </summary>
    private static XColor Cor(System.Drawing.Color c) => XColor.FromArgb(c.A, c.R, c.G, c.B);

    public double Medir(string texto, FonteDoc fonte) => texto.Length == 0 ? 0 : g.MeasureString(texto, Fonte(fonte)).Width;

    public double AlturaLinha(FonteDoc fonte) => Fonte(fonte).GetHeight();

    public void Texto(string texto, FonteDoc fonte, System.Drawing.Color cor, double x, double y, double largura, AlinhaDoc alinha) {
        if (texto.Length == 0) return;
        var fmt = new XStringFormat { Alignment = alinha switch { AlinhaDoc.Centro => XStringAlignment.Center, AlinhaDoc.Direita => XStringAlignment.Far, _ => XStringAlignment.Near }, LineAlignment = XLineAlignment.Near };
        // The box is one line high and aligned to the top, and its width is at least 1, so a zero
        // or negative width still leaves room for alignment.
        g.DrawString(texto, Fonte(fonte), new XSolidBrush(Cor(cor)), new XRect(x, y, Math.Max(1, largura), AlturaLinha(fonte)), fmt);
    }

    public void Retangulo(double x, double y, double largura, double altura, System.Drawing.Color? fundo, System.Drawing.Color? borda = null, double espessura = 0.6) {
        var pen = borda is System.Drawing.Color b ? new XPen(Cor(b), espessura) : null;
        var brush = fundo is System.Drawing.Color f ? new XSolidBrush(Cor(f)) : null;
        // The overload is chosen by which colours are given: both give fill plus border, one gives
        // only that part, and none draws nothing.
        if (pen != null && brush != null) g.DrawRectangle(pen, brush, x, y, largura, altura);
        else if (brush != null) g.DrawRectangle(brush, x, y, largura, altura);
        else if (pen != null) g.DrawRectangle(pen, x, y, largura, altura);
    }

    public void Linha(double x1, double y1, double x2, double y2, System.Drawing.Color cor, double espessura) => g.DrawLine(new XPen(Cor(cor), espessura), x1, y1, x2, y2);

    public LogoDoc? Logo(string caminho) => LogoCache.ParaPdf(caminho);

    public void Imagem(LogoDoc logo, double x, double y, double largura, double altura) => LogoCache.DesenharPdf(g, logo, x, y, largura, altura);
}
