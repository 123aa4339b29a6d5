/*
 * Keeps in memory an index of client and supplier registrations keyed by phone number, so an
 * incoming number can be recognised. AtualizarAsync rebuilds three dictionaries off the caller's
 * thread and swaps them in under one lock, at most once every five minutes unless forced.
 * Classificar and NomesDoNumero reduce a number to its last 8 digits and look it up under the same
 * lock. Both lookups find a registration only if PedidoServico.ChavesTelefone produced that
 * 8-digit suffix as a key during loading.
 */
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

sealed record ContatoCadastro(TipoContato Tipo, string Nome, int? CodCliente, int? CodFornecedor)
{
    /// <summary>
    /// Every value other than the three listed, including Novo, gives "NOVO".
    /// </summary>
    public string Rotulo => Tipo switch { TipoContato.Cliente => "CLIENTE", TipoContato.Fornecedor => "FORNEC.", TipoContato.Ambos => "CLI+FORN", _ => "NOVO" };
}

/// <summary>Nomes dos cadastros de clientes e fornecedores, para reconhecimento do que chega. Fica na memória e se atualiza de tempos em tempos.</summary>
static class AgendaContatos
{
    /// <summary>
    /// Guards all the static fields below, so readers never see a half-swapped set of dictionaries.
    /// </summary>
    static readonly object trava = new();
    static Dictionary<string, (int codigo, string nome)> clientes = new();
    static Dictionary<string, (int codigo, string nome)> fornecedores = new();
    static Dictionary<string, string> nomesBusca = new();
    static DateTime carregadoEm = DateTime.MinValue;
    /// <summary>
    /// Set and cleared under the lock so that only one refresh runs at a time.
    /// </summary>
    static bool carregando;
    public static bool Carregada => carregadoEm != DateTime.MinValue;

    /// <summary>Lê as tabelas inteiras de uma vez. Devolve true se atualizou.</summary>
    public static async Task<bool> AtualizarAsync(bool forcar = false)
    {
        // Concurrent or too-early calls return false at once instead of waiting for the running
        // load.
        lock (trava)
        {
            if (carregando)
                return false; // já tem uma atualização em andamento
            if (!forcar && DateTime.Now - carregadoEm < TimeSpan.FromMinutes(5))
                return false;
            carregando = true;
        }
        try
        {
            // The database reads run on a pool thread and build new dictionaries. The live ones
            // are replaced only after all reads succeed.
            var (novosClientes, novosFornecedores, novosNomes) = await Task.Run(() =>
            {
                var cli = new Dictionary<string, (int, string)>();
                var forn = new Dictionary<string, (int, string)>();
                var busca = new Dictionary<string, string>();
                void DoCadastro(string? fone, object?[] partes)
                {
                    string nome = Sem(string.Join(" ", partes.Select(x => Convert.ToString(x) ?? "")));
                    if (nome.Trim().Length == 0)
                        return;
                    foreach (var c in PedidoServico.ChavesTelefone(fone))
                        busca[c] = busca.TryGetValue(c, out var ja) ? ja + " | " + nome : nome;
                }
                var dtClientes = MySql.ReadMySql("select codigo,apelido,cel from clientes");
                foreach (System.Data.DataRow r in dtClientes.Rows)
                    foreach (var c in PedidoServico.ChavesTelefone(Convert.ToString(r["cel"])))
                        cli.TryAdd(c, (Convert.ToInt32(r["codigo"]), Convert.ToString(r["apelido"]) ?? ""));
                var dtForn = MySql.ReadMySql("select codigo,nome,cel,cel2 from fornecedores");
                foreach (System.Data.DataRow r in dtForn.Rows)
                    foreach (var c in PedidoServico.ChavesTelefone(Convert.ToString(r["cel"])).Concat(PedidoServico.ChavesTelefone(Convert.ToString(r["cel2"]))))
                        forn.TryAdd(c, (Convert.ToInt32(r["codigo"]), Convert.ToString(r["nome"]) ?? ""));
                // nomes para consulta: todos os cadastros (apelido e nome, telefones cel, cel2 e tel)
                var dtCli = MySql.ReadMySql("select apelido,nome,cel,cel2,tel from clientes");
                // A result with no columns is treated as the wider query having failed. The
                // narrower one is tried, and the column check below skips phone columns it lacks.
                if (dtCli.Columns.Count == 0)
                    dtCli = MySql.ReadMySql("select apelido,nome,cel from clientes");
                foreach (System.Data.DataRow r in dtCli.Rows)
                    foreach (var coluna in (string[])["cel", "cel2", "tel"])
                        if (dtCli.Columns.Contains(coluna))
                            DoCadastro(Convert.ToString(r[coluna]), [r["apelido"], r["nome"]]);
                foreach (System.Data.DataRow r in dtForn.Rows)
                {
                    DoCadastro(Convert.ToString(r["cel"]), [r["nome"]]);
                    DoCadastro(Convert.ToString(r["cel2"]), [r["nome"]]);
                }
                return (cli, forn, busca);
            });
            lock (trava)
            {
                clientes = novosClientes;
                fornecedores = novosFornecedores;
                nomesBusca = novosNomes;
                carregadoEm = DateTime.Now;
            }
            return true;
        }
        catch
        {
            // Backdating by four minutes against the five-minute throttle allows another attempt
            // about one minute later.
            lock (trava)
                carregadoEm = DateTime.Now - TimeSpan.FromMinutes(4); // tenta de novo daqui a pouco
            return false;
        }
        finally
        {
            lock (trava)
                carregando = false;
        }
    }

    /// <summary>
    /// Uppercases, decomposes accents and drops the combining marks, so "José" becomes "JOSE".
    /// </summary>
    public static string Sem(string s) => new([.. (s ?? "").ToUpperInvariant().Normalize(System.Text.NormalizationForm.FormD).Where(ch => System.Globalization.CharUnicodeInfo.GetUnicodeCategory(ch) != System.Globalization.UnicodeCategory.NonSpacingMark)]);

    /// <summary>Nomes cadastrados desse número (clientes e fornecedores, separados por " | "), ou "" se não tem cadastro.</summary>
    public static string NomesDoNumero(string numero)
    {
        var n = PedidoServico.SoDigitos(numero);
        if (n.Length < 8)
            return "";
        // Only the last 8 digits are compared, so "5511987654321" and "987654321" both look up
        // "87654321".
        string sufixo = n[^8..];
        lock (trava)
            return nomesBusca.TryGetValue(sufixo, out var nome) ? nome : "";
    }

    public static ContatoCadastro Classificar(string numero)
    {
        string n = PedidoServico.SoDigitos(numero);
        if (n.Length < 8)
            return new(TipoContato.Novo, "", null, null);
        string sufixo = n[^8..];
        lock (trava)
        {
            bool ehCliente = clientes.TryGetValue(sufixo, out var cli);
            bool ehFornecedor = fornecedores.TryGetValue(sufixo, out var forn);
            // A number found in both tables joins the two names with " / " and carries both codes.
            if (ehCliente && ehFornecedor)
                return new(TipoContato.Ambos, cli.nome + " / " + forn.nome, cli.codigo, forn.codigo);
            if (ehCliente)
                return new(TipoContato.Cliente, cli.nome, cli.codigo, null);
            if (ehFornecedor)
                return new(TipoContato.Fornecedor, forn.nome, null, forn.codigo);
        }
        return new(TipoContato.Novo, "", null, null);
    }
}
