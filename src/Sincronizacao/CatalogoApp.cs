/*
 * Builds the lists of Registro records that the app catalog receives, one list per type name, from
 * MySQL tables read through Ler. Montar is the entry point: it picks a builder by type string, and
 * each builder runs one or more SELECTs and turns columns into plain values with the S, I, D, B
 * and Dia helpers before packing them into a JObject. Every record's Guid comes either from the
 * row's GuidApp column or from GuidFixo applied to the type and local code. Related records point
 * at each other by these Guids instead of raw codes, so GuidFixo must return the same value for
 * the same inputs on every run. Builders that read GuidApp leave out rows where it is null (and
 * most also where it is empty), which is why GarantirGuids fills that column first.
 */
using System.Data;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using BrinoNor.Conf;
using BrinoNor.Func;
using BrinoNor.Ferramentas;
using Newtonsoft.Json.Linq;

namespace BrinoNor.Sincronizacao;

internal static class CatalogoApp
{
        /// <summary>
        /// Every number, decimal and date in this class is converted or formatted with the
        /// invariant culture, so decimal separators and date text do not follow the PC's regional
        /// settings.
        /// </summary>
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>
    /// Thirteen type names, each also a key handled by Montar; the windowed and derived types
    /// (venda, compra, gasto, nfenota, tabela, gastoveiculo, promocao, planilha) are not in this
    /// list.
    /// </summary>
    public static readonly string[] TiposCadastro =
    {
        "rota", "grupo", "funcionario", "cliente", "fornecedor", "produto", "tarefa", "opcao",
        "caixa", "boleto", "veiculo", "tipogastoveiculo", "localgastoveiculo"
    };

    /// <summary>Guid estável derivado — rodando duas vezes, ninguém duplica.</summary>
    public static string GuidFixo(string tipo, int codigo)
    {
        // The input is a fixed prefix, the type and the code joined by '|'. The separator keeps
        // distinct pairs distinct: type "x1" with code 2 gives "…|x1|2", while type "x" with code
        // 12 gives "…|x|12".
        byte[] material = Encoding.UTF8.GetBytes($"brinonor-app|{tipo}|{codigo}");
        // MD5 yields exactly 16 bytes, the length the Guid(byte[]) constructor requires. The same
        // text always gives the same Guid, and ToString returns it in lowercase hyphenated form.
        return new Guid(MD5.HashData(material)).ToString();
    }

    /// <summary>
    /// MySql.ReadMySql reports failure through the MySql.Error flag instead of throwing. Ler turns
    /// that flag into an InvalidOperationException carrying up to 90 characters of the SQL, and the
    /// builders that tolerate a missing table or column catch exactly that exception type.
    /// </summary>
    private static DataTable Ler(string sql)
    {
        DataTable d = MySql.ReadMySql(sql);
        if (MySql.Error)
            throw new InvalidOperationException("Não consegui ler o banco: " + (sql.Length > 90 ? sql[..90] + "…" : sql));
        return d;
    }

    /// <summary>
    /// S, I, D and B map a DBNull column to "", 0, 0m and false, so a payload field is never null.
    /// S also trims, which means padded text and blank text both compare as expected later.
    /// </summary>
    private static string S(DataRow r, string c) => r[c] is DBNull ? "" : (Convert.ToString(r[c], Inv) ?? "").Trim();
    private static int I(DataRow r, string c) => r[c] is DBNull ? 0 : Convert.ToInt32(r[c], Inv);
    private static decimal D(DataRow r, string c) => r[c] is DBNull ? 0m : Convert.ToDecimal(r[c], Inv);
    /// <summary>
    /// Convert.ToBoolean accepts MySQL's numeric flags: 0 becomes false and any other number
    /// becomes true.
    /// </summary>
    private static bool B(DataRow r, string c) => r[c] is not DBNull && Convert.ToBoolean(r[c], Inv);
    /// <summary>
    /// Only a real DateTime value is formatted as yyyy-MM-dd. DBNull or any other type gives "",
    /// and the time of day is dropped.
    /// </summary>
    private static string Dia(DataRow r, string c) => r[c] is DateTime dt ? dt.ToString("yyyy-MM-dd", Inv) : "";

    /// <summary>Data de início da janela — sempre pelo menos um dia para trás.</summary>
    public static string Desde(int dias) => DateTime.Today.AddDays(-Math.Max(1, dias)).ToString("yyyy-MM-dd", Inv);

    /// <summary>Garante Guid no que ainda não tem — a partir daqui tudo é imutável. Idempotente.</summary>
    public static void GarantirGuids(int diasPedidos)
    {
        string desde = Desde(diasPedidos);
        // uuid() is evaluated once per updated row, so each row gets its own value. Rows that
        // already have a GuidApp are skipped, which is what makes a second run change nothing.
        // Orders, expenses and vehicle expenses only get Guids inside the date window, while the
        // registries, the weekly tables and promocao get them for every row.
        string[] sqls =
        {
            "update clientes set GuidApp = uuid() where GuidApp is null or GuidApp = ''",
            "update fornecedores set GuidApp = uuid() where GuidApp is null or GuidApp = ''",
            "update produtos set GuidApp = uuid() where GuidApp is null or GuidApp = ''",
            $"update vendasped set GuidApp = uuid() where (GuidApp is null or GuidApp = '') and DataVenda >= '{desde} 00:00:00'",
            $"update comprasped set GuidApp = uuid() where (GuidApp is null or GuidApp = '') and DataCompra >= '{desde} 00:00:00'",
            $"update gastos set GuidApp = uuid() where (GuidApp is null or GuidApp = '') and Data >= '{desde} 00:00:00'",
            "update tabcompras set GuidApp = uuid() where GuidApp is null or GuidApp = ''",
            "update tabvendas set GuidApp = uuid() where GuidApp is null or GuidApp = ''",
            $"update gastosveiculos set GuidApp = uuid() where (GuidApp is null or GuidApp = '') and Data >= '{desde} 00:00:00'",
            "update promocao set GuidApp = uuid() where GuidApp is null or GuidApp = ''",
        };
        // The loop stops at the first failed UPDATE, but the updates that already ran stay
        // applied. The exception is thrown so callers do not go on to build records from tables
        // that lack GuidApp.
        foreach (string sql in sqls)
        {
            // Se a tabela ainda não tem a coluna, o UPDATE falha.
            if (!MySql.WriteMySql(sql))
                throw new InvalidOperationException("Não consegui preparar os cadastros para o app (GuidApp). O banco já foi atualizado para esta versão?");
        }
    }

    /// <summary>
    /// An unknown type returns an empty list. diasPedidos only matters for the windowed types
    /// (venda, compra, gasto, boleto, nfenota, gastoveiculo). "tabela" concatenates the purchase
    /// rows first and then the sale rows, and the two tipogastoveiculo/localgastoveiculo types
    /// share Descricoes with their own table names.
    /// </summary>
    public static List<Registro> Montar(string tipo, int diasPedidos) => tipo switch
    {
        "rota" => Rotas(),
        "grupo" => Grupos(),
        "funcionario" => Funcionarios(),
        "cliente" => Clientes(),
        "fornecedor" => Fornecedores(),
        "produto" => Produtos(),
        "tarefa" => Tarefas(),
        "opcao" => Opcoes(),
        "venda" => Pedidos(true, diasPedidos),
        "compra" => Pedidos(false, diasPedidos),
        "gasto" => Gastos(diasPedidos),
        "caixa" => Caixas(),
        "boleto" => Boletos(diasPedidos),
        "nfenota" => NotasNfe(diasPedidos),
        "tabela" => [.. TabelaSemanal(false), .. TabelaSemanal(true)],
        "veiculo" => Veiculos(),
        "tipogastoveiculo" => Descricoes("tipogastoveiculo", "tipogastosveiculo"),
        "localgastoveiculo" => Descricoes("localgastoveiculo", "locaisgastosveiculos"),
        "gastoveiculo" => GastosVeiculos(diasPedidos),
        "promocao" => Promocoes(),
        "planilha" => PlanilhaSite.Registros(),
        _ => []
    };

    private static List<Registro> TabelaSemanal(bool venda)
    {
        // Sales rows always get route 0. Purchase rows take the row's IdRota, then the supplier's
        // rota, then 1. For example, IdRota null with supplier rota 4 gives 4, and both null give
        // 1.
        string rota = venda ? "0" : "coalesce(t.IdRota, pa.rota, 1)";
        // The FROM/WHERE part comes from DaTabelaSemanal so the listing and ContarTabelaSemanal
        // apply the same filter. sec is coalesced to 0 so a missing value reads as false.
        DataTable d = Ler($"select t.GuidApp, t.Id, t.Preco, t.domingo, t.segunda, t.terca, t.quarta, t.quinta, t.sexta, t.sabado, " +
                          $"t.manha, t.tarde, coalesce(t.sec, 0) as sec, {rota} as rota, p.GuidApp as GProd, pa.GuidApp as GPessoa {DaTabelaSemanal(venda)} order by t.Id");
        // The Guid comes from the row's own GuidApp. Qtd holds seven quantities in
        // Sunday-to-Saturday order, so index 0 is domingo.
        return d.Rows.Cast<DataRow>().Select(r => new Registro
        {
            Tipo = "tabela",
            Guid = S(r, "GuidApp"),
            CodLocal = I(r, "Id"),
            Dados = new JObject
            {
                ["Para"] = venda ? "venda" : "compra",
                ["Id"] = I(r, "Id"),
                ["Produto"] = S(r, "GProd"),
                ["Pessoa"] = S(r, "GPessoa"),
                ["Preco"] = D(r, "Preco"),
                ["Qtd"] = new JArray(D(r, "domingo"), D(r, "segunda"), D(r, "terca"), D(r, "quarta"), D(r, "quinta"), D(r, "sexta"), D(r, "sabado")),
                ["Manha"] = B(r, "manha"),
                ["Tarde"] = B(r, "tarde"),
                ["Sec"] = B(r, "sec"),
                ["Rota"] = I(r, "rota"),
            }
        }).ToList();
    }

    /// <summary>Só entra na lista o programado (domingo a sábado) que tem produto e pessoa ligados ao catálogo do app.</summary>
    private static string DaTabelaSemanal(bool venda)
    {
        // The sale and purchase variants differ only in the weekly table, the person column and
        // the person table.
        string tabela = venda ? "tabvendas" : "tabcompras";
        string ligacao = venda ? "IdCliente" : "IdForn";
        string pessoa = venda ? "clientes" : "fornecedores";
        // Returns only the clause starting at "from", so callers add their own select list. The
        // inner joins drop rows whose product or person no longer exists, and the three GuidApp
        // tests drop rows that cannot yet be referenced by Guid.
        return $"from {tabela} t join produtos p on p.codigo = t.IdProd join {pessoa} pa on pa.codigo = t.{ligacao} " +
               "where t.GuidApp is not null and t.GuidApp <> '' " +
               "and p.GuidApp is not null and p.GuidApp <> '' and pa.GuidApp is not null and pa.GuidApp <> ''";
    }

    /// <summary>
    /// Returns null instead of 0 when the query fails, so Opcoes can leave the count out rather
    /// than report an empty table.
    /// </summary>
    private static int? ContarTabelaSemanal(bool venda)
    {
        try
        {
            DataTable d = Ler("select count(*) " + DaTabelaSemanal(venda));
            // count(*) always returns one row. The checks still map an absent or null result to 0.
            return d.Rows.Count > 0 && d.Rows[0][0] is not DBNull ? Convert.ToInt32(d.Rows[0][0], Inv) : 0;
        }
        catch (InvalidOperationException) { return null; }
    }

    /// <summary>
    /// Gastos lançados no PC dentro da janela, com a categoria deduzida da observação.
    /// </summary>
    private static List<Registro> Gastos(int dias)
    {
        // The categories are loaded once, before the rows are mapped, and every row is classified
        // against that same list.
        List<GastosCategorias.Categoria> categorias = GastosCategorias.Carregar();
        // Only rows inside the window that already have a GuidApp are sent, ordered by date and
        // then code.
        return Ler($"select Codigo, Valor, Obs, Data, Pago, GuidApp from gastos where Data >= '{Desde(dias)} 00:00:00' and GuidApp is not null and GuidApp <> '' order by Data, Codigo")
            .Rows.Cast<DataRow>().Select(r => new Registro
            {
                Tipo = "gasto",
                Guid = S(r, "GuidApp"),
                CodLocal = I(r, "Codigo"),
                Dados = new JObject
                {
                    ["Codigo"] = I(r, "Codigo"),
                    ["Data"] = Dia(r, "Data"),
                    ["Valor"] = D(r, "Valor"),
                    ["Obs"] = S(r, "Obs"),
                    ["Pago"] = B(r, "Pago"),
                    ["Categoria"] = GastosCategorias.Classificar(S(r, "Obs"), categorias),
                }
            }).ToList();
    }

    /// <summary>Registro único (CodLocal 0) para lotes que o PC sempre recalcula por completo.</summary>
    private static Registro Resumo(string tipo) => new()
    {
        Tipo = tipo,
        Guid = GuidFixo(tipo + "-resumo", 0),
        CodLocal = 0,
        Dados = new JObject
        {
            ["Resumo"] = true,
            ["Atualizado"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm", Inv),
        }
    };

    /// <summary>
    /// Caixas em uso — um registro por cliente ou unidade e status, com a lista das caixas, no lugar de um por caixa.
    /// </summary>
    private static List<Registro> Caixas()
    {
        // The summary record goes in first, so the list is never empty and still carries a fresh
        // Atualizado stamp when both queries fail.
        List<Registro> registros = [Resumo("caixa")];
        // An InvalidOperationException from either query ends the work, but records already added
        // from the client source are kept.
        try
        {
            // Boxes held by clients and boxes held by units are read from separate tables. Both
            // queries use the same column aliases so one grouping loop handles them, and only
            // statuses 1, 2 and 3 are included.
            foreach ((string origem, string sql) in new[]
            {
                ("cliente", "select caixas.Codigo 'Caixa',Status,DhUltimaLeitura 'Leitura',IdClienteAtual 'Id',coalesce(nullif(apelido, ''), nome) 'Nome',rota 'Rota' from caixas join clientes on caixas.IdClienteAtual = clientes.codigo where Status in (1,2,3) order by IdClienteAtual,Status,caixas.Codigo"),
                ("unidade", "select caixas.Codigo 'Caixa',Status,DhUltimaLeitura 'Leitura',IdClienteAtual 'Id',nome 'Nome',IdRota 'Rota' from caixas join unidades on caixas.IdClienteAtual = unidades.Id where Status in (1,2,3) order by IdClienteAtual,Status,caixas.Codigo"),
            })
            {
                // One record is built per owner and status. For example, client 12 holding boxes 5
                // and 7 in status 1 and box 9 in status 2 yields two records, with Caixas
                // [[5,…],[7,…]] and [[9,…]]. The SQL ordering keeps each box list in code order.
                foreach (IGrouping<(int Id, int Status), DataRow> g in Ler(sql).Rows.Cast<DataRow>().GroupBy(r => (Id: I(r, "Id"), Status: I(r, "Status"))))
                {
                    // Name and route come from the owner's joined row, so every row in the group
                    // has the same values and the first row is enough.
                    DataRow cab = g.First();
                    // Origin and status are part of the Guid text, so client 12 and unit 12, or
                    // one owner in two statuses, never share a Guid.
                    registros.Add(new Registro
                    {
                        Tipo = "caixa",
                        Guid = GuidFixo($"caixa-{origem}-{g.Key.Status}", g.Key.Id),
                        CodLocal = g.Key.Id,
                        Dados = new JObject
                        {
                            ["Origem"] = origem,
                            ["Id"] = g.Key.Id,
                            ["Nome"] = S(cab, "Nome"),
                            ["Rota"] = I(cab, "Rota"),
                            ["Status"] = g.Key.Status,
                            ["Caixas"] = new JArray(g.Select(r => new JArray(I(r, "Caixa"), Dia(r, "Leitura")))),
                        }
                    });
                }
            }
        }
        catch (InvalidOperationException) { }
        return registros;
    }

    /// <summary>Boletos sem baixa, mais os da janela recente — o histórico antigo não precisa descer todo o dia.</summary>
    private static List<Registro> Boletos(int dias)
    {
        // The variant with rede also joins clientes and redes. Boletos with status 0 or 1 are
        // included whatever their date, any status is included inside the window, and the newest
        // 5000 by Id are kept.
        string Consulta(bool comRede) =>
            "select boletos.Id 'Id',boletos.Cliente 'Cliente',boletos.IdCliente 'IdCliente',coalesce(boletos.SeuNumero,'') 'SeuNumero'," +
            "coalesce(boletos.NumBoleto,0) 'NumBoleto',coalesce(boletos.NotaFiscal,'') 'NotaFiscal'," +
            "coalesce(boletos.VlBoleto,0) 'Valor',boletos.Venc 'Venc',boletos.Data 'Data',coalesce(boletos.Status,0) 'Status'," +
            "coalesce(user_boletos.NomeBanco,'') 'NomeBanco'" + (comRede ? ",coalesce(redes.Nome,'') 'Rede'" : "") +
            " from boletos left join user_boletos on boletos.IdEmissor = user_boletos.Id" +
            (comRede ? " left join clientes on boletos.IdCliente = clientes.codigo left join redes on clientes.IdRede = redes.Id" : "") +
            $" where coalesce(boletos.Status,0) in (0,1) or date(boletos.Data) >= '{Desde(dias)}' order by boletos.Id desc limit 5000";

        // Starts with a summary record, as Caixas does, so the list is not empty even when both
        // queries fail.
        List<Registro> registros = [Resumo("boleto")];
        try
        {
            DataTable t;
            // If the query that joins redes fails, it is retried without that join. If the retry
            // also fails, the outer catch leaves only the summary record.
            try { t = Ler(Consulta(true)); }
            catch (InvalidOperationException) { t = Ler(Consulta(false)); }
            foreach (DataRow r in t.Rows)
            {
                // The Guid is derived from the boleto Id. SeuNumero is upper-cased, and Rede is ""
                // whenever the fallback query was used, which is detected by the absent column.
                registros.Add(new Registro
                {
                    Tipo = "boleto",
                    Guid = GuidFixo("boleto", I(r, "Id")),
                    CodLocal = I(r, "Id"),
                    Dados = new JObject
                    {
                        ["Id"] = I(r, "Id"),
                        ["Cliente"] = S(r, "Cliente"),
                        ["IdCliente"] = I(r, "IdCliente"),
                        ["SeuNumero"] = S(r, "SeuNumero").ToUpperInvariant(),
                        ["NumBoleto"] = I(r, "NumBoleto"),
                        ["Nota"] = S(r, "NotaFiscal"),
                        ["Valor"] = D(r, "Valor"),
                        ["Venc"] = Dia(r, "Venc"),
                        ["Data"] = Dia(r, "Data"),
                        ["Status"] = I(r, "Status"),
                        ["Banco"] = S(r, "NomeBanco"),
                        ["Rede"] = t.Columns.Contains("Rede") ? S(r, "Rede") : "",
                    },
                });
            }
        }
        catch (InvalidOperationException) { }
        return registros;
    }

    /// <summary>Notas emitidas na janela — cliente, rota, rede e se há celular já vêm daqui, sem depender do envio da venda.</summary>
    private static List<Registro> NotasNfe(int dias)
    {
        // group_concat collects every sale code of a note into one comma-separated text. The inner
        // joins on usuarios and clientes drop notes without a matching issuer or client, and
        // results are newest first, capped at 6000 rows.
        string Consulta(bool comRede) =>
            "select nfeRelatorios.Id 'Id',nfeRelatorios.nNfe 'NNfe',coalesce(nfeRelatorios.ChaveNfe,'') 'Chave'," +
            "nfeRelatorios.DataEmissao 'Data',coalesce(nfeRelatorios.Status,0) 'Status',coalesce(nfeRelatorios.VlNota,0) 'Valor'," +
            "coalesce(nfeRelatorios.SR,0) 'SR',clientes.Codigo 'IdCliente'," +
            "coalesce(nullif(clientes.Apelido,''),clientes.Nome) 'Cliente',coalesce(clientes.Cel,'') 'Cel',coalesce(clientes.rota,0) 'Rota'," +
            "usuarios.Id 'IdEmissor',coalesce(usuarios.Nome,'') 'Emissor'," +
            "coalesce(Tb1.CodVenda,'') 'CodVenda',coalesce(obs.descricao,'') 'Obs'" + (comRede ? ",coalesce(redes.Nome,'') 'Rede'" : "") +
            " from nfeRelatorios left join (select group_concat(CodVenda) 'CodVenda',IdNfe from NfeCodVendas group by IdNfe) Tb1 on nfeRelatorios.Id = Tb1.IdNfe" +
            " join usuarios on nfeRelatorios.Emissor = usuarios.Cpf_Cnpj left join obs on Tb1.CodVenda = obs.codigo join clientes on nfeRelatorios.IdCliente = clientes.codigo" +
            (comRede ? " left join redes on clientes.IdRede = redes.Id" : "") +
            $" where nfeRelatorios.DataEmissao >= '{Desde(dias)} 00:00:00' order by nfeRelatorios.DataEmissao desc, nfeRelatorios.nNfe desc limit 6000";

        // No summary record here, so a failure of both queries returns an empty list.
        List<Registro> registros = [];
        try
        {
            DataTable t;
            try { t = Ler(Consulta(true)); }
            catch (InvalidOperationException) { t = Ler(Consulta(false)); }
            // Only the first row of each note Id is used.
            HashSet<int> vistos = [];
            foreach (DataRow r in t.Rows)
            {
                int id = I(r, "Id");
                if (!vistos.Add(id)) continue; // a mesma nota pode vir repetida pelas junções
                string obs = S(r, "Obs");
                // Only digits are counted, so punctuation and spaces in the number are ignored.
                // For example, "(11) 9876-5432" has 10 digits and sets TemCel to true, while
                // "9876-5432" has 8 and sets it to false.
                int tel = S(r, "Cel").Count(char.IsDigit);
                // Obs is cut to its first 200 characters, with no ellipsis added.
                registros.Add(new Registro
                {
                    Tipo = "nfenota",
                    Guid = GuidFixo("nfenota", id),
                    CodLocal = id,
                    Dados = new JObject
                    {
                        ["Id"] = id,
                        ["Nota"] = I(r, "NNfe"),
                        ["Chave"] = S(r, "Chave"),
                        ["Data"] = Dia(r, "Data"),
                        ["Status"] = I(r, "Status"),
                        ["Valor"] = D(r, "Valor"),
                        ["SR"] = B(r, "SR"),
                        ["Cliente"] = S(r, "Cliente"),
                        ["IdCliente"] = I(r, "IdCliente"),
                        ["TemCel"] = tel >= 10,
                        ["Rota"] = I(r, "Rota"),
                        ["Rede"] = t.Columns.Contains("Rede") ? S(r, "Rede") : "",
                        ["IdEmissor"] = I(r, "IdEmissor"),
                        ["Emissor"] = S(r, "Emissor"),
                        ["Vendas"] = S(r, "CodVenda"),
                        ["Obs"] = obs.Length > 200 ? obs[..200] : obs,
                    },
                });
            }
        }
        catch (InvalidOperationException) { }
        return registros;
    }

    /// <summary>Os veículos, sempre a lista inteira.</summary>
    private static List<Registro> Veiculos() =>
        Ler("select Codigo, Nome, Cor, Placa from veiculos order by Codigo")
        .Rows.Cast<DataRow>().Select(r => new Registro
        {
            Tipo = "veiculo",
            Guid = GuidFixo("veiculo", I(r, "Codigo")),
            CodLocal = I(r, "Codigo"),
            Dados = new JObject { ["Codigo"] = I(r, "Codigo"), ["Nome"] = S(r, "Nome"), ["Cor"] = S(r, "Cor"), ["Placa"] = S(r, "Placa") }
        }).ToList();

    /// <summary>Descrições dos gastos de veículo — tipogastosveiculo e locaisgastosveiculos têm exatamente a mesma forma.</summary>
    private static List<Registro> Descricoes(string tipo, string tabela) =>
        Ler($"select Codigo, Descricao from {tabela} order by Codigo")
        .Rows.Cast<DataRow>().Select(r => new Registro
        {
            Tipo = tipo,
            Guid = GuidFixo(tipo, I(r, "Codigo")),
            CodLocal = I(r, "Codigo"),
            Dados = new JObject { ["Codigo"] = I(r, "Codigo"), ["Nome"] = S(r, "Descricao") }
        }).ToList();

    /// <summary>Gastos de veículo — veículo, tipo e local referenciados pelo Guid estável em vez do código cru.</summary>
    private static List<Registro> GastosVeiculos(int dias) =>
        Ler("select g.Codigo, g.Valor, g.CodGasto, g.Codlocal, g.CodVeiculo, g.Data, g.Pago, g.GuidApp, " +
            "v.Codigo as CV, t.Codigo as CT, l.Codigo as CL " +
            "from gastosveiculos g left join veiculos v on v.Codigo = g.CodVeiculo " +
            "left join tipogastosveiculo t on t.Codigo = g.CodGasto " +
            "left join locaisgastosveiculos l on l.Codigo = g.Codlocal " +
            $"where g.Data >= '{Desde(dias)} 00:00:00' and g.GuidApp is not null and g.GuidApp <> '' order by g.Data, g.Codigo")
        .Rows.Cast<DataRow>().Select(r => new Registro
        {
            Tipo = "gastoveiculo",
            Guid = S(r, "GuidApp"),
            CodLocal = I(r, "Codigo"),
            Dados = new JObject
            {
                ["Codigo"] = I(r, "Codigo"),
                ["Data"] = Dia(r, "Data"),
                ["Valor"] = D(r, "Valor"),
                ["Pago"] = B(r, "Pago"),
                ["Veiculo"] = r["CV"] is DBNull ? "" : GuidFixo("veiculo", I(r, "CV")),
                ["Tipo"] = r["CT"] is DBNull ? "" : GuidFixo("tipogastoveiculo", I(r, "CT")),
                ["Local"] = r["CL"] is DBNull ? "" : GuidFixo("localgastoveiculo", I(r, "CL")),
            }
        }).ToList();

    /// <summary>Preços especiais de cliente — lidos do JSON gravado na promoção e ligados ao produto pelo Guid do app.</summary>
    private static List<Registro> Promocoes()
    {
        // Product Guids are lower-cased here, so the references inside a promotion have the same
        // case as GuidFixo output.
        Dictionary<int, string> guidProduto = Ler("select codigo, GuidApp from produtos where GuidApp is not null and GuidApp <> ''")
            .Rows.Cast<DataRow>().ToDictionary(r => I(r, "codigo"), r => S(r, "GuidApp").ToLowerInvariant());
        List<Registro> registros = [];
        // Only promotions with their own GuidApp whose client also has one are read.
        foreach (DataRow p in Ler("select p.Id, p.Precos, p.DiasSemana, p.Inicio, p.Final, p.GuidApp, c.GuidApp as GCliente from promocao p " +
            "join clientes c on c.codigo = p.IdCliente where p.GuidApp is not null and p.GuidApp <> '' and c.GuidApp is not null and c.GuidApp <> '' order by p.Id").Rows)
        {
            // Stays empty when the stored JSON cannot be parsed or has no item list; the promotion
            // record is still sent.
            JArray produtos = [];
            try
            {
                // A lista aparece como "Produtos" ou "produtos", conforme a versão que gravou.
                JObject? lido = JObject.Parse(S(p, "Precos"));
                // Either property casing is accepted, and anything other than an array is ignored.
                if ((lido?["Produtos"] ?? lido?["produtos"]) is JArray itens)
                    foreach (JToken item in itens)
                    {
                        // Items with no Preco, or whose product has no Guid in the map, are
                        // skipped. A missing IdProd becomes 0 and goes through the same lookup.
                        int idProd = item.Value<int?>("IdProd") ?? 0;
                        decimal? preco = item.Value<decimal?>("Preco");
                        if (preco is { } novo && guidProduto.TryGetValue(idProd, out string? guid))
                            produtos.Add(new JObject { ["Produto"] = guid, ["Preco"] = novo });
                    }
            }
            catch (Exception ex) when (ex is Newtonsoft.Json.JsonException or InvalidCastException or FormatException or OverflowException) { }

            // DiasSemana is a comma-separated list. Entries are trimmed and empty ones dropped, so
            // " 1, 3,,5" becomes ["1","3","5"].
            string dias = S(p, "DiasSemana");
            JObject d = new()
            {
                ["Codigo"] = I(p, "Id"),
                ["Cliente"] = S(p, "GCliente"),
                ["Dias"] = new JArray(dias.Split(',').Select(d => d.Trim()).Where(d => d.Length > 0)),
                ["Produtos"] = produtos,
            };
            // Start and end dates are sent only when no weekdays are set; with weekdays present,
            // the date fields are left out.
            if (dias.Length == 0) { d["Inicio"] = Dia(p, "Inicio"); d["Final"] = Dia(p, "Final"); }
            registros.Add(new Registro { Tipo = "promocao", Guid = S(p, "GuidApp"), CodLocal = I(p, "Id"), Dados = d });
        }
        return registros;
    }

    /// <summary>
    /// Client routes and supplier routes share Tipo "rota" and are told apart by Para. Their Guids
    /// use different prefixes ("rotacli"/"rotaforn"), so the same Codigo in both tables does not
    /// collide, although CodLocal can repeat.
    /// </summary>
    private static List<Registro> Rotas()
    {
        List<Registro> lista = [];
        foreach (DataRow r in Ler("select Codigo, Nome from rotasclientes order by Codigo").Rows)
            lista.Add(new Registro { Tipo = "rota", Guid = GuidFixo("rotacli", I(r, "Codigo")), CodLocal = I(r, "Codigo"),
                Dados = new JObject { ["Codigo"] = I(r, "Codigo"), ["Nome"] = S(r, "Nome"), ["Para"] = "cliente" } });
        foreach (DataRow r in Ler("select Codigo, Nome from rotasforn order by Codigo").Rows)
            lista.Add(new Registro { Tipo = "rota", Guid = GuidFixo("rotaforn", I(r, "Codigo")), CodLocal = I(r, "Codigo"),
                Dados = new JObject { ["Codigo"] = I(r, "Codigo"), ["Nome"] = S(r, "Nome"), ["Para"] = "fornecedor" } });
        return lista;
    }

    /// <summary>
    /// Product groups, with the Guid derived from the group code.
    /// </summary>
    private static List<Registro> Grupos() =>
        Ler("select Codigo, nome from grupoprod order by Codigo").Rows.Cast<DataRow>().Select(r => new Registro { Tipo = "grupo", Guid = GuidFixo("grupo", I(r, "Codigo")), CodLocal = I(r, "Codigo"), Dados = new JObject { ["Codigo"] = I(r, "Codigo"), ["Nome"] = S(r, "nome") } }).ToList();

    /// <summary>
    /// Employees, with the Guid derived from the employee code.
    /// </summary>
    private static List<Registro> Funcionarios() =>
        Ler("select codigo, nome, cel, acessos from funcionarios order by codigo").Rows.Cast<DataRow>().Select(r =>
        {
            JObject d = new() { ["Codigo"] = I(r, "codigo"), ["Nome"] = S(r, "nome"), ["Cel"] = S(r, "cel") };
            // Os acessos só entram quando há o que mandar.
            if (AcessosFunc.ParaApp(S(r, "acessos")) is { } acessos) d["Acessos"] = acessos;
            // The Guid is derived from the employee code, so an employee keeps the same Guid as
            // long as the code does not change.
            return new Registro { Tipo = "funcionario", Guid = GuidFixo("funcionario", I(r, "codigo")), CodLocal = I(r, "codigo"), Dados = d };
        }).ToList();

    /// <summary>
    /// Opções do PC que o app segue: venda para o dia seguinte, planilhas, impressão e contagem da tabela semanal.
    /// </summary>
    private static List<Registro> Opcoes()
    {
        // A single options record with code 1 and a fixed Guid, so each build replaces the
        // previous one.
        JObject o = new()
        {
            ["Codigo"] = 1,
            ["VendaDiaSeguinte"] = Config.ConfvendaCompra.ProximoDia,
            ["PlanilhaProximoDia"] = Config.ConfvendaCompra.ProximoDiaPlanilha,
            ["Planilhas"] = PlanilhasDoPrograma(),
        };
        // Any exception while building the print settings just leaves Impressao out of the record.
        try { o["Impressao"] = ImpressaoApp.Montar(); } catch { }
        // Contagem da tabela semanal de compra e de venda; fica de fora quando não deu para contar.
        int? contagem = ContarTabelaSemanal(false);
        // Each count is added only when ContarTabelaSemanal returned a number; null means the
        // query failed.
        if (contagem is int compras) o["TabelaCompras"] = compras;
        contagem = ContarTabelaSemanal(true);
        if (contagem is int vendas) o["TabelaVendas"] = vendas;
        return [new Registro { Tipo = "opcao", Guid = GuidFixo("opcao", 1), CodLocal = 1, Dados = o }];
    }

    /// <summary>
    /// As planilhas do programa que têm abas, com os dias tirados do nome de cada uma.
    /// </summary>
    private static JArray PlanilhasDoPrograma()
    {
        JArray lista = [];
        try
        {
            // Only folders with at least one tab are listed, and a null Alterada becomes "". Any
            // exception is logged, and the folders gathered before it are still returned.
            foreach (PastaPlanilha p in PlanilhaApp.Pastas().Where(p => p.Abas > 0))
                lista.Add(new JObject
                {
                    ["Id"] = p.Id,
                    ["Nome"] = p.Nome,
                    ["Abas"] = p.Abas,
                    ["Alterada"] = p.Alterada?.ToString("yyyy-MM-dd HH:mm", Inv) ?? "",
                    ["Dias"] = new JArray(PlanilhaApp.DiasDoNome(p.Nome)),
                });
        }
        catch (Exception ex) { Global.Log("Não consegui listar as planilhas para o app: " + ex.Message, "AppSync"); }
        return lista;
    }

    /// <summary>Só as tarefas que têm alguma ação, com o resumo de cada uma e o último resultado encurtado.</summary>
    private static List<Registro> Tarefas()
    {
        List<Registro> registros = [];
        // Tasks without actions are left out entirely.
        foreach (BrinoNor.Tarefas.Tarefa t in BrinoNor.Tarefas.BancoTarefas.Listar().Where(t => t.Acoes.Count > 0))
        {
            // Line breaks become spaces. Over 200 characters, the text is cut to 200 and "…" is
            // appended.
            string resultado = t.UltimoResultado.Replace("\r", " ").Replace("\n", " ").Trim();
            if (resultado.Length > 200) resultado = resultado[..200] + "…";
            registros.Add(new Registro
            {
                Tipo = "tarefa",
                Guid = GuidFixo("tarefa", t.Id),
                CodLocal = t.Id,
                Dados = new JObject
                {
                    ["Codigo"] = t.Id,
                    ["Nome"] = t.Nome,
                    ["Ativa"] = t.Ativa,
                    ["Cliente"] = t.ResumoCliente(),
                    ["Dia"] = t.ResumoDia(),
                    ["Acoes"] = t.ResumoAcoes(),
                    ["Quando"] = t.ResumoQuando(),
                    ["Ultima"] = t.UltimaExecucao?.ToString("yyyy-MM-dd HH:mm", Inv) ?? "",
                    ["Resultado"] = resultado,
                }
            });
        }
        return registros;
    }

    /// <summary>
    /// Ligado is the GuidApp of the supplier this client is linked to, or "" when there is no link.
    /// A municipality code of "0" is sent as "".
    /// </summary>
    private static List<Registro> Clientes() =>
        Ler("select codigo, nome, apelido, cel, cel2, tel, email, cidade, bairro, ender, numero, estado, cep, compl, cpf, ie, cMun, rota, Prazo, kg, GuidApp, " +
            "(select f.GuidApp from fornecedores f where f.codigo = clientes.IdForn) as Ligado from clientes where GuidApp is not null order by codigo").Rows.Cast<DataRow>().Select(r => new Registro
            {
                Tipo = "cliente", Guid = S(r, "GuidApp"), CodLocal = I(r, "codigo"),
                Dados = new JObject
                {
                    ["Codigo"] = I(r, "codigo"), ["Nome"] = S(r, "nome"), ["Apelido"] = S(r, "apelido"),
                    ["Cel"] = S(r, "cel"), ["Cel2"] = S(r, "cel2"), ["Tel"] = S(r, "tel"), ["Email"] = S(r, "email"),
                    ["Cidade"] = S(r, "cidade"), ["Bairro"] = S(r, "bairro"), ["Ender"] = S(r, "ender"), ["Numero"] = S(r, "numero"),
                    ["Estado"] = S(r, "estado"), ["Cep"] = S(r, "cep"), ["Compl"] = S(r, "compl"), ["Cpf"] = S(r, "cpf"),
                    ["Ie"] = S(r, "ie"), ["CodMun"] = S(r, "cMun") == "0" ? "" : S(r, "cMun"), ["Rota"] = I(r, "rota"), ["Prazo"] = I(r, "Prazo"),
                    ["Kg"] = B(r, "kg"), ["Ligado"] = S(r, "Ligado")
                }
            }).ToList();

    /// <summary>
    /// Mirrors Clientes: Ligado is the GuidApp of the linked client, or "".
    /// </summary>
    private static List<Registro> Fornecedores() =>
        Ler("select codigo, nome, cel, cel2, bairro, rota, email, ender, numero, cidade, estado, kg, GuidApp, " +
            "(select c.GuidApp from clientes c where c.codigo = fornecedores.IdCliente) as Ligado from fornecedores where GuidApp is not null order by codigo").Rows.Cast<DataRow>().Select(r => new Registro
            {
                Tipo = "fornecedor", Guid = S(r, "GuidApp"), CodLocal = I(r, "codigo"),
                Dados = new JObject
                {
                    ["Codigo"] = I(r, "codigo"), ["Nome"] = S(r, "nome"), ["Cel"] = S(r, "cel"), ["Cel2"] = S(r, "cel2"),
                    ["Bairro"] = S(r, "bairro"), ["Rota"] = I(r, "rota"), ["Email"] = S(r, "email"), ["Ender"] = S(r, "ender"),
                    ["Numero"] = S(r, "numero"), ["Cidade"] = S(r, "cidade"), ["Estado"] = S(r, "estado"), ["Kg"] = B(r, "kg"),
                    ["Ligado"] = S(r, "Ligado")
                }
            }).ToList();

    /// <summary>
    /// Produtos com os preços especiais de cliente e de fornecedor embutidos, lidos em lote.
    /// </summary>
    private static List<Registro> Produtos()
    {
        // Maps client and supplier codes to their Guids, so special prices refer to people by
        // Guid.
        Dictionary<int, string> guidCliente = Ler("select codigo, GuidApp from clientes where GuidApp is not null")
            .Rows.Cast<DataRow>().ToDictionary(r => I(r, "codigo"), r => S(r, "GuidApp"));
        Dictionary<int, string> guidForn = Ler("select codigo, GuidApp from fornecedores where GuidApp is not null")
            .Rows.Cast<DataRow>().ToDictionary(r => I(r, "codigo"), r => S(r, "GuidApp"));

        Dictionary<int, JArray> precosPorProduto = [];
        // Keeps rows where either price is positive and groups them by product.
        foreach (DataRow r in Ler("select IdProd, IdCliente, Preco, Preco2 from precosclientes where Preco > 0 or Preco2 > 0 order by IdProd, IdCliente").Rows)
        {
            // Prices for clients that have no Guid are dropped.
            if (!guidCliente.TryGetValue(I(r, "IdCliente"), out string? gc)) continue;
            JObject preco = new() { ["C"] = gc, ["P"] = D(r, "Preco") };
            // P2 is included only when positive. For example, Preco 5 and Preco2 0 gives {C, P:5},
            // while Preco 0 and Preco2 4 gives {C, P:0, P2:4}.
            if (D(r, "Preco2") > 0) preco["P2"] = D(r, "Preco2");
            int idProd = I(r, "IdProd");
            // Each product's list is created on first use and reused for its later rows.
            if (!precosPorProduto.TryGetValue(idProd, out JArray? lista)) precosPorProduto[idProd] = lista = [];
            lista.Add(preco);
        }
        Dictionary<int, JArray> precosFornPorProduto = [];
        // Supplier prices follow the same grouping, but only Preco greater than 0 counts and
        // prices for suppliers without a Guid are dropped.
        foreach (DataRow r in Ler("select IdProd, IdForn, Preco from precosfornecedores where Preco > 0 order by IdProd, IdForn").Rows)
        {
            if (!guidForn.TryGetValue(I(r, "IdForn"), out string? gf)) continue;
            int idProd = I(r, "IdProd");
            if (!precosFornPorProduto.TryGetValue(idProd, out JArray? lista)) precosFornPorProduto[idProd] = lista = [];
            lista.Add(new JObject { ["F"] = gf, ["P"] = D(r, "Preco") });
        }

        List<Registro> registros = [];
        // A product with no special prices gets empty Precos and PrecosForn arrays instead of
        // missing fields.
        foreach (DataRow r in Ler("select codigo, descricao, unidade, grupo, preco, ocupacao, M, T, GuidApp from produtos where GuidApp is not null order by codigo").Rows)
        {
            int cod = I(r, "codigo");
            registros.Add(new Registro
            {
                Tipo = "produto", Guid = S(r, "GuidApp"), CodLocal = cod,
                Dados = new JObject
                {
                    ["Codigo"] = cod, ["Nome"] = S(r, "descricao"), ["Unidade"] = S(r, "unidade"),
                    ["Grupo"] = I(r, "grupo"), ["Preco"] = D(r, "preco"), ["Ocupacao"] = D(r, "ocupacao"),
                    ["Manha"] = B(r, "M"), ["Tarde"] = B(r, "T"),
                    ["Precos"] = precosPorProduto.TryGetValue(cod, out JArray? p) ? p : new JArray(),
                    ["PrecosForn"] = precosFornPorProduto.TryGetValue(cod, out JArray? pf) ? pf : new JArray()
                }
            });
        }
        return registros;
    }

    private static List<Registro> Pedidos(bool venda, int dias)
    {
        string data = Desde(dias);
        // One method serves both sales and purchases: only the table, column and key names change
        // with the venda flag.
        string ped = venda ? "vendasped" : "comprasped", itens = venda ? "vendasitens" : "comprasitens";
        string dataCol = venda ? "DataVenda" : "DataCompra", pessoaCol = venda ? "IdCliente" : "IdForn";
        string pessoaTab = venda ? "clientes" : "fornecedores", tipo = venda ? "venda" : "compra";

        // Itens por pedido, lidos em lote.
        Dictionary<int, JArray> itensPorPedido = [];
        // Items are read in one query for the whole window, by joining the order table for its
        // date. Items whose product has no Guid are dropped, and ordering by order code and item
        // Id keeps each order's items in entry order.
        foreach (DataRow r in Ler($"select i.Codigo, i.Quant, i.Preco, pr.GuidApp as ProdGuid from {itens} i " +
                                  $"inner join produtos pr on pr.codigo = i.IdProd " +
                                  $"inner join {ped} p on p.Codigo = i.Codigo " +
                                  $"where p.{dataCol} >= '{data} 00:00:00' and pr.GuidApp is not null order by i.Codigo, i.Id").Rows)
        {
            int codigo = I(r, "Codigo");
            if (!itensPorPedido.TryGetValue(codigo, out JArray? lista)) itensPorPedido[codigo] = lista = [];
            lista.Add(new JObject { ["Produto"] = S(r, "ProdGuid"), ["Quant"] = D(r, "Quant"), ["Preco"] = D(r, "Preco") });
        }

        string colVenc = venda ? "DataVenc" : "DataVenc";
        // The inner join on the person table leaves out orders whose client or supplier has no
        // Guid.
        DataTable pedidos = Ler($"select p.Codigo, p.{pessoaCol} as IdPessoa, p.{dataCol} as Dt, p.{colVenc} as Venc, p.Pago, p.Cancelado, p.VlNota, p.VlPago, p.VlDesc, " +
                                  $"p.IdFuncApp, p.DoApp, p.GuidApp, x.GuidApp as PessoaGuid from {ped} p inner join {pessoaTab} x on x.codigo = p.{pessoaCol} " +
                                  $"where p.{dataCol} >= '{data} 00:00:00' and p.GuidApp is not null and x.GuidApp is not null order by p.Codigo");
        List<Registro> registros = [];
        foreach (DataRow r in pedidos.Rows)
        {
            int codigo = I(r, "Codigo");
            JObject dados = new()
            {
                ["Codigo"] = codigo,
                ["Data"] = Dia(r, "Dt"),
                ["Venc"] = Dia(r, "Venc"),
            };
            // The person reference is stored under "Cliente" for sales and "Fornecedor" for
            // purchases.
            dados[venda ? "Cliente" : "Fornecedor"] = S(r, "PessoaGuid");
            dados["Total"] = D(r, "VlNota");
            dados["Pago"] = B(r, "Pago");
            dados["Cancelado"] = B(r, "Cancelado");
            dados["VlPago"] = D(r, "VlPago");
            dados["Desc"] = D(r, "VlDesc");
            dados["FuncionarioCodigo"] = I(r, "IdFuncApp");
            dados["DoApp"] = B(r, "DoApp");
            // An order whose items were all filtered out, or that had none, gets an empty array.
            dados["Itens"] = itensPorPedido.TryGetValue(codigo, out JArray? ien) ? ien : new JArray();
            // Se a edição deste pedido deu erro, o motivo vai junto.
            string guid = S(r, "GuidApp");
            // The error map is keyed by lower-case Guid, so the stored GuidApp is lower-cased
            // before the lookup.
            if (SincronizadorApp.ErrosEdicao.TryGetValue(guid.ToLowerInvariant(), out string? edicao))
                dados["ErroEdicao"] = edicao;
            registros.Add(new Registro { Tipo = tipo, Guid = guid, CodLocal = codigo, Dados = dados });
        }
        return registros;
    }
}
