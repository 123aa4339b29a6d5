/*
 * Handles an App request to send one or more boleto PDFs over WhatsApp, either to each boleto's
 * client or to the requesting employee. Rodar validates the JSON with Ler and, in employee mode,
 * looks up the employee's phone. It then loads the boletos with LerBoletos, recreates any missing
 * PDF from its saved title JSON and sends each one, collecting a result line per boleto. Path
 * conversion, PDF generation, sending, the company name and the clock are static delegates that
 * can be swapped. Rodar reports success only when nothing failed and at least one boleto was sent.
 */
using BrinoNor;
using BrinoNor.Boletos;
using BrinoNor.Boletos.Bancos;
using BrinoNor.Conf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrinoNor.Sincronizacao;

/// <summary>
/// A pedido do App, manda pelo WhatsApp do BrinoNor o PDF de um ou mais boletos, para o
/// cliente de cada boleto ou para o proprio funcionario. Se o PDF nao existir mais,
/// e recriado a partir do titulo gravado.
/// </summary>
internal static class BoletoPdfApp
{
    /// So para nao sair de uma vez uma leva absurda de mensagens.
    internal const int MaxBoletos = 50;

    internal sealed record Pedido(List<int> Boletos, bool ParaCliente, int Func);

    /// <summary>true = pedido valido. false = erro diz o motivo e nada sai.</summary>
    internal static bool Ler(string json, out Pedido pedido, out string erro)
    {
        // Both out values must be set before any return. On rejection the caller gets an empty
        // list and the generic message, and the specific checks below overwrite that message.
        pedido = new Pedido(new List<int>(), true, 0);
        erro = "Pedido inválido: não entendi quais boletos mandar. Atualize o BrinoNor e o servidor.";
        if (string.IsNullOrWhiteSpace(json)) return false;

        try
        {
            var obj = JObject.Parse(json);
            // A missing or non-array "Boletos", any non-integer entry, or any id of zero or less
            // rejects the whole request with the generic message.
            if (obj["Boletos"] is not JArray ary) return false;
            var ids = new List<int>();
            foreach (JToken t in ary)
            {
                if (t.Type != JTokenType.Integer) return false;
                int id = t.Value<int>();
                if (id <= 0) return false;
                // Duplicates are dropped and first-occurrence order is kept, so [5, 3, 5] becomes
                // [5, 3]. The MaxBoletos limit therefore counts distinct ids.
                if (!ids.Contains(id)) ids.Add(id);
            }
            if (ids.Count == 0) { erro = "Pedido inválido: nenhum boleto escolhido."; return false; }
            if (ids.Count > MaxBoletos) { erro = "Pedido inválido: mais de " + MaxBoletos + " boletos de uma vez."; return false; }

            // "Para" is trimmed and lowercased, so " Cliente " is accepted. A missing value or any
            // other word rejects the request.
            string para = (obj.Value<string>("Para") ?? "").Trim().ToLowerInvariant();
            if (para is not ("cliente" or "mim")) return false;

            // A missing Func becomes 0. The employee number is only used when sending to the
            // employee.
            pedido = new Pedido(ids, para == "cliente", obj.Value<int?>("Func") ?? 0);
            erro = "";
            return true;
        }
        catch (Exception)
        {
            // Malformed JSON and entries that cannot be read as int both end here with the generic
            // message.
            return false;
        }
    }

    /// <summary>Caminho gravado com / vira caminho com a barra do Windows.</summary>
    internal static Func<string, string> Caminho = caminho => caminho.Replace("/", @"\");
    /// <summary>Recria o PDF do boleto a partir do titulo gravado em JSON.</summary>
    internal static Action<string, string> GerarPdf = (titulo, pdf) =>
    {
        // A title file that deserializes to null produces an empty Titulo instead of an exception.
        var t = JsonConvert.DeserializeObject<Titulo>(File.ReadAllText(titulo)) ?? new Titulo();
        // Creates the PDF's folder first, so the generator has somewhere to write.
        Directory.CreateDirectory(Path.GetDirectoryName(pdf)!);
        BrinoNor.Boletos.Boletos.GerarPdf(t, pdf);
    };
    /// <summary>Envio pelo WhatsApp do BrinoNor, com anexo.</summary>
    internal static Func<string, string, string, Task<bool>> EnviarPdf = (msg, cel, arquivo) =>
        WatsApp.SendPdfMensage(msg, cel, arquivo, true);
    internal static Func<string> Empresa = () => Config.ConfGerais.Nome;
    internal static Func<DateTime> Agora = () => DateTime.Now;

    private sealed class Boleto
    {
        public int Id;
        public int NumBoleto;
        public string Cliente = "";
        public string Cel = "";
        public string Pdf = "";
        public string Titulo = "";
        public string Venc = "";
        public decimal Valor;
    }

    /// <summary>
    /// Le os boletos pedidos com o cliente de cada um, na ordem do pedido.
    /// Os ids que nao existem mais ficam de fora.
    /// </summary>
    private static List<Boleto> LerBoletos(List<int> ids)
    {
        // The ids are joined straight into the IN list. Ler guarantees the list is non-empty and
        // holds only positive integers.
        var dt = MySql.ReadMySql(
            "select boletos.Id, boletos.NumBoleto, boletos.CaminhoPdf, boletos.CaminhoTitulo, boletos.VlBoleto, boletos.Venc, " +
            "coalesce(nullif(clientes.Apelido, ''), clientes.Nome) 'Cliente', coalesce(clientes.Cel, '') 'Cel' " +
            "from boletos inner join clientes on boletos.IdCliente = clientes.codigo " +
            "where boletos.Id in (" + string.Join(",", ids) + ")");

        var porId = new Dictionary<int, Boleto>();
        // A result without columns leaves the dictionary empty, so Rodar reports every requested
        // id as missing.
        if (dt.Columns.Count > 0)
        {
            foreach (System.Data.DataRow row in dt.Rows)
            {
                // If the join returns several rows for one Id, the last row wins.
                int id = Convert.ToInt32(row["Id"], System.Globalization.CultureInfo.InvariantCulture);
                porId[id] = new Boleto
                {
                    Id = id,
                    NumBoleto = row["NumBoleto"] is DBNull ? 0 : Convert.ToInt32(row["NumBoleto"], System.Globalization.CultureInfo.InvariantCulture),
                    Pdf = Caminho(DanfeApp.Texto(row, "CaminhoPdf")),
                    Titulo = Caminho(DanfeApp.Texto(row, "CaminhoTitulo")),
                    Valor = row["VlBoleto"] is DBNull ? 0 : Convert.ToDecimal(row["VlBoleto"], System.Globalization.CultureInfo.InvariantCulture),
                    Venc = row["Venc"] is DateTime v ? v.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) : "",
                    Cliente = DanfeApp.Texto(row, "Cliente"),
                    Cel = DanfeApp.Digitos(DanfeApp.Texto(row, "Cel")),
                };
            }
        }
        // Rebuilds the list in request order and drops ids that had no row. For example, a request
        // of [7, 2, 9] with rows only for 2 and 7 yields [7, 2].
        return ids.Where(porId.ContainsKey).Select(i => porId[i]).ToList();
    }

    private static string QtdBoletos(int n) => n == 1 ? "1 boleto" : n + " boletos";

    /// <summary>ok = todos os boletos foram enviados; o texto traz o resultado de cada um.</summary>
    public static async Task<(bool ok, string erro)> Rodar(string dados)
    {
        if (!Ler(dados, out Pedido pedido, out string erro)) return (false, erro);

        // Both values stay empty when sending to clients.
        string celFunc = "", nomeFunc = "";
        if (!pedido.ParaCliente)
        {
            (nomeFunc, celFunc) = await Task.Run(() => DanfeApp.FuncionarioDe(pedido.Func));
            // An empty name means no employee record was found. A phone with fewer than 10 digits
            // is treated as not registered.
            if (nomeFunc.Length == 0) return (false, "Não achei o seu cadastro de funcionário no BrinoNor, então não sei para qual celular mandar. Peça a quem cuida do BrinoNor.");
            if (celFunc.Length < 10) return (false, "O funcionário " + nomeFunc + " não tem celular cadastrado no BrinoNor (Funcionários). Cadastre o número e peça de novo.");
        }

        List<Boleto> boletos = await Task.Run(() => LerBoletos(pedido.Boletos));

        var linhas = new List<string>();
        bool falhou = false;
        int enviados = 0;
        void Falha(string texto) { falhou = true; linhas.Add("✖ " + texto); }

        // Holds the requested ids that the query did not return. They are reported together as a
        // single failure line.
        List<int> achados = pedido.Boletos.Where(i => !boletos.Any(b => b.Id == i)).ToList();
        if (achados.Count > 0) Falha(achados.Count == 1 ? "Um boleto não existe mais no BrinoNor." : achados.Count + " boletos não existem mais no BrinoNor.");

        foreach (Boleto b in boletos)
        {
            // The label includes the boleto number only when it is positive.
            string nome = b.NumBoleto > 0 ? b.Cliente + " (boleto " + b.NumBoleto + ")" : b.Cliente;
            string cel = pedido.ParaCliente ? b.Cel : celFunc;
            // Fewer than 10 digits counts as no phone. In employee mode this cannot trigger,
            // because celFunc was already checked above.
            if (cel.Length < 10) { Falha(nome + ": sem celular no cadastro do cliente."); continue; }

            string? agora = await Task.Run(() =>
            {
                // Recria o PDF a partir do titulo se o arquivo sumiu
                try
                {
                    // Regeneration happens only when a PDF path is recorded, that file is gone,
                    // and the title file exists. Any failure is swallowed and then shows up as the
                    // missing-PDF message.
                    if (b.Pdf.Length > 0 && !File.Exists(b.Pdf) && b.Titulo.Length > 0 && File.Exists(b.Titulo)) GerarPdf(b.Titulo, b.Pdf);
                }
                catch (Exception) { /* sem o PDF, o aviso abaixo responde */ }
                return b.Pdf.Length > 0 && File.Exists(b.Pdf) ? b.Pdf : null;
            });
            if (agora is null) { Falha(nome + ": não achei o PDF do boleto (ele ainda não foi gerado ou registrado no BrinoNor)."); continue; }

            int hora = Agora().Hour;
            // Hours 0–11 give "Bom dia", 12–17 give "Boa tarde" and 18–23 give "Boa noite". For
            // example, 17:59 still greets with the afternoon phrase.
            string saudar = hora >= 12 && hora < 18 ? "Boa tarde," : (hora >= 18 ? "Boa noite," : "Bom dia,");
            string msg = pedido.ParaCliente
                ? saudar + " segue o boleto para pagamento de " + Empresa() + "\n\nvencimento " + b.Venc + "\nvalor " + Tela.Moeda(b.Valor)
                : "Boleto " + b.Cliente;

            bool entregue;
            // An exception from the sender marks only this boleto as failed, and the loop moves on
            // to the next one.
            try { entregue = await EnviarPdf(msg, cel, agora); }
            catch (Exception e)
            {
                Falha(nome + ": erro ao preparar o envio: " + e.Message);
                continue;
            }

            if (entregue)
            {
                enviados++;
                linhas.Add(pedido.ParaCliente
                    ? "✔ " + nome + ": boleto de " + Tela.Moeda(b.Valor) + " (vence " + b.Venc + ") enviado por WhatsApp."
                    : "✔ " + nome + ": boleto de " + Tela.Moeda(b.Valor) + " (vence " + b.Venc + ") enviado para " + nomeFunc + " por WhatsApp.");
            }
            else
            {
                Falha(nome + ": o WhatsApp não aceitou o envio. Veja se o WhatsApp do BrinoNor está conectado.");
            }
        }

        // The total line appears when more than one boleto was sent, or when one was sent out of
        // several loaded. A lone boleto sent alone gets no total.
        if (enviados > 1 || (enviados == 1 && boletos.Count > 1)) linhas.Add("Total: " + QtdBoletos(enviados) + " enviado(s).");

        // A partial success, with some sent and some failed, returns false but still carries every
        // result line.
        return (!falhou && enviados > 0, string.Join("\n", linhas));
    }
}
