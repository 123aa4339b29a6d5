/*
 * Rebuilds, as text, the summary rows of each pivot table on a worksheet by opening the .xlsx file
 * as a zip package and reading its XML parts directly. Linhas finds the worksheet's part through
 * the workbook relationships and passes each pivot table part to Calcular. Calcular finds the
 * pivot's cache and source range, reads the cells through the ClosedXML workbook, groups and
 * aggregates them itself, and returns a header line followed by one " | "-joined line per group. A
 * failure in one pivot drops only that pivot, while a failure outside the pivot loop returns an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using ClosedXML.Excel;

namespace BrinoNor.WhatsApp {
    public static class TabelasDinamicas {
        public static List<string> Linhas(string caminho, XLWorkbook wb, IXLWorksheet ws) {
            var res = new List<string>();
            try {
                // The file is opened with read, write and delete sharing, so it can be read while
                // another program still holds it open.
                using var fs = new FileStream(caminho, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                using var z = new ZipArchive(fs, ZipArchiveMode.Read);
                XDocument? wbx = Ler(z, "xl/workbook.xml");
                if (wbx?.Root == null) return res;
                var relsWb = Rels(z, "xl/workbook.xml");
                // Matches the worksheet by its display name in workbook.xml and takes its r:id,
                // which is the key into the workbook relationships.
                string rid = (string?)wbx.Descendants().FirstOrDefault(e => e.Name.LocalName == "sheet" && (string?)e.Attribute("name") == ws.Name)
                             ?.Attribute(R + "id")!;
                if (rid == null || !relsWb.TryGetValue(rid, out var sp)) return res;
                string wsPath = Resolver("xl", sp.Target);
                var relsWs = Rels(z, wsPath);
                foreach (var (tipo, alvo) in relsWs.Values) {
                    // Only pivotTable relationships are followed; any other relationship type of
                    // the sheet is ignored.
                    if (!tipo.EndsWith("/pivotTable", StringComparison.Ordinal)) continue;
                    try { res.AddRange(Calcular(z, wb, ws, wbx, relsWb, Resolver(DirDe(wsPath), alvo))); }
                    catch { /* uma defeituosa, as demais */ }
                }
            } catch { res.Clear(); }
            return res;
        }

        private static List<string> Calcular(ZipArchive z, XLWorkbook wb, IXLWorksheet ws, XDocument wbx,
                                             Dictionary<string, (string Type, string Target)> relsWb, string partePivot) {
            // Collects the "x" field indexes under rowFields or colFields. Entries without x
            // become -1, and all negative entries are dropped, so only real cache field indexes
            // remain.
            List<int> Campos(XElement def, string nome) => def.Elements().Where(e => e.Name.LocalName == nome).SelectMany(e => e.Elements())
                .Select(cp => (int?)cp.Attribute("x") ?? -1).Where(x => x >= 0).ToList();

            var pv = Ler(z, partePivot)?.Root;
            if (pv == null) return new List<string>();
            var rowFields = Campos(pv, "rowFields");
            var colFields = Campos(pv, "colFields");
            // When subtotal is missing, the function defaults to "sum". Data fields without a
            // valid fld are discarded.
            var dados = pv.Elements().Where(e => e.Name.LocalName == "dataFields").SelectMany(e => e.Elements())
                .Select(d => (nome: (string?)d.Attribute("name") ?? "", campo: (int?)d.Attribute("fld") ?? -1,
                              fn: ((string?)d.Attribute("subtotal") ?? "sum").ToLowerInvariant())).Where(d => d.campo >= 0).ToList();
            if (dados.Count == 0 || rowFields.Count == 0) return new List<string>();

            // cache -> planilha fonte
            string? cacheDef = Rels(z, partePivot).Values.Where(v => v.Type.EndsWith("/pivotCacheDefinition", StringComparison.Ordinal))
                                   .Select(v => Resolver(DirDe(partePivot), v.Target)).FirstOrDefault();
            if (cacheDef == null) {
                string cacheId = (string?)pv.Attribute("cacheId")!;
                string? rid2 = wbx.Descendants().FirstOrDefault(e => e.Name.LocalName == "pivotCache" && (string?)e.Attribute("cacheId") == cacheId)?.Attribute(R + "id")?.Value;
                if (rid2 != null && relsWb.TryGetValue(rid2, out var p2)) cacheDef = Resolver("xl", p2.Target);
            }
            if (cacheDef == null) return new List<string>();
            XElement? def = Ler(z, cacheDef)?.Root;
            XElement? src = def != null ? def.Descendants().FirstOrDefault(e => e.Name.LocalName == "worksheetSource") : null;
            if (def == null || src == null) return new List<string>();
            // Holds the cache field names in field-index order. Rowfield and datafield numbers
            // index into this list.
            var camposCache = def.Descendants().Where(e => e.Name.LocalName == "cacheField").Select(e => ((string?)e.Attribute("name") ?? "").Trim()).ToList();

            IXLRange? fonte = null;
            string? srcSheet = (string?)src.Attribute("sheet");
            string? srcRef = (string?)src.Attribute("ref");
            string? nome = (string?)src.Attribute("name");
            // A sheet plus a ref gives a direct range. Otherwise the name is tried as a table
            // first, then as a defined name.
            if (srcSheet != null && srcRef != null && wb.TryGetWorksheet(srcSheet, out var wsO))
                fonte = wsO.Range(srcRef);
            else if (nome != null)
                fonte = wb.Worksheets.SelectMany(w => w.Tables).FirstOrDefault(t => t.Name == nome)?.AsRange()
                        ?? wb.DefinedNames.FirstOrDefault(d => d.Name == nome)?.Ranges.FirstOrDefault();
            // At least two rows are needed: the header row and one data row.
            if (fonte == null || fonte.RowCount() < 2) return new List<string>();

            var wsO2 = fonte.Worksheet;
            int linha0 = fonte.RangeAddress.FirstAddress.RowNumber, col0 = fonte.RangeAddress.FirstAddress.ColumnNumber;
            int linhaUlt = fonte.RangeAddress.LastAddress.RowNumber;
            var cabecalho = Enumerable.Range(0, fonte.ColumnCount()).Select(i => wsO2.Cell(linha0, col0 + i).GetFormattedString().Trim()).ToList();
            // Maps a cache field to a source column by a case-insensitive match on the header
            // text. If no header matches, the field index itself is used as the column offset, so
            // field 2 becomes the third column.
            int ColDa(int campo) { string nomeCampo = campo < camposCache.Count ? camposCache[campo] : ""; int k = cabecalho.FindIndex(h => string.Equals(h, nomeCampo, StringComparison.OrdinalIgnoreCase)); return k >= 0 ? k : campo; }
            var colsGrupos = rowFields.Concat(colFields).Select(ColDa).ToList();
            var colsDados = dados.Select(d => ColDa(d.campo)).ToList();
            if (colsGrupos.Any(c => c < 0 || c >= cabecalho.Count) || colsDados.Any(c => c < 0 || c >= cabecalho.Count)) return new List<string>();

            // agrega: chave(grupos embutidos) -> por medida (soma, nºs, preenchidos)
            var grupos = new Dictionary<string, (string[] Chaves, List<double>[] Vals, int[] Preenchidos)>(StringComparer.OrdinalIgnoreCase);
            for (int l = linha0 + 1; l <= linhaUlt; l++) {
                var chaves = colsGrupos.Select(c => wsO2.Cell(l, col0 + c).GetFormattedString().Trim()).ToArray();
                // Rows whose group cells are all blank are skipped rather than forming an empty
                // group.
                if (chaves.All(x => x.Length == 0)) continue;
                string chave = string.Join("\u0001", chaves);
                if (!grupos.TryGetValue(chave, out var g))
                    grupos[chave] = g = (chaves, dados.Select(_ => new List<double>()).ToArray(), new int[dados.Count]);
                for (int d = 0; d < dados.Count; d++) {
                    var c = wsO2.Cell(l, col0 + colsDados[d]);
                    if (c.IsEmpty()) continue;
                    g.Preenchidos[d]++; // tipos do Excel: nº, texto, data rendem count
                    // Numbers are gathered separately from the filled count. For example, cells 2,
                    // "x" and 3 give Preenchidos 3 and Vals [2, 3].
                    var v = Numero(c); if (v is double dv) g.Vals[d].Add(dv);
                }
            }
            if (grupos.Count == 0) return new List<string>();

            // já há um resumo no fim da aba (grupos escritos pelo Excel)? então não duplica
            string? locRef = (string?)pv.Elements().FirstOrDefault(e => e.Name.LocalName == "location")?.Attribute("ref");
            // If the pivot's location range already has at least max(4, number of groups) used
            // cells, the saved file already shows the pivot's output, and an empty list is
            // returned.
            if (locRef != null && locRef.Contains(':') && ws.Range(locRef).CellsUsed().Count() >= Math.Max(4, grupos.Count)) return new List<string>();

            var saida = new List<string>();
            saida.Add(string.Join(" | ", colsGrupos.Select(c => cabecalho[c])
                                              .Concat(dados.Select(d => d.nome.Length > 0 ? d.nome : cabecalho[colsDados[dados.IndexOf(d)]])))); // grupos e total, como a tabela
            // Groups are written in case-insensitive order of their joined key, so the output does
            // not depend on the order of rows in the source.
            foreach (var g0 in grupos.Values.OrderBy(x => string.Join("\u0001", x.Chaves), StringComparer.OrdinalIgnoreCase)) {
                var linha = g0.Chaves.ToList();
                for (int d = 0; d < dados.Count; d++) linha.Add(Formatar(Agregar(dados[d].fn, g0.Vals[d], g0.Preenchidos[d])));
                saida.Add(string.Join(" | ", linha));
            }
            return saida;
        }

        /// <summary>Reduz um grupo ao que a tabela mostra. As funções numéricas ignoram o texto; contar, então,
        /// conta o que foi preenchido, qualquer que seja o tipo.</summary>
        private static double Agregar(string funcao, List<double> n, int cheias) => funcao switch {
            "count" => cheias,
            "countnums" => n.Count,
            "average" => n.Count > 0 ? n.Average() : 0,
            "max" => n.Count > 0 ? n.Max() : 0,
            "min" => n.Count > 0 ? n.Min() : 0,
            "product" => n.Aggregate(1.0, (a, b) => a * b),
            _ => n.Sum(), // sum é o padrão do Excel
        };

        /// <summary>A mesma formatação da tabela. Sem separador de milhar em número grande — 1.234 e 1234 não batem e
        /// somem do comparativo.</summary>
        private static string Formatar(double v) => Math.Round(v, 6).ToString("0.######", Br);

        /// <summary>O fonte guarda o número do jeito dele: serial ou texto. Aceita o que houver.</summary>
        private static double? Numero(IXLCell c) {
            // A cell already typed as a number is taken as it is; any other cell is parsed from
            // its displayed text.
            if (c.DataType == XLDataType.Number) return c.GetDouble();
            string s = c.GetFormattedString().Trim();
            if (s.Length == 0) return null;
            // NumberStyles.Float allows no thousands separator. So "3,5" parses here as 3.5, while
            // "3.5" fails under pt-BR and is then read as 3.5 by the invariant culture.
            if (double.TryParse(s, System.Globalization.NumberStyles.Float, Br, out var a)) return a;
            return double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out a) ? a : null;
        }

        /// <summary>
        /// Returns the folder of a part: "xl/worksheets/sheet1.xml" gives "xl/worksheets", and a
        /// name without a slash gives "".
        /// </summary>
        private static string DirDe(string parte) => parte.Contains('/') ? parte[..parte.LastIndexOf('/')] : "";

        /// <summary>
        /// Turns a relationship target into a package path. For example,
        /// "../pivotTables/pivotTable1.xml" from "xl/worksheets" gives
        /// "xl/pivotTables/pivotTable1.xml". A leading "/" makes the target absolute, and the empty
        /// segment it leaves is then dropped.
        /// </summary>
        private static string Resolver(string pasta, string alvo) {
            string full = alvo.StartsWith('/') ? alvo : pasta + "/" + alvo;
            var p = new List<string>();
            foreach (var x in full.Split('/')) { if (x.Length == 0 || x == ".") continue; if (x == "..") { if (p.Count > 0) p.RemoveAt(p.Count - 1); } else p.Add(x); }
            return string.Join("/", p);
        }

        private static XDocument? Ler(ZipArchive z, string parte) {
            // An exact entry name is tried first, then a case-insensitive match. If neither is
            // found, the result is null, and callers treat that as a missing part.
            var e = z.GetEntry(parte) ?? z.Entries.FirstOrDefault(x => string.Equals(x.FullName, parte, StringComparison.OrdinalIgnoreCase));
            if (e == null) return null;
            using var s = e.Open(); return XDocument.Load(s);
        }

        private static Dictionary<string, (string Type, string Target)> Rels(ZipArchive z, string parte) {
            string dir = DirDe(parte);
            // For "xl/worksheets/sheet1.xml", this builds "xl/worksheets/_rels/sheet1.xml.rels".
            string rels = (dir.Length > 0 ? dir + "/" : "") + "_rels/" + parte[(parte.LastIndexOf('/') + 1)..] + ".rels";
            var res = new Dictionary<string, (string, string)>();
            var d = Ler(z, rels);
            if (d?.Root == null) return res;
            foreach (var r in d.Root.Elements().Where(x => x.Name.LocalName == "Relationship")) {
                string? id = (string?)r.Attribute("Id"), t = (string?)r.Attribute("Type"), tg = (string?)r.Attribute("Target");
                // External targets and entries missing Id, Type or Target are left out. If an Id
                // repeats, the last entry wins.
                if (id != null && t != null && tg != null && (string?)r.Attribute("TargetMode") != "External") res[id] = (t, tg);
            }
            return res;
        }
        /// <summary>
        /// This is the relationships namespace used by the r:id attributes in workbook.xml.
        /// </summary>
        private static readonly XNamespace R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        /// <summary>
        /// The pt-BR culture is used both to parse cell text and to format the results.
        /// </summary>
        private static readonly System.Globalization.CultureInfo Br = new("pt-BR");
    }
}
