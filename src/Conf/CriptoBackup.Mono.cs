// .NET 8's RSA key formats (SPKI, encrypted PKCS#8, PEM) and AesGcm throw PlatformNotSupported on
// Mono: these same-named types, nested in CriptoBackup so its lines bind to them before System's,
// do that work through BouncyCastle (already a package of the build).
using System.Security.Cryptography;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace BrinoNor.Conf
{
    public static partial class CriptoBackup
    {
        /// <summary>
        /// Holds BouncyCastle key parameters where either half may be null: Create() has none,
        /// ImportSubjectPublicKeyInfo keeps only the public half, and only Create(bits) or
        /// ImportFromEncryptedPem give a private key for Decrypt or the PKCS#8 export.
        /// </summary>
        private sealed class RSA : IDisposable
        {
            private AsymmetricKeyParameter publica, privada;

            /// <summary>
            /// Starts with no key at all; a key has to be imported before Encrypt or Decrypt.
            /// </summary>
            public static RSA Create() => new();

            public static RSA Create(int bits)
            {
                // The bit count goes straight to the BouncyCastle generator, and both halves of
                // the new pair are kept.
                var g = new RsaKeyPairGenerator();
                g.Init(new KeyGenerationParameters(new SecureRandom(), bits));
                var par = g.GenerateKeyPair();
                return new RSA { publica = par.Public, privada = par.Private };
            }

            public byte[] ExportSubjectPublicKeyInfo() => SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(publica).GetEncoded();

            public void ImportSubjectPublicKeyInfo(byte[] dados, out int lidos)
            {
                publica = PublicKeyFactory.CreateKey(dados);
                // Clearing the private half keeps an older private key from pairing with the newly
                // imported public key.
                privada = null;
                // Lidos is always the full length of dados, as the key is parsed from the whole
                // array.
                lidos = dados.Length;
            }

            /// <summary>PBES2: AES-256-CBC with PBKDF2-HMAC-SHA256, as the parameters ask.</summary>
            public byte[] ExportEncryptedPkcs8PrivateKey(string senha, PbeParameters p)
            {
                // A new random 16-byte salt for each export; of the parameters only IterationCount
                // is read, as the cipher and PRF are fixed here.
                var sal = new byte[16];
                new SecureRandom().NextBytes(sal);
                return EncryptedPrivateKeyInfoFactory.CreateEncryptedPrivateKeyInfo(NistObjectIdentifiers.IdAes256Cbc,
                    PkcsObjectIdentifiers.IdHmacWithSha256, senha.ToCharArray(), sal, p.IterationCount, new SecureRandom(), privada).GetEncoded();
            }

            public void ImportFromEncryptedPem(string pem, string senha)
            {
                // Blank lines and the "-----" BEGIN/END lines are dropped, and trimming also
                // strips the '\r' of CRLF text, before the rest is joined into one base64 string.
                var linhas = pem.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("-----"));
                byte[] der;
                // Bad base64 surfaces as ArgumentException, kept apart from the
                // CryptographicException used for a wrong password or an unusable key.
                try { der = Convert.FromBase64String(string.Concat(linhas)); }
                catch (FormatException ex) { throw new ArgumentException(ex.Message, ex); }
                try
                {
                    privada = PrivateKeyFactory.DecryptKey(senha.ToCharArray(), der);
                    // The private key must be an RSA CRT key; the public half is rebuilt from its
                    // modulus and public exponent, so Encrypt works after importing a private key
                    // alone.
                    var k = (RsaPrivateCrtKeyParameters)privada;
                    publica = new RsaKeyParameters(false, k.Modulus, k.PublicExponent);
                }
                catch (Exception ex) when (ex is not CryptographicException) { throw new CryptographicException(ex.Message, ex); }
            }

            /// <summary>
            /// The padding argument is not read: Encrypt always uses the public key and Decrypt the
            /// private key, both with OAEP over SHA-256.
            /// </summary>
            public byte[] Encrypt(byte[] dados, RSAEncryptionPadding padding) => Oaep(true, publica, dados);

            public byte[] Decrypt(byte[] dados, RSAEncryptionPadding padding) => Oaep(false, privada, dados);

            private static byte[] Oaep(bool cifrar, AsymmetricKeyParameter chave, byte[] dados)
            {
                // SHA-256 serves as both the OAEP hash and the MGF1 hash, with no label; the input
                // limit is the key size in bytes minus 66, so 190 bytes for a 2048-bit key.
                var oaep = new OaepEncoding(new RsaEngine(), new Sha256Digest(), new Sha256Digest(), null);
                oaep.Init(cifrar, chave);
                // Bad padding or a wrong key raises InvalidCipherTextException, which is rethrown
                // as CryptographicException.
                try { return oaep.ProcessBlock(dados, 0, dados.Length); }
                catch (InvalidCipherTextException ex) { throw new CryptographicException(ex.Message, ex); }
            }

            public void Dispose() { publica = privada = null; }
        }

        private static class PemEncoding
        {
            /// <summary>
            /// Base64 is wrapped at 64 characters, each line ending in '\n', and the END line has
            /// no trailing newline; 100 bytes give 136 characters, written as lines of 64, 64 and
            /// 8.
            /// </summary>
            public static char[] Write(string rotulo, byte[] dados)
            {
                var b64 = Convert.ToBase64String(dados);
                var sb = new System.Text.StringBuilder("-----BEGIN " + rotulo + "-----\n");
                for (int i = 0; i < b64.Length; i += 64) sb.Append(b64, i, Math.Min(64, b64.Length - i)).Append('\n');
                return sb.Append("-----END " + rotulo + "-----").ToString().ToCharArray();
            }
        }

        private sealed class AesGcm : IDisposable
        {
            private readonly byte[] chave;
            /// <summary>
            /// Tag size in bytes; Rodar passes it to BouncyCastle in bits.
            /// </summary>
            private readonly int tamanhoTag;

            public AesGcm(byte[] chave, int tamanhoTag)
            {
                // The key is copied, so the Dispose wipe only touches this instance's copy and
                // later changes to the caller's array have no effect here.
                this.chave = (byte[])chave.Clone();
                this.tamanhoTag = tamanhoTag;
            }

            public void Encrypt(byte[] nonce, ReadOnlySpan<byte> claro, byte[] cifrado, byte[] tag, byte[] extra)
            {
                // BouncyCastle writes the tag after the ciphertext: 10 plaintext bytes with a
                // 16-byte tag give 26 output bytes, split into 10 for cifrado and 16 for tag.
                var saida = Rodar(true, nonce, claro.ToArray(), extra);
                Array.Copy(saida, 0, cifrado, 0, claro.Length);
                Array.Copy(saida, claro.Length, tag, 0, tamanhoTag);
            }

            public void Decrypt(byte[] nonce, byte[] cifrado, byte[] tag, byte[] claro, byte[] extra)
            {
                // GCM decryption expects the tag at the end of its input, so ciphertext and tag
                // are joined in that order.
                var entrada = new byte[cifrado.Length + tag.Length];
                cifrado.CopyTo(entrada, 0);
                tag.CopyTo(entrada, cifrado.Length);
                byte[] saida;
                // A tag mismatch becomes CryptographicException, and claro stays untouched because
                // output is only copied after a successful DoFinal.
                try { saida = Rodar(false, nonce, entrada, extra); }
                catch (InvalidCipherTextException ex) { throw new CryptographicException(ex.Message, ex); }
                Array.Copy(saida, claro, saida.Length);
            }

            private byte[] Rodar(bool cifrar, byte[] nonce, byte[] entrada, byte[] extra)
            {
                // A new GcmBlockCipher per call keeps no state between operations; extra is the
                // associated data, which is authenticated but not encrypted.
                var gcm = new GcmBlockCipher(new AesEngine());
                gcm.Init(cifrar, new AeadParameters(new KeyParameter(chave), tamanhoTag * 8, nonce, extra));
                // GetOutputSize counts the tag in: input plus tag when encrypting, input minus tag
                // when decrypting.
                var saida = new byte[gcm.GetOutputSize(entrada.Length)];
                int n = gcm.ProcessBytes(entrada, 0, entrada.Length, saida, 0);
                gcm.DoFinal(saida, n);
                return saida;
            }

            /// <summary>
            /// Zeroes this instance's copy of the key; later calls would run with an all-zero key.
            /// </summary>
            public void Dispose() => Array.Clear(chave, 0, chave.Length);
        }
    }
}
