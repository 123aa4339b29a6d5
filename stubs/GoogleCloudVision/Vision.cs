// Stands in for Google.Cloud.Vision.V1 (not served): the image's text is read by Tesseract OCR (Debian's tesseract-ocr with its Portuguese data), run on the image file.
using System.Collections.Generic;
using System.Linq;

namespace Google.Cloud.Vision.V1
{
    public sealed class Image
    {
        public string Caminho;
        public static Image FromFile(string caminho) => new() { Caminho = caminho };
    }

    public sealed class ImageAnnotatorClientBuilder
    {
        public Google.Apis.Auth.OAuth2.GoogleCredential Credential { get; set; }
        /// <summary>
        /// Build ignores Credential in this stub; the real builder uses it to authenticate calls to
        /// the Vision service.
        /// </summary>
        public ImageAnnotatorClient Build() => new();
    }

    public sealed class ImageAnnotatorClient
    {
        public static IEnumerable<string> DefaultScopes { get; } = new[] { "https://www.googleapis.com/auth/cloud-vision" };

        /// <summary>Null when the image has no text; each word becomes a Word of one-character Symbols.</summary>
        public TextAnnotation DetectDocumentText(Image image)
        {
            using var ocr = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("tesseract", $"\"{image.Caminho}\" stdout -l por") { UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = System.Text.Encoding.UTF8 });
            var palavras = ocr.StandardOutput.ReadToEnd().Split(new[] { ' ', '\n', '\r', '\t', '\f' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (palavras.Length == 0) return null;
            // All words go into one paragraph of one block on one page, whereas the real service
            // groups text into blocks and paragraphs by layout.
            var paragrafo = new Paragraph();
            paragrafo.Words.AddRange(palavras.Select(p => { var w = new Word(); w.Symbols.AddRange(p.Select(c => new Symbol { Text = c.ToString() })); return w; }));
            var bloco = new Block(); bloco.Paragraphs.Add(paragrafo);
            var pagina = new Page(); pagina.Blocks.Add(bloco);
            var doc = new TextAnnotation(); doc.Pages.Add(pagina);
            return doc;
        }
    }

    public sealed class TextAnnotation { public List<Page> Pages { get; } = new(); }
    public sealed class Page { public List<Block> Blocks { get; } = new(); }
    public sealed class Block { public List<Paragraph> Paragraphs { get; } = new(); }
    public sealed class Paragraph { public List<Word> Words { get; } = new(); }
    public sealed class Word { public List<Symbol> Symbols { get; } = new(); }
    public sealed class Symbol { public string Text { get; set; } }
}
