namespace BrinoNor.FenbeRo;

// A leitura do texto do pedido em linhas com produto, quantidade e fator, pelas mesmas regras da
// tela Pedidos automáticos (GetPedidos).
public static partial class PedidoServico
{
    // The lists live in the folder that the Pedidos automáticos screen creates when it opens.
    public static List<string> UnidadesComMultiplicador()
    {
        Directory.CreateDirectory(Path.Combine(Global.DiretorioConfigInterno, "PedidosAut"));
        return GetPedidos.GetListUnComMult();
    }

    public static List<string> UnidadesSemMultiplicador()
    {
        Directory.CreateDirectory(Path.Combine(Global.DiretorioConfigInterno, "PedidosAut"));
        return GetPedidos.GetListUnSemMult();
    }

    /// <summary>O texto do cliente em linhas de pedido (unidade, fator aprendido, caixa e histórico).</summary>
    public static List<LinhaPedido> Interpretar(string texto, Client cliente, List<GetProdutos> produtos, List<ProdutoInfo> info,
        Dictionary<int, HistProduto> historico)
    {
        var linhas = new List<LinhaPedido>();
        foreach (var item in InterpretadorPedido.Interpretar(texto, produtos, UnidadesComMultiplicador(), UnidadesSemMultiplicador()))
        {
            string original = InterpretadorPedido.ParaTexto(new[] { item });
            if (item.Produto == null)
            {
                linhas.Add(new LinhaPedido { Nome = item.TextoProduto, Original = original, NaoEncontrado = true, Qtd = item.Quantidade, TemQuantidade = item.TemQuantidade, TextoUnidade = item.TextoUnidade });
                continue;
            }
            var p = item.Produto;
            var pi = info.FirstOrDefault(x => x.Codigo == p.Codigo);
            historico.TryGetValue(p.Codigo, out var hist);
            var (fator, vezes) = GetPedidos.GetConversionData(cliente, p.Codigo, 1);
            var l = new LinhaPedido
            {
                Codigo = p.Codigo,
                Nome = p.Nome,
                Original = original,
                Qtd = item.Quantidade,
                TemQuantidade = item.TemQuantidade,
                TextoUnidade = item.TextoUnidade,
                UnidadeExplicita = item.Unidade != InterpretadorPedido.TipoUnidade.Nenhuma,
                Mult = Math.Max(1, p.Multiplicador),
                Caixa = pi?.Caixa ?? 1,
                UnidadeVenda = pi?.Unidade ?? "",
                Hist = hist,
                Fator = item.Unidade switch
                {
                    InterpretadorPedido.TipoUnidade.SemMultiplicador => 1,
                    InterpretadorPedido.TipoUnidade.ComMultiplicador => Math.Max(1, p.Multiplicador),
                    _ => fator
                },
                FatorAprendido = item.Unidade == InterpretadorPedido.TipoUnidade.Nenhuma && vezes > 0,
            };
            // Sem unidade, sem nada aprendido e com embalagem: pode ser unidade ou embalagem.
            l.Ambiguo = item.Unidade == InterpretadorPedido.TipoUnidade.Nenhuma && vezes == 0 && l.Mult > 1;
            if (!item.TemQuantidade && hist?.Referencia is double r && r > 0)
            {
                l.Qtd = r;
                l.QtdDoHistorico = true;
            }
            linhas.Add(l);
        }
        return linhas;
    }
}
