/*
 * Starts the application and its start page for real and checks where each menu entry, tile and
 * button leads. The constructor points Global.DiretorioConfigInterno at a new, empty temp folder
 * for every test, so config files from other runs are never seen. Menu checks click a button found
 * by field name, wait briefly, and read the type name of the form then docked in the target panel.
 * Banco connects to and creates the database, and FerramentasTests calls it too.
 */
using System.Reflection;
using BrinoNor;
using BrinoNor.Conf;

namespace BrinoNor.Tests
{
    public class InicioTests
    {
        public InicioTests()
        {
            Global.DiretorioConfigInterno = Path.Combine(Path.GetTempPath(), "inicio-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Global.DiretorioConfigInterno);
            Ui.FecharDialogos();
        }

        /// <summary>
        /// Only non-public instance fields are found here, unlike the helper in FerramentasTests.
        /// </summary>
        static T Campo<T>(object dono, string nome) =>
            (T)dono.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(dono)!;

        [Fact]
        public void Sem_licenca_o_inicio_abre_o_Login()
        {
            Form aberto = null;
            // Main runs its own message loop and blocks. This timer ticks inside that loop,
            // records the first non-modal form and closes it, which lets Main return.
            var vigia = new System.Windows.Forms.Timer { Interval = 100 };
            vigia.Tick += (_, _) =>
            {
                var f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => !x.Modal);
                if (f == null) return;
                aberto = f;
                vigia.Stop();
                f.Close();
            };
            vigia.Start();

            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null);

            Assert.IsType<Login>(aberto);
            // Access stays off, and ConfigSistema.xml is written to the fresh folder.
            Assert.False(Config.OpçaoAcess.Acess);
            Assert.True(File.Exists(Path.Combine(Global.DiretorioConfigInterno, "ConfigSistema.xml")));
        }

        /// <summary>Each menu entry of Inicio and the screen it opens.</summary>
        internal static readonly (string botao, string tela)[] Telas =
        {
            ("vendaToolStripMenuItem", "VendasRapido.VendaPadrão"), ("TabVendastoolStripMenuItem1", "TabVendas.TabVendas"),
            ("RelatVendastoolStripMenuItem1", "Acertos.Acertos"), ("RelatoriosMensaistoolStripMenuItem", "Acertos.RelatoriosMensais"),
            ("PedidosExelMenuItem", "PlanilhaOnline.TelaFolha"), ("PromocaoToolStripMenuItem", "Promoçao.ListPromoção"),
            ("compraToolStripMenuItem", "Compra.CompraPadrão"), ("PlanilhaComprasToolStripMenuItem", "TabCompra.TabCompras"),
            ("RelatoriosComprasToolStripMenuItem", "Acertos.Acertos"), ("ComprasMensaisToolStripMenuItem", "AcertosMensais.Pedidos"),
            ("RelNFeToolStripMenuItem1", "Nfe.RelatoriosNfe"), ("ManifestoToolStripMenuItem1", "Nfe.ManifestoDest"),
            ("BoletosToolStripMenuItem1", "Boletos.RelatoriosBoletos"), ("clientesToolStripMenuItem", "Cliente.Clientes"),
            ("produtosToolStripMenuItem", "Prod.Produtos"), ("fornecedoresToolStripMenuItem", "Forn.Funcionarios"),
            ("funcionariosToolStripMenuItem", "Func.Funcionarios"), ("importarExelToolStripMenuItem", "Exel.Importar_Exel"),
            ("FerramentasToolStripMenuItem1", "Gastos.Ferramentas"), ("configuraçõesToolStripMenuItem", "Conf.Configuraçoes"),
        };

        /// <summary>Inicio docked in a window, as Principal hosts it.</summary>
        static Inicio NaJanela(Form janela)
        {
            var inicio = new Inicio(new Button()) { TopLevel = false, Dock = DockStyle.Fill, Visible = true };
            janela.Controls.Add(inicio);
            janela.Show();
            // Gives Inicio 300 ms to load before its menus are clicked.
            Ui.Esperar(300);
            return inicio;
        }

        /// <summary>Clicks each button of the menu and names the screen then open in its panel.</summary>
        static List<string> Abrir(Control menu, Panel painel, (string botao, string tela)[] entradas) => entradas.Select(e =>
        {
            Campo<Button>(menu, e.botao).PerformClick();
            Ui.Esperar(50);
            // Returns null when a click leaves the panel without a form, which fails the list
            // comparison. The BrinoNor. prefix is removed to match the expected names.
            return painel.Controls.OfType<Form>().FirstOrDefault()?.GetType().FullName.Replace("BrinoNor.", "");
        }).ToList();

        internal static void Banco()
        {
            Ui.Conectar();
            // CriarBanco must return true; FerramentasTests runs AtualizarBanco.Rodar after this.
            Assert.True(AtualizarBanco.CriarBanco());
        }

        [Fact]
        public void Cada_entrada_do_menu_abre_sua_tela_e_o_logo_leva_ao_tecnico()
        {
            Banco();
            using var janela = new Form { Size = new Size(1280, 800) };
            var inicio = NaJanela(janela);
            var painel = Campo<Panel>(inicio, "panelFormularios");

            // The screens must come out in the same order as Telas.
            Assert.Equal(Telas.Select(x => x.tela), Abrir(inicio, painel, Telas));

            // Back home, a double-click on the logo shows the hidden box; the database password opens the database console.
            Campo<Button>(inicio, "inicioToolStripMenuItem").PerformClick();
            typeof(Inicio).GetMethod("PictureBox1_DoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(inicio, new object[] { null, EventArgs.Empty });
            var senha = Campo<TextBox>(inicio, "TxtSenha");
            Assert.True(senha.Visible);
            senha.Text = SenhaBanco.Atual;
            Ui.Fechados.Clear();
            typeof(Inicio).GetMethod("TxtSenha_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(inicio, new object[] { senha, new KeyEventArgs(Keys.Enter) });
            Assert.Contains(Ui.Fechados, f => f.StartsWith("MySqlBank"));
            // Disposes every form opened besides the host window, so later tests start without
            // them.
            foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f != janela).ToList()) f.Dispose();
        }

        [Fact]
        public void Atalhos_relogio_recolher_e_cada_entrada_das_configuracoes()
        {
            Banco();
            using var janela = new Form { Size = new Size(1280, 800) };
            var inicio = NaJanela(janela);
            var painel = Campo<Panel>(inicio, "panelFormularios");
            Form Aberta() => painel.Controls.OfType<Form>().FirstOrDefault();

            // Each shortcut tile of the start page opens the screen of its menu entry.
            var telas = new List<string>();
            // ToList copies the tiles first, and each tile is clicked after going back home.
            foreach (var atalho in Campo<FlowLayoutPanel>(inicio, "FlowAtalhos").Controls.OfType<Button>().ToList())
            {
                Campo<Button>(inicio, "inicioToolStripMenuItem").PerformClick();
                atalho.PerformClick();
                Ui.Esperar(50);
                telas.Add(Aberta()?.GetType().Name);
            }
            // There are eight tiles, in this order.
            Assert.Equal(new[] { "VendaPadrão", "CompraPadrão", "TabVendas", "TabCompras", "Acertos", "Clientes", "Produtos", "RelatoriosBoletos" }, telas);

            // The clock button opens the run-now of the tasks.
            Campo<Button>(inicio, "inicioToolStripMenuItem").PerformClick();
            Ui.Fechados.Clear();
            // The clock is the square button with an image in PanelHome; Single fails unless there
            // is exactly one such button.
            Campo<Panel>(inicio, "PanelHome").Controls.OfType<Button>().Single(b => b.Image != null && b.Width == b.Height).PerformClick();
            Assert.Contains(Ui.Fechados, f => f.StartsWith("ExecutarTarefasRapido"));

            // Collapsing the menu leaves the icons alone; a second click opens it again.
            var menu = Campo<Panel>(inicio, "PanelMenu");
            var venda = Campo<Button>(inicio, "vendaToolStripMenuItem");
            int largura = menu.Width;
            Campo<Button>(inicio, "BtRecolher").PerformClick();
            // When collapsed, the menu is narrower and the button text is emptied.
            Assert.True(menu.Width < largura && venda.Text == "");
            Campo<Button>(inicio, "BtRecolher").PerformClick();
            Assert.True(menu.Width == largura && venda.Text != "");

            // CONFIGURAÇÕES: each of its entries opens its screen inside it.
            Campo<Button>(inicio, "configuraçõesToolStripMenuItem").PerformClick();
            // The cast throws if any screen other than Configuraçoes opened.
            var conf = (Configuraçoes)Aberta();
            var painelConf = Campo<Panel>(conf, "PanelFormularios");
            var esperado = new (string botao, string tela)[]
            {
                ("BtImpressoras", "Conf.ConfigImpressao"), ("BtSistema", "Conf.ConfigVendaCompra"), ("BtServicos", "Conf.ConfigEmailWhatsApp"),
                ("BtRedes", "Cliente.Redes"), ("BtRotasClientes", "Cliente.Rotas"), ("BtRotasForn", "Forn.Rotas"), ("BtEmitentes", "Nfe.Usuarios"),
                ("BtCedentes", "Boletos.Usuarios"), ("BtPadraoBoleto", "Boletos.ConfigBoleto"), ("BtApp", "Sincronizacao.TelaSincronizar"),
            };
            // Each entry must open its screen in the configuration screen's own panel, in the
            // listed order.
            Assert.Equal(esperado.Select(x => x.tela), Abrir(conf, painelConf, esperado));
            foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f != janela).ToList()) f.Dispose();
        }
    }
}
