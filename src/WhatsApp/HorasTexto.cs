using System.Text.RegularExpressions;

namespace BrinoNor.WhatsApp;

// O horário que o cliente/operador digita num campo de coleta/entrega, conferido e
// devolvido no formato "HH:mm" ("9" e "9h" viram "09:00", "14h30" vira "14:30").

internal static class HorasTexto
{
    // "" (em branco) é válido só quando `vazioPode` — o campo sem valor não é um horário errado.
    // Null = horário não compreendido.
    public static string HoraValida(string texto, bool vazioPode)
    {
        string t = (texto ?? "").Trim().ToLowerInvariant();
        if (t.Length == 0) return vazioPode ? "" : null;
        // Accepts 1 or 2 digits, optionally followed by ":", "h" or "." and optionally 2 minute
        // digits, e.g. "9", "9h", "14h30", "7.15".
        var m = Regex.Match(t, @"^(\d{1,2})(?:[:h.](\d{2})?)?$");
        if (!m.Success) return null;
        int h = int.Parse(m.Groups[1].Value);
        int mi = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
        // Rejects values like "24" or "9:75".
        if (h < 0 || h > 23 || mi < 0 || mi > 59) return null;
        return $"{h:00}:{mi:00}";
    }

    // Um ou mais horários separados por ";", "," ou "/": cada um conferido, sem repetidos,
    // em ordem e juntados por "; ".
    // Null = algum horário não compreendido.
    public static string CobrarValido(string texto)
    {
        string t = (texto ?? "").Trim();
        if (t.Length == 0) return "";                                  // em branco = sem nova cobrança marcada
        var horas = new List<string>();
        foreach (var p in Regex.Split(t, @"[;,/]+"))
        {
            string x = p.Trim();
            if (x.Length == 0) continue;
            string h = HoraValida(x, false);
            if (h == null) return null;
            horas.Add(h);
        }
        // Sorted as text; this matches time order because every entry is zero-padded "HH:mm", e.g.
        // "14h; 9" gives "09:00; 14:00".
        return string.Join("; ", horas.Distinct().OrderBy(x => x));
    }
}
