namespace BrinoNor.PlanilhaOnline;

/// <summary>O preço que um fornecedor cotou para um produto, com a unidade e quando foi recebido.</summary>
internal sealed record PrecoCotado(int IdForn, string Fornecedor, int IdProd, string Produto,
                                   double Preco, string Unidade, DateTime RecebidoEm);

/// <summary>O custo de um produto, com o rótulo que o descreve.</summary>
internal sealed record CustoProduto(double Valor, string Rotulo);
