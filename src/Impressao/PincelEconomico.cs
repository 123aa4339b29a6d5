/*
 * Wraps another brush and rewrites colours for a cupom printer before passing each call on. Text
 * becomes black, except the soft style colour, which becomes gray. Light lines become a pale rule,
 * dark fills become outlines or single lines, and stroke widths are capped. Measuring, logos and
 * images pass straight through, so layout sizes match the wrapped brush.
 */
using System.Drawing;
using static BrinoNor.Impressao.EstiloDoc;

namespace BrinoNor.Impressao;

/// <summary>
/// Envelope de <see cref="IPincelDoc"/> que reduz as cores do documento
/// a preto, cinza para o texto suave e fios claros, próprios para a
/// impressora de cupom.
/// </summary>
internal sealed class PincelEconomico : IPincelDoc
{
    private static readonly Color Preto = Color.Black, Cinza = Color.FromArgb(80, 80, 80), Fio = Color.FromArgb(185, 185, 185);
    private readonly IPincelDoc Destino;
    private readonly bool SoPreto;/// <summary>True quando o destino imprime só em preto: aí texto e linhas caem todos para preto.</summary>
    public PincelEconomico(IPincelDoc real, bool soPreto = false) { Destino = real; SoPreto = soPreto; }
    /// <summary>
    /// Weighted brightness from 0 to 255, e.g. (200,200,200) gives 200.
    /// </summary>
    private static double Luz(Color c) => 0.299 * c.R + 0.587 * c.G + 0.114 * c.B;

    private Color CorTexto(Color c)
    {
        // Only a colour whose ARGB equals EstiloDoc.Suave turns gray; with SoPreto every colour is
        // black.
        if(SoPreto || c.ToArgb() != EstiloDoc.Suave.ToArgb())
            return Preto;
        return Cinza;
    }

    private Color CorLinha(Color c)
    {
        // Lines brighter than 170 use the pale Fio colour, e.g. a brightness of 200 gives Fio;
        // darker lines, and every line under SoPreto, are black.
        if(SoPreto || !(Luz(c) > 170.0))
            return Preto;
        return Fio;
    }

    public double Medir(string texto, FonteDoc fonte)
    {
        return Destino.Medir(texto, fonte);
    }

    public double AlturaLinha(FonteDoc fonte)
    {
        return Destino.AlturaLinha(fonte);
    }

    public void Texto(string texto, FonteDoc fonte, Color cor, double x, double y, double largura, AlinhaDoc alinha)
    {
        Destino.Texto(texto, fonte, CorTexto(cor), x, y, largura, alinha);
    }

    public void Retangulo(double x, double y, double largura, double altura, Color? fundo, Color? borda = null, double espessura = 0.6)
    {
        if(fundo.HasValue)
        {
            Color value = fundo.GetValueOrDefault();
            // Dark fills (brightness 200 or less) are never filled. A shape 4 units or less in
            // either size becomes one black line along its longer side, at most 1.2 thick; larger
            // shapes become a black outline.
            if(!(Luz(value) > 200.0))
            {
                if(largura <= 4.0 || altura <= 4.0)
                {
                    if(largura <= altura)
                    {
                        Destino.Linha(x + largura / 2.0, y, x + largura / 2.0, y + altura, Preto, Math.Min(largura, 1.2));
                    }
                    else
                    {
                        Destino.Linha(x, y + altura / 2.0, x + largura, y + altura / 2.0, Preto, Math.Min(altura, 1.2));
                    }
                }
                else
                {
                    Destino.Retangulo(x, y, largura, altura, null, Preto, 0.8);
                }
            }
            else if(!SoPreto)
            {
                Destino.Linha(x, y, x + largura, y, Fio, 0.4);
                Destino.Linha(x, y + altura, x + largura, y + altura, Fio, 0.4);
            }
        }
        if(borda.HasValue)
        {
            Color value2 = borda.GetValueOrDefault();
            // Border thickness is capped at 1, with its colour mapped like a line.
            Destino.Retangulo(x, y, largura, altura, null, CorLinha(value2), Math.Min(espessura, 1.0));
        }
    }

    public void Linha(double x1, double y1, double x2, double y2, Color cor, double espessura)
    {
        Destino.Linha(x1, y1, x2, y2, CorLinha(cor), Math.Min(espessura, 1.0));
    }

    public LogoDoc? Logo(string caminho)
    {
        return Destino.Logo(caminho);
    }

    public void Imagem(LogoDoc logo, double x, double y, double largura, double altura)
    {
        Destino.Imagem(logo, x, y, largura, altura);
    }
}
