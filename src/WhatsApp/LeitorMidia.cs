using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;
using Newtonsoft.Json.Linq;

namespace BrinoNor.WhatsApp
{
    /// <summary>
    /// Le o conteudo de midias que chegam no WhatsApp (prints de pedido, comprovantes, etc.) a partir
    /// da resposta em JSON do Google, e cuida das datas dos pedidos lidos.
    /// </summary>
    internal static class LeitorMidia
    {
        private static string Txt(JToken t) { return t == null || t.Type == JTokenType.Null ? "" : ((string)t ?? "").Trim(); }

        public static List<PreferidoLido> LerPreferidos(JToken t)
        {
            if (!(t is JArray pa)) return null;
            var lista = pa.OfType<JObject>()
                .Select(x => new PreferidoLido(Txt(x["escrito"]), Txt(x["produto"])))
                .Where(x => x.Escrito.Length > 0 && x.Produto.Length > 0).ToList();
            // An empty or fully filtered list gives null, not an empty list; an entry needs both
            // "escrito" and "produto".
            return lista.Count > 0 ? lista : null;
        }

        /// <summary>Um pedido do JSON: itens ("quantidade produto") e duvidas. Item marcado com "(?)"
        /// vira pergunta ao operador. Sem itens e sem duvidas: null.</summary>
        public static PedidoLido LerPedido(JToken t)
        {
            if (!(t is JObject po)) return null;
            var itens = new List<string>();
            var duvidas = new List<string>();
            if (po["itens"] is JArray ia)
            {
                foreach (JToken it in ia)
                {
                    string s = it is JObject io
                        ? (Txt(io["quantidade"] ?? io["qtd"]) + " " + Txt(io["produto"] ?? io["nome"])).Trim()
                        : Txt(it);
                    if (s.Length == 0) continue;
                    // Any item containing "(?)" becomes a question to the operator instead of an
                    // item, with the marker removed from the quoted text.
                    if (s.Contains("(?)"))
                        duvidas.Add("Não entendi bem \"" + s.Replace("(?)", "").Trim() + "\". Pode me dizer qual é o produto e quantos?");
                    else
                        itens.Add(s);
                }
            }
            if (po["duvidas"] is JArray da)
            {
                foreach (JToken d in da)
                {
                    string s = d is JObject dob ? Txt(dob["pergunta"] ?? dob["texto"] ?? dob["trecho"]) : Txt(d);
                    if (s.Length > 0) duvidas.Add(s);
                }
            }
            // An order with neither items nor questions is dropped, so a client name alone
            // produces no order.
            if (itens.Count == 0 && duvidas.Count == 0) return null;
            return new PedidoLido(Txt(po["cliente"] ?? po["unidade"]), Txt(po["data"] ?? po["data_entrega"]), Txt(po["oc"]),
                                  itens, Txt(po["campo"]), duvidas.Count > 0 ? duvidas : null);
        }

        /// <summary>
        /// Interpreta a resposta do Google: uma lista de pedidos, ou um objeto com descricao,
        /// comprovante, texto, preferidos e pedidos (ou um pedido so, no proprio objeto).
        /// </summary>
        public static MidiaLida Interpretar(string r)
        {
            string trecho = r.Replace('\n', ' ').Trim();
            // The excerpt is only for the error message; parsing below uses the full reply.
            if (trecho.Length > 90) trecho = trecho.Substring(0, 90) + "…";
            // Takes the span from the first { or [ to the last } or ], so text the model wraps
            // around the JSON (fences, prose) is cut off.
            int ini = r.IndexOfAny(new[] { '{', '[' });
            int fim = Math.Max(r.LastIndexOf('}'), r.LastIndexOf(']'));
            if (ini < 0 || fim <= ini)
                throw new InvalidOperationException("o Google respondeu fora do formato esperado: \"" + trecho + "\"");
            JToken raiz;
            try
            {
                raiz = JsonDoGoogle.Ler(r.Substring(ini, fim - ini + 1));
            }
            catch
            {
                // Any parse failure is reported with the same message as a reply without JSON, so
                // callers handle a single error kind.
                throw new InvalidOperationException("o Google respondeu fora do formato esperado: \"" + trecho + "\"");
            }
            var pedidos = new List<PedidoLido>();
            string descricao = "", texto = "", semItens = "";
            ComprovanteLido comprovante = null;
            List<PreferidoLido> preferidos = null;
            if (raiz is JArray lista)
            {
                pedidos = lista.Select(LerPedido).OfType<PedidoLido>().ToList();
            }
            else if (raiz is JObject obj)
            {
                descricao = Txt(obj["descricao"]);
                comprovante = ComprovanteLido.Ler(obj["comprovante"]);
                texto = Txt(obj["texto"] ?? obj["transcricao"]);
                preferidos = LerPreferidos(obj["preferidos"]);
                if (obj["pedidos"] is JArray pa)
                {
                    pedidos = pa.Select(LerPedido).OfType<PedidoLido>().ToList();
                    // Only the list form reports a client that came with no items; in the
                    // single-object form `semItens` stays empty.
                    semItens = NomeSemItens(pa);
                }
                else
                {
                    // Without a "pedidos" array the object itself is read as one order; LerPedido
                    // returns null when it has no items or questions.
                    PedidoLido unico = LerPedido(obj);
                    if (unico != null) pedidos = new List<PedidoLido> { unico };
                }
            }
            return new MidiaLida(pedidos.Count > 0, descricao, pedidos, texto, semItens, comprovante, preferidos);
        }

        /// <summary>O primeiro cliente da lista que veio com nome mas sem nenhum item nem duvida.</summary>
        private static string NomeSemItens(JArray pa)
        {
            foreach (JToken p in pa)
            {
                if (!(p is JObject po)) continue;
                string nome = Txt(po["cliente"] ?? po["unidade"]);
                bool temItem = po["itens"] is JArray ia && ia.Any(x =>
                    (x is JObject xo ? Txt(xo["produto"] ?? xo["nome"]) : Txt(x)).Length > 0);
                bool temDuvida = po["duvidas"] is JArray da && da.Any(x =>
                    (x is JObject xo ? Txt(xo["pergunta"] ?? xo["texto"] ?? xo["trecho"]) : Txt(x)).Length > 0);
                if (nome.Length > 0 && !temItem && !temDuvida) return nome;
            }
            return "";
        }

        private const string RxNomeDia =
            @"(domingo|segunda|terca|quarta|quinta|sexta|sabado)(?:-feira| feira)?";
        private static readonly string[] DiasSemana =
            { "domingo", "segunda", "terca", "quarta", "quinta", "sexta", "sabado" };

        /// <summary>
        /// Le a data do texto de um pedido. Aceita 2025-12-18, 02-12, 02/12/26, 02-12-2026. Com ano,
        /// so vale de um ano antes a um ano depois de hoje. Sem ano: o mais proximo de hoje.
        /// </summary>
        public static DateTime? LerData(string txt, DateTime hoje)
        {
            txt = (txt ?? "").Trim();
            if (txt.Length == 0) return null;
            int dia, mes, ano = 0;
            // AAAA-MM-DD
            var ym = Regex.Match(txt, @"(?<!\d)(\d{4})-(\d{1,2})-(\d{1,2})(?!\d)");
            if (ym.Success)
            {
                ano = int.Parse(ym.Groups[1].Value);
                mes = int.Parse(ym.Groups[2].Value);
                dia = int.Parse(ym.Groups[3].Value);
            }
            else
            {
                var m = Regex.Match(txt, @"(?<!\d)(\d{1,2})[/\-.](\d{1,2})(?:[/\-.](\d{4}|\d{2}))?(?!\d)");
                if (!m.Success) return null;
                dia = int.Parse(m.Groups[1].Value);
                mes = int.Parse(m.Groups[2].Value);
                if (m.Groups[3].Success)
                {
                    ano = int.Parse(m.Groups[3].Value);
                    // Two-digit years are taken as 20xx, so "02/12/26" becomes 2026 before the
                    // range check against today's year.
                    if (ano < 100) ano += 2000;
                }
            }
            // Day and month are range-checked before any DateTime is built, so "31/02" or "00/05"
            // returns null instead of throwing.
            if (mes < 1 || mes > 12 || dia < 1) return null;
            if (ano > 0)
            {
                // An explicit year more than one year from today's year drops the date altogether
                // instead of clamping it.
                if (ano < hoje.Year - 1 || ano > hoje.Year + 1) return null;
                return dia <= DateTime.DaysInMonth(ano, mes) ? new DateTime(ano, mes, dia) : (DateTime?)null;
            }
            // With no year, the candidates are last year, this year and next year, and the one
            // nearest today wins; for example, "02/01" read on 20/12 gives 2 January of next year
            // (13 days away) rather than this year's. A 29/02 candidate is dropped in years
            // without it.
            DateTime? melhor = null;
            for (int cand = hoje.Year - 1; cand <= hoje.Year + 1; cand++)
                if (dia <= DateTime.DaysInMonth(cand, mes))
                {
                    var d = new DateTime(cand, mes, dia);
                    if (melhor is null || Math.Abs((d - hoje).TotalDays) < Math.Abs((melhor.Value - hoje).TotalDays)) melhor = d;
                }
            return melhor;
        }

        /// <summary>
        /// Calendario dos proximos sete dias, para o comando saber o DIA DA SEMANA de cada data.
        /// </summary>
        public static string Calendario(DateTime hoje)
        {
            var br = new CultureInfo("pt-BR");
            return "Próximos dias: " + string.Join(", ", Enumerable.Range(0, 7).Select(i =>
            {
                DateTime d = hoje.Date.AddDays(i);
                return d.ToString("dddd", br) + " " + d.ToString("dd/MM/yyyy")
                    + (i == 0 ? " (hoje)" : i == 1 ? " (amanhã)" : "");
            })) + ". Dia da semana sem data (\"pedido sábado\", \"para sexta\") = o PRIMEIRO dia com "
                + "esse nome nesta lista (se for hoje, é hoje).";
        }

        /// <summary>As datas dos pedidos pelos TITULOS do print: quando o numero de titulos bate com o
        /// de pedidos, cada pedido fica com a data do seu titulo. `mudou` lista as datas trocadas.</summary>
        public static List<PedidoLido> DatasPelosTitulos(List<PedidoLido> pedidos, string texto, DateTime hoje,
                                                         out string mudou)
        {
            mudou = "";
            if (pedidos.Count == 0) return pedidos;
            List<DateTime> dias = DiasDosTitulos(texto, hoje);
            // Headings are matched to orders by position only, so any mismatch in count leaves
            // every order with the date the model gave rather than risk shifting dates by one
            // column.
            if (dias.Count != pedidos.Count) return pedidos;   // o numero de titulos nao bate
            var novos = new List<PedidoLido>();
            var trocas = new List<string>();
            for (int i = 0; i < pedidos.Count; i++)
            {
                DateTime? do_modelo = LerData(pedidos[i].Data, hoje)?.Date;
                // Both sides are whole dates (LerData's result with .Date applied, and the heading
                // day), so only a real change of day is listed in `mudou`.
                if (do_modelo != dias[i])
                    trocas.Add((do_modelo is null ? "sem data" : do_modelo.Value.ToString("dd/MM")) +
                               " → " + dias[i].ToString("dd/MM"));
                // The date is rewritten as yyyy-MM-dd, which LerData reads back through its first
                // pattern with the year, so the heading date survives Renderizar unchanged.
                novos.Add(pedidos[i] with { Data = dias[i].ToString("yyyy-MM-dd") });
            }
            if (trocas.Count > 0) mudou = string.Join(", ", trocas);
            return novos;
        }

        /// <summary>Os dias dos TITULOS do print, na ordem em que aparecem. Titulo e uma linha curta
        /// com um so dia da semana e, no maximo, uma data; sem data, vale o proximo dia com esse
        /// nome.</summary>
        public static List<DateTime> DiasDosTitulos(string texto, DateTime hoje)
        {
            var dias = new List<DateTime>();
            foreach (string raw in (texto ?? "").Replace("\r", "").Split('\n'))
            {
                string ln = InterpretadorPedido.Norm(raw).Trim();
                // Headings are short, so lines over 70 characters are skipped before any weekday
                // test; a long line that names a day is never counted.
                if (ln.Length == 0 || ln.Length > 70) continue;   // cara de titulo de coluna
                int nDias = 0, idx = -1;
                for (int i = 0; i < DiasSemana.Length; i++)
                    if (Regex.IsMatch(ln, @"\b" + DiasSemana[i] + @"s?\b")) { nDias++; idx = i; }
                // Exactly one weekday name is needed, so a line like "segunda e terca" adds no
                // date and the count no longer matches the order count.
                if (nDias != 1) continue;                          // nenhum ou dois dias na mesma linha: nao e titulo de uma coluna
                // Any digit left once the d/m dates are taken out (a quantity, an order number)
                // marks the line as content, not a column heading.
                if (Regex.IsMatch(RxDataNaLinha.Replace(ln, ""), @"\d")) continue;   // sem numero avulso
                DateTime? datita = RxDataNaLinha.Match(ln) is { Success: true } dm ? LerData(dm.Value, hoje) : null;
                // With no date on the line, the heading means the next day with that name, today
                // included: (idx - DayOfWeek + 7) % 7 gives 0..6 days ahead, so "sexta" read on a
                // Wednesday is 2 days ahead and on a Friday is today.
                DateTime dia = datita ?? hoje.Date.AddDays((idx - (int)hoje.DayOfWeek + 7) % 7);
                dias.Add(dia.Date);
            }
            return dias;
        }

        /// <summary>A data que o TEXTO da mensagem cita. Devolve null quando nao cita nenhuma, ou quando
        /// cita MAIS de uma. Pega: "amanha", "depois de amanha", dia da semana, "dia 17" (o proximo
        /// dia 17) e "17/06" (menos o que parece fracao).</summary>
        public static DateTime? DiaNoTexto(string texto, DateTime hoje)
        {
            string n = InterpretadorPedido.Norm(texto ?? "");
            if (n.Length == 0) return null;
            hoje = hoje.Date;
            var achados = new HashSet<DateTime>();
            // "depois de amanha" is tested first, and the else stops its "amanha" from also adding
            // tomorrow.
            if (Regex.IsMatch(n, @"\bdepois de amanha\b")) achados.Add(hoje.AddDays(2));
            else if (Regex.IsMatch(n, @"\bamanha\b"))      achados.Add(hoje.AddDays(1));
            for (int i = 0; i < DiasSemana.Length; i++)
                if (Regex.IsMatch(n, @"\b" + DiasSemana[i] + @"\b"))
                    achados.Add(hoje.AddDays((i - (int)hoje.DayOfWeek + 7) % 7));
            foreach (Match m in Regex.Matches(n, @"\bdia (\d{1,2})\b(?!/\d)"))
            {
                int d = int.Parse(m.Groups[1].Value);
                for (int mes = 0; mes <= 1; mes++)
                {
                    // "dia N" tries this month and then next month, taking the first that is still
                    // on or after today; a day that does not exist in one month (31, say) falls
                    // through to the next.
                    var ref_m = new DateTime(hoje.Year, hoje.Month, 1).AddMonths(mes);
                    if (d < 1 || d > DateTime.DaysInMonth(ref_m.Year, ref_m.Month)) continue;
                    var cand = new DateTime(ref_m.Year, ref_m.Month, d);
                    if (cand >= hoje) { achados.Add(cand); break; }   // "dia 17" = o proximo dia 17
                }
            }
            foreach (Match m in Regex.Matches(n, @"(?<![\d/])(\d{1,2})/(\d{1,2})(?:/(\d{2,4}))?(?!\d)"))
            {
                if (EhFracao(m, n)) continue;
                var dt = LerData(m.Value, hoje);
                if (dt != null) achados.Add(dt.Value);
            }
            // The HashSet merges mentions that land on the same date, so "amanha, sexta" on a
            // Thursday still counts as one date; two different dates give null.
            return achados.Count == 1 ? achados.First() : null;
        }

        /// <summary>Os dias que o TEXTO pede juntos: um intervalo ("de domingo a sabado", "segunda ate
        /// sexta") da todos os dias dele; dias ligados por virgula ou "e" ("segunda e quarta") dao
        /// os dias citados, quando sao dois ou mais. Vazio quando o texto nao pede varios dias.</summary>
        public static List<DateTime> DiasNoTexto(string texto, DateTime hoje)
        {
            string n = InterpretadorPedido.Norm(texto ?? "");
            hoje = hoje.Date;
            Match rg = Regex.Match(n,
                @"\b" + RxNomeDia + @"\s+(?:a|ate|ao)\s+(?:a\s+|o\s+)?" + RxNomeDia + @"\b");
            if (rg.Success)
            {
                int ini = Array.IndexOf(DiasSemana, rg.Groups[1].Value);
                int fim = Array.IndexOf(DiasSemana, rg.Groups[2].Value);
                // A range from a day to the same day is not taken as a full week; the text then
                // falls through to the list check.
                if (ini >= 0 && fim >= 0 && ini != fim)
                    return Enumerable.Range(0, ((fim - ini + 7) % 7) + 1)
                                     .Select(k => hoje.AddDays(((ini + k) % 7 - (int)hoje.DayOfWeek + 7) % 7))
                                     .ToList();
            }
            // The list branch only applies when two day names are joined by a comma or "e", but
            // then every day named anywhere in the text is collected.
            if (Regex.IsMatch(n, @"\b" + RxNomeDia + @"\s*(?:,|\be\b)\s*" + RxNomeDia + @"\b"))
            {
                var sem = Regex.Matches(n, @"\b" + RxNomeDia + @"\b").Select(m => Array.IndexOf(DiasSemana, m.Groups[1].Value))
                          .Where(i => i >= 0).Distinct().ToList();
                var dias = sem.Select(i => hoje.AddDays((i - (int)hoje.DayOfWeek + 7) % 7)).ToList();
                // A single distinct day is not a list, so "segunda, segunda" gives an empty
                // result.
                if (dias.Count >= 2) return dias;
            }
            return new List<DateTime>();
        }

        /// <summary>Um "d/m" sem ano com cara de fracao (1/2, 2/3, 3/4...) que nao vem logo depois de
        /// "dia", "para", "entrega", "data" e afins.</summary>
        private static bool EhFracao(Match m, string textoNorm)
        {
            // Only a d/m without a year can be a fraction.
            if (!(!m.Groups[3].Success && m.Groups[1].Success && m.Groups[2].Success)) return false;
            int a = int.Parse(m.Groups[1].Value), b = int.Parse(m.Groups[2].Value);
            // The shape must be a proper fraction with a numerator of 3 or less and a denominator
            // of 4 or less: 1/2, 1/3, 2/3, 1/4, 3/4 and so on. "3/2" is kept as a date.
            if (!(a < b && a <= 3 && b <= 4)) return false;
            // Up to 14 normalised characters before the match are checked, so a word like "dia" or
            // "entrega" just before it turns the fraction back into a date.
            string antes = textoNorm.Substring(Math.Max(0, m.Index - 14), Math.Min(14, m.Index));
            return !RxAntesDeData.IsMatch(antes);
        }
        private static readonly Regex RxDataNaLinha = new Regex(@"(?<!\d)\d{1,2}[/\-.]\d{1,2}(?:[/\-.]\d{2,4})?(?!\d)",
            RegexOptions.Compiled);
        private static readonly Regex RxFracao = new Regex(@"(?<![\d/])([1-3])/([2-4])(?![\d/])", RegexOptions.Compiled);
        private static readonly Regex RxAntesDeData = new Regex(@"(?:^|[^a-z])(dia|pra|para|pro|p|entrega|entregar|data|dt|ate)\.?\s*$",
            RegexOptions.Compiled);

        public static bool DataEhFracaoDoTexto(DateTime data, string texto)
        {
            string n = InterpretadorPedido.Norm(texto ?? "");
            foreach (Match m in Regex.Matches(n, @"(?<![\d/])(\d{1,2})/(\d{1,2})(?:/(\d{2,4}))?(?!\d)"))
                if (EhFracao(m, n) && int.Parse(m.Groups[1].Value) == data.Day && int.Parse(m.Groups[2].Value) == data.Month)
                    return true;
            return false;
        }

        /// <summary>
        /// A guarda de DATA de entrega de um pedido: recusa data que ja passou (salvo com
        /// `permitirPassado`, ate 14 dias atras) e data mais de 6 dias a frente. Devolve a data e o
        /// erro (vazio quando vale).</summary>
        public static (DateTime data, string erro) ValidarEntrega(DateTime data, DateTime hoje,
                                                                  bool permitirPassado = false)
        {
            data = data.Date;
            if (data < hoje.Date)
            {
                // Past dates pass only when `permitirPassado` is set and the date is no more than
                // 14 days back; today itself always passes this check.
                if (!(permitirPassado && data >= hoje.Date.AddDays(-14)))
                    return (data, "a data de entrega (" + data.ToString("dd/MM") +
                                 ") já passou, então não lancei (para não trocar o pedido da próxima " +
                                 data.ToString("dddd", new System.Globalization.CultureInfo("pt-BR")).Replace("-feira", "") + ")");
            }
            // The week limit counts from today: today + 6 passes and today + 7 is refused, even
            // when `permitirPassado` is set.
            if (data > hoje.Date.AddDays(6))
                return (data, "a data de entrega (" + data.ToString("dd/MM") + ") está longe demais: as planilhas são só da semana");
            return (data, "");
        }

        /// <summary>
        /// Transforma a leitura do print em texto (a mesma forma que o operador digitaria) para seguir
        /// pelo fluxo comum de interpretacao de pedido. Com mais de um pedido, ou com cliente, cada
        /// pedido vai com cabecalhos de UNIDADE, DATA e OC.
        /// </summary>
        public static string Renderizar(MidiaLida m, DateTime hoje)
        {
            if (!m.EhPedido) return m.Descricao;
            // Headings are written whenever there are several orders or any client name, so a
            // single named order still carries its UNIDADE.
            bool agrupar = m.Pedidos.Count > 1 || m.Pedidos.Any(p => p.Cliente.Length > 0);
            var sb = new StringBuilder();
            foreach (PedidoLido p in m.Pedidos)
            {
                if (agrupar)
                {
                    sb.AppendLine("### UNIDADE: " + (p.Cliente.Length > 0 ? p.Cliente : "(sem nome)"));
                    // The DATA line appears only when the date can be read; an unreadable one is
                    // left out without an error.
                    if (LerData(p.Data, hoje) is DateTime data) sb.AppendLine("### DATA: " + data.ToString("dd/MM/yyyy"));
                    if (p.Oc.Length > 0) sb.AppendLine("### OC: " + p.Oc);
                }
                foreach (string it in p.Itens) sb.AppendLine(it);
            }
            // Questions are returned only when no lines at all were written, and none of the item
            // or heading text is included with them.
            if (sb.Length == 0 && m.Pedidos.Any(p => p.Duvidas != null && p.Duvidas.Count > 0))
                return "❓ " + string.Join(" ", m.Pedidos.SelectMany(p => p.Duvidas ?? new List<string>()));
            return sb.ToString().Trim();
        }
    }
}
