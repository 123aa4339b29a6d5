/*
 * Manages the password of the MySQL account that the program connects with. Atual decrypts
 * SenhaBanco.dat with DPAPI in LocalMachine scope and caches it in a static field; when the file
 * is missing, unreadable or empty it falls back to the default password. Salvar is the only place
 * that writes the file, and it also refreshes the cache. AlterarNoServidor first logs in with the
 * current stored password, runs ALTER USER for each host row of the account, then saves the new
 * password locally. Testar only tries a connection and changes no state.
 */
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using MySqlConnector;

namespace BrinoNor.Conf {
    /// <summary>
    /// A senha do usuário MySQL é gerada, guardada e trocada pelo programa.
    ///
    /// Guardada com o DPAPI do Windows, presa a este computador.
    /// </summary>
    public static class SenhaBanco {
        /// <summary>
        /// Used when nothing is stored; saving this value deletes the file instead of encrypting
        /// it, so the file never holds the default.
        /// </summary>
        private const string Padrao = "<DEFAULT_DB_PASSWORD>";

        // Entropia fixa do programa, passada ao DPAPI.
        private const string Entropia = "<DPAPI_ENTROPY>";

        /// <summary>
        /// Win32 DPAPI flags: 0x1 forbids any prompt, and 0x4 ties the data to the machine rather
        /// than to one user.
        /// </summary>
        private const int CRYPTPROTECT_UI_FORBIDDEN = 0x1;
        private const int CRYPTPROTECT_LOCAL_MACHINE = 0x4;

        // null até a primeira leitura.
        private static string cache;

        /// <summary>
        /// Same layout as the Win32 DATA_BLOB: byte count first, then a pointer to unmanaged
        /// memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DATA_BLOB { public int cbData; public nint pbData; }

        [DllImport("crypt32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool CryptProtectData(ref DATA_BLOB pDataIn, string szDataDescr, ref DATA_BLOB pOptionalEntropy, nint pvReserved, nint pPromptStruct, int dwFlags, ref DATA_BLOB pDataOut);

        [DllImport("crypt32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool CryptUnprotectData(ref DATA_BLOB pDataIn, nint ppszDataDescr, ref DATA_BLOB pOptionalEntropy, nint pvReserved, nint pPromptStruct, int dwFlags, ref DATA_BLOB pDataOut);

        /// <summary>
        /// Frees buffers that DPAPI allocates for its output, which have to be released with
        /// LocalFree.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern nint LocalFree(nint hMem);

        /// <summary>
        /// Recomputed on each use, so it follows the current value of
        /// Global.DiretorioConfigInterno.
        /// </summary>
        private static string Arquivo => Path.Combine(Global.DiretorioConfigInterno, "SenhaBanco.dat");

        /// <summary>Senha atual. Nunca nula — lê o gravado ou cai na padrão.</summary>
        public static string Atual {
            // The cache is checked first, so the file is read at most once until Salvar replaces
            // the value. Any exception from reading or decrypting is swallowed, and a decrypted
            // empty string also falls through to the default, which is then cached as well.
            get {
                if (cache != null) return cache;
                try {
                    if (File.Exists(Arquivo)) {
                        var bytes = Desproteger(File.ReadAllBytes(Arquivo));
                        var s = Encoding.UTF8.GetString(bytes);
                        if (s.Length > 0) return cache = s;
                    }
                } catch { }

                return cache = Padrao;
            }
        }

        /// <summary>
        /// True only when a value other than the default was read or saved.
        /// </summary>
        public static bool Personalizada => Atual != Padrao;

        /// <summary>Trecho para a connection string. Escapado para senhas com espaço ou aspas.</summary>
        public static string ParteConexao => "Password=" + Escapar(Atual) + ";";

        /// <summary>
        /// Creates the config directory first so that the write below cannot fail for lack of a
        /// folder.
        /// </summary>
        public static void Salvar(string senha) {
            Directory.CreateDirectory(Global.DiretorioConfigInterno);

            // Null, empty or default input all reset to the default: the file is removed and the
            // cache is set, so the next Atual call does not touch the disk.
            if (string.IsNullOrEmpty(senha) || senha == Padrao) {
                if (File.Exists(Arquivo)) File.Delete(Arquivo);
                cache = Padrao;
                return;
            }

            // The cache is set only after the write succeeds; if the write throws, the old value
            // stays in effect.
            File.WriteAllBytes(Arquivo, Proteger(Encoding.UTF8.GetBytes(senha)));
            cache = senha;
        }

        /// <summary>
        /// Draws each character from a 56-symbol alphabet that leaves out 0, 1, I, O, l and o,
        /// using a cryptographic RNG. A length of 0 gives an empty string, and a negative one makes
        /// the StringBuilder throw.
        /// </summary>
        public static string Gerar(int tamanho = 20) {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789";
            var sb = new StringBuilder(tamanho);
            for (int i = 0; i < tamanho; i++) sb.Append(chars[RandomNumberGenerator.GetInt32(chars.Length)]);
            return sb.ToString();
        }

        /// <summary>
        /// Troca a senha no servidor, em todos os hosts da conta, e grava a nova aqui.
        /// </summary>
        public static bool TrocarNoServidor(string novaSenha, out string erro) {
            // Only this entry point checks the minimum length; Gerar's default of 20 passes. A
            // null novaSenha throws here instead of returning an error.
            if (novaSenha.Length < 10) { erro = "Use pelo menos 10 caracteres."; return false; }
            return AlterarNoServidor(novaSenha, out erro);
        }

        /// <summary>
        /// Skips the length check, because the default password is allowed to be shorter.
        /// </summary>
        public static bool VoltarPadraoNoServidor(out string erro) => AlterarNoServidor(Padrao, out erro);

        /// <summary>
        /// The login uses ParteConexao, so the password stored locally must still be valid on the
        /// server for the change to start.
        /// </summary>
        private static bool AlterarNoServidor(string novaSenha, out string erro) {
            erro = "";
            string usr = Config.ConfigSistema.Usuario;
            bool alterado = false;
            string cs = $"Server={Config.ConfigSistema.Host};Port={Config.ConfigSistema.Porta};User Id={usr};{ParteConexao}";

            try {
                using var con = new MySqlConnection(cs);
                con.Open();

                // A conta pode existir em mais de um host (% e localhost): um
                // ALTER USER para cada host em que ela existe em mysql.user.
                var hosts = new List<string>();
                // Parameterized lookup of every host row for the user; the account must be able to
                // read mysql.user.
                using (var q = new MySqlCommand("SELECT Host FROM mysql.user WHERE User = @u", con)) {
                    q.Parameters.AddWithValue("@u", usr);
                    using var r = q.ExecuteReader();
                    while (r.Read()) hosts.Add(r.GetString(0));
                }

                // No rows means nothing was altered, so the local file is left unchanged.
                if (hosts.Count == 0) { erro = "Usuário do banco não encontrado."; return false; }

                // Backslashes and single quotes are doubled so the value fits inside a quoted SQL
                // literal; for example, a'b becomes a''b.
                string esc = novaSenha.Replace("\\", "\\\\").Replace("'", "''");
                foreach (var host in hosts) {
                    string h = host.Replace("\\", "\\\\").Replace("'", "''");
                    string u = usr.Replace("\\", "\\\\").Replace("'", "''");
                    using var cmd = new MySqlCommand($"ALTER USER '{u}'@'{h}' IDENTIFIED BY '{esc}'", con);
                    cmd.ExecuteNonQuery();
                    // Set after the first successful ALTER, so the catch below knows the server
                    // may already hold the new password.
                    alterado = true;
                }

                // Reloads the grant tables after the changes.
                using var fp = new MySqlCommand("FLUSH PRIVILEGES", con);
                fp.ExecuteNonQuery();
            } catch (Exception ex) { erro = ex.Message; if (alterado) Salvar(novaSenha); return false; }

            // The new password is saved locally once any ALTER USER has run, even if a later step fails.
            Salvar(novaSenha);
            return true;
        }

        /// <summary>
        /// Opens a separate connection with the given password and an 8-second timeout; it does not
        /// save anything or touch the cache.
        /// </summary>
        public static bool Testar(string senha, out string erro) {
            erro = "";
            try {
                var cs = $"Server={Config.ConfigSistema.Host};Port={Config.ConfigSistema.Porta};User Id={Config.ConfigSistema.Usuario};Password={Escapar(senha)};Connection Timeout=8;";
                using var con = new MySqlConnection(cs);
                con.Open();
                return true;
            } catch (Exception ex) { erro = ex.Message; return false; }
        }

        /// <summary>Põe a senha entre aspas quando ela tem caractere que a connection string interpreta.</summary>
        private static string Escapar(string s) {
            // A password with none of ; = " ' or space goes in unchanged. Otherwise it is wrapped
            // in double quotes with inner double quotes doubled, so a"b c becomes "a""b c".
            if (s.IndexOfAny(new[] { ';', '=', '"', '\'', ' ' }) < 0) return s;
            return "\"" + s.Replace("\"", "\"\"") + "\"";
        }

        private static byte[] Proteger(byte[] dados) => Dpapi(dados, true);
        private static byte[] Desproteger(byte[] dados) => Dpapi(dados, false);

        /// <summary>
        /// The fixed entropy is turned into UTF-8 bytes on each call, so protect and unprotect
        /// always use the same bytes.
        /// </summary>
        private static byte[] Dpapi(byte[] dados, bool proteger) {
            var ent = Encoding.UTF8.GetBytes(Entropia);
            // LocalMachine scope lets any Windows user on this computer decrypt the file, but not
            // another machine; a wrong entropy or an altered file makes Unprotect throw.
            return proteger ? ProtectedData.Protect(dados, ent, DataProtectionScope.LocalMachine) : ProtectedData.Unprotect(dados, ent, DataProtectionScope.LocalMachine);

            var ina = new DATA_BLOB { cbData = dados.Length, pbData = Marshal.AllocHGlobal(dados.Length) };
            var inb = new DATA_BLOB { cbData = ent.Length, pbData = Marshal.AllocHGlobal(ent.Length) };
            var outb = new DATA_BLOB();

            try {
                Marshal.Copy(dados, 0, ina.pbData, dados.Length);
                Marshal.Copy(ent, 0, inb.pbData, ent.Length);

                // LOCAL_MACHINE: qualquer usuário deste computador lê, nenhuma
                // outra máquina lê. Sem interface com o usuário.
                int dpapi = CRYPTPROTECT_UI_FORBIDDEN | CRYPTPROTECT_LOCAL_MACHINE;
                bool ok = proteger
                    ? CryptProtectData(ref ina, "BrinoNor", ref inb, 0, 0, dpapi, ref outb)
                    : CryptUnprotectData(ref ina, 0, ref inb, 0, 0, CRYPTPROTECT_UI_FORBIDDEN, ref outb);

                if (!ok) throw new Win32Exception(Marshal.GetLastWin32Error());

                var r = new byte[outb.cbData];
                Marshal.Copy(outb.pbData, r, 0, outb.cbData);
                return r;
            } finally {
                Marshal.FreeHGlobal(ina.pbData);
                Marshal.FreeHGlobal(inb.pbData);
                if (outb.pbData != 0) LocalFree(outb.pbData);
            }
        }
    }
}
