// Stand-in for PdfiumViewer (PDFium renderer): reads page count and sizes with PDFsharp; pages render and print blank at their size.
using System.Drawing.Printing;
using PdfSharp.Pdf.IO;

namespace PdfiumViewer
{
    public class PdfDocument : IDisposable
    {
        public int PageCount => PageSizes.Count;
        /// <summary>Page sizes in points (1/72 inch).</summary>
        public IList<SizeF> PageSizes { get; }

        PdfDocument(IList<SizeF> paginas) { PageSizes = paginas; }

        public static PdfDocument Load(string path)
        {
            using var doc = PdfReader.Open(path, PdfDocumentOpenMode.Import);
            return new PdfDocument(doc.Pages.Cast<PdfSharp.Pdf.PdfPage>().Select(p => new SizeF((float)p.Width.Point, (float)p.Height.Point)).ToList());
        }

        /// <summary>A blank page of the page's size at the given resolution.</summary>
        public Image Render(int page, float dpiX, float dpiY, bool forPrinting)
        {
            var s = PageSizes[page];
            var bmp = new Bitmap(Math.Max(1, (int)(s.Width * dpiX / 72)), Math.Max(1, (int)(s.Height * dpiY / 72)));
            using (var g = Graphics.FromImage(bmp)) g.Clear(Color.White);
            return bmp;
        }

        /// <summary>A print document with one page per PDF page.</summary>
        public PrintDocument CreatePrintDocument()
        {
            var pd = new PrintDocument();
            int pagina = 0;
            pd.BeginPrint += (_, _) => pagina = 0;
            pd.PrintPage += (_, e) =>
            {
                using (var img = Render(pagina, 100, 100, true)) e.Graphics.DrawImage(img, e.PageBounds);
                e.HasMorePages = ++pagina < PageCount;
            };
            return pd;
        }

        public void Dispose() { }
    }

    public class PdfRenderer : Control
    {
        public PdfDocument Document { get; set; }
        public double Zoom { get; set; } = 1;
        public int Page { get; set; }
        public void ZoomIn() { Zoom *= 1.2; Invalidate(); }
        public void ZoomOut() { Zoom /= 1.2; Invalidate(); }
    }

    public class PdfViewer : UserControl
    {
        public PdfRenderer Renderer { get; } = new() { Dock = DockStyle.Fill };
        public bool ShowToolbar { get; set; } = true;
        public PdfDocument Document { get => Renderer.Document; set { Renderer.Document = value; Renderer.Page = 0; } }
        public PdfViewer() { Controls.Add(Renderer); }
    }
}
