// Stand-in for the banks' boleto APIs (Sicoob Cobrança V3 and Bradesco cobrança): a local HTTP service on 127.0.0.1.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BrinoNor.Stubs
{
    /// <summary>
    /// Registers the slips sent to it (computing barcode, digitable line and a Pix BR Code) and
    /// answers queries, second copies and write-offs from what it holds. Reached by setting the
    /// slip account's Webservice.Ambiente to <see cref="Sicoob"/> or <see cref="Bradesco"/>.
    /// </summary>
    public sealed class BancoBoletosServidor : IDisposable
    {
        private readonly HttpListener ouvinte = new();
        private readonly object trava = new();
        private readonly Dictionary<string, JObject> boletos = new();
        private readonly HashSet<string> tokens = new();

        public string Endereco { get; }
        public string Sicoob => Endereco + "sicoob";
        public string Bradesco => Endereco + "bradesco";

        private BancoBoletosServidor(int porta)
        {
            Endereco = $"http://127.0.0.1:{porta}/";
            ouvinte.Prefixes.Add(Endereco);
            ouvinte.Start();
            Task.Run(Laco);
        }

        public static BancoBoletosServidor Iniciar()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int porta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return new BancoBoletosServidor(porta);
        }

        public void Dispose() { try { ouvinte.Close(); } catch { } }

        /// <summary>The payer pays the slip (what the bank learns from the clearing house).</summary>
        public bool Liquidar(string banco, long nossoNumero)
        {
            lock (trava)
            {
                if (!boletos.TryGetValue(banco + nossoNumero, out var b) || (string)b["situacao"] != "Em Aberto") return false;
                b["situacao"] = "Liquidado";
                b["pagoEm"] = DateTime.Today.ToString("yyyyMMdd");
                ((JArray)b["historico"]).Add($"Liquidado em {DateTime.Today:dd/MM/yyyy}");
                return true;
            }
        }

        private async Task Laco()
        {
            while (ouvinte.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await ouvinte.GetContextAsync(); } catch { return; }
                try { Atender(ctx); }
                catch (Exception ex) { Responder(ctx, 500, new JObject { ["erro"] = ex.Message }); }
            }
        }

        private static void Responder(HttpListenerContext ctx, int status, JToken corpo)
        {
            ctx.Response.StatusCode = status;
            if (corpo != null)
            {
                var b = Encoding.UTF8.GetBytes(corpo.ToString());
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(b, 0, b.Length);
            }
            ctx.Response.Close();
        }

        private void Atender(HttpListenerContext ctx)
        {
            string caminho = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            string corpo = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string metodo = ctx.Request.HttpMethod;
            if (caminho.EndsWith("/token"))
            {
                var form = corpo.Split('&').Select(p => p.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1]));
                // Any non-empty client_id gets a token here, and no secret, certificate or other
                // credential is checked, while a bank's token endpoint authenticates the client
                // before it issues one.
                if (!form.TryGetValue("client_id", out var id) || id.Length == 0) { Responder(ctx, 401, new JObject { ["error"] = "invalid_client" }); return; }
                string token = Guid.NewGuid().ToString("N");
                // Tokens stay valid for as long as this server runs: expires_in is reported as 300
                // but never enforced, whereas an OAuth token from a bank stops working once that
                // time has passed.
                lock (trava) tokens.Add(token);
                Responder(ctx, 200, new JObject { ["access_token"] = token, ["expires_in"] = 300, ["token_type"] = "Bearer" });
                return;
            }
            string auth = ctx.Request.Headers["Authorization"] ?? "";
            lock (trava)
                if (!auth.StartsWith("Bearer ") || !tokens.Contains(auth.Substring(7))) { Responder(ctx, 401, new JObject { ["mensagens"] = new JArray(new JObject { ["mensagem"] = "Token inválido", ["codigo"] = "401" }) }); return; }

            if (caminho.StartsWith("/sicoob")) Sicoob_(ctx, caminho.Substring(7), metodo, corpo);
            else if (caminho.StartsWith("/bradesco")) Bradesco_(ctx, caminho.Substring(9), corpo);
            else Responder(ctx, 404, null);
        }

        private static JObject ErroSicoob(string msg) => new() { ["mensagens"] = new JArray(new JObject { ["mensagem"] = msg, ["codigo"] = "5001" }) };

        private void Sicoob_(HttpListenerContext ctx, string caminho, string metodo, string corpo)
        {
            var q = ctx.Request.QueryString;
            if (metodo == "POST" && caminho == "/boletos")
            {
                var p = JObject.Parse(corpo);
                long nosso = (long)p["nossoNumero"];
                decimal valor = (decimal)p["valor"];
                if (nosso <= 0 || valor <= 0 || !DateTime.TryParse((string)p["dataVencimento"], CultureInfo.InvariantCulture, DateTimeStyles.None, out var venc))
                { Responder(ctx, 400, ErroSicoob("Nosso número, valor e vencimento são obrigatórios.")); return; }
                string livre = "1" + "0001" + ((int)p["codigoModalidade"]).ToString("00") + ((long)p["numeroCliente"]).ToString("0000000").PadLeft(7, '0').Substring(0, 7) + nosso.ToString("00000000") + "001";
                lock (trava)
                {
                    if (boletos.ContainsKey("sicoob" + nosso)) { Responder(ctx, 400, ErroSicoob($"Nosso número {nosso} já registrado.")); return; }
                    var b = Registrar("756", livre, valor, venc, (string)p["pagador"]?["nome"] ?? "", p);
                    boletos["sicoob" + nosso] = b;
                    Responder(ctx, 201, new JObject { ["resultado"] = ResultadoSicoob(b) });
                }
                return;
            }
            if (metodo == "GET" && (caminho == "/boletos" || caminho == "/boletos/segunda-via"))
            {
                lock (trava)
                {
                    if (!boletos.TryGetValue("sicoob" + q["nossoNumero"], out var b)) { Responder(ctx, 404, ErroSicoob("Boleto não encontrado.")); return; }
                    Responder(ctx, 200, new JObject { ["resultado"] = ResultadoSicoob(b) });
                }
                return;
            }
            var partes = caminho.Split('/');
            if (metodo == "PATCH" && partes.Length == 4 && partes[1] == "boletos" && partes[3] == "baixar")
            {
                lock (trava)
                {
                    if (!boletos.TryGetValue("sicoob" + partes[2], out var b)) { Responder(ctx, 404, ErroSicoob("Boleto não encontrado.")); return; }
                    if ((string)b["situacao"] != "Em Aberto") { Responder(ctx, 400, ErroSicoob("Boleto " + b["situacao"] + ", não pode ser baixado.")); return; }
                    b["situacao"] = "Baixado";
                    ((JArray)b["historico"]).Add($"Baixa solicitada em {DateTime.Today:dd/MM/yyyy}");
                }
                Responder(ctx, 204, null);
                return;
            }
            Responder(ctx, 404, ErroSicoob("Rota não encontrada."));
        }

        private static JObject ResultadoSicoob(JObject b)
        {
            var r = (JObject)b["pedido"].DeepClone();
            r["codigoBarras"] = b["codigoBarras"];
            r["linhaDigitavel"] = b["linhaDigitavel"];
            r["qrCode"] = b["qrCode"];
            r["situacaoBoleto"] = b["situacao"];
            r["listaHistorico"] = new JArray(((JArray)b["historico"]).Select(h => new JObject { ["descricaoHistorico"] = h }));
            return r;
        }

        private void Bradesco_(HttpListenerContext ctx, string caminho, string corpo)
        {
            var p = JObject.Parse(corpo);
            if (caminho == "/boleto/cobranca-registro/v1/cobranca")
            {
                long nosso = (long)p["nuTitulo"];
                decimal valor = (long)p["vlNominalTitulo"] / 100M;
                if (nosso <= 0 || valor <= 0 || !DateTime.TryParseExact((string)p["dtVencimentoTitulo"], "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var venc))
                { Responder(ctx, 400, new JObject { ["apierro"] = new JObject { ["mensagem"] = "Título, valor e vencimento são obrigatórios." } }); return; }
                string neg = ((long)p["nuNegociacao"]).ToString().PadLeft(11, '0');
                string livre = neg.Substring(0, 4) + "09" + nosso.ToString("00000000000") + neg.Substring(neg.Length - 7) + "0";
                lock (trava)
                {
                    if (boletos.ContainsKey("bradesco" + nosso)) { Responder(ctx, 400, new JObject { ["apierro"] = new JObject { ["mensagem"] = $"Título {nosso} já registrado." } }); return; }
                    var b = Registrar("237", livre, valor, venc, (string)p["nomePagador"] ?? "", p);
                    boletos["bradesco" + nosso] = b;
                    Responder(ctx, 200, new JObject { ["snumero10"] = nosso.ToString(), ["codBarras10"] = b["codigoBarras"], ["linhaDig10"] = b["linhaDigitavel"], ["wqrcdPdraoMercd"] = b["qrCode"], ["status10"] = "A VENCER", ["codStatus10"] = 1 });
                }
                return;
            }
            JObject t;
            lock (trava)
                if (!boletos.TryGetValue("bradesco" + (long)p["nossoNumero"], out t)) { Responder(ctx, 404, new JObject { ["apierro"] = new JObject { ["mensagem"] = "Título não encontrado." } }); return; }
            if (caminho == "/boleto/cobranca-consulta-titulo/v1/consultar")
            {
                var ped = (JObject)t["pedido"];
                lock (trava)
                    Responder(ctx, 200, new JObject
                    {
                        ["snumero"] = ped["nuTitulo"].ToString(), ["linhaDig"] = t["linhaDigitavel"], ["codBarras"] = t["codigoBarras"], ["semvQrcode"] = t["qrCode"],
                        ["valMoeda"] = ped["vlNominalTitulo"], ["dataVencto"] = ped["dtVencimentoTitulo"], ["nomeSacado"] = ped["nomePagador"], ["endSacado"] = ped["logradouroPagador"],
                        ["baiSacado"] = ped["bairroPagador"], ["cidSacado"] = ped["municipioPagador"], ["ufSacado"] = ped["ufPagador"], ["status"] = t["situacao"],
                        ["codStatus"] = 1, ["dtPagto"] = (string)t["situacao"] == "Liquidado" ? int.Parse((string)t["pagoEm"]) : 0,
                        ["codBaixa"] = (string)t["situacao"] == "Baixado" ? 57 : 0, ["descBaixa"] = ((JArray)t["historico"]).Last.ToString()
                    });
                return;
            }
            if (caminho == "/boleto/cobranca-baixa/v1/baixar")
            {
                lock (trava)
                {
                    if ((string)t["situacao"] != "Em Aberto") { Responder(ctx, 400, new JObject { ["apierro"] = new JObject { ["mensagem"] = "Título " + t["situacao"] + ", não pode ser baixado." } }); return; }
                    t["situacao"] = "Baixado";
                    ((JArray)t["historico"]).Add($"Baixa solicitada em {DateTime.Today:dd/MM/yyyy}");
                }
                Responder(ctx, 200, new JObject { ["status"] = 200, ["mensagem"] = "Baixa efetuada.", ["dados"] = new JObject { ["status"] = 57, ["statusAnterior"] = 1 } });
                return;
            }
            Responder(ctx, 404, null);
        }

        /// <summary>Barcode (44) and digitable line (47) in the FEBRABAN layout, plus a Pix BR Code.</summary>
        private static JObject Registrar(string banco, string livre, decimal valor, DateTime venc, string nome, JObject pedido)
        {
            int dias = (venc.Date - new DateTime(1997, 10, 7)).Days;
            int fator = dias > 9999 ? (dias - 10000) % 9000 + 1000 : dias;
            string semDv = banco + "9" + fator.ToString("0000") + ((long)Math.Round(valor * 100)).ToString("0000000000") + livre;
            string barras = semDv.Substring(0, 4) + Mod11(semDv) + semDv.Substring(4);
            string C(string s) => s + Mod10(s);
            string linha = C(barras.Substring(0, 4) + livre.Substring(0, 5)) + C(livre.Substring(5, 10)) + C(livre.Substring(15, 10)) + barras[4] + barras.Substring(5, 14);
            string txid = "BOL" + livre.Substring(livre.Length - 11);
            string F(string id, string v) => id + v.Length.ToString("00") + v;
            string pix = F("00", "01") + F("26", F("00", "br.gov.bcb.pix") + F("25", "pix.local/cob/" + txid)) + F("52", "0000") + F("53", "986")
                + F("54", valor.ToString("0.00", CultureInfo.InvariantCulture)) + F("58", "BR") + F("59", new string(nome.Take(25).ToArray()).Length > 0 ? new string(nome.Take(25).ToArray()) : "PAGADOR")
                + F("60", "BRASILIA") + F("62", F("05", txid)) + "6304";
            pix += Crc16(pix).ToString("X4");
            return new JObject
            {
                ["pedido"] = pedido, ["codigoBarras"] = barras, ["linhaDigitavel"] = linha, ["qrCode"] = pix,
                ["situacao"] = "Em Aberto", ["historico"] = new JArray($"Registrado em {DateTime.Today:dd/MM/yyyy}")
            };
        }

        private static int Mod10(string s)
        {
            int soma = 0, peso = 2;
            for (int i = s.Length - 1; i >= 0; i--, peso = 3 - peso)
            {
                int v = (s[i] - '0') * peso;
                soma += v / 10 + v % 10;
            }
            return (10 - soma % 10) % 10;
        }

        private static int Mod11(string s)
        {
            int soma = 0, peso = 2;
            for (int i = s.Length - 1; i >= 0; i--, peso = peso == 9 ? 2 : peso + 1) soma += (s[i] - '0') * peso;
            int dv = 11 - soma % 11;
            return dv is 0 or 1 or 10 or 11 ? 1 : dv;
        }

        private static int Crc16(string s)
        {
            int crc = 0xFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                crc ^= b << 8;
                for (int i = 0; i < 8; i++) crc = (crc & 0x8000) != 0 ? (crc << 1 ^ 0x1021) & 0xFFFF : crc << 1 & 0xFFFF;
            }
            return crc;
        }
    }
}
