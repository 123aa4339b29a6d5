using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace BrinoNor.PlanilhaOnline;

/// <summary>A mesa de cotações. Cada fornecedor manda o preço, o sistema guarda em
///          <c>cotacao_fornecedores</c> e monta uma aba do dia na pasta do mês — produto por linha,
///          o preço de cada fornecedor abaixo, o mais barato marcado, e a comparação com o que você
///          paga normalmente (<c>comprasitens</c> ou <c>precosfornecedores</c>).
///
///          Os preços de outros dias continuam em <c>cotacao_fornecedores</c>; a aba mostra o dia.</summary>
internal static class CotacaoPlanilha {
    /// <summary>A tabela guarda os preços que os fornecedores mandaram, dia a dia.</summary>
    public const string Tabela = "cotacao_fornecedores";
    public const string Autor = "Cotação de fornecedores";

    /// <summary>Se a tabela já foi criada nesta execução.</summary>
    private static bool tabelaPronta;

    public static void GarantirTabela() {
        if (tabelaPronta) return;
        using MySqlConnection cn = BancoFolha.Abrir();
        using var cmd = new MySqlCommand($"CREATE TABLE IF NOT EXISTS `{Tabela}` (`Id` int NOT NULL AUTO_INCREMENT, `Dia` date NOT NULL, `IdForn` int NOT NULL, `Fornecedor` varchar(120) NOT NULL DEFAULT '', `IdProd` int NOT NULL DEFAULT 0, `Produto` varchar(160) NOT NULL DEFAULT '', `Preco` decimal(10,2) NOT NULL DEFAULT 0, `Unidade` varchar(40) NOT NULL DEFAULT '', `RecebidoEm` datetime NULL, PRIMARY KEY (`Id`), KEY `ix_dia` (`Dia`, `IdForn`)) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4", cn);
        cmd.ExecuteNonQuery();
        tabelaPronta = true;
    }

    /// <summary>Coluna A traz o nome do produto ou do fornecedor; as demais, preço, unidade,
    /// diferença, comparação com o custo e hora do recebimento.</summary>
    public const int ColNome = 0, ColPreco = 1, ColUnidade = 2, ColDiferenca = 3, ColCusto = 4, ColHora = 5;
    /// <summary>Cabeçalho congelado: a linha de título da aba e o de colunas.</summary>
    public const int LinhasDeCabecalho = 2;
    static int Argb(int r, int g, int b) => Color.FromArgb(r, g, b).ToArgb();
    static readonly CultureInfo Br = new("pt-BR");
    static readonly int[] Larguras = { 270, 80, 100, 160, 190, 70 };

    /// <summary>O nome da planilha do mês: <c>"Cotação de preços - abril 2026"</c>.</summary>
    public static string NomeDaPlanilha(DateTime dia) { return "Cotação de preços - " + dia.ToString("MMMM yyyy", Br); }
    /// <summary>O nome da aba do dia: <c>"25-04 sáb"</c>.</summary>
    public static string NomeDaAba(DateTime dia) { return dia.ToString("dd-MM", Br) + " " + dia.ToString("ddd", Br).Replace(".", "").ToLowerInvariant(); }

    static string Cortar(string s, int max) { return s.Length > max ? s.Substring(0, max) : s; }

    /// <summary>Guarda os preços de um fornecedor num dia. O preço que o fornecedor já tinha mandado
    /// no mesmo dia para o mesmo produto é trocado pelo que chegou agora.</summary>
    public static int SalvarPrecos(DateTime dia, int idForn, string fornecedor,
                                   IEnumerable<(int IdProd, string Produto, double Preco, string Unidade)> itens) {
        GarantirTabela();
        // O mesmo do produto só conta uma vez (o último prevalece); produto ligado ao cadastro pelo
        // código, e o que o fornecedor escreveu fora do cadastro entra também, pelo nome digitado.
        Dictionary<string, (int IdProd, string Produto, double Preco, string Unidade)> validos = new();
        foreach ((int IdProd, string Produto, double Preco, string Unidade) x in itens) {
            // Prices of zero or below, and from 1,000,000 up, are dropped silently. Only items
            // that pass count toward the returned total.
            if (x.Preco <= 0 || x.Preco >= 1000000) continue;
            string nome = Cortar((x.Produto ?? "").Trim(), 160);
            // With no code and no name there is nothing to identify the product, so the entry is
            // skipped.
            if (x.IdProd <= 0 && nome.Length == 0) continue;
            // Each product keeps only its last valid entry in the batch. Registered items are
            // keyed by code ("p42"); unregistered ones are keyed by their normalized name ("tLIMAO
            // TAHITI"), so "limão  tahiti" and "LIMAO TAHITI" collapse into one row. A
            // non-positive code is stored as 0.
            validos[x.IdProd > 0 ? "p" + x.IdProd : "t" + Normalizar(nome)] = (Math.Max(0, x.IdProd), nome, Math.Round(x.Preco, 2), Cortar((x.Unidade ?? "").Trim(), 40));
        }
        if (validos.Count == 0) return 0;

        using MySqlConnection cn = BancoFolha.Abrir();
        using MySqlTransaction tx = cn.BeginTransaction();
        // One timestamp is used for the whole batch, so every price from this call shows the same
        // "Recebido" time.
        DateTime agora = DateTime.Now;
        foreach ((int IdProd, string Produto, double Preco, string Unidade) v in validos.Values) {
            // Old rows are deleted and new ones inserted, which keeps one price per supplier, day
            // and product. Unregistered products are matched on the stored name, which is trimmed
            // and cut to 160 characters but not normalized.
            using (var apagar = new MySqlCommand(v.IdProd > 0
                ? $"DELETE FROM `{Tabela}` WHERE Dia = @d AND IdForn = @f AND IdProd = @p"
                : $"DELETE FROM `{Tabela}` WHERE Dia = @d AND IdForn = @f AND IdProd = 0 AND Produto = @n", cn, tx)) {
                apagar.Parameters.AddWithValue("@d", dia.Date);
                apagar.Parameters.AddWithValue("@f", idForn);
                // Both @p and @n are always bound, so the same parameter set serves either DELETE
                // text.
                apagar.Parameters.AddWithValue("@p", v.IdProd);
                apagar.Parameters.AddWithValue("@n", v.Produto);
                apagar.ExecuteNonQuery();
            }

            using var insert = new MySqlCommand($"INSERT INTO `{Tabela}` (Dia, IdForn, Fornecedor, IdProd, Produto, Preco, Unidade, RecebidoEm) VALUES (@d, @f, @nf, @p, @n, @v, @u, @em)", cn, tx);
            insert.Parameters.AddWithValue("@d", dia.Date);
            insert.Parameters.AddWithValue("@f", idForn);
            insert.Parameters.AddWithValue("@nf", Cortar(fornecedor ?? "", 120));
            insert.Parameters.AddWithValue("@p", v.IdProd);
            insert.Parameters.AddWithValue("@n", v.Produto);
            insert.Parameters.AddWithValue("@v", (decimal)v.Preco);
            insert.Parameters.AddWithValue("@u", v.Unidade);
            insert.Parameters.AddWithValue("@em", agora);
            insert.ExecuteNonQuery();
        }
        // Nothing is visible until this commit. An exception earlier leaves the transaction
        // uncommitted when it is disposed, so a batch is never half saved.
        tx.Commit();
        // This is the number of distinct products saved after deduplication, not the number of
        // items received.
        return validos.Count;
    }

    /// <summary>Os preços que chegaram no dia, na ordem em que foram gravados.</summary>
    public static List<PrecoCotado> Precos(DateTime dia) {
        GarantirTabela();
        using MySqlConnection cn = BancoFolha.Abrir();
        using var consulta = new MySqlCommand($"SELECT IdForn, Fornecedor, IdProd, Produto, Preco, Unidade, RecebidoEm FROM `{Tabela}` WHERE Dia = @d ORDER BY Id", cn);
        consulta.Parameters.AddWithValue("@d", dia.Date);
        List<PrecoCotado> todos = new();
        using MySqlDataReader r = consulta.ExecuteReader();
        // A missing RecebidoEm falls back to midnight of the day, which appears as "00:00" in the
        // sheet.
        while (r.Read()) todos.Add(new PrecoCotado(r.GetInt32(0), r.GetString(1), r.GetInt32(2), r.GetString(3),
                   (double)r.GetDecimal(4), r.GetString(5), r.IsDBNull(6) ? dia.Date : r.GetDateTime(6)));
        return todos;
    }

    /// <summary>Nome de cada produto cadastrado que chegou na cotação — o da tabela de produtos
    /// prevalece sobre o que o fornecedor escreveu, para o nome ser sempre o mesmo.</summary>
    static Dictionary<int, string> NomesDosProdutos(IEnumerable<int> ids) {
        Dictionary<int, string> nomes = new();
        int[] idsCadastrados = ids.Where(i => i > 0).Distinct().ToArray();
        if (idsCadastrados.Length == 0) return nomes;
        using MySqlConnection cn = BancoFolha.Abrir();
        // The IN list is built from an int array, so it only ever holds digits and commas.
        using var consulta = new MySqlCommand($"SELECT codigo, descricao FROM produtos WHERE codigo IN ({string.Join(",", idsCadastrados)})", cn);
        using MySqlDataReader r = consulta.ExecuteReader();
        while (r.Read()) nomes[r.GetInt32(0)] = r.IsDBNull(1) ? "" : r.GetString(1).Trim();
        return nomes;
    }

    /// <summary>Quanto você paga normalmente por produto: a última compra não cancelada dos
    /// últimos 180 dias (<c>comprasitens</c>, via <c>comprasped.Cancelado = 0</c>) ou, na falta
    /// dela, o menor preço cadastrado dos fornecedores (<c>precosfornecedores</c>).</summary>
    static Dictionary<int, CustoProduto> Custos(IEnumerable<int> ids) {
        Dictionary<int, CustoProduto> mapa = new();
        int[] ativos = ids.Where(i => i > 0).Distinct().ToArray();
        if (ativos.Length == 0) return mapa;

        string lista = string.Join(",", ativos);
        using MySqlConnection cn = BancoFolha.Abrir();

        try {
            // A compra mais recente de cada produto (pelo pedido, que é a data da compra).
            using var comprado = new MySqlCommand(
                $"SELECT ci.IdProd, ci.Preco FROM comprasitens ci JOIN comprasped cp ON cp.Codigo = ci.Codigo " +
                $"WHERE cp.Cancelado = 0 AND ci.Preco > 0 AND ci.IdProd IN ({lista}) " +
                $"AND cp.DataCompra >= NOW() - INTERVAL 180 DAY ORDER BY cp.DataCompra DESC, ci.Id DESC", cn);
            using MySqlDataReader r = comprado.ExecuteReader();
            while (r.Read()) {
                int idProd = r.GetInt32(0);
                // Later rows for the same product are ignored, so only the most recent purchase
                // counts.
                if (!mapa.ContainsKey(idProd)) mapa[idProd] = new CustoProduto((double)r.GetDecimal(1), "seu último custo");
            }
        } catch { /* sem a tabela de compras, fica sem esse custo */ }

        try {
            // O menor preço cadastrado entre os fornecedores do produto.
            using var precos = new MySqlCommand(
                $"SELECT IdProd, MIN(Preco) FROM precosfornecedores WHERE Preco > 0 AND IdProd IN ({lista}) GROUP BY IdProd", cn);
            using MySqlDataReader r = precos.ExecuteReader();
            while (r.Read()) {
                int idProd = r.GetInt32(0);
                // This only fills products that have no purchase cost. A recent purchase always
                // takes priority over the registered supplier price.
                if (!mapa.ContainsKey(idProd)) mapa[idProd] = new CustoProduto((double)r.GetDecimal(1), "seu preço cadastrado");
            }
        } catch { }

        return mapa;
    }

    /// <summary>A aba do dia, criada na pasta do mês se não existir. Retorna (pasta, aba).</summary>
    public static (int Pasta, int Aba)? AbaDoDia(DateTime dia, bool criar) {
        string nome = NomeDaPlanilha(dia);
        string aba = NomeDaAba(dia);

        // The folder is found by its exact name. That name depends on the pt-BR month, so renaming
        // it in the sheet makes a new folder appear on the next update.
        ResumoPasta? pasta = BancoFolha.ListarPastas().FirstOrDefault(x => x.Nome == nome);
        if (pasta == null)
            return criar ? BancoFolha.CriarPasta(nome, aba) : null;

        // The tab is matched by exact name, for example "25-04 sáb".
        ResumoAba? existente = BancoFolha.Estado(pasta.Id)?.Abas.FirstOrDefault(x => x.Nome == aba);
        if (existente != null) return (pasta.Id, existente.Id);
        return criar ? (pasta.Id, BancoFolha.CriarAba(pasta.Id, aba)) : null;
    }

    /// <summary>Regenera a aba do dia a partir do que está no banco: uma linha por produto e,
    /// abaixo dela, uma por fornecedor. Retorna a pasta, a aba e quantos preços entraram.</summary>
    public static (int Pasta, int Aba, int Precos) Atualizar(DateTime dia) {
        List<PrecoCotado> precos = Precos(dia);

        IEnumerable<int> ids = precos.Select(x => x.IdProd);
        (List<(int Linha, int Coluna, string Texto, EstiloCelula Estilo)> celulas, int cabecalho) = Montar(dia, precos, NomesDosProdutos(ids), Custos(ids), DateTime.Now);

        (int pasta, int aba) = AbaDoDia(dia, criar: true)!.Value;
        // Põe só o que difere do que está gravado, e põe de novo se o layout do servidor
        // mudou enquanto a gente calculava (EstruturaMudouException → relê e refaz).
        for (int t = 0; t < 3; t++) {
            try {
                BancoFolha banco = new(aba, pasta) { Autor = Autor };
                Folha f = banco.Carregar();
                banco.Guardar(Diferencas(f, celulas));
                List<MudancaTamanho> mudancas = new();
                // Only column widths that differ from Larguras are sent. The widths are indexed by
                // column, in the same order as the header.
                for (int c = 0; c < Larguras.Length; c++)
                    if (f.Largura(c) != Larguras[c]) mudancas.Add(new MudancaTamanho('C', c, f.Largura(c), Larguras[c]));
                banco.Guardar(mudancas);
                // Freezes the title row and the header row, and no columns.
                if (f.CongelarLinhas != cabecalho || f.CongelarColunas != 0) banco.GuardarCongelar(cabecalho, 0);
                banco.Gravar();
                return (pasta, aba, precos.Count);
            } catch (EstruturaMudouException) { continue; }
        }
        throw new InvalidOperationException("alguém está inserindo ou excluindo linhas na aba da cotação agora; tento de novo depois");
    }

    // ================================================================== desenho

    /// <summary>Só o que mudou de verdade. Devolve também o que a aba tem hoje e o cálculo não
    /// quer mais escrever — essa diferença é o que vira comando de apagar na hora de gravar.</summary>
    internal static List<MudancaCelula> Diferencas(Folha f, List<(int Linha, int Coluna, string Texto, EstiloCelula Estilo)> celulas) {
        Dictionary<long, (string Texto, EstiloCelula Estilo)> queremos = new();
        foreach ((int l, int c, string t, EstiloCelula e) in celulas) queremos[Folha.Chave(l, c)] = (t, e);

        List<MudancaCelula> mudar = new();
        foreach (KeyValuePair<long, CelulaFolha> par in f.Celulas) {         // o que sobrou do cálculo some
            par.Deconstruct(out long chave, out CelulaFolha c);
            // A cell the new layout no longer writes is cleared, unless it is already empty. This
            // removes leftover rows when a day has fewer products than before.
            if (!queremos.ContainsKey(chave))
                if (!c.Vazia) { (int l, int col) = Folha.DeChave(chave); mudar.Add(new MudancaCelula(l, col, c.Entrada, c.Estilo, "", EstiloCelula.Padrao)); }
        }
        foreach (KeyValuePair<long, (string Texto, EstiloCelula Estilo)> par in queremos) {  // o que entrou
            par.Deconstruct(out long chave, out (string Texto, EstiloCelula Estilo) novo);   // ou mudou
            (int l, int c) = Folha.DeChave(chave);
            string textoAntigo = f.EntradaEm(l, c);
            EstiloCelula estiloAntigo = f.EstiloEm(l, c);
            // A cell is written only if its text or its style changed. An identical rebuild
            // therefore sends no cell changes.
            if (textoAntigo != novo.Texto || estiloAntigo != novo.Estilo) mudar.Add(new MudancaCelula(l, c, textoAntigo, estiloAntigo, novo.Texto, novo.Estilo));
        }
        return mudar;
    }

    /// <summary>Tira o acento, deixando a letra base no lugar: "Limão" e "Limao" viram o mesmo
    ///          produto.</summary>
    static string SemAcento(string s) {
        StringBuilder sb = new();
        string d = s.Normalize(NormalizationForm.FormD);        // "a" + acento separado
        foreach (char ch in d) {
            if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark)   // o acento
                sb.Append(ch);                                              // fica de fora
        }
        return sb.ToString();
    }

    /// <summary>Vira maiúsculo, sem acento e com os espaços repetidos juntados — "limão  tahiti"
    /// e "LIMAO TAHITI" viram a mesma chave, e o preço cai no produto certo.</summary>
    internal static string Normalizar(string s) {
        // For example, "  limão   tahiti " becomes "LIMAO TAHITI". Null becomes an empty string.
        return string.Join(' ', SemAcento(s ?? "").ToUpperInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }

    /// <summary>Mesma unidade escrita de jeitos diferentes (<c>CX .</c>, <c>caixa</c>, <c>CX</c>,
    /// <c>Kilo</c>, <c>quilo</c> e assim por diante) volta a ser a mesma coisa. Termos que não
    /// reconhece passam como estão.</summary>
    internal static string NormalizarUnidade(string u) {
        string minusculo = SemAcento(u ?? "").ToLowerInvariant().Replace(".", " ").Replace("/", " ");
        // "25 kg" passa a ser "25kg", número e medida num token só.
        string juntos = Regex.Replace(minusculo, @"(\d)\s+(kg|g|un|l)\b", "$1$2");
        List<string> tokens = new();
        foreach (string token in juntos.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
            tokens.Add(token switch {
                "caixa" or "caixas" or "cxs" or "cx" => "cx",
                "quilo" or "kilo" or "quilos" or "kilos" or "kgs" or "kg" => "kg",
                "un" or "und" or "uni" or "unid" or "unidade" or "unidades" => "un",
                "maco" or "macos" or "mco" or "mc" => "maco",
                "duzia" or "duzias" or "dz" => "dz",
                "saco" or "sacos" or "sc" => "sc",
                "bandeja" or "bandejas" or "bdj" or "bj" => "bdj",
                // ruídos que a unidade às vezes acompanha: "por", "de", "R$"
                "por" or "de" or "r$" or "rs" or "a" or "o" => "",
                _ => token,
            });
        }
        // Filler words map to "", and they are dropped here. "R$ por kilo" therefore normalizes to
        // "kg".
        return string.Join(' ', tokens.Where(x => x.Length > 0));
    }

    internal static bool MesmaUnidade(string a, string b) {
        string ua = NormalizarUnidade(a), ub = NormalizarUnidade(b);
        // If either side has no unit, or only filler words, the two are treated as the same unit.
        return ua.Length == 0 || ub.Length == 0 || ua == ub;              // sem informar, aceita
    }

    static string Dinheiro(double v) { return v.ToString("#,##0.00", Br); }
    /// <summary>Percentual com sinal, arredondado como aparece na aba.</summary>
    static string Porcentagem(double p) { int n = (int)Math.Round(p, MidpointRounding.AwayFromZero); return n == 0 ? "0%" : (n > 0 ? $"+{n}%" : $"−{-n}%"); }

    static readonly int AzulEscuro = Argb(31, 78, 121), Branco = Argb(255, 255, 255), AzulClaro = Argb(221, 235, 247);
    static readonly int VerdeClaro = Argb(198, 239, 206), VerdeEscuro = Argb(0, 120, 40), Vermelho = Argb(192, 0, 0), Cinza = Argb(120, 120, 120);

    /// <summary>Organiza os preços do dia em células. Primeira linha: título. Segunda: cabeçalho.
    /// Depois, por produto: uma linha-guia em destaque e uma por fornecedor, ordenadas do mais
    /// barato para o mais caro.</summary>
    internal static (List<(int Linha, int Coluna, string Texto, EstiloCelula Estilo)> Celulas, int CabecalhoCongelado) Montar(
            DateTime dia, List<PrecoCotado> precos, IReadOnlyDictionary<int, string> nomes, IReadOnlyDictionary<int, CustoProduto> custos, DateTime agora) {
        List<(int Linha, int Coluna, string Texto, EstiloCelula Estilo)> celulas = new();
        EstiloCelula fino = new() { Bordas = 0x0F };        // bordas em todos os lados, fina

        int fornecedoresDistintos = precos.Select(x => x.IdForn).Distinct().Count();
        string titulo = $"Cotação de {dia.ToString("dddd, dd/MM/yyyy", Br)}";
        string subtitulo = precos.Count == 0 ? "Ainda nenhum fornecedor mandou preço hoje."
            : $"{fornecedoresDistintos} fornecedor(es), {precos.Count} preço(s) · atualizada às {agora:HH:mm} (a aba é montada de novo quando chega preço novo)";
        celulas.Add((0, 0, titulo, new EstiloCelula { Negrito = true, Tamanho = 12 }));
        celulas.Add((0, 3, subtitulo, new EstiloCelula { Italico = true, Cor = Cinza }));

        string[] cab = { "Produto / fornecedor", "Preço", "Unidade", "Diferença do mais barato", "Comparado ao seu custo", "Recebido" };
        EstiloCelula estiloCab = fino with { Negrito = true, Fundo = AzulEscuro, Cor = Branco, AlinhaV = AlinhaV.Meio };
        // The price and time headers are right-aligned to match their data cells.
        for (int c = 0; c < cab.Length; c++) celulas.Add((1, c, cab[c], c == ColPreco || c == ColHora ? estiloCab with { Alinha = AlinhaH.Direita } : estiloCab));

        // Produto cadastrado pelo código; o que não casa com o cadastro, pelo nome digitado,
        // e sai em itálico.
        string ChaveDoProduto(PrecoCotado x) => x.IdProd > 0 ? "p" + x.IdProd : "t" + Normalizar(x.Produto);

        var grupos = precos.GroupBy(ChaveDoProduto)
            .Select(g => {
                PrecoCotado primeiro = g.First();
                bool cadastrado = primeiro.IdProd > 0;
                // The name comes from the first non-empty source: the product registry name in
                // uppercase, then the normalized typed name, then "PRODUTO " plus the code.
                string nome = cadastrado && nomes.TryGetValue(primeiro.IdProd, out string? cadastro) && cadastro.Length > 0
                    ? cadastro.ToUpperInvariant() : Normalizar(primeiro.Produto).Length > 0 ? Normalizar(primeiro.Produto) : "PRODUTO " + primeiro.IdProd;
                CustoProduto? custo = cadastrado && custos.TryGetValue(primeiro.IdProd, out CustoProduto? c) ? c : null;
                // Offers are sorted by price, and ties are broken by supplier name in pt-BR order,
                // ignoring case.
                return (Nome: nome, Cadastrado: cadastrado, Custo: custo, Linhas: g.OrderBy(x => x.Preco).ThenBy(x => x.Fornecedor, StringComparer.Create(Br, true)).ToList());
            })
            .OrderBy(g => SemAcento(g.Nome), StringComparer.Create(Br, true))
            .ToList();

        // Data starts right below the two frozen header rows. Each product uses one guide row plus
        // one row per offer.
        int linha = LinhasDeCabecalho;                       // a primeira linha de dados depois do cabeçalho
        foreach ((string nome, var cadastrado, var custo, var ofertas) in grupos) {
            EstiloCelula guia = fino with { Negrito = true, Fundo = AzulClaro, Italico = !cadastrado, Cor = cadastrado ? 0 : Cinza };
            for (int c = 0; c < cab.Length; c++) {
                string texto = c == ColNome ? nome + (cadastrado ? "" : " (fora do cadastro)")
                             : c == ColCusto && custo != null ? $"{char.ToUpper(custo.Rotulo[0])}{custo.Rotulo.Substring(1)}: {Dinheiro(custo.Valor)}"
                             : "";
                celulas.Add((linha, c, texto, guia with { Negrito = c == ColNome, Italico = c != ColNome || !cadastrado }));
            }
            linha++;

            // The first offer is the cheapest overall, and every other offer is compared against
            // it, even when it uses a different unit.
            PrecoCotado mais = ofertas[0];                   // já vêm em ordem de preço
            foreach (PrecoCotado o in ofertas) {
                bool mesmaUnidade = MesmaUnidade(o.Unidade, mais.Unidade);
                // Prices within half a cent of the cheapest count as a tie, so several suppliers
                // can be highlighted as cheapest.
                bool eOMaisBarato = mesmaUnidade && Math.Abs(o.Preco - mais.Preco) < 0.005;
                EstiloCelula cel = fino with { Fundo = eOMaisBarato ? VerdeClaro : 0 };
                string diferenca = eOMaisBarato ? (ofertas.Count > 1 ? "mais barato" : "único preço")
                    : !mesmaUnidade ? "unidade diferente" : "'" + Porcentagem((o.Preco / mais.Preco - 1) * 100);
                string comparado = "";
                int corComparado = 0;     // conforme sinal: só esse campo troca de cor
                if (custo != null && custo.Valor > 0) {
                    double pct = (o.Preco / custo.Valor - 1) * 100;
                    // Example: 9.00 against a cost of 10.00 is -10% and shows "−10% (mais
                    // barato)". Anything within ±0.5% reads "igual ao custo", which matches where
                    // Porcentagem would print 0%.
                    comparado = Math.Abs(pct) < 0.5 ? "igual ao custo" : "'" + Porcentagem(pct) + (pct < 0 ? " (mais barato)" : " (mais caro)");
                    // Only this cell changes color with the sign: green when below cost, red when
                    // above, and the default color when equal.
                    corComparado = Math.Abs(pct) < 0.5 ? 0 : pct < 0 ? VerdeEscuro : Vermelho;
                }
                celulas.Add((linha, 0, "   " + o.Fornecedor, cel with { Negrito = eOMaisBarato }));
                celulas.Add((linha, 1, Dinheiro(o.Preco), cel with { Formato = "0,00", Alinha = AlinhaH.Direita, Negrito = eOMaisBarato }));
                celulas.Add((linha, 2, o.Unidade.Length > 0 ? "'" + o.Unidade : "", cel));
                celulas.Add((linha, 3, diferenca, cel with { Cor = eOMaisBarato ? VerdeEscuro : !mesmaUnidade ? Cinza : Vermelho, Negrito = eOMaisBarato, Italico = !mesmaUnidade }));
                celulas.Add((linha, 4, comparado, cel with { Cor = corComparado }));
                celulas.Add((linha, 5, o.RecebidoEm.ToString("HH:mm"), cel with { Alinha = AlinhaH.Direita, Cor = Cinza }));
                linha++;
            }
        }

        return (celulas, LinhasDeCabecalho);
    }
}
