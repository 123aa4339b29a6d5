using System.Globalization;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BrinoNor.Boletos.Bancos.Sicoob_V3
{
    /// <summary>
    /// Cliente da API de Cobrança Bancária V3 do Sicoob: registro, consulta, 2ª via e baixa.
    /// Webservice.Ambiente com um endereço (http...) aponta a API para outro servidor (homologação).
    /// </summary>
    public static class SicoobV3
    {
        public const string UrlApi = "https://api.sicoob.com.br/cobranca-bancaria/v3";
        public const string UrlToken = "https://auth.sicoob.com.br/auth/realms/cooperado/protocol/openid-connect/token";

        internal static readonly JsonSerializerOptions Json = new()
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };

        static string Base(ConfigCedenteBoleto c) => c.Webservice.Ambiente.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? c.Webservice.Ambiente.TrimEnd('/') : UrlApi;
        static string Token(ConfigCedenteBoleto c) => c.Webservice.Ambiente.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? Base(c) + "/token" : UrlToken;
        static long Num(string s) => long.TryParse(new string((s ?? "").Where(char.IsDigit).ToArray()), out var n) ? n : 0;
        static string Dia(DateTime? d) => d?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        static string ArquivoPdf(ConfigCedenteBoleto c, string num) => Path.Combine(c.Webservice.PathArquivoIni, "BoletosPdf", "Boleto" + num + ".pdf");

        /// <summary>
        /// Envia com o certificado do cedente (.pfx), o client_id e o token OAuth. Um 401 invalida o
        /// token guardado e o pedido vai mais uma vez com um token novo.
        /// </summary>
        static async Task<(HttpStatusCode Status, string Corpo)> Enviar(ConfigCedenteBoleto c, Func<HttpRequestMessage> pedido)
        {
            using var handler = new HttpClientHandler();
            if (c.Webservice.ArquivoPfx.Length > 0 && File.Exists(c.Webservice.ArquivoPfx))
                handler.ClientCertificates.Add(new X509Certificate2(c.Webservice.ArquivoPfx, c.Webservice.SenhaPfx));
            using var http = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(60) };
            var token = new TokenCache(http, Token(c), c.CedenteWebservice.ClientID, Path.Combine(Global.DiretorioConfigInterno, $"TokenSicoob{c.Id}.bin"));
            for (int tentativa = 0; ; tentativa++)
            {
                using var req = pedido();
                req.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", await token.GetAccessTokenAsync());
                req.Headers.Add("client_id", c.CedenteWebservice.ClientID);
                using var resp = await http.SendAsync(req);
                var corpo = await resp.Content.ReadAsStringAsync();
                if (resp.StatusCode != HttpStatusCode.Unauthorized || tentativa > 0) return (resp.StatusCode, corpo);
                token.Invalidar();
            }
        }

        static bool Ok(HttpStatusCode s) => (int)s >= 200 && (int)s < 300;

        static string Erro(HttpStatusCode status, string corpo)
        {
            try
            {
                var erro = JsonSerializer.Deserialize<RetornoErroSicoobV3>(corpo, Json);
                if (erro?.Mensagens?.Length > 0) return string.Join("\n", erro.Mensagens.Select(m => $"{m.Codigo} {m.Mensagem}".Trim()));
            }
            catch (JsonException) { }
            return $"HTTP {(int)status}: {Resumo(corpo, 300)}";
        }

        internal static BoletoPayload Payload(Titulo t, ConfigCedenteBoleto c)
        {
            bool juros = JurosMulta.TemJuros(t);
            return new BoletoPayload
            {
                NumeroCliente = Num(c.Cedente.CodigoCedente.Length > 0 ? c.Cedente.CodigoCedente : c.Cedente.Convenio),
                CodigoModalidade = (int)Math.Max(1, Num(c.Cedente.Modalidade)),
                NumeroContaCorrente = Num(c.Cedente.Conta + c.Cedente.ContaDigito),
                NossoNumero = Num(t.NumeroDocumento),
                IdentificacaoEmissaoBoleto = 2,
                IdentificacaoDistribuicaoBoleto = 2,
                Valor = t.ValorDocumento,
                TipoDesconto = t.ValorDesconto > 0 && t.DataDesconto.HasValue ? (int)t.TipoDesconto : 0,
                TipoMulta = JurosMulta.TemMulta(t) ? (t.MultaValorFixo ? 1 : 2) : 0,
                DataMulta = JurosMulta.TemMulta(t) ? Dia(t.DataMulta) : null,
                ValorMulta = JurosMulta.TemMulta(t) ? t.PercentualMulta : null,
                // Taxa mensal vai como taxa; os demais codigos vao em reais por dia.
                TipoJurosMora = !juros ? 3 : t.CodigoMoraJuros == ACBrLib.Boleto.CodigoJuros.Taxa_Mensal ? 2 : 1,
                DataJurosMora = juros ? Dia(t.DataMoraJuros) : null,
                ValorJurosMora = !juros ? null : t.CodigoMoraJuros == ACBrLib.Boleto.CodigoJuros.Taxa_Mensal ? t.ValorMoraJuros : JurosMulta.JurosPorDia(t),
                NumeroParcela = 1,
                Aceite = t.Aceite == 1,
                CodigoNegativacao = t.DiasDeNegativacao > 0 ? 1 : 3,
                CodigoProtesto = t.DiasDeProtesto > 0 ? 1 : 3,
                CodigoEspecieDocumento = t.Especie.Length > 0 ? t.Especie : "DM",
                DataEmissao = Dia(t.DataDocumento),
                SeuNumero = t.SeuNumero,
                IdentificacaoBoletoEmpresa = t.SeuNumero,
                DataVencimento = Dia(t.Vencimento),
                Pagador = new PagadorSicoob
                {
                    Nome = t.Pagador.Nome,
                    NumeroCpfCnpj = new string(t.Pagador.CNPJCPF.Where(char.IsDigit).ToArray()),
                    Endereco = (t.Pagador.Logradouro + ", " + t.Pagador.Numero).Trim(' ', ','),
                    Bairro = t.Pagador.Bairro,
                    Cidade = t.Pagador.Cidade,
                    Cep = new string(t.Pagador.CEP.Where(char.IsDigit).ToArray()),
                    Uf = t.Pagador.UF
                },
                MensagensInstrucao = JurosMulta.InstrucoesBanco(t),
                GerarPdf = false,
                CodigoCadastrarPIX = 1
            };
        }

        /// <summary>Completa o título com o que o banco devolveu e grava o PDF dele.</summary>
        static string GravarPdf(Titulo t, Resultado r, ConfigCedenteBoleto c, string num)
        {
            t.LinhaDigitavel = r.LinhaDigitavel ?? t.LinhaDigitavel;
            t.CodigoBarras = r.CodigoBarras ?? t.CodigoBarras;
            t.PixQrCodePayload = r.QrCode ?? t.PixQrCodePayload;
            t.BancoCodigo = "756";
            t.BancoNome = "SICOOB";
            t.BeneficiarioNome = c.Cedente.Nome;
            t.BeneficiarioCnpjCpf = c.Cedente.CNPJCPF;
            t.BeneficiarioEndereco = $"{c.Cedente.Logradouro}, {c.Cedente.NumeroRes} - {c.Cedente.Bairro} - {c.Cedente.Cidade}/{c.Cedente.UF}";
            t.AgenciaCodigoBeneficiario = $"{c.Cedente.Agencia}/{(c.Cedente.CodigoCedente.Length > 0 ? c.Cedente.CodigoCedente : c.Cedente.Convenio)}";
            if (r.NossoNumero > 0) t.NossoNumero = r.NossoNumero.ToString();
            string pdf = ArquivoPdf(c, num);
            Directory.CreateDirectory(Path.GetDirectoryName(pdf));
            if (!string.IsNullOrEmpty(r.PdfBoleto)) File.WriteAllBytes(pdf, Convert.FromBase64String(r.PdfBoleto));
            else Boletos.GerarPdf(t, pdf);
            return pdf;
        }

        public static async Task<RetornoRegistroPadrao> EnviarBoleto(Titulo titulo, ConfigCedenteBoleto config)
        {
            try
            {
                var corpo = JsonSerializer.Serialize(Payload(titulo, config), Json);
                var (status, texto) = await Enviar(config, () => new HttpRequestMessage(HttpMethod.Post, Base(config) + "/boletos") { Content = new StringContent(corpo, Encoding.UTF8, "application/json") });
                if (!Ok(status)) return new RetornoRegistroPadrao { MsgErro = Erro(status, texto) };
                var r = JsonSerializer.Deserialize<RetornoBoletoSicoobV3>(texto, Json)?.Resultado;
                if (r == null) return new RetornoRegistroPadrao { MsgErro = "Resposta do Sicoob sem resultado: " + Resumo(texto, 300) };
                var pdf = GravarPdf(titulo, r, config, Num(titulo.NumeroDocumento).ToString());
                string pathIni = Path.Combine(config.Webservice.PathArquivoIni, "BoletosIni", "Boleto" + titulo.NumeroDocumento + ".txt");
                if (File.Exists(pathIni)) File.WriteAllText(pathIni, Newtonsoft.Json.JsonConvert.SerializeObject(titulo));
                return new RetornoRegistroPadrao
                {
                    Valor = r.Valor,
                    CodigoBarras = r.CodigoBarras ?? "",
                    LinhaDigitavel = r.LinhaDigitavel ?? "",
                    QrCode = r.QrCode ?? "",
                    PdfBoleto = pdf
                };
            }
            catch (HttpRequestException ex) { return new RetornoRegistroPadrao { MsgErro = "Não foi possível conectar ao Sicoob: " + MotivoDe(ex) }; }
            catch (Exception ex) when (ex is InvalidOperationException or TimeoutException or JsonException) { return new RetornoRegistroPadrao { MsgErro = ex.Message }; }
        }

        static string Chave(ConfigCedenteBoleto c, string nossoNumero)
            => $"numeroCliente={Num(c.Cedente.CodigoCedente.Length > 0 ? c.Cedente.CodigoCedente : c.Cedente.Convenio)}&codigoModalidade={Math.Max(1, Num(c.Cedente.Modalidade))}&nossoNumero={Num(nossoNumero)}";

        public static async Task<List<ConsultaBoletoPadrao>> ConsultarBoletosAsync(List<string> numBoletos, ConfigCedenteBoleto config)
        {
            var lista = new List<ConsultaBoletoPadrao>();
            foreach (var num in numBoletos)
            {
                var item = new ConsultaBoletoPadrao { SeuNumero = num };
                try
                {
                    var (status, texto) = await Enviar(config, () => new HttpRequestMessage(HttpMethod.Get, Base(config) + "/boletos?" + Chave(config, num)));
                    if (!Ok(status)) { item.Erro = $"Boleto {num}: " + Erro(status, texto); lista.Add(item); continue; }
                    var r = JsonSerializer.Deserialize<RetConsBolSicoobV3>(texto, Json)?.resultado;
                    if (r == null) { item.Erro = $"Boleto {num}: resposta sem resultado."; lista.Add(item); continue; }
                    item.NossoNumero = r.nossoNumero.ToString();
                    if (DateTime.TryParse(r.dataVencimento, CultureInfo.InvariantCulture, DateTimeStyles.None, out var venc)) item.DataVencimento = venc;
                    // 1 = em aberto, 2 = liquidado (pago), 3 = baixado.
                    item.BaixaCodigo = (r.situacaoBoleto ?? "").ToLowerInvariant() switch
                    {
                        "em aberto" => 1,
                        "liquidado" => 2,
                        "baixado" => 3,
                        _ => 0
                    };
                    item.BaixaDesc = r.listaHistorico?.LastOrDefault()?.descricaoHistorico ?? r.situacaoBoleto ?? "";
                }
                catch (HttpRequestException ex) { item.Erro = $"Boleto {num}: " + MotivoDe(ex); }
                lista.Add(item);
            }
            return lista;
        }

        public static async Task<RetornoRegistroPadrao> Consultar2ViaAsync(string numBoleto, string pathIni, ConfigCedenteBoleto config)
        {
            try
            {
                var (status, texto) = await Enviar(config, () => new HttpRequestMessage(HttpMethod.Get, Base(config) + "/boletos/segunda-via?" + Chave(config, numBoleto) + "&gerarPdf=true"));
                if (!Ok(status)) return new RetornoRegistroPadrao { MsgErro = Erro(status, texto) };
                var r = JsonSerializer.Deserialize<RetornoBoletoSicoobV3>(texto, Json)?.Resultado;
                if (r == null) return new RetornoRegistroPadrao { MsgErro = "Resposta do Sicoob sem resultado." };
                var t = File.Exists(pathIni) ? Newtonsoft.Json.JsonConvert.DeserializeObject<Titulo>(File.ReadAllText(pathIni)) ?? new Titulo() : new Titulo();
                t.ValorDocumento = r.Valor;
                if (DateTime.TryParse(r.DataVencimento, CultureInfo.InvariantCulture, DateTimeStyles.None, out var venc)) t.Vencimento = venc;
                if (DateTime.TryParse(r.DataEmissao, CultureInfo.InvariantCulture, DateTimeStyles.None, out var emis)) t.DataDocumento = emis;
                t.NumeroDocumento = numBoleto;
                t.SeuNumero = r.SeuNumero ?? t.SeuNumero;
                if (r.Pagador != null)
                {
                    t.Pagador.Nome = r.Pagador.Nome;
                    t.Pagador.CNPJCPF = r.Pagador.NumeroCpfCnpj;
                    t.Pagador.Logradouro = r.Pagador.Endereco;
                    t.Pagador.Bairro = r.Pagador.Bairro;
                    t.Pagador.Cidade = r.Pagador.Cidade;
                    t.Pagador.CEP = r.Pagador.Cep;
                    t.Pagador.UF = r.Pagador.Uf;
                }
                return new RetornoRegistroPadrao { Valor = r.Valor, CodigoBarras = r.CodigoBarras ?? "", LinhaDigitavel = r.LinhaDigitavel ?? "", QrCode = r.QrCode ?? "", PdfBoleto = GravarPdf(t, r, config, numBoleto) };
            }
            catch (HttpRequestException ex) { return new RetornoRegistroPadrao { MsgErro = "Não foi possível conectar ao Sicoob: " + MotivoDe(ex) }; }
            catch (Exception ex) when (ex is InvalidOperationException or TimeoutException or JsonException) { return new RetornoRegistroPadrao { MsgErro = ex.Message }; }
        }

        public static async Task<KeyValuePair<bool, string>> CancelarBoletosAsync(Titulo titulo, ConfigCedenteBoleto config)
        {
            try
            {
                var corpo = JsonSerializer.Serialize(new { numeroCliente = Num(config.Cedente.CodigoCedente.Length > 0 ? config.Cedente.CodigoCedente : config.Cedente.Convenio), codigoModalidade = Math.Max(1, Num(config.Cedente.Modalidade)) });
                var (status, texto) = await Enviar(config, () => new HttpRequestMessage(new HttpMethod("PATCH"), Base(config) + $"/boletos/{Num(titulo.NumeroDocumento)}/baixar") { Content = new StringContent(corpo, Encoding.UTF8, "application/json") });
                if (!Ok(status)) return new KeyValuePair<bool, string>(false, Erro(status, texto));
                return new KeyValuePair<bool, string>(true, $"Baixa solicitada em {DateTime.Now:dd/MM/yyyy HH:mm}");
            }
            catch (HttpRequestException ex) { return new KeyValuePair<bool, string>(false, "Não foi possível conectar ao Sicoob: " + MotivoDe(ex)); }
            catch (Exception ex) when (ex is InvalidOperationException or TimeoutException) { return new KeyValuePair<bool, string>(false, ex.Message); }
        }

        /// <summary>O motivo mais interno de uma falha de conexão (DNS, recusa, TLS...).</summary>
        public static string MotivoDe(HttpRequestException ex)
        {
            Exception e = ex;
            while (e.InnerException != null) e = e.InnerException;
            return e.Message;
        }

        /// <summary>Texto numa linha só, cortado em max caracteres.</summary>
        public static string Resumo(string texto, int max)
        {
            var s = string.Join(" ", (texto ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            return s.Length <= max ? s : s.Substring(0, max) + "...";
        }
    }
}
