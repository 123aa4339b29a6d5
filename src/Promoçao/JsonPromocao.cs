/*
 * Data holders pairing a customer id with product id and price entries, with defaults of zero.
 */
using System.Collections.Generic;

namespace BrinoNor.Promoçao
{
    public class JsonPromocao
    {
        public int IdCliente { get; set; } = 0;
        /// <summary>
        /// Starts as an empty list.
        /// </summary>
        public List<ProdutosJson> Produtos { get; set; } = new List<ProdutosJson>();
    }

    public class ProdutosJson { 
        public int IdProd { get; set; } = 0;
        public decimal Preco { get; set; } = 0;
    
    }
}
