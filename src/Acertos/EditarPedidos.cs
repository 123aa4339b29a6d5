/*
 * Edits the items and date of an existing order: it loads the order's items into a grid, lets the
 * user change quantities and prices in the grid, delete rows or add products through the quantity,
 * product and price boxes, and then writes the result. Edits are not sent at once: changes to rows
 * already stored are queued as SQL text in ListQuery, client price changes in ListQueryPreço, and
 * new rows carry Id -1. MontarComandos passes these queues and the grid rows to
 * EdicaoPedido.Montar. The form either saves itself through BtSalvar, or is embedded with Embutir,
 * in which case the host calls ComandosParaGravar and, after a successful write, Gravou.
 */
using System.Data;
using System.Globalization;

namespace BrinoNor.Acertos;

public partial class EditarPedidos : Form
{
    #region VARIAVEIS

    /// <summary>
    /// Set to true after any successful write, so the caller can tell whether the order changed.
    /// </summary>
    public bool Modificou;
    /// <summary>
    /// Date the order had when loaded; only a different calendar day in DataVenda counts as a
    /// change.
    /// </summary>
    public DateTime DataVendaAnt;
    /// <summary>
    /// Semicolon-ended statements for stored rows (Id &gt; 0), appended in edit order; editing one
    /// cell twice appends two updates, and the later one runs last.
    /// </summary>
    string ListQuery = "";
    /// <summary>
    /// Per-client price updates; MontarComandos drops them when CbAlterarPreçoHoje is checked.
    /// </summary>
    string ListQueryPreço = "";
    /// <summary>
    /// Price shown when a product was picked, so that only a price the user actually changed queues
    /// a client price update.
    /// </summary>
    decimal PreçoAnt;

    public event Action TotalMudou;
    public bool Venda = true;
    public string CodVenda = "";
    int CodCliente = -1;
    /// <summary>
    /// Product picked in the entry boxes; -1 means none is picked.
    /// </summary>
    int CodigoProd = -1;
    string DescProd = "";
    string UnProd = "";
    /// <summary>
    /// Starts true so that CellValueChanged ignores cell changes made by code, including those made
    /// before the grid is loaded.
    /// </summary>
    bool Atualizando = true;
    public decimal Total => SomarDataGrid();
    public bool TemAlteracao => ListQuery.Length > 0 || InseriuProduto || DataVendaAnt.Date != DataVenda.Value.Date;
    bool InseriuProduto = false;
    ListaSugestoes SugProdutos = null;

    #endregion

    #region EVENT HANDLERS

    /// <summary>
    /// Setting ValueType to decimal makes the grid parse typed text into decimal, which the casts
    /// in CellValueChanged depend on.
    /// </summary>
    public EditarPedidos()
    {
        InitializeComponent();

        DgvProd.Columns["Quant"].ValueType = typeof(decimal);
        DgvProd.Columns["Preço"].ValueType = typeof(decimal);
        DgvProd.Columns["SubTotal"].ValueType = typeof(decimal);
        Tela.EstilizarDialogo(this, BtSalvar, BtCancelar);
        Tela.EstilizarGrid(DgvProd);
        DgvProd.Columns["Quant"].DefaultCellStyle.Font = new System.Drawing.Font("Segoe UI", 10.5f, FontStyle.Bold);
        DgvProd.Columns["Preço"].DefaultCellStyle.Font = new System.Drawing.Font("Segoe UI", 10.5f, FontStyle.Bold);
        DgvProd.Columns["Quant"].HeaderText = "Quant. ✎";
        DgvProd.Columns["Preço"].HeaderText = "Preço ✎";
        DgvProd.Columns["Descricao"].HeaderText = "Descrição";
        DgvProd.Columns["SubTotal"].HeaderText = "Subtotal";
        LbTotal.ForeColor = Tela.ValorVerde;
        LbTotal.Font = new System.Drawing.Font("Segoe UI", 18, FontStyle.Bold);
    }

    #region EVENTOS

    private void EditarPedidos_Load(object sender, EventArgs e)
    {
        ImageCarregando.Size = panel1.Size;

        // Restores saved column widths under the "_AcertosPed" key and saves each width the user
        // changes.
        BrinoNor.Conf.ColunasDtgv.GetColuna(this, DgvProd, "_AcertosPed");
        DgvProd.ColumnWidthChanged += (d, h) => BrinoNor.Conf.ColunasDtgv.SetColuna(this, h.Column, "_AcertosPed");

        SugProdutos = new ListaSugestoes(this, TxtProd, BuscarProdutos, 1, new[] { 60 }) { LarguraMinima = 480 };
        SugProdutos.Selecionou += SelecionarProduto;
        // Enter pressed with no list open: moves on to the price box if a product is picked,
        // otherwise flags the product as invalid.
        SugProdutos.EnterSemLista += () =>
        {
            if (CodigoProd > 0)
            {
                TxtPreço.Focus();
                return;
            }
            LbVLinvalidoProd.Visible = true;
            TxtProd.SelectAll();
        };
        // Typing clears the picked product unless the suggestion list still holds an id, so an old
        // code is never added under new text.
        TxtProd.TextChanged += (s, ev) => { if (SugProdutos.Id.Length == 0) CodigoProd = -1; };

        // If CodVenda is not a number or the client lookup fails, the grid stays empty and
        // Atualizando stays true, so grid edits queue nothing.
        if (!int.TryParse(CodVenda, out int CodigoVenda)) return;

        DataTable Dt1 = MySql.ReadMySql(
            $"SELECT IdCliente from vendasPed where vendasPed.codigo = {CodigoVenda}", Venda, 1);

        if (MySql.Error || Dt1.Rows.Count == 0) return;
        CodCliente = Convert.ToInt32(Dt1.Rows[0][0]);

        // One row per stored item, with the subtotal already rounded to two places by the
        // database.
        DataTable Dt = MySql.ReadMySql(
            "SELECT Unidade,Descricao,Quant,vendasitens.preco as'Preco',round((quant*vendasitens.preco),2) as 'SubTotal',Id,IdProd" +
            " FROM vendasitens join produtos on vendasitens.IdProd = produtos.codigo" +
            $" where vendasitens.codigo = {CodigoVenda}" +
            " group by vendasitens.id order by descricao", Venda, 1);
        if (MySql.Error) return;

        Atualizando = true;
        foreach (DataRow Row in Dt.Rows)
            DgvProd.Rows.Add(Tela.Dec(Row["Quant"]), Row["Unidade"].ToString(), Row["Descricao"].ToString(),
                Tela.Dec(Row["Preco"]), Tela.Dec(Row["SubTotal"]), Convert.ToInt32(Row["IdProd"]), Convert.ToInt32(Row["Id"]));
        Atualizando = false;

        MostrarTotal();
        // Deferred until the form is shown, because focusing a control that is not yet visible has
        // no effect.
        BeginInvoke(new Action(() => TxtQuant.Focus()));
    }

    DataTable BuscarProdutos(string texto)
    {
        // Backslashes and quotes are doubled so the text stays inside the SQL string literals; it
        // matches an exact code or any part of the description, at most 15 rows.
        string Busca = (texto ?? "").Replace("\\", "\\\\").Replace("'", "''");
        return MySql.ReadMySql(
            "select codigo,descricao,unidade from produtos" +
            $" where codigo = '{Busca}' or descricao like '%{Busca}%' order by descricao limit 15", 0);
    }

    void MostrarTotal()
    {
        LbTotal.Text = "TOTAL: " + Tela.Moeda(SomarDataGrid());
        TotalMudou?.Invoke();
    }

    /// <summary>
    /// Recomputes the row subtotal and total, then queues the matching statement. Example: Quant
    /// 2.5 and Preço 4.00 give SubTotal 10.00.
    /// </summary>
    private void DataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        if (Atualizando || e.RowIndex < 0) return;

        string Coluna = DgvProd.Columns[e.ColumnIndex].Name;
        if (Coluna != "Quant" && Coluna != "Preço") return;

        // A cleared or unparsed cell is set to 0, with the guard raised so that this write does
        // not re-enter the handler.
        if (!(DgvProd[e.ColumnIndex, e.RowIndex].Value is decimal))
        {
            Atualizando = true;
            DgvProd[e.ColumnIndex, e.RowIndex].Value = 0M;
            Atualizando = false;
        }

        decimal Quant = (decimal)DgvProd["Quant", e.RowIndex].Value;
        decimal Preço = (decimal)DgvProd["Preço", e.RowIndex].Value;
        DgvProd["SubTotal", e.RowIndex].Value = Quant * Preço;
        MostrarTotal();

        // Rows added in this session have Id -1 and queue no item update, because ItensDaGrade
        // reads their final values; a price edit still queues a client price update for them.
        int Id = (int)DgvProd["Id", e.RowIndex].Value;
        int CodigoProd = (int)DgvProd["CodProd", e.RowIndex].Value;
        // Invariant culture keeps a dot as the decimal separator in SQL, whatever the culture used
        // for display.
        string QuantCmd = Quant.ToString(CultureInfo.InvariantCulture);
        string PreçoCmd = Preço.ToString(CultureInfo.InvariantCulture);

        if (Coluna == "Quant")
        {
            if (Id > 0) ListQuery += $"update vendasItens set Quant={QuantCmd} where Id={Id};";
        }
        else
        {
            if (Id > 0) ListQuery += $"update vendasItens set Preco={PreçoCmd} where Id={Id};";
            ListQueryPreço += $"update precosClientes set preco={PreçoCmd} where IdProd={CodigoProd} and idCliente={CodCliente};";
        }
    }

    /// <summary>
    /// Enter validates the quantity and rewrites it with two decimals in the current culture, then
    /// moves to the product box; SuppressKeyPress stops the key from reaching the box.
    /// </summary>
    private void TxtQuant_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        if (!Global.E_numero(TxtQuant.Text))
        {
            LbVLinvalidoQuant.Visible = true;
            TxtQuant.SelectAll();
            return;
        }
        LbVLinvalidoQuant.Visible = false;
        TxtQuant.Text = string.Format("{0:0.00}", Convert.ToDecimal(TxtQuant.Text));
        TxtProd.Focus();
        TxtProd.SelectAll();
    }

    /// <summary>
    /// Takes the unit and base price of the picked product; unless PreçoProdFixo is set, a stored
    /// price for this client overrides the base price.
    /// </summary>
    private void SelecionarProduto()
    {
        if (!int.TryParse(SugProdutos.Id, out int NovoCodigo)) return;
        DataTable Dt = MySql.ReadMySql($"select unidade,descricao,preco from produtos where codigo = {NovoCodigo}", Venda, 1);
        if (MySql.Error || Dt.Rows.Count == 0) return;
        CodigoProd = NovoCodigo;
        UnProd = Dt.Rows[0]["unidade"].ToString() ?? "";
        DescProd = TxtProd.Text.TrimEnd();
        LbVLinvalidoProd.Visible = false;
        decimal Preço = Tela.Dec(Dt.Rows[0]["preco"]);
        if (!BrinoNor.Conf.Config.ConfGerais.PreçoProdFixo)
        {
            DataTable DtP = MySql.ReadMySql(
                $"select preco from precosClientes where IdProd = {NovoCodigo} and IdCliente = {CodCliente}", Venda, 1);
            if (!MySql.Error && DtP.Rows.Count > 0) Preço = Tela.Dec(DtP.Rows[0][0]);
        }
        TxtPreço.Text = Preço.ToString("0.00");
        PreçoAnt = Preço;
        TxtPreço.Focus();
        TxtPreço.SelectAll();
    }

    /// <summary>
    /// Queues a client price update only when the typed price differs from PreçoAnt; PreçoAnt is
    /// updated first, so pressing Enter again after a failed add does not queue the same update
    /// twice.
    /// </summary>
    private void TxtPreço_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        if (!Global.E_numero(TxtPreço.Text))
        {
            LbVLinvalidoPreço.Visible = true;
            TxtPreço.SelectAll();
            return;
        }
        LbVLinvalidoPreço.Visible = false;
        decimal Preço = Convert.ToDecimal(TxtPreço.Text);
        TxtPreço.Text = Preço.ToString("0.00");
        if (Preço != PreçoAnt && CodigoProd > 0)
        {
            PreçoAnt = Preço;
            ListQueryPreço += $"update precosClientes set preco={Preço.ToString(CultureInfo.InvariantCulture)}" +
                $" where IdCliente={CodCliente} and IdProd={CodigoProd};";
        }
        AddProduto();
    }

    /// <summary>
    /// Checks the boxes in screen order and focuses the first invalid one; a valid entry becomes a
    /// grid row with Id -1, and the boxes are reset for the next product.
    /// </summary>
    void AddProduto()
    {
        if (!Global.E_numero(TxtQuant.Text))
        {
            LbVLinvalidoQuant.Visible = true;
            TxtQuant.SelectAll();
            TxtQuant.Focus();
            return;
        }
        LbVLinvalidoQuant.Visible = false;

        if (CodigoProd <= 0)
        {
            LbVLinvalidoProd.Visible = true;
            TxtProd.SelectAll();
            TxtProd.Focus();
            return;
        }
        LbVLinvalidoProd.Visible = false;

        if (!Global.E_numero(TxtPreço.Text))
        {
            LbVLinvalidoPreço.Visible = true;
            TxtPreço.SelectAll();
            TxtPreço.Focus();
            return;
        }
        LbVLinvalidoPreço.Visible = false;

        decimal Quant = Convert.ToDecimal(TxtQuant.Text);
        decimal Preco = Convert.ToDecimal(TxtPreço.Text);

        Atualizando = true;
        DgvProd.Rows.Add(Quant, UnProd, DescProd, Preco, Quant * Preco, CodigoProd, -1);
        Atualizando = false;
        MostrarTotal();

        TxtQuant.Text = "";
        TxtPreço.Text = "";
        SugProdutos.Limpar();
        CodigoProd = -1;
        InseriuProduto = true;
        TxtQuant.Focus();
    }

    /// <summary>
    /// Reads every grid row and counts a non-decimal cell as 0; the sequence is built lazily, only
    /// when Montar enumerates it.
    /// </summary>
    IEnumerable<EdicaoPedido.Item> ItensDaGrade() => DgvProd.Rows.Cast<DataGridViewRow>().Select(row =>
    {
        int Id = (int)row.Cells["Id"].Value;
        int Cod = (int)row.Cells["CodProd"].Value;
        decimal Quant = row.Cells["Quant"].Value is decimal qx ? qx : 0M;
        decimal Preco = row.Cells["Preço"].Value is decimal px ? px : 0M;
        return new EdicaoPedido.Item(Id, Cod, Quant, Preco);
    });

    ComandosEdicao MontarComandos(int Cod)
    {
        // Clearing the field discards the queued client price updates for good, even if the save
        // then fails.
        if (CbAlterarPreçoHoje.Checked) ListQueryPreço = "";
        DateTime? NovaData = DataVendaAnt.Date != DataVenda.Value.Date ? DataVenda.Value : null;
        return EdicaoPedido.Montar(Cod, NovaData, ListQuery, ListQueryPreço, ItensDaGrade());
    }

    /// <summary>
    /// The date is written first; if that write fails the form stays open. A null Itens means there
    /// is nothing more to write.
    /// </summary>
    private void BtSalvar_Click(object sender, EventArgs e)
    {
        if (!int.TryParse(CodVenda, out int Cod)) return;
        ImageCarregando.Visible = true;
        ComandosEdicao Cmds = MontarComandos(Cod);
        if (Cmds.Data != null)
        {
            if (!MySql.WriteMySql(Cmds.Data, Venda, 1)) { ImageCarregando.Visible = false; return; }
            Modificou = true;
            DataVendaAnt = DataVenda.Value;
        }
        if (Cmds.Itens == null) { Close(); return; }
        if (!MySql.WriteMySql(Cmds.Itens, Venda, 1)) { ImageCarregando.Visible = false; return; }
        Modificou = true;
        Close();
    }

    #endregion

    #endregion

    #region FUNÇÕES

    /// <summary>
    /// Turns the form into a child control filling its host; the buttons are hidden because the
    /// host saves through ComandosParaGravar and Gravou.
    /// </summary>
    public void Embutir()
    {
        TopLevel = false;
        FormBorderStyle = FormBorderStyle.None;
        Dock = DockStyle.Fill;
        BtSalvar.Visible = false;
        BtCancelar.Visible = false;
        if (!Venda)
        {
            label1.Text = "FORNECEDOR";
            label3.Text = "N COMPRA";
        }
    }

    public List<string> ComandosParaGravar()
    {
        if (!int.TryParse(CodVenda, out int Codigo)) return null;
        // Commits a cell still being edited, so its CellValueChanged queues its statement before
        // the commands are built.
        DgvProd.EndEdit();
        return EdicaoPedido.Lista(MontarComandos(Codigo), Venda);
    }

    /// <summary>
    /// Called by the host after its write succeeds; clearing the queues keeps the next
    /// ComandosParaGravar from repeating them.
    /// </summary>
    public void Gravou()
    {
        Modificou = true;
        DataVendaAnt = DataVenda.Value;
        ListQuery = "";
        ListQueryPreço = "";
        InseriuProduto = false;
    }

    decimal SomarDataGrid()
    {
        decimal Total = 0;
        foreach (DataGridViewRow row in DgvProd.Rows)
            Total += row.Cells["SubTotal"].Value is decimal x ? x : 0M;
        // Math.Round rounds halves to even by default, so 0.125 becomes 0.12.
        return Math.Round(Total, 2);
    }

    private void DataGridView1_KeyDown(object sender, KeyEventArgs e)
    {
        // Works only with exactly one selected cell; after confirmation a stored row queues a
        // delete, while a new row is simply removed.
        if (e.KeyCode != Keys.Delete || DgvProd.SelectedCells.Count != 1) return;

        int RowIndex = DgvProd.SelectedCells[0].RowIndex;
        int Id = (int)DgvProd["Id", RowIndex].Value;
        string Desc = DgvProd["Descricao", RowIndex].Value?.ToString() ?? "";
        if (MessageBox.Show("Tem certeza que deseja remover o produto " + Desc + "?", "CalteNia avisa", MessageBoxButtons.OKCancel) == DialogResult.Cancel) return;

        if (Id > 0) ListQuery += $"delete from vendasItens where Id = {Id};";
        DgvProd.Rows.RemoveAt(RowIndex);
        MostrarTotal();
        e.Handled = true;
    }

    private void BtCancelar_Click(object sender, EventArgs e)
    {
        // Yes goes through the save path, which closes the form only when the writes succeed; No
        // closes it and discards the changes; Cancel keeps it open.
        if (ListQuery.Length > 0 || InseriuProduto || DataVendaAnt.Date != DataVenda.Value.Date)
        {
            DialogResult Resulta = MessageBox.Show("Deseja salvar as alterações feitas no pedido?",
                "CalteNia avisa", MessageBoxButtons.YesNoCancel);
            if (Resulta == DialogResult.Yes) BtSalvar.PerformClick();
            else if (Resulta == DialogResult.No) Close();
        }
        else Close();
    }

    #endregion
}
