/*
 * Integration tests that drive the order-sheet service, the Excel import, the phone-app sync and
 * its command loop, scheduled tasks and several screens against a real database and local servers.
 * The constructor rebuilds the environment for each test: it prepares the database, points the
 * sheet folder at a fresh temp folder, pins the order clock at 10:00 and registers the app
 * account, so every test starts from the same settings. Sem and Ate keep the window loop running
 * while waiting, so screens and dialogs stay responsive. RodarComandos starts the app's command
 * loop once and reuses it, and shared server state such as App.Ativo is set back after a test
 * changes it.
 */
using System.IO;
using BrinoNor.Conf;
using BrinoNor.Exel;
using BrinoNor.FenbeRo;
using BrinoNor.Sincronizacao;
using BrinoNor.Stubs;
using BrinoNor.Tarefas;
using ClosedXML.Excel;
using Newtonsoft.Json.Linq;

namespace BrinoNor.Tests
{
    /// <summary>Order sheets, Excel import, phone-app sync, tasks and tools, on the MariaDB of the build.</summary>
    public class SyncTests : IDisposable
    {
        /// <summary>
        /// Static, so one server and its collections (Ativo, DoApp, Recebidos, Aparelhos, Convites,
        /// Resultados) live across every test of the class; a test that switches Ativo off must
        /// switch it back on for the tests after it.
        /// </summary>
        static readonly AppSyncServidor App = AppSyncServidor.Iniciar();
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own folder under the system
        /// temp path, named with a 32-hex-digit Guid ("N" format has no dashes).
        /// </summary>
        readonly string Pasta = Path.Combine(Path.GetTempPath(), "sync-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Holds the handle returned by PedidoServico.ComReferencia; disposing it in Dispose ends
        /// the pinned reference time.
        /// </summary>
        readonly IDisposable Hora;

        public SyncTests()
        {
            // The database is prepared and updated on every test start, before any insert, so the
            // tables the tests write to exist.
            InicioTests.Banco();
            AtualizarBanco.Rodar();
            Directory.CreateDirectory(Pasta);
            // Directory.CreateDirectory does nothing if the folder already exists, so repeating
            // this per test is harmless.
            Directory.CreateDirectory(Path.Combine(Global.DiretorioConfigInterno, "PedidosAut"));
            // Day sheets are looked for in the temp folder, so CaminhoPlanilhaDoDia in
            // PlanilhaDoDia resolves a path inside it.
            Config.ConfigSistema.CaminhoPlanilhas = Pasta;
            // With this off, the first test checks that the day sheet's file name ends with
            // today's day name.
            Config.ConfvendaCompra.ProximoDiaPlanilha = false;
            Config.ConfvendaCompra.PlanOrientacaoVertical = true;
            PedidoServico.ModoVenda = PedidoServico.ModoPrograma = false;
            // 10:00 today: before the 18h turn, so the order is for today.
            Hora = PedidoServico.ComReferencia(new DateTimeOffset(DateTime.Today.AddHours(10)).ToUnixTimeSeconds());
            // The CPF and password here match the account registered on the server just below, so
            // sync calls made by the program log in.
            Config.OpçaoAcess.Cpf = "12345678909";
            Config.OpçaoAcess.Senha = "senha-app";
            App.Conta("12345678909", "senha-app");
            // Every ServidorApp call in the program goes to the test server from here on.
            ServidorApp.Endereco = App.Endereco;
            // The answer the Ui helper gives to dialogs; tests that confirm a deletion switch it
            // to Yes just before clicking.
            Ui.Resposta = DialogResult.OK;
            Ui.FecharDialogos();
        }

        /// <summary>
        /// The clock is released first; an error while deleting the folder is swallowed, so a file
        /// still held open does not fail the test.
        /// </summary>
        public void Dispose() { Hora.Dispose(); try { Directory.Delete(Pasta, true); } catch { } }

        // Runs an async call of the program off this thread's window context (no deadlock on .Result).
        static T Sem<T>(Func<Task<T>> f)
        {
            // Task.Run starts the call on the thread pool, so its awaits do not resume on this
            // thread's window context, which is blocked in the loop below.
            var t = Task.Run(f);
            while (!t.IsCompleted) Ui.Esperar(50);   // the window loop keeps running, so a dialog is answered
            // Reached only after completion, so Result does not block; a faulted task rethrows
            // here wrapped in an AggregateException.
            return t.Result;
        }

        /// <summary>
        /// Runs an insert and returns the generated key as an int; the tests use it to link rows
        /// (client, product, sale, purchase) to each other.
        /// </summary>
        static int Exec(string sql) => (int)MySql.WriteMySqlGetId(sql, 0);

        /// <summary>
        /// The nickname is stored both as name and nickname; the phone is empty unless given.
        /// </summary>
        static int NovoCliente(string apelido, string cel = "") => Exec($"insert into clientes (nome, apelido, cel) values ('{apelido}', '{apelido}', '{cel}')");

        /// <summary>
        /// The price is written with the invariant culture so the SQL gets a dot: 1.5m becomes
        /// "1.5", never "1,5". Sinonimos holds a JSON array with the lowercase name, e.g. "TOMATE"
        /// gives ["tomate"].
        /// </summary>
        static int NovoProduto(string nome, decimal preco, int emb = 1) => Exec($"insert into produtos (descricao, preco, QntEmbalagem, Sinonimos) values ('{nome}', {preco.ToString(System.Globalization.CultureInfo.InvariantCulture)}, {emb}, '[\"{nome.ToLower()}\"]')");

        // The day's sheet: row 1 product codes from C, row 2 titles, then one row per client.
        string PlanilhaDoDia(int cliente, params int[] produtos)
        {
            // The path comes from the order date, so the file is written exactly where the service
            // will look for the day's sheet.
            string caminho = PedidoServico.CaminhoPlanilhaDoDia(PedidoServico.DataDoPedido());
            using var wb = new XLWorkbook();
            var ws = wb.AddWorksheet("Plan1");
            ws.Cell(1, 1).Value = "COD"; ws.Cell(1, 2).Value = "CLIENTE";
            // Products go in row 1 from column C with titles "PROD n" in row 2: for 101 and 102,
            // C1=101, D1=102, C2="PROD 101". These titles appear in the change messages of
            // AjustarPlanilha.
            for (int i = 0; i < produtos.Length; i++) { ws.Cell(1, 3 + i).Value = produtos[i]; ws.Cell(2, 3 + i).Value = "PROD " + produtos[i]; }
            // A second client in row 3 puts the client under test in row 4, which lets the
            // assertions show that only that row is written.
            ws.Cell(3, 1).Value = 900001; ws.Cell(3, 2).Value = "OUTRO";
            ws.Cell(4, 1).Value = cliente; ws.Cell(4, 2).Value = "LOJA";
            // SaveAs replaces any file already at the path, so each call starts from a clean
            // sheet.
            wb.SaveAs(caminho);
            return caminho;
        }

        [Fact]
        public void PedidoServico_grava_o_pedido_na_planilha_do_dia()
        {
            string caminho = PlanilhaDoDia(77, 101, 102);
            // The 'á' in the day name is replaced by 'a' before comparing, the same substitution
            // the file name shows.
            Assert.EndsWith(PedidoServico.NomeDia(DateTime.Today).Replace('á', 'a') + ".xlsx", caminho);
            // Passing only the client code, the service finds both the file and the sheet that
            // hold the client.
            var lugar = PedidoServico.LocalizarPlanilhaDoCliente(77, null);
            Assert.Equal((caminho, "Plan1"), lugar!.Value);

            // An empty string means success; quantities are keyed by product code and a fractional
            // 1.5 is kept, and both codes are in the allowed set.
            Assert.Equal("", PedidoServico.Gravar(caminho, "Plan1", 77, new() { [101] = 3, [102] = 1.5 }, false, new() { 101, 102 }));

            using var wb = new XLWorkbook(caminho);
            var ws = wb.Worksheet("Plan1");
            Assert.Equal(3.0, ws.Cell(4, 3).GetDouble());
            Assert.Equal(1.5, ws.Cell(4, 4).GetDouble());
            Assert.True(ws.Cell(3, 3).IsEmpty());                                  // the other client is untouched
            // Writing an order also paints the client's code cell yellow.
            Assert.Equal(XLColor.Yellow, ws.Cell(4, 1).Style.Fill.BackgroundColor);
            var lido = PedidoServico.Ler(caminho, "Plan1", 77);
            Assert.True(lido.ClienteEncontrado);
            Assert.Equal(3.0, lido.Valores[101]);
        }

        [Fact]
        public void PedidoServico_ajusta_limpa_pinta_e_espera_a_planilha_aberta()
        {
            string caminho = PlanilhaDoDia(78, 101, 102);
            var validos = new HashSet<int> { 101, 102 };
            PedidoServico.Gravar(caminho, "Plan1", 78, new() { [101] = 3, [102] = 2 }, false, validos);

            // A worked trace: 101 holds 3, "add" 2 gives 5; 102 holds 2, "reduzir" 5 stops at 0
            // instead of -3. Each change is reported with the row-2 title as "old → new".
            Assert.Equal("", PedidoServico.AjustarPlanilha(caminho, "Plan1", 78,
                new() { (101, "add", 2), (102, "reduzir", 5) }, validos, out var mudou));
            Assert.Equal(new[] { "PROD 101: 3 → 5", "PROD 102: 2 → 0" }, mudou);
            // A cell at 0 is not returned by Ler, so only 101 is left in the dictionary.
            Assert.Equal(new Dictionary<int, double> { [101] = 5 }, PedidoServico.Ler(caminho, "Plan1", 78).Valores);
            // a product without a column stops the whole adjustment, nothing saved
            Assert.Contains("não tem coluna", PedidoServico.AjustarPlanilha(caminho, "Plan1", 78, new() { (101, "remover", 0), (555, "add", 1) }, new() { 101, 555 }, out _));
            // The "remover" of 101 listed before the bad product was not applied: 101 still reads
            // 5.
            Assert.Equal(5.0, PedidoServico.Ler(caminho, "Plan1", 78).Valores[101]);
            Assert.Equal("Não foi encontrado o cliente na planilha.", PedidoServico.LimparLinha(caminho, "Plan1", 4242));

            // open elsewhere: the caller gets the text that puts the change in the queue
            using (new FileStream(caminho, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                Assert.Equal(PedidoServico.Aberta, PedidoServico.LimparLinha(caminho, "Plan1", 78));

            // Once the stream is closed the same call succeeds and empties the client's row.
            Assert.Equal("", PedidoServico.LimparLinha(caminho, "Plan1", 78));
            Assert.Empty(PedidoServico.Ler(caminho, "Plan1", 78).Valores);
            Assert.Equal("", PedidoServico.PintarRepetido(caminho, "Plan1", 78));
            using var wb = new XLWorkbook(caminho);
            // Painting a repeated order changes the fill of the client's cells; C4 is checked
            // after the row was cleared.
            Assert.Equal(XLColor.FromArgb(189, 215, 238), wb.Worksheet(1).Cell(4, 3).Style.Fill.BackgroundColor);
        }

        [Fact]
        public void Interpretar_unidades_sinonimos_e_historico()
        {
            var produtos = new List<GetProdutos>
            {
                new() { Codigo = 1, Nome = "ALFACE CRESPA", Sinonimos = ["alface", "crespa"], Multiplicador = 12 },
                new() { Codigo = 2, Nome = "COUVE", Sinonimos = ["couve"], Multiplicador = 10 },
            };
            var hist = new Dictionary<int, HistProduto> { [2] = new HistProduto { IdProd = 2, SemanaPassada = 4 } };
            // Lines split at line breaks and each is matched on its own: "crespa" is a synonym of
            // product 1, so the second line maps to code 1 like the first, and "couve" has no
            // number, so its quantity comes from the history's 4.
            var l = PedidoServico.Interpretar("2 amarrados alface\n3 un crespa\ncouve", new Client { Id = 1 }, produtos, new List<ProdutoInfo>(), hist);
            Assert.Equal(3, l.Count);
            Assert.Equal((1, 12.0, 24.0), (l[0].Codigo!.Value, l[0].Fator, l[0].Final));   // amarrado multiplies
            Assert.Equal((1, 1.0, 3.0), (l[1].Codigo!.Value, l[1].Fator, l[1].Final));     // "un" does not
            Assert.True(l[2].QtdDoHistorico);                                               // no quantity: what he usually takes
            Assert.Equal((2, 4.0), (l[2].Codigo!.Value, l[2].Qtd));
        }

        [Fact]
        public void Telefones_e_lojas_de_um_mesmo_numero()
        {
            var clientes = new List<(int, string, string)> { (1, "MERCADO BOM CENTRO", "(66) 99999-1234 / 3521-0000"), (2, "MERCADO BOM BAIRRO", "66999991234"), (3, "PADARIA", "66988887777") };
            // The searched number carries two extra leading digits and the stored ones have
            // punctuation, a second number after " / " or none; both stores that share the number
            // are found, the bakery is not.
            var rede = PedidoServico.ClientesDoNumero(clientes, "5566999991234");
            Assert.Equal(new[] { 1, 2 }, rede.Select(c => c.Codigo));
            // "centro" appears only in the first store's name.
            Assert.Equal(0, PedidoServico.CasarLoja("centro", rede));                        // the position in the list
            Assert.Null(PedidoServico.CasarLoja("mercado bom", rede));                     // the chain name alone is not one store
            // Headers match with or without a colon ("Centro:", "Bairro"); the greeting before the
            // first header ends in no part and is not left in sobra.
            var partes = PedidoServico.SepararPorLoja("Bom dia\nCentro:\n2 alface\nBairro\n3 couve", rede, out var sobra);
            Assert.Empty(sobra);
            Assert.Equal(new[] { (1, "2 alface"), (2, "3 couve") }, partes.Select(p => (p.Cod, p.Linhas)));
            // The exact-line text written for code 15 and quantity 2.5 reads back to the same two
            // values.
            Assert.True(PedidoServico.LerLinhaExata(PedidoServico.LinhaExata(15, 2.5), out int cod, out double q) && cod == 15 && q == 2.5);
        }

        [Fact]
        public void Importar_Exel_cria_as_vendas_do_dia_com_o_preco_do_cliente()
        {
            // TOMATE has a product price of 5 and CEBOLA a price of 0.
            int cli = NovoCliente("IMPORTA"), p1 = NovoProduto("TOMATE", 5m), p2 = NovoProduto("CEBOLA", 0m);
            // A client-specific price of 7.5 for TOMATE, which the import should prefer over the
            // product's 5.
            MySql.WriteMySql($"insert into precosclientes (IdProd, IdCliente, Preco) values ({p1}, {cli}, 7.5)", 0);
            string arq = Path.Combine(Pasta, "pedidos.xlsx");
            using (var wb = new XLWorkbook())
            {
                var ws = wb.AddWorksheet("Plan1");
                ws.Cell(1, 3).Value = p1; ws.Cell(1, 4).Value = p2;
                // Here row 1 holds only the codes and the client sits in row 2: 4 tomatoes and 2
                // onions.
                ws.Cell(2, 1).Value = cli; ws.Cell(2, 2).Value = "IMPORTA"; ws.Cell(2, 3).Value = 4; ws.Cell(2, 4).Value = 2;
                wb.SaveAs(arq);
            }
            var avisos = new List<string>();
            var imp = new Importar_Exel { ImportacaoRapida = true };
            // Warnings go into the list instead of dialogs until the returned handle is disposed.
            using (Importar_Exel.Silenciar(avisos))
                Sem(async () => { await imp.Importar(arq, "Plan1", "2031-03-04", "TER.", false); return 0; });
            Assert.Equal(1, imp.PedidosImportados);
            var venda = MySql.ReadMySql($"select p.VlNota, i.Quant, i.Preco from vendasped p join vendasitens i on i.Codigo=p.Codigo where p.IdCliente={cli} and date(p.DataVenda)='2031-03-04'", 0);
            Assert.Equal(1, venda.Rows.Count);                                               // CEBOLA has no price: left out
            // Trace: 4 × 7.5 = 30, so the total and the item both use the client's price.
            Assert.Equal((30m, 4m, 7.5m), (Convert.ToDecimal(venda.Rows[0][0]), Convert.ToDecimal(venda.Rows[0][1]), Convert.ToDecimal(venda.Rows[0][2])));
            Assert.Contains(avisos, a => a.Contains($"produto {p2} não tem preço"));
        }

        [Fact]
        public void Sincronizar_importa_o_gasto_do_app_e_manda_o_catalogo()
        {
            App.Ativo = true;
            string guid = Guid.NewGuid().ToString();
            // The app side queues a "gasto" record under its own Guid before the sync runs.
            App.AppEnvia("gasto", guid, new JObject { ["Obs"] = "combustivel do app", ["Valor"] = 50.5, ["Data"] = DateTime.Today.ToString("yyyy-MM-dd") });
            int cli = NovoCliente("SINCRONIZA");

            // Run through Sem so the sync's awaits do not need the blocked window thread.
            var r = Sem(() => SincronizadorApp.Executar(false, null));
            Assert.False(r.Falhou, r.Erro);
            Assert.Empty(App.DoApp);                                                         // confirmed
            var g = MySql.ReadMySql($"select Obs, Valor from gastos where GuidApp='{guid}'", 0);
            // The note is stored upper-cased and the value as given.
            Assert.Equal(("COMBUSTIVEL DO APP", 50.5m), ((string)g.Rows[0][0], Convert.ToDecimal(g.Rows[0][1])));
            // The new client reaches the app with its local code.
            Assert.Contains(App.Recebidos.Values, x => (string)x["Tipo"] == "cliente" && (int?)x["CodLocal"] == cli);

            App.Ativo = false;                                                               // switched off on the server
            // With the account off on the server, the same sync reports failure; Ativo is then set
            // back for the other tests.
            var r2 = Sem(() => SincronizadorApp.Executar(false, null));
            Assert.True(r2.Falhou);
            App.Ativo = true;
        }

        [Fact]
        public void Parear_aparelho_pelo_convite()
        {
            // Invite for employee code 5; the response body is parsed by LerConvite.
            var criado = Sem(() => ServidorApp.CriarConvite(5, "JOAO"));
            var convite = ServidorApp.LerConvite(criado.Corpo)!;
            Assert.StartsWith("BSAPP1:", convite.Texto);
            Assert.False(ServidorApp.LerSituacao(Sem(() => ServidorApp.StatusConvite(convite.Id)).Corpo).Usado);
            // The server is told that a phone used the invite code, so the status now names the
            // device.
            Assert.True(App.AppUsaConvite(convite.Codigo, "Celular do João"));
            Assert.Equal("Celular do João", ServidorApp.LerSituacao(Sem(() => ServidorApp.StatusConvite(convite.Id)).Corpo).Aparelho);
            // The device is found by the employee code and removed by its unique id.
            var aparelho = ServidorApp.LerAparelhos(Sem(() => ServidorApp.Aparelhos()).Corpo).Single(a => a.FuncCodigo == 5);
            Assert.True(Sem(() => ServidorApp.RemoverAparelho(aparelho.IdUnico)).Ok);
            Assert.DoesNotContain(ServidorApp.LerAparelhos(Sem(() => ServidorApp.Aparelhos()).Corpo), a => a.FuncCodigo == 5);
        }

        [Fact]
        public void Tarefa_agendada_roda_uma_vez_por_dia_e_so_nos_dias_marcados()
        {
            BancoTarefas.CriarTabelas();
            var t = new Tarefa { Nome = "teste " + Guid.NewGuid().ToString("N")[..6], Hora = 7, Minuto = 30, Acoes = [AcaoTarefa.ImprimirPedido] };
            // Dias is indexed by DayOfWeek (Sunday is 0), and only today's flag is set.
            t.Dias = new bool[7]; t.Dias[(int)DateTime.Today.DayOfWeek] = true;
            Assert.True(BancoTarefas.Salvar(t));
            var salva = BancoTarefas.Listar().Single(x => x.Nome == t.Nome);
            // 07:30 today is Today plus 7.5 hours.
            Assert.Equal(DateTime.Today.AddHours(7.5), salva.HorarioDe(DateTime.Now));
            // Tomorrow's flag is off, so there is no time for it.
            Assert.Null(salva.HorarioDe(DateTime.Today.AddDays(1)));
            // Reserving a run slot succeeds once; the second call for the same task and time
            // returns false.
            Assert.True(BancoTarefas.Reservar(salva.Id, DateTime.Today.AddHours(7.5)));
            Assert.False(BancoTarefas.Reservar(salva.Id, DateTime.Today.AddHours(7.5)));    // another PC, same day
            BancoTarefas.Excluir(salva.Id);
        }

        [Fact]
        public void Cadastrar_veiculo_e_editar()
        {
            using var novo = new Gastos.CadastrarVeiculos();
            novo.TxtNome.Text = "CAMINHAO TESTE"; novo.TxtPlaca.Text = "abc1d23"; novo.CbCor.Text = "BRANCO";
            // Button.PerformClick only raises the click when the button can be selected, so the
            // form is shown first.
            novo.Show();
            novo.BtSalvar.PerformClick();
            Assert.True(novo.Modificou);
            // Edit mode on the code saved by the first form, so the save updates the same row.
            using var editar = new Gastos.CadastrarVeiculos { Edição = true, CodVeiculo = novo.CodVeiculo };
            editar.TxtNome.Text = "CAMINHAO 2"; editar.TxtPlaca.Text = "ABC1D23";
            editar.Show();
            editar.BtSalvar.PerformClick();
            var v = MySql.ReadMySql("select Nome, Placa from veiculos where Codigo=" + novo.CodVeiculo, 0);
            Assert.Equal(("CAMINHAO 2", "ABC1D23"), ((string)v.Rows[0][0], (string)v.Rows[0][1]));
        }

        // A private control of a screen (the designer's fields), as the user sees it.
        static T Campo<T>(object tela, string nome) => (T)tela.GetType().GetField(nome, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(tela);

        // Runs the window loop until the screen got there (or the time is up).
        static void Ate(Func<bool> pronto, int ms = 10000)
        {
            // There is no failure on time-out: Ate just returns and the assertion after it
            // decides.
            var fim = DateTime.Now.AddMilliseconds(ms);
            while (!pronto() && DateTime.Now < fim) Ui.Esperar(50);
        }

        [Fact]
        public void Configuracoes_App_mostra_o_aplicativo_ligado_e_guarda_as_opcoes()
        {
            App.Ativo = true;
            using var conf = new Configuraçoes();
            conf.Show();
            // The button swaps the screen shown in TelaAtual for a TelaSincronizar.
            Campo<Button>(conf, "BtApp").PerformClick();
            var tela = Assert.IsType<TelaSincronizar>(Campo<Form>(conf, "TelaAtual"));
            var ativo = Campo<CheckBox>(tela, "CbAtivo");
            // The checkbox stays disabled until the server's answer is on screen.
            Ate(() => ativo.Enabled);                                                        // the server's state arrived
            Assert.True(ativo.Checked);
            Campo<NumericUpDown>(tela, "NumMinutos").Value = 7;
            Campo<CheckBox>(tela, "CbTarefas").Checked = true;
            // No save button is pressed: changing the two controls is enough for
            // EstadoSync.Carregar to read 7 and true.
            var salvo = EstadoSync.Carregar();
            Assert.Equal((7, true), (salvo.Minutos, salvo.ExecutarTarefasDoApp));
            Assert.StartsWith("Ligado.", Campo<Label>(tela, "LbSituacao").Text);
        }

        [Fact]
        public void Aparelhos_lista_desconecta_e_o_QR_mostra_o_celular_que_entrou()
        {
            // A random suffix keeps the name unique, so Single finds exactly one row even with
            // rows left from earlier runs.
            string maria = "MARIA " + Guid.NewGuid().ToString("N")[..6].ToUpper();
            int func = Exec($"insert into funcionarios (nome) values ('{maria}')");
            // The device is added directly to the server's list, linked to the new employee.
            App.Aparelhos.Add(new JObject { ["FuncCodigo"] = func, ["FuncNome"] = maria, ["IdUnico"] = "cel" + func, ["Nome"] = "Moto G", ["CriadoHa"] = 60, ["UsoHa"] = 30 });
            using var tela = new TelaAparelhos();
            tela.Show();
            var grade = Campo<DataGridView>(tela, "Grade");
            var msg = Campo<Label>(tela, "LbMsg");
            // The message shows once the list has loaded from the server.
            Ate(() => msg.Text.Contains("conectado(s)"));
            var linha = grade.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == maria);
            Assert.Equal("Moto G", linha.Cells[1].Value);
            grade.CurrentCell = linha.Cells[0];
            // The removal asks for confirmation, so the answer is set to Yes before the click.
            Ui.Resposta = DialogResult.Yes;
            Campo<Button>(tela, "BtRemover").PerformClick();
            Ate(() => msg.Text == $"O celular de {maria} foi desconectado.");
            Assert.DoesNotContain(App.Aparelhos, a => (int)a["FuncCodigo"] == func);

            // GERAR QR CODE: the QR screen closed without a phone cancels the invite on the server
            Campo<Button>(tela, "BtGerar").PerformClick();
            // Waits until a TelaQrAparelho has closed and the server holds no invite for this
            // employee.
            Ate(() => Ui.Fechados.Any(f => f.StartsWith("TelaQrAparelho")) && !App.Convites.Values.Any(c => (int)c["FuncCodigo"] == func));
            Assert.DoesNotContain(App.Convites.Values, c => (int)c["FuncCodigo"] == func);

            // A fresh invite is created for the screen below, which is given it directly.
            var convite = ServidorApp.LerConvite(Sem(() => ServidorApp.CriarConvite(func, maria)).Corpo)!;
            using var qr = new TelaQrAparelho(maria, convite, "");
            qr.Show();
            Assert.True(App.AppUsaConvite(convite.Codigo, "Celular novo"));
            // The screen sees that the invite was used and sets Conectou and Aparelho.
            Ate(() => qr.Conectou);
            Assert.Equal("Celular novo", qr.Aparelho);
        }

        /// <summary>
        /// Static, so the command loop started in RodarComandos is started once and later calls
        /// just wait on it.
        /// </summary>
        static Form? principal;

        // The app's commands run through ComandosApp's own timer loop (one start, as Principal joins it)
        // until the last one has its result and the sync after it ended.
        static void RodarComandos(int ultimo)
        {
            // Commands from the app run only while this flag is on; it is switched off again after
            // waiting, so syncs in later tests do not run commands.
            SincronizadorApp.Estado.ExecutarTarefasDoApp = true;
            // The loop is given an interval of 1 and attached to a new Form only on the first
            // call.
            if (principal == null) { ComandosApp.Segundos = 1; ComandosApp.Iniciar(principal = new Form()); }
            // Waits up to 40 s for the result of the given command and for the status to read
            // "Ligado." again.
            Ate(() => App.Resultados.ContainsKey(ultimo) && ComandosApp.Situacao.StartsWith("Ligado."), 40000);
            SincronizadorApp.Estado.ExecutarTarefasDoApp = false;
        }

        [Fact]
        public void App_pede_o_pedido_agendado_dos_fornecedores_e_um_comando_desconhecido()
        {
            using var fila = FilaWhatsAppServidor.Iniciar();
            // Queue requests go to the local queue server for this test; the variable is cleared
            // right after the commands ran.
            Environment.SetEnvironmentVariable("BRINONOR_FILA_WHATSAPP", fila.Endereco);
            Config.ConfigWhatsApp.ApiKeyCompra = "chave-compras";
            int forn = Exec("insert into fornecedores (nome, cel) values ('HORTA DO ZE', '66999990000')");
            int prod = NovoProduto("RUCULA", 2m);
            // The purchase table row gives the supplier product a price of 1.5 and a quantity of
            // 10 in the segunda column, with manha on and tarde off.
            Exec($"insert into tabcompras (IdProd, IdForn, Preco, domingo, segunda, terca, quarta, quinta, sexta, sabado, manha, tarde) values ({prod}, {forn}, 1.5, 0, 10, 0, 0, 0, 0, 0, 1, 0)");
            // The command's data travels as a JSON string; Horas 2 sets the send time two hours
            // ahead.
            int pedido = App.AppPede(new JObject { ["Tipo"] = "pedidoforn", ["Nome"] = "Pedido da horta", ["Dados"] = new JObject { ["Dia"] = 1, ["Horas"] = 2, ["Manha"] = true, ["Tarde"] = false }.ToString() });
            int outro = App.AppPede(new JObject { ["Tipo"] = "cafe", ["Nome"] = "Fazer café" });

            // Waits for the "cafe" command, queued after the supplier order.
            RodarComandos(outro);
            Environment.SetEnvironmentVariable("BRINONOR_FILA_WHATSAPP", null);

            var feito = App.Resultados[pedido];
            Assert.True((bool)feito["Ok"]!, (string?)feito["Resultado"]);
            // Only the hour is compared: at 14:20 the text must hold "para 16:".
            Assert.Contains("HORTA DO ZE: 1 produto agendado(s) para " + DateTime.Now.AddHours(2).ToString("HH:"), (string)feito["Resultado"]!);
            // The queued message for this supplier carries the purchases API key and the
            // supplier's phone.
            var enviado = fila.Fila.Select(f => f.Corpo).Single(c => c["Mensagens"]!.Any(m => (int)m["IdForn"]! == forn));
            Assert.Equal("chave-compras", (string)enviado["ApiKey"]!);
            Assert.Equal("66999990000", (string)enviado["Mensagens"]!.Single(m => (int)m["IdForn"]! == forn)["Cel1"]!);
            Assert.False((bool)App.Resultados[outro]["Ok"]!);
            Assert.Contains("não sabe fazer o pedido \"cafe\"", (string)App.Resultados[outro]["Resultado"]!);
        }

        [Fact]
        public void App_manda_pedido_danfe_boleto_impressao_compra_e_edicao_de_planilha_e_recebe_o_catalogo()
        {
            int cli = NovoCliente("APP LOJA", "66988880000"), prod = NovoProduto("MAMAO APP", 3m);
            // Order PDFs go to the local gateway server at this address for this test.
            using var whapi = WhapiServidor.Iniciar();       // the order PDF goes out through the gateway
            WhatsApp.WhapiApi.Endereco = whapi.Endereco;
            Config.ConfigWhatsApp.ApiKey = "chave-vendas";
            int forn = Exec("insert into fornecedores (nome, cel) values ('SITIO APP', '66977770000')");
            int venda = Exec($"insert into vendasped (IdCliente, DataVenda, VlNota) values ({cli}, now(), 6)");
            Exec($"insert into vendasitens (Codigo, IdProd, Quant, Preco) values ({venda}, {prod}, 2, 3)");
            int compra = Exec($"insert into comprasped (IdForn, DataCompra, Cancelado) values ({forn}, now(), 0)");
            Exec($"insert into comprasitens (Codigo, IdProd, Quant, Preco) values ({compra}, {prod}, 4, 1.5)");
            // No file is written at 321.xml, so the DANFE command cannot find the XML.
            int nota = Exec($"insert into NfeRelatorios (IdCliente, nNfe, CaminhoXml) values ({cli}, '321', '{Pasta}/321.xml')");
            // No PDF is written at 555.pdf either, so the boleto command fails.
            int boleto = Exec($"insert into boletos (IdCliente, NumBoleto, CaminhoPdf, VlBoleto, Venc) values ({cli}, 555, '{Pasta}/555.pdf', 6, curdate())");
            var imprimir = new Tarefa { Nome = "imprimir app " + cli, IdCliente = cli, NomeCliente = "APP LOJA", Agendada = false, Acoes = [AcaoTarefa.ImprimirPedido] };
            Assert.True(BancoTarefas.Salvar(imprimir));
            CustomFontResolver.Registrar();                                  // as Program.Main does (the order PDF)
            PlanilhaOnline.BancoFolha.GarantirTabelas();
            var (pasta, aba) = PlanilhaOnline.BancoFolha.CriarPasta("App " + cli);
            // A spreadsheet edit from the app: cell (0,0) becomes "42".
            App.AppEnvia("planilhaedit", Guid.NewGuid().ToString(), new JObject { ["Pasta"] = pasta, ["Aba"] = aba, ["Quem"] = "JOAO", ["Celulas"] = new JArray { new JArray(0, 0, "", "42") } });

            // Builds an app command: alvo goes in GuidApp (e.g. "cli/0" for the order), dados is
            // sent as a JSON string or "".
            int Pede(string tipo, string alvo = "", JObject? dados = null, int codigo = 0) =>
                App.AppPede(new JObject { ["Tipo"] = tipo, ["Nome"] = tipo, ["GuidApp"] = alvo, ["Codigo"] = codigo, ["Dados"] = dados?.ToString() ?? "" });
            int pedido = Pede("pedido", cli + "/0");
            // 999999 is not an existing invoice, which gives the "Uma nota não existe mais" line.
            int danfe = Pede("danfe", dados: new JObject { ["Notas"] = new JArray(nota, 999999), ["Para"] = "cliente" });
            int boletoPdf = Pede("boletopdf", dados: new JObject { ["Boletos"] = new JArray(boleto), ["Para"] = "cliente" });
            int impressao = Pede("tarefa", codigo: imprimir.Id);
            int doc = Pede("enviardoc", dados: new JObject { ["Compras"] = new JArray(compra), ["Formato"] = "texto" });
            // Waits for the last command queued; the others were queued before it.
            RodarComandos(doc);
            BancoTarefas.Excluir(imprimir.Id);

            // Formats a result as Ok then text, e.g. "True ✔ ...".
            string R(int id) => (bool)App.Resultados[id]["Ok"]! + " " + App.Resultados[id]["Resultado"];
            // the spreadsheet edit is imported before the first command; the order PDF goes to the fixed C:\BrinoNor\Tarefas (no such folder under Mono)
            Assert.Equal($"True ✔ 1 cadastro(s) do app importado(s) antes de rodar.\n\nPedido {venda} - APP LOJA:\n  ✔ Enviar pedido em PDF no WhatsApp: na fila para 66988880000", R(pedido));
            // Polls up to 300 × 50 ms = 15 s for a gateway message to the client's phone with two
            // extra leading digits.
            for (int i = 0; i < 300 && whapi.MensagensDe("5566988880000").Count == 0; i++) Ui.Esperar(50);
            Assert.StartsWith($"Pedido_{venda}_", (string)whapi.MensagensDe("5566988880000").Single()["document"]["filename"]);   // the order PDF, sent
            Assert.Equal("False ✖ Uma nota não existe mais no BrinoNor.\n✖ Não achei o XML da nota 321 (o arquivo não está no caminho que o BrinoNor guardou).", R(danfe));
            Assert.Equal("False ✖ APP LOJA (boleto 555): não achei o PDF do boleto (ele ainda não foi gerado ou registrado no BrinoNor).", R(boletoPdf));
            Assert.Contains("✔ Imprimir pedido: enviado para a impressora", R(impressao));
            Assert.Equal($"True ✔ SITIO APP (compra {compra}): 1 produto(s) na fila de envio do WhatsApp.", R(doc));
            // The purchase line: 4 × 1,50 = 6,00, written with comma decimals.
            Assert.Equal("SITIO APP", (string)MySql.ReadMySql("select Nome from msgenviarwhatsapp where Cel = '66977770000' and Msg like '%4 MAMAO APP 1,50 6,00%'", 0).Rows[0][0]);
            MySql.WriteMySql("delete from msgenviarwhatsapp where Cel = '66977770000'", 0);   // Principal's send queue starts empty in later tests
            // the edited cell is in the sheet, and the app's record confirmed
            Assert.Equal("42", new PlanilhaOnline.BancoFolha(aba, pasta).Carregar().EntradaEm(0, 0));
            Assert.DoesNotContain(App.DoApp, x => (string)x["Tipo"]! == "planilhaedit");
            // the catalogue the sync after the commands sent: the new product, and the print header in the options
            string guid = (string)MySql.ReadMySql("select GuidApp from produtos where codigo = " + prod, 0).Rows[0][0];
            Assert.Equal("MAMAO APP", (string)App.Recebidos["produto|" + guid]["Dados"]!["Nome"]!);
            // Options are sent under a fixed Guid built by CatalogoApp.GuidFixo.
            Assert.NotNull(App.Recebidos["opcao|" + CatalogoApp.GuidFixo("opcao", 1)]["Dados"]!["Impressao"]);
        }

        [Fact]
        public void Tarefa_nova_pelo_editor_aparece_na_lista_e_e_excluida()
        {
            int cli = NovoCliente("TAREFA LOJA");
            string nome = "tarefa tela " + cli;
            // With this off the task's order reads "Pedido de hoje".
            Config.ConfvendaCompra.ProximoDia = false;
            using (var editar = new EditarTarefa())
            {
                editar.Show();
                Campo<TextBox>(editar, "TxtNome").Text = nome;
                // The suggestion list is set to the client's code and name, as if picked by the
                // user.
                Campo<ListaSugestoes>(editar, "SugClientes").Definir(cli.ToString(), "TAREFA LOJA");
                Campo<CheckBox>(editar, "CbAgendada").Checked = false;
                Campo<Button>(editar, "BtSalvar").PerformClick();
                // A successful save closes the editor with OK.
                Assert.Equal(DialogResult.OK, editar.DialogResult);
            }
            using var tela = new TelaTarefas();
            tela.Show();
            var grade = Campo<DataGridView>(tela, "GridTarefas");
            var linha = grade.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == nome);
            // No actions were chosen, and the list still shows four actions joined by arrows in
            // that order.
            Assert.Equal(("TAREFA LOJA\nPedido de hoje", "Só manual", "NF-e → Boleto → Whats NF-e → Whats boleto"),
                ((string)linha.Cells[2].Value, (string)linha.Cells[3].Value, (string)linha.Cells[4].Value));
            grade.ClearSelection();
            linha.Selected = true;
            // Deleting asks for confirmation, answered Yes before the click.
            Ui.Resposta = DialogResult.Yes;
            Campo<Button>(tela, "BtExcluir").PerformClick();
            Assert.DoesNotContain(BancoTarefas.Listar(), t => t.Nome == nome);
        }

        [Fact]
        public void Executar_tarefas_agora_roda_cada_acao_e_guarda_o_historico()
        {
            int cli = NovoCliente("RAPIDO", "66988887777");
            Exec($"insert into vendasped (IdCliente, DataVenda, VlNota) values ({cli}, now(), 10)");
            // The task gets every AcaoTarefa value, so each action runs once.
            var t = new Tarefa { Nome = "rapido " + cli, IdCliente = cli, NomeCliente = "RAPIDO", Agendada = false, Acoes = Enum.GetValues(typeof(AcaoTarefa)).Cast<AcaoTarefa>().ToList() };
            Assert.True(BancoTarefas.Salvar(t));
            using var rapido = new ExecutarTarefasRapido();
            rapido.Show();
            var grid = Campo<DataGridView>(rapido, "Grid");
            grid.ClearSelection();
            grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == t.Nome).Selected = true;
            Ui.Resposta = DialogResult.Yes;
            Campo<Button>(rapido, "BtExecutar").PerformClick();
            // Up to 60 s for the executor to stop and a dialog with "Terminou com erros" to be
            // closed.
            Ate(() => !ExecutorTarefas.Executando && Ui.Fechados.Any(f => f.Contains("Terminou com erros")), 60000);
            // Row 0 of the task's history holds the message of this run.
            string hist = (string)BancoTarefas.Historico(t.Id).Rows[0]["Mensagem"];
            Assert.Contains("✖ Gerar NF-e do pedido: cliente sem", hist);
            Assert.Contains("✖ Gerar e registrar boleto: ", hist);
            Assert.Contains("✖ Imprimir NF-e (DANFE): o pedido não tem NF-e autorizada", hist);
            Assert.Contains("✖ Imprimir boleto: o pedido não tem boleto registrado", hist);
            Assert.Contains("✖ Enviar NF-e no WhatsApp: o pedido não tem NF-e autorizada", hist);
            Assert.Contains("✖ Enviar boleto no WhatsApp: o pedido não tem boleto registrado", hist);
            // Printing the order is the only action expected to succeed for a client with just a
            // phone and one sale.
            Assert.Contains("✔ Imprimir pedido: enviado para a impressora", hist);
            BancoTarefas.Excluir(t.Id);
        }
    }
}
