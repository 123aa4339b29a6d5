/*
 * A modal dialog for editing a conditional-formatting rule. It starts from a given rule, fills the
 * fields from it, and redraws a preview whenever the type, visual or bold option changes. Changing
 * the type reloads the visual list with scales, bars, or highlight presets plus a custom entry.
 * Atualizar then shows the value boxes, hint and colour row that type needs. The fields fundo and
 * cor hold the custom colours, and montando keeps the handlers idle until construction ends. On
 * OK, Confirmar validates the input, stores the result of Montar in Regra and closes with OK.
 */
namespace BrinoNor.PlanilhaOnline;

// O formulário para escrever uma regra: a área, o tipo, os valores e o visual.
internal sealed class TelaRegraCondicional : Form
{
    /// <summary>
    /// Regra keeps the initial rule until Confirmar replaces it. Montar builds on it with `with`,
    /// so fields this form never edits carry over unchanged.
    /// </summary>
    public RegraCondicional Regra { get; private set; }

    private readonly TextBox txtArea = Caixa(200), txtValor1 = Caixa(150), txtValor2 = Caixa(150);
    private readonly ComboBox cbTipo = Combo(330), cbVisual = Combo(330);
    private readonly Label lbE = new() { Text = "e", AutoSize = true, Margin = new Padding(8, 6, 8, 0) };
    private readonly Label lbDica = new()
    { AutoSize = true, ForeColor = Color.Gray, MaximumSize = new Size(470, 0), Margin = new Padding(0, 2, 0, 0) };
    private readonly Button btFundo = new() { Text = "Cor de fundo…", Size = new Size(130, 32) };
    private readonly Button btLetra = new() { Text = "Cor da letra…", Size = new Size(130, 32) };
    private readonly CheckBox ckNegrito = new() { Text = "Negrito", AutoSize = true, Margin = new Padding(10, 7, 0, 0) };
    private readonly FlowLayoutPanel linhaCores;
    private readonly PictureBox amostra = new() { Size = new Size(470, 40), Margin = new Padding(0, 10, 0, 4) };

    /// <summary>
    /// Both are ARGB ints, and 0 means no colour chosen. EscolherCor opens on white for 0, and
    /// MontarVisuais picks the first preset when both are 0 and bold is off.
    /// </summary>
    private int fundo, cor;
    private bool montando = true; // trava os eventos enquanto a tela se monta

    public TelaRegraCondicional(RegraCondicional inicial, string titulo = "Formatação condicional")
    {
        Regra = inicial;
        fundo = inicial.Fundo;
        cor = inicial.Cor;

        Text = titulo; StartPosition = FormStartPosition.CenterParent;
        FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = MinimizeBox = false; ShowIcon = false;
        AutoSize = true; AutoSizeMode = AutoSizeMode.GrowAndShrink;
        BackColor = Tela.FundoPainel; ForeColor = Color.White; Font = new Font("Segoe UI", 10f);

        foreach (var (_, nome) in RegraCondicional.Nomes) cbTipo.Items.Add(nome);
        // FindIndex returns -1 when the initial type is not in Nomes, and Math.Max then falls back
        // to the first entry.
        cbTipo.SelectedIndex = Math.Max(0, Array.FindIndex(RegraCondicional.Nomes, x => x.Tipo == inicial.Tipo));

        Label Titulo(string t)
            => new() { Text = t, AutoSize = true, ForeColor = Color.Silver, Margin = new Padding(0, 10, 0, 3) };
        FlowLayoutPanel Linha(Control[] c)
        {
            var p = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false, Margin = new Padding(0) };
            p.Controls.AddRange(c); return p;
        }

        txtArea.Text = inicial.Intervalo();
        txtValor1.Text = inicial.Valor1;
        txtValor2.Text = inicial.Valor2;
        ckNegrito.Checked = inicial.Negrito;
        Tela.EstilizarBotao(btFundo); Tela.EstilizarBotao(btLetra);

        linhaCores = Linha([btFundo, btLetra, ckNegrito]);
        linhaCores.Margin = new Padding(0, 6, 0, 0);

        // OK uses DialogResult.None so that a click does not close the form by itself. Confirmar
        // sets OK only after every check passes.
        var ok = new Button { Text = "OK", Size = new Size(110, 38), DialogResult = DialogResult.None };
        var cancelar = new Button { Text = "Cancelar", Size = new Size(110, 38), DialogResult = DialogResult.Cancel };
        Tela.EstilizarBotao(ok, Tela.Azul); Tela.EstilizarBotao(cancelar);
        var bts = Linha([ok, cancelar]);
        bts.Margin = new Padding(0, 12, 0, 0);

        var painel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown,
            WrapContents = false, Padding = new Padding(18, 8, 18, 14) };
        painel.Controls.AddRange(
        [
            Titulo("Aplicar nas células (ex.: B2:F40, ou C:C para a coluna toda)"), txtArea,
            Titulo("Formatar a célula quando for"), cbTipo,
            Linha([txtValor1, lbE, txtValor2]), lbDica,
            Titulo("Com o visual"), cbVisual, linhaCores, amostra,
            bts,
        ]);
        Controls.Add(painel);
        AcceptButton = ok; CancelButton = cancelar;

        cbTipo.SelectedIndexChanged += (_, _) => { MontarVisuais(); Atualizar(); };
        cbVisual.SelectedIndexChanged += (_, _) => Atualizar();
        ckNegrito.CheckedChanged += (_, _) => Atualizar();
        // A picked colour selects the last visual, the custom entry. This stops Atualizar from
        // overwriting fundo and cor with a preset's colours.
        btFundo.Click += (_, _) => { if (EscolherCor(fundo) is int c) { fundo = c; cbVisual.SelectedIndex = cbVisual.Items.Count - 1; Atualizar(); } };
        btLetra.Click += (_, _) => { if (EscolherCor(cor) is int c) { cor = c; cbVisual.SelectedIndex = cbVisual.Items.Count - 1; Atualizar(); } };
        ok.Click += (_, _) => Confirmar();

        // MontarVisuais sets cbVisual.SelectedIndex, which fires its handler. While montando is
        // still true, Atualizar returns at once, and the explicit call below draws the first
        // preview.
        MontarVisuais();
        montando = false;
        Atualizar();
    }

    /// <summary>
    /// A SelectedIndex of -1, meaning no selection, is treated as index 0, so this never indexes
    /// Nomes with -1.
    /// </summary>
    private TipoRegra Tipo => RegraCondicional.Nomes[Math.Max(0, cbTipo.SelectedIndex)].Tipo;

    private int? EscolherCor(int atual)
    {
        using var c = new ColorDialog { FullOpen = true,
            Color = atual != 0 ? Color.FromArgb(atual) : Color.White };
        // Returns null on cancel, and the click handlers then leave the colour and selection as
        // they were.
        return c.ShowDialog(this) == DialogResult.OK ? c.Color.ToArgb() : null;
    }

    // Monta a lista de visuais conforme o tipo: as predefinidas e o "Personalizado".
    private void MontarVisuais()
    {
        var t = Tipo;
        // The Tag records which kind of list is loaded. All highlight types share one list, so
        // moving from Contem to Vazia keeps the visual already chosen.
        var tipo = t switch { TipoRegra.Escala => "E", TipoRegra.Barra => "B", _ => "D" };
        if (cbVisual.Tag as string == tipo) return; // mesma lista — não mexe na escolha
        cbVisual.Tag = tipo;
        cbVisual.Items.Clear();

        if (tipo == "E")
        {
            foreach (var x in EstilosCondicionais.Escalas) cbVisual.Items.Add(x.Nome);
            // A scale preset is matched only when all three colours equal those of Regra; with no
            // match the first preset is chosen.
            int i = Array.FindIndex(EstilosCondicionais.Escalas,
                x => x.Min == Regra.CorMin && x.Meio == Regra.CorMeio && x.Max == Regra.CorMax);
            cbVisual.SelectedIndex = Math.Max(0, i);
        }
        else if (tipo == "B")
        {
            foreach (var x in EstilosCondicionais.Barras) cbVisual.Items.Add(x.Nome);
            int i = Array.FindIndex(EstilosCondicionais.Barras, x => x.Cor == Regra.CorMin);
            cbVisual.SelectedIndex = Math.Max(0, i);
        }
        else
        {
            foreach (var x in EstilosCondicionais.Destaques) cbVisual.Items.Add(x.Nome);
            cbVisual.Items.Add("Personalizado (escolher as cores)");
            int i = Array.FindIndex(EstilosCondicionais.Destaques,
                x => x.Fundo == fundo && x.Cor == cor && x.Negrito == ckNegrito.Checked);
            // With fundo and cor both 0 and bold off, the first preset is chosen. If the colours
            // and bold match preset 2, index 2 is chosen. Any other combination selects the last
            // item, the custom entry.
            cbVisual.SelectedIndex = fundo == 0 && cor == 0 && !ckNegrito.Checked ? 0
                : (i >= 0 ? i : cbVisual.Items.Count - 1);
        }
    }

    // A regra do formulário (valores de escala/barra/destaque conforme o visual escolhido).
    private RegraCondicional Montar()
    {
        var t = Tipo;
        // Every colour field starts at zero, so each branch below sets only the colours its type
        // uses. A highlight, for example, never inherits CorMin from an earlier scale.
        var regra = Regra with
        {
            Tipo = t, Valor1 = txtValor1.Text.Trim(), Valor2 = txtValor2.Text.Trim(),
            Fundo = 0, Cor = 0, Negrito = false, CorMin = 0, CorMeio = 0, CorMax = 0
        };
        // When the area text does not parse, the previous Area is kept so the preview still draws
        // while the user types. Confirmar rejects that text before anything is saved.
        if (RegraCondicional.LerIntervalo(txtArea.Text, out var area))
            regra = regra with { Area = area };

        int i = Math.Max(0, cbVisual.SelectedIndex);
        if (t == TipoRegra.Escala)
        {
            // Math.Min clamps the index to the last preset so the lookup stays in range.
            var e = EstilosCondicionais.Escalas[Math.Min(i, EstilosCondicionais.Escalas.Length - 1)];
            // Scales and bars take no typed values, so both values are cleared.
            return regra with { CorMin = e.Min, CorMeio = e.Meio, CorMax = e.Max, Valor1 = "", Valor2 = "" };
        }
        if (t == TipoRegra.Barra)
        {
            var b = EstilosCondicionais.Barras[Math.Min(i, EstilosCondicionais.Barras.Length - 1)];
            return regra with { CorMin = b.Cor, Valor1 = "", Valor2 = "" };
        }
        // An index below the preset count is a preset. The one extra index at the end is the
        // custom entry and uses the form's own colours.
        if (i < EstilosCondicionais.Destaques.Length)
        {
            var d = EstilosCondicionais.Destaques[i];
            return regra with { Fundo = d.Fundo, Cor = d.Cor, Negrito = d.Negrito };
        }
        return regra with { Fundo = fundo, Cor = cor, Negrito = ckNegrito.Checked }; // personalizado
    }

    // O que cada tipo usa: mostra os valores e as cores certas, dica e amostra.
    private void Atualizar()
    {
        if (montando) return;
        var t = Tipo;
        // Valores gives how many value boxes the type takes. For 2, both boxes appear with "e"
        // between them; for 0, both are hidden.
        int n = RegraCondicional.Valores(t);
        txtValor1.Visible = n >= 1;
        lbE.Visible = txtValor2.Visible = n == 2;
        // For formulas the first box is widened to 470, the width of the hint and preview.
        txtValor1.Width = t == TipoRegra.Formula ? 470 : 150;
        lbDica.Text = t switch
        {
            TipoRegra.Maiores or TipoRegra.Menores => "Quantos (ex.: 10).",
            TipoRegra.Contem or TipoRegra.NaoContem or TipoRegra.ComecaCom or TipoRegra.TerminaCom
                => "O texto (maiúsculas e acentos não importam).",
            TipoRegra.Escala => "Cada célula ganha uma cor pelo valor dela: do menor ao maior da área.",
            TipoRegra.Barra => "Uma barra dentro da célula, do tamanho do valor (o maior enche a célula).",
            TipoRegra.Duplicados or TipoRegra.Unicos => "Compara com as outras células da área (texto ou número).",
            TipoRegra.AcimaMedia or TipoRegra.AbaixoMedia => "A média dos números da área.",
            TipoRegra.Vazia or TipoRegra.NaoVazia => "",
            TipoRegra.Formula => "Escreva a fórmula para a 1ª célula da área (a de cima, à esquerda); nas outras ela anda sozinha. O $ trava a coluna ou a linha.\nExemplos:\n"
                + "  =$C5=\"x\"   → pinta a linha toda quando a coluna C tem x (área A5:Z200)\n"
                + "  =CONT.VALORES($D6:$Z6)=0   → quando D até Z da linha estão vazias (área A6:A200)\n"
                + "  =$H2>$G2   → quando H passa de G na mesma linha",
            _ => "Um número, um texto, uma data (30/10/2026) ou uma fórmula (ex.: =$H$1 ou =MÉDIA(B:B)).",
        };
        // The hint is hidden when its text is empty, as it is for Vazia and NaoVazia.
        lbDica.Visible = lbDica.Text.Length > 0;

        bool destaque = Destaque(t);
        bool personalizado = destaque && cbVisual.SelectedIndex == cbVisual.Items.Count - 1;
        linhaCores.Visible = destaque;
        ckNegrito.Visible = personalizado;
        // o personalizado começa com as cores da predefinida que estava
        if (destaque && !personalizado && cbVisual.SelectedIndex >= 0
            && cbVisual.SelectedIndex < EstilosCondicionais.Destaques.Length)
        {
            var d = EstilosCondicionais.Destaques[cbVisual.SelectedIndex];
            fundo = d.Fundo; cor = d.Cor;
            // Setting montando around the checkbox change keeps its CheckedChanged handler from
            // re-entering Atualizar while Atualizar is still running.
            montando = true; ckNegrito.Checked = d.Negrito; montando = false;
        }

        // The old bitmap is disposed only after the new one is assigned, so the PictureBox never
        // holds a disposed image.
        var antiga = amostra.Image;
        amostra.Image = EstilosCondicionais.Amostra(Montar(), amostra.Width, amostra.Height);
        antiga?.Dispose();
    }

    private static bool Destaque(TipoRegra t) => t is not (TipoRegra.Escala or TipoRegra.Barra);

    private void Confirmar()
    {
        // Checks run in a fixed order: area, empty values, formula problems, the "=" prefix, then
        // the count. The first failure shows a message, focuses the field and returns without
        // closing.
        if (!RegraCondicional.LerIntervalo(txtArea.Text, out var area))
        {
            MessageBox.Show(this, "Não entendi as células. Escreva como B2:F40 (um pedaço), B2 (uma célula) ou C:C (a coluna toda).",
                Text);
            txtArea.Focus(); return;
        }
        var t = Tipo;
        int n = RegraCondicional.Valores(t);
        // Focus moves to the first empty box: the first box if it is empty, otherwise the second.
        if ((n >= 1 && txtValor1.Text.Trim().Length == 0) || (n == 2 && txtValor2.Text.Trim().Length == 0))
        {
            MessageBox.Show(this, "Preencha o valor da regra.", Text);
            (txtValor1.Text.Trim().Length == 0 ? txtValor1 : txtValor2).Focus(); return;
        }
        if (t == TipoRegra.Formula)
        {
            // ProblemaNaFormulaTexto receives the text as typed, before the "=" prefix is added
            // below.
            var erro = RegraCondicional.ProblemaNaFormulaTexto(txtValor1.Text);
            if (erro != null)
            {
                MessageBox.Show(this, erro, Text);
                txtValor1.Focus(); return;
            }
        }
        if (t == TipoRegra.Formula && !txtValor1.Text.Trim().StartsWith('='))
            txtValor1.Text = "=" + txtValor1.Text.Trim(); //facilita: "$H$1>H1" vira "=$H$1>H1"
        // For Maiores and Menores the value must be a whole number from 1 to 100000. For example,
        // "0", "abc" and "100001" are all rejected.
        if ((t is TipoRegra.Maiores or TipoRegra.Menores)
            && (!int.TryParse(txtValor1.Text.Trim(), out int qtd) || qtd < 1 || qtd > 100000))
        {
            MessageBox.Show(this, "Escreva quantos (um número a partir de 1).", Text);
            txtValor1.Focus(); return;
        }
        // Montar reads the fields again, so the saved rule includes the "=" prefix that was just
        // added.
        Regra = Montar();
        DialogResult = DialogResult.OK; Close();
    }

    protected override void Dispose(bool disposing)
    {
        // Only the current preview needs disposing here, because Atualizar disposes each image it
        // replaces.
        if (disposing) amostra.Image?.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Caixa and Combo are static because the field initializers above call them before the
    /// constructor runs.
    /// </summary>
    private static TextBox Caixa(int w) => new()
    { Width = w, BackColor = Tela.FundoCampo, ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle };

    private static ComboBox Combo(int w) => new()
    { DropDownStyle = ComboBoxStyle.DropDownList, Width = w, BackColor = Tela.FundoCampo,
      ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
}
