/*
 * Handles customer spreadsheets and order history for the WhatsApp side. It finds a customer name
 * sent just before a spreadsheet, escalates spreadsheets whose tabs could not be chosen, shows the
 * manager a customer's spreadsheet lines for a day, reorders customers in the app by a range of
 * sales, and loads a 91-day order history from MySQL. Dates come from DiaCitado and
 * DiasCitadosOuNada, which fall back to the order date or the default sale day. The history is
 * state shared under travaHistorico: HistoricoDosPedidosPronto starts a background load only when
 * none is running and waits a bounded time, and CarregarHistorico either publishes the result or
 * sets a pause after a failure.
 */
using BrinoNor.Conf;
using BrinoNor.FenbeRo;
using BrinoNor.Properties;
using MySqlConnector;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace BrinoNor.WhatsApp;

internal sealed partial class RodadaGestor
{
    // Nome do cliente mandado logo antes da planilha (até 1 minuto antes), por quem não é a loja.
    private string AcharNomeAntesDaPlanilha(string chat, Mensagens planilha)
    {
        Conversas conversa = ConversaDoChat(chat);
        if (conversa == null)
            return "";

        // Takes the newest incoming text within 60 timestamp units up to the spreadsheet, counting
        // both ends. For example, a spreadsheet at 1000 accepts texts stamped from 940 to 1000.
        // Ids starting with "local-" and ids already in Dia.RespostasDeLoja are skipped.
        Mensagens nome = conversa.Mensagens
            .Where(x => !x.Minha
                        && x.Tipo == TipoMensagem.Texto
                        && !x.Id.StartsWith("local-")
                        && !Dia.RespostasDeLoja.Contains(x.Id)
                        && x.Timestamp >= planilha.Timestamp - 60L
                        && x.Timestamp <= planilha.Timestamp
                        && EhNomeDeCliente(x.Mensagem))
            .OrderByDescending(x => x.Timestamp)
            .FirstOrDefault();
        if (nome == null)
            return "";

        // Adding the id to Dia.RespostasDeLoja means the filter above rejects this text later, so
        // the same message is never used as a name twice.
        Dia.RespostasDeLoja.Add(nome.Id);
        return nome.Mensagem.Trim();
    }

    /// <summary>
    /// Drops the pending tab question from both Dia.PerguntasAba and abasDaMidia so it is not asked
    /// again. If the manager sent the file, only the manager is told. Otherwise the manager is
    /// alerted, the log says whether anyone was reached, and the sender gets a short
    /// acknowledgement. The day is saved at the end.
    /// </summary>
    private void EscalarAbas(PerguntaAba p, string motivo)
    {
        Dia.PerguntasAba.Remove(p);
        abasDaMidia.Remove(p.MsgId);
        RodadaItem item = ItemDoRemetente(RemetenteDe(p.Chat, p.Remetente, p.Quem));

        if (p.DoResponsavel)
        {
            EnviarPara(p.Chat, "Responsável", $"⚠\uFE0F Não li a planilha “{p.Arquivo}”: {motivo}. Lance pela tela de pedidos ou mande de novo.");
            Registrar($"Responsável: planilha \"{p.Arquivo}\" ficou de lado ({motivo}).");
        }
        else
        {
            bool avisou = AvisarResponsavel($"⚠\uFE0F {p.Quem} mandou a planilha “{p.Arquivo}” ({p.Abas.Count} abas: {string.Join(", ", p.Abas)}) e eu não consegui saber quais abas lançar: {motivo}.\nConfira no chat e lance na tela de pedidos.");
            Registrar($"{p.Quem}: planilha \"{p.Arquivo}\" com {p.Abas.Count} abas — não soube quais ler ({motivo}) → "
                      + (avisou ? "avisei o responsável." : "sem número de responsável, fica para você conferir."));
            // The flag is set only while LancouEm is 0, so a round item that already has an order
            // keeps its state.
            if (item.LancouEm == 0L)
                Definir(item, "PEDIDO", item.RespostaTs, $"Mandou planilha com {p.Abas.Count} abas — não soube quais ler, confira");
            EnviarPara(p.Chat, p.Quem, "Certo! Vou conferir e já te confirmo 🙏");
        }
        SalvarDia();
    }

    // Dia citado no texto (ou no comando interpretado); null quando o texto não cita dia nenhum.
    private static DateTime? DiaCitado(ComandoResp cmd, string texto)
    {
        DateTime hoje = DateTime.Today;
        // This check comes first, so when the text names no date at all the result is null even if
        // cmd.Data or the query fields hold one.
        if (!Regex.IsMatch(InterpretadorPedido.Norm(texto), "\\b\\d{1,2}/\\d{1,2}\\b|\\bdia \\d{1,2}\\b|\\b(hoje|ontem|amanha|domingo|segunda|terca|quarta|quinta|sexta|sabado)\\b"))
            return null;

        // Sources are tried in order: cmd.Data, then Consulta["data"], then Consulta["de"]. The
        // first one that resolves wins, and blank ones are skipped.
        foreach (string valor in new[] { cmd.Data, Txt(cmd.Consulta?["data"]), Txt(cmd.Consulta?["de"]) })
        {
            if (string.IsNullOrWhiteSpace(valor))
                continue;
            string n = InterpretadorPedido.Norm(valor).Trim();
            if (n == "hoje")
                return hoje;
            if (n == "ontem")
                return hoje.AddDays(-1);
            if (n == "amanha")
                return hoje.AddDays(1);
            DateTime? lida = LeitorMidia.LerData(valor, hoje);
            if (lida.HasValue)
                return lida.Value;
        }

        string norm = InterpretadorPedido.Norm(texto);
        // "ontem" is checked before "hoje", so a text with both gives yesterday. With "hoje", a
        // more specific day that LeitorMidia.DiaNoTexto finds in the text takes precedence over
        // today.
        if (Regex.IsMatch(norm, "\\bontem\\b"))
            return hoje.AddDays(-1);
        if (Regex.IsMatch(norm, "\\bhoje\\b"))
            return LeitorMidia.DiaNoTexto(texto, hoje) ?? hoje;
        return LeitorMidia.DiaNoTexto(texto, hoje);
    }

    internal static DateTime DiaPadraoDaVenda()
    {
        // Sales default to tomorrow when the ProximoDia setting is on, otherwise to today.
        return BrinoNor.Conf.Config.ConfvendaCompra.ProximoDia ? DateTime.Today.AddDays(1) : DateTime.Today;
    }

    private static string QtdP(double v)
    {
        // Up to three decimals, using Tela.PtBr for the separator. For example, 3 prints as "3"
        // and 2.5 keeps one decimal.
        return v.ToString("0.###", Tela.PtBr);
    }

    // Linhas da planilha na ordem das colunas; produto sem cadastro mostra o código.
    internal static List<string> LinhasDaPlanilha(DadosPlanilha d)
    {
        // Products with synonyms share a code, so each code keeps the name of the first entry in
        // its group.
        Dictionary<int, string> nomes = PedidoServico.CarregarProdutosComSinonimos()
            .GroupBy(p => p.Codigo)
            .ToDictionary(g => g.Key, g => g.First().Nome);
        List<int> ordem = d.Colunas.ToList();

        // Zero quantities are dropped. Codes missing from d.Colunas sort after all listed columns
        // and then by code. For example, Colunas [7,3] with Valores {3:2, 9:1, 7:1} gives the
        // order 7, 3, 9.
        return d.Valores
            .Where(kv => kv.Value != 0d)
            .OrderBy(kv =>
            {
                int pos = ordem.IndexOf(kv.Key);
                return pos < 0 ? int.MaxValue : pos;
            })
            .ThenBy(kv => kv.Key)
            .Select(kv => "• " + QtdP(kv.Value) + " " + nomes.GetValueOrDefault(kv.Key, "produto " + kv.Key))
            .ToList();
    }

    /// <summary>
    /// Returns the tabs that hold the customer, plus an error text that stays empty on success. In
    /// sale mode there is at most one entry, "venda", and a missing spreadsheet returns an empty
    /// list with no error, so the caller reports that the customer is absent. In day mode a missing
    /// file is an error. Any exception becomes error text, and tabs read before the failure stay in
    /// the list.
    /// </summary>
    internal static (List<(string aba, List<string> linhas)> abas, string erro) ConteudoDoCliente(int cod, DateTime dia)
    {
        var abas = new List<(string aba, List<string> linhas)>();
        try
        {
            if (PedidoServico.ModoVenda)
            {
                var planilha = PedidoServico.LocalizarPlanilhaDoCliente(cod, dia);
                if (!planilha.HasValue)
                    return (abas, "");
                DadosPlanilha dados = PedidoServico.Ler(planilha.Value.Item1, planilha.Value.Item2, cod);
                abas.Add(("venda", LinhasDaPlanilha(dados)));
                return (abas, "");
            }

            string caminho = PedidoServico.CaminhoPlanilhaDoDia(dia);
            if (!PedidoServico.PlanilhaExiste(caminho))
                return (abas, $"Não achei a planilha de {PedidoServico.NomeDia(dia)} ({PedidoServico.NomePlanilha(caminho)}).");

            foreach (string aba in PedidoServico.Abas(caminho))
            {
                DadosPlanilha dados = PedidoServico.Ler(caminho, aba, cod);
                if (dados.ClienteEncontrado)
                    abas.Add((aba, LinhasDaPlanilha(dados)));
            }
            return (abas, "");
        }
        catch (Exception ex)
        {
            return (abas, "Não consegui abrir a planilha: " + ex.Message);
        }
    }

    private bool PlanilhaResp(Conversas cv, ComandoResp cmd, string texto)
    {
        string chat = cv.Id;
        int cod = ClienteDoResponsavel(cmd.Cliente, texto, chat);
        // A zero code ends the command as handled, and nothing is sent from here.
        if (cod == 0)
            return true;
        string nome = NomeDoCliente(cod);

        DateTime? citado = DiaCitado(cmd, texto);
        if (!citado.HasValue)
        {
            int? semana = DiasCitadosOuNada(cmd.Consulta, texto);
            if (semana.HasValue)
                citado = DateTime.Today.AddDays((semana.Value - (int)DateTime.Today.DayOfWeek + 7) % 7);
        }
        DateTime dia = citado ?? PedidoServico.DataDoPedido();

        var (abas, erro) = ConteudoDoCliente(cod, dia);
        string nomeDia = PedidoServico.NomeDia(dia);
        string quando = $"{nomeDia} ({dia:dd/MM})";

        string resposta;
        if (erro.Length > 0)
        {
            resposta = "⚠\uFE0F " + erro;
        }
        else if (abas.Count == 0)
        {
            resposta = $"📋 {nome} (#{cod}) não está na planilha de {quando}.";
        }
        else
        {
            var sb = new StringBuilder();
            sb.Append(PedidoServico.ModoVenda
                ? $"📋 Venda de {nome} (#{cod}) em {dia:dd/MM}:"
                : $"📋 Planilha de {quando} — {nome} (#{cod}):");
            foreach (var (aba, linhas) in abas)
            {
                // Tab headers are shown in day mode, and in sale mode only when there is more than
                // one entry.
                if (abas.Count > 1 || !PedidoServico.ModoVenda)
                    sb.Append($"\n*Aba {aba}*");
                // A tab where the customer was found but every quantity is zero shows the
                // empty-line note instead of items.
                sb.Append(linhas.Count == 0 ? "\n(linha vazia — sem pedido)" : "\n" + string.Join("\n", linhas));
            }
            resposta = sb.ToString();
        }

        EnviarPara(chat, "Responsável", resposta);
        Registrar($"Responsável pediu a planilha de {quando} de {nome}: "
                  + (abas.Count != 0 ? $"{abas.Sum(a => a.linhas.Count)} item(ns)" : "não estava")
                  + ".");
        return true;
    }

    // Dia da semana citado (0 = domingo … 6 = sábado); null quando não há nenhum.
    private static int? DiasCitadosOuNada(JObject o, string texto)
    {
        var textos = new List<string>();
        if (o?["dias"] is JArray dias)
            textos.AddRange(dias.Select(Txt));
        textos.Add(texto);

        foreach (string t in textos)
        {
            Match m = Regex.Match(InterpretadorPedido.Norm(t), "\\b(domingo|segunda|terca|quarta|quinta|sexta|sabado|dom|seg|ter|qua|qui|sex|sab)\\b");
            if (!m.Success)
                continue;
            return m.Value.Substring(0, 3) switch
            {
                "dom" => 0,
                "seg" => 1,
                "ter" => 2,
                "qua" => 3,
                "qui" => 4,
                "sex" => 5,
                "sab" => 6,
                _ => null
            };
        }
        return null;
    }

    private bool AcertarOrdemResp(Conversas cv, ComandoResp cmd, string texto)
    {
        string chat = cv.Id;
        List<DateTime> datas = ReferenciasDeNota(texto).Item2;
        // Two or more dates in the text give a min–max range. Otherwise a single day is used, from
        // the text or, failing that, the default sale day.
        DateTime de = datas.Count >= 2 ? datas.Min() : DiaCitado(cmd, texto) ?? DiaPadraoDaVenda();
        DateTime ate = datas.Count >= 2 ? datas.Max() : de;

        // Days is a whole-day difference. For example, the 10th to the 13th (3) passes, while the
        // 10th to the 14th is refused.
        if ((ate - de).Days > 3)
        {
            EnviarPara(chat, "Responsável", "🤔 Intervalo de dias muito grande para acertar a ordem (no máximo 3 dias). Ex.: \"acerta a ordem dos clientes no app de amanhã\".");
            return true;
        }

        DataTable vendas = MySql.ReadMySql(
            "select vendasPed.Codigo, clientes.codigo cli, clientes.apelido ape from vendasPed join clientes on vendasPed.IdCliente = clientes.codigo"
            + $" where DATE(vendasPed.DataVenda) between '{de:yyyy-MM-dd}' and '{ate:yyyy-MM-dd}' and vendasPed.cancelado = false"
            + " order by vendasPed.Ordem, vendasPed.Codigo", 0);
        // No columns means the read failed, which is handled apart from a successful read that
        // returns no rows.
        if (vendas.Columns.Count == 0)
        {
            EnviarPara(chat, "Responsável", "⚠\uFE0F Não consegui ler as vendas agora (erro no banco). Não mudei nada.");
            return true;
        }

        string periodo = de == ate ? $"{de:dd/MM}" : $"{de:dd/MM} a {ate:dd/MM}";
        if (vendas.Rows.Count == 0)
        {
            EnviarPara(chat, "Responsável", "🤔 Não há vendas em " + periodo + ": não mudei a ordem dos clientes no app.");
            return true;
        }

        // Every customer's ordem is reset to 0, then each sale row sets 1..n in the query's order,
        // all sent as one transaction. A customer with several sales ends at its last position
        // because later updates overwrite earlier ones. For example, sales A, B, A leave A=3 and
        // B=2, yet the reply lists three names.
        var sql = new StringBuilder("update clientes set ordem = 0;");
        var apelidos = new List<string>();
        for (int i = 0; i < vendas.Rows.Count; i++)
        {
            int cli = Convert.ToInt32(vendas.Rows[i]["cli"]);
            sql.Append($"update clientes set ordem = {i + 1} where codigo = {cli};");
            apelidos.Add((Convert.ToString(vendas.Rows[i]["ape"]) ?? "").Trim());
        }

        if (!MySql.WriteMySqlTransaction(new List<string> { sql.ToString() }, 0))
        {
            EnviarPara(chat, "Responsável", "⚠\uFE0F O banco não aceitou. A ordem dos clientes no app continua como estava.");
            return true;
        }

        // The reply lists at most MaxLinhasNoTexto names and then says how many were left out.
        EnviarPara(chat, "Responsável",
            $"✅ Ordem dos clientes no app acertada com as vendas de {periodo} ({apelidos.Count} venda(s)):\n"
            + string.Join("\n", apelidos.Take(MaxLinhasNoTexto).Select((n, i) => $"{i + 1}. {n}"))
            + (apelidos.Count > MaxLinhasNoTexto ? $"\n… e mais {apelidos.Count - MaxLinhasNoTexto}" : ""));
        Registrar($"Responsável mandou acertar a ordem dos clientes no app (vendas de {periodo}, {apelidos.Count} venda(s)).");
        return true;
    }

    /// <summary>
    /// Throws when there is no connection, and CarregarHistorico catches it. All three queries
    /// share one connection: non-cancelled orders since the cutoff, distinct order/product pairs
    /// with positive quantity, and every product description. Rows with null key columns are
    /// skipped. A repeated product code keeps its last description.
    /// </summary>
    private static HistoricoDosPedidos LerHistoricoDoBanco(DateTime agora)
    {
        if (!MySql.Conexão)
            throw new InvalidOperationException("sem conexão com o banco");

        // The cutoff is 91 days before the date part of agora, sent as a yyyy-MM-dd parameter.
        string desde = agora.Date.AddDays(-91).ToString("yyyy-MM-dd");
        var pedidos = new List<(long, int, DateTime)>();
        var itens = new List<(long, int)>();
        var produtos = new Dictionary<int, string>();

        using (var conexao = new MySqlConnection(MySql.ender_mysql))
        {
            conexao.Open();

            using (var cmd = new MySqlCommand("SELECT Codigo, IdCliente, DataVenda FROM vendasPed WHERE Cancelado = 0 AND DataVenda >= @desde", conexao))
            {
                cmd.CommandTimeout = 90;
                cmd.Parameters.AddWithValue("@desde", desde);
                using (MySqlDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        if (!r.IsDBNull(0) && !r.IsDBNull(1) && !r.IsDBNull(2))
                            pedidos.Add((Convert.ToInt64(r.GetValue(0)), Convert.ToInt32(r.GetValue(1)), Convert.ToDateTime(r.GetValue(2))));
                    }
                }
            }

            using (var cmd = new MySqlCommand("SELECT vi.Codigo, vi.IdProd FROM vendasItens vi JOIN vendasPed vp ON vp.Codigo = vi.Codigo WHERE vp.Cancelado = 0 AND vp.DataVenda >= @desde AND vi.Quant > 0 GROUP BY vi.Codigo, vi.IdProd", conexao))
            {
                cmd.CommandTimeout = 120;
                cmd.Parameters.AddWithValue("@desde", desde);
                using (MySqlDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        if (!r.IsDBNull(0) && !r.IsDBNull(1))
                            itens.Add((Convert.ToInt64(r.GetValue(0)), Convert.ToInt32(r.GetValue(1))));
                    }
                }
            }

            using (var cmd = new MySqlCommand("SELECT codigo, descricao FROM produtos", conexao))
            {
                cmd.CommandTimeout = 30;
                using (MySqlDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        if (r.IsDBNull(0))
                            continue;
                        string descricao = r.IsDBNull(1) ? "" : Convert.ToString(r.GetValue(1)) ?? "";
                        produtos[Convert.ToInt32(r.GetValue(0))] = descricao.Trim();
                    }
                }
            }

            return HistoricoDosPedidos.Montar(agora, pedidos, itens, produtos);
        }
    }

    /// <summary>
    /// Runs on the background task started by HistoricoDosPedidosPronto. On success it publishes
    /// the history under the lock and clears lendoHistorico so a later refresh can start. A load
    /// over 5 seconds is always reported, while a faster one goes through DiagUmaVez with the key
    /// "hist-ok".
    /// </summary>
    private void CarregarHistorico()
    {
        Stopwatch relogio = Stopwatch.StartNew();
        try
        {
            HistoricoDosPedidos lido = LerHistoricoDoBanco(DateTime.Now);
            lock (travaHistorico)
            {
                historicoPedidos = lido;
                lendoHistorico = null;
            }

            if (relogio.Elapsed > TimeSpan.FromSeconds(5))
                Diagnostico($"📊 Li o histórico dos pedidos ({lido.Clientes} clientes, {lido.Pedidos} pedidos) em {relogio.Elapsed.TotalSeconds:0} s: é lento, mas roda fora da tela e só de 15 em 15 minutos.");
            else
                DiagUmaVez("hist-ok", $"📊 Histórico dos pedidos lido ({lido.Clientes} clientes, {lido.Pedidos} pedidos, {relogio.ElapsedMilliseconds} ms); renova de 15 em 15 minutos.");
        }
        catch (Exception ex)
        {
            // After a failure the task is cleared and new loads are held off until HistoricoPausa
            // has passed. During that time HistoricoDosPedidosPronto serves only an existing copy
            // from today.
            lock (travaHistorico)
            {
                lendoHistorico = null;
                historicoPausadoAte = DateTime.Now + HistoricoPausa;
            }
            Diagnostico($"⚠ Não consegui ler o histórico dos pedidos ({ex.Message}, {relogio.Elapsed.TotalSeconds:0} s): sigo sem ele por {HistoricoPausa.TotalMinutes:0} minutos (só deixa de decidir \"alface\" pelo que o cliente costuma levar).");
        }
    }

    private static HistoricoDosPedidos HistoricoJaLido()
    {
        lock (travaHistorico)
        {
            HistoricoDosPedidos h = historicoPedidos;
            // Accepts any copy built for today's date, however old, so a load that is still
            // running falls back to the last result from the same day.
            return h != null && h.Dia == DateTime.Now.Date ? h : null;
        }
    }

    private async Task<HistoricoDosPedidos> HistoricoDosPedidosPronto()
    {
        Task lendo;
        lock (travaHistorico)
        {
            DateTime agora = DateTime.Now;
            HistoricoDosPedidos h = historicoPedidos;
            // A copy from today that is younger than HistoricoValeAte is returned right away, with
            // no reload.
            if (h != null && h.Dia == agora.Date && agora - h.Hora < HistoricoValeAte)
                return h;
            if (agora < historicoPausadoAte)
                return h != null && h.Dia == agora.Date ? h : null;
            // Reusing a running load keeps concurrent callers from starting a second read of the
            // database.
            if (lendoHistorico == null)
                lendoHistorico = Task.Run(CarregarHistorico);
            lendo = lendoHistorico;
        }
        // Waits at most HistoricoEsperaMax. If the load is still running it keeps going in the
        // background, and the caller gets today's older copy or null.
        await Task.WhenAny(lendo, Task.Delay(HistoricoEsperaMax));
        return HistoricoJaLido();
    }

    /// <summary>
    /// Returns an empty list when there is no history. A phone with no linked stores falls back to
    /// the customer itself. At most four stores are checked, and stores with no recent orders are
    /// left out.
    /// </summary>
    private List<(string loja, PedidosRecentes recentes)> PedidosRecentesDoFone(ClienteRodada c, HistoricoDosPedidos historico)
    {
        var lista = new List<(string loja, PedidosRecentes recentes)>();
        if (historico == null)
            return lista;

        var lojas = LojasDoFone(c);
        if (lojas.Count == 0)
            lojas = new List<(int, string, string)> { (c.Codigo, c.Apelido, "") };

        DateTime dia = PedidoServico.DataDoPedido();
        foreach (var (codigo, apelido, _) in lojas.Take(4))
        {
            PedidosRecentes recentes = historico.Ultimos(codigo, dia, DiasNoHistorico, 5);
            if (recentes != null && recentes.Pedidos > 0)
                lista.Add((apelido, recentes));
        }
        return lista;
    }
}
