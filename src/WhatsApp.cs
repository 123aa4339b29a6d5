/// <summary>
/// PedidoWhatsApp holds one supplier's contact data and a list of PedidoWhatsAppItem lines. Itens
/// starts as an empty list, IdRefExtForn as Guid.Empty and DataHoraEnvio as DateTime.MinValue.
/// </summary>
public class PedidoWhatsApp
{
    public int IdForn { get; set; } = 0;
    public string NomeForn { get; set; } = "";
    public Guid IdRefExtForn { get; set; } = Guid.Empty;
    public string Cel1 { get; set; } = "";
    public string Cel2 { get; set; } = "";
    public List<PedidoWhatsAppItem> Itens { get; set; } = new();
    public DateTime DataHoraEnvio { get; set; }
}

public class PedidoWhatsAppItem
{
    public decimal Quant { get; set; }
    public decimal Preço { get; set; }
    public string Produto { get; set; } = "";
}
