using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

/// <summary>Casamento do nome do cliente escrito à mão com o cadastro (apelido do cliente).</summary>
internal static class NomeCliente
{
    /// <summary>Palavras que não dizem de quem é o nome: preposições e pedaços de razão social ou de ramo.</summary>
    static readonly HashSet<string> Genericas = new()
    {
        "de", "da", "do", "das", "dos", "e", "a", "o",
        "ltda", "me", "epp", "eireli", "sa", "s", "unidade", "unid", "loja", "cozinha", "central", "transportadora",
        "restaurante", "lanchonete", "padaria", "mercado", "supermercado", "supermercados", "mercadinho",
        "hortifruti", "hortifrutti", "comercio", "comercial", "industria", "distribuidora", "empresa", "rede",
        "grupo", "hmmc", "hto"
    };

    /// <summary>
    /// Expanded on both sides before comparing, so "jd" and "jardim" count as equal words.
    /// </summary>
    static readonly Dictionary<string, string> Abreviacoes = new()
    {
        ["sta"] = "santa", ["sto"] = "santo", ["jd"] = "jardim", ["vl"] = "vila",
        ["av"] = "avenida", ["dr"] = "doutor", ["dra"] = "doutora", ["prof"] = "professor",
        ["hort"] = "hortifruti", ["hf"] = "hortifruti"
    };

    /// <summary>Pra "mercadonovo" ≡ "mercado novo": palavras que podem vir grudadas no começo de outra —
    /// abreviações de 2+ letras e genéricas de 4+.</summary>
    static readonly string[] Prefixos =
        [.. Abreviacoes.Keys.Where(x => x.Length >= 2), .. Genericas.Where(x => x.Length >= 4)];

    /// <summary>Número por extenso vira algarismo ("de dois" ≡ "de 2").</summary>
    static readonly Dictionary<string, string> NumerosFalados = new()
    {
        ["dois"] = "2", ["duas"] = "2", ["tres"] = "3", ["quatro"] = "4", ["cinco"] = "5",
        ["seis"] = "6", ["sete"] = "7", ["oito"] = "8", ["nove"] = "9", ["dez"] = "10"
    };

    static string Limpar(string s)
    {
        // Accents and case are left to Norm; every other character becomes a space so only a-z and
        // 0-9 words remain.
        s = Regex.Replace(InterpretadorPedido.Norm(s ?? ""), "[^a-z0-9]+", " ");
        return Regex.Replace(s, @"\s+", " ").Trim();
    }

    static List<string> Tokens(string s, bool tirarGenericas, bool dividir = false)
    {
        var t = Limpar(s).Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        // Number words are converted only in names of two or more words, so a name that is just
        // "um" or "dez" stays as written.
        if (t.Count > 1)
        {
            // número por extenso vira algarismo
            for (var i = 0; i < t.Count; i++) if (NumerosFalados.TryGetValue(t[i], out var n)) t[i] = n;
            // "um"/"uma" no FIM do nome é a unidade: vira "1"
            if (t[^1] is "um" or "uma") t[^1] = "1";
        }
        // An all-zero code such as "000" becomes "0" rather than empty.
        var s1 = t.Select(x => // "066"≡"66": o cadastro põe código com zero, quem escreve costuma não pôr.
            x.All(char.IsDigit) ? x.TrimStart('0') switch { { Length: > 0 } n => n, _ => "0" } : x);
        // Splits a glued word only when at least 4 letters remain after the prefix, so
        // "mercadonovo" becomes "mercado" and "novo".
        if (dividir) s1 = s1.SelectMany(x =>
            x.Any(char.IsDigit) || Genericas.Contains(x) || Abreviacoes.ContainsKey(x) ? new[] { x }
            : Prefixos.FirstOrDefault(pf => x.StartsWith(pf) && x.Length - pf.Length >= 4) is { } prefixo ? new[] { prefixo, x[prefixo.Length..] }
            : [x]);
        // Abbreviations expand after splitting, so a split-off "jd" also becomes "jardim".
        var l = s1.Select(x => Abreviacoes.GetValueOrDefault(x, x)).ToList();
        if (!tirarGenericas) return l;
        var semGenericas = l.Where(x => !Genericas.Contains(x)).ToList();
        // Generic words are removed only when something else is left.
        return semGenericas.Count > 0 ? semGenericas : l; // nome que JÁ É genérico ("Mercado") fica.
    }

    static int Distancia(string a, string b)
    {
        // Levenshtein distance over two rolling rows; after the swap the final row is in ant.
        var ant = new int[b.Length + 1]; var atu = new int[b.Length + 1];
        for (var j = 0; j <= b.Length; j++) ant[j] = j;
        for (var i = 1; i <= a.Length; i++)
        {
            atu[0] = i;
            for (var j = 1; j <= b.Length; j++)
                atu[j] = Math.Min(Math.Min(atu[j - 1] + 1, ant[j] + 1), ant[j - 1] + (a[i - 1] == b[j - 1] ? 0 : 1));
            (ant, atu) = (atu, ant);
        }
        return ant[b.Length];
    }

    /// <summary>0 (nada a ver) .. 1 (igual). Letra solta casa com a inicial; prefixo vale a partir de 4
    /// letras; erro de digitação vale pela distância de edição conforme o tamanho da palavra.</summary>
    static double Parecidas(string a, string b)
    {
        if (a == b) return 1;
        // número é código curto: "340" ≈ "344" distando só 1 não diz nada
        if (a.Any(char.IsDigit) || b.Any(char.IsDigit)) return 0;
        if (a.Length == 1 && b.StartsWith(a)) return 0.6;
        if (b.Length == 1 && a.StartsWith(b)) return 0.6;
        // c is the shorter word, l the longer; length rules below use the shorter one.
        var c = a.Length <= b.Length ? a : b; var l = a.Length <= b.Length ? b : a;
        if (c.Length >= 4 && l.StartsWith(c)) return 0.85;
        var d = Distancia(a, b);
        // Example: "padoca" and "padica" differ by 1 with 6 letters, giving 0.9.
        if (c.Length >= 5 && d <= 1) return 0.9;
        if (c.Length == 4 && d <= 1) return 0.7; // palavra de 4 letras com um erro vale menos
        if (c.Length >= 8 && d <= 2) return 0.85; // dois erros em palavra longa ainda é ela
        return 0;
    }

    /// <summary>Número pesa 3, letra solta pesa pouco, palavra pesa o seu comprimento.</summary>
    static double Peso(string t) =>
        t.Any(char.IsDigit) ? 3 : t.Length == 1 ? .5 : t.Length;

    /// <summary>Pontuação nas duas direções: o quanto as palavras do que foi escrito cabem no nome do
    /// cadastro e o quanto as do cadastro cabem no que foi escrito.</summary>
    static double Pontuar(List<string> q, List<string> c, out bool temPalavraForte)
    {
        temPalavraForte = false;
        if (q.Count == 0 || c.Count == 0) return 0;
        // número no começo do que foi escrito que não está no cadastro é descartado
        if (q.Count >= 2 && q[0].All(char.IsDigit) && !c.Contains(q[0]) && (q[0].Length >= 2 || !c.Any(x => x.All(char.IsDigit)))) q = q.Skip(1).ToList();
        // Any other number must appear exactly in the register, otherwise the customer scores 0.
        if (q.Any(t => t.All(char.IsDigit) && !c.Contains(t)) ) return 0;
        // Catches spacing differences: "041 hortifruti" against "041hortifruti" both concatenate
        // to the same text.
        if (string.Concat(q) == string.Concat(c)) { temPalavraForte = true; return .98; } // "041 HORTIFRUTI"
        double peso = 0, suP = 0;
        double pesoC = 0, suC = 0;
        // letra solta não conta como palavra forte
        foreach (var t in q) { double m = c.Max(x => Parecidas(t, x)); peso += Peso(t); suP += Peso(t) * m; if (m >= .85 && t.Length > 1) temPalavraForte = true; }
        foreach (var t in c) { double m = q.Max(x => Parecidas(t, x)); pesoC += Peso(t); suC += Peso(t) * m; }
        // Example: written "jose 1" against "jose": forward is (4·1 + 3·0)/7 ≈ 0.57, backward 4/4
        // = 1, giving about 0.79.
        double a = suP / peso, b = suC / pesoC;
        // metade do peso pra cada lado
        return a * .5 + b * .5;
    }

    /// <param name="numeroWhats">número de quem mandou — desempata pelo fone cadastrado do cliente</param>
    /// <param name="naPlanilha">clientes com linha na planilha do dia do pedido — desempate barato</param>
    public static Resultado Achar(List<(int Codigo, string Apelido, string? Celular)> clientes, string nome, string? numeroWhats = null, Func<int, bool>? naPlanilha = null)
    {
        var q = Tokens(nome, true);
        var qD = Tokens(nome, true, true); // versão com o grudado separado
        // Text under two letters after cleaning is rejected before the register is scanned.
        if (q.Count == 0 || Limpar(nome).Length < 2) return new(null, [], $"o nome \"{nome}\" é curto demais para achar o cliente");

        var candidatos = new List<Candidato>();
        var comFone = new HashSet<int>();
        foreach (var (Codigo, Apelido, Celular) in clientes)
        {
            // a melhor combinação entre as versões (separada ou não) do texto e do cadastro
            double p = 0; var forte = false;
            foreach (var qq in new[] { q, qD })
                foreach (var cc in new[] { Tokens(Apelido, true), Tokens(Apelido, true, true) })
                {
                    var s = Pontuar(qq, cc, out var f);
                    // Scores from combinations without a strong word are ignored, so p and forte
                    // come from the same pair.
                    if (f && s > p) (p, forte) = (s, true);
                }
            // A candidate needs some word scoring 0.85 or more; a name matched only through
            // initials or weak typos is dropped even with points.
            if (p <= 0 || !forte) continue;
            // fone do contato: serve de desempate mais abaixo
            if (!string.IsNullOrEmpty(numeroWhats) && PedidoServico.CelularContem(Celular, numeroWhats)) comFone.Add(Codigo);
            candidatos.Add(new(Codigo, Apelido, p));
        }

        // mesma pontuação: nome mais curto vem antes
        var ordenados = candidatos.OrderByDescending(x => x.Pontos).ThenBy(x => x.Apelido.Length).ToList();
        // sugestões que vão no motivo
        var parecidos = ordenados.Where(x => x.Pontos >= .45).Take(3).ToList();
        // The suggestion list keeps at most 3 names scoring 0.45 or more; with no candidate at
        // all, there is nothing to suggest.
        if (ordenados.Count == 0) return new(null, [], $"não achei o cliente \"{nome}\" no cadastro");

        var melhor = ordenados[0]; var segundo = ordenados.Count > 1 ? ordenados[1].Pontos : 0;
        // Accepted only with 0.62 or more and a lead of at least 0.08 over the runner-up; a single
        // candidate compares against 0, so 0.62 alone is enough.
        if (melhor.Pontos >= .62 && melhor.Pontos - segundo >= .08) return new(melhor, parecidos, "");
        if (melhor.Pontos < .62) return new(null, parecidos, $"não achei com certeza o cliente \"{nome}\"" +
            (parecidos.Count > 0 ? $" (parece {string.Join(" ou ", parecidos.Select(x => x.Apelido))})" : ""), parecidos);

        // Everyone within 0.08 of the best counts as tied, the best included, so this list is
        // never empty here.
        var empate = ordenados.Where(x => melhor.Pontos - x.Pontos < .08).ToList();
        // The sender's phone settles the tie only when exactly one tied customer has it.
        var clareados = empate.Where(x => comFone.Contains(x.Codigo)).ToList();
        if (clareados.Count == 1) return new(clareados[0], parecidos, "");

        // When several tied customers share the phone, only they go on to the sheet check and to
        // the operator.
        var opcoes = clareados.Count > 1 ? clareados : empate;
        var crua = "";
        if (naPlanilha != null)
        {
            // A sheet lookup that throws counts as having no line, so one failing customer cannot
            // abort the match.
            var comLinha = opcoes.Where(x => { try { return naPlanilha(x.Codigo); } catch { return false; } }).ToList();
            if (comLinha.Count == 1) return new(comLinha[0], parecidos, "");
            crua = comLinha.Count == 0 ? " — nenhum deles tem linha na planilha desse dia" : " — mais de um tem linha na planilha desse dia";
        }
        // The message names only the top two suggestions, while the operator gets up to five
        // options.
        return new(null, parecidos, $"\"{nome}\" pode ser " + string.Join(" ou ", parecidos.Take(2).Select(x => x.Apelido)) +
            (clareados.Count == 0 && !string.IsNullOrEmpty(numeroWhats) ? " e o telefone de quem mandou não é de nenhum deles" : "") + crua,
            opcoes.Take(5).ToList());
    }

    /// <summary>
    /// Pontos runs from 0 to 1, the best of the text and register combinations.
    /// </summary>
    public sealed record Candidato(int Codigo, string Apelido, double Pontos);

    /// <param name="Opcoes">candidatos para o operador escolher à mão — null quando o cliente foi achado.</param>
    public sealed record Resultado(Candidato? Melhor, List<Candidato> Parecidos, string Motivo, List<Candidato>? Opcoes = null);
}
