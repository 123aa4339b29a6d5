// Stand-in for the CalteNia licence/login/Pix/download/backup server (not available): it always refuses.
using System.Net;
using System.Net.Http;

namespace BrinoNor.Conf
{
    internal static class ServidorCalteNia
    {
        /// <summary>Pix charges a test's own call marked paid; every other charge stays unpaid.</summary>
        internal static readonly HashSet<string> PixPagos = new();

        /// <summary>Login refused: the server's answer for an invalid CPF/password (502).</summary>
        public static Task<HttpResponseMessage> Login(Dictionary<string, string> dados, string id)
            => Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("502") });

        /// <summary>Downloads fail: returns the error text ("" would mean OK).</summary>
        public static string BaixarAgora(string arquivo, string destino, Action<int>? progresso)
            => "Servidor da CalteNia indisponível: " + arquivo + " não baixado.";

        public static Task ConfirmarSql(string cpf, string senha, string sql) => Task.CompletedTask;

        /// <summary>Uploads fail with an error text.</summary>
        public static Task<string?> EnviarBackup(string cpf, string senha, string caminho, Action<int> progresso)
            => Task.FromResult<string?>("servidor recusou o envio");

        /// <summary>No CNPJ key is handed out.</summary>
        public static Task<(bool, string)> PerguntarChaveCnpj(string cpf, string senha)
            => Task.FromResult((false, ""));

        public static Task<(bool Sucesso, string IdPix, string CodigoQr, string Mensagem)> CriarPix(string cpf, string senha, string nome)
        {
            var id = Guid.NewGuid().ToString("N");
            return Task.FromResult((true, id, "PIX-" + id, ""));
        }

        /// <summary>A charge answers unpaid ("pending") unless a test marked it paid.</summary>
        public static Task<(bool Sucesso, string Status)> StatusPix(string cpf, string senha, string idPix)
            => Task.FromResult((true, PixPagos.Contains(idPix) ? "approved" : "pending"));

        /// <summary>The server answers and denies WhatsApp access to this PC.</summary>
        public static Task<(bool Respondeu, bool Permitido, DateTime? Ate)> PerguntarAcessoWhatsApp(string cpf, string senha, string programa, string pc)
            => Task.FromResult((true, false, (DateTime?)null));
    }
}
