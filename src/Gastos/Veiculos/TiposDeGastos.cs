/*
 * Maintains the rows of TipoGastosVeiculo through a grid with a hidden Codigo column. Atualizar
 * reloads every row, sorted by description, while the Atualizando flag makes CellValueChanged
 * ignore the grid's own changes. Adding a type checks its length and checks the grid for
 * duplicates before inserting and reloading. An inline edit updates the row found by its Codigo.
 * Deleting first counts the row's uses in gastosveiculos and refuses if there are any. Enter,
 * Delete and right-click route to adding and deleting.
 */
using static BrinoNor.Tela;
using static BrinoNor.Global;
using System.Data;
namespace BrinoNor.Gastos.Veiculos;
/// <summary>
/// Categorias dos gastos de veículo (combustível, pneu, mecânico...).
/// Grid editável com renomear inline,
/// excluir com botão direito e bloqueio se houver gastos lançados.
/// </summary>
public partial class TiposDeGastos : Form
{
    const string Tabela = "TipoGastosVeiculo";
    const string CampoGasto = "CodGasto";
    /// <summary>
    /// Stays true until Atualizar finishes a load, and while it is true, cell changes are not
    /// written to the database.
    /// </summary>
    bool Atualizando = true;

    public TiposDeGastos()
    {
        InitializeComponent();
        EstilizarGrid(dataGridView1, comSeleçao: true);
        EstilizarBotao(BtAddProd, Verde);
    }

    private void TiposDeGastos_Load(object sender, EventArgs e)
    {
        Atualizar();
        TxtNome.Focus();
    }

    private void Atualizar()
    {
        var t = MySql.ReadMySql("Select Codigo,Descricao from TipoGastosVeiculo order by Descricao", 1);
        // A result with no columns is treated as a failed read, so the grid and the flag are left
        // as they were.
        if (t.Columns.Count == 0) return;
        Atualizando = true;
        dataGridView1.Rows.Clear();
        foreach (DataRow r in t.Rows) dataGridView1.Rows.Add(r["Descricao"].ToString(), r["Codigo"].ToString());
        Atualizando = false;
    }

    // --------------------------- ADICIONAR -----------------------------------
    private void BtAddProd_Click(object sender, EventArgs e)
    {
        // Trimmed and uppercased, so "  pneu " becomes "PNEU" (length 4), which passes the
        // 3-character minimum.
        string nome = TxtNome.Text.Trim().ToUpper();
        if (nome.Length < 3) { Aviso("O nome deve conter pelo menos 3 letras."); TxtNome.Focus(); return; }

        // The duplicate check only sees the rows that Atualizar last loaded, and it ignores case.
        bool existe = dataGridView1.Rows.Cast<DataGridViewRow>()
            .Any(r => string.Equals(r.Cells["Descriçao"].Value?.ToString(), nome, StringComparison.OrdinalIgnoreCase));
        if (existe) { Aviso(nome + " já está cadastrado."); TxtNome.SelectAll(); return; }

        // If the insert fails, the typed text is kept so the user can retry.
        if (!MySql.WriteMySql($"insert into {Tabela}(Descricao)value('{Sql(nome)}')", 1)) return;
        TxtNome.Text = "";
        Atualizar();
        TxtNome.Focus();
    }

    // -------------------- RENOMEAR (EDIÇÃO INLINE) ---------------------------
    private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        // A negative row index means the header row changed, which is not a data row.
        if (Atualizando || e.RowIndex < 0) return;
        string nome = (dataGridView1["Descriçao", e.RowIndex].Value?.ToString() ?? "").Trim().ToUpper();
        string codigo = dataGridView1["Codigo", e.RowIndex].Value?.ToString() ?? "";

        // The reload is deferred with BeginInvoke so the rows are not cleared while the grid is
        // still raising this event.
        if (nome.Length < 3) { Aviso("O nome deve conter pelo menos 3 letras."); BeginInvoke(new Action(Atualizar)); return; }

        if (!MySql.WriteMySql($"update {Tabela} set Descricao = '{Sql(nome)}' where codigo = {codigo};", 1))
        { BeginInvoke(new Action(Atualizar)); return; }

        // After a successful update, the cell is rewritten in its trimmed, uppercase form. The
        // flag keeps that write from re-entering this handler, and the bounds check covers rows
        // that changed before the callback ran.
        int linha = e.RowIndex;
        BeginInvoke(new Action(() =>
        {
            if (linha >= dataGridView1.Rows.Count) return;
            Atualizando = true;
            dataGridView1["Descriçao", linha].Value = nome;
            Atualizando = false;
        }));
    }

    // ---------------------------- EXCLUIR ------------------------------------
    private void ExcluirToolStripMenuItem_Click(object sender, EventArgs e) => Excluir();

    private void Excluir()
    {
        if (dataGridView1.CurrentRow == null) return;
        string nome = dataGridView1.CurrentRow.Cells["Descriçao"].Value?.ToString() ?? "";
        // Codigo comes from the hidden column. If it cannot be parsed, nothing is deleted.
        if (!int.TryParse(dataGridView1.CurrentRow.Cells["Codigo"].Value?.ToString(), out int codigo)) return;

        var uso = MySql.ReadMySql($"select count(*) from gastosveiculos where {CampoGasto} = {codigo}", 1);
        if (uso.Columns.Count == 0) return;
        long qtd = Convert.ToInt64(uso.Rows[0][0]);
        // For example, a count of 3 shows the message and leaves the row in place. The
        // confirmation below only appears when the count is 0.
        if (qtd > 0) { Aviso($"{nome} tem {qtd} gasto(s) lançado(s) e não pode ser excluído."); return; }

        if (MessageBox.Show("Excluir " + nome + "?", "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
        if (!MySql.WriteMySql($"delete from {Tabela} where codigo = {codigo}", 1)) return;
        Atualizar();
    }

    // ----- atalhos -----
    private void TxtNome_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        // Keeps the Enter key press from reaching the text box, then runs the same path as the
        // ADICIONAR button.
        e.SuppressKeyPress = true;
        BtAddProd.PerformClick();
    }

    private void DataGridView1_KeyDown(object sender, KeyEventArgs e)
    {
        // While a cell is being edited, Delete edits its text instead of removing the row.
        if (e.KeyCode == Keys.Delete && !dataGridView1.IsCurrentCellInEditMode)
        {
            e.Handled = true;
            Excluir();
        }
    }

    private void DataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
        // Moves the current cell to the row that was clicked, because the context menu's EXCLUIR
        // acts on CurrentRow.
        if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
            dataGridView1.CurrentCell = dataGridView1["Descriçao", e.RowIndex];
    }
}
