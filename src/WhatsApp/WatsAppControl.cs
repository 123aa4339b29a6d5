/*
 * Custom-drawn WinForms controls for the WhatsApp screens: a toggle switch, a titled card panel, a
 * metric tile and a status pill. Each paints itself in OnPaint with anti-aliased rounded shapes
 * from Desenho.Arredondado and colors from Tela and Desenho. Pixel sizes are given at 96 DPI and
 * multiplied by DeviceDpi / 96, so the same layout scales on high-DPI monitors. Setters that
 * change what is shown call Invalidate so the next paint picks up the new value.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BrinoNor.WhatsApp
{
    /// <summary>
    /// Check box shown as a pill-shaped switch with a sliding knob and its caption to the right;
    /// the check state, events and keyboard handling come from CheckBox, and only the drawing is
    /// replaced.
    /// </summary>
    internal sealed class Interruptor : CheckBox
    {
        public Color CorLigado { get; set; } = Tela.Verde;

        public Interruptor()
        {
            // UserPaint makes OnPaint draw the whole control in place of the native check box.
            // Selectable keeps it focusable so the focus ring below can appear.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            AutoSize = false;
            Cursor = Cursors.Hand;
            ForeColor = Color.White;
            BackColor = Tela.FundoPainel;
            Height = 28;
            Margin = new Padding(0, 1, 0, 1);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Scale factor for the 96-DPI sizes below; at 144 DPI it is 1.5, so the track becomes
            // 51 by 27 pixels.
            var ponto = this.DeviceDpi / 96f;
            var larguraK = 34f * ponto;
            var alturaK = 18f * ponto;
            // Centers the track vertically; with the default height of 28 at 96 DPI the track
            // spans y 5 to 23.
            var topoK = (Height - alturaK) / 2f;
            var kit = new RectangleF(1f, topoK, larguraK, alturaK);
            // Disabled wins over the check state, so a disabled checked switch is still drawn
            // grey.
            var fundo = !Enabled ? Color.FromArgb(55, 55, 58) : Checked ? CorLigado : Color.FromArgb(82, 82, 90);
            using (var caminho = Desenho.Arredondado(kit, alturaK / 2f))
                using (var pincel = new SolidBrush(fundo))
                    g.FillPath(pincel, caminho);
            // Knob diameter is the track height minus 6 units, which leaves a 3-unit margin above
            // and below; at 96 DPI that is 12 pixels.
            var circulo = alturaK - 6f * ponto;
            // Checked puts the knob 3 units in from the right end of the track, unchecked 3 units
            // in from the left.
            var esquerda = Checked ? kit.Right - circulo - 3f * ponto : kit.X + 3f * ponto;
            using (var pincel = new SolidBrush(Enabled ? Color.White : Color.FromArgb(150, 150, 150)))
                g.FillEllipse(pincel, esquerda, topoK + 3f * ponto, circulo, circulo);
            // The focus ring is the track grown by 2 units on every side, with its corner radius
            // grown by the same amount so the curve stays parallel.
            if (Focused && ShowFocusCues)
                using (var foco = new Pen(Color.FromArgb(120, Tela.ValorAzul), 1.5f))
                    using (var caminho = Desenho.Arredondado(RectangleF.Inflate(kit, 2f * ponto, 2f * ponto), alturaK / 2f + 2f * ponto))
                        g.DrawPath(foco, caminho);
            // Caption starts 10 units past the track; the width is held to at least 10 pixels so a
            // narrow control still gets a valid rectangle.
            var x = (int)(larguraK + 10f * ponto);
            TextRenderer.DrawText(g, Text, Font, new Rectangle(x, 0, Math.Max(10, Width - x), Height), Enabled ? ForeColor : Tela.TextoSuave, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
        }
    }

    /// <summary>
    /// Panel drawn as a rounded card with an optional uppercase title in the top band; child
    /// controls sit inside the padding set when the handle is created.
    /// </summary>
    internal class Cartao : Panel
    {
        private string titulo = "";
        public string Titulo { get => titulo; set { titulo = value; Invalidate(); } }

        public Cartao()
        {
            DoubleBuffered = true;
            BackColor = Tela.Fundo;
            ResizeRedraw = true;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Padding is computed once, when the handle is created, from whether a title exists at
            // that moment: a 40-unit top band with a title, 12 without. Setting Titulo later only
            // repaints.
            Padding = new Padding(Desenho.Dp(this, 16), titulo.Length > 0 ? Desenho.Dp(this, 40) : Desenho.Dp(this, 12), Desenho.Dp(this, 16), Desenho.Dp(this, 12));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics; g.SmoothingMode = SmoothingMode.AntiAlias; var p = this.DeviceDpi / 96f;
            // The card is inset half a pixel and shrunk by 2 so the 1-pixel border falls on whole
            // pixels and is not clipped at the right and bottom edges.
            using (var c = Desenho.Arredondado(new RectangleF(.5f, .5f, Width - 2, Height - 2), 10 * p))
            using (var f = new SolidBrush(Tela.FundoPainel))
            using (var b = new Pen(Desenho.BordaSuave)) { g.FillPath(f, c); g.DrawPath(b, c); }
            if (titulo.Length > 0)
            using (var f = new Font("Segoe UI", 8.25f, FontStyle.Bold))
                TextRenderer.DrawText(g, titulo.ToUpperInvariant(), f, new Rectangle((int)(16 * p), (int)(13 * p), Width - (int)(32 * p), (int)(20 * p)), Color.FromArgb(150, 150, 158), TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding);
        }
    }

    internal sealed class Indicador : Control
    {
        private string valor = "0"; private string legenda = ""; private Color cor = Tela.ValorBranco;
        /// <summary>
        /// An unchanged value returns early with no repaint, which avoids flicker when the same
        /// number is assigned repeatedly.
        /// </summary>
        public string Valor { get => valor; set { if (valor == value) return; valor = value; Invalidate(); } }
        public string Legenda { get => legenda; set { legenda = value; Invalidate(); } }
        public Color Cor { get => cor; set { cor = value; Invalidate(); } }
        /// <summary>
        /// Tile showing a large value over a small caption, with a colored bar on the left; Cor
        /// tints both the bar and the value text.
        /// </summary>
        public Indicador() { SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true); BackColor = Tela.Fundo; }
        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            var p = this.DeviceDpi / 96f;
            using (var c = Desenho.Arredondado(new RectangleF(.5f, .5f, Width - 2, Height - 2), 10 * p))
            using (var f = new SolidBrush(Tela.FundoPainel))
            using (var b = new Pen(Desenho.BordaSuave)) { g.FillPath(f, c); g.DrawPath(b, c); }
            // The accent bar is 4 units wide and leaves 14 units above and below, so its length
            // follows the tile height.
            using (var r = Desenho.Arredondado(new RectangleF(12 * p, 14 * p, 4 * p, Height - 28 * p), 2 * p))
            using (var mostra = new SolidBrush(Color.FromArgb(200, cor))) g.FillPath(mostra, r);
            using (var grande = new Font("Segoe UI", 19.0f, FontStyle.Bold))
            using (var pequeno = new Font("Segoe UI", 9.0f))
            {
                var x = (int)(26 * p);
                // The value fills the top 58% of the height and is bottom-aligned; the caption
                // starts at 62% and is top-aligned, which keeps a small gap between them at any
                // height.
                TextRenderer.DrawText(g, valor, grande, new Rectangle(x, (int)(6 * p), Width - x - (int)(8 * p), (int)(Height * .58f)), cor, TextFormatFlags.Left | TextFormatFlags.Bottom | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding);
                TextRenderer.DrawText(g, legenda, pequeno, new Rectangle(x, (int)(Height * .62f), Width - x - (int)(8 * p), (int)(Height * .34f)), Tela.TextoSuave, TextFormatFlags.Left | TextFormatFlags.Top | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding);
            }
        }
    }

    /// <summary>
    /// Rounded status badge: a colored dot and one line of text, with the color taken from an
    /// integer state through Desenho.CorEstado.
    /// </summary>
    internal sealed class Pilula : Control
    {
        private int estado; private string texto = "";
        public int LarguraMaxima { get; set; } = 460;
        public Pilula() { SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true); Cursor = Cursors.Hand; BackColor = Tela.Fundo; Font = new Font("Segoe UI", 9.0f); Margin = new Padding(0, 0, 10, 0); }
        public string Texto => texto;
        /// <summary>
        /// Sets text and state together and resizes immediately, so the badge's width follows its
        /// text without any layout pass.
        /// </summary>
        public void Definir(string t, int cor) { texto = t; estado = cor; Size = TamanhoIdeal(); Invalidate(); }
        /// <summary>
        /// Width is the text width plus 48 units, capped at LarguraMaxima and never below 120, and
        /// the height is 32. At 96 DPI, 200-pixel text gives 248, 500-pixel text is capped at 460,
        /// and 40-pixel text is raised to 120.
        /// </summary>
        private Size TamanhoIdeal() { var p = this.DeviceDpi / 96f; var largura = TextRenderer.MeasureText(texto, Font, new Size(int.MaxValue, 100), TextFormatFlags.NoPadding | TextFormatFlags.SingleLine).Width; var desejada = (int)Math.Min(LarguraMaxima * p, largura + 48 * p); return new Size(Math.Max((int)(120 * p), desejada), (int)(32 * p)); }
        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics; g.Clear(BackColor); g.SmoothingMode = SmoothingMode.AntiAlias;
            // State 0 mixes only 4% of its color into the panel background, and every other state
            // mixes 16%, so the neutral state stays faint.
            var p = this.DeviceDpi / 96f; var cor = Desenho.CorEstado(estado); var fundo = Desenho.Misturar(Tela.FundoPainel, cor, estado == 0 ? .04f : .16f);
            using (var c = Desenho.Arredondado(new RectangleF(.5f, .5f, Width - 2, Height - 2), Height / 2f))
            using (var f = new SolidBrush(fundo))
            using (var b = new Pen(Color.FromArgb(110, cor))) { g.FillPath(f, c); g.DrawPath(b, c); }
            var bola = 9 * p;
            using (var s = new SolidBrush(cor)) g.FillEllipse(s, 13 * p, (Height - bola) / 2f, bola, bola);
            var x = (int)(30 * p);
            TextRenderer.DrawText(g, texto, Font, new Rectangle(x, 0, Width - x - (int)(12 * p), Height), Color.White, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
        }
    }
}
