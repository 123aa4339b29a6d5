using System;
using System.Threading;
using System.Threading.Tasks;
using BrinoNor.Conf;

namespace BrinoNor.WhatsApp {
    /// <summary>
    /// Se este computador foi autorizado a usar o WhatsApp. A conclusão fica guardada e vale pelo prazo de
    /// tolerância, contado da última confirmação do servidor. Passado isto, o WhatsApp fica desligado até o
    /// servidor autorizar de novo.
    /// </summary>
    internal static class AcessoWhatsApp {
        /// <summary>Depois de uma confirmação do servidor, a conclusão guardada vale por esse tempo.</summary>
        public static readonly TimeSpan Tolerancia = TimeSpan.FromHours(48);
        /// <summary>Não pergunta de novo ao servidor antes desse tempo desde a última pergunta.</summary>
        private static readonly TimeSpan IntervaloMinimo = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Only one Conferir runs at a time. Waiting callers then see the ultimaPergunta left by
        /// the one before.
        /// </summary>
        private static readonly SemaphoreSlim trava = new(1, 1);
        private static DateTime ultimaPergunta = DateTime.MinValue;
        /// <summary>
        /// Starts as null, so the first Publicar always raises Mudou.
        /// </summary>
        private static bool? publicado;
        /// <summary>Quantas vezes, sem resposta do servidor e sem conclusão guardada, a conferência se agenda de novo.</summary>
        private const int MaxTentativasSemResposta = 5;
        private static int semResposta;

        /// <summary>Avisa quando a liberação muda.</summary>
        public static event Action<bool>? Mudou;

        /// <summary>O servidor respondeu e negou o acesso a este computador.</summary>
        public static event Action? NegadoPeloServidor;

        /// <summary>
        /// Can be replaced, for example in tests. Arguments are CPF, password, program id and
        /// machine name, in that order.
        /// </summary>
        internal static Func<string, string, string, string, Task<(bool Respondeu, bool Permitido, DateTime? Ate)>> Perguntador { get; set; }
            = ServidorCalteNia.PerguntarAcessoWhatsApp;

        /// <summary>Regra pura da conclusão guardada (sem disco nem relógio de verdade). A última confirmação não pode
        /// estar no futuro (com folga de 5 minutos) nem ser mais antiga que a tolerância, e a data do fim da licença,
        /// se houver, não pode ter passado.</summary>
        internal static bool Valido(bool liberadoGuardado, DateTime conferidoUtc, DateTime ateGuardado, DateTime agoraUtc, DateTime hoje) {
            // A confirmation at 10:00 on day 1 stays valid until 10:00 on day 3 (48 h). A
            // confirmation up to 5 minutes ahead of now is still accepted. The end date is
            // compared by day, so it holds through that whole day.
            if (!liberadoGuardado || conferidoUtc == default) return false;
            if (agoraUtc < conferidoUtc.AddMinutes(-5)) return false;
            if (agoraUtc - conferidoUtc > Tolerancia) return false;
            if (ateGuardado != default && hoje.Date > ateGuardado.Date) return false;
            return true;
        }

        public static bool Liberado {
            get {
                var o = Config.OpçaoAcess;
                return Valido(o.WhatsLiberado, o.WhatsConferido, o.WhatsAte, DateTime.UtcNow, DateTime.Today);
            }
        }

        public static string CodigoDoPrograma => Config.OpçaoAcess.IdUnico.ToString();

        /// <summary>Uma pergunta por vez, e não pergunta outra vez passados só uns segundos: chamadas juntas
        /// aproveitam o que a primeira já resolveu, em vez de perguntar de novo.</summary>
        public static async Task<bool> Conferir(bool forcar = false) {
            var pedido = DateTime.UtcNow;
            await trava.WaitAsync();
            try {
                // ultimaPergunta >= pedido means another call asked the server after this one was
                // made, so its answer is reused.
                if (!forcar && (ultimaPergunta >= pedido || pedido - ultimaPergunta < IntervaloMinimo))
                    return Publicar();
                var o = Config.OpçaoAcess;
                bool negado = false;
                // Without CPF and password the server is never asked, and only the stored
                // conclusion is published.
                if (o.Cpf.Length > 0 && o.Senha.Length > 0) {
                    bool respondeu, permitido;
                    DateTime? ate;
                    try { (respondeu, permitido, ate) = await Perguntador(o.Cpf, o.Senha, o.IdUnico.ToString(), Environment.MachineName); }
                    finally { ultimaPergunta = DateTime.UtcNow; } // sempre avança, resposta ou não
                    if (respondeu) {
                        semResposta = 0;
                        o.WhatsLiberado = permitido;
                        o.WhatsConferido = DateTime.UtcNow;
                        o.WhatsAte = ate ?? default;
                        // Persists the new conclusion, so Liberado reads it from now on.
                        Config.Criptrografar();
                        negado = !permitido;
                    } else if (!Liberado) {
                        // Sem conclusão guardada e o servidor não respondeu: tenta de novo em um minuto, até o teto de tentativas.
                        if (++semResposta <= MaxTentativasSemResposta)
                            _ = Task.Delay(TimeSpan.FromMinutes(1)).ContinueWith(_ => Conferir(true), TaskScheduler.Default);
                    }
                }
                var ok = Publicar();
                // The denial is raised after publishing and while still holding the lock. Handler
                // errors are swallowed.
                if (negado) { try { NegadoPeloServidor?.Invoke(); } catch { } }
                return ok;
            }
            finally {
                trava.Release();
            }
        }

        /// <summary>Espera a conferência com o servidor por no máximo este tempo.</summary>
        public static async Task ConferirAntesDeLigar(TimeSpan espera) => await Task.WhenAny(Conferir(), Task.Delay(espera));

        /// <summary>
        /// Mudou is raised only when the published value actually changes.
        /// </summary>
        private static bool Publicar() {
            var agora = Liberado;
            if (publicado != agora) {
                publicado = agora;
                try { Mudou?.Invoke(agora); } catch { }
            }
            return agora;
        }
    }
}
