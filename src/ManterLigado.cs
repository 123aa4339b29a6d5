using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace BrinoNor
{
    static class ManterLigado
    {
        /// <summary>
        /// The Run value and the scheduled task share this name, so Instalar and Remover reach both
        /// through one constant.
        /// </summary>
        private const string NomeTarefa = "BrinoNor Robo";
        private const string ChaveRun = @"Software\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// Marca que o robô foi parado de propósito: aberto pelo Windows com /robo, o programa
        /// encontra este arquivo e não sobe.
        /// </summary>
        private static string ArqParada => Path.Combine(Global.DiretorioConfigInterno, "WhatsApp", "robo_parado.flag");

        private static string Exe => Application.ExecutablePath;

        /// <summary>Está ligado sozinho com o Windows?</summary>
        public static bool Instalado
        {
            get
            {
                // A read failure or a missing value counts as not installed.
                try
                {
                    using (var chave = Registry.CurrentUser.OpenSubKey(ChaveRun))
                        return chave?.GetValue(NomeTarefa) is string;
                }
                catch { return false; }
            }
        }

        /// <summary>
        /// Liga: abre com o Windows (registro HKCU\Run — não pede senha de administrador) e uma
        /// tarefa que reabre de 5 em 5 minutos se alguém fechar. Devolve o que faltou, se faltou algo.
        /// </summary>
        public static string Instalar()
        {
            try
            {
                using (var chave = Registry.CurrentUser.CreateSubKey(ChaveRun))
                    chave.SetValue(NomeTarefa, $"\"{Exe}\" /robo");

                // /F replaces a task of the same name, so calling this again does not fail on an
                // existing task. /SC MINUTE with /MO 5 runs it every 5 minutes.
                var erro = Schtasks("/Create", "/F", "/TN", NomeTarefa,
                    "/SC", "MINUTE", "/MO", "5", "/TR", $"\"{Exe}\" /robo");
                return erro.Length > 0 ? "Abre com o Windows, mas não consegui criar a tarefa que reabre a cada 5 minutos: " + erro : "";
            }
            catch (Exception ex) { return ex.Message; }
        }

        /// <summary>
        /// Se o robô estiver instalado apontando pra outro caminho (por exemplo, a versão antiga
        /// que o Velopack apaga na atualização), grava de novo apontando pra este programa.
        /// </summary>
        public static void AtualizarCaminho()
        {
            string atual;
            using (var chave = Registry.CurrentUser.OpenSubKey(ChaveRun)) atual = chave?.GetValue(NomeTarefa) as string;
            // With no value present this does nothing. It rewrites only a value that does not
            // contain this executable's path.
            if (atual == null || atual.Contains(Exe, StringComparison.OrdinalIgnoreCase)) return;
            Instalar();
        }

        /// <summary>Roda o schtasks.exe com os argumentos; devolve o erro, ou vazio se deu certo.</summary>
        private static string Schtasks(params string[] args)
        {
            var psi = new ProcessStartInfo("schtasks.exe") { UseShellExecute = false, CreateNoWindow = true, RedirectStandardError = true, RedirectStandardOutput = true };
            foreach (var a in args) psi.ArgumentList.Add(a);
            using var p = Process.Start(psi);
            if (p == null) return "não abriu o schtasks";
            // Standard error is read to the end before the wait, because waiting first can block
            // once the pipe fills.
            var erro = p.StandardError.ReadToEnd();
            p.WaitForExit(15000);
            return p.ExitCode == 0 ? "" : erro.Trim();
        }

        /// <summary>
        /// Para o robô de verdade: corta o "abrir com o Windows" e a tarefa que reabre a cada 5 minutos
        /// — sem isso o que parecia fechado voltava sozinho.
        /// </summary>
        public static string Remover()
        {
            try
            {
                using (var chave = Registry.CurrentUser.OpenSubKey(ChaveRun, true)) chave?.DeleteValue(NomeTarefa, false);
                // The result is ignored, so a task that does not exist does not turn removal into
                // an error.
                Schtasks("/Delete", "/F", "/TN", NomeTarefa);
                return "";
            }
            catch (Exception ex) { return ex.Message; }
        }

        /// <summary>Marca que o robô foi parado de propósito.</summary>
        public static void MarcarParada()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ArqParada)!);
                File.WriteAllText(ArqParada, DateTime.Now.ToString("O"));
            }
            catch { }
        }

        /// <summary>O robô foi parado de propósito?</summary>
        public static bool Parado => File.Exists(ArqParada);

        /// <summary>Tira a marca de parado.</summary>
        public static void DesmarcarParada()
        {
            try { if (File.Exists(ArqParada)) File.Delete(ArqParada); } catch { }
        }

        /// <summary>Aberto à mão (fora do modo robô), tira a marca de parado.</summary>
        public static void LimparParada()
        {
            // In robot mode the flag is kept, so a start by Windows does not undo a deliberate
            // stop.
            try { if (!Program.ModoRobo && File.Exists(ArqParada)) File.Delete(ArqParada); } catch { }
        }
    }
}
