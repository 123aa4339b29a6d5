// Stand-in for the maker's WhatsApp scheduling server (enqueue.php): a local HTTP service on 127.0.0.1.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BrinoNor.Stubs
{
    /// <summary>
    /// Keeps every scheduled send posted to enqueue.php (the JSON body and the id of the query
    /// string) and answers 200. Reached through the setting BRINONOR_FILA_WHATSAPP.
    /// </summary>
    public sealed class FilaWhatsAppServidor : IDisposable
    {
        private readonly HttpListener ouvinte = new();
        public string Endereco { get; }
        public List<(string Id, JToken Corpo)> Fila { get; } = new();

        private FilaWhatsAppServidor(int porta)
        {
            Endereco = $"http://127.0.0.1:{porta}/enqueue.php";
            ouvinte.Prefixes.Add($"http://127.0.0.1:{porta}/");
            ouvinte.Start();
            Task.Run(async () =>
            {
                while (ouvinte.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await ouvinte.GetContextAsync(); } catch { return; }
                    using (var leitor = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    {
                        string texto = leitor.ReadToEnd();
                        try { lock (Fila) Fila.Add((ctx.Request.QueryString["id"] ?? "", JToken.Parse(texto))); ctx.Response.StatusCode = 200; }
                        catch { ctx.Response.StatusCode = 400; }
                    }
                    ctx.Response.Close();
                }
            });
        }

        public static FilaWhatsAppServidor Iniciar()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int porta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return new FilaWhatsAppServidor(porta);
        }

        public void Dispose() { try { ouvinte.Close(); } catch { } }
    }
}
