/// <summary>
/// Every flag starts false, VersaoRecente at 0 and every string empty, so an instance nobody filled
/// reports all flags off.
/// </summary>
public class InfoLogin
{
    public bool AcessoBrinoNor { get; set; } = false;
    public bool Bloqueado { get; set; } = false;
    public bool Status { get; set; } = false;
    public bool StatusVersao { get; set; } = false;
    public int VersaoRecente { get; set; } = 0;
    public string CodEmpresa { get; set; } = "";
    public string Vencimento { get; set; } = "";
    public string MySql { get; set; } = "";
    public string DhAtual { get; set; } = "";
    public string TokenWhatsApp { get; set; } = "";
}
