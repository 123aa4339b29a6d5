using System.Globalization;
using System.Text.RegularExpressions;
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace BrinoNor.WhatsApp;

/// <summary>
/// PDF de ordem de compra: vários pedidos no mesmo arquivo, cada "Unidade:" seguida das suas linhas de item.
/// Só reconhece se o arquivo INTEIRO seguir esse padrão e as contas baterem (sequência dos itens e "Total Unidade");
/// qualquer coisa fora disso → null.
/// </summary>
internal static class LeitorOrdemCompra
{
    private const string Num = @"\d[\d.]*(?:,\d+)?";
    /// <summary>
    /// Groups: 1 date, 2 sequence, 3 OC, 4 description, 6 quantity, 7 pack abbreviation, 9 line
    /// total; groups 5 and 8 are matched but unused.
    /// </summary>
    private static readonly Regex RxItem = new(
        $@"^(\d{{2}}/\d{{2}}/\d{{4}}) (\d+) (\d+) (.+?) ({Num}) ({Num}) ([A-Za-z]{{1,4}}) ({Num}) ({Num})$", RegexOptions.Compiled);
    // linha que começa como item (data, sequência, OC): se não casar inteira com RxItem, o arquivo é recusado
    private static readonly Regex RxComecaComoItem = new(@"^\d{2}/\d{2}/\d{4} \d+ \d+ ", RegexOptions.Compiled);
    private static readonly Regex RxUnidade = new(@"^Unidade\s*:\s*(.+?)\s*(?:\bCep\b.*)?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    // a partir do bloco do endereço de faturamento não se procura mais a "Unidade:"
    private static readonly Regex RxFaturamento = new(@"ENDERE[ÇC]O\s+DE\s+FATURAMENTO", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    private static readonly Regex RxTotal = new(@"^Total Unidade\s*:\s*(\d[\d.]*(?:,\d+)?)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    private static readonly Regex RxEmbalagem = new(@" (Quilograma|Quilo|Kg|Caixa|Cx|Ma[cç]o|Unidade|Un|Bandeja|Saco|Sc|Pacote|Pct|D[uú]zia|Pote|Fardo|Feixe|Molho|Cabe[cç]a|Pe[cç]a)$",
        RegexOptions.IgnoreCase | RegexOptions.Compiled);

    /// <summary>
    /// Brazilian format: "1.234,56" becomes 1234.56 once dots are dropped and the comma turned into
    /// a point.
    /// </summary>
    private static double Numero(string s) => double.Parse(s.Replace(".", "").Replace(',', '.'), CultureInfo.InvariantCulture);

    public static List<string> Paginas(string caminho)
    {
        using var documento = PdfDocument.Open(caminho);
        return documento.GetPages().Select(p => ContentOrderTextExtractor.GetText(p)).ToList();
    }

    // lê o PDF inteiro; qualquer falha de leitura → null
    public static MidiaLida? Ler(string caminho)
    {
        try { return LerPaginas(Paginas(caminho)); }
        catch { return null; }
    }

    public static MidiaLida? LerPaginas(List<string> paginas)
    {
        var ordens = new List<Ordem>();
        foreach (string pag in paginas)
        {
            // Whitespace is collapsed to single spaces so the anchored patterns match regardless
            // of PDF spacing.
            List<string> linhas = pag.Replace('\r', '\n').Split('\n').Select(l => Regex.Replace(l.Trim(), @"\s+", " "))
                .Where(l => l.Length > 0).ToList();
            string? unidade = null;
            foreach (string linha in linhas) // a primeira "Unidade:" da página, antes do bloco de faturamento
            {
                if (RxFaturamento.IsMatch(linha)) break;
                Match unid = RxUnidade.Match(linha);
                if (unid.Success) { unidade = unid.Groups[1].Value.Trim(); break; }
            }
            List<Match> itens = linhas.Select(l => RxItem.Match(l)).Where(m => m.Success).ToList();
            // toda linha que começa como item tem de ser um item completo
            if (linhas.Count(l => RxComecaComoItem.IsMatch(l)) != itens.Count) return null;
            if (unidade == null && itens.Count == 0) continue; // página sem unidade nem item
            // todos os itens da página têm a mesma OC (a do 1º item)
            string oc = itens.Count > 0 ? itens[0].Groups[3].Value : "";
            if (itens.Any(m => m.Groups[3].Value != oc)) return null;
            if (unidade != null)
            {
                // A page that names a unit must carry items, and a one-character unit is treated
                // as a misread.
                if (itens.Count == 0 || unidade.Length < 2) return null;
                ordens.Add(new Ordem { Unidade = unidade, Oc = oc });
            }
            // página sem "Unidade:" continua a ordem anterior, se a OC for a mesma
            else if (ordens.Count == 0 || ordens[^1].Oc != oc) return null;
            // Items from continuation pages are appended to the last order, so sequence numbers
            // must keep counting across pages.
            Ordem ordem = ordens[^1];
            foreach (Match m in itens)
            {
                string produto = RxEmbalagem.Replace(m.Groups[4].Value.Trim(), "").Trim();
                if (produto.Length == 0) return null;
                string data = m.Groups[1].Value, seq = m.Groups[2].Value;
                double quantidade = Numero(m.Groups[6].Value), total = Numero(m.Groups[9].Value);
                string embalagem = m.Groups[7].Value.Trim().ToLowerInvariant();
                string[] d = data.Split('/');
                // The date is stored as yyyy-MM-dd, so "05/03/2024" becomes "2024-03-05".
                ordem.Itens.Add(($"{d[2]}-{d[1]}-{d[0]}", produto, quantidade, embalagem, int.Parse(seq)));
                ordem.Soma += total;
            }
            foreach (string linha in linhas)
            {
                Match tt = RxTotal.Match(linha);
                // If several Total lines appear, the last one read wins.
                if (tt.Success) ordem.TotalDeclarado = Numero(tt.Groups[1].Value);
            }
        }
        if (ordens.Count == 0) return null;
        // só monta os pedidos depois de conferir cada ordem inteira
        List<PedidoLido>? pedidos = new();
        foreach (Ordem ordem in ordens)
        {
            // fora de sequência = leitura errada ou PDF alterado
            for (int k = 0; k < ordem.Itens.Count; k++)
                if (ordem.Itens[k].Seq != k + 1) return null;
            // a soma dos itens tem que bater com o "Total Unidade" do PDF
            if (ordem.TotalDeclarado is { } total && Math.Abs(total - ordem.Soma) > 0.06) return null;
            // One order is split into one request per delivery date, each line as "quantity
            // product" in pt-BR format, such as "2,5 Tomate".
            foreach (IGrouping<string, (string Data, string Produto, double Qtd, string Emb, int Seq)> g in ordem.Itens.GroupBy(x => x.Data))
                pedidos.Add(new PedidoLido(ordem.Unidade, g.Key, ordem.Oc, g.Select(x => x.Qtd.ToString("0.###", new CultureInfo("pt-BR")) + " " + x.Produto).ToList(), "Unidade", null));
        }
        return new MidiaLida(true, $"ordens de compra lidas do PDF ({pedidos.Count})", pedidos, "", "", null, null);
    }

    /// <summary>
    /// Key for matching: normalized, then every run of non-alphanumerics turned into a single
    /// space.
    /// </summary>
    private static string Chave(string s) => Regex.Replace(Regex.Replace(BrinoNor.FenbeRo.InterpretadorPedido.Norm(s ?? ""), @"[^a-z0-9]+", " "), @"\s+", " ").Trim();

    // troca o nome do produto de cada linha ("quantidade produto") pelo nome do cadastro quando a chave normalizada
    // é a mesma; linha que não casa fica como está
    public static MidiaLida AjustarNomes(MidiaLida m, IEnumerable<string> cadastro)
    {
        var mapa = new Dictionary<string, string>();
        foreach (string c in cadastro)
        {
            string k = Chave(c);
            // TryAdd keeps the first catalogue name when two names share the same key.
            if (k.Length > 0) mapa.TryAdd(k, c.Trim());
        }
        if (mapa.Count == 0) return m;
        return m with
        {
            Pedidos = m.Pedidos.Select(p => p with
            {
                Itens = p.Itens.Select(linha =>
                {
                    // The first token is taken as the quantity and the rest as the product name,
                    // which is how the lines were built above.
                    Match mm = System.Text.RegularExpressions.Regex.Match(linha, @"^(\S+)\s+(.+)$");
                    if (!mm.Success) return linha;
                    string chave = Chave(mm.Groups[2].Value);
                    if (mapa.TryGetValue(chave, out string? ok)) return mm.Groups[1].Value + " " + ok;
                    // tenta de novo sem "in natura"/"natural"/"fresco"/"fresca"
                    string sem = System.Text.RegularExpressions.Regex.Replace(chave, @"\b(in natura|natural|fresco|fresca)\b", "").Trim();
                    sem = System.Text.RegularExpressions.Regex.Replace(sem, @"\s+", " ");
                    if (sem.Length > 0 && sem != chave && mapa.TryGetValue(sem, out string? ok2)) return mm.Groups[1].Value + " " + ok2;
                    return linha;
                }).ToList()
            }).ToList()
        };
    }

    private sealed class Ordem
    {
        public double Soma;
        public double? TotalDeclarado;
        public string Unidade = "";
        public string Oc = "";
        public List<(string Data, string Produto, double Qtd, string Emb, int Seq)> Itens = new();
    }
}
