using System.Text.Json.Nodes;

namespace BrinoNor.WhatsApp
{
    /// <summary>
    /// NaoLidas and Ultima are nullable; consumers must handle missing values.
    /// </summary>
    public sealed record ChatInfo(string Id, string Nome, bool Grupo, long Timestamp, int? NaoLidas, Mensagens? Ultima, string FotoUrl);
    public sealed record ContatoInfo(string Nome, string FotoUrl);
}
