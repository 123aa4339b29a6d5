/*
 * Converts between the app's Folha model and .xlsx workbooks through ClosedXML, in both
 * directions. On import, a sheet is chosen and ImportarAba walks its used cells: Entrada turns
 * each value into entry text and Estilo turns each style into an EstiloCelula, using Cor for
 * colours and Formato for number formats. It then reads column widths, row heights, frozen panes
 * and conditional rules (through ImportarRegra). On export, sheet names are cleaned and made
 * unique, and the old-to-new name pairs are handed to ExportarAba so formulas that point at
 * renamed sheets are rewritten. ExportarAba then writes cells, styles, sizes, panes and rules
 * (through ExportarRegra). Formulas are translated by MotorFormulas, to Portuguese on the way in
 * and to English on the way out; colours are opaque ARGB ints where 0 means "not set".
 */
using ClosedXML.Excel;
using System.Drawing;
using System.Text.RegularExpressions;

namespace BrinoNor.PlanilhaOnline;

/// <summary>Ponte entre a planilha online e o formato do Excel (.xlsx), nos dois
/// sentidos: valores, fórmulas, estilos, tamanhos, congelamentos e regras
/// condicionais.</summary>
internal static class ExcelFolha
{
    /// <summary>
    /// Culture taken from Valores; it formats the numbers and dates written into imported entries,
    /// so they match what the sheet itself produces.
    /// </summary>
    private static readonly System.Globalization.CultureInfo Br = Valores.Br;

    /// <summary>Abas com conteúdo, na ordem em que aparecem. Se nenhuma tiver
    /// conteúdo, vale a primeira — do contrário um .xlsx vazio não teria aba
    /// nenhuma.</summary>
    public static List<string> Abas(string caminho)
    {
        // The workbook is disposed when the method returns; only the sheet names leave it.
        using var wb = new XLWorkbook(caminho);
        // Contents ignores cells that carry formatting only; RangeUsed returns null for a sheet
        // with no content, which excludes it.
        var abas = wb.Worksheets.Where(w => w.RangeUsed(XLCellsUsedOptions.Contents) != null).Select(w => w.Name).ToList();
        // If the workbook has no worksheets at all, Take(1) gives an empty list.
        return abas.Count > 0 ? abas : wb.Worksheets.Select(w => w.Name).Take(1).ToList();
    }

    /// <summary>
    /// A null or unknown aba falls back to the first worksheet.
    /// </summary>
    public static Folha Importar(string caminho, string? aba = null)
    {
        using var wb = new XLWorkbook(caminho);
        var ws = aba != null && wb.TryGetWorksheet(aba, out var escolhida)
            ? escolhida
            : wb.Worksheets.First();
        return ImportarAba(ws, wb);
    }

    /// <summary>
    /// Unlike Abas, every worksheet is imported, including empty ones.
    /// </summary>
    public static List<Folha> ImportarTodas(string caminho)
    {
        using var wb = new XLWorkbook(caminho);
        return wb.Worksheets.Select(ws => ImportarAba(ws, wb)).ToList();
    }

    private static Folha ImportarAba(IXLWorksheet ws, XLWorkbook wb)
    {
        var folha = new Folha { Nome = ws.Name };
        int maxLinha = 0, maxColuna = 0;
        // All, not Contents, so empty cells that only carry a style are still visited and kept.
        var used = ws.RangeUsed(XLCellsUsedOptions.All);
        if (used != null)
        {
            foreach (var cel in used.CellsUsed(XLCellsUsedOptions.All))
            {
                // ClosedXML addresses are 1-based; Folha indices are 0-based.
                int linha = cel.Address.RowNumber - 1, coluna = cel.Address.ColumnNumber - 1;
                // Cells beyond the Folha limits are dropped without notice.
                if (linha >= Folha.MaxLinhas || coluna >= Folha.MaxColunas) continue;
                var entrada = Entrada(cel);
                var estilo = Estilo(cel, wb);
                // A cell with no entry and the default style has nothing worth storing.
                if (entrada.Length == 0 && estilo == EstiloCelula.Padrao) continue;
                folha.Gravar(linha, coluna, entrada, estilo);
                // maxLinha and maxColuna are counts (last index + 1); they bound the size loops
                // below.
                maxLinha = Math.Max(maxLinha, linha + 1);
                maxColuna = Math.Max(maxColuna, coluna + 1);
            }
        }
        // Tamanhos: larguras e alturas que diferem do padrão (as escondidas ficam negativas).
        var larguraPadrao = ws.ColumnWidth;
        // Runs over at least one column even on an empty sheet, and only up to the last stored
        // column.
        for (int c = 1; c <= Math.Min(Folha.MaxColunas, Math.Max(maxColuna, 1)); c++)
        {
            var col = ws.Column(c);
            var w = col.Width;
            // Excel width in characters to pixels as w*7+5, with a minimum of 4. For example, 8.43
            // → 64.01 → 64 px.
            int px = Math.Max(4, (int)Math.Round(w * 7 + 5));
            // A hidden column is stored with a negative width. A visible one is stored only if it
            // differs from the sheet default, or for every column when the sheet default is not
            // 8.43.
            if (col.IsHidden) folha.DefinirLargura(c - 1, -px);
            else if (Math.Abs(w - larguraPadrao) > 0.01 || Math.Abs(larguraPadrao - 8.43) > 0.01)
                folha.DefinirLargura(c - 1, px);
        }
        var alturaPadrao = ws.RowHeight;
        for (int l = 1; l <= Math.Min(Folha.MaxLinhas, Math.Max(maxLinha, 1)); l++)
        {
            var row = ws.Row(l);
            // Points to pixels at 96 dpi: 15 pt → 20 px, minimum 4. Hidden rows are again stored
            // as negative.
            int px = Math.Max(4, (int)Math.Round(row.Height * 96 / 72));
            if (row.IsHidden) folha.DefinirAltura(l - 1, -px);
            else if (Math.Abs(row.Height - alturaPadrao) > 0.01) folha.DefinirAltura(l - 1, px);
        }
        // The split position is taken as the count of frozen rows or columns; negative values
        // become 0.
        folha.CongelarLinhas = Math.Max(0, ws.SheetView.SplitRow);
        folha.CongelarColunas = Math.Max(0, ws.SheetView.SplitColumn);
        var condicionais = new List<RegraCondicional>();
        foreach (var regra in ws.ConditionalFormats)
        {
            // Each rule is converted separately, so one failure loses only that rule.
            try { var r = ImportarRegra(regra, wb); if (r != null) condicionais.Add(r); }
            catch { /* uma regra fora do que conhecemos não derruba o resto */ }
        }
        // At most 200 rules are kept; Impressao is replaced through a with-copy.
        if (condicionais.Count > 0)
            folha.Impressao = folha.Impressao with
            { Condicionais = condicionais.Take(200).ToArray() };
        return folha;
    }

    /// <summary>Uma regra condicional do Excel, reduzida ao que dá para refazer
    /// aqui. As fórmulas chegam em inglês e são passadas para o português.</summary>
    private static RegraCondicional? ImportarRegra(IXLConditionalFormat cf, XLWorkbook wb)
    {
        var area = cf.Range.RangeAddress;
        int l1 = area.FirstAddress.RowNumber - 1, c1 = area.FirstAddress.ColumnNumber - 1;
        // The last row and column are clamped to the limits, so a rule over A1:A1048576 shrinks to
        // the first MaxLinhas rows.
        int l2 = Math.Min(Folha.MaxLinhas, area.LastAddress.RowNumber) - 1,
            c2 = Math.Min(Folha.MaxColunas, area.LastAddress.ColumnNumber) - 1;
        // A rule that starts outside the grid, or that is left empty after clamping, is dropped.
        if (l1 < 0 || c1 < 0 || l1 >= Folha.MaxLinhas || c1 >= Folha.MaxColunas
            || l2 < l1 || c2 < c1) return null;
        var r = new RegraCondicional { Area = [l1, c1, l2, c2] };
        // For text operators the raw value is kept as-is, instead of being read as a number or
        // formula.
        var texto = cf.ConditionalFormatType is
            XLConditionalFormatType.ContainsText or XLConditionalFormatType.NotContainsText
            or XLConditionalFormatType.StartsWith or XLConditionalFormatType.EndsWith;
        // Valor da fórmula como o nosso avaliador lê: o que está entre aspas é o
        // texto de verdade, o que começa com “=” é uma fórmula, o resto é número.
        string V(int i)
        {
            // A missing or null value reads as "".
            if (!cf.Values.ContainsKey(i) || cf.Values[i]?.Value == null) return "";
            var t = cf.Values[i].Value.Trim();
            if (t.StartsWith('=')) t = t[1..];
            // A quoted literal is unquoted and doubled quotes are collapsed: "a""b" → a"b.
            if (t.Length >= 2 && t[0] == '"' && t[^1] == '"')
                return t[1..^1].Replace("\"\"", "\"");
            if (texto) return t;
            // Numbers are parsed in invariant culture and rewritten with Br, with up to 15
            // decimals and no trailing zeros.
            if (double.TryParse(t, System.Globalization.NumberStyles.Float,
                                System.Globalization.CultureInfo.InvariantCulture, out var n))
                return n.ToString("0.###############", Br);
            // Anything else is taken as an expression: it is translated to Portuguese and prefixed
            // with "=".
            return t.Length > 0 ? "=" + MotorFormulas.ParaPortugues(t) : "";
        }
        // Colours are looked up by 1-based index; a missing index gives 0.
        int CorIndice(int i) => cf.Colors.ContainsKey(i) ? Cor(cf.Colors[i], wb) : 0;
        switch (cf.ConditionalFormatType)
        {
            case XLConditionalFormatType.ColorScale:
                // With fewer than 3 colours the scale is min/max; otherwise it is min/mid/max from
                // indices 1, 2, 3.
                return cf.Colors.Count < 3
                    ? r with { Tipo = TipoRegra.Escala, CorMin = CorIndice(1), CorMax = CorIndice(2) }
                    : r with { Tipo = TipoRegra.Escala, CorMin = CorIndice(1), CorMeio = CorIndice(2), CorMax = CorIndice(3) };
            case XLConditionalFormatType.DataBar:
                // A data bar with no colour takes the colour of the first entry of
                // EstilosCondicionais.Barras.
                return r with { Tipo = TipoRegra.Barra, CorMin = CorIndice(1) != 0 ? CorIndice(1) : EstilosCondicionais.Barras[0].Item2 };
            case XLConditionalFormatType.IconSet:
                // Icon sets have no equivalent here, so the rule is dropped.
                return null;
        }
        TipoRegra? tipo;
        if (cf.ConditionalFormatType == XLConditionalFormatType.CellIs)
        {
            // Operators not listed map to null, and the rule is dropped at the type check below.
            tipo = cf.Operator switch
            {
                XLCFOperator.GreaterThan => TipoRegra.Maior,
                XLCFOperator.EqualOrGreaterThan => TipoRegra.MaiorIgual,
                XLCFOperator.LessThan => TipoRegra.Menor,
                XLCFOperator.EqualOrLessThan => TipoRegra.MenorIgual,
                XLCFOperator.Between => TipoRegra.Entre,
                XLCFOperator.NotBetween => TipoRegra.ForaDe,
                XLCFOperator.Equal => TipoRegra.Igual,
                XLCFOperator.NotEqual => TipoRegra.Diferente,
                _ => null,
            };
        }
        else
        {
            // Because V(1) already returns Portuguese with "=", the average patterns match text
            // such as "=$A$1>MÉDIA(" or "=A2<MEDIA(". This is the form ExportarRegra writes as
            // AVERAGE. Other expressions are kept as free formulas only if V(1) starts with "=".
            tipo = cf.ConditionalFormatType switch
            {
                XLConditionalFormatType.ContainsText => TipoRegra.Contem,
                XLConditionalFormatType.NotContainsText => TipoRegra.NaoContem,
                XLConditionalFormatType.StartsWith => TipoRegra.ComecaCom,
                XLConditionalFormatType.EndsWith => TipoRegra.TerminaCom,
                XLConditionalFormatType.IsBlank => TipoRegra.Vazia,
                XLConditionalFormatType.NotBlank => TipoRegra.NaoVazia,
                XLConditionalFormatType.IsDuplicate => TipoRegra.Duplicados,
                XLConditionalFormatType.IsUnique => TipoRegra.Unicos,
                // “Valores” do Excel guarda o N; os percentuais não entram aqui.
                XLConditionalFormatType.Top10 => cf.Bottom ? TipoRegra.Menores : TipoRegra.Maiores,
                XLConditionalFormatType.Expression when Regex.IsMatch(V(1), @"^=\$?[A-Z]{1,3}\$?\d+\s*>\s*M[ÉE]DIA\(", RegexOptions.IgnoreCase)
                    => TipoRegra.AcimaMedia,
                XLConditionalFormatType.Expression when Regex.IsMatch(V(1), @"^=\$?[A-Z]{1,3}\$?\d+\s*<\s*M[ÉE]DIA\(", RegexOptions.IgnoreCase)
                    => TipoRegra.AbaixoMedia,
                XLConditionalFormatType.Expression when V(1).StartsWith('=')
                    => TipoRegra.Formula,
                _ => null,
            };
        }
        // A rule with no mapped type is dropped.
        if (tipo is not TipoRegra t) return null;
        r = r with { Tipo = t };
        // Valores(t) gives how many operands this type uses, which decides whether Valor2 is
        // filled.
        int qtd = RegraCondicional.Valores(t);
        // For Top/Bottom N, an empty count defaults to "10".
        if (t is TipoRegra.Maiores or TipoRegra.Menores)
            r = r with { Valor1 = V(1).Length > 0 ? V(1) : "10" };
        else if (qtd >= 1)
            r = r with { Valor1 = V(1), Valor2 = qtd == 2 ? V(2) : "" };
        var st = cf.Style;
        // The pattern colour is tried when the background colour resolves to nothing.
        int fundo = Cor(st.Fill.BackgroundColor, wb);
        if (fundo == 0) fundo = Cor(st.Fill.PatternColor, wb);
        // The rule style is reduced to fill, font colour and bold.
        return r with
        {
            Fundo = fundo,
            Cor = Cor(st.Font.FontColor, wb),
            Negrito = st.Font.Bold,
        };
    }

    /// <summary>O que a célula guarda — o que se escreve na barra de fórmulas,
    /// número cru, data, percentual.</summary>
    private static string Entrada(IXLCell cel)
    {
        // A formula wins over the cached value; FormulaA1 comes without "=", so it is added after
        // translation.
        if (cel.HasFormula && !string.IsNullOrWhiteSpace(cel.FormulaA1))
            return "=" + MotorFormulas.ParaPortugues(cel.FormulaA1);
        var valor = cel.Value;
        switch (valor.Type)
        {
            case XLDataType.Number:
                // Numbers get up to 15 decimals in Br format, trailing zeros dropped.
                return valor.GetNumber().ToString("0.###############", Br);
            case XLDataType.Boolean:
                // Booleans become the Portuguese words the sheet uses.
                return valor.GetBoolean() ? "VERDADEIRO" : "FALSO";
            case XLDataType.DateTime:
            {
                var d = valor.GetDateTime();
                // A date at midnight is written without a time part.
                if (d.TimeOfDay == TimeSpan.Zero) return d.ToString("dd/MM/yyyy", Br);
                return d.ToString("dd/MM/yyyy HH:mm", Br);
            }
            case XLDataType.TimeSpan:
                return valor.GetTimeSpan().ToString();
            case XLDataType.Error:
                return valor.GetError().ToString();
            case XLDataType.Text:
            {
                var t = valor.GetText();
                if (t.Length == 0) return "";
                // Um texto que começaria como fórmula ou pareceria outro tipo
                // de dado precisa do apóstrofo de escape para ficar como texto puro.
                var interpretado = Valores.DaEntrada(t);
                // Text starting with "=" or an apostrophe, or text Valores.DaEntrada would read as
                // another type (for example "12" stored as text), gets a leading apostrophe.
                return (t.Length > 0 && (t[0] == '=' || t[0] == '\'' || interpretado is not string)
                    ? "'" + t
                    : t);
            }
            default:
                return "";
        }
    }

    /// <summary>Estilo da célula no formato da planilha; o que coincide com o
    /// padrão (fundo branco, letra preta, fonte padrão, 11 pt) não é guardado.</summary>
    private static EstiloCelula Estilo(IXLCell cel, XLWorkbook wb)
    {
        // White fill and black font are cleared to 0, so they compare equal to the default style.
        var st = cel.Style;
        // Sem padrão de preenchimento não há fundo.
        int fundo = st.Fill.PatternType == XLFillPatternValues.None ? 0 : Cor(st.Fill.BackgroundColor, wb);
        if (fundo == Color.White.ToArgb()) fundo = 0;
        int cor = Cor(st.Font.FontColor, wb);
        if (cor == Color.Black.ToArgb()) cor = 0;
        // Giros de 45 a 90, acima de 135 até 180 e o 255 (texto empilhado)
        // contam como texto vertical.
        int giro = st.Alignment.TextRotation;
        // For example, 30 → not rotated, 60 → 90, 170 → 90, 255 → 90; all other angles are
        // dropped.
        bool girada = giro >= 45 && giro <= 90 || giro > 135 && giro <= 180 || giro == 255;
        string formato = Formato(st.NumberFormat.Format, st.NumberFormat.NumberFormatId);
        // A fonte padrão da pasta e a Segoe UI não são guardadas; o tamanho vira
        // 10/11 dos pontos do Excel, arredondado a uma casa, e 11 pt fica como padrão.
        var tamanho = st.Font.FontSize;
        string fonte = st.Font.FontName;
        // A null font means "use the default" on export too, where no name is set.
        if (string.IsNullOrWhiteSpace(fonte)
            || string.Equals(fonte, wb.Style.Font.FontName, StringComparison.OrdinalIgnoreCase)
            || string.Equals(fonte, "Segoe UI", StringComparison.OrdinalIgnoreCase)) fonte = null;
        int bordas = 0;
        // Side bits: left 1, top 2, right 4, bottom 8; thick styles use the bit ×16 instead. For
        // example, thin left plus double bottom = 1 | 128 = 129.
        void Lado(XLBorderStyleValues v, int bit)
        {
            if (v == XLBorderStyleValues.None) return;
            bool grosso = v is XLBorderStyleValues.Medium or XLBorderStyleValues.Thick
                or XLBorderStyleValues.MediumDashed or XLBorderStyleValues.MediumDashDotDot
                or XLBorderStyleValues.MediumDashDot
                or XLBorderStyleValues.SlantDashDot or XLBorderStyleValues.Double;
            bordas |= grosso ? bit * 16 : bit;
        }
        Lado(st.Border.LeftBorder, 1);
        Lado(st.Border.TopBorder, 2);
        Lado(st.Border.RightBorder, 4);
        Lado(st.Border.BottomBorder, 8);
        // Size example: 14 pt → 14*10/11 = 12.7; exactly 11 pt or a non-positive size is stored as
        // 0 (default). Shrink-to-fit is kept only when wrapping is off.
        var estilo = new EstiloCelula
        {
            Bordas = bordas,
            Fundo = fundo, Cor = cor,
            Fonte = fonte,
            Negrito = st.Font.Bold, Italico = st.Font.Italic,
            Sublinhado = st.Font.Underline != XLFontUnderlineValues.None,
            Tamanho = Math.Abs(tamanho - 11) < 0.01 || tamanho <= 0
                ? 0f : (float)Math.Round(tamanho * 10 / 11, 1),
            Alinha = st.Alignment.Horizontal switch
            {
                XLAlignmentHorizontalValues.Left => AlinhaH.Esquerda,
                XLAlignmentHorizontalValues.Center or XLAlignmentHorizontalValues.CenterContinuous => AlinhaH.Centro,
                XLAlignmentHorizontalValues.Right => AlinhaH.Direita,
                _ => AlinhaH.Geral,
            },
            AlinhaV = st.Alignment.Vertical switch
            {
                XLAlignmentVerticalValues.Center or XLAlignmentVerticalValues.Distributed
                    or XLAlignmentVerticalValues.Justify => AlinhaV.Meio,
                XLAlignmentVerticalValues.Top => AlinhaV.Cima,
                _ => AlinhaV.Baixo,
            },
            Rotacao = girada ? 90 : 0,
            Quebrar = st.Alignment.WrapText,
            Reduzir = st.Alignment.ShrinkToFit && !st.Alignment.WrapText,
            Formato = formato,
        };
        return estilo;
    }

    /// <summary>
    /// Always returns an opaque ARGB, or padrao when the colour is null, fully transparent, of an
    /// unhandled type, or throws.
    /// </summary>
    private static int Cor(XLColor? c, XLWorkbook wb, int padrao = 0)
    {
        if (c == null) return padrao;
        try
        {
            switch (c.ColorType)
            {
                case XLColorType.Color:
                case XLColorType.Indexed:
                {
                    var col = c.Color;
                    // Alpha 0 is taken as "no colour"; any other alpha is forced to 255.
                    return col.A == 0 ? padrao : Color.FromArgb(255, col).ToArgb();
                }
                case XLColorType.Theme:
                {
                    // Theme colours are resolved against the workbook theme, then tinted per
                    // channel.
                    var col = wb.Theme.ResolveThemeColor(c.ThemeColor).Color;
                    double k = c.ThemeTint;
                    if (k != 0)
                    {
                        // A positive tint moves toward 255 and a negative one toward 0: v=100,
                        // k=0.4 → 162; v=100, k=-0.25 → 75.
                        Func<int, int> f = v => (int)Math.Round(k > 0 ? v + (255 - v) * k : v * (1 + k));
                        col = Color.FromArgb(Math.Clamp(f(col.R), 0, 255), Math.Clamp(f(col.G), 0, 255),
                                             Math.Clamp(f(col.B), 0, 255));
                    }
                    return Color.FromArgb(255, col).ToArgb();
                }
            }
        }
        catch { /* cor fora do conhecido: fica o padrão */ }
        return padrao;
    }

    /// <summary>Traduz o formato numérico do Excel para o da planilha: moeda,
    /// percentual, data ou número com casas decimais, com ou sem separador de milhar.</summary>
    private static string Formato(string? fmt, int id)
    {
        // Checks run in order, so a format with both "r$" and "%" is treated as currency.
        fmt ??= "";
        var f = fmt.ToLowerInvariant();
        if (f.Contains("r$")) return "R$";
        // Built-in ids 9 and 10 are percent formats even when the format string is empty.
        if (f.Contains('%') || id is 9 or 10) return "%";
        // Built-in ids 14–22 are date/time formats; otherwise a string holding d, m and y, or
        // "dd/mm", counts as a date.
        if (id is >= 14 and <= 22 || (f.Contains('d') && f.Contains('m') && f.Contains('y')) || f.Contains("dd/mm"))
            return "data";
        // The run of zeros after the decimal point gives the decimals: "#,##0.00" → 2 places with
        // thousands, capped at 6.
        var m = Regex.Match(f, @"0[.,](0+)");
        bool semMilhar = !f.Contains("#,##") && !f.Contains("#.##");
        if (m.Success)
        {
            int casas = Math.Min(m.Groups[1].Value.Length, 6);
            // Ids 3 and 4 are the built-in formats with a thousands separator, so they never count
            // as "no separator".
            return Valores.FormatoComCasas(casas, semMilhar && id is not (3 or 4));
        }
        // Without explicit decimals, built-in ids 2, 4, 1 and 3 map to fixed strings of the sheet.
        if (id == 2) return "#0,00";
        if (id == 4) return "0,00";
        if (f == "0" || id == 1) return "#0";
        if (f == "#,##0" || id == 3) return "0";
        return ""; // nenhum formato acompanha: o motor segue pelo que a célula guarda
    }

    /// <summary>
    /// Single-sheet form of the list export.
    /// </summary>
    public static void Exportar(Folha f, string caminho) => Exportar(new List<Folha> { f }, caminho);

    public static void Exportar(List<Folha> folhas, string caminho)
    {
        using var wb = new XLWorkbook();
        // Case-insensitive because Excel sheet names are compared without case.
        var usados = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var planos = new List<(Folha folha, string aba)>();
        foreach (var f in folhas)
        {
            // Nomes válidos e únicos: limite de 31 caracteres, sem caracteres
            // proibidos e sem apóstrofos nas pontas.
            var limpo = new string((f.Nome.Length == 0 ? "Planilha" : f.Nome)
                .Where(ch => !"[]*?/\\:".Contains(ch)).ToArray()).Trim('\'');
            // Excel limits sheet names to 31 characters; the trim runs again after cutting.
            limpo = limpo.Length == 0 ? "Planilha" : limpo[..Math.Min(31, limpo.Length)].Trim();
            if (limpo.Length == 0) limpo = "Planilha";
            // Duplicates get a counter suffix, "Dados" → "Dados (2)", and the base is cut to 27
            // characters to leave room for it.
            var nome = limpo; int n = 2;
            while (!usados.Add(nome)) nome = limpo[..Math.Min(27, limpo.Length)] + " (" + n++ + ")";
            planos.Add((f, nome));
        }
        // Renomear aba derruba as fórmulas que apontavam pra ela.
        var trocas = planos.Where(x => x.folha.Nome != x.aba && x.folha.Nome.Length > 0)
                           .Select(x => (x.folha.Nome, x.aba)).ToList();
        // Sheets are added in the input order, and each sheet gets the full rename list, since
        // formulas may refer to any sheet.
        foreach (var (folha, aba) in planos) ExportarAba(wb.AddWorksheet(aba), folha, trocas);
        wb.SaveAs(caminho);
    }

    private static void ExportarAba(IXLWorksheet ws, Folha f, IReadOnlyList<(string de, string para)> trocas = null)
    {
        // Celulas is keyed by an encoded position, which Folha.DeChave turns back into 0-based row
        // and column.
        foreach (var (chave, cel) in f.Celulas)
        {
            var (linha, coluna) = Folha.DeChave(chave);
            var xl = ws.Cell(linha + 1, coluna + 1);
            // The entry's leading "=" is removed before renaming and translation; on any exception
            // the raw entry is written as a plain value.
            if (cel.EhFormula)
            {
                try
                {
                    // Fórmulas vão em inglês, já com os nomes novos das abas.
                    xl.FormulaA1 = MotorFormulas.ParaIngles(trocas?.Count > 0
                        ? MotorFormulas.RenomearAbas(cel.Entrada[1..], trocas)
                        : cel.Entrada[1..]);
                }
                catch { xl.Value = cel.Entrada; }
            }
            else switch (cel.ValorFixo)
            {
                // Only these value types are written; any other value leaves the cell empty,
                // though its style is still applied.
                case double d: xl.Value = d; break;
                case DateTime dt: xl.Value = dt; break;
                case bool b: xl.Value = b; break;
                case string s: xl.Value = s; break;
            }
            var e = cel.Estilo;
            // Cells with the default style get no style work.
            if (e != EstiloCelula.Padrao)
            {
                var st = xl.Style;
                if (e.Fundo != 0) st.Fill.SetBackgroundColor(XLColor.FromColor(Color.FromArgb(e.Fundo)));
                if (e.Cor != 0) st.Font.SetFontColor(XLColor.FromColor(Color.FromArgb(e.Cor)));
                if (e.Negrito) st.Font.SetBold();
                if (e.Italico) st.Font.SetItalic();
                if (e.Sublinhado) st.Font.SetUnderline(XLFontUnderlineValues.Single);
                // Reverses the import scaling: 12.7 → 13.97 → 14.0 pt.
                if (e.Tamanho > 0) st.Font.SetFontSize(Math.Round(e.Tamanho * 11f / 10d, 1));
                if (e.Fonte != null) st.Font.SetFontName(e.Fonte);
                // Alignment is always written for styled cells, with General and Bottom as the
                // fallbacks.
                st.Alignment.Horizontal = e.Alinha switch
                {
                    AlinhaH.Esquerda => XLAlignmentHorizontalValues.Left,
                    AlinhaH.Centro => XLAlignmentHorizontalValues.Center,
                    AlinhaH.Direita => XLAlignmentHorizontalValues.Right,
                    _ => XLAlignmentHorizontalValues.General,
                };
                st.Alignment.Vertical = e.AlinhaV switch
                {
                    AlinhaV.Meio => XLAlignmentVerticalValues.Center,
                    AlinhaV.Cima => XLAlignmentVerticalValues.Top,
                    _ => XLAlignmentVerticalValues.Bottom,
                };
                if (e.Rotacao == 90) st.Alignment.TextRotation = 90;
                if (e.Quebrar) st.Alignment.WrapText = true;
                if (e.Reduzir) st.Alignment.ShrinkToFit = true;
                // Arms are tried in order. A format with decimals becomes, for example,
                // "#,##0.00", or "0" when there are no decimals and no separator. Unmatched
                // formats leave the cell's number format as it is.
                string fmt = e.Formato switch
                {
                    "R$" => "\"R$\" #,##0.00",
                    _ when Valores.CasasDoFormato(e.Formato) is int casas =>
                        (Valores.SemMilhar(e.Formato) ? "0" : "#,##0")
                        + (casas == 0 ? "" : "." + new string('0', casas)),
                    "%" => "0.00%",
                    "data" => "dd/mm/yyyy",
                    _ => null,
                };
                if (fmt != null) st.NumberFormat.Format = fmt;
                // Borda grossa vira Medium, fina vira Thin, sempre em preto.
                if (e.Bordas != 0)
                {
                    // Decodes the bits written by Estilo: the ×16 bit means Medium and the plain
                    // bit means Thin, so a thick side wins over a thin one.
                    XLBorderStyleValues Lado(int bit)
                        => (e.Bordas & bit * 16) != 0 ? XLBorderStyleValues.Medium
                         : (e.Bordas & bit) != 0 ? XLBorderStyleValues.Thin
                         : XLBorderStyleValues.None;
                    var cor = XLColor.Black;
                    if (Lado(1) is var le and not XLBorderStyleValues.None)
                      { st.Border.LeftBorder = le; st.Border.LeftBorderColor = cor; }
                    if (Lado(2) is var lt and not XLBorderStyleValues.None)
                      { st.Border.TopBorder = lt; st.Border.TopBorderColor = cor; }
                    if (Lado(4) is var lr and not XLBorderStyleValues.None)
                      { st.Border.RightBorder = lr; st.Border.RightBorderColor = cor; }
                    if (Lado(8) is var lb and not XLBorderStyleValues.None)
                      { st.Border.BottomBorder = lb; st.Border.BottomBorderColor = cor; }
                }
            }
        }
        // Reverses the import conversion: 64 px → (64-5)/7 ≈ 8.43, with a minimum of 0.5; a
        // negative width also hides the column.
        foreach (var (coluna, px) in f.Larguras)
        {
            ws.Column(coluna + 1).Width = Math.Max(0.5, (Math.Abs(px) - 5) / 7d);
            if (px < 0) ws.Column(coluna + 1).Hide();
        }
        foreach (var (linha, px) in f.Alturas)
        {
            // Pixels to points: 20 px → 15 pt, with a minimum of 1; a negative height hides the
            // row.
            ws.Row(linha + 1).Height = Math.Max(1, Math.Abs(px) * 72d / 96d);
            if (px < 0) ws.Row(linha + 1).Hide();
        }
        // Freeze is set only when at least one row or column is frozen.
        if (f.CongelarLinhas > 0 || f.CongelarColunas > 0)
            ws.SheetView.Freeze(f.CongelarLinhas, f.CongelarColunas);
        // A null list writes nothing; each rule is written on its own, so one failing rule does
        // not stop the others.
        foreach (var r in f.Impressao.Condicionais ?? [])
        {
            try { ExportarRegra(ws, r); } catch { /* intervalo ou fórmula que o Excel não aceita */ }
        }
    }

    /// <summary>Cor sólida pelo mesmo ARGB que o motor guarda.</summary>
    private static XLColor Cx(int argb) => XLColor.FromColor(Color.FromArgb(255, Color.FromArgb(argb)));

    private static void ExportarRegra(IXLWorksheet ws, RegraCondicional r)
    {
        // Area must hold exactly row1, col1, row2, col2.
        if (r.Area.Length != 4) return;
        var area = ws.Range(r.L1 + 1, r.C1 + 1, r.L2 + 1, r.C2 + 1);
        var cf = area.AddConditionalFormat();
        // A regra é escrita como o Excel espera: fórmulas em inglês.
        string F(string v) => v.Length > 1 && v[0] == '=' ? "=" + MotorFormulas.ParaIngles(v[1..]) : v;
        // A value that reads as a number and is not a formula uses the numeric overload; anything
        // else uses the text overload through F. For example, "10" → 10.0, and "=B1" → "=B1" in
        // English.
        IXLStyle Num(string v, Func<double, IXLStyle> numero, Func<string, IXLStyle> texto)
            => AvaliadorCondicional.LerNumero(v) is var n && n != null && (v.Length == 0 || v[0] != '=')
                ? numero(n.Value) : texto(F(v));
        if (r.Tipo == TipoRegra.Escala)
        {
            // A non-zero middle colour selects a three-colour scale with the midpoint at the 50th
            // percentile.
            if (r.CorMeio != 0)
                cf.ColorScale().LowestValue(Cx(r.CorMin)).Midpoint(XLCFContentType.Percentile, 50, Cx(r.CorMeio))
                  .HighestValue(Cx(r.CorMax));
            else
                cf.ColorScale().LowestValue(Cx(r.CorMin)).HighestValue(Cx(r.CorMax));
            return;
        }
        if (r.Tipo == TipoRegra.Barra)
        {
            cf.DataBar(Cx(r.CorMin), false).LowestValue().HighestValue();
            return;
        }
        // A média compara a primeira célula (relativa) com a área inteira (absoluta).
        var celula = Folha.Endereco(r.L1, r.C1);
        // For example, L1=1, C1=0, L2=9, C2=2 gives "$A$2:$C$10", so the rule becomes first cell >
        // AVERAGE($A$2:$C$10), and the relative cell shifts across the area.
        var colPrim = $"${Folha.NomeColuna(r.C1)}${r.L1 + 1}:${Folha.NomeColuna(r.C2)}${r.L2 + 1}";
        // Between/not-between with two numbers sorts the bounds (10 and 5 → 5..10); otherwise they
        // go as text or formulas. Top/Bottom N defaults to 10 with a minimum of 1. A Formula rule
        // with an empty expression gives null.
        IXLStyle h = r.Tipo switch
        {
            TipoRegra.Maior => Num(r.Valor1, cf.WhenGreaterThan, cf.WhenGreaterThan),
            TipoRegra.MaiorIgual => Num(r.Valor1, cf.WhenEqualOrGreaterThan, cf.WhenEqualOrGreaterThan),
            TipoRegra.Menor => Num(r.Valor1, cf.WhenLessThan, cf.WhenLessThan),
            TipoRegra.MenorIgual => Num(r.Valor1, cf.WhenEqualOrLessThan, cf.WhenEqualOrLessThan),
            TipoRegra.Igual => Num(r.Valor1, cf.WhenEquals, cf.WhenEquals),
            TipoRegra.Diferente => Num(r.Valor1, cf.WhenNotEquals, cf.WhenNotEquals),
            TipoRegra.Entre or TipoRegra.ForaDe when AvaliadorCondicional.LerNumero(r.Valor1) is double a
                && AvaliadorCondicional.LerNumero(r.Valor2) is double b
                => r.Tipo == TipoRegra.Entre
                    ? cf.WhenBetween(Math.Min(a, b), Math.Max(a, b))
                    : cf.WhenNotBetween(Math.Min(a, b), Math.Max(a, b)),
            TipoRegra.Entre => cf.WhenBetween(F(r.Valor1), F(r.Valor2)),
            TipoRegra.ForaDe => cf.WhenNotBetween(F(r.Valor1), F(r.Valor2)),
            TipoRegra.Contem => cf.WhenContains(r.Valor1),
            TipoRegra.NaoContem => cf.WhenNotContains(r.Valor1),
            TipoRegra.ComecaCom => cf.WhenStartsWith(r.Valor1),
            TipoRegra.TerminaCom => cf.WhenEndsWith(r.Valor1),
            TipoRegra.Vazia => cf.WhenIsBlank(),
            TipoRegra.NaoVazia => cf.WhenNotBlank(),
            TipoRegra.Duplicados => cf.WhenIsDuplicate(),
            TipoRegra.Unicos => cf.WhenIsUnique(),
            TipoRegra.Maiores => cf.WhenIsTop((int)Math.Max(1, AvaliadorCondicional.LerNumero(r.Valor1) ?? 10), XLTopBottomType.Items),
            TipoRegra.Menores => cf.WhenIsBottom((int)Math.Max(1, AvaliadorCondicional.LerNumero(r.Valor1) ?? 10), XLTopBottomType.Items),
            TipoRegra.AcimaMedia => cf.WhenIsTrue($"={celula}>AVERAGE({colPrim})"),
            TipoRegra.AbaixoMedia => cf.WhenIsTrue($"={celula}<AVERAGE({colPrim})"),
            TipoRegra.Formula when r.Valor1.Trim().TrimStart('=') is { Length: > 0 } f =>
                cf.WhenIsTrue("=" + MotorFormulas.ParaIngles(f)),
            _ => null,
        };
        // With no condition created there is no style to apply.
        if (h == null) return;
        // Only fill colour, font colour and bold are carried into the rule style.
        if (r.Fundo != 0) h.Fill.SetBackgroundColor(Cx(r.Fundo));
        if (r.Cor != 0) h.Font.SetFontColor(Cx(r.Cor));
        if (r.Negrito) h.Font.SetBold();
    }
}
