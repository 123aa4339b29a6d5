/*
 * Turns a RelatorioTabela into an XLSX workbook through ClosedXML or an A4 PDF through PdfSharp,
 * merges several PDFs plus an optional summary into one file, and runs the export flow from a
 * WinForms control. MenuExportar offers the two formats, and each choice calls Exportar. Exportar
 * builds the table through the caller's delegate, asks for a path and calls SalvarExcel or
 * SalvarPdf, then opens the file or sends it by WhatsApp. Both writers share the same color fields
 * and the same layout rules: a CorLinha color beats zebra striping, and Moeda or Numero columns
 * are right aligned. JuntarPdf reuses SalvarPdf to render the summary into a temporary file before
 * importing its pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BrinoNor.Func;
using ClosedXML.Excel;
using PdfSharp.Drawing;
using PdfSharp.Pdf.IO;
using static BrinoNor.Conf.Config;

namespace BrinoNor.Impressao
{
    /// <summary>
    /// Exporta um Relatorio (XLSX ou PDF), com título, filtros usados, cores por linha,
    /// zebrado, totais e numeração de páginas.
    /// </summary>
    internal static class RelatorioArquivo
    {
        // ================= EXCEL ========================================================================

        public static void SalvarExcel(RelatorioTabela r, string caminho)
        {
            // ClosedXML needs its own color type, so the System.Drawing color is copied channel by
            // channel, keeping alpha.
            static XLColor X(Color c) => XLColor.FromArgb(c.A, c.R, c.G, c.B);

            // The workbook is disposed when the method returns, after SaveAs.
            using var wb = new XLWorkbook();
            var ws = wb.AddWorksheet("Relatório");
            int ncol = r.Colunas.Count;

            // Título / subtítulo
            ws.Cell(1, 1).Value = (r.Titulo + "  —  " + ConfGerais.Nome).Trim(' ', '—');
            // Rows 1 and 2 are merged across every column. Row 3 stays empty as a gap, and the
            // table header starts in row 4.
            ws.Range(1, 1, 1, ncol).Merge().Style.Font.SetBold().Font.SetFontSize(15).Font.SetFontColor(X(Azul));
            // The bullet separator appears only when Subtitulo is not empty. An empty subtitle
            // leaves just the "gerado em" stamp.
            ws.Cell(2, 1).Value = r.Subtitulo + (r.Subtitulo.Length > 0 ? "  •  " : "") + $"gerado em {DateTime.Now:dd/MM/yyyy HH:mm}";
            ws.Range(2, 1, 2, ncol).Merge().Style.Font.SetFontSize(10).Font.SetFontColor(XLColor.Gray);

            // Cabeçalho
            for (int c = 0; c < ncol; c++)
            {
                // Header cells are uppercased. Moeda and Numero columns align right, Centro
                // columns center, and the rest align left. Aln applies the same rule in the PDF.
                var cel = ws.Cell(4, c + 1);
                cel.Value = r.Colunas[c].Titulo.ToUpperInvariant();
                cel.Style.Font.SetBold().Font.SetFontColor(XLColor.White).Fill.SetBackgroundColor(X(Azul));
                cel.Style.Alignment.Horizontal = (r.Colunas[c].Tipo == TipoColunaRel.Moeda || r.Colunas[c].Tipo == TipoColunaRel.Numero)
                    ? XLAlignmentHorizontalValues.Right : (r.Colunas[c].Centro ? XLAlignmentHorizontalValues.Center : XLAlignmentHorizontalValues.Left);
            }
            // Row 4 is set to 20 points so the colored header stands out from the data rows.
            ws.Row(4).Height = 20;

            // Linhas — mantendo o tipo nativo (número/data) pra somar e ordenar no Excel
            int l = 5;
            // l advances together with i, so data row i lands in sheet row 5 + i. After the loop,
            // l is the first row below the data.
            for (int i = 0; i < r.Linhas.Count; i++, l++)
            {
                var vals = r.Linhas[i];
                // CorLinha is optional. A null delegate or a null result means the row gets zebra
                // striping instead.
                Color? cor = r.CorLinha?.Invoke(vals);
                for (int c = 0; c < ncol; c++)
                {
                    var cel = ws.Cell(l, c + 1);
                    // A row shorter than the column list gets empty cells for the missing
                    // positions instead of an index error.
                    object? v = c < vals.Length ? vals[c] : null;
                    var col = r.Colunas[c];
                    switch (v)
                    {
                        case DateTime dt:
                            cel.Value = dt;
                            // Values with no time part get a date-only format. In Excel codes,
                            // "mm" after "hh" means minutes.
                            cel.Style.DateFormat.Format = dt.TimeOfDay == TimeSpan.Zero ? "dd/mm/yyyy" : "dd/mm/yyyy hh:mm";
                            break;
                        case decimal dec:
                            cel.Value = dec;
                            // The cell keeps a native number. Moeda columns get the R$ format with
                            // two decimals, and other columns show up to three decimals.
                            cel.Style.NumberFormat.Format = col.Tipo == TipoColunaRel.Moeda ? "R$ #,##0.00" : "#,##0.###";
                            break;
                        // int and long keep Excel's default number format.
                        case int inte:
                            cel.Value = inte;
                            break;
                        case long lon:
                            cel.Value = lon;
                            break;
                        case double dbl:
                            cel.Value = dbl;
                            cel.Style.NumberFormat.Format = col.Tipo == TipoColunaRel.Moeda ? "R$ #,##0.00" : "#,##0.###";
                            break;
                        default:
                            // Any other type is written as text, and null becomes an empty cell.
                            cel.Value = v?.ToString() ?? "";
                            break;
                    }
                    if (col.Centro) cel.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    // An explicit row color wins. Otherwise odd indexes (the 2nd, 4th and so on)
                    // get the zebra fill.
                    if (cor.HasValue) cel.Style.Fill.SetBackgroundColor(X(cor.Value));
                    else if (i % 2 == 1) cel.Style.Fill.SetBackgroundColor(X(Zebra));
                }
            }
            // With no data rows, l - 1 is 4, and Math.Max keeps the bordered range on the header
            // row alone.
            var faixa = ws.Range(4, 1, Math.Max(4, l - 1), ncol);
            faixa.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
            faixa.Style.Border.InsideBorder = XLBorderStyleValues.Hair;
            faixa.Style.Border.OutsideBorderColor = X(Borda);
            faixa.Style.Border.InsideBorderColor = X(Borda);
            // The autofilter covers the header and the data, and is set only when data exists.
            if (r.Linhas.Count > 0) ws.Range(4, 1, l - 1, ncol).SetAutoFilter();
            // Freezing four rows keeps the title, subtitle, gap and header visible while
            // scrolling.
            ws.SheetView.FreezeRows(4);

            // Totais
            l++;
            // Totals start after one blank row. The label goes in the second-to-last column, the
            // value in the last one, and each total uses one row.
            foreach (var (rotulo, valor) in r.Totais)
            {
                ws.Cell(l, Math.Max(1, ncol - 1)).Value = rotulo;
                ws.Cell(l, ncol).Value = valor; // já formatado
                ws.Range(l, Math.Max(1, ncol - 1), l, ncol).Style.Font.SetBold().Fill.SetBackgroundColor(X(AzulClaro));
                ws.Cell(l, ncol).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right;
                l++;
            }

            // Widths are measured from row 4 down, so the long merged title does not widen column
            // 1.
            ws.Columns(1, ncol).AdjustToContents(4, l);
            // Each width gets 2 characters of padding and is clamped to 10–60. A measured 5
            // becomes 10, 20 becomes 22, and 70 becomes 60.
            for (int c = 1; c <= ncol; c++) ws.Column(c).Width = Math.Clamp(ws.Column(c).Width + 2, 10, 60);
            // Landscape is used when asked for, or when there are more than 6 columns.
            ws.PageSetup.PageOrientation = (r.Paisagem || ncol > 6) ? XLPageOrientation.Landscape : XLPageOrientation.Portrait;
            // FitToPages(1, 0) fits the sheet to one page wide, with any number of pages tall.
            ws.PageSetup.FitToPages(1, 0);
            // Header row 4 repeats at the top of every printed page.
            ws.PageSetup.SetRowsToRepeatAtTop(4, 4);

            wb.SaveAs(caminho);
        }

        // ================= PDF ==========================================================================

        public static void SalvarPdf(RelatorioTabela r, string caminho)
        {
            static XColor C(Color c) => XColor.FromArgb(c.A, c.R, c.G, c.B);

            // The document is disposed when the method returns, after Save.
            using var doc = new PdfSharp.Pdf.PdfDocument();
            doc.Info.Title = r.Titulo;

            XFont fTitulo = new("Arial", 14, XFontStyleEx.Bold), fSub = new("Arial", 8.5, XFontStyleEx.Regular);
            XFont fCab = new("Arial", 8, XFontStyleEx.Bold), fLin = new("Arial", 8.5, XFontStyleEx.Regular), fTot = new("Arial", 10, XFontStyleEx.Bold);
            XBrush preto = new XSolidBrush(C(EstiloDoc.Texto)), cinza = new XSolidBrush(C(EstiloDoc.Suave)), azul = new XSolidBrush(C(Azul));
            XPen leve = new XPen(C(Borda), 0.5);

            // page, g, y, the page geometry and the column arrays are shared state. NovaPagina
            // resets them, and the row and total loops read them.
            PdfSharp.Pdf.PdfPage? page = null;
            XGraphics? g = null;
            double y = 0, margem = 0, largura = 0, fim = 0;
            double[] ws = Array.Empty<double>(), xs = Array.Empty<double>();

            // NovaPagina disposes the previous page's graphics, adds an A4 page and recomputes its
            // limits. It draws the title block only on the first page, then draws the table header
            // again, leaving y just below it.
            void NovaPagina(bool primeira)
            {
                g?.Dispose();
                page = doc.AddPage();
                page.Size = PdfSharp.PageSize.A4;
                if (r.Paisagem) page.Orientation = PdfSharp.PageOrientation.Landscape;
                g = XGraphics.FromPdfPage(page);
                margem = 28;
                // The usable width leaves 28 pt on each side. fim stops content 34 pt above the
                // bottom edge, which keeps clear of the page number drawn 24 pt from the bottom.
                largura = page.Width.Point - margem * 2;
                fim = page.Height.Point - 34;

                // The first page starts 10 pt below the block drawn by
                // GeradorDocumento.CabecalhoPdf. Later pages start at the top margin.
                y = primeira ? GeradorDocumento.CabecalhoPdf(page, g) + 10 : margem;
                if (primeira)
                {
                    g.DrawString(r.Titulo, fTitulo, azul, new XRect(margem, y, largura, 18), XStringFormats.TopLeft);
                    y += 20;
                    string linha = r.Subtitulo + (r.Subtitulo.Length > 0 ? "   •   " : "") + $"gerado em {DateTime.Now:dd/MM/yyyy HH:mm}";
                    g.DrawString(linha, fSub, cinza, new XRect(margem, y, largura, 12), XStringFormats.TopLeft);
                    y += 18;
                }

                // larguras proporcionais
                double soma = 0;
                // Columns split the usable width in proportion to Peso. For example, weights 1, 3,
                // 1 on a 500 pt width give 100, 300 and 100.
                foreach (var c in r.Colunas) soma += c.Peso;
                ws = new double[r.Colunas.Count];
                for (int c = 0; c < ws.Length; c++) ws[c] = largura * r.Colunas[c].Peso / soma;
                xs = new double[ws.Length];
                double x = margem;
                // xs holds each column's left edge, as a running sum from the margin.
                for (int c = 0; c < ws.Length; c++) { xs[c] = x; x += ws[c]; }

                // cabeçalho de tabela
                g.DrawRectangle(azul, margem, y, largura, 17);
                // Header text is inset 3 pt on each side of its column.
                for (int c = 0; c < r.Colunas.Count; c++)
                    g.DrawString(r.Colunas[c].Titulo.ToUpperInvariant(), fCab, XBrushes.White,
                        new XRect(xs[c] + 3, y + 1, ws[c] - 6, 15), Aln(r.Colunas[c]));
                // The header box is 17 pt tall, so advancing 18 pt leaves a 1 pt gap before the
                // first row.
                y += 18;
            }

            NovaPagina(true);

            for (int i = 0; i < r.Linhas.Count; i++)
            {
                // Rows are 15 pt tall. A row that would cross fim moves to a new page, which
                // repeats the header.
                if (y + 15 > fim) NovaPagina(false);
                var vals = r.Linhas[i];
                Color? cor = r.CorLinha?.Invoke(vals);
                // The fill is drawn before the text so the text stays on top.
                if (cor.HasValue) g!.DrawRectangle(new XSolidBrush(C(cor.Value)), margem, y, largura, 15);
                else if (i % 2 == 1) g!.DrawRectangle(new XSolidBrush(C(Zebra)), margem, y, largura, 15);

                for (int c = 0; c < r.Colunas.Count; c++)
                {
                    // Texto formats the value by column type. Encaixa then cuts it to the cell
                    // width minus padding.
                    string txt = Texto(c < vals.Length ? vals[c] : null, r.Colunas[c].Tipo);
                    txt = Encaixa(g!, txt, fLin, ws[c] - 6);
                    g!.DrawString(txt, fLin, preto, new XRect(xs[c] + 3, y, ws[c] - 6, 15), Aln(r.Colunas[c]));
                }
                y += 15;
            }
            // An empty table gets a gray notice in place of rows.
            if (r.Linhas.Count == 0) { g!.DrawString("Nada encontrado com esses filtros.", fLin, cinza, new XRect(margem, y + 4, largura, 15), XStringFormats.TopLeft); y += 19; }

            // totais
            if (r.Totais.Count > 0)
            {
                // The totals block takes 16 pt per total plus 8; for example, 3 totals need 56 pt.
                // The extra 8 pt gap is included in the check, so the whole block moves to a new
                // page instead of splitting.
                double bloco = r.Totais.Count * 16 + 8;
                if (y + bloco + 8 > fim) NovaPagina(false);
                y += 8;
                g!.DrawLine(leve, margem, y, margem + largura, y);
                y += 4;
                // The totals box is at most 260 pt wide and sits against the right margin.
                double wBloco = Math.Min(260, largura);
                g!.DrawRectangle(new XSolidBrush(C(AzulClaro)), margem + largura - wBloco, y, wBloco, bloco - 4);
                y += 4;
                foreach (var (rotulo, valor) in r.Totais)
                {
                    // Label and value share one rectangle. The label aligns left and the value
                    // aligns right.
                    g!.DrawString(rotulo, fTot, preto, new XRect(margem + largura - wBloco + 8, y, wBloco - 16f, 14f), XStringFormats.TopLeft);
                    g!.DrawString(valor, fTot, azul, new XRect(margem + largura - wBloco + 8, y, wBloco - 16f, 14f), XStringFormats.TopRight);
                    y += 16;
                }
            }
            // The last page's graphics must be released before each page is reopened for
            // numbering.
            g!.Dispose();

            // Page numbers are drawn in a second pass, because the total page count is known only
            // after every row is laid out.
            for (int p = 0; p < doc.PageCount; p++)
            {
                using var gp = XGraphics.FromPdfPage(doc.Pages[p]);
                gp.DrawString($"Página {p + 1} de {doc.PageCount}", fSub, cinza,
                    new XRect(0, doc.Pages[p].Height.Point - 24, doc.Pages[p].Width.Point - 28, 12), XStringFormats.TopRight);
            }
            doc.Save(caminho);
        }

        /// <summary>
        /// Cells are centered vertically. The horizontal rule matches the Excel header rule.
        /// </summary>
        internal static XStringFormat Aln(ColunaRel c) => new XStringFormat
        {
            Alignment = c.Tipo == TipoColunaRel.Moeda || c.Tipo == TipoColunaRel.Numero ? XStringAlignment.Far : c.Centro ? XStringAlignment.Center : XStringAlignment.Near,
            LineAlignment = XLineAlignment.Center
        };

        /// <summary>
        /// null and DBNull become empty text. Dates drop the time when it is midnight. Numbers go
        /// through EstiloDoc: Moeda uses EstiloDoc.Moeda, with doubles cast to decimal, and others
        /// show up to three decimals in EstiloDoc.Br.
        /// </summary>
        private static string Texto(object? v, TipoColunaRel tipo) => v switch
        {
            null or DBNull => "",
            DateTime d => d.ToString(d.TimeOfDay == TimeSpan.Zero ? "dd/MM/yyyy" : "dd/MM/yyyy HH:mm"),
            decimal d => tipo == TipoColunaRel.Moeda ? EstiloDoc.Moeda(d) : d.ToString("0.###", EstiloDoc.Br),
            double d => tipo == TipoColunaRel.Moeda ? EstiloDoc.Moeda((decimal)d) : d.ToString("0.###", EstiloDoc.Br),
            _ => v.ToString() ?? ""
        };

        /// <summary>
        /// Text that fits is returned unchanged. Otherwise the last character is dropped until the
        /// text plus "…" fits, or one character is left, so the result always ends in "…".
        /// </summary>
        private static string Encaixa(XGraphics g, string txt, XFont f, double w)
        {
            if (g.MeasureString(txt, f).Width <= w) return txt;
            while (txt.Length > 1 && g.MeasureString(txt + "…", f).Width > w) txt = txt[..^1];
            return txt + "…";
        }

        /// <summary>
        /// These colors are shared by the Excel and PDF writers.
        /// </summary>
        private static readonly Color Azul = Color.FromArgb(30, 74, 140);
        private static readonly Color AzulClaro = Color.FromArgb(232, 239, 250);
        private static readonly Color Zebra = Color.FromArgb(246, 247, 250);
        private static readonly Color Borda = Color.FromArgb(208, 213, 221);

        /// <summary>Junta PDFs num só arquivo (os por pedido em ordem, depois o resumo).</summary>
        /// <returns>Quais arquivos não puderam entrar por erro de leitura.</returns>
        public static List<string> JuntarPdf(List<string> pdfs, RelatorioTabela? resumo, string destino)
        {
            // pulados collects every input file that failed to open or import. Those files are
            // skipped, and the merge carries on.
            var pulados = new List<string>();
            using var saida = new PdfSharp.Pdf.PdfDocument();
            foreach (var arq in pdfs)
            {
                try
                {
                    // Import mode is needed to copy pages into another document.
                    using var doc = PdfReader.Open(arq, PdfDocumentOpenMode.Import);
                    for (int p = 0; p < doc.PageCount; p++) saida.AddPage(doc.Pages[p]);
                }
                catch { pulados.Add(arq); }
            }
            if (resumo != null)
            {
                // The summary is rendered to a uniquely named temporary file so its pages can be
                // imported like the others. It is added after all the listed files.
                var tmp = Path.Combine(Path.GetTempPath(), $"resumo_{Guid.NewGuid():N}.pdf");
                SalvarPdf(resumo, tmp);
                using (var doc = PdfReader.Open(tmp, PdfDocumentOpenMode.Import))
                    for (int p = 0; p < doc.PageCount; p++) saida.AddPage(doc.Pages[p]);
                // A failed delete of the temporary file is ignored.
                try { File.Delete(tmp); } catch { }
            }
            // Nothing is written when no page was collected. The caller can still check the
            // returned list.
            if (saida.PageCount > 0) saida.Save(destino);
            return pulados;
        }

        // ========================== COMPARTILHAR / EXPORTAR ==========================

        /// <summary>Escolhe o formato (Excel ou PDF) e entrega em qualquer tela, com caixinha
        /// pra salvar e opção de mandar por WhatsApp. O caller monta a tabela na hora, pra a exportação
        /// ir no agrupamento e nos totais que o usuário estiver vendo naquele momento.</summary>
        public static void MenuExportar(Control botao, string nomeArquivo, Func<RelatorioTabela?> montar)
        {
            var menu = new ContextMenuStrip
            {
                ShowImageMargin = false,
                Font = new Font("Segoe UI", 11F)
            };
            menu.Items.Add("  EXPORTAR PARA EXCEL", null, (s, e) => Exportar(botao, nomeArquivo, montar, false));
            menu.Items.Add("  EXPORTAR PARA PDF", null, (s, e) => Exportar(botao, nomeArquivo, montar, true));
            // The menu opens upward from the control's top-left corner.
            menu.Show(botao, new Point(0, 0), ToolStripDropDownDirection.AboveRight);
        }

        public static async void Exportar(Control dono, string nomeArquivo, Func<RelatorioTabela?> montar, bool pdf)
        {
            // The table is built at click time, so the export matches what is on screen. A null
            // result cancels silently, and an empty table shows a warning.
            var r = montar();
            if (r == null) return;
            if (r.Linhas.Count == 0) { Global.Aviso("Não há nada na lista para exportar."); return; }

            // The suggested name adds a yyyy-MM-dd_HHmm stamp and the extension for the chosen
            // format.
            using var dialog = new SaveFileDialog
            {
                Filter = pdf ? "Arquivo PDF|*.pdf" : "Arquivo Excel|*.xlsx",
                FileName = $"{nomeArquivo}_{DateTime.Now:yyyy-MM-dd_HHmm}" + (pdf ? ".pdf" : ".xlsx"),
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)
            };
            if (dialog.ShowDialog(dono.FindForm()) != DialogResult.OK) return;

            // A write failure, such as a file locked by another program, shows the message and
            // stops before the WhatsApp offer.
            try
            {
                if (pdf) SalvarPdf(r, dialog.FileName);
                else SalvarExcel(r, dialog.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Não foi possível salvar (o arquivo está aberto em outro programa?)\n\n" + ex.Message,
                    "CalteNia avisa", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Answering anything but Yes opens the saved file with the shell's default program. A
            // failure to open it is ignored.
            if (MessageBox.Show("Arquivo salvo. Deseja enviar por WhatsApp?",
                    "CalteNia avisa", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(dialog.FileName) { UseShellExecute = true }); }
                catch { /* Windows não saber abrir é detalhe */ }
                return;
            }

            // LocalizarFunc picks the recipient. An empty Cel after closing means the send was
            // cancelled.
            var escolha = new LocalizarFunc();
            escolha.ShowDialog(dono.FindForm());
            if (escolha.Cel.Length == 0) return;

            // PDF and Excel files go through different WatsApp calls, both with the report title.
            if (pdf)
                await WatsApp.SendPdfMensage(r.Titulo, escolha.Cel, dialog.FileName, true, false, true);
            else
                await WatsApp.SendExelMensage(r.Titulo, escolha.Cel, dialog.FileName, true);
        }
    }
}
