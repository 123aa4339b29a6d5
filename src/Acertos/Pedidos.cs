/*
 * Lists sales orders, or purchase orders when Venda is false, in a grid whose filter comes from a
 * shared filter screen plus two groups of radio buttons. Pesquisar turns those inputs into a WHERE
 * clause kept in Filtro, and CarregarAsync reads the rows and the totals on a worker thread,
 * drawing them only if no newer load has started since (VersaoCarga). Row actions such as paying,
 * reversing, discounting, editing and cancelling go through dialogs or direct writes, then refresh
 * only the affected rows with RecarregarLinhasAsync and the totals with AtualizarTotaisAsync. Each
 * row's Tag holds its payment situation, which drives its colour, the legend and the spreadsheet
 * export. Carregado keeps searches from running until Pedidos_Load has restored the saved filter
 * and attached the radio handlers.
 */
using System.Globalization;
using ClosedXML.Excel;
using iTextSharp.text.pdf;
using BrinoNor.Impressao;
using BrinoNor.Conf;
using BrinoNor.Boletos;
using System.Data;
using System.Drawing;
using System.Text;
using BrinoNor.Nfe;
using System.Collections.Generic;

namespace BrinoNor.Acertos
{
    public partial class Pedidos : Form
    {
        /// <summary>
        /// The pt-BR culture formats the box count (decimal comma) and produces the weekday names
        /// used to locate the spreadsheet to import.
        /// </summary>
        private readonly CultureInfo Idioma = new("pt-BR");
        #region VARIAVEIS
        /// <summary>
        /// Public and read in Pedidos_Load, so it must be set before the form loads. It is passed
        /// to every database call and switches the header text, route list, query columns and
        /// several menu items between the sales and purchase modes.
        /// </summary>
        public bool Venda = true;
        /// <summary>
        /// WHERE clause text built by Pesquisar, starting with "where". It is reused by the totals
        /// query and by the box count. Loads copy it first so that a later search cannot change a
        /// query already running.
        /// </summary>
        private string Filtro = "";


        // versão da carga: cada nova carga invalida a anterior
        private int VersaoCarga;
        /// <summary>
        /// Stays false until Pedidos_Load finishes. Pesquisar returns immediately before then, so
        /// an outside call or a filter change during setup never queries with half-initialised
        /// filters.
        /// </summary>
        private bool Carregado;
        // notas marcadas "Liberado" no arquivo PDF (pesquisa especial)
        private string NotasDoArquivo = "";

        // filtros da tela de filtros (referências compartilhadas com a FiltrosAcertos)
        private readonly FiltrosAcertos Filtros;
        /// <summary>
        /// These are references to controls owned by the FiltrosAcertos screen, not copies. Each
        /// search reads their current values, so edits on that screen take effect on the next
        /// Pesquisar.
        /// </summary>
        private readonly DateTimePicker DtInicio, DtFinal;
        private readonly TextBox TxtCodRelatorio;
        private readonly ComboBox CbRotas, CbRede;
        private readonly CheckedListBox ListCheckFiltros;

        /// <summary>
        /// Overlay created in the constructor and added as a child of the grid. MostrarCarregando
        /// shows and hides it, and the grid's Resize handler re-centres it.
        /// </summary>
        private readonly Label LbCarregando;

        // situação gravada na Tag da linha — usada na tela, na planilha e na legenda
        private const string SitPago = "PAGO";
        /// <summary>
        /// Only these three strings ever go into a row's Tag. The export compares against them, so
        /// renaming one changes the spreadsheet's colours and status text.
        /// </summary>
        private const string SitParcial = "PARCIAL";
        private const string SitPendente = "PENDENTE";

        // itens do menu "Pedido detalhado" (adicionados nos dois menus de contexto)
        private readonly ToolStripMenuItem MnDetalhado = new("PEDIDO DETALHADO (VENDA + COMPRA)");
        /// <summary>
        /// Two separate items are needed because a ToolStripItem belongs to only one menu at a
        /// time. One goes in the right-click menu and the other in "Mais ações".
        /// </summary>
        private readonly ToolStripMenuItem MnDetalhadoMais = new("PEDIDO DETALHADO (VENDA + COMPRA)");

        /// <summary>
        /// Shown in LbTotalSelecionado in grey whenever fewer than two rows are selected, and
        /// replaced by the selection sums otherwise.
        /// </summary>
        private const string Dica = "Duplo clique: editar  •  Botão direito: mais opções";
        #endregion

        /// <summary>
        /// Receives the filter screen and keeps references to its date pickers, search box, combos
        /// and checked list, so later searches read those controls directly.
        /// </summary>
        public Pedidos(FiltrosAcertos filtros)
        {
            // Must run first, because the styling calls and PrepararMenuDetalhado below use
            // designer controls, including the position of the IMPRIMIR item in the context menu.
            InitializeComponent();

            Filtros = filtros;
            DtInicio = filtros.DtInicio;
            DtFinal = filtros.DtFinal;
            TxtCodRelatorio = filtros.TxtCodRelatorio;
            CbRotas = filtros.CbRotas;
            CbRede = filtros.CbRede;
            ListCheckFiltros = filtros.ListaFiltros;

            // visual da grade
            Tela.EstilizarGrid(dataGridView1);

            // botões da área de ações
            foreach (var btn in new[] { BtImprimir, BtGerarPdf, BtImportarPlanilha, BtMais })
                Tela.EstilizarBotao(btn);
            // The "mark all paid" button gets the green accent, while the other four action
            // buttons keep the default style applied just above.
            Tela.EstilizarBotao(BtMarcarPago, Tela.Verde);

            // ação do "Pedido detalhado" (venda + compra) — nos dois menus de contexto
            PrepararMenuDetalhado();

            // aviso de "Carregando..." sobre a grade
            LbCarregando = new Label
            {
                AutoSize = false,
                Size = new Size(260, 50),
                Text = "CARREGANDO...",
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 12f, FontStyle.Bold),
                BackColor = Color.FromArgb(45, 45, 48),
                ForeColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle,
                Visible = false
            };
            // Placing the label inside the grid's own control collection makes it float over the
            // rows. Its position is relative to the grid's client area.
            dataGridView1.Controls.Add(LbCarregando);
            // Keeps the overlay centred when the grid grows or shrinks with the form's anchors.
            dataGridView1.Resize += (_, _) => CentralizarCarregando();
        }

        /// <summary>
        /// Order matters here. The saved pay filter is applied before the CheckedChanged handlers
        /// are attached, so restoring it fires no search. Carregado is set only just before the
        /// single initial Pesquisar.
        /// </summary>
        private void Pedidos_Load(object sender, EventArgs e)
        {
            // Purchase mode shows "Fornecedor" in place of "Cliente" and hides spreadsheet import
            // and the app ordering action, both of which only make sense for sales.
            if (!Venda)
            {
                dataGridView1.Columns["Cliente"].HeaderText = "Fornecedor";
                BtImportarPlanilha.Visible = false;
                MnAcertarOrdemApp.Visible = false;
            }
            // Applies the stored column settings for this form. The handler below saves a column
            // through SetColuna each time its width changes.
            ColunasDtgv.GetColuna(this, dataGridView1);
            dataGridView1.ColumnWidthChanged += (_, f) =>
            {
                // Fill columns (Cliente, per the designer) are skipped, because their width
                // follows the grid size and saving it would store a value that changes on every
                // resize.
                if (f.Column.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill) return;
                ColunasDtgv.SetColuna(this, f.Column);
            };

            // carrega o filtro de pendente/pago salvo na última vez
            RbTodos.Checked = ConfigGerais.ConfigGeral.Acertos_Pedidos.PendentePago == 0;
            // Stored codes are 0 for all, 1 for pending and 2 for paid, the same mapping the
            // pay-filter handler writes back. Any other stored value leaves all three unchecked,
            // which adds no pay condition and so behaves like "all".
            RbPendentes.Checked = ConfigGerais.ConfigGeral.Acertos_Pedidos.PendentePago == 1;
            RbPago.Checked = ConfigGerais.ConfigGeral.Acertos_Pedidos.PendentePago == 2;

            // a pesquisa só roda quando o usuário muda um filtro (RadioButton checado)
            foreach (var r in new[] { RbPago, RbTodos, RbPendentes })
                r.CheckedChanged += RbPagamentosPagoPendente_CheckedChanged;

            foreach (var r in new[] { RbTodosVenc, RbVenc, RbNaoVenc })
                r.CheckedChanged += RbVencimento_CheckedChanged;

            // Builds the colour legend and shows the usage tip before the first load.
            MontarLegenda();
            // From here on Pesquisar is allowed to run.
            Carregado = true;
            // First load of the list, using the restored filters.
            Pesquisar();
        }

        /// <summary>
        /// Centres the overlay in the grid. For example, a client width of 1102 and a label width
        /// of 260 give x = 421. Math.Max keeps it at 0 when the grid is smaller than the label.
        /// </summary>
        private void CentralizarCarregando()
        {
            LbCarregando.Location = new Point(
                Math.Max(0, (dataGridView1.ClientSize.Width - LbCarregando.Width) / 2),
                Math.Max(0, (dataGridView1.ClientSize.Height - LbCarregando.Height) / 2));
        }

        /// <summary>
        /// Called after awaits that may finish once the form has closed, so the IsDisposed check
        /// avoids touching disposed controls.
        /// </summary>
        private void MostrarCarregando(bool mostrar)
        {
            if (IsDisposed) return;
            if (mostrar)
            {
                CentralizarCarregando();
                // Brings the overlay above the grid's own child controls, such as its scroll bars,
                // so it stays visible.
                LbCarregando.BringToFront();
            }
            LbCarregando.Visible = mostrar;
            // The AppStarting cursor signals background work while the form stays usable.
            Cursor = mostrar ? Cursors.AppStarting : Cursors.Default;
        }

        // legenda das cores da tela + dica de uso
        private void MontarLegenda()
        {
            // Clearing first lets this run again without duplicating the three legend chips.
            FlowLegenda.Controls.Clear();
            FlowLegenda.Controls.Add(ItemLegenda(SitPendente, Tela.CorPendente));
            FlowLegenda.Controls.Add(ItemLegenda(SitParcial, Tela.CorParcial));
            FlowLegenda.Controls.Add(ItemLegenda(SitPago, Tela.CorPago));
            MostrarDica();
        }

        private void MostrarDica()
        {
            LbTotalSelecionado.ForeColor = Color.Gray;
            LbTotalSelecionado.Text = Dica;
        }

        /// <summary>
        /// Builds one coloured chip for the legend. Tela gives the colours, and these are the same
        /// colours PintarLinha uses on the rows.
        /// </summary>
        private static Label ItemLegenda(string texto, Color cor) => new()
        {
            AutoSize = true,
            Text = texto,
            BackColor = cor,
            ForeColor = Color.Black,
            Font = new Font("Segoe UI", 8.5F, FontStyle.Bold),
            Padding = new Padding(6, 2, 6, 2),
            Margin = new Padding(0, 3, 6, 0)
        };

        // tinge a linha inteira da grade
        private static void PintarLinha(DataGridViewRow row, bool pago, decimal vlPago)
        {
            // The situation is chosen in this order: paid, then partial when something has been
            // paid, then pending. For example, pago false with vlPago 50 gives PARCIAL. The export
            // reads this Tag back.
            row.Tag =  pago ? SitPago : vlPago > 0 ? SitParcial : SitPendente;
            row.DefaultCellStyle.BackColor = Tela.CorSituacao(pago, vlPago);
        }

        private void AtualizarContagem()
        {
            // Counts come straight from the grid, so they always match what is shown after rows
            // are added or removed.
            int sel = dataGridView1.SelectedRows.Count;
            int total = dataGridView1.RowCount;
            // With 3 of 20 rows selected this shows "3 DE 20 SELEC.". With zero or one row
            // selected it shows only the total, such as "1 PEDIDO" or "20 PEDIDOS".
            LbSelect.Text = sel > 1 ? $"{sel} DE {total} SELEC." : total == 1 ? "1 PEDIDO" : $"{total} PEDIDOS";
        }

        // ====================================================================
        // PESQUISA (assíncrona): monta o filtro e carrega lista + totais em
        // segundo plano
        // ====================================================================
        public void Pesquisar()
        {
            // Guards against searches before Load and after the form is closed. Callers can invoke
            // this freely.
            if (!Carregado || IsDisposed) return;

            // The search by notes read from a PDF bypasses every other filter, including dates and
            // radios. It adds its own "cancelado = false" because it returns before the common
            // suffix. The list is cleared so the next search goes back to normal.
            if (NotasDoArquivo.Length > 0)
            {
                Filtro = $"where nNfe in({NotasDoArquivo}) and cancelado = false";
                NotasDoArquivo = "";
                _ = CarregarAsync();
                return;
            }

            // The date check runs before the code searches, so an inverted range also blocks
            // searching by code or NF-e number.
            if (DtInicio.Value.Date > DtFinal.Value.Date)
            {
                // Returning here leaves the grid and Filtro unchanged.
                Global.Aviso("A data de início deve ser menor ou igual à data final.");
                return;
            }

            // The search box has this precedence. "N123" searches NF-e 123. "123" searches order
            // code 123. "C45" searches codNota 45. Anything else, including a lone "N" or "C",
            // falls through to the date-range search.
            string Pesq = TxtCodRelatorio.Text.Trim().ToUpper();
            if (Pesq.Length > 1 && Pesq[0] == 'N' && int.TryParse(Pesq[1..], out int nfe))
                Filtro = $"where nNfe={nfe}";
            else if (int.TryParse(Pesq, out int codigo))
                Filtro = $"where vendasped.Codigo={codigo}";
            else if (Pesq.Length > 1 && Pesq[0] == 'C' && int.TryParse(Pesq[1..], out int cod))
                Filtro = $"where codNota={cod}";
            else
            {
                // ISO dates make the string comparison in SQL work, and both ends of the range are
                // inclusive.
                string Data1 = DtInicio.Value.ToString("yyyy-MM-dd");
                string Data2 = DtFinal.Value.ToString("yyyy-MM-dd");
                Filtro = $" where dataVenda >= '{Data1}' and dataVenda <= '{Data2}'";

                // The client filter applies only when the value from the filter screen parses as
                // an integer. An empty or non-numeric value means all clients.
                if (int.TryParse(Filtros.IdCliente(), out int idCliente))
                    Filtro += " and IdCliente = " + idCliente;

                // Index 0 is treated as the "all" entry. The route id is found by the combo's text
                // in the client or supplier route list, and First throws if that name is absent
                // from the list.
                if (CbRotas.SelectedIndex > 0)
                {
                    int Rotaid = (Venda ? Config.ListRotasClientes.First(x => x.Nome.Equals(CbRotas.Text)).Id
                                        : Config.ListRotasForn.First(x => x.Nome.Equals(CbRotas.Text)).Id);
                    Filtro += " and rota = " + Rotaid;
                }

                // The network filter exists only for sales and is ignored on the purchase screen.
                if (CbRede.SelectedIndex > 0 && Venda)
                    Filtro += " and IdRede = " + Redes.ListRedes.First(x => x.Nome.Equals(CbRede.Text)).Id;

                // Each checked item is compared by name with the three configured filters, and
                // each match adds the matching boolean column. Unmatched names add nothing.
                foreach (string filtroSel in ListCheckFiltros.CheckedItems)
                    if (filtroSel == BrinoNor.Conf.Filtros.Filtro1.Nome) Filtro += " and filtro1 = true";
                    else if (filtroSel == BrinoNor.Conf.Filtros.Filtro2.Nome) Filtro += " and filtro2 = true";
                    else if (filtroSel == BrinoNor.Conf.Filtros.Filtro3.Nome) Filtro += " and filtro3 = true";

                if (RbPendentes.Checked) Filtro += " and Pago = false";
                if (RbPago.Checked) Filtro += " and Pago = true";

                // Uses the database's current date, so "overdue" follows the server's clock rather
                // than this machine's.
                if (RbVenc.Checked) Filtro += " and dataVenc < curdate()";
                if (RbNaoVenc.Checked) Filtro += " and dataVenc >= curdate()";
            }

            // Every path except the PDF-notes one reaches this line, so cancelled orders never
            // appear in the list.
            Filtro += " and cancelado = false";

            // Fire-and-forget. CarregarAsync catches its own exceptions and shows them, so nothing
            // is lost by not awaiting.
            _ = CarregarAsync();
        }

        /// <summary>
        /// The F5 label on the button is handled elsewhere; this click runs the same search as any
        /// filter change.
        /// </summary>
        private void BtPesquisar_Click(object? sender, EventArgs e) => Pesquisar();

        // FROM + JOINs compartilhados pela lista e pelos totais
        private string FromPedidos(string filtro) => Venda
            ? " FROM vendasPed join clientes on vendasPed.IdCliente = clientes.codigo " +
              "LEFT join obs on vendasPed.codigo = obs.codigo and obs.venda=1 " +
              "left JOIN nfeCodVendas ON vendasPed.codigo = nfecodvendas.CodVenda " + filtro
            : " FROM vendasPed join clientes on vendasPed.IdCliente = clientes.codigo " + filtro;

        /// <summary>
        /// Row values already formatted as text for the grid. Pago and VlPagoNum are kept as typed
        /// values for PintarLinha, and Ordem as an int.
        /// </summary>
        private record LinhaPedido(
            string Cod, string Cliente, string CodCliente, string VlNota, string VlPago, string VlDesc,
            string Data, string DataPag, string NNfe, string DataVenc, int Ordem, bool Pago,
            decimal VlPagoNum, string Obs, string Cxs);

        /// <summary>
        /// Runs inside Task.Run, so it must not touch controls. It returns null on a database error
        /// so the caller can keep the current grid.
        /// </summary>
        private List<LinhaPedido>? LerPedidos(string filtro)
        {
            // caixas do próprio cliente movimentadas no dia anterior à venda
            const string subCaixas =
                "SELECT COUNT(*) FROM caixas cx " +
                "WHERE cx.IdClienteAtual = clientes.codigo AND cx.status > 0 " +
                "AND DATE(cx.dhModificacao) = DATE(vendasPed.DataVenda) - INTERVAL 1 DAY";

            // obs, NF-e e caixas só na tela de venda
            string colunas = Venda ? $",obs.descricao 'obs',coalesce(nNfe, '') 'nNfe',({subCaixas}) 'Cxs'"
                                   : ",'' as 'nNfe', '' as Obs, '0' as 'Cxs'";

            // Results are sorted by the stored route order and then by code. This is the order the
            // app ordering action later writes back as client positions.
            DataTable dt = MySql.ReadMySql("SELECT vendasPed.Codigo 'Cod',DataVenda as 'Data',DataVenc,Pago,VlNota,vendasPed.Ordem,VlPago,VlDesc,apelido as 'Ape'," +
                "clientes.codigo as 'CodClie',DataPag" + colunas + FromPedidos(filtro) + " order by vendasPed.Ordem,vendasPed.Codigo", Venda);
            // Returning null makes CarregarAsync skip redrawing the grid while still showing
            // totals.
            if (MySql.Error) return null;

            // The code is zero-padded to six digits, for example 42 becomes "000042". A box count
            // of 0 becomes an empty cell. Dates use the current culture's short format.
            var linhas = new List<LinhaPedido>(dt.Rows.Count);
            foreach (DataRow Row in dt.Rows)
                linhas.Add(new LinhaPedido(Convert.ToInt32(Row["Cod"]).ToString().PadLeft(6, '0'), Row["Ape"].ToString() ?? "",
                    Row["CodClie"].ToString() ?? "", Row["VlNota"].ToString() ?? "", Row["VlPago"].ToString() ?? "",
                    Row["VlDesc"].ToString() ?? "", Convert.ToDateTime(Row["Data"]).ToShortDateString(),
                    Row["DataPag"].ToString() ?? "", Row["nNfe"].ToString() ?? "",
                    Convert.ToDateTime(Row["DataVenc"]).ToShortDateString(), Convert.ToInt32(Row["Ordem"]),
                    Convert.ToBoolean(Row["Pago"]), Tela.Dec(Row["VlPago"]), Row["Obs"].ToString() ?? "",
                    Convert.ToInt32(Row["Cxs"]) == 0 ? "" : Convert.ToInt32(Row["Cxs"]).ToString()));
            // The list is built completely off the UI thread and only handed to PreencherGrid
            // after the version check.
            return linhas;
        }

        // uma única ida ao banco para os totalizadores, mais a contagem de caixas
        private Totais? LerTotais(string filtro)
        {
            // One query returns all five sums. Liquido is notes minus discounts, and the remainder
            // is that minus payments. For example, notes 1000, discounts 100 and payments 300 give
            // 1000, 900, 600, 300 and 100. coalesce turns the NULL sum of an empty result into 0.
            DataTable dt = MySql.ReadMySql(
                "select coalesce(sum(VlNota),0) as 'VlBruto',coalesce((sum(VlNota) - sum(VlDesc)),0) as 'VlLiquido'," +
                "coalesce((sum(VlNota) - sum(VlDesc) - sum(VlPago)),0) as 'VlRest',coalesce(sum(VlPago),0) as 'VlPago'," +
                "coalesce(sum(VlDesc),0) as 'VlDesc'" + FromPedidos(filtro), Venda);
            // A null result is shown as zeros by MostrarTotais.
            if (MySql.Error || dt.Rows.Count == 0) return null;

            // The argument order must match the Totais record: Bruto, Liquido, Pendente (VlRest),
            // Pago, Desconto, Caixas.
            DataRow Row = dt.Rows[0];
            return new Totais(Tela.Dec(Row["VlBruto"]), Tela.Dec(Row["VlLiquido"]), Tela.Dec(Row["VlRest"]),
                              Tela.Dec(Row["VlPago"]), Tela.Dec(Row["VlDesc"]), LerCaixas(filtro));
        }

        // caixas por cliente: soma de quantidade/ocupação, arredondada para cima
        private decimal LerCaixas(string filtro)
        {
            // Boxes are counted per client and then summed. Each item adds quant/ocupacao, the
            // per-client sum is rounded up, and the outer query adds the clients. For example,
            // 3/12 + 5/12 ≈ 0.67 gives 1, 30/12 = 2.5 gives 3, and the total is 4. The filter may
            // only use the tables joined here, since obs is not joined.
            DataTable dt = MySql.ReadMySql(
                "SELECT coalesce(sum(Quant),0) from (SELECT CEILING(sum(quant/ocupacao)) as 'Quant' from vendasitens " +
                "join produtos on vendasitens.IdProd = produtos.codigo join vendasped on vendasitens.Codigo = vendasPed.Codigo " +
                "join clientes on vendasped.IdCliente = clientes.codigo" +
                (Venda ? " left JOIN nfeCodVendas ON vendasPed.codigo = nfecodvendas.CodVenda" : "") + " " + filtro +
                " group by vendasped.IdCliente) as b", Venda);
            // An error or empty result counts as zero boxes rather than failing the totals.
            if (MySql.Error || dt.Rows.Count == 0) return 0;
            return Tela.Dec(dt.Rows[0][0]);
        }

        // carga assíncrona dos pedidos + totais; só desenha se ainda for a última pesquisa
        private async Task CarregarAsync()
        {
            // Each load takes a new version number. If the user searches twice, the first load
            // holds 1, and when it returns VersaoCarga is already 2, so its results are discarded.
            // The filter is copied so later searches cannot change this query.
            int Versao = ++VersaoCarga;
            string FiltroAtual = Filtro;

            // The overlay stays up until the newest load finishes. An older load that is discarded
            // never hides it.
            MostrarCarregando(true);
            List<LinhaPedido>? linhas;
            Totais? totais;
            try
            {
                (linhas, totais) = await Task.Run(() => (LerPedidos(FiltroAtual), LerTotais(FiltroAtual)));
            }
            catch (Exception ex)
            {
                // A stale load that fails returns silently, so it neither hides the newer load's
                // overlay nor shows an outdated error.
                if (Versao != VersaoCarga || IsDisposed) return;
                MostrarCarregando(false);
                MessageBox.Show("Erro ao carregar os pedidos: " + ex.Message, "CalteNia avisa", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Results are drawn only if this is still the latest load and the form is open.
            if (Versao != VersaoCarga || IsDisposed) return;
            MostrarCarregando(false);
            // On a database error (null) the old rows remain, but the totals are still refreshed.
            if (linhas != null) PreencherGrid(linhas);
            MostrarTotais(totais);
        }

        /// <summary>
        /// Builds all rows first and adds them in one AddRange, which is faster than adding row by
        /// row.
        /// </summary>
        private void PreencherGrid(List<LinhaPedido> linhas)
        {
            dataGridView1.SuspendLayout();
            // Clearing also removes rows edited by earlier actions, so the grid shows exactly the
            // new query result.
            dataGridView1.Rows.Clear();
            var novasLinhas = new DataGridViewRow[linhas.Count];
            for (int i = 0; i < linhas.Count; i++)
            {
                LinhaPedido Linha = linhas[i];
                DataGridViewRow row = new();
                // Values are passed by position and must follow the designer's column order:
                // CodVenda, Cliente, VlNota, VlPago, VlDesc, Data, DataPag, nNfe, DataVenc,
                // CodCliente, Ordem, Obs, Cxs. Reordering the columns requires changing this call.
                row.CreateCells(dataGridView1, Linha.Cod, Linha.Cliente, Linha.VlNota, Linha.VlPago, Linha.VlDesc,
                                Linha.Data, Linha.DataPag, Linha.NNfe, Linha.DataVenc, Linha.CodCliente, Linha.Ordem, Linha.Obs, Linha.Cxs);
                // The Tag and colour are set before the rows are added, so the export and the
                // legend see them at once.
                PintarLinha(row, Linha.Pago, Linha.VlPagoNum);
                novasLinhas[i] = row;
            }
            dataGridView1.Rows.AddRange(novasLinhas);
            dataGridView1.ResumeLayout();
            // No row is selected after a load, so the selection sums and the NF-e menu visibility
            // reset with it.
            dataGridView1.ClearSelection();
            // (a dica de uso na LbTotalSelecionado fica até o usuário selecionar linhas)
            MostrarDica();
            AtualizarContagem();
        }

        /// <summary>
        /// A null total (error or stale result) shows 0 in every box.
        /// </summary>
        private void MostrarTotais(Totais? t)
        {
            TxtBruto.Text = Tela.Moeda(t?.Bruto ?? 0);
            TxtLiquido.Text = Tela.Moeda(t?.Liquido ?? 0);
            TxtPago.Text = Tela.Moeda(t?.Pago ?? 0);
            TxtPendente.Text = Tela.Moeda(t?.Pendente ?? 0);
            TxtDesconto.Text = Tela.Moeda(t?.Desconto ?? 0);
            // "0.##" drops trailing zeros, so 4.5 shows as "4,5" and 4 shows as "4".
            TxtTotalCaixas.Text = (t?.Caixas ?? 0).ToString("0.##", Idioma);
        }

        // só os totais
        private async Task AtualizarTotaisAsync()
        {
            // Copies the filter and version. The version is not incremented, so a full load
            // started meanwhile wins, and these totals are dropped.
            string FiltroAtual = Filtro;
            int Versao = VersaoCarga;
            Totais? t = await Task.Run(() => LerTotais(FiltroAtual));
            if (Versao != VersaoCarga || IsDisposed) return;
            MostrarTotais(t);
        }

        // ações em linhas: 1 único SELECT para a lista toda, atualiza só esses valores
        // nas linhas afetadas e recalcula os totais
        private async Task RecarregarLinhasAsync(List<DataGridViewRow> rows)
        {
            // Nothing to reload, and the totals are left as they are.
            if (rows.Count == 0) return;
            // Cells hold padded text, so the codes are converted to int, for example "000042"
            // becomes 42, to build the IN list.
            string Lista = string.Join(",", rows.Select(r => Convert.ToInt32(r.Cells["CodVenda"].Value)));

            // If a full load starts during this query, the method returns before hiding the
            // overlay. The newer load hides it when it finishes.
            int Versao = VersaoCarga;
            MostrarCarregando(true);
            // Reads only the fields that row actions can change, rather than the whole list query.
            DataTable dt = await Task.Run(() => MySql.ReadMySql(
                "SELECT vendasPed.Codigo,DataVenda as 'Data',Pago,VlNota,VlPago,VlDesc,DataPag FROM vendasPed where vendasPed.codigo in(" + Lista + ")", Venda));
            if (Versao != VersaoCarga || IsDisposed) return;
            MostrarCarregando(false);

            // On a read error the rows keep their old values, but the selection sums and totals
            // below still refresh.
            if (!MySql.Error)
            {
                // Indexing by code lets each grid row find its database row directly.
                Dictionary<int, DataRow> porCodigo = dt.Rows.Cast<DataRow>().ToDictionary(r => Convert.ToInt32(r["Codigo"]));
                foreach (DataGridViewRow row in rows)
                {
                    // Index is -1 for a row no longer in the grid, for example after the grid was
                    // cleared by a full load.
                    if (row.Index < 0) continue; // a ação pode ter removido a linha da grade
                    if (!porCodigo.TryGetValue(Convert.ToInt32(row.Cells["CodVenda"].Value), out DataRow? dr)) continue;

                    row.Cells["VlNota"].Value = dr["VlNota"].ToString() ?? "";
                    row.Cells["VlPago"].Value = dr["VlPago"].ToString() ?? "";
                    row.Cells["VlDesc"].Value = dr["VlDesc"].ToString() ?? "";
                    row.Cells["DataPag"].Value = dr["DataPag"].ToString() ?? "";
                    // Re-read because editing an order can change its date.
                    row.Cells["Data"].Value = Convert.ToDateTime(dr["Data"]).ToShortDateString();
                    // Re-colours the row and updates its Tag from the fresh paid flag and amount.
                    PintarLinha(row, Convert.ToBoolean(dr["Pago"]), Tela.Dec(dr["VlPago"]));
                }
            }

            // The sums of the selected rows depend on the values just rewritten, so they are
            // recomputed.
            AtualizarSelecao();
            // Totals come from the database for the whole filter, not from the visible rows.
            await AtualizarTotaisAsync();
        }

        /// <summary>
        /// SelectedRows is ordered by selection, not position. Sorting by index keeps code lists in
        /// grid order.
        /// </summary>
        private List<DataGridViewRow> LinhasSelecionadas()
            => dataGridView1.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index).ToList();

        /// <summary>
        /// Joins the padded cell text, giving for example "000042,000107", which is used unquoted
        /// inside IN(...) as numeric values.
        /// </summary>
        private static string ListaCodigos(IEnumerable<DataGridViewRow> rows)
            => string.Join(",", rows.Select(r => r.Cells["CodVenda"].Value));

        // ====================================================================
        // SELEÇÃO
        // ====================================================================
        private void DataGridView1_SelectionChanged(object? sender, EventArgs e)
        {
            // Every selection change refreshes the count, the menu visibility and the sums.
            AtualizarSelecao();
        }

        /// <summary>
        /// Called on selection changes and after each row action that changes values.
        /// </summary>
        private void AtualizarSelecao()
        {
            int sel = dataGridView1.SelectedRows.Count;
            AtualizarContagem();

            // Grouping orders into one NF-e needs at least two of them.
            EnviarUNICANFeToolStripMenuItem.Visible = sel > 1;  // só NF única agrupa pedidos
            // Observations are edited for one order at a time.
            ObservaçãoToolStripMenuItem.Visible = sel == 1;     // observação é por pedido

            // Restarting the 600 ms timer on every change means the box query runs only once the
            // selection has stopped changing.
            TimerSomar.Stop();
            // With zero or one row selected the tip is shown instead of sums.
            if (sel < 2)
            {
                MostrarDica();
                return;
            }

            // soma dos selecionados mostrada na hora; as caixas da seleção chegam
            // logo depois, calculadas no banco
            decimal bruto = 0, pago = 0, desc = 0;
            // These money sums come from the grid's cell text, so they need no database round
            // trip.
            foreach (DataGridViewRow row in dataGridView1.SelectedRows)
            {
                bruto += Tela.Dec(row.Cells["VlNota"].Value);
                pago += Tela.Dec(row.Cells["VlPago"].Value);
                desc += Tela.Dec(row.Cells["VlDesc"].Value);
            }

            LbTotalSelecionado.ForeColor = Color.Gainsboro;
            // With bruto 1000, discounts 100 and paid 300, this shows Líquido 900 and Resta 600.
            LbTotalSelecionado.Text = $"SELEÇÃO   Bruto {Tela.Moeda(bruto)}   Líquido {Tela.Moeda(bruto - desc)}   " +
                                      $"Pago {Tela.Moeda(pago)}   Resta {Tela.Moeda(bruto - desc - pago)}";
            // The box count for the selection is added when the timer fires.
            TimerSomar.Start();
        }

        /// <summary>
        /// The timer acts as a debounce, and this tick appends the selection's box count from the
        /// database.
        /// </summary>
        private async void TimerSomar_Tick(object? sender, EventArgs e)
        {
            // Stopping makes the timer one-shot, so it fires once per selection change.
            TimerSomar.Stop();
            // The selection may have shrunk while the timer waited.
            if (dataGridView1.SelectedRows.Count < 2) return;

            string Lista = ListaCodigos(LinhasSelecionadas());
            // The label text before the query is remembered so a stale result can be detected.
            string TextoAntes = LbTotalSelecionado.Text;
            // Reuses the box query with a filter on the selected codes only.
            decimal Caixas = await Task.Run(() => LerCaixas(" where vendasPed.codigo in(" + Lista + ")"));

            // If the selection changed during the query, the label text differs and this result is
            // dropped.
            if (IsDisposed || LbTotalSelecionado.Text != TextoAntes) return;
            LbTotalSelecionado.Text = TextoAntes + "   Caixas " + Caixas.ToString("0.##", Idioma);
        }

        // ====================================================================
        // FILTROS (radio buttons)
        // ====================================================================
        private void RbPagamentosPagoPendente_CheckedChanged(object? sender, EventArgs e)
        {
            // só dispara reload quando o usuário clica em outro radio (o que estava checado desmarca)
            if (sender is not RadioButton r || !r.Checked) return;

            // filtro pendente/pago é preferência do usuário (vale para qualquer venda)
            int valor = RbPendentes.Checked ? 1 : RbPago.Checked ? 2 : 0;
            // The choice is mirrored into the in-memory settings only when saving it succeeded.
            if (ConfigGerais.SetConfigGeral(x => x.Acertos_Pedidos.PendentePago, valor)) ConfigGerais.ConfigGeral.Acertos_Pedidos.PendentePago = valor;
            // Reloads with the new pay filter.
            Pesquisar();
        }

        /// <summary>
        /// Switching radios fires CheckedChanged on both the old and the new one. Acting only on
        /// the checked one runs a single search.
        /// </summary>
        private void RbVencimento_CheckedChanged(object? sender, EventArgs e)
        {
            if (sender is RadioButton r && r.Checked) Pesquisar();
        }

        // ====================================================================
        // MENU PRINCIPAL: abre o menu suspenso "MAIS" (MenuMais)
        // ====================================================================
        private void BtMais_Click(object sender, EventArgs e)
        {
            // Visibility is decided each time the menu opens, using the selection or, with nothing
            // selected, the whole list.
            MnDetalhadoMais.Visible = ParDasLinhas(LinhasEmFoco()) != null;
            // A negative Y equal to the menu's height opens it above the button, which sits at the
            // bottom of the form.
            MenuMais.Show(BtMais, new Point(0, -MenuMais.PreferredSize.Height));
        }

        private void MnExecutarTarefas_Click(object sender, EventArgs e)
        {
            // Opens the quick task runner owned by this form.
            BrinoNor.Tarefas.ExecutarTarefasRapido.Abrir(this);
        }

        /// <summary>
        /// Prints the whole list. The right-click IMPRIMIR prints only the selection.
        /// </summary>
        private void BtImprimir_Click(object? sender, EventArgs e)
        {
            // An empty list does nothing.
            if (dataGridView1.RowCount == 0) return;
            // Codes are passed in grid order as a comma list.
            Imprimir Imp = new() { ListPedidos = ListaCodigos(dataGridView1.Rows.Cast<DataGridViewRow>()), Venda = Venda };
            Sombra.ShowDialogComSombra(Imp, this);
        }

        /// <summary>
        /// Generates a PDF of every order in the list, not just the selection.
        /// </summary>
        private void BtGerarPdf_Click(object? sender, EventArgs e)
        {
            if (dataGridView1.RowCount == 0) return;
            BrinoNor.Impressao.PDF _PDF = new() { ListPedidos = ListaCodigos(dataGridView1.Rows.Cast<DataGridViewRow>()), Venda = Venda };
            Sombra.ShowDialogComSombra(_PDF, this);
        }

        // "Marcar todos pagos" marca todos os pedidos da lista
        private void BtMarcarPago_Click(object? sender, EventArgs e)
        {
            // Uses every row, so it is subject to the same pair and mixed-client checks as a
            // selection.
            MarcarPagoLinhas(dataGridView1.Rows.Cast<DataGridViewRow>().ToList());
        }

        private void MARCARPAGOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only the selected rows, in grid order.
            MarcarPagoLinhas(LinhasSelecionadas());
        }

        // Quando as linhas formam o par venda+compra do mesmo cliente no mesmo dia, o acerto
        // dos dois pedidos é feito de uma vez.
        private async void MarcarPagoLinhas(List<DataGridViewRow> rows)
        {
            // An empty list does nothing.
            if (rows.Count == 0) return;

            // When the rows form a sales and purchase pair of the same client and day, the
            // combined settlement dialog is offered first.
            var par = ParDasLinhas(rows);
            if (par != null)
            {
                // Cancelou stops the action, and Acertou reloads the pair. Any other result falls
                // through to the normal single-side payment below.
                var r = AcertoDuplo.Abrir(this, par);
                // Cancelling the combined dialog cancels the whole action.
                if (r == AcertoDuplo.Resultado.Cancelou) return;
                // Once both sides are settled, only the rows of the pair present in this list need
                // refreshing.
                if (r == AcertoDuplo.Resultado.Acertou)
                {
                    // recarrega as linhas do par que estão na lista em 1 select só
                    await RecarregarLinhasAsync(LinhasDoDia(par));
                    // The normal payment dialog is skipped because the pair was already settled.
                    return;
                }
            }

            // pedidos de clientes diferentes que já têm parte paga são pagos separadamente
            string IdClienteAnt = rows[0].Cells["CodCliente"].Value?.ToString() ?? "";
            // The first row's client is the reference for the mixed-client check.
            bool Misturado = rows.Any(r => (r.Cells["CodCliente"].Value?.ToString() ?? "") != IdClienteAnt);
            // Blocking needs both conditions at once. Rows from clients 5 and 9 with nothing paid
            // are allowed, and so are several partly paid rows of one client.
            bool Algum = rows.Any(r => Tela.Dec(r.Cells["VlPago"].Value) > 0);
            // Mixed clients with a partial payment are refused before any dialog opens.
            if (Misturado && Algum)
            {
                Global.Aviso("Pedidos que já têm parte paga devem ser pagos separadamente, por cliente.");
                return;
            }

            // The dialog receives the codes and the order count. Its Cancelou flag decides whether
            // anything is reloaded.
            MarcarPago Mp = new() { ListPedidos = ListaCodigos(rows), Venda = Venda };
            Mp.TxtQntPedidos.Text = rows.Count.ToString();

            // The dialog is modal, so the rows are reloaded only after the user closes it.
            Sombra.ShowDialogComSombra(Mp, this);
            if (Mp.Cancelou) return;

            // Reloads just these rows and then the totals.
            await RecarregarLinhasAsync(rows);
        }

        // ====================================================================
        // ESTORNAR
        // ====================================================================
        private async void BtEstornarPag_Click(object? sender, EventArgs e)
        {
            // Reverses the whole list and always asks for confirmation first.
            int total = dataGridView1.RowCount;
            if (total == 0) return;

            // The message changes for a single order and for the count of the whole list.
            if (MessageBox.Show(total == 1 ? "Estornar o pagamento do pedido da lista?"
                                           : $"Estornar o pagamento de TODOS os {total} pedidos da lista?",
                "CalteNia Avisa...", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;

            // Reverses every row currently in the grid.
            await EstornarLinhas(dataGridView1.Rows.Cast<DataGridViewRow>().ToList());
        }

        private async void ESTORNARPAGAMENTOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only the selected rows are reversed.
            List<DataGridViewRow> rows = LinhasSelecionadas();
            if (rows.Count == 0) return;

            // Confirmation is required before the write.
            if (MessageBox.Show(rows.Count == 1 ? "Tem certeza que deseja estornar o pagamento deste pedido?"
                                                : $"Tem certeza que deseja estornar o pagamento de {rows.Count} pedidos?",
                "CalteNia Avisa...", MessageBoxButtons.YesNo) != DialogResult.Yes) return;

            // Shares the same write and local update as reversing the whole list.
            await EstornarLinhas(rows);
        }

        private async Task EstornarLinhas(List<DataGridViewRow> rows)
        {
            // The comma list of codes is used in both updates below.
            string Lista = ListaCodigos(rows);
            // Both updates go in one write, one resetting the order header and one clearing the
            // items' paid flag. If the write fails, the grid is left untouched.
            if (!MySql.WriteMySql("update vendasPed set Pago=false,vlPago=0,VlDesc=0,dataPag='' where Codigo in(" + Lista + ");" +
                                  "update vendasItens set Pg=false where codigo in(" + Lista + ");", Venda)) return;

            // The grid is updated locally rather than re-read, with the same values the update
            // wrote.
            foreach (DataGridViewRow row in rows)
            {
                row.Cells["VlPago"].Value = "0,00";
                row.Cells["VlDesc"].Value = "0,00";
                row.Cells["DataPag"].Value = "";
                // Paid false and amount 0 always give PENDENTE, with its colour.
                PintarLinha(row, false, 0);
            }
            // Recomputes the selection sums from the rewritten cells.
            AtualizarSelecao();
            // Totals are re-read because the reversed amounts change them.
            await AtualizarTotaisAsync();
        }

        // ====================================================================
        // CANCELAR
        // ====================================================================
        private async void CANCELARToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Cancels only the selected orders.
            List<DataGridViewRow> rows = LinhasSelecionadas();
            if (rows.Count == 0) return;

            // The warning icon marks cancelling as more serious than the other confirmations.
            if (MessageBox.Show(rows.Count == 1 ? "Tem certeza que deseja CANCELAR este pedido?"
                                                : $"Tem certeza que deseja CANCELAR {rows.Count} pedidos?",
                "CalteNia Avisa...", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;

            // Marks the orders as cancelled. Nothing is deleted.
            if (!MySql.WriteMySql("update vendasPed set cancelado = true where Codigo in(" + ListaCodigos(rows) + ");", Venda)) return;

            // Every search excludes cancelled orders, so removing the rows keeps the grid
            // consistent with what the next search would show.
            foreach (DataGridViewRow row in rows)
                dataGridView1.Rows.Remove(row);
            // The selection changes when its rows disappear.
            AtualizarSelecao();
            // Totals are re-read without the cancelled orders.
            await AtualizarTotaisAsync();
        }

        // ====================================================================
        // DESCONTO
        // ====================================================================
        private async void DarDescToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Applies a discount to the selected orders.
            List<DataGridViewRow> rows = LinhasSelecionadas();
            if (rows.Count == 0) return;

            // If any selected order has a note value of zero or less, the whole action is refused.
            if (rows.Any(r => Tela.Dec(r.Cells["VlNota"].Value) <= 0))
            {
                Global.Aviso("Não é possível dar desconto em pedido com valor zero.");
                return;
            }

            // The dialog does the writing and reports through Modificou whether anything changed.
            Desconto Dsc = new(ListaCodigos(rows), Venda);
            Sombra.ShowDialogComSombra(Dsc, this);
            if (!Dsc.Modificou) return;

            // Reloads only the discounted rows and the totals.
            await RecarregarLinhasAsync(rows);
        }

        // ====================================================================
        // OBSERVAÇÃO (um pedido por vez)
        // ====================================================================
        private void ObservaçãoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Works only with exactly one row, matching the menu item's visibility.
            List<DataGridViewRow> rows = LinhasSelecionadas();
            if (rows.Count != 1) return;

            // The dialog receives the numeric code and the mode.
            Observaçao O = new Observaçao(Convert.ToInt32(rows[0].Cells["CodVenda"].Value), Venda);
            O.TxtObs.Text = rows[0].Cells["Obs"].Value.ToString()!.Replace('l', '\n');
            Sombra.ShowDialogComSombra(O, this);
            // Unchanged observations need no grid update.
            if (!O.ModificouObs) return;

            // The cell takes the dialog's text directly, without re-reading the database.
            rows[0].Cells["Obs"].Value = O.TxtObs.Text;
        }

        // ====================================================================
        // PRINCIPAIS METODOS DE IMPRESSÃO
        // ====================================================================
        private void IMPRIMIRToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Unlike the bottom button, this prints only the selection.
            if (dataGridView1.SelectedRows.Count == 0) return;
            Imprimir Imp = new() { ListPedidos = ListaCodigos(LinhasSelecionadas()), Venda = Venda };
            Sombra.ShowDialogComSombra(Imp, this);
        }

        private void GERARPDFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // PDF of the selected orders only.
            if (dataGridView1.SelectedRows.Count == 0) return;
            BrinoNor.Impressao.PDF _PDF = new() { ListPedidos = ListaCodigos(LinhasSelecionadas()), Venda = Venda };
            Sombra.ShowDialogComSombra(_PDF, this);
        }

        private void GERARFOTOSDOPEDIDOToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Photos of the selected orders.
            if (dataGridView1.SelectedRows.Count == 0) return;
            Fotos Foto = new() { ListPedidos = ListaCodigos(LinhasSelecionadas()), Venda = Venda };
            Sombra.ShowDialogComSombra(Foto, this);
        }

        private void MediaPreçoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Price averages for the selected orders.
            if (dataGridView1.SelectedRows.Count == 0) return;
            // Passes the codes as plain integers without padding, unlike ListaCodigos.
            MediaPreços MPs = new(string.Join(",", LinhasSelecionadas().Select(r => Convert.ToInt32(r.Cells["CodVenda"].Value))), Venda);
            Sombra.ShowDialogComSombra(MPs, this);
        }

        private void GerarBoletoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Issues collection slips for the selected orders.
            int qtde = dataGridView1.SelectedRows.Count;
            if (qtde == 0) return;
            // More than 50 selected orders are refused before the dialog opens.
            if (qtde > 50)
            {
                MessageBox.Show("Limite de 50 boletos por vez.", "CalteNia Avisa...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Opens the slip dialog with the selected codes.
            Sombra.ShowDialogComSombra(new EmitirBoleto(ListaCodigos(LinhasSelecionadas())), this);
        }

        // duplo clique abre o editar do pedido (venda e compra do mesmo dia abrem juntas)
        private async void DataGridView1_CellMouseDoubleClick(object? sender, DataGridViewCellMouseEventArgs e)
        {
            // A negative row index means the header was double-clicked.
            if (e.RowIndex < 0) return;
            DataGridViewRow row = dataGridView1.Rows[e.RowIndex];
            // The code of the row that was double-clicked.
            int CodVenda = Convert.ToInt32(row.Cells["CodVenda"].Value);

            // Looks for the other side of the same client's day (a purchase for a sale, or the
            // reverse).
            ParDoDia? par = ParDoDia.Achar(Venda, new[] { CodVenda });
            if (par != null)
            {
                // Abrir returns true when something changed. Only the pair's rows that are in this
                // list are reloaded.
                if (EditarPedidoDuplo.Abrir(this, par, Venda, CodVenda))
                    await RecarregarLinhasAsync(LinhasDoDia(par)); // linhas do par que estão na lista
                // The single-order editor is never opened for a pair.
                return;
            }

            // The cast to string works because the cell holds the padded code text from
            // LinhaPedido.Cod.
            EditarPedidos Ep = new()
            {
                CodVenda = (string)row.Cells["CodVenda"].Value,
                Venda = Venda,
                TxtCliente = { Text = row.Cells["Cliente"].Value?.ToString() },
                DataVendaAnt = Convert.ToDateTime(row.Cells["Data"].Value)
            };
            // The original date is kept so the editor can tell whether the date changed.
            Ep.DataVenda.Value = Ep.DataVendaAnt;
            Ep.TxtNumeroVenda.Text = Ep.CodVenda;

            Sombra.ShowDialogComSombra(Ep, this);
            // Without changes nothing is reloaded.
            if (!Ep.Modificou) return;

            // Reloads only the edited row.
            await RecarregarLinhasAsync(new List<DataGridViewRow> { row });
        }

        // ====================================================================
        // PEDIDO DETALHADO (venda + compra do mesmo cliente no mesmo dia)
        // ====================================================================
        // um item em cada menu ("Mais ações" e botão direito): o clique do botão direito usa a
        // seleção da grade; o do "Mais ações" usa a seleção ou, sem seleção, a lista inteira
        private void PrepararMenuDetalhado()
        {
            // Both items print, so they share the printer icon.
            MnDetalhado.Image = Properties.Resources.impressora_30x30;
            MnDetalhadoMais.Image = Properties.Resources.impressora_30x30;
            // Both start hidden. Each menu turns its item on only when a pair exists.
            MnDetalhado.Visible = false;
            MnDetalhadoMais.Visible = false;

            // The right-click item uses only the selection.
            MnDetalhado.Click += (_, _) => AbrirDetalhado(LinhasSelecionadas());
            // The "Mais ações" item falls back to the whole list when nothing is selected.
            MnDetalhadoMais.Click += (_, _) => AbrirDetalhado(LinhasEmFoco());

            // Placed right after IMPRIMIR, so it depends on that item already being in the menu.
            contextMenuStrip1.Items.Insert(contextMenuStrip1.Items.IndexOf(IMPRIMIRToolStripMenuItem) + 1, MnDetalhado);
            // First entry of "Mais ações".
            MenuMais.Items.Insert(0, MnDetalhadoMais);

            // visibilidade segue a seleção da grade: venda e compra do mesmo cliente na mesma data
            contextMenuStrip1.Opening += (_, _) => MnDetalhado.Visible = ParDasLinhas(LinhasSelecionadas()) != null;
        }

        // linhas em foco: a seleção da grade; se não há nada selecionado, traz a lista inteira
        private List<DataGridViewRow> LinhasEmFoco()
            => dataGridView1.SelectedRows.Count > 0 ? LinhasSelecionadas() : dataGridView1.Rows.Cast<DataGridViewRow>().ToList();

        // par venda+compra das linhas (nenhum quando não há linhas)
        private ParDoDia? ParDasLinhas(List<DataGridViewRow> rows)
            => rows.Count == 0 ? null : ParDoDia.Achar(Venda, rows.Select(r => Convert.ToInt32(r.Cells["CodVenda"].Value)));

        // linhas da lista atual que pertencem ao par do dia (vendas na tela de venda, compras na de compra)
        private List<DataGridViewRow> LinhasDoDia(ParDoDia par)
        {
            // Codes are put in a set for fast lookups against each grid row.
            var codigos = new HashSet<int>();
            // Keeps only this screen's side of the pair: sales on the sales screen, purchases on
            // the purchase screen.
            foreach (int c in Venda ? par.Vendas : par.Compras) codigos.Add(c);
            // Orders of the pair outside the current filter simply have no row and are left out.
            return dataGridView1.Rows.Cast<DataGridViewRow>()
                                .Where(r => codigos.Contains(Convert.ToInt32(r.Cells["CodVenda"].Value)))
                                .ToList();
        }

        /// <summary>
        /// Opens the detailed print of a pair, or warns when there is none.
        /// </summary>
        private void AbrirDetalhado(List<DataGridViewRow> rows)
        {
            ParDoDia? par = ParDasLinhas(rows);
            // No pair (or no rows) only shows a warning.
            if (par == null)
            {
                Global.Aviso("Esta pessoa não tem venda e compra na mesma data.");
                return;
            }
            // The pair object carries both sides to the print form.
            ImprimirDetalhado.Abrir(this, par);
        }

        // todos os pedidos da seleção precisam ser do mesmo estado e do mesmo emissor
        private (string uf, int emissor)? ConferirNfe(string listPedidos)
        {
            // Reads the distinct destination states of the orders' clients. No rows returns null
            // without a message, and more than one state warns and returns null.
            DataTable Dt = MySql.ReadMySql("select distinct(estado) from clientes join vendasPed on clientes.codigo = vendasPed.IdCliente where vendasPed.Codigo in(" + listPedidos + ")");
            if (MySql.Error || Dt.Rows.Count == 0) return null;
            if (Dt.Rows.Count > 1)
            {
                Global.Aviso("Não é possível enviar NF-e para estados diferentes.");
                return null;
            }
            // Exactly one state reaches this point.
            string ufDestino = (string)Dt.Rows[0][0];

            // The issuer must also be the same for all selected orders.
            Dt = MySql.ReadMySql("select distinct(IdEmissorNfe) from clientes join vendasPed on clientes.codigo = vendasPed.IdCliente where vendasPed.Codigo in(" + listPedidos + ")");
            if (MySql.Error || Dt.Rows.Count == 0) return null;
            if (Dt.Rows.Count > 1)
            {
                Global.Aviso("Não é possível enviar NF-e de emissores diferentes.");
                return null;
            }
            // Returns the single state and issuer id that the NF-e calls need.
            return (ufDestino, Convert.ToInt32(Dt.Rows[0][0]));
        }

        // unica = todos os pedidos selecionados viram UMA NF-e;
        // sem `unica`, a seleção vira uma NF-e por pedido (até 40 NF-e de uma vez)
        private async Task EmitirNfe(bool unica)
        {
            // Emission works on the selected orders only.
            int qtde = dataGridView1.SelectedRows.Count;
            if (qtde == 0) return;

            // The 40-note limit applies only to one NF-e per order. A single grouped note has no
            // limit here.
            if (!unica && qtde > 40)
            {
                MessageBox.Show("Limite de 40 notas por vez.", "CalteNia Avisa...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The confirmation text states whether one note or one per order will be generated.
            if (MessageBox.Show(unica ? $"Tem certeza que deseja gerar UMA NF-e com os {qtde} pedidos?"
                                      : $"Tem certeza que deseja gerar {qtde} NF-e?",
                "CalteNia Avisa...", MessageBoxButtons.YesNo) != DialogResult.Yes) return;

            // Codes in grid order.
            string ListPedidos = ListaCodigos(LinhasSelecionadas());
            var conf = ConferirNfe(ListPedidos);
            // Deconstructs the nullable tuple. A null result, or a null state, stops here, after
            // ConferirNfe has already warned where applicable.
            if (conf is not ({ } Uf_Destino, int Emissor)) return;

            // Emission runs on a worker thread while the overlay is shown.
            MostrarCarregando(true);
            await Task.Run(() =>
            {
                Thread.Sleep(300);
                EmissaoNfe.EmitirNfe(ListPedidos, this, Emissor, Uf_Destino, new OutrasInforNfe() , unica, 0, 0, false);
            });
            // MostrarCarregando checks IsDisposed itself, so closing the form during emission is
            // tolerated.
            MostrarCarregando(false);
        }

        private async void ENVIARNFEToolStripMenuItem_ClickAsync(object sender, EventArgs e)
        {
            // One NF-e per selected order.
            await EmitirNfe(false);
        }

        private async void EnviarUNICANFeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // One NF-e for all selected orders.
            await EmitirNfe(true);
        }

        // outras NF-e: abre o formulário com os pedidos selecionados (até 40)
        private void BtNfeSimplesRemessa_Click(object sender, EventArgs e)
        {
            // Works on the selected orders only.
            int qtde = dataGridView1.SelectedRows.Count;
            if (qtde == 0) return;
            // Uses the same 40-order limit as per-order emission.
            if (qtde > 40)
            {
                MessageBox.Show("Limite de 40 notas por vez.", "CalteNia Avisa...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            string ListPedidos = ListaCodigos(LinhasSelecionadas());
            var conf = ConferirNfe(ListPedidos);
            // Only the state is used, but ConferirNfe still requires all orders to share one
            // issuer.
            if (conf is not ({ } Uf_Destino, _)) return;

            // Opens the other-NF-e form with the codes and the destination state.
            Sombra.ShowDialogComSombra(new OutrasInfNfe(ListPedidos, Uf_Destino), this);
        }

        // ====================================================================
        // IMPORTAR PLANILHA
        // ====================================================================
        private void BtImportarPlanilha_Click(object sender, EventArgs e)
        {
            // Depending on the setting, imports the spreadsheet for today or for tomorrow.
            DateTime dia = Config.ConfvendaCompra.ProximoDiaPlanilha ? DateTime.Today.AddDays(1) : DateTime.Today;
            // Short weekday in pt-BR, uppercased, with "Á" replaced by "A".
            string Dia = dia.ToString("ddd", Idioma).ToUpper().Replace('Á', 'A');
            // ISO date passed to the import as the orders' date.
            string Data = dia.ToString("yyyy-MM-dd", Idioma);
            // Full weekday, lowercased, without "-feira" and with "á" replaced by "a". For
            // example, "segunda-feira" becomes "segunda" and "sábado" becomes "sabado".
            string DiaSemana = dia.ToString("dddd", Idioma).ToLower().Replace("-feira", "").Replace('á', 'a');

            // Origin 0 is an Excel file, 1 is a Google Sheet, and any other value is the program's
            // own spreadsheet. Each method receives the full weekday in its first parameter (named
            // Dia) and the short one in the second.
            switch (ConfigGerais.ConfigGeral.ConfigPlanilha.OrigemEfetiva)
            {
                case 0: ImportarExel(DiaSemana, Dia, Data); break;
                case 1: ImportarGoogleSheet(DiaSemana, Dia, Data); break;
                default: ImportarPlanilhaDoPrograma(DiaSemana, Dia, Data); break;
            }
        }

        // origem Programa: lê a planilha do dia guardada no menu Planilhas
        private async void ImportarPlanilhaDoPrograma(string Dia, string DiaSemana, string Data)
        {
            // The file is found by the full weekday received in Dia.
            string caminho = PlanilhaOnline.PlanilhaDoPrograma.CaminhoDoDia(Dia);
            // An empty tab list means no spreadsheet was found for that day.
            var abas = PlanilhaOnline.PlanilhaDoPrograma.Abas(caminho);
            if (abas.Count == 0)
            {
                Global.Aviso($"Não foi encontrada a planilha de {Dia} no menu Planilhas (o nome dela precisa ter o dia).");
                return;
            }
            // The confirmation shows the weekday and the spreadsheet's name.
            if (MessageBox.Show($"Tem certeza que deseja importar a planilha de {Dia} ({PlanilhaOnline.PlanilhaDoPrograma.Nome(caminho)})?",
                "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            MostrarCarregando(true);
            // Imports the first tab on a worker thread.
            await Task.Run(() => new BrinoNor.Exel.Importar_Exel { ImportacaoRapida = true }.Importar(caminho, abas[0], Data, DiaSemana, false));
            // If the form closed during the import, no controls are touched.
            if (IsDisposed) return;
            MostrarCarregando(false);
            // Reloads the list so the imported orders appear.
            Pesquisar();
        }

        // origem Exel: a planilha do dia na pasta de planilhas
        private async void ImportarExel(string Dia, string DiaSemana, string Data)
        {
            // The file name is the full weekday plus ".xlsx" in the configured folder, for example
            // "segunda.xlsx".
            string arquivoExcel = System.IO.Path.Combine(Config.ConfigSistema.CaminhoPlanilhas, Dia + ".xlsx");
            if (!File.Exists(arquivoExcel))
            {
                Global.Aviso("Não foi encontrada a planilha de " + Dia + ".");
                return;
            }

            if (MessageBox.Show("Tem certeza que deseja importar a planilha de " + Dia + "?", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            MostrarCarregando(true);
            // Reads the sheet named "Plan1". The UsarExel setting is passed on to the importer.
            await Task.Run(() => new BrinoNor.Exel.Importar_Exel { ImportacaoRapida = true }.Importar(arquivoExcel, "Plan1", Data, DiaSemana, ConfigGerais.ConfigGeral.ConfigPlanilha.UsarExel));
            if (IsDisposed) return;
            MostrarCarregando(false);
            Pesquisar();
        }

        // origem Google Sheet
        private async void ImportarGoogleSheet(string Dia, string DiaSemana, string Data)
        {
            // Looks up the stored sheet by the full weekday, with the name passed through
            // Tela.Sql.
            DataTable Dt = MySql.ReadMySql("select * from googlesheets where nome='" + Tela.Sql(Dia) + "'");
            if (MySql.Error || Dt.Rows.Count == 0)
            {
                Global.Aviso("Não foi encontrada a planilha de " + Dia + ".");
                return;
            }

            if (MessageBox.Show("Tem certeza que deseja importar a planilha de " + Dia + "?", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            MostrarCarregando(true);
            // The first matching row's link is what gets imported.
            string Link = (string)Dt.Rows[0]["link"];

            // Awaited directly rather than through Task.Run like the other two origins.
            await new BrinoNor.Exel.Importar_Exel { ImportacaoRapida = true }.Importar(Link, "Plan1", Data, DiaSemana, ConfigGerais.ConfigGeral.ConfigPlanilha.UsarExel);
            if (IsDisposed) return;
            MostrarCarregando(false);
            // Reloads the list after the import.
            Pesquisar();
        }

        // exporta os pedidos da lista para uma planilha (xlsx) e, se quiser, envia por WhatsApp
        private async void BtExportExel_Click(object? sender, EventArgs e)
        {
            // An empty list warns instead of creating an empty file.
            if (dataGridView1.RowCount == 0)
            {
                Global.Aviso("Não há pedidos na lista para exportar.");
                return;
            }

            // The workbook is released in the finally block on every exit path, including
            // cancelling the save dialog.
            var workbook = new XLWorkbook();
            try
            {
                // A single sheet named "Plan1".
                var ws = workbook.AddWorksheet("Plan1");

                // larguras, títulos e alinhamento das colunas
                foreach ((string col, double width, string titulo, bool alinhar) in new[]
                {
                    ("A", 9d, "Codigo", true), ("B", 9d, "N NFe", true), ("C", 12d, "Data Emissão", true),
                    ("D", 50d, Venda ? "Cliente" : "Fornecedor", false), ("E", 12d, "Vencimento", true),
                    ("F", 15d, "Valor", true), ("G", 15d, "Status", true), ("H", 17d, "Data Pagamento", true)
                })
                {
                    // Sets the column widths and titles and centres every column except the client
                    // name.
                    ws.Column(col).Width = width;
                    if (alinhar) ws.Column(col).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    ws.Cell(col + "1").Value = titulo;
                    // Header cells are filled orange.
                    ws.Cell(col + "1").Style.Fill.BackgroundColor = XLColor.Orange;
                }
                // Column F holds decimals, so the currency format and the SUM formula work on real
                // numbers.
                ws.Column("F").Style.NumberFormat.Format = "R$ #,##0.00";

                // grade fina no cabeçalho
                for (int col = 1; col <= 8; col++)
                {
                    // Only the eight header cells get thin black borders.
                    var border = ws.Cell(1, col).Style.Border;
                    border.TopBorder = border.BottomBorder = border.LeftBorder = border.RightBorder = XLBorderStyleValues.Thin;
                    border.TopBorderColor = border.BottomBorderColor = border.LeftBorderColor = border.RightBorderColor = XLColor.Black;
                }

                // Data starts on the row after the header.
                int linha = 2;
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    // fundo colorido conforme situação: ciano (pago) / laranja (parcial) / amarelo (pendente)
                    string Situacao = row.Tag as string ?? SitPendente;

                    // The code goes back to an int, which drops the zero padding.
                    ws.Cell($"A{linha}").Value = Convert.ToInt32(row.Cells["CodVenda"].Value);
                    ws.Cell($"B{linha}").Value = Convert.ToString(row.Cells["nNfe"].Value);
                    ws.Cell($"C{linha}").Value = Convert.ToString(row.Cells["Data"].Value);
                    ws.Cell($"D{linha}").Value = Convert.ToString(row.Cells["Cliente"].Value);
                    ws.Cell($"E{linha}").Value = Convert.ToString(row.Cells["DataVenc"].Value);
                    // Stored as a decimal, not text, so the total formula can add it.
                    ws.Cell($"F{linha}").Value = Tela.Dec(row.Cells["VlNota"].Value);
                    // The fill comes from the row's Tag: cyan for paid, orange for partial and
                    // yellow for pending. An untagged row counts as pending.
                    ws.Cell($"G{linha}").Style.Fill.BackgroundColor = Situacao == SitPago ? XLColor.Cyan
                                                                    : Situacao == SitParcial ? XLColor.Orange
                                                                    : XLColor.Yellow;
                    // The status text follows the same Tag.
                    ws.Cell($"G{linha}").Value = Situacao == SitPago ? "Pago" : Situacao == SitParcial ? "Parcial" : "Pendente";
                    ws.Cell($"H{linha}").Value = Convert.ToString(row.Cells["DataPag"].Value);
                    linha++;
                }

                // The total sits one row below the first empty row. With three orders the data
                // fills rows 2–4, TOTAL goes in E6, and the formula is SUM(F2:F5).
                ws.Cell($"E{linha + 1}").Value = "TOTAL";
                ws.Cell($"F{linha + 1}").FormulaA1 = $"=SUM(F2:F{linha})";

                // The default file name uses the current time, so repeated exports in a day don't
                // collide.
                using var dialog = new SaveFileDialog
                {
                    Filter = "Arquivo Excel|*.xlsx",
                    InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                    FileName = $"Relatorio{DateTime.Now:HHmmss}.xlsx"
                };

                // Nothing is saved if the user cancels or picks a name without the .xlsx
                // extension.
                if (dialog.ShowDialog() != DialogResult.OK || !dialog.FileName.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase)) return;

                try
                {
                    // A failure to write, such as the file being open elsewhere, shows the message
                    // and skips sending.
                    workbook.SaveAs(dialog.FileName);
                }
                catch (Exception ex)
                {
                    Global.Aviso("Não foi possível salvar a planilha.\n" + ex.Message);
                    return;
                }

                // Sending is optional and happens only after a successful save.
                if (MessageBox.Show("Deseja enviar por WhatsApp?", "Aviso", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Stays empty when no contact is chosen, and the send still runs with that
                    // empty number.
                    string Cel = "";
                    BrinoNor.Func.LocalizarFunc FCel = new();
                    // The contact dialog fills Cel with the chosen number.
                    Sombra.ShowDialogComSombra(FCel, this);
                    if (FCel.Cel.Length > 0) Cel = FCel.Cel;

                    int Hora = DateTime.Now.Hour;
                    // The greeting depends on the hour. Before 12 gives "Bom dia,", before 18
                    // gives "Boa tarde,", and otherwise "Boa noite,". For example, 14h gives "Boa
                    // tarde,".
                    await WatsApp.SendExelMensage(Hora < 12 ? "Bom dia," : Hora < 18 ? "Boa tarde," : "Boa noite,", Cel, dialog.FileName, Venda);
                }
            }
            finally { workbook.Dispose(); }
        }

        // ====================================================================
        // PESQUISAR NOTAS DE UM ARQUIVO PDF (notas marcadas "Liberado")
        // ====================================================================
        private void BtBaixaArquivos_Click(object sender, EventArgs e)
        {
            using OpenFileDialog Ofd = new OpenFileDialog { Filter = "PDF|*.pdf|Todos os arquivos|*.*" };
            // Stops if the dialog is cancelled or the chosen file no longer exists.
            if (Ofd.ShowDialog() != DialogResult.OK || !File.Exists(Ofd.FileName)) return;

            string Texto;
            try
            {
                // PdfPig opens the file. Any read error is caught below and shown.
                using var pdfReader = UglyToad.PdfPig.PdfDocument.Open(Ofd.FileName);
                var texto = new StringBuilder();
                foreach (var pagina in pdfReader.GetPages())
                {
                    // Each page's text is extracted in content order and appended without a
                    // separator.
                    texto.Append(UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor.ContentOrderTextExtractor.GetText(pagina));
                }
                Texto = texto.ToString();
            }
            catch (Exception ex)
            {
                // A file that cannot be read only warns.
                Global.Aviso("Não foi possível ler o arquivo.\n" + ex.Message);
                return;
            }

            // linhas terminadas em "Liberado": o número antes da '/' é a nota fiscal
            var notas = new List<int>();
            // Each text line is examined separately.
            foreach (string linha in Texto.Split('\n'))
            {
                // Only lines ending in "Liberado" that contain a '/' not at the start are
                // considered.
                if (!linha.EndsWith("Liberado") || !linha.Contains('/') || linha[0] == '/') continue;
                // Takes the number before the first '/'. For example, "1234/1 … Liberado" gives
                // 1234. A non-numeric prefix is skipped.
                if (int.TryParse(linha.Trim().Split('/')[0], out int nf)) notas.Add(nf);
            }
            // With no matching line the current list is kept.
            if (notas.Count == 0)
            {
                Global.Aviso("Nenhuma nota \"Liberado\" foi encontrada no arquivo.");
                return;
            }

            // Duplicates are removed. Pesquisar then takes the special NF-e path and clears this
            // list again.
            NotasDoArquivo = string.Join(",", notas.Distinct());
            Pesquisar();
        }

        // ====================================================================
        // ACERTAR ORDEM DO APP
        // ====================================================================
        private void BtAcertarOrdemApp_Click(object? sender, EventArgs e)
        {
            // An empty list has no order to save.
            if (dataGridView1.Rows.Count == 0) return;
            // The range is limited to three days. For example, the 1st to the 4th passes and the
            // 1st to the 5th is refused.
            if ((DtFinal.Value - DtInicio.Value).Days > 3)
            {
                Global.Aviso("Intervalo de dias muito grande (no máximo 3 dias).");
                return;
            }

            // Resets every client to 0, then numbers them 1..n in grid order. A client in several
            // rows keeps the last position, since later updates win. For example, clients 7, 9, 7
            // end up as 3 and 2.
            var sql = new StringBuilder("update clientes set ordem = 0;");
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                // Reads the hidden client-code column.
                int id = Convert.ToInt32(dataGridView1["CodCliente", i].Value);
                sql.Append($"update clientes set ordem = {i + 1} where codigo = {id};");
            }

            // All statements go in one write, and success is reported only when it succeeds.
            if (!MySql.WriteMySql(sql.ToString())) return;
            Global.Aviso("Ordem acertada com sucesso.");
        }

        /// <summary>
        /// Opens the reorder dialog for the current list.
        /// </summary>
        private async void BtReordenar_Click(object? sender, EventArgs e)
        {
            if (dataGridView1.Rows.Count == 0) return;

            // The dialog receives the grid itself and the mode.
            Reordenar Re = new(dataGridView1, Venda);
            Sombra.ShowDialogComSombra(Re, this);
            // Nothing is reloaded unless the dialog changed the order.
            if (!Re.Modificou) return;

            // A full reload is needed so the list is re-sorted by the new stored order.
            await CarregarAsync();
        }

        /// <summary>
        /// Result of LerTotais. Pendente is the remainder after discounts and payments, and Caixas
        /// comes from LerCaixas.
        /// </summary>
        private record Totais(decimal Bruto, decimal Liquido, decimal Pendente, decimal Pago, decimal Desconto, decimal Caixas);
    }
}
