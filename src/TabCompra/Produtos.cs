/*
 * Product entry holding a settable numeric id and a description.
 */
namespace BrinoNor.TabCompra
{
	public class Produtos
	{
		public int Id { get; set; }
		public string Descriçao { get; set; } = "";

		public Produtos() { }
	}
}
