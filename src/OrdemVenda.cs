/// <summary>
/// Pairs a CodVenda with an OrdemOriginal integer; both default zero.
/// </summary>
public class OrdemVenda
{
    public int CodVenda { get; set; }
    public int OrdemOriginal { get; set; }
}
