using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp
{
    internal sealed partial class RodadaGestor
    {
        /// <summary>
        /// Pergunta de loja. A do responsável vai por PerguntaAoResponsavel; senão,
        /// com uma só opção pergunta sim/não, com várias manda a lista numerada.
        /// De novo (resposta não entendida), pede só sim/não ou só o número.
        /// </summary>
        private string PerguntaLoja(DuvidaLoja d, bool denovo, bool nenhum = false)
        {
            if (d.DoResponsavel)
                return PerguntaAoResponsavel(d, denovo, nenhum);
            DateTime dia = DateTime.ParseExact(d.Entrega, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            string mq = d.Nome.Length > 0 ? " de “" + d.Nome + "”" : "";
            string oc = d.Oc.Length > 0 ? " (OC " + d.Oc + ")" : "";
            // The date is shown only when it differs from the default order date.
            string qd = dia.Date != PedidoServico.DataDoPedido().Date ? " para " + DiaLongo(dia) : "";
            string teste = d.ViaResp
                ? "🧪 Teste (não escrevi ao cliente): " + d.Quem + " mandou " + d.Origem + ".\n"
                : "Recebi " + d.Origem + " 😊 ";
            if (d.Opcoes.Count == 1)
            {
                string ap = d.Opcoes[0].Apelido;
                if (!denovo)
                    return teste + "O pedido" + mq + oc + qd + " é da loja " + ap + "? Responda sim ou não.";
                return "Não consegui entender 😅 O pedido" + mq + " é da loja " + ap + "? Responda só sim ou não.";
            }
            string lista = string.Join("\n", d.Opcoes.Select((o, i) => (i + 1) + " - " + o.Apelido).ToArray());
            if (!denovo)
                return teste + "Fiquei em dúvida: o pedido" + mq + oc + qd + " é de qual loja?\n" + lista + "\nResponda só com o número.";
            return "Não consegui entender 😅 Responda só com o número da loja do pedido" + mq + ":\n" + lista;
        }

        /// <summary>
        /// Processa as dúvidas de loja do dia (o log diário é a memória): faz a
        /// pergunta, lê cada resposta no chat e resolve (soma/pedido/escolha).
        /// Uma resposta que não entendeu manda repetir; a 2ª escala, e sem
        /// resposta no prazo também escala.
        /// </summary>
        private async Task ProcessarDuvidasLoja()
        {
            if (Dia.Duvidas.Count == 0)
                return;
            // Chats com pergunta (lista fechada antes: tratar uma dúvida muda Dia.Duvidas).
            foreach (string chat in Dia.Duvidas.Select(x => ChatPergunta(x)).Distinct().ToList())
            {
                DuvidaLoja d = Dia.Duvidas.FirstOrDefault(x => ChatPergunta(x) == chat);
                if (d == null) continue;
                try { await TratarDuvida(d); }
                catch (Exception ex)
                {
                    Falha("tratar a pergunta de loja de " + d.Quem, ex);
                    // Escalate only if the doubt is still pending. ResolverDuvida may already have
                    // removed it before the failure.
                    if (Dia.Duvidas.Contains(d)) Escalar(d, "deu erro ao tratar a resposta dele", false);
                }
            }
        }

        /// <summary>
        /// Conversa de UMA pergunta de loja: a do chat da pergunta.
        /// </summary>
        private Conversas ConversaDaDuvida(DuvidaLoja d)
        {
            return ConversaDoChat(ChatPergunta(d));
        }

        /// <summary>
        /// Conversa de um chat de pergunta: pelo JID; senão, pelos 8 últimos
        /// dígitos de um contato (não grupo).
        /// </summary>
        private Conversas ConversaDoChat(string chat)
        {
            Conversas conv;
            if (host.Cache.Conversas.TryGetValue(chat, out conv))
                return conv;
            string dig = DigitosDoChat(chat);
            // Fewer than 8 digits gives no fallback match.
            if (dig.Length < 8) return null;
            // Fallback by phone: the last 8 digits of a contact, never a group. For example,
            // "5511987654321" matches on "87654321".
            return host.Cache.Conversas.Values.FirstOrDefault(v => !v.EhGrupo && v.Numero.EndsWith(dig.Substring(dig.Length - 8)));
        }

        /// <summary>Trata UMA pergunta de loja do dia (texto ou áudio de resposta).</summary>
        private async Task TratarDuvida(DuvidaLoja d)
        {
            string chatP = ChatPergunta(d), quemP = d.ViaResp ? "Responsável" : d.Quem;
            if (d.PerguntouEm == 0)
            {
                // 1ª vez: pergunta.
                if (EnviarPara(chatP, quemP, PerguntaLoja(d, false)) == null)
                {
                    // With no question sent there is nothing to wait for, so the doubt escalates
                    // at once.
                    Escalar(d, d.PerguntaAoResp ? "não consegui te mandar a pergunta" : "não consegui mandar a pergunta ao cliente", false);
                    return;
                }
                // PerguntouEm is stamped only after a successful send. Replies are counted from
                // this moment.
                d.PerguntouEm = Agora();
                Registrar(d.DoResponsavel ? "Perguntei ao responsável de qual cliente é " + (d.Nome.Length > 0 ? "\"" + d.Nome + "\"" : "o pedido") + "." : d.ViaResp ? "🧪 Perguntei ao responsável de qual loja é " + (d.Nome.Length > 0 ? "\"" + d.Nome + "\"" : "o pedido") + " (pedido de " + d.Quem + "; nada escrito ao cliente)." : "Perguntei a " + d.Quem + " de qual loja é " + (d.Nome.Length > 0 ? "\"" + d.Nome + "\"" : "o pedido") + ".");
                return;
            }
            // Já perguntou: olha o que chegou depois da pergunta no chat.
            Conversas cv = ConversaDaDuvida(d);
            // Only the other side's messages that arrived at or after the question count. Local
            // echoes and messages already consumed by an earlier cycle are left out, so one reply
            // is never read twice.
            List<Mensagens> itens = cv == null ? new List<Mensagens>() : cv.Mensagens
                .Where(m => !m.Minha && m.Timestamp >= d.PerguntouEm && !m.Id.StartsWith("local-") && !Dia.RespostasDeLoja.Contains(m.Id))
                .OrderBy(m => m.Timestamp).ToList();
            int escolha = -1;
            bool confusa = false, perguntarDeNovo = false, nenhum = false, descartar = false;
            long ts = 0;
            var falas = new List<string>();
            foreach (Mensagens m in itens)
            {
                string texto = await TextoDaResposta(m, d.Quem, d.PerguntaAoResp);
                if (texto == null)
                    continue;
                if (d.PerguntaAoResp && m.Tipo == TipoMensagem.Texto && EhParaComandos(texto)) continue; // comando admin → não resolve a escolha de loja
                // In a sum question, a reply like "não, substitui" must still mean replace. It is
                // discarded only when EntenderSoma does not read it as 1.
                if (Desistiu(texto, true) && !(d.Soma && EntenderSoma(texto) == 1))
                {
                    escolha = -1; descartar = true;
                }
                // Responsável no grupo: mensagem COLADA depois da pergunta (outro
                // pedido ou outra ordem) NÃO é resposta da pergunta (v36.30).
                else if (d.PerguntaAoResp && cv != null && ColadoNumPedidoNovo(cv, m, d) && !(d.ViaResp && EscolherLoja(texto, d.Opcoes) >= 0))
                    continue;
                else if (d.Soma)
                {
                    // Texto que parece pedido novo NÃO é resposta da soma pendente:
                    // fica pro processamento do chat (v36.19).
                    if (m.Tipo == TipoMensagem.Texto && ParecePedidoEscrito(texto))
                        continue;
                    escolha = EntenderSoma(texto);
                    if (escolha == -2) { escolha = -1; descartar = true; }
                }
                else if (!d.DoResponsavel)
                {
                    escolha = EscolherLoja(texto, d.Opcoes); // índice da loja; -1 = não entendi, -2 = nenhuma delas
                    // Via responsável, texto que parece pedido e não escolheu loja: fica pro processamento do chat.
                    if (d.ViaResp && escolha == -1 && m.Tipo == TipoMensagem.Texto && ParecePedidoEscrito(texto))
                        continue; // vira pedido novo (v36.21)
                }
                else
                {
                    // Pergunta ao responsável: a resposta escolhe entre as opções (número,
                    // trecho de nome, sim/não), cita outro nome (vira lista pra escolher de
                    // novo) ou não vale.
                    escolha = -1;
                    if (d.Opcoes.Count == 0)
                    {
                        // sem opções ainda: procura pelo nome citado na resposta
                        if (RxDesistir.IsMatch(ChaveNome(texto)))
                            descartar = true;
                        else
                        {
                            bool precisa;
                            List<OpcaoLoja> ops = AcharPorResposta(texto, d.Entrega, out precisa);
                            // A single match that the search marks as needed is taken at once.
                            // Several matches replace the list and the question is asked again.
                            if (ops.Count == 1 && precisa)
                            {
                                d.Opcoes = ops;
                                escolha = 0;
                            }
                            else if (ops.Count > 0)
                            { d.Opcoes = ops; perguntarDeNovo = true; }
                        }
                    }
                    else
                    {
                        escolha = EscolherLoja(texto, d.Opcoes);
                        // Strips a leading "não"/"n" so that a reply like "não, é a X" searches
                        // names in "é a X".
                        string resto = Regex.Replace(texto, @"^\s*(n[aã]o|n)\b[\s,.:;!-]*", "", RegexOptions.IgnoreCase);
                        // A bare number that matched no option is not searched as a name.
                        if (escolha < 0 && resto.Trim().Length > 0 && !Regex.IsMatch(ChaveNome(resto), @"^\d+$"))
                        {
                            bool precisa;
                            List<OpcaoLoja> ops = AcharPorResposta(resto, d.Entrega, out precisa);
                            if (ops.Count == 1 && precisa)
                            {
                                d.Opcoes = ops;
                                escolha = 0;
                            }
                            else if (ops.Count > 1 && escolha == -1)
                            { d.Opcoes = ops; perguntarDeNovo = true; }
                        }
                        if (escolha == -2)
                        {
                            // "None of these" empties the options, so the repeated question goes
                            // out with nenhum set and no list.
                            d.Opcoes = new List<OpcaoLoja>();
                            perguntarDeNovo = true;
                            nenhum = true;
                            escolha = -1; // não é nenhuma das citadas: lista vazia, pergunta de novo
                        }
                    }
                    // texto que parece pedido e não respondeu a pergunta: fica pro processamento do chat (v36.20)
                    if (escolha == -1 && !perguntarDeNovo && !descartar && m.Tipo == TipoMensagem.Texto && ParecePedidoEscrito(texto))
                        continue;
                }
                // The message is marked as consumed even when it was not understood, so the next
                // cycle does not count the same confusing reply again.
                Dia.RespostasDeLoja.Add(m.Id);
                ts = Math.Max(ts, m.Timestamp);
                if (texto.Length > 0)
                    falas.Add(texto);
                // Stop at the first decisive reply. Later messages stay unconsumed for the next
                // cycle or for the normal chat flow.
                if (descartar || perguntarDeNovo) break;
                if (escolha != -1) break;
                // This is reached only when the message was consumed without a result. A later
                // message in the same batch can still set a choice, and that choice takes priority
                // over confusa below.
                confusa = true;
            }
            // Saved once per batch, and only if some message was consumed (ts > 0).
            if (ts > 0)
                SalvarDia();          // gravado só no fim do lote
            // Discarding is checked before the choice, because a give-up reply ends the loop with
            // escolha reset to -1.
            if (descartar)
            {
                Descartar(d, string.Join(" / ", falas));
                return;
            }
            if (escolha >= 0)
            {
                await ResolverDuvida(d, escolha, ts);
                return;
            }
            // Only the customer path can still hold -2 here. The sum and responsável paths turn -2
            // into discard or ask-again.
            if (escolha == -2)
            {
                Escalar(d, d.ViaResp ? "você disse que não é nenhuma dessas lojas" : "ele disse que não é nenhuma dessas lojas", true);
                return;
            }
            if (perguntarDeNovo)
            {
                // outro nome citado: pergunta de novo com a lista certa
                if (EnviarPara(chatP, quemP, PerguntaLoja(d, false, nenhum)) == null)
                { Escalar(d, "não consegui te perguntar de novo", false); return; }
                d.PerguntouEm = Agora();
                // A new list starts a new round, so earlier confusions do not count toward
                // escalation.
                d.Confusas = 0;
                SalvarDia();
                return;
            }
            if (confusa)
            {
                d.Confusas++;
                string fala = Resumo1(string.Join(" / ", falas));
                // The first unclear reply repeats the question. The second one escalates.
                if (d.Confusas >= 2)
                {
                    Escalar(d, d.PerguntaAoResp ? "não entendi a resposta (\"" + fala + "\")" : "não entendi a resposta dele (\"" + fala + "\")", true);
                    return;
                }
                if (EnviarPara(chatP, quemP, PerguntaLoja(d, true)) == null)
                { Escalar(d, "não entendi a resposta (\"" + fala + "\") e não consegui perguntar de novo", false); return; }
                d.PerguntouEm = Agora();
                Registrar((d.ViaResp ? "Responsável" : d.Quem) + " respondeu \"" + fala + "\" e eu não entendi → perguntei de novo.");
                SalvarDia();
                return;
            }
            // sem resposta até agora: 45 min (responsável: 180)
            int limite = d.PerguntaAoResp ? MinutosSemRespostaResponsavel : MinutosSemResposta;
            // Times are in seconds, so minutes are multiplied by 60. For example, 45 minutes gives
            // 2700 s after PerguntouEm.
            if (Agora() - d.PerguntouEm > limite * 60L)
                Escalar(d, d.PerguntaAoResp ? $"você não respondeu em {limite / MaxNotasNaLista} horas" : $"ele não respondeu em {MinutosSemResposta} minutos", true);
        }

        /// <summary>
        /// Texto de uma resposta a pergunta de loja: o próprio texto (null se vazio);
        /// áudio/documento → legenda já transcrita ou leitura por IA (guardada em
        /// memória). null = não é resposta (outro tipo, ou é pedido: fluxo de pedido);
        /// "" = a leitura foi pulada.
        /// </summary>
        private async Task<string> TextoDaResposta(Mensagens m, string quem, bool doResp)
        {
            if (m.Tipo == TipoMensagem.Texto)
                return m.Mensagem.Trim().Length > 0 ? m.Mensagem : null;
            if (m.Tipo != TipoMensagem.Audio && m.Tipo != TipoMensagem.Documento) return null;
            // A caption that was already transcribed is used as the answer without a new reading.
            if (m.Transcrita && m.Mensagem.Length > 0) return m.Mensagem; // já transcrita: vale sem IA
            MidiaLida lida;
            if (!midiasLidas.TryGetValue(m.Id, out lida))
            {
                var cadastro = CadastroNomes();
                var (r0, pulou) = await ComTentativas("midia|" + m.Id, () => LerUma(m, cadastro, DateTime.Today, doResp), "ler o áudio", quem);
                lida = r0;
                // A skipped reading returns "", so the message is still consumed but adds no text
                // to falas. A failed reading returns null and the message is ignored.
                if (lida == null) return pulou ? "" : null;
                midiasLidas[m.Id] = lida;
                // The reading is cached by message id, so a later cycle does not call the AI again
                // for the same audio.
                cicloLidas++;
            }
            // A spoken or document order is not an answer. It is left to the order flow and is not
            // marked as done here.
            if (lida.EhPedido) return null; // pedido em áudio/documento: fluxo de pedido
            host.AoLerMidia(m, lida.Texto);
            Dia.MidiasFeitas.Add(m.Id);
            return lida.Texto;
        }

        /// <summary>O cliente que mandou o pedido da dúvida.</summary>
        private ClienteRodada RemetenteDe(DuvidaLoja d)
        {
            return RemetenteDe(d.Chat, d.Remetente, d.Quem);
        }

        /// <summary>
        /// Cliente pelo código; se não está na lista, um cliente avulso com os
        /// 8 últimos dígitos do chat ("#" sem número).
        /// </summary>
        private ClienteRodada RemetenteDe(string chat, int remetente, string quem)
        {
            string dig = DigitosDoChat(chat);
            return Clientes.FirstOrDefault(c => c.Codigo == remetente)
                ?? new ClienteRodada(remetente, quem, "", new List<string> { dig.Length >= 8 ? dig.Substring(dig.Length - 8) : "#" }, "", 0, 0);
        }

        /// <summary>
        /// Aplica a resposta escolhida. Pergunta de soma: 1 substitui, senão soma.
        /// Senão lança a ordem na loja escolhida e comunica; a pergunta sai da lista
        /// antes (outra entrada não resolve de novo).
        /// </summary>
        private async Task ResolverDuvida(DuvidaLoja d, int escolha, long ts, bool comIrmas = true)
        {
            // The doubt is removed before anything is launched. A second entry, such as a sibling
            // resolution or a repeated cycle, then returns here and never files the order twice.
            if (!Dia.Duvidas.Remove(d))
                return; // já resolvida por outra entrada
            if (d.Soma)
            {
                if (escolha == 1) await SubstituirPedido(d, ts);
                else await SomarAoPedido(d);
                return;
            }
            OpcaoLoja op = d.Opcoes[escolha];
            DateTime dia = DateTime.ParseExact(d.Entrega, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            ClienteRodada rem = RemetenteDe(d);
            RodadaItem itRem = ItemDoRemetente(rem);
            Registrar((d.ViaResp ? "Responsável respondeu" : d.Quem + " respondeu") + " de qual loja é " + (d.Nome.Length > 0 ? "\"" + d.Nome + "\"" : "o pedido") + (d.ViaResp ? " (pedido de " + d.Quem + ")" : "") + ": " + op.Apelido + ".");
            var resultados = await LancarOrdens(new List<Ordem> { new Ordem(op.Apelido, op.Codigo, op.Apelido, dia, new List<string>(d.Linhas), d.Oc, "", null, false, d.DoResponsavel, d.Mod) }, ts);
            Comunicar(resultados, rem, itRem, d.Chat, d.Quem, d.Origem, ts);
            SalvarDia();
            // pergunta ao responsável: a mesma resposta vale pras outras pendências
            // do mesmo chat com o mesmo nome.
            if (comIrmas && d.DoResponsavel && d.Nome.Length > 0)
            {
                // Sibling doubts are those in the same chat with the same normalized name,
                // excluding sums. They are resolved with the same store. comIrmas false stops the
                // recursion.
                var irmas = Dia.Duvidas.Where(x => !x.Soma && x.Chat == d.Chat && x.DoResponsavel && ChaveNome(x.Nome) == ChaveNome(d.Nome)).ToList();
                foreach (DuvidaLoja x in irmas)
                    if (Dia.Duvidas.Contains(x))
                    {
                        x.Opcoes = new List<OpcaoLoja> { op };
                        await ResolverDuvida(x, 0, ts, false);
                    }
            }
        }

        /// <summary>
        /// Quando uma subida de pedido pede soma, grava a pergunta de soma
        /// correspondente (uma só por chat, dia, cliente e linhas).
        /// </summary>
        private void GuardarSomas(List<Desfecho> r, string chat, string quem, string origem)
        {
            foreach (Desfecho d in r.Where(x => x.PedeSoma))
            {
                Ordem o = d.O;
                string dia = o.Entrega.ToString("yyyy-MM-dd");
                string nome = o.Apelido.Length > 0 ? o.Apelido : o.Nome;
                // One sum question per chat, date, client and set of lines. A repeated submission
                // does not ask again.
                if (Dia.Duvidas.Any(y => y.Soma && y.Chat == chat && y.Entrega == dia && y.Opcoes.Count > 0 && y.Opcoes[0].Codigo == o.Cliente && ChaveLinhas(y.Linhas) == ChaveLinhas(o.Linhas)))
                    continue; // mesma subida já pendente
                Dia.Duvidas.Add(new DuvidaLoja { Chat = chat, Remetente = 0, Quem = quem, Origem = origem, Soma = true, Mod = o.Mod,
                    Nome = nome, Entrega = dia, Oc = o.Oc, Linhas = new List<string>(o.Linhas),
                    Opcoes = new List<OpcaoLoja> { new OpcaoLoja { Codigo = o.Cliente, Apelido = nome } } });
            }
            SalvarDia();
        }

        /// <summary>
        /// Entende a resposta de uma pergunta de soma: 1 = substituir o pedido;
        /// 0 = somar; -1 = não entendi; -2 = não (deixa como está).
        /// </summary>
        internal static int EntenderSoma(string texto)
        {
            string n = ChaveNome(texto);
            if (n.Length == 0) return -1;
            // "não" is removed only when punctuation follows it. "não, substitui" then differs
            // from the full key and counts as replace, while a plain "não substitui" does not.
            string semNao = ChaveNome(Regex.Replace(texto ?? "", @"^\s*(n[aã]o|n)\s*[,;:.!\-]+\s*", "", RegexOptions.IgnoreCase));
            if (semNao != n && RxSubstituir.IsMatch(RxNaoSubstituir.Replace(semNao, " ")))
                return 1;
            // Negated replace phrases are blanked before the replace test, so "não substitui" does
            // not return 1.
            string corpo = RxNaoSubstituir.Replace(n, " ").Trim();
            if (RxSubstituir.IsMatch(corpo))
                return 1;
            n = corpo;
            if (n.Length == 0) return -1;
            string[] p = n.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // More than 12 words is treated as unclear rather than as a yes/no reply.
            if (p.Length > 12) return -1;
            // The order matters: leave-aside wins over "é outro", which wins over "don't sum".
            if (RxDeixarDeLado.IsMatch(n)) return -2;
            if (RxEOutro.IsMatch(n)) return 0;
            if (RxNaoSomar.IsMatch(n)) return -2;
            // A short reply starting with a negation, of up to 4 words, means leave as is.
            if ((p[0] == "nao" || p[0] == "n" || p[0] == "negativo") && p.Length <= 4) return -2;
            if (!RxSomar.IsMatch(n)) return -1;
            return 0;
        }

        /// <summary>Troca o pedido pendente pelo novo: relança a ordem com Substituir ligado.</summary>
        private async Task SubstituirPedido(DuvidaLoja d, long ts)
        {
            OpcaoLoja op = d.Opcoes[0];
            DateTime dia = DateTime.ParseExact(d.Entrega, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            ClienteRodada rem = RemetenteDe(d);
            RodadaItem itRem = ItemDoRemetente(rem);
            // The original modifiers are kept, and Substituir is forced on so the new order
            // replaces the stored one.
            var mod = new OpcoesPedido { Venda = d.Mod?.Venda == true, Pdf = d.Mod?.Pdf == true, Foto = d.Mod?.Foto == true, Substituir = true };
            Registrar($"Responsável mandou trocar o pedido de {op.Apelido} ({d.Entrega}) pelo novo: {string.Join(", ", d.Linhas)}.");
            var r = await LancarOrdens(new List<Ordem> { new Ordem(op.Apelido, op.Codigo, op.Apelido, dia, new List<string>(d.Linhas), d.Oc, "", null, false, d.DoResponsavel, mod) }, ts);
            Comunicar(r, rem, itRem, d.Chat, d.Quem, d.Origem, ts);
            SalvarDia();
        }

        /// <summary>
        /// Aplica a SOMA ao pedido já gravado: interpreta as linhas como ajustes e
        /// ajusta a planilha; planilha aberta → guarda na fila; pedido que já virou
        /// venda → só avisa.
        /// </summary>
        private async Task SomarAoPedido(DuvidaLoja d)
        {
            OpcaoLoja op = d.Opcoes[0];
            DateTime dia = DateTime.ParseExact(d.Entrega, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            DateTime padrao = PedidoServico.DataDoPedido();
            string chaveSoma = $"{op.Codigo}|{d.Entrega}|{ChaveLinhas(d.Linhas)}";
            // Entries older than 10 minutes are dropped so the dictionary does not grow for the
            // whole day.
            foreach (string k in somasRecentes.Where(kv => DateTime.Now - kv.Value > TimeSpan.FromMinutes(10)).Select(kv => kv.Key).ToList())
                somasRecentes.Remove(k);
            // The same client, date and lines within 2 minutes is treated as the same submission
            // and ignored.
            if (somasRecentes.TryGetValue(chaveSoma, out DateTime ultSoma) && DateTime.Now - ultSoma < TimeSpan.FromMinutes(2))
            {
                Diagnostico($"Soma ao pedido de {op.Apelido} ({d.Entrega}) repetida em menos de 2 minutos → ignorei ({string.Join(", ", d.Linhas)}).");
                return; // mesma subida de novo (cliente reenviou a mensagem, ou o texto é do grupo e o áudio é do cliente)
            }
            // The key is stamped before the work. A repeat that arrives while this one runs, or
            // right after it fails, is also skipped for 2 minutes.
            somasRecentes[chaveSoma] = DateTime.Now;
            if (Clientes.FirstOrDefault(x => x.Codigo == op.Codigo) == null)
                new ClienteRodada(op.Codigo, op.Apelido, "", new List<string>(), "", 0, 0);
            RodadaItem it = ItemDe(op.Codigo, true);
            string quando = dia.Date != padrao.Date ? " (" + DiaLongo(dia) + ")" : "";
            string motivo = "";
            // Pedido já gravado nessa data: usa a planilha/aba do item; senão,
            // procura a planilha do cliente no dia.
            string caminho = it.Caminho, aba = it.Aba;
            // The item's sheet is used only when its date is the delivery date. Otherwise the
            // client's sheet for that day is searched.
            bool gravado = caminho.Length > 0 && aba.Length > 0 && DiaDoItem(it).Date == dia.Date;
            if (!gravado)
            {
                var achada = await Task.Run(() => PedidoServico.LocalizarPlanilhaDoCliente(op.Codigo, dia));
                if (achada == null) motivo = "não achei " + op.Apelido + " na planilha de " + PedidoServico.NomeDia(dia);
                else { caminho = achada.Value.arq; aba = achada.Value.aba; }
            }
            // pedido que já virou venda não é mais somado (fora do modo teste)
            if (motivo.Length == 0 && !Config.ModoTeste && TemVendaNaData(op.Codigo, dia, padrao))
                motivo = $"o pedido de {dia:dd/MM} já virou venda no sistema";
            var ajustes = new List<(int cod, string acao, double qtd)>();
            var descricao = new List<string>();
            if (motivo.Length == 0)
            {
                try
                {
                    var analise = await Task.Run(() => InterpretarAjustes(op.Codigo, d.Linhas.Select(l => new Ajuste("add", l)).ToList(), dia));
                    if (analise.Erro.Length > 0) motivo = analise.Erro;
                    else { ajustes = analise.Ajustes; descricao = analise.Descricao; }
                }
                catch (Exception ex) { motivo = ex.Message; }
            }
            if (motivo.Length == 0)
            {
                HashSet<int> validos = await Task.Run(() => new HashSet<int>(PedidoServico.CarregarProdutosComSinonimos().Select(p => p.Codigo)));
                List<string> mudou = new List<string>();
                string res;
                // While this file already has queued operations, the new one joins the queue so
                // changes are applied in order.
                if (PlanilhaFila.TemPendente(caminho)) res = "O arquivo Excel está aberto. Feche-o antes de continuar.";
                else res = await Task.Run(() => PedidoServico.AjustarPlanilha(caminho, aba, op.Codigo, ajustes, validos, out mudou));
                // Both paths give the same message text, so this check covers the queue case and
                // an open file reported by AjustarPlanilha.
                if (res == "O arquivo Excel está aberto. Feche-o antes de continuar.")
                {
                    PlanilhaFila.Adicionar(new OpPlanilha { Tipo = "ajustar", Caminho = caminho, Aba = aba, Cliente = op.Codigo,
                        Ajustes = ajustes.Select(a => new AjusteOp { Cod = a.cod, Acao = a.acao, Qtd = a.qtd }).ToList(),
                        Descricao = "soma ao pedido de " + op.Apelido + " (" + string.Join(", ", descricao) + ")" });
                    Registrar($"Responsável mandou somar ao pedido de {op.Apelido}{quando}: planilha {PlanilhaDe(caminho, dia)} aberta, guardei e gravo quando for liberada ({string.Join(", ", descricao)}).");
                    EnviarPara(d.Chat, d.Quem, $"✅ Somo ao pedido de {op.Apelido}{quando}: {string.Join(", ", descricao)}\nA planilha está aberta; entra quando for fechada.");
                    SalvarDia();
                    return;
                }
                if (res.Length > 0) motivo = res;
                else
                {
                    it.UltimaAcao = "somado ao pedido (" + PlanilhaDe(caminho, dia) + "): " + string.Join("; ", mudou);
                    Registrar($"Responsável mandou somar ao pedido de {op.Apelido}{quando} → planilha ajustada {PlanilhaDe(caminho, dia)}: {string.Join("; ", mudou)}");
                    EnviarPara(d.Chat, d.Quem, $"✅ Somei ao pedido de {op.Apelido}{quando}: {string.Join(", ", descricao)}");
                    SalvarDia();
                    return;
                }
            }
            Registrar($"Responsável mandou somar ao pedido de {op.Apelido}{quando} → não consegui sozinho ({motivo}).");
            EnviarPara(d.Chat, d.Quem, $"⚠️ Não consegui somar ao pedido de {op.Apelido}{quando}: {motivo}.\nSome na tela de pedidos.");
            SalvarDia();
        }

        /// <summary>Texto curto, de até 6 palavras e sem quantidade: um nome solto.</summary>
        private static bool EhNomeSolto(string texto)
        {
            return texto.Trim().Length > 0 && texto.Trim().Length <= MaxNotasNaLista && texto.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Length <= 6
                && !TemQuantidade(texto);
        }
    }
}
