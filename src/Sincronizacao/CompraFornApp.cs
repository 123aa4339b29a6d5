/*
 * Turns a JSON request into WhatsApp sends of purchase orders to suppliers or sales to customers.
 * Ler validates the request, LerCompras loads headers and items from MySQL, and Linhas renders
 * each one as text lines. Rodar ties these together: it skips records that are cancelled, empty or
 * lack a phone, and turns the remaining ones into a queued text, PDF or PNG. The static delegates
 * are the only route to storage, file generation and the queue, so a test can replace them.
 */
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using BrinoNor.WhatsApp;

namespace BrinoNor.Sincronizacao;

internal static class CompraFornApp
{
    // limites de um pedido: quantas compras de uma vez e o tamanho do texto extra
    internal const int MaxCompras = 50;
    internal const int MaxTexto = 500;

    /// <summary>
    /// Venda picks the sales tables instead of the purchase tables, Compras holds distinct positive
    /// codes in request order, and Formato is one of texto, pdf or foto.
    /// </summary>
    internal sealed record Pedido(bool Venda, List<int> Compras, string Formato, string Texto);

    internal sealed class Compra
    {
        public int Codigo;
        public DateTime Data;
        public bool Cancelada;
        public string Fornecedor = "";
        public string Cel1 = "";
        public string Cel2 = "";
        public List<(decimal Quant, string Produto, decimal Preco)> Itens = new();
    }

    /// <summary>Lê o pedido em JSON.</summary>
    internal static bool Ler(string json, out Pedido pedido, out string erro)
    {
        // Both out values are set before any check, so every early return false still gives the
        // caller a default pedido and the generic error message.
        pedido = new Pedido(false, [], "texto", "");
        erro = "Pedido inválido: não entendi quais compras mandar. Atualize o BrinoNor e o servidor.";

        if (string.IsNullOrWhiteSpace(json)) return false;
        JObject obj;
        try { obj = JObject.Parse(json); }
        catch (Exception) { return false; }

        // "Compras" é explícito; sem isso não existe pedido, seja de compra ou de venda
        if (obj["Compras"] is not JArray compras) return false;
        var lista = new List<int>();
        foreach (var token in compras)
        {
            // Any token that is not a JSON integer, such as "5" or 5.0, rejects the whole request
            // rather than being skipped.
            if (token.Type != JTokenType.Integer) return false;
            var codigo = token.Value<int>();
            if (codigo <= 0) return false;
            // Duplicates are dropped and first-seen order is kept, so [7,3,7] becomes [7,3]. The
            // MaxCompras limit is checked against this deduplicated count.
            if (!lista.Contains(codigo)) lista.Add(codigo);
        }
        if (lista.Count == 0) { erro = "Pedido inválido: nenhuma compra escolhida."; return false; }
        if (lista.Count > MaxCompras) { erro = $"Pedido inválido: mais de {MaxCompras} compras de uma vez."; return false; }

        // venda ao cliente ou compra ao fornecedor; sem "Tipo" vale a compra
        var venda = (obj.Value<string>("Tipo") ?? "compra").Trim().ToLowerInvariant();
        if (venda is not ("compra" or "venda")) return false;

        var formato = (obj.Value<string>("Formato") ?? "").Trim().ToLowerInvariant();
        if (formato is not ("texto" or "pdf" or "foto")) return false;

        var texto = (obj.Value<string>("Texto") ?? "").Trim();
        // Trimming happens before truncation, so surrounding spaces do not count toward the 500
        // characters.
        if (texto.Length > MaxTexto) texto = texto[..MaxTexto];

        pedido = new Pedido(venda == "venda", lista, formato, texto);
        erro = "";
        return true;
    }

    /// <summary>
    /// Two decimals with Brazilian separators, so 1234.5 becomes "1.234,50".
    /// </summary>
    private static string Num(decimal v) => v.ToString("N2", CultureInfo.GetCultureInfo("pt-BR"));
    /// <summary>
    /// Up to three decimals with trailing zeros dropped: 2.5 becomes "2,5" and 3 becomes "3".
    /// </summary>
    private static string Quant(decimal q) => q.ToString("#,##0.###", CultureInfo.GetCultureInfo("pt-BR"));

    /// <summary>O pedido em linhas, para o PDF, a foto e o WhatsApp. O texto extra vai no fim.</summary>
    internal static List<string> Linhas(Compra c, string extra)
    {
        var l = new List<string> { $"Data {c.Data:dd/MM/yyyy}", "" };
        decimal total = 0;
        foreach (var (quant, produto, preco) in c.Itens)
        {
            // Each subtotal is rounded before it is added, so the total is the sum of the printed
            // subtotals. For example, 2.5 × 3.333 = 8.3325 is printed as 8,33.
            var sub = Math.Round(quant * preco, 2, MidpointRounding.AwayFromZero);
            total += sub;
            l.Add($"{Quant(quant)} {produto} {Num(preco)} {Num(sub)}");
        }
        l.Add("");
        l.Add("total " + Num(total));
        // Removing \r first lets CRLF text split into lines without stray carriage returns.
        if (extra.Length > 0) { l.Add(""); l.AddRange(extra.Replace("\r", "").Split('\n')); }
        return l;
    }

    private static List<Compra> LerCompras(List<int> ids, bool venda)
    {
        // The codes are already checked to be positive integers by Ler, so this list holds only
        // digits and commas.
        var lista = string.Join(",", ids);
        // "Venda" é o documento do balcão e quem compra é o cliente; "Compra" é o pedido ao fornecedor.
        // Tabelas, coluna do cliente e coluna da data variam junto, daí o comando montado aqui dentro.
        var tab = venda ? "vendasped" : "comprasped";
        var tabItens = venda ? "vendasitens" : "comprasitens";
        var campoData = venda ? "DataVenda" : "DataCompra";
        var t = MySql.ReadMySql(venda
            // o cadastro de cliente não tem celular 2; sem Apelido vale o próprio nome
            ? $"select p.Codigo,p.{campoData} 'Dt',p.Cancelado,coalesce(nullif(f.Apelido,''),f.Nome) 'Forn',coalesce(f.Cel,'') 'Cel1','' 'Cel2' from {tab} p join clientes f on f.codigo = p.IdCliente where p.Codigo in ({lista})"
            : $"select p.Codigo,p.{campoData} 'Dt',p.Cancelado,f.nome 'Forn',coalesce(f.cel,'') 'Cel1',coalesce(f.cel2,'') 'Cel2' from {tab} p join fornecedores f on f.codigo = p.IdForn where p.Codigo in ({lista})", 0);
        // Keyed by code, so the item query below can attach each row to its header.
        var porCodigo = new Dictionary<int, Compra>();
        if (t.Columns.Count > 0)
            foreach (DataRow r in t.Rows)
            {
                var codigo = Convert.ToInt32(r["Codigo"], CultureInfo.InvariantCulture);
                porCodigo[codigo] = new Compra
                {
                    Codigo = codigo,
                    Data = r["Dt"] is DateTime d ? d : DateTime.Today,
                    Cancelada = !(r["Cancelado"] is DBNull) && Convert.ToInt32(r["Cancelado"], CultureInfo.InvariantCulture) != 0,
                    Fornecedor = DanfeApp.Texto(r, "Forn"),
                    Cel1 = PedidoFornecedorApp.CelularValido(DanfeApp.Texto(r, "Cel1")),
                    Cel2 = PedidoFornecedorApp.CelularValido(DanfeApp.Texto(r, "Cel2")),
                };
                // A second phone equal to the first is cleared, so the same contact does not get
                // two sends.
                if (porCodigo[codigo].Cel2 == porCodigo[codigo].Cel1) porCodigo[codigo].Cel2 = "";
            }

        // os itens vêm em uma consulta só, na ordem em que cada compra foi digitada
        var i = MySql.ReadMySql(
            $"select i.Codigo,i.Quant,i.Preco,pr.descricao 'Produto' from {tabItens} i join produtos pr on pr.codigo = i.IdProd"
            + $" where i.Codigo in ({lista}) order by i.Codigo,i.Id", 0);
        if (i.Columns.Count > 0)
            foreach (DataRow r in i.Rows)
            {
                var codigo = Convert.ToInt32(r["Codigo"], CultureInfo.InvariantCulture);
                // Item rows whose code had no header row are ignored.
                if (!porCodigo.TryGetValue(codigo, out var c)) continue;
                c.Itens.Add((r["Quant"] is DBNull ? 0 : Convert.ToDecimal(r["Quant"], CultureInfo.InvariantCulture),
                    DanfeApp.Texto(r, "Produto"),
                    r["Preco"] is DBNull ? 0 : Convert.ToDecimal(r["Preco"], CultureInfo.InvariantCulture)));
            }
        // na ordem em que foram escolhidas, não na do banco
        return ids.Where(porCodigo.ContainsKey).Select(i => porCodigo[i]).ToList();
    }

    // Pontos de costura, para o teste:
    internal static Func<List<PedidoFornecedorApp.Mensagem>, bool> GravarTexto =
        m => PedidoFornecedorApp.Gravar(m);
    /// <summary>
    /// Called only after the text messages were stored successfully.
    /// </summary>
    internal static Action Acordar = () => PedidoFornecedorApp.AcordarEnvio();
    /// <summary>
    /// The last argument is always passed as true. A false return makes Rodar report a failure for
    /// that record.
    /// </summary>
    internal static Func<string, string, string, bool, bool> EnviarArquivo =
        (legenda, cel, caminho, venda) => SaidaGlobal.EnfileirarArquivo(legenda, cel, caminho, venda, true);
    // pasta temporária dos arquivos gerados
    internal static Func<string> Pasta = () => Path.Combine(Path.GetTempPath(), "BrinoNorCompras");
    // PDF em A5, 40 linhas por página
    internal static Action<string, List<string>> GerarPdf = (caminho, linhas) =>
    {
        // A fresh page is added for every block of 40 lines, starting at y=30 and moving down 16
        // points per line.
        using var doc = new PdfDocument();
        var fonte = new XFont("Arial", 11);
        const double l = 16;
        var porPagina = 40;
        // Math.Max makes an empty list still produce one blank page. With 85 lines, p takes the
        // values 0, 40 and 80, giving three pages.
        for (var p = 0; p < Math.Max(1, linhas.Count); p += porPagina)
        {
            var page = doc.AddPage();
            page.Size = PdfSharp.PageSize.A5;
            using var gr = XGraphics.FromPdfPage(page);
            var y = 30.0;
            foreach (var linha in linhas.Skip(p).Take(porPagina)) { gr.DrawString(linha, fonte, XBrushes.Black, new XPoint(24, y)); y += l; }
        }
        doc.Save(caminho);
    };
    // imagem PNG com as mesmas linhas
    internal static Action<string, List<string>> GerarFoto = (caminho, linhas) =>
    {
        using var fonte = new Font("Arial", 14);
        // The image height grows with the line count: 10 lines give 40 + 260 = 300 px, and none
        // gives 66 px.
        var altura = 40 + Math.Max(1, linhas.Count) * 26;
        using var bmp = new Bitmap(560, altura);
        using var g = Graphics.FromImage(bmp);
        g.Clear(Color.White);
        float y = 20;
        foreach (var linha in linhas) { g.DrawString(linha, fonte, Brushes.Black, 20, y); y += 26; }
        bmp.Save(caminho, ImageFormat.Png);
    };

    /// <summary>Monta e envia o pedido. Devolve se deu certo e o resumo do envio.</summary>
    public static async Task<(bool Ok, string Resumo)> Rodar(string dados)
    {
        // A request that fails validation returns Ler's message without touching the database.
        if (!Ler(dados, out var pedido, out var erro)) return (false, erro);

        // The database reads run on the thread pool so the awaiting caller is not blocked.
        var compras = await Task.Run(() => LerCompras(pedido.Compras, pedido.Venda));
        var saida = new List<string>();
        var falhou = false;
        var enviadas = 0;
        var textos = new List<PedidoFornecedorApp.Mensagem>();

        // Every warning marks the whole run as failed, even when other records are sent.
        void Aviso(string t) { falhou = true; saida.Add("✖ " + t); }

        // Counts requested codes that came back with no header row.
        var naoEncontradas = pedido.Compras.Count(i => compras.All(c => c.Codigo != i));
        if (naoEncontradas > 0)
            Aviso(naoEncontradas == 1
                ? (pedido.Venda ? "Uma venda não existe mais no BrinoNor." : "Uma compra não existe mais no BrinoNor.")
                : $"{naoEncontradas} {(pedido.Venda ? "vendas" : "compras")} não existem mais no BrinoNor.");

        foreach (var c in compras)
        {
            var nome = $"{c.Fornecedor} ({(pedido.Venda ? "venda" : "compra")} {c.Codigo})";
            if (c.Cancelada) { Aviso(nome + ": " + (pedido.Venda ? "a venda" : "a compra") + " está cancelada."); continue; }
            if (c.Itens.Count == 0) { Aviso(nome + ": " + (pedido.Venda ? "a venda" : "a compra") + " não tem itens."); continue; }
            // Empty phones are left out, so a record is sent to one or two numbers.
            var celulares = new[] { c.Cel1, c.Cel2 }.Where(x => x.Length > 0).ToList();
            if (celulares.Count == 0) { Aviso(nome + ": " + (pedido.Venda ? "o cliente" : "o fornecedor") + " não tem celular válido no cadastro."); continue; }

            var linhas = Linhas(c, pedido.Texto);
            // Text messages are only collected here and stored in one batch after the loop.
            // enviadas counts records, not messages.
            if (pedido.Formato == "texto")
            {
                var texto = string.Join("\n", linhas);
                foreach (var cel in celulares) textos.Add(new PedidoFornecedorApp.Mensagem(cel, texto, c.Fornecedor));
                enviadas++;
                saida.Add($"✔ {nome}: {c.Itens.Count} produto(s) na fila de envio do WhatsApp.");
                continue;
            }

            // For PDF or photo, one file is generated and queued per phone. Any exception along
            // the way becomes a warning for that record only.
            var foto = pedido.Formato == "foto";
            try
            {
                Directory.CreateDirectory(Pasta());
                // Characters other than letters, digits and spaces are removed from the name
                // before it is used in the file name.
                var raiz = $"Compra {c.Codigo} {new string(c.Fornecedor.Where(ch => char.IsLetterOrDigit(ch) || ch == ' ').ToArray()).Trim()}";
                var baseCaminho = Path.Combine(Pasta(), raiz);
                var indice = 0;
                foreach (var cel in celulares)
                {
                    // The second phone gets a " 2" suffix so its file does not overwrite the first
                    // one.
                    var arquivo = baseCaminho + (indice++ == 0 ? "" : " 2") + (foto ? ".png" : ".pdf");
                    await Task.Run(() => { if (foto) GerarFoto(arquivo, linhas); else GerarPdf(arquivo, linhas); });
                    if (!EnviarArquivo("", cel, arquivo, pedido.Venda))
                        throw new InvalidOperationException("não foi possível colocar na fila do WhatsApp");
                }
                enviadas++;
                saida.Add($"✔ {nome}: {(foto ? "foto" : "PDF")} na fila de envio do WhatsApp.");
            }
            catch (Exception ex) { Aviso(nome + ": " + ex.Message); }
        }

        // os textos são gravados de uma vez na fila de envios do WhatsApp
        if (textos.Count > 0)
        {
            // If storing the texts fails, the run returns false immediately, keeping the earlier
            // lines but without the total line.
            if (await Task.Run(() => GravarTexto(textos))) Acordar();
            else
            {
                saida.Add("✖ Não consegui gravar as mensagens na fila de envios do BrinoNor.");
                return (false, string.Join("\n", saida));
            }
        }

        // The total line only appears when more than one record was sent.
        if (enviadas > 1) saida.Add($"Total: {enviadas} {(pedido.Venda ? "venda(s)" : "compra(s)")} enviada(s).");
        // Success means no warnings and at least one record sent. An empty run, where everything
        // was skipped, is therefore reported as a failure.
        return (!falhou && enviadas > 0, string.Join("\n", saida));
    }
}
