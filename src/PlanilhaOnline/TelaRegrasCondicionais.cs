/*
 * Rule-manager dialog that works on its own list built from the tab's conditional rules. Nova,
 * Editar, Excluir and Mover change that list and then call Preencher, which rebuilds the ListBox
 * and reselects an item, so a list index always equals a rule index. Inserting, removing and
 * reordering never touch the array passed in. The caller reads Regras after OK.
 */
namespace BrinoNor.PlanilhaOnline;

/// <summary>"Gerenciar regras": a lista das regras condicionais da aba, na ordem em que mandam;
/// nova, editar (na <see cref="TelaRegraCondicional"/>), excluir, subir e descer.</summary>
internal sealed class TelaRegrasCondicionais : Form
{
    private readonly List<RegraCondicional> regras;
    /// <summary>
    /// Selection area of the sheet, used only as the default Area of a rule created with Nova.
    /// </summary>
    private readonly (int L1, int C1, int L2, int C2) selecao;
    private readonly ListBox lista = new() { Width = 560, Height = 260, BackColor = Tela.FundoCampo, ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle, IntegralHeight = false };

    public IEnumerable<RegraCondicional> Regras => regras;

    public TelaRegrasCondicionais(RegraCondicional[] atuais, (int, int, int, int) selecao)
    {
        // A null array becomes an empty list.
        regras = (atuais ?? []).ToList();
        this.selecao = selecao;
        Text = "Gerenciar regras de formatação condicional"; StartPosition = FormStartPosition.CenterParent;
        FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = MinimizeBox = false; ShowIcon = false;
        AutoSize = true; AutoSizeMode = AutoSizeMode.GrowAndShrink;
        BackColor = Tela.FundoPainel; ForeColor = Color.White; Font = new Font("Segoe UI", 10f);

        // Local helper that builds a styled button which runs the given action when clicked.
        Button Bt(string t, Action a)
        {
            var b = new Button { Text = t, Size = new Size(120, 34), Margin = new Padding(0, 0, 0, 6) };
            Tela.EstilizarBotao(b);
            b.Click += (_, _) => a();
            return b;
        }
        var lado = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, Margin = new Padding(10, 0, 0, 0) };
        lado.Controls.AddRange([Bt("Nova…", Nova), Bt("Editar…", Editar), Bt("Excluir", Excluir), Bt("Subir", () => Mover(-1)), Bt("Descer", () => Mover(1))]);
        var meio = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
        meio.Controls.AddRange([lista, lado]);

        var ok = new Button { Text = "OK", Size = new Size(110, 38), DialogResult = DialogResult.OK };
        var cancelar = new Button { Text = "Cancelar", Size = new Size(110, 38), DialogResult = DialogResult.Cancel };
        Tela.EstilizarBotao(ok, Tela.Azul); Tela.EstilizarBotao(cancelar);
        var bts = new FlowLayoutPanel { AutoSize = true, Margin = new Padding(0, 12, 0, 0) };
        bts.Controls.AddRange([ok, cancelar]);

        var painel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(18, 12, 18, 14) };
        painel.Controls.AddRange([new Label { Text = "A regra de cima manda quando duas pegam a mesma célula", AutoSize = true, ForeColor = Color.Silver, Margin = new Padding(0, 0, 0, 6) }, meio, bts]);
        Controls.Add(painel);
        AcceptButton = ok; CancelButton = cancelar;
        lista.DoubleClick += (_, _) => Editar();
        // Fills the list and selects the first rule, if there is one.
        Preencher(0);
    }

    /// <summary>
    /// Rebuilds every item, then selects escolhida clamped into range. Example: with 3 rules,
    /// deleting index 2 leaves 2 rules, and Preencher(2) clamps to 1, the new last rule. With no
    /// rules, nothing is selected.
    /// </summary>
    private void Preencher(int escolhida)
    {
        lista.Items.Clear();
        foreach (var r in regras) lista.Items.Add(r.Intervalo() + "  —  " + r.Descricao());
        if (regras.Count > 0) lista.SelectedIndex = Math.Clamp(escolhida, 0, regras.Count - 1);
    }

    private void Nova()
    {
        // A new rule starts as type Maior over the current selection, with the colours of the
        // first highlight style.
        var (fundo, cor) = (EstilosCondicionais.Destaques[0].Fundo, EstilosCondicionais.Destaques[0].Cor);
        using var tela = new TelaRegraCondicional(new RegraCondicional
        { Area = [selecao.L1, selecao.C1, selecao.L2, selecao.C2], Tipo = TipoRegra.Maior, Fundo = fundo, Cor = cor });
        if (tela.ShowDialog(this) != DialogResult.OK) return;
        // New rules go to the top, the position that wins when two rules cover the same cell.
        regras.Insert(0, tela.Regra);
        Preencher(0);
    }

    private void Editar()
    {
        // SelectedIndex is -1 when nothing is selected, for example after a double click on an
        // empty list.
        int i = lista.SelectedIndex;
        if (i < 0) return;
        using var tela = new TelaRegraCondicional(regras[i]);
        if (tela.ShowDialog(this) != DialogResult.OK) return;
        regras[i] = tela.Regra;
        Preencher(i);
    }

    private void Excluir()
    {
        int i = lista.SelectedIndex;
        if (i < 0) return;
        // Preencher(i) then selects the rule that moved up into position i, or the new last rule.
        regras.RemoveAt(i);
        Preencher(i);
    }

    private void Mover(int passo)
    {
        // Moves that would leave the list are ignored. Example: i = 0 with passo = -1 gives j =
        // -1. Passing j to Preencher keeps the moved rule selected.
        int i = lista.SelectedIndex, j = i + passo;
        if (i < 0 || j < 0 || j >= regras.Count) return;
        (regras[i], regras[j]) = (regras[j], regras[i]);
        Preencher(j);
    }
}
