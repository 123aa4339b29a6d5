namespace BrinoNor.FenbeRo;

/// <summary>Um produto do cadastro com os sinônimos pelos quais o cliente o chama.</summary>
public sealed class GetProdutos
{
    public int Codigo { get; set; }
    public string Nome { get; set; } = "";
    public List<string> Sinonimos { get; set; } = new List<string>();
    /// <summary>Unidades por embalagem (produtos.QntEmbalagem).</summary>
    public int Multiplicador { get; set; } = 1;
}
