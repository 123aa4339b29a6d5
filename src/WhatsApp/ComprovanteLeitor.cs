using Newtonsoft.Json.Linq;

namespace BrinoNor.WhatsApp;

// Os dados lidos de um comprovante de pagamento: valor, quem pagou, quem recebeu e quando.
// Sem valor e sem pagador, não há comprovante.
internal sealed record ComprovanteLido(string Valor, string Pagador, string Recebedor, string Data)
{
    public static ComprovanteLido Ler(JToken t)
    {
        if (t is not JObject o) return null;
        var c = new ComprovanteLido(Txt(o["valor"]), Txt(o["pagador"]), Txt(o["recebedor"]), Txt(o["data"]));
        // Null only when both valor and pagador are empty; either one alone is enough to keep the
        // receipt.
        return c.Valor.Length + c.Pagador.Length == 0 ? null : c;
    }
    /// <summary>
    /// A JSON null or a missing field reads as "", never null.
    /// </summary>
    internal static string Txt(JToken x) => x == null || x.Type == JTokenType.Null ? "" : ((string)x ?? "").Trim();
}

// Um item cotado: código, produto, preço e unidade.
internal sealed record ItemCotado(int Codigo, string Produto, double Preco, string Unidade);

// Quantos pedidos recentes o cliente fez e quantas vezes cada produto apareceu neles.
internal sealed record PedidosRecentes(int Pedidos, Dictionary<int, int> Vezes);

// Os pedidos de cada cliente, do mais novo para o mais velho, guardando no máximo
// GuardaPorCliente pedidos por cliente.
internal sealed class HistoricoDosPedidos
{
    internal const int GuardaPorCliente = 15;

    readonly Dictionary<int, List<Pedido>> porCliente;

    public DateTime Hora { get; }
    public DateTime Dia => Hora.Date;
    public int Clientes => porCliente.Count;
    public int Pedidos { get; }
    public IReadOnlyDictionary<int, string> Nomes { get; }   // exibição no diagnóstico

    HistoricoDosPedidos(DateTime hora, Dictionary<int, List<Pedido>> porCliente, int pedidos,
        IReadOnlyDictionary<int, string> nomes)
    { Hora = hora; this.porCliente = porCliente; Pedidos = pedidos; Nomes = nomes; }

    public static HistoricoDosPedidos Montar(DateTime hora,
        IEnumerable<(long codigo, int cliente, DateTime inclusao)> pedidos, IEnumerable<(long pedido, int produto)> itens,
        IReadOnlyDictionary<int, string> nomes = null)
    {
        var produtosPor = new Dictionary<long, HashSet<int>>();
        foreach (var (pedido, produto) in itens)
        {
            if (!produtosPor.TryGetValue(pedido, out var produtos)) produtosPor[pedido] = produtos = new HashSet<int>();
            produtos.Add(produto);
        }

        var porCliente = new Dictionary<int, List<Pedido>>();
        int total = 0;
        // Newest first, ties on the same time broken by the higher code, so the per-client cap
        // keeps the most recent orders.
        foreach (var (codigo, cliente, inclusao) in pedidos.OrderByDescending(x => x.inclusao).ThenByDescending(x => x.codigo))
        {
            // Orders with a client code of 0 or less, or with no items, are dropped and never
            // counted.
            if (cliente <= 0 || !produtosPor.TryGetValue(codigo, out var produtos)) continue;
            if (!porCliente.TryGetValue(cliente, out var lista)) porCliente[cliente] = lista = new List<Pedido>();
            // Further orders for a client already holding GuardaPorCliente (15) entries are
            // skipped, so Pedidos counts only kept orders.
            if (lista.Count >= GuardaPorCliente) continue;
            // The product set becomes an array, so each product appears at most once per order.
            lista.Add(new Pedido(codigo, inclusao, produtos.ToArray()));
            total++;
        }
        return new HistoricoDosPedidos(hora, porCliente, total, nomes ?? new Dictionary<int, string>());
    }

    // Os pedidos deste cliente nos últimos `dias` dias antes de `antesDe`, no máximo `quantos`.
    // Null = ele nunca pediu (ou não pediu nada nesse período).
    // Manda a quantidade de vezes que cada produto aparece.
    public PedidosRecentes Ultimos(int cliente, DateTime antesDe, int dias, int quantos)
    {
        // Client codes of 0 or less always return null.
        if (cliente <= 0 || !porCliente.TryGetValue(cliente, out var todos)) return null;

        var fim = antesDe.Date;
        // The window runs from midnight `dias` days before up to, but excluding, the day of
        // `antesDe`; e.g. antesDe at 14:00 on day 10 with dias 7 covers days 3 to 9.
        var ini = fim.AddDays(-dias);

        // The list is newest first, so Take keeps the `quantos` most recent orders inside the
        // window.
        var pedidos = todos.Where(p => p.Data >= ini && p.Data < fim).Take(quantos).ToList();
        if (pedidos.Count == 0) return null;

        var vezes = new Dictionary<int, int>();

        foreach (var p in pedidos)
        foreach (var produto in p.Produtos)
        {
            // Counts orders containing the product, not quantities, since each order lists a
            // product once.
            vezes[produto] = vezes.GetValueOrDefault(produto) + 1;
        }
        return new PedidosRecentes(pedidos.Count, vezes);
    }

    sealed record Pedido(long Codigo, DateTime Data, int[] Produtos);
}
