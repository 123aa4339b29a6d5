/*
 * Finds authorized NF-e for a request from the Responsável and replies over WhatsApp. It builds a
 * SQL filter from the request (note number or sale codes, network, client, period, sale
 * observation) and reads the newest matching notes. It then sends a text summary, and either
 * prints the DANFEs from the stored XMLs or turns each XML into a PDF. Two or more PDFs are
 * merged, with a summary table, into one file that is queued for WhatsApp. Problems along the way
 * are collected and sent as one warning at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using BrinoNor.Impressao;
using BrinoNor.Nfe;
using BrinoNor.FenbeRo;
using BrinoNor.Conf;

namespace BrinoNor.WhatsApp;

internal sealed partial class RodadaGestor
{
    // ====================== Notas Fiscais Eletrônicas (NF-e) ======================

    /// <summary>
    /// Localiza NF-e autorizada(s) (tabela NfeRelatorios, status 100) a partir do pedido do Responsável e mostra o resumo
    /// com os DANFEs em PDF; com "imprimir", manda os DANFEs direto para a impressora.
    /// </summary>
    private bool NfeResp(Conversas cv, ComandoResp cmd, string texto, bool imprimir = false)
    {
        // Uses |= so a true passed in by the caller is kept, and the command's own "imprimir"
        // action can also switch printing on.
        imprimir |= AcaoDoComando(cmd.Consulta, texto) == "imprimir";

        string idC = cv.Id;
        string num = FenbeRo.PedidoServico.SoDigitos(cv.Numero);
        // Drops the 55 country code once there are at least 12 digits, e.g. "5511987654321"
        // becomes "11987654321"; this number is the destination of the queued PDF below.
        if (num.StartsWith("55") && num.Length >= 12) num = num[2..];

        // Filtro (cliente / período / obs / nº da nota) + rede no próprio pedido do Responsável.
        var rng = LerFiltro(cmd.Consulta, cmd);
        var desc = new List<string>();
        string where = " where r.Status = 100";          // status 100 = autorizada (SEFAZ)
        // A note number counts only when it is 1 to 9 ASCII digits; anything else is ignored, and
        // the sale codes are tried instead.
        string nota = rng.NumeroNfe.Length is > 0 and <= 9 && rng.NumeroNfe.All(char.IsAsciiDigit) ? rng.NumeroNfe : "";
        var refs = ReferenciasDeNota(cmd.Pedido);             // código(s) de venda: "nota 103572"
        // A note number takes precedence over sale codes; the two filters are never combined.
        if (nota.Length > 0) { where += " and r.nNfe = " + nota; desc.Add("nº " + nota); }
        else if (refs.Codigos.Count > 0)
        {
            where += " and r.Id in (select v.IdNfe from NfeCodVendas v where v.CodVenda in (" + string.Join(",", refs.Codigos) + "))";
            desc.Add("pedido " + string.Join(", ", refs.Codigos));
        }
        // "das notas da {rede}" — todos os clientes da rede —
        var (redeOk, redeNota, cliPedido) = RedeCitada(cmd.Consulta, rng.Cliente, texto, idC);
        // When the network check fails, the request counts as handled and stops here.
        if (!redeOk) return true;
        // With a network, every client of that network is included, and the client filter is
        // replaced by the client returned from the network lookup.
        if (redeNota != null) { where += $" and r.IdCliente in (select codigo from clientes where IdRede = {redeNota.Id})"; desc.Add("rede " + redeNota.Nome); rng = rng with { Cliente = cliPedido }; }

        if (rng.Cliente.Length > 0)
        {
            int pc = ClienteDoResponsavel(rng.Cliente, texto, idC);
            // A client code of 0 means no client was settled, so the request ends.
            if (pc == 0) return true;
            where += $" and r.IdCliente = {pc}"; desc.Add($"{NomeDoCliente(pc)} (#{pc})");
        }

        // A note matches the period by its emission date or by the date of any sale linked to it,
        // so a note emitted outside the range can still appear.
        if (rng.TemData)
        {
            // O período cobre a EMISSÃO da nota (DataEmissao) E também as notas de venda (vendasPed.DataVenda) que constam na nota ("independente de quando a nota foi emitida").
            string de = rng.De.ToString("yyyy-MM-dd"), ate = rng.Ate.ToString("yyyy-MM-dd");
            where += $" and (date(r.DataEmissao) between '{de}' and '{ate}'"
                   + $" or r.Id in (select v.IdNfe from NfeCodVendas v join vendasPed vp on vp.Codigo = v.CodVenda where date(vp.DataVenda) between '{de}' and '{ate}'))";
            desc.Add(Periodo(rng));
        }
        if (rng.Obs.Length > 0)                               // via NfeCodVendas; a obs em si fica na venda (`obs`, Venda = 1) —
        {
            where += $" and r.Id in (select v.IdNfe from NfeCodVendas v join obs o on o.Codigo = v.CodVenda and o.Venda = 1 where o.Descricao like '%{AutoComplete.Esc(rng.Obs)}%')";
            desc.Add("obs \"" + rng.Obs + "\"");
        }

        // Only the newest note is fetched when "última" was asked, when there is no filter, or
        // when the only filter is a client. Otherwise 31 rows are read, so a 31st row shows there
        // are more than 30.
        bool so1 = rng.Ultima || desc.Count == 0 || (desc.Count == 1 && rng.Cliente.Length > 0 && !rng.TemData && rng.Obs.Length == 0);
        var dt = MySql.ReadMySql("select r.nNfe, r.ChaveNfe, r.CaminhoXml, r.DataEmissao, coalesce(r.VlNota,0) vl, c.Apelido ape, "
              // Obs das vendas da nota (coluna `obs`; Venda = 1 = observação de venda) — CSV das observações, p/ o relatório —
              + "(select group_concat(o.Descricao separator ' / ') from NfeCodVendas v join obs o on o.Codigo = v.CodVenda and o.Venda = 1 where v.IdNfe = r.Id) obs "
              + "from NfeRelatorios r join clientes c on r.IdCliente = c.codigo"
              + where + $" order by r.DataEmissao desc, r.nNfe desc limit {(so1 ? 1 : 31)}", 0);
        // A result with no columns is treated as a database error, just like MySql.Error.
        if (MySql.Error || dt.Columns.Count == 0) { EnviarPara(idC, "Responsável", "⚠️ Não consegui procurar as NF-e agora (erro no banco)."); return true; }
        string filtro = desc.Count > 0 ? string.Join(" • ", desc) : "a mais recente";
        if (dt.Rows.Count == 0) { EnviarPara(idC, "Responsável", $"🔎 Nenhuma NF-e autorizada ({filtro})."); return true; }

        var notas = dt.Rows.Cast<DataRow>().Select(r => (
            nNfe: Convert.ToInt32(r["nNfe"]),
            xml: (Convert.ToString(r["CaminhoXml"]) ?? "").Replace('/', Path.DirectorySeparatorChar),   // caminho gravado com "/"
            emissao: Convert.ToDateTime(r["DataEmissao"]),
            valor: D(r["vl"]),
            cliente: Convert.ToString(r["ape"])?.Trim() ?? "",     // Apelido — igual ao do Cad. de Clientes
            obs: Convert.ToString(r["obs"])?.Trim() ?? "")).ToList();     // Obs das vendas da nota

        // Shows "30+" when the 31st row came back, while at most 30 notes are listed.
        var relato = new StringBuilder($"🧾 NF-e — {filtro} ({(notas.Count <= 30 ? notas.Count.ToString() : "30+")}):\n\n");
        foreach (var n in notas.Take(30))
            relato.Append($"{n.emissao:dd/MM/yy}  NF {n.nNfe}  {EstiloDoc.Moeda(n.valor)} — {n.cliente}{(n.obs.Length > 0 ? " — obs: " + Resumo1(n.obs) : "")}\n");

        // imprimir → manda os DANFEs (pelos XMLs) para a impressora, na ordem da lista (data decrescente) —
        if (imprimir)
        {
            // XMLs that are not found are skipped silently here, and the note on the next lines
            // reports the gap.
            var caminhos = notas.Take(30).Select(n => n.xml).Where(File.Exists).ToList();
            if (caminhos.Count > 0) { try { EmissaoNfe.ImprimirNaoVisualizarDanf(caminhos, "0", ""); } catch (Exception ex) { EnviarPara(idC, "Responsável", "⚠️ Não consegui imprimir: " + ex.Message); return true; } }
            // Compares with the notes actually listed (at most 30) to tell whether any XML was
            // missing.
            relato.Append("\n🖨️ Mandei imprimir " + caminhos.Count + " DANFE(s)" + (caminhos.Count < Math.Min(30, notas.Count) ? " (algum XML não foi achado)" : "") + ".");
            if (notas.Count > 1) relato.Append($"\n*TOTAL {EstiloDoc.Moeda(notas.Take(30).Sum(n => n.valor))}*");
            EnviarPara(idC, "Responsável", relato.ToString().TrimEnd());
            Registrar($"Responsável mandou imprimir NF-e ({filtro}) → {caminhos.Count} DANFE(s).");
            return true;
        }

        // Listagem: resumo + PDF(s) dos DANFEs (GerarPdfDanf) — vários → juntados num PDF só, com resumo na última página —
        if (notas.Count > 30) relato.Append($"\nNo PDF vão as {30} mais recentes. Para outra, peça pelo número (ex.: \"nfe {notas[30].nNfe}\").");
        // The total covers only the listed notes and is shown only when there is more than one.
        if (notas.Count > 1) relato.Append($"\n*TOTAL {EstiloDoc.Moeda(notas.Take(30).Sum(n => n.valor))}*");
        // Fixed output folder; CreateDirectory does nothing if it already exists.
        string pasta = Path.Combine("C:\\BrinoNor", "WhatsApp", "Nfe", "Danf");
        Directory.CreateDirectory(pasta);
        var pdfs = new List<string>();
        var avisos = new List<string>();
        var rodape = new List<(int nNfe, DateTime emissao, decimal valor, string cliente, string obs)>();
        // NF-e → XML → DANFE → PDF —
        foreach (var n in notas.Take(30))
            try
            {
                // Failures are recorded per note and the loop goes on, so one bad XML does not
                // stop the others.
                if (!File.Exists(n.xml)) { avisos.Add($"NF {n.nNfe} (XML não achado)"); continue; }
                // Builds the file name from the note number and client, replacing each invalid
                // file-name character with "_".
                string pdfN = Path.Combine(pasta, string.Join("_", $"NFe {n.nNfe} - {n.cliente}".Split(Path.GetInvalidFileNameChars())) + ".pdf");
                GerarPdfDanf.GerarPdf(n.xml, pdfN);
                // Only notes whose PDF was really created go into the summary rows, so the table
                // matches the merged pages.
                if (File.Exists(pdfN)) { pdfs.Add(pdfN); rodape.Add((n.nNfe, n.emissao, n.valor, n.cliente, n.obs)); } else { avisos.Add($"NF {n.nNfe}"); }
            }
            catch (Exception ex) { avisos.Add($"NF {n.nNfe} ({ex.Message})"); }
        // With no PDF at all, the summary goes out with the reasons, and nothing is queued.
        if (pdfs.Count == 0) { EnviarPara(idC, "Responsável", relato.ToString().TrimEnd() + (avisos.Count > 0 ? "\n\n⚠️ Não consegui gerar o PDF: " + string.Join(", ", avisos) : "")); return true; }

        // 1 NF-e: PDF simples (DANFE) —
        RelatorioTabela? resumo = null;
        // The summary table is built only for a merged file; a single DANFE is sent as it is.
        if (pdfs.Count >= 2)
            resumo = new RelatorioTabela
            {
                Titulo = "Resumo das notas fiscais",
                Subtitulo = filtro,
                Colunas = new List<ColunaRel>
                {
                    new ColunaRel("Emissão", 1.2, TipoColunaRel.Data, true),
                    new ColunaRel("NF-e", 1.0, TipoColunaRel.Numero),
                    new ColunaRel("Cliente", 3.0),
                    new ColunaRel("Observação", 3.0),
                    new ColunaRel("Valor", 1.4, TipoColunaRel.Moeda)
                },
                Linhas = rodape.Select(n => (object[])[n.emissao.Date, (decimal)n.nNfe, n.cliente, n.obs, n.valor]).ToList(),
                Totais = new List<(string, string)> { ($"TOTAL ({rodape.Count} notas)", EstiloDoc.Moeda(rodape.Sum(n => n.valor))) },
            };
        // The merged name carries the filter and the HHmmss time, so repeated requests get
        // different files; "/" and "•" become "-".
        string saida = pdfs.Count == 1 ? pdfs[0] : Path.Combine(pasta, string.Join("_", ("NFe - " + filtro + " - " + DateTime.Now.ToString("HHmmss")).Replace("/", "-").Replace("•", "-").Split(Path.GetInvalidFileNameChars())) + ".pdf");
        // JuntarPdf returns the PDFs it could not add; with a single PDF there is nothing to
        // merge.
        var falhas = pdfs.Count == 1 ? new List<string>() : RelatorioArquivo.JuntarPdf(pdfs, resumo, saida);
        EnviarPara(idC, "Responsável", relato.ToString().TrimEnd());
        string cap = pdfs.Count == 1 ? $"🧾 {rodape[0].cliente}: NF-e nº {rodape[0].nNfe} de {rodape[0].emissao:dd/MM/yyyy}" : $"🧾 {pdfs.Count} NF-e — {filtro} (resumo na última página)";
        // The file is queued to the number without the 55 prefix; a missing output file or a
        // rejected enqueue both become a warning.
        if (!File.Exists(saida) || !SaidaGlobal.EnfileirarArquivo(cap, num, saida, true, pdfs.Count > 1))
            avisos.Add("não consegui colocar o PDF na fila do WhatsApp");
        if (falhas.Count > 0) avisos.Add(falhas.Count + " DANFE(s) não entraram no PDF");
        // All warnings go out in one message after the summary.
        if (avisos.Count > 0) EnviarPara(idC, "Responsável", "⚠️ " + string.Join("; ", avisos));
        Registrar($"Responsável pediu NF-e ({filtro}) → mandei {pdfs.Count} DANFE(s) num PDF.");
        return true;
    }
}
