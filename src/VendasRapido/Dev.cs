/*
 * Collects sale lines in a grid, one client and product per row, and writes them all as pending
 * orders in one database transaction. Client and product are chosen through suggestion lists that
 * query the clientes and produtos tables. Choosing a product fills in a starting price. Any price
 * the user types or edits is kept per client and product in PrecosAlterados. Every add, edit or
 * delete re-sums the footer totals and rewrites a recovery draft, which is offered back on the
 * next load. Saving copies the grid on the UI thread, runs Gravar on a worker thread, and clears
 * the grid, prices and draft only when Gravar returns a non-null result; printing then runs in the
 * background.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.VendasRapido;

/// <summary>
/// Vendas "no atacado": um cliente por LINHA da lista, data escolhida para a venda inteira e preço
/// do cliente já preenchido (com opção de alterar antes de adicionar; a alteração vai para a tabela
/// precosClientes, como nos pedidos). Todas as linhas viram vendas pendentes em vendasPed/vendasItens
/// (um pedido por cliente+data) e, se marcado, os pedidos gerados são impressos.
/// </summary>
public partial class VendaPadrão : Form, ITelaResponsiva
{
    /// <summary>
    /// AddProduto and ProdutoEscolhido treat an empty Id as "no client chosen".
    /// </summary>
    private ListaSugestoes SugCliente;
    private ListaSugestoes SugProd;
    /// <summary>
    /// CodigoProd is cleared after each add, and by TxtProd.TextChanged whenever SugProd has no Id.
    /// AddProduto requires both it and SugProd.Id, so typed text without a pick cannot be added.
    /// </summary>
    private string CodigoProd = "", DescProd = "";
    /// <summary>
    /// Price loaded when the product was chosen; -1 means none was loaded, so any typed price, even
    /// 0, counts as changed. Example: loaded 12,50 and kept as 12,50 is not recorded; changed to
    /// 13,00 it is recorded.
    /// </summary>
    private decimal PreçoAnt = -1;
    /// <summary>
    /// Keyed by (client, product), so a later price for the same pair overwrites the earlier one.
    /// Gravar turns each entry into an update on precosClientes.
    /// </summary>
    private readonly Dictionary<(string Cliente, string Prod), decimal> PrecosAlterados = new();
    /// <summary>
    /// Atualizando makes CellValueChanged ignore cell writes done by code. Salvando blocks a second
    /// save, and blocks clearing, while a save is awaited.
    /// </summary>
    private bool Atualizando, Salvando;
    private const string NomeRascunho = "venda_rapida";
    /// <summary>
    /// Numbers written into SQL use the invariant culture so the decimal separator is a dot (12.5,
    /// not 12,5).
    /// </summary>
    private static readonly System.Globalization.CultureInfo Invariante = System.Globalization.CultureInfo.InvariantCulture;

    public VendaPadrão()
    {
        InitializeComponent();
        Resize += (_, _) => AjustarLayout();
    }

    /// <summary>
    /// Doubles backslashes and single quotes so the text can sit inside a quoted SQL literal; null
    /// becomes an empty string. Example: O'BRIEN becomes O''BRIEN.
    /// </summary>
    private static string Esc(string t) => (t ?? "").Replace("\\", "\\\\").Replace("'", "''");

    private void VendaPadrão_Load(object sender, EventArgs e)
    {
        Tela.EstilizarBotao(BtSalvar, Tela.Verde);
        Tela.EstilizarBotao(BtAdicionar, Tela.Azul);
        Tela.EstilizarBotao(BtLimpar);
        // With a decimal ValueType the grid parses edited text as decimal; text that fails to
        // parse raises DataError, handled below.
        foreach (var col in new[] { Quant, Preço })
            col.ValueType = typeof(decimal);
        SubTotal.ValueType = typeof(decimal);
        // Restores stored column widths. The handler below stores a width back only for columns
        // whose inherited auto-size mode is not Fill.
        Conf.ColunasDtgv.GetColuna(this, dataGridView1);
        dataGridView1.ColumnWidthChanged += (_, ev) =>
        {
            if (ev.Column.InheritedAutoSizeMode != DataGridViewAutoSizeColumnMode.Fill) Conf.ColunasDtgv.SetColuna(this, ev.Column);
        };
        // Matches the exact client code or any apelido containing the text, ordered by apelido and
        // capped at 15 rows.
        SugCliente = new ListaSugestoes(this, TxtCliente, t => MySql.ReadMySql(
            $"select codigo, apelido, bairro from clientes where codigo = '{Esc(t)}' or apelido like '%{Esc(t)}%' order by apelido limit 15", 1),
            1, 220)
        { LarguraMinima = 560, MostrarCodigo = true };
        SugCliente.Selecionou += ClienteEscolhido;
        // Enter sem a lista aberta: segue se já há cliente escolhido; senão marca o cliente como inválido.
        SugCliente.EnterSemLista += () =>
        {
            if (SugCliente.Id.Length > 0) { ClienteEscolhido(); return; }
            LbInvalidoCliente.Visible = TxtCliente.Text.Trim().Length > 0;
        };
        SugProd = new ListaSugestoes(this, TxtProd, t => MySql.ReadMySql(
            $"select codigo, descricao from produtos where codigo = '{Esc(t)}' or descricao like '%{Esc(t)}%' order by descricao limit 15", 1), 1)
        { LarguraMinima = 520, MostrarCodigo = true };
        SugProd.Selecionou += ProdutoEscolhido;
        SugProd.EnterSemLista += () =>
        {
            if (SugProd.Id.Length > 0) { TxtPreço.Focus(); TxtPreço.SelectAll(); }
            else LbVLinvalidoProd.Visible = TxtProd.Text.Trim().Length > 0;
        };
        // Typing after a pick leaves CodigoProd alone while SugProd still holds an Id; otherwise
        // the code is dropped so a stale product cannot be added.
        TxtProd.TextChanged += (_, _) => { if (SugProd.Id.Length == 0) CodigoProd = ""; };
        // Entrar nos campos já seleciona o conteúdo, para digitar por cima sem apagar.
        foreach (var txt in new[] { TxtQuant, TxtPreço })
            txt.Enter += (_, _) => BeginInvoke(txt.SelectAll);
        // Enter avança os campos (quant → produto → preço → adicionar): marcado como tecla de entrada
        // no PreviewKeyDown; o KeyDown captura e segue o fluxo.
        foreach (Control c in new Control[] { TxtQuant, TxtPreço, DtVenda })
            c.PreviewKeyDown += (_, ev) => { if (ev.KeyCode == Keys.Enter) ev.IsInputKey = true; };
        // The option is stored in the system config and serialized again on every toggle.
        CbRetornarCliente.Checked = Conf.Config.ConfigSistema.VendaRetornarCliente;
        CbRetornarCliente.CheckedChanged += (_, _) =>
        {
            Conf.Config.ConfigSistema.VendaRetornarCliente = CbRetornarCliente.Checked;
            Conf.ConfigSistema.SerealizarConfig();
        };
        // The sale date defaults to tomorrow when the ProximoDia option is on, otherwise to today.
        DtVenda.Value = Conf.Config.ConfvendaCompra.ProximoDia ? DateTime.Today.AddDays(1) : DateTime.Today;
        AtualizarTotais();
        AjustarLayout();
        // Deferred so focus and the recovery prompt happen after Load returns.
        BeginInvoke(() =>
        {
            TxtCliente.Focus();
            TxtCliente.SelectAll();
            OferecerRecuperacao();
        });
    }

    // ---------- Responsividade ----------

    private int Px(int valor) => (int)Math.Round(valor * this.DeviceDpi / 96.0);

    /// <summary>
    /// Places every control by hand in DPI-scaled pixels (Px(10) is 10 at 96 DPI and 15 at 144
    /// DPI). It returns early once disposed or when the client area is under 200 px either way.
    /// </summary>
    private void AjustarLayout()
    {
        if (IsDisposed || ClientSize.Width < 200 || ClientSize.Height < 200) return;
        SuspendLayout();
        try
        {
            int m = Px(10), gap = Px(12);
            int w = ClientSize.Width - 2 * m;
            PanelTopo.SetBounds(m, m, w, Px(140));
            int yRot = Px(8), yCampo = Px(27);
            // linha 1: data, cliente (largura se ajusta ao espaço) e o "retornar"
            int x = Px(14);
            Posicionar(label1, DtVenda, x, yRot, yCampo, Px(140));
            x = DtVenda.Right + gap;
            int lGap = CbRetornarCliente.PreferredSize.Width;
            // The client box gets the space left after the date, the checkbox and three gaps,
            // clamped to 220–560 scaled px.
            int lCliente = Math.Clamp(w - x - lGap - 3 * gap, Px(220), Px(560));
            Posicionar(label3, TxtCliente, x, yRot, yCampo, lCliente);
            LbInvalidoCliente.Location = new Point(TxtCliente.Left, TxtCliente.Bottom + Px(2));
            CbRetornarCliente.Location = new Point(TxtCliente.Right + gap, TxtCliente.Top + (TxtCliente.Height - CbRetornarCliente.Height) / 2);
            // linha 2: quant, produto (largura se ajusta) e preço
            int yRot2 = Px(72), yCampo2 = Px(91), lQuant = Px(140);
            x = Px(14);
            Posicionar(label4, TxtQuant, x, yRot2, yCampo2, Px(110));
            x = TxtQuant.Right + gap;
            int lPreço = Px(120);
            // lQuant also serves as the Adicionar button width. The product box takes the rest of
            // the row after quant, price, button and four gaps, clamped to 220–640 scaled px.
            int lProd = Math.Clamp(w - x - lPreço - lQuant - 4 * gap, Px(220), Px(640));
            Posicionar(label5, TxtProd, x, yRot2, yCampo2, lProd);
            x = TxtProd.Right + gap;
            Posicionar(label6, TxtPreço, x, yRot2, yCampo2, lPreço);
            BtAdicionar.SetBounds(TxtPreço.Right + gap, TxtPreço.Top - Px(1), lQuant, TxtPreço.Height + Px(2));
            LbVLinvalidoQuant.Location = new Point(TxtQuant.Left, TxtQuant.Bottom + Px(2));
            LbVLinvalidoProd.Location = new Point(TxtProd.Left, TxtProd.Bottom + Px(2));
            LbVLinvalidoPreço.Location = new Point(TxtPreço.Left, TxtPreço.Bottom + Px(2));
            // rodapé
            int hRodape = Px(58);
            PanelRodape.SetBounds(m, ClientSize.Height - m - hRodape, w, hRodape);
            AjustarRodape();
            int gridTop = PanelTopo.Bottom + Px(8);
            // The grid fills the space between the top panel and the footer, never shorter than 60
            // scaled px.
            dataGridView1.SetBounds(m, gridTop, w, Math.Max(Px(60), PanelRodape.Top - Px(8) - gridTop));
            // The loading overlay always covers the whole client area, so it can hide the form
            // during a save.
            ImageCarregando.Bounds = ClientRectangle;
        }
        finally { ResumeLayout(false); }
    }

    /// <summary>
    /// The label sits 1 px left of its field; the field keeps its own height and only moves and
    /// takes the given width.
    /// </summary>
    private static void Posicionar(Label rotulo, Control campo, int x, int yRotulo, int yCampo, int largura)
    {
        rotulo.Location = new Point(x - 1, yRotulo);
        campo.SetBounds(x, yCampo, largura, campo.Height);
    }

    /// <summary>
    /// Lays out the footer. The print buttons run left to right after the label. Salvar, Limpar,
    /// the total and the item count are placed right to left, each relative to the previous one,
    /// and the tip fills whatever lies between.
    /// </summary>
    private void AjustarRodape()
    {
        int w = PanelRodape.ClientSize.Width, h = PanelRodape.ClientSize.Height;
        int gap = Px(8);
        int yBotoes = (h - Px(34)) / 2;
        label7.Location = new Point(Px(12), (h - label7.Height) / 2);
        // "Imprimir:" anexado à esquerda; "Salvar" anexado à direita
        int x = label7.Right + gap;
        foreach (var rb in new ButtonBase[] { RbNãoImprimir, RbImprQuant, RbImprPedido, Cb2Via })
        {
            rb.SetBounds(x, yBotoes, rb.Width, Px(34));
            x = rb.Right + Px(4);
        }
        BtSalvar.SetBounds(w - Px(10) - Px(140), (h - Px(42)) / 2, Px(140), Px(42));
        BtLimpar.SetBounds(BtSalvar.Left - Px(8) - Px(126), BtSalvar.Top, Px(126), BtSalvar.Height);
        // Total na ponta: sempre o valor inteiro, sem cortes nem reticências.
        int lLbTotal = Math.Max(Px(130), TextRenderer.MeasureText(LbTotal.Text, LbTotal.Font).Width + Px(8));
        LbTotal.SetBounds(BtLimpar.Left - Px(16) - lLbTotal, Px(17), lLbTotal, h - Px(19));
        label8.Location = new Point(LbTotal.Left + Px(2), Px(3));
        LbItens.SetBounds(LbTotal.Left - Px(16) - Px(90), 0, Px(90), h);
        // dica entre os botões de impressão e os itens; some se não couber
        x = Cb2Via.Right + Px(18);
        int espaco = LbItens.Left - Px(10) - (x);
        // The tip hides below 220 scaled px of room. Its width is kept at least 1 so SetBounds
        // never gets a negative size.
        LbDica.Visible = espaco >= Px(220);
        LbDica.SetBounds(x, 0, Math.Max(1, espaco), h);
    }

    // ---------- Campos ----------

    private void ClienteEscolhido()
    {
        // Runs on a client pick and on Enter with a client already chosen; moves on to the
        // quantity.
        LbInvalidoCliente.Visible = false;
        TxtQuant.Focus();
        TxtQuant.SelectAll();
    }

    private void ProdutoEscolhido()
    {
        LbVLinvalidoProd.Visible = false;
        CodigoProd = SugProd.Id;
        DescProd = TxtProd.Text.Trim();
        PreçoAnt = -1;
        // The price comes from produtos.preco when the fixed-price option is on or no client is
        // chosen; otherwise from that client's row in precosClientes. On a query error, no row, or
        // NULL, the price box is emptied and PreçoAnt stays -1.
        var da = MySql.ReadMySql(Conf.Config.ConfGerais.PreçoProdFixo || SugCliente.Id.Length == 0
            ? "select preco from produtos where codigo = '" + Esc(CodigoProd) + "'"
            : "select preco from precosClientes where IdProd = '" + Esc(CodigoProd) + "' and IdCliente = '" + Esc(SugCliente.Id) + "'", 1);
        if (!MySql.Error && da.Rows.Count > 0 && da.Rows[0][0] != DBNull.Value)
        {
            PreçoAnt = Convert.ToDecimal(da.Rows[0][0]);
            TxtPreço.Text = Tela.Moeda(PreçoAnt);
        }
        else TxtPreço.Text = "";
        TxtPreço.Focus();
        TxtPreço.SelectAll();
    }

    private void TxtCliente_TextChanged(object sender, EventArgs e)
    {
        LbInvalidoCliente.Visible = false;
    }

    private void TxtQuant_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.Handled = e.SuppressKeyPress = true;
        // The quantity must parse and be above zero. It is then rewritten in pt-BR with up to
        // three decimals, e.g. 2.500 becomes "2,5".
        if (!Tela.TryDec(TxtQuant.Text, out var q) || q <= 0)
        {
            LbVLinvalidoQuant.Visible = true;
            TxtQuant.SelectAll();
            return;
        }
        LbVLinvalidoQuant.Visible = false;
        TxtQuant.Text = q.ToString("0.###", Tela.PtBr);
        TxtProd.Focus();
        TxtProd.SelectAll();
    }

    private void TxtPreço_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.Handled = e.SuppressKeyPress = true;
        AddProduto();
    }

    private void BtAdicionar_Click(object sender, EventArgs e) => AddProduto();

    private void DtVenda_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.Handled = e.SuppressKeyPress = true;
        TxtCliente.Focus();
        TxtCliente.SelectAll();
    }

    // ---------- Lista ----------

    private void AddProduto()
    {
        // Checks run in order: client, quantity, product, price. The first failure shows its
        // label, focuses that field and stops. A price of 0 passes; a negative one does not.
        if (SugCliente.Id.Length == 0)
        {
            LbInvalidoCliente.Visible = true;
            TxtCliente.Focus();
            TxtCliente.SelectAll();
            return;
        }
        if (!Tela.TryDec(TxtQuant.Text, out var quant) || quant <= 0)
        {
            LbVLinvalidoQuant.Visible = true;
            TxtQuant.Focus();
            TxtQuant.SelectAll();
            return;
        }
        if (CodigoProd.Length == 0 || SugProd.Id.Length == 0)
        {
            LbVLinvalidoProd.Visible = true;
            TxtProd.Focus();
            TxtProd.SelectAll();
            return;
        }
        if (!Tela.TryDec(TxtPreço.Text, out var preco) || preco < 0)
        {
            LbVLinvalidoPreço.Visible = true;
            TxtPreço.Focus();
            TxtPreço.SelectAll();
            return;
        }
        LbInvalidoCliente.Visible = LbVLinvalidoQuant.Visible = LbVLinvalidoProd.Visible = LbVLinvalidoPreço.Visible = false;
        var cliente = SugCliente.Id;
        // A changed price is stored per client and product, to be written to precosClientes on
        // save.
        if (preco != PreçoAnt) PrecosAlterados[(cliente, CodigoProd)] = preco;

        // Set so the cell writes below do not trigger the CellValueChanged logic.
        Atualizando = true;
        int r = dataGridView1.Rows.Add();
        var row = dataGridView1.Rows[r];
        row.Cells["CodProd"].Value = CodigoProd;
        row.Cells["CodCliente"].Value = cliente;
        row.Cells["Cliente"].Value = TxtCliente.Text.Trim();
        row.Cells["Produto"].Value = DescProd;
        row.Cells["Quant"].Value = quant;
        row.Cells["Preço"].Value = preco;
        // Example: 3 × 4,333 = 12,999, rounded to 13,00.
        row.Cells["SubTotal"].Value = Math.Round(quant * preco, 2);
        // The date is kept as dd/MM/yyyy text; BtSalvar_Click parses it back with the same format.
        row.Cells["Data"].Value = DtVenda.Value.ToString("dd/MM/yyyy");
        Atualizando = false;
        dataGridView1.ClearSelection();
        row.Selected = true;
        // Setting the first displayed row can throw InvalidOperationException; it is swallowed and
        // the row stays added.
        try { dataGridView1.FirstDisplayedScrollingRowIndex = r; } catch (InvalidOperationException) { }
        AtualizarTotais();
        SalvarRascunho();

        // The client stays chosen; quantity, price and product are cleared for the next line.
        TxtQuant.Text = "";
        TxtPreço.Text = "";
        SugProd.Limpar();
        CodigoProd = "";
        PreçoAnt = -1;
        // Com a opção marcada volta para o CLIENTE (venda rápida em sequência); desmarcada vai para a quantidade.
        if (CbRetornarCliente.Checked)
        {
            TxtCliente.Focus();
            TxtCliente.SelectAll();
        }
        else TxtQuant.Focus();
    }

    /// <summary>
    /// Sums the SubTotal cells as stored rather than recomputing quant × price. Limpar stays
    /// enabled while there are rows or pending prices.
    /// </summary>
    private void AtualizarTotais()
    {
        decimal total = 0;
        foreach (DataGridViewRow row in dataGridView1.Rows) total += Tela.Dec(row.Cells["SubTotal"].Value);
        int itens = dataGridView1.Rows.Count;
        LbTotal.Text = "R$ " + Tela.Moeda(total);
        LbItens.Text = itens == 1 ? "1 ITEM" : $"{itens} ITENS";
        BtLimpar.Enabled = itens > 0 || PrecosAlterados.Count > 0;
        AjustarRodape(); // a largura do TOTAL acompanha o valor; reposiciona a dica
    }

    /// <summary>Grava a lista em rascunho (recuperação contra quedas). Os preços alterados
    /// pendentes também são guardados.</summary>
    private void SalvarRascunho()
    {
        // An empty grid deletes the draft instead of saving an empty one.
        if (dataGridView1.Rows.Count == 0)
        {
            RascunhoLista.Apagar(NomeRascunho);
            return;
        }
        var rasc = new Rascunho();
        foreach (DataGridViewRow row in dataGridView1.Rows)
            rasc.Itens.Add(new ItemRascunho
            {
                CodProd = Convert.ToString(row.Cells["CodProd"].Value) ?? "",
                CodPessoa = Convert.ToString(row.Cells["CodCliente"].Value) ?? "",
                Pessoa = Convert.ToString(row.Cells["Cliente"].Value) ?? "",
                Produto = Convert.ToString(row.Cells["Produto"].Value) ?? "",
                Quant = Tela.Dec(row.Cells["Quant"].Value),
                Preco = Tela.Dec(row.Cells["Preço"].Value),
                Data = Convert.ToString(row.Cells["Data"].Value) ?? "",
            });
        foreach (var ((codPessoa, codProd), preco) in PrecosAlterados)
            rasc.Precos.Add(new PrecoRascunho { CodPessoa = codPessoa, CodProd = codProd, Preco = preco });
        RascunhoLista.Salvar(NomeRascunho, rasc);
    }

    /// <summary>
    /// Declining deletes the draft. Accepting appends its rows to the grid and restores its prices;
    /// the draft file itself is left in place.
    /// </summary>
    private void OferecerRecuperacao()
    {
        var rasc = RascunhoLista.Ler(NomeRascunho);
        if (rasc == null || IsDisposed) return;
        // The total shown in the prompt uses the same per-line two-decimal rounding as the grid.
        decimal total = rasc.Itens.Sum(i => Math.Round(i.Quant * i.Preco, 2));
        int clientes = rasc.Itens.Select(i => i.CodPessoa).Distinct().Count();
        if (MessageBox.Show(
            $"Ficou uma lista de VENDA que não foi salva (de {rasc.Salvo:dd/MM/yyyy 'às' HH:mm}):\n\n" +
            $"{rasc.Itens.Count} {(rasc.Itens.Count == 1 ? "item" : "itens")} de {clientes} cliente{(clientes == 1 ? "" : "s")}, total R$ {Tela.Moeda(total)}.\n\n" +
            "Deseja recuperar essa lista?", "CalteNia avisa...", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
        {
            RascunhoLista.Apagar(NomeRascunho);
            return;
        }
        // Subtotals are recomputed from quantity and price rather than read from the draft.
        Atualizando = true;
        foreach (var it in rasc.Itens)
        {
            int r = dataGridView1.Rows.Add();
            var row = dataGridView1.Rows[r];
            row.Cells["CodProd"].Value = it.CodProd;
            row.Cells["CodCliente"].Value = it.CodPessoa;
            row.Cells["Cliente"].Value = it.Pessoa;
            row.Cells["Produto"].Value = it.Produto;
            row.Cells["Quant"].Value = it.Quant;
            row.Cells["Preço"].Value = it.Preco;
            row.Cells["SubTotal"].Value = Math.Round(it.Quant * it.Preco, 2);
            row.Cells["Data"].Value = it.Data;
        }
        Atualizando = false;
        foreach (var p in rasc.Precos) PrecosAlterados[(p.CodPessoa, p.CodProd)] = p.Preco;
        dataGridView1.ClearSelection();
        AtualizarTotais();
    }

    private void BtLimpar_Click(object sender, EventArgs e)
    {
        // Does nothing during a save, or when there are no rows and no pending prices.
        if (Salvando || dataGridView1.Rows.Count == 0 && PrecosAlterados.Count == 0) return;
        if (MessageBox.Show($"Limpar a lista inteira ({dataGridView1.Rows.Count} itens)?\nNada será salvo.", "CalteNia avisa...",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
        // An open cell edit is cancelled first so its value is dropped along with the rows.
        if (dataGridView1.IsCurrentCellInEditMode) dataGridView1.CancelEdit();
        dataGridView1.Rows.Clear();
        PrecosAlterados.Clear();
        RascunhoLista.Apagar(NomeRascunho);
        AtualizarTotais();
        TxtCliente.Focus();
        TxtCliente.SelectAll();
    }

    private void DataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        // Reacts only to user edits of Quant or Preço. A Preço edit always records the price, even
        // when it matches the loaded one.
        if (Atualizando || e.RowIndex < 0) return;
        string coluna = dataGridView1.Columns[e.ColumnIndex].Name;
        if (coluna != "Quant" && coluna != "Preço") return;
        var row = dataGridView1.Rows[e.RowIndex];
        decimal quant = Tela.Dec(row.Cells["Quant"].Value), preco = Tela.Dec(row.Cells["Preço"].Value);
        if (coluna == "Preço")
            PrecosAlterados[(Convert.ToString(row.Cells["CodCliente"].Value) ?? "", Convert.ToString(row.Cells["CodProd"].Value) ?? "")] = preco;
        // The subtotal write is wrapped in Atualizando so it does not re-enter this handler.
        Atualizando = true;
        row.Cells["SubTotal"].Value = Math.Round(quant * preco, 2);
        Atualizando = false;
        AtualizarTotais();
        SalvarRascunho();
    }

    private void DataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
        // Bad cell input is cancelled without an exception dialog, and the cell goes back to its
        // previous value.
        e.Cancel = true;
        e.ThrowException = false;
        dataGridView1.CancelEdit();
    }

    private void DataGridView1_KeyDown(object sender, KeyEventArgs e)
    {
        // The grid uses cell selection, so several selected cells can share a row; the HashSet
        // keeps each row once. Removing rows leaves PrecosAlterados unchanged.
        if (e.KeyCode != Keys.Delete || dataGridView1.IsCurrentCellInEditMode) return;
        var selecionadas = new List<DataGridViewRow>();
        var vistas = new HashSet<DataGridViewRow>();
        foreach (DataGridViewCell cell in dataGridView1.SelectedCells)
            if (vistas.Add(cell.OwningRow)) selecionadas.Add(cell.OwningRow);
        if (selecionadas.Count == 0) return;
        e.Handled = e.SuppressKeyPress = true;
        string pergunta = selecionadas.Count == 1
            ? $"Tirar o produto {selecionadas[0].Cells["Produto"].Value} da lista?"
            : $"Tirar os {selecionadas.Count} produtos selecionados da lista?";
        if (MessageBox.Show(pergunta, "CalteNia avisa...", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
        foreach (var row in selecionadas) dataGridView1.Rows.Remove(row);
        AtualizarTotais();
        SalvarRascunho();
    }

    // ---------- Teclas de tela inteira ----------

    private void VendaPadrão_KeyDown(object sender, KeyEventArgs e)
    {
        // Works from any field because the designer sets KeyPreview: F5 client, F6 quantity, F7
        // product, Ctrl+S save.
        switch (e.KeyCode)
        {
            case Keys.F5:
                e.Handled = e.SuppressKeyPress = true;
                TxtCliente.Focus();
                TxtCliente.SelectAll();
                break;
            case Keys.F6:
                e.Handled = e.SuppressKeyPress = true;
                TxtQuant.Focus();
                TxtQuant.SelectAll();
                break;
            case Keys.F7:
                e.Handled = e.SuppressKeyPress = true;
                TxtProd.Focus();
                TxtProd.SelectAll();
                break;
            case Keys.S:
                if (e.Control) { e.Handled = e.SuppressKeyPress = true; BtSalvar_Click(sender, e); }
                break;
        }
    }

    // ---------- Gravação ----------

    private enum TipoImpressao { Nenhuma, Quantidade, Pedido }

    /// <summary>
    /// A snapshot of one grid row with the date already parsed, so Gravar never touches controls
    /// from the worker thread.
    /// </summary>
    private sealed record LinhaVenda(string CodProd, string CodCliente, decimal Quant, decimal Preço, decimal SubTotal, DateTime Data);

    private async void BtSalvar_Click(object sender, EventArgs e)
    {
        if (Salvando) return;
        // Commits an open edit so it is included in the snapshot.
        if (dataGridView1.IsCurrentCellInEditMode) dataGridView1.EndEdit();
        // Saving is allowed with only changed prices and no rows.
        if (dataGridView1.Rows.Count == 0 && PrecosAlterados.Count == 0) return;
        var linhas = dataGridView1.Rows.Cast<DataGridViewRow>()
            .Select(r => new LinhaVenda(
                Convert.ToString(r.Cells["CodProd"].Value) ?? "",
                Convert.ToString(r.Cells["CodCliente"].Value) ?? "",
                Tela.Dec(r.Cells["Quant"].Value), Tela.Dec(r.Cells["Preço"].Value), Tela.Dec(r.Cells["SubTotal"].Value),
                DateTime.ParseExact(Convert.ToString(r.Cells["Data"].Value) ?? "", "dd/MM/yyyy", Tela.PtBr)))
            .ToList();
        var precos = PrecosAlterados.ToList();
        // The print choices are read before the await, while still on the UI thread.
        var impressao = RbImprPedido.Checked ? TipoImpressao.Pedido : RbImprQuant.Checked ? TipoImpressao.Quantidade : TipoImpressao.Nenhuma;
        bool segundaVia = Cb2Via.Checked;
        Salvando = true;
        BtSalvar.Enabled = false;
        ImageCarregando.BringToFront();
        ImageCarregando.Visible = true;
        string pedidos = null;
        try
        {
            // Gravar runs on the thread pool. An exception is shown as a warning and pedidos stays
            // null, so the list is kept.
            pedidos = await Task.Run(() => Gravar(linhas, precos));
        }
        catch (Exception ex)
        {
            Global.Aviso("Não foi possível salvar a venda.\n\n" + ex.Message);
        }
        // null means failure. Any other value, including "" when nothing produced an order, clears
        // the grid, prices and draft.
        if (pedidos != null)
        {
            dataGridView1.Rows.Clear();
            PrecosAlterados.Clear();
            RascunhoLista.Apagar(NomeRascunho);
            AtualizarTotais();
            if (impressao != TipoImpressao.Nenhuma && pedidos.Length > 0)
                _ = Task.Run(() => Imprimir(pedidos, impressao, segundaVia));
        }
        // Reached after either outcome, since every exception from the save is caught above.
        ImageCarregando.Visible = false;
        BtSalvar.Enabled = true;
        Salvando = false;
        TxtCliente.Focus();
        TxtCliente.SelectAll();
    }

    /// <summary>Grava a lista inteira em transação: preços alterados em cada cliente + pedidos
    /// pendentes (um por cliente+data). Devolve os códigos dos pedidos gerados.</summary>
    private static string Gravar(List<LinhaVenda> linhas, List<KeyValuePair<(string Cliente, string Prod), decimal>> precos)
    {
        var cmds = new List<string>();
        foreach (var ((cliente, prod), preco) in precos)
            if (cliente.Length > 0 && prod.Length > 0)
                cmds.Add($"update precosClientes set preco = {preco.ToString(Invariante)} where IdCliente = '{Esc(cliente)}' and IdProd = '{Esc(prod)}';");
        var novos = new List<int>();
        if (linhas.Count > 0)
        {
            // The next code is max + 1, or 1001 for an empty table, and further codes are counted
            // up in memory. Example: max 1500 gives orders 1501, 1502 and so on. The query fails
            // as a whole by returning null.
            var da = MySql.ReadMySql("select coalesce(max(codigo) + 1, 1001) from vendasPed", 1);
            if (MySql.Error || da.Rows.Count == 0) return null;
            int codPed = Convert.ToInt32(da.Rows[0][0]);
            // One order per client and calendar date. Two rows for the same client and date share
            // one order; the same client on two dates gets two orders.
            foreach (var grupo in linhas.GroupBy(l => (l.CodCliente, l.Data.Date)))
            {
                var itens = grupo.ToList();
                decimal total = itens.Sum(x => x.SubTotal);
                // DataVenc starts NULL; VlNota is the sum of the grouped rows' subtotals.
                cmds.Add("insert into vendasPed(Codigo,IdCliente,DataVenda,DataVenc,VlNota) values " +
                         $"({codPed},'{Esc(grupo.Key.CodCliente)}','{grupo.Key.Date:yyyy-MM-dd} 00:00:00',null,{total.ToString(Invariante)});");
                cmds.Add("insert into vendasItens(Codigo,IdProd,Quant,Preco) values " +
                         string.Join(",", itens.Select(x => $"({codPed},'{Esc(x.CodProd)}',{x.Quant.ToString(Invariante)},{x.Preço.ToString(Invariante)})")) + ";");
                novos.Add(codPed);
                codPed++;
            }
            // Sets the due date to the sale date plus the client's prazo for every order whose
            // DataVenc is still NULL.
            cmds.Add("update vendasPed inner join clientes on vendasPed.IdCliente = clientes.codigo set DataVenc = adddate(DataVenda, interval prazo day) where DataVenc is null;");
            // Orders with Ordem 0 take their own code as Ordem.
            cmds.Add("update vendasPed set Ordem = Codigo where Ordem = 0;");
        }
        // With nothing to write, "" is returned as success with no orders.
        if (cmds.Count == 0) return "";
        // All commands go in one transaction; if it fails, null is returned.
        if (!MySql.WriteMySqlTransaction(cmds, 1)) return null;
        // Example result: "1501,1502".
        return string.Join(",", novos);
    }

    /// <summary>
    /// Prints once, or twice when the second copy is ticked, with a new Imprimir object each pass.
    /// Pedido prints full orders; any other type prints quantities only. Errors become a warning.
    /// </summary>
    private static void Imprimir(string pedidos, TipoImpressao tipo, bool segundaVia)
    {
        try
        {
            for (int i = 0; i < (segundaVia ? 2 : 1); i++)
            {
                var imp = new Impressao.Imprimir { ListPedidos = pedidos, Venda = true, ImpressaoRapida = true };
                if (tipo == TipoImpressao.Pedido) imp.ImprimirPedidos();
                else imp.ImprimirSomenteQnt();
            }
        }
        catch (Exception ex)
        {
            Global.Aviso("A venda foi salva, mas não foi possível imprimir.\n\n" + ex.Message);
        }
    }
}
