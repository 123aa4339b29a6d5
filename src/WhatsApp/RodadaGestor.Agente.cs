/*
 * Runs the automatic AI cycle for the day's order round. TickAgente checks its guards, then runs a
 * fixed sequence of timed stages, and ends by writing a status line. ClassificarRespostas goes
 * through each customer who was asked for an order and collects their new incoming messages. It
 * handles media first, then splits the text into bursts and sends each burst to EntenderSeguro and
 * Agir. Agir passes the understanding through a chain of corrections and then acts by type,
 * recording the outcome on the RodadaItem and saving the day with SalvarDia. The flags agindo and
 * classificando stop the same work from running twice at once, and pausaIaAte can halt it mid-way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp
{
    /// <summary>Ciclo da IA automática: classifica as respostas, lança os pedidos e escreve aos clientes.</summary>
    internal sealed partial class RodadaGestor
    {
        #region Agente local (ciclo)

        /// <summary>Ciclo completo (leitura das conversas).</summary>
        public async Task TickAgente()
        {
            // The agindo flag keeps two cycles from overlapping. These early returns happen before
            // the flag is set, so there is nothing to undo.
            if (agindo) return;
            ConferirDia();
            Batimento();
            // DiagUmaVez is keyed by "obs-sem-resp", so this warning is raised under that key
            // instead of being written again on every tick.
            if (Config.SoObservar && !ChatDoResponsavel().HasValue)
                DiagUmaVez("obs-sem-resp", "Modo só observar ligado, mas o número do responsável está vazio: as dúvidas não têm para quem ir e ficam guardadas no log (botão \"Dúvidas\" da janela de atividade). Preencha o número nos Ajustes.");
            if (!Config.IaTexto)
            {
                Estado("IA parada: \"Ler as respostas com o Google\" está desligado nos ajustes", 2);
                return;
            }
            if (!Transcricao.TemChave)
            {
                Estado("IA parada: não achei a chave do Google (arquivo gemini.txt)", 3);
                return;
            }
            // pausaIaAte is a time window. Until it passes, the cycle only shows the pause and its
            // reason.
            if (DateTime.Now < pausaIaAte)
            {
                Estado($"IA em pausa até {pausaIaAte:HH:mm}: {motivoPausa}", 3);
                return;
            }

            agindo = true;
            // These per-cycle counters are reset here. cicloComErro is read at the end to decide
            // whether to publish the status line. cicloLidas counts the message bursts sent to the
            // AI.
            cicloComErro = false;
            cicloLidas = 0;
            long inicio = Environment.TickCount64;
            long marca = inicio;
            string etapaAtual = "";
            var etapas = new List<(string Etapa, long Ms)>();
            // The start time is written atomically so another thread can see since when the
            // current cycle has been running. Etapa("") sets it back to 0.
            Interlocked.Exchange(ref agindoDesdeMs, inicio);

            // Closes the current stage by recording how long it took, then starts the next one.
            // For example, if a stage started at 1000 ms and the next Etapa call comes at 7500 ms,
            // (stage, 6500) is added. An empty name ends the timing.
            void Etapa(string nome)
            {
                long agora = Environment.TickCount64;
                if (etapaAtual.Length > 0) etapas.Add((etapaAtual, agora - marca));
                marca = agora;
                etapaAtual = nome;
                if (nome.Length == 0) Interlocked.Exchange(ref agindoDesdeMs, 0);
            }

            try
            {
                // The first two stages are not wrapped in their own try. An exception from them
                // ends the whole cycle, although the finally block still runs.
                Etapa("perguntas de planilha");
                await ProcessarPerguntasAba();
                Etapa("dúvidas de loja");
                await ProcessarDuvidasLoja();
                Etapa("comandos do responsável");
                try { await ProcessarComandosResponsavel(); }
                catch (Exception ex) { Falha("ler os comandos do responsável", ex); }

                Etapa("respostas da rodada");
                // Round replies are only read when some item has been asked for an order (PediuEm
                // > 0) or is waiting for the manager.
                if (Dia.Itens.Values.Any(i => i.PediuEm > 0 || i.AguardaResponsavel))
                {
                    try
                    {
                        // The customer list is loaded lazily, the first time it is needed.
                        if (Clientes.Count == 0) await CarregarClientes(MostrarTodos);
                        // With SoResponsaveis on, customer replies are not classified, but the
                        // manager's own messages are still processed.
                        if (!Config.SoResponsaveis) await ClassificarRespostas();
                        ProcessarResponsavel();
                    }
                    catch (Exception ex) { Falha("ler as respostas da rodada", ex); }
                }

                Etapa("conversas dos clientes");
                try
                {
                    if (!Config.SoResponsaveis) await ProcessarForaDaRodada();
                }
                catch (Exception ex) { Falha("ler as conversas dos clientes", ex); }

                Etapa("cotação dos fornecedores");
                try { await ProcessarCotacao(); }
                catch (Exception ex) { Falha("ler as tabelas de preços dos fornecedores", ex); }

                Etapa("mensagens dos fornecedores");
                try { await ProcessarFornecedores(); }
                catch (Exception ex) { Falha("ler as mensagens dos fornecedores", ex); }

                Etapa("pedidos do responsável");
                try { await ProcessarPedidosDoResponsavel(); }
                catch (Exception ex) { Falha("ler os pedidos do responsável", ex); }

                // The store questions stage runs a second time, after all the other stages.
                Etapa("perguntas novas de loja");
                await ProcessarDuvidasLoja();
            }
            finally
            {
                agindo = false;
                // This empty stage stores the duration of the last real stage and clears the
                // published start time.
                Etapa("");
                long total = Environment.TickCount64 - inicio;
                // Only cycles of 60 s or more are reported, and only stages of at least 5 s are
                // listed, slowest first. For example, a 75 s cycle with stages of 50 s and 3 s
                // lists only the 50 s stage.
                if (total >= 60000)
                    Diagnostico($"⏱ A leitura das mensagens levou {total / 1000} s (enquanto isso mensagens novas esperam). Onde o tempo foi: "
                                + string.Join("; ", etapas.Where(x => x.Ms >= 5000).OrderByDescending(x => x.Ms).Select(x => $"{x.Etapa} {x.Ms / 1000} s"))
                                + ".");
            }

            // IaUltimoCiclo is reached even when stages failed inside their own try blocks. It is
            // not reached if one of the first two stages threw.
            IaUltimoCiclo = DateTime.Now;
            // No status is shown if an error happened or a pause began during the cycle, so the
            // error or pause message stays visible.
            if (!cicloComErro && DateTime.Now >= pausaIaAte)
            {
                // SoResponsaveis takes precedence. SoObservar only changes the text when
                // AgenteAuto is on.
                string modo = Config.SoResponsaveis
                    ? "IA atendendo só os responsáveis (não lê nem lança pedidos de clientes)"
                    : Config.AgenteAuto
                        ? (Config.SoObservar ? "IA em teste: lança pedidos, não escreve aos clientes" : "IA ligada")
                        : "IA só observando (IA auto desligada)";
                Estado(modo + $" · verificou às {DateTime.Now:HH:mm:ss}" + (cicloLidas > 0 ? $" · leu {cicloLidas} mensagem(ns)" : ""),
                       Config.AtendeResponsaveis ? 1 : 2);
            }
        }

        /// <summary>Lê as respostas novas dos clientes da rodada e age conforme o que a IA entendeu.</summary>
        public async Task ClassificarRespostas()
        {
            // These are the same guards as the tick, plus the classificando flag, which stops
            // concurrent classification.
            if (!Config.IaTexto || classificando || !Transcricao.TemChave || DateTime.Now < pausaIaAte) return;
            classificando = true;
            try
            {
                // The product catalogue is loaded lazily once per call, and only if some customer
                // actually has text to read.
                string cadastro = "";
                // The loop works on a snapshot so the list can change during the awaits.
                foreach (ClienteRodada c in Clientes.ToList())
                {
                    RodadaItem it = ItemDe(c.Codigo, false);
                    // Customers who were never asked for an order are skipped.
                    if (it.PediuEm == 0) continue;

                    // Only incoming messages after the ask that were not already taken as store
                    // replies are kept, ordered by time.
                    var respostas = ConversasDe(c).SelectMany(v => v.Mensagens)
                        .Where(m => !m.Minha && m.Timestamp > it.PediuEm && !Dia.RespostasDeLoja.Contains(m.Id))
                        .OrderBy(m => m.Timestamp)
                        .ToList();
                    if (respostas.Count == 0) continue;
                    long ultimo = respostas[respostas.Count - 1].Timestamp;
                    // RespostaTs marks the last timestamp already handled for this item. If
                    // nothing is newer, the customer is skipped.
                    if (it.RespostaTs >= ultimo) continue;

                    // For example, with PediuEm=100, RespostaTs=150 and messages at 120, 160 and
                    // 170: respostas holds all three, novas holds 160 and 170, and ultimo is 170.
                    var novas = respostas.Where(m => m.Timestamp > it.RespostaTs).ToList();
                    // AindaEscrevendo can postpone this customer to a later cycle. It is keyed by
                    // "r|" plus the customer code.
                    if (AindaEscrevendo("r|" + c.Codigo, novas, c.Apelido)) continue;

                    bool temMidia = novas.Any(m => m.Tipo is TipoMensagem.Imagem or TipoMensagem.Audio or TipoMensagem.Video or TipoMensagem.Documento);
                    string textoNovo = string.Join("\n", SoTexto(novas).Where(m => m.Mensagem.Length > 0).Select(m => m.Mensagem));
                    // Media is only read by the AI when both IaMidia and AgenteAuto are on.
                    bool lerMidia = Config.IaMidia && Config.AgenteAuto;

                    // The media branch runs when there is media and either nothing has been
                    // launched for the item yet, or media reading is allowed and there is order
                    // media not yet processed.
                    if (temMidia && (it.LancouEm == 0 || lerMidia && novas.Any(m => EhMidiaDePedido(m) && !Dia.MidiasFeitas.Contains(m.Id))))
                    {
                        string notaMidia = "";
                        bool comoTexto = false;
                        if (lerMidia)
                        {
                            var midias = novas.Where(m => EhMidiaDePedido(m) && !Dia.MidiasFeitas.Contains(m.Id)).ToList();
                            if (midias.Count > 0)
                            {
                                // Tentar means try again later: the whole pass stops if a pause
                                // has just started, otherwise it moves to the next customer. Feito
                                // is saved, and the text path only follows if text came after the
                                // media. Texto sends everything down the text path. Any other
                                // outcome keeps the note for manual reading.
                                var (estado, nota) = await TratarMidias(c, it, ChatDoCliente(c, novas), c.Apelido, midias, ultimo);
                                if (estado == EstadoMidia.Tentar)
                                {
                                    if (DateTime.Now < pausaIaAte) return;
                                    continue;
                                }
                                if (estado == EstadoMidia.Feito)
                                {
                                    SalvarDia();
                                    if (!TextoDepoisDaMidia(novas)) continue;
                                    comoTexto = true;
                                    textoNovo = string.Join("\n", SoTexto(novas).Where(m => m.Mensagem.Length > 0).Select(m => m.Mensagem));
                                }
                                else if (estado == EstadoMidia.Texto)
                                {
                                    comoTexto = true;
                                    textoNovo = string.Join("\n", SoTexto(novas).Where(m => m.Mensagem.Length > 0).Select(m => m.Mensagem));
                                }
                                else
                                {
                                    notaMidia = nota;
                                }
                            }
                            else if (novas.Any(EhMidiaDePedido) && textoNovo.Length == 0)
                            {
                                Definir(it, "OUTRO", ultimo, "Arquivo lido pela IA: não tinha pedido desta loja");
                                SalvarDia();
                                continue;
                            }
                        }
                        // Media that was not turned into text marks the item PEDIDO so a person
                        // reads it.
                        if (!comoTexto)
                        {
                            Definir(it, "PEDIDO", ultimo, notaMidia);
                            Diagnostico(c.Apelido + " mandou áudio/foto/arquivo → fica para você ler (botão Ler no chat).");
                            SalvarDia();
                            continue;
                        }
                    }

                    // Nothing readable arrived, for example media already handled. The previous
                    // answer is kept (or OUTRO is set) and the timestamp moves forward so the
                    // messages are not read again.
                    if (textoNovo.Length == 0)
                    {
                        Definir(it, it.Resposta.Length > 0 ? it.Resposta : "OUTRO", ultimo, it.UltimaAcao);
                        SalvarDia();
                        continue;
                    }

                    if (cadastro.Length == 0) cadastro = CadastroNomes();
                    var todasMsgs = ConversasDe(c).SelectMany(v => v.Mensagens).ToList();
                    // The text is split into bursts. If no burst is found, all the new messages
                    // are used as a single burst.
                    var rajadas = Rajadas(todasMsgs, SoTexto(novas).Where(m => m.Mensagem.Length > 0));
                    if (rajadas.Count == 0) rajadas = new List<List<Mensagens>> { novas.ToList() };

                    bool pararTudo = false;
                    for (int ri = 0; ri < rajadas.Count; ri++)
                    {
                        var raj = rajadas[ri];
                        // The last burst takes ultimo so the item's timestamp also covers messages
                        // that came after the final text.
                        long ultimoRaj = ri == rajadas.Count - 1 ? ultimo : raj[raj.Count - 1].Timestamp;
                        // The reference timestamp given to PedidoServico is scoped to this burst
                        // and released when the burst ends.
                        using (PedidoServico.ComReferencia(raj[raj.Count - 1].Timestamp))
                        {
                            string textoRaj = rajadas.Count == 1
                                ? textoNovo
                                : string.Join("\n", SoTexto(raj).Where(m => m.Mensagem.Length > 0).Select(m => m.Mensagem));
                            // The AI receives the conversation up to the end of this burst, plus
                            // the burst itself.
                            string conversa = Conversa(SoTexto(todasMsgs.Where(m => m.Timestamp <= raj[raj.Count - 1].Timestamp)), SoTexto(raj));
                            cicloLidas++;
                            var (entendido, falhou) = await EntenderSeguro(c, $"{c.Codigo}|{ultimoRaj}", conversa, cadastro, it);
                            // A null result with falhou set sends the item to manual reading and
                            // moves on to the next burst. Without falhou, this customer stops
                            // here, and the whole pass stops if a pause is now active.
                            if (entendido is null)
                            {
                                if (falhou)
                                {
                                    Definir(it, "PEDIDO", ultimoRaj, "A IA não conseguiu ler a resposta — confira você");
                                    SalvarDia();
                                    continue;
                                }
                                pararTudo = DateTime.Now < pausaIaAte;
                                break;
                            }
                            Diagnostico($"{c.Apelido} respondeu \"{Resumo1(textoRaj)}\" → Google entendeu: {entendido.Tipo}"
                                        + (entendido.Ajustes.Count > 0 ? $" ({entendido.Ajustes.Count} item(ns))" : ""));
                            try
                            {
                                // Errors in Agir are contained per burst, so the item goes to
                                // manual reading and the remaining bursts still run.
                                await Agir(c, it, entendido, raj, ultimoRaj, textoRaj);
                            }
                            catch (Exception ex)
                            {
                                Falha("tratar a resposta de " + c.Apelido, ex);
                                Definir(it, "PEDIDO", ultimoRaj, "A IA deu erro ao tratar a resposta — confira você");
                                SalvarDia();
                            }
                        }
                    }
                    if (pararTudo) break;
                }
            }
            catch (Exception ex)
            {
                Falha("classificar as respostas", ex);
            }
            finally
            {
                classificando = false;
            }
        }

        #endregion

        /// <summary>
        /// The answer, its timestamp and the last action note are always set together.
        /// </summary>
        private static void Definir(RodadaItem it, string resposta, long ts, string acao)
        {
            it.Resposta = resposta;
            it.RespostaTs = ts;
            it.UltimaAcao = acao;
        }

        /// <summary>Nomes dos produtos cadastrados, para a IA reconhecer o que o cliente pede.</summary>
        private string CadastroNomes()
        {
            try
            {
                // Returns up to 600 distinct, non-empty product descriptions joined with "; ". On
                // failure it returns an empty string, so the check at the caller queries again for
                // the next customer.
                var tabela = MySql.ReadMySql("select descricao from produtos", 0);
                return string.Join("; ", tabela.Rows.Cast<System.Data.DataRow>()
                    .Select(r => Convert.ToString(r["descricao"])?.Trim() ?? "")
                    .Where(n => n.Length > 0)
                    .Distinct()
                    .Take(600));
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// An understanding that already has items is trusted as it is. Otherwise, SEM after a
        /// launch becomes cancel-everything. A bare CANCELAR cancels everything. A question or
        /// greeting whose normalized text matches the cancel-all pattern, without a conditional,
        /// becomes a full cancel with no escalation and no reply.
        /// </summary>
        private static Entendimento Corrigir(Entendimento e, string texto, RodadaItem it)
        {
            if (e.Ajustes.Count > 0 || e.Pedidos is { Count: > 0 }) return e;
            var repetido = RepeticaoNoTexto(e, texto);
            if (repetido is not null) return repetido;
            if (e.Tipo == "SEM" && it.LancouEm > 0) return e with { Tipo = "CANCELAR", CancelarTudo = true };
            if (e.Tipo == "CANCELAR") return e with { CancelarTudo = true };
            if (e.Tipo is "PERGUNTA" or "OUTRO" or "SAUDACAO")
            {
                string n = InterpretadorPedido.Norm(texto ?? "");
                if (RxCancelarTudo.IsMatch(n) && !RxCondicional.IsMatch(n))
                    return e with { Tipo = "CANCELAR", CancelarTudo = true, Escalar = false, Resposta = "" };
            }
            return e;
        }

        /// <summary>O dia de entrega escrito no título da mensagem vale mais que o que o Google leu.</summary>
        private Entendimento DatasDosTitulos(Entendimento e, string texto, string quem)
        {
            // Only orders and additions carry a delivery day. With several orders, each one gets
            // its day from the message titles.
            if (e.Tipo is not ("PEDIDO" or "ACRESCENTAR")) return e;
            if (e.Pedidos is { Count: > 0 })
            {
                var pedidos = LeitorMidia.DatasPelosTitulos(e.Pedidos, texto, DateTime.Today, out string corrigidos);
                if (corrigidos.Length > 0)
                    Diagnostico(quem + ": o dia de cada pedido veio do título da mensagem (o Google tinha errado: " + corrigidos + ").");
                return e with { Pedidos = pedidos };
            }
            var dias = LeitorMidia.DiasDosTitulos(texto, DateTime.Today);
            // A single order is only overridden when the titles name exactly one day.
            if (dias.Count != 1) return e;
            string data = dias[0].ToString("yyyy-MM-dd");
            DateTime? lida = LeitorMidia.LerData(e.Data, DateTime.Today)?.Date;
            // The override is logged only when it differs from the date the AI read.
            if (lida != dias[0])
                Diagnostico($"{quem}: o dia do pedido veio do título da mensagem ({dias[0]:dd/MM}).");
            return e with { Data = data };
        }

        private static DateTime DiaDoItem(RodadaItem it)
        {
            // When Entrega is not in yyyy-MM-dd form, the order date from PedidoServico is used.
            if (!DateTime.TryParseExact(it.Entrega, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dia))
                return PedidoServico.DataDoPedido();
            return dia;
        }

        /// <summary>Data de entrega que o cliente disse (ou erro para explicar a ele).</summary>
        private (DateTime? Data, string Erro) DataDita(string data, string textoNovo)
        {
            // A date the AI read is dropped when LeitorMidia judges it to be a fraction written in
            // the text. The code then falls back to a day found in the text itself.
            if (!string.IsNullOrWhiteSpace(data)
                && LeitorMidia.LerData(data, DateTime.Today) is DateTime lida
                && LeitorMidia.DataEhFracaoDoTexto(lida, textoNovo))
                data = "";
            if (string.IsNullOrWhiteSpace(data) && LeitorMidia.DiaNoTexto(textoNovo, DateTime.Today) is DateTime noTexto)
                data = noTexto.ToString("yyyy-MM-dd");
            if (string.IsNullOrWhiteSpace(data)) return (null, "");

            DateTime? dia = LeitorMidia.LerData(data, DateTime.Today);
            // A date that cannot be parsed comes back as an error for the customer. No date at all
            // comes back as (null, "").
            if (!dia.HasValue) return (null, "não entendi a data \"" + data + "\"");
            // Today counts as no date unless the word "hoje" appears. Any other date goes through
            // ValidarEntrega, which can reject it with a message.
            if (dia.Value.Date == DateTime.Today && !Regex.IsMatch(textoNovo ?? "", @"\bhoje\b", RegexOptions.IgnoreCase))
                return (null, "");

            var (entrega, erro) = LeitorMidia.ValidarEntrega(dia.Value, DateTime.Today, Config.ModoTeste);
            if (erro.Length > 0) return (null, erro);
            return (entrega, "");
        }

        /// <summary>
        /// Corrigir runs first so every later step sees the corrected type. Each step returns a new
        /// Entendimento, and the early exits below skip the switch.
        /// </summary>
        private async Task Agir(ClienteRodada c, RodadaItem it, Entendimento e, List<Mensagens> novas, long ultimo, string textoNovo)
        {
            string chat = ChatDoCliente(c, novas);
            e = Corrigir(e, textoNovo, it);
            e = DatasDosTitulos(e, textoNovo, c.Apelido);
            GuardarMemorias(c, e, textoNovo);
            e = DescartarItensInventados(e, textoNovo, c.Apelido);
            e = SepararRecado(e, textoNovo, c.Apelido);
            e = PorPreferenciaDoHistorico(e, c, c.Apelido);
            e = await PreencherProdutoUnico(e, c, it, textoNovo);
            e = PorNumeroDaLoja(e, c, textoNovo);
            e = PorLojasDoFone(e, c, textoNovo);
            e = PorTodasAsLojas(e, c, textoNovo);
            e = PorHistoricoDoFone(e, c, textoNovo);

            // Of the early exits, only this one saves the day here.
            if (AvisarListaNaoLida(c, it, e, ultimo, textoNovo))
            {
                SalvarDia();
                return;
            }
            if (e.Tipo == "OUTRO" && Config.AgenteAuto && TentarMandarNota(c, it, chat, textoNovo)) return;
            if (AvisarAumentoComVenda(c, it, e, chat, textoNovo, ultimo)) return;
            if (Config.AgenteAuto && SegurarTextoForaDoPrazo(c, it, e, chat, textoNovo, ultimo)) return;

            switch (e.Tipo)
            {
                case "SEM":
                    Definir(it, "SEM", ultimo, "");
                    Registrar(c.Apelido + ": disse que hoje não vai pedir.");
                    if (Config.AgenteAuto && it.LancouEm == 0)
                        await LimparSemPedido([c]);
                    break;

                case "ACRESCENTAR":
                case "CANCELAR":
                    // A cancel with the all flag or with no item adjustments cancels the whole
                    // order.
                    if (e.Tipo == "CANCELAR" && (e.CancelarTudo || e.Ajustes.Count == 0))
                    {
                        await CancelarPedidoCompleto(c, it, e, chat, ultimo, textoNovo);
                        break;
                    }
                    if (e.Tipo == "ACRESCENTAR" && Multiplos(e))
                    {
                        if (!await EntrarPedidosDeTexto(c, it, e, chat, textoNovo, ultimo))
                            Definir(it, "PEDIDO", ultimo, it.UltimaAcao);
                        break;
                    }
                    // For ACRESCENTAR, ViraPedidoNovo decides. For CANCELAR, the test is whether
                    // nothing was launched and no date was given. Since entrou is only true for
                    // ACRESCENTAR, such a cancel goes to manual reading as PEDIDO.
                    if (e.Tipo == "ACRESCENTAR"
                            ? ViraPedidoNovo(it, e, textoNovo)
                            : it.LancouEm == 0 && it.Lancados.Count == 0 && e.Data.Length == 0)
                    {
                        bool entrou = e.Tipo == "ACRESCENTAR" && await EntrarPedidoAuto(c, it, e, chat, textoNovo);
                        if (!entrou) Definir(it, "PEDIDO", ultimo, it.UltimaAcao);
                        break;
                    }
                    await AplicarAlteracao(c, it, e, chat, ultimo, textoNovo);
                    break;

                case "REPETIR":
                    if (!await RepetirPedido(c, it, e, chat, textoNovo))
                        Definir(it, "PEDIDO", ultimo, it.UltimaAcao);
                    break;

                case "PERGUNTA":
                    Definir(it, "PERGUNTA", ultimo, "");
                    TratarPergunta(c, it, e, chat, textoNovo);
                    break;

                case "SAUDACAO":
                    Definir(it, "OUTRO", ultimo, "");
                    break;

                case "PEDIDO":
                    if (Multiplos(e))
                    {
                        if (!await EntrarPedidosDeTexto(c, it, e, chat, textoNovo, ultimo))
                            Definir(it, "PEDIDO", ultimo, it.UltimaAcao);
                        break;
                    }
                    if (!ViraPedidoNovo(it, e, textoNovo))
                    {
                        await AplicarAlteracao(c, it, e, chat, ultimo, textoNovo);
                        break;
                    }
                    if (!await EntrarPedidoAuto(c, it, e, chat, textoNovo))
                        Definir(it, "PEDIDO", ultimo, it.UltimaAcao);
                    break;

                default:
                    Definir(it, "OUTRO", ultimo, "");
                    break;
            }

            // Items the AI was unsure about are asked back to the customer, only for orders and
            // additions.
            if (e.Duvidas is { Count: > 0 } && e.Tipo is "PEDIDO" or "ACRESCENTAR")
                PerguntarItensEmDuvida(chat, c, e.Duvidas, "mensagem");
            TratarRecado(c, it, e.Recado, e.Ajustes.Count > 0 || e.Pedidos is { Count: > 0 });
            // RespostaTs is set again after the switch, whatever the branch recorded.
            it.RespostaTs = ultimo;
            SalvarDia();
        }

        private void TratarPergunta(ClienteRodada c, RodadaItem it, Entendimento e, string chat, string textoNovo)
        {
            // With AgenteAuto off, the question is only noted for a person to answer.
            if (!Config.AgenteAuto)
            {
                it.UltimaAcao = "Fez uma pergunta — responda você";
                return;
            }
            if (TentarMandarNota(c, it, chat, textoNovo + " " + e.Pergunta)) return;

            if (e.Resposta.Length > 0 && !e.Escalar)
            {
                // A privacy check on the question, the answer and recent prices can block an
                // automatic reply and send it to the manager instead.
                string motivo = PrivacidadeCliente.MotivoParaNaoResponder(textoNovo + " " + e.Pergunta, e.Resposta, PrecosRecentes(c.Codigo), 5);
                if (!string.IsNullOrEmpty(motivo))
                {
                    Diagnostico($"{c.Apelido} perguntou \"{Resumo1(textoNovo)}\": a IA ia responder \"{Resumo1(e.Resposta)}\", mas {motivo} → não respondi sozinha, vai ao responsável.");
                    e = e with { Resposta = "", Escalar = true };
                }
            }

            if (e.Resposta.Length > 0 && !e.Escalar)
            {
                // A non-null result from EnviarPara counts as sent. The note marks the test mode,
                // where nothing was really sent.
                if (EnviarPara(chat, c.Apelido, e.Resposta) != null)
                {
                    it.UltimaAcao = Config.SoObservar ? "Perguntou — responderia sozinho (teste, não enviei)" : "Perguntou — respondi sozinho";
                    Registrar(c.Apelido + " perguntou \"" + Resumo1(textoNovo) + "\" → "
                              + (Config.SoObservar ? "responderia (teste, não enviei): " : "respondi: ")
                              + "\"" + Resumo1(e.Resposta) + "\"");
                }
                return;
            }

            string pergunta = e.Pergunta.Length > 0 ? e.Pergunta : textoNovo;
            // In test mode the manager is only told about the question. The item is not marked as
            // waiting and the customer gets nothing.
            if (Config.SoObservar)
            {
                bool avisou = AvisarResponsavel($"❓ {c.Apelido} perguntou: \"{Resumo1(pergunta)}\"\n🧪 Modo teste: não respondi ao cliente. Se quiser, responda a ele direto no chat. (#{c.Codigo})");
                it.UltimaAcao = avisou ? "Perguntou — avisei o responsável (teste, não respondi)" : "Fez uma pergunta — não respondi (teste)";
                Registrar(c.Apelido + " perguntou \"" + Resumo1(pergunta) + "\" → "
                          + (avisou ? "avisei o responsável (teste: não respondi ao cliente)." : "sem número de responsável (teste: não respondi ao cliente)."));
                return;
            }

            // When the manager is reached, the chat and name are stored on the item so the
            // manager's answer can be passed on, and the customer gets an acknowledgement.
            if (AvisarResponsavel($"❓ {c.Apelido} perguntou: \"{Resumo1(pergunta)}\"\nResponda aqui que eu repasso ao cliente. (#{c.Codigo})"))
            {
                it.AguardaResponsavel = true;
                it.EscalouEm = Agora();
                it.ChatId = chat;
                it.Nome = c.Apelido;
                it.UltimaAcao = "Perguntou — aguardando o responsável";
                EnviarPara(chat, c.Apelido, "Já vou confirmar e te respondo! 👍");
                Registrar(c.Apelido + " perguntou \"" + Resumo1(pergunta) + "\" → perguntei ao responsável.");
                return;
            }
            it.UltimaAcao = "Fez uma pergunta — responda você (falta o número do responsável)";
            Registrar(c.Apelido + " perguntou \"" + Resumo1(pergunta) + "\" → sem número de responsável, não respondi.");
        }

        /// <summary>O telefone do cliente não é compartilhado com outro cadastro.</summary>
        private bool TelefoneSoDele(ClienteRodada c)
        {
            try
            {
                // The first key is taken as the phone number. It must be at least 8 characters
                // long and belong to no more than one customer. Any exception counts as shared.
                string fone = c.Chaves.FirstOrDefault() ?? "";
                return fone.Length >= 8 && PedidoServico.ClientesDoNumero(ListaClientes(), fone).Count <= 1;
            }
            catch
            {
                return false;
            }
        }
    }
}
