using System.Globalization;
using System.Text;

namespace BrinoNor.Sincronizacao;

/// <summary>
/// Le o numero que veio do BrinoNor Mobile — com ponto ou virgula — e diz qual ele e.
///
/// Pela forma do que veio:
/// * se o texto tem os <b>dois</b> sinais, o que esta <b>por ultimo</b> e o decimal e os
///   outros sao grupos de milhar — <c>1.500,00</c> e <c>1,500.00</c> valem a mesma coisa;
/// * se so tem um sinal, uma vez, ele e o decimal;
/// * se o mesmo sinal aparece mais de uma vez, ele e o de milhar (<c>10.500.000</c>).
/// </summary>
internal static class NumeroApp
{
    /// <summary>
    /// Returns false for empty text, stray letters, an inconsistent separator pattern or a number
    /// decimal cannot hold, and in those cases valor is 0.
    /// </summary>
    public static bool TentarLer(string texto, out decimal valor)
    {
        valor = 0;
        if (string.IsNullOrWhiteSpace(texto)) return false;

        var sb = new StringBuilder();
        bool menos = false;
        foreach (char ch in texto.Trim())
            if (ch is >= '0' and <= '9' or ',' or '.')
                sb.Append(ch);
            else if ((ch == '-' || ch == '−') && sb.Length == 0 && !menos)
                menos = true;
            else if (ch is ' ' or '\u00A0' or '\u202F' || (ch is '$' or 'R' or 'r' && sb.Length == 0))
            {
                // o espaco do milhar em frances (\u202F) e o que o Windows escreve
            }
            else
                return false;   // uma letra no meio eh dado errado — nao se adivinha

        string digitos = sb.ToString();
        // Text with only separators, such as "." or ",,", is rejected here.
        if (!digitos.Any(char.IsAsciiDigit)) return false;

        int p = digitos.LastIndexOf('.');
        int v = digitos.LastIndexOf(',');

        string inteiro, frac = "";
        if (p >= 0 && v >= 0)
        {
            // tem os dois: o que vem por ultimo e o decimal
            char dec  = p > v ? '.' : ',';
            char mil  = dec == '.' ? ',' : '.';
            int i = Math.Max(p, v);

            string m = digitos[..i];
            string d = digitos[(i + 1)..];
            // Example: "1.500,00" gives dec ',' and mil '.', m "1.500" and d "00", which becomes
            // 1500.00; "1,5,00.0" passes this check and is stopped by GruposDeMilhar instead.
            if (m.Contains(dec) || d.Contains(mil)) return false;
            if (!GruposDeMilhar(m, mil)) return false;
            inteiro = m.Replace(mil.ToString(), "");
            frac    = d;
        }
        else if (p >= 0 || v >= 0)
        {
            // tem um sinal so
            char sep = p >= 0 ? '.' : ',';
            // A single separator used once is always taken as the decimal, so "1.500" reads as
            // 1.5, not 1500.
            if (digitos.Count(c => c == sep) == 1)
            {
                int   i = digitos.IndexOf(sep);
                inteiro = digitos[..i];
                frac    = digitos[(i + 1)..];
            }
            else
            {
                // E o separador de MILHAR, indo para milhoes: 10.500.000
                if (!GruposDeMilhar(digitos, sep)) return false;
                inteiro = digitos.Replace(sep.ToString(), "");
                frac    = "";
            }
        }
        else
            inteiro = digitos;

        // A lone "." never reaches this point; a value like ".5" has an empty integer part, which
        // is read below as "0".
        if (inteiro.Length == 0 && frac.Length == 0) return false;

        // TryParse is given only digits and one '.', with no sign allowed; the minus is applied
        // afterwards, and only if parsing worked.
        return decimal.TryParse((inteiro.Length == 0 ? "0" : inteiro) + (frac.Length > 0 ? "." + frac : ""),
                                NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out valor)
               && (!menos || (valor = -valor) is var _);
    }

    /// <summary>Grupos de milhar de verdade: todos com 3 digitos menos o primeiro — 35.000 e 10.500, nao 35.5 nem 3.50.</summary>
    private static bool GruposDeMilhar(string texto, char mil)
    {
        string[] g = texto.Split(mil);
        int a = g[0].Length;
        // The first group takes 1 to 3 digits and every other group takes exactly 3; an empty
        // first group, as in ".500", is rejected.
        return a is >= 1 and <= 3 && g.Skip(1).All(x => x.Length == 3);
    }
}
