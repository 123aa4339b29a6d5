/*
 * Answers a manager's chat question about boxes by reading the caixas and caixas_mov tables and
 * replying with text or a file report. A box number with no client named gets a single-box lookup.
 * Words about loss get a per-client loss ranking. Other questions build a SQL filter and a
 * readable label side by side, as `where` and `quais`, from status, date, overdue, client and
 * route. Client queries go on to CaixasDoCliente; the rest are grouped by holder and sent as a
 * report file or a chat message capped at 80 lines.
 */
using BrinoNor.Conf;
using BrinoNor.Impressao;
using BrinoNor.FenbeRo;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace BrinoNor.WhatsApp;

internal sealed partial class RodadaGestor
{
    // ── CAIXAS ─────────────────────────────────────────────────────────────────────────────
    private async Task<bool> CaixasResp(Conversas cv, ComandoResp cmd, string texto)
    {
        // The body has no other await, so this line only keeps the method asynchronous.
        await Task.CompletedTask;
        var from = cv.Id;
        var j = cmd.Consulta;
        var f = LerFiltro(j, cmd);                       // cliente · rota · atraso · período
        var norm = InterpretadorPedido.Norm(texto);
        // Keyword tests below match against the normalised user text plus the parsed "situacao"
        // and "caixas" fields, so a word found in either one selects a branch.
        var sit = InterpretadorPedido.Norm(Txt(j?["situacao"]) + " " + Txt(j?["caixas"]));
        var acao = AcaoDoComando(j, texto);

        // Número de caixa ("caixa 20066", "quem está com a caixa 44669").
        // Devolve o Status de verdade da caixa.
        var codCaixa = PedidoServico.SoDigitos(Txt(j?["numero"]));
        // A number from the parsed query wins; the regex is tried only when that is empty, e.g.
        // "quem esta com a caixa numero 44669" captures 44669.
        if (codCaixa.Length == 0)
        {
            var mc = Regex.Match(norm, @"\bcaixa\s*(?:n\w*\s*)?(\d{1,7})\b");
            if (mc.Success) codCaixa = mc.Groups[1].Value;
        }
        // The lookup runs only for 1–9 digits with no client named; when a client is named, the
        // number is ignored and the request falls through to the listing below.
        if (codCaixa.Length > 0 && codCaixa.Length <= 9 && f.Cliente.Length == 0)
        {
            var cx = MySql.ReadMySql(
                "select cx.codigo, cx.Status, cx.DhUltimaLeitura, coalesce(x.Nome,'') nome from caixas cx" +
                $" left join ({SqlNomesCaixas}) x on x.Id = cx.IdClienteAtual where cx.codigo = {codCaixa} limit 1");
            // An empty column set is treated as a read failure, the same as MySql.Error.
            if (MySql.Error || cx.Columns.Count == 0) { EnviarPara(from, "Responsável", "⚠️ Não consegui ler as caixas agora."); return true; }
            if (cx.Rows.Count == 0) { EnviarPara(from, "Responsável", $"🔎 Não achei a caixa {codCaixa}."); return true; }
            var r = cx.Rows[0];
            // Status 0 means back at the company; 2 and 3 add a TRAVADA or SUMIDA tag after the
            // holder's name; any other value shows just "com <name>".
            int st = Convert.ToInt32(r["Status"]);
            var onde = st == 0 ? "na empresa (devolvida)"
                     : "com " + Convert.ToString(r["nome"])?.Trim() + (st == 2 ? " — TRAVADA" : st == 3 ? " — SUMIDA" : "");
            // A non-DateTime value such as DBNull prints "-". Days are counted between calendar
            // dates, so a reading at 23:50 yesterday shows 1 dia.
            var desde = r["DhUltimaLeitura"] is DateTime d ? $"{d:dd/MM/yyyy HH:mm} ({(DateTime.Today - d.Date).Days} dia(s))" : "-";
            EnviarPara(from, "Responsável", $"📦 Caixa {codCaixa}: {onde}\nÚltima leitura: {desde}");
            return true;
        }

        // Perda de caixas — quem não DEVOLVE: envio ao cliente que não voltou a ser escaneado
        // como devolvido nem passou a outro cliente. Relatório sobre o caixas_mov.
        if (Regex.IsMatch(norm + " " + sit, @"\bperd\w*|\bpercentual\b|\bgrafico\b"))
        {
            // Each status-1 shipment in the window is lost unless a later movement of the same
            // code has status 0 or another client. Example: 12 shipments with 3 lost gives 25.0%.
            // Groups need at least @min shipments and one loss, and only the top 15 are kept.
            const string SqlPerda = @"
select n.Nome, n.Id,
       count(*)                           as Enviadas,
       sum(e.Perdida)                     as NaoVoltaram,
       round(100 * sum(e.Perdida) / count(*), 1) as PercPerda,
       cast(group_concat(case when e.Perdida then e.Codigo end
                         order by e.Codigo separator ', ') as char) as IdsCaixas
from (
    select m.IdCliente as Id, m.Codigo,
           not exists (select 1 from caixas_mov r
                        where r.Codigo = m.Codigo
                          and r.Dh > m.Dh
                          and (r.Status = 0 or r.IdCliente <> m.IdCliente)) as Perdida
      from caixas_mov m
     where m.Status = 1
       and m.Dh >= curdate() - interval @ign+30 day
       and m.Dh <  curdate() - interval @ign day
) e
join (
    select cl.codigo as Id, convert(cl.apelido using utf8mb4) collate utf8mb4_general_ci as Nome from clientes cl
    union all
    select u.Id, convert(u.nome using utf8mb4) collate utf8mb4_general_ci from unidades u) n on n.Id = e.Id
group by n.Id, n.Nome
having count(*) >= @min and sum(e.Perdida) > 0
order by PercPerda desc, NaoVoltaram desc
limit 15";
            // The placeholders are replaced as text, so "@ign+30" becomes "3+30": shipments from
            // 33 to 3 days ago. The most recent 3 days are not judged yet. The header on the
            // report repeats these numbers and must change with them.
            var perda = MySql.ReadMySql(SqlPerda.Replace("@ign", "3").Replace("@min", "10"));
            if (MySql.Error || perda.Columns.Count == 0)
            {
                EnviarPara(from, "Responsável", "⚠️ Não consegui calcular a perda de caixas agora.");
                return true;
            }
            if (perda.Rows.Count == 0)
            {
                EnviarPara(from, "Responsável", "📦 Sem perda de caixas no último mês (ou ainda sem histórico).");
                return true;
            }
            var sbPerda = new System.Text.StringBuilder("📉 Perda de caixas por cliente (envios de 33 a 3 dias atrás):\n\n");
            foreach (DataRow r in perda.Rows)
            {
                sbPerda.Append($"• {Convert.ToString(r["Nome"])?.Trim()}: {r["PercPerda"]}% — {r["NaoVoltaram"]} de {r["Enviadas"]} não voltaram\n");
            }
            EnviarPara(from, "Responsável", sbPerda.ToString().TrimEnd());
            Registrar("Responsável consultou a perda de caixas.");
            return true;
        }

        // Recebidas (Status=0) não têm cliente atual — o filtro não pode pressupor IdClienteAtual.
        var quais = new List<string>();
        // Return words take priority: when porData matches, saidas is forced false, so "enviadas e
        // devolvidas" filters by receipt date only.
        var porData = Regex.IsMatch(norm + " " + sit, @"\b(recebid\w*|devolvid\w*|voltar\w*|volta\w*|retorn\w*|chegar\w*)\b");
        var saidas = !porData && Regex.IsMatch(norm + " " + sit, @"\b(enviad\w*|saiu|sairam|sai\w*|desce\w*|foram)\b");
        string where;
        // Received boxes are filtered by the date of their last reading within the requested
        // period, with no status choice or overdue filter.
        if (porData)
        {
            where = $" where cx.Status = 0 and date(cx.DhUltimaLeitura) between '{f.De:yyyy-MM-dd}' and '{f.Ate:yyyy-MM-dd}'";
            quais.Add($"recebidas {Periodo(f)}");
        }
        else
        {
            // "travad" is checked before "sumid", so text with both picks status 2; with neither,
            // status 1.
            int st = sit.Contains("travad") || norm.Contains("travad") ? 2
                  : sit.Contains("sumid") || norm.Contains("sumid") ? 3 : 1;
            // "todas com o cliente" é ENVIADAS ao cliente — não todas as travadas/sumidas.
            var soComCliente = st == 1 && f.Cliente.Length > 0 &&
                !Regex.IsMatch(norm + " " + sit, @"\bem dia\b");
            where = soComCliente ? " where cx.Status in (1,2,3)" : $" where cx.Status = {st}";
            // With status 1, a client named and no "em dia" in the text, the filter widens to
            // statuses 1, 2 and 3, and the label says "com o cliente".
            quais.Add(soComCliente ? "com o cliente" : st == 3 ? "sumidas" : st == 2 ? "travadas" : "fora (em dia)");
            if (saidas)
            {
                where += $" and date(cx.DhUltimaLeitura) between '{f.De:yyyy-MM-dd}' and '{f.Ate:yyyy-MM-dd}'";
                quais.Add($"enviadas {Periodo(f)}");
            }
            // "faz / mais de N dia(s)" é atraso, não período.
            int diasAtras = int.TryParse(PedidoServico.SoDigitos(Txt(j?["atraso"])), out var atr) ? atr : 0;
            // Overdue falls back to the text only when it has both a day count and a keyword.
            // "mais de 10 dias" gives 10 and keeps readings older than today minus 10 days. "em 10
            // dias" gives 0, so there is no overdue filter.
            if (diasAtras == 0)
            {
                var ma = Regex.Match(norm, @"\b(\d{1,3})\s*dias?\b");
                if (ma.Success && Regex.IsMatch(norm, @"\b(atras\w*|mais de|acima|fora ha|faz)\b"))
                    diasAtras = int.Parse(ma.Groups[1].Value);
            }
            if (diasAtras > 0)
            {
                where += $" and cx.DhUltimaLeitura < adddate(curdate(), interval -{diasAtras} day)";
                quais.Add($"mais de {diasAtras} dias");
            }
        }
        if (f.Cliente.Length > 0)
        {
            // A return of 0 ends the request; the ambiguous-name question has already been sent.
            var idC = ClienteDoResponsavel(f.Cliente, texto, from);
            if (idC == 0) return true;                  // nome ambíguo — já perguntou
            where += $" and cx.IdClienteAtual = {idC}";
            quais.Add($"{NomeDoCliente(idC)} (#{idC})");
        }
        // The route filter tests x.Rota, a column of the names subquery, so it depends on that
        // join being present in the final query.
        if (f.Rota.Length > 0)
        {
            var todasRotas = BrinoNor.Conf.Config.ListRotasClientes;
            // Igualdade EXATA primeiro ("Internacional" não pode casar "Nacional"); depois,
            // o nome que contém o termo pedido.
            var rotaN = InterpretadorPedido.Norm(f.Rota);
            // The route is resolved in memory against the configured list, and only its Id goes
            // into the SQL.
            var rotaC = todasRotas.FirstOrDefault(r => InterpretadorPedido.Norm(r.Nome) == rotaN)
                     ?? todasRotas.FirstOrDefault(r => InterpretadorPedido.Norm(r.Nome).Contains(rotaN));
            if (rotaC is null)
            {
                EnviarPara(from, "Responsável", $"🤔 Não achei a rota \"{f.Rota}\". Rotas: {string.Join(", ", todasRotas.Select(x => x.Nome))}.");
                return true;
            }
            where += $" and x.Rota = {rotaC.Id}";
            quais.Add($"rota {rotaC.Nome}");
        }
        // Consulta de um cliente segue para a visão do próprio cliente.
        if (f.Cliente.Length > 0)
            return CaixasDoCliente(cv, where, string.Join(" • ", quais), acao, texto, j);

        // The inner join drops boxes whose current holder is missing from the names list; returned
        // boxes have no current client, so they use a left join instead. Atraso is the age of the
        // oldest reading per holder, so results are ordered by the worst case.
        var t = MySql.ReadMySql("SET SESSION group_concat_max_len = 1000000;" + // estoura com muita caixa
            "select x.Id, coalesce(x.Nome,'na empresa') Nome, count(*) Quant, datediff(curdate(), min(cx.DhUltimaLeitura)) Atraso, " +
            "group_concat(cx.codigo order by cx.DhUltimaLeitura, cx.codigo) Ids from caixas cx " +
            $"{(porData ? "left " : "")}join ({SqlNomesCaixas}) x on x.Id = cx.IdClienteAtual{where} group by x.Id, x.Nome order by Atraso desc, x.Nome");
        // Any read failure ends the request with a database-error message, and nothing is logged.
        if (MySql.Error || t.Columns.Count == 0)
        {
            EnviarPara(from, "Responsável", "⚠️ Não consegui ler as caixas agora (erro no banco).");
            return true;
        }
        var quem = string.Join(" • ", quais);
        if (t.Rows.Count == 0)
        {
            EnviarPara(from, "Responsável", $"📦 Nenhuma caixa ({quem}).");
            return true;
        }
        // The total adds Quant over every group, including groups beyond the 80 shown in chat.
        long total = t.Rows.Cast<DataRow>().Sum(r => Convert.ToInt64(r["Quant"]));

        // CorLinha reads column index 2, Atraso, which is added as long so the pattern matches.
        // Rows of 15 days or more are tinted red, and 7 to 14 days yellow. A null Atraso becomes
        // 0, which leaves the row uncoloured.
        if (PedeRelatorioArquivo(acao, texto))
        {
            var tabela = new RelatorioTabela
            {
                Titulo = "Relatório de caixas",
                Subtitulo = quem,
                Colunas = new List<ColunaRel>
                {
                    new("Cliente / unidade", 3.5, TipoColunaRel.Texto),
                    new("Caixas",            1.3, TipoColunaRel.Numero),
                    new("Atraso",            1.5, TipoColunaRel.Numero),
                    new("Números",           5.0, TipoColunaRel.Texto),
                },
                CorLinha = l => l[2] is long atr && atr >= 15 ? System.Drawing.Color.FromArgb(253, 226, 226)
                              : l[2] is long atr2 && atr2 >= 7 ? System.Drawing.Color.FromArgb(255, 248, 215) : null,
                Totais = new List<(string,string)> { ("Clientes", t.Rows.Count.ToString()), ("Total de caixas", total.ToString()) }
            };
            foreach (DataRow r in t.Rows)
                tabela.Linhas.Add(new object[] { Convert.ToString(r["Nome"])?.Trim(), Convert.ToInt64(r["Quant"]),
                    r["Atraso"] == DBNull.Value ? 0L : Convert.ToInt64(r["Atraso"]), Convert.ToString(r["Ids"]) });
            return MandarRelatorio(cv, tabela, "Caixas", texto, j);
        }

        // The chat text uses the same 15- and 7-day thresholds as the file report, with 🔴 and 🟡
        // markers.
        var sb = new System.Text.StringBuilder($"📦 Caixas — {quem}\n{t.Rows.Count} cliente(s) • {total} caixa(s)\n\n");
        // Box numbers are listed only when exactly one group remains, since the Ids column can be
        // very long.
        bool culpado = t.Rows.Count == 1;            // um cliente só: lista os números no texto
        foreach (DataRow r in t.Rows.Cast<DataRow>().Take(80))
        {
            long quantCx = Convert.ToInt64(r["Quant"]);
            long dias = r["Atraso"] == DBNull.Value ? 0 : Convert.ToInt64(r["Atraso"]);
            sb.Append($"• {Convert.ToString(r["Nome"])?.Trim()} — {quantCx} cx — {dias} dia(s){(dias >=15?" 🔴":dias>=7?" 🟡":"")}\n");
            if (culpado) sb.Append($"   Nº: {Convert.ToString(r["Ids"])}\n");
        }
        // Example: 95 groups print 80 lines, then "… e mais 15".
        if (t.Rows.Count > 80) sb.Append($"… e mais {t.Rows.Count - 80}\n");
        EnviarPara(from, "Responsável", sb.ToString().TrimEnd());
        // Only the text reply is logged here; the file-report path returns before this point.
        Registrar($"Responsável consultou caixas ({quem}).");
        return true;
    }

}
