/*
 * Holds a sheet's print settings, its cell error codes and the cell record itself. The print
 * settings round-trip through compact JSON, and `MesmoQue` compares them by that text. `Andar`
 * reuses `Folha.NovaPosicao` so the print area, repeated rows or columns, page breaks and
 * conditional rules follow rows or columns being inserted or deleted. A cell keeps its input text,
 * style, a cached formula tree or literal value, and a generation number that `Folha` uses to tell
 * stale results.
 */
using System.IO.Compression;
using System.Text.Json;
namespace BrinoNor.PlanilhaOnline;
/// <summary>Configuração de impressão de uma aba da planilha.</summary>
internal sealed record ConfigImpressaoAba
{
    public string? Papel { get; init; }
    public bool Paisagem { get; init; }
    public int Margem { get; init; }
    public AjusteImpressao Ajuste { get; init; } = AjusteImpressao.Largura;
    public int Percentual { get; init; } = 100;
    public bool Grade { get; init; } = true;
    /// <summary>
    /// Four positions as `Andar` reads them: indexes 0 and 2 are the first and last row, indexes 1
    /// and 3 the first and last column.
    /// </summary>
    public int[]? Area { get; init; }
    public int[] QuebrasLinhas { get; init; } = Array.Empty<int>();
    public int[] QuebrasColunas { get; init; } = Array.Empty<int>();
    public RegraCondicional[]? Condicionais { get; init; }
    public int[]? MargensPers { get; init; }
    public int[]? AjustePaginas { get; init; }
    [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
    public bool CentroH { get; init; }
    [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
    public bool CentroV { get; init; }
    public int? RepetirLinhas { get; init; }
    [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
    public int RepetirColunas { get; init; }
    [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
    public bool LadoAntes { get; init; }
    public string? Cabecalho { get; init; }
    [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
    public int RodapeModo { get; init; }
    public string? RodapeTexto { get; init; }
    [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
    public int EnterVai { get; init; }
    [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault)]
    public bool PretoBranco { get; init; }

    /// <summary>
    /// Nulls are left out, and the `WhenWritingDefault` attributes drop false or zero flags, so the
    /// text stays short and equal settings serialize identically.
    /// </summary>
    private static readonly System.Text.Json.JsonSerializerOptions Json = new() { DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull };
    public string ParaTexto() => System.Text.Json.JsonSerializer.Serialize(this, Json);
    /// <summary>
    /// Blank or unreadable text gives the default settings instead of throwing.
    /// </summary>
    public static ConfigImpressaoAba DeTexto(string t) { if (string.IsNullOrWhiteSpace(t)) return new(); try { return System.Text.Json.JsonSerializer.Deserialize<ConfigImpressaoAba>(t) ?? new(); } catch { return new(); } }
    /// <summary>Compara as duas configurações pela forma serializada.</summary>
    public bool MesmoQue(ConfigImpressaoAba o) => this.ParaTexto() == o.ParaTexto();
    /// <summary>
    /// A impressão acompanha a planilha ao inserir ou apagar linhas (<c>'L'</c>) ou colunas (<c>'C'</c>):
    /// desloca a área, as linhas e colunas repetidas, as quebras manuais e as regras condicionais,
    /// e descarta o que fica dentro do trecho apagado.
    /// <c>pos</c> é a posição de 0; <c>qtd</c> negativa = apagar
    /// </summary>
    public ConfigImpressaoAba Andar(char eixo, int pos, int qtd)
    {
        int Rep(int j, int k, int l)
        {
            // Deletion shrinks the count by the overlap of the deleted range with the first `j`
            // items. For example, j=5, k=1, l=-2: min(5,3)-1 = 2, so the result is 3.
            if (l <= 0) return j - Math.Max(0, Math.Min(j, k - l) - k);
            // Insertion grows the count only when it lands inside the repeated block. For j=3,
            // inserting 2 at position 1 gives 5, while inserting at position 3 keeps 3.
            return k >= j ? j : j + l;
        }
        var a = Area;
        if (a is { Length: 4 })
        {
            int i = eixo == 'L' ? 0 : 1, f = eixo == 'L' ? 2 : 3;
            int ni = Folha.NovaPosicao(eixo, a[i], pos, qtd), nf = Folha.NovaPosicao(eixo, a[f], pos, qtd);
            // A deleted first edge snaps to the first surviving row or column, and a deleted last
            // edge snaps to the one just before the gap. Rows 2..4 with 3 deleted at position 2
            // give 2 and 1, so the area is dropped.
            if (ni < 0) ni = Math.Max(0, pos);
            if (nf < 0) nf = Math.Max(0, pos - 1);
            a = nf < ni ? null : (int[])a.Clone();
            if (a is not null) { a[i] = ni; a[f] = nf; }
        }
        // Rules whose own `Andar` returns null are discarded by `OfType`.
        var cond = this.Condicionais is null ? null : this.Condicionais.Select(r => r.Andar(eixo, pos, qtd)).OfType<RegraCondicional>().ToArray();
        return this with { Area = a,
            RepetirLinhas = eixo == 'L' && RepetirLinhas is > 0 and var j ? Rep(j, pos, qtd) : RepetirLinhas,
            RepetirColunas = eixo == 'C' && RepetirColunas > 0 ? Rep(RepetirColunas, pos, qtd) : RepetirColunas,
            QuebrasLinhas = eixo == 'L' ? QuebrasMovidas(QuebrasLinhas) : QuebrasLinhas,
            QuebrasColunas = eixo == 'C' ? QuebrasMovidas(QuebrasColunas) : QuebrasColunas,
            Condicionais = cond is { Length: > 0 } ? cond : null };
        // Breaks that vanish or land on position 0 are removed, and any that collapse onto the
        // same position are merged and sorted.
        int[] QuebrasMovidas(int[] l) => l.Select(i => Folha.NovaPosicao(eixo, i, pos, qtd)).Where(i => i > 0).Distinct().Order().ToArray();
    }
}
/// <summary>Erro de avaliação de célula.</summary>
internal sealed record ErroFolha(string Codigo)
{
    public static readonly ErroFolha Div0 = new("#DIV/0!"), Valor = new("#VALOR!"), Ref = new("#REF!"), Nome = new("#NOME?"),
        ND = new("#N/D"), Circular = new("#CIRC!"), Num = new("#NÚM!"), Sintaxe = new("#ERRO!");
    public override string ToString() => Codigo;
}
/// <summary>
/// Célula da <see cref="Folha"/>: o texto de entrada, o estilo e o valor calculado.
/// </summary>
internal sealed class CelulaFolha
{
    public string Entrada = "";
    public EstiloCelula Estilo = EstiloCelula.Padrao;
    public object? Valor;
    /// <summary>A árvore da fórmula em <see cref="Entrada"/></summary>
    internal Formula? Arvore;
    /// <summary>O valor do literal</summary>
    internal object? ValorFixo;
    /// <summary>
    /// Zero marks the cell as needing recalculation. Otherwise `Folha.Calcular` reuses `Valor`
    /// while this matches the current global generation.
    /// </summary>
    internal int Geracao;
    /// <summary>
    /// A lone "=" is not a formula and is stored as a literal.
    /// </summary>
    public bool EhFormula => Entrada.Length > 1 && Entrada[0] == '=';
    /// <summary>
    /// A cell that has a style but no text still counts as occupied.
    /// </summary>
    public bool Vazia => Entrada.Length == 0 && Estilo == EstiloCelula.Padrao;
}
