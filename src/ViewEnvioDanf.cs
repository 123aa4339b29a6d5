/// <summary>
/// GuidAtual starts as Guid.Empty; IdUsuario and ChaveNf start empty.
/// </summary>
public class ViewEnvioDanf
{
    public Guid GuidAtual { get; set; }
    public string IdUsuario { get; set; } = "";
    public string ChaveNf { get; set; } = "";
}
