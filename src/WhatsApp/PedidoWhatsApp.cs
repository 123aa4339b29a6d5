/*
 * A Windows Forms dialog that turns the text of a WhatsApp order into product lines and posts them
 * for one chosen client. The constructor builds the layout, loads and sorts the clients,
 * preselects one and wires Interpretar to the Shown event, to the client combo and to the re-read
 * button, so the grid is rebuilt from the current text each time. Interpretar keeps the parsed
 * lines in linhas, one per grid row. Lancar reads the checkbox and quantity cells back by that
 * same index, writes the totals through PedidoServico, raises PedidoLancado and closes the form.
 */
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

/// <summary>
/// Janela do pedido feito a partir de mensagens do WhatsApp: escolhe o cliente, lê o texto em
/// produtos e quantidades (PedidoServico) e lança na planilha do dia (ou na venda, conforme o
/// modo). Não confundir com o PedidoWhatsApp de fora deste namespace (pedido a fornecedor).
/// </summary>
internal sealed class PedidoWhatsApp : Form
{
    /// <summary>O pedido foi lançado: cliente, número, onde entrou.</summary>
    public event Action<LancamentoInfo>? PedidoLancado;

    /// <summary>
    /// The sender's number. It is used to preselect a client and is passed on in the LancamentoInfo
    /// when the order is posted.
    /// </summary>
    private readonly string numero;
    /// <summary>
    /// Sorted by nickname and kept in the same order as the combo items, so a combo index maps
    /// straight to an entry here.
    /// </summary>
    private readonly List<(int Codigo, string Apelido, string Telefone)> clientes = new();
    private readonly ComboBox cmbCliente = new() { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
    private readonly TextBox txtPedido = new() { Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, Font = new Font("Segoe UI", 10f) };
    private readonly ListBox lstOutras = new() { Dock = DockStyle.Bottom, Height = 90 };
    private readonly DataGridView grade = new() { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
    private readonly CheckBox ckSomar = new() { Text = "Somar ao que já está na linha do cliente", AutoSize = true, ForeColor = Color.White };
    private readonly Label lbAviso = new() { AutoSize = false, Dock = DockStyle.Fill, ForeColor = Tela.ValorAmarelo, TextAlign = ContentAlignment.MiddleLeft };
    /// <summary>
    /// Result of the last Interpretar, replaced on every read. Index i matches grid row i, and
    /// Lancar depends on that.
    /// </summary>
    private List<LinhaPedido> linhas = new();

    public PedidoWhatsApp(string texto, string numero, string titulo, List<string> outras, string unidade, int cliente)
    {
        this.numero = numero;
        // The unit is appended only when it is non-empty, giving for example "Pedido de X · unit".
        Text = "Pedido de " + titulo + (unidade.Length > 0 ? " · " + unidade : "");
        Size = new Size(820, 620);
        BackColor = Tela.FundoPainel;
        ForeColor = Color.White;
        Font = new Font("Segoe UI", 9.5f);

        var topo = new TableLayoutPanel { Dock = DockStyle.Top, Height = 34, ColumnCount = 2 };
        topo.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70));
        topo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        topo.Controls.Add(new Label { Text = "Cliente:", AutoSize = false, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft }, 0, 0);
        topo.Controls.Add(cmbCliente, 1, 0);

        var btLer = new Button { Text = "Ler o texto de novo", Dock = DockStyle.Bottom, Height = 30 };
        Tela.EstilizarBotao(btLer, Tela.BotaoNeutro);
        btLer.Click += (_, _) => Interpretar();
        var esquerda = new Panel { Dock = DockStyle.Left, Width = 320 };
        esquerda.Controls.Add(txtPedido);
        esquerda.Controls.Add(btLer);
        // The list of other messages is only placed on the panel when there are any.
        if (outras.Count > 0)
        {
            // Duplo clique põe a outra mensagem de hoje no fim do texto do pedido
            lstOutras.Items.AddRange(outras.Cast<object>().ToArray());
            lstOutras.DoubleClick += (_, _) => { if (lstOutras.SelectedItem is string s) { txtPedido.AppendText(Environment.NewLine + s); Interpretar(); } };
            esquerda.Controls.Add(lstOutras);
        }

        grade.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Incluir", HeaderText = "", FillWeight = 12 });
        grade.Columns.Add(new DataGridViewTextBoxColumn { Name = "Produto", HeaderText = "Produto", ReadOnly = true, FillWeight = 100 });
        grade.Columns.Add(new DataGridViewTextBoxColumn { Name = "Pediu", HeaderText = "Pediu", ReadOnly = true, FillWeight = 50 });
        grade.Columns.Add(new DataGridViewTextBoxColumn { Name = "Qtd", HeaderText = "Quantidade", FillWeight = 30 });

        var rodape = new TableLayoutPanel { Dock = DockStyle.Bottom, Height = 42, ColumnCount = 4 };
        rodape.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        rodape.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        rodape.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100));
        rodape.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100));
        var btLancar = new Button { Text = "Lançar", Dock = DockStyle.Fill };
        var btFechar = new Button { Text = "Fechar", Dock = DockStyle.Fill };
        Tela.EstilizarBotao(btLancar, Tela.Verde);
        Tela.EstilizarBotao(btFechar, Tela.BotaoNeutro);
        btLancar.Click += (_, _) => Lancar();
        btFechar.Click += (_, _) => Close();
        rodape.Controls.Add(ckSomar, 0, 0);
        rodape.Controls.Add(lbAviso, 1, 0);
        rodape.Controls.Add(btLancar, 2, 0);
        rodape.Controls.Add(btFechar, 3, 0);

        // Docked controls are laid out starting from the last one added. So topo takes the full
        // top, rodape the full bottom, esquerda the left side, and grade fills what is left.
        Controls.Add(grade);
        Controls.Add(esquerda);
        Controls.Add(rodape);
        Controls.Add(topo);

        txtPedido.Text = texto;
        // If loading fails, clientes stays empty and the message is shown, but the form still
        // opens with an empty combo.
        try { clientes.AddRange(PedidoServico.CarregarClientes().OrderBy(c => c.Apelido, StringComparer.CurrentCultureIgnoreCase)); }
        catch (Exception ex) { lbAviso.Text = "Não consegui ler os clientes: " + ex.Message; }
        // One item per client, shown as "Apelido (Codigo)", in the same order as clientes.
        cmbCliente.Items.AddRange(clientes.Select(c => (object)$"{c.Apelido} ({c.Codigo})").ToArray());
        // O cliente dado, senão a loja citada na unidade, senão o dono do número
        int escolhido = cliente > 0 ? cliente
            : unidade.Length > 0 ? PedidoServico.CasarLoja(unidade, clientes) ?? 0
            : PedidoServico.ClientesDoNumero(clientes, numero).Select(c => c.Codigo).FirstOrDefault();
        // FindIndex gives -1 when the chosen code is absent, for example 0 or an unmatched store,
        // so nothing is selected. The handler is attached only after this, so the first parse
        // happens on Shown.
        cmbCliente.SelectedIndex = clientes.FindIndex(c => c.Codigo == escolhido);
        cmbCliente.SelectedIndexChanged += (_, _) => Interpretar();
        Shown += (_, _) => Interpretar();
    }

    /// <summary>
    /// Code of the selected client, or 0 when nothing is selected.
    /// </summary>
    private int Cliente => cmbCliente.SelectedIndex >= 0 ? clientes[cmbCliente.SelectedIndex].Codigo : 0;

    /// <summary>Lê o texto em linhas de pedido (produto, quantidade na unidade de venda).</summary>
    private void Interpretar()
    {
        try
        {
            int cod = Cliente;
            var cli = ClienteRepository.LoadCliente(cod);
            // A client the repository did not find (Id 0) is replaced by a blank one with the
            // requested code, so parsing can still go on.
            if (cli.Id == 0) cli = new Client { Id = cod, Nome = "", ConversionData = new() };
            // History is only loaded when a client is selected; with code 0 an empty dictionary is
            // passed.
            linhas = PedidoServico.Interpretar(txtPedido.Text, cli, PedidoServico.CarregarProdutosComSinonimos(),
                PedidoServico.CarregarProdutosInfo(), cod > 0 ? PedidoServico.Historico(cod, PedidoServico.DataDoPedido()) : new());
        }
        catch (Exception ex) { linhas = new(); lbAviso.Text = "Não consegui ler o pedido: " + ex.Message; }
        // The grid is rebuilt from scratch, in the same order as linhas.
        grade.Rows.Clear();
        foreach (var l in linhas)
        {
            // Incluir starts checked only for lines matched to a product. Unmatched lines get a "?
            // " prefix and are coloured red. The quantity uses "0.###" in the current culture, so
            // 3 shows as "3" and 2.5 keeps its decimal.
            int i = grade.Rows.Add(l.Codigo != null, l.NaoEncontrado ? "? " + l.Nome : l.Nome, l.Original, l.Final.ToString("0.###"));
            if (l.NaoEncontrado) grade.Rows[i].DefaultCellStyle.ForeColor = Tela.ValorVermelho;
        }
        // The warning is only touched when there are lines. With no lines, an earlier message such
        // as a read error stays on screen.
        if (linhas.Count > 0) lbAviso.Text = linhas.Any(l => l.NaoEncontrado) ? "Há produto que não achei no cadastro (em vermelho)." : "";
    }

    /// <summary>Grava as linhas marcadas na planilha (ou venda) do cliente e avisa quem abriu.</summary>
    private void Lancar()
    {
        int cod = Cliente;
        if (cod == 0) { lbAviso.Text = "Escolha o cliente."; return; }
        var itens = new Dictionary<int, double>();
        // Bounding by both counts keeps the index valid in linhas and in the grid.
        for (int i = 0; i < linhas.Count && i < grade.Rows.Count; i++)
        {
            // Rows without a matched product are skipped even if the user checks them. "is not
            // true" also skips a cell whose value is null.
            if (linhas[i].Codigo is not int p || grade.Rows[i].Cells["Incluir"].Value is not true) continue;
            // The editable quantity is parsed in the current culture. Blank, non-numeric, zero or
            // negative values drop the row.
            if (!double.TryParse(Convert.ToString(grade.Rows[i].Cells["Qtd"].Value), out double q) || q <= 0) continue;
            // The same product on two rows is summed: rows with 2 and 3 of product 15 give
            // itens[15] = 5.
            itens[p] = itens.TryGetValue(p, out double ja) ? ja + q : q;
        }
        if (itens.Count == 0) { lbAviso.Text = "Nenhum produto marcado para lançar."; return; }
        try
        {
            var loc = PedidoServico.LocalizarPlanilhaDoCliente(cod);
            // A null location means the client has no row in the day's sheet, so nothing is
            // written.
            if (loc == null) { lbAviso.Text = "O cliente não está na planilha do dia."; return; }
            var validos = new HashSet<int>(PedidoServico.CarregarProdutosComSinonimos().Select(p => p.Codigo));
            // An empty string means success. Any other text is shown and the form stays open.
            string erro = PedidoServico.Gravar(loc.Value.Caminho, loc.Value.Aba, cod, itens, ckSomar.Checked, validos);
            if (erro.Length > 0) { lbAviso.Text = erro; return; }
            bool venda = PedidoServico.EhVenda(loc.Value.Caminho);
            // For a sale, the number is the last comma-separated value of VendaDoDia: "120,134"
            // gives 134. Outside a sale, parsing "" leaves nVenda at 0.
            int.TryParse(venda ? PedidoServico.VendaDoDia(cod, PedidoServico.DataDoPedido()).Split(',').Last() : "", out int nVenda);
            string destino = venda ? "venda " + nVenda : PedidoServico.NomePlanilha(loc.Value.Caminho) + " / " + loc.Value.Aba;
            // The event is raised and the form closed only after a successful write.
            PedidoLancado?.Invoke(new LancamentoInfo(cod, numero, destino, nVenda, loc.Value.Caminho, loc.Value.Aba));
            Close();
        }
        catch (Exception ex) { lbAviso.Text = "Não consegui lançar: " + ex.Message; }
    }
}
