/*
 * Lists, for one chosen month, each supplier with non-cancelled purchase orders, with the order
 * count and the gross, discount, paid and remaining sums, plus five total cards for the whole
 * filter. Pesquisar builds the shared Filtro string from the month, year, payment option and
 * chosen supplier, then runs the grouped query and the totals query off the UI thread. VersaoCarga
 * drops results that arrive late. The buttons and menu items turn the selected rows into order
 * codes through PedidosDe, which reuses Filtro, and then open a print, PDF, photo or payment
 * dialog or run updates directly. AtualizarLinhas then queries again only the suppliers that were
 * touched.
 */
using System.Data;

namespace BrinoNor.AcertosMensais;

#region CalteNia acerto mensal | Datagridview Pedidos
/// <summary>Pedidos agrupados por fornecedor no mês</summary>

public class Pedidos : Form, ITelaResponsiva
{
    #region Campos privados
    /// <summary>
    /// Stays false until Pedidos_Load has wired everything, and is set false for a moment inside
    /// MudarMes. Pesquisar, the status radios and the empty-text handler all return early while it
    /// is false.
    /// </summary>
    bool Carregado;
    /// <summary>
    /// Pesquisar increments this counter each time it runs. Example: search 1 captures 1 and search
    /// 2 captures 2. When search 1 returns, 1 no longer equals 2, so its rows are dropped.
    /// </summary>
    int VersaoCarga;
    /// <summary>
    /// Created only in Pedidos_Load, and MontarFiltro reads its Id. Because of this, no search may
    /// run before load, and Carregado enforces that.
    /// </summary>
    ListaSugestoes SugForn;
    /// <summary>Filtro aplicado na busca, também reutilizado nas ações em massa.
    /// Ex.: " dataCompra >= ... and pago = false"
    /// </summary>
    string Filtro = "";
    /// <summary>Mês/ano exibido, usado no rodapé da etiqueta.</summary>
    string Periodo = "";

    /// <summary>
    /// Drawn in the small font at the foot of every label by PrintEtiquetas_PrintPage.
    /// </summary>
    const string EstiloAssinatura = "BrinoNor - (00)00000-0000";

    /// <summary>Aviso de carregamento exibido sobre a tabela.</summary>
    readonly Label LbCarregando;

    // Controles do designer
    private System.ComponentModel.IContainer? components = null;
    #region Campos do designer
    Panel PanelTopo;
    Label label1;
    ComboBox CbMes;
    Label label2;
    ComboBox CbAno;
    Button BtMesAnterior;
    Button BtMesProximo;
    Label label3;
    TextBox TxtForn;
    Label label4;
    RadioButton RbTodos;
    RadioButton RbPendentes;
    RadioButton RbPago;
    Button BtPesquisar;
    TableLayoutPanel TabelaTotais;
    Panel PanelBruto;
    Label LbTitBruto;
    Label LbBruto;
    Panel PanelDesconto;
    Label LbTitDesconto;
    Label LbDesconto;
    Panel PanelLiquido;
    Label LbTitLiquido;
    Label LbLiquido;
    Panel PanelPago;
    Label LbTitPago;
    Label LbPago;
    Panel PanelPendente;
    Label LbTitPendente;
    Label LbPendente;
    DataGridView dataGridView1;
    DataGridViewTextBoxColumn IdForn;
    DataGridViewTextBoxColumn Nome;
    DataGridViewTextBoxColumn Bairro;
    DataGridViewTextBoxColumn QtdPedidos;
    DataGridViewTextBoxColumn VlTotal;
    DataGridViewTextBoxColumn VlDesc;
    DataGridViewTextBoxColumn VlPago;
    DataGridViewTextBoxColumn VlRestante;
    Panel PanelAcoes;
    Button BtImprimir;
    Button BtPdf;
    Button BtFoto;
    Button BtMaisAcoes;
    Label LbSelect;
    Button BtMarcarPago;
    ContextMenuStrip contextMenuStrip1;
    ToolStripMenuItem iMPRIMIRToolStripMenuItem;
    ToolStripMenuItem GerarPdfToolStripMenuItem;
    ToolStripMenuItem GERARFOTOPEDIDOToolStripMenuItem;
    ToolStripSeparator separador1;
    ToolStripMenuItem MARCARPAGOToolStripMenuItem;
    ToolStripMenuItem MARCARPAGOEIMPRIMIRToolStripMenuItem;
    ToolStripMenuItem MARCARPAGOEIMPRIMIRTotalProdToolStripMenuItem;
    ToolStripMenuItem MARCARPAGOEIMPRIMIRETIQUETASToolStripMenuItem;
    ToolStripSeparator separador2;
    ToolStripMenuItem ESTORNARPAGAMENTOToolStripMenuItem;
    #endregion
    #endregion

    #region Métodos públicos
    /// <summary>Tela de acerto mensal: fornecedores que tiveram pedido no mês</summary>
    public Pedidos()
    {
        // Must run first, because everything below styles and hooks the designer controls it
        // creates.
        InitializeComponent();

        // Botões no estilo do sistema: Pesquisar em azul e Marcar pago em verde,
        // os demais no estilo padrão
        foreach (Button b in new[] { BtImprimir, BtPdf, BtFoto, BtMaisAcoes, BtMesAnterior, BtMesProximo })
            Tela.EstilizarBotao(b);
        Tela.EstilizarBotao(BtPesquisar, Tela.Azul);
        Tela.EstilizarBotao(BtMarcarPago, Tela.Verde);

        // Aviso mostrado no meio da tabela enquanto a consulta roda em segundo plano
        LbCarregando = new Label
        {
            AutoSize = false,
            Size = new Size(260, 50),
            Text = "CARREGANDO...",
            TextAlign = ContentAlignment.MiddleCenter,
            Font = new Font("Segoe UI", 12, FontStyle.Bold),
            BackColor = Color.FromArgb(45, 45, 48),
            ForeColor = Color.White,
            BorderStyle = BorderStyle.FixedSingle,
            Visible = false
        };
        // Added as a child of the grid so it draws over the rows. Its position is then relative to
        // the grid, which is what CentralizarCarregando computes.
        dataGridView1.Controls.Add(LbCarregando);
        // Ancora o aviso no meio mesmo se a tabela for redimensionada enquanto carrega
        dataGridView1.Resize += (_, _) => CentralizarCarregando();

        // Garante que a linha sob o mouse fique selecionada antes de abrir o menu de contexto
        dataGridView1.CellMouseDown += (s, e) =>
        {
            // Acts only on a right click over a data row. Header cells report RowIndex -1.
            if (e.Button != MouseButtons.Right || e.RowIndex < 0) return;
            var row = dataGridView1.Rows[e.RowIndex];
            // Right-clicking inside an existing multi-selection keeps that selection. Otherwise
            // the clicked row alone becomes selected, so the menu acts on the row under the mouse.
            if (!row.Selected)
            {
                dataGridView1.ClearSelection();
                row.Selected = true;
            }
        };

        // Enter abre os pedidos do fornecedor selecionado
        dataGridView1.KeyDown += (s, e) =>
        {
            if (e.KeyCode != Keys.Enter || dataGridView1.CurrentRow == null) return;
            // Suppressing the key stops the grid's own Enter handling, which would move the
            // current row down before the open runs.
            e.Handled = e.SuppressKeyPress = true;
            // Reuses the double-click handler, with column 0 and the current row's index.
            DataGridView1_CellDoubleClick(dataGridView1,
                new DataGridViewCellEventArgs(0, dataGridView1.CurrentRow.Index));
        };

        // Refaz o layout sempre que a tela é redimensionada
        Resize += (s, e) => AjustarLayout();
    }
    #endregion

    #region Eventos
    /// <summary>
    /// Order matters here. The combos are filled and selected before their SelectedIndexChanged
    /// handlers are attached, so the first selection does not search. Carregado is set last, and a
    /// single Pesquisar then loads the screen.
    /// </summary>
    void Pedidos_Load(object? sender, EventArgs e)
    {
        // Restaura e grava a largura das colunas do DataGridView
        Conf.ColunasDtgv.GetColuna(this, dataGridView1, "_AcertosMensaisPedCompras");
        // Saves each column width the user changes under this screen's key. Columns whose
        // inherited size mode is Fill are skipped.
        dataGridView1.ColumnWidthChanged += (s, ev) =>
        {
            if (ev.Column.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill) return;
            Conf.ColunasDtgv.SetColuna(this, ev.Column, "_AcertosMensaisPedCompras");
        };

        // Anos: dos seis anteriores até o próximo; a tela abre no mês anterior
        int anoAtual = DateTime.Today.Year;
        // Eight years, from six before the current year through the next one. If the current year
        // is Y, the list is Y-6 to Y+1.
        for (int ano = anoAtual - 6; ano <= anoAtual + 1; ano++)
            CbAno.Items.Add(ano.ToString());
        // In January, AddMonths(-1) gives December of the previous year, which is still in the
        // list.
        DateTime mesAnterior = DateTime.Today.AddMonths(-1);
        CbAno.SelectedItem = mesAnterior.Year.ToString();
        CbMes.SelectedIndex = mesAnterior.Month - 1;
        CbMes.SelectedIndexChanged += (s, ev) => Pesquisar();
        CbAno.SelectedIndexChanged += (s, ev) => Pesquisar();

        // Filtro de fornecedor com lista de sugestões
        SugForn = new ListaSugestoes(this, TxtForn, texto =>
        {
            // Doubles backslashes and single quotes before the text goes into the quoted SQL.
            // Example: D'AGUA becomes D''AGUA.
            string t = (texto ?? "").Replace("\\", "\\\\").Replace("'", "''");
            // Matches an exact supplier code or any name that contains the text, at most 15 rows,
            // ordered by name.
            return MySql.ReadMySql("select codigo, nome, bairro from fornecedores " +
                $"where codigo = '{t}' or nome like '%{t}%' order by nome limit 15", 1);
        }, 1, 220)
        {
            LarguraMinima = 520
        };
        // Choosing a suggestion or pressing Enter without the list open both search again. Either
        // way, MontarFiltro picks up SugForn.Id.
        SugForn.Selecionou += Pesquisar;
        SugForn.EnterSemLista += Pesquisar;
        // Clearing the field searches again for all suppliers, but only once the screen has
        // loaded.
        TxtForn.TextChanged += (s, ev) => { if (Carregado && TxtForn.Text.Length == 0) Pesquisar(); };

        AjustarLayout();
        Carregado = true;
        Pesquisar();
    }
    /// <summary>Converte um valor em pixels a 96 dpi para o dpi da tela</summary>
    int Px(int valor) => (int)Math.Round(valor * this.DeviceDpi / 96d);

    void AjustarLayout()
    {
        // Skips layout while the window is disposed or smaller than 300 px in either direction,
        // for example when minimized.
        if (IsDisposed || ClientSize.Width < 300 || ClientSize.Height < 300) return;
        SuspendLayout();
        try
        {
            int margem = Px(10);
            int largura = ClientSize.Width - margem * 2;

            PanelTopo.SetBounds(margem, margem, largura, Px(70));
            // Pesquisar sempre colado na borda direita do painel
            BtPesquisar.Left = PanelTopo.ClientSize.Width - BtPesquisar.Width - Px(10);

            // O excedente de largura vai para o campo de fornecedor (nunca passa de 560px), e os
            // filtros de pagamento são deslocados pelo mesmo excedente
            int folga = Math.Clamp(BtPesquisar.Left - Px(16) - Px(914), 0, Px(260));
            // Worked at 96 dpi: if BtPesquisar.Left is 1000, folga = clamp(1000-16-914, 0, 260) =
            // 70. The field becomes 370 wide and label4 moves to 730. The cap of 260 keeps the
            // width at 560 or less.
            TxtForn.Width = Px(300) + folga;
            // The base x values are the designer positions at 96 dpi. Each one is scaled by Px and
            // then shifted by folga.
            foreach ((Control c, int x) in new (Control, int)[] { (label4, 660), (RbTodos, 660), (RbPendentes, 736), (RbPago, 838) })
                c.Left = Px(x) + folga;

            TabelaTotais.SetBounds(margem, PanelTopo.Bottom + Px(8), largura, Px(62));

            // Painel de ações colado embaixo; a tabela ocupa o espaço entre os totais e ele
            int altPainel = Px(56);
            // Pins the action panel to the bottom margin. The grid below is sized to fill the
            // space above it.
            PanelAcoes.SetBounds(margem, ClientSize.Height - margem - altPainel, largura, altPainel);
            BtMarcarPago.Left = PanelAcoes.ClientSize.Width - BtMarcarPago.Width - Px(8);
            // The counter label stretches between MAIS AÇÕES and MARCAR PAGO and never becomes
            // narrower than 10 px.
            LbSelect.SetBounds(BtMaisAcoes.Right + Px(10), 0,
                Math.Max(10, BtMarcarPago.Left - BtMaisAcoes.Right - Px(24)), altPainel);

            int topGrid = TabelaTotais.Bottom + Px(8);
            // The grid keeps at least Px(60) of height even when the window is short.
            dataGridView1.SetBounds(margem, topGrid, largura,
                Math.Max(Px(60), PanelAcoes.Top - Px(8) - topGrid));
        }
        finally
        {
            // Sits in finally so layout resumes even if a bounds call throws.
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Centres with integer division. When the grid is smaller than the label, the coordinates go
    /// negative.
    /// </summary>
    void CentralizarCarregando() => LbCarregando.Location = new Point(
        (dataGridView1.Width - LbCarregando.Width) / 2, (dataGridView1.Height - LbCarregando.Height) / 2);

    void BtPesquisar_Click(object? sender, EventArgs e) => Pesquisar();

    /// <summary>Trocar o filtro de pagamento já refaz a lista</summary>
    void Status_CheckedChanged(object? sender, EventArgs e)
    {
        // CheckedChanged fires for both the button losing its check and the one gaining it. Only
        // the newly checked button searches, so each switch runs one search.
        if (sender is RadioButton rb && rb.Checked && Carregado) Pesquisar();
    }

    void BtMesAnterior_Click(object? sender, EventArgs e) => MudarMes(-1);
    void BtMesProximo_Click(object? sender, EventArgs e) => MudarMes(1);

    /// <summary>Avança/volta um mês dentro do período disponível na lista de anos</summary>
    void MudarMes(int direcao)
    {
        // Example: DECEMBER with +1 becomes JANUARY of the next year. If that year is not in
        // CbAno, for example past Y+1, nothing changes.
        if (CbAno.SelectedItem == null || CbMes.SelectedIndex < 0) return;
        var novo = new DateTime(Convert.ToInt32(CbAno.SelectedItem), CbMes.SelectedIndex + 1, 1).AddMonths(direcao);
        if (!CbAno.Items.Contains(novo.Year.ToString())) return;
        // Turns Carregado off while both combos change, so neither SelectedIndexChanged searches
        // with half-updated values. The single Pesquisar below then runs once.
        Carregado = false;
        CbAno.SelectedItem = novo.Year.ToString();
        CbMes.SelectedIndex = novo.Month - 1;
        Carregado = true;
        Pesquisar();
    }

    /// <summary>1º dia do mês escolhido nos combos</summary>
    DateTime InicioMes => new(Convert.ToInt32(CbAno.SelectedItem ?? DateTime.Today.Year.ToString()),
        Math.Max(0, CbMes.SelectedIndex) + 1, 1);

    /// <summary>Monta o filtro de pedidos (não cancelados) com o mês e o status escolhidos</summary>
    void MontarFiltro()
    {
        DateTime ini = InicioMes;
        // A half-open range from the first day of the month up to, but not including, the first
        // day of the next month. Example: month index 2 in year Y gives Y-03-01 up to Y-04-01.
        Filtro = $" dataCompra >= '{ini:yyyy-MM-dd}' and dataCompra < '{ini.AddMonths(1):yyyy-MM-dd}' and cancelado = false";
        if (RbPago.Checked) Filtro += " and pago = true";
        else if (RbPendentes.Checked) Filtro += " and pago = false";
        // Adds the supplier condition only when the suggestion list holds a chosen Id.
        if (SugForn.Id.Length > 0) Filtro += " and IdForn = " + SugForn.Id;
    }

    /// <summary>Busca a lista agrupada por fornecedor e os totais do mês/filtro escolhidos</summary>
    async void Pesquisar()
    {
        if (!Carregado) return;
        MontarFiltro();

        // Consulta fora da thread de UI; se outra pesquisa começar no meio, a versão ganha
        int versao = ++VersaoCarga;
        // Copies Filtro into a local so the background lambda uses this search's filter, even if
        // another search rebuilds Filtro meanwhile.
        string filtro = Filtro;

        LbCarregando.Visible = true;
        LbCarregando.BringToFront();
        CentralizarCarregando();

        (DataTable? tb, DataTable? totais) = await Task.Run(() =>
            (BuscarFornecedores(filtro, ""), BuscarTotais(filtro)));

        // Descartada se já rolou outra pesquisa ou nem existe mais janela para atualizar
        if (versao != VersaoCarga || IsDisposed) return;

        LbCarregando.Visible = false;
        // A null table means the query failed. The grid and the cards then keep their previous
        // contents.
        if (tb == null) return;

        dataGridView1.SuspendLayout();
        dataGridView1.Rows.Clear();
        foreach (DataRow r in tb.Rows)
        {
            int i = dataGridView1.Rows.Add();
            PreencherLinha(dataGridView1.Rows[i], r);
        }
        dataGridView1.ResumeLayout();
        // Cleared after filling, so AtualizarSelecao shows only the supplier count.
        dataGridView1.ClearSelection();

        MostrarTotais(totais);
        AtualizarSelecao();
    }
    /// <summary>Fornecedores do filtro agrupados; idsForn restringe só na atualização pontual</summary>
    static DataTable? BuscarFornecedores(string filtro, string idsForn)
    {
        // Groups non-cancelled orders by supplier, with coalesce turning empty sums into 0. When
        // idsForn is given, it is added as an IN list, for example "12,40".
        DataTable tb = MySql.ReadMySql("select fornecedores.codigo 'IdForn', nome, bairro, " +
            "count(*) 'QtdPedidos', coalesce(sum(vlNota),0) 'VlNota', coalesce(sum(vlPago),0) 'VlPago', " +
            "coalesce(sum(vlDesc),0) 'VlDesc' " +
            "from comprasPed join fornecedores on comprasPed.IdForn = fornecedores.codigo " +
            $"where {filtro}{(idsForn.Length > 0 ? " and IdForn in(" + idsForn + ")" : "")} " +
            "group by fornecedores.codigo order by nome", 1);
        // Returns null whenever MySql.Error is set after the read.
        return MySql.Error ? null : tb;
    }

    /// <summary>Totais (bruto, desconto, pago) do filtro inteiro, mesmo com a grid filtrada por fornecedor</summary>
    static DataTable? BuscarTotais(string filtro)
    {
        // Takes only the filter and never the idsForn list. After AtualizarLinhas, the cards
        // therefore still cover every order the filter matches.
        DataTable tb = MySql.ReadMySql("select coalesce(sum(VlNota),0) 'VlBruto', " +
            "coalesce(sum(VlDesc),0) 'VlDesc', coalesce(sum(VlPago),0) 'VlPago' from comprasPed " +
            $"where {filtro}", 1);
        // Returns null on error or when there are no rows, and MostrarTotais then shows zeros.
        return MySql.Error || tb.Rows.Count == 0 ? null : tb;
    }

    /// <summary>Preenche uma linha da grid: valores + "Restante" e a cor conforme a situação do pagamento</summary>
    static void PreencherLinha(DataGridViewRow linha, DataRow r)
    {
        decimal bruto = Tela.Dec(r["VlNota"]), pago = Tela.Dec(r["VlPago"]), desc = Tela.Dec(r["VlDesc"]);
        // Floored at zero. Example: 1000 gross, 50 discount and 900 paid gives 50. 1000 gross with
        // 1200 paid gives 0.
        decimal restante = Math.Max(0, bruto - desc - pago);

        linha.Cells["IdForn"].Value = r["IdForn"].ToString();
        linha.Cells["Nome"].Value = r["Nome"].ToString();
        linha.Cells["Bairro"].Value = r["Bairro"].ToString();
        linha.Cells["QtdPedidos"].Value = r["QtdPedidos"].ToString();
        linha.Cells["VlTotal"].Value = bruto;
        linha.Cells["VlDesc"].Value = desc;
        linha.Cells["VlPago"].Value = pago;
        linha.Cells["VlRestante"].Value = restante;
        // The paid flag needs a positive gross and a remainder of at most 0.005, which tolerates
        // rounding. A supplier whose gross is 0 is never shown as paid.
        linha.DefaultCellStyle.BackColor = Tela.CorSituacao(bruto > 0 && restante <= 0.005m, pago);
    }

    /// <summary>Exibe os 5 cartões de total ao iniciar, ao trocar filtro/mês ou após marcar/estornar</summary>
    void MostrarTotais(DataTable? tb)
    {
        // A null table leaves all three values at 0, so every card reads zero.
        decimal bruto = 0, desc = 0, pago = 0;
        if (tb != null)
        {
            bruto = Tela.Dec(tb.Rows[0]["VlBruto"]);
            desc = Tela.Dec(tb.Rows[0]["VlDesc"]);
            pago = Tela.Dec(tb.Rows[0]["VlPago"]);
        }
        LbBruto.Text = "R$ " + Tela.Moeda(bruto);
        LbDesconto.Text = "R$ " + Tela.Moeda(desc);
        // Net = gross - discount. Pending is floored at zero. Example: 1000, 100 and 600 give 900
        // net and 300 pending.
        LbLiquido.Text = "R$ " + Tela.Moeda(bruto - desc);
        LbPago.Text = "R$ " + Tela.Moeda(pago);
        LbPendente.Text = "R$ " + Tela.Moeda(Math.Max(0, bruto - desc - pago));
    }

    /// <summary>Refaz pedidos, totais e linhas dos fornecedores editados sem recarregar a tela</summary>
    async void AtualizarLinhas(List<DataGridViewRow> linhas)
    {
        // Does nothing when the list is empty. Blank IdForn cells are dropped from the id list.
        if (linhas.Count == 0) return;
        string ids = string.Join(",", linhas.Select(l => l.Cells["IdForn"].Value?.ToString()).Where(x => !string.IsNullOrEmpty(x)));
        // Uses the current Filtro. Under PENDENTES, a supplier that is now fully paid returns no
        // row and is removed below.
        string filtro = Filtro;
        (DataTable? tb, DataTable? totais) = await Task.Run(() =>
            (BuscarFornecedores(filtro, ids), BuscarTotais(filtro)));

        // Stops if the window closed during the query or if the query failed.
        if (IsDisposed || tb == null) return;

        foreach (DataGridViewRow linha in linhas)
        {
            if (linha.DataGridView == null) continue; // já removida de uma atualização anterior
            // Matches each grid row to the refreshed data by comparing IdForn as strings.
            DataRow? r = tb.AsEnumerable().FirstOrDefault(x => x["IdForn"].ToString() == linha.Cells["IdForn"].Value?.ToString());
            if (r == null)
                dataGridView1.Rows.Remove(linha); // filtro de pendente não bate mais
            else
                PreencherLinha(linha, r);
        }

        MostrarTotais(totais);
        AtualizarSelecao();
    }
    // Selecionar/desmarcar linhas atualiza a contagem

    void DataGridView1_SelectionChanged(object? sender, EventArgs e) => AtualizarSelecao();

    /// <summary>Linha de contagem embaixo da grid. Sem nada marcado, só a quantidade; com marcação,
    /// mostra também o total ainda a pagar das selecionadas</summary>
    void AtualizarSelecao()
    {
        // Counts every grid row, which here means every listed supplier.
        int licoes = dataGridView1.Rows.Count;
        int qtdSel = dataGridView1.SelectedRows.Count;
        string palavra = licoes == 1 ? "FORNECEDOR" : "FORNECEDORES";
        if (qtdSel == 0)
        {
            LbSelect.Text = $"{licoes} {palavra}";
            return;
        }
        // Adds up Restante over the selected rows. Example: two of ten selected, with 50 and 120
        // remaining, shows 2 of 10 selected and 170 still to pay.
        decimal restante = dataGridView1.SelectedRows.Cast<DataGridViewRow>().Sum(r => Tela.Dec(r.Cells["VlRestante"].Value));
        LbSelect.Text = $"{qtdSel} DE {licoes} SELECIONADO{(qtdSel == 1 ? "" : "S")}   •   FALTA PAGAR R$ {Tela.Moeda(restante)}";
    }

    /// <summary>Linhas selecionadas (na ordem visual) com um aviso se não tiver nenhuma</summary>
    List<DataGridViewRow> Selecionadas()
    {
        // SelectedRows follows the order of selection, so the rows are sorted by Index to match
        // the screen.
        List<DataGridViewRow> linhas = dataGridView1.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index).ToList();
        // Still returns the empty list. Callers stop because PedidosDe then returns "".
        if (linhas.Count == 0) Global.Aviso("Selecione um ou mais fornecedores na lista.");
        return linhas;
    }
    #endregion

    #region Métodos privados

    /// <summary>Lista de pedidos (codigo) dos fornecedores selecionados, separada por vírgula</summary>
    string PedidosDe(List<DataGridViewRow> linhas)
    {
        if (linhas.Count == 0) return "";
        string ids = string.Join(",", linhas.Select(l => l.Cells["IdForn"].Value?.ToString()).Where(x => !string.IsNullOrEmpty(x)));
        if (ids.Length == 0) return "";
        // Combines the suppliers with Filtro, so only orders from the shown month and status come
        // back. Under PENDENTES, for example, only unpaid orders are returned.
        DataTable tb = MySql.ReadMySql($"select codigo from comprasPed where IdForn in({ids}) and {Filtro} order by codigo", 1);
        // On a read error it returns "" without a warning, and callers simply stop.
        if (MySql.Error) return "";
        if (tb.Rows.Count == 0) { Global.Aviso("Nenhum pedido encontrado para os fornecedores selecionados."); return ""; }
        // Produces codes such as "101,102,150". Callers place them inside IN(...) or hand them to
        // the dialogs.
        return string.Join(",", tb.AsEnumerable().Select(r => r[0].ToString()));
    }

    /// <summary>Duplo clique ou Enter — abre os pedidos do fornecedor selecionado</summary>
    void DataGridView1_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
    {
        // Double-clicking the header gives RowIndex -1 and is ignored.
        if (e.RowIndex < 0) return;
        DataGridViewRow linha = dataGridView1.Rows[e.RowIndex];
        string pedidos = PedidosDe([linha]);
        if (pedidos.Length == 0) return;
        // The dialog receives this supplier's order codes and the month label. It is disposed when
        // the method ends.
        using var farm = new Produtos
        {
            ListPedidos = pedidos,
            CodForn = linha.Cells["IdForn"].Value?.ToString() ?? "",
            NomeForn = linha.Cells["Nome"].Value?.ToString() ?? "",
            Periodo = CbMes.Text + " / " + CbAno.Text
        };
        Sombra.ShowDialogComSombra(farm, this);
        // Refreshes only this row, and only when the dialog reports a change.
        if (farm.Modificou) AtualizarLinhas([linha]);
    }

    /// <summary>Botão "MAIS AÇÕES": o mesmo menu do botão direito, aberto acima dele</summary>
    void BtMaisAcoes_Click(object? sender, EventArgs e) =>
        contextMenuStrip1.Show(BtMaisAcoes, new Point(0, 0), ToolStripDropDownDirection.AboveRight);

    #region Menu de contexto (botão direito/reticências)
    /// <summary>Abre a janela de impressão só com os pedidos dos fornecedores selecionados</summary>
    void IMPRIMIRToolStripMenuItem_Click(object? sender, EventArgs e)
    {
        // Imprimir, PDF and Foto share one pattern: resolve the orders for the selection, stop on
        // "", otherwise open the dialog modally.
        string pedidos = PedidosDe(Selecionadas());
        if (pedidos.Length == 0) return;
        using Impressao.Imprimir imp = new() { ListPedidos = pedidos, Venda = false };
        imp.ShowDialog();
    }

    /// <summary>Igual a Imprimir, mas gerando o PDF em vez de imprimir</summary>
    void GerarPdfToolStripMenuItem_Click(object? sender, EventArgs e)
    {
        string pedidos = PedidosDe(Selecionadas());
        if (pedidos.Length == 0) return;
        using Impressao.PDF pdf = new() { ListPedidos = pedidos, Venda = false };
        pdf.ShowDialog();
    }

    /// <summary>Gera uma foto com os pedidos dos fornecedores selecionados</summary>
    void GERARFOTOPEDIDOToolStripMenuItem_Click(object? sender, EventArgs e)
    {
        string pedidos = PedidosDe(Selecionadas());
        if (pedidos.Length == 0) return;
        using Impressao.Fotos fot = new() { ListPedidos = pedidos, Venda = false };
        fot.ShowDialog();
    }

    /// <summary>Abre a tela de pagamento só com os pedidos dos fornecedores selecionados</summary>
    void MARCARPAGOToolStripMenuItem_Click(object? sender, EventArgs e)
    {
        List<DataGridViewRow> linhas = Selecionadas();
        string pedidos = PedidosDe(linhas);
        if (pedidos.Length == 0) return;
        using MarcarPago farm = new() { ListPedidos = pedidos, Venda = false };
        farm.ShowDialog();
        // If the payment dialog was cancelled, the rows are left as they are.
        if (farm.Cancelou) return;
        AtualizarLinhas(linhas);
    }

    /// <summary>Marca o total como pago após confirmação e imprime em segundo plano</summary>
    async void MarcarPagoEImprimir(Action<string> imprimir)
    {
        List<DataGridViewRow> linhas = Selecionadas();
        string pedidos = PedidosDe(linhas);
        if (pedidos.Length == 0) return;
        // Counts suppliers, not orders, for the confirmation text.
        int q = linhas.Count;

        if (MessageBox.Show($"Marcar como pago o valor total de {q} fornecedor{(q == 1 ? "" : "es")} e imprimir?",
            "CalteNia avisa...", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

        // The payment date is written as dd/MM/yyyy text into DataPag and DtPag.
        string d = DateTime.Today.ToString("dd/MM/yyyy");
        // Cabeçalho e itens marcados como pagos no banco
        if (!MySql.WriteMySql(
            $"update comprasPed set VlPago = VlNota, VlDesc = 0, pago = true, DataPag = '{d}' where codigo in({pedidos});" +
            $"update comprasItens set pg = true, DtPag = '{d}' where codigo in({pedidos});", 1)) return;

        // Not awaited, so the row refresh runs alongside printing.
        AtualizarLinhas(linhas);

        // Impressão em segundo plano
        LbCarregando.Text = "IMPRIMINDO...";
        LbCarregando.Visible = true;
        LbCarregando.BringToFront();
        CentralizarCarregando();
        try
        {
            // The printing delegate runs on a thread-pool thread. Its exceptions surface here,
            // after the payment has already been written.
            await Task.Run(() => imprimir(pedidos));
        }
        catch (Exception ex)
        {
            Global.Aviso("O pagamento foi marcado, mas não foi possível imprimir.\n\n" + ex.Message);
        }
        finally
        {
            LbCarregando.Visible = false;
            // Restores the text that Pesquisar expects to show.
            LbCarregando.Text = "CARREGANDO...";
        }
    }

    /// <summary>Produtos detalhados</summary>
    void MARCARPAGOEIMPRIMIRToolStripMenuItem_Click(object? sender, EventArgs e) =>
        MarcarPagoEImprimir(pedidos => new Impressao.Imprimir { ListPedidos = pedidos, ImpressaoRapida = true, Venda = false }.ImprimirProdDetalhados());

    void MARCARPAGOEIMPRIMIRTotalProdToolStripMenuItem_Click(object? sender, EventArgs e) =>
        MarcarPagoEImprimir(pedidos => new Impressao.Imprimir { ListPedidos = pedidos, ImpressaoRapida = true, Venda = false }.ImprimirTotalProd());

    /// <summary>Etiquetas, uma por fornecedor pago,
    /// com o mês e ano escolhidos na tela no rodapé</summary>
    void MARCARPAGOEIMPRIMIRETIQUETASToolStripMenuItem_Click(object? sender, EventArgs e)
    {
        // Set before the print starts because PrintEtiquetas_PrintPage reads Periodo for each
        // label. Example: "PERIODO: MARÇO DE Y".
        Periodo = "PERIODO: " + CbMes.Text + " DE " + CbAno.Text;
        MarcarPagoEImprimir(ImprimirEtiquetas);
    }

    /// <summary>Zera o pagamento/desconto do mês só dos fornecedores selecionados</summary>
    void ESTORNARPAGAMENTOToolStripMenuItem_Click(object? sender, EventArgs e)
    {
        List<DataGridViewRow> linhas = Selecionadas();
        if (linhas.Count == 0) return;
        int q = linhas.Count;

        if (MessageBox.Show($"Estornar o pagamento de {q} fornecedor{(q == 1 ? "" : "es")} neste mês?\n" +
            "O valor pago e o desconto voltam para zero.", "CalteNia avisa...", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            return;

        // Orders are resolved only after confirmation, using Filtro. Under PAGOS, only paid orders
        // of the month are reversed.
        string pedidos = PedidosDe(linhas);
        if (pedidos.Length == 0) return;

        if (!MySql.WriteMySql(
            $"update comprasPed set Pago = false, VlPago = 0, VlDesc = 0, DataPag = '' where codigo in({pedidos});" +
            $"update comprasItens set pg = false where codigo in({pedidos});", 1)) return;

        // Refreshes the touched rows once the updates succeed. If they fail, the method has
        // already returned above.
        AtualizarLinhas(linhas);
    }
    #endregion

    #region Impressão de etiquetas
    /// <summary>Etiqueta térmica: busca os totais por fornecedor dos pedidos e manda imprimir</summary>
    void ImprimirEtiquetas(string pedidos)
    {
        // Sums each supplier's orders from the given codes into one row. Rows are sorted by name
        // descending because PrintPage takes them from the end.
        TbItensImprimir = MySql.ReadMySql("select nome, bairro, sum(vlNota) 'VlNota', sum(vlPago) 'VlPago', " +
            "sum(vlDesc) 'VlDesc' from comprasPed join fornecedores on comprasPed.IdForn = fornecedores.codigo " +
            $"where comprasPed.codigo in({pedidos}) group by fornecedores.codigo order by nome desc", 1);
        // Prints nothing on a read error or when there are no rows.
        if (MySql.Error || TbItensImprimir.Rows.Count == 0) return;

        using var pd = new System.Drawing.Printing.PrintDocument();
        pd.PrintPage += PrintEtiquetas_PrintPage;

        var impr = Impressao.ConfigImpr.TpImpr_Ter_A4_A5.NomeImprEtiqueta;
        // Uses the configured label printer when one is named, otherwise the system default.
        if (impr != "") pd.PrinterSettings.PrinterName = impr;
        // Print raises PrintPage again for as long as HasMorePages is true.
        try { pd.Print(); }
        catch (Exception ex)
        {
            Global.Aviso("Não foi possível imprimir as etiquetas na impressora " +
                pd.PrinterSettings.PrinterName + "\n\n" + ex.Message);
        }
    }

    /// <summary>
    /// Filled by ImprimirEtiquetas and consumed one row per page by PrintEtiquetas_PrintPage.
    /// </summary>
    DataTable TbItensImprimir = new DataTable();

    /// <summary>Uma etiqueta por fornecedor</summary>
    void PrintEtiquetas_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
    {
        // Stops with no graphics or no rows left, leaving HasMorePages false.
        if (e.Graphics == null || TbItensImprimir.Rows.Count == 0) return;
        // Itens ordenados desc: tirar o último imprime em ordem alfabética
        DataRow row = TbItensImprimir.Rows[TbItensImprimir.Rows.Count - 1];

        // Desenha a etiqueta
        Graphics graf = e.Graphics;
        // Positions are derived from the printable width: the left margin is 2 % of it and the
        // values are indented 5 %.
        float larg = e.PageSettings.PrintableArea.Width;
        float esq = larg * 0.02f;
        float y = 5;
        using Font fonteT = new("Arial", 9, FontStyle.Bold);
        using Font fonteN = new("Arial", 8);
        using Font fonteP = new("Arial", 6);
        using SolidBrush pincel = new(Color.Black);
        graf.DrawString(Conf.Config.ConfGerais.Nome.ToUpper(), fonteT, pincel, esq, y);
        y += 15;

        string nomeF = row["nome"].ToString() ?? "";
        // Long names are cut to 22 characters followed by "...".
        if (nomeF.Length > 22) nomeF = nomeF.Substring(0, 22) + "...";
        graf.DrawString("FORN: " + nomeF, fonteT, pincel, esq, y);
        y += 14;

        string bairro = row["Bairro"].ToString() ?? "";
        // Without a bairro, this line is skipped and the rest of the label moves up 15.
        if (bairro.Length > 0)
        {
            graf.DrawString("BAIRRO: " + bairro, fonteN, pincel, esq, y);
            y += 15;
        }

        graf.DrawString(Periodo, fonteN, pincel, esq, y);
        y += 14;
        graf.DrawLine(Pens.Black, esq, y, larg - esq, y);
        y += 4;
        graf.DrawString("VALOR NOTA R$: " + Tela.Moeda(Tela.Dec(row["VlNota"])), fonteN, pincel, larg * 0.05f, y);
        y += 15;
        graf.DrawString("VALOR PAGO R$: " + Tela.Moeda(Tela.Dec(row["VlPago"])), fonteN, pincel, larg * 0.05f, y);
        y += 20;
        graf.DrawString(EstiloAssinatura, fonteP, pincel, 40, y);

        // Removing the printed row drives paging. Example: three suppliers give three pages, and
        // after the third HasMorePages is false.
        TbItensImprimir.Rows.Remove(row);
        e.HasMorePages = TbItensImprimir.Rows.Count > 0;
    }
    #endregion

    /// <summary>Atalhos: F5 pesquisa, F3 vai para o filtro de fornecedor</summary>
    void Pedidos_KeyDown(object? sender, KeyEventArgs e)
    {
        // KeyPreview is set in the designer, so these keys reach the form even while a child
        // control has focus.
        if (e.KeyCode == Keys.F5)
        {
            e.Handled = e.SuppressKeyPress = true;
            Pesquisar();
        }
        else if (e.KeyCode == Keys.F3)
        {
            e.Handled = e.SuppressKeyPress = true;
            TxtForn.Focus();
            TxtForn.SelectAll();
        }
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
        // Disposes the designer's container, which holds contextMenuStrip1, before the base
        // disposal.
        if (disposing && (components != null)) components.Dispose();
        base.Dispose(disposing);
    }

    #region Código gerado pelo Windows Form Designer

    /// <summary>
    /// Designer-built controls. The grid column Names are the keys used in Cells[...], and the
    /// event wiring here hooks the Load, KeyDown, click and selection handlers above.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
        PanelTopo = new Panel();
        label1 = new Label();
        CbMes = new ComboBox();
        label2 = new Label();
        CbAno = new ComboBox();
        BtMesAnterior = new Button();
        BtMesProximo = new Button();
        label3 = new Label();
        TxtForn = new TextBox();
        label4 = new Label();
        RbTodos = new RadioButton();
        RbPendentes = new RadioButton();
        RbPago = new RadioButton();
        BtPesquisar = new Button();
        TabelaTotais = new TableLayoutPanel();
        PanelBruto = new Panel();
        LbTitBruto = new Label();
        LbBruto = new Label();
        PanelDesconto = new Panel();
        LbTitDesconto = new Label();
        LbDesconto = new Label();
        PanelLiquido = new Panel();
        LbTitLiquido = new Label();
        LbLiquido = new Label();
        PanelPago = new Panel();
        LbTitPago = new Label();
        LbPago = new Label();
        PanelPendente = new Panel();
        LbTitPendente = new Label();
        LbPendente = new Label();
        dataGridView1 = new DataGridView();
        IdForn = new DataGridViewTextBoxColumn();
        Nome = new DataGridViewTextBoxColumn();
        Bairro = new DataGridViewTextBoxColumn();
        QtdPedidos = new DataGridViewTextBoxColumn();
        VlTotal = new DataGridViewTextBoxColumn();
        VlDesc = new DataGridViewTextBoxColumn();
        VlPago = new DataGridViewTextBoxColumn();
        VlRestante = new DataGridViewTextBoxColumn();
        PanelAcoes = new Panel();
        BtImprimir = new Button();
        BtPdf = new Button();
        BtFoto = new Button();
        BtMaisAcoes = new Button();
        LbSelect = new Label();
        BtMarcarPago = new Button();
        contextMenuStrip1 = new ContextMenuStrip(components);
        iMPRIMIRToolStripMenuItem = new ToolStripMenuItem();
        GerarPdfToolStripMenuItem = new ToolStripMenuItem();
        GERARFOTOPEDIDOToolStripMenuItem = new ToolStripMenuItem();
        separador1 = new ToolStripSeparator();
        MARCARPAGOToolStripMenuItem = new ToolStripMenuItem();
        MARCARPAGOEIMPRIMIRToolStripMenuItem = new ToolStripMenuItem();
        MARCARPAGOEIMPRIMIRTotalProdToolStripMenuItem = new ToolStripMenuItem();
        MARCARPAGOEIMPRIMIRETIQUETASToolStripMenuItem = new ToolStripMenuItem();
        separador2 = new ToolStripSeparator();
        ESTORNARPAGAMENTOToolStripMenuItem = new ToolStripMenuItem();
        PanelTopo.SuspendLayout();
        TabelaTotais.SuspendLayout();
        PanelBruto.SuspendLayout();
        PanelDesconto.SuspendLayout();
        PanelLiquido.SuspendLayout();
        PanelPago.SuspendLayout();
        PanelPendente.SuspendLayout();
        PanelAcoes.SuspendLayout();
        contextMenuStrip1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
        SuspendLayout();
        // 
        // PanelTopo
        // 
        PanelTopo.BackColor = Color.FromArgb(28, 28, 28);
        PanelTopo.Controls.Add(label1);
        PanelTopo.Controls.Add(CbMes);
        PanelTopo.Controls.Add(label2);
        PanelTopo.Controls.Add(CbAno);
        PanelTopo.Controls.Add(BtMesAnterior);
        PanelTopo.Controls.Add(BtMesProximo);
        PanelTopo.Controls.Add(label3);
        PanelTopo.Controls.Add(TxtForn);
        PanelTopo.Controls.Add(label4);
        PanelTopo.Controls.Add(RbTodos);
        PanelTopo.Controls.Add(RbPendentes);
        PanelTopo.Controls.Add(RbPago);
        PanelTopo.Controls.Add(BtPesquisar);
        PanelTopo.Location = new Point(10, 10);
        PanelTopo.Name = "PanelTopo";
        PanelTopo.Size = new Size(1160, 74);
        PanelTopo.TabIndex = 0;
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Font = new Font("Segoe UI", 9F);
        label1.ForeColor = Color.Silver;
        label1.Location = new Point(14, 8);
        label1.Name = "label1";
        label1.Text = "MÊS";
        // 
        // CbMes
        // 
        CbMes.DropDownStyle = ComboBoxStyle.DropDownList;
        CbMes.FlatStyle = FlatStyle.Flat;
        CbMes.Font = new Font("Segoe UI", 11F);
        CbMes.Items.AddRange(new object[] { "JANEIRO", "FEVEREIRO", "MARÇO", "ABRIL", "MAIO", "JUNHO", "JULHO", "AGOSTO", "SETEMBRO", "OUTUBRO", "NOVEMBRO", "DEZEMBRO" });
        CbMes.Location = new Point(14, 28);
        CbMes.Name = "CbMes";
        CbMes.Size = new Size(150, 28);
        CbMes.TabIndex = 0;
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Font = new Font("Segoe UI", 9F);
        label2.ForeColor = Color.Silver;
        label2.Location = new Point(172, 8);
        label2.Name = "label2";
        label2.Text = "ANO";
        // 
        // CbAno
        // 
        CbAno.DropDownStyle = ComboBoxStyle.DropDownList;
        CbAno.FlatStyle = FlatStyle.Flat;
        CbAno.Font = new Font("Segoe UI", 11F);
        CbAno.Location = new Point(172, 28);
        CbAno.Name = "CbAno";
        CbAno.Size = new Size(84, 28);
        CbAno.TabIndex = 1;
        // 
        // BtMesAnterior
        // 
        BtMesAnterior.BackColor = Color.FromArgb(45, 45, 48);
        BtMesAnterior.Cursor = Cursors.Hand;
        BtMesAnterior.FlatAppearance.BorderSize = 0;
        BtMesAnterior.FlatStyle = FlatStyle.Flat;
        BtMesAnterior.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        BtMesAnterior.ForeColor = Color.White;
        BtMesAnterior.Location = new Point(262, 27);
        BtMesAnterior.Name = "BtMesAnterior";
        BtMesAnterior.Size = new Size(34, 30);
        BtMesAnterior.TabStop = false;
        BtMesAnterior.Text = "◀";
        BtMesAnterior.UseVisualStyleBackColor = false;
        BtMesAnterior.Click += BtMesAnterior_Click;
        // 
        // BtMesProximo
        // 
        BtMesProximo.BackColor = Color.FromArgb(45, 45, 48);
        BtMesProximo.Cursor = Cursors.Hand;
        BtMesProximo.FlatAppearance.BorderSize = 0;
        BtMesProximo.FlatStyle = FlatStyle.Flat;
        BtMesProximo.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        BtMesProximo.ForeColor = Color.White;
        BtMesProximo.Location = new Point(298, 27);
        BtMesProximo.Name = "BtMesProximo";
        BtMesProximo.Size = new Size(34, 30);
        BtMesProximo.TabStop = false;
        BtMesProximo.Text = "▶";
        BtMesProximo.UseVisualStyleBackColor = false;
        BtMesProximo.Click += BtMesProximo_Click;
        // 
        // label3
        // 
        label3.AutoSize = true;
        label3.Font = new Font("Segoe UI", 9F);
        label3.ForeColor = Color.Silver;
        label3.Location = new Point(346, 8);
        label3.Name = "label3";
        label3.Text = "FORNECEDOR  [F3]  (vazio = todos)";
        // 
        // TxtForn
        // 
        TxtForn.BorderStyle = BorderStyle.FixedSingle;
        TxtForn.CharacterCasing = CharacterCasing.Upper;
        TxtForn.Font = new Font("Segoe UI", 12F);
        TxtForn.Location = new Point(346, 28);
        TxtForn.Name = "TxtForn";
        TxtForn.PlaceholderText = "TODOS";
        TxtForn.Size = new Size(300, 29);
        TxtForn.TabIndex = 2;
        // 
        // label4
        // 
        label4.AutoSize = true;
        label4.Font = new Font("Segoe UI", 9F);
        label4.ForeColor = Color.Silver;
        label4.Location = new Point(660, 8);
        label4.Name = "label4";
        label4.Text = "PAGAMENTO";
        // 
        // RbTodos
        // 
        RbTodos.Appearance = Appearance.Button;
        RbTodos.BackColor = Color.FromArgb(45, 45, 48);
        RbTodos.Checked = true;
        RbTodos.Cursor = Cursors.Hand;
        RbTodos.FlatAppearance.BorderSize = 0;
        RbTodos.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbTodos.FlatStyle = FlatStyle.Flat;
        RbTodos.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbTodos.ForeColor = Color.White;
        RbTodos.Location = new Point(660, 26);
        RbTodos.Name = "RbTodos";
        RbTodos.Size = new Size(74, 32);
        RbTodos.TabStop = false;
        RbTodos.Text = "TODOS";
        RbTodos.TextAlign = ContentAlignment.MiddleCenter;
        RbTodos.UseVisualStyleBackColor = false;
        RbTodos.CheckedChanged += Status_CheckedChanged;
        // 
        // RbPendentes
        // 
        RbPendentes.Appearance = Appearance.Button;
        RbPendentes.BackColor = Color.FromArgb(45, 45, 48);
        RbPendentes.Cursor = Cursors.Hand;
        RbPendentes.FlatAppearance.BorderSize = 0;
        RbPendentes.FlatAppearance.CheckedBackColor = Color.FromArgb(202, 138, 4);
        RbPendentes.FlatStyle = FlatStyle.Flat;
        RbPendentes.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbPendentes.ForeColor = Color.White;
        RbPendentes.Location = new Point(736, 26);
        RbPendentes.Name = "RbPendentes";
        RbPendentes.Size = new Size(100, 32);
        RbPendentes.TabStop = false;
        RbPendentes.Text = "PENDENTES";
        RbPendentes.TextAlign = ContentAlignment.MiddleCenter;
        RbPendentes.UseVisualStyleBackColor = false;
        RbPendentes.CheckedChanged += Status_CheckedChanged;
        // 
        // RbPago
        // 
        RbPago.Appearance = Appearance.Button;
        RbPago.BackColor = Color.FromArgb(45, 45, 48);
        RbPago.Cursor = Cursors.Hand;
        RbPago.FlatAppearance.BorderSize = 0;
        RbPago.FlatAppearance.CheckedBackColor = Color.FromArgb(22, 163, 74);
        RbPago.FlatStyle = FlatStyle.Flat;
        RbPago.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbPago.ForeColor = Color.White;
        RbPago.Location = new Point(838, 26);
        RbPago.Name = "RbPago";
        RbPago.Size = new Size(76, 32);
        RbPago.TabStop = false;
        RbPago.Text = "PAGOS";
        RbPago.TextAlign = ContentAlignment.MiddleCenter;
        RbPago.UseVisualStyleBackColor = false;
        RbPago.CheckedChanged += Status_CheckedChanged;
        // 
        // BtPesquisar
        // 
        BtPesquisar.BackColor = Color.FromArgb(37, 99, 235);
        BtPesquisar.Cursor = Cursors.Hand;
        BtPesquisar.FlatAppearance.BorderSize = 0;
        BtPesquisar.FlatStyle = FlatStyle.Flat;
        BtPesquisar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        BtPesquisar.ForeColor = Color.White;
        BtPesquisar.Location = new Point(990, 24);
        BtPesquisar.Name = "BtPesquisar";
        BtPesquisar.Size = new Size(160, 36);
        BtPesquisar.TabStop = false;
        BtPesquisar.Text = "PESQUISAR  [F5]";
        BtPesquisar.UseVisualStyleBackColor = false;
        BtPesquisar.Click += BtPesquisar_Click;
        // 
        // TabelaTotais
        // 
        TabelaTotais.ColumnCount = 5;
        TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
        TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
        TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
        TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
        TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
        TabelaTotais.Controls.Add(PanelBruto, 0, 0);
        TabelaTotais.Controls.Add(PanelDesconto, 1, 0);
        TabelaTotais.Controls.Add(PanelLiquido, 2, 0);
        TabelaTotais.Controls.Add(PanelPago, 3, 0);
        TabelaTotais.Controls.Add(PanelPendente, 4, 0);
        TabelaTotais.Location = new Point(10, 92);
        TabelaTotais.Margin = new Padding(0);
        TabelaTotais.Name = "TabelaTotais";
        TabelaTotais.RowCount = 1;
        TabelaTotais.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        TabelaTotais.Size = new Size(1160, 62);
        TabelaTotais.TabIndex = 1;
        // 
        // PanelBruto
        // 
        PanelBruto.BackColor = Color.FromArgb(32, 32, 32);
        PanelBruto.Controls.Add(LbTitBruto);
        PanelBruto.Controls.Add(LbBruto);
        PanelBruto.Dock = DockStyle.Fill;
        PanelBruto.Margin = new Padding(0, 0, 4, 0);
        PanelBruto.Name = "PanelBruto";
        PanelBruto.Size = new Size(224, 62);
        // 
        // LbTitBruto
        // 
        LbTitBruto.AutoSize = true;
        LbTitBruto.Font = new Font("Segoe UI", 8.5F);
        LbTitBruto.ForeColor = Color.Silver;
        LbTitBruto.Location = new Point(10, 6);
        LbTitBruto.Name = "LbTitBruto";
        LbTitBruto.Text = "TOTAL BRUTO";
        // 
        // LbBruto
        // 
        LbBruto.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        LbBruto.AutoEllipsis = true;
        LbBruto.Font = new Font("Segoe UI", 15F, FontStyle.Bold);
        LbBruto.ForeColor = Color.White;
        LbBruto.Location = new Point(8, 24);
        LbBruto.Name = "LbBruto";
        LbBruto.Size = new Size(210, 32);
        LbBruto.Text = "R$ 0,00";
        // 
        // PanelDesconto
        // 
        PanelDesconto.BackColor = Color.FromArgb(32, 32, 32);
        PanelDesconto.Controls.Add(LbTitDesconto);
        PanelDesconto.Controls.Add(LbDesconto);
        PanelDesconto.Dock = DockStyle.Fill;
        PanelDesconto.Margin = new Padding(4, 0, 4, 0);
        PanelDesconto.Name = "PanelDesconto";
        PanelDesconto.Size = new Size(224, 62);
        // 
        // LbTitDesconto
        // 
        LbTitDesconto.AutoSize = true;
        LbTitDesconto.Font = new Font("Segoe UI", 8.5F);
        LbTitDesconto.ForeColor = Color.Silver;
        LbTitDesconto.Location = new Point(10, 6);
        LbTitDesconto.Name = "LbTitDesconto";
        LbTitDesconto.Text = "DESCONTO";
        // 
        // LbDesconto
        // 
        LbDesconto.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        LbDesconto.AutoEllipsis = true;
        LbDesconto.Font = new Font("Segoe UI", 15F, FontStyle.Bold);
        LbDesconto.ForeColor = Color.FromArgb(255, 110, 110);
        LbDesconto.Location = new Point(8, 24);
        LbDesconto.Name = "LbDesconto";
        LbDesconto.Size = new Size(210, 32);
        LbDesconto.Text = "R$ 0,00";
        // 
        // PanelLiquido
        // 
        PanelLiquido.BackColor = Color.FromArgb(32, 32, 32);
        PanelLiquido.Controls.Add(LbTitLiquido);
        PanelLiquido.Controls.Add(LbLiquido);
        PanelLiquido.Dock = DockStyle.Fill;
        PanelLiquido.Margin = new Padding(4, 0, 4, 0);
        PanelLiquido.Name = "PanelLiquido";
        PanelLiquido.Size = new Size(224, 62);
        // 
        // LbTitLiquido
        // 
        LbTitLiquido.AutoSize = true;
        LbTitLiquido.Font = new Font("Segoe UI", 8.5F);
        LbTitLiquido.ForeColor = Color.Silver;
        LbTitLiquido.Location = new Point(10, 6);
        LbTitLiquido.Name = "LbTitLiquido";
        LbTitLiquido.Text = "TOTAL LÍQUIDO";
        // 
        // LbLiquido
        // 
        LbLiquido.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        LbLiquido.AutoEllipsis = true;
        LbLiquido.Font = new Font("Segoe UI", 15F, FontStyle.Bold);
        LbLiquido.ForeColor = Color.White;
        LbLiquido.Location = new Point(8, 24);
        LbLiquido.Name = "LbLiquido";
        LbLiquido.Size = new Size(210, 32);
        LbLiquido.Text = "R$ 0,00";
        // 
        // PanelPago
        // 
        PanelPago.BackColor = Color.FromArgb(32, 32, 32);
        PanelPago.Controls.Add(LbTitPago);
        PanelPago.Controls.Add(LbPago);
        PanelPago.Dock = DockStyle.Fill;
        PanelPago.Margin = new Padding(4, 0, 4, 0);
        PanelPago.Name = "PanelPago";
        PanelPago.Size = new Size(224, 62);
        // 
        // LbTitPago
        // 
        LbTitPago.AutoSize = true;
        LbTitPago.Font = new Font("Segoe UI", 8.5F);
        LbTitPago.ForeColor = Color.Silver;
        LbTitPago.Location = new Point(10, 6);
        LbTitPago.Name = "LbTitPago";
        LbTitPago.Text = "PAGO";
        // 
        // LbPago
        // 
        LbPago.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        LbPago.AutoEllipsis = true;
        LbPago.Font = new Font("Segoe UI", 15F, FontStyle.Bold);
        LbPago.ForeColor = Color.FromArgb(90, 230, 120);
        LbPago.Location = new Point(8, 24);
        LbPago.Name = "LbPago";
        LbPago.Size = new Size(210, 32);
        LbPago.Text = "R$ 0,00";
        // 
        // PanelPendente
        // 
        PanelPendente.BackColor = Color.FromArgb(32, 32, 32);
        PanelPendente.Controls.Add(LbTitPendente);
        PanelPendente.Controls.Add(LbPendente);
        PanelPendente.Dock = DockStyle.Fill;
        PanelPendente.Margin = new Padding(4, 0, 0, 0);
        PanelPendente.Name = "PanelPendente";
        PanelPendente.Size = new Size(224, 62);
        // 
        // LbTitPendente
        // 
        LbTitPendente.AutoSize = true;
        LbTitPendente.Font = new Font("Segoe UI", 8.5F);
        LbTitPendente.ForeColor = Color.Silver;
        LbTitPendente.Location = new Point(10, 6);
        LbTitPendente.Name = "LbTitPendente";
        LbTitPendente.Text = "PENDENTE";
        // 
        // LbPendente
        // 
        LbPendente.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        LbPendente.AutoEllipsis = true;
        LbPendente.Font = new Font("Segoe UI", 15F, FontStyle.Bold);
        LbPendente.ForeColor = Color.FromArgb(255, 215, 90);
        LbPendente.Location = new Point(8, 24);
        LbPendente.Name = "LbPendente";
        LbPendente.Size = new Size(210, 32);
        LbPendente.Text = "R$ 0,00";
        // 
        // dataGridView1
        // 
        dataGridView1.AllowUserToAddRows = false;
        dataGridView1.AllowUserToDeleteRows = false;
        dataGridView1.AllowUserToResizeRows = false;
        dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dataGridView1.BackgroundColor = Color.FromArgb(28, 28, 28);
        dataGridView1.BorderStyle = BorderStyle.None;
        dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dataGridViewCellStyle1.BackColor = Color.FromArgb(40, 40, 40);
        dataGridViewCellStyle1.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
        dataGridViewCellStyle1.ForeColor = Color.White;
        dataGridViewCellStyle1.SelectionBackColor = Color.FromArgb(40, 40, 40);
        dataGridViewCellStyle1.SelectionForeColor = Color.White;
        dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
        dataGridView1.ColumnHeadersHeight = 34;
        dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dataGridView1.Columns.AddRange(new DataGridViewColumn[] { IdForn, Nome, Bairro, QtdPedidos, VlTotal, VlDesc, VlPago, VlRestante });
        dataGridView1.ContextMenuStrip = contextMenuStrip1;
        dataGridViewCellStyle2.BackColor = Color.White;
        dataGridViewCellStyle2.Font = new Font("Segoe UI", 10.5F);
        dataGridViewCellStyle2.ForeColor = Color.Black;
        dataGridViewCellStyle2.SelectionBackColor = Color.FromArgb(30, 110, 200);
        dataGridViewCellStyle2.SelectionForeColor = Color.White;
        dataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
        dataGridView1.EditMode = DataGridViewEditMode.EditProgrammatically;
        dataGridView1.EnableHeadersVisualStyles = false;
        dataGridView1.GridColor = Color.FromArgb(210, 210, 210);
        dataGridView1.Location = new Point(10, 162);
        dataGridView1.Name = "dataGridView1";
        dataGridView1.ReadOnly = true;
        dataGridView1.RowHeadersVisible = false;
        dataGridView1.RowTemplate.Height = 28;
        dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dataGridView1.Size = new Size(1160, 370);
        dataGridView1.TabStop = false;
        dataGridView1.CellDoubleClick += DataGridView1_CellDoubleClick;
        dataGridView1.SelectionChanged += DataGridView1_SelectionChanged;
        // 
        // IdForn
        // 
        IdForn.FillWeight = 10F;
        IdForn.HeaderText = "IdForn";
        IdForn.Name = "IdForn";
        IdForn.ReadOnly = true;
        IdForn.SortMode = DataGridViewColumnSortMode.NotSortable;
        IdForn.Visible = false;
        // 
        // Nome
        // 
        Nome.FillWeight = 34F;
        Nome.HeaderText = "Fornecedor";
        Nome.MinimumWidth = 100;
        Nome.Name = "Nome";
        Nome.ReadOnly = true;
        Nome.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // Bairro
        // 
        Bairro.FillWeight = 18F;
        Bairro.HeaderText = "Bairro";
        Bairro.MinimumWidth = 100;
        Bairro.Name = "Bairro";
        Bairro.ReadOnly = true;
        Bairro.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // QtdPedidos
        // 
        dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
        QtdPedidos.DefaultCellStyle = dataGridViewCellStyle3;
        QtdPedidos.FillWeight = 8F;
        QtdPedidos.HeaderText = "Pedidos";
        QtdPedidos.MinimumWidth = 60;
        QtdPedidos.Name = "QtdPedidos";
        QtdPedidos.ReadOnly = true;
        QtdPedidos.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // VlTotal
        // 
        dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle4.Format = "N2";
        VlTotal.DefaultCellStyle = dataGridViewCellStyle4;
        VlTotal.FillWeight = 11F;
        VlTotal.HeaderText = "Total";
        VlTotal.MinimumWidth = 80;
        VlTotal.Name = "VlTotal";
        VlTotal.ReadOnly = true;
        VlTotal.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // VlDesc
        // 
        dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle5.Format = "N2";
        VlDesc.DefaultCellStyle = dataGridViewCellStyle5;
        VlDesc.FillWeight = 10F;
        VlDesc.HeaderText = "Desconto";
        VlDesc.MinimumWidth = 80;
        VlDesc.Name = "VlDesc";
        VlDesc.ReadOnly = true;
        VlDesc.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // VlPago
        // 
        dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle6.Format = "N2";
        VlPago.DefaultCellStyle = dataGridViewCellStyle6;
        VlPago.FillWeight = 11F;
        VlPago.HeaderText = "Pago";
        VlPago.MinimumWidth = 80;
        VlPago.Name = "VlPago";
        VlPago.ReadOnly = true;
        VlPago.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // VlRestante
        // 
        dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle7.Font = new Font("Segoe UI", 10.5F, FontStyle.Bold);
        dataGridViewCellStyle7.Format = "N2";
        VlRestante.DefaultCellStyle = dataGridViewCellStyle7;
        VlRestante.FillWeight = 11F;
        VlRestante.HeaderText = "Restante";
        VlRestante.MinimumWidth = 80;
        VlRestante.Name = "VlRestante";
        VlRestante.ReadOnly = true;
        VlRestante.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // PanelAcoes
        // 
        PanelAcoes.BackColor = Color.FromArgb(28, 28, 28);
        PanelAcoes.Controls.Add(BtImprimir);
        PanelAcoes.Controls.Add(BtPdf);
        PanelAcoes.Controls.Add(BtFoto);
        PanelAcoes.Controls.Add(BtMaisAcoes);
        PanelAcoes.Controls.Add(LbSelect);
        PanelAcoes.Controls.Add(BtMarcarPago);
        PanelAcoes.Location = new Point(10, 540);
        PanelAcoes.Name = "PanelAcoes";
        PanelAcoes.Size = new Size(1160, 56);
        PanelAcoes.TabIndex = 3;
        // 
        // BtImprimir
        // 
        BtImprimir.BackColor = Color.FromArgb(45, 45, 48);
        BtImprimir.Cursor = Cursors.Hand;
        BtImprimir.FlatAppearance.BorderSize = 0;
        BtImprimir.FlatStyle = FlatStyle.Flat;
        BtImprimir.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        BtImprimir.ForeColor = Color.White;
        BtImprimir.Location = new Point(8, 8);
        BtImprimir.Name = "BtImprimir";
        BtImprimir.Size = new Size(130, 40);
        BtImprimir.TabStop = false;
        BtImprimir.Text = "IMPRIMIR";
        BtImprimir.UseVisualStyleBackColor = false;
        BtImprimir.Click += IMPRIMIRToolStripMenuItem_Click;
        // 
        // BtPdf
        // 
        BtPdf.BackColor = Color.FromArgb(45, 45, 48);
        BtPdf.Cursor = Cursors.Hand;
        BtPdf.FlatAppearance.BorderSize = 0;
        BtPdf.FlatStyle = FlatStyle.Flat;
        BtPdf.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        BtPdf.ForeColor = Color.White;
        BtPdf.Location = new Point(142, 8);
        BtPdf.Name = "BtPdf";
        BtPdf.Size = new Size(130, 40);
        BtPdf.TabStop = false;
        BtPdf.Text = "GERAR PDF";
        BtPdf.UseVisualStyleBackColor = false;
        BtPdf.Click += GerarPdfToolStripMenuItem_Click;
        // 
        // BtFoto
        // 
        BtFoto.BackColor = Color.FromArgb(45, 45, 48);
        BtFoto.Cursor = Cursors.Hand;
        BtFoto.FlatAppearance.BorderSize = 0;
        BtFoto.FlatStyle = FlatStyle.Flat;
        BtFoto.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        BtFoto.ForeColor = Color.White;
        BtFoto.Location = new Point(276, 8);
        BtFoto.Name = "BtFoto";
        BtFoto.Size = new Size(130, 40);
        BtFoto.TabStop = false;
        BtFoto.Text = "GERAR FOTO";
        BtFoto.UseVisualStyleBackColor = false;
        BtFoto.Click += GERARFOTOPEDIDOToolStripMenuItem_Click;
        // 
        // BtMaisAcoes
        // 
        BtMaisAcoes.BackColor = Color.FromArgb(45, 45, 48);
        BtMaisAcoes.Cursor = Cursors.Hand;
        BtMaisAcoes.FlatAppearance.BorderSize = 0;
        BtMaisAcoes.FlatStyle = FlatStyle.Flat;
        BtMaisAcoes.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        BtMaisAcoes.ForeColor = Color.White;
        BtMaisAcoes.Location = new Point(410, 8);
        BtMaisAcoes.Name = "BtMaisAcoes";
        BtMaisAcoes.Size = new Size(150, 40);
        BtMaisAcoes.TabStop = false;
        BtMaisAcoes.Text = "MAIS AÇÕES  ▾";
        BtMaisAcoes.UseVisualStyleBackColor = false;
        BtMaisAcoes.Click += BtMaisAcoes_Click;
        // 
        // LbSelect
        // 
        LbSelect.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        LbSelect.ForeColor = Color.Gainsboro;
        LbSelect.Location = new Point(570, 8);
        LbSelect.Name = "LbSelect";
        LbSelect.Size = new Size(330, 40);
        LbSelect.Text = "0 FORNECEDORES";
        LbSelect.TextAlign = ContentAlignment.MiddleRight;
        // 
        // BtMarcarPago
        // 
        BtMarcarPago.BackColor = Color.FromArgb(22, 163, 74);
        BtMarcarPago.Cursor = Cursors.Hand;
        BtMarcarPago.FlatAppearance.BorderSize = 0;
        BtMarcarPago.FlatStyle = FlatStyle.Flat;
        BtMarcarPago.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
        BtMarcarPago.ForeColor = Color.White;
        BtMarcarPago.Location = new Point(990, 8);
        BtMarcarPago.Name = "BtMarcarPago";
        BtMarcarPago.Size = new Size(160, 40);
        BtMarcarPago.TabStop = false;
        BtMarcarPago.Text = "MARCAR PAGO";
        BtMarcarPago.UseVisualStyleBackColor = false;
        BtMarcarPago.Click += MARCARPAGOToolStripMenuItem_Click;
        // 
        // contextMenuStrip1
        // 
        contextMenuStrip1.BackColor = Color.FromArgb(28, 28, 28);
        contextMenuStrip1.Font = new Font("Segoe UI", 10.5F);
        contextMenuStrip1.ForeColor = Color.White;
        contextMenuStrip1.ImageScalingSize = new Size(20, 20);
        contextMenuStrip1.Items.AddRange(new ToolStripItem[] { iMPRIMIRToolStripMenuItem, GerarPdfToolStripMenuItem, GERARFOTOPEDIDOToolStripMenuItem, separador1, MARCARPAGOToolStripMenuItem, MARCARPAGOEIMPRIMIRToolStripMenuItem, MARCARPAGOEIMPRIMIRTotalProdToolStripMenuItem, MARCARPAGOEIMPRIMIRETIQUETASToolStripMenuItem, separador2, ESTORNARPAGAMENTOToolStripMenuItem });
        contextMenuStrip1.Name = "contextMenuStrip1";
        contextMenuStrip1.ShowImageMargin = false;
        contextMenuStrip1.Size = new Size(400, 250);
        // 
        // iMPRIMIRToolStripMenuItem
        // 
        iMPRIMIRToolStripMenuItem.ForeColor = Color.White;
        iMPRIMIRToolStripMenuItem.Name = "iMPRIMIRToolStripMenuItem";
        iMPRIMIRToolStripMenuItem.Size = new Size(396, 28);
        iMPRIMIRToolStripMenuItem.Text = "IMPRIMIR";
        iMPRIMIRToolStripMenuItem.Click += IMPRIMIRToolStripMenuItem_Click;
        // 
        // GerarPdfToolStripMenuItem
        // 
        GerarPdfToolStripMenuItem.ForeColor = Color.White;
        GerarPdfToolStripMenuItem.Name = "GerarPdfToolStripMenuItem";
        GerarPdfToolStripMenuItem.Size = new Size(396, 28);
        GerarPdfToolStripMenuItem.Text = "GERAR PDF";
        GerarPdfToolStripMenuItem.Click += GerarPdfToolStripMenuItem_Click;
        // 
        // GERARFOTOPEDIDOToolStripMenuItem
        // 
        GERARFOTOPEDIDOToolStripMenuItem.ForeColor = Color.White;
        GERARFOTOPEDIDOToolStripMenuItem.Name = "GERARFOTOPEDIDOToolStripMenuItem";
        GERARFOTOPEDIDOToolStripMenuItem.Size = new Size(396, 28);
        GERARFOTOPEDIDOToolStripMenuItem.Text = "GERAR FOTO";
        GERARFOTOPEDIDOToolStripMenuItem.Click += GERARFOTOPEDIDOToolStripMenuItem_Click;
        // 
        // separador1
        // 
        separador1.Name = "separador1";
        separador1.Size = new Size(396, 6);
        // 
        // MARCARPAGOToolStripMenuItem
        // 
        MARCARPAGOToolStripMenuItem.ForeColor = Color.White;
        MARCARPAGOToolStripMenuItem.Name = "MARCARPAGOToolStripMenuItem";
        MARCARPAGOToolStripMenuItem.Size = new Size(396, 28);
        MARCARPAGOToolStripMenuItem.Text = "MARCAR PAGO";
        MARCARPAGOToolStripMenuItem.Click += MARCARPAGOToolStripMenuItem_Click;
        // 
        // MARCARPAGOEIMPRIMIRToolStripMenuItem
        // 
        MARCARPAGOEIMPRIMIRToolStripMenuItem.ForeColor = Color.White;
        MARCARPAGOEIMPRIMIRToolStripMenuItem.Name = "MARCARPAGOEIMPRIMIRToolStripMenuItem";
        MARCARPAGOEIMPRIMIRToolStripMenuItem.Size = new Size(396, 28);
        MARCARPAGOEIMPRIMIRToolStripMenuItem.Text = "MARCAR PAGO E IMPRIMIR PROD. DETALHADOS";
        MARCARPAGOEIMPRIMIRToolStripMenuItem.Click += MARCARPAGOEIMPRIMIRToolStripMenuItem_Click;
        // 
        // MARCARPAGOEIMPRIMIRTotalProdToolStripMenuItem
        // 
        MARCARPAGOEIMPRIMIRTotalProdToolStripMenuItem.ForeColor = Color.White;
        MARCARPAGOEIMPRIMIRTotalProdToolStripMenuItem.Name = "MARCARPAGOEIMPRIMIRTotalProdToolStripMenuItem";
        MARCARPAGOEIMPRIMIRTotalProdToolStripMenuItem.Size = new Size(396, 28);
        MARCARPAGOEIMPRIMIRTotalProdToolStripMenuItem.Text = "MARCAR PAGO E IMPRIMIR TOTAL POR PRODUTOS";
        MARCARPAGOEIMPRIMIRTotalProdToolStripMenuItem.Click += MARCARPAGOEIMPRIMIRTotalProdToolStripMenuItem_Click;
        // 
        // MARCARPAGOEIMPRIMIRETIQUETASToolStripMenuItem
        // 
        MARCARPAGOEIMPRIMIRETIQUETASToolStripMenuItem.ForeColor = Color.White;
        MARCARPAGOEIMPRIMIRETIQUETASToolStripMenuItem.Name = "MARCARPAGOEIMPRIMIRETIQUETASToolStripMenuItem";
        MARCARPAGOEIMPRIMIRETIQUETASToolStripMenuItem.Size = new Size(396, 28);
        MARCARPAGOEIMPRIMIRETIQUETASToolStripMenuItem.Text = "MARCAR PAGO E IMPRIMIR ETIQUETAS";
        MARCARPAGOEIMPRIMIRETIQUETASToolStripMenuItem.Click += MARCARPAGOEIMPRIMIRETIQUETASToolStripMenuItem_Click;
        // 
        // separador2
        // 
        separador2.Name = "separador2";
        separador2.Size = new Size(396, 6);
        // 
        // ESTORNARPAGAMENTOToolStripMenuItem
        // 
        ESTORNARPAGAMENTOToolStripMenuItem.ForeColor = Color.White;
        ESTORNARPAGAMENTOToolStripMenuItem.Name = "ESTORNARPAGAMENTOToolStripMenuItem";
        ESTORNARPAGAMENTOToolStripMenuItem.Size = new Size(396, 28);
        ESTORNARPAGAMENTOToolStripMenuItem.Text = "ESTORNAR PAGAMENTO";
        ESTORNARPAGAMENTOToolStripMenuItem.Click += ESTORNARPAGAMENTOToolStripMenuItem_Click;
        // 
        // Pedidos
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(14, 14, 14);
        ClientSize = new Size(1180, 606);
        Font = new Font("Segoe UI", 9F);
        ForeColor = Color.White;
        FormBorderStyle = FormBorderStyle.None;
        KeyPreview = true;
        Name = "Pedidos";
        Text = "Compras mensais";
        Load += Pedidos_Load;
        KeyDown += Pedidos_KeyDown;
        Controls.Add(PanelTopo);
        Controls.Add(TabelaTotais);
        Controls.Add(dataGridView1);
        Controls.Add(PanelAcoes);
        PanelTopo.ResumeLayout(false);
        TabelaTotais.ResumeLayout(false);
        PanelBruto.ResumeLayout(false);
        PanelDesconto.ResumeLayout(false);
        PanelLiquido.ResumeLayout(false);
        PanelPago.ResumeLayout(false);
        PanelPendente.ResumeLayout(false);
        PanelAcoes.ResumeLayout(false);
        contextMenuStrip1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
        ResumeLayout(false);
    }


    #endregion
}
#endregion
