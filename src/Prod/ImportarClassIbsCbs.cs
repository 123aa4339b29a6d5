/*
 * Reads an .xlsx of per-product IBS/CBS classifications, checks each row against the products
 * table, and writes the rows that pass in one transaction after the user confirms. Executar drives
 * the flow: Ler turns the first sheet with a recognizable header into Linha records, the cadastro
 * dictionary supplies the stored description for each code, and Norm-based name comparison decides
 * which rows are kept. Lista formats the rejected groups for both message boxes. Norm is shared by
 * header detection and name matching, so both ignore accents, case, spaces and punctuation.
 */
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BrinoNor.Nfe;
using BrinoNor.FenbeRo;

namespace BrinoNor.Prod
{
    // Aplica em lote a classificação de IBS/CBS na tabela produtos a partir de uma planilha
    // com as colunas "Código do Produto", "Nome do Produto", "CST CBS/IBS", "Código cClassTrib"
    // (e, se vier, "Redução IBS" / "Redução CBS"). O CST vem da planilha ou, se for inválido,
    // da cClassTrib; a redução vem da planilha.
    //
    // Segurança: compara o NOME da planilha com o CADASTRO e só grava as linhas que batem.
    // Quem não bate fica de fora e é listado.
    public static class ImportarClassIbsCbs
    {
        public static void Executar(IWin32Window dono)
        {
            if (!DadosFiscais.GarantirIbsCbs())
            {
                Global.Aviso("Não foi possível criar as colunas do IBS/CBS na tabela produtos " +
                    "(permissão do usuário do MySQL).");
                return;
            }
            using OpenFileDialog abrir = new() { Title = "Planilha de classificações do IBS/CBS", Filter = "Planilha do Excel (*.xlsx)|*.xlsx" };
            if (abrir.ShowDialog(dono) != DialogResult.OK) return;

            List<Linha> linhas;
            try { linhas = Ler(abrir.FileName); }
            catch (Exception ex) { MessageBox.Show("Não consegui ler a planilha:\n" + ex.Message, "Importar IBS/CBS", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            if (linhas.Count == 0) { MessageBox.Show("Não achei a tabela de classificações na planilha (colunas \"Código do Produto\" e \"Código cClassTrib\").", "Importar IBS/CBS", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

            // cadastro dos produtos: nome de cada um pra conferência
            Dictionary<int, string> cadastro = new();
            DataTable cad = MySql.ReadMySql("select codigo, descricao from produtos");
            // Stops here if MySql.Error is set after the read, before any dialog about the sheet
            // is shown.
            if (MySql.Error) return;
            foreach (DataRow dr in cad.Rows)
                cadastro[Convert.ToInt32(dr["codigo"])] = Convert.ToString(dr["descricao"])?.Trim() ?? "";

            List<Linha> ok = new();
            List<string> naoExiste = new();
            List<string> nomeDiverge = new();
            // Only the first row of each product code is used; later duplicates in the sheet are
            // dropped without being listed.
            foreach (Linha l in linhas.GroupBy(x => x.Codigo).Select(g => g.First()))
            {
                if (!cadastro.TryGetValue(l.Codigo, out string nome)) { naoExiste.Add($"{l.Codigo} {l.Nome}"); continue; }
                string pl = Norm(nome), pp = Norm(l.Nome);
                // A blank sheet name skips the check, and containment either way counts as a
                // match: "Parafuso 5mm" against "PARAFUSO 5MM INOX" gives "parafuso5mm" inside
                // "parafuso5mminox", so it is accepted.
                if (l.Nome.Length > 0 && pl != pp && !pl.Contains(pp) && !pp.Contains(pl)) { nomeDiverge.Add($"{l.Codigo}: planilha \"{l.Nome}\" × sistema \"{nome}\""); continue; }
                // The stored description replaces the sheet name, so the confirmation shows what
                // the system calls the product.
                ok.Add(l with { Nome = nome });
            }
            if (ok.Count == 0)
            { MessageBox.Show("Nenhum produto da planilha bate com o cadastro (código e nome).\n\n" + Lista("Nome diferente", nomeDiverge) + Lista("Código não existe", naoExiste), "Importar IBS/CBS", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

            // The preview lists at most 15 products, then a count of the rest.
            DialogResult r = MessageBox.Show($"{ok.Count} produto(s) vão receber a classificação do IBS/CBS:\n" +
                string.Join("\n", ok.Take(15).Select(l => $"• {l.Codigo} {l.Nome}: CST {l.Cst}, {l.Classe}" + (l.RedIbs > 0 || l.RedCbs > 0 ? $", redução {l.RedIbs:0.##}%/{l.RedCbs:0.##}%" : ""))) +
                (ok.Count > 15 ? $"\n… e mais {ok.Count - 15}" : "") +
                "\n\n" + Lista("Ficam de fora (nome diferente no sistema)", nomeDiverge) + Lista("Ficam de fora (código não existe)", naoExiste) + "Gravar?",
                "Importar IBS/CBS", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (r != DialogResult.Yes) return;

            // One update per product goes into a single transaction call; decimals use the
            // invariant culture so 12.5 is written with a dot. The success message appears only
            // when the call returns true.
            if (MySql.WriteMySqlTransaction(ok.Select(l =>
                $"update produtos set CstIbsCbs = {BrinoNor.Nfe.TributacaoIbsCbs.CstOrdinal(l.Cst)}, ClassTrib = '{l.Classe}', " +
                $"pRedIbs = {l.RedIbs.ToString(CultureInfo.InvariantCulture)}, pRedCbs = {l.RedCbs.ToString(CultureInfo.InvariantCulture)} where codigo = {l.Codigo};").ToList()))
                MessageBox.Show($"{ok.Count} produto(s) atualizado(s).", "Importar IBS/CBS", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// An empty list yields "", so its section vanishes from the message; otherwise at most 8
        /// items are shown plus a count of the remainder.
        /// </summary>
        private static string Lista(string titulo, List<string> itens) =>
            itens.Count == 0 ? "" : $"{titulo} ({itens.Count}):\n" + string.Join("\n", itens.Take(8).Select(x => "• " + x)) + (itens.Count > 8 ? $"\n… e mais {itens.Count - 8}" : "") + "\n\n";

        private sealed record Linha(int Codigo, string Nome, string Cst, string Classe, decimal RedIbs, decimal RedCbs);

        private static List<Linha> Ler(string caminho)
        {
            using XLWorkbook wb = PlanilhaXlsx.Abrir(caminho);
            foreach (IXLWorksheet ws in wb.Worksheets)
            {
                // cabeçalho: a linha que tem "Código do Produto"
                IXLRow? cab = ws.RowsUsed().Take(10).FirstOrDefault(r => r.CellsUsed().Any(c => Norm(c.GetString()) == "codigodoproduto"));
                if (cab == null) continue;
                Dictionary<string, int> col = new();
                // TryAdd keeps the first column when two headers normalize to the same key.
                foreach (IXLCell c in cab.CellsUsed()) col.TryAdd(Norm(c.GetString()), c.Address.ColumnNumber);
                // Each Col call returns the first alias present, so "Nome do Produto" wins over
                // "Descrição"; 0 means the column is absent.
                int colCodProd = Col("codigodoproduto"), colNome = Col("nomedoproduto", "descricao", "produto"),
                    colCst = Col("cstcbsibs", "cstibscbs", "cst"), colClasse = Col("codigocclasstrib", "cclasstrib"),
                    colRedIbs = Col("reducaoibs"), colRedCbs = Col("reducaocbs");
                // A sheet needs both the product code and cClassTrib columns to be read.
                if (colCodProd == 0 || colClasse == 0) continue;
                int Col(params string[] nomes) => nomes.Select(n => col.TryGetValue(n, out int i) ? i : 0).FirstOrDefault(i => i > 0);
                List<Linha> itens = new();
                foreach (IXLRow row in ws.RowsUsed().Where(x => x.RowNumber() > cab.RowNumber()))
                {
                    // Rows whose code cell isn't an integer are skipped.
                    if (!int.TryParse(row.Cell(colCodProd).GetString().Trim(), out int cod)) continue;
                    string classe = BrinoNor.Nfe.TributacaoIbsCbs.Normalizar(row.Cell(colClasse).GetString());
                    // Rows whose normalized class doesn't have exactly 6 characters are skipped.
                    if (classe.Length != 6) continue;
                    // Only digits are kept and then padded to three, so "1" becomes "001" and "CST
                    // 10" becomes "010". An empty cell stays empty.
                    string cst = colCst > 0 ? new string(row.Cell(colCst).GetString().Where(char.IsDigit).ToArray()) : "";
                    if (cst.Length > 0) cst = cst.PadLeft(3, '0');
                    // A negative CstOrdinal marks the CST as unusable, including an empty one, and
                    // the CST is then taken from the class.
                    if (BrinoNor.Nfe.TributacaoIbsCbs.CstOrdinal(cst) < 0) cst = BrinoNor.Nfe.TributacaoIbsCbs.CstDaClasse(classe);
                    itens.Add(new Linha(cod, colNome > 0 ? row.Cell(colNome).GetString().Trim() : "", cst, classe,
                        Pct(row, colRedIbs), Pct(row, colRedCbs)));
                }
                // Returns from the first qualifying sheet even when it produced no rows; later
                // sheets are not read.
                return itens;
            }
            return new();
        }

        private static decimal Pct(IXLRow row, int c)
        {
            if (c == 0) return 0;
            // "12,5%" becomes "12.5" and parses to 12.5; "150" is clamped to 100; an absent column
            // or unparseable text gives 0.
            return decimal.TryParse(row.Cell(c).GetString().Replace("%", "").Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out decimal v) ? Math.Clamp(v, 0, 100) : 0;
        }

        private static string Norm(string s)
        {
            string semAcento = (s ?? "").Normalize(NormalizationForm.FormD);
            StringBuilder sb = new();
            foreach (char c in semAcento)
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) sb.Append(char.ToLowerInvariant(c));
            // "Código do Produto" decomposes to a plain "o" plus a mark, the mark is dropped,
            // letters are lowercased and spaces removed, giving "codigodoproduto".
            return new string(sb.ToString().Where(char.IsLetterOrDigit).ToArray());
        }
    }
}
