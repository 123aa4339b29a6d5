/*
 * Answers a customer's request for their list of orders, either the ones still open or those from
 * a month, as a text summary, as a single order, or as a PDF. MesCitado turns the wording into a
 * date range. TratarListaDeNotas checks that the chat comes from the customer's registered phone,
 * refuses requests for another customer and narrows the list to one store when the text names it.
 * MandarListaDeNotas then reads the orders, builds the summary and sends it, or sends one order,
 * or builds a PDF of all the orders plus a summary page and queues it. Repeated PDF requests are
 * blocked through notasMandadas, and test mode (Config.SoObservar) only warns the responsible
 * person.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrinoNor.Impressao;
using BrinoNor.FenbeRo;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace BrinoNor.WhatsApp;

internal sealed partial class RodadaGestor
{
    // ------- pedidos de lista de notas (em aberto ou por mês, em PDF ou em texto) --------

    // o mês que o cliente citou no pedido ("de julho", "mes passado", "mes 7")
    private static (System.DateTime De, System.DateTime Ate, string Nome)? MesCitado(string t)
    {
        // Today is read once, so every branch works from the same date. On any day in March, "mes
        // passado" gives the 1st of February of the same year.
        var hoje = System.DateTime.Today;
        System.DateTime mes;
        // Going back from day 1 with AddMonths also crosses the year correctly: in January this
        // yields the 1st of December of the previous year.
        if (System.Text.RegularExpressions.Regex.IsMatch(t, @"\bmes (passado|anterior)\b|\bultimo mes\b"))
            mes = new System.DateTime(hoje.Year, hoje.Month, 1).AddMonths(-1);
        else
        {
            // uma data inteira no pedido ("de 01/08") não conta como nome de mês; sem o ano, um mês que ainda não chegou é do ano passado
            var nomeMes = RxDiaDeMes.IsMatch(t) ? null : RxNomeMes.Match(t);
            // The month index is 1-based because IndexOf is 0-based. Today in May, "julho" gives
            // index 7 > 5, so the month is July of last year.
            if (nomeMes != null && nomeMes.Success)
            {
                var indice = System.Array.IndexOf(NomesMeses, nomeMes.Groups[1].Value) + 1;
                mes = new System.DateTime(indice > hoje.Month ? hoje.Year - 1 : hoje.Year, indice, 1);
            }
            else
            {
                // A number outside 1..12 fails here but still matches the bare "mes" check below.
                // For example, "mes 13" ends up as the current month rather than returning null.
                var numero = System.Text.RegularExpressions.Regex.Match(t, @"\bmes (\d{1,2})\b");
                if (numero.Success && int.TryParse(numero.Groups[1].Value, out var m) && m >= 1 && m <= 12) mes = new System.DateTime(m > hoje.Month ? hoje.Year - 1 : hoje.Year, m, 1);
                else if (System.Text.RegularExpressions.Regex.IsMatch(t, @"\bmes\b"))
                    mes = new System.DateTime(hoje.Year, hoje.Month, 1);
                else return null;
            }
        }

        // Ate is the last day of the month, found by going one month forward and one day back. For
        // February in a leap year that is the 29th. The name is the month name, a slash and the
        // year.
        return (mes, mes.AddMonths(1).AddDays(-1), $"{NomeMes(mes.Month)}/{mes.Year}");
    }

    /// <summary>
    /// Only month 3 gets a different display spelling. The same NomesMeses table is still used
    /// unchanged for matching in MesCitado.
    /// </summary>
    private static string NomeMes(int m) => m == 3 ? "março" : NomesMeses[m - 1];

    // ---------- o cliente pede a lista de notas: manda direto quando a conversa é do telefone cadastrado dele, com um PDF
    // (até 60 notas) e um resumo (até 25 linhas); só entram as vendas até hoje. ----------------------------------------------
    private bool TratarListaDeNotas(ClienteRodada c, RodadaItem it, string chat, string texto, PedidoDeLista p)
    {
        // The description comes from PedidoDeLista, so every diagnostic and reply below names the
        // request the same way.
        var oQue = "as notas " + p.Descricao;
        var cel = CelularDaConversa(chat, c);
        // An empty number means the chat is not the customer's registered phone. False leaves the
        // request unhandled by this path.
        if (cel.Length == 0)
        {
            Diagnostico(c.Apelido + " pediu " + oQue + ", mas a conversa não é do telefone cadastrado dele → não mandei sozinha.");
            return false;
        }
        var lojas = LojasParaNotas(c, cel);
        // pedido de nota que é pedido de outro cliente: não deve gerar em nome do que está conversando, recusa
        var outro = PedeDeOutroCliente(texto, lojas);
        // A refusal counts as handled, so this returns true even though no list is sent.
        if (outro != null)
        {
            RecusarNotaDeOutro(c, it, chat, oQue, $"pediu {oQue} de \"{outro}\"");
            return true;
        }
        // The narrowing happens only when exactly one store name (normalized, at least 3
        // characters) appears in the text. Zero or several matches keep every store.
        var tn = InterpretadorPedido.Norm(texto); // o nome de uma das lojas no texto deixa a lista só com essa loja
        if (lojas.Count > 1)
        {
            var soEssa = lojas.Where(l =>
            {
                var n = InterpretadorPedido.Norm(l.Item2).Trim();
                return n != null && n.Length >= 3 && tn.Contains(n);
            }).ToList();
            if (soEssa is { Count: 1 }) lojas = soEssa;
        }

        return MandarListaDeNotas(c, it, chat, cel, lojas, p);
    }

    // lê os pedidos das lojas: em aberto ou por período de venda; null (erro ao ler o banco) é diferente de lista vazia (não tem nota)
    private static List<NotaDaLista> LerNotasDaLista(List<(int, string, string)> lojas, PedidoDeLista p)
    {
        // Store ids are integers and are joined straight into the SQL. Cancelled orders and sales
        // dated after today never enter the list.
        var filtro = "Cancelado = 0 and IdCliente in (" + string.Join(",", lojas.Select(l => l.Item1)) + ") and date(DataVenda) <= curdate()";
        if (p.Pendentes)
            filtro += " and Pago = false";
        // The date range is applied only when both ends are set, and BETWEEN includes both the
        // first and last day.
        if (p.De is { } de && p.Ate is { } ate)
            filtro += $" and date(DataVenda) between '{de:yyyy-MM-dd}' and '{ate:yyyy-MM-dd}'";

        // uma a mais que o máximo, para saber se a lista foi cortada
        var tabela = MySql.ReadMySql("select codigo, IdCliente, DataVenda, coalesce(VlNota,0) VlNota, coalesce(VlDesc,0) VlDesc, coalesce(VlPago,0) VlPago, Pago" +
            $" from vendasPed where {filtro} order by DataVenda, codigo limit {MaxNotasNaLista + 1}", 0);
        // A result with no columns is how a failed read shows up here. Returning null lets the
        // caller tell an error apart from an empty list.
        if (tabela.Columns.Count == 0)
            return null;

        // An id with no name in the store list is shown as "#" followed by the id.
        var nomes = lojas.ToDictionary(l => l.Item1, l => l.Item2);
        var notas = new List<NotaDaLista>();
        foreach (DataRow linha in tabela.Rows)
        {
            var cliente = Convert.ToInt32(linha["IdCliente"]);
            // The value is the note total minus the discount. coalesce in the query turns missing
            // amounts into 0, so the subtraction never sees DBNull.
            notas.Add(new NotaDaLista(Convert.ToInt32(linha["codigo"]), Convert.ToDateTime(linha["DataVenda"]), cliente,
                nomes.GetValueOrDefault(cliente, "#" + cliente),
                Convert.ToDecimal(linha["VlNota"]) - Convert.ToDecimal(linha["VlDesc"]), Convert.ToDecimal(linha["VlPago"]), Convert.ToBoolean(linha["Pago"])));
        }
        return notas;
    }

    /// <summary>
    /// Builds the WhatsApp text with at most MaxLinhasNoTexto lines. In open-orders mode each line
    /// shows what remains, plus the original value and the amount paid when the order is partly
    /// paid. Otherwise each line shows the full value and a paid mark.
    /// </summary>
    private static string ResumoDasNotas(string apelido, PedidoDeLista p, List<NotaDaLista> notas, bool variasLojas, bool cortado)
    {
        var sb = new System.Text.StringBuilder();
        sb.Append($"📄 Notas {p.Descricao} — {apelido}\n\n");
        foreach (var n in notas.Take(MaxLinhasNoTexto))
        {
            sb.Append($"{n.Data:dd/MM/yy}  nº {n.Codigo}  {EstiloDoc.Moeda(p.Pendentes ? n.Resta : n.Valor)}");
            if (p.Pendentes && n.Pago > 0)
                sb.Append($" (de {EstiloDoc.Moeda(n.Valor)}, já pago {EstiloDoc.Moeda(n.Pago)})");
            else if (!p.Pendentes && n.Quitado)
                sb.Append(" ✅ pago");
            if (variasLojas)
                sb.Append($" — {n.Loja}");
            sb.Append('\n');
        }
        // With 40 notes and a limit of 25 lines, the last line reads "… e mais 15", pointing to
        // the PDF for the rest.
        if (notas.Count > MaxLinhasNoTexto)
            sb.Append($"… e mais {notas.Count - MaxLinhasNoTexto} (estão no PDF)\n");

        if (p.Pendentes)
            sb.Append($"\n*TOTAL EM ABERTO {EstiloDoc.Moeda(notas.Sum(n => n.Resta))}*");
        else
        {
            // In month mode the total is the sum of full values, and the open amount is added only
            // when something is still owed.
            sb.Append($"\n*TOTAL {EstiloDoc.Moeda(notas.Sum(n => n.Valor))}*");
            var emAberto = notas.Sum(n => n.Resta);
            if (emAberto > 0)
                sb.Append($"\nEm aberto: {EstiloDoc.Moeda(emAberto)}");
        }
        // cortado means the database had more than MaxNotasNaLista matching orders, not more than
        // the text line limit.
        if (cortado)
            sb.Append($"\n(mostrei as {MaxNotasNaLista} primeiras)");
        return sb.ToString();
    }

    /// <summary>
    /// paraResponsavel sends the result to the responsible person instead of the customer. It skips
    /// the repeat block and test mode, and does not stamp notasMandadas. False always means nothing
    /// was sent and the request goes on to the responsible person.
    /// </summary>
    private bool MandarListaDeNotas(ClienteRodada c, RodadaItem it, string chat, string cel, List<(int, string, string)> lojas, PedidoDeLista p, bool paraResponsavel = false)
    {
        var oQue = "as notas " + p.Descricao;
        var lidas = LerNotasDaLista(lojas, p);
        if (lidas == null)
        {
            Diagnostico(c.Apelido + " pediu " + oQue + ", mas deu erro ao ler os pedidos no banco → segue para o responsável.");
            return false;
        }
        // The read fetches one extra row, so having more than the maximum is the signal that the
        // list was cut.
        var cortado = lidas.Count > MaxNotasNaLista;
        var notas = lidas.Take(MaxNotasNaLista).ToList();
        // Counts only stores that actually have notes in the result. A multi-store request whose
        // notes all belong to one store shows no store column.
        var variasLojas = notas.Select(n => n.Cliente).Distinct().Count() > 1;
        var apelido = lojas.Count == 1 ? lojas[0].Item2 : c.Apelido;
        var destino = paraResponsavel ? "Responsável" : c.Apelido;
        // The key ties the repeat check to the exact store ids and request description. The same
        // month asked for again, or narrowed to one store, gets a different key.
        var chave = "lista|" + string.Join(",", lojas.Select(l => l.Item1)) + "|" + p.Descricao;

        // The empty-list wording depends on the recipient and the mode: open orders with no month
        // get the plain "none open" reply.
        if (notas.Count == 0)
        {
            string msg;
            if (paraResponsavel)
                msg = $"🔎 {apelido} não tem nota {p.Descricao}.";
            else if (!p.Pendentes)
                msg = "Não achei pedido seu " + p.Descricao + " 🤔";
            else
                msg = p.De == null ? "Você não tem nenhuma nota em aberto 😊" : "Você não tem nota " + p.Descricao + " 😊";
            return Responder(msg, "respondi que não tem nota " + p.Descricao);
        }

        var resumo = ResumoDasNotas(apelido, p, notas, variasLojas, cortado);
        // Text-only requests stop here with the summary. Responder does not stamp them, so a later
        // PDF request is not blocked.
        if (p.SoTexto)
            return Responder(resumo, $"mandei o resumo ({notas.Count} nota(s))");

        // o mesmo pedido de novo em menos de meia hora não gera tudo outra vez
        if (!paraResponsavel && notasMandadas.TryGetValue(chave, out var quando) && Agora() - quando < 1800)
            return Responder("Já te mandei " + oQue + " agora há pouco aqui na conversa 😊", "já tinha mandado");

        // In test mode the responsible person sees what would go out: a photo for one note, a PDF
        // otherwise, plus the summary.
        if (Config.SoObservar && !paraResponsavel)
        {
            AvisarResponsavel($"🧾 {c.Apelido} pediu {oQue}: eu mandaria {(notas.Count == 1 ? "a foto da nota" : $"um PDF com {notas.Count} notas")} e este resumo:\n\n{resumo}\n\n🧪 Modo teste: não mandei nada ao cliente. (#{c.Codigo})");
            it.UltimaAcao = $"Pediu {oQue} — mandaria {notas.Count} nota(s) (teste, não enviei)";
            Registrar($"{c.Apelido} pediu {oQue} → mandaria {notas.Count} nota(s) (teste: não enviei ao cliente).");
            return true;
        }

        // uma nota só: vai a própria nota e o resumo
        if (notas.Count == 1)
        {
            var unica = notas[0];
            // A single order is sent on its own through MandarNotaDoPedido, and the summary
            // follows only if that succeeded.
            if (!MandarNotaDoPedido(c, it, chat, cel, false, (unica.Codigo, unica.Data, unica.Cliente), paraResponsavel))
                return false;
            EnviarPara(chat, destino, resumo);
            return true;
        }

        try
        {
            var pasta = Path.Combine("C:\\BrinoNor", "WhatsApp", "Pedidos");
            Directory.CreateDirectory(pasta);
            // "/" becomes "-" and any character invalid in a file name splits the text, which is
            // rejoined with "_". The same request for the same store overwrites the earlier file.
            var nomeArquivo = string.Join("_", ("Notas " + p.Descricao + " " + apelido).Replace("/", "-").Split(Path.GetInvalidFileNameChars()));
            var caminho = Path.Combine(pasta, nomeArquivo + ".pdf");
            // Counts orders whose document could not be built. They are left out of the PDF but
            // stay in the summary page and the text.
            var falharam = 0;
            using (var pdf = new PdfDocument())
            {
                pdf.Info.Title = "Notas " + p.Descricao + " - " + apelido;
                foreach (var n in notas)
                {
                    var doc = DocumentoDoPedido(n.Codigo, n.Cliente);
                    if (doc == null)
                        falharam++;
                    else
                        GeradorDocumento.AdicionarPdf(pdf, doc);
                }
                // If no page at all was built the PDF is not saved. The using block still disposes
                // it.
                if (falharam == notas.Count)
                {
                    Diagnostico($"{c.Apelido} pediu {oQue}, mas não consegui montar nenhuma das {notas.Count} notas → segue para o responsável.");
                    return false;
                }
                // The summary page goes after all the order pages and uses the full note list,
                // including the failed ones.
                AdicionarResumoPdf(pdf, apelido, p, notas, variasLojas, cortado);
                pdf.Save(caminho);
            }
            if (falharam > 0)
                Diagnostico($"{c.Apelido} pediu {oQue}: {falharam} de {notas.Count} notas não montaram e ficaram fora do PDF (estão no resumo).");

            // The summary text and the saved file path are queued together for the phone number
            // found for this conversation.
            if (!SaidaGlobal.EnfileirarArquivo(resumo, cel, caminho, true, true))
            {
                Diagnostico(c.Apelido + " pediu " + oQue + ", mas não consegui colocar o PDF na fila do WhatsApp → segue para o responsável.");
                return false;
            }

            var feito = $"mandei o PDF com {notas.Count - falharam} nota(s) {p.Descricao} e o resumo";
            if (paraResponsavel)
            {
                Registrar($"Responsável pediu {oQue} de {apelido} → {feito}.");
                return true;
            }
            // Only a successful customer PDF stamps the key that the half-hour check reads.
            notasMandadas[chave] = Agora();
            it.UltimaAcao = "Pediu " + oQue + " — " + feito;
            Registrar($"{c.Apelido} pediu {oQue} → {feito}.");
            return true;
        }
        catch (Exception ex)
        {
            // Any exception while building or saving the PDF is reported and handed on as not
            // sent.
            Diagnostico($"{c.Apelido} pediu {oQue}, mas deu erro ao gerar o PDF ({ex.Message}) → segue para o responsável.");
            return false;
        }

        // no modo teste só avisa o responsável; senão manda a mensagem e guarda o que foi feito
        bool Responder(string msg, string acao)
        {
            if (Config.SoObservar && !paraResponsavel)
            {
                AvisarResponsavel($"🧾 {c.Apelido} pediu {oQue}: eu responderia:\n\n{msg}\n\n🧪 Modo teste: não mandei nada ao cliente. (#{c.Codigo})");
                it.UltimaAcao = $"Pediu {oQue} — {acao} (teste, não enviei)";
                Registrar($"{c.Apelido} pediu {oQue} → {acao} (teste: não enviei ao cliente).");
                return true;
            }
            EnviarPara(chat, destino, msg);
            if (paraResponsavel)
            {
                Registrar($"Responsável pediu {oQue} de {apelido} → {acao}.");
                return true;
            }
            // "já tinha mandado" does not refresh the time, so the window keeps counting from the
            // real send.
            if (acao != "já tinha mandado" && !p.SoTexto)
                notasMandadas[chave] = Agora();
            it.UltimaAcao = "Pediu " + oQue + " — " + acao;
            Registrar($"{c.Apelido} pediu {oQue} → {acao}.");
            return true;
        }
    }

    // monta o documento de um pedido, só se o pedido for mesmo do cliente da lista
    private DocumentoImpressao DocumentoDoPedido(int codVenda, int dono)
    {
        var relatorios = new RelatoriosImpressao(codVenda.ToString(), "", true);
        var linhas = relatorios.Clientes(TipoRelatorioImpressao.Pedidos);
        if (linhas == null || linhas.Rows.Count != 1 || Convert.ToInt32(linhas.Rows[0]["IdCli"]) != dono)
        {
            Diagnostico($"Pedido nº {codVenda} não conferiu com o cliente #{dono} → ficou fora.");
            return null;
        }
        // Montar signals failure by returning null, with the reason in erro.
        var doc = relatorios.Montar(TipoRelatorioImpressao.Pedidos, linhas.Rows[0], out var erro);
        if (doc == null)
            Diagnostico($"Não consegui montar o pedido nº {codVenda} ({erro.Trim()}).");
        return doc;
    }

    // a página de resumo no fim do PDF: uma linha por nota e o total
    private static void AdicionarResumoPdf(PdfDocument arquivo, string apelido, PedidoDeLista p, List<NotaDaLista> notas, bool variasLojas, bool cortado)
    {
        XColor Cor(System.Drawing.Color cor) => XColor.FromArgb(cor.A, cor.R, cor.G, cor.B);

        var fTitulo = new XFont("Arial", 13, XFontStyleEx.Bold);
        var fSub = new XFont("Arial", 9, XFontStyleEx.Regular);
        var fCab = new XFont("Arial", 8.5, XFontStyleEx.Bold);
        var fLinha = new XFont("Arial", 9.5, XFontStyleEx.Regular);
        var fTotal = new XFont("Arial", 12, XFontStyleEx.Bold);
        XBrush texto = new XSolidBrush(Cor(EstiloDoc.Texto));
        XBrush suave = new XSolidBrush(Cor(EstiloDoc.Suave));
        XBrush acento = new XSolidBrush(Cor(EstiloDoc.Acento));
        XBrush zebra = new XSolidBrush(Cor(EstiloDoc.Zebra));
        XBrush verde = new XSolidBrush(Cor(EstiloDoc.Verde));
        XBrush fundoCab = new XSolidBrush(Cor(EstiloDoc.AcentoClaro));
        var borda = new XPen(Cor(EstiloDoc.Borda), 0.6);
        var esq = new XStringFormat { Alignment = XStringAlignment.Near, LineAlignment = XLineAlignment.Center };
        var dir = new XStringFormat { Alignment = XStringAlignment.Far, LineAlignment = XLineAlignment.Center };

        PdfPage page = null;
        XGraphics g = null;
        double largura = 0, margem = 0, y = 0, fim = 0;
        double xData = 0, xNum = 0, xLoja = 0, xValorFim = 0, xSitFim = 0;

        void NovaPagina(bool primeira)
        {
            // The graphics for the previous page are disposed before a new page is added. The
            // final page's graphics are disposed at the end of the method.
            g?.Dispose();
            page = arquivo.AddPage();
            page.Size = PageSize.A5;
            g = XGraphics.FromPdfPage(page);
            largura = page.Width.Point;
            // The A5 width is about 420 points, so the margin rounds to about 20 points.
            margem = Math.Round(largura * 0.048);
            fim = page.Height.Point - 40;
            y = GeradorDocumento.CabecalhoPdf(page, g) + 12;
            if (primeira)
            {
                g.DrawString("Notas " + p.Descricao, fTitulo, acento, new XRect(margem, y, largura - 2 * margem, 18), esq);
                y += 20;
                g.DrawString($"{apelido}   •   {notas.Count} nota(s)   •   emitido em {DateTime.Now:dd/MM/yyyy HH:mm}", fSub, suave, new XRect(margem, y, largura - 2 * margem, 14), esq);
                y += 22;
            }

            xData = margem + 6;
            xNum = margem + 70;
            xLoja = margem + 130;
            xSitFim = largura - margem - 6;
            // In open-orders mode there is no status column, so the value column ends at the right
            // edge. Otherwise it ends 52 points earlier to leave room for the status.
            xValorFim = xSitFim - (p.Pendentes ? 0 : 52);

            g.DrawRectangle(fundoCab, margem, y, largura - 2 * margem, 17);
            g.DrawString("DATA", fCab, acento, new XRect(xData, y, 60, 17), esq);
            g.DrawString("PEDIDO", fCab, acento, new XRect(xNum, y, 60, 17), esq);
            if (variasLojas)
                g.DrawString("LOJA", fCab, acento, new XRect(xLoja, y, xValorFim - xLoja - 80, 17), esq);
            g.DrawString(p.Pendentes ? "EM ABERTO" : "VALOR", fCab, acento, new XRect(xValorFim - 100, y, 100, 17), dir);
            if (!p.Pendentes)
                g.DrawString("SITUAÇÃO", fCab, acento, new XRect(xSitFim - 50, y, 50, 17), dir);
            y += 17;
        }

        NovaPagina(true);
        var linha = 0;
        foreach (var n in notas)
        {
            // Checks whether the next row still fits above fim. fim is 40 points from the bottom
            // edge.
            if (y + 17 > fim)
                NovaPagina(false);
            // Rows are shaded alternately, starting with the second row.
            if (linha++ % 2 == 1)
                g.DrawRectangle(zebra, margem, y, largura - 2 * margem, 17);
            g.DrawString(n.Data.ToString("dd/MM/yy"), fLinha, texto, new XRect(xData, y, 60, 17), esq);
            g.DrawString(n.Codigo.ToString(), fLinha, texto, new XRect(xNum, y, 60, 17), esq);
            if (variasLojas)
                g.DrawString(n.Loja, fLinha, suave, new XRect(xLoja, y, xValorFim - xLoja - 80, 17), esq);
            g.DrawString(EstiloDoc.Moeda(p.Pendentes ? n.Resta : n.Valor), fLinha, texto, new XRect(xValorFim - 100, y, 100, 17), dir);
            if (!p.Pendentes)
                g.DrawString(n.Quitado ? "pago" : "em aberto", fLinha, n.Quitado ? verde : suave, new XRect(xSitFim - 50, y, 50, 17), dir);
            y += 17;
        }

        // o total não fica sozinho no pé da página
        double espacoTotal = p.Pendentes ? 44 : 62;
        // The total block needs 44 or 62 points and may run up to 30 points into the bottom
        // reserve. On A5 (about 595 points tall, fim near 555), month mode breaks the page once y
        // passes about 523.
        if (y + espacoTotal > fim + 30)
            NovaPagina(false);

        y += 6;
        g.DrawLine(borda, margem, y, largura - margem, y);
        y += 8;
        var total = p.Pendentes ? notas.Sum(n => n.Resta) : notas.Sum(n => n.Valor);
        g.DrawString(p.Pendentes ? "TOTAL EM ABERTO" : "TOTAL", fTotal, texto, new XRect(margem + 6, y, 200, 20), esq);
        // The total is right-aligned to the same edge as the value column, so it lines up under
        // the amounts.
        g.DrawString(EstiloDoc.Moeda(total), fTotal, acento, new XRect(xValorFim - 160, y, 160, 20), dir);
        y += 22;

        if (!p.Pendentes)
        {
            var emAberto = notas.Sum(n => n.Resta);
            if (emAberto > 0)
            {
                g.DrawString("Em aberto", fLinha, suave, new XRect(margem + 6, y, 200, 16), esq);
                g.DrawString(EstiloDoc.Moeda(emAberto), fLinha, suave, new XRect(xValorFim - 160, y, 160, 16), dir);
                y += 18;
            }
        }
        // The footnote appears only in open-orders mode and only when some note is partly paid,
        // because only then does a row differ from the order value.
        if (p.Pendentes && notas.Any(n => n.Pago > 0))
        {
            g.DrawString("Notas pagas em parte aparecem com o valor que ainda falta.", fSub, suave, new XRect(margem + 6, y, largura - 2 * margem, 14), esq);
            y += 16;
        }
        if (cortado)
            g.DrawString($"Mostrando as {MaxNotasNaLista} primeiras notas.", fSub, suave, new XRect(margem + 6, y, largura - 2 * margem, 14), esq);

        g.Dispose();
    }

    // "oferta" ou "recado" quando o texto pede para mandar isso; null quando não pede
    private static string TipoDeEnvio(string texto)
    {
        var t = InterpretadorPedido.Norm(texto ?? "").Trim();
        if (RxOferta.IsMatch(t))
            return "oferta";
        if (RxRecado.IsMatch(t))
            return "recado";
        return null;
    }

    /// <summary>
    /// Returns true for either kind of request, offer or message, not only for offers.
    /// </summary>
    private static bool PedeOferta(string texto) => TipoDeEnvio(texto) != null;
}
