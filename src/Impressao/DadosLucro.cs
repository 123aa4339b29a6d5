using System.Collections.Generic;
using System.Linq;

namespace BrinoNor.Impressao
{
    /// <summary>Um pedido da tela de lucro (venda ou compra): o desconto sai do líquido e o
    /// pendente é o líquido menos o que foi pago.</summary>
    internal sealed class PedidoLucro
    {
        public int Codigo;
        public System.DateTime Data;
        public decimal Bruto, Desconto, Pago;
        /// <summary>
        /// The discount is taken off before payment, so a gross of 100, a discount of 10 and a
        /// payment of 50 leave 90 net and 40 pending.
        /// </summary>
        public decimal Liquido => Bruto - Desconto;
        public decimal Pendente => Liquido - Pago;
        public string Nome = "";
    }

    /// <summary>Um gasto avulso, sem veículo.</summary>
    internal sealed class GastoLucro
    {
        public System.DateTime Data;
        public decimal Valor;
        public string Descricao = "";
        public bool Pago;
    }

    /// <summary>Um gasto ligado a um veículo.</summary>
    internal sealed class GastoVeiculoLucro
    {
        public System.DateTime Data;
        public decimal Valor;
        public bool Pago;
        public string Veiculo = "";
        public string Tipo = "";
        public string Local = "";
    }

    /// <summary>Totais de uma coluna de pedidos (venda ou compra).</summary>
    internal sealed class TotaisPedidos
    {
        public int Pedidos, ComDesconto;
        public decimal Bruto, Desconto, Liquido, Pago, Pendente;

        public static TotaisPedidos De(IEnumerable<PedidoLucro> pedidos)
        {
            var t = new TotaisPedidos();
            foreach (var p in pedidos)
            {
                t.Pedidos++;
                // Only orders with a positive discount count toward ComDesconto.
                if (p.Desconto > 0) t.ComDesconto++;
                t.Bruto += p.Bruto;
                t.Desconto += p.Desconto;
                t.Pago += p.Pago;
            }
            // The totals are derived from the summed gross, discount and paid values, matching the
            // per-order formulas.
            t.Liquido = t.Bruto - t.Desconto;
            t.Pendente = t.Liquido - t.Pago;
            return t;
        }
    }

    /// <summary>Tudo que a tela de lucro e o relatório dela mostram: lucro = vendas líquidas − compras
    /// líquidas − gastos dos veículos − gastos avulsos.</summary>
    internal sealed class DadosLucro
    {
        public System.DateTime De, Ate;
        public List<PedidoLucro> Vendas = new(), Compras = new();
        public List<GastoLucro> Gastos = new();
        public List<GastoVeiculoLucro> GastosVeiculos = new();

        /// <summary>
        /// These totals are recomputed on every read, so repeated access walks the lists again.
        /// </summary>
        public TotaisPedidos TotVendas => TotaisPedidos.De(Vendas);
        public TotaisPedidos TotCompras => TotaisPedidos.De(Compras);
        public decimal TotGastos => Gastos.Sum(g => g.Valor);
        public decimal TotVeiculos => GastosVeiculos.Sum(g => g.Valor);
        /// <summary>
        /// Example: net sales of 1000, net purchases of 600, vehicle costs of 100 and other costs
        /// of 50 give a profit of 250. Costs count whether or not they are paid.
        /// </summary>
        public decimal Lucro => TotVendas.Liquido - TotCompras.Liquido - TotVeiculos - TotGastos;

        /// <summary>
        /// A period within a single day shows one date, and otherwise it shows the range from start
        /// to end.
        /// </summary>
        public string Periodo => De.Date == Ate.Date ? De.ToString("dd/MM/yyyy") : $"{De:dd/MM/yyyy} a {Ate:dd/MM/yyyy}";
    }
}
