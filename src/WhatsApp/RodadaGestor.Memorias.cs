using BrinoNor.FenbeRo;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using Timer = System.Windows.Forms.Timer;

namespace BrinoNor.WhatsApp
{
    internal sealed partial class RodadaGestor
    {
        // Duas lojas respondendo pelo mesmo número: o produto vai para a que o compra bem mais
        // vezes que a outra. Sem essa distância, nenhuma é escolhida.
        internal static int? LojaQueCompra(int produto,
            List<(int Codigo, string Apelido, string Cnpj)> lojas,
            Dictionary<int, Dictionary<int, HistProduto>> hist)
        {
            var por = lojas.Select(l =>
            {
                hist.TryGetValue(l.Codigo, out var h);
                return (l.Codigo, h != null && h.TryGetValue(produto, out var p) ? p.Vezes : 0);
            }).OrderByDescending(x => x.Item2).ToList();
            // Vezes, não dias: a primeira precisa ter ao menos uma e passar de três vezes a segunda.
            if (por.Count < 2 || por[0].Item2 < 1 || por[1].Item2 * 3 > por[0].Item2) return null;
            return por[0].Codigo;
        }

        /// <summary>Com duas lojas no telefone e só uma já lançada no dia (há menos de três horas),
        /// devolve a outra, com o CNPJ da que já tem o pedido.</summary>
        (int Codigo, string Apelido, string Cnpj)? OutraLojaSemPedido(
            List<(int Codigo, string Apelido, string Cnpj)> lojas, DateTime dia)
        {
            if (lojas.Count != 2) return null;
            var com = lojas.Where(l => JaLancado(ItemDe(l.Codigo, false), dia, out _)).ToList();
            if (com.Count != 1) return null;
            // LancouEm and Agora() are compared in seconds, so 3 * 3600 means three hours. An
            // order older than that does not make the other store the receiver.
            if (Agora() - ItemDe(com[0].Codigo, false).LancouEm > 3 * 3600L) return null;
            var outra = lojas.First(l => l.Codigo != com[0].Codigo);
            // The CNPJ returned belongs to the store that already has the order, not to the one
            // chosen. The diagnostic message relies on that.
            return (outra.Codigo, outra.Apelido, com[0].Cnpj);
        }

        /// <summary>Telefone de mais de uma loja: reparte os itens do pedido entre as lojas — pela loja
        /// citada no título, pelo que cada uma costuma comprar, pela que ainda não tem o pedido do dia
        /// ou pelo histórico da lista inteira.</summary>
        private RodadaGestor.Entendimento PorHistoricoDoFone(Entendimento e, ClienteRodada c, string texto)
        {
            // Only plain additions with no orders already separated, and between 1 and 40 lines,
            // are redistributed. Anything else goes on as the model understood it.
            if (e.Tipo != "PEDIDO" && e.Tipo != "ACRESCENTAR" || e.Pedidos is { Count: > 0 }
                || e.Ajustes.Count > 40 || e.Ajustes.Count == 0) return e;
            if (e.Ajustes.Any(a => a.Acao != "add" || a.Texto.Length == 0)) return e;
            var lojas = LojasDoFone(c);
            if (lojas.Count < 2) return e;
            try
            {
                var dia = PedidoServico.DataDoPedido();
                var prods = PedidoServico.CarregarProdutosComSinonimos();
                var prodInfo = PedidoServico.CarregarProdutosInfo();
                var cli = ClienteRepository.LoadCliente(c.Codigo); if (cli.Id == 0) cli = new Client { Id = c.Codigo, Nome = "", ConversionData = new() };
                var hist = lojas.ToDictionary(l => l.Codigo, l => PedidoServico.Historico(l.Codigo, dia));
                var por = new List<(Ajuste A, int Loja)>();
                // Se a mensagem cita uma das lojas no título, é ela.
                var doTitulo = LojaDoTitulo(texto, lojas);
                if (doTitulo != null)
                {
                    Diagnostico($"{c.Apelido}: telefone de {lojas.Count} lojas e a mensagem diz a loja no título → {doTitulo.Value.Nome}.");
                    por = e.Ajustes.Select(a => (a, doTitulo.Value.Loja)).ToList();
                }
                else foreach (var a in e.Ajustes)
                {
                    var itens = PedidoServico.Interpretar(a.Texto, cli, prods, prodInfo, new Dictionary<int, HistProduto>());
                    // Um item SÓ por linha, e de uma loja clara; senão nada se separa por aqui.
                    if (itens.Count != 1 || itens[0].Codigo is not int cod || itens[0].NaoEncontrado) { por.Clear(); break; }
                    if (LojaQueCompra(cod, lojas, hist) is not int jx) { por.Clear(); break; }
                    por.Add((a, jx));
                }
                // Lista grande sem loja, quando uma das duas já tem o pedido do dia: é da outra.
                if (por.Count == 0 && e.Ajustes.Count >= 4)
                    if (OutraLojaSemPedido(lojas, dia) is { } outra)
                    {
                        Diagnostico($"{c.Apelido}: telefone de 2 lojas, {outra.Cnpj} já tem o pedido de {dia:dd/MM} e chegou uma lista inteira ({e.Ajustes.Count} itens) sem loja → é da outra loja, {outra.Apelido}.");
                        por = e.Ajustes.Select(a => (a, outra.Codigo)).ToList();
                    }
                if (por.Count == 0)
                    if (LojaPelaLista(e.Ajustes.Select(a => a.Texto), lojas, c.Codigo, out var porHist) is { } pela)
                    {
                        Diagnostico($"{c.Apelido}: telefone de {lojas.Count} lojas e a mensagem não cita loja → pelo histórico da lista toda é de {pela.Item2}: {porHist}.");
                        por = e.Ajustes.Select(a => (a, pela.Item1)).ToList();
                    }
                    else { Diagnostico($"{c.Apelido}: telefone de {lojas.Count} lojas e a mensagem não cita loja; não deu para escolher pelo histórico ({porHist})."); return e; }
                // A date stated in the message wins. If there is only a date phrase, the date the
                // model filled in is used, and failing that the day read from the text. Otherwise
                // the date is left empty.
                var data = ""; var (dt, frase) = DataDita(e.Data, texto);
                if (dt != null) data = dt.Value.ToString("yyyy-MM-dd");
                else if (frase.Length > 0) data = e.Data.Length > 0 ? e.Data : (LeitorMidia.DiaNoTexto(texto, DateTime.Today)?.ToString("yyyy-MM-dd") ?? "");
                var pedidos = new List<PedidoLido>();
                foreach (var grupo in por.GroupBy(x => x.Loja))
                {
                    var cl = lojas.First(l => l.Codigo == grupo.Key);
                    // The client is written as "#" plus the store code. The diagnostic below finds
                    // the nickname by that same format.
                    pedidos.Add(new PedidoLido("#" + cl.Codigo, data, "", grupo.Select(x => x.A.Texto).ToList()));
                }
                Diagnostico($"{c.Apelido}: telefone de {lojas.Count} lojas e a mensagem não cita loja → separei pelo que cada uma costuma comprar: "
                    + string.Join("; ", pedidos.Select(p => lojas.First(l => "#" + l.Codigo == p.Cliente).Apelido + " (" + string.Join(", ", p.Itens) + ")")) + ".");
                // The additions are emptied because every line now sits inside one of the orders
                // per store.
                return e with { Ajustes = new List<Ajuste>(), Pedidos = pedidos };
            }
            catch (Exception x) { Diagnostico(c.Apelido + ": não consegui separar as lojas do telefone pelo histórico (" + x.Message + "); segui como o Google entendeu."); return e; }
        }

        /// <summary>As últimas falas da conversa (até meia hora antes e no máximo oito), do programa
        /// e do cliente: o texto e, das fotos e arquivos que o programa mandou, uma nota no lugar.
        /// Vai junto a cada pedido novo, para o Google enxergar o que veio antes.</summary>
        internal static List<FalaResp> MontarFalas(IEnumerable<Mensagens> msgs, string textoAtual,
            long ts, bool proprio)
        {
            var falas = new List<FalaResp>();
            if (ts <= 0) return falas;
            // Window of 30 minutes (1800 s) before ts. For example, ts = 10000 takes messages from
            // 8200 to 10000 inclusive.
            long desde = ts - 1800L;
            string atualN = BrinoNor.FenbeRo.InterpretadorPedido.Norm(textoAtual ?? "").Trim();
            bool eco = false;
            foreach (var m in msgs.Where(x => x.Timestamp >= desde && x.Timestamp <= ts).OrderByDescending(x => x.Timestamp))
            {
                string txt = (m.Mensagem ?? "").Trim();
                var midia = m.Tipo is TipoMensagem.Imagem or TipoMensagem.Video or TipoMensagem.Documento;
                if (m.Tipo != TipoMensagem.Texto && m.Tipo != TipoMensagem.Audio && !midia && m.Tipo != TipoMensagem.Figurinha) continue;
                // In a chat with the program's own number every message is "mine". There, only
                // local ids or a program notice count as the program speaking. In other chats any
                // message of mine counts.
                bool prog = m.Minha && (!proprio || m.Id.StartsWith("local-") || EhAvisoDoPrograma(txt));
                if (midia)
                {
                    if (!prog) continue;
                    var tem = m.Tipo == TipoMensagem.Documento ? "um arquivo" + (m.NomeArquivo.Length > 0 ? $" ({m.NomeArquivo})" : "") : "uma foto";
                    txt = $"[enviei {tem}]" + (txt.Length > 0 ? " " + txt : "");
                }
                if (txt.Length == 0) continue;
                // O texto que disparou esta rodada some do contexto (uma vez só).
                if (!prog && !eco && m.Timestamp >= ts - 1 && BrinoNor.FenbeRo.InterpretadorPedido.Norm(txt).Trim() == atualN) { eco = true; continue; }
                if (txt.Length > MaxCharsFala) txt = txt[..MaxCharsFala] + "…";
                falas.Add(new FalaResp(prog, txt, m.Timestamp));
                if (falas.Count >= MaxFalasMemoria) break;
            }
            // The loop walks newest first so the cap of eight keeps the most recent messages.
            // Reversing puts them back in chronological order.
            falas.Reverse();
            return falas;
        }

        /// <summary>Conversa com o próprio número: tudo vem da mesma conta, e só o aviso do
        /// programa distingue as falas dele.</summary>
        private bool ConversaDoProprioNumero(Conversas cv)
            => NumeroProprio(PedidoServico.SoDigitos(cv.Numero ?? ""));

        internal static string TextoDasFalas(List<FalaResp> falas)
            => string.Join("\n", falas.Select(f =>
                (f.Programa ? "IA: " : "Responsável: ") + f.Texto.Replace("\r", "").Replace("\n", " ⏎ ")));

        /// <summary>Seguimento = a mensagem não repete o produto nem a quantidade: ela só faz
        /// sentido com a anterior por perto ("bom tbm nao vou querer").</summary>
        internal static bool PareceSeguimento(string tn, List<FalaResp> falas, long ts)
        {
            if (falas.Count == 0 || tn.Length == 0 || TemListaDeProdutos(tn)) return false;
            int palavras = tn.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length;
            if (palavras > 14) return false;
            // Só telegráfico: resposta curta logo depois de uma pergunta do programa.
            var ultima = falas[^1]; var a = ultima.Texto.TrimStart();
            if (ultima.Programa && ultima.Ts >= ts - 600L
                && (a.StartsWith("🤔") || a.StartsWith("❓") || a.TrimEnd().EndsWith('?')) && palavras <= 8) return true;
            return ultima.Ts >= ts - 900L && RxSeguimento.IsMatch(tn);
        }

        /// <summary>A completa só vale quando cada número dela aparece no texto ou na imagem. Sem
        /// isso é o Google inventando. Ano dentro de 1 do atual não precisa aparecer.</summary>
        internal static bool CompletaValida(string completa, string contexto)
        {
            completa = (completa ?? "").Trim();
            if (completa.Length < 4 || completa.Length > 600) return false;
            // Spaces are removed from the context so that "1 000" in the text matches "1000".
            string junto = (contexto ?? "").Replace(" ", "");
            foreach (Match m in Regex.Matches(completa, @"\d+(?:[.,/]\d+)*"))
            {
                string d = m.Value;
                bool ok = junto.Contains(d)
                    || junto.Contains(d.Replace('.', ',')) || junto.Contains(d.Replace(',', '.'))
                    // Data completa que no texto aparece só com dia e mês.
                    || (d.Count(c => c == '/') == 2 && junto.Contains(string.Join("/", d.Split('/').Take(2))));
                // A four-digit number within one year of the current one, for example 2024 to 2026
                // when today is in 2025, passes even if absent.
                if (!ok && d.Length == 4 && int.TryParse(d, out int y) && Math.Abs(y - DateTime.Today.Year) <= 1) ok = true;
                if (!ok) return false;
            }
            return true;
        }

        /// <summary>Memórias do cliente, uma linha cada: embalagem sai como
        /// "1 caixa de X = N unidades", nota sai como foi guardada.</summary>
        private static string MemoriaParaIA(ClienteRodada c)
        {
            try
            {
                var ms = MemoriaCliente.DoCliente(c.Codigo);
                if (ms.Count == 0) return "";
                // If a product has no name in the catalog, it shows as "produto <code>".
                var nomes = new Dictionary<int, string>(); // só carrega o catálogo se tem embalagem
                if (ms.Any(m => m.Tipo == "embalagem"))
                    foreach (var pr in PedidoServico.CarregarProdutosComSinonimos())
                        nomes.TryAdd(pr.Codigo, pr.Nome);
                return string.Join("\n", ms.Select(m => "- " + (m.Tipo == "embalagem"
                    ? $"1 {m.Unidade} de {nomes.GetValueOrDefault(m.IdProd, "produto " + m.IdProd)} = {LinhaPedido.Fmt(m.Valor)} unidades"
                    : m.Texto)));
            }
            catch { return ""; }
        }

        /// <summary>Texto de um campo do JSON; ausente ou nulo vira vazio.</summary>
        static string Txt(JToken t) => t != null && t.Type != JTokenType.Null ? ((string)t ?? "").Trim() : "";

        /// <summary>Guarda o que o Google resolveu como memória: até 3 por rodada, e só embalagem e nota.</summary>
        private void GuardarMemorias(ClienteRodada c, Entendimento e, string texto)
        {
            if (e.Memorias is not { Count: > 0 } || c.Codigo <= 0 || c.Codigo == 0 || string.IsNullOrWhiteSpace(texto)) return;
            var origem = Resumo1(texto.Replace("\r", "").Replace('\n', ' '));
            // Memories beyond the third are ignored. A failure in one is logged and does not stop
            // the others.
            foreach (var m in e.Memorias.Take(3))
                try
                {
                    var tipo = Txt(m["tipo"]).ToLowerInvariant();
                    if (tipo == "embalagem") GuardarEmbalagem(c, m, texto, origem);
                    else if (tipo == "nota") GuardarNota(c, Txt(m["texto"]), origem);
                }
                catch (Exception x) { Diagnostico(c.Apelido + ": não consegui guardar uma memória (" + x.Message + ")."); }
        }

        private void GuardarEmbalagem(ClienteRodada c, JObject m, string texto, string origem)
        {
            var produto = Txt(m["produto"]);
            var unidade = BrinoNor.FenbeRo.InterpretadorPedido.Norm(Txt(m["unidade"]));
            // Any unit that is not one of the bunch words becomes "caixa".
            string embalagem = unidade is "molho" or "macos" or "penca" or "molhos" or "pencas" or "maco" or "amarrado" or "amarrados" ? "molho" : "caixa";
            if (!double.TryParse(Txt(m["quantidade"]).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double qtd)
                || qtd < 2 || qtd > 1000 || produto.Length == 0) return;
            // Guardar só o que o cliente escreveu.
            var t = BrinoNor.FenbeRo.InterpretadorPedido.Norm(texto);
            var numeros = Regex.Matches(t, @"\d+(?:[.,]\d+)?").Select(x => double.TryParse(x.Value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0).Where(v => v > 0).ToList();
            // The quantity also counts as present when the text shows a multiple of it, 2 to 20
            // times. For example, qtd 12 accepts a 24 or 240 in the text.
            bool presente = numeros.Any(v => Math.Abs(v - qtd) < 1e-9 || Enumerable.Range(2, 19).Any(k => Math.Abs(v - qtd * k) < 1e-9));
            // Sem algarismo nenhum, vale o número escrito por extenso.
            if (!presente && !(numeros.Count == 0 && RxPalavraDeNumero.IsMatch(t)))
            {
                Diagnostico($"{c.Apelido}: o Google quis guardar \"1 {embalagem} de {produto} = {LinhaPedido.Fmt(qtd)}\", mas esse número não está no que o cliente escreveu → não guardei.");
                return;
            }
            var cli = ClienteRepository.LoadCliente(c.Codigo); if (cli.Id == 0) cli = new Client { Id = c.Codigo, Nome = "", ConversionData = new() };
            var res = PedidoServico.Interpretar("1 " + produto, cli, PedidoServico.CarregarProdutosComSinonimos(), PedidoServico.CarregarProdutosInfo(), new Dictionary<int, HistProduto>());
            if (res.Count != 1 || res[0].Codigo is not int cod || res[0].NaoEncontrado)
            {
                Diagnostico($"{c.Apelido}: o Google quis guardar a embalagem de \"{produto}\", mas não achei o produto → não guardei.");
                return;
            }
            var ja = MemoriaCliente.Embalagens(c.Codigo);
            // If the same value is already saved, nothing is written or logged. A different value
            // overwrites it and the log reports the old one.
            if (ja.TryGetValue((cod, embalagem), out double antes) && Math.Abs(antes - qtd) < 1e-9) return; // já sabe: nada a contar
            if (MemoriaCliente.SalvarEmbalagem(c.Codigo, cod, embalagem, qtd, origem))
                Registrar($"🧠 {c.Apelido}: guardei na memória que 1 {embalagem} de {res[0].Nome} = {LinhaPedido.Fmt(qtd)} unidades (ele escreveu: \"{origem}\")."
                    + (ja.ContainsKey((cod, embalagem)) ? $" Antes era {LinhaPedido.Fmt(ja[(cod, embalagem)])}." : ""));
        }

        private void GuardarNota(ClienteRodada c, string nota, string origem)
        {
            if (nota.Length is < 6 or > 200) return; // uma linha curta e clara, não texto de bilhete
            if (MemoriaCliente.SalvarNota(c.Codigo, nota, origem))
                Registrar($"🧠 {c.Apelido}: guardei na memória: \"{nota}\" (ele escreveu: \"{origem}\").");
        }

        /// <summary>Foto ou arquivo do cliente que já virou pedido sai do texto: o próprio arquivo
        /// diz o que veio no pedido.</summary>
        private bool MidiaFeitaComoPedido(Mensagens m)
            => !m.Minha && (midiasForaDoTexto.Contains(m.Id)
                || (m.Transcrita && m.Tipo is TipoMensagem.Imagem or TipoMensagem.Documento && Dia.MidiasFeitas.Contains(m.Id)));
        /// <summary>
        /// Media the customer sent that already became an order is dropped, and so is anything of
        /// type Outro, so only conversation text is left.
        /// </summary>
        private IEnumerable<Mensagens> SoTexto(IEnumerable<Mensagens> ms) => ms.Where(m => !MidiaFeitaComoPedido(m) && m.Tipo != TipoMensagem.Outro);
    }
}
