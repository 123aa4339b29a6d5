using System.Diagnostics;

namespace BrinoNor
{
    internal static partial class ManutencaoMemoria
    {
        /// Consumo do processo numa linha: memória em uso, privada, do GC, identificadores e,
        /// onde o Windows os conta, os objetos GDI e USER.
        private static string Medidas()
        {
            using Process p = Process.GetCurrentProcess();
            p.Refresh();
            string gui;
            try { gui = $" gdi {GetGuiResources(p.Handle, 0)} user {GetGuiResources(p.Handle, 1)}"; }
            catch (Exception e) when (e is DllNotFoundException or EntryPointNotFoundException) { gui = ""; }
            return $"ws {MB(p.WorkingSet64)} MB priv {MB(p.PrivateMemorySize64)} MB gc {MB(GC.GetTotalMemory(false))} MB handles {p.HandleCount}{gui}";
        }
    }
}
