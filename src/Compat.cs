// What .NET 8 has and Mono's net48 assemblies lack, as extension members, so that the calling
// lines stay as they are.
using System.Runtime.CompilerServices;

namespace BrinoNor
{
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }

    internal static class Compat
    {
        private static readonly ConditionalWeakTable<TextBox, string> Placeholders = new();

        extension(Environment)
        {
            public static int ProcessId => System.Diagnostics.Process.GetCurrentProcess().Id;
            public static string ProcessPath => System.Reflection.Assembly.GetEntryAssembly()?.Location;
            public static long TickCount64 => System.Diagnostics.Stopwatch.GetTimestamp() * 1000 / System.Diagnostics.Stopwatch.Frequency;
        }

        extension(TextBox caixa)
        {
            /// <summary>Kept per text box; Mono's TextBox has no cue text, so it is only stored and read back.</summary>
            public string PlaceholderText
            {
                get => Placeholders.TryGetValue(caixa, out var texto) ? texto : "";
                set { Placeholders.Remove(caixa); Placeholders.Add(caixa, value ?? ""); }
            }
        }

        extension(File)
        {
            public static void Move(string origem, string destino, bool sobrescrever)
            {
                if (sobrescrever && File.Exists(destino)) File.Delete(destino);
                File.Move(origem, destino);
            }
        }

        extension(System.Security.Cryptography.SHA256)
        {
            public static byte[] HashData(byte[] dados)
            {
                using var sha = System.Security.Cryptography.SHA256.Create();
                return sha.ComputeHash(dados);
            }
        }

        extension(Control controle)
        {
            public int DeviceDpi => 96;
        }
    }
}
