using System.Drawing;
using System.Drawing.Drawing2D;

using G = System.Drawing.Graphics;

namespace BrinoNor.Impressao;

internal sealed class PincelGdi : IPincelDoc, IDisposable {
    private readonly G G;
    private readonly StringFormat Medidor;
    private readonly Dictionary<FonteDoc, Font> Fontes = new();
    internal static readonly bool Mono = Type.GetType("Mono.Runtime") != null;
    private readonly SizeF Escala;

    public PincelGdi(G g) {
        G = g;
        // Um ponto do documento é uma unidade do Graphics.
        G.PageUnit = GraphicsUnit.Point;
        if (Mono) Escala = EscalaTexto(G);
        G.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        G.SmoothingMode = SmoothingMode.HighQuality;
        G.PixelOffsetMode = PixelOffsetMode.HighQuality;
        G.InterpolationMode = InterpolationMode.HighQualityBicubic;
        G.CompositingQuality = CompositingQuality.HighQuality;
        // GenericTypographic leaves out GDI+'s default padding, so measured widths match drawn
        // widths. It is cloned because the shared instance must not be changed.
        Medidor = (StringFormat)StringFormat.GenericTypographic.Clone();
        // Trailing spaces are counted, and text is never wrapped or clipped, so the measured width
        // is the single-line width.
        Medidor.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
    }

    /// <summary>
    /// libgdiplus (Mono) places text in device units whatever the PageUnit, and sizes a World font
    /// in them: a bitmap's pixels, or the points of the print surface (the one with no bounds). This
    /// is how many of them make a page unit: a point, or a Display unit (a bitmap's pixel, or 1/100
    /// inch on the print surface).
    /// </summary>
    internal static SizeF EscalaTexto(G g) {
        var tela = g.PageUnit == GraphicsUnit.Display;
        if (g.VisibleClipBounds.IsEmpty) return tela ? new SizeF(.72f, .72f) : new SizeF(1, 1);
        return tela ? new SizeF(1, 1) : new SizeF(g.DpiX / 72, g.DpiY / 72);
    }

    private Font Fonte(FonteDoc f) {
        if (Fontes.TryGetValue(f, out var x)) return x;
        var estilo = (f.Negrito ? FontStyle.Bold : FontStyle.Regular) | (f.Italico ? FontStyle.Italic : FontStyle.Regular);
        return Fontes[f] = new Font("Arial", (float)f.Tamanho, estilo, Mono ? GraphicsUnit.World : GraphicsUnit.Point);
    }

    public double Medir(string texto, FonteDoc fonte) {
        return texto.Length == 0 ? 0 : G.MeasureString(texto, Fonte(fonte), PointF.Empty, Medidor).Width;
    }

    public double AlturaLinha(FonteDoc fonte) => Mono ? Fonte(fonte).GetHeight(72) : Fonte(fonte).GetHeight(G);

    public void Texto(string texto, FonteDoc fonte, System.Drawing.Color cor, double x, double y, double largura, AlinhaDoc alinha) {
        if (texto.Length == 0) return;
        // Clone the measuring format so alignment changes never leak into Medir.
        using var fmt = (StringFormat)Medidor.Clone();
        fmt.Alignment = alinha switch { AlinhaDoc.Centro => StringAlignment.Center, AlinhaDoc.Direita => StringAlignment.Far, _ => StringAlignment.Near };
        fmt.LineAlignment = StringAlignment.Near;
        using var b = new SolidBrush(cor);
        // Height 0 leaves the height unbounded; libgdiplus draws no line in a box lower than its
        // line height in device units, whatever the PageUnit.
        Escrever(G, texto, Fonte(fonte), b, new RectangleF((float)x, (float)y, (float)Math.Max(1, largura), 0), fmt, Escala);
    }

    /// <summary>
    /// DrawString, under libgdiplus (Mono) scaled by <see cref="EscalaTexto"/> and not clipped to
    /// its box, which libgdiplus would clip in device units.
    /// </summary>
    internal static void Escrever(G g, string texto, Font fonte, Brush b, RectangleF r, StringFormat fmt, SizeF escala) {
        var estado = g.Save();
        if (Mono) { g.ScaleTransform(escala.Width, escala.Height); fmt.FormatFlags |= StringFormatFlags.NoClip; }
        g.DrawString(texto, fonte, b, r, fmt);
        g.Restore(estado);
    }

    public void Retangulo(double x, double y, double largura, double altura, System.Drawing.Color? fundo, System.Drawing.Color? borda = null, double espessura = 0.6) {
        float lx = (float)x, ly = (float)y, lw = (float)largura, lh = (float)altura;
        if (fundo is System.Drawing.Color fg)
            using (var brush = new SolidBrush(fg)) G.FillRectangle(brush, lx, ly, lw, lh);
        if (borda is System.Drawing.Color corBorda)
            using (var pen = new System.Drawing.Pen(corBorda, (float)espessura)) G.DrawRectangle(pen, lx, ly, lw, lh);
    }

    public void Linha(double x1, double y1, double x2, double y2, System.Drawing.Color cor, double espessura) {
        using var pen = new System.Drawing.Pen(cor, (float)espessura);
        G.DrawLine(pen, (float)x1, (float)y1, (float)x2, (float)y2);
    }

    public LogoDoc? Logo(string caminho) => LogoCache.ParaGdi(caminho);

    public void Imagem(LogoDoc logo, double x, double y, double largura, double altura) => LogoCache.DesenharGdi(G, logo, new System.Drawing.RectangleF((float)x, (float)y, (float)largura, (float)altura));

    /// <summary>
    /// Only the fonts and format created here are disposed. The Graphics belongs to the caller.
    /// </summary>
    public void Dispose() {
        foreach (var f in Fontes.Values) f.Dispose();
        Medidor.Dispose();
    }
}
