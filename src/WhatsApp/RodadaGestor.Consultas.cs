/*
 * Builds and runs the manager's chat queries over sales or purchase orders. WherePedidos turns a
 * FiltroConsulta into a SQL where clause (date range, network, client or supplier, products,
 * route, payment state, overdue, observation) and collects readable filter labels as it goes. When
 * a filter can't be resolved it may message the chat and returns null. The Consulta methods run
 * that clause through Ler and summarise the rows per client, per order or per product, with money
 * lines from Totais. They list at most MaxLinhasConsulta rows but sum every row returned, and the
 * detailed product view can send a RelatorioTabela file instead of text.
 */
using BrinoNor;
using BrinoNor.Conf;
using BrinoNor.Impressao;
using BrinoNor.FenbeRo;
using Google.GenAI;
using Google.GenAI.Types;
using Newtonsoft.Json.Linq;
using QRCoder;
using System.Collections.Concurrent;
using System.Data;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace BrinoNor.WhatsApp {

    internal sealed partial class RodadaGestor {

        /// <summary>
        /// On null the caller should just stop: the filter could not be resolved, and the user is
        /// told why in the cases where this method sends the message. prodCods is only filled here,
        /// not applied to the clause, so the caller must add it with PorProduto or a vi.IdProd
        /// condition.
        /// </summary>
        private string? WherePedidos(FiltroConsulta f, string texto, string chat, List<string> filtrosTxt, out List<int> prodCods, JObject? o = null) {
            prodCods = [];
            // Both ends of the range are inclusive and compared on the date part only, so De equal
            // to Ate gives a single day; cancelled orders are always excluded.
            string where = $" where vp.Cancelado = false and date(vp.DataVenda) between '{f.De:yyyy-MM-dd}' and '{f.Ate:yyyy-MM-dd}'";
            if (!f.Compra) {
                // Networks are only looked up for sales; resto is what is left of the client text
                // once the network is taken out.
                var (temCli, idRede, resto) = RedeCitada(o, f.Cliente, texto, chat);
                // Without a usable client reference the whole query is abandoned.
                if (!temCli) return null;
                if (idRede != null) {
                    where += $" and c.IdRede = {idRede.Id}";
                    filtrosTxt.Add("rede " + idRede.Nome);
                    // The with expression makes a new record, so only this method's local f sees
                    // the shortened Cliente; an empty remainder skips the client filter below.
                    f = f with { Cliente = resto };
                }
            }
            if (f.Cliente.Length > 0) {
                int id;
                string nomeRef;
                // An id of 0 means not found or ambiguous. For suppliers, FornecedorDoResponsavel
                // has already messaged the chat by then.
                if (f.Compra) {
                    (id, nomeRef) = FornecedorDoResponsavel(f.Cliente, texto, chat);
                    if (id == 0) return null;
                }
                else {
                    id = ClienteDoResponsavel(f.Cliente, texto, chat);
                    if (id == 0) return null;
                    nomeRef = NomeDoCliente(id);
                }
                where += $" and vp.IdCliente = {id}";
                filtrosTxt.Add($"{nomeRef} (#{id})");
            }
            if (f.Produtos.Count > 0) {
                // It fails only when no product matches at all; if some names match, the unmatched
                // ones in sem are dropped without notice.
                var prods = ProdutosCitados(0, f.Produtos.Select(p => (p, "")).ToList(), out var sem);
                if (prods.Count == 0) { EnviarPara(chat, "Responsável", "🤔 Não achei o produto " + string.Join(", ", sem) + "."); return null; }
                prodCods = [.. prods.Select(x => x.Codigo).Distinct()];
                filtrosTxt.Add(string.Join(", ", prods.Select(x => x.Nome).Distinct()));
            }
            if (f.Rota.Length > 0) {
                var rotas = f.Compra ? BrinoNor.Conf.Config.ListRotasForn : BrinoNor.Conf.Config.ListRotasClientes;
                // An exact normalised name wins over a substring match, so "centro" picks a route
                // named Centro before one named Centro Norte. The route list comes from suppliers
                // or clients depending on Compra.
                var rn = InterpretadorPedido.Norm(f.Rota);
                var r = rotas.FirstOrDefault(x => InterpretadorPedido.Norm(x.Nome) == rn) ?? rotas.FirstOrDefault(x => InterpretadorPedido.Norm(x.Nome).Contains(rn));
                if (r == null) { EnviarPara(chat, "Responsável", $"🤔 Não achei a rota \"{f.Rota}\". Rotas: {string.Join(", ", rotas.Select(x => x.Nome))}."); return null; }
                where += $" and c.rota = {r.Id}";
                filtrosTxt.Add("rota " + r.Nome);
            }
            // Only "pendente" and "pago" add a condition; any other Situacao leaves payment state
            // open.
            if (f.Situacao == "pendente") { where += " and vp.Pago = false"; filtrosTxt.Add("pendentes"); }
            if (f.Situacao == "pago") { where += " and vp.Pago = true"; filtrosTxt.Add("pagos"); }
            // The overdue filter stacks with the payment filter through AND rather than replacing
            // it.
            if (f.Vencidas) { where += " and vp.DataVenc < curdate()"; filtrosTxt.Add("vencidos"); }
            if (f.Obs.Length > 0) {
                // Observations are only searched on sales. The text is passed through
                // AutoComplete.Esc and wrapped in % on both sides, so it matches anywhere in
                // Descricao.
                if (f.Compra) { EnviarPara(chat, "Responsável", "🤔 O filtro por observação só funciona nas vendas."); return null; }
                where += " and vp.Codigo in (select o.Codigo from obs o where o.Venda = 1 and o.Descricao like '%" + AutoComplete.Esc(f.Obs) + "%')";
                filtrosTxt.Add("obs \"" + f.Obs + "\"");
            }
            return where;
        }

        /// <summary>
        /// With an empty list the clause is returned unchanged. Otherwise it keeps orders that have
        /// at least one item of any listed product, and their totals stay whole-order values.
        /// </summary>
        private static string PorProduto(string w, List<int> prods) =>
            prods.Count == 0 ? w : w + " and vp.Codigo in (select vi.Codigo from vendasItens vi where vi.IdProd in (" + string.Join(",", prods) + "))";

        /// <summary>
        /// Throws instead of returning an empty table when the result has no columns or MySql.Error
        /// is set, so callers don't mistake a failed query for "nothing found".
        /// </summary>
        private static DataTable Ler(string q, bool compra) =>
            MySql.ReadMySql(Sql(q, compra), 0) is { Columns.Count: > 0 } t && !MySql.Error ? t : throw new InvalidOperationException("consulta não respondeu");

        /// <summary>
        /// Null and DBNull both become 0, for example a sum over rows that are all null.
        /// </summary>
        private static decimal D(object? v) => v == null || v == DBNull.Value ? 0m : Convert.ToDecimal(v);

        /// <summary>
        /// Example: bruto 100, desc 10, pago 95 shows Líquido 90 and Resta 0, because the remainder
        /// is clamped at zero instead of showing -5.
        /// </summary>
        private static string Totais(decimal bruto, decimal desc, decimal pago) {
            string t = "*TOTAL " + EstiloDoc.Moeda(bruto) + "*";
            if (desc > 0) t += "\nDesconto " + EstiloDoc.Moeda(desc) + " • Líquido " + EstiloDoc.Moeda(bruto - desc);
            // The Pago/Resta line is skipped only when nothing was paid and the net is zero or
            // less.
            if (pago > 0 || bruto - desc > 0) t += "\nPago " + EstiloDoc.Moeda(pago) + " • Resta " + EstiloDoc.Moeda(Math.Max(0, bruto - desc - pago));
            return t;
        }

        // Por cliente (ou fornecedor): quanto faturou — esquece o produto.
        private static string ConsultaClientes(FiltroConsulta f, string w, string titulo, string quem) {
            // One row per client. abertos sums the boolean vp.Pago = false, which gives the number
            // of unpaid orders.
            var dt = Ler("select c.codigo, c.Apelido ape, count(distinct vp.Codigo) n, sum(vp.VlNota) bruto, sum(coalesce(vp.VlDesc,0)) dsc, sum(coalesce(vp.VlPago,0)) pago, sum(vp.Pago = false) abertos from vendasPed vp join clientes c on vp.IdCliente = c.codigo" + w + " group by c.codigo order by ape", f.Compra);
            if (dt.Rows.Count == 0) return $"🔎 Nenhum {quem} com {(f.Compra ? "compra" : "carga")} em {titulo}.";
            var sb = new StringBuilder($"🚚 {(f.Compra ? "Fornecedores" : "Clientes")} com {(f.Compra ? "compra" : "carga")} — {titulo} ({dt.Rows.Count}):\n\n");
            decimal bruto = 0, desc = 0, pago = 0; int n = 0;
            foreach (DataRow r in dt.Rows) {
                var b = D(r["bruto"]);
                bruto += b; desc += D(r["dsc"]); pago += D(r["pago"]);
                // Sums are taken before this check, so totals cover every row while the listing
                // stops after MaxLinhasConsulta entries.
                if (n++ >= MaxLinhasConsulta) continue;
                var qtd = Convert.ToInt32(r["n"]); var abertos = Convert.ToInt32(D(r["abertos"]));
                // The order count shows only when above one; the tick means the client has no open
                // order.
                sb.Append($"• {Convert.ToString(r["ape"])?.Trim()} (#{r["codigo"]}) — {(qtd > 1 ? qtd + " pedidos — " : "")}{EstiloDoc.Moeda(b)}{(abertos == 0 ? " ✅" : "")}\n");
            }
            if (dt.Rows.Count > MaxLinhasConsulta) sb.Append($"… e mais {dt.Rows.Count - MaxLinhasConsulta}\n");
            sb.Append('\n').Append(Totais(bruto, desc, pago));
            return sb.ToString();
        }

        // Por pedido (numa rota, ou os itens de um cliente): lista nº, data, total e o título/obs.
        private static string ConsultaPedidos(FiltroConsulta f, string w, string titulo) {
            // The row count is capped at MaxCharsFala, so totals cover only the rows returned.
            // Sales take the first observation via a subquery; purchases get an empty obs.
            var dt = Ler("select vp.Codigo cod, vp.DataVenda dt, c.Apelido ape, vp.VlNota bruto, coalesce(vp.VlDesc,0) dsc, coalesce(vp.VlPago,0) pago, vp.Pago pg" + (f.Compra ? ", '' obs" : ", (select o.Descricao from obs o where o.Codigo = vp.Codigo and o.Venda = 1 limit 1) obs") + " from vendasPed vp join clientes c on vp.IdCliente = c.codigo" + w + $" order by vp.DataVenda, vp.Codigo limit {MaxCharsFala}", f.Compra);
            if (dt.Rows.Count == 0) return "🔎 Nenhum pedido em " + titulo + ".";
            // The client name is added to each line only when the rows come from more than one
            // client.
            bool outros = dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["ape"])).Distinct().Count() > 1;
            var sb = new StringBuilder($"📋 Pedidos de {(f.Compra ? "compra" : "venda")} — {titulo} ({dt.Rows.Count}):\n\n");
            decimal bruto = 0, desc = 0, pago = 0; int n = 0;
            foreach (DataRow r in dt.Rows) {
                var b = D(r["bruto"]); var d = D(r["dsc"]); var p = D(r["pago"]);
                bruto += b; desc += d; pago += p;
                if (n++ >= MaxLinhasConsulta) continue;
                bool pg = Convert.ToBoolean(r["pg"]);
                var obs = Convert.ToString(r["obs"])?.Trim() ?? "";
                // Paid shows a tick; unpaid with some payment shows "parcial"; otherwise it shows
                // plain pending.
                sb.Append($"{Convert.ToDateTime(r["dt"]):dd/MM/yy}  nº {r["cod"]}  {EstiloDoc.Moeda(b)} {(pg ? "✅" : p > 0 ? "⏳ parcial" : "⏳")}" + (outros ? " — " + Convert.ToString(r["ape"])?.Trim() : "") + (obs.Length > 0 ? " — obs: " + Resumo1(obs) : "") + "\n");
            }
            if (dt.Rows.Count > MaxLinhasConsulta) sb.Append($"… e mais {dt.Rows.Count - MaxLinhasConsulta}\n");
            sb.Append("\n✅ pago  ⏳ pendente\n").Append(Totais(bruto, desc, pago));
            return sb.ToString();
        }

        /// <summary>
        /// o may be null: then only the words in the normalised text can ask for the detailed view.
        /// </summary>
        private static bool PedeDetalhado(JObject o, string texto) =>
            Txt(o?["detalhado"]) == "true" || Regex.IsMatch(InterpretadorPedido.Norm(texto), @"\b(detalhad\w*|detalhe\w*|item a item|linha a linha|cada item|cada venda)\b");

        // O detalhado de produtos: lista item a item (nº, data, cliente, qtd, produto, preço, subtotal) ou gera planilha/PDF
        // quando é muito ou quando o patrão pediu o arquivo.
        private bool ConsultaProdutosDetalhada(Conversas? cv, string chat, FiltroConsulta f, string w, List<int> prods,
            string titulo, string texto, JObject o) {
            // Unlike PorProduto, this filters the item rows themselves, so only items of the cited
            // products are listed and summed.
            string und = prods.Count > 0 ? w + " and vi.IdProd in (" + string.Join(",", prods) + ")" : w;
            // Grouping by vi.Id keeps one row per item line.
            var dt = Ler("select vp.Codigo cod, vp.DataVenda dt, c.Apelido ape, vi.Quant q, p.descricao d, vi.Preco pr, round(vi.Quant * vi.Preco, 2) st, vi.Pg pg from vendasItens vi join produtos p on vi.IdProd = p.codigo join vendasPed vp on vi.Codigo = vp.Codigo join clientes c on vp.IdCliente = c.codigo" + und + " group by vi.Id order by vp.DataVenda, vp.Codigo, p.descricao", f.Compra);
            if (dt.Rows.Count == 0) { EnviarPara(chat, "Responsável", $"🔎 Nenhum item {(f.Compra ? "comprado" : "vendido")} em {titulo}."); return true; }
            decimal vol = dt.Rows.Cast<DataRow>().Sum(r => D(r["q"]));
            decimal tot = dt.Rows.Cast<DataRow>().Sum(r => D(r["st"]));
            // A file is only possible when a conversation is given. Over 40 rows, or a format word
            // in the text or in the formato field, switches to it.
            bool arquivo = cv != null && (dt.Rows.Count > 40 || Regex.IsMatch(InterpretadorPedido.Norm(texto + " " + Txt(o?["formato"])), @"\b(pdf|excel|exel|planilha|xlsx)\b"));
            if (arquivo) {
                var rel = new RelatorioTabela { Titulo = "Produtos " + (f.Compra ? "comprados" : "vendidos") + " (detalhado)", Subtitulo = titulo, Paisagem = true };
                rel.Colunas = [
                    new("Pedido", 1.0, TipoColunaRel.Texto, false),
                    new("Data", 1.0, TipoColunaRel.Data, false),
                    new(f.Compra ? "Fornecedor" : "Cliente", 2.6, TipoColunaRel.Texto, false),
                    new("Quant.", 0.9, TipoColunaRel.Numero, false),
                    new("Produto", 2.8, TipoColunaRel.Texto, false),
                    new("Preço", 1.1, TipoColunaRel.Moeda, false),
                    new("Subtotal", 1.2, TipoColunaRel.Moeda, false),
                    new("Pg", 0.6, TipoColunaRel.Texto, true),
                ];
                // Index 7 is the Pg column, so paid lines are shaded green.
                rel.CorLinha = l => Equals(l[7], "PG") ? Color.FromArgb(226, 244, 230) : null;
                rel.Totais = [("Itens", dt.Rows.Count.ToString()), ("Volumes", EstiloDoc.Qtd(vol)), ("Total", EstiloDoc.Moeda(tot))];
                var tab = rel;
                foreach (DataRow r in dt.Rows)
                    tab.Linhas.Add([
                        Convert.ToInt32(r["cod"]).ToString().PadLeft(6, '0'), Convert.ToDateTime(r["dt"]).Date, Convert.ToString(r["ape"])?.Trim(),
                        D(r["q"]), Convert.ToString(r["d"])?.Trim(), D(r["pr"]), D(r["st"]),
                        Convert.ToBoolean(r["pg"]) ? "PG" : ""]);
                // The file path returns MandarRelatorio's result and skips the text message and
                // Registrar below.
                return MandarRelatorio(cv, tab, "Produtos detalhado", texto, o);
            }
            var sb = new StringBuilder($"🥬 Produtos {(f.Compra ? "comprados" : "vendidos")} (detalhado) — {titulo}:\n\n");
            int n = 0;
            foreach (DataRow r in dt.Rows) {
                if (n++ >= MaxLinhasConsulta) break;
                sb.Append(Convert.ToInt32(r["cod"]).ToString().PadLeft(6, '0') + " • " + Convert.ToDateTime(r["dt"]).ToString("dd/MM") + " • " + Convert.ToString(r["ape"])?.Trim() + " • " + EstiloDoc.Qtd(D(r["q"])) + " " + Convert.ToString(r["d"])?.Trim() +
                    " • " + EstiloDoc.Moeda(D(r["pr"])) + " = " + EstiloDoc.Moeda(D(r["st"])) + (Convert.ToBoolean(r["pg"]) ? " ✅" : "") + "\n");
            }
            // Without a file only MaxLinhasConsulta items are shown, but vol and tot were summed
            // over every row.
            if (dt.Rows.Count > MaxLinhasConsulta) sb.Append($"… e mais {dt.Rows.Count - MaxLinhasConsulta} (peça \"em pdf\")\n");
            sb.Append("\nVolumes " + EstiloDoc.Qtd(vol) + "\n*TOTAL " + EstiloDoc.Moeda(tot) + "*");
            EnviarPara(chat, "Responsável", sb.ToString());
            Registrar($"Responsável consultou {(f.Compra ? "compras" : "vendas")} (produtos detalhado: {titulo}).");
            // Returns true even when nothing was found, because the message was already sent.
            return true;
        }

        // Por produto (ou no todo): quanto passou de cada um — esquece o cliente.
        private static string ConsultaProdutos(FiltroConsulta f, string w, List<int> prods, string titulo) {
            // Same product restriction as the detailed view: only matching item lines are summed.
            string und = prods.Count > 0 ? w + " and vi.IdProd in (" + string.Join(",", prods) + ")" : w;
            var dt = Ler("select p.descricao d, sum(vi.Quant) q, sum(vi.Quant * vi.Preco) t from vendasItens vi join produtos p on vi.IdProd = p.codigo join vendasPed vp on vi.Codigo = vp.Codigo join clientes c on vp.IdCliente = c.codigo" + und + " group by p.codigo order by d", f.Compra);
            if (dt.Rows.Count == 0) return "🔎 Nenhum produto em " + titulo + ".";
            var sb = new StringBuilder($"🥬 Produtos {(f.Compra ? "comprados" : "vendidos")} — {titulo}:\n\n");
            decimal vol = 0, tot = 0; int n = 0;
            foreach (DataRow r in dt.Rows) {
                var q = D(r["q"]); var t = D(r["t"]);
                vol += q; tot += t;
                if (n++ >= MaxLinhasConsulta) continue;
                // The average is per unit and shown only when the quantity is positive, e.g. t 50
                // over q 4 gives 12.50.
                sb.Append($"• {Convert.ToString(r["d"])?.Trim()}: {EstiloDoc.Qtd(q)} — {EstiloDoc.Moeda(t)}{(q > 0 ? " (média " + EstiloDoc.Moeda(Math.Round(t / q, 2)) + ")" : "")}\n");
            }
            if (dt.Rows.Count > MaxLinhasConsulta) sb.Append($"… e mais {dt.Rows.Count - MaxLinhasConsulta}\n");
            sb.Append($"\nVolumes {EstiloDoc.Qtd(vol)}\n*TOTAL {EstiloDoc.Moeda(tot)}*");
            return sb.ToString();
        }

        // O nome sozinho pode bater em mais de um fornecedor: o # desambigua.
        private (int id, string nome) FornecedorDoResponsavel(string nome, string texto, string chat) {
            // A #code of up to six digits in the name or the message overrides the name search,
            // e.g. "#12" gives codigo = 12. At most 8 candidates come back.
            var m = Regex.Match(nome + " " + texto, @"#(\d{1,6})\b");
            string where = m.Success ? "codigo = " + m.Groups[1].Value : "nome like '%" + AutoComplete.Esc(nome) + "%'";
            var dt = MySql.ReadMySql("select codigo, nome from fornecedores where " + where + " order by nome limit 8", 0);
            // A query error (no columns) and no match get the same reply and return (0, "").
            if (dt.Columns.Count == 0 || dt.Rows.Count == 0) { EnviarPara(chat, "Responsável", "🤔 Não achei o fornecedor \"" + nome + "\". Mande o nome de outro jeito ou o código (ex.: #12)."); return (0, ""); }
            if (dt.Rows.Count == 1) return (Convert.ToInt32(dt.Rows[0]["codigo"]), Convert.ToString(dt.Rows[0]["nome"])?.Trim() ?? "");
            // With several hits, a single exact normalised name match is taken; otherwise every
            // candidate is listed and the user is asked to resend with the code.
            string n = InterpretadorPedido.Norm(nome).Trim();
            var exato = dt.Rows.Cast<DataRow>().Where(r => InterpretadorPedido.Norm(Convert.ToString(r["nome"]) ?? "").Trim() == n).ToList();
            if (exato.Count == 1) return (Convert.ToInt32(exato[0]["codigo"]), Convert.ToString(exato[0]["nome"])?.Trim() ?? "");
            EnviarPara(chat, "Responsável", "🤔 Achei mais de um fornecedor para \"" + nome + "\":\n" + string.Join("\n", dt.Rows.Cast<DataRow>().Select(r => $"• #{r["codigo"]} {Convert.ToString(r["nome"])?.Trim()}")) + "\nMande de novo com o código, ex.: \"compras do #12 da semana\"");
            return (0, "");
        }
    }
}
