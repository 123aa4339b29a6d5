namespace BrinoNor.PlanilhaOnline;

/// <summary>Os visuais prontos da formatação condicional (os do Excel) e a amostra de uma regra.</summary>
internal static class EstilosCondicionais
{
    /// <summary>Destaques: fundo, cor do texto e negrito. O primeiro é o das regras novas.</summary>
    public static readonly (string Nome, int Fundo, int Cor, bool Negrito)[] Destaques =
    [
        ("Vermelho claro com texto vermelho escuro", unchecked((int)0xFFFFC7CE), unchecked((int)0xFF9C0006), false),
        ("Amarelo com texto amarelo escuro", unchecked((int)0xFFFFEB9C), unchecked((int)0xFF9C5700), false),
        ("Verde com texto verde escuro", unchecked((int)0xFFC6EFCE), unchecked((int)0xFF006100), false),
        ("Preenchimento vermelho claro", unchecked((int)0xFFFFC7CE), 0, false),
        ("Texto vermelho", 0, unchecked((int)0xFF9C0006), false),
        ("Negrito", 0, 0, true),
    ];

    /// <summary>Escalas de cor: a do menor valor, a do meio (0 = sem meio) e a do maior.</summary>
    public static readonly (string Nome, int Min, int Meio, int Max)[] Escalas =
    [
        ("Verde - amarelo - vermelho", unchecked((int)0xFF63BE7B), unchecked((int)0xFFFFEB84), unchecked((int)0xFFF8696B)),
        ("Vermelho - amarelo - verde", unchecked((int)0xFFF8696B), unchecked((int)0xFFFFEB84), unchecked((int)0xFF63BE7B)),
        ("Branco - verde", unchecked((int)0xFFFFFFFF), 0, unchecked((int)0xFF63BE7B)),
        ("Branco - vermelho", unchecked((int)0xFFFFFFFF), 0, unchecked((int)0xFFF8696B)),
        ("Branco - azul", unchecked((int)0xFFFFFFFF), 0, unchecked((int)0xFF5A8AC6)),
    ];

    /// <summary>Barras de dados: a cor da barra.</summary>
    public static readonly (string Nome, int Cor)[] Barras =
    [
        ("Azul", unchecked((int)0xFF638EC6)), ("Verde", unchecked((int)0xFF63C384)), ("Vermelho", unchecked((int)0xFFFF555A)),
        ("Laranja", unchecked((int)0xFFFFB628)), ("Azul claro", unchecked((int)0xFF008AEF)), ("Roxo", unchecked((int)0xFFD6007B)),
    ];

    /// <summary>Como a regra pinta: degradê da escala, barras de tamanhos diferentes ou o texto com o destaque.</summary>
    public static Bitmap Amostra(RegraCondicional r, int largura, int altura)
    {
        var bm = new Bitmap(Math.Max(1, largura), Math.Max(1, altura));
        using var g = Graphics.FromImage(bm);
        g.Clear(Color.White);
        var ret = new Rectangle(0, 0, bm.Width, bm.Height);
        if (r.Tipo == TipoRegra.Escala)
        {
            using var br = new System.Drawing.Drawing2D.LinearGradientBrush(ret, Color.FromArgb(r.CorMin), Color.FromArgb(r.CorMax), 0f);
            if (r.CorMeio != 0)
                br.InterpolationColors = new System.Drawing.Drawing2D.ColorBlend
                { Colors = [Color.FromArgb(r.CorMin), Color.FromArgb(r.CorMeio), Color.FromArgb(r.CorMax)], Positions = [0f, 0.5f, 1f] };
            g.FillRectangle(br, ret);
        }
        else if (r.Tipo == TipoRegra.Barra)
        {
            // Três barras de tamanhos diferentes, uma do lado da outra.
            float w = bm.Width / 3f;
            for (int i = 0; i < 3; i++)
                GradeFolha.DesenharBarraDeDados(g, new RectangleF(i * w, 0, w, bm.Height), (i + 1) / 3f, Color.FromArgb(r.CorMin), 1f);
        }
        else
        {
            if (r.Fundo != 0) using (var br = new SolidBrush(Color.FromArgb(r.Fundo))) g.FillRectangle(br, ret);
            using var fonte = new Font("Segoe UI", Math.Max(6f, bm.Height * 0.4f), r.Negrito ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
            TextRenderer.DrawText(g, "AaBbCc 123", fonte, ret, r.Cor != 0 ? Color.FromArgb(r.Cor) : Color.Black,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
        }
        g.DrawRectangle(Pens.Silver, 0, 0, bm.Width - 1, bm.Height - 1);
        return bm;
    }
}
