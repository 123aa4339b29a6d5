using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

/// <summary>
/// O gestor da rodada: lança os pedidos na planilha, cancela quando mandam cancelar, repete no prazo
/// os pedidos de quem sempre repete, apaga as linhas de quem não mandou e te chama quando algum
/// responsável responde.
///
/// Regra de ouro: só lança e só apaga/repete uma planilha que não está travada. Se a planilha de
/// hoje está aberta no Excel, guarda a intenção na fila e tenta de novo depois.
/// </summary>
internal sealed partial class RodadaGestor
{
    public async Task<(int repetidos, int limpos)> FecharPrazo()
    {
        var quemRepete = Repetem();
        var marcadosHoje = new HashSet<int>();
        foreach (var c in Marcados())
        {
            marcadosHoje.Add(c.Codigo);
        }

        // Repeaters are kept unless they answered "SEM"; their row stays and is painted, never
        // cleared. Non-repeaters are cleared only if they were marked today or asked something
        // (PediuEm > 0) and still placed no order.
        var repetir = Clientes.Where(c => quemRepete.Contains(c.Codigo) && NaoPassouPedido(c) && ItemDe(c.Codigo, false).Resposta != "SEM").ToList();
        var limpar = Clientes.Where(c => !quemRepete.Contains(c.Codigo)
                                            && (marcadosHoje.Contains(c.Codigo) || ItemDe(c.Codigo, false).PediuEm > 0)
                                            && NaoPassouPedido(c)).ToList();

        var mexidos = new List<ClienteRodada>();
        // The snapshot is compared only when it was taken for today's order date; a snapshot from
        // another day would flag every row as hand-edited.
        if (limpar.Count > 0 && Dia.FotoPlanilha.Count > 0 && Dia.FotoPlanilhaDe == PedidoServico.DataDoPedido().ToString("yyyy-MM-dd"))
        {
            try
            {
                // If reading the current sheet fails, the catch leaves mexidos empty, so every row
                // in limpar is cleared as if no snapshot existed.
                var agora = await Task.Run(() => PedidoServico.FotoDaPlanilha(PedidoServico.DataDoPedido()));
                // A row counts as hand-edited only when it is in both the snapshot and the current
                // read and the two differ; a customer missing from either read is still cleared.
                mexidos = limpar.Where(c => Dia.FotoPlanilha.TryGetValue(c.Codigo, out var a) && agora.TryGetValue(c.Codigo, out var n) && a != n).ToList();
            }
            catch { /* sem leitura, segue como antes */ }
            foreach (var c in mexidos)
            {
                ItemDe(c.Codigo, true).UltimaAcao = "Linha mudada à mão na planilha — não limpei no prazo";
                Registrar(c.Apelido + ": a linha da planilha foi mudada à mão hoje (alguém digitou o pedido) → não limpei no prazo.");
            }
            if (mexidos.Count > 0)
            {
                // Rows that were edited by hand are dropped from limpar but still counted in
                // mexidos, so they show up in the deadline notice under their own heading.
                limpar = limpar.Except(mexidos).ToList();
            }
        }

        // Repeat runs before clearing. The two lists never share a customer, because limpar
        // requires !quemRepete.
        int nRep = await RepetirPedidoNaPlanilha(repetir);
        int nLimpos = await LimparSemPedido(limpar);
        // The notice lists everyone who was targeted, not just the nRep/nLimpos that succeeded. A
        // customer who failed, or was skipped as already handled, still appears in it.
        if (repetir.Count + limpar.Count + mexidos.Count > 0)
        {
            AvisarResponsavel($"⏰ Prazo ({Config.LimiteHoje}) — planilha de {DiaLongo(PedidoServico.DataDoPedido())}:"
                + (repetir.Count > 0 ? "\n🔁 Repetem o pedido (pintados de azul): " + ListarApelidos(repetir) : "")
                + (limpar.Count > 0 ? "\n🧹 Não mandaram pedido (limpos e pintados de amarelo): " + ListarApelidos(limpar) : "")
                + (mexidos.Count > 0 ? "\n✋ Linha mudada à mão na planilha (não limpei, confira): " + ListarApelidos(mexidos) : ""));
        }
        Registrar($"⏰ Prazo: {nRep} pedido(s) repetido(s), {nLimpos} linha(s) limpa(s).");
        return (nRep, nLimpos);
    }

    public async Task<int> RepetirPedidoNaPlanilha(IEnumerable<ClienteRodada> alvo)
    {
        var pendencias = 0;
        foreach (var c in alvo.ToList())
        {
            var it = ItemDe(c.Codigo, true);
            // Any earlier repeat, launch or clear for this item ends it here, so calling this
            // twice on the deadline never paints twice.
            if (it.RepetiuEm > 0 || it.LancouEm > 0 || it.LimpouEm > 0)
            {
                continue;
            }
            // no modo venda o pedido nunca chega na planilha: não há o que repetir
            if (PedidoServico.ModoVenda)
            {
                Registrar(c.Apelido + ": sempre repete, mas os pedidos estão indo direto como venda (sem planilha) — repita à mão.");
                continue;
            }

            try
            {
                var loc = await Task.Run(() => PedidoServico.LocalizarPlanilhaDoCliente(c.Codigo));
                if (loc == null)
                {
                    Registrar(c.Apelido + ": sempre repete, mas não achei o cliente na planilha.");
                    continue;
                }

                string resultado;
                // A pending operation on the same file sends this one to the queue too, so queued
                // edits to a file run in the order they were added and a later edit never
                // overtakes an earlier one.
                if (PlanilhaFila.TemPendente(loc.Value.Caminho))
                {
                    // essa planilha já tem uma operação na fila: trata como se estivesse aberta
                    resultado = "O arquivo Excel está aberto. Feche-o antes de continuar.";
                }
                else
                {
                    resultado = await Task.Run(() => PedidoServico.PintarRepetido(loc.Value.Caminho, loc.Value.Aba, c.Codigo));
                }

                var fila = false;
                // This exact text is the locked-file signal from PintarRepetido; comparing against
                // any other wording would treat a locked file as a hard failure.
                if (resultado == "O arquivo Excel está aberto. Feche-o antes de continuar.")
                {
                    // planilha de hoje travada (aberta no Excel): guarda a intenção, tenta de novo depois
                    PlanilhaFila.Adicionar(new OpPlanilha { Tipo = "repetir", Caminho = loc.Value.Caminho, Aba = loc.Value.Aba, Cliente = c.Codigo, Descricao = $"pedido repetido de {c.Apelido} (pintar de azul)" });
                    fila = true;
                    resultado = "";
                }
                if (resultado.Length > 0)
                {
                    Registrar(c.Apelido + ": sempre repete, mas não consegui pintar a planilha (" + resultado + ")");
                    continue;
                }

                // RepetiuEm is set even when the paint was only queued. The item then counts as
                // handled, and the queued operation is what finishes it.
                it.RepetiuEm = Agora();
                var nomeArquivo = PlanilhaDe(loc.Value.Caminho, PedidoServico.DataDoPedido());
                it.UltimaAcao = fila
                    ? $"Repete o pedido — pinto de azul quando a planilha {nomeArquivo} for liberada"
                    : $"Repete o pedido da planilha — linha pintada de azul em {nomeArquivo}";
                Registrar(c.Apelido + ": sempre repete e não mandou pedido novo → "
                          + (fila ? $"planilha {nomeArquivo} aberta, pinto quando for liberada." : $"mantive o pedido e pintei de azul em {nomeArquivo}."));
                // The count includes queued repeats, so nRep can be larger than the number of rows
                // actually painted so far.
                pendencias++;
            }
            catch (Exception ex)
            {
                Registrar(c.Apelido + ": erro ao pintar o pedido repetido (" + ex.Message + ")");
            }
        }
        // Saved once after the loop; an exception inside one customer is logged and does not stop
        // the others or the save.
        SalvarDia();
        return pendencias;
    }

    public async Task<int> LimparSemPedido(IEnumerable<ClienteRodada> alvo)
    {
        var pendencias = 0;
        foreach (var c in alvo.ToList())
        {
            var it = ItemDe(c.Codigo, true);
            // RepetiuEm is not checked here, but the deadline lists never send a repeater to
            // clearing.
            if (it.LimpouEm > 0 || it.LancouEm > 0)
            {
                continue;
            }

            try
            {
                var loc = await Task.Run(() => PedidoServico.LocalizarPlanilhaDoCliente(c.Codigo));
                if (loc == null)
                {
                    Registrar(c.Apelido + ": sem pedido, mas não achei o cliente na planilha de hoje.");
                    continue;
                }

                string resultado;
                if (PlanilhaFila.TemPendente(loc.Value.Caminho))
                {
                    // já tem uma operação na fila pra essa planilha: trata como se estivesse aberta
                    resultado = "O arquivo Excel está aberto. Feche-o antes de continuar.";
                }
                else
                {
                    resultado = await Task.Run(() => PedidoServico.LimparLinha(loc.Value.Caminho, loc.Value.Aba, c.Codigo));
                }

                var fila = false;
                // Same locked-file signal as in the repeat path, with the same text coming from
                // LimparLinha.
                if (resultado == "O arquivo Excel está aberto. Feche-o antes de continuar.")
                {
                    PlanilhaFila.Adicionar(new OpPlanilha { Tipo = "limpar", Caminho = loc.Value.Caminho, Aba = loc.Value.Aba, Cliente = c.Codigo, Descricao = $"limpeza da linha de {c.Apelido} (sem pedido)" });
                    fila = true;
                    resultado = "";
                }
                if (resultado.Length > 0)
                {
                    Registrar(c.Apelido + ": sem pedido, mas não consegui limpar a planilha (" + resultado + ")");
                    continue;
                }

                // LimpouEm is set for queued clears too, so the row is reported as clean before
                // the file is actually released.
                it.LimpouEm = Agora();
                var nomeArquivo = PlanilhaDe(loc.Value.Caminho, PedidoServico.DataDoPedido());
                it.UltimaAcao = fila
                    ? $"Sem pedido — limpo quando a planilha {nomeArquivo} for liberada"
                    : $"Sem pedido — linha limpa e pintada de amarelo em {nomeArquivo}";
                Registrar(c.Apelido + ": sem pedido → " + (fila ? $"planilha {nomeArquivo} aberta, limpo quando for liberada." : $"apaguei a linha na planilha {nomeArquivo} e pintei de amarelo."));
                pendencias++;
            }
            catch (Exception ex)
            {
                Registrar(c.Apelido + ": erro ao limpar a planilha (" + ex.Message + ")");
            }
        }
        SalvarDia();
        return pendencias;
    }

    // ========================================================================== responsáveis

    private void ProcessarResponsavel()
    {
        var grupos = Dia.Itens.Where(i => i.Value.AguardaResponsavel).ToList();
        if (grupos.Count == 0)
        {
            return;
        }
        var conversas = ConversasDosResponsaveis(p => p.Responde);
        if (conversas.Count == 0)
        {
            return;
        }

        // Reading starts after the later of the last relayed message and the oldest open question.
        // Older chat is never replayed, and RelayTs only moves forward.
        var desde = Math.Max(Dia.RelayTs, grupos.Min(g => g.Value.EscalouEm));
        var novas = conversas.SelectMany(c => c.chat.Mensagens).Where(m => m.Timestamp > desde).OrderBy(m => m.Timestamp).ToList();
        foreach (var m in novas)
        {
            // The timestamp advances even for messages that are skipped, so a skipped message is
            // not read again on the next pass.
            Dia.RelayTs = Math.Max(Dia.RelayTs, m.Timestamp);
            // The program's own outgoing messages also appear in the staff chat; without this
            // filter it would relay its own question as an answer.
            if (m.Minha && FoiOProgramaQueEscreveu(m.Mensagem))
            {
                continue;
            }
            var (alvo, ajuda, usada) = RespostaAoCliente(m.Mensagem);
            if (alvo == null || !Dia.Itens.TryGetValue(alvo.Value, out var it) || !it.AguardaResponsavel)
            {
                // responsável falou mas não respondeu a pergunta → lembra a pergunta que está esperando
                LembrarPerguntaEsperando(usada);
                continue;
            }
            if (ajuda.Length == 0)
            {
                continue;
            }

            var cli = Clientes.FirstOrDefault(c => c.Codigo == alvo);
            var quem = cli?.Apelido ?? it.Nome;
            // o chat guardado no item ou, sem ele, o chat achado nas conversas do cliente
            var chat = it.ChatId.Length > 0
                ? it.ChatId
                : cli != null ? ChatDoCliente(cli, ConversasDe(cli).SelectMany(c => c.Mensagens).Where(x => !x.Minha).OrderBy(x => x.Timestamp).ToList()) : "";
            // If there is no chat or the send fails, the item stays waiting and the message is not
            // recorded, but RelayTs has already moved past it, so that answer is not retried.
            if (chat.Length == 0 || EnviarPara(chat, quem, ajuda) == null)
            {
                continue;
            }

            Dia.RespostasDeLoja.Add(m.Id);
            it.AguardaResponsavel = false;
            it.UltimaAcao = "Perguntou — responsável respondeu";
            AvisarResponsavel(Config.SoObservar ? $"✅ Anotei a sua resposta para {quem} (modo teste: não repassei ao cliente)." : $"✅ Repassei ao {quem}.");
            Registrar($@"Responsável respondeu a {quem}: ""{Resumo1(ajuda)}""" + (Config.SoObservar ? " (teste: não repassei ao cliente)" : ""));
        }
        SalvarDia();
    }

    private static bool PedeAumento(Entendimento e, string texto, int itens) =>
        itens > 0 && itens <= 3 && (e.Tipo == "ACRESCENTAR" || RxAumento.IsMatch(InterpretadorPedido.Norm(texto ?? "")));

    /// <summary>A mensagem chegou depois do horário limite do dia dela?</summary>
    private bool DepoisDoLimite(long ts)
    {
        var limite = Hora(Config.LimiteDe(HoraDaMensagem(ts).DayOfWeek));
        // A limit of zero or less means there is no deadline that day, so no message is ever late.
        return limite > TimeSpan.Zero && HoraDaMensagem(ts).TimeOfDay > limite;
    }

    /// <summary>A venda do dia já foi gerada? Devolve o número (ou números) da venda do cliente nesse
    /// dia, ou vazio. No modo teste, antes do limite, nunca considera a venda gerada.</summary>
    private string VendaJaGerada(int cliente, DateTime dia, long ts)
    {
        // In sale mode there is no spreadsheet stage to protect, so an existing sale never diverts
        // the message here.
        if (PedidoServico.ModoVenda || cliente <= 0 || cliente == 0)
        {
            return "";
        }

        // In test mode, before the limit, a real sale that already exists is ignored, so tests run
        // before the deadline never trigger increase notices.
        if (Config.ModoTeste && !DepoisDoLimite(ts))
        {
            return "";
        }

        try
        {
            // A failed lookup counts as no sale, which lets the order go through the normal
            // spreadsheet path.
            return PedidoServico.VendaDoDia(cliente, dia);
        }
        catch
        {
            return "";
        }
    }

    /// <summary>Que dia se aplica a uma mensagem: o que a cliente disse, o dia do que já foi lançado
    /// (quando não é pedido da noite) ou, senão, o dia do pedido — o da próxima abertura quando é aumento.</summary>
    private DateTime DiaDoQueMandou(RodadaItem it, Entendimento e, string texto, DateTime? dita, int itens)
    {
        if (dita != null)
        {
            return dita.Value;
        }

        if (it.LancouEm > 0 && !PedidoDaNoite(it, e, texto))
        {
            return DiaDoItem(it);
        }

        return PedeAumento(e, texto, itens) ? PedidoServico.DataDoPedidoSemNoite() : PedidoServico.DataDoPedido();
    }

    /// <summary>Quantas linhas de pedido o entendimento está propondo — só conta o que vai mesmo lançar
    /// (itens com nome); um recado colado que virou item sem nome não entra.</summary>
    private static int ItensPedidos(Entendimento e) => e.Ajustes.Count(a => (a.Acao == "add" || a.Acao == "definir") && a.Texto.Trim().Length > 0);

    /// <summary>Pedido mandado depois do limite, quando o item já foi lançado para o dia da próxima
    /// abertura e ainda não há nada lançado hoje: só não é pedido da noite se a cliente pediu aumento.</summary>
    private bool PedidoDaNoite(RodadaItem it, Entendimento e, string texto)
    {
        if (e.Tipo != "PEDIDO" || it.LancouEm == 0)
        {
            return false;
        }

        var hoje = PedidoServico.DataDoPedido();
        var amanha = PedidoServico.DataDoPedidoSemNoite();
        // If today and the next opening are the same date, we are still before the limit and
        // nothing counts as a night order. If something is already launched today, the message
        // belongs to today.
        if (hoje.Date == amanha.Date || DiaDoItem(it).Date != amanha.Date || JaLancado(it, hoje, out _))
        {
            return false;
        }

        return !PedeAumento(e, texto, ItensPedidos(e));
    }

    /// <summary>Um cliente que já tem venda gerada no dia que se aplica: em vez de reabrir a planilha,
    /// avisa o responsável e a venda do dia segue como está.</summary>
    private bool AvisarAumentoComVenda(ClienteRodada c, RodadaItem it, Entendimento e, string chat, string texto, long ultimo)
    {
        if (!Config.AgenteAuto || c.Codigo == 0 || e.Tipo is not ("PEDIDO" or "ACRESCENTAR") || Multiplos(e))
        {
            return false;
        }

        var itens = e.Ajustes.Where(a => (a.Acao == "add" || a.Acao == "definir") && a.Texto.Trim().Length > 0).Select(a => (a.Acao == "definir" ? "passar para " : "") + a.Texto.Trim()).ToList();
        if (itens.Count == 0)
        {
            return false;
        }

        var (ditaDia, erroData) = DataDita(e.Data, texto);
        if (erroData.Length > 0)
        {
            return false;
        }
        var data = DiaDoQueMandou(it, e, texto, ditaDia, itens.Count);
        var vendas = VendaJaGerada(c.Codigo, data, ultimo);
        if (vendas.Length == 0)
        {
            return false;
        }

        AvisarAumento(c.Codigo, c.Apelido, it, chat, data, vendas, itens, texto, ultimo, responderCliente: true);
        return true;
    }

    /// <summary>Aumento que chega com o pedido do dia já **na venda**: vai para o dia da próxima abertura (a venda do dia segue como está).
    /// Antes do limite a planilha ainda tá aberta — o ajuste soma no pedido normal, sem mexer na venda.</summary>
    private List<Ordem> AumentoParaOPedidoEmAndamento(List<Ordem> ordens, Entendimento e, string texto, long ultimo)
    {
        try
        {
            // A date the customer stated, either in the text or in any order, wins; the order is
            // never moved.
            if (DataDita(e.Data, texto).Item1 != null || (e.Pedidos is not null && e.Pedidos.Count > 0 && e.Pedidos.Any(p => !string.IsNullOrWhiteSpace(p.Data))))
            {
                return ordens;
            }
            var normal = PedidoServico.DataDoPedido();
            var andamento = PedidoServico.DataDoPedidoSemNoite();
            if (andamento.Date == normal.Date)
            {
                return ordens; // ainda na janela (antes do limite): o ajuste soma no pedido de hoje
            }
            // An order is moved to the next opening only if it has no error, has a customer, was
            // set for today's date, is a small increase, and that day already has a sale.
            // Otherwise it is returned unchanged.
            return ordens.Select(o => o.Erro.Length != 0 || o.Cliente <= 0 || o.Entrega.Date != normal.Date || !PedeAumento(e, texto, o.Linhas.Count) || VendaJaGerada(o.Cliente, andamento, ultimo).Length == 0 ? o : o with { Entrega = andamento }).ToList();
        }
        catch
        {
            return ordens;
        }
    }

    private void AvisarAumento(int cliente, string apelido, RodadaItem it, string chat, DateTime dia, string vendas, List<string> itens, string texto, long ultimo, bool responderCliente)
    {
        var quando = QuandoEntrega(dia);
        // For example, with 7 items and a MaxLinhasNoTexto of 5, five bullets are shown followed
        // by "… e mais 2".
        var linhas = string.Join("\n", itens.Take(MaxLinhasNoTexto).Select(x => "• " + x)) + (itens.Count > MaxLinhasNoTexto ? $"\n… e mais {itens.Count - MaxLinhasNoTexto}" : "");
        var qual = vendas.Contains(',') ? $"As vendas nº {vendas} desse dia já foram geradas" : $"A venda nº {vendas} desse dia já foi gerada";
        AvisarResponsavel($"➕ AUMENTO para {quando} — {apelido}\n{qual}, então não mexi em nada.\nEle pediu:\n{linhas}\nSe der para mandar, acrescente na venda. (#{cliente})");

        // At most one receipt message is sent to the customer per 30 minutes (1800 s); RecebiEm
        // only moves when the send returns a channel.
        if (responderCliente && chat.Length > 0 && Agora() - it.RecebiEm > 1800)
        {
            var canal = EnviarPara(chat, apelido, $"Recebi ✅ Vou ver se ainda dá pra incluir na entrega de {quando} e já te confirmo 👍");
            if (canal != null)
            {
                it.RecebiEm = Agora();
            }
        }

        Definir(it, "AVISO", ultimo, $"Pediu aumento para {dia:dd/MM} ({Resumo1(string.Join(", ", itens))}) — a venda já tinha sido gerada (nº {vendas}): não mexi, avisei você");
        Registrar($@"{apelido} pediu aumento para {dia:dd/MM} (""{Resumo1(texto)}"") → a venda nº {vendas} desse dia já foi gerada: não mexi em nada e avisei o responsável.");
        SalvarDia();
    }

    private static string QuandoEntrega(DateTime dia)
    {
        var por = DiaLongo(dia);
        // Compared against the machine's date, not the order date, so near midnight the label can
        // read "hoje" for the order day.
        if (dia.Date == DateTime.Today.AddDays(1))
        {
            return "amanhã (" + por + ")";
        }
        if (dia.Date == DateTime.Today)
        {
            return "hoje (" + por + ")";
        }
        return por;
    }

    /// <summary>Alguma parte da mensagem tem quantidade explícita? (dígito ou palavra "dois/uma/três…").
    /// Sem isso, um pedaço da mensagem com cara de produto — ex.: "Qualquer" em "Foi qualquer bebida long neck" — é recado, não item de pedido.</summary>
    private static bool TemQuantidadeNoTexto(string texto)
    {
        var n = InterpretadorPedido.Norm(texto ?? "");
        return Regex.IsMatch(n, @"\d") || RxPalavraDeNumero.IsMatch(n);
    }

    /// <summary>Acha na mensagem o **pedaço** que é recado de qualidade ("Foi qualquer a bebida
    /// long neck", "barra igual a anterior"): as linhas com preferência/capricho + as linhas vizinhas
    /// sem quantidade. Devolve também se a mensagem inteira é esse recado.</summary>
    internal static (string recado, bool recadoEhOMensagem) BlocoDeRecado(string texto)
    {
        var linhas = (texto ?? "").Replace("\r", "").Split('\n');
        var marcas = new bool[linhas.Length];
        var dentro = new bool[linhas.Length];
        for (var i = 0; i < linhas.Length; i++)
        {
            marcas[i] = RxCapricho.IsMatch(InterpretadorPedido.Norm(linhas[i]));
        }

        if (!marcas.Any(x => x))
        {
            return ("", false); // sem nada de recado
        }

        for (var i = 0; i < linhas.Length; i++)
        {
            if (!marcas[i])
            {
                continue;
            }

            dentro[i] = true;
            // The block grows upward and downward from each quality line until it hits a blank
            // line, a line with a quantity, or another marked line. For example, in "2 cx coca /
            // qualquer uma / long neck", only the second and third lines are included.
            for (var a = i - 1; a >= 0 && linhas[a].Trim().Length > 0 && !TemQuantidadeNoTexto(linhas[a]) && !marcas[a]; a--)
            {
                dentro[a] = true;
            }

            for (var a = i + 1; a < linhas.Length && linhas[a].Trim().Length > 0 && !TemQuantidadeNoTexto(linhas[a]) && !marcas[a]; a++)
            {
                dentro[a] = true;
            }
        }

        var recado = string.Join(" / ", linhas.Where((_, i) => dentro[i]).Select(l => l.Trim()).Where(l => l.Length > 0));
        // The whole message is the note when every non-blank line is inside the block; a message
        // made of blank lines only never gets here, because marcas would be all false.
        var blocoEhOTodoRecado = Enumerable.Range(0, linhas.Length).All(i => dentro[i] || linhas[i].Trim().Length == 0);
        // The note is cut at 300 characters, with "…" added when it is cut.
        return (recado.Length <= 300 ? recado : recado[..300] + "…", blocoEhOTodoRecado);
    }

    /// <summary>Separa o recado de <em>qualidade</em> da mensagem de pedido: nomes sem quantidade viram
    /// <see cref="Entendimento.Recado"/>, não item.</summary>
    private Entendimento SepararRecado(Entendimento e, string texto, string quem)
    {
        if (string.IsNullOrWhiteSpace(texto))
        {
            return e;
        }
        var (bloco, blocoEhOTodoRecado) = BlocoDeRecado(texto);
        // Orders in the multi-order form (Pedidos) are left untouched; only the single-order shape
        // is split.
        if (bloco.Length == 0 || e.Tipo is not ("PEDIDO" or "ACRESCENTAR" or "OUTRO" or "PERGUNTA") || (e.Pedidos is { Count: > 0 }))
        {
            return e; // sem recado ou pedido legado — nada a separar
        }

        // Only "add" items with no quantity that are backed by the note block are treated as the
        // note; "definir" items always stay as items.
        var ressalvas = e.Ajustes.Where(a => a.Acao == "add" && !TemQuantidadeNoTexto(a.Texto) && !AjusteSemSuporte(a.Texto, bloco, true)).ToList();
        var itensBons = e.Ajustes.Except(ressalvas).ToList();
        var captichoSoNoBloco = e.Tipo is "PEDIDO" or "ACRESCENTAR" && itensBons.Count == 0 && (ressalvas.Count > 0 || blocoEhOTodoRecado);
        if (ressalvas.Count == 0 && !captichoSoNoBloco)
        {
            return e; // nada a tirar — deixa como está
        }

        var recadoTotal = e.Recado.Length > 0 ? e.Recado : bloco;
        if (ressalvas.Count > 0)
        {
            Diagnostico($"{quem}: a mensagem tem um recado de qualidade (\"{Resumo1(bloco)}\"): os nomes sem quantidade ({string.Join(", ", ressalvas.Select(x => x.Texto))}) não são itens do pedido → tirei" + (captichoSoNoBloco ? "; era só o recado." : "."));
        }
        if (!captichoSoNoBloco)
        {
            return e with { Ajustes = itensBons, Recado = recadoTotal }; // o flow roda o que deu pra entender + a ressalva
        }

        // When nothing remains but the note, the message becomes OUTRO with no items, so it goes
        // to a person instead of launching an empty order.
        return e with { Tipo = "OUTRO", Ajustes = new List<Ajuste>(), Duvidas = null, CancelarTudo = false, Recado = recadoTotal }; // só o capricho, sem item junto → humano, com a ressalva anotada
    }
}
