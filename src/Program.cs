using BrinoNor.Conf;
using Velopack;
using MySqlConnector;
using PdfSharp.Fonts;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace BrinoNor
{
    static class Program
    {
        /// <summary>
        /// Followed by the id of the process that asked for the restart, e.g. /reiniciando:1234.
        /// </summary>
        private const string ArgReiniciando = "/reiniciando:";

        /// <summary>
        /// Aberto pelo Windows com /robo (registro Run ou tarefa agendada).
        /// </summary>
        internal static bool ModoRobo { get; private set; }

        [STAThread]
        static void Main()
        {
            // Atualizações e instalação pelo Velopack.
            VelopackApp.Build()
                .SetAutoApplyOnStartup(true)
                .OnBeforeUninstallFastCallback(_ =>
                {
                    // Desinstalando, o certo é parar de reabrir o robô sozinho pelo Windows.
                    try { ManterLigado.Remover(); } catch { }
                })
                .Run();

            // Relative paths resolve against the executable's folder even when Windows starts the
            // program from another directory.
            try { Environment.CurrentDirectory = AppContext.BaseDirectory; } catch { }

            ModoRobo = Environment.GetCommandLineArgs().Skip(1)
                .Any(a => a.Equals("/robo", StringComparison.OrdinalIgnoreCase));

            // This must run before the single-instance check below. Otherwise the new copy sees
            // the old one still running and exits.
            EsperarCopiaAntigaFechar();

            ApplicationConfiguration.Initialize();

            ThreadPool.GetMinThreads(out int minTrabalho, out int minEntradaSaida);
            // Raises the thread-pool floor to at least 32 and keeps any higher default, so bursts
            // of tasks start without the pool's gradual ramp-up.
            ThreadPool.SetMinThreads(Math.Max(minTrabalho, 32), Math.Max(minEntradaSaida, 32));

            Application.EnableVisualStyles();

            Application.SetCompatibleTextRenderingDefault(false);

            //Ajustar o programa para a resolução correta.
            Responsivo.Instalar();

            //Configurar a fonte por padrão
            PdfSharp.Fonts.GlobalFontSettings.FontResolver = new CustomFontResolver();
            PdfSharp.Fonts.GlobalFontSettings.UseWindowsFontsUnderWindows = true;

            //Verificar se já tem o programa aberto.
            if (System.Diagnostics.Process.GetProcessesByName("BrinoNor").Length > 1)
            {
                // Aberto à mão: avisa a cópia que já está aberta pra mostrar a janela.
                if (!ModoRobo)
                {
                    try
                    {
                        // A missing event is ignored. In robot mode nothing is signalled and the
                        // copy just leaves.
                        if (EventWaitHandle.TryOpenExisting("BrinoNor.MostrarJanela", out EventWaitHandle aberto))
                        { aberto.Set(); aberto.Dispose(); }
                    }
                    catch { }
                }
                // The count includes this process, so more than one means another copy is already
                // running.
                Application.Exit();
                return;
            }

            // A deliberate stop blocks only starts with /robo. A manual start goes on.
            if (ModoRobo && ManterLigado.Parado)
            {
                Application.Exit();
                return;
            }

            Atualizador.ArrumarDepoisDeInstalar();

            if (!Directory.Exists(Global.DiretorioConfigInterno))
                Directory.CreateDirectory(Global.DiretorioConfigInterno);

            // On first run a default file is written so that Desserealizar has something to read.
            if (!File.Exists(Path.Combine(Global.DiretorioConfigInterno, "ConfigSistema.xml")))
                ConfigSistema.SerealizarConfig();

            // If deserialization fails, the program ends without opening any window.
            if (!Config.Desserealizar())
                return;

            MySql.ender_mysql = $"Server = {Config.ConfigSistema.Host};" +
                $"User id = {Config.ConfigSistema.Usuario};" +
                $"{SenhaBanco.ParteConexao}" +
                $"Port = {Config.ConfigSistema.Porta};" +
                $"Database = {Config.ConfigSistema.DataBase};" +
                "Allow User Variables=true;";

            // The file's text is appended as is after the trailing semicolon, so it must hold
            // further options in the same key=value; form.
            if (File.Exists(Global.DiretorioConfigInterno + @"\Conexao.txt"))
                MySql.ender_mysql += File.ReadAllText(Global.DiretorioConfigInterno + @"\Conexao.txt");

            // If decryption fails, access is forced off and the login screen opens instead of the
            // main one.
            if (!Config.Discriptrografar())
                Config.OpçaoAcess.Acess = false;

            //Sempre deixar mais para o final.
            if (Config.OpçaoAcess.Acess == false)
            {
                Application.Run(new Login());
                return;
            }

            var erro = "";

            try
            {
                // The connection is opened only as a test and is closed again right away.
                using (MySqlConnection conectar = new MySqlConnection(MySql.ender_mysql))
                {
                    conectar.Open();
                    MySql.Conexão = true;
                }
            }
            catch (Exception ev)
            {
                erro = ev.Message;
                MySql.Conexão = false;

                // Banco ainda não existe: cria e tenta conectar de novo.
                if (ev is MySqlException excecao && excecao.ErrorCode == MySqlErrorCode.UnknownDatabase && AtualizarBanco.CriarBanco())
                {
                    // The retry happens only for an unknown database and only when CriarBanco
                    // reports success. Other errors go straight to the error screen.
                    try
                    {
                        using var conectar = new MySqlConnection(MySql.ender_mysql);
                        conectar.Open();
                        MySql.Conexão = true;
                        erro = "";
                    }
                    catch (Exception ex)
                    {
                        // The retry's error replaces the first one.
                        erro = ex.Message;
                    }
                }
            }

            if (MySql.Conexão)
            {
                Application.Run(new Principal());
                return;
            }

            // Falhou: mostra a janela de sem conexão com o erro.
            Application.Run(new FormSemConexão(erro));
        }

        /// <summary>
        /// Fecha e abre o programa de novo com os mesmos argumentos. A cópia nova recebe o id desta
        /// e espera ela fechar antes de seguir.
        /// </summary>
        internal static void Reiniciar(bool sairNaHora = false)
        {
            try
            {
                // Environment.ProcessPath is used first, with the Windows Forms path as the
                // fallback when it is null.
                var info = new System.Diagnostics.ProcessStartInfo(Environment.ProcessPath ?? Application.ExecutablePath)
                { UseShellExecute = false, WorkingDirectory = Environment.CurrentDirectory };
                // Older /reiniciando: arguments are dropped, so the new copy receives only this
                // process's id.
                foreach (var a in Environment.GetCommandLineArgs().Skip(1))
                    if (!a.StartsWith(ArgReiniciando, StringComparison.OrdinalIgnoreCase))
                        info.ArgumentList.Add(a);
                info.ArgumentList.Add(ArgReiniciando + Environment.ProcessId);
                System.Diagnostics.Process.Start(info)?.Dispose();
            }
            catch { System.Windows.Forms.Application.Restart(); return; }

            // sairNaHora encerra o processo na hora; senão fecha pelo caminho normal das janelas.
            if (sairNaHora) Environment.Exit(0);
            else System.Windows.Forms.Application.Exit();
        }

        /// <summary>Segura esta cópia até a que pediu o reinício fechar (no máximo 20 s).</summary>
        private static void EsperarCopiaAntigaFechar()
        {
            var pid = Environment.GetCommandLineArgs().Skip(1)
                .FirstOrDefault(a => a.StartsWith(ArgReiniciando, StringComparison.OrdinalIgnoreCase));
            // A missing or malformed id, or this process's own id, means there is nothing to wait
            // for.
            if (pid == null || !int.TryParse(pid[ArgReiniciando.Length..], out var id) || id == Environment.ProcessId)
                return;
            try
            {
                using var anterior = System.Diagnostics.Process.GetProcessById(id);
                // If the old process is already gone, GetProcessById throws and the catch lets
                // startup continue.
                anterior.WaitForExit(20000);
            }
            catch { }
        }
    }
}
