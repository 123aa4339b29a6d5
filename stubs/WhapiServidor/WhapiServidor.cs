// Stand-in for the Whapi.Cloud WhatsApp gateway (https://gate.whapi.cloud/): a local HTTP service on 127.0.0.1.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BrinoNor.Stubs
{
    /// <summary>
    /// Keeps the chats, messages and media sent to it and answers the endpoints the program calls
    /// (health, chats, contacts, messages, media). Reached by pointing WhapiApi.Endereco (setting
    /// BRINONOR_WHAPI) at <see cref="Endereco"/>. A bearer token is required; no other check.
    /// </summary>
    public sealed class WhapiServidor : IDisposable
    {
        private readonly HttpListener ouvinte = new();
        private readonly object trava = new();
        private readonly List<JObject> mensagens = new();
        private readonly Dictionary<string, string> nomes = new();
        private readonly Dictionary<string, (byte[] Dados, string Mime)> midias = new();

        public string Endereco { get; }
        /// <summary>The number paired with the gateway (health → user.id).</summary>
        public string Numero { get; set; } = "5566999990000";
        /// <summary>"AUTH" when paired, "QR" when the phone must be paired again.</summary>
        public string Situacao { get; set; } = "AUTH";

        private WhapiServidor(int porta)
        {
            Endereco = $"http://127.0.0.1:{porta}/";
            ouvinte.Prefixes.Add(Endereco);
            ouvinte.Start();
            Task.Run(Laco);
        }

        /// <summary>Starts on a free local port.</summary>
        public static WhapiServidor Iniciar()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int porta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return new WhapiServidor(porta);
        }

        public void Dispose() { try { ouvinte.Close(); } catch { } }

        /// <summary>Messages kept for a chat (sent and received), oldest first.</summary>
        public List<JObject> MensagensDe(string chatId)
        {
            lock (trava) return mensagens.Where(m => (string)m["chat_id"] == Chat(chatId)).OrderBy(m => (long)m["timestamp"]).ToList();
        }

        /// <summary>A message arrives from a contact (what the phone would receive).</summary>
        public JObject Receber(string de, string nome, string texto)
        {
            lock (trava) nomes[Chat(de)] = nome;
            return Guardar(Chat(de), false, nome, "text", new JObject { ["body"] = texto });
        }

        /// <summary>A media message arrives from a contact; the file is kept for media/{id}.</summary>
        public JObject ReceberMidia(string de, string nome, string tipo, byte[] dados, string mime, string arquivo = "")
        {
            var id = Guid.NewGuid().ToString("N");
            lock (trava) { nomes[Chat(de)] = nome; midias[id] = (dados, mime); }
            return Guardar(Chat(de), false, nome, tipo, new JObject { ["id"] = id, ["mime_type"] = mime, ["filename"] = arquivo, ["file_size"] = dados.Length });
        }

        private static string Chat(string to)
        {
            to = to.Trim();
            return to.Contains('@') ? to : new string(to.Where(char.IsDigit).ToArray()) + "@s.whatsapp.net";
        }

        private JObject Guardar(string chat, bool minha, string autor, string tipo, JObject conteudo)
        {
            var m = new JObject
            {
                ["id"] = Guid.NewGuid().ToString("N").Substring(0, 20), ["type"] = tipo, ["chat_id"] = chat,
                ["from_me"] = minha, ["from_name"] = autor, ["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["status"] = minha ? "sent" : "delivered", [tipo] = conteudo
            };
            lock (trava) mensagens.Add(m);
            return m;
        }

        private async Task Laco()
        {
            while (ouvinte.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await ouvinte.GetContextAsync(); } catch { return; }
                _ = Task.Run(() => Atender(ctx));
            }
        }

        private void Atender(HttpListenerContext ctx)
        {
            int status = 200; byte[] corpo; string tipo = "application/json";
            try
            {
                var auth = ctx.Request.Headers["Authorization"] ?? "";
                // Any non-empty bearer token is accepted here, while the real gateway checks that
                // the token belongs to a channel and refuses others.
                if (!auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) || auth.Length <= 7)
                    throw new Recusa(401, "Unauthorized");
                string texto;
                using (var leitor = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) texto = leitor.ReadToEnd();
                var json = texto.Length > 0 ? JObject.Parse(texto) : new JObject();
                var caminho = ctx.Request.Url.AbsolutePath.Trim('/');
                var partes = caminho.Split('/').Select(Uri.UnescapeDataString).ToArray();
                var q = ctx.Request.QueryString;
                int Num(string n, int padrao) => int.TryParse(q[n], out var v) ? v : padrao;
                if (partes[0] == "media" && partes.Length == 2 && ctx.Request.HttpMethod == "GET")
                {
                    (byte[] Dados, string Mime) arq;
                    lock (trava) if (!midias.TryGetValue(partes[1], out arq)) throw new Recusa(404, "Media not found");
                    corpo = arq.Dados; tipo = arq.Mime;
                }
                else corpo = Encoding.UTF8.GetBytes(Responder(ctx.Request.HttpMethod, partes, json, Num).ToString());
            }
            catch (Recusa r) { status = r.Status; corpo = Encoding.UTF8.GetBytes(new JObject { ["error"] = new JObject { ["code"] = r.Status, ["message"] = r.Message } }.ToString()); }
            catch (Exception e) { status = 400; corpo = Encoding.UTF8.GetBytes(new JObject { ["error"] = new JObject { ["code"] = 400, ["message"] = e.Message } }.ToString()); }
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = tipo;
                ctx.Response.ContentLength64 = corpo.Length;
                ctx.Response.OutputStream.Write(corpo, 0, corpo.Length);
                ctx.Response.Close();
            }
            catch { }
        }

        private sealed class Recusa(int status, string texto) : Exception(texto) { public int Status { get; } = status; }

        /// <summary>Property names are read in any case (the one-shot sends write "To", "Body").</summary>
        private static string? Campo(JObject j, string nome) => (string?)j.GetValue(nome, StringComparison.OrdinalIgnoreCase);

        private JToken Responder(string metodo, string[] p, JObject json, Func<string, int, int> num)
        {
            if (metodo == "GET" && p[0] == "health")
                return new JObject { ["status"] = new JObject { ["code"] = Situacao == "AUTH" ? 4 : 3, ["text"] = Situacao }, ["user"] = new JObject { ["id"] = Numero } };
            if (metodo == "GET" && p[0] == "chats") return new JObject { ["chats"] = Chats(num("count", 100), num("offset", 0)) };
            if (metodo == "GET" && p[0] == "contacts" && p.Length == 1)
                lock (trava) return new JObject { ["contacts"] = new JArray(nomes.Skip(num("offset", 0)).Take(num("count", 100)).Select(n => new JObject { ["id"] = n.Key.Split('@')[0], ["name"] = n.Value })) };
            // Every GET under groups, and under contacts past the list, answers 404 here, while
            // the real gateway serves group lists and profile pictures.
            if (metodo == "GET" && (p[0] == "contacts" || p[0] == "groups")) throw new Recusa(404, "No picture");
            if (metodo == "GET" && p[0] == "messages" && p.Length >= 2 && p[1] == "list")
            {
                long desde = num("time_from", 0);
                lock (trava)
                    return new JObject
                    {
                        ["messages"] = new JArray(mensagens.Where(m => (p.Length < 3 || (string)m["chat_id"] == p[2]) && (long)m["timestamp"] >= desde)
                            .OrderByDescending(m => (long)m["timestamp"]).Skip(num("offset", 0)).Take(num("count", 100)).Select(m => (JObject)m.DeepClone()))
                    };
            }
            if (metodo == "POST" && p[0] == "messages" && p.Length == 2)
            {
                var to = Campo(json, "to") ?? throw new Recusa(400, "Parameter 'to' is required");
                if (p[1] == "text")
                {
                    var corpo = Campo(json, "body") ?? throw new Recusa(400, "Parameter 'body' is required");
                    // Sent messages are only stored here: they reach no contact and stay "sent"
                    // until a PUT marks them read, while the real gateway delivers them and
                    // updates the status itself.
                    return Enviada(Guardar(Chat(to), true, "", "text", new JObject { ["body"] = corpo }));
                }
                if (p[1] is "image" or "video" or "audio" or "document")
                {
                    var media = Campo(json, "media") ?? throw new Recusa(400, "Parameter 'media' is required");
                    // data:<mime>;name=<name>;base64,<data>
                    int virgula = media.IndexOf(',');
                    // Only data URIs are taken here, while the real gateway also accepts media
                    // given as a link.
                    if (!media.StartsWith("data:") || virgula < 0) throw new Recusa(400, "Media must be a data URI");
                    var cabecalho = media.Substring(5, virgula - 5).Split(';');
                    var dados = Convert.FromBase64String(media.Substring(virgula + 1));
                    var id = Guid.NewGuid().ToString("N");
                    lock (trava) midias[id] = (dados, cabecalho[0]);
                    var nome = Campo(json, "filename") ?? cabecalho.FirstOrDefault(c => c.StartsWith("name="))?.Substring(5) ?? "";
                    return Enviada(Guardar(Chat(to), true, "", p[1], new JObject
                    {
                        ["id"] = id, ["mime_type"] = cabecalho[0], ["filename"] = nome, ["caption"] = Campo(json, "caption") ?? "", ["file_size"] = dados.Length
                    }));
                }
                // POST messages/{id}: forward
                JObject original;
                lock (trava) original = mensagens.FirstOrDefault(m => (string)m["id"] == p[1]) ?? throw new Recusa(404, "Message not found");
                string tipo = (string)original["type"]!;
                Guardar(Chat(to), true, "", tipo, (JObject)original[tipo]!.DeepClone());
                return new JObject { ["success"] = true };
            }
            if (metodo == "PUT" && p[0] == "messages" && p.Length == 2)
            {
                lock (trava)
                {
                    var m = mensagens.FirstOrDefault(x => (string)x["id"] == p[1]) ?? throw new Recusa(404, "Message not found");
                    m["status"] = "read";
                }
                return new JObject { ["success"] = true };
            }
            throw new Recusa(404, "Not found: " + metodo + " " + string.Join("/", p));
        }

        private static JObject Enviada(JObject m) => new() { ["sent"] = true, ["message"] = (JObject)m.DeepClone() };

        private JArray Chats(int quantos, int pular)
        {
            lock (trava)
                return new JArray(mensagens.GroupBy(m => (string)m["chat_id"]!)
                    .Select(g => (Id: g.Key, Ultima: g.OrderBy(m => (long)m["timestamp"]).Last(), Nao: g.Count(m => !(bool)m["from_me"]! && (string)m["status"] != "read")))
                    .OrderByDescending(c => (long)c.Ultima["timestamp"]).Skip(pular).Take(quantos)
                    .Select(c => new JObject
                    {
                        ["id"] = c.Id, ["type"] = c.Id.EndsWith("@g.us") ? "group" : "contact",
                        ["name"] = nomes.TryGetValue(c.Id, out var n) ? n : "", ["timestamp"] = c.Ultima["timestamp"],
                        ["unread"] = c.Nao, ["last_message"] = c.Ultima.DeepClone()
                    }));
        }
    }
}
