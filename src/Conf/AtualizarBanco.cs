/*
 * Brings the MySQL database up to the layout the program expects. Rodar makes sure
 * brinonor_versao_banco exists, reads the highest step recorded there, and runs only the numbered
 * blocks above it, recording each block through Feito right after its work succeeds. The schema
 * helpers either use IF NOT EXISTS or check information_schema or row counts first, so a block
 * that runs again leaves existing tables, columns, indexes and rows alone. The SQL helpers throw
 * on failure, and the caller's catch logs the message and skips the remaining work. CriarBanco
 * creates the database itself, and IndicesDeDesempenho adds lookup indexes one at a time; both are
 * separate entry points.
 */
using System;
using System.Data;
using System.Linq;
using MySqlConnector;

namespace BrinoNor.Conf;

/// <summary>
/// Deixa o banco pronto para o programa: cria as tabelas e aplica cada passo de atualização
/// uma única vez, anotando em brinonor_versao_banco o último passo feito.
/// </summary>
internal static class AtualizarBanco
{
    /// <summary>
    /// Table options appended after the column list by CreateTable; this is also its default when
    /// no options are passed.
    /// </summary>
    private const string Utf8 = "ENGINE=InnoDB DEFAULT CHARSET=utf8mb4";
    /// <summary>
    /// Same engine with a latin1 default charset; columns that declare their own CHARACTER SET, as
    /// some in clientes and fornecedores do, override this table default.
    /// </summary>
    private const string Latin1 = "ENGINE=InnoDB DEFAULT CHARSET=latin1";

    /// <summary>Aplica os passos de atualização que ainda não foram feitos neste banco.</summary>
    public static void Rodar()
    {
        // With no connection available, nothing is attempted and no step is recorded, so the next
        // call starts from the same point.
        if (!MySql.Conexão)
            return;
        try
        {
            // The version table has to exist before PassoFeito reads it, so it is created outside
            // the numbered steps. Its primary key on Passo allows at most one row per step.
            CreateTable("brinonor_versao_banco", @"`Passo` int NOT NULL,
`Descricao` varchar(200) DEFAULT '',
`Em` datetime NOT NULL,
PRIMARY KEY (`Passo`)", Utf8);
            // Read once, so every block below is compared with this snapshot. Example: a database
            // that stopped after step 8 returns 8, blocks 1 to 8 are skipped, and blocks 9 to 14
            // run in order.
            var passo = PassoFeito();

            // Step 1 must run before the later blocks, which insert rows into these tables or add
            // columns to them.
            if (passo < 1)
            {
                CriarTabelasIniciais();
                Feito(1, "tabelas do BrinoNor");
            }
            if (passo < 2)
            {
                // The inserted Codigo 1 matches the DEFAULT '1' of the rota column in clientes and
                // fornecedores, so new records point to an existing route.
                InsertSeVazia("rotasclientes", "Codigo, Nome", "1, 'PADRAO'");
                InsertSeVazia("rotasforn", "Codigo, Nome", "1, 'PADRAO'");
                Feito(2, "rota padrão de clientes e de fornecedores");
            }
            if (passo < 3)
            {
                // Seeds row Id 1 only when usuarios is empty; an existing row of any id prevents
                // the insert.
                InsertSeVazia("usuarios", "Id, Nome, NomeFantasia", "1, 'MINHA EMPRESA', 'MINHA EMPRESA'");
                Feito(3, "primeiro usuário");
            }
            if (passo < 4)
            {
                // conf gets empty texts for its named columns. confvendacompra gets PrecoFixoProd
                // = 0, because that column defaults to NULL in its table definition.
                InsertSeVazia("conf", "id, nome, L1, L2, email", "1, '', '', '', ''");
                InsertSeVazia("confvendacompra", "Id, PrecoFixoProd", "1, 0");
                Feito(4, "configurações iniciais (conf e confvendacompra)");
            }
            if (passo < 5)
            {
                // Steps 5, 6 and 7 all call the same method; each one records its own step number
                // only after the call returns without throwing.
                BrinoNor.PlanilhaOnline.BancoFolha.GarantirTabelas();
                Feito(5, "tabelas da planilha online");
            }
            if (passo < 6)
            {
                BrinoNor.PlanilhaOnline.BancoFolha.GarantirTabelas();
                Feito(6, "abas da planilha online");
            }
            if (passo < 7)
            {
                BrinoNor.PlanilhaOnline.BancoFolha.GarantirTabelas();
                Feito(7, "impressão da planilha online");
            }
            if (passo < 8)
            {
                // CreateTable uses IF NOT EXISTS, so if the table is already there, its definition
                // is kept as it is and only the step is recorded.
                CreateTable("sefaz_consultas", @"`Id` bigint NOT NULL AUTO_INCREMENT,
`Cnpj` varchar(20) NOT NULL DEFAULT '',
`Servico` varchar(20) NOT NULL DEFAULT '',
`Chave` varchar(64) NOT NULL DEFAULT '',
`Quando` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
`Ate` datetime NULL DEFAULT NULL,
PRIMARY KEY (`Id`),
KEY `ix_cnpj_servico` (`Cnpj`, `Servico`, `Quando`),
KEY `ix_chave` (`Chave`)", Utf8);
                Feito(8, "consultas da SEFAZ (limites do manifesto)");
            }
            if (passo < 9)
            {
                // For each listed table, the column is added before the unique index that covers
                // it. A unique index on a nullable column accepts many rows holding NULL, so
                // existing rows with no GuidApp do not conflict.
                foreach (var tabela in new[] { "clientes", "fornecedores", "produtos", "vendasped", "comprasped" })
                {
                    AddColumn(tabela, "GuidApp", "VARCHAR(36) NULL DEFAULT NULL");
                    AddUniqueIndex(tabela, "ux_guidapp", "GuidApp");
                }
                foreach (var tabela in new[] { "vendasped", "comprasped" })
                {
                    // NOT NULL with a default fills every existing row with 0 as the column is
                    // added.
                    AddColumn(tabela, "IdFuncApp", "INT NOT NULL DEFAULT 0");
                    AddColumn(tabela, "DoApp", "TINYINT(1) NOT NULL DEFAULT 0");
                }
                Feito(9, "aplicativo do celular (GUID, funcionário e origem nos cadastros e pedidos)");
            }
            if (passo < 10)
            {
                AddColumn("clientes", "IdForn", "INT NOT NULL DEFAULT 0");
                AddColumn("fornecedores", "IdCliente", "INT NOT NULL DEFAULT 0");
                Feito(10, "cliente que também é fornecedor (ligação entre os cadastros)");
            }
            if (passo < 11)
            {
                // A database created by step 1 already has this column in funcionarios, so
                // AddColumn finds it in information_schema and does nothing. Only older databases
                // get the ALTER.
                AddColumn("funcionarios", "Acessos", "VARCHAR(300) NULL DEFAULT NULL");
                Feito(11, "acessos do funcionário no aplicativo");
            }
            if (passo < 12)
            {
                // Same pattern as step 9: column first, then the unique index ux_guidapp. The
                // index name only has to be unique within each table.
                AddColumn("gastos", "GuidApp", "VARCHAR(36) NULL DEFAULT NULL");
                AddUniqueIndex("gastos", "ux_guidapp", "GuidApp");
                Feito(12, "gastos no aplicativo do celular (GUID)");
            }
            if (passo < 13)
            {
                foreach (var tabela in new[] { "tabcompras", "tabvendas" })
                {
                    AddColumn(tabela, "GuidApp", "VARCHAR(36) NULL DEFAULT NULL");
                    AddUniqueIndex(tabela, "ux_guidapp", "GuidApp");
                }
                Feito(13, "tabela semanal no site (GUID)");
            }
            if (passo < 14)
            {
                foreach (var tabela in new[] { "gastosveiculos", "promocao" })
                {
                    AddColumn(tabela, "GuidApp", "VARCHAR(36) NULL DEFAULT NULL");
                    AddUniqueIndex(tabela, "ux_guidapp", "GuidApp");
                }
                Feito(14, "gastos de veículos e promoções no aplicativo (GUID)");
            }
        }
        catch (Exception ex)
        {
            // Any exception from a helper ends up here, so later blocks are skipped. Steps already
            // recorded stay recorded, and the next Rodar resumes after the last one.
            Global.Log($"Atualização do banco parou: {ex.Message}", "Banco");
        }
    }

    /// <summary>
    /// Cria o banco da conexão atual, se ainda não existir. Nome vazio ou com caracteres
    /// que não sejam letras, dígitos, '_' ou '-' não é criado.
    /// </summary>
    public static bool CriarBanco()
    {
        try
        {
            // The builder parses the configured connection string, so its Database part can be
            // read and then cleared.
            var partes = new MySqlConnectionStringBuilder(MySql.ender_mysql);
            var nome = partes.Database ?? "";
            // True when the name is empty or contains any character other than a letter, digit,
            // '_' or '-'. Example: "loja_1" gives false and goes on; "loja 1" gives true because
            // of the space, and the method returns false.
            var seguro = string.IsNullOrEmpty(nome) || nome.Any(ch =>
                !char.IsLetterOrDigit(ch) && ch != '_' && ch != '-');
            if (seguro)
                return false;

            // Clearing the database makes the connection open at server level, which is needed
            // while the target database may not exist yet.
            partes.Database = "";
            using (var conexao = new MySqlConnection(partes.ConnectionString))
            {
                conexao.Open();
                // The name is placed between backticks, which the character check above keeps free
                // of backticks.
                using var cmd = new MySqlCommand(
                    "CREATE DATABASE IF NOT EXISTS `" + nome + "` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci",
                    conexao);
                cmd.ExecuteNonQuery();
                Global.Log($"Banco \"{nome}\" criado (instalação nova). As tabelas são criadas quando o programa abrir.", "Banco");
                // IF NOT EXISTS does not fail on an existing database, so true is also returned
                // when the database was already there. Tables are not created here.
                return true;
            }
        }
        catch (Exception ex)
        {
            Global.Log($"Não consegui criar o banco: {ex.Message}", "Banco");
            return false;
        }
    }

    /// <summary>
    /// Cria os índices das consultas mais usadas, quando a tabela ainda não tem um índice
    /// com esse nome ou começando pela mesma coluna.
    /// </summary>
    public static void IndicesDeDesempenho()
    {
        if (!MySql.Conexão)
            return;

        // Each entry gives the table, the index name and the single column to index. Tables that
        // appear twice get two separate indexes.
        var indices = new (string tabela, string nome, string colunas)[]
        {
            ("vendasped", "ix_datavenda", "DataVenda"),
            ("vendasitens", "ix_idprod", "IdProd"),
            ("clientes", "ix_rota", "rota"),
            ("comprasped", "ix_datacompra", "DataCompra"),
            ("comprasped", "ix_idforn", "IdForn"),
            ("comprasitens", "ix_idprod", "IdProd"),
            ("fornecedores", "ix_rota", "rota"),
            ("nferelatorios", "ix_dataemissao", "DataEmissao"),
            ("nferelatorios", "ix_nnfe", "nNfe"),
            ("nfecodvendas", "ix_idnfe", "IdNfe"),
            ("nfecodvendas", "ix_codvenda", "CodVenda"),
        };
        // Each index has its own try, so a failure on one table is logged and the loop goes on
        // with the next entry.
        foreach (var (tabela, nome, coluna) in indices)
        {
            try
            {
                // Skipped when an index with this name exists, or when any index on the table
                // already starts with this column. Example: vendasitens already has KEY `indices`
                // on Codigo, which does not cover IdProd, so ix_idprod is still created.
                if (Existe(
                    "SELECT COUNT(*) FROM information_schema.statistics WHERE table_schema = DATABASE()" +
                    $" AND table_name = '{tabela}' AND (index_name = '{nome}' OR (column_name = '{coluna}' AND seq_in_index = 1))"))
                    continue;
                // TickCount64 gives milliseconds; dividing by 1000d turns 2500 ms into 2.5 for the
                // log line.
                long tempo = Environment.TickCount64;
                // Goes through ExecLongo rather than Exec, so a long ALTER on a large table is not
                // cut off by the short default timeout.
                ExecLongo($"ALTER TABLE `{tabela}` ADD INDEX `{nome}` (`{coluna}`)");
                Global.Log($"Índice {nome} criado em {tabela} ({(Environment.TickCount64 - tempo) / 1000d:0.0} s).", "Banco");
            }
            catch (Exception ex)
            {
                Global.Log($"Índice {nome} em {tabela} não foi criado: {ex.Message}", "Banco");
            }
        }
    }

    /// <summary>
    /// Executa um comando que pode demorar (ALTER TABLE em tabela grande), com limite de 30 minutos
    /// em vez dos 30 segundos padrão.
    /// </summary>
    private static void ExecLongo(string sql)
    {
        // Opens its own connection from the configured string so the command timeout can be set.
        // The connection is disposed when the method ends, and exceptions reach the caller.
        using var cn = new MySqlConnection(MySql.ender_mysql);
        cn.Open();
        using var cmd = new MySqlCommand(sql, cn);
        // The value is in seconds: 1800 s = 30 minutes.
        cmd.CommandTimeout = 1800;
        cmd.ExecuteNonQuery();
    }

    private static void CreateTable(string tabela, string colunas, string opcoes = Utf8)
    {
        // IF NOT EXISTS means an existing table keeps its columns even when this definition has
        // more. Columns added later are handled by AddColumn steps, not by editing this text.
        Exec($"CREATE TABLE IF NOT EXISTS `{tabela}` (\n{colunas}\n) {opcoes}");
    }

    private static void AddColumn(string tabela, string coluna, string tipo)
    {
        // COUNT(*) is 1 when the column exists in the current database (DATABASE()), so the ALTER
        // runs only when the count is 0.
        if (!Existe($"SELECT COUNT(*) FROM information_schema.columns WHERE table_schema = DATABASE() AND table_name = '{tabela}' AND column_name = '{coluna}'"))
            Exec($"ALTER TABLE `{tabela}` ADD COLUMN `{coluna}` {tipo}");
    }

    private static void AddIndex(string tabela, string nome, string colunas)
    {
        if (!Existe($"SELECT COUNT(*) FROM information_schema.statistics WHERE table_schema = DATABASE() AND table_name = '{tabela}' AND index_name = '{nome}'"))
            Exec($"ALTER TABLE `{tabela}` ADD INDEX `{nome}` ({colunas})");
    }

    private static void AddUniqueIndex(string tabela, string nome, string colunas)
    {
        // Checks only the index name, not its columns. An index with the same name but other
        // columns makes this a no-op.
        if (!Existe($"SELECT COUNT(*) FROM information_schema.statistics WHERE table_schema = DATABASE() AND table_name = '{tabela}' AND index_name = '{nome}'"))
            Exec($"ALTER TABLE `{tabela}` ADD UNIQUE INDEX `{nome}` ({colunas})");
    }

    private static void InsertSeVazia(string tabela, string colunas, string valores)
    {
        // Inserts only when the table has no rows at all. The values include an explicit id, so
        // the seeded row gets id 1 on an empty table.
        if (!Existe("SELECT COUNT(*) FROM `" + tabela + "`"))
            Exec($"INSERT INTO `{tabela}` ({colunas}) VALUES ({valores})");
    }

    private static int PassoFeito()
    {
        // COALESCE turns the NULL from MAX on an empty table into 0, so a new database runs every
        // block from step 1.
        DataTable tabela = MySql.ReadMySql("SELECT COALESCE(MAX(Passo), 0) FROM brinonor_versao_banco", 0);
        // A failed read throws instead of returning 0, so Rodar stops before any block runs again,
        // rather than starting over from step 1.
        if (MySql.Error || tabela.Rows.Count == 0)
            throw new Exception("não consegui ler a versão do banco");
        return Convert.ToInt32(tabela.Rows[0][0]);
    }

    private static void Feito(int passo, string descricao)
    {
        // Single quotes in the description are doubled for the SQL literal, so "cliente's" becomes
        // 'cliente''s'. INSERT IGNORE leaves an existing row for the same Passo in place without
        // raising an error.
        Exec($"INSERT IGNORE INTO brinonor_versao_banco (Passo, Descricao, Em) VALUES ({passo}, '{descricao.Replace("'", "''")}', NOW())");
        Global.Log($"Banco atualizado: passo {passo} ({descricao}).", "Banco");
    }

    private static bool Existe(string sql)
    {
        DataTable tabela = MySql.ReadMySql(sql, 0);
        if (MySql.Error || tabela.Rows.Count == 0)
            throw new Exception("erro ao conferir: " + sql);
        // The query must return a count in its first cell. Any value above 0 means true. An error
        // or an empty result throws instead of returning false, so callers never take a failed
        // check as "missing".
        return Convert.ToInt64(tabela.Rows[0][0]) > 0L;
    }

    private static void Exec(string sql)
    {
        // When WriteMySql reports failure, the exception message carries the SQL. Statements over
        // 120 characters are cut to their first 120 plus "…".
        if (!MySql.WriteMySql(sql, 0))
            throw new Exception("erro em: " + (sql.Length > 120 ? sql.Substring(0, 120) + "…" : sql));
    }

    /// <summary>Estrutura inicial de todas as tabelas que o programa usa.</summary>
    private static void CriarTabelasIniciais()
    {
        // The tables are created one after another. A failure throws out of this method before
        // Feito(1) runs, so the whole step is attempted again next time, and tables already
        // created are skipped by IF NOT EXISTS.
        CreateTable("boletos", @"`Cliente` varchar(128) DEFAULT '',
`NumBoleto` int DEFAULT '0',
`DescBaixa` varchar(256) DEFAULT '',
`CaminhoTitulo` varchar(1024) DEFAULT '',
`VlBoleto` decimal(8,2) DEFAULT '0.00',
`Venc` date DEFAULT NULL,
`IdCliente` int DEFAULT '0',
`Status` int DEFAULT '0',
`Data` datetime DEFAULT CURRENT_TIMESTAMP,
`Id` int NOT NULL AUTO_INCREMENT,
`CaminhoPdf` varchar(512) DEFAULT '',
`IdVenda` varchar(1024) DEFAULT '',
`EnvioAuto` tinyint DEFAULT '0',
`NotaFiscal` varchar(256) DEFAULT '',
`SeuNumero` varchar(45) DEFAULT '',
`DhConsulta` datetime DEFAULT CURRENT_TIMESTAMP,
`IdEmissor` int DEFAULT '1',
PRIMARY KEY (`Id`)", Utf8);
        // Codigo has no AUTO_INCREMENT, so whoever inserts a row must supply the key.
        CreateTable("caixas", @"`Codigo` int NOT NULL,
`Status` int DEFAULT '0',
`DhModificacao` datetime DEFAULT CURRENT_TIMESTAMP,
`DhUltimaLeitura` datetime DEFAULT CURRENT_TIMESTAMP,
`IdClienteAtual` int DEFAULT '0',
`IdControleAtual` int DEFAULT '0',
PRIMARY KEY (`Codigo`)", Utf8);
        CreateTable("caixas_mov", @"`Id` int NOT NULL AUTO_INCREMENT,
`Codigo` int DEFAULT NULL,
`Status` int DEFAULT NULL,
`IdCliente` int DEFAULT NULL,
`Dh` datetime DEFAULT CURRENT_TIMESTAMP,
PRIMARY KEY (`Id`),
KEY `IdCliente` (`IdCliente`,`Dh`),
KEY `Codigo` (`Codigo`,`Dh`)", Utf8);
        CreateTable("categoriasgasto", @"`Codigo` int NOT NULL AUTO_INCREMENT,
`Nome` varchar(60) DEFAULT NULL,
`Palavras` varchar(500) DEFAULT NULL,
`Ordem` int DEFAULT '0',
PRIMARY KEY (`Codigo`)", Utf8);
        // The table default is latin1, but nome, apelido and senha declare utf8mb4 with unicode
        // collation, so those columns store characters outside latin1. rota defaults to 1, the
        // route seeded in step 2.
        CreateTable("clientes", @"`codigo` int NOT NULL AUTO_INCREMENT,
`nome` varchar(64) CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci DEFAULT '',
`apelido` varchar(64) CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci DEFAULT '',
`email` varchar(512) DEFAULT '',
`senha` varchar(32) CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci DEFAULT '',
`cpf` varchar(64) DEFAULT '',
`tel` varchar(64) DEFAULT '',
`cel` varchar(64) DEFAULT '',
`cidade` varchar(128) DEFAULT '',
`bairro` varchar(128) DEFAULT '',
`ender` varchar(512) DEFAULT '',
`estado` varchar(2) DEFAULT '',
`cep` varchar(16) DEFAULT '',
`ie` varchar(32) DEFAULT '',
`compl` varchar(256) DEFAULT '',
`rota` int DEFAULT '1',
`kg` tinyint(1) NOT NULL DEFAULT '0',
`Vencimento` int DEFAULT '0',
`Prazo` int DEFAULT '0',
`Numero` varchar(32) DEFAULT 'S/N',
`cMun` varchar(16) DEFAULT '0',
`IdEmissorNfe` int DEFAULT '1',
`Filtro1` tinyint(1) DEFAULT '0',
`Filtro2` tinyint(1) DEFAULT '0',
`Filtro3` tinyint(1) DEFAULT '0',
`IdRede` int DEFAULT '0',
`DescPadrao` decimal(8,2) DEFAULT '0.00',
`Ordem` int DEFAULT '0',
`ConversionData` json DEFAULT NULL,
`refExt` varchar(40) DEFAULT NULL,
`cel2` varchar(30) DEFAULT NULL,
PRIMARY KEY (`codigo`)", Latin1);
        CreateTable("comprasitens", @"`Codigo` int DEFAULT NULL,
`IdProd` int DEFAULT NULL,
`Quant` decimal(8,2) DEFAULT NULL,
`Preco` decimal(8,2) DEFAULT NULL,
`Id` int NOT NULL AUTO_INCREMENT,
`pg` tinyint(1) DEFAULT '0',
`dtPag` varchar(16) DEFAULT '',
PRIMARY KEY (`Id`),
KEY `indices` (`Codigo`)", Latin1);
        // IdForn is NOT NULL with no default, so inserts must give it. IndicesDeDesempenho later
        // adds ix_idforn and ix_datacompra here.
        CreateTable("comprasped", @"`Codigo` int NOT NULL AUTO_INCREMENT,
`IdForn` int NOT NULL,
`DataCompra` datetime DEFAULT CURRENT_TIMESTAMP,
`DataVenc` datetime DEFAULT CURRENT_TIMESTAMP,
`DataPag` varchar(10) DEFAULT NULL,
`Pago` tinyint(1) DEFAULT '0',
`Cancelado` tinyint(1) DEFAULT '0',
`VlNota` decimal(8,2) NOT NULL DEFAULT '0.00',
`VlPago` decimal(8,2) NOT NULL DEFAULT '0.00',
`VlDesc` decimal(8,2) NOT NULL DEFAULT '0.00',
`Obs` int DEFAULT NULL,
`Ordem` int NOT NULL DEFAULT '0',
PRIMARY KEY (`Codigo`)", Latin1);
        // The single row with id 1 is seeded in step 4. Other code reads config from the JSON
        // columns of that row.
        CreateTable("conf", @"`id` int NOT NULL AUTO_INCREMENT,
`nome` varchar(64) DEFAULT NULL,
`L1` varchar(64) DEFAULT NULL,
`L2` varchar(64) DEFAULT NULL,
`senha_email` varchar(32) DEFAULT NULL,
`email` varchar(64) DEFAULT NULL,
`IdNfe` int DEFAULT '0',
`ConfigEmail` json DEFAULT NULL,
`ConfigWhatsApp` json DEFAULT NULL,
`ConfigBoleto` text,
`EnviarDadosEsp32` tinyint DEFAULT '0',
`PathBoletos` varchar(512) DEFAULT '',
`ConfigImprNormal` json DEFAULT NULL,
`ConfigImprTermica` json DEFAULT NULL,
`ConfigGerais` json DEFAULT NULL,
`Scanner` json DEFAULT NULL,
PRIMARY KEY (`id`)", Latin1);
        CreateTable("configboletocliente", @"`Id` int NOT NULL AUTO_INCREMENT,
`IdCliente` int DEFAULT NULL,
`TipoDesc` int DEFAULT NULL,
`VlDesc` decimal(8,2) DEFAULT NULL,
`CodigoMoraJuros` int DEFAULT NULL,
`VlMoraJuros` decimal(8,2) DEFAULT NULL,
`PercMulta` decimal(8,2) DEFAULT NULL,
`MultaValorFixo` tinyint(1) DEFAULT '0',
`DiasDeProtesto` int DEFAULT NULL,
`TipoDiasProtesto` int DEFAULT NULL,
`DiasDeNegativacao` int DEFAULT NULL,
`Aceite` tinyint(1) DEFAULT '0',
`CodigoNegativacao` int DEFAULT NULL,
`TipoDiasNegativacao` int DEFAULT NULL,
`Msg1` varchar(255) DEFAULT '',
`Msg2` varchar(255) DEFAULT '',
`Carteira` varchar(12) DEFAULT '',
`PrazoVenc` int DEFAULT NULL,
`PrazoDesc` int DEFAULT NULL,
`PrazoMulta` int DEFAULT NULL,
`PrazoMoraJuros` int DEFAULT NULL,
`PrazoProtesto` int DEFAULT NULL,
`PrazoNegativacao` int DEFAULT NULL,
PRIMARY KEY (`Id`)", Utf8);
        CreateTable("configimpr", @"`Id` int NOT NULL AUTO_INCREMENT,
`Normal` json DEFAULT NULL,
`Termica` json DEFAULT NULL,
`TipoImpr` json DEFAULT NULL,
PRIMARY KEY (`Id`)", Utf8);
        // PrecoFixoProd defaults to NULL; step 4 writes 0 into it for the seeded row.
        CreateTable("confvendacompra", @"`DataProxDia` tinyint(1) DEFAULT '1',
`PlanProxDia` tinyint(1) DEFAULT '1',
`PlanOrientacaoVertical` tinyint(1) DEFAULT '1',
`formaPagCompra` int DEFAULT '0',
`PrazoSemanas` int DEFAULT '0',
`Id` int NOT NULL AUTO_INCREMENT,
`ModificarPlanilhas` tinyint DEFAULT '1',
`PrecoFixoProd` tinyint DEFAULT NULL,
`cNF` int DEFAULT '1',
`nNF` int DEFAULT '1',
`IdNfe` int DEFAULT '0',
`MostrarApelidoVencNfe` tinyint(1) DEFAULT '1',
`DuplicarPedPlanilha` tinyint DEFAULT '0',
`GetTabelasExelDiferente` tinyint DEFAULT '0',
`JuntarPedCompras` tinyint(1) DEFAULT '1',
PRIMARY KEY (`Id`)", Latin1);
        CreateTable("contatosclientesauto", @"`Id` int NOT NULL AUTO_INCREMENT,
`IdCliente` int DEFAULT NULL,
`Contato` json DEFAULT NULL,
PRIMARY KEY (`Id`)", Utf8);
        // The unique key on ChaveDF rejects a second row with the same key, and the insert fails.
        CreateTable("distrnfensu", @"`Id` int NOT NULL AUTO_INCREMENT,
`ChaveDF` varchar(64) DEFAULT '',
`NSU` int DEFAULT '0',
`DhEmissao` datetime DEFAULT CURRENT_TIMESTAMP,
`VlNota` decimal(8,2) DEFAULT '0.00',
`CaminhoXml` varchar(512) DEFAULT '',
`Nome` varchar(128) DEFAULT '',
`IdManifesto` int DEFAULT '0',
`XmlCompleto` tinyint(1) DEFAULT '0',
`CnpjDest` varchar(45) DEFAULT '',
`Obs` varchar(128) DEFAULT '',
`Produtor` tinyint DEFAULT '0',
PRIMARY KEY (`Id`),
UNIQUE KEY `ChaveDF` (`ChaveDF`),
KEY `IndexProd` (`Produtor`),
KEY `IndexCnpj` (`CnpjDest`)", Utf8);
        CreateTable("enviosprogramados", @"`Id` int NOT NULL AUTO_INCREMENT,
`IdEnvio` varchar(128) DEFAULT '',
`Tipo` varchar(12) DEFAULT '',
`Contato` json DEFAULT NULL,
`Status` tinyint(1) DEFAULT '0',
PRIMARY KEY (`Id`)", Utf8);
        CreateTable("filtros", @"`Id` int NOT NULL AUTO_INCREMENT,
`Nome` varchar(32) DEFAULT NULL,
`Ativo` tinyint(1) DEFAULT '0',
PRIMARY KEY (`Id`)", Utf8);
        CreateTable("fornecedores", @"`codigo` int NOT NULL AUTO_INCREMENT,
`nome` varchar(64) CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci DEFAULT '',
`cel` varchar(14) CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci DEFAULT '',
`cel2` varchar(16) DEFAULT '',
`bairro` varchar(32) CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci DEFAULT '',
`rota` int DEFAULT '1',
`email` varchar(64) DEFAULT '',
`ender` varchar(128) DEFAULT '',
`numero` varchar(16) DEFAULT '',
`numero2` varchar(16) DEFAULT '',
`cidade` varchar(256) DEFAULT '',
`estado` varchar(2) DEFAULT 'RJ',
`kg` tinyint(1) DEFAULT '0',
`RefExt` varchar(64) DEFAULT '',
PRIMARY KEY (`codigo`)", Latin1);
        // Acessos is already part of this definition, which is why step 11 finds the column and
        // adds nothing on new databases.
        CreateTable("funcionarios", @"`codigo` int NOT NULL AUTO_INCREMENT,
`nome` varchar(64) DEFAULT NULL,
`cel` varchar(32) DEFAULT NULL,
`Cpf` varchar(32) DEFAULT '',
`Senha` varchar(32) DEFAULT '',
`Acessos` varchar(300) NULL DEFAULT NULL,
PRIMARY KEY (`codigo`)", Latin1);
        // GuidApp and its unique index are added to this table by step 12, not here.
        CreateTable("gastos", @"`Codigo` int NOT NULL AUTO_INCREMENT,
`Valor` decimal(10,2) DEFAULT '0.00',
`Obs` varchar(128) DEFAULT '',
`Data` datetime DEFAULT NULL,
`Pago` tinyint(1) DEFAULT '0',
PRIMARY KEY (`Codigo`),
KEY `idx_data` (`Data`),
KEY `idx_obs` (`Obs`)", Latin1);
        CreateTable("gastosveiculos", @"`Codigo` int NOT NULL AUTO_INCREMENT,
`Valor` decimal(10,2) DEFAULT '0.00',
`CodGasto` int DEFAULT '0',
`Codlocal` int DEFAULT '0',
`CodVeiculo` int DEFAULT '0',
`Data` datetime DEFAULT NULL,
`Pago` tinyint(1) DEFAULT '0',
PRIMARY KEY (`Codigo`)", Latin1);
        CreateTable("googlesheets", @"`Id` int NOT NULL AUTO_INCREMENT,
`Nome` varchar(64) DEFAULT '',
`Link` varchar(255) DEFAULT '',
PRIMARY KEY (`Id`)", Utf8);
        CreateTable("grupoprod", @"`Codigo` int NOT NULL AUTO_INCREMENT,
`nome` varchar(16) DEFAULT NULL,
PRIMARY KEY (`Codigo`)", Latin1);
        CreateTable("locaisgastosveiculos", @"`Codigo` int NOT NULL AUTO_INCREMENT,
`Descricao` varchar(64) DEFAULT NULL,
PRIMARY KEY (`Codigo`)", Latin1);
        CreateTable("memoria_clientes", @"`Id` int NOT NULL AUTO_INCREMENT,
`IdCliente` int NOT NULL,
`Tipo` varchar(20) NOT NULL,
`IdProd` int NOT NULL DEFAULT '0',
`Unidade` varchar(20) NOT NULL DEFAULT '',
`Valor` double NOT NULL DEFAULT '0',
`Texto` varchar(500) NOT NULL DEFAULT '',
`Origem` varchar(500) NOT NULL DEFAULT '',
`Criado` datetime NOT NULL,
PRIMARY KEY (`Id`),
KEY `ix_mem_cliente` (`IdCliente`)", Utf8);
        CreateTable("msgenviarwhatsapp", @"`Id` int NOT NULL AUTO_INCREMENT,
`Cel` varchar(16) DEFAULT '',
`Msg` varchar(1024) DEFAULT NULL,
`Tentativas` int DEFAULT '0',
`IdUsuario` varchar(128) DEFAULT '',
`Nome` varchar(128) DEFAULT '',
`DataHoraMinEnviar` datetime DEFAULT CURRENT_TIMESTAMP,
PRIMARY KEY (`Id`)", Utf8);
        // IdPed is NOT NULL with no default, while the primary key is the auto-increment Codigo.
        CreateTable("nfe", @"`IdPed` int NOT NULL,
`IdNfe` int DEFAULT NULL,
`Codigo` int NOT NULL AUTO_INCREMENT,
`cancelado` tinyint DEFAULT '0',
`DataEmissao` date DEFAULT NULL,
`DataSaida` date DEFAULT NULL,
PRIMARY KEY (`Codigo`)", Latin1);
        CreateTable("nfecodvendas", @"`nNfe` int DEFAULT NULL,
`CodVenda` int DEFAULT NULL,
`Id` int NOT NULL AUTO_INCREMENT,
`IdNfe` int DEFAULT NULL,
PRIMARY KEY (`Id`)", Latin1);
        CreateTable("nferelatorios", @"`Id` int NOT NULL AUTO_INCREMENT,
`nNfe` int DEFAULT NULL,
`CaminhoXml` varchar(256) DEFAULT NULL,
`EnviadoFtp` tinyint(1) DEFAULT '0',
`DataEmissao` datetime DEFAULT NULL,
`DataSaida` datetime DEFAULT NULL,
`Emissor` varchar(32) DEFAULT NULL,
`Cancelado` tinyint DEFAULT '0',
`ChaveNfe` varchar(45) DEFAULT NULL,
`AgCancel` tinyint DEFAULT '0',
`EnviarEmail` tinyint(1) DEFAULT '0',
`Status` int DEFAULT '100',
`VlNota` decimal(8,2) DEFAULT '0.00',
`IdCliente` int DEFAULT NULL,
`SR` tinyint(1) NOT NULL DEFAULT '0',
`EnvioAuto` tinyint(1) NOT NULL DEFAULT '0',
`UfDestino` char(2) DEFAULT '',
`cNfe` int DEFAULT '10',
PRIMARY KEY (`Id`)", Latin1);
        // No primary key or index is declared, so duplicate rows are accepted.
        CreateTable("obs", @"`Codigo` int DEFAULT NULL,
`Descricao` varchar(512) DEFAULT NULL,
`Venda` tinyint(1) DEFAULT NULL", Utf8);
        CreateTable("precosclientes", @"`id` int NOT NULL AUTO_INCREMENT,
`IdProd` int DEFAULT NULL,
`IdCliente` int DEFAULT NULL,
`Preco` decimal(8,2) NOT NULL DEFAULT '0.00',
`Preco2` decimal(8,2) NOT NULL DEFAULT '0.00',
PRIMARY KEY (`id`)", Latin1);
        CreateTable("precosfornecedores", @"`id` int NOT NULL AUTO_INCREMENT,
`IdProd` int DEFAULT NULL,
`IdForn` int DEFAULT NULL,
`Preco` decimal(8,2) NOT NULL DEFAULT '0.00',
PRIMARY KEY (`id`)", Latin1);
        CreateTable("produtos", @"`codigo` int NOT NULL AUTO_INCREMENT,
`descricao` varchar(64) DEFAULT NULL,
`unidade` char(2) DEFAULT NULL,
`grupo` int DEFAULT NULL,
`preco` decimal(8,2) DEFAULT '0.00',
`ocupacao` decimal(8,2) DEFAULT '0.00',
`M` tinyint(1) DEFAULT '0',
`T` tinyint(1) DEFAULT '0',
`Ncm` varchar(45) DEFAULT NULL,
`cFOP` varchar(45) DEFAULT NULL,
`Cest` varchar(45) DEFAULT '',
`Origem` int DEFAULT '0',
`TribPis` int DEFAULT '1',
`TribCofins` int DEFAULT '1',
`VlPis` decimal(8,4) DEFAULT '0.0000',
`VlCofins` decimal(8,4) DEFAULT '0.0000',
`ConvertCxUn` int DEFAULT '0',
`cFopExt` varchar(16) DEFAULT '6101',
`cFopSR` varchar(26) DEFAULT '5949',
`RotaForn` int NOT NULL DEFAULT '0',
`Sinonimos` json DEFAULT NULL,
`QntEmbalagem` int DEFAULT '1',
`convertQnt` varchar(32) DEFAULT '',
`QntCaixa` int NOT NULL DEFAULT '1',
`CstIbsCbs` int NOT NULL DEFAULT '-1',
`ClassTrib` varchar(6) NOT NULL DEFAULT '',
`pRedIbs` decimal(6,2) NOT NULL DEFAULT '0.00',
`pRedCbs` decimal(6,2) NOT NULL DEFAULT '0.00',
PRIMARY KEY (`codigo`)", Latin1);
        CreateTable("promocao", @"`Id` int NOT NULL AUTO_INCREMENT,
`IdCliente` int DEFAULT '0',
`Precos` json DEFAULT NULL,
`DiasSemana` varchar(512) DEFAULT '',
`Inicio` date DEFAULT '3000-01-01',
`Final` date DEFAULT '3000-01-01',
PRIMARY KEY (`Id`)", Utf8);
        CreateTable("redes", @"`Id` int NOT NULL AUTO_INCREMENT,
`Nome` varchar(64) DEFAULT NULL,
PRIMARY KEY (`Id`)", Utf8);
        // Both route tables start empty; step 2 seeds Codigo 1 in each when they have no rows.
        CreateTable("rotasclientes", @"`Codigo` int NOT NULL AUTO_INCREMENT,
`Nome` varchar(32) DEFAULT NULL,
PRIMARY KEY (`Codigo`)", Latin1);
        CreateTable("rotasforn", @"`Codigo` int NOT NULL AUTO_INCREMENT,
`Nome` varchar(32) DEFAULT NULL,
PRIMARY KEY (`Codigo`)", Latin1);
        CreateTable("tabcompras", @"`IdProd` int DEFAULT NULL,
`IdForn` int DEFAULT NULL,
`Preco` decimal(8,2) NOT NULL,
`Id` int NOT NULL AUTO_INCREMENT,
`domingo` decimal(8,2) NOT NULL DEFAULT '0.00',
`segunda` decimal(8,2) NOT NULL DEFAULT '0.00',
`terca` decimal(8,2) NOT NULL DEFAULT '0.00',
`quarta` decimal(8,2) NOT NULL DEFAULT '0.00',
`quinta` decimal(8,2) NOT NULL DEFAULT '0.00',
`sexta` decimal(8,2) NOT NULL DEFAULT '0.00',
`sabado` decimal(8,2) NOT NULL DEFAULT '0.00',
`manha` tinyint(1) NOT NULL,
`tarde` tinyint(1) NOT NULL,
`sec` tinyint(1) DEFAULT '0',
`IdRota` int DEFAULT NULL,
PRIMARY KEY (`Id`)", Latin1);
        CreateTable("tabvenda", @"`IdProd` int DEFAULT NULL,
`IdCliente` int DEFAULT NULL,
`Preco` decimal(8,2) NOT NULL,
`Id` int NOT NULL AUTO_INCREMENT,
`domingo` decimal(8,2) NOT NULL DEFAULT '0.00',
`segunda` decimal(8,2) NOT NULL DEFAULT '0.00',
`terca` decimal(8,2) NOT NULL DEFAULT '0.00',
`quarta` decimal(8,2) NOT NULL DEFAULT '0.00',
`quinta` decimal(8,2) NOT NULL DEFAULT '0.00',
`sexta` decimal(8,2) NOT NULL DEFAULT '0.00',
`sabado` decimal(8,2) NOT NULL DEFAULT '0.00',
`manha` tinyint(1) NOT NULL,
`tarde` tinyint(1) NOT NULL,
`sec` tinyint(1) DEFAULT '0',
PRIMARY KEY (`Id`)", Latin1);
        CreateTable("tabvendas", @"`IdProd` int DEFAULT NULL,
`IdCliente` int DEFAULT NULL,
`Preco` decimal(8,2) NOT NULL,
`Id` int NOT NULL AUTO_INCREMENT,
`domingo` decimal(8,2) NOT NULL DEFAULT '0.00',
`segunda` decimal(8,2) NOT NULL DEFAULT '0.00',
`terca` decimal(8,2) NOT NULL DEFAULT '0.00',
`quarta` decimal(8,2) NOT NULL DEFAULT '0.00',
`quinta` decimal(8,2) NOT NULL DEFAULT '0.00',
`sexta` decimal(8,2) NOT NULL DEFAULT '0.00',
`sabado` decimal(8,2) NOT NULL DEFAULT '0.00',
`manha` tinyint(1) NOT NULL,
`tarde` tinyint(1) NOT NULL,
`sec` tinyint(1) DEFAULT '0',
PRIMARY KEY (`Id`)", Latin1);
        CreateTable("tarefas", @"`Id` int NOT NULL AUTO_INCREMENT,
`Nome` varchar(120) NOT NULL DEFAULT '',
`Ativa` tinyint(1) NOT NULL DEFAULT '1',
`Dados` text NOT NULL,
`UltimaExecucao` datetime DEFAULT NULL,
`UltimoResultado` text,
`ExecutandoPor` varchar(64) NOT NULL DEFAULT '',
PRIMARY KEY (`Id`)", Utf8);
        CreateTable("tarefas_log", @"`Id` int NOT NULL AUTO_INCREMENT,
`IdTarefa` int NOT NULL,
`DataHora` datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
`Ok` tinyint(1) NOT NULL DEFAULT '1',
`Mensagem` text NOT NULL,
PRIMARY KEY (`Id`),
KEY `IdTarefa` (`IdTarefa`),
KEY `DataHora` (`DataHora`)", Utf8);
        CreateTable("tipogastosveiculo", @"`Codigo` int NOT NULL AUTO_INCREMENT,
`Descricao` varchar(64) DEFAULT NULL,
PRIMARY KEY (`Codigo`)", Latin1);
        CreateTable("unidades", @"`Nome` varchar(128) DEFAULT NULL,
`IdRota` int DEFAULT '1',
`Ordem` int DEFAULT '0',
`Id` int NOT NULL AUTO_INCREMENT,
`UUID` char(32) DEFAULT NULL,
PRIMARY KEY (`Id`)", Utf8);
        CreateTable("user_boletos", @"`Id` int NOT NULL AUTO_INCREMENT,
`Infor` json DEFAULT NULL,
`NomeBanco` varchar(128) DEFAULT NULL,
`DirLogo` varchar(1024) DEFAULT NULL,
`NumBoleto` int DEFAULT '1',
PRIMARY KEY (`Id`)", Utf8);
        // Inside this verbatim string, 'S\\N' reaches MySQL with two backslashes, which the server
        // reads as one, so the stored default is S\N. Step 3 seeds row Id 1 here.
        CreateTable("usuarios", @"`Id` int NOT NULL AUTO_INCREMENT,
`Nome` varchar(64) DEFAULT '',
`Tel` varchar(40) DEFAULT '',
`Email` varchar(64) DEFAULT '',
`Cpf_Cnpj` varchar(64) DEFAULT '',
`Ender` varchar(128) DEFAULT '',
`Cep` varchar(16) DEFAULT '',
`Bairro` varchar(45) DEFAULT '',
`Ie` varchar(45) DEFAULT '',
`NomeFantasia` varchar(64) DEFAULT '',
`Uf` varchar(2) DEFAULT '',
`Municipio` varchar(45) DEFAULT '',
`cMun` varchar(16) DEFAULT '',
`Numero` varchar(11) DEFAULT 'S\\N',
`cUf` int DEFAULT '33',
`Crt` int DEFAULT '3',
`CstIcms` varchar(8) DEFAULT '00',
`MD_ICMS` int DEFAULT '9',
`tPis` int DEFAULT '1',
`vlPis` decimal(8,4) DEFAULT '0.0000',
`vlCofins` decimal(8,4) DEFAULT '0.0000',
`tInsPis` int DEFAULT '8',
`tCofins` int DEFAULT '1',
`tInsCofins` int DEFAULT '8',
`cNF` int DEFAULT '1000',
`nNF` int DEFAULT '1',
`Serie` int DEFAULT '920',
`CstIpi` int DEFAULT '53',
`Enviou` tinyint DEFAULT '0',
`Beneficio` varchar(32) DEFAULT '',
`Alicota` decimal(10,0) DEFAULT '0',
`nNFC` int DEFAULT '1',
`cNFC` int DEFAULT '1000',
`vlCbs` decimal(8,2) DEFAULT '0.90',
`vlIbs` decimal(8,2) DEFAULT '0.10',
`CstIbsCbs` int DEFAULT '-1',
`ClasseIbsCbs` varchar(45) DEFAULT '00001',
`UltNsu` int DEFAULT '0',
`dhProxConsulta` datetime DEFAULT CURRENT_TIMESTAMP,
`dhProxConsDFePorChave` datetime DEFAULT CURRENT_TIMESTAMP,
PRIMARY KEY (`Id`)", Latin1);
        CreateTable("veiculos", @"`Codigo` int NOT NULL AUTO_INCREMENT,
`Nome` varchar(64) DEFAULT NULL,
`Cor` varchar(32) DEFAULT NULL,
`Placa` varchar(32) DEFAULT NULL,
`CodExterno` varchar(32) DEFAULT NULL,
PRIMARY KEY (`Codigo`)", Latin1);
        // KEY `indices` covers Codigo only; lookups by IdProd rely on ix_idprod from
        // IndicesDeDesempenho.
        CreateTable("vendasitens", @"`Codigo` int DEFAULT NULL,
`IdProd` int DEFAULT NULL,
`Quant` decimal(8,2) DEFAULT NULL,
`Preco` decimal(8,2) DEFAULT NULL,
`Id` int NOT NULL AUTO_INCREMENT,
`pg` tinyint(1) DEFAULT '0',
`dtPag` varchar(16) DEFAULT '',
PRIMARY KEY (`Id`),
KEY `indices` (`Codigo`)", Latin1);
        CreateTable("vendasnfe", @"`Id` int NOT NULL AUTO_INCREMENT,
`nNfe` int DEFAULT NULL,
`CodVenda` int DEFAULT NULL,
`CaminhoXml` varchar(256) DEFAULT NULL,
`EnviadoFtp` tinyint(1) DEFAULT '0',
`DataEmissao` datetime DEFAULT NULL,
`DataSaida` datetime DEFAULT NULL,
`Emissor` varchar(32) DEFAULT NULL,
`Cancelado` tinyint DEFAULT '0',
PRIMARY KEY (`Id`)", Latin1);
        // IdCliente is indexed here. The index on DataVenda and the GuidApp, IdFuncApp and DoApp
        // columns come from IndicesDeDesempenho and step 9.
        CreateTable("vendasped", @"`Codigo` int NOT NULL AUTO_INCREMENT,
`IdCliente` int NOT NULL,
`DataVenda` datetime DEFAULT CURRENT_TIMESTAMP,
`DataVenc` datetime DEFAULT CURRENT_TIMESTAMP,
`datapag` varchar(16) DEFAULT '',
`Pago` tinyint(1) DEFAULT '0',
`Cancelado` tinyint(1) DEFAULT '0',
`VlNota` decimal(8,2) NOT NULL DEFAULT '0.00',
`VlPago` decimal(8,2) NOT NULL DEFAULT '0.00',
`VlDesc` decimal(8,2) NOT NULL DEFAULT '0.00',
`Obs` int DEFAULT NULL,
`Ordem` int NOT NULL DEFAULT '0',
PRIMARY KEY (`Codigo`),
KEY `IdxIdCliente` (`IdCliente`)", Latin1);
        CreateTable("veranotacaocompra", @"`Id` int NOT NULL AUTO_INCREMENT,
`data` date DEFAULT NULL,
`anotou` tinyint(1) DEFAULT '0',
`avisar` tinyint(1) DEFAULT '1',
PRIMARY KEY (`Id`)", Latin1);
        CreateTable("veranotacaovenda", @"`Id` int NOT NULL AUTO_INCREMENT,
`data` date DEFAULT NULL,
`anotou` tinyint(1) DEFAULT '0',
`avisar` tinyint(1) DEFAULT '1',
PRIMARY KEY (`Id`)", Latin1);
    }
}
