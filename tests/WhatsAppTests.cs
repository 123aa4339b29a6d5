/*
 * Drives the WhatsApp area end to end: sends through a local Whapi server, reads and writes the
 * MariaDB database, and runs the WinForms screens without a user. xUnit builds a new instance for
 * each [Fact], so the server field and the constructor run before every test and Dispose runs
 * after it. Screen tests open the tab through AbrirAba, which installs the queue-based Laco
 * context; the screens' awaits then resume only when Ate pumps that queue. Campo, Controles,
 * Clicar and MenuDoBalao reach private fields and simulate mouse input, while Ui's watcher or
 * NaJanela answers any modal dialog.
 */
using System.Net.Http;
using System.Reflection;
using BrinoNor.Conf;
using BrinoNor.Stubs;
using BrinoNor.WhatsApp;

namespace BrinoNor.Tests
{
    /// <summary>The WhatsApp area against the local Whapi stand-in (WhapiApi.Endereco points at it).</summary>
    public class WhatsAppTests : IDisposable
    {
        /// <summary>
        /// Built by the field initializer before the constructor body runs, so every test gets its
        /// own server and message log; the constructor then copies its address into the static
        /// WhapiApi.Endereco.
        /// </summary>
        private readonly WhapiServidor whapi = WhapiServidor.Iniciar();
        // the tests below run the screens' awaits on Laco; the classes after them get the thread's own context back
        private readonly SynchronizationContext contexto = SynchronizationContext.Current;

        /// <summary>
        /// The order matters: the database is prepared and updated before anything reads it, and
        /// the static gateway address and keys are set before any screen or WhapiApi is created,
        /// because they read these statics when they run.
        /// </summary>
        public WhatsAppTests()
        {
            // the chat screen reads the scheduled sends from the MariaDB of the build
            InicioTests.Banco();
            AtualizarBanco.Rodar();
            // Endereco is static and one test points it at an unreachable address, so it has to be
            // set again here before every test.
            WhapiApi.Endereco = whapi.Endereco;
            // These two keys go to the two accounts; WhapiApi objects built by hand in the tests
            // pass "chave-vendas", so they talk to the same account as the program's Vendas sends.
            Config.ConfigWhatsApp.ApiKey = "chave-vendas";
            Config.ConfigWhatsApp.ApiKeyCompra = "chave-compras";
            // each test starts the Vendas account with no cached conversations
            try { Directory.Delete(CacheWhatsApp.PastaConta("Vendas"), true); } catch (DirectoryNotFoundException) { }
        }

        /// <summary>
        /// Stopping the server ends its listener. Putting the old context back matters because
        /// AbrirAba and NaJanela set Laco as current: if it stayed, continuations from later
        /// classes on this thread would sit in a queue that nothing drains.
        /// </summary>
        public void Dispose() { whapi.Dispose(); SynchronizationContext.SetSynchronizationContext(contexto); }

        /// <summary>Runs the message loop (the screens' awaits continue on it) until the condition holds.</summary>
        private static void Ate(Func<bool> condicao, int ms = 20000)
        {
            // The deadline is computed once. When it passes, the loop just ends without throwing,
            // and the assertion that follows reports the failure. With the default 20000 ms and 20
            // ms sleeps, that is at most about 1000 rounds.
            var fim = DateTime.Now.AddMilliseconds(ms);
            // Each round first lets WinForms handle its pending messages, then runs the awaits
            // queued on Laco, then sleeps briefly, so a check that a screen updated asynchronously
            // can become true between rounds.
            while (!condicao() && DateTime.Now < fim) { Application.DoEvents(); Laco.Rodar(); Thread.Sleep(20); }
        }

        /// <summary>
        /// This is static, so all tests and NaJanela's timer share one queue; continuations one
        /// test leaves behind run the next time any test calls Ate.
        /// </summary>
        private static readonly NestaThread Laco = new();

        /// <summary>Continuations posted to it run when the test loop calls Rodar, on the test's thread.</summary>
        private sealed class NestaThread : SynchronizationContext
        {
            /// <summary>
            /// A concurrent queue is used because Post is called from whatever thread finishes an
            /// awaited task, while Rodar drains it on the test thread. Send is not overridden, so
            /// the base class runs those callbacks inline on the caller's thread.
            /// </summary>
            private readonly System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback, object)> fila = new();
            public override void Post(SendOrPostCallback d, object state) => fila.Enqueue((d, state));
            /// <summary>
            /// The loop repeats until the queue is empty, including items that the callbacks
            /// themselves enqueue, so one call can run a whole chain of awaits.
            /// </summary>
            public void Rodar() { while (fila.TryDequeue(out var x)) x.Item1(x.Item2); }
        }

        /// <summary>
        /// Exercises the one-off send helpers without any screen: a text, then a PDF, then a PNG,
        /// all to the same number written in two formats.
        /// </summary>
        [Fact]
        public async Task Envios_avulsos_de_texto_pdf_e_imagem_chegam_ao_gateway()
        {
            Assert.Equal("", await WatsApp.SendMensage("Boleto vence amanhã", "(66) 99999-0001", 1, true));
            var pdf = Path.Combine(Path.GetTempPath(), "danfe-teste.pdf");
            // These few bytes are enough, because the test later compares the downloaded document
            // with this exact file content.
            File.WriteAllBytes(pdf, new byte[] { 0x25, 0x50, 0x44, 0x46, 1, 2, 3 });
            Assert.True(await WatsApp.SendPdfMensage("Sua nota", "66 99999-0001", pdf, true, false, false));
            var png = Path.Combine(Path.GetTempPath(), "foto-teste.png");
            using (var bmp = new Bitmap(4, 4)) bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            // The same method sends the PNG with an empty caption. The server records it as
            // "image", not "document", so the message kind follows the file.
            Assert.True(await WatsApp.SendPdfMensage("", "66 99999-0001", png, false, false, false));

            // Both "(66) 99999-0001" and "66 99999-0001" end up under 5566999990001. The send path
            // therefore keeps only the digits and adds the 55 prefix, and the server returns the
            // messages in the order they were sent.
            var msgs = whapi.MensagensDe("5566999990001");
            Assert.Equal(new[] { "text", "document", "image" }, msgs.Select(m => (string)m["type"]));
            Assert.Equal("Boleto vence amanhã", (string)msgs[0]["text"]["body"]);
            Assert.Equal("danfe-teste.pdf", (string)msgs[1]["document"]["filename"]);
            // the document can be downloaded back, byte for byte
            var (dados, mime) = await new WhapiApi("chave-vendas").BaixarMidia((string)msgs[1]["document"]["id"]);
            // The id from the recorded document message is downloaded back through the same key,
            // and both the bytes and the MIME type must match what was sent.
            Assert.Equal(File.ReadAllBytes(pdf), dados);
            Assert.Equal("application/pdf", mime);
        }

        [Fact]
        public async Task Envio_avulso_recusa_numero_curto_e_gateway_fora_do_ar()
        {
            // "9999-0001" is refused with "Numero errado" before any request is made.
            Assert.Equal("Numero errado", await WatsApp.SendMensage("oi", "9999-0001", 1, true));
            // No gateway answers at this address, so the request itself fails. The constructor
            // restores the address for the next test.
            WhapiApi.Endereco = "http://127.0.0.1:1/";
            Assert.Equal("Erro na requisição", await WatsApp.SendMensage("oi", "66 99999-0001", 1, true));
            // Neither refused attempt reached the server, so nothing is logged for the number.
            Assert.Empty(whapi.MensagensDe("5566999990001"));
        }

        [Fact]
        public async Task Chave_vazia_vira_aviso_de_chave_invalida()
        {
            // Saude is awaited inside ThrowsAsync, so the exception has to come out of the task;
            // the message prefix is what the user is shown.
            var erro = await Assert.ThrowsAsync<WhapiException>(() => new WhapiApi("").Saude());
            Assert.StartsWith("Chave do Whapi inválida", erro.Message);
        }

        [Fact]
        public void Fila_global_envia_e_mostra_o_enviado_na_conversa()
        {
            // Queues a text through the global outbox with no screen open. The Ate loop is needed
            // because the send completes asynchronously and Recentes(true) lists the text only
            // once it has gone through.
            SaidaGlobal.EnfileirarTexto("Pedido separado", "66 99999-0003", true);
            Ate(() => SaidaGlobal.Recentes(true).Any(f => f.Texto == "Pedido separado"));
            Assert.Equal("Pedido separado", (string)whapi.MensagensDe("5566999990003").Single()["text"]["body"]);
            var conversa = new Conversas { Id = "5566999990003@s.whatsapp.net", Numero = "5566999990003" };
            // ParaExibicao turns an outbox entry into a chat bubble for a given conversation. The
            // bubble gets an "enviado-" id, the conversation's chat id and the text type, so it
            // can be shown before the gateway's copy is read back.
            var balao = SaidaGlobal.Recentes(true).Single(f => f.Texto == "Pedido separado").ParaExibicao(conversa);
            Assert.StartsWith("enviado-", balao.Id);
            Assert.Equal(conversa.Id, balao.ChatId);
            Assert.Equal(TipoMensagem.Texto, balao.Tipo);
        }

        [Fact]
        public void Encaminhar_para_um_numero_digitado()
        {
            // Receber returns the raw message the server stored, and LerMensagem turns it into the
            // Mensagens that the forward screen expects.
            var original = whapi.Receber("5566999990004", "Padaria Sol", "2 cx tomate");
            var m = WhapiApi.LerMensagem(original);
            // The screen gets no conversations, so the only destination it can get is the number
            // typed into its single search box.
            using var tela = new TelaEncaminhar(new List<Conversas>(), new List<Mensagens> { m }, _ => null);
            tela.Show();
            var busca = Controles(tela).OfType<TextBox>().Single();
            busca.Text = "(66) 99999-0005";
            // Setting Text raises no key event, so the protected OnKeyDown is called by reflection
            // to press Enter. That turns the typed number into a destination before the button is
            // clicked.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(busca, new object[] { new KeyEventArgs(Keys.Enter) });
            Controles(tela).OfType<Button>().Single(b => b.Text == "Encaminhar").PerformClick();
            Assert.Equal(DialogResult.OK, tela.DialogResult);
            // Exactly one destination must come out, and its Id is what the forward call uses as
            // the target chat.
            var destino = Assert.Single(tela.Destinos);

            // Running the call on the thread pool keeps its awaits off this thread's context, so
            // the blocking Wait cannot stall waiting for a continuation that needs this same
            // thread.
            Task.Run(() => new WhapiApi("chave-vendas").Encaminhar(m.Id, destino.Id)).Wait();
            // The forwarded copy appears under the new number with the original body.
            Assert.Equal("2 cx tomate", (string)whapi.MensagensDe("5566999990005").Single()["text"]["body"]);
        }

        [Fact]
        public async Task Transcricao_pergunta_ao_gemini_com_a_chave_do_arquivo()
        {
            // The local Gemini server is disposed when the test ends; EnderecoGemini is static, so
            // every later transcription in the process uses whatever address was last set.
            using var gemini = new GeminiServidor();
            Transcricao.EnderecoGemini = gemini.Endereco;
            // ArquivoChave's folder may not exist yet, and WriteAllText throws if it does not, so
            // the folder is created first.
            Directory.CreateDirectory(Path.GetDirectoryName(Transcricao.ArquivoChave)!);
            File.WriteAllText(Transcricao.ArquivoChave, "AIzaSyTeste0123456789abcdefghijklmnopq");
            var audio = Path.Combine(Path.GetTempPath(), "voz-teste.ogg");
            File.WriteAllBytes(audio, new byte[] { 0x4F, 0x67, 0x67, 0x53, 0, 0, 0, 0 });
            // TemChave reflects the key file just written; the transcription below uses that key.
            Assert.True(Transcricao.TemChave);
            // the stand-in understands nothing: the program gets an empty text and logs the tokens
            Assert.Equal("", await Transcricao.Transcrever(audio, "audio/ogg", "alface; tomate", false));
        }

        [Fact]
        public async Task Webhook_local_avisa_mensagem_e_recusa_segredo_errado()
        {
            // Each run gets a fresh secret, which becomes the last segment of the accepted URL
            // path.
            var segredo = WebhookWhapi.NovoSegredo();
            // The URLs below use hook.Porta rather than the 0 passed in here, so the port in use
            // is the one the hook reports after Iniciar.
            using var hook = new WebhookWhapi(0, segredo);
            int chegou = 0;
            // Interlocked is used because the event may be raised on the listener's thread, not
            // the test thread.
            hook.ChegouMensagem += () => Interlocked.Increment(ref chegou);
            Assert.True(hook.Iniciar());
            using var http = new HttpClient();
            var corpo = new StringContent("{\"messages\":[{\"id\":\"x\"}]}", System.Text.Encoding.UTF8, "application/json");
            var ok = await http.PostAsync($"http://127.0.0.1:{hook.Porta}/whapi/{segredo}", corpo);
            // A made-up 32-character secret in the path must get a 404, and it must not raise
            // ChegouMensagem.
            var errado = await http.PostAsync($"http://127.0.0.1:{hook.Porta}/whapi/{new string('0', 32)}", corpo);
            Assert.True(ok.StatusCode == System.Net.HttpStatusCode.OK);
            Assert.True(errado.StatusCode == System.Net.HttpStatusCode.NotFound);
            // After both posts, exactly one arrival has been signalled and exactly one request has
            // been counted in Estado().Recusados as refused.
            Assert.True(chegou == 1);
            Assert.True(hook.Estado().Recusados == 1);
        }

        /// <summary>The WhatsApp tab as Principal embeds it (Embutir) once the access check has passed.</summary>
        private static ChatWhatsApp AbrirAba(Panel aba)
        {
            // Builds the screen directly instead of through Embutir, which skips the access check
            // that keeps the tab closed.
            var tela = new ChatWhatsApp();
            aba.Controls.Add(tela);
            tela.Show();
            // as under Application.Run, the screen's awaits continue on this thread (Mono's WinForms
            // context would post them to the thread of the first test that made a form)
            SynchronizationContext.SetSynchronizationContext(Laco);
            // Iniciar is private, so it is reached by reflection; any later change to its name or
            // signature breaks every screen test here.
            typeof(ChatWhatsApp).GetMethod("Iniciar", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(tela, null);
            return tela;
        }

        /// <summary>
        /// GetType().GetField with NonPublic finds only private fields declared on the runtime
        /// type, not those of base classes. A missing name fails on GetValue with a null reference,
        /// and a wrong T fails on the cast.
        /// </summary>
        private static T Campo<T>(object o, string nome)
            => (T)o.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(o);

        [Fact]
        public void Aba_do_WhatsApp_fica_fechada_sem_acesso_e_lista_e_envia_atras_dele()
        {
            whapi.Receber("5566999990010", "Mercado Bom", "bom dia, 3 cx banana");
            whapi.Receber("5566999990011", "Sacolão Sul", "chegou?");
            using var aba = new Panel { Size = new Size(1200, 800) };
            // Embutir is tried first on its own panel to show that it adds nothing when access is
            // refused.
            ChatWhatsApp.Embutir(aba);
            Assert.Empty(aba.Controls);   // the licence stand-in refuses WhatsApp access

            using var tela = AbrirAba(aba);
            var lista = Campo<ListBox>(tela, "Lista");
            Ate(() => lista.Items.Count == 2);
            Assert.Equal(new[] { "Mercado Bom", "Sacolão Sul" }, lista.Items.Cast<Conversas>().Select(c => c.Titulo).OrderBy(t => t));
            // The next assertion runs without Ate, so changing the search text filters the list
            // right away. "merc" leaves only "Mercado Bom", so the search ignores case.
            TxtBuscar(tela, "merc");
            var mercado = Assert.Single(lista.Items.Cast<Conversas>());
            lista.SelectedIndex = 0;
            // Messages are loaded only when a conversation is selected, and that happens
            // asynchronously.
            Ate(() => mercado.Mensagens.Count == 1);
            Assert.Equal("bom dia, 3 cx banana", mercado.Mensagens[0].Mensagem);

            Campo<TextBox>(tela, "TxtMsg").Text = "Separando agora";
            Campo<Button>(tela, "BtEnviar").PerformClick();
            // The server now holds two messages for the number: the one received earlier and the
            // reply.
            Ate(() => whapi.MensagensDe("5566999990010").Count == 2);
            Assert.Equal("Separando agora", (string)whapi.MensagensDe("5566999990010")[1]["text"]["body"]);
            // The reply first shows up with a "local-" id; once every such id has been replaced by
            // the gateway's, the status read back is "sent".
            Ate(() => mercado.Mensagens.All(m => !m.Id.StartsWith("local-")));
            Assert.Equal("sent", mercado.Mensagens[1].Status);
        }

        private static void TxtBuscar(ChatWhatsApp tela, string texto) => Campo<TextBox>(tela, "TxtBusca").Text = texto;

        [Fact]
        public void Foto_recebida_baixa_sozinha_e_abre_no_visualizador_ao_clicar()
        {
            // A real 30×20 PNG is used, because the test compares the saved file with these bytes
            // and the viewer opens it.
            var png = new MemoryStream();
            using (var bmp = new Bitmap(30, 20)) bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            whapi.ReceberMidia("5566999990012", "Hortifruti", "image", png.ToArray(), "image/png");
            using var aba = new Panel { Size = new Size(1200, 800) };
            using var tela = AbrirAba(aba);
            var lista = ListaCom(tela, 1);
            lista.SelectedIndex = 0;
            var conversa = (Conversas)lista.Items[0];
            // The picture downloads on its own once the conversation opens; the wait ends only
            // when its file exists on disk.
            Ate(() => conversa.Mensagens.Count == 1 && File.Exists(conversa.Mensagens[0].CaminhoArquivo));
            Assert.Equal(png.ToArray(), File.ReadAllBytes(conversa.Mensagens[0].CaminhoArquivo));

            var painel = Campo<PainelMensagens>(tela, "Painel");
            // AutoScrollPosition.Y is zero or negative, so negating it gives how far the panel has
            // scrolled. Subtracting that turns content coordinates into client coordinates. With
            // no scroll, the click lands at (50, 72), inside the 30×20 picture.
            var rolagem = -painel.AutoScrollPosition.Y;
            // first bubble: date line 28 px below the 8 px top, picture 8 px into the bubble and 6 px down
            Clicar(painel, new Point(12 + 8 + 30, 8 + 28 + 6 + 30 - rolagem), MouseButtons.Left);
            // The viewer opens as a separate form, so the loop waits for it to show up in
            // OpenForms.
            Ate(() => Application.OpenForms.OfType<VisualizadorImagem>().Any());
            var visualizador = Assert.Single(Application.OpenForms.OfType<VisualizadorImagem>());
            visualizador.Close();
        }

        [Fact]
        public void Pedido_feito_da_mensagem_entra_como_venda_do_cliente()
        {
            // Each row is deleted before it is inserted, so reruns do not collide on the fixed
            // codes 9801 and 9701.
            MySql.WriteMySql("delete from clientes where codigo = 9801", 1);
            MySql.WriteMySql("insert into clientes (codigo, apelido, nome, cel) values (9801, 'MERCADO BOM', 'Mercado Bom Ltda', '(66)99999-0010')", 1);
            MySql.WriteMySql("delete from produtos where codigo = 9701", 1);
            MySql.WriteMySql("insert into produtos (codigo, descricao, Sinonimos, QntEmbalagem) values (9701, 'BANANA PRATA', '[\"banana prata\"]', 1)", 1);
            // ModoVenda is static, so it is reset in finally; later tests then see false even when
            // an assertion here fails.
            FenbeRo.PedidoServico.ModoVenda = true;
            try
            {
                LancamentoInfo lancado = null;
                // The text "3 banana prata" is matched against the product's Sinonimos list to
                // fill the grid for client 9801.
                using var janela = new BrinoNor.WhatsApp.PedidoWhatsApp("3 banana prata", "5566999990010", "Mercado Bom", new List<string>(), "", 9801);
                janela.PedidoLancado += i => lancado = i;
                janela.Show();
                var grade = Controles(janela).OfType<DataGridView>().Single();
                Ate(() => grade.Rows.Count == 1);
                Assert.Equal("BANANA PRATA", (string)grade.Rows[0].Cells["Produto"].Value);
                // Lançar raises PedidoLancado before PerformClick returns, so lancado is checked
                // without waiting. On failure, lancado.Destino is shown in the assertion message.
                Controles(janela).OfType<Button>().Single(b => b.Text == "Lançar").PerformClick();
                Assert.NotNull(lancado);
                Assert.True(lancado.Cliente == 9801 && lancado.Venda > 0, lancado.Destino);
                // The sale is checked in the database itself: its single item must be product
                // BANANA PRATA with quantity 3.
                var item = MySql.ReadMySql("select p.descricao, vi.Quant from vendasitens vi join produtos p on p.codigo = vi.IdProd where vi.Codigo = " + lancado.Venda).Rows[0];
                Assert.Equal("BANANA PRATA", (string)item["descricao"]);
                Assert.True(Convert.ToDouble(item["Quant"]) == 3);
            }
            finally { FenbeRo.PedidoServico.ModoVenda = false; }
        }

        [Fact]
        public void Registrar_numero_no_fornecedor_vai_para_o_cel2_quando_o_cel_ja_tem_numero()
        {
            // Ui's watcher answers every dialog with OK, including the confirmation this
            // registration shows.
            Ui.Resposta = DialogResult.OK;
            Ui.FecharDialogos();
            MySql.WriteMySql("delete from fornecedores where codigo = 9901", 1);
            MySql.WriteMySql("insert into fornecedores (codigo, nome, cel, cel2) values (9901, 'Sitio Boa Vista', '(66)3333-4444', '')", 1);
            // The cel column already holds "(66)3333-4444", so the new number goes to cel2.
            // 5566988887777 loses the 55 prefix and becomes area 66 with a 5-plus-4 split, giving
            // "(66)98888-7777".
            Assert.True(RegistrarNumero.Gravar(AlvoCadastro.Fornecedor, 9901, "Sitio Boa Vista", "(66)3333-4444", "", "5566988887777"));
            var linha = MySql.ReadMySql("select cel, cel2 from fornecedores where codigo = 9901").Rows[0];
            Assert.Equal("(66)3333-4444", (string)linha["cel"]);
            Assert.Equal("(66)98888-7777", (string)linha["cel2"]);
            Assert.Contains(Ui.Fechados, f => f.Contains("Registrar número"));
        }

        [Fact]
        public void Som_e_avisos_silencia_os_grupos_e_grava_no_arquivo()
        {
            var arquivo = Path.Combine(Global.DiretorioConfigInterno, "WhatsApp", "avisos.json");
            // The switch is read first, so the test works whichever way the preferences file was
            // left; the flipped value is then kept.
            bool antes = PreferenciasAviso.Atual.SilenciarGrupos;
            using var janela = new JanelaAvisos();
            janela.Show();
            var grupos = Controles(janela).OfType<CheckBox>().Single(c => c.Text == "Silenciar todos os grupos");
            // Changing Checked must update PreferenciasAviso.Atual and rewrite avisos.json at
            // once, because both are checked right after without waiting.
            grupos.Checked = !grupos.Checked;   // what a click on the switch does
            Assert.Equal(!antes, PreferenciasAviso.Atual.SilenciarGrupos);
            Assert.Contains($"\"SilenciarGrupos\": {(!antes ? "true" : "false")}", File.ReadAllText(arquivo));
            // Any group conversation is silenced exactly when the switch says so.
            Assert.Equal(!antes, PreferenciasAviso.Atual.Silenciada(new Conversas { Id = "1@g.us", EhGrupo = true }));
        }

        [Fact]
        public void Vigia_libera_leitura_presa_e_religa_consulta_desligada()
        {
            // The decider keeps state between Avaliar calls: the same reading gives no action the
            // first time and an action the second time.
            var vigia = new VigiaDecisor();
            // A fixed clock makes the minute and second steps below independent of when the test
            // runs.
            var agora = new DateTime(2026, 1, 5, 10, 0, 0);
            // Only the time, the reading flag, the time spent reading and the polling flag change;
            // every other argument is the same in all readings.
            LeituraDoVigia Leitura(DateTime quando, bool lendo, long msLendo, bool consulta) => new(quando, 2000, 100, 0, 0,
                lendo, msLendo, "buscando as mensagens no Whapi", msLendo, "", consulta, false, 0, "", false, false, "", default);
            vigia.Avaliar(Leitura(agora, false, 0, true));
            // Two minutes after a normal round, a reading that has taken
            // VigiaDecisor.LeituraPresaMs counts as stuck and yields LiberarLeitura.
            var presa = vigia.Avaliar(Leitura(agora.AddMinutes(2), true, VigiaDecisor.LeituraPresaMs, true));
            Assert.Contains(presa, d => d.Acao == AcaoDoVigia.LiberarLeitura);
            // polling off for one round is tolerated; the second round turns it back on
            Assert.DoesNotContain(vigia.Avaliar(Leitura(agora.AddMinutes(3), false, 0, false)), d => d.Acao != null);
            // Two seconds after the first round with polling off, it is still off, and now
            // ReligarConsulta is decided.
            Assert.Contains(vigia.Avaliar(Leitura(agora.AddMinutes(3).AddSeconds(2), false, 0, false)), d => d.Acao == AcaoDoVigia.ReligarConsulta);
        }

        [Fact]
        public void Envio_que_ficou_pendente_apaga_ou_reenvia_pelo_menu_do_balao()
        {
            const string id = "5566999990020@s.whatsapp.net";
            long ts = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // The constructor has emptied this account's cache, so this conversation is the only
            // one the tab will load.
            var cache = CacheWhatsApp.Carregar("Vendas");
            var antiga = new Conversas { Id = id, Numero = "5566999990020", Nome = "Quitanda Real", UltimaData = ts };
            // The two timestamps, ts - 1 and ts, keep "2 cx alface" first, so Mensagens[0] and
            // Mensagens[1] below point to the right bubbles.
            antiga.Mensagens.Add(new Mensagens { Id = "local-a", ChatId = id, Minha = true, Mensagem = "2 cx alface", Timestamp = ts - 1, Status = "pending" });
            antiga.Mensagens.Add(new Mensagens { Id = "local-b", ChatId = id, Minha = true, Mensagem = "mensagem errada", Timestamp = ts, Status = "pending" });
            cache.Conversas[id] = antiga;
            cache.Alterado = true;
            cache.Salvar();   // what a run closed with two texts still in its queue leaves behind

            using var aba = new Panel { Size = new Size(1200, 800) };
            using var tela = AbrirAba(aba);
            var lista = ListaCom(tela, 1);
            lista.SelectedIndex = 0;
            var conversa = (Conversas)lista.Items[0];
            // On load, messages left as "pending" from an earlier run are shown as "failed", which
            // is what makes them offer the delete and resend entries.
            Assert.All(conversa.Mensagens, m => Assert.Equal("failed", m.Status));
            var painel = Campo<PainelMensagens>(tela, "Painel");
            MenuDoBalao(painel, conversa.Mensagens[1], "Apagar (não enviar)");
            MenuDoBalao(painel, conversa.Mensagens[0], "Reenviar");
            // Only the resent text reaches the gateway; once its "local-" id is replaced, the
            // conversation holds that single message.
            Ate(() => conversa.Mensagens.All(m => !m.Id.StartsWith("local-")));
            Assert.Equal("2 cx alface", (string)whapi.MensagensDe(id).Single()["text"]["body"]);
            Assert.Equal("2 cx alface", Assert.Single(conversa.Mensagens).Mensagem);
        }

        /// <summary>Right-clicks the message's bubble and clicks the named entry of the menu it opens.</summary>
        private static void MenuDoBalao(PainelMensagens painel, Mensagens m, string item)
        {
            // The == compares two object references, so m has to be the very instance the panel
            // drew. Each private block exposes its message as M and its bubble rectangle as Bolha.
            var bloco = Campo<System.Collections.IEnumerable>(painel, "blocos").Cast<object>().Single(b => b.GetType().GetProperty("M")!.GetValue(b) == m);
            var bolha = (Rectangle)bloco.GetType().GetProperty("Bolha")!.GetValue(bloco);
            // Bolha is in content coordinates, and adding the zero-or-negative
            // AutoScrollPosition.Y turns it into client coordinates. A bubble at Y 500 in a panel
            // scrolled by 300 is clicked at y 210.
            Clicar(painel, new Point(bolha.X + 10, bolha.Y + 10 + painel.AutoScrollPosition.Y), MouseButtons.Right);
            var menu = Campo<ContextMenuStrip>(painel, "menu");
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
            // The menu is closed after the click so it does not stay visible once the entry has
            // run.
            menu.Close();
        }

        /// <summary>The chat list, once it shows this many conversations.</summary>
        private static ListBox ListaCom(ChatWhatsApp tela, int conversas)
        {
            // Waits for an exact count, so more conversations than expected make the wait time
            // out.
            var lista = Campo<ListBox>(tela, "Lista");
            Ate(() => lista.Items.Count == conversas);
            return lista;
        }

        private static RodadaGestor Robo(ChatWhatsApp tela)
            => (RodadaGestor)typeof(ChatWhatsApp).GetMethod("ObterRodada", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(tela, null);

        [Fact]
        public void Ciclo_das_planilhas_entrega_a_IA_so_a_conversa_que_mudou()
        {
            whapi.Receber("5566999990030", "Verdurão", "3 cx tomate");
            using var aba = new Panel { Size = new Size(1200, 800) };
            using var tela = AbrirAba(aba);
            var lista = ListaCom(tela, 1);
            var c = (Conversas)lista.Items[0];
            var timer = Campo<System.Windows.Forms.Timer>(tela, "TimerPlanilha");
            // Calling the protected OnTick runs the timer's handler right away, without the timer
            // being enabled or waiting for its interval.
            void Tick() => typeof(System.Windows.Forms.Timer).GetMethod("OnTick", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(timer, new object[] { EventArgs.Empty });

            Tick();
            // The first tick hands the conversation to the AI, and the robot records it among the
            // conversations launched in this cycle.
            Ate(() => ExecucaoIA.Pegou(c));
            Assert.Contains(c.Id, Robo(tela).LancadosNoCiclo);
            // Removing it from the registry lets the next check show whether the second tick hands
            // it on again.
            ExecucaoIA.Remover(c.Id);
            Tick();   // nothing changed: the conversation is not handed on again
            // UltimaData is in Unix seconds, so this waits for the clock to pass it. The message
            // received next can then carry a later time than this one.
            Ate(() => DateTimeOffset.UtcNow.ToUnixTimeSeconds() > c.UltimaData);
            Assert.False(ExecucaoIA.Pegou(c));

            long antes = c.UltimaData;
            whapi.Receber("5566999990030", "Verdurão", "e 2 cx cebola");
            // Waits for any refresh in progress to finish before calling the private Ciclo
            // directly to fetch the new message.
            Ate(() => !Campo<bool>(tela, "Atualizando"));
            typeof(ChatWhatsApp).GetMethod("Ciclo", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(tela, null);
            // The new message has advanced UltimaData, and that change is what makes the next tick
            // hand the conversation on again.
            Ate(() => c.UltimaData > antes);
            Tick();
            Ate(() => ExecucaoIA.Pegou(c));
            Assert.True(ExecucaoIA.Pegou(c));
            tela.Dispose();   // closing the tab takes its conversations out of the registry
            Assert.False(ExecucaoIA.Pegou(c));
        }

        [Fact]
        public void Audio_recebido_sem_placa_de_som_avisa_que_nao_tocou()
        {
            Ui.FecharDialogos();
            var wav = new MemoryStream();
            using (var w = new BinaryWriter(wav, System.Text.Encoding.ASCII, true))
            {
                // Builds a WAV in memory: a 16-byte fmt chunk, PCM, mono, 8000 samples per second
                // at 16 bits. That makes 16000 bytes per second, so 800 bytes of silence is 400
                // samples, or 50 ms. The RIFF size is 36 + 800.
                w.Write("RIFF".ToCharArray()); w.Write(36 + 800); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(800); w.Write(new byte[800]);
            }
            // The WAV arrives as an audio message with a file name, and the test waits until the
            // tab has saved it to disk before clicking play.
            whapi.ReceberMidia("5566999990040", "Feira Livre", "audio", wav.ToArray(), "audio/wav", "recado.wav");
            using var aba = new Panel { Size = new Size(1200, 800) };
            using var tela = AbrirAba(aba);
            var lista = ListaCom(tela, 1);
            lista.SelectedIndex = 0;
            var conversa = (Conversas)lista.Items[0];
            Ate(() => conversa.Mensagens.Count == 1 && File.Exists(conversa.Mensagens[0].CaminhoArquivo));
            var painel = Campo<PainelMensagens>(tela, "Painel");
            var bloco = Campo<System.Collections.IEnumerable>(painel, "blocos").Cast<object>().Single();
            var midia = (Rectangle)bloco.GetType().GetProperty("Midia")!.GetValue(bloco);
            Clicar(painel, new Point(midia.X + 10, midia.Y + 18 + painel.AutoScrollPosition.Y), MouseButtons.Left);   // the ▶ button
            // Ui records the warning it closes, so the failure to play is seen through its title.
            Ate(() => Ui.Fechados.Any(f => f.Contains("Não foi possível tocar o áudio")));
            Assert.Contains(Ui.Fechados, f => f.Contains("Não foi possível tocar o áudio"));
        }

        [Fact]
        public void Cotacao_escolhe_o_fornecedor_e_pede_a_tabela_pelo_whatsapp()
        {
            MySql.WriteMySql("delete from fornecedores where codigo = 9902", 1);
            MySql.WriteMySql("insert into fornecedores (codigo, nome, cel, cel2) values (9902, 'Sitio Cotacao', '(66)98888-2222', '')", 1);
            using var aba = new Panel { Size = new Size(1200, 800) };
            using var tela = AbrirAba(aba);
            var r = Robo(tela);
            using (var escolha = new TelaFornecedoresCotacao(Array.Empty<int>()))
            {
                escolha.Show();
                // The typed text narrows the list, and FindIndex looks the supplier up among the
                // items that remain.
                Controles(escolha).OfType<TextBox>().Single().Text = "sitio cot";
                var l = Controles(escolha).OfType<CheckedListBox>().Single();
                l.SetItemChecked(l.Items.Cast<object>().ToList().FindIndex(i => i.ToString().StartsWith("Sitio Cotacao")), true);
                Assert.Equal(new[] { 9902 }, escolha.Escolhidos);
                // Hands the selection to the robot the way the quote menu's OK does.
                r.DefinirFornecedoresDaCotacao(escolha.Escolhidos);   // what the quote menu does on OK
            }
            Ui.Resposta = DialogResult.OK;
            Ui.FecharDialogos();   // "Enviar" in the request window
            // PedirTabelaCotacao is private and takes the robot. Its request window is answered by
            // Ui's watcher, which clicks OK.
            typeof(ChatWhatsApp).GetMethod("PedirTabelaCotacao", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(tela, new object[] { r });
            Ate(() => whapi.MensagensDe("5566988882222").Count == 1);
            // The request goes to the supplier's cel number, 5566988882222, and the quote switch
            // is on afterwards.
            Assert.Contains("Sitio! Pode me mandar a sua tabela de preços de hoje?", (string)whapi.MensagensDe("5566988882222").Single()["text"]["body"]);
            Assert.True(r.Config.CotacaoLigada);
        }

        [Fact]
        public void Clique_esquerdo_liga_e_o_direito_abre_o_menu_da_cotacao_e_do_agente()
        {
            // A real form hosts the panel here, because the clicks and context menus below need a
            // shown top-level window.
            using var principal = new Form { Size = new Size(1200, 800) };
            var aba = new Panel { Dock = DockStyle.Fill };
            principal.Controls.Add(aba);
            principal.Show();
            using var tela = AbrirAba(aba);
            var r = Robo(tela);
            var cotacao = Campo<Button>(tela, "BtCotacao");
            Assert.True(cotacao.Visible);   // the Vendas account shows the quotation button
            bool ligada = r.Config.CotacaoLigada;
            Ui.Clique(cotacao, new Point(10, 10));
            // A left click toggles the setting; the short waits assume the change is quick.
            Ate(() => r.Config.CotacaoLigada != ligada, 3000);
            Assert.NotEqual(ligada, r.Config.CotacaoLigada);
            Ui.CliqueDireito(cotacao, new Point(10, 10));
            // A right click opens a menu whose first entry reads "Ligada: …" while the setting is
            // on; clicking that entry switches it back to how the test found it.
            Ate(() => MenuAberto("Ligada: ler as tabelas de preços dos fornecedores") != null, 3000);
            var menu = MenuAberto("Ligada: ler as tabelas de preços dos fornecedores");
            Assert.NotNull(menu);
            menu.Items[0].PerformClick();   // its first entry switches it back
            menu.Close();
            Assert.Equal(ligada, r.Config.CotacaoLigada);

            Campo<ComboBox>(tela, "CmbConta").SelectedIndex = 1;   // Compras: the agent button in the same place
            var auto = Campo<Button>(tela, "BtAuto");
            // Switching to index 1 puts the agent button in place of the quote button, and the
            // robot for that account is fetched again.
            Ate(() => auto.Visible, 3000);
            var rc = Robo(tela);
            bool agente = rc.Config.AgenteAuto;
            Ui.Clique(auto, new Point(10, 10));
            Ate(() => rc.Config.AgenteAuto != agente, 3000);
            Assert.NotEqual(agente, rc.Config.AgenteAuto);
            Ui.CliqueDireito(auto, new Point(10, 10));
            Ate(() => MenuAberto("Ligada: a IA responde e lança os pedidos sozinha") != null, 3000);
            menu = MenuAberto("Ligada: a IA responde e lança os pedidos sozinha");
            Assert.NotNull(menu);
            menu.Items[0].PerformClick();
            menu.Close();
            Assert.Equal(agente, rc.Config.AgenteAuto);
        }

        /// <summary>The shown context menu whose first entry has this text (Mono's ToolStripManager keeps every strip).</summary>
        private static ContextMenuStrip MenuAberto(string item)
            => ((List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)).ToList()
                .Select(w => w.Target).OfType<ContextMenuStrip>().FirstOrDefault(m => m.Visible && m.Items.Count > 0 && m.Items[0].Text == item);

        [Fact]
        public void Janelas_da_IA_gravam_os_ajustes_e_mostram_o_consumo_de_hoje()
        {
            using var principal = new Form { Size = new Size(1200, 800) };
            var aba = new Panel { Dock = DockStyle.Fill };
            principal.Controls.Add(aba);
            principal.Show();
            using var tela = AbrirAba(aba);
            // The day's call count is read first, so the expected label holds whatever earlier
            // runs recorded.
            int antes = UsoGemini.Somar(DateTime.Today, DateTime.Today).Chamadas;
            UsoGemini.Registrar("gemini-flash-lite-latest", Newtonsoft.Json.Linq.JObject.Parse("{\"promptTokenCount\":1000,\"candidatesTokenCount\":500}"));
            Controles(tela).OfType<Button>().Single(b => b.Text == "IA").PerformClick();
            var uso = Assert.Single(Application.OpenForms.OfType<JanelaUsoGemini>());
            // The count is right-aligned in six characters after "Hoje" and 12 spaces. With antes
            // = 4, the text starts "Hoje", then 12 spaces, then "     5 chamadas".
            Assert.StartsWith("Hoje" + new string(' ', 12) + $"{antes + 1,6} chamadas", Controles(uso).OfType<Label>().Single().Text);
            uso.Close();

            var r = Robo(tela);
            // With no robot password set, Liberar returns true without asking anything.
            Assert.True(TelaConfiguracoes.Liberar(principal, r));   // no robot password: the settings open
            using var ajustes = new TelaConfiguracoes(r, "IA");
            ajustes.Show();
            Campo<NumericUpDown>(ajustes, "numEspera").Value = 25;
            Controles(ajustes).OfType<Button>().Single(b => b.Text == "Salvar").PerformClick();
            Assert.Equal(DialogResult.OK, ajustes.DialogResult);
            // A new RodadaGestor reads the saved settings again, so 25 here shows the value was
            // stored rather than kept only in the open window.
            Assert.Equal(25, new RodadaGestor((IRodadaHost)tela, "Vendas").Config.EsperaPausa);
        }

        /// <summary>Does what the user does in the modal window of this title (types, chooses); other modal windows get Ui.Resposta.</summary>
        private sealed class NaJanela : IDisposable
        {
            /// <summary>
            /// Reads Ui's private static watcher timer; the ?. leaves things as they are when it is
            /// null.
            /// </summary>
            private static System.Windows.Forms.Timer Vigia => (System.Windows.Forms.Timer)typeof(Ui).GetField("vigia", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null);
            private readonly System.Windows.Forms.Timer timer = new() { Interval = 20 };
            public NaJanela(string titulo, Action<Form> acao)
            {
                Vigia?.Stop();   // Ui's watcher would answer the window before anything is typed in it
                bool feito = false;
                // The modal loop keeps running WinForms timers while ShowDialog blocks inside
                // PerformClick, so this tick is what reaches the dialog. Only the first visible
                // modal form with the exact title gets the action, once. Every other modal form,
                // even one with the same title, is recorded in Ui.Fechados and closed with
                // Ui.Resposta.
                timer.Tick += (_, _) =>
                {
                    // Mono's modal loop puts its own context in and leaves it: the code's awaits after the dialog must still come back here
                    SynchronizationContext.SetSynchronizationContext(Laco);
                    // The list is copied before anything is closed, because closing a form changes
                    // Application.OpenForms.
                    foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                        if (!feito && f.Text == titulo) { feito = true; acao(f); }
                        else { Ui.Fechados.Add(f.GetType().Name + ": " + f.Text); f.DialogResult = Ui.Resposta; f.Close(); }
                };
                timer.Start();
            }
            /// <summary>
            /// Restarts Ui's watcher once the using block ends, so later dialogs get Ui.Resposta
            /// again.
            /// </summary>
            public void Dispose() { timer.Dispose(); Vigia?.Start(); }
        }

        /// <summary>Types a full path into a file dialog (Mono's own) and confirms it.</summary>
        private static void Escolher(Form dialogo, string caminho)
        {
            // Looks for a combo box of exactly the ComboBox type, so subclasses are skipped, and
            // only the one with the DropDown style, which is where a path can be typed.
            Controles(dialogo).OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = caminho;
            dialogo.AcceptButton.PerformClick();
        }

        [Fact]
        public void Lista_busca_por_numero_texto_ou_cadastro_e_filtra_por_tipo()
        {
            MySql.WriteMySql("delete from clientes where codigo = 9803", 1);
            MySql.WriteMySql("insert into clientes (codigo, apelido, nome, cel) values (9803, 'EMPORIO ZE', 'Emporio do Ze', '(66)99999-0050')", 1);
            // The register lookup is filled on the thread pool and waited for before the tab
            // opens, so the client's name is already known when the list is searched.
            Task.Run(() => AgendaContatos.AtualizarAsync(true)).Wait();   // the tab itself rereads the registers every 5 minutes
            whapi.Receber("5566999990050", "Zé Celular", "2 cx manga");
            whapi.Receber("5566999990051", "Sem Cadastro", "tem cebola roxa?");
            whapi.Receber("120363000000000050@g.us", "Grupo Feira", "bom dia");
            using var aba = new Panel { Size = new Size(1200, 800) };
            using var tela = AbrirAba(aba);
            var lista = Campo<ListBox>(tela, "Lista");
            string[] Titulos() => lista.Items.Cast<Conversas>().Select(c => c.Titulo).OrderBy(t => t).ToArray();
            Ate(() => lista.Items.Count == 3);
            TxtBuscar(tela, "999-0051");   // part of the number
            Assert.Equal(new[] { "Sem Cadastro" }, Titulos());
            TxtBuscar(tela, "cebola");     // the last message
            Assert.Equal(new[] { "Sem Cadastro" }, Titulos());
            // "empório" finds "Emporio do Ze", so the search ignores accents and case and also
            // looks at the linked client's register.
            TxtBuscar(tela, "empório");    // the client's registered name, not the chat's
            Assert.Equal(new[] { "Zé Celular" }, Titulos());
            TxtBuscar(tela, "");
            var tipo = Campo<ComboBox>(tela, "CmbTipo");
            // Changing the filter index takes effect at once, because the assertions follow
            // without waiting.
            tipo.SelectedIndex = 2;   // only clients; groups always stay
            Assert.Equal(new[] { "Grupo Feira", "Zé Celular" }, Titulos());
            tipo.SelectedIndex = 4;   // only numbers with no register
            Assert.Equal(new[] { "Grupo Feira", "Sem Cadastro" }, Titulos());
        }

        [Fact]
        public void Abrir_a_conversa_zera_as_nao_lidas_e_marca_lida_no_gateway()
        {
            whapi.Receber("5566999990053", "Hortifruti Sul", "manda 4 cx alface");
            using var aba = new Panel { Size = new Size(1200, 800) };
            using var tela = AbrirAba(aba);
            var lista = ListaCom(tela, 1);
            var c = (Conversas)lista.Items[0];
            Assert.Equal(1, c.NaoLidas);
            // One unread message shows in the tab title as "WhatsApp (1)".
            Assert.Equal("WhatsApp (1)", tela.Text);
            lista.SelectedIndex = 0;
            // Opening the conversation marks the message read on the gateway asynchronously; the
            // wait ends when the server reports "read".
            Ate(() => (string)whapi.MensagensDe("5566999990053")[0]["status"] == "read", 5000);
            Assert.Equal("read", (string)whapi.MensagensDe("5566999990053")[0]["status"]);
            Assert.Equal(0, c.NaoLidas);
            Assert.Equal("WhatsApp", tela.Text);
        }

        [Fact]
        public void Nova_conversa_pelo_numero_recebe_arquivo_e_imagem()
        {
            // Yes answers the confirmations that the attach flow asks before each file is sent.
            Ui.Resposta = DialogResult.Yes;   // "Enviar ... para ...?"
            Ui.FecharDialogos();
            using var aba = new Panel { Size = new Size(1200, 800) };
            using var tela = AbrirAba(aba);
            // The button blocks in ShowDialog, and NaJanela's timer types the number and accepts
            // the dialog.
            using (new NaJanela("Nova conversa", f => { Controles(f).OfType<TextBox>().Single().Text = "(66) 99999-0054"; f.AcceptButton.PerformClick(); }))
                Campo<Button>(tela, "BtNova").PerformClick();
            // The new chat id is 55 plus the digits of the typed number, followed by
            // "@s.whatsapp.net", and that chat becomes the one selected in the list.
            var nova = Campo<Conversas>(tela, "Atual");
            Assert.Equal("5566999990054@s.whatsapp.net", nova?.Id);
            Assert.Same(nova, Campo<ListBox>(tela, "Lista").SelectedItem);

            var txt = Path.Combine(Path.GetTempPath(), "lista-precos.txt");
            File.WriteAllText(txt, "tomate 80");
            var png = Path.Combine(Path.GetTempPath(), "vitrine.png");
            using (var bmp = new Bitmap(6, 6)) bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            Campo<TextBox>(tela, "TxtMsg").Text = "segue a lista";
            // Each pass opens the file dialog, picks one path and waits until the server holds n
            // messages: 1 after the text file, 2 after the picture.
            foreach (var (arquivo, n) in new[] { (txt, 1), (png, 2) })
            {
                using (new NaJanela("Enviar arquivo no WhatsApp", f => Escolher(f, arquivo)))
                    Campo<Button>(tela, "BtAnexo").PerformClick();
                Ate(() => whapi.MensagensDe(nova.Id).Count == n);
            }
            var msgs = whapi.MensagensDe(nova.Id);
            Assert.Equal(new[] { "document", "image" }, msgs.Select(m => (string)m["type"]));
            Assert.Equal("lista-precos.txt", (string)msgs[0]["document"]["filename"]);
            // The text typed in the message box goes out as the caption of the first attachment.
            Assert.Equal("segue a lista", (string)msgs[0]["document"]["caption"]);
            Assert.True(File.Exists(png));   // a chosen file stays where it was
        }

        [Fact]
        public void Video_pdf_e_arquivo_recebidos_abrem_e_salvar_como_grava_a_copia()
        {
            Ui.Resposta = DialogResult.OK;
            Ui.FecharDialogos();
            var pdf = new MemoryStream();
            // PdfSharp builds a one-page PDF, so the tab's PDF viewer has a real document to open.
            using (var d = new PdfSharp.Pdf.PdfDocument()) { d.AddPage(); d.Save(pdf); }
            whapi.ReceberMidia("5566999990055", "Distribuidora", "video", new byte[] { 0, 0, 0, 0x18, 0x66, 0x74, 0x79, 0x70 }, "video/mp4", "entrega.mp4");
            whapi.ReceberMidia("5566999990055", "Distribuidora", "document", pdf.ToArray(), "application/pdf", "boleto.pdf");
            whapi.ReceberMidia("5566999990055", "Distribuidora", "document", new byte[] { 0x61, 0x62 }, "text/plain", "notas.txt");
            using var aba = new Panel { Size = new Size(1200, 800) };
            using var tela = AbrirAba(aba);
            var lista = ListaCom(tela, 1);
            lista.SelectedIndex = 0;
            var conversa = (Conversas)lista.Items[0];
            Ate(() => conversa.Mensagens.Count == 3);
            var painel = Campo<PainelMensagens>(tela, "Painel");
            Mensagens De(string nome) => conversa.Mensagens.Single(m => m.NomeArquivo == nome);
            void ClicarMidia(Mensagens m)
            {
                var bloco = Campo<System.Collections.IEnumerable>(painel, "blocos").Cast<object>().Single(b => b.GetType().GetProperty("M")!.GetValue(b) == m);
                var midia = (Rectangle)bloco.GetType().GetProperty("Midia")!.GetValue(bloco);
                // Clicks 60 px in and 20 px down inside the media rectangle, which is in content
                // coordinates, offset by the scroll the same way as the bubble clicks.
                Clicar(painel, new Point(midia.X + 60, midia.Y + 20 + painel.AutoScrollPosition.Y), MouseButtons.Left);
            }
            int antes = Ui.Fechados.Count;
            // Entries are "Type: title", so the check matches the end of the entry. "Não foi
            // possível abrir" therefore does not match "Não foi possível abrir o arquivo", and the
            // two warnings stay apart. Only entries added since antes are counted.
            bool Avisou(string titulo) => Ui.Fechados.Skip(antes).Any(f => f.EndsWith(": " + titulo));

            ClicarMidia(De("entrega.mp4"));   // no Media Player control here: the video goes to the system's player, which Linux lacks
            Ate(() => Avisou("Não foi possível abrir"));
            // The video is saved to disk even though opening it fails.
            Assert.True(File.Exists(De("entrega.mp4").CaminhoArquivo));
            Assert.True(Avisou("Não foi possível abrir"));

            ClicarMidia(De("boleto.pdf"));
            Ate(() => Application.OpenForms.OfType<Boletos.VisualizadorPdf>().Any());
            var visor = Assert.Single(Application.OpenForms.OfType<Boletos.VisualizadorPdf>());
            Assert.Equal("boleto.pdf", visor.Text);
            visor.Close();

            ClicarMidia(De("notas.txt"));
            Ate(() => Avisou("Não foi possível abrir o arquivo"));
            Assert.True(Avisou("Não foi possível abrir o arquivo"));

            // A GUID in the name means no earlier run can leave a file that satisfies the wait
            // below.
            var copia = Path.Combine(Path.GetTempPath(), "notas-salvas-" + Guid.NewGuid().ToString("N") + ".txt");
            using (new NaJanela("Salvar como", f => Escolher(f, copia)))
                MenuDoBalao(painel, De("notas.txt"), "Salvar como…");
            // Saving may finish after the menu click returns, so the test waits for the file
            // before comparing its two bytes.
            Ate(() => File.Exists(copia), 3000);
            Assert.Equal(new byte[] { 0x61, 0x62 }, File.ReadAllBytes(copia));
        }

        private static IEnumerable<Control> Controles(Control c)
            => c.Controls.Cast<Control>().SelectMany(f => new[] { f }.Concat(Controles(f)));

        private static void Clicar(Control c, Point p, MouseButtons botao)
            => typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)!
                .Invoke(c, new object[] { new MouseEventArgs(botao, 1, p.X, p.Y, 0) });
    }
}
