// Stand-in for the maker's phone-app sync server (AppSyncBrinoNor.php): a local HTTP service on 127.0.0.1.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BrinoNor.Stubs
{
    /// <summary>
    /// Keeps what the program and the phone app post — accounts, devices, invites, the records each
    /// side sends, commands and their results — and answers every action from what it holds.
    /// Reached by pointing ServidorApp.Endereco (setting BRINONOR_APPSYNC) at <see cref="Endereco"/>.
    /// Only accounts it holds are answered; their state (Motivo) decides Liberado.
    /// </summary>
    public sealed class AppSyncServidor : IDisposable
    {
        private readonly HttpListener ouvinte = new();
        private readonly object trava = new();
        private readonly Dictionary<string, (string Senha, string Motivo)> contas = new();
        private int proximoId = 1;

        public string Endereco { get; }
        public bool Ativo { get; set; } = true;
        public List<JObject> Aparelhos { get; } = new();
        public Dictionary<int, JObject> Convites { get; } = new();
        /// <summary>What the program sent ("enviar"), by "Tipo|GuidApp".</summary>
        public Dictionary<string, JObject> Recebidos { get; } = new();
        /// <summary>What the app sent and the program has not confirmed yet ("pendentes").</summary>
        public List<JObject> DoApp { get; } = new();
        public List<JObject> Comandos { get; } = new();
        public Dictionary<int, JObject> Resultados { get; } = new();
        public JToken? Credenciais { get; private set; }
        public string ChaveWhatsApp { get; private set; } = "";
        public int Pulsos { get; private set; }

        private AppSyncServidor(int porta)
        {
            Endereco = $"http://127.0.0.1:{porta}/AppSyncBrinoNor.php";
            ouvinte.Prefixes.Add($"http://127.0.0.1:{porta}/");
            ouvinte.Start();
            Task.Run(Laco);
        }

        public static AppSyncServidor Iniciar()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int porta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return new AppSyncServidor(porta);
        }

        public void Dispose() { try { ouvinte.Close(); } catch { } }

        /// <summary>An account of the service; motivo "" = released, else bloqueado/sem_acesso/vencido.</summary>
        public void Conta(string cpf, string senha, string motivo = "") { lock (trava) contas[cpf] = (senha, motivo); }

        /// <summary>The phone app sends a record (cliente, venda, gasto…).</summary>
        public void AppEnvia(string tipo, string guid, JObject dados)
        { lock (trava) DoApp.Add(new JObject { ["Tipo"] = tipo, ["GuidApp"] = guid, ["Hash"] = dados.ToString().GetHashCode().ToString("x"), ["Dados"] = dados }); }

        /// <summary>The phone app asks for a command (a task, an order document…); returns its Id.</summary>
        public int AppPede(JObject comando)
        {
            lock (trava) { int id = proximoId++; comando["Id"] = id; Comandos.Add(comando); return id; }
        }

        /// <summary>The phone app uses an invite code (the QR): the device joins the account.</summary>
        public bool AppUsaConvite(string codigo, string aparelho)
        {
            lock (trava)
            {
                var c = Convites.Values.FirstOrDefault(x => (string)x["Codigo"] == codigo && !(bool)x["Usado"]);
                if (c == null) return false;
                c["Usado"] = true; c["Aparelho"] = aparelho;
                Aparelhos.RemoveAll(a => (int)a["FuncCodigo"] == (int)c["FuncCodigo"]);
                Aparelhos.Add(new JObject { ["FuncCodigo"] = c["FuncCodigo"], ["FuncNome"] = c["FuncNome"], ["IdUnico"] = Guid.NewGuid().ToString("N"), ["Nome"] = aparelho, ["CriadoHa"] = 0, ["UsoHa"] = 0 });
                return true;
            }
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
            string resposta;
            try
            {
                using var leitor = new StreamReader(ctx.Request.InputStream, Encoding.UTF8);
                var corpo = JObject.Parse(leitor.ReadToEnd());
                lock (trava) resposta = Responder(corpo);
            }
            catch (Exception ex) { resposta = new JObject { ["ok"] = false, ["erro"] = ex.Message }.ToString(); }
            var bytes = Encoding.UTF8.GetBytes(resposta);
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private string Responder(JObject c)
        {
            string cpf = (string?)c["Cpf"] ?? "", senha = (string?)c["Senha"] ?? "", acao = (string?)c["Acao"] ?? "";
            if (!contas.TryGetValue(cpf, out var conta) || conta.Senha != senha) return "502";
            var r = new JObject { ["ok"] = true, ["Liberado"] = conta.Motivo.Length == 0 };
            if (conta.Motivo.Length > 0) { r["Motivo"] = conta.Motivo; return r.ToString(); }
            if (!Ativo && acao != "config") { r["Liberado"] = false; r["Motivo"] = "app_desativado"; return r.ToString(); }
            switch (acao)
            {
                case "config":
                    if (c["Ativo"]?.Type == JTokenType.Boolean) Ativo = (bool)c["Ativo"]!;
                    r["Ativo"] = Ativo;
                    break;
                case "aparelhos":
                    r["Aparelhos"] = new JArray(Aparelhos.Select(a => a.DeepClone()));
                    break;
                case "aparelho_remover":
                    r["Removidos"] = Aparelhos.RemoveAll(a => c["IdUnico"] != null ? (string?)a["IdUnico"] == (string?)c["IdUnico"] : (int)a["FuncCodigo"] == (int?)c["FuncCodigo"]);
                    break;
                case "convite_criar":
                {
                    int id = proximoId++;
                    string codigo = Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant();
                    Convites[id] = new JObject { ["Id"] = id, ["Codigo"] = codigo, ["Validade"] = 600, ["FuncCodigo"] = c["FuncCodigo"], ["FuncNome"] = c["FuncNome"], ["Usado"] = false, ["Aparelho"] = "", ["Criado"] = DateTime.UtcNow };
                    r["Convite"] = new JObject { ["Id"] = id, ["Codigo"] = codigo, ["Validade"] = 600 };
                    break;
                }
                case "convite_status":
                {
                    var cv = Convites.TryGetValue((int?)c["Id"] ?? 0, out var x) ? x : null;
                    int restante = cv == null ? 0 : Math.Max(0, 600 - (int)(DateTime.UtcNow - (DateTime)cv["Criado"]!).TotalSeconds);
                    r["Convite"] = new JObject { ["Existe"] = cv != null, ["Usado"] = cv != null && (bool)cv["Usado"]!, ["Restante"] = restante, ["Aparelho"] = cv?["Aparelho"] ?? "" };
                    break;
                }
                case "convite_cancelar":
                    Convites.Remove((int?)c["Id"] ?? 0);
                    break;
                case "pendentes":
                    r["Receber"] = new JArray(DoApp.Take(200).Select(x => x.DeepClone()));
                    break;
                case "confirmar":
                    foreach (var conf in (c["Confirmar"] as JArray ?? new JArray()).OfType<JObject>())
                        DoApp.RemoveAll(x => (string?)x["Tipo"] == (string?)conf["Tipo"] && (string?)x["GuidApp"] == (string?)conf["GuidApp"]);
                    break;
                case "enviar":
                {
                    var res = new JArray();
                    foreach (var reg in (c["Enviar"] as JArray ?? new JArray()).OfType<JObject>())
                    {
                        string chave = reg["Tipo"] + "|" + reg["GuidApp"];
                        bool igual = Recebidos.TryGetValue(chave, out var antes) && JToken.DeepEquals(antes["Dados"], reg["Dados"]);
                        Recebidos[chave] = reg;
                        res.Add(new JObject { ["Ok"] = true, ["Motivo"] = igual ? "igual" : "" });
                    }
                    r["Resultados"] = res;
                    break;
                }
                case "lista":
                {
                    string tipo = (string?)c["Tipo"] ?? "";
                    var guids = (c["Guids"] as JArray ?? new JArray()).Select(g => g.ToString()).ToHashSet();
                    var doTipo = Recebidos.Keys.Where(k => k.StartsWith(tipo + "|")).ToList();
                    var sobra = doTipo.Where(k => !guids.Contains(k.Substring(tipo.Length + 1))).ToList();
                    foreach (var k in sobra) Recebidos.Remove(k);
                    r["Excluidos"] = sobra.Count;
                    r["Faltam"] = new JArray(guids.Where(g => !Recebidos.ContainsKey(tipo + "|" + g)));
                    break;
                }
                case "comandos":
                    Pulsos++;
                    if ((bool?)c["Pegar"] == true)
                    {
                        var livres = Comandos.Where(x => x["Pego"] == null).Take(1).ToList();   // one command per call: the program runs one and asks again
                        foreach (var x in livres) x["Pego"] = true;
                        r["Comandos"] = new JArray(livres.Select(x => x.DeepClone()));
                    }
                    break;
                case "comando_resultado":
                    Resultados[(int?)c["Id"] ?? 0] = new JObject { ["Ok"] = c["Ok"], ["Resultado"] = c["Resultado"] };
                    break;
                case "func_credenciais":
                    Credenciais = c["Funcionarios"]?.DeepClone();
                    break;
                case "whatsapp_chave":
                    ChaveWhatsApp = (string?)c["Chave"] ?? "";
                    break;
                default:
                    return new JObject { ["ok"] = false, ["erro"] = "ação desconhecida: " + acao }.ToString();
            }
            return r.ToString();
        }
    }
}
