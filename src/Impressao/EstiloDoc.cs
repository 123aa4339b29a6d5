using System.Drawing;

namespace BrinoNor.Impressao
{
    /// <summary>Paleta e formatação visual dos documentos impressos (V1). Troque as cores aqui para reskinar os dois documentos.</summary>
    internal static class EstiloDoc
    {
        /// <summary>
        /// Colours used by every document; changing one here changes both documents at once.
        /// </summary>
        public static readonly Color Texto = Color.FromArgb(28, 28, 32);
        public static readonly Color Suave = Color.FromArgb(108, 112, 120);
        public static readonly Color Acento = Color.FromArgb(30, 74, 140);
        public static readonly Color AcentoClaro = Color.FromArgb(232, 239, 250);
        public static readonly Color Zebra = Color.FromArgb(245, 246, 249);
        public static readonly Color Borda = Color.FromArgb(208, 213, 221);
        public static readonly Color Verde = Color.FromArgb(22, 128, 61);
        public static readonly Color Branco = Color.White;

        /// <summary>Rodapé em todos os documentos impressos. Constante única para que todos os documentos
        /// usem o mesmo texto.</summary>
        public const string AssinaturaSoftware = "BrinoNor  •  (00) 90000-0000";

        /// <summary>Formatação centralizada: os valores monetários saem só daqui.</summary>
        public static readonly System.Globalization.CultureInfo Br = System.Globalization.CultureInfo.GetCultureInfo("pt-BR");
        /// <summary>
        /// Formats with thousands dot and decimal comma in pt-BR, so 1234.5 prints as "R$
        /// 1.234,50".
        /// </summary>
        public static string Moeda(decimal v) => "R$ " + v.ToString("N2", Br);
        public static string Numero(decimal v) => v.ToString("N2", Br);       // sem "R$": tabela/contas a pagar
        /// <summary>
        /// Keeps up to three decimals and drops trailing zeros: 2.500 prints as "2,5" and 3 prints
        /// as "3".
        /// </summary>
        public static string Qtd(decimal v) => v.ToString("0.###", Br);       // até 3 decimais, sem zeros à direita
    }
}
