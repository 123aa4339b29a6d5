using System.Globalization;

namespace BrinoNor.PlanilhaOnline;

/// <summary>Tipos de valor das células. double, string, bool, DateTime, ErroFolha, ou null.</summary>
internal static class Valores
{
    public static readonly CultureInfo Br = CultureInfo.GetCultureInfo("pt-BR");

    /// <summary>Como a entrada digitada vira valor.</summary>
    public static object? DaEntrada(string? e)
    {
        if (string.IsNullOrEmpty(e)) return null;
        // A leading apostrophe forces the entry to be text, so "'12" stays the string "12".
        if (e[0] == '\'') return e[1..];
        string t = e.Trim();
        if (t.Equals("VERDADEIRO", StringComparison.OrdinalIgnoreCase) || t.Equals("TRUE", StringComparison.OrdinalIgnoreCase)) return true;
        if (t.Equals("FALSO", StringComparison.OrdinalIgnoreCase) || t.Equals("FALSE", StringComparison.OrdinalIgnoreCase)) return false;

        bool pct = t.EndsWith('%');
        string bruto = pct ? t[..^1] : t;
        // "R$ " na frente é só cosmético — tiramos ANTES de decidir se é número.
        string soNumero = bruto.Replace("R$", "").Trim();
        // The percentage is divided by 100. Example: "15%" gives 0.15.
        if (Numero(soNumero, out var d)) return pct ? d / 100.0 : d;
        // Só valem os formatos de data listados.
        if (DateTime.TryParseExact(t, FormatosData, Br, DateTimeStyles.None, out var dt)) return dt;
        return e;
    }

    private static readonly string[] FormatosData = { "dd/MM/yyyy", "d/M/yyyy", "dd/MM/yy", "d/M/yy", "dd/MM/yyyy HH:mm", "d/M/yyyy HH:mm", "dd/MM/yyyy HH:mm:ss" };

    /// <summary>Lê um número com vírgula decimal (ponto de milhar opcional) ou, sem vírgula,
    /// com ponto decimal; um ponto seguido de grupos de três dígitos é de milhar.</summary>
    public static bool Numero(string t, out double d)
    {
        d = 0;
        t = t.Trim();
        if (t.Length == 0 || t.Length > 40) return false;
        // Only digits, signs, separators and an exponent may appear. Anything else, such as
        // letters or a space, rejects the text before any parsing.
        foreach (char ch in t) if (!char.IsDigit(ch) && ch is not ('-' or '+' or ',' or '.' or 'E' or 'e')) return false;
        string canon;
        // When a comma is present, the comma is the decimal mark and dots are thousands
        // separators. Example: "1.234,5" becomes "1234.5".
        if (t.Contains(',')) canon = t.Replace(".", "").Replace(',', '.');
        else if (t.Contains('.') && System.Text.RegularExpressions.Regex.IsMatch(t, @"^[-+]?\d{1,3}(\.\d{3})+$")) canon = t.Replace(".", "");
        else canon = t;
        // Values that overflow to infinity are rejected.
        return double.TryParse(canon, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && double.IsFinite(d);
    }

    public static bool EhNumero(object? v) => v is double or DateTime;
    public static double? ParaNumero(object? v) => v switch
    {
        null => 0,
        double d => d,
        bool b => b ? 1 : 0,
        DateTime dt => dt.ToOADate(),
        string s when Numero(s.Replace("R$", "").Trim(), out var d) => d,     // número guardado EM TEXTO ainda é número
        string s when s.Trim().Length == 0 => 0,
        _ => null,
    };

    public static string ParaTexto(object? v) => v switch
    {
        null => "",
        double d => Geral(d),
        bool b => b ? "VERDADEIRO" : "FALSO",
        DateTime dt => dt.TimeOfDay == default ? dt.ToString("dd/MM/yyyy", Br) : dt.ToString("dd/MM/yyyy HH:mm", Br),
        _ => v.ToString() ?? "",
    };

    /// <summary>Número no formato Geral: inteiro sem casas, notação científica para muito
    /// grandes ou muito pequenos, senão até 10 casas sem zeros à toa.</summary>
    public static string Geral(double d)
    {
        // An integer below 1e15 is printed with no decimals. Example: 42.0 shows as "42".
        if (d == Math.Floor(d) && Math.Abs(d) < 1e15) return d.ToString("0", Br);
        double abs = Math.Abs(d);
        if (abs >= 1e11 || (abs < 1e-9 && abs > 0))
            return d.ToString("0.#####E+00", Br);
        return d.ToString("0.##########", Br);
    }

    /// <summary>Geral(), mas conferindo se a string cabe — não cabendo, tira casas decimais;
    /// por último, notação científica curta para números grandes. null = não cabe.</summary>
    public static string? GeralCabendo(double d, Func<string, bool> cabe)
    {
        string s = Geral(d);
        if (cabe(s)) return s;
        int virg = s.IndexOf(',');
        if (virg >= 0 && !s.Contains('E'))
            for (int k = s.Length - virg - 2; k >= 0; k--)
            {
                string r = Geral(Math.Round(d, k));
                if (cabe(r)) return r;
            }
        string cient = d.ToString("0.#E+0", Br);
        // The short scientific form is used only for large numbers. A small number that does not
        // fit returns null.
        return Math.Abs(d) >= 1e11 && cabe(cient) ? cient : null;
    }

    /// <summary>Como cada célula é MOSTRADA. O formato vem no estilo ('0,00', 'R$', '%',
    /// 'data'); sem ele, o formato Geral.</summary>
    public static string Exibir(object? v, EstiloCelula e) => v switch
    {
        double d when CasasDoFormato(e.Formato) is { } n => d.ToString((SemMilhar(e.Formato) ? "F" : "N") + n, Br),
        double d when e.Formato == "R$" => (d < 0 ? "-R$ " : "R$ ") + Math.Abs(d).ToString("N2", Br),
        double d when e.Formato == "%" => (d * 100).ToString("0.##", Br) + "%",
        double d when e.Formato == "data" => DataOuErro(d),
        double d => Geral(d),
        DateTime dt when CasasDoFormato(e.Formato) is not null => Exibir(dt.ToOADate(), e),
        _ => ParaTexto(v),
    };

    private static string DataOuErro(double d)
    {
        // FromOADate throws when the number is outside the date range, and "###" is shown in that
        // case.
        try { return DateTime.FromOADate(d).ToString("dd/MM/yyyy", Br); }
        catch { return "###"; }
    }

    /// <summary>Casas decimais dos formatos "0" e "0,00…", com ou sem "#" na frente;
    /// null para os demais.</summary>
    public static int? CasasDoFormato(string? f)
    {
        // Example: "#0,00" gives 2 and "0" gives 0. "0," and formats containing other characters
        // give null.
        if (f is { Length: > 0 } && f[0] == '#') f = f[1..];
        if (f == "0") return 0;
        if (f is { Length: >= 3 } && f.StartsWith("0,")
            && f.Skip(2).All(ch => ch == '0')) return f.Length - 2;
        return null;
    }

    public static bool SemMilhar(string? f) => f is { Length: > 1 } && f[0] == '#' && CasasDoFormato(f) is not null;

    /// <summary>Formato com N casas (no máximo 10); "#" na frente = sem ponto de milhar.</summary>
    public static string FormatoComCasas(int casas, bool semMilhar)
        => (semMilhar ? "#" : "") + (casas <= 0 ? "0" : "0," + new string('0', Math.Min(casas, 10)));
}
