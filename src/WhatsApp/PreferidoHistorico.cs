using System.Text;
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

/// <summary>O que o cliente escreveu e que produto ele escolheu.</summary>
internal sealed record PreferidoLido(string Escrito, string Produto);

/// <summary>A troca do nome no pedido: do que o cliente escreveu sai o produto que o histórico mostra que ele escolhe, e o produto antigo sai do pedido.</summary>
internal static class TrocaPeloHistorico
{
    /// <summary>A norma por letra põe cada letra numa posição só, por isso a posição de uma palavra achada no texto normalizado vale no texto original.</summary>
    private static string NormaPorLetra(string s)
    {
        // Each character is normalized on its own, so the result has exactly the length of the
        // input; a character that normalizes to nothing becomes a space to keep the indexes
        // aligned.
        var sb = new StringBuilder(s.Length);
        foreach (char c in s)
        {
            string n = InterpretadorPedido.Norm(c.ToString());
            // Only the first character of the normalized form is kept, so one input character
            // never grows into two.
            sb.Append(n.Length == 0 ? ' ' : n[0]);
        }
        return sb.ToString();
    }

    /// <summary>A palavra num texto já normalizado por letra: letra ou número nem antes nem depois, e cada espaço dela casa com espaço, ponto ou vírgula.</summary>
    private static Regex PadraoDaPalavra(string normalizada)
        => new("(?<![a-z0-9])" + Regex.Escape(normalizada).Replace(@"\ ", @"[\s.,]+") + "(?![a-z0-9])");

    /// <summary>
    /// True when a customer-written word from the history appears in the chat text and a word of
    /// four or more letters from that history product's name appears in the order item.
    /// </summary>
    internal static bool Apoia(List<PreferidoLido> preferidos, string textoItem, string textoCliente)
    {
        if (preferidos == null || preferidos.Count == 0 || string.IsNullOrWhiteSpace(textoItem) || string.IsNullOrWhiteSpace(textoCliente)) return false;
        string pedido = NormaPorLetra(textoItem);
        string fala = NormaPorLetra(textoCliente);
        foreach (PreferidoLido p in preferidos)
        {
            // Writings shorter than three letters after normalizing are skipped, so very short
            // words do not match by chance.
            string escrita = NormaPorLetra(p.Escrito ?? "").Trim();
            if (escrita.Length < 3 || !PadraoDaPalavra(escrita).IsMatch(fala)) continue;
            foreach (Match palavra in Regex.Matches(NormaPorLetra(p.Produto ?? ""), "[a-z]{4,}"))
            {
                // The product word is used without escaping; it can only hold a to z letters
                // because of the match pattern above.
                var aprovada = new Regex("(?<![a-z0-9])" + palavra.Value + "(?![a-z0-9])");
                if (aprovada.IsMatch(pedido)) return true;
            }
        }
        return false;
    }

    /// <summary>As palavras de um nome de produto: só palavra, sem acento, de três letras pra cima, pra comparar por elas.</summary>
    private static string[] Palavras(string s) => Regex.Matches(NormaPorLetra(s ?? ""), "[a-z]{3,}").Select(m => m.Value).ToArray();

    /// <summary>É o mesmo tipo de produto dos dois: a escrita do cliente entra toda nas palavras do nome ou dos sinônimos do outro, ou o primeiro nome de um é o começo do outro.</summary>
    private static bool MesmoTipo(GetProdutos outro, GetProdutos escolhido, string escritoNormalizado)
    {
        // The customer's writing is first tested as a whole against the other product's name and
        // synonyms; the first-word prefix test below is the fallback.
        string[] escritas = Palavras(escritoNormalizado);
        if (escritas.Length > 0)
        {
            var todas = new HashSet<string>();
            foreach (string p in Palavras(outro.Nome)) todas.Add(p);
            foreach (string p in (outro.Sinonimos ?? new List<string>()).SelectMany(Palavras)) todas.Add(p);
            if (escritas.All(todas.Contains)) return true;
        }
        string[] a = Palavras(outro.Nome);
        string[] b = Palavras(escolhido.Nome);
        // Example: "pao" and "paozinho" count as the same type because one first word begins the
        // other.
        return a.Length > 0 && b.Length > 0 && (a[0].StartsWith(b[0], StringComparison.Ordinal) || b[0].StartsWith(a[0], StringComparison.Ordinal));
    }

    /// <summary>O produto pelo nome por inteiro (minúsculo, sem pontuação); com mais de um, nenhum; sem nenhum, o mais parecido.</summary>
    internal static GetProdutos ProdutoDoCadastro(List<GetProdutos> produtos, string? nome)
    {
        string chave = Compactar(nome);
        if (chave.Length == 0) return null;
        // Duplicates with the same Codigo are merged first, so a product listed twice still counts
        // as one exact match.
        List<GetProdutos> exatos = produtos.Where(p => Compactar(p.Nome) == chave).DistinctBy(p => p.Codigo).ToList();
        if (exatos.Count == 1) return exatos[0];
        // More than one distinct exact match means the name is ambiguous, so null is returned
        // instead of falling back to the fuzzy search.
        return exatos.Count > 1 ? null : ProdutoParecido.Achar(produtos, nome);
    }

    /// <summary>O pedido com o que o cliente escreveu trocado pelo produto escolhido, só se o interpretador achar o escolhido e não mais o antigo no texto novo.</summary>
    internal static string Trocar(string texto, string escrito, GetProdutos escolhido, List<GetProdutos> produtos, HashSet<int> doHistorico, out GetProdutos antes)
    {
        antes = null;
        string doCliente = NormaPorLetra(escrito ?? "").Trim();
        // The chosen product must be one the customer picked before; otherwise the history gives
        // no basis for the swap.
        if (doCliente.Length < 3 || string.IsNullOrWhiteSpace(texto) || !doHistorico.Contains(escolhido.Codigo)) return null;
        string normalizado = NormaPorLetra(texto);
        Regex padrao = PadraoDaPalavra(doCliente);
        MatchCollection achadas = padrao.Matches(normalizado);
        if (achadas.Count == 0) return null;
        // The customer's writing alone is parsed as a one-unit order to find which product it
        // names today; the swap needs exactly one such product.
        List<GetProdutos> outros = InterpretadorPedido
            .Interpretar("1 " + escrito, produtos, Array.Empty<string>(), Array.Empty<string>())
            .Where(i => i.Produto != null).Select(i => i.Produto).DistinctBy(p => p.Codigo).ToList();
        if (outros.Count != 1) return null;
        GetProdutos o = outros[0];
        // Nothing is swapped when the writing already gives the chosen product or another product
        // from the history.
        if (o.Codigo == escolhido.Codigo || doHistorico.Contains(o.Codigo)) return null;
        // If the history holds a second product of the same type, the preference is not clear, so
        // nothing is swapped.
        foreach (int cod in doHistorico)
        {
            if (cod == escolhido.Codigo) continue;
            GetProdutos p = produtos.FirstOrDefault(x => x.Codigo == cod);
            if (p != null && MesmoTipo(p, escolhido, doCliente)) return null;
        }
        var dst = new StringBuilder();
        int antesDe = 0;
        // Match positions come from the normalized text and are valid in the original because
        // NormaPorLetra keeps one character per character.
        foreach (Match m in achadas)
        {
            dst.Append(texto, antesDe, m.Index - antesDe).Append(escolhido.Nome);
            antesDe = m.Index + m.Length;
        }
        dst.Append(texto, antesDe, texto.Length - antesDe);
        string novo = dst.ToString();
        var depois = new HashSet<int>();
        foreach (int c in InterpretadorPedido.Interpretar(novo, produtos, Array.Empty<string>(), Array.Empty<string>()).Where(i => i.Produto != null).Select(i => i.Produto.Codigo)) depois.Add(c);
        // The new text is parsed again; the swap is accepted only if the chosen product now
        // appears and the old one is gone.
        if (!depois.Contains(escolhido.Codigo) || depois.Contains(o.Codigo)) return null;
        antes = o;
        return novo;
    }

    /// <summary>
    /// Used as a comparison key: lowercase letters and digits only, with all separators removed.
    /// </summary>
    internal static string Compactar(string s) => Regex.Replace(InterpretadorPedido.Norm(s ?? ""), "[^a-z0-9]+", "");
}
