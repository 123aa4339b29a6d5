using System.Globalization;
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

static class TelefoneBr {
    /// <summary>O DDD, só quando o número tem um DDD (tira o “55” na frente, se vier). Sem DDD, devolve vazio.</summary>
    internal static string Ddd(string numero) {
        // Leading zeros are dropped before the length checks, so "011 99999-0000" is read like "11
        // 99999-0000".
        string d = PedidoServico.SoDigitos(numero ?? "").TrimStart('0');
        // The country code 55 is removed only when 12 or 13 digits remain, e.g. "5511999990000"
        // becomes "11999990000" and the DDD is "11"; a bare 10 or 11 digit number starting with 55
        // keeps it as its DDD.
        if (d.StartsWith("55") && (d.Length == 12 || d.Length == 13)) d = d[2..];
        return d.Length is 10 or 11 ? d[..2] : "";
    }

    internal static bool Igual(string a, string b) {
        string da = PedidoServico.SoDigitos(a ?? ""), db = PedidoServico.SoDigitos(b ?? "");
        // Both sides must agree on their last 8 digits, so "11 99999-0000" and "9999-0000" pass
        // this check. Anything shorter than 8 digits never matches.
        if (da.Length < 8 || db.Length < 8 || da[^8..] != db[^8..]) return false;
        // Sem DDD em algum dos lados, o número basta para conferir (mensagens antigas ou anotação incompleta).
        string A = Ddd(da), B = Ddd(db);
        return A.Length == 0 || B.Length == 0 || A == B;
    }

    /// <summary>Separa os telefones do cadastro ("11 99999-0000 / 9122-3344", "(11) 2222-3333 e 95555-6666").</summary>
    internal static IEnumerable<string> DoCadastro(string cel) =>
        Regex.Split(cel ?? "", @"[/,;|]| e ").Where(p => PedidoServico.SoDigitos(p).Length >= 8);

    /// <summary>O número da mensagem está no cadastro do cliente (olhando cada telefone de uma vez).</summary>
    internal static bool CadastroTem(string cel, string numero)
        => DoCadastro(cel).Any(p => Igual(p, numero));
}

/// <summary>O robô fala com o cliente final de um(a) revendedor(a); tem coisa que não pode sair de lá.</summary>
static class PrivacidadeCliente {
    static string[] Palavras(string s) =>
        Regex.Replace(InterpretadorPedido.Norm(s ?? ""), @"[^a-z0-9]+", " ").Split(' ', StringSplitOptions.RemoveEmptyEntries);

    /// <summary>Aceita ajuste de uma letra a mais (“ipanem” ↔ “ipanema”), desde que o começo bata.</summary>
    internal static bool CitaProduto(string resposta, string produto) {
        // Words under 3 letters, pure numbers and packaging words are ignored. Only the words that
        // name the product must all appear in the reply.
        var termos = Palavras(produto)
            .Where(w => w.Length >= 3 && !w.All(char.IsDigit) && !PalavrasDeEmbalagem.Contains(w)).ToList();
        // With no usable word left, the product can never vouch for a price, so the reply is held
        // back.
        if (termos.Count == 0) return false;
        string[] daResposta = Palavras(resposta);
        // A reply word may be a truncated form of the product word only if it has at least 4
        // letters. This keeps "ma" from matching "maia".
        return termos.All(w => daResposta.Any(a => a.StartsWith(w) || (a.Length >= 4 && w.StartsWith(a))));
    }

    /// <summary>O texto fala de valor ou de promoção.</summary>
    internal static bool TemValorOuPromocao(string texto) {
        string t = InterpretadorPedido.Norm(texto ?? "");
        return RxValor.IsMatch(t) || RxPromocao.IsMatch(t);
    }

    /// <summary>Diz por que a resposta não pode sair sozinha; vazio quando pode.</summary>
    internal static string MotivoParaNaoResponder(string pergunta, string resposta,
            IReadOnlyList<(string Produto, decimal Preco)> permitidos, int dias) {
        string p = InterpretadorPedido.Norm(pergunta ?? ""), r = InterpretadorPedido.Norm(resposta ?? "");
        // Promotion in either the question or the reply stops the answer, whatever the prices.
        if (RxPromocao.IsMatch(p) || RxPromocao.IsMatch(r))
            return "é sobre promoção ou desconto (quem decide é o responsável, na hora)";
        // Every value in the reply must pass. The first value that fails decides the reason
        // returned.
        foreach (Match v in RxValor.Matches(r)) {
            // Only one of the three RxValor groups matches. The comma becomes a dot so invariant
            // parsing reads "12,50" as 12.50.
            string num = (v.Groups[1].Success ? v.Groups[1].Value : v.Groups[2].Success ? v.Groups[2].Value : v.Groups[3].Value).Replace(',', '.');
            if (!decimal.TryParse(num, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal valor))
                return "a resposta tem um valor que não consegui conferir";
            // Both sides are rounded to cents, so a stored 12.499 matches a quoted 12,50.
            var casa = permitidos.Where(x => Math.Round(x.Preco, 2) == Math.Round(valor, 2)).ToList();
            if (casa.Count == 0)
                return $"a resposta tem o valor R$ {valor:0.00}, que não é preço de produto que ele levou nos últimos {dias} dias";
            // A matching price alone is not enough; one of the products with that price must also
            // be named in the reply.
            if (!casa.Any(x => CitaProduto(r, x.Produto)))
                return $"o valor R$ {valor:0.00} não está junto do nome do produto (que ele levou nos últimos {dias} dias) que tem esse preço";
        }
        return "";
    }

    /// <summary>Pareceu ordem ao robô ("mandar RELAÇÃO DE PREÇOS"), comando ou conta? Aí é pergunta para o dono.</summary>
    internal static bool PareceOrdemAoRobo(string texto)
        => RxOrdemAoRobo.IsMatch(InterpretadorPedido.Norm(texto ?? "").Trim());

    /// <summary>Quantas linhas do texto parecem item de pedido (“2 cx maia”).</summary>
    internal static int LinhasDePedido(string texto)
        => InterpretadorPedido.Norm(texto ?? "").Replace("\r", "").Split('\n')
            .Count(l => Regex.IsMatch(l, @"^\s*[-•*]?\s*\d+(?:[.,]\d+)?\s*(?:x\s*)?(?!reais\b|real\b|dias?\b|horas?\b|h\b|min)[a-z]{2,}"));

    internal static readonly Regex RxPromocao =
        new(@"\b(promo\w*|oferta\w*|descont\w*|liquidac\w*|queima\w*|black ?friday|preco especial|precinho|melhor preco|preco melhor|mais barat\w*|baratinh\w*|(a)?baix\w* (o |esse |os |um pouco o |nesse )?preco\w*)\b",
              RegexOptions.Compiled);

    /// <summary>
    /// The third alternative accepts a bare "12,50" only when it is not part of a longer number, a
    /// date or a percentage.
    /// </summary>
    internal static readonly Regex RxValor =
        new(@"r\$\s*(\d{1,5}(?:[.,]\d{1,2})?)|\b(\d{1,5}(?:[.,]\d{1,2})?)\s*(?:reais|real|conto|contos|pila|pilas)\b|(?<![\d.,/])(\d{1,5},\d{2})(?![\d.,/%])",
              RegexOptions.Compiled);

    /// <summary>Palavras de embalagem que não fazem parte do nome do produto ("2 papaya formosa caixa").</summary>
    static readonly HashSet<string> PalavrasDeEmbalagem = new() {
        "caixa", "caixas", "cxs", "kg", "kgs", "kilo", "quilo", "unid", "unidade", "unidades",
        "maco", "macos", "molho", "molhos", "duzia", "bandeja", "saco", "amarrado", "com", "sem", "para", "tipo", "extra", "especial" };

    /// <summary>“mande/mandar/manda/envie/envia/ger[ae]/emit[ae]/imprim[ae] …” é pedido para o robô, não conversa.</summary>
    static readonly Regex RxOrdemAoRobo = new(
        @"^(me |nos |pra mim )?(mand[ae]|envi[ae]|ger[ae]|emit[ae]|imprim[ae]|lanc[ae]|cadastr[ae]|cri[ae]|consult[ae]|mostr[ae]|list[ae]|apag[ae]|exclu[ai]|alter[ae]|mud[ae]|troc[ae]|cancel[ae])\b.*\b(nota|notas|nf|nfe|danfe|xml|boleto\w*|relatorio|total|planilha|tabela|gasto\w*|despesa\w*|promoc\w*|vendas?|compras?|fornecedor\w*|cargas?|preco\w*|pedidos?|tarefa\w*|oferta\w*|recado)\b|^(coloc[ae]|bot[ae]|poe|acrescent[ae]|adicion[ae]|aument[ae]|diminu[ai]|tir[ae])\b.*\d|^quanto (vendi|vendeu|vendemos|comprei|comprou|compramos)\b",
        RegexOptions.Compiled | RegexOptions.Singleline);
}

/// <summary>Acha o produto do catálogo a partir do texto escrito (“2 kg maía” → MAIA, “2 medio” → MAIA MÉDIO).</summary>
static class ProdutoParecido {
    /// <summary>O bastante para achar, pouco demais para inventar.</summary>
    const double NotaMinima = 0.8;

    internal static BrinoNor.FenbeRo.GetProdutos? Achar(List<BrinoNor.FenbeRo.GetProdutos> produtos, string escrito) {
        // Tira o que é número e a unidade do pedido: “2 mamao formosa cx” → “mamao formosa”.
        escrito = Regex.Replace(escrito ?? "", @"\d+([.,]\d+)?|\b(cx|cxs|caixa|caixas|un|und|unid\w*|kg|kgs|quilo\w*|maco\w*|molho\w*|pacote\w*|pct|dz|duzia\w*|bandeja\w*)\b", " ", RegexOptions.IgnoreCase).Trim();
        if (escrito.Length < 3 || produtos.Count == 0) return null;
        // Each synonym becomes its own candidate under the product code, so a hit on any synonym
        // returns the product.
        var busca = NomeCliente.Achar(
            produtos.SelectMany(p => new[] { p.Nome }.Concat(p.Sinonimos ?? new()).Where(s => !string.IsNullOrWhiteSpace(s))
                .Select(s => (Codigo: p.Codigo, Nome: s, Pais: ""))).ToList(), escrito);
        int? cod = null;
        // A hit below 0.8 is used only when every option points to the same product code.
        if (busca.Melhor is { Pontos: >= NotaMinima }) cod = busca.Melhor.Codigo;
        else if (busca.Opcoes is { Count: > 0 } op && op.Select(x => x.Codigo).Distinct().Count() == 1 && op[0].Pontos >= NotaMinima)
            cod = op[0].Codigo;   // várias linhas do mesmo produto (MAIA 3 caixas R$20 / MAIA MÉDIO caixa R$39)
        return cod is { } c ? produtos.FirstOrDefault(p => p.Codigo == c) : null;
    }
}
