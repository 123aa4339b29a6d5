namespace BrinoNor.WhatsApp;

/// <summary>
/// Uma falha do Whapi vira uma exceção com a mensagem já em português.
/// </summary>
public sealed class WhapiException(string mensagem, int status = 0) : Exception(mensagem)
{
    public int Status { get; } = status;
}
