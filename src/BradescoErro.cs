/// <summary>
/// RespostaBradescoErro wraps one Apierro holding status, numeric code, message and an array of
/// Suberro entries, each giving an object, field, message and rejected value.
/// </summary>
public class RespostaBradescoErro
{
    public Apierro apierro { get; set; }
}

public class Apierro
{
    public string timestamp { get; set; }
    public string status { get; set; }
    public int codigoErro { get; set; }
    public string mensagem { get; set; }
    public object mensagemDetalhada { get; set; }
    public Suberro[] subErros { get; set; }
}

public class Suberro
{
    public string objeto { get; set; }
    public string mensagem { get; set; }
    public string campo { get; set; }
    public object valorRejeitado { get; set; }
}
