using System.Data;
using System.Globalization;
using System.Linq;

namespace BrinoNor.FenbeRo;

/// <summary>
/// Memória por cliente. TUDO que o bot aprende vai pra cá — estilo (caixa ≠ molho), embalagem,
/// apelido E NOTAS livres. A nota fica salva e vale para os próximos pedidos do mesmo cliente.
/// </summary>
public static class MemoriaCliente
{
    public const string TipoEmbalagem = "embalagem";
    public const string TipoNota = "nota";
    public const string UnCaixa = "caixa";
    public const string UnMolho = "molho";

    const string Select =
        "select m.Id,m.IdCliente,m.Tipo,m.IdProd,m.Unidade,m.Valor,m.Texto,m.Origem,m.Criado," +
        "coalesce(c.apelido,'') NomeCliente,coalesce(p.descricao,'') NomeProduto " +
        "from memoria_clientes m left join clientes c on c.codigo = m.IdCliente " +
        "left join produtos p on p.codigo = m.IdProd ";

    static readonly object trava = new();
    static readonly Dictionary<int, (DateTime ate, List<Memoria> itens)> cache = new();
    static bool tabelaOk;

    public static bool CriarTabela()
    {
        // After one successful create the flag skips the statement; a failed create leaves it
        // false so the next call retries.
        if (tabelaOk) return true;
        tabelaOk = MySql.WriteMySql(
            "create table if not exists memoria_clientes (" +
            "Id int auto_increment primary key, IdCliente int not null, Tipo varchar(20) not null, " +
            "IdProd int not null default 0, Unidade varchar(20) not null default '', Valor double not null default 0, " +
            "Texto varchar(500) not null default '', Origem varchar(500) not null default '', " +
            "Criado datetime not null, index ix_mem_cliente (IdCliente));");
        return tabelaOk;
    }

    /// <summary>
    /// Invariant culture keeps the decimal separator a dot inside SQL; 2.5 becomes "2.5", and
    /// 12.34567 becomes "12.346".
    /// </summary>
    static string Q(double v) => v.ToString("0.###", CultureInfo.InvariantCulture);

    static Memoria DaLinha(DataRow r) => new()
    {
        Id = Convert.ToInt32(r["Id"]),
        IdCliente = Convert.ToInt32(r["IdCliente"]),
        Tipo = Convert.ToString(r["Tipo"]) ?? "",
        IdProd = Convert.ToInt32(r["IdProd"]),
        Unidade = Convert.ToString(r["Unidade"]) ?? "",
        Valor = Convert.ToDouble(r["Valor"]),
        Texto = Convert.ToString(r["Texto"]) ?? "",
        Origem = Convert.ToString(r["Origem"]) ?? "",
        Criado = r["Criado"] is DateTime dt ? dt : DateTime.MinValue,
        NomeCliente = r.Table.Columns.Contains("NomeCliente") ? Convert.ToString(r["NomeCliente"]) ?? "" : "",
        NomeProduto = r.Table.Columns.Contains("NomeProduto") ? Convert.ToString(r["NomeProduto"]) ?? "" : ""
    };

    /// <summary>Memória do cliente (cache curto). Chamado várias vezes por pedido — não pode travar a tela.</summary>
    public static List<Memoria> DoCliente(int idCliente)
    {
        if (idCliente <= 0) return new List<Memoria>();
        // Entries are kept for two minutes from the time they were stored; the same list instance
        // is returned to every caller, so callers must not modify it.
        lock (trava)
            if (cache.TryGetValue(idCliente, out var c) && DateTime.Now - c.ate < TimeSpan.FromMinutes(2))
                return c.itens;

        var lista = new List<Memoria>();
        try
        {
            if (!CriarTabela()) return lista;
            var t = MySql.ReadMySql(Select + $"where m.IdCliente = {idCliente} order by m.Criado");
            if (!MySql.Error) lista = t.Rows.Cast<DataRow>().Select(DaLinha).ToList();
        }
        catch { }
        // A failed or empty read is cached as an empty list for two minutes too, so a database
        // outage is not retried on every call during that window.
        lock (trava) cache[idCliente] = (DateTime.Now, lista);
        return lista;
    }

    /// <summary>Todas de TODOS os clientes — base do agente que revisa o cadastro de tudo.</summary>
    public static List<Memoria> Todas()
    {
        if (!CriarTabela()) return new List<Memoria>();
        var t = MySql.ReadMySql(Select + "order by c.apelido, m.Criado desc");
        return MySql.Error ? new List<Memoria>() : t.Rows.Cast<DataRow>().Select(DaLinha).ToList();
    }

    /// <summary>Embalagens do cliente por (produto, unidade) → unidades por kg. Injetado no prompt da IA.</summary>
    public static Dictionary<(int idProd, string unid), double> Embalagens(int idCliente)
    {
        var d = new Dictionary<(int, string), double>();
        // Rows are ordered by Criado, so if duplicates still exist the newest value wins for the
        // same key.
        foreach (var m in DoCliente(idCliente).Where(x => x.Tipo == TipoEmbalagem && x.Valor > 1))
            d[(m.IdProd, m.Unidade)] = m.Valor;
        return d;
    }

    public static void Invalidar(int idCliente) { lock (trava) cache.Remove(idCliente); }

    /// <summary>
    /// Uma embalagem por (cliente, produto, unidade) — salvar essa MESMA de novo atualiza em vez de
    /// empilhar. Valor até 1 não é gravado.
    /// </summary>
    public static bool SalvarEmbalagem(int idCliente, int idProd, string unidade, double valor, string origem)
    {
        // Values of 1 or less are rejected here, matching Embalagens, which also ignores them when
        // reading.
        if (idCliente <= 0 || idProd <= 0 || valor <= 1 || !CriarTabela()) return false;
        // Any unit other than molho is stored as caixa, so an unknown or misspelled unit becomes
        // caixa rather than a third kind.
        unidade = unidade == UnMolho ? UnMolho : UnCaixa;
        var cOr = Tela.Sql(origem.Length > 480 ? origem[..480] : origem);
        var ok = MySql.WriteMySql(
            $"delete from memoria_clientes where IdCliente = {idCliente} and Tipo = '{TipoEmbalagem}' and IdProd = {idProd} and Unidade = '{unidade}'; " +
            $"insert into memoria_clientes(IdCliente,Tipo,IdProd,Unidade,Valor,Origem,Criado) values({idCliente},'{TipoEmbalagem}',{idProd},'{unidade}',{Q(valor)},'{cOr}',now());");
        Invalidar(idCliente);
        return ok;
    }

    /// <summary>
    /// Nota livre. A MESMA nota repetida não gruda de novo: compara normalizada (sem mudar as palavras
    /// — só caixa/acento/espaço) e ignora se já existe.
    /// </summary>
    public static bool SalvarNota(int idCliente, string texto, string origem)
    {
        texto = (texto ?? "").Trim();
        // Notes shorter than four characters after trimming are not stored.
        if (idCliente <= 0 || texto.Length < 4 || !CriarTabela()) return false;
        if (texto.Length > 480) texto = texto[..480];

        var chave = InterpretadorPedido.Norm(texto);
        // The check runs against the cached list, so a note saved by another process in the last
        // two minutes may not be seen and can be inserted twice.
        if (DoCliente(idCliente).Any(m => m.Tipo == TipoNota && InterpretadorPedido.Norm(m.Texto) == chave))
            return false; // já sabia — não grava cópia

        var cTxt = Tela.Sql(texto);
        var cOr = Tela.Sql(origem.Length > 480 ? origem[..480] : origem);
        var ok = MySql.WriteMySql(
            $"insert into memoria_clientes(IdCliente,Tipo,Texto,Origem,Criado) values({idCliente},'{TipoNota}','{cTxt}','{cOr}',now());");
        // poda: mantém só as mais recentes
        MySql.WriteMySql(
            $"delete from memoria_clientes where IdCliente = {idCliente} and Tipo = '{TipoNota}' and Id not in " +
            $"(select Id from (select Id from memoria_clientes where IdCliente = {idCliente} and Tipo = '{TipoNota}' order by Criado desc limit {MaxNotas}) x);");
        Invalidar(idCliente);
        return ok;
    }

    public const int MaxNotas = 40;

    public static bool Excluir(int id, int idCliente)
    {
        // Only the given client's cache entry is cleared, so idCliente must be the owner of the
        // row Id.
        var ok = MySql.WriteMySql($"delete from memoria_clientes where Id = {id};");
        Invalidar(idCliente);
        return ok;
    }
}

public sealed class Memoria
{
    public int Id, IdCliente, IdProd;
    public string Tipo = "";
    public string Unidade = "";
    public double Valor;
    public string Texto = "";
    public string Origem = "";
    public DateTime Criado;
    public string NomeCliente = "";
    public string NomeProduto = "";

    /// <summary>Frase legível do que sabe — vai pro prompt da IA e pra tela.</summary>
    public string Descricao() => Tipo == MemoriaCliente.TipoEmbalagem
        ? $"1 {Unidade} de {(NomeProduto.Length > 0 ? NomeProduto : "produto " + IdProd)} = {LinhaPedido.Fmt(Valor)} unidades"
        : Texto;
}
