using System.Data;
using MySqlConnector;

namespace BrinoNor.Conf;

/// Cadastro "dos dois lados": todo cliente pode ser fornecedor e vice-versa.
/// Cada um ganha uma coluna que aponta para o outro (clientes.IdForn e
/// fornecedores.IdCliente) e os telefones, e-mail e endereço passam de um lado para o outro.
internal static class VinculoCadastro
{
    /// <summary>
    /// 0 means no linked supplier or no such client, since coalesce(max()) always returns one row.
    /// </summary>
    public static int FornecedorDoCliente(int cliente)
        => Numero($"select coalesce(max(IdForn), 0) from clientes where codigo = {cliente}");

    public static int ClienteDoFornecedor(int fornecedor)
        => Numero($"select coalesce(max(IdCliente), 0) from fornecedores where codigo = {fornecedor}");

    private static int Numero(string sql)
    {
        var dt = MySql.ReadMySql(sql);
        // A failed read also gives 0, the same as not linked.
        return MySql.Error || dt.Rows.Count == 0 ? 0 : Convert.ToInt32(dt.Rows[0][0]);
    }

    /// <summary>
    /// Exato is true for an exact name match, not one found only by containment.
    /// </summary>
    internal sealed record Candidato(int Codigo, string Nome, bool Exato);

    // No máximo 10 candidatos ainda soltos, os de nome exato primeiro.
    public static List<Candidato> FornecedoresParaLigar(int cliente) => Candidatos($"""
        select f.codigo, f.nome, (f.nome = c.apelido or (c.nome <> '' and f.nome = c.nome)) as exato
           from fornecedores f join clientes c on c.codigo = {cliente}
           where f.IdCliente = 0 and f.nome <> '' and (
                 f.nome = c.apelido or (c.nome <> '' and f.nome = c.nome)
              or (char_length(f.nome) >= 4 and (c.apelido like concat('%', f.nome, '%') or c.nome like concat('%', f.nome, '%')))
              or (char_length(c.apelido) >= 4 and f.nome like concat('%', c.apelido, '%'))
              or (char_length(c.nome) >= 4 and f.nome like concat('%', c.nome, '%')))
           order by exato desc, f.nome limit 10
        """);

    /// <summary>
    /// Same rules as FornecedoresParaLigar, from the supplier side. The client's apelido is the
    /// name shown and must not be blank. Containment only counts when the contained name has at
    /// least 4 characters, so a name like "Ana" matches only exactly.
    /// </summary>
    public static List<Candidato> ClientesParaLigar(int fornecedor) => Candidatos($"""
        select c.codigo, c.apelido as nome, (c.apelido = f.nome or (c.nome <> '' and c.nome = f.nome)) as exato
           from clientes c join fornecedores f on f.codigo = {fornecedor}
           where c.IdForn = 0 and c.apelido <> '' and f.nome <> '' and (
                 c.apelido = f.nome or (c.nome <> '' and c.nome = f.nome)
              or (char_length(f.nome) >= 4 and (c.apelido like concat('%', f.nome, '%') or c.nome like concat('%', f.nome, '%')))
              or (char_length(c.apelido) >= 4 and f.nome like concat('%', c.apelido, '%'))
              or (char_length(c.nome) >= 4 and f.nome like concat('%', c.nome, '%')))
           order by exato desc, c.apelido limit 10
        """);

    /// <summary>
    /// An error gives an empty list, the same as no candidate. The exato column comes back as a
    /// number and is read as nonzero.
    /// </summary>
    private static List<Candidato> Candidatos(string sql)
    {
        var dt = MySql.ReadMySql(sql);
        return MySql.Error ? [] : dt.Rows.Cast<System.Data.DataRow>()
            .Select(r => new Candidato(Convert.ToInt32(r[0]), Convert.ToString(r[1]) ?? "", Convert.ToInt32(r[2]) != 0))
            .ToList();
    }

    /// Amarra duas linhas que guardam a mesma empresa. Coluna em branco puxa do outro lado;
    /// coluna já preenchida nunca é sobrescrita.
    public static bool Ligar(int cliente, int fornecedor)
    {
        // 0 means "not linked" in both link columns, so it can never be one side of a pair.
        if (cliente <= 0 || fornecedor <= 0)
            return false;
        // `IdForn = 0` e `IdCliente = 0` na mesma ida: só liga se os dois ainda estiverem soltos.
        if (!MySql.WriteMySql($"update clientes c, fornecedores f set c.IdForn = f.codigo, f.IdCliente = c.codigo where c.codigo = {cliente} and f.codigo = {fornecedor} and c.IdForn = 0 and f.IdCliente = 0"))
            return false;
        // Reading both sides back confirms the pair really points at each other. If either was
        // already linked, the update changed nothing.
        if (FornecedorDoCliente(cliente) != fornecedor || ClienteDoFornecedor(fornecedor) != cliente)
            return false;
        // Fills only blank supplier columns from the client, cut to each left() length. A client
        // numero of "S/N" is carried as blank. Both fill results are ignored, so true means linked
        // even if a fill failed.
        MySql.WriteMySql($"""
            update fornecedores f join clientes c on c.codigo = f.IdCliente set
                 f.cel    = if(coalesce(f.cel, '')    = '', left(coalesce(c.cel, ''), 14), f.cel),
                 f.cel2   = if(coalesce(f.cel2, '')   = '', left(coalesce(c.cel2, ''), 16), f.cel2),
                 f.bairro = if(coalesce(f.bairro, '') = '', left(coalesce(c.bairro, ''), 32), f.bairro),
                 f.email  = if(coalesce(f.email, '')  = '', left(coalesce(c.email, ''), 64), f.email),
                 f.ender  = if(coalesce(f.ender, '')  = '', left(coalesce(c.ender, ''), 128), f.ender),
                 f.numero = if(coalesce(f.numero, '') = '', left(coalesce(nullif(c.numero, 'S/N'), ''), 16), f.numero),
                 f.cidade = if(coalesce(f.cidade, '') = '', left(coalesce(c.cidade, ''), 256), f.cidade),
                 f.estado = if(coalesce(f.estado, '') = '', left(coalesce(c.estado, ''), 2), f.estado)
               where f.codigo = {fornecedor}
            """);
        // In this direction "S/N" counts as blank and is replaced only when the supplier has a
        // number. An empty cel2 becomes NULL.
        MySql.WriteMySql($"""
            update clientes c join fornecedores f on f.IdCliente = c.codigo set
                 c.cel    = if(coalesce(c.cel, '')    = '', left(coalesce(f.cel, ''), 64), c.cel),
                 c.cel2   = if(coalesce(c.cel2, '')   = '', nullif(left(coalesce(f.cel2, ''), 30), ''), c.cel2),
                 c.bairro = if(coalesce(c.bairro, '') = '', left(coalesce(f.bairro, ''), 128), c.bairro),
                 c.email  = if(coalesce(c.email, '')  = '', left(coalesce(f.email, ''), 512), c.email),
                 c.ender  = if(coalesce(c.ender, '')  = '', left(coalesce(f.ender, ''), 512), c.ender),
                 c.numero = if(coalesce(c.numero, '') in ('', 'S/N'), if(coalesce(f.numero, '') = '', c.numero, left(f.numero, 32)), c.numero),
                 c.cidade = if(coalesce(c.cidade, '') = '', left(coalesce(f.cidade, ''), 128), c.cidade),
                 c.estado = if(coalesce(c.estado, '') = '', left(coalesce(f.estado, ''), 2), c.estado)
               where c.codigo = {cliente}
            """);
        return true;
    }

    /// Cadastra como fornecedor um Cliente que ainda não é dos dois lados. Devolve o
    /// código novo, ou 0 se o Cliente já tiver fornecedor ou se algo falhar.
    public static int CriarFornecedorDoCliente(int cliente, int rotaFornecedor)
    {
        // The pre-check skips clients already linked. The insert's own IdForn = 0 filter covers a
        // link made in between.
        if (cliente <= 0 || FornecedorDoCliente(cliente) != 0)
            return 0;
        // The supplier name is the client's apelido, falling back to nome when apelido is empty.
        // The new row is found later by its IdCliente, not by an insert id.
        List<string> cmds = [
            $"""
            insert into fornecedores(nome, cel, cel2, bairro, rota, email, ender, numero, cidade, estado, IdCliente)
               select left(coalesce(nullif(apelido, ''), nome), 64), left(coalesce(cel, ''), 14), left(coalesce(cel2, ''), 16), left(coalesce(bairro, ''), 32), {rotaFornecedor},
                      left(coalesce(email, ''), 64), left(coalesce(ender, ''), 128), left(coalesce(nullif(numero, 'S/N'), ''), 16), left(coalesce(cidade, ''), 256), left(coalesce(estado, ''), 2), codigo
               from clientes where codigo = {cliente} and IdForn = 0
            """,
            // O `and IdForn = 0` fica no mesmo passo: o Cliente só é amarrado se ainda estiver solto.
            $"update clientes c join fornecedores f on f.IdCliente = c.codigo set c.IdForn = f.codigo where c.codigo = {cliente} and c.IdForn = 0",
            // Cria a tabela de preços do fornecedor novo, se ele ainda não tiver nenhuma.
            $"""
            insert into precosfornecedores(IdProd, IdForn)
               select p.codigo, f.codigo from produtos p join fornecedores f on f.IdCliente = {cliente}
               where not exists (select 1 from precosfornecedores x where x.IdForn = f.codigo)
            """];
        // Sem a transação os três passos correm separados e uma falha no meio deixaria
        // fornecedor criado com o Cliente sem IdForn.
        return MySql.WriteMySqlTransaction(cmds) ? FornecedorDoCliente(cliente) : 0;
    }

    /// Cadastra como cliente um fornecedor que ainda não é dos dois lados. Devolve o
    /// código novo, ou 0 se o fornecedor já tiver cliente ou se algo falhar.
    public static int CriarClienteDoFornecedor(int fornecedor, int rotaCliente, int emissorNfe)
    {
        if (fornecedor <= 0 || ClienteDoFornecedor(fornecedor) != 0)
            return 0;
        // A blank supplier numero becomes "S/N" on the client, the opposite of the supplier side.
        List<string> cmds = [
            $"""
            insert into clientes(nome, apelido, cel, cel2, bairro, email, ender, numero, cidade, estado, rota, IdEmissorNfe, IdForn)
               select left(nome, 64), left(nome, 64), left(coalesce(cel, ''), 64), nullif(left(coalesce(cel2, ''), 30), ''), left(coalesce(bairro, ''), 128), left(coalesce(email, ''), 512),
                      left(coalesce(ender, ''), 512), if(coalesce(numero, '') = '', 'S/N', left(numero, 32)), left(coalesce(cidade, ''), 128), left(coalesce(estado, ''), 2), {rotaCliente}, {emissorNfe}, codigo
               from fornecedores where codigo = {fornecedor} and IdCliente = 0
            """,
            $"update fornecedores f join clientes c on c.IdForn = f.codigo set f.IdCliente = c.codigo where f.codigo = {fornecedor} and f.IdCliente = 0",
            // Cria a tabela de preços do cliente novo, se ele ainda não tiver nenhuma.
            $"""
            insert into precosclientes(IdProd, IdCliente)
               select p.codigo, c.codigo from produtos p join clientes c on c.IdForn = {fornecedor}
               where not exists (select 1 from precosclientes x where x.IdCliente = c.codigo)
            """];
        // The returned code is read back after commit. The price step adds one row per product
        // only when the new client has none yet.
        return MySql.WriteMySqlTransaction(cmds) ? ClienteDoFornecedor(fornecedor) : 0;
    }

    /// Desfaz a amarração dos dois lados numa só transação.
    public static bool DesligarCliente(int cliente)
    {
        // The supplier is reached through c.IdForn, so its side must be cleared before IdForn goes
        // to 0. Swapped, the first update would find nothing.
        List<string> cmds = [
            $"update fornecedores f join clientes c on c.IdForn = f.codigo set f.IdCliente = 0 where c.codigo = {cliente}",
            $"update clientes set IdForn = 0 where codigo = {cliente}"];
        return MySql.WriteMySqlTransaction(cmds);
    }

    public static bool DesligarFornecedor(int fornecedor)
    {
        // Same order as DesligarCliente: the client is found through f.IdCliente before that
        // column is cleared.
        List<string> cmds = [
            $"update clientes c join fornecedores f on f.IdCliente = c.codigo set c.IdForn = 0 where f.codigo = {fornecedor}",
            $"update fornecedores set IdCliente = 0 where codigo = {fornecedor}"];
        return MySql.WriteMySqlTransaction(cmds);
    }

    /// Manda as colunas preenchidas do Cliente para o fornecedor amarrado. `levarNome`
    /// leva também o nome.
    public static bool DoCliente(int cliente, bool levarNome) => MySql.WriteMySql($"""
        update fornecedores f join clientes c on c.codigo = f.IdCliente set
             f.nome   = if({(levarNome ? 1 : 0)} = 1 and coalesce(nullif(c.apelido, ''), c.nome, '') <> '', left(coalesce(nullif(c.apelido, ''), c.nome), 64), f.nome),
             f.cel    = if(coalesce(c.cel, '')    = '', f.cel,    left(c.cel, 14)),
             f.bairro = if(coalesce(c.bairro, '') = '', f.bairro, left(c.bairro, 32)),
             f.email  = if(coalesce(c.email, '')  = '', f.email,  left(c.email, 64)),
             f.ender  = if(coalesce(c.ender, '')  = '', f.ender,  left(c.ender, 128)),
             f.numero = if(coalesce(c.numero, '') in ('', 'S/N'), f.numero, left(c.numero, 16)),
             f.cidade = if(coalesce(c.cidade, '') = '', f.cidade, left(c.cidade, 256)),
             f.estado = if(coalesce(c.estado, '') = '', f.estado, left(c.estado, 2))
           where c.codigo = {cliente}
        """);

    /// Manda as colunas preenchidas do fornecedor para o Cliente amarrado.
    public static bool DoFornecedor(int fornecedor, bool levarNome) => MySql.WriteMySql($"""
        update clientes c join fornecedores f on f.IdCliente = c.codigo set
             c.apelido = if({(levarNome ? 1 : 0)} = 1 and coalesce(f.nome, '') <> '', left(f.nome, 64), c.apelido),
             c.cel     = if(coalesce(f.cel, '')    = '', c.cel,    left(f.cel, 64)),
             c.cel2    = if(coalesce(f.cel2, '')   = '', c.cel2,   left(f.cel2, 30)),
             c.bairro  = if(coalesce(f.bairro, '') = '', c.bairro, left(f.bairro, 128)),
             c.email   = if(coalesce(f.email, '')  = '', c.email,  left(f.email, 512))
           where f.codigo = {fornecedor}
        """);
}
