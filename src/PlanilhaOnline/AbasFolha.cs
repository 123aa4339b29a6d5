/*
 * Draws the strip of sheet tabs: a "+" button at the left, tabs laid out from index primeira until
 * the width runs out, and scroll arrows at the right when tabs sit off either side. Each paint
 * rebuilds posicoes and the button rectangles, and every mouse handler hit-tests against them, so
 * clicks always follow the last painted layout. Clicks, right clicks and double clicks only raise
 * events with the tab id; the active tab and the list change only when Definir is called again.
 */
namespace BrinoNor.PlanilhaOnline;

/// <summary>
/// A faixa de abas, desenhada.
///
/// Em pastas com dezenas de abas as setas rolam e o botão <c>+</c> cria uma aba nova. Clique:
/// escolhe; direito: menu; duplo clique: renomear.
/// </summary>
sealed internal class AbasFolha : Control
{
    static readonly Color Fundo = Color.FromArgb(24, 24, 26), FundoAba = Color.FromArgb(38, 38, 42),
                          FundoAtual = Color.FromArgb(60, 60, 66);

    /// <summary>
    /// atual is the id of the highlighted tab; primeira is the index in abas of the first tab
    /// drawn, which acts as the scroll offset.
    /// </summary>
    int atual, primeira;
    List<ResumoAba> abas = new();
    Dictionary<int, List<Color>> pessoas = new();
    /// <summary>
    /// Filled during OnPaint with each drawn tab's rectangle and id; it stays empty until the first
    /// paint, so no tab can be hit before then.
    /// </summary>
    readonly List<(Rectangle r, int id)> posicoes = new();
    Rectangle rMais, rEsq, rDir;
    /// <summary>
    /// -1 means nothing is hovered, -2 means the "+" button, and any other value is the hovered
    /// tab's id.
    /// </summary>
    int sobre = -1;

    public event Action<int> Escolheu;
    public event Action Nova;
    public event Action<int> PediuRenomear;
    public event Action<int, Point> PediuMenu;

    public AbasFolha()
    {
        SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint |
                 ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
        Height  = 30;
        Font    = new Font("Segoe UI", 9.5f);
        BackColor = Fundo;
    }

    /// <summary>
    /// At 144 DPI the scale is 1.5, so Px(26) rounds to 39 pixels.
    /// </summary>
    float Escala => this.DeviceDpi / 96f;
    int Px(int v) => (int)Math.Round(v * Escala);

    public void Definir(List<ResumoAba> lista, int idAtual)
    {
        abas  = lista;
        atual = idAtual;
        var i = abas.FindIndex(x => x.Id == idAtual);
        // Scrolls back only when the active tab lies before the first visible one; an active tab
        // past the right edge is not brought into view.
        if (i >= 0 && i < primeira) primeira = i;
        // Keeps the offset valid after the list shrinks; an empty list gives 0.
        primeira = Math.Clamp(primeira, 0, Math.Max(0, abas.Count - 1));
        Invalidate();
    }

    public void DefinirPessoas(Dictionary<int, List<Color>> porAba)
    {
        pessoas = porAba;
        Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        g.Clear(Fundo);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        posicoes.Clear();
        var h   = ClientSize.Height;
        var fmt = TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix |
                  TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis;

        // O "+" fica fora da área de rolagem: sempre sobra espaço para criar.
        rMais = new(Px(6), Px(3), Px(26), h - Px(6));
        using (var b = new SolidBrush(sobre == -2 ? FundoAtual : FundoAba)) g.FillRectangle(b, rMais);
        using (var f = new Font("Segoe UI", 11, FontStyle.Bold))
            TextRenderer.DrawText(g, "+", f, rMais, Color.White, fmt);

        var x       = Px(44);                   // espaço das setas, à direita
        var inicio  = rMais.Right + Px(6);      // onde as abas começam
        var fimLivre= ClientSize.Width - x;     // até aqui as abas podem aparecer
        var cortada = false;

        for (var i = primeira; i < abas.Count; i++)
        {
            var a = abas[i];
            var ativa = a.Id == atual;
            using var f = new Font(Font, ativa ? FontStyle.Bold : FontStyle.Regular);
            // At 96 DPI a name measuring 100 px becomes a 126 px tab; a 250 px name is held to 220
            // px and cut with an ellipsis.
            var larg = Math.Clamp(TextRenderer.MeasureText(g, a.Nome, f).Width + Px(26), Px(64), Px(220));
            // The i > primeira test makes sure the first visible tab is drawn even when it is
            // wider than the free space.
            if (inicio + larg > fimLivre && i > primeira) { cortada = true; break; }

            // The active tab starts at the top and fills the full height; the others start 3 px
            // lower, so the active one stands out.
            var r = new Rectangle(inicio, ativa ? 0 : Px(3), larg, h - (ativa ? 0 : Px(3)) - Px(2));
            using (var b = new SolidBrush(ativa ? FundoAtual : sobre == a.Id ? Color.FromArgb(48, 48, 54) : FundoAba))
                g.FillRectangle(b, r);
            if (ativa)
                // A aba ativa ganha uma linha verde embaixo.
                using (var b = new SolidBrush(Color.FromArgb(34, 197, 94)))
                    g.FillRectangle(b, r.X, r.Bottom - Px(3), r.Width, Px(3));

            TextRenderer.DrawText(g, a.Nome, f, new Rectangle(r.X + Px(4), r.Y, r.Width - Px(8), r.Height - Px(2)),
                ativa ? Color.White : Color.Silver, fmt);

            // Até três bolinhas, uma cor por pessoa na aba.
            if (pessoas.TryGetValue(a.Id, out var quem))
                for (var k = 0; k < Math.Min(3, quem.Count); k++)
                    using (var b = new SolidBrush(quem[k]))
                        g.FillEllipse(b, r.Right - Px(9) - (k * Px(7)), r.Y + Px(4), Px(6), Px(6));

            posicoes.Add((r, a.Id));
            inicio += larg + Px(2);
        }

        // Cleared on every paint so that a click where the arrows used to be does nothing once
        // they are hidden.
        rEsq = rDir = Rectangle.Empty;
        if (primeira > 0 || cortada)
        {
            rEsq = new(ClientSize.Width - x,        Px(3), Px(20), h - Px(6));
            rDir = new(ClientSize.Width - x + Px(22), Px(3), Px(20), h - Px(6));
            TextRenderer.DrawText(g, "◀", Font, rEsq, primeira > 0 ? Color.White : Color.DimGray, fmt);
            TextRenderer.DrawText(g, "▶", Font, rDir, cortada ? Color.White : Color.DimGray, fmt);
        }
    }

    int AbaEm(Point p)
    {
        foreach (var (r, id) in posicoes) if (r.Contains(p)) return id;
        return -1;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        var s = rMais.Contains(e.Location) ? -2 : AbaEm(e.Location);
        if (s != sobre) { sobre = s; Invalidate(); }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        if (sobre != -1) { sobre = -1; Invalidate(); }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (rMais.Contains(e.Location))
        {
            if (e.Button == MouseButtons.Left) Nova?.Invoke();
            return;
        }
        if (rEsq.Contains(e.Location)) { primeira = Math.Max(0, primeira - 1); Invalidate(); return; }
        // The right arrow can advance until the last tab is first, even when nothing is cut.
        if (rDir.Contains(e.Location)) { primeira = Math.Min(Math.Max(0, abas.Count - 1), primeira + 1); Invalidate(); return; }

        var id = AbaEm(e.Location);
        if (id < 0) return;
        if (e.Button == MouseButtons.Right) PediuMenu?.Invoke(id, e.Location);
        else if (e.Button == MouseButtons.Left && id != atual) Escolheu?.Invoke(id);
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
        base.OnMouseDoubleClick(e);
        var id = AbaEm(e.Location);
        if (id >= 0 && e.Button == MouseButtons.Left) PediuRenomear?.Invoke(id);
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
        base.OnMouseWheel(e);
        // A positive delta (wheel up) moves one tab left, and a negative delta moves one tab
        // right; each event moves a single tab whatever its size.
        primeira = Math.Clamp(primeira - Math.Sign(e.Delta), 0, Math.Max(0, abas.Count - 1));
        Invalidate();
    }

}
