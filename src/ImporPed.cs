/// <summary>
/// CodVenda, IdCliente and Total are public fields; QueryItens defaults empty.
/// </summary>
public class ImporPed
{
    public int CodVenda;
    public int IdCliente;
    public decimal Total;
    public string QueryItens { get; set; } = "";
}
