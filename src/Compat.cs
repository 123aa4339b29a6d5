// What .NET 8 has and Mono's net48 assemblies lack, as extension members, so that the calling
// lines stay as they are.
using System.Runtime.CompilerServices;

namespace BrinoNor
{
    /// <summary>
    /// Sets only the visual styles and GDI+ text rendering that the startup call expects.
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }

    /// <summary>.NET raises CellValueChanged only when a cell's value changes; Mono's text cell raises it for an equal value too, so
    /// a handler that writes its own cell back (GetPedidos' Quant) calls itself until the stack runs out.</summary>
    public class ColunaDeTexto : System.Windows.Forms.DataGridViewTextBoxColumn
    {
        /// <summary>
        /// Every cell of this column uses Celula, so the equality check applies to each row.
        /// </summary>
        public ColunaDeTexto() => CellTemplate = new Celula();

        class Celula : DataGridViewTextBoxCell
        {
            /// <summary>
            /// When the stored value equals the new one, it returns true without calling base, so
            /// no change is raised. Writing 5 over 5 stops here, while 6 over 5 goes through.
            /// </summary>
            protected override bool SetValue(int linha, object valor) => Equals(GetValue(linha), valor) || base.SetValue(linha, valor);
        }
    }

    internal static class Compat
    {
        /// <summary>
        /// Weak keys let a text box be collected together with its placeholder. The table only
        /// backs PlaceholderText.
        /// </summary>
        private static readonly ConditionalWeakTable<TextBox, string> Placeholders = new();

        extension(Environment)
        {
            public static int ProcessId => System.Diagnostics.Process.GetCurrentProcess().Id;
            public static string ProcessPath => System.Reflection.Assembly.GetEntryAssembly()?.Location;
            // Converts timestamp ticks to milliseconds, multiplying before dividing to keep
            // precision: 25,000,000 ticks at 10,000,000 per second give 2,500 ms.
            public static long TickCount64 => System.Diagnostics.Stopwatch.GetTimestamp() * 1000 / System.Diagnostics.Stopwatch.Frequency;
        }

        extension(TextBox caixa)
        {
            /// <summary>Kept per text box; Mono's TextBox has no cue text, so it is only stored and read back.</summary>
            public string PlaceholderText
            {
                get => Placeholders.TryGetValue(caixa, out var texto) ? texto : "";
                // ConditionalWeakTable.Add throws on a key it already has, so the old entry is
                // removed first. A null value is stored as empty text.
                set { Placeholders.Remove(caixa); Placeholders.Add(caixa, value ?? ""); }
            }
        }

        extension(File)
        {
            public static void Move(string origem, string destino, bool overwrite)
            {
                // The delete and the move are two steps, so the destination is briefly absent.
                // Without overwrite, an existing destination makes File.Move throw.
                if (overwrite && File.Exists(destino)) File.Delete(destino);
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

        extension(Application)
        {
            /// <summary>Mono has no high-DPI modes; only read for a log line.</summary>
            public static string HighDpiMode => "DpiUnaware";
        }

        extension(Control controle)
        {
            // A fixed 96 is the 100% scale, so any DPI-based sizing gets a factor of 1.
            public int DeviceDpi => 96;
        }

        extension<T>(IEnumerable<T> fonte)
        {
            // Sorts with the default comparer through OrderBy, lazily.
            public IEnumerable<T> Order() => fonte.OrderBy(x => x);
            public IEnumerable<T[]> Chunk(int tamanho)
            {
                var lote = new List<T>(tamanho);
                // ToArray copies the batch, so clearing the list for the next one does not change
                // what was yielded. With 7 items and size 3 it yields 3, 3, then 1.
                foreach (var x in fonte) { lote.Add(x); if (lote.Count == tamanho) { yield return lote.ToArray(); lote.Clear(); } }
                if (lote.Count > 0) yield return lote.ToArray();
            }
            // Sorts the whole sequence and takes its first item. Empty input gives default(T)
            // instead of throwing, and among ties the earliest item wins.
            public T MinBy<K>(Func<T, K> chave) => fonte.OrderBy(chave).FirstOrDefault();
            public T MaxBy<K>(Func<T, K> chave) => fonte.OrderByDescending(chave).FirstOrDefault();
            // Keeps the first item for each key and drops later items whose key was already seen.
            public IEnumerable<T> DistinctBy<K>(Func<T, K> chave) { var vistos = new HashSet<K>(); foreach (var x in fonte) if (vistos.Add(chave(x))) yield return x; }
            public T FirstOrDefault(Func<T, bool> condicao, T padrao) { foreach (var x in fonte) if (condicao(x)) return x; return padrao; }
            // Scans to the end so the last match wins. With no match it returns the given default.
            public T LastOrDefault(Func<T, bool> condicao, T padrao) { var r = padrao; foreach (var x in fonte) if (condicao(x)) r = x; return r; }
            public IEnumerable<(T First, U Second)> Zip<U>(IEnumerable<U> outra) => fonte.Zip(outra, (a, b) => (a, b));
        }

        private static readonly Random Compartilhado = new();

        extension(Random)
        {
            // Every read returns the one instance created when the class was first used.
            public static Random Shared => Compartilhado;
        }

        extension(Convert)
        {
            // BitConverter gives "0A-FF", and removing the dashes leaves the uppercase "0AFF".
            public static string ToHexString(byte[] bytes) => BitConverter.ToString(bytes).Replace("-", "");
        }

        extension(System.Security.Cryptography.RandomNumberGenerator)
        {
            public static byte[] GetBytes(int quantos)
            {
                var bytes = new byte[quantos];
                using var rng = System.Security.Cryptography.RandomNumberGenerator.Create();
                rng.GetBytes(bytes);
                return bytes;
            }
        }

        extension(System.Net.Mail.MailAddress)
        {
            public static bool TryCreate(string endereco, out System.Net.Mail.MailAddress resultado)
            {
                // A null address throws ArgumentNullException, which is an ArgumentException, so
                // it returns false as well.
                try { resultado = new System.Net.Mail.MailAddress(endereco); return true; }
                catch (Exception ex) when (ex is FormatException or ArgumentException) { resultado = null; return false; }
            }
        }

        extension(System.Security.Cryptography.X509Certificates.X509Certificate2 certificado)
        {
            // Base64 breaks lines every 76 characters. Those CRLF breaks become LF, and the text
            // is wrapped in the certificate markers.
            public string ExportCertificatePem() =>
                "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(certificado.RawData, Base64FormattingOptions.InsertLineBreaks).Replace("\r\n", "\n") + "\n-----END CERTIFICATE-----";
        }

        extension(System.Security.Cryptography.Rfc2898DeriveBytes)
        {
            public static byte[] Pbkdf2(byte[] senha, byte[] sal, int iteracoes, System.Security.Cryptography.HashAlgorithmName algoritmo, int tamanho)
            {
                using var k = new System.Security.Cryptography.Rfc2898DeriveBytes(senha, sal, iteracoes, algoritmo);
                return k.GetBytes(tamanho);
            }
        }

        extension(Enum)
        {
            public static T[] GetValues<T>() where T : struct, Enum => (T[])Enum.GetValues(typeof(T));
        }

        extension(char)
        {
            // Accepts only '0' through '9'. Other Unicode digits return false.
            public static bool IsAsciiDigit(char c) => c >= '0' && c <= '9';
        }

        extension(System.IO.Stream fluxo)
        {
            public void ReadExactly(byte[] buffer)
            {
                // Read can return fewer bytes than asked for, so it loops until the buffer is
                // full. A read of 0 means the stream ended first, and that throws.
                for (int lidos = 0, n; lidos < buffer.Length; lidos += n)
                    if ((n = fluxo.Read(buffer, lidos, buffer.Length - lidos)) == 0) throw new System.IO.EndOfStreamException();
            }
        }

        extension(System.Security.Cryptography.X509Certificates.X509Certificate2)
        {
            /// <summary>A PEM certificate plus its RSA key (PKCS#1 or PKCS#8 PEM); Mono has no PEM import, so the DER is read here.</summary>
            public static System.Security.Cryptography.X509Certificates.X509Certificate2 CreateFromPemFile(string certPemFilePath, string keyPemFilePath)
            {
                // Drops every line that starts with dashes and joins the rest, so a file with
                // several PEM blocks would merge them into one.
                static byte[] Der(string pem) => Convert.FromBase64String(string.Concat(pem.Split('\n').Where(l => !l.StartsWith("-----")).Select(l => l.Trim())));
                // Reads a DER length at p and moves p past it. Below 0x80 the byte is the length
                // itself. In long form the low bits give the byte count: 0x82 0x01 0x00 reads two
                // bytes, giving 256.
                static int Len(byte[] d, ref int p) { int n = d[p++]; if (n < 0x80) return n; int k = n & 0x7f; n = 0; while (k-- > 0) n = n << 8 | d[p++]; return n; }
                static byte[] Int(byte[] d, ref int p, int tam)
                {
                    // Skips the tag byte and reads the length. It then drops leading zero bytes
                    // but keeps at least one, and left-pads with zeros to tam. Content 00 C3
                    // becomes C3 with tam 0, and 00 C3 with tam 2.
                    p++; int n = Len(d, ref p);
                    var v = d.Skip(p).Take(n).SkipWhile((b, i) => b == 0 && i < n - 1).ToArray(); p += n;
                    return tam > v.Length ? new byte[tam - v.Length].Concat(v).ToArray() : v;
                }
                var cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(Der(File.ReadAllText(certPemFilePath)));
                string pemChave = File.ReadAllText(keyPemFilePath);
                byte[] der = Der(pemChave);
                // p starts after the outer SEQUENCE tag and moves past its length, so it lands on
                // the first element.
                int p = 1; Len(der, ref p);
                if (pemChave.Contains("BEGIN PRIVATE KEY"))
                {   // PKCS#8: version, algorithm, then the PKCS#1 key inside an OCTET STRING.
                    // Skips the version INTEGER and the whole AlgorithmIdentifier SEQUENCE. It
                    // then skips the OCTET STRING header and the inner SEQUENCE header, so p lands
                    // where a PKCS#1 key starts.
                    Int(der, ref p, 0); p++; p += Len(der, ref p); p++; Len(der, ref p); p++; Len(der, ref p);
                }
                // The PKCS#1 version is read past and not used.
                Int(der, ref p, 0);
                // h is half the modulus length, rounded up: a 256-byte modulus gives 128, the size
                // used for P, Q, DP, DQ and InverseQ. D is padded to the full modulus length.
                var n = Int(der, ref p, 0); int h = (n.Length + 1) / 2;
                var par = new System.Security.Cryptography.RSAParameters
                {
                    Modulus = n, Exponent = Int(der, ref p, 0), D = Int(der, ref p, n.Length),
                    P = Int(der, ref p, h), Q = Int(der, ref p, h), DP = Int(der, ref p, h), DQ = Int(der, ref p, h), InverseQ = Int(der, ref p, h)
                };
                var rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
                rsa.ImportParameters(par);
                cert.PrivateKey = rsa;
                return cert;
            }
        }

        extension(System.Text.Encoding)
        {
            // Code page 28591 is ISO-8859-1.
            public static System.Text.Encoding Latin1 => System.Text.Encoding.GetEncoding(28591);
        }

        extension(ThreadPool)
        {
            /// <summary>Mono has no queue length; the busy worker threads are the nearest it shows.</summary>
            public static long PendingWorkItemCount
            {
                get
                {
                    ThreadPool.GetMaxThreads(out int max, out _);
                    ThreadPool.GetAvailableThreads(out int livres, out _);
                    // The count of busy workers: a maximum of 1000 with 990 available gives 10.
                    return max - livres;
                }
            }
        }

        extension(HttpContent conteudo)
        {
            // The token is accepted but not passed on, so it cannot cancel the read.
            public Task<string> ReadAsStringAsync(CancellationToken ct) => conteudo.ReadAsStringAsync();
            public Task<byte[]> ReadAsByteArrayAsync(CancellationToken ct) => conteudo.ReadAsByteArrayAsync();
        }

        extension(System.Net.Sockets.TcpListener ouvinte)
        {
            /// <summary>Mono's accept takes no token: a cancel stops waiting (the owner stops the listener).</summary>
            public async Task<System.Net.Sockets.TcpClient> AcceptTcpClientAsync(CancellationToken ct)
            {
                var aceitar = ouvinte.AcceptTcpClientAsync();
                // A delay of Infinite ends only when ct is cancelled, so WhenAny returns something
                // other than aceitar only on cancel.
                if (await Task.WhenAny(aceitar, Task.Delay(Timeout.Infinite, ct)) != aceitar)
                {
                    // The accept keeps running. If a client arrives after the cancel, that
                    // connection is closed rather than left open.
                    _ = aceitar.ContinueWith(t => { if (t.Status == TaskStatus.RanToCompletion) t.Result.Close(); });
                    throw new OperationCanceledException(ct);
                }
                // Awaiting the finished task rethrows the accept's own exception if it faulted.
                return await aceitar;
            }
        }
    }
    // One HashData per class: extension members of different types with the same signature
    // cannot share a class.
    internal static class CompatMd5
    {
        extension(System.Security.Cryptography.MD5)
        {
            // Creates a new MD5 instance on each call and disposes it after hashing.
            public static byte[] HashData(byte[] dados) { using var h = System.Security.Cryptography.MD5.Create(); return h.ComputeHash(dados); }
        }
    }

    internal static class CompatSha1
    {
        extension(System.Security.Cryptography.SHA1)
        {
            // Creates a new SHA1 instance on each call and disposes it after hashing.
            public static byte[] HashData(byte[] dados) { using var h = System.Security.Cryptography.SHA1.Create(); return h.ComputeHash(dados); }
        }
    }
}
