/*
 * Imports a day's orders from one sheet tab: the form or a caller supplies the workbook (local
 * .xlsx, Google Sheets link or the program's own sheet), the tab and the sale date. Importar reads
 * the tab into a grid of strings, transposes it when the layout is not vertical, and maps header
 * columns to product codes. Each row whose first cell starts with a client number then becomes one
 * vendasped with its vendasitens, priced from the client or the product, in its own transaction.
 * Warnings go to Global.Aviso unless Silenciar has routed them to a list for the current async
 * flow.
 */
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;
using BrinoNor.PlanilhaOnline;
using ClosedXML.Excel;
using MySqlConnector;

namespace BrinoNor.Exel
{
    // Importa os pedidos do dia de uma planilha (arquivo Excel, link do Google Sheets ou a planilha
    // do menu Planilhas): cada cliente com quantidade vira uma venda na data escolhida.
    public class Importar_Exel : Form
    {
        /// <summary>Sem a tela: quem chama já escolheu a planilha, a aba e a data.</summary>
        public bool ImportacaoRapida { get; set; }

        /// <summary>Quantas vendas a última importação criou (-1 quando não terminou).</summary>
        public int PedidosImportados { get; private set; }

        /// <summary>
        /// AsyncLocal keeps the silencing inside the async flow that called Silenciar, so an import
        /// running elsewhere at the same time still shows its warnings on screen.
        /// </summary>
        private static readonly AsyncLocal<List<string>?> silenciados = new AsyncLocal<List<string>?>();

        /// <summary>Até o Dispose, os avisos da importação vão para a lista em vez de aparecer na tela.</summary>
        public static IDisposable Silenciar(List<string> avisos)
        {
            // The previous list is captured and restored on Dispose, so nested Silenciar scopes
            // unwind back to the outer list instead of to null.
            var antes = silenciados.Value;
            silenciados.Value = avisos;
            return new Voltar(() => silenciados.Value = antes);
        }

        private sealed class Voltar : IDisposable
        {
            private readonly Action acao;
            public Voltar(Action a) { acao = a; }
            public void Dispose() => acao();
        }

        /// <summary>
        /// The single exit for import messages: a list set by Silenciar takes them, otherwise they
        /// are shown through Global.Aviso.
        /// </summary>
        private static void Aviso(string msg)
        {
            if (silenciados.Value is { } lista) lista.Add(msg);
            else Global.Aviso(msg);
        }

        private readonly TextBox TxtCaminho = new() { Width = 420 };
        private readonly Button BtProcurar = new() { Text = "Procurar", Width = 100 };
        private readonly Button BtGoogle = new() { Text = "Google Sheets", Width = 140 };
        private readonly ComboBox CbAba = new() { Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly DateTimePicker DtData = new() { Width = 200, Format = DateTimePickerFormat.Short };
        private readonly Button BtImportar = new() { Text = "Importar", Width = 120 };
        private readonly Label LblResultado = new() { AutoSize = true };

        public Importar_Exel()
        {
            Text = "Importar Excel";
            var painel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(20) };
            painel.Controls.AddRange(new Control[] {
                new Label { Text = "Planilha (arquivo .xlsx ou link do Google Sheets)", AutoSize = true }, TxtCaminho, BtProcurar, BtGoogle,
                new Label { Text = "Aba", AutoSize = true }, CbAba,
                new Label { Text = "Data de venda", AutoSize = true }, DtData, BtImportar, LblResultado });
            Controls.Add(painel);
            // With ProximoDiaPlanilha set the picker starts on tomorrow, matching sheets that are
            // filled the day before delivery.
            DtData.Value = Conf.Config.ConfvendaCompra.ProximoDiaPlanilha ? DateTime.Today.AddDays(1) : DateTime.Today;
            Tela.EstilizarBotao(BtProcurar);
            Tela.EstilizarBotao(BtGoogle);
            Tela.EstilizarBotao(BtImportar);
            BtProcurar.Click += (s, e) =>
            {
                using var dlg = new OpenFileDialog { Filter = "Excel|*.xlsx;*.xlsm" };
                if (dlg.ShowDialog() == DialogResult.OK) { TxtCaminho.Text = dlg.FileName; CarregarAbas(); }
            };
            BtGoogle.Click += (s, e) =>
            {
                using var lista = new ListaPlanGoogleShets();
                Sombra.ShowDialogComSombra(lista, this);
                // The selection is read from a static field after the dialog closes; an empty link
                // means nothing was chosen and the path box is left as it was.
                if (ListaPlanGoogleShets.LinkPlanilha.Length > 0) { TxtCaminho.Text = ListaPlanGoogleShets.LinkPlanilha; CarregarAbas(); }
            };
            // Leaving the path box reloads the tabs, so a typed path or pasted link also fills the
            // tab list, not only the two buttons.
            TxtCaminho.Leave += (s, e) => CarregarAbas();
            BtImportar.Click += async (s, e) =>
            {
                if (TxtCaminho.Text.Trim().Length == 0 || CbAba.Text.Length == 0) { Global.Aviso("Escolha a planilha e a aba."); return; }
                // The button stays disabled across the await so a second click cannot start a
                // parallel import of the same sheet and date.
                BtImportar.Enabled = false;
                DateTime d = DtData.Value.Date;
                // The date is passed as "yyyy-MM-dd" text, which Importar parses back with the
                // same format; the weekday is the pt-BR short name, upper-cased, with 'Á' turned
                // into 'A'.
                await Importar(TxtCaminho.Text.Trim(), CbAba.Text, d.ToString("yyyy-MM-dd"),
                    d.ToString("ddd", new CultureInfo("pt-BR")).ToUpper().Replace('Á', 'A'), false);
                BtImportar.Enabled = true;
                // PedidosImportados is -1 when Importar returned early, which is how the label
                // tells "no orders" (0) apart from "did not finish".
                LblResultado.Text = PedidosImportados >= 0 ? PedidosImportados + " pedido(s) importado(s)." : "A importação não terminou.";
            };
        }

        private void CarregarAbas()
        {
            // The list is cleared first, so a sheet that fails to open leaves no stale tab names
            // from the previous file.
            CbAba.Items.Clear();
            string c = TxtCaminho.Text.Trim();
            try
            {
                // For a link the tabs are not fetched; the "Plan1" entry only lets the import run,
                // and Grade falls back to the first worksheet when the name does not exist.
                if (PlanilhaDoPrograma.EhCaminho(c)) CbAba.Items.AddRange(PlanilhaDoPrograma.Abas(c).ToArray());
                else if (File.Exists(c)) { using var wb = PlanilhaXlsx.Abrir(c); CbAba.Items.AddRange(wb.Worksheets.Select(w => (object)w.Name).ToArray()); }
                else CbAba.Items.Add("Plan1");
            }
            catch (Exception ex) { Global.Aviso("Não consegui abrir a planilha: " + ex.Message); }
            if (CbAba.Items.Count > 0) CbAba.SelectedIndex = 0;
        }

        /// <summary>
        /// Lê a aba (cliente na 1ª posição, produtos com o código no cabeçalho a partir da 3ª) e cria
        /// uma venda na data para cada cliente com quantidade, com o preço do cliente (ou do produto).
        /// </summary>
        public async Task Importar(string caminhoOuLink, string aba, string data, string diaSemana, bool usarExcel)
        {
            // Set to -1 up front so every early return, and any exception thrown from the database
            // steps, leaves the run marked as unfinished.
            PedidosImportados = -1;
            List<List<string>> grade;
            try { grade = await Grade(caminhoOuLink, aba); }
            catch (Exception ex) { Aviso("Não consegui ler a planilha: " + ex.Message); return; }
            // After this step clients are always rows and row 0 holds the product codes, whichever
            // way the sheet itself is laid out.
            if (!Conf.Config.ConfvendaCompra.PlanOrientacaoVertical) grade = Transpor(grade);
            if (grade.Count == 0) { Aviso("A aba " + aba + " está vazia."); return; }

            var produtos = new Dictionary<int, int>();   // coluna → produto
            // Product codes are read from index 2 (the third cell) on; headers that are not whole
            // numbers are skipped, so the map can have gaps between columns.
            for (int c = 2; c < grade[0].Count; c++)
                if (int.TryParse(grade[0][c].Trim(), out int cod)) produtos[c] = cod;
            if (produtos.Count == 0) { Aviso("A aba " + aba + " não tem códigos de produto na primeira linha."); return; }

            // A date not in "yyyy-MM-dd" throws here; the exception is not caught and propagates
            // to the caller.
            DateTime dia = DateTime.ParseExact(data, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            int importados = 0, ordem = 0;
            using var con = new MySqlConnection(MySql.ender_mysql);
            await con.OpenAsync();
            foreach (var linha in grade.Skip(1))
            {
                // The client code is the run of leading digits in the first cell: "123 - Padaria"
                // gives 123, while titles, totals or blank rows fail the match and are skipped.
                var m = Regex.Match(linha.Count > 0 ? linha[0].Trim() : "", @"^\d+");
                if (!m.Success || !int.TryParse(m.Value, out int cliente)) continue;
                // Ordem counts every client row in sheet order before its items are checked, so a
                // client skipped for having no quantities still uses up a number: rows 5, 6 and 7
                // give 1, 2 and 3 even if row 6 imports nothing.
                ordem++;
                var itens = new List<(int Prod, double Qtd, double Preco)>();
                foreach (var (c, prod) in produtos)
                {
                    // Quantities accept a comma or a dot as the decimal mark ("1,5" reads as 1.5);
                    // empty, unreadable, zero or negative cells are not items.
                    if (c >= linha.Count || !double.TryParse(linha[c].Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double q) || q <= 0) continue;
                    // The price is the client's own price when it is above 0, otherwise the
                    // product's price, otherwise 0; an item with price 0 is reported and left out.
                    double preco = Convert.ToDouble(Escalar(con, null,
                        "select coalesce((select Preco from precosclientes where IdCliente=@c and IdProd=@p and Preco>0 limit 1), (select preco from produtos where codigo=@p), 0)",
                        ("@c", cliente), ("@p", prod)) ?? 0);
                    if (preco <= 0) { Aviso($"Cliente {cliente}: o produto {prod} não tem preço cadastrado e ficou de fora."); continue; }
                    itens.Add((prod, q, preco));
                }
                if (itens.Count == 0) continue;
                // Client existence is only checked for rows that produced priced items, so unknown
                // codes with empty rows stay silent.
                if (Convert.ToInt32(Escalar(con, null, "select count(*) from clientes where codigo=@c", ("@c", cliente))) == 0)
                { Aviso($"O cliente {cliente} da planilha não existe no cadastro."); continue; }
                // One transaction per client: a failure rolls back only that client's order, while
                // orders of earlier rows are already committed.
                using var tr = con.BeginTransaction();
                // Insert and last_insert_id run as one command on the same connection, so the
                // scalar returned is the new order's Codigo; DataVenc is set to the sale date.
                long venda = Convert.ToInt64(Escalar(con, tr,
                    "insert into vendasped (IdCliente, DataVenda, DataVenc, Ordem) values (@c, @d, @d, @o); select last_insert_id()",
                    ("@c", cliente), ("@d", dia), ("@o", ordem)));
                foreach (var (prod, q, preco) in itens)
                    Escalar(con, tr, "insert into vendasitens (Codigo, IdProd, Quant, Preco) values (@v, @p, @q, @pr)",
                        ("@v", venda), ("@p", prod), ("@q", q), ("@pr", preco));
                // The order total is recomputed in SQL from the items just stored, as the sum of
                // Quant*Preco.
                Escalar(con, tr, "update vendasped set VlNota=(select coalesce(sum(Quant*Preco),0) from vendasitens where Codigo=@v) where Codigo=@v", ("@v", venda));
                tr.Commit();
                importados++;
            }
            PedidosImportados = importados;
            // In quick mode the summary is only produced when silenced, where it goes into the
            // caller's list; quick mode without Silenciar finishes quietly.
            if (!ImportacaoRapida || silenciados.Value != null) Aviso(importados + " pedido(s) importado(s) com data de venda " + dia.ToString("dd/MM/yyyy") + ".");
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the statement yields no rows;
        /// parameters are bound by name.
        /// </summary>
        private static object? Escalar(MySqlConnection con, MySqlTransaction? tr, string sql, params (string, object)[] ps)
        {
            using var cmd = new MySqlCommand(sql, con, tr);
            foreach (var (n, v) in ps) cmd.Parameters.AddWithValue(n, v);
            return cmd.ExecuteScalar();
        }

        // A aba como grade de textos: planilha do programa, link do Google Sheets (baixado como .xlsx) ou arquivo.
        private static async Task<List<List<string>>> Grade(string caminhoOuLink, string aba)
        {
            // For the program's own sheet every table of the tab is concatenated row by row, with
            // each value turned into text ("" for null).
            if (PlanilhaDoPrograma.EhCaminho(caminhoOuLink))
                return PlanilhaDoPrograma.Tabelas(caminhoOuLink, aba).SelectMany(t => t.Rows.Cast<DataRow>())
                    .Select(r => r.ItemArray.Select(v => Convert.ToString(v) ?? "").ToList()).ToList();
            XLWorkbook wb;
            if (caminhoOuLink.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                // A Sheets link with "/d/<id>" is rewritten into that spreadsheet's xlsx export
                // URL; any other http address is downloaded as is and has to be an xlsx file
                // itself.
                var id = Regex.Match(caminhoOuLink, @"/d/([\w-]+)");
                string url = id.Success ? $"https://docs.google.com/spreadsheets/d/{id.Groups[1].Value}/export?format=xlsx" : caminhoOuLink;
                using var http = new HttpClient();
                wb = new XLWorkbook(new MemoryStream(await http.GetByteArrayAsync(url)));
            }
            else wb = PlanilhaXlsx.Abrir(caminhoOuLink);
            using (wb)
            {
                // A tab name that does not exist falls back to the first worksheet, which is what
                // makes the "Plan1" placeholder for links work.
                var ws = wb.TryGetWorksheet(aba, out IXLWorksheet w) ? w : wb.Worksheet(1);
                var usado = ws.RangeUsed();
                if (usado == null) return new List<List<string>>();
                // The grid always starts at cell (1,1) up to the last used row and column, so
                // blank leading rows or columns keep the positions the header logic expects; a
                // sheet with nothing in it gives an empty grid.
                int linhas = usado.LastRow().RowNumber(), colunas = usado.LastColumn().ColumnNumber();
                return Enumerable.Range(1, linhas).Select(l => Enumerable.Range(1, colunas).Select(c =>
                {
                    var cel = ws.Cell(l, c);
                    // Numeric cells are written with the invariant culture, so 1.5 becomes "1.5"
                    // whatever the cell's display format; other cells keep their formatted text.
                    return cel.DataType == XLDataType.Number ? cel.GetDouble().ToString(CultureInfo.InvariantCulture) : cel.GetFormattedString();
                }).ToList()).ToList();
            }
        }

        private static List<List<string>> Transpor(List<List<string>> g)
        {
            // Ragged rows are padded with "": rows of 3 and 1 cells become 3 rows of 2 cells, with
            // "" where the short row had nothing.
            int cols = g.Count == 0 ? 0 : g.Max(l => l.Count);
            return Enumerable.Range(0, cols).Select(c => g.Select(l => c < l.Count ? l[c] : "").ToList()).ToList();
        }
    }
}
