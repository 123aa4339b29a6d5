/*
 * Turns the lines of a customer's order into a change on that customer's spreadsheet row, and
 * decides when an incoming message may be entered with no human check. EntrarPedidoAuto gathers
 * the order lines, picks the delivery date and tests the blocking conditions, then calls
 * LancarNaPlanilha. LancarNaPlanilha parses the order, inserts a missing customer row, may keep
 * the rest of an existing row, and writes or queues the change. When a workbook is open or already
 * has pending operations, the work goes to PlanilhaFila instead of failing, and the Fila flag
 * reports this. The returned Lancamento drives the status text, the reply to the customer and the
 * alerts to the person in charge.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp
{
    internal sealed partial class RodadaGestor
    {
        /// <summary>Lança o pedido do cliente na planilha (ou deixa na fila, se o Excel estiver aberto).</summary>
        private async Task<Lancamento> LancarNaPlanilha(int codigo, string apelido, List<string> linhasTxt, DateTime? entrega,
            bool tolerarDuvidas = false, List<string> desconhecidos = null, OpcoesPedido mod = null, bool decidirResto = false)
        {
            // An empty motivo means success so far. Each later stage runs only while it stays
            // empty, and the first non-empty value is the reason the caller reports.
            string motivo = "";
            var itens = new Dictionary<int, double>();
            var descricao = new List<string>();
            (string caminho, string aba)? loc = null;
            CadastroPlano plano = null;
            // Parsing runs on the thread pool, and any exception there becomes the failure reason
            // instead of propagating.
            try
            {
                (itens, descricao, loc, motivo, plano) = await Task.Run(() =>
                    PrepararPedido(codigo, linhasTxt, entrega, tolerarDuvidas, desconhecidos));
            }
            catch (Exception ex) { motivo = Simplificar(ex); }

            bool fila = false;
            // A non-null plano means the customer has no row yet, so the row is inserted before
            // any item is written.
            if (motivo.Length == 0 && loc != null && plano != null)
            {
                try
                {
                    // An operation already pending for this workbook is handled like an open
                    // workbook, so the insert is queued and not tried directly.
                    string e = PlanilhaFila.TemPendente(plano.Caminho)
                        ? "O arquivo Excel está aberto. Feche-o antes de continuar."
                        : await Task.Run(() => CadastroNaPlanilha.Inserir(plano));
                    // The open-workbook message is the one result that is not a failure: the
                    // insert is queued with its placement (Apos, Antes) and the error is cleared.
                    if (e == "O arquivo Excel está aberto. Feche-o antes de continuar.")
                    {
                        PlanilhaFila.Adicionar(new OpPlanilha
                        {
                            Tipo = "inserir", Caminho = plano.Caminho, Aba = plano.Aba, Cliente = codigo,
                            Apelido = plano.Apelido, Apos = plano.Apos, Antes = plano.Antes,
                            Descricao = $"a linha de {apelido} na planilha ({plano.Descricao})"
                        });
                        e = "";
                    }
                    if (e.Length > 0) motivo = "não consegui incluir o cliente na planilha: " + e;
                }
                catch (Exception ex) { motivo = "não consegui incluir o cliente na planilha: " + Simplificar(ex); }
            }
            /* Cliente que já tinha linha e mandou poucos itens: decide pelo histórico se o resto da linha fica */
            string resto = "";
            bool decidiu = false;
            // Runs only when the caller asks for it, the order is not additive, the customer
            // already had a row (plano is null) and the sheet is not a sales sheet.
            if (decidirResto && mod?.Acrescentar != true && motivo.Length == 0 && loc != null && plano == null
                && !PedidoServico.EhVenda(loc.Value.caminho))
            {
                int mandou = itens.Count;
                // For example, 2 items qualify and 4 do not, so larger orders never try to keep
                // the rest of the row.
                if (mandou > 0 && mandou <= 3)
                {
                    decidiu = true;
                    try
                    {
                        DateTime dia = entrega ?? PedidoServico.DataDoPedido();
                        // When the customer is in the repeat list for that day, an empty history
                        // is passed instead of the real one.
                        bool repete = RepetemPara(dia).Contains(codigo);
                        (string caminho, string aba) lugar = loc.Value;
                        var soEsses = itens.Keys.ToList();
                        resto = await Task.Run(() =>
                        {
                            var dp = PedidoServico.Ler(lugar.caminho, lugar.aba, codigo);
                            // An empty resto makes the write below take the plain Gravar path.
                            if (!dp.ClienteEncontrado) return "";
                            var hist = repete ? new Dictionary<int, HistProduto>() : PedidoServico.Historico(codigo, dia);
                            // Manter weighs the current row values, the codes just sent and the
                            // history, and its description becomes resto only when it returns
                            // true.
                            return RestoDoPedido.Manter(dp.Valores, soEsses, hist, dia, repete, out string d) ? d : "";
                        });
                    }
                    catch { resto = ""; }
                }
            }
            // Without the history decision, an explicit "only these" option has the same effect
            // for 1 to 3 items, with a fixed explanation as resto.
            if (!decidiu && mod != null && mod.SoEsses && !mod.Acrescentar && motivo.Length == 0 && loc != null && plano == null
                && !PedidoServico.EhVenda(loc.Value.caminho))
            {
                int mandou = itens.Count;
                if (mandou > 0 && mandou <= 3) resto = "você mandou colocar só esse(s) produto(s)";
            }
            // Null options give somar false.
            bool somar = mod?.Acrescentar ?? false;
            /* Linha do cliente antes e depois da gravação */
            List<string> antes = null;
            List<string> depois = null;
            // Snapshots are taken only when options were given; EntrarPedidoAuto passes none, so
            // on that path antes and depois stay null.
            if (mod != null && motivo.Length == 0 && loc != null
                && !PlanilhaFila.TemPendente(loc.Value.caminho))
            {
                antes = await LinhasAgora(codigo, loc.Value.caminho, loc.Value.aba);
            }
            if (motivo.Length == 0 && loc != null)
            {
                try
                {
                    // The valid codes come from the product list with synonyms and go to both
                    // writers.
                    var validos = await Task.Run(() =>
                        new HashSet<int>(PedidoServico.CarregarProdutosComSinonimos().Select(p => p.Codigo)));
                    // Each item becomes a "definir" adjustment, e.g. code 12 with quantity 3
                    // becomes (12, "definir", 3).
                    var soEsses = itens.Select(kv => (kv.Key, "definir", kv.Value)).ToList();
                    // A non-empty resto selects AjustarPlanilha, which gets only the items sent.
                    // Otherwise Gravar gets the full item map and the somar flag.
                    string e = PlanilhaFila.TemPendente(loc.Value.caminho)
                        ? "O arquivo Excel está aberto. Feche-o antes de continuar."
                        : await Task.Run(() => resto.Length > 0
                            ? PedidoServico.AjustarPlanilha(loc.Value.caminho, loc.Value.aba, codigo, soEsses, validos, out _)
                            : PedidoServico.Gravar(loc.Value.caminho, loc.Value.aba, codigo, itens, somar, validos));
                    // The queued operation matches whichever writer would have run, so it holds
                    // the same data and the same choice between an adjustment and a full write.
                    if (e == "O arquivo Excel está aberto. Feche-o antes de continuar.")
                    {
                        PlanilhaFila.Adicionar(resto.Length > 0
                            ? new OpPlanilha
                            {
                                Tipo = "ajustar", Caminho = loc.Value.caminho, Aba = loc.Value.aba, Cliente = codigo,
                                Ajustes = soEsses.Select(a => new AjusteOp { Cod = a.Item1, Acao = a.Item2, Qtd = a.Item3 }).ToList(),
                                Descricao = $"pedido de {apelido} ({itens.Count} produto(s), mantendo o resto da linha)"
                            }
                            : new OpPlanilha
                            {
                                Tipo = "gravar", Caminho = loc.Value.caminho, Aba = loc.Value.aba, Cliente = codigo,
                                Itens = itens, Somar = somar,
                                Descricao = $"pedido de {apelido} ({itens.Count} produto(s))"
                            });
                        // fila tells the caller the order was accepted but not yet written.
                        fila = true;
                        e = "";
                    }
                    // Any other non-empty result from the writers becomes the failure reason.
                    motivo = e;
                }
                catch (Exception ex) { motivo = Simplificar(ex); }
            }
            // Queued writes count as entered.
            bool entrou = motivo.Length == 0 && loc != null;
            // No after snapshot for queued writes, because the row has not been changed yet.
            if (entrou && mod != null && !fila && loc != null)
            {
                depois = await LinhasAgora(codigo, loc.Value.caminho, loc.Value.aba);
            }
            // A newly inserted row is both logged and reported to the person in charge, who is
            // asked to check its position.
            if (entrou && plano != null)
            {
                string pl = PedidoServico.NomePlanilha(plano.Caminho);
                Registrar($"{apelido} não tinha linha na planilha {pl}: {(fila ? "a inclusão ficou na fila" : "incluí a linha dele")} ({plano.Descricao}).");
                AvisarResponsavel($"ℹ️ {apelido} pediu e não tinha linha na planilha {pl}. " +
                    $"{(fila ? "Assim que o Excel for fechado eu coloco" : "Coloquei")} a linha dele {plano.Descricao} " +
                    "(pela ordem das vendas anteriores dele). Confira se a posição está certa.");
            }
            // Cadastro and resto are returned only on success, so callers never describe an insert
            // or a kept rest that did not happen.
            return new Lancamento(entrou, fila, motivo, descricao,
                loc?.caminho ?? "", loc?.aba ?? "", entrou ? plano : null,
                antes, depois, entrou ? resto : "");
        }

        /* Entrada automática: o pedido que o cliente mandou entra sozinho na planilha quando não há dúvida */
        private async Task<bool> EntrarPedidoAuto(ClienteRodada c, RodadaItem it, Entendimento e, string chat, string textoNovo)
        {
            // With automatic entry turned off, the message is reported as not entered.
            if (!Config.AgenteAuto) return false;
            List<string> LinhasPedido()
            {
                // When Faltou is set, the understood items are dropped and the raw message text is
                // used instead.
                return e.Faltou.Length > 0 ? new List<string>()
                    : e.Ajustes.Where(a => (a.Acao == "add" || a.Acao == "definir") && a.Texto.Length > 0).Select(a => a.Texto).ToList();
            }
            var linhas = LinhasPedido();
            /* sem itens entendidos: usa as linhas do próprio texto da mensagem */
            if (linhas.Count == 0 && textoNovo.Length <= (e.Faltou.Length > 0 ? 2000 : SegundosFotosOferta)
                && textoNovo.Any(char.IsDigit))
                linhas = textoNovo.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
            // The text fallback applies only to text with a digit and within a length limit: 2000
            // characters when Faltou is set, SegundosFotosOferta otherwise.
            if (linhas.Count == 0) return false;
            DateTime hoje = PedidoServico.DataDoPedido();
            DateTime entrega = hoje;
            /* a data que ele mandou junto com o pedido prevalece */
            (DateTime? dia, string usou) mandou = DataDita(e.Data, textoNovo);
            // A date given by the customer overrides today. A non-empty usou is itself a reason
            // not to enter automatically and skips the checks below.
            if (mandou.dia is DateTime dm) entrega = dm;
            string motivo = mandou.usou;
            /* não entra sozinho se: pedido grande, telefone com mais de uma loja, ou o
               cliente já tem venda na data de entrega */
            if (motivo.Length == 0)
            {
                // In test mode the phone and existing-sale checks are skipped, and only the
                // 40-line limit applies.
                if (linhas.Count > 40) motivo = "pedido grande demais para entrar sozinho";
                else if (!Config.ModoTeste && !TelefoneSoDele(c)) motivo = "o telefone é de mais de uma loja";
                else if (!Config.ModoTeste && TemVendaNaData(c.Codigo, entrega, hoje))
                    motivo = entrega.Date == hoje.Date ? "o cliente já tem venda hoje/amanhã no sistema" : "o cliente já tem venda para esse dia no sistema";
            }
            var naoEntendidas = new List<string>();
            // A blocking reason yields a failed Lancamento without touching the sheet. Otherwise
            // the order is written with the history decision about the rest of the row and with no
            // options.
            var lan = motivo.Length > 0
                ? new Lancamento(false, false, motivo, new List<string>(), "", "", null, null, null, "")
                : await LancarNaPlanilha(c.Codigo, c.Apelido, linhas, entrega, decidirResto: true,
                    desconhecidos: naoEntendidas);
            motivo = lan.Motivo;
            if (!lan.Entrou)
            {
                // Appending Faltou lets the log and the alert show what was not understood.
                if (e.Faltou.Length > 0) motivo += " (" + e.Faltou + ")";
                it.UltimaAcao = "Mandou o pedido — não entrei sozinho (" + motivo + "), confira";
                Registrar($"{c.Apelido} mandou pedido \"{Resumo1(textoNovo)}\" → não entrei sozinho ({motivo}).");
                // RecebiEm limits the holding reply and the alert to the first failure. It is set
                // only when EnviarPara returns non-null, so a failed send is tried again on a
                // later failure.
                if (it.RecebiEm == 0)
                {
                    if (EnviarPara(chat, c.Apelido, "Recebi o seu pedido ✅ Vou conferir e já te confirmo.") != null) it.RecebiEm = Agora();
                    AvisarResponsavel($"⚠️ {c.Apelido} mandou pedido e eu não consegui lançar sozinha: {motivo}.\n" +
                                      "Confira na tela de pedidos.");
                }
                return false;
            }
            // Marks the round item as entered and records it in Lancados under the delivery date
            // formatted yyyy-MM-dd.
            it.Resposta = "ENTROU"; it.Destino = "planilha"; it.Caminho = lan.Caminho; it.Aba = lan.Aba;
            it.LancouEm = Agora(); it.Entrega = entrega.ToString("yyyy-MM-dd"); it.Oc = "";
            it.Lancados[it.Entrega] = "";
            it.UltimaAcao = (lan.Fila
                ? "na fila, planilha aberta (" + PlanilhaDe(lan.Caminho, entrega) + "): "
                : "entrou na planilha " + PlanilhaDe(lan.Caminho, entrega) + ": ") +
                string.Join(", ", lan.Descricao) +
                (lan.Cadastro != null ? " (incluí a linha dele na planilha, " + lan.Cadastro.Descricao + ")" : "") +
                (naoEntendidas.Count > 0 ? " — não entendi: " + string.Join(", ", naoEntendidas.Select(TextoDoFora)) : "") +
                (lan.Resto.Length > 0 ? " (troquei só isso e mantive o resto da linha)" : "");
            // Reply order: a repeated order names its source first, then the configured thanks
            // message if not blank, then a fixed acknowledgement.
            string ack = e.RepetidoDe.Length > 0 ? "Repeti o seu pedido de " + e.RepetidoDe + " ✅"
                         : Config.MsgAgradecer.Trim().Length > 0 ? Montar(Config.MsgAgradecer, c.Apelido) : "Anotado ✅";
            // The delivery date is spelled out only when it is not today.
            string dataTxt = entrega.Date != hoje.Date ? "\n📅 Entrega: " + DiaLongo(entrega) : "";
            string restoTxt = lan.Resto.Length > 0 ? "\nO resto do seu pedido continua como sempre." : "";
            // MarcaAcima is stripped from the lines the customer sees, and AgradeceuEm is set only
            // if the send returned non-null.
            if (EnviarPara(chat, c.Apelido, ack + "\n" + string.Join("\n", lan.Descricao.Select(d => "• " + d.Replace(MarcaAcima, ""))) + dataTxt + restoTxt) != null) it.AgradeceuEm = Agora();
            Registrar($"{c.Apelido} mandou pedido{(entrega.Date != hoje.Date ? $" para {entrega:dd/MM}" : "")} → {(lan.Fila ? "guardado (planilha aberta)" : "entrou na planilha")} {PlanilhaDe(lan.Caminho, entrega)}: {string.Join(", ", lan.Descricao)}" +
                (lan.Resto.Length > 0 ? " — troquei só isso e mantive o resto da linha (" + lan.Resto + ")" : ""));
            // The follow-up notices get the same Lancamento and descriptions used in the reply.
            AvisarRestoMantido(c.Codigo, c.Apelido, entrega, lan);
            AvisarAcima(c.Apelido, lan.Descricao);
            /* Itens que não reconheci: pergunta ao cliente depois do lançamento */
            if (naoEntendidas.Count > 0)
                PerguntarItensEmDuvida(chat, c, naoEntendidas.Select(PerguntaDoFora), "mensagem");
            // Unknown items are asked about only after the write and the reply, then the delivery
            // date goes to PintarRepetidosSemWhatsApp before success is reported.
            await PintarRepetidosSemWhatsApp(entrega);
            return true;
        }
    }
}
