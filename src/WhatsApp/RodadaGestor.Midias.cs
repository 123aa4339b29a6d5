using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BrinoNor;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp
{
    internal sealed partial class RodadaGestor
    {
        /// <summary>Lê as mídias do cliente — áudio, foto/PDF de pedido ou de queixa, comprovante — e lança os pedidos lidos.</summary>
        private async Task<(EstadoMidia estado, string motivo)> TratarMidias(ClienteRodada remetente, RodadaItem itRem, string chat, string quem, List<Mensagens> midias, long ultimo)
        {
            DateTime hoje = DateTime.Today;
            // The reference time is the newest media timestamp, or 0 when the list is empty; the
            // using scope ends it when the method returns.
            using var refHora = PedidoServico.ComReferencia(midias.Count > 0 ? midias.Max(m => m.Timestamp) : 0);
            string origem = Descrever(midias);
            string cadastro = CadastroNomes();
            bool doResp = remetente.Codigo == 0;   // o responsável não é cliente: fica a legenda de CADA mídia
            if (doResp)
                foreach (var m in midias)
                    if (!legendasResp.ContainsKey(m.Id))
                        legendasResp[m.Id] = (m.Transcrita || m.Tipo is TipoMensagem.Audio or TipoMensagem.Gif) ? "" : m.Mensagem.Trim();
            // reclamação: foto/PDF com queixa sobre o que recebeu → registra na hora; o resto da rodada segue pelo caminho normal
            if (!doResp)
            {
                List<Mensagens> queixas = [.. midias.Where(m => (m.Tipo == TipoMensagem.Imagem || m.Tipo == TipoMensagem.Documento) && EhReclamacaoDeFoto(LegendaDe(m)))];
                if (queixas.Count > 0)
                {
                    await TratarReclamacaoComFoto(remetente, itRem, chat, quem, queixas, ultimo);
                    foreach (Mensagens q in queixas) Dia.MidiasFeitas.Add(q.Id);
                    midias = [.. midias.Except(queixas)];
                    SalvarDia();
                    if (midias.Count == 0) return (EstadoMidia.Feito, "");
                }
            }
            midias = await PerguntarAbas(remetente, itRem, chat, quem, midias, ultimo);
            if (midias.Count == 0) return (EstadoMidia.Feito, "");
            var lidas = new List<MidiaLida>();
            var lidasMsgs = new List<Mensagens>();
            bool semLeitura = false;
            string? historico = null, recentes = null;
            foreach (Mensagens m in midias)
            {
                if (!midiasLidas.TryGetValue(m.Id, out MidiaLida? l))
                {
                    string legenda = doResp ? "" : LegendaDe(m);
                    // History and recent history are fetched lazily, once per call, and only when
                    // some media is not in the cache; for the person in charge both stay empty.
                    historico ??= doResp ? "" : HistoricoParaIA(remetente);
                    recentes ??= doResp ? "" : await HistoricoRecenteParaIA(remetente);
                    // Each media is read at most once per run: midiasLidas caches the result, and
                    // on a later attempt only the unread ones call LerUma again.
                    var (got, falhou) = await ComTentativas("midia|" + m.Id, () => LerUma(m, cadastro, hoje, doResp, abasDaMidia.GetValueOrDefault(m.Id), legenda, historico!, recentes!), "ler o arquivo", quem);
                    if (got == null)
                    {
                        // A non-failed null means the attempt should be retried later, so the
                        // whole round returns Tentar before any media is marked done; a real
                        // failure only sets semLeitura and the loop goes on.
                        if (!falhou) return (EstadoMidia.Tentar, "");   // os arquivos já lidos ficam no cache para a próxima tentativa
                        semLeitura = true;   // não leu: segue sem travar o resto; no fim, avisa para conferir
                        continue;
                    }
                    // The caption, the name check and the history preference only apply to
                    // customers; the person in charge's reading is kept as it came, and his
                    // captions are handled later by AplicarLegenda and the options.
                    l = doResp ? got : PorPreferenciaDoHistorico(DescartarNomeNaoDito(ComLegenda(got, legenda, remetente, DigitosDoChat(chat)), m, quem), remetente, quem);
                    midiasLidas[m.Id] = l;
                    cicloLidas++;
                }
                lidas.Add(l);
                lidasMsgs.Add(m);
            }
            // This runs after the loop, so media that could not be read are also marked done and
            // will not be read again; the semLeitura warning below is the only trace.
            foreach (Mensagens m in midias) Dia.MidiasFeitas.Add(m.Id);   // todas as mídias do chat ficam resolvidas
            // áudio sem itens que só pede para repetir um pedido: vira mensagem escrita
            if (!doResp && lidas.Count > 0 && midias.All(m => m.Tipo is TipoMensagem.Audio or TipoMensagem.Gif))
                if (!lidas.Any(l => l.Pedidos.Any(p => p.Itens.Count > 0)) && lidas.Any(l => PedeParaRepetir(l.Texto)))
                {
                    for (int k = 0; k < lidas.Count; k++)
                        if (lidas[k].Texto.Length > 0) host.AoLerMidia(lidasMsgs[k], lidas[k].Texto);
                    Diagnostico($"{quem} mandou {origem} pedindo para repetir um pedido → tratei como mensagem escrita: \"{Resumo1(string.Join(" ", lidas.Select(l => l.Texto).Where(x => x.Length > 0)))}\"");
                    SalvarDia();
                    return (EstadoMidia.Texto, "");   // o texto vira mensagem escrita no fluxo normal do Rodada
                }
            // nome da loja que veio solto numa mídia: vale para os pedidos sem cliente desta e das mídias seguintes do mesmo chat
            // Chave = a PONTA (os últimos 8 dígitos do número do chat).
            string chavePonta = DigitosDoChat(chat); chavePonta = chavePonta.Length < 8 ? chavePonta : chavePonta[^8..];
            // The loose name is kept by the last 8 digits of the chat number and expires after 900
            // seconds, for example one saved at 1000 is still used at 1900 but not at 1901.
            string nomesite = !doResp && nomesSoltos.TryGetValue(chavePonta, out (string nome, long ts) n) && Agora() - n.ts <= 900 ? n.nome : "";   // o nome solto vale por 15 minutos
            bool nomesitesoespera = false;
            bool seSoNome = lidas.Count > 0;
            var pedidosSoNome = new List<PedidoLido>();
            for (int i = 0; i < lidas.Count; i++)
            {
                MidiaLida l = lidas[i];
                // cabeçalho de loja, na imagem ou no PDF
                string soNome = doResp ? "" : CabecalhoDeLoja(l, lidasMsgs[i], DigitosDoChat(chat));
                if (soNome.Length > 0)
                {
                    nomesite = soNome;
                    nomesitesoespera = false;
                    midiasForaDoTexto.Add(lidasMsgs[i].Id);
                    if (l.Texto.Length > 0) host.AoLerMidia(lidasMsgs[i], l.Texto);
                }
                else
                {
                    // One media without a shop header is enough to clear seSoNome; an empty
                    // reading list also leaves it false.
                    seSoNome = false;
                    if (l.EhPedido)
                    {
                        midiasForaDoTexto.Add(lidasMsgs[i].Id);
                        host.AoLerMidia(lidasMsgs[i], LeitorMidia.Renderizar(l, hoje));
                    }
                }
                if (l.EhPedido)
                    foreach (PedidoLido p in l.Pedidos)
                        if (soNome.Length > 0 && p.Itens.Count == 0 && p.Cliente.Trim() == soNome)
                            continue;   // o nome da loja sobrou como cliente num pedido vazio: some
                        else if (p.Cliente.Trim().Length == 0 && nomesite.Length > 0)
                        {
                            // A loose shop name fills only orders with a blank client;
                            // nomesitesoespera then marks it as used, so it is removed below
                            // instead of carried to the next media.
                            pedidosSoNome.Add(p with { Cliente = nomesite });
                            nomesitesoespera = true;
                        }
                        else
                            pedidosSoNome.Add(p);
            }
            // The name is saved for later only when no order used it; otherwise the entry is
            // removed, so one name never fills orders across two rounds.
            if (nomesite.Length > 0 && !nomesitesoespera)
                nomesSoltos[chavePonta] = (nomesite, Agora());
            else
                nomesSoltos.Remove(chavePonta);
            // só vieram nomes de loja: espera os itens nas mídias seguintes
            if (seSoNome && nomesite.Length > 0)
            {
                Diagnostico($"{quem} mandou {origem} só com o nome da loja ({nomesite}) → espero os itens que ele mandar em seguida.");
                // Moving RespostaTs forward to the last message keeps the same messages from being
                // answered again while waiting for the items.
                itRem.RespostaTs = Math.Max(itRem.RespostaTs, ultimo);
                SalvarDia();
                return (EstadoMidia.Feito, "");
            }
            for (int i = 0; i < lidas.Count; i++)   // comprovante de pagamento vai à parte, nunca entra no lançamento dos itens
                if (lidas[i].Comprovante != null) EncaminharComprovante(lidasMsgs[i], lidas[i].Comprovante, remetente, quem);
            // itens em dúvida saem do pedido e viram pergunta ao cliente
            List<string> duvidasItens = [.. pedidosSoNome.SelectMany(p => p.Duvidas ?? [])];
            // Doubtful items have already been gathered, so orders left with no items can be
            // dropped without losing their questions.
            pedidosSoNome = [.. pedidosSoNome.Where(p => p.Itens.Count > 0)];
            // When everything was doubtful, only the question is sent and nothing is placed.
            if (pedidosSoNome.Count == 0 && duvidasItens.Count > 0)
            {
                Diagnostico($"{quem} mandou {origem}: a IA ficou em dúvida em tudo → pergunto ao cliente.");
                PerguntarItensEmDuvida(chat, remetente, duvidasItens, origem);
                itRem.RespostaTs = Math.Max(itRem.RespostaTs, ultimo);
                SalvarDia();
                return (EstadoMidia.Feito, "");
            }
            if (pedidosSoNome.Count == 0)
            {
                // só áudio, com texto e sem pedido: vira mensagem escrita
                if (midias.All(m => m.Tipo is TipoMensagem.Audio or TipoMensagem.Gif) && lidas.Any(l => l.Texto.Length > 0))
                {
                    for (int i = 0; i < lidas.Count; i++)
                        if (lidas[i].Texto.Length > 0) host.AoLerMidia(lidasMsgs[i], lidas[i].Texto);
                    Diagnostico($"{quem} mandou {origem} que não é lista de produtos → tratei como mensagem escrita: \"{Resumo1(string.Join(" ", lidas.Select(l => l.Texto).Where(x => x.Length > 0)))}\"");
                    SalvarDia();
                    return (EstadoMidia.Texto, "");   // o texto vira mensagem escrita no fluxo normal do Rodada
                }
                // Without orders and with media other than audio, the round is blocked for the
                // person in charge, with the AI's descriptions as the reason when there are any.
                string motivo = string.Join("; ", lidas.Select(l => l.Descricao).Where(x => x.Length > 0));
                Diagnostico($"{quem} mandou {origem}: a IA não viu pedido" + (motivo.Length > 0 ? $" ({Resumo1(motivo)})" : semLeitura ? " (não consegui ler)" : "") + " → fica para você conferir.");
                SalvarDia();
                return (EstadoMidia.BloqueadaOwner, "Mandou " + origem + (motivo.Length > 0 ? $" — a IA não viu pedido ({Resumo1(motivo)}), confira" : " — confira"));
            }
            Diagnostico($"{quem} mandou {origem} → leu {pedidosSoNome.Count} pedido(s): " + string.Join("; ", pedidosSoNome.Select(p => (p.Cliente.Length > 0 ? p.Cliente : "sem nome") + (p.Oc.Length > 0 ? " OC " + p.Oc : "") + $" ({p.Itens.Count} itens" + (p.Data.Length > 0 ? ", entrega " + p.Data : "") + ")")));
            if (semLeitura)
            {
                // The warning names one unreadable file even if more than one failed.
                string avso = doResp ? $"⚠️ Você mandou {midias.Count} arquivos e não consegui ler um deles. Confira no chat." : $"⚠️ {quem} mandou {midias.Count} arquivos e não consegui ler um deles. Confira no chat.";
                AvisarResponsavel(avso);
            }
            if (doResp) pedidosSoNome = await AplicarLegenda(pedidosSoNome, midias);
            // For the person in charge no chat digits are passed, because he is not the client of
            // the orders.
            List<RodadaGestor.Ordem> ordens = ResolverOrdens(pedidosSoNome, remetente, doResp ? "" : DigitosDoChat(chat));
            if (doResp)
            {
                // legendas do responsável e texto dos áudios dele decidem as opções dos pedidos
                string cv = string.Join(" ", midias.Select(m => legendasResp.GetValueOrDefault(m.Id) ?? "")
                    .Concat(lidas.Where((_, k) => lidasMsgs[k].Tipo is TipoMensagem.Audio or TipoMensagem.Gif).Select(l => l.Texto)).Where(x => x.Length > 0));
                ordens = ComOpcoes(ordens, OpcoesDoResponsavel(chat, cv));
            }
            // Questions about doubtful items are sent only after the certain items are placed and
            // reported.
            await LancarEComunicar(ordens, remetente, itRem, chat, quem, origem, ultimo);
            if (duvidasItens.Count > 0) PerguntarItensEmDuvida(chat, remetente, duvidasItens, origem);
            return (EstadoMidia.Feito, "");
        }

        // nome normalizado: só letras e dígitos, separados por um espaço
        private static string ChaveNome(string s) => Regex.Replace(Regex.Replace(InterpretadorPedido.Norm(s ?? ""), @"[^a-z0-9]+", " "), @"\s+", " ").Trim();

        // campo de cliente lido que parece endereço, documento ou fornecedor, e não um nome de cliente
        private static bool CampoSuspeito(string campo) => campo.Trim().Length > 0 && Regex.IsMatch(ChaveNome(campo), @"fatur|cidade|bairro|\brua\b|cnpj|compr|fornec|vend|\bcep\b");

        // duas listas de OCs (separadas por vírgula), ambas preenchidas e sem nenhuma OC em comum
        private static bool OcsDiferentes(string a, string b)
        {
            // Blank entries are dropped, so "12, ,13" gives {12,13}; an empty list on either side
            // never counts as different.
            var pa = a.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToHashSet();
            var pb = b.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToHashSet();
            return pa.Count > 0 && pb.Count > 0 && !pa.Overlaps(pb);
        }
    }
}
