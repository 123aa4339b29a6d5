/*
 * Turns the outcome of order launching into WhatsApp replies and state updates, and answers NF-e,
 * boleto and note requests. Comunicar takes the per-order outcomes, logs each one, then answers
 * the sender with either a single-order confirmation or a multi-order summary. It alerts the
 * responsável about orders it could not launch, and records the round item's state before
 * SalvarDia persists the day. EntrarPedidosDeTexto feeds orders parsed from text into that path
 * through LancarEComunicar. PedeGerarDocumento, GerarDocumentoResp and ResponderDocumento serve
 * the responsável's requests to emit documents. PedeNota, ReferenciasDeNota and TentarMandarNota
 * decide whether a client's note request is answered automatically, sharing ultimaNotaPedida per
 * chat so a follow-up number reuses the earlier note type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

/// <summary>Nota fiscal / boleto: as mensagens do WhatsApp que o cliente e o responsável recebem.</summary>
internal sealed partial class RodadaGestor {
    /// <summary>
    /// Returns true only when at least one order entered; every path except the code-0 one ends by
    /// advancing RespostaTs and calling SalvarDia.
    /// </summary>
    bool Comunicar(List<Desfecho> r, ClienteRodada remetente, RodadaItem itRem, string chat, string quem, string origem, long ultimo) {
        // The order date; a confirmed delivery on any other day gets an explicit delivery line in
        // the reply.
        var data = PedidoServico.DataDoPedido();
        var entraram = r.Where(x => x.Entrou).ToList();
        // Failures are whatever is left after removing entered, duplicate, ask-to-sum and increase
        // outcomes, so each outcome lands in at most one of these three lists.
        var travaram = r.Where(x => !x.Entrou && !x.Duplicado && !x.PedeSoma && !x.Aumento).ToList();
        var aumentos = r.Where(x => x.Aumento).ToList();
        foreach (var x in r) {
            // Shows both names only when the apelido differs, e.g. Nome "Padaria Sol" with Apelido
            // "Sol" logs "Padaria Sol → Sol"; an apelido equal to the name ignoring case logs the
            // name alone.
            var nome = x.O.Apelido.Length > 0 && !string.Equals(x.O.Apelido, x.O.Nome, StringComparison.OrdinalIgnoreCase) ? x.O.Nome + " → " + x.O.Apelido : x.O.Nome;
            var oc = x.O.Oc.Length > 0 ? ", OC " + x.O.Oc : "";
            // Entered orders either went straight into the sheet or were queued because the sheet
            // was open (Fila); Resto lists what was kept from the existing line.
            if (x.Entrou) Registrar($"{quem} mandou {origem}: {nome}{oc}, entrega {x.O.Entrega:dd/MM} → {(x.Fila ? "guardado (planilha aberta)" : "entrou na planilha")} {PlanilhaDe(x.Caminho, x.O.Entrega)}: {string.Join(", ", x.Descricao)}" + (x.Resto.Length > 0 ? " — troquei só isso e mantive o resto da linha (" + x.Resto + ")" : ""));
            else if (x.Duplicado) Registrar($"{quem} mandou {origem}: {nome}{oc} já estava lançado, não mexi.");
            else if (x.PedeSoma) Registrar($"{quem} mandou {origem}: {nome}{oc} — o cliente já tem pedido nesse dia → vou perguntar se somo.");
            else if (!x.Aumento) Registrar($"{quem} mandou {origem}: {nome}{oc} → não entrei sozinho ({x.Motivo}).");
        }
        // agradecimento: só o que aconteceu — A SOMA não agradece até o cliente confirmar
        foreach (var x in entraram) {
            // Stamped before sending; the single-order path resets the sender's stamp to 0 when
            // the confirmation fails to send.
            ItemDe(x.O.Cliente, true).AgradeceuEm = Agora();
        }
        // A sender with code 0 skips every client-facing reply below: ask-to-sum outcomes are
        // stored and the answer goes through ResponderAoResponsavel instead.
        if (remetente.Codigo == 0) {
            GuardarSomas(r, chat, quem, origem);
            ResponderAoResponsavel(r, chat, ultimo);
            return entraram.Count > 0;
        }
        // Each entered order triggers AvisarAcima with the apelido when there is one, otherwise
        // the name.
        foreach (var e in entraram) AvisarAcima(e.O.Apelido.Length > 0 ? e.O.Apelido : e.O.Nome, e.Descricao);
        // The single-order form is used only when there is exactly one outcome and it belongs to
        // the sender's own client; one order for another store still gets the summary form.
        var soUm = r.Count == 1 && r[0].O.Cliente == remetente.Codigo;
        // A blank or whitespace-only configured thanks falls back to "Anotado ✅".
        var agradecer = Config.MsgAgradecer.Trim().Length > 0 ? Montar(Config.MsgAgradecer, quem) : "Anotado ✅";
        if (soUm) {
            var only = r[0];
            if (only.Aumento) {
                // The trailing true marks this as the sender's own single order; the summary path
                // passes false for the same call.
                AvisarAumento(only.O.Cliente, only.O.Apelido.Length > 0 ? only.O.Apelido : quem, itRem, chat, only.O.Entrega, only.Vendas, only.O.Linhas, string.Join(" / ", only.O.Linhas), ultimo, true);
                // Math.Max keeps RespostaTs from moving backwards if an older timestamp arrives.
                itRem.RespostaTs = Math.Max(itRem.RespostaTs, ultimo);
                SalvarDia();
                return false;
            }
            if (only.Entrou) {
                // Example: order date today and delivery tomorrow adds the "📅 Entrega" line;
                // same-day delivery adds nothing.
                var final = only.O.Entrega.Date != data.Date ? "\n📅 Entrega: " + DiaLongo(only.O.Entrega) : "";
                var resto = only.Resto.Length > 0 ? "\nO resto do seu pedido continua como sempre." : "";
                // Só confirma o que entrou, no formato do agradecimento.
                if (EnviarPara(chat, remetente.Apelido, agradecer + "\n" + string.Join("\n", only.Descricao.Select(x => "• " + x.Replace(MarcaAcima, ""))) + final + resto) == null) itRem.AgradeceuEm = 0;
            } else if (only.Duplicado) {
                // A duplicate only gets this reply; item state is not changed through Definir.
                EnviarPara(chat, remetente.Apelido, "Esse pedido já estava anotado ✅");
            } else {
                // Falha de verdade (não era desse cliente ou não achei o produto): o motivo técnico
                // vai pro log do programa, o cliente ouve uma palavra e o responsável é chamado.
                itRem.UltimaAcao = "Mandou o pedido — não entrei sozinho (" + only.Motivo + "), confira";
                // Marks the item as a PEDIDO needing attention, with the technical reason kept in
                // UltimaAcao.
                Definir(itRem, "PEDIDO", ultimo, itRem.UltimaAcao);
                // primeira tentativa fracassada → confirma de volta + chama o responsável
                if (itRem.RecebiEm == 0) {
                    // RecebiEm is set only when the send returns non-null, so a failed send leaves
                    // it at 0 and the next failing attempt repeats both the reply and the alert.
                    if (EnviarPara(chat, remetente.Apelido, "Recebi o seu pedido ✅ Vou conferir e já te confirmo.") != null) itRem.RecebiEm = Agora();
                    // The alert to the responsável is sent whether or not the client reply went
                    // out.
                    AvisarResponsavel($"⚠\uFE0F {remetente.Apelido} mandou pedido e eu não consegui lançar sozinha: {only.Motivo}.\nConfira na tela de pedidos.");
                }
            }
            itRem.RespostaTs = Math.Max(itRem.RespostaTs, ultimo);
            SalvarDia();
            return entraram.Count > 0;
        }
        // Summary bullets come in a fixed order: entered, duplicates, failures, then increases.
        var linhas = new List<string>();
        foreach (var x in entraram) linhas.Add($"• {x.O.Nome}{(x.O.Oc.Length > 0 ? " (OC " + x.O.Oc + ")" : "")}: {x.Descricao.Count} produto(s), entrega {x.O.Entrega:dd/MM}");
        foreach (var x in r.Where(y => y.Duplicado)) linhas.Add("• " + x.O.Nome + ": já estava anotado");
        foreach (var x in travaram) linhas.Add("• " + x.O.Nome + ": vou conferir e já te confirmo");
        foreach (var x in aumentos) {
            linhas.Add($"• {x.O.Nome}: vou ver se ainda dá pra incluir na entrega de {x.O.Entrega:dd/MM} e já te confirmo");
            // Each increase gets the item of its own client, not necessarily the sender's, and a
            // log text naming the origin and the sender.
            AvisarAumento(x.O.Cliente, x.O.Apelido.Length > 0 ? x.O.Apelido : x.O.Nome, ItemDe(x.O.Cliente, true), chat,
                x.O.Entrega, x.Vendas, x.O.Linhas, origem + " de " + quem + ": " + string.Join(" / ", x.O.Linhas), ultimo, false);
        }
        // Entered orders open with the thanks text, otherwise "Recebi ✅"; ask-to-sum outcomes get
        // no bullet here.
        if (entraram.Count > 0 || r.Any(x => x.Duplicado) || aumentos.Count > 0) {
            EnviarPara(chat, remetente.Apelido, (entraram.Count > 0 ? agradecer : "Recebi ✅") + "\n" + string.Join("\n", linhas));
        // nada entrou direto: ele ouve "recebi, conferindo" UMA vez na rodada
        } else if (itRem.RecebiEm == 0 && EnviarPara(chat, remetente.Apelido, "Recebi os pedidos ✅ Vou conferir e já te confirmo.") != null) itRem.RecebiEm = Agora();
        if (travaram.Count > 0) {
            // The alert lists at most 12 failures; with 15 it shows 12 and appends "… e mais 3".
            var lista = string.Join("\n", travaram.Take(12).Select(f => "• " + f.O.Nome + ": " + f.Motivo));
            AvisarResponsavel($"⚠\uFE0F {quem} mandou {origem} com {r.Count} pedido(s): {entraram.Count} entrou(aram).\nNão consegui lançar:\n{lista}" + (travaram.Count > 12 ? $"\n… e mais {travaram.Count - 12}" : "") + "\nConfira na tela de pedidos.");
        }
        // Only items not yet launched (LancouEm 0) get a new state; an already-launched sender
        // keeps its state.
        if (itRem.LancouEm == 0 && aumentos.Count > 0 && entraram.Count == 0 && travaram.Count == 0) {
            // When one of the increases is the sender's own, no AVISO is set here.
            if (!aumentos.Any(a => a.O.Cliente == remetente.Codigo))
                Definir(itRem, "AVISO", ultimo, $"Mandou {origem} com aumento para {string.Join(", ", aumentos.Select(a => a.O.Nome))} — a venda já tinha sido gerada: não mexi, avisei você");
        } else if (itRem.LancouEm == 0) {
            // Example: two other stores entered and nothing failed gives "… (já entraram) — esta
            // loja não estava nele" with kind OUTRO; any failure or nothing entered makes it
            // PEDIDO.
            var motivo = entraram.Count > 0
                ? $"Mandou {origem} com pedido de outra(s) loja(s): {string.Join(", ", entraram.Select(x => x.O.Nome))} (já entraram)" + (travaram.Count > 0 ? $"; {travaram.Count} não entrou — confira" : " — esta loja não estava nele")
                : "Mandou " + origem + " — não entrei sozinho (" + (travaram.FirstOrDefault()?.Motivo ?? "sem pedido novo") + "), confira";
            Definir(itRem, travaram.Count > 0 || entraram.Count == 0 ? "PEDIDO" : "OUTRO", ultimo, motivo);
        }
        itRem.RespostaTs = Math.Max(itRem.RespostaTs, ultimo);
        SalvarDia();
        return entraram.Count > 0;
    }

    /// <summary>
    /// Returns false without launching when the automatic agent is off or the understanding carries
    /// no order list.
    /// </summary>
    async Task<bool> EntrarPedidosDeTexto(ClienteRodada c, RodadaItem it, Entendimento e, string chat, string textoNovo, long ultimo) {
        if (!Config.AgenteAuto || e.Pedidos == null) return false;
        // The chat's digits help ResolverOrdens match each order to a client.
        var ordens = ResolverOrdens(e.Pedidos, c, DigitosDoChat(chat));
        // Orders may be rewritten into increases to an order already in progress before launching.
        ordens = AumentoParaOPedidoEmAndamento(ordens, e, textoNovo, ultimo);
        // The sender's apelido and the origin "uma mensagem" become the quem and origem texts used
        // in logs and replies.
        return await LancarEComunicar(ordens, c, it, chat, c.Apelido, "uma mensagem", ultimo);
    }

    // O entendimento trouxe pedido(s) com o cliente dito.
    static bool Multiplos(Entendimento e) => (e.Pedidos?.Count ?? 0) > 0 && e.Pedidos.Any(p => p.Cliente.Length > 0);

    // Venda JÁ GERADA para o dia: o item já tem o lançamento desse dia (e a OC dele).
    static bool JaLancado(RodadaItem it, DateTime dia, out string oc) {
        // Returns true when the item already has a launch on that day, with its OC in oc ("" when
        // stored as null).
        oc = "";
        if (it.Lancados.TryGetValue(dia.ToString("yyyy-MM-dd"), out var o)) { oc = o ?? ""; return true; }
        // Fallback for items whose launch is not in Lancados: LancouEm plus a matching DiaDoItem
        // counts, using the item's Oc.
        if (it.LancouEm > 0 && DiaDoItem(it).Date == dia.Date) { oc = it.Oc; return true; }
        return false;
    }
    bool ViraPedidoNovo(RodadaItem it, Entendimento e, string texto) {
        // With no launch recorded at all, any order is new.
        if (it.LancouEm == 0 && it.Lancados.Count == 0) return true;              // sem pedido anterior: é pedido novo
        var dt = DataDita(e.Data, texto).Item1;
        // Without a stated day, it is new only if LancouEm is 0 or PedidoDaNoite accepts it.
        if (dt == null) return it.LancouEm == 0 || PedidoDaNoite(it, e, texto);   // sem dia dito: venda nova OU o 14:30 da noite
        // A stated day is a new order exactly when no sale was launched for that day.
        return !JaLancado(it, dt.Value, out _);                                   // dia dito sem venda gerada = pedido novo de outro dia
    }

    /// <summary>O responsável pediu pra GERAR a nota? NF-e / DANFE (ou "nota fiscal" sozinho)
    /// ou o BOLETO. Exige o verbo de ação (no texto ou na ação) — "gere o boleto da venda 5" gera;
    /// "mandamos o boleto" ou "já foi gerado" não gera.</summary>
    internal static bool PedeGerarDocumento(string texto, string acao, out bool nfe, out bool boleto, out bool nova) {
        // Matching runs on the normalized text; acao is normalized separately and checked only by
        // prefix.
        string d = InterpretadorPedido.Norm(texto);
        nfe = Regex.IsMatch(d, @"\b(nfe|nf e|nf|danfe|nota fiscal|notas fiscais)\b");
        boleto = Regex.IsMatch(d, @"\bboletos?\b");
        var a = InterpretadorPedido.Norm(acao);
        // A verb in the text or an acao starting with ger, emit, nov or cri sets gerar; "gere o
        // boleto da venda 5" passes on both gerar and boleto.
        bool gerar = Regex.IsMatch(d, @"\b(ger[ae]\w*|emit\w*|emiss\w*|cri[ae]\w*|fa[cz]\w*|faca)\b")
            || a.StartsWith("ger") || a.StartsWith("emit") || a.StartsWith("nov") || a.StartsWith("cri");
        // nova asks for another document even when one exists; it is passed on to the emitters.
        nova = Regex.IsMatch(d, @"\b(nov[ao]s?|outr[ao]s?|de novo|novamente|refaz\w*|refeit\w*|mais uma)\b") || a.StartsWith("nov");
        // Past-tense forms cancel the request unless an imperative form also appears: "já foi
        // gerado" sets gerar back to false.
        if (Regex.IsMatch(d, @"\b(gerou|gerada|gerado|geradas|emitida|emitido)\b")
            && !Regex.IsMatch(d, @"\b(ger[ae]|emit[ae]|faca|fa[cz])\b")) gerar = false;
        return gerar && (nfe || boleto);
    }

    // O dia da VENDA que o responsável citou: "26/10", "dia 26" (o mês mais perto de hoje)
    // ou o dia do comando.
    static List<DateTime> DiasDaVendaCitados(ComandoResp cmd, string texto) {
        // Explicit dates win, searched across the text, the command's date and the consulted "de"
        // value.
        var (_, ds) = ReferenciasDeNota(texto + " " + cmd.Data + " " + Txt(cmd.Consulta?["de"]));
        if (ds.Count > 0) return ds;
        var hoje = DateTime.Today;
        var d = InterpretadorPedido.Norm(texto);
        var mq = Regex.Match(d, @"\bdia (\d{1,2})\b");
        // Only days 1 to 31 are tried; other numbers fall through to DiaCitado.
        if (mq.Success && int.TryParse(mq.Groups[1].Value, out var q1) && q1 is >= 1 and <= 31) {
            DateTime? melhor = null;                       // o mês MAIS PERTO de hoje que tenha esse dia
            // Current, previous and next month are tried in that order; strict < keeps the earlier
            // one on a tie.
            foreach (var off in new[] { 0, -1, 1 }) {
                var bm = new DateTime(hoje.Year, hoje.Month, 1).AddMonths(off);
                // Months too short for the day are skipped, e.g. "dia 30" never picks February.
                if (q1 > DateTime.DaysInMonth(bm.Year, bm.Month)) continue;
                var cand = new DateTime(bm.Year, bm.Month, q1);
                // Example: on 5 March of a non-leap year, "dia 28" weighs 28 Mar (23 days), 28 Feb
                // (5 days) and 28 Apr (54 days) and picks 28 Feb.
                if (melhor == null || Math.Abs((cand - hoje).TotalDays) < Math.Abs((melhor.Value - hoje).TotalDays)) melhor = cand;
            }
            if (melhor != null) return new List<DateTime> { melhor.Value };
        }
        var dc = DiaCitado(cmd, texto);
        return dc == null ? new List<DateTime>() : new List<DateTime> { dc.Value };
    }

    /// <summary>
    /// Always returns true: every branch either answers the responsável with an error or emits
    /// documents.
    /// </summary>
    async Task<bool> GerarDocumentoResp(Conversas cv, ComandoResp cmd, string texto, bool nfe, bool boleto, bool nova) {
        var chat = cv.Id; var cel = CelDoResp(cv);
        var (nums, dias) = ReferenciasDeNota(texto + " " + cmd.Pedido);
        var vendas = new List<(int venda, DateTime data, int cliente)>();
        string alvo;
        if (nums.Count > 0) {
            // Cancelled sales are excluded, so a cancelled number is reported as not found.
            var sql = "select codigo,IdCliente,DataVenda from vendasPed where Cancelado = 0 and codigo in (" + string.Join(",", nums) + ")";
            var dt = MySql.ReadMySql(sql, 0);
            if (dt.Columns.Count > 0) foreach (DataRow row in dt.Rows)
                vendas.Add((Convert.ToInt32(row["codigo"]), Convert.ToDateTime(row["DataVenda"]), Convert.ToInt32(row["IdCliente"])));
            if (vendas.Count == 0) { EnviarPara(chat, "Responsável", "🤔 Não achei a venda nº " + string.Join(", ", nums) + "."); return true; }
            // The target name comes from the first sale found even when several numbers were
            // given.
            alvo = NomeDoCliente(vendas[0].cliente);
        } else {
            int codigo = ClienteDoResponsavel(cmd.Cliente, texto, chat);
            // ClienteDoResponsavel returns 0 after already messaging the responsável, so no extra
            // reply is sent here.
            if (codigo == 0) return true;                  // já avisou (mais de um cliente / não achou)
            alvo = NomeDoCliente(codigo);
            var diasC = DiasDaVendaCitados(cmd, texto);
            if (diasC.Count > 0) {
                // Dates are matched against this single client only; perdidos names the cited days
                // with no sale.
                vendas = PedidosCitados(new List<int>(), diasC, new List<(int Cliente, string Nome, string Apelido)> { (codigo, alvo, "") }, out _, out var perdidos);
                if (vendas.Count == 0) { EnviarPara(chat, "Responsável", $"🤔 {alvo} não tem venda {string.Join(", ", perdidos)}. Lembre que o dia é o da VENDA (geralmente o dia seguinte). Mande o dia certo ou o número da venda."); return true; }
            } else {
                // With no number and no day, the newest non-cancelled sale in the 7 days up to
                // DiaPadraoDaVenda is used, latest code first on equal dates.
                var hoje = DiaPadraoDaVenda();
                var dt = MySql.ReadMySql($"select codigo,IdCliente,DataVenda from vendasPed" +
                    $" where Cancelado = 0 and IdCliente = {codigo} and date(DataVenda) <= '{hoje:yyyy-MM-dd}' and date(DataVenda) >= '{hoje.AddDays(-7):yyyy-MM-dd}'" +
                    " order by DataVenda desc, codigo desc limit 1", 0);
                if (dt.Columns.Count == 0 || dt.Rows.Count == 0) { EnviarPara(chat, "Responsável", $"🤔 {alvo} não tem venda recente. Mande o dia da venda (ex.: \"gere a nfe da venda do {alvo} dia 26/10\") ou o número da venda."); return true; }
                vendas.Add((Convert.ToInt32(dt.Rows[0]["codigo"]), Convert.ToDateTime(dt.Rows[0]["DataVenda"]), codigo));
            }
        }
        // At most 3 sales are processed; for each, NF-e runs before boleto when both were
        // requested.
        foreach (var (codVenda, dataVenda, codigoCli) in vendas.Take(3)) {
            var nome = NomeDoCliente(codigoCli);
            var venda = $"venda nº {codVenda} de {nome} ({dataVenda:dd/MM})";
            if (nfe) {
                var r = await EmitirNfeFn!(codVenda, nova);
                await ResponderDocumento(chat, cel, r, "NF-e", venda, nova, $"gerar nova nfe da venda {codVenda}");
            }
            if (boleto) {
                var r = await EmitirBoletoFn!(codVenda, nova);
                await ResponderDocumento(chat, cel, r, "boleto", venda, nova, $"gerar novo boleto da venda {codVenda}");
            }
        }
        // Sales beyond the third are only counted in this notice; nothing is emitted for them.
        if (vendas.Count > 3) EnviarPara(chat, "Responsável", $"ℹ\uFE0F Fiz as 3 primeiras vendas; ainda há {vendas.Count - 3}. Peça pelo número da venda.");
        return true;
    }

    /// <summary>
    /// Failures are answered and logged, then return early; successes build a message and try to
    /// send it with the PDF.
    /// </summary>
    async Task ResponderDocumento(string chat, string cel, BrinoNor.Tarefas.ExecutorTarefas.ResultadoDocumento r, string doc, string venda, bool nova, string comoPedirNova) {
        var num = r.Numero.Length > 0 ? " nº " + r.Numero : "";
        if (!r.Ok) {
            EnviarPara(chat, "Responsável", $"⚠\uFE0F Não consegui gerar o {doc} da {venda}: {r.Mensagem}");
            Registrar($"Responsável pediu {doc} da {venda} → não deu: {r.Mensagem}");
            return;
        }
        // Text after the first '(' of the emitter message is appended when it mentions "continua",
        // e.g. "(boleto anterior continua ativo)" becomes "boleto anterior continua ativo"; with
        // no '(' the whole message is used.
        var msg = !r.JaExistia
            ? $"✅ {(doc == "NF-e" ? "NF-e" : "Boleto")}{num} gerado para a {venda}."
              + (doc == "NF-e" ? $"\nEmitida hoje, {DateTime.Today:dd/MM/yyyy}." : "")
              + (r.Mensagem.Contains("continua") ? "\n⚠\uFE0F " + r.Mensagem[(r.Mensagem.IndexOf('(') + 1)..].TrimEnd(')') : "")
            : $"ℹ\uFE0F A {venda} já tinha {(doc == "NF-e" ? "NF-e" : "boleto")}{num}. Estou te mandando {(doc == "NF-e" ? "a que já existe" : "o que já existe")}. Para gerar outro, peça: \"{comoPedirNova}\".";
        // Without a file, or when queuing to the responsável's phone fails, the text goes to the
        // chat with a note that the PDF stayed in the program.
        if (r.Arquivo == null || !SaidaGlobal.EnfileirarArquivo(msg, cel, r.Arquivo, true, true))
            EnviarPara(chat, "Responsável", msg + "\n⚠\uFE0F Mas não consegui colocar o PDF na fila do WhatsApp (ele está salvo no programa).");
        Registrar($"Responsável pediu {(nova ? "NOVO " : "")}{doc} da {venda} → {(r.JaExistia ? "já existia" : "gerado")}{num}, PDF enviado a ele.");
    }

    // Referências de nota no texto: até 5 números de pedido ("pedido 29052") e até 3 dias
    // ("dia 26/10"; sem ano, o dia mais de 15 dias no futuro é do ano passado).
    static (List<int> Codigos, List<DateTime> Datas) ReferenciasDeNota(string texto) {
        // Null text is treated as empty.
        var s = texto ?? "";
        // Duplicate order numbers are dropped before capping at 5.
        var nums = RxNumeroPedido.Matches(s).Select(m => int.Parse(m.Groups[1].Value)).Distinct().Take(5).ToList();
        var datas = new List<DateTime>();
        foreach (Match m in RxDiaNota.Matches(s)) {
            var d = int.Parse(m.Groups[1].Value); var mo = int.Parse(m.Groups[2].Value);
            var ano = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : DateTime.Today.Year;
            // A two-digit year such as 24 becomes 2024.
            if (ano < 100) ano += 2000;
            // The month is checked first, so DaysInMonth never sees an invalid month; impossible
            // days such as 31/04 are skipped.
            if (mo is < 1 or > 12 || d < 1 || d > DateTime.DaysInMonth(ano, mo)) continue;
            var dt = new DateTime(ano, mo, d);
            // Example: on 10 January, "26/12" without a year is more than 15 days ahead and
            // becomes last year's 26 December.
            if (!m.Groups[3].Success && dt > DateTime.Today.AddDays(15)) dt = dt.AddYears(-1);
            if (!datas.Contains(dt)) datas.Add(dt);
        }
        // All dates are parsed and deduplicated first; only the first 3 are returned.
        return (nums, datas.Take(3).ToList());
    }

    static RodadaGestor.TipoNota? PedeNota(string texto) {
        var d = InterpretadorPedido.Norm(texto ?? "");
        bool fiscal = RxNotaFiscal.IsMatch(d);
        // Returns null when no note is mentioned at all.
        if (!fiscal && !RxNotaGeral.IsMatch(d)) return null;        // não falou em nota
        // Also null when the text does not ask for sending or reports a problem with a note.
        if (!RxPedeEnvio.IsMatch(d) || RxProblemaNota.IsMatch(d)) return null; // pergunta, dúvida, reclamação
        // A fiscal mention wins; otherwise a PDF mention chooses Pdf, else Link.
        return fiscal ? RodadaGestor.TipoNota.Fiscal : (RxPdf.IsMatch(d) ? RodadaGestor.TipoNota.Pdf : RodadaGestor.TipoNota.Link);
    }

    /// <summary>Cliente pediu nota. Só manda sozinho quando a conversa é do telefone
    /// cadastrado DELE. Referência (nº de venda / dia) escolhe;
    /// telefone com uma loja só → a mais recente; texto sem nada disso → segue o fluxo
    /// comum (a conversa pode estar falando de pedido).</summary>
    bool TentarMandarNota(ClienteRodada c, RodadaItem it, string chat, string texto) {
        // Requests for a list of notes take their own path first.
        var pedido = PedeListaDeNotas(texto);
        if (pedido != null) return TratarListaDeNotas(c, it, chat, texto, pedido);
        var (nums, datas) = ReferenciasDeNota(texto);
        var tipo = PedeNota(texto);
        if (tipo == null) {
            // "E da venda 28323?" depois de pedir a nota: segue o pedido anterior.
            if (nums.Count == 0 && datas.Count == 0) return false;
            // A bare number or date follows an earlier note request in the same chat only within
            // 900 Agora() units; older requests are ignored.
            if (!ultimaNotaPedida.TryGetValue(chat, out var n) || Agora() - n.Item2 > 900) return false;
            tipo = n.Item1;
        }
        // Every handled request refreshes the chat's remembered type and time.
        ultimaNotaPedida[chat] = (tipo.Value, Agora());
        var doc = tipo == RodadaGestor.TipoNota.Fiscal ? "a nota fiscal" : tipo == RodadaGestor.TipoNota.Pdf ? "a nota (PDF)" : "a nota";
        var cel = CelularDaConversa(chat, c);
        // Returning false hands the message back to the normal flow.
        if (cel.Length == 0) { Diagnostico(c.Apelido + " pediu " + doc + ", mas a conversa não é do telefone cadastrado dele → não mandei sozinha."); return false; }
        var lojas = LojasParaNotas(c, cel);
        // o telefone é dele, mas o assunto é de OUTRO cliente: recusa.
        var outro = PedeDeOutroCliente(texto, lojas);
        if (outro != null) { RecusarNotaDeOutro(c, it, chat, doc, "pediu a nota de \"" + outro + "\""); return true; }
        if (nums.Count > 0 || datas.Count > 0) {
            var venda = PedidosCitados(nums, datas, lojas, out var acharam, out var perdidos);
            // A non-empty acharam means cited orders that belong outside this phone's stores, so
            // the request is refused.
            if (acharam.Count > 0) { RecusarNotaDeOutro(c, it, chat, doc, "pediu o pedido " + string.Join(", ", acharam) + ", que não é da loja dele"); return true; }
            if (venda.Count == 0) {
                var q = string.Join(", ", perdidos);
                EnviarPara(chat, c.Apelido, "Não achei o pedido " + q + " 🤔 Confere o número ou o dia pra mim?");
                it.UltimaAcao = $"Pediu {doc} de {q} — não achei";
                Registrar($"{c.Apelido} pediu {doc} de {q} → não achei esse pedido dele; perguntei de novo.");
                return true;
            }
            bool feito = false;
            if (tipo == RodadaGestor.TipoNota.Fiscal) feito = MandarNotaFiscal(c, it, chat, cel, venda, false);
            else foreach (var mirar in venda) feito |= MandarNotaDoPedido(c, it, chat, cel, tipo == RodadaGestor.TipoNota.Pdf, mirar, false);
            return feito;
        }
        // Without a number or day, a phone shared by several stores cannot pick one, so nothing is
        // sent.
        if (lojas.Count > 1) {
            Diagnostico(c.Apelido + " pediu " + doc + ", mas o telefone é de mais de uma loja e ele não disse o número nem o dia → não mandei sozinha (segue para o responsável).");
            return false;
        }
        // A null target lets the sender choose the store's most recent sale.
        return tipo == RodadaGestor.TipoNota.Fiscal ? MandarNotaFiscal(c, it, chat, cel, null, false) : MandarNotaDoPedido(c, it, chat, cel, tipo == RodadaGestor.TipoNota.Pdf, null, false);
    }
}
