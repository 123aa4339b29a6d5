using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace BrinoNor.WhatsApp;

/// <summary>Lê JSON do Google sendo tolerante a escapes corrompidos (\e, \a, \9, barra no fim) e a vírgula sobrando antes de } ou ].</summary>
internal static class JsonDoGoogle
{
    private static readonly Regex RxBarra = new(@"\\(?:[""\\/bfnrt]|u[0-9a-fA-F]{4})|\\u[0-9a-fA-F]{0,3}|\\", RegexOptions.Compiled);
    private static readonly Regex RxVirgula = new(@",\s*([}\]])", RegexOptions.Compiled);

    public static string Reparar(string json)
    {
        json = RxBarra.Replace(json, m => m.Value.Length >= 2 && (("\"/\\bfnrt".Contains(m.Value[1])) || (m.Value[1] == 'u' && m.Value.Length == 6)) ? m.Value : "");
        return RxVirgula.Replace(json, "$1");
    }

    public static JToken Ler(string json)
    {
        // The repair runs only when strict parsing fails; if the repaired text still fails, that
        // exception propagates.
        try { return JToken.Parse(json); }
        catch { return JToken.Parse(Reparar(json)); }
    }
}
