using System.Diagnostics;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BrinoNor
{
    /// Mantenedor da memória do processo. A cada 30 segundos fecha os diálogos
    /// que ficaram escondidos e esquecidos; periodicamente força a coleta de lixo,
    /// às vezes devolve o conjunto de trabalho ao Windows, e registra no log o
    /// consumo antes e depois, junto com as janelas abertas e o resumo do WhatsApp.
    internal static partial class ManutencaoMemoria
    {
        // Uma medida no meio do expediente, depois uma a cada 10 minutos.
        private const int PrimeiraMedida = 4;    // 30 s depois de abrir
        /// <summary>
        /// Tick counter: the first measurement runs on tick 4, then on ticks 24, 44, 64, and so on.
        /// At 30 s per tick, that is one measurement every 10 minutes.
        /// </summary>
        private const int VoltasPorMedida = 20;  // 20 voltas = 10 minutos

        // Formulários escondidos e desde quando estão assim. Depois de um tempo
        // escondidos são fechados, o que dá chance de a form voltar a aparecer antes.
        private sealed class Escondida
        {
            /// <summary>
            /// The default value (DateTime.MinValue) means the form has not been seen hidden yet.
            /// The first sweep that finds it hidden records the time.
            /// </summary>
            public DateTime Desde;
        }
        /// <summary>
        /// The weak table holds no reference to the form, so a form collected without passing
        /// through here takes its entry with it.
        /// </summary>
        private static readonly ConditionalWeakTable<Form, Escondida> escondidas = new();
        private static readonly TimeSpan EscondidaPara = TimeSpan.FromSeconds(90);

        private static System.Windows.Forms.Timer? relogio;
        private static int voltas;
        /// <summary>
        /// 1 while Manter is running on the pool thread. A second measurement that starts in the
        /// meantime gives up without waiting.
        /// </summary>
        private static int medindo;
        private static int medidasFeitas;

        [DllImport("kernel32.dll")]
        private static extern bool SetProcessWorkingSetSize(IntPtr processo, IntPtr minimo, IntPtr maximo);

        [DllImport("user32.dll")]
        private static extern uint GetGuiResources(IntPtr processo, uint tipo);

        /// Liga o relógio que faz a varredura dos diálogos e as medidas de memória.
        public static void Iniciar()
        {
            if (relogio != null)
                return;

            // A WinForms timer fires on the UI thread, so Volta and the dialog sweep can touch
            // forms directly.
            relogio = new System.Windows.Forms.Timer { Interval = 30000, Enabled = true };
            relogio.Tick += (_, _) => Volta();
        }

        private static void Volta()
        {
            voltas++;

            // A failure in the sweep is discarded so it does not stop the timer or block the
            // measurement that follows.
            try { VarrerDialogos(DateTime.Now); } catch { }

            // Ticks 4, 24, 44... satisfy this test. (voltas - 4) % 20 == 0 only counts after tick
            // 4, so ticks before it are never measured.
            if (voltas == PrimeiraMedida || (voltas > PrimeiraMedida && (voltas - PrimeiraMedida) % VoltasPorMedida == 0))
            {
                string janelas;
                // The window and WhatsApp summaries are built here, on the UI thread, before
                // Task.Run. Each one falls back to a fixed text if it fails.
                try { janelas = ResumoJanelas(); } catch { janelas = "janelas ?"; }

                string whats;
                try { whats = WhatsApp.ChatWhatsApp.ResumoMemoria(); } catch { whats = "WhatsApp ?"; }

                // Only the 1st, 4th, 7th... measurement hands the working set back to Windows; the
                // other two in each group only run the GC.
                bool aparar = (medidasFeitas++ % 3) == 0;
                // O GC e a aparada ficam numa thread à parte, sem travar a tela.
                // Os contadores vão antes e depois, para o log mostrar o efeito.
                Task.Run(() => Manter(janelas + " | " + whats, aparar));
            }
        }

        /// Fecha os diálogos que já devolveram um resultado e ficaram escondidos
        /// sem ser descartados por mais tempo que o limite.
        internal static int VarrerDialogos(DateTime agora)
        {
            int fechadas = 0;
            // ToArray takes a snapshot, because Dispose removes the form from OpenForms during the
            // loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                try
                {
                    // Só interessa o diálogo de topo, escondido e já respondido.
                    if (f.IsDisposed || f is Principal || !f.TopLevel || f.Visible || f.DialogResult == DialogResult.None)
                    {
                        escondidas.Remove(f);
                        continue;
                    }

                    var e = escondidas.GetOrCreateValue(f);
                    if (e.Desde == default)
                        e.Desde = agora;

                    // A form only closes on the first sweep after 90 s hidden, which is between 90
                    // and 120 s in practice.
                    if (agora - e.Desde < EscondidaPara)
                        continue;

                    escondidas.Remove(f);
                    f.Dispose();
                    fechadas++;
                }
                catch { }
            }

            return fechadas;
        }

        private static string ResumoJanelas()
        {
            var formas = Application.OpenForms.Cast<Form>().ToArray();
            var tipos = string.Join(", ", formas
                .GroupBy(f => f.GetType().Name)
                .OrderByDescending(g => g.Count())
                .Take(6)
                .Select(g => g.Key + "x" + g.Count()));
            return $"janelas {formas.Length} ({tipos})";
        }

        private static string MB(long bytes) => (bytes / 1048576.0).ToString("0.0");

        private static void Manter(string contexto, bool aparar)
        {
            // Exchange returns the previous value. If it was 1, another measurement is in progress
            // and this one is dropped.
            if (Interlocked.Exchange(ref medindo, 1) == 1)
                return;

            try
            {
                string antes = Medidas();

                // CompactOnce only applies to the next blocking full collection, then goes back to
                // the default.
                GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
                GC.Collect(2, GCCollectionMode.Forced, true, true);
                // The second collection picks up objects released by the finalizers that ran
                // between the two.
                GC.WaitForPendingFinalizers();
                GC.Collect(2, GCCollectionMode.Forced, true, true);

                if (aparar)
                {
                    using Process processo = Process.GetCurrentProcess();
                    // Passing -1 for both limits asks Windows to empty the process working set.
                    // Pages come back on demand as they are used.
                    SetProcessWorkingSetSize(processo.Handle, new IntPtr(-1), new IntPtr(-1));
                }

                Global.Log($"antes: {antes} || depois: {Medidas()}{(aparar ? "" : " (sem devolver ao Windows)")} || {contexto}", "Memoria");
            }
            catch (Exception ex)
            {
                Global.Log("erro ao medir/limpar a memória: " + ex.Message, "Memoria");
            }
            finally
            {
                // The flag is always released in finally, even on exception, so the next
                // measurement is not blocked forever.
                Interlocked.Exchange(ref medindo, 0);
            }
        }
    }
}
