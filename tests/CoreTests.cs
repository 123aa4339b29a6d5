/*
 * xUnit tests that drive the program's configuration, database, login, licence, backup and helper
 * code through its own forms and static classes, answered by ServidorCalteNia where the program
 * calls out. The constructor runs before each test body: it makes a fresh temporary folder, points
 * Global.DiretorioConfigInterno at it, replaces Config.OpçaoAcess and calls Ui.Conectar and
 * Ui.FecharDialogos. Static state such as Config.ConfigSistema, ConfigGerais.ConfigGeral and the
 * MySql database is shared between tests, so each test that needs the database first calls
 * AtualizarBanco.CriarBanco or InicioTests.Banco and then AtualizarBanco.Rodar. Private controls
 * are reached by name through Campo, and buttons are pressed with PerformClick.
 */
using System.Reflection;
using System.Security.Cryptography;
using BrinoNor;
using BrinoNor.Conf;

namespace BrinoNor.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// A unique folder per instance; xUnit builds a new instance for every test, so each test
        /// starts with an empty config folder.
        /// </summary>
        readonly string pasta = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid().ToString("N"));

        public CoreTests()
        {
            Directory.CreateDirectory(pasta);
            // The assertions look for MyId.txt, Chave.eas, Infor.eas and SenhaBanco.dat in this
            // folder, so it has to be set before any code under test writes them.
            Global.DiretorioConfigInterno = pasta;
            Config.OpçaoAcess = new OpçaoAcess();
            Ui.Conectar();
            Ui.FecharDialogos();
        }

        /// <summary>
        /// Finds a field by name, public or not; a misspelled name makes GetField return null, so
        /// the call throws NullReferenceException instead of failing an assertion.
        /// </summary>
        static T Campo<T>(object dono, string nome) =>
            (T)dono.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public)!.GetValue(dono)!;

        static Exception Falha(Action acao)
        {
            // Returns the exception instead of letting it escape, or null when the action
            // completes, so Assert.IsType can check its kind.
            try { acao(); return null; } catch (Exception ex) { return ex; }
        }

        static void Clicar(object dono, string botao) => Campo<Button>(dono, botao).PerformClick();

        // ---------- jobs ----------

        [Fact]
        public void Config_do_sistema_gravada_e_lida_de_volta()
        {
            Config.ConfigSistema.DataBase = "loja_teste";
            ConfigSistema.SerealizarConfig();
            // Replacing the object drops the in-memory value, so the assertion below can only pass
            // if Desserealizar reads "loja_teste" back from disk.
            Config.ConfigSistema = new ConfigSistema();

            Assert.True(Config.Desserealizar());
            Assert.Equal("loja_teste", Config.ConfigSistema.DataBase);
            // In the fresh folder MyId.txt is expected to hold exactly "1".
            Assert.Equal("1", File.ReadAllText(Path.Combine(pasta, "MyId.txt")));
        }

        [Fact]
        public void Banco_criado_pelo_programa_grava_e_le()
        {
            Assert.True(AtualizarBanco.CriarBanco());
            AtualizarBanco.Rodar();
            AtualizarBanco.IndicesDeDesempenho();

            var nome = "Loja " + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The random name makes sure the read below sees this write and not a value left in
            // conf by an earlier test.
            Assert.True(MySql.WriteMySql($"update conf set Nome = '{nome}' where Id = 1", 0));
            var t = MySql.ReadMySql("select Nome from conf where Id = 1", 0);
            Assert.False(MySql.Error);
            Assert.Equal(nome, t.Rows[0]["Nome"].ToString());
        }

        [Fact]
        public void Login_recusado_pelo_servidor_nao_libera_o_acesso()
        {
            // ServidorCalteNia.Login answers "502" for any CPF and password, so clicking BtLogin
            // takes the refusal path.
            Config.OpçaoAcess.Cpf = "52998224725";
            Config.OpçaoAcess.Senha = "qualquer";
            using var login = new Login();
            login.Show();
            Assert.Equal("52998224725", Campo<TextBox>(login, "TxtCpf").Text);
            Assert.Equal("qualquer", Campo<TextBox>(login, "TxtSenha").Text);
            int antes = Ui.Fechados.Count;
            Clicar(login, "BtLogin");
            // The refusal ("Cpf ou senha invalido.") is a message box.
            for (int i = 0; i < 300 && Ui.Fechados.Count == antes; i++) Ui.Esperar(20);
            // After waiting up to 300 × 20 ms = 6 s for the refusal box to close, 200 ms more lets
            // the click handler finish before the checks.
            Ui.Esperar(200);

            Assert.Equal(antes + 1, Ui.Fechados.Count);
            // After a refused login Chave.eas must exist but Infor.eas must not, OpçaoAcess.Acess
            // stays false and the button is enabled again for another try.
            Assert.True(File.Exists(pasta + "\\Chave.eas"));
            Assert.True(Campo<Button>(login, "BtLogin").Enabled);
            Assert.False(Config.OpçaoAcess.Acess);
            Assert.False(File.Exists(Path.Combine(pasta, "Infor.eas")));
        }

        [Fact]
        public void Codigo_tecnico_abre_configuracoes_internas_e_outro_codigo_nada()
        {
            Config.OpçaoAcess.Senha = "senha-da-conta";
            using var dono = new Form();
            int antes = Ui.Fechados.Count;

            // A wrong code and an empty code must open nothing, so the closed-dialog count stays
            // the same; only the account password opens exactly one dialog, ConfigInternas.
            CodigoTecnico.Abrir("errado", dono);
            CodigoTecnico.Abrir("", dono);
            Assert.Equal(antes, Ui.Fechados.Count);

            CodigoTecnico.Abrir("senha-da-conta", dono);
            Assert.StartsWith("ConfigInternas", Assert.Single(Ui.Fechados.Skip(antes)));
        }

        [Fact]
        public void Configuracao_geral_marcada_no_sistema_e_lida_de_volta()
        {
            InicioTests.Banco();
            AtualizarBanco.Rodar();
            ConfigGerais.GetConfigGeral();
            using var f = new ConfigVendaCompra();
            f.Show();
            var cb = Campo<CheckBox>(f, "CbProdOrdemAlfabetica");
            // Flipping whatever value was loaded means the test cannot pass by matching a default;
            // it passes only if the change is stored.
            bool marcado = !cb.Checked;
            cb.Checked = marcado;

            // A new ConfigGerais forces GetConfigGeral to load from the database, so the check
            // proves that ticking the box alone wrote the setting there.
            ConfigGerais.ConfigGeral = new ConfigGerais();
            Assert.True(ConfigGerais.GetConfigGeral());
            Assert.Equal(marcado, ConfigGerais.ConfigGeral.Config_CompraVenda.ProdOrdemAlfabetica);
        }

        [Fact]
        public void Configuracao_geral_sem_a_linha_do_conf_e_semeada_ao_abrir()
        {
            InicioTests.Banco();
            AtualizarBanco.Rodar();
            // With every conf row deleted, AtualizarConfVendaCompra has to insert row 1 again
            // holding ConfigGeral as JSON; Origem is compared as a sample field.
            Assert.True(MySql.WriteMySql("delete from conf", 0));

            Config.AtualizarConfVendaCompra();      // as Principal opens
            var t = MySql.ReadMySql("select ConfigGerais from conf where id = 1", 0);
            Assert.Equal(ConfigGerais.ConfigGeral.ConfigPlanilha.Origem,
                Newtonsoft.Json.JsonConvert.DeserializeObject<ConfigGerais>((string)t.Rows[0][0])!.ConfigPlanilha.Origem);
        }

        [Fact]
        public void Sql_remoto_com_where_so_na_subconsulta_nao_reescreve_a_tabela()
        {
            InicioTests.Banco();
            AtualizarBanco.Rodar();
            var nome = "ROTA " + Guid.NewGuid().ToString("N").Substring(0, 8);
            int rota = (int)MySql.WriteMySqlGetId($"insert into rotasclientes (Nome) values ('{nome}')", 0);

            // The where sits only inside the subquery, so the statement would rewrite every row;
            // Executar must return false and leave the inserted route's name unchanged.
            Assert.False(SqlRemotoSeguro.Executar("update rotasclientes set Nome = (select Nome from usuarios where Id = 1)"));
            Assert.Equal(nome, MySql.ReadMySql($"select Nome from rotasclientes where Codigo = {rota}", 0).Rows[0][0]);
        }

        [Fact]
        public void Configuracoes_internas_salvam_a_conexao()
        {
            using var f = new ConfigInternas();
            f.Show();
            Campo<TextBox>(f, "TxtHost").Text = "Servidor1";
            Campo<TextBox>(f, "TxtPorta").Text = "3307";
            Clicar(f, "BtSalvarMysql");

            Config.ConfigSistema = new ConfigSistema();
            Config.Desserealizar();
            // The host comes back lower-cased ("Servidor1" gives "servidor1"), while the port is
            // kept as typed.
            Assert.Equal("servidor1", Config.ConfigSistema.Host);
            Assert.Equal("3307", Config.ConfigSistema.Porta);
        }

        [Fact]
        public void Banco_deste_pc_so_se_instala_marcando_mariadb_e_servidor()
        {
            // This remote host is what the form must put back in TxtHost when Cliente is picked
            // again.
            Config.ConfigSistema.Host = "192.0.2.10";
            using var f = new ConfigInternas();
            f.Show();
            Ui.Esperar(300);
            var instalar = Campo<Button>(f, "BtInstalarBanco");
            Assert.StartsWith("Não instalado neste PC.", Campo<Label>(f, "LbBancoLocal").Text);
            Assert.False(instalar.Enabled);

            // Install needs both MariaDb and Servidor checked; Servidor also puts localhost in
            // TxtHost, and going back to Cliente restores the earlier host and disables the
            // button.
            Campo<RadioButton>(f, "RbMariaDb").Checked = true;
            Campo<RadioButton>(f, "RbServidor").Checked = true;
            Assert.True(instalar.Enabled);
            Assert.Equal("INSTALAR BANCO NESTE PC", instalar.Text);
            Assert.Equal("localhost", Campo<TextBox>(f, "TxtHost").Text);
            Campo<RadioButton>(f, "RbCliente").Checked = true;
            Assert.Equal("192.0.2.10", Campo<TextBox>(f, "TxtHost").Text);
            Assert.False(instalar.Enabled);
        }

        [Fact]
        public void Email_e_WhatsApp_salvam_os_tokens_no_banco()
        {
            AtualizarBanco.CriarBanco();
            AtualizarBanco.Rodar();
            using var f = new ConfigEmailWhatsApp();
            f.Show();
            var token = "tk-" + Guid.NewGuid().ToString("N");
            // The token typed in the sale field must reach both Config.ConfigWhatsApp.ApiKey and
            // the configWhatsApp column of conf.
            Campo<TextBox>(f, "TxtTokenVenda").Text = token;
            Clicar(f, "BtSalvarWhatsApp");

            Assert.Equal(token, Config.ConfigWhatsApp.ApiKey);
            Assert.True(MySql.ReadMySql("select configWhatsApp from conf", 0).Rows[0][0].ToString().IndexOf(token, StringComparison.Ordinal) >= 0);
        }

        [Fact]
        public void Impressora_escolhida_fica_gravada()
        {
            AtualizarBanco.CriarBanco();
            AtualizarBanco.Rodar();
            using var f = new ConfigImpressao();
            f.Show();
            var cb = Campo<ComboBox>(f, "CbTermica");
            var nome = "Termica " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // A made-up name is added and selected with no save click, so the Salvo label and this
            // PC's configImpr row (Id = Global.MyId) show that selecting alone saves.
            cb.Items.Add(nome);
            cb.SelectedItem = nome;

            Assert.StartsWith("Salvo", Campo<Label>(f, "LbSub").Text);
            Assert.True(MySql.ReadMySql($"select Termica from configImpr where Id = {Global.MyId}", 0).Rows[0][0].ToString().IndexOf(nome, StringComparison.Ordinal) >= 0);
        }

        [Fact]
        public void Senha_do_banco_errada_nao_e_usada_nesta_maquina()
        {
            using var f = new SenhaBancoForm();
            f.Show();
            // A wrong password must be refused by both BtUsar and BtTestar, and BtUsar must not
            // write SenhaBanco.dat.
            f.TxtSenha.Text = "nao-e-a-senha-123";
            f.BtUsar.PerformClick();

            Assert.StartsWith("A senha não entrou", f.LbStatus.Text);
            Assert.False(File.Exists(Path.Combine(pasta, "SenhaBanco.dat")));
            f.BtTestar.PerformClick();
            Assert.StartsWith("A senha não entrou", f.LbStatus.Text);
        }

        // ---------- rules ----------

        [Fact]
        public void Licenca_de_outra_maquina_nao_abre()
        {
            Config.OpçaoAcess.IdUnico = Guid.NewGuid();
            Config.OpçaoAcess.Acess = true;
            Config.SetIdUnico();
            // The round trip has to succeed under one machine id first, so the failure below can
            // only come from the changed id.
            Assert.True(Config.Criptrografar());
            Assert.True(Config.Discriptrografar());

            // Chave.eas of another install: same Infor.eas, other machine id.
            Config.OpçaoAcess.IdUnico = Guid.NewGuid();
            Config.SetIdUnico();
            Assert.False(Config.Discriptrografar());
        }

        [Fact]
        public void Backup_criptografado_volta_igual_e_alterado_nao_abre()
        {
            var (publica, privada) = CriptoBackup.GerarChaves("senha-forte-1");
            string origem = Path.Combine(pasta, "b.sql"), cifrado = origem + CriptoBackup.Extensao, volta = Path.Combine(pasta, "volta.sql");
            File.WriteAllText(origem, "INSERT INTO clientes VALUES (1,'Ana');");
            CriptoBackup.Criptografar(origem, cifrado, publica);

            CriptoBackup.Descriptografar(cifrado, volta, privada, "senha-forte-1");
            Assert.Equal(File.ReadAllText(origem), File.ReadAllText(volta));

            Assert.IsType<CryptographicException>(Falha(() => CriptoBackup.Descriptografar(cifrado, volta, privada, "senha-errada")));
            var bytes = File.ReadAllBytes(cifrado);
            // Flipping one bit 20 bytes from the end alters the ciphertext; decryption must detect
            // it and throw CryptographicException, just as it does for the wrong password.
            bytes[bytes.Length - 20] ^= 1;
            File.WriteAllBytes(cifrado, bytes);
            Assert.IsType<CryptographicException>(Falha(() => CriptoBackup.Descriptografar(cifrado, volta, privada, "senha-forte-1")));
        }

        [Fact]
        public void Backup_do_dia_fica_cifrado_na_pasta_de_backup()
        {
            Config.OpçaoAcess.Cpf = "529.982.247-25";
            // A last backup dated yesterday makes today's backup due.
            Config.ConfigSistema.UltimoBackup = DateTime.Today.AddDays(-1);
            using var principal = new Principal();
            // Reading Handle creates the form's window without showing it.
            _ = principal.Handle;
            // Backup is private and returns a Task; the loop below pumps Ui until it completes.
            var backup = (Task)typeof(Principal).GetMethod("Backup", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(principal, null)!;
            while (!backup.IsCompleted) Ui.Esperar(50);
            // The CPF "529.982.247-25" gives the folder "52998224725", and the file is named after
            // today's abbreviated weekday without a trailing dot; over 1000 bytes counts as a real
            // backup.
            var dia = Path.Combine(@"C:\BrinoNor\Backup", "52998224725", $"{DateTime.Today:ddd}".TrimEnd('.') + ".bsbk");
            Assert.True(new FileInfo(dia).Length > 1000);
            Assert.Equal(DateTime.Today, Config.ConfigSistema.UltimoBackup);
        }

        [Fact]
        public void Cofre_local_le_o_que_gravou_e_arquivo_estragado_da_nulo()
        {
            string arquivo = Path.Combine(pasta, "cofre.dat");
            CofreLocal.Gravar(arquivo, "token secreto");
            Assert.Equal("token secreto", CofreLocal.Ler(arquivo));

            // Three bytes do not form a valid vault file; Ler must return null rather than throw.
            File.WriteAllBytes(arquivo, new byte[] { 1, 2, 3 });
            Assert.Null(CofreLocal.Ler(arquivo));
        }

        [Fact]
        public void Larguras_das_colunas_guardadas_voltam_so_para_a_mesma_tela()
        {
            using var form = new Form { Name = "FrmVenda" };
            using var dgv = new DataGridView();
            dgv.Columns.Add("Qtd", "Qtd");
            dgv.Columns.Add("Qtd2", "Qtd2");
            dgv.Columns["Qtd"].Width = 120;
            // Saved twice under form FrmVenda and key "2", so 140 must replace 120; Qtd2 was never
            // saved and keeps 60, and key "3" restores nothing.
            ColunasDtgv.SetColuna(form, dgv.Columns["Qtd"], "2");
            dgv.Columns["Qtd"].Width = 140;
            ColunasDtgv.SetColuna(form, dgv.Columns["Qtd"], "2");

            dgv.Columns["Qtd"].Width = 50;
            dgv.Columns["Qtd2"].Width = 60;
            ColunasDtgv.GetColuna(form, dgv, "2");
            Assert.Equal(140, dgv.Columns["Qtd"].Width);
            Assert.Equal(60, dgv.Columns["Qtd2"].Width);
            dgv.Columns["Qtd"].Width = 50;
            ColunasDtgv.GetColuna(form, dgv, "3");
            Assert.Equal(50, dgv.Columns["Qtd"].Width);
        }

        [Fact]
        public void Consulta_de_cnpj_sem_chave_do_servidor_nao_consulta()
        {
            // With ChaveCnpj empty, Buscar must fail with the "could not get the key" message and
            // an empty body.
            Config.OpçaoAcess.ChaveCnpj = "";
            var (ok, corpo, erro) = ConsultaCnpj.Buscar("11222333000181").GetAwaiter().GetResult();
            Assert.False(ok);
            Assert.Equal("", corpo);
            Assert.StartsWith("Não consegui buscar a chave", erro);
        }

        [Fact]
        public void Cliente_vira_fornecedor_ligado_uma_vez_so()
        {
            AtualizarBanco.CriarBanco();
            AtualizarBanco.Rodar();
            int cliente = (int)MySql.WriteMySqlGetId("insert into clientes (nome, apelido) values ('Mercado Sol', 'SOL')", 0);
            Assert.True(cliente > 0);

            // The first call creates the supplier and links it both ways; a second call for the
            // same client returns 0 instead of creating another supplier.
            int forn = VinculoCadastro.CriarFornecedorDoCliente(cliente, 1);
            Assert.True(forn > 0);
            Assert.Equal(forn, VinculoCadastro.FornecedorDoCliente(cliente));
            Assert.Equal(cliente, VinculoCadastro.ClienteDoFornecedor(forn));
            Assert.Equal(0, VinculoCadastro.CriarFornecedorDoCliente(cliente, 1));
        }
    }
}
