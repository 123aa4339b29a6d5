/*
 * Gives the sheet form a dark look for its tool strips and remembers the view settings between
 * sessions. CoresEscuras supplies the strip colours and RendererEscuro draws with them, also
 * recolouring arrows and item text. VistaSalva reads and writes the zoom, page-break and grid
 * flags as one semicolon-separated line in a per-user file. Ler and Gravar both swallow any error,
 * so a bad or missing file never interrupts the form.
 */
using System.Drawing.Drawing2D;
using System.Globalization;
using static BrinoNor.PlanilhaOnline.Valores;

namespace BrinoNor.PlanilhaOnline;

sealed partial class TelaFolha : Form, ITelaResponsiva, BrinoNor.Gastos.ITelaComPendencias
{
    // ==================== O VISUAL - ESCURO ======================================================================
    private sealed partial class CoresEscuras : ProfessionalColorTable
    {
        /// <summary>
        /// F is the strip background, S the hover colour, P the pressed and dark-separator colour,
        /// and A the blue used for checked buttons.
        /// </summary>
        static readonly Color F = Color.FromArgb( 30, 30, 32), S = Color.FromArgb( 58, 58, 64),
                              P = Color.FromArgb( 78, 78, 86), A = Color.FromArgb( 37, 70, 140);  // aba marcada: azul
        /// <summary>
        /// Only these entries are overridden; every other colour keeps the ProfessionalColorTable
        /// default.
        /// </summary>
        public override Color MenuItemPressedGradientMiddle => P;
        public override Color MenuItemPressedGradientEnd     => P;
        public override Color ButtonSelectedHighlight        => S;
        public override Color ButtonSelectedGradientBegin    => S;
        public override Color ButtonSelectedGradientMiddle   => S;
        public override Color ButtonSelectedGradientEnd      => S;
        public override Color ButtonSelectedBorder           => P;
        public override Color ButtonPressedGradientBegin     => P;
        public override Color ButtonPressedGradientMiddle    => P;
        public override Color ButtonPressedGradientEnd       => P;
        public override Color ButtonCheckedGradientBegin     => A;
        public override Color ButtonCheckedGradientMiddle    => A;
        public override Color ButtonCheckedGradientEnd       => A;
        public override Color ButtonCheckedHighlight         => A;
        public override Color CheckBackground                => A;
        public override Color SeparatorDark                  => P;
        public override Color SeparatorLight                 => F;
        public override Color StatusStripGradientBegin       => F;
        public override Color StatusStripGradientEnd         => F;
        public override Color OverflowButtonGradientBegin    => F;
        public override Color OverflowButtonGradientMiddle   => F;
        public override Color OverflowButtonGradientEnd      => F;
    }

    private sealed class RendererEscuro : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Turning RoundedEdges off gives the strips square corners.
        /// </summary>
        public RendererEscuro() : base(new CoresEscuras()) { RoundedEdges = false; }
        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        { e.ArrowColor = Color.Silver; base.OnRenderArrow(e); }
        /// <summary>
        /// Disabled items are drawn gray whatever their ForeColor, so they stay readable against
        /// the dark background yet look inactive.
        /// </summary>
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        { e.TextColor = e.Item.Enabled ? e.Item.ForeColor : Color.Gray; base.OnRenderItemText(e); }
    }

    // ==================== A VISTA LEMBRADA NO APARELHO ==========================================================
    // O zoom, se mostra as quebras de página e se mostra a grade: um arquivinho "zoom;quebras;grade"
    // na pasta local do usuário. Sem o arquivo (ou ilegível), vale zoom 100%, sem quebras, com grade.
    private static class VistaSalva
    {
        /// <summary>
        /// The path sits under LocalApplicationData, so the view is kept per user and per machine.
        /// </summary>
        static readonly string Arquivo = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrinoNor", "planilhas_vista.txt");

        public static (float zoom, bool quebras, bool grade) Ler()
        {
            try
            {
                // A missing or unreadable file throws here and falls to the catch defaults.
                var partes = File.ReadAllText(Arquivo).Trim().Split(';');
                // Invariant culture keeps "1.5" readable under any locale; "9" is clamped to 4 and
                // "abc" falls back to 1.
                float zoom = partes.Length != 0 && float.TryParse(partes[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var z)
                    ? Math.Clamp(z, 0.1f, 4f) : 1f;
                // "1.5;1;0" yields (1.5, true, false); "2;x" yields (2, false, true), since the
                // grid stays on unless its field is exactly "0".
                return (zoom, partes.Length > 1 && partes[1] == "1", partes.Length < 3 || partes[2] != "0");
            }
            catch
            {
                return (1f, false, true);
            }
        }

        /// <summary>
        /// Only zoom and the page-break flag are parameters; the grid field is taken from verGrade.
        /// </summary>
        public static void Gravar(float zoom, bool quebras)
        {
            try
            {
                // The folder is created first because it may not exist yet on a new machine.
                Directory.CreateDirectory(Path.GetDirectoryName(Arquivo)!);
                File.WriteAllText(Arquivo, $"{zoom.ToString(CultureInfo.InvariantCulture)};{(quebras ? 1 : 0)};{(verGrade ? 1 : 0)}");
            }
            catch
            {
            }
        }
    }
}
