/*
 * Subclass that passes the manager and the "Responsáveis" title to TelaConfiguracoes.
 */
namespace BrinoNor.WhatsApp;

internal sealed class TelaResponsaveis : TelaConfiguracoes
{
    public TelaResponsaveis(RodadaGestor gestor) : base(gestor, "Responsáveis") { }
}
