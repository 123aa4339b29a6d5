/*
 * Answers a chat request about vehicle expenses and provides helpers that read prices and products
 * from chat messages. RelatorioGastosVeiculos builds a filtered query from the request's query
 * object, loads the expenses, and either sends a file report or a text summary to the
 * conversation. NumeroDe, ValorNaMensagem and PrecoDaMensagem work as a chain: a price is accepted
 * only if it parses and also appears in the user's own text. ItensDoComando gathers the command's
 * items, and ProdutosDosItens resolves each one against the product catalog, splitting them into
 * found and not found.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using BrinoNor;
using BrinoNor.Impressao;
using BrinoNor.FenbeRo;
using Newtonsoft.Json.Linq;

namespace BrinoNor.WhatsApp
{
    internal sealed partial class RodadaGestor
    {
        // Gastos de veículos: quando o pedido é de arquivo (PDF, impressão...), gera o relatório;
        // senão responde com um resumo em texto.
        private bool RelatorioGastosVeiculos(Conversas cv, RodadaGestor.ComandoResp cmd, string texto)
        {
            string to = cv.Id;
            Newtonsoft.Json.Linq.JObject j = cmd.Consulta;
            RodadaGestor.FiltroConsulta fc = RodadaGestor.LerFiltro(j, cmd);
            (DateTime de, DateTime ate) = PeriodoGastos(fc);
            // The criteria list becomes the subtitle in both outputs, joined with " • ". A
            // single-day period shows one full date; otherwise the range looks like "01/03 a
            // 31/03/2024".
            List<string> criterios = new List<string> { de == ate ? $"{de:dd/MM/yyyy}" : $"{de:dd/MM} a {ate:dd/MM/yyyy}" };
            string where = $" where g.Data between '{de:yyyy-MM-dd}' and '{ate:yyyy-MM-dd}'";
            if (fc.Situacao == "pago") { where += " and g.Pago = true"; criterios.Add("pagos"); }
            if (fc.Situacao == "pendente") { where += " and g.Pago = false"; criterios.Add("pendentes"); }
            string veic = RodadaGestor.Txt(j?["veiculo"]), tipo = RodadaGestor.Txt(j?["tipo"]), local = RodadaGestor.Txt(j?["local"]);
            if (veic.Length > 1 && !Regex.IsMatch(FenbeRo.InterpretadorPedido.Norm(veic), @"^(veiculos?|caminh\w*|carros?|todos)$"))
            { where += $" and (v.nome like '%{AutoComplete.Esc(veic)}%' or replace(v.placa,'-','') like '%{AutoComplete.Esc(veic.Replace("-", ""))}%')"; criterios.Add(veic); }
            if (tipo.Length > 1) { where += $" and t.Descricao like '%{AutoComplete.Esc(tipo)}%'"; criterios.Add(tipo); }
            if (local.Length > 1) { where += $" and l.Descricao like '%{AutoComplete.Esc(local)}%'"; criterios.Add(local); }
            // The left join keeps expenses that have no location, and coalesce labels them 'LOCAL
            // INDEFINIDO'. The text summary checks for that exact label.
            DataTable dt = MySql.ReadMySql("select g.codigo, v.nome, t.Descricao tipo, coalesce(l.Descricao,'LOCAL INDEFINIDO') local, g.valor, g.Data, g.Pago from gastosveiculos g join veiculos v on g.CodVeiculo = v.Codigo join tipogastosveiculo t on g.CodGasto = t.Codigo left join locaisgastosveiculos l on g.Codlocal = l.Codigo" + where + " order by g.Data, g.codigo", 0);
            // A read error still returns true, because the request was handled with a warning to
            // the user.
            if (MySql.Error || dt.Columns.Count == 0) { this.EnviarPara(to, "Responsável", "⚠️ Não consegui ler os gastos de veículos agora."); return true; }
            var gastos = dt.Rows.Cast<DataRow>().Select(r => (cod: Convert.ToInt32(r["codigo"]), veic: Convert.ToString(r["nome"])?.Trim() ?? "", tipo: Convert.ToString(r["tipo"])?.Trim() ?? "",
                                                              local: Convert.ToString(r["local"])?.Trim() ?? "", valor: RodadaGestor.D(r["valor"]), data: Convert.ToDateTime(r["Data"]), pago: Convert.ToBoolean(r["Pago"]))).ToList();
            string sub = string.Join(" • ", criterios);
            decimal totPago = gastos.Where(l => l.pago).Sum(l => l.valor), totPend = gastos.Where(l => !l.pago).Sum(l => l.valor);
            // The file branch comes before the empty check, so a file report is produced even when
            // there are no rows.
            if (PedeRelatorioArquivo(AcaoDoComando(j, texto), texto))
            {
                var rel = new RelatorioTabela
                {
                    Titulo = "Gastos de veículos", Subtitulo = sub,
                    Colunas = new List<ColunaRel> { new("Nº", 0.8, TipoColunaRel.Numero), new("Data", 1.2, TipoColunaRel.Data, true),
                        new("Veículo", 2.4, TipoColunaRel.Texto), new("Tipo", 2.0, TipoColunaRel.Texto), new("Local", 2.2, TipoColunaRel.Texto),
                        new("Valor", 1.4, TipoColunaRel.Moeda), new("Situação", 1.3, TipoColunaRel.Texto, true) },
                    CorLinha = l => Equals(l[6], "PAGO") ? Color.FromArgb(226, 244, 230) : null,
                    Totais = new List<(string, string)>(gastos.GroupBy(l => l.veic).OrderByDescending(g => g.Sum(l => l.valor)).Select(g => (g.Key, EstiloDoc.Moeda(g.Sum(l => l.valor))))) { ("Pendente", EstiloDoc.Moeda(totPend)), ("Pago", EstiloDoc.Moeda(totPago)), ($"TOTAL ({gastos.Count})", EstiloDoc.Moeda(totPago + totPend)) },
                    Paisagem = true
                };
                foreach (var l in gastos) rel.Linhas.Add(new object[] { l.cod, l.data, l.veic, l.tipo, l.local, l.valor, l.pago ? "PAGO" : "PENDENTE" });
                return this.MandarRelatorio(cv, rel, "GastosVeiculos", texto, j);
            }
            // Returns before Registrar, so empty queries are not logged.
            if (gastos.Count == 0) { this.EnviarPara(to, "Responsável", "🔎 Nenhum gasto de veículo (" + sub + ")."); return true; }
            var sb = new StringBuilder($"🚚 Gastos de veículos — {sub} ({gastos.Count}):\n\n");
            // Individual lines appear only up to MaxLinhasNoTexto. Above that limit the message
            // lists only aggregates, and adds a per-type breakdown to make up for the missing
            // detail.
            if (gastos.Count <= MaxLinhasNoTexto) foreach (var l in gastos) sb.Append($"{l.data:dd/MM} nº {l.cod} — {l.veic} — {l.tipo}{(l.local != "LOCAL INDEFINIDO" ? " (" + l.local + ")" : "")} — {EstiloDoc.Moeda(l.valor)}{(l.pago ? " ✅" : "")}\n");
            sb.Append("\nPor veículo:\n");
            foreach (var g in gastos.GroupBy(l => l.veic).OrderByDescending(g => g.Sum(l => l.valor)))
                sb.Append($"• {g.Key}: {EstiloDoc.Moeda(g.Sum(l => l.valor))}\n");
            if (gastos.Count > MaxLinhasNoTexto)
            {
                sb.Append("\nPor tipo:\n");
                foreach (var g in gastos.GroupBy(l => l.tipo).OrderByDescending(g => g.Sum(l => l.valor)))
                    sb.Append($"• {g.Key}: {EstiloDoc.Moeda(g.Sum(l => l.valor))}\n");
            }
            sb.Append($"\nPendente {EstiloDoc.Moeda(totPend)} • Pago {EstiloDoc.Moeda(totPago)}\n*TOTAL {EstiloDoc.Moeda(totPago + totPend)}*");
            this.EnviarPara(to, "Responsável", sb.ToString());
            this.Registrar("Responsável consultou gastos de veículos (" + sub + ").");
            return true;
        }

        // Lê o primeiro número do texto, com vírgula ou ponto como separador decimal ou de milhar.
        internal static decimal? NumeroDe(string s)
        {
            // Takes only the first digit group, so "2 por 3,50" yields 2. An input with no digits
            // returns null.
            string r = (s ?? "").Replace("R$", ""), g = Regex.Match(r, @"\d+(?:[.,]\d+)*").Value;
            if (g.Length == 0) return null;
            // When both separators are present, the one that appears last is the decimal
            // separator. "1.234,56" and "1,234.56" both become 1234.56.
            if (g.Contains('.') && g.Contains(','))
                g = g.LastIndexOf(',') > g.LastIndexOf('.') ? g.Replace(".", "").Replace(',', '.') : g.Replace(",", "");
            else if (g.Contains(','))
                g = g.Count(c => c == ',') > 1 ? g.Replace(",", "") : g.Replace(',', '.');
            else if (g.Contains('.'))
            {   // grupo de milhar sem centavos: "1.234" → 1234 (não é 1,234)
                // "0.500" does not match because the first digit must be 1–9, so it stays 0.5.
                // "12.5" also stays decimal, while "1.2.3" loses its dots and becomes 123.
                if (Regex.IsMatch(g, @"^[1-9]\d{0,2}(\.\d{3})+$")) g = g.Replace(".", "");
                else if (g.Count(c => c == '.') > 1) g = g.Replace(".", "");
            }
            // The invariant culture is used because at this point the string has been normalised
            // to use "." as the only decimal separator.
            if (!decimal.TryParse(g, NumberStyles.Float, CultureInfo.InvariantCulture, out var n)) return null;
            return n;
        }

        // Diz se o valor aparece no texto, em algarismos ou por extenso.
        internal static bool ValorNaMensagem(decimal v, string texto)
        {
            string mNorm = texto ?? "";
            // The number is tried in several spellings, each with dot and comma, plus the pt-BR
            // thousands form. For v = 1234 the forms include "1234", "1234,00", "1234.0" and
            // "1.234".
            var formas = new[] { v.ToString("0.##", CultureInfo.InvariantCulture), v.ToString("0.##", CultureInfo.InvariantCulture).Replace('.', ','),
                v.ToString("0.00", CultureInfo.InvariantCulture), v.ToString("0.00", CultureInfo.InvariantCulture).Replace('.', ','),
                v.ToString("0.0", CultureInfo.InvariantCulture), v.ToString("0.0", CultureInfo.InvariantCulture).Replace('.', ','),
                v.ToString("0", CultureInfo.InvariantCulture), v.ToString("N0", new CultureInfo("pt-BR")) };
            // The lookarounds stop a match inside a longer number: for 1234, "11234" and "12345"
            // are rejected. The bare "0" form is skipped.
            if (formas.Distinct().Any(f => f.Length > 0 && f != "0" && Regex.IsMatch(mNorm, @"(?<![\d.,])" + Regex.Escape(f) + @"(?!\d)")))
                return true;
            // "185" também pode vir escrito por extenso ("cento e oitenta e cinco").
            var tok = Regex.Split(FenbeRo.InterpretadorPedido.Norm(mNorm), @"[^a-z]+").Where(x => x.Length > 0).ToArray();
            decimal soma = 0; bool achou = false;
            foreach (var t in tok)
            {
                // Consecutive number words are summed, and "e" is skipped only after a number
                // word. Any other token resets the sum. The method returns true as soon as a
                // running sum equals v, so a prefix of a longer spelled-out number is enough.
                if (NumerosEscritos.TryGetValue(t, out var w)) { soma += w; achou = true; if (soma == v) return true; }
                else if (t == "e" && achou) continue;
                else { soma = 0; achou = false; }
            }
            return false;
        }

        /// <summary>
        /// Returns null with an empty motivo when no price was given. It returns null with motivo
        /// set when the price is unreadable, negative or absent from the text. Otherwise it returns
        /// the parsed price.
        /// </summary>
        internal static decimal? PrecoDaMensagem(string precoTxt, string texto, out string motivo)
        {
            motivo = "";
            if (string.IsNullOrWhiteSpace(precoTxt)) return null;
            decimal? p = NumeroDe(precoTxt);
            if (p == null || p < 0) { motivo = "não entendi o preço \"" + precoTxt + "\""; return null; }
            // Preço dito em centavos no próprio texto ("190 centavos" → 1,90).
            foreach (Match mc in Regex.Matches(FenbeRo.InterpretadorPedido.Norm(texto), @"(\d+(?:[.,]\d+)?)\s*centavos?"))
            {
                decimal? c = NumeroDe(mc.Groups[1].Value); if (c == null) continue;
                // Values of 1 or more are read as cents; smaller ones are kept as they are. For
                // "190 centavos", a price of 1.9 or 190 both return 1.90, and "0,5 centavos" keeps
                // 0.5.
                decimal inteirado = c >= 1 ? c.Value / 100 : c.Value;
                if (p == c || p == inteirado || p == c.Value / 100) return Math.Round(inteirado, 4);
            }
            // The motivo text shows the price in pt-BR format, for example "1,5".
            if (!ValorNaMensagem(p.Value, texto)) { motivo = "o preço " + p.Value.ToString("0.##", new CultureInfo("pt-BR")) + " não está na sua mensagem"; return null; }
            return p;
        }

        // Itens do comando: a lista "itens" da consulta ou, sem ela, os produtos com seus preços.
        private static List<ItemMsg> ItensDoComando(ComandoResp cmd)
        {
            var itens = new List<ItemMsg>();
            // Entries without a product name are skipped. The quantity is stored both parsed and
            // as raw text, and the price stays as raw text for PrecoDaMensagem.
            if (cmd.Consulta?["itens"] is JArray arr)
                foreach (var t in arr)
                    if (t is JObject j && Txt(j["produto"]).Length > 0)
                        itens.Add(new ItemMsg(Txt(j["produto"]), NumeroDe(Txt(j["quantidade"])), null, Txt(j["quantidade"]), Txt(j["preco"])));
            // Falls back to cmd.Produtos only when "itens" gave no usable entry, and then without
            // quantities.
            if (itens.Count == 0)
                foreach (var (produto, preco) in cmd.Produtos)
                    itens.Add(new ItemMsg(produto, null, null, "", preco));
            return itens;
        }

        // Busca cada item do comando nos cadastros do sistema (catálogo com sinônimos); o que não for
        // encontrado volta em naoAchei.
        private static List<(int cod, string nome, ItemMsg src)> ProdutosDosItens(int pessoa, bool compra,
            List<ItemMsg> itens, out List<string> naoAchei)
        {
            naoAchei = new List<string>();
            var achados = new List<(int cod, string nome, ItemMsg src)>();
            var catalogo = PedidoServico.CarregarProdutosComSinonimos();
            var info = PedidoServico.CarregarProdutosInfo();
            // A purchase uses a blank client with no conversion data. A sale loads the person's
            // client record.
            var c = !compra ? ClienteRepository.LoadCliente(pessoa)
                                    : new Client { Id = 0, Nome = "", ConversionData = new Dictionary<string, ConversionInfo>() };
            // If the sale's client is not found (Id 0), a blank client carrying the person's id is
            // used instead, so interpretation still runs.
            if (c.Id == 0) c = new Client { Id = compra ? 0 : pessoa, Nome = "", ConversionData = new Dictionary<string, ConversionInfo>() };
            foreach (var it in itens)
            {
                // Each name is interpreted as a one-unit order with an empty history. It counts as
                // found only when exactly one result has a code and is not marked NaoEncontrado;
                // any other outcome adds the name to naoAchei.
                var pri = PedidoServico.Interpretar("1 " + it.Produto, c, catalogo, info, new Dictionary<int, HistProduto>());
                if (pri.Count == 1 && pri[0].Codigo is int cod && !pri[0].NaoEncontrado) achados.Add((cod, pri[0].Nome, it));
                else naoAchei.Add(it.Produto);
            }
            return achados;
        }
    }
}
