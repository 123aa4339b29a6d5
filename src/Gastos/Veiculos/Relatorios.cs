/*
 * Loads vehicle expense records from MySQL for a date range, with optional vehicle, expense type,
 * location and paid-status filters, and shows them in a grid with totals and a grouped summary.
 * Edits to the value, paid marks and deletions change only the grid at first. Each one queues a
 * SQL statement in Pendentes, and BtSalvar_Click sends all of them in one transaction. Pesquisar
 * refuses to discard queued changes without confirmation and then restores the last searched
 * filters. Two flags, Atualizando and AplicandoPeriodo, mute event handlers while the code itself
 * changes controls.
 */
using BrinoNor.Impressao;
using System.Data;
using System.Globalization;

namespace BrinoNor.Gastos.Veiculos;

public partial class Relatorios : Form, ITelaResponsiva, ITelaComPendencias
{
    /// <summary>
    /// Atualizando starts true so that events raised during Load do not run Pesquisar before the
    /// suggestion lists exist. One such event is setting CbPeriodo.SelectedIndex. AplicandoPeriodo
    /// is true while code moves the date pickers, so their ValueChanged handlers leave the period
    /// combo alone.
    /// </summary>
    private bool Atualizando = true, AplicandoPeriodo;
    /// <summary>
    /// Keys are "valor:{codigo}", "pago:{codigo}" or "del:{codigo}", and each value is one SQL
    /// statement. Writing the same key again replaces the statement, so editing a row twice keeps
    /// only the latest update of that kind.
    /// </summary>
    private readonly Dictionary<string, string> Pendentes = new();
    private ListaSugestoes SugVeiculo, SugTipo, SugLocal;
    /// <summary>
    /// Holds the filters of the last completed search, used by VoltarFiltros. The initial 6 matches
    /// the period selected in Load.
    /// </summary>
    private int UltPeriodo = 6;
    /// <summary>
    /// Captured on CellBeginEdit and written back by VoltarCelula when an edited value is rejected.
    /// </summary>
    private object ValorAntes;
    private DateTime UltInicio, UltFinal;
    private RadioButton UltSituacao;

    public bool TemPendencias => Pendentes.Count > 0;

    public Relatorios()
    {
        InitializeComponent();
        Tela.EstilizarGrid(dataGridView1);
        Tela.EstilizarGrid(DgvResumo, resumo: true);
        DgvResumo.BackgroundColor = Tela.FundoPainel;
        Tela.EstilizarBotao(BtPesquisar, Tela.Azul);
        Tela.EstilizarBotao(BtSalvar, Tela.Verde);
        Tela.EstilizarBotao(BtExportar);

        // guarda o valor antes de editar, para voltar se for inválido
        dataGridView1.CellBeginEdit += (_, e) =>
            ValorAntes = dataGridView1[e.ColumnIndex, e.RowIndex].Value;
    }

    private void Relatorios_Load(object sender, EventArgs e)
    {
        // Each list queries by the typed text. Picking an entry, or pressing Enter with no list
        // open, runs Pesquisar.
        SugVeiculo = new ListaSugestoes(this, TxtVeiculo, t => MySql.ReadMySql(
            $"select codigo,nome,placa from veiculos where codigo = '{Tela.Sql(t)}' or nome like '%{Tela.Sql(t)}%' or placa like '%{Tela.Sql(t)}%' order by nome limit 15"), 1, 110)
        { LarguraMinima = 380 };
        SugTipo = new ListaSugestoes(this, TxtTipoGastos, t => MySql.ReadMySql(
            $"select codigo,descricao from tipogastosveiculo where codigo = '{Tela.Sql(t)}' or descricao like '%{Tela.Sql(t)}%' order by descricao limit 15"), 1)
        { LarguraMinima = 300 };
        SugLocal = new ListaSugestoes(this, TxtLocalGastos, t => MySql.ReadMySql(
            $"select codigo,descricao from locaisgastosveiculos where codigo = '{Tela.Sql(t)}' or descricao like '%{Tela.Sql(t)}%' order by descricao limit 15"), 1)
        { LarguraMinima = 300 };
        foreach (ListaSugestoes s in new[] { SugVeiculo, SugTipo, SugLocal })
        {
            s.Selecionou += Pesquisar;
            s.EnterSemLista += Pesquisar;
        }

        // Index 0 acts as the "custom dates" entry. The period handler ignores it, and any manual
        // date change selects it, so dates picked by hand stay as they are.
        CbPeriodo.Items.AddRange(Tela.Periodos.ToArray());
        DataInicio.ValueChanged += (_, _) => { if (!AplicandoPeriodo) CbPeriodo.SelectedIndex = 0; };
        DataFinal.ValueChanged += (_, _) => { if (!AplicandoPeriodo) CbPeriodo.SelectedIndex = 0; };
        // This fires CbPeriodo_SelectedIndexChanged while Atualizando is still true, so the dates
        // are set without searching. The explicit Pesquisar below runs the first query.
        CbPeriodo.SelectedIndex = 6;

        Atualizando = false;
        AtualizarBotaoSalvar();
        Pesquisar();
    }

    /// <summary>
    /// Applies a preset period to both pickers under AplicandoPeriodo, so the pickers do not bounce
    /// the combo back to index 0.
    /// </summary>
    private void CbPeriodo_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (CbPeriodo.SelectedIndex <= 0) return;
        AplicandoPeriodo = true;
        Tela.AplicarPeriodo(CbPeriodo.SelectedIndex, DataInicio, DataFinal);
        if (CbPeriodo.SelectedIndex == 6)
        {
            // Period 6 covers one month from the start date. For example, a start of 01/03 gives
            // 01/04 minus one day, which is 31/03.
            DataFinal.Value = DataInicio.Value.AddMonths(1).AddDays(-1);
        }
        AplicandoPeriodo = false;
        if (Atualizando) return;
        Pesquisar();
    }

    private void Situacao_CheckedChanged(object sender, EventArgs e)
    {
        // CheckedChanged fires on both the button being unchecked and the one being checked.
        // Acting only on the checked one runs a single search per switch.
        if (sender is RadioButton rb && rb.Checked && !Atualizando) Pesquisar();
    }

    private void BtPesquisar_Click(object sender, EventArgs e) => Pesquisar();

    private void Relatorios_KeyDown(object sender, KeyEventArgs e)
    {
        // KeyPreview is on, so the form sees these keys before the focused control.
        if (e.KeyCode == Keys.F5)
        {
            e.SuppressKeyPress = true;
            Pesquisar();
        }
        else if (e.KeyCode == Keys.S && e.Control)
        {
            e.SuppressKeyPress = true;
            // Going through the button reuses its handler, which returns when nothing is pending.
            BtSalvar.PerformClick();
        }
    }

    // ----------------------------------------------------------------- pesquisar

    private void Pesquisar()
    {
        // Commits a cell still being edited, so its CellValueChanged queues the change before the
        // pending check below.
        dataGridView1.EndEdit();

        if (TemPendencias && MessageBox.Show("Há alterações não salvas. Pesquisar de novo e descartar?",
                "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
        {
            // The user kept the unsaved changes, so the filter controls go back to match the rows
            // still shown.
            VoltarFiltros();
            return;
        }

        string where = $"g.Data >= '{DataInicio.Value:yyyy-MM-dd}' and g.Data <= '{DataFinal.Value:yyyy-MM-dd}'";
        if (RbPago.Checked) where += " and g.Pago = true";
        else if (RbPendentes.Checked) where += " and g.Pago = false";
        where += Filtro(SugVeiculo, TxtVeiculo, "g.CodVeiculo", "v.nome");
        where += Filtro(SugTipo, TxtTipoGastos, "g.CodGasto", "t.Descricao");
        where += Filtro(SugLocal, TxtLocalGastos, "g.Codlocal", "coalesce(l.Descricao, 'LOCAL INDEFINIDO')");

        DataTable dt = MySql.ReadMySql($@"SELECT g.codigo as Codigo, v.nome as Nome, t.Descricao as TpGasto,
coalesce(l.Descricao, 'LOCAL INDEFINIDO') as LocalGasto, g.valor as Valor, g.Data, g.Pago
from gastosveiculos g
join veiculos v on g.CodVeiculo = v.Codigo
join tipogastosveiculo t on g.CodGasto = t.Codigo
left join locaisgastosveiculos l on g.Codlocal = l.Codigo
where {where}
order by g.Data desc, g.codigo desc");
        // A result with no columns is treated as a failed read. The grid and the queued changes
        // are left untouched.
        if (dt.Columns.Count == 0) return;

        // Blocks CellValueChanged while rows are filled, so loaded values are not queued as edits.
        Atualizando = true;
        dataGridView1.Rows.Clear();
        foreach (DataRow r in dt.Rows)
        {
            int i = dataGridView1.Rows.Add();
            // Codigo and Pago are hidden columns. Later edits read the record id and the paid flag
            // from them.
            dataGridView1["Codigo", i].Value = Convert.ToInt32(r["Codigo"]);
            dataGridView1["Veiculo", i].Value = r["Nome"]?.ToString() ?? "";
            dataGridView1["Valor", i].Value = Tela.Dec(r["Valor"]);
            dataGridView1["TipoGasto", i].Value = r["TpGasto"]?.ToString() ?? "";
            dataGridView1["Local", i].Value = r["LocalGasto"]?.ToString() ?? "";
            // The date is stored as dd/MM/yyyy text. The export parses it back with the same
            // format.
            dataGridView1["Data", i].Value = Convert.ToDateTime(r["Data"]).ToString("dd/MM/yyyy");
            DefinirPago(dataGridView1.Rows[i], Convert.ToBoolean(r["Pago"]));
        }
        Atualizando = false;

        // The grid now matches the database, so earlier queued changes no longer apply.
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
        // Keeps the caller's flag value instead of forcing false, since this can run while
        // Atualizando is already set.
        bool antes = Atualizando;
        Atualizando = true;
        // The combo is restored first because its handler rewrites the dates. The saved dates are
        // then written under AplicandoPeriodo, so they win and the combo index stays.
        CbPeriodo.SelectedIndex = UltPeriodo;
        AplicandoPeriodo = true;
        DataInicio.Value = UltInicio;
        DataFinal.Value = UltFinal;
        AplicandoPeriodo = false;
        // Atualizando is true here, so checking the radio does not start a search.
        if (UltSituacao != null) UltSituacao.Checked = true;
        Atualizando = antes;
    }

    private void VoltarCelula(DataGridViewCell cell)
    {
        // Stops CellValueChanged from handling the restored value as a new edit.
        Atualizando = true;
        cell.Value = ValorAntes;
        Atualizando = false;
    }

    private static string Filtro(ListaSugestoes sug, TextBox txt, string campoCodigo, string campoNome)
    {
        // A chosen suggestion filters by exact code. Otherwise typed text filters by name with
        // LIKE, and empty text adds nothing. For the location, the name is the coalesced one, so
        // typing "INDEF" also matches records with no location.
        if (sug.Id != "") return " and " + campoCodigo + " = " + sug.Id;
        return txt.Text.Trim().Length > 0 ? $" and {campoNome} like '%{Tela.Sql(txt.Text.Trim())}%'" : "";
    }

    private static void DefinirPago(DataGridViewRow row, bool pago)
    {
        // Keeps the hidden bool, the visible text and the row colour in step. The totals and the
        // export read the bool.
        row.Cells["Pago"].Value = pago;
        row.Cells["Situacao"].Value = pago ? "PAGO" : "PENDENTE";
        row.DefaultCellStyle.BackColor = pago ? Tela.CorPago : Tela.CorPendente;
    }

    private void Agrupar_CheckedChanged(object sender, EventArgs e)
    {
        if (sender is RadioButton rb && rb.Checked) AtualizarResumo();
    }

    private void AtualizarResumo()
    {
        // The summary groups by the visible text of the chosen column. Rows with no text form one
        // group under "".
        string coluna = RbPorTipo.Checked ? "TipoGasto" : RbPorLocal.Checked ? "Local" : "Veiculo";
        ResNome.HeaderText = RbPorTipo.Checked ? "Tipo de gasto" : RbPorLocal.Checked ? "Local" : "Veículo";

        var grupos = dataGridView1.Rows.Cast<DataGridViewRow>()
            .GroupBy(r => r.Cells[coluna].Value?.ToString() ?? "")
            .Select(g => (nome: g.Key, total: g.Sum(r => Tela.Dec(r.Cells["Valor"].Value))))
            .OrderByDescending(x => x.total)
            .ToList();
        decimal total = grupos.Sum(x => x.total);

        DgvResumo.Rows.Clear();
        foreach (var g in grupos)
            DgvResumo.Rows.Add(g.nome, g.total, total == 0 ? "" : (g.total / total).ToString("P0"));
    }

    private void DataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        if (Atualizando || e.RowIndex < 0) return;
        // Only Valor edits are queued. The other visible columns are read-only in the grid.
        if (dataGridView1.Columns[e.ColumnIndex].Name != "Valor") return;

        DataGridViewRow r = dataGridView1.Rows[e.RowIndex];
        int codigo = Convert.ToInt32(r.Cells["Codigo"].Value);
        // Unparsable or negative input restores the value held in ValorAntes and shows a warning.
        if (!Tela.TryDec(r.Cells["Valor"].Value, out decimal valor) || valor < 0)
        {
            VoltarCelula(r.Cells["Valor"]);
            Global.Aviso("Valor inválido. Use, por exemplo, 12,50.");
            return;
        }

        // The cell is rewritten as a decimal with Atualizando set, so this handler does not
        // re-enter.
        Atualizando = true;
        r.Cells["Valor"].Value = valor;
        Atualizando = false;
        r.Cells["Valor"].Style.BackColor = Tela.CorParcial;
        // Invariant culture gives a point separator in the SQL, so a typed "12,50" becomes
        // Valor=12.50.
        Pendentes[$"valor:{codigo}"] = $"update gastosveiculos set Valor={valor.ToString(System.Globalization.CultureInfo.InvariantCulture)} where Codigo={codigo};";
        AtualizarBotaoSalvar();
        SomarTotal();
    }

    // --------------------------------------------------------------- edição

    private List<DataGridViewRow> LinhasSelecionadas()
        => dataGridView1.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index).ToList();

    private void MARCARPAGOToolStripMenuItem_Click(object sender, EventArgs e) => MarcarPago(true);

    private void ESTORNARPAGAMENTOToolStripMenuItem_Click(object sender, EventArgs e) => MarcarPago(false);

    private void MarcarPago(bool pago)
    {
        // Only selected rows whose state differs are affected, and a non-bool Pago counts as not
        // paid. For example, with three selected rows of which one is already paid, marking as
        // paid changes two.
        var linhas = LinhasSelecionadas()
            .Where(r => (r.Cells["Pago"].Value is bool b && b) != pago).ToList();
        if (linhas.Count == 0) return;
        string texto = pago ? $"Marcar {linhas.Count} gasto(s) como pago?" : $"Estornar o pagamento de {linhas.Count} gasto(s)?";
        if (MessageBox.Show(texto, "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
        foreach (DataGridViewRow r in linhas)
        {
            int codigo = Convert.ToInt32(r.Cells["Codigo"].Value);
            DefinirPago(r, pago);
            r.Cells["Situacao"].Style.BackColor = Tela.CorParcial;
            Pendentes[$"pago:{codigo}"] = $"update gastosveiculos set Pago = {pago} where Codigo = {codigo};";
        }
        AtualizarBotaoSalvar();
        SomarTotal();
    }

    private void EXCLUIRREGISTROToolStripMenuItem_Click(object sender, EventArgs e) => Excluir();

    private void DataGridView1_KeyDown(object sender, KeyEventArgs e)
    {
        // Delete inside an editing cell is left to the text box.
        if (e.KeyCode != Keys.Delete || dataGridView1.IsCurrentCellInEditMode) return;
        e.Handled = true;
        Excluir();
    }

    private void Excluir()
    {
        var linhas = LinhasSelecionadas();
        if (linhas.Count == 0) return;
        if (MessageBox.Show($"Excluir {linhas.Count} gasto(s)?\n\nA exclusão só vale depois de SALVAR.",
                "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
        foreach (DataGridViewRow r in linhas)
        {
            int codigo = Convert.ToInt32(r.Cells["Codigo"].Value);
            // The colon in the suffix keeps codes apart, so removing ":12" leaves "valor:112"
            // alone. Queued updates for a deleted record are dropped before its delete is queued.
            foreach (string k in Pendentes.Keys.Where(k => k.EndsWith($":{codigo}")).ToList()) Pendentes.Remove(k);
            Pendentes[$"del:{codigo}"] = $"delete from gastosveiculos where codigo = {codigo};";
            // The row leaves the grid now, but the database changes only on save.
            dataGridView1.Rows.Remove(r);
        }
        AtualizarBotaoSalvar();
        SomarTotal();
    }

    private void DataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (e.Button != MouseButtons.Right || e.RowIndex < 0) return;
        // Right-clicking inside an existing selection keeps it, so the menu acts on all selected
        // rows.
        if (dataGridView1.Rows[e.RowIndex].Selected) return;
        dataGridView1.ClearSelection();
        dataGridView1.Rows[e.RowIndex].Selected = true;
        // A click on the row header gives column -1, so the first column is used instead.
        dataGridView1.CurrentCell = dataGridView1[e.ColumnIndex < 0 ? 0 : e.ColumnIndex, e.RowIndex];
    }

    private void ContextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // With no selected row, only the export item remains visible.
        bool tem = dataGridView1.SelectedRows.Count > 0;
        MARCARPAGOToolStripMenuItem.Visible = tem;
        ESTORNARPAGAMENTOToolStripMenuItem.Visible = tem;
        EXCLUIRREGISTROToolStripMenuItem.Visible = tem;
        Separador1.Visible = tem;
    }

    private void BtSalvar_Click(object sender, EventArgs e)
    {
        dataGridView1.EndEdit();
        if (Pendentes.Count == 0) return;
        // All queued statements go in one transaction. On failure they stay queued, so a later
        // save can retry.
        if (!MySql.WriteMySqlTransaction(Pendentes.Values.ToList())) return;
        Pendentes.Clear();
        // Clears the highlights that marked changes now saved.
        foreach (DataGridViewRow r in dataGridView1.Rows)
            foreach (DataGridViewCell c in r.Cells) c.Style.BackColor = Color.Empty;
        AtualizarBotaoSalvar();
    }

    private void BtExportar_Click(object sender, EventArgs e)
    {
        // The report is built from the grid rows, so it includes edits that are not saved yet.
        RelatorioArquivo.MenuExportar(BtExportar, "GastosVeiculos", () =>
        {
            decimal pago = 0, pendente = 0;
            string filtros = string.Join("  •  ", new[] { TxtVeiculo.Text.Trim(), TxtTipoGastos.Text.Trim(), TxtLocalGastos.Text.Trim() }
                .Where(x => x.Length > 0));
            RelatorioTabela relatorioTabela = new()
            {
                Titulo = "Gastos de veículos",
                Subtitulo = $"{DataInicio.Value:dd/MM/yyyy} a {DataFinal.Value:dd/MM/yyyy}"
                    + (filtros.Length > 0 ? "  •  " + filtros : "")
                    + (RbPago.Checked ? "  •  pagos" : RbPendentes.Checked ? "  •  pendentes" : ""),
                Colunas = new List<ColunaRel>
                {
                    new("Data", 1.2, TipoColunaRel.Data, true),
                    new("Veículo", 2.4, TipoColunaRel.Texto, false),
                    new("Tipo", 2.0, TipoColunaRel.Texto, false),
                    new("Local", 2.2, TipoColunaRel.Texto, false),
                    new("Valor", 1.4, TipoColunaRel.Moeda, false),
                    new("Situação", 1.3, TipoColunaRel.Texto, true),
                },
                CorLinha = l => Equals(l[5], "PAGO") ? Color.FromArgb(226, 244, 230) : null,
            };
            foreach (DataGridViewRow r in dataGridView1.Rows)
            {
                if (r.IsNewRow) continue;
                decimal valor = Tela.Dec(r.Cells["Valor"].Value);
                bool estaPago = r.Cells["Pago"].Value is bool b && b;
                if (estaPago) pago += valor; else pendente += valor;
                // A date that fails to parse is left as DateTime's default value.
                DateTime.TryParseExact(r.Cells["Data"].Value?.ToString() ?? "", "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dt);
                relatorioTabela.Linhas.Add(new object[] { dt, r.Cells["Veiculo"].Value?.ToString() ?? "",
                    r.Cells["TipoGasto"].Value?.ToString() ?? "", r.Cells["Local"].Value?.ToString() ?? "",
                    valor, estaPago ? "PAGO" : "PENDENTE" });
            }
            relatorioTabela.Totais = new List<(string, string)>
            {
                ("Pendente", Tela.Moeda(pendente)),
                ("Pago", Tela.Moeda(pago)),
                ($"TOTAL ({relatorioTabela.Linhas.Count})", Tela.Moeda(pago + pendente)),
            };
            return relatorioTabela;
        });
    }

    private void AtualizarBotaoSalvar()
    {
        BtSalvar.Enabled = Pendentes.Count > 0;
        LbPendencias.Text = Pendentes.Count == 0 ? ""
            : $"{Pendentes.Count} alteração(ões) não salva(s)  —  Ctrl+S para salvar";
    }

    private void SomarTotal()
    {
        decimal pago = 0, pendente = 0;
        foreach (DataGridViewRow r in dataGridView1.Rows)
        {
            decimal valor = Tela.Dec(r.Cells["Valor"].Value);
            // The split into paid and pending follows the hidden Pago bool. A non-bool value
            // counts as pending.
            if (r.Cells["Pago"].Value is bool b && b) pago += valor; else pendente += valor;
        }
        TxtQtd.Text = dataGridView1.Rows.Count.ToString();
        TxtPago.Text = Tela.Moeda(pago);
        TxtPendente.Text = Tela.Moeda(pendente);
        TxtTotal.Text = Tela.Moeda(pago + pendente);
        // Every change to totals also rebuilds the summary grid from the current rows.
        AtualizarResumo();
    }
}
