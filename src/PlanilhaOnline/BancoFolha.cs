using MySqlConnector;

namespace BrinoNor.PlanilhaOnline;

/// <summary>Uma planilha do site, pelo ângulo do programa: <c>IdPasta</c> é a planilha (arquivo) toda; <c>Id</c> é só a aba que este objeto mexe.</summary>
internal sealed class BancoFolha
{
    public const string TabPastas = "planilhas_online_pastas";
    public const string TabFolhas = "planilhas_online";
    public const string TabCelulas = "planilhas_online_celulas";
    public const string TabTamanhos = "planilhas_online_tamanhos";
    public const string TabPresenca = "planilhas_online_presenca";

    public int Id { get; }
    public int IdPasta { get; }
    /// <summary>O usuário do Windows e o computador, como aparecem para os outros.</summary>
    public static string MeuNome => Environment.UserName + " (" + Environment.MachineName + ")";
    /// <summary>
    /// The 16 hex characters fit in the varchar(40) of Sessao and AlteradoPor, and they change
    /// every time the object is created.
    /// </summary>
    public string Sessao { get; } = Guid.NewGuid().ToString("N")[..16];
    public string Autor { get; init; } = MeuNome;

    private long versaoVista;
    private int estruturaVista;
    private string ultimaEstrutura = "";
    /// <summary>
    /// The lock order is always travaGravar first, then trava. Taking them in the other order
    /// anywhere would allow a deadlock with Gravar or RecarregarComPendentes.
    /// </summary>
    private readonly object trava = new(), travaGravar = new();            // a de gravar segura a da memória: gravar e recarregar nunca se atropelam
    private readonly Dictionary<long, (int L, int C, string Entrada, string Estilo)> pendCel = [];
    private readonly Dictionary<(char Tipo, int Indice), int> pendTam = [];
    private (int Linhas, int Colunas)? pendCongelar;             // o congelar vale para a aba toda
    private string? pendNome;
    private string? pendImpressao;                                // o mesmo: a página de impressão vale para a aba toda, não para o computador
    private string? impressaoVista;
    private long versaoImpressao;

    public BancoFolha(int idAba, int idPasta) { Id = idAba; IdPasta = idPasta; }

    // ---- conexão --------------------------------------------------------

    internal static MySqlConnection Abrir()
    {
        var c = new MySqlConnection(MySql.ender_mysql);
        c.Open();
        return c;
    }
    private static MySqlCommand Cmd(MySqlConnection c, string sql, MySqlTransaction? tx = null)
        => new(sql, c, tx) { CommandTimeout = 120 };
    private static int Executar(MySqlConnection c, string sql, params (string Nome, object? Valor)[] p)
    {
        using var cmd = Cmd(c, sql);
        foreach (var (Nome, Valor) in p) cmd.Parameters.AddWithValue(Nome, Valor);
        return cmd.ExecuteNonQuery();
    }
    private static object? Valor(MySqlConnection c, string sql, params (string Nome, object? Valor)[] p)
    {
        using var cmd = Cmd(c, sql);
        foreach (var (Nome, Valor) in p) cmd.Parameters.AddWithValue(Nome, Valor);
        var v = cmd.ExecuteScalar();
        // ExecuteScalar also returns null when there is no row. Both cases end up as null here.
        return v == DBNull.Value ? null : v;                     // o MySQL não dá o nulo do C#: vem DBNull.Value
    }
    // a coluna tem tamanho fixo: corta em vez de dar erro no MySQL
    private static string Cortar(string s, int max) => s.Length <= max ? s : s[..max];
    public const string CaracteresProibidosNaAba = "[]*?/\\:";

    // ---- tabelas --------------------------------------------------------

    public static void GarantirTabelas()
    {
        using var c = Abrir();

        foreach (var sql in new[]
        {
            $"CREATE TABLE IF NOT EXISTS `{TabPastas}` (`Id` int NOT NULL AUTO_INCREMENT, `Nome` varchar(120) NOT NULL DEFAULT '', `CriadaEm` datetime NULL, `CriadaPor` varchar(120) NOT NULL DEFAULT '', `Versao` bigint NOT NULL DEFAULT 0, `Excluida` tinyint NOT NULL DEFAULT 0, PRIMARY KEY (`Id`)) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4",
            $"CREATE TABLE IF NOT EXISTS `{TabFolhas}` (`Id` int NOT NULL AUTO_INCREMENT, `IdPasta` int NOT NULL DEFAULT 0, `Ordem` int NOT NULL DEFAULT 0, `Nome` varchar(120) NOT NULL DEFAULT '', `CriadaEm` datetime NULL, `AlteradaEm` datetime NULL, `Versao` bigint NOT NULL DEFAULT 0, `Estrutura` int NOT NULL DEFAULT 0, `UltimaEstrutura` varchar(40) NOT NULL DEFAULT '', `CongelarLinhas` int NOT NULL DEFAULT 0, `CongelarColunas` int NOT NULL DEFAULT 0, `Impressao` text NULL, `Excluida` tinyint NOT NULL DEFAULT 0, PRIMARY KEY (`Id`), KEY `ix_pasta` (`IdPasta`)) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4",
            $"CREATE TABLE IF NOT EXISTS `{TabCelulas}` (`IdPlanilha` int NOT NULL, `Linha` int NOT NULL, `Coluna` int NOT NULL, `Entrada` mediumtext NULL, `Estilo` varchar(500) NOT NULL DEFAULT '', `Versao` bigint NOT NULL DEFAULT 0, `AlteradoPor` varchar(40) NOT NULL DEFAULT '', `AlteradoNome` varchar(120) NOT NULL DEFAULT '', `AlteradoEm` datetime NULL, PRIMARY KEY (`IdPlanilha`, `Linha`, `Coluna`), KEY `ix_versao` (`IdPlanilha`, `Versao`)) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4",
            $"CREATE TABLE IF NOT EXISTS `{TabTamanhos}` (`IdPlanilha` int NOT NULL, `Tipo` char(1) NOT NULL, `Indice` int NOT NULL, `Tamanho` int NOT NULL, `Versao` bigint NOT NULL DEFAULT 0, `AlteradoPor` varchar(40) NOT NULL DEFAULT '', PRIMARY KEY (`IdPlanilha`, `Tipo`, `Indice`), KEY `ix_versao` (`IdPlanilha`, `Versao`)) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4",
            $"CREATE TABLE IF NOT EXISTS `{TabPresenca}` (`IdPlanilha` int NOT NULL, `Sessao` varchar(40) NOT NULL, `Nome` varchar(120) NOT NULL DEFAULT '', `Linha` int NOT NULL DEFAULT 0, `Coluna` int NOT NULL DEFAULT 0, `Editando` tinyint NOT NULL DEFAULT 0, `VistoEm` datetime NULL, PRIMARY KEY (`IdPlanilha`, `Sessao`)) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4",
        })
        {
            Executar(c, sql);
        }

        // Tabela feita nas versões anteriores deste programa, sem coluna que agora uma aba não dispensa — acrescenta sem perder o que
        // já está lá.
        var colunas = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        using (var cmd = Cmd(c, "SELECT COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @t")) {
            cmd.Parameters.AddWithValue("@t", TabFolhas);
            using var r = cmd.ExecuteReader();
            while (r.Read()) colunas.Add(r.GetString(0));
        }
        var faltam = new List<string>();
        // The index comes with the column, because the folder queries filter by IdPasta.
        if (!colunas.Contains("IdPasta")) faltam.Add("ADD COLUMN `IdPasta` int NOT NULL DEFAULT 0 AFTER `Id`, ADD KEY `ix_pasta` (`IdPasta`)");
        if (!colunas.Contains("Ordem")) faltam.Add("ADD COLUMN `Ordem` int NOT NULL DEFAULT 0 AFTER `IdPasta`");
        if (!colunas.Contains("Estrutura")) faltam.Add("ADD COLUMN `Estrutura` int NOT NULL DEFAULT 0");
        if (!colunas.Contains("UltimaEstrutura")) faltam.Add("ADD COLUMN `UltimaEstrutura` varchar(40) NOT NULL DEFAULT ''");
        if (!colunas.Contains("Impressao")) faltam.Add("ADD COLUMN `Impressao` text NULL");
        // All missing columns are added in a single ALTER, so the table is rebuilt only once.
        if (faltam.Count > 0) Executar(c, $"ALTER TABLE `{TabFolhas}` " + string.Join(", ", faltam));

        // Versões antigas desta tabela não separavam planilha de aba: cada linha era um arquivo. Cada uma vira a pasta dela, com a
        // linha antiga como a primeira aba.
        var soltas = new List<(int Id, string Nome, DateTime? CriadaEm, bool Excluida)>();
        using (var cmd = Cmd(c, $"SELECT Id, Nome, CriadaEm, Excluida FROM `{TabFolhas}` WHERE IdPasta = 0")) {
            using var r = cmd.ExecuteReader();
            while (r.Read())
                soltas.Add((r.GetInt32(0), r.GetString(1), r.IsDBNull(2) ? null : r.GetDateTime(2), r.GetBoolean(3)));
        }
        foreach (var s in soltas)
        {
            // Versao starts at 1 and Excluida is copied, so a tab that was already deleted turns
            // into a deleted folder and stays out of "Abrir".
            var pasta = Convert.ToInt32(Valor(c, $"INSERT INTO `{TabPastas}` (Nome, CriadaEm, Versao, Excluida) VALUES (@n, @d, 1, @e); SELECT LAST_INSERT_ID();",
                ("@n", s.Nome), ("@d", (object?)s.CriadaEm ?? DBNull.Value), ("@e", s.Excluida ? 1 : 0)));
            // se outro computador já ligou esta linha a uma pasta, a pasta criada aqui sobra e é apagada
            if (Executar(c, $"UPDATE `{TabFolhas}` SET IdPasta = @p, Ordem = 0, Nome = 'Plan1' WHERE Id = @id AND IdPasta = 0",
                    ("@p", pasta), ("@id", s.Id)) == 0)
                Executar(c, $"DELETE FROM `{TabPastas}` WHERE Id = @p", ("@p", pasta));
        }
    }

    /// <summary>As planilhas do site (as que aparecem no "Abrir"). A "atualizada em" é a hora da última aba guardada.</summary>
    public static List<ResumoPasta> ListarPastas()
    {
        using var c = Abrir();
        using var cmd = Cmd(c, $"SELECT p.Id, p.Nome, (SELECT MAX(a.AlteradaEm) FROM `{TabFolhas}` a WHERE a.IdPasta = p.Id) AS Alterada, " +
            $"(SELECT COUNT(*) FROM `{TabFolhas}` a WHERE a.IdPasta = p.Id AND a.Excluida = 0) AS Abas, " +
            $"(SELECT CAST(GROUP_CONCAT(DISTINCT pr.Nome ORDER BY pr.Nome SEPARATOR ', ') AS CHAR) FROM `{TabPresenca}` pr JOIN `{TabFolhas}` a ON a.Id = pr.IdPlanilha " +
            "  WHERE a.IdPasta = p.Id AND pr.VistoEm > NOW() - INTERVAL 12 SECOND) AS Pessoas " +
            $"FROM `{TabPastas}` p WHERE p.Excluida = 0 ORDER BY Alterada DESC, p.Id DESC");
        using var r = cmd.ExecuteReader();
        var lista = new List<ResumoPasta>();
        while (r.Read()) lista.Add(new ResumoPasta(r.GetInt32(0), r.GetString(1), r.IsDBNull(2) ? null : r.GetDateTime(2), Convert.ToInt32(r.GetValue(3)), r.IsDBNull(4) ? "" : r.GetString(4)));
        return lista;
    }

    /// <summary>Os nomes atuais das planilhas, dentro da transação quando houver uma.</summary>
    private static List<(int Id, string Nome)> NomesDasPastas(MySqlConnection c, MySqlTransaction? tx = null)
    {
        var lista = new List<(int, string)>();
        using var cmd = Cmd(c, $"SELECT Id, Nome FROM `{TabPastas}` WHERE Excluida = 0", tx);
        using var r = cmd.ExecuteReader();
        while (r.Read()) lista.Add((r.GetInt32(0), r.GetString(1)));
        return lista;
    }
    // Sem diferença de maiúscula nem dos espaços da ponta: "Projeto" e " projeto " são o mesmo nome.
    private static bool MesmoNome(string a, string b) => string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
    public static bool NomeDePastaExiste(string nome, int ignorarId = 0)
    {
        using var c = Abrir();
        return NomesDasPastas(c).Any(x => x.Id != ignorarId && MesmoNome(x.Nome, nome));
    }

    /// <summary>Cria a planilha e a primeira aba, juntas (sem aba não dá para abrir a planilha).</summary>
    public static (int IdPasta, int IdAba) CriarPasta(string nome, string primeiraAba = "Plan1")
    {
        using var c = Abrir();
        if (NomesDasPastas(c).Any(x => MesmoNome(x.Nome, nome)))
            throw new InvalidOperationException($"Já existe uma planilha chamada \"{nome.Trim()}\".");
        var pasta = Convert.ToInt32(Valor(c, $"INSERT INTO `{TabPastas}` (Nome, CriadaEm, CriadaPor, Versao) VALUES (@n, NOW(), @por, 1); SELECT LAST_INSERT_ID();", ("@n", Cortar(nome, 120)), ("@por", Cortar(MeuNome, 120))));
        var aba = InserirAba(c, pasta, primeiraAba, 0);
        return (pasta, aba);
    }

    private static int InserirAba(MySqlConnection c, int idPasta, string nome, int ordem)
        => Convert.ToInt32(Valor(c, $"INSERT INTO `{TabFolhas}` (IdPasta, Ordem, Nome, CriadaEm, AlteradaEm, Versao) VALUES (@p, @o, @n, NOW(), NOW(), 1); SELECT LAST_INSERT_ID();",
            ("@p", idPasta), ("@o", ordem), ("@n", Cortar(nome, 60))));

    private static void MexeuNaPasta(MySqlConnection c, int idPasta)
        => Executar(c, $"UPDATE `{TabPastas}` SET Versao = Versao + 1 WHERE Id = @p", ("@p", idPasta));

    /// <summary>Cria uma aba nova no fim da planilha.</summary>
    public static int CriarAba(int idPasta, string nome)
    {
        using var c = Abrir();
        // With no live tabs, MAX is NULL and COALESCE makes it -1 + 1 = 0. With orders 0, 1, 2 the
        // new tab gets 3.
        var ordem = Convert.ToInt32(Valor(c, $"SELECT COALESCE(MAX(Ordem), -1) + 1 FROM `{TabFolhas}` WHERE IdPasta = @p AND Excluida = 0", ("@p", idPasta)) ?? 0);
        var id = InserirAba(c, idPasta, nome, ordem);
        MexeuNaPasta(c, idPasta);
        return id;
    }

    /// <summary>Muda o nome de uma aba numa transação só: o nome antigo tem de estar aqui, o novo não pode estar em outra aba — e
    /// toda fórmula da planilha inteira que apontava para o nome antigo passa a apontar para o novo.
    /// <paramref name="quem"/> dá a sessão e o autor gravados nas células reescritas.</summary>
    /// <returns>quantas fórmulas de célula mudaram de texto.</returns>
    public static int RenomearAba(int idPasta, int idAba, string nome, BancoFolha? quem = null)
    {
        nome = Cortar(nome.Trim(), 60);
        // The check is done after the trim and the cut, so a name made only of spaces is refused.
        if (nome.Length == 0) throw new InvalidOperationException("A aba precisa ter um nome.");
        if (nome.IndexOfAny(CaracteresProibidosNaAba.ToCharArray()) >= 0)
            throw new InvalidOperationException("O nome da aba não pode ter  " + string.Join("  ", CaracteresProibidosNaAba.Select(x => x.ToString())));
        // A name starting or ending with a single quote could not be written unambiguously inside
        // a quoted sheet reference in a formula.
        if (nome.StartsWith('\'') || nome.EndsWith('\''))
            throw new InvalidOperationException("O nome da aba não pode começar nem terminar com aspa simples (').");

        using var c = Abrir();
        using var tx = c.BeginTransaction();

        var abas = new List<(int Id, string Nome)>();
        using (var cmd = Cmd(c, $"SELECT Id, Nome FROM `{TabFolhas}` WHERE IdPasta = @p AND Excluida = 0", tx))
        {
            cmd.Parameters.AddWithValue("@p", idPasta);
            using var r = cmd.ExecuteReader();
            while (r.Read()) abas.Add((r.GetInt32(0), r.GetString(1)));
        }
        // For a missing id, FirstOrDefault returns a default tuple whose Nome is null, and that
        // triggers the exception.
        var nomeAntigo = abas.FirstOrDefault(x => x.Id == idAba).Nome
            ?? throw new InvalidOperationException("Essa aba não existe mais (foi excluída?).");
        // The comparison ignores case and surrounding spaces. Renaming a tab to a different case
        // of its own name is allowed, because its own id is skipped.
        if (abas.Any(x => x.Id != idAba && MesmoNome(x.Nome, nome)))
            throw new InvalidOperationException($"Já existe uma aba chamada \"{nome}\" neste arquivo.");

        using (var cmd = Cmd(c, $"UPDATE `{TabFolhas}` SET Nome = @n WHERE Id = @id", tx))
        {
            cmd.Parameters.AddWithValue("@n", nome);
            cmd.Parameters.AddWithValue("@id", idAba);
            cmd.ExecuteNonQuery();
        }
        // o mesmo nome, letra por letra: não há o que reescrever
        var reescritas = string.Equals(nomeAntigo, nome, StringComparison.Ordinal) ? 0
            : ReescreverReferencias(c, tx, idPasta, nomeAntigo, nome, quem);

        // The folder version goes up even when no formula changed, so the other computers see the
        // new tab name.
        using (var cmd = Cmd(c, $"UPDATE `{TabPastas}` SET Versao = Versao + 1 WHERE Id = @p", tx))
        {
            cmd.Parameters.AddWithValue("@p", idPasta);
            cmd.ExecuteNonQuery();
        }
        tx.Commit();
        return reescritas;
    }

    /// <summary>Troca o nome da aba nas referências das fórmulas de toda a planilha. Cada aba mudada ganha versão nova, para quem a
    /// tem aberta em outro computador receber as células reescritas.</summary>
    private static int ReescreverReferencias(MySqlConnection c, MySqlTransaction tx, int idPasta, string de, string para, BancoFolha? quem)
    {
        // só fórmulas com "!" podem apontar para outra aba
        var ondeTem = new List<(int IdAba, int L, int C, string Entrada)>();
        using (var cmd = Cmd(c,
            "SELECT c.IdPlanilha, c.Linha, c.Coluna, c.Entrada FROM `" + TabCelulas + "` c " +
            "JOIN `" + TabFolhas + "` f ON f.Id = c.IdPlanilha " +
            "WHERE f.IdPasta = @p AND f.Excluida = 0 AND c.Entrada LIKE '=%!%'", tx))
        {
            cmd.Parameters.AddWithValue("@p", idPasta);
            using var r = cmd.ExecuteReader();
            while (r.Read())
            {
                var entrada = r.IsDBNull(3) ? "" : r.GetString(3);
                if (entrada.Length < 2 || entrada[0] != '=') continue;
                var novo = '=' + MotorFormulas.RenomearAba(entrada[1..], de, para);
                if (novo != entrada) ondeTem.Add((r.GetInt32(0), r.GetInt32(1), r.GetInt32(2), novo));
            }
        }
        if (ondeTem.Count == 0) return 0;

        // With no quem, AlteradoPor is left empty, so BuscarMudancas treats the rewritten cells as
        // remote for every open session, this one included.
        var v = quem?.Sessao ?? "";
        var nomeDoAutor = Cortar(quem?.Autor ?? MeuNome, 120);
        // uma nova versão por aba mudada — é o que faz quem estiver com ela aberta receber as células
        foreach (var aba in ondeTem.GroupBy(x => x.IdAba))
        {
            long v2;
            // Each affected tab gets its own version, and every cell rewritten in it carries that
            // version. That way Versao > versaoVista finds the cells on the other computers.
            using (var cmd = Cmd(c, $"UPDATE `{TabFolhas}` SET Versao = LAST_INSERT_ID(Versao + 1), AlteradaEm = NOW() WHERE Id = @id", tx))
            {
                cmd.Parameters.AddWithValue("@id", aba.Key);
                cmd.ExecuteNonQuery();
            }
            using (var cmd = Cmd(c, "SELECT LAST_INSERT_ID()", tx)) v2 = Convert.ToInt64(cmd.ExecuteScalar());
            foreach (var (_, l, cl, entrada) in aba)
            {
                using var cmd = Cmd(c, $"UPDATE `{TabCelulas}` SET Entrada = @e, Versao = @v, AlteradoPor = @por, AlteradoNome = @n, AlteradoEm = NOW() " +
                    "WHERE IdPlanilha = @id AND Linha = @l AND Coluna = @co", tx);
                cmd.Parameters.AddWithValue("@e", entrada);
                cmd.Parameters.AddWithValue("@v", v2);
                cmd.Parameters.AddWithValue("@por", v);
                cmd.Parameters.AddWithValue("@n", nomeDoAutor);
                cmd.Parameters.AddWithValue("@id", aba.Key);
                cmd.Parameters.AddWithValue("@l", l);
                cmd.Parameters.AddWithValue("@co", cl);
                cmd.ExecuteNonQuery();
            }
        }
        return ondeTem.Count;
    }

    /// <summary>Apaga a aba (marca como excluída — as linhas continuam no banco).</summary>
    public static void ExcluirAba(int idPasta, int idAba)
    {
        using var c = Abrir();
        var quantas = Convert.ToInt32(Valor(c, $"SELECT COUNT(*) FROM `{TabFolhas}` WHERE IdPasta = @p AND Excluida = 0", ("@p", idPasta)));
        // A folder is never left without a live tab. Deleting the last one is refused.
        if (quantas <= 1) throw new InvalidOperationException("O arquivo precisa ter pelo menos uma aba.");
        Executar(c, $"UPDATE `{TabFolhas}` SET Excluida = 1, Versao = Versao + 1, AlteradaEm = NOW() WHERE Id = @id", ("@id", idAba));
        MexeuNaPasta(c, idPasta);
    }

    /// <summary>Reordena as abas — recebe os ids na nova ordem.</summary>
    public static void OrdenarAbas(int idPasta, List<int> ids)
    {
        using var c = Abrir();
        // The WHERE on IdPasta makes ids from another folder have no effect. Ids left out of the
        // list keep their old Ordem.
        for (var i = 0; i < ids.Count; i++)
            Executar(c, $"UPDATE `{TabFolhas}` SET Ordem = @o WHERE Id = @id AND IdPasta = @p", ("@o", i), ("@id", ids[i]), ("@p", idPasta));
        MexeuNaPasta(c, idPasta);
    }

    /// <summary>Muda o nome da planilha (no "Abrir", para achar depois).</summary>
    public static void RenomearPasta(int idPasta, string nome)
    {
        using var c = Abrir();
        // o mesmo teste de Duplicar e Criar: duas planilhas não ficam com o mesmo nome no "Abrir"
        if (NomesDasPastas(c).Any(x => x.Id != idPasta && MesmoNome(x.Nome, nome)))
            throw new InvalidOperationException($"Já existe uma planilha chamada \"{nome.Trim()}\".");
        Executar(c, $"UPDATE `{TabPastas}` SET Nome = @n, Versao = Versao + 1 WHERE Id = @p", ("@n", Cortar(nome, 120)), ("@p", idPasta));
    }

    /// <summary>Uma cópia da planilha: todas as abas (na mesma ordem), com as fórmulas das células e os tamanhos de coluna/linha.
    /// Os nomes das abas ficam iguais, então as referências de uma aba à outra continuam apontando para as abas da cópia (sem
    /// reescrever as fórmulas).</summary>
    public static (int IdPasta, string Nome) DuplicarPasta(int idOrigem)
    {
        using var c = Abrir();
        using var tx = c.BeginTransaction();
        string? nome = null;
        using (var cmd = Cmd(c, $"SELECT Nome FROM `{TabPastas}` WHERE Id = @p AND Excluida = 0", tx))
        {
            cmd.Parameters.AddWithValue("@p", idOrigem);
            nome = cmd.ExecuteScalar() as string;
        }
        if (nome is null) throw new InvalidOperationException("A planilha copiada não existe mais (foi excluída em outro computador).");

        var nomes = NomesDasPastas(c, tx);
        // 100 characters plus " - cópia (n)" fit within the 120 of the column. For example,
        // "Vendas" gives "Vendas - cópia", then "Vendas - cópia (2)", "(3)" and so on.
        var nomeBase = Cortar(nome.Trim(), 100);          // deixa lugar para o " - cópia (n)" dentro dos 120
        var novo = nomeBase + " - cópia";
        // The loop reads the names already taken in this transaction. Each candidate is checked
        // with the same rule as MesmoNome.
        for (var i = 2; nomes.Any(x => MesmoNome(x.Nome, novo)); i++) novo = $"{nomeBase} - cópia ({i})";

        int novoId;
        using (var cmd = Cmd(c, $"INSERT INTO `{TabPastas}` (Nome, CriadaEm, CriadaPor, Versao) VALUES (@n, NOW(), @por, 1); SELECT LAST_INSERT_ID();", tx))
        {
            cmd.Parameters.AddWithValue("@n", Cortar(novo, 120));
            cmd.Parameters.AddWithValue("@por", Cortar(MeuNome, 120));
            novoId = Convert.ToInt32(cmd.ExecuteScalar());
        }

        // cada aba ganha uma Id nova e leva junto as células e os tamanhos ligados à Id antiga, como quem acabou de ser criado:
        // versão 1, sessão de ninguém, a data e quem copiou.
        var abas = new List<(int Id, int Ordem, string Nome, int CongelarLinhas, int CongelarColunas, string? Impressao)>();
        using (var cmd = Cmd(c, $"SELECT Id, Ordem, Nome, CongelarLinhas, CongelarColunas, Impressao FROM `{TabFolhas}` WHERE IdPasta = @p AND Excluida = 0 ORDER BY Ordem, Id", tx))
        {
            cmd.Parameters.AddWithValue("@p", idOrigem);
            using var r = cmd.ExecuteReader();
            while (r.Read()) abas.Add((r.GetInt32(0), r.GetInt32(1), r.GetString(2), r.GetInt32(3), r.GetInt32(4), r.IsDBNull(5) ? null : r.GetString(5)));
        }
        foreach (var (velha, ordem, anome, congelarL, congelarC, impressao) in abas)
        {
            int nova;
            using (var cmd = Cmd(c, $"INSERT INTO `{TabFolhas}` (IdPasta, Ordem, Nome, CriadaEm, AlteradaEm, Versao, CongelarLinhas, CongelarColunas, Impressao) VALUES (@p, @o, @n, NOW(), NOW(), 1, @cl, @cc, @imp); SELECT LAST_INSERT_ID();", tx))
            {
                cmd.Parameters.AddWithValue("@p", novoId);
                cmd.Parameters.AddWithValue("@o", ordem);
                cmd.Parameters.AddWithValue("@n", Cortar(anome, 120));
                cmd.Parameters.AddWithValue("@cl", congelarL);
                cmd.Parameters.AddWithValue("@cc", congelarC);
                cmd.Parameters.AddWithValue("@imp", (object?)impressao ?? DBNull.Value);
                nova = Convert.ToInt32(cmd.ExecuteScalar());
            }
            // The copied cells get Versao 1 and an empty AlteradoPor, as if they had just been
            // created by someone who copied them.
            using (var cmd = Cmd(c, $"INSERT INTO `{TabCelulas}` (IdPlanilha, Linha, Coluna, Entrada, Estilo, Versao, AlteradoPor, AlteradoNome, AlteradoEm) SELECT @novo, Linha, Coluna, Entrada, Estilo, 1, '', @por, NOW() FROM `{TabCelulas}` WHERE IdPlanilha = @velha", tx))
            {
                cmd.Parameters.AddWithValue("@novo", nova);
                cmd.Parameters.AddWithValue("@velha", velha);
                cmd.Parameters.AddWithValue("@por", Cortar(MeuNome, 120));
                cmd.ExecuteNonQuery();
            }
            using (var cmd = Cmd(c, $"INSERT INTO `{TabTamanhos}` (IdPlanilha, Tipo, Indice, Tamanho, Versao, AlteradoPor) SELECT @novo, Tipo, Indice, Tamanho, 1, '' FROM `{TabTamanhos}` WHERE IdPlanilha = @velha", tx))
            {
                cmd.Parameters.AddWithValue("@novo", nova);
                cmd.Parameters.AddWithValue("@velha", velha);
                cmd.ExecuteNonQuery();
            }
        }
        tx.Commit();
        return (novoId, Cortar(novo, 120));
    }

    /// <summary>Manda para a lixeira a planilha e todas as abas dela.</summary>
    public static void ExcluirPasta(int idPasta)
    {
        using var c = Abrir();
        // The tabs go first and each gets a new version, so computers with a tab open see Excluida
        // on their next BuscarMudancas.
        Executar(c, $"UPDATE `{TabFolhas}` SET Excluida = 1, Versao = Versao + 1, AlteradaEm = NOW() WHERE IdPasta = @p", ("@p", idPasta));
        Executar(c, $"UPDATE `{TabPastas}` SET Excluida = 1, Versao = Versao + 1 WHERE Id = @p", ("@p", idPasta));
    }

    public static EstadoPasta? Estado(int idPasta)
    {
        using var c = Abrir();
        string nome; long versao; bool excluida;
        using (var cmd = Cmd(c, $"SELECT Nome, Versao, Excluida FROM `{TabPastas}` WHERE Id = @p"))
        {
            cmd.Parameters.AddWithValue("@p", idPasta);
            using var r = cmd.ExecuteReader();
            // null means the folder does not exist. A folder deleted in the database still comes
            // back, with excluida = true.
            if (!r.Read()) return null;
            (nome, versao, excluida) = (r.GetString(0), r.GetInt64(1), r.GetBoolean(2));
        }
        var abas = new List<ResumoAba>();
        using (var cmd = Cmd(c, $"SELECT Id, Nome, Ordem FROM `{TabFolhas}` WHERE IdPasta = @p AND Excluida = 0 ORDER BY Ordem, Id"))
        {
            cmd.Parameters.AddWithValue("@p", idPasta);
            using var r = cmd.ExecuteReader();
            while (r.Read()) abas.Add(new ResumoAba(r.GetInt32(0), r.GetString(1), r.GetInt32(2)));
        }
        return new EstadoPasta(nome, versao, excluida, abas);
    }

    public static Dictionary<int, long> VersoesDasAbas(int idPasta)
    {
        using var c = Abrir();
        using var cmd = Cmd(c, $"SELECT Id, Versao FROM `{TabFolhas}` WHERE IdPasta = @p AND Excluida = 0");
        cmd.Parameters.AddWithValue("@p", idPasta);
        using var r = cmd.ExecuteReader();
        var d = new Dictionary<int, long>();
        while (r.Read()) d[r.GetInt32(0)] = r.GetInt64(1);
        return d;
    }

    public static (long Versao, int Estrutura) VersaoDaAba(int idAba)
    {
        using var c = Abrir();
        using var cmd = Cmd(c, $"SELECT Versao, Estrutura FROM `{TabFolhas}` WHERE Id = @id AND Excluida = 0");
        cmd.Parameters.AddWithValue("@id", idAba);
        using var r = cmd.ExecuteReader();
        // (-1, -1) stands for a deleted or missing tab. Real versions start at 1 and Estrutura
        // starts at 0, so the pair cannot be confused with a real one.
        return r.Read() ? (r.GetInt64(0), r.GetInt32(1)) : (-1, -1);
    }

    /// <summary>Nome do tipo <c>Plan1</c>, sem conflito com as que já existem.</summary>
    public static string NomeNovaAba(IEnumerable<string> existentes)
    {
        var usados = new HashSet<string>(existentes, StringComparer.OrdinalIgnoreCase);
        var n = 1;
        while (usados.Contains("Plan" + n)) n++;
        return "Plan" + n;
    }

    /// <summary>As abas da planilha desta aba, montadas no <see cref="Carregar"/>.</summary>
    public AbasDaPasta? Abas { get; private set; }

    /// <summary>A versão com que a aba foi lida, para o <see cref="Gravar"/> não regravar o que outro computador já passou.</summary>
    internal long VersaoLida { get { lock (trava) return versaoVista; } }

    public Folha Carregar() { var f = LerAba(); Abas = f.Pasta = new AbasDaPasta(IdPasta, Id, f); return f; }
    internal Folha LerAba()
    {
        using var c = Abrir();
        var f = new Folha();
        using (var cmd = Cmd(c, $"SELECT Nome, Versao, CongelarLinhas, CongelarColunas, Estrutura, UltimaEstrutura, Impressao FROM `{TabFolhas}` WHERE Id = @id AND Excluida = 0"))
        {
            cmd.Parameters.AddWithValue("@id", Id);
            using var r = cmd.ExecuteReader();
            if (!r.Read()) throw new InvalidOperationException("Essa aba não existe mais (foi excluída?).");
            f.Nome = r.GetString(0);
            // The version and structure are read under the same lock. RecarregarComPendentes
            // compares estruturaVista before and after Carregar.
            lock (trava) { versaoVista = r.GetInt64(1); estruturaVista = r.GetInt32(4); ultimaEstrutura = r.GetString(5); }
            f.CongelarLinhas = r.GetInt32(2);
            f.CongelarColunas = r.GetInt32(3);
            var impressao = r.IsDBNull(6) ? null : r.GetString(6);
            f.Impressao = ConfigImpressaoAba.DeTexto(impressao);
            // versaoImpressao = 0 means that any later print setup, at any version, can be
            // accepted.
            lock (trava) { impressaoVista = impressao; versaoImpressao = 0; }
        }
        using (var cmd = Cmd(c, $"SELECT Linha, Coluna, Entrada, Estilo FROM `{TabCelulas}` WHERE IdPlanilha = @id"))
        {
            cmd.Parameters.AddWithValue("@id", Id);
            using var r = cmd.ExecuteReader();
            while (r.Read())
            {
                var entrada = r.IsDBNull(2) ? "" : r.GetString(2);
                var estilo = r.GetString(3);
                // A cell with no text and no style is not loaded. Rows like that are left behind
                // by cleared cells.
                if (entrada.Length == 0 && estilo.Length == 0) continue;
                f.Gravar(r.GetInt32(0), r.GetInt32(1), entrada, EstiloCelula.DeTexto(estilo));
            }
        }
        using (var cmd = Cmd(c, $"SELECT Tipo, Indice, Tamanho FROM `{TabTamanhos}` WHERE IdPlanilha = @id"))
        {
            cmd.Parameters.AddWithValue("@id", Id);
            using var r = cmd.ExecuteReader();
            while (r.Read())
                if (r.GetString(0) == "C") f.DefinirLargura(r.GetInt32(1), r.GetInt32(2));
                else f.DefinirAltura(r.GetInt32(1), r.GetInt32(2));
        }
        return f;
    }

    /// <summary>Relê a aba do banco e aplica por cima o que ainda está pendente aqui.
    ///
    /// Se a estrutura mudou (outro inseriu ou excluiu linha/coluna) numa só operação conhecida, leva o pendente para o endereço
    /// novo; se não dá para saber o que mudou, o pendente é descartado. Devolve quantos pendentes se perderam e o movimento, para
    /// quem chama levar a seleção junto.</summary>
    public (Folha Folha, int Ajustadas, (char Eixo, int Pos, int Qtd)? Movimento) RecarregarComPendentes()
    {
        // recarregar e gravar nunca se atropelam
        lock (travaGravar)
        {
            int estruAntes;
            lock (trava) estruAntes = estruturaVista;
            var folha = Carregar();
            Dictionary<long, (int L, int C, string Entrada, string Estilo)> pend;
            Dictionary<(char Tipo, int Indice), int> tam;
            int novaEstru; string ultimEstru;
            lock (trava) { pend = new(pendCel); tam = new(pendTam); novaEstru = estruturaVista; ultimEstru = ultimaEstrutura; }

            // só uma operação de estrutura entre a leitura antiga e esta dá para refazer no pendente
            (char Eixo, int Pos, int Qtd)? mov = novaEstru == estruAntes + 1 && LerOperacao(ultimEstru) is { } lida ? lida : null;

            var ajustadas = 0;
            if (novaEstru != estruAntes)
            {
                var celulas = new Dictionary<long, (int L, int C, string Entrada, string Estilo)>();
                var tamanhos = new Dictionary<(char Tipo, int Indice), int>();
                if (mov is { } m)
                {
                    foreach (var (_, d) in pend)
                    {
                        // NovaPosicao is given the coordinate on the axis that moved. The other
                        // coordinate of the cell stays the same.
                        var nova = Folha.NovaPosicao(m.Eixo, m.Eixo == 'L' ? d.L : d.C, m.Pos, m.Qtd);
                        if (nova < 0) { ajustadas++; continue; }                     // onde estava não existe mais: some
                        var linha = m.Eixo == 'L' ? nova : d.L;
                        var coluna = m.Eixo == 'C' ? nova : d.C;
                        // os endereços da fórmula acompanham a linha/coluna que entrou ou saiu
                        var entrada = d.Entrada.Length > 1 && d.Entrada[0] == '='
                            ? "=" + MotorFormulas.AjustarEstrutura(d.Entrada[1..], m.Eixo, m.Pos, m.Qtd, folha.Nome)
                            : d.Entrada;
                        celulas[Folha.Chave(linha, coluna)] = (linha, coluna, entrada, d.Estilo);
                    }
                    foreach (var ((tipo, indice), tamanho) in tam)
                    {
                        var novo = tipo == m.Eixo ? Folha.NovaPosicao(m.Eixo, indice, m.Pos, m.Qtd) : indice;
                        if (novo >= 0) tamanhos[(tipo, novo)] = tamanho;
                    }
                }
                else
                {
                    // a estrutura mudou por um caminho que não dá para refazer: o pendente não tem mais endereço certo
                    ajustadas = pend.Count + tam.Count;
                }
                lock (trava)
                {
                    pendCel.Clear();
                    foreach (var (chave, celula) in celulas) pendCel[chave] = celula;
                    pendTam.Clear();
                    foreach (var (chave, tamanho) in tamanhos) pendTam[chave] = tamanho;
                }
                pend = celulas;
            }
            lock (trava)
            {
                if (pendImpressao is not null)
                {
                    // Without a structure change, the pending print setup is put back over the one
                    // just read, so it survives the reload.
                    if (novaEstru == estruAntes)
                        folha.Impressao = ConfigImpressaoAba.DeTexto(pendImpressao);
                    else if (mov is { } m)
                    {
                        folha.Impressao = ConfigImpressaoAba.DeTexto(pendImpressao).Andar(m.Eixo, m.Pos, m.Qtd);
                        // The shifted print setup replaces the pending text, so that the next
                        // Gravar sends the shifted version and not the old addresses.
                        pendImpressao = folha.Impressao.ParaTexto();
                    }
                    else
                    {
                        pendImpressao = null;
                        ajustadas++;
                    }
                }
            }
            foreach (var (_, d) in pend)
                folha.Gravar(d.L, d.C, d.Entrada, EstiloCelula.DeTexto(d.Estilo));
            lock (trava)
            {
                // This goes over pendTam and not tam: after a remap, pendTam already holds the new
                // indices.
                foreach (var ((tipo, indice), tamanho) in pendTam)
                    if (tipo == 'C') folha.DefinirLargura(indice, tamanho);
                    else folha.DefinirAltura(indice, tamanho);
            }
            return (folha, ajustadas, mov);
        }
    }

    private static string TextoOperacao(char eixo, int pos, int qtd) => $"{eixo};{pos};{qtd}";
    // o que não estiver no formato não derruba a leitura
    private static (char Eixo, int Pos, int Qtd)? LerOperacao(string s)
    {
        var partes = s.Split(';');
        if (partes.Length != 3 || partes[0].Length != 1 || !int.TryParse(partes[1], out var pos) || !int.TryParse(partes[2], out var qtd)) return null;
        return (partes[0][0], pos, qtd);
    }

    /// <summary>
    /// Each congelar, name and print setup counts as one pending item, whatever it holds.
    /// </summary>
    public int Pendentes { get { lock (trava) return pendCel.Count + pendTam.Count + (pendCongelar is not null ? 1 : 0) + (pendNome is not null ? 1 : 0) + (pendImpressao is not null ? 1 : 0); } }

    /// <summary>Guarda as células mudadas para o próximo <see cref="Gravar"/>.</summary>
    public void Guardar(IEnumerable<MudancaCelula> m)
    {
        // The key is the cell address. Editing the same cell again before Gravar keeps only the
        // last value.
        lock (trava) foreach (var d in m) pendCel[Folha.Chave(d.L, d.C)] = (d.L, d.C, d.Entrada, d.Estilo.ParaTexto());
    }
    /// <summary>Guarda as larguras de coluna e alturas de linha mudadas para o próximo <see cref="Gravar"/>.</summary>
    public void Guardar(IEnumerable<MudancaTamanho> m)
    {
        lock (trava) foreach (var d in m) pendTam[(d.Tipo, d.Indice)] = d.Depois;
    }
    /// <summary>O congelar é da aba, não da célula: o próximo <see cref="Gravar"/> leva junto.</summary>
    public void GuardarCongelar(int linhas, int colunas) { lock (trava) pendCongelar = (linhas, colunas); }
    /// <summary>
    /// The cut to 60 matches the limit used by InserirAba and RenomearAba.
    /// </summary>
    public void GuardarNome(string nome) { lock (trava) pendNome = Cortar(nome, 60); }
    /// <summary>A página de impressão é da aba: o próximo <see cref="Gravar"/> leva junto.</summary>
    public void GuardarImpressao(ConfigImpressaoAba cfg) { lock (trava) pendImpressao = cfg.ParaTexto(); }
    /// <summary>Grava o que está pendente; uma gravação de cada vez.</summary>
    public void Gravar()
    {
        lock (travaGravar) GravarAgora();
    }

    private void GravarAgora()
    {
        Dictionary<long, (int L, int C, string Entrada, string Estilo)> celPend;
        Dictionary<(char Tipo, int Indice), int> tamPend;
        (int Linhas, int Colunas)? congelarPend;
        string? nomePend;
        string? impressaoPend;
        int estruVista;
        lock (trava)
        {
            if (pendCel.Count == 0 && pendTam.Count == 0 && pendCongelar is null && pendNome is null && pendImpressao is null) return;
            // The copies are taken under the memory lock, but the database work runs outside it,
            // so Guardar can keep adding edits during the write.
            celPend = new(pendCel);                        // cópia: o que chegar durante a gravação fica para a próxima
            tamPend = new(pendTam);
            congelarPend = pendCongelar;
            nomePend = pendNome;
            impressaoPend = pendImpressao;
            estruVista = estruturaVista;
        }

        using var c = Abrir();
        using var tx = c.BeginTransaction();
        long versao;
        // LAST_INSERT_ID(expr) stores the new version in this connection's session. That gives the
        // number this write actually got, even if other computers increment Versao at the same
        // moment.
        using (var cmd = Cmd(c, $"UPDATE `{TabFolhas}` SET Versao = LAST_INSERT_ID(Versao + 1), AlteradaEm = NOW() WHERE Id = @id AND Excluida = 0", tx))
        {
            cmd.Parameters.AddWithValue("@id", Id);
            if (cmd.ExecuteNonQuery() == 0) throw new InvalidOperationException("a aba foi excluída em outro computador");
        }
        // a estrutura mudou desde a leitura: as coordenadas guardadas aqui já não valem
        using (var cmd = Cmd(c, $"SELECT LAST_INSERT_ID(), Estrutura FROM `{TabFolhas}` WHERE Id = @id", tx))
        {
            cmd.Parameters.AddWithValue("@id", Id);
            using var r = cmd.ExecuteReader();
            r.Read();
            versao = Convert.ToInt64(r.GetValue(0));
            // Cell coordinates in the pending edits were taken against estruVista. If Estrutura
            // moved on, the exception leaves the transaction uncommitted, so disposing it discards
            // the version bump, and the pending edits stay in place for RecarregarComPendentes.
            if (r.GetInt32(1) != estruVista) throw new EstruturaMudouException();
        }
        GravarCelulas(c, tx, celPend.Values, versao);
        // Rows are sent 300 at a time, which keeps the number of parameters per command bounded.
        // With 300 rows that is 900 size parameters, plus the common ones.
        foreach (var chunk in tamPend.ToArray().Chunk(300))
        {
            var sql = new System.Text.StringBuilder($"INSERT INTO `{TabTamanhos}` (IdPlanilha, Tipo, Indice, Tamanho, Versao, AlteradoPor) VALUES ");
            using var cmd = Cmd(c, "", tx);
            for (var i = 0; i < chunk.Length; i++)
            {
                if (i > 0) sql.Append(',');
                sql.Append($"(@id,@t{i},@i{i},@z{i},@v,@p)");
                cmd.Parameters.AddWithValue($"@t{i}", chunk[i].Key.Tipo.ToString());
                cmd.Parameters.AddWithValue($"@i{i}", chunk[i].Key.Indice);
                cmd.Parameters.AddWithValue($"@z{i}", chunk[i].Value);
            }
            // ON DUPLICATE KEY turns the insert into an update when the (IdPlanilha, Tipo, Indice)
            // key already exists.
            sql.Append(" ON DUPLICATE KEY UPDATE Tamanho = VALUES(Tamanho), Versao = VALUES(Versao), AlteradoPor = VALUES(AlteradoPor)");
            cmd.CommandText = sql.ToString();
            cmd.Parameters.AddWithValue("@id", Id);
            cmd.Parameters.AddWithValue("@v", versao);
            cmd.Parameters.AddWithValue("@p", Sessao);
            cmd.ExecuteNonQuery();
        }
        if (congelarPend is not null || nomePend is not null || impressaoPend is not null)
        {
            var sets = new List<string>();
            if (congelarPend is not null) sets.Add("CongelarLinhas = @cl, CongelarColunas = @cc");
            if (nomePend is not null) sets.Add("Nome = @nome");
            if (impressaoPend is not null) sets.Add("Impressao = @imp");
            using var cmd = Cmd(c, $"UPDATE `{TabFolhas}` SET {string.Join(", ", sets)} WHERE Id = @id", tx);
            cmd.Parameters.AddWithValue("@id", Id);
            if (congelarPend is not null) { cmd.Parameters.AddWithValue("@cl", congelarPend.Value.Linhas); cmd.Parameters.AddWithValue("@cc", congelarPend.Value.Colunas); }
            if (nomePend is not null) cmd.Parameters.AddWithValue("@nome", nomePend);
            if (impressaoPend is not null) cmd.Parameters.AddWithValue("@imp", impressaoPend);
            cmd.ExecuteNonQuery();
        }
        tx.Commit();

        lock (trava)
        {
            // só sai do pendente o que não mudou de novo enquanto gravava
            foreach (var (chave, celula) in celPend)
                if (pendCel.TryGetValue(chave, out var agora) && agora == celula)
                    pendCel.Remove(chave);
            foreach (var m in tamPend)
                if (pendTam.TryGetValue(m.Key, out var agora) && agora == m.Value) pendTam.Remove(m.Key);
            // The comparison is by value. A congelar, name or print setup set again to the same
            // value during the write counts as sent.
            if (pendCongelar == congelarPend) pendCongelar = null;
            if (pendNome == nomePend) pendNome = null;
            if (pendImpressao == impressaoPend) pendImpressao = null;
            if (impressaoPend is not null) { impressaoVista = impressaoPend; versaoImpressao = versao; }
            // Only a version exactly one past the last one seen can be taken as our own. If
            // another computer wrote in between (say seen 7, written 9), versaoVista stays at 7 so
            // BuscarMudancas still fetches version 8.
            if (versao == versaoVista + 1) versaoVista = versao;               // se outro gravou no meio, a versão fica para o BuscarMudancas
        }
    }

    private void GravarCelulas(MySqlConnection c, MySqlTransaction tx, IEnumerable<(int L, int C, string Entrada, string Estilo)> celulas, long versao)
    {
        foreach (var chunk in celulas.Chunk(300))
        {
            var sql = new System.Text.StringBuilder($"INSERT INTO `{TabCelulas}` (IdPlanilha, Linha, Coluna, Entrada, Estilo, Versao, AlteradoPor, AlteradoNome, AlteradoEm) VALUES ");
            using var cmd = Cmd(c, "", tx);
            for (var i = 0; i < chunk.Length; i++)
            {
                if (i > 0) sql.Append(',');
                // @id, @v, @p and @n are shared by every row in the batch. Only address, text and
                // style get their own numbered parameters.
                sql.Append($"(@id,@l{i},@c{i},@e{i},@s{i},@v,@p,@n,NOW())");
                cmd.Parameters.AddWithValue($"@l{i}", chunk[i].L);
                cmd.Parameters.AddWithValue($"@c{i}", chunk[i].C);
                cmd.Parameters.AddWithValue($"@e{i}", chunk[i].Entrada);
                cmd.Parameters.AddWithValue($"@s{i}", chunk[i].Estilo);
            }
            sql.Append(" ON DUPLICATE KEY UPDATE Entrada = VALUES(Entrada), Estilo = VALUES(Estilo), Versao = VALUES(Versao), AlteradoPor = VALUES(AlteradoPor), AlteradoNome = VALUES(AlteradoNome), AlteradoEm = VALUES(AlteradoEm)");
            cmd.CommandText = sql.ToString();
            cmd.Parameters.AddWithValue("@id", Id);
            cmd.Parameters.AddWithValue("@v", versao);
            cmd.Parameters.AddWithValue("@p", Sessao);
            cmd.Parameters.AddWithValue("@n", Cortar(Autor, 120));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>Insere (<c>qtd &gt; 0</c>) ou exclui (<c>qtd &lt; 0</c>) linhas ou colunas a partir de <c>pos</c>, numa transação:
    /// grava antes o que estava pendente, desloca as células e os tamanhos no banco e grava as fórmulas já ajustadas. Falha com
    /// <see cref="EstruturaMudouException"/> se outro computador mudou a estrutura desde a leitura.
    /// <c>congelarLinhas</c>/<c>congelarColunas</c> vêm já ajustados pela operação; <c>impressao</c> nulo mantém a gravada.</summary>
    public void GravarEstrutura(char eixo, int pos, int qtd, List<(int L, int C, string Entrada, EstiloCelula Estilo)> formulas, int congelarLinhas, int congelarColunas, ConfigImpressaoAba? impressao = null)
    {
        // qtd = 0 or an unknown axis does nothing at all: no version bump and no write of pending
        // edits.
        if (qtd == 0 || eixo is not ('C' or 'L')) return;
        lock (travaGravar)
        {
            // The pending edits are written first, at their old addresses. The shift below then
            // moves them together with the rest of the cells.
            GravarAgora();                                  // o que estava pendente vai antes, no endereço de antes
            int estruAntes;
            lock (trava) estruAntes = estruturaVista;
            using var c = Abrir();
            using var tx = c.BeginTransaction();

            void CmdSql(string sql, int a, int b = 0)
            {
                using var cmd = Cmd(c, sql, tx);
                cmd.Parameters.AddWithValue("@id", Id);
                cmd.Parameters.AddWithValue("@t", eixo.ToString());
                cmd.Parameters.AddWithValue("@a", a);
                cmd.Parameters.AddWithValue("@b", b);
                cmd.ExecuteNonQuery();
            }

            // trava a linha da aba até o fim da transação
            using (var cmd = Cmd(c, $"SELECT Estrutura, Excluida FROM `{TabFolhas}` WHERE Id = @id FOR UPDATE", tx))
            {
                cmd.Parameters.AddWithValue("@id", Id);
                using var r = cmd.ExecuteReader();
                if (!r.Read() || r.GetBoolean(1)) throw new InvalidOperationException("a aba foi excluída em outro computador");
                // estruAntes is the structure this session read. Any other value means the
                // addresses in formulas and in the other arguments no longer match the database.
                if (r.GetInt32(0) != estruAntes) throw new EstruturaMudouException();
            }
            // LAST_INSERT_ID(expr) guarda a versão nova na sessão: o SELECT logo depois a lê
            using (var cmd = Cmd(c, $"UPDATE `{TabFolhas}` SET Versao = LAST_INSERT_ID(Versao + 1), Estrutura = Estrutura + 1, UltimaEstrutura = @op, CongelarLinhas = @cl, CongelarColunas = @cc, Impressao = COALESCE(@imp, Impressao), AlteradaEm = NOW() WHERE Id = @id", tx))
            {
                cmd.Parameters.AddWithValue("@id", Id);
                cmd.Parameters.AddWithValue("@imp", (object?)impressao?.ParaTexto() ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@op", TextoOperacao(eixo, pos, qtd));
                cmd.Parameters.AddWithValue("@cl", congelarLinhas);
                cmd.Parameters.AddWithValue("@cc", congelarColunas);
                cmd.ExecuteNonQuery();
            }
            long versao;
            using (var cmd = Cmd(c, "SELECT LAST_INSERT_ID()", tx)) versao = Convert.ToInt64(cmd.ExecuteScalar());

            var c0 = eixo == 'L' ? "Linha" : "Coluna";
            // o teto do eixo: ao inserir, o que passaria dele some
            var total = eixo == 'L' ? Folha.MaxLinhas : Folha.MaxColunas;
            if (qtd > 0)
            {
                // Anything that would be pushed past the end of the axis is removed first. With
                // 702 columns and qtd = 3, columns 699 and above are deleted before the shift.
                CmdSql($"DELETE FROM `{TabCelulas}` WHERE IdPlanilha = @id AND `{c0}` >= @a", total - qtd);
                // The rows are shifted from the highest index down, so no row lands on a
                // (IdPlanilha, Linha, Coluna) key that is still occupied. In ascending order,
                // moving column 5 to 6 would hit the existing column 6 before it had moved.
                CmdSql($"UPDATE `{TabCelulas}` SET `{c0}` = `{c0}` + @b WHERE IdPlanilha = @id AND `{c0}` >= @a ORDER BY `{c0}` DESC", pos, qtd);
                CmdSql($"DELETE FROM `{TabTamanhos}` WHERE IdPlanilha = @id AND Tipo = @t AND Indice >= @a", total - qtd);
                CmdSql($"UPDATE `{TabTamanhos}` SET Indice = Indice + @b WHERE IdPlanilha = @id AND Tipo = @t AND Indice >= @a ORDER BY Indice DESC", pos, qtd);
            }
            else
            {
                var q = -qtd;
                CmdSql($"DELETE FROM `{TabCelulas}` WHERE IdPlanilha = @id AND `{c0}` >= @a AND `{c0}` < @b", pos, pos + q);
                // When deleting, the shift goes down in ascending order for the same reason: each
                // target slot has already been emptied by the DELETE just above or by the row
                // moved before it.
                CmdSql($"UPDATE `{TabCelulas}` SET `{c0}` = `{c0}` - @b WHERE IdPlanilha = @id AND `{c0}` >= @a ORDER BY `{c0}`", pos + q, q);
                CmdSql($"DELETE FROM `{TabTamanhos}` WHERE IdPlanilha = @id AND Tipo = @t AND Indice >= @a AND Indice < @b", pos, pos + q);
                CmdSql($"UPDATE `{TabTamanhos}` SET Indice = Indice - @b WHERE IdPlanilha = @id AND Tipo = @t AND Indice >= @a ORDER BY Indice", pos + q, q);
            }
            GravarCelulas(c, tx, formulas.Select(f => (f.L, f.C, f.Entrada, f.Estilo.ParaTexto())), versao);
            tx.Commit();

            lock (trava)
            {
                // The structure counter is set from estruAntes, not reread from the database. The
                // FOR UPDATE lock guarantees that no other change slipped in between.
                estruturaVista = estruAntes + 1;
                ultimaEstrutura = TextoOperacao(eixo, pos, qtd);
                if (impressao is not null) { impressaoVista = impressao.ParaTexto(); versaoImpressao = versao; }
                if (versao == versaoVista + 1) versaoVista = versao;
            }
        }
    }

    /// <summary>As mudanças que outros computadores gravaram desde a última versão vista aqui. Nulo quando não há nada novo;
    /// com a estrutura mudada, só avisa, para a aba ser recarregada inteira.</summary>
    public MudancasRemotas? BuscarMudancas()
    {
        using var c = Abrir();
        long versao; int congelarLinhas, congelarColunas, estrutura; string nome; bool excluida; string? impressao;
        using (var cmd = Cmd(c, $"SELECT Versao, CongelarLinhas, CongelarColunas, Nome, Excluida, Estrutura, Impressao FROM `{TabFolhas}` WHERE Id = @id"))
        {
            cmd.Parameters.AddWithValue("@id", Id);
            using var r = cmd.ExecuteReader();
            if (!r.Read())
                return new([], [], 0, 0, "", true, false, null);      // a aba sumiu do banco
            (versao, congelarLinhas, congelarColunas, nome, excluida, estrutura, impressao) =
                (r.GetInt64(0), r.GetInt32(1), r.GetInt32(2), r.GetString(3), r.GetBoolean(4), r.GetInt32(5), r.IsDBNull(6) ? null : r.GetString(6));
        }
        long versaoAntes;
        lock (trava)
        {
            versaoAntes = versaoVista;
            // After a structure change the cell deltas cannot be applied by address. Only the flag
            // for a full reload goes back, with empty lists.
            if (estrutura != estruturaVista && !excluida) return new([], [], congelarLinhas, congelarColunas, nome, false, true, null);
        }
        // No newer version and the tab still exists: null tells the caller that nothing changed.
        if (versao <= versaoAntes && !excluida) return null;

        var mudadas = new List<(int L, int C, string Entrada, EstiloCelula Estilo, string Autor)>();
        // AlteradoPor <> Sessao skips this session's own writes, which the screen already shows.
        // Versao > versaoAntes picks up only what came after the last version seen.
        using (var cmd = Cmd(c, $"SELECT Linha, Coluna, Entrada, Estilo, AlteradoNome FROM `{TabCelulas}` WHERE IdPlanilha = @id AND Versao > @v AND AlteradoPor <> @p"))
        {
            cmd.Parameters.AddWithValue("@id", Id);
            cmd.Parameters.AddWithValue("@v", versaoAntes);
            cmd.Parameters.AddWithValue("@p", Sessao);
            using var r = cmd.ExecuteReader();
            while (r.Read()) mudadas.Add((r.GetInt32(0), r.GetInt32(1), r.IsDBNull(2) ? "" : r.GetString(2), EstiloCelula.DeTexto(r.GetString(3)), r.GetString(4)));
        }
        var movidas = new List<(char Tipo, int Indice, int Tamanho)>();
        using (var cmd = Cmd(c, $"SELECT Tipo, Indice, Tamanho FROM `{TabTamanhos}` WHERE IdPlanilha = @id AND Versao > @v AND AlteradoPor <> @p"))
        {
            cmd.Parameters.AddWithValue("@id", Id);
            cmd.Parameters.AddWithValue("@v", versaoAntes);
            cmd.Parameters.AddWithValue("@p", Sessao);
            using var r = cmd.ExecuteReader();
            while (r.Read()) movidas.Add((r.GetString(0)[0], r.GetInt32(1), r.GetInt32(2)));
        }
        lock (trava)
        {
            // a estrutura mudou enquanto lia: o que veio pode estar no endereço errado
            if (estruturaVista != estrutura) return new([], [], congelarLinhas, congelarColunas, nome, false, true, null);
            // Math.Max keeps versaoVista from going backwards when a write here already moved it
            // past the version read at the top of this method.
            versaoVista = Math.Max(versaoVista, versao);
            // o que ainda está pendente aqui prevalece sobre o que veio
            mudadas.RemoveAll(m => pendCel.ContainsKey(Folha.Chave(m.L, m.C)));
            movidas.RemoveAll(m => pendTam.ContainsKey((m.Tipo, m.Indice)));
            if (pendCongelar is not null) (congelarLinhas, congelarColunas) = pendCongelar.Value;
            if (pendNome is not null) nome = pendNome;
            // a impressão só volta quando é nova e não há uma pendente aqui
            if (pendImpressao is not null || versao < versaoImpressao || impressao == impressaoVista) impressao = null;
            else impressaoVista = impressao;
        }
        return new(mudadas, movidas, congelarLinhas, congelarColunas, nome, excluida, false, impressao);
    }

    // ---- quem está em que célula ----------------------------------------

    // um tom por nome: cada pessoa aparece com a mesma cor em todo lugar
    private static readonly System.Drawing.Color[] Cores =
    [
        System.Drawing.Color.FromArgb(234, 88, 12), System.Drawing.Color.FromArgb(22, 163, 74), System.Drawing.Color.FromArgb(147, 51, 234),
        System.Drawing.Color.FromArgb(219, 39, 119), System.Drawing.Color.FromArgb(14, 165, 233), System.Drawing.Color.FromArgb(202, 138, 4),
        System.Drawing.Color.FromArgb(220, 38, 38), System.Drawing.Color.FromArgb(13, 148, 136), System.Drawing.Color.FromArgb(79, 70, 229),
        System.Drawing.Color.FromArgb(101, 163, 13), System.Drawing.Color.FromArgb(190, 24, 93), System.Drawing.Color.FromArgb(8, 145, 178),
    ];
    internal static System.Drawing.Color CorDa(string nome)
    {
        uint h = 0;
        // The hash is fixed so the same name gives the same color on every computer. For example,
        // "ab" gives 97*31 + 98 = 3105, and 3105 % 12 = 9, which picks the tenth color. An
        // overflow just wraps around, because uint arithmetic is unchecked by default.
        foreach (var ch in nome) h = h * 31 + ch;     // determinístico — precisa dar o mesmo valor entre sessões (o hash do C# muda de uma para outra)
        return Cores[h % Cores.Length];
    }

    /// <summary>Registra onde esta sessão está (a célula e se está editando) e devolve as outras sessões vistas na mesma planilha
    /// nos últimos 12 segundos, em qualquer aba.</summary>
    public List<OutroUsuario> Presenca(int l, int c, bool editando)
    {
        using var con = Abrir();
        // One row per (tab, session). Each call updates VistoEm, which keeps the session visible
        // for 12 seconds.
        using (var cmd = Cmd(con, $"INSERT INTO `{TabPresenca}` (IdPlanilha, Sessao, Nome, Linha, Coluna, Editando, VistoEm) VALUES (@id, @s, @n, @l, @c, @e, NOW()) " +
            "ON DUPLICATE KEY UPDATE Nome = VALUES(Nome), Linha = VALUES(Linha), Coluna = VALUES(Coluna), Editando = VALUES(Editando), VistoEm = NOW()"))
        {
            cmd.Parameters.AddWithValue("@id", Id);
            cmd.Parameters.AddWithValue("@s", Sessao);
            cmd.Parameters.AddWithValue("@n", Cortar(Autor, 120));
            cmd.Parameters.AddWithValue("@l", l);
            cmd.Parameters.AddWithValue("@c", c);
            cmd.Parameters.AddWithValue("@e", editando ? 1 : 0);
            cmd.ExecuteNonQuery();
        }
        var lista = new List<OutroUsuario>();
        using (var cmd = Cmd(con, $"SELECT pr.Sessao, pr.Nome, pr.Linha, pr.Coluna, pr.Editando, pr.IdPlanilha, a.Nome " +
            $"FROM `{TabPresenca}` pr JOIN `{TabFolhas}` a ON a.Id = pr.IdPlanilha " +
            $"WHERE a.IdPasta = @pasta AND pr.Sessao <> @s AND pr.VistoEm > NOW() - INTERVAL 12 SECOND ORDER BY pr.Nome"))
        {
            cmd.Parameters.AddWithValue("@pasta", IdPasta);
            cmd.Parameters.AddWithValue("@s", Sessao);
            using var r = cmd.ExecuteReader();
            while (r.Read())
            {
                var nome = r.GetString(1);
                lista.Add(new OutroUsuario { Sessao = r.GetString(0), Nome = nome, L = r.GetInt32(2), C = r.GetInt32(3), Editando = r.GetBoolean(4), IdAba = r.GetInt32(5), Aba = r.GetString(6), Cor = CorDa(nome) });
            }
        }
        return lista;
    }
    /// <summary>
    /// The age is worked out in the database (TIMESTAMPDIFF with NOW() from the server) and applied
    /// to the local clock. That keeps a clock offset between the two from affecting the result. A
    /// negative age is clamped to 0.
    /// </summary>
    private static DateTime HaSegundos(object? v) => v is DBNull ? DateTime.Now : DateTime.Now.AddSeconds(-Math.Max(0, Convert.ToInt64(v)));

    /// <summary>Quem escreveu a última mudança dessa célula e quando.</summary>
    public (string Autor, DateTime Em)? UltimaAlteracao(int l, int c)
    {
        using var con = Abrir();
        using var cmd = Cmd(con, $"SELECT AlteradoNome, TIMESTAMPDIFF(SECOND, AlteradoEm, NOW()) FROM `{TabCelulas}` WHERE IdPlanilha = @id AND Linha = @l AND Coluna = @c");
        cmd.Parameters.AddWithValue("@id", Id);
        cmd.Parameters.AddWithValue("@l", l);
        cmd.Parameters.AddWithValue("@c", c);
        using var r = cmd.ExecuteReader();
        return r.Read() && !r.IsDBNull(1) ? (r.GetString(0), HaSegundos(r.GetValue(1))) : null;
    }

    /// <summary>O que outra pessoa escreveu desde um determinado tempo: para mostrar o que mudou.</summary>
    public List<(int L, int C, string Autor, DateTime Em)> AlteracoesDosOutros(DateTime desde)
    {
        var lista = new List<(int, int, string, DateTime)>();
        using var c = Abrir();
        // The author name and the session are both excluded, so cells written by this same user
        // from another session are left out too.
        using var cmd = Cmd(c, $"SELECT Linha, Coluna, AlteradoNome, TIMESTAMPDIFF(SECOND, AlteradoEm, NOW()) FROM `{TabCelulas}` WHERE IdPlanilha = @id AND AlteradoEm >= NOW() - INTERVAL @s SECOND AND AlteradoNome <> @eu AND AlteradoPor <> @p LIMIT 20000");
        cmd.Parameters.AddWithValue("@id", Id);
        // The local elapsed time becomes a number of seconds for the server. For example, a desde
        // from 90.7 s ago gives 90.
        cmd.Parameters.AddWithValue("@s", (long)Math.Max(0, (DateTime.Now - desde).TotalSeconds));
        cmd.Parameters.AddWithValue("@eu", Cortar(Autor, 120));
        cmd.Parameters.AddWithValue("@p", Sessao);
        using var r = cmd.ExecuteReader();
        while (r.Read()) lista.Add((r.GetInt32(0), r.GetInt32(1), r.GetString(2), HaSegundos(r.GetValue(3))));
        return lista;
    }

    /// <summary>Quem escreveu a última coisa em cada uma dessas células (só as gravadas por outras sessões).</summary>
    public Dictionary<long, (string Autor, DateTime Em)> Autores(IEnumerable<(int L, int C)> celulas)
    {
        var d = new Dictionary<long, (string, DateTime)>();
        using var c = Abrir();
        foreach (var grupo in celulas.Distinct().Chunk(400))         // em lotes, para a consulta não crescer demais
        {
            // Only int values go into the SQL text, so building the IN list by hand does not open
            // a way in for text.
            var chaves = string.Join(",", grupo.Select(x => $"({x.L},{x.C})"));
            using var cmd = Cmd(c, $"SELECT Linha, Coluna, AlteradoNome, TIMESTAMPDIFF(SECOND, AlteradoEm, NOW()) FROM `{TabCelulas}` " +
                $"WHERE IdPlanilha = @id AND AlteradoPor <> @p AND (Linha, Coluna) IN ({chaves})");
            cmd.Parameters.AddWithValue("@id", Id);
            cmd.Parameters.AddWithValue("@p", Sessao);
            using var r = cmd.ExecuteReader();
            while (r.Read()) d[Folha.Chave(r.GetInt32(0), r.GetInt32(1))] = (r.GetString(2), HaSegundos(r.GetValue(3)));
        }
        return d;
    }

    /// <summary>Tira esta sessão da presença (e limpa as que não aparecem há mais de um dia).</summary>
    public void Sair()
    {
        using var c = Abrir();
        // Besides this session, any presence row not seen for more than a day is also cleaned up,
        // in any folder.
        using (var cmd = Cmd(c, $"DELETE FROM `{TabPresenca}` WHERE (IdPlanilha = @id AND Sessao = @s) OR VistoEm < NOW() - INTERVAL 1 DAY"))
        {
            cmd.Parameters.AddWithValue("@id", Id);
            cmd.Parameters.AddWithValue("@s", Sessao);
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>O celular do cliente, escolhido entre os três que estão cadastrados (cel → cel2 → tel) — o primeiro com no mínimo
    /// 10 dígitos, isto é, com DDD.</summary>
    public static string CelularDoCliente(int codigo)
    {
        using var c = Abrir();
        using var cmd = Cmd(c, "SELECT COALESCE(cel, ''), COALESCE(cel2, ''), COALESCE(tel, '') FROM clientes WHERE codigo = @c");
        cmd.Parameters.AddWithValue("@c", codigo);
        using var r = cmd.ExecuteReader();
        if (!r.Read()) return "";
        foreach (var i in new[] { 0, 1, 2 })
        {
            var t = r.GetString(i).Trim();
            // Only the digits are counted, so "(11) 98765-4321" passes with 11 digits. The text is
            // returned as stored, spaces and punctuation included.
            if (t.Count(char.IsDigit) >= 10) return t;
        }
        return "";
    }

    /// <summary>Os clientes e os produtos cadastrados, por ordem de código.</summary>
    public static (List<Cadastro> Clientes, List<Cadastro> Produtos) LerCadastros()
    {
        using var c = Abrir();
        var clientes = new List<Cadastro>();
        // pelo apelido, quando houver; o nome completo vai junto só se for diferente dele
        using (var cmd = Cmd(c, "SELECT codigo, COALESCE(nome, ''), COALESCE(apelido, '') FROM clientes ORDER BY codigo"))
        using (var r = cmd.ExecuteReader()) while (r.Read())
        {
            var nome = r.GetString(1).Trim();
            var apelido = r.GetString(2).Trim();
            // The second field is empty when there is no nickname or when the nickname equals the
            // name, ignoring case.
            clientes.Add(new Cadastro(r.GetInt32(0), apelido.Length > 0 ? apelido : nome,
                apelido.Length > 0 && !apelido.Equals(nome, StringComparison.OrdinalIgnoreCase) ? nome : ""));
        }
        var produtos = new List<Cadastro>();
        using (var cmd = Cmd(c, "SELECT codigo, COALESCE(descricao, '') FROM produtos ORDER BY codigo"))
        using (var r = cmd.ExecuteReader()) while (r.Read()) produtos.Add(new Cadastro(r.GetInt32(0), r.GetString(1).Trim(), ""));
        return (clientes, produtos);
    }
}
