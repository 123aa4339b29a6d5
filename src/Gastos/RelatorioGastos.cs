/*
 * Loads expense records for a date range, an optional description text and a paid state into a
 * grid. The user can change value and description, mark or reverse payment, and delete rows.
 * Nothing is written at once: each change becomes an SQL statement in Pendentes, keyed by kind and
 * record code, and saving sends all of them in one transaction call. Atualizando silences change
 * handlers while code fills or resets cells, and AplicandoPeriodo does the same for the date
 * pickers. Totals are recomputed from the visible rows after every change, and a category picked
 * in the summary hides the rows of other categories.
 */
using System.ComponentModel;
using System.Data;
using BrinoNor.Ferramentas;
using BrinoNor.Impressao;

namespace BrinoNor.Gastos;

public partial class RelatorioGastos : Form, ITelaResponsiva, ITelaComPendencias
{
    public RelatorioGastos()
    {
        InitializeComponent();
        Tela.EstilizarGrid(DgvGastos, false);
        Tela.EstilizarBotao(BtPesquisar, Tela.Azul);
        Tela.EstilizarBotao(BtSalvar, Tela.Verde);
        Tela.EstilizarBotao(BtExportar);
        Tela.EstilizarBotao(BtResumo, Tela.Laranja);

        // Records the cell's value before the user edits it, so VoltarCelula can put it back when
        // the edit is rejected.
        DgvGastos.CellBeginEdit += (_, e) => ValorAntes = DgvGastos[e.ColumnIndex, e.RowIndex].Value;
    }

    /// <summary>
    /// Starts true so the events raised while Load sets the period and radio buttons do not search
    /// before Load's own single call to Pesquisar.
    /// </summary>
    private bool Atualizando = true;
    /// <summary>
    /// True while code writes the date pickers, so their ValueChanged handlers do not switch the
    /// period combo to index 0.
    /// </summary>
    private bool AplicandoPeriodo;
    private object? ValorAntes;

    /// <summary>
    /// Keys are "valor:", "obs:", "pago:" or "del:" followed by the record code, so a record holds
    /// at most one statement per kind. Editing the value of code 15 twice leaves a single
    /// "valor:15" entry with the last value.
    /// </summary>
    private readonly Dictionary<string, string> Pendentes = [];

    private DateTime UltInicio, UltFinal;
    /// <summary>
    /// Matches the index that Load selects, so the first restore returns to the starting period.
    /// </summary>
    private int UltPeriodo = 6;
    private RadioButton? UltSituacao;

    public bool TemPendencias => Pendentes.Count > 0;

    private void RelatorioGastos_Load(object? sender, EventArgs e)
    {
        // Restores the saved column widths. The handler below saves a width whenever it changes.
        Conf.ColunasDtgv.GetColuna(this, DgvGastos, "Gastos");
        DgvGastos.ColumnWidthChanged += (_, ev) =>
        {
            // Fill columns get their width from the grid size rather than from the user, so their
            // width is not saved.
            if (ev.Column.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
                return;
            Conf.ColunasDtgv.SetColuna(this, ev.Column, "Gastos");
        };

        CbPeriodo.Items.AddRange([.. Tela.Periodos]);

        // Typing a date switches the combo to index 0, which the period handler ignores, so the
        // typed range is kept.
        DataInicio.ValueChanged += (_, ev) => { if (!AplicandoPeriodo) CbPeriodo.SelectedIndex = 0; };
        DataFinal.ValueChanged += (_, ev) => { if (!AplicandoPeriodo) CbPeriodo.SelectedIndex = 0; };

        // Raises SelectedIndexChanged, which fills the dates; it does not search because
        // Atualizando is still true.
        CbPeriodo.SelectedIndex = 6;
        Atualizando = false;
        AtualizarBotaoSalvar();
        Pesquisar();
    }

    /// <summary>
    /// Troca o período. Escolher "PERSONALIZADO" não muda nada e respeita o que está digitado.
    /// </summary>
    private void CbPeriodo_SelectedIndexChanged(object? sender, EventArgs e)
    {
        // Index 0 is the custom range and -1 means nothing is selected; in both cases the dates
        // stay as they are.
        if (CbPeriodo.SelectedIndex <= 0) return;

        AplicandoPeriodo = true;
        Tela.AplicarPeriodo(CbPeriodo.SelectedIndex, DataInicio, DataFinal);

        // For index 6 the end date is recomputed from the start: a start on the 1st plus one
        // month, minus one day, gives the month's last day.
        if (CbPeriodo.SelectedIndex == 6)
            DataFinal.Value = DataInicio.Value.AddMonths(1).AddDays(-1);
        AplicandoPeriodo = false;

        if (!Atualizando) Pesquisar();
    }

    private void Situacao_CheckedChanged(object? sender, EventArgs e)
    {
        // CheckedChanged fires for the button being unchecked and for the one being checked;
        // checking rb.Checked makes one switch run a single search.
        if (sender is RadioButton rb && rb.Checked && !Atualizando) Pesquisar();
    }

    private void BtPesquisar_Click(object? sender, EventArgs e) => Pesquisar();

    private void TxtDescriçao_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        Pesquisar();
    }

    /// <summary>
    /// The form has KeyPreview on, so F5 and Ctrl+S reach this handler even while the grid or a
    /// text box has focus.
    /// </summary>
    private void RelatorioGastos_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F5)
        {
            e.SuppressKeyPress = true;
            Pesquisar();
            return;
        }

        if (e.KeyCode != Keys.S || !e.Control) return;

        e.SuppressKeyPress = true;
        BtSalvar.PerformClick();
    }

    private void Pesquisar()
    {
        // Commits any cell still being edited, so that edit counts as pending before the discard
        // question.
        DgvGastos.EndEdit();

        if (TemPendencias &&
            MessageBox.Show("Há alterações não salvas. Pesquisar de novo e descartar?", "CalteNia avisa",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
        {
            // When the user keeps the changes, the filter controls go back to what the grid shows.
            VoltarFiltros();
            return;
        }

        // Both ends are inclusive and compared as yyyy-MM-dd strings. The description filter goes
        // through Tela.Sql before it is embedded.
        string filtro = $"Data >= '{DataInicio.Value:yyyy-MM-dd}' and Data <= '{DataFinal.Value:yyyy-MM-dd}'";

        if (TxtDescriçao.Text.Trim().Length > 0)
            filtro += " and Obs like '%" + Tela.Sql(TxtDescriçao.Text.Trim()) + "%'";

        if (RbPago.Checked) filtro += " and Pago = true";
        else if (RbPendentes.Checked) filtro += " and Pago = false";

        DataTable tb = MySql.ReadMySql(
            "SELECT Codigo,Valor,Obs,Data,Pago from Gastos where " + filtro + " order by Data desc, Codigo desc", 1);

        // A result with no columns ends the search and leaves the grid and the pending changes as
        // they were.
        if (tb.Columns.Count == 0) return;

        // Filling cells under Atualizando keeps CellValueChanged from queuing them as edits. Clear
        // also drops the rows hidden by a category filter, and the add-row placeholder turned off
        // there comes back.
        Atualizando = true;
        DgvGastos.AllowUserToAddRows = true;
        DgvGastos.Rows.Clear();

        foreach (DataRow row in tb.Rows)
        {
            int i = DgvGastos.Rows.Add();

            // The hidden Codigo column holds the key used by every update and delete statement.
            DgvGastos["Codigo", i].Value = Convert.ToInt32(row["Codigo"]);
            DgvGastos["Valor", i].Value = Tela.Dec(row["Valor"]);
            DgvGastos["Descrição", i].Value = row["Obs"]?.ToString() ?? "";
            DgvGastos["Data", i].Value = Convert.ToDateTime(row["Data"]).ToString("dd/MM/yyyy");

            DefinirPago(DgvGastos.Rows[i], Convert.ToBoolean(row["Pago"]));
        }

        // Pending changes are cleared only after a successful load. GuardarFiltros comes last, so
        // VoltarFiltros always returns to the filters of the grid on screen.
        Atualizando = false;
        Pendentes.Clear();
        AtualizarBotaoSalvar();
        SomarTotal();
        GuardarFiltros();
    }

    private void GuardarFiltros()
    {
        UltPeriodo = CbPeriodo.SelectedIndex;
        UltInicio = DataInicio.Value;
        UltFinal = DataFinal.Value;
        UltSituacao = RbPago.Checked ? RbPago : RbPendentes.Checked ? RbPendentes : RbTodos;
    }

    private void VoltarFiltros()
    {
        // Restores the caller's flag instead of forcing false. While it is set, changing the combo
        // and radio buttons does not start another search and another discard question.
        bool antes = Atualizando;
        Atualizando = true;
        CbPeriodo.SelectedIndex = UltPeriodo;
        // The combo handler has just filled the dates from the period. These lines overwrite them
        // with the saved ones, which also brings back a custom range.
        AplicandoPeriodo = true;
        DataInicio.Value = UltInicio;
        DataFinal.Value = UltFinal;
        AplicandoPeriodo = false;
        if (UltSituacao != null) UltSituacao.Checked = true;
        Atualizando = antes;
    }

    /// <summary>
    /// Devolve uma célula ao valor que tinha antes — sem registrar a volta como pendência.
    /// </summary>
    private void VoltarCelula(DataGridViewCell cell)
    {
        // Without the flag, writing the old value would call CellValueChanged again and queue it.
        Atualizando = true;
        cell.Value = ValorAntes;
        Atualizando = false;
    }

    /// <summary>
    /// Keeps three things in step: the hidden boolean used by the totals, the visible text and the
    /// row colour.
    /// </summary>
    private static void DefinirPago(DataGridViewRow row, bool pago)
    {
        row.Cells["Pago"].Value = pago;
        row.Cells["Situacao"].Value = pago ? "PAGO" : "PENDENTE";
        row.DefaultCellStyle.BackColor = pago ? Tela.CorPago : Tela.CorPendente;
    }

    private void DataGridView1_CellValueChanged(object? sender, DataGridViewCellEventArgs e)
    {
        // Skips changes made by code and the column header row.
        if (Atualizando || e.RowIndex < 0) return;

        var row = DgvGastos.Rows[e.RowIndex];
        int codigo = Convert.ToInt32(row.Cells["Codigo"].Value);
        string coluna = DgvGastos.Columns[e.ColumnIndex].Name;

        if (coluna == "Valor")
        {
            // Rejects text that Tela.TryDec cannot read and any negative amount.
            if (!Tela.TryDec(row.Cells["Valor"].Value, out decimal valor) || valor < 0)
            {
                VoltarCelula(row.Cells["Valor"]);
                Global.Aviso("Valor inválido. Use, por exemplo, 12,50.");
                return;
            }

            // Writes the parsed decimal back so the cell holds a number instead of the typed text;
            // the flag stops this write from coming back here.
            Atualizando = true;
            row.Cells["Valor"].Value = valor;
            Atualizando = false;

            // Invariant culture writes a dot as the decimal separator, so "12,50" typed in the
            // grid becomes Valor=12.50.
            Pendentes["valor:" + codigo] =
                $"update Gastos set Valor={valor.ToString(System.Globalization.CultureInfo.InvariantCulture)} where Codigo={codigo};";
        }
        else if (coluna == "Descrição")
        {
            string descricao = row.Cells["Descrição"].Value?.ToString()?.Trim() ?? "";

            // The description is counted after trimming, so " A " fails.
            if (descricao.Length < 2)
            {
                VoltarCelula(row.Cells["Descrição"]);
                Global.Aviso("A descrição deve ter pelo menos 2 letras.");
                return;
            }

            Pendentes["obs:" + codigo] = $"update Gastos set Obs='{Tela.Sql(descricao)}' where Codigo={codigo};";
        }
        else
        {
            // Other columns are read-only and queue nothing.
            return;
        }

        // The highlight stays until a save clears every cell style.
        row.Cells[e.ColumnIndex].Style.BackColor = Tela.CorParcial;

        AtualizarBotaoSalvar();
        SomarTotal();
    }

    /// <summary>
    /// As linhas selecionadas, na ordem em que aparecem na tela.
    /// </summary>
    private List<DataGridViewRow> LinhasSelecionadas() =>
        [.. DgvGastos.SelectedRows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).OrderBy(r => r.Index)];

    private void MARCARPAGOToolStripMenuItem_Click(object? sender, EventArgs e) => MarcarPago(true);
    private void ESTORNARPAGAMENTOToolStripMenuItem_Click(object? sender, EventArgs e) => MarcarPago(false);

    private void MarcarPago(bool pago)
    {
        // Keeps only rows whose state would change, and a non-boolean Pago counts as unpaid.
        // Selecting three rows with one already paid asks about two.
        var linhas = LinhasSelecionadas().Where(r => (r.Cells["Pago"].Value is bool b && b) != pago).ToList();
        if (linhas.Count == 0) return;

        if (MessageBox.Show(
                pago ? $"Marcar {linhas.Count} gasto(s) como pago?" : $"Estornar o pagamento de {linhas.Count} gasto(s)?",
                "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

        foreach (var row in linhas)
        {
            int codigo = Convert.ToInt32(row.Cells["Codigo"].Value);
            DefinirPago(row, pago);
            row.Cells["Situacao"].Style.BackColor = Tela.CorParcial;

            // A bool in string interpolation becomes "True" or "False". Reversing the change later
            // overwrites this entry; it does not remove it.
            Pendentes["pago:" + codigo] = $"update Gastos set Pago = {pago} where Codigo = {codigo};";
        }

        AtualizarBotaoSalvar();
        SomarTotal();
    }

    private void EXCLUIRREGISTROToolStripMenuItem_Click(object? sender, EventArgs e) => Excluir();

    private void DataGridView1_KeyDown(object? sender, KeyEventArgs e)
    {
        // Outside edit mode only, so Delete still erases text inside a cell.
        if (e.KeyCode != Keys.Delete || DgvGastos.IsCurrentCellInEditMode) return;
        e.Handled = true;
        Excluir();
    }

    private void Excluir()
    {
        var linhas = LinhasSelecionadas();
        if (linhas.Count == 0) return;

        if (MessageBox.Show($"Excluir {linhas.Count} gasto(s)?\n\nA exclusão só vale depois de SALVAR.", "CalteNia avisa",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;

        foreach (var row in linhas)
        {
            int codigo = Convert.ToInt32(row.Cells["Codigo"].Value);

            // alterações pendentes desse registro não têm mais efeito
            foreach (string chave in Pendentes.Keys.Where(k => k.EndsWith(":" + codigo)).ToList())
                Pendentes.Remove(chave);

            // The suffix test matches the whole code after the colon: for code 5, "valor:15" does
            // not end in ":5" and is left alone.
            Pendentes["del:" + codigo] = $"delete from Gastos where Codigo={codigo};";
            // The row leaves the grid at once, but the database keeps it until save; a new search
            // discards the delete.
            DgvGastos.Rows.Remove(row);
        }

        AtualizarBotaoSalvar();
        SomarTotal();
    }

    private void DgvGastos_CellMouseDown(object? sender, DataGridViewCellMouseEventArgs e)
    {
        if (e.Button != MouseButtons.Right || e.RowIndex < 0) return;
        // Right-clicking a row that is not selected selects only that row, so the menu acts on it.
        // A row already selected keeps the current multi-row selection.
        if (DgvGastos.Rows[e.RowIndex].Selected) return;

        DgvGastos.ClearSelection();
        DgvGastos.Rows[e.RowIndex].Selected = true;
        DgvGastos.CurrentCell = DgvGastos[e.ColumnIndex < 0 ? 0 : e.ColumnIndex, e.RowIndex];
    }

    private void ContextMenuStrip1_Opening(object? sender, CancelEventArgs e)
    {
        // With no selection only the export item is shown.
        bool ha = DgvGastos.SelectedRows.Count > 0;
        MARCARPAGOToolStripMenuItem.Visible = ha;
        ESTORNARPAGAMENTOToolStripMenuItem.Visible = ha;
        EXCLUIRREGISTROToolStripMenuItem.Visible = ha;
        Separador1.Visible = ha;
    }

    // ------------------------------------------------------------------ salvar

    private void BtSalvar_Click(object? sender, EventArgs e)
    {
        DgvGastos.EndEdit();
        if (Pendentes.Count == 0) return;

        // uma transação só: todas as alterações andam juntas ou nenhuma anda
        if (!MySql.WriteMySqlTransaction([.. Pendentes.Values], 1)) return;

        // Cleared only when the transaction call returns true. Otherwise the statements and the
        // highlights stay for another attempt.
        Pendentes.Clear();

        // Only cell styles are reset; the row colour set by DefinirPago stays.
        foreach (DataGridViewRow row in DgvGastos.Rows)
            foreach (DataGridViewCell cell in row.Cells)
                cell.Style.BackColor = Color.Empty;

        AtualizarBotaoSalvar();
    }

    // ------------------------------------------------------------------ exportar

    private void BtExportar_Click(object? sender, EventArgs e)
    {
        RelatorioArquivo.MenuExportar(BtExportar, "Gastos", () =>
        {
            var categorias = GastosCategorias.Carregar();

            // Hidden rows are left out, so an export made under a category filter covers that
            // category only, and so do its totals.
            var rows = DgvGastos.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow && r.Visible).ToList();

            decimal pago = 0, pendente = 0;

            var rel = new RelatorioTabela { Titulo = "Relatório de gastos" };
            rel.Subtitulo = $"{DataInicio.Value:dd/MM/yyyy} a {DataFinal.Value:dd/MM/yyyy}" +
                            (RbPago.Checked ? "  •  pagos" : RbPendentes.Checked ? "  •  pendentes" : "") +
                            (TxtDescriçao.Text.Trim().Length > 0 ? "  •  descrição: " + TxtDescriçao.Text.Trim() : "");

            rel.Colunas =
            [
                new ColunaRel("Data", 1.2, TipoColunaRel.Data, true),
                new ColunaRel("Descrição", 4, TipoColunaRel.Texto),
                new ColunaRel("Categoria", 1.8, TipoColunaRel.Texto),
                new ColunaRel("Valor", 1.4, TipoColunaRel.Moeda),
                new ColunaRel("Situação", 1.3, TipoColunaRel.Texto, true),
            ];

            // Index 4 is the Situação value in each row built below.
            rel.CorLinha = l => Equals(l[4], "PAGO") ? Color.FromArgb(226, 244, 230) : null;

            foreach (DataGridViewRow row in rows)
            {
                string descricao = row.Cells["Descrição"].Value?.ToString() ?? "";
                decimal valor = Tela.Dec(row.Cells["Valor"].Value);
                bool ehPago = row.Cells["Pago"].Value is bool b && b;

                if (ehPago) pago += valor; else pendente += valor;

                // The result is ignored; when the text cannot be read, data keeps
                // default(DateTime).
                DateTime.TryParseExact(row.Cells["Data"].Value?.ToString() ?? "", "dd/MM/yyyy",
                    System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.None, out DateTime data);

                rel.Linhas.Add([
                    data, descricao, GastosCategorias.Classificar(descricao, categorias),
                    valor, ehPago ? "PAGO" : "PENDENTE"
                ]);
            }

            rel.Totais =
            [
                ("Pendente", Tela.Moeda(pendente)), ("Pago", Tela.Moeda(pago)),
                ($"TOTAL ({rel.Linhas.Count})", Tela.Moeda(pago + pendente)),
            ];

            return rel;
        });
    }

    // ------------------------------------------------------------------ resumo

    /// <summary>
    /// O resumo sai dos gastos que estão na grade; a categoria escolhida nele vira um filtro da grade.
    /// </summary>
    private void BtResumo_Click(object? sender, EventArgs e)
    {
        // Only the add-row placeholder is skipped, so the summary also counts rows hidden by a
        // category filter.
        var itens = DgvGastos.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
            .Select(r => (desc: r.Cells["Descrição"].Value?.ToString() ?? "", valor: Tela.Dec(r.Cells["Valor"].Value)))
            .ToList();

        if (itens.Count == 0)
        {
            Global.Aviso("Não há gastos na tela. Pesquise um período primeiro.");
            return;
        }

        string periodo = $"Gastos de {DataInicio.Value:dd/MM/yyyy} a {DataFinal.Value:dd/MM/yyyy}";

        using var resumo = new ResumoGastosForm(itens, periodo);
        resumo.ShowDialog(this);

        // Closing the summary without picking a category leaves the grid as it was.
        if (!string.IsNullOrEmpty(resumo.CategoriaEscolhida))
            FiltrarPorCategoria(resumo.CategoriaEscolhida);
    }

    // ------------------------------------------------------------------ contadores

    private void AtualizarBotaoSalvar()
    {
        BtSalvar.Enabled = Pendentes.Count > 0;
        // The category filter overwrites this text; the next pending-change update puts the count
        // back.
        LbPendencias.Text = Pendentes.Count == 0 ? "" : $"{Pendentes.Count} alteração(ões) não salva(s)  —  Ctrl+S para salvar";
    }

    private void SomarTotal()
    {
        decimal pago = 0, pendente = 0;
        int qtd = 0;

        foreach (DataGridViewRow row in DgvGastos.Rows)
        {
            // Hidden rows and the placeholder are skipped, and a row without a true Pago value
            // counts as pending.
            if (row.IsNewRow || !row.Visible) continue;

            decimal valor = Tela.Dec(row.Cells["Valor"].Value);
            if (row.Cells["Pago"].Value is bool b && b) pago += valor; else pendente += valor;
            qtd++;
        }

        TxtQtd.Text = qtd.ToString();
        TxtPago.Text = Tela.Moeda(pago);
        TxtPendente.Text = Tela.Moeda(pendente);
        TxtTotal.Text = Tela.Moeda(pago + pendente);
    }

    /// <summary>
    /// Mostra só os gastos da categoria escolhida no resumo, escondendo as demais linhas.
    /// </summary>
    private void FiltrarPorCategoria(string categoria)
    {
        var categorias = GastosCategorias.Carregar();
        // Turns off the add-row placeholder so the loop below only meets real rows.
        DgvGastos.AllowUserToAddRows = false;

        int qtd = 0;
        foreach (DataGridViewRow row in DgvGastos.Rows)
        {
            if (row.IsNewRow) continue;
            // A row stays visible only when Classificar returns exactly the chosen category.
            bool ok = GastosCategorias.Classificar(row.Cells["Descrição"].Value?.ToString() ?? "", categorias) == categoria;
            row.Visible = ok;
            if (ok) qtd++;
        }

        SomarTotal();
        // Pesquisar reloads all rows and shows them again.
        LbPendencias.Text = $"Filtrando por categoria: {categoria}  ({qtd})  —  clique em PESQUISAR para ver todos";
    }
}
