using BrinoNor.Impressao;
using Controller;
using Database;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Model;
using Model.objetos;
using PdfiumViewer;
using System.IO;
using System.Windows.Forms;
using static Database.InfoDBController;
using static Database.InfoFormatacao;
using static Database.InfoImpr;
using static Funcoes.Funcoes;
using static System.IO.File;
using static System.Net.Mime.MediaTypeNames;


namespace BrinoNor.Impressao
{
    public partial class Imprimir : Form
    {

        /// <summary>
        /// Static, so every Imprimir window shares one paper type; changing it affects all open and
        /// later instances.
        /// </summary>
        static TipoPapel TipoPapelDefinido = TipoPapel.PapelTermico80;

        /// <summary>
        /// Built with the same paper type as TipoPapelDefinido; keep both in step when changing
        /// either.
        /// </summary>
        static ConfigImpr configImpr = new ConfigImpr(TipoPapel.PapelTermico80, false);
    


    }


}
