/*
 * Tests the WhatsApp order robot (RodadaGestor) by opening ChatWhatsApp in a panel as the main
 * window does, and by reaching its private methods and fields through reflection. Each test
 * instance starts its own WhapiServidor, points WhapiApi at it, uses a fresh temporary config
 * folder and clears the "Vendas" account folder. The database is prepared only once per process,
 * guarded by a static flag. Messages the robot sends are read back from the server, and waits go
 * through Ate so the UI message loop keeps running while tasks finish.
 */
using System.Reflection;
using BrinoNor.Conf;
using BrinoNor.FenbeRo;
using BrinoNor.Stubs;
using BrinoNor.WhatsApp;
using ClosedXML.Excel;

namespace BrinoNor.Tests
{
    /// <summary>The WhatsApp order robot, driven as the chat screen drives it, against the Whapi stand-in and MariaDB.</summary>
    public class RodadaTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own server, so the messages it records belong to that test only.
        /// </summary>
        private readonly WhapiServidor whapi = WhapiServidor.Iniciar();
        /// <summary>
        /// Static, so the database setup and schema update run for the first test only.
        /// </summary>
        private static bool banco;

        public RodadaTests()
        {
            // Every send and read of the robot goes to this test's server.
            WhapiApi.Endereco = whapi.Endereco;
            Global.DiretorioConfigInterno = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rodada-" + Guid.NewGuid().ToString("N"))).FullName;
            Config.ConfigWhatsApp.ApiKey = "chave-vendas";
            Config.ConfigWhatsApp.ApiKeyCompra = "chave-compras";
            // Deleting the account folder starts each test with no saved robot settings or day
            // state. A missing folder is fine.
            try { Directory.Delete(CacheWhatsApp.PastaConta("Vendas"), true); } catch (DirectoryNotFoundException) { }
            if (banco) return;
            InicioTests.Banco();
            AtualizarBanco.Rodar();
            banco = true;
        }

        public void Dispose()
        {
            whapi.Dispose();
            // the robot's settings (Auto, marks, passwords) stay with these tests
            try { Directory.Delete(CacheWhatsApp.PastaConta("Vendas"), true); } catch (IOException) { }
        }

        /// <summary>A client who bought 3 days ago (so the round lists him), with a WhatsApp number.</summary>
        private static (int Codigo, string Apelido, string Numero) Cliente(string apelido)
        {
            // Inserts a client and gets back its new code. The apelido is also used as the nome.
            int cod = (int)MySql.WriteMySqlGetId($"insert into clientes (nome, apelido) values ('{apelido}', '{apelido}')", 0);
            // the number follows the client's code, so no two clients of a run share a phone
            string fim = (1000 + cod % 9000).ToString();
            string numero = "55669999" + "9" + fim;
            MySql.WriteMySql($"update clientes set cel = '(66) 99999-{fim}' where codigo = {cod}", 0);
            // A sale dated three days back and not cancelled is what makes the round list this
            // client.
            MySql.WriteMySql($"insert into vendasPed (IdCliente, DataVenda, DataVenc, Cancelado) values ({cod}, '{DateTime.Today.AddDays(-3):yyyy-MM-dd}', '{DateTime.Today.AddDays(-3):yyyy-MM-dd}', 0)", 0);
            return (cod, apelido, numero);
        }

        /// <summary>The WhatsApp tab as Principal embeds it once the access check has passed.</summary>
        private static ChatWhatsApp AbrirConversa(Panel aba)
        {
            var tela = new ChatWhatsApp();
            aba.Controls.Add(tela);
            tela.Show();
            // Iniciar is the private start-up that would otherwise run after the access check, so
            // it is invoked directly here.
            typeof(ChatWhatsApp).GetMethod("Iniciar", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(tela, null);
            return tela;
        }

        /// <summary>
        /// ObterRodada hands out the screen's robot, so tests act on the same RodadaGestor the
        /// screen uses.
        /// </summary>
        private static RodadaGestor Robo(ChatWhatsApp tela) =>
            (RodadaGestor)typeof(ChatWhatsApp).GetMethod("ObterRodada", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(tela, null);

        /// <summary>
        /// Reads a private instance field by name, and throws if there is no such field.
        /// </summary>
        private static T Campo<T>(object o, string nome) =>
            (T)o.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(o);

        /// <summary>
        /// Polls every 50 ms while pumping the UI, and stops when the condition holds or the time
        /// runs out. It does not throw on timeout, so the assertions that follow report the
        /// failure.
        /// </summary>
        private static void Ate(Func<bool> pronto, int ms = 15000)
        {
            var fim = DateTime.Now.AddMilliseconds(ms);
            while (!pronto() && DateTime.Now < fim) Ui.Esperar(50);
        }

        /// <summary>Waits for the robot's task while the screen's message loop runs (its sends go through the UI thread).</summary>
        private static T Fim<T>(Task<T> t) { Ate(() => t.IsCompleted, 60000); return t.GetAwaiter().GetResult(); }
        /// <summary>
        /// Waits up to a minute. GetResult rethrows the task's own exception instead of an
        /// AggregateException.
        /// </summary>
        private static void Fim(Task t) { Ate(() => t.IsCompleted, 60000); t.GetAwaiter().GetResult(); }

        [Fact]
        public void Botao_Pedidos_da_conversa_abre_a_rodada_com_os_clientes()
        {
            Ui.FecharDialogos();
            var cli = Cliente("RODADA JANELA " + Guid.NewGuid().ToString("N").Substring(0, 4).ToUpper());
            using var aba = new Panel { Size = new Size(1200, 800) };
            using var tela = AbrirConversa(aba);
            // Clicking the Pedidos button must create the round window and store it in JanelaRod.
            Campo<Button>(tela, "BtRodada").PerformClick();
            var janela = Campo<JanelaRodada>(tela, "JanelaRod");
            Assert.NotNull(janela);
            Assert.True(janela.Visible);
            var grade = Campo<DataGridView>(janela, "grade");
            // The client list loads asynchronously. Rows carry the client code in Tag, and column
            // 1 holds the apelido.
            Ate(() => grade.Rows.Cast<DataGridViewRow>().Any(r => Equals(r.Tag, cli.Codigo)));
            var linha = grade.Rows.Cast<DataGridViewRow>().Single(r => Equals(r.Tag, cli.Codigo));
            Assert.Equal(cli.Apelido, linha.Cells[1].Value);
            janela.Close();
        }

        [Fact]
        public void Pedido_de_texto_do_cliente_entra_na_planilha_do_dia()
        {
            var cli = Cliente("RODADA TEXTO " + Guid.NewGuid().ToString("N").Substring(0, 4).ToUpper());
            var prod = MySql.ReadMySql("select codigo from produtos where descricao = 'COENTRO' limit 1", 0);
            // Uses the existing COENTRO product, or inserts one, so that its code can head a
            // column of the sheet.
            int coentro = prod.Rows.Count > 0 ? Convert.ToInt32(prod.Rows[0][0])
                : (int)MySql.WriteMySqlGetId("insert into produtos (descricao, unidade, preco) values ('COENTRO', 'MC', 2)", 0);
            // the day's sheet: products across row 1, the client's line below
            var (vertical, pasta) = (Config.ConfvendaCompra.PlanOrientacaoVertical, Config.ConfigSistema.CaminhoPlanilhas);
            // These settings are global. They are saved above and restored in the finally block,
            // so other tests see the originals.
            Config.ConfvendaCompra.PlanOrientacaoVertical = true;
            Config.ConfigSistema.CaminhoPlanilhas = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rodada-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                // The robot writes to the sheet at this path for the order date, so the file must
                // be created exactly here.
                string planilha = PedidoServico.CaminhoPlanilhaDoDia(PedidoServico.DataDoPedido());
                using (var wb = new XLWorkbook())
                {
                    var ws = wb.AddWorksheet("Pedidos");
                    // Row 1 holds the headers, and column 3 is headed by the product code. The
                    // client's line is row 2.
                    ws.Cell(1, 1).Value = "Cód"; ws.Cell(1, 2).Value = "Cliente"; ws.Cell(1, 3).Value = coentro;
                    ws.Cell(2, 1).Value = cli.Codigo; ws.Cell(2, 2).Value = cli.Apelido;
                    wb.SaveAs(planilha);
                }

                using var aba = new Panel { Size = new Size(1200, 800) };
                using var tela = AbrirConversa(aba);
                var g = Robo(tela);
                // The client's phone is given as its last eight digits plus the full number.
                var c = new ClienteRodada(cli.Codigo, cli.Apelido, "", new List<string> { cli.Numero.Substring(cli.Numero.Length - 8) }, cli.Numero, 1, 1);
                // Marks the client as asked a minute ago, so the incoming message counts as an
                // answer to the round.
                var it = g.Dia.Itens[cli.Codigo] = new RodadaItem { PediuEm = RodadaGestor.Agora() - 60 };
                var msg = new Mensagens { Id = "m1", ChatId = cli.Numero + "@s.whatsapp.net", Mensagem = "2 coentro", Timestamp = RodadaGestor.Agora() };
                // what the AI answers for "2 coentro" (the Gemini stand-in has no model), read by the robot's own reader
                var entendido = typeof(RodadaGestor).GetMethod("LerEntendimento", BindingFlags.NonPublic | BindingFlags.Static)!
                    .Invoke(null, new object[] { "{\"tipo\": \"PEDIDO\", \"ajustes\": [{\"acao\": \"add\", \"texto\": \"2 coentro\"}]}" });
                // Agir gets the parsed answer together with the message list, its timestamp and
                // its text, and returns a Task.
                Fim((Task)typeof(RodadaGestor).GetMethod("Agir", BindingFlags.NonPublic | BindingFlags.Instance)!
                    .Invoke(g, new object[] { c, it, entendido, new List<Mensagens> { msg }, msg.Timestamp, msg.Mensagem }));

                // When the assertion fails, the item's UltimaAcao is shown as the message.
                Assert.True(it.Resposta == "ENTROU", it.UltimaAcao);
                Assert.True(it.LancouEm > 0);
                using (var wb = new XLWorkbook(planilha))
                    Assert.Equal(2, wb.Worksheet("Pedidos").Cell(2, 3).GetDouble());
                Ate(() => whapi.MensagensDe(cli.Numero).Count > 0);
                Assert.StartsWith("Obrigado! Pedido anotado", (string)whapi.MensagensDe(cli.Numero)[0]["text"]["body"]);
            }
            finally { (Config.ConfvendaCompra.PlanOrientacaoVertical, Config.ConfigSistema.CaminhoPlanilhas) = (vertical, pasta); }
        }

        [Fact]
        public void Agenda_de_20_segundos_pede_aos_marcados_na_hora_de_pedir()
        {
            var marcado = Cliente("RODADA MARCADO " + Guid.NewGuid().ToString("N").Substring(0, 4).ToUpper());
            var outro = Cliente("RODADA OUTRO " + Guid.NewGuid().ToString("N").Substring(0, 4).ToUpper());
            using var aba = new Panel { Size = new Size(1200, 800) };
            using var tela = AbrirConversa(aba);
            var g = Robo(tela);
            // An ask time one minute in the past puts the robot inside its ask window. A negative
            // value just after midnight is clamped to zero.
            var agora = DateTime.Now.TimeOfDay - TimeSpan.FromMinutes(1);
            g.Config.Auto = true;
            g.Config.HoraPedir = (agora < TimeSpan.Zero ? TimeSpan.Zero : agora).ToString(@"hh\:mm");
            // Only the marked client is asked, so the other client must receive nothing.
            g.GuardarMarcados(new HashSet<int> { marcado.Codigo });

            g.TickRodada();   // what the chat's 20-second timer calls
            Ate(() => g.Dia.PedirFeito && whapi.MensagensDe(marcado.Numero).Count > 0);

            Assert.Contains("Pode me mandar o pedido de hoje?", (string)whapi.MensagensDe(marcado.Numero).Single()["text"]["body"]);
            Assert.Empty(whapi.MensagensDe(outro.Numero));
            // the day is saved: a robot started again for the account knows who was asked
            var deNovo = new RodadaGestor((IRodadaHost)tela, ((IRodadaHost)tela).Cache.Conta);
            Assert.True(deNovo.Dia.PedirFeito);
            Assert.True(deNovo.Dia.Itens[marcado.Codigo].PediuEm > 0);
            Assert.Equal(1, g.Resumo().perguntados);
        }

        [Fact]
        public void Agenda_so_pede_na_janela_e_so_cobra_quem_nao_mandou()
        {
            var a = Cliente("RODADA JANELA A " + Guid.NewGuid().ToString("N").Substring(0, 4).ToUpper());
            var b = Cliente("RODADA JANELA B " + Guid.NewGuid().ToString("N").Substring(0, 4).ToUpper());
            using var aba = new Panel { Size = new Size(1200, 800) };
            using var tela = AbrirConversa(aba);
            var g = Robo(tela);
            // the ask time was more than three hours ago: nothing goes out late
            g.Config.Auto = true;
            // Duration keeps the time positive. Before 04:00 the subtraction would wrap, so the
            // next line sets a time later in the same day instead.
            g.Config.HoraPedir = (DateTime.Now.TimeOfDay - TimeSpan.FromHours(4)).Duration().ToString(@"hh\:mm");
            if (DateTime.Now.TimeOfDay < TimeSpan.FromHours(4)) g.Config.HoraPedir = "23:59";
            g.GuardarMarcados(new HashSet<int> { a.Codigo, b.Codigo });
            // A single tick outside the window must send nothing and leave the day open.
            Fim(g.Tick());
            Assert.False(g.Dia.PedirFeito);
            Assert.Empty(whapi.MensagensDe(a.Numero));

            // chase: only who was asked long enough ago, has not answered and was not chased yet
            Fim(g.CarregarClientes(false));
            // a was asked an hour ago and has not answered.
            g.Dia.Itens[a.Codigo] = new RodadaItem { PediuEm = RodadaGestor.Agora() - 3600 };
            // b was asked at the same time but has answered, so b is never chased.
            g.Dia.Itens[b.Codigo] = new RodadaItem { PediuEm = RodadaGestor.Agora() - 3600, Resposta = "PEDIDO" };
            // Sixty minutes since the ask is at least 30, so a is due. With 90 as the first
            // argument, nobody is due yet.
            Assert.Equal(new[] { a.Codigo }, g.ParaCobrar(30, 1).Select(c => c.Codigo));
            Assert.Empty(g.ParaCobrar(90, 1));
            // Cobrar returns the number of clients it sent a chase to.
            Assert.Equal(1, Fim(g.Cobrar(g.ParaCobrar(30, 1))));
            Assert.Empty(g.ParaCobrar(30, 1));
            // After one chase, a is due again only when the second argument allows a second chase.
            Assert.Equal(new[] { a.Codigo }, g.ParaCobrar(30, 2).Select(c => c.Codigo));
            // Entries separated by ';' are parsed, the unreadable "xx" is dropped, and the times
            // come back sorted.
            Assert.Equal(new[] { TimeSpan.Parse("13:30"), TimeSpan.Parse("14:15") }, RodadaGestor.HorasDe("14:15; 13:30; xx"));
        }

        [Fact]
        public void Respostas_curtas_viram_somar_substituir_ou_desistir()
        {
            // The codes: 0 means add to the order, 1 means replace it, -2 means leave it as it is,
            // and -1 means not understood.
            Assert.Equal(0, RodadaGestor.EntenderSoma("pode somar"));
            Assert.Equal(1, RodadaGestor.EntenderSoma("substitui o outro"));
            Assert.Equal(-2, RodadaGestor.EntenderSoma("não, deixa como está"));
            Assert.Equal(-1, RodadaGestor.EntenderSoma("hã?"));
            Assert.True(RodadaGestor.Desistiu("pode cancelar o pedido"));
            // A negated cancel must not count as giving up.
            Assert.False(RodadaGestor.Desistiu("não precisa cancelar"));
            var o = RodadaGestor.OpcoesDoTexto("acrescenta e manda em pdf");
            Assert.True(o.Acrescentar && o.Pdf && !o.Substituir);
        }

        [Fact]
        public void Pin_e_senha_do_robo_ficam_so_em_hash_e_conferem_ao_fechar()
        {
            using var aba = new Panel { Size = new Size(1200, 800) };
            using var tela = AbrirConversa(aba);
            var g = Robo(tela);
            // ErroPin returns an empty string only for an accepted PIN. Both of these are
            // rejected.
            Assert.NotEqual("", RodadaGestor.ErroPin("1234"));
            Assert.NotEqual("", RodadaGestor.ErroPin("12a4"));
            Assert.Equal("", g.DefinirPin("2580"));
            Assert.NotEqual("", g.DefinirSenhaRobo("curta"));
            Assert.Equal("", g.DefinirSenhaRobo("segredo-do-robo"));
            g.SalvarConfig();
            // The settings file of the tab's own account.
            string arquivo = File.ReadAllText(Path.Combine(CacheWhatsApp.PastaConta(((IRodadaHost)tela).Cache.Conta), "rodada_config.json"));
            Assert.DoesNotContain("2580", arquivo);
            Assert.DoesNotContain("segredo-do-robo", arquivo);
            // what Principal asks when the program closes
            var (temSenha, confere) = RodadaGestor.SenhaRoboDoArquivo(((IRodadaHost)tela).Cache.Conta);
            Assert.True(temSenha);
            Assert.True(confere("segredo-do-robo"));
            Assert.False(confere("segredo-errado"));
        }

        [Fact]
        public void Entrega_escrita_dia_e_mes_vale_a_data_escrita()
        {
            // "dia 20/06" is one date, not the next 20th plus 20/06
            Assert.Equal(new DateTime(2026, 6, 20), LeitorMidia.DiaNoTexto("manda pra entrega dia 20/06", new DateTime(2026, 3, 2)));
        }

        [Fact]
        public void Oferta_com_preco_acima_de_mil_vai_com_o_preco_escrito()
        {
            // the Gemini stand-in understands nothing, so the offer goes out in the robot's own words
            using var gemini = new GeminiServidor();
            // The offer is read through this test's GeminiServidor, with a key file present so the
            // request is made.
            Transcricao.EnderecoGemini = gemini.Endereco;
            Directory.CreateDirectory(Path.GetDirectoryName(Transcricao.ArquivoChave)!);
            File.WriteAllText(Transcricao.ArquivoChave, "AIzaSyTeste0123456789abcdefghijklmnopq");
            var lida = (Task<(bool Todos, List<string> Clientes, string Msg, string Produto)>)typeof(RodadaGestor)
                .GetMethod("LerOferta", BindingFlags.NonPublic | BindingFlags.Static)!
                .Invoke(null, new object[] { "oferece o palete de tomate por r$ 1.250,00", false, null });
            // The price is kept as written, with its thousands separator, and is not read as a
            // smaller number.
            Assert.Contains("R$ 1.250,00", Fim(lida).Msg);
        }

        [Fact]
        public void Oferta_pronta_vai_aos_clientes_quando_o_responsavel_responde_ENVIAR()
        {
            var cli = Cliente("RODADA OFERTA " + Guid.NewGuid().ToString("N").Substring(0, 4).ToUpper());
            using var aba = new Panel { Size = new Size(1200, 800) };
            using var tela = AbrirConversa(aba);
            var g = Robo(tela);
            // the offer as the robot keeps it when it asks "Responda ENVIAR para mandar ou CANCELAR."
            g.Dia.Ofertas.Add(new OfertaPendente { Id = 1, Mensagem = "Coentro fresco hoje", Clientes = { cli.Codigo }, Apelidos = { cli.Apelido }, Celulares = { cli.Numero.Substring(2) } });
            // ENVIAR counts only when it comes from the server's own number. ResponderOferta then
            // returns true and sends the offer.
            Assert.True((bool)typeof(RodadaGestor).GetMethod("ResponderOferta", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(g, new object[] { whapi.Numero + "@s.whatsapp.net", "ENVIAR" }));
            Ate(() => whapi.MensagensDe(cli.Numero).Count > 0);
            // Each client gets the offer text unchanged, in a single message.
            Assert.Equal("Coentro fresco hoje", (string)whapi.MensagensDe(cli.Numero).Single()["text"]["body"]);
        }
    }
}
