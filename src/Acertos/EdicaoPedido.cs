using System;
using System.Collections.Generic;
using System.Globalization;

namespace BrinoNor.Acertos {
    /// <summary>
    /// Comandos de salvamento da edição de um pedido. Cada campo traz só o
    /// que de fato mudou.
    /// </summary>
    /// <param name="Data">UPDATE da DataVenda, ou nulo quando ela não mudou.</param>
    /// <param name="Itens">INSERTs dos itens novos juntos dos UPDATEs de preço e da soma do VlNota, ou nulo quando nada mudou.</param>
    sealed record ComandosEdicao(string? Data, string? Itens);

    /// <summary>
    /// Monta os comandos de salvamento da edição de um pedido.
    /// </summary>
    static class EdicaoPedido {
        internal readonly record struct Item(int Id, int IdProd, decimal Quant, decimal Preco);

        public static ComandosEdicao Montar(int codigo, DateTime? novaData, string alteracoesItens, string alteracoesPreco, IEnumerable<Item> itens) {
            string inserts = "";
            // Id <= 0 marks items not yet stored; only these become INSERT rows.
            foreach (var item in itens)
                if (item.Id <= 0)
                    inserts += $"({codigo},{item.IdProd},{item.Quant.ToString(CultureInfo.InvariantCulture)},{item.Preco.ToString(CultureInfo.InvariantCulture)}),";

            string itens_sql = alteracoesItens;
            if (inserts.Length > 0)
                itens_sql += "insert into vendasItens(Codigo,IdProd,Quant,Preco)values" + inserts[..^1] + ";";

            string? data_sql = novaData == null ? null :
                $"update vendasPed set DataVenda = '{novaData.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}' where codigo = {codigo}";

            // With only a date change, Itens is null and Lista sends just the date command.
            if (itens_sql.Length == 0 && alteracoesPreco.Length == 0)
                return new ComandosEdicao(data_sql, null);

            // The aggregate has no GROUP BY, so it yields one row even when the order has no
            // items; coalesce then sets VlNota to 0 instead of skipping the update.
            if (itens_sql.Length > 0)
                itens_sql += "update vendasped inner join(" +
                    $" select coalesce(Codigo,{codigo}) as Codigo,coalesce(sum(quant * preco),0) as soma" +
                    " from vendasItens" +
                    $" where vendasitens.Codigo in({codigo})" +
                    " )as b2 on vendasped.Codigo = b2.Codigo set vendasped.VlNota = b2.soma;";

            // Price updates run after the inserts and the total recompute, in that order within
            // one string.
            return new ComandosEdicao(data_sql, itens_sql + alteracoesPreco);
        }

        /// <summary>Comandos não nulos, adaptados ao lado informado antes de irem ao banco.</summary>
        public static List<string> Lista(ComandosEdicao comandos, bool venda) {
            var lista = new List<string>();
            // The date command is always added before the item commands.
            foreach (var sql in new[] { comandos.Data, comandos.Itens })
                if (sql != null)
                    lista.Add(venda ? sql : MySql.ParaCompras(sql));
            return lista;
        }
    }
}
