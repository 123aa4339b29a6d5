/*
 * Handles orders that arrive after the daily cutoff and the responsible person's text and audio
 * messages. Segurar parks a late order in Dia.ForaDoPrazo, asks the responsible person and tells
 * the client. ResponderForaDoPrazo reads the yes/no reply and removes the order before
 * ExecutarForaDoPrazo launches it. ProcessarComandosResponsavel collects new messages from
 * responsible chats, and TextoDoResponsavel sends each one through permission-gated handlers. The
 * static regex predicates decide which messages count as commands rather than order talk.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;
using Newtonsoft.Json.Linq;

namespace BrinoNor.WhatsApp;

internal sealed partial class RodadaGestor
{
    /// <summary>Pedido chegou depois do prazo: guarda, pergunta ao responsável e avisa o cliente.</summary>
    private void Segurar(PedidoForaDoPrazo p, List<string> itens, RodadaItem it, long ultimo)
    {
        // The id comes from a counter in Dia, so it keeps rising across calls and tags every later
        // message as #P<id>.
        p.Id = ++Dia.ProximoForaDoPrazo;
        p.PerguntouEm = Agora();
        Dia.ForaDoPrazo.Add(p);
        var entrega = DateTime.ParseExact(p.Entrega, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        // Only the first MaxLinhasNoTexto items are listed. With a cap of N and N+3 items, the
        // text ends with "… e mais 3".
        string lista = string.Join("\n", itens.Take(MaxLinhasNoTexto).Select(x => "• " + x))
                       + (itens.Count > MaxLinhasNoTexto ? $"\n… e mais {itens.Count - MaxLinhasNoTexto}" : "");
        AvisarResponsavel($"⏰ {p.Apelido} mandou {p.Origem} depois do prazo ({Config.LimiteHoje}) para {DiaLongo(entrega)}:\n{lista}\nPosso lançar? Responda SIM ou NÃO"
                          + (Dia.ForaDoPrazo.Count > 1 ? $" começando com #P{p.Id} (ex.: #P{p.Id} sim)" : "")
                          + $". (#P{p.Id})");
        EnviarPara(p.Chat, p.Apelido, "Recebi ✅ Como já passou do horário dos pedidos (" + Config.LimiteHoje + "), vou confirmar se ainda dá pra incluir e já te aviso 👍");
        Definir(it, "PEDIDO", ultimo, $"Mandou {p.Origem} depois do prazo — esperando o responsável (#P{p.Id})");
        Registrar($"{p.Apelido} mandou {p.Origem} depois do prazo ({Config.LimiteHoje}) para {entrega:dd/MM} → perguntei ao responsável (#P{p.Id}) e avisei o cliente.");
        // Saves at the end, so the pending order and the counter persist together.
        SalvarDia();
    }

    /// <summary>Resposta do responsável (SIM/NÃO, "#P3 sim", "sim todos") a pedidos fora do prazo.</summary>
    private async Task<bool> ResponderForaDoPrazo(string chatResp, string texto)
    {
        // With nothing pending, the message is left for the other handlers.
        if (Dia.ForaDoPrazo.Count == 0) { return false; }
        string c = InterpretadorPedido.Norm(texto).Trim();
        int? id = null;
        // After normalization, a reply like "#p3 sim" gives id 3 and leaves "sim" in c. The #,
        // spaces and separators are optional, so "p3: sim" works too.
        var mId = Regex.Match(c, @"^#?\s*p\s*(\d+)\b[\s:\-]*(.*)$");
        if (mId.Success)
        {
            id = int.Parse(mId.Groups[1].Value);
            c = mId.Groups[2].Value.Trim();
        }
        // More than eight words is treated as something other than a short approval.
        if (c.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length > 8) { return false; }
        // Without an explicit id, messages that look like AI commands, contain digits, or mention
        // offers or notes are not taken as answers.
        if (id is null && (EhComandoParaIA(texto) || Regex.IsMatch(c, @"\d") || Regex.IsMatch(c, @"\b(oferta\w*|recado\w*)\b"))) { return false; }
        bool sim = RxSimResp.IsMatch(c);
        // SIM wins when both patterns match, so sim and nao are never both true.
        bool nao = !sim && RxNaoResp.IsMatch(c);
        if (!sim && !nao) { return false; }
        if (id is null && Regex.IsMatch(c, @"\b(todos|todas|tudo)\b"))
        {
            // When PedirPin returns true, the message is consumed and nothing is launched yet.
            if (PedirPin(chatResp, texto, (nao ? "recusar" : "lançar") + $" todos os {Dia.ForaDoPrazo.Count} pedido(s) fora do prazo")) { return true; }
            // Iterates over a copy because each order is removed from Dia.ForaDoPrazo inside the
            // loop.
            var todos = Dia.ForaDoPrazo.ToList();
            foreach (var h in todos)
            {
                // Each order is removed before it is rejected or launched. ExecutarForaDoPrazo
                // catches its own errors, so one failure does not stop the rest.
                Dia.ForaDoPrazo.Remove(h);
                if (nao)
                {
                    var entrega = DateTime.ParseExact(h.Entrega, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    EnviarPara(h.Chat, h.Apelido, "Poxa, o pedido de " + DiaLongo(entrega) + " já fechou e não deu pra incluir 😕 Se precisar, fala com a gente.");
                    ItemDe(h.Cliente, true).UltimaAcao = "Mandou " + h.Origem + " depois do prazo — o responsável não autorizou";
                    Registrar($"Responsável não autorizou {h.Origem} de {h.Apelido} fora do prazo (#P{h.Id}) → avisei o cliente.");
                }
                else
                {
                    Registrar($"Responsável autorizou {h.Origem} de {h.Apelido} fora do prazo (#P{h.Id}) → lançando.");
                    await ExecutarForaDoPrazo(h);
                }
            }
            // Saves once after the batch.
            SalvarDia();
            string nomes = string.Join(", ", todos.Select(x => x.Apelido));
            EnviarPara(chatResp, "Responsável", nao
                ? $"✅ Certo, não lancei nenhum dos {todos.Count} pedido(s) fora do prazo ({nomes}) e avisei os clientes."
                : $"✅ Certo, lancei os {todos.Count} pedido(s) fora do prazo ({nomes}). (veja o registro da IA)");
            return true;
        }
        PedidoForaDoPrazo? p;
        if (id is not null)
        {
            p = Dia.ForaDoPrazo.FirstOrDefault(x => x.Id == id);
        }
        else if (Dia.ForaDoPrazo.Count == 1 && !Dia.Itens.Values.Any(i => i.AguardaResponsavel))
        {
            p = Dia.ForaDoPrazo[0];
        }
        else
        {
            // For an ambiguous reply, lists every pending order and returns true, so the message
            // is not passed on as a command.
            EnviarPara(chatResp, "Responsável", $"🤔 Tenho {Dia.ForaDoPrazo.Count} pedido(s) fora do prazo esperando:\n"
                + string.Join("\n", Dia.ForaDoPrazo.Select(x => $"• #P{x.Id} {x.Apelido} ({x.Origem})"))
                + $"\nResponda com o número, ex.: #P{Dia.ForaDoPrazo[0].Id} sim — ou \"sim todos\" / \"cancela todos\"");
            return true;
        }
        // An id with no matching pending order falls through to the other handlers.
        if (p is null) { return false; }
        // Removing and saving before the launch means a failed launch does not leave the order
        // pending again.
        Dia.ForaDoPrazo.Remove(p);
        SalvarDia();
        var dia = DateTime.ParseExact(p.Entrega, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        if (nao)
        {
            EnviarPara(p.Chat, p.Apelido, "Poxa, o pedido de " + DiaLongo(dia) + " já fechou e não deu pra incluir 😕 Se precisar, fala com a gente.");
            EnviarPara(chatResp, "Responsável", "✅ Certo, avisei " + p.Apelido + " que não deu pra incluir.");
            ItemDe(p.Cliente, true).UltimaAcao = "Mandou " + p.Origem + " depois do prazo — o responsável não autorizou";
            Registrar($"Responsável não autorizou {p.Origem} de {p.Apelido} fora do prazo (#P{p.Id}) → avisei o cliente.");
            SalvarDia();
            return true;
        }
        Registrar($"Responsável autorizou {p.Origem} de {p.Apelido} fora do prazo (#P{p.Id}) → lançando.");
        await ExecutarForaDoPrazo(p);
        EnviarPara(chatResp, "Responsável", $"✅ Certo, lancei {p.Origem} de {p.Apelido} e confirmei com ele. (veja o registro da IA)");
        return true;
    }

    /// <summary>Lança o pedido fora do prazo aprovado pelo responsável (registrado como do cliente).</summary>
    private async Task ExecutarForaDoPrazo(PedidoForaDoPrazo p)
    {
        // The flag is set only while the approved order is launched, so code that reads
        // aprovandoPrazo can tell. The finally block resets it and saves even when the launch
        // throws.
        aprovandoPrazo = true;
        try
        {
            // Media orders already carry parsed lines, so an Ordem is built directly and
            // attributed to the stored sender.
            if (p.Midia)
            {
                var remetente = Clientes.FirstOrDefault(x => x.Codigo == p.RemCodigo)
                                ?? new ClienteRodada(p.RemCodigo, p.RemApelido, "", p.Chave.Length > 0 ? new List<string> { p.Chave } : new List<string>(), "", 0, 0);
                var ordem = new Ordem(p.Apelido, p.Cliente, p.Apelido, DateTime.ParseExact(p.Entrega, "yyyy-MM-dd", CultureInfo.InvariantCulture),
                                      p.Linhas, p.Oc, "", null, false, false, null);
                await LancarEComunicar(new List<Ordem> { ordem }, remetente, ItemDe(remetente.Codigo, true), p.Chat, remetente.Apelido, p.Origem, Agora());
                return;
            }
            var cliente = Clientes.FirstOrDefault(x => x.Codigo == p.Cliente)
                          ?? new ClienteRodada(p.Cliente, p.Apelido, "", p.Chave.Length > 0 ? new List<string> { p.Chave } : new List<string>(), "", 0, 0);
            var conversa = ConversaDoChat(p.Chat);
            // The order has already left the pending list, so without its conversation the
            // responsible person is asked to launch it by hand.
            if (conversa is null)
            {
                AvisarResponsavel($"⚠\uFE0F Não achei mais a conversa de {p.Apelido} para lançar o pedido #P{p.Id}. Lance pela tela de pedidos.");
                return;
            }
            // Rebuilds the interpretation from stored fields. Only adjustments with exactly two
            // parts become Ajuste, and others are dropped.
            var entendimento = new Entendimento(p.Tipo, p.Ajustes.Where(a => a.Length == 2).Select(a => new Ajuste(a[0], a[1])).ToList(),
                                                "", false, "", p.Data, p.Pedidos, false, null, "", "", "", "", (List<JObject>?)null, null);
            await AgirFora(cliente, ItemDe(p.Cliente, true), entendimento, conversa, p.Apelido, Agora(), p.Texto);
        }
        catch (Exception ex)
        {
            Falha("lançar o pedido fora do prazo de " + p.Apelido, ex);
        }
        finally
        {
            aprovandoPrazo = false;
            SalvarDia();
        }
    }

    /// <summary>
    /// True when some line starts with a quantity, an optional "x" and a word of two or more
    /// letters. "2 cx tomate" matches, while "3 dias" or "10 reais" is excluded by the lookahead.
    /// </summary>
    private static bool TemListaDeProdutos(string t)
    {
        return Regex.IsMatch(t ?? "", @"(^|\n)\s*\d+(?:[.,]\d+)?\s*(?:x\s*)?(?!de\b|a\b|ao\b|ate\b|e\b|dias?\b|horas?\b|reais\b|as\b|os\b|um\b)[a-z]{2,}", RegexOptions.Multiline);
    }

    /// <summary>
    /// The checks run in order: mention of planilha, quantity plus product word, no purchase,
    /// invoice or price vocabulary, then a client reference or insertion verb. "coloca na planilha
    /// do cliente 5 cx tomate" passes.
    /// </summary>
    internal static bool PedidoNaPlanilhaDeCliente(string texto) // o responsável mandando lançar o pedido que o cliente escreveu na planilha
    {
        string t = InterpretadorPedido.Norm(texto ?? "");
        t = Regex.Replace(t, @"\bplanilhas?\s+(de|da|das|do)\s+(vendas?|pedidos?)\b", "planilha");
        if (!Regex.IsMatch(t, @"\bplanilha\b")) { return false; }
        if (!Regex.IsMatch(t, @"\d+(?:[.,]\d+)?\s*(?:x\s*)?(?:(?:cx|cxs|caixas?|kg|kilos?|quilos?|un|unid\w*|macos?|molhos?|amarrados?|duzias?|bandejas?|sacos?)\s+(?:de\s+)?)?[a-z]{3,}"))
        { return false; } // sem quantidade+produto com corpo de palavra (evita "x", "R$"…) → não é isso
        if (Regex.IsMatch(t, @"\b(fornecedor\w*|compras?|compra\w*|vend[ae]\w*|nota|notas|nf|nfe|danfe|boleto\w*|imprim\w*|relatorio\w*|pdf|foto|preco\w*|valor\w*|reais|gasto\w*|promoc\w*|tabela)\b|r\$")) { return false; }
        return Regex.IsMatch(t, @"\bclientes?\b|#\d{1,6}\b|\bloja\b|\b(coloc\w*|bot[ae]\w*|poe|ponha|lanc\w*|acrescent\w*|adicion\w*|inclu\w*|anot\w*|inser\w*|muda\w*|troca\w*|altera\w*)\b");
    }

    /// <summary>
    /// Strips a leading offer reference such as "#o2:" or "o 2", then accepts at most six words
    /// that start with a send or cancel verb.
    /// </summary>
    private static bool EhRespostaDeOferta(string texto)
    {
        string t = InterpretadorPedido.Norm(texto ?? "").Trim();
        t = Regex.Replace(t, @"^(?:#\s*[o0]?|[o0](?=\s*\d))\s*\d+\b[\s:\-]*", "");
        return t.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length <= 6
               && Regex.IsMatch(t, @"^(enviar|envia|envie|manda|mande|pode mandar|pode enviar|dispara|cancel\w*)\b");
    }

    /// <summary>
    /// Decides whether a message goes to the command flow. Explicit non-command texts are rejected
    /// before any other check.
    /// </summary>
    private bool EhParaComandos(string texto)
    {
        string t = InterpretadorPedido.Norm(texto ?? "").Trim();
        if (textosNaoComando.Contains(t)) { return false; }
        if (EhComandoParaIA(texto)) { return true; }
        if (Dia.Ofertas.Count > 0 && EhRespostaDeOferta(texto)) { return true; }
        if (TemPromoPendente && (RxGravarPromo.IsMatch(t) || RxDescartarPromo.IsMatch(t))) { return true; }
        // With tasks pending, "todas" or a bare number list such as "1, 3 e 5" selects tasks.
        if (TemTarefaPendente && (RxSimTarefa.IsMatch(t) || RxNaoTarefa.IsMatch(t) || Regex.IsMatch(t, @"^(todas|todos|tudo)$|^[\d\s,e;.+&]+$"))) { return true; }
        // A PIN may be typed with spaces, dots or dashes. "12.34-56" becomes "123456" and matches
        // 4–8 digits.
        return pinPendente.Count > 0 && Regex.IsMatch(Regex.Replace(texto ?? "", @"[\s.\-]", ""), @"^\d{4,8}$");
    }

    /// <summary>
    /// The order of checks matters: earlier rules decide before later ones are tried.
    /// </summary>
    internal static bool EhComandoParaIA(string texto)
    {
        string t = InterpretadorPedido.Norm(texto ?? "").Trim();
        if (t.Length == 0) { return false; }
        if (TipoDeEnvio(t) is not null || PedeListaDeNotas(t) is not null) { return true; }
        // Planilha do cliente do responsável (pedido de cliente ou Aliado) sempre tem prioridade sobre
        // "fornecedores"/"compras"/"notas do cliente": é o cliente do representante, não a compra dele.
        if (PedidoNaPlanilhaDeCliente(t)) { return false; }
        if (Regex.IsMatch(t, @"\bpromoc(ao|oes)\b") && !TemListaDeProdutos(t)) { return true; }
        if (Regex.IsMatch(t, @"\bpedido\b") && !Regex.IsMatch(t, @"\b(nota|notas|nf|nfe|danfe|boleto\w*|imprim\w*|relatorio|pdf|total|foto)\b")) { return false; } // fala sobre o pedido, não comando
        // "2 cx tomate" counts as order talk, but "2 cx atrasadas" skips this rule and can still
        // be a command.
        if (Regex.IsMatch(t, @"\b\d+(?:[.,]\d+)?\s*(?:cx|cxs|caixas?|kg|kilos?|quilos?|un|unid\w*|macos?|molhos?|duzias?|sacos?|bandejas?|pes|pencas?|amarrados?)\b(?!\s*(?:atrasad|travad|sumid|enviad|recebid|devolvid|fora))")) { return false; } // quantidade + unidade = pedido na fala do responsável, não comando
        // The final rule needs the command pattern, no product list, and a request verb or a
        // question mark.
        return RxComandoResp.IsMatch(t) && !TemListaDeProdutos(t)
            && Regex.IsMatch(t, @"\b(me )?(mand\w*|envi\w*|pass\w*|qual|quais|quanto|quero|preciso|ve|ver|consulta\w*|muda\w*|alter\w*|troc\w*|coloca\w*|bota\w*|adicion\w*|lanc\w*|apag\w*|exclu\w*|registr\w*|anot\w*|onde|cade|ger[ae]\w*|emit\w*|acert\w*|execut\w*|rod[ae]\w*|fa[cz]\w*|faca)\b|\?");
    }

    /// <summary>Responsável mandou um texto que parece comando (fora de "códigos" / aplicar tarefas) → IA assistida.</summary>
    private async Task ProcessarComandosResponsavel()
    {
        if (!Config.AtendeResponsaveis || !Config.IaTexto) { return; }
        // Only chats whose person has at least one of the four permissions are read. Item2 decides
        // whether the chat's own sent messages count.
        var chatsResp = ConversasDosResponsaveis(p => p.Consultas || p.Alterar || p.Ofertas || p.Responde);
        if (chatsResp.Count == 0) { return; }
        // Text messages are read from the last processed timestamp, or from baseVisto on the first
        // run.
        long desde = Dia.ComandosTs > 0 ? Dia.ComandosTs : baseVisto;
        var mensagens = chatsResp.SelectMany(x =>
                x.Item1.Mensagens.Where(m => m.Timestamp > desde && m.Mensagem.Trim().Length > 0 && !m.Id.StartsWith("local-")
                    && (m.Tipo == TipoMensagem.Texto || (m.Tipo == TipoMensagem.Imagem && PedeOferta(m.Mensagem)))
                    && (!m.Minha || x.Item2) && !Dia.RespostasDeLoja.Contains(m.Id) && !EhAvisoDoPrograma(m.Mensagem)).Select(m => (x.Item1, m, x.Item2))) // aviso do próprio programa nunca é comando
            .ToList();
        // áudio transcrito do responsável (últimos 30 min): mesma regra do texto, cada áudio visto uma vez só
        long agora = Agora();
        // Audio is limited to the last 1800 seconds. audiosResp.Add is the last condition, so an
        // audio is recorded as seen only after the other filters pass, and never again after that.
        mensagens.AddRange(chatsResp.SelectMany(x =>
            x.Item1.Mensagens.Where(m => (m.Tipo is TipoMensagem.Audio or TipoMensagem.Voz) && m.Transcrita && m.Mensagem.Trim().Length > 0
                && m.Timestamp > baseVisto && agora - m.Timestamp < 1800 && !m.Id.StartsWith("local-")
                && (!m.Minha || x.Item2) && !Dia.RespostasDeLoja.Contains(m.Id) && audiosResp.Add(m.Id)).Select(m => (x.Item1, m, x.Item2))));
        mensagens = mensagens.OrderBy(x => x.Item2.Timestamp).ToList();
        if (mensagens.Count == 0) { return; }
        foreach (var (conversa, msg, proprio) in mensagens)
        {
            bool audio = msg.Tipo is TipoMensagem.Audio or TipoMensagem.Voz;
            // Audio does not move the text watermark, because audio is tracked by id in audiosResp
            // instead.
            if (!audio) { Dia.ComandosTs = Math.Max(Dia.ComandosTs, msg.Timestamp); }
            bool tratou = false;
            try
            {
                string t = msg.Mensagem.Trim();
                var pessoa = PessoaDoChat(conversa.Id) ?? new PessoaResponsavel();
                // Messages from a blocked chat are marked handled without any action.
                if (ChatBloqueado(conversa.Id))
                {
                    tratou = true;
                }
                else
                {
                    var (respondeuPin, textoGuardado) = ResponderPin(conversa.Id, t);
                    if (respondeuPin)
                    {
                        tratou = true;
                        tsMsgResp = 0;
                        // A correct PIN replays the text stored when the PIN was requested, with
                        // guardado true.
                        if (textoGuardado is not null) { await TextoDoResponsavel(conversa, msg, proprio, pessoa, textoGuardado, true, true); }
                    }
                    else
                    {
                        tsMsgResp = msg.Timestamp;
                        // Images that passed through PedeOferta get podeComando false, so they
                        // reach only the offer handlers.
                        tratou = await TextoDoResponsavel(conversa, msg, proprio, pessoa, t, msg.Tipo == TipoMensagem.Texto || audio, false);
                    }
                }
                if (audio)
                {
                    Diagnostico("Responsável mandou um áudio (\"" + Resumo1(t) + "\") → " + (tratou ? "tratei como comando." : "não era comando."));
                }
            }
            catch (Exception ex)
            {
                Falha("tratar a mensagem do responsável", ex);
            }
            // Handled ids go to RespostasDeLoja, which the filters above use to skip them on later
            // runs.
            if (tratou) { Dia.RespostasDeLoja.Add(msg.Id); }
        }
        SalvarDia();
    }

    /// <summary>Texto do responsável: promoção, tarefas, gasto, oferta, pedido fora do prazo ou comando, conforme as permissões.</summary>
    private async Task<bool> TextoDoResponsavel(Conversas cv, Mensagens m, bool proprio, PessoaResponsavel pessoa, string t, bool podeComando, bool guardado)
    {
        // Without the offers permission, an offer request gets a lock notice and is consumed.
        if (!pessoa.Ofertas && PedeOferta(t))
        {
            EnviarPara(cv.Id, "Responsável", "🔒 Este número não está liberado para mandar ofertas e recados (Ajustes → Responsáveis e permissões).");
            return true;
        }
        if (pessoa.Alterar && ResponderPromoPendente(cv.Id, t)) { return true; }
        if (pessoa.Alterar && await ResponderTarefasPendente(cv.Id, t)) { return true; }
        if (pessoa.Alterar && ResponderGastoPendente(cv.Id, t)) { return true; }
        if (pessoa.Ofertas && ResponderOferta(cv.Id, t)) { return true; }
        // TratarOferta reads the message object, not t, so it is skipped for a replayed text.
        if (!guardado && pessoa.Ofertas && await TratarOferta(cv, m, proprio)) { return true; }
        if (!podeComando) { return false; }
        // Late-order answers need the Responde permission, and general commands need Consultas or
        // Alterar.
        if (pessoa.Responde && await ResponderForaDoPrazo(cv.Id, t)) { return true; }
        return (pessoa.Consultas || pessoa.Alterar) && await TratarComandoResponsavel(cv, t);
    }
}
