/*
 * Reads, writes, adjusts, clears and colours one client's order in the day's sheet, which can be
 * the program's own sheet, a "VENDA|yyyy-MM-dd" path standing for the client's sale of that day in
 * vendasped and vendasitens, or an .xlsx file. Each public operation dispatches on the path in
 * that order; for files PlanilhaPeloExcel is tried first, and only when it returns null does
 * ClosedXML edit the file through Mudar. Dates come from Agora, which ComReferencia can pin to a
 * message timestamp for the current async flow, while ModoVenda, ModoPrograma and AbaPorRota are
 * process-wide switches. The rest loads catalogue, clients and sales history from MySQL, matches
 * phone numbers and store names in message text, and writes and reads exact "#code=qty" lines.
 */
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using BrinoNor.Conf;
using BrinoNor.PlanilhaOnline;
using ClosedXML.Excel;
using MySqlConnector;

namespace BrinoNor.FenbeRo;

/// <summary>
/// O pedido do dia: acha a planilha do dia e a linha do cliente, lê, grava, ajusta, limpa e pinta
/// as quantidades (arquivo .xlsx pelo ClosedXML, ou a planilha do programa), e dá ao robô o
/// catálogo, os clientes, o histórico e a data do pedido.
/// </summary>
public static partial class PedidoServico
{
    /// <summary>Texto de planilha ocupada: quem chama compara com ele para pôr a operação na fila.</summary>
    public const string Aberta = "O arquivo Excel está aberto. Feche-o antes de continuar.";

    /// <summary>Caminho de uma venda do dia no lugar de uma planilha: "VENDA|yyyy-MM-dd".</summary>
    private const string PrefixoVenda = "VENDA|";

    /// <summary>Pedidos viram venda direto no sistema, sem planilha.</summary>
    public static bool ModoVenda { get; set; }
    /// <summary>A planilha do dia é a do menu Planilhas (no banco), não o arquivo .xlsx.</summary>
    public static bool ModoPrograma { get; set; }
    /// <summary>A planilha tem uma aba por rota, com o nome da rota.</summary>
    public static bool AbaPorRota { get; set; }

    /// <summary>Dias entre o pedido e a entrega da planilha (1 quando a planilha é do dia seguinte).</summary>
    public static int DiasAteAPlanilha => Config.ConfvendaCompra.ProximoDiaPlanilha ? 1 : 0;

    /// <summary>
    /// Used for weekday names, which also name the daily sheet files.
    /// </summary>
    private static readonly CultureInfo Br = CultureInfo.GetCultureInfo("pt-BR");
    /// <summary>
    /// Unix seconds of the message being handled; 0 means no reference is set and Agora falls back
    /// to the clock.
    /// </summary>
    private static readonly AsyncLocal<long> referencia = new AsyncLocal<long>();

    // ------------------------------------------------------------------ datas

    private static DateTime Agora => referencia.Value > 0 ? DateTimeOffset.FromUnixTimeSeconds(referencia.Value).LocalDateTime : DateTime.Now;

    /// <summary>Dia do pedido: a partir das 18h vale o dia seguinte, mais o dia da planilha.</summary>
    public static DateTime DataDoPedido() => DataDoPedidoSemNoite().AddDays(Agora.Hour >= 18 ? 1 : 0);

    /// <summary>Dia do pedido sem a virada da noite.</summary>
    public static DateTime DataDoPedidoSemNoite() => Agora.Date.AddDays(DiasAteAPlanilha);

    /// <summary>As datas passam a contar da hora da mensagem (segundos Unix) até o Dispose.</summary>
    public static IDisposable ComReferencia(long timestamp)
    {
        // The earlier value is restored on Dispose, so nested ComReferencia scopes unwind
        // correctly within one async flow.
        long antes = referencia.Value;
        referencia.Value = timestamp;
        return new Desfazer(() => referencia.Value = antes);
    }

    /// <summary>Liga (ou desliga) o modo venda até o Dispose.</summary>
    public static IDisposable ComModoVenda(bool venda)
    {
        // ModoVenda is a plain static, not AsyncLocal, so until Dispose the change is seen by
        // every thread, not only the caller's.
        bool antes = ModoVenda;
        ModoVenda = venda;
        return new Desfazer(() => ModoVenda = antes);
    }

    /// <summary>
    /// The action is dropped after running, so a second Dispose does nothing and cannot restore an
    /// outdated value.
    /// </summary>
    private sealed class Desfazer : IDisposable
    {
        private Action? acao;
        public Desfazer(Action a) { acao = a; }
        public void Dispose() { acao?.Invoke(); acao = null; }
    }

    /// <summary>"segunda", "terça", "sábado"…</summary>
    public static string NomeDia(DateTime dia) => dia.ToString("dddd", Br).ToLower().Replace("-feira", "");

    // ------------------------------------------------------------------ planilha do dia

    public static string CaminhoPlanilhaDoDia(DateTime dia)
    {
        if (ModoPrograma) return PlanilhaDoPrograma.CaminhoDoDia(NomeDia(dia));
        // The file name is the weekday without "-feira" and with 'á' replaced: sábado gives
        // "sabado.xlsx", segunda-feira gives "segunda.xlsx", terça stays "terça.xlsx".
        return Path.Combine(Config.ConfigSistema.CaminhoPlanilhas, NomeDia(dia).Replace('á', 'a') + ".xlsx");
    }

    public static bool PlanilhaExiste(string caminho)
        => PlanilhaDoPrograma.EhCaminho(caminho) ? PlanilhaDoPrograma.Existe(caminho) : File.Exists(caminho);

    public static string NomePlanilha(string caminho)
        => PlanilhaDoPrograma.EhCaminho(caminho) ? PlanilhaDoPrograma.Nome(caminho) : Path.GetFileName(caminho);

    /// <summary>
    /// Null counts as an empty path, so it is never a sale path.
    /// </summary>
    public static bool EhVenda(string? caminho) => (caminho ?? "").StartsWith(PrefixoVenda, StringComparison.Ordinal);

    public static List<string> Abas(string caminho)
    {
        if (PlanilhaDoPrograma.EhCaminho(caminho)) return PlanilhaDoPrograma.Abas(caminho);
        // A missing file yields no tabs instead of an exception, which makes
        // LocalizarPlanilhaDoCliente just find nothing.
        if (!File.Exists(caminho)) return new List<string>();
        using var wb = PlanilhaXlsx.Abrir(caminho);
        return wb.Worksheets.Select(w => w.Name).ToList();
    }

    /// <summary>Onde está a linha do cliente na planilha do dia (com aba por rota, a aba da rota primeiro).</summary>
    public static (string Caminho, string Aba)? LocalizarPlanilhaDoCliente(int cliente)
        => LocalizarPlanilhaDoCliente(cliente, null) is { } l ? (l.arq, l.aba) : null;

    public static (string arq, string aba)? LocalizarPlanilhaDoCliente(int cliente, DateTime? dia)
    {
        DateTime d = (dia ?? DataDoPedido()).Date;
        // In sale mode the path is built at once, without checking that the client exists or has a
        // sale; "venda" only fills the tab slot.
        if (ModoVenda) return (PrefixoVenda + d.ToString("yyyy-MM-dd"), "venda");
        string caminho = CaminhoPlanilhaDoDia(d);
        if (!PlanilhaExiste(caminho)) return null;
        List<string> abas = Abas(caminho);
        if (AbaPorRota)
        {
            // The route name is normalised the same way as the tab names; a client without a route
            // gives "", which only matches a tab whose normalised name is also empty.
            string rota = Sem(Texto(Ler1("select r.Nome from clientes c join rotasclientes r on r.Codigo=c.rota where c.codigo=@c", ("@c", cliente))));
            // OrderBy is stable, so the route's tab moves to the front and the other tabs keep
            // their workbook order.
            abas = abas.OrderBy(a => Sem(a) == rota ? 0 : 1).ToList();
        }
        foreach (string aba in abas)
            if (Ler(caminho, aba, cliente).ClienteEncontrado) return (caminho, aba);
        return null;
    }

    // ------------------------------------------------------------------ leitura

    public static DadosPlanilha Ler(string caminho, string aba, int cliente)
    {
        if (PlanilhaDoPrograma.EhCaminho(caminho)) return PlanilhaDoPrograma.Ler(caminho, aba, cliente);
        if (EhVenda(caminho)) return LerVenda(caminho, cliente);
        var dados = new DadosPlanilha();
        using var wb = PlanilhaXlsx.Abrir(caminho);
        if (!wb.TryGetWorksheet(aba, out IXLWorksheet ws))
        {
            dados.Diagnostico = $"A aba \"{aba}\" não existe na planilha {Path.GetFileName(caminho)}.";
            return dados;
        }
        var colunas = ColunasDeProduto(ws);
        foreach (int cod in colunas.Values) dados.Colunas.Add(cod);
        // Only the client's first position is read, while Mudar writes every position where the
        // code appears.
        var linhas = LinhasDoCliente(ws, cliente);
        if (linhas.Count > 0)
        {
            dados.ClienteEncontrado = true;
            foreach (var (c, cod) in colunas)
            {
                double q = Numero(Orientacao.Cel(ws, linhas[0], c));
                // Zero quantities stay out of Valores, while Colunas lists every product code of
                // the tab, including empty ones.
                if (q != 0) dados.Valores[cod] = q;
            }
        }
        // The diagnostic is set whether or not the client was found, so callers can show it on
        // success too.
        dados.Diagnostico = $"Planilha {Path.GetFileName(caminho)}: procurei o código {cliente} na aba \"{aba}\" " +
                            $"({PosicoesCliente(ws).Count} {Orientacao.OndeCliente}(s) de cliente, {colunas.Count} {Orientacao.OndeProduto}(s) de produto).";
        return dados;
    }

    /// <summary>Retrato da planilha do dia: cliente → "produto=quantidade;…" (a primeira aba em que aparece).</summary>
    public static Dictionary<int, string> FotoDaPlanilha(DateTime dia)
    {
        string caminho = CaminhoPlanilhaDoDia(dia);
        if (PlanilhaDoPrograma.EhCaminho(caminho)) return PlanilhaDoPrograma.Foto(caminho);
        var fotos = new Dictionary<int, string>();
        if (!File.Exists(caminho)) return fotos;
        using var wb = PlanilhaXlsx.Abrir(caminho);
        foreach (var ws in wb.Worksheets)
        {
            var colunas = ColunasDeProduto(ws);
            if (colunas.Count == 0) continue;
            foreach (int a in PosicoesCliente(ws))
            {
                int? cod = Codigo(Orientacao.Cel(ws, a, 1));
                // A client found on several tabs keeps only the snapshot from the first tab, in
                // workbook order.
                if (cod == null || fotos.ContainsKey(cod.Value)) continue;
                // Products are ordered by code and zeros left out, so a row with 2 of product 12
                // and 0.5 of product 40 becomes "12=2;40=0.5".
                fotos[cod.Value] = string.Join(";", colunas.OrderBy(x => x.Value)
                    .Select(x => (x.Value, q: Numero(Orientacao.Cel(ws, a, x.Key))))
                    .Where(x => x.q != 0).Select(x => $"{x.Value}={x.q.ToString(CultureInfo.InvariantCulture)}"));
            }
        }
        return fotos;
    }

    // ------------------------------------------------------------------ escrita

    /// <summary>Grava as quantidades do cliente (somando ou substituindo) e pinta a faixa de amarelo.</summary>
    public static string Gravar(string caminho, string aba, int cliente, Dictionary<int, double> itens, bool somar, HashSet<int> validos)
    {
        if (PlanilhaDoPrograma.EhCaminho(caminho)) return PlanilhaDoPrograma.Gravar(caminho, aba, cliente, itens, somar, validos);
        // In sale mode codes outside validos are dropped before writing, so they never reach the
        // sale.
        if (EhVenda(caminho)) return GravarVenda(caminho, cliente, itens.Where(i => validos.Contains(i.Key)).ToList(), somar);
        // A null from PlanilhaPeloExcel means it did not handle the call, and ClosedXML edits the
        // file instead; any string it returns, "" included, is the final result.
        return PlanilhaPeloExcel.Gravar(caminho, aba, cliente, itens, somar, validos)
            ?? Mudar(caminho, aba, cliente, (ws, a, colunas) =>
            {
                foreach (var (c, cod) in colunas)
                {
                    // Codes outside validos keep their cells untouched, even in replace mode.
                    if (!validos.Contains(cod)) continue;
                    var cel = Orientacao.Cel(ws, a, c);
                    // Adding reads the current cell: 1.2 plus 0.35 stores 1.55, rounded to 3
                    // decimals; in replace mode products missing from itens are cleared, so the
                    // row ends up holding exactly itens.
                    if (itens.TryGetValue(cod, out double q)) cel.Value = Math.Round((somar ? Numero(cel) : 0) + q, 3);
                    else if (!somar) cel.Clear(XLClearOptions.Contents);
                }
                Pintar(ws, a, XLColor.Yellow);
                return "";
            });
    }

    /// <summary>Ajusta produto a produto: "add" soma, "reduzir" tira, "remover" zera, o resto define.</summary>
    public static string AjustarPlanilha(string caminho, string aba, int cliente, List<(int Cod, string Acao, double Qtd)> ajustes,
        HashSet<int> validos, out List<string> mudou)
    {
        if (PlanilhaDoPrograma.EhCaminho(caminho)) return PlanilhaDoPrograma.Ajustar(caminho, aba, cliente, ajustes, validos, out mudou);
        var resumo = new List<string>();
        mudou = resumo;
        if (EhVenda(caminho))
        {
            // Each adjustment is applied to the sale's current total for that product and clamped
            // at 0; soEsses makes GravarVenda rewrite only the listed products and keep the
            // others.
            var atual = LerVenda(caminho, cliente).Valores;
            var novos = new List<KeyValuePair<int, double>>();
            foreach (var (cod, acao, q) in ajustes)
            {
                double antes = atual.TryGetValue(cod, out double x) ? x : 0;
                double novo = Novo(acao, antes, q);
                novos.Add(new KeyValuePair<int, double>(cod, Math.Max(0, novo)));
                resumo.Add($"{NomeParaResumo(cod, "")}: {antes:0.###} → {Math.Max(0, novo):0.###}");
            }
            return GravarVenda(caminho, cliente, novos, false, soEsses: true);
        }
        var excel = new List<string>();
        string? r = PlanilhaPeloExcel.Ajustar(caminho, aba, cliente, ajustes, validos, excel);
        // A non-null result means PlanilhaPeloExcel handled the adjustments, successful or not,
        // and its summary lines become the output.
        if (r != null) { resumo.AddRange(excel); return r; }
        return Mudar(caminho, aba, cliente, (ws, a, colunas) =>
        {
            // Mudar runs this once per client position, so with the client on several rows the
            // summary describes the last row only.
            resumo.Clear();
            foreach (var (cod, acao, q) in ajustes)
            {
                // A missing code yields key 0, which is never a product column since product
                // columns start at position 3, so 0 means "not found".
                int c = colunas.FirstOrDefault(x => x.Value == cod).Key;
                // Returning an error stops Mudar before SaveAs, so none of this call's adjustments
                // reach the file, including the ones already applied in memory.
                if (c == 0 || !validos.Contains(cod)) return $"O produto {cod} não tem {Orientacao.OndeProduto} nessa aba.";
                var cel = Orientacao.Cel(ws, a, c);
                double antes = Numero(cel);
                double novo = Novo(acao, antes, q);
                // A result of 0 or less empties the cell instead of writing 0.
                if (novo <= 0) cel.Clear(XLClearOptions.Contents); else cel.Value = Math.Round(novo, 3);
                // Only the vertical layout has a title in row 2; otherwise NomeParaResumo falls
                // back to the catalogue description.
                string titulo = Orientacao.Vertical ? ws.Cell(2, c).GetFormattedString() : "";
                resumo.Add($"{NomeParaResumo(cod, titulo)}: {antes:0.###} → {Math.Max(0, novo):0.###}");
            }
            Pintar(ws, a, XLColor.Yellow);
            return "";
        });
    }

    /// <summary>
    /// With 5 in the cell: "add" 2 gives 7, "reduzir" 8 gives 0, "remover" gives 0, and any other
    /// action, such as "definir" 3, sets 3.
    /// </summary>
    private static double Novo(string acao, double atual, double q) => acao switch
    {
        "add" => atual + q,
        "reduzir" => Math.Max(0, atual - q),
        "remover" => 0,
        _ => q
    };

    /// <summary>Apaga as quantidades do cliente e pinta a faixa de amarelo.</summary>
    public static string LimparLinha(string caminho, string aba, int cliente)
    {
        if (PlanilhaDoPrograma.EhCaminho(caminho)) return PlanilhaDoPrograma.Limpar(caminho, aba, cliente);
        // An empty list in replace mode deletes every item of the day's sale, or creates an empty
        // sale when the client has none.
        if (EhVenda(caminho)) return GravarVenda(caminho, cliente, new List<KeyValuePair<int, double>>(), false);
        return PlanilhaPeloExcel.Limpar(caminho, aba, cliente)
            ?? Mudar(caminho, aba, cliente, (ws, a, colunas) =>
            {
                foreach (int c in colunas.Keys) Orientacao.Cel(ws, a, c).Clear(XLClearOptions.Contents);
                Pintar(ws, a, XLColor.Yellow);
                return "";
            });
    }

    /// <summary>Pinta a faixa do cliente de azul-claro (pedido repetido), sem mexer nos valores.</summary>
    public static string PintarRepetido(string caminho, string aba, int cliente)
    {
        if (PlanilhaDoPrograma.EhCaminho(caminho)) return PlanilhaDoPrograma.PintarRepetido(caminho, aba, cliente);
        // There is no sale-mode branch here, so a "VENDA|" path goes on to PlanilhaPeloExcel and
        // then to Mudar.
        return PlanilhaPeloExcel.PintarRepetido(caminho, aba, cliente)
            ?? Mudar(caminho, aba, cliente, (ws, a, colunas) =>
            {
                Pintar(ws, a, XLColor.FromArgb(189, 215, 238));
                return "";
            });
    }

    /// <summary>O nome do produto no resumo: o título da coluna, senão o do cadastro.</summary>
    public static string NomeParaResumo(int idProd, string titulo)
    {
        if (!string.IsNullOrWhiteSpace(titulo)) return titulo.Trim();
        string nome = Texto(Ler1("select descricao from produtos where codigo=@c", ("@c", idProd)));
        // A product missing from the catalogue still gets a readable label, for example "produto
        // 57".
        return nome.Length > 0 ? nome : "produto " + idProd;
    }

    // Abre o .xlsx, acha a linha do cliente e salva só se a ação não devolveu erro.
    private static string Mudar(string caminho, string aba, int cliente, Func<IXLWorksheet, int, Dictionary<int, int>, string> acao)
    {
        if (!File.Exists(caminho)) return "A planilha " + Path.GetFileName(caminho) + " não existe.";
        // A busy or opened workbook is refused with the Aberta text, which callers compare against
        // to queue the operation.
        if (!PlanilhaFila.EstaLivre(caminho) || PlanilhaFila.QuemTemAberto(caminho).Length > 0) return Aberta;
        using var wb = PlanilhaXlsx.Abrir(caminho);
        if (!wb.TryGetWorksheet(aba, out IXLWorksheet ws)) return $"A aba \"{aba}\" não existe na planilha {Path.GetFileName(caminho)}.";
        var linhas = LinhasDoCliente(ws, cliente);
        if (linhas.Count == 0) return "Não foi encontrado o cliente na planilha.";
        var colunas = ColunasDeProduto(ws);
        // Every position holding the client gets the action; the first error returns at once, so
        // nothing is saved.
        foreach (int a in linhas)
        {
            string erro = acao(ws, a, colunas);
            if (erro.Length > 0) return erro;
        }
        // The workbook is saved only after every position has succeeded.
        wb.SaveAs(caminho);
        return "";
    }

    private static void Pintar(IXLWorksheet ws, int a, XLColor cor)
        => Orientacao.Faixa(ws, a, Orientacao.UltimoProduto(ws)).Style.Fill.BackgroundColor = cor;

    // Produtos: código no cabeçalho (linha 1 na vertical), a partir da 3ª posição.
    private static Dictionary<int, int> ColunasDeProduto(IXLWorksheet ws)
    {
        var mapa = new Dictionary<int, int>();
        // Position 1 in the header holds the product codes from position 3 up to UltimoProduto;
        // cells without a code are skipped.
        int ultimo = Orientacao.UltimoProduto(ws, 0);
        for (int p = 3; p <= ultimo; p++)
            if (Codigo(Orientacao.Cel(ws, 1, p)) is int cod) mapa[p] = cod;
        return mapa;
    }

    private static List<int> PosicoesCliente(IXLWorksheet ws)
        => Orientacao.PosicoesDeCliente(ws).Where(a => a > 1 && Codigo(Orientacao.Cel(ws, a, 1)) != null).ToList();

    private static List<int> LinhasDoCliente(IXLWorksheet ws, int cliente)
        => PosicoesCliente(ws).Where(a => Codigo(Orientacao.Cel(ws, a, 1)) == cliente).ToList();

    private static int? Codigo(IXLCell c)
    {
        if (c.DataType == XLDataType.Number)
        {
            double d = c.GetDouble();
            // A numeric cell must be whole and within int range: 12.0 gives 12, 12.5 gives null.
            return d == Math.Floor(d) && Math.Abs(d) < int.MaxValue ? (int)d : null;
        }
        // Text cells use their leading digits: "45 Mercado" gives 45, "Mercado 45" gives null.
        var m = Regex.Match(c.GetFormattedString().Trim(), @"^\d+");
        return m.Success && int.TryParse(m.Value, out int n) ? n : null;
    }

    private static double Numero(IXLCell c)
    {
        if (c.DataType == XLDataType.Number) return c.GetDouble();
        string t = c.GetFormattedString().Trim();
        // Text accepts a comma decimal ("2,5" reads as 2.5); blank or unreadable cells count as 0.
        return double.TryParse(t.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double r) ? r : 0;
    }

    // ------------------------------------------------------------------ modo venda

    private static DateTime DiaDaVenda(string caminho)
        => DateTime.ParseExact(caminho.Substring(PrefixoVenda.Length), "yyyy-MM-dd", CultureInfo.InvariantCulture);

    private static DadosPlanilha LerVenda(string caminho, int cliente)
    {
        var dados = new DadosPlanilha();
        // VendaDoDia lists the sales in Codigo order, so the last, highest one is used; no sale
        // gives "", and Last of "" is "".
        string venda = VendaDoDia(cliente, DiaDaVenda(caminho)).Split(',').Last();
        if (venda.Length == 0) { dados.Diagnostico = "O cliente não tem venda nesse dia."; return dados; }
        dados.ClienteEncontrado = true;
        // Quantities are summed per product, since a sale can hold the same product in more than
        // one item row.
        foreach (DataRow r in Ler("select IdProd, sum(Quant) q from vendasitens where Codigo=@v group by IdProd", ("@v", venda)).Rows)
        {
            dados.Valores[Convert.ToInt32(r["IdProd"])] = Convert.ToDouble(r["q"]);
            dados.Colunas.Add(Convert.ToInt32(r["IdProd"]));
        }
        return dados;
    }

    // A venda do cliente no dia recebe os itens (criada quando ainda não há), com o preço do cliente.
    private static string GravarVenda(string caminho, int cliente, List<KeyValuePair<int, double>> itens, bool somar, bool soEsses = false)
    {
        DateTime dia = DiaDaVenda(caminho);
        using var con = new MySqlConnection(MySql.ender_mysql);
        con.Open();
        // Every change runs in one transaction; an exception before Commit lets the using dispose
        // roll all of it back.
        using var tr = con.BeginTransaction();
        string venda = VendaDoDia(cliente, dia).Split(',').Last();
        // With no sale that day a new one is created with DataVenda and DataVenc on that day;
        // otherwise replace mode (neither somar nor soEsses) first deletes all its items.
        if (venda.Length == 0)
            venda = Convert.ToString(Exec(con, tr, "insert into vendasped (IdCliente, DataVenda, DataVenc) values (@c, @d, @d); select last_insert_id()", ("@c", cliente), ("@d", dia)))!;
        else if (!somar && !soEsses)
            Exec(con, tr, "delete from vendasitens where Codigo=@v", ("@v", venda));
        foreach (var (cod, q) in itens.Select(i => (i.Key, i.Value)))
        {
            // "@s=0" makes this delete do nothing when adding, so the new quantity goes in as an
            // extra item row; with soEsses the product's old rows are removed before the new
            // quantity is inserted.
            if (somar || soEsses) Exec(con, tr, "delete from vendasitens where Codigo=@v and IdProd=@p and @s=0", ("@v", venda), ("@p", cod), ("@s", somar ? 1 : 0));
            // A quantity of 0 or less inserts nothing, which together with the delete above
            // removes the product from the sale.
            if (q <= 0) continue;
            // The client's price comes first, even when it is 0, then the product's price, then 0.
            object? preco = Exec(con, tr, "select coalesce((select Preco from precosclientes where IdCliente=@c and IdProd=@p limit 1), (select preco from produtos where codigo=@p), 0)", ("@c", cliente), ("@p", cod));
            Exec(con, tr, "insert into vendasitens (Codigo, IdProd, Quant, Preco) values (@v, @p, @q, @pr)", ("@v", venda), ("@p", cod), ("@q", q), ("@pr", preco));
        }
        // The sale total is recomputed from the items that are stored now.
        Exec(con, tr, "update vendasped set VlNota=(select coalesce(sum(Quant*Preco),0) from vendasitens where Codigo=@v) where Codigo=@v", ("@v", venda));
        tr.Commit();
        return "";
    }

    /// <summary>Os números das vendas (não canceladas) do cliente no dia, separados por vírgula.</summary>
    public static string VendaDoDia(int cliente, DateTime dia)
        => string.Join(",", Ler("select Codigo from vendasped where IdCliente=@c and date(DataVenda)=@d and coalesce(Cancelado,0)=0 order by Codigo",
            ("@c", cliente), ("@d", dia.Date)).Rows.Cast<DataRow>().Select(r => Convert.ToString(r[0])));

    // ------------------------------------------------------------------ cadastro

    /// <summary>Todos os produtos com os sinônimos (JSON de produtos.Sinonimos).</summary>
    public static List<GetProdutos> CarregarProdutosComSinonimos()
    {
        var lista = new List<GetProdutos>();
        foreach (DataRow r in Ler("select codigo, descricao, Sinonimos, QntEmbalagem from produtos").Rows)
        {
            List<string>? sin = null;
            // Malformed JSON is swallowed and leaves the product with an empty synonym list
            // instead of failing the whole load.
            try { if (r["Sinonimos"] is string s && s.Length > 0) sin = System.Text.Json.JsonSerializer.Deserialize<List<string>>(s); } catch { }
            lista.Add(new GetProdutos
            {
                Codigo = Convert.ToInt32(r["codigo"]),
                Nome = Texto(r["descricao"]),
                Sinonimos = sin ?? new List<string>(),
                Multiplicador = r["QntEmbalagem"] == DBNull.Value ? 1 : Math.Max(1, Convert.ToInt32(r["QntEmbalagem"]))
            });
        }
        return lista;
    }

    public static List<ProdutoInfo> CarregarProdutosInfo()
        => Ler("select codigo, descricao, unidade, QntEmbalagem, QntCaixa from produtos").Rows.Cast<DataRow>().Select(r => new ProdutoInfo
        {
            Codigo = Convert.ToInt32(r["codigo"]),
            Nome = Texto(r["descricao"]),
            Unidade = Texto(r["unidade"]),
            Mult = r["QntEmbalagem"] == DBNull.Value ? 1 : Math.Max(1, Convert.ToInt32(r["QntEmbalagem"])),
            Caixa = r["QntCaixa"] == DBNull.Value ? 1 : Math.Max(1, Convert.ToInt32(r["QntCaixa"]))
        }).ToList();

    public static List<(int Codigo, string Apelido, string Telefone)> CarregarClientes()
        => Ler("select codigo, apelido, cel from clientes").Rows.Cast<DataRow>()
            .Select(r => (Convert.ToInt32(r["codigo"]), Texto(r["apelido"]), Texto(r["cel"]))).ToList();

    /// <summary>Histórico de vendas do cliente por produto, em relação ao dia do pedido (últimos 120 dias).</summary>
    public static Dictionary<int, HistProduto> Historico(int cliente, DateTime dia)
    {
        var hist = new Dictionary<int, HistProduto>();
        // The window is the 120 days before the order day; the day itself is excluded, and
        // cancelled sales are left out.
        var dt = Ler("select date(p.DataVenda) d, i.IdProd, sum(i.Quant) q from vendasped p join vendasitens i on i.Codigo=p.Codigo " +
                     "where p.IdCliente=@c and coalesce(p.Cancelado,0)=0 and p.DataVenda >= @ini and p.DataVenda < @fim group by date(p.DataVenda), i.IdProd",
                     ("@c", cliente), ("@ini", dia.Date.AddDays(-120)), ("@fim", dia.Date));
        foreach (DataRow r in dt.Rows)
        {
            int prod = Convert.ToInt32(r["IdProd"]);
            // Quantities are grouped per product and per date, with one value for each day the
            // product was sold.
            if (!hist.TryGetValue(prod, out var h)) hist[prod] = h = new HistProduto { IdProd = prod };
            h.PorDia[Convert.ToDateTime(r["d"]).Date] = Convert.ToDouble(r["q"]);
        }
        foreach (var h in hist.Values)
        {
            // Same weekday as the order day; these days feed VezesMesmoDia and its median.
            var mesmo = h.PorDia.Where(x => x.Key.DayOfWeek == dia.DayOfWeek).Select(x => x.Value).ToList();
            h.Vezes = h.PorDia.Count;
            h.VezesMesmoDia = mesmo.Count;
            // Only the exact date seven days before counts; if the product was not sold that day,
            // SemanaPassada is null.
            h.SemanaPassada = h.PorDia.TryGetValue(dia.Date.AddDays(-7), out double sp) ? sp : null;
            h.MedianaMesmoDia = Mediana(mesmo);
            h.MedianaGeral = Mediana(h.PorDia.Values.ToList());
            // Every product in hist has at least one day, so Last always finds the most recent
            // sale.
            var ult = h.PorDia.OrderBy(x => x.Key).Last();
            h.UltimaData = ult.Key;
            h.UltimaQtd = ult.Value;
        }
        return hist;
    }

    private static double? Mediana(List<double> v)
    {
        if (v.Count == 0) return null;
        // The list is sorted in place: [3,1,2] gives 2, and [4,1,3,2] gives (2+3)/2 = 2.5.
        v.Sort();
        return v.Count % 2 == 1 ? v[v.Count / 2] : (v[v.Count / 2 - 1] + v[v.Count / 2]) / 2;
    }

    // ------------------------------------------------------------------ telefones e lojas

    public static string SoDigitos(string? s) => new string((s ?? "").Where(char.IsDigit).ToArray());

    /// <summary>Os últimos 8 dígitos de cada telefone do campo (separados por / , ; | ou " e ").</summary>
    public static List<string> ChavesTelefone(string? fone)
        => Regex.Split(fone ?? "", @"[/,;|]| e ").Select(SoDigitos).Where(d => d.Length >= 8).Select(d => d.Substring(d.Length - 8)).Distinct().ToList();

    /// <summary>O campo de celular tem esse número (comparando os últimos 8 dígitos)?</summary>
    public static bool CelularContem(string? celular, string? numero)
    {
        // Numbers match on their last 8 digits: "(11) 98765-4321" and "98765-4321" both give
        // "87654321", and a number with fewer than 8 digits matches nothing.
        string d = SoDigitos(numero);
        return d.Length >= 8 && ChavesTelefone(celular).Contains(d.Substring(d.Length - 8));
    }

    public static List<(int Codigo, string Apelido, string Telefone)> ClientesDoNumero(List<(int Codigo, string Apelido, string Telefone)> clientes, string? numero)
        => clientes.Where(c => CelularContem(c.Telefone, numero)).ToList();

    /// <summary>Os clientes de mesmo nome-base (rede) do dono do número que o texto cita por nome.</summary>
    public static List<(int Codigo, string Apelido, string Telefone)> LojasCitadas(List<(int Codigo, string Apelido, string Telefone)> clientes, string texto, string? numero)
    {
        var citadas = new List<(int, string, string)>();
        foreach (string l in (texto ?? "").Replace("\r", "").Split('\n'))
        {
            string n = InterpretadorPedido.Norm(l).Trim();
            // Lines shorter than 3 characters, lines with a digit (item lines) and courtesy lines
            // are not store names; each store is added once.
            if (n.Length < 3 || n.Any(char.IsDigit) || LinhaDeCortesia(n)) continue;
            if (CasarLoja(n, clientes) is int i && !citadas.Contains(clientes[i])) citadas.Add(clientes[i]);
        }
        return citadas;
    }

    /// <summary>A posição da única loja da lista cujo nome casa com o texto, ou null.</summary>
    public static int? CasarLoja(string nome, List<(int Codigo, string Apelido, string Telefone)> lojas)
    {
        string n = InterpretadorPedido.Norm(nome ?? "").Trim();
        if (n.Length == 0) return null;
        var nomes = lojas.Select(l => InterpretadorPedido.Norm(l.Apelido ?? "").Trim()).ToList();
        // An exact normalised match wins only when it is unique; duplicated names go on to word
        // matching.
        int igual = nomes.FindIndex(x => x == n);
        if (igual >= 0 && nomes.Count(x => x == n) == 1) return igual;
        var palavras = n.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Só as palavras que distinguem as lojas entre si (o nome da rede, comum a todas, não conta).
        var achadas = Enumerable.Range(0, nomes.Count).Where(i =>
        {
            // Words present in every name are dropped: for "super bom centro" and "super bom
            // norte" only "centro" and "norte" remain, and "entrega no centro" picks the first.
            // With a single store every word is common, so only an exact match can succeed.
            var proprias = nomes[i].Split(' ', StringSplitOptions.RemoveEmptyEntries).Where(p => nomes.Count(o => o.Split(' ').Contains(p)) < nomes.Count).ToList();
            return proprias.Count > 0 && proprias.Any(p => palavras.Contains(p));
        }).ToList();
        // No match, or more than one, gives null, so an ambiguous line never picks a store.
        return achadas.Count == 1 ? achadas[0] : null;
    }

    /// <summary>
    /// The whole normalised line must be one of these phrases, optionally followed by one word:
    /// "bom dia pessoal" matches, "bom dia tudo certo" does not.
    /// </summary>
    private static readonly Regex RxCortesia = new Regex(
        @"^(oi+|ola|bom dia|boa tarde|boa noite|obrigad[oa]|obg|valeu|vlw|por favor|pf|pfv|att|atenciosamente|ok|blz|beleza|tudo bem|bom trabalho|grat[oa]|segue( o)? pedido|pedido|amem|deus abencoe)( \w+)?$",
        RegexOptions.Compiled);

    /// <summary>Cumprimento ou agradecimento, não item de pedido.</summary>
    public static bool LinhaDeCortesia(string linha)
        => RxCortesia.IsMatch(Regex.Replace(InterpretadorPedido.Norm(linha ?? ""), @"[^a-z0-9 ]", " ").Trim().Replace("  ", " "));

    /// <summary>Separa um texto com vários blocos "nome da loja" + itens; vazio quando não dá.</summary>
    public static List<(int Cod, string Apelido, string Linhas)> SepararPorLoja(string texto, List<(int Codigo, string Apelido, string Telefone)> lojas)
        => SepararPorLoja(texto, lojas, out _);

    public static List<(int Cod, string Apelido, string Linhas)> SepararPorLoja(string texto, List<(int Codigo, string Apelido, string Telefone)> lojas, out List<string> sobra)
    {
        sobra = new List<string>();
        var blocos = new List<(int Cod, string Apelido, List<string> Linhas)>();
        foreach (string bruta in (texto ?? "").Replace("\r", "").Split('\n'))
        {
            string l = bruta.Trim();
            if (l.Length == 0) continue;
            string n = InterpretadorPedido.Norm(l).Trim(' ', ':', '-', '*');
            // A line without digits that names a store opens a new block; lines before the first
            // block go to sobra unless they are courtesy.
            if (!l.Any(char.IsDigit) && CasarLoja(n, lojas) is int i)
            {
                blocos.Add((lojas[i].Codigo, lojas[i].Apelido, new List<string>()));
                continue;
            }
            if (blocos.Count == 0) { if (!LinhaDeCortesia(l)) sobra.Add(l); }
            else blocos[blocos.Count - 1].Linhas.Add(l);
        }
        // With fewer than two distinct stores the text is not split: the result is empty and sobra
        // is cleared too.
        if (blocos.Select(b => b.Cod).Distinct().Count() < 2) { sobra.Clear(); return new List<(int, string, string)>(); }
        // Repeated headers for the same store are merged, keeping their lines in text order.
        return blocos.GroupBy(b => b.Cod).Select(g => (g.Key, g.First().Apelido, string.Join("\n", g.SelectMany(b => b.Linhas)))).ToList();
    }

    // ------------------------------------------------------------------ linhas exatas

    /// <summary>Uma linha que dá o código e a quantidade exatos: "#código=quantidade".</summary>
    public static string LinhaExata(int codigo, double qtd) => $"#{codigo}={qtd.ToString("0.###", CultureInfo.InvariantCulture)}";

    public static bool LerLinhaExata(string linha, out int codigo, out double qtd)
    {
        codigo = 0; qtd = 0;
        // Only the bare form written by LinhaExata is accepted, such as "#12=3" or "#12=2.5";
        // signs, commas or inner spaces fail and leave codigo and qtd at 0.
        var m = Regex.Match((linha ?? "").Trim(), @"^#(\d+)=(\d+(?:\.\d+)?)$");
        return m.Success && int.TryParse(m.Groups[1].Value, out codigo)
            && double.TryParse(m.Groups[2].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out qtd);
    }

    // ------------------------------------------------------------------ banco

    private static string Sem(string s) => InterpretadorPedido.Norm(s ?? "").Trim();

    private static string Texto(object? v) => v == null || v == DBNull.Value ? "" : Convert.ToString(v, CultureInfo.InvariantCulture) ?? "";

    private static DataTable Ler(string sql, params (string Nome, object? Valor)[] ps)
    {
        // Each query uses its own connection, which the adapter opens and closes during Fill.
        using var con = new MySqlConnection(MySql.ender_mysql);
        using var cmd = new MySqlCommand(sql, con);
        foreach (var (n, v) in ps) cmd.Parameters.AddWithValue(n, v);
        var dt = new DataTable();
        using (var da = new MySqlDataAdapter(cmd)) da.Fill(dt);
        return dt;
    }

    private static object? Ler1(string sql, params (string Nome, object? Valor)[] ps)
    {
        var dt = Ler(sql, ps);
        // Null when there are no rows; a SQL NULL arrives as DBNull, which Texto turns into "".
        return dt.Rows.Count > 0 ? dt.Rows[0][0] : null;
    }

    private static object? Exec(MySqlConnection con, MySqlTransaction tr, string sql, params (string Nome, object? Valor)[] ps)
    {
        // Runs on the caller's connection and transaction, so its effect is kept or undone with
        // the rest of GravarVenda.
        using var cmd = new MySqlCommand(sql, con, tr);
        foreach (var (n, v) in ps) cmd.Parameters.AddWithValue(n, v);
        return cmd.ExecuteScalar();
    }
}
