/*
 * Bulk-registers customers and products from an Excel workbook read with ClosedXML. Each entity
 * has two buttons: one saves a template whose only content is a header row on a sheet named Plan1,
 * and one imports a chosen workbook from that sheet. The import loads the codes already in the
 * database into a HashSet and walks the used rows. It skips rows whose first cell is not numeric,
 * counts repeated codes, and sends one batch of SQL statements per row. A summary of successes,
 * duplicates and failures follows. Texto and Numero are the shared cell readers that both imports
 * use.
 */
using ClosedXML.Excel;
using System.Data;
using System.Globalization;

namespace BrinoNor.Exel
{
    //Cadastro em massa de clientes e produtos por planilha.
    public partial class CadastroExel : Form
    {
        public CadastroExel()
        {
            InitializeComponent();
            Tela.EstilizarDialogo(this, null, BtFechar);
            // The four action buttons share one style; BtFechar goes to the dialog styling call
            // instead.
            foreach (Button b in new[] { BtCriarModeloCliente, BtImportCliente, BtCriarModeloProd, BtImportProd })
                Tela.EstilizarBotao(b);
        }

        private void BtFechar_Click(object sender, EventArgs e) => Close();

        //texto da célula escapado para SQL (vazio se em branco)
        private static string Texto(IXLCell cell)
        {
            // A blank cell yields an empty string; any other value is trimmed and passed through
            // Tela.Sql before the callers wrap it in single quotes inside the SQL.
            return cell.Value.IsBlank ? "" : Tela.Sql(cell.Value.ToString().Trim());
        }

        //valida uma célula como NÚMERO (aceita 12,5 / 12.5 / da planilha nativa)
        private static bool Numero(IXLCell cell, out double valor)
        {
            valor = 0;
            // Native numeric cells are read directly; text is parsed invariantly after commas
            // become dots, so "12,5" gives 12.5, while "1.234,5" becomes "1.234.5" and returns
            // false.
            if (cell.Value.IsNumber) { valor = cell.Value.GetNumber(); return true; }
            return double.TryParse(cell.Value.ToString().Trim().Replace(',', '.'), NumberStyles.Any,
                CultureInfo.InvariantCulture, out valor);
        }

        //======================================================================
        // CLIENTES
        //======================================================================
        private void BtCriarModeloCliente_Click(object sender, EventArgs e)
        {
            // The sheet name Plan1 must match what the import looks up, and the header text fails
            // Numero, so the header row is skipped on import.
            XLWorkbook modelo = new();
            var sheet = modelo.AddWorksheet("Plan1");

            sheet.Cell(1, 1).Value = "Codigo";
            sheet.Cell(1, 2).Value = "Apelido";
            sheet.Cell(1, 3).Value = "Nome";
            sheet.Cell(1, 4).Value = "Bairro";
            sheet.Cell(1, 5).Value = "Rota";

            FolderBrowserDialog fbd = new();
            if (fbd.ShowDialog() == DialogResult.OK)
                modelo.SaveAs(System.IO.Path.Combine(fbd.SelectedPath, "ModeloCliente.xlsx"));
        }

        private void BtImportCliente_Click(object sender, EventArgs e)
        {
            using OpenFileDialog ofd = new() { Filter = "Planilhas do Excel|*.xlsx;*.xls" };
            // Cancelling the dialog returns before any counter, database read or cursor change.
            if (ofd.ShowDialog() != DialogResult.OK) return;

            int ok = 0, dup = 0, err = 0;
            try
            {
                using var workbook = new XLWorkbook(ofd.FileName);
                if (!workbook.TryGetWorksheet("Plan1", out var sheet))
                {
                    Global.Aviso("A planilha precisa ter uma aba chamada Plan1 (use CRIAR MODELO).");
                    return;
                }

                // Existing codes are read once, before the loop, so each row is checked in memory
                // instead of with a query.
                DataTable ids = MySql.ReadMySql("select codigo from clientes", 1);
                if (ids.Columns.Count == 0) return; //erro ao ler
                //ToHashSet já ignora duplicata na carga
                HashSet<int> existentes = ids.AsEnumerable().Select(r => Convert.ToInt32(r[0])).ToHashSet();

                // The wait cursor starts only after the checks that can return early; the finally
                // block restores it on every exit path.
                Cursor = Cursors.WaitCursor;
                foreach (IXLRow linha in sheet.RowsUsed())
                {
                    // Blank or text codes skip the row silently without counting it; the cast
                    // truncates, so 12.9 becomes customer 12.
                    if (!Numero(linha.Cell(1), out double cod)) continue; //pula cabeçalho
                    int id = (int)cod;

                    // Add returns false both for codes already in the database and for codes seen
                    // earlier in this file, so the first row wins. The code is added before the
                    // write, so a failed row still marks later repeats as duplicates.
                    if (!existentes.Add(id)) { dup++; continue; } //já existe (ou repetido no arquivo)

                    // The route defaults to 1 when column 5 is blank or not numeric; the SQL
                    // writes it as a quoted value.
                    int rota = 1;
                    if (Numero(linha.Cell(5), out double r1)) rota = (int)r1;

                    // The second statement adds one precosClientes row per product with IdCliente
                    // left null. The update then sets every null IdCliente to the new code, so the
                    // order of the two statements matters.
                    string inserts =
                        $"insert into clientes(codigo,nome,apelido,bairro,rota)value" +
                        $"({id},'{Texto(linha.Cell(3))}','{Texto(linha.Cell(2))}','{Texto(linha.Cell(4))}','{rota}');" +
                        $"insert into precosClientes(IdProd) select codigo from produtos;" +
                        $"update precosClientes set IdCliente = {id} where IdCliente is null;";

                    // A failed write counts in err and the loop goes on with the next row.
                    if (MySql.WriteMySql(inserts, 1))
                        ok++;
                    else
                        err++;
                }
            }
            catch (Exception ex)
            {
                //arquivo aberto no Excel (IOException "em uso") vira aviso em vez de fechar a tela
                Global.Aviso($"Não foi possível ler a planilha (ela está aberta?).\n\n{ex.Message}");
                // This return skips the summary message; the finally block still runs.
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            // The duplicate and error lines appear only when their count is nonzero; for example
            // ok=3, dup=1 shows two lines.
            MessageBox.Show($"{ok} cliente(s) cadastrado(s)."
                          + (dup > 0 ? $"\n{dup} já existiam (pulados)." : "")
                          + (err > 0 ? $"\n{err} com erro." : ""),
                            "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        //======================================================================
        // PRODUTOS
        //======================================================================
        private void BtCriarModeloProd_Click(object sender, EventArgs e)
        {
            // The template has seven columns; the import reads Ncm from column 6 and Cest from
            // column 7.
            XLWorkbook modelo = new();
            var sheet = modelo.AddWorksheet("Plan1");

            sheet.Cell(1, 1).Value = "Codigo";
            sheet.Cell(1, 2).Value = "Descrição";
            sheet.Cell(1, 3).Value = "UN";
            sheet.Cell(1, 4).Value = "Grupo";
            sheet.Cell(1, 5).Value = "Ocupaçao";
            sheet.Cell(1, 6).Value = "Ncm";
            sheet.Cell(1, 7).Value = "Cest";

            FolderBrowserDialog fbd = new();
            if (fbd.ShowDialog() == DialogResult.OK)
                modelo.SaveAs(System.IO.Path.Combine(fbd.SelectedPath, "ModeloProduto.xlsx"));
        }

        private void BtImportProd_Click(object sender, EventArgs e)
        {
            using OpenFileDialog ofd = new() { Filter = "Planilhas do Excel|*.xlsx;*.xls" };
            if (ofd.ShowDialog() != DialogResult.OK) return;

            int ok = 0, dup = 0, err = 0;
            try
            {
                using var workbook = new XLWorkbook(ofd.FileName);
                if (!workbook.TryGetWorksheet("Plan1", out var sheet))
                {
                    Global.Aviso("A planilha precisa ter uma aba chamada Plan1 (use CRIAR MODELO).");
                    return;
                }

                DataTable ids = MySql.ReadMySql("select codigo from produtos", 1);
                if (ids.Columns.Count == 0) return; //erro ao ler
                //ToHashSet já ignora duplicata na carga
                HashSet<int> existentes = ids.AsEnumerable().Select(r => Convert.ToInt32(r[0])).ToHashSet();

                Cursor = Cursors.WaitCursor;
                foreach (IXLRow linha in sheet.RowsUsed())
                {
                    if (!Numero(linha.Cell(1), out double cod)) continue; //pula cabeçalho
                    int id = (int)cod;

                    if (!existentes.Add(id)) { dup++; continue; }

                    // The group defaults to 1 when column 4 is blank or not numeric.
                    int grupo = 1;
                    if (Numero(linha.Cell(4), out double g1)) grupo = (int)g1;

                    // The occupation defaults to 0 and is formatted invariantly, so 0.5 reaches
                    // the SQL as an unquoted 0.5 and not 0,5.
                    string ocupacao = (Numero(linha.Cell(5), out double o1) ? o1 : 0d).ToString(CultureInfo.InvariantCulture);

                    // The same insert-then-fill-nulls pattern runs twice here: one price row per
                    // customer, then one per supplier, each given the new product code.
                    string inserts =
                        $"insert into produtos(codigo,descricao,unidade,grupo,ocupacao,Cest,Ncm)value" +
                        $"({id},'{Texto(linha.Cell(2))}','{Texto(linha.Cell(3))}',{grupo},{ocupacao},'{Texto(linha.Cell(7))}'" +
                        $",'{Texto(linha.Cell(6))}');" +
                        $"insert into precosClientes(IdCliente) select codigo from clientes;" +
                        $" update precosClientes set IdProd = {id} where IdProd is null;" +
                        $"insert into precosFornecedores(IdForn) select codigo from fornecedores;" +
                        $" update precosFornecedores set IdProd = {id} where IdProd is null;";

                    if (MySql.WriteMySql(inserts, 1))
                        ok++;
                    else
                        err++;
                }
            }
            catch (Exception ex)
            {
                //arquivo aberto no Excel (IOException "em uso") vira aviso em vez de fechar a tela
                Global.Aviso($"Não foi possível ler a planilha (ela está aberta?).\n\n{ex.Message}");
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            // Same summary format as the customer import, with counts from this run only.
            MessageBox.Show($"{ok} produto(s) cadastrado(s)."
                          + (dup > 0 ? $"\n{dup} já existiam (pulados)." : "")
                          + (err > 0 ? $"\n{err} com erro." : ""),
                            "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
