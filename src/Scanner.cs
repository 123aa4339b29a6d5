/// <summary>
/// Each new Scanner gets a fresh random Guid Id, and its five settings strings start empty, never
/// null.
/// </summary>
public class Scanner
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Modelo { get; set; } = "";
    public string ModoArmazenamento { get; set; } = "";
    public string ModoTransmissao { get; set; } = "";
    public string LimparCodArmazenados { get; set; } = "";
    public string GetCodArmazenados { get; set; } = "";
}
