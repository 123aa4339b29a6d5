/*
 * Processes a round's orders one at a time and repeats a customer's earlier order from their sales
 * history. In LancarOrdens each order passes a chain of checks (parse error, sale already
 * generated, existing order for the day, size limit, sale already in the system), and the first
 * failing check records a reason and moves to the next order. Orders that pass are written through
 * LancarNaPlanilha, sale mode being switched on only for that call, after which the round item is
 * updated and the day is saved. RepetirPedido rebuilds one past day's sale as add lines, applies
 * the customer's adjustments, and hands the result to EntrarPedidoAuto.
 */
using System.Runtime.InteropServices;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

internal sealed partial class RodadaGestor
{
    /// <summary>Lança as ordens da rodada, uma por uma, e devolve o desfecho de cada uma: quem entrou
    /// na planilha (ou na venda do dia) e, de quem ficou de fora, o motivo.</summary>
    private async Task<List<Desfecho>> LancarOrdens(List<Ordem> ordens, long ultimo)
    {
        // Each order adds its Desfecho before any check, so the result holds one entry per order,
        // in input order, including the skipped ones.
        var desfechos = new List<Desfecho>();
        // Read once before the loop, so every order's sale check in TemVendaNaData uses the same
        // order date.
        var dataPedido = PedidoServico.DataDoPedido();
        foreach (var o in ordens)
        {
            var d = new Desfecho { O = o };
            desfechos.Add(d);
            if (o.Erro.Length > 0)
            {
                d.Motivo = o.Erro;
                continue;
            }
            var item = this.ItemDe(o.Cliente, true);
            var entrega = o.Entrega.ToString("yyyy-MM-dd");
            var modoVenda = o.Mod?.Venda ?? false;
            // The generated-sale lookup runs only for non-responsible orders outside sale mode; an
            // empty string means no sale was found.
            var vendas = !o.DoResponsavel && !modoVenda ? this.VendaJaGerada(o.Cliente, o.Entrega, ultimo) : "";
            // True when any of the order's comma-separated OCs matches one already recorded for
            // that day, e.g. "123, 456" against "456"; such a resend skips the generated-sale
            // block and reaches the duplicate check below.
            var mesmaOc = o.Oc.Length > 0 && JaLancado(item, o.Entrega, out var ocAntes) &&
                o.Oc.Split(',').Select(x => x.Trim()).Any(x => ocAntes.Split(',').Select(y => y.Trim()).Contains(x));
            if (vendas.Length > 0 && !mesmaOc)
            {
                d.Aumento = true;
                d.Vendas = vendas;
                d.Motivo = $"a venda nº {vendas} de {o.Entrega:dd/MM} já foi gerada";
                continue;
            }
            // In sale mode the spreadsheet checks are bypassed, but an existing sale for that day
            // blocks the order unless the customer said to add to it.
            if (modoVenda)
            {
                var venda = PedidoServico.VendaDoDia(o.Cliente, o.Entrega);
                if (venda.Length > 0 && o.Mod?.Acrescentar != true)
                {
                    d.Motivo = $"o cliente já tem a venda nº {venda} em {o.Entrega:dd/MM}. Para somar nela, mande de novo dizendo \"acrescenta\"";
                    continue;
                }
            }
            else if (JaLancado(item, o.Entrega, out var ocs))
            {
                // Empty pieces are dropped, so a trailing comma in the stored OCs cannot match an
                // order without OCs.
                var lancadas = new HashSet<string>(ocs.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0));
                var acrescentar = o.DoResponsavel && (o.Mod?.Acrescentar ?? false);
                var substituir = o.DoResponsavel && (o.Mod?.Substituir ?? false);
                // A responsible person's "only these" with 1 to 3 lines counts as adding; with 4
                // lines it does not, and falls through to the sum question.
                acrescentar |= o.DoResponsavel && (o.Mod?.SoEsses ?? false) && o.Linhas.Count > 0 && o.Linhas.Count <= 3;
                // Unless replacing, any OC overlap marks the order a duplicate, with no reason
                // text.
                if (!substituir && o.Oc.Length > 0 && o.Oc.Split(',').Select(x => x.Trim()).Any(lancadas.Contains))
                {
                    d.Duplicado = true;
                    continue;
                }
                if (!acrescentar && !substituir)
                {
                    if (o.DoResponsavel)
                    {
                        d.PedeSoma = true;
                        d.Motivo = "esse cliente já tem pedido lançado para esse dia";
                        continue;
                    }
                    // A complement is tried only when the existing day has no OCs recorded; the &&
                    // short-circuits, so ComplementarPedido is not called otherwise.
                    var completou = ocs.Length == 0 && await this.ComplementarPedido(o, item, d);
                    if (!completou)
                        d.Motivo = "esse cliente já tem pedido lançado para esse dia; confira se este é outro pedido ou o mesmo";
                    continue;
                }
            }
            if (o.Linhas.Count > MaxNotasNaLista)
            {
                d.Motivo = "pedido grande demais para entrar sozinho";
                continue;
            }
            // Skipped in test mode, so tests can relaunch days that already have sales.
            if (!modoVenda && !this.Config.ModoTeste && this.TemVendaNaData(o.Cliente, o.Entrega, dataPedido))
            {
                d.Motivo = "o cliente já tem venda para esse dia no sistema";
                continue;
            }
            var fora = o.DoResponsavel ? null : new List<string>();
            Lancamento l;
            // A null using target is allowed, so sale mode is scoped to this single call and
            // restored afterwards.
            using (modoVenda ? PedidoServico.ComModoVenda(true) : null)
            {
                l = await this.LancarNaPlanilha(o.Cliente, o.Apelido, o.Linhas, o.Entrega, o.DoResponsavel, fora, o.Mod,
                    !o.DoResponsavel && !modoVenda);
            }
            if (!l.Entrou)
            {
                d.Motivo = l.Motivo;
                continue;
            }
            d.Fora = fora ?? new List<string>();
            d.Antes = l.Antes;
            d.Depois = l.Depois;
            if (modoVenda)
            {
                var codigos = PedidoServico.VendaDoDia(o.Cliente, o.Entrega);
                // The last code in the comma list is taken as the new sale, e.g. "101, 102" gives
                // 102; text that does not parse leaves 0.
                d.CodVenda = int.TryParse(codigos.Split(',').LastOrDefault()?.Trim(), out var cod) ? cod : 0;
            }
            d.Entrou = true;
            d.Fila = l.Fila;
            d.Descricao = l.Descricao;
            d.Caminho = l.Caminho;
            d.Resto = l.Resto;
            if (!o.DoResponsavel)
                this.AvisarRestoMantido(o.Cliente, o.Apelido.Length > 0 ? o.Apelido : o.Nome, o.Entrega, l);
            item.Resposta = "ENTROU";
            item.Destino = "planilha";
            item.Caminho = l.Caminho;
            item.Aba = l.Aba;
            item.LancouEm = Agora();
            item.Entrega = entrega;
            item.Oc = o.Oc;
            // OCs are also kept per delivery date string, next to the single Oc and Entrega
            // fields.
            item.Lancados[entrega] = o.Oc;
            // Math.Max keeps the response timestamp from moving backwards.
            item.RespostaTs = Math.Max(item.RespostaTs, ultimo);
            var planilha = PlanilhaDe(l.Caminho, o.Entrega);
            item.UltimaAcao = (l.Fila ? $"na fila, planilha aberta ({planilha}): " : $"entrou na planilha {planilha}: ")
                + string.Join(", ", l.Descricao)
                + (l.Cadastro != null ? $" (incluí a linha dele na planilha, {l.Cadastro.Descricao})" : "")
                + (d.Fora.Count > 0 ? " — não entendi: " + string.Join(", ", d.Fora.Select(TextoDoFora)) : "")
                + (l.Resto.Length > 0 ? " (troquei só isso e mantive o resto da linha)" : "");
            // Saving after each successful entry means earlier entries are persisted even if a
            // later order throws.
            this.SalvarDia();
        }
        // Sale entries are excluded, and Distinct on the date makes each delivery day painted
        // once.
        var dias = desfechos.Where(x => x.Entrou && !PedidoServico.EhVenda(x.Caminho))
            .Select(x => x.O.Entrega.Date).Distinct().ToList();
        foreach (var dia in dias)
            await this.PintarRepetidosSemWhatsApp(dia);
        return desfechos;
    }

    /// <summary>O cliente pediu para repetir um pedido antigo: acha o dia no histórico de vendas dele,
    /// aplica o que ele mandou acrescentar ou tirar e entra como pedido novo.</summary>
    private async Task<bool> RepetirPedido(ClienteRodada c, RodadaItem it, Entendimento e, string chat, string textoNovo)
    {
        // Returns false without touching the history when automatic mode is off.
        if (!this.Config.AgenteAuto)
        {
            it.UltimaAcao = "Pediu para repetir um pedido — a IA auto está desligada, lance você";
            return false;
        }
        // A non-empty error from the spoken date aborts before any other check.
        var (dita, erroData) = this.DataDita(e.Data, textoNovo);
        if (erroData.Length > 0)
            return this.NaoRepetiu(c, it, chat, textoNovo, erroData, null);
        var data = dita ?? PedidoServico.DataDoPedido();
        if (!this.Config.ModoTeste && !this.TelefoneSoDele(c))
            return this.NaoRepetiu(c, it, chat, textoNovo, "o telefone é de mais de uma loja", null);
        if (JaLancado(it, data, out _))
            return this.NaoRepetiu(c, it, chat, textoNovo, $"já há pedido lançado para {data:dd/MM}",
                "Você já tem um pedido para " + DiaLongo(data) + " ✅ Se quiser mudar alguma coisa, é só me dizer o que acrescentar ou tirar.");
        // The history ends at the requested date when it is in the future, otherwise tomorrow;
        // today being the 10th, a request for the 12th gives the 12th, and one for the 10th gives
        // the 11th.
        var fim = data.Date > DateTime.Today ? data.Date : DateTime.Today.AddDays(1);

        Dictionary<int, HistProduto> hist;
        List<GetProdutos> produtos;
        List<ProdutoInfo> info;
        Client cli;
        // The history is read on the thread pool, and any exception becomes a reply explaining the
        // failure.
        try
        {
            (hist, produtos, info, cli) = await Task.Run(() => this.LerHistoricoParaRepetir(c, fim));
        }
        catch (Exception ex)
        {
            return this.NaoRepetiu(c, it, chat, textoNovo, "não consegui ler o histórico de vendas: " + Simplificar(ex), null);
        }

        // Inverts the history into day → product code → quantity; non-positive quantities are
        // skipped, so days with only returns never become candidates.
        var porDia = new Dictionary<DateTime, Dictionary<int, double>>();
        foreach (var (codigo, h) in hist)
        {
            foreach (var (dia, qtd) in h.PorDia)
            {
                if (qtd <= 0) continue;
                if (!porDia.TryGetValue(dia.Date, out var doDia))
                    porDia[dia.Date] = doDia = new Dictionary<int, double>();
                doDia[codigo] = qtd;
            }
        }

        // Only days with a positive quantity can be chosen; qual describes the chosen day for the
        // messages below.
        var diaRepetir = DiaParaRepetir(e.Repetir, data, DateTime.Today, porDia.Keys, out var qual);
        if (!diaRepetir.HasValue)
            return this.NaoRepetiu(c, it, chat, textoNovo, "não achei " + qual + " no histórico de vendas dele",
                "Não achei " + qual + " no seu histórico 😕 Pode me mandar a lista do que você quer?");

        var linhas = new List<string>();
        var tirar = new HashSet<int>();
        foreach (var a in e.Ajustes)
        {
            if (a.Texto.Length == 0) continue;
            // Additions and "definir" are both appended as free-text lines, to be parsed with the
            // rest of the order.
            if (a.Acao == "add" || a.Acao == "definir")
            {
                linhas.Add(a.Texto);
                continue;
            }
            // Any other action aborts the whole repeat instead of being ignored.
            if (a.Acao != "remover")
                return this.NaoRepetiu(c, it, chat, textoNovo, $"não entendi a mudança \"{a.Acao} {a.Texto}\" no pedido repetido", null);
            var achadas = await Task.Run(() => this.ProdutosDoTexto(a.Texto, produtos, info, cli));
            // The first match that has a code and was found is the one removed.
            var achada = achadas.FirstOrDefault(x => x.Codigo.HasValue && !x.NaoEncontrado);
            if (achada == null)
                return this.NaoRepetiu(c, it, chat, textoNovo, "não achei o produto \"" + a.Texto + "\" para tirar do pedido repetido", null);
            tirar.Add(achada.Codigo.Value);
        }
        // Ordering by code keeps the rebuilt lines in a stable order; removed codes are skipped.
        foreach (var (codigo, qtd) in porDia[diaRepetir.Value].OrderBy(x => x.Key))
        {
            if (!tirar.Contains(codigo))
                linhas.Add(PedidoServico.LinhaExata(codigo, qtd));
        }
        // Happens when every product was removed and nothing was added.
        if (linhas.Count == 0)
            return this.NaoRepetiu(c, it, chat, textoNovo, qual + " ficou sem nenhum item", null);

        this.Registrar($"{c.Apelido} pediu para repetir {qual} (dia {diaRepetir.Value:dd/MM}, {porDia[diaRepetir.Value].Count} produto(s)).");
        // The record is copied with "with", and then the copy's adjustments are replaced wholesale
        // by the built lines.
        // When no date was spoken, the date is left empty so the new order gets its default date
        // downstream.
        var pedido = e with { Tipo = "PEDIDO", Ajustes = linhas.Select(l => new Ajuste("add", l)).ToList(),
            Data = dita.HasValue ? dita.Value.ToString("yyyy-MM-dd") : "", RepetidoDe = DiaLongo(diaRepetir.Value) };
        // The result of the automatic entry is returned as is.
        return await this.EntrarPedidoAuto(c, it, pedido, chat, textoNovo);
    }
}
