/*
 * Answers a responsible person's question about active promotions, either as a chat message or as
 * a landscape table report, optionally narrowed to one cited day and with one highlighted client
 * listed first. Photo captions that read as a complaint are screened out of order entry: the
 * photos and the text go to the responsible people, and the client's round item is left waiting
 * for their reply. Two smaller helpers give the set of clients that repeat for a delivery date and
 * a status line for a client without WhatsApp.
 */
using BrinoNor.FenbeRo;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace BrinoNor.WhatsApp
{
    /// <summary>
    /// O cerebro da rodada: guarda o estado de cada cliente e vigia os tempos.
    /// </summary>
    internal sealed partial class RodadaGestor
    {
        /// <summary>Responsável pergunta as promoções de um ou mais clientes: mando a lista (em texto ou relatório), não lanço pedido.</summary>
        private bool VerPromocoes(Conversas cv, List<(int Id, string Nome)> clientes, string nomeAlvo,
            QuandoP q, string texto, JObject o, int destaque = 0, string destaqueNome = "")
        {
            string chat = cv.Id;
            // The list starts with every active promotion of the given client ids and is only
            // narrowed by the day filter below.
            var linhas = PromocoesAtivas(clientes.Select(c => c.Item1));
            string valendo = "";
            // The day filter applies only when a single dated day was cited (De equals Ate and the
            // question isn't weekly). Weekly lines match when the day's abbreviation is in the
            // comma-separated Dias. Dated lines match when the day falls within Inicio..Final,
            // both ends included.
            if (q.Citou && !q.Semanal && q.De == q.Ate)
            {
                DateTime d = q.De;
                string sig = SiglasDia[(int)d.DayOfWeek];
                linhas = linhas.Where(l => l.Semanal ? l.Dias.Split(',').Contains(sig) : (l.Inicio <= d && l.Final >= d)).ToList();
                valendo = d.ToString("dddd, dd/MM", Tela.PtBr);
            }
            if (linhas.Count == 0)
            {
                EnviarPara(chat, "Responsável", "🔎 " + (nomeAlvo == "todos" ? "Nenhum cliente tem" : nomeAlvo + " não tem") + " promoção valendo" + (valendo.Length > 0 ? " em " + valendo : "") + ".");
                return true;
            }
            // Grouping by code and taking the first name keeps ToDictionary from failing when a
            // code appears more than once in the product list.
            var nomesProd = PedidoServico.CarregarProdutosComSinonimos().GroupBy(p => p.Codigo).ToDictionary(g => g.Key, g => g.First().Nome);
            var nomesCli = ListaClientes().GroupBy(x => x.Codigo).ToDictionary(g => g.Key, g => g.First().Apelido);
            var precoNormal = PrecosNormais(linhas.Select(l => l.IdCliente), linhas.SelectMany(l => l.Json.Produtos.Select(x => x.IdProd)));
            // The next delivery day is tomorrow when ProximoDia is set and today otherwise; it
            // drives the "Próx. entrega" column, the row colour and the last total.
            DateTime proximo = BrinoNor.Conf.Config.ConfvendaCompra.ProximoDia ? DateTime.Today.AddDays(1) : DateTime.Today;
            string sigProx = SiglasDia[(int)proximo.DayOfWeek];
            string quando = valendo.Length > 0 ? "valem " + valendo : "valendo";
            string alvo = nomeAlvo == "todos" ? "Todos os clientes" : char.ToUpper(nomeAlvo[0]) + nomeAlvo.Substring(1);
            string subt = alvo + " • " + quando + (destaque > 0 ? " • " + destaqueNome + " primeiro" : "");
            // If the highlighted client has no line, the warning below tells the asker so before
            // the other clients' promotions are shown.
            bool sodoDestaque = destaque > 0 && linhas.Any(l => l.IdCliente == destaque);
            string aviso = destaque > 0 && !sodoDestaque
                ? "🔎 " + destaqueNome + " não tem promoção valendo" + (valendo.Length > 0 ? " em " + valendo : "") + ". As dos outros clientes:\n"
                : "";

            // Wording such as "em texto" or "sem pdf" in the normalized message selects a chat
            // reply instead of the report.
            if (Regex.IsMatch(FenbeRo.InterpretadorPedido.Norm(texto), @"\b(em texto|por texto|escrev\w*|aqui na conversa|na mensagem|sem pdf)\b"))
            {
                var txt = new List<string>();
                // The highlighted client's group sorts first (key 0), the rest by display name,
                // and at most 40 clients are listed.
                foreach (var gc in linhas.GroupBy(l => l.IdCliente).OrderBy(g => g.Key == destaque ? 0 : 1).ThenBy(g => NomePara(nomesCli, g.Key)).Take(40))
                {
                    // The bold client header is only added when more than one client was asked
                    // about.
                    if (clientes.Count != 1) txt.Add("*" + NomePara(nomesCli, gc.Key) + "*");
                    foreach (var l in gc) txt.Add("• " + Quando(l) + ": " + string.Join(", ", l.Json.Produtos.Select(x => (nomesProd.TryGetValue(x.IdProd, out var n) ? n : "Prod. " + x.IdProd) + " R$ " + x.Preco.ToString("0.00", Tela.PtBr))));
                }
                var t = aviso + "🏷️ Promoções — " + subt + ":\n" + string.Join("\n", txt);
                // The text is cut at 3800 characters and closed with an ellipsis.
                if (t.Length > 3800) t = t.Substring(0, 3800) + "\n…";
                EnviarPara(chat, "Responsável", t);
                Registrar("Responsável consultou promoções (" + nomeAlvo + ").");
                return true;
            }
            string Quando(LinhaPromo l)
            {
                // Weekly lines map each abbreviation through its position in SiglasDia to the
                // matching entry of NomesDiaPromo.
                if (l.Semanal) return "Toda " + string.Join(", ", l.Dias.Split(',').Select(x => NomesDiaPromo[Array.IndexOf(SiglasDia, x)]));
                // A single-day line prints as "ddd dd/MM"; a range prints as "dd/MM a dd/MM/yyyy".
                return l.Inicio == l.Final ? l.Inicio.ToString("ddd dd/MM", Tela.PtBr) : $"{l.Inicio:dd/MM} a {l.Final:dd/MM/yyyy}";
            }
            // This is the same test as the day filter, but against the next delivery day.
            bool ValeNoProximo(LinhaPromo l) => l.Semanal ? l.Dias.Split(',').Contains(sigProx) : (l.Inicio <= proximo && l.Final >= proximo);
            // CorLinha reads column 6 before column 5, so a row valid on the next delivery is
            // green even when it also has no discount; otherwise "SEM DESCONTO" rows are yellow.
            var rel = new BrinoNor.Impressao.RelatorioTabela { Titulo = "Promoções", Subtitulo = subt, Paisagem = true, Colunas = new System.Collections.Generic.List<BrinoNor.Impressao.ColunaRel>
            {
                new BrinoNor.Impressao.ColunaRel("Cliente", 2.6), new BrinoNor.Impressao.ColunaRel("Quando vale", 2), new BrinoNor.Impressao.ColunaRel("Produto", 2.6),
                new BrinoNor.Impressao.ColunaRel("Promoção", 1.2, BrinoNor.Impressao.TipoColunaRel.Moeda), new BrinoNor.Impressao.ColunaRel("Preço normal", 1.2, BrinoNor.Impressao.TipoColunaRel.Moeda),
                new BrinoNor.Impressao.ColunaRel("Desconto", 1, BrinoNor.Impressao.TipoColunaRel.Texto, true), new BrinoNor.Impressao.ColunaRel("Próx. entrega", 1.1, BrinoNor.Impressao.TipoColunaRel.Texto, true)
            }, CorLinha = l => Equals(l[6], "SIM") ? (System.Drawing.Color?)System.Drawing.Color.FromArgb(226, 244, 230) : (Equals(l[5], "SEM DESCONTO") ? (System.Drawing.Color?)System.Drawing.Color.FromArgb(255, 244, 214) : null) };
            // The warning goes out as its own message before the report.
            if (aviso.Length > 0) EnviarPara(chat, "Responsável", aviso.TrimEnd());
            int produtos = 0; string ultimo = "";
            // Rows come out as: highlighted client first, then by client name, weekly lines before
            // dated ones, dated ones by start, and products by name.
            foreach (var gc in linhas.GroupBy(l => l.IdCliente).OrderBy(g => g.Key == destaque ? 0 : 1).ThenBy(g => NomePara(nomesCli, g.Key)))
                foreach (var l in gc.OrderBy(x => x.Semanal ? 0 : 1).ThenBy(x => x.Inicio))
                    foreach (var pr in l.Json.Produtos.OrderBy(x => nomesProd.TryGetValue(x.IdProd, out var n) ? n : "Prod. " + x.IdProd))
                    {
                        produtos++;
                        // A normal price counts only when found and above zero; otherwise it stays
                        // null and the discount cell is blank.
                        decimal? normal = precoNormal.TryGetValue((l.IdCliente, pr.IdProd), out var pn) && pn > 0 ? pn : (decimal?)null;
                        // Example: promotion 8.00 against normal 10.00 gives 1 − 0.8 = 0.2, shown
                        // as "-20%"; a promotion at or above the normal price shows "SEM
                        // DESCONTO".
                        string pct = normal.HasValue ? (pr.Preco >= normal.Value ? "SEM DESCONTO" : $"-{(1 - pr.Preco / normal.Value) * 100:0}%") : "";
                        string cli = (l.IdCliente == destaque ? "► " : "") + NomePara(nomesCli, l.IdCliente);
                        // The client name is written only on the first of consecutive rows for the
                        // same client, tracked through ultimo.
                        rel.Linhas.Add(new object[] { cli == ultimo ? "" : cli, Quando(l), NomePara(nomesProd, pr.IdProd), pr.Preco, normal, pct, ValeNoProximo(l) ? "SIM" : "" });
                        ultimo = cli;
                    }
            int clientesN = linhas.Select(l => l.IdCliente).Distinct().Count();
            rel.Totais = new List<(string, string)>
            {
                ("Clientes", clientesN.ToString()),
                ("Promoções", linhas.Count.ToString()),
                ("Produtos em promoção", produtos.ToString()),
                ($"Valem {proximo:dd/MM}", linhas.Where(ValeNoProximo).Select(l => l.IdCliente).Distinct().Count() + " cliente(s)")
            };
            string arq = "Promocoes " + (clientes.Count == 1 ? clientes[0].Nome : nomeAlvo == "todos" ? "todos" : "lista");
            return MandarRelatorio(cv, rel, arq, texto, o);
        }

        /// <summary>Legenda de foto que é reclamação/aviso, não pedido. Curta demais ou com mais de um número não conta.</summary>
        internal static bool EhReclamacaoDeFoto(string legenda)
        {
            // A null caption is treated as empty, and after normalizing, anything under 4
            // characters is never a complaint.
            string t = FenbeRo.InterpretadorPedido.Norm(legenda ?? "").Trim();
            if (t.Length < 4) return false;
            // A single number still passes, so a caption with one quantity can match the complaint
            // pattern.
            if (Regex.Matches(t, @"\d+").Count > 1) return false;   // pedido com números não é reclamação
            return RxReclamacaoLegenda.IsMatch(t);
        }

        /// <summary>Cliente mandou foto com legenda que é reclamação/aviso ("mal estavam feitos"): não lanço como pedido — vai para o responsável, que responde ao cliente por mim.</summary>
        private async Task TratarReclamacaoComFoto(ClienteRodada c, RodadaItem it, string chat, string quem, List<Mensagens> msgs, long ultimo)
        {
            // Distinct non-empty captions of all the photos are joined with " / " into one
            // complaint text.
            string queixa = string.Join(" / ", msgs.Select(LegendaDe).Where(x => x.Length > 0).Distinct());
            Diagnostico($"{quem} mandou {(msgs.Count > 1 ? "fotos" : "uma foto")} com a legenda \"{Resumo1(queixa)}\" → é reclamação/aviso, não pedido: não li como pedido.");
            string aviso = $"⚠️ {c.Apelido} mandou {(msgs.Count > 1 ? "fotos" : "uma foto")} e escreveu: “" + Cortar(queixa, 300) + "”\nNão lancei como pedido.";
            // manda a(s) propria foto junto (o atendente ve o problema ja na notificacao)
            foreach (var m in msgs)
                try
                {
                    // Each photo is downloaded and sent to every responsible chat that takes
                    // warnings; a failure on one photo is logged and the loop moves on.
                    if (await host.BaixarMidiaRodada(m) && m.CaminhoArquivo.Length > 0 && File.Exists(m.CaminhoArquivo))
                        foreach (var (num, _) in ChatsDosResponsaveis(p => p.Avisos))
                            host.EnviarArquivoRodada(num, "Responsável", m.CaminhoArquivo, "📷 " + c.Apelido + ": “" + Cortar(queixa, 200) + "”");
                }
                catch (Exception ex) { Diagnostico($"Não consegui mandar a foto de {quem} ao responsável ({Simplificar(ex)})."); }
            // In observation mode only the responsible person is told: the client gets no reply,
            // nothing is marked as waiting, and RespostaTs is not advanced.
            if (Config.SoObservar)
            {
                bool avisado = AvisarResponsavel(aviso + $"\n🧪 Modo teste: não respondi ao cliente. Se quiser, responda a ele direto no chat. (#{c.Codigo})");
                it.UltimaAcao = avisado ? "Mandou foto com reclamação — avisei o responsável (teste, não respondi)" : "Mandou foto com reclamação — responda você (teste)";
                Registrar(quem + " mandou foto com reclamação \"" + Resumo1(queixa) + "\" → " + (avisado ? "avisei o responsável (teste: não respondi ao cliente)." : "sem número de responsável (teste)."));
                return;
            }
            // Once the warning is delivered, the item is marked as waiting, with the time, chat
            // and name stored for relaying the reply, and the client gets an acknowledgement.
            if (AvisarResponsavel(aviso + $"\nResponda aqui que eu repasso ao cliente. (#{c.Codigo})"))
            {
                it.AguardaResponsavel = true;
                it.EscalouEm = Agora();
                it.ChatId = chat;
                it.Nome = c.Apelido;
                it.UltimaAcao = "Mandou foto com reclamação — aguardando o responsável";
                EnviarPara(chat, c.Apelido, "Já vou verificar e te respondo! 👍");
                Registrar(quem + " mandou foto com reclamação \"" + Resumo1(queixa) + "\" → avisei o responsável (não lancei como pedido).");
            }
            else
            {
                it.UltimaAcao = "Mandou foto com reclamação — responda você (falta o número do responsável)";
                Registrar(quem + " mandou foto com reclamação \"" + Resumo1(queixa) + "\" → sem número de responsável, não respondi (não lancei como pedido).");
            }
            // RespostaTs never moves backwards; it takes ultimo only when ultimo is later.
            it.RespostaTs = Math.Max(it.RespostaTs, ultimo);
        }

        /// <summary>Clientes que repetem para a entrega informada.</summary>
        public HashSet<int> RepetemPara(DateTime entrega)
        {
            // The lookup key is the weekday of the delivery date minus DiasAteAPlanilha days; for
            // example, a Friday delivery with 1 day looks up Thursday (4). With no entry, an empty
            // set is returned.
            if (Config.Repetem.TryGetValue((int)entrega.Date.AddDays(-PedidoServico.DiasAteAPlanilha).DayOfWeek, out var l))
            {
                var h = new HashSet<int>(); foreach (var v in l) h.Add(v); return h;
            }
            return new HashSet<int>();
        }

        /// <summary>Situação do cliente sem WhatsApp: o que o gestor fez/sabe sobre ele.</summary>
        public string SituacaoSemWhatsApp(int codigo, bool repete)
        {
            var it = ItemDe(codigo, false);
            // The recorded last action is returned only when the client has a RepetiuEm value and
            // an action was stored; otherwise the text depends on repete.
            if (it.RepetiuEm > 0 && it.UltimaAcao.Length > 0) return it.UltimaAcao;
            return repete ? "Sem WhatsApp — pinto a linha de azul no primeiro pedido que a IA lançar no dia" : "Sem WhatsApp";
        }

    }
}
