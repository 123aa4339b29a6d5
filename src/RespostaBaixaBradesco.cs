/// <summary>
/// RespostaBaixaBradesco carries status, transacao and mensagem plus a nested Dados, which stays
/// null until assigned.
/// </summary>
public class Dados
{
    public string dataHoraSolicitacao { get; set; }
    public int status { get; set; }
    public int statusAnterior { get; set; }
}

public class RespostaBaixaBradesco
{
    public int status { get; set; }
    public string transacao { get; set; }
    public string mensagem { get; set; }
    public Dados dados { get; set; }
}
