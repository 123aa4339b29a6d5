namespace BrinoNor.PlanilhaOnline;

internal sealed record Cadastro(int Codigo, string Nome, string Outro);

internal sealed record Recorte(
    int L, int C,
    List<List<string>> E,
    List<List<string>> S,
    List<List<string>>? V = null,
    List<RegraCondicional>? R = null,
    int[]? Ls = null,
    int[]? Cs = null,
    bool LinhasInteiras = false,
    bool ColunasInteiras = false);

/// <summary>Colagem de um recorte na folha, com opção de transpor e "modo Excel"
/// (recorte de uma célula → preenche o retângulo selecionado).</summary>
internal static class ColagemFolha
{
    public static (int h, int w) Tamanho(Recorte r, bool transpor)
    {
        int h = r.E.Count, w = r.E.Count == 0 ? 0 : r.E[0].Count;
        return transpor ? (w, h) : (h, w);
    }

    /// <summary>Mudanças exatas para colar o recorte em <paramref name="sel"/> (ancora no canto sup-esq).
    /// Fórmula colada é deslocada pelo offset entre a origem e o destino.
    /// Regras condicionais não entram aqui.</summary>
    public static List<MudancaCelula> Celulas(Folha folha, Recorte r, ModoColar modo, bool transpor,
        (int lin, int col, int lin2, int col2) sel, out (int lin, int col, int lin2, int col2) colado)
    {
        int h = r.E.Count, w = h == 0 ? 0 : r.E[0].Count;
        var (th, tw) = Tamanho(r, transpor);
        bool excel = h == 1 && w == 1;
        // modo Excel: sel único cola em todo o retângulo selecionado (preenche)
        int AR = excel ? sel.lin2 - sel.lin + 1 : 1, AC = excel ? sel.col2 - sel.col + 1 : 1;
        // Above 200,000 repetitions the fill is dropped and the single cell is pasted once.
        if ((long)AR * AC > 200_000) { AR = AC = 1; }   // guarda contra seleção absurda
        // The reported rectangle is clamped to the last valid row 99,999 and column 701, matching
        // the cell bounds skipped in the loop below.
        colado = (sel.lin, sel.col, Math.Min(99_999, sel.lin + th * AR - 1), Math.Min(701, sel.col + tw * AC - 1));

        var lista = new List<MudancaCelula>();
        // Nothing is written for conditional-only pastes or empty clips, but colado is already
        // set.
        if (modo is ModoColar.SoCondicional || h == 0 || w == 0) { return lista; }
        bool comform = modo is ModoColar.Tudo or ModoColar.Formatos;
        bool comval = modo is ModoColar.Tudo or ModoColar.Formulas or ModoColar.Valores;
        for (int ar = 0; ar < AR; ar++)
        {
            for (int ac = 0; ac < AC; ac++)
            {
                for (int a = 0; a < th; a++)
                {
                    for (int b = 0; b < tw; b++)
                    {
                        int l = sel.lin + ar * th + a, k = sel.col + ac * tw + b;
                        // Cells past the sheet limits are skipped while the rest of the block is
                        // still pasted.
                        if (l >= Folha.MaxLinhas || k >= Folha.MaxColunas) { continue; }
                        // With transpose on, the destination (a, b) reads source cell (b, a), so
                        // ks indexes the source row and km the source column.
                        int ks = transpor ? b : a, km = transpor ? a : b;
                        var cel = folha.Celula(l, k);
                        string valAtual = cel?.Entrada ?? "";
                        var estAtual = cel?.Estilo ?? EstiloCelula.Padrao;
                        string val = valAtual;
                        EstiloCelula est = estAtual;
                        if (comval)
                        {
                            // Values mode reads V when the clip has one and falls back to the raw
                            // entries otherwise.
                            val = (modo == ModoColar.Valores ? r.V ?? r.E : r.E)[ks][km];
                            // A lone "=" is kept as plain text and is not shifted.
                            if (val.Length > 1 && val[0] == '=')
                            {
                                // Source row and column for the offset come from the recorded
                                // per-row and per-column origins when present, otherwise from the
                                // block origin plus the index. For example, a cell copied from row
                                // 3 and pasted at row 10 gets a row shift of 7.
                                int dl = l - (r.Ls?[ks] ?? r.L + ks), dc = k - (r.Cs?[km] ?? r.C + km);
                                val = "=" + MotorFormulas.Deslocar(val[1..], dl, dc);
                            }
                        }
                        if (comform) { est = EstiloCelula.DeTexto(r.S[ks][km]); }
                        lista.Add(new MudancaCelula(l, k, valAtual, estAtual, val, est));
                    }
                }
            }
        }
        return lista;
    }

    /// <summary>Regras da colagem + retângulo onde devem ser gravadas (transpostas se preciso).</summary>
    public static (List<RegraCondicional> regras, (int lin, int col, int lin2, int col2) rect) Regras(Recorte r, bool transpor)
    {
        int h = r.E.Count, w = h == 0 ? 0 : r.E[0].Count;
        var src = r.R ?? new List<RegraCondicional>();
        return transpor
            ? (src.Select(x => x.Transposta(r.L, r.C)).ToList(), (r.L, r.C, r.L + w - 1, r.C + h - 1))
            : (src, (r.L, r.C, r.L + h - 1, r.C + w - 1));
    }

    public static List<List<string>> Transpor(List<List<string>> a)
    {
        int w = a.Count == 0 ? 0 : a.Max(x => x.Count);
        var r = new List<List<string>>();
        // Short rows are padded with empty strings so the result is rectangular.
        for (int j = 0; j < w; j++) { r.Add(a.Select(linha => j < linha.Count ? linha[j] : "").ToList()); }
        return r;
    }

    /// <summary>Compara duas listas de regras (nula conta como vazia).</summary>
    public static bool MesmasRegras(RegraCondicional[] a, RegraCondicional[] b) =>
        (a ?? Array.Empty<RegraCondicional>()).SequenceEqual(b ?? Array.Empty<RegraCondicional>(), ComparadorRegra.Instancia);
}
