/*
 * Ranks suppliers 1 to 5 from one MySQL query over the last 365 days of purchases, and keeps the
 * result in a static dictionary and in a tab-separated text file. Obter and AtualizarSeNecessario
 * both call Carregar first, which reads the file into Cache under Trava once per process. The file
 * header's date and database hash decide whether the ranking is current. AtualizarSeNecessario
 * starts Calcular on a worker task when it is stale, guarded by the Executando flag and a
 * 30-minute pause after each attempt. Calcular hands the rows to Salvar, which rewrites the file
 * and then swaps the in-memory state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MySqlConnector;

namespace BrinoNor.Ferramentas;

// Ranking dos fornecedores pela qualidade das compras. Fica em cache local; é calculado
// uma vez por dia, em segundo plano, e recalculado na troca de banco de dados.
internal static class RankingFornecedores
{
    /// <summary>
    /// Written into the file header and compared on load; a file whose header holds another number
    /// is ignored, leaving the cache empty.
    /// </summary>
    private const int Versao = 1;
    /// <summary>
    /// Sets the start of the query window in Calcular and is also quoted in the Detalhe text.
    /// </summary>
    private const int DiasHistorico = 365;
    private const double Margem = 0.10;    // preço 10% acima/abaixo da média do período conta como caro/barato

    /// <summary>
    /// Guards Cache, DataDoCache and BancoDoCache, which Carregar fills on the caller's thread and
    /// Salvar replaces from the worker task.
    /// </summary>
    private static readonly object Trava = new();
    /// <summary>
    /// Null means the file has not been read yet; once set, even to an empty dictionary, Carregar
    /// never reads the file again and only Salvar replaces it.
    /// </summary>
    private static Dictionary<int, InfoRanking>? Cache;
    /// <summary>
    /// Date (yyyy-MM-dd) of the ranking held, from the file header or from Salvar; compared as a
    /// string with Hoje.
    /// </summary>
    private static string DataDoCache = "";
    /// <summary>
    /// Database hash of the ranking held; when it differs from IdBanco(), Obter returns null and
    /// AtualizarSeNecessario recalculates.
    /// </summary>
    private static string BancoDoCache = "";
    /// <summary>
    /// MinValue lets the first call pass the 30-minute check in AtualizarSeNecessario.
    /// </summary>
    private static DateTime UltimaTentativa = DateTime.MinValue;
    /// <summary>
    /// 1 while a Calcular task is running, 0 otherwise; only changed through Interlocked.Exchange.
    /// </summary>
    private static int Executando;

    private static string Arquivo => Path.Combine(Global.DiretorioConfigInterno, "RankingFornecedores_V1.txt");

    /// <summary>
    /// First 12 hex characters of the SHA-256 of the connection string, so the header holds a hash
    /// rather than the connection string; a null string is hashed as "".
    /// </summary>
    private static string IdBanco() => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(MySql.ender_mysql ?? ""))).Substring(0, 12);

    /// <summary>
    /// Invariant format keeps the date string identical between writing the header and comparing
    /// it.
    /// </summary>
    private static string Hoje => DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

    // ---------------------------------------------------------------------------------------------
    #region API

    /// <summary>Nível do fornecedor ou null se não houver ranking dele.</summary>
    public static InfoRanking? Obter(int idFornecedor)
    {
        // Any exception, such as an unreadable file, gives null, the same result as a supplier
        // with no ranking.
        try
        {
            Carregar();
            // A ranking is returned only if it belongs to the current database; after switching
            // connection, every supplier gives null until Salvar stores a ranking for the new one.
            return Cache != null && BancoDoCache == IdBanco() && Cache.TryGetValue(idFornecedor, out var r) ? r : null;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>Estrelas visíveis: "★★★☆☆"</summary>
    public static string Estrelas(int nivel)
    {
        // Out-of-range levels are clamped: 7 gives five filled stars, -1 gives five empty ones.
        nivel = Math.Clamp(nivel, 0, 5);
        return new string('★', nivel) + new string('☆', 5 - nivel);
    }

    /// <summary>Cor do nível: 5 verde, 4 verde-claro, 3 âmbar, 2 laranja, 1 vermelho.</summary>
    public static Color Cor(int nivel) => nivel switch
    {
        >= 5 => Color.FromArgb(22, 163, 74),
        4 => Color.FromArgb(101, 163, 13),
        3 => Color.FromArgb(202, 138, 4),
        2 => Color.FromArgb(234, 88, 12),
        _ => Color.FromArgb(220, 38, 38),
    };

    /// <summary>
    /// Any level under 2, including 0 or negative, maps to "Fraco", matching the red fallback in
    /// Cor.
    /// </summary>
    public static string NomeNivel(int nivel) => nivel switch
    {
        >= 5 => "Excelente",
        4 => "Muito bom",
        3 => "Bom",
        2 => "Regular",
        _ => "Fraco",
    };

    /// <summary>Texto para mostrar quando o mouse para em cima da estrela.</summary>
    public static string Detalhe(InfoRanking r)
    {
        // pt-BR makes the points use a decimal comma and "C2" format the total as Brazilian
        // currency.
        var ci = CultureInfo.GetCultureInfo("pt-BR");
        var sb = new StringBuilder();
        sb.Append($"Nível {r.Nivel} {Estrelas(r.Nivel)} ({NomeNivel(r.Nivel)})\n");
        // The query joins profile labels with " + "; each label goes on its own line here, and an
        // empty profile is shown as "Regular".
        sb.Append(r.Perfil.Length > 0 ? r.Perfil.Replace(" + ", "\n") : "Regular").Append("\n\n");
        sb.Append($"Pontos: {r.Pontos.ToString("0.0", ci)} de 100\n");
        sb.Append($"Comprado nos últimos {DiasHistorico} dias: {r.Total.ToString("C2", ci)}");
        return sb.ToString();
    }

    /// <summary>Uma linha com o nível, as estrelas e o perfil do fornecedor.</summary>
    public static string Texto(InfoRanking r)
    {
        // The profile is appended only when it says something beyond "Regular".
        return $"Nível {r.Nivel}  {Estrelas(r.Nivel)}" +
               (r.Perfil.Length > 0 && r.Perfil != "Regular" ? "  ·  " + r.Perfil : "");
    }

    /// <summary>
    /// Dispara o recálculo em segundo plano se o ranking estiver velho.
    /// Roda no máximo uma vez por dia e por banco de dados.
    /// </summary>
    public static void AtualizarSeNecessario(int esperarSegundos = 0)
    {
        // Every failure is swallowed, so callers never see errors from the check itself.
        try
        {
            if (!MySql.Conexão) return;
            // Needed on the first call so DataDoCache and BancoDoCache reflect the file before
            // they are compared.
            Carregar();
            // Today's ranking for this database already exists.
            if (DataDoCache == Hoje && BancoDoCache == IdBanco()) return;
            if ((DateTime.Now - UltimaTentativa).TotalMinutes < 30) // não insiste se falhou agora há pouco
                return;
            // Exchange returns the previous value: 1 means another calculation is running, so this
            // call leaves; the finally block at the end of the task sets it back to 0.
            if (Interlocked.Exchange(ref Executando, 1) == 1) return;

            // Set before the task starts, so a failed run still blocks new attempts for 30
            // minutes.
            UltimaTentativa = DateTime.Now;
            // Fire-and-forget: the caller returns at once and the result reaches Obter through
            // Salvar.
            _ = Task.Run(() =>
            {
                try
                {
                    // Optional delay before the query starts, given in seconds by the caller.
                    if (esperarSegundos > 0) Thread.Sleep(esperarSegundos * 1000);
                    Calcular();
                }
                catch (Exception ex)
                {
                    // The error is only logged; the next try waits for the 30-minute check.
                    Global.Log("Ranking fornecedores: " + ex.Message, "Erros");
                }
                finally
                {
                    Interlocked.Exchange(ref Executando, 0);
                }
            });
        }
        catch
        {
        }
    }
    #endregion

    // ---------------------------------------------------------------------------------------------
    #region Cálculo (roda no MySQL)

    // Monta o ranking fornecedor por fornecedor com regras simples e explicáveis. A nota é uma média
    // ponderada de critérios de 0 a 1; depois a nota final define o nível de 1 a 5.
    // MySQL 8. Os totais em Fatia/Vendeu_no_caro são em dinheiro (soma dos itens), não por data.
    private const string Sql = @"WITH itens AS (            -- 1) todos os itens comprados no período
    SELECT p.IdForn, p.DataCompra AS dia, i.IdProd,
           i.Quant AS quant, i.Preco AS preco, i.Quant * i.Preco AS valor
    FROM comprasItens i
    JOIN comprasPed  p ON p.Codigo = i.Codigo
    WHERE p.DataCompra BETWEEN @ini AND @fim
      AND i.Quant > 0 AND i.Preco > 0
),
ref_prod AS (              -- 2) preço médio (ponderado) de cada produto no período
    SELECT IdProd, SUM(valor) / SUM(quant) AS preco_ref
    FROM itens GROUP BY IdProd
),
ref_dia AS (               -- 3) preço do produto em cada dia
    SELECT IdProd, dia,
           SUM(valor) / SUM(quant)  AS preco_dia,
           MIN(preco)               AS menor_dia,
           MAX(preco)               AS maior_dia,
           COUNT(DISTINCT IdForn)   AS qtd_forn
    FROM itens GROUP BY IdProd, dia
),
caro_prod AS (             -- 4) quantos dias cada produto ficou caro no mercado (0 = preço estável)
    SELECT d.IdProd, SUM(d.preco_dia >= r.preco_ref * (1 + @margem)) AS dias_caro
    FROM ref_dia d JOIN ref_prod r ON r.IdProd = d.IdProd
    GROUP BY d.IdProd
),
classif AS (               -- 5) classifica cada item: mercado caro/barato e se ""fez preço""
    SELECT i.IdForn, i.IdProd, i.dia, i.valor, i.preco, d.preco_dia,
           CASE WHEN d.preco_dia >= r.preco_ref * (1 + @margem) THEN 'CARO'
                WHEN d.preco_dia <= r.preco_ref * (1 - @margem) THEN 'BARATO'
                ELSE 'NORMAL' END AS mercado,
           -- fez preço = menor preço do dia E realmente mais barato que algum outro (empate não conta)
           CASE WHEN d.qtd_forn >= 2 AND i.preco <= d.menor_dia AND d.menor_dia < d.maior_dia
                THEN 1 ELSE 0 END AS fez_preco
    FROM itens i
    JOIN ref_prod r ON r.IdProd = i.IdProd
    JOIN ref_dia  d ON d.IdProd = i.IdProd AND d.dia = i.dia
),
exposicao AS (             -- 6) dias de mercado caro nos produtos que o fornecedor trabalha
    SELECT x.IdForn, SUM(c.dias_caro) AS dias_caro_exp
    FROM (SELECT DISTINCT IdForn, IdProd FROM itens) x
    JOIN caro_prod c ON c.IdProd = x.IdProd
    GROUP BY x.IdForn
),
dias_mercado AS (SELECT COUNT(DISTINCT dia) AS total FROM itens),   -- dias em que houve alguma compra
forn AS (                  -- 7) números por fornecedor
    SELECT c.IdForn,
           COUNT(*)                                            AS itens,
           COUNT(DISTINCT c.IdProd)                            AS produtos,
           COUNT(DISTINCT c.dia)                               AS dias_ativo,
           COUNT(DISTINCT DATE_FORMAT(c.dia, '%Y-%m'))         AS meses_ativo,
           SUM(c.valor)                                        AS valor_total,
           SUM(CASE WHEN c.mercado = 'CARO'   THEN c.valor END) AS valor_caro,
           SUM(CASE WHEN c.mercado = 'BARATO' THEN c.valor END) AS valor_barato,
           SUM(CASE WHEN c.mercado = 'NORMAL' THEN c.valor END) AS valor_normal,
           SUM(c.fez_preco) / COUNT(*)                         AS pct_fez_preco,
           SUM(c.valor * (c.preco / c.preco_dia - 1)) / SUM(c.valor) AS preco_vs_mercado  -- negativo = abaixo do mercado
    FROM classif c GROUP BY c.IdForn
),
pontos AS (                -- 8) notas de 0 a 1
    SELECT f.*, COALESCE(e.dias_caro_exp, 0) AS dias_caro_exp,
           f.valor_total / SUM(f.valor_total) OVER ()  AS fatia,
           COALESCE(f.valor_caro, 0)   / f.valor_total AS pct_caro,
           COALESCE(f.valor_barato, 0) / f.valor_total AS pct_barato,
           LEAST(1, f.dias_ativo / m.total)            AS freq_dias,                          -- % dos dias com compra em que ele entregou
           PERCENT_RANK() OVER (ORDER BY COALESCE(f.valor_caro, 0)) AS n_caro,               -- forneceu muito quando estava caro
           PERCENT_RANK() OVER (ORDER BY f.pct_fez_preco)           AS n_fez,                -- fez preço (usado no perfil)
           PERCENT_RANK() OVER (ORDER BY f.preco_vs_mercado DESC)   AS n_preco,              -- cobra abaixo do mercado
           LEAST(1, f.dias_ativo / m.total)                         AS n_const,              -- entrega todo dia
           1 - GREATEST(0, COALESCE(f.valor_barato, 0) / f.valor_total
                         - COALESCE(f.valor_caro, 0)   / f.valor_total) AS n_regular         -- penaliza quem só vende no barato
    FROM forn f
    CROSS JOIN dias_mercado m
    LEFT JOIN exposicao e ON e.IdForn = f.IdForn
),
nota AS (                  -- 9) nota final. Se o mercado nunca ficou caro nos produtos dele, o peso do ""caro"" sai da conta
    SELECT p.*,
           ( IF(p.dias_caro_exp > 0, 0.30 * p.n_caro, 0) + 0.20 * p.n_preco
             + 0.35 * p.n_const + 0.15 * p.n_regular )
           / ( IF(p.dias_caro_exp > 0, 0.30, 0) + 0.20 + 0.35 + 0.15 ) AS score
    FROM pontos p
)
SELECT fo.Codigo AS Id, fo.Nome AS Fornecedor,
       -- 1 (fraco) a 5 (excelente). Não passa do nível 4: quem cobra 5% ou mais acima do mercado
       -- e quem trabalha com um produto só.
       LEAST(IF(p.preco_vs_mercado >= 0.05 OR p.produtos = 1, 4, 5), 1 + FLOOR(p.score * 5)) AS Nivel,
       ROUND(p.score * 100, 1)                         AS Pontos,               -- 0 a 100: desempata dentro do mesmo nível
       IF(p.itens < 5, 'Poucos dados',
          COALESCE(NULLIF(CONCAT_WS(' + ',
             CASE WHEN p.n_fez >= 0.80 AND p.pct_fez_preco >= 0.30 THEN 'Melhor preço' END,
             CASE WHEN p.freq_dias >= 0.80 THEN 'Entrega todo dia' END,
             CASE WHEN p.dias_caro_exp > 0 AND p.n_caro >= 0.80 AND p.n_const >= 0.75 THEN 'Parceiro firme' END,
             CASE WHEN p.dias_caro_exp > 0 AND p.n_caro >= 0.80 AND p.preco_vs_mercado <= 0 THEN 'Salva no caro' END,
             CASE WHEN p.fatia >= 0.25 THEN 'Grande volume' END,
             CASE WHEN p.produtos = 1 THEN 'Só 1 produto' END,
             CASE WHEN p.dias_caro_exp > 0 AND p.pct_barato >= 0.70 AND p.pct_caro < 0.10 THEN 'Só no barato'
                  WHEN p.dias_caro_exp > 0 AND p.pct_caro < 0.10 AND p.pct_barato < 0.70 THEN 'Some no caro' END,
             CASE WHEN p.preco_vs_mercado >= 0.05 AND p.produtos >= 3 AND p.pct_caro >= 0.40 THEN 'Atravessador provável'
                  WHEN p.preco_vs_mercado >= 0.05 THEN 'Acima do mercado' END,
             CASE WHEN p.n_const <= 0.25 THEN 'Ocasional' END
          ), ''), 'Regular'))                          AS Perfil,
       ROUND(p.valor_total, 2)                         AS Total_comprado,
       ROUND(COALESCE(p.valor_caro, 0), 2)             AS Vendeu_no_caro,
       ROUND(COALESCE(p.valor_barato, 0), 2)           AS Vendeu_no_barato,
       ROUND(COALESCE(p.valor_normal, 0), 2)           AS Vendeu_no_normal,     -- caro + barato + normal = Total_comprado
       ROUND(p.pct_caro   * 100, 1)                    AS Pct_no_caro,
       ROUND(p.pct_barato * 100, 1)                    AS Pct_no_barato,
       ROUND(COALESCE(p.valor_normal, 0) / p.valor_total * 100, 1) AS Pct_no_normal,
       ROUND(p.fatia * 100, 1)                         AS Fatia_do_total_pct,
       ROUND(p.pct_fez_preco * 100, 1)                 AS Pct_fez_preco,
       ROUND(p.preco_vs_mercado * 100, 1)              AS Preco_vs_mercado_pct,
       p.produtos                                      AS Produtos,
       p.dias_ativo                                    AS Dias_entregou,
       ROUND(p.freq_dias * 100, 1)                     AS Pct_dos_dias,
       p.meses_ativo                                   AS Meses_ativo
FROM nota p
JOIN Fornecedores fo ON fo.Codigo = p.IdForn
ORDER BY Nivel DESC, p.score DESC, p.valor_total DESC;";
    #endregion

    // ---------------------------------------------------------------------------------------------
    #region Arquivo de cache

    private static void Calcular()
    {
        // Both dates use yyyy-MM-dd for @ini and @fim; with BETWEEN the window includes both the
        // first day and today.
        var fim = Hoje;
        var ini = DateTime.Today.AddDays(-DiasHistorico).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        var dt = new DataTable();
        // Uses its own connection for each run, closed once the adapter has filled the table.
        using (var cn = new MySqlConnection(MySql.ender_mysql))
        {
            cn.Open();
            // Allows the query up to 900 seconds (15 minutes).
            using var cmd = new MySqlCommand(Sql, cn) { CommandTimeout = 900 };
            cmd.Parameters.AddWithValue("@ini", ini);
            cmd.Parameters.AddWithValue("@fim", fim);
            cmd.Parameters.AddWithValue("@margem", Margem);
            using var da = new MySqlDataAdapter(cmd);
            da.Fill(dt);
        }

        // Keyed by supplier code; if the query returned the same Id twice, the later row would
        // overwrite the earlier.
        var lista = new Dictionary<int, InfoRanking>();
        foreach (DataRow row in dt.Rows)
        {
            var id = Convert.ToInt32(row["Id"], CultureInfo.InvariantCulture);
            lista[id] = new InfoRanking(
                id,
                Convert.ToString(row["Fornecedor"], CultureInfo.InvariantCulture) ?? "",
                Convert.ToInt32(row["Nivel"], CultureInfo.InvariantCulture),
                Convert.ToDouble(row["Pontos"], CultureInfo.InvariantCulture),
                Convert.ToString(row["Perfil"], CultureInfo.InvariantCulture) ?? "",
                Convert.ToDouble(row["Total_comprado"], CultureInfo.InvariantCulture));
        }

        // Only after the file write succeeds do Obter callers see the new ranking.
        Salvar(lista);
    }

    // código<TAB>nivel<TAB>pontos<TAB>total<TAB>perfil<TAB>nome — uma linha por fornecedor; perfil e
    // nome têm Tab/quebra de linha trocados por espaço.
    private static string Limpar(string s) => s.Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');

    private static void Salvar(Dictionary<int, InfoRanking> lista)
    {
        Directory.CreateDirectory(Global.DiretorioConfigInterno);
        var sb = new StringBuilder();
        // Header fields: marker, Versao, today's date and the database hash; Carregar checks all
        // four.
        sb.Append("#RankingFornecedores\t").Append(Versao).Append('\t').Append(Hoje).Append('\t').AppendLine(IdBanco());
        foreach (var r in lista.Values)
        {
            // Invariant "0.0" and "0.00" match the InvariantCulture parsing in Carregar; the name
            // is the last field, so it is read back as c[5].
            sb.Append(r.Id).Append('\t')
              .Append(r.Nivel).Append('\t')
              .Append(r.Pontos.ToString("0.0", CultureInfo.InvariantCulture)).Append('\t')
              .Append(r.Total.ToString("0.00", CultureInfo.InvariantCulture)).Append('\t')
              .Append(Limpar(r.Perfil)).Append('\t')
              .AppendLine(Limpar(r.Nome));
        }
        var tmp = Arquivo + ".tmp";
        File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
        // Move with overwrite replaces the old file with the finished temporary one.
        File.Move(tmp, Arquivo, true); // gravar direto corromperia a leitura de quem estiver lendo agora
        // Memory is updated only after the file is in place, so a failed write leaves the previous
        // state untouched.
        lock (Trava)
        {
            Cache = lista;
            DataDoCache = Hoje;
            BancoDoCache = IdBanco();
        }
    }

    /// <summary>
    /// Cache is set before the file is read, so on a missing, empty or mismatched file it stays
    /// empty and later calls return immediately; read errors propagate to Obter and
    /// AtualizarSeNecessario, which catch them.
    /// </summary>
    private static void Carregar()
    {
        lock (Trava)
        {
            if (Cache != null) return;
            Cache = new();
            if (!File.Exists(Arquivo)) return;
            var linhas = File.ReadAllLines(Arquivo, Encoding.UTF8);
            if (linhas.Length == 0) return;
            var cab = linhas[0].Split('\t');
            // A short header, wrong marker or other version leaves DataDoCache empty, so the next
            // AtualizarSeNecessario recalculates.
            if (cab.Length < 4 || cab[0] != "#RankingFornecedores" || cab[1] != Versao.ToString()) return;
            DataDoCache = cab[2];
            BancoDoCache = cab[3];
            // ranking de outro banco de dados não é usado: recalcula na próxima atualização
            if (BancoDoCache != IdBanco()) return;
            for (int i = 1; i < linhas.Length; i++)
            {
                var c = linhas[i].Split('\t');
                // Lines with fewer than six fields are skipped; Limpar keeps the profile and name
                // from adding tabs.
                if (c.Length < 6) continue;
                // Lines whose code or level is not an integer are skipped.
                if (!int.TryParse(c[0], out var id) || !int.TryParse(c[1], out var nv)) continue;
                // Points and total fall back to 0 when they do not parse.
                _ = double.TryParse(c[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var pts);
                _ = double.TryParse(c[3], NumberStyles.Float, CultureInfo.InvariantCulture, out var total);
                // Field order follows Salvar: name in c[5], profile in c[4]; a repeated code keeps
                // the last line.
                Cache[id] = new InfoRanking(id, c[5], nv, pts, c[4], total);
            }
        }
    }
    #endregion
}
