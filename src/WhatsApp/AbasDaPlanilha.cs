using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;
using ClosedXML.Excel;

namespace BrinoNor.WhatsApp;

/// <summary>Pergunta ao gestor que abas lançar quando um arquivo do WhatsApp traz mais de uma.</summary>
public static class AbasDaPlanilha
{
    /// <summary>Planilha do Excel (.xlsx/.xlsm) — os outros formatos são aceitos, mas têm uma aba só.</summary>
    public static bool EhPlanilha(string nomeOuCaminho)
    {
        string ext = Path.GetExtension(nomeOuCaminho ?? "").ToLowerInvariant();
        return ext == ".xlsx" || ext == ".xlsm";
    }

    // Abas sem célula preenchida nem linha de tabela dinâmica ficam de fora: só tumultuariam a pergunta.
    /// <summary>Cada aba visível com dado, com quantas linhas tem.</summary>
    public static List<AbaInfo> Listar(string caminho)
    {
        using var wb = PlanilhaXlsx.Abrir(caminho);
        var r = new List<AbaInfo>();
        foreach (var ws in wb.Worksheets)
        {
            // Oculta é aba que alguém guardou de lado; quem montou o arquivo não pôs ali de propósito.
            if (ws.Visibility != XLWorksheetVisibility.Visible) continue;
            // Pivot table rows are counted too, so a tab holding only a pivot table is still
            // listed.
            int n = ws.RowsUsed().Count() + TabelasDinamicas.Linhas(caminho, wb, ws).Count;
            if (n > 0) r.Add(new AbaInfo(ws.Name, n));
        }
        return r;
    }

    // ----- leitura da resposta --------------------------------------------

    static string Limpar(string s)
    {
        var sb = new StringBuilder();
        // FormD splits accented letters, and dropping the marks turns "réplica" into "replica", so
        // typed words and tab names compare without accents.
        foreach (char c in (s ?? "").Normalize(NormalizationForm.FormD))
        {
            if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark) continue;
            char l = char.ToLowerInvariant(c);
            if (l == 'ª' || l == 'º') l = ' ';            // "1ª", "2ª": a ordinal não é dado da planilha
            // Hyphens are kept so ranges such as "1-3" survive; everything else that is not a
            // letter or digit becomes a space.
            sb.Append(char.IsLetterOrDigit(l) || l == '-' ? l : ' ');
        }
        // "invoice2026" casa com a aba "Invoice": separado, o número não vale nada.
        string lt = Regex.Replace(sb.ToString(), @"(?<=[a-z])(?=\d)|(?<=\d)(?=[a-z])", " ");
        return Regex.Replace(lt, @"\s+", " ").Trim();
    }

    /// <summary>
    /// "eqi" casa com "eqi 2026" e com "eqi-2026".
    /// Casa quando é igual, quando a digitada (três letras ou mais) começa a palavra do nome, ou
    /// quando a palavra do nome (três letras ou mais) começa a digitada e sobram no máximo seis letras.
    /// </summary>
    static bool Casa(string digitada, string doNome)
    {
        if (doNome == digitada) return true;
        // Requiring three letters keeps "a" or "de" from matching every tab word that starts with
        // them.
        if (digitada.Length >= 3 && doNome.StartsWith(digitada, StringComparison.Ordinal)) return true;
        return doNome.Length >= 3 && digitada.StartsWith(doNome, StringComparison.Ordinal)
               && digitada.Length - doNome.Length <= 6;
    }

    static readonly Dictionary<string, int> NumerosExtenso = new()
    {
        ["duas"] = 2, ["dois"] = 2, ["tres"] = 3, ["quatro"] = 4, ["cinco"] = 5,
        ["seis"] = 6, ["sete"] = 7, ["oito"] = 8, ["nove"] = 9, ["dez"] = 10,
    };

    static readonly Dictionary<string, int> Ordinais = new()
    {
        ["primeira"] = 1, ["primeiro"] = 1, ["segunda"] = 2, ["segundo"] = 2,
        ["terceira"] = 3, ["terceiro"] = 3, ["quarta"] = 4, ["quarto"] = 4,
        ["quinta"] = 5, ["quinto"] = 5, ["sexta"] = 6, ["sexto"] = 6,
        ["setima"] = 7, ["setimo"] = 7, ["oitava"] = 8, ["oitavo"] = 8,
        ["nona"] = 9, ["nono"] = 9, ["decima"] = 10, ["decimo"] = 10,
    };

    static readonly HashSet<string> PalavrasDeAba = new() { "aba", "abas", "planilha", "planilhas", "folha", "folhas" };

    // Palavra que não diz qual aba e não trava a leitura: "só a USD", "abas 1 e 3", "lança a Inv",
    // "por favor".
    static readonly HashSet<string> Enchimento = new()
    {
        "aba", "abas", "planilha", "planilhas", "folha", "folhas", "tab", "tabs",
        "a", "as", "o", "os", "da", "das", "do", "dos", "de", "na", "nas", "no", "nos",
        "so", "apenas", "somente", "pode", "ser", "quero", "queria", "favor", "por", "pfv", "pf",
        "ok", "sim", "vai", "la", "lancar", "lanca", "lance", "ler", "le", "leia", "coloca",
        "colocar", "numero", "num", "ai", "ae", "esta", "essa", "essas", "esse", "esses",
        "que", "qual", "quais", "e", "ou", "tambem", "tbm", "mesmo", "entao", "bom", "dia",
        "boa", "tarde", "noite", "obrigado", "obrigada", "valeu", "vc", "voce", "um", "uma",
    };

    static readonly Regex RxTodas = new(@"\b(todas|todos|tudo|ambas|ambos|geral|tds|completo|completa|inteiro|inteira)\b", RegexOptions.Compiled);

    // Resposta em forma de exceção: "todas, menos a estoque", "todas as abas exceto a última".
    static readonly Regex RxExcecao  = new(@"\b(menos|exceto|tirando|sem|fora|except\w*)\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    // Separa os pedaços da resposta: "1, 3", "produtos e pecas", "usd + eur".
    static readonly Regex RxSeparador = new(@"[,;/+&\n]|\s+e\s+|\s+mais\s+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    static readonly Regex RxDesistir = new(@"^(nenhum\w*|nada|esquec\w*|deix[ae]\w*|cancel\w*|ignor\w*|nao precisa|nao quero|nao lance|nao lanca|nao vale)\b", RegexOptions.Compiled);

    /// <summary>Índices das abas escolhidas na resposta; null quando não for possível entender.</summary>
    public static (List<int>? Escolhidas, bool Desistiu) Escolher(string resposta, IReadOnlyList<string> nomes)
    {
        string inteiro = Limpar(resposta);
        // Empty text or no tabs leave nothing to choose and nothing declined.
        if (inteiro.Length == 0 || nomes.Count == 0) return (null, false);
        // A decline is checked first and only at the start, so "nenhuma" in the middle of a
        // sentence does not cancel.
        if (RxDesistir.IsMatch(inteiro)) return (null, true);

        // Sem escolha entendida, a resposta pode ser uma recusa, a menos que cite aba.
        var porAba = EscolherAbas(resposta, nomes);
        // A decline is taken from the other reader only when nothing was understood; if the answer
        // names a tab, it is passed as not allowed to be a decline.
        if (porAba.Escolhidas == null && RodadaGestor.Desistiu(resposta, !CitaAba(inteiro, nomes))) return (null, true);
        return porAba;
    }

    /// <summary>"a fornecedor", "planilha produtos", "TIPO réplica": a palavra está numa aba, não só na frase.</summary>
    static bool CitaAba(string inteiro, IReadOnlyList<string> nomes)
    {
        var ws = new HashSet<string>(inteiro.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        return ws.Any(w => Ordinais.ContainsKey(w) || NumerosExtenso.ContainsKey(w) || PalavrasDeAba.Contains(w))
            || RxTodas.IsMatch(inteiro)
            // "a filtrada", "da fornecedor": a pergunta diz "qual aba", o gestor responde "a X".
            || nomes.Any(n => Limpar(n).Split(' ', StringSplitOptions.RemoveEmptyEntries).Any(w => w.Length >= 3 && ws.Contains(w)));
    }

    static (List<int>? Escolhidas, bool Desistiu) EscolherAbas(string resposta, IReadOnlyList<string> nomes)
    {
        // Hyphens are turned into spaces so "eqi-2026" becomes the words "eqi" and "2026".
        var palavras = nomes.Select(n => Limpar(n).Replace('-', ' ').Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToList();
        var tudo = Enumerable.Range(0, nomes.Count).ToList();

        string r = resposta ?? "";
        var ex = RxExcecao.Match(r);
        if (!ex.Success) return (Juntar(r, nomes.Count, palavras), false);       // escolha normal

        // Only the first exception word splits the text; anything before it is the base set,
        // anything after it is removed.
        string antes  = r[..ex.Index];
        string depois = r[(ex.Index + ex.Length)..];
        // With nothing before the exception, as in "menos a estoque", the base is every tab.
        var incluir = Limpar(antes).Length == 0 ? tudo : Juntar(antes, nomes.Count, palavras);
        var excluir = Juntar(depois, nomes.Count, palavras);
        if (incluir == null || excluir == null) return (null, false);

        // Tudo pedido fora é aba nenhuma, e aba nenhuma só reproduz a pergunta.
        var escolhidas = incluir.Except(excluir).ToList();
        // An empty result returns null so the question is asked again instead of importing
        // nothing.
        return (escolhidas.Count > 0 ? escolhidas : null, false);
    }

    /// <summary>Cada pedaço da resposta acha as abas que aponta; null se algum pedaço não é dele.</summary>
    static List<int>? Juntar(string texto, int n, List<string[]> palavras)
    {
        var idx = new SortedSet<int>();
        var houve = false;
        foreach (var pedaco in RxSeparador.Split(texto))
        {
            var seg = Limpar(pedaco);
            if (seg.Length == 0) continue;
            var achou = Pedaco(seg, n, palavras);
            // One piece that cannot be read voids the whole answer, so a partial reading never
            // becomes an import.
            if (achou == null) return null;
            houve = true;
            foreach (int i in achou) idx.Add(i);
        }
        // Only separators or empty pieces give null, not an empty list.
        if (!houve || idx.Count == 0) return null;
        return idx.ToList();
    }

    static int Quantos(string s) => int.TryParse(s, out int k) ? k : NumerosExtenso.GetValueOrDefault(s);

    /// <summary>Um pedaço da resposta; null quando não é resposta nenhuma sobre as abas.</summary>
    static List<int>? Pedaco(string seg, int n, List<string[]> palavras)
    {
        if (RxTodas.IsMatch(seg)) return Enumerable.Range(0, n).ToList();

        var idx = new SortedSet<int>();

        // "as 2 primeiras", "ultimas tres": as N primeiras ou as N últimas abas.
        string numeros = string.Join("|", NumerosExtenso.Keys);
        foreach (Match m in Regex.Matches(seg, $@"\b(?:(\d+|{numeros})\s+(primeir|ultim)[ao]s|(primeir|ultim)[ao]s\s+(\d+|{numeros}))\b"))
        {
            int q = Quantos(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[4].Value);
            bool primeiras = (m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value) == "primeir";
            // Asking for more first or last tabs than exist, or for zero, rejects the piece; with
            // three tabs, "5 primeiras" gives null.
            if (q < 1 || q > n) return null;
            // For the last ones the indices count down from n - 1; with five tabs, "ultimas 2"
            // adds 4 and 3.
            for (int i = 0; i < q; i++) idx.Add(primeiras ? i : n - 1 - i);
        }
        // The same pattern is blanked out so "primeiras" and "ultimas" are not read again below as
        // single ordinals, and the count is not read as a tab number.
        seg = Regex.Replace(seg, $@"\b(?:(\d+|{numeros})\s+(primeir|ultim)[ao]s|(primeir|ultim)[ao]s\s+(\d+|{numeros}))\b", " ");

        // "as duas", "os tres": só vale quando o número é o total de abas.
        var total = Regex.Match(seg, $@"\b(?:as|os)\s+({numeros})\b");
        if (total.Success)
        {
            // "as duas" means all tabs only when two is exactly the tab count; any other count
            // makes the piece unreadable.
            if (Quantos(total.Groups[1].Value) != n) return null;
            return Enumerable.Range(0, n).ToList();
        }

        // Intervalos antes das palavras soltas: "1 a 3" é faixa, e o "a" sozinho é enchimento.
        foreach (Match m in Regex.Matches(seg, @"(\d+)\s*(?:-|a|ate|ao)\s*(\d+)"))
        {
            int a = Quantos(m.Groups[1].Value), b = Quantos(m.Groups[2].Value);
            // Reversed ranges are accepted: "3 a 1" becomes 1 to 3.
            if (a > b) (a, b) = (b, a);
            if (a < 1 || b > n) return null;
            for (int i = a; i <= b; i++) idx.Add(i - 1);
        }
        // Ranges are removed so their ends are not counted a second time as separate tab numbers;
        // "1 a 3" would otherwise add tabs 1 and 3 once more.
        seg = Regex.Replace(seg, @"(\d+)\s*(?:-|a|ate|ao)\s*(\d+)", " ");

        // Ordinal seguido de aba, planilha ou folha: "a segunda aba", "terceira planilha".
        foreach (Match m in Regex.Matches(seg, @"\b(primeir|segund|terceir|quart|quint|sext|setim|oitav|non|decim)[ao]s?\s+(?:aba|planilha|folha)\b"))
        {
            // The stem is looked up with "a" added, so "segundo", "segundas" and "segunda" all
            // give 2; every stem in the pattern has such a key.
            int i = Ordinais[m.Groups[1].Value + "a"];
            if (i > n) return null;
            idx.Add(i - 1);
        }
        seg = Regex.Replace(seg, @"\b(primeir|segund|terceir|quart|quint|sext|setim|oitav|non|decim)[ao]s?\s+(?:aba|planilha|folha)\b", " ");

        var nomes = new List<string>();
        var tokens = seg.Replace('-', ' ').Split(' ', StringSplitOptions.RemoveEmptyEntries);
        for (int k = 0; k < tokens.Length; k++)
        {
            string t = tokens[k];
            string antes = k > 0 ? tokens[k - 1] : "";

            if (t.All(char.IsDigit))                            // "2", "aba 3", "aba 2026"
            {
                int num = int.TryParse(t, out int lido) ? lido : 0;
                // A number from 1 to the tab count is a 1-based position; "3" with five tabs
                // selects index 2.
                if (num >= 1 && num <= n) { idx.Add(num - 1); continue; }
                // Fora do intervalo não é número de aba: é parte do nome ("Pedidos 2025").
                var porNome = Enumerable.Range(0, n).Where(i => palavras[i].Contains(t)).ToList();
                // A number outside the range is kept only if it is a whole word of some tab name,
                // e.g. "2025" for "Pedidos 2025".
                if (porNome.Count == 0) return null;         // número que não é aba nem parte de nome
                idx.UnionWith(porNome);
                continue;
            }
            // "um" and "uma" are also articles, so they count as tab 1 only right after "aba",
            // "planilha" or "folha".
            if (t == "um" || t == "uma") { if (PalavrasDeAba.Contains(antes)) idx.Add(0); continue; }   // "aba um"
            // Number words pick a tab only after a tab word, so "dois" alone is left to the name
            // matching below.
            if (NumerosExtenso.TryGetValue(t, out int k2) && PalavrasDeAba.Contains(antes)) { if (k2 > n) return null; idx.Add(k2 - 1); continue; }
            if (Enchimento.Contains(t)) continue;
            nomes.Add(t);
        }

        // Nome de aba digitado pelo gestor vem antes do ordinal e do "ultimo": uma aba que tenha
        // essas palavras no nome é escolhida pelo nome.
        var nomesDigitados = new List<string>();
        foreach (string t in nomes)
        {
            // A tab name beats an ordinal or "ultima": a tab called "Primeira Remessa" is chosen
            // by name when the manager types "primeira".
            if (palavras.Any(ps => ps.Any(w => Casa(t, w)))) { nomesDigitados.Add(t); continue; }
            if (Ordinais.TryGetValue(t, out int o)) { if (o > n) return null; idx.Add(o - 1); continue; }
            if (t is "ultima" or "ultimo") { idx.Add(n - 1); continue; }
            // A leftover word that is neither filler, name, ordinal nor "ultima" makes the whole
            // piece unreadable, so a stray word never silently narrows the choice.
            return null;
        }
        // Ficam as abas que casam com mais palavras digitadas; palavra que não casa com nenhuma
        // delas deixa a resposta sem entender.
        if (nomesDigitados.Count > 0)
        {
            // Score per tab is how many typed words match one of its words; e.g. "inv usd" against
            // "Invoice USD" and "Invoice EUR" scores 2 and 1, so only the first stays.
            var pontos = Enumerable.Range(0, n)
                .Select(i => nomesDigitados.Count(t => palavras[i].Any(w => Casa(t, w)))).ToArray();
            int max = pontos.Max();
            var escolhidas = Enumerable.Range(0, n).Where(i => pontos[i] == max).ToList();
            // If the highest score leaves a typed word matching no chosen tab, as with "usd eur"
            // where each word fits a different tab, the answer is treated as not understood
            // instead of dropping a word.
            if (nomesDigitados.Any(t => !escolhidas.Any(i => palavras[i].Any(w => Casa(t, w))))) return null;
            foreach (int i in escolhidas) idx.Add(i);
        }

        if (idx.Count == 0) return null;
        return idx.ToList();
    }

}
