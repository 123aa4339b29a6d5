/*
 * Static drawing helpers for the WinForms interface: a rounded-rectangle path builder, state codes
 * 1 to 3 mapped to colors with gray for any other, a color blend, a DPI scaler and a speaker icon
 * painter. Arredondado returns a new GraphicsPath the caller must dispose.
 */
using System.Drawing.Drawing2D;
using ClosedXML.Excel;
using Google.Apis.Auth.OAuth2;
using Google.GenAI;
using Google.GenAI.Types;
using NAudio.Wave;
using Velopack;

namespace BrinoNor.WhatsApp
{
    /// <summary>Desenhos da interface: cantos arredondados, cores de estado
    /// e o ícone de alto-falante.</summary>
    internal static class Desenho
    {
        public static readonly Color BordaSuave = Color.FromArgb(52, 52, 58);

        public static GraphicsPath Arredondado(RectangleF r, float raio)
        {
            var caminho = new GraphicsPath();
            // d is the corner diameter capped at the shorter side: raio 8 on a 10 by 40 rectangle
            // gives d = min(16, 10) = 10, so the short ends become half-circles.
            float d = Math.Min(raio * 2f, Math.Min(r.Width, r.Height));
            // A diameter of half a pixel or less, including a zero or negative radius, falls back
            // to a plain rectangle.
            if (d <= 0.5f)
            {
                caminho.AddRectangle(r);
                return caminho;
            }
            // Corners go clockwise from top-left and CloseFigure joins them with straight edges.
            caminho.AddArc(r.X, r.Y, d, d, 180f, 90f);
            caminho.AddArc(r.Right - d, r.Y, d, d, 270f, 90f);
            caminho.AddArc(r.Right - d, r.Bottom - d, d, d, 0f, 90f);
            caminho.AddArc(r.X, r.Bottom - d, d, d, 90f, 90f);
            caminho.CloseFigure();
            return caminho;
        }

        /// <summary>Cada estado de pedido tem sua cor (verde/amarelo/vermelho).</summary>
        public static Color CorEstado(int cor) => cor switch
        {
            1 => Tela.ValorVerde,
            2 => Tela.ValorAmarelo,
            3 => Tela.ValorVermelho,
            _ => Color.FromArgb(140, 140, 146)
        };

        /// <summary>
        /// Per-channel blend, truncated: R from 0 to 200 at t 0.25 gives 50; alpha is dropped, so
        /// the result is opaque.
        /// </summary>
        public static Color Misturar(Color a, Color b, float t) => Color.FromArgb(
            (int)(a.R + (b.R - a.R) * t), (int)(a.G + (b.G - a.G) * t), (int)(a.B + (b.B - a.B) * t));

        /// <summary>
        /// Scales a 96-DPI size, rounding: 10 px at 144 DPI gives 15.
        /// </summary>
        public static int Dp(this Control c, int px) => (int)Math.Round(px * c.DeviceDpi / 96d);

        public static void AltoFalante(Graphics g, RectangleF r, Color cor, bool cortado)
        {
            // Draws inside the largest centered square, and P maps unit coordinates in it to
            // pixels.
            float s = Math.Min(r.Width, r.Height);
            float x0 = r.X + (r.Width - s) / 2f;
            float y0 = r.Y + (r.Height - s) / 2f;
            PointF P(float x, float y) => new PointF(x0 + x * s, y0 + y * s);

            var modoAntes = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using var pincel = new SolidBrush(cor);
            g.FillPolygon(pincel, new[] { P(0.06f, 0.38f), P(0.26f, 0.38f), P(0.5f, 0.16f), P(0.5f, 0.84f), P(0.26f, 0.62f), P(0.06f, 0.62f) });
            // Stroke grows with the icon but never below 1.2 pixels.
            using var caneta = new Pen(cor, Math.Max(1.2f, s * 0.085f))
            {
                StartCap = LineCap.Round,
                EndCap = LineCap.Round
            };
            if (cortado)
            {
                g.DrawLine(caneta, P(0.16f, 0.9f), P(0.94f, 0.1f));
            }
            else
            {
                // Both waves are centered on the square, radii 0.2s and 0.36s, sweeping -50 to 50
                // degrees on the right.
                g.DrawArc(caneta, x0 + 0.3f * s, y0 + 0.3f * s, 0.4f * s, 0.4f * s, -50f, 100f);
                g.DrawArc(caneta, x0 + (0.5f - 0.36f) * s, y0 + (0.5f - 0.36f) * s, 0.72f * s, 0.72f * s, -50f, 100f);
            }
            // Restores the caller's smoothing mode so the Graphics is left as it was received.
            g.SmoothingMode = modoAntes;
        }
    }
}
