/*
 * Immutable record of a flag, port, optional error, timestamp and three counters, with value
 * equality over all seven.
 */
using System;

namespace BrinoNor.WhatsApp
{
    internal sealed record WebhookEstado(
        bool Ouvindo, int Porta, string? Erro,
        DateTime UltimoAviso, int Avisos, int Testes, int Recusados);
}
