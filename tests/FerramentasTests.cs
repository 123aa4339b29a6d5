/*
 * Drives the FERRAMENTAS screens through their real forms against a test database. Each test opens
 * the host form and clicks a menu button. It reaches private controls by reflection, types and
 * clicks as a user would, then checks the database, files on disk or the windows that were shown.
 * The constructor prepares the database and the dialog answers before every test. Rows a test
 * creates carry the Marca suffix, so queries match only that test's rows among leftovers. Several
 * tests clear Ui.Fechados before an action and then look in it for the name of the window the
 * action showed.
 */
using System.Reflection;
using System.Windows.Forms.DataVisualization.Charting;
using BrinoNor.ControleCaixas;
using BrinoNor.Conf;
using BrinoNor.Ferramentas;

namespace BrinoNor.Tests
{
    /// <summary>FERRAMENTAS (expenses, vehicles, boxes, scanner, ranking), the start page's box summary, keep-alive and memory upkeep.</summary>
    public class FerramentasTests
    {
        /// <summary>
        /// T followed by the first six hex digits of a new GUID in upper case, for example T3F9A0C.
        /// Being static, it is built once per process and shared by every test of the class. It is
        /// appended to names and notes so that equality and LIKE queries find only rows made here.
        /// </summary>
        static readonly string Marca = "T" + Guid.NewGuid().ToString("N")[..6].ToUpper();

        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test. The
        /// database is created and updated before any screen loads its lists. Ui.Resposta is reset
        /// to Yes because a test may leave it as OK.
        /// </summary>
        public FerramentasTests()
        {
            InicioTests.Banco();
            AtualizarBanco.Rodar();
            // The box report test looks in the temp folder for the Caixa.pdf it generates.
            Config.ConfigSistema.CaminhoPdf = Path.GetTempPath();
            Ui.Resposta = DialogResult.Yes;
            Ui.FecharDialogos();
        }

        /// <summary>
        /// Public and private instance members are both needed, because the tests reach designer
        /// fields and handlers that are private.
        /// </summary>
        const BindingFlags Todos = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
        /// <summary>
        /// If the field name is wrong, GetField returns null and GetValue throws
        /// NullReferenceException, so a renamed control fails the test at once.
        /// </summary>
        static T Campo<T>(object dono, string nome) => (T)dono.GetType().GetField(nome, Todos)!.GetValue(dono)!;
        /// <summary>
        /// Any exception thrown by the invoked method comes out wrapped in
        /// TargetInvocationException.
        /// </summary>
        static object Chamar(object dono, string metodo, params object[] args) => dono.GetType().GetMethod(metodo, Todos)!.Invoke(dono, args);
        /// <summary>
        /// After PerformClick, Ui.Esperar gives the click's follow-up work 50 ms before the test
        /// reads any results.
        /// </summary>
        static void Clicar(object dono, string botao) { Campo<Button>(dono, botao).PerformClick(); Ui.Esperar(50); }
        static void Texto(object dono, string caixa, string texto) => Campo<TextBox>(dono, caixa).Text = texto;
        /// <summary>
        /// Returns the id of the inserted row, cast to int.
        /// </summary>
        static int Exec(string sql) => (int)MySql.WriteMySqlGetId(sql, 0);
        /// <summary>
        /// Returns the first column of the first row; it throws if the query returns no rows.
        /// </summary>
        static object Ler(string sql) => MySql.ReadMySql(sql, 0).Rows[0][0];
        // The user picks a row of a suggestion list.
        static void Escolher(object dono, string lista, int id, string texto) => Campo<ListaSugestoes>(dono, lista).Definir(id.ToString(), texto);

        // FERRAMENTAS as the start page opens it; a menu button puts its screen in the panel.
        static Gastos.Ferramentas AbrirFerramentas(out Form janela)
        {
            janela = new Form { Size = new Size(1280, 860) };
            // TopLevel = false is required before a Form can be added as a child control; Dock
            // Fill makes it take the host window's size.
            var f = new Gastos.Ferramentas { TopLevel = false, Dock = DockStyle.Fill, Visible = true };
            janela.Controls.Add(f);
            janela.Show();
            // Gives the form 100 ms to load and lay out before its buttons are clicked.
            Ui.Esperar(100);
            return f;
        }

        static T Abrir<T>(Gastos.Ferramentas f, string botao) where T : Form
        {
            Clicar(f, botao);
            // Single() requires exactly one form in the panel after the click, so the previous
            // screen must have been removed. The cast throws if a different screen opened.
            return (T)Campo<Panel>(f, "PanelFormularios").Controls.OfType<Form>().Single();
        }

        [Fact]
        public void Cada_botao_de_Ferramentas_abre_sua_tela()
        {
            var f = AbrirFerramentas(out var janela);
            using var _ = janela;
            var esperado = new (string botao, Type tela)[]
            {
                ("BtGastosLancar", typeof(Gastos.Gastos)), ("BtGastosRelatorio", typeof(Gastos.RelatorioGastos)),
                ("BtVeicLancar", typeof(Gastos.Veiculos.InserirGastos)), ("BtVeicRelatorio", typeof(Gastos.Veiculos.Relatorios)),
                ("BtVeiculos", typeof(Gastos.ListVeiculos)), ("BtTiposGasto", typeof(Gastos.Veiculos.TiposDeGastos)),
                ("BtLocais", typeof(Gastos.Veiculos.LocaisGastos)), ("BtCaixasRelatorios", typeof(RelatoriosCliente)),
                ("BtCaixasGrafico", typeof(Grafico)), ("BtCaixasScanner", typeof(OpcaoCodigosQr)), ("BtCaixasCadastro", typeof(CadastrarCaixa)),
            };
            // All clicks run in order within one host, and each one replaces the screen shown in
            // the panel.
            foreach (var (botao, tela) in esperado)
                Assert.IsType(tela, Abrir<Form>(f, botao));
            // Outras ferramentas offers only tools that work.
            Assert.Equal(["Manifesto do destinatário"], Abrir<Ferramentas.Nfe.FerramentasNfe>(f, "BtNfeFerramentas").Controls[0].Controls.Cast<Control>().Select(b => b.Text));
            // This button is found by its trimmed text in PanelMenu rather than by field name.
            Campo<Panel>(f, "PanelMenu").Controls.OfType<Button>().Single(b => b.Text.Trim() == "Pedidos automáticos").PerformClick();
            Assert.IsType<GetPedidos>(Campo<Panel>(f, "PanelFormularios").Controls.OfType<Form>().Single());
        }

        [Fact]
        public void Lancar_gastos_o_relatorio_marca_pago_e_resume_por_categoria()
        {
            var f = AbrirFerramentas(out var janela);
            using var _ = janela;
            var lancar = Abrir<Gastos.Gastos>(f, "BtGastosLancar");
            // Values are typed with a decimal comma: 12,50 + 30 + 5 add up to 47.50.
            foreach (var (valor, obs) in new[] { ("12,50", "DISEL POSTO " + Marca), ("30", "ALMOÇO " + Marca), ("5", "CANETA " + Marca) })
            {
                Texto(lancar, "TxtValor", valor); Texto(lancar, "TxtObs", obs);
                Clicar(lancar, "BtAdd");
            }
            // TemPendencias is true while added rows are not yet saved, and false once BtSalvar
            // has stored them.
            Assert.True(lancar.TemPendencias);
            var lista = Campo<DataGridView>(lancar, "dataGridView1");      // an invalid Valor typed in the list is put back
            // Typing x into the first row's Valor cell must leave 12,50 in place; if it did not,
            // the sum checked below would not be 47.5.
            lista.CurrentCell = lista["Valor", 0]; lista.BeginEdit(true); lista.EditingControl.Text = "x"; lista.EndEdit();
            Clicar(lancar, "BtSalvar");
            Assert.False(lancar.TemPendencias);
            // LIKE '%Marca' matches notes ending in the suffix; all three expenses are saved as
            // unpaid.
            Assert.Equal(47.5m, Convert.ToDecimal(Ler($"select sum(Valor) from gastos where Obs like '%{Marca}' and Pago = 0")));

            var rel = Abrir<Gastos.RelatorioGastos>(f, "BtGastosRelatorio");
            Texto(rel, "TxtDescriçao", Marca);
            Clicar(rel, "BtPesquisar");
            var grade = Campo<DataGridView>(rel, "DgvGastos");
            // IsNewRow excludes the grid's blank add row, so the search on Marca must find exactly
            // the three expenses.
            Assert.Equal(3, grade.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
            grade.ClearSelection(); grade.Rows[0].Selected = true;
            // Only row 0 is selected, so after saving exactly one of the three expenses has Pago =
            // 1.
            Chamar(rel, "MarcarPago", true);                               // the user answers Yes
            Clicar(rel, "BtSalvar");
            Assert.Equal(1L, Convert.ToInt64(Ler($"select count(*) from gastos where Obs like '%{Marca}' and Pago = 1")));

            Ui.Fechados.Clear();
            Clicar(rel, "BtResumo");
            // Leaves 300 ms for ResumoGastosForm to be shown before Fechados is checked.
            Ui.Esperar(300);
            Assert.Contains(Ui.Fechados, x => x.StartsWith("ResumoGastosForm"));
        }

        [Fact]
        public void Categorias_de_gasto_sem_acento_na_ordem_e_outros_por_ultimo()
        {
            var cats = GastosCategorias.Carregar();
            // Matching ignores accents and case: Disél finds DIESEL and ALMOCO finds ALMOÇO, and
            // the category's stored name is returned.
            Assert.Equal("DIESEL", GastosCategorias.Classificar("Disél do caminhão", cats));
            Assert.Equal("ALMOÇO", GastosCategorias.Classificar("ALMOCO NA CHURRASCARIA", cats));
            // Text that matches no keyword falls back to GastosCategorias.Outros.
            Assert.Equal(GastosCategorias.Outros, GastosCategorias.Classificar("caneta", cats));
            // Resumir groups entries by category, summing the values and counting the entries.
            // Uber 20 + uber volta 5 gives UBER 25 over 2 entries, and pedagio gives PEDAGIO 10
            // over 1. Caneta goes to OUTROS, which comes last even though its 500 is the largest
            // total.
            var r = GastosCategorias.Resumir(new[] { ("caneta", 500m), ("pedagio", 10m), ("uber", 20m), ("uber volta", 5m) }, cats);
            Assert.Equal(new[] { ("UBER", 25m, 2), ("PEDAGIO", 10m, 1), ("OUTROS", 500m, 1) }, r);

            // The category editor adds one; its keywords are saved as typed and read back plain.
            using var editor = new CategoriasGastoForm();
            editor.Show();
            var grid = Campo<DataGridView>(editor, "Grid");
            // Keywords go in the second column, separated by ';'.
            grid.Rows.Add("FRETE " + Marca, "Carreto; FRÊTE");
            editor.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<Button>()).Single(b => b.Text == "SALVAR").PerformClick();
            Assert.Equal(DialogResult.OK, editor.DialogResult);
            var novas = GastosCategorias.Carregar();
            // Reloading from storage shows that the saved category now classifies frete ida.
            Assert.Equal("FRETE " + Marca, GastosCategorias.Classificar("frete ida", novas));
            // Saving the list loaded at the start restores the original categories and drops the
            // one added here; Salvar returns true on success.
            Assert.True(GastosCategorias.Salvar(cats));
        }

        [Fact]
        public void Gastos_de_veiculo_com_tipo_e_local_cadastrados_e_o_relatorio()
        {
            var f = AbrirFerramentas(out var janela);
            using var _ = janela;
            var tipos = Abrir<Gastos.Veiculos.TiposDeGastos>(f, "BtTiposGasto");
            Texto(tipos, "TxtNome", "PNEU " + Marca); Clicar(tipos, "BtAddProd");
            var locais = Abrir<Gastos.Veiculos.LocaisGastos>(f, "BtLocais");
            Texto(locais, "TxtNome", "BORRACHARIA " + Marca); Clicar(locais, "BtAddProd");
            // The type and the place are added through their own screens, then read back by
            // description to get their codes. The vehicle is inserted directly.
            int tipo = Convert.ToInt32(Ler($"select Codigo from tipogastosveiculo where Descricao = 'PNEU {Marca}'"));
            int local = Convert.ToInt32(Ler($"select Codigo from locaisgastosveiculos where Descricao = 'BORRACHARIA {Marca}'"));
            int veiculo = Exec($"insert into veiculos (Nome, Placa) values ('CAMINHAO {Marca}', 'XYZ9A99')");

            var lancar = Abrir<Gastos.Veiculos.InserirGastos>(f, "BtVeicLancar");
            // Escolher sets both the id and the text, as a real pick would, so the form stores
            // codes and not only typed names.
            Escolher(lancar, "SugVeiculo", veiculo, "CAMINHAO " + Marca);
            Texto(lancar, "TxtValor", "250,00");
            Escolher(lancar, "SugTipo", tipo, "PNEU " + Marca);
            Escolher(lancar, "SugLocal", local, "BORRACHARIA " + Marca);
            Clicar(lancar, "BtAdd");
            Clicar(lancar, "BtSalvar");
            var g = MySql.ReadMySql($"select CodGasto, Codlocal, Valor from gastosveiculos where CodVeiculo = {veiculo}", 0).Rows[0];
            // CodGasto holds the type code and Codlocal holds the place code.
            Assert.Equal((tipo, local, 250m), (Convert.ToInt32(g[0]), Convert.ToInt32(g[1]), Convert.ToDecimal(g[2])));

            var rel = Abrir<Gastos.Veiculos.Relatorios>(f, "BtVeicRelatorio");
            Texto(rel, "TxtVeiculo", "CAMINHAO " + Marca);
            Clicar(rel, "BtPesquisar");
            var linha = Campo<DataGridView>(rel, "dataGridView1").Rows[0];
            // The report shows the names resolved from the codes, not the codes themselves.
            Assert.Equal(("PNEU " + Marca, "BORRACHARIA " + Marca, 250m), (linha.Cells["TipoGasto"].Value.ToString(), linha.Cells["Local"].Value.ToString(), Convert.ToDecimal(linha.Cells["Valor"].Value)));
        }
        // Boxes just registered, sent to a new client some days ago and still there.
        static (int cli, int ini) CaixasComCliente(int qtd, int dias, int status)
        {
            // Uses the first configured client route, or 0 if there is none.
            int rota = Config.ListRotasClientes.FirstOrDefault()?.Id ?? 0;
            // The apelido ends in the status digit, so each test finds its own client; with status
            // 1 it reads CX plus Marca plus 1.
            int cli = Exec($"insert into clientes (nome, apelido, rota) values ('CX {Marca}', 'CX {Marca}{status}', {rota})");
            using var cad = new CadastrarCaixa();
            cad.Show();
            // The boxes receive consecutive codes from the starting code the form shows. For
            // example, ini 500 with qtd 3 gives codes 500 to 502.
            int ini = int.Parse(Campo<TextBox>(cad, "TxtCodigoInicial").Text);
            Texto(cad, "TxtQntCaixas", qtd.ToString());
            Clicar(cad, "BtCadastrar");
            // Newly registered boxes have Status 0.
            Assert.Equal((long)qtd, Convert.ToInt64(Ler($"select count(*) from caixas where Codigo between {ini} and {ini + qtd - 1} and Status = 0")));
            // Sets the given status and client, and backdates the last read by the given number of
            // days, which the reports show as delay.
            MySql.WriteMySql($"update caixas set Status = {status}, IdClienteAtual = {cli}, DhUltimaLeitura = now() - interval {dias} day where Codigo between {ini} and {ini + qtd - 1}", 0);
            return (cli, ini);
        }

        [Fact]
        public void Caixas_cadastro_relatorio_com_pdf_e_mudanca_de_estado()
        {
            var (cli, ini) = CaixasComCliente(3, 8, 1);
            var f = AbrirFerramentas(out var janela);
            using var _ = janela;
            var rel = Abrir<RelatoriosCliente>(f, "BtCaixasRelatorios");
            Texto(rel, "TxtPessoa", $"CX {Marca}1");
            Clicar(rel, "BtPesquisar");
            var grade = Campo<DataGridView>(rel, "DgvCaixas");
            // The client's row counts 3 boxes and shows the 8 days since the backdated read as 8
            // dias.
            Assert.Equal(("3", "8 dias"), (grade.Rows[0].Cells["Caixas"].Value.ToString(), grade.Rows[0].Cells["Atraso"].Value));

            CustomFontResolver.Registrar();                                  // as Program.Main does
            string pdf = Path.Combine(Path.GetTempPath(), "Caixa.pdf");
            // Deleting the file first means the Exists check proves this click wrote it; on
            // failure the assert message lists the windows shown.
            File.Delete(pdf);
            Campo<CheckBox>(rel, "CbAbrirPdf").Checked = true;
            Ui.Fechados.Clear();
            Clicar(rel, "BtGerarPdf");
            Ui.Esperar(300);
            Assert.True(File.Exists(pdf), string.Join(" / ", Ui.Fechados));
            Assert.Contains(Ui.Fechados, x => x.StartsWith("VisualizadorPdf"));

            // AlterarEstado receives the text of the row's IdsCaixas cell. Choosing RbCxSumida and
            // saving moves all three boxes of the client to Status 3.
            using var estado = new AlterarEstado(grade.Rows[0].Cells["IdsCaixas"].Value.ToString());
            estado.Show();
            Campo<RadioButton>(estado, "RbCxSumida").Checked = true;
            Clicar(estado, "BtSalvar");
            Assert.True(estado.Alterou);
            Assert.Equal(3L, Convert.ToInt64(Ler($"select count(*) from caixas where IdClienteAtual = {cli} and Status = 3")));
        }

        [Fact]
        public void Scanner_cadastrado_mostra_seus_comandos_e_os_codigos_lidos_voltam_ao_deposito()
        {
            // Creates two boxes with status 1, read one day ago.
            var (_, ini) = CaixasComCliente(2, 1, 1);
            // With no scanner stored in conf, the combo starts empty.
            MySql.WriteMySql("update conf set Scanner = null", 0);
            var f = AbrirFerramentas(out var janela);
            using var _ = janela;
            var opcao = Abrir<OpcaoCodigosQr>(f, "BtCaixasScanner");
            var combo = Campo<ComboBox>(opcao, "CbScanner");
            Assert.Equal(0, combo.Items.Count);
            // CadastroScanner is given the screen's scanner list and combo; the using block
            // disposes it after saving.
            using (var cad = new CadastroScanner(Campo<List<Scanner>>(opcao, "ListScanner"), combo))
            {
                cad.Show();
                Texto(cad, "TxtModelo", "LEITOR " + Marca); Texto(cad, "TxtGetCodigos", "%%GET" + Marca); Texto(cad, "TxtLimparMemoria", "%%CLR");
                Clicar(cad, "BtSalvar");
            }
            opcao = Abrir<OpcaoCodigosQr>(f, "BtCaixasScanner");           // read back from the database
            Assert.Equal(new object[] { "LEITOR " + Marca }, Campo<ComboBox>(opcao, "CbScanner").Items.Cast<object>());
            Ui.Fechados.Clear();
            // Clearing the stored codes shows the CodigosQr window.
            Clicar(opcao, "BtLimparCodArmazenados");
            Ui.Esperar(300);
            Assert.Contains(Ui.Fechados, x => x.StartsWith("CodigosQr"));

            // The scanner types each read code and Enter: a repeat and a junk line are left out.
            using var importar = new ImportarCodigosQr(Campo<List<Scanner>>(opcao, "ListScanner")[0].GetCodArmazenados);
            importar.Show();
            // The input has four lines: ini, ini+1, ini again and xx. Only the two distinct
            // numeric codes are imported.
            Texto(importar, "TxtCodigos", $"{ini}\r\n{ini + 1}\r\n{ini}\r\nxx\r\n");
            // OK answers the import's confirmation prompt.
            Ui.Resposta = DialogResult.OK;
            Clicar(importar, "BtImportar");
            // Both boxes go back to Status 0, and the text box is emptied after the import.
            Assert.Equal(2L, Convert.ToInt64(Ler($"select count(*) from caixas where Codigo in ({ini}, {ini + 1}) and Status = 0")));
            Assert.Equal("", Campo<TextBox>(importar, "TxtCodigos").Text);
        }

        [Fact]
        public void Grafico_de_perdas_abre_as_caixas_do_cliente_e_o_inicio_resume()
        {
            MySql.WriteMySql("delete from caixas_mov", 0);                   // no movements: the frequency mode
            // Boxes left in status 1 or 3 by other tests are set back to 0, so they add no bars.
            MySql.WriteMySql("update caixas set Status = 0 where Status in (1, 3)", 0);
            // Creates four boxes with status 3 for a new client, read 5 days ago.
            CaixasComCliente(4, 5, 3);
            var f = AbrirFerramentas(out var tela);
            using var _ = tela;
            var grafico = Abrir<Grafico>(f, "BtCaixasGrafico");
            Campo<ComboBox>(grafico, "CbTipo").SelectedIndex = 0;            // the user picks the frequency: a load after the first paint
            Ui.Esperar(200);
            var chart = Campo<Chart>(grafico, "chart");
            // In frequency mode, the four lost boxes count as one day with loss, so the point's Y
            // value is 4.
            Assert.Contains(chart.Series[0].Points, p => p.AxisLabel == $"CX {Marca}3 (1 dias | 4 cx)" && p.YValue == 4);

            // A click on the client's bar opens the report of his boxes.
            var alvo = Enumerable.Range(0, 60).SelectMany(y => Enumerable.Range(0, 90).Select(x => (x: x * 10, y: y * 10)))
                .First(c => chart.HitTest(c.x, c.y) is { ChartElementType: ChartElementType.DataPoint } h && ((System.Data.DataRow)h.Series.Points[h.PointIndex].Tag)["Nome"].ToString() == $"CX {Marca}3");
            Ui.Fechados.Clear();
            // The click handler is called directly with the coordinates that were found.
            Chamar(grafico, "Chart_MouseClick", chart, new MouseEventArgs(MouseButtons.Left, 1, alvo.x, alvo.y, 0));
            Assert.Contains(Ui.Fechados, x => x.StartsWith("RelatoriosCaixa"));

            // The start page's card takes the same data.
            using var janela = new Form { Size = new Size(1280, 800), StartPosition = FormStartPosition.Manual };   // not where Mono stacks the next window: the card needs the whole width
            var inicio = new Inicio(new Button()) { TopLevel = false, Dock = DockStyle.Fill, Visible = true };
            janela.Controls.Add(inicio);
            janela.Show();
            // Atualizar(true) refreshes the summary; the loop then waits up to 100 × 50 ms = 5 s
            // for the tooltip to name this client.
            ResumoCaixas.Atualizar(true);
            var cartao = Campo<ResumoCaixas>(inicio, "Caixas");
            string Dica() => Campo<ToolTip>(cartao, "dica").GetToolTip(cartao);
            for (int i = 0; i < 100 && !Dica().Contains(Marca); i++) Ui.Esperar(50);
            Assert.Contains($"CX {Marca}3: 1 dia com perda (4 caixas)", Dica());
            // ModoFrequencia is true because caixas_mov was emptied at the start of the test.
            Assert.True(cartao.Visible && ResumoCaixas.ModoFrequencia);
        }

        [Fact]
        public void Pedidos_automaticos_exportam_para_a_planilha_do_dia()
        {
            // Each character of Marca becomes a lowercase letter through its code mod 26; for
            // example T (84) gives 84 % 26 = 6, which is g.
            string nome = new(Marca.Select(c => (char)('a' + c % 26)).ToArray());        // letters only: the interpreter reads digits as quantities
            int cli = Exec($"insert into clientes (nome, apelido) values ('PA {Marca}', 'PA {Marca}')");
            // Each product has a one-entry synonym list, a or b followed by the name, which the
            // order text uses to refer to it.
            int[] prod = { Exec($"insert into produtos (descricao, QntEmbalagem, Sinonimos) values ('A{nome}', 1, '[\"a{nome}\"]')"),
                Exec($"insert into produtos (descricao, QntEmbalagem, Sinonimos) values ('B{nome}', 1, '[\"b{nome}\"]')") };
            // Spreadsheets are written to a new folder named Marca under temp.
            string pasta = Config.ConfigSistema.CaminhoPlanilhas = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Marca)).FullName;
            Config.ConfvendaCompra.ProximoDiaPlanilha = false;
            Config.ConfvendaCompra.PlanOrientacaoVertical = true;
            // The file name is the day name that PedidoServico.NomeDia gives for now plus 6 hours,
            // with á replaced by a.
            string caminho = Path.Combine(pasta, FenbeRo.PedidoServico.NomeDia(DateTime.Now.AddHours(6)).Replace('á', 'a') + ".xlsx");
            using (var wb = new ClosedXML.Excel.XLWorkbook())
            {
                var ws = wb.AddWorksheet("Plan1");
                // In this layout, product codes run across row 1 from column 3, and the client's
                // code sits in column 1 of row 4.
                ws.Cell(1, 3).Value = prod[0]; ws.Cell(1, 4).Value = prod[1]; ws.Cell(4, 1).Value = cli;
                wb.SaveAs(caminho);
            }
            var f = AbrirFerramentas(out var janela);
            using var _ = janela;
            Campo<Panel>(f, "PanelMenu").Controls.OfType<Button>().Single(b => b.Text.Trim() == "Pedidos automáticos").PerformClick();
            var g = Campo<Panel>(f, "PanelFormularios").Controls.OfType<GetPedidos>().Single();
            Texto(g, "TxtPessoa", "PA " + Marca);
            // Enter in TxtPessoa selects the client that was typed.
            Chamar(g, "TxtPessoa_KeyDown", null, new KeyEventArgs(Keys.Enter));
            // Orders 27 of the first product and 50 of the second.
            Texto(g, "TxtPedidos", $"27 a{nome}\n50 b{nome}");
            Clicar(g, "BtValidar");
            Clicar(g, "BtExportarExel");
            // The export disables its button while it runs; this loop waits up to 200 × 50 ms = 10
            // s for the button to come back.
            for (int i = 0; i < 200 && !Campo<Button>(g, "BtExportarExel").Enabled; i++) Ui.Esperar(50);
            using var lido = new ClosedXML.Excel.XLWorkbook(caminho);
            // The quantities land in the client's row, under each product's column.
            Assert.Equal((27.0, 50.0), (lido.Worksheet(1).Cell(4, 3).GetDouble(), lido.Worksheet(1).Cell(4, 4).GetDouble()));
        }

        [Fact]
        public void Ranking_dos_fornecedores_calculado_no_banco()
        {
            // Both suppliers get one order per day for six days, each with the same two products
            // at quantity 10. BOM pays 10 and CARO pays 14.
            int bom = Exec($"insert into fornecedores (nome) values ('BOM {Marca}')"), caro = Exec($"insert into fornecedores (nome) values ('CARO {Marca}')");
            for (int d = 1; d <= 6; d++)
                foreach (var (forn, preco) in new[] { (bom, 10), (caro, 14) })
                {
                    int ped = Exec($"insert into comprasped (IdForn, DataCompra) values ({forn}, curdate() - interval {d} day)");
                    foreach (int prod in new[] { 900001, 900002 })
                        MySql.WriteMySql($"insert into comprasitens (Codigo, IdProd, Quant, Preco) values ({ped}, {prod}, 10, {preco})", 0);
                }
            // Invokes the private static Calcular directly, with no arguments.
            typeof(RankingFornecedores).GetMethod("Calcular", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null);
            var b = RankingFornecedores.Obter(bom)!; var c = RankingFornecedores.Obter(caro)!;
            // Cheaper prices for the same products must give BOM the higher Nivel, and CARO's
            // profile must mention Acima do mercado.
            Assert.True(b.Nivel > c.Nivel, $"{b} {c}");
            Assert.Contains("Acima do mercado", c.Perfil);
            // Three filled stars followed by two empty ones, five in all.
            Assert.Equal("★★★☆☆", RankingFornecedores.Estrelas(3));
        }

        [Fact]
        public void Robo_sempre_ligado_no_Linux_grava_o_registro_e_diz_que_falta_a_tarefa()
        {
            // Instalar returns error text, and the Instalado flag is recorded even though that
            // text is not empty.
            string erro = ManterLigado.Instalar();
            try
            {
                Assert.NotEqual("", erro);                                    // no schtasks here: its own error path
                Assert.True(ManterLigado.Instalado);
            }
            finally { ManterLigado.Remover(); }
            Assert.False(ManterLigado.Instalado);
            // MarcarParada and DesmarcarParada set and clear Parado.
            ManterLigado.MarcarParada();
            Assert.True(ManterLigado.Parado);
            ManterLigado.DesmarcarParada();
            Assert.False(ManterLigado.Parado);
        }

        [Fact]
        public void Manutencao_fecha_o_dialogo_esquecido_depois_de_90s_e_mede_a_memoria()
        {
            // A hidden dialog that already has a result but was never disposed.
            var dialogo = new Form { ShowInTaskbar = false };
            dialogo.Show(); dialogo.DialogResult = DialogResult.OK; dialogo.Hide();
            var agora = DateTime.Now;
            // VarrerDialogos takes the time as an argument, so the test can move the clock.
            // Nothing is disposed at 0 s or at 60 s; at 91 s, past the 90 s limit, at least this
            // dialog is disposed and counted.
            Assert.Equal(0, ManutencaoMemoria.VarrerDialogos(agora));
            Assert.Equal(0, ManutencaoMemoria.VarrerDialogos(agora.AddSeconds(60)));
            Assert.False(dialogo.IsDisposed);
            Assert.True(ManutencaoMemoria.VarrerDialogos(agora.AddSeconds(91)) >= 1);
            Assert.True(dialogo.IsDisposed);

            string log = Path.Combine(Global.DiretorioConfigInterno, "Logs", "Memoria.txt");
            // The file is deleted first so the log holds only this call's line.
            File.Delete(log);
            // Passing false gives the variant logged as (sem devolver ao Windows), and the label
            // teste ends the line.
            typeof(ManutencaoMemoria).GetMethod("Manter", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, new object[] { "teste", false });
            Assert.True(System.Text.RegularExpressions.Regex.IsMatch(File.ReadAllText(log), @"antes: ws [\d,.]+ MB .* depois: .*\(sem devolver ao Windows\) \|\| teste"), File.ReadAllText(log));
        }

        [Fact]
        public void Foto_de_pedido_impresso_vira_as_linhas_do_pedido()
        {
            var f = AbrirFerramentas(out var janela);
            using var _ = janela;
            Campo<Panel>(f, "PanelMenu").Controls.OfType<Button>().Single(b => b.Text.Trim() == "Pedidos automáticos").PerformClick();
            var tela = Campo<Panel>(f, "PanelFormularios").Controls.OfType<GetPedidos>().Single();
            // Writes an authorized_user JSON key file, which is deleted again once the wait for
            // the order text ends.
            File.WriteAllText(@"C:\Microsoft Explorer\ChaveIaGoogle.json", "{\"type\":\"authorized_user\",\"client_id\":\"a\",\"client_secret\":\"b\",\"refresh_token\":\"c\"}");
            string foto = Path.Combine(Path.GetTempPath(), Marca + ".png");
            // Renders two lines of order text, 2 COENTRO and 5 ALFACE, in 36-point black on white.
            using (var bmp = new Bitmap(600, 200))
            using (var g = Graphics.FromImage(bmp)) { g.Clear(Color.White); g.DrawString("2 COENTRO\n5 ALFACE", new Font(FontFamily.GenericSansSerif, 36), Brushes.Black, 20, 20); bmp.Save(foto); }
            // the photo's name is typed in the file dialog and Open pressed (the dialog closer waits meanwhile)
            var vigia = (System.Windows.Forms.Timer)typeof(Ui).GetField("vigia", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
            vigia.Stop();
            using var escolha = new System.Windows.Forms.Timer { Interval = 50, Enabled = true };
            // Every 50 ms, each open modal form gets the photo path in its active control, and its
            // accept button is pressed.
            escolha.Tick += (_, _) => { foreach (var d in Application.OpenForms.OfType<Form>().Where(d => d.Modal).ToList()) { d.ActiveControl.Text = foto; ((Button)d.AcceptButton).PerformClick(); } };
            Clicar(tela, "BtImageIa");
            // The dialog-closing timer is restarted once the image button's click returns.
            vigia.Start();
            var pedido = Campo<TextBox>(tela, "TxtPedidos");
            // Waits up to 300 × 50 ms = 15 s for the recognized text to appear.
            for (int i = 0; i < 300 && pedido.Text.Length == 0; i++) Ui.Esperar(50);
            File.Delete(@"C:\Microsoft Explorer\ChaveIaGoogle.json");
            // Blank lines are dropped; each quantity and each product comes on its own line.
            Assert.Equal(new[] { "2", "COENTRO", "5", "ALFACE" }, pedido.Lines.Where(l => l.Length > 0));
        }
    }
}
