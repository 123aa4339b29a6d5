/*
 * Edits the keyword lists of expense categories in a two-column grid. On Load the grid is filled
 * from GastosCategorias.Carregar, one row per category with its keywords joined by ", ". SALVAR
 * rebuilds the whole list from the grid rows in their on-screen order and hands it to
 * GastosCategorias.Salvar. The dialog closes with OK only after a successful save, while FECHAR
 * closes with Cancel.
 */
using BrinoNor.Gastos.Veiculos;using static BrinoNor.Tela;using static BrinoNor.Global;
namespace BrinoNor.Ferramentas;
/// <summary>
/// Editor das palavras-chave de cada categoria de gasto: primeira categoria cuja palavra
/// aparecer na descrição do gasto é usada.
/// </summary>
public class CategoriasGastoForm : Form
{
    readonly DataGridView Grid = new();

    public CategoriasGastoForm()
    {
        Text = "Categorias de gasto"; FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.CenterParent; ClientSize = new(640, 560);
        Padding = new(2); BackColor = Azul;
        Panel cx = new() { Dock = DockStyle.Fill, BackColor = Fundo, Padding = new(16) };
        Controls.Add(cx);
        Label titulo = new() { Text = "CATEGORIAS DE GASTO", Font = new("Segoe UI", 14, FontStyle.Bold), ForeColor = Color.White, AutoSize = true, Location = new(16, 14) };
        Label dica = new() { Text = "Palavras-chave separadas por vírgula. O gasto entra na primeira categoria cuja palavra aparece na descrição. Sem acento e maiúsc./minúsc. não importam.", Font = new("Segoe UI", 9), ForeColor = TextoSuave, Location = new(18, 44), Size = new(606, 34) };
        Grid.Location = new(16, 84); Grid.Size = new(608, 396); Grid.AllowUserToAddRows = true;
        Grid.RowHeadersVisible = true; Grid.RowHeadersWidth = 28; Grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
        Grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Nome", HeaderText = "Categoria", FillWeight = 30 });
        Grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Palavras", HeaderText = "Palavras-chave (vírgula)", FillWeight = 70 });
        // ReadOnly is set after EstilizarGrid, so this value is the one in effect whatever the
        // styling call sets.
        Grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill; EstilizarGrid(Grid, true); Grid.ReadOnly = false;
        var salvar = Botao("SALVAR", new(16, 512), new(150, 36), Verde);
        var excluir = Botao("EXCLUIR LINHA", new(176, 512), new(150, 36), Color.FromArgb(185, 60, 60));
        var fechar = Botao("FECHAR", new(510, 512), new(114, 36));
        cx.Controls.AddRange(new Control[] { titulo, dica, Grid, salvar, excluir, fechar });
        EscalarPorDpi(this);
        EstilizarDialogo(this, null, fechar);
        fechar.Click += (_, _) => { DialogResult = DialogResult.Cancel; Close(); };
        salvar.Click += (_, _) => Salvar();
        // The placeholder row for new entries cannot be removed from a DataGridView (Rows.Remove
        // throws on it), so it is skipped along with an empty selection.
        excluir.Click += (_, _) => { var r = Grid.CurrentRow; if (r != null && !r.IsNewRow) Grid.Rows.Remove(r); };
        Load += (_, _) => Carregar();
    }

    private void Carregar()
    {
        // Clearing first keeps a repeated load from duplicating rows.
        Grid.Rows.Clear();
        foreach (var c in GastosCategorias.Carregar())
            Grid.Rows.Add(c.Nome, string.Join(", ", c.Palavras));
    }

    private void Salvar()
    {
        // Commits a cell that is still being edited, so its text is in Value when the rows are
        // read below.
        Grid.EndEdit();
        var lista = new List<GastosCategorias.Categoria>();
        foreach (DataGridViewRow r in Grid.Rows)
        {
            if (r.IsNewRow) continue;
            // Missing cells become empty strings. A row with no name is dropped, while a name with
            // no keywords is kept with an empty list.
            string nome = r.Cells["Nome"].Value?.ToString()?.Trim() ?? "", pals = r.Cells["Palavras"].Value?.ToString() ?? "";
            if (nome.Length == 0) continue;
            // Commas and semicolons both separate keywords, and blank pieces are discarded. For
            // example, " posto, gasolina;; diesel " gives ["posto", "gasolina", "diesel"].
            lista.Add(new GastosCategorias.Categoria { Nome = nome, Palavras = pals.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).Where(p => p.Length > 0).ToList() });
        }
        // On failure the form stays open with the user's edits intact.
        if (!GastosCategorias.Salvar(lista)) { Aviso("Não foi possível salvar as categorias."); return; }
        DialogResult = DialogResult.OK; Close();
    }

    private static Button Botao(string texto, Point local, Size tamanho, Color? cor = null)
    {
        Button b = new() { Text = texto, Location = local, Size = tamanho, Font = new("Segoe UI", 9.5f, FontStyle.Bold) };
        EstilizarBotao(b, cor); return b;
    }
}
