/*
 * Turns an informal text order into structured items, each with a quantity, a unit and a catalog
 * product. Interpretar first tokenizes the text: it lowercases it, strips accents, and spells out
 * fraction glyphs. It then builds a Leitor, which indexes every product synonym and unit name.
 * Leitor.Ler classifies the token stream into quantity, product, separator and unknown elements,
 * then pairs neighbouring quantities and products by dynamic programming. Product matches are
 * cached per token index inside the Leitor, so each Leitor serves exactly one token list.
 * ParaTexto renders items back into text lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BrinoNor.FenbeRo;

/// <summary>
/// Le um pedido informal de WhatsApp e separa os itens, cada um com quantidade, unidade e
/// produto do catalogo, num formato que o selecionador de itens entende.
/// </summary>
public static class InterpretadorPedido {

  /// <summary>
  /// Nenhuma means no unit was found; the other two values record which caller list the matched
  /// unit came from, and the standard built-in units count as SemMultiplicador.
  /// </summary>
  public enum TipoUnidade { Nenhuma, SemMultiplicador, ComMultiplicador }

  /// <summary>
  /// One parsed order line. Produto is null when a quantity found no catalog match, and
  /// TextoProduto then holds the unknown words beside it. Quantidade stays 1 with TemQuantidade
  /// false when no quantity was paired.
  /// </summary>
  public sealed class Item {
    public GetProdutos? Produto;
    public string TextoProduto = "";
    public double Quantidade = 1;
    public bool TemQuantidade;
    public TipoUnidade Unidade;
    public string TextoUnidade = "";
    /// <summary>0..100: certeza media do casamento do sinonimo com o texto.</summary>
    public double Certeza;
    /// <summary>
    /// Palavra desconhecida entre a quantidade e o produto, separada do produto por ponto ou
    /// virgula ("2 cx. manga").
    /// </summary>
    public string PrefixoSolto = "";
  }

  #region Tokenizacao

  /// <summary>
  /// Tokens are digit numbers with an optional decimal part and an optional "/denominator", a
  /// decimal like ".5" not preceded by a word character, runs of ASCII lowercase letters, newlines,
  /// and the punctuation marks listed. Everything else, spaces included, is dropped; for example
  /// "2,5kg tomate." yields "2,5", "kg", "tomate", ".".
  /// </summary>
  private static readonly Regex RxToken = new Regex(
    @"\d+(?:[.,]\d+)?(?:/\d+)?|(?<!\w)[.,]\d+|[a-z]+|\n|[;,.!?]", RegexOptions.Compiled);
  /// <summary>
  /// Whole-token check for the same number shapes that RxToken produces.
  /// </summary>
  private static readonly Regex RxNumero = new Regex(
    @"^(?:\d+(?:[.,]\d+)?(?:/\d+)?|[.,]\d+)$", RegexOptions.Compiled);

  private static List<string> Tokenizar(string texto) {
    // Null text is treated as empty, and the padding spaces make each fraction glyph a separate
    // token, so "2½" yields "2" and "1/2".
    string t = (texto ?? "").Replace("½", " 1/2 ").Replace("¼", " 1/4 ").Replace("¾", " 3/4 ");
    // Norm lowercases and strips accents, so "Maçã" becomes "maca" and the letter-only token
    // pattern can match it.
    t = Norm(t.Replace('ι', 'i'));
    return RxToken.Matches(t).Select(m => m.Value).ToList();
  }

  /// <summary>
  /// The pt-BR culture writes a decimal comma, so 2.5 prints as "2,5".
  /// </summary>
  private static readonly CultureInfo CulturaNumero = CultureInfo.GetCultureInfo("pt-BR");

  /// <summary>Monta o texto do pedido, um item por linha.</summary>
  public static string ParaTexto(IEnumerable<Item> itens) {
    // Each item becomes "quantity unit product". The quantity is omitted when TemQuantidade is
    // false, and the unit is omitted when its text is empty.
    List<string> linhas = new();
    foreach (Item it in itens) {
      List<string> partes = new();
      if (it.TemQuantidade) {
        // "0.###" keeps at most three decimals: 12 prints as "12", 0.3333 as "0,333".
        partes.Add(it.Quantidade.ToString("0.###", CulturaNumero));
      }
      if (it.TextoUnidade.Length > 0) {
        partes.Add(it.TextoUnidade);
      }
      partes.Add(it.TextoProduto);
      linhas.Add(string.Join(' ', partes));
    }
    return string.Join(Environment.NewLine, linhas);
  }

  /// <summary>
  /// Lowercases, maps ç to c, decomposes to FormD and drops non-spacing marks, so "Ação" becomes
  /// "acao". All other characters are kept.
  /// </summary>
  public static string Norm(string s) {
    s = s.ToLowerInvariant().Replace("ç", "c").Normalize(NormalizationForm.FormD);
    StringBuilder sb = new StringBuilder(s.Length);
    foreach (char c in s) {
      if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) { sb.Append(c); }
    }
    return sb.ToString();
  }

  /// <summary>
  /// Classic edit distance, where inserting, deleting or substituting one character costs 1 each;
  /// "sette" against "sete" gives 1. Cost grows with the product of the two lengths.
  /// </summary>
  private static int Levenshtein(string a, string b) {
    int[,] d = new int[a.Length + 1, b.Length + 1];
    for (int x = 0; x <= a.Length; x++) { d[x, 0] = x; }
    for (int y = 0; y <= b.Length; y++) { d[0, y] = y; }
    for (int x = 1; x <= a.Length; x++) {
      for (int y = 1; y <= b.Length; y++) {
        int custo = a[x - 1] == b[y - 1] ? 0 : 1;
        d[x, y] = Math.Min(Math.Min(d[x - 1, y] + 1, d[x, y - 1] + 1), d[x - 1, y - 1] + custo);
      }
    }
    return d[a.Length, b.Length];
  }

  /// <summary>
  /// Only letter tokens start with a letter, so this tells words apart from numbers and
  /// punctuation.
  /// </summary>
  private static bool EhPalavra(string t) => t.Length > 0 && char.IsLetter(t[0]);

  private static bool EhSeparadorSimbolo(string t) => t == "\n" || t == ";" || t == "," || t == "." || t == "!" || t == "?";

  /// <summary>Numero em digitos: inteiro, decimal com ponto ou virgula, ou fracao ("1/2").</summary>
  private static bool TryNumeroDigitos(string t, out double v) {
    v = 0;
    // The shape check runs before any parsing, so tokens like "1/2/3" are rejected outright.
    if (!RxNumero.IsMatch(t)) { return false; }
    // A point is always read as the decimal mark: "2,5" becomes 2.5, and "1.000" reads as 1.
    t = t.Replace(',', '.');
    // ".5" is turned into "0.5" before parsing.
    if (t.StartsWith('.')) { t = "0" + t; }
    // For a fraction, "3/4" gives 0.75, and a zero denominator makes the parse fail.
    if (t.Contains('/')) {
      string[] partes = t.Split('/');
      if (!double.TryParse(partes[0], NumberStyles.Number, CultureInfo.InvariantCulture, out double num)
          || !double.TryParse(partes[1], NumberStyles.Number, CultureInfo.InvariantCulture, out double den)
          || den == 0) {
        return false;
      }
      v = num / den;
      return true;
    }
    return double.TryParse(t, NumberStyles.Number, CultureInfo.InvariantCulture, out v);
  }

  /// <summary>
  /// Quebra um sinonimo em partes sem conectores, marcando as partes que terminavam em ponto
  /// (abreviacao).
  /// </summary>
  private static (string[] Partes, bool[] PontoApos) PartesDe(string nome) {
    // For example "Tomate de Cereja." gives parts tomate and cereja with PontoApos false and true.
    // Digits and letters glued together are split apart, so "abc12" becomes "abc" and "12".
    List<string> partes = new();
    List<bool> pontos = new();
    foreach (string palavra in Norm(nome).Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
      bool ponto = palavra.TrimEnd().EndsWith('.');
      foreach (string pedaco in Regex.Matches(palavra, @"[a-z]+|\d+").Select(m => m.Value)) {
        if (!Conectores.Contains(pedaco)) {
          partes.Add(pedaco);
          pontos.Add(false);
        }
      }
      // The dot flag goes on the last part kept so far. If every piece of this word was a
      // connector, that part comes from an earlier word.
      if (ponto && pontos.Count > 0) { pontos[^1] = true; }
    }
    return (partes.ToArray(), pontos.ToArray());
  }

  #endregion

  #region Vocabulario

  /// <summary>
  /// Built-in units, registered after the caller's lists. They are also trimmed from the end of
  /// product names used as synonyms.
  /// </summary>
  private static readonly string[] UnidadesPadrao = {
    "un", "und", "unds", "unid", "unids", "unidade", "unidades",
    "cx", "cxs", "caixa", "caixas",
    "kg", "kgs", "kilo", "kilos", "quilo", "quilos",
    "pe", "pes", "molho", "molhos", "mc", "maco", "macos"
  };

  /// <summary>
  /// Spelled-out numbers, with "meia" and "meio" as 0.5. Quantidade adds them up in descending
  /// order.
  /// </summary>
  private static readonly Dictionary<string, double> Numeros = new() {
    ["zero"] = 0, ["meia"] = 0.5, ["meio"] = 0.5,
    ["um"] = 1, ["uma"] = 1, ["dois"] = 2, ["duas"] = 2, ["tres"] = 3,
    ["quatro"] = 4, ["cinco"] = 5, ["seis"] = 6, ["sete"] = 7, ["oito"] = 8, ["nove"] = 9,
    ["dez"] = 10, ["onze"] = 11, ["doze"] = 12, ["treze"] = 13, ["quatorze"] = 14, ["catorze"] = 14,
    ["quinze"] = 15, ["dezesseis"] = 16, ["dezessete"] = 17, ["dezoito"] = 18, ["dezenove"] = 19,
    ["vinte"] = 20, ["trinta"] = 30, ["quarenta"] = 40, ["cinquenta"] = 50,
    ["sessenta"] = 60, ["setenta"] = 70, ["oitenta"] = 80, ["noventa"] = 90,
    ["cem"] = 100, ["cento"] = 100, ["duzentos"] = 200, ["duzentas"] = 200, ["trezentos"] = 300,
    ["trezentas"] = 300, ["quatrocentos"] = 400, ["quatrocentas"] = 400, ["quinhentos"] = 500,
    ["quinhentas"] = 500, ["seiscentos"] = 600, ["seiscentas"] = 600, ["setecentos"] = 700,
    ["setecentas"] = 700, ["oitocentos"] = 800, ["oitocentas"] = 800, ["novecentos"] = 900,
    ["novecentas"] = 900
  };

  /// <summary>
  /// These multiply the value before them; "mil" instead closes a thousands group in Quantidade.
  /// </summary>
  private static readonly Dictionary<string, double> Multiplicadores = new() {
    ["duzia"] = 12, ["duzias"] = 12, ["dezena"] = 10, ["dezenas"] = 10,
    ["centena"] = 100, ["centenas"] = 100, ["mil"] = 1000
  };

  /// <summary>
  /// Words that start a new item. Classificar turns them into weight-1 separators, and they never
  /// match a product, unit or number fuzzily.
  /// </summary>
  private static readonly HashSet<string> Comandos = new() {
    "coloca", "coloque", "colocar", "colaca", "poe", "poem", "ponha", "bota", "boto", "botar",
    "manda", "mande", "mandar", "envia", "envie", "separa", "separe",
    "quero", "queria", "preciso", "precisa", "precisamos", "tem", "mais", "tambem", "tbm", "tb",
    "e", "faltou", "falta", "adiciona", "acrescenta", "add", "inclui",
    "depois", "outra", "outro"
  };

  /// <summary>
  /// Filler words that Classificar skips. Fuzzy matching of products, numbers and units refuses
  /// them.
  /// </summary>
  private static readonly HashSet<string> Ignorar = new() {
    "de", "da", "do", "das", "dos", "com", "pra", "para", "pro", "mim", "me", "ve", "por",
    "favor", "pf", "pfv", "pfvr", "porfavor", "bom", "boa", "dia", "tarde", "noite", "obrigado",
    "obrigada", "obg", "hoje", "amanha", "o", "a", "os", "as", "so", "sim", "ok", "oi", "ola",
    "entao", "segue", "pedido", "ate", "x", "cada", "aquele", "aquela", "ai", "la", "aqui", "ta",
    "ja", "vai", "vou", "nos", "gente", "ne", "uns", "umas", "no", "na", "nas", "em", "que",
    "q", "gostaria", "pode", "poderia", "fazer", "faz", "vc", "voce", "seu", "sua", "meu",
    "minha", "esse", "essa", "isso", "tudo", "ser", "sera", "vamos", "pedir", "pedimos",
    "queremos", "tipo", "total", "apenas"
  };

  /// <summary>Palavras que ligam um sinonimo composto ("tomate de grape").</summary>
  private static readonly HashSet<string> Conectores = new() { "de", "da", "do", "das", "dos" };

  #endregion

  #region Leitura

  /// <summary>
  /// One matchable word sequence for a product, with a flag per part telling whether an
  /// abbreviation dot followed it.
  /// </summary>
  private sealed class Sinonimo {
    public GetProdutos Produto = null!;
    public string[] Partes = Array.Empty<string>();
    public bool[] PontoApos = Array.Empty<bool>();
  }

  /// <summary>
  /// Span [Inicio, Fim) over the tokens. Which other fields matter depends on Tipo.
  /// </summary>
  private sealed class Elemento {
    public Tipo Tipo;
    public int Inicio, Fim;
    public double Peso;          // separador
    public double Valor;         // quantidade
    public TipoUnidade Unidade;
    public string TextoUnidade = "";
    public GetProdutos? Produto;
    public double Certeza;
    public int FimProduto;       // produto, sem a unidade absorvida
  }

  private enum Tipo { Quantidade, Produto, Separador, Desconhecida }

  /// <summary>
  /// Holds the tokens, every synonym and unit, and a per-index product cache, so each instance
  /// reads one token list.
  /// </summary>
  private sealed class Leitor {
    private readonly List<string> tk;
    private readonly List<Sinonimo> sinonimos = new();
    private readonly List<(string[] Partes, TipoUnidade Tipo)> unidades = new();
    /// <summary>
    /// Stores failures as null too, because Produto is called repeatedly from Unidade,
    /// PalavraNumero, EMeia and Classificar.
    /// </summary>
    private readonly Dictionary<int, Elemento?> cacheProduto = new();

    public Leitor(List<string> tokens, List<GetProdutos> produtos,
                  IEnumerable<string> comMult, IEnumerable<string> semMult) {
      tk = tokens;
      foreach (GetProdutos p in produtos) {
        List<string> todos = p.Sinonimos.ToList();
        // The product name becomes an extra synonym only when it is not blank and no listed
        // synonym equals it after Norm and Trim.
        bool porNome = !string.IsNullOrWhiteSpace(p.Nome)
                       && !todos.Any(x => Norm(x).Trim() == Norm(p.Nome!).Trim());
        if (porNome) { todos.Add(p.Nome!); }

        foreach (string s in todos) {
          (string[] partes, bool[] pontos) = PartesDe(s);
          // The appended name is recognised by reference. Trailing standard units are cut from it,
          // keeping at least one part: a name "Manga Caixa" matches as "manga".
          if (porNome && ReferenceEquals(s, todos[^1])) {
            int corte = partes.Length;
            while (corte > 1 && UnidadesPadrao.Contains(partes[corte - 1])) { corte--; }
            if (corte < partes.Length) {
              partes = partes[..corte];
              pontos = pontos[..corte];
            }
          }
          // A synonym made only of connectors or symbols has no parts and is skipped.
          if (partes.Length == 0) { continue; }
          sinonimos.Add(new Sinonimo { Produto = p, Partes = partes, PontoApos = pontos });
          // Nome composto tambem casa escrito junto ("tomatecereja")
          if (partes.Length > 1) {
            // The glued form is a single part, so it is skipped by the first-word fallback in
            // Produto.
            sinonimos.Add(new Sinonimo { Produto = p, Partes = new[] { string.Concat(partes) }, PontoApos = new bool[1] });
          }
        }
      }

      // The first registration wins: a unit in both caller lists counts as ComMultiplicador, and a
      // standard unit the caller already listed keeps the caller's type. Unidade returns the first
      // match in this order.
      HashSet<string> vistos = new();
      void Registrar(IEnumerable<string> lista, TipoUnidade tipo) {
        foreach (string u in lista) {
          string norm = Norm(u).Trim();
          if (norm.Length == 0 || !vistos.Add(norm)) { continue; }
          unidades.Add((norm.Split(' ', StringSplitOptions.RemoveEmptyEntries), tipo));
        }
      }
      Registrar(comMult, TipoUnidade.ComMultiplicador);
      Registrar(semMult, TipoUnidade.SemMultiplicador);
      Registrar(UnidadesPadrao, TipoUnidade.SemMultiplicador);
    }

    /// <summary>
    /// Allowed edit distance by the longer length: 0 up to 3 letters, 1 for 4 or 5 letters, 2 from
    /// 6 letters. For example "tomat" against "tomate" allows 2.
    /// </summary>
    private static int Tolerancia(string a, string b) {
      int m = Math.Max(a.Length, b.Length);
      if (m <= 3) { return 0; }
      if (m <= 5) { return 1; }
      return 2;
    }

    /// <summary>
    /// 100 × (1 − distance/longer length), floored at 0; "tomat" against "tomate" with distance 1
    /// gives about 83.3.
    /// </summary>
    private static double Certeza(string a, string b, int dist) {
      int m = Math.Max(a.Length, b.Length);
      return m == 0 ? 0 : Math.Max(0, 100.0 * (1 - (double) dist / m));
    }

    /// <summary>
    /// Tries every synonym starting at token i and returns the best token span, or null. The result
    /// is cached for index i.
    /// </summary>
    private Elemento? Produto(int i) {
      if (cacheProduto.TryGetValue(i, out Elemento? e)) { return e; }
      Elemento? melhor = null;
      int melhorDist = int.MaxValue;
      if (i < tk.Count && EhPalavra(tk[i])) {
        foreach (Sinonimo s in sinonimos) {
          int j = i, dist = 0;
          double somaC = 0;
          bool ok = true;
          for (int k = 0; k < s.Partes.Length; k++) {
            if (k > 0) {
              // Conectores ("mudas de abobrinha") e ponto ou virgula depois de parte
              // abreviada podem aparecer entre partes do sinonimo
              bool ponto = s.PontoApos.Length >= k && s.PontoApos[k - 1];
              while (j < tk.Count && (Conectores.Contains(tk[j]) || (ponto && (tk[j] == "." || tk[j] == ","))))
              { j++; }
            }
            // Each part must land on a word token, so running out of tokens or meeting a number or
            // punctuation rejects the synonym.
            if (j >= tk.Count || !EhPalavra(tk[j])) { ok = false; break; }
            string t = tk[j], p = s.Partes[k];
            int d = t == p ? 0 : Levenshtein(t, p);

            // Parte seguinte do nome escrita cortada ("tomate cere" por "cereja"): prefixo
            // de ao menos 4 letras conta como distancia 1.
            bool colado = d > Tolerancia(t, p) && k > 0 && t.Length >= 4 && t.Length < p.Length
                          && p.StartsWith(t, StringComparison.Ordinal);
            // For example "abob" written for a later part "abobrinha" has distance 5, above
            // tolerance 2, so it is counted as 1.
            if (colado) { d = 1; }

            // Palavra ignorada, comando ou numero por extenso so casa exata.
            bool reservada = Ignorar.Contains(t) || Comandos.Contains(t) || Numeros.ContainsKey(t);
            // By C# precedence this reads (not glued and over tolerance) or (inexact and
            // reserved), so a reserved word rejects any inexact part, even a glued one.
            if (!colado && d > Tolerancia(t, p) || (d > 0 && reservada)) { ok = false; break; }
            dist += d;
            somaC += Certeza(t, p, d);
            j++;
          }
          // Certeza minima de 50%
          if (!ok) { continue; }
          // Average certainty over the parts; a match under 50 is discarded.
          double certa = somaC / s.Partes.Length;
          if (certa < 50) { continue; }
          // A que engole mais texto vence; no empate, a de menor distancia e depois a de
          // maior certeza.
          int cobre = j - i, mCob = melhor == null ? 0 : melhor.Fim - melhor.Inicio;
          if (melhor == null || cobre > mCob || (cobre == mCob && (dist < melhorDist
                 || dist == melhorDist && certa > melhor.Certeza))) {
            melhor = new Elemento {
              Tipo = Tipo.Produto, Inicio = i, Fim = j, Produto = s.Produto, Certeza = certa
            };
            melhorDist = dist;
          }
        }
      }
      // So a primeira palavra de um nome composto ("cenoura" por "cenoura nantes"): vale
      // quando aponta um produto so.
      if (melhor == null && i < tk.Count && EhPalavra(tk[i]) && tk[i].Length >= 5
          && !Ignorar.Contains(tk[i]) && !Comandos.Contains(tk[i])
          && !Numeros.ContainsKey(tk[i])) {
        List<(GetProdutos P, int D)> casam = new();
        foreach (Sinonimo s in sinonimos) {
          if (s.Partes.Length < 2 || s.Partes[0].Length < 5) { continue; }
          int d = tk[i] == s.Partes[0] ? 0 : Levenshtein(tk[i], s.Partes[0]);
          if (d <= 1) { casam.Add((s.Produto, d)); }
        }
        if (casam.Count > 0) {
          int dmin = casam.Min(a => a.D);
          List<GetProdutos> prods = casam.Where(a => a.D == dmin).Select(a => a.P).Distinct().ToList();
          if (prods.Count == 1) {
            melhor = new Elemento {
              Tipo = Tipo.Produto, Inicio = i, Fim = i + 1, Produto = prods[0], Certeza = 60
            };
          }
        }
      }
      cacheProduto[i] = melhor;
      return melhor;
    }

    /// <summary>
    /// Numero por extenso tolerando erro de digitacao ("sette"->"sete"). So tenta quando o
    /// pareamento exato falhou, e nunca em palavra ignorada, comando ou produto.
    /// </summary>
    private bool PalavraNumero(int j, bool fuzzy, out double valor) {
      // An exact match is returned even when fuzzy is off.
      string p = tk[j];
      if (Numeros.TryGetValue(p, out valor)) { return true; }
      // A token that starts a catalog product is never read as a misspelled number.
      if (!fuzzy || p.Length < 4 || Ignorar.Contains(p) || Comandos.Contains(p)
          || Produto(j) != null) { return false; }
      int melhor = int.MaxValue;
      foreach (KeyValuePair<string, double> n in Numeros) {
        // Only keys of 4 or more letters compete. The tolerance is 1 up to 5 letters and 2 above.
        // The smallest distance wins, and on a tie the first one enumerated wins; for example
        // "sette" becomes 7.
        if (n.Key.Length < 4) { continue; }
        int d = Levenshtein(p, n.Key);
        int tol = n.Key.Length <= 5 ? 1 : 2;
        if (d <= tol && d < melhor) { melhor = d; valor = n.Value; }
      }
      return melhor != int.MaxValue;
    }

    /// <summary>Token e "meia" ou "meio".</summary>
    private bool EhMeia(int j) { return j < tk.Count && (tk[j] == "meia" || tk[j] == "meio"); }

    /// <summary>
    /// "e meia"/"e meio"/"e 1/2" depois do numero ou da unidade soma meia ("2 e meia" = 2,5).
    /// "e 1/2" seguido de produto e outro item.
    /// </summary>
    private bool EMeia(int j, out int fim) {
      // When false, fim stays at j and nothing is consumed.
      fim = j;
      int k = j;
      // A lone "a" or "uma" right before "e" is stepped over.
      if (k + 1 < tk.Count && (tk[k] == "a" || tk[k] == "uma") && tk[k + 1] == "e") { k++; }
      if (k + 1 < tk.Count && tk[k] == "e") {
        if (EhMeia(k + 1)) { fim = k + 2; return true; }
        // "e 1/2" counts as a half only at the end or when no product starts right after it. In "2
        // e 1/2 cebola" the fraction is left to pair with cebola.
        if (tk[k + 1] == "1/2" && (k + 2 >= tk.Count || Produto(k + 2) == null)) {
          fim = k + 2; return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Reads a number starting at i, plus an optional trailing unit and half. It returns null when
    /// no number is there.
    /// </summary>
    private Elemento? Quantidade(int i, bool fuzzy) {
      int j = i;
      double valor;
      // In the digit path, "2 duzias" gives 24 and "3 e meia" gives 3.5.
      if (TryNumeroDigitos(tk[j], out valor)) {
        j++;
        while (j < tk.Count && Multiplicadores.TryGetValue(tk[j], out double m)) { valor *= m; j++; }
        if (EMeia(j, out int f)) { valor += 0.5; j = f; }
      } else {
        // total holds finished thousands, parcial holds the current group, and ultimo holds the
        // last value added so that words must descend.
        double total = 0, parcial = 0, ultimo = double.MaxValue;
        bool achou = false;
        while (j < tk.Count) {
          string p = tk[j];
          // "e" entre numeros por extenso ("vinte e cinco", "dois e meia") continua o numero
          if (achou && p == "e" && j + 1 < tk.Count && PalavraNumero(j + 1, true, out double seguinte)
              && (seguinte < ultimo || seguinte == 0.5)) {
            j++;
            continue;
          }
          if (Multiplicadores.TryGetValue(p, out double magnitude)) {
            if (magnitude == 1000) {  // "2 mil": termina o milhar atual e zera
              total += (parcial == 0 ? 1 : parcial) * 1000;
              parcial = 0;
            } else {
              // "duas duzias" gives 2 × 12 = 24; a bare "duzia" gives 12.
              parcial = (parcial == 0 ? 1 : parcial) * magnitude;
            }
            ultimo = magnitude;
            achou = true;
            j++;
            continue;
          }
          // Numero por extenso: so continua se for menor que o anterior ("cento e vinte"),
          // ou meia.
          if (PalavraNumero(j, fuzzy || achou, out double numero)
              && (!achou || numero < ultimo || numero == 0.5)) {
            parcial += numero;
            ultimo = numero;
            achou = true;
            j++;
            continue;
          }
          break;
        }
        if (!achou) { return null; }
        valor = total + parcial;
      }

      Elemento el = new Elemento { Tipo = Tipo.Quantidade, Inicio = i, Valor = valor };
      // A unit right after the number belongs to the quantity: "2 cx" sets the unit "cx".
      if (Unidade(j, out TipoUnidade tipo, out string texto, out int fim)) {
        el.Unidade = tipo;
        el.TextoUnidade = texto;
        j = fim;
        // "1 bandeja e meio": a meia depois da unidade tambem vale
        if (EMeia(j, out int g)) { el.Valor += .5; j = g; }
      }
      el.Fim = j;
      return el;
    }

    /// <summary>
    /// Tries the units in registration order, first as an exact match over consecutive tokens, then
    /// as a plural ending in s, then fuzzily.
    /// </summary>
    private bool Unidade(int j, out TipoUnidade tipo, out string texto, out int fim) {
      tipo = TipoUnidade.Nenhuma;
      texto = "";
      fim = j;
      if (j >= tk.Count || !EhPalavra(tk[j])) { return false; }

      foreach (var (partes, t) in unidades) {
        if (j + partes.Length > tk.Count) { continue; }
        bool ok = true;
        for (int k = 0; k < partes.Length && ok; k++) { ok = tk[j + k] == partes[k]; }
        // plural simples: "caixas" casa "caixa"
        if (!ok && partes.Length == 1 && tk[j].EndsWith('s')
            && tk[j][..^1] == partes[0]) { ok = true; }
        if (!ok) { continue; }
        tipo = t;
        fim = j + partes.Length;
        texto = string.Join(' ', tk.GetRange(j, partes.Length));
        return true;
      }

      // Fuzzy so para unidade de uma palavra com 5+ letras e fora de produto do catalogo
      string p = tk[j];
      // The fuzzy step compares only against one-word units of 5 or more letters, within distance
      // 1: "caxa" matches "caixa". It never matches a word that starts a product, an ignored word
      // or a command.
      if (p.Length >= 4 && Produto(j) == null && !Ignorar.Contains(p) && !Comandos.Contains(p)) {
        foreach (var (partes, t) in unidades) {
          if (partes.Length != 1 || partes[0].Length < 5) { continue; }
          if (Levenshtein(p, partes[0]) <= 1) { tipo = t; fim = j + 1; texto = p; return true; }
        }
      }
      return false;
    }

    public List<Item> Ler() {
      List<Elemento> lista = Classificar();
      return Parear(lista);
    }

    /// <summary>
    /// A single left-to-right pass that consumes at least one token per step and produces the
    /// element list for Parear.
    /// </summary>
    private List<Elemento> Classificar() {
      List<Elemento> lista = new List<Elemento>();

      // Separadores seguidos viram um so, com o maior peso
      void Separador(int k, double peso) {
        // Weights are 3 for a newline, 2 for punctuation or a negation, and 1 for a command word.
        if (lista.Count > 0 && lista[^1].Tipo == Tipo.Separador) {
          lista[^1].Peso = Math.Max(lista[^1].Peso, peso);
          lista[^1].Fim = k + 1;
        } else {
          lista.Add(new Elemento { Tipo = Tipo.Separador, Inicio = k, Fim = k + 1, Peso = peso });
        }
      }
      int i = 0;
      bool naoPendente = false;  // "não mandar cebola": o produto negado sai do pedido
      while (i < tk.Count) {
        string p = tk[i];
        // Any symbol separator clears a pending negation.
        if (EhSeparadorSimbolo(p)) { Separador(i, p == "\n" ? 3 : 2); naoPendente = false; i++; continue; }
        if (p == "nao" || p == "n") { Separador(i, 2); naoPendente = true; i++; continue; }
        // O produto negado vira parte do separador
        if (naoPendente && EhPalavra(p)) {
          // The negated product's tokens are skipped. The separator is extended over them, so the
          // product never becomes an item.
          Elemento? negado = Produto(i);
          if (negado != null && !Numeros.ContainsKey(p)) {
            Separador(negado.Fim - 1, 2);
            naoPendente = false;
            i = negado.Fim;
            continue;
          }
        }
        // Here these are digit numbers, since symbol separators were handled above; anything else
        // is skipped one token at a time.
        if (!EhPalavra(p)) {
          naoPendente = false;
          if (Quantidade(i, false) is { } qd) { lista.Add(qd); i = qd.Fim; }
          else { i++; }
          continue;
        }
        Elemento? prod = Produto(i);
        bool ehNumero = Numeros.ContainsKey(p) || Multiplicadores.ContainsKey(p);
        // Produto de uma palavra so que tambem e numero por extenso perde para a quantidade
        if (prod != null && (prod.Fim - prod.Inicio > 1 || !ehNumero)) {
          AbsorverUnidade(prod);
          lista.Add(prod);
          i = prod.Fim;
          continue;
        }
        if (ehNumero && Quantidade(i, false) is { } qa) { lista.Add(qa); i = qa.Fim; continue; }
        if (prod != null) {
          AbsorverUnidade(prod);
          lista.Add(prod);
          i = prod.Fim;
        } else if (Comandos.Contains(p)) {
          Separador(i, 1); i++;
        } else if (Ignorar.Contains(p)) {
          i++;
        } else if (Quantidade(i, true) is { } qf) {
          lista.Add(qf); i = qf.Fim;
        } else if (p.Length >= 5 && Comandos.Any(c => c.Length >= 5 && Levenshtein(p, c) <= 1)) {
          // Comando com erro de digitacao
          Separador(i, 1); i++;
        } else {
          // Unknown words weigh 0.2 in Parear and can become the text of a quantity without a
          // product.
          lista.Add(new Elemento { Tipo = Tipo.Desconhecida, Inicio = i, Fim = i + 1 });
          i++;
        }
      }
      SomarMeiaDepoisDoProduto(lista);
      return lista;
    }

    /// <summary>
    /// Unidade logo depois do produto fica com ele ("manga caixa", "manga na caixa").
    /// </summary>
    private void AbsorverUnidade(Elemento prod) {
      // A product that already has a unit is left as it is.
      if (prod.TextoUnidade.Length > 0) { return; }
      int j = prod.Fim;
      // At most one linking word is allowed between product and unit: "manga na caixa".
      if (j < tk.Count && (tk[j] == "na" || tk[j] == "no" || tk[j] == "em" || tk[j] == "por"
                          || tk[j] == "a" || tk[j] == "pela" || tk[j] == "pelo")) {
        j++;
      }
      if (Unidade(j, out TipoUnidade tipo, out string texto, out int fim)) {
        prod.Unidade = tipo;
        prod.TextoUnidade = texto;
        // FimProduto keeps the end of the product words, so Parear can drop the unit from the
        // product text. It is read only when a unit was absorbed.
        prod.FimProduto = prod.Fim;
        prod.Fim = fim;
      }
    }

    /// <summary>
    /// "2 manga e meia": a meia depois do produto soma na quantidade dele, quando nada mais
    /// segue na mesma frase.
    /// </summary>
    private void SomarMeiaDepoisDoProduto(List<Elemento> lista) {
      // Looks for the pattern quantity, product, a single-token "e" separator, then a 0.5 quantity
      // with no unit. "2 manga e meia." becomes 2.5 manga. In "2 manga e meia cebola" the half is
      // left to pair with cebola, because a word and not a strong separator follows.
      for (int i = 0; i + 3 < lista.Count; i++) {
        Elemento q = lista[i], prod = lista[i + 1], sep = lista[i + 2], meia = lista[i + 3];
        if (q.Tipo != Tipo.Quantidade || prod.Tipo != Tipo.Produto
            || sep.Tipo != Tipo.Separador || meia.Tipo != Tipo.Quantidade
            || sep.Fim - sep.Inicio != 1 || tk[sep.Inicio] != "e"
            || Math.Abs(meia.Valor - 0.5) > 1e-9 || meia.TextoUnidade.Length > 0) { continue; }
        if (i + 4 >= lista.Count || (lista[i + 4].Tipo == Tipo.Separador && lista[i + 4].Peso >= 2)) {
          q.Valor += 0.5;
          lista.RemoveRange(i + 2, 2);
        }
      }
    }

    /// <summary>
    /// Junta quantidades e produtos vizinhos em pares, escolhendo os pares com menos
    /// separacao entre eles. Quantidade sem produto vira item com o texto desconhecido ao lado.
    /// </summary>
    private List<Item> Parear(List<Elemento> elementos) {
      // uteis keeps only quantities and products with their list positions. pesoAntes keeps the
      // separation weight summed since the previous useful element, where each unknown word adds
      // 0.2.
      List<(Elemento El, int Pos)> uteis = new();
      List<double> pesoAntes = new();
      double acumulado = 0;
      for (int i = 0; i < elementos.Count; i++) {
        Elemento el = elementos[i];
        if (el.Tipo == Tipo.Separador) {
          acumulado += el.Peso;
        } else if (el.Tipo == Tipo.Desconhecida) {
          acumulado += 0.2;
        } else {
          uteis.Add((el, i));
          pesoAntes.Add(acumulado);
          acumulado = 0;
        }
      }

      int n = uteis.Count;
      // melhor[k] is the best total gain over the first k useful elements, and only adjacent
      // elements of different types may pair.
      double[] melhor = new double[n + 1];
      bool[] pareado = new bool[n + 1];
      for (int k = 1; k <= n; k++) {
        melhor[k] = melhor[k - 1];
        pareado[k] = false;
        if (k >= 2 && uteis[k - 2].El.Tipo != uteis[k - 1].El.Tipo) {
          // Produto antes da quantidade vale um pouco menos
          double ganho = 10 - pesoAntes[k - 1] - (uteis[k - 2].El.Tipo == Tipo.Produto ? 0.3 : 0);
          if (ganho > 0 && melhor[k - 2] + ganho > melhor[k]) {
            melhor[k] = melhor[k - 2] + ganho;
            pareado[k] = true;
          }
        }
      }

      Dictionary<int, int> par = new();
      int m = n;
      // Walks back from the end and records each chosen pair in both directions.
      while (m >= 1) {
        if (pareado[m]) {
          par[m - 1] = m - 2;
          par[m - 2] = m - 1;
          m -= 2;
        } else {
          m--;
        }
      }

      List<Item> itens = new();
      for (int idx = 0; idx < n; idx++) {
        Elemento el = uteis[idx].El;
        if (el.Tipo == Tipo.Produto) {
          Item it = new Item { Produto = el.Produto, TextoProduto = Texto(el.Inicio, el.Fim), Certeza = el.Certeza };
          int pos = uteis[idx].Pos;
          // "2 cx. manga": quantidade, palavra solta e ponto/virgula antes do produto
          bool comPrefixo = pos >= 3 && par.TryGetValue(idx, out int outro) && uteis[outro].Pos == pos - 3
                            && elementos[pos - 1].Tipo == Tipo.Separador
                            && elementos[pos - 1].Fim - elementos[pos - 1].Inicio == 1;
          if (comPrefixo) {
            string sep = tk[elementos[pos - 1].Inicio];
            comPrefixo = sep == "." || sep == ",";
          }
          if (comPrefixo && elementos[pos - 2].Tipo == Tipo.Desconhecida && elementos[pos - 3].Tipo == Tipo.Quantidade) {
            string palavra = tk[elementos[pos - 2].Inicio];
            if (palavra.Length >= 2 && palavra.Length <= 6) { it.PrefixoSolto = palavra; }
          }
          // The quantity's unit wins. The unit absorbed after the product is used only when the
          // quantity has none, and then the product text is cut to the product words.
          if (par.TryGetValue(idx, out int qi)) {
            Elemento qt = uteis[qi].El;
            it.Quantidade = qt.Valor;
            it.TemQuantidade = true;
            it.Unidade = qt.Unidade;
            it.TextoUnidade = qt.TextoUnidade;
            if (it.TextoUnidade.Length == 0 && el.TextoUnidade.Length > 0) {
              it.Unidade = el.Unidade;
              it.TextoUnidade = el.TextoUnidade;
              it.TextoProduto = Texto(el.Inicio, el.FimProduto);
            }
          }
          itens.Add(it);
        } else if (!par.ContainsKey(idx)) {
          string texto = Vizinhas(elementos, uteis[idx].Pos);
          if (texto.Length != 0) {
            itens.Add(new Item {
              Produto = null, TextoProduto = texto, Quantidade = el.Valor, TemQuantidade = true,
              Unidade = el.Unidade, TextoUnidade = el.TextoUnidade
            });
          }
        }
      }
      return itens;
    }

    /// <summary>Palavras desconhecidas logo depois da posicao; se nao houver, as logo antes.</summary>
    private string Vizinhas(List<Elemento> elementos, int pos) {
      // The scan stops at the first element that is not unknown, so "3 xyz" gives "xyz".
      List<Elemento> depois = new();
      for (int k = pos + 1; k < elementos.Count && elementos[k].Tipo == Tipo.Desconhecida; k++) {
        depois.Add(elementos[k]);
      }
      if (depois.Count > 0) {
        return string.Join(' ', depois.Select(x => Texto(x.Inicio, x.Fim)));
      }
      List<Elemento> antes = new();
      for (int k = pos - 1; k >= 0 && elementos[k].Tipo == Tipo.Desconhecida; k--) {
        antes.Insert(0, elementos[k]);
      }
      return string.Join(' ', antes.Select(x => Texto(x.Inicio, x.Fim)));
    }

    /// <summary>
    /// Tokens are joined with single spaces, so the text is in normalized form and any punctuation
    /// inside the span appears spaced.
    /// </summary>
    private string Texto(int inicio, int fim) => string.Join(' ', tk.GetRange(inicio, fim - inicio));
  }

  /// <summary>Interpreta o pedido em itens estruturados.</summary>
  public static List<Item> Interpretar(string texto, List<GetProdutos> produtos,
                                        IEnumerable<string> listUnComMult, IEnumerable<string> listUnSemMult) {
    // The product list is read as it is. The caller unit lists are registered with-multiplier
    // first, then without.
    List<string> tokens = Tokenizar(texto);
    Leitor ler = new Leitor(tokens, produtos, listUnComMult, listUnSemMult);
    return ler.Ler();
  }

  #endregion
}
