using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BrinoNor.Sincronizacao
{
    /// <summary>
    /// Fala com o arquivo do servidor que entende o aplicativo (AppSyncBrinoNor.php, na pasta CalteNiaBrinoNor do site),
    /// com o CPF e a senha da configuração de acesso.
    /// </summary>
    internal static class ServidorApp
    {
        /// <summary>
        /// One shared client for the whole program; the 90-second timeout applies to each attempt,
        /// not to the whole retry loop.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(90) };
        // A variável de ambiente BRINONOR_APPSYNC aponta para outro servidor (o substituto local).
        internal static string Endereco = Environment.GetEnvironmentVariable("BRINONOR_APPSYNC") is { Length: > 0 } e
            ? e : "https://servidor-app.example/CalteNiaBrinoNor/AppSyncBrinoNor.php";

        internal sealed class Resposta
        {
            public bool Ok;
            public bool ContaBloqueada;
            /// <summary>
            /// A conta está liberada, mas o aplicativo foi desligado nas Configurações.
            /// </summary>
            public bool AppDesativado;
            public string Erro = "";
            public JObject Corpo = new JObject();
        }

        /// <summary>
        /// O texto de cada motivo de recusa devolvido pelo servidor.
        /// </summary>
        public static string TextoDoMotivo(string motivo) => motivo switch
        {
            "bloqueado" => "A conta está bloqueada.",
            "sem_acesso" => "A conta não tem acesso ao BrinoNor.",
            "vencido" => "A conta está vencida.",
            "app_desativado" => "O aplicativo está desligado (Configurações > Aplicativo). Ligue de novo para voltar a sincronizar.",
            _ => "A conta não está liberada.",
        };

        private static string TextoDoCodigo(int codigo) => codigo switch
        {
            410 => "Muitas tentativas seguidas. Aguarde um pouco e tente de novo.",
            502 => "CPF ou senha inválidos.",
            _ => $"O servidor recusou o pedido (código {codigo}).",
        };

        /// <summary>
        /// O sinal "aplicativo ligado" da última resposta do servidor; nulo enquanto nenhuma resposta o trouxe.
        /// </summary>
        internal static bool? AppLigado { get; private set; }

        /// <summary>
        /// Envia a ação ao servidor. CPF e senha vão em todos os pedidos.
        /// </summary>
        public static async Task<Resposta> Chamar(string acao, JObject? campos = null, CancellationToken ct = default)
        {
            var r = new Resposta();
            // Credentials and action are written first; the copy loop below runs after, so an
            // extra field with the same name overwrites them.
            var corpo = new JObject
            {
                ["Cpf"] = BrinoNor.Conf.Config.OpçaoAcess.Cpf,
                ["Senha"] = BrinoNor.Conf.Config.OpçaoAcess.Senha,
                ["Acao"] = acao,
            };
            if (campos != null)
                foreach (var p in campos.Properties())
                    corpo[p.Name] = p.Value;

            string texto;
            HttpStatusCode codigo;
            try
            {
                var corpoTexto = corpo.ToString(Newtonsoft.Json.Formatting.None);
                // Counts retries only: the first request plus up to three repeats, so at most four
                // posts. Waits grow as 1500, 3000 and 4500 ms.
                var tentativa = 0;
                while (true)
                {
                    // Content is rebuilt on every pass because a StringContent is disposed along
                    // with the request that sent it; the serialized text is reused.
                    using var conteudo = new StringContent(corpoTexto, Encoding.UTF8, "application/json");
                    using var resp = await Http.PostAsync(Endereco, conteudo, ct);
                    // The server can put a bare status code in the body, so the retry check reads
                    // the trimmed text, not the HTTP status.
                    texto = (await resp.Content.ReadAsStringAsync(ct)).Trim();
                    codigo = resp.StatusCode;
                    // Recusas passageiras do servidor são repetidas até três vezes, com espera crescente.
                    var recusoTransitoria = texto == "400" || texto == "429" || texto == "500"
                        || texto == "503" || texto == "504";
                    // On the fourth transient refusal the loop stops, and the bare code falls
                    // through to the numeric-body handling below.
                    if (recusoTransitoria && tentativa < 3)
                    {
                        Global.Log($"Servidor respondeu {texto} em '{acao}' (tentativa {tentativa + 1}); tentando de novo.", "AppSync");
                        tentativa++;
                        await Task.Delay(1500 * tentativa, ct);
                        continue;
                    }

                    break;
                }

                // Um 404 sem JSON indica que o arquivo do servidor ainda não foi enviado para a hospedagem.
                if (codigo == HttpStatusCode.NotFound && !texto.StartsWith('{'))
                {
                    r.Erro = "O servidor ainda não tem o AppSyncBrinoNor.php. Envie os arquivos da pasta "
                           + "ServidorPHP\\App para a pasta CalteNiaBrinoNor do site.";
                    return r;
                }
            }
            catch (OperationCanceledException)
            {
                r.Erro = "Cancelado.";
                return r;
            }
            catch (Exception ex)
            {
                r.Erro = "Sem conexão com o servidor: " + ex.Message;
                return r;
            }

            // An empty body after trimming is reported as its own error before any parsing.
            if (texto.Length == 0) { r.Erro = "O servidor não respondeu nada."; return r; }

            // Um código puro no corpo é uma recusa; fora do 410 e do 502, a mensagem leva o nome da ação.
            if (int.TryParse(texto, out int codigoPuro))
            {
                // 410 and 502 get a message that stands alone; other codes append the action name
                // in brackets so the log and the user can tell which call failed.
                r.Erro = TextoDoCodigo(codigoPuro) + (codigoPuro == 410 || codigoPuro == 502 ? "" : $" [{acao}]");
                return r;
            }

            JObject corpoResp;
            try { corpoResp = JObject.Parse(texto); }
            catch
            {
                r.Erro = "Resposta inesperada do servidor.";
                // Only the first 300 characters go to the log, so an HTML error page cannot flood
                // it.
                Global.Log("Resposta inesperada do AppSyncBrinoNor: " + (texto.Length > 300 ? texto[..300] : texto), "AppSync");
                return r;
            }
            r.Corpo = corpoResp;

            // A missing or non-boolean "ok" counts as a refusal, not as success.
            if (corpoResp.Value<bool?>("ok") != true)
            {
                r.Erro = corpoResp.Value<string>("erro") ?? "O servidor recusou o pedido.";
                return r;
            }
            // A missing "Liberado" also counts as not released; with no "Motivo" the generic
            // account message is used.
            if (corpoResp.Value<bool?>("Liberado") != true)
            {
                var motivo = corpoResp.Value<string>("Motivo") ?? "";
                r.Erro = TextoDoMotivo(motivo);
                // Only "app_desativado" clears AppLigado; every other motive marks the account as
                // blocked and leaves the stored signal untouched.
                if (motivo == "app_desativado")
                {
                    r.AppDesativado = true;
                    AppLigado = false;
                }
                else
                {
                    r.ContaBloqueada = true;
                }
                return r;
            }
            // Ações só de aparelhos e convites, sem o campo Ativo, não mudam o sinal guardado.
            if (corpoResp.TryGetValue("Ativo", out var ativoToken) && ativoToken.Type == JTokenType.Boolean)
                AppLigado = (bool)ativoToken;
            else if (!AcoesDeAparelhos.Contains(acao))
                AppLigado = true;
            r.Ok = true;
            return r;
        }

        /// <summary>
        /// Consulta a chave do aplicativo; com "definir", liga (true) ou desliga (false).
        /// </summary>
        public static Task<Resposta> Ativo(bool? definir = null) =>
            Chamar("config", definir is null ? null : new JObject { ["Ativo"] = definir.Value });

        /// <summary>
        /// A chave devolvida por Ativo(); sem o campo, assume ligado.
        /// </summary>
        public static bool LerAtivo(JObject corpo) => corpo.Value<bool?>("Ativo") ?? true;

        /// <summary>
        /// Aparelhos cadastrados na conta. CriadoHa e UsoHa vêm em segundos.
        /// </summary>
        public static Task<Resposta> Aparelhos() => Chamar("aparelhos");

        internal sealed record Aparelho(
            int FuncCodigo, string FuncNome, string IdUnico, string Nome, int CriadoHa, int? UsoHa);

        /// <summary>
        /// Lê a lista de aparelhos da resposta; sem lista, devolve uma lista vazia.
        /// </summary>
        public static List<Aparelho> LerAparelhos(JObject corpo)
        {
            if (corpo["Aparelhos"] is not JArray aparelhos)
                return new List<Aparelho>();
            return aparelhos.OfType<JObject>().Select(a =>
            {
                // UsoHa stays null unless it comes as an integer, so a null or text value means
                // the device has never been used rather than zero seconds.
                var usoHa = a["UsoHa"]?.Type == JTokenType.Integer ? a.Value<int?>("UsoHa") : null;
                // Missing fields default to 0 or an empty string; FuncCodigo 0 later places the
                // device in the group with no employee.
                return new Aparelho(a.Value<int?>("FuncCodigo") ?? 0, a.Value<string>("FuncNome") ?? "",
                    a.Value<string>("IdUnico") ?? "", a.Value<string>("Nome") ?? "",
                    a.Value<int?>("CriadoHa") ?? 0, usoHa);
            }).ToList();
        }

        /// <summary>
        /// Convite de uso único para vincular um aparelho; a validade vem em segundos (dez minutos se faltar).
        /// </summary>
        internal sealed record Convite(int Id, string Codigo, int Validade)
        {
            /// <summary>Texto do QR Code: o prefixo "BSAPP1:" seguido do código.</summary>
            public string Texto => "BSAPP1:" + Codigo;

            /// <summary>O mesmo código, em grupos de quatro, para digitar à mão quando não dá para ler o QR Code.</summary>
            public string Legivel => string.Join("-", Enumerable.Range(0, (Codigo.Length + 3) / 4).Select(
                i => Codigo.Substring(i * 4, Math.Min(4, Codigo.Length - i * 4))));
        }

        public static Task<Resposta> CriarConvite(int funcCodigo, string funcNome) =>
            Chamar("convite_criar", new JObject { ["FuncCodigo"] = funcCodigo, ["FuncNome"] = funcNome });

        public static Convite? LerConvite(JObject corpo)
        {
            if (corpo["Convite"] is not JObject c)
                return null;
            // A convite with Id 0 or an empty code is treated as absent, and Validade falls back
            // to 600 seconds.
            var id = c.Value<int?>("Id") ?? 0;
            var codigo = c.Value<string>("Codigo") ?? "";
            return id > 0 && codigo.Length > 0 ? new Convite(id, codigo, c.Value<int?>("Validade") ?? 600) : null;
        }

        /// <summary>
        /// Situação de um convite: se existe, se já foi usado, os segundos restantes e o aparelho que o usou.
        /// </summary>
        internal sealed record SituacaoConvite(bool Existe, bool Usado, int Restante, string Aparelho);

        public static Task<Resposta> StatusConvite(int id) => Chamar("convite_status", new JObject { ["Id"] = id });

        public static SituacaoConvite LerSituacao(JObject corpo)
        {
            // Without a "Convite" object every field takes its default, so the result reads as not
            // existing and not used.
            var c = corpo["Convite"] as JObject ?? new JObject();
            return new SituacaoConvite(c.Value<bool?>("Existe") ?? false, c.Value<bool?>("Usado") ?? false,
                c.Value<int?>("Restante") ?? 0, c.Value<string>("Aparelho") ?? "");
        }

        public static Task<Resposta> CancelarConvite(int id) => Chamar("convite_cancelar", new JObject { ["Id"] = id });

        /// <summary>
        /// Tira da conta o aparelho do funcionário informado.
        /// </summary>
        public static Task<Resposta> RemoverAparelho(int funcCodigo) =>
            Chamar("aparelho_remover", new JObject { ["FuncCodigo"] = funcCodigo });

        /// <summary>
        /// Tira da conta o aparelho pelo IdUnico exibido na lista.
        /// </summary>
        public static Task<Resposta> RemoverAparelho(string idUnico) =>
            Chamar("aparelho_remover", new JObject { ["IdUnico"] = idUnico });

        /// <summary>Ações que só mexem em aparelhos e convites; sem o campo Ativo, não mudam o sinal AppLigado.</summary>
        private static readonly HashSet<string> AcoesDeAparelhos = new()
            { "config", "aparelhos", "aparelho_remover", "convite_status", "convite_cancelar" };
    }
}
