/*
 * Puts a client that has no row yet into the day's sheet. Planejar reads the day's client lists
 * and the client's nickname and route from MySQL, picks a tab and a neighbour by past delivery
 * order, and returns a plan. Inserir carries out that plan, either through PlanilhaDoPrograma or
 * by editing the .xlsx with ClosedXML. Inserir returns an empty string when it succeeds, or a
 * message when it does not.
 */
namespace BrinoNor.FenbeRo;

using BrinoNor.PlanilhaOnline;
using MySqlConnector;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Data;
using System.IO;

public sealed record CadastroPlano(string Caminho, string Aba, int Cliente, string Apelido, int Apos, int Antes, string Descricao);

/// <summary>
/// Põe na planilha do dia o cliente que ainda não tem linha nela: planeja onde (pela ordem das
/// vendas anteriores dele) e insere a linha, no .xlsx ou na planilha do programa.
/// </summary>
public static class CadastroNaPlanilha
{
    public static CadastroPlano? Planejar(string caminho, int cliente, DateTime dia, out string motivo)
    {
        motivo = "";
        var listas = Listas(caminho, PedidoServico.NomeDia(dia));
        if (listas.Count == 0) { motivo = "a planilha não tem aba com clientes"; return null; }
        DataTable cad = Ler("select c.apelido, coalesce(r.Nome,'') rota from clientes c left join rotasclientes r on r.Codigo=c.rota where c.codigo=@c", cliente);
        if (cad.Rows.Count == 0) { motivo = "o cliente não existe no cadastro"; return null; }
        string apelido = Convert.ToString(cad.Rows[0]["apelido"]) ?? "";
        string rota = InterpretadorPedido.Norm(Convert.ToString(cad.Rows[0]["rota"]) ?? "").Trim();
        // When AbaPorRota is on, the tab whose normalized name equals the client's route is used.
        // With no match, FirstOrDefault returns a default tuple whose Aba is null, so the first
        // tab is used instead.
        var (aba, codigos) = PedidoServico.AbaPorRota && listas.FirstOrDefault(l => InterpretadorPedido.Norm(l.Aba).Trim() == rota) is { Aba: not null } daRota
            ? daRota : listas[0];
        // A ordem de entrega das vendas anteriores: o vizinho de antes e o de depois que já estão na aba.
        var ordens = Ler("select IdCliente, max(Ordem) o from vendasped where Ordem > 0 group by IdCliente", 0).Rows.Cast<DataRow>()
            .ToDictionary(r => Convert.ToInt32(r["IdCliente"]), r => Convert.ToInt32(r["o"]));
        int apos = 0, antes = 0;
        string descr = "no fim da aba " + aba;
        // A client with no earlier order above zero keeps apos and antes at 0 and goes to the end
        // of the tab.
        if (ordens.TryGetValue(cliente, out int minha))
        {
            var naAba = codigos.Where(ordens.ContainsKey).ToList();
            // The neighbour is the client in the tab with the highest order not above the client's
            // own, or 0 if there is none. For example, with client 10 at order 3, client 20 at
            // order 7 and the client itself at 5, apos is 10.
            apos = naAba.Where(c => ordens[c] <= minha).OrderByDescending(c => ordens[c]).FirstOrDefault();
            // antes is only looked up when no apos was found: it is the tab client with the lowest
            // order above the client's own.
            antes = apos != 0 ? 0 : naAba.Where(c => ordens[c] > minha).OrderBy(c => ordens[c]).FirstOrDefault();
            if (apos != 0) descr = $"depois do cliente {apos} na aba {aba}";
            else if (antes != 0) descr = $"antes do cliente {antes} na aba {aba}";
        }
        return new CadastroPlano(caminho, aba, cliente, apelido, apos, antes, descr);
    }

    public static string Inserir(CadastroPlano p)
    {
        if (PlanilhaDoPrograma.EhCaminho(p.Caminho))
            return PlanilhaDoPrograma.InserirCliente(p.Caminho, p.Aba, p.Cliente, p.Apelido, p.Apos, p.Antes);
        if (!File.Exists(p.Caminho)) return "A planilha " + Path.GetFileName(p.Caminho) + " não existe.";
        // The sheet is not touched when it is busy in the queue or someone has it open.
        if (!PlanilhaFila.EstaLivre(p.Caminho) || PlanilhaFila.QuemTemAberto(p.Caminho).Length > 0) return PedidoServico.Aberta;
        using var wb = PlanilhaXlsx.Abrir(p.Caminho);
        if (!wb.TryGetWorksheet(p.Aba, out ClosedXML.Excel.IXLWorksheet ws)) return $"A aba \"{p.Aba}\" não existe na planilha {Path.GetFileName(p.Caminho)}.";
        var existentes = Clientes(ws);
        // A client already present counts as success, so calling this twice does not add a
        // duplicate row.
        if (existentes.Any(x => x.Codigo == p.Cliente)) return "";
        if (existentes.Count == 0) return "a planilha não tem linhas de clientes";
        var apo = existentes.FirstOrDefault(x => p.Apos != 0 && x.Codigo == p.Apos);
        var antesDe = existentes.FirstOrDefault(x => p.Antes != 0 && x.Codigo == p.Antes);
        // The new row goes right after the apos row, at the antes row (pushing it down), or after
        // the last client row. For example, apos at row 8 gives row 9.
        int destino = apo.Codigo != 0 ? apo.Pos + 1 : antesDe.Codigo != 0 ? antesDe.Pos : existentes.Max(x => x.Pos) + 1;
        Orientacao.InserirCliente(ws, destino);
        Orientacao.Cel(ws, destino, 1).Value = p.Cliente;
        Orientacao.Cel(ws, destino, 2).Value = p.Apelido;
        wb.SaveAs(p.Caminho);
        return "";
    }

    /// <summary>
    /// Row 1 is skipped, and rows whose first cell is not a nonzero integer are dropped.
    /// </summary>
    private static List<(int Pos, int Codigo)> Clientes(ClosedXML.Excel.IXLWorksheet ws)
        => Orientacao.PosicoesDeCliente(ws).Where(a => a > 1)
            .Select(a => (a, int.TryParse(Orientacao.Cel(ws, a, 1).GetFormattedString().Trim(), out int c) ? c : 0))
            .Where(x => x.Item2 != 0).ToList();

    private static List<(string Aba, List<int> Codigos)> Listas(string caminho, string hoje)
    {
        if (PlanilhaDoPrograma.EhCaminho(caminho))
            return PlanilhaDoPrograma.ListasDeClientes(caminho, hoje).Select(l => (l.Aba, l.Clientes.Select(c => c.Codigo).ToList())).ToList();
        using var wb = PlanilhaXlsx.Abrir(caminho);
        // Only tabs with at least one client code are listed.
        return wb.Worksheets.Select(ws => (ws.Name, Clientes(ws).Select(c => c.Codigo).ToList())).Where(l => l.Item2.Count > 0).ToList();
    }

    private static DataTable Ler(string sql, int cliente)
    {
        // Each call opens its own connection. @c is always bound, and callers whose SQL does not
        // use it pass 0.
        using var con = new MySqlConnection(MySql.ender_mysql);
        using var cmd = new MySqlCommand(sql, con);
        cmd.Parameters.AddWithValue("@c", cliente);
        var dt = new DataTable();
        using (var da = new MySqlDataAdapter(cmd)) da.Fill(dt);
        return dt;
    }
}
