namespace BrinoNor.PlanilhaOnline;

/// <summary>Os ícones da planilha (nomes do lucide) no tamanho pedido. A arte não está no projeto:
/// cada ícone é uma imagem em branco (transparente) do tamanho certo.</summary>
internal static class IconesFolha
{
    /// <summary>Tamanho em pixels de um ícone de <paramref name="base96"/> px a 96 DPI.</summary>
    public static int Px(int dpi, int base96) => Math.Max(1, (int)Math.Round(base96 * dpi / 96f));

    public static Bitmap Icone(string nome, int px, Color? cor = null) => new(Math.Max(1, px), Math.Max(1, px));

    /// <summary>O ícone com a cor da vez (botões de cor da letra e do fundo).</summary>
    public static Bitmap ComCor(string nome, int px, Color cor) => Icone(nome, px, cor);

    /// <summary>O quadradinho de uma cor da paleta (null = sem cor).</summary>
    public static Bitmap Amostra(Color? cor, int px) => Icone("", px);

    /// <summary>O desenho de um tipo de borda.</summary>
    public static Bitmap Borda(TipoBorda tipo, int px) => Icone("", px);
}
