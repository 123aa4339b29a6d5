/*
 * Reprocesses the day's orders from a chosen time, wraps AI reads in a retry and pause policy, and
 * follows up questions about which spreadsheet tabs hold an order. ReprocessarDesde sets the
 * agindo and classificando flags itself while messages are reimported and forgotten, so no other
 * read runs at the same time. ComTentativas keeps per-key attempt counts and wait times in
 * tentativas, and sets pausaIaAte when Google limits requests. AcompanharPerguntaAba reads
 * replies, stores the chosen tabs in abasDaMidia for TratarMidias, and removes the question once
 * the spreadsheet is handled, persisting through SalvarDia.
 */
using BrinoNor;
using ClosedXML.Excel;
using Google.GenAI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Velopack;

namespace BrinoNor.WhatsApp
{
    internal sealed partial class RodadaGestor
    {
        /// <summary>Conserta os pedidos do dia do zero, desde uma hora que você escolher.
        /// Só funciona com "Só observar" ligado, para a IA não mandar de novo respostas, perguntas e cobranças aos clientes. Espera a leitura em andamento terminar, puxa de novo do WhatsApp as mensagens de hoje desde aquela hora, esquece o que já tinha sido feito com elas e deixa a IA ler tudo outra vez.</summary>
        public async Task<(bool, string)> ReprocessarDesde(DateTime desde)
        {
            if (!Config.SoObservar)
                return (false, "Só dá para reprocessar com \"Só observar\" ligado: sem isso a IA mandaria de novo as respostas, perguntas e cobranças aos clientes.");
            // Only a past time from today is accepted: 23:00 yesterday fails the date test, and
            // 18:00 today when it is 15:00 fails the second test.
            if (desde.Date != DateTime.Today || desde > DateTime.Now)
                return (false, "Escolha um horário de hoje que já passou.");

            // Polls every 500 ms up to 240 times, so it waits at most about two minutes for a
            // running read to finish.
            for (int i = 0; i < 240 && (agindo || classificando); i++)
                await Task.Delay(500);
            if (agindo || classificando)
                return (false, "A IA está no meio de uma leitura; tente de novo em instantes.");

            // Both flags are held for the whole reimport so no read sees half-deleted messages;
            // the finally block clears them on every exit, including early returns and exceptions.
            agindo = true;
            classificando = true;
            try
            {
                // The chosen time becomes Unix seconds, the same unit the message timestamps are
                // compared in.
                long desdeTs = new DateTimeOffset(desde).ToUnixTimeSeconds();
                Reimportacao r = await host.ReimportarDesde(desdeTs);
                if (!r.Ok)
                    return (false, r.Erro);

                // Uses both the cutoff time and the reimported ids to drop earlier work on those
                // messages, so the AI reads them as new.
                EsquecerDesde(desdeTs, desde, r.Ids);

                // A MaisAntiga of zero or less means there is no oldest time to show; otherwise it
                // is shown as local HH:mm.
                string maisAntiga = r.MaisAntiga <= 0
                    ? ""
                    : $" (a mais antiga é das {DateTimeOffset.FromUnixTimeSeconds(r.MaisAntiga).LocalDateTime:HH:mm})";
                string texto = $"Apaguei {r.Apagadas} mensagem(ns) guardadas e puxei {r.Puxadas} do WhatsApp desde as {desde:HH:mm}{maisAntiga}. A IA vai ler tudo isso de novo nos próximos minutos.";
                Registrar($"🔄 Reprocessando desde as {desde:HH:mm}: {r.Apagadas} mensagem(ns) apagadas e {r.Puxadas} puxadas de novo do WhatsApp.");
                Diagnostico(texto + (r.Aviso.Length > 0 ? " " + r.Aviso : ""));
                // The warning goes to the caller after a blank line with a warning sign, while the
                // diagnostic gets it on the same line.
                return (true, texto + (r.Aviso.Length > 0 ? "\n\n⚠\uFE0F " + r.Aviso : ""));
            }
            catch (Exception ex)
            {
                Falha("reprocessar as mensagens", ex);
                return (false, "Deu erro ao reprocessar: " + Simplificar(ex));
            }
            finally
            {
                agindo = false;
                classificando = false;
            }
        }

        /// <summary>Roda uma leitura da IA com até 3 tentativas por chave, espaçadas. Se o Google pede para esperar ou o limite diário acaba, pausa a IA. Devolve o resultado e se desistiu de vez.</summary>
        private async Task<(T?, bool)> ComTentativas<T>(string chave, Func<Task<T>> acao, string oQue, string quem) where T : class
        {
            // While the key's wait time has not passed, the action is not run; the cycle is marked
            // as having an error and the result counts as not given up.
            if (tentativas.TryGetValue(chave, out var espera) && DateTime.Now < espera.Item2)
            {
                cicloComErro = true;
                return (default, false);
            }
            try
            {
                T resultado = await acao();
                // A success clears the key's attempt count.
                tentativas.Remove(chave);
                return (resultado, false);
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                // Limits are detected only from the message text and do not count as attempts: the
                // daily limit pauses the AI for 30 minutes, other throttling for 2.
                bool diario = msg.Contains("limite diário", StringComparison.OrdinalIgnoreCase);
                bool limitando = msg.Contains("limitando", StringComparison.OrdinalIgnoreCase);
                if (diario || limitando)
                {
                    pausaIaAte = DateTime.Now.AddMinutes(diario ? 30 : 2);
                    motivoPausa = diario ? "o limite diário do Google acabou" : "o Google pediu para esperar um pouco";
                    Falha($"{oQue} de {quem}", ex);
                    return (default, false);
                }
                // Attempts grow per key: the first failure waits 30 s, the second 60 s, and the
                // third gives up, clears the key and returns true.
                int tentativa = (tentativas.TryGetValue(chave, out var anterior) ? anterior.Item1 : 0) + 1;
                Falha($"{oQue} de {quem} (tentativa {tentativa} de 3)", ex);
                if (tentativa >= 3)
                {
                    tentativas.Remove(chave);
                    Registrar($"{quem}: não consegui {oQue} com a IA ({Simplificar(ex)}). Confira você.");
                    return (default, true);
                }
                tentativas[chave] = (tentativa, DateTime.Now.AddSeconds(30 * tentativa));
                return (default, false);
            }
        }

        /// <summary>Confere se já responderam de quais abas da planilha é o pedido; com as abas escolhidas, lê a planilha só nelas.</summary>
        private async Task AcompanharPerguntaAba(PerguntaAba p)
        {
            Conversas? conversa = ConversaDoChat(p.Chat);
            // Replies are read where the question was asked: the responsible person's chat when
            // ViaResp is set, otherwise the client's own chat.
            Conversas? ondePerguntou = p.ViaResp ? ConversaDoChat(ChatPergunta(p)) : conversa;
            if (p.Escolha.Count == 0)
            {
                // Only messages after the question that were not already taken as store replies
                // are read, oldest first.
                List<Mensagens> respostas = ondePerguntou == null
                    ? new List<Mensagens>()
                    : ondePerguntou.Mensagens
                        .Where(m => m.Timestamp > p.PerguntouEm && !Dia.RespostasDeLoja.Contains(m.Id))
                        .OrderBy(m => m.Timestamp)
                        .ToList();
                bool confusa = false;
                bool esquecer = false;
                var textos = new List<string>();
                bool mudou = false;
                foreach (Mensagens m in respostas)
                {
                    string? texto = await TextoDaResposta(m, p.Quem, p.PerguntaAoResp);
                    if (texto == null)
                        continue;
                    var (abas, mandouEsquecer) = AbasDaPlanilha.Escolher(texto, p.Abas);
                    // A text that gives no tab choice but looks like a written order is skipped
                    // without being marked, so it stays free for order reading.
                    if (abas == null && !mandouEsquecer && m.Tipo == TipoMensagem.Texto && ParecePedidoEscrito(texto))
                        continue;
                    // For a spreadsheet sent by the responsible person, a plain text that looks
                    // like a client name becomes the caption, not a confusing reply.
                    if (abas == null && !mandouEsquecer && p.DoResponsavel && m.Tipo == TipoMensagem.Texto && EhNomeDeCliente(texto))
                    {
                        Dia.RespostasDeLoja.Add(m.Id);
                        p.Legenda = texto.Trim();
                        mudou = true;
                        Diagnostico($"Responsável escreveu \"{Resumo1(texto)}\" junto da planilha \"{p.Arquivo}\" → é o cliente (legenda), não a escolha das abas.");
                        continue;
                    }
                    // Every other reply is marked as used so it is not read again; the loop stops
                    // at the first forget order or valid choice.
                    Dia.RespostasDeLoja.Add(m.Id);
                    mudou = true;
                    if (texto.Length > 0)
                        textos.Add(texto);
                    if (mandouEsquecer)
                    {
                        esquecer = true;
                        break;
                    }
                    if (abas != null)
                    {
                        // Escolher returns positions in p.Abas, which are mapped to tab names; the
                        // reply's time is kept for the order item.
                        p.Escolha = abas.Select(i => p.Abas[i]).ToList();
                        p.EscolhaTs = m.Timestamp;
                        break;
                    }
                    confusa = true;
                }
                if (mudou)
                    SalvarDia();

                if (esquecer)
                {
                    Dia.PerguntasAba.Remove(p);
                    Registrar(p.Quem + " mandou esquecer a planilha \"" + p.Arquivo + "\".");
                    EnviarPara(ChatPergunta(p), p.ViaResp ? "Responsável" : p.Quem,
                        p.PerguntaAoResp ? "Certo, deixei essa planilha de lado. Se quiser lançar, use a tela de pedidos." : "Certo, deixei a planilha de lado 👍");
                    SalvarDia();
                    return;
                }

                if (p.Escolha.Count == 0)
                {
                    if (confusa)
                    {
                        // The first unclear round asks again and restarts the timeout through
                        // PerguntouEm; the second escalates instead.
                        p.Confusas++;
                        string resumo = Resumo1(string.Join(" / ", textos));
                        if (p.Confusas >= 2)
                        {
                            EscalarAbas(p, "não entendi a resposta (\"" + resumo + "\")");
                            return;
                        }
                        if (EnviarPara(ChatPergunta(p), p.ViaResp ? "Responsável" : p.Quem, TextoPerguntaAba(p, true)) == null)
                        {
                            EscalarAbas(p, "não entendi a resposta (\"" + resumo + "\") e não consegui perguntar de novo");
                            return;
                        }
                        p.PerguntouEm = Agora();
                        Registrar(p.Quem + " respondeu \"" + resumo + "\" sobre as abas e eu não entendi → perguntei de novo.");
                        SalvarDia();
                        return;
                    }
                    // The limit is in minutes and the elapsed time in seconds: with 120 minutes
                    // the question escalates after 7200 s and the text says 2 hours.
                    int minutos = p.PerguntaAoResp ? MinutosSemRespostaResponsavel : MinutosSemResposta;
                    if (Agora() - p.PerguntouEm > minutos * 60L)
                        EscalarAbas(p, p.PerguntaAoResp ? $"você não respondeu em {minutos / 60} horas" : $"ele não respondeu em {MinutosSemResposta} minutos");
                    return;
                }

                Registrar((p.ViaResp ? "Responsável escolheu" : p.Quem + " escolheu")
                    + " as abas da planilha \"" + p.Arquivo + "\""
                    + (p.ViaResp ? " (de " + p.Quem + ")" : "")
                    + ": " + string.Join(", ", p.Escolha) + ".");
                SalvarDia();
            }

            // Reached either right after a choice or on a later call when the choice already
            // existed; the spreadsheet is found in the client's chat by its id.
            Mensagens? planilha = conversa?.Mensagens.FirstOrDefault(m => m.Id == p.MsgId);
            if (planilha == null)
            {
                EscalarAbas(p, "não achei mais a planilha na conversa");
                return;
            }

            // abasDaMidia tells media handling which tabs to read for this message; a caption is
            // stored only if none is set yet.
            abasDaMidia[planilha.Id] = p.Escolha;
            if (p.DoResponsavel && p.Legenda.Length > 0 && legendasResp.GetValueOrDefault(planilha.Id, "").Length == 0)
                legendasResp[planilha.Id] = p.Legenda;

            ClienteRodada cliente = RemetenteDe(p.Chat, p.Remetente, p.Quem);
            RodadaItem item = ItemDoRemetente(cliente);
            // The item's time is the time of the choice when known, otherwise the spreadsheet's
            // own time.
            long ts = p.EscolhaTs > 0 ? p.EscolhaTs : planilha.Timestamp;
            var (estado, obs) = await TratarMidias(cliente, item, p.Chat, p.Quem, new List<Mensagens>(1) { planilha }, ts);
            // Tentar leaves the question and the tab entry in place, so a later call tries the
            // spreadsheet again.
            if (estado == EstadoMidia.Tentar)
                return;

            Dia.PerguntasAba.Remove(p);
            abasDaMidia.Remove(planilha.Id);
            SalvarDia();

            // When no order is found, the responsible person is told in their own chat; for a
            // client's spreadsheet the responsible person is warned and the item is marked PEDIDO
            // with a note to check.
            if (estado == EstadoMidia.Nada)
            {
                string escolhidas = string.Join(", ", p.Escolha);
                if (p.DoResponsavel)
                {
                    EnviarPara(p.Chat, "Responsável", $"🤔 Não encontrei pedido nas abas escolhidas ({escolhidas}) da planilha “{p.Arquivo}”. Se for pedido, lance pela tela de pedidos.");
                }
                else
                {
                    AvisarResponsavel($"⚠\uFE0F {p.Quem} mandou a planilha “{p.Arquivo}” e a IA não viu pedido nas abas escolhidas ({escolhidas}). Confira no chat.");
                    Definir(item, "PEDIDO", ts, obs.Length > 0 ? obs : "Mandou planilha — a IA não viu pedido nas abas escolhidas, confira");
                    SalvarDia();
                }
            }
        }

        /// <summary>
        /// Result of handling media: here Tentar means try again later and Nada means no order was
        /// found.
        /// </summary>
        private enum EstadoMidia
        {
            Nada,
            Texto,
            Tentar,
            Feito,
            SemPedido,
            BloqueadaOwner,
        }

        private enum TipoNota
        {
            Foto,
            Pdf,
            Fiscal,
            Link,
        }
    }
}
