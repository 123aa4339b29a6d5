/*
 * Immutable record pairing a name with a line count, compared by value.
 */
namespace BrinoNor.WhatsApp
{
    public sealed record AbaInfo(string Nome, int Linhas);
}
