using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

/// <summary>
/// A rodada de pedidos: juntar as respostas dos clientes e montar o pedido.
/// </summary>
internal sealed partial class RodadaGestor
{
    /// <summary>Monta os itens do pedido de um cliente a partir das linhas lidas, com a planilha onde ele entra.</summary>
    private (Dictionary<int, double> itens, List<string> linhas, (string Caminho, string Aba)? planilha, string erro, CadastroPlano? plano) PrepararPedido(
        int clienteId, List<string> linhasTxt, DateTime? entrega = null, bool tolerarDuvidas = false,
        List<string>? desconhecidos = null)
    {
        var dia = entrega ?? PedidoServico.DataDoPedido();
        var planilha = PedidoServico.LocalizarPlanilhaDoCliente(clienteId, entrega);   // onde ele já está (normalmente a planilha do dia)
        CadastroPlano? plano = null;
        if (planilha is null)
        {
            // Cliente fora da planilha: planeja o cadastro dele na planilha do dia, se a configuração deixa.
            var caminho = PedidoServico.CaminhoPlanilhaDoDia(dia);
            if (!PedidoServico.PlanilhaExiste(caminho))
            {
                // a planilha do dia não existe.
                return (new(), new List<string>(), null, "a planilha " + PedidoServico.NomePlanilha(caminho) + " não existe", null);
            }
            var aviso = "o cliente não está na planilha " + PedidoServico.NomePlanilha(caminho);
            if (!Config.CadastrarNaPlanilha)
                return (new(), new List<string>(), null, aviso, null);
            plano = CadastroNaPlanilha.Planejar(caminho, clienteId, dia, out var motivo);
            if (plano is null) return (new(), new List<string>(), null, aviso + (motivo.Length > 0 ? " (" + motivo + ")" : ""), null);
            planilha = (plano.Caminho, plano.Aba);
        }

        var produtos = PedidoServico.CarregarProdutosComSinonimos();
        var produtosInfo = PedidoServico.CarregarProdutosInfo();
        var cliente = ClienteRepository.LoadCliente(clienteId);
        // Id 0 means the client was not loaded. A blank client with the same Id keeps
        // interpretation working.
        if (cliente.Id == 0) cliente = new Client { Id = clienteId, Nome = "", ConversionData = new() };
        var historico = PedidoServico.Historico(clienteId, dia);

        // Linha exata (código e quantidade) passa direto; o resto vai para o interpretador.
        var exatas = linhasTxt.Where(l => PedidoServico.LerLinhaExata(l, out _, out _)).ToList();
        // Except is a set operation, so repeated non-exact lines collapse into one before
        // interpretation.
        var resto = linhasTxt.Except(exatas).ToList();
        var linhasPedido = resto.Count > 0
            ? PedidoServico.Interpretar(string.Join("\n", resto), cliente, produtos, produtosInfo, historico)
            : new();

        // Every free-text line failed to parse. This is an error even when exact lines exist.
        if (resto.Count > 0 && linhasPedido.Count == 0)
            return (new(), new List<string>(), null, "não entendi nenhum produto", null);

        // Produto não achado: tenta o nome parecido do cadastro e, se a linha corrigida casa com um
        // produto, fica com ela.
        for (int ix = 0; ix < linhasPedido.Count; ix++)
        {
            var nl = linhasPedido[ix];
            if (nl.Codigo is not null && !nl.NaoEncontrado) continue;
            var parecido = ProdutoParecido.Achar(produtos, nl.Nome);
            if (parecido is null) continue;
            // The last occurrence of the name is swapped so the quantity and units around it stay.
            // With no match, the line is rebuilt from the quantity and the similar name.
            var pos = nl.Original.LastIndexOf(nl.Nome, StringComparison.OrdinalIgnoreCase);
            var corrigido = pos >= 0
                ? nl.Original[..pos] + parecido.Nome + nl.Original[(pos + nl.Nome.Length)..]
                : (nl.TemQuantidade ? LinhaPedido.Fmt(nl.Qtd) + " " : "") + parecido.Nome;
            var nova = PedidoServico.Interpretar(corrigido, cliente, produtos, produtosInfo, historico).FirstOrDefault();
            // The correction is kept only if the re-interpreted line resolves to a product.
            // Otherwise the original unknown line stays and is handled below.
            if (nova?.Codigo is not null && !nova.NaoEncontrado)
            {
                Diagnostico($"Produto \"{nl.Original}\" não está igual ao cadastro: entendi como {parecido.Nome}.");
                linhasPedido[ix] = nova;
            }
        }

        // Linha exata de um produto que ainda não veio no pedido entra como está, marcada como repetida.
        foreach (var l in exatas)
        {
            PedidoServico.LerLinhaExata(l, out var cod, out var qtd);
            // An exact line is skipped when the interpreter already produced that code, so the
            // same product is not counted twice.
            if (linhasPedido.Any(x => x.Codigo == cod)) continue;
            var pCad = produtos.FirstOrDefault(p => p.Codigo == cod);
            if (pCad is null)
                return (new(), new List<string>(), null, $"o produto {cod} do pedido anterior não existe mais no cadastro", null);
            historico.TryGetValue(cod, out var hx);
            linhasPedido.Add(new LinhaPedido
            {
                Codigo = cod, Nome = pCad.Nome, Original = LinhaPedido.Fmt(qtd) + " " + pCad.Nome,
                Qtd = qtd, Fator = 1, Mult = 1, Caixa = 1, TemQuantidade = true, Hist = hx, Repetida = true,
            });
        }
        if (linhasPedido.Count == 0) return (new(), new List<string>(), null, "não entendi nenhum produto", null);

        var itensCliente = new Dictionary<int, double>();
        var linhas = new List<string>();
        foreach (var lp in linhasPedido)
        {
            if (lp.Codigo is null || lp.NaoEncontrado)
            {
                // Produto não achado: com a lista de desconhecidos vai para a pergunta; sem ela, é erro.
                if (desconhecidos is not null) { desconhecidos.Add(lp.Original); continue; }
                return (new(), new List<string>(), null, "não achei o produto \"" + lp.Original + "\"", null);
            }
            if (lp.SemColuna) return (new(), new List<string>(), null, "\"" + lp.Nome + "\" não tem coluna na planilha", null);
            if (lp.Ambiguo && !tolerarDuvidas)
            {
                // Quantidade ambígua: vira pergunta quando há lista de desconhecidos.
                if (desconhecidos is not null) { desconhecidos.Add(PerguntaQuantidade(lp)); continue; }
                return (new(), new List<string>(), null, lp.Duvida.Length > 0 ? lp.Duvida : "\"" + lp.Original + "\" pode ser mais de uma quantidade", null);
            }

            // Zero is checked before Final > 0, so an explicit zero is dropped silently instead of
            // becoming a "how many" question.
            if (lp.TemQuantidade && lp.Qtd == 0)
                continue;                  // quantidade zero: não vai no pedido.
            if (lp.TemQuantidade && lp.Final > 0)
            {
                // Tem produto e quantidade: entra.
                var bemAcima = !lp.Repetida && !lp.Ambiguo && lp.Alerta.Contains("Bem acima");
                // Several lines with the same code add up into one item.
                itensCliente[lp.Codigo.Value] = (itensCliente.TryGetValue(lp.Codigo.Value, out var q) ? q : 0) + lp.Final;
                linhas.Add(LinhaPedido.Fmt(lp.Final) + " " + lp.Nome + (bemAcima ? MarcaAcima : lp.Ambiguo ? MarcaIncerta : lp.QtdDoHistorico ? MarcaHabitual : ""));
                continue;
            }
            if (!lp.TemQuantidade || lp.Final <= 0)
            {
                // Sem quantidade: pergunta quando há lista de desconhecidos; sem ela, é erro.
                if (desconhecidos is not null) { desconhecidos.Add(PrefixoQtdDuvida + "Quantos de " + lp.Nome + " você quer?"); continue; }
                return (new(), new List<string>(), null, "faltou a quantidade em \"" + lp.Original + "\"", null);
            }
        }
        // Nada entrou, ou produtos desconhecidos demais: o pedido fica de fora com o erro do primeiro.
        if (desconhecidos is not null && desconhecidos.Count > 0)
        {
            var nDesconhecidos = desconhecidos.Count(d => !d.StartsWith(PrefixoQtdDuvida));
            // Unknown products exclude the quantity questions, which start with PrefixoQtdDuvida.
            // The order is dropped when nothing was added, or when unknowns exceed max(2, a
            // quarter of the lines). For example, 12 lines allow 3 unknowns, and 5 lines still
            // allow 2.
            if (itensCliente.Count == 0 || nDesconhecidos > Math.Max(2, linhasPedido.Count / 4))
            {
                var primeiro = desconhecidos.FirstOrDefault(d => !d.StartsWith(PrefixoQtdDuvida)) ?? desconhecidos[0];
                // The count of others includes the quantity questions, so the error reads like "(e
                // mais 3)" over the whole list.
                int outros = desconhecidos.Count - 1;
                // The list is emptied so the caller asks no questions for an order that is
                // returned as an error.
                desconhecidos.Clear();
                var meio = primeiro.StartsWith(PrefixoQtdDuvida) ? TextoDoFora(primeiro) : "não achei o produto \"" + primeiro + "\"";
                return (new(), new List<string>(), null, meio + (outros > 0 ? $" (e mais {outros})" : ""), null);
            }
        }
        return (itensCliente, linhas, planilha, "", plano);
    }

    internal static string PlanilhaDe(string caminho, DateTime? dia = null) =>
        (PedidoServico.EhVenda(caminho) ? "venda no sistema"
            : caminho.Length > 0 ? PedidoServico.NomePlanilha(caminho) : "planilha")
        + (dia is null ? "" : " (" + DiaLongo(dia.Value) + ")");

    /// <summary>
    /// Até onde a conversa já conta como vista quando ainda não há visto gravado para ela:
    /// a última mensagem minha, nunca antes da base dos clientes nem depois da base geral.
    /// </summary>
    private long BaseVistoCliente(Conversas cv)
    {
        long ultima = cv.Mensagens.Where(m => m.Minha).Select(m => m.Timestamp).DefaultIfEmpty(0).Max();
        // The base is clamped between baseVistoClientes and baseVisto. For example, with
        // baseVistoClientes 100, baseVisto 500 and my last message at 300, the result is 300. If
        // my last message was at 900, the result is 500. With no own messages, the result is 100.
        return Math.Min(baseVisto, Math.Max(baseVistoClientes, ultima));
    }

    /// <summary>O número da conversa é de um cliente que já pediu nesta rodada.</summary>
    private bool EmRodada(Conversas cv) => Clientes.Any(c =>
        Dia.Itens.TryGetValue(c.Codigo, out var i) && i.PediuEm > 0
        && c.Chaves.Any(k => cv.Numero.EndsWith(k)));

    /// <summary>Os quatro últimos dígitos de um número, para citar "o fone …8370" no diagnóstico
    /// (qual cliente a IA entendeu em cada contato de fora).</summary>
    private static string FinalDe(string numero)
    {
        var so = PedidoServico.SoDigitos(numero);
        // Numbers with fewer than four digits are shown whole, without the ellipsis.
        return so.Length >= 4 ? "…" + so[^4..] : so;
    }

    /// <summary>
    /// O que os clientes escreveram fora da rodada: a IA lê, entende e age. Quem não é cliente
    /// cadastrado só gera um aviso no diagnóstico.
    /// </summary>
    private async Task ProcessarForaDaRodada()
    {
        if (!Config.IaTexto || !Transcricao.TemChave || DateTime.Now < pausaIaAte)
            return;
        if (!AgendaContatos.Carregada)
        {
            // O cadastro ainda está sendo lido: a IA só responde depois que ele chegar.
            DiagUmaVez("agenda", "Ainda lendo o cadastro de clientes; a IA começa a responder assim que terminar.");
            return;
        }
        // Nomes do cadastro, lidos só quando a IA for chamada.
        var cadastro = "";
        // "#" keeps EndsWith from matching every number when the own number is too short, since
        // EndsWith("") is always true.
        var meu = host.MeuNumero.Length >= 8 ? host.MeuNumero[^8..] : "#";
        // Enquanto algum item espera resposta do responsável, a conversa dele fica de fora.
        bool temPerguntaPendente = Dia.Itens.Values.Any(i => i.AguardaResponsavel);
        foreach (var cv in host.Cache.Conversas.Values.Where(v => !v.EhGrupo).ToList())
        {
            if (cv.Numero.EndsWith(meu)) continue;
            var fora = AgendaContatos.Classificar(cv.Numero);
            // A responsible person's number is skipped while any item awaits their answer, or when
            // it is not a client number.
            if (EhNumeroDeResponsavel(cv.Numero) && (temPerguntaPendente || fora.CodCliente is null)) continue;
            if (EmRodada(cv)) continue;
            // Without a stored seen mark, the start point comes from BaseVistoCliente. It is not
            // zero, so old history is not reread.
            long visto = Dia.Visto.TryGetValue(cv.Id, out var v) ? v : BaseVistoCliente(cv);
            var novas = cv.Mensagens.Where(m => !m.Minha && m.Timestamp > visto
                && !m.Id.StartsWith("local-") && !Dia.RespostasDeLoja.Contains(m.Id)).OrderBy(m => m.Timestamp).ToList();
            if (novas.Count == 0) continue;
            // The message predates the general base and has no seen mark. It was sent while the
            // program was closed, and this is reported once per conversation.
            if (!Dia.Visto.ContainsKey(cv.Id) && novas[0].Timestamp <= baseVisto)
                DiagUmaVez("fechado|" + cv.Id, (fora.CodCliente is not null ? fora.Nome : cv.Titulo) +
                    " escreveu às " + DateTimeOffset.FromUnixTimeSeconds(novas[0].Timestamp).LocalDateTime.ToString("HH:mm") +
                    ", com o programa fechado, e ninguém respondeu → vou ler agora.");
            string quem = fora.CodCliente is not null ? fora.Nome : cv.Titulo;
            var novasFinais = novas;
            long ultimo = novasFinais[^1].Timestamp;
            EtapaIa = "conversas dos clientes: " + quem;
            if (fora.CodCliente is null)
            {
                if (fora.Tipo != TipoContato.Fornecedor)
                    DiagUmaVez("nc|" + cv.Id, quem + " (" + FinalDe(cv.Numero) + ") escreveu, mas o número não " +
                        "está no cadastro de clientes: a IA não responde a quem não é cliente cadastrado.");
                continue;
            }
            int cod = fora.CodCliente.Value;
            var item = Dia.Itens.GetValueOrDefault(cod);
            // A client who already ordered in this round is handled by the round, not here.
            if (item is not null && item.PediuEm > 0) continue;          // tem rodada: mensagem de fora não conta
            // Cliente ainda mandando mensagens em sequência: espera terminar antes de responder.
            if (AindaEscrevendo("f|" + cv.Id, novas, quem)) continue;
            // The seen mark is saved before any AI call. The failure paths below put it back to an
            // earlier value so those messages are read again.
            Dia.Visto[cv.Id] = ultimo;
            SalvarDia();
            string texto = string.Join("\n", novas.Where(m => m.Tipo == TipoMensagem.Texto && m.Mensagem.Length > 0).Select(m => m.Mensagem));
            var cliente = new ClienteRodada(cod, fora.Nome, "", new List<string> { PedidoServico.SoDigitos(cv.Numero)[^8..] }, "", 0, 0);
            var midias = Config.IaMidia && Config.AgenteAuto
                ? novas.Where(m => EhMidiaDePedido(m) && !Dia.MidiasFeitas.Contains(m.Id)).ToList()
                : new();
            bool audiosComoTexto = false;
            if (midias.Count > 0)
            {
                var tipoM = (await TratarMidias(cliente, ItemDe(cod, true), cv.Id, quem, midias, ultimo)).Item1;
                // When media must be retried, the seen mark is restored. The loop moves to the
                // next conversation, but if the AI is paused the whole cycle stops.
                if (tipoM == EstadoMidia.Tentar) { Dia.Visto[cv.Id] = visto; SalvarDia(); if (DateTime.Now >= pausaIaAte) continue; return; }
                SalvarDia();
                // Only when media came back as text are transcribed audios joined with the texts.
                if (tipoM == EstadoMidia.Texto) { audiosComoTexto = true; texto = string.Join("\n", novas.Where(m => m.Tipo == TipoMensagem.Texto || ((m.Tipo == TipoMensagem.Audio || m.Tipo == TipoMensagem.PTT) && m.Transcrita) ).Where(m => m.Mensagem.Length > 0).Select(m => m.Mensagem)); }
                if (texto.Length == 0) continue;
            }
            if (texto.Length == 0)
            { Diagnostico(quem + " mandou áudio/foto/arquivo → fica para você ler (botão Ler no chat)."); continue; }
            cicloLidas++;
            if (!Config.AgenteAuto)
            { Diagnostico(quem + " escreveu \"" + Resumo1(texto) + "\" → IA auto está desligada, não respondi."); continue; }
            ClienteRodada clienteRaj = cliente;
            RodadaItem itemRaj = ItemDe(cod, true);
            // As mensagens que a IA entende e responde: texto e, quando transcritos, os áudios.
            if (cadastro.Length == 0) cadastro = CadastroNomes();
            var entenderM = SoTexto(novas).Where(m => (m.Tipo == TipoMensagem.Texto
                || (audiosComoTexto && (m.Tipo == TipoMensagem.Audio || m.Tipo == TipoMensagem.PTT) && m.Transcrita)) && m.Mensagem.Length > 0).ToList();
            // A conversa é dividida em rajadas, cada uma entendida e tratada à parte.
            var rajadas = Rajadas(cv.Mensagens, entenderM);
            // When no bursts are found, all new messages are treated as one burst.
            if (rajadas.Count == 0) rajadas = new() { novas.ToList() };
            bool pararTudo = false;
            for (int ri = 0; ri < rajadas.Count; ri++)
            {
                var raj = rajadas[ri];
                // The last burst ends at the newest new message, so the seen mark also covers
                // trailing messages that are not part of any burst.
                long ultimoRaj = ri == rajadas.Count - 1 ? ultimo : raj[^1].Timestamp;
                // The reference time is scoped to this burst and released at the end of each
                // iteration.
                using var _ref = PedidoServico.ComReferencia(raj[^1].Timestamp);
                // On failure, the seen mark goes back only to the end of the previous burst, so
                // bursts already handled are not redone.
                long vistoAntes = ri == 0 ? visto : rajadas[ri - 1][^1].Timestamp;
                // With a single burst, the full text (including transcribed audio) is reused
                // instead of rebuilding it from the burst.
                var textoRaj = rajadas.Count == 1 ? texto : string.Join("\n", raj.Where(m => m.Mensagem.Length > 0).Select(m => m.Mensagem));
                var (ent, auto) = await EntenderSeguro(clienteRaj, cv.Id + "|" + ultimoRaj,
                    Conversa(SoTexto(cv.Mensagens.Where(m => m.Timestamp <= raj[^1].Timestamp)), SoTexto(raj)), cadastro, itemRaj);
                if (ent is null)
                {
                    // Sem entendimento: com auto passa à próxima rajada; senão o visto volta para
                    // reler depois.
                    if (auto) continue;
                    Dia.Visto[cv.Id] = vistoAntes;
                    // The outer loop stops only when the failure came with an AI pause. Otherwise
                    // the next conversation is still tried.
                    pararTudo = DateTime.Now < pausaIaAte;
                    break;
                }
                // The order of these steps matters. Memories are saved from the corrected entry
                // before invented items and messages are removed.
                ent = Corrigir(ent, textoRaj, itemRaj);
                ent = DatasDosTitulos(ent, textoRaj, quem);
                GuardarMemorias(clienteRaj, ent, textoRaj);
                ent = DescartarItensInventados(ent, textoRaj, quem);
                ent = SepararRecado(ent, textoRaj, quem);
                ent = PorPreferenciaDoHistorico(ent, clienteRaj, quem);
                ent = await PreencherProdutoUnico(ent, clienteRaj, itemRaj, textoRaj);
                Diagnostico(quem + " escreveu \"" + Resumo1(textoRaj) + "\" → Google entendeu: " + ent.Tipo
                    + (ent.Ajustes.Count > 0 ? $" ({ent.Ajustes.Count} item(ns))" : "") + (ent.CancelarTudo ? " (pedido inteiro)" : ""));
                // The store-resolution steps run after the diagnostic, so the log shows what the
                // model returned before the store was chosen.
                ent = PorNumeroDaLoja(ent, clienteRaj, textoRaj);
                ent = PorLojasDoFone(ent, clienteRaj, textoRaj);
                ent = PorTodasAsLojas(ent, clienteRaj, textoRaj);
                ent = PorHistoricoDoFone(ent, clienteRaj, textoRaj);
                try
                {
                    await AgirFora(clienteRaj, itemRaj, ent, cv, quem, ultimoRaj, textoRaj);
                }
                catch (Exception ex) { Falha("tratar a mensagem de " + quem, ex); }
            }
            // This saves the seen mark, including any rollback, before the cycle may stop.
            SalvarDia();
            if (pararTudo) break;          // IA em pausa: para este ciclo e tenta de novo no próximo
        }
    }
}
