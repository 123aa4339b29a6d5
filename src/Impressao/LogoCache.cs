/*
 * Loads the header logo from a file path, shrinks it and keeps one cached copy for PDF output (a
 * PdfSharp XImage) and one for GDI+ output (a System.Drawing bitmap). A cached copy is reused
 * until the path or the file's last-write time changes. One lock guards both caches and every
 * drawing call, so a reload cannot swap an image while another thread is drawing it. A missing or
 * unreadable file yields null instead of an exception.
 */
namespace BrinoNor.Impressao;

/// <summary>
/// Logo do cabeçalho reduzida e guardada em cache, uma versão para PDF e outra para GDI.
/// </summary>
internal static class LogoCache {
    private static readonly object Trava = new();
    private static string ChavePdf = "", ChaveGdi = "";
    private static LogoDoc? Pdf, Gdi;

    /// <summary>Caminho + datahora de gravação: trocar o arquivo da logo invalida o cache.</summary>
    private static string Chave(string caminho) {
        // The key joins the path with the UTC write-time ticks. Any exception while checking the
        // file also gives an empty key, which callers treat as no logo.
        try { return File.Exists(caminho) ? caminho + "|" + File.GetLastWriteTimeUtc(caminho).Ticks : ""; } catch { return ""; }
    }

    public static LogoDoc? ParaPdf(string caminho) {
        lock (Trava) {
            var chave = Chave(caminho);
            // An empty key is rejected before any comparison, so a missing file never returns a
            // cached image.
            if (chave.Length == 0) return null;
            if (chave == ChavePdf) return Pdf;
            // The key is stored before loading, so a failed load stays cached as null and is not
            // retried until the file changes.
            ChavePdf = chave;
            Pdf = null;
            try { Pdf = PdfReduzido(caminho); }
            catch { try { var cheia = PdfSharp.Drawing.XImage.FromFile(caminho); Pdf = new LogoDoc(cheia, cheia.PixelWidth, cheia.PixelHeight, null); } catch { Pdf = null; } }
            return Pdf;
        }
    }

    /// <summary>Reduz a logo (900 px) e a codifica em PNG: quem sobrevive é o PNG já codificado,
    /// o bitmap de redução é liberado aqui.</summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static LogoDoc PdfReduzido(string caminho) {
        // This stream is not disposed here because it is handed to LogoDoc together with the
        // XImage built from it.
        var ms = new MemoryStream();
        using (var bytes = new MemoryStream(File.ReadAllBytes(caminho)))
        using (var orig = System.Drawing.Image.FromStream(bytes)) {
            // The longer side is limited to 900 px and images are never enlarged. For example,
            // 1800×1200 gives a factor of 0.5 and becomes 900×600, while 600×400 keeps a factor of
            // 1.
            double escala = Math.Min(1.0, 900.0 / Math.Max(orig.Width, orig.Height));
            // Math.Max keeps very thin images at least 1 px wide or tall. For example, 2000×1
            // would otherwise round to 900×0.
            int nw = Math.Max(1, (int)(orig.Width * escala)), nh = Math.Max(1, (int)(orig.Height * escala));
            using var reduzido = new System.Drawing.Bitmap(nw, nh, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            using (var g = System.Drawing.Graphics.FromImage(reduzido)) {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                g.Clear(System.Drawing.Color.Transparent);
                g.DrawImage(orig, new System.Drawing.Rectangle(0, 0, nw, nh), 0, 0, orig.Width, orig.Height, System.Drawing.GraphicsUnit.Pixel);
            }
            reduzido.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
        }
        // The stream is rewound so that XImage reads the PNG from its start.
        ms.Position = 0;
        var cheia = PdfSharp.Drawing.XImage.FromStream(ms);
        return new LogoDoc(cheia, cheia.PixelWidth, cheia.PixelHeight, ms);
    }

    public static LogoDoc? ParaGdi(string caminho) {
        lock (Trava) {
            var chave = Chave(caminho);
            if (chave.Length == 0) return null;
            if (chave == ChaveGdi) return Gdi;
            ChaveGdi = chave;
            Gdi = null;
            try { Gdi = GdiReduzido(caminho); } catch { Gdi = null; }
            return Gdi;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static LogoDoc GdiReduzido(string caminho) {
        using var bytes = new MemoryStream(File.ReadAllBytes(caminho));
        using var orig = System.Drawing.Image.FromStream(bytes);
        // The GDI copy uses a 1000 px limit instead of the 900 px used for PDF.
        double escala = Math.Min(1.0, 1000.0 / Math.Max(orig.Width, orig.Height));
        int nw = Math.Max(1, (int)(orig.Width * escala)), nh = Math.Max(1, (int)(orig.Height * escala));
        // Unlike the PDF path, this bitmap is not disposed because it becomes the cached image
        // itself.
        var reduzido = new System.Drawing.Bitmap(nw, nh, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
        using (var g = System.Drawing.Graphics.FromImage(reduzido)) {
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            g.Clear(System.Drawing.Color.Transparent);
            g.DrawImage(orig, new System.Drawing.Rectangle(0, 0, nw, nh), 0, 0, orig.Width, orig.Height, System.Drawing.GraphicsUnit.Pixel);
        }
        return new LogoDoc(reduzido, nw, nh, null);
    }

    public static void DesenharPdf(PdfSharp.Drawing.XGraphics g, LogoDoc logo, double x, double y, double largura, double altura) {
        // Drawing takes the same lock as reloading because the cached image is shared by all
        // callers.
        lock (Trava) g.DrawImage((PdfSharp.Drawing.XImage)logo.Handle, x, y, largura, altura);
    }

    public static void DesenharGdi(System.Drawing.Graphics g, LogoDoc logo, System.Drawing.RectangleF destino) {
        lock (Trava) {
            var img = (System.Drawing.Image)logo.Handle;
            using var ia = new System.Drawing.Imaging.ImageAttributes(); // wrapmode FlipXY evita artefato na borda
            ia.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
            // The three points give the upper-left, upper-right and lower-left corners of the
            // target, as this DrawImage overload requires.
            var destPts = new[] { new System.Drawing.PointF(destino.Left, destino.Top), new System.Drawing.PointF(destino.Right, destino.Top), new System.Drawing.PointF(destino.Left, destino.Bottom) };
            g.DrawImage(img, destPts, new System.Drawing.RectangleF(0, 0, img.Width, img.Height), System.Drawing.GraphicsUnit.Pixel, ia);
        }
    }
}
