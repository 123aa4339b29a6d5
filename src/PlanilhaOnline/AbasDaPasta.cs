namespace BrinoNor.PlanilhaOnline;

/// <summary>
/// As abas de uma pasta, para as fórmulas que apontam para outras abas: a lista, a procura pelo
/// nome como a fórmula escreveu e a leitura de cada aba sob demanda, guardada junto da versão lida.
/// </summary>
sealed internal class AbasDaPasta
{
    public AbasDaPasta(int idPasta, int idAtual, Folha atual)
        : this(idPasta, idAtual, atual,
            listar: () => BancoFolha.Estado(idPasta)?.Abas ?? new(),
            // A leitura da aba traz junto a versão lida, que Atualizacoes compara depois.
            ler: id =>
            {
                var l = new BancoFolha(id, idPasta);
                return (l.LerAba(), l.VersaoLida);
            },
            versoes: () => BancoFolha.VersoesDasAbas(idPasta))
    { }

    private readonly object trava = new();
    private readonly Func<List<ResumoAba>> listar;
    private readonly Func<int, (Folha, long)> ler;
    private readonly Func<Dictionary<int, long>> versoes;

    /// <summary>
    /// Recebe de fora como listar as abas, ler uma aba e consultar as versões.
    /// </summary>
    internal AbasDaPasta(int idPasta, int idAtual, Folha atual,
        Func<List<ResumoAba>> listar, Func<int, (Folha, long)> ler,
        Func<Dictionary<int, long>> versoes)
    {
        this.idPasta = idPasta;
        this.idAtual = idAtual;
        this.atual = atual;
        this.listar = listar;
        this.ler = ler;
        this.versoes = versoes;
    }

    /// <summary>O número da pasta.</summary>
    public int IdPasta
    {
        get => idPasta;
    }

    private readonly int idPasta, idAtual;
    private readonly Folha atual;
    private List<ResumoAba> abas;
    private readonly Dictionary<string, ResumoAba> porNome = new(StringComparer.OrdinalIgnoreCase);

    // Cada aba só é lida uma vez. A aba aberta é a própria Folha atual e nunca entra aqui.
    private readonly Dictionary<int, (Folha Folha, long Versao)> lidas = new();

    private DateTime falhouEm = DateTime.MinValue;
    private static readonly TimeSpan EsperaDepoisDeFalhar = TimeSpan.FromSeconds(20);

    /// <summary>
    /// Loads the tab list once and caches it; after a failure it returns null for 20 seconds, so
    /// formulas evaluated in that window do not hit the database again.
    /// </summary>
    private List<ResumoAba> Lista()
    {
        // The list is fetched outside the lock, so two callers may both load it; the last one
        // written wins and porNome is emptied so cached lookups match the new list.
        lock (trava) if (abas != null) return abas;
        if (DateTime.Now - falhouEm < EsperaDepoisDeFalhar) return null;
        try
        {
            var l = listar();
            lock (trava) { abas = l; porNome.Clear(); }
            return l;
        }
        catch (Exception) { falhouEm = DateTime.Now; return null; }
    }

    /// <summary>
    /// Matching tries MesmaAba first and only then an accent-insensitive, case-insensitive
    /// comparison, so an exact match wins over one that differs only by accents.
    /// </summary>
    private ResumoAba Procurar(string nome, List<ResumoAba> l)
    {
        // Guarda também null: um nome que não existe não é procurado de novo.
        lock (trava)
        {
            if (porNome.TryGetValue(nome.Trim(), out var v)) return v;
            var r = l.FirstOrDefault(x => MotorFormulas.MesmaAba(x.Nome, nome))
                ?? l.FirstOrDefault(x => MotorFormulas.SemAcento(x.Nome).Equals(MotorFormulas.SemAcento(nome.Trim()), StringComparison.OrdinalIgnoreCase));
            // The key is the trimmed name, so 'Jan25' and ' Jan25 ' share one entry; a null result
            // is stored too.
            return porNome[nome.Trim()] = r;
        }
    }

    private Folha FolhaDe(int id)
    {
        // The open tab is answered from the live Folha, so formulas see unsaved edits and it never
        // goes through ler or lidas.
        if (id == idAtual) return atual;
        lock (trava) if (lidas.TryGetValue(id, out var f)) return f.Folha;
        if (DateTime.Now - falhouEm < EsperaDepoisDeFalhar) return null;
        try
        {
            // Reading happens outside the lock; two threads asking for the same id may both read
            // it, and the later result overwrites the earlier one.
            var (f, versao) = ler(id);
            f.Pasta = this;
            lock (trava) lidas[id] = (f, versao);
            return f;
        }
        catch (InvalidOperationException)
        {
            // A aba não está mais na pasta: sai da lista.
            lock (trava)
            {
                // A new list is assigned rather than edited in place, since callers may be
                // iterating the list they got from Lista.
                if (abas != null) abas = abas.Where(x => x.Id != id).ToList();
                porNome.Clear();
            }
            return null;
        }
        catch (Exception) { falhouEm = DateTime.Now; return null; }
    }

    /// <summary>A aba pelo nome, como a fórmula escreveu: 'RESUMO ANUAL'.</summary>
    public Folha Aba(string nome)
    {
        var l = Lista();
        if (l == null) return null;
        var a = Procurar(nome, l);
        return a == null ? null : FolhaDe(a.Id);
    }

    /// <summary>As abas de um intervalo — 'Jan25':'Jun25' soma de janeiro a junho, não só nas duas.</summary>
    public List<Folha> Faixa(string de, string ate)
    {
        var l = Lista();
        if (l == null) return null;
        var a = Procurar(de, l); var b = Procurar(ate, l);
        if (a == null || b == null) return null;
        // The range follows the list order, not the names: with tabs Jan25, Fev25, Mar25,
        // 'Mar25':'Jan25' is swapped to indexes 0..2 and returns all three.
        var i = l.FindIndex(x => x.Id == a.Id);
        var j = l.FindIndex(x => x.Id == b.Id);
        if (i < 0 || j < 0) return null;
        if (i > j) (i, j) = (j, i);
        var r = new List<Folha>(j - i + 1);
        for (var k = i; k <= j; k++)
        {
            var f = FolhaDe(l[k].Id);
            // If one tab in the range cannot be read, the whole range is null rather than a
            // partial sum.
            if (f == null) return null;
            r.Add(f);
        }
        return r;
    }

    /// <summary>
    /// Troca a lista de abas. Devolve false quando nada mudou (os mesmos ids e nomes, na mesma
    /// ordem); senão descarta as abas lidas que saíram da pasta.
    /// </summary>
    public bool DefinirAbas(List<ResumoAba> novas)
    {
        lock (trava)
        {
            // Only ids and names are compared; a change in Ordem alone still returns false.
            if (abas != null && abas.Count == novas.Count &&
                abas.Zip(novas).All(z => z.First.Id == z.Second.Id && z.First.Nome == z.Second.Nome))
                return false;
            abas = novas;
            porNome.Clear();
            // Tabs that left the folder are dropped from lidas; tabs that stay keep their loaded
            // Folha and version.
            foreach (var id in lidas.Keys.Where(id => novas.All(x => x.Id != id)).ToList()) lidas.Remove(id);
            return true;
        }
    }

    /// <summary>
    /// Confere as versões das abas já lidas e relê as que mudaram. Uma aba que sumiu volta sem
    /// Folha. Nada é trocado aqui — quem aplica é <see cref="Aplicar"/>.
    /// </summary>
    public List<AbaAtualizada> Atualizacoes()
    {
        Dictionary<int, long> conhecidas;
        lock (trava)
        {
            if (lidas.Count == 0) return new();
            // Versions are copied under the lock so the database calls below run without holding
            // it.
            conhecidas = lidas.ToDictionary(x => x.Key, x => x.Value.Versao);
        }
        var r = new List<AbaAtualizada>();
        try
        {
            var agora = versoes();
            foreach (var (id, versao) in conhecidas)
            {
                // A tab missing from the current versions is reported with a null Folha and
                // version 0, which Aplicar takes as removal.
                if (!agora.TryGetValue(id, out var nova)) r.Add(new AbaAtualizada(id, null, 0));
                else if (nova != versao)
                {
                    var (f, v) = ler(id);
                    r.Add(new AbaAtualizada(id, f, v));
                }
            }
        }
        catch (Exception) { return new(); }
        return r;
    }

    /// <summary>Troca as abas lidas pelas atualizadas; devolve se alguma mudou.</summary>
    public bool Aplicar(List<AbaAtualizada> novas)
    {
        var mudou = false;
        lock (trava)
        {
            foreach (var n in novas)
            {
                // Ids no longer in lidas, for example removed by DefinirAbas in the meantime, are
                // skipped and do not count as a change.
                if (!lidas.ContainsKey(n.Id)) continue;
                if (n.Folha == null) lidas.Remove(n.Id);
                else
                {
                    n.Folha.Pasta = this;
                    lidas[n.Id] = (n.Folha, n.Versao);
                }
                mudou = true;
            }
        }
        return mudou;
    }

    /// <summary>Se alguma outra aba da pasta já foi lida.</summary>
    public bool UsaOutrasAbas
    {
        get { lock (trava) return lidas.Count > 0; }
    }
}
