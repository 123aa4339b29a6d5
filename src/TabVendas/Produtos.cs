/*
 * Holds one product record: an integer Id plus a text description.
 */
namespace BrinoNor.TabVendas
{
    public class Produtos
    {
        public int Id { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null on construction.
        /// </summary>
        public string Descriçao { get; set; } = "";

    }
}
