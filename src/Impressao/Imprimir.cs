/*
 * Lets the user pick a report type and a paper type, then prints orders in one of two ways. The
 * usual way is the ImpressaoDocumentos engine; when the ModeloAntigo setting is on, a legacy
 * PrintDocument path draws the orders page by page instead. The print button validates the choice,
 * resets shared state, sets the paper through DefinirPapel and runs the chosen report on a
 * background task, so that task updates the controls through Invoke or BeginInvoke. In the legacy
 * path ImprimirPedidos builds the order query, and each PrintPage call lazily loads orders into
 * TbClientes and products into TbProdutos, then consumes rows from the end of both tables.
 * ImprimirPedidosSemTela runs the same order printing with no interface.
 */
using BrinoNor.Conf;
using static BrinoNor.Conf.ConfigGerais;
using MySqlConnector;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace BrinoNor.Impressao
{
    public partial class Imprimir : Form
    {

        #region funções relacionadas ao desing 
        private System.ComponentModel.IContainer? components;
        private System.Windows.Forms.Panel panelPrincipal;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panelTipos;
        private System.Windows.Forms.RadioButton RbPedidos;
        private System.Windows.Forms.RadioButton RbProdDetalhado;
        private System.Windows.Forms.RadioButton RbTotalProd;
        private System.Windows.Forms.RadioButton RbTotalPed;
        private System.Windows.Forms.RadioButton RbSomenteQntSimples;
        private System.Windows.Forms.RadioButton RbSomenteQntCompleta;
        private System.Windows.Forms.RadioButton RbOutrosTiposImpr;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panelPapel;
        private System.Windows.Forms.RadioButton RbTermica;
        private System.Windows.Forms.RadioButton RbNormalA4;
        private System.Windows.Forms.RadioButton RbNormalA5;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox CbVisualizar;
        private System.Windows.Forms.CheckBox CbPaisagem;
        private System.Windows.Forms.CheckBox CbAlturaFixa;
        private System.Windows.Forms.Button BtCanelar;
        private System.Windows.Forms.Button BtSelecionarImpr;
        private System.Windows.Forms.Panel panelCarregando;
        private System.Windows.Forms.Button BtCancelar;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label LbImprimindo;
        public System.Windows.Forms.Button BtImprimir;
        protected override void OnLoad(EventArgs e)
        {
            // Hands the main and loading panels and the buttons to VisualImpressao.Aplicar before
            // base.OnLoad, so that call runs ahead of any Load handler.
            VisualImpressao.Aplicar(this, panelPrincipal, panelCarregando, BtImprimir, BtCanelar, BtCancelar, null, new System.Windows.Forms.Button[] { BtSelecionarImpr });
            base.OnLoad(e);
        }
        /// <summary>
        /// Acts only when the click leaves the option checked, so clicking it again reopens the
        /// chooser; the caption is then refreshed to the new choice.
        /// </summary>
        private void RbOutrosTiposImpr_Click(object sender, EventArgs e)
        {
            if (!RbOutrosTiposImpr.Checked)
                return;

            RbOutrosTiposImpr_CheckedChanged(RbOutrosTiposImpr, e);
            AtualizarTextoOutros();
        }

        /// <summary>
        /// IdOutrosTipoImpressao is 1-based: with Venda true and id 2 the caption is 'OUTROS: TOTAL
        /// POR CLIENTES', while -1 or any value outside 1..3 shows 'OUTROS TIPOS...'. The second
        /// option depends on Venda, matching the list offered in RbOutrosTiposImpr_CheckedChanged.
        /// </summary>
        private void AtualizarTextoOutros()
        {
            string[] nomes = Venda
                ? new string[] { "TOTAL SOMA DE PRODUTOS", "TOTAL POR CLIENTES", "ETIQUETA COM NOME" }
                : new string[] { "TOTAL SOMA DE PRODUTOS", "TOTAL POR FORNECEDOR", "ETIQUETA COM NOME" };

            RbOutrosTiposImpr.Text = IdOutrosTipoImpressao >= 1 && IdOutrosTipoImpressao <= 3
                ? "OUTROS: " + nomes[IdOutrosTipoImpressao - 1]
                : "OUTROS TIPOS...";
        }

        #region desing
        /// <summary>
        /// Guards the print action: one report type must be checked and, for the other-types
        /// option, a valid id must exist before BtImprimir_Click is called.
        /// </summary>
        private void BtImprimir_Validar_Click(object sender, EventArgs e)
        {
            if (!(RbPedidos.Checked || RbProdDetalhado.Checked || RbTotalProd.Checked || RbTotalPed.Checked || RbSomenteQntSimples.Checked || RbSomenteQntCompleta.Checked || RbOutrosTiposImpr.Checked))
            {
                Global.Aviso("Escolha o tipo de impressão.");
                return;
            }

            // With no valid id yet, the chooser is reopened; closing it with the X leaves the id
            // unchanged, so the inner check returns without printing. Because of that return, the
            // loop body runs at most once.
            while (RbOutrosTiposImpr.Checked &&
                   (IdOutrosTipoImpressao < 1 || IdOutrosTipoImpressao > 3))
            {
                RbOutrosTiposImpr_CheckedChanged(RbOutrosTiposImpr, e);
                AtualizarTextoOutros();

                if (IdOutrosTipoImpressao < 1 || IdOutrosTipoImpressao > 3)
                    return;
            }
            // sender falls back to the form itself when it is null.
            BtImprimir_Click(sender ?? this, e);
        }
        #endregion
        #endregion

        /// <summary>
        /// When true, the label, progress and panel updates are skipped, and ImprimirDocumento runs
        /// in non-interactive mode.
        /// </summary>
        public bool ImpressaoRapida = false;

        /// <summary>
        /// Number of orders loaded into TbClientes; it is the denominator of the progress bar.
        /// </summary>
        private int QntImpressao = 0;
        /// <summary>
        /// 1-based position of the order being printed; it goes up each time a finished order is
        /// removed and more orders remain.
        /// </summary>
        private int ImpressaoAtual = 0;
        private int PaginaAtual = 0;
        private bool ImprimirTotal = false;
        /// <summary>
        /// Read by the page handler and by the engine's Cancelado delegate; reset to false at the
        /// start of each print run.
        /// </summary>
        private bool Cancelar = false;

        private decimal TotalCaixas = 0;
        private decimal Volumes = 0;
        /// <summary>
        /// Sum of the product subtotals, used as the order total only when ListIdProd restricts the
        /// products printed.
        /// </summary>
        private decimal VlTotal = 0;

        /// <summary>
        /// Comma-separated order codes to print; only the numeric items that pass SomenteIds reach
        /// the SQL.
        /// </summary>
        public string ListPedidos = "";
        /// <summary>
        /// Optional comma-separated product ids; when non-empty, products are filtered to these ids
        /// and the total is recomputed from their subtotals.
        /// </summary>
        public string ListIdProd = "";
        /// <summary>
        /// Chooses sale (true) or purchase (false) wording, option lists and query; it is also
        /// passed to MySql.ReadMySql.
        /// </summary>
        public bool Venda = true;

        /// <summary>
        /// One row per order; the page handler prints the last row and removes it once all of its
        /// products are printed.
        /// </summary>
        private DataTable TbClientes = new();
        /// <summary>
        /// Products of the order being printed; rows are removed as they are drawn, so leftovers
        /// carry over to the next page.
        /// </summary>
        private DataTable TbProdutos = new();

        /// <summary>
        /// Built by ImprimirPedidos and executed lazily in the first PrintPage call, while
        /// TbClientes is still empty.
        /// </summary>
        private string QueryCliente = "";

        /// <summary>
        /// Set by DefinirPapel and applied to the legacy PrintDocument.
        /// </summary>
        private PaperSize paperSize = new();
        /// <summary>
        /// -1 means no other-type report has been chosen; 1 to 3 select the sum of products, the
        /// total by customer or supplier, and the name label.
        /// </summary>
        private int IdOutrosTipoImpressao = -1;
        private bool ImpressaoTermica = true;
        /// <summary>
        /// Printer name override; when empty, the configured thermal or normal printer is used.
        /// </summary>
        private string Impressora = "";

        /// <summary>
        /// Preselects the paper radio button from the saved Pedidos setting. Any value other than
        /// 0, 1 or 2 leaves none checked and keeps ImpressaoTermica at its default of true.
        /// Landscape is only enabled when A5 is preselected.
        /// </summary>
        public Imprimir()
        {
            InitializeComponent();

            // 0 = termica, 1 = A4, 2 = A5
            if (ConfigImpr.TpImpr_Ter_A4_A5.Pedidos == 0)
            {
                RbTermica.Checked = true;
                ImpressaoTermica = true;
            }
            else if (ConfigImpr.TpImpr_Ter_A4_A5.Pedidos == 1)
            {
                RbNormalA4.Checked = true;
                ImpressaoTermica = false;
            }
            else if (ConfigImpr.TpImpr_Ter_A4_A5.Pedidos == 2)
            {
                RbNormalA5.Checked = true;
                ImpressaoTermica = false;
            }

            CbPaisagem.Enabled = RbNormalA5.Checked;
            CbPaisagem.Checked = ConfigImpr.TpImpr_Ter_A4_A5.PaisagemHorizontal_A5;
            CbAlturaFixa.Checked = ConfigImpr.TpImpr_Ter_A4_A5.AlturaFixaProdutos;
        }

        /// <summary>
        /// Maps a percentage in 0..100 onto 0..out_max to place text relative to the page width.
        /// For out_max 280, Map(17, 280) is 17 * 280 / 100 = 47.6, which Convert.ToInt32 rounds to
        /// 48, and Map(100, 280) is 280.
        /// </summary>
        static int Map(float x, float out_max)
        {
            float in_min = 0;
            float out_min = 0;
            float in_max = 100;
            return Convert.ToInt32((x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min);
        }

        private void Imprimir_Load(object sender, EventArgs e)
        {

            // The loading panel takes the main panel's position and size, so the two can swap
            // visibility in the same place.
            panelCarregando.Location = panelPrincipal.Location;
            panelCarregando.Size = panelPrincipal.Size;

            BloquearCheckRbTpImpr = true;

            // These handlers are attached here, after the constructor has set the initial Checked
            // values, so those assignments do not trigger a save. Each later change writes the
            // setting straight to the configuration.
            CbPaisagem.CheckedChanged += (a, b) =>
            {
                //pega e salva ao alterar os valores
                ConfigImpr.TpImpr_Ter_A4_A5.PaisagemHorizontal_A5 = CbPaisagem.Checked;
                ConfigImpr.SaveTipoImpr_Ter_A4_A5();
            };

            CbAlturaFixa.CheckedChanged += (a, b) =>
            {
                ConfigImpr.TpImpr_Ter_A4_A5.AlturaFixaProdutos = CbAlturaFixa.Checked;
                ConfigImpr.SaveTipoImpr_Ter_A4_A5();
            };

            BloquearCheckRbTpImpr = false;
        }

        private void BtCanelar_Click(object sender, EventArgs e)
        {
            Close();
        }

        private bool BloquearCheckRbTpImpr = false;

        /// <summary>
        /// Opens the other-types chooser modally with three options whose second entry depends on
        /// Venda; the index returned becomes IdOutrosTipoImpressao.
        /// </summary>
        private void RbOutrosTiposImpr_CheckedChanged(object sender, EventArgs e)
        {
            if (!RbOutrosTiposImpr.Checked)
                return;

            List<string> opcoes = Venda
                ? new List<string> { "TOTAL SOMA DE PRODUTOS", "TOTAL POR CLIENTES", "ETIQUETA COM NOME" }
                : new List<string> { "TOTAL SOMA DE PRODUTOS", "TOTAL POR FORNECEDOR", "ETIQUETA COM NOME" };

            var tela = new OutrosTipoImpressão(opcoes);
            tela.ShowDialog();

            if (tela.IdEscolha == -1)
                return;

            // ao escolher qql op, seta o id definido exceto se clicar no X
            IdOutrosTipoImpressao = tela.IdEscolha;
        }

        /// <summary>
        /// Resets progress, cancellation and both tables so a new run starts from the first order,
        /// and swaps in the loading panel. It then sets the paper from the checked radio button
        /// (thermal 0, A4 1, otherwise A5 2) and starts the matching report on a background task.
        /// Because the report runs off the UI thread, it has to marshal any control updates back.
        /// </summary>
        private void BtImprimir_Click(object sender, EventArgs e)
        {
            QueryCliente = "";

            LbImprimindo.Text = "";
            PaginaAtual = 0;
            progressBar1.Value = 0;
            progressBar1.Style = ProgressBarStyle.Blocks;

            panelPrincipal.Visible = false;
            panelCarregando.Visible = true;

            Cancelar = false;
            ImprimirTotal = false;

            // Clearing TbClientes makes the first PrintPage call reload the orders from
            // QueryCliente; clearing TbProdutos forces the products of the first order to be
            // loaded.
            this.TbClientes.Rows.Clear();
            this.TbProdutos.Rows.Clear();

            DefinirPapel(RbTermica.Checked ? 0 : RbNormalA4.Checked ? 1 : 2);
            if (RbPedidos.Checked)
            {
                Task.Run(ImprimirPedidos);
            }
            else if (RbProdDetalhado.Checked)
            {
                Task.Run(ImprimirProdDetalhados);
            }
            else if (RbTotalProd.Checked)
            {
                Task.Run(ImprimirTotalProd);
            }
            else if (RbTotalPed.Checked)
            {
                Task.Run(ImprimirTotalPedidos);
            }
            else if (RbSomenteQntSimples.Checked)
            {
                Task.Run(ImprimirSomenteQnt);
            }
            else if (RbSomenteQntCompleta.Checked)
            {
                Task.Run(ImprimirQuantCompleta);
            }
            else if (RbOutrosTiposImpr.Checked && IdOutrosTipoImpressao == 1)
            {
                Task.Run(ImprimirSomaProduto);
            }
            else if (RbOutrosTiposImpr.Checked && IdOutrosTipoImpressao == 2)
            {
                Task.Run(ImprimirTotalClientes);
            }
            else if (RbOutrosTiposImpr.Checked && IdOutrosTipoImpressao == 3)
            {
                Task.Run(ImprimirEtiquetaNome);
            }
        }

        /// <summary>
        /// Sets the paper state used by the legacy path: 0 is 80 mm thermal, 1 is A4, and any other
        /// value is A5. PaperSize dimensions are in hundredths of an inch, so A4 is 827 by 1169.
        /// For A5, one side comes from configImpr and the other is fixed at 586, depending on the
        /// landscape setting.
        /// </summary>
        private void DefinirPapel(int tipo)
        {
            ImpressaoTermica = (tipo == 0);

            if (tipo == 0)
            {
                TipoPapelDefinido = TipoPapel.PapelTermico80;
                configImpr = new ConfigImpr(TipoPapel.PapelTermico80, false);
                paperSize = new PaperSize("Custom", configImpr.Width, configImpr.Height);
            }
            else if (tipo == 1)
            {
                TipoPapelDefinido = TipoPapel.Papel_A4;
                configImpr = new ConfigImpr(TipoPapel.Papel_A4, false);
                paperSize = new PaperSize("A4", 827, 1169);
            }
            else
            {
                TipoPapelDefinido = TipoPapel.Papel_A5;
                configImpr = new ConfigImpr(TipoPapel.Papel_A5, ConfigImpr.TpImpr_Ter_A4_A5.PaisagemHorizontal_A5);
                paperSize = ConfigImpr.TpImpr_Ter_A4_A5.PaisagemHorizontal_A5
                    ? new PaperSize("A5", configImpr.Width, 586)
                    : new PaperSize("A5", 586, configImpr.Height);
            }
        }

        // impressão rápida (sem interface)
        public void ImprimirPedidosSemTela()
        {
            ImpressaoRapida = true;
            Cancelar = false;
            ImprimirTotal = false;
            QueryCliente = "";
            PaginaAtual = 0;

            DefinirPapel(ConfigImpr.TpImpr_Ter_A4_A5.Pedidos);
            ImprimirPedidos();
        }

        /// <summary>
        /// Tries the ImpressaoDocumentos engine and returns true when the engine handled the
        /// request, even if it ended with an error. False means the ModeloAntigo setting asks for
        /// the legacy path, and the caller continues with PrintDocument.
        /// </summary>
        private bool ImprimirDocumento(TipoRelatorioImpressao tipo)
        {
            if (ConfigImpr.TpImpr_Ter_A4_A5.ModeloAntigo)
                return false; // segue para o caminho legado (GDI)

            bool termica = ImpressaoTermica;

            // Visualização interativa exige a tela aberta + handle válido.
            bool interativo = !ImpressaoRapida && IsHandleCreated && !IsDisposed;

            // The paper here is chosen separately from paperSize: thermal uses a 280 by 13200
            // custom size, A5 uses 583 by 827 and A4 uses 827 by 1169. Landscape applies only to
            // non-thermal A5 when configured, and preview and the form reference are passed only
            // in interactive mode. Cancelado is a delegate, so it reads Cancelar at call time and
            // sees a cancellation requested during the run.
            var motor = new ImpressaoDocumentos
            {
                Tipo = tipo,
                ListPedidos = ListPedidos,
                ListIdProd = ListIdProd,
                Venda = Venda,
                Termica = termica,

                Papel = termica
                    ? new PaperSize("Custom", 280, 13200)
                    : TipoPapelDefinido == TipoPapel.Papel_A5
                        ? new PaperSize("A5", 583, 827)
                        : new PaperSize("A4", 827, 1169),
                Paisagem = !termica
                           && TipoPapelDefinido == TipoPapel.Papel_A5
                           && ConfigImpr.TpImpr_Ter_A4_A5.PaisagemHorizontal_A5,
                Impressora = Impressora,
                Visualizar = interativo && CbVisualizar.Checked,
                Tela = interativo ? this : null,
                Cancelado = () => Cancelar
            };

            if (interativo)
            {
                // Barra de progresso acompanha o andamento da impressão
                motor.Andamento = (texto, porcentagem) =>
                {
                    if (IsDisposed || !IsHandleCreated)
                        return;
                    BeginInvoke((System.Windows.Forms.MethodInvoker)delegate
                    {
                        LbImprimindo.Text = texto;
                        progressBar1.Value = Math.Clamp(porcentagem, 0, 100);
                    });
                };
            }

            // Any exception from the engine becomes a warning message instead of escaping the
            // background task.
            try
            {
                motor.Executar();
            }
            catch (Exception ex)
            {
                Global.Aviso("Não foi possível imprimir: " + ex.Message);
            }

            // Restores the main panel after the run; Invoke blocks until the UI thread has applied
            // the change.
            if (interativo && !IsDisposed)
            {
                Invoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    panelCarregando.Visible = false;
                    panelPrincipal.Visible = true;
                });
            }

            // true = tratado
            return true;
        }

        // mantém apenas os códigos numéricos da lista
        private static string SomenteIds(string lista)
        {
            // For "'12', 'ab', 34" the result is "12,34": each item is trimmed, stripped of single
            // quotes and kept only if it parses as a long. A null list gives an empty string.
            return string.Join(",", (lista ?? "").Split(',')
                .Select(s => s.Trim().Trim('\'').Trim())
                .Where(s => long.TryParse(s, out _)));
        }

        public void ImprimirPedidos()
        {
            // When the engine handles the request, the legacy code below is skipped.
            if (ImprimirDocumento(TipoRelatorioImpressao.Pedidos))
                return;

            if (Venda)
            {
                // Sale query: returns one row per order with customer data and amounts, plus a
                // count of boxes linked to the customer. A box counts when its status is above 0
                // and its modification date plus one day equals the sale date. Orders are sorted
                // descending, and the page handler reads from the last row, so they print in
                // ascending Ordem and Codigo.
                QueryCliente = "select apelido as 'Ape',ender,bairro,cidade,estado,numero,vlPago,vlNota,(vlNota - vlDesc) 'vlLiquido',vlDesc,IdCliente as 'IdCli',coalesce(Obs,'')Obs,vendasped.Codigo as 'Cod',DataVenda as 'Data',Kg,count(caixas.IdClienteAtual) 'Cxs' from clientes join vendasped on clientes.codigo = vendasped.IdCliente left join caixas on clientes.Codigo = caixas.IdClienteAtual and status > 0 and date(vendasped.DataVenda) = date(adddate(caixas.dhModificacao, interval 1 day)) where vendasped.Codigo in(" + SomenteIds(ListPedidos) + ") group by vendasped.Codigo order by vendasped.Ordem desc,vendasped.Codigo desc";
            }
            else
            {
                // The purchase query returns the same columns but reports 0 boxes.
                QueryCliente = "select apelido as 'Ape',ender,bairro,cidade,estado,numero,vlPago,vlNota,(vlNota - vlDesc) 'vlLiquido',vlDesc,IdCliente as 'IdCli',coalesce(Obs,'')Obs,vendasped.Codigo as 'Cod',DataVenda as 'Data',Kg, 0 as 'Cxs' from clientes join vendasped on clientes.codigo = vendasped.IdCliente where vendasped.Codigo in(" + SomenteIds(ListPedidos) + ") group by vendasped.Codigo order by vendasped.Ordem desc,vendasped.Codigo desc";
            }

            PrintDocument printDocument = new();

            // Thermal paper uses the handler below; A4 and A5 use PrintPedidosNormal_PrintPage.
            if (ImpressaoTermica)
            {
                printDocument.PrintPage += new PrintPageEventHandler(PrintPedidos_PrintPage);
            }
            else
            {
                printDocument.PrintPage += new PrintPageEventHandler(PrintPedidosNormal_PrintPage);
            }

            printDocument.PrinterSettings.PrinterName = TipoPapelDefinido == TipoPapel.PapelTermico80 ? ConfigImpr.ImprTermica.NomeImpressora : ConfigImpr.ImprNormal.NomeImpressora;
            printDocument.DefaultPageSettings.PaperSize = paperSize;

            //paisagem para A5
            if (TipoPapelDefinido == TipoPapel.Papel_A5)
            {
                if (ConfigImpr.TpImpr_Ter_A4_A5.PaisagemHorizontal_A5)
                    printDocument.DefaultPageSettings.Landscape = true;
            }

            // A non-empty Impressora overrides the configured printer name chosen above.
            if (Impressora.Length > 0)
                printDocument.PrinterSettings.PrinterName = Impressora;

            try
            {
                // Print runs the page handler synchronously; the preview dialog is shown through
                // Invoke so that it opens on the UI thread.
                if (!CbVisualizar.Checked)
                    printDocument.Print();
                else
                {
                    PrintPreviewDialog printDialog = new()
                    {
                        Document = printDocument,
                    };
                    Invoke((System.Windows.Forms.MethodInvoker)delegate
                    {
                        printDialog.ShowDialog();
                    });
                }
            }
            catch
            {
                // Any failure while printing or previewing is reported together with the printer
                // name in use.
                Global.Aviso("Não foi possivel uma comunicação com a impressora " + printDocument.PrinterSettings.PrinterName);
            }

            // Skipped in headless mode, which has no visible panels to restore.
            if (!ImpressaoRapida)
            {
                panelCarregando.Invoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    panelCarregando.Visible = false;
                });

                panelPrincipal.Invoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    panelPrincipal.Visible = true;
                });
            }
        }


        /// <summary>
        /// Brazilian Portuguese culture supplies the weekday and month names in the printed date.
        /// </summary>
        private readonly CultureInfo idioma = new CultureInfo("pt-BR");

        /// <summary>
        /// Prints one page of one order on thermal paper; PrintDocument calls it again as long as
        /// HasMorePages is set. The state lives in TbClientes and TbProdutos: a page ends early
        /// while the current order still has products, and the next page moves to the next order
        /// once the current one is done. One order can therefore span several pages.
        /// </summary>
        private void PrintPedidos_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (e.Graphics == null) return;
            // The table is empty only on the first call of a run, so the order query is executed
            // once.
            if (TbClientes.Rows.Count == 0)
            {
                TbClientes = MySql.ReadMySql(QueryCliente, Venda, 1);
                ImpressaoAtual = 1;
                QntImpressao = TbClientes.Rows.Count;
            }

            DataRowCollection drc = this.TbClientes.Rows;
            // The last row is the current order; it stays in the table until all of its products
            // are printed.
            DataRow li = drc[drc.Count - 1];
            if (!ImpressaoRapida)
            {
                LbImprimindo.Invoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    LbImprimindo.Text = $"IMPRIMINDO {ImpressaoAtual} DE {QntImpressao}";
                });
            }

            string produto = "";
            string unidade = "";
            string preco = "";
            string quant = "";
            string subTot = "";
            string listProdIds = "";

            // Restricts the products query to the numeric ids in ListIdProd.
            if(ListIdProd.Length > 0)
                listProdIds = $" and IdProd in({SomenteIds(ListIdProd)})";

            // Layout settings come from the thermal or the normal configuration, depending on the
            // paper chosen.
            DadosImpressao impr = TipoPapelDefinido == TipoPapel.PapelTermico80 ? ConfigImpr.ImprTermica : ConfigImpr.ImprNormal;
            int qntProd = 0;
            int codigo = (int)li["Cod"];
            string cliente = (int)li["IdCli"] + " " + (string)li["Ape"];
            string ender = (string)li["Ender"];
            string bairro = (string)li["Bairro"];
            string numero = Venda ? (string)li["Numero"] : "";
            decimal valor = (decimal)li["vlNota"];
            decimal valorLiquido = (decimal)li["vlLiquido"];
            decimal valorPago = (decimal)li["vlPago"];
            decimal desconto = (decimal)li["VlDesc"];
            bool prodKg = (bool)li["Kg"];
            DateTime dataVenda = (DateTime)li["Data"];

            if (ImpressaoTermica)
            {
                // On thermal paper, the customer text (id plus nickname) is cut to 35 characters.
                if (cliente.Length > 35)
                    cliente = cliente.Substring(0, 35);
            }

            // Products are loaded only when the previous order is finished; continuation pages
            // reuse the remaining rows.
            if (TbProdutos.Rows.Count == 0)
            {
                if (!ImpressaoRapida && !Cancelar)
                {
                    LbImprimindo.Invoke((System.Windows.Forms.MethodInvoker)delegate
                    {
                        LbImprimindo.Text = "IMPRIMINDO " + ImpressaoAtual + " DE " + QntImpressao;
                    });

                    progressBar1.Invoke((System.Windows.Forms.MethodInvoker)delegate
                    {
                        // Progress is the share of orders started: the second of four gives 2 *
                        // 100 / 4 = 50.
                        progressBar1.Value = ImpressaoAtual * 100 / QntImpressao;
                    });
                }

                #region query
                // With the alphabetical setting, products sort by description, otherwise by item
                // id. The backwards loop below reverses the descending order, so the page lists
                // products ascending.
                string ordem = ConfigGeral.Config_CompraVenda.ProdOrdemAlfabetica ? "Descricao" : "vendasItens.Id";
                string SQLTextProd =
                    "select round(Quant,1) as 'Quant',Unidade,Descricao,vendasItens.Preco as 'Preco'," +
                    "round(sum(Quant*vendasItens.Preco),2) as 'SubTotal',Id from vendasItens join produtos on " +
                    "vendasItens.IdProd = produtos.codigo" +
                    $" where vendasItens.codigo = {codigo} {listProdIds} " +
                    $"group by Id order by " + ordem + " desc";

                TbProdutos = MySql.ReadMySql(SQLTextProd, Venda, 1);
                // On a query error, the handler returns without setting HasMorePages, which ends
                // the print job.
                if (MySql.Error) return;

                if (ListIdProd.Length > 0)
                {
                    // With a product filter, the order total is recomputed as the sum of the
                    // filtered subtotals.
                    VlTotal = (decimal)(TbProdutos.AsEnumerable().Sum(row => row.Field<decimal>("SubTotal")));
                }
                #endregion
            }

            //loop para pegar os itens da página e remover da lista; os que sobrarem vão para a próxima página
            for (int i = (TbProdutos.Rows.Count - 1); i >= 0; i--)
            {
                // Each column is built as one multi-line string, one line per product, and drawn
                // later in a single call.
                string produtoAux = (string)TbProdutos.Rows[i]["Descricao"];
                // Thermal descriptions are cut to 13 characters so they fit the column.
                if (produtoAux.Length > 13 && ImpressaoTermica) produtoAux = produtoAux.Substring(0, 13);

                // round(Quant,1) leaves one decimal; removing ',0' prints 5,0 as 5 when the
                // decimal separator is a comma.
                quant += ((decimal)TbProdutos.Rows[i]["Quant"]).ToString().Replace(",0", "") + "\n";
                // Products priced by weight show KG in place of their unit.
                unidade += prodKg ? "KG" + "\n" : (string)TbProdutos.Rows[i]["Unidade"] + "\n"; //se preco em kg, o relatorio mostra KG de local das unidades
                produto += produtoAux + "\n";
                preco += ((decimal)TbProdutos.Rows[i]["Preco"]).ToString() + "\n";
                subTot += ((decimal)TbProdutos.Rows[i]["SubTotal"]).ToString() + "\n";

                TbProdutos.Rows.RemoveAt(i); //remove o prod
                qntProd++;
                // qntProd is incremented before the test, so a page takes MaxProdTermica + 1
                // products: with 20, the loop stops after the 21st. The same limit applies
                // whichever configuration impr came from.
                if (qntProd > impr.MaxProdTermica)
                    break;
            }

            int EmpresaLargura = configImpr.Width;
            // Drawing starts 3 units below the height returned by ImprimirCabeçario.
            int textHeight = ((ImprimirCabeçario(e)) + 3);
            SolidBrush sb = new(System.Drawing.Color.Black);

            #region cliente / cod
            // The label sits at 0% of the page width and the customer name at 22%.
            Point point = new(Map(0, EmpresaLargura), textHeight);

            Font font = new Font("Arial", impr.FontCabeçario, FontStyle.Bold);
            e.Graphics.DrawString("CLIENTE:", font, sb, point);

            point = new(Map(22, EmpresaLargura), textHeight);

            font = new Font("Arial", impr.FontCliente, FontStyle.Bold);
            e.Graphics.DrawString(cliente, font, sb, point);

            // Advances by the measured height of one line in the customer font.
            textHeight += (int)e.Graphics.MeasureString("A", font).Height;// 15
            #endregion

            #region ender 

            point = new(Map(0, EmpresaLargura), textHeight);

            // A house number that is numeric and above zero is appended to the address.
            if (Global.E_numero(numero) && Convert.ToDecimal(numero) > 0)
            {
                ender = ender + " - N° " + numero;
            }

            // Addresses under 36 characters take one line. Longer ones fall to the else branch,
            // where the 27 test is always true, and get a newline after the 27th character, so
            // they take two lines. For a 40-character address, the first line holds 'ENDER: ' plus
            // 27 characters and the second holds the remaining 13.
            if (ender.Length > 0 && ender.Length < 36)
            {
                ender = "ENDER: " + ender;
                textHeight += 15;
            }
            else if (ender.Length > 0 && ender.Length >= 27)
            {
                ender = "ENDER: " + ender.Insert(27, "\n");
                textHeight += 30;
            }

            // Bairro goes on its own line when there is an address; otherwise it starts the block.
            if (bairro.Length > 0 && ender.Length > 0)
            {
                ender += "\nBAIRRO: " + bairro;
                textHeight += 15;
            }
            else if (bairro.Length > 0)
            {
                ender += "BAIRRO: " + bairro;
                textHeight += 15;
            }

            if (ender.Length > 0)
            {
                ender += "\n";
            }

            // The order code is padded to seven digits, so 123 prints as 0000123; only the label
            // changes between sale and purchase.
            if (Venda == true)
            {
                ender += "DATA: " + dataVenda.ToString("ddd, dd/MMM/yyyy", idioma).ToUpper();
                ender += "   Nº VENDA: " + codigo.ToString().PadLeft(7, '0');
            }
            else
            {
                ender += "DATA: " + dataVenda.ToString("ddd, dd/MMM/yyyy", idioma).ToUpper();
                ender += "   Nº COMPRA: " + codigo.ToString().PadLeft(7, '0');
            }

            font = new Font("Arial", impr.FontCabeçario, FontStyle.Bold);
            e.Graphics.DrawString(ender, font, sb, point);

            // The extra 15 covers the date line before the separator.
            textHeight += 15;
            e.Graphics.DrawLine(new Pen(sb), 0, textHeight, EmpresaLargura, textHeight);
            textHeight += 5;
            #endregion

            #region titulo textos da lista
            font = new Font("Arial", impr.FontCabeçario, FontStyle.Bold);
            // Far alignment makes the point the right edge of the text, which is used for the
            // numeric columns.
            StringFormat format = new()
            {
                Alignment = StringAlignment.Far
            };

            // Column anchors as percentages of the width: QUANT ends at 17%, UN starts at 18%,
            // PRODUTO starts at 27%, PREÇO ends at 80% and TOTAL ends at 100%. On a 280-wide page
            // these are 48, 50, 76, 224 and 280.
            point = new(Map(17, EmpresaLargura), textHeight);
            e.Graphics.DrawString("QUANT", font, sb, point, format);

            point = new(Map(18, EmpresaLargura), textHeight);
            e.Graphics.DrawString("UN", font, sb, point);

            point = new(Map(27, EmpresaLargura), textHeight);
            e.Graphics.DrawString("PRODUTO", font, sb, point);

            point = new(Map(80, EmpresaLargura), textHeight);
            e.Graphics.DrawString("PREÇO", font, sb, point, format);

            point = new(Map(100, EmpresaLargura), textHeight);
            e.Graphics.DrawString("TOTAL", font, sb, point, format);
            textHeight += 15;

            e.Graphics.DrawLine(new Pen(sb), 0, textHeight, EmpresaLargura, textHeight);
            textHeight += 5;
            #endregion

            #region textos lista

            point = new(Map(17, EmpresaLargura), textHeight);
            e.Graphics.DrawString(quant, font, sb, point, format);

            point = new(Map(18, EmpresaLargura), textHeight);
            e.Graphics.DrawString(unidade, font, sb, point);

            point = new(Map(27, EmpresaLargura), textHeight);
            e.Graphics.DrawString(produto, font, sb, point);

            point = new(Map(80, EmpresaLargura), textHeight);
            e.Graphics.DrawString(preco, font, sb, point, format);

            point = new(Map(100, EmpresaLargura), textHeight);
            e.Graphics.DrawString(subTot, font, sb, point, format);
            // Advances by the height of the whole multi-line unit column, which has one line per
            // product printed.
            textHeight += (int)e.Graphics.MeasureString(unidade, font).Height;

            e.Graphics.DrawLine(new Pen(sb), 0, textHeight, EmpresaLargura, textHeight);
            textHeight += 5;

            #endregion

            // Cancellation stops the job. Otherwise, leftover products send the same order to
            // another page before the totals are drawn, so totals appear only on an order's last
            // page.
            if (Cancelar == true)
            {
                e.Cancel = true;
                return;
            }
            else if (TbProdutos.Rows.Count > 0)
            {
                e.HasMorePages = true;
                return;
            }


            #region totais
            // With a product filter, the total shown is VlTotal. Discount and net become 0, so
            // neither of the next two branches applies and only 'TOTAL R$' prints.
            if (ListIdProd.Length > 0) //total somende da lista com os produtos specificos
            {
                valor = VlTotal;
                desconto = 0;
                valorLiquido = 0;
            }

            // With a discount, gross, discount and net are shown: vlNota 100 and vlDesc 10 print
            // 100, 10 and TOTAL A PAGAR 90.
            if (desconto > 0)
            {
                font = new Font("Arial", impr.FontCabeçario, FontStyle.Bold);
                string m1 = "TOTAL BRUTO R$: " + valor + "\n";
                m1 += "DESCONTO R$: " + desconto;
                string m2 = "TOTAL A PAGAR R$: " + valorLiquido;

                point = new(Map(100, EmpresaLargura), textHeight);
                e.Graphics.DrawString(m1, font, sb, point, format);
                textHeight += 30;

                font = new Font("Arial", impr.FontCabeçario + 1, FontStyle.Bold);
                point = new(Map(100, EmpresaLargura), textHeight);
                e.Graphics.DrawString(m2, font, sb, point, format);
                textHeight += 30;
            }
            else if (valorPago > 0 && valorLiquido > valorPago)
            {
                // Partially paid orders show the remainder: a net of 90 and a payment of 50 print
                // TOTAL RESTANTE 40.
                font = new Font("Arial", impr.FontCabeçario, FontStyle.Bold);
                string m1 = "TOTAL BRUTO R$: " + valorLiquido + "\n";
                m1 += "TOTAL PAGO R$: " + valorPago;
                string m2 = "TOTAL RESTANTE R$: " + (valorLiquido - valorPago);

                point = new(Map(100, EmpresaLargura), textHeight);
                e.Graphics.DrawString(m1, font, sb, point, format);
                textHeight += 30;

                font = new Font("Arial", impr.FontCabeçario + 1, FontStyle.Bold);
                point = new(Map(100, EmpresaLargura), textHeight);
                e.Graphics.DrawString(m2, font, sb, point, format);
                textHeight += 30;
            }
            else
            {
                font = new Font("Arial", impr.FontCabeçario + 1, FontStyle.Bold);
                string m1 = "TOTAL R$: " + valor;
                point = new(Map(100, EmpresaLargura), textHeight);
                e.Graphics.DrawString(m1, font, sb, point, format);
                textHeight += 30;
            }

            // The configured footer message is centered at half the page width.
            if (impr.MsgInferior.Length > 0)
            {
                point = new((int)(EmpresaLargura / 2), textHeight);
                format = new()
                {
                    Alignment = StringAlignment.Center
                };
                font = new Font("Arial", impr.FontCabeçario, FontStyle.Bold);
                e.Graphics.DrawString(impr.MsgInferior, font, sb, point, format);
            }
            #endregion

            //remove a linha lida do datatable e imprime a próxima página
            TbClientes.Rows.Remove(li);

            // More orders remain, so printing moves to the next one; the next call finds
            // TbProdutos empty and loads that order's products.
            if (TbClientes.Rows.Count > 0)
            {
                ImpressaoAtual += 1;
                e.HasMorePages = true;
                return;
            }
        }

    }
}
