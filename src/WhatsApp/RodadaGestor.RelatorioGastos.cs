/*
 * Handles two chat commands on expense records: deleting one expense, either general or vehicle,
 * by its number, and reporting general expenses for a period. Deletion reads the row first so it
 * can describe it, then deletes it, confirms in the chat and logs the action. The report takes its
 * period from the filter, or the current month when there is none. It can narrow by paid status
 * and by category or description, and classifies each row from its Obs text. It sums paid and
 * pending amounts, then sends either a table report or a chat message listing rows or per-category
 * subtotals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BrinoNor.WhatsApp
{
    internal sealed partial class RodadaGestor
    {
        /// <summary>
        /// Takes the digits of the JSON "numero" field, or else the first standalone run of 1–9
        /// digits in the free text ("apaga o gasto 123" gives "123"). Always returns true after
        /// sending one message.
        /// </summary>
        private bool ApagarGasto(string chat, Newtonsoft.Json.Linq.JObject o, string texto, bool veiculo)
        {
            string cod = FenbeRo.PedidoServico.SoDigitos(Txt(o?["numero"]));
            if (cod.Length == 0)
            {
                var m = Regex.Match(texto, @"\b(\d{1,9})\b");
                if (m.Success) cod = m.Groups[1].Value;
            }
            // A "numero" field whose digits run past 9 passes the first step but is rejected here.
            // Nine digits still fit an int.
            if (cod.Length == 0 || cod.Length > 9)
            {
                EnviarPara(chat, "Responsável", "🤔 Qual gasto? Mande o número, ex.: \"apaga o gasto 123\".");
                return true;
            }
            string tabela = veiculo ? "gastosveiculos" : "Gastos";

            // Both queries alias their columns to v, d and n so the code below reads either table
            // the same way. For vehicles, n is the vehicle name, which the left join leaves empty
            // when no vehicle matches. For general expenses, n is Obs.
            DataTable t = veiculo
                ? MySql.ReadMySql("select g.valor v, g.Data d, coalesce(ve.nome,'') n from gastosveiculos g left join veiculos ve on ve.codigo = g.CodVeiculo where g.codigo = " + cod, 0)
                : MySql.ReadMySql("select Valor v, Data d, Obs n from Gastos where Codigo = " + cod, 0);
            // A failed read or a result with no columns counts as an error. Zero rows means the
            // number was not found.
            if (MySql.Error || t.Columns.Count == 0) { EnviarPara(chat, "Responsável", "⚠️ Erro ao ler o gasto."); return true; }
            if (t.Rows.Count == 0)
            {
                EnviarPara(chat, "Responsável", $"🔎 Não achei o gasto{(veiculo ? " de veículo" : "")} nº {cod}.");
                return true;
            }
            // The description is built before the delete, because the row is gone afterwards. The
            // date is shown only when the column holds a DateTime and is left blank otherwise.
            DataRow r = t.Rows[0];
            string name = Convert.ToString(r["n"])?.Trim();
            object dh = r["d"];
            string dd;
            if (dh is DateTime ddt) dd = ddt.ToString("dd/MM/yyyy"); else dd = "";
            string d2 = $"{name} — {Impressao.EstiloDoc.Moeda(D(r["v"]))} — {dd}";
            // The two tables spell the key column with different casing.
            if (!MySql.WriteMySql($"delete from {tabela} where {(veiculo ? "codigo" : "Codigo")} = {cod}", 0))
            {
                EnviarPara(chat, "Responsável", "⚠️ Não consegui apagar.");
                return true;
            }
            EnviarPara(chat, "Responsável", $"🗑️ Apaguei o gasto{(veiculo ? " de veículo" : "")} nº {cod}: {d2}");
            Registrar($"Responsável apagou o gasto{(veiculo ? " de veículo" : "")} nº {cod} ({d2}).");
            return true;
        }

        /// <summary>O período dos gastos: se não veio data, vale o mês corrente inteiro,
        /// do dia 1 até o último dia do mês.</summary>
        private static (DateTime De, DateTime Ate) PeriodoGastos(FiltroConsulta f)
        {
            if (f.TemData) return (f.De, f.Ate);
            // With no date filter, the period runs from day 1 to the month's last day.
            // AddMonths(1).AddDays(-1) gives the 28th, 29th, 30th or 31st as needed.
            DateTime hoje = DateTime.Today;
            var mes = new DateTime(hoje.Year, hoje.Month, 1);
            return (mes, mes.AddMonths(1).AddDays(-1));
        }

        private bool RelatorioGastos(Conversas cv, ComandoResp cmd, string texto)
        {
            string chat = cv.Id;
            var o = cmd.Consulta;
            FiltroConsulta f = LerFiltro(o, cmd);
            var (de, ate) = PeriodoGastos(f);

            // f2 collects the label parts later joined into quando. A single day shows one full
            // date, while a range shows the year only on its end.
            var f2 = new List<string> { de == ate ? $"{de:dd/MM/yyyy}" : $"{de:dd/MM} a {ate:dd/MM/yyyy}" };
            // SQL between includes both ends. Any Situacao other than "pago" or "pendente" adds no
            // condition.
            string where = $" where Data between '{de:yyyy-MM-dd}' and '{ate:yyyy-MM-dd}'";
            if (f.Situacao == "pago") { where += " and Pago = true"; f2.Add("pagos"); }
            if (f.Situacao == "pendente") { where += " and Pago = false"; f2.Add("pendentes"); }
            string desc = Txt(o?["descricao"]);
            string cat = Txt(o?["categoria"]);
            DataTable t = MySql.ReadMySql("select Codigo, Valor, Obs, Data, Pago from Gastos" + where + " order by Data, Codigo", 0);
            if (MySql.Error || t.Columns.Count == 0) { EnviarPara(chat, "Responsável", "⚠️ Não consegui ler os gastos agora."); return true; }
            // The categories are loaded once, and every row is classified from its raw Obs text.
            var categorias = Ferramentas.GastosCategorias.Carregar();
            var tudo = t.Rows.Cast<DataRow>().Select(r => (
                cod: Convert.ToInt32(r["Codigo"]),
                valor: D(r["Valor"]),
                obs: Convert.ToString(r["Obs"])?.Trim() ?? "",
                data: Convert.ToDateTime(r["Data"]),
                pago: Convert.ToBoolean(r["Pago"]),
                cat: Ferramentas.GastosCategorias.Classificar(Convert.ToString(r["Obs"]) ?? "", categorias)
            )).ToList();
            // An exact match on normalized category comes first. If no row matches, rows are kept
            // whose normalized Obs contains the description, or the category text when there is no
            // description. An empty normalized search text matches every row.
            if (cat.Length > 0 || desc.Length > 0)
            {
                string catN = FenbeRo.InterpretadorPedido.Norm(cat);
                string descN = Ferramentas.GastosCategorias.Normalizar(desc);
                var porCat = tudo.Where(x => catN.Length > 0 && FenbeRo.InterpretadorPedido.Norm(x.cat) == catN).ToList();
                tudo = porCat.Count > 0 ? porCat : tudo.Where(x => Ferramentas.GastosCategorias.Normalizar(x.obs).Contains(descN.Length > 0 ? descN : Ferramentas.GastosCategorias.Normalizar(cat))).ToList();
                f2.Add(porCat.Count > 0 ? $"categoria {porCat[0].cat}" : $"\"{(desc.Length > 0 ? desc : cat)}\"");
            }
            string quando = string.Join(" • ", f2);
            // Both sums cover only the rows left after filtering, and the total is their sum.
            decimal pag = tudo.Where(l => l.pago).Sum(l => l.valor);
            decimal pend = tudo.Where(l => !l.pago).Sum(l => l.valor);
            // This file path runs before the empty check, so a report with no rows can still be
            // produced. Each row array must follow the six-column order, because CorLinha reads
            // index 5 to shade PAGO rows. The method returns whatever MandarRelatorio returns.
            if (PedeRelatorioArquivo(AcaoDoComando(o, texto), texto))
            {
                // O extrato inteiro, com Pendente/Pago/Total no rodapé.
                var rel = new Impressao.RelatorioTabela { Titulo = "Relatório de gastos", Subtitulo = quando,
                    Colunas = new List<Impressao.ColunaRel> {
                        new Impressao.ColunaRel("Nº", 0.8, Impressao.TipoColunaRel.Numero, false),
                        new Impressao.ColunaRel("Data", 1.2, Impressao.TipoColunaRel.Data, true),
                        new Impressao.ColunaRel("Descrição", 4.0, Impressao.TipoColunaRel.Texto, false),
                        new Impressao.ColunaRel("Categoria", 1.8, Impressao.TipoColunaRel.Texto, false),
                        new Impressao.ColunaRel("Valor", 1.4, Impressao.TipoColunaRel.Moeda, false),
                        new Impressao.ColunaRel("Situação", 1.3, Impressao.TipoColunaRel.Texto, true) },
                    Totais = new List<(string Rotulo, string Valor)> {
                        ("Pendente", Impressao.EstiloDoc.Moeda(pend)),
                        ("Pago", Impressao.EstiloDoc.Moeda(pag)),
                        ($"TOTAL ({tudo.Count})", Impressao.EstiloDoc.Moeda(pag + pend)) },
                    CorLinha = l => Equals(l[5], "PAGO") ? System.Drawing.Color.FromArgb(226, 244, 230) : (System.Drawing.Color?)null };
                foreach (var g in tudo) rel.Linhas.Add(new object[] { g.cod, g.data, g.obs, g.cat, g.valor, g.pago ? "PAGO" : "PENDENTE" });
                return MandarRelatorio(cv, rel, "Gastos", texto, o);
            }
            if (tudo.Count == 0) { EnviarPara(chat, "Responsável", $"🔎 Nenhum gasto ({quando})."); return true; }
            var sb2 = new StringBuilder($"💸 Gastos — {quando} ({tudo.Count}):\n\n");
            // Up to MaxLinhasNoTexto rows are listed one per line, with paid rows marked ✅. Above
            // that limit, the message shows category subtotals ordered by descending amount.
            if (tudo.Count <= MaxLinhasNoTexto)
                foreach (var g in tudo) sb2.Append($"{g.data:dd/MM} nº {g.cod} — {g.obs} — {Impressao.EstiloDoc.Moeda(g.valor)}{(g.pago ? " ✅" : "")}\n");
            else
                // Resumo por categoria em vez de listar — a lista inteira continua no PDF.
                foreach (var g in tudo.GroupBy(l => l.cat).OrderByDescending(g => g.Sum(l => l.valor)))
                    sb2.Append($"• {g.Key}: {Impressao.EstiloDoc.Moeda(g.Sum(l => l.valor))} ({g.Count()})\n");
            sb2.Append($"\nPendente {Impressao.EstiloDoc.Moeda(pend)} • Pago {Impressao.EstiloDoc.Moeda(pag)}\n*TOTAL {Impressao.EstiloDoc.Moeda(pag + pend)}*");
            // The hint about the PDF is added only in summary mode.
            if (tudo.Count > MaxLinhasNoTexto) sb2.Append("\n(por categoria; peça \"em pdf\" para ver a lista toda)");
            EnviarPara(chat, "Responsável", sb2.ToString());
            Registrar($"Responsável consultou gastos ({quando}).");
            return true;
        }
    }
}
