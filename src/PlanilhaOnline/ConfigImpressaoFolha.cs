using System.Drawing;
using System.Drawing.Printing;
using BrinoNor.Impressao;

namespace BrinoNor.PlanilhaOnline;

/// <summary>
/// Papel, margem, área útil e o texto "páginas 1-2".
/// </summary>
internal static class ConfigImpressaoFolha {
    /// <summary>Impressora escolhida; null = a padrão.</summary>
    public static string Impressora;

    /// <summary>Espaço reservado ao rodapé.</summary>
    public const float Rodape = 24;

    /// <summary>Espaço reservado ao cabeçalho.</summary>
    public const float Cabecalho = 28;

    /// <summary>
    /// Used as it stands; its meaning is not shown in this class.
    /// </summary>
    public const float K = 1.0416666f;

    /// <summary>
    /// Cache filled by Instaladas on first use; later calls return the same list, so printers
    /// installed afterwards are not seen.
    /// </summary>
    private static List<string> instaladas;

    private static string padraoWindows;

    /// <summary>
    /// Separate flag so a failed or empty read of the Windows default is not retried on every call.
    /// </summary>
    private static bool padraoLido;

    /// <summary>
    /// Espaço que rodapé e cabeçalho tiram da folha: nada de rodapé no modo 2 e nada de cabeçalho
    /// sem texto.
    /// </summary>
    public static float Extras(ConfigImpressaoAba cfg) => (cfg.RodapeModo == 2 ? 0 : Rodape) + (string.IsNullOrWhiteSpace(cfg.Cabecalho) ? 0 : Cabecalho);

    /// <summary>
    /// Margens da config: as personalizadas na margem 3, senão as do modo escolhido.
    /// </summary>
    public static Margins Margens(ConfigImpressaoAba cfg) {
        // Custom margins apply only when exactly four values are present; each is limited to
        // 0..400, so 500 becomes 400 and -10 becomes 0. Any other length falls back to the preset
        // for margin 3.
        if (cfg.Margem == 3 && cfg.MargensPers is { Length: 4 } p)
            return new Margins(Math.Clamp(p[0], 0, 400), Math.Clamp(p[1], 0, 400), Math.Clamp(p[2], 0, 400), Math.Clamp(p[3], 0, 400));
        return Margens(cfg.Margem);
    }

    /// <summary>
    /// Any value other than 1 or 2, including 3 without custom margins, gets the normal margins.
    /// </summary>
    public static Margins Margens(int margem) => margem switch {
        1 => new Margins(25, 25, 25, 25),
        2 => new Margins(100, 100, 100, 100),
        _ => new Margins(50, 50, 60, 60)                      // 0 = normal
    };

    /// <summary>
    /// Impressoras instaladas, lidas uma vez.
    /// </summary>
    public static List<string> Instaladas() {
        if (instaladas != null) return instaladas;

        // Any failure reading the printers leaves an empty list, which is also cached.
        try { instaladas = [.. PrinterSettings.InstalledPrinters.Cast<string>()]; } catch { instaladas = []; }
        return instaladas;
    }

    /// <summary>Escolhida > ImprNormal > padrão do Windows, só entre as que estão instaladas; senão a primeira instalada.</summary>
    public static string ImpressoraPadrao() {
        var ps = Instaladas();
        var n = ConfigImpr.ImprNormal?.NomeImpressora;
        if (!padraoLido) { padraoLido = true; try { padraoWindows = new PrinterSettings().PrinterName; } catch { } }
        // The first candidate that is non-empty and installed wins. If none qualifies, the first
        // installed printer is used, or null when nothing is installed.
        return new[] { Impressora, n, padraoWindows }.FirstOrDefault(x => !string.IsNullOrEmpty(x) && ps.Contains(x)) ?? ps.FirstOrDefault();
    }

    /// <summary>
    /// Cache key includes the margins, so changing margins on the same paper gives a new entry.
    /// Entries are never removed.
    /// </summary>
    private static readonly Dictionary<(string, string, bool, Margins), SizeF> areas = [];

    /// <summary>
    /// Área útil da página, pelo papel que a impressora informa e pelas margens da config, guardada
    /// por impressora, papel, orientação e margens.
    /// </summary>
    public static SizeF Area(ConfigImpressaoAba cfg) {
        var nome = Impressora ?? ImpressoraPadrao();
        var m = Margens(cfg);
        // The key is built from the printer name before any fallback, so a null name is a key of
        // its own.
        var key = (nome, cfg.Papel, cfg.Paisagem, m);
        if (areas.TryGetValue(key, out var área)) return área;
        // papel ausente = A4
        var larg = 827f;
        var alt = 1169f;
        try {
            using var pd = new PrintDocument();
            if (nome != null) pd.PrinterSettings.PrinterName = nome;
            if (pd.PrinterSettings.IsValid) {
                var ps = pd.DefaultPageSettings;
                if (cfg.Papel != null) {
                    // Paper is matched by exact name. If the name is not found, the printer's
                    // default paper stays.
                    var papel = pd.PrinterSettings.PaperSizes.Cast<PaperSize>().FirstOrDefault(p => p.PaperName == cfg.Papel);
                    if (papel != null) ps.PaperSize = papel;
                }
                larg = ps.PaperSize.Width;
                alt = ps.PaperSize.Height;
            }
        } catch { }
        // Landscape swaps width and height before margins are subtracted, so Left/Right always
        // come off the horizontal side.
        if (cfg.Paisagem) (larg, alt) = (alt, larg);
        // Example: A4 portrait with normal margins gives 827-50-50 = 727 by 1169-60-60 = 1049. The
        // result can be negative with large margins.
        return areas[key] = new SizeF(larg - m.Left - m.Right, alt - m.Top - m.Bottom);
    }

    /// <summary>Texto "1;3-5;11" → {1,3,4,5,11}; vazio = null (tudo), inválido = conjunto vazio.</summary>
    public static HashSet<int> LerPaginas(string texto) {
        texto = texto.Trim();
        if (texto.Length == 0) return null;
        var r = new HashSet<int>();
        foreach (var tok in texto.Split([';', ',', ' '], StringSplitOptions.RemoveEmptyEntries)) {
            // Splitting on 'a' and 'à' accepts "3 a 5" only when written without spaces, as "3a5";
            // with spaces the parts become separate tokens and fail as a range.
            var faixa = tok.Split('-', 'a', 'à');
            // A single page must be positive. A range needs 0 < a <= b with fewer than 10000
            // pages, so "5-3" or "0-2" invalidates the whole text.
            if (faixa.Length == 1 && int.TryParse(faixa[0], out var n) && n > 0) r.Add(n);
            else if (faixa.Length == 2 && int.TryParse(faixa[0], out var a) && int.TryParse(faixa[1], out var b) && a > 0 && b >= a && b - a < 10000)
                for (var x = a; x <= b; x++) r.Add(x);
            else return [];
        }
        // Duplicates collapse in the set, so "1;1-3" gives {1,2,3}.
        return r;
    }
}
