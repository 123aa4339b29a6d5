
namespace BrinoNor.Tarefas
{
    /// <summary>
    /// Relógio de fundo. A cada 30 segundos vê se alguma tarefa venceu. Não decide nada sozinho
    /// além da hora: checa, reserva no banco, e entrega a execução pro ExecutorTarefas.
    /// </summary>
    public static class AgendadorTarefas
    {
        private static System.Windows.Forms.Timer? Timer;
        private static System.Windows.Forms.Form? Principal;

        /// <summary>Evita que o relógio rode duas vezes se a verificação atravessar o intervalo.</summary>
        private static bool Verificando = false;

        /// <summary>Disparado depois que alguma tarefa executa, pra tela de Tarefas recarregar a tabela.</summary>
        public static event Action? Executou;

        /// <summary>Dispara o evento Executou. Só o ExecutorTarefas usa.</summary>
        internal static void AvisarExecutou()
        {
            Executou?.Invoke();
        }

        /// <summary>Formulário principal, pra tarefa que mandou executar também encadear outra.</summary>
        public static Form? FormularioPrincipal => Principal is { IsDisposed: false } ? Principal : null;

        public static void Iniciar(Form principal)
        {
            // A second call keeps the first form and does not replace it.
            if (Timer != null) { return; } // já rodando

            Principal = principal;
            Timer = new System.Windows.Forms.Timer { Interval = 30000 }; // 30 segundos
            // Tick runs on the UI thread and keeps firing while this await is pending, so the
            // Verificando flag is what stops overlapping passes. No lock is needed because every
            // await resumes on the UI thread.
            Timer.Tick += async (s, e) => { await Verificar(); };
            Timer.Start();
        }

        private static async System.Threading.Tasks.Task Verificar()
        {
            if (Verificando || Principal == null || Principal.IsDisposed || !MySql.Conexão) { return; }
            if (ExecutorTarefas.Executando) { return; } // não acumula enquanto uma roda
            Verificando = true;

            try
            {
                // The database read runs off the UI thread so the form stays responsive.
                var tarefas = await System.Threading.Tasks.Task.Run(BancoTarefas.Listar);
                // One timestamp is used for the whole pass, so every task is judged against the
                // same moment.
                var agora = DateTime.Now;

                foreach (var t in tarefas)
                {
                    var horario = t.HorarioDe(agora);
                    if (horario == null) { continue; }
                    if (agora < horario.Value) { continue; } // horário ainda não chegou
                    // This compares the date of the last run with the date of the due time, so a
                    // task runs at most once per calendar day of its schedule.
                    if (t.UltimaExecucao != null && t.UltimaExecucao.Value.Date == horario.Value.Date) { continue; } // já rodou hoje
                    if (t.Acoes.Count == 0) { continue; } // gravada sem ação, entre gravar e escolher

                    // Reserva a vaga antes de rodar. Se outra máquina pegou, esta pula em silêncio.
                    var reservou = await System.Threading.Tasks.Task.Run(() => BancoTarefas.Reservar(t.Id, horario.Value));
                    if (!reservou) { continue; }

                    await ExecutorTarefas.Executar(t, Principal);
                    Executou?.Invoke();
                }
            }
            catch
            {
                // falha de uma verificação não derruba o relógio, tenta de novo em 30 segundos
            }
            finally
            {
                // This is reset even on failure; otherwise one exception would block every later
                // tick.
                Verificando = false;
            }
        }
    }
}
