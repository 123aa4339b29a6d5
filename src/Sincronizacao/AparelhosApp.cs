using System.Collections.Generic;
using System.Linq;

namespace BrinoNor.Sincronizacao
{
    /// <summary>
    /// A ligação entre a lista de aparelhos do servidor e os funcionários do caixa, sem tela nem
    /// servidor.
    /// </summary>
    internal static class AparelhosApp
    {
        /// <summary>Texto curto para um intervalo em segundos.</summary>
        public static string HaTempo(int segundos) =>
            segundos < 60 ? "agora há pouco"
            : segundos < 3600 ? $"há {segundos / 60} min"
            : segundos < 86400 ? $"há {segundos / 3600} h"
            : segundos / 86400 == 1 ? "há 1 dia" : $"há {segundos / 86400} dias";

        /// <summary>
        /// Os funcionários do caixa, na ordem recebida, cada um com o primeiro aparelho dele; em
        /// seguida os aparelhos de funcionários que não estão mais na lista e, no fim, os aparelhos
        /// sem funcionário.
        /// </summary>
        public static List<(int FuncCodigo, string FuncNome, ServidorApp.Aparelho? Aparelho)> Juntar(
            IEnumerable<(int Codigo, string Nome)> funcionarios, List<ServidorApp.Aparelho> aparelhos)
        {
            List<(int FuncCodigo, string FuncNome, ServidorApp.Aparelho? Aparelho)> lista = new();
            // Only devices with a positive FuncCodigo can be matched to an employee; the rest are
            // listed at the end.
            var doCaixa = aparelhos.Where(a => a.FuncCodigo > 0).ToList();
            foreach (var (codigo, nome) in funcionarios)
                lista.Add((codigo, nome, doCaixa.FirstOrDefault(a => a.FuncCodigo == codigo)));
            // Orphans are checked against the list being built, so a second device of the same
            // departed employee is skipped once the first is added.
            foreach (var orfao in doCaixa.Where(a => lista.All(l => l.FuncCodigo != a.FuncCodigo)))
                lista.Add((orfao.FuncCodigo, $"{(orfao.FuncNome.Length > 0 ? orfao.FuncNome : "Funcionário " + orfao.FuncCodigo)} (não está mais no BrinoNor)", orfao));
            foreach (var sem in aparelhos.Where(a => a.FuncCodigo <= 0))
                lista.Add((0, "(sem funcionário)", sem));
            return lista;
        }
    }
}
