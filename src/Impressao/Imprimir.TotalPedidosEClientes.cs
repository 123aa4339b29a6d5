/*
 * Prints sales totals for a chosen set of orders. The orders are grouped per client, per client
 * with an order list, or as one overall summary. The entry methods build SQL from the ListPedidos
 * codes and create a PrintDocument for the configured printer. They then either print directly or
 * open a preview, which raises the PrintPage handlers page by page. The handlers share TbClientes
 * and TbProdutos as work queues. Each is loaded by query when empty, read from its last row, and
 * emptied row by row as lines are drawn. HasMorePages is set while rows remain. ImpressaoAtual and
 * QntImpressao feed the progress label and bar, which are updated through Invoke.
 */
using System.Data;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using Microsoft.Win32;
using QRCoder;

namespace BrinoNor.Impressao
{
    public partial class Imprimir : Form
    {

        /// <summary>
        /// Keeps only digits, commas, hyphens and whitespace, so the result can be spliced into the
        /// SQL IN(...) lists below. Null or empty input is returned unchanged.
        /// </summary>
        private static string ApenasCodigos(string lista)
        {
            if (string.IsNullOrEmpty(lista))
                return lista;

            // Example: "12, 15;x" becomes "12, 15", because the semicolon and the letter are
            // dropped.
            return new string(lista.Where(ch => char.IsDigit(ch) || ch == ',' || ch == '-' || char.IsWhiteSpace(ch)).ToArray());
        }

        /// <summary>
        /// Draws one page for the client in the last row of TbClientes. The page holds the header,
        /// the client box and as many product lines as fit. The total box is added only on that
        /// client's final page. When the client's lines are done its row is removed, and
        /// HasMorePages stays true while clients remain.
        /// </summary>
        private void PrintTotalProdNormal_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (e.Graphics == null)
                return;

            // An empty TbClientes marks the first page of the job, so the clients are loaded from
            // QueryCliente and the page counters are reset. QueryCliente must return every column
            // read below.
            if (TbClientes.Rows.Count == 0)
            {
                TbClientes = MySql.ReadMySql(QueryCliente, Venda);
                ImpressaoAtual = 1;
                QntImpressao = TbClientes.Rows.Count;
            }

            // Clients are taken from the end because the finished row is removed at the bottom.
            // The same row therefore stays current across all pages of one client.
            DataRow Cliente = TbClientes.Rows[TbClientes.Rows.Count - 1];

            if (!ImpressaoRapida)
            {
                LbImprimindo.Invoke(new MethodInvoker(() =>
                {
                    LbImprimindo.Text = $"IMPRIMINDO {ImpressaoAtual} DE {QntImpressao}";
                }));
            }

            string Qnt = "";
            string Un = "";
            string Descricao = "";
            string Preco = "";
            string Subtotal = "";
            int QntPaginas = 0;

            ConfigImpr Impr = new ConfigImpr(TipoPapelDefinido, false);

            // Direct casts throw if a column is missing or DBNull, so the query must supply
            // non-null values for all of these.
            int IdCli = (int)Cliente["IdCli"];
            string Ape = IdCli + " " + (string)Cliente["Ape"];
            string Ender = (string)Cliente["Ender"];
            string Bairro = (string)Cliente["Bairro"];
            string Cidade = (string)Cliente["Cidade"];
            string Estado = (string)Cliente["Estado"];
            // Numero is read only for sales and is empty otherwise.
            string Numero = Venda ? (string)Cliente["Numero"] : "";
            decimal VlNota = (decimal)Cliente["VlNota"];
            decimal VlPago = (decimal)Cliente["VlPago"];
            decimal VlDesc = (decimal)Cliente["VlDesc"];
            DateTime DataMax = (DateTime)Cliente["DataMax"];
            DateTime DataMin = (DateTime)Cliente["DataMin"];

            //Remover os nomes do cliente que exceder o tam do bloco de Impressao.
            if (ImpressaoTermica && Ape.Length > 35)
                Ape = Ape.Substring(0, 35);

            // An empty TbProdutos means this client's items are not loaded yet. The query groups
            // the items of the listed orders for this client, optionally restricted to the
            // ListIdProd codes.
            if (TbProdutos.Rows.Count == 0)
            {
                if (!ImpressaoRapida && !Cancelar)
                {
                    LbImprimindo.Invoke(new MethodInvoker(() =>
                    {
                        LbImprimindo.Text = $"IMPRIMINDO {ImpressaoAtual} DE " + QntImpressao.ToString();
                    }));
                    progressBar1.Invoke(new MethodInvoker(() =>
                    {
                        // Example: page 2 of 4 gives 2/4*100 = 50.
                        progressBar1.Value = (int)(((float)ImpressaoAtual / QntImpressao) * 100);
                    }));
                }

                string PesqProd = "";
                if (ListIdProd.Length > 0)
                    PesqProd = " and IdProd in(" + ApenasCodigos(ListIdProd) + ")";

                // Grouping by IdProd and Preco gives one line per product per price. The
                // descending order by Descricao, read back from the end, prints the descriptions
                // ascending.
                string Query2 = "select round(sum(Quant),1) 'Quant',Unidade,Descricao,vendasItens.Preco 'Preco',round(sum(Quant*vendasItens.Preco),2) as 'SubTotal' " +
                                "from vendasItens " +
                                "join produtos on vendasItens.IdProd = produtos.codigo " +
                                "join VendasPed on vendasItens.codigo = VendasPed.codigo" +
                                $" where vendasItens.codigo in({ApenasCodigos(ListPedidos)}) {PesqProd} and IdCliente = {IdCli}" +
                                " group by IdProd,Preco" +
                                " order by Descricao desc";

                TbProdutos = MySql.ReadMySql(Query2, Venda);

                // On a query error the page is left blank. HasMorePages is never set, so the job
                // ends here.
                if (MySql.Error)
                    return;

                //Quando tem filtro de produtos deve mostrar o valor total dos pedidos
                //Sendo somente a soma dos produtos faturados.
                if (ListIdProd.Length > 0)
                {
                    // With a product filter, the filtered total is summed before any rows are
                    // consumed. It is kept in VlTotal and used on this client's last page.
                    VlTotal = TbProdutos.AsEnumerable().Sum(row => row.Field<decimal>("SubTotal"));
                }

            }

            // The header helper returns the Y where the client box starts.
            int Y = ImprimirCabeçarioImprNormal(e, Impr);
            DadosImpressao DadosImpr = ConfigImpr.ImprNormal;


            Font FontCliente = new Font("Arial", DadosImpr.FontCliente, FontStyle.Bold);
            var alignment = new StringFormat
            {
                Alignment = StringAlignment.Far
            };
            SolidBrush brush = new SolidBrush(Color.Black);

            // YBlocoInfo keeps the top of the client box. AltBloco starts with 25 for the name
            // line and grows by the measured address height, with a minimum of 35.
            int YBlocoInfo = Y;
            int AltBloco = 25;
            Y += 5;

            FontCliente = new Font("Arial", DadosImpr.FontCliente, FontStyle.Bold);
            e.Graphics.DrawString("Nome: " + Ape, FontCliente, brush, new Point(10, Y));
            Y += (int)e.Graphics.MeasureString(Ape, FontCliente).Height;

            // A length of exactly 7 means only the "Ender: " prefix is present, and the checks
            // below use that as the test for "nothing appended yet". Example: empty Ender with
            // Bairro "Centro" gives "Ender: Centro".
            string endereco = "Ender: ";
            if (Ender.Length > 0)
                endereco += Ender;

            if (Bairro.Length > 0 && endereco.Length == 7)
                endereco += Bairro;
            else if (Bairro.Length > 0 && endereco.Length > 7)
                endereco += " - " + Bairro;

            if (endereco.Length > 7)
                endereco += " - " + Numero;

            // If there is no street or district, the prefix is replaced by the city line.
            // Otherwise the city goes on its own line.
            if (Cidade.Length > 0 && endereco.Length == 7)
                endereco = "Cidade: " + Cidade + " - " + Estado;
            else if (Cidade.Length > 0 && endereco.Length > 7)
                endereco += "\nCidade: " + Cidade + " - " + Estado;

            FontCliente = new Font("Arial", DadosImpr.FontCabeçario, FontStyle.Bold);
            // The dates use the full month name in the current culture and are upper-cased.
            if (endereco.Length > 7)
                endereco += "\nPeriodo: " + (DataMin.ToString("dd MMMM yyyy") + " Até " + DataMax.ToString("dd MMMM yyyy")).ToUpper();
            else
                endereco += "Periodo: " + (DataMin.ToString("dd MMMM yyyy") + " Até " + DataMax.ToString("dd MMMM yyyy")).ToUpper();

            e.Graphics.DrawString(endereco, FontCliente, brush, new Point(10, Y));

            // The box height follows the measured text, so long addresses push the product box
            // down.
            int AltEndereco = (int)e.Graphics.MeasureString(endereco, FontCliente).Height;
            Y += AltEndereco;
            AltBloco += AltEndereco;

            if (AltBloco < 35)
                AltBloco = 35;

            Y = YBlocoInfo + 5;
            e.Graphics.DrawRectangle(new Pen(brush), 5, YBlocoInfo, Impr.Width, AltBloco);

            Y = YBlocoInfo + AltBloco + 5;

            int YBlocoProd = Y;
            // The product box stops 40 units above the page height, which leaves room for the
            // total box drawn under it.
            int AltBlocoProd = Impr.Height - Y - 40;
            e.Graphics.DrawRectangle(new Pen(brush), 5, YBlocoProd, Impr.Width, AltBlocoProd);
            Y += 3;
            string Total = "Total: " + VlNota.ToString();
            string Descontos = "";
            // TamBrushTotal is the height of the total box. It is one line normally and taller
            // when the gross and discount lines are added.
            float TamBrushTotal = 24.47f;
            if (VlDesc > 0)
            {
                Descontos = $"Total Bruto: {VlNota}\n" +
                            $"Desconto: {VlDesc}";

                Total = $"Total a Pagar: {VlPago}";
                TamBrushTotal = 50.61f;

            }

            int ImprWidth = Impr.Width;

            e.Graphics.DrawString("Quant", FontCliente, brush, new Point((int)(ImprWidth * 0.1), Y));
            e.Graphics.DrawString("UN", FontCliente, brush, new Point((int)(ImprWidth * 0.19), Y));
            e.Graphics.DrawString("Descrição", FontCliente, brush, new Point((int)(ImprWidth * 0.25), Y));
            e.Graphics.DrawString("Preço", FontCliente, brush, new Point((int)(ImprWidth * 0.82), Y), alignment);
            e.Graphics.DrawString("Total", FontCliente, brush, new Point((int)(ImprWidth * 0.97), Y), alignment);


            FontCliente = new Font("Arial", DadosImpr.FontCabeçario, FontStyle.Bold);

            //Consultar quantos produtos cabem em uma página
            float AltPagProds = e.Graphics.MeasureString("0A,\n0A,", FontCliente).Height / 2;
            // Rows per page are the box height minus the total box, divided by the line height.
            // Example: 900, 24.47 and 15 give floor(875.53/15) = 58. If more rows remain than
            // that, this page cannot be the last one, so the full height is used instead:
            // floor(900/15) = 60.
            int PagProds = (int)Math.Floor(((AltBlocoProd - TamBrushTotal) / (AltPagProds)));
            if (TbProdutos.Rows.Count > PagProds)
            {
                PagProds = (int)Math.Floor(((float)AltBlocoProd / (AltPagProds)));
            }

            // The loop reads from the end and removes each row after reading it. Walking the index
            // downward keeps the remaining indices valid, and later pages continue where this one
            // stopped.
            for (int i = TbProdutos.Rows.Count - 1; i >= 0; i--)
            {
                DataRow P = TbProdutos.Rows[i];
                // With a comma decimal separator, "3,0" becomes "3", while "2,5" stays as it is.
                Qnt += ((decimal)P["Quant"]).ToString().Replace(",0", "") + "\n";
                Un += (string)P["Unidade"] + "\n";
                Descricao += (string)P["Descricao"] + "\n";
                Preco += ((decimal)P["Preco"]).ToString().PadLeft(6) + "\n";
                Subtotal += ((decimal)P["SubTotal"]).ToString().PadLeft(9) + "\n";
                QntPaginas++;
                TbProdutos.Rows.Remove(P);
                // The loop stops once the page's row count is reached. Any rows left over keep
                // TbProdutos non-empty for the next page.
                if (QntPaginas >= PagProds)
                {
                    break;
                }
            }

            Y += 15;

            // Each column is drawn as one multi-line string, so the rows line up through the
            // shared line height. Quantity, price and total are right-aligned.
            e.Graphics.DrawString(Qnt, FontCliente, brush, new Point((int)(ImprWidth * 0.17), Y), alignment);
            e.Graphics.DrawString(Un, FontCliente, brush, new Point((int)(ImprWidth * 0.19), Y));
            e.Graphics.DrawString(Descricao, FontCliente, brush, new Point((int)(ImprWidth * 0.25), Y));
            e.Graphics.DrawString(Preco, FontCliente, brush, new Point((int)(ImprWidth * 0.82), Y), alignment);
            e.Graphics.DrawString(Subtotal, FontCliente, brush, new Point((int)(ImprWidth * 0.97), Y), alignment);

            Y += (int)e.Graphics.MeasureString(Qnt, FontCliente).Height;

            // If rows remain, the page returns before the totals and before the client is removed,
            // so the next page repeats this client's header with its remaining lines.
            if (TbProdutos.Rows.Count > 0)
            {
                e.HasMorePages = true;
                return;
            }


            // With a product filter, the total shows only the filtered sum, and the discount block
            // is suppressed.
            if (ListIdProd.Length > 0)
            {
                VlNota = VlTotal;
                Total = "Total: " + VlNota.ToString();
                VlDesc = 0;
                VlPago = 0;
            }

            // The total box sits flush under the product box, 225 wide, at the right edge.
            e.Graphics.DrawRectangle(new Pen(brush), ImprWidth - 220, YBlocoProd + AltBlocoProd, 225, TamBrushTotal);

            if (VlDesc > 0)
            {
                FontCliente = new Font("Arial", DadosImpr.FontCabeçario, FontStyle.Bold);
                e.Graphics.DrawString(Descontos, FontCliente, brush, new Point((int)(ImprWidth * 0.97), YBlocoProd + AltBlocoProd + 3), alignment);
                FontCliente = new Font("Arial", DadosImpr.FontCabeçario + 1, FontStyle.Bold);
                // With a discount, the amount due is drawn 33 units lower so that it falls below
                // the two lines of the discount text.
                e.Graphics.DrawString(Total, FontCliente, brush, new Point((int)(ImprWidth * 0.97), YBlocoProd + AltBlocoProd + 33), alignment);
            }
            else
            {
                FontCliente = new Font("Arial", DadosImpr.FontCabeçario + 1, FontStyle.Bold);
                e.Graphics.DrawString(Total, FontCliente, brush, new Point((int)(ImprWidth * 0.97), YBlocoProd + AltBlocoProd + 3), alignment);
            }


            // This client is finished. Removing its row makes the new last row the next page's
            // client.
            TbClientes.Rows.Remove(Cliente);

            if (TbClientes.Rows.Count > 0)
            {
                ImpressaoAtual++;
                e.HasMorePages = true;
                return;
            }
        }

        /// <summary>
        /// If ImprimirDocumento returns true for this report type, nothing else is done here.
        /// Otherwise the per-client query is prepared and the document is printed or previewed.
        /// </summary>
        private void ImprimirTotalPedidos()
        {
            if (ImprimirDocumento(TipoRelatorioImpressao.TotalPedidos))
            {
                return;
            }

            // Groups the listed orders by client, giving the summed values and the first and last
            // sale dates. It is stored in QueryCliente and run on the first page.
            QueryCliente = $"select " +
                                $"apelido as 'Ape'," +
                                $"ender," +
                                $"bairro," +
                                $"sum(vlNota) as 'vlNota'," +
                                $"(sum(vlNota) - sum(vlDesc)) as 'vlPago'," +
                                $"sum(vlDesc) as 'vlDesc'," +
                                $"IdCliente 'IdCli'," +
                                $"min(DataVenda)as'DataMin'," +
                                $"max(DataVenda) as 'DataMax' " +
                                $"from clientes join vendasped on clientes.codigo = vendasped.IdCliente " +
                                $"where vendasped.Codigo in({ApenasCodigos(ListPedidos)}) " +
                                $"group by vendasped.IdCliente";

            PrintDocument pd = new PrintDocument();


            pd.PrintPage += new PrintPageEventHandler(PrintTotalPedidos_PrintPage);

            // The printer depends on the paper type. A non-empty Impressora overrides it.
            pd.PrinterSettings.PrinterName = TipoPapelDefinido.Equals(TipoPapel.PapelTermico80) ? ConfigImpr.ImprTermica.NomeImpressora : ConfigImpr.ImprNormal.NomeImpressora;
            if (Impressora.Length > 0)
                pd.PrinterSettings.PrinterName = Impressora;

            //Definir se visualiza ou ja imprimir
            if (!CbVisualizar.Checked)
            {
                // PrintDocument.Print raises PrintPage repeatedly until a page leaves HasMorePages
                // false.
                pd.Print();
            }
            else
            {
                var printDialog = new PrintPreviewDialog { Document = pd };
                // The preview runs the same PrintPage handler to render its pages. ShowDialog is
                // invoked on the form's thread.
                Invoke(new MethodInvoker(() =>
                {
                    printDialog.ShowDialog();
                }));
            }

            // The loading panel is hidden only after printing or the preview has finished.
            if (!ImpressaoRapida)
            {
                panelCarregando.Invoke(new MethodInvoker(() =>
                {
                    panelCarregando.Visible = false;
                }));
                panelPrincipal.Invoke(new MethodInvoker(() =>
                {
                    panelPrincipal.Visible = true;
                }));
            }
        }

        /// <summary>
        /// For the client in the last row of TbClientes, lists each order's date, code, invoice
        /// number and net value, then the client's totals on the last page. Clients and orders are
        /// consumed from the end, as in the product report.
        /// </summary>
        private void PrintTotalPedidos_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (e.Graphics == null)
                return;

            // First page: the clients are loaded once. On a query error nothing is drawn and the
            // job ends.
            if (TbClientes.Rows.Count == 0)
            {
                TbClientes = MySql.ReadMySql(QueryCliente, Venda);
                if (MySql.Error)
                    return;

                ImpressaoAtual = 1;
                QntImpressao = TbClientes.Rows.Count;

                if (!ImpressaoRapida)
                {
                    LbImprimindo.Invoke(new MethodInvoker(() =>
                    {
                        LbImprimindo.Text = $"IMPRIMINDO 1 DE " + QntImpressao.ToString();
                    }));
                }
            }

            string Pedidos = "";
            string Nfe = "";
            string Data = "";
            string Valores = "";
            // Fonts and the footer message come from the thermal or the normal settings, according
            // to the paper type.
            DadosImpressao Impr = TipoPapelDefinido.Equals(TipoPapel.PapelTermico80) ? ConfigImpr.ImprTermica : ConfigImpr.ImprNormal;

            int QntPaginas = 0;
            int Ultimo = TbClientes.Rows.Count - 1;

            string IdCli = ((int)TbClientes.Rows[Ultimo]["IdCli"]).ToString();
            string Ape = IdCli + " " + (string)TbClientes.Rows[Ultimo]["Ape"];
            string Ender = (string)TbClientes.Rows[Ultimo]["Ender"];
            string Bairro = (string)TbClientes.Rows[Ultimo]["Bairro"];
            decimal VlNota = (decimal)TbClientes.Rows[Ultimo]["VlNota"];
            decimal VlPago = (decimal)TbClientes.Rows[Ultimo]["VlPago"];
            decimal VlDesc = (decimal)TbClientes.Rows[Ultimo]["VlDesc"];
            DateTime DataMax = (DateTime)TbClientes.Rows[Ultimo]["DataMax"];
            DateTime DataMin = (DateTime)TbClientes.Rows[Ultimo]["DataMin"];

            //Remover os nomes do cliente que exceder o tam do bloco de Impressao.
            if (Ape.Length > 35)
                Ape = Ape.Substring(0, 35);

            // For sales, the LEFT JOIN keeps orders that have no invoice, and coalesce turns their
            // invoice number into "". The other query supplies an empty CodNfe so the string cast
            // in the loop still works. Newest first in SQL, read from the end, prints oldest
            // first.
            if (TbProdutos.Rows.Count == 0)
            {
                string Query2 = "";
                if (Venda)
                    Query2 = "select vendasPed.Codigo 'Cod',DataVenda as 'Data',VlNota,VlDesc,(VlNota-VlDesc)'VlLiquido',coalesce(nfecodvendas.nNfe, '') 'CodNfe' from vendasPed " +
                                         "LEFT JOIN nfecodvendas ON vendasPed.codigo = nfecodvendas.CodVenda" +
                                         $" where vendasped.codigo in({ApenasCodigos(ListPedidos)}) and IdCliente = {IdCli} order by DataVenda desc";
                else
                    Query2 = "select vendasPed.Codigo 'Cod',DataVenda as 'Data',VlNota,VlDesc,(VlNota-VlDesc)'VlLiquido','' as CodNfe from vendasPed" +
                                          $" where vendasped.codigo in({ApenasCodigos(ListPedidos)}) and IdCliente = {IdCli} order by DataVenda desc";

                TbProdutos = MySql.ReadMySql(Query2, Venda);

                if (!ImpressaoRapida && !Cancelar)
                {
                    LbImprimindo.Invoke(new MethodInvoker(() =>
                    {
                        LbImprimindo.Text = $"IMPRIMINDO {ImpressaoAtual} DE {QntImpressao}";
                    }));
                    progressBar1.Invoke(new MethodInvoker(() =>
                    {
                        progressBar1.Value = (int)((float)ImpressaoAtual / QntImpressao * 100);
                    }));
                }
            }

            // QntPaginas is incremented before the "> 60" test, so a page takes at most 61 orders.
            for (int i = TbProdutos.Rows.Count - 1; i >= 0; i--)
            {
                // Example: order 123 prints as 0000123.
                Pedidos += ((int)TbProdutos.Rows[i]["Cod"]).ToString().PadLeft(7, '0') + "\n";
                Nfe += (string)TbProdutos.Rows[i]["CodNfe"] + "\n";
                // Only day and month are shown, since the period line gives the full range.
                Data += ((DateTime)TbProdutos.Rows[i]["Data"]).ToString("dd/MM") + "\n";
                Valores += ((decimal)TbProdutos.Rows[i]["VlLiquido"]).ToString() + "\n";

                //Após obter os valores, remover para não ser impresso denovo na proxima pagina
                TbProdutos.Rows.RemoveAt(i);
                QntPaginas++;
                if (QntPaginas > 60)
                {
                    break;
                }
            }

            int ImprWidth = configImpr.Width;
            int Y = ImprimirCabeçario(e);


            Point POS = new Point(Map(2, ImprWidth), Y);//Cliente
            SolidBrush brush = new SolidBrush(Color.Black);

            POS = new Point(Map(0, ImprWidth), Y);
            Font font = new Font("Arial", Impr.FontCabeçario, FontStyle.Bold);
            e.Graphics.DrawString("CLIENTE:", font, brush, POS);//Cliente
            POS = new Point(Map(22, ImprWidth), Y);//Cliente
            font = new Font("Arial", Impr.FontCliente, FontStyle.Bold);
            e.Graphics.DrawString(Ape, font, brush, POS);
            Y += (int)e.Graphics.MeasureString("A", font).Height;

            POS = new Point(Map(0, ImprWidth), Y);
            // Addresses under 36 characters take one line. Longer ones get a line break after the
            // 27th character. Y is advanced by fixed steps per line (15 or 30), not by measuring
            // the text.
            if (Ender.Length > 0 && Ender.Length < 36)//Ajustar o tanto de bairro no bloco
            {
                Ender = "ENDER: " + Ender;
                Y += 15;
            }
            else if (Ender.Length > 0 && Ender.Length >= 27)
            {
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
                Ender += "BAIRRO: " + Bairro;
                Y += 15;
            }

            if (Ender.Length > 0)
                Ender += "\n";

            // ToShortDateString follows the current culture's short date format.
            Ender += "PERIODO: " + DataMin.ToShortDateString() + " Até " + DataMax.ToShortDateString();


            font = new Font("Arial", Impr.FontCabeçario, FontStyle.Bold);
            e.Graphics.DrawString(Ender, font, brush, POS);
            var alignment = new StringFormat
            {
                Alignment = StringAlignment.Far
            };

            // The 13 added here covers the period line, which completes the manual height count of
            // the address block.
            Y += 13;
            ImprimirPontos(e, Y, brush);


            font = new Font("Arial", 9, FontStyle.Bold);
            // Headers and values share the same right-aligned x positions at 15%, 40%, 70% and
            // 100% of the width, so the columns line up.
            Point P3 = new Point((int)(ImprWidth * 0.15), Y);
            e.Graphics.DrawString("DATA", font, brush, P3, alignment);
            P3 = new Point((int)(ImprWidth * 0.40), Y);
            e.Graphics.DrawString("PEDIDO", font, brush, P3, alignment);
            P3 = new Point((int)(ImprWidth * 0.70), Y);
            e.Graphics.DrawString("NFE", font, brush, P3, alignment);
            P3 = new Point(ImprWidth, Y);
            e.Graphics.DrawString("LIQUIDO", font, brush, P3, alignment);


            Y += 13;
            ImprimirPontos(e, Y, brush);
            Y += 2;


            P3 = new Point((int)(ImprWidth * 0.15), Y);
            e.Graphics.DrawString(Data, font, brush, P3, alignment);

            P3 = new Point((int)(ImprWidth * 0.40), Y);
            e.Graphics.DrawString(Pedidos, font, brush, P3, alignment);

            P3 = new Point((int)(ImprWidth * 0.70), Y);
            e.Graphics.DrawString(Nfe, font, brush, P3, alignment);

            P3 = new Point(ImprWidth, Y);
            e.Graphics.DrawString(Valores, font, brush, P3, alignment);
            // Y moves down by the measured height of the multi-line date column, which has the
            // same number of lines as the other columns.
            Y += (int)e.Graphics.MeasureString(Data, font).Height;

            ImprimirPontos(e, Y, brush);
            Y += 3;


            // Cancelling after drawing discards the job. The orders already read have been removed
            // from the table.
            if (Cancelar)
            {
                e.Cancel = true;
                return;
            }

            font = new Font("Arial", 9, FontStyle.Bold);
            // More orders for this client continue on the next page. Totals appear only on the
            // client's last page.
            if (TbProdutos.Rows.Count > 0)
            {
                e.HasMorePages = true;
                return;
            }

            // With a discount, three lines are shown (gross, discount, paid) and Y moves down by
            // 50. Otherwise a single total moves it down by 30.
            if (Convert.ToDecimal(VlDesc) > 0)
            {
                string ExibValor = $"TOTAL BRUTO: {VlNota}\n" +
                                   $"DESCONTO R$: {VlDesc}\n" +
                                   $"TOTAL PAGO: {VlPago}";

                POS = new Point(Map(100, ImprWidth), Y);
                e.Graphics.DrawString(ExibValor, font, brush, POS, alignment);
                Y += 50;
            }
            else
            {
                string ExibValor = $"TOTAL: {VlNota}";

                POS = new Point(Map(100, ImprWidth), Y);
                e.Graphics.DrawString(ExibValor, font, brush, POS, alignment);
                Y += 30;
            }

            // The client is done. Its row is removed and the next page moves to the previous row.
            TbClientes.Rows.RemoveAt(Ultimo);

            if (TbClientes.Rows.Count > 0)
            {
                ImpressaoAtual++;
                e.HasMorePages = true;
                return;
            }
            else
            {
                var StrFormat = new StringFormat
                {
                    Alignment = StringAlignment.Center
                };

                // The footer message is drawn once, centred, after the final client and only when
                // it is not empty.
                if (Impr.MsgInferior.Length > 0)
                {
                    POS = new Point(ImprWidth / 2, Y);
                    font = new Font("Arial", Impr.FontCabeçario, FontStyle.Bold);
                    e.Graphics.DrawString(Impr.MsgInferior, font, brush, POS, StrFormat);
                }

            }
        }

        /// <summary>
        /// Runs one aggregate over all the listed orders for the grand totals and the date range.
        /// It then prints a page list of the net total per client. It returns without printing on a
        /// query error or when no row comes back.
        /// </summary>
        public void ImprimirTotalClientes()
        {

            if (!ImpressaoRapida && !Cancelar)
            {
                LbImprimindo.Invoke(new MethodInvoker(() =>
                {
                    LbImprimindo.Text = "IMPRIMINDO 1 de 1";
                }));
                progressBar1.Invoke(new MethodInvoker(() =>
                {
                    progressBar1.Value = 0;
                }));
            }

            // There is no GROUP BY, so the result is a single summary row.
            string Query = "select " +
                        "sum(vlNota) as 'vlNota'," +
                        "(sum(vlNota)-sum(vlDesc)) as 'vlPago'," +
                        "sum(vlDesc) as 'vlDesc'," +
                        "min(DataVenda) as'DataMin'," +
                        "max(DataVenda) as 'DataMax' " +
                        $"from vendasPed where vendasped.Codigo in({ApenasCodigos(ListPedidos)})";

            // Here TbClientes holds only that summary row, which every page reads at index 0.
            TbClientes = MySql.ReadMySql(Query, Venda);
            if (MySql.Error || TbClientes.Rows.Count == 0)
                return;

            PrintDocument pd = new PrintDocument();
            pd.PrintPage += new PrintPageEventHandler(PrintTotalClientes_PrintPage);

            pd.PrinterSettings.PrinterName = TipoPapelDefinido.Equals(TipoPapel.PapelTermico80) ? ConfigImpr.ImprTermica.NomeImpressora : ConfigImpr.ImprNormal.NomeImpressora;
            if (Impressora.Length > 0)
                pd.PrinterSettings.PrinterName = Impressora;

            if (!CbVisualizar.Checked)
            {
                pd.Print();
            }
            else
            {
                var printDialog = new PrintPreviewDialog { Document = pd };
                Invoke(new MethodInvoker(() =>
                {
                    printDialog.ShowDialog();
                }));
            }

            if (!ImpressaoRapida)
            {
                progressBar1.Invoke(new MethodInvoker(() =>
                {
                    progressBar1.Value = 100;
                }));

                panelCarregando.Invoke(new MethodInvoker(() =>
                {
                    panelCarregando.Visible = false;
                }));
                panelPrincipal.Invoke(new MethodInvoker(() =>
                {
                    panelPrincipal.Visible = true;
                }));
            }

        }

        private void PrintTotalClientes_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (e.Graphics == null)
                return;

            // Loads the net value per client for the listed orders. Sorting descending by the
            // highest Ordem and reading from the end lists the clients by ascending Ordem.
            if (TbProdutos.Rows.Count == 0)
            {
                string Query2 = "SELECT SUM(vlNota - vlDesc) AS vlTotal, Apelido AS Ape" +
                                ",MAX(vendasPed.Ordem) AS ordemMax " +
                                "FROM vendasPed " +
                                "JOIN clientes ON vendasPed.IdCliente = clientes.codigo " +
                                $"WHERE vendasPed.codigo IN ({ApenasCodigos(ListPedidos)}) " +
                                "GROUP BY vendasPed.IdCliente, Apelido " +
                                "ORDER BY ordemMax DESC;";

                TbProdutos = MySql.ReadMySql(Query2, Venda);
            }

            string Fornecedor = "";
            string Valor = "";

            StringFormat alignment = new StringFormat
            {
                Alignment = StringAlignment.Far
            };

            DadosImpressao Impr = TipoPapelDefinido.Equals(TipoPapel.PapelTermico80) ? ConfigImpr.ImprTermica : ConfigImpr.ImprNormal;

            int QntPaginas = 0;

            // The summary is read on every page but drawn only on the last one.
            decimal VlNota = (decimal)TbClientes.Rows[0]["VlNota"];
            decimal VlPago = (decimal)TbClientes.Rows[0]["VlPago"];
            decimal VlDesc = (decimal)TbClientes.Rows[0]["VlDesc"];
            DateTime DataMax = (DateTime)TbClientes.Rows[0]["DataMax"];
            DateTime DataMin = (DateTime)TbClientes.Rows[0]["DataMin"];


            // As in the orders report, at most 61 clients go on a page.
            for (int i = TbProdutos.Rows.Count - 1; i >= 0; i--)
            {
                string NomeCliente = (string)TbProdutos.Rows[i]["Ape"];
                // Example: a 35-character name keeps its first 28 characters.
                if (NomeCliente.Length > 28)
                    NomeCliente = NomeCliente.Remove(28,NomeCliente.Length - 28);

                
                Valor += ((decimal)TbProdutos.Rows[i]["vlTotal"]).ToString() + "\n";
                Fornecedor += NomeCliente + "\n";

                //Após obter os valores, remover para não ser impresso denovo na proxima pagina
                TbProdutos.Rows.RemoveAt(i);
                QntPaginas++;
                if (QntPaginas > 60)
                {
                    break;
                }
            }


            int ImprWidth = configImpr.Width;
            int Y = ImprimirCabeçario(e) + 3;


            Point POS = new Point(Map(1, ImprWidth), Y);
            SolidBrush brush = new SolidBrush(Color.Black);


            // The period line is repeated at the top of every page.
            string Data = DataMin.ToShortDateString() + " ATÉ " + DataMax.ToShortDateString();
            Font font = new Font("Arial", 9, FontStyle.Bold);
            e.Graphics.DrawString("PERIODO: " + Data, font, brush, POS);
            Y += 14;
            ImprimirPontos(e, Y, brush);
            Y += 2;

            font = new Font("Arial", 9, FontStyle.Bold);

            POS = new Point((int)(ImprWidth * 0.01f), Y);
            // The same column is titled CLIENTE for sales and FORNECEDOR otherwise.
            if (Venda)
                e.Graphics.DrawString("CLIENTE", font, brush, POS);
            else
                e.Graphics.DrawString("FORNECEDOR", font, brush, POS);

            // Multiplying by 1 with Far alignment right-aligns the title and values at the full
            // width.
            POS = new Point((int)(ImprWidth * 1), Y);
            e.Graphics.DrawString("TOTAL", font, brush, POS, alignment);//Total

            Y += 14;
            ImprimirPontos(e, Y, brush);
            Y += 3;


            POS = new Point((int)(ImprWidth * 0.01f), Y);
            e.Graphics.DrawString(Fornecedor, font, brush, POS);

            POS = new Point((int)(ImprWidth * 1), Y);
            e.Graphics.DrawString(Valor, font, brush, POS, alignment);

            // Y moves down by the measured height of the name column, which has one line per
            // client.
            Y += (int)e.Graphics.MeasureString(Fornecedor, font).Height;
            ImprimirPontos(e, Y, brush);
            Y += 2;

            // A cancel request stops the job after this page has been drawn.
            if (Cancelar)
            {
                e.Cancel = true;
                return;
            }

            // If clients remain, the next page lists them, and the totals wait for the final page.
            if (TbProdutos.Rows.Count > 0)
            {
                e.HasMorePages = true;
                return;
            }

            font = new Font("Arial", Impr.FontCabeçario + 1, FontStyle.Bold);

            // The three discount lines use a font one point larger, so Y moves down by 70. The
            // single total line moves it down by 30.
            if (VlDesc > 0)
            {
                string ExibValor = $"TOTAL BRUTO: {VlNota}\n" +
                                   $"DESCONTO R$: {VlDesc}\n" +
                                   $"TOTAL PAGO: {VlPago}";

                POS = new Point(Map(100, ImprWidth), Y);
                e.Graphics.DrawString(ExibValor, font, brush, POS, alignment);
                Y += 70;
            }
            else
            {
                string ExibValor = $"TOTAL: {VlNota}";

                POS = new Point(Map(100, ImprWidth), Y);
                e.Graphics.DrawString(ExibValor, font, brush, POS, alignment);
                Y += 30;
            }


            // The footer message is centred below the totals whenever it is not empty.
            if (Impr.MsgInferior.Length > 0)
            {
                POS = new Point(ImprWidth / 2, Y);
                font = new Font("Arial", Impr.FontCabeçario, FontStyle.Bold);
                e.Graphics.DrawString(Impr.MsgInferior, font, brush, POS, new StringFormat { Alignment = StringAlignment.Center });
            }
        }


    }
}
