/*
 * Builds printable documents for order reports, for either sales or purchases, from MySQL rows. A
 * caller first calls Clientes with a report type to get one row per order or per customer, then
 * passes each row to Montar with the same type. The row's columns must match what the chosen
 * builder reads. Each builder runs its own item query, limited to the order list and the optional
 * product filter, and then fills the columns, the lines (reversing the descending query results),
 * the totals, the summary and the observations. The three fields set in the constructor are the
 * only shared state, and any query error makes a builder return null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using BrinoNor.Conf;

namespace BrinoNor.Impressao
{
    /// <summary>
    /// Relatórios de PEDIDOS: monta o <see cref="DocumentoImpressao"/> a partir dos DataRows
    /// lidos em <see cref="Clientes"/>.
    /// Obs: VENDAS e COMPRAS usam as mesmas tabelas; em compra o destinatário é o FORNECEDOR.
    /// </summary>
    internal sealed class RelatoriosImpressao
    {
        /// <summary>
        /// Shared culture for every date and number format below, so day names, month names and
        /// separators all follow EstiloDoc's choice.
        /// </summary>
        private static readonly CultureInfo Br = EstiloDoc.Br;

        /// <summary>
        /// Comma-separated numeric order codes, placed directly inside the "in(...)" clause of
        /// every query in the class.
        /// </summary>
        private string listPedidos;
        /// <summary>
        /// Optional product code filter. When it is empty, items are not filtered and the
        /// whole-order totals, discount and paid mark apply. When it is not empty, the totals are
        /// rebuilt from the listed items only.
        /// </summary>
        private string listIdProd;
        /// <summary>
        /// True for sales and false for purchases. It selects the labels, the box count, the NF-e
        /// join and the observation tables.
        /// </summary>
        private bool venda;

        public RelatoriosImpressao(string listPedidos, string listIdProd, bool venda)
        {
            // Both lists are normalized once here. For example, " 12, x,7 ,," becomes "12,7", and
            // a null list becomes "".
            this.listPedidos = SomenteCodigos(listPedidos);
            this.listIdProd = SomenteCodigos(listIdProd);
            this.venda = venda;
        }

        /// <summary>
        /// Mantém da lista apenas os códigos numéricos, separados por vírgula.
        /// </summary>
        private static string SomenteCodigos(string lista) =>
            string.Join(",", (lista ?? "").Split(',').Select(s => s.Trim()).Where(s => long.TryParse(s, out _)));

        /// <summary>
        /// Venda os pedidos/compras saem para o cliente. Compra, para o fornecedor
        /// </summary>
        private string Destinatario { get => this.venda ? "CLIENTE" : "FORNECEDOR"; }

        /// <summary>
        /// Busca os clientes (apelido, endereço, email, cel e datas) da lista de pedidos,
        /// conforme o tipo de relatório.
        /// </summary>
        /// <param name="tipo">Define o relatorio</param>
        /// <returns>null em caso de erro</returns>
        public DataTable Clientes(TipoRelatorioImpressao tipo)
        {
            DataTable clientes;
            string dia;
            switch (tipo)
            {
                case TipoRelatorioImpressao.Pedidos:
                    // Only sales count boxes. Purchases always get 0 here, so Pedido never adds a
                    // CAIXAS line for them.
                    string cxs = this.venda ? "count(caixas.IdClienteAtual) 'Cxs'" : " 0 as 'Cxs'";
                    // A box counts for an order when it belongs to the same customer, has status
                    // above zero, and its modification date plus one day equals the sale date.
                    string caixas = this.venda
                        ? " left join caixas on clientes.Codigo = caixas.IdClienteAtual and status > 0 and date(vendasped.DataVenda) = date(adddate(caixas.dhModificacao, interval 1 day))"
                        : "";
                    // Gives one row per order, grouped by order code. The row carries Cod, Data,
                    // Kg and Cxs, which Pedido reads in its priced form.
                    dia = "select apelido as 'Ape',ender,numero,bairro,cidade,estado,Email,cel,vlPago,vlNota,(vlNota - vlDesc) as 'vlLiquido',vlDesc,IdCliente as 'IdCli',Obs,vendasped.Codigo as 'Cod',DataVenda as 'Data',Kg," + cxs +
                        " from clientes join vendasped on clientes.codigo = vendasped.IdCliente" + caixas +
                        " where vendasped.Codigo in(" + this.listPedidos + ") group by vendasped.Codigo order by vendasped.Ordem desc,vendasped.Codigo desc";
                    break;
                case TipoRelatorioImpressao.ProdDetalhado:
                    // Gives one row per customer, with values summed over the selected orders.
                    // DataMin and DataMax feed Periodo, and Kg drives the unit label.
                    dia = "select apelido as 'Ape',ender,numero,email,cel,bairro,cidade,estado,SUM(vlPago) AS 'vlPago',sum(vlNota) as 'vlNota',(sum(vlNota) -  sum(vlDesc)) as 'vlLiquido',sum(vlDesc) as 'vlDesc',IdCliente as 'IdCli',min(DataVenda)as'DataMin',max(DataVenda) as 'DataMax',Kg" +
                        " from clientes join vendasped on clientes.codigo = vendasped.IdCliente" +
                        " where vendasped.Codigo in(" + this.listPedidos + ") group by vendasped.IdCliente";
                    break;
                case TipoRelatorioImpressao.TotalProd:
                    // Uses the same per-customer aggregation as ProdDetalhado but has no Kg
                    // column, so TotalProd always prints the product's own unit.
                    dia = "select apelido as 'Ape',ender,numero,email,cel,cidade,estado,bairro,sum(vlNota) 'vlNota',sum(vlPago) 'vlPago',(sum(vlNota) -  sum(vlDesc)) as 'vlLiquido',sum(vlDesc) as 'vlDesc',IdCliente as 'IdCli',min(DataVenda)as'DataMin',max(DataVenda) as 'DataMax'" +
                        " from clientes join vendasped on clientes.codigo = vendasped.IdCliente" +
                        " where vendasped.Codigo in(" + this.listPedidos + ") group by vendasped.IdCliente";
                    break;
                case TipoRelatorioImpressao.TotalPedidos:
                    // Has no vlPago column, which is why TotalPedidos passes zero as the amount
                    // paid.
                    dia = "select apelido as 'Ape',ender,cel,email,bairro,cidade,estado,sum(vlNota) as 'vlNota',(sum(vlNota) -  sum(vlDesc)) as 'vlLiquido',sum(vlDesc) as 'vlDesc',IdCliente as 'IdCli',min(DataVenda)as'DataMin',max(DataVenda) as 'DataMax'" +
                        " from clientes join vendasped on clientes.codigo = vendasped.IdCliente" +
                        " where vendasped.Codigo in(" + this.listPedidos + ") group by vendasped.IdCliente";
                    break;
                default:
                    // Used for SomenteQnt and any other type. It gives a per-order row with CodPed
                    // and Data but no values, which is all the quantity-only Pedido reads.
                    dia = "select apelido as 'Ape',Bairro,Cel,Cidade,Estado,Ender,Numero,Email,clientes.Codigo as 'IdCli',vendasped.codigo as 'CodPed',DataVenda as 'Data' " +
                        "from clientes join vendasped on clientes.codigo = vendasped.IdCliente " +
                        "where vendasped.Codigo in(" + this.listPedidos + ") group by vendasped.codigo order by vendasped.Ordem desc,vendasped.codigo desc";
                    break;
            }

            clientes = MySql.ReadMySql(dia, this.venda, 1);
            // Returns null on a query error or when the table has no columns. A table with columns
            // but no rows is returned as is, so the caller simply loops zero times.
            return (MySql.Error || clientes.Columns.Count == 0) ? null : clientes;
        }

        /// <summary>
        /// Monta o documento de UMA linha (cliente). null em caso de erro.
        /// </summary>
        public DocumentoImpressao Montar(TipoRelatorioImpressao tipo, DataRow row, out string erro)
        {
            // The error text stays empty whenever a document is built.
            erro = "";
            // The row must come from Clientes called with the same tipo. For example, Pedidos
            // reads "Cod" and Kg, while SomenteQnt reads "CodPed". Any tipo not listed falls
            // through to TotalPedidos, which needs DataMin and DataMax.
            DocumentoImpressao doc = tipo switch
            {
                TipoRelatorioImpressao.Pedidos => this.Pedido(row, comPreco: true),
                TipoRelatorioImpressao.SomenteQnt => this.Pedido(row, comPreco: false),
                TipoRelatorioImpressao.ProdDetalhado => this.ProdDetalhado(row),
                TipoRelatorioImpressao.TotalProd => this.TotalProd(row),
                _ => this.TotalPedidos(row),
            };

            if (doc is null)
            {
                // Builds a message naming the customer code and nickname so the caller can collect
                // failures and keep going with the other rows.
                erro = $"Erro ao buscar os dados de {Txt(row, "IdCli")} {Txt(row, "Ape")}\n";
            }

            return doc;
        }

        // ---------------------------------------------------------------
        // PEDIDOS - um relatorio por pedido, com produto e valor
        // ---------------------------------------------------------------

        private DocumentoImpressao Pedido(DataRow row, bool comPreco)
        {
            // The priced and quantity-only versions read the order code from different columns,
            // matching the two Clientes queries.
            int codVenda = Convert.ToInt32(row[comPreco ? "Cod" : "CodPed"]);
            string titulo = Txt(row, "IdCli") + " " + Txt(row, "Ape");
            // The file name keeps at most 35 characters of the title. For example, a 40-character
            // title keeps its first 35.
            string nomeArq = titulo.Length > 35 ? titulo.Substring(0, 35) : titulo;
            DateTime data = Convert.ToDateTime(row["Data"]);

            // Items are ordered either by description or by insertion id. The query sorts
            // descending because the loop below reads it backwards.
            string ordem = ConfigGerais.ConfigGeral.Config_CompraVenda.ProdOrdemAlfabetica ? "Descricao" : "vendasItens.Id";
            string dia;
            if (comPreco)
            {
                // The product filter only applies to the priced version. The quantity-only version
                // always lists every item of the order.
                string filtroProd = this.listIdProd.Length > 0 ? $" and IdProd in({this.listIdProd})" : "";
                // SubTotal is Quant times Preco rounded to 2 places for each item Id. For example,
                // 2.5 at 4.10 gives 10.25.
                dia = "select round(Quant,1) as 'Quant',Unidade,Descricao,vendasItens.Preco as 'Preco',round(sum(Quant*vendasItens.Preco),2) as 'SubTotal',Id from vendasItens join produtos on vendasItens.IdProd = produtos.codigo" +
                    $" where vendasItens.codigo = {codVenda} {filtroProd}" +
                    " group by Id order by " + ordem + " desc";
            }
            else
            {
                dia = "select round(Quant,1) as 'Quant',Unidade,Descricao,Id from vendasItens join produtos on vendasItens.IdProd = produtos.codigo " +
                    "where vendasItens.codigo = " + codVenda + " group by Id order by " + ordem + " desc";
            }

            DataTable produtos = MySql.ReadMySql(dia, this.venda, 1);
            // A null result makes Montar produce the error text for this customer.
            if (MySql.Error || produtos.Columns.Count == 0)
            {
                return null;
            }

            // rótulo da quantidade: venda por kg mostra "KG" em vez da unidade
            bool kg = comPreco && Convert.ToBoolean(row["Kg"]);

            DocumentoImpressao doc = this.NovoDocumento(row, titulo);
            doc.Titulo = this.venda ? "PEDIDO" : "PEDIDO DE COMPRA";
            doc.Numero = "Nº " + codVenda;
            doc.RotuloData = "DATA";
            doc.Data = DataLonga(data);
            // The signature flag is set only for the quantity-only version.
            doc.Assinatura = !comPreco;
            doc.NomeArquivo = $"Pedido_{codVenda}_{nomeArq}";
            doc.TextoWhats = data.ToString("ddd,dd/MMM/yyyy", Br);

            doc.Colunas = ColunasProdutos(comPreco);
            // The query is sorted descending, so reading it bottom-up gives ascending order. For
            // example, descriptions C, B, A come out as A, B, C.
            for (int i = produtos.Rows.Count - 1; i >= 0; i--)
            {
                DataRow pro = produtos.Rows[i];
                List<string> valores = new() { EstiloDoc.Qtd(Dec(pro, "Quant")), kg ? "KG" : Txt(pro, "Unidade"), Txt(pro, "Descricao") };
                if (comPreco)
                {
                    valores.Add(EstiloDoc.Numero(Dec(pro, "Preco")));
                    valores.Add(EstiloDoc.Numero(Dec(pro, "SubTotal")));
                }

                doc.Linhas.Add(new LinhaDoc { Valores = valores.ToArray() });
            }

            if (comPreco)
            {
                // Dec returns 0 when a column is missing or DBNull, so these reads never throw on
                // absent values.
                decimal vlNota = Dec(row, "VlNota");
                decimal vlLiquido = Dec(row, "vlLiquido");
                decimal vlPago = Dec(row, "VlPago");
                decimal vlDesconto = Dec(row, "VlDesc");

                // Por PRODUTO o desconto/pagamento do pedido inteiro nao se aplica, por isso soma so os itens exibidos
                bool porProduto = this.listIdProd.Length > 0;
                if (porProduto)
                {
                    // With a product filter, the note becomes the sum of the shown items. For
                    // example, 30.00 and 20.50 give 50.50. With discount and net both 0,
                    // MontarTotais shows only TOTAL 50.50, and the paid mark is forced off.
                    vlNota = produtos.AsEnumerable().Sum(p => Dec(p, "SubTotal"));
                    vlDesconto = 0m;
                    vlLiquido = 0m;
                }

                doc.Totais = MontarTotais(vlNota, vlDesconto, vlLiquido, vlPago);
                doc.Pago = !porProduto && Pago(vlNota, vlDesconto, vlLiquido, vlPago);

                long caixas = Convert.ToInt64(row["Cxs"]);
                // For sales, CAIXAS is added even when the count is 0. For purchases, Cxs is
                // always 0, so it is never added.
                if (this.venda || caixas > 0)
                {
                    doc.Resumo.Add(("CAIXAS", caixas.ToString()));
                }
            }

            // ITENS counts the rows of the item query after the product filter, not the
            // quantities.
            doc.Resumo.Add(("ITENS", produtos.Rows.Count.ToString()));

            if (comPreco)
            {
                // Observations are loaded only for the priced version.
                this.CarregarObs(doc, codVenda);
            }

            return doc;
        }

        // ---------------------------------------------------------------
        // PRODUTOS DETALHADOS - todos os itens do cliente no período
        // ---------------------------------------------------------------

        private DocumentoImpressao ProdDetalhado(DataRow row)
        {
            int idCli = Convert.ToInt32(row["IdCli"]);
            string titulo = idCli + " " + Txt(row, "Ape");

            string ordem = ConfigGerais.ConfigGeral.Config_CompraVenda.ProdOrdemAlfabetica ? "Descricao" : "vendasItens.Id";
            // The same product filter is applied here as in Pedido. Totals then follow it through
            // Valores.
            string filtroProd = this.listIdProd.Length > 0 ? $" and IdProd in({this.listIdProd})" : "";
            // Lists the items from every selected order of this customer, joined to the order
            // table for the date and the customer. It is sorted by date and then by item order,
            // both descending.
            DataTable produtos = MySql.ReadMySql(
                "select round(Quant,1) 'Quant',dataVenda 'Data',Unidade,Descricao,vendasItens.Preco 'Preco',round(sum(Quant * vendasItens.Preco), 2) 'SubTotal',vendasItens.codigo 'Codigo',id " +
                "from vendasItens join produtos on vendasItens.IdProd = produtos.codigo join vendasped on vendasitens.codigo = vendasped.codigo " +
                $"where vendasPed.codigo in({this.listPedidos}) {filtroProd} and IdCliente = {idCli} group by Id order by dataVenda desc," + ordem + " desc", this.venda, 1);
            if (MySql.Error || produtos.Columns.Count == 0)
            {
                return null;
            }

            // A single Kg flag from the customer row replaces every unit in the report with KG.
            bool kg = Convert.ToBoolean(row["Kg"]);
            bool mostrarPedido = ConfigGerais.ConfigGeral.Config_Impressao.MostrarNumPedProdDetalhado;
            bool mostrarTotalDia = ConfigGerais.ConfigGeral.Config_Impressao.MostrarTotalDia;

            DocumentoImpressao doc = this.NovoDocumento(row, titulo);
            Periodo(doc, row);
            doc.Titulo = "PRODUTOS DETALHADOS";
            doc.NomeArquivo = "ProdDetalhado_" + titulo;

            doc.Colunas = new List<ColunaDoc>();
            // When the optional PEDIDO column is enabled it comes first. Each line must then add
            // the order code first so the cells stay aligned with the columns.
            if (mostrarPedido)
            {
                doc.Colunas.Add(new ColunaDoc("PEDIDO", AlinhaDoc.Direita));
            }

            doc.Colunas.AddRange(ColunasProdutos(comPreco: true));

            // quantidade de dias distintos no relatório
            int qtdDias = produtos.AsEnumerable().Select(p => Convert.ToDateTime(p["Data"]).Date).Distinct().Count();

            // os produtos já vêm ordenados por dia descendente: vira a cada troca de data, de baixo pra cima
            DateTime? diaAtual = null;
            // Running total of the SubTotals of the day currently being printed. It is reset at
            // each new date.
            decimal subDia = 0m;
            // Reading backwards turns the descending date order into ascending order, so days
            // print oldest first.
            for (int i = produtos.Rows.Count - 1; i >= 0; i--)
            {
                DataRow pro = produtos.Rows[i];
                DateTime dia = Convert.ToDateTime(pro["Data"]).Date;

                // A change of date starts a new group. The first row always triggers this because
                // diaAtual starts as null.
                if (diaAtual != dia)
                {
                    // fechou o dia anterior antes de passar pro próximo
                    if (diaAtual.HasValue && mostrarTotalDia && qtdDias > 1)
                    {
                        // Closes the previous day with its subtotal, but only when the setting is
                        // on and the report spans more than one day.
                        doc.Linhas.Add(new LinhaDoc
                        {
                            Tipo = TipoLinhaDoc.Subtotal,
                            Texto = "Total do dia",
                            Valor = EstiloDoc.Numero(subDia)
                        });
                    }

                    // Prints the group header with the date and the weekday before that day's
                    // items.
                    doc.Linhas.Add(new LinhaDoc { Tipo = TipoLinhaDoc.Grupo, Texto = DataGrupo(dia) });
                    diaAtual = dia;
                    subDia = 0m;
                }

                decimal subtotal = Dec(pro, "SubTotal");
                subDia += subtotal;

                List<string> valores = new();
                if (mostrarPedido)
                {
                    valores.Add(Txt(pro, "Codigo"));
                }

                valores.Add(EstiloDoc.Qtd(Dec(pro, "Quant")));
                valores.Add(kg ? "KG" : Txt(pro, "Unidade"));
                valores.Add(Txt(pro, "Descricao"));
                valores.Add(EstiloDoc.Numero(Dec(pro, "Preco")));
                valores.Add(EstiloDoc.Numero(subtotal));
                doc.Linhas.Add(new LinhaDoc { Valores = valores.ToArray() });
            }

            // The loop only closes a day when the date changes, so the last day is closed here.
            // For example, day 1 items 10 and 5 and day 2 item 8 give: header 1, two lines, Total
            // do dia 15, header 2, one line, Total do dia 8.
            if (diaAtual.HasValue && mostrarTotalDia && qtdDias > 1)
            {
                doc.Linhas.Add(new LinhaDoc
                {
                    Tipo = TipoLinhaDoc.Subtotal,
                    Texto = "Total do dia",
                    Valor = EstiloDoc.Numero(subDia)
                });
            }

            // Totals and the paid mark come from the summed customer row, or from the shown items
            // when a product filter is active.
            this.Valores(doc, row, produtos, "vlPago");
            doc.Resumo.Add(("ITENS", produtos.Rows.Count.ToString()));
            // DIAS appears only when the items fall on more than one distinct date.
            if (qtdDias > 1)
            {
                doc.Resumo.Add(("DIAS", qtdDias.ToString()));
            }

            // Adds every non-empty observation from this customer's selected orders, each dated by
            // its order.
            this.CarregarObsCliente(doc, idCli);
            return doc;
        }

        // ---------------------------------------------------------------
        // TOTAL POR PRODUTO - cada produto somado sobre o período
        // ---------------------------------------------------------------

        private DocumentoImpressao TotalProd(DataRow row)
        {
            int idCli = Convert.ToInt32(row["IdCli"]);
            string titulo = idCli + " " + Txt(row, "Ape");

            // Items are grouped by product and price, so the same product sold at two prices
            // becomes two lines. SubTotal is the summed quantity times that price.
            string filtroProd = this.listIdProd.Length > 0 ? $" and IdProd in({this.listIdProd})" : "";
            // Note que aqui esta sendo somando as quantidades e no relatorio Produto Detlhado nao esta
            DataTable produtos = MySql.ReadMySql(
                "select sum(round(Quant,1)) as 'Quant',Descricao,vendasItens.Preco as 'Preco',Unidade,round(sum(Quant) * vendasItens.Preco,2) as 'SubTotal' " +
                "from vendasItens join produtos on vendasItens.IdProd = produtos.codigo join vendasped on vendasitens.codigo = vendasped.codigo " +
                $"where vendasPed.codigo in({this.listPedidos}) {filtroProd} and IdCliente = {idCli} group by IdProd,vendasItens.Preco order by Descricao desc", this.venda, 1);
            if (MySql.Error || produtos.Columns.Count == 0)
            {
                return null;
            }

            DocumentoImpressao doc = this.NovoDocumento(row, titulo);
            Periodo(doc, row);
            doc.Titulo = "TOTAL POR PRODUTO";
            doc.NomeArquivo = "TotalProd_" + titulo;
            doc.Colunas = ColunasProdutos(comPreco: true);

            // The query sorts descriptions descending, so the reversed loop prints them in
            // ascending order.
            for (int i = produtos.Rows.Count - 1; i >= 0; i--)
            {
                DataRow pro = produtos.Rows[i];
                // No KG substitution happens here. The unit always comes from the product.
                doc.Linhas.Add(new LinhaDoc
                {
                    Valores = new[]
                    {
                        EstiloDoc.Qtd(Dec(pro, "Quant")),
                        Txt(pro, "Unidade"), Txt(pro, "Descricao"),
                        EstiloDoc.Numero(Dec(pro, "Preco")), EstiloDoc.Numero(Dec(pro, "SubTotal")),
                    }
                });
            }

            this.Valores(doc, row, produtos, "VlPago");
            // PRODUTOS counts the product and price lines, not the orders or the units.
            doc.Resumo.Add(("PRODUTOS", produtos.Rows.Count.ToString()));

            this.CarregarObsCliente(doc, idCli);
            return doc;
        }

        // ---------------------------------------------------------------
        // INFORMAÇÕES TOTAIS - resumo de pedidos do cliente no período
        // ---------------------------------------------------------------

        private DocumentoImpressao TotalPedidos(DataRow row)
        {
            int idCli = Convert.ToInt32(row["IdCli"]);
            string titulo = idCli + " " + Txt(row, "Ape");

            // For sales, the NF-e tables are left-joined, so orders without an NF-e still appear
            // with an empty CodNfe. For purchases, a constant empty CodNfe keeps the same column
            // layout.
            DataTable pedidos = MySql.ReadMySql(this.venda
                ? "select vendasPed.Codigo 'Cod',DataVenda as 'Data',vendasped.VlNota 'VlNota',VlDesc,(vendasped.VlNota-VlDesc)'VlLiquido',coalesce(nfecodvendas.nNfe, '') 'CodNfe' from vendasPed " +
                    "LEFT JOIN nfeCodVendas ON vendasPed.codigo = nfeCodVendas.CodVenda " +
                    "LEFT JOIN nferelatorios ON nfeCodVendas.IdNfe = nferelatorios.Id and Status != 101" +
                    $" where vendasped.codigo in({this.listPedidos}) and vendasped.IdCliente = {idCli} order by Data desc"

                : "select vendasPed.Codigo 'Cod',DataVenda as 'Data',VlNota,VlDesc,(VlNota-VlDesc)'VlLiquido','' as CodNfe from vendasPed" +
                    $" where vendasped.codigo in({this.listPedidos}) and IdCliente = {idCli} order by Data desc", this.venda, 1);
            if (MySql.Error || pedidos.Columns.Count == 0)
            {
                return null;
            }

            DocumentoImpressao doc = this.NovoDocumento(row, titulo);
            Periodo(doc, row);
            doc.Titulo = "RESUMO DE PEDIDOS";
            doc.NomeArquivo = "TotalPedidos_" + titulo;
            // The NF-e column is marked as hideable, as the description column is in the product
            // reports.
            doc.Colunas = new List<ColunaDoc>
            {
                new("DATA",  AlinhaDoc.Centro),
                new("PEDIDO", AlinhaDoc.Centro),
                new("NF-e", AlinhaDoc.Centro, ocultavel: true),
                new("VALOR",  AlinhaDoc.Direita),
            };

            // The query is sorted by date descending, so the reversed loop lists orders oldest
            // first.
            for (int i = pedidos.Rows.Count - 1; i >= 0; i--)
            {
                DataRow ped = pedidos.Rows[i];
                DateTime data = Convert.ToDateTime(ped["Data"]);
                // The first cell is the short date followed by the abbreviated weekday,
                // uppercased, with any trailing period removed.
                doc.Linhas.Add(new LinhaDoc
                {
                    Valores = new[]
                    {
                        data.ToString("dd/MM/yy", Br) + "  " + data.ToString("ddd", Br).TrimEnd('.').ToUpper(),
                        Txt(ped, "Cod"),
                        Txt(ped, "CodNfe"),
                        EstiloDoc.Numero(Dec(ped, "VlLiquido")),
                    }
                });
            }

            // Totals use the customer row with zero paid. So there is either the discount block or
            // a single TOTAL. The partial-payment block is never reached, and the paid mark is
            // left unset.
            doc.Totais = MontarTotais(Dec(row, "VlNota"), Dec(row, "VlDesc"), Dec(row, "vlLiquido"), 0m);
            doc.Resumo.Add(("PEDIDOS", pedidos.Rows.Count.ToString()));

            this.CarregarObsCliente(doc, idCli);
            return doc;
        }

        // ---------------------------------------------------------------
        // Pedaços comuns a mais de um relatório
        // ---------------------------------------------------------------

        private DocumentoImpressao NovoDocumento(DataRow row, string apelido)
        {
            // The recipient label follows venda. Destinatario and Apelido both receive the
            // code-plus-name title. Email and Cel become empty when the row lacks them.
            return new DocumentoImpressao
            {
                RotuloDestinatario = this.Destinatario,
                Destinatario = apelido,
                Apelido = apelido,
                Endereco = MontarEndereco(row),
                Email = Txt(row, "Email"),
                Cel = Txt(row, "Cel")
            };
        }

        private static void Periodo(DocumentoImpressao doc, DataRow row)
        {
            // Needs DataMin and DataMax, which only the per-customer Clientes queries provide.
            DateTime min = Convert.ToDateTime(row["DataMin"]);
            DateTime max = Convert.ToDateTime(row["DataMax"]);
            // When every order falls on one day, the long date is shown under DATA. Otherwise a
            // dd/MM/yyyy range is shown under PERÍODO.
            if (min.Date == max.Date)
            {
                doc.RotuloData = "DATA";
                doc.Data = DataLonga(min);
            }
            else
            {
                doc.RotuloData = "PERÍODO";
                doc.Data = min.ToString("dd/MM/yyyy", Br) + "  a  " + max.ToString("dd/MM/yyyy", Br);
            }

            // TextoWhats always holds the full range, even when both dates are the same day.
            doc.TextoWhats = "Periodo: " + min.ToString("dd MMMM yyyy", Br) + " Até " + max.ToString("dd MMMM yyyy", Br);
        }

        /// <summary>
        /// VlNota / VlDesc / VlLiquido / VlPago do resumo + a marca PAGO.
        /// </summary>
        /// <param name="colunaPago">"vlPago" ou "VlPago", conforme o relatorio</param>
        private void Valores(DocumentoImpressao doc, DataRow row, DataTable produtos, string colunaPago)
        {
            // Applies the same rules as Pedido's priced totals, but for the per-customer summed
            // row.
            decimal vlNota = Dec(row, "VlNota");
            decimal vlLiquido = Dec(row, "vlLiquido");
            // Only the paid column name is passed in, because the two callers use different
            // capitalization for it.
            decimal vlPago = Dec(row, colunaPago);
            decimal vlDesconto = Dec(row, "VlDesc");

            // Por PRODUTO o desconto/pagamento do pedido inteiro nao se aplica, por isso soma so os itens exibidos
            bool porProduto = this.listIdProd.Length > 0;
            if (porProduto)
            {
                // With a product filter, the note is the sum of the shown items, and discount and
                // net are zeroed so they do not apply to a partial list.
                vlNota = produtos.AsEnumerable().Sum(p => Dec(p, "SubTotal"));
                vlDesconto = 0m;
                vlLiquido = 0m;
            }

            doc.Totais = MontarTotais(vlNota, vlDesconto, vlLiquido, vlPago);
            // The paid mark is never shown for a product-filtered report.
            doc.Pago = !porProduto && Pago(vlNota, vlDesconto, vlLiquido, vlPago);
        }

        /// <summary>
        /// Pago = recebeu pelo menos o que é devido. Bruto-desconto quando houve desconto, bruto quando não.
        /// </summary>
        private static bool Pago(decimal vlNota, decimal vlDesconto, decimal vlLiquido, decimal vlPago)
        {
            // For example, a note of 100 with a discount of 10 gives net 90, and paying 90 counts
            // as paid. Without a discount, paying 50 of 100 does not.
            decimal devido = vlDesconto > 0 ? vlLiquido : vlNota;
            // Zero or negative amounts never count as paid, so an empty note is not marked PAGO.
            return vlPago > 0 && devido > 0 && vlPago >= devido;
        }

        /// <summary>
        /// Com desconto: total bruto, desconto e "TOTAL A PAGAR" em destaque.
        /// Com pagamento parcial: total bruto, total pago e "RESTANTE" em destaque.
        /// Senão, só o "TOTAL".
        /// </summary>
        private static List<TotalDoc> MontarTotais(decimal vlNota, decimal vlDesconto, decimal vlLiquido, decimal vlPago)
        {
            if (vlDesconto > 0)
            {
                // For example, a discount of 20 on 200 shows " (10%)". The percentage is skipped
                // when the note is 0, which avoids dividing by zero.
                string percDesc = ConfigGerais.ConfigGeral.Config_Impressao.MostrarPorcDesconto && vlNota != 0
                    ? " (" + (Math.Round(vlDesconto / vlNota * 100, 2)).ToString("0.##", Br) + "%)"
                    : "";

                return new List<TotalDoc>
                {
                    new("Total bruto", EstiloDoc.Moeda(vlNota)),
                    new("Desconto" + percDesc, "- " + EstiloDoc.Moeda(vlDesconto)),
                    new("TOTAL A PAGAR", EstiloDoc.Moeda(vlLiquido), Destaque: true),
                };
            }
            // This is reachable only without a discount, when net is still above the amount paid.
            // For example, a note of 150 with 50 paid shows RESTANTE 100. A net of zero, as in
            // product-filtered totals, skips this block.
            if (vlPago > 0 && vlLiquido > vlPago)
            {
                return new List<TotalDoc>
{
                    new("Total bruto", EstiloDoc.Moeda(vlNota)),
                    new("Total pago", EstiloDoc.Moeda(vlPago)),
                    new("RESTANTE", EstiloDoc.Moeda(vlNota - vlPago), Destaque: true),
};
            }
            // This fallback covers no discount and either no payment or a full payment.
            return new List<TotalDoc>
            {
                new("TOTAL", EstiloDoc.Moeda(vlNota), Destaque: true)
            };
        }

        /// <summary>
        /// Quant/Unidade/Descricao fixos.
        /// Com preco, adiciona PRECO e TOTAL.
        /// </summary>
        private static List<ColunaDoc> ColunasProdutos(bool comPreco)
        {
            // The description column is the one marked as hideable.
            List<ColunaDoc> colunas = new()
            {
                new("QUANT", AlinhaDoc.Direita),
                new("UN", AlinhaDoc.Centro),
                new("DESCRIÇÃO", AlinhaDoc.Esquerda, ocultavel: true),
            };

            if (comPreco)
            {
                colunas.Add(new("PREÇO", AlinhaDoc.Direita));
                colunas.Add(new("TOTAL", AlinhaDoc.Direita));
            }
            return colunas;
        }

        /// <summary>
        /// Data por extenso, com a primeira letra maiúscula.
        /// </summary>
        private static string DataLonga(DateTime d)
        {
            string extenso = d.ToString("dddd, dd 'de' MMMM 'de' yyyy", Br);
            // Capitalizes only the first character. An empty string is returned unchanged rather
            // than indexed.
            return extenso.Length == 0 ? extenso : char.ToUpper(extenso[0]) + extenso[1..];
        }

        /// <summary>
        /// Cabeçalho de grupo por dia — data e dia da semana em caixa alta.
        /// </summary>
        private static string DataGrupo(DateTime d)
        {
            // Removes the "-feira" suffix from the weekday name and uppercases it. It is then
            // joined to the date with a bullet separator.
            string semana = d.ToString("dddd", Br).Replace("-feira", "").ToUpper();
            return d.ToString("dd/MM/yyyy", Br) + "  •  " + semana;
        }

        /// <summary>
        /// Returns "" for a missing column, DBNull or null. Otherwise it returns the trimmed text,
        /// so callers can test Length safely.
        /// </summary>
        private static string Txt(DataRow row, string coluna) =>
            row.Table.Columns.Contains(coluna) ? (row[coluna] is DBNull ? "" : row[coluna].ToString()?.Trim() ?? "") : "";

        /// <summary>
        /// Returns 0 for a missing column or DBNull. Any other value goes through
        /// Convert.ToDecimal.
        /// </summary>
        private static decimal Dec(DataRow row, string coluna) =>
            row.Table.Columns.Contains(coluna) && row[coluna] is not DBNull ? Convert.ToDecimal(row[coluna]) : 0m;

        /// <summary>
        /// Carrega as observações do pedido e coloca na impressão.
        /// </summary>
        /// <param name="doc">Onde carregar as informações</param>
        /// <param name="codVenda">Venda ou Compra, todos funcionam assim</param>
        private void CarregarObs(DocumentoImpressao doc, int codVenda)
        {
            // Loads the non-empty observations of this one order, filtered by the sale or purchase
            // flag.
            DataTable obs = MySql.ReadMySql(
                $"select coalesce(Descricao,'') d from obs where Codigo = {codVenda} and Venda = {(this.venda ? 1 : 0)}" +
                " and coalesce(Descricao,'') <> '' order by Codigo", true, 0);
            // On a query error the document keeps an empty observation list and is still returned.
            if (MySql.Error)
            {
                return;
            }

            foreach (DataRow o in obs.Rows)
            {
                doc.Obs.Add(new ObsDoc { Texto = Txt(o, "d") });
            }
        }

        /// <summary>
        /// Observações vêm ligadas ao cliente, datadas pelo pedido - cada uma preservada sem juntar nada.
        /// </summary>
        private void CarregarObsCliente(DocumentoImpressao doc, int idCliente)
        {
            // Purchases read their dates and supplier from the purchase order table instead of the
            // sales one.
            string tabela = this.venda ? "vendasped" : "comprasped";
            string dataPed = this.venda ? "DataVenda" : "DataCompra";
            string cliente = this.venda ? "IdCliente" : "IdForn";
            // Loads the non-empty observations of the selected orders that belong to this customer
            // or supplier, sorted by order date and then by code.
            DataTable obs = MySql.ReadMySql(
                "select coalesce(o.Descricao,'') d, p." + dataPed + " dt from obs o join " + tabela + " p on o.Codigo = p.Codigo" +
                $" where o.Venda = {(this.venda ? 1 : 0)} and coalesce(o.Descricao,'') <> ''" +
                " and p.Codigo in(" + this.listPedidos + ") and p." + cliente + $" = {idCliente}" +
                " order by p." + dataPed + ", o.Codigo", true, 0);
            // A query error leaves the observations empty without failing the document.
            if (MySql.Error)
            {
                return;
            }

            foreach (DataRow o in obs.Rows)
            {
                // Each observation is kept as its own entry, labelled with its order's date in
                // dd/MM/yy.
                doc.Obs.Add(new ObsDoc
                {
                    Data = Convert.ToDateTime(o["dt"]).ToString("dd/MM/yy", Br),
                    Texto = Txt(o, "d")
                });
            }
        }

        private static string MontarEndereco(DataRow row)
        {
            string cidade = Txt(row, "Cidade");
            string estado = Txt(row, "Estado");

            List<string> partes = new();
            // A number that parses as zero, such as "0" or "0.00", is treated as absent.
            bool numTemValor = Txt(row, "Numero").Length > 0;
            if (numTemValor && decimal.TryParse(Txt(row, "Numero"), out decimal num) && num == 0)
            {
                numTemValor = false;
            }

            if (Txt(row, "Ender").Length > 0)
            {
                // The number is only shown attached to a street. A number without a street is
                // dropped.
                partes.Add(Txt(row, "Ender") + (numTemValor ? ", " + Txt(row, "Numero") : ""));
            }

            if (Txt(row, "Bairro").Length > 0)
            {
                partes.Add(Txt(row, "Bairro"));
            }

            if (cidade.Length > 0)
            {
                // The state is appended only when a city exists.
                partes.Add(cidade + (estado.Length > 0 ? " - " + estado : ""));
            }

            // Joins the present parts. For example, street "E", number "0", district "B", city "C"
            // and state "UF" give "E - B - C - UF".
            return string.Join(" - ", partes);
        }
    }
}
