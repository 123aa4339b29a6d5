using System.Collections;
using System.Diagnostics;
using System.Reflection;
using BrinoNor;
using BrinoNor.Conf;

namespace BrinoNor.Tests
{
    /// <summary>
    /// Principal as Program opens it after a login (named to run last). 3 s after the start its Logar asks the
    /// licence server; the stand-in refuses, and Logar calls Application.Exit and shows a message box from a
    /// pool thread. So each Principal is checked and closed well within those 3 s, and the test then waits for
    /// the refusal with no form open: Exit only posts a quit message (pumped away, it stops this thread's timers), and the box is answered.
    /// </summary>
    public class ZzPrincipalTests
    {
        public ZzPrincipalTests()
        {
            Global.DiretorioConfigInterno = Path.Combine(Path.GetTempPath(), "principal-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Global.DiretorioConfigInterno);
            Ui.FecharDialogos();
            InicioTests.Banco();
            // As Program.Main sets it before Principal runs: Logar's pool thread starts at once, not after a ramp-up.
            ThreadPool.GetMinThreads(out int trabalho, out int entradaSaida);
            ThreadPool.SetMinThreads(Math.Max(trabalho, 32), Math.Max(entradaSaida, 32));
        }

        readonly Stopwatch tempo = new();

        /// <summary>Each step starts well before the refusal (3 s after the start); else this Principal is closed and the steps run on a new one.</summary>
        void NoPrazo() { if (tempo.ElapsedMilliseconds >= 2500) throw new TimeoutException("Principal too slow to check before the licence refusal"); }

        static T Campo<T>(object dono, string nome) =>
            (T)dono.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(dono)!;

        static object Chamar(object dono, string nome, params object[] args) =>
            dono.GetType().GetMethod(nome, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(dono, args);

        /// <summary>The Windows Forms timers running on this thread (Mono's X11 driver keeps them per thread).</summary>
        static List<System.Windows.Forms.Timer> Relogios()
        {
            var driver = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI")!.GetField("driver", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
            var fila = driver.GetType().GetMethod("ThreadQueue", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(driver, new object[] { Thread.CurrentThread })!;
            return ((ArrayList)fila.GetType().GetField("timer_list", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(fila)!).Cast<System.Windows.Forms.Timer>().ToList();
        }

        /// <summary>Opens Principal, waits for its first send-queue pass, checks, closes it and lets the refusal pass; up to 5 Principals when one runs out of time.</summary>
        void ComPrincipal(Action<Principal> checar)
        {
            for (int vez = 1; ; vez++)
            {
                try { UmPrincipal(checar); return; }
                catch (TimeoutException) when (vez < 5) { }
            }
        }

        void UmPrincipal(Action<Principal> checar)
        {
            foreach (var f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
            Ui.FecharDialogos();
            var relogiosAntes = Relogios();
            // As after a login that let the program in; the licence server's answer 3 s later decides.
            Config.OpçaoAcess.Acess = true;
            tempo.Restart();
            var principal = new Principal();
            try
            {
                principal.Show();
                var envios = Campo<Label>(principal, "LbEnvios");
                while (envios.Text != "Nada pra enviar.." && tempo.ElapsedMilliseconds < 2500) Ui.Esperar(20);
                NoPrazo();
                Assert.Equal("Nada pra enviar..", envios.Text);
                checar(principal);
                NoPrazo();
                // Nothing needs it open (no WhatsApp robot, no app kept open): the close is not held in the tray.
                principal.Close();
                Assert.True(principal.IsDisposed);
            }
            finally
            {
                // Its timers and its handler on the static send-queue timer go with it (only one Principal runs in the program).
                foreach (var f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
                foreach (var r in Relogios().Except(relogiosAntes)) r.Stop();
                typeof(System.Windows.Forms.Timer).GetField("Tick", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(Principal.TimerVerificarAlgoAoVivo, null);
                // The refusal runs on a pool thread and uses the display from there (Exit, then a message box): this thread
                // leaves the display alone, without pumping messages, until access is off and the box is answered.
                while (Config.OpçaoAcess.Acess && tempo.ElapsedMilliseconds < 30000) Thread.Sleep(20);
                for (var fim = tempo.ElapsedMilliseconds + 2000; tempo.ElapsedMilliseconds < fim; Thread.Sleep(20))
                {
                    var caixa = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.Modal);
                    if (caixa == null) continue;
                    Ui.Fechados.Add(caixa.GetType().Name + ": " + caixa.Text);
                    caixa.BeginInvoke((Action)caixa.Close);
                    // Until the box has gone (its thread unmaps it, reading the display), this thread still stays off it.
                    for (var fora = tempo.ElapsedMilliseconds + 5000; caixa.Modal && tempo.ElapsedMilliseconds < fora;) Thread.Sleep(20);
                    break;
                }
                Thread.Sleep(200);
                Ui.FecharDialogos();
                Ui.Esperar(300);
            }
            // The stand-in refused the login ("Cpf ou senha invalido."): access is off.
            Assert.False(Config.OpçaoAcess.Acess);
        }

        [Fact]
        public void Principal_abre_guias_pagamento_e_bandeja_comeca_o_trabalho_e_a_guia_toma_o_nome_da_tela()
        {
            // The first Principal of the run: the start's work (schema steps, settings from the database, task
            // scheduler, app sync; the send queue in ComPrincipal).
            Config.ListRotasClientes.Clear();
            ComPrincipal(principal =>
            {
                Assert.NotEmpty(MySql.ReadMySql("select Passo from brinonor_versao_banco").Rows);
                Assert.Contains(Config.ListRotasClientes, r => r.Nome == "PADRAO");
                Assert.Same(principal, Tarefas.AgendadorTarefas.FormularioPrincipal);
                Assert.True(((System.Windows.Forms.Timer)typeof(Sincronizacao.SincronizadorApp).GetField("timer", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!).Enabled);
            });

            ComPrincipal(principal =>
            {
                // Tabs: Início holds Inicio; the two new tabs open their own; WhatsApp is refused and stays closed.
                var paineis = new[] { "PanelGuia1", "PanelGuia2", "PanelGuia3", "PanelGuia4" }.Select(n => Campo<Panel>(principal, n)).ToArray();
                var guias = new[] { "BtGuia1", "BtGuia2", "BtGuia3", "BtGuia4" }.Select(n => Campo<Button>(principal, n)).ToArray();
                Assert.Single(paineis[0].Controls.OfType<Inicio>());
                for (int i = 1; i < 3; i++)
                {
                    NoPrazo();
                    guias[i].PerformClick();
                    Assert.True(paineis[i].Visible && !paineis[0].Visible);
                    Assert.Single(paineis[i].Controls.OfType<Inicio>());
                }
                NoPrazo();
                guias[3].PerformClick();
                Assert.Contains("MessageBoxForm: WhatsApp BrinoNor", Ui.Fechados);
                Assert.True(paineis[2].Visible && !paineis[3].Visible && paineis[3].Controls.Count == 0);
                guias[0].PerformClick();

                // Payment: the button as a near due date shows it; the billing stand-in answers unpaid, so it stays.
                NoPrazo();
                var pagar = Campo<Button>(principal, "BtPagarConta");
                Chamar(principal, "AvisoPagamento", (int?)3);
                Assert.True(pagar.Visible && pagar.Text.StartsWith("RESTAM 3 DIAS"));
                pagar.PerformClick();
                Assert.Contains(Ui.Fechados, f => f.StartsWith("PagamentoPix"));
                Assert.True(pagar.Visible);

                // Tray: the window goes to the tray and comes back from it.
                NoPrazo();
                var bandeja = Campo<NotifyIcon>(principal, "bandeja");
                Chamar(principal, "IrParaBandeja", false);
                Assert.True(bandeja.Visible && !principal.Visible);
                Chamar(principal, "MostrarDaBandeja");
                Assert.True(!bandeja.Visible && principal.Visible);
            });

            // An entry of the Início tab opens its screen there, and the tab takes the screen's name.
            ComPrincipal(principal =>
            {
                Campo<Button>(Campo<Panel>(principal, "PanelGuia1").Controls.OfType<Inicio>().Single(), "clientesToolStripMenuItem").PerformClick();
                Assert.Equal("  CLIENTES", Campo<Button>(principal, "BtGuia1").Text);
            });
        }

        [Fact]
        public void Fila_de_envios_do_Principal_manda_pelo_gateway()
        {
            using var whapi = Stubs.WhapiServidor.Iniciar();
            WhatsApp.WhapiApi.Endereco = whapi.Endereco;
            MySql.WriteMySql("update conf set configWhatsApp = '{\"ApiKeyCompra\":\"chave-compras\"}'", 0);   // the token Principal reads at its start
            MySql.WriteMySql("insert into MsgEnviarWhatsApp (Cel, Msg, Nome) values ('(66) 99999-0002', 'Pedido da fila', 'SITIO FILA')", 0);
            // Principal's first pass of the send queue sends it, then finds nothing more to send
            try { ComPrincipal(_ => Assert.Equal("Pedido da fila", (string)whapi.MensagensDe("5566999990002").Single()["text"]["body"])); }
            finally { MySql.WriteMySql("delete from MsgEnviarWhatsApp where Msg = 'Pedido da fila'", 0); }
        }
    }
}
