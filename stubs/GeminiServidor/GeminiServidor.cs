// Stand-in for the Gemini API (generativelanguage.googleapis.com): no AI model can be had, so it answers with no text.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BrinoNor.Stubs
{
    /// <summary>
    /// Answers POST v1beta/models/{model}:generateContent with an empty answer and the token count of
    /// the request, so the program's own paths (key, spacing, usage log, "nothing understood") run.
    /// Reached by pointing Transcricao.EnderecoGemini (setting BRINONOR_GEMINI) at <see cref="Endereco"/>.
    /// </summary>
    public sealed class GeminiServidor : IDisposable
    {
        private readonly HttpListener ouvinte = new();
        public string Endereco { get; }
        /// <summary>Models asked so far, in order.</summary>
        public List<string> Pedidos { get; } = new();

        public GeminiServidor()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Endereco = $"http://127.0.0.1:{((IPEndPoint)l.LocalEndpoint).Port}/";
            l.Stop();
            ouvinte.Prefixes.Add(Endereco);
            ouvinte.Start();
            Task.Run(async () =>
            {
                while (ouvinte.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await ouvinte.GetContextAsync(); } catch { return; }
                    Atender(ctx);
                }
            });
        }

        public void Dispose() { try { ouvinte.Close(); } catch { } }

        private void Atender(HttpListenerContext ctx)
        {
            string corpo;
            using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) corpo = r.ReadToEnd();
            var caminho = ctx.Request.Url.AbsolutePath;
            JObject resposta;
            if ((ctx.Request.Headers["x-goog-api-key"] ?? "").Length == 0)
            {
                ctx.Response.StatusCode = 403;
                resposta = new JObject { ["error"] = new JObject { ["code"] = 403, ["message"] = "API key not valid." } };
            }
            else if (ctx.Request.HttpMethod != "POST" || !caminho.StartsWith("/v1beta/models/") || !caminho.EndsWith(":generateContent"))
            {
                ctx.Response.StatusCode = 404;
                resposta = new JObject { ["error"] = new JObject { ["code"] = 404, ["message"] = "Not found." } };
            }
            else
            {
                lock (Pedidos) Pedidos.Add(caminho.Substring(15, caminho.Length - 15 - ":generateContent".Length));
                resposta = new JObject
                {
                    ["candidates"] = new JArray(new JObject
                    {
                        ["content"] = new JObject { ["role"] = "model", ["parts"] = new JArray(new JObject { ["text"] = "" }) },
                        ["finishReason"] = "STOP"
                    }),
                    ["usageMetadata"] = new JObject { ["promptTokenCount"] = corpo.Length / 4, ["candidatesTokenCount"] = 0 }
                };
            }
            var bytes = Encoding.UTF8.GetBytes(resposta.ToString());
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
