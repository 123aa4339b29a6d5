using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BrinoNor.FenbeRo;
using BrinoNor.Properties;

namespace BrinoNor.WhatsApp;

internal sealed partial class RodadaGestor
{
    // Assim que a planilha de uma entrega recebe o primeiro pedido, quem sempre repete e
    // não tem WhatsApp é pintado de azul nela. Uma vez por planilha do dia.
    private async Task PintarRepetidosSemWhatsApp(DateTime entrega)
    {
        if (!Config.AgenteAuto || PedidoServico.ModoVenda) return; // repetir não grava nada no Excel em modo venda
        string key = entrega.ToString("yyyy-MM-dd");
        if (Dia.RepetidosPintados.Contains(key)) return;
        // Marking the day before touching any spreadsheet means a crash or exception below never
        // repaints it on the next order; a customer who failed here is only reported, not retried,
        // for this delivery.
        Dia.RepetidosPintados.Add(key);                    // marca antes do Excel
        // Saved at once, so a restart in the middle of painting sees the day as already handled.
        SalvarDia();
        try
        {
            HashSet<int> repetem = RepetemPara(entrega);
            if (repetem.Count == 0) return;
            List<(int cod, string apelido)> candidatos = ListaClientes()
                .Where(x => repetem.Contains(x.Codigo) && PrimeiroCelular(x.Telefone).Length == 0)
                .Select(x => (x.Codigo, x.Apelido)).ToList();
            if (candidatos.Count == 0) return;
            List<string> pintados = new(), naFila = new(), falhas = new();
            string plan = "";
            // Planilha desta entrega: repetir num arquivo de outro dia copia os preços velhos.
            foreach ((int cod, string apelido) in candidatos)
            {
                // ItemDe is called with true for every candidate, so the day gains an item even
                // for customers who have not written yet; the finally block saves it.
                RodadaItem it = ItemDe(cod, true);
                // jamais pinta de novo quem já teve o pedido repetido (ou lançado/limpo)
                if (it.RepetiuEm > 0 || it.LancouEm > 0 || it.LimpouEm > 0) continue;
                (string caminho, string aba)? loc =
                    await Task.Run(() => PedidoServico.LocalizarPlanilhaDoCliente(cod, entrega));
                if (loc == null) { falhas.Add(apelido + " (não está na planilha)"); continue; }
                // When customers sit in different files, plan keeps the last one located, and that
                // name is what the summary messages show.
                plan = PlanilhaDe(loc.Value.caminho, entrega);
                // A file with pending queue operations is treated as open, so this paint goes
                // behind them and queued work keeps its order.
                string r = PlanilhaFila.TemPendente(loc.Value.caminho)
                    ? "O arquivo Excel está aberto. Feche-o antes de continuar."
                    : await Task.Run(() => PedidoServico.PintarRepetido(loc.Value.caminho, loc.Value.aba, cod));
                // The queue is chosen by comparing against this exact text, so the wording here
                // and the one returned by PintarRepetido must stay identical.
                if (r == "O arquivo Excel está aberto. Feche-o antes de continuar.")
                {
                    // Planilha ocupada: a fila pinta no primeiro momento em que ela for liberada.
                    PlanilhaFila.Adicionar(new OpPlanilha
                    {
                        Tipo = "repetir", Caminho = loc.Value.caminho, Aba = loc.Value.aba,
                        Cliente = cod, Descricao = "pedido repetido de " + apelido + " (pintar de azul)"
                    });
                    naFila.Add(apelido);
                    it.UltimaAcao = "Sempre repete (sem WhatsApp) — pinto de azul quando a planilha " +
                                    plan + " for liberada";
                    // RepetiuEm is set already when queued, so the check above skips this customer
                    // on later calls even before the paint really happens.
                    it.RepetiuEm = Agora();
                    continue;
                }
                if (r.Length > 0) { falhas.Add(apelido + " (" + r + ")"); continue; }
                pintados.Add(apelido);
                it.UltimaAcao = "Sempre repete (sem WhatsApp) — linha pintada de azul em " + plan;
                it.RepetiuEm = Agora();
            }
            // Every candidate skipped by the guard above leaves the three lists empty, and then no
            // log or alert is sent.
            if (pintados.Count + naFila.Count + falhas.Count == 0) return;
            // Falls back to the long delivery date when no spreadsheet was located at all.
            string onde = plan.Length > 0 ? plan : DiaLongo(entrega);
            Registrar("🔁 Primeiro pedido da planilha " + onde + ": quem sempre repete e não tem WhatsApp → " +
                      string.Join("; ",
                          new[]
                          {
                              pintados.Count > 0 ? "pintei de azul: " + string.Join(", ", pintados) : "",
                              naFila.Count > 0
                                  ? "planilha aberta, pinto quando for liberada: " + string.Join(", ", naFila)
                                  : "",
                              falhas.Count > 0 ? "não consegui: " + string.Join(", ", falhas) : ""
                          }.Where(x => x.Length > 0)) + ".");
            AvisarResponsavel("🔁 Planilha " + onde +
                              ": pintei de azul quem sempre repete e não tem WhatsApp" +
                              (pintados.Count + naFila.Count > 0
                                  ? ": " + string.Join(", ", pintados.Concat(naFila))
                                  : "") +
                              (naFila.Count > 0 ? " (alguns quando o Excel for fechado)" : "") +
                              (falhas.Count > 0 ? "\n⚠️ Não consegui: " + string.Join(", ", falhas) : ""));
        }
        catch (Exception e) { Falha("pintar quem sempre repete e não tem WhatsApp", e); }
        finally { SalvarDia(); }
    }

    // A troca mexe só no que veio; o resto da linha fica e o responsável é avisado.
    private void AvisarRestoMantido(int cliente, string apelido, DateTime entrega, Lancamento l)
    {
        // An empty Resto means the whole line was replaced, so there is nothing to warn about.
        if (l.Resto.Length == 0) return;
        AvisarResponsavel($"ℹ️ {apelido} mandou só " +
                          $"{string.Join(", ", l.Descricao.Select(x => x.Replace(MarcaAcima, "")))} para {DiaLongo(entrega)}. " +
                          $"Como {l.Resto}, troquei só isso na planilha e mantive o resto da linha. " +
                          $"Se era só isso, apague o resto. (#{cliente})");
    }

    /// <summary>
    /// Decomposes to FormD and drops the combining marks, so "última" becomes "ultima"; the keyword
    /// checks below only hold because of this.
    /// </summary>
    private static string SemAcento(string t) =>
        new string((t ?? "").Normalize(NormalizationForm.FormD)
            .Where(ch => System.Globalization.CharUnicodeInfo.GetUnicodeCategory(ch) !=
                         System.Globalization.UnicodeCategory.NonSpacingMark).ToArray())
            .ToLowerInvariant().Trim();

    internal static DateTime? DiaParaRepetir(string referencia, DateTime entrega, DateTime hoje, IEnumerable<DateTime> dias, out string quando)
    {
        // Dates are reduced to days, deduplicated and sorted, so the helpers below may take first
        // or last by position.
        List<DateTime> lista = dias.Select(d => d.Date).Distinct().OrderBy(d => d).ToList();
        DateTime? UltimoAte(DateTime a) => lista.Where(d => d <= a).Select(d => (DateTime?)d).LastOrDefault();
        DateTime? VoltandoAte(DateTime a0, int m)
        {
            // Keeps the last m+1 days up to a0 and returns the oldest of them. With days 1, 3, 8
            // and 10, a0 = 10 and m = 1 give day 8; with m = 0 it is the latest day up to a0.
            List<DateTime> p = lista.Where(d => d <= a0).TakeLast(m + 1).ToList();
            return p.Count == 0 ? (DateTime?)null : p[0];
        }
        // Measured against today rather than the delivery, so an order already recorded for a
        // future date is never picked as the last one.
        DateTime? UltimoDoHistorico() => lista.Where(d => d <= hoje).Select(d => (DateTime?)d).LastOrDefault();

        string t = SemAcento(referencia);
        if (DateTime.TryParseExact(t, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out DateTime fixo))
        {
            quando = $"o pedido do dia {fixo:dd/MM}";
            return UltimoAte(fixo);
        }
        // Must come before "ontem", because "anteontem" contains "ontem".
        if (t.Contains("anteontem")) { quando = "o pedido de anteontem"; return UltimoAte(hoje.AddDays(-2)); }
        if (t.Contains("ontem")) { quando = "o pedido de ontem"; return UltimoAte(hoje.AddDays(-1)); }
        if (t.Contains("hoje")) { quando = "o pedido de hoje"; return UltimoAte(hoje); }
        // "retrasada" is tested before "semana", since "semana retrasada" contains both.
        if (t.Contains("retrasada")) { quando = "o pedido de duas semanas atrás"; return VoltandoAte(entrega.AddDays(-14), 1); }
        if (t.Contains("semana")) { quando = "o pedido da semana passada"; return VoltandoAte(entrega.AddDays(-7), 1); }
        if (t.Contains("ultim")) { quando = "o último pedido"; return UltimoDoHistorico(); }
        quando = "um pedido anterior";
        // With no recognised word it takes the last day up to a week before the delivery, and only
        // if there is none, the last day in the history.
        DateTime? na = VoltandoAte(entrega.AddDays(-7), 0);
        return na ?? UltimoDoHistorico();
    }

    // Kept out of the build: RodadaGestor.LancarOrdens.cs holds the fuller RepetirPedido; this one calls members
    // that exist nowhere in the code.
#if false
    private async Task<bool> RepetirPedido(ClienteRodada c, RodadaItem it, Entendimento e, string chat, string textoNovo)
    {
        Registrar($"🔁 {c.Apelido} pediu \"{Resumo1(textoNovo)}\" → {ReferenciaHistorico(e.Repetir)}.");
        // Started without await; it runs apart and any failure in it never reaches this method.
        Task.Run(() => AutoCalibrar(5));
        BrinoNor.FenbeRo.PedidoRepetido? achado =
            await Task.Run(() => BrinoNor.FenbeRo.PedidoServico.AchouRepetido(c.Codigo, e.Repetir));
        if (achado == null)
            return NaoRepetiu(c, it, chat, textoNovo, "não achei esse pedido na planilha", null);
        // The cast assumes AchouRepetido always fills Data on a found order; a null there throws
        // here.
        string data = ((DateTime)achado.Data).ToString("yyyy-MM-dd");
        string caminho = BrinoNor.FenbeRo.PedidoServico.LocalizarDiaLancamento(c.Codigo, data) ?? "";
        if (caminho.Length == 0) ArduinoAlerta.AbrirSeEstiver(data);
        Dia.RecebiOrigens[DateTime.Now.ToString("HH:mm:ss") + " copiando o pedido de " +
                         ((DateTime)achado.Data).ToString("dd/MM") + " de " + c.Apelido + " (#" + c.Codigo + ").txt"] =
            c.Codigo + " " + data;
        List<string> linhas = await Task.Run(() => BrinoNor.FenbeRo.PedidoServico.Montar(0, achado.Itens));
        OrdemData n = await Task.Run(() => BrinoNor.FenbeRo.PedidoServico.MonteOrdemData(c.Codigo, c.Apelido, linhas, data));
        // Items that did not fit are saved and cleared, then added back after the price check, so
        // VigentesEm only sees what entered.
        List<string> nao = n.NaoEntraram;
        n.NaoEntraram = new List<string>();
        if (n.Ameacas.Count > 0)
            return NaoRepetiu(c, it, chat, textoNovo, "não tenho preço de " + string.Join(", ", n.Ameacas), null);
        // caminho goes by ref, so it may be changed to the file where the current prices were
        // found, and that path is what gets recorded.
        List<string> vigentes = await Task.Run(() => BrinoNor.FenbeRo.PedidoServico.VigentesEm(c.Codigo, ref caminho, n));
        vigentes = vigentes.Concat(nao).ToList();
        if (vigentes.Count == 0)
            return NaoRepetiu(c, it, chat, textoNovo, "o preço que ele usava no pedido de " +
                                                     ((DateTime)achado.Data).ToString("dd/MM") + " já não vale hoje", null);
        DateTime hoje = BrinoNor.FenbeRo.PedidoServico.DataDoPedido();
        // RecebiEm is set to now here, so the check below depends only on AgradeceuEm: the thanks
        // goes out once per item.
        it.LancouEm = it.RecebiEm = it.RespostaTs = Agora();
        it.Destino = flagVenda ? "vitrine" : "planilha anterior"; it.Caminho = caminho; it.Aba = ""; it.Resposta = "ENTROU";
        it.Entrega = hoje.ToString("yyyy-MM-dd"); it.Oc = FormOc.LerOc(caminho);
        it.Codigos.Clear(); it.Codigos.AddRange(n.Codigos);
        it.Nomes.Clear(); it.Nomes.AddRange(n.Nomes);
        List<string> descr = Lista(vigentes);
        it.Lancados.AddRange(descr);
        Registrar($"🔁 Lancei de novo o pedido de {((DateTime)achado.Data):dd/MM} de {c.Apelido}: {Lista(vigentes)}.");
        PessoasJaAvisadas.AdicionarMaisLoja(c.Codigo, achado.Itens);
        AvisarResponsavel($"🔁 {c.Apelido} mandou {c.Artigo} de sempre: repeti o pedido de " +
                          $"{((DateTime)achado.Data):dd/MM}. Lancei: {Lista(vigentes)}.");
        // Setting RecebiEm just above makes the first condition always false; only AgradeceuEm
        // decides whether a thanks is sent.
        if (it.RecebiEm == 0 || it.AgradeceuEm == 0)    // só a 1ª resposta pra essa mensagem
        {
            EnviarPara(chat, c.Apelido, Agradecimento(c.Apelido) + PedindoFotoNegociacoes(c.Apelido, c.Codigo), SoDigitos(c.Telefone ?? ""));
            it.RecebiEm = Agora();
            it.AgradeceuEm = Agora();
        }
        return true;
    }
#endif

    private bool NaoRepetiu(ClienteRodada c, RodadaItem it, string chat, string textoNovo, string motivo, string msgCliente)
    {
        it.UltimaAcao = "Pediu para repetir um pedido — não entrei sozinho (" + motivo + "), confira";
        Registrar($"{c.Apelido} pediu \"{Resumo1(textoNovo)}\" → não repeti sozinho ({motivo}).");
        // The customer gets a reply and the managers an alert only the first time for this item;
        // later failures are only written to the log.
        if (it.RecebiEm == 0)
        {
            // RecebiEm is set only when sending returned something, so a failed send will try
            // again on the next message.
            if (EnviarPara(chat, c.Apelido, msgCliente ?? "Recebi o seu pedido ✅ Vou conferir e já te confirmo.") != null)
                it.RecebiEm = Agora();
            AvisarResponsavel($"⚠️ {c.Apelido} pediu para repetir um pedido e eu não consegui lançar sozinha: {motivo}.\n" +
                              "Confira na tela de pedidos.");
        }
        return false;
    }

    // Um PEDIDO sem itens nem ajustes, curto e sem números, que só pede "o mesmo de ontem"
    // vira REPETIR, com a referência de quando.
    private static Entendimento RepeticaoNoTexto(Entendimento e, string texto)
    {
        // Anything already carrying items or adjustments is a real order and is never turned into
        // a repeat.
        if (e.Tipo != "PEDIDO" || e.Ajustes.Count > 0 || (e.Pedidos?.Count ?? 0) > 0) return null;
        // Numbers or long text suggest quantities or new items, so those messages stay as orders.
        if ((texto ?? "").Length > 160 || (texto ?? "").Any(char.IsDigit)) return null;
        string t = SemAcento(texto);
        if (!RxRepetir.IsMatch(t)) return null;
        // "anteontem" is tested before "ontem" because it contains it; an empty reference falls to
        // the default rule in DiaParaRepetir.
        string r = t.Contains("anteontem") ? "anteontem"
            : t.Contains("ontem") ? "ontem"
            : t.Contains("retrasada") ? "semana_retrasada"
            : t.Contains("semana") ? "semana_passada"
            : t.Contains("hoje") ? "hoje"
            : t.Contains("ultim") ? "ultimo" : "";
        // A with-expression copies the record, so the Entendimento passed in is left unchanged.
        return e with { Tipo = "REPETIR", Repetir = r };
    }

    // Kept out of the build: RodadaGestor.Reprocessar.cs holds the fuller ReprocessarDesde; this one calls members
    // that exist nowhere in the code.
#if false
    public async Task<(bool ok, string msg)> ReprocessarDesde(DateTime desde)
    {
        string esp = "";
        await host.Cache.CarregarAsync(esp);
        await host.CarregarChatsAsync();

        List<string> ids = host.Cache.MensagensRecentes(desde)
            .Where(k => host.Cache.Mensagens.TryGetValue(k, out MensagemCache m) &&
                        (m.Sou || m.Remetente == host.MeuNumero)).ToList();
        // When replaying from today, it carries on even without shop messages, so customer
        // messages are still read again.
        bool hojeEle = desde.Date == DateTime.Today;
        if (ids.Count == 0 && !hojeEle)
            return (false, $"Não achei mensagens da loja depois de {desde:HH:mm}.");

        long ts = new DateTimeOffset(desde).ToUnixTimeSeconds();
        // Must run before the lines below, which rebuild the day and sync on top of the state it
        // rolls back.
        EsquecerDesde(ts, desde, new HashSet<string>(ids));
        // Calcula quem reentrou antes da pesquisa: sai "+novos" por si só quando
        // um cliente sumiu e voltou.
        int mais = NovosDesdeUltimoLote();
        // Reprocessar pode levar vários minutos (leituras do Gemini): avisa o andamento.
        avisarAndamento?.Invoke($"🔄 Reentendendo o dia desde {desde:HH:mm} "
            + $"({ids.Count} mensagens +{mais} novos) — pode levar alguns minutos…");
        // Tudo que reentra vira o novo padrão: a próxima vez que alguém falar, é em
        // cima do dia refeito, sem repetir metade do que já foi resolvido.
        ReconstruirPorHistorico(desde);
        // Reentendimento refaz as mensagens e as correções: a auditoria que guardou
        // o raciocínio e o que valeu está obsoleta.
        AnotarPorBaixo("🔄 Correção pela ferramenta — o raciocínio das decisões acima neste lote foi refeito");
        // The audit is cleared only after the note above has been added to it.
        LimparAuditoriaDesde(desde);
        // Raises the message limit to at least 2000, or double the replayed shop messages, so the
        // sync does not stop before the cut.
        int qtd = await SincronizarAsync(esp, true, maxMensagens: Math.Max(2000, ids.Count * 2));
        avisarAndamento?.Invoke("✅ Varredura pronta — " + await PerguntasDoDiaAsync());
        return (true, $"Refiz o dia desde {desde:HH:mm}: reentreguei {qtd} mensagens ao raciocínio (+{mais} novos).");
    }
#endif

    // Volta o dia para antes de `desde`: o que chegou depois é lido de novo.
    private void EsquecerDesde(long ts, DateTime desde, HashSet<string> ids)
    {
        // One second before the cut, so messages arriving exactly at desde count as unseen.
        long voltar = ts - 1;
        foreach (string k in Dia.Visto.Keys.ToList())
            Dia.Visto[k] = Math.Min(Dia.Visto[k], voltar);
        foreach (string id in host.Cache.Conversas.Keys)
            if (!Dia.Visto.ContainsKey(id)) Dia.Visto[id] = voltar;
        Dia.RelayTs = Math.Min(Dia.RelayTs, voltar);
        foreach (int c in Dia.Itens.Keys.ToList())
        {
            RodadaItem it = Dia.Itens[c];
            if (it.RespostaTs >= ts || it.LancouEm >= ts || it.AgradeceuEm >= ts
                || it.RecebiEm >= ts || it.EscalouEm >= ts)
            {
                if (it.RespostaTs >= ts) it.RespostaTs = voltar;
                // Lançado antes do desde NÃO regride: senão a próxima mensagem
                // tratava como primeiro pedido e sobrescrevia linha e preço.
                if (it.LancouEm >= ts)
                {
                    // Only a launch at or after the cut is undone; earlier launches keep line and
                    // price.
                    it.LancouEm = 0;
                    it.Destino = ""; it.Caminho = ""; it.Aba = ""; it.Entrega = ""; it.Oc = "";
                    it.Lancados.Clear();
                    // The thanks is only reset together with the launch it belonged to, so a
                    // customer is not thanked twice for the same order.
                    if (it.AgradeceuEm >= ts) it.AgradeceuEm = 0;
                }
                if (it.RecebiEm >= ts) it.RecebiEm = 0;
                // A clear after the cut is undone only when no launch survives.
                if (it.LimpouEm >= ts && it.LancouEm == 0) it.LimpouEm = 0;
                if (it.EscalouEm >= ts) { it.AguardaResponsavel = false; it.EscalouEm = 0; }
                it.UltimaAcao = "";
                // Set after the resets above, so a launch from before the cut keeps "ENTROU".
                it.Resposta = it.LancouEm > 0 ? "ENTROU" : "";
            }
            // Nada real desse dia: o item sai.
            if (it.PediuEm == 0 && it.LancouEm == 0 && it.Lancados.Count == 0 && it.LimpouEm == 0
                && it.Resposta.Length == 0 && !it.AguardaResponsavel)
                Dia.Itens.Remove(c);
        }
        Dia.MidiasFeitas.RemoveWhere(ids.Contains);
        Dia.RespostasDeLoja.RemoveWhere(ids.Contains);
        // Doubts with no origin time are judged by when they were asked.
        Dia.Duvidas.RemoveAll(d => d.OrigemTs >= ts ||
                                   (d.OrigemTs == 0 && d.PerguntouEm >= ts));
        Dia.PerguntasAba.RemoveAll(p => ids.Contains(p.MsgId));
        // O registro começa por HH:mm: sai o que é do desde em diante.
        string hora = desde.ToString("HH:mm");
        // Lines are compared by their "HH:mm" prefix as text, which orders the same as the time
        // only within a single day.
        Dia.Registro.RemoveAll(l => l.Length >= 5 && l[2] == ':' &&
                                    string.CompareOrdinal(l[..5], hora) >= 0);
        PodarDuvidasDesde(desde);
        foreach (string id in ids)
        {
            midiasLidas.Remove(id);
            midiasForaDoTexto.Remove(id);
            legendasResp.Remove(id);
            abasDaMidia.Remove(id);
        }
        // O corte zera os pendentes em memória — o reentendimento atende tudo.
        esperas.Clear();
        nomesSoltos.Clear();
        duvidasItemFeitas.Clear();
        tentativas.Clear();
        avisados.Clear();
        pausaIaAte = DateTime.MinValue;
        SalvarDia();
    }

    // As dúvidas guardadas (em memória e no arquivo) do desde em diante também saem.
    private void PodarDuvidasDesde(DateTime desde)
    {
        lock (travaDuvidas)
        {
            // Inside the lock, so the memory list and the file are trimmed together with no other
            // writer in between.
            duvidasGuardadas.RemoveAll(x => x.Item1 >= desde);
            try
            {
                if (!File.Exists(ArqDuvidas)) return;
                var manter = new List<string>();
                foreach (string l in File.ReadAllLines(ArqDuvidas))
                {
                    // Lines whose date cannot be read are kept, just like lines from before the
                    // cut.
                    if (l.Length <= 16 || !DateTime.TryParseExact(l[..16], "yyyy-MM-dd HH:mm",
                            System.Globalization.CultureInfo.InvariantCulture,
                            System.Globalization.DateTimeStyles.None, out DateTime ts) || ts < desde)
                        manter.Add(l);
                }
                File.WriteAllLines(ArqDuvidas, manter);
            }
            catch { }
        }
    }

    // Número com o 55 na frente; curto demais vira vazio, longo demais segue como veio.
    private static string Numero55(string bruto)
    {
        // Leading zeros are taken off, so "011..." counts as area code plus number.
        string dig = PedidoServico.SoDigitos(bruto ?? "").TrimStart('0');
        if (dig.Length < 10) return "";
        // More than 11 digits is assumed to carry a country code already and is returned without
        // the 55.
        if (dig.Length > 11) return dig;
        // Ten or eleven digits, area code plus number: "11987654321" becomes "5511987654321".
        return "55" + dig;
    }

    // A lista de responsáveis vem da configuração; sem ela, o número principal e os
    // outros números (separados por ; , / ou quebra de linha).
    internal List<PessoaResponsavel> Pessoas()
    {
        // When configured people exist, the loose numbers below are ignored completely.
        if (Config.Pessoas is { Count: > 0 })
            return Config.Pessoas.Where(p => Numero55(p.Numero).Length > 0).ToList();

        List<string> brutos = new()
            { Config.NumeroResponsavel ?? "" };
        brutos.AddRange(System.Text.RegularExpressions.Regex.Split(Config.OutrosResponsaveis ?? "", "[;,/\\n]+"));
        var lista = new List<PessoaResponsavel>();
        foreach (string b in brutos)
        {
            string n = Numero55(b);
            if (n.Length == 0) continue;
            // Duplicates are found by the last 8 digits, so the same phone written with or without
            // area code counts once.
            if (lista.Any(x => Numero55(x.Numero)[^8..] == n[^8..])) continue;
            // Saved without the 55; the first number that passes is named "Principal".
            lista.Add(new PessoaResponsavel { Nome = lista.Count == 0 ? "Principal" : "", Numero = n[2..] });
        }
        return lista;
    }

    private PessoaResponsavel PessoaDoChat(string chatId)
    {
        string digitos = DigitosDoChat(chatId);
        Conversas conversa = ConversaDoChat(chatId);
        foreach (PessoaResponsavel p in Pessoas())
        {
            string n = Numero55(p.Numero);
            // The chat id is checked first, then the saved number of a non-group conversation;
            // group chats never match a manager.
            if (digitos.Length >= 8 && TelefoneBr.Igual(digitos, n)
                || conversa != null && !conversa.EhGrupo && TelefoneBr.Igual(conversa.Numero, n))
                return p;
        }
        return null;
    }

    private List<string> NumerosResponsaveis(Func<PessoaResponsavel, bool> quem = null)
    {
        var r = new List<string>();
        foreach (PessoaResponsavel p in Pessoas())
        {
            if (quem != null && !quem(p)) continue;
            string n = Numero55(p.Numero);
            // A number already present, by its last 8 digits, is skipped, so each phone gets at
            // most one alert.
            if (n.Length == 0 || r.Any(x => x[^8..] == n[^8..])) continue;
            r.Add(n);
        }
        return r;
    }

    // O número é o do próprio aparelho conectado.
    private bool NumeroProprio(string d) => host.MeuNumero.Length >= 8 && d.EndsWith(host.MeuNumero[^8..]);

    private List<(string chatId, bool proprio)> ChatsDosResponsaveis(Func<PessoaResponsavel, bool> quem = null) =>
        NumerosResponsaveis(quem)
            .Select(d =>
            {
                string chat = host.Cache.Conversas.Values
                                  .FirstOrDefault(v => !v.EhGrupo && TelefoneBr.Igual(v.Numero, d))
                                  ?.Id ?? d + "@s.whatsapp.net";
                return (chat, NumeroProprio(d));
            }).ToList();

    // Mesma filtragem, mas só com as conversas que já existem no cache; número sem
    // conversa fica de fora.
    private List<(Conversas chat, bool proprio)> ConversasDosResponsaveis(
        Func<PessoaResponsavel, bool> quem = null)
    {
        var r = new List<(Conversas, bool)>();
        foreach (string d in NumerosResponsaveis(quem))
        {
            Conversas cv = host.Cache.Conversas.Values
                .FirstOrDefault(v => !v.EhGrupo && TelefoneBr.Igual(v.Numero, d));
            // Two numbers pointing to the same conversation give it only once.
            if (cv == null || r.Any(x => x.Item1.Id == cv.Id)) continue;
            r.Add((cv, NumeroProprio(d)));
        }
        return r;
    }

    // O número é de algum responsável do cadastro.
    private bool EhNumeroDeResponsavel(string numero)
    {
        string dig = PedidoServico.SoDigitos(numero ?? "");
        return dig.Length >= 8 && NumerosResponsaveis().Any(d => TelefoneBr.Igual(dig, d));
    }

    // Linhas que o próprio programa manda: começam por um dos ícones de aviso.
    private static bool EhAvisoDoPrograma(string t) =>
        System.Text.RegularExpressions.Regex.IsMatch(t ?? "",
            @"^\s*(❓|⚠️|ℹ️|✅|🧪|⏰|🔒|🔐|🔓|❌|⛔|⌛|🔄|🔁|➕|🧾|💰|🧠|🤔|📝|🔎)");

    // ts = quando a mensagem chegou; sem ts, agora.
    private static DateTime HoraDaMensagem(long ts) =>
        ts <= 0 ? DateTime.Now : DateTimeOffset.FromUnixTimeSeconds(ts).LocalDateTime;

    private bool DepoisDoPrazo(DateTime entrega, long ts)
    {
        // Só segura quando há um responsável para aprovar: entrega para hoje ou amanhã que
        // chega depois da hora limite do dia da semana da mensagem.
        if (!Config.ConfirmarForaDoPrazo || aprovandoPrazo || !ChatDoResponsavel().HasValue) return false;
        DateTime hora = HoraDaMensagem(ts);
        TimeSpan limite = Hora(Config.LimiteDe(hora.DayOfWeek));
        // A limit of zero means that weekday has no limit.
        if (limite == TimeSpan.Zero) return false;
        // Only deliveries for the day of the message or the next day are held; later dates pass
        // however late the message is.
        if (entrega.Date >= hora.Date && entrega.Date <= hora.Date.AddDays(1))
            return hora.TimeOfDay > limite;
        return false;
    }

    // O pedido fora do prazo vai para a caixa de aprovação com o que seria lançado.
    // True quando o pedido ficou segurado e não vai para a planilha agora.
    private bool SegurarTextoForaDoPrazo(ClienteRodada c, RodadaItem it, Entendimento e,
        string chat, string texto, long ultimo)
    {
        // Removals alone are never held, only messages that add or set items, or that bring
        // orders.
        bool pedido = c.Codigo != 0
            && e.Tipo is "PEDIDO" or "ACRESCENTAR"
            && (e.Ajustes.Any(a => a.Acao is "add" or "definir") || (e.Pedidos?.Count ?? 0) > 0);
        if (!pedido) return false;
        // The delivery date comes from what the text says first, then from the first order's date,
        // and finally from the item's launch day or the current order date.
        DateTime entrega = DataDita(e.Data, texto).Data
            ?? ((e.Pedidos?.Count ?? 0) > 0 ? LeitorMidia.LerData(e.Pedidos[0].Data, DateTime.Today) : null)
            ?? (it.LancouEm > 0 ? DiaDoItem(it) : PedidoServico.DataDoPedido());
        if (!DepoisDoPrazo(entrega, ultimo)) return false;
        List<string> itens = (e.Pedidos?.Count ?? 0) > 0
            ? e.Pedidos.SelectMany(p => p.Itens.Select(x =>
                (p.Cliente.Length > 0 ? "(" + p.Cliente + ") " : "") + x)).ToList()
            : e.Ajustes.Select(a => (a.Acao == "add" ? "" : a.Acao + " ") + a.Texto).ToList();
        var pend = new PedidoForaDoPrazo
        {
            Cliente = c.Codigo, Apelido = c.Apelido,
            Chave = c.Chaves.FirstOrDefault() ?? "",
            Chat = chat, Entrega = entrega.ToString("yyyy-MM-dd"),
            Texto = texto, Tipo = e.Tipo, Data = e.Data,
            Ajustes = e.Ajustes.Select(a => new[] { a.Acao, a.Texto }).ToList(),
            Pedidos = e.Pedidos,
            Origem = it.LancouEm > 0 && DiaDoItem(it).Date == entrega.Date ? "um acréscimo" : "um pedido",
            Msg = ultimo
        };
        Segurar(pend, itens, it, ultimo);
        return true;
    }

    // Uma pendência por ordem tardia, cada uma com as suas linhas.
    private void SegurarOrdensForaDoPrazo(List<Ordem> tarde, ClienteRodada remetente, RodadaItem itRem,
        string chat, string origem, long ultimo)
    {
        foreach (Ordem o in tarde)
        {
            var pend = new PedidoForaDoPrazo
            {
                Cliente = o.Cliente, Apelido = o.Apelido.Length > 0 ? o.Apelido : o.Nome,
                Chave = remetente.Chaves.FirstOrDefault() ?? "", Chat = chat,
                Entrega = o.Entrega.ToString("yyyy-MM-dd"), Midia = true,
                Linhas = o.Linhas, Oc = o.Oc, Origem = origem, Msg = ultimo,
                RemCodigo = remetente.Codigo, RemApelido = remetente.Apelido,
                Texto = string.Join("\n", o.Linhas)
            };
            Segurar(pend, o.Linhas, ItemDe(o.Cliente, true), ultimo);
        }
        // Max keeps the answer time from going backwards when an older batch is handled after a
        // newer one.
        itRem.RespostaTs = Math.Max(itRem.RespostaTs, ultimo);
    }
}
