/*
 * Runs a full-window purchase entry screen: the user picks a supplier and a product from
 * suggestion lists backed by MySQL queries, then types quantity and price, and each entry becomes
 * a row of an editable grid. After every add, edit or removal the footer totals are recomputed
 * from the grid, and the list plus the changed supplier prices are written to a local draft that
 * is offered back on the next load. Saving takes a snapshot on the UI thread. A background task
 * then updates the changed prices and inserts one purchase order per supplier and date in a single
 * transaction, with optional printing afterwards. The Atualizando flag silences the grid's change
 * handler while code writes cells, and Salvando blocks a second save or a clear while a save runs.
 */
using BrinoNor.Conf;
using BrinoNor.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using static BrinoNor.Conf.ConfigGerais;

namespace BrinoNor.Compra;

/// <summary>
/// Compra rápida: escolher fornecedor, quantidade, produto e preço e juntar tudo numa lista (grade editável + rodapé com
/// TOTAL e botão SALVAR). O vencimento base vem da forma de pagamento e do prazo em semanas das configurações de compra.
/// O preço sugerido é o do produto (ou do fornecedor); preços alterados vão pra precosFornecedores ao salvar.
/// </summary>
public class CompraPadrão : Form, ITelaResponsiva
{
    /// <summary>
    /// Both lists are created in the Load handler and later uses dereference them with !, so
    /// nothing that uses them may run before Load. An empty Id means no entry has been picked.
    /// </summary>
    private ListaSugestoes? SugForn, SugProd;
    /// <summary>
    /// CodigoProd is filled only when a product is picked and is reset after each add; AddProduto
    /// refuses the item while it is empty.
    /// </summary>
    private string CodigoProd = "", DescProd = "";
    /// <summary>
    /// -1 marks that no stored price was found. AddProduto rejects negative prices, so a typed
    /// price can never equal -1, and any price typed for a product without a stored one is recorded
    /// as altered.
    /// </summary>
    private decimal PreçoAnt = -1;       // preço de compra do produto do cadastro (pra comparar com o digitado)
    /// <summary>
    /// Pending supplier prices keyed by supplier and product code; a later price for the same pair
    /// overwrites the earlier one. Filled by AddProduto, by edits to the price column and by draft
    /// recovery, and emptied only by a clear or a successful save.
    /// </summary>
    private readonly Dictionary<(string CodForn, string CodProd), decimal> PrecosAlterados = new();
    /// <summary>
    /// Atualizando must be raised around every programmatic cell write, otherwise CellValueChanged
    /// would recompute, record a price and re-save the draft while a row is half filled.
    /// </summary>
    private bool Atualizando, Salvando;
    /// <summary>
    /// Key under which RascunhoLista stores, reads and deletes this screen's draft.
    /// </summary>
    private const string NomeRascunho = "compra_rapida";
    /// <summary>
    /// Every resize reruns the manual layout, because positions are computed in code rather than
    /// anchored.
    /// </summary>
    public CompraPadrão(Panel? pai = null)
    {
        InitializeComponent();
        Resize += (_, _) => AjustarLayout();
    }

    /// <summary>
    /// Prepares text for a single-quoted SQL literal by doubling backslashes and single quotes,
    /// e.g. D'AGUA becomes D''AGUA.
    /// </summary>
    private static string Esc(string s) => s.Replace("\\", "\\\\").Replace("'", "''");

    private void CompraPadrão_Load(object? sender, EventArgs e)
    {
        Tela.EstilizarBotao(BtSalvar, Tela.Verde);
        Tela.EstilizarBotao(BtAdicionar, Tela.Azul);
        Tela.EstilizarBotao(BtLimpar);

        // Decimal as the value type makes the grid parse edits as numbers; text that fails to
        // parse raises DataError, handled by DataGridView1_DataError.
        foreach (var c in new[] { Quant, Preço }) c.ValueType = typeof(decimal);
        SubTotal.ValueType = typeof(decimal);

        // Restores stored column widths; the handler below stores manual width changes under the
        // same key, skipping columns whose inherited sizing mode is Fill.
        Conf.ColunasDtgv.GetColuna(this, dataGridView1, "_List_Compras");
        dataGridView1.ColumnWidthChanged += (_, ev) =>
        {
            if (ev.Column.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill) return;
            Conf.ColunasDtgv.SetColuna(this, ev.Column, "_List_Compras");
        };

        // Supplier search matches the exact code or any name containing the typed text, ordered by
        // name and capped at 15 rows.
        SugForn = new ListaSugestoes(this, TxtForn,
            t => MySql.ReadMySql($"select codigo, Nome, Bairro from fornecedores where codigo = '{Esc(t)}' or Nome like '%{Esc(t)}%' order by Nome limit 15"), 1, 220)
        { LarguraMinima = 560, MostrarCodigo = true };
        SugForn.Selecionou += FornecedorEscolhido;
        // Enter with no list open moves on when a supplier is already picked; otherwise it flags
        // the field only if something was typed, so Enter on an empty field shows nothing.
        SugForn.EnterSemLista += () =>
        {
            if (SugForn.Id.Length > 0) FornecedorEscolhido();
            else LbInvalidoForn.Visible = TxtForn.Text.Trim().Length > 0;
        };

        // Product search works like the supplier one: exact code or description substring, at most
        // 15 rows.
        SugProd = new ListaSugestoes(this, TxtProd,
            t => MySql.ReadMySql($"select codigo, descricao from produtos where codigo = '{Esc(t)}' or descricao like '%{Esc(t)}%' order by descricao limit 15"))
        { LarguraMinima = 520, MostrarCodigo = true };
        SugProd.Selecionou += ProdutoEscolhido;
        // With a product picked, Enter jumps to the price field; otherwise non-empty text is
        // flagged as invalid.
        SugProd.EnterSemLista += () =>
        {
            if (SugProd.Id.Length > 0) { TxtPreço.Focus(); TxtPreço.SelectAll(); }
            else LbVLinvalidoProd.Visible = TxtProd.Text.Trim().Length > 0;
        };
        // While the suggestion list holds no picked Id, any typing clears CodigoProd, so text that
        // was not picked from the list can't reuse an older code.
        TxtProd.TextChanged += (_, _) => { if (SugProd.Id.Length == 0) CodigoProd = ""; };

        // The selection is posted with BeginInvoke so it runs after the focus change finishes,
        // leaving the whole text selected for overtyping.
        foreach (var txt in new[] { TxtQuant, TxtPreço })
            txt.Enter += (_, _) => BeginInvoke(new Action(txt.SelectAll));
        // Marking Enter as an input key lets it reach these controls' KeyDown handlers, which move
        // focus or add the item.
        foreach (Control c in new Control[] { TxtQuant, TxtPreço, Dtcompra, DtVenc })
            c.PreviewKeyDown += (_, ev) => { if (ev.KeyCode == Keys.Enter) ev.IsInputKey = true; };

        CbRetornarForn.Checked = ConfigGeral.VendaCompra_Rapida.ComprasRetornarForn;
        // The in-memory setting changes only when SetConfigGeral reports success.
        CbRetornarForn.CheckedChanged += (_, _) =>
        {
            if (!SetConfigGeral<bool>(x => x.VendaCompra_Rapida.ComprasRetornarForn, CbRetornarForn.Checked)) return;
            ConfigGeral.VendaCompra_Rapida.ComprasRetornarForn = CbRetornarForn.Checked;
        };

        // The purchase date starts at today, and the due date is derived from configuration before
        // the first layout and totals are drawn.
        Dtcompra.Value = DateTime.Today;
        DefinirVencimentoBase();
        AtualizarTotais();
        AjustarLayout();

        // Posted so that focusing and the recovery prompt happen after the form has finished
        // loading.
        BeginInvoke(new Action(() =>
        {
            TxtForn.Focus(); TxtForn.SelectAll();
            OferecerRecuperacao();
        }));
    }

    // ------------------------------------------------------------ layout responsivo da tela cheia ----
    private int Px(int valor) => (int)Math.Round(valor * this.DeviceDpi / 96.0);

    /// <summary>
    /// Places every control by hand in DPI-scaled pixels and does nothing while disposed or while
    /// the client area is under 200 in either direction. At 96 DPI and width 1280 the margin is 10
    /// and the usable width 1260. The top panel is 140 high and the footer 58 high at the bottom.
    /// The grid takes what is left between them with 8 pixel spacing, never less than 60 high.
    /// </summary>
    private void AjustarLayout()
    {
        if (IsDisposed || ClientSize.Width < 200 || ClientSize.Height < 200) return;
        // Suspending layout keeps the many SetBounds calls from relaying out one by one; the
        // finally block resumes layout even if a step throws.
        SuspendLayout();
        try
        {
            int margem = Px(10), gap = Px(12);
            int aLargura = ClientSize.Width - margem * 2;

            PanelTopo.SetBounds(margem, margem, aLargura, Px(140));
            int yRot = Px(8), yCampo = Px(27), altT = Px(34);

            int x = Px(14);
            Posicionar(label1, Dtcompra, x, yRot, yCampo, Px(140));
            x = Dtcompra.Right + gap;
            Posicionar(label2, DtVenc, x, yRot, yCampo, Px(140));
            x = DtVenc.Right + gap;
            int larCbRetornar = CbRetornarForn.PreferredSize.Width;
            // The supplier field gets the room left after the two date pickers, the checkbox and
            // three gaps, kept between 220 and 560 scaled. At 96 DPI x is 14+140+12+140+12 = 318,
            // and with a 313 pixel checkbox 1260-318-313-36 = 593, which is clamped to 560.
            int largForn = Math.Clamp(aLargura - x - larCbRetornar - 3 * gap, Px(220), Px(560));
            Posicionar(label3, TxtForn, x, yRot, yCampo, largForn);
            LbInvalidoForn.Location = new Point(TxtForn.Left, TxtForn.Bottom + Px(2));
            CbRetornarForn.Location = new Point(TxtForn.Right + gap, TxtForn.Top + (TxtForn.Height - CbRetornarForn.Height) / 2);

            int yRotP = Px(72), yCampoP = Px(91);
            x = Px(14);
            Posicionar(label4, TxtQuant, x, yRotP, yCampoP, Px(110));
            x = TxtQuant.Right + gap;
            int larBtnAdd = Px(140);
            // The product field gets what is left after quantity, price (120), the add button
            // (140) and four gaps, kept between 220 and 640 scaled. At 96 DPI x is 136, so
            // 1260-136-120-140-48 = 816, which is clamped to 640.
            int larProd = Math.Clamp(aLargura - x - Px(120) - larBtnAdd - 4 * gap, Px(220), Px(640));
            Posicionar(label5, TxtProd, x, yRotP, yCampoP, larProd);
            x = TxtProd.Right + gap;
            Posicionar(label6, TxtPreço, x, yRotP, yCampoP, Px(120));
            // um pouco mais alto que o campo de preço, pra alinhar na mesma linha
            BtAdicionar.SetBounds(TxtPreço.Right + gap, TxtPreço.Top - Px(1), larBtnAdd, TxtPreço.Height + Px(2));
            LbVLinvalidoQuant.Location = new Point(TxtQuant.Left, TxtQuant.Bottom + Px(2));
            LbVLinvalidoProd.Location = new Point(TxtProd.Left, TxtProd.Bottom + Px(2));
            LbVLinvalidoPreço.Location = new Point(TxtPreço.Left, TxtPreço.Bottom + Px(2));

            int altR = Px(58);
            PanelRodape.SetBounds(margem, ClientSize.Height - margem - altR, aLargura, altR);
            // The footer is laid out after PanelRodape has its final size, because AjustarRodape
            // reads PanelRodape.ClientSize.
            AjustarRodape();

            int topoGrid = PanelTopo.Bottom + Px(8);
            dataGridView1.SetBounds(margem, topoGrid, aLargura, Math.Max(Px(60), PanelRodape.Top - Px(8) - topoGrid));
            // The loading overlay covers the whole client area so it hides everything while a save
            // runs.
            ImageCarregando.Bounds = ClientRectangle;
        }
        finally
        {
            ResumeLayout(false);
        }
    }

    /// <summary>Rótulo acima do campo (rótulo um pouco deslocado pra a letra "colar" no campo).</summary>
    private static void Posicionar(Label rotulo, Control campo, int x, int yRotulo, int yCampo, int largura)
    {
        rotulo.Location = new Point(x - 1, yRotulo);
        campo.SetBounds(x, yCampo, largura, campo.Height);
    }

    /// <summary>
    /// Lays out the footer from both ends. The label and print toggles flow rightwards from label7,
    /// while SALVAR, LIMPAR, the total and the item count stack leftwards from the right edge, and
    /// the hint fills the gap between the two groups. AtualizarTotais calls this again because the
    /// total's width depends on its text.
    /// </summary>
    private void AjustarRodape()
    {
        int aLargura = PanelRodape.ClientSize.Width, altura = PanelRodape.ClientSize.Height, gap = Px(8);
        int yBtn = (altura - Px(34)) / 2;

        label7.Location = new Point(Px(12), (altura - label7.Height) / 2);
        int x = label7.Right + gap;
        foreach (var rb in new ButtonBase[] { RbNãoImprimir, RbImprQuant, RbImprPedido, Cb2Via })
        {
            rb.SetBounds(x, yBtn, rb.Width, Px(34));
            x = rb.Right + Px(4);
        }

        BtSalvar.SetBounds(aLargura - Px(10) - Px(140), (altura - Px(42)) / 2, Px(140), Px(42));
        BtLimpar.SetBounds(BtSalvar.Left - Px(8) - Px(126), BtSalvar.Top, Px(126), BtSalvar.Height);

        // The width follows the rendered total text plus 8, with a minimum of 130 scaled, so a
        // long amount pushes the item count and hint leftwards instead of being clipped.
        int larTotal = Math.Max(Px(130), TextRenderer.MeasureText(LbTotal.Text, LbTotal.Font).Width + Px(8));
        LbTotal.SetBounds(BtLimpar.Left - Px(16) - larTotal, Px(17), larTotal, altura - Px(19));
        label8.Location = new Point(LbTotal.Left + Px(2), Px(3));

        LbItens.SetBounds(LbTotal.Left - Px(16) - Px(90), 0, Px(90), altura);
        int xDicaIni = Cb2Via.Right + Px(18);
        int largDica = LbItens.Left - Px(10) - xDicaIni;
        // The hint is hidden when less than 220 scaled pixels remain between the last toggle and
        // the item count; its width is kept at least 1 for SetBounds.
        LbDica.Visible = largDica >= Px(220);
        LbDica.SetBounds(xDicaIni, 0, Math.Max(1, largDica), altura);
    }

    /// <summary>
    /// Base due date by payment form: 2 picks fixed points in the month, 3 picks the first day of
    /// next month, and any other value picks tomorrow; PrazoSemanas weeks are then added. With form
    /// 2 and no weeks, day 10 gives day 21, day 18 gives the last day of the month, and April 25
    /// gives May 7. With form 3 and 2 weeks, any March day gives April 15.
    /// </summary>
    private void DefinirVencimentoBase()
    {
        DateTime hoje = DateTime.Today, vencFinal = hoje.AddDays(1);
        DateTime inicioMesSeguinte = new DateTime(hoje.Year, hoje.Month, 1).AddMonths(1);
        if (Config.ConfvendaCompra.FormaPagCompra == 2)
        {
            if (hoje.Day <= 7) vencFinal = new DateTime(hoje.Year, hoje.Month, 14);
            else if (hoje.Day <= 14) vencFinal = new DateTime(hoje.Year, hoje.Month, 21);
            else if (hoje.Day <= 21) vencFinal = inicioMesSeguinte.AddDays(-1);
            else vencFinal = inicioMesSeguinte.AddDays(6);
        }
        else if (Config.ConfvendaCompra.FormaPagCompra == 3) vencFinal = inicioMesSeguinte;

        DtVenc.Value = vencFinal.AddDays(7 * Config.ConfvendaCompra.PrazoSemanas).Date;
    }

    /// <summary>
    /// Clears the invalid marker and moves on to quantity, the next field in the entry order.
    /// </summary>
    private void FornecedorEscolhido()
    {
        LbInvalidoForn.Visible = false;
        TxtQuant.Focus(); TxtQuant.SelectAll();
    }

    /// <summary>
    /// Stores the picked product, proposes a price and sends focus to the price field. The price
    /// comes from produtos when PreçoProdFixo is set or no supplier is picked, and otherwise from
    /// precosFornecedores for the supplier and product pair. The codes are placed in the query
    /// unquoted.
    /// </summary>
    private void ProdutoEscolhido()
    {
        LbVLinvalidoProd.Visible = false;
        CodigoProd = SugProd!.Id;
        DescProd = TxtProd.Text.Trim();
        PreçoAnt = -1;

        // preço FIXO do produto, ou o preço do fornecedor escolhido
        var tabela = Config.ConfGerais.PreçoProdFixo || (SugForn?.Id.Length ?? 0) == 0 ? "produtos" : "precosFornecedores";
        var filtroProd = Config.ConfGerais.PreçoProdFixo || (SugForn?.Id.Length ?? 0) == 0
            ? "codigo = " + CodigoProd
            : "IdProd = " + CodigoProd + " and IdForn = " + SugForn!.Id;
        var t = MySql.ReadMySql($"select preco from {tabela} where {filtroProd}");
        // A query error, no row or a NULL price leaves PreçoAnt at -1 and empties the price field.
        if (!MySql.Error && t.Rows.Count > 0 && t.Rows[0][0] != DBNull.Value)
        {
            PreçoAnt = Convert.ToDecimal(t.Rows[0][0]);
            TxtPreço.Text = Tela.Moeda(PreçoAnt);
        }
        else TxtPreço.Text = "";

        TxtPreço.Focus(); TxtPreço.SelectAll();
    }

    // ------------------------------------------------------------------ digitação dos campos ----
    private void TxtForn_TextChanged(object? sender, EventArgs e)
    {
        LbInvalidoForn.Visible = false;
    }

    /// <summary>
    /// Enter validates the quantity: text that is not a number, zero or negative shows the marker
    /// and keeps focus. Otherwise the text is rewritten with format 0.### in Tela.PtBr, so 2.500
    /// loses its trailing zeros, and focus moves to the product.
    /// </summary>
    private void TxtQuant_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.Handled = e.SuppressKeyPress = true;
        if (!Tela.TryDec(TxtQuant.Text, out var q) || q <= 0)
        {
            LbVLinvalidoQuant.Visible = true; TxtQuant.SelectAll(); return;
        }
        LbVLinvalidoQuant.Visible = false;
        TxtQuant.Text = q.ToString("0.###", Tela.PtBr);
        TxtProd.Focus(); TxtProd.SelectAll();
    }

    private void TxtPreço_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.Handled = e.SuppressKeyPress = true;
        // Enter on the price field adds the item, the same as the button.
        AddProduto();
    }

    private void BtAdicionar_Click(object? sender, EventArgs e) => AddProduto();

    /// <summary>
    /// The dates chain to each other and then to the supplier field, so Enter cycles through the
    /// top row.
    /// </summary>
    private void Dtcompra_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.Handled = e.SuppressKeyPress = true;
        DtVenc.Focus();
    }

    private void DtVenc_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.Handled = e.SuppressKeyPress = true;
        TxtForn.Focus(); TxtForn.SelectAll();
    }

    /// <summary>Pega fornecedor + quantidade + produto + preço e joga na lista.</summary>
    private void AddProduto()
    {
        if (SugForn!.Id.Length == 0) { LbInvalidoForn.Visible = true; TxtForn.Focus(); TxtForn.SelectAll(); return; }
        if (!Tela.TryDec(TxtQuant.Text, out var quant) || quant <= 0)
        {
            LbVLinvalidoQuant.Visible = true; TxtQuant.Focus(); TxtQuant.SelectAll(); return;
        }
        // Both the stored code and the list's current Id must be present, so the product must
        // still be picked at this moment.
        if (CodigoProd.Length == 0 || SugProd!.Id.Length == 0)
        {
            LbVLinvalidoProd.Visible = true; TxtProd.Focus(); TxtProd.SelectAll(); return;
        }
        if (!Tela.TryDec(TxtPreço.Text, out var preco) || preco < 0)
        {
            LbVLinvalidoPreço.Visible = true; TxtPreço.Focus(); TxtPreço.SelectAll(); return;
        }
        LbInvalidoForn.Visible = LbVLinvalidoQuant.Visible = LbVLinvalidoProd.Visible = LbVLinvalidoPreço.Visible = false;

        var codForn = SugForn.Id;
        // The changed price is recorded under the current supplier even when PreçoAnt came from
        // the produtos table.
        if (preco != PreçoAnt) PrecosAlterados[(codForn, CodigoProd)] = preco;

        // Atualizando is raised so that writing the new row's cells does not run the recompute
        // path in CellValueChanged.
        Atualizando = true;
        int i = dataGridView1.Rows.Add();
        var row = dataGridView1.Rows[i];
        row.Cells["CodProd"].Value = CodigoProd;
        row.Cells["CodForn"].Value = codForn;
        row.Cells["Forn"].Value = TxtForn.Text.Trim();
        row.Cells["Produto"].Value = DescProd;
        row.Cells["Quant"].Value = quant;
        row.Cells["Preço"].Value = preco;
        // The subtotal is rounded to cents, e.g. 3 × 4.333 = 12.999 becomes 13.00; the footer
        // total and the order values sum these rounded figures.
        row.Cells["SubTotal"].Value = Math.Round(quant * preco, 2);
        // Dates are stored as dd/MM/yyyy text, and BtSalvar parses them back with the same
        // pattern.
        row.Cells["Data"].Value = Dtcompra.Value.ToString("dd/MM/yyyy");
        row.Cells["DataVenc"].Value = DtVenc.Value.ToString("dd/MM/yyyy");
        Atualizando = false;

        dataGridView1.ClearSelection(); row.Selected = true;
        // The exception from scrolling is swallowed so a failed scroll does not stop the add.
        try { dataGridView1.FirstDisplayedScrollingRowIndex = i; } catch (InvalidOperationException) { }
        AtualizarTotais();
        SalvarRascunho();

        TxtQuant.Text = ""; TxtPreço.Text = "";
        // Product, quantity and price are reset while the supplier stays, so the next item can
        // reuse it.
        SugProd!.Limpar(); CodigoProd = ""; PreçoAnt = -1;
        if (CbRetornarForn.Checked) { TxtForn.Focus(); TxtForn.SelectAll(); }
        else TxtQuant.Focus();
    }

    // ------------------------------------------------------------------ totais + rascunho + limpar ----
    private void AtualizarTotais()
    {
        // The total is the sum of the SubTotal cells, so it reflects grid edits; LIMPAR stays
        // enabled while there are rows or pending prices.
        decimal total = 0;
        foreach (DataGridViewRow r in dataGridView1.Rows) total += Tela.Dec(r.Cells["SubTotal"].Value);
        int itens = dataGridView1.Rows.Count;
        LbTotal.Text = "R$ " + Tela.Moeda(total);
        LbItens.Text = itens == 1 ? "1 ITEM" : $"{itens} ITENS";
        BtLimpar.Enabled = itens > 0 || PrecosAlterados.Count > 0;
        AjustarRodape();
    }

    private void SalvarRascunho()
    {
        // With an empty grid the draft is deleted, so pending prices alone are not kept in it.
        if (dataGridView1.Rows.Count == 0) { RascunhoLista.Apagar(NomeRascunho); return; }
        var r = new Rascunho();
        foreach (DataGridViewRow row in dataGridView1.Rows)
            r.Itens.Add(new ItemRascunho
            {
                CodProd = Convert.ToString(row.Cells["CodProd"].Value) ?? "",
                CodPessoa = Convert.ToString(row.Cells["CodForn"].Value) ?? "",
                Pessoa = Convert.ToString(row.Cells["Forn"].Value) ?? "",
                Produto = Convert.ToString(row.Cells["Produto"].Value) ?? "",
                Quant = Tela.Dec(row.Cells["Quant"].Value),
                Preco = Tela.Dec(row.Cells["Preço"].Value),
                Data = Convert.ToString(row.Cells["Data"].Value) ?? "",
                Vencimento = Convert.ToString(row.Cells["DataVenc"].Value) ?? ""
            });
        // Pending prices travel with the draft so that recovery can restore them into
        // PrecosAlterados.
        foreach (var ((codF, codP), preco) in PrecosAlterados)
            r.Precos.Add(new PrecoRascunho { CodPessoa = codF, CodProd = codP, Preco = preco });
        RascunhoLista.Salvar(NomeRascunho, r);
    }

    /// <summary>
    /// Offers the stored draft at startup. Declining deletes it; accepting rebuilds the rows and
    /// the pending prices without re-saving, since the draft already holds them.
    /// </summary>
    private void OferecerRecuperacao()
    {
        var ras = RascunhoLista.Ler(NomeRascunho);
        if (ras == null || IsDisposed) return;
        // Total and supplier count are recomputed from the items with the grid's rounding, so the
        // prompt matches what recovery will show.
        decimal total = ras.Itens.Sum(i => Math.Round(i.Quant * i.Preco, 2));
        int pessoas = ras.Itens.Select(i => i.CodPessoa).Distinct().Count();
        if (MessageBox.Show($"Ficou uma lista de COMPRA que não foi salva (de {ras.Salvo:dd/MM/yyyy 'às' HH:mm}):\n\n" +
                            $"{ras.Itens.Count} {(ras.Itens.Count == 1 ? "item" : "itens")} de {pessoas} fornecedor{(pessoas == 1 ? "" : "es")}, total R$ {Tela.Moeda(total)}.\n\n" +
                            "Deseja recuperar essa lista?", "CalteNia avisa...", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
        { RascunhoLista.Apagar(NomeRascunho); return; }

        // Rows are filled with Atualizando raised so CellValueChanged ignores them.
        Atualizando = true;
        foreach (var it in ras.Itens)
        {
            int i = dataGridView1.Rows.Add();
            var row = dataGridView1.Rows[i];
            row.Cells["CodProd"].Value = it.CodProd; row.Cells["CodForn"].Value = it.CodPessoa; row.Cells["Forn"].Value = it.Pessoa;
            row.Cells["Produto"].Value = it.Produto; row.Cells["Quant"].Value = it.Quant; row.Cells["Preço"].Value = it.Preco;
            row.Cells["SubTotal"].Value = Math.Round(it.Quant * it.Preco, 2);
            row.Cells["Data"].Value = it.Data; row.Cells["DataVenc"].Value = it.Vencimento;
        }
        Atualizando = false;
        foreach (var p in ras.Precos) PrecosAlterados[(p.CodPessoa, p.CodProd)] = p.Preco;
        dataGridView1.ClearSelection();
        AtualizarTotais();
    }

    private void BtLimpar_Click(object? sender, EventArgs e)
    {
        // Does nothing during a save or when there is nothing to clear.
        if (Salvando || (dataGridView1.Rows.Count == 0 && PrecosAlterados.Count == 0)) return;
        if (MessageBox.Show($"Limpar a lista inteira ({dataGridView1.Rows.Count} itens)?\nNada será salvo.", "CalteNia avisa...",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
        // An open editor is cancelled first so its pending value is discarded along with the rows.
        if (dataGridView1.IsCurrentCellInEditMode) dataGridView1.CancelEdit();
        dataGridView1.Rows.Clear();
        // Pending prices are dropped too, so nothing from this list reaches precosFornecedores.
        PrecosAlterados.Clear();
        RascunhoLista.Apagar(NomeRascunho);
        AtualizarTotais();
        TxtForn.Focus(); TxtForn.SelectAll();
    }

    /// <summary>
    /// Reacts only to edits of Quant or Preço. A price edit is recorded for the row's supplier and
    /// product even if it equals the stored price, while quantity edits record nothing. Example:
    /// quantity 2 and price 7.555 give a subtotal of 15.11.
    /// </summary>
    private void DataGridView1_CellValueChanged(object? sender, DataGridViewCellEventArgs e)
    {
        if (Atualizando || e.RowIndex < 0) return;
        var colName = dataGridView1.Columns[e.ColumnIndex].Name;
        if (colName != "Quant" && colName != "Preço") return;
        var row = dataGridView1.Rows[e.RowIndex];
        decimal q = Tela.Dec(row.Cells["Quant"].Value), p = Tela.Dec(row.Cells["Preço"].Value);
        if (colName == "Preço")
            PrecosAlterados[(Convert.ToString(row.Cells["CodForn"].Value) ?? "", Convert.ToString(row.Cells["CodProd"].Value) ?? "")] = p;
        Atualizando = true;
        row.Cells["SubTotal"].Value = Math.Round(q * p, 2);
        Atualizando = false;
        AtualizarTotais();
        SalvarRascunho();
    }

    /// <summary>
    /// Handles input that the decimal columns can't parse: no exception surfaces, and the edit is
    /// cancelled so the cell keeps its previous value.
    /// </summary>
    private void DataGridView1_DataError(object? sender, DataGridViewDataErrorEventArgs e)
    {
        e.Cancel = true;
        e.ThrowException = false;
        dataGridView1.CancelEdit();
    }

    /// <summary>Delete apaga a(s) linha(s) selecionada(s) da lista (com confirmação), sem tocar em nada no banco.</summary>
    private void DataGridView1_KeyDown(object? sender, KeyEventArgs e)
    {
        // SelectionMode is CellSelect, so the rows are gathered from the selected cells without
        // duplicates, and Delete while a cell is being edited is left to the editor. Removing rows
        // leaves PrecosAlterados untouched.
        if (e.KeyCode != Keys.Delete || dataGridView1.IsCurrentCellInEditMode) return;
        var linhas = new List<DataGridViewRow>();
        foreach (DataGridViewCell c in dataGridView1.SelectedCells)
            if (!linhas.Contains(c.OwningRow)) linhas.Add(c.OwningRow);
        if (linhas.Count == 0) return;
        e.Handled = e.SuppressKeyPress = true;
        if (MessageBox.Show(linhas.Count == 1
                ? $"Tirar o produto {linhas[0].Cells["Produto"].Value} da lista?"
                : $"Tirar os {linhas.Count} produtos selecionados da lista?", "CalteNia avisa...",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
        foreach (var l in linhas) dataGridView1.Rows.Remove(l);
        AtualizarTotais();
        SalvarRascunho();
    }

    /// <summary>
    /// KeyPreview is on, so these shortcuts work from any control on the form.
    /// </summary>
    private void CompraPadrão_KeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.F5:   // fornecedor
                e.Handled = e.SuppressKeyPress = true;
                TxtForn.Focus(); TxtForn.SelectAll();
                break;
            case Keys.F6:   // quantidade
                e.Handled = e.SuppressKeyPress = true;
                TxtQuant.Focus(); TxtQuant.SelectAll();
                break;
            case Keys.F7:   // produto
                e.Handled = e.SuppressKeyPress = true;
                TxtProd.Focus(); TxtProd.SelectAll();
                break;
            // Ctrl+S goes through the same handler as the button, including its guards.
            case Keys.S when e.Control:
                e.Handled = e.SuppressKeyPress = true;
                BtSalvar_Click(sender, e);
                break;
        }
    }

    // ------------------------------------------------------------------ SALVAR ----
    private enum TipoImpressao { Nenhuma, Quantidade, Pedido }
    /// <summary>
    /// Snapshot of one grid row, so the background save never reads controls.
    /// </summary>
    private sealed record LinhaCompra(string CodProd, string CodForn, decimal Quant, decimal Preço, decimal SubTotal, DateTime Data, DateTime DataVenc);

    /// <summary>
    /// Commits any open edit, then takes a snapshot of the rows, the pending prices and the print
    /// options on the UI thread. Gravar then runs on a background task behind the loading overlay.
    /// On success the list and draft are cleared and printing may follow, and the controls are
    /// restored whatever the outcome.
    /// </summary>
    private async void BtSalvar_Click(object? sender, EventArgs e)
    {
        if (Salvando) return;
        // Ending the edit commits the typed value first, so it appears in the snapshot.
        if (dataGridView1.IsCurrentCellInEditMode) dataGridView1.EndEdit();
        if (dataGridView1.Rows.Count == 0 && PrecosAlterados.Count == 0) return;

        // The date texts are parsed with the same dd/MM/yyyy pattern that AddProduto and recovery
        // write.
        var linhas = dataGridView1.Rows.Cast<DataGridViewRow>().Select(r => new LinhaCompra(
            Convert.ToString(r.Cells["CodProd"].Value) ?? "",
            Convert.ToString(r.Cells["CodForn"].Value) ?? "",
            Tela.Dec(r.Cells["Quant"].Value),
            Tela.Dec(r.Cells["Preço"].Value),
            Tela.Dec(r.Cells["SubTotal"].Value),
            DateTime.ParseExact(Convert.ToString(r.Cells["Data"].Value) ?? "", "dd/MM/yyyy", Tela.PtBr),
            DateTime.ParseExact(Convert.ToString(r.Cells["DataVenc"].Value) ?? "", "dd/MM/yyyy", Tela.PtBr))).ToList();
        // A copy, so the background task does not share the dictionary with the UI.
        var precos = PrecosAlterados.ToList();
        var impressao = RbImprPedido.Checked ? TipoImpressao.Pedido : RbImprQuant.Checked ? TipoImpressao.Quantidade : TipoImpressao.Nenhuma;
        bool segundaVia = Cb2Via.Checked;

        Salvando = true;
        BtSalvar.Enabled = false;
        ImageCarregando.BringToFront();
        ImageCarregando.Visible = true;

        string? pedidos = null;
        try { pedidos = await Task.Run(() => Gravar(linhas, precos)); }
        catch (Exception ex) { Global.Aviso("Não foi possível salvar a compra.\n\n" + ex.Message); }

        // null means nothing was written, so the list and draft stay for another try. An empty
        // string means there were only price updates, so the list is cleared but nothing is
        // printed.
        if (pedidos != null)
        {
            dataGridView1.Rows.Clear();
            PrecosAlterados.Clear();
            RascunhoLista.Apagar(NomeRascunho);
            AtualizarTotais();
            // Printing is started without waiting, so its errors surface through Imprimir's own
            // warning and do not affect the saved list.
            if (impressao != TipoImpressao.Nenhuma && pedidos.Length > 0)
                _ = Task.Run(() => Imprimir(pedidos, impressao, segundaVia));
        }

        ImageCarregando.Visible = false;
        BtSalvar.Enabled = true;
        Salvando = false;
        TxtForn.Focus(); TxtForn.SelectAll();
    }

    /// <summary>
    /// The invariant culture keeps a dot as the decimal separator in the numbers written into SQL.
    /// </summary>
    private static readonly System.Globalization.CultureInfo Invariante = System.Globalization.CultureInfo.InvariantCulture;

    /// <summary>Código numérico (fornecedor/produto) já formatado pra entrar no comando.</summary>
    private static string Cod(string codigo) =>
        long.Parse(codigo.Trim(), System.Globalization.NumberStyles.Integer, Invariante).ToString(Invariante);

    /// <summary>Atualiza precosFornecedores com os preços alterados e gera UM comprasPed por (fornecedor, data) com
    /// Ordem = Codigo. Retorna os códigos dos pedidos gerados (pra impressão).</summary>
    private static string? Gravar(List<LinhaCompra> linhas, List<KeyValuePair<(string CodForn, string CodProd), decimal>> precos)
    {
        // Builds all the SQL first and writes it in one transaction, starting with the price
        // updates and skipping pairs with an empty code. Cod parses each code as an integer, so a
        // non-numeric code throws and reaches the catch in BtSalvar before anything is written.
        var cmds = new List<string>();
        foreach (var ((codF, codP), preco) in precos)
        {
            if (codF.Length == 0 || codP.Length == 0) continue;
            cmds.Add($"update precosFornecedores set preco = {preco.ToString(Invariante)} where IdForn = {Cod(codF)} and IdProd = {Cod(codP)};");
        }

        var pedidos = new List<int>();
        if (linhas.Count > 0)
        {
            // The next order code is the highest existing code plus one, or 1001 when the table is
            // empty; it is read before the transaction, and a failed read returns null.
            var t = MySql.ReadMySql("select coalesce(max(codigo) + 1, 1001) from comprasPed");
            if (MySql.Error || t.Rows.Count == 0) return null;
            int codPed = Convert.ToInt32(t.Rows[0][0]);
            // One order per supplier and purchase date: its value is the sum of the group's
            // subtotals, and its due date is that of the group's first row. Example: with max code
            // 1500, rows for supplier 7 on two dates and supplier 9 on one date give orders 1501,
            // 1502 and 1503.
            foreach (var grupo in linhas.GroupBy(l => (l.CodForn, l.Data.Date)))
            {
                var itensDoGrupo = grupo.ToList();
                decimal vlNota = itensDoGrupo.Sum(x => x.SubTotal);
                cmds.Add("insert into comprasPed(Codigo,IdForn,DataCompra,DataVenc,VlNota) values " +
                         $"({codPed},{Cod(grupo.Key.CodForn)},'{grupo.Key.Date:yyyy-MM-dd} 00:00:00','{itensDoGrupo[0].DataVenc:yyyy-MM-dd} 00:00:00',{vlNota.ToString(Invariante)});");
                // All items of the group go into one multi-row insert carrying the same order
                // code.
                cmds.Add("insert into comprasItens(Codigo,IdProd,Quant,Preco) values " +
                         string.Join(",", itensDoGrupo.Select(x => $"({codPed},{Cod(x.CodProd)},{x.Quant.ToString(Invariante)},{x.Preço.ToString(Invariante)})")) + ";");
                pedidos.Add(codPed);
                codPed++;
            }
            // The order inserts leave Ordem out; this sets Ordem to the code for every row where
            // it is 0.
            cmds.Add("update comprasPed set Ordem = Codigo where Ordem = 0;");
        }
        // With nothing to write an empty string is returned, which the caller treats as success.
        if (cmds.Count == 0) return "";
        if (!MySql.WriteMySqlTransaction(cmds)) return null;
        // Codes joined by commas, e.g. "1501,1502", which Imprimir passes on as ListPedidos.
        return string.Join(",", pedidos);
    }

    /// <summary>Imprime o(s) pedido(s) (pedido completo ou só as quantidades). Se "2ª via" está marcado, manda duas vezes.
    /// Erro aparece como aviso "a compra foi salva, mas não foi possível imprimir".</summary>
    private static void Imprimir(string pedidos, TipoImpressao tipo, bool segundaVia)
    {
        // Each pass creates a new printer object, and the loop runs twice when 2ª VIA is on. An
        // exception in one pass skips any remaining pass.
        try
        {
            for (int v = 0; v < (segundaVia ? 2 : 1); v++)
            {
                var imp = new Impressao.Imprimir { ListPedidos = pedidos, Venda = false, ImpressaoRapida = true };
                if (tipo == TipoImpressao.Pedido) imp.ImprimirPedidos();
                else imp.ImprimirSomenteQnt();
            }
        }
        catch (Exception ex)
        {
            Global.Aviso("A compra foi salva, mas não foi possível imprimir.\n\n" + ex.Message);
        }
    }

    // ------------------------------------------------------------------ componentes da tela ----
    private System.ComponentModel.IContainer? components = null;
    private Panel PanelTopo = null!;
    private Label label1 = null!;
    private DateTimePicker Dtcompra = null!;
    private Label label2 = null!;
    private DateTimePicker DtVenc = null!;
    private Label label3 = null!;
    private TextBox TxtForn = null!;
    private Label LbInvalidoForn = null!;
    private CheckBox CbRetornarForn = null!;
    private Label label4 = null!;
    private TextBox TxtQuant = null!;
    private Label LbVLinvalidoQuant = null!;
    private Label label5 = null!;
    private TextBox TxtProd = null!;
    private Label LbVLinvalidoProd = null!;
    private Label label6 = null!;
    private TextBox TxtPreço = null!;
    private Label LbVLinvalidoPreço = null!;
    private Button BtAdicionar = null!;
    /// <summary>
    /// The column names set in InitializeComponent are the keys every cell access uses; CodProd and
    /// CodForn are hidden and carry the codes that Gravar writes.
    /// </summary>
    private DataGridView dataGridView1 = null!;
    private DataGridViewTextBoxColumn CodProd = null!;
    private DataGridViewTextBoxColumn CodForn = null!;
    private DataGridViewTextBoxColumn Forn = null!;
    private DataGridViewTextBoxColumn Quant = null!;
    private DataGridViewTextBoxColumn Produto = null!;
    private DataGridViewTextBoxColumn Preço = null!;
    private DataGridViewTextBoxColumn SubTotal = null!;
    private DataGridViewTextBoxColumn Data = null!;
    private DataGridViewTextBoxColumn DataVenc = null!;
    private Panel PanelRodape = null!;
    private Label label7 = null!;
    private RadioButton RbNãoImprimir = null!;
    private RadioButton RbImprQuant = null!;
    private RadioButton RbImprPedido = null!;
    private CheckBox Cb2Via = null!;
    private Label LbDica = null!;
    private Label LbItens = null!;
    private Label label8 = null!;
    private Label LbTotal = null!;
    private Button BtLimpar = null!;
    private Button BtSalvar = null!;
    /// <summary>
    /// The overlay is brought to the front and shown only while a save runs.
    /// </summary>
    private PictureBox ImageCarregando = null!;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds and wires the controls: the Load, KeyDown and grid event handlers are attached here.
    /// The grid disallows user-added rows, so every row comes from AddProduto or from recovery.
    /// </summary>
    private void InitializeComponent()
    {
        var estiloCabecalho = new DataGridViewCellStyle();
        var estiloCelulas = new DataGridViewCellStyle();
        var estiloLinhas = new DataGridViewCellStyle();
        var estiloQuant = new DataGridViewCellStyle();
        var estiloPreco = new DataGridViewCellStyle();
        var estiloSubTotal = new DataGridViewCellStyle();
        var estiloData = new DataGridViewCellStyle();
        PanelTopo = new Panel();
        label1 = new Label();
        Dtcompra = new DateTimePicker();
        label2 = new Label();
        DtVenc = new DateTimePicker();
        label3 = new Label();
        TxtForn = new TextBox();
        LbInvalidoForn = new Label();
        CbRetornarForn = new CheckBox();
        label4 = new Label();
        TxtQuant = new TextBox();
        LbVLinvalidoQuant = new Label();
        label5 = new Label();
        TxtProd = new TextBox();
        LbVLinvalidoProd = new Label();
        label6 = new Label();
        TxtPreço = new TextBox();
        LbVLinvalidoPreço = new Label();
        BtAdicionar = new Button();
        dataGridView1 = new DataGridView();
        CodProd = new DataGridViewTextBoxColumn();
        CodForn = new DataGridViewTextBoxColumn();
        Forn = new DataGridViewTextBoxColumn();
        Quant = new DataGridViewTextBoxColumn();
        Produto = new DataGridViewTextBoxColumn();
        Preço = new DataGridViewTextBoxColumn();
        SubTotal = new DataGridViewTextBoxColumn();
        Data = new DataGridViewTextBoxColumn();
        DataVenc = new DataGridViewTextBoxColumn();
        PanelRodape = new Panel();
        label7 = new Label();
        RbNãoImprimir = new RadioButton();
        RbImprQuant = new RadioButton();
        RbImprPedido = new RadioButton();
        Cb2Via = new CheckBox();
        LbDica = new Label();
        LbItens = new Label();
        label8 = new Label();
        LbTotal = new Label();
        BtLimpar = new Button();
        BtSalvar = new Button();
        ImageCarregando = new PictureBox();
        PanelTopo.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
        PanelRodape.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)ImageCarregando).BeginInit();
        SuspendLayout();
        // PanelTopo
        PanelTopo.BackColor = Color.FromArgb(28, 28, 28);
        PanelTopo.Controls.Add(label1);
        PanelTopo.Controls.Add(Dtcompra);
        PanelTopo.Controls.Add(label2);
        PanelTopo.Controls.Add(DtVenc);
        PanelTopo.Controls.Add(label3);
        PanelTopo.Controls.Add(TxtForn);
        PanelTopo.Controls.Add(LbInvalidoForn);
        PanelTopo.Controls.Add(CbRetornarForn);
        PanelTopo.Controls.Add(label4);
        PanelTopo.Controls.Add(TxtQuant);
        PanelTopo.Controls.Add(LbVLinvalidoQuant);
        PanelTopo.Controls.Add(label5);
        PanelTopo.Controls.Add(TxtProd);
        PanelTopo.Controls.Add(LbVLinvalidoProd);
        PanelTopo.Controls.Add(label6);
        PanelTopo.Controls.Add(TxtPreço);
        PanelTopo.Controls.Add(LbVLinvalidoPreço);
        PanelTopo.Controls.Add(BtAdicionar);
        PanelTopo.Location = new Point(11, 13);
        PanelTopo.Margin = new Padding(3, 4, 3, 4);
        PanelTopo.Name = "PanelTopo";
        PanelTopo.Size = new Size(1257, 176);
        PanelTopo.TabIndex = 0;
        // label1
        label1.AutoSize = true;
        label1.Font = new Font("Segoe UI", 9f);
        label1.ForeColor = Color.Silver;
        label1.Location = new Point(16, 11);
        label1.Name = "label1";
        label1.Size = new Size(135, 20);
        label1.TabIndex = 0;
        label1.Text = "DATA DA COMPRA";
        // Dtcompra
        Dtcompra.CalendarFont = new Font("Segoe UI", 10f);
        Dtcompra.Font = new Font("Segoe UI", 12f);
        Dtcompra.Format = DateTimePickerFormat.Short;
        Dtcompra.Location = new Point(16, 36);
        Dtcompra.Margin = new Padding(3, 4, 3, 4);
        Dtcompra.Name = "Dtcompra";
        Dtcompra.Size = new Size(159, 34);
        Dtcompra.TabIndex = 0;
        Dtcompra.KeyDown += Dtcompra_KeyDown;
        // label2
        label2.AutoSize = true;
        label2.Font = new Font("Segoe UI", 9f);
        label2.ForeColor = Color.Silver;
        label2.Location = new Point(190, 11);
        label2.Name = "label2";
        label2.Size = new Size(100, 20);
        label2.TabIndex = 1;
        label2.Text = "VENCIMENTO";
        // DtVenc
        DtVenc.CalendarFont = new Font("Segoe UI", 10f);
        DtVenc.Font = new Font("Segoe UI", 12f);
        DtVenc.Format = DateTimePickerFormat.Short;
        DtVenc.Location = new Point(190, 36);
        DtVenc.Margin = new Padding(3, 4, 3, 4);
        DtVenc.Name = "DtVenc";
        DtVenc.Size = new Size(159, 34);
        DtVenc.TabIndex = 1;
        DtVenc.KeyDown += DtVenc_KeyDown;
        // label3
        label3.AutoSize = true;
        label3.Font = new Font("Segoe UI", 9f);
        label3.ForeColor = Color.Silver;
        label3.Location = new Point(363, 11);
        label3.Name = "label3";
        label3.Size = new Size(136, 20);
        label3.TabIndex = 2;
        label3.Text = "FORNECEDOR  [F5]";
        // TxtForn
        TxtForn.BorderStyle = BorderStyle.FixedSingle;
        TxtForn.CharacterCasing = CharacterCasing.Upper;
        TxtForn.Font = new Font("Segoe UI", 12f);
        TxtForn.Location = new Point(363, 36);
        TxtForn.Margin = new Padding(3, 4, 3, 4);
        TxtForn.Name = "TxtForn";
        TxtForn.Size = new Size(525, 34);
        TxtForn.TabIndex = 2;
        TxtForn.TextChanged += TxtForn_TextChanged;
        // LbInvalidoForn
        LbInvalidoForn.AutoSize = true;
        LbInvalidoForn.Font = new Font("Segoe UI", 8f, FontStyle.Bold);
        LbInvalidoForn.ForeColor = Color.FromArgb(255, 110, 110);
        LbInvalidoForn.Location = new Point(363, 76);
        LbInvalidoForn.Name = "LbInvalidoForn";
        LbInvalidoForn.Size = new Size(169, 19);
        LbInvalidoForn.TabIndex = 3;
        LbInvalidoForn.Text = "FORNECEDOR INVÁLIDO";
        LbInvalidoForn.Visible = false;
        // CbRetornarForn
        CbRetornarForn.AutoSize = true;
        CbRetornarForn.Cursor = Cursors.Hand;
        CbRetornarForn.Font = new Font("Segoe UI", 9.5f);
        CbRetornarForn.ForeColor = Color.Gainsboro;
        CbRetornarForn.Location = new Point(903, 41);
        CbRetornarForn.Margin = new Padding(3, 4, 3, 4);
        CbRetornarForn.Name = "CbRetornarForn";
        CbRetornarForn.Size = new Size(313, 25);
        CbRetornarForn.TabIndex = 4;
        CbRetornarForn.TabStop = false;
        CbRetornarForn.Text = "Voltar ao fornecedor depois de adicionar";
        CbRetornarForn.UseVisualStyleBackColor = true;
        // label4
        label4.AutoSize = true;
        label4.Font = new Font("Segoe UI", 9f);
        label4.ForeColor = Color.Silver;
        label4.Location = new Point(16, 93);
        label4.Name = "label4";
        label4.Size = new Size(92, 20);
        label4.TabIndex = 5;
        label4.Text = "QUANT  [F6]";
        // TxtQuant
        TxtQuant.BorderStyle = BorderStyle.FixedSingle;
        TxtQuant.Font = new Font("Segoe UI", 12f);
        TxtQuant.Location = new Point(16, 119);
        TxtQuant.Margin = new Padding(3, 4, 3, 4);
        TxtQuant.Name = "TxtQuant";
        TxtQuant.Size = new Size(125, 34);
        TxtQuant.TabIndex = 3;
        TxtQuant.TextAlign = HorizontalAlignment.Center;
        TxtQuant.KeyDown += TxtQuant_KeyDown;
        // LbVLinvalidoQuant
        LbVLinvalidoQuant.AutoSize = true;
        LbVLinvalidoQuant.Font = new Font("Segoe UI", 8f, FontStyle.Bold);
        LbVLinvalidoQuant.ForeColor = Color.FromArgb(255, 110, 110);
        LbVLinvalidoQuant.Location = new Point(16, 159);
        LbVLinvalidoQuant.Name = "LbVLinvalidoQuant";
        LbVLinvalidoQuant.Size = new Size(73, 19);
        LbVLinvalidoQuant.TabIndex = 6;
        LbVLinvalidoQuant.Text = "INVÁLIDA";
        LbVLinvalidoQuant.Visible = false;
        // label5
        label5.AutoSize = true;
        label5.Font = new Font("Segoe UI", 9f);
        label5.ForeColor = Color.Silver;
        label5.Location = new Point(155, 93);
        label5.Name = "label5";
        label5.Size = new Size(109, 20);
        label5.TabIndex = 7;
        label5.Text = "PRODUTO  [F7]";
        // TxtProd
        TxtProd.BorderStyle = BorderStyle.FixedSingle;
        TxtProd.CharacterCasing = CharacterCasing.Upper;
        TxtProd.Font = new Font("Segoe UI", 12f);
        TxtProd.Location = new Point(155, 119);
        TxtProd.Margin = new Padding(3, 4, 3, 4);
        TxtProd.Name = "TxtProd";
        TxtProd.Size = new Size(594, 34);
        TxtProd.TabIndex = 4;
        // LbVLinvalidoProd
        LbVLinvalidoProd.AutoSize = true;
        LbVLinvalidoProd.Font = new Font("Segoe UI", 8f, FontStyle.Bold);
        LbVLinvalidoProd.ForeColor = Color.FromArgb(255, 110, 110);
        LbVLinvalidoProd.Location = new Point(155, 159);
        LbVLinvalidoProd.Name = "LbVLinvalidoProd";
        LbVLinvalidoProd.Size = new Size(145, 19);
        LbVLinvalidoProd.TabIndex = 8;
        LbVLinvalidoProd.Text = "PRODUTO INVÁLIDO";
        LbVLinvalidoProd.Visible = false;
        // label6
        label6.AutoSize = true;
        label6.Font = new Font("Segoe UI", 9f);
        label6.ForeColor = Color.Silver;
        label6.Location = new Point(763, 93);
        label6.Name = "label6";
        label6.Size = new Size(54, 20);
        label6.TabIndex = 9;
        label6.Text = "PREÇO";
        // TxtPreço
        TxtPreço.BorderStyle = BorderStyle.FixedSingle;
        TxtPreço.Font = new Font("Segoe UI", 12f);
        TxtPreço.Location = new Point(763, 119);
        TxtPreço.Margin = new Padding(3, 4, 3, 4);
        TxtPreço.Name = "TxtPreço";
        TxtPreço.Size = new Size(137, 34);
        TxtPreço.TabIndex = 5;
        TxtPreço.TextAlign = HorizontalAlignment.Center;
        TxtPreço.KeyDown += TxtPreço_KeyDown;
        // LbVLinvalidoPreço
        LbVLinvalidoPreço.AutoSize = true;
        LbVLinvalidoPreço.Font = new Font("Segoe UI", 8f, FontStyle.Bold);
        LbVLinvalidoPreço.ForeColor = Color.FromArgb(255, 110, 110);
        LbVLinvalidoPreço.Location = new Point(763, 159);
        LbVLinvalidoPreço.Name = "LbVLinvalidoPreço";
        LbVLinvalidoPreço.Size = new Size(74, 19);
        LbVLinvalidoPreço.TabIndex = 10;
        LbVLinvalidoPreço.Text = "INVÁLIDO";
        LbVLinvalidoPreço.Visible = false;
        // BtAdicionar
        BtAdicionar.BackColor = Color.FromArgb(37, 99, 235);
        BtAdicionar.Cursor = Cursors.Hand;
        BtAdicionar.FlatAppearance.BorderSize = 0;
        BtAdicionar.FlatStyle = FlatStyle.Flat;
        BtAdicionar.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        BtAdicionar.ForeColor = Color.White;
        BtAdicionar.Location = new Point(914, 117);
        BtAdicionar.Margin = new Padding(3, 4, 3, 4);
        BtAdicionar.Name = "BtAdicionar";
        BtAdicionar.Size = new Size(160, 41);
        BtAdicionar.TabIndex = 11;
        BtAdicionar.TabStop = false;
        BtAdicionar.Text = "+ ADICIONAR";
        BtAdicionar.UseVisualStyleBackColor = false;
        BtAdicionar.Click += BtAdicionar_Click;
        // dataGridView1
        dataGridView1.AllowUserToAddRows = false;
        dataGridView1.AllowUserToResizeRows = false;
        dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dataGridView1.BackgroundColor = Color.FromArgb(28, 28, 28);
        dataGridView1.BorderStyle = BorderStyle.None;
        estiloCabecalho.Alignment = DataGridViewContentAlignment.MiddleCenter;
        estiloCabecalho.BackColor = Color.FromArgb(40, 40, 40);
        estiloCabecalho.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
        estiloCabecalho.ForeColor = Color.White;
        estiloCabecalho.SelectionBackColor = Color.FromArgb(40, 40, 40);
        estiloCabecalho.SelectionForeColor = Color.White;
        estiloCabecalho.WrapMode = DataGridViewTriState.True;
        dataGridView1.ColumnHeadersDefaultCellStyle = estiloCabecalho;
        dataGridView1.ColumnHeadersHeight = 34;
        dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dataGridView1.Columns.AddRange(new DataGridViewColumn[] { CodProd, CodForn, Forn, Quant, Produto, Preço, SubTotal, Data, DataVenc });
        estiloCelulas.Alignment = DataGridViewContentAlignment.MiddleLeft;
        estiloCelulas.BackColor = Color.White;
        estiloCelulas.Font = new Font("Segoe UI", 10.5f);
        estiloCelulas.ForeColor = Color.White;
        estiloCelulas.SelectionBackColor = Color.FromArgb(30, 110, 200);
        estiloCelulas.SelectionForeColor = Color.White;
        estiloCelulas.WrapMode = DataGridViewTriState.False;
        dataGridView1.DefaultCellStyle = estiloCelulas;
        dataGridView1.EnableHeadersVisualStyles = false;
        dataGridView1.GridColor = Color.FromArgb(210, 210, 210);
        dataGridView1.Location = new Point(11, 200);
        dataGridView1.Margin = new Padding(3, 4, 3, 4);
        dataGridView1.Name = "dataGridView1";
        dataGridView1.RowHeadersVisible = false;
        dataGridView1.RowHeadersWidth = 51;
        estiloLinhas.ForeColor = Color.Black;
        dataGridView1.RowsDefaultCellStyle = estiloLinhas;
        dataGridView1.RowTemplate.Height = 28;
        dataGridView1.SelectionMode = DataGridViewSelectionMode.CellSelect;
        dataGridView1.Size = new Size(1257, 600);
        dataGridView1.TabIndex = 1;
        dataGridView1.TabStop = false;
        dataGridView1.CellValueChanged += DataGridView1_CellValueChanged;
        dataGridView1.DataError += DataGridView1_DataError;
        dataGridView1.KeyDown += DataGridView1_KeyDown;
        // CodProd
        CodProd.HeaderText = "CodProd";
        CodProd.MinimumWidth = 6;
        CodProd.Name = "CodProd";
        CodProd.ReadOnly = true;
        CodProd.SortMode = DataGridViewColumnSortMode.NotSortable;
        CodProd.Visible = false;
        // CodForn
        CodForn.HeaderText = "CodForn";
        CodForn.MinimumWidth = 6;
        CodForn.Name = "CodForn";
        CodForn.ReadOnly = true;
        CodForn.SortMode = DataGridViewColumnSortMode.NotSortable;
        CodForn.Visible = false;
        // Forn
        Forn.FillWeight = 35f;
        Forn.HeaderText = "Fornecedor";
        Forn.MinimumWidth = 120;
        Forn.Name = "Forn";
        Forn.ReadOnly = true;
        Forn.SortMode = DataGridViewColumnSortMode.NotSortable;
        // Quant
        estiloQuant.Alignment = DataGridViewContentAlignment.MiddleCenter;
        estiloQuant.Format = "0.###";
        Quant.DefaultCellStyle = estiloQuant;
        Quant.FillWeight = 10f;
        Quant.HeaderText = "Quant";
        Quant.MinimumWidth = 70;
        Quant.Name = "Quant";
        Quant.SortMode = DataGridViewColumnSortMode.NotSortable;
        // Produto
        Produto.FillWeight = 45f;
        Produto.HeaderText = "Produto";
        Produto.MinimumWidth = 120;
        Produto.Name = "Produto";
        Produto.ReadOnly = true;
        Produto.SortMode = DataGridViewColumnSortMode.NotSortable;
        // Preço
        estiloPreco.Alignment = DataGridViewContentAlignment.MiddleRight;
        estiloPreco.Format = "N2";
        Preço.DefaultCellStyle = estiloPreco;
        Preço.FillWeight = 11f;
        Preço.HeaderText = "Preço (R$)";
        Preço.MinimumWidth = 80;
        Preço.Name = "Preço";
        Preço.SortMode = DataGridViewColumnSortMode.NotSortable;
        // SubTotal
        estiloSubTotal.Alignment = DataGridViewContentAlignment.MiddleRight;
        estiloSubTotal.Font = new Font("Segoe UI", 10.5f, FontStyle.Bold);
        estiloSubTotal.Format = "N2";
        SubTotal.DefaultCellStyle = estiloSubTotal;
        SubTotal.FillWeight = 12f;
        SubTotal.HeaderText = "SubTotal (R$)";
        SubTotal.MinimumWidth = 90;
        SubTotal.Name = "SubTotal";
        SubTotal.ReadOnly = true;
        SubTotal.SortMode = DataGridViewColumnSortMode.NotSortable;
        // Data
        estiloData.Alignment = DataGridViewContentAlignment.MiddleCenter;
        Data.DefaultCellStyle = estiloData;
        Data.FillWeight = 11f;
        Data.HeaderText = "Data";
        Data.MinimumWidth = 90;
        Data.Name = "Data";
        Data.ReadOnly = true;
        Data.SortMode = DataGridViewColumnSortMode.NotSortable;
        // DataVenc
        DataVenc.DefaultCellStyle = estiloData;
        DataVenc.FillWeight = 11f;
        DataVenc.HeaderText = "Vencimento";
        DataVenc.MinimumWidth = 90;
        DataVenc.Name = "DataVenc";
        DataVenc.ReadOnly = true;
        DataVenc.SortMode = DataGridViewColumnSortMode.NotSortable;
        // PanelRodape
        PanelRodape.BackColor = Color.FromArgb(28, 28, 28);
        PanelRodape.Controls.Add(label7);
        PanelRodape.Controls.Add(RbNãoImprimir);
        PanelRodape.Controls.Add(RbImprQuant);
        PanelRodape.Controls.Add(RbImprPedido);
        PanelRodape.Controls.Add(Cb2Via);
        PanelRodape.Controls.Add(LbDica);
        PanelRodape.Controls.Add(LbItens);
        PanelRodape.Controls.Add(label8);
        PanelRodape.Controls.Add(LbTotal);
        PanelRodape.Controls.Add(BtLimpar);
        PanelRodape.Controls.Add(BtSalvar);
        PanelRodape.Location = new Point(11, 811);
        PanelRodape.Margin = new Padding(3, 4, 3, 4);
        PanelRodape.Name = "PanelRodape";
        PanelRodape.Size = new Size(1257, 75);
        PanelRodape.TabIndex = 2;
        // label7
        label7.AutoSize = true;
        label7.Font = new Font("Segoe UI", 9f);
        label7.ForeColor = Color.Silver;
        label7.Location = new Point(14, 25);
        label7.Name = "label7";
        label7.Size = new Size(73, 20);
        label7.TabIndex = 0;
        label7.Text = "IMPRIMIR";
        // RbNãoImprimir
        RbNãoImprimir.Appearance = Appearance.Button;
        RbNãoImprimir.BackColor = Color.FromArgb(45, 45, 48);
        RbNãoImprimir.Checked = true;
        RbNãoImprimir.Cursor = Cursors.Hand;
        RbNãoImprimir.FlatAppearance.BorderSize = 0;
        RbNãoImprimir.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbNãoImprimir.FlatStyle = FlatStyle.Flat;
        RbNãoImprimir.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
        RbNãoImprimir.ForeColor = Color.White;
        RbNãoImprimir.Location = new Point(91, 15);
        RbNãoImprimir.Margin = new Padding(3, 4, 3, 4);
        RbNãoImprimir.Name = "RbNãoImprimir";
        RbNãoImprimir.Size = new Size(80, 45);
        RbNãoImprimir.TabIndex = 1;
        RbNãoImprimir.TabStop = true;
        RbNãoImprimir.Text = "NÃO";
        RbNãoImprimir.TextAlign = ContentAlignment.MiddleCenter;
        RbNãoImprimir.UseVisualStyleBackColor = false;
        // RbImprQuant
        RbImprQuant.Appearance = Appearance.Button;
        RbImprQuant.BackColor = Color.FromArgb(45, 45, 48);
        RbImprQuant.Cursor = Cursors.Hand;
        RbImprQuant.FlatAppearance.BorderSize = 0;
        RbImprQuant.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbImprQuant.FlatStyle = FlatStyle.Flat;
        RbImprQuant.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
        RbImprQuant.ForeColor = Color.White;
        RbImprQuant.Location = new Point(174, 15);
        RbImprQuant.Margin = new Padding(3, 4, 3, 4);
        RbImprQuant.Name = "RbImprQuant";
        RbImprQuant.Size = new Size(126, 45);
        RbImprQuant.TabIndex = 2;
        RbImprQuant.Text = "QUANTIDADE";
        RbImprQuant.TextAlign = ContentAlignment.MiddleCenter;
        RbImprQuant.UseVisualStyleBackColor = false;
        // RbImprPedido
        RbImprPedido.Appearance = Appearance.Button;
        RbImprPedido.BackColor = Color.FromArgb(45, 45, 48);
        RbImprPedido.Cursor = Cursors.Hand;
        RbImprPedido.FlatAppearance.BorderSize = 0;
        RbImprPedido.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbImprPedido.FlatStyle = FlatStyle.Flat;
        RbImprPedido.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
        RbImprPedido.ForeColor = Color.White;
        RbImprPedido.Location = new Point(302, 15);
        RbImprPedido.Margin = new Padding(3, 4, 3, 4);
        RbImprPedido.Name = "RbImprPedido";
        RbImprPedido.Size = new Size(103, 45);
        RbImprPedido.TabIndex = 3;
        RbImprPedido.Text = "PEDIDO";
        RbImprPedido.TextAlign = ContentAlignment.MiddleCenter;
        RbImprPedido.UseVisualStyleBackColor = false;
        // Cb2Via
        Cb2Via.Appearance = Appearance.Button;
        Cb2Via.BackColor = Color.FromArgb(45, 45, 48);
        Cb2Via.Cursor = Cursors.Hand;
        Cb2Via.FlatAppearance.BorderSize = 0;
        Cb2Via.FlatAppearance.CheckedBackColor = Color.FromArgb(234, 88, 12);
        Cb2Via.FlatStyle = FlatStyle.Flat;
        Cb2Via.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
        Cb2Via.ForeColor = Color.White;
        Cb2Via.Location = new Point(414, 15);
        Cb2Via.Margin = new Padding(3, 4, 3, 4);
        Cb2Via.Name = "Cb2Via";
        Cb2Via.Size = new Size(87, 45);
        Cb2Via.TabIndex = 4;
        Cb2Via.TabStop = false;
        Cb2Via.Text = "2ª VIA";
        Cb2Via.TextAlign = ContentAlignment.MiddleCenter;
        Cb2Via.UseVisualStyleBackColor = false;
        // LbDica
        LbDica.AutoEllipsis = true;
        LbDica.Font = new Font("Segoe UI", 8.5f);
        LbDica.ForeColor = Color.Gray;
        LbDica.Location = new Point(514, 11);
        LbDica.Name = "LbDica";
        LbDica.Size = new Size(153, 53);
        LbDica.TabIndex = 5;
        LbDica.Text = "Enter: próximo campo  •  Delete: excluir linha\r\nF2: alterar quant/preço  •  Ctrl+S: salvar";
        LbDica.TextAlign = ContentAlignment.MiddleLeft;
        // LbItens
        LbItens.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        LbItens.ForeColor = Color.Gainsboro;
        LbItens.Location = new Point(674, 11);
        LbItens.Name = "LbItens";
        LbItens.Size = new Size(103, 53);
        LbItens.TabIndex = 6;
        LbItens.Text = "0 ITENS";
        LbItens.TextAlign = ContentAlignment.MiddleRight;
        // label8
        label8.AutoSize = true;
        label8.Font = new Font("Segoe UI", 8.5f);
        label8.ForeColor = Color.Silver;
        label8.Location = new Point(793, 5);
        label8.Name = "label8";
        label8.Size = new Size(50, 20);
        label8.TabIndex = 7;
        label8.Text = "TOTAL";
        // LbTotal
        LbTotal.Font = new Font("Segoe UI", 17f, FontStyle.Bold);
        LbTotal.ForeColor = Color.FromArgb(90, 230, 120);
        LbTotal.Location = new Point(789, 24);
        LbTotal.Name = "LbTotal";
        LbTotal.Size = new Size(149, 45);
        LbTotal.TabIndex = 8;
        LbTotal.Text = "R$ 0,00";
        LbTotal.TextAlign = ContentAlignment.MiddleLeft;
        // BtLimpar
        BtLimpar.BackColor = Color.FromArgb(45, 45, 48);
        BtLimpar.Cursor = Cursors.Hand;
        BtLimpar.FlatAppearance.BorderSize = 0;
        BtLimpar.FlatStyle = FlatStyle.Flat;
        BtLimpar.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        BtLimpar.ForeColor = Color.White;
        BtLimpar.Location = new Point(946, 11);
        BtLimpar.Margin = new Padding(3, 4, 3, 4);
        BtLimpar.Name = "BtLimpar";
        BtLimpar.Size = new Size(144, 53);
        BtLimpar.TabIndex = 9;
        BtLimpar.TabStop = false;
        BtLimpar.Text = "LIMPAR LISTA";
        BtLimpar.UseVisualStyleBackColor = false;
        BtLimpar.Click += BtLimpar_Click;
        // BtSalvar
        BtSalvar.BackColor = Color.FromArgb(22, 163, 74);
        BtSalvar.Cursor = Cursors.Hand;
        BtSalvar.FlatAppearance.BorderSize = 0;
        BtSalvar.FlatStyle = FlatStyle.Flat;
        BtSalvar.Font = new Font("Segoe UI", 11f, FontStyle.Bold);
        BtSalvar.ForeColor = Color.White;
        BtSalvar.Image = Resources.salvar20x20;
        BtSalvar.ImageAlign = ContentAlignment.MiddleLeft;
        BtSalvar.Location = new Point(1097, 11);
        BtSalvar.Margin = new Padding(3, 4, 3, 4);
        BtSalvar.Name = "BtSalvar";
        BtSalvar.Padding = new Padding(11, 0, 7, 0);
        BtSalvar.Size = new Size(149, 53);
        BtSalvar.TabIndex = 10;
        BtSalvar.TabStop = false;
        BtSalvar.Text = "SALVAR";
        BtSalvar.TextAlign = ContentAlignment.MiddleRight;
        BtSalvar.UseVisualStyleBackColor = false;
        BtSalvar.Click += BtSalvar_Click;
        // ImageCarregando
        ImageCarregando.BackColor = Color.FromArgb(14, 14, 14);
        ImageCarregando.Image = Resources.carregandoAnimado;
        ImageCarregando.Location = new Point(0, 0);
        ImageCarregando.Margin = new Padding(3, 4, 3, 4);
        ImageCarregando.Name = "ImageCarregando";
        ImageCarregando.Size = new Size(1280, 899);
        ImageCarregando.SizeMode = PictureBoxSizeMode.CenterImage;
        ImageCarregando.TabIndex = 0;
        ImageCarregando.TabStop = false;
        ImageCarregando.Visible = false;
        // CompraPadrão
        AutoScaleDimensions = new SizeF(8f, 20f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(14, 14, 14);
        ClientSize = new Size(1280, 899);
        Controls.Add(PanelTopo);
        Controls.Add(dataGridView1);
        Controls.Add(PanelRodape);
        Controls.Add(ImageCarregando);
        Font = new Font("Segoe UI", 9f);
        ForeColor = Color.White;
        FormBorderStyle = FormBorderStyle.None;
        KeyPreview = true;
        Margin = new Padding(3, 4, 3, 4);
        Name = "CompraPadrão";
        Text = "CompraPadrão";
        Load += CompraPadrão_Load;
        KeyDown += CompraPadrão_KeyDown;
        PanelTopo.ResumeLayout(false);
        PanelTopo.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
        PanelRodape.ResumeLayout(false);
        PanelRodape.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)ImageCarregando).EndInit();
        ResumeLayout(false);
    }
}
