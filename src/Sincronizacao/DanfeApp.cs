using System.Data;
using System.Globalization;
using System.IO.Compression;
using Newtonsoft.Json.Linq;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace BrinoNor.Sincronizacao;

/// <summary>
/// Manda DANFE por WhatsApp a pedido do app BrinoNor Mobile.
///
/// O ID da nota fiscal (<c>NfeRelatorios.Id</c>) eh o MESMO ID
/// que o aparelho manda para esta tarefa montar os arquivos.
///
/// Pedido: {"Notas":[1,2],"Para":"mim"|"cliente","Formato":"pdf"|"zip","Func":1}
///   para "cliente" → as DANFEs de cada cliente vao para o celular do cliente daquela nota
///                    (junta num PDF so quando o cliente tem mais de uma nota no pedido)
///   para "mim"     → tudo em UM so arquivo, para o celular do funcionario que esta de
///                    caixa (codigo <c>Func</c> na tabela <c>funcionarios</c>)
///   "pdf"          → o DANF como o BrinoNor ja o gera.
///   "zip"          → os PDFs num .zip.
///
/// Os PDF do lote vao na pasta do WhatsApp (<see cref="Pasta"/>), onde o
/// BrinoNor guarda as DANFEs, dentro de uma pasta propria do app (<c>Lote app ...</c>).
/// </summary>
internal static class DanfeApp
{
    /// <summary>
    /// Upper bound on distinct note IDs per request; Ler rejects a request above it, and LerNotas
    /// puts every ID into one IN list.
    /// </summary>
    internal const int MaxNotas = 50;

    /// <summary>Pasta onde ficam as DANFEs do lote.</summary>
    internal static string Pasta = @"C:\BrinoNor\WhatsApp\Nfe\Danf";

    /// <summary>Gera a DANFE de UM xml. O teste troca por algo que copia um PDF qualquer.</summary>
    internal static Action<string, string> GerarPdf = (xml, pdf) => BrinoNor.Nfe.GerarPdfDanf.GerarPdf(xml, pdf);

    /// <summary>Manda um PDF por WhatsApp. Recebe o arquivo. O teste troca por alguma coisa que conta e nao manda.</summary>
    internal static Func<string, string, string, Task<bool>> EnviarPdf =
        (msg, cel, arquivo) => WatsApp.SendPdfMensage(msg, cel, arquivo, true, false, false);

    /// <summary>Manda um .zip por WhatsApp.</summary>
    internal static Func<string, string, Task<bool>> EnviarZip =
        (cel, arquivo) => WatsApp.SendZipMensage("", cel, arquivo, false, 120, true);

    /// <summary>
    /// O XML da nota, no caminho gravado em <c>NfeRelatorios.CaminhoXml</c>.
    /// O banco guarda com <c>/</c> — aqui vira <c>\</c>.
    /// O teste troca isto para o PC de teste poder ler o XML que esta na pasta do teste.
    /// </summary>
    internal static Func<string, string> CaminhoDoXml = caminho => caminho.Replace('/', Path.DirectorySeparatorChar);

    /// <summary>
    /// Clock used for the batch folder name, the file names and the greeting hour, so a test can
    /// pin the time.
    /// </summary>
    internal static Func<DateTime> Agora = () => DateTime.Now;

    /// <summary>O que o aparelho manda. <c>Notas</c> sao IDs de <c>NfeRelatorios.Id</c>.</summary>
    internal sealed record Pedido(List<int> Notas, bool ParaCliente, bool Zip, int Func);

    /// <summary>Le e confere o JSON — ou diz o porque nao.</summary>
    internal static bool Ler(string json, out Pedido pedido, out string erro)
    {
        // Out values are set before any check, so every early return leaves a usable empty request
        // and the generic error text.
        pedido = new Pedido(new List<int>(), true, false, 0);
        erro = "Pedido inválido: não entendi quais notas mandar. Atualize o BrinoNor e o servidor.";
        if (string.IsNullOrWhiteSpace(json)) return false;

        // Pedido com JSON quebrado eh culpa de quem montou na outra ponta, nao desta tarefa.
        JObject raiz;
        try { raiz = JObject.Parse(json); }
        catch (Exception) { return false; }

        // A missing Notas, or one that is not an array, falls back to the generic error.
        if (raiz["Notas"] is not JArray notas) return false;

        var ids = new List<int>();
        foreach (var n in notas)
        {
            // Floats and numeric strings are rejected rather than rounded or parsed, so "1" or 1.5
            // fails the whole request.
            if (n.Type != JTokenType.Integer) return false;
            int id = n.Value<int>();
            if (id <= 0) return false;
            // Order of first appearance is kept, and that order later drives the order of pages in
            // a merged PDF.
            if (!ids.Contains(id)) ids.Add(id);     // o mesmo ID duas vezes nao pode virar a mesma nota em duplicidade no PDF
        }
        if (ids.Count == 0) { erro = "Pedido inválido: nenhuma nota escolhida."; return false; }
        if (ids.Count > MaxNotas) { erro = $"Pedido inválido: mais de {MaxNotas} notas de uma vez."; return false; }

        // A missing Para becomes empty and fails the check below, while a missing Formato defaults
        // to pdf.
        string para = (raiz.Value<string>("Para") ?? "").Trim().ToLowerInvariant();
        string formato = (raiz.Value<string>("Formato") ?? "pdf").Trim().ToLowerInvariant();
        if (para is not ("cliente" or "mim")) return false;
        if (formato is not ("pdf" or "zip")) return false;

        // A missing or null Func becomes 0, which FuncionarioDe treats as not found.
        pedido = new Pedido(ids, para == "cliente", formato == "zip", raiz.Value<int?>("Func") ?? 0);
        erro = "";
        return true;
    }

    /// <summary>
    /// Null columns read as empty, and InvariantCulture keeps numeric columns from picking up the
    /// machine's separators.
    /// </summary>
    internal static string Texto(DataRow r, string c) => r[c] is DBNull ? "" : (Convert.ToString(r[c], CultureInfo.InvariantCulture) ?? "").Trim();

    internal static string Digitos(string cel) => new(cel.Where(char.IsDigit).ToArray());


    /// <summary>O nome e o celular do funcionario pelo codigo.</summary>
    internal static (string Nome, string Cel) FuncionarioDe(int codigo)
    {
        // Codes of zero or below never reach the database, so a request without Func ends as an
        // unknown employee.
        if (codigo <= 0) return ("", "");
        var tabela = MySql.ReadMySql($"select Nome,cel from funcionarios where codigo = {codigo}", 0);
        // A result with no columns counts as not found, the same as one with no rows.
        if (tabela.Columns.Count == 0 || tabela.Rows.Count == 0) return ("", "");
        return (Texto(tabela.Rows[0], "Nome"), Digitos(Texto(tabela.Rows[0], "cel")));
    }


    private sealed class Nota
    {
        public int Id;
        public string NNfe = "";
        public string Cliente = "";
        public string Cel = "";
        public string Xml = "";
        public string Pdf = "";
        public int IdCliente;
    }

    /// <summary>Todas as notas do lote, uma consulta so — o pedido pode ter ate <see cref="MaxNotas"/>, e sao poucas notas.</summary>
    private static List<Nota> LerNotas(List<int> ids)
    {
        // The IDs are ints that passed the check in Ler, which is why they can be joined straight
        // into the IN list.
        var tabela = MySql.ReadMySql(
            "select NfeRelatorios.Id,NfeRelatorios.nNfe,NfeRelatorios.CaminhoXml,clientes.Codigo 'IdCliente',coalesce(nullif(clientes.Apelido,''),clientes.Nome) 'Cliente',coalesce(clientes.Cel,'') 'Cel' " +
            "from NfeRelatorios join clientes on NfeRelatorios.IdCliente = clientes.codigo " +
            "where NfeRelatorios.Id in (" + string.Join(",", ids) + ")", 0);

        var porId = new Dictionary<int, Nota>();
        if (tabela.Columns.Count > 0)
            foreach (DataRow r in tabela.Rows)
            {
                int id = Convert.ToInt32(r["Id"], CultureInfo.InvariantCulture);
                porId[id] = new Nota
                {
                    Id = id,
                    NNfe = Texto(r, "nNfe"),
                    Xml = CaminhoDoXml(Texto(r, "CaminhoXml")),
                    IdCliente = Convert.ToInt32(r["IdCliente"], CultureInfo.InvariantCulture),
                    Cliente = Texto(r, "Cliente"),
                    Cel = Digitos(Texto(r, "Cel")),
                };
            }

        // Results follow the order of the request, not the database; IDs with no row, including
        // notes whose client is gone from the inner join, are dropped here.
        return [.. ids.Where(porId.ContainsKey).Select(i => porId[i])];
    }

    /// <summary>Tira so o que o Windows recusa num nome de arquivo — o nome vira o arquivo em disco.</summary>
    internal static string NomeArquivo(string texto) =>
        new string(texto.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '-' : c).ToArray()).Trim();

    /// <summary>Junta varios PDFs num so, na ordem recebida.</summary>
    private static void JuntarPdfs(IEnumerable<string> pdfs, string destino)
    {
        using var saida = new PdfDocument();
        foreach (string pdf in pdfs)
        {
            using var entrada = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
            foreach (PdfPage pagina in entrada.Pages)
                saida.AddPage(pagina);
        }
        saida.Save(destino);
    }

    /// <summary>Poe os arquivos num .zip, cada um com o seu nome.</summary>
    private static void ZiparArquivos(IEnumerable<string> arquivos, string destino)
    {
        // The zip is opened in Create mode, so a file left under the same name would make the call
        // fail; it is deleted first.
        if (File.Exists(destino)) File.Delete(destino);
        using var zip = ZipFile.Open(destino, ZipArchiveMode.Create);
        foreach (string arquivo in arquivos)
            zip.CreateEntryFromFile(arquivo, Path.GetFileName(arquivo));
    }

    /// <summary>"1, 2 e 3".</summary>
    internal static string ListaNumeros(IEnumerable<string> numeros)
    {
        var lista = numeros.ToList();
        // Example: ["1","2","3"] gives "1, 2 e 3"; a single item is returned as is, and an empty
        // list gives "".
        if (lista.Count > 1)
            return string.Join(", ", lista.Take(lista.Count - 1)) + " e " + lista[^1];
        return string.Join("", lista);
    }

    private static string Notas(int n) => n == 1 ? "1 nota" : $"{n} notas";

    /// <summary>Atende o pedido: gera as DANFEs, manda pelo WhatsApp e devolve o resumo, uma linha por envio.</summary>
    public static async Task<(bool, string)> Rodar(string dados)
    {
        // The request is checked before any database access or file work.
        if (!Ler(dados, out var pedido, out string erro)) return (false, erro);

        string celFunc = "";
        string nomeFunc = "";
        if (!pedido.ParaCliente)
        {
            (nomeFunc, celFunc) = await Task.Run(() => FuncionarioDe(pedido.Func));
            // An empty name means no employee row was found; the phone is checked only after that,
            // so the message can name the employee.
            if (nomeFunc.Length == 0)
                return (false, "Não achei o seu cadastro de funcionário no BrinoNor, então não sei para qual celular mandar. Peça a quem cuida do BrinoNor.");
            // Fewer than 10 digits is treated as no phone, the same rule used for each group
            // below.
            if (celFunc.Length < 10)
                return (false, "O funcionário " + nomeFunc + " não tem celular cadastrado no BrinoNor (Funcionários). Cadastre o número e peça de novo.");
        }

        var notas = await Task.Run(() => LerNotas(pedido.Notas));
        var linhas = new List<string>();
        bool falhou = false;
        int enviadas = 0;

        void Falha(string texto)
        {
            falhou = true;
            linhas.Add("✖ " + texto);
        }

        // IDs that came back with no note row are counted once as a failure but do not stop the
        // notes that were found.
        var sumidas = pedido.Notas.Where(i => notas.All(n => n.Id != i)).ToList();
        if (sumidas.Count > 0)
            Falha(sumidas.Count == 1 ? "Uma nota não existe mais no BrinoNor." : $"{sumidas.Count} notas não existem mais no BrinoNor.");

        // Nothing found means nothing to do, and the batch folder is not created.
        if (notas.Count == 0) return (false, string.Join("\n", linhas));

        // The time stamp goes down to the second, so two batches share a folder only if they start
        // in the same second.
        string pasta = Path.Combine(Pasta, "Lote app " + Agora().ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture));

        // The generators run off the calling thread, and Falha is called from inside this lambda,
        // so those lines come in before any send result.
        var prontas = await Task.Run(() =>
        {
            Directory.CreateDirectory(pasta);
            var geradas = new List<Nota>();
            var semXml = new List<string>();
            var semPdf = new List<string>();
            foreach (var nota in notas)
            {
                // A note whose XML is missing is skipped on its own; the rest of the batch goes
                // on.
                if (nota.Xml.Length == 0 || !File.Exists(nota.Xml))
                {
                    semXml.Add(nota.NNfe);
                    continue;
                }
                // Two notes with the same number and client name would map to the same PDF path.
                nota.Pdf = Path.Combine(pasta, $"Danf {nota.NNfe} - {NomeArquivo(nota.Cliente)}.pdf");
                try { GerarPdf(nota.Xml, nota.Pdf); }
                catch (Exception) { semPdf.Add(nota.NNfe); continue; }
                // The generator is not trusted to have written the file: if no file appears, it
                // counts as a failure even without an exception.
                if (File.Exists(nota.Pdf)) geradas.Add(nota);
                else semPdf.Add(nota.NNfe);
            }
            if (semXml.Count > 0)
                Falha("Não achei o XML da nota " + ListaNumeros(semXml) + " (o arquivo não está no caminho que o BrinoNor guardou).");
            if (semPdf.Count > 0)
                Falha("Não consegui gerar a DANFE da nota " + ListaNumeros(semPdf) + ".");
            return geradas;
        });

        // If no PDF was made, the reply carries only the failure lines.
        if (prontas.Count == 0) return (false, string.Join("\n", linhas));

        List<(string Nome, string Cel, List<Nota> Notas)> grupos;
        if (pedido.ParaCliente)
            grupos = prontas.GroupBy(n => n.IdCliente).Select(g => (g.First().Cliente, g.First().Cel, g.ToList())).ToList();
        else
            grupos = [("", celFunc, prontas)];

        foreach (var grupo in grupos)
        {
            string quem = pedido.ParaCliente ? grupo.Nome : nomeFunc;
            string numeros = ListaNumeros(grupo.Notas.Select(n => n.NNfe));
            // One group without a phone is reported and skipped, and the other groups are still
            // sent.
            if (grupo.Cel.Length < 10)
            {
                Falha(quem + ": sem celular no cadastro (nota " + numeros + ").");
                continue;
            }

            bool enviou;
            try
            {
                string nome;
                if (pedido.ParaCliente)
                    nome = $"Notas fiscais - {NomeArquivo(grupo.Nome)} - {Agora():dd-MM-yyyy}";
                else if (grupo.Notas.Select(n => n.Cliente).Distinct().Count() == 1)
                    nome = $"Danfs - {NomeArquivo(grupo.Notas[0].Cliente)} - {Agora():dd-MM-yyyy}";
                else
                    nome = $"Danfs - {grupo.Notas.Count} notas - {Agora():dd-MM-yyyy}";

                // Every group goes as a zip in this mode, even a single note.
                if (pedido.Zip)
                {
                    string arquivo = Path.Combine(pasta, nome + ".zip");
                    await Task.Run(() => ZiparArquivos(grupo.Notas.Select(n => n.Pdf), arquivo));
                    enviou = await EnviarZip(grupo.Cel, arquivo);
                }
                else
                {
                    // A single note is sent as the PDF it already has; only two or more notes are
                    // merged into a new file.
                    string arquivo = grupo.Notas.Count == 1 ? grupo.Notas[0].Pdf : Path.Combine(pasta, nome + ".pdf");
                    if (grupo.Notas.Count > 1)
                        await Task.Run(() => JuntarPdfs(grupo.Notas.Select(n => n.Pdf), arquivo));

                    // Greeting by local hour: before 12 is morning, 12 to 17 is afternoon, 18 and
                    // later is evening.
                    int hora = Agora().Hour;
                    string mensagem;
                    if (pedido.ParaCliente)
                        mensagem = (hora >= 12 && hora < 18 ? "Boa tarde," : hora >= 18 ? "Boa noite," : "Bom dia,")
                                   + (grupo.Notas.Count == 1
                                       ? " segue a nota fiscal numero " + grupo.Notas[0].NNfe + "."
                                       : " seguem as notas fiscais " + numeros + ".");
                    else
                        mensagem = grupo.Notas.Count == 1 ? "Danf - " + grupo.Notas[0].Cliente : nome;

                    enviou = await EnviarPdf(mensagem, grupo.Cel, arquivo);
                }
            }
            catch (Exception ex)
            {
                // A failure while zipping, merging or sending affects only this group.
                Falha($"{quem}: erro ao preparar o envio (nota {numeros}): {ex.Message}");
                continue;
            }

            if (enviou)
            {
                enviadas += grupo.Notas.Count;
                string zip = pedido.Zip ? " num .zip" : "";
                if (pedido.ParaCliente)
                    linhas.Add($"✔ {quem}: {Notas(grupo.Notas.Count)} enviada(s) por WhatsApp (nota {numeros}){zip}.");
                else
                    linhas.Add($"✔ {Notas(grupo.Notas.Count)} enviada(s) para {nomeFunc} por WhatsApp (nota {numeros}){zip}.");
            }
            else
                Falha(quem + ": o WhatsApp não aceitou o envio (nota " + numeros + "). Veja se o WhatsApp do BrinoNor está conectado.");
        }

        // Success needs no failure line at all and at least one note sent; a partial send reports
        // false along with the lines that went through.
        return (!falhou && enviadas > 0, string.Join("\n", linhas));
    }
}
