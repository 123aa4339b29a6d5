/*
 * Paste-special dialog that offers one radio button per entry of Modos plus a transpose checkbox,
 * both preset from the constructor arguments. The caller shows it modally and, after OK, reads
 * Modo and Transpor. Those two properties are worked out from the controls' state at the moment
 * they are read, not stored.
 */
namespace BrinoNor.PlanilhaOnline;

/// <summary>Colar especial (Ctrl+Alt+V): o que colar e se vira de lado.</summary>
internal sealed class TelaColarEspecial : Form
{
    /// <summary>
    /// Display order of the options. The opcoes array is built from this array in the same order,
    /// so index i of one matches index i of the other, and Modo relies on that.
    /// </summary>
    private static readonly (ModoColar Modo, string Nome)[] Modos =
    [
        (ModoColar.Tudo, "Tudo (conteúdo, visual e formatação condicional)"),
        (ModoColar.Valores, "Só os valores (a fórmula vira o resultado)"),
        (ModoColar.Formulas, "Só as fórmulas (sem o visual)"),
        (ModoColar.Formatos, "Só a formatação (cores, bordas e formatação condicional)"),
        (ModoColar.SoCondicional, "Só a formatação condicional"),
    ];

    private readonly RadioButton[] opcoes;
    private readonly CheckBox ckTranspor = new() { Text = "Transpor (linhas viram colunas)", AutoSize = true, Margin = new Padding(0, 12, 0, 0) };

    /// <summary>
    /// FindIndex gives -1 when no radio button is checked. Math.Max turns that into 0, so the
    /// result falls back to the first entry, Tudo.
    /// </summary>
    public ModoColar Modo => Modos[Math.Max(0, Array.FindIndex(opcoes, o => o.Checked))].Modo;
    public bool Transpor => ckTranspor.Checked;

    public TelaColarEspecial(ModoColar modo, bool transpor)
    {
        Text = "Colar especial"; StartPosition = FormStartPosition.CenterParent;
        FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = MinimizeBox = false; ShowIcon = false;
        AutoSize = true; AutoSizeMode = AutoSizeMode.GrowAndShrink;
        BackColor = Tela.FundoPainel; ForeColor = Color.White; Font = new Font("Segoe UI", 10f);
        // Only the option whose mode equals modo starts checked. The radio buttons share one
        // parent panel, so checking one unchecks the others.
        opcoes = Modos.Select(m => new RadioButton { Text = m.Nome, AutoSize = true, Checked = m.Modo == modo, Margin = new Padding(0, 3, 0, 3) }).ToArray();
        ckTranspor.Checked = transpor;
        var ok = new Button { Text = "Colar", Size = new Size(110, 38), DialogResult = DialogResult.OK };
        var cancelar = new Button { Text = "Cancelar", Size = new Size(110, 38), DialogResult = DialogResult.Cancel };
        Tela.EstilizarBotao(ok, Tela.Azul); Tela.EstilizarBotao(cancelar);
        var bts = new FlowLayoutPanel { AutoSize = true, Margin = new Padding(0, 14, 0, 0) };
        bts.Controls.AddRange([ok, cancelar]);
        var painel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(18, 12, 18, 14) };
        painel.Controls.AddRange([.. opcoes, ckTranspor, bts]);
        Controls.Add(painel);
        AcceptButton = ok; CancelButton = cancelar;
    }
}
