/*
 * Drives the program's sales, purchase, printing, draft and conversion-factor code end to end
 * against a MariaDB test database. Each test that needs the database first calls Banco, which
 * connects and builds the schema once per process, then Ui.FecharDialogos so stray message boxes
 * get answered. It then inserts its own rows, opens the real forms, sets their private controls
 * and calls their private methods by reflection, and pumps the WinForms message loop until the
 * expected rows, files or queue entries appear. Assertions read the results back with plain SQL.
 * Inserted rows are not deleted, so the tests match rows by the ids they insert or by unique
 * names.
 */
using System.Data;
using System.Reflection;
using BrinoNor;
using BrinoNor.Impressao;

namespace BrinoNor.Tests
{
    /// <summary>Sales, purchases and printing, on the MariaDB the program's own code creates.</summary>
    public class VendasTests
    {
        /// <summary>
        /// Set only after both setup steps return, so if connecting or building the schema throws,
        /// the next test tries the whole setup again instead of running on a half-built database.
        /// </summary>
        private static bool pronto;

        /// <summary>Connects as Program.Main does and lets AtualizarBanco create the schema.</summary>
        private static void Banco()
        {
            if (pronto) return;
            InicioTests.Banco();
            Conf.AtualizarBanco.Rodar();
            pronto = true;
        }

        /// <summary>
        /// Returns the id of the row just inserted, which the tests reuse as the foreign key in
        /// later inserts and as the filter in their checks.
        /// </summary>
        private static int Inserir(string sql) => (int)MySql.WriteMySqlGetId(sql, 0);
        private static DataTable Ler(string sql) => MySql.ReadMySql(sql, 0);
        /// <summary>
        /// Looks the field up on the runtime type, public or not. A renamed designer control makes
        /// GetField return null and the call throw NullReferenceException, and a wrong T throws
        /// InvalidCastException, so these tests fail only at run time when a form changes.
        /// </summary>
        private static T Campo<T>(object o, string nome) =>
            (T)o.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        /// <summary>
        /// Finds only non-public instance methods that take no arguments. A public method is not
        /// found by these flags, and an exception thrown inside the method arrives wrapped in a
        /// TargetInvocationException.
        /// </summary>
        private static void Chamar(object o, string nome) =>
            o.GetType().GetMethod(nome, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, null);

        /// <summary>
        /// Checks the condition roughly every 50 ms while pumping messages, so the screen's timers
        /// and awaits can finish. On timeout it just returns, and the assertions that follow report
        /// what is missing.
        /// </summary>
        private static void Esperar(Func<bool> pronta, int ms = 15000)
        {
            var fim = DateTime.Now.AddMilliseconds(ms);
            while (!pronta() && DateTime.Now < fim) Ui.Esperar(50);
        }

        [Fact]
        public void Venda_rapida_grava_pedido_com_vencimento_e_guarda_rascunho_ate_salvar()
        {
            Banco();
            Ui.FecharDialogos();
            // Prazo 7 is the client's payment term; the order's due date must end up 7 days after
            // the sale date.
            int cli = Inserir("insert into clientes (nome, apelido, Prazo) values ('Mercado Teste', 'MERCADO VR', 7)");
            int prod = Inserir("insert into produtos (descricao, preco) values ('ALFACE VR', 2.50)");
            // Clears any draft left by an earlier run, so the single-item check below sees only
            // the item added here.
            RascunhoLista.Apagar("venda_rapida");

            using var tela = new BrinoNor.VendasRapido.VendaPadrão();
            tela.Show();
            // Lets Load and any startup timers of the screen run before its controls are filled.
            Ui.Esperar(300);
            Campo<ListaSugestoes>(tela, "SugCliente").Definir(cli.ToString(), "MERCADO VR");
            Campo<TextBox>(tela, "TxtQuant").Text = "4";
            Campo<ListaSugestoes>(tela, "SugProd").Definir(prod.ToString(), "ALFACE VR");
            // Invoked as picking from the suggestion list would. The price is typed after this
            // call, and the expected total of 13.00 is 4 x 3,25, not 4 x the catalogue price of
            // 2.50.
            Chamar(tela, "ProdutoEscolhido");
            Campo<TextBox>(tela, "TxtPreço").Text = "3,25";
            Campo<RadioButton>(tela, "RbNãoImprimir").Checked = true;
            Campo<Button>(tela, "BtAdicionar").PerformClick();

            // Adding an item must already write the draft, before anything is saved.
            var rascunho = RascunhoLista.Ler("venda_rapida");
            Assert.NotNull(rascunho);
            Assert.Single(rascunho.Itens);

            Campo<Button>(tela, "BtSalvar").PerformClick();
            // Waits for both the order row and the emptied grid, so the screen has finished its
            // post-save reset before the draft is checked.
            Esperar(() => Ler($"select 1 from vendasped where IdCliente = {cli}").Rows.Count > 0 && Campo<DataGridView>(tela, "dataGridView1").Rows.Count == 0);

            // "Ordem = Codigo" is an SQL comparison that yields 1 when the order's Ordem equals
            // its Codigo.
            var ped = Ler($"select VlNota, datediff(DataVenc, DataVenda) prazo, Ordem = Codigo ordem, Codigo from vendasped where IdCliente = {cli}");
            Assert.Equal(1, ped.Rows.Count);
            Assert.Equal(13.00m, Convert.ToDecimal(ped.Rows[0]["VlNota"]));
            Assert.Equal(7, Convert.ToInt32(ped.Rows[0]["prazo"]));
            Assert.Equal(1, Convert.ToInt32(ped.Rows[0]["ordem"]));
            var itens = Ler($"select IdProd, Quant, Preco from vendasitens where Codigo = {ped.Rows[0]["Codigo"]}");
            Assert.Equal(prod, Convert.ToInt32(itens.Rows[0]["IdProd"]));
            Assert.Equal(4m, Convert.ToDecimal(itens.Rows[0]["Quant"]));
            // Saving must delete the draft.
            Assert.Null(RascunhoLista.Ler("venda_rapida"));
        }

        [Fact]
        public void Tabela_de_vendas_gera_um_pedido_por_cliente_no_dia_escolhido()
        {
            Banco();
            Ui.FecharDialogos();
            int a = Inserir("insert into clientes (nome, apelido) values ('Cliente A', 'TAB A')");
            int b = Inserir("insert into clientes (nome, apelido) values ('Cliente B', 'TAB B')");
            int p1 = Inserir("insert into produtos (descricao, preco) values ('TOMATE TAB', 4)");
            int p2 = Inserir("insert into produtos (descricao, preco) values ('CEBOLA TAB', 3)");
            // Emptying tabvendas first makes the grid count below exact. Client A has 2 x 4.00 and
            // 5 x 3.00; client B has 10 x 4.50 and a row with quantity 0.
            MySql.WriteMySql($"delete from tabvendas; insert into tabvendas (IdProd, IdCliente, Preco, quarta, manha, tarde) values ({p1},{a},4.00,2,1,1),({p2},{a},3.00,5,1,1),({p1},{b},4.50,10,1,0),({p2},{b},3.00,0,1,0)", 0);

            using var tab = new BrinoNor.TabVendas.TabVendas();
            tab.Show();
            Ui.Esperar(200);
            Assert.Equal(4, tab.Dgv.Rows.Count);
            // Opening the table must leave exactly one row for today in veranotacaovenda, even
            // when the test runs again on the same database.
            Assert.Equal(1, Ler("select 1 from veranotacaovenda where data = curdate()").Rows.Count);

            // Starts from a fixed date in 2031 and moves forward to the first Wednesday, so the
            // generated orders never mix with today's entries.
            var quarta = new DateTime(2031, 1, 1);
            while (quarta.DayOfWeek != DayOfWeek.Wednesday) quarta = quarta.AddDays(1);
            // The row for that date exists beforehand, so the check at the end can see its anotou
            // flag set to 1 by the generation.
            MySql.WriteMySql($"insert into veranotacaovenda (data) values ('{quarta:yyyy-MM-dd}')", 0);
            var gerar = new BrinoNor.TabVendas.GerarVendas();
            gerar.Show();
            Campo<DateTimePicker>(gerar, "DataVenda").Value = quarta;
            // Choosing the date must switch the weekday box to Wednesday, which selects the quarta
            // quantities inserted above.
            Assert.Equal("Quarta", Campo<ComboBox>(gerar, "CbDiaSemana").Text);
            Campo<Button>(gerar, "BtSalvar").PerformClick();
            // The form disposes itself after generating, which marks the end of the work.
            Esperar(() => gerar.IsDisposed);

            var peds = Ler($"select IdCliente, VlNota from vendasped where IdCliente in ({a},{b}) and date(DataVenda) = '{quarta:yyyy-MM-dd}' order by IdCliente");
            Assert.Equal(2, peds.Rows.Count);
            Assert.Equal(23.00m, Convert.ToDecimal(peds.Rows[0]["VlNota"]));   // 2 x 4,00 + 5 x 3,00
            Assert.Equal(45.00m, Convert.ToDecimal(peds.Rows[1]["VlNota"]));   // 10 x 4,50; the zero row is left out
            Assert.Equal(1, Convert.ToInt32(Ler($"select anotou from veranotacaovenda where data = '{quarta:yyyy-MM-dd}'").Rows[0][0]));
        }

        [Fact]
        public void Tabela_de_vendas_adiciona_o_produto_do_cliente_com_o_preco_digitado()
        {
            Banco();
            Ui.FecharDialogos();
            int c = Inserir("insert into clientes (nome, apelido) values ('Cliente P', 'TAB P')");
            int p = Inserir("insert into produtos (descricao, preco) values ('ALFACE TAB', 2)");
            using var tab = new BrinoNor.TabVendas.TabVendas();
            tab.Show();
            // Reads Ui's private watcher timer. Left running, it would cancel AddProdCliente
            // before the test could fill it in.
            var vigia = (System.Windows.Forms.Timer)typeof(Ui).GetField("vigia", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            vigia.Stop();   // the dialog is filled in, not answered
            // Adicionar blocks inside the modal dialog's message loop, so this timer's ticks, run
            // by that loop, are where the dialog gets filled.
            using var digitar = new System.Windows.Forms.Timer { Interval = 20 };
            digitar.Tick += (_, _) =>
            {
                // Waits until the dialog is visible, so its Load has run and will not overwrite
                // the values set here.
                if (Application.OpenForms.OfType<BrinoNor.TabVendas.AddProdCliente>().FirstOrDefault() is not { Visible: true } f) return;
                // Stopped first so a later tick cannot click Save a second time.
                digitar.Stop();
                Campo<TextBox>(f, "TxtCliente").PlaceholderText = c.ToString();     // as choosing from the lists sets them
                Campo<TextBox>(f, "TxtProd").PlaceholderText = p.ToString();
                Campo<TextBox>(f, "TxtPreço").Text = "3,40";
                Campo<Button>(f, "BtSalvar").PerformClick();
            };
            digitar.Start();
            // The finally block restarts the watcher even if Adicionar throws, so later tests
            // still get their dialogs answered.
            try { Chamar(tab, "Adicionar"); } finally { vigia.Start(); }
            Assert.Equal(3.40m, Convert.ToDecimal(Ler($"select Preco from tabvendas where IdCliente = {c} and IdProd = {p}").Rows[0][0]));
        }

        [Fact]
        public void Tabela_de_compras_adiciona_o_fornecedor_clicado_na_lista()
        {
            Banco();
            Ui.FecharDialogos();
            // A random tag makes the filter below match only the four suppliers inserted here,
            // whatever earlier runs left in the table.
            string tag = "ZZ" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            int rota = Inserir($"insert into rotasforn (Nome) values ('ROTA {tag}')");
            foreach (var nome in new[] { "ALFA", "BETA", "GAMA", "OMEGA" })
                Inserir($"insert into fornecedores (nome, rota) values ('{tag} {nome}', {rota})");
            int p = Inserir("insert into produtos (descricao, preco) values ('RUCULA TAB', 1)");
            // Reloads the cached routes so the route just inserted is known to the screens.
            Conf.Config.AtualizarRotasForn();
            using var tab = new BrinoNor.TabCompra.TabCompras();
            tab.Show();
            string clicado = null;
            Ui.NoModal<BrinoNor.TabCompra.AddProdForn>(() => Chamar(tab, "Adicionar"), f =>
            {
                Campo<TextBox>(f, "TxtForn").Text = tag;      // the list opens, its first row highlighted
                var grid = Campo<DataGridView>(f, "DgvFornecedor");
                // Row 2 is the third match, not the highlighted first row, so the saved supplier
                // proves the click chose it. Column 0 holds the id compared at the end.
                clicado = (string)grid[0, 2].Value;
                // Clicks 5 px inside the left edge of column 1 of that row, at its vertical
                // middle, through posted mouse messages as a real click arrives.
                var celula = grid.GetCellDisplayRectangle(1, 2, false);
                Ui.Clique(grid, new Point(celula.X + 5, celula.Y + celula.Height / 2));
                // Lets the posted button-down and button-up messages be processed before saving.
                Ui.Esperar(300);
                Campo<TextBox>(f, "TxtProd").PlaceholderText = p.ToString();   // as choosing from its list sets it
                Campo<Button>(f, "BtSalvar").PerformClick();
            });
            // Compared as text because the grid cell holds the id as a string.
            Assert.Equal(clicado, Ler($"select IdForn from tabcompras where IdProd = {p}").Rows[0][0].ToString());
        }

        [Fact]
        public void Editar_na_tabela_de_compras_grava_a_opcao_primaria_escolhida()
        {
            Banco();
            Ui.FecharDialogos();
            // A unique route name per run, since rows from earlier runs stay in rotasforn.
            int rota = Inserir("insert into rotasforn (Nome) values ('ROTA EDITAR " + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper() + "')");
            int f = Inserir("insert into fornecedores (nome) values ('SITIO EDITAR')");
            int p = Inserir("insert into produtos (descricao, preco) values ('CHICORIA EDITAR', 1)");
            // sec = 1 inserts the row as a secondary order, which the editor must show before it
            // is changed.
            int id = Inserir($"insert into tabcompras (IdProd, IdForn, Preco, manha, tarde, sec, IdRota) values ({p},{f},2.00,1,1,1,{rota})");
            Conf.Config.AtualizarRotasForn();
            using var tab = new BrinoNor.TabCompra.TabCompras();
            tab.Show();
            Ui.Esperar(200);
            // Single throws unless the inserted id appears exactly once in the grid.
            var linha = tab.Dgv.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToInt32(r.Cells["Id"].Value) == id);
            // Only this row is left selected before Editar is called.
            tab.Dgv.ClearSelection();
            linha.Selected = true;
            Ui.NoModal<BrinoNor.TabCompra.EditarInfor>(() => Chamar(tab, "Editar"), e =>
            {
                Assert.True(e.RbSecundario.Checked);   // the row is a secondary order
                e.RbPrimario.Checked = true;
                Campo<Button>(e, "BtSalvar").PerformClick();
            });
            // The primary option must be saved as sec = 0.
            Assert.False(Convert.ToBoolean(Ler($"select sec from tabcompras where Id = {id}").Rows[0][0]));
        }

        [Fact]
        public void Tabela_de_compras_gera_um_pedido_por_fornecedor()
        {
            Banco();
            Ui.FecharDialogos();
            int f1 = Inserir("insert into fornecedores (nome) values ('SITIO UM')");
            int f2 = Inserir("insert into fornecedores (nome) values ('SITIO DOIS')");
            int rota = Inserir("insert into rotasforn (Nome) values ('CEASA TAB')");
            int p = Inserir("insert into produtos (descricao, preco) values ('COUVE TAB', 1)");
            // Both rows share one route. Expected totals are 6 x 2.00 = 12.00 for the first
            // supplier and 4 x 1.50 = 6.00 for the second.
            MySql.WriteMySql($"delete from tabcompras; insert into tabcompras (IdProd, IdForn, Preco, sexta, manha, tarde, IdRota) values ({p},{f1},2.00,6,1,1,{rota}),({p},{f2},1.50,4,1,1,{rota})", 0);

            using var tab = new BrinoNor.TabCompra.TabCompras();
            tab.Show();
            Ui.Esperar(200);
            Assert.Equal(2, tab.Dgv.Rows.Count);
            // The grid must show the route name taken from the inserted rotasforn row.
            Assert.Equal("CEASA TAB", tab.Dgv.Rows[0].Cells["Rota"].Value);

            // The first Friday on or after the fixed 2031 date, so the sexta quantities are the
            // ones used.
            var sexta = new DateTime(2031, 1, 1);
            while (sexta.DayOfWeek != DayOfWeek.Friday) sexta = sexta.AddDays(1);
            var gerar = new BrinoNor.TabCompra.GerarCompras();
            gerar.Show();
            Campo<DateTimePicker>(gerar, "DataCompra").Value = sexta;
            Campo<Button>(gerar, "BtSalvar").PerformClick();
            Esperar(() => gerar.IsDisposed);

            var peds = Ler($"select IdForn, VlNota from comprasped where IdForn in ({f1},{f2}) and date(DataCompra) = '{sexta:yyyy-MM-dd}' order by IdForn");
            Assert.Equal(2, peds.Rows.Count);
            Assert.Equal(12.00m, Convert.ToDecimal(peds.Rows[0]["VlNota"]));
            Assert.Equal(6.00m, Convert.ToDecimal(peds.Rows[1]["VlNota"]));
        }

        [Fact]
        public void Pedido_agendado_dos_fornecedores_chega_a_fila_com_os_itens()
        {
            Banco();
            Ui.FecharDialogos();
            // A local stub queue server that records every body posted to it.
            using var fila = Stubs.FilaWhatsAppServidor.Iniciar();
            // Points the program at the stub instead of a real queue.
            Environment.SetEnvironmentVariable("BRINONOR_FILA_WHATSAPP", fila.Endereco);
            int f = Inserir("insert into fornecedores (nome, cel) values ('SITIO FILA', '66999997000')");
            int p = Inserir("insert into produtos (descricao, preco) values ('ALFACE FILA', 1)");
            MySql.WriteMySql($"insert into tabcompras (IdProd, IdForn, Preco, manha, tarde) values ({p},{f},2.00,1,1)", 0);
            using var tela = new BrinoNor.TabCompra.EnviarPedidoWhatsApp();
            tela.Show();
            Campo<RadioButton>(tela, "RbAgendar").Checked = true;
            Campo<Button>(tela, "BtEnviarWhatsApp").PerformClick();
            Esperar(() => fila.Fila.Count > 0);
            // Cleared so later code in the same process does not post to the stub after it is
            // disposed.
            Environment.SetEnvironmentVariable("BRINONOR_FILA_WHATSAPP", null);
            // Earlier tests leave other tabcompras rows, so the posted batch can hold orders for
            // other suppliers; this picks the one for the supplier inserted here.
            var pedido = fila.Fila.Single().Corpo["messages"].Single(m => (int)m["IdForn"] == f);
            Assert.Equal("ALFACE FILA", (string)pedido["Itens"].Single()["Produto"]);
        }

        [Fact]
        public void Pdf_do_pedido_sai_na_pasta_com_o_cliente_e_os_itens()
        {
            Banco();
            Ui.FecharDialogos();
            int cli = Inserir("insert into clientes (nome, apelido) values ('Padaria PDF', 'PADARIA PDF')");
            int prod = Inserir("insert into produtos (descricao, preco) values ('BATATA PDF', 5)");
            int ped = Inserir($"insert into vendasped (IdCliente, DataVenda, VlNota) values ({cli}, now(), 15.00)");
            MySql.WriteMySql($"insert into vendasitens (Codigo, IdProd, Quant, Preco) values ({ped}, {prod}, 3, 5.00)", 0);
            // A fresh folder per run, so the single-file check below sees only this PDF.
            var pasta = Path.Combine(Path.GetTempPath(), "vendas-pdf-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            Conf.Config.ConfigSistema.CaminhoPdf = pasta;
            // Registers the fonts PDF generation needs.
            CustomFontResolver.Registrar();                          // as Program.Main does

            using var tela = new PDF { ListPedidos = ped.ToString(), Venda = true };
            tela.Show();
            Campo<RadioButton>(tela, "RbPedidos").Checked = true;
            Campo<CheckBox>(tela, "CbVisualizar").Checked = false;
            Campo<CheckBox>(tela, "CbGerarUnicoPdf").Checked = false;
            Campo<Button>(tela, "BtGerarPdf").PerformClick();
            var erros = Campo<RichTextBox>(tela, "TxtErros");
            var principal = Campo<Panel>(tela, "panelPrincipal");
            // Stops when a PDF exists and the main panel is shown again, or when an error is
            // written. Checking the error box first below makes a failure show its message.
            Esperar(() => (Directory.GetFiles(pasta, "*.pdf").Length > 0 && principal.Visible) || erros.Text.Length > 0);

            Assert.Equal("", erros.Text);
            var arquivo = Assert.Single(Directory.GetFiles(pasta, "*.pdf"));
            using var pdf = UglyToad.PdfPig.PdfDocument.Open(arquivo);
            var texto = string.Join(" ", pdf.GetPages().Select(p => p.Text));
            Assert.True(texto.Contains("PADARIA PDF"), texto);
            Assert.True(texto.Contains("BATATA PDF"), texto);
        }

        [Fact]
        public void Pedidos_em_A4_no_modelo_antigo_saem_todos_com_seus_itens()
        {
            Banco();
            Ui.FecharDialogos();
            var tipo = ConfigImpr.TpImpr_Ter_A4_A5;
            (bool antigo, int papel, string impressora) = (tipo.ModeloAntigo, tipo.Pedidos, ConfigImpr.ImprNormal.NomeImpressora);
            // the old model on A4, on the CUPS-PDF printer
            (tipo.ModeloAntigo, tipo.Pedidos, ConfigImpr.ImprNormal.NomeImpressora) = (true, 1, "PDF");
            try
            {
                int cli = Inserir("insert into clientes (nome, apelido, ender, bairro, cidade, estado, numero) values ('Horta A4', 'HORTA A4', 'RUA B', 'CENTRO', 'SINOP', 'MT', '10')");
                int chuchu = Inserir("insert into produtos (descricao, preco, unidade) values ('CHUCHU A4', 1, 'UN')");
                int pepino = Inserir("insert into produtos (descricao, preco, unidade) values ('PEPINO A4', 2, 'UN')");
                var pedidos = new List<int>();
                // Orders of 70 to 90 items: one of them fills its page exactly, so its total goes on a page of its own.
                for (int n = 70; n <= 90; n++)
                {
                    // Each order has n items of price 1, so its total equals its item count.
                    int ped = Inserir($"insert into vendasped (IdCliente, DataVenda, VlNota) values ({cli}, now(), {n})");
                    MySql.WriteMySql("insert into vendasitens (Codigo, IdProd, Quant, Preco) values " + string.Join(",", Enumerable.Repeat($"({ped}, {chuchu}, 1, 1)", n)), 0);
                    pedidos.Add(ped);
                }
                // A final one-item order with a distinct product. Finding PEPINO in the output
                // proves printing went on past the order whose total needed a page of its own.
                int ultimo = Inserir($"insert into vendasped (IdCliente, DataVenda, VlNota) values ({cli}, now(), 2)");
                MySql.WriteMySql($"insert into vendasitens (Codigo, IdProd, Quant, Preco) values ({ultimo}, {pepino}, 1, 2)", 0);
                pedidos.Add(ultimo);
                // CUPS-PDF writes its files to the PDF folder in the user's home.
                var pasta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
                // Files already there are remembered, so only a PDF created by this print is read.
                var antes = Directory.Exists(pasta) ? Directory.GetFiles(pasta).ToHashSet() : new HashSet<string>();

                // as a task's "Imprimir pedido" prints, then the PDF that CUPS-PDF writes
                var impressao = Task.Run(() =>
                {
                    // Runs on a pool thread, away from the test's own thread, as a task would
                    // print.
                    using (var imp = new Imprimir { ListPedidos = string.Join(",", pedidos) }) imp.ImprimirPedidosSemTela();
                    // Polls up to 300 times, 100 ms apart, roughly 30 s, within the 60 s the test
                    // waits for the task.
                    for (int i = 0; i < 300; i++, Thread.Sleep(100))
                        foreach (var arquivo in Directory.Exists(pasta) ? Directory.GetFiles(pasta).Where(f => !antes.Contains(f)) : [])
                            try
                            {
                                using var pdf = UglyToad.PdfPig.PdfDocument.Open(arquivo);
                                var texto = string.Join(" ", pdf.GetPages().Select(p => p.Text));
                                // Returns the text of the first new PDF naming the client.
                                if (texto.Contains("HORTA A4")) return texto;
                            }
                            catch (Exception) { }   // still being written
                    return "";
                });

                Assert.True(impressao.Wait(60000), "the print never ends");
                Assert.Contains("PEPINO A4", impressao.Result);
            }
            finally
            {
                (tipo.ModeloAntigo, tipo.Pedidos, ConfigImpr.ImprNormal.NomeImpressora) = (antigo, papel, impressora);
            }
        }

        [Fact]
        public void Foto_do_pedido_traz_o_nome_do_cliente()
        {
            // Both renders use the same scale, 2 px per point, and a name of the same length. One
            // draws real text, the other only spaces.
            using var com = GeradorDocumento.GerarFoto(new DocumentoImpressao { Destinatario = "MERCADO TINTA" }, 2);
            using var sem = GeradorDocumento.GerarFoto(new DocumentoImpressao { Destinatario = "             " }, 2);
            // Collects every pixel column where the two renders differ, in ascending order, which
            // is where the name was drawn.
            var xs = Enumerable.Range(0, com.Width).Where(x => Enumerable.Range(0, com.Height).Any(y => com.GetPixel(x, y) != sem.GetPixel(x, y))).ToList();
            // The name is drawn from the 20 pt margin, over 100 pt wide, at 2 px a point.
            Assert.True(xs.Count > 0 && xs[0] >= 38 && xs[^1] - xs[0] > 200, string.Join(",", xs.Take(1).Concat(xs.Skip(xs.Count - 1))));
        }

        [Fact]
        public void Rascunho_volta_como_foi_salvo_e_sem_itens_nao_conta()
        {
            var r = new Rascunho();
            r.Itens.Add(new ItemRascunho());
            // A draft with one item must read back with that item.
            RascunhoLista.Salvar("teste_vendas", r);
            Assert.Single(RascunhoLista.Ler("teste_vendas").Itens);

            // Saving a draft with no items makes Ler return null, as if there were no draft.
            RascunhoLista.Salvar("teste_vendas", new Rascunho());
            Assert.Null(RascunhoLista.Ler("teste_vendas"));
            // Deleting an already empty draft still leaves Ler returning null.
            RascunhoLista.Apagar("teste_vendas");
            Assert.Null(RascunhoLista.Ler("teste_vendas"));
        }

        [Fact]
        public void Fator_de_conversao_aprendido_faz_media_e_fica_no_cadastro_do_cliente()
        {
            Banco();
            int cli = Inserir("insert into clientes (nome, apelido) values ('Rede Fator', 'FATOR')");
            var cliente = ClienteRepository.LoadCliente(cli);
            Assert.Equal(cli, cliente.Id);

            // Factors are recorded under the string key "77" on the client's data.
            GetPedidos.UpdateConversionFactor(cliente, "77", 12);
            GetPedidos.UpdateConversionFactor(cliente, "77", 12);
            GetPedidos.UpdateConversionFactor(cliente, "77", 6);     // (12 x 2 + 6) / 3
            GetPedidos.UpdateConversionFactor(cliente, "77", 1);     // a plain unit teaches nothing

            var lido = ClienteRepository.LoadCliente(cli);
            // Compares the average to 6 decimal places, since the factor is a floating-point
            // value.
            Assert.Equal(10, lido.ConversionData["77"].Factor, 6);
            Assert.Equal(4, lido.ConversionData["77"].Count);
            // The lookup takes the product id as an int and must find the data stored under "77".
            Assert.Equal((10d, 4), GetPedidos.GetConversionData(lido, 77));
            // An id that does not exist must load a client with Id 0.
            Assert.Equal(0, ClienteRepository.LoadCliente(-5).Id);
        }
    }
}
