/*
 * Static helpers shared across the program. They cover the per-user configuration folder, message
 * boxes, append-only log files and CPF/CNPJ/e-mail checks. The CPF and CNPJ checks strip
 * everything but digits, then recompute both check digits through Digito. Other helpers look up a
 * SEFAZ status description from a text file and test name resolution as a connectivity check.
 * ListUf pairs each state abbreviation with its numeric code, and RootCnpj holds a CNPJ lookup
 * response.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Mail;

namespace BrinoNor
{
    /// <summary>
    /// Valores e verificações que o programa inteiro usa: pasta de configuração, avisos, log,
    /// validação de CPF/CNPJ/e-mail e a lista de UFs.
    /// </summary>
    public static class Global
    {
        /// <summary>Pasta onde ficam ConfigSistema.xml, Infor.eas, Chave.eas e os demais arquivos internos.</summary>
        public static string DiretorioConfigInterno = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrinoNor");

        /// <summary>Id deste computador (MyId.txt), usado nas configurações por máquina.</summary>
        public static int MyId { get; set; } = 1;

        /// <summary>Versão instalada, comparada com a VersaoRecente que o servidor informa.</summary>
        public static int VersaoAtual = 1;

        public class Uf
        {
            public string Nome;
            public int Codigo;
        }

        /// <summary>UFs na mesma ordem dos CbUf das telas, com o código do IBGE.</summary>
        public static List<Uf> ListUf = new[] {
            ("AC", 12), ("AL", 27), ("AP", 16), ("AM", 13), ("BA", 29), ("CE", 23), ("DF", 53), ("ES", 32), ("GO", 52),
            ("MA", 21), ("MT", 51), ("MS", 50), ("MG", 31), ("PA", 15), ("PB", 25), ("PR", 41), ("PE", 26), ("PI", 22),
            ("RJ", 33), ("RN", 24), ("RS", 43), ("RO", 11), ("RR", 14), ("SC", 42), ("SP", 35), ("SE", 28), ("TO", 17)
        }.Select(x => new Uf { Nome = x.Item1, Codigo = x.Item2 }).ToList();

        public static void Aviso(string mensagem)
        {
            MessageBox.Show(mensagem, "BrinoNor", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static bool E_numero(string texto)
        {
            // Parsing uses the current culture. For a null input, Trim is skipped and TryParse
            // returns false.
            return decimal.TryParse(texto?.Trim(), out _);
        }

        /// <summary>Acrescenta a mensagem em Logs\categoria.txt, dentro da pasta de configuração.</summary>
        public static void Log(string mensagem, string categoria)
        {
            // Every error is swallowed, so logging can never break the caller.
            try
            {
                string pasta = Path.Combine(DiretorioConfigInterno, "Logs");
                Directory.CreateDirectory(pasta);
                // Each call appends one line: the time as dd/MM/yyyy HH:mm:ss, a space, then the
                // message.
                File.AppendAllText(Path.Combine(pasta, categoria + ".txt"), $"{DateTime.Now:dd/MM/yyyy HH:mm:ss} {mensagem}{Environment.NewLine}");
            }
            catch { }
        }

        public static bool ValidaEnderecoEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email)) return false;
            try { return new MailAddress(email).Address == email.Trim(); }
            catch { return false; }
        }

        public static bool ValidaCnpj(string cnpj)
        {
            string n = new string((cnpj ?? "").Where(char.IsDigit).ToArray());
            // Inputs with all digits the same, such as 00000000000000, pass the arithmetic but are
            // rejected here.
            if (n.Length != 14 || n.Distinct().Count() == 1) return false;
            return n[12] - '0' == Digito(n, 12, new[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 })
                && n[13] - '0' == Digito(n, 13, new[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 });
        }

        public static bool ValidaCPF(string cpf)
        {
            string n = new string((cpf ?? "").Where(char.IsDigit).ToArray());
            if (n.Length != 11 || n.Distinct().Count() == 1) return false;
            // The weights run 10 down to 2 for the first nine digits, then 11 down to 2 for the
            // first ten. For 11144477735, the first sum is 162, 162 % 11 = 8, so the digit is 11 -
            // 8 = 3. The second sum is 204, 204 % 11 = 6, so the digit is 5. The result is true.
            return n[9] - '0' == Digito(n, 9, Enumerable.Range(2, 9).Reverse().ToArray())
                && n[10] - '0' == Digito(n, 10, Enumerable.Range(2, 10).Reverse().ToArray());
        }

        /// <summary>CPF (11 dígitos) ou CNPJ (14 dígitos).</summary>
        public static bool ValidaDocumento(string documento)
        {
            // Only one test can pass, because each one requires its own digit count (11 or 14).
            return ValidaCPF(documento) || ValidaCnpj(documento);
        }

        private static int Digito(string numeros, int quantos, int[] pesos)
        {
            // Multiplies the first quantos digits by their weights and takes the sum modulo 11. A
            // remainder of 0 or 1 gives 0; otherwise the digit is 11 minus the remainder. For
            // example, sum 102 gives remainder 3 and digit 8.
            int resto = Enumerable.Range(0, quantos).Sum(i => (numeros[i] - '0') * pesos[i]) % 11;
            return resto < 2 ? 0 : 11 - resto;
        }

        public static void OpenBrowser(string endereco)
        {
            // UseShellExecute lets the shell open the address with its default handler. The
            // Process object is disposed at once.
            try { Process.Start(new ProcessStartInfo(endereco) { UseShellExecute = true })?.Dispose(); }
            catch (Exception ex) { Aviso(ex.Message); }
        }

        public static async Task<bool> TestarConexaoInternet()
        {
            try
            {
                // Only resolves the host named in WhapiApi.Endereco; no connection is opened. Any
                // failure, including a bad URI, returns false.
                var enderecos = await Dns.GetHostAddressesAsync(new Uri(WhatsApp.WhapiApi.Endereco).Host);
                return enderecos.Length > 0;
            }
            catch { return false; }
        }

        /// <summary>Descrição do código de status da SEFAZ, lida de TabelaCodigoStatusSefaz_V1.txt (linhas "código;descrição").</summary>
        public static string ObterDescricaoStatusSefaz(int status)
        {
            try
            {
                string caminho = Path.Combine(DiretorioConfigInterno, "TabelaCodigoStatusSefaz_V1.txt");
                if (!File.Exists(caminho)) return "";
                // Returns the first line whose code matches. A missing file, no match or a read
                // error gives "".
                foreach (var linha in File.ReadLines(caminho))
                {
                    // Splits only at the first ';' or tab. For "105 ; texto", status 105 matches
                    // after trimming and "texto" is returned.
                    var partes = linha.Split(new[] { ';', '\t' }, 2);
                    if (partes.Length == 2 && partes[0].Trim() == status.ToString()) return partes[1].Trim();
                }
            }
            catch { }
            return "";
        }

        /// <summary>Resposta da consulta de CNPJ (api.cnpja.com/office).</summary>
        public class RootCnpj
        {
            public Empresa company;
            public Endereco address;
            public List<Registro> registrations = new();
            public List<EmailCnpj> emails = new();

            public class Empresa { public string Name; }
            public class Endereco
            {
                public string street, district, city, details, zip, number, state;
                public int municipality;
            }
            public class Registro { public string number; }
            public class EmailCnpj { public string address; }
        }
    }
}
