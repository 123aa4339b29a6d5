// Stands in for Google.Cloud.Vision.V1 (not served): the document text is read by Gemini (Google.GenAI) with the program's Gemini key and address (Transcricao.EnderecoGemini).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Google.Cloud.Vision.V1
{
    public sealed class Image
    {
        public byte[] Bytes;
        public string Mime;
        public static Image FromFile(string caminho) => new()
        {
            Bytes = File.ReadAllBytes(caminho),
            Mime = Path.GetExtension(caminho).ToLowerInvariant() switch { ".png" => "image/png", ".gif" => "image/gif", ".bmp" => "image/bmp", _ => "image/jpeg" }
        };
    }

    public sealed class ImageAnnotatorClientBuilder
    {
        public Google.Apis.Auth.OAuth2.GoogleCredential Credential { get; set; }
        public ImageAnnotatorClient Build() => new();
    }

    public sealed class ImageAnnotatorClient
    {
        public static IEnumerable<string> DefaultScopes { get; } = new[] { "https://www.googleapis.com/auth/cloud-vision" };

        /// <summary>Null when there is no Gemini key or no text; each word becomes a Word of one-character Symbols.</summary>
        public TextAnnotation DetectDocumentText(Image image)
        {
            var chave = BrinoNor.WhatsApp.Transcricao.ChaveGemini();
            if (chave == null) return null;
            var conteudo = new Google.GenAI.Types.Content
            {
                Role = "user",
                Parts = new() { Google.GenAI.Types.Part.FromBytes(image.Bytes, image.Mime), new Google.GenAI.Types.Part { Text = "Transcreva todo o texto desta imagem, linha por linha, sem comentários." } }
            };
            var resposta = new Google.GenAI.Client(apiKey: chave, httpOptions: new Google.GenAI.Types.HttpOptions { BaseUrl = BrinoNor.WhatsApp.Transcricao.EnderecoGemini }).Models.GenerateContentAsync("gemini-2.5-flash", conteudo).GetAwaiter().GetResult();
            var palavras = (resposta.Text ?? "").Split(new[] { ' ', '\n', '\r', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (palavras.Length == 0) return null;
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
