/*
 * Two immutable records describe chats and contacts; ContatoInfo's init-only string extras default
 * to empty rather than null.
 */
using System.Text.Json.Nodes;

namespace BrinoNor.WhatsApp
{
    /// <summary>
    /// NaoLidas and Ultima are nullable, so a chat can lack an unread count or last message.
    /// </summary>
    public sealed record ChatInfo(string Id, string Nome, bool Grupo, long Timestamp, int? NaoLidas, Mensagens? Ultima, string FotoUrl);
    public sealed record ContatoInfo(string Nome, string FotoUrl)
    {
        /// <summary>Sem foto: a conversa que o ciclo das planilhas entrega à IA.</summary>
        public ContatoInfo() : this("", "") { }
        public string IdInterno { get; init; } = "";
        public string QueSouEu { get; init; } = "";
        public bool AhPoucoTempo { get; init; }
        public string ComecaHoje { get; init; } = "";
        public Mensagens? UltimaLida { get; init; }
    }
}
