/*
 * Gives the Imprimir form two static defaults, a paper type and a print configuration, both
 * starting at TipoPapel.PapelTermico80.
 */
using BrinoNor.Impressao;
using iTextSharp.text;
using iTextSharp.text.pdf;
using PdfiumViewer;
using System.IO;
using System.Windows.Forms;
using static BrinoNor.MySql;
using static BrinoNor.Impressao.EstiloDoc;
using static BrinoNor.Impressao.ConfigImpr;
using static BrinoNor.Global;
using static System.IO.File;
using static System.Net.Mime.MediaTypeNames;


namespace BrinoNor.Impressao
{
    public partial class Imprimir : Form
    {

        /// <summary>
        /// Static, so all Imprimir instances share this value.
        /// </summary>
        static TipoPapel TipoPapelDefinido = TipoPapel.PapelTermico80;

        /// <summary>
        /// Built from the literal PapelTermico80, not from TipoPapelDefinido, so changing that
        /// field leaves this configuration unchanged.
        /// </summary>
        static ConfigImpr configImpr = new ConfigImpr(TipoPapel.PapelTermico80, false);
    


    }


}
