/*
 * Prints a per-client product report for a list of orders, one PrintPage call at a time.
 * ImprimirTotalProd builds the client query, picks the thermal or the normal page handler and the
 * printer, then prints or previews. Each handler loads the client rows only when TbClientes is
 * empty, works on its last row, fills TbProdutos with that client's items and removes rows as they
 * are drawn. TbClientes, TbProdutos, ImprimirTotal, VlTotal and ImpressaoAtual carry state between
 * calls, and HasMorePages continues the job; a query error, a null Graphics or Cancelar ends it.
 */
using static BrinoNor.Conf.ConfigGerais;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace BrinoNor.Impressao
{
    using System.Windows.Forms;


    public partial class Imprimir : Form
    {

        /// <summary>
        /// Draws one page of the detailed report, which lists each item line with its sale date.
        /// One client can span several pages: the product rows left in TbProdutos, or
        /// ImprimirTotal, carry the work over to the next call.
        /// </summary>
        private void PrintProdDetalhadoNormal_PrintPage(object? sender, PrintPageEventArgs e)
        {
            // Returning without setting HasMorePages ends the print job.
            if (e.Graphics == null) return;
            // An empty client table means a new job, so the clients are queried and the counters
            // and Volumes are reset.
            if (TbClientes.Rows.Count == 0)
            {
                TbClientes = MySql.ReadMySql(QueryCliente, Venda);
                // On a query error the handler returns without HasMorePages, so the job stops.
                if (MySql.Error) return;
                ImpressaoAtual = 1;
                QntImpressao = TbClientes.Rows.Count;
                Volumes = 0;
            }

            var rows = TbClientes.Rows;
            // Clients are taken from the end of the table, and each one is removed once its totals
            // are printed.
            DataRow linha = rows[rows.Count - 1];

            if (!ImpressaoRapida)
            {
                LbImprimindo.Invoke(() => { LbImprimindo.Text = $"IMPRIMINDO {ImpressaoAtual} DE {QntImpressao}"; });
            }
            string strData, strQuant, strUn, strDesc, strPreco, strSubTotal;
            strData = strQuant = strUn = strDesc = strPreco = strSubTotal = "";

            var configImpr = new ConfigImpr(TipoPapelDefinido, false);

            int Codigo = (int)linha["IdCli"];
            string Cliente = Codigo + " " + (string)linha["Ape"];
            string ender = (string)linha["Ender"];
            string bairro = (string)linha["Bairro"];
            string cidade = (string)linha["Cidade"];
            string estado = (string)linha["Estado"];
            // The number column is only read when Venda is set; otherwise it stays empty.
            string numero = Venda ? (string)linha["Numero"] : "";
            decimal vlTotal = (decimal)linha["VlNota"];
            decimal vlLiquido = (decimal)linha["VlLiquido"];
            decimal vlPago = (decimal)linha["VlPago"];
            decimal vlDesc = (decimal)linha["VlDesc"];
            bool Kg = (bool)linha["Kg"];
            DateTime DataMax = (DateTime)linha["DataMax"];
            DateTime DataMin = (DateTime)linha["DataMin"];

            // Products are queried only when a client starts. They are skipped while rows remain
            // from the previous page, and on a totals-only page (ImprimirTotal) left by the
            // overflow case below.
            if (!ImprimirTotal && TbProdutos.Rows.Count == 0)
            {
                if (!ImpressaoRapida && !Cancelar)
                {
                    LbImprimindo.Invoke(() => { LbImprimindo.Text = $"IMPRIMINDO {ImpressaoAtual} DE " + QntImpressao; });
                    // The progress value is a percentage of clients, e.g. client 2 of 4 gives
                    // (2/4)*100 = 50.
                    progressBar1.Invoke(() => { progressBar1.Value = (int)((float)ImpressaoAtual / (float)QntImpressao * 100); });
                }
                string addPorProd = "";
                // When ListIdProd is set, only those products are included.
                if (ListIdProd.Length > 0) addPorProd = " and IdProd in(" + ListIdProd + ")";

                string Order = ConfigGeral.Config_CompraVenda.ProdOrdemAlfabetica ? "Descricao" : "vendasItens.Id";

                // Rows are ordered newest date first. The loop below reads from the end, so the
                // oldest items print first.
                string queryProd = "select round(Quant,1) as 'Quant',dataVenda as 'Data',Unidade,Descricao,"
                                 + "vendasItens.Preco as 'Preco',round(sum(Quant * vendasItens.Preco), 2) as 'SubTotal',"
                                 + "vendasItens.codigo 'Codigo',id "
                                 + "from vendasItens join produtos on vendasItens.IdProd = produtos.codigo "
                                 + "join vendasped on vendasitens.codigo = vendasped.codigo"
                                 + $" where vendasPed.codigo in({ListPedidos}) and IdCliente = {Codigo} {addPorProd}"
                                 + " group by Id order by dataVenda desc," + Order + " desc";
                TbProdutos = MySql.ReadMySql(queryProd, Venda);
                if (MySql.Error) return;
                // The client row's totals come from whole orders. With a product filter, the total
                // is instead the sum of the filtered SubTotal values, and it is used at the totals
                // step.
                if (ListIdProd.Length > 0) VlTotal = TbProdutos.AsEnumerable().Sum(row => row.Field<decimal>("SubTotal"));
            }

            //PRIMEIRA PARTE DO RELATORIO (CABEÇARIO DA PAG.)

            int y = ImprimirCabeçarioImprNormal(e, configImpr) + 5;
            var Conf = ConfigImpr.ImprNormal;
            var blackBrush = new SolidBrush(Color.Black);
            var format = new StringFormat() { Alignment = StringAlignment.Far };

            int coordY2, height;
            coordY2 = y - 5;
            height = 25;

            var fontCliente = new Font("Arial", Conf.FontCliente, FontStyle.Bold);

            e.Graphics.DrawString("Nome: " + Cliente, fontCliente, blackBrush, new Point(10, y));
            // The line advance is measured on the client text alone; the label uses the same font,
            // so the height is the same.
            y += (int)e.Graphics.MeasureString(Cliente, fontCliente).Height;

            // The prefix is 7 characters long, so a length of 7 below means nothing has been
            // appended yet.
            string endereco = "Ender: ";
            if (ender.Length > 0) endereco += ender;
            // The bairro follows directly if no street was added, and after " - " otherwise, e.g.
            // "Ender: Rua A - Centro".
            if (bairro.Length > 0 && endereco.Length == 7) endereco += bairro;
            else if (bairro.Length > 0 && endereco.Length > 7) endereco += " - " + bairro;
            // The number is appended whenever anything follows the prefix, even when only the
            // bairro was added.
            if (endereco.Length > 7) endereco += " - " + numero;
            // With no street or bairro, the whole "Ender: " text is replaced by the city line;
            // otherwise the city goes on a new line.
            if (cidade.Length > 0 && endereco.Length == 7) endereco = "Cidade: " + cidade + " - " + estado;
            else if (cidade.Length > 0 && endereco.Length > 7) endereco += "\nCidade: " + cidade + " - " + estado;
            // The period goes on its own line when an address line exists. When all address fields
            // are empty, it follows "Ender: " directly.
            if (endereco.Length > 7) endereco += ("\nPeriodo: " + (DataMin.ToString("dd MMMM yyyy") + " Até " + DataMax.ToString("dd MMMM yyyy")).ToUpper());
            else endereco += ("Periodo: " + (DataMin.ToString("dd MMMM yyyy") + " Até " + DataMax.ToString("dd MMMM yyyy")).ToUpper());

            var fontEndereco = new Font("Arial", Conf.FontCabeçario, FontStyle.Bold);

            e.Graphics.DrawString(endereco, fontEndereco, blackBrush, new Point(10, y));
            var valueEndereco = e.Graphics.MeasureString(endereco, fontEndereco).Height;

            height += (int)valueEndereco;
            // The client box is at least 35 units tall, even for a one-line address.
            if (height < 35) height = 35;

            // The next y is derived from the box height, so the column headings start just below
            // the client box.
            y += height - 17;

            e.Graphics.DrawRectangle(new Pen(blackBrush), 5, coordY2, configImpr.Width, height);

            int coordY = y;
            int posicao = configImpr.Width;
            y += 2;

            // Each column's x position is a fraction of the printable width. Quant, Preço and
            // Total are right-aligned at their position through the Far format.
            e.Graphics.DrawString("Data", fontEndereco, blackBrush, new Point((int)(posicao * 0.05), y));
            e.Graphics.DrawString("Quant", fontEndereco, blackBrush, new Point((int)(posicao * 0.23), y), format);
            e.Graphics.DrawString("UN", fontEndereco, blackBrush, new Point((int)(posicao * 0.25), y));
            e.Graphics.DrawString("Descrição", fontEndereco, blackBrush, new Point((int)(posicao * 0.32), y));
            e.Graphics.DrawString("Preço", fontEndereco, blackBrush, new Point((int)(posicao * 0.82), y), format);
            e.Graphics.DrawString("Total", fontEndereco, blackBrush, new Point((int)(posicao * 0.97), y), format);
            y += 15;

            e.Graphics.DrawLine(new Pen(blackBrush), 5, y, posicao + 5, y);
            y += 4;

            fontEndereco = new Font("Arial", Conf.FontCabeçario, FontStyle.Bold);

            // Measuring two lines and halving the result gives the height of one text line,
            // including line spacing.
            var maxHeight = e.Graphics.MeasureString("0A,\n0A,", fontEndereco).Height / 2;
            float limitePagina = configImpr.Height - y;
            // This is the number of text lines that fit below the headings, e.g. 600 / 15 = 40
            // lines.
            int limiteImpresso = (int)(Math.Floor(limitePagina / maxHeight));
            int impresso = 0;

            //SEGUNDA PARTE DO RELATORIO (PRODUTOS)

            DateTime lastDate = TbProdutos.Rows.Count <= 0 ? new() : (DateTime)TbProdutos.Rows[TbProdutos.Rows.Count - 1]["Data"];
            DateTime currentDate;

            for (int i = TbProdutos.Rows.Count - 1; i >= 0; i--)
            {
                DataRow item = TbProdutos.Rows[i];
                currentDate = (DateTime)item["Data"];
                // A change of date adds an empty line to every column, so the columns stay
                // aligned. That line counts toward the page limit.
                if (currentDate.Date != lastDate.Date)
                {
                    strData += "\n";
                    strQuant += "\n";
                    strUn += "\n";
                    strDesc += "\n";
                    strPreco += "\n";
                    strSubTotal += "\n";
                    impresso++;

                    lastDate = currentDate;
                }

                strData += ((DateTime)item["Data"]).ToString("dd/MM") + "\n";
                // Under a culture with a comma decimal separator, "3,0" prints as "3". Quantities
                // are rounded to one decimal in the query.
                strQuant += ((decimal)item["Quant"]).ToString().Replace(",0", "") + "\n";
                // When the client row's Kg flag is set, every unit prints as KG.
                strUn += Kg ? "KG" + "\n" : (string)TbProdutos.Rows[i]["Unidade"] + "\n";
                strDesc += (string)item["Descricao"] + "\n";
                strPreco += ((decimal)item["Preco"]).ToString() + "\n";
                strSubTotal += ((decimal)item["SubTotal"]).ToString() + "\n";
                impresso++;

                // Printed rows are removed, so the next page continues with the rows that remain.
                TbProdutos.Rows.Remove(item);
                if (impresso >= limiteImpresso) break;
            }

            // Each column is one multi-line string drawn in a single call, so rows line up only
            // because every column gets exactly one line per item.
            e.Graphics.DrawString(strData, fontEndereco, blackBrush, new Point((int)(posicao * 0.05), y));
            e.Graphics.DrawString(strQuant, fontEndereco, blackBrush, new Point((int)(posicao * 0.23), y), format);
            e.Graphics.DrawString(strUn, fontEndereco, blackBrush, new Point((int)(posicao * 0.25), y));
            e.Graphics.DrawString(strDesc, fontEndereco, blackBrush, new Point((int)(posicao * 0.32), y));
            e.Graphics.DrawString(strPreco, fontEndereco, blackBrush, new Point((int)(posicao * 0.82), y), format);
            e.Graphics.DrawString(strSubTotal, fontEndereco, blackBrush, new Point((int)(posicao * 0.97), y), format);

            // The measured block height plus 20 gives the height of the product area when it is
            // not fixed.
            int alturaEndereco = (int)e.Graphics.MeasureString(strQuant, fontEndereco).Height + 20;
            y += alturaEndereco;

            // With a product filter, only the recomputed VlTotal is shown: discount and net value
            // are cleared, so the plain-total branch is used.
            if (ListIdProd.Length > 0)
            {
                vlTotal = VlTotal;
                vlDesc = 0;
                vlLiquido = 0;
            }

            string relTotal = "Total R$: " + vlTotal.ToString();
            string relDesconto = "";
            // addY is the height of the totals box: the smaller value fits one line and the larger
            // fits the two-line variants.
            float addY = 24.47f;
            if (vlDesc > 0)
            {
                relDesconto = "Total Bruto R$: " + vlTotal + "\n" + "Desconto R$: " + vlDesc;
                relTotal = "Total a Pagar R$: " + vlLiquido;
                addY = 50.61f;
            }
            else if (vlPago > 0 && vlLiquido > vlPago)
            {
                relDesconto = "Total Bruto R$: " + vlTotal + "\n" + "Total Pago R$: " + vlPago;
                relTotal = "Total Restante R$: " + (vlTotal - vlPago);
                addY = 50.61f;
            }

            float DefAlturaRet;

            // With a fixed product height, the box fills the rest of the page. Otherwise it fits
            // the printed lines, at least 30 units, plus the totals box.
            if (!ConfigImpr.TpImpr_Ter_A4_A5.AlturaFixaProdutos)
            {
                DefAlturaRet = Math.Max(alturaEndereco, 30) + addY;
            }
            else
            {
                DefAlturaRet = limitePagina;
            }

            // Cancelling asks the print system to drop the job; nothing else is drawn on this
            // page.
            if (Cancelar)
            {
                e.Cancel = true;
                return;
            }
            //	Há produtos para imprimir (próxima página):
            if (TbProdutos.Rows.Count > 0)
            {
                // The product box is closed on this page, and the client row stays in place so the
                // next page continues its products.
                e.Graphics.DrawRectangle(new Pen(blackBrush), 5, coordY, configImpr.Width, DefAlturaRet);
                e.HasMorePages = true;
                return;
            }
            //	Imprimiu mais produtos dos que caberiam em uma página:
            else if (impresso > 0 && maxHeight * impresso + addY >= limitePagina)
            {
                e.Graphics.DrawRectangle(new Pen(blackBrush), 5, coordY, configImpr.Width, DefAlturaRet);
                ImprimirTotal = true;
                e.HasMorePages = true;
                return;
            }
            // On the last page of a client, the product box leaves room for the totals box placed
            // at its lower right, 225 units wide.
            e.Graphics.DrawRectangle(new Pen(blackBrush), 5, coordY, configImpr.Width, DefAlturaRet - addY);

            var valueY = (float)coordY + (DefAlturaRet - addY);
            e.Graphics.DrawRectangle(new Pen(blackBrush), configImpr.Width - 220, valueY, 225, addY);

            if (vlDesc > 0 || (vlPago > 0 && vlLiquido > vlPago))
            {
                fontEndereco = new Font("Arial", Conf.FontCabeçario, FontStyle.Bold);
                // The two-line gross/discount or gross/paid text goes first, and the final figure
                // goes 27 units below it in a font one point larger.
                e.Graphics.DrawString(relDesconto, fontEndereco, blackBrush, new Point((int)(posicao * 0.97), (int)valueY + 3), format);

                fontEndereco = new Font("Arial", Conf.FontCabeçario + 1, FontStyle.Bold);
                e.Graphics.DrawString(relTotal, fontEndereco, blackBrush, new Point((int)(posicao * 0.97), (int)valueY + 30), format);
            }
            else
            {
                fontEndereco = new Font("Arial", Conf.FontCabeçario + 1, FontStyle.Bold);
                e.Graphics.DrawString(relTotal, fontEndereco, blackBrush, new Point((int)(posicao * 0.97), (int)valueY + 3), format);
            }

            // The client is finished: the totals-only flag is reset and the row is removed. Any
            // remaining client starts on a new page with a fresh product query, because TbProdutos
            // is now empty.
            ImprimirTotal = false;
            TbClientes.Rows.Remove(linha);
            if (TbClientes.Rows.Count > 0)
            {
                ImpressaoAtual++;
                e.HasMorePages = true;
                return;
            }
        }

        /// <summary>
        /// Starts the total-by-product report. It returns early when ImprimirDocumento reports the
        /// report as handled.
        /// </summary>
        public void ImprimirTotalProd()
        {
            if (this.ImprimirDocumento(TipoRelatorioImpressao.TotalProd))
                return;

            // One row per client across the selected orders, with summed note value, summed
            // discount, vlPago equal to their difference, and the first and last sale dates. The
            // page handlers read these rows.
            QueryCliente = "select apelido as 'Ape',ender,bairro,numero,cidade,estado,sum(vlNota) as 'vlNota',"
                         + "(sum(vlNota) - sum(vlDesc)) as 'vlPago',sum(vlDesc) as 'vlDesc',IdCliente 'IdCli',"
                         + "min(DataVenda) 'DataMin',max(DataVenda) 'DataMax' from clientes join vendasped "
                         + "on clientes.codigo = vendasped.IdCliente where vendasped.Codigo in(" + ListPedidos + ") group by vendasped.IdCliente";

            ImpressaoAtual = 1;
            // TbClientes is only queried on the first page, so this count is whatever the table
            // holds now; the handlers set it again when they load the clients.
            QntImpressao = TbClientes.Rows.Count;
            if (!ImpressaoRapida)
            {
                LbImprimindo.Invoke(() => { LbImprimindo.Text = "IMPRIMINDO 1 DE " + QntImpressao; });
            }

            var print = new PrintDocument();
            // Thermal 80 mm paper uses the compact handler below; any other paper uses the normal
            // handler.
            if (TipoPapelDefinido == TipoPapel.PapelTermico80)
            {
                print.PrintPage += PrintTotalProd_PrintPage;
            }
            else
            {
                print.PrintPage += PrintTotalProdNormal_PrintPage;
            }
            print.PrinterSettings.PrinterName = TipoPapelDefinido.Equals(TipoPapel.PapelTermico80) ? ConfigImpr.ImprTermica.NomeImpressora : ConfigImpr.ImprNormal.NomeImpressora;
            print.DefaultPageSettings.PaperSize = paperSize;
            // A printer name set on the form overrides the one from the paper configuration.
            if (Impressora.Length > 0) print.PrinterSettings.PrinterName = this.Impressora;

            // Unless preview is checked, the job goes straight to the printer. Otherwise the
            // preview dialog runs the same page handlers, invoked on the form's thread.
            if (!CbVisualizar.Checked)
            {
                print.Print();
            }
            else
            {
                PrintPreviewDialog printDialog = new() { Document = print };
                this.Invoke(() => { printDialog.ShowDialog(); });
            }

            if (!ImpressaoRapida)
            {
                panelCarregando.Invoke(() => { panelCarregando.Visible = false; });
                panelPrincipal.Invoke(() => { panelPrincipal.Visible = true; });
            }
        }

        //PARA CADA CLIENTE QUE IMPRIMIRA
        private void PrintTotalProd_PrintPage(object? sender, PrintPageEventArgs e)
        {

            if (e.Graphics == null) return;
            if (TbClientes.Rows.Count == 0)
            {
                TbClientes = MySql.ReadMySql(QueryCliente, Venda);
                ImpressaoAtual = 1;
                QntImpressao = TbClientes.Rows.Count;
            }
            // Unlike the detailed handler, the error flag is checked on every page, not only after
            // the client query.
            if (MySql.Error) return;
            var rows = TbClientes.Rows;

            DataRow linha = rows[rows.Count - 1];

            if (!ImpressaoRapida)
            {
                LbImprimindo.Invoke(() => { LbImprimindo.Text = $"IMPRIMINDO {ImpressaoAtual} DE {QntImpressao}"; });
            }

            //ESTILO DO RELATORIO
            string strQuant, strUn, strDesc, strPreco, strSubTotal;
            strQuant = strUn = strDesc = strPreco = strSubTotal = "";

            var imprData = TipoPapelDefinido.Equals(TipoPapel.PapelTermico80) ? ConfigImpr.ImprTermica : ConfigImpr.ImprNormal;

            string addPorProd = "";
            if (ListIdProd.Length > 0) addPorProd = " and IdProd in(" + ListIdProd + ")";

            int qtdProdutos = 0;

            int Codigo = (int)linha["IdCli"];
            string Cliente = ((int)linha["IdCli"]).ToString() + " " + (string)linha["Ape"];
            string ender = (string)linha["Ender"];
            string bairro = (string)linha["Bairro"];
            string numero = Venda ? (string)linha["Numero"] : "";
            decimal vlTotal = (decimal)linha["VlNota"];
            decimal vlPago = (decimal)linha["VlPago"];
            decimal vlDesc = (decimal)linha["VlDesc"];
            DateTime DataMax = (DateTime)linha["DataMax"];
            DateTime DataMin = (DateTime)linha["DataMin"];

            if (ImpressaoTermica)
            {
                // On thermal printing the client text is cut to 35 characters.
                if (Cliente.Length > 35) Cliente = Cliente.Substring(0, 35);
            }

            if (TbProdutos.Rows.Count == 0)//Nova página para produtos
            {
                if (!ImpressaoRapida && !Cancelar)
                {
                    LbImprimindo.Invoke(() => { LbImprimindo.Text = $"IMPRIMINDO {ImpressaoAtual} DE " + QntImpressao; });
                    progressBar1.Invoke(() => { progressBar1.Value = (int)(((float)ImpressaoAtual / (float)QntImpressao) * 100f); });
                }

                // Quantities and subtotals are summed per product and price, ordered by
                // description descending. Reading from the end prints them in ascending order.
                string queryProd = "select round(sum(Quant),1) 'Quant',Unidade,Descricao,vendasItens.Preco 'Preco',round(sum(Quant*vendasItens.Preco),2) as 'SubTotal' "
                                 + "from vendasItens join produtos on vendasItens.IdProd = produtos.codigo "
                                 + "join VendasPed on vendasItens.codigo = VendasPed.codigo"
                                 + $" where vendasItens.codigo in({ListPedidos}) and IdCliente = {Codigo} {addPorProd}"
                                 + " group by IdProd,Preco order by Descricao desc";
                TbProdutos = MySql.ReadMySql(queryProd, Venda);
                if (MySql.Error) return;
                if (ListIdProd.Length > 0) VlTotal = TbProdutos.AsEnumerable().Sum(row => row.Field<decimal>("SubTotal"));
            }

            for (int i = TbProdutos.Rows.Count - 1; i >= 0; i--)
            {

                string prod2 = (string)TbProdutos.Rows[i]["Descricao"];
                // On thermal printing descriptions are cut to 13 characters so they fit their
                // column.
                if (prod2.Length > 13 && ImpressaoTermica) prod2 = prod2.Substring(0, 13);

                strQuant += ((decimal)TbProdutos.Rows[i]["Quant"]).ToString().Replace(",0", "") + "\n";
                strUn += (string)TbProdutos.Rows[i]["Unidade"] + "\n";
                strDesc += prod2 + "\n";
                strPreco += ((decimal)TbProdutos.Rows[i]["Preco"]).ToString() + "\n";
                strSubTotal += ((decimal)TbProdutos.Rows[i]["SubTotal"]).ToString() + "\n";
                TbProdutos.Rows.RemoveAt(i);
                qtdProdutos++;
                // The check runs after the counter is incremented, so a page holds up to
                // MaxProdTermica + 1 items, e.g. 21 when the setting is 20.
                if (qtdProdutos > imprData.MaxProdTermica) break;
            }

            #region CALCULOS IMPRESSÃO DA DESCRIÇÃO DO SITE

            int Posicao = configImpr.Width;
            int y = ImprimirCabeçario(e) + 3;

            var blackBrush = new SolidBrush(Color.Black);

            // Column and label positions are obtained from Map with the printable width and a
            // position value.
            var coordinate = new Point(Map(0, Posicao), y);
            //PONTO CLIENTE
            var fontEndereco = new Font("Arial", imprData.FontCabeçario, FontStyle.Bold);
            e.Graphics.DrawString("CLIENTE:", fontEndereco, blackBrush, coordinate);

            coordinate = new Point(Map(22, Posicao), y);
            //PONTO MENOR QNTD
            fontEndereco = new Font("Arial", imprData.FontCliente, FontStyle.Bold);
            e.Graphics.DrawString(Cliente, fontEndereco, blackBrush, coordinate);

            // The line advance grows with the client font, e.g. font 10 gives 13 + (10 - 8) * 2 =
            // 17.
            y += 13 + (imprData.FontCliente - 8) * 2;

            coordinate = new Point(Map(0, Posicao), y);

            // The number is appended only when it is numeric and greater than zero.
            if (Global.E_numero(numero) && Convert.ToDecimal(numero) > 0) ender += " - N° " + numero;
            // An address under 36 characters takes one line. A longer one is broken at character
            // 27 of the address text, before the prefix is added, and reserves two lines.
            if (ender.Length > 0 && ender.Length < 36)
            {
                ender = "ENDER: " + ender;
                y += 15;
            }
            else if (ender.Length > 0 && ender.Length >= 27)
            {
                ender = "ENDER: " + ender.Insert(27, "\n");
                y += 30;
            }
            // The bairro goes on a new line after an address, or starts the text when there is
            // none.
            if (bairro.Length > 0 && ender.Length > 0)
            {
                ender += "\nBAIRRO: " + bairro;
                y += 15;
            }
            else if (bairro.Length > 0)
            {
                ender += "BAIRRO: " + bairro;
                y += 15;
            }
            if (ender.Length > 0) ender += "\n";

            // The period always closes the block. Month names are formatted with the idioma
            // culture and upper-cased.
            ender += "PERIODO: " + DataMin.ToString("dd/MMM/yyyy", idioma).ToUpper() + $" Até " + DataMax.ToString("dd/MMM/yyyy", idioma).ToUpper();

            fontEndereco = new Font("Arial", imprData.FontCabeçario, FontStyle.Bold);
            // The block is drawn at the y saved before the address lines were counted. The
            // increments above only reserve the space it takes.
            e.Graphics.DrawString(ender, fontEndereco, blackBrush, coordinate);
            y += 15;

            e.Graphics.DrawLine(new Pen(blackBrush), 0, y, Posicao, y);

            y += 5;

            fontEndereco = new Font("Arial", imprData.FontCabeçario, FontStyle.Bold);
            var format = new StringFormat() { Alignment = StringAlignment.Far };

            coordinate = new Point(Map(17, Posicao), y);
            e.Graphics.DrawString("QUANT", fontEndereco, blackBrush, coordinate, format);

            coordinate = new Point(Map(18, Posicao), y);
            e.Graphics.DrawString("UN", fontEndereco, blackBrush, coordinate);

            coordinate = new Point(Map(27, Posicao), y);
            e.Graphics.DrawString("PRODUTO", fontEndereco, blackBrush, coordinate);

            coordinate = new Point(Map(80, Posicao), y);
            e.Graphics.DrawString("PREÇO", fontEndereco, blackBrush, coordinate, format);

            coordinate = new Point(Map(100, Posicao), y);
            e.Graphics.DrawString("TOTAL", fontEndereco, blackBrush, coordinate, format);

            y += 15;
            e.Graphics.DrawLine(new Pen(blackBrush), 0, y, Posicao, y);
            y += 5;

            coordinate = new Point(Map(17, Posicao), y);
            e.Graphics.DrawString(strQuant, fontEndereco, blackBrush, coordinate, format);

            coordinate = new Point(Map(18, Posicao), y);
            e.Graphics.DrawString(strUn, fontEndereco, blackBrush, coordinate);

            coordinate = new Point(Map(27, Posicao), y);
            e.Graphics.DrawString(strDesc, fontEndereco, blackBrush, coordinate);

            coordinate = new Point(Map(80, Posicao), y);
            e.Graphics.DrawString(strPreco, fontEndereco, blackBrush, coordinate, format);

            coordinate = new Point(Map(100, Posicao), y);
            e.Graphics.DrawString(strSubTotal, fontEndereco, blackBrush, coordinate, format);

            // The separator under the items sits one measured block height below the start of the
            // columns.
            y += (int)e.Graphics.MeasureString(strQuant, fontEndereco).Height;
            e.Graphics.DrawLine(new Pen(blackBrush), 0, y, Posicao, y);
            y += 5;

            #endregion

            //CANCELAR IMPRESSÃO ENTÃO EXIT
            if (Cancelar)
            {
                e.Cancel = true;
                return;
            }

            fontEndereco = new Font("Arial", imprData.FontCabeçario, FontStyle.Bold);
            //HA PRODUTOS A IMPRIMIR
            if (TbProdutos.Rows.Count > 0)
            {
                e.HasMorePages = true;
                return;
            }

            // With a product filter, the total becomes the sum of the filtered subtotals, and the
            // discount and paid amounts are cleared.
            if (ListIdProd.Length > 0)
            {
                vlTotal = VlTotal;
                vlDesc = 0;
                vlPago = 0;
            }

            //TOTAL (VALOR DO PEDIDO)
            if (vlDesc > 0)
            {
                // With a discount, the amount due is vlPago, which the client query computes as
                // note total minus discount.
                string str = "TOTAL BRUTO: " + vlTotal + "\n" + "DESCONTO R$: " + vlDesc + "\n" + "TOTAL A PAGAR: " + vlPago;

                coordinate = new Point(Map(100, Posicao), y);
                e.Graphics.DrawString(str, fontEndereco, blackBrush, coordinate, format);

                y += 60;
            }
            else
            {
                fontEndereco = new Font("Arial", 9, FontStyle.Bold);

                string str = "TOTAL: " + vlTotal;

                coordinate = new Point(Map(100, Posicao), y);
                e.Graphics.DrawString(str, fontEndereco, blackBrush, coordinate, format);

                y += 30;
            }
            // The footer message, if configured, is centered on the page width below the totals.
            if (imprData.MsgInferior.Length > 0)
            {
                float px = e.Graphics.MeasureString(imprData.MsgInferior, fontEndereco).Width;

                coordinate = new Point((int)(Posicao / 2), y);

                fontEndereco = new Font("Arial", imprData.FontCabeçario, FontStyle.Bold);
                e.Graphics.DrawString(imprData.MsgInferior, fontEndereco, blackBrush, coordinate, new StringFormat() { Alignment = StringAlignment.Center });
            }

            // The finished client is removed; any remaining client starts on the next page with
            // its own product query.
            TbClientes.Rows.Remove(linha);
            if (TbClientes.Rows.Count > 0)
            {
                ImpressaoAtual++;
                e.HasMorePages = true;
                return;
            }
        }
    }
}
