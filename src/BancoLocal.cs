using System.Diagnostics;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace BrinoNor
{
    /// <summary>
    /// O MariaDB instalado neste PC pelo BrinoNor (Configurações internas): pasta, porta, ligar,
    /// trocar a porta, liberar no firewall e criar o usuário e o banco. Os scripts rodam no shell
    /// deste sistema com o MariaDB dele (mariadb-install-db / mariadbd).
    /// </summary>
    internal static class BancoLocal
    {
        public static string Pasta => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrinoNor", "MariaDB");
        static string Ini => Path.Combine(Pasta, "my.ini");
        static string Preparo => Path.Combine(Path.GetTempPath(), "BrinoNor", "PreparoMariaDB");

        public static bool Instalado => File.Exists(Ini);

        /// <summary>Porta gravada no my.ini (-1 se não houver).</summary>
        public static int PortaInstalada()
        {
            if (!File.Exists(Ini)) return -1;
            var m = Regex.Match(File.ReadAllText(Ini), @"^\s*port\s*=\s*(\d+)", RegexOptions.Multiline);
            return m.Success ? int.Parse(m.Groups[1].Value) : -1;
        }

        public static async Task<bool> Responde(int porta, int ms)
        {
            if (porta <= 0) return false;
            using var tcp = new TcpClient();
            try
            {
                var conectar = tcp.ConnectAsync("127.0.0.1", porta);
                return await Task.WhenAny(conectar, Task.Delay(ms)) == conectar && tcp.Connected;
            }
            catch { return false; }
        }

        public static bool HostLocal(string host)
        {
            var h = (host ?? "").Trim().ToLowerInvariant();
            return h is "localhost" or "127.0.0.1" or "::1" or "." || h == Environment.MachineName.ToLowerInvariant();
        }

        public static IEnumerable<string> IpsDestePc()
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork && !System.Net.IPAddress.IsLoopback(a.Address))
                    .Select(a => a.Address.ToString()).Distinct().ToList();
            }
            catch { return Array.Empty<string>(); }
        }

        public static bool NomeValido(string nome) => Regex.IsMatch(nome ?? "", "^[A-Za-z0-9_]{1,32}$");
        public static bool BancoValido(string banco) => Regex.IsMatch(banco ?? "", "^[A-Za-z0-9_]{1,64}$");

        public static string FimDoLog(string log, int linhas) =>
            string.Join("\n", (log ?? "").Split('\n').Select(l => l.TrimEnd()).Where(l => l.Length > 0).Reverse().Take(linhas).Reverse());

        /// <summary>O pacote ZIP é do MariaDB para Windows; neste sistema o MariaDB vem do próprio sistema.</summary>
        public static Task<string> Baixar(IProgress<(long Feito, long Total)> progresso, CancellationToken ct) =>
            Task.FromException<string>(new PlatformNotSupportedException("não há pacote do MariaDB para baixar neste sistema (use o MariaDB do sistema)."));

        /// <summary>Abre o ZIP numa pasta de preparo e escreve o arquivo que o banco roda ao ligar pela 1ª vez.</summary>
        public static string Preparar(string zip)
        {
            LimparPreparo();
            Directory.CreateDirectory(Preparo);
            ZipFile.ExtractToDirectory(zip, Path.Combine(Preparo, "pacote"));
            string init = Path.Combine(Preparo, "init.sql");
            File.WriteAllText(init, "DELETE FROM mysql.global_priv WHERE User='';\nFLUSH PRIVILEGES;\n");
            return init;
        }

        public static void LimparPreparo()
        {
            try { if (Directory.Exists(Preparo)) Directory.Delete(Preparo, true); } catch { }
        }

        public static async Task<(int codigo, string log)> RodarComoAdministrador(string nome, string script)
        {
            string pasta = Path.Combine(Path.GetTempPath(), "BrinoNor");
            Directory.CreateDirectory(pasta);
            string arquivo = Path.Combine(pasta, nome + ".sh");
            File.WriteAllText(arquivo, script);
            var psi = new ProcessStartInfo("/bin/sh", "\"" + arquivo + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true };
            using var p = Process.Start(psi)!;
            var saida = p.StandardOutput.ReadToEndAsync();
            var erro = p.StandardError.ReadToEndAsync();
            await Task.Run(() => p.WaitForExit());
            try { File.Delete(arquivo); } catch { }
            return (p.ExitCode, await saida + await erro);
        }

        static string Ligar(string extra = "") =>
            $"nohup mariadbd --defaults-file=\"{Ini}\" {extra} >> \"{Path.Combine(Pasta, "erro.log")}\" 2>&1 &\n";

        static string Parar =>
            $"if [ -f \"{Path.Combine(Pasta, "mariadb.pid")}\" ]; then kill $(cat \"{Path.Combine(Pasta, "mariadb.pid")}\") 2>/dev/null; sleep 3; fi\n";

        public static string IniComPorta(int porta)
        {
            string texto = File.Exists(Ini) ? File.ReadAllText(Ini) : "";
            texto = Regex.Replace(texto, @"^\s*port\s*=\s*\d+", "port=" + porta, RegexOptions.Multiline);
            string temp = Path.GetTempFileName();
            File.WriteAllText(temp, texto);
            return temp;
        }

        public static string ScriptInstalar(string init, int porta)
        {
            string dados = Path.Combine(Pasta, "data");
            return "set -e\n" +
                $"mkdir -p \"{dados}\"\n" +
                $"mariadb-install-db --no-defaults --datadir=\"{dados}\" --auth-root-authentication-method=normal\n" +
                $"cat > \"{Ini}\" <<'FIM'\n[mysqld]\ndatadir={dados}\nport={porta}\nsocket={Path.Combine(Pasta, "mariadb.sock")}\n" +
                $"pid-file={Path.Combine(Pasta, "mariadb.pid")}\nbind-address=0.0.0.0\nlower_case_table_names=1\nFIM\n" +
                Ligar($"--init-file=\"{init}\"");
        }

        public static string ScriptTrocarPorta(string ini) => "set -e\n" + Parar + $"cp \"{ini}\" \"{Ini}\"\n" + Ligar();

        public static string ScriptLigar() => Ligar();

        public static string ScriptLiberarPorta(int porta) =>
            $"if command -v ufw >/dev/null 2>&1; then ufw allow {porta}/tcp; else echo \"Sem firewall neste PC: a porta {porta} já está aberta.\"; fi\n";

        public static async Task<bool> EsperarLigar(int porta, int segundos)
        {
            for (int i = 0; i < segundos; i++)
            {
                if (await Responde(porta, 1000)) return true;
                await Task.Delay(1000);
            }
            return false;
        }

        /// <summary>Banco recém-instalado: root sem senha só daqui; cria o banco e o usuário e põe a senha no root.</summary>
        public static void ConfigurarNovo(int porta, string usr, string senha, string banco)
        {
            using var con = new MySqlConnection($"Server=127.0.0.1;Port={porta};User Id=root;Connection Timeout=10;");
            con.Open();
            using (var cmd = new MySqlCommand($"CREATE DATABASE IF NOT EXISTS `{banco}` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci", con))
                cmd.ExecuteNonQuery();
            CriarUsuario(con, usr, senha, true, true, banco);
            using var root = new MySqlCommand("ALTER USER 'root'@'localhost' IDENTIFIED BY @s", con);
            root.Parameters.AddWithValue("@s", senha);
            root.ExecuteNonQuery();
        }

        /// <summary>Cria (ou acerta a senha de) usr; rede = de qualquer PC ('%'), senão só deste ('localhost').</summary>
        public static void CriarUsuario(MySqlConnection con, string usr, string senha, bool rede, bool admin, string banco)
        {
            if (!NomeValido(usr) || !BancoValido(banco)) throw new ArgumentException("Usuário ou banco inválido.");
            string conta = $"'{usr}'@'{(rede ? "%" : "localhost")}'";
            foreach (var sql in new[]
            {
                $"CREATE USER IF NOT EXISTS {conta} IDENTIFIED BY @s",
                $"ALTER USER {conta} IDENTIFIED BY @s",
                admin ? $"GRANT ALL PRIVILEGES ON *.* TO {conta} WITH GRANT OPTION" : $"GRANT ALL PRIVILEGES ON `{banco}`.* TO {conta}",
                "FLUSH PRIVILEGES"
            })
            {
                using var cmd = new MySqlCommand(sql, con);
                cmd.Parameters.AddWithValue("@s", senha);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
