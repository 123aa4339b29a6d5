using System.Globalization;

namespace BrinoNor.PlanilhaOnline;

/// <summary>Uma folha individual de uma pasta. Só guarda O QUE ESTÁ PREENCHIDO.</summary>
internal sealed class Folha
{
    public const int MaxLinhas = 100_000;
    public const int MaxColunas = 702;           // A até ZZ
    public const int AlturaPadrao = 21;
    public const int LarguraPadrao = 88;

    /// <summary>A pasta dona desta folha.</summary>
    internal AbasDaPasta Pasta;
    public string Nome = "Planilha";
    public int CongelarLinhas;
    public int CongelarColunas;
    public ConfigImpressaoAba Impressao = new();

    /// <summary>
    /// This holds only cells with an entry or a non-default style. Gravar removes any cell that
    /// ends up with an empty entry and the default style.
    /// </summary>
    public readonly Dictionary<long, CelulaFolha> Celulas = new();
    public readonly Dictionary<int, int> Alturas = new();
    public readonly Dictionary<int, int> Larguras = new();

    private readonly HashSet<long> calculando = new();
    private static int geracaoGlobal = 1;

    /// <summary>
    /// The row goes in the high bits and the column in the low 20 bits, so sorting keys orders
    /// cells row by row and then by column. Example: B3 (l=2, c=1) gives 2&lt;&lt;20 | 1 = 2097153.
    /// </summary>
    public static long Chave(int l, int c) => ((long)l << 20) | (uint)c;
    public static (int l, int c) DeChave(long k) => ((int)(k >> 20), (int)(k & 0xFFFFF));

    public CelulaFolha? Celula(int l, int c) => Celulas.GetValueOrDefault(Chave(l, c));
    public string EntradaEm(int l, int c) => Celula(l, c)?.Entrada ?? "";
    public EstiloCelula EstiloEm(int l, int c) => Celula(l, c)?.Estilo ?? EstiloCelula.Padrao;

    /// <summary>
    /// A hidden row or column stores its size as a negative number, so the absolute value is the
    /// real size and the sign is the hidden flag.
    /// </summary>
    public int Altura(int l) => Alturas.TryGetValue(l, out var h) ? Math.Abs(h) : AlturaPadrao;
    public int Largura(int c) => Larguras.TryGetValue(c, out var w) ? Math.Abs(w) : LarguraPadrao;

    public bool LinhaOculta(int l) => Alturas.TryGetValue(l, out var h) && h < 0;
    public bool ColunaOculta(int c) => Larguras.TryGetValue(c, out var w) && w < 0;
    public bool Oculta(char eixo, int i) => eixo == 'L' ? LinhaOculta(i) : ColunaOculta(i);

    /// <summary>Tamanho na tela: uma linha/coluna oculta não ocupa espaço. A medida oculta
    /// é guardada com sinal negativo.</summary>
    public int AlturaVisivel(int l) => LinhaOculta(l) ? 0 : Altura(l);
    public int LarguraVisivel(int c) => ColunaOculta(c) ? 0 : Largura(c);

    /// <summary>A medida como está guardada — negativa quando oculta.</summary>
    public int TamanhoGuardado(char eixo, int i)
    {
        if (eixo == 'L') return Alturas.TryGetValue(i, out var a) ? a : AlturaPadrao;
        return Larguras.TryGetValue(i, out var w) ? w : LarguraPadrao;
    }

    /// <summary>Alguma linha ou coluna tapada?</summary>
    public bool TemOcultas(char eixo)
        => (eixo == 'L' ? Alturas : Larguras).Values.Any(v => v < 0);

    // ---------------------------------------------------------------- medidas

    public void DefinirAltura(int l, int px)
    {
        // The default size, or zero, is not stored, which keeps the dictionary sparse. A hidden
        // measure is stored with its negative sign.
        if (px == AlturaPadrao || px == 0) Alturas.Remove(l);
        else Alturas[l] = px;
    }
    public void DefinirLargura(int c, int px)
    {
        if (px == LarguraPadrao || px == 0) Larguras.Remove(c);
        else Larguras[c] = px;
    }

    // ---------------------------------------------------------------- uso

    /// <summary>Maior linha e coluna com algo. (0,0) = folha vazia.</summary>
    public (int altura, int largura) Usado()
    {
        // Starting at -1 means an empty sheet returns (0,0), and a sheet whose only cell is A1
        // returns (1,1).
        int maxL = -1, maxC = -1;
        foreach (var (k, cel) in Celulas)
        {
            if (cel.Vazia) continue;
            var (l, c) = DeChave(k);
            if (l > maxL) maxL = l;
            if (c > maxC) maxC = c;
        }
        return (maxL + 1, maxC + 1);
    }

    /// <summary>Quantas linhas/colunas têm TEXTO. Uma célula que só tem estilo não conta.</summary>
    public (int altura, int largura) UsadoComConteudo()
    {
        int maxL = -1, maxC = -1;
        foreach (var (k, cel) in Celulas)
        {
            if (cel.Entrada.Length == 0) continue;
            var (l, c) = DeChave(k);
            if (l > maxL) maxL = l;
            if (c > maxC) maxC = c;
        }
        return (maxL + 1, maxC + 1);
    }

    // ---------------------------------------------------------------- gravar

    public void Gravar(int l, int c, string entrada, EstiloCelula estilo)
    {
        var k = Chave(l, c);
        entrada ??= "";
        if (entrada.Length == 0 && estilo == EstiloCelula.Padrao)
        {
            Celulas.Remove(k);   // célula sem nada não existe — manter o esparso
            return;
        }
        if (!Celulas.TryGetValue(k, out var cel)) Celulas[k] = cel = new CelulaFolha();

        // Só descarta o cache quando o TEXTO muda. Trocar só a cor não faz a
        // expressão ser relida.
        if (cel.Entrada != entrada || cel.Geracao == 0)
        {
            cel.Entrada = entrada;
            cel.Arvore = null;
            // Only a non-formula cell gets a fixed value. A formula cell waits for Calcular to
            // read and evaluate it.
            cel.ValorFixo = cel.EhFormula ? null : Valores.DaEntrada(entrada);
            cel.Geracao = 0;                // marcada como suja
        }
        cel.Estilo = estilo;
    }

    // ---------------------------------------------------------------- estrutura

    /// <summary>Para onde vai a linha/coluna idx quando se inserem (qtd &gt; 0) ou excluem
    /// (qtd &lt; 0) |qtd| a partir de pos. -1 = some (excluída ou empurrada para fora da folha).</summary>
    public static int NovaPosicao(char eixo, int idx, int pos, int qtd)
    {
        int limite = eixo == 'L' ? MaxLinhas : MaxColunas;
        if (qtd > 0)
        {
            // Example: inserting 2 rows at pos 5 moves row 7 to 9 and leaves row 4 at 4. A row
            // pushed past the limit returns -1.
            int n = idx >= pos ? idx + qtd : idx;
            return n >= limite ? -1 : n;
        }
        if (idx < pos) return idx;
        // When deleting, qtd is negative, so pos - qtd is the first index past the deleted block.
        // Example: pos 5, qtd -2 removes rows 5 and 6, and row 7 moves to 5.
        return idx < pos - qtd ? -1 : idx + qtd;
    }

    /// <summary>Linhas e colunas congeladas depois de inserir/excluir.</summary>
    public (int linhas, int colunas) CongelarDepois(char eixo, int pos, int qtd)
    {
        int atual = eixo == 'L' ? CongelarLinhas : CongelarColunas;
        int novo = atual;
        if (qtd > 0 && pos < atual) novo = atual + qtd;
        else if (qtd < 0) novo = atual - Math.Max(0, Math.Min(atual, pos - qtd) - pos);
        return eixo == 'L' ? (novo, CongelarColunas) : (CongelarLinhas, novo);
    }

    /// <summary>As fórmulas cujo texto muda com a inserção/exclusão, já na posição nova.</summary>
    public List<(int l, int c, string entrada, EstiloCelula estilo)> FormulasAjustadas(char eixo, int pos, int qtd)
    {
        var lista = new List<(int, int, string, EstiloCelula)>();
        foreach (var (k, cel) in Celulas)
        {
            if (!cel.EhFormula) continue;
            var (l, c) = DeChave(k);
            int n = NovaPosicao(eixo, eixo == 'L' ? l : c, pos, qtd);
            if (n < 0) continue;
            // The leading "=" is dropped before the text is rewritten and added back afterwards,
            // so the result compares directly with Entrada.
            string nova = "=" + MotorFormulas.AjustarEstrutura(cel.Entrada[1..], eixo, pos, qtd, Nome);
            if (nova != cel.Entrada)
                lista.Add((eixo == 'L' ? n : l, eixo == 'C' ? n : c, nova, cel.Estilo));
        }
        return lista;
    }

    /// <summary>Insere (qtd &gt; 0) ou exclui (qtd &lt; 0) linhas/colunas: move células, medidas,
    /// congelamento e impressão, e reescreve as referências das fórmulas.</summary>
    public void AplicarEstrutura(char eixo, int pos, int qtd)
    {
        if (qtd == 0) return;
        (CongelarLinhas, CongelarColunas) = CongelarDepois(eixo, pos, qtd);
        Impressao = Impressao.Andar(eixo, pos, qtd);

        // The cells are copied out before the dictionary is cleared. Writing moved keys back while
        // iterating the same dictionary could overwrite cells that have not moved yet.
        var antigas = Celulas.ToList();
        Celulas.Clear();
        foreach (var (k, cel) in antigas)
        {
            var (l, c) = DeChave(k);
            int n = NovaPosicao(eixo, eixo == 'L' ? l : c, pos, qtd);
            if (n < 0) continue;
            if (cel.EhFormula)
            {
                string nova = "=" + MotorFormulas.AjustarEstrutura(cel.Entrada[1..], eixo, pos, qtd, Nome);
                if (nova != cel.Entrada)
                {
                    cel.Entrada = nova;
                    cel.Arvore = null;
                }
            }
            // Every moved cell is marked dirty, because formulas that point to it now resolve to
            // different positions.
            cel.Geracao = 0;
            Celulas[eixo == 'L' ? Chave(n, c) : Chave(l, n)] = cel;
        }

        var medidas = eixo == 'L' ? Alturas : Larguras;
        var antigasMedidas = medidas.ToList();
        medidas.Clear();
        foreach (var (i, px) in antigasMedidas)
        {
            int n = NovaPosicao(eixo, i, pos, qtd);
            if (n >= 0) medidas[n] = px;
        }
    }

    // ---------------------------------------------------------------- cálculo

    /// <summary>Nova geração: todas as células passam a ser recalculadas.</summary>
    public void Recalcular()
    {
        // Wrapping back to 1 keeps the generation from ever reaching 0, which Gravar and
        // AplicarEstrutura use to mean dirty.
        if (Interlocked.Increment(ref geracaoGlobal) == int.MaxValue)
            Interlocked.Exchange(ref geracaoGlobal, 1);
        var chaves = Celulas.Keys.ToList();
        // Sorted keys give row-major order, so each row is calculated left to right. Dependencies
        // outside that order are handled by the recursion inside Calcular.
        chaves.Sort();
        foreach (long k in chaves)
            if (Celulas.TryGetValue(k, out var cel)) Calcular(k, cel);
    }

    private object? Calcular(long k, CelulaFolha cel)
    {
        int geracao = Volatile.Read(ref geracaoGlobal);
        if (cel.Geracao == geracao) return cel.Valor;
        if (!cel.EhFormula)
        {
            cel.Valor = cel.ValorFixo;
            cel.Geracao = geracao;
            return cel.Valor;
        }
        // A key already in the set means evaluation has come back to this same cell, so a circular
        // error is returned instead of recursing forever.
        if (!calculando.Add(k)) return ErroFolha.Circular;   // a célula depende de si mesma
        try
        {
            if (cel.Arvore == null) cel.Arvore = MotorFormulas.Ler(cel.Entrada[1..]);
            cel.Valor = MotorFormulas.Avaliar(cel.Arvore, this);
        }
        catch (Exception)
        {
            // Any failure while reading or evaluating the formula shows as a value error, so one
            // bad formula cannot stop the whole recalculation.
            cel.Valor = ErroFolha.Valor;
        }
        finally
        {
            calculando.Remove(k);
        }
        cel.Geracao = geracao;
        return cel.Valor;
    }

    public object? ValorEm(int l, int c)
    {
        // A reference outside the sheet gives a reference error. A cell inside the sheet with no
        // stored entry gives null.
        if (l < 0 || c < 0 || l >= MaxLinhas || c >= MaxColunas) return ErroFolha.Ref;
        long k = Chave(l, c);
        return Celulas.TryGetValue(k, out var cel) ? Calcular(k, cel) : null;
    }

    // ---------------------------------------------------------------- endereços

    /// <summary>0 → A, 25 → Z, 26 → AA.</summary>
    public static string NomeColuna(int c)
    {
        string nome = "";
        // This is bijective base 26 with no zero digit. Example: c=26 becomes 27, which gives "A"
        // and then "A", so "AA".
        for (c++; c > 0; c = (c - 1) / 26)
            nome = (char)('A' + (c - 1) % 26) + nome;
        return nome;
    }

    public static string Endereco(int l, int c) => NomeColuna(c) + (l + 1).ToString(CultureInfo.InvariantCulture);

    /// <summary>Lê "B7" ou "$B$7" para linha e coluna a partir de zero.</summary>
    public static bool LerEndereco(string? texto, out int l, out int c)
    {
        l = c = -1;
        string t = (texto ?? "").Trim().Replace("$", "").ToUpperInvariant();
        int letras = 0;
        while (letras < t.Length && t[letras] >= 'A' && t[letras] <= 'Z') letras++;
        // At most three letters are accepted, and there must be a row number after the letters.
        // Columns past ZZ are rejected by the range check at the end.
        if (letras == 0 || letras > 3 || letras == t.Length) return false;
        int col = 0;
        foreach (char ch in t[..letras]) col = col * 26 + (ch - 'A' + 1);
        // NumberStyles.None rejects signs and spaces, and the check against 1 rejects row 0, so
        // "A0" is not a valid address.
        if (!int.TryParse(t[letras..], NumberStyles.None, CultureInfo.InvariantCulture, out int lin) || lin < 1) return false;
        l = lin - 1;
        c = col - 1;
        return l < MaxLinhas && c < MaxColunas;
    }
}
