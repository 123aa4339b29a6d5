/*
 * Builds and prints four kinds of order reports from MySQL data with System.Drawing.Printing: a
 * quantity sheet per order, a continuous item list grouped by client with box counts, a summed
 * product list, and a sheet of client nicknames. Most Imprimir methods build a query from the
 * filtered order codes and store it in QueryCliente, pick the printer, then print or open a
 * preview, and afterwards swap the loading panel back to the main panel when ImpressaoRapida is
 * off. The paged PrintPage handlers run once per page and load TbClientes or TbProdutos only when
 * the table is empty. They consume rows from the end of the table and set HasMorePages while rows
 * remain, so the tables act as the cursor between pages. Cancelar, ImpressaoAtual and QntImpressao
 * are shared with the progress label and bar, and ImprimirCabeçario draws the common header and
 * returns the Y where each page body starts.
 */
using static BrinoNor.Conf.ConfigGerais;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;


#pragma warning disable CS8632,CS8604,CS8602,CS8618,CA1416,CS8622
namespace BrinoNor.Impressao
{
    public partial class Imprimir : System.Windows.Forms.Form
    {
        #region Declarar Variaveis

        #endregion

        #region Filtrar lista de códigos
        /// <summary>
        /// Keeps only the comma-separated entries that parse as long, trimmed and rejoined with
        /// commas, so the result can go inside an SQL in(...) list; for example " 12, abc,7 ,"
        /// becomes "12,7". Null or empty input gives an empty string.
        /// </summary>
        private static string FiltrarCodigos(string? lista)
        {
            if (string.IsNullOrEmpty(lista))
            {
                return "";
            }
            return string.Join(",", lista.Split(',').Select(x => x.Trim()).Where(x => long.TryParse(x, out _)));
        }
        #endregion



        #region Impressão Quantidade Por Cliente
        /// <summary>
        /// Prints one quantity sheet per order in ListPedidos; the page handler reads QueryCliente,
        /// so the query must be set before PD.Print or the preview runs.
        /// </summary>
        public void ImprimirSomenteQnt()
        {
            // When ImprimirDocumento reports true for this report type, nothing below runs: no
            // query, no printer selection and no panel restore.
            bool retorno = ImprimirDocumento(TipoRelatorioImpressao.SomenteQnt);
            if (retorno)
                return;

            #region  Consulta SQL
            // One row per order with nickname, address fields, client code, order code and date.
            // The descending sort matters because the handler takes the last row first, so
            // printing starts with the lowest Ordem.
            QueryCliente = "select apelido as 'Ape',Bairro,Ender,Numero,clientes.Codigo 'IdCli'," +
                "vendasPed.codigo 'CodPed',DataVenda 'Data' from clientes"
                + " join vendasped on clientes.codigo = vendasped.IdCliente "
                + " where vendasped.Codigo in(" + FiltrarCodigos(ListPedidos) + ")"
                + " group by vendasped.codigo order by vendasped.Ordem desc,vendasped.codigo desc";


            #endregion

            PrintDocument PD = new PrintDocument();
            PD.PrintPage += PrintSomenteQnt_PrintPage;

            #region verificar se imprime na normal ou na matricial
            // Thermal 80 paper selects the thermal printer name; any other paper type uses the
            // normal printer.
            PD.PrinterSettings.PrinterName = TipoPapelDefinido.Equals(TipoPapel.PapelTermico80) ? ConfigImpr.ImprTermica.NomeImpressora : ConfigImpr.ImprNormal.NomeImpressora;
            #endregion

            #region Verificar se foi definida uma impressao exclusiva em outra impressora
            // A non-empty Impressora overrides the choice made from the paper type.
            if (Impressora.Length > 0)
            {
                PD.PrinterSettings.PrinterName = Impressora;
            }
            #endregion

            // Print runs the PrintPage handler directly; with CbVisualizar checked, the preview
            // dialog renders the pages instead and is shown through Invoke on the thread that owns
            // the form.
            if (!CbVisualizar.Checked)
            {
                PD.Print();
            }
            else
            {
                PrintPreviewDialog printDialog = new PrintPreviewDialog { Document = PD };
                Invoke(new MethodInvoker(() =>
                {
                    printDialog.ShowDialog();
                }));
            }

            // Runs after printing or the preview has returned; each visibility change goes through
            // the control's Invoke.
            if (!ImpressaoRapida)
            {
                #region Voltar
                panelCarregando.Invoke(new MethodInvoker(() =>
                {
                    panelCarregando.Visible = false;
                }));
                panelPrincipal.Invoke(new MethodInvoker(() =>
                {
                    panelPrincipal.Visible = true;
                }));
                #endregion

            }
        }
        /// <summary>
        /// Draws one page for the order in the last row of TbClientes. An order with more products
        /// than fit continues on the next page with the same header, and only when its products run
        /// out is the row removed and the next order started.
        /// </summary>
        private void PrintSomenteQnt_PrintPage(object sender, PrintPageEventArgs e)
        {
            #region verificar se ha instrução
            if (e.Graphics == null)
            {
                return;
            }
            #endregion

            #region Carregar Informações dos clientes
            // An empty TbClientes means a new run: the orders are read once, ImpressaoAtual
            // restarts at 1, and QntImpressao holds the number of orders shown in the status
            // label.
            if (TbClientes.Rows.Count == 0)
            {
                TbClientes = MySql.ReadMySql(QueryCliente, Venda, 1);
                ImpressaoAtual = 1;
                QntImpressao = TbClientes.Rows.Count;
            }
            System.Data.DataRowCollection rows = TbClientes.Rows;
            // The current order is always the last row; it stays in the table across continuation
            // pages and is removed only after its final page.
            System.Data.DataRow? TbClientesLinBD = rows[rows.Count - 1];
            if (!ImpressaoRapida)
            {
                LbImprimindo.Invoke(new MethodInvoker(() =>
                {
                    LbImprimindo.Text = $"IMPRIMINDO {ImpressaoAtual} DE {QntImpressao}";
                }));
            }
            #endregion

            #region Variaveis Cabeçario
            string Qnts = "";
            string Un = "";
            string Produto = "";
            // Font sizes and the bottom message come from the thermal settings on 80 mm thermal
            // paper and from the normal settings otherwise.
            DadosImpressao dadosImpr = TipoPapelDefinido.Equals(TipoPapel.PapelTermico80) ? ConfigImpr.ImprTermica : ConfigImpr.ImprNormal;
            #endregion
            int QntProdutos = 0;
            int CodPed = (int)TbClientesLinBD["CodPed"];
            string Cliente = (int)TbClientesLinBD["IdCli"] + " " + (string)TbClientesLinBD["Ape"];
            string ender = (string)TbClientesLinBD["Ender"];
            string Bairro = (string)TbClientesLinBD["Bairro"];
            // The street number is read only for sales; for purchases it stays empty and the
            // number check below adds nothing.
            string Numero = Venda ? (string)TbClientesLinBD["Numero"] : "";
            DateTime Data = (DateTime)TbClientesLinBD["Data"];
            string AddList = "";
            // A non-empty ListIdProd restricts the items to those product codes, passed through
            // the same numeric filter as the orders.
            if (ListIdProd.Length > 0)
            {
                AddList = " and IdProd in(" + FiltrarCodigos(ListIdProd) + ")";
            }
            #region Pegar Informações dos Produtos
            #region Converter Cliente Em Caso de ser Termica 
            // On thermal printing the code-plus-nickname text is cut to 35 characters; a
            // 40-character value keeps its first 35.
            if (ImpressaoTermica && Cliente.Length > 35)
            {
                Cliente = Cliente[..35];
            }
            #endregion




            #region Carregar Produtos
            // An empty TbProdutos means the previous order's items are used up, so the current
            // order's items are queried. Otherwise the rows left over from the previous page are
            // continued.
            if (TbProdutos.Rows.Count == 0)
            {
                #region Atualizar Status
                if (!ImpressaoRapida)
                {
                    if (!Cancelar)
                    {
                        LbImprimindo.Invoke(new MethodInvoker(() =>
                        {
                            LbImprimindo.Text = $"IMPRIMINDO {ImpressaoAtual} DE " + QntImpressao.ToString();
                        }));
                        progressBar1.Invoke(new MethodInvoker(() =>
                        {
                            // Percentage of orders reached, capped at the bar maximum; with
                            // ImpressaoAtual 3 of 8 it gives 3/8*100 = 37.5, cast to 37.
                            progressBar1.Value = Math.Min((int)((float)ImpressaoAtual / QntImpressao * 100f), progressBar1.Maximum);
                        }));
                    }
                }
                #endregion



                string OrdemImpr;
                // The configured ordering picks the sort column. Because rows are taken from the
                // end, the descending sort prints from A to Z, or in ascending item Id.
                if (ConfigGeral.Config_CompraVenda.ProdOrdemAlfabetica)

                {
                    OrdemImpr =  "Descricao";
                }
                else
                {
                    OrdemImpr = "vendasItens.Id";
                }

                #region  Query SQL
                // Quantities are rounded to one decimal, and the rows are grouped per item Id.
                string Query = "select round(Quant,1) as 'Quant',Unidade,Descricao,Id from vendasItens join produtos on vendasItens.IdProd = produtos.codigo"
                   + $" where vendasItens.codigo = {CodPed} {AddList}"
                   + " group by Id order by "+ OrdemImpr + " desc";
                #endregion

                TbProdutos = MySql.ReadMySql(Query, Venda, 1);
            }
            #endregion
            // Walks from the last row backwards so RemoveAt(i) never shifts a row not yet read.
            // Each row read is removed, and the break after the 31st item leaves the rest for the
            // next page.
            for (int i = TbProdutos.Rows.Count - 1; i >= 0; i--)

            {
                // With a comma decimal separator, 5,0 prints as 5 while 2,5 stays. The three
                // strings grow in step, one line per item, so the drawn columns line up row by
                // row.
                Qnts += ((decimal)TbProdutos.Rows[i]["Quant"]).ToString().Replace(",0", "") + "\n"; //tirar os ,0
                Un += (string)TbProdutos.Rows[i]["Unidade"] + "\n";
                Produto += (string)TbProdutos.Rows[i]["Descricao"] + "\n";
                TbProdutos.Rows.RemoveAt(i); // remover o produto carregado
                QntProdutos++;
                if (QntProdutos > 30)
                {
                    break;
                }
            }
            #endregion

            #region imprimir Cabeçario
            int width = configImpr.Width;
            // The header returns its last Y; the extra 3 leaves a small gap before the client
            // line.
            int PosY = ImprimirCabeçario(e) + 3;
            SolidBrush brush = new(Color.Black);

            #region COLOCAR O CLIENTE

            // The client label and value share one Y; PosY then moves by the measured height of
            // one line in the client font.
            Point Position = new(Map(0, width), PosY);
            Font Font = new("Arial", dadosImpr.FontCabeçario, (FontStyle.Bold));
            e.Graphics.DrawString("CLIENTE:", Font, brush, Position);

            Position = new(Map(22, width), PosY);
            Font = new("Arial", dadosImpr.FontCliente, (FontStyle.Bold));
            e.Graphics.DrawString(Cliente, Font, brush, Position);
            PosY += (int)e.Graphics.MeasureString("A", Font).Height;
            #endregion

            // Position is fixed here, so the whole address block is drawn at this Y, while PosY
            // below is advanced by fixed steps that stand for its lines.
            Position = new(Map(0, width), PosY);
            #region Colocar Endereço , Bairro , Número 

            #region Verificar Número
            // The number is appended only when Global.E_numero accepts it and its value is above
            // zero, so 0 or an empty number adds nothing.
            if (Global.E_numero(Numero) && Convert.ToDecimal(Numero) > 0)
            {
                ender += " - N° " + Numero;
            }
            #endregion

            #region Setar Endereço
            // Addresses under 36 characters stay on one line and add 15 to PosY. Longer ones get a
            // line break after the 27th character and add 30; a 40-character address splits into
            // 27 and 13 characters.
            if (ender.Length > 0 && ender.Length < 36)
            {
                ender = "ENDER: " + ender;
                PosY += 15;
            }
            else if (ender.Length > 0 && ender.Length >= 27)
            {
                ender = "ENDER: " + ender.Insert(27, "\n");
                PosY += 30;
            }
            #endregion

            #region Setar Bairro
            // With an address present, the district starts on its own line; without one, it
            // becomes the first line. Either way one more line of 15 is counted.
            if (Bairro.Length > 0 && ender.Length > 0)
            {
                ender += "\nBAIRRO: " + Bairro;
                PosY += 15;
            }
            else if (Bairro.Length > 0)
            {
                ender += "BAIRRO: " + Bairro;
                PosY += 15;
            }
            #endregion


            // Closes the address block so the date line starts on a new line.
            if (ender.Length > 0)
            {
                ender += "\n";
            }
            #endregion

            #region Colocar número do pedido e data
            if (Venda)
            {
                // The date uses the idioma culture and is upper-cased, and the order code is
                // padded to seven digits, so order 42 prints as 0000042. Only the label differs
                // between sale and purchase.
                ender += "DATA: " + Data.ToString("ddd, dd/MMM/yyyy", idioma).ToUpper();
                ender += "   Nº VENDA: " + CodPed.ToString().PadLeft(7, '0');
            }
            else
            {
                ender += "DATA: " + Data.ToString("ddd, dd/MMM/yyyy", idioma).ToUpper();
                ender += "   Nº COMPRA: " + CodPed.ToString().PadLeft(7, '0');

            }
            Font = new Font("Arial", dadosImpr.FontCabeçario, (FontStyle.Bold));
            e.Graphics.DrawString(ender, Font, brush, Position);
            // Only one step of 15 is added for the date line; the earlier steps already counted
            // the address lines.
            PosY += 15;
            #endregion

            #region Linha
            e.Graphics.DrawLine(new Pen(brush, 1), 0, PosY, width, PosY); //Desenhar a linha
            PosY += 5;
            #endregion

            #region Produtos Cabeçario
            Font = new Font("Arial", dadosImpr.FontCabeçario, (FontStyle.Bold));
            // Far alignment makes the text end at its position, so the quantities are
            // right-aligned against the unit column.
            StringFormat StringF = new()
            {
                Alignment = StringAlignment.Far
            };
            Position = new(Map(17, width), PosY);
            e.Graphics.DrawString("QUANT", Font, brush, Position, StringF);
            Position = new(Map(18, width), PosY);
            e.Graphics.DrawString("UN", Font, brush, Position);
            Position = new(Map(27, width), PosY);
            e.Graphics.DrawString("PRODUTO", Font, brush, Position);
            #endregion

            #region Linha 
            PosY += 15; //pulando linha
            e.Graphics.DrawLine(new Pen(brush, 1), 0, PosY, width, PosY); //Desenhar a linha
            PosY += 5; //pulando linha
            #endregion

            #region Colocar os Produtos
            Position = new(Map(17, width), PosY);
            e.Graphics.DrawString(Qnts, Font, brush, Position, StringF);
            Position = new(Map(18, width), PosY);
            e.Graphics.DrawString(Un, Font, brush, Position);
            Position = new(Map(27, width), PosY);
            e.Graphics.DrawString(Produto, Font, brush, Position);
            // The list height is measured from the unit string, which has one line per item like
            // the other two columns.
            PosY += (int)e.Graphics.MeasureString(Un, Font).Height;
            #endregion

            #region Linha
            e.Graphics.DrawLine(new Pen(brush, 1), 0, PosY, width, PosY); //Desenhar a linha
            PosY += 5; //pulando linha
            #endregion


            #region outras informações
            //Para verificar se o usuario saiu ou se o produto chegou no fim
            if (Cancelar)
            {
                // Cancelar, set by the cancel button, stops the whole job at this page.
                e.Cancel = true;
                return;
            }

            // Items of this order remain, so the client row is kept and another page is requested.
            // The next call repeats this order's header and continues its item list.
            if (TbProdutos.Rows.Count > 0)
            {
                ImpressaoAtual += 1;
                e.HasMorePages = true;
                return;
            }

            #region Colocar Mensagem Inferior

            // The bottom message is drawn only on each order's last page, centred on half the
            // paper width.
            if (dadosImpr.MsgInferior.Length > 0)
            {
                Position = new(width / 2, PosY);
                Font = new Font("Arial", dadosImpr.FontCabeçario, (FontStyle.Bold));
                e.Graphics.DrawString(dadosImpr.MsgInferior, Font, brush, Position, new StringFormat()
                {
                    Alignment = StringAlignment.Center
                });
            }
            #endregion
            #endregion


            #region Remover da lista
            // Removing the finished order makes the next row the current one, and the now empty
            // TbProdutos makes the next page load that order's items.
            TbClientes.Rows.Remove(TbClientesLinBD);
            #endregion
            #endregion

            #region Verificar se tem mais paginas
            // When no orders remain, HasMorePages stays false and the job ends.
            if (TbClientes.Rows.Count > 0)
            {
                ImpressaoAtual += 1;
                e.HasMorePages = true;
                return;
            }
            #endregion
        }
        #endregion

        #region Impressão Quantidades Completas
        /// <summary>
        /// Prints every item of the selected orders as one list grouped by client, with a box count
        /// per client and a grand total on the last page.
        /// </summary>
        private void ImprimirQuantCompleta()
        {
           string Query;
            // This variable first holds only the secondary sort column, which is appended after
            // the order sorting.
            if (ConfigGeral.Config_CompraVenda.ProdOrdemAlfabetica)

            {
                Query = "Descricao";
            }
            else
            {
                Query = "vendasItens.Id";
            }

            #region Definir Consulta SQL
            // The handler reads columns by position: 0 quantity, 1 unit, 2 description, 3
            // nickname, 4 client code, 6 ocupacao, plus convertQnt by name. Reordering the select
            // changes what each index reads.
            QueryCliente = "select round(quant,1),unidade,produtos.descricao,apelido,idCliente,id,ocupacao,convertQnt from"
                + " vendasItens "
                + "join vendasPed on vendasItens.codigo = vendasPed.codigo"
                + " join clientes on vendasPed.idCliente = clientes.codigo "
                + "join produtos on vendasItens.idProd = produtos.codigo"
                + " where vendasItens.codigo in(" + FiltrarCodigos(ListPedidos) + ")"
                + " group by id order by vendasped.Ordem desc,vendasItens.codigo desc," + Query+" desc";
            #endregion

            PrintDocument PD = new();
            PD.PrintPage += PrintQuantCompleta_PrintPage;

            #region verificar se imprime na normal ou na matricial
            // Thermal 80 paper selects the thermal printer name; any other paper uses the normal
            // printer.
            PD.PrinterSettings.PrinterName = TipoPapelDefinido.Equals(TipoPapel.PapelTermico80) ? ConfigImpr.ImprTermica.NomeImpressora : ConfigImpr.ImprNormal.NomeImpressora;
            #endregion

            // Prints directly, or shows the preview through Invoke on the form's thread.
            if (!CbVisualizar.Checked)
            {
                PD.Print();
            }
            else
            {
                PrintPreviewDialog printDialog = new() { Document = PD };
                Invoke(new MethodInvoker(() =>
                {
                    printDialog.ShowDialog();
                }));
            }

            #region Voltar
            // Restores the main panel after printing or preview when ImpressaoRapida is off.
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

            #endregion
        }
        /// <summary>
        /// Fills one page with client blocks taken from the end of TbProdutos. A page ends only at
        /// a client boundary after more than 30 item lines, and the leftover rows carry over to the
        /// next call.
        /// </summary>
        private void PrintQuantCompleta_PrintPage(object sender, PrintPageEventArgs e)
        {
            #region verificar se ha instrução
            if (e.Graphics == null)
            {
                return;
            }
            #endregion


            #region Carregar TbProdutos
            // An empty table starts a run: the items are read once, and the box total, progress
            // counter and page number are reset. On a read error the handler returns without
            // drawing.
            if (TbProdutos.Rows.Count == 0)
            {
                TbProdutos = MySql.ReadMySql(QueryCliente, Venda, 1);
                if (MySql.Error)
                {
                    return;
                }
                TotalCaixas = 0;
                ImpressaoAtual = 1;
                PaginaAtual = 1;
                // QntImpressao counts item rows, so the progress shown below is based on items.
                QntImpressao = TbProdutos.Rows.Count;
                if (!ImpressaoRapida)
                {
                    panelPrincipal.Invoke(new MethodInvoker(() =>
                    {
                        panelPrincipal.Visible = false;
                    }));
                    panelCarregando.Invoke(new MethodInvoker(() =>
                    {
                        panelCarregando.Visible = true;
                    }));
                    LbImprimindo.Invoke(new MethodInvoker(() =>
                    {
                        LbImprimindo.Text = $"Imprimindo 0 de 100%";
                    }));
                }
            }
            #endregion

            // Tamanho counts the item lines on this page and is compared with limmit only when a
            // client block closes.
            int Tamanho = 0; //A quantidade de linhas no archive
            int limmit = 30; //o limite de linha em cada paginas tambem conhecido como comprimento

            #region Variaveis Cliente e Cidade
            /*cliente ultimo da tablea e cidade*/
            System.Data.DataRowCollection rows = TbProdutos.Rows;

            // The starting client is the one in the last row, which is the first row consumed.
            string Cliente = (string)rows[rows.Count - 1][3];
            System.Data.DataRowCollection rows2 = TbProdutos.Rows;
            int TbCliente = (int)rows2[rows2.Count - 1][4]; /*codCLiente ultimo da tablea*/
            // Archive collects the whole page text, which is drawn in a single call at the end.
            string Archive = "";/*lista que ira inserir os pedidos*/


            // L1 holds the item lines of the client being collected.
            string L1 = "";
            #endregion

            #region Variaveis Cabeçario 
            DadosImpressao dadosImpr = TipoPapelDefinido.Equals(TipoPapel.PapelTermico80) ? ConfigImpr.ImprTermica : ConfigImpr.ImprNormal;
            /*Dados*/
            string separador = "--------------------------------------------";
            #endregion

            #region Variaveis usadas no Looping
            // Sum of quantity divided by ocupacao for the current client, rounded up when the
            // block closes.
            decimal CaixasCliente = 0; /*total de caixas do cliente atual*/

            #region Pegar as informações que estãp no datatable
            // Rows are read backwards and removed as they are consumed. At a client change the
            // index is stepped back, so the same row is read again as the new client's first item.
            for (int i = TbProdutos.Rows.Count - 1; i >= 0; i--)
            {
                decimal tmLata = Convert.ToDecimal(TbProdutos.Rows[i][6].ToString());
                decimal absQnt = Convert.ToDecimal(TbProdutos.Rows[i][0].ToString()); /*quant*/
                string absUn = (string)TbProdutos.Rows[i][1]; /*unidade*/
                string absDescricao = (string)TbProdutos.Rows[i][2]; /*Descricao*/
                string absNomeCli = (string)TbProdutos.Rows[i][3]; /*cliente*/
                int absCodCli = (int)TbProdutos.Rows[i][4]; /*CodCliente*/
                string absConvert = (string)TbProdutos.Rows[i]["convertQnt"];
                if (absConvert.Length > 0)
                {
                    // convertQnt holds two numbers separated by ';'. With 1;12 and quantity 30: Cx
                    // = floor(30*1/12) = 2 and the rest is 30*1 - 12*2 = 6, printed as 2 followed
                    // by the item's unit, then -6 UN.
                    decimal ConvertRe = Convert.ToDecimal(absConvert.Split(';')[0]);
                    decimal ConvertPara = Convert.ToDecimal(absConvert.Split(';')[1]);
                    decimal Cx = Math.Floor(absQnt * ConvertRe / ConvertPara);
                    decimal Un = (absQnt * ConvertRe) - (ConvertPara * Cx);
                    absConvert = $"{Math.Round(Cx, 0)} {absUn}-{Math.Round(Un)} UN";
                }
                #endregion

                #region condição para verificar se tem mais de um produto e se ele é maior que o limmite

                /*Verificación do hud se o identificador atual é igual ao da tablea*/
                if (TbCliente == absCodCli)
                {
                    /*Assim ele ira adicionar o produto dentro da variavel L1*/
                    L1 += $"{absQnt.ToString().PadLeft(6)} {absUn} {absDescricao}  {absConvert}\n";

                    // The quantity is padded to six characters, so with the fixed-width font the
                    // unit and description start in the same column.
                    Tamanho += 1; /*Adicionar um no tamanho*/
                    /*tmLata = tamanho da lata*/
                    if (tmLata > 0) /*se tiver calcular e contabilizar as caixas do cliente*/
                    {
                        // Rows with ocupacao of zero or less add no boxes. Quantities 10 and 3
                        // with ocupacao 4 add 2.5 and 0.75, which round up to 4 boxes.
                        CaixasCliente += (absQnt / tmLata);
                    }

                    TbProdutos.Rows.RemoveAt(i); /*removendo o produto da tablea*/


                    if (!Cancelar) //Verificar se foi Cancelado
                    {
                        if (!ImpressaoRapida)
                        {
                            // Percentage of item rows reached; 25 of 200 rows gives 12.
                            // ImpressaoAtual advances only while ImpressaoRapida is off and the
                            // job is not cancelled.
                            var Porcentagen = (int)((float)ImpressaoAtual / QntImpressao * 100f);
                            LbImprimindo.Invoke(new MethodInvoker(() =>
                            {
                                LbImprimindo.Text = $"Imprimindo " + Porcentagen.ToString() + " de 100%";
                            }));
                            progressBar1.Invoke(new MethodInvoker(() =>
                            {
                                progressBar1.Value = Porcentagen;
                            }));
                            ImpressaoAtual += 1;
                        }
                    }

                    /*Verificar se ja Leu As Linhas que tinha dentro da tabela*/
                    if (TbProdutos.Rows.Count == 0)
                    {
                        /*Calcular Total da caixas*/
                        int TotalCaixasArredon = (int)Math.Ceiling(CaixasCliente);
                        // The last row has just been consumed, so the final client's block is
                        // closed here, because the else branch below is not reached again.
                        TotalCaixas += (decimal)TotalCaixasArredon;
                        if (Venda)
                        {
                            Archive += $"{separador}\nCLIENTE: {absNomeCli} CX:{TotalCaixasArredon}\n{separador}\n{L1}";
                        }
                        else
                        {
                            Archive += $"{separador}\nFORN: {absNomeCli} CX:{TotalCaixasArredon}\n{separador}\n{L1}";
                        }
                    }
                }
                #endregion
                #region Executar quando o cliente acabar
                else
                {
                    /*Calcular Total da caixas*/
                    int TotalCaixasArredon = (int)Math.Ceiling(CaixasCliente);
                    // A different client code closes the previous block: its rounded boxes join
                    // TotalCaixas, and its header and item lines go to Archive, labelled CLIENTE
                    // for sales and FORN otherwise.
                    TotalCaixas += (decimal)TotalCaixasArredon;
                    if (Venda)
                    {
                        Archive += $"{separador}\nCLIENTE: {Cliente} CX:{TotalCaixasArredon}\n{separador}\n{L1}";
                    }
                    else
                    {
                        Archive += $"{separador}\nFORN: {Cliente} CX:{TotalCaixasArredon}\n{separador}\n{L1}";
                    }

                    TbCliente = absCodCli; //Atualizar para o novo codigo
                    Cliente = absNomeCli; //Atualizar para o nome do novo cliente
                    // Pairs with the loop's i-- so the row that triggered the change is read
                    // again, now matching the new client.
                    i++; /*Voltar o i para ler a mesma linha com o novo cliente*/

                    L1 = ""; /*Zerar o L1, pois esta direcionado para o cliente passado*/
                    /*Zerar as caixas do cliente, pois voltara para o primeiro passo que é verificar o total de caixas */
                    CaixasCliente = 0;

                    /*Verificar se o tamanho atual da linha está maior que o comprimento limite do papel*/
                    if (Tamanho > limmit)
                    {
                        // The page is cut only here, after a complete block, when more than 30
                        // item lines were collected, so a single client's block is never split
                        // across pages.
                        break;
                    }
                }
                #endregion
            }
            #endregion

            #region Criar Cabeçario
            int width = configImpr.Width;


            // The body text starts right at the Y returned by the header.
            int PosY = ImprimirCabeçario(e);/*continuacão de onde o codigo parou.  O ultimo Y */
            Point Position = new(Map(80, width), PosY);
            SolidBrush brush = new(Color.Black);
            // A fixed-width font keeps the padded quantity column aligned.
            Font Font = new("Lucida Sans Typewriter", dadosImpr.FontCabeçario, (FontStyle.Bold));
            #endregion

            #region outras linhas

            // Adds a closing separator under the last block, followed by the page number.
            Archive += separador; /*Esta colocando este separador novamente, para ficar em baixo já q o ddo de cima q o incia*/
            Archive += $"\nPagina {PaginaAtual}";

            #region Verificar se o numero de paginas 
            // Another page is requested while rows remain and the job is not cancelled. Otherwise
            // the grand box total follows the page number on this final page.
            if (!Cancelar && TbProdutos.Rows.Count > 0) //verificar se ainda restam produtos na tablea
            {
                e.HasMorePages = true; //adicionar uma nova pagina
            }
            else
            {
                Archive = Archive + "       Total Caixas: " + TotalCaixas;
            }
            #endregion
            #endregion

            #region Imprimeir o Texto Ja adicionado na lista de archivo do codigo
            Position = new(Map(2, width), PosY);
            e.Graphics.DrawString(Archive, Font, brush, Position);
            // PaginaAtual is shared state, so the next call prints the following page number.
            PaginaAtual += 1;
            #endregion
        }
        #endregion

        #region Impressão Soma de Produtos
        /// <summary>
        /// Prints the summed quantity of each product across the selected orders.
        /// </summary>
        public void ImprimirSomaProduto()
        {
            #region Definir Consulta SQL
            // One row per product, with quantities summed and then rounded to one decimal. Sorting
            // by description descending and reading from the end prints from A to Z.
            QueryCliente = "select round(sum(quant),1) Quant,Unidade,descricao from vendasItens "
                       + "join produtos on vendasItens.IdProd = produtos.codigo"
                       + " where vendasItens.Codigo in(" + FiltrarCodigos(ListPedidos) + ")"
                       + " group by produtos.codigo order by descricao desc";
            #endregion
            PrintDocument PD = new();
            PD.PrintPage += PrintSomaProduto_PrintPage;

            #region verificar se imprime na normal ou na matricial
            PD.PrinterSettings.PrinterName = TipoPapelDefinido.Equals(TipoPapel.PapelTermico80) ? ConfigImpr.ImprTermica.NomeImpressora : ConfigImpr.ImprNormal.NomeImpressora;
            #endregion

            #region Verificar se foi definida uma impressao exclusiva em outra impressora
            // A non-empty Impressora overrides the printer chosen from the paper type.
            if (Impressora.Length > 0)
            {
                PD.PrinterSettings.PrinterName = Impressora;
            }
            #endregion

            if (!CbVisualizar.Checked)
            {
                PD.Print();
            }
            else
            {
                PrintPreviewDialog printDialog = new() { Document = PD };
                Invoke(new MethodInvoker(() =>
                {
                    printDialog.ShowDialog();
                }));
            }

            if (!ImpressaoRapida)
            {
                #region Voltar
                panelCarregando.Invoke(new MethodInvoker(() =>
                {
                    panelCarregando.Visible = false;
                }));
                panelPrincipal.Invoke(new MethodInvoker(() =>
                {
                    panelPrincipal.Visible = true;
                }));
                #endregion

            }
        }
        /// <summary>
        /// Uses the same column layout as the per-order sheet, without the client block, and fits
        /// up to 51 products per page.
        /// </summary>
        private void PrintSomaProduto_PrintPage(object sender, PrintPageEventArgs e)
        {
           if (e.Graphics == null)
            {
                return;
            }

            #region Variaveis Cabeçario
            string Qnts = "";
            string Un = "";
            string Produto = "";
            int QntProdutos = 0;
            DadosImpressao dadosImpr = TipoPapelDefinido.Equals(TipoPapel.PapelTermico80) ? ConfigImpr.ImprTermica : ConfigImpr.ImprNormal;
            #endregion

            #region Pegar Informações dos Produtos

            #region Carregar Produtos
            // The product totals are read only when the table is empty, which is on the first
            // page; later pages continue with the remaining rows.
            if (TbProdutos.Rows.Count == 0)
            {
                #region Atualizar Status
                if (!ImpressaoRapida)
                {
                    if (!Cancelar)
                    {
                        LbImprimindo.Invoke(new MethodInvoker(() =>
                        {
                            LbImprimindo.Text = $"IMPRIMINDO {ImpressaoAtual} DE " + QntImpressao.ToString();
                        }));
                    }
                }
                #endregion
                TbProdutos = MySql.ReadMySql(QueryCliente, Venda, 1);
            }
            #endregion
            // Backward walk with removal; the break after the 51st row leaves the rest for the
            // next page.
            for (int i = TbProdutos.Rows.Count - 1; i >= 0; i--)

            {
                Qnts += ((decimal)TbProdutos.Rows[i]["Quant"]).ToString().Replace(",0", "") + "\n"; //tirar os ,0
                Un += (string)TbProdutos.Rows[i]["Unidade"] + "\n";
                Produto += (string)TbProdutos.Rows[i]["Descricao"] + "\n";
                TbProdutos.Rows.RemoveAt(i); // remover o produto carregado
                QntProdutos++;
                if (QntProdutos > 50)
                {
                    break;
                }
            }
            #endregion

            #region imprimir Cabeçario
            int width = configImpr.Width;

            int PosY = ImprimirCabeçario(e) + 3;
            SolidBrush brush = new(Color.Black);

            #region Produtos Cabeçario
            Font Font = new("Arial", dadosImpr.FontCabeçario, (FontStyle.Bold));
            StringFormat StringF = new()
            {
                Alignment = StringAlignment.Far
            };
            Point Position = new(Map(17, width), PosY);
            e.Graphics.DrawString("QUANT", Font, brush, Position, StringF);
            Position = new(Map(18, width), PosY);
            e.Graphics.DrawString("UN", Font, brush, Position);
            Position = new(Map(27, width), PosY);
            e.Graphics.DrawString("PRODUTO", Font, brush, Position);
            #endregion

            #region Linha 
            PosY += 15; //pulando linha
            e.Graphics.DrawLine(new Pen(brush, 1), 0, PosY, width, PosY); //Desenhar a linha
            PosY += 5; //pulando linha
            #endregion

            #region Colocar os Produtos
            Position = new(Map(17, width), PosY);
            e.Graphics.DrawString(Qnts, Font, brush, Position, StringF);
            Position = new(Map(18, width), PosY);
            e.Graphics.DrawString(Un, Font, brush, Position);
            Position = new(Map(27, width), PosY);
            e.Graphics.DrawString(Produto, Font, brush, Position);
            PosY += (int)e.Graphics.MeasureString(Un, Font).Height;
            #endregion

            #region Linha
            e.Graphics.DrawLine(new Pen(brush, 1), 0, PosY, width, PosY); //Desenhar a linha
            PosY += 5; //pulando linha
            #endregion


            #region outras informações
            //Para verificar se o usuario saiu ou se o produto chegou no fim
            if (Cancelar)
            {
                e.Cancel = true;
                return;
            }

            // Rows left over mean another page; the bottom message is drawn only on the last page.
            if (TbProdutos.Rows.Count > 0)
            {
                ImpressaoAtual += 1;
                e.HasMorePages = true;
                return;
            }

            #region Colocar Mensagem Inferior

            if (dadosImpr.MsgInferior.Length > 0)
            {
                Position = new(width / 2, PosY);
                Font = new Font("Arial", dadosImpr.FontCabeçario, (FontStyle.Bold));
                e.Graphics.DrawString(dadosImpr.MsgInferior, Font, brush, Position, new StringFormat()
                {
                    Alignment = StringAlignment.Center
                });
            }
            #endregion
            #endregion
            #endregion

        }

        #endregion

        #region Impressão Etiqueta De nome
        /// <summary>
        /// Prints one label page of client nicknames for the selected orders.
        /// </summary>
        public void ImprimirEtiquetaNome()
        {
            #region Atualizar Status
            if (!ImpressaoRapida)
            {
                if (!Cancelar)
                {
                    LbImprimindo.Invoke(new MethodInvoker(() =>
                    {
                        LbImprimindo.Text = $"IMPRIMINDO 1 de 1";

                    }));
                    progressBar1.Invoke(new MethodInvoker(() =>
                    {
                        progressBar1.Value = 0;
                    }));
                }
            }
            #endregion

            #region Imprimir
            PrintDocument PD = new();
            PD.PrintPage += PrintEtiquetaNome_PrintPage;
            // Starts from the label printer configured under TpImpr_Ter_A4_A5, replaced by
            // Impressora when that is set.
            PD.PrinterSettings.PrinterName = ConfigImpr.TpImpr_Ter_A4_A5.NomeImprEtiqueta;

            #region Verificar Se foi informada um impressora diferente para imprimir em ernveis de produto
            if (Impressora.Length > 0)
            {
                PD.PrinterSettings.PrinterName = Impressora;
            }
            #endregion

            if (!CbVisualizar.Checked)
            {
                PD.Print();
            }
            else
            {
                PrintPreviewDialog printDialog = new() { Document = PD };
                Invoke(new MethodInvoker(() =>
                {
                    printDialog.ShowDialog();
                }));
            }
            #endregion

            #region Voltar
            if (!ImpressaoRapida)
            {
                progressBar1.Invoke(new MethodInvoker(() =>
                {
                    // The bar is set to 100 once printing or the preview has returned.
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
            #endregion
        }
        /// <summary>
        /// Queries and draws on every call and never sets HasMorePages, so the whole list goes on
        /// one page, in ascending Ordem and order code.
        /// </summary>
        private void PrintEtiquetaNome_PrintPage(object sender, PrintPageEventArgs e)
        {
            #region verificar se ha instrução
            if (e.Graphics == null)
            {
                return;
            }
            #endregion

            string Query = $"select Apelido as 'Ape' from vendasPed join clientes on vendasPed.IdCliente = clientes.codigo where vendasPed.codigo in({FiltrarCodigos(ListPedidos)})"
            + " group by vendasPed.codigo order by vendasped.Ordem,vendasPed.codigo";

            TbProdutos = MySql.ReadMySql(Query, Venda, 1);
            int PosY = 0;
            Font fonte = new("Arial", 9, (FontStyle.Bold));
            SolidBrush brush = new(Color.Black);


            for (int i = 0; i < TbProdutos.Rows.Count; i++)
            {
                string Apelido = (string)TbProdutos.Rows[i]["Ape"];
                // Each nickname is cut to 10 characters and drawn 20 units below the previous one,
                // at x 10.
                if (Apelido.Length > 10)
                {
                    Apelido = Apelido[..10];
                }
                e.Graphics.DrawString(Apelido, fonte, brush, 10, PosY);
                PosY += 20;
            }
        }

        #endregion


        #region Cancelar
        /// <summary>
        /// Only raises the flag. The page handlers check Cancelar: the per-order and summed reports
        /// then cancel the print job, and the grouped report stops requesting pages.
        /// </summary>
        private void BtCancelar_Click(object sender, System.EventArgs e)
        {
            Cancelar = true;
            LbImprimindo.Text = $"CANCELANDO...";
        }
        #endregion

        /// <summary>
        /// Draws the shared page header and returns the Y below it, or -1 when there is no
        /// Graphics.
        /// </summary>
        public static int ImprimirCabeçario(PrintPageEventArgs e)
        {
            #region verificar se ha instrução
            if (e.Graphics == null)
            {
                return -1;
            }
            #endregion

            #region carregar Cabeçario

            // The header always uses the ImprTermica data, whatever paper type the report chose.
            DadosImpressao DadosImpr = ConfigImpr.ImprTermica;
            int width = configImpr.Width;
            int PosY = 0;
            int PosX = 0;
            Font Font = new("Arial", DadosImpr.FontNome, (FontStyle.Bold));
            SolidBrush brush = new(Color.Black);

            #region Colocar Imagem
            if (DadosImpr.TipoCabeçario.Equals(TipoCabeçario.Logo))
            {
                // The stored path uses #*# in place of backslashes.
                string x = DadosImpr.PathLogo.Replace("#*#", "\\");
                if (File.Exists(x)) //Verificar se existe
                {
                    Image OldImg = Image.FromFile(x);
                    Image Img;
                    //Verificar se a nova imagem vai ser mais larga q a medida do papel
                    if (OldImg.Width > configImpr.Width || OldImg.Height > 100)
                    {
                        // Images wider than the paper or taller than 100 are passed to
                        // RedimensionarImagem with configImpr; smaller ones are drawn as loaded.
                        Img = RedimensionarImagem(OldImg, configImpr);
                    }
                    else
                    {
                        Img = OldImg;
                    }
                    // The image is centred horizontally at Y 15, and the body moves to 20 below
                    // the image height. A missing file leaves PosY at 0 and draws nothing.
                    e.Graphics.DrawImage(Img, width / 2 - Img.Width / 2, 15);
                    PosY = Img.Height + 20;
                }
            }
            else if (DadosImpr.Nome.Length > 0)
            {
                //NOME DA EMPRESA
                SizeF stringSize = e.Graphics.MeasureString(DadosImpr.Nome, Font);
                // Without a logo header, the name is centred using its measured width.
                e.Graphics.DrawString(DadosImpr.Nome, Font, brush, new Point((int)(configImpr.Width / 2f - stringSize.Width / 2f), PosY));
                PosY += (int)stringSize.Height;
            }
            #endregion



            #region Colocar contatinfos
            string ContatoInfo = "";
            // Address, district and city are joined with "  -  ", and the UF plus a line break is
            // added only if at least one of them exists.
            if (DadosImpr.Ender.Length > 0)
            {
                ContatoInfo += DadosImpr.Ender + "  -  ";
            }
            if (DadosImpr.Bairro.Length > 0)
            {
                ContatoInfo += DadosImpr.Bairro + "  -  ";
            }
            if (DadosImpr.Municipio.Length > 0)
            {
                ContatoInfo += DadosImpr.Municipio + "  -  ";
            }
            if (ContatoInfo.Length > 0)
            {
                ContatoInfo += DadosImpr.Uf + "\n";
            }
            else
            {
                ContatoInfo = "";
            }
            if (DadosImpr.Cel_1.Length > 0)
            {
                ContatoInfo += "CONTATO: " + DadosImpr.Cel_1;
                if (DadosImpr.MostrarFrenteCel_1.Length > 0)
                {
                    ContatoInfo += "  " + DadosImpr.MostrarFrenteCel_1;
                }
            }
            // The second phone prints only when the first exists, and the third only when the
            // second exists. With only Cel_2 and Cel_3 set, just Cel_3 prints, on a new line.
            if (DadosImpr.Cel_1.Length > 0 && DadosImpr.Cel_2.Length > 0)
            {
                ContatoInfo += "\nCONTATO: " + DadosImpr.Cel_2;
                if (DadosImpr.MostrarFrenteCel_2.Length > 0)
                {
                    ContatoInfo += "  " + DadosImpr.MostrarFrenteCel_2;
                }
            }
            if (DadosImpr.Cel_2.Length > 0 && DadosImpr.Cel_3.Length > 0)
            {
                ContatoInfo += "\nCONTATO: " + DadosImpr.Cel_3;
                if (DadosImpr.MostrarFrenteCel_3.Length > 0)
                {
                    ContatoInfo += "  " + DadosImpr.MostrarFrenteCel_3;
                }
            }
            if (DadosImpr.Email.Length > 0)
            {
                ContatoInfo += "\nEMAIL: " + DadosImpr.Email;
            }
            #endregion




            #region Verificar se existe ContatoInfos
            // With no contact text, the header ends at the logo or name and no separator line is
            // drawn.
            if (ContatoInfo.Length == 0)
            {
                return PosY;
            }
            #endregion
            #region Colocar ContatoInfos
            Font = new Font("Arial", DadosImpr.FontCabeçario, (FontStyle.Bold));
            e.Graphics.DrawString(ContatoInfo, Font, brush, new Point(PosX, PosY));
            // The contact text is left-aligned at x 0. PosY moves by its measured height, and the
            // separator line is drawn at that Y, which is the value callers receive.
            PosY += (int)e.Graphics.MeasureString(ContatoInfo, Font).Height;
            #endregion

            e.Graphics.DrawLine(new Pen(brush, 1), 0, PosY, width, PosY); //Desenhar a linha
            #endregion

            #region Retornar o Y da atual posição
            return PosY;
            #endregion
        }
    }
}
#pragma warning restore CS8632,CS8604,CS8602,CS8618,CA1416,CS8622
