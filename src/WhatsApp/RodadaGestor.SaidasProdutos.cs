/*
 * Answers the responsible person's request for the purchase table. DiasCitados turns the
 * structured pieces and the free text into weekday numbers from 0 to 6, with Sunday as 0 as in
 * DayOfWeek, and those numbers index NomesDia and ColunasDia. TabelaComprasResp resolves the
 * target routes and the action, then hands off to alteration or the per-product view, sends the
 * table to the printer, queues one file per day and route, or builds a per-route text from
 * tabCompras. TabelaComprasPorProduto sums quantities across the chosen routes, and the same rows
 * feed both the chat text through TextoComprasPorProduto and a RelatorioTabela. Every output
 * except printing uses at most the first two days.
 */
using System.Data;
using System.IO;
using BrinoNor.Conf;
using BrinoNor.Impressao;
using BrinoNor.FenbeRo;
using BrinoNor.TabCompra;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using System.Text;
using QRCoder;

namespace BrinoNor.WhatsApp
{
    internal sealed partial class RodadaGestor
    {
        /// Imprime um PDF no tamanho real do A4.
        private static void ImprimirPdfA4(string caminho)
        {
            using var doc = PdfiumViewer.PdfDocument.Load(caminho);
            using var pd = doc.CreatePrintDocument();
            // An empty printer name leaves the print document on the system default printer.
            if (ConfigImpr.ImprNormal.NomeImpressora.Length > 0)
                pd.PrinterSettings.PrinterName = ConfigImpr.ImprNormal.NomeImpressora;
            // PaperSize takes hundredths of an inch, so 827 × 1169 is 8.27 × 11.69 inches, which
            // is A4.
            pd.DefaultPageSettings.PaperSize = new System.Drawing.Printing.PaperSize("A4", 827, 1169);
            // StandardPrintController replaces the default controller, which shows a
            // printing-status dialog.
            pd.PrintController = new System.Drawing.Printing.StandardPrintController();
            pd.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 0);
            pd.Print();
        }

        // ───────────────── Tabela de compras ─────────────────

        /// "Segunda, terca, sexta" → os nºs dos dias (se não entender o dia, hoje; depois das 18h, amanhã).
        /// O canal às vezes separa o texto em pedaços ({dia:"3"},
        /// {texto:"compras por produto em pdf"}); o primeiro pedaço que cita um dia
        /// vale, e o texto só conta se nenhum outro citou.
        private static List<int> DiasCitados(JObject? o, string texto)
        {
            var pedacos = new List<string>();
            // A "dias" array supplies one piece per element; otherwise a single non-empty "dia" is
            // used.
            if (o?["dias"] is JArray arr) pedacos.AddRange(arr.Select(Txt));
            else
            {
                var d = Txt(o?["dia"]);
                if (d != null && d.Length > 0) pedacos.Add(d);
            }
            // The free text is added last, so any structured piece that names a day takes
            // precedence over it.
            pedacos.Add(texto);
            var dias = new List<int>();
            void Marcar(int dia)
            {
                // Rejects -1 and repeated days, so days keep the order in which they were first
                // mentioned.
                if (dia >= 0 && !dias.Contains(dia)) dias.Add(dia);
            }
            foreach (var bruto in pedacos)
            {
                var n = InterpretadorPedido.Norm(bruto);
                foreach (Match m in Regex.Matches(n, @"\b(domingo|segunda|terca|quarta|quinta|sexta|sabado|dom|seg|sab)\b"))
                    Marcar(m.Value[..3] switch { "dom" => 0, "seg" => 1, "ter" => 2, "qua" => 3, "qui" => 4, "sex" => 5, "sab" => 6, _ => -1 });
                if (Regex.IsMatch(n, @"\bhoje\b")) Marcar((int)DateTime.Today.DayOfWeek);
                if (Regex.IsMatch(n, @"\bamanha\b")) Marcar((int)DateTime.Today.AddDays(1).DayOfWeek);
                // Only the first date is used. Without a year, the current year is appended, so
                // "25/12" becomes 25/12 of this year, and invalid dates fail TryParse and add
                // nothing.
                var md = Regex.Match(n, @"\b(\d{1,2})/(\d{1,2})(?:/(\d{2,4}))?\b");
                if (md.Success
                    && DateTime.TryParse($"{md.Groups[1].Value}/{md.Groups[2].Value}/{(md.Groups[3].Success ? md.Groups[3].Value : DateTime.Today.Year.ToString())}",
                        EstiloDoc.Br, System.Globalization.DateTimeStyles.None, out var ddd))
                    Marcar((int)ddd.DayOfWeek);
                // Stops after the first structured piece that produced a day. Because the text is
                // always last, it is examined only when no earlier piece matched.
                if (dias.Count > 0 && bruto != texto) break;   // o texto pode desempatar; o resto não
            }
            // Used when nothing is recognised. For example, a Friday at 19:30 gives Saturday (6),
            // while Friday at 17:59 gives Friday (5).
            if (dias.Count == 0) dias.Add((int)(DateTime.Now.Hour < 18 ? DateTime.Today : DateTime.Today.AddDays(1)).DayOfWeek);
            return dias;
        }

        /// O Responsável (ou a equipe) pede a tabela de compras. Por defeito manda o
        /// texto; "em pdf"/"em foto" manda o arquivo, "imprime" manda à impressora.
        private async Task<bool> TabelaComprasResp(Conversas cv, ComandoResp cmd, string texto)
        {
            var para = cv.Id;
            var o = cmd.Consulta;
            var acao = AcaoDoComando(o, texto);
            var dias = DiasCitados(o, texto);
            var rotas = BrinoNor.Conf.Config.ListRotasForn;
            // Starts from a copy of every supplier route; a cited route narrows this to one.
            var alvo = rotas.ToList();
            var rotaCit = Txt(o?["rota"]);
            if (rotaCit.Length > 0)
            {
                var rn = InterpretadorPedido.Norm(rotaCit);
                // An exact normalised name wins over a substring match, and within each pass the
                // first route in list order is taken.
                var r = rotas.FirstOrDefault(x => InterpretadorPedido.Norm(x.Nome) == rn)
                        ?? rotas.FirstOrDefault(x => InterpretadorPedido.Norm(x.Nome).Contains(rn));
                if (r == null)
                {
                    EnviarPara(para, "Responsável", $"🤔 Não achei a rota \"{rotaCit}\". Rotas: {string.Join(", ", rotas.Select(x => x.Nome))}.");
                    // Returning true marks the command as handled even though nothing was sent but
                    // the hint.
                    return true;
                }
                alvo = new List<Rotas> { r };
            }
            if (alvo.Count == 0) { EnviarPara(para, "Responsável", "🤔 Não há rotas de fornecedor cadastradas."); return true; }

            // A plain or "ver" request becomes an alteration only when the text has a change verb
            // and Valores finds at least one value.
            if (acao is "" or "ver") acao = Regex.IsMatch(InterpretadorPedido.Norm(texto), @"\b(alter\w*|mud\w*|coloc\w*|bot\w*|troc\w*|pass\w* (pra|para))\b") && Valores(texto).Count > 0 ? "alterar" : acao;

            if (acao == "alterar")
                return AlterarTabelaCompras(para, cmd, o, texto, dias);

            // Names every cited day, although the file, text and per-product outputs use only the
            // first two.
            var dNomes = string.Join(" e ", dias.Select(d => NomesDia[d]));
            // "organizada por produto": o vínculo (produto + fornecedor + qtd) é o
            // mesmo; o que muda é a ordem — produtos em ordem alfabética e, dentro
            // de cada um, os fornecedores. Fica mais fácil de comprar, porque compra-
            // se POR PRODUTO.
            var porProduto = Txt(o?["agrupar"]).StartsWith("prod", StringComparison.OrdinalIgnoreCase)
                || Regex.IsMatch(InterpretadorPedido.Norm(texto), @"\b(por produto|organizad\w* por produto|agrupad\w* por produto|produtos? somad\w*|soma\w* por produto|total por produto)\b");
            // Printing is not in this list, so "imprime" on a per-product request falls through to
            // the ordinary printed table.
            if (porProduto && acao is "" or "ver" or "pdf" or "foto" or "relatorio")
                return TabelaComprasPorProduto(cv, alvo, dias, acao, texto, o);

            if (acao == "imprimir")
            {
                // Printing passes every cited day's column, not just the first two.
                try { TabCompra.Impressao.ImprimirSemTela(alvo.Select(x => x.Id).ToList(), dias.Select(d => ColunasDia[d]).ToList()); }
                catch (Exception ex) { EnviarPara(para, "Responsável", "⚠️ Não consegui imprimir a tabela de compras: " + ex.Message); return true; }
                // Counts are compared to tell whether no route was cited.
                EnviarPara(para, "Responsável", $"🖨️ Mandei imprimir a tabela de compras de {dNomes} ({(alvo.Count == rotas.Count ? "todas as rotas" : string.Join(", ", alvo.Select(x => x.Nome)))}).");
                Registrar("Responsável mandou imprimir a tabela de compras (" + dNomes + ").");
                return true;
            }

            if (acao is "pdf" or "foto")
            {
                // até dois dias × rota; cada par (dia, rota) num arquivo
                var n = 0;
                foreach (var d in dias.Take(2))
                    foreach (var r in alvo)
                        try
                        {
                            // The boolean selects an image instead of a PDF; the call returns the
                            // file path and its number of lines.
                            var (vlrs, qtdLinhas) = TabCompra.Impressao.GerarArquivoSemTela(r, NomesDia[d], acao == "foto");
                            // A file counts only if it has lines, exists on disk and the queue
                            // accepts it.
                            if (vlrs != null && qtdLinhas != 0 && File.Exists(vlrs) && SaidaGlobal.EnfileirarArquivo($"🛒 Tabela de compras — ROTA {r.Nome} — {NomesDia[d]}", CelDoResp(cv), vlrs, true, true)) n++;
                        }
                        catch (Exception ex) { Diagnostico($"Tabela de compras ({r.Nome}, {NomesDia[d]}): {ex.Message}"); }
                EnviarPara(para, "Responsável", n > 0 ? $"🛒 Mandei {n} arquivo(s) da tabela de compras de {dNomes}." : $"🔎 Nada na tabela de compras de {dNomes}.");
                Registrar($"Responsável pediu a tabela de compras ({dNomes}, {acao}) → {n} arquivo(s).");
                return true;
            }

            // o texto vai quebrado por rota
            var txt = new StringBuilder();
            foreach (var d in dias.Take(2))
            {
            var col = ColunasDia[d];
            foreach (var r in alvo)
            {
                // The column comes from ColunasDia. Boxes are the quantity divided by ocupacao,
                // rounded up; a zero ocupacao becomes null through nullif, and coalesce turns that
                // into 0. For example, 25 units with ocupacao 12 give 3 boxes.
                var dt = MySql.ReadMySql($"select round(t.{col},1) q, p.Descricao d, f.Nome n, coalesce(ceiling(t.{col} / nullif(p.ocupacao,0)),0) cx from tabCompras t"
                      + $" join produtos p on t.IdProd = p.codigo join fornecedores f on t.IdForn = f.codigo where t.IdRota = {r.Id} and t.{col} != 0 order by f.Nome, p.Descricao");
                // A failed read adds a warning for this route and moves on to the next one.
                if (MySql.Error || dt.Columns.Count == 0) { txt.Append($"⚠️ Erro ao ler a rota {r.Nome}\n\n"); continue; }
                if (dt.Rows.Count == 0) continue;
                txt.Append($"🛒 *ROTA {r.Nome} — {NomesDia[d]}*\n");
                var forn = ""; decimal caixas = 0;
                foreach (DataRow row in dt.Rows)
                {
                    var f = Convert.ToString(row["n"])?.Trim() ?? "";
                    // Rows are ordered by supplier, so its heading is written once, on each change
                    // of name.
                    if (f != forn) { txt.Append($"\n*{f}*\n"); forn = f; }
                    txt.Append($"{EstiloDoc.Qtd(D(row["q"]))} {Convert.ToString(row["d"])?.Trim()}\n");
                    caixas += D(row["cx"]);
                }
                // The box total covers every supplier on this route for this day.
                txt.Append($"\nCaixas: {caixas:0}\n\n");
            }
            }
            EnviarPara(para, "Responsável", txt.Length > 0 ? txt.ToString().TrimEnd() : $"🔎 Nada na tabela de compras de {dNomes}.");
            Registrar("Responsável pediu a tabela de compras (" + dNomes + ").");
            return true;
        }

        // ───────────────── Tabela de compras por PRODUTO ─────────────────
        // O mesmo vínculo (produto + fornecedor + qtd) da tabela normal, mas
        // agrupado no sentido produto → fornecedores. Ordem alfabética de
        // produto; dentro de cada um, fornecedor com mais compra primeiro.

        /// Texto do relatório: cada produto com seus fornecedores e o total.
        internal static string TextoComprasPorProduto(IEnumerable<(string Prod, string Forn, decimal Qtd)> linhas, Func<decimal, string> qtd)
        {
            var sb = new StringBuilder();
            // Groups by trimmed product name, ordered alphabetically ignoring case under the
            // current culture.
            foreach (var g in linhas.GroupBy(l => l.Prod.Trim()).OrderBy(g => g.Key, StringComparer.CurrentCultureIgnoreCase))
            {
                sb.Append($"*{g.Key}*\n");
                // Sums each supplier within the product, largest first and ties by name. For
                // example, rows A 5, B 8 and A 2 give B 8 then A 7.
                foreach (var f in g.GroupBy(x => x.Forn.Trim()).Select(f => (Nome: f.Key, Soma: f.Sum(x => x.Qtd))).OrderByDescending(x => x.Soma).ThenBy(x => x.Nome, StringComparer.CurrentCultureIgnoreCase))
                    sb.Append($"{qtd(f.Soma)} {f.Nome}\n");
                // The product total adds every row, so the example above gives Total 15.
                sb.Append($"Total {qtd(g.Sum(x => x.Qtd))}\n\n");
            }
            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// Builds the chat text and the table report in one pass over up to two days, then sends
        /// one of them according to the action.
        /// </summary>
        private bool TabelaComprasPorProduto(Conversas cv, List<Rotas> rotas, List<int> dias, string acao, string texto, JObject? o)
        {
            var para = cv.Id;
            var dNomes = string.Join(" e ", dias.Take(2).Select(d => NomesDia[d]));
            // Feeds the SQL IN list; the caller has already checked that at least one route
            // exists.
            var ids = string.Join(",", rotas.Select(r => r.Id));
            var txt = new StringBuilder();
            // Rows whose supplier cell is "TOTAL" are tinted light blue, and all others keep the
            // default colour.
            var rel = new RelatorioTabela
            {
                Titulo = "Tabela de compras por produto",
                Subtitulo = dNomes,
                Colunas = new List<ColunaRel> { new("Produto", 3.0), new("Fornecedor", 2.4), new("Quantidade", 1.2, TipoColunaRel.Numero) },
                CorLinha = l => object.Equals(l[1], "TOTAL") ? Color.FromArgb(232, 239, 250) : (Color?)null
            };

            foreach (var d in dias.Take(2))
            {
                // se pediu dois dias, o relatório leva os dois: produto + total
                var col = ColunasDia[d];
                // Sums across all selected routes per product and supplier, so one supplier on two
                // routes appears once.
                var dt = MySql.ReadMySql($"select p.Descricao d, f.Nome n, round(sum(t.{col}),1) q from tabCompras t join produtos p on t.IdProd = p.codigo join fornecedores f on t.IdForn = f.codigo"
                      + $" where t.IdRota in ({ids}) and t.{col} != 0 group by p.Descricao, f.Nome order by p.Descricao, f.Nome");
                // Any read error aborts the whole reply, even if an earlier day succeeded.
                if (MySql.Error || dt.Columns.Count == 0) { EnviarPara(para, "Responsável", "⚠️ Erro ao ler a tabela de compras."); return true; }
                if (dt.Rows.Count == 0) continue;
                var lin = dt.Rows.Cast<DataRow>().Select(r => (Prod: Convert.ToString(r["d"]) ?? "", Forn: Convert.ToString(r["n"]) ?? "", Qtd: D(r["q"]))).ToList();
                txt.Append($"🛒 *Compras por produto — {NomesDia[d]}*\n\n");
                txt.Append(TextoComprasPorProduto(lin, EstiloDoc.Qtd)).Append("\n\n");

                // no relatório: uma linha por fornecedor e o TOTAL do produto
                foreach (var g in lin.GroupBy(l => l.Prod.Trim()).OrderBy(g => g.Key, StringComparer.CurrentCultureIgnoreCase))
                {
                    // With more than one cited day, the day name is appended to the product cell
                    // to keep rows from both days apart.
                    foreach (var f in g.GroupBy(x => x.Forn.Trim()).Select(f => (Nome: f.Key, Soma: f.Sum(x => x.Qtd))).OrderByDescending(x => x.Soma).ThenBy(x => x.Nome))
                        rel.Linhas.Add(new object[] { dias.Count > 1 ? g.Key + " (" + NomesDia[d] + ")" : g.Key, f.Nome, f.Soma });
                    // The product's total row follows its suppliers and carries the product name
                    // without the day suffix.
                    rel.Linhas.Add(new object[] { g.Key, "TOTAL", g.Sum(x => x.Qtd) });
                }
            }
            // An empty text means no day returned any rows.
            if (txt.Length == 0) { EnviarPara(para, "Responsável", $"🔎 Nada na tabela de compras de {dNomes}."); return true; }
            Registrar("Responsável pediu a tabela de compras por produto (" + dNomes + ").");
            // A file request sends the report instead of the text.
            if (acao is "pdf" or "foto" or "relatorio") return MandarRelatorio(cv, rel, "Compras por produto " + dNomes, texto, o);
            var txtS = txt.ToString().TrimEnd();
            // corta com folga abaixo do limite da mensagem, deixando espaço para o aviso
            if (txtS.Length > 3800) EnviarPara(para, "Responsável", txtS[..3800] + "\n… (peça \"em pdf\" para ver tudo)");
            else EnviarPara(para, "Responsável", txtS);
            return true;
        }
    }
}
