using System.Collections.Concurrent;

namespace BrinoNor;

/// <summary>
/// Fornecedor de fontes do PDFsharp que não lança exceção.
/// Só devolve fonte quando o arquivo realmente existe na pasta de fontes.
/// Se faltar, devolve <c>null</c>.
/// </summary>
public class CustomFontResolver : PdfSharp.Fonts.IFontResolver, PdfSharp.Fonts.IFontResolverMarker
{
    // Pasta de fontes do sistema, calculada uma vez.
    private static readonly string PastaFontes =
        Environment.GetFolderPath(Environment.SpecialFolder.Fonts) is { Length: > 0 } p
            ? p
            : @"C:\Windows\Fonts";

    // Cache dos bytes das fontes.
    private static readonly ConcurrentDictionary<string, byte[]> Cache =
        new(StringComparer.OrdinalIgnoreCase);

    // Família -> arquivos da família, na ordem
    // Regular, Negrito, Itálico, Negrito-Itálico.
    private static readonly Dictionary<string, string[]> Familias = new(StringComparer.OrdinalIgnoreCase)
    {
        ["Arial"]                 = ["arial",    "arialbd",    "ariali",    "arialbi"],
        ["Times New Roman"]       = ["times",    "timesbd",    "timesi",    "timesbi"],
        ["Courier New"]           = ["cour",     "courbd",     "couri",     "courbi"],
        ["Calibri"]               = ["calibri",  "calibrib",   "calibrii",  "calibriz"],
        ["Segoe UI"]              = ["segoeui",  "segoeuib",   "segoeuii",  "segoeuiz"],
        ["Verdana"]               = ["verdana",  "verdanab",   "verdanai",  "verdanaz"],
        ["Tahoma"]                = ["tahoma",   "tahomabd",   "tahoma",    "tahomabd"],
        ["Lucida Sans Typewriter"]= ["LTYPE",    "LTYPEB",     "LTYPEO",    "LTYPEBO"],
    };

    /// <summary>
    /// Any unknown or null family falls back to the Arial file list, so a style index always has a
    /// file to use.
    /// </summary>
    public PdfSharp.Fonts.FontResolverInfo? ResolveTypeface(string familyName, bool isBold, bool isItalic)
    {
        var fam = familyName ?? "";
        if (!Familias.TryGetValue(fam, out var files))
            files = Familias["Arial"];

        // Bold adds 1 and italic adds 2, matching the array order; bold italic gives 3, the fourth
        // file.
        var chave = files[(isBold ? 1 : 0) + (isItalic ? 2 : 0)];

        // 1) Tenta o arquivo certo para o estilo pedido.
        if (Ler(chave) is not null) return new(chave);

        // 2) Tenta a face Regular dessa mesma família (sem estilo).
        if (Ler(files[0]) is not null) return new(files[0], isBold, isItalic);

        // 3) Último recurso: Arial. Se até ela faltar, devolve null — nunca lança.
        if (Ler("arial") is not null) return new("arial", isBold, isItalic);

        // Returning null leaves PDFsharp to handle the missing font instead of this code throwing.
        return null;
    }

    /// <summary>
    /// PDFsharp calls back with the face name from ResolveTypeface, which is a file name without
    /// extension.
    /// </summary>
    public byte[]? GetFont(string faceName) => Ler(faceName);

    /// <summary>
    /// Misses are cached too, so a missing file is checked once per face for the process lifetime.
    /// </summary>
    private static byte[]? Ler(string face)
        => Cache.GetOrAdd(face, f =>
        {
            try
            {
                // Only .ttf is tried, so families shipped only as .ttc or .otf resolve to null.
                var p = Path.Combine(PastaFontes, f + ".ttf");
                return File.Exists(p) ? File.ReadAllBytes(p) : null;
            }
            catch
            {
                // Nunca deixa a leitura derrubar o processo.
                return null;
            }
        });

    /// <summary>Registra o resolvedor de forma idempotente.</summary>
    public static void Registrar()
    {
        try
        {
            // PDFsharp lets the resolver be set only once; the type check skips repeat calls and
            // the catch absorbs a refusal once fonts are already in use.
            if (PdfSharp.Fonts.GlobalFontSettings.FontResolver is not CustomFontResolver)
                PdfSharp.Fonts.GlobalFontSettings.FontResolver = new CustomFontResolver();
        }
        catch (InvalidOperationException) { }
    }
}
