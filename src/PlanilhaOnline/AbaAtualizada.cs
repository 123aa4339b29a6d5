/*
 * Holds one updated sheet's id, its Folha and its Versao number.
 */
namespace BrinoNor.PlanilhaOnline;

internal sealed record AbaAtualizada(int Id, Folha Folha, long Versao);
