/*
 * Encrypts a file into a backup that only the holder of an RSA private key can read, and reverses
 * it. Criptografar wraps a random AES-256 key with RSA-OAEP-SHA256 and writes a header: signature,
 * format version, 8-byte key code, wrapped key length and bytes, and a 12-byte base nonce. It then
 * encrypts the input with AES-GCM in 1 MiB blocks, each with its own nonce and authenticated data.
 * Descriptografar checks the header against the private key and writes blocks to a temporary file
 * that replaces the destination only after every tag verifies. AbrirBackup adds gzip decompression
 * to produce a .sql file.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

namespace BrinoNor.Conf {
    public static partial class CriptoBackup {
        public const string ChavePublica =
            "MIIBojANBgkqhkiG9w0BAQEFAAOCAY8AMIIBigKCAYEAtgkrmDmoFCQabfysMFMYM28UzNJc4GMceigPWrI8QV4ZNzxbbMAWlQxjGb/fr/HpSHM70zDi6pu1+giooWFXSEp/6mtJ8NFC8/bgvjs3G2Zh1SZxgs6XqvJQofCnreDI2YcDKxywtCOkbnvNaITQviGaH+g947t12Q//GARrHbAs8yoRfcP5OhSMLI8bM3MFNRGt62d256QWr4VlT+GaCAdQkYslS3tjTE9xUEfeUrzC2fw9bETjs6j4uV3Rxz0ABZrkJulcEQExWuvC6vKcS/Uk6K7/0jFK9P0BjfjF3hJQXz9YOBLmdEDBbYFkUOLPCHlX/cGydMZikig2wUN6BEnwG/DitAfA7QOsRB8NStl/c7UZ30Tfmqt+cAMRwuPG8eAQ1Japm81b3Oq/1dLfi9g0aPruWotS8KiJTDMuL/PCh4Sq7W08d+Hj6c+s7NgqKCwp4d6XURqoM3xTH+n88/H4rx3rg8Y64oxNeUIjVPxwv4x0TFDD1mk2HiQd71a5AgMBAAE=";

        public const string Extensao = ".bsbk";
        private const byte VersaoFormato = 1;
        private const int TamanhoBloco = 1 << 20; // 1 MiB por bloco (v1)
        private const int TamanhoNonce = 12;
        private const int TamanhoTag = 16;
        private const int TamanhoChaveAes = 32;   // AES-256

        public static bool Ativo => ChavePublica.Length > 0;

        public static (string ChavePublicaBase64, string ChavePrivadaPem) GerarChaves(string senha) {
            if (senha.Length < 8) throw new ArgumentException("A senha da chave precisa de pelo menos 8 letras.");
            // The private key is exported as encrypted PKCS#8 in PEM form, using AES-256-CBC with
            // a PBKDF2-SHA256 key over 600,000 iterations. The public key is base64
            // SubjectPublicKeyInfo, the form Criptografar expects.
            using var rsa = RSA.Create(3072);
            var publica = Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo());
            var privada = rsa.ExportEncryptedPkcs8PrivateKey(
                senha,
                new PbeParameters(PbeEncryptionAlgorithm.Aes256Cbc, HashAlgorithmName.SHA256, 600_000));
            var pem = new string(PemEncoding.Write("ENCRYPTED PRIVATE KEY", privada));
            return (publica, pem);
        }

        /// <summary>
        /// Takes the first 8 bytes of SHA-256 over the SubjectPublicKeyInfo bytes. Descriptografar
        /// compares it to reject a non-matching private key before any RSA decryption.
        /// </summary>
        private static byte[] CodigoDaChave(byte[] publica) {
            var h = SHA256.HashData(publica);
            return h[..8];
        }

        public static void Criptografar(string origem, string destino) {
            Criptografar(origem, destino, ChavePublica);
        }

        public static void Criptografar(string origem, string destino, string chavePublica) {
            var pubBytes = Convert.FromBase64String(chavePublica.Trim());
            using var rsa = RSA.Create();
            rsa.ImportSubjectPublicKeyInfo(pubBytes, out _);

            var chaveAes = RandomNumberGenerator.GetBytes(TamanhoChaveAes);
            var nonce = RandomNumberGenerator.GetBytes(TamanhoNonce);
            // The try encloses all later steps, so the AES key is zeroed even if RSA or file I/O
            // throws.
            try {
                var chaveEnvelopada = rsa.Encrypt(chaveAes, RSAEncryptionPadding.OaepSHA256);

                using var entrada = File.OpenRead(origem);
                using var saida = File.Create(destino);
                using var bw = new BinaryWriter(saida);

                bw.Write(Assinatura);
                bw.Write(VersaoFormato);
                bw.Write(CodigoDaChave(pubBytes));
                // Stored as a ushort. RSA-OAEP output matches the modulus size, e.g. 384 bytes for
                // a 3072-bit key.
                bw.Write((ushort)chaveEnvelopada.Length);
                bw.Write(chaveEnvelopada);
                bw.Write(nonce);

                using var aes = new AesGcm(chaveAes, TamanhoTag);
                var atual = new byte[TamanhoBloco];
                var proximo = new byte[TamanhoBloco];

                var lidoAtual = LerCheio(entrada, atual);
                long indice = 0;
                while (true) {
                    // Reads one block ahead so the current block knows whether it is the last one.
                    // A short read means end of input, so no look-ahead is tried. For 2.5 MiB the
                    // blocks are 1, 1 and 0.5 MiB, with the third marked last. For exactly 2 MiB
                    // the look-ahead returns 0 and the second block is last. An empty file yields
                    // one zero-length block marked last.
                    var lidoProx = lidoAtual == TamanhoBloco ? LerCheio(entrada, proximo) : 0;
                    bool ultimo = lidoProx == 0;

                    var cripto = new byte[lidoAtual];
                    var tag = new byte[TamanhoTag];
                    // The index and the last flag are authenticated, so reordered, dropped or
                    // trailing-cut blocks fail the tag check on decryption.
                    aes.Encrypt(Nonce(nonce, indice), atual.AsSpan(0, lidoAtual), cripto, tag, Conferencia(indice, ultimo));

                    // Each block is written as a 4-byte length, a ciphertext of that length, and a
                    // 16-byte tag.
                    bw.Write(lidoAtual);
                    bw.Write(cripto);
                    bw.Write(tag);

                    if (ultimo) break;
                    (atual, proximo) = (proximo, atual);
                    lidoAtual = lidoProx;
                    indice++;
                }
            } finally {
                CryptographicOperations.ZeroMemory(chaveAes);
            }
        }

        public static void Descriptografar(string origem, string destino, string privadaPem, string senha) {
            using var rsa = RSA.Create();
            // A wrong password and a file that is not a key both surface as one
            // CryptographicException with a user message.
            try { rsa.ImportFromEncryptedPem(privadaPem, senha); }
            catch (Exception ex) when (ex is CryptographicException or ArgumentException)
                { throw new CryptographicException("Senha da chave errada, ou o arquivo escolhido não é a chave privada do backup."); }
            var pub = rsa.ExportSubjectPublicKeyInfo();

            using var entrada = File.OpenRead(origem);
            using var br = new BinaryReader(entrada);

            if (!br.ReadBytes(Assinatura.Length).AsSpan().SequenceEqual(Assinatura))
                throw new InvalidDataException("Este arquivo não é um backup criptografado do BrinoNor (.bsbk).");
            if (br.ReadByte() != VersaoFormato)
                throw new InvalidDataException("Backup de uma versão mais nova do BrinoNor: abra com a versão mais nova.");

            // The public key derived from the private key must produce the header's code;
            // otherwise the backup was made for another key.
            if (!br.ReadBytes(CodigoDaChave(pub).Length).AsSpan().SequenceEqual(CodigoDaChave(pub)))
                throw new CryptographicException("Este backup foi trancado com OUTRA chave (não com esta chave privada).");

            int tamCh = br.ReadUInt16();
            var chaveEnvelopada = br.ReadBytes(tamCh);
            var nonce = br.ReadBytes(TamanhoNonce);
            // BinaryReader.ReadBytes returns fewer bytes at end of stream, so a short result means
            // the file was cut.
            if (chaveEnvelopada.Length != tamCh || nonce.Length != TamanhoNonce) throw Incompleto();

            var chaveAes = rsa.Decrypt(chaveEnvelopada, RSAEncryptionPadding.OaepSHA256);
            // Plaintext goes to destino + ".parcial" and overwrites destino only after the last
            // block authenticates. On any failure the catch deletes the partial file.
            var parcial = destino + ".parcial";
            try {
                using (var aes = new AesGcm(chaveAes, TamanhoTag))
                using (var saida = File.Create(parcial)) {
                    long indice = 0;
                    while (true) {
                        // Only reached when the file ends right after the header, because later
                        // iterations stop at the block that ends the file.
                        if (entrada.Position >= entrada.Length) throw Incompleto();
                        int tamBloco = br.ReadInt32();
                        // Criptografar never writes a length outside 0 to 1 MiB.
                        if (tamBloco is < 0 or > TamanhoBloco) throw new InvalidDataException("O backup está estragado.");
                        var cripto = br.ReadBytes(tamBloco);
                        var tag = br.ReadBytes(TamanhoTag);
                        if (cripto.Length != tamBloco || tag.Length != TamanhoTag) throw Incompleto();

                        // The last flag comes from reaching end of file. If trailing blocks were
                        // cut off, the flag differs from the one used at encryption and the tag
                        // check fails.
                        bool ultimo = entrada.Position == entrada.Length;
                        var claro = new byte[tamBloco];
                        try {
                            aes.Decrypt(Nonce(nonce, indice), cripto, tag, claro, Conferencia(indice, ultimo));
                        } catch (CryptographicException) {
                            throw new CryptographicException("O backup foi alterado ou está estragado (a conferência não bate).");
                        }
                        // Earlier blocks are written before later ones are verified, which is why
                        // output goes to the partial file.
                        saida.Write(claro);
                        if (ultimo) break;
                        indice++;
                    }
                }

                File.Move(parcial, destino, true);
            } catch {
                try { File.Delete(parcial); } catch { }
                throw;
            } finally {
                CryptographicOperations.ZeroMemory(chaveAes);
            }
        }

        public static string AbrirBackup(string arquivoBsbk, string privadaPem, string senha) {
            var pasta = Path.GetDirectoryName(Path.GetFullPath(arquivoBsbk)) ?? ".";
            var nome = Path.GetFileName(arquivoBsbk);
            // Strips .bsbk, .gz and .sql once each, in that order. "dados.sql.gz.bsbk" becomes
            // "dados", giving "dados.sql", or "dados (2).sql", "dados (3).sql" and so on when
            // those names exist.
            foreach (var fim in new[] { Extensao, ".gz", ".sql" })
                if (nome.EndsWith(fim, StringComparison.OrdinalIgnoreCase))
                    nome = nome[..^fim.Length];
            var destino = Path.Combine(pasta, nome + ".sql");
            for (var n = 2; File.Exists(destino); n++) destino = Path.Combine(pasta, $"{nome} ({n}).sql");

            // The decrypted data is read as gzip. The intermediate file is deleted in every case,
            // and the .sql output is deleted on any failure.
            var resto = destino + ".gz.tmp";
            try {
                Descriptografar(arquivoBsbk, resto, privadaPem, senha);
                using (var entrada = File.OpenRead(resto))
                using (var gz = new GZipStream(entrada, CompressionMode.Decompress))
                using (var saida = File.Create(destino)) {
                    gz.CopyTo(saida);
                }
                return destino;
            } catch {
                try { File.Delete(destino); } catch { }
                throw;
            } finally {
                try { File.Delete(resto); } catch { }
            }
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked, so this loops until the buffer is full or
        /// input ends. A total below the buffer length therefore means end of stream.
        /// </summary>
        private static int LerCheio(Stream s, byte[] buffer) {
            int total = 0, lido;
            while (total < buffer.Length && (lido = s.Read(buffer, total, buffer.Length - total)) > 0)
                total += lido;
            return total;
        }

        /// <summary>
        /// XORs the 64-bit block index, low byte first, into the last 8 bytes of a copy of the base
        /// nonce, giving each block a distinct nonce under one key. Index 1 flips the lowest bit of
        /// the final byte.
        /// </summary>
        private static byte[] Nonce(byte[] nonceBase, long indice) {
            var nonce = (byte[])nonceBase.Clone();
            for (int i = 0; i < 8; i++)
                nonce[TamanhoNonce - 1 - i] ^= (byte)(indice >> (8 * i));
            return nonce;
        }

        /// <summary>
        /// Nine bytes: the index in BitConverter's platform byte order, then 1 for the last block
        /// or 0 otherwise.
        /// </summary>
        private static byte[] Conferencia(long indice, bool ultimo) {
            var m = new byte[9];
            BitConverter.TryWriteBytes(m.AsSpan(0, 8), indice);
            m[8] = ultimo ? (byte)1 : (byte)0;
            return m;
        }

        private static InvalidDataException Incompleto() => new("O backup está incompleto (o arquivo foi cortado).");

        private static readonly byte[] Assinatura = "BSBK"u8.ToArray();
    }
}
