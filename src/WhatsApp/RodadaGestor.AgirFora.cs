using System.Data;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp
{
    /// <summary>
    /// Rodada do gestor, feita por texto: trata as mensagens dos clientes sobre o
    /// pedido do dia (pedido novo, alteração, cancelamento, cumprimento, pergunta).
    /// </summary>
    internal sealed partial class RodadaGestor
    {
        /// <summary>
        /// Tratamento da resposta de um cliente FORA do ciclo de pedido.
        ///   - Lista não lida, nota, aumento de pedido já vendido e texto fora do prazo
        ///     têm rotas próprias, tratadas antes de tudo.
        ///   - Pergunta: vai para o tratamento de perguntas.
        ///   - Cumprimento: uma resposta curta, só se for recente e eu não tiver acabado
        ///     de falar com ele.
        ///   - Pedido / acréscimo: vira pedido novo ou alteração do pedido já lançado.
        ///   - Repetir, sem pedido e cancelar têm cada um a sua rotina.
        /// </summary>
        private async Task AgirFora(ClienteRodada c, RodadaItem it, Entendimento e, Conversas cv, string quem,
                                    long ultimo, string texto)
        {
            // Lista que ainda não foi lida é tratada antes de tudo.
            if (AvisarListaNaoLida(c, it, e, ultimo, texto))
            {
                // This is the only early exit that persists the day's state, because the
                // unread-list warning changes the item before returning.
                SalvarDia();
                return;
            }

            // Pedido de nota: tenta mandar a nota.
            if (e.Tipo == "OUTRO" && Config.AgenteAuto && TentarMandarNota(c, it, cv.Id, texto))
            {
                return;
            }

            // Aumento de pedido que já virou venda.
            if (AvisarAumentoComVenda(c, it, e, cv.Id, texto, ultimo))
            {
                return;
            }

            // Texto fora do prazo que parece pedido fica segurado.
            if (Config.AgenteAuto && SegurarTextoForaDoPrazo(c, it, e, cv.Id, texto, ultimo))
            {
                return;
            }

            switch (e.Tipo)
            {
                case "PERGUNTA":
                    TratarPergunta(c, it, e, cv.Id, texto);
                    break;
                case "SAUDACAO":
                {
                    // Só responde o cumprimento se eu não acabei de falar com ele e se o
                    // "oi" é recente; senão apenas registra o motivo.
                    long ultimaMinha = cv.Mensagens.Where(m => m.Minha).Select(m => m.Timestamp).DefaultIfEmpty(0).Max();
                    // Both limits are compared against differences of Agora() and message
                    // timestamps, so they share that unit; e.g. my last message 90 apart from now
                    // is under 120 and the "oi" goes unanswered.
                    const long SAUDACAO_RECENTE = 120; // 2 min — barra a cascata de "oi"
                    const long CONVERSA_RECENTE = 1800; // 30 min — um "oi" antigo não recebe
                    // resposta atrasada
                    if (Config.MsgSaudacao.Trim().Length == 0)
                        Diagnostico(quem + ": cumprimento sem resposta, porque o texto de saudação está vazio (Mensagens...).");
                    else if (Agora() - ultimaMinha < SAUDACAO_RECENTE)
                        Diagnostico(quem + ": acabei de falar com ele, não repeti a saudação.");
                    else if (Agora() - ultimo > CONVERSA_RECENTE)
                        Diagnostico(quem + ": cumprimentou com o programa fechado (faz mais de 30 min) → não respondi a saudação atrasada.");
                    else
                    {
                        var r = EnviarPara(cv.Id, c.Apelido, Montar(Config.MsgSaudacao, c.Apelido));
                        if (r != null) Registrar(c.Apelido + " cumprimentou → respondi a saudação.");
                    }
                    break;
                }
                case "PEDIDO":
                case "ACRESCENTAR":
                    // Multi-day messages must be split before ViraPedidoNovo, which looks at a
                    // single item and would otherwise mix days.
                    if (Multiplos(e))
                    {
                        // Uma mensagem com os pedidos de mais de um dia ("amanhã é isso e
                        // pra sexta mais X"): separa por data.
                        await EntrarPedidosDeTexto(c, it, e, cv.Id, texto, ultimo);
                        break;
                    }
                    if (ViraPedidoNovo(it, e, texto))
                    {
                        // Pedido novo.
                        await EntrarPedidoAuto(c, it, e, cv.Id, texto);
                    }
                    else
                    {
                        // Alteração do pedido já lançado.
                        await AplicarAlteracao(c, it, e, cv.Id, ultimo, texto);
                    }
                    break;
                case "REPETIR":
                    // "repete meu pedido anterior", "o de sempre"
                    await RepetirPedido(c, it, e, cv.Id, texto);
                    break;
                case "SEM":
                    await SemPedidoSolto(c, it, ultimo, texto);
                    break;
                case "CANCELAR":
                    // A cancellation with no listed items is treated as cancelling the whole
                    // order, even when CancelarTudo is false.
                    if (e.CancelarTudo || e.Ajustes.Count == 0)
                        await CancelarPedidoCompleto(c, it, e, cv.Id, ultimo, texto);
                    else if (it.LancouEm > 0 || it.Lancados.Count > 0 || e.Data.Length > 0)
                        // Cancelar só alguns itens é uma alteração do pedido.
                        await AplicarAlteracao(c, it, e, cv.Id, ultimo, texto);
                    else
                        Diagnostico($"{quem} quis cancelar, mas ainda não há pedido lançado hoje.");
                    break;
            }

            // Itens que ficaram em dúvida num pedido: pergunta uma vez, já com as opções.
            if (e.Duvidas != null && e.Duvidas.Count > 0 && (e.Tipo == "PEDIDO" || e.Tipo == "ACRESCENTAR"))
                PerguntarItensEmDuvida(cv.Id, c, e.Duvidas, "mensagem");

            // O recado é tratado também quando veio junto com pedido ou ajustes.
            TratarRecado(c, it, e.Recado, e.Ajustes.Count > 0 || (e.Pedidos != null && e.Pedidos.Count > 0));
        }

        /// <summary>
        /// Cliente pediu para alterar o pedido: interpreta os produtos e ajusta a planilha
        /// do dia certo. Se a planilha estiver aberta, a alteração vai para a fila de
        /// operações e é gravada quando ela for liberada. Quando não dá para fazer sozinho,
        /// avisa o responsável.
        /// </summary>
        private async Task AplicarAlteracao(ClienteRodada c, RodadaItem it, Entendimento e,
                                            string chat, long ultimo, string textoNovo)
        {
            // The item state is set before any exit, so even with automatic mode off or on failure
            // the item shows ACRESC or CANC. Both PEDIDO and ACRESCENTAR count as an increase;
            // everything else, such as a partial CANCELAR, counts as CANC.
            Definir(it, e.Tipo == "ACRESCENTAR" || e.Tipo == "PEDIDO" ? "ACRESC" : "CANC", ultimo, "");
            string motivo = "";

            // Com a IA automática desligada, alteração não é feita por conta própria: a
            // conferência fica para você.
            if (!Config.AgenteAuto)
            {
                it.Resposta = "AVISO";
                it.UltimaAcao = $"Pediu alteração (\"{Resumo1(textoNovo)}\") — IA automática desligada, faça você";
                Registrar($"{c.Apelido} pediu \"{Resumo1(textoNovo)}\" → IA automática desligada, não fiz nada.");
                return;
            }

            // O cliente pode estar mexendo no pedido de outro dia ("alterar o de amanhã" /
            // "tira 10kg do de segunda"): nesse caso procura a planilha do dia certo, não a
            // de hoje.
            DateTime diaAlvo = DiaDoItem(it);
            DateTime padraoDia = PedidoServico.DataDoPedido();
            string caminho = it.Caminho, aba = it.Aba;
            bool outroDia = false;
            (DateTime? dataCitada, string erroData) = DataDita(e.Data, textoNovo);
            motivo = erroData;
            if (motivo.Length == 0 && dataCitada.HasValue && dataCitada.Value.Date != diaAlvo.Date)
            {
                outroDia = true;
                diaAlvo = dataCitada.Value;
                // File lookups and spreadsheet work go through Task.Run to keep them off the
                // Windows Forms UI thread.
                var plano = await Task.Run(() => PedidoServico.LocalizarPlanilhaDoCliente(c.Codigo, diaAlvo));
                if (plano == null)
                    motivo = "não achei o cliente na planilha de " + PedidoServico.NomeDia(diaAlvo);
                else { caminho = plano.Value.Item1; aba = plano.Value.Item2; }
            }

            if (motivo.Length == 0 && e.Faltou.Length > 0) motivo = e.Faltou;
            // An empty list or more than 40 adjustments is treated as a misreading rather than
            // applied.
            if (motivo.Length == 0 && (e.Ajustes.Count == 0 || e.Ajustes.Count > 40))
                motivo = "não entendi quais produtos mudar";

            if (motivo.Length == 0)
            {
                // Para o dia do próprio item, o pedido precisa ter ido para a planilha.
                if (!outroDia)
                {
                    // For the item's own day the write target comes from the item, so it must have
                    // gone to a spreadsheet with both path and sheet known; an order that became a
                    // sale cannot be edited here.
                    if (it.Destino != "planilha" || it.Caminho.Length == 0 || it.Aba.Length == 0)
                        motivo = it.Destino == "venda"
                            ? $"o pedido já virou a venda nº {it.VendaCodigo}"
                            : "não sei onde o pedido foi lançado";
                    // Cliente cujo pedido vira venda no sistema
                    else if (!PedidoServico.ModoVenda && comVenda.Contains(c.Codigo) && !PerguntarComVenda)
                        motivo = "a planilha desse cliente já virou venda no sistema";
                }
                // Outro dia: só bloqueia se já virou venda no sistema.
                else if (!Config.ModoTeste && TemVendaNaData(c.Codigo, diaAlvo, padraoDia))
                    motivo = $"o pedido de {diaAlvo:dd/MM} já virou venda no sistema";
            }

            var ajustes = new List<(int codigo, string acao, double quantidade)>();
            var descricao = new List<string>();
            // Compared with the default order date, not the item's day, so the customer sees the
            // date whenever it differs from the normal order day.
            string quandoOutro = diaAlvo.Date != padraoDia.Date
                ? "\n📅 Pedido de " + DiaLongo(diaAlvo) : "";
            if (motivo.Length == 0)
            {
                try
                {
                    var resultado = await Task.Run(() => InterpretarAjustes(c.Codigo, e.Ajustes, diaAlvo));
                    var ajs = resultado.Ajustes;
                    descricao = resultado.Descricao;
                    if (resultado.Erro.Length > 0) motivo = resultado.Erro;
                    else
                    {
                        ajustes = ajs;
                        // Mensagens que repetem a mesma lista inteira — "o pedido de
                        // sempre", mandado mais de uma vez — fixam o resultado em vez de
                        // somar.
                        if (caminho.Length > 0 && aba.Length > 0 && !PlanilhaFila.TemPendente(caminho))
                        {
                            var att = await Task.Run(() => PedidoServico.Ler(caminho, aba, c.Codigo));
                            if (att.ClienteEncontrado)
                            {
                                var mescla = MesclarListaRepetida(att.Valores, ajustes, textoNovo);
                                if (mescla != null)
                                {
                                    var (fixados, novas, obs) = mescla.Value;
                                    Registrar($"{c.Apelido}: {obs}.");
                                    // Everything in the repeated list was already there: confirm
                                    // without writing and without the alert path.
                                    if (fixados.Count == 0)
                                    {
                                        EnviarPara(chat, c.Apelido, "Esse pedido já estava anotado ✅" + quandoOutro);
                                        it.UltimaAcao = "Mandou de novo a mesma lista: já estava tudo anotado";
                                        return;
                                    }
                                    ajustes = fixados; descricao = novas;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex) { motivo = ex.Message; }
            }

            if (motivo.Length == 0)
            {
                var validos = await Task.Run(() => new HashSet<int>(
                    PedidoServico.CarregarProdutosComSinonimos().Select(p => p.Codigo)));
                List<string> mudou = new();
                // A pending operation on this file is reported with the same text AjustarPlanilha
                // returns for an open file. That puts this change in the queue behind the earlier
                // one, keeping the order of writes. The comparison below depends on this exact
                // string.
                if (PlanilhaFila.TemPendente(caminho))
                    motivo = "O arquivo Excel está aberto. Feche-o antes de continuar."; // já há um ajuste na fila desta planilha — atrás dele, na ordem
                else
                    motivo = await Task.Run(() =>
                        PedidoServico.AjustarPlanilha(caminho, aba, c.Codigo, ajustes, validos, out mudou));
                // Both sources of the "file open" text land here: the change is queued and the
                // customer is still told it was noted.
                if (motivo == "O arquivo Excel está aberto. Feche-o antes de continuar.")
                {
                    var quemAbriu = PlanilhaFila.QuemTemAberto(caminho);
                    PlanilhaFila.Adicionar(new OpPlanilha { Tipo = "ajustar",
                        Caminho = caminho, Aba = aba, Cliente = c.Codigo,
                        Ajustes = ajustes.Select(a => new AjusteOp { Cod = a.codigo, Acao = a.acao, Qtd = a.quantidade }).ToList(),
                        Descricao = $"alteração de {c.Apelido} ({string.Join(", ", descricao)})" });
                    it.UltimaAcao = $"na fila, planilha aberta ({PlanilhaDe(caminho, diaAlvo)})" + (quemAbriu.Length > 0 ? $" por {quemAbriu}" : "") + ": " + string.Join(", ", descricao);
                    EnviarPara(chat, c.Apelido, "Anotado ✅ " + string.Join(", ", descricao) + quandoOutro);
                    Registrar($"{c.Apelido} pediu \"{Resumo1(textoNovo)}\" → planilha {PlanilhaDe(caminho, diaAlvo)} aberta{(quemAbriu.Length > 0 ? $" por {quemAbriu}" : "")}: guardei e gravo quando for liberada.");
                    return;
                }
                if (motivo.Length == 0)
                {
                    it.UltimaAcao = PlanilhaDe(caminho, diaAlvo) + ": " + string.Join("; ", mudou);
                    EnviarPara(chat, c.Apelido, "Anotado ✅ " + string.Join(", ", descricao) + quandoOutro);
                    Registrar($"{c.Apelido} pediu \"{Resumo1(textoNovo)}\" → planilha ajustada {PlanilhaDe(caminho, diaAlvo)}: {string.Join("; ", mudou)}");
                    return;
                }
            }

            // Reached whenever motivo is not empty: the customer gets a neutral acknowledgement
            // and the person in charge is asked to act.
            it.Resposta = "AVISO";
            it.UltimaAcao = "Pediu alteração — não fiz sozinho (" + motivo + ")";
            bool avisou = AvisarResponsavel($"⚠️ {c.Apelido} pediu: \"{Resumo1(textoNovo)}\"\n" +
                $"Não consegui ajustar sozinho: {motivo}.\nAjuste manualmente, por favor.");
            EnviarPara(chat, c.Apelido, "Recebi! Já vou ajustar o seu pedido 👍");
            Registrar($"{c.Apelido} pediu \"{Resumo1(textoNovo)}\" → NÃO fiz sozinho ({motivo})"
                + (avisou ? " — avisei o responsável." : " — sem número de responsável!"));
        }

        /// <summary>
        /// Cliente pediu para cancelar o pedido inteiro de um dia: limpa a linha dele na
        /// planilha daquele dia (ou põe a limpeza na fila, se a planilha estiver aberta).
        /// Quando não dá para fazer sozinho, avisa o responsável.
        /// </summary>
        private async Task CancelarPedidoCompleto(ClienteRodada c, RodadaItem it, Entendimento e,
                                                  string chat, long ultimo, string textoNovo)
        {
            (string, string)? localPlanilha = null;

            // Mesma trava das alterações: cancelar sem IA automática é tarefa sua.
            Definir(it, "CANC", ultimo, "");
            if (!Config.AgenteAuto)
            {
                it.Resposta = "AVISO";
                it.UltimaAcao = $"Pediu para cancelar o pedido (\"{Resumo1(textoNovo)}\") — IA automática desligada, faça você";
                Registrar($"{c.Apelido} pediu para cancelar o pedido → IA automática desligada, não fiz nada.");
                return;
            }

            // "Cancela o pedido de ontem" / "o de amanhã" mexe na planilha daquele dia, não
            // na de hoje.
            DateTime padrao = PedidoServico.DataDoPedido();
            (DateTime? dataCitada, string erroData) = DataDita(e.Data, textoNovo);
            string motivo = erroData;
            // Priority for the day: a date the customer named, then the day of the order already
            // placed, then the default order day.
            DateTime dia = dataCitada ?? (it.LancouEm > 0 ? DiaDoItem(it) : padrao);
            localPlanilha = null;
            // doItem means the cancellation targets the order this item placed on its spreadsheet,
            // so the stored path and sheet can be used without a lookup.
            bool doItem = it.LancouEm > 0 && it.Destino == "planilha"
                && it.Caminho.Length > 0 && it.Aba.Length > 0 && DiaDoItem(it).Date == dia.Date;
            if (motivo.Length == 0)
            {
                localPlanilha = doItem
                    ? (it.Caminho, it.Aba)
                    : await Task.Run(() => PedidoServico.LocalizarPlanilhaDoCliente(c.Codigo, dia));
                if (localPlanilha == null)
                    motivo = "não achei o cliente na planilha de " + PedidoServico.NomeDia(dia);
                else if (!Config.ModoTeste && ((it.Destino == "venda" && doItem) || TemVendaNaData(c.Codigo, dia, padrao)))
                    motivo = $"o pedido de {dia:dd/MM} já virou venda no sistema";
            }
            if (motivo.Length == 0)
            {
                try
                {
                    // When the item placed the order or operations are queued, an order is assumed
                    // to exist; the file is read only otherwise, because a queued write may not be
                    // in it yet.
                    bool tem = (doItem || PlanilhaFila.TemPendente(localPlanilha!.Value.Item1))
                        || (await Task.Run(() => PedidoServico.Ler(localPlanilha!.Value.Item1, localPlanilha!.Value.Item2, c.Codigo)))
                            .Valores.Count > 0;
                    if (!tem)
                    {
                        it.UltimaAcao = $"Pediu para cancelar, mas não há pedido para {dia:dd/MM}";
                        EnviarPara(chat, c.Apelido, "Não achei nenhum pedido seu para " + DiaLongo(dia) + " 🤔 Se for de outro dia, me diz qual.");
                        Registrar($"{c.Apelido} pediu para cancelar o pedido de {dia:dd/MM} → não havia pedido nessa planilha.");
                        return;
                    }
                }
                catch (Exception ex) { motivo = "não consegui ler a planilha: " + Simplificar(ex); }
            }
            bool aguardando = false;
            if (motivo.Length == 0)
            {
                string limpou;
                try
                {
                    // Same ordering rule as alterations: with operations pending, the clear goes
                    // into the queue instead of touching the file.
                    limpou = PlanilhaFila.TemPendente(localPlanilha!.Value.Item1)
                        ? "O arquivo Excel está aberto. Feche-o antes de continuar."
                        : await Task.Run(() => PedidoServico.LimparLinha(localPlanilha!.Value.Item1, localPlanilha!.Value.Item2, c.Codigo));
                }
                catch (Exception ex) { limpou = Simplificar(ex); }
                if (limpou == "O arquivo Excel está aberto. Feche-o antes de continuar.")
                {
                    PlanilhaFila.Adicionar(new OpPlanilha { Tipo = "limpar",
                        Caminho = localPlanilha!.Value.Item1, Aba = localPlanilha!.Value.Item2, Cliente = c.Codigo,
                        Descricao = $"cancelamento do pedido de {c.Apelido} ({dia:dd/MM})" });
                    aguardando = true;
                    // A queued clear counts as success; aguardando changes only the wording of the
                    // messages.
                    limpou = "";
                }
                motivo = limpou;
            }

            if (motivo.Length == 0)
            {
                // Cancela só o pedido daquele dia: a data sai da lista de lançados, e o
                // estado do item só é zerado quando o cancelamento é do próprio item.
                it.Lancados.Remove(dia.ToString("yyyy-MM-dd"));
                // The item's own fields are reset only when its own order was cancelled, or when
                // it had placed nothing; cancelling another day keeps today's order data.
                if (doItem || it.LancouEm == 0)
                {
                    it.LancouEm = 0;
                    it.Oc = it.Caminho = it.Aba = it.Entrega = it.Destino = "";
                    it.LimpouEm = Agora();
                }
                it.Resposta = "CANC"; // pedido foi cancelado
                string onde = PlanilhaDe(localPlanilha!.Value.Item1, dia);
                it.UltimaAcao = aguardando
                    ? $"Pedido de {dia:dd/MM} cancelado — a planilha {onde} está aberta, limpo quando for liberada"
                    : $"Pedido de {dia:dd/MM} cancelado pelo cliente — linha limpa e pintada de amarelo em {onde}";
                EnviarPara(chat, c.Apelido, "Pedido cancelado ✅" + (dia.Date != padrao.Date ? "\n📅 " + DiaLongo(dia) : ""));
                AvisarResponsavel($"ℹ️ {c.Apelido} cancelou o pedido de {DiaLongo(dia)}. "
                    + (aguardando ? "A planilha está aberta: limpo a linha dele quando for liberada."
                                  : "Apaguei a linha dele na planilha (tem cópia de segurança)."));
                Registrar($"{c.Apelido} pediu \"{Resumo1(textoNovo)}\" → pedido de {dia:dd/MM} cancelado: "
                    + (aguardando ? $"planilha {onde} aberta, limpo quando for liberada." : $"linha apagada na planilha {onde}."));
                return;
            }

            it.Resposta = "AVISO";
            it.UltimaAcao = "Pediu para cancelar o pedido — não fiz sozinho (" + motivo + ")";
            bool avisou = AvisarResponsavel($"⚠️ {c.Apelido} pediu: \"{Resumo1(textoNovo)}\"\n" +
                $"Não consegui cancelar o pedido sozinho: {motivo}.\nCancele manualmente, por favor.");
            EnviarPara(chat, c.Apelido, "Recebi! Já vou cuidar do seu pedido 👍");
            Registrar($"{c.Apelido} pediu para cancelar o pedido → NÃO fiz sozinho ({motivo})"
                + (avisou ? " — avisei o responsável." : " — sem número de responsável!"));
        }

        /// <summary>
        /// Converte os ajustes pedidos (adicionar, reduzir, remover ou definir) em
        /// operações por código de produto, com uma descrição curta de cada uma. Se algum
        /// ajuste não der para entender com certeza, nada é devolvido e vem o erro.
        /// </summary>
        private (List<(int codigo, string acao, double quantidade)> Ajustes,
                 List<string> Descricao, string Erro) InterpretarAjustes(int clienteId, List<Ajuste> pedidos, DateTime dia)
        {
            var ajustes = new List<(int codigo, string acao, double quantidade)>();
            var descricao = new List<string>();
            var catalogo = PedidoServico.CarregarProdutosComSinonimos();
            var info = PedidoServico.CarregarProdutosInfo();
            Client cliente = ClienteRepository.LoadCliente(clienteId);
            if (cliente.Id == 0) cliente = new Client { Id = clienteId, Nome = "", ConversionData = new() };
            var historico = PedidoServico.Historico(clienteId, dia);
            foreach (Ajuste pedido in pedidos)
            {
                // Only these four actions are accepted; any other value rejects the whole list.
                string acao = pedido.Acao is "add" or "reduzir" or "remover" or "definir" ? pedido.Acao : "";
                if (acao.Length == 0 || pedido.Texto.Length == 0)
                    return (new(), new(), "não entendi \"" + pedido.Texto + "\"");
                var linhas = PedidoServico.Interpretar(pedido.Texto, cliente, catalogo, info, historico);
                // Each adjustment must resolve to exactly one product line; zero or several make
                // the whole request fail, so nothing is applied partly.
                if (linhas.Count != 1)
                    return (new(), new(), "\"" + pedido.Texto + "\" não virou um produto só");
                var l = linhas[0];
                if (l.Codigo == null || l.NaoEncontrado || l.Ambiguo || l.SemColuna)
                    return (new(), new(), "não achei com certeza o produto de \"" + pedido.Texto + "\"");
                // Every action except remover needs a positive quantity.
                if (acao != "remover" && (!l.TemQuantidade || l.Final <= 0))
                    return (new(), new(), "faltou a quantidade em \"" + pedido.Texto + "\"");
                // Remover carries quantity 0; the code alone identifies what to take out.
                double qtd = acao == "remover" ? 0 : l.Final;
                ajustes.Add((l.Codigo.Value, acao, qtd));
                // The default arm covers "definir", the only action left after the check above.
                descricao.Add(acao switch
                {
                    "add" => $"+{l.Final:0.###} {l.Nome}",
                    "reduzir" => $"-{l.Final:0.###} {l.Nome}",
                    "remover" => $"{l.Nome} retirado",
                    _ => $"{l.Nome}: {l.Final:0.###}",
                });
            }
            return (ajustes, descricao, "");
        }


        /// <summary>
        /// Clientes que já receberam a pergunta do pedido e ainda não têm pedido lançado,
        /// limpo ou à espera do responsável, fora os do modo venda e os que já passaram
        /// pedido.
        /// </summary>
        public List<ClienteRodada> ParaLimpar()
        {
            return Clientes.Where(c =>
            {
                RodadaItem it = ItemDe(c.Codigo, false);
                // Only customers who were asked and have no placed, cleared or pending-responsible
                // order are considered.
                if (it.PediuEm == 0 || it.LancouEm > 0 || it.LimpouEm > 0 || it.AguardaResponsavel) return false;
                if (comVenda.Contains(c.Codigo)) return false; // cliente do modo venda: não lança aqui
                // Cliente que já passou pedido está fora.
                if (it.Resposta == "PEDIDO") return false;
                // Sem resposta registrada, entra só quem não respondeu.
                return it.Resposta != "" || !Respondeu(c);
            }).ToList();
        }

        /// <summary>
        /// O cliente ainda não passou nenhum pedido. Quem tem pedido lançado, cancelado,
        /// repetido, fora do prazo ou à espera de alteração não conta.
        /// </summary>
        private bool NaoPassouPedido(ClienteRodada c)
        {
            RodadaItem it = ItemDe(c.Codigo, false);
            if (it.LancouEm > 0 || it.LimpouEm > 0 || it.RepetiuEm > 0 || it.AguardaResponsavel) return false;
            if (comVenda.Contains(c.Codigo)) return false;
            // These answers mean the order is being handled in some way, so the customer does not
            // count as missing an order.
            if (it.Resposta is "PEDIDO" or "ENTROU" or "ACRESC" or "CANC" or "AVISO") return false;
            if (Dia.ForaDoPrazo.Any(p => p.Cliente == c.Codigo)) return false;
            // Quem respondeu algo ainda sem classificação também fica de fora.
            if (it.Resposta == "" && Respondeu(c)) return false;
            return true;
        }
    }
}
