/*
 * Prints sales documents one page at a time through PrintDocument page handlers that share
 * DataTables and counters with the rest of the form. On the first page of a job, TbClientes is
 * loaded from QueryCliente, and its last row becomes the order or customer being printed.
 * TbProdutos is then loaded with that row's items, and each page prints as many items as fit,
 * removing them from the table. When both tables are drained for that row, the row is removed and
 * HasMorePages asks for another page if rows remain. ImprimirProdDetalhados builds the
 * per-customer query and starts the job; a non-empty ListIdProd narrows the items and replaces the
 * totals with VlTotal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using static BrinoNor.Conf.ConfigGerais;

namespace BrinoNor.Impressao
{
    public partial class Imprimir : Form
    {

        //Mantém somente os códigos numéricos da lista
        private static string FiltrarIds(string lista)
        {
            // A null list gives an empty string, and an empty list is returned as it is.
            if (string.IsNullOrEmpty(lista)) return lista ?? "";
            // Splits on commas, trims each piece and keeps only pieces that parse as a long, so "
            // 12, a ,7" becomes "12,7" before it is placed inside an SQL in(...) list.
            return string.Join(",", lista.Split(',').Select(s => s.Trim()).Where(s => long.TryParse(s, out _)));
        }

        #region Pedido Normal
        /// <summary>
        /// Runs once per printed page: it prints one order at a time from TbClientes, spreads the
        /// order's items over as many pages as needed, and can end on a page holding only the
        /// totals; the tables drained here let the next job reload them.
        /// </summary>
        private void PrintPedidosNormal_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (e.Graphics == null)
                return;

            // An empty TbClientes means a new job, so the order rows are loaded and the page
            // counters restart at 1.
            if (TbClientes.Rows.Count == 0)
            {
                TbClientes = MySql.ReadMySql(QueryCliente, Venda);
                ImpressaoAtual = 1;
                QntImpressao = TbClientes.Rows.Count;
            }

            DataRowCollection rowsTbCli = TbClientes.Rows;
            // The current order is always the last row, and it is removed only when its totals are
            // printed, so orders come out from the end of the table backwards.
            DataRow row1 = rowsTbCli[rowsTbCli.Count - 1];

            if (!ImpressaoRapida)
            {
                // Invoke moves the label update onto the thread that owns the control.
                LbImprimindo.Invoke(new MethodInvoker(delegate
                {
                    LbImprimindo.Text = $"IMPRIMINDO {ImpressaoAtual} DE {QntImpressao}";
                }));

            }

            string qntProds = "";
            string unid = "";
            string descricao = "";
            string preco = "";
            string subTotal = "";

            string strWhereIdProd = "";
            // The filtered id list keeps only numeric codes, so the text added to the query holds
            // digits and commas only.
            if (ListIdProd.Length > 0) strWhereIdProd = " and IdProd in(" + FiltrarIds(ListIdProd) + ")";

            // Supplies the page Width and Height used for every position and the space check
            // below.
            ConfigImpr conf = new ConfigImpr(TipoPapelDefinido, false);

            int id_pedido = (int)row1["Cod"];
            string Cliente = ((int)row1["IdCli"]).ToString() + " " + (string)row1["Ape"];
            string Ender = (string)row1["Ender"];
            string Bairro = (string)row1["Bairro"];
            string Cidade = (string)row1["Cidade"];
            string Estado = (string)row1["Estado"];
            string Obs = (string)row1["Obs"];
            string Numero = Venda ? (string)row1["Numero"] : "";
            decimal vlNota = (decimal)row1["VlNota"];
            decimal vlLarga = (decimal)row1["VlLiquido"];
            decimal vlPago = (decimal)row1["VlPago"];
            decimal vlDesc = (decimal)row1["VlDesc"];
            bool UnidadeKg = (bool)row1["Kg"];
            DateTime dtVenda = (DateTime)row1["Data"];

            // On thermal paper the "id name" text is cut to 35 characters so it fits on one line.
            if (ImpressaoTermica && Cliente.Length > 35) Cliente = Cliente.Substring(0, 35);

            // Items are loaded only when the current order has none left and this is not a
            // totals-only page; without the ImprimirTotal check, a page kept for the totals would
            // reload and print the whole order again.
            if (TbProdutos.Rows.Count == 0 && !ImprimirTotal)
            {
                if (!ImpressaoRapida && !Cancelar)
                {
                    LbImprimindo.Invoke(new MethodInvoker(delegate
                    {
                        LbImprimindo.Text = $"IMPRIMINDO {ImpressaoAtual} DE " + QntImpressao.ToString();
                    }));

                    //Atualizar Barra de Progresso
                    progressBar1.Invoke(new MethodInvoker(delegate
                    {
                        // The bar shows how far the job is through its orders: order 2 of 4 sets
                        // it to 50.
                        progressBar1.Value = (int)(((float)ImpressaoAtual / (float)QntImpressao) * 100f);
                    }));
                }

                var ProdOrdemAlfabetica = ConfigGeral.Config_CompraVenda.ProdOrdemAlfabetica;
                // Sorted descending, because the loop below reads from the last row, so items
                // print in ascending description or insertion order.
                string ordemImpr = ProdOrdemAlfabetica ? "Descricao" : "vendasItens.Id";
                // Grouping by Id gives one row per sold item, with SubTotal as Quant × Preco
                // rounded to 2 places.
                string qProd = "select " +
                    "round(Quant,1) as 'Quant'," +
                    "Unidade," +
                    "Descricao," +
                    "vendasItens.Preco as 'Preco'," +
                    "round(sum(Quant*vendasItens.Preco),2) as 'SubTotal'" +
                    $",Id from vendasItens join produtos on vendasItens.IdProd = produtos.codigo" +
                    $" where vendasItens.codigo = {id_pedido} {strWhereIdProd}" +
                    $" group by Id order by {ordemImpr} desc";

                TbProdutos = MySql.ReadMySql(qProd, Venda);
                // Returning without setting HasMorePages ends the print job after this page.
                if (MySql.Error) return;
                if (ListIdProd.Length > 0)
                {
                    // With a product filter, VlTotal holds the sum of the filtered items and stays
                    // set for every page of this order, because it is computed only when the items
                    // are loaded.
                    VlTotal = TbProdutos.AsEnumerable().Sum(row => row.Field<decimal>("SubTotal"));
                }
            }


            // The header helper returns the Y just below what it drew, and the client box starts
            // there.
            int Y = ImprimirCabeçarioImprNormal(e, conf);

            //-----------------------
            //Dados do Cliente------------
            //-----------------------
            DadosImpressao dadosImpr = ConfigImpr.ImprNormal;

            SolidBrush brush = new SolidBrush(Color.Black);
            StringFormat stringFormat = new();
            stringFormat.Alignment = StringAlignment.Far;

            // The box is drawn 5 units above the first text line so the text sits inside it.
            int inicioRec = Y - 5;
            Font nFont = new Font("Arial", dadosImpr.FontCliente, FontStyle.Bold);
            e.Graphics.DrawString("Nome: " + Cliente, nFont, brush, new Point(10, Y));
            // alturaEnder starts as the name line height and grows with the address, so it ends up
            // as the full height of the client box.
            int alturaEnder = (int)e.Graphics.MeasureString(Cliente, nFont).Height;
            Y += alturaEnder;

            // "Ender: " is 7 characters long, so the length checks against 7 below tell whether
            // anything has been added to it yet.
            string ender = "Ender: ";
            if (Ender.Length > 0) ender += Ender;
            if (Bairro.Length > 0 && ender.Length == 7) ender += Bairro;
            else if (Bairro.Length > 0 && ender.Length > 7) ender = ender + " - " + Bairro;
            // The house number is added only after a street or district, and it is not added when
            // only the city is known.
            if (ender.Length > 7) ender = ender + " - " + Numero;

            // With no street or district, the line becomes just the city; otherwise the city goes
            // on a new line, e.g. "Ender: Rua A - Centro - 10\nCidade: X - Y".
            if (Cidade.Length > 0 && ender.Length == 7) ender = "Cidade: " + Cidade + " - " + Estado;
            else if (Cidade.Length > 0 && ender.Length > 7) ender = ender + "\nCidade: " + Cidade + " - " + Estado;

            nFont = new Font("Arial", dadosImpr.FontCabeçario, FontStyle.Bold);
            if (ender.Length > 7)
            {
                e.Graphics.DrawString(ender, nFont, brush, new Point(10, Y));
                alturaEnder += ((int)e.Graphics.MeasureString(ender, nFont).Height);
            }

            //-----------------------
            //Data da Compra------------
            //-----------------------
            const int alturaRecData = 35;
            // The box is kept at least 35 tall so the two-line date and order text at the right
            // fits in it.
            if (alturaEnder < alturaRecData) alturaEnder = alturaRecData;
            Y += alturaEnder;
            // The order code is padded to six digits, e.g. 123 prints as 000123.
            string Venda2 = "Data: " + dtVenda.ToShortDateString() + "\nVenda: " + id_pedido.ToString().PadLeft(6, '0');
            // The date text sits in its own 115-wide box at the right edge, which lines up with
            // the second rectangle.
            e.Graphics.DrawString(Venda2, nFont, brush, new Point(conf.Width - 108, inicioRec + 3));
            e.Graphics.DrawRectangle(new Pen(brush), 5, inicioRec, (conf.Width - 120), alturaEnder + 5);
            e.Graphics.DrawRectangle(new Pen(brush), conf.Width - 110, inicioRec, 115, alturaEnder + 5);
            //-----------------------
            //Cabeçario da Tabela Compra------------
            //-----------------------
            const int alturaPedido = 30;
            // The table header starts 12 units above the current Y, so the table box meets the
            // client box.
            Y -= 12;
            inicioRec = Y;
            // alturaMax is the room left for the item table, keeping 40 units free at the bottom
            // of the page.
            int alturaMax = conf.Height - Y - 40;//Altura Máx.
            Y += 3;

            int Width = conf.Width;
            // Columns are placed at fixed fractions of the width; numeric columns use the Far
            // format, so their x is the right edge of the text.
            e.Graphics.DrawString("Quant", nFont, brush, new Point((int)(Width * 0.17), Y), stringFormat);
            e.Graphics.DrawString("UN", nFont, brush, new Point((int)(0.19 * Width), Y));
            e.Graphics.DrawString("Descrição", nFont, brush, new Point((int)(0.25 * Width), Y));
            e.Graphics.DrawString("Preço", nFont, brush, new Point((int)(Width * 0.82), Y), stringFormat);
            e.Graphics.DrawString("Total", nFont, brush, new Point((int)(Width * 0.97), Y), stringFormat);

            //-----------------------
            //Tabela Compra------------
            //-----------------------
            nFont = new Font("Arial", dadosImpr.FontCabeçario, FontStyle.Bold);
            // The height of two measured lines is halved, so the result is one line's height
            // including line spacing.
            float altPlanZTeste = e.Graphics.MeasureString("0A,\n0A,", nFont).Height / 2f;
            // The number of item lines that fit, e.g. alturaMax 600 and a line height of 15 gives
            // 40 items per page.
            int RegTesteImpr = (int)(Math.Floor((double)(alturaMax / altPlanZTeste)));

            int quantReg = 0;
            // Reading from the last row and removing each printed row means the next page
            // continues where this one stopped.
            for (int i = TbProdutos.Rows.Count - 1; i >= 0; i--)
            {
                DataRow row = TbProdutos.Rows[i];
                // Drops a zero decimal, so a quantity printed as "3,0" becomes "3".
                qntProds += ((decimal)row["Quant"]).ToString().Replace(",0", "") + "\n";
                // Customers flagged Kg show KG for every item, whatever unit the product has.
                unid += UnidadeKg ? "KG\n" : (string)TbProdutos.Rows[i]["Unidade"] + "\n";
                descricao += (string)row["Descricao"] + "\n";
                // PadLeft keeps short values aligned inside the right-aligned columns.
                preco += ((decimal)row["Preco"]).ToString().PadLeft(6) + "\n";
                subTotal += ((decimal)row["SubTotal"]).ToString().PadLeft(9) + "\n";

                quantReg++;
                TbProdutos.Rows.Remove(row);
                // Stops at the page capacity; any rows left make the page end below with
                // HasMorePages.
                if (quantReg >= RegTesteImpr) break;
            }

            Y += 15;

            e.Graphics.DrawString(qntProds, nFont, brush, new Point((int)(Width * 0.17), Y), stringFormat);
            e.Graphics.DrawString(unid, nFont, brush, new Point((int)(0.19 * Width), Y));
            e.Graphics.DrawString(descricao, nFont, brush, new Point((int)(0.25 * Width), Y));
            e.Graphics.DrawString(preco, nFont, brush, new Point((int)(Width * 0.82), Y), stringFormat);
            e.Graphics.DrawString(subTotal, nFont, brush, new Point((int)(Width * 0.97), Y), stringFormat);

            // The 20 extra units leave a gap between the last item and the totals area.
            int alturaProds = (int)e.Graphics.MeasureString(qntProds, nFont).Height + 20;
            Y += alturaProds;

            // With a product filter, the document shows only the sum of the filtered items, with
            // no discount and no liquid value, so only the plain total line is printed.
            if (ListIdProd.Length > 0)//Impressão com itens pesquisados
            {
                vlNota = VlTotal;
                vlDesc = 0;
                vlLarga = 0;
            }

            //Caso for com Desconto
            string Total = "Total R$: " + vlNota.ToString();
            string strDesconto = "";
            // The totals band is one line high (24.47) or two lines high (50.61) when gross and
            // discount or paid values are also shown.
            float alturaTotal = 24.47f;
            // Discount case, e.g. VlNota 100, VlDesc 10, VlLiquido 90 prints gross 100, discount
            // 10 and "Total a Pagar R$: 90".
            if (vlDesc > 0)
            {
                strDesconto = $"Total Bruto R$: {vlNota}\n" +
                $"Desconto R$: {vlDesc}";

                Total = $"Total a Pagar R$: {vlLarga}";
                alturaTotal = 50.61f;
            }
            else if (vlPago > 0 && vlLarga > vlPago)//Caso for parcelado
            {
                // Partial payment case, e.g. VlNota 100, VlPago 40, VlLiquido 100 prints gross
                // 100, paid 40 and "Total Restante R$: 60".
                strDesconto = $"Total Bruto R$: {vlNota}\n" +
                $"Total Pago R$: {vlPago}";

                Total = $"Total Restante R$: {vlNota - vlPago}";
                alturaTotal = 50.61f;
            }

            float alturaRecProds;
            // Without the fixed-height setting, the box fits the items (at least 30 tall) plus the
            // totals band; with it, the box always fills alturaMax.
            if (!ConfigImpr.TpImpr_Ter_A4_A5.AlturaFixaProdutos) alturaRecProds = Math.Max(alturaProds, alturaPedido) + alturaTotal;
            else alturaRecProds = alturaMax;

            //---------------------
            //Caso Cancelar Impressão------
            //--------------------
            if (Cancelar)
            {
                // Cancel is checked after drawing; setting e.Cancel stops the whole print job.
                e.Cancel = true;
                return;
            }

            //---------------------
            //Caso Restem Produtos para Imprimir------
            //--------------------
            if (TbProdutos.Rows.Count > 0)
            {
                // Items remain, so this page gets only the table box; row1 stays, and the same
                // order continues on the next page with its header repeated.
                e.Graphics.DrawRectangle(new Pen(brush), 5, inicioRec, Width, alturaRecProds);
                e.HasMorePages = true;
                return;
            }
            //--------------------
            //Caso o espaço restante não caber a quantidade de produtos----
            //--------------------
            else if (quantReg > 0 && (altPlanZTeste * quantReg) + alturaTotal >= alturaMax)
            {
                // Checks whether the totals fit below the printed items, e.g. 38 items × 15 +
                // 50.61 = 620.61 ≥ 600, so the totals move to a new page.
                e.Graphics.DrawRectangle(new Pen(brush), 5, inicioRec, Width, alturaRecProds);
                // The next page finds TbProdutos empty but skips reloading because of this flag,
                // prints the header with an empty table, and then reaches the totals.
                ImprimirTotal = true;
                e.HasMorePages = true;
                return;
            }

            //---------------------
            //Caso contrário imprimir e apagar linha atual------
            //--------------------
            ImprimirTotal = false;
            // The item box stops where the totals band begins, so the totals box sits directly
            // under it.
            e.Graphics.DrawRectangle(new Pen(brush), 5, inicioRec, Width, alturaRecProds - alturaTotal);

            // From here, alturaRecProds is the Y coordinate of the top of the totals band, not a
            // height.
            alturaRecProds = inicioRec + alturaRecProds - alturaTotal;

            // The totals box is 225 wide at the right edge; the Caixas box takes the left side of
            // the same band.
            e.Graphics.DrawRectangle(new Pen(brush), Width - 220, alturaRecProds, 225, alturaTotal);
            nFont = new Font("Arial", dadosImpr.FontCabeçario + 1, FontStyle.Bold);

            //Desenhar "Caixas e Quantidade--------
            e.Graphics.DrawRectangle(new Pen(brush), 5, alturaRecProds, 120, 25);
            // Cxs is read from the order row and cast to long; the box count is printed on the
            // last page of the order only.
            e.Graphics.DrawString($"Caixas {(long)row1["Cxs"]}", nFont, brush, new Point(10, (int)alturaRecProds + 5));

            // Uses the same conditions that chose the two-line total text above, so the layout
            // matches strDesconto and alturaTotal.
            if (vlDesc > 0 || (vlPago > 0 && vlLarga > vlPago))
            {
                nFont = new Font("Arial", dadosImpr.FontCabeçario, FontStyle.Bold);
                e.Graphics.DrawString(strDesconto, nFont, brush, new Point((int)(0.97 * Width), (int)alturaRecProds + 3), stringFormat);

                nFont = new Font("Arial", dadosImpr.FontCabeçario + 1, FontStyle.Bold);
                e.Graphics.DrawString(Total, nFont, brush, new Point((int)(0.97 * Width), (int)alturaRecProds + 30), stringFormat);
            }
            else
            {
                nFont = new Font("Arial", dadosImpr.FontCabeçario + 1, FontStyle.Bold);
                e.Graphics.DrawString(Total, nFont, brush, new Point((int)(0.97 * Width), (int)alturaRecProds + 3), stringFormat);
            }

            // The order is finished, so its row is dropped and the next one becomes the last row.
            TbClientes.Rows.Remove(row1);

            // If no orders remain, HasMorePages stays false and the job ends, leaving TbClientes
            // empty for the next job.
            if (TbClientes.Rows.Count > 0)
            {
                ImpressaoAtual++;
                e.HasMorePages = true;
            }
        }

        #endregion
        #region Relatorio Produtos Detalhados

        /// <summary>
        /// Starts the detailed per-customer product report: builds QueryCliente over the orders in
        /// ListPedidos, chooses the page handler and printer from the paper type, then prints or
        /// previews, and finally returns the form to its main panel.
        /// </summary>
        public void ImprimirProdDetalhados()
        {
            //Caso a página de impressão estiver aberta retornar e não abrir outra página
            if (ImprimirDocumento(TipoRelatorioImpressao.ProdDetalhado)) return;

            // One row per customer across the listed orders, with summed values and the first and
            // last sale dates, which the page handler prints as the period.
            QueryCliente = "select " +
                "apelido as 'Ape'," +
                "ender," +
                "bairro," +
                "cidade," +
                "estado," +
                "numero" +
                ",sum(vlNota) 'vlNota'" +
                ",sum(vlPago) 'vlPago'" +
                ",(sum(vlNota) - sum(vlDesc)) 'vlLiquido'" +
                ",sum(vlDesc) 'vlDesc'" +
                ",IdCliente as 'IdCli'" +
                ",min(DataVenda) 'DataMin'" +
                ",max(DataVenda) 'DataMax'" +
                ",Kg " +
                "from clientes join vendasped on clientes.codigo = vendasped.IdCliente where vendasped.Codigo in(" + FiltrarIds(ListPedidos) + ") " +
                "group by vendasped.IdCliente";

            PrintDocument document = new PrintDocument();

            // Thermal 80 mm paper uses the handler below; any other paper type uses the
            // normal-layout handler.
            if (TipoPapelDefinido == TipoPapel.PapelTermico80) document.PrintPage += new PrintPageEventHandler(PrintProdDetalhados_PrintPage);
            else document.PrintPage += new PrintPageEventHandler(PrintProdDetalhadoNormal_PrintPage);

            // The printer comes from the thermal or normal configuration, and a non-empty
            // Impressora replaces it.
            document.PrinterSettings.PrinterName = TipoPapelDefinido.Equals(TipoPapel.PapelTermico80) ? ConfigImpr.ImprTermica.NomeImpressora : ConfigImpr.ImprNormal.NomeImpressora;
            document.DefaultPageSettings.PaperSize = paperSize;

            //Imprimir o A5 em Outro Formato Paisagem Automático
            var Paisagem = ConfigImpr.TpImpr_Ter_A4_A5.PaisagemHorizontal_A5;
            if (TipoPapelDefinido.Equals(TipoPapel.Papel_A5) && Paisagem) document.DefaultPageSettings.Landscape = true;
            if (Impressora.Length > 0) document.PrinterSettings.PrinterName = Impressora;

            // Print raises the PrintPage handlers before it returns; in preview mode, the handlers
            // run when the preview dialog renders the pages.
            if (!CbVisualizar.Checked) document.Print();
            else
            {
                PrintPreviewDialog printDialog = new PrintPreviewDialog { Document = document };
                // The dialog is shown through Invoke, so it opens on the form's thread.
                Invoke(new System.Windows.Forms.MethodInvoker(delegate
                {
                    printDialog.ShowDialog();
                }));
            }

            //Alterar para a página inicial assim que finalizar as impressões
            if (!ImpressaoRapida)
            {
                // Runs after printing or after the preview is closed, so the loading panel is
                // hidden only when the job is done.
                panelCarregando.Invoke(new System.Windows.Forms.MethodInvoker(delegate
                {
                    panelCarregando.Visible = false;
                }));
                panelPrincipal.Invoke(new System.Windows.Forms.MethodInvoker(delegate
                {
                    panelPrincipal.Visible = true;
                }));
            }
        }

        /// <summary>
        /// Prints the thermal detailed report, one customer at a time: each page lists that
        /// customer's items from the listed orders grouped by date, and the last page of a customer
        /// adds volumes, totals and the footer message before moving to the next customer.
        /// </summary>
        private void PrintProdDetalhados_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (e.Graphics == null)
                return;

            // An empty TbClientes means a new job: the customer rows are loaded and the page
            // counters restart.
            if (TbClientes.Rows.Count == 0)
            {
                TbClientes = MySql.ReadMySql(QueryCliente, Venda);
                if (MySql.Error) return;

                ImpressaoAtual = 1;
                QntImpressao = TbClientes.Rows.Count;
                // Volumes adds up item quantities across all pages of a customer, and is reset
                // when that customer's items are loaded.
                Volumes = 0;
            }

            DataRowCollection rowsTbCli = TbClientes.Rows;
            // The current customer is the last row, and it is removed once that customer's totals
            // are printed.
            DataRow row1 = rowsTbCli[rowsTbCli.Count - 1];

            string strIdProds = "";
            if (ListIdProd.Length > 0) strIdProds = $" and IdProd in({FiltrarIds(ListIdProd)})";

            string qntProds = "";
            string dataProds = "";
            string descricao = "";
            string preco = "";
            string subTotal = "";

            decimal total = 0;
            // The thermal settings apply only on 80 mm paper; on any other paper the normal
            // printer settings supply the fonts, the line cap and the footer.
            DadosImpressao conf = TipoPapelDefinido.Equals(TipoPapel.PapelTermico80) ? ConfigImpr.ImprTermica : ConfigImpr.ImprNormal;
            int itens = 0;
            int id_cliente = (Int32)row1["IdCli"];
            string Cliente = id_cliente.ToString() + " " + (string)row1["Ape"];
            string Ender = (string)row1["Ender"];
            string Bairro = (string)row1["Bairro"];

            decimal vlNota = (decimal)row1["VlNota"];
            decimal vlLarga = (decimal)row1["VlLiquido"];
            decimal vlDesc = (decimal)row1["VlDesc"];
            decimal vlPago = (decimal)row1["VlPago"];

            bool UnidadeKg = (bool)row1["Kg"];

            DateTime dtfinal = (DateTime)row1["DataMax"];
            DateTime dtinicial = (DateTime)row1["DataMin"];

            // Cut to 35 characters here regardless of paper type.
            if (Cliente.Length > 35) Cliente = Cliente.Substring(0, 35);

            // Items are loaded only when the current customer has none left, so later pages of the
            // same customer keep the rows that remain.
            if (TbProdutos.Rows.Count == 0)
            {
                string ProdOrdemAlfabetica = ConfigGeral.Config_CompraVenda.ProdOrdemAlfabetica ? "Descricao" : "vendasItens.Id"; 
                // Sorted by date and item order descending; the loop reads from the end, so the
                // oldest date prints first.
                string qProd = $@"select 
                    round(Quant,1) as 'Quant'
                    ,dataVenda as 'Data'
                    ,Descricao
                    ,vendasItens.Preco as 'Preco'
                    ,round(sum(Quant * vendasItens.Preco), 2) as 'SubTotal'
                    ,id from vendasItens 
                join produtos on vendasItens.IdProd = produtos.codigo
                join vendasped on vendasitens.codigo = vendasped.codigo
                where vendasPed.codigo in({FiltrarIds(ListPedidos)}) {strIdProds} and IdCliente = {id_cliente}
                group by Id order by dataVenda desc,{ProdOrdemAlfabetica} desc";

                TbProdutos = MySql.ReadMySql(qProd, Venda);
                if (MySql.Error) return;
                // Reset here as well, because a new customer's items start a new volume count.
                Volumes = 0;
                if (ListIdProd.Length > 0)
                    VlTotal = TbProdutos.AsEnumerable().Sum(row => row.Field<decimal>("SubTotal"));

                if (!ImpressaoRapida && !Cancelar)
                {
                    LbImprimindo.Invoke(new MethodInvoker(delegate
                    {
                        LbImprimindo.Text = $"IMPRIMINDO {ImpressaoAtual} DE " + QntImpressao.ToString();
                    }));

                    //Atualizar Barra de Progresso
                    progressBar1.Invoke(new MethodInvoker(delegate
                    {
                        progressBar1.Value = (int)(((float)ImpressaoAtual / (float)QntImpressao) * 100f);
                    }));
                }
            }

            // Starts with the date of the first row to print, so no blank line appears before the
            // first date group; with no rows, the current time is used.
            DateTime dtAtual = TbProdutos.Rows.Count > 0 ?
                System.Convert.ToDateTime(TbProdutos.Rows[TbProdutos.Rows.Count - 1]["Data"].ToString()) : DateTime.Now;

            // Each printed row is removed, so the next page of this customer starts with the next
            // unprinted row.
            for (int i = TbProdutos.Rows.Count - 1; i >= 0; i--)
            {
                string descr = (string)TbProdutos.Rows[i]["Descricao"];
                DateTime data = (DateTime)TbProdutos.Rows[i]["Data"];

                // On thermal paper, descriptions are cut to 12 characters to fit the narrow
                // column.
                if (descr.Length > 12 && ImpressaoTermica) descr = descr.Remove(12, descr.Length - 12);
                // A change of date adds an empty line in every column and counts as a line toward
                // the page cap, e.g. items on 01/03 then 02/03 are separated by one blank line.
                if (data.Date != dtAtual.Date)
                {
                    qntProds += "\n";
                    dataProds += "\n";
                    descricao += "\n";
                    preco += "\n";
                    subTotal += "\n";
                    itens++;
                    dtAtual = data;
                }
                Volumes += System.Convert.ToDecimal(TbProdutos.Rows[i]["Quant"].ToString());
                // The zero decimal is removed and the value is padded to 5 so the right-aligned
                // quantities line up.
                qntProds += ((decimal)TbProdutos.Rows[i]["Quant"]).ToString().Replace(",0", "").PadLeft(5) + "\n";
                dataProds += data.ToString("dd/MM") + "\n";
                descricao += descr + "\n";
                preco += ((decimal)TbProdutos.Rows[i]["Preco"]).ToString() + "\n";
                subTotal += ((decimal)TbProdutos.Rows[i]["SubTotal"]).ToString() + "\n";

                total += (decimal)TbProdutos.Rows[i]["SubTotal"];

                // RemoveAt(i) is done while counting down, so the indexes of the rows still to be
                // read do not shift.
                TbProdutos.Rows.RemoveAt(i);
                itens++;
                // The cap is tested after counting, so with MaxProdTermica 30 the page holds up to
                // 31 lines, blank separators included.
                if (itens > conf.MaxProdTermica)
                    break;
            }
            int Width = configImpr.Width;

            // The header helper returns the Y just below the header block.
            int Y = ImprimirCabeçario(e);
            Y += 2;
            Point point = new Point(Map(1, Width), Y);
            SolidBrush brush = new SolidBrush(Color.Black);
            point = new Point(Map(0, Width), Y);
            Font font = new Font("Arial", conf.FontCabeçario, FontStyle.Bold);
            e.Graphics.DrawString("CLIENTE:", font, brush, point);

            // The same Map arguments are used for the header and the columns, so labels and values
            // line up.
            point = new Point(Map(22, Width), Y);
            font = new Font("Arial", conf.FontCliente, FontStyle.Bold);
            e.Graphics.DrawString(Cliente, font, brush, point);

            //Desenhar Endereço
            Y += (int)e.Graphics.MeasureString("A", font).Height;
            point = new Point(Map(0, Width), Y);
            // For sales, a long street is broken after 27 characters; otherwise it is broken after
            // 35, and each added line moves Y by 15.
            if (Venda)
            {
                if (Ender.Length > 0 && Ender.Length < 36)
                {
                    Ender = "ENDER: " + Ender;
                    Y += 15;
                }
                else if (Ender.Length > 0 && Ender.Length >= 27)
                {
                    // Any street of 36 or more characters gets here, e.g. 40 characters print as
                    // "ENDER: " plus 27 characters, a new line, and the remaining 13.
                    Ender = "ENDER: " + Ender.Insert(27, "\n");
                    Y += 30;
                }

                if (Bairro.Length > 0 && Ender.Length > 0)
                {
                    Ender += "\nBAIRRO: " + Bairro;
                    Y += 15;
                }
                else if (Bairro.Length > 0)
                {
                    // With no street, the district starts the block without a leading line break.
                    Ender += "BAIRRO: " + Bairro;
                    Y += 15;
                }
            }
            else
            {
                if (Ender.Length > 0 && Ender.Length < 36)
                {
                    Ender = "ENDER: " + Ender;
                    Y += 15;
                }
                else if (Ender.Length > 0 && Ender.Length >= 36)
                {
                    Ender = "ENDER: " + Ender.Insert(35, "\n");
                    Y += 30;
                }

                if (Bairro.Length > 0 && Ender.Length > 0)
                {
                    Ender += "\nBAIRRO: " + Bairro;
                    Y += 15;
                }
                else if (Bairro.Length > 0)
                {
                    Ender += "BAIRRO: " + Bairro;
                    Y += 15;
                }
            }

            // The period line always prints, using the first and last sale dates of the listed
            // orders.
            if (Ender.Length > 0) Ender += "\n";
            Ender += "PERIODO: " + dtinicial.ToShortDateString() + " ATÉ " + dtfinal.ToShortDateString();

            font = new Font("Arial", conf.FontCabeçario, FontStyle.Bold);
            e.Graphics.DrawString(Ender, font, brush, point);
            Y += 13;

            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Far;

            // ImprimirPontos draws the dotted line; the column header row is drawn between two of
            // them.
            ImprimirPontos(e, Y, brush);
            font = new Font("Arial", 9, FontStyle.Bold);

            // DATA, QNT, PREÇO and TOTAL use the Far format, so their Map positions are right
            // edges; PRODUTO starts just after QNT.
            point = new Point(Map(14, Width), Y);
            e.Graphics.DrawString("DATA", font, brush, point, stringFormat);

            point = new Point(Map(27, Width), Y);
            e.Graphics.DrawString("QNT", font, brush, point, stringFormat);

            point = new Point(Map(28, Width), Y);
            e.Graphics.DrawString("PRODUTO", font, brush, point);

            point = new Point(Map(78, Width), Y);
            e.Graphics.DrawString("PREÇO", font, brush, point, stringFormat);

            point = new Point(Map(100, Width), Y);
            e.Graphics.DrawString("TOTAL", font, brush, point, stringFormat);

            Y += 14;
            ImprimirPontos(e, Y, brush);//Desenhar pontilhados
            Y += 2;

            // Each column is one multi-line string, so rows line up because every column got the
            // same number of lines.
            point = new Point(Map(14, Width), Y);
            e.Graphics.DrawString(dataProds, font, brush, point, stringFormat);

            point = new Point(Map(27, Width), Y);
            e.Graphics.DrawString(qntProds, font, brush, point, stringFormat);

            point = new Point(Map(28, Width), Y);
            e.Graphics.DrawString(descricao, font, brush, point);

            point = new Point(Map(78, Width), Y);
            e.Graphics.DrawString(preco, font, brush, point, stringFormat);

            point = new Point(Map(100, Width), Y);
            e.Graphics.DrawString(subTotal, font, brush, point, stringFormat);

            // Y moves down by the height of the date column, which has as many lines as every
            // other column.
            Y += (int)e.Graphics.MeasureString(dataProds, font).Height;
            ImprimirPontos(e, Y, brush);
            Y += 2;

            // Cancel is checked after the page is drawn; e.Cancel stops the whole job.
            if (Cancelar)
            {
                e.Cancel = true;
                return;
            }

            // Items remain for this customer, so the next page continues them with the header
            // repeated; the totals wait for the last page.
            if (TbProdutos.Rows.Count > 0)
                e.HasMorePages = true;
            else
            {
                // With a product filter, the total printed is VlTotal, which is summed from all
                // filtered rows of this customer.
                if (ListIdProd.Length > 0)//Imprimir o Total de Itens Pesquisados
                {
                    vlNota = VlTotal;
                    vlDesc = 0;
                    vlLarga = 0;
                }
                else
                {
                    //Imprimir Quantidades
                    point = new Point(Map(1, Width), Y);
                    // VOL shows the quantity accumulated in Volumes for this customer.
                    e.Graphics.DrawString("VOL: " + String.Format("{0:0.00}", Volumes), font, brush, point);
                }

                font = new Font("Arial", conf.FontCabeçario + 1, FontStyle.Bold);

                if (ListIdProd.Length > 0)//Imprimir o Total de Itens Pesquisados
                {
                    // The filtered total is printed alone, with no VOL line.
                    string strTotal = $"TOTAL: {VlTotal}";

                    point = new Point(Map(100, Width), Y);
                    e.Graphics.DrawString(strTotal, font, brush, point, stringFormat);
                    Y += 30;
                }
                else
                {
                    // Discount case, e.g. gross 100 and discount 10 print "TOTAL A PAGAR R$: 90"
                    // from VlLiquido.
                    if (vlDesc > 0)
                    {
                        string strTotais = $"TOTAL BRUTO R$: {vlNota}\n" +
                        $"DESCONTO R$: {vlDesc}\n" +
                        $"TOTAL A PAGAR R$: {vlLarga}";

                        point = new Point(Map(100, Width), Y);
                        e.Graphics.DrawString(strTotais, font, brush, point, stringFormat);
                        Y += 70;
                    }
                    else if (vlPago > 0 && vlLarga > vlPago)//Caso for parcelado
                    {
                        // Here the gross value is VlLiquido and the remainder is VlLiquido minus
                        // VlPago, e.g. 100 and 40 print "TOTAL RESTANTE R$: 60".
                        string strTotais = $"TOTAL BRUTO R$: {vlLarga}\n" +
                        $"TOTAL PAGO R$: {vlPago}\n" +
                        $"TOTAL RESTANTE R$: {vlLarga - vlPago}";

                        point = new Point(Map(100, Width), Y);
                        e.Graphics.DrawString(strTotais, font, brush, point, stringFormat);
                        Y += 70;
                    }
                    else
                    {
                        string strTotais = $"TOTAL R$: {vlNota}";

                        point = new Point(Map(100, Width), Y);
                        e.Graphics.DrawString(strTotais, font, brush, point, stringFormat);
                        Y += 30;
                    }
                }

                //Imprimir Mensagem de Rodapé
                if (conf.MsgInferior.Length > 0)
                {
                    float larguraMsg = e.Graphics.MeasureString(conf.MsgInferior, font).Width;
                    // The footer is centered on the page width below the totals, using Y as moved
                    // by the chosen totals block.
                    point = new Point(Width / 2, Y);
                    font = new Font("Arial", conf.FontCabeçario, FontStyle.Bold);
                    e.Graphics.DrawString(conf.MsgInferior, font, brush, point, new StringFormat { Alignment = StringAlignment.Center });
                }

                // The customer is finished; if rows remain, the next page starts the next
                // customer, otherwise the job ends with TbClientes empty.
                TbClientes.Rows.Remove(row1);

                if (TbClientes.Rows.Count > 0)
                {
                    ImpressaoAtual++;
                    e.HasMorePages = true;
                }
            }
        }
        #endregion
    }
}
