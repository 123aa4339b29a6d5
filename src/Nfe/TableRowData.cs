using PdfSharp.Drawing;

namespace BrinoNor.Nfe
{
    /// <summary>
    /// Represents a row in the product table with multi-line description support
    /// </summary>
    public class TableRowData
    {
        public bool IsHeader { get; set; }
        /// <summary>
        /// Both collections start empty rather than null, so a row can be read before it is filled.
        /// </summary>
        public List<string> DescricaoLinhas { get; set; } = new List<string>();
        public float Altura { get; set; }
        public string[] Celulas { get; set; } = Array.Empty<string>();
    }
}
