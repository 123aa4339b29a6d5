/*
 * Turns what a responsável sends over WhatsApp into pending sale orders and reports the outcome
 * back to them. Free text goes through LerTextoDoResponsavel, and PedidosEmVariosDias can copy the
 * result onto several days. For files, AplicarLegenda joins the captions stored in legendasResp,
 * reads them once with LerLegenda and fills only the gaps in what the file gave. PerguntarAbas
 * holds back spreadsheets with two or more sheets and queues a PerguntaAba in Dia;
 * ProcessarPerguntasAba later works through that queue, and Dia is persisted with SalvarDia.
 * PerguntaAoResponsavel and AcharPorResposta drive the question about which client an order
 * belongs to, and ResponderAoResponsavel sends the final summary and records recent failures.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using BrinoNor.FenbeRo;
using BrinoNor.WhatsApp;

namespace BrinoNor.WhatsApp;

/// <summary>
/// A rodada: o pedido que o responsável manda (texto, arquivo com legenda ou
/// planilha com várias abas) vira itens de venda pendentes.
///   A legenda do arquivo completa cliente e dia de entrega do que foi lido.
///   Não resolveu o cliente → o gestor pergunta ao responsável quem é a loja.
///   Planilha com várias abas → o gestor pergunta quais abas ler.
///   Lançado ou não, o responsável recebe o desfecho.
/// </summary>
internal sealed partial class RodadaGestor
{
    // o texto cita vários dias e cada cliente aparece uma vez só:
    // o mesmo pedido vale para cada um desses dias
    private List<PedidoLido> PedidosEmVariosDias(List<PedidoLido> pedidos, string texto)
    {
        // dias holds the delivery days the text names, read relative to today; with fewer than two
        // days, or no orders, the list comes back unchanged.
        var dias = LeitorMidia.DiasNoTexto(texto, DateTime.Today);
        if (dias.Count < 2 || pedidos.Count == 0)
            return pedidos;
        // Days are compared as yyyy-MM-dd strings, so an order dated 2024-11-08 matches only when
        // that day was named in the text; any other date blocks the expansion.
        var ditos = new HashSet<string>(dias.Select(d => d.ToString("yyyy-MM-dd")));
        var soOsDias = pedidos.All(p => p.Data.Trim().Length == 0 || ditos.Contains(p.Data.Trim()));
        // Clients are grouped by normalised, trimmed name; a client appearing twice means the
        // orders were already split per day, so nothing is copied.
        var umPorCliente = pedidos.GroupBy(p => InterpretadorPedido.Norm(p.Cliente).Trim())
            .All(g => g.Count() == 1);
        if (!soOsDias || !umPorCliente)
            return pedidos;
        Diagnostico($"Responsável: o pedido vale para {dias.Count} dias ({string.Join(", ", dias.Select(d => d.ToString("ddd dd/MM", new CultureInfo("pt-BR"))))}) → um pedido em cada planilha.");
        // Every order is copied once per named day and each copy takes that day's date. For
        // example, two clients and three days give six orders, and any date an order already had
        // is replaced.
        return pedidos.SelectMany(p => dias.Select(d => p with { Data = d.ToString("yyyy-MM-dd") })).ToList();
    }

    // o texto do responsável vai à IA e volta interpretado como pedido
    private async Task<MidiaLida> LerTextoDoResponsavel(string texto, string cadastro)
    {
        // The prompt spells out the JSON shape that LeitorMidia.Interpretar expects. It gives
        // today's date, weekday and calendar so relative days like "sexta" can be turned into
        // dates, and it appends the product catalogue only when cadastro is not empty.
        var prompt = "Você é o assistente do DONO de um atacado de hortifruti (verduras, legumes, frutas), em português do Brasil. " +
            "Ele escreve pelo WhatsApp repassando pedidos de clientes (lojas) para você lançar. " +
            "Leia a mensagem e responda SOMENTE com um objeto JSON:\n" +
            "{\"pedido\": true, \"descricao\": \"\", \"pedidos\": [{\"cliente\": \"nome da loja\", \"data\": \"\", \"oc\": \"\", \"itens\": [\"2 coentro\", \"3 caixas de tomate\"]}]}\n" +
            "pedido = true somente se a mensagem traz uma lista de produtos com quantidades para algum cliente; " +
            "conversa, pergunta, agradecimento ou qualquer outra coisa é pedido = false com \"pedidos\": [] e uma frase " +
            "curta em \"descricao\". Se ele está cancelando, desfazendo ou mandando esquecer/não lançar um pedido " +
            "(\"não precisa colocar o pedido\", \"deixa quieto\", \"cancela o do Rio\"), isso NÃO é pedido: pedido = false." +
            "\nA mensagem pode reunir várias mensagens seguidas dele, separadas por uma linha \"---\". Se uma delas é só um " +
            "nome curto, sem quantidade (por exemplo \"Primavera\"), esse é o CLIENTE a quem o pedido das mensagens anteriores " +
            "deve ser lançado, e vale mais do que o nome impresso no alto da lista encaminhada (que costuma ser quem emitiu o pedido).\n" +
            "Um item de \"pedidos\" por cliente/loja. \"cliente\" é o nome do cliente/loja que ele cita (\"Padaria Central 2 alface\", \"pedido " +
            "da Vila: ...\", \"para o Mercado do Zé\"), do jeito que escreveu; se não cita nenhum, deixe vazio. " +
            "\"itens\": uma entrada por produto, curta, no formato \"quantidade produto\" (ex.: \"2 coentro\", \"3 caixas de tomate\"), " +
            "usando os nomes do cadastro. " +
            $"Hoje é {DateTime.Today:dd/MM/yyyy} ({DateTime.Today.ToString("dddd", new CultureInfo("pt-BR"))}). " + LeitorMidia.Calendario(DateTime.Today) +
            " \"data\": o dia da entrega em AAAA-MM-DD, SOMENTE se ele disser (\"pra amanhã\", \"para sexta\", \"dia 20\", \"hoje\"); " +
            "se não disser, deixe vazio (não escreva a data de hoje). \"oc\": o número da ordem de compra, se citar.\n" +
            (cadastro.Length > 0 ? "Produtos do cadastro: " + cadastro : "");
        // The AI call is cancelled after 45 seconds. The token source stays alive until the method
        // returns, which covers the awaited call.
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(45));
        return LeitorMidia.Interpretar(await Transcricao.PerguntarTexto(prompt, "Mensagem:\n" + texto, cts.Token, true));
    }

    // Legenda do arquivo: {"cliente": "", "data": ""} pela IA.
    private async Task<(string cliente, string data)> LerLegenda(string legenda)
    {
        // a data sozinha já basta como dica de uma planilha do dono sem dia
        var data = DataNoTexto(legenda);
        // cliente comes only from the AI, so it stays empty if the call fails; data may already
        // hold a date read locally from the caption.
        var cliente = "";
        try
        {
            // The AI is told to leave the date empty when the caption names more than one day,
            // matching the local check done after the try.
            var prompt = "O dono de um atacado de hortifruti mandou um arquivo de pedido (PDF, foto, planilha ou áudio) " +
                "por WhatsApp com a legenda abaixo. Responda SOMENTE com um objeto JSON: " +
                "{\"cliente\": \"\", \"data\": \"\"}. \"cliente\" é o nome do cliente/loja de quem é o pedido, do jeito que " +
                "ele escreveu, se a legenda citar; senão vazio. " +
                $"\"data\" é o dia da entrega em AAAA-MM-DD somente se a legenda disser UM dia (\"amanhã\", \"sexta\", \"dia 20\", \"hoje\"); " +
                $"se citar mais de um dia (\"pedidos 07.11, 08.11 e 09.11\") ou nenhum, vazio. Hoje é {DateTime.Today:dd/MM/yyyy} " +
                $"({DateTime.Today.ToString("dddd", new CultureInfo("pt-BR"))}).";
            // Caption reading gets a shorter 30-second limit than the text reading.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            var resposta = await Transcricao.PerguntarTexto(prompt, "Legenda:\n" + legenda, cts.Token, true);
            // Only the span from the first '{' to the last '}' is parsed, so text the model puts
            // around the JSON is ignored; with no such span both fields keep their current values.
            var i = resposta.IndexOf('{'); var j = resposta.LastIndexOf('}');
            if (i >= 0 && j > i)
            {
                var j2 = JObject.Parse(resposta[i..(j + 1)]);
                cliente = ((string?)j2["cliente"] ?? "").Trim();
                // A date found locally in the caption wins over the AI's answer.
                if (data.Length == 0)
                    data = ((string?)j2["data"] ?? "").Trim();
            }
        }
        catch (Exception ex)
        {
            // Any failure, including a timeout or malformed JSON, is only logged. The method still
            // returns the locally found date and an empty client.
            Diagnostico($"Não consegui ler a legenda \"{Resumo1(legenda)}\" com o Google ({Simplificar(ex)}); sigo só com o arquivo.");
        }
        // A caption naming several days clears the date whatever its source. For example, "pedidos
        // 07.11, 08.11 e 09.11" yields an empty date even if one of those days was picked up.
        if (data.Length > 0 && LegendaComVariosDias(legenda))
            data = "";
        return (cliente, data);
    }

    // A legenda é lida UMA vez por rodada (acumulada) e só preenche o que ainda
    // falta nas linhas LIDAS, sem sobrescrever: um nome completa o cliente do
    // pedido; um nome com dia completa cliente + entrega.
    private async Task<List<PedidoLido>> AplicarLegenda(List<PedidoLido> pedidos, List<Mensagens> midias)
    {
        // The captions of every media item in the round are looked up by message id and joined
        // with spaces, with empty ones skipped, so a single AI call covers all of them.
        var legenda = string.Join(" ", midias.Select(m => legendasResp.GetValueOrDefault(m.Id, "")).Where(x => x.Length > 0));
        if (legenda.Length == 0)
            return pedidos;
        var (cliente, data) = await LerLegenda(legenda);
        Diagnostico($"Legenda \"{Resumo1(legenda)}\" → cliente: {(cliente.Length > 0 ? cliente : "não citou")}, entrega: {(data.Length > 0 ? data : "não citou")}.");
        // With neither a client nor a day from the caption, the same list instance is returned.
        if (cliente.Length == 0 && data.Length == 0)
            return pedidos;
        // mais de um dia no arquivo (ordens de 7/8/9/11): a entrega da legenda
        // vale para o DIA que o pedido já carrega, nunca apaga a data do arquivo
        var dataResolve = pedidos.Select(p => LeitorMidia.LerData(p.Data, DateTime.Today)?.Date).Where(d => d.HasValue).Distinct().Count() >= 2;
        if (dataResolve && data.Length > 0)
            Diagnostico($"Legenda diz entrega {data}, mas o arquivo tem ordens de dias diferentes: cada ordem ficou com a data dela.");
        // a legenda vale para o arquivo INTEIRO mesmo com várias ordens dentro (do
        // dono ou de cliente): completa o cliente de quem ficou sem e a entrega de
        // quem ficou sem dia — nunca mexe no que o arquivo já disse
        var comLegenda = new List<PedidoLido>();
        foreach (var p in pedidos)
        {
            // With a single order, the caption's client replaces whatever client the file gave;
            // with several orders, only those without a client get it. Filling the client also
            // clears Campo.
            var preencheCliente = cliente.Length > 0 && (pedidos.Count == 1 || p.Cliente.Trim().Length == 0);
            // When the orders do not span several days, the caption's date replaces every order's
            // date, even a non-empty one. Otherwise it fills only the orders with no date.
            var preencheData = data.Length > 0 && (!dataResolve || p.Data.Trim().Length == 0);
            comLegenda.Add(p with
            {
                Cliente = preencheCliente ? cliente : p.Cliente,
                Campo = preencheCliente ? "" : p.Campo,
                Data = preencheData ? data : p.Data,
            });
        }
        return comLegenda;
    }

    // “3 itens: alface, tomate, coentro” — no máximo max nomes
    private static string ResumoItens(List<string> linhas, int max = 4)
    {
        // For example, six lines with max 4 give "6 itens: a, b, c, d…". An empty list gives "0
        // itens: ".
        var lista = string.Join(", ", linhas.Take(max));
        if (linhas.Count > max)
            return $"{linhas.Count} itens: {lista}…";
        if (linhas.Count == 1)
            return "1 item: " + lista;
        return $"{linhas.Count} itens: {lista}";
    }

    // o desfecho da rodada para o responsável: o que entrou, o que já estava
    // lançado e o que não entrou (lembrado para a cobrança)
    private void ResponderAoResponsavel(List<Desfecho> r, string chat, long ultimo)
    {
        var linhas = new List<string>();
        var entraram = r.Where(x => x.Entrou).ToList();
        if (entraram.Count > 0)
        {
            // The header says "Venda gerada" only when every entered outcome has a sale code; one
            // without a code switches it to "Lancei".
            linhas.Add(entraram.All(x => x.CodVenda > 0) ? "✅ Venda gerada:" : "✅ Lancei:");
            foreach (var d in entraram)
            {
                var nome = d.O.Apelido.Length > 0 ? d.O.Apelido : d.O.Nome;
                var oc = d.O.Oc.Length > 0 ? " (OC " + d.O.Oc + ")" : "";
                // Acrescentar is checked before Substituir, so when both are set only "somado" is
                // shown.
                var modo = (d.O.Mod?.Acrescentar ?? false) ? " (somado ao que já tinha)"
                    : (d.O.Mod?.Substituir ?? false) ? " (troquei o pedido que ele tinha)" : "";
                if (d.CodVenda > 0)
                    linhas.Add($"• {nome}{oc} — venda nº {d.CodVenda} de {d.O.Entrega:dd/MM/yyyy}{modo}");
                else
                    linhas.Add($"• {nome}{oc} — entrega {DiaLongo(d.O.Entrega)}{modo}");
                // Each entered order is followed by its items, capped by ResumoItensLancados, and
                // then by the lines EcoDaPlanilha adds for it.
                linhas.Add("   " + ResumoItensLancados(d.Descricao));
                linhas.AddRange(EcoDaPlanilha(d));
            }
        }
        // The warning is added once when any entered item line ends with either marker.
        if (entraram.Any(x => x.Descricao.Any(l => l.EndsWith(MarcaAcima) || l.EndsWith(MarcaIncerta))))
            linhas.Add("⚠\uFE0F Os itens marcados estão com a quantidade para conferir (bem acima do que o cliente costuma pedir, ou em dúvida entre unidade e embalagem). Já estão lançados; confira se a quantidade é essa mesma.");
        foreach (var d in r.Where(x => x.Duplicado).ToList())
            linhas.Add("ℹ\uFE0F " + (d.O.Apelido.Length > 0 ? d.O.Apelido : d.O.Nome) + ": esse pedido já estava lançado, não mexi.");
        // Outcomes that entered, were duplicates, or are waiting on a sum decision (PedeSoma) are
        // not failures. Identical "name: reason" lines are merged.
        var falhas = r.Where(x => !x.Entrou && !x.Duplicado && !x.PedeSoma).ToList()
            .Select(d => "• " + d.O.Nome + ": " + d.Motivo).Distinct().ToList();
        // The last failures (at most 8) and their time are overwritten on every call, even when
        // the list is empty.
        ultimasFalhasResp = falhas.Take(8).ToList();
        ultimasFalhasRespEm = Agora();
        if (falhas.Count > 0)
        {
            linhas.Add("⚠\uFE0F Não lancei:");
            // At most 12 failures are listed. For example, 15 failures show 12 lines plus "… e
            // mais 3".
            linhas.AddRange(falhas.Take(12));
            if (falhas.Count > 12)
                linhas.Add($"… e mais {falhas.Count - 12}");
            linhas.Add("Lance na tela de pedidos.");
        }
        // Nothing is sent when there is nothing to report.
        if (linhas.Count > 0)
            EnviarPara(chat, "Responsável", string.Join("\n", linhas));
        // Sales whose Mod asks for Devolver get their note sent back after the summary message.
        foreach (var d in entraram.Where(x => x.CodVenda > 0 && x.O.Mod != null && x.O.Mod.Devolver))
            DevolverNotaDaVenda(d, chat);
    }

    /// <summary>
    /// Caps the item list at 8. For example, 10 items show 8 and then "… e mais 2".
    /// </summary>
    private static string ResumoItensLancados(List<string> d)
    {
        if (d.Count > 8)
            return string.Join(", ", d.Take(8)) + $" … e mais {d.Count - 8}";
        return string.Join(", ", d);
    }

    // a dúvida do cliente (ou da soma) posta ao responsável; denovo = não
    // entendeu a resposta, nenhum = respondeu que não é nenhuma das opções
    private string PerguntaAoResponsavel(DuvidaLoja d, bool denovo, bool nenhum)
    {
        // Entrega must be in yyyy-MM-dd form; any other text makes ParseExact throw.
        var entrega = DateTime.ParseExact(d.Entrega, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        var de = d.Nome.Length > 0 ? " de “" + d.Nome + "”" : "";
        var oc = d.Oc.Length > 0 ? ", OC " + d.Oc : "";
        var pedido = $"pedido{de} ({ResumoItens(d.Linhas)}{oc}; entrega {DiaLongo(entrega)})";
        // In the Soma case the client already has an order for that day, and the question is
        // whether to sum, replace or leave the items. The first option's Apelido names the client
        // when there is one.
        if (d.Soma)
        {
            var quem = d.Opcoes.Count > 0 ? d.Opcoes[0].Apelido : d.Nome;
            if (denovo)
                return $"Não entendi 😅 {quem} já tem pedido para {DiaLongo(entrega)}. Com estes itens ({ResumoItens(d.Linhas)}), responda só uma palavra: *somar*, *substituir* ou *deixar*.";
            return $"{quem} já tem pedido lançado para {DiaLongo(entrega)} 🤔 O que faço com estes itens ({ResumoItens(d.Linhas)}{oc})?\n" +
                "• *somar* — junto ao pedido dele\n• *substituir* — troco o pedido dele por este\n• *deixar* — é o mesmo pedido, deixo de lado";
        }
        // With no candidate clients, the checks run in order: repeat (denovo), "none of them"
        // (nenhum), then whether a name was given but not found in the catalogue.
        if (d.Opcoes.Count == 0)
        {
            if (denovo)
                return "Não entendi 😅 Me mande só o nome ou o código do cliente do " + pedido + ".";
            if (nenhum)
                return "Certo! De qual cliente é o " + pedido + "? Me mande o nome ou o código do cliente.";
            if (d.Nome.Length > 0)
                return $"Não achei o cliente “{d.Nome}” no cadastro 🤔 De qual cliente é o {pedido}? Me mande o nome ou o código do cliente.";
            return "Não sei de qual cliente é este " + pedido + ". Me mande o nome ou o código do cliente.";
        }
        // A single candidate becomes a yes/no question.
        if (d.Opcoes.Count == 1)
        {
            var apelido = d.Opcoes[0].Apelido;
            if (denovo)
                return $"Não entendi 😅 O {pedido} é do cliente {apelido}? Responda só sim ou não.";
            return $"Fiquei em dúvida 🤔 O {pedido} é do cliente {apelido}? Responda sim ou não.";
        }
        // Several candidates are numbered from 1, and the answer is expected to use those numbers.
        var opcoes = string.Join("\n", d.Opcoes.Select((o, i) => $"{i + 1} - {o.Apelido}"));
        if (denovo)
            return "Não entendi 😅 Responda só com o número do cliente do " + pedido + ":\n" + opcoes;
        return $"Fiquei em dúvida 🤔 De qual cliente é o {pedido}?\n{opcoes}\nResponda só com o número (ou escreva o nome certo).";
    }

    // a resposta do responsável: um código de cliente ou um nome;
    // certo = um cliente só, sem dúvida
    private List<OpcaoLoja> AcharPorResposta(string texto, string entrega, out bool certo)
    {
        // certo stays false except when exactly one client is matched without doubt.
        certo = false;
        var clientes = ListaClientes();
        // An answer that is only digits, optionally after a prefix such as "cod" or "cliente", is
        // taken as a client code of up to six digits. For example, "cod 123" gives 123.
        var numero = Regex.Match(ChaveNome(texto), @"^(?:cod |codigo |cliente |numero |n )?(\d{1,6})$");
        if (numero.Success)
        {
            var cod = int.Parse(numero.Groups[1].Value);
            var achado = clientes.FirstOrDefault(x => x.Item1 == cod);
            // FirstOrDefault returns a tuple whose code is 0 when nothing matches, so the cod > 0
            // check keeps code 0 from matching that default. An unknown code returns an empty
            // list.
            if (cod > 0 && achado.Item1 == cod)
            {
                certo = true;
                return new List<OpcaoLoja> { new OpcaoLoja { Codigo = achado.Item1, Apelido = achado.Item2 } };
            }
            return new List<OpcaoLoja>();
        }
        // An entrega that cannot be parsed becomes null and is passed on as no day.
        DateTime? ent = DateTime.TryParseExact(entrega, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dia)
            ? dia : null;
        // Name matching gets a predicate that tells whether a client already has a spreadsheet for
        // that day, found with LocalizarPlanilhaDoCliente.
        var resultado = NomeCliente.Achar(clientes, texto, null,
            codigo => PedidoServico.LocalizarPlanilhaDoCliente(codigo, ent).HasValue);
        if (resultado.Melhor != null)
        {
            certo = true;
            return new List<OpcaoLoja> { new OpcaoLoja { Codigo = resultado.Melhor.Codigo, Apelido = resultado.Melhor.Apelido } };
        }
        // An unsure name match returns its candidate options, or an empty list when there are
        // none.
        return OpcoesDoNome(resultado) ?? new List<OpcaoLoja>();
    }

    /// <summary>
    /// Only documents count, and the file name is preferred over the local path when deciding
    /// whether the file is a spreadsheet.
    /// </summary>
    private static bool EhPlanilhaDeAbas(Mensagens m)
    {
        if (m.Tipo != TipoMensagem.Documento)
            return false;
        return AbasDaPlanilha.EhPlanilha(m.NomeArquivo.Length > 0 ? m.NomeArquivo : m.CaminhoArquivo);
    }

    private static string NomeDoArquivo(Mensagens m) =>
        Path.GetFileName(m.NomeArquivo.Length > 0 ? m.NomeArquivo : m.CaminhoArquivo);

    // planilha com duas ou mais abas: pergunta quais ler antes de lançar;
    // devolve só as mídias que seguem a rodada agora
    private async Task<List<Mensagens>> PerguntarAbas(ClienteRodada remetente, RodadaItem itRem, string chat, string quem, List<Mensagens> midias, long ultimo)
    {
        // With the setting off, every media item goes ahead unchanged.
        if (!Config.PerguntarAbas)
            return midias;
        var seguir = new List<Mensagens>();
        foreach (var m in midias)
        {
            // Media that is not a spreadsheet, or whose sheets were already chosen in abasDaMidia,
            // goes ahead.
            if (!EhPlanilhaDeAbas(m) || abasDaMidia.ContainsKey(m.Id))
            {
                seguir.Add(m);
                continue;
            }
            // A spreadsheet that already has a pending question is held back, so the round neither
            // reads it nor asks again.
            if (Dia.PerguntasAba.Any(x => x.MsgId == m.Id))
                continue;
            List<AbaInfo> abas;
            try
            {
                // If the download fails or leaves no file, the spreadsheet goes ahead and is read
                // the usual way.
                if (!await host.BaixarMidiaRodada(m) || m.CaminhoArquivo.Length == 0 || !File.Exists(m.CaminhoArquivo))
                {
                    seguir.Add(m);
                    continue;
                }
                var arq = m.CaminhoArquivo;
                // Listing the sheets runs on the thread pool.
                abas = await Task.Run(() => AbasDaPlanilha.Listar(arq));
            }
            catch (Exception ex)
            {
                Diagnostico($"Não consegui ver as abas da planilha de {quem} ({Simplificar(ex)}); sigo do jeito de sempre.");
                seguir.Add(m);
                continue;
            }
            // A spreadsheet with one sheet, or none, needs no question.
            if (abas.Count < 2)
            {
                seguir.Add(m);
                continue;
            }
            // ViaResp means the question goes to the responsável's doubts chat instead of the
            // client. Only that case uses the current time for PerguntouEm; otherwise the message
            // timestamp is used when it is set.
            var viaResp = remetente.Codigo != 0 && ChatParaDuvidas() != null;
            var pergunta = new PerguntaAba
            {
                MsgId = m.Id,
                Chat = chat,
                Remetente = remetente.Codigo,
                Quem = quem,
                Arquivo = NomeDoArquivo(m),
                Abas = abas.Select(a => a.Nome).ToList(),
                Linhas = abas.Select(a => a.Linhas).ToList(),
                ViaResp = viaResp,
                PerguntouEm = viaResp ? Agora() : m.Timestamp > 0 ? m.Timestamp : Agora(),
            };
            // The media is marked as handled before sending, so it is not read again even if the
            // question cannot be sent.
            Dia.MidiasFeitas.Add(m.Id);
            if (pergunta.DoResponsavel)
                pergunta.Legenda = AcharNomeAntesDaPlanilha(chat, m);
            // A null result from EnviarPara means the question was not sent. It is then not
            // queued, and the item is flagged for manual checking if nothing was launched yet.
            if (EnviarPara(ChatPergunta(pergunta), pergunta.ViaResp ? "Responsável" : quem, TextoPerguntaAba(pergunta, false)) == null)
            {
                Registrar($"{quem} mandou a planilha \"{pergunta.Arquivo}\" com {abas.Count} abas e não consegui perguntar quais ler.");
                if (!pergunta.DoResponsavel)
                    AvisarResponsavel($"⚠\uFE0F {quem} mandou a planilha “{pergunta.Arquivo}” ({abas.Count} abas) e não consegui perguntar quais abas lançar. Confira no chat.");
                if (itRem.LancouEm == 0)
                    Definir(itRem, "PEDIDO", ultimo, $"Mandou planilha com {abas.Count} abas — não consegui perguntar quais ler, confira");
            }
            else
            {
                Dia.PerguntasAba.Add(pergunta);
                Registrar($"{quem} mandou a planilha \"{pergunta.Arquivo}\" com {abas.Count} abas → perguntei " +
                    (pergunta.ViaResp ? "ao responsável (teste: nada escrito ao cliente) " : "") +
                    "quais ler (" + string.Join(", ", pergunta.Abas) + ").");
                if (itRem.LancouEm == 0)
                    Definir(itRem, "PEDIDO", ultimo, $"Mandou planilha com {abas.Count} abas — perguntei quais ler");
                // RespostaTs moves up to ultimo and never goes back.
                itRem.RespostaTs = Math.Max(itRem.RespostaTs, ultimo);
            }
        }
        // The day state is saved once after the loop, even when nothing changed.
        SalvarDia();
        return seguir;
    }

    private static string TextoPerguntaAba(PerguntaAba p, bool denovo)
    {
        // Sheets are numbered from 1. The line count is shown only when Linhas has an entry at
        // that index.
        var lista = string.Join("\n", p.Abas.Select((a, i) =>
            $"{i + 1} - {a}" + (i < p.Linhas.Count ? $" ({p.Linhas[i]} linhas)" : "")));
        // A question going to the responsável offers sheet names and "todas"; a question to the
        // client asks only for numbers or "todas".
        if (p.PerguntaAoResp)
        {
            if (denovo)
                return "Não entendi 😅 Quais abas eu leio? Responda com o número (ex.: 1, ou 1 e 3), o nome da aba ou “todas”:\n" + lista;
            if (p.ViaResp)
                return $"🧪 Teste (não escrevi ao cliente): {p.Quem} mandou a planilha “{p.Arquivo}” com {p.Abas.Count} abas:\n{lista}\nQuais eu leio? Pode responder “aba 1”, “1 e 3”, o nome da aba ou “todas”.";
            return $"A planilha “{p.Arquivo}” tem {p.Abas.Count} abas:\n{lista}\nQuais eu leio? Pode responder “aba 1”, “1 e 3”, o nome da aba ou “todas”.";
        }
        if (denovo)
            return "Não consegui entender 😅 Responda só com o número das abas que eu devo lançar (ex.: 1, ou 1 e 3) ou “todas”:\n" + lista;
        return $"Recebi a sua planilha 😊 Ela tem {p.Abas.Count} abas:\n{lista}\nQuais eu devo lançar? Responda com o número (ex.: 1, ou 1 e 3) ou “todas”.";
    }

    // as perguntas de abas em aberto: cada uma tratada à parte; a que der erro
    // sai da fila e o responsável fica sabendo
    private async Task ProcessarPerguntasAba()
    {
        // Pending questions are handled only when responsáveis are served and AI reading of media
        // is on; otherwise they stay queued.
        if (Dia.PerguntasAba.Count == 0 || !Config.AtendeResponsaveis || !Config.IaMidia)
            return;
        // The loop walks a copy because the catch removes entries from Dia.PerguntasAba while
        // iterating.
        foreach (var p in Dia.PerguntasAba.ToList())
        {
            try
            {
                await AcompanharPerguntaAba(p);
            }
            catch (Exception ex)
            {
                Falha("tratar a pergunta das abas de " + p.Quem, ex);
                // Remove returns false when the entry is already gone, so the warning and the save
                // happen at most once per question.
                if (Dia.PerguntasAba.Remove(p))
                {
                    if (p.DoResponsavel)
                        EnviarPara(p.Chat, "Responsável", "⚠\uFE0F Deu erro ao ler a planilha “" + p.Arquivo + "”. Lance pela tela de pedidos.");
                    else
                        AvisarResponsavel($"⚠\uFE0F {p.Quem} mandou a planilha “{p.Arquivo}” e deu erro ao tratar a resposta das abas. Confira no chat.");
                    SalvarDia();
                }
            }
        }
    }

    // um nome solto que aponta um cliente só, com certeza
    private bool EhNomeDeCliente(string texto)
    {
        if (!EhNomeSolto(texto))
            return false;
        // The next day serves as the delivery date for spreadsheet-based matching. The text counts
        // as a client name only when exactly one client is found without doubt.
        return AcharPorResposta(texto, ProximoDia().ToString("yyyy-MM-dd"), out var certo).Count == 1 && certo;
    }
}
