namespace BrinoNor.Ferramentas;

/// <summary>Classifica despesas (texto da Obs) em categorias configuráveis por palavras-chave.
/// A classificação é feita em tempo de consulta: muda o mapeamento e o relatório inteiro
/// recategoriza. "OUTROS" é fixo e recebe o que não casar com nenhuma categoria.</summary>
internal static class GastosCategorias
{
    public const string Outros = "OUTROS";

    public sealed class Categoria
    {
        public int Codigo;
        public string Nome = "";
        public List<string> Palavras = new();
    }

    /// <summary>Sementes usadas quando a tabela está vazia (primeiro uso). Palavras com erros
    /// de digitação de propósito (disl, disle, padagio, tranferencia...).</summary>
    private static readonly (string Nome, string Palavras)[] Padrao =
    {
        ("DIESEL", "disel,diesel,disl,disle"),
        ("GASOLINA", "gasolina"),
        ("PEDAGIO", "pedagio,padagio"),
        ("MOTORISTA", "motorista"),
        ("OFICINA", "oficina,concerto,reforma,auto eletrica,eletrica,torneiro,lavagem,ar accelo"),
        ("SEGURO", "seguro"),
        ("PNEU", "pneu,pnel"),
        ("BOLETO", "boleto"),
        ("TRANSFERENCIA", "transferencia,tranferencia,trasferencia,tranferenciabradesco,bradesco"),
        ("ROÇA", "roca,roça,pasto,adubo,muda,tempero,aipo"),
        ("LANCHE", "lanche,lancge"),
        ("ALMOÇO", "almoco,churrascaria,churras"),
        ("CONTA/TELEFONE", "conta telefone,conta de luz,conta loja,recarga,plano claro,credito tim"),
        ("UBER", "uber"),
    };

    /// <summary>Lê as categorias do banco (cria a tabela e semeia o padrão se vazia/inexistente).</summary>
    public static List<Categoria> Carregar()
    {
        MySql.WriteMySql(@"create table if not exists CategoriasGasto(
Codigo int auto_increment primary key,
Nome varchar(60),
Palavras varchar(500),
Ordem int default 0)");
        var t = MySql.ReadMySql("select Codigo,Nome,Palavras,Ordem from CategoriasGasto order by Ordem,Codigo");
        // Seeding runs only when the read worked and returned no rows; a failed read must not
        // trigger a second set of default inserts.
        if (!MySql.Error && t.Rows.Count == 0)
        {
            Semear();
            t = MySql.ReadMySql("select Codigo,Nome,Palavras,Ordem from CategoriasGasto order by Ordem,Codigo");
        }
        var lista = new List<Categoria>();
        // On a database error the caller gets an empty list, so Classificar then sends every
        // expense to OUTROS.
        if (MySql.Error) return lista;
        foreach (System.Data.DataRow r in t.Rows)
            lista.Add(new Categoria
            {
                Codigo = Convert.ToInt32(r["Codigo"]),
                Nome = r["Nome"]?.ToString()?.Trim() ?? "",
                Palavras = Palavras(r["Palavras"]?.ToString() ?? ""),
            });
        return lista;
    }

    private static void Semear()
    {
        var cmds = new List<string>();
        for (int i = 0; i < Padrao.Length; i++)
            cmds.Add($"insert into CategoriasGasto(Nome,Palavras,Ordem) values('{Tela.Sql(Padrao[i].Nome)}','{Tela.Sql(Padrao[i].Palavras)}',{i})");
        MySql.WriteMySqlTransaction(cmds);
    }

    /// <summary>Grava a lista completa (substitui a anterior). Categorias sem nome são ignoradas.
    /// Devolve false em caso de erro de banco.</summary>
    public static bool Salvar(List<Categoria> categorias)
    {
        // The delete and the inserts go in one transaction, so a failure partway leaves the
        // previous mapping in place rather than an empty table.
        var cmds = new List<string> { "delete from CategoriasGasto" };
        int ordem = 0;
        foreach (var cat in categorias)
        {
            if (cat.Nome.Trim().Length == 0) continue;
            string palavras = string.Join(",", cat.Palavras.Select(p => p.Trim()).Where(p => p.Length > 0));
            // Ordem is renumbered 0, 1, 2... from the list position, skipping unnamed entries, so
            // the on-screen order becomes the match priority.
            cmds.Add($"insert into CategoriasGasto(Nome,Palavras,Ordem) values('{Tela.Sql(cat.Nome.Trim())}','{Tela.Sql(palavras)}',{ordem++})");
        }
        return MySql.WriteMySqlTransaction(cmds, 1);
    }

    /// <summary>Primeira categoria cujas palavras-chave casam (substring, sem acento/caixa) na
    /// Obs. Não casou nenhuma → OUTROS.</summary>
    public static string Classificar(string obs, List<Categoria> categorias)
    {
        // The note goes through the same Normalizar as the stored keywords, so "Gasolina" and
        // "gasôlina" both match "gasolina"; matching is plain substring, so "pneu" also matches
        // "pneus".
        string o = Normalizar(obs);
        foreach (var c in categorias)
            foreach (string p in c.Palavras)
                if (p.Length > 0 && o.Contains(p))
                    return c.Nome;
        return Outros;
    }

    /// <summary>Agrega (Obs, Valor) em categorias, ordenado por valor desc. OUTROS sempre por último.</summary>
    public static List<(string Nome, decimal Valor, int Qtd)> Resumir(IEnumerable<(string Obs, decimal Valor)> gastos, List<Categoria> categorias)
    {
        var totais = new Dictionary<string, decimal>();
        var qtd = new Dictionary<string, int>();
        foreach (var (obs, valor) in gastos)
        {
            string cat = Classificar(obs, categorias);
            totais[cat] = totais.GetValueOrDefault(cat) + valor;
            qtd[cat] = qtd.GetValueOrDefault(cat) + 1;
        }
        // Sorting excludes OUTROS, which is appended afterwards, so it stays last even when it is
        // the largest total.
        var r = totais
            .Where(x => x.Key != Outros)
            .Select(x => (x.Key, x.Value, qtd[x.Key]))
            .OrderByDescending(x => x.Value)
            .ToList();
        // OUTROS appears only when at least one expense fell into it; an empty input yields an
        // empty list.
        if (totais.ContainsKey(Outros))
            r.Add((Outros, totais[Outros], qtd[Outros]));
        return r;
    }

    private static List<string> Palavras(string texto)
    {
        // Commas, semicolons and line breaks all separate keywords; duplicates collapse after
        // normalizing, so "roca" and "roça" count once.
        return texto.Split(new[] { ',', ';', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).Where(p => p.Length > 0)
            .Select(Normalizar).Where(p => p.Length > 0).Distinct().ToList();
    }

    /// <summary>minúsculas, sem acento, espaços colapsados — para casar "Gasolina", "gasôlina" etc.</summary>
    public static string Normalizar(string s)
    {
        s = (s ?? "").Trim().ToLower(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"));
        var sb = new System.Text.StringBuilder();
        foreach (char c in s.Normalize(System.Text.NormalizationForm.FormD))
            if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.NonSpacingMark)
                sb.Append(c);
        s = sb.ToString().Normalize(System.Text.NormalizationForm.FormC);
        while (s.Contains("  ")) s = s.Replace("  ", " ");
        return s;
    }
}
