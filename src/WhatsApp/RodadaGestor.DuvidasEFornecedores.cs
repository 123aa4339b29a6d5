/*
 * Tracks open "which store is this order for" questions and sends notices to the responsible
 * person. It covers three flows: pending store questions in chats, supplier messages that need a
 * human, and a step-by-step vehicle expense entry. Open questions live in Dia.Duvidas. Resolving,
 * discarding or escalating one removes it from that list, and SalvarDia then persists the day.
 * Supplier messages are read past a per-chat mark kept in Dia.Visto, filtered and sent as one
 * bullet list to the responsible chats. For an expense, ContinuarGasto asks for the first missing
 * field and parks the GastoPendente in gastoPendente under the chat. ResponderGastoPendente reads
 * each reply and calls ContinuarGasto again until vehicle, type and place are all set and the
 * expense is recorded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BrinoNor.Impressao;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp
{
    internal sealed partial class RodadaGestor
    {
        /// <summary>
        /// Decides whether a bare name text m belongs to an order that arrived just before it. It
        /// walks back from m and judges only the nearest earlier incoming message. Example: the
        /// question started at ts 1000, an image came at 1010 and the name at 1025. The gap is 15
        /// s, which is within 20, and 1010 is after 1000, so the result is true.
        /// </summary>
        private bool ColadoNumPedidoNovo(Conversas cv, Mensagens m, DuvidaLoja d)
        {
            // A question with no origin time (OrigemTs 0), a non-text message or text that
            // EhNomeSolto rejects can never match.
            if (d.OrigemTs == 0 || m.Tipo != TipoMensagem.Texto || !EhNomeSolto(m.Mensagem))
            {
                return false;
            }
            // If m is not in the list, IndexOf gives -1, the loop never runs and the result is
            // false.
            int indice = cv.Mensagens.IndexOf(m);
            for (int i = indice - 1; i >= 0; i--)
            {
                var msg = cv.Mensagens[i];
                // Own messages and entries whose id starts with "local-" are not the sender's
                // order, so they are skipped rather than ending the search.
                if (msg.Minha || msg.Id.StartsWith("local-"))
                {
                    continue;
                }

                // The first incoming message found decides the result: more than 20 s before m
                // means no match, with no look further back.
                if (m.Timestamp - msg.Timestamp > 20) return false;
                // The earlier message must be newer than the question's origin and look like order
                // content: an image, a document or text that TemQuantidade accepts.
                return msg.Timestamp > d.OrigemTs
                    && (msg.Tipo == TipoMensagem.Imagem || msg.Tipo == TipoMensagem.Documento
                        || msg.Tipo == TipoMensagem.Texto && TemQuantidade(msg.Mensagem));
            }
            return false;
        }

        /// <summary>Quando a dúvida era do responsável, ele pode dar o nome sozinho
        /// logo em seguida. Acha a dúvida dele nesta conversa dos últimos 20 s;
        /// se o nome casar com uma loja só, aproveita os itens ali e lança — sem pedir de novo.</summary>
        private async Task<bool> TentarNomeSolto(string chat, string texto, long ts)
        {
            if (!EhNomeSolto(texto))
            {
                return false;
            }

            // Takes the newest question from the responsible person in this chat whose origin lies
            // 0 to 20 s before ts. Questions with OrigemTs 0 are excluded.
            DuvidaLoja? duvida = Dia.Duvidas
                .Where(x => x.Chat == chat && x.DoResponsavel && x.OrigemTs > 0
                            && ts - x.OrigemTs >= 0 && ts - x.OrigemTs <= 20)
                .OrderByDescending(x => x.OrigemTs)
                .FirstOrDefault();
            if (duvida == null)
            {
                return false;
            }

            List<OpcaoLoja> casadas = AcharPorResposta(texto, duvida.Entrega, out bool dinheiro);
            // Goes ahead only on exactly one matching store with the dinheiro flag set by
            // AcharPorResposta. Any other outcome leaves the question open for the normal flow.
            if (casadas.Count != 1 || !dinheiro)
            {
                return false;
            }

            // Narrowing Opcoes to the single match makes option index 0 passed below that store.
            duvida.Opcoes = casadas;
            Diagnostico($"Responsável escreveu \"{Resumo1(texto)}\" logo depois do pedido → é o cliente: {casadas[0].Apelido}.");
            await ResolverDuvida(duvida, 0, ts, true);
            return true;
        }

        /// <summary>Mandaram esquecer/deixar de lado os pedidos deste papo:
        /// tira as dúvidas (todas do remetente, se ele disse "todos") e avisa quem precisa.</summary>
        private void Descartar(DuvidaLoja d, string fala)
        {
            // The question being answered is always dropped; others join it only when the reply
            // says "all".
            var esquecer = new List<DuvidaLoja> { d };
            string chave = ChaveNome(fala);
            // The pattern is tested on the ChaveNome form of the reply, not on the raw text.
            if (Regex.IsMatch(chave, @"\b(todos|todas|tudo|os pedidos|ambos|ambas|os dois|as duas)\b"))
            {
                // Only questions from the same sender in the same chat are added, so other
                // people's questions in a group chat stay open.
                esquecer.AddRange(Dia.Duvidas.Where(x => x != d && x.Chat == d.Chat && x.Remetente == d.Remetente));
            }

            foreach (DuvidaLoja x in esquecer)
            {
                Dia.Duvidas.Remove(x);
            }

            // Builds the log list; a question without a name shows as "sem cliente".
            string nomes = string.Join(", ", esquecer.Select(x => x.Nome.Length > 0 ? "\"" + x.Nome + "\"" : "sem cliente"));
            if (d.DoResponsavel)
            {
                Registrar("Responsável mandou esquecer o pedido " + nomes + ".");
                string pedidos = esquecer.Count > 1 ? $"esses {esquecer.Count} pedidos" : "esse pedido";
                // The order summary (at most 4 items through ResumoItens) is added only when a
                // single order was dropped.
                string esse = esquecer.Count == 1
                    ? " (" + (d.Nome.Length > 0 ? "“" + d.Nome + "”, " : "") + ResumoItens(d.Linhas, 4) + ")"
                    : "";
                EnviarPara(d.Chat, d.Quem, $"Certo, deixei {pedidos} de lado 👍{esse} Se quiser lançar depois, mande de novo ou use a tela de pedidos.");
            }
            else
            {
                ClienteRodada cliente = RemetenteDe(d);
                RodadaItem item = ItemDoRemetente(cliente);
                // For a single order, the item count of d is shown instead of the order count.
                string pedidos = esquecer.Count > 1 ? $"esses {esquecer.Count} pedidos" : $"o pedido ({d.Linhas.Count} itens)";

                if (d.ViaResp)
                {
                    Registrar($"Responsável mandou deixar de lado o pedido {nomes} de {d.Quem} → não lancei.");
                    AvisarResponsavel($"Certo, deixei de lado {pedidos} de {d.Quem} ({d.Origem}). 🧪 Nada foi escrito ao cliente. Se mudar de ideia, lance na tela de pedidos.");
                }
                else
                {
                    Registrar(d.Quem + " mandou deixar de lado o pedido " + nomes + " (quando perguntei de qual loja era) → não lancei.");
                    AvisarResponsavel($"ℹ\uFE0F {d.Quem} mandou {d.Origem} e, quando perguntei de qual loja era, respondeu para deixar de lado (\"{Resumo1(fala)}\"). Não lancei {pedidos}. Se não for isso, lance na tela de pedidos.");
                }
                // The round item is marked as PEDIDO with a note to check only while it has no
                // launch recorded (LancouEm 0).
                if (item.LancouEm == 0)
                {
                    Definir(item, "PEDIDO", item.RespostaTs, "Mandou " + d.Origem + ", mas respondeu para deixar de lado — confira");
                }
                EnviarPara(d.Chat, d.Quem, "Certo, deixei o pedido de lado 👍 Se precisar, é só mandar de novo.");
            }
            // Persists the removals from Dia.Duvidas made above.
            SalvarDia();
        }


        /// <summary>
        /// Builds the warning for a question that could not be settled. The responsible person's
        /// own order gets a short "not launched" text. A customer's order also lists every
        /// candidate store nickname.
        /// </summary>
        private string TextoDaDuvida(DuvidaLoja d, string motivo)
        {
            // Entrega must be exactly yyyy-MM-dd; any other form makes ParseExact throw
            // FormatException.
            DateTime entrega = DateTime.ParseExact(d.Entrega, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            string nome = d.Nome.Length > 0 ? "\"" + d.Nome + "\"" : "a loja";
            string oc = d.Oc.Length > 0 ? ", OC " + d.Oc : "";

            if (d.DoResponsavel)
            {
                return $"⚠\uFE0F Não lancei o pedido{(d.Nome.Length > 0 ? " de " + nome : "")}{oc} (entrega {entrega:dd/MM}, {d.Linhas.Count} itens): {motivo}.\nLance na tela de pedidos ou mande de novo dizendo o cliente.";
            }

            return $"⚠\uFE0F {d.Quem} mandou {d.Origem} e eu não consegui saber de qual loja é o pedido de {nome}{oc} (entrega {entrega:dd/MM}, {d.Linhas.Count} itens): {motivo}.\n"
                 + "Lojas possíveis: " + string.Join(", ", d.Opcoes.Select(x => x.Apelido)) + ".\n"
                 + "Confira e lance na tela de pedidos.";
        }


        /// <summary>
        /// Gives up on a question. It is removed first, the responsible person is warned with
        /// TextoDaDuvida, the round item is flagged if nothing was launched, and the customer gets
        /// a holding reply unless avisarCliente is false.
        /// </summary>
        private void Escalar(DuvidaLoja d, string motivo, bool avisarCliente = true)
        {
            Dia.Duvidas.Remove(d);
            ClienteRodada cliente = RemetenteDe(d);
            RodadaItem item = ItemDoRemetente(cliente);
            // AvisarResponsavel's result only chooses the log wording: warned, or left for manual
            // checking.
            bool avisou = AvisarResponsavel(TextoDaDuvida(d, motivo));
            Registrar(d.Quem + ": não consegui saber de qual loja é " + (d.Nome.Length > 0 ? "\"" + d.Nome + "\"" : "o pedido") + " (" + motivo + ") → " + (avisou ? "avisei o responsável." : "sem número de responsável, fica para você conferir."));
            if (item.LancouEm == 0)
            {
                Definir(item, "PEDIDO", item.RespostaTs, "Mandou " + d.Origem + " — não soube de qual loja é, confira");
            }

            // Só o cliente ouve que vai ser conferido; o responsável já recebeu o aviso.
            if (avisarCliente && !d.DoResponsavel)
            {
                EnviarPara(d.Chat, d.Quem, "Certo! Vou conferir e já te confirmo 🙏");
            }
            SalvarDia();
        }

        /// <summary>Virou o dia com dúvidas de pedido ou de planilha sem resposta:
        /// avisa o responsável do que ficou pendente em vez de descartar em silêncio.</summary>
        private void AvisarDuvidasPerdidas()
        {
            // Iterates over a copy and removes nothing, so it only notifies; Dia.Duvidas and
            // Dia.PerguntasAba keep their entries.
            foreach (DuvidaLoja d in Dia.Duvidas.ToList())
            {
                // Each warning has its own empty catch, so one failure, such as an unparsable
                // Entrega date, does not stop the rest.
                try { AvisarResponsavel(TextoDaDuvida(d, "virou o dia sem resposta do cliente")); } catch { }
            }
            foreach (PerguntaAba p in Dia.PerguntasAba.ToList())
            {
                try { AvisarResponsavel($"⚠\uFE0F {p.Quem} mandou a planilha “{p.Arquivo}” ({p.Abas.Count} abas) e virou o dia sem eu saber quais abas ler. Confira no chat."); }
                catch { }
            }
        }

        /// <summary>Entende a resposta do responsável à pergunta. 0+ é a opção escolhida, -1 não entendi, -2 é nenhuma delas.</summary>
        internal static int EscolherLoja(string texto, List<OpcaoLoja> opcoes)
        {
            // Empty normalized text or no options gives -1 (not understood).
            string chave = ChaveNome(texto);
            if (chave.Length == 0 || opcoes.Count == 0)
            {
                return -1;
            }
            string[] palavras = chave.Split(' ', StringSplitOptions.RemoveEmptyEntries);

            // "nenhum" or "nenhuma" anywhere wins before numbers are read, so "nenhuma das 2"
            // gives -2.
            if (Regex.IsMatch(chave, @"\bnenhum[a]?\b"))
            {
                return -2;
            }

            var numeros = new List<int>();
            bool quebrou = false;
            // Each word is a plain number up to 6 digits, an ordinal such as "2a" or "1o", a
            // number word from NumerosPorExtenso, or "ultima"/"ultimo" meaning the last option.
            // Any other word not in JuntoDoNumero marks the reply as more than a bare number.
            foreach (string p in palavras)
            {
                if (Regex.IsMatch(p, @"^\d{1,6}$"))
                {
                    numeros.Add(int.Parse(p));
                }
                else if (Regex.IsMatch(p, @"^\d{1,2}[ao]$"))
                {
                    // p[..^1] drops the trailing "a" or "o" of the ordinal.
                    numeros.Add(int.Parse(p[..^1]));
                }
                else if (NumerosPorExtenso.TryGetValue(p, out int por))
                {
                    numeros.Add(por);
                }
                else if (p == "ultima" || p == "ultimo")
                {
                    numeros.Add(opcoes.Count);
                }
                else if (!JuntoDoNumero.Contains(p))
                {
                    quebrou = true;
                }
            }

            // With exactly one number and no stray words, a value in 1..Count is a position, and
            // any other value is looked up as a store Codigo. Example with 3 options: "2" returns
            // 1, while "1540" returns the index of the option with Codigo 1540, or -1 if there is
            // none. A code that is also a valid position is read as the position.
            if (!quebrou && numeros.Count == 1)
            {
                int n = numeros[0];
                if (n >= 1 && n <= opcoes.Count)
                {
                    return n - 1;
                }

                return opcoes.FindIndex(o => o.Codigo == n);
            }

            // Com uma opção só, a resposta curta é a própria confirmação: "sim" é a loja, "não" é ela contestando o cadastro de loja errada.
            if (opcoes.Count == 1)
            {
                string[] curto = chave.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // Counts as yes only if every word is a yes word or a word allowed next to one,
                // and at least one is a real yes word.
                if (curto.All(w => PalavrasDeSim.Contains(w) || PalavrasJuntoDeSim.Contains(w))
                    && curto.Any(PalavrasDeSim.Contains))
                {
                    return 0;
                }
                // Up to four words starting with a negation reject the only option (-2).
                if (curto.Length <= 4 && curto[0] is "nao" or "n" or "negativo" or "errado" or "outra" or "outro")
                {
                    return -2;
                }
            }

            // Last resort is name matching over (Codigo, Apelido, "") tuples; no best match gives
            // -1.
            NomeCliente.Resultado r = NomeCliente.Achar(opcoes.Select(o => (o.Codigo, o.Apelido, "")).ToList(), texto);
            if (r.Melhor != null)
            {
                return opcoes.FindIndex(o => o.Codigo == r.Melhor.Codigo);
            }
            return -1;
        }

        /// <summary>A mensagem parece um pedaço de pedido escrito aos poucos (vale esperar o resto).</summary>
        private static bool ParecePedacoDePedido(Mensagens m)
        {
            // Only text messages can be part of a typed order.
            if (m.Tipo != TipoMensagem.Texto)
            {
                return false;
            }
            string texto = (m.Mensagem ?? "").Trim();
            string norm = InterpretadorPedido.Norm(texto);
            // Questions, note or invoice requests and numbers of 5 or more digits mark a complete
            // message, not a fragment.
            if (texto.Contains('?') || PedeNota(texto).HasValue
                || RxNotaGeral.IsMatch(norm) || RxNotaFiscal.IsMatch(norm) || Regex.IsMatch(texto, @"\d{5,}"))
            {
                return false;
            }
            if (ParecePedidoEscrito(texto))
            {
                return true;
            }
            // Besides ParecePedidoEscrito, a short text counts as a fragment: 4 to 80 chars, with
            // a number word matched by RxNumeroPorExtenso and a word of at least 3 letters.
            return texto.Length >= 4 && texto.Length <= 80 && !texto.Contains('?') && RxNumeroPorExtenso.IsMatch(InterpretadorPedido.Norm(texto))
                && Regex.IsMatch(texto, @"[a-zA-ZÀ-ÿ]{3,}");
        }

        /// <summary>Está com um pedido meio-dito neste papo. Espera o resto em vez
        /// de correr e tirar o pedido pela metade.</summary>
        private bool AindaEscrevendo(string chave, List<Mensagens> novas, string quem)
        {
            // EsperaPausa is the quiet time in seconds; zero or less turns waiting off and clears
            // any state kept for the chat.
            int espera = Config.EsperaPausa;
            if (espera <= 0 || novas.Count == 0)
            {
                esperas.Remove(chave);
                return false;
            }

            Mensagens ultima = novas[^1];
            // Fresh wait state when there is none, when the batch shrank (messages were consumed)
            // or when the stored count is 0.
            if (!esperas.TryGetValue(chave, out EsperaChat? e) || e.Quantas > novas.Count || e.Quantas == 0)
            {
                esperas[chave] = e = new EsperaChat { UltimaId = ultima.Id, Quantas = novas.Count };
            }
            else if (e.UltimaId != ultima.Id || e.Quantas != novas.Count)
            {
                // A new last message or a new count restarts the quiet clock Mudou.
                e.UltimaId = ultima.Id;
                e.Quantas = novas.Count;
                e.Mudou = DateTime.Now;
            }

            bool pedaco = ParecePedacoDePedido(ultima);
            // Quiet means the last message's timestamp is espera seconds old, or the batch has
            // been unchanged for espera seconds by the local clock. Example with espera 30: if the
            // last fragment is 10 s old and just changed, the method keeps waiting.
            bool quieto = Agora() - ultima.Timestamp >= espera || (DateTime.Now - e!.Mudou).TotalSeconds >= espera;
            // Hard cap of 300 s, counted from the first sighting or from the first message, so a
            // slow typist cannot hold the batch forever.
            bool estourou = (DateTime.Now - e.Primeira).TotalSeconds >= 300 || Agora() - novas[0].Timestamp >= 300;
            // Any stop condition removes the state so the next batch starts clean.
            if (!pedaco || quieto || estourou)
            {
                esperas.Remove(chave);
                return false;
            }
            // Logs the wait only once per waiting period.
            if (!e.Avisou)
            {
                e.Avisou = true;
                Diagnostico($"{quem} está mandando o pedido aos poucos: espero {espera} s sem mensagem nova para ler tudo junto.");
            }
            return true;
        }

        /// <summary>É confirmação, cumprimento ou "ok valeu", não é fala de fornecedor.
        /// Mensagem com número (resposta de preço/cotação) nunca é; com pergunta, só se for cumprimento.</summary>
        internal static bool EhConfirmacaoOuCortesia(string texto)
        {
            // Empty text counts as courtesy.
            string t = (texto ?? "").Trim();
            if (t.Length == 0)
            {
                return true;
            }

            // Angry or refusal emojis are never courtesy.
            if (Regex.IsMatch(t, @"[👎😡🤬😠😤❌⛔🚫]"))
            {
                return false;
            }
            if (Regex.IsMatch(t, @"\d"))
            {
                return false;
            }

            bool pergunta = t.Contains('?');
            // Words are the a-z runs of the Norm output; emoji and punctuation are dropped.
            string[] palavras = Regex.Matches(FenbeRo.InterpretadorPedido.Norm(t), "[a-z]+").Select(m => m.Value).ToArray();
            if (palavras.Length == 0)
            {
                // Emoji-only or punctuation-only text is courtesy unless it asks something.
                return !pergunta;
            }
            // At most 7 words, and all must be in PalavrasDeConfirmacao. Example: "ok valeu"
            // passes if both words are listed.
            if (palavras.Length > 7 || !palavras.All(PalavrasDeConfirmacao.Contains))
            {
                return false;
            }
            // A question passes only when every word is a greeting, as in a "tudo bem?" whose
            // words are in PalavrasDeSaudacao.
            return !pergunta || palavras.All(PalavrasDeSaudacao.Contains);
        }


        /// <summary>Os chats que recebem aviso de fornecedor: os responsáveis que marcaram fornecedores
        /// e, se não houver nenhum, os que marcaram avisos.</summary>
        private List<(string chat, bool marcador)> ChatsDosFornecedores()
        {
            List<(string chat, bool marcador)> destinos = ChatsDosResponsaveis(p => p.Fornecedores);
            return destinos.Count > 0 ? destinos : ChatsDosResponsaveis(p => p.Avisos);
        }

        /// <summary>Mensagem de fornecedor que não é do pedido nem cotação (ele mandou foto do produto,
        /// me confirmou algo, perguntou como estou): avisa o responsável em vez de ignorar.</summary>
        private async Task ProcessarFornecedores()
        {
            // Nothing runs when the option is off or the contact book is not loaded, since no chat
            // could be classified as a supplier.
            if (!Config.AvisarFornecedores || !AgendaContatos.Carregada)
            {
                return;
            }

            // Compares the last 8 digits to skip the chat with its own number. With a shorter own
            // number, "#" is used, which no number ends with, so nothing is skipped.
            string meu = host.MeuNumero.Length >= 8 ? host.MeuNumero[^8..] : "#";
            foreach (Conversas cv in host.Cache.Conversas.Values.Where(v => !v.EhGrupo).ToList())
            {
                if (cv.Numero.EndsWith(meu))
                {
                    continue;
                }

                ContatoCadastro ct = AgendaContatos.Classificar(cv.Numero);
                if (ct.Tipo != TipoContato.Fornecedor)
                {
                    continue;
                }
                // A supplier number also registered as responsible is not reported to itself.
                if (EhNumeroDeResponsavel(cv.Numero))
                {
                    continue;
                }

                string chave = "forn|" + cv.Id;
                // Per-chat read mark under "forn|" plus the chat id; a chat seen for the first
                // time starts from BaseVistoCliente.
                long visto = Dia.Visto.TryGetValue(chave, out long v) ? v : BaseVistoCliente(cv);
                List<Mensagens> novas = cv.Mensagens
                    .Where(m => !m.Minha && m.Timestamp > visto && !m.Id.StartsWith("local-"))
                    .OrderBy(m => m.Timestamp)
                    .ToList();
                if (novas.Count == 0)
                {
                    continue;
                }

                // Espera 20 s sem mensagem nova, para juntar tudo num aviso só.
                if (Agora() - novas[^1].Timestamp < 20)
                {
                    continue;
                }

                // O que já foi lido como cotação não vira aviso.
                if (novas.All(m => Dia.CotacaoLidas.Contains(m.Id)))
                {
                    // When every new message was already read as a quote, only the mark advances.
                    Dia.Visto[chave] = novas[^1].Timestamp; SalvarDia();
                    continue;
                }
                // Quote messages are dropped; at least one message remains, because not all were
                // quotes.
                novas.RemoveAll(m => Dia.CotacaoLidas.Contains(m.Id));
                // The mark is the newest non-quote message. Any quote messages after it are
                // filtered again on the next pass by the same CotacaoLidas check.
                long novoVisto = novas[^1].Timestamp;
                Dia.Visto[chave] = novoVisto;
                // The mark is saved before the notice is built and sent, so these messages are not
                // picked up again on later passes.
                SalvarDia();

                List<string> itens = new();
                foreach (Mensagens m in novas)
                {
                    string texto = m.Mensagem.Trim();
                    switch (m.Tipo)
                    {
                        case TipoMensagem.Texto:
                            if (!EhConfirmacaoOuCortesia(texto))
                            {
                                itens.Add("“" + Cortar(texto, 350) + "”");
                            }
                            break;
                        case TipoMensagem.Audio:
                        case TipoMensagem.Voz:
                            // Uses a stored transcription when present. Otherwise it transcribes
                            // only when media AI is on, a key exists and the AI pause (pausaIaAte)
                            // has passed. A null result gives a generic audio line.
                            string? falaF = m.Transcrita && texto.Length > 0 ? texto
                            : Config.IaMidia && Transcricao.TemChave && DateTime.Now >= pausaIaAte ? await FalaDoAudio(m) : null;
                            if (falaF == null)
                            {
                                itens.Add("🎤 mandou um áudio (ouça no chat)");
                            }
                            else if (!EhConfirmacaoOuCortesia(falaF))
                            {
                                itens.Add("🎤 áudio: “" + Cortar(falaF, 350) + "”");
                            }
                            break;
                        case TipoMensagem.Imagem:
                            // Com legenda, o aviso leva o texto; sem legenda, avisa que chegou uma foto.
                            if (texto.Length == 0 || !EhConfirmacaoOuCortesia(texto))
                            {
                                itens.Add("📷 mandou uma foto" + (texto.Length > 0 ? ": “" + Cortar(texto, 250) + "”" : ""));
                            }
                            break;
                        case TipoMensagem.Video:
                            itens.Add("🎬 mandou um vídeo" + (texto.Length > 0 ? ": “" + Cortar(texto, 250) + "”" : ""));
                            break;
                        case TipoMensagem.Documento:
                            itens.Add("📎 mandou um arquivo" + (m.NomeArquivo.Length > 0 ? " (" + m.NomeArquivo + ")" : "")
                                      + (texto.Length > 0 ? ": “" + Cortar(texto, 250) + "”" : ""));
                            break;
                        case TipoMensagem.Localizacao: itens.Add("📍 mandou uma localização"); break;
                        case TipoMensagem.Contato: itens.Add("👤 mandou um contato"); break;
                    }
                }

                string nome = ct.Nome.Length > 0 ? ct.Nome : cv.Titulo;
                // Nothing but confirmations means nothing is sent, though the mark has already
                // advanced.
                if (itens.Count == 0)
                {
                    Diagnostico($"Fornecedor {nome} escreveu só confirmação ({novas.Count} mensagem(ns)) → não avisei.");
                    continue;
                }

                // Shows at most 8 bullets, then "… e mais N" for the rest.
                string aviso = $"📦 Fornecedor {nome} ({FinalDe(cv.Numero)}) escreveu:\n"
                               + string.Join("\n", itens.Take(8).Select(x => "• " + x)) + (itens.Count > 8 ? $"\n… e mais {itens.Count - 8}" : "")
                               + "\nResponda a ele pelo WhatsApp (eu não respondo fornecedores).";

                // Avisa os responsáveis que marcaram fornecedores e, na falta deles, quem marcou avisos.
                List<(string chat, bool marcador)> rfs = ChatsDosFornecedores();

                bool falta = false;
                foreach ((string chat, bool _) in rfs)
                {
                    // falta becomes true when any EnviarPara call returns non-null, and the log
                    // below reads that as notified.
                    falta |= EnviarPara(chat, "Responsável", aviso) != null;
                }
                // With no responsible chat at all, the notice is kept through GuardarDuvida.
                if (rfs.Count == 0)
                {
                    GuardarDuvida(aviso);
                }
                Registrar($"Fornecedor {nome} escreveu \"{Resumo1(string.Join(" / ", itens))}\" → "
                          + (falta ? "avisei o responsável." : "não consegui avisar (sem responsável); guardei nas dúvidas."));
            }
        }


        /// <summary>
        /// Example: a 400-char text with max 350 becomes its first 350 chars plus "…"; shorter text
        /// is returned unchanged.
        /// </summary>
        private static string Cortar(string s, int max) => s.Length > max ? s[..max] + "…" : s;

        /// <summary>Tabela do cadastro conforme o que falta aprender: só veículo tem placa, local e tipo de gasto são descrição.</summary>
        private static string TabelaDoGasto(string falta) => falta switch
        {
            "veiculo" => "veiculos",
            "tipo" => "tipogastosveiculo",
            _ => "locaisgastosveiculos",
        };

        /// <summary>
        /// Any value other than "veiculo" or "tipo", including an empty one, is labelled as a
        /// place.
        /// </summary>
        private static string NomeFalta(string falta) => falta switch
        {
            "veiculo" => "veículo",
            "tipo" => "tipo de gasto",
            _ => "local",
        };

        /// <summary>Segue o lançamento: pergunta o que ainda falta.
        /// Quando tudo veio, grava.</summary>
        private void ContinuarGasto(string chat, GastoPendente p)
        {
            // Fields are asked in a fixed order: vehicle, then type, then place, one question per
            // message.
            string falta = !p.Veiculo.HasValue ? "veiculo"
                : !p.Tipo.HasValue ? "tipo"
                : !p.Local.HasValue ? "local"
                : "";
            if (falta.Length == 0)
            {
                // Removed from the pending list before recording, so a reply after this is not
                // taken as part of the finished expense.
                gastoPendente.Remove(chat);
                GravarGastoVeiculo(chat, p);
                return;
            }

            p.Falta = falta;
            // Em is refreshed here and drives the 30-minute expiry in ResponderGastoPendente.
            p.Em = DateTime.Now;
            gastoPendente[chat] = p;

            string sugestao = falta == "veiculo" ? p.SugestaoVeiculo : falta == "tipo" ? p.SugestaoTipo : p.SugestaoLocal;
            DataTable cad = falta == "veiculo"
                ? MySql.ReadMySql("select codigo, nome, placa from veiculos order by nome", 0)
                : MySql.ReadMySql("select codigo, descricao from " + TabelaDoGasto(falta) + " order by descricao", 0);
            // A failed or empty read of the register drops the whole pending expense and reports
            // the error.
            if (MySql.Error || cad.Columns.Count == 0)
            {
                gastoPendente.Remove(chat);
                EnviarPara(chat, "Responsável", "⚠\uFE0F Erro ao ler o cadastro de " + NomeFalta(falta) + ".");
                return;
            }

            // At most 80 rows are listed; vehicles show their plate in brackets when it is not
            // blank.
            List<string> itens = cad.Rows.Cast<DataRow>().Take(80).Select(r =>
                falta == "veiculo"
                    ? $"{r["codigo"]} - {Convert.ToString(r["nome"])?.Trim()}" + (Convert.ToString(r["placa"])?.Trim() is { Length: > 0 } pl ? " (" + pl + ")" : "")
                    : $"{r["codigo"]} - {Convert.ToString(r["descricao"])?.Trim()}").ToList();
            string linhas = itens.Count == 0 ? "(nenhum cadastrado)"
                : string.Join("\n", itens) + (cad.Rows.Count > 80 ? $"\n… e mais {cad.Rows.Count - 80}" : "");
            string tipo = NomesFalta(falta);
            string pergunta = sugestao.Length > 0
                ? $"🤔 Não achei o {NomeFalta(falta)} \"{sugestao}\"."
                : "🤔 Qual é o " + NomeFalta(falta) + "?";
            // Instructions change with the field: vehicles get a plate example, and only the place
            // accepts "sem local".
            string como = "Responda com o número, ou \"cadastrar " + (sugestao.Length > 0 ? sugestao : "NOME")
                          + "\" (ou adicionar / inserir) para cadastrar" + (falta == "veiculo" ? " — com placa: \"cadastrar GOL placa ABC1D23\"" : "")
                          + (falta == "local" ? ", ou \"sem local\"" : "") + ". \"cancelar\" desiste.";
            EnviarPara(chat, "Responsável", $"{pergunta}\nGasto: {EstiloDoc.Moeda(p.Valor)} — {p.Data:dd/MM/yyyy}{ResumoGasto(p)}\n\n{tipo} cadastrados:\n{linhas}\n\n{como}");
        }

        /// <summary>Nome no plural do cadastro que falta, para o cabeçalho da lista.</summary>
        private static string NomesFalta(string falta) => falta switch
        {
            "veiculo" => "Veículos",
            "tipo" => "Tipos de gasto",
            _ => "Locais",
        };

        /// <summary>
        /// Place is shown only when above 0, so the "sem local" value 0 stays out of the summary.
        /// </summary>
        private static string ResumoGasto(GastoPendente p)
            => (p.Veiculo.HasValue ? " — " + p.NomeVeiculo : "")
             + (p.Tipo.HasValue ? " — " + p.NomeTipo : "")
             + (p.Local is > 0 ? " — " + p.NomeLocal : "");

        /// <summary>
        /// Returns true when the reply was taken by the expense dialogue and false to let other
        /// handlers read it.
        /// </summary>
        private bool ResponderGastoPendente(string chat, string texto)
        {
            if (!gastoPendente.TryGetValue(chat, out GastoPendente? p))
            {
                return false;
            }
            // A pending expense older than 30 minutes is dropped and the reply passes on.
            if (DateTime.Now - p.Em > TimeSpan.FromMinutes(30))
            {
                gastoPendente.Remove(chat);
                return false;
            }

            // Normalizes and strips a trailing period or exclamation mark before matching.
            string t = InterpretadorPedido.Norm(texto).Trim().TrimEnd('.', '!');
            if (t.Length == 0)
            {
                return false;
            }

            // "Sem local": o gasto entra sem local e dá para ajustar depois pela tela de gastos.
            if (p.Falta == "local" && RxSemLocal.IsMatch(t))
            {
                // Local 0 with a placeholder name counts as filled, so ContinuarGasto can go on
                // and record.
                p.Local = 0; p.NomeLocal = "LOCAL INDEFINIDO";
                ContinuarGasto(chat, p);
                return true;
            }

            // Desistência vem antes do código e do cadastro.
            if (RxCancelaGasto.IsMatch(t))
            {
                gastoPendente.Remove(chat);
                EnviarPara(chat, "Responsável", "👍 Tudo bem, não lancei o gasto.");
                Registrar("Responsável desistiu de lançar o gasto de veículo.");
                return true;
            }

            // Código: "9", "pode ser 9", "o 9", "código 9", "#9", "9 mesmo".
            Match pedeNumero = Regex.Match(t, @"^(?:(?:pode|ser|sim|ok|usa|use|usar|coloc\w*|bot[ae]\w*|e|eh|o|a|numero|codigo|cod|n[o.]?|#)\s*)*(\d{1,6})$");
            if (pedeNumero.Success)
            {
                int codigo = int.Parse(pedeNumero.Groups[1].Value);
                // An unknown code keeps the expense pending and asks again.
                if (!PorCodigoGasto(p, codigo))
                {
                    EnviarPara(chat, "Responsável", $"🔎 Não achei o código {codigo} em {NomesFalta(p.Falta).ToLower()}. Mande um número da lista, \"cadastrar ...\" ou \"cancelar\".");
                    return true;
                }
                ContinuarGasto(chat, p);
                return true;
            }

            // "Cadastrar X" / "adicionar X" / "inserir X".
            Match pedeCadastrar = RxCadastraGasto.Match(t);
            if (pedeCadastrar.Success)
            {
                // Conta as palavras do comando para tirar do texto original só o nome a cadastrar.
                int usado = (pedeCadastrar.Groups["pre"].Value + " " + pedeCadastrar.Groups["verbo"].Value)
                            .Split(' ', StringSplitOptions.RemoveEmptyEntries).Length;
                string nome = string.Join(" ", Regex.Split(texto.Trim(), @"\s+").Skip(usado)).Trim();
                // An empty return means the new entry was registered and set on p.
                string erro = CadastrarDoGasto(p, nome);
                if (erro.Length > 0)
                {
                    EnviarPara(chat, "Responsável", erro);
                    return true;
                }
                ContinuarGasto(chat, p);
                return true;
            }

            // Frase com palavras de gasto, dinheiro, número (fora do veículo) ou longa demais é outra conversa: deixa passar.
            if (Regex.IsMatch(t, @"\b(gasto\w*|despesa\w*|lanc\w*|reais|apag\w*|exclu\w*|manda\w*|envia\w*|relatorio\w*)\b|r\$")
                || (p.Falta != "veiculo" && Regex.IsMatch(t, @"\d"))
                || t.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length > 6)
            {
                return false;
            }
            // Name lookup uses the original text, not the normalized one.
            if (PorNomeGasto(p, texto))
            {
                ContinuarGasto(chat, p);
                return true;
            }

            // Comando do responsável ou número longo: não é resposta ao gasto pendente.
            if (RxComandoResp.IsMatch(t) || Regex.IsMatch(t, @"\d{3,}"))
            {
                return false;
            }

            // Nada disso: responde em vez de sumir, para ele saber o que mandar.
            EnviarPara(chat, "Responsável",
                $"🤔 Não achei \"{texto.Trim()}\" em {NomesFalta(p.Falta).ToLower()}. Mande o número da lista, \"cadastrar {texto.Trim().ToUpperInvariant()}\" (ou adicionar / inserir) para cadastrar" +
                $"{(p.Falta == "local" ? ", \"sem local\"" : "")} ou \"cancelar\".");
            return true;
        }
    }
}
