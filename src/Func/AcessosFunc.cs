/*
 * Converts between a stored comma-separated text of access keys, key sets, and JSON arrays, using
 * the fixed list as both whitelist and output order. Blank text means unconfigured, which grants
 * every key.
 */
using Newtonsoft.Json.Linq;

namespace BrinoNor.Func;

internal static class AcessosFunc
{
    internal static readonly Item[] Todos =
    [
        new("planilha_compras", "PLANILHA DE COMPRAS"),
        new("planilha_vendas", "PLANILHA DE VENDAS"),
        new("relatorio_compras", "RELATÓRIO DE COMPRAS"),
        new("relatorio_vendas", "RELATÓRIO DE VENDAS"),
        new("caixas", "CAIXAS"),
        new("boletos", "BOLETOS"),
        new("gastos", "GASTOS"),
        new("nfe", "NF-E"),
        new("planilhas", "PLANILHAS")
    ];

    internal sealed record Item(string Chave, string Titulo);

    public static bool Configurado(string texto)
    {
        return !string.IsNullOrWhiteSpace(texto);
    }

    public static HashSet<string> Liberados(string texto)
    {
        var itens = new HashSet<string>(StringComparer.Ordinal);
        if (!Configurado(texto))
        {
            foreach (var item in Todos)
                itens.Add(item.Chave);
            return itens;
        }

        // Splits on commas, trims, drops empties, and matches case-sensitively, so "nfe,
        // ,caixas,x" keeps nfe and caixas only.
        var valores = texto.Split(',').Select(v => v.Trim()).Where(v => v.Length > 0).ToArray();
        for (var i = 0; i < valores.Length; i++)
        {
            var valor = valores[i];
            if (Todos.Any(item => item.Chave == valor))
                itens.Add(valor);
        }

        return itens;
    }

    public static string ParaBanco(IEnumerable<string> chaves)
    {
        var marcadas = new HashSet<string>();
        foreach (var chave in chaves)
            marcadas.Add(chave);

        var texto = string.Join(',', Todos.Where(item => marcadas.Contains(item.Chave)).Select(item => item.Chave));
        // Storing "-" when no key matches keeps the text non-blank, so Liberados reads it as
        // configured with nothing granted rather than as everything.
        return texto.Length == 0 ? "-" : texto;
    }

    public static JArray ParaApp(string texto)
    {
        // Null signals "no restriction configured", distinct from an empty array meaning none
        // granted.
        if (!Configurado(texto))
            return null;

        var liberados = Liberados(texto);
        var retorno = new JArray();
        foreach (var item in Todos)
        {
            if (liberados.Contains(item.Chave))
                retorno.Add(item.Chave);
        }

        return retorno;
    }
}
