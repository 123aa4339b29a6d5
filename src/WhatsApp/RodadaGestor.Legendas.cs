using System.IO;
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;
using static BrinoNor.FenbeRo.PedidoServico;

namespace BrinoNor.WhatsApp;

/// <summary>
/// A rodada do auto-atendimento: agrupa as mensagens novas, lê as mídias e confere a loja de cada pedido.
/// </summary>
internal sealed partial class RodadaGestor
{
    /// <summary>
    /// Agrupa as mensagens novas em blocos contínuos, em ordem de horário. Uma mensagem minha entre
    /// elas fecha o bloco; a próxima mensagem nova abre outro. Acima de oito blocos, os mais antigos
    /// são juntados num só.
    /// </summary>
    internal static List<List<Mensagens>> Rajadas(IEnumerable<Mensagens> todas, IEnumerable<Mensagens> novas)
    {
        // Only ids listed in novas go into a block. Older messages from the customer are skipped,
        // and they never close a block.
        var ids = new HashSet<string>(from m in novas select m.Id);
        var blocos = new List<List<Mensagens>>();
        bool aberto = false;
        // Messages are walked in timestamp order, so each block keeps the order in which the
        // messages were sent.
        foreach (var m in todas.OrderBy(m => m.Timestamp))
        {
            if (ids.Contains(m.Id))
            {
                if (!aberto)
                {
                    // A new block opens only after one of my replies has closed the previous one.
                    // New messages with none of my replies between them stay in one block.
                    blocos.Add(new List<Mensagens>());
                    aberto = true;
                }
                blocos[^1].Add(m);
            }
            else if (m.Minha && blocos.Count > 0) aberto = false; // minha resposta encerra o bloco
        }
        // No máximo oito blocos: os mais antigos viram um só.
        if (blocos.Count > 8)
        {
            // Keeps the last seven blocks as they are and merges everything older into one, so the
            // result has eight. Example: 11 blocks gives so = 4, so blocks 0–3 become one and
            // blocks 4–10 follow it.
            int so = blocos.Count - 7;
            var mantidos = new List<List<Mensagens>> { blocos.Take(so).SelectMany(x => x).ToList() };
            mantidos.AddRange(blocos.Skip(so));
            blocos = mantidos;
        }
        return blocos;
    }

    /// <summary>Entre as mensagens novas há texto com algum número?</summary>
    private bool TextoDepoisDaMidia(IEnumerable<Mensagens> novas) => SoTexto(novas).Any(m =>
        m.Tipo == TipoMensagem.Texto && m.Mensagem.Any(char.IsDigit));

    /// <summary>A legenda que veio junto da foto ou do documento (até 300 caracteres).</summary>
    private static string LegendaDe(Mensagens m)
    {
        // Transcribed messages and anything that is not a photo or a document have no caption. An
        // empty result means there is no caption, so callers test for an empty string.
        if (m.Transcrita || m.Tipo is not (TipoMensagem.Imagem or TipoMensagem.Documento)) return "";
        var t = (m.Mensagem ?? "").Trim();
        // When the text only repeats the file name, it counts as no caption.
        if (t.Length == 0 || t.Equals(m.NomeArquivo, StringComparison.OrdinalIgnoreCase)) return "";
        return t.Length > 300 ? t[..300] : t;
    }

    /// <summary>
    /// O nome que a legenda traz: sem datas, sem sinais e sem as palavras soltas. Só vale se tiver
    /// letras, até 40 caracteres e até cinco palavras.
    /// </summary>
    internal static string NomeDaLegenda(string legenda)
    {
        string n = string.Join(" ", PalavrasDaLegenda(legenda));
        // The name needs a run of three letters, so a caption that is left with only digits or
        // short bits after cleaning gives no name.
        return Regex.IsMatch(n, "[a-z]{3}") && n.Length <= 40 && n.Split(' ').Length <= 5 ? n : "";
    }

    /// <summary>A legenda em <b>palavras normalizadas</b>.</summary>
    private static string[] PalavrasDaLegenda(string? texto)
    {
        string n = InterpretadorPedido.Norm(texto ?? "");
        // Removes dates such as 12/05, 3-4 or 12.05.2024 before the other characters are stripped.
        // Otherwise the digits would stay in the name as separate words.
        n = Regex.Replace(n, @"\d{1,2}[/\-.]\d{1,2}([/\-.]\d{2,4})?", " ");
        n = Regex.Replace(n, @"[^a-z0-9]+", " ");
        n = RxSoltasLegenda.Replace(n, " ");
        return n.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// A loja que a <b>legenda</b> diz: primeiro entre as lojas do mesmo número, depois no cadastro
    /// todo, com a rede do remetente à frente do nome quando houver.
    /// </summary>
    private (int Codigo, string Apelido)? LojaDaLegenda(string legenda, ClienteRodada remetente, string numero)
    {
        string nomeLegenda = NomeDaLegenda(legenda);
        if (nomeLegenda.Length == 0) return null;
        try
        {
            var todos = ListaClientes();
            if (numero.Length >= 8)
            {
                var doNumero = PedidoServico.ClientesDoNumero(todos, numero);
                // Only a number shared by two to six stores is treated as a chain to choose from.
                // A single store, or too many, goes on to the search of the whole register.
                if (doNumero.Count is >= 2 and <= 6 && PedidoServico.CasarLoja(nomeLegenda, doNumero) is int i)
                    return (doNumero[i].Codigo, doNumero[i].Apelido);
            }
            // The sender's chain words are only the words of four letters or more that also appear
            // in another client's name. Those words are put in front of the caption name for the
            // first search.
            var palavrasRemetente = ChaveNome(remetente.Apelido).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string redeDoRemetente = string.Join(" ", palavrasRemetente.Where(t => t.Length >= 4 && !PalavrasQueNaoSaoRede.Contains(t)
                && todos.Any(x => x.Codigo != remetente.Codigo
                    && ChaveNome(x.Apelido).Split(' ').Contains(t)))); // só palavra que outro cliente também tem no nome
            // The key with the chain in front is tried first, then the bare caption name. An empty
            // chain gives an empty key, which is skipped.
            foreach (string chave in new[] { redeDoRemetente.Length > 0 ? redeDoRemetente + " " + nomeLegenda : "", nomeLegenda })
            {
                if (chave.Length == 0) continue;
                var r = NomeCliente.Achar(todos, chave, numero, null);
                if (r.Melhor != null) return (r.Melhor.Codigo, r.Melhor.Apelido);
            }
        }
        catch { }
        return null;
    }

    /// <summary>
    /// Os pedidos cuja loja é a da legenda passam a ter a loja achada no cadastro.
    /// </summary>
    private MidiaLida ComLegenda(MidiaLida l, string legenda, ClienteRodada remetente, string numero)
    {
        if (legenda.Length == 0 || !l.EhPedido) return l;
        string nomeLegenda = NomeDaLegenda(legenda);
        if (nomeLegenda.Length == 0) return l;
        var daLegenda = nomeLegenda.Split(' ');
        // Only orders whose client matches the caption words are renamed. If none match, the
        // reading is returned unchanged and the register is never searched.
        if (!l.Pedidos.Any(p => LojaEhDaLegenda(p.Cliente, daLegenda))) return l;
        var loja = LojaDaLegenda(legenda, remetente, numero);
        if (loja == null) return l;
        Diagnostico($"{remetente.Apelido}: a legenda \"{Resumo1(legenda)}\" diz a loja → {loja.Value.Apelido}.");
        return l with { Pedidos = l.Pedidos.Select(p => LojaEhDaLegenda(p.Cliente, daLegenda)
            ? p with { Cliente = loja.Value.Apelido }
            : p).ToList() };
    }

    /// <summary>
    /// No áudio, a loja que o Google pôs no pedido só fica se a pessoa a falou; senão o nome é
    /// apagado e vale o telefone.
    /// </summary>
    private MidiaLida DescartarNomeNaoDito(MidiaLida l, Mensagens m, string quem)
    {
        if (m.Tipo is not (TipoMensagem.Audio or TipoMensagem.Voice) || !l.EhPedido
            || (l.Texto ?? "").Trim().Length == 0) return l;
        var fala = ChaveNome(l.Texto).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var pedidos = new List<PedidoLido>();
        bool mudou = false;
        foreach (var p in l.Pedidos)
        {
            string nome = p.Cliente.Trim();
            // Names starting with '#' and empty names are kept as they are. Only a named store
            // that is not in the transcribed speech gets erased.
            if (nome.Length == 0 || nome[0] == '#' || NomeFoiDito(nome, fala)) { pedidos.Add(p); continue; }
            Diagnostico($"{quem}: o Google pôs a loja \"{nome}\" no pedido, mas ela não aparece no que a pessoa falou no áudio → ignorei o nome (vale o telefone).");
            pedidos.Add(p with { Cliente = "" });
            mudou = true;
        }
        // The original object is returned when nothing changed, so callers can compare references.
        return mudou ? l with { Pedidos = pedidos } : l;
    }

    private static bool PoucasPalavras(string? t)
        => !(t ?? "").Any(char.IsDigit) && (t ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries).Length <= 6;

    /// <summary>
    /// Nome de loja dito <b>no áudio</b>: o nome solto, a loja de um pedido sem itens ou, entre as
    /// lojas do mesmo número, a que casa com a fala curta.
    /// </summary>
    private string CabecalhoDeLoja(MidiaLida l, Mensagens m, string numero)
    {
        if (m.Tipo is not (TipoMensagem.Audio or TipoMensagem.Voice)) return "";
        if (l.NomeSolto.Length > 0) return l.NomeSolto;
        // A single order with no items, a client name and short speech with no digits counts as
        // the customer just saying the store name.
        if (l.Pedidos.Count == 1 && l.Pedidos[0].Itens.Count == 0 && l.Pedidos[0].Cliente.Trim().Length > 0
            && PoucasPalavras(l.Texto)) return l.Pedidos[0].Cliente.Trim();
        string texto = (l.Texto ?? "").Trim();
        if (texto.Length > 0 && !l.Pedidos.Any(p => p.Itens.Count > 0) && PoucasPalavras(texto)
            && !PedeParaRepetir(texto) && numero.Length >= 8)
        {
            try
            {
                var doNumero = PedidoServico.ClientesDoNumero(ListaClientes(), numero);
                string chave = InterpretadorPedido.Norm(texto);
                // Drops filler words such as "sou" or "seria", so "aqui é a loja centro" matches
                // on the store words alone.
                chave = Regex.Replace(chave, @"\b(e|eh|ai|aqui|essa|esse|seria|vai|ser|sao|sou|somos)\b", " ").Trim();
                if (doNumero.Count is >= 2 and <= 6 && PedidoServico.CasarLoja(chave, doNumero) is int i)
                    return doNumero[i].Apelido;
            }
            catch { }
        }
        return "";
    }

    /// <summary>Texto curto, sem números, que pede para repetir.</summary>
    private static bool PedeParaRepetir(string? texto)
    {
        texto ??= "";
        // Text with digits or longer than 200 characters is never taken as a request to repeat.
        if (texto.Length == 0 || texto.Length > 200 || texto.Any(char.IsDigit)) return false;
        return RxRepetirAudio.IsMatch(SemAcento(texto));
    }

    /// <summary>Foto, áudio ou documento que dá para ler.</summary>
    private static bool EhMidiaDePedido(Mensagens m)
    {
        if (m.Tipo is TipoMensagem.Imagem or TipoMensagem.Audio or TipoMensagem.Voice) return true;
        if (m.Tipo == TipoMensagem.Documento)
            return Transcricao.EhDocumentoLegivel(m.NomeArquivo.Length > 0 ? m.NomeArquivo : m.CaminhoArquivo);
        return false;
    }

    /// <summary>
    /// Diz em português simples o que foi mandado: “um áudio”, “uma foto”, “um PDF”, “uma planilha”,
    /// “um arquivo” ou a quantidade de arquivos.
    /// </summary>
    private static string Descrever(List<Mensagens> ms)
    {
        // Expects at least one message, since an empty list would fail at ms[0].
        if (ms.Count > 1) return $"{ms.Count} arquivos";
        var m = ms[0];
        if (m.Tipo is TipoMensagem.Audio or TipoMensagem.Voice) return "um áudio";
        if (m.Tipo == TipoMensagem.Imagem) return "uma foto";
        string ext = Path.GetExtension(m.NomeArquivo.Length > 0 ? m.NomeArquivo : m.CaminhoArquivo).ToLowerInvariant();
        return ext == ".pdf" ? "um PDF" : ext is ".xlsx" or ".xlsm" or ".csv" ? "uma planilha" : "um arquivo";
    }

    /// <summary>Os dígitos do identificador do chat, antes do “@”.</summary>
    private static string DigitosDoChat(string chat) => SoDigitos(chat.Split('@')[0]);
    private static string DiaLongo(DateTime d) => d.ToString("dddd, dd/MM", new System.Globalization.CultureInfo("pt-BR"));

    private List<(int Codigo, string Apelido, string Telefone)> ListaClientes()
    {
        // The client list is cached for ten minutes, so new registrations show up on the next
        // reload.
        if (todosClientes == null || DateTime.Now - todosClientesEm > TimeSpan.FromMinutes(10))
        {
            todosClientes = PedidoServico.CarregarClientes();
            todosClientesEm = DateTime.Now;
        }
        return todosClientes;
    }

    /// <summary>A loja já tem venda lançada na data do pedido?</summary>
    private bool TemVendaNaData(int codigo, DateTime entrega, DateTime padrao)
    {
        // In sale mode this never reports an existing sale.
        if (ModoVenda) return false;
        try
        {
            // On the default date the preloaded set comVenda is used. Other dates query the sale
            // of that day. Errors count as no sale.
            return entrega.Date == padrao.Date ? comVenda.Contains(codigo) : PedidoServico.VendaDoDia(codigo, entrega).Length > 0;
        }
        catch { return false; }
    }

    private async Task<MidiaLida> LerUma(Mensagens m, string cadastro, DateTime hoje, bool doResponsavel = false, IReadOnlyList<string>? abas = null,
        string legenda = "", string historico = "", string recentes = "")
    {
        if (!await host.BaixarMidiaRodada(m) || m.CaminhoArquivo.Length == 0 || !File.Exists(m.CaminhoArquivo))
            throw new InvalidOperationException("não consegui baixar o arquivo do WhatsApp");
        if (Path.GetExtension(m.CaminhoArquivo).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
        {
            string arq = m.CaminhoArquivo;
            // PDFs are first tried as purchase orders on the local machine. Only when that returns
            // null does the file go to the Google reading below.
            var direto = await Task.Run(() => LeitorOrdemCompra.Ler(arq));
            if (direto != null)
            {
                Diagnostico($"PDF lido aqui no computador (ordem de compra): {direto.Pedidos.Count} pedido(s), sem usar o Google.");
                return LeitorOrdemCompra.AjustarNomes(direto, cadastro.Split("; ", StringSplitOptions.RemoveEmptyEntries));
            }
        }
        // The remote reading is cancelled after 150 seconds.
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(150));
        return LeitorMidia.Interpretar(await Transcricao.LerPedidosDeMidia(
            m.CaminhoArquivo, m.MimeType, cadastro, hoje, cts.Token, doResponsavel, abas, legenda,
            historico: historico, recentes: recentes));
    }
}
