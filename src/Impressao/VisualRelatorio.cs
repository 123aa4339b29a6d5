using System;
using System.Collections.Generic;
using System.Drawing;

namespace BrinoNor.Impressao
{
    // Dados de um relatório em tabela: título, colunas, linhas e totais.
    internal sealed class RelatorioTabela
    {
        public string Titulo = "";
        public string Subtitulo = "";
        public List<ColunaRel> Colunas = new();
        public List<object[]> Linhas = new();

        // Cor de fundo de cada linha (nulo: cor padrão).
        public Func<object[], Color?> CorLinha;

        // Totais do relatório, cada um com o nome e o valor.
        public List<(string Nome, string Total)> Totais = new();

        // Página em paisagem em vez de retrato.
        public bool Paisagem;
    }

    // Coluna de um relatório: título, peso na largura, tipo e se o conteúdo sai centralizado.
    internal sealed record ColunaRel(string Titulo, double Peso, TipoColunaRel Tipo = TipoColunaRel.Texto, bool Centro = false);
}
