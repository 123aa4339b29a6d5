using System.Collections.Concurrent;

namespace BrinoNor.WhatsApp;

/// <summary>As conversas entregues à IA: a data da última mensagem de cada uma quando foi entregue (pelo aviso do webhook ou pelo ciclo das planilhas).</summary>
internal static class ExecucaoIA
{
    private static readonly ConcurrentDictionary<string, long> entregues = new();

    public static void Adicionar(string chat, long ultima) => entregues[chat] = ultima;

    /// <summary>A última mensagem da conversa já tinha chegado quando ela foi entregue.</summary>
    public static bool Pegou(Conversas c) => entregues.TryGetValue(c.Id, out var ts) && ts >= c.UltimaData;

    public static void Remover(string chat) => entregues.TryRemove(chat, out _);
}
