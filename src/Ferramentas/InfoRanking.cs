/*
 * Declares an immutable positional record with value equality over its six ranking fields.
 */
namespace BrinoNor.Ferramentas;
internal sealed record InfoRanking(int Id, string Nome, int Nivel, double Pontos, string Perfil, double Total) { }
