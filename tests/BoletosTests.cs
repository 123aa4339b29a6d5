/*
 * Exercises the slip, settlement, monthly report and register screens end to end against a MariaDB
 * database and a local bank server started once for the class. Each test makes its own rows with
 * Inserir or through the screens' own forms, drives controls found by field name through
 * reflection (Campo, Clicar), and then checks the database, the files written or the grid rows.
 * Screens are hosted in throwaway windows by Abrir and disposed, with the per-test folder, in
 * Dispose. Asynchronous results are awaited by polling with Ate and Fim, and tests that open modal
 * dialogs fill or close them from a WinForms timer that ticks while the dialog blocks the click.
 */
using System.Data;
using System.Reflection;
using BrinoNor.Boletos;
using BrinoNor.Boletos.Bancos;
using BrinoNor.Conf;
using BrinoNor.Stubs;

namespace BrinoNor.Tests
{
    /// <summary>Boletos, acertos, relatórios mensais e cadastros, on MariaDB (127.0.0.1:950) and the bank stand-in.</summary>
    public class BoletosTests : IDisposable
    {
        /// <summary>
        /// Started once when the class is first used and shared by every test. Cedente points each
        /// account's web service at the server's Bradesco or Sicoob address, and the payment test
        /// settles a slip on the server's side with Liquidar.
        /// </summary>
        static readonly BancoBoletosServidor Banco = BancoBoletosServidor.Iniciar();
        /// <summary>
        /// A new folder name per test instance, used as the web service's ini path and for
        /// spreadsheets. Dispose deletes it and ignores any failure, for example when a test never
        /// created it.
        /// </summary>
        readonly string Pasta = Path.Combine(Path.GetTempPath(), "boletos-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Host windows made by Abrir, plus forms built directly, disposed after the test so no
        /// window outlives it.
        /// </summary>
        readonly List<Form> Abertas = new();

        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test. It
        /// prepares the database and its schema update first, then reloads the cached settings,
        /// emitters, routes and networks that the screens read.
        /// </summary>
        public BoletosTests()
        {
            InicioTests.Banco();
            AtualizarBanco.Rodar();
            ConfigGerais.GetConfigGeral();
            Config.AtualizarConfVendaCompra();
            Config.AtualizarEmissoresNfe();
            Config.AtualizarRotasClientes();
            Config.AtualizarRotasForn();
            Redes.GetRedes();
            Ui.Resposta = DialogResult.Yes;
            Ui.FecharDialogos();
        }

        /// <summary>
        /// Runs after each test. Every tracked form is disposed before the temporary folder is
        /// removed.
        /// </summary>
        public void Dispose()
        {
            foreach (var f in Abertas) f.Dispose();
            try { Directory.Delete(Pasta, true); } catch { }
        }

        // ---------- helpers ----------
        static T Campo<T>(object o, string nome) => (T)o.GetType().GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!.GetValue(o)!;
        /// <summary>
        /// Campo reads a public or non-public instance field by name and throws if no such field
        /// exists. A Button is clicked directly; any other field must be a ToolStripItem, or the
        /// cast throws.
        /// </summary>
        static void Clicar(object o, string nome)
        {
            var c = Campo<object>(o, nome);
            if (c is Button b) b.PerformClick(); else ((ToolStripItem)c).PerformClick();
        }
        /// <summary>Rows by index: Mono's row enumerator hands out shared rows (index -1).</summary>
        static IEnumerable<DataGridViewRow> Linhas(DataGridView g) => Enumerable.Range(0, g.RowCount).Select(i => g.Rows[i]);
        /// <summary>
        /// Um reads the first cell of the first row, so it throws when the query returns no rows.
        /// Inserir returns the new row's id, which later inserts use as a foreign key.
        /// </summary>
        static DataTable Sql(string q) => MySql.ReadMySql(q, 0);
        static object Um(string q) => Sql(q).Rows[0][0];
        static long Inserir(string q) => MySql.WriteMySqlGetId(q, 0);
        /// <summary>Waits for a task while the message loop runs (its continuations may need this thread).</summary>
        static T Fim<T>(Task<T> t) { Assert.True(Ate(() => t.IsCompleted, 30000)); return t.Result; }
        static string Avisos() => string.Join(" | ", Ui.Fechados);
        /// <summary>
        /// Checks the condition before each deadline test, so a condition that already holds
        /// returns at once. A false result lets the caller's Assert.True fail with the dialog texts
        /// from Avisos as its message.
        /// </summary>
        static bool Ate(Func<bool> ok, int ms = 20000)
        {
            var fim = DateTime.Now.AddMilliseconds(ms);
            while (!ok()) { if (DateTime.Now > fim) return false; Ui.Esperar(100); }
            return true;
        }

        /// <summary>Opens a screen inside a panel, as the start page's AddControl does.</summary>
        T Abrir<T>(T tela) where T : Form
        {
            // The host window gives the embedded screen a desktop-sized area to lay out in.
            var janela = new Form { Size = new Size(1300, 850) };
            var painel = new Panel { Dock = DockStyle.Fill };
            janela.Controls.Add(painel);
            // WinForms throws when a top-level form is added to another control's Controls, so
            // TopLevel must be cleared before painel.Controls.Add.
            tela.TopLevel = false;
            tela.FormBorderStyle = FormBorderStyle.None;
            tela.Visible = true;
            painel.Controls.Add(tela);
            janela.Show();
            // Only the host window is tracked; disposing it also disposes the screen inside its
            // panel.
            Abertas.Add(janela);
            Ui.Esperar(300);
            return tela;
        }

        /// <summary>The only slip account (AddBoleto and EmitirBoleto use the single one), saved through Configurações › Cedentes.</summary>
        int Cedente(Bancos banco)
        {
            MySql.WriteMySql("delete from user_boletos; delete from boletos", 0);   // the slip number restarts with the account
            var tela = Abrir(new Usuarios());
            // Atual is the account being edited on the screen; its fields are filled in before
            // BtSalvar stores it.
            var conf = Campo<ConfigCedenteBoleto>(tela, "Atual");
            conf.Cedente.Nome = "CEDENTE TESTE";
            conf.Cedente.CNPJCPF = "11222333000181";
            conf.Cedente.Banco = banco;
            conf.Cedente.Agencia = "3069";
            conf.Cedente.Conta = "123456";
            conf.Cedente.CodigoCedente = "98765";
            conf.Cedente.Modalidade = "1";
            conf.CedenteWebservice.ClientID = "cliente-teste";
            conf.Webservice.PathArquivoIni = Pasta;
            // Each bank's account uses its own address on the shared local server.
            conf.Webservice.Ambiente = banco == Bancos.Bradesco ? Banco.Bradesco : Banco.Sicoob;
            Clicar(tela, "BtSalvar");
            // The table was emptied above, so max(Id) is the account just saved.
            return Convert.ToInt32(Um("select max(Id) from user_boletos"));
        }

        /// <summary>
        /// CPF, address and e-mail are fixed, so only the name tells clients apart. The name goes
        /// straight into the SQL text and must not contain an apostrophe.
        /// </summary>
        static int NovoCliente(string nome) => (int)Inserir("insert into clientes(nome,apelido,cpf,ender,numero,bairro,cidade,estado,cep,email) values" +
            $"('{nome}','{nome}','529.982.247-25','RUA DAS FLORES','10','CENTRO','CUIABA','MT','78000-000','cliente@teste.com.br')");

        /// <summary>A slip for a client through BOLETOS › + (AddBoleto), returning its boletos row.</summary>
        DataRow NovoBoleto(int cliente, string valor)
        {
            // The screen opens already bound to the client, so only the value is typed. Values use
            // a decimal comma, as in every test here.
            var add = Abrir(new AddBoleto(cliente));
            Campo<TextBox>(add, "TxtVlBoleto").Text = valor;
            Clicar(add, "BtEnviar");
            // The test expects Editou after sending. The client's newest boletos row is then the
            // slip just made.
            Assert.True(add.Editou);
            return Sql($"select * from boletos where IdCliente = {cliente} order by Id desc").Rows[0];
        }

        /// <summary>
        /// Waits until the slip shows up in the report grid, then leaves it as the only selected
        /// row so the menu clicks that follow apply to it.
        /// </summary>
        RelatoriosBoletos Relatorio(int idBoleto)
        {
            var tela = Abrir(new RelatoriosBoletos(new Panel()));
            var grid = Campo<DataGridView>(tela, "dataGridView1");
            Assert.True(Ate(() => Linhas(grid).Any(r => Convert.ToInt32(r.Cells["Id"].Value) == idBoleto)), Avisos());
            grid.ClearSelection();
            Linhas(grid).First(r => Convert.ToInt32(r.Cells["Id"].Value) == idBoleto).Selected = true;
            return tela;
        }

        /// <summary>
        /// Status codes as these tests expect them: 0 after creation, 1 registered, 2 paid, 3
        /// written off, 4 cancelled.
        /// </summary>
        static int Status(int id) => Convert.ToInt32(Um($"select Status from boletos where Id = {id}"));

        // ---------- jobs ----------

        [Fact]
        public void Boleto_avulso_registrado_consultado_pago_com_segunda_via_e_detalhes()
        {
            // Follows a standalone slip through its whole life. It is saved with a title file,
            // registered (status 1, PDF written) and paid at the bank, then a consult finds the
            // payment (status 2). Finally a second copy is rebuilt and the details list shows
            // PAGO.
            Cedente(Bancos.Sicoob_V3);
            Clicar(Abrir(new ConfigBoleto()), "BtSalvar");   // padrão do boleto (IdCliente 0)
            int cliente = NovoCliente("MERCADO BOLETO");
            var b = NovoBoleto(cliente, "150,00");
            int id = Convert.ToInt32(b["Id"]);
            Assert.True(File.Exists(b["CaminhoTitulo"].ToString()));
            Assert.Equal(0, Status(id));

            var tela = Relatorio(id);
            Clicar(tela, "RegistrarBoletoToolStripMenuItem");
            // Registration updates the row later, so both the status and the PDF path stored by it
            // are polled.
            Assert.True(Ate(() => Status(id) == 1), Avisos());
            Assert.True(Ate(() => File.Exists(Um($"select CaminhoPdf from boletos where Id = {id}").ToString())), Avisos());

            // The slip is paid only on the server's side, by its number; the row changes only
            // after the consult below.
            Assert.True(Banco.Liquidar("sicoob", Convert.ToInt64(b["NumBoleto"])));
            Clicar(tela, "ConsultarToolStripMenuItem");
            Assert.True(Ate(() => Status(id) == 2), Avisos());

            // 2ª via: with neither the PDF nor the title file, the bank's copy is rebuilt.
            File.Delete(Um($"select CaminhoPdf from boletos where Id = {id}").ToString());
            File.Delete(b["CaminhoTitulo"].ToString());
            // The PDF and the title file are both gone, so an empty MsgErro and an existing
            // PdfBoleto show that the copy came back from the bank.
            var via = Fim(Boletos.Boletos.Consular2ViaBoleto(b["NumBoleto"].ToString(), b["CaminhoTitulo"].ToString(), Boletos.Boletos.GetConfigCendente(-1)!));
            Assert.Equal("", via.MsgErro);
            Assert.True(File.Exists(via.PdfBoleto));

            // Built without Abrir, so it is added to Abertas here to be disposed.
            var info = new InformasçoesBoleto(id);
            Abertas.Add(info);
            Assert.True(info.LstInfor.Items.Cast<ListViewItem>().Any(i => i.SubItems[1].Text == "PAGO"));
        }

        [Fact]
        public void Novo_boleto_guarda_a_negativacao_escolhida_com_protesto_em_branco()
        {
            // An empty protest field must not stop the slip from saving. The 15 negativation days
            // typed must be read back from the slip's title JSON.
            Cedente(Bancos.Sicoob_V3);
            Clicar(Abrir(new ConfigBoleto()), "BtSalvar");
            int cliente = NovoCliente("MERCADO NEGATIVA");
            var add = Abrir(new AddBoleto(cliente));
            Campo<TextBox>(add, "TxtVlBoleto").Text = "80,00";
            Campo<TextBox>(add, "TxtProtestoDias").Text = "";
            Campo<TextBox>(add, "TxtDiasNegativaçao").Text = "15";
            Clicar(add, "BtEnviar");
            Assert.True(add.Editou, Avisos());
            var caminho = Sql($"select CaminhoTitulo from boletos where IdCliente = {cliente} order by Id desc").Rows[0][0].ToString();
            // CaminhoTitulo points to the title saved as JSON, deserialised back into Titulo to
            // read the stored fields.
            var titulo = Newtonsoft.Json.JsonConvert.DeserializeObject<Titulo>(File.ReadAllText(caminho))!;
            Assert.Equal(15, titulo.DiasDeNegativacao);
        }

        [Fact]
        public void Tarefa_gera_registra_e_imprime_o_boleto_do_pedido()
        {
            // Runs the task executor with both the generate and the print actions for a client
            // that has one order. On failure r.log becomes the assertion message.
            Cedente(Bancos.Sicoob_V3);
            Clicar(Abrir(new ConfigBoleto()), "BtSalvar");
            MySql.WriteMySql("update user_boletos set NumBoleto = 700", 0);   // a number the bank stand-in has not registered
            int cliente = NovoCliente("TAREFA BOLETO");
            // An order of 70 dated now gives the task a sale to bill.
            Inserir($"insert into vendasped (IdCliente, DataVenda, VlNota) values ({cliente}, now(), 70)");
            var r = Fim(Tarefas.ExecutorTarefas.Executar(new() { IdCliente = cliente, Acoes = [Tarefas.AcaoTarefa.GerarBoleto, Tarefas.AcaoTarefa.ImprimirBoleto] }, null));
            Assert.True(r.ok, r.log);
        }

        [Fact]
        public void Contato_de_envio_cadastrado_pelo_menu_de_clientes_entra_na_lista()
        {
            // The client's row is made the only selection before the contacts menu is clicked.
            int cliente = NovoCliente("CLIENTE CONTATO");
            var clientes = Abrir(new Cliente.Clientes(new Panel()));
            var g = Campo<DataGridView>(clientes, "dataGridView1");
            Assert.True(Ate(() => Linhas(g).Any(r => Convert.ToString(r.Cells["Codigo"].Value) == cliente.ToString())), Avisos());
            g.ClearSelection();
            Linhas(g).First(r => Convert.ToString(r.Cells["Codigo"].Value) == cliente.ToString()).Selected = true;
            // Stopped for the duration of the click and restarted in the finally below, even if
            // the click throws.
            var vigia = (System.Windows.Forms.Timer)typeof(Ui).GetField("vigia", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
            vigia.Stop();   // the contacts window is filled in, not answered
            DataGridView d = null;
            using var t = new System.Windows.Forms.Timer { Interval = 50, Enabled = true };
            t.Tick += (_, _) =>
            {
                // Each tick scans the visible modal forms. Any form other than the contacts window
                // is closed, and once d has been captured the contacts window is closed too, which
                // lets the blocked click return.
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                    if (f is not Cliente.EnviosDeArquivos e || d != null) f.Close();
                    else
                    {
                        Campo<TextBox>(e, "TxtPessoa").Text = "MARIA";
                        Campo<TextBox>(e, "TxtEmail").Text = "maria@teste.com.br";
                        // BeginInvoke runs the capture and the register click after this tick
                        // returns, with the name and e-mail already typed. Setting d there makes
                        // the next tick close the window.
                        e.BeginInvoke(new Action(() => { d = Campo<DataGridView>(e, "DgvPessoas"); Clicar(e, "BtCadastrar"); }));
                    }
            };
            try { Clicar(clientes, "CadastrarContatosToolStripMenuItem"); } finally { vigia.Start(); }
            // The grid was captured from the contacts window, and its first row must hold the
            // contact just registered.
            Assert.Equal("maria@teste.com.br", d.Rows[0].Cells["Email"].Value);
        }

        [Fact]
        public void Cadastro_de_cliente_toma_com_setas_e_enter_a_cidade_da_lista()
        {
            // Six random hex characters keep the nickname unique, so the final select finds only
            // this client.
            string apelido = "PETRO " + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var clientes = Abrir(new Cliente.Clientes(new Panel()));
            var vigia = (System.Windows.Forms.Timer)typeof(Ui).GetField("vigia", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
            vigia.Stop();   // the register is filled in, not answered
            // passo counts the ticks that find the register open. The first fills it in and sends
            // the keys; the second saves and closes it.
            int passo = 0;
            using var t = new System.Windows.Forms.Timer { Interval = 100, Enabled = true };
            t.Tick += (_, _) =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                    if (f is not Cliente.Cadastro c) f.Close();
                    else if (++passo == 1)
                    {
                        // Name and nickname both get the unique text; the final select looks the
                        // client up by nickname.
                        Campo<TextBox>(c, "TxtNome").Text = Campo<TextBox>(c, "TxtApelido").Text = apelido;
                        var cidade = Campo<TextBox>(c, "TxtCidade");
                        cidade.Focus();
                        cidade.Text = "PETRO";             // the list of cities opens, its first row highlighted
                        // Down, Down, Up, Enter as the dialog's message loop gets them from the keyboard: the second row, not SALVAR.
                        foreach (var tecla in new[] { Keys.Down, Keys.Down, Keys.Up, Keys.Enter }) Ui.Tecla(cidade, tecla);
                    }
                    else if (passo == 2) c.BeginInvoke(new Action(() => { Clicar(c, "BtSalvar"); c.Close(); }));
            };
            // The click opens the register modally and returns once the timer has closed it.
            try { Clicar(clientes, "BtCadastar"); } finally { vigia.Start(); }
            var r = Sql($"select cidade, estado, cMun from clientes where apelido = '{apelido}'").Rows[0];
            // Down, Down, Up lands on the list's second row, so its city, state and city code are
            // saved rather than the first match's.
            Assert.Equal(("PETROLINA", "PE", "2611101"), ((string)r[0], (string)r[1], (string)r[2]));
        }

        [Fact]
        public void Novo_boleto_toma_com_enter_a_cidade_e_o_estado_da_lista_sem_enviar()
        {
            Cedente(Bancos.Sicoob_V3);
            Clicar(Abrir(new ConfigBoleto()), "BtSalvar");
            int cliente = NovoCliente("MERCADO CIDADE");   // in CUIABA, MT
            // New slips are started from the report's menu here, which goes through the client
            // chooser first.
            var relatorio = Abrir(new RelatoriosBoletos(new Panel()));
            var vigia = (System.Windows.Forms.Timer)typeof(Ui).GetField("vigia", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
            vigia.Stop();   // the slip is filled in, not answered
            AddBoleto add = null!;
            int passo = 0;
            using var t = new System.Windows.Forms.Timer { Interval = 100, Enabled = true };
            t.Tick += (_, _) =>
            {
                // The chooser is answered by putting the client's code in PlaceholderText and
                // pressing its continue button.
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                    if (f is LocalizarCliente l)
                    {
                        Campo<TextBox>(l, "TxtCliente").PlaceholderText = cliente.ToString();   // as choosing from its list sets it
                        Clicar(l, "BtContinar");
                    }
                    else if (f is not AddBoleto a) f.Close();
                    else if (++passo == 1)
                    {
                        // add is kept so its fields can be read after the dialog closes.
                        add = a;
                        Campo<TextBox>(a, "TxtVlBoleto").Text = "60,00";
                        var cidade = Campo<TextBox>(a, "TxtCidade");
                        cidade.Focus();
                        cidade.Text = "NITER";             // the list of cities opens, NITEROI highlighted
                        Ui.Tecla(cidade, Keys.Enter);      // as the slip's message loop gets it from the keyboard
                    }
                    else if (passo == 2) a.Close();
            };
            // The click returns only after the timer has closed both modal dialogs.
            try { Clicar(relatorio, "NovoBoletoToolStripMenuItem"); } finally { vigia.Start(); }
            // The city text, its code kept in PlaceholderText and the state combo all come from
            // the highlighted row. Editou staying false shows that Enter picked the city without
            // sending the slip.
            Assert.Equal(("NITEROI", "3303302", "RJ"), (Campo<TextBox>(add, "TxtCidade").Text, Campo<TextBox>(add, "TxtCidade").PlaceholderText, Campo<ComboBox>(add, "CbUf").Text));
            Assert.False(add.Editou);
        }

        [Fact]
        public void Boleto_registrado_sai_no_envio_programado_pelo_whatsapp()
        {
            // Messages go to a local API server; its address and key are set before anything is
            // sent.
            using var whapi = WhapiServidor.Iniciar();
            WhatsApp.WhapiApi.Endereco = whapi.Endereco;
            Config.ConfigWhatsApp.ApiKey = "chave-vendas";
            Cedente(Bancos.Sicoob_V3);
            Clicar(Abrir(new ConfigBoleto()), "BtSalvar");
            MySql.WriteMySql("delete from EnviosProgramados; update user_boletos set NumBoleto = 500", 0);   // a number the bank stand-in has not registered
            int cliente = NovoCliente("EMPORIO PROGRAMADO");
            // The client's automatic contact asks for slips at this number. The key checked at the
            // end is the number's digits with 55 in front: (65) 98888-0001 becomes 5565988880001.
            Inserir($"insert into ContatosClientesAuto(IdCliente,Contato) values({cliente},'{{\"Boleto\":true,\"WhatsApp\":\"(65) 98888-0001\"}}')");
            int id = Convert.ToInt32(NovoBoleto(cliente, "60,00")["Id"]);
            // Only registered slips are expected in the scheduled send, so the slip is registered
            // before the send runs.
            Clicar(Relatorio(id), "RegistrarBoletoToolStripMenuItem");
            Assert.True(Ate(() => Status(id) == 1), Avisos());
            Ui.Esperar(1000);   // due once the server's clock (whole seconds) passes the time the slip was saved

            // The private static sender is called through reflection; its returned Task is then
            // polled for up to 30 s.
            var envio = (Task)typeof(Principal).GetMethod("EnviarArquivoAutomatico", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null)!;
            Assert.True(Ate(() => envio.IsCompleted, 30000));
            // Single fails unless exactly one message went to that number, and its type must be
            // document.
            Assert.Equal("document", (string)whapi.MensagensDe("5565988880001").Single()["type"]);
        }

        [Fact]
        public void Boleto_sicoob_registrado_mostra_a_linha_digitavel()
        {
            Cedente(Bancos.Sicoob_V3);
            MySql.WriteMySql("update user_boletos set NumBoleto = 5000", 0);   // a number no other slip of the run registers
            Clicar(Abrir(new ConfigBoleto()), "BtSalvar");
            // A new client and a new slip of 60,00 are made on the account just saved.
            int id = Convert.ToInt32(NovoBoleto(NovoCliente("EMPORIO LINHA"), "60,00")["Id"]);
            Clicar(Relatorio(id), "RegistrarBoletoToolStripMenuItem");
            Assert.True(Ate(() => Status(id) == 1), Avisos());
            var info = new InformasçoesBoleto(id);
            Abertas.Add(info);
            // The details list shows the registered slip's typeable line with 47 characters.
            Assert.Equal(47, info.LstInfor.Items.Cast<ListViewItem>().Single(i => i.Text == "Linha digitável").SubItems[1].Text.Length);
        }

        [Fact]
        public void Boleto_bradesco_registrado_e_baixado_e_outro_cancelado()
        {
            Cedente(Bancos.Bradesco);
            Clicar(Abrir(new ConfigBoleto()), "BtSalvar");
            int cliente = NovoCliente("PADARIA BRADESCO");
            // Two slips for the same client: one goes through registration and write-off, the
            // other is cancelled without ever being registered.
            int baixar = Convert.ToInt32(NovoBoleto(cliente, "80,00")["Id"]);
            int cancelar = Convert.ToInt32(NovoBoleto(cliente, "90,00")["Id"]);

            var tela = Relatorio(baixar);
            Clicar(tela, "RegistrarBoletoToolStripMenuItem");
            Assert.True(Ate(() => Status(baixar) == 1), Avisos());
            // The write-off runs on the slip registered just above and must move its status from 1
            // to 3.
            Clicar(tela, "BaixarBoletoToolStripMenuItem");
            Assert.True(Ate(() => Status(baixar) == 3), Avisos());

            // Não registrado: cancelado só aqui.
            tela = Relatorio(cancelar);
            // The second slip was never registered, and cancelling it must give status 4.
            Clicar(tela, "CancelarBoletoToolStripMenuItem");
            Assert.True(Ate(() => Status(cancelar) == 4), Avisos());
        }

        [Fact]
        public void Emitir_boleto_das_vendas_selecionadas()
        {
            // The saved account's id is kept to check the slip's IdEmissor.
            int idCedente = Cedente(Bancos.Sicoob_V3);
            Clicar(Abrir(new ConfigBoleto()), "BtSalvar");
            int cliente = NovoCliente("ATACADO VENDAS");
            // One order of 245.50 must become one slip with the same value, linked to the order by
            // IdVenda.
            long venda = Inserir($"insert into vendasPed(IdCliente,VlNota) values({cliente},245.50)");
            var tela = Abrir(new EmitirBoleto(venda.ToString()));
            Clicar(tela, "BtEnviar");
            var b = Sql($"select * from boletos where IdCliente = {cliente}");
            Assert.Equal(1, b.Rows.Count);
            Assert.Equal(245.50m, Convert.ToDecimal(b.Rows[0]["VlBoleto"]));
            Assert.Equal(venda.ToString(), b.Rows[0]["IdVenda"].ToString());
            Assert.Equal(idCedente, Convert.ToInt32(b.Rows[0]["IdEmissor"]));
        }

        [Fact]
        public void Boleto_por_venda_leva_a_mensagem_dada_ao_proprio_boleto()
        {
            Cedente(Bancos.Sicoob_V3);
            Clicar(Abrir(new ConfigBoleto()), "BtSalvar");
            ConfigGerais.ConfigGeral.Config_Boleto.UnicoBoletoMesmoCliente = false;   // one slip per sale
            int cliente = NovoCliente("ATACADO MENSAGEM");
            long v1 = Inserir($"insert into vendasPed(IdCliente,VlNota) values({cliente},100)");
            long v2 = Inserir($"insert into vendasPed(IdCliente,VlNota) values({cliente},200)");
            var tela = Abrir(new EmitirBoleto($"{v1},{v2}"));
            // TbClientes is private. With one slip per sale it holds a row per order, and row 1 is
            // the second order.
            var clientes = (DataTable)typeof(EmitirBoleto).GetProperty("TbClientes", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(tela)!;
            string segunda = clientes.Rows[1]["IdVenda"].ToString();
            // Slip 2 is chosen in the up-down before the message is typed, so the message belongs
            // to that slip.
            Campo<NumericUpDown>(tela, "UpDownBoleto").Value = 2;
            Campo<TextBox>(tela, "TxtMsg2").Text = "ENTREGAR NA PORTARIA";
            typeof(EmitirBoleto).GetMethod("TxtMsg2_Leave", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(tela, new object[] { null, EventArgs.Empty });   // focus leaves the box
            Clicar(tela, "BtEnviar");
            var caminho = Um($"select CaminhoTitulo from boletos where IdVenda = '{segunda}'").ToString();
            var titulo = Newtonsoft.Json.JsonConvert.DeserializeObject<Titulo>(File.ReadAllText(caminho))!;
            // Contains is used because the title's Mensagem may hold other text besides the typed
            // line.
            Assert.Contains("ENTREGAR NA PORTARIA", titulo.Mensagem);
        }

        [Fact]
        public void Acertos_lista_marca_pago_media_de_precos_e_itens()
        {
            int cliente = NovoCliente("QUITANDA ACERTO");
            long prod = Inserir("insert into produtos(descricao,unidade,preco) values('TOMATE ACERTO','KG',5)");
            long ped = Inserir($"insert into vendasPed(IdCliente,VlNota,DataVenda) values({cliente},40,curdate())");
            // The first order's items total 2×5 + 6×5 = 40, matching its VlNota.
            Inserir($"insert into vendasItens(Codigo,IdProd,Quant,Preco) values({ped},{prod},2,5),({ped},{prod},6,5)");
            long ped2 = Inserir($"insert into vendasPed(IdCliente,VlNota,DataVenda) values({cliente},20,curdate())");
            // A second order with a single item, used both in the average and for paying one item
            // on its own.
            long item = Inserir($"insert into vendasItens(Codigo,IdProd,Quant,Preco) values({ped2},{prod},2,10)");

            var tela = Abrir(new Acertos.Acertos(new Panel()));
            var pedidos = Campo<Panel>(tela, "PanelControles").Controls.OfType<Acertos.Pedidos>().Single();
            var grid = Campo<DataGridView>(pedidos, "dataGridView1");
            // The order code goes into the report's filter before Pesquisar runs.
            Campo<TextBox>(tela, "TxtCodRelatorio").Text = ped.ToString();
            pedidos.Pesquisar();
            Assert.True(Ate(() => Linhas(grid).Any(r => Convert.ToInt64(r.Cells[0].Value) == ped)), Avisos());

            var media = new Acertos.MediaPreços($"{ped},{ped2}", true);
            Abertas.Add(media);
            Assert.Equal(6m, Convert.ToDecimal(media.Tabela.Rows[0]["Media"]));   // weighted: (2*5+6*5+2*10)/10, not (5+5+10)/3

            var item_ = Abrir(new Acertos.MarcarPagoIten(item.ToString(), true));
            // Pays only the item of the second order; its pg flag must become 1.
            item_.BtMarcarPago.PerformClick();
            Assert.True(item_.MarcouPago);
            Assert.Equal(1, Convert.ToInt32(Um($"select pg from vendasItens where Id = {item}")));

            // With CbQuitar checked, the whole first order is settled: VlPago becomes its VlNota
            // of 40 and none of its items is left unpaid.
            var pago = Abrir(new MarcarPago { ListPedidos = ped.ToString(), Venda = true });
            Campo<CheckBox>(pago, "CbQuitar").Checked = true;
            Clicar(pago, "BtMarcarPago");
            Assert.Equal(40m, Convert.ToDecimal(Um($"select VlPago from vendasPed where Codigo = {ped}")));
            Assert.Equal(0, Convert.ToInt32(Um($"select count(*) from vendasItens where Codigo = {ped} and not pg")));
        }

        [Fact]
        public void Pagamento_parcial_deixa_pedido_e_itens_pendentes()
        {
            int cliente = NovoCliente("QUITANDA PARCIAL");
            // A separate product and order, so nothing from other tests changes the totals.
            long prod = Inserir("insert into produtos(descricao,unidade,preco) values('ALFACE PARCIAL','MC',5)");
            long ped = Inserir($"insert into vendasPed(IdCliente,VlNota,DataVenda) values({cliente},40,curdate())");
            Inserir($"insert into vendasItens(Codigo,IdProd,Quant,Preco) values({ped},{prod},2,5),({ped},{prod},6,5)");

            var pago = Abrir(new MarcarPago { ListPedidos = ped.ToString(), Venda = true });
            Campo<CheckBox>(pago, "CbQuitar").Checked = false;                 // the rest stays pending
            Campo<TextBox>(pago, "TxtPago").Text = "10,00";
            // Pending is VlNota minus the amount typed: 40 − 10 = 30, shown as 30,00.
            Assert.Equal("30,00", Campo<TextBox>(pago, "TxtPendente").Text);
            Clicar(pago, "BtMarcarPago");
            Assert.Equal(10m, Convert.ToDecimal(Um($"select VlPago from vendasPed where Codigo = {ped}")));
            // Without CbQuitar the order keeps Pago false and none of its items is marked pg.
            Assert.False(Convert.ToBoolean(Um($"select Pago from vendasPed where Codigo = {ped}")));
            Assert.Equal(0, Convert.ToInt32(Um($"select count(*) from vendasItens where Codigo = {ped} and pg")));
        }

        [Fact]
        public void Pedidos_importam_a_planilha_do_dia_pelo_link_salvo()
        {
            int cliente = NovoCliente("LINK DO DIA");
            long prod = Inserir("insert into produtos(descricao,unidade,preco) values('RUCULA LINK','MC',3)");
            Directory.CreateDirectory(Pasta);
            string arq = Path.Combine(Pasta, "dia.xlsx");
            using (var wb = new ClosedXML.Excel.XLWorkbook())
            {
                var ws = wb.AddWorksheet("Plan1");
                // Sheet layout: row 1 holds product codes by column (C1), column A holds client
                // codes by row (A2), and their crossing C2 holds the quantity 6.
                ws.Cell(1, 3).Value = prod; ws.Cell(2, 1).Value = cliente; ws.Cell(2, 3).Value = 6;
                wb.SaveAs(arq);
            }
            // Cleared first so the check below sees only what the button produced.
            Ui.Fechados.Clear();
            Clicar(Abrir(new Exel.Importar_Exel()), "BtGoogle");                // IMPORTAR EXCEL › Google Sheets: the saved links
            Assert.Contains(Ui.Fechados, x => x.StartsWith("ListaPlanGoogleShets"));
            // Each weekday's row there gets the sheet's link, as the user pastes it.
            var lista = Abrir(new Exel.ListaPlanGoogleShets());
            // The local file path is used as each row's link.
            foreach (var r in Linhas(Campo<DataGridView>(lista, "DgvPlanilhas"))) r.Cells["Link"].Value = arq;

            ConfigGerais.ConfigGeral.ConfigPlanilha.Origem = 1;                 // the day's sheet comes from its link
            var pedidos = Campo<Panel>(Abrir(new Acertos.Acertos(new Panel())), "PanelControles").Controls.OfType<Acertos.Pedidos>().Single();
            Clicar(pedidos, "BtImportarPlanilha");
            string q = $"select i.Quant from vendasPed p join vendasItens i on i.Codigo = p.Codigo where p.IdCliente = {cliente}";
            Assert.True(Ate(() => Sql(q).Rows.Count > 0), Avisos());
            // The imported quantity is the 6 from cell C2, for the client in A2.
            Assert.Equal(6m, Convert.ToDecimal(Um(q)));
        }

        [Fact]
        public void Pedidos_importam_a_planilha_do_programa_escolhida_no_sistema()
        {
            int cliente = NovoCliente("PLANILHA PROGRAMA");
            long prod = Inserir("insert into produtos(descricao,unidade,preco) values('ALFACE PROGRAMA','UN',2)");
            // The settings screen is shown so its combo can be set, and disposed at the end of the
            // using block.
            using (var sistema = new ConfigVendaCompra())                      // Configurações › SISTEMA
            {
                sistema.Show();
                Campo<ComboBox>(sistema, "CbOrigemPlanilha").SelectedIndex = 2;  // the program's spreadsheet
            }
            ConfigGerais.ConfigGeral = new ConfigGerais();
            Assert.True(ConfigGerais.GetConfigGeral());                          // read back as at the next start
            // Today's sheet in Planilhas: product code on the first row, the client's code and quantity below.
            DateTime dia = Config.ConfvendaCompra.ProximoDiaPlanilha ? DateTime.Today.AddDays(1) : DateTime.Today;
            var (pasta, aba) = PlanilhaOnline.BancoFolha.CriarPasta("PEDIDOS " + dia.ToString("dddd", new System.Globalization.CultureInfo("pt-BR")).ToUpper() + " " + Guid.NewGuid().ToString("N")[..6]);
            try
            {
                var folha = new PlanilhaOnline.BancoFolha(aba, pasta);
                folha.Carregar();
                // Coordinates are zero-based: (0,2) product code, (1,0) client code, (1,2)
                // quantity 4, the same layout as the Excel test.
                folha.Guardar([.. new[] { (0, 2, prod.ToString()), (1, 0, cliente.ToString()), (1, 2, "4") }
                    .Select(c => new PlanilhaOnline.MudancaCelula(c.Item1, c.Item2, "", PlanilhaOnline.EstiloCelula.Padrao, c.Item3, PlanilhaOnline.EstiloCelula.Padrao))]);
                folha.Gravar();
                var pedidos = Campo<Panel>(Abrir(new Acertos.Acertos(new Panel())), "PanelControles").Controls.OfType<Acertos.Pedidos>().Single();
                Ui.Resposta = DialogResult.Yes;                                  // "Tem certeza que deseja importar a planilha de …?"
                Clicar(pedidos, "BtImportarPlanilha");
                string q = $"select i.Quant from vendasPed p join vendasItens i on i.Codigo = p.Codigo where p.IdCliente = {cliente}";
                Assert.True(Ate(() => Sql(q).Rows.Count > 0), Avisos());
                // The imported item must carry the quantity 4 written in the sheet.
                Assert.Equal(4m, Convert.ToDecimal(Um(q)));
            }
            finally
            {
                Ui.Resposta = DialogResult.Cancel;
                // The created folder is deleted even when an assertion fails.
                PlanilhaOnline.BancoFolha.ExcluirPasta(pasta);
            }
        }

        [Fact]
        public void Media_de_precos_dos_pedidos_selecionados()
        {
            int cliente = NovoCliente("SACOLAO MEDIA");
            long prod = Inserir("insert into produtos(descricao,unidade,preco) values('CEBOLA MEDIA','KG',3)");
            // Two orders of the same product: 4 at 3 and 6 at 5, each with VlNota equal to
            // quantity times price.
            var peds = new[] { (4, 3), (6, 5) }.Select(q =>
            {
                long p = Inserir($"insert into vendasPed(IdCliente,VlNota,DataVenda) values({cliente},{q.Item1 * q.Item2},curdate())");
                Inserir($"insert into vendasItens(Codigo,IdProd,Quant,Preco) values({p},{prod},{q.Item1},{q.Item2})");
                return p;
            }).ToList();
            var tela = Abrir(new Acertos.Acertos(new Panel()));
            Campo<ComboBox>(tela, "CbPeriodo").SelectedIndex = 1;   // HOJE
            var pedidos = Campo<Panel>(tela, "PanelControles").Controls.OfType<Acertos.Pedidos>().Single();
            var grid = Campo<DataGridView>(pedidos, "dataGridView1");
            // Nosso keeps only this test's two orders out of all of today's rows.
            bool Nosso(DataGridViewRow r) => peds.Contains(Convert.ToInt64(r.Cells["CodVenda"].Value));
            Assert.True(Ate(() => Linhas(grid).Count(Nosso) == 2), Avisos());
            grid.ClearSelection();
            foreach (var r in Linhas(grid).Where(Nosso)) r.Selected = true;
            var linha = Ui.NoModal<Acertos.MediaPreços>(() => Clicar(pedidos, "MediaPreçoToolStripMenuItem")).Tabela.Rows[0];
            // Columns are product, total quantity 4 + 6 = 10, weighted average (4×3 + 6×5)/10 =
            // 4.20, lowest price 3.00 and highest 5.00. Invariant culture gives the dots.
            Assert.Equal("CEBOLA MEDIA 10.00 4.20 3.00 5.00", string.Join(" ", linha.ItemArray.Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture))));
        }

        [Fact]
        public void Venda_e_compra_do_mesmo_dia_acertam_juntas()
        {
            int cliente = NovoCliente("FEIRA DUPLA");
            long forn = Inserir("insert into fornecedores(nome) values('FEIRA DUPLA')");
            // Ligar ties the client to the supplier of the same name, so their orders can pair up.
            Assert.True(VinculoCadastro.Ligar(cliente, (int)forn));
            long venda = Inserir($"insert into vendasPed(IdCliente,VlNota) values({cliente},100)");
            long compra = Inserir($"insert into comprasPed(IdForn,VlNota) values({forn},30)");
            var par = ParDoDia.Achar(true, new[] { (int)venda });
            Assert.NotNull(par);
            // Acertar settles both sides: the sale of 100 ends fully paid and the purchase of 30
            // is marked paid.
            Assert.True(par.Acertar());
            Assert.Equal(100m, Convert.ToDecimal(Um($"select VlPago from vendasPed where Codigo = {venda}")));
            Assert.Equal(1, Convert.ToInt32(Um($"select Pago from comprasPed where Codigo = {compra}")));
            // Once a sale dated 2020 is added to the list, no pair is found.
            Assert.Null(ParDoDia.Achar(true, new[] { (int)venda, (int)Inserir($"insert into vendasPed(IdCliente,VlNota,DataVenda) values({cliente},5,'2020-01-01')") }));
        }

        [Fact]
        public void Cadastros_e_relatorios_abrem_pelo_menu()
        {
            int cliente = NovoCliente("CLIENTE LISTA");
            Inserir("insert into funcionarios(nome,cel,cpf) values('FUNCIONARIO LISTA','(65)99999-0000','52998224725')");
            var clientes = Abrir(new Cliente.Clientes(new Panel()));
            Assert.True(Ate(() => Linhas(Campo<DataGridView>(clientes, "dataGridView1")).Any(r => Convert.ToString(r.Cells["Codigo"].Value) == cliente.ToString())), Avisos());

            var func = Abrir(new Func.Funcionarios(new Panel()));
            var gf = Campo<DataGridView>(func, "dataGridView1");
            // Last takes the last row in the grid with this name, in case earlier runs left rows
            // with the same name.
            var linha = Linhas(gf).Last(r => Convert.ToString(r.Cells["Nome"].Value) == "FUNCIONARIO LISTA");
            var codigo = linha.Cells["Codigo"].Value;
            // Making this row current is what the EXCLUIR item acts on; the count below must then
            // be 0.
            gf.CurrentCell = linha.Cells["Nome"];
            Campo<ContextMenuStrip>(func, "Menu").Items[1].PerformClick();   // EXCLUIR
            Assert.Equal(0, Convert.ToInt32(Um($"select count(*) from funcionarios where codigo = {codigo}")));

            // A random suffix keeps the route name unique, so the supplier can be found by it with
            // Single.
            string rota = "ROTA " + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            var rotas = Abrir(new Forn.Rotas());
            Campo<TextBox>(rotas, "TxtNome").Text = rota;
            Clicar(rotas, "BtAddProd");
            Assert.Equal(1, Convert.ToInt32(Um($"select count(*) from rotasForn where nome = '{rota}'")));
            // The new route must appear both in the table and in the cached route list.
            Assert.True(Config.ListRotasForn.Any(r => r.Nome == rota));

            using (var cad = new Forn.Cadastro())          // as Fornecedores' CADASTRAR opens it
            {
                // The route is put into the combo by hand before the form is shown.
                cad.CbRota.Items.Add(rota);
                cad.CbRota.SelectedIndex = 0;
                cad.Show();
                cad.TxtNome.Text = rota;
                Clicar(cad, "BtSalvar");
            }
            var forn = Abrir(new Forn.Funcionarios(new Panel()));
            string idForn = Convert.ToString(Linhas(Campo<DataGridView>(forn, "dataGridView1")).Single(r => Convert.ToString(r.Cells["Nome"].Value) == rota).Cells["Codigo"].Value);

            // Compras mensais opens on last month: the new supplier's row sums its orders.
            Inserir($"insert into comprasPed(IdForn,VlNota,VlDesc,VlPago,DataCompra) values({idForn},30,5,10,curdate() - interval 1 month),({idForn},20,0,0,curdate() - interval 1 month)");
            var compras = Campo<DataGridView>(Abrir(new AcertosMensais.Pedidos()), "dataGridView1");
            // The supplier's two purchases last month: 30 − 5 − 10 = 15 and 20 − 0 − 0 = 20, so
            // VlRestante is 35.
            Assert.True(Ate(() => Linhas(compras).Any(r => Convert.ToString(r.Cells["IdForn"].Value) == idForn && Convert.ToDecimal(r.Cells["VlRestante"].Value) == 35)), Avisos());

            Inserir($"insert into Promocao(IdCliente,DiasSemana) values({cliente},'seg,ter')");
            var promo = Abrir(new Promoçao.ListPromoção(new Panel()));
            // Weekdays stored as 'seg,ter' must be shown in upper case with a space: SEG, TER.
            Assert.Contains(Linhas(Campo<DataGridView>(promo, "DgvPromoçoes")), r => Convert.ToString(r.Cells["IdCliente"].Value) == cliente.ToString() && Convert.ToString(r.Cells["Periodo"].Value) == "SEG, TER");

            // Lucros of a month with only this sale: the sales cards.
            MySql.WriteMySql("delete from vendasPed where DataVenda < '2001-01-01'", 0);
            // Older sales were deleted first, so January 2000 holds only this order.
            Inserir($"insert into vendasPed(IdCliente,VlNota,VlDesc,VlPago,DataVenda) values({cliente},50,5,20,'2000-01-03')");
            var mes = Abrir(new Acertos.RelatoriosMensais());
            Campo<DateTimePicker>(mes, "DataInicio").Value = new DateTime(2000, 1, 1);
            Campo<DateTimePicker>(mes, "DataFinal").Value = new DateTime(2000, 1, 31);
            var cards = Campo<Dictionary<string, TextBox>>(mes, "Cards");
            Assert.True(Ate(() => cards["VB"].Text == "50,00   (1 ped.)"), Avisos());
            // Net is 50 − 5 = 45 and remaining is 45 − 20 = 25.
            Assert.Equal(("45,00", "25,00"), (cards["VL"].Text, cards["VR"].Text));
        }

        [Fact]
        public void Pix_da_assinatura_fica_pendente_enquanto_nao_pago()
        {
            var pix = Abrir(new PagamentoPix());
            Clicar(pix, "BtGerarQrCodigo");
            Assert.True(Ate(() => Campo<PictureBox>(pix, "ImageQrCode").Image != null && Campo<string>(pix, "IdPix").Length > 0), Avisos());
            // ServidorCalteNia.StatusPix answers pending unless PixPagos holds the id. This test
            // adds none, so the payment is still not concluded after the wait.
            Ui.Esperar(4500);
            Assert.False(pix.PagamentoConcluido);
        }

        // ---------- rules ----------

        [Fact]
        public void Linha_digitavel_do_banco_vira_o_codigo_de_barras_e_o_pdf_a_mostra()
        {
            // An account built in memory and pointed at the local server, never saved to the
            // database.
            var c = new ConfigCedenteBoleto();
            c.Cedente.CodigoCedente = "98765";
            c.Webservice.Ambiente = Banco.Sicoob;
            c.CedenteWebservice.ClientID = "x";
            c.Webservice.PathArquivoIni = Pasta;
            var t = new Titulo { NumeroDocumento = "4242", SeuNumero = "VE04242", ValorDocumento = 1234.56m, Vencimento = new DateTime(2026, 3, 10), DataDocumento = DateTime.Today };
            t.Pagador.Nome = "CLIENTE PDF";
            // The title is registered directly with no screen involved; an empty MsgErro means
            // success.
            var r = Fim(Boletos.Boletos.RegistrarBoleto(t, c, ""));
            Assert.Equal("", r.MsgErro);
            // A barcode has 44 digits and must equal the typeable line converted back.
            Assert.Equal(44, r.CodigoBarras.Length);
            Assert.Equal(r.CodigoBarras, Boletos.Boletos.ConverterLinhaDigitavelEmCodigoBarras(r.LinhaDigitavel));
            // 1234.56 in cents, padded to ten digits, occupies positions 9 to 18: 0000123456.
            Assert.Equal("0000123456", r.CodigoBarras.Substring(9, 10));            // valor
            // Input of the wrong length gives an empty string rather than an exception.
            Assert.Equal("", Boletos.Boletos.ConverterLinhaDigitavelEmCodigoBarras("123"));
            // PdfPig reads the PDF's text to check that the payer's name and the start of the
            // typeable line are printed.
            using var pdf = UglyToad.PdfPig.PdfDocument.Open(r.PdfBoleto);
            string texto = string.Concat(pdf.GetPages().Select(p => p.Text));
            Assert.True(texto.Contains("CLIENTE PDF"));
            Assert.True(texto.Contains(r.LinhaDigitavel.Substring(0, 5)));
        }

        [Fact]
        public void Juros_e_multa_seguem_o_codigo_e_comecam_depois_do_vencimento()
        {
            // A fine of 2 % on 1000 with a fine date before the due date, and interest of 3 % a
            // month.
            var t = new Titulo { ValorDocumento = 1000m, Vencimento = new DateTime(2026, 5, 10), PercentualMulta = 2m, ValorMoraJuros = 3m, CodigoMoraJuros = ACBrLib.Boleto.CodigoJuros.Taxa_Mensal, DataMulta = new DateTime(2026, 5, 1) };
            JurosMulta.Normalizar(t);
            Assert.Equal(ACBrLib.Boleto.ACBrCodigoMulta.Percentual, t.CodigoMulta);
            // Normalizar moves both dates to the day after the due date: 10 May becomes 11 May,
            // even though 1 May was given for the fine.
            Assert.Equal(new DateTime(2026, 5, 11), t.DataMulta);
            Assert.Equal(new DateTime(2026, 5, 11), t.DataMoraJuros);
            Assert.Equal(20m, JurosMulta.ValorMulta(t));
            // Monthly rate: 1000 × 3 % = 30 a month, divided by 30 = 1 a day.
            Assert.Equal(1m, JurosMulta.JurosPorDia(t));
            t.CodigoMoraJuros = ACBrLib.Boleto.CodigoJuros.Valor_Mes; t.ValorMoraJuros = 45m;
            // Valor_Mes of 45 a month divided by 30 = 1.5 a day.
            Assert.Equal(1.5m, JurosMulta.JurosPorDia(t));
            t.MultaValorFixo = true;
            // With MultaValorFixo the 2 is an amount, not a percentage of the 1000.
            Assert.Equal(2m, JurosMulta.ValorMulta(t));
            var sem = new Titulo { ValorDocumento = 10m, ValorMoraJuros = 5m, CodigoMoraJuros = ACBrLib.Boleto.CodigoJuros.Isento };
            // Isento clears the interest value, and no fine date is set.
            JurosMulta.Normalizar(sem);
            Assert.Equal(0m, sem.ValorMoraJuros);
            Assert.Null(sem.DataMulta);
        }

        [Fact]
        public void Banco_sem_suporte_recusa_o_boleto()
        {
            var c = new ConfigCedenteBoleto();
            c.Cedente.Banco = Bancos.Cora_V2;
            // A bank without support gets the refusal message in MsgErro instead of an exception.
            Assert.Equal("Banco não suportado.", Fim(Boletos.Boletos.RegistrarBoleto(new Titulo(), c, "")).MsgErro);
        }
    }
}
