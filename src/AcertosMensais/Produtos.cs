using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.AcertosMensais;

/// <summary>
/// Itens dos pedidos do acerto: quantidade e preço editáveis e exclusão de itens.
/// Cada célula editada marca o pedido (CodCompra) daquela linha: ao SALVAR só ESSES
/// pedidos têm o VlNota ressomado. O preço editado grava em precosFornecedores
/// do fornecedor do acerto.
/// </summary>
public partial class Produtos : Form
{
    /// <summary>
    /// Decimals go into the SQL text with a "." separator whatever the UI culture is. For example,
    /// 12.5m is written as 12.5, not as 12,5.
    /// </summary>
    private static readonly System.Globalization.CultureInfo Invariante =
        System.Globalization.CultureInfo.InvariantCulture;

    /// <summary>Houve gravação.</summary>
    public bool Modificou;

    /// <summary>Fornecedor (código) do acerto; "" = sem fornecedor (o preço não vai para precosFornecedores).</summary>
    public string CodForn = "";
    /// <summary>Nome do fornecedor só para o cabeçalho.</summary>
    public string NomeForn = "";
    /// <summary>Período exibido (texto) - ao lado do fornecedor no cabeçalho.</summary>
    public string Periodo = "";

    /// <summary>Pedidos do acerto (códigos separados por vírgula).</summary>
    public string ListPedidos = "";

    private DataTable TbProdutos = new();

    /// <summary>Alterações/exclusões pendentes (a grade só grava ao SALVAR).</summary>
    private readonly Dictionary<string, (string Cod, decimal Qtde, decimal Preco)> Alterados = new();
    /// <summary>
    /// The order code is kept so that the order's VlNota is still re-summed after the row has left
    /// the grid and the source table.
    /// </summary>
    private readonly Dictionary<string, string> Excluidos = new(); // id -> codCompra
    /// <summary>
    /// Keyed by product, so when several rows of the same product are repriced, the last price
    /// edited is the one written.
    /// </summary>
    private readonly Dictionary<string, decimal> PrecosForn = new(); // IdProd -> preço (editado)

    /// <summary>id|coluna das células pendentes.</summary>
    private readonly HashSet<string> CelulasAlteradas = new();

    private bool TemAlteracao => Alterados.Count > 0 || Excluidos.Count > 0;

    /// <summary>"FILTRAR PRODUTO" (F3): filtra grade, volumes e total por um produto.</summary>
    private ListaSugestoes SugProd = null!;

    /// <summary>
    /// True while the grid is being filled or SubTotal is written by code. This keeps
    /// CellValueChanged from marking those cells as pending.
    /// </summary>
    private bool Atualizando;
    /// <summary>
    /// The pending dictionaries are not cleared after saving, so this flag is what lets FormClosing
    /// skip the unsaved-changes prompt.
    /// </summary>
    private bool Salvou;

    public Produtos()
    {
        InitializeComponent();
        Tela.EstilizarDialogo(this, BtSalvar, BtCancelar, Tela.Verde);
        Tela.SinalizarLinhas(dataGridView1);
    }

    /// <summary>
    /// Doubles backslashes and single quotes for use inside a quoted SQL literal. For example,
    /// D'AGUA becomes D''AGUA.
    /// </summary>
    private static string Escapar(string t) => (t ?? "").Replace("\\", "\\\\").Replace("'", "''");

    private void Produtos_Load(object sender, EventArgs e)
    {
        // Valores decimais nas colunas numéricas
        Quant.ValueType = typeof(decimal);
        // With a decimal ValueType the grid parses typed text itself, and text that is not a
        // number raises DataError instead of reaching CellValueChanged.
        Preço.ValueType = typeof(decimal);
        SubTotal.ValueType = typeof(decimal);

        BrinoNor.Conf.ColunasDtgv.GetColuna(this, dataGridView1, "_AcertosMensaisProdCompras");
        dataGridView1.ColumnWidthChanged += (_, ev) =>
        {
            // Columns in Fill mode change width on every resize of the form, so only the other
            // columns have their width stored.
            if (ev.Column.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
                return;
            BrinoNor.Conf.ColunasDtgv.SetColuna(this, ev.Column, "_AcertosMensaisProdCompras");
        };

        // Cabeçalho: fornecedor e período
        LbSub.Text = string.Join("   •   ", new[] { NomeForn, Periodo }.Where(x => x.Length > 0));

        // Sugestões de produto: escolher ou Enter aplica o filtro
        SugProd = new ListaSugestoes(this, TxtProd,
            t => MySql.ReadMySql($"select codigo, descricao from produtos where codigo = '{Escapar(t)}' or descricao like '%{Escapar(t)}%' order by descricao limit 15"),
            1) { LarguraMinima = 420 };
        SugProd.Selecionou += () => Preencher();
        SugProd.EnterSemLista += () => Preencher();
        // Emptying the filter text redraws all products at once, without needing Enter.
        TxtProd.TextChanged += (s, ev) => { if (TxtProd.Text.Length == 0) Preencher(); }; // apagou aplica todos

        // With no orders the table keeps no columns, so Preencher draws nothing.
        if (ListPedidos.Length == 0)
            return;

        // Itens dos pedidos do acerto, com a data do pedido (agrupa por dia - CbEspacoEntreDatas).
        TbProdutos = MySql.ReadMySql("select comprasItens.Codigo 'CodCompra', DataCompra, Descricao, Quant, Unidade, comprasItens.Preco 'Preco', round(Quant * comprasItens.Preco, 2) 'SubTotal', Id, IdProd from comprasItens join produtos on comprasItens.IdProd = produtos.codigo join comprasPed on comprasItens.Codigo = comprasPed.Codigo where comprasItens.Codigo in(" + ListPedidos + ") and cancelado = false group by comprasItens.Id order by DataCompra, comprasItens.Codigo, Descricao");
        if (MySql.Error)
            return;

        Preencher();
    }

    /// <summary>Troca a visão sem recarregar (espaçamento por data).</summary>
    private void CbEspacoEntreDatas_CheckedChanged(object sender, EventArgs e) => Preencher();

    /// <summary>Desenha a grade da fonte em memória (filtro de produto local + espaçamento de datas).</summary>
    private void Preencher()
    {
        // The table has no columns before the load or after a failed read.
        if (TbProdutos.Columns.Count == 0)
            return;
        // An empty code means no product filter. The null check covers calls made before Load
        // creates SugProd.
        var codProd = SugProd?.Id ?? "";
        var espaçar = CbEspacoEntreDatas.Checked;

        Atualizando = true;
        dataGridView1.SuspendLayout();
        dataGridView1.Rows.Clear();

        DateTime? diaAnt = null;
        // Day block index. It relies on the query ordering by DataCompra. For example, rows dated
        // 03, 03, 05, 07 get groups 0, 0, 1, 2. The Tag is only set when SEPARAR POR DATA is
        // checked.
        var grupo = 0;
        foreach (DataRow dr in TbProdutos.Rows)
        {
            if (codProd.Length > 0 && dr["IdProd"].ToString() != codProd)
                continue;

            // Only the date part is compared, so purchases at different times on the same day stay
            // in one group.
            var data = Convert.ToDateTime(dr["DataCompra"]);
            if (diaAnt != null && diaAnt != data.Date)
                grupo++;
            diaAnt = data.Date;

            var i = dataGridView1.Rows.Add();
            var row = dataGridView1.Rows[i];
            if (espaçar)
                row.Tag = grupo;
            row.Cells["Id"].Value = dr["Id"].ToString();
            row.Cells["CodProd"].Value = dr["IdProd"].ToString();
            row.Cells["CodCompra"].Value = dr["CodCompra"].ToString();
            row.Cells["Data"].Value = data.ToString("dd/MM");
            row.Cells["Quant"].Value = Tela.Dec(dr["Quant"]);
            row.Cells["Unidade"].Value = dr["Unidade"].ToString();
            row.Cells["Produto"].Value = dr["Descricao"].ToString();
            row.Cells["Preço"].Value = Tela.Dec(dr["Preco"]);
            row.Cells["SubTotal"].Value = Tela.Dec(dr["SubTotal"]);

            // Rows.Clear drops cell styles, so pending cells are repainted from the "id|coluna"
            // keys.
            foreach (var col in new[] { "Quant", "Preço" })
                if (CelulasAlteradas.Contains($"{dr["Id"]}|{col}"))
                    row.Cells[col].Style.BackColor = Tela.CorPendente;
        }

        dataGridView1.ResumeLayout();
        dataGridView1.ClearSelection(); // sempre abre sem linha selecionada (o default é a 1ª)
        Atualizando = false;
        AtualizarTotais(); // ao final: é o que acende o SALVAR
    }

    private void AtualizarTotais()
    {
        decimal volumes = 0, total = 0;
        foreach (DataGridViewRow row in dataGridView1.Rows)
        {
            volumes += Tela.Dec(row.Cells["Quant"].Value);
            total += Tela.Dec(row.Cells["SubTotal"].Value);
        }

        LbVolumes.Text = volumes.ToString("#,##0.###", Tela.PtBr);
        LbTotal.Text = "R$ " + Tela.Moeda(total);

        // SALVAR is enabled only while there is a pending edit or deletion.
        BtSalvar.Enabled = TemAlteracao;
        BtSalvar.Text = TemAlteracao ? "SALVAR *" : "SALVAR";
    }

    /// <summary>Quant/Preço editados: recalcula a linha, marca como pendente e guarda p/ gravar no SALVAR.</summary>
    private void DataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        if (Atualizando || e.RowIndex < 0)
            return;

        var row = dataGridView1.Rows[e.RowIndex];
        var coluna = dataGridView1.Columns[e.ColumnIndex].Name;
        if (coluna != "Quant" && coluna != "Preço")
            return;

        var qtde = Tela.Dec(row.Cells["Quant"].Value);
        var preco = Tela.Dec(row.Cells["Preço"].Value);
        // Rounds to 2 places like the query does. For example, 1.333 × 2.50 = 3.3325 becomes 3.33.
        var subTotal = Math.Round(qtde * preco, 2);

        var id = row.Cells["Id"].Value?.ToString() ?? "";
        var codCompra = row.Cells["CodCompra"].Value?.ToString() ?? "";

        Atualizando = true;
        row.Cells["SubTotal"].Value = subTotal;
        Atualizando = false;

        // Both quantity and price are stored whichever column changed, because the update writes
        // the pair. A later edit of the same item overwrites the earlier one.
        Alterados[id] = (codCompra, qtde, preco);
        CelulasAlteradas.Add(id + "|" + coluna);
        row.Cells[coluna].Style.BackColor = Tela.CorPendente;

        if (coluna == "Preço") // preço do fornecedor a gravar
            PrecosForn[row.Cells["CodProd"].Value?.ToString() ?? ""] = preco;

        // Reflete na fonte em memória
        var origem = TbProdutos.Select("Id = " + id).FirstOrDefault();
        if (origem != null)
        {
            origem["Quant"] = qtde;
            origem["Preco"] = preco;
            origem["SubTotal"] = subTotal;
        }

        AtualizarTotais();
    }

    /// <summary>Texto digitado não é número: descarta a edição.</summary>
    private void DataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
        // Cancelling and not throwing suppresses the grid's default error dialog. CancelEdit
        // restores the previous value.
        e.Cancel = true;
        e.ThrowException = false;
        dataGridView1.CancelEdit();
    }

    /// <summary>
    /// Distinct, because several selected cells can belong to the same row.
    /// </summary>
    private List<DataGridViewRow> LinhasSelecionadas() =>
        dataGridView1.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow).Distinct().ToList();

    /// <summary>Delete: exclui as linhas selecionadas (confirmado; só é gravado ao SALVAR).</summary>
    private void DataGridView1_KeyDown(object sender, KeyEventArgs e)
    {
        // While a cell is being edited, Delete acts on the text in the cell.
        if (e.KeyCode != Keys.Delete || dataGridView1.IsCurrentCellInEditMode)
            return;
        var linhas = LinhasSelecionadas();
        if (linhas.Count == 0)
            return;
        // The key is consumed before the prompt, so the grid does not act on it even if the user
        // answers No.
        e.Handled = e.SuppressKeyPress = true;

        var msg = linhas.Count == 1
            ? $"Excluir o item {linhas[0].Cells["Produto"].Value} do pedido {linhas[0].Cells["CodCompra"].Value}?"
            : $"Excluir os {linhas.Count} itens selecionados?";
        if (MessageBox.Show(msg + "\n\n(só é gravado ao SALVAR)", "CalteNia avisa...", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            return;

        foreach (var row in linhas)
        {
            var id = row.Cells["Id"].Value?.ToString() ?? "";
            Excluidos[id] = row.Cells["CodCompra"].Value?.ToString() ?? "";
            // A deleted item drops its pending edits, so no update is issued for it. Its order is
            // still re-summed through Excluidos.
            Alterados.Remove(id);
            CelulasAlteradas.RemoveWhere(k => k.StartsWith(id + "|"));
            var origem = TbProdutos.Select("Id = " + id).FirstOrDefault();
            // Removed from the source too, otherwise the next redraw or filter change would bring
            // the row back.
            if (origem != null)
                TbProdutos.Rows.Remove(origem);
            dataGridView1.Rows.Remove(row);
        }
        AtualizarTotais();
    }

    /// <summary>Enter no campo do preço em lote: aplica e fecha.</summary>
    private void ToolStripTextBox1_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter)
            return;
        e.Handled = e.SuppressKeyPress = true;

        var txt = ToolStripTextBox1.Text;
        // The box is cleared and the menu closed before validation, so invalid text also dismisses
        // the menu.
        ToolStripTextBox1.Text = "";
        contextMenuStrip1.Close();
        if (!Tela.TryDec(txt, out var preco) || preco < 0)
            return;

        foreach (var row in LinhasSelecionadas())
            row.Cells["Preço"].Value = preco; // dispara o CellValueChanged: marca e guarda
    }

    /// <summary>
    /// Grava quantidade/preço das linhas alteradas e as exclusões numa transação e,
    /// ao fim, re-soma o VlNota só dos pedidos tocados.
    /// </summary>
    private void BtSalvar_Click(object sender, EventArgs e)
    {
        // Commits a cell still in edit (for example with Ctrl+S), so its value reaches Alterados
        // before the check.
        if (dataGridView1.IsCurrentCellInEditMode)
            dataGridView1.EndEdit();
        if (!TemAlteracao)
            return;

        var comandos = new List<string>();
        var pedidos = new HashSet<string>();

        foreach (var (id, (cod, qtde, preco)) in Alterados)
        {
            comandos.Add($"update comprasItens set Quant = {qtde.ToString(Invariante)}, Preco = {preco.ToString(Invariante)} where Id = {id};");
            pedidos.Add(cod);
        }
        foreach (var (id, cod) in Excluidos)
        {
            comandos.Add($"delete from comprasItens where Id = {id};");
            pedidos.Add(cod);
        }

        if (CodForn.Length > 0) // o preço editado mora no fornecedor (do acerto)
            foreach (var (idProd, preco) in PrecosForn)
            {
                if (idProd.Length == 0)
                    continue;
                comandos.Add($"update precosFornecedores set preco = {preco.ToString(Invariante)} where IdProd = {idProd} and IdForn = {CodForn};");
            }

        // Ressoma o total dos pedidos tocados
        pedidos.RemoveWhere(x => x.Length == 0);
        // This runs last, after the updates and deletes. The left join with coalesce gives 0 to an
        // order whose items were all deleted. For example, 2×5.00 + 1×3.50 gives VlNota 13.50.
        if (pedidos.Count > 0)
            comandos.Add("update comprasPed inner join ( select comprasPed.Codigo, coalesce(sum(Quant * Preco), 0) 'Soma' from comprasPed left join comprasItens on comprasPed.Codigo = comprasItens.Codigo where comprasPed.Codigo in(" + string.Join(",", pedidos) + ") group by comprasPed.Codigo) b2 on comprasPed.Codigo = b2.Codigo set comprasPed.VlNota = b2.Soma;");

        // On failure the form stays open with everything still pending, so the user can save
        // again.
        if (!MySql.WriteMySqlTransaction(comandos))
            return;

        Modificou = true;
        Salvou = true;
        Close();
    }

    private void BtCancelar_Click(object sender, EventArgs e) => Close();

    private void Produtos_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (Salvou || !TemAlteracao)
            return;

        if (MessageBox.Show("Há alterações que não foram salvas. Sair mesmo assim?", "CalteNia avisa...",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            e.Cancel = true;
    }

    /// <summary>
    /// KeyPreview is set, so F3 and Ctrl+S reach the form even when the grid has focus.
    /// </summary>
    private void Produtos_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F3)
        {
            e.Handled = e.SuppressKeyPress = true;
            TxtProd.Focus();
            TxtProd.SelectAll(); // digitar ou Delete limpa e já desenha o novo filtro
        }
        else if (e.KeyCode == Keys.S && e.Control)
        {
            e.Handled = e.SuppressKeyPress = true;
            BtSalvar_Click(sender, e);
        }
    }
}
