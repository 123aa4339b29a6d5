/*
 * Filters remote SQL text and runs only what passes. Executar calls Validar, which first uses
 * Separar to split the text on semicolons that are outside quotes and comments, with FimTexto
 * finding where each quoted part ends. Each command is then checked with quoted data blanked by
 * SemTextos: it must start with an allowed verb, contain no forbidden word, have a WHERE outside
 * parentheses if it is an UPDATE, and contain no @@. Accepted commands go to the database in one
 * write, and every outcome except empty input is appended to the log by Registrar.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace BrinoNor.Conf;

/// <summary>
/// Filtro do SQL remoto: só passam criação de tabela e índice, ALTER TABLE,
/// INSERT e UPDATE com WHERE. Palavras perigosas, schemas do próprio MySQL,
/// comentários executáveis e variáveis de sistema tiram o comando do ar.
/// Toda tentativa fica registrada em sql_remoto.log.
/// </summary>
public static class SqlRemotoSeguro
{
    /// Só estes verbos alteram.
    private static readonly Regex Permitido = new(
        @"^(CREATE\s+TABLE|CREATE\s+(UNIQUE\s+)?INDEX|ALTER\s+TABLE|INSERT(\s+IGNORE)?\s+INTO|UPDATE)\s",
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    /// Palavras e schemas que nenhum comando pode conter.
    private static readonly Regex Proibido = new(
        @"\b(DROP|TRUNCATE|RENAME|GRANT|REVOKE|OUTFILE|DUMPFILE|LOAD_FILE|INFILE|SLEEP|BENCHMARK|BLACKHOLE|FEDERATED|CONNECTION|DIRECTORY|DISCARD|TABLESPACE|INFORMATION_SCHEMA|PERFORMANCE_SCHEMA)\b|\b(MYSQL|SYS)\s*\.",
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    /// <summary>
    /// Matched only against text whose literals and parenthesised parts are blanked, so a WHERE
    /// inside a string or a subquery does not count.
    /// </summary>
    private static readonly Regex UpdateComWhere = new(
        @"\bWHERE\b",
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    /// <summary>
    /// Returns the commands, an empty list for null or blank input, or null at the first failed
    /// check, with motivo naming only that failure.
    /// </summary>
    public static List<string>? Validar(string? sql, out string motivo)
    {
        motivo = "";
        var comandos = new List<string>();
        if (string.IsNullOrWhiteSpace(sql))
            return comandos;
        if (!Separar(sql, comandos, out motivo))
            return null;
        foreach (var comando in comandos)
        {
            var analise = SemTextos(comando);
            // The added space lets a bare verb at the end, such as "UPDATE", still satisfy the
            // trailing \s in Permitido. Commands arrive trimmed, so ^ sits on the verb.
            if (!Permitido.IsMatch(analise + " "))
            {
                motivo = "comando não permitido: " + Resumo(comando);
                return null;
            }
            // Runs on the blanked text, so INSERT INTO t VALUES ('DROP') passes because the
            // literal became ''.
            var proibido = Proibido.Match(analise);
            if (proibido.Success)
            {
                motivo = "palavra não permitida (" + proibido.Value.ToUpperInvariant() + "): " + Resumo(comando);
                return null;
            }
            // Example: UPDATE t SET a=(SELECT b FROM u WHERE id=1) has its subquery blanked,
            // leaves no WHERE and is refused.
            if (analise.TrimStart().StartsWith("UPDATE", StringComparison.OrdinalIgnoreCase) && !UpdateComWhere.IsMatch(ForaDeParenteses(analise)))
            {
                motivo = "UPDATE sem WHERE: " + Resumo(comando);
                return null;
            }
            // An @@ inside a quoted string was already removed, so only a bare reference refuses
            // the command.
            if (analise.Contains("@@"))
            {
                motivo = "variável de sistema não permitida: " + Resumo(comando);
                return null;
            }
        }
        return comandos;
    }

    public static bool Executar(string? sql)
    {
        var comandos = Validar(sql, out var motivo);
        if (comandos == null)
        {
            Registrar("RECUSADO - " + motivo + Environment.NewLine + sql);
            return false;
        }
        // Empty input succeeds without touching the database or the log.
        if (comandos.Count == 0)
            return true;

        // Comments were stripped by Separar, so the text sent is exactly what was checked,
        // rejoined with semicolons.
        var ok = MySql.WriteMySql(string.Join(";" + Environment.NewLine, comandos), 1);
        Registrar((ok ? "EXECUTADO" : "ERRO AO EXECUTAR") + Environment.NewLine + string.Join(";" + Environment.NewLine, comandos));
        return ok;
    }

    /// `;` que separa e `;` que está dentro de texto. O falso-separador era a
    /// forma de driblar a checagem.
    private static bool Separar(string sql, List<string> comandos, out string motivo)
    {
        // Quoted parts are copied whole so their ';' never splits, comments collapse to a space,
        // and each outside ';' closes a command.
        motivo = "";
        var sb = new StringBuilder();
        var i = 0;
        while (i < sql.Length)
        {
            var c = sql[i];
            var prox = i + 1 < sql.Length ? sql[i + 1] : '\0';
            if (c is '\'' or '"' or '`')
            {
                var fim = FimTexto(sql, i);
                if (fim < 0)
                {
                    motivo = "aspas sem fechar";
                    return false;
                }
                sb.Append(sql, i, fim - i + 1);
                i = fim + 1;
            }
            else if (c == '/' && prox == '*')
            {
                if (i + 2 < sql.Length && sql[i + 2] is '!' or '+')
                {
                    motivo = "comentário executável (/*!) não permitido";
                    return false;
                }
                var fim = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                if (fim < 0)
                {
                    motivo = "comentário sem fechar";
                    return false;
                }
                sb.Append(' ');
                i = fim + 2;
            }
            else if (c == '#' || (c == '-' && prox == '-' && (i + 2 >= sql.Length || char.IsWhiteSpace(sql[i + 2]))))
            {
                // A line comment skips through its newline. "--" counts only before whitespace or
                // the end, so "a--1" is kept as code.
                var quebra = sql.IndexOf('\n', i);
                i = quebra < 0 ? sql.Length : quebra + 1;
                sb.Append(' ');
            }
            else if (c == ';')
            {
                Adicionar(sb, comandos);
                i++;
            }
            else
            {
                sb.Append(c);
                i++;
            }
        }
        // Flushes the last command when the text has no trailing ';'.
        Adicionar(sb, comandos);
        return true;
    }

    private static void Adicionar(StringBuilder sb, List<string> comandos)
    {
        // Trimming and the length check drop empty pieces, so ";;" or a final ';' add nothing.
        var cmd = sb.ToString().Trim();
        if (cmd.Length > 0)
            comandos.Add(cmd);
        sb.Clear();
    }

    /// Posição da aspa que fecha o texto aberto em `inicio`, ou -1 se não fecha.
    private static int FimTexto(string sql, int inicio)
    {
        // A backslash skips the next character, except between backticks, and a doubled quote is
        // an escape. For 'it''s' the index of the last quote is returned.
        var aspa = sql[inicio];
        var i = inicio + 1;
        while (i < sql.Length)
        {
            var c = sql[i];
            if (c == '\\' && aspa != '`')
            {
                // This can step past the end, and the loop then ends with -1.
                i += 2;
            }
            else if (c == aspa)
            {
                if (i + 1 < sql.Length && sql[i + 1] == aspa)
                    i += 2;
                else
                    return i;
            }
            else
            {
                i++;
            }
        }
        return -1;
    }

    /// Troca cada texto entre aspas por '' e tira as crases dos
    /// identificadores, para a análise não enxergar palavras dentro de dados.
    private static string SemTextos(string cmd)
    {
        var sb = new StringBuilder(cmd.Length);
        var i = 0;
        while (i < cmd.Length)
        {
            var c = cmd[i];
            if (c is '"' or '\'')
            {
                // A literal without a closing quote swallows the rest of the command.
                var fim = FimTexto(cmd, i);
                if (fim < 0)
                    fim = cmd.Length - 1;
                sb.Append("''");
                i = fim + 1;
            }
            else if (c == '`')
            {
                var fim = FimTexto(cmd, i);
                if (fim < 0)
                    fim = cmd.Length - 1;
                // Backticks are dropped but the name is kept, so `mysql`.`user` becomes mysql.user
                // and hits the schema rule.
                sb.Append(cmd, i + 1, Math.Max(0, fim - i - 1));
                i = fim + 1;
            }
            else
            {
                sb.Append(c);
                i++;
            }
        }
        return sb.ToString();
    }

    /// Só o que está fora de parênteses (o WHERE de uma subconsulta não vale para o UPDATE).
    private static string ForaDeParenteses(string analise)
    {
        var sb = new StringBuilder(analise.Length);
        var nivel = 0;
        foreach (var c in analise)
        {
            // The depth rises before appending, so '(' is blanked too. A ')' at depth 0 is kept
            // and never drives the depth negative.
            if (c == '(')
                nivel++;
            sb.Append(nivel == 0 ? c : ' ');
            if (c == ')' && nivel > 0)
                nivel--;
        }
        return sb.ToString();
    }

    private static string Resumo(string cmd)
    {
        var texto = Regex.Replace(cmd, @"\s+", " ").Trim();
        return texto.Length <= 120 ? texto : texto.Substring(0, 120) + "...";
    }

    private static void Registrar(string texto)
    {
        try
        {
            var pasta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrinoNor");
            Directory.CreateDirectory(pasta);
            var arquivo = Path.Combine(pasta, "sql_remoto.log");
            // A log over 1,000,000 bytes is deleted, so the next entry starts it anew. The empty
            // catch keeps logging errors from changing Executar's result.
            if (File.Exists(arquivo) && new FileInfo(arquivo).Length > 1000000L)
                File.Delete(arquivo);
            File.AppendAllText(arquivo, $"[{DateTime.Now:dd/MM/yyyy HH:mm:ss}] {texto}{Environment.NewLine}{Environment.NewLine}");
        }
        catch
        {
        }
    }
}
