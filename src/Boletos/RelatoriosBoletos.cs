/*
 * Lists issued boletos in a grid, filtered by period, network, client, number and situation, with
 * each row coloured by its status code and summary totals shown below. Any filter change calls
 * Pesquisar, which builds the SQL from the controls on the UI thread, reads and converts the rows
 * on a background task, and fills the grid only if no newer search has started in the meantime
 * (VersaoCarga). Context-menu actions act on the selected rows through the Boletos helpers and the
 * database. They then update the affected row in place with DefinirSituacao and AtualizarCards
 * instead of searching again. Hidden grid columns (Id, NumBoleto, CaminhoTitulo, CodStatus,
 * IdVenda, IdEmissor) carry everything those actions read back.
 */
using BrinoNor.Boletos.Bancos;
using BrinoNor.Boletos.Bancos.Sicoob_V3;
using BrinoNor.Conf;
using BrinoNor.Func;
using BrinoNor.Impressao;
using ClosedXML.Excel;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace BrinoNor.Boletos
{
    /// <summary>
    /// Relação de boletos emitidos.
    /// </summary>
    public class RelatoriosBoletos : Form, ITelaResponsiva
    {
        /// <summary>
        /// Client suggestion box bound to TxtCliente, created in Load. When its Id is numeric,
        /// MontarQuery filters by that exact client code instead of the typed text. Pesquisar is
        /// blocked by Carregado until after this is assigned, so MontarQuery never sees it null.
        /// </summary>
        ListaSugestoes SugClientes;
        readonly Label LbCarregando;       // aviso "CARREGANDO..." centralizado sobre o grid
        int VersaoCarga;                   // cada pesquisa incrementa; consultas antigas nao tocam na tela
        bool Carregado;                    // evita pesquisar antes de o form terminar de montar
        bool AplicandoPeriodo;             // evita o CbPeriodo_SelectedIndexChanged disparar no meio da troca do periodo

        /// <summary>
        /// Status codes as stored in the boletos.Status column. Situacao, Acoes, MontarQuery and
        /// QueryConsulta also use the same values as bare literals, so any change here has to be
        /// repeated there.
        /// </summary>
        const int NaoRegistrado = 0;
        const int Pendente = 1;
        const int Pago = 2;
        const int Baixado = 3;
        const int Cancelado = 4;


        // =====================================================================
        // Cores das linhas, por situacao (cada uma tambem aparece na legenda).
        // =====================================================================
        static readonly Color CorNaoRegistrado = Color.White;
        /// <summary>
        /// These colours paint both the grid rows and the legend labels built in MontarLegenda. The
        /// exported report uses its own lighter colours, set in TabelaBoletos.
        /// </summary>
        static readonly Color CorPendente      = Color.FromArgb(255, 240, 150);
        static readonly Color CorVencido       = Color.FromArgb(255, 200, 200);
        static readonly Color CorPago          = Color.FromArgb(150, 230, 240);
        static readonly Color CorBaixado       = Color.FromArgb(200, 240, 210);
        static readonly Color CorCancelado     = Color.FromArgb(215, 215, 215);


        /// <summary>
        /// Only sets up the visuals here: grid style, period items, the loading label and the
        /// legend. Anything that needs the database, Redes or the suggestion list waits for Load.
        /// </summary>
        public RelatoriosBoletos(Panel _PanelFormularios)
        {
            InitializeComponent();
            Tela.EstilizarGrid(dataGridView1, false);
            dataGridView1.MultiSelect = true;
            Tela.EstilizarBotao(BtPesquisar);

            // Index 0 means no date filter. Entries from index 1 on come from Tela.Periodos; the
            // handlers treat index 1 as the manual-date entry and pass SelectedIndex - 1 to
            // Tela.AplicarPeriodo.
            CbPeriodo.Items.Add("TODO PERÍODO");
            CbPeriodo.Items.AddRange(Tela.Periodos);

            // Created hidden; MostrarCarregando shows it, changes its text and keeps it centred.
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
            // The label is a child of the grid, so its Location is relative to the grid's client
            // area, which is what CentralizarCarregando computes against.
            dataGridView1.Controls.Add(LbCarregando);
            dataGridView1.Resize += (s, e) => CentralizarCarregando();   // se redimensionar a janela, ele acompanha

            // The legend depends only on the static colours, so it can be built before Load.
            MontarLegenda();
        }

        #region Inicializar

        private void RelatoriosBoletos_Load(object sender, EventArgs e)
        {
            // Column widths are restored before the ColumnWidthChanged handler is attached, so
            // restoring them does not save them straight back. Fill-mode columns such as Cliente
            // are never saved, because their width follows the grid.
            ColunasDtgv.GetColuna(this, dataGridView1);
            dataGridView1.ColumnWidthChanged += (s, ev) => { if (ev.Column.InheritedAutoSizeMode != DataGridViewAutoSizeColumnMode.Fill) ColunasDtgv.SetColuna(this, ev.Column); };

            // Runs off the UI thread and does not touch the grid. Each ConsultarVencido call is
            // async void, so the loop starts one per emitter without waiting for any of them, and
            // the list on screen is not refreshed when they finish.
            Task.Run(() =>
            {
                //RESSINCRONISA VALORES PAGOS/BAIXADOS DOS BOLETOS DE CADA EMISSOR
                foreach (DataRow dr in MySql.ReadMySql("select Id from user_boletos", false, 1).Rows)
                    ConsultarVencido(Convert.ToInt32(dr["Id"]));
            });

            // CbPeriodo's SelectedIndexChanged is already wired by the designer. The flag makes it
            // return right after AtualizarDatas, and the date handlers are not attached yet, so
            // none of these assignments start a search.
            AplicandoPeriodo = true;
            DataInicio.Value = DateTime.Today.AddDays(-30);         // ultimos 30 dias
            DataFinal.Value = DateTime.Today;
            CbPeriodo.SelectedIndex = 0;
            AplicandoPeriodo = false;
            // Index 0 was just selected, so this leaves both date pickers disabled until another
            // period is picked.
            AtualizarDatas();

            // Item i > 0 corresponds to Redes.ListRedes[i - 1], and MontarQuery reads the list by
            // that same offset. Selecting index 0 here triggers nothing, because the handler is
            // attached further down.
            CbRede.Items.Add("TODOS");
            CbRede.Items.AddRange(Redes.ListRedes.Select(x => x.Nome).ToArray());
            CbRede.SelectedIndex = 0;

            // Suggestions come from BuscarClientes. Picking one, or pressing Enter with no list
            // open, runs the search right away.
            SugClientes = new ListaSugestoes(this, TxtCliente, BuscarClientes, 1, new[] { 240 })
            {
                LarguraMinima = 520,
            };
            SugClientes.Selecionou += Pesquisar;
            SugClientes.EnterSemLista += Pesquisar;

            // Marking Enter as an input key lets the textbox's own KeyDown receive it instead of
            // the form treating it as a dialog key.
            TxtNumero.PreviewKeyDown += (s, ev) => { if (ev.KeyCode == Keys.Enter) ev.IsInputKey = true; };
            TxtNumero.KeyDown += (s, ev) =>
            {
                if (ev.KeyCode != Keys.Enter) return;
                // SuppressKeyPress keeps the Enter character from reaching the single-line
                // textbox.
                ev.Handled = ev.SuppressKeyPress = true;
                Pesquisar();
            };

            // qualquer mudanca de filtro refaz a pesquisa
            DataInicio.ValueChanged += Datas_ValueChanged;
            DataFinal.ValueChanged += Datas_ValueChanged;
            CbRede.SelectedIndexChanged += (s, ev) => Pesquisar();
            // CheckedChanged fires on both the button being unchecked and the one being checked.
            // The guard runs the panel update and the search once per switch, on the newly checked
            // button.
            foreach (RadioButton rb in new[]
            {
                RbEmAberto, RbBaixados, RbCancelados,
                RbTodosStatusPag, RbPendentePag, RbPagoPag,
                RbTodosVenc, RbVencidos, RbA_Vencer
            })
                rb.CheckedChanged += (s, ev) => { if (!((RadioButton)s).Checked) return; AtualizarFiltrosAbertos(); Pesquisar(); };

            // RbEmAberto starts checked from the designer, so the payment and due-date panels
            // start enabled.
            AtualizarFiltrosAbertos();
            // Set last so that none of the control setup above can start a query; this single
            // explicit call is the first search.
            Carregado = true;
            Pesquisar();
        }

        /// <summary>Mantem o aviso "CARREGANDO..." no centro, mesmo se redimensionar a tela.</summary>
        void CentralizarCarregando()
        {
            // Centres the label in the grid's client area and clamps at 0 when the grid is smaller
            // than the label. For example, a 1102x364 client area and a 260x50 label give (421,
            // 157).
            LbCarregando.Location = new Point(
                Math.Max(0, (dataGridView1.ClientSize.Width - LbCarregando.Width) / 2),
                Math.Max(0, (dataGridView1.ClientSize.Height - LbCarregando.Height) / 2));
        }

        /// <summary>Mostra/esconde o aviso no grid e ajusta o cursor.</summary>
        void MostrarCarregando(bool mostrar, string texto = "CARREGANDO...")
        {
            // Also called after awaits and from NaTela callbacks, when the form may already be
            // closed.
            if (IsDisposed) return;
            LbCarregando.Text = texto;
            if (mostrar)
            {
                CentralizarCarregando();
                // BringToFront keeps the label above the grid's own child controls, such as its
                // scroll bars.
                LbCarregando.BringToFront();
            }
            LbCarregando.Visible = mostrar;
            // AppStarting shows activity but still lets the user click, which matches searches
            // that can be superseded by a newer one.
            Cursor = mostrar ? Cursors.AppStarting : Cursors.Default;
        }

        /// <summary>
        /// Estes boletos chegam de threads de consulta (Task.Run), que nao podem mexer em controle da tela.
        /// E o form pode ter sido fechado enquanto a consulta rodava: ai ignora, sem derrubar o programa.
        /// </summary>
        void NaTela(Action acao)
        {
            // BeginInvoke queues the action and returns immediately, so it runs later on the UI
            // thread, after the caller has moved on. The two catches cover the form being disposed
            // between the check and the invoke.
            if (IsDisposed || Disposing) return;
            try { if (InvokeRequired) BeginInvoke(acao); else acao(); }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        void MontarLegenda()
        {
            // Clearing first lets the legend be rebuilt without duplicating items.
            FlowLegenda.Controls.Clear();
            FlowLegenda.Controls.Add(ItemLegenda("NÃO REGISTRADO", CorNaoRegistrado));
            FlowLegenda.Controls.Add(ItemLegenda("PENDENTE", CorPendente));
            FlowLegenda.Controls.Add(ItemLegenda("VENCIDO", CorVencido));
            FlowLegenda.Controls.Add(ItemLegenda("PAGO", CorPago));
            FlowLegenda.Controls.Add(ItemLegenda("BAIXADO", CorBaixado));
            FlowLegenda.Controls.Add(ItemLegenda("CANCELADO", CorCancelado));
            FlowLegenda.Controls.Add(new Label
            {
                AutoSize = true,
                Text = "Botão direito: novo boleto, imprimir, enviar, exportar...  •  Duplo clique: detalhes",
                ForeColor = Color.Gray,
                Font = new Font("Segoe UI", 8.5f),
                Margin = new Padding(10, 5, 0, 0)
            });
        }

        /// <summary>
        /// Each call creates a new Label with its own Font; the colour shown is the same static
        /// value the rows use.
        /// </summary>
        static Label ItemLegenda(string texto, Color cor) => new Label
        {
            AutoSize = true,
            Text = texto,
            BackColor = cor,
            ForeColor = Color.Black,     // preto, igual a letra da linha no grid
            Font = new Font("Segoe UI", 8.5f, FontStyle.Bold),
            Padding = new Padding(6, 3, 6, 3),
            Margin = new Padding(0, 1, 6, 0)
        };

        /// <summary>
        /// Situacao para exibicao: texto e cor da linha. O boleto pendente aparece como
        /// VENCIDO quando o vencimento ja passou.
        /// </summary>
        static (string Texto, Color Cor) Situacao(int status, DateTime venc)
        {
            // Only status 1 looks at the due date, and the comparison is strict. A boleto due
            // yesterday shows VENCIDO with the red colour, while one due today still shows
            // PENDENTE. Status 0 never becomes VENCIDO, and an unknown code shows the number
            // itself on white.
            return status switch
            {
                0 => ("NÃO REGISTRADO", CorNaoRegistrado),
                1 => (venc.Date < DateTime.Today ? "VENCIDO" : "PENDENTE",
                      venc.Date < DateTime.Today ? CorVencido : CorPendente),
                2 => ("PAGO", CorPago),
                3 => ("BAIXADO", CorBaixado),
                4 => ("CANCELADO", CorCancelado),
                _ => (status.ToString(), Color.White)
            };
        }

        /// <summary>
        /// Keeps the hidden CodStatus, the visible text and the colours in step, so later
        /// AtualizarCards and Acoes calls see the new status. A row whose DataGridView is null has
        /// been removed, for example by a newer search clearing the grid, and is skipped. A missing
        /// due date counts as today, so it is not shown as overdue.
        /// </summary>
        void DefinirSituacao(DataGridViewRow row, int status)
        {
            if (row.DataGridView == null) return;
            DateTime venc = row.Cells["Venc"].Value is DateTime v ? v : DateTime.Today;
            var (texto, cor) = Situacao(status, venc);
            row.Cells["CodStatus"].Value = status;
            row.Cells["Status"].Value = texto;
            row.DefaultCellStyle.BackColor = cor;
            // Cancelled rows get grey text on the grey background, the same rule PreencherGrid
            // applies when it fills the grid.
            row.DefaultCellStyle.ForeColor = status == 4 ? Color.DimGray : Color.Black;
        }

        DataTable BuscarClientes(string texto)
        {
            // The text goes through Tela.Sql before being interpolated. It matches the exact
            // client code or any part of the nickname, capped at 15 rows ordered by nickname.
            texto = Tela.Sql(texto);
            return MySql.ReadMySql("select codigo,Apelido,Bairro from clientes" +
                            $" where codigo = '{texto}' or apelido like '%{texto}%'" +
                            " order by apelido limit 15", 0);
        }

        /// <summary>
        /// O grupo PAGAMENTO e VENCIMENTO so faz sentido dentro do de boleto em aberto (quem ja foi
        /// baixado ou cancelado nao tem vencimento pra comparar).
        /// </summary>
        void AtualizarFiltrosAbertos() => PanelPagamento.Enabled = PanelVencimento.Enabled = RbEmAberto.Checked;

        void AtualizarDatas() => DataInicio.Enabled = DataFinal.Enabled = CbPeriodo.SelectedIndex > 0;

        void CbPeriodo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs even during programmatic changes, so the pickers' enabled state always follows
            // the combo.
            AtualizarDatas();
            // The change came from Load or Datas_ValueChanged, and that caller decides whether to
            // search.
            if (AplicandoPeriodo) return;
            if (CbPeriodo.SelectedIndex > 1)   // manual ou "TODO PERÍODO": nao mexe nas datas
            {
                AplicandoPeriodo = true;     // o ValueChanged das datas nao precisa mudar o combo de volta
                Tela.AplicarPeriodo(CbPeriodo.SelectedIndex - 1, DataInicio, DataFinal);
                AplicandoPeriodo = false;
            }
            Pesquisar();
        }

        void Datas_ValueChanged(object sender, EventArgs e)
        {
            // Without this return, a period-driven date change would switch the combo to manual
            // and search twice.
            if (AplicandoPeriodo) return;                       // o periodo em si jah faz a pesquisa
            if (CbPeriodo.SelectedIndex != 1)
            {
                AplicandoPeriodo = true;
                // Changing the index fires CbPeriodo_SelectedIndexChanged, which returns early
                // under the flag, so the single search is the one just below.
                CbPeriodo.SelectedIndex = 1;                    // datas manuais viram "MANUAL"
                AplicandoPeriodo = false;
            }
            Pesquisar();
        }

        void RelatoriosBoletos_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set on the form, so these shortcuts work while any filter control has
            // focus.
            if (e.KeyCode == Keys.F5)
            { e.SuppressKeyPress = true; Pesquisar(); return; }
            if (e.KeyCode == Keys.F2)
            { e.SuppressKeyPress = true; TxtCliente.Focus(); TxtCliente.SelectAll(); return; }
            if (e.KeyCode == Keys.N && e.Control)
            { e.SuppressKeyPress = true; BtAddBoleto_Click(sender, e); }
        }

        #endregion

        #region Pesquisar

        void BtPesquisar_Click(object sender, EventArgs e) => Pesquisar();

        string MontarQuery()
        {
            string query;
            // A condition that every row with a valid date meets. It gives the later conditions a
            // base, so each one can start with " and" no matter which filters apply.
            string filtro = " Data > '2000-01-01'";
            // Both ends are inclusive and compared on the date part only, so a range of one day
            // matches everything issued on that day.
            if (CbPeriodo.SelectedIndex > 0) filtro = $" date(Data) >= '{DataInicio.Value:yyyy-MM-dd}' and date(Data) <= '{DataFinal.Value:yyyy-MM-dd}'";

            if (RbEmAberto.Checked)     //Considera 1-Pendente e 0-Nao Registrado
            {
                // Unregistered rows pass both sub-filters. With PENDENTES and VENCIDOS the result
                // is "(Status = 1 or Status = 0) and (date(Venc) < curdate() or Status = 0) and
                // Status < 3", which returns overdue pending boletos plus every unregistered one.
                // PAGOS keeps status 2, which still passes "Status < 3".
                if (RbPendentePag.Checked) filtro += " and (Status = 1 or Status = 0)";
                else if (RbPagoPag.Checked) filtro += " and (Status = 2 or Status = 0)";

                //COnsidera boletos não registrados e vencidos para serem pagos
                if (RbVencidos.Checked) filtro += " and (date(Venc) < curdate() or Status = 0)";
                else if (RbA_Vencer.Checked) filtro += " and (date(Venc) >= curdate() or Status = 0)";
                // Keeps baixado (3) and cancelado (4) out of the open list, whichever payment and
                // due-date buttons are checked.
                filtro += " and Status < 3";
            }
            else if (RbBaixados.Checked) filtro += " and Status = 3";
            else if (RbCancelados.Checked) filtro += " and Status = 4";

            // Same offset as in Load: combo item i is Redes.ListRedes[i - 1].
            if (CbRede.SelectedIndex > 0) filtro += $" and IdRede = {Redes.ListRedes[CbRede.SelectedIndex - 1].Id}";    //CONSIDERANDO DO ZERO EM DIANTE

            string cliente = TxtCliente.Text.Trim();
            // A numeric Id from a picked suggestion wins, giving an exact match on IdCliente.
            // Otherwise any typed text becomes a partial match on the client name stored on the
            // boleto.
            if (SugClientes.Id.Length > 0 && Global.E_numero(SugClientes.Id)) filtro += " and IdCliente = " + SugClientes.Id;
            else if (cliente.Length > 0) filtro += " and boletos.Cliente like '%" + Tela.Sql(cliente) + "%'";

            // Nota Fiscal, numero do boleto ou numero digitado pelo usuario
            if (long.TryParse(TxtNumero.Text.Trim().TrimStart('N', 'n'), NumberStyles.None, CultureInfo.InvariantCulture, out long numero))
                filtro += $" and (NotaFiscal = {numero} or boletos.NumBoleto = {numero} or SeuNumero = '{numero}')";

            // The left join keeps boletos whose client row is missing, while the inner join on
            // user_boletos keeps only boletos with an existing emitter. Newest Id first.
            query = string.Concat("select boletos.Id 'Id',IdEmissor,IdVenda,Cliente,SeuNumero,Status,CaminhoTitulo,VlBoleto,boletos.NumBoleto 'NumBoleto',Venc,Data,NomeBanco from boletos left join clientes on boletos.IdCliente = clientes.Codigo join user_boletos on boletos.IdEmissor = user_boletos.Id where ", filtro, " order by Id Desc");

            return query;
        }

        /// <summary>
        /// Monta a query incluindo o controle de versao: aumenta a cada Pesquisar, entao se a consulta
        /// anterior ainda estiver rodando ao termino dela, o resultado eh ignorado e a tela nao pisca.
        ///
        /// A consulta roda em Task.Run E os rows sao lidos la tambem: assim soh voltamos pra thread da
        /// tela pra popular o grid.
        /// </summary>
        async void Pesquisar()
        {
            if (!Carregado) return;
            // Each call takes a new number. If search 1 is still running when search 2 starts,
            // search 1 finds 1 != 2 when it returns and leaves the screen alone.
            int Versao = ++VersaoCarga;
            // Built here because it reads the controls, which only the UI thread may do; the
            // background task only gets the finished string.
            string Query = MontarQuery();
            MostrarCarregando(true);
            List<LinhaBoleto> linhas;
            try
            {
                linhas = await Task.Run(() =>
                {
                    DataTable dt = MySql.ReadMySql(Query, 1);
                    // A table with no columns is how a failed read shows up, and the error has
                    // already been reported, so null tells the caller not to touch the grid.
                    if (dt.Columns.Count == 0) return null;     // sql deu erro lah no MySql
                    List<LinhaBoleto> l = new List<LinhaBoleto>(dt.Rows.Count);
                    // The rows are converted into plain objects on the worker thread, so the UI
                    // thread only builds grid rows. Null Status or NumBoleto becomes 0, missing
                    // dates become DateTime.MinValue, and DBNull text becomes an empty string.
                    foreach (DataRow r in dt.Rows)
                        l.Add(new LinhaBoleto
                        {
                            Id = Convert.ToInt32(r["Id"]),
                            IdEmissor = Convert.ToInt32(r["IdEmissor"]),
                            IdVenda = r["IdVenda"]?.ToString() ?? "",
                            Cliente = r["Cliente"]?.ToString() ?? "",
                            NomeBanco = r["NomeBanco"]?.ToString() ?? "",
                            SeuNumero = (r["SeuNumero"]?.ToString() ?? "").ToUpper(),
                            Status = r["Status"] == DBNull.Value ? 0 : Convert.ToInt32(r["Status"]),
                            CaminhoTitulo = r["CaminhoTitulo"]?.ToString() ?? "",
                            Valor = Tela.Dec(r["VlBoleto"]),
                            NumBoleto = r["NumBoleto"] == DBNull.Value ? 0 : Convert.ToInt32(r["NumBoleto"]),
                            Venc = r["Venc"] is DateTime vv ? vv : DateTime.MinValue,
                            Data = r["Data"] is DateTime dd ? dd : DateTime.MinValue
                        });
                    return l;
                });
            }
            catch (Exception ex)
            {
                // A newer search owns the loading label, so a failure of an older one is dropped
                // without a message.
                if (Versao != VersaoCarga || IsDisposed) return;    // uma pesquisa mais nova ja assumiu
                MostrarCarregando(false);
                MessageBox.Show("Erro ao carregar os boletos: " + ex.Message,
                    "CalteNia avisa", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Same check on success, and it also covers the form being closed while the query ran.
            if (Versao != VersaoCarga || IsDisposed) return;        // uma pesquisa mais nova ja assumiu
            MostrarCarregando(false);

            // sql deu erro (ja avisado pelo MySql.ReadMySql) -> linhas null
            if (linhas != null) PreencherGrid(linhas);
        }

        /// <summary>
        /// Monta o grid de uma vez, com a situacao e a cor de cada linha ja calculadas pelo status.
        /// </summary>
        void PreencherGrid(List<LinhaBoleto> linhas)
        {
            // Rows.Clear detaches the old rows. Handlers that still hold rows from before, such as
            // running consultations and sends, test row.DataGridView for null for exactly this
            // case.
            dataGridView1.SuspendLayout();
            dataGridView1.Rows.Clear();
            // Building every row first and adding them with one AddRange avoids a layout pass per
            // row.
            var linhasGrid = new DataGridViewRow[linhas.Count];
            for (int i = 0; i < linhas.Count; i++)
            {
                var l = linhas[i];
                var (texto, cor) = Situacao(l.Status, l.Venc);
                var row = new DataGridViewRow();
                // The values have to follow the column order given to Columns.AddRange in
                // InitializeComponent. Adding or moving a column means changing this list in the
                // same place.
                row.CreateCells(dataGridView1,
                    Properties.Resources.ImageVazia24x24,   // StatusEnvio
                    l.Data,                                 // Data
                    l.Cliente,                              // Cliente
                    l.SeuNumero,                            // SeuNumero
                    l.NomeBanco,                            // NomeBanco
                    l.Venc,                                 // Venc
                    l.Valor,                                // Valor
                    texto,                                  // Status
                    l.Id,                                   // Id
                    l.NumBoleto,                            // NumBoleto
                    l.CaminhoTitulo,                        // CaminhoTitulo
                    l.Status,                               // CodStatus
                    l.IdVenda,                              // IdVenda
                    l.IdEmissor);                           // IdEmissor
                // Same colour rules as DefinirSituacao, so rows filled here and rows updated in
                // place look the same.
                row.DefaultCellStyle.BackColor = cor;
                row.DefaultCellStyle.ForeColor = l.Status == 4 ? Color.DimGray : Color.Black;
                linhasGrid[i] = row;
            }
            dataGridView1.Rows.AddRange(linhasGrid);
            dataGridView1.ResumeLayout();
            // Clears the default first-row selection so the footer starts by showing the total
            // count.
            dataGridView1.ClearSelection();
            // Totals are computed from the grid and the selection label refreshed, because
            // SelectionChanged may not fire here.
            AtualizarCards();
            AtualizarSelecao();
        }

        /// <summary>
        /// Totals are read from the grid cells rather than the query result, so status changes made
        /// in place by the actions are reflected. Example: overdue pending 100, paid 50, cancelled
        /// 30 and unregistered 20 give qtd 4, total 170, pendente 120, vencido 100 and pago 50.
        /// </summary>
        void AtualizarCards()
        {
            int qtd = 0;
            decimal total = 0, pendente = 0, vencido = 0, pago = 0;
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                int status = Convert.ToInt32(row.Cells["CodStatus"].Value);
                decimal valor = Tela.Dec(row.Cells["Valor"].Value);
                // A missing due date counts as today, which keeps it out of the overdue sum.
                DateTime venc = row.Cells["Venc"].Value is DateTime d ? d : DateTime.Today;
                qtd++;
                if (status == Cancelado) continue;       // cancelado nao entra em nenhum total
                total += valor;
                if (status == Pago || status == Baixado) { pago += valor; continue; }
                pendente += valor;                              // emitido, a registrar ou pendente
                // Only status 1 can be overdue; unregistered amounts count as receivable but never
                // as overdue.
                if (status == Pendente && venc.Date < DateTime.Today) vencido += valor;
            }
            TxtQtd.Text = qtd.ToString();
            TxtTotal.Text = Tela.Moeda(total);
            TxtPendente.Text = Tela.Moeda(pendente);        // a receber (inclui os vencidos)
            TxtVencido.Text = Tela.Moeda(vencido);          // que ja perderam o vencimento
            TxtPago.Text = Tela.Moeda(pago);                // pago ou baixado
        }

        #endregion

        #region Selecao

        void DataGridView1_SelectionChanged(object sender, EventArgs e) => AtualizarSelecao();

        void AtualizarSelecao()
        {
            // Full-row selection is on, so SelectedRows reflects what the user highlighted.
            int sel = dataGridView1.SelectedRows.Count;     // linhas selecionadas
            int tot = dataGridView1.RowCount;
            // With none or one row selected, the footer shows only the total count.
            if (sel <= 1)
            {
                LbSelect.Text = $"{tot} {(tot == 1 ? "BOLETO" : "BOLETOS")}";
                return;
            }
            // Example: 3 of 40 rows selected, worth 10, 20 and 30.50, shows "3 SELECIONADOS DE 40"
            // followed by the formatted 60.50.
            decimal soma = dataGridView1.SelectedRows.Cast<DataGridViewRow>().Sum(r => Tela.Dec(r.Cells["Valor"].Value));
            LbSelect.Text = $"{sel} SELECIONADOS DE {tot}  •  {Tela.Moeda(soma)}";
        }

        /// <summary>Linhas selecionadas na ordem da tela, pra envio em lote acompanhar o que o usuario ve.</summary>
        List<DataGridViewRow> Selecionadas() =>
            dataGridView1.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index).ToList();

        /// <summary>
        /// Convert.ToInt32 turns a null cell into 0, so a row with no CodStatus is treated as not
        /// registered.
        /// </summary>
        static int StatusDe(DataGridViewRow row) => Convert.ToInt32(row.Cells["CodStatus"].Value);
        /// <summary>
        /// Missing cell values become an empty string, which the path and length checks downstream
        /// rely on.
        /// </summary>
        static string Texto(DataGridViewRow row, string coluna) => row.Cells[coluna].Value?.ToString() ?? "";

        /// <summary>O que cada tipo de status permite fazer, pelo status do primeiro boleto selecionado.</summary>
        (bool Registrar, bool Editar, bool Consultar, bool Imprimir, bool Enviar, bool Baixar, bool Cancelar) Acoes()
        {
            // Only the first selected row decides the menu, so a mixed selection shows that row's
            // options. Registrar and Editar filter the rows again by status before acting.
            var sel = Selecionadas();
            if (sel.Count == 0) return default;
            int status = StatusDe(sel[0]);
            // Baixa and cancel work on one boleto at a time. For example, three pending rows get
            // consult, print and send but not baixa or cancel, and two unregistered rows get
            // register and edit but not cancel.
            bool unico = sel.Count == 1;
            return status switch
            {
                0 => (true, true, false, false, false, false, unico),   // nao registrado: nao imprime/envia, ainda nao tem PDF
                2 or 3 => (false, false, false, true, false, false, false),// pago/baixado: soh imprimir
                4 => (false, false, true, true, false, false, false),// cancelado
                _ => (false, false, true, true, true, unico, unico),// pendente
            };
        }

        void DataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            //SE O BOTÃO DIREITO PRECIONADO FOR NA LINHA DE UMA ROW JÁ SELECIONADA, NÃO DESCELECIONA, ACOES DO MENU SERAÃO NELAS.
            if (e.Button != MouseButtons.Right || e.RowIndex < 0) return;
            var row = dataGridView1.Rows[e.RowIndex];
            // Right-clicking inside an existing multi-selection keeps it, so the menu acts on all
            // of those rows.
            if (row.Selected) return;
            dataGridView1.ClearSelection();
            row.Selected = true;
            // A hidden cell cannot become current, so hidden columns fall back to Cliente. A
            // row-header click (ColumnIndex -1) is clamped to column 0, the visible icon column.
            dataGridView1.CurrentCell = row.Cells[Math.Max(0, e.ColumnIndex)].Visible
                ? row.Cells[Math.Max(0, e.ColumnIndex)] : row.Cells["Cliente"];
        }

        /// <summary>
        /// CellMouseDown has already adjusted the selection, so Acoes sees the clicked row. The
        /// new-boleto item is never hidden, and export stays visible but is disabled on an empty
        /// list.
        /// </summary>
        void ContextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            bool haSelecao = dataGridView1.SelectedRows.Count > 0;
            var a = Acoes();
            Separador1.Visible = haSelecao;
            RegistrarBoletoToolStripMenuItem.Visible = haSelecao && a.Registrar;
            EditarInforToolStripMenuItem.Visible = haSelecao && a.Editar;
            ConsultarToolStripMenuItem.Visible = haSelecao && a.Consultar;
            ImprimirToolStripMenuItem.Visible = haSelecao && a.Imprimir;
            EnviarViaWatsAppToolStripMenuItem.Visible = haSelecao && a.Enviar;
            EnviarEmailClienteToolStripMenuItem.Visible = haSelecao && a.Enviar;
            BaixarBoletoToolStripMenuItem.Visible = haSelecao && a.Baixar;
            CancelarBoletoToolStripMenuItem.Visible = haSelecao && a.Cancelar;

            bool haLinhas = dataGridView1.RowCount > 0;
            ExportarExcelToolStripMenuItem.Enabled = ExportarPdfToolStripMenuItem.Enabled = haLinhas;
        }

        /// <summary>Avisa quando nao ha boleto selecionado. <paramref name="somenteUm"/> tranca as acoes que tratam um boleto so.</summary>
        bool TemSelecao(bool somenteUm = false)
        {
            // Shows the warning itself, so callers only need to return on false.
            int sel = dataGridView1.SelectedRows.Count;
            if (sel == 0) { Global.Aviso("Selecione o boleto na lista."); return false; }
            if (somenteUm && sel > 1) { Global.Aviso("Selecione só um boleto para esta opção."); return false; }
            return true;
        }

        #endregion

        #region Acoes

        /// <summary>Duplo clique na linha abre detalhes.</summary>
        void DataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks (row -1) are ignored. The details dialog opens by Id, and the list is
            // not refreshed after it closes.
            if (e.RowIndex < 0) return;
            Sombra.ShowDialogComSombra(new InformasçoesBoleto(Convert.ToInt32(dataGridView1["Id", e.RowIndex].Value)), this);
        }

        /// <summary>
        /// Turns one bank answer into the SQL that stores it. It returns null for an error or
        /// unknown code, and callers then write nothing.
        /// </summary>
        static string QueryConsulta(ConsultaBoletoPadrao boleto, bool marcarConsulta)
        {
            string seu  = Tela.Sql(boleto.SeuNumero);       // escapa aspas simples do numero
            string desc = Tela.Sql(boleto.BaixaDesc);
            // DhConsulta stamps the time of the check; ConsultarVencido skips boletos checked
            // within the last day.
            string marca = marcarConsulta ? ",DhConsulta=now()" : "";
            // numero puro vai pelo numBoleto, senao pelo SeuNumero
            string where = Global.E_numero(boleto.SeuNumero) && Convert.ToInt64(boleto.SeuNumero) > 0
                ? $"numBoleto = {Convert.ToInt64(boleto.SeuNumero)}" : "SeuNumero = '" + seu + "'";
            return boleto.BaixaCodigo switch//01-Ok | 02-Baixado Efetivamente | 03-Cancelado | 04-Erro
            {
                1 => "update boletos set Status = 1,DescBaixa=''" + marca + " where " + where,
                2 => "UPDATE vendasPed SET pago = true,dataPag = DATE_FORMAT(NOW(), '%d/%m/%Y') WHERE FIND_IN_SET(Codigo,(SELECT IdVenda FROM boletos WHERE " + where + "));" +
                     $"update boletos set Status = 2,DescBaixa = '{desc}'{marca} where {where}",
                3 => $"update boletos set Status = 3,DescBaixa='{desc}'{marca} where {where}",
                _ => null
            };
        }

        void ConsultarToolStripMenuItem_ClickAsync(object sender, EventArgs e)
        {
            // Consulting works on any selected rows, not only the first one's status.
            if (!TemSelecao()) return;
            var Rows = Selecionadas();
            int IdEmissor = Convert.ToInt32(Rows[0].Cells["IdEmissor"].Value);
            // One emitter configuration is loaded for the whole batch, so every row must belong to
            // the same emitter.
            if (Rows.Any(r => Convert.ToInt32(r.Cells["IdEmissor"].Value) != IdEmissor))
            { Global.Aviso("Não é possivel consultar boletos de emissores diferentes ao mesmo tempo."); return; }

            List<string> ListNumBoletos = new List<string>();
            // Each row that gets a bank answer is removed from this set. Whatever is left at the
            // end gets the warning icon.
            HashSet<DataGridViewRow> Aguardando = new HashSet<DataGridViewRow>(Rows); //PARA CONTROLE

            foreach (var row in Rows)
            {
                // Rows show the timer icon until their answer arrives or the call fails.
                row.Cells["StatusEnvio"].Value = Properties.Resources.Timer24x241;  //EM PROCESSO
                ListNumBoletos.Add(Texto(row, "NumBoleto"));
            }

            ConfigCedenteBoleto config = Boletos.GetConfigCendente(IdEmissor) ?? new ConfigCedenteBoleto();

            // Runs off the UI thread and is not awaited, so the menu returns at once. The database
            // writes happen here, before the UI update, so the stored status does not depend on
            // the row still being on screen.
            _ = Task.Run(async () =>    //SALVAMENTOS NO BANCO TEM QUE SER APÓS A CHAMADA DO METODO
            {
                List<ConsultaBoletoPadrao> ListBoletos;
                try { ListBoletos = await Boletos.ConsularBoleto(ListNumBoletos, config); }
                catch (Exception ex)
                {
                    // If the whole call fails, every row in the batch gets the warning icon,
                    // together with one message.
                    NaTela(() =>
                    {
                        foreach (var row in Rows) row.Cells["StatusEnvio"].Value = Properties.Resources.Aviso24x24;
                        MessageBox.Show(ex.Message, "Erro ao consultar", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    });
                    return;
                }

                foreach (var boleto in ListBoletos)
                {
                    string sql = QueryConsulta(boleto, marcarConsulta: true);
                    // Only answers with codes 1, 2 or 3 produce a write, as set by QueryConsulta.
                    if (sql != null) MySql.WriteMySql(sql, 1);
                }

                NaTela(() =>
                {
                    foreach (var boleto in ListBoletos)
                    {
                        // linha por Seu numero (que eh o que o usuario ve) e, se nao achar, pelo numero do banco
                        DataGridViewRow row = Rows.FirstOrDefault(r => string.Equals(Texto(r, "SeuNumero").Trim(), boleto.SeuNumero?.Trim(), StringComparison.CurrentCultureIgnoreCase))
                            ?? (boleto.NossoNumero.Length > 0 ? Rows.FirstOrDefault(r => Texto(r, "NumBoleto").Trim() == boleto.NossoNumero.Trim()) : null);
                        // The row may have been detached by a newer search while the bank call
                        // ran; its database update above still happened.
                        if (row != null && row.DataGridView != null)  //PODE TER ALGUMA EXCÃO NO MEIO DO CAMINHO
                        {
                            Aguardando.Remove(row);
                            row.Cells["StatusEnvio"].Value = boleto.Erro.Length > 0 ? Properties.Resources.Aviso24x24 : Properties.Resources.DoneGreen24x24;
                            // pendente, pago ou baixado atualizam a situacao da linha
                            if (boleto.BaixaCodigo is 1 or 2 or 3) DefinirSituacao(row, boleto.BaixaCodigo);
                        }
                    }

                    foreach (var row in Aguardando)     //NÃO CONSULTADOS COMO O PROPRIO BANCO NÃO APRESENTOU NAS PERGUNTAS
                        if (row.DataGridView != null) row.Cells["StatusEnvio"].Value = Properties.Resources.Aviso24x24;
                    // Totals are recomputed after all rows are updated, once per batch.
                    AtualizarCards();

                    // All the bank error texts are gathered into one warning, separated by blank
                    // lines.
                    List<string> Erro = ListBoletos.Where(x => x.Erro.Length > 0).Select(x => x.Erro).ToList();
                    if (Erro.Count > 0) Global.Aviso(string.Join("\n\n", Erro));
                });
            });
        }

        /// <summary>
        /// Ressincroniza, em segundo plano, a situacao dos boletos de um emissor que nao foram consultados nas ultimas 24h.
        /// Qualquer erro eh ignorado.
        /// </summary>
        static async void ConsultarVencido(int IdEmissor)
        {
            // Called once per emitter from Load, with no UI involved.
            try
            {
                // consulta pelo numero sequencial do boleto (numBoleto)
                DataTable dt = MySql.ReadMySql($"select numBoleto from boletos where IdEmissor = {IdEmissor} and date(venc) > date(now()) and now() > adddate(DhConsulta, interval 1 day)", 1);
                if (MySql.Error || dt.Rows.Count == 0) return;
                // Despite its name, the list holds NumBoleto values, the same kind of key the menu
                // consultation sends.
                List<string> SeuNumero = dt.Rows.Cast<DataRow>().Select(r => r["NumBoleto"]?.ToString() ?? "").ToList();

                ConfigCedenteBoleto config = Boletos.GetConfigCendente(IdEmissor) ?? new ConfigCedenteBoleto();

                // Runs on whatever thread resumes the await. It writes through QueryConsulta only
                // and never touches the form.
                List<ConsultaBoletoPadrao> ListBoletos = await Boletos.ConsularBoleto(SeuNumero, config);
                foreach (var boleto in ListBoletos)
                {
                    string sql = QueryConsulta(boleto, marcarConsulta: true);
                    if (sql != null) MySql.WriteMySql(sql, 0);
                }
            }
            catch { }
        }

        void BtAddBoleto_Click(object sender, EventArgs e)
        {
            LocalizarCliente localizarCliente = new LocalizarCliente(true);
            Sombra.ShowDialogComSombra(localizarCliente, this);
            // -1 means the client picker was closed without choosing anyone.
            if (localizarCliente.CodCliente == -1) return;

            AddBoleto frm = new AddBoleto(localizarCliente.CodCliente);
            Sombra.ShowDialogComSombra(frm, this);
            // Searches again only when the new-boleto form reports a save.
            if (frm.Editou) Pesquisar();
        }

        static void CriarPasta(string arquivo)
        {
            // GetDirectoryName gives null or empty for a bare file name, and then no folder is
            // created.
            string pasta = Path.GetDirectoryName(arquivo);
            if (!string.IsNullOrEmpty(pasta)) Directory.CreateDirectory(pasta);
        }

        void EditarInforToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!TemSelecao()) return;
            // Rows that are not unregistered are skipped without notice. Each remaining row opens
            // its own modal editor, one after another, loaded from the row's title file.
            foreach (var row in Selecionadas().Where(r => StatusDe(r) == NaoRegistrado))
            {
                AddBoleto frm = new AddBoleto(Texto(row, "CaminhoTitulo"));
                Sombra.ShowDialogComSombra(frm, this);
                if (frm.Editou)
                {
                    //ATUALIZA CLIENTE, VALOR E VENCIMENTO NA LINHA.
                    DataTable dt = MySql.ReadMySql($"select * from boletos where Id = {Convert.ToInt32(row.Cells["Id"].Value)}", 1);
                    if (!MySql.Error && dt.Rows.Count > 0)
                    {
                        row.Cells["Cliente"].Value = dt.Rows[0]["Cliente"]?.ToString() ?? "";
                        row.Cells["Valor"].Value = Tela.Dec(dt.Rows[0]["VlBoleto"]);
                        if (dt.Rows[0]["Venc"] is DateTime venc) row.Cells["Venc"].Value = venc;
                        DefinirSituacao(row, StatusDe(row));
                    }
                }
            }
            // Runs once after all editors have closed.
            AtualizarCards();
        }

        async void RegistrarBoletoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!TemSelecao()) return;
            // Registered rows in the selection are left out before asking for confirmation.
            var Rows = Selecionadas().Where(r => StatusDe(r) == NaoRegistrado).ToList();     //INICIAR REGISTRO APENAS DE NÃO REGISTRADOS
            if (Rows.Count == 0) { Global.Aviso("Os boletos selecionados já estão registrados."); return; }
            if (MessageBox.Show($"Registrar {Rows.Count} boleto(s) no banco?", "Atenção",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;

            // The emitter check comes after the confirmation, and it covers only the rows that
            // will be registered.
            int IdEmissor = Convert.ToInt32(Rows[0].Cells["IdEmissor"].Value);
            if (Rows.Any(r => Convert.ToInt32(r.Cells["IdEmissor"].Value) != IdEmissor))
            { Global.Aviso("Não é possivel registrar boletos de emissores diferentes ao mesmo tempo."); return; }

            ConfigCedenteBoleto config = Boletos.GetConfigCendente(IdEmissor) ?? new ConfigCedenteBoleto();

            string Erro = "";
            MostrarCarregando(true, "REGISTRANDO...");
            try
            {
                int n = 0;
                foreach (var row in Rows)
                {
                    n++;
                    // The awaits below resume on the UI thread, so the label text can be updated
                    // directly in this loop.
                    LbCarregando.Text = $"REGISTRANDO {n} DE {Rows.Count}...";
                    int NumBoleto = Convert.ToInt32(row.Cells["NumBoleto"].Value);
                    string Path = Texto(row, "CaminhoTitulo");
                    string Cliente = Texto(row, "Cliente");

                    // Registration needs the title file that was saved at emission; without it the
                    // row is listed in the error text and skipped.
                    if (Path.Length == 0 || !File.Exists(Path))
                    {
                        Erro += "\nCliente: " + Cliente + " - Erro: Caminho do titulo não encontrado.";
                        continue;
                    }
                    try
                    {
                        // The title file is JSON deserialized into Titulo. An empty file falls
                        // back to an empty Titulo, and the bank's answer then decides.
                        RetornoRegistroPadrao Retorno = await Boletos.RegistrarBoleto(JsonConvert.DeserializeObject<Titulo>(File.ReadAllText(Path)) ?? new Titulo(), config, Path);
                        if (Retorno.MsgErro.Length > 0)
                        {
                            Erro += "\nCliente: " + Cliente + " - Erro: " + Retorno.MsgErro;
                            continue;
                        }
                        // When the status write fails, the row keeps its old status and nothing is
                        // added to the error text.
                        if (!MySql.WriteMySql($"update boletos set status = 1,DescBaixa = '' where NumBoleto = {NumBoleto}", 1)) continue;
                        DefinirSituacao(row, Pendente);
                        // Backslashes are stored as forward slashes, because the database reads a
                        // backslash inside a string literal as an escape; Tela.Sql then escapes
                        // the quotes.
                        MySql.WriteMySql($"update boletos set CaminhoPdf = '{Tela.Sql(Retorno.PdfBoleto.Replace("\\", "/"))}' where NumBoleto = {NumBoleto}", 1);
                    }
                    catch (Exception EX) { Erro += "\nCliente: " + Cliente + " - Erro: " + EX.Message; }
                }
            }
            finally
            {
                // The loader is hidden and the totals refreshed even if a registration throws out
                // of the loop.
                MostrarCarregando(false);
                AtualizarCards();
            }
            if (Erro.Length > 0)
                MessageBox.Show("Alguns boletos não foram registrados:" + Erro, "Erro no boleto", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        async void ImprimirToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!TemSelecao()) return;
            var paths = new List<string>();
            MostrarCarregando(true, "GERANDO PDF...");
            try
                {
                // Each selected row goes through up to three fallbacks to get a PDF: the stored
                // path, a copy fetched again from the bank, and finally a local render from the
                // title file.
                foreach (var row in Selecionadas())
                {
                    int Id = Convert.ToInt32(row.Cells["Id"].Value);
                    int NumBoleto = Convert.ToInt32(row.Cells["NumBoleto"].Value);
                    // The paths are read from the database rather than the grid, since the grid
                    // does not hold the PDF path.
                    DataTable dt = MySql.ReadMySql("select caminhoPdf,caminhoTitulo,IdEmissor from boletos where Id = " + Id, 1);
                    if (MySql.Error || dt.Rows.Count == 0) continue;
                    string PathPdf = dt.Rows[0]["caminhoPdf"]?.ToString() ?? "";
                    string PathIni = dt.Rows[0]["caminhoTitulo"]?.ToString() ?? "";
                    ConfigCedenteBoleto configCedenteBoleto = Boletos.GetConfigCendente(Convert.ToInt32(dt.Rows[0]["IdEmissor"])) ?? new ConfigCedenteBoleto(); ;

                    //SENDO VENDA FOI CRIADO BOLETO E IMPRESSO, DEPOIS APAGARAM O BOLETO (COMO SÓ SALVA UMA VEZ O CAMINHO INI FAÇO ISSO MANUAL MENTE)
                    if (PathPdf.Length == 0)
                    {
                        // Default location under the emitter's configured folder. For example,
                        // NumBoleto 57 becomes BoletosPdf\Boleto57.pdf there, and it is saved so
                        // later calls find it.
                        PathPdf = Path.Combine(configCedenteBoleto.Webservice.PathArquivoIni, "BoletosPdf", "Boleto" + NumBoleto + ".pdf");
                        if (!MySql.WriteMySql($"update boletos set CaminhoPdf = '{Tela.Sql(PathPdf.Replace("\\", "/"))}' where NumBoleto = {NumBoleto}", 1)) continue;
                    }

                    //NÃO FOI CRIADO, SENDO BOLETO É REALIZADO CONSULTA E PDF É CRIADO ISSO É NECESSARIO COMO NÃO SABEMOS COMO O USUARIO INSTALOU O PROGRAMA EM SUAS PASTAS GRAVAMOS BASE DE DADOS
                    if (!File.Exists(PathPdf))
                    {
                        // The second-copy request is expected to write the PDF to the stored path.
                        // The check after it verifies that rather than trusting MsgErro alone.
                        RetornoRegistroPadrao Boleto = await Boletos.Consular2ViaBoleto(NumBoleto.ToString(), PathIni, configCedenteBoleto);
                        if (Boleto.MsgErro.Length > 0)
                        {
                            Global.Aviso("Não foi possivel consultar o boleto para gerar a 2 via.\n\n" + Boleto.MsgErro);
                            // A failed bank request still falls through to the local render when
                            // the title file exists; otherwise the row is skipped.
                            if (!File.Exists(PathIni)) continue;
                        }
                    }

                    if (!File.Exists(PathPdf))  //CASO NÃO TENHA CONSEGUIDO CONSULTAR O BOLETO, CRIA POR APARTIR DO INI POREM SEM BARCODE NA IMAGEM. EM ULTIMO CASO
                    {
                        if (!File.Exists(PathIni)) { Global.Aviso("Não foi encontrado o arquivo do boleto de " + Texto(row, "Cliente") + "."); continue; }
                        Titulo Titulo = JsonConvert.DeserializeObject<Titulo>(File.ReadAllText(PathIni)) ?? new Titulo();
                        CriarPasta(PathPdf);
                        Boletos.GerarPdf(Titulo, PathPdf);
                    }
                    // Only paths that exist, or were just generated, go to the viewer, in screen
                    // order.
                    paths.Add(PathPdf);
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message, "Erro ao gerar o PDF", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            finally { MostrarCarregando(false); }

            // Nothing to show when every row was skipped.
            if (paths.Count == 0) return;
            try
            {
                VisualizadorPdf frm = new VisualizadorPdf(true);
                frm.ListcaminhosPdf.AddRange(paths);
                Sombra.ShowDialogComSombra(frm, this);
            }
            catch (Exception EX) { MessageBox.Show(EX.Message); }
        }

        async void BaixarBoletoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // TemSelecao(true) rejects multi-selection. The menu shows this item only for pending
            // rows, but this handler does not check the status again.
            if (!TemSelecao(true)) return;//SÓ PODE DAR BAIXA EM UM DE CADA VEZ
            DataGridViewRow Row = dataGridView1.SelectedRows[0];
            if (MessageBox.Show("Tem certeza que deseja DAR BAIXA no boleto de " + Texto(Row, "Cliente") + "?", "Atenção",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            string Path = Texto(Row, "CaminhoTitulo");
            int IdEmissor = Convert.ToInt32(Row.Cells["IdEmissor"].Value);
            // The bank call needs the title saved at emission, so a missing file stops here before
            // anything is sent.
            if (Path.Length == 0 || !File.Exists(Path)) { Global.Aviso("Não foi encontrado o arquivo do boleto."); return; }

            Titulo Titulo = JsonConvert.DeserializeObject<Titulo>(File.ReadAllText(Path)) ?? new Titulo(); ;
            ConfigCedenteBoleto config = Boletos.GetConfigCendente(IdEmissor) ?? new ConfigCedenteBoleto();

            int Id = Convert.ToInt32(Row.Cells["Id"].Value);
            string IdVenda = Texto(Row, "IdVenda");
            // An empty IdVenda would leave "in()" in the SQL, so it becomes "0", which matches no
            // sale.
            if (IdVenda.Length == 0) IdVenda = "0";     //BOLETOS NÃO PODEM TER CAMPO FIXO NULO, OU A QUERY RECUPERA NULL DEPOIS.

            //ISSO É SÓ EM CASO DE BOLETO AINDA REGISTRADO E NÃO RECEBIDO.
            var (Retorno, Msg) = await Boletos.BaixarBoleto(Titulo, config);
            // Nothing is written locally unless the bank accepted the baixa.
            if (!Retorno) { MessageBox.Show("Não foi possivel DAR BAIXA no boleto.\n\nProvalvelmente ele ja foi baixado...\n\n" + Msg, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error); return; }

            // Two statements in one write: the boleto becomes status 3 with the bank message, and
            // every sale in the IdVenda list is marked paid with today's date as dd/MM/yyyy text.
            string sql = $"update Boletos set Status = 3,DescBaixa='{Tela.Sql(Msg)}' where Id = {Id};" 
                       + $"update vendasPed set pago=true,dataPag='{DateTime.Today:dd/MM/yyyy}' where codigo in({IdVenda});";
            // If the write fails, the row keeps its old status even though the bank has already
            // accepted the baixa.
            if (!MySql.WriteMySql(sql, 1)) return;
            DefinirSituacao(Row, Baixado);
            AtualizarCards();
        }

        async void CancelarBoletoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!TemSelecao(true)) return;//SÓ PODE CANCELAR UM DE CADA VEZ
            // baixado, cancelado ou pago nao pode ser cancelado
            DataGridViewRow Row = dataGridView1.SelectedRows[0];
            int OldStatus = StatusDe(Row);
            // Only unregistered (0) and pending (1) rows can be cancelled; the others return
            // without a message.
            if (OldStatus is Baixado or Cancelado or Pago) return;

            if (MessageBox.Show("Tem certeza que deseja CANCELAR o boleto de " + Texto(Row, "Cliente") + "?", "Atenção",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            string Path = Texto(Row, "CaminhoTitulo");
            // The title file is required even for an unregistered boleto, although it is only sent
            // to the bank when the boleto is pending.
            if (Path.Length == 0 || !File.Exists(Path)) { Global.Aviso("Não foi encontrado o arquivo do boleto."); return; }

            Titulo Titulo = JsonConvert.DeserializeObject<Titulo>(File.ReadAllText(Path)) ?? new Titulo(); ;
            int Id = Convert.ToInt32(Row.Cells["Id"].Value);
            int IdEmissor = Convert.ToInt32(Row.Cells["IdEmissor"].Value);

            // A pending boleto exists at the bank and is cancelled there first; an unregistered
            // one only changes locally.
            if (OldStatus == Pendente)   //SE ESTIVER PENDENTE(REGISTRADA), CANCELA NO BANCO
            {
                ConfigCedenteBoleto config = Boletos.GetConfigCendente(IdEmissor) ?? new ConfigCedenteBoleto();
                var (Retorno, Msg) = await SicoobV3.CancelarBoletosAsync(Titulo, config);
                if (!Retorno) { MessageBox.Show("Não foi possivel CANCELAR o boleto.\n\nProvalvelmente ele ja foi cancelado...\n\n" + Msg, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error); return; }
            }

            //SE ESTIVER COMO EMITIDO APENAS ATUALIZA O STATUS
            if (!MySql.WriteMySql($"update Boletos set Status = 4 where Id = {Id}", 1)) return;
            DefinirSituacao(Row, Cancelado);
            AtualizarCards();
        }

        #endregion

        #region Email e WhatsApp

        /// <summary>Ids das linhas selecionadas. Quando nao ha boleto selecionado o TemSelecao ja avisou, e quem chamou so sai fora.</summary>
        string ListaIds() => TemSelecao() ? string.Join(',', Selecionadas().Select(r => Convert.ToInt32(r.Cells["Id"].Value))) : null;

        /// <summary>
        /// A verbatim interpolated string. Its line breaks become the email's line breaks, which is
        /// why the text sits at the left margin.
        /// </summary>
        static string MensagemEmail(string Cliente, decimal VlBoleto, string Venc) => $@"Prezado(a) {Cliente},
Esperamos que esta mensagem o(a) encontre bem.
Anexado a este e-mail, você encontrará o boleto referente ao pagamento no valor de R$ {Tela.Moeda(VlBoleto)}. A data de vencimento é {Venc}. Pedimos gentilmente que realize o pagamento até a data estipulada para evitar quaisquer encargos adicionais.
Caso tenha qualquer dúvida ou necessite de assistência, por favor, não hesite em nos contatar. Estamos à disposição para ajudar.
Agradecemos a sua preferência e confiança em nossos serviços.
Atenciosamente,
{Config.ConfGerais.Nome}
{Config.ConfvendaCompra.Email}";

        void EnviarEmailClienteToolStripMenuItem_Click(object sender, EventArgs e) => EnviarEmails(false);
        void EnviarMeuEmailToolStripMenuItem_Click(object sender, EventArgs e) => EnviarEmails(true);

        /// <summary>
        /// Both menu items end here; paraMim replaces each client's address with the emitter's own.
        /// </summary>
        void EnviarEmails(bool paraMim)
        {
            // "MIM" manda para o email do proprio emitente, entao valida aqui
            if (paraMim && !Global.ValidaEnderecoEmail(Config.ConfGerais.Email))
            { Global.Aviso("Nenhum email cadastrado."); return; }

            // Null means nothing was selected and TemSelecao has already warned.
            string ListId = ListaIds();
            if (ListId == null) return;
            MostrarCarregando(true, "ENVIANDO EMAIL...");
            // Not awaited. The loader stays up until the NaTela callback at the end hides it.
            Task.Run(() =>
            {
                int Enviados = 0, Falhas = 0;
                // The inner join with clientes drops boletos with no client row, so those count
                // neither as sent nor as failed.
                foreach (DataRow dr in MySql.ReadMySql("select CaminhoPdf,Nome,Email,VlBoleto,Venc from boletos join clientes on boletos.IdCliente = clientes.codigo where id in(" + ListId + ")", 1).Rows)
                {
                    string Caminho = dr["CaminhoPdf"]?.ToString() ?? "";
                    string Cliente = dr["Nome"]?.ToString() ?? "";
                    string Email = paraMim ? Config.ConfGerais.Email : (dr["Email"]?.ToString() ?? "");
                    string Venc = dr["Venc"] is DateTime v ? v.ToString("dd/MM/yyyy") : "";
                    decimal Valor = Tela.Dec(dr["VlBoleto"]);
                    // No PDF is generated here; a boleto whose PDF file does not exist counts as a
                    // failure, as does an invalid address.
                    if (!File.Exists(Caminho) || !Global.ValidaEnderecoEmail(Email)) { Falhas++; continue; }
                    string Msg = "Boleto de Pagamento - " + Config.ConfGerais.Nome;
                    // Each message is sent in turn on this worker thread, and EnviarEmail reports
                    // any failure as false.
                    if (EnviarEmail(Email, MensagemEmail(Cliente, Valor, Venc), Msg, Caminho)) Enviados++; else Falhas++;
                }

                // Example: 5 selected boletos, one without a PDF, give "4 email(s) enviado(s), 1
                // não enviado(s)...".
                NaTela(() =>
                {
                    MostrarCarregando(false);
                    Global.Aviso(Falhas == 0
                        ? $"{Enviados} email(s) enviado(s)."
                        : $"{Enviados} email(s) enviado(s), {Falhas} não enviado(s) (sem PDF do boleto ou email do cliente inválido).");
                });
            });
        }

        async void EnviarViaWatsAppToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Both submenu items share this handler, and the clicked item's text picks the target.
            // "PRO CLIENTE" contains "CLIENTE"; "PRA MIM" does not.
            if (!TemSelecao() || sender is not ToolStripMenuItem t || t.Text == null) return;
            bool EnviarCliente = t.Text.Contains("CLIENTE");
            string MeuWhatsApp = "";

            if (!EnviarCliente)
            {
                LocalizarFunc localizarFunc = new LocalizarFunc();
                Sombra.ShowDialogComSombra(localizarFunc, this);
                // An empty phone number means the staff picker was closed, and nothing is sent.
                if (localizarFunc.Cel.Length == 0) return;
                MeuWhatsApp = localizarFunc.Cel;
            }

            // marca todo mundo como pendente de envio antes de mandar
            var Rows = Selecionadas();
            // All rows get the timer icon up front, so the user sees which ones are still queued.
            foreach (var row in Rows) row.Cells["StatusEnvio"].Value = Properties.Resources.Timer24x241;

            // Sends run one at a time, each awaited before the next, on the UI thread between
            // awaits.
            foreach (var DtgvRow in Rows)
            {
                if (DtgvRow.DataGridView == null) continue;     // tela pode ter sido fechada durante o loop
                int Id = Convert.ToInt32(DtgvRow.Cells["Id"].Value);
                DataTable dt = MySql.ReadMySql("select CaminhoPdf,CaminhoTitulo,Apelido,VlBoleto,Venc,Cel,NumBoleto from boletos join clientes on boletos.IdCliente = clientes.codigo" +
                                               " where id = " + Id, 1);
                if (dt.Rows.Count == 0) { DtgvRow.Cells["StatusEnvio"].Value = Properties.Resources.Aviso24x24; continue; }
                string Caminho = dt.Rows[0]["CaminhoPdf"]?.ToString() ?? "";
                string PathTitulo = dt.Rows[0]["CaminhoTitulo"]?.ToString() ?? "";
                string Cliente = dt.Rows[0]["Apelido"]?.ToString() ?? "";
                string Venc = dt.Rows[0]["Venc"] is DateTime v ? v.ToString("dd/MM/yyyy") : "";
                // Only parentheses and dashes are removed. For example, "(11)98765-4321" becomes
                // "11987654321", 11 characters, which passes the 10-character minimum below.
                string CelCliente = (dt.Rows[0]["Cel"]?.ToString() ?? "").Replace("(", "").Replace(")", "").Replace("-", "");
                decimal Valor = Tela.Dec(dt.Rows[0]["VlBoleto"]);

                if (!EnviarCliente) CelCliente = MeuWhatsApp;
                if (CelCliente.Length < 10) { DtgvRow.Cells["StatusEnvio"].Value = Properties.Resources.Aviso24x24; Global.Aviso("Não há celular cadastrado para o cliente " + Cliente + "."); continue; }

                try
                {
                    // Regenerates the PDF from the title only when a path is stored, the file is
                    // missing and the title exists. Render errors are ignored, and the existence
                    // check below decides.
                    if (!File.Exists(Caminho) && Caminho.Length > 0 && File.Exists(PathTitulo))
                    {
                        Titulo Titulo = JsonConvert.DeserializeObject<Titulo>(File.ReadAllText(PathTitulo)) ?? new Titulo(); ;
                        CriarPasta(Caminho);
                        Boletos.GerarPdf(Titulo, Caminho);
                    }
                }
                catch { }
                if (!File.Exists(Caminho)) { DtgvRow.Cells["StatusEnvio"].Value = Properties.Resources.Aviso24x24; continue; }

                int hora = DateTime.Now.Hour;
                // Hours 12 to 17 give "Boa tarde", 18 to 23 "Boa noite" and 0 to 11 "Bom dia". For
                // example, 17:59 is hour 17, so afternoon.
                string saudacao = (hora >= 12 && hora < 18) ? "Boa tarde," : hora >= 18 ? "Boa noite," : "Bom dia,";
                string mensagem = $"{saudacao} segue o boleto para pagamento de {Config.ConfGerais.Nome}\n\nvencimento {Venc}\nvalor {Tela.Moeda(Valor)}";
                // When sending to a staff phone, only the client's nickname labels the file.
                if (!EnviarCliente) mensagem = "Boleto " + Cliente;

                bool Ok = await WatsApp.SendPdfMensage(mensagem, CelCliente, Caminho, true, false, true);
                if (DtgvRow.DataGridView != null)    // o envio demora: a tela pode ter fechado
                    DtgvRow.Cells["StatusEnvio"].Value = Ok ? Properties.Resources.DoneGreen24x24 : Properties.Resources.Aviso24x24;
            }
        }

        /// <summary>Envia EMAIL para o cliente (ou para o email do emitente quando informado em EnviarMeuEmailToolStripMenuItem_Click).</summary>
        public static bool EnviarEmail(string Destinatario, string msg, string Assunto, string Arquivo)
        {
            using MailMessage email = new MailMessage();
            using SmtpClient client = new SmtpClient(Config.ConfigEmail.Host);
            // Both objects are disposed when the method returns. Any exception, whether a bad
            // address, an unreadable attachment or an SMTP failure, is turned into false for the
            // caller's count.
            try
            {
                email.From = new MailAddress(Config.ConfigEmail.Email);
                email.To.Add(Destinatario);
                email.Subject = Assunto;
                email.Body = msg;
                // The Attachment opens the file, so a missing path fails here and returns false.
                email.Attachments.Add(new Attachment(Arquivo));
                client.Port = Config.ConfigEmail.Porta;
                // SSL is always on, and the port, user and password come from the email
                // configuration.
                client.EnableSsl = true;
                client.UseDefaultCredentials = false;
                client.Credentials = new NetworkCredential(Config.ConfigEmail.Usuario, Config.ConfigEmail.Senha);
                client.Send(email);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Exportacao

        /// <summary>O que esta na tela (filtros + linhas) vira o quadro do relatorio.</summary>
        RelatorioTabela MontarRelatorio()
        {
            // Returns null after warning when the grid is empty.
            if (dataGridView1.RowCount == 0) { Global.Aviso("Não há boletos na lista."); return null; }
            // Subtitle that summarises the current filters: the situation button, the issue period
            // when one is active, and the typed client text.
            string filtros = (RbEmAberto.Checked ? "Em aberto" : RbBaixados.Checked ? "Baixados" : "Cancelados") +
                (CbPeriodo.SelectedIndex > 0 ? $"  •  emissão de {DataInicio.Value:dd/MM/yyyy} a {DataFinal.Value:dd/MM/yyyy}" : "") +
                (TxtCliente.Text.Trim().Length > 0 ? "  •  cliente: " + TxtCliente.Text.Trim() : "");
            // Each row follows TabelaBoletos's column order. Dates drop their time part and may be
            // null, Valor stays decimal, and the situation text is what PreencherGrid or
            // DefinirSituacao last wrote.
            var linhas = dataGridView1.Rows.Cast<DataGridViewRow>().Select(row => (object[])new object[] {
                Texto(row, "SeuNumero"),
                row.Cells["Data"].Value is DateTime d ? (object)d.Date : null,
                Texto(row, "Cliente"),
                row.Cells["Venc"].Value is DateTime v ? (object)v.Date : null,
                Tela.Dec(row.Cells["Valor"].Value),
                Texto(row, "Status") }).ToList();
            // The title is fixed; only the subtitle and rows change with the screen.
            return TabelaBoletos("Relatório de boletos", filtros, linhas);
        }

        /// <summary>
        /// Quadro padrao de boletos.
        /// Linhas no formato { Nº, Emissao, Cliente, Vencimento, Valor, Situacao }.
        /// </summary>
        internal static RelatorioTabela TabelaBoletos(string titulo, string filtros, List<object[]> linhas) => new RelatorioTabela
        {
            Titulo = titulo,
            Subtitulo = filtros,
            Colunas = new List<ColunaRel>
            {
                new ColunaRel("Nº", 1.1, TipoColunaRel.Texto, false),
                new ColunaRel("Emissão", 1.2, TipoColunaRel.Data, true),
                new ColunaRel("Cliente", 4.0, TipoColunaRel.Texto, false),
                new ColunaRel("Vencimento", 1.3, TipoColunaRel.Data, true),
                new ColunaRel("Valor", 1.4, TipoColunaRel.Moeda, false),
                new ColunaRel("Situação", 1.6, TipoColunaRel.Texto, true)
            },
            Linhas = linhas,
            CorLinha = l => (l[5]?.ToString() ?? "") switch
            {
                "PAGO" or "BAIXADO" => Color.FromArgb(226, 244, 230),
                "VENCIDO" => Color.FromArgb(253, 226, 226),
                "CANCELADO" => Color.FromArgb(235, 235, 235),
                "PENDENTE" => Color.FromArgb(255, 248, 215),
                _ => null
            },
            Totais = new List<(string, string)>
            {
                ("Vencido", Tela.Moeda(linhas.Where(l => (l[5]?.ToString() ?? "") == "VENCIDO").Sum(DaGrid))),
                ("A vencer", Tela.Moeda(linhas.Where(l => (l[5]?.ToString() ?? "") is "PENDENTE" or "NÃO REGISTRADO").Sum(DaGrid))),
                ("Pago", Tela.Moeda(linhas.Where(l => (l[5]?.ToString() ?? "") is "PAGO" or "BAIXADO").Sum(DaGrid))),
                ($"TOTAL ({linhas.Count(l => (l[5]?.ToString() ?? "") != "CANCELADO")}, sem cancelados)",
                    Tela.Moeda(linhas.Where(l => (l[5]?.ToString() ?? "") != "CANCELADO").Sum(DaGrid)))
            }
        };

        /// <summary>
        /// Index 4 is the Valor column, and non-decimal values count as zero. Unlike the on-screen
        /// cards, the report keeps VENCIDO apart from "A vencer". Example: VENCIDO 100, PENDENTE
        /// 40, NÃO REGISTRADO 20, PAGO 50 and CANCELADO 30 give Vencido 100, A vencer 60, Pago 50
        /// and "TOTAL (4, sem cancelados)" 210.
        /// </summary>
        static decimal DaGrid(object[] l) => l[4] is decimal d ? d : 0m;

        /// <summary>
        /// Both exports share the builder; the last argument is true only for PDF.
        /// </summary>
        void BtExportarExel_Click(object sender, EventArgs e) => RelatorioArquivo.Exportar(dataGridView1, "Boletos", MontarRelatorio, false);
        void BtExportarPdf_Click(object sender, EventArgs e) => RelatorioArquivo.Exportar(dataGridView1, "Boletos", MontarRelatorio, true);

        #endregion

        #region Designer

        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private Label label6;
        private ComboBox CbPeriodo;
        private Label label1;
        private DateTimePicker DataInicio;
        private Label label2;
        private DateTimePicker DataFinal;
        private Label LbCliente;
        private TextBox TxtCliente;
        private Label label8;
        private TextBox TxtNumero;
        private Label label4;
        private ComboBox CbRede;
        private Label label3;
        private Panel PanelPagamento;
        private RadioButton RbTodosStatusPag;
        private RadioButton RbPendentePag;
        private RadioButton RbPagoPag;
        private Label label5;
        private Panel PanelVencimento;
        private RadioButton RbTodosVenc;
        private RadioButton RbVencidos;
        private RadioButton RbA_Vencer;
        private Label label9;
        private Panel PanelSituacao;
        private RadioButton RbEmAberto;
        private RadioButton RbBaixados;
        private RadioButton RbCancelados;
        private Button BtPesquisar;
        private ToolStripMenuItem NovoBoletoToolStripMenuItem;
        private ToolStripSeparator Separador1;
        private ToolStripMenuItem RegistrarBoletoToolStripMenuItem;
        private ToolStripMenuItem EditarInforToolStripMenuItem;
        private ToolStripMenuItem ConsultarToolStripMenuItem;
        private ToolStripMenuItem ImprimirToolStripMenuItem;
        private ToolStripMenuItem EnviarWhatsAppClienteToolStripMenuItem;
        private ToolStripMenuItem EnviarWhatsAppMimToolStripMenuItem;
        private ToolStripMenuItem EnviarViaWatsAppToolStripMenuItem;
        private ToolStripMenuItem EnviarEmailClienteToolStripMenuItem1;
        private ToolStripMenuItem EnviarEmailMimToolStripMenuItem1;
        private ToolStripMenuItem EnviarEmailClienteToolStripMenuItem;
        private ToolStripMenuItem BaixarBoletoToolStripMenuItem;
        private ToolStripMenuItem CancelarBoletoToolStripMenuItem;
        private ToolStripSeparator Separador2;
        private ToolStripMenuItem ExportarExcelToolStripMenuItem;
        private ToolStripMenuItem ExportarPdfToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip1;
        private DataGridView dataGridView1;
        private FlowLayoutPanel FlowLegenda;
        private Label LbSelect;
        private TableLayoutPanel TabelaTotais;
        private Label label10;
        private TextBox TxtQtd;
        private Label label11;
        private TextBox TxtTotal;
        private Label label12;
        private TextBox TxtPendente;
        private Label label13;
        private TextBox TxtVencido;
        private Label label14;
        private TextBox TxtPago;
        /// <summary>
        /// Per-row progress icon: blank after a search, a timer while a consultation or send runs,
        /// then done or warning.
        /// </summary>
        private DataGridViewImageColumn StatusEnvio;
        private DataGridViewTextBoxColumn Data;
        private DataGridViewTextBoxColumn Cliente;
        private DataGridViewTextBoxColumn SeuNumero;
        private DataGridViewTextBoxColumn NomeBanco;
        private DataGridViewTextBoxColumn Venc;
        private DataGridViewTextBoxColumn Valor;
        private DataGridViewTextBoxColumn Status;
        /// <summary>
        /// The hidden columns from here down carry the keys and paths the menu actions read back
        /// through Texto and StatusDe.
        /// </summary>
        private DataGridViewTextBoxColumn Id;
        private DataGridViewTextBoxColumn NumBoleto;
        private DataGridViewTextBoxColumn CaminhoTitulo;
        /// <summary>
        /// Holds the numeric status that AtualizarCards, Acoes and DefinirSituacao use. The visible
        /// Status column holds only display text.
        /// </summary>
        private DataGridViewTextBoxColumn CodStatus;
        private DataGridViewTextBoxColumn IdVenda;
        private DataGridViewTextBoxColumn IdEmissor;

        protected override void Dispose(bool disposing)
        {
            // components owns the context menu, so disposing it also releases the menu.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer checks EM ABERTO, PENDENTES and VENCIDOS, so the first search lists open
        /// overdue boletos plus unregistered ones. Date and N2 formats are display-only; the cells
        /// keep DateTime and decimal values for the totals and export.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DataGridViewCellStyle estiloData = new DataGridViewCellStyle();
            DataGridViewCellStyle estiloNumero = new DataGridViewCellStyle();
            DataGridViewCellStyle estiloVenc = new DataGridViewCellStyle();
            DataGridViewCellStyle estiloValor = new DataGridViewCellStyle();
            DataGridViewCellStyle estiloStatus = new DataGridViewCellStyle();
            groupBox1 = new GroupBox();
            label6 = new Label();
            CbPeriodo = new ComboBox();
            label1 = new Label();
            DataInicio = new DateTimePicker();
            label2 = new Label();
            DataFinal = new DateTimePicker();
            LbCliente = new Label();
            TxtCliente = new TextBox();
            label8 = new Label();
            TxtNumero = new TextBox();
            label4 = new Label();
            CbRede = new ComboBox();
            label3 = new Label();
            PanelPagamento = new Panel();
            RbTodosStatusPag = new RadioButton();
            RbPendentePag = new RadioButton();
            RbPagoPag = new RadioButton();
            label5 = new Label();
            PanelVencimento = new Panel();
            RbTodosVenc = new RadioButton();
            RbVencidos = new RadioButton();
            RbA_Vencer = new RadioButton();
            label9 = new Label();
            PanelSituacao = new Panel();
            RbEmAberto = new RadioButton();
            RbBaixados = new RadioButton();
            RbCancelados = new RadioButton();
            BtPesquisar = new Button();
            NovoBoletoToolStripMenuItem = new ToolStripMenuItem();
            Separador1 = new ToolStripSeparator();
            RegistrarBoletoToolStripMenuItem = new ToolStripMenuItem();
            EditarInforToolStripMenuItem = new ToolStripMenuItem();
            ConsultarToolStripMenuItem = new ToolStripMenuItem();
            ImprimirToolStripMenuItem = new ToolStripMenuItem();
            EnviarWhatsAppClienteToolStripMenuItem = new ToolStripMenuItem();
            EnviarWhatsAppMimToolStripMenuItem = new ToolStripMenuItem();
            EnviarViaWatsAppToolStripMenuItem = new ToolStripMenuItem();
            EnviarEmailClienteToolStripMenuItem1 = new ToolStripMenuItem();
            EnviarEmailMimToolStripMenuItem1 = new ToolStripMenuItem();
            EnviarEmailClienteToolStripMenuItem = new ToolStripMenuItem();
            BaixarBoletoToolStripMenuItem = new ToolStripMenuItem();
            CancelarBoletoToolStripMenuItem = new ToolStripMenuItem();
            Separador2 = new ToolStripSeparator();
            ExportarExcelToolStripMenuItem = new ToolStripMenuItem();
            ExportarPdfToolStripMenuItem = new ToolStripMenuItem();
            contextMenuStrip1 = new ContextMenuStrip(components);
            dataGridView1 = new DataGridView();
            FlowLegenda = new FlowLayoutPanel();
            LbSelect = new Label();
            TabelaTotais = new TableLayoutPanel();
            label10 = new Label();
            TxtQtd = new TextBox();
            label11 = new Label();
            TxtTotal = new TextBox();
            label12 = new Label();
            TxtPendente = new TextBox();
            label13 = new Label();
            TxtVencido = new TextBox();
            label14 = new Label();
            TxtPago = new TextBox();
            StatusEnvio = new DataGridViewImageColumn();
            Data = new DataGridViewTextBoxColumn();
            this.Cliente = new DataGridViewTextBoxColumn();
            SeuNumero = new DataGridViewTextBoxColumn();
            NomeBanco = new DataGridViewTextBoxColumn();
            Venc = new DataGridViewTextBoxColumn();
            Valor = new DataGridViewTextBoxColumn();
            Status = new DataGridViewTextBoxColumn();
            Id = new DataGridViewTextBoxColumn();
            NumBoleto = new DataGridViewTextBoxColumn();
            CaminhoTitulo = new DataGridViewTextBoxColumn();
            CodStatus = new DataGridViewTextBoxColumn();
            IdVenda = new DataGridViewTextBoxColumn();
            IdEmissor = new DataGridViewTextBoxColumn();
            groupBox1.SuspendLayout();
            PanelPagamento.SuspendLayout();
            PanelVencimento.SuspendLayout();
            PanelSituacao.SuspendLayout();
            contextMenuStrip1.SuspendLayout();
            ((ISupportInitialize)dataGridView1).BeginInit();
            TabelaTotais.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(label6);
            groupBox1.Controls.Add(CbPeriodo);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(DataInicio);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(DataFinal);
            groupBox1.Controls.Add(LbCliente);
            groupBox1.Controls.Add(TxtCliente);
            groupBox1.Controls.Add(label8);
            groupBox1.Controls.Add(TxtNumero);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(CbRede);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(PanelPagamento);
            groupBox1.Controls.Add(label5);
            groupBox1.Controls.Add(PanelVencimento);
            groupBox1.ForeColor = Color.White;
            groupBox1.Location = new Point(9, 4);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(1102, 152);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Filtros";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new Font("Segoe UI", 9F);
            label6.ForeColor = Color.Silver;
            label6.Location = new Point(14, 22);
            label6.Name = "label6";
            label6.Size = new Size(71, 20);
            label6.TabIndex = 0;
            label6.Text = "EMISSÃO";
            // 
            // CbPeriodo
            // 
            CbPeriodo.DropDownStyle = ComboBoxStyle.DropDownList;
            CbPeriodo.Font = new Font("Segoe UI", 12F);
            CbPeriodo.FormattingEnabled = true;
            CbPeriodo.Location = new Point(14, 45);
            CbPeriodo.Name = "CbPeriodo";
            CbPeriodo.Size = new Size(190, 36);
            CbPeriodo.TabIndex = 0;
            CbPeriodo.SelectedIndexChanged += CbPeriodo_SelectedIndexChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(216, 22);
            label1.Name = "label1";
            label1.Size = new Size(52, 20);
            label1.TabIndex = 1;
            label1.Text = "INÍCIO";
            // 
            // DataInicio
            // 
            DataInicio.Font = new Font("Segoe UI", 12F);
            DataInicio.Format = DateTimePickerFormat.Short;
            DataInicio.Location = new Point(216, 45);
            DataInicio.Name = "DataInicio";
            DataInicio.Size = new Size(130, 34);
            DataInicio.TabIndex = 1;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9F);
            label2.ForeColor = Color.Silver;
            label2.Location = new Point(358, 22);
            label2.Name = "label2";
            label2.Size = new Size(48, 20);
            label2.TabIndex = 2;
            label2.Text = "FINAL";
            // 
            // DataFinal
            // 
            DataFinal.Font = new Font("Segoe UI", 12F);
            DataFinal.Format = DateTimePickerFormat.Short;
            DataFinal.Location = new Point(358, 45);
            DataFinal.Name = "DataFinal";
            DataFinal.Size = new Size(130, 34);
            DataFinal.TabIndex = 2;
            // 
            // LbCliente
            // 
            LbCliente.AutoSize = true;
            LbCliente.Font = new Font("Segoe UI", 9F);
            LbCliente.ForeColor = Color.Silver;
            LbCliente.Location = new Point(500, 22);
            LbCliente.Name = "LbCliente";
            LbCliente.Size = new Size(101, 20);
            LbCliente.TabIndex = 3;
            LbCliente.Text = "CLIENTE   [F2]";
            // 
            // TxtCliente
            // 
            TxtCliente.BorderStyle = BorderStyle.FixedSingle;
            TxtCliente.CharacterCasing = CharacterCasing.Upper;
            TxtCliente.Font = new Font("Segoe UI", 12F);
            TxtCliente.Location = new Point(500, 45);
            TxtCliente.Name = "TxtCliente";
            TxtCliente.PlaceholderText = "TODOS - DIGITE PARA BUSCAR";
            TxtCliente.Size = new Size(300, 34);
            TxtCliente.TabIndex = 3;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Font = new Font("Segoe UI", 9F);
            label8.ForeColor = Color.Silver;
            label8.Location = new Point(812, 22);
            label8.Name = "label8";
            label8.Size = new Size(115, 20);
            label8.TabIndex = 4;
            label8.Text = "Nº NF / BOLETO";
            // 
            // TxtNumero
            // 
            TxtNumero.BorderStyle = BorderStyle.FixedSingle;
            TxtNumero.Font = new Font("Segoe UI", 12F);
            TxtNumero.Location = new Point(812, 45);
            TxtNumero.Name = "TxtNumero";
            TxtNumero.PlaceholderText = "NÚMERO";
            TxtNumero.Size = new Size(140, 34);
            TxtNumero.TabIndex = 4;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Segoe UI", 9F);
            label4.ForeColor = Color.Silver;
            label4.Location = new Point(14, 84);
            label4.Name = "label4";
            label4.Size = new Size(45, 20);
            label4.TabIndex = 5;
            label4.Text = "REDE";
            // 
            // CbRede
            // 
            CbRede.DropDownStyle = ComboBoxStyle.DropDownList;
            CbRede.Font = new Font("Segoe UI", 12F);
            CbRede.FormattingEnabled = true;
            CbRede.Location = new Point(14, 110);
            CbRede.Name = "CbRede";
            CbRede.Size = new Size(272, 36);
            CbRede.TabIndex = 5;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9F);
            label3.ForeColor = Color.Silver;
            label3.Location = new Point(300, 87);
            label3.Name = "label3";
            label3.Size = new Size(96, 20);
            label3.TabIndex = 6;
            label3.Text = "PAGAMENTO";
            // 
            // PanelPagamento
            // 
            PanelPagamento.Controls.Add(RbTodosStatusPag);
            PanelPagamento.Controls.Add(RbPendentePag);
            PanelPagamento.Controls.Add(RbPagoPag);
            PanelPagamento.Location = new Point(298, 106);
            PanelPagamento.Name = "PanelPagamento";
            PanelPagamento.Size = new Size(270, 42);
            PanelPagamento.TabIndex = 6;
            // 
            // RbTodosStatusPag
            // 
            RbTodosStatusPag.Appearance = Appearance.Button;
            RbTodosStatusPag.BackColor = Color.FromArgb(45, 45, 48);
            RbTodosStatusPag.FlatAppearance.BorderSize = 0;
            RbTodosStatusPag.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbTodosStatusPag.FlatStyle = FlatStyle.Flat;
            RbTodosStatusPag.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbTodosStatusPag.ForeColor = Color.White;
            RbTodosStatusPag.Location = new Point(2, 4);
            RbTodosStatusPag.Name = "RbTodosStatusPag";
            RbTodosStatusPag.Size = new Size(74, 34);
            RbTodosStatusPag.TabIndex = 0;
            RbTodosStatusPag.Text = "TODOS";
            RbTodosStatusPag.TextAlign = ContentAlignment.MiddleCenter;
            RbTodosStatusPag.UseVisualStyleBackColor = false;
            // 
            // RbPendentePag
            // 
            RbPendentePag.Appearance = Appearance.Button;
            RbPendentePag.BackColor = Color.FromArgb(45, 45, 48);
            RbPendentePag.Checked = true;
            RbPendentePag.FlatAppearance.BorderSize = 0;
            RbPendentePag.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbPendentePag.FlatStyle = FlatStyle.Flat;
            RbPendentePag.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbPendentePag.ForeColor = Color.White;
            RbPendentePag.Location = new Point(78, 4);
            RbPendentePag.Name = "RbPendentePag";
            RbPendentePag.Size = new Size(112, 34);
            RbPendentePag.TabIndex = 1;
            RbPendentePag.TabStop = true;
            RbPendentePag.Text = "PENDENTES";
            RbPendentePag.TextAlign = ContentAlignment.MiddleCenter;
            RbPendentePag.UseVisualStyleBackColor = false;
            // 
            // RbPagoPag
            // 
            RbPagoPag.Appearance = Appearance.Button;
            RbPagoPag.BackColor = Color.FromArgb(45, 45, 48);
            RbPagoPag.FlatAppearance.BorderSize = 0;
            RbPagoPag.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbPagoPag.FlatStyle = FlatStyle.Flat;
            RbPagoPag.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbPagoPag.ForeColor = Color.White;
            RbPagoPag.Location = new Point(194, 4);
            RbPagoPag.Name = "RbPagoPag";
            RbPagoPag.Size = new Size(74, 34);
            RbPagoPag.TabIndex = 2;
            RbPagoPag.Text = "PAGOS";
            RbPagoPag.TextAlign = ContentAlignment.MiddleCenter;
            RbPagoPag.UseVisualStyleBackColor = false;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Segoe UI", 9F);
            label5.ForeColor = Color.Silver;
            label5.Location = new Point(576, 87);
            label5.Name = "label5";
            label5.Size = new Size(100, 20);
            label5.TabIndex = 7;
            label5.Text = "VENCIMENTO";
            // 
            // PanelVencimento
            // 
            PanelVencimento.Controls.Add(RbTodosVenc);
            PanelVencimento.Controls.Add(RbVencidos);
            PanelVencimento.Controls.Add(RbA_Vencer);
            PanelVencimento.Location = new Point(574, 106);
            PanelVencimento.Name = "PanelVencimento";
            PanelVencimento.Size = new Size(290, 42);
            PanelVencimento.TabIndex = 7;
            // 
            // RbTodosVenc
            // 
            RbTodosVenc.Appearance = Appearance.Button;
            RbTodosVenc.BackColor = Color.FromArgb(45, 45, 48);
            RbTodosVenc.FlatAppearance.BorderSize = 0;
            RbTodosVenc.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbTodosVenc.FlatStyle = FlatStyle.Flat;
            RbTodosVenc.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbTodosVenc.ForeColor = Color.White;
            RbTodosVenc.Location = new Point(2, 4);
            RbTodosVenc.Name = "RbTodosVenc";
            RbTodosVenc.Size = new Size(74, 34);
            RbTodosVenc.TabIndex = 0;
            RbTodosVenc.Text = "TODOS";
            RbTodosVenc.TextAlign = ContentAlignment.MiddleCenter;
            RbTodosVenc.UseVisualStyleBackColor = false;
            // 
            // RbVencidos
            // 
            RbVencidos.Appearance = Appearance.Button;
            RbVencidos.BackColor = Color.FromArgb(45, 45, 48);
            RbVencidos.Checked = true;
            RbVencidos.FlatAppearance.BorderSize = 0;
            RbVencidos.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbVencidos.FlatStyle = FlatStyle.Flat;
            RbVencidos.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbVencidos.ForeColor = Color.White;
            RbVencidos.Location = new Point(78, 4);
            RbVencidos.Name = "RbVencidos";
            RbVencidos.Size = new Size(100, 34);
            RbVencidos.TabIndex = 1;
            RbVencidos.TabStop = true;
            RbVencidos.Text = "VENCIDOS";
            RbVencidos.TextAlign = ContentAlignment.MiddleCenter;
            RbVencidos.UseVisualStyleBackColor = false;
            // 
            // RbA_Vencer
            // 
            RbA_Vencer.Appearance = Appearance.Button;
            RbA_Vencer.BackColor = Color.FromArgb(45, 45, 48);
            RbA_Vencer.FlatAppearance.BorderSize = 0;
            RbA_Vencer.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbA_Vencer.FlatStyle = FlatStyle.Flat;
            RbA_Vencer.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbA_Vencer.ForeColor = Color.White;
            RbA_Vencer.Location = new Point(180, 4);
            RbA_Vencer.Name = "RbA_Vencer";
            RbA_Vencer.Size = new Size(104, 34);
            RbA_Vencer.TabIndex = 2;
            RbA_Vencer.Text = "A VENCER";
            RbA_Vencer.TextAlign = ContentAlignment.MiddleCenter;
            RbA_Vencer.UseVisualStyleBackColor = false;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Font = new Font("Segoe UI", 9F);
            label9.ForeColor = Color.Silver;
            label9.Location = new Point(9, 176);
            label9.Name = "label9";
            label9.Size = new Size(79, 20);
            label9.TabIndex = 7;
            label9.Text = "SITUAÇÃO";
            // 
            // PanelSituacao
            // 
            PanelSituacao.Controls.Add(RbEmAberto);
            PanelSituacao.Controls.Add(RbBaixados);
            PanelSituacao.Controls.Add(RbCancelados);
            PanelSituacao.Location = new Point(96, 162);
            PanelSituacao.Name = "PanelSituacao";
            PanelSituacao.Size = new Size(380, 42);
            PanelSituacao.TabIndex = 1;
            // 
            // RbEmAberto
            // 
            RbEmAberto.Appearance = Appearance.Button;
            RbEmAberto.BackColor = Color.FromArgb(45, 45, 48);
            RbEmAberto.Checked = true;
            RbEmAberto.FlatAppearance.BorderSize = 0;
            RbEmAberto.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbEmAberto.FlatStyle = FlatStyle.Flat;
            RbEmAberto.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbEmAberto.ForeColor = Color.White;
            RbEmAberto.Location = new Point(2, 4);
            RbEmAberto.Name = "RbEmAberto";
            RbEmAberto.Size = new Size(120, 34);
            RbEmAberto.TabIndex = 0;
            RbEmAberto.TabStop = true;
            RbEmAberto.Text = "EM ABERTO";
            RbEmAberto.TextAlign = ContentAlignment.MiddleCenter;
            RbEmAberto.UseVisualStyleBackColor = false;
            // 
            // RbBaixados
            // 
            RbBaixados.Appearance = Appearance.Button;
            RbBaixados.BackColor = Color.FromArgb(45, 45, 48);
            RbBaixados.FlatAppearance.BorderSize = 0;
            RbBaixados.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbBaixados.FlatStyle = FlatStyle.Flat;
            RbBaixados.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbBaixados.ForeColor = Color.White;
            RbBaixados.Location = new Point(124, 4);
            RbBaixados.Name = "RbBaixados";
            RbBaixados.Size = new Size(120, 34);
            RbBaixados.TabIndex = 1;
            RbBaixados.Text = "BAIXADOS";
            RbBaixados.TextAlign = ContentAlignment.MiddleCenter;
            RbBaixados.UseVisualStyleBackColor = false;
            // 
            // RbCancelados
            // 
            RbCancelados.Appearance = Appearance.Button;
            RbCancelados.BackColor = Color.FromArgb(45, 45, 48);
            RbCancelados.FlatAppearance.BorderSize = 0;
            RbCancelados.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbCancelados.FlatStyle = FlatStyle.Flat;
            RbCancelados.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbCancelados.ForeColor = Color.White;
            RbCancelados.Location = new Point(246, 4);
            RbCancelados.Name = "RbCancelados";
            RbCancelados.Size = new Size(128, 34);
            RbCancelados.TabIndex = 2;
            RbCancelados.Text = "CANCELADOS";
            RbCancelados.TextAlign = ContentAlignment.MiddleCenter;
            RbCancelados.UseVisualStyleBackColor = false;
            // 
            // BtPesquisar
            // 
            BtPesquisar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            BtPesquisar.FlatStyle = FlatStyle.Flat;
            BtPesquisar.ForeColor = Color.White;
            BtPesquisar.Image = Properties.Resources.lupa;
            BtPesquisar.Location = new Point(914, 164);
            BtPesquisar.Name = "BtPesquisar";
            BtPesquisar.Size = new Size(197, 38);
            BtPesquisar.TabIndex = 2;
            BtPesquisar.Text = "PESQUISAR [F5]";
            BtPesquisar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtPesquisar.UseVisualStyleBackColor = false;
            BtPesquisar.Click += BtPesquisar_Click;
            // 
            // NovoBoletoToolStripMenuItem
            // 
            NovoBoletoToolStripMenuItem.Image = Properties.Resources.editar_25x25;
            NovoBoletoToolStripMenuItem.Name = "NovoBoletoToolStripMenuItem";
            NovoBoletoToolStripMenuItem.Size = new Size(277, 26);
            NovoBoletoToolStripMenuItem.Text = "NOVO BOLETO   (Ctrl+N)";
            NovoBoletoToolStripMenuItem.Click += BtAddBoleto_Click;
            // 
            // Separador1
            // 
            Separador1.Name = "Separador1";
            Separador1.Size = new Size(274, 6);
            // 
            // RegistrarBoletoToolStripMenuItem
            // 
            RegistrarBoletoToolStripMenuItem.Image = Properties.Resources.atualizar__2_;
            RegistrarBoletoToolStripMenuItem.Name = "RegistrarBoletoToolStripMenuItem";
            RegistrarBoletoToolStripMenuItem.Size = new Size(277, 26);
            RegistrarBoletoToolStripMenuItem.Text = "REGISTRAR NO BANCO";
            RegistrarBoletoToolStripMenuItem.Click += RegistrarBoletoToolStripMenuItem_Click;
            // 
            // EditarInforToolStripMenuItem
            // 
            EditarInforToolStripMenuItem.Image = Properties.Resources.editar;
            EditarInforToolStripMenuItem.Name = "EditarInforToolStripMenuItem";
            EditarInforToolStripMenuItem.Size = new Size(277, 26);
            EditarInforToolStripMenuItem.Text = "EDITAR INFORMAÇÕES";
            EditarInforToolStripMenuItem.Click += EditarInforToolStripMenuItem_Click;
            // 
            // ConsultarToolStripMenuItem
            // 
            ConsultarToolStripMenuItem.Image = Properties.Resources.lupa;
            ConsultarToolStripMenuItem.Name = "ConsultarToolStripMenuItem";
            ConsultarToolStripMenuItem.Size = new Size(277, 26);
            ConsultarToolStripMenuItem.Text = "CONSULTAR NO BANCO";
            ConsultarToolStripMenuItem.Click += ConsultarToolStripMenuItem_ClickAsync;
            // 
            // ImprimirToolStripMenuItem
            // 
            ImprimirToolStripMenuItem.Image = Properties.Resources.impressora_30x30;
            ImprimirToolStripMenuItem.Name = "ImprimirToolStripMenuItem";
            ImprimirToolStripMenuItem.Size = new Size(277, 26);
            ImprimirToolStripMenuItem.Text = "IMPRIMIR / VER PDF";
            ImprimirToolStripMenuItem.Click += ImprimirToolStripMenuItem_Click;
            // 
            // EnviarWhatsAppClienteToolStripMenuItem
            // 
            EnviarWhatsAppClienteToolStripMenuItem.Image = Properties.Resources.cadastro_clientes;
            EnviarWhatsAppClienteToolStripMenuItem.Name = "EnviarWhatsAppClienteToolStripMenuItem";
            EnviarWhatsAppClienteToolStripMenuItem.Size = new Size(179, 26);
            EnviarWhatsAppClienteToolStripMenuItem.Text = "PRO CLIENTE";
            EnviarWhatsAppClienteToolStripMenuItem.Click += EnviarViaWatsAppToolStripMenuItem_Click;
            // 
            // EnviarWhatsAppMimToolStripMenuItem
            // 
            EnviarWhatsAppMimToolStripMenuItem.Image = Properties.Resources.Retornar48x48;
            EnviarWhatsAppMimToolStripMenuItem.Name = "EnviarWhatsAppMimToolStripMenuItem";
            EnviarWhatsAppMimToolStripMenuItem.Size = new Size(179, 26);
            EnviarWhatsAppMimToolStripMenuItem.Text = "PRA MIM";
            EnviarWhatsAppMimToolStripMenuItem.Click += EnviarViaWatsAppToolStripMenuItem_Click;
            // 
            // EnviarViaWatsAppToolStripMenuItem
            // 
            EnviarViaWatsAppToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { EnviarWhatsAppClienteToolStripMenuItem, EnviarWhatsAppMimToolStripMenuItem });
            EnviarViaWatsAppToolStripMenuItem.Image = Properties.Resources.whatsapp;
            EnviarViaWatsAppToolStripMenuItem.Name = "EnviarViaWatsAppToolStripMenuItem";
            EnviarViaWatsAppToolStripMenuItem.Size = new Size(277, 26);
            EnviarViaWatsAppToolStripMenuItem.Text = "ENVIAR POR WHATSAPP";
            // 
            // EnviarEmailClienteToolStripMenuItem1
            // 
            EnviarEmailClienteToolStripMenuItem1.Image = Properties.Resources.cadastro_clientes;
            EnviarEmailClienteToolStripMenuItem1.Name = "EnviarEmailClienteToolStripMenuItem1";
            EnviarEmailClienteToolStripMenuItem1.Size = new Size(179, 26);
            EnviarEmailClienteToolStripMenuItem1.Text = "PRO CLIENTE";
            EnviarEmailClienteToolStripMenuItem1.Click += EnviarEmailClienteToolStripMenuItem_Click;
            // 
            // EnviarEmailMimToolStripMenuItem1
            // 
            EnviarEmailMimToolStripMenuItem1.Image = Properties.Resources.Retornar48x48;
            EnviarEmailMimToolStripMenuItem1.Name = "EnviarEmailMimToolStripMenuItem1";
            EnviarEmailMimToolStripMenuItem1.Size = new Size(179, 26);
            EnviarEmailMimToolStripMenuItem1.Text = "PRA MIM";
            EnviarEmailMimToolStripMenuItem1.Click += EnviarMeuEmailToolStripMenuItem_Click;
            // 
            // EnviarEmailClienteToolStripMenuItem
            // 
            EnviarEmailClienteToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { EnviarEmailClienteToolStripMenuItem1, EnviarEmailMimToolStripMenuItem1 });
            EnviarEmailClienteToolStripMenuItem.Image = Properties.Resources.Mail40x40;
            EnviarEmailClienteToolStripMenuItem.Name = "EnviarEmailClienteToolStripMenuItem";
            EnviarEmailClienteToolStripMenuItem.Size = new Size(277, 26);
            EnviarEmailClienteToolStripMenuItem.Text = "ENVIAR EMAIL";
            // 
            // BaixarBoletoToolStripMenuItem
            // 
            BaixarBoletoToolStripMenuItem.Image = Properties.Resources.DoneGreen24x24;
            BaixarBoletoToolStripMenuItem.Name = "BaixarBoletoToolStripMenuItem";
            BaixarBoletoToolStripMenuItem.Size = new Size(277, 26);
            BaixarBoletoToolStripMenuItem.Text = "DAR BAIXA NO BOLETO";
            BaixarBoletoToolStripMenuItem.Click += BaixarBoletoToolStripMenuItem_Click;
            // 
            // CancelarBoletoToolStripMenuItem
            // 
            CancelarBoletoToolStripMenuItem.Image = Properties.Resources.Close_32;
            CancelarBoletoToolStripMenuItem.Name = "CancelarBoletoToolStripMenuItem";
            CancelarBoletoToolStripMenuItem.Size = new Size(277, 26);
            CancelarBoletoToolStripMenuItem.Text = "CANCELAR BOLETO";
            CancelarBoletoToolStripMenuItem.Click += CancelarBoletoToolStripMenuItem_Click;
            // 
            // Separador2
            // 
            Separador2.Name = "Separador2";
            Separador2.Size = new Size(274, 6);
            // 
            // ExportarExcelToolStripMenuItem
            // 
            ExportarExcelToolStripMenuItem.Image = Properties.Resources.exel_30x30;
            ExportarExcelToolStripMenuItem.Name = "ExportarExcelToolStripMenuItem";
            ExportarExcelToolStripMenuItem.Size = new Size(277, 26);
            ExportarExcelToolStripMenuItem.Text = "EXPORTAR LISTA PARA EXCEL";
            ExportarExcelToolStripMenuItem.Click += BtExportarExel_Click;
            // 
            // ExportarPdfToolStripMenuItem
            // 
            ExportarPdfToolStripMenuItem.Image = Properties.Resources.Pdf;
            ExportarPdfToolStripMenuItem.Name = "ExportarPdfToolStripMenuItem";
            ExportarPdfToolStripMenuItem.Size = new Size(277, 26);
            ExportarPdfToolStripMenuItem.Text = "EXPORTAR LISTA PARA PDF";
            ExportarPdfToolStripMenuItem.Click += BtExportarPdf_Click;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.ImageScalingSize = new Size(20, 20);
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { NovoBoletoToolStripMenuItem, Separador1, RegistrarBoletoToolStripMenuItem, EditarInforToolStripMenuItem, ConsultarToolStripMenuItem, ImprimirToolStripMenuItem, EnviarViaWatsAppToolStripMenuItem, EnviarEmailClienteToolStripMenuItem, BaixarBoletoToolStripMenuItem, CancelarBoletoToolStripMenuItem, Separador2, ExportarExcelToolStripMenuItem, ExportarPdfToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(278, 302);
            contextMenuStrip1.Opening += ContextMenuStrip1_Opening;
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { StatusEnvio, Data, this.Cliente, SeuNumero, NomeBanco, Venc, Valor, Status, Id, NumBoleto, CaminhoTitulo, CodStatus, IdVenda, IdEmissor });
            dataGridView1.ContextMenuStrip = contextMenuStrip1;
            dataGridView1.Location = new Point(9, 210);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidth = 45;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new Size(1102, 364);
            dataGridView1.TabIndex = 3;
            dataGridView1.CellDoubleClick += DataGridView1_CellDoubleClick;
            dataGridView1.CellMouseDown += DataGridView1_CellMouseDown;
            dataGridView1.SelectionChanged += DataGridView1_SelectionChanged;
            // 
            // FlowLegenda
            // 
            FlowLegenda.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            FlowLegenda.Location = new Point(9, 578);
            FlowLegenda.Name = "FlowLegenda";
            FlowLegenda.Size = new Size(760, 26);
            FlowLegenda.TabIndex = 4;
            FlowLegenda.WrapContents = false;
            // 
            // LbSelect
            // 
            LbSelect.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            LbSelect.Font = new Font("Segoe UI", 10.5F);
            LbSelect.Location = new Point(771, 578);
            LbSelect.Name = "LbSelect";
            LbSelect.Size = new Size(340, 26);
            LbSelect.TabIndex = 6;
            LbSelect.Text = "0 BOLETOS";
            LbSelect.TextAlign = ContentAlignment.MiddleRight;
            // 
            // TabelaTotais
            // 
            TabelaTotais.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            TabelaTotais.ColumnCount = 5;
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            TabelaTotais.Controls.Add(label10, 0, 0);
            TabelaTotais.Controls.Add(TxtQtd, 0, 1);
            TabelaTotais.Controls.Add(label11, 1, 0);
            TabelaTotais.Controls.Add(TxtTotal, 1, 1);
            TabelaTotais.Controls.Add(label12, 2, 0);
            TabelaTotais.Controls.Add(TxtPendente, 2, 1);
            TabelaTotais.Controls.Add(label13, 3, 0);
            TabelaTotais.Controls.Add(TxtVencido, 3, 1);
            TabelaTotais.Controls.Add(label14, 4, 0);
            TabelaTotais.Controls.Add(TxtPago, 4, 1);
            TabelaTotais.Location = new Point(9, 606);
            TabelaTotais.Name = "TabelaTotais";
            TabelaTotais.RowCount = 2;
            TabelaTotais.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            TabelaTotais.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            TabelaTotais.Size = new Size(1102, 62);
            TabelaTotais.TabIndex = 5;
            // 
            // label10
            // 
            label10.Dock = DockStyle.Fill;
            label10.Font = new Font("Segoe UI", 9F);
            label10.ForeColor = Color.Silver;
            label10.Location = new Point(3, 0);
            label10.Name = "label10";
            label10.Size = new Size(214, 22);
            label10.TabIndex = 0;
            label10.Text = "BOLETOS";
            label10.TextAlign = ContentAlignment.BottomLeft;
            // 
            // TxtQtd
            // 
            TxtQtd.BackColor = Color.FromArgb(32, 32, 32);
            TxtQtd.BorderStyle = BorderStyle.FixedSingle;
            TxtQtd.Dock = DockStyle.Fill;
            TxtQtd.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtQtd.ForeColor = Color.White;
            TxtQtd.Location = new Point(3, 25);
            TxtQtd.Name = "TxtQtd";
            TxtQtd.ReadOnly = true;
            TxtQtd.Size = new Size(214, 36);
            TxtQtd.TabIndex = 1;
            TxtQtd.TabStop = false;
            TxtQtd.Text = "0";
            TxtQtd.TextAlign = HorizontalAlignment.Center;
            // 
            // label11
            // 
            label11.Dock = DockStyle.Fill;
            label11.Font = new Font("Segoe UI", 9F);
            label11.ForeColor = Color.Silver;
            label11.Location = new Point(223, 0);
            label11.Name = "label11";
            label11.Size = new Size(214, 22);
            label11.TabIndex = 2;
            label11.Text = "VALOR TOTAL";
            label11.TextAlign = ContentAlignment.BottomLeft;
            // 
            // TxtTotal
            // 
            TxtTotal.BackColor = Color.FromArgb(32, 32, 32);
            TxtTotal.BorderStyle = BorderStyle.FixedSingle;
            TxtTotal.Dock = DockStyle.Fill;
            TxtTotal.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtTotal.ForeColor = Color.White;
            TxtTotal.Location = new Point(223, 25);
            TxtTotal.Name = "TxtTotal";
            TxtTotal.ReadOnly = true;
            TxtTotal.Size = new Size(214, 36);
            TxtTotal.TabIndex = 3;
            TxtTotal.TabStop = false;
            TxtTotal.Text = "0";
            TxtTotal.TextAlign = HorizontalAlignment.Center;
            // 
            // label12
            // 
            label12.Dock = DockStyle.Fill;
            label12.Font = new Font("Segoe UI", 9F);
            label12.ForeColor = Color.Silver;
            label12.Location = new Point(443, 0);
            label12.Name = "label12";
            label12.Size = new Size(214, 22);
            label12.TabIndex = 4;
            label12.Text = "A RECEBER";
            label12.TextAlign = ContentAlignment.BottomLeft;
            // 
            // TxtPendente
            // 
            TxtPendente.BackColor = Color.FromArgb(32, 32, 32);
            TxtPendente.BorderStyle = BorderStyle.FixedSingle;
            TxtPendente.Dock = DockStyle.Fill;
            TxtPendente.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtPendente.ForeColor = Color.FromArgb(255, 215, 90);
            TxtPendente.Location = new Point(443, 25);
            TxtPendente.Name = "TxtPendente";
            TxtPendente.ReadOnly = true;
            TxtPendente.Size = new Size(214, 36);
            TxtPendente.TabIndex = 5;
            TxtPendente.TabStop = false;
            TxtPendente.Text = "0";
            TxtPendente.TextAlign = HorizontalAlignment.Center;
            // 
            // label13
            // 
            label13.Dock = DockStyle.Fill;
            label13.Font = new Font("Segoe UI", 9F);
            label13.ForeColor = Color.Silver;
            label13.Location = new Point(663, 0);
            label13.Name = "label13";
            label13.Size = new Size(214, 22);
            label13.TabIndex = 6;
            label13.Text = "VENCIDO";
            label13.TextAlign = ContentAlignment.BottomLeft;
            // 
            // TxtVencido
            // 
            TxtVencido.BackColor = Color.FromArgb(32, 32, 32);
            TxtVencido.BorderStyle = BorderStyle.FixedSingle;
            TxtVencido.Dock = DockStyle.Fill;
            TxtVencido.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtVencido.ForeColor = Color.FromArgb(255, 110, 110);
            TxtVencido.Location = new Point(663, 25);
            TxtVencido.Name = "TxtVencido";
            TxtVencido.ReadOnly = true;
            TxtVencido.Size = new Size(214, 36);
            TxtVencido.TabIndex = 7;
            TxtVencido.TabStop = false;
            TxtVencido.Text = "0";
            TxtVencido.TextAlign = HorizontalAlignment.Center;
            // 
            // label14
            // 
            label14.Dock = DockStyle.Fill;
            label14.Font = new Font("Segoe UI", 9F);
            label14.ForeColor = Color.Silver;
            label14.Location = new Point(883, 0);
            label14.Name = "label14";
            label14.Size = new Size(216, 22);
            label14.TabIndex = 8;
            label14.Text = "PAGO / BAIXADO";
            label14.TextAlign = ContentAlignment.BottomLeft;
            // 
            // TxtPago
            // 
            TxtPago.BackColor = Color.FromArgb(32, 32, 32);
            TxtPago.BorderStyle = BorderStyle.FixedSingle;
            TxtPago.Dock = DockStyle.Fill;
            TxtPago.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtPago.ForeColor = Color.FromArgb(110, 220, 240);
            TxtPago.Location = new Point(883, 25);
            TxtPago.Name = "TxtPago";
            TxtPago.ReadOnly = true;
            TxtPago.Size = new Size(216, 36);
            TxtPago.TabIndex = 9;
            TxtPago.TabStop = false;
            TxtPago.Text = "0";
            TxtPago.TextAlign = HorizontalAlignment.Center;
            // 
            // StatusEnvio
            // 
            StatusEnvio.HeaderText = "";
            StatusEnvio.Image = Properties.Resources.ImageVazia24x24;
            StatusEnvio.MinimumWidth = 6;
            StatusEnvio.Name = "StatusEnvio";
            StatusEnvio.ReadOnly = true;
            StatusEnvio.Resizable = DataGridViewTriState.False;
            StatusEnvio.Width = 30;
            // 
            // Data
            // 
            estiloData.Alignment = DataGridViewContentAlignment.MiddleCenter;
            estiloData.Format = "dd/MM/yyyy";
            Data.DefaultCellStyle = estiloData;
            Data.HeaderText = "Emissão";
            Data.MinimumWidth = 6;
            Data.Name = "Data";
            Data.ReadOnly = true;
            Data.Width = 105;
            // 
            // Cliente
            // 
            this.Cliente.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Cliente.HeaderText = "Cliente";
            this.Cliente.MinimumWidth = 160;
            this.Cliente.Name = "Cliente";
            this.Cliente.ReadOnly = true;
            // 
            // SeuNumero
            // 
            estiloNumero.Alignment = DataGridViewContentAlignment.MiddleCenter;
            SeuNumero.DefaultCellStyle = estiloNumero;
            SeuNumero.HeaderText = "Nº";
            SeuNumero.MinimumWidth = 6;
            SeuNumero.Name = "SeuNumero";
            SeuNumero.ReadOnly = true;
            SeuNumero.Width = 110;
            // 
            // NomeBanco
            // 
            NomeBanco.HeaderText = "Banco";
            NomeBanco.MinimumWidth = 6;
            NomeBanco.Name = "NomeBanco";
            NomeBanco.ReadOnly = true;
            NomeBanco.Width = 130;
            // 
            // Venc
            // 
            estiloVenc.Alignment = DataGridViewContentAlignment.MiddleCenter;
            estiloVenc.Format = "dd/MM/yyyy";
            Venc.DefaultCellStyle = estiloVenc;
            Venc.HeaderText = "Vencimento";
            Venc.MinimumWidth = 6;
            Venc.Name = "Venc";
            Venc.ReadOnly = true;
            Venc.Width = 110;
            // 
            // Valor
            // 
            estiloValor.Alignment = DataGridViewContentAlignment.MiddleRight;
            estiloValor.Format = "N2";
            Valor.DefaultCellStyle = estiloValor;
            Valor.HeaderText = "Valor";
            Valor.MinimumWidth = 6;
            Valor.Name = "Valor";
            Valor.ReadOnly = true;
            Valor.Width = 110;
            // 
            // Status
            // 
            estiloStatus.Alignment = DataGridViewContentAlignment.MiddleCenter;
            Status.DefaultCellStyle = estiloStatus;
            Status.HeaderText = "Situação";
            Status.MinimumWidth = 6;
            Status.Name = "Status";
            Status.ReadOnly = true;
            Status.Width = 150;
            // 
            // Id
            // 
            Id.HeaderText = "Id";
            Id.MinimumWidth = 6;
            Id.Name = "Id";
            Id.ReadOnly = true;
            Id.SortMode = DataGridViewColumnSortMode.NotSortable;
            Id.Visible = false;
            Id.Width = 60;
            // 
            // NumBoleto
            // 
            NumBoleto.HeaderText = "NumBoleto";
            NumBoleto.MinimumWidth = 6;
            NumBoleto.Name = "NumBoleto";
            NumBoleto.ReadOnly = true;
            NumBoleto.Visible = false;
            NumBoleto.Width = 60;
            // 
            // CaminhoTitulo
            // 
            CaminhoTitulo.HeaderText = "CaminhoTitulo";
            CaminhoTitulo.MinimumWidth = 6;
            CaminhoTitulo.Name = "CaminhoTitulo";
            CaminhoTitulo.ReadOnly = true;
            CaminhoTitulo.SortMode = DataGridViewColumnSortMode.NotSortable;
            CaminhoTitulo.Visible = false;
            CaminhoTitulo.Width = 60;
            // 
            // CodStatus
            // 
            CodStatus.HeaderText = "CodStatus";
            CodStatus.MinimumWidth = 6;
            CodStatus.Name = "CodStatus";
            CodStatus.ReadOnly = true;
            CodStatus.SortMode = DataGridViewColumnSortMode.NotSortable;
            CodStatus.Visible = false;
            CodStatus.Width = 60;
            // 
            // IdVenda
            // 
            IdVenda.HeaderText = "IdVenda";
            IdVenda.MinimumWidth = 6;
            IdVenda.Name = "IdVenda";
            IdVenda.ReadOnly = true;
            IdVenda.SortMode = DataGridViewColumnSortMode.NotSortable;
            IdVenda.Visible = false;
            IdVenda.Width = 60;
            // 
            // IdEmissor
            // 
            IdEmissor.HeaderText = "IdEmissor";
            IdEmissor.MinimumWidth = 6;
            IdEmissor.Name = "IdEmissor";
            IdEmissor.ReadOnly = true;
            IdEmissor.SortMode = DataGridViewColumnSortMode.NotSortable;
            IdEmissor.Visible = false;
            IdEmissor.Width = 60;
            // 
            // RelatoriosBoletos
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(14, 14, 14);
            ClientSize = new Size(1120, 672);
            Controls.Add(TabelaTotais);
            Controls.Add(LbSelect);
            Controls.Add(FlowLegenda);
            Controls.Add(dataGridView1);
            Controls.Add(BtPesquisar);
            Controls.Add(PanelSituacao);
            Controls.Add(label9);
            Controls.Add(groupBox1);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MinimumSize = new Size(1000, 560);
            Name = "RelatoriosBoletos";
            StartPosition = FormStartPosition.CenterScreen;
            Load += RelatoriosBoletos_Load;
            KeyDown += RelatoriosBoletos_KeyDown;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            PanelPagamento.ResumeLayout(false);
            PanelVencimento.ResumeLayout(false);
            PanelSituacao.ResumeLayout(false);
            contextMenuStrip1.ResumeLayout(false);
            ((ISupportInitialize)dataGridView1).EndInit();
            TabelaTotais.ResumeLayout(false);
            TabelaTotais.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        /// <summary>Linha pronta para o grid, lida na thread da consulta.</summary>
        sealed class LinhaBoleto
        {
            /// <summary>
            /// Filled on the worker thread in Pesquisar and read only by PreencherGrid.
            /// </summary>
            public int Id, IdEmissor, Status, NumBoleto;
            public decimal Valor;
            public DateTime Venc, Data;
            /// <summary>
            /// The strings start empty, so a grid cell built from a field that was never set never
            /// receives null.
            /// </summary>
            public string IdVenda = "", Cliente = "", NomeBanco = "", SeuNumero = "", CaminhoTitulo = "";
        }
    }
}
