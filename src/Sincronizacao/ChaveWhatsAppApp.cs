using System;
using System.Security.Cryptography;
using System.Text;
using static BrinoNor.Conf.Config;

namespace BrinoNor.Sincronizacao
{
    /// <summary>
    /// Chave própria do WhatsApp de compras — independente da usada nas vendas.
    /// A marca é um hash SHA-256, que não pode ser revertido.
    /// </summary>
    internal static class ChaveWhatsAppApp
    {
        internal static readonly TimeSpan Validade = TimeSpan.FromHours(24);

        internal static Func<string> Ler = () => ConfigWhatsApp.ApiKeyCompra;

        public static string Limpa(string chave) => (chave ?? "").Trim();

        /// <summary>Identificador estável e privado da chave — é o que permite
        /// detectar que foi trocada e reenviar os grupos.</summary>
        public static string Marca(string chave)
        {
            if (chave.Length == 0) return "";
            // The fixed prefix keeps this fingerprint distinct from a hash of the same key made
            // for another purpose.
            byte[] hash = SHA256.HashData(
                Encoding.UTF8.GetBytes("whatsapp-compras|" + chave));
            // The 64-char hex digest is cut to its first 16 characters, which is enough to tell
            // keys apart without storing the whole hash.
            return Convert.ToHexString(hash).Substring(0, 16);
        }

        /// <summary>
        /// Decide se o grupo precisa ir de novo ao segundo aplicativo:
        ///  - chave nova em relação à já enviada → sim;
        ///  - sem nada enviado ainda → sim;
        ///  - mesma chave, dentro de 24 h e sem "reenviar tudo" → não.
        /// </summary>
        public static bool PrecisaEnviar(string marca, string marcaEnviada,
            DateTime? enviadaEm, bool reenviarTudo, DateTime agora)
        {
            // An empty marca means no key is configured now; a resend is needed only to replace a
            // fingerprint sent earlier, so nothing-to-nothing stays quiet.
            if (marca.Length == 0)
                return marcaEnviada.Length > 0;   // sem chave agora: reenvia só se antes tinha
            bool mesmaChave = marca == marcaEnviada;
            // A missing send time counts as never sent, so it falls through to resending.
            if (!reenviarTudo && mesmaChave && enviadaEm.HasValue)
                return agora - enviadaEm.Value > Validade;
            return true;
        }
    }
}
