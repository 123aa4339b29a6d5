using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrinoNor.WhatsApp
{
    /// <summary>
    /// Cliente da API do WhatsApp via Whapi.Cloud (https://support.whapi.cloud/help-desk).
    /// </summary>
    public sealed class WhapiApi
    {
        private string chave;

        /// <summary>
        /// This is 60 × 1024 × 1024 bytes, matching the "60 MB" in the error text. The check is on
        /// the file size before base64 encoding, which grows the payload by about a third.
        /// </summary>
        private const long LimiteArquivo = 62914560L;

        /// <summary>
        /// A single shared client is used for every request. Its own timeout is disabled so that
        /// each call sets its limit through a CancellationTokenSource instead.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        /// <summary>
        /// Endereço do gateway; a variável de ambiente BRINONOR_WHAPI aponta para outro (o substituto
        /// local de stubs/WhapiServidor).
        /// </summary>
        public static string Endereco { get; set; } =
            Environment.GetEnvironmentVariable("BRINONOR_WHAPI") is { Length: > 0 } e ? e : "https://gate.whapi.cloud/";

        public WhapiApi(string token)
        {
            chave = token;
            MeuNumero = "";
        }

        /// <summary>
        /// Monta (e não liga) uma requisição autenticada.
        /// Cada requisição vai numa mensagem NOVA, pois um HttpRequestMessage
        /// só pode ser enviado uma vez.
        /// </summary>
        private HttpRequestMessage Req(HttpMethod metodo, string url, JObject corpo = null)
        {
            HttpRequestMessage req = new HttpRequestMessage(metodo, Endereco + url);
            req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", chave);
            req.Headers.Accept.ParseAdd("application/json");
            if (corpo != null)
                req.Content = new StringContent(corpo.ToString(Formatting.None), Encoding.UTF8, "application/json");
            return req;
        }

        /// <summary>Resposta da API → texto para o usuário (em português).</summary>
        private static string TextoErro(string corpo, HttpStatusCode status)
        {
            // A 401 is reported as a key problem without looking at the body.
            if (status == HttpStatusCode.Unauthorized)
                return "Chave do Whapi inválida ou vencida (veja em Configurações > Email/WhatsApp).";
            try
            {
                JObject j = JObject.Parse(corpo);
                // The nested error.message takes priority over a top-level message. A non-JSON
                // body falls through to the generic status text.
                string msg = (string)j["error"]?["message"] ?? (string)j["message"];
                if (!string.IsNullOrWhiteSpace(msg))
                    return msg;
            }
            catch { }
            return $"Erro do WhatsApp (Whapi): {(int)status} {status}";
        }

        /// <summary>
        /// Manda a requisição CANCELÁVEL: se o prazo estoura, o .NET para.
        /// </summary>
        private static async Task<HttpResponseMessage> Mandar(HttpRequestMessage req, CancellationTokenSource cts)
        {
            // Both a timeout and a caller cancellation surface as OperationCanceledException.
            // Either one becomes the same timeout message with status 0, which marks a failure
            // that never got an HTTP reply.
            try { return await Http.SendAsync(req, cts.Token); }
            catch (OperationCanceledException) { throw new WhapiException("Tempo esgotado ao falar com o WhatsApp (Whapi).", 0); }
            catch (HttpRequestException ex) { throw new WhapiException("Sem conexão com a internet: " + ex.Message, 0); }
        }

        /// <summary>Envia uma requisição e devolve o JSON da resposta (já tratando erros).</summary>
        private async Task<JObject> Json(HttpRequestMessage req, int timeoutSeg = 30)
        {
            using CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeg));
            using HttpResponseMessage resp = await Mandar(req, cts);
            string corpo;
            // The body is read under the same token, so the time limit covers the download of the
            // response as well as the headers.
            try { corpo = await resp.Content.ReadAsStringAsync(cts.Token); }
            catch (OperationCanceledException) { throw new WhapiException("Tempo esgotado ao falar com o WhatsApp (Whapi).", 0); }
            if (!resp.IsSuccessStatusCode)
                throw new WhapiException(TextoErro(corpo, resp.StatusCode), (int)resp.StatusCode);
            // An empty success body becomes an empty object, so callers can index it without a
            // null check.
            if (string.IsNullOrWhiteSpace(corpo))
                return new JObject();
            try { return JObject.Parse(corpo); }
            catch (JsonException) { throw new WhapiException("Resposta inesperada do Whapi.", 0); }
        }

        /// <summary>Seu número — preenchido pelo teste de conexão.</summary>
        public string MeuNumero { get; private set; }

        // ---------------------------------------------------------------
        //  Conexão e status
        // ---------------------------------------------------------------

        /// <summary>Confere se a chave funciona e o celular está pareado. Devolve o status (ex.: "authorized").</summary>
        public async Task<string> Saude()
        {
            JObject j = await Json(Req(HttpMethod.Get, "health"));
            string id = (string)j["user"]?["id"] ?? (string)j["user"]?["phone"] ?? "";
            // Only the part before '@' is kept, and only its digits. The number is stored only
            // when at least 8 digits remain, so an empty or malformed id leaves the previous value
            // of MeuNumero in place.
            string soDigitos = new string(id.Split('@')[0].Where(char.IsDigit).ToArray());
            if (soDigitos.Length >= 8)
                MeuNumero = soDigitos;
            return (string)j["status"]?["text"] ?? "?";
        }

        // ---------------------------------------------------------------
        //  Conversas
        // ---------------------------------------------------------------

        /// <summary>Lista as conversas, da mais recente para a mais antiga.</summary>
        public async Task<List<ChatInfo>> ListarChats(int quantidade = 100, int deslocamento = 0)
        {
            JObject j = await Json(Req(HttpMethod.Get, $"chats?count={quantidade}&offset={deslocamento}"), 60);
            List<ChatInfo> lista = new List<ChatInfo>();
            foreach (JToken c in j["chats"] ?? new JArray())
            {
                string id = (string)c["id"] ?? "";
                // Conversas de sistema, sem sentido para o usuário:
                //  - "Status" (Histórias) vira um passeio infinito de cards
                //  - canais de notícia usam outro tipo de identificador
                if (id.Length == 0 || id.Contains("status@broadcast") || id.EndsWith("@newsletter"))
                    continue;
                string tipo = (string)c["type"] ?? "";
                int? nao = c["unread"]?.Type == JTokenType.Integer ? (int?)c["unread"] : null;
                // A prévia da última mensagem (assim o usuário não toca por um chat vazio)
                JObject prev = c["last_message"] as JObject;
                Mensagens preview = prev != null ? LerMensagem(prev) : null;
                // O Whapi às vezes NÃO manda o horário do chat (que é o que ordena
                // a lista de conversas) e deixa o campo 0 — aí o chat cai lá para
                // o fim mesmo tendo mensagem recente. A prévia da última mensagem
                // tem o horário certo, então serve de plano B.
                long? horaChat = (long?)c["timestamp"];
                // The chat's own timestamp is used only when it is positive; a missing or zero
                // value falls back to the last-message preview, and only if that is also absent
                // does the original value (or 0) remain. For example, a timestamp of 0 with a
                // preview at 1700000000 sorts the chat as 1700000000 rather than at the bottom.
                long t = horaChat.HasValue && horaChat.Value > 0 ? horaChat.Value : preview?.Timestamp ?? horaChat ?? 0;
                // Foto do chat (vem junto do /chats): o Whapi costuma mandar o link
                // assinado em chat_pic_full ou chat_pic. Plano B: /contacts/{phone}/profile.
                string foto = (string)c["chat_pic"] ?? (string)c["chat_pic_full"] ?? (string)c["profile_pic"] ?? "";
                // A chat counts as a group when either the type says so or the id has the group
                // suffix.
                lista.Add(new ChatInfo(id, (string)c["name"] ?? "", tipo == "group" || id.EndsWith("@g.us"), t, nao, preview, foto));
            }
            return lista;
        }

        /// <summary>Foto de um chat/contato que não veio na lista (plano B). "" se não tiver.</summary>
        public async Task<string> FotoDoContato(string chatId, bool grupo)
        {
            try
            {
                // For personal chats, only the part before '@' is sent. Group lookups keep the
                // full id.
                string telefone = chatId.Contains('@') ? chatId[..chatId.IndexOf('@')] : chatId;
                string s = grupo
                    ? "groups/" + Uri.EscapeDataString(chatId) + "/icon"
                    : "contacts/" + Uri.EscapeDataString(telefone) + "/profile";
                JObject j = await Json(Req(HttpMethod.Get, s), 20);
                return (string)j["icon_full"] ?? (string)j["icon"]
                    ?? (string)j["profile_pic_full"] ?? (string)j["profile_pic"] ?? "";
            }
            catch (WhapiException) { return ""; }
        }

        /// <summary>
        /// Agenda de contatos: chat_id → NOME SALVO no celular e foto do perfil.
        /// </summary>
        public async Task<Dictionary<string, ContatoInfo>> ListarContatos(int quantidade = 500)
        {
            Dictionary<string, ContatoInfo> nomes = new Dictionary<string, ContatoInfo>();
            int deslocamento = 0;
            while (deslocamento < 2000)
            {
                JObject j = await Json(Req(HttpMethod.Get, $"contacts?count={quantidade}&offset={deslocamento}"), 60);
                JArray lista = j["contacts"] as JArray ?? new JArray();
                foreach (JToken c in lista)
                {
                    string id = (string)c["id"] ?? "";
                    string nome = (string)c["name"] ?? "";
                    if (nome.Length == 0)
                        nome = (string)c["pushname"] ?? "";
                    string foto = (string)c["profile_pic"] ?? (string)c["profile_pic_full"] ?? "";
                    // Entries with neither a name nor a photo are dropped, because they would add
                    // nothing to the lookup.
                    if (id.Length > 0 && (nome.Length > 0 || foto.Length > 0))
                        nomes[id.Contains('@') ? id : id + "@s.whatsapp.net"] = new ContatoInfo(nome, foto);
                }
                // A short page means the contact list has ended. The offset cap of 2000 bounds the
                // loop at four requests with the default page size of 500 (offsets 0, 500, 1000,
                // 1500), even if the gateway keeps returning full pages.
                if (lista.Count < quantidade)
                    break;
                deslocamento += quantidade;
            }
            return nomes;
        }

        /// <summary>Mensagens de um chat (do mais antigo para o mais novo), desde o horário dado.</summary>
        public async Task<List<Mensagens>> ListarMensagens(string chatId, long timeFrom = 0, int quantidade = 100)
        {
            // Without a chat id, messages from all chats since timeFrom are listed. With a chat
            // id, timeFrom is not sent at all.
            string url = string.IsNullOrEmpty(chatId)
                ? $"messages/list?count={quantidade}&time_from={timeFrom}"
                : $"messages/list/{Uri.EscapeDataString(chatId)}?count={quantidade}";
            JObject j = await Json(Req(HttpMethod.Get, url), 60);
            List<Mensagens> lista = new List<Mensagens>();
            foreach (JToken m in j["messages"] ?? new JArray())
            {
                Mensagens msg = LerMensagem(m);
                if (msg != null)
                    lista.Add(msg);
            }
            return lista;
        }

        // ---------------------------------------------------------------
        //  Download completo — com paginação real
        // ---------------------------------------------------------------

        /// <summary>Uma página de mensagens (vindas da mais NOVA para a mais antiga).</summary>
        public async Task<PaginaMensagens> ListarPaginaMensagens(long timeFrom, int quantidade, int deslocamento)
        {
            JObject j = await Json(Req(HttpMethod.Get, $"messages/list?count={quantidade}&time_from={timeFrom}&offset={deslocamento}"), 60);
            JArray bruto = j["messages"] as JArray ?? new JArray();
            List<Mensagens> lista = new List<Mensagens>();
            foreach (JToken m in bruto)
            {
                Mensagens msg = LerMensagem(m);
                if (msg != null)
                    lista.Add(msg);
            }
            // O cursor é o ID da primeira mensagem do lote.
            string cursor = (string)bruto.FirstOrDefault()?["id"] ?? "";
            // The raw count is returned alongside the filtered list so the caller can tell a full
            // page from the last one, even when filtering dropped reactions or actions.
            return new PaginaMensagens(lista, bruto.Count, cursor);
        }

        // ---------------------------------------------------------------
        //  Mídia
        // ---------------------------------------------------------------

        /// <summary>Baixa um arquivo já no /media do Whapi. Devolve os bytes e o tipo (Content-Type).</summary>
        public async Task<(byte[] dados, string mimeType)> BaixarMidia(string midiaId)
        {
            // Arquivo de até 60 MB: dá mais tempo que o normal.
            using CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(120));
            using HttpRequestMessage req = Req(HttpMethod.Get, "media/" + Uri.EscapeDataString(midiaId), null);
            // The default JSON Accept header set by Req is replaced, because media downloads
            // return raw bytes.
            req.Headers.Accept.Clear();
            req.Headers.Accept.ParseAdd("*/*");  // não é JSON
            using HttpResponseMessage resp = await Mandar(req, cts);
            try
            {
                // The error body is read as text only on failure. On success it is read as bytes.
                if (!resp.IsSuccessStatusCode)
                    throw new WhapiException(TextoErro(await resp.Content.ReadAsStringAsync(cts.Token), resp.StatusCode), (int)resp.StatusCode);
                return (await resp.Content.ReadAsByteArrayAsync(cts.Token), resp.Content.Headers.ContentType?.MediaType ?? "");
            }
            catch (OperationCanceledException) { throw new WhapiException("Tempo esgotado ao baixar o arquivo.", 0); }
        }

        /// <summary>Baixa direto de um link (ex.: a foto de perfil ou uma imagem da mensagem).</summary>
        public static async Task<(byte[] dados, string mimeType)> BaixarUrl(string url)
        {
            using CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(120));
            using HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Get, url);
            using HttpResponseMessage resp = await Mandar(req, cts);
            try
            {
                if (!resp.IsSuccessStatusCode)
                    throw new WhapiException($"Erro {(int)resp.StatusCode} ao baixar pelo link.", (int)resp.StatusCode);
                return (await resp.Content.ReadAsByteArrayAsync(cts.Token), resp.Content.Headers.ContentType?.MediaType ?? "");
            }
            catch (OperationCanceledException) { throw new WhapiException("Tempo esgotado ao baixar o arquivo.", 0); }
        }

        // ---------------------------------------------------------------
        //  Envio
        // ---------------------------------------------------------------

        /// <summary>Envia um texto. 'to' pode ser o telefone (só dígitos) ou o id do chat.</summary>
        public async Task<Mensagens> EnviarTexto(string to, string texto)
        {
            JObject corpo = new JObject
            {
                ["to"] = to,
                ["body"] = texto
            };
            JObject r = await Json(Req(HttpMethod.Post, "messages/text", corpo));
            return LerRespostaEnvio(r, to, TipoMensagem.Texto, texto);
        }

        /// <summary>
        /// Envia um arquivo (imagem, vídeo, áudio ou documento — o tipo vem da extensão).
        /// Vai em base64 e é limitado a 60 MB.
        /// </summary>
        public async Task<Mensagens> EnviarArquivo(string to, string caminho, string legenda)
        {
            FileInfo arq = new FileInfo(caminho);
            if (!arq.Exists)
                throw new WhapiException("Arquivo não encontrado: " + caminho, 0);
            // The size check runs before the file is read, so an oversized file is never loaded
            // into memory.
            if (arq.Length > LimiteArquivo)
                throw new WhapiException("Arquivo muito grande (máximo 60 MB).", 0);

            (string endpoint, string mime, TipoMensagem tipo) = arq.Extension.ToLowerInvariant() switch
            {
                ".jpg" or ".jpeg" => ("image", "image/jpeg", TipoMensagem.Imagem),
                ".png" => ("image", "image/png", TipoMensagem.Imagem),
                ".webp" => ("image", "image/webp", TipoMensagem.Imagem),
                ".mp4" => ("video", "video/mp4", TipoMensagem.Video),
                ".mp3" => ("audio", "audio/mpeg", TipoMensagem.Audio),
                ".ogg" or ".opus" => ("audio", "audio/ogg", TipoMensagem.Audio),
                ".pdf" => ("document", "application/pdf", TipoMensagem.Documento),
                ".xlsx" => ("document", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", TipoMensagem.Documento),
                ".docx" => ("document", "application/vnd.openxmlformats-officedocument.wordprocessingml.document", TipoMensagem.Documento),
                ".zip" => ("document", "application/zip", TipoMensagem.Documento),
                ".txt" => ("document", "text/plain", TipoMensagem.Documento),
                _ => ("document", "application/octet-stream", TipoMensagem.Documento)
            };

            // The whole file is held in memory twice here, once as bytes and once as base64 text.
            string b64 = Convert.ToBase64String(await File.ReadAllBytesAsync(caminho));
            // the chat's copy kept for a retry ("local-<10 hex>_name") goes under the name it was chosen by
            string nome = System.Text.RegularExpressions.Regex.Replace(arq.Name, "^local-[0-9a-f]{10}_", "");
            JObject corpo = new JObject
            {
                ["to"] = to,
                ["media"] = $"data:{mime};name={nome};base64,{b64}"
            };
            // An empty caption is left out of the body. A null caption would throw here.
            if (legenda.Length > 0)
                corpo["caption"] = legenda;
            // Only documents carry a filename field. The name is also embedded in the data URI for
            // every type.
            if (endpoint == "document")
                corpo["filename"] = nome;

            // A 240-second limit is used because the payload can reach about 80 MB once encoded.
            JObject r = await Json(Req(HttpMethod.Post, "messages/" + endpoint, corpo), 240);
            Mensagens m = LerRespostaEnvio(r, to, tipo, legenda);
            m.NomeArquivo = nome;
            m.MimeType = mime;
            return m;
        }

        /// <summary>Encaminha uma mensagem recebida para outro chat.</summary>
        public async Task Encaminhar(string mensagemId, string to)
        {
            JObject corpo = new JObject
            {
                ["to"] = to,
                ["force"] = true   // encaminha mesmo se o original foi apagado
            };
            // The message id in the path identifies the message being forwarded. "to" names the
            // destination.
            await Json(Req(HttpMethod.Post, "messages/" + Uri.EscapeDataString(mensagemId), corpo), 120);
        }

        /// <summary>Marca uma mensagem como lida no celular.</summary>
        public async Task MarcarLida(string mensagemId)
        {
            try
            {
                await Json(Req(HttpMethod.Put, "messages/" + Uri.EscapeDataString(mensagemId)), 10);
            }
            catch (WhapiException) { }  // não é vital
        }

        private static Mensagens LerRespostaEnvio(JObject r, string to, TipoMensagem tipo, string texto)
        {
            // A missing "sent" field counts as accepted. Only an explicit false raises an error.
            if (r["sent"] != null && !(bool)r["sent"])
                throw new WhapiException("O WhatsApp não aceitou a mensagem.", 0);
            JObject msg = r["message"] as JObject;
            Mensagens m = msg != null ? LerMensagem(msg) : null;
            // When the response carries no readable message, a local id with the "local-" prefix
            // stands in, so the returned object always has an id, a chat and a timestamp.
            m ??= new Mensagens
            {
                Id = "local-" + Guid.NewGuid().ToString("N"),
                ChatId = to.Contains('@') ? to : to + "@s.whatsapp.net",
                Minha = true,
                Tipo = tipo,
                Mensagem = texto,
                Timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                Status = "sent"
            };
            // The message is forced to Minha even if the parsed JSON said otherwise, because it
            // was sent from this account.
            m.Minha = true;
            if (m.Status.Length == 0)
                m.Status = "sent";
            // Only text sends refill an empty body. For media, the caption stays as the gateway
            // returned it.
            if (m.Mensagem.Length == 0 && tipo == TipoMensagem.Texto)
                m.Mensagem = texto;
            return m;
        }

        // ---------------------------------------------------------------
        //  Conversão do JSON do Whapi → nossa classe Mensagens
        // ---------------------------------------------------------------

        /// <summary>Decodifica uma mensagem do JSON do Whapi. null se for lixo.</summary>
        /// <remarks>
        /// Reações e notificações de sistema NÃO são mensagens de verdade: o Whapi
        /// as entrega no MESMO campo "messages" da lista.
        /// </remarks>
        public static Mensagens LerMensagem(JToken j)
        {
            string t = (string)j["type"] ?? "";
            string msgId = (string)j["id"] ?? "";
            // Entries with no id, reactions and actions return null. Every caller that builds a
            // list skips nulls, and LerRespostaEnvio falls back to a locally built message.
            if (msgId.Length == 0 || t == "reaction" || t == "action")
                return null;
            Mensagens m = new Mensagens
            {
                Id = msgId,
                ChatId = (string)j["chat_id"] ?? "",
                Minha = (bool?)j["from_me"] ?? false,
                Autor = (string)j["from_name"] ?? "",
                Timestamp = (long?)j["timestamp"] ?? DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                Status = (string)j["status"] ?? ""
            };

            // Helper local de mídia: extrai os campos do objeto correspondente
            void Midia(string campo, TipoMensagem tipo)
            {
                JToken f = j[campo];
                m.Tipo = tipo;
                m.MidiaId = (string)f?["id"] ?? "";
                m.Mensagem = (string)f?["caption"] ?? "";
                m.NomeArquivo = (string)f?["filename"] ?? "";
                m.MimeType = (string)f?["mime_type"] ?? "";
                m.Link = (string)f?["link"] ?? "";
                m.Duracao = (int?)f?["seconds"] ?? 0;
                // "preview" vem em base64 — tira o "data:image/jpeg;base64," da frente
                string prev = (string)f?["preview"] ?? "";
                int vir = prev.IndexOf(',');
                // Everything after the first comma is kept, so "data:image/jpeg;base64,AAA"
                // becomes "AAA". A value with no comma is kept whole.
                m.PreviewBase64 = vir >= 0 ? prev[(vir + 1)..] : prev;
            }

            switch (t)
            {
                case "text":
                    m.Tipo = TipoMensagem.Texto;
                    m.Mensagem = (string)j["text"]?["body"] ?? "";
                    break;
                // Toda mensagem com pré-visualização de link chega AQUI (não em
                // "text"): se o tipo não fosse tratado, o balão virava "mensagem
                // desconhecida".
                case "link_preview":
                    m.Tipo = TipoMensagem.Texto;
                    m.Mensagem = (string)j["link_preview"]?["body"] ?? "";
                    break;
                case "image": Midia("image", TipoMensagem.Imagem); break;
                case "video":
                case "short":
                // These three types store their data under their own type name, so the field name
                // is taken from t.
                case "gif":   Midia(t, TipoMensagem.Video); break;
                case "audio": Midia("audio", TipoMensagem.Audio); break;
                case "voice": Midia("voice", TipoMensagem.Voz); break;
                case "document": Midia("document", TipoMensagem.Documento); break;
                case "sticker": Midia("sticker", TipoMensagem.Figurinha); break;
                case "location":
                case "live_location":
                    JToken loc = j[t];
                    m.Tipo = TipoMensagem.Localizacao;
                    // The name falls back to the address, then to a fixed label. The map link is
                    // added only when a latitude is present.
                    string nome = (string)loc?["name"] ?? (string)loc?["address"] ?? "Localização";
                    string lat = (string)loc?["latitude"] ?? "", lon = (string)loc?["longitude"] ?? "";
                    m.Mensagem = lat.Length > 0 ? $"{nome}\nhttps://maps.google.com/?q={lat},{lon}" : nome;
                    break;
                case "contact":
                    m.Tipo = TipoMensagem.Contato;
                    // A missing contact name leaves just the "Contato: " prefix.
                    m.Mensagem = "Contato: " + (string)j["contact"]?["name"];
                    break;
                case "contact_list":
                    m.Tipo = TipoMensagem.Contato;
                    m.Mensagem = "Contatos compartilhados";
                    break;
                default:
                    m.Tipo = TipoMensagem.Outro;
                    // Unknown types still produce a visible entry instead of being dropped.
                    m.Mensagem = $"(mensagem do tipo \"{t}\" — veja no celular)";
                    break;
            }
            return m;
        }
    }
}
