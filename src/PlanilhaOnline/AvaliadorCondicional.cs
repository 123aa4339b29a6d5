namespace BrinoNor.PlanilhaOnline;

/// <summary>
/// Avalia as regras condicionais de uma folha. Para cada célula que cai na área de uma regra, olha se o
/// valor atende o teste (maior que, contém, entre...) e, se atender, aplica o fundo, a cor e o negrito
/// da regra. As regras são aplicadas da última para a primeira, então a primeira da lista prevalece.<br/><br/>
/// Os testes "das N maiores/menores" (<c>Maiores</c>/<c>Menores</c>), "acima/abaixo da média" e os de
/// duplicados/únicos precisam da área inteira: a estatística da área é calculada na primeira vez que a
/// regra é usada e guardada. As regras de escala não testam célula por célula: a área ganha degradê
/// (<c>Escala</c>) ou barra de dados (<c>Barra</c>).
/// </summary>
internal sealed class AvaliadorCondicional
{
    private readonly Folha f;
    private readonly RegraCondicional[] regras;
    private readonly Dictionary<int, Estatistica> estatisticas = [];
    private readonly Dictionary<string, object?> formulas = [];

    private AvaliadorCondicional(Folha f, RegraCondicional[] regras)
    {
        this.f = f;
        this.regras = regras;
    }

    public static AvaliadorCondicional? Para(Folha f)
    {
        var rs = f.Impressao.Condicionais;
        // Only rules whose area has exactly four numbers are kept; others are dropped silently.
        // Null means no rules, so callers can skip evaluation.
        return rs is null or { Length: 0 } ? null : new AvaliadorCondicional(f, [.. rs.Where(x => x.Area.Length == 4)]);
    }

    /// <summary>O estilo da célula com as regras da área que a atendem, aplicadas da última para a primeira.
    /// Nas regras de escala a célula ganha a cor do degradê ou a barra de dados.</summary>
    public EstiloCelula Aplicar(int l, int c, CelulaFolha? cel, EstiloCelula estilo, out float barra, out Color corBarra)
    {
        barra = 0;
        corBarra = Color.Empty;
        // Later rules run first and earlier ones overwrite their fill, colour and bold, so the
        // first rule in the list wins where both apply. Bars and scales from different rules
        // overwrite the same way.
        for (int i = regras.Length - 1; i >= 0; i--)
        {
            var r = regras[i];
            if (!r.Contem(l, c)) continue;
            object? v = cel?.Valor;
            if (r.Tipo == TipoRegra.Escala) // degradê por região: entre a cor de baixo e a de cima
            {
                if (Numero(v) is not double x) continue;
                var st = Est(i);
                // NaN minimum means the area holds no numbers, so there is nothing to scale
                // against.
                if (double.IsNaN(st.Min)) continue; // a área não tem número para medir
                estilo = estilo with { Fundo = CorDaEscala(r, x, st.Min, st.Max, st.Mediana).ToArgb() };
            }
            else if (r.Tipo == TipoRegra.Barra) // barra de dados: tamanho proporcional ao valor
            {
                if (Numero(v) is not double x) continue;
                var st = Est(i);
                if (double.IsNaN(st.Max)) continue;
                // With values 20..80 the bar starts at 0, so 20 fills 25%; with -10..30 it starts
                // at -10 and 10 fills 50%.
                double min = Math.Min(0, st.Min); // a barra sai do zero (ou do menor valor, se ele for negativo)
                double amp = st.Max - min;
                // When every number equals the start, there is no span to divide by: positive
                // values get a full bar, others none.
                barra = amp <= 0 ? (x > 0 ? 1 : 0) : (float)Math.Clamp((x - min) / amp, 0, 1);
                // The bar colour reuses CorMin; zero means unset and falls back to a fixed blue.
                corBarra = Color.FromArgb(r.CorMin == 0 ? Color.FromArgb(unchecked((int)0xFF5B9BD5)).ToArgb() : r.CorMin);
            }
            // Uma fórmula lógica que dá erro conta como "não vale": a célula não é pintada.
            else if (r.Tipo == TipoRegra.Formula ? FormulaVale(r, l, c) : Vale(i, r, v))
            {
                if (r.Fundo != 0) estilo = estilo with { Fundo = r.Fundo };
                if (r.Cor != 0) estilo = estilo with { Cor = r.Cor };
                if (r.Negrito) estilo = estilo with { Negrito = true };
            }
        }
        return estilo;
    }

    /// <summary>Se alguma regra tem a célula na sua área.</summary>
    public bool Cobre(int l, int c)
    {
        foreach (var r in regras)
            if (r.Contem(l, c)) return true;
        return false;
    }

    private bool Vale(int i, RegraCondicional r, object? v)
    {
        switch (r.Tipo)
        {
            // os testes de vazio valem também para a célula vazia
            case TipoRegra.Vazia: return Vazio(v);
            case TipoRegra.NaoVazia: return !Vazio(v);
        }
        // Past the empty tests, empty and error cells never match any rule.
        if (Vazio(v) || v is ErroFolha) return false;

        // --- testes de texto e de contagem na área ---
        switch (r.Tipo)
        {
            case TipoRegra.Contem: return Norm(Texto(v)).Contains(Norm(r.Valor1));
            case TipoRegra.NaoContem: return !Norm(Texto(v)).Contains(Norm(r.Valor1));
            case TipoRegra.ComecaCom: return Norm(Texto(v)).StartsWith(Norm(r.Valor1));
            case TipoRegra.TerminaCom: return Norm(Texto(v)).EndsWith(Norm(r.Valor1));
            // Counts come from the whole area with the same Chave, so 5 and "5,0" typed as number
            // match, but the number 5 and the text "5" do not.
            case TipoRegra.Duplicados: return Est(i).Contagem.GetValueOrDefault(Chave(v)) > 1;
            case TipoRegra.Unicos: return Est(i).Contagem.GetValueOrDefault(Chave(v)) == 1;
        }
        var n = Numero(v);
        switch (r.Tipo)
        {
            case TipoRegra.Maiores: return n is double x && !double.IsNaN(Est(i).Limite) && x >= Est(i).Limite;
            case TipoRegra.Menores: return n is double y && !double.IsNaN(Est(i).Limite) && y <= Est(i).Limite;
            case TipoRegra.AcimaMedia: return n is double a && !double.IsNaN(Est(i).Media) && a > Est(i).Media;
            case TipoRegra.AbaixoMedia: return n is double b && !double.IsNaN(Est(i).Media) && b < Est(i).Media;
        }

        // --- teste comparativo ---
        object? a0 = ValorDaRegra(r.Valor1), a1 = ValorDaRegra(r.Valor2);
        return r.Tipo switch
        {
            TipoRegra.Maior => a0 is not null && Comparar(v, a0) > 0,
            TipoRegra.MaiorIgual => a0 is not null && Comparar(v, a0) >= 0,
            TipoRegra.Menor => a0 is not null && Comparar(v, a0) < 0,
            TipoRegra.MenorIgual => a0 is not null && Comparar(v, a0) <= 0,
            TipoRegra.Igual => a0 is not null && Comparar(v, a0) == 0,
            TipoRegra.Diferente => a0 is not null && Comparar(v, a0) != 0,
            TipoRegra.Entre => a0 is not null && a1 is not null && Entre(v, a0, a1),
            TipoRegra.ForaDe => a0 is not null && a1 is not null && !Entre(v, a0, a1),
            _ => false
        };
    }

    /// <summary>
    /// O valor de comparação da regra: "=..." é avaliado como fórmula (com o resultado guardado),
    /// um texto que se lê como número vira número, e o resto fica texto. Uma fórmula que dá erro
    /// devolve <c>null</c>, e o teste da regra reprova a célula.
    /// </summary>
    private object? ValorDaRegra(string s)
    {
        s = (s ?? "").Trim();
        if (s.Length == 0) return null;
        // A lone "=" is not a formula and falls through to be read as text.
        if (s[0] == '=' && s.Length > 1)
        {
            // Results are cached by formula text, including a null from an error, so a failing
            // formula is evaluated only once.
            if (formulas.TryGetValue(s, out var em)) return em;
            object? v = null;
            try { v = MotorFormulas.Avaliar(MotorFormulas.Ler(s[1..]), this.f); }
            catch { /* a fórmula da regra é pedido do usuário: errou, reprova a célula, não derruba a tela */ }
            // An error result becomes null so every comparison with it rejects the cell.
            if (v is ErroFolha) v = null;
            return formulas[s] = v;
        }
        if (LerNumero(s) is double d) return d;
        return s;
    }

    /// <summary>
    /// A fórmula lógica da regra, com as referências deslocadas da origem da área até a célula; o
    /// resultado fica guardado pela fórmula deslocada para não refazer a conta.
    /// </summary>
    private bool FormulaVale(RegraCondicional r, int l, int c)
    {
        var f = r.Valor1.Trim();
        if (f.StartsWith('=')) f = f[1..];
        if (f.Length == 0) return false;
        string lida;
        // The formula is written for the area's top-left cell; shifting by the offset makes
        // relative references follow each cell. A shift that cannot be done rejects the cell.
        try { lida = MotorFormulas.Deslocar(f, l - r.L1, c - r.C1); }
        catch { return false; }
        // Cache is keyed by the shifted text, so cells whose shifted formula is identical share
        // one evaluation.
        if (resultadosFormula.TryGetValue(lida, out var seja)) return seja;
        bool deu = false;
        try
        {
            object? v = MotorFormulas.Avaliar(MotorFormulas.Ler(lida), this.f);
            // Numbers count as true when non-zero and not NaN, as in a logical test; text and
            // other results count as false.
            deu = v is bool b ? b : v is double d && d != 0 && !double.IsNaN(d);
        }
        catch { /* fórmula da regra com erro: a célula não pinta */ }
        return resultadosFormula[lida] = deu;
    }

    private readonly Dictionary<string, bool> resultadosFormula = [];

    /// <summary>O problema de uma fórmula da Condicional, ou <c>null</c> se ela pode ser lida e avaliada.</summary>
    public static string? ProblemaNaFormula(string formula)
    {
        var f = formula.Trim();
        if (f.StartsWith('=')) f = f[1..];
        if (f.Length == 0) return "Escreva a fórmula.";
        try
        {
            // Evaluated against an empty sheet only to check parsing, so reference results do not
            // matter; only a syntax error is reported.
            var v = MotorFormulas.Avaliar(MotorFormulas.Ler(f), new Folha());
            return v is ErroFolha e && e == ErroFolha.Sintaxe ? "Não entendi a fórmula (veja os parênteses, as aspas e os ponto-e-vírgulas)." : null;
        }
        catch { return "Não entendi a fórmula."; }
    }

    private bool Entre(object v, object a, object b)
    {
        if (Comparar(a, b) > 0) (a, b) = (b, a); // entre v e (30;10) é entre 10 e 30
        return Comparar(v, a) >= 0 && Comparar(v, b) <= 0;
    }

    /// <summary>Número contra número; senão, texto contra texto.</summary>
    private static int Comparar(object v, object o)
    {
        if (Numero(v) is double a && Numero(o) is double b) return a.CompareTo(b);
        return string.CompareOrdinal(Norm(Texto(v)), Norm(Texto(o)));
    }

    /// <summary>Lê um número escrito à mão (com R$, %, ponto de milhar, vírgula ou ponto decimal) ou uma data
    /// (como número de data); <c>null</c> se não for nenhum dos dois.</summary>
    public static double? LerNumero(string s)
    {
        // Currency and percent signs are dropped without scaling, so "15%" reads as 15, not 0,15.
        s = s.Trim().Replace("R$", "").Replace("%", "").Trim();
        if (s.Length == 0) return null;
        // Brazilian format is tried first, so "1.234,5" is 1234,5; the invariant parse then
        // catches "1234.5". A single dot with no comma and not followed by exactly three digits
        // is read as a decimal point, so it skips the Brazilian parse.
        bool pontoDecimal = !s.Contains(',') && s.Count(ch => ch == '.') == 1 && s.Length - s.IndexOf('.') - 1 != 3;
        if (!pontoDecimal && double.TryParse(s, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, Valores.Br, out var n)) return n;
        if (double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var n2)) return n2;
        // Dates become OLE Automation numbers so they compare with date cells through Numero.
        if (DateTime.TryParse(s, Valores.Br, System.Globalization.DateTimeStyles.None, out var d)) return d.ToOADate();
        return null;
    }

    private static double? Numero(object? v) => v switch { double d => d, DateTime d => d.ToOADate(), bool b => b ? 1 : 0, _ => null };
    private static bool Vazio(object? v) => v is null || (v is string s && s.Length == 0);

    private static string Texto(object? v) => v switch
    {
        null => "",
        string s => s,
        double d => d.ToString("0.##########", Valores.Br),
        DateTime d => d.ToString("dd/MM/yyyy", Valores.Br),
        _ => v.ToString() ?? "",
    };

    /// <summary>Texto sem acento e em minúsculas, para comparar sem diferença de caixa nem de acento.</summary>
    private static string Norm(string s) => MotorFormulas.SemAcento(s ?? "").Trim().ToLowerInvariant();

    /// <summary>A chave de igualdade de Duplicados/Unicos: o número pelo valor, o resto pelo texto normalizado.</summary>
    private static string Chave(object? v) => Numero(v) is double d ? "n" + d.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : "t" + Norm(Texto(v));

    /// <summary>A área conferida uma vez: mínimo, máximo, média, mediana, quantas vezes cada valor aparece
    /// e o corte das N maiores/menores. Células vazias e de erro ficam de fora.</summary>
    private Estatistica Est(int i)
    {
        // Statistics are cached by rule index for the life of this evaluator, so a sheet edit
        // needs a new evaluator to be seen.
        if (estatisticas.TryGetValue(i, out var pronta)) return pronta;
        var e = new Estatistica();
        var r = regras[i];
        var nums = new List<double>();
        foreach (var v in ValoresDaArea(r))
        {
            if (Vazio(v) || v is ErroFolha) continue;
            // Booleans are counted for Duplicados/Unicos but stay out of the numeric statistics,
            // so TRUE does not pull the minimum, mean or scale toward 1.
            if (Numero(v) is double d) { if (v is not bool) nums.Add(d); }
            string ch = Chave(v);
            e.Contagem[ch] = e.Contagem.GetValueOrDefault(ch) + 1;
        }
        if (nums.Count > 0)
        {
            nums.Sort();
            e.Min = nums[0];
            e.Max = nums[^1];
            e.Media = nums.Average();
            // Even count takes the mean of the two middle values: for 2, 4, 6, 8 the median is 5.
            e.Mediana = nums.Count % 2 == 1 ? nums[nums.Count / 2] : (nums[nums.Count / 2 - 1] + nums[nums.Count / 2]) / 2;
            // The count comes from Valor1 and defaults to 10 when it does not read as a number; at
            // least 1. Fractions truncate, so "3,7" keeps 3.
            int qtos = Math.Max(1, (int)(LerNumero(r.Valor1) ?? 10));
            // Sorted ascending, the cut for the N largest is the N-th from the end: with 8 numbers
            // and N=3 the limit is nums[5]. If N exceeds the count, index 0 makes every number
            // qualify. Ties with the limit also qualify, so more than N cells can be painted.
            if (r.Tipo == TipoRegra.Maiores) e.Limite = nums[Math.Max(0, nums.Count - qtos)];
            // For the N smallest the cut is index N-1, capped at the last element when N exceeds
            // the count.
            if (r.Tipo == TipoRegra.Menores) e.Limite = nums[Math.Min(nums.Count - 1, qtos - 1)];
        }
        return estatisticas[i] = e;
    }

    /// <summary>Os valores das células escritas da área. Se a área tem mais posições que a folha tem células
    /// escritas, varre as células escritas em vez da grade da área.</summary>
    private IEnumerable<object?> ValoresDaArea(RegraCondicional r)
    {
        // Computed in long so a very large area cannot overflow int when multiplied.
        long grade = (long)(r.L2 - r.L1 + 1) * (r.C2 - r.C1 + 1);
        // Walking the grid costs the area size; walking written cells costs the sheet size. The
        // smaller one is chosen, and both yield only written cells.
        if (grade <= f.Celulas.Count)
        {
            for (int l = r.L1; l <= r.L2; l++)
                for (int c = r.C1; c <= r.C2; c++)
                    if (f.Celula(l, c) is { } cel) yield return cel.Valor;
        }
        else
        {
            foreach (var (ch, cel) in f.Celulas)
            {
                var (l, c) = Folha.DeChave(ch);
                if (r.Contem(l, c)) yield return cel.Valor;
            }
        }
    }

    /// A cor entre as paradas do degradê (sem meio: entre o mínimo e o máximo; com meio: em dois trechos).
    private static Color CorDaEscala(RegraCondicional r, double x, double min, double max, double meio)
    {
        var ca = Color.FromArgb(r.CorMin);
        var cb = Color.FromArgb(r.CorMax);
        // A single-value area has no range to spread over, so it takes the middle colour if set,
        // otherwise the top one.
        if (max <= min) return r.CorMeio != 0 ? Color.FromArgb(r.CorMeio) : cb; // a área tem um valor só: a cor final
        if (r.CorMeio != 0)
        {
            var cm = Color.FromArgb(r.CorMeio);
            // A median at or beyond an end would divide by zero or invert a stretch, so the
            // midpoint is used instead: with 0..100 and median 100, the middle stop moves to 50.
            if (double.IsNaN(meio) || meio <= min || meio >= max) meio = (min + max) / 2;
            return x <= meio ? Misturar(ca, cm, (x - min) / (meio - min)) : Misturar(cm, cb, (x - meio) / (max - meio));
        }
        return Misturar(ca, cb, (x - min) / (max - min));
    }

    private static Color Misturar(Color a, Color b, double t)
    {
        t = Math.Clamp(t, 0, 1);
        return Color.FromArgb(255,
            (int)Math.Round(a.R + (b.R - a.R) * t),
            (int)Math.Round(a.G + (b.G - a.G) * t),
            (int)Math.Round(a.B + (b.B - a.B) * t));
    }

    private sealed class Estatistica
    {
        public double Min = double.NaN, Max = double.NaN, Media = double.NaN, Mediana = double.NaN, Limite = double.NaN;
        public readonly Dictionary<string, int> Contagem = [];
    }
}

/// Compara duas regras pelo conteúdo da área e pelos demais campos; o comparador padrão do record
/// compararia a área pela referência do array.
internal sealed class ComparadorRegra : IEqualityComparer<RegraCondicional>
{
    public static readonly ComparadorRegra Instancia = new();
    public bool Equals(RegraCondicional? a, RegraCondicional? b) => a is null
        ? b is null
        : b is not null
        && a.Area.SequenceEqual(b.Area)
        && a with { Area = [] } == b with { Area = [] };
    /// <summary>
    /// Hashes only fields that Equals also checks, so equal rules always share a hash.
    /// </summary>
    public int GetHashCode(RegraCondicional r) => HashCode.Combine(r.Tipo, r.Valor1, r.Area.Length == 4 ? r.Area[0] * 31 + r.Area[1] : 0);
}
