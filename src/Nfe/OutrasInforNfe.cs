/*
 * Plain settable options for an NF-e; Placa and Obs start as empty strings.
 */
using System.Windows.Forms;

namespace BrinoNor.Nfe
{
    public class OutrasInforNfe
    {
        public bool SimplesRemessa { get; set; }
        public int IdEmissor { get; set; }
        public int IdFrete { get; set; }
        public string Placa { get; set; } = "";
        public string Obs { get; set; } = "";
    }
}
