// Stand-in for MySql.Data's MySqlScript (MySqlConnector has none): runs a .sql script statement by statement.
using System.Text;

namespace MySqlConnector
{
    /// <summary>
    /// This stub has no Delimiter property and no StatementExecuted, ScriptCompleted or Error
    /// events, unlike MySql.Data's MySqlScript; a failing statement throws out of Execute, and the
    /// statements before it have already run.
    /// </summary>
    public class MySqlScript
    {
        private readonly MySqlConnection conexao;
        private readonly string texto;

        public MySqlScript(MySqlConnection connection, string query)
        {
            conexao = connection;
            texto = query;
        }

        /// <summary>Splits on the delimiter (DELIMITER lines change it; quotes and comments are kept whole) and returns how many statements ran.</summary>
        public int Execute()
        {
            int total = 0;
            string delim = ";";
            var atual = new StringBuilder();
            char aspas = '\0';
            bool comentarioLinha = false, comentarioBloco = false, temCodigo = false;
            void Rodar()
            {
                string sql = atual.ToString().Trim();
                atual.Clear();
                if (!temCodigo) return;
                temCodigo = false;
                using var cmd = new MySqlCommand(sql, conexao);
                cmd.ExecuteNonQuery();
                total++;
            }
            for (int i = 0; i < texto.Length; i++)
            {
                char c = texto[i];
                bool inicioLinha = i == 0 || texto[i - 1] == '\n';
                if (aspas == '\0' && !comentarioBloco && !comentarioLinha && inicioLinha
                    && string.Compare(texto, i, "DELIMITER ", 0, 10, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    int fim = texto.IndexOf('\n', i);
                    if (fim < 0) fim = texto.Length;
                    Rodar();
                    delim = texto.Substring(i + 10, fim - i - 10).Trim();
                    i = fim;
                    continue;
                }
                if (comentarioLinha) { if (c == '\n') comentarioLinha = false; atual.Append(c); continue; }
                if (comentarioBloco) { if (c == '*' && i + 1 < texto.Length && texto[i + 1] == '/') { comentarioBloco = false; atual.Append("*/"); i++; } else atual.Append(c); continue; }
                if (aspas != '\0')
                {
                    atual.Append(c);
                    if (c == '\\' && i + 1 < texto.Length) atual.Append(texto[++i]);
                    else if (c == aspas) aspas = '\0';
                    continue;
                }
                if (c == '\'' || c == '"' || c == '`') { aspas = c; temCodigo = true; atual.Append(c); continue; }
                if (c == '#' || (c == '-' && i + 2 < texto.Length && texto[i + 1] == '-' && char.IsWhiteSpace(texto[i + 2]))) { comentarioLinha = true; atual.Append(c); continue; }
                if (c == '/' && i + 1 < texto.Length && texto[i + 1] == '*') { comentarioBloco = true; atual.Append("/*"); i++; continue; }
                if (string.Compare(texto, i, delim, 0, delim.Length, StringComparison.Ordinal) == 0)
                {
                    Rodar();
                    i += delim.Length - 1;
                    continue;
                }
                if (!char.IsWhiteSpace(c)) temCodigo = true;
                atual.Append(c);
            }
            Rodar();
            return total;
        }
    }
}
