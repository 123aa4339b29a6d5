using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor
{
    /// <summary>
    /// Ícones dos botões do menu, em PNG embutido como base64 e redesenhados no tamanho pedido.
    /// </summary>
    internal static partial class IconesMenu
    {
        /// <summary>Tamanhos em que os glifos existem, em pixels, na mesma ordem dos PNG de cada nome.</summary>
        private static readonly int[] Tamanhos;

        private static readonly Dictionary<string, string[]> Pngs;

        /// <summary>Prende o ícone ao botão, alinhado na esquerda antes do texto.</summary>
        public static void NoBotao(Button bt, string nome, int base96 = 20)
        {
            float escala = bt.DeviceDpi / 96f;
            int px = (int)Math.Round(base96 * escala);
            Bitmap img = Icone(nome, px);
            if (img == null) return;

            bt.Image = img;
            bt.ImageAlign = ContentAlignment.MiddleLeft;
            bt.TextAlign = ContentAlignment.MiddleLeft;
            bt.TextImageRelation = TextImageRelation.ImageBeforeText;
            bt.AutoEllipsis = false;

            // A leading space keeps the text off the icon; trimming first stops repeated calls
            // from stacking spaces.
            bt.Text = " " + bt.Text.Trim();
            bt.Padding = new Padding((int)Math.Round(10 * escala), 0, (int)Math.Round(4 * escala), 0);

            CaberTexto(bt, px);
        }

        /// <summary>Ícone pequeno ao lado do título de seção.</summary>
        public static void NaSecao(Label lb, string nome, int base96 = 18)
        {
            Bitmap img = Icone(nome, (int)Math.Round(base96 * lb.DeviceDpi / 96d));
            if (img == null) return;
            lb.Image = img;
            lb.ImageAlign = ContentAlignment.MiddleLeft;
        }

        /// <summary>
        /// Reduz a fonte do botão, de 0,25 em 0,25 ponto até no mínimo 7,5, até o texto caber ao lado do ícone.
        /// </summary>
        private static void CaberTexto(Button bt, int icone)
        {
            // Width left for text after padding, icon and an 8-pixel gap; at 144 DPI with a
            // 20-pixel base, icon is 30 and padding 15+6.
            int limite = bt.Width - bt.Padding.Horizontal - icone - 8;
            float tamanho = bt.Font.Size;
            // Stops at 7.5 points even if the text still does not fit.
            while (tamanho > 7.5f)
            {
                // Measures in bold whatever the button's style, so a regular font is shrunk as if
                // it were bold.
                using (var fonte = new Font(bt.Font.FontFamily, tamanho, FontStyle.Bold))
                    if (TextRenderer.MeasureText(bt.Text, fonte).Width <= limite) break;
                tamanho -= 0.25f;
            }
            // The font is replaced only when the size changed, keeping the original style.
            if (Math.Abs(tamanho - bt.Font.Size) > 0.01f)
                bt.Font = new Font(bt.Font.FontFamily, tamanho, bt.Font.Style);
        }

        /// <summary>
        /// Usa o primeiro PNG disponível igual ou maior que px; se nenhum for, o maior que houver. Nome desconhecido
        /// devolve null.
        /// </summary>
        public static Bitmap Icone(string nome, int px)
        {
            string[] b64;
            if (!Pngs.TryGetValue(nome, out b64)) return null;

            // Floors the request at 8 pixels, so a zero or negative size never reaches new Bitmap.
            px = Math.Max(8, px);
            // Picks the first index in Tamanhos order whose PNG exists and whose size is at least
            // px, so Tamanhos must be sorted ascending for this to be the smallest fit.
            int k = Enumerable.Range(0, Tamanhos.Length).Where(i => b64[i] != null && Tamanhos[i] >= px).DefaultIfEmpty(-1).First();
            // No PNG is large enough, so the last existing one is used and upscaled; this throws
            // if every entry for the name is null.
            if (k < 0) k = Enumerable.Range(0, Tamanhos.Length).Last(i => b64[i] != null);
            using (var fluxo = new MemoryStream(Convert.FromBase64String(b64[k])))
            using (var nativa = new Bitmap(fluxo))
            {
                // Redesenha no px exato pedido, anti-aliasado.
                var imagem = new Bitmap(px, px, PixelFormat.Format32bppPArgb);
                using (var g = Graphics.FromImage(imagem))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    g.DrawImage(nativa, new Rectangle(0, 0, px, px), 0, 0, nativa.Width, nativa.Height, GraphicsUnit.Pixel);
                }
                return imagem;
            }
        }
    }
}
