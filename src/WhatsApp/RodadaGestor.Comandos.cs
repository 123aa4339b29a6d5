/*
 * Decides whether a message from a responsible person's chat is an office command and, if it is,
 * answers it. The text is first screened locally: replies that quote a client, orders meant for a
 * client's spreadsheet, and messages with neither a command phrase nor a follow-up shape are left
 * to the order path. Otherwise a language model, queried through Transcricao.PerguntarTexto with
 * the prompt from InstrucaoComando, returns JSON that LerComando turns into a ComandoResp. Local
 * rules then correct the type, check the number's permission and PIN, and dispatch to one handler
 * per type. Texts judged not to be commands are added to the shared textosNaoComando.
 */
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;
using Newtonsoft.Json.Linq;
namespace BrinoNor.WhatsApp;

/// <summary>
///  GESTOR — o celular do dono vira o painel de comando. Ele MANDA a mensagem
///  em linguagem natural, o Google classifica o pedido (preços, promoções,
///  notas, NF-e, boletos, relatórios, documentos, tabela de compras, caixas,
///  gastos, compra/venda, tarefas) e a rodada RESPONDE no chat.
/// </summary>
internal sealed partial class RodadaGestor
{
    /// <summary>
    /// Responde a mensagem de um RESPONSÁVEL quando ela é comando: com a frase
    /// de comando, ou seguindo a conversa recente com a IA. Confere a permissão
    /// do número (e o PIN para alterar). Devolve false se não for comando.
    /// </summary>
    async Task<bool> TratarComandoResponsavel(Conversas cv, string texto)
    {
        // Resposta AO CLIENTE (cita a mensagem dele) nunca é comando: segue pelo
        // caminho do pedido.
        var respostaCliente = RespostaAoCliente(texto);
        // A value in Item1 means the text quotes a client's message. Returning false here also
        // skips the model call, so such replies never cost a request.
        if (respostaCliente.Item1.HasValue) return false;
        // Pedido para a planilha de um CLIENTE é da ROTA, não comando do responsável.
        var tn = InterpretadorPedido.Norm(texto);
        // This runs before the model is asked, so an order for a client's spreadsheet is never
        // classified. Its normalized, trimmed text is recorded in textosNaoComando like every
        // other rejected non-command.
        if (PedidoNaPlanilhaDeCliente(tn))
        {
            textosNaoComando.Add(tn.Trim());
            Diagnostico($"Responsável escreveu \"{Resumo1(texto)}\" → é pedido para a planilha de um cliente (não é comando).");
            return false;
        }
        // The timestamp is read once into a local. When it is zero or less, no conversation is
        // assembled, falas stays empty and the prompt carries only the new message.
        var tsResp = tsMsgResp;
        // Conversa recente do responsável com a IA (de quando a mensagem dele
        // chegou até agora): o Google vê as duas falas, então completa o pedido.
        var falas = tsResp > 0 ? MontarFalas(cv.Mensagens, texto, tsResp, ConversaDoProprioNumero(cv)) : new List<FalaResp>();
        // Without a command phrase, the message goes on only if PareceSeguimento sees it as a
        // continuation of the recent exchange with the AI. Such a message is dropped again later
        // if the model calls it OUTRO.
        bool temComando = RxComandoResp.IsMatch(tn);
        var seguimento = false;   // segue a conversa com a IA (sem o nome dela)
        if (!temComando)
        {
            seguimento = PareceSeguimento(tn, falas, tsResp);
            if (!seguimento) return false;
        }
        // The same history string feeds both the prompt and the CompletaValida check below. It is
        // empty when there was no recent conversation.
        string historico = falas.Count > 0 ? TextoDasFalas(falas) : "";
        ComandoResp cmd;
        try
        {
            // The model call is given 45 seconds. A timeout, a failed request, or an exception
            // while parsing the reply all land in the catch, and the message is treated as not a
            // command.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(45));
            // Conversa recente (quando houver) ajuda a completar a mensagem nova:
            // "me manda também 21/10" logo depois de um pedido de nota de um
            // cliente com data, ou "caminhão ABC1234" depois da pergunta da
            // rodada.
            var pedido = historico.Length > 0
                ? $"Conversa recente (do mais antigo ao mais novo):\n{historico}\n\nMensagem nova do responsável:\n{texto}"
                : $"Mensagem:\n{texto}";
            // LerComando returns null when the reply contains no braces. The null is handled by
            // the checks that follow, not here.
            cmd = LerComando(await Transcricao.PerguntarTexto(InstrucaoComando(), pedido, cts.Token, true));
        }
        catch (Exception ex)
        {
            // The exception message is only written to the diagnostic log. Nothing is sent to the
            // chat, and the text is not added to textosNaoComando.
            Diagnostico($"Responsável escreveu \"{Resumo1(texto)}\" → não consegui ler o comando ({ex.Message}).");
            return false;
        }
        // The model's completed sentence is accepted only if it is non-empty, the type is not
        // OUTRO, and CompletaValida checks it against the history plus the new text. Replacing
        // texto and tn means every later regex check and handler works on the completed request.
        if (cmd is not null && cmd.Completa.Length > 0 && cmd.Tipo != "OUTRO"
            && CompletaValida(cmd.Completa, historico + "\n" + texto))
        {
            // Logs the original text and the completed sentence, which then replaces it. Example:
            // "me manda também 21/10" after a request for a client's note becomes a full sentence
            // naming that client.
            Diagnostico($"Responsável escreveu \"{Resumo1(texto)}\" → completei com a conversa: \"{Resumo1(cmd.Completa)}\".");
            texto = cmd.Completa;
            tn = InterpretadorPedido.Norm(texto);
        }
        // A follow-up with no command phrase is dropped when the model finds no command in it or
        // its reply could not be parsed.
        if (seguimento && (cmd is null || cmd.Tipo == "OUTRO")) return false;
        // pegadinha do Google: se a "tabela de compras" vier com "cliente(s)" +
        // número no texto e sem "fornecedor", é pedido de CLIENTE (planilha de
        // pedidos), não comando (o Google confunde "cliente" com "compra")
        if (cmd?.Tipo == "TABELA_COMPRAS" && Regex.IsMatch(tn, @"\bclientes?\b|#\d{1,6}\b")
            && !Regex.IsMatch(tn, @"\bfornecedor\w*|\bcompr\w*"))
        {
            // Example: "bota 20 alface na planilha do #273" matches "#273" and mentions neither a
            // supplier nor a purchase, so it stays an order. Any text containing "compras", such
            // as "tabela de compras", always matches the second pattern and keeps the
            // TABELA_COMPRAS type.
            Diagnostico($"Responsável escreveu \"{Resumo1(texto)}\" → o Google disse tabela de compras, mas fala de cliente: é pedido, não comando.");
            textosNaoComando.Add(tn.Trim());
            return false;
        }
        // The word promocao or promocoes in the normalized text overrides a price or OUTRO
        // classification, but only when no product list is present. This matches the prompt's rule
        // that talk of a promotion is never PRECO_ALTERAR.
        if (cmd?.Tipo is ("PRECO_ALTERAR" or "PRECO_CONSULTA" or "OUTRO") && Regex.IsMatch(tn, @"\bpromoc(ao|oes)\b") && !TemListaDeProdutos(tn))
            cmd = cmd with { Tipo = "PROMOCAO" };
        // gerar NF-e e/ou boleto de uma venda
        bool tnfe = false, tbol = false, tenv = false;
        // The out flags keep their false initial values unless PedeGerarDocumento actually runs,
        // because && short-circuits. When it does run, they choose the PIN label and the arguments
        // for GerarDocumentoResp. The model's consulta.acao, or an empty string, is passed so a
        // "gerar" or "nova" action can be recognized.
        if (cmd is not null && cmd.Tipo is "NFE" or "BOLETO" or "NOTA" or "DOCUMENTO" or "OUTRO" or "CONSULTA" && !TemListaDeProdutos(tn)
            && PedeGerarDocumento(texto, cmd.Consulta?["acao"]?.ToString() ?? "", out tnfe, out tbol, out tenv))
            cmd = cmd with { Tipo = "GERAR_DOC" };
        // lista de produtos: é pedido, não comando (VENDA só se vier em várias linhas)
        if (cmd is not null && cmd.Tipo is "VENDA" or "NOTA" or "NFE" or "DOCUMENTO" or "GERAR_DOC" or "BOLETO" or "PLANILHA" or "CONSULTA" && TemListaDeProdutos(tn)
            && (cmd.Tipo == "VENDA" ? tn.Contains('\n') : ((OpcoesDoTexto(tn) is { } opV) && (opV.Venda || opV.Devolver))))
        {
            // VENDA is demoted only when the product list spans several lines. The other document
            // types are demoted when OpcoesDoTexto finds a sale or return option. Setting OUTRO
            // makes the allowlist check below reject the message and record its text.
            Diagnostico($"Responsável escreveu \"{Resumo1(texto)}\" → tem lista de produtos: é pedido (com opções), não o comando {cmd.Tipo}.");
            cmd = cmd with { Tipo = "OUTRO" };
        }
        // This allowlist is the only way into the handlers. OUTRO, an unknown or empty type, and a
        // null cmd all return false here.
        if (cmd?.Tipo is not ("PRECO_CONSULTA" or "TABELA_COMPRAS" or "PRECO_ALTERAR" or "ACERTAR_ORDEM" or "NOTA" or "NFE" or "CONSULTA" or "PROMOCAO" or "PLANILHA" or "DOCUMENTO"
            or "GERAR_DOC" or "BOLETO" or "CAIXAS" or "COMPRA" or "GASTO" or "VENDA" or "TAREFAS"))
        {
            // A null cmd means the reply had no JSON object. Its text is not recorded, unlike a
            // message the model classified as something outside the list.
            if (cmd is not null) textosNaoComando.Add(tn.Trim());
            return false;
        }
        // The allowlist check above guarantees cmd is non-null from here on, which is what the
        // null-forgiving operator relies on.
        Diagnostico($"Responsável escreveu \"{Resumo1(texto)}\" → comando {cmd!.Tipo}{(cmd.Cliente.Length > 0 ? " (" + cmd.Cliente + ")" : "")}.");
        // With no person configured for this chat id, a default-constructed record is used, so its
        // default permission values decide what follows.
        var pessoa = PessoaDoChat(cv.Id) ?? new PessoaResponsavel();
        // The action comes from consulta.acao and is normalized like the text. It is empty when
        // the model left it out, so the StartsWith tests below are false.
        var acao = BrinoNor.FenbeRo.InterpretadorPedido.Norm(cmd.Consulta?["acao"]?.ToString() ?? "");
        // Chooses between the Alterar and Consultas permissions. Example: "quais tarefas tem?" has
        // no execution verb and matches "quais", so it counts as a consultation. "executa as
        // tarefas" counts as a change. "quais promoções o Bodegão tem?" is a consultation because
        // of "quais" and the "?". GASTO is a change only with a verb such as adiciona, lança or
        // apaga in the action or text.
        bool alterar = cmd.Tipo == "PRECO_ALTERAR"
            || cmd.Tipo == "TABELA_COMPRAS" && (acao.StartsWith("alter") || Regex.IsMatch(tn, @"\b(alter\w*|mud\w*|coloc\w*|bot\w*|troc\w*)\b"))
            || cmd.Tipo == "GASTO" && Regex.IsMatch(acao + " " + tn, @"\b(adic\w*|lanc\w*|inser\w*|coloc\w*|apag\w*|exclu\w*|remov\w*)")
            || (cmd.Tipo == "PROMOCAO" && !acao.StartsWith("ver") && !Regex.IsMatch(tn, @"\b(quais|qual|mostra\w*|lista\w*|consulta\w*|tem promoc\w*|que valem|valendo)\b|\?"))
            || cmd.Tipo == "ACERTAR_ORDEM" || cmd.Tipo == "COMPRA" || cmd.Tipo == "VENDA" || cmd.Tipo == "GERAR_DOC"
            || (cmd.Tipo == "TAREFAS" && !acao.StartsWith("ver") && !acao.StartsWith("list") && (!Regex.IsMatch(tn, @"\b(quais|qual|lista\w*|mostra\w*)\b") || Regex.IsMatch(tn, @"\b(exec\w*|rod[ae]\w*|fa[cz]\w*|faca)\b")));
        // The permission refusal is sent to the chat and the method returns true, so the message
        // counts as handled and does not fall through to the order path.
        if (alterar ? !pessoa.Alterar : !pessoa.Consultas)
        {
            EnviarPara(cv.Id, "Responsável", alterar
                ? "🔒 Este número não está liberado para alterar (preços, tabela de compras, gastos). Ajustes → Responsáveis e permissões."
                : "🔒 Este número não está liberado para consultas (notas, boletos, relatórios). Ajustes → Responsáveis e permissões.");
            return true;
        }
        // Promotions leave before the PIN step, so this method never asks a PIN for them.
        // PromocaoResp receives the whole conversation object.
        if (cmd.Tipo == "PROMOCAO") return PromocaoResp(cv, cmd, texto);
        // When PedirPin returns true the handler does not run and the message counts as handled.
        // For GERAR_DOC, both flags give "gerar NF-e e boleto", and neither flag still reads
        // "gerar NF-e". The default arm can only be reached by GASTO, the one change type without
        // its own arm.
        if (alterar && PedirPin(cv.Id, texto,
            cmd.Tipo switch {
                "PRECO_ALTERAR" => "mudar preço" + (cmd.Cliente.Length > 0 ? " de " + cmd.Cliente : ""),
                "TABELA_COMPRAS" => "alterar a tabela de compras",
                "COMPRA" => "anotar a compra" + (cmd.Cliente.Length > 0 ? " de " + cmd.Cliente : ""),
                "VENDA" => "lançar a venda" + (cmd.Cliente.Length > 0 ? " de " + cmd.Cliente : ""),
                "ACERTAR_ORDEM" => "acertar a ordem dos clientes no app",
                "TAREFAS" => "executar tarefas",
                "GERAR_DOC" => (tnfe ? tbol ? "gerar NF-e e boleto" : "gerar NF-e" : tbol ? "gerar boleto" : "gerar NF-e") + (cmd.Cliente.Length > 0 ? " de " + cmd.Cliente : ""),
                _ => Regex.IsMatch(acao + " " + tn, @"\b(apag\w*|exclu\w*|remov\w*)") ? "apagar gasto" : "lançar gasto"}))
            return true;
        // The handler's result becomes the method's result. The default arm is reached only by
        // NOTA, because every other allowlisted type has an arm and PROMOCAO has already returned.
        return cmd.Tipo switch
        {
            "PRECO_CONSULTA" => ConsultarPrecoResp(cv.Id, cmd, texto),
            "PRECO_ALTERAR" => AlterarPrecoResp(cv.Id, cmd, texto),
            "CONSULTA" => ConsultaResp(cv.Id, cmd, texto, cv),
            "DOCUMENTO" => await DocumentoResp(cv, cmd, texto),
            "BOLETO" => await BoletoResp(cv, cmd, texto, null),
            "PLANILHA" => PlanilhaResp(cv, cmd, texto),
            "TABELA_COMPRAS" => await TabelaComprasResp(cv, cmd, texto),
            "CAIXAS" => await CaixasResp(cv, cmd, texto),
            "GASTO" => await GastoResp(cv, cmd, texto),
            "NFE" => NfeResp(cv, cmd, texto, false),
            "ACERTAR_ORDEM" => AcertarOrdemResp(cv, cmd, texto),
            "COMPRA" => CompraVendaResp(cv, cmd, texto, compra: true),
            "VENDA" => CompraVendaResp(cv, cmd, texto, compra: false),
            "TAREFAS" => TarefasResp(cv, cmd, texto),
            "GERAR_DOC" => await GerarDocumentoResp(cv, cmd, texto, tnfe, tbol, tenv),
            _ => MandarNotaResp(cv, cmd, texto),
        };
    }

    // Roteiro do atendimento: o Google entende o texto livremente (cliente,
    // fornecedor, venda, gasto, caminhão, tarefa, PDF, imprime, alterar...).

    static string InstrucaoComando()
    {
        // The prompt is rebuilt on every call because it embeds today's date and the weekday in
        // pt-BR, which the model needs to work out "hoje", "ontem" or "semana" into dd/mm/aaaa.
        // The JSON template names exactly the top-level keys LerComando reads. Several rules given
        // to the model are also enforced locally above, such as a client's spreadsheet being OUTRO
        // and a promotion never being PRECO_ALTERAR.
        return
          "Você é o assistente do DONO de um atacado de hortifruti. Ele escreveu pelo WhatsApp. " +
          $"Hoje é {DateTime.Today:dd/MM/yyyy} ({DateTime.Today.ToString("dddd", new System.Globalization.CultureInfo("pt-BR"))}). Responda SOMENTE com um objeto JSON:\n" +
          "{\"tipo\": \"PRECO_CONSULTA|PRECO_ALTERAR|PROMOCAO|NOTA|NFE|CONSULTA|DOCUMENTO|BOLETO|TABELA_COMPRAS|CAIXAS|GASTO|PLANILHA|ACERTAR_ORDEM|COMPRA|VENDA|TAREFAS|OUTRO\", \"cliente\": \"\", \"produtos\": [{\"produto\": \"\", \"preco\": \"\"}], \"nota\": \"foto|pdf|fiscal\", \"pedido\": \"\", \"data\": \"\", \"consulta\": {\"compra\": false, \"de\": \"dd/mm/aaaa\", \"ate\": \"dd/mm/aaaa\", \"cliente\": \"\", \"produtos\": [], \"situacao\": \"todos|pago|pendente\", \"vencidas\": false, \"obs\": \"\", \"rota\": \"\", \"rede\": \"\", \"todos\": false, \"ver\": \"clientes|pedidos|produtos\", \"ultima\": false, \"numero\": \"\", \"acao\": \"ver|pdf|foto|imprimir|alterar|criar|tirar\", \"doc\": \"pedidos|somente_qnt|prod_detalhado|total_prod|total_clientes|nfe|boleto|tabela_compras\", \"papel\": \"termica|a4|a5\", \"por\": \"vencimento|emissao\", \"dias\": [], \"quantidade\": \"\", \"fornecedor\": \"\", \"atraso\": \"\", \"veiculo\": \"\", \"valor\": \"\", \"descricao\": \"\", \"categoria\": \"\", \"tipo\": \"\", \"local\": \"\", \"pago\": false, \"formato\": \"pdf|excel\", \"itens\": [{\"produto\": \"\", \"quantidade\": \"\", \"preco\": \"\"}], \"tarefas\": [], \"detalhado\": false, \"agrupar\": \"\"}, \"mensagem_completa\": \"\"}\n" +
          "CONVERSA: se vier \"Conversa recente\", ela só serve para COMPLETAR a mensagem nova (ex.: nova = \"me manda também 21/10\" logo depois de ele pedir a nota do cliente Carlos do dia 20/10; nova = \"caminhão ABC1234\" logo depois da pergunta \"De qual veículo?\"). Classifique SÓ a mensagem nova, como se ela tivesse o pedido inteiro. Em \"mensagem_completa\" escreva, em uma frase, o pedido completo e independente (\"me manda a nota do cliente carlos dia 21/10\"), usando só nomes, números e datas que estejam na conversa ou na mensagem nova. Se a mensagem nova já se entende sozinha, deixe \"mensagem_completa\" vazio. Nunca repita um comando antigo que a mensagem nova não pede.\n" +
          "PRECO_CONSULTA: ele quer saber o preço de produto(s) para um cliente (\"quanto tá o coentro do Bodegão?\", \"preços do Roberto\"); \"produtos\" vazio = todos os preços do cliente.\n" +
          "PRECO_ALTERAR: ele manda mudar o preço de um cliente (\"muda o coentro do Bodegão pra 2,50\", \"Bodegão: alface 30 e couve 2\"); em cada produto, \"preco\" é SÓ o número do valor novo como ele escreveu (\"40 reais a caixa\" → \"40\", \"2,50\" → \"2,50\").\n" +
          "PROMOCAO: criar, mudar, tirar/cancelar ou ver PROMOÇÃO (preço promocional por um período ou por dia da semana) de um cliente, de uma rede, de uma rota ou de todos (\"cria promoção pro Bodegão: crespa 25 e couve 1,80 de 24/10 a 31/10\", \"promoção toda sexta pro Weltero: coentro 1,50\", \"promoção de crespa a 25 essa semana pra rede NR\", \"muda a promoção do Bodegão: crespa pra 24\", \"tira a promoção da couve do Bodegão\", \"quais promoções o Bodegão tem?\"). Se ele fala em PROMOÇÃO é PROMOCAO, nunca PRECO_ALTERAR. Em \"produtos\" cada produto com o preço da promoção em \"preco\" (só o número, como ele escreveu); em \"consulta\": \"acao\" = criar, alterar, tirar ou ver; \"dias\" = os dias da semana (DOM, SEG, TER, QUA, QUI, SEX, SAB) SÓ se for toda semana; \"de\"/\"ate\" = o período em dd/mm/aaaa; \"rede\", \"rota\" e \"todos\": true se for para todos os clientes.\n" +
          "NOTA: ele quer a nota/pedido/nota fiscal/DANFE/XML de um cliente, ou as notas em aberto/pendentes/do mês/de um período (\"do 17/10 a 23/10\") de um cliente, o TOTAL que um cliente comprou num período, ou quanto um cliente deve; \"nota\" = \"fiscal\" se falar em nota fiscal, NF, NF-e, DANFE ou XML; \"pdf\" se pedir PDF; senão \"foto\". \"pedido\" = o número do pedido se ele citar; \"data\" = o dia (dd/mm) se citar.\n" +
          "NFE: ele quer NF-e/nota fiscal/DANFE/XML procurando por cliente, dia, observação ou número (\"nfe do Elvidor do dia 22/10\", \"última nfe\", \"nfe com obs condor\", \"nfe 1234\"). Preencha \"consulta\": \"de\"/\"ate\" = o dia ou período citado; \"obs\" = o texto da observação procurado; \"ultima\": true se pedir a última; \"numero\" = o número da NF-e se citar; \"cliente\" = o cliente.\n" +
          "CONSULTA: ele quer uma LISTA ou RELATÓRIO de vendas/compras com filtros, como na tela de acertos (\"lista de clientes que desceram hoje\", \"clientes com carga 23/10\", \"pedidos pendentes de outubro\", \"quanto saiu de coentro ontem\", \"produtos do Weltero da semana\", \"pedidos com obs condor\", \"compras do Ceasa da semana\"). Preencha \"consulta\": \"compra\": true só se for de COMPRAS/fornecedores; \"de\"/\"ate\" = o período em dd/mm/aaaa (hoje, ontem, semana, mês: calcule as datas; um dia só = de e ate iguais; sem data = hoje); \"cliente\" = cliente ou fornecedor citado; \"produtos\" = produtos citados; \"situacao\" = \"pendente\" (em aberto, não pago, deve) ou \"pago\" ou \"todos\"; \"vencidas\": true se pedir vencidos; \"obs\" = texto da observação procurado; \"rota\" = a rota citada; \"ver\" = \"clientes\" (quem desceu/teve carga), \"pedidos\" (lista de pedidos/notas) ou \"produtos\" (quantidades por produto).\n" +
          "DOCUMENTO: ele quer IMPRIMIR (na impressora do escritório) ou receber em PDF/foto os documentos da tela Imprimir (\"imprime os pedidos de amanhã\", \"imprime em A4 o pedido do Bodegão\", \"manda em pdf o total por produto de hoje\", \"imprime os pedidos sem preço da rota centro\", \"imprime a nfe do Elvidor de hoje\", \"imprime o boleto 1234\"). Em \"consulta\": \"acao\" = imprimir, pdf ou foto; \"doc\" = pedidos (nota com preço), somente_qnt (só quantidade/sem preço), prod_detalhado, total_prod (total/soma por produto), total_clientes (total por cliente), nfe, boleto ou tabela_compras; \"papel\" se ele disser; e os mesmos filtros da CONSULTA.\n" +
          "BOLETO: relatório de boletos ou o PDF do boleto (\"o último boleto do Fulano\" → \"ultima\": true; \"boletos vencidos\", \"boletos do Bodegão que vencem essa semana\", \"boletos pagos de outubro\", \"manda o boleto 1234\"). Em \"consulta\": \"situacao\" = vencido, a_vencer, pendente, pago, baixado, cancelado ou nao_registrado (\"pago\" SÓ se ele pedir os pagos; \"não pagos\" = pendente; sem dizer = vazio); \"por\" = vencimento se o período for de vencimento, senão emissao; \"numero\" = número do boleto ou da nota; \"acao\" = pdf se ele pedir o boleto (o arquivo), imprimir se pedir para imprimir, senão ver.\n" +
          "TABELA_COMPRAS: a tabela/planilha de compras (quanto comprar de cada FORNECEDOR em cada dia da semana; é sempre de fornecedor, nunca de cliente): \"manda a tabela de compras de sexta\", \"em pdf\", \"imprime a tabela de compras de amanhã\", \"muda a compra de coentro do Fulano na sexta pra 20\". Em \"consulta\": \"dias\" = os dias da semana (\"sexta\", \"amanhã\"); \"rota\"; \"acao\" = ver, pdf, foto, imprimir ou alterar; para alterar: \"produtos\", \"fornecedor\" e \"quantidade\" (só o número).\n" +
          "BOLETO também quando ele pede o RELATÓRIO de boletos (\"me manda o relatório de boletos pendentes do Fulano\"): \"acao\" = relatorio (e \"formato\" = excel se pedir planilha/excel).\n" +
          "CAIXAS: controle de caixas (caixas que estão com os clientes): \"caixas do Bodegão\", \"caixas atrasadas mais de 7 dias\", \"caixas travadas\", \"caixas sumidas\", \"caixas enviadas hoje\", \"caixas recebidas ontem\", \"onde está a caixa 1234\", \"perda de caixas\". Em \"consulta\": \"cliente\"; \"situacao\" = em_dia, travada, sumida, enviadas, recebidas ou perda; \"atraso\" = dias; \"numero\" = número da caixa; \"rota\"; \"de\"/\"ate\"; \"acao\" = relatorio se pedir PDF/relatório.\n" +
          "GASTO: gastos gerais (despesas) e gastos de veículos. Relatório: \"gastos do mês\", \"gastos de oficina de outubro\", \"gastos pendentes\", \"gastos do caminhão da semana\" (\"acao\" = ver, ou relatorio se pedir PDF/Excel). Lançar: \"adiciona 200 reais de gastos de oficina\", \"coloca 1500 reais oficina marquinho\", \"200 de diesel no caminhão ABC1234\" (\"acao\" = adicionar; \"valor\" = só o número; \"descricao\" = o gasto em poucas palavras, sem o valor e sem \"gasto de\" (ex.: \"OFICINA\", \"OFICINA MARQUINHO\"); \"veiculo\" = nome ou placa SÓ se ele citar um veículo; \"tipo\" e \"local\" do gasto do veículo se disser; \"pago\": true só se disser que já está pago; \"de\" = a data se disser). Apagar: \"apaga o gasto 123\" (\"acao\" = apagar, \"numero\"). Para relatório: \"categoria\" (oficina, diesel, pedágio...) ou \"descricao\" procurada; \"situacao\" = pago/pendente; \"de\"/\"ate\" (sem data = o mês atual).\n" +
          "Mudar a QUANTIDADE de um produto de um FORNECEDOR num dia (\"altera a crespa do Edinho pra 20 hoje\", \"coloca 20 de crespa na sexta pra todos os fornecedores\") é TABELA_COMPRAS com \"acao\" = alterar; mudar o PREÇO (reais, R$, valor) de um cliente é PRECO_ALTERAR. Colocar produto na planilha de PEDIDOS de um CLIENTE (\"coloca 100 couve na planilha de domingo a terça pro cliente Ana\", \"bota 20 alface na planilha do #273\") é OUTRO (é pedido do cliente), nunca TABELA_COMPRAS.\n" +
          "\"rede\" = o nome da rede de lojas quando ele fala \"da rede ...\" (nunca ponha a rede em \"cliente\"); \"todos\": true quando ele manda mudar a tabela de compras de todos os fornecedores.\n" +
          "Use NOTA (e não CONSULTA) quando ele pede as notas/o total de UM cliente para receber as notas; use CONSULTA para listas e relatórios.\n" +
          "\"detalhado\": true quando ele pede a lista DETALHADA (item por item, venda por venda) de um produto ou cliente (\"preciso da lista detalhada de produtos alface crespa que vendeu\") — é CONSULTA com \"ver\" = produtos e \"produtos\" = o(s) produto(s). TABELA_COMPRAS com \"agrupar\" = \"produto\" quando ele pede a tabela de compras ORGANIZADA/SOMADA POR PRODUTO (cada produto com os fornecedores e o total).\n" +
          "PLANILHA: ele quer VER o que está na planilha de pedidos (a planilha do dia da semana) de UM cliente (\"me passe o que está na planilha de domingo do cliente carlos\", \"o que o Bodegão tem na planilha de amanhã?\"). \"cliente\"; \"data\" = o dia (dd/mm) se citar; em \"consulta\": \"dias\" = o dia da semana citado (DOM, SEG, TER, QUA, QUI, SEX, SAB). Pedido já feito/nota é NOTA, não PLANILHA.\n" +
          "ACERTAR_ORDEM: ele manda acertar a ordem dos clientes no aplicativo (\"acerta a ordem dos clientes no app\", \"acertar ordem de amanhã\") com a ordem das vendas de um dia; \"data\" = o dia se citar.\n" +
          "COMPRA: ele manda ANOTAR/LANÇAR uma COMPRA de um fornecedor numa frase (\"anota 100 couve do fornecedor carlos a 0.5 centavos\", \"lança compra do Paulo: 50 alface a 1,20 e 30 coentro a 2\"). \"cliente\" = o fornecedor; \"data\" = o dia SÓ se ele citar; em \"consulta\": \"itens\" = [{\"produto\", \"quantidade\", \"preco\"}] com quantidade e preço como ele escreveu (\"preco\" vazio se não disse; \"0.5 centavos\" fica \"0.5 centavos\"). O fornecedor é quem VENDE para ele (compra), nunca cliente. Não é TABELA_COMPRAS (tabela semanal).\n" +
          "VENDA: ele manda ANOTAR/LANÇAR uma VENDA direto para um cliente numa frase (\"anota 10 alface pro cliente carlos a 30\", \"lança venda do Bodegão: 5 couve\"). Mesmos campos da COMPRA (\"cliente\" = o cliente). Se for uma LISTA de produtos em várias linhas (um pedido para planilha), é OUTRO, mesmo com \"gera a venda\".\n" +
          "TAREFAS: ele quer EXECUTAR as tarefas cadastradas (gerar NF-e, boleto, imprimir, enviar) ou ver quais existem (\"executa as tarefas\", \"roda a tarefa das notas\", \"faz todas as tarefas\", \"quais tarefas tem?\"). Em \"consulta\": \"acao\" = executar ou ver; \"tarefas\" = os nomes citados; \"todos\": true se pedir todas.\n" +
          "GERAR NF-e/BOLETO: se ele manda GERAR/emitir uma NF-e (NFE) ou um boleto (BOLETO) de uma venda (\"gere um nfe da venda de carlos dia 26\", \"gera o boleto da venda do Bodegão\", \"gerar nova nfe da venda do carlos\"), \"cliente\" e \"data\" = o dia da VENDA; \"pedido\" = o número se citar; em \"consulta\": \"acao\" = gerar, ou nova se pedir uma NOVA/outra.\n" +
          "OUTRO: qualquer outra coisa (lista de produtos para lançar, resposta a uma pergunta, conversa, SIM/NÃO, ENVIAR/CANCELAR).\n" +
          "\"cliente\": o nome do cliente/loja como ele escreveu, ou \"#123\" se ele deu o código. Não invente nomes nem preços.";
    }

    /// <summary>
    /// Returns null when the reply holds no object. Anything JsonDoGoogle.Ler throws, or a failed
    /// cast to JObject, propagates to the caller's catch.
    /// </summary>
    static ComandoResp LerComando(string r)
    {
        // Taking the first '{' and the last '}' drops any text the model writes around the object.
        // Example: a reply wrapped in a json code fence yields just the object between the fences.
        int i = r.IndexOf('{'), f = r.LastIndexOf('}');
        // f <= i also covers a reply whose only '}' comes before its first '{'.
        if (i < 0 || f <= i) return null;
        var j = (JObject)JsonDoGoogle.Ler(r[i..(f + 1)]);
        // Each entry keeps its product name and price as written, for example ("coentro", "2,50").
        var produtos = new List<(string, string)>();
        // A missing or non-array "produtos" leaves the list empty. Entries without a product name
        // are dropped, while an empty price is kept.
        if (j["produtos"] is JArray arr)
            foreach (var n in arr)
                if (n is JObject o && Txt(o["produto"]).Length > 0)
                    produtos.Add((Txt(o["produto"]), Txt(o["preco"])));
        // The type is upper-cased so a lower-case reply still matches the type strings the caller
        // compares, and nota is lower-cased. "consulta" becomes null when it is absent or not an
        // object, which is why callers read it with ?.
        return new ComandoResp(Txt(j["tipo"]).ToUpperInvariant(), Txt(j["cliente"]),
            produtos, Txt(j["nota"]).ToLowerInvariant(), Txt(j["pedido"]), Txt(j["data"]),
            j["consulta"] as JObject, Txt(j["mensagem_completa"]));
    }
}
