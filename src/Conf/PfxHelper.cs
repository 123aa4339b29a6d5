using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace BrinoNor.Conf {
    public class PfxHelper {
        /// <summary>
        /// Only the public certificate is written, as PEM text. The private key is never exported.
        /// </summary>
        public static void SalvarCertificadoPublicoEmArquivoCer(X509Certificate2 certificado, string caminhoArquivo) {
            var pemCertificado = certificado.ExportCertificatePem();
            File.WriteAllText(caminhoArquivo, pemCertificado);
        }
        /// <summary>
        /// Valida se a senha do PFX está correta.
        /// </summary>
        /// <param name="caminhoPfx">Caminho para o arquivo PFX.</param>
        /// <param name="senha">Senha a ser validada.</param>
        /// <returns>True se a senha for válida, false caso contrário.</returns>
        public static bool ValidarSenhaDoPfx(string caminhoPfx, string senha) {
            // A missing file shows a message box with the path as its caption, then returns false
            // without trying the password.
            if (!File.Exists(caminhoPfx)) {
                MessageBox.Show("O arquivo PFX não foi encontrado no caminho especificado.", caminhoPfx);
                return false;
            }

            // Any CryptographicException gives false. A damaged or non-PFX file therefore looks
            // the same as a wrong password. Other exceptions propagate to the caller.
            try {
                // Tenta carregar o PFX com a senha fornecida
                using (var cert = new X509Certificate2(caminhoPfx, senha)) {
                    // Se carregar com sucesso, a senha é válida
                    return true;
                }
            } catch (CryptographicException) {
                // Se ocorrer uma falha relacionada à criptografia, a senha provavelmente está incorreta
                return false;
            }
        }
    }
}
