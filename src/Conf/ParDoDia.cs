using System.Globalization;

namespace BrinoNor.Conf {
    /// <summary>
    /// Pedidos de venda e de compra do mesmo cliente no mesmo dia, encostados
    /// no par cliente-fornecedor.
    ///
    /// O par é lido uma vez e fica imutável. As listas derivadas (vendas e
    /// compras) saem de um conjunto fixo, sem releitura.
    /// </summary>
    internal sealed class ParDoDia {
        /// <summary>Cliente, fornecedor e dia do par.</summary>
        public int Cliente { get; }
        public int Forn { get; }
        public DateTime Data { get; }

        /// <summary>Apelido do cliente ou, sem ele, nome do fornecedor.</summary>
        public string Nome { get; }

        /// <summary>
        /// Pedidos do par no dia. Leitura do banco, rodada uma vez.
        /// </summary>
        public IReadOnlyList<int> Vendas { get; }
        public IReadOnlyList<int> Compras { get; }

        private ParDoDia(int cliente, int forn, DateTime data, string nome,
                         List<int> vendas, List<int> compras) {
            Cliente = cliente;
            Forn = forn;
            // Only the day is kept, so pairs built from different times on the same day compare
            // equal.
            Data = data.Date;
            Nome = nome;
            Vendas = vendas;
            Compras = compras;
        }

        /// <summary>
        /// Acha o par a partir de pedidos de venda (venda = true) ou de compra.
        /// Só devolve quando todos os pedidos encostam no mesmo cliente,
        /// fornecedor e dia.
        /// </summary>
        public static ParDoDia Achar(bool venda, IEnumerable<int> pedidos) {
            // Repeated codes are dropped. An empty input gives an empty list, and that returns
            // null before any query runs.
            string lista = string.Join(",", pedidos.Distinct());
            if (lista.Length == 0) return null;

            string sql = venda
                ? "select c.codigo as cli, c.IdForn as forn, date(p.DataVenda) as dia, c.apelido as nome\r\n                 from vendasped p join clientes c on c.codigo = p.IdCliente\r\n                 where p.Codigo in(" + lista + ") group by c.codigo, c.IdForn, date(p.DataVenda), c.apelido"

                : "select f.IdCliente as cli, f.codigo as forn, date(p.DataCompra) as dia, f.nome as nome\r\n                 from comprasped p join fornecedores f on f.codigo = p.IdForn\r\n                 where p.Codigo in(" + lista + ") group by f.IdCliente, f.codigo, date(p.DataCompra), f.nome";

            var dt = MySql.ReadMySql(sql, 0);
            // The query groups by client, supplier and day, so exactly one row means every order
            // given belongs to the same pair on the same day. Zero rows, or two or more, give
            // null.
            if (MySql.Error || dt.Rows.Count != 1) return null;

            int c = Convert.ToInt32(dt.Rows[0]["cli"]), f = Convert.ToInt32(dt.Rows[0]["forn"]);
            // Codes of zero or less are treated as no pair, for example a client with no linked
            // supplier.
            if (c <= 0 || f <= 0) return null;

            // The pair is read again from the client, supplier and day. It then holds every
            // non-cancelled order of that day, not only the ones passed in.
            return Achar(c, f, Convert.ToDateTime(dt.Rows[0]["dia"]));
        }


        /// <summary>
        /// Lê o par. Só devolve quando há pedidos de venda e de compra, não
        /// cancelados, dos dois lados no mesmo dia.
        /// </summary>
        public static ParDoDia Achar(int cliente, int forn, DateTime data) {
            // The invariant culture keeps the SQL date as yyyy-MM-dd whatever the machine's
            // regional settings are.
            string dia = data.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

            var vendas = Codigos(
                $"select Codigo from vendasped where IdCliente = {cliente} and date(DataVenda) = '{dia}' and Cancelado = false order by Codigo");
            var compras = Codigos(
                $"select Codigo from comprasped where IdForn = {forn} and date(DataCompra) = '{dia}' and Cancelado = false order by Codigo");

            // A pair needs both sides. A failed read also yields an empty list, so it ends up here
            // as null.
            if (vendas.Count == 0 || compras.Count == 0) return null;

            var dt = MySql.ReadMySql(
                $"select coalesce(nullif(c.apelido, ''), f.nome) as nome from clientes c join fornecedores f on f.codigo = {forn} where c.codigo = {cliente}", 0);
            // The name falls back to an empty string when the read fails or no row comes back. It
            // never becomes null.
            string nome = MySql.Error || dt.Rows.Count == 0 ? "" : dt.Rows[0][0]?.ToString()?.Trim() ?? "";

            return new ParDoDia(cliente, forn, data, nome, vendas, compras);
        }

        /// <summary>
        /// Códigos dos pedidos devolvidos pela consulta; vazio se a leitura falhar.
        /// </summary>
        private static List<int> Codigos(string sql) {
            var dt = MySql.ReadMySql(sql, 0);
            var r = new List<int>();
            if (MySql.Error) return r;
            foreach (System.Data.DataRow row in dt.Rows) r.Add(Convert.ToInt32(row[0]));
            return r;
        }

        /// <summary>Lista para o `in (...)` da pergunta e para o da baixa.</summary>
        public string ListaVendas => string.Join(",", Vendas);
        public string ListaCompras => string.Join(",", Compras);

        /// <summary>
        /// Total bruto, desconto e já pago dos pedidos de um lado só, somados
        /// de VlNota, VlDesc e VlPago de cada pedido.
        /// </summary>
        public Valores TotalVendas() => Somar("vendasped", ListaVendas);
        public Valores TotalCompras() => Somar("comprasped", ListaCompras);

        private static Valores Somar(string tabela, string lista) {
            var dt = MySql.ReadMySql(
                $"select coalesce(sum(VlNota), 0) as b, coalesce(sum(VlDesc), 0) as d, coalesce(sum(VlPago), 0) as p from {tabela} where Codigo in({lista})", 0);
            // On failure all three totals are zero, so Pendente is 0 and Quitado is false.
            if (MySql.Error || dt.Rows.Count == 0) return default;

            return new Valores(Tela.Dec(dt.Rows[0]["b"]), Tela.Dec(dt.Rows[0]["d"]), Tela.Dec(dt.Rows[0]["p"]));
        }

        /// <summary>
        /// Pendente da venda menos pendente da compra.
        /// </summary>
        public static decimal Saldo(Valores venda, Valores compra) => venda.Pendente - compra.Pendente;

        /// <summary>
        /// Dá os pedidos e itens do par por pagos nos dois lados, com a data de
        /// hoje, numa só transação.
        /// </summary>
        public bool Acertar() {
            // The dd/MM/yyyy text is written as is into DataPag and DtPag.
            var d = DateTime.Today.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

            string sv = ListaVendas, sc = ListaCompras;

            // Each order gets VlPago equal to its net value, whatever was paid before. This
            // mirrors Liquido in Valores.
            var iniciais = new List<string>(4) {
                $"update vendasped set VlPago = VlNota - VlDesc, Pago = true, DataPag = '{d}' where Codigo in({sv})",
                 $"update vendasitens set pg = true, DtPag = '{d}' where Codigo in({sv})",
                $"update comprasped set VlPago = VlNota - VlDesc, Pago = true, DataPag = '{d}' where Codigo in({sc})",
                $"update comprasitens set pg = true, DtPag = '{d}' where Codigo in({sc})"
            };
            // All four updates are sent as one transaction, so orders and items on both sides are
            // marked paid together.
            return MySql.WriteMySqlTransaction(iniciais, 1);
        }

        /// <summary>
        /// Totais de um lado: bruto, desconto e já pago. O que falta é derivado.
        /// </summary>
        internal readonly record struct Valores(decimal Bruto, decimal Desconto, decimal Pago) {
            public decimal Liquido => Bruto - Desconto;
            /// <summary>
            /// The pending amount never goes below zero. For example, gross 100, discount 10 and
            /// paid 95 give net 90 and pending 0, not -5.
            /// </summary>
            public decimal Pendente => Math.Max(0, Liquido - Pago);
            /// <summary>
            /// A side with net 0 or less is never counted as settled, even with nothing pending.
            /// </summary>
            public bool Quitado => Liquido > 0 && Pendente == 0;
        }
    }
}
