/*
 * Answers a chat request for an order document. Invoice, bank-slip and purchase-table requests are
 * passed to their own handlers, and anything else becomes an orders report whose kind is read from
 * keywords in the requested document. The order codes come from order references found in the
 * message, or from the parsed filter plus an optional "last N" phrase. They are then sent to the
 * printer (old or new print model, chosen paper) or rendered into a PNG or PDF that is queued back
 * to the responsible person's phone. Every outcome is reported to the conversation through
 * EnviarPara.
 */
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using BrinoNor.Impressao;
using BrinoNor.FenbeRo;
using Newtonsoft.Json.Linq;

namespace BrinoNor.WhatsApp
{
    internal sealed partial class RodadaGestor
    {
        private async Task<bool> DocumentoResp(Conversas cv, ComandoResp cmd, string texto)
        {
            var jc = cmd.Consulta;
            // The action decides the final branch: "imprimir" prints, "foto" yields a PNG when
            // only one document results, and anything else yields a PDF.
            string acao = AcaoDoComando(jc, texto);
            string alvo = InterpretadorPedido.Norm(Txt(jc?["doc"]));
            // Checked in this order, so a target mentioning both "nf" and "bolet" goes to the
            // invoice handler, with printing enabled only when the action is "imprimir".
            if (alvo.Contains("nf")) return NfeResp(cv, cmd, texto, acao == "imprimir");
            // An empty action defaults to "pdf" for bank slips.
            if (alvo.StartsWith("bolet")) return await BoletoResp(cv, cmd, texto, acao.Length > 0 ? acao : "pdf");
            if (alvo.Contains("tabela") || alvo.Contains("planilha")) return await TabelaComprasResp(cv, cmd, texto);
            // "quantidade/sem preço" → só quantidade; "detalhado" → produtos detalhados; total de pedidos/clientes → total por cliente; total/soma → total por produto; senão pedidos.
            TipoRelatorioImpressao tipoP = alvo.Contains("qnt") || alvo.Contains("quant") || alvo.Contains("sem preco")
                ? TipoRelatorioImpressao.SomenteQnt
                : alvo.Contains("detalh") ? TipoRelatorioImpressao.ProdDetalhado
                : (alvo.Contains("total") && (alvo.Contains("ped") || alvo.Contains("cli") || alvo.Contains("forn"))) ? TipoRelatorioImpressao.TotalPedidos
                : alvo.Contains("total") || alvo.Contains("soma") ? TipoRelatorioImpressao.TotalProd
                : TipoRelatorioImpressao.Pedidos;
            // The title feeds the chat replies, the log line and the output file name; every case
            // is non-empty, which the capitalisation at the end relies on.
            string titulo = tipoP switch { TipoRelatorioImpressao.SomenteQnt => "pedidos (só quantidade)", TipoRelatorioImpressao.ProdDetalhado => "produtos detalhados", TipoRelatorioImpressao.TotalPedidos => "total por cliente", TipoRelatorioImpressao.TotalProd => "total por produto", _ => "pedidos" };
            string telaR = cv.Id;
            var f = LerFiltro(jc, cmd);
            var partes = new List<string>();
            var idsProducao = new List<int>();
            var ids = new List<int>(); // códigos dos pedidos da consulta (base dos relatórios)
            var refs = ReferenciasDeNota(cmd.Pedido + " " + texto);
            // Explicit order references take priority over date, client and "last N" filtering.
            if (refs.Item1.Count > 0)
            {
                // Only references that exist in vendasPed survive, so unknown numbers silently
                // drop out and can leave the list empty.
                ids = Ler("select vp.Codigo cod from vendasPed vp where vp.Codigo in (" + string.Join(",", refs.Item1) + ")", f.Compra).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["cod"])).ToList();
                partes.Add("pedido " + string.Join(", ", refs.Item1));
            }
            else
            {
                string tNorm = InterpretadorPedido.Norm(texto);
                // Captures a count before or after "ultimo(s)/ultima(s)", or matches "mais
                // recente(s)" with no count.
                int nUlt = 0; var mUlt = Regex.Match(tNorm, @"\b(?:(\d{1,2}|dois|duas|tres)\s+)?ultim[oa]s?\b(?:\s+(\d{1,2}|dois|duas|tres)\b)?|\bmais recentes?\b");
                // For "3 ultimos", group 1 is "3", giving 3. For "ultimas duas", group 2 is
                // "duas", giving 2. "mais recentes", a bare Ultima flag, or a count over 30 such
                // as "40 ultimos" all fall back to 1.
                if (f.Ultima || mUlt.Success) { var x = mUlt.Success ? (mUlt.Groups[1].Success ? mUlt.Groups[1].Value : mUlt.Groups[2].Value) : ""; nUlt = x == "dois" || x == "duas" ? 2 : x == "tres" ? 3 : (int.TryParse(x, out int u) && u > 0 && u <= 30 ? u : 1); }
                // Without an explicit period the date range is widened so the period filter does
                // not hide the most recent orders; the LIMIT below then keeps only nUlt of them.
                var fe = nUlt > 0 && !f.TemData ? f with { De = new DateTime(2000, 1, 1), Ate = DateTime.Today.AddDays(60) } : f; // "3 últimos" sem período → só os 3 mais recentes
                if (nUlt == 0 || f.TemData) partes.Add(Periodo(f));
                if (nUlt > 0) partes.Add(nUlt == 1 ? "o último" : "os " + nUlt + " últimos");
                var codigo = WherePedidos(fe, texto, telaR, partes, out idsProducao, jc);
                // A null WHERE clause ends the request here as handled.
                if (codigo == null) return true;
                // "Last N" takes the N highest codes. Otherwise one row beyond MaxImprimir is
                // fetched, so a count above MaxImprimir shows the result was too large without
                // reading every match.
                ids = Ler("select vp.Codigo cod from vendasPed vp join clientes c on vp.IdCliente = c.codigo" + PorProduto(codigo, idsProducao) + " order by " + (nUlt > 0 ? "vp.Codigo desc limit " + nUlt : "vp.Ordem, vp.Codigo limit " + (MaxImprimir + 1)), f.Compra).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["cod"])).ToList();
            }
            string periodo = string.Join(" • ", partes);
            if (ids.Count == 0) { EnviarPara(telaR, "Responsável", $"🔎 Nenhum pedido ({periodo})."); return true; }
            if (ids.Count > MaxImprimir) { EnviarPara(telaR, "Responsável", $"🤔 São mais de {MaxImprimir} pedidos ({periodo}). Mande um período ou cliente menor."); return true; }
            // Product ids narrow only the per-order report kinds; the two total kinds always
            // receive an empty product list.
            string listId = string.Join(",", ids), idProds = tipoP is TipoRelatorioImpressao.Pedidos or TipoRelatorioImpressao.SomenteQnt or TipoRelatorioImpressao.ProdDetalhado ? string.Join(",", idsProducao) : "";
            if (acao == "imprimir")
            {
                string pap = InterpretadorPedido.Norm(Txt(jc?["papel"]) + " " + texto);
                // Paper codes 0, 1 and 2 mean thermal, A4 and A5. Words in the "papel" field or
                // the message choose the paper first, and the configured value is used only when
                // none match.
                int baseP = System.Text.RegularExpressions.Regex.IsMatch(pap, @"\btermica\b|\bcupom\b") ? 0 : System.Text.RegularExpressions.Regex.IsMatch(pap, @"\ba4\b") ? 1 : System.Text.RegularExpressions.Regex.IsMatch(pap, @"\ba5\b") ? 2 : ConfigImpr.TpImpr_Ter_A4_A5.Pedidos; // padrão = o que está confirmado no Sistema
                string papelTxt = baseP == 0 ? "térmica" : baseP == 1 ? "A4" : "A5"; // mesma ordem do switch do ImpressaoDocumentos (0 térmica,1 A4,2 A5)
                try
                {
                    // Modelo antigo → o Imprimir da versão antiga (só pedidos completos);
                    // senão → o ImpressaoDocumentos no papel escolhido (térmica / A4 / A5).
                    if (ConfigImpr.TpImpr_Ter_A4_A5.ModeloAntigo)
                    {
                        // The old print model can print only plain order reports, so every other
                        // report kind is refused with a pointer to the print screen.
                        if (tipoP != TipoRelatorioImpressao.Pedidos)
                            { EnviarPara(telaR, "Responsável", "🤔 No modelo antigo de impressão só dá para imprimir os pedidos daqui. Use a tela Imprimir."); return true; }
                        using var imp = new Imprimir { ListPedidos = listId, Venda = !f.Compra };
                        imp.ImprimirPedidosSemTela();
                    }
                    else
                    {
                        var imp = new ImpressaoDocumentos
                        {
                            Tipo = tipoP, ListPedidos = listId, ListIdProd = idProds, Venda = !f.Compra,
                            Termica = baseP == 0,
                            Papel = baseP == 0 ? new System.Drawing.Printing.PaperSize("Custom", 280, 13200)
                                : baseP == 2 ? new System.Drawing.Printing.PaperSize("A5", 583, 827) : new System.Drawing.Printing.PaperSize("A4", 827, 1169),
                            Paisagem = baseP == 2 && ConfigImpr.TpImpr_Ter_A4_A5.PaisagemHorizontal_A5,
                            Visualizar = false, Tela = null // sem abrir prévia
                        };
                        // Runs the print job on a worker thread so the chat loop is not blocked;
                        // any exception from it reaches the catch below.
                        await Task.Run(() => imp.Executar()); // imprime em segundo plano
                    }
                }
                catch (Exception exIp) { EnviarPara(telaR, "Responsável", "⚠️ Não consegui imprimir: " + exIp.Message); return true; }
                // Sent only after printing succeeds, because a print exception returns from inside
                // the catch.
                EnviarPara(telaR, "Responsável", $"🖨️ Mandei imprimir {titulo} — {periodo} ({ids.Count} pedido(s), {papelTxt}).");
                Registrar($"Responsável mandou imprimir {titulo} ({periodo}, {ids.Count} pedido(s), {papelTxt}).");
                return true;
            }
            // foto/PDF — reaproveita o gerador do Impressao.
            try
            {
                var rel = new RelatoriosImpressao(listId, idProds, !f.Compra);
                DataTable idsDt = rel.Clientes(tipoP);
                // A null or empty client table means nothing can be built for these orders.
                if (idsDt == null || idsDt.Rows.Count == 0) { EnviarPara(telaR, "Responsável", $"🔎 Nada para gerar ({periodo})."); return true; }
                var docs = new List<DocumentoImpressao>();
                var semDoc = new List<string>();
                // Rows are read from last to first and the loop stops at MaxDocsPdf built
                // documents. Rows that fail to build do not count toward that cap, but their
                // reasons are collected.
                for (int i = idsDt.Rows.Count - 1; i >= 0 && docs.Count < MaxDocsPdf; i--) // do mais recente pro mais antigo (a ordem dos PDFs)
                {
                    var doc = rel.Montar(tipoP, idsDt.Rows[i], out string motivoSem);
                    if (doc == null) semDoc.Add(motivoSem.Trim()); else docs.Add(doc);
                }
                // Only when every row failed is the request aborted; partial failures are reported
                // later in the file caption.
                if (docs.Count == 0) { EnviarPara(telaR, "Responsável", "⚠️ Não consegui montar o documento: " + string.Join("; ", semDoc)); return true; }
                string pasta = Path.Combine("C:\\BrinoNor", "WhatsApp", "Documentos");
                Directory.CreateDirectory(pasta);
                // Slashes and bullet separators become hyphens, and any remaining invalid
                // file-name characters are replaced by underscores through the split and join.
                string baseNome = string.Join("_", (titulo + " " + periodo).Replace("/", "-").Replace("•", "-").Split(Path.GetInvalidFileNameChars())).Trim();
                if (baseNome.Length > DiasNoHistorico) baseNome = baseNome[..DiasNoHistorico];
                string caminho;
                // A photo is produced only for exactly one document; a "foto" request that yields
                // several documents gets a PDF instead.
                if (acao == "foto" && docs.Count == 1)
                {
                    caminho = Path.Combine(pasta, baseNome + ".png");
                    using var bmp = GeradorDocumento.GerarFoto(docs[0]);
                    bmp.Save(caminho, System.Drawing.Imaging.ImageFormat.Png);
                }
                else
                {
                    caminho = Path.Combine(pasta, baseNome + ".pdf");
                    // Each built document is appended in the loop order above, so the PDF runs
                    // from the most recent row to the oldest.
                    using var pdf = new PdfSharp.Pdf.PdfDocument();
                    pdf.Info.Title = titulo + " " + periodo;
                    foreach (var doc in docs) GeradorDocumento.AdicionarPdf(pdf, doc);
                    pdf.Save(caminho);
                }
                // The title's first letter is capitalised for the caption, and a warning line is
                // added with the count of rows that could not be built.
                string msgArq = $"📄 {char.ToUpper(titulo[0])}{titulo[1..]} — {periodo} ({docs.Count} documento(s))" + (semDoc.Count > 0 ? $"\n⚠️ {semDoc.Count} não montaram." : "");
                // A false return means the file was not queued; the user is told and the request
                // still counts as handled.
                if (!SaidaGlobal.EnfileirarArquivo(msgArq, CelDoResp(cv), caminho, true, true)) { EnviarPara(telaR, "Responsável", "⚠️ Não consegui colocar o arquivo na fila do WhatsApp."); return true; }
                Registrar($"Responsável pediu {titulo} ({periodo}) → mandei {(caminho.EndsWith(".png") ? "a foto" : "o PDF")} ({docs.Count} documento(s)).");
            }
            catch (Exception e) { EnviarPara(telaR, "Responsável", "⚠️ Não consegui gerar o documento: " + e.Message); }
            // Every path handled in this method returns true; only the delegated handlers can
            // return something else.
            return true;
        }
    }
}
