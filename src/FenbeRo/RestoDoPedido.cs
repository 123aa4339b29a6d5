using System;
using System.Collections.Generic;
using System.Linq;

namespace BrinoNor.FenbeRo;

/// <summary>
/// Em associado (dono), o pedido chega fechado e o resto do que ele costuma levar
/// nao e completado pro vendedor. O cliente tem que ser perguntado.
///
/// So entra em jogo quando ele ja veio curto, mas esta claro que e esquecimento e nao
/// escolha: mandou poucos itens, ou e item de reposicao certa no dia da semana.
///
/// Regra deliberadamente conservadora — pergunta errada (cliente acostumado a responder
/// "entrega" na correria sem ler) manda cerveja errada. Atipico simples nao e perguntado.
/// </summary>
public static class RestoDoPedido
{
    /// <summary>Pedido com mais itens que isso nao e considerado curto.</summary>
    public const int MaxItensCurto = 3;

    /// <summary>
    /// linha    = Produto.Id -> quantidade
    /// pedidos  = Produto.Id dos itens que o cliente mandou
    /// hist     = historico de produto -> PorDia
    /// entrega  = dia da entrega pedida
    /// sempreRepete = cliente marcado como "sempre repete"
    /// </summary>
    public static bool Manter(IReadOnlyDictionary<int, double> linha, IEnumerable<int> pedidos,
        IReadOnlyDictionary<int, HistProduto> hist, DateTime entrega, bool sempreRepete, out string porque)
    {
        porque = "";
        var mandou = new HashSet<int>();
        foreach (var i in pedidos) mandou.Add(i);
        // Only a non-empty order of at most MaxItensCurto distinct products counts as short.
        if (mandou.Count == 0 || mandou.Count > MaxItensCurto) return false;

        // Item a mais alem do que veio no pedido
        var faltam = linha.Where(kv => kv.Value > 0 && !mandou.Contains(kv.Key)).Select(kv => kv.Key).ToList();
        // Needs at least two missing items and more missing than sent; e.g. 2 sent needs 3
        // missing.
        if (faltam.Count < 2 || faltam.Count <= mandou.Count) return false;

        if (sempreRepete)
        {
            porque = "ele está marcado como \"sempre repete\"";
            return true;
        }

        // Reposicao do dia: repetiu o dia da semana em semanas passadas?
        var d0 = entrega.Date;
        // Counts distinct past dates on the same weekday within 28 days, so at most 4 earlier
        // weeks; ordinary history must show at least 2.
        int semanas = hist.Values.SelectMany(h => h.PorDia.Keys)
            .Select(d => d.Date)
            .Where(d => d < d0 && (d0 - d).Days <= 28 && (d0 - d).Days % 7 == 0)
            .Distinct().Count();
        if (semanas < 2) return false;

        // Os que compoem o resto sao itens de reposicao de verdade?
        // (comprados nesse dia da semana em pelo menos 2 semanas diferentes)
        var reposicao = new HashSet<int>();
        foreach (int idProd in hist.Values.Where(h => h.VezesMesmoDia >= 2).Select(h => h.IdProd))
            reposicao.Add(idProd);
        if (reposicao.Count < 3) return false;

        int bons = faltam.Count(reposicao.Contains);
        // At least two missing items, and at least half of them, must be regular replenishment;
        // e.g. 5 missing needs 3.
        if (bons < 2 || bons * 2 < faltam.Count) return false;

        porque = $"ele costuma levar {reposicao.Count} produtos nesse dia da semana (comprou em {semanas} das últimas 4)";
        return true;
    }
}
