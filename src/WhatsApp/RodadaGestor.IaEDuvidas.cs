
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;
using BrinoNor.PlanilhaOnline;

namespace BrinoNor.WhatsApp;

/// <summary>
/// Gestor da loja: lê o chat, entende o que o cliente quer, lança o pedido na planilha
/// e conversa com o cliente (e com o responsável quando precisa).
/// </summary>
internal sealed partial class RodadaGestor
{
    public async Task<string> TestarIa()
    {
        var sb = new StringBuilder();

        if (Config.IaTexto)
        {
            sb.AppendLine("✅ Usar o Google para ler as respostas: ligado");
        }
        else
        {
            sb.AppendLine("❌ Usar o Google para ler as respostas: DESLIGADO (ligue nos ajustes, em \"Inteligência artificial\")");
        }
        if (Config.SoResponsaveis)
        {
            sb.AppendLine("✅ Modo \"só responsáveis\": a IA não lê nem lança pedidos de clientes, mas atende os responsáveis (comandos, consultas, pedidos que eles mandam)");
        }
        else if (Config.AgenteAuto)
        {
            sb.AppendLine("✅ IA auto (responder, lançar e alterar pedido sozinha): ligada");
        }
        else
        {
            sb.AppendLine("ℹ️ IA auto está DESLIGADA: a IA só observa, não responde nem lança nada");
        }
        if (Config.IaMidia)
        {
            sb.AppendLine("✅ Ler fotos, PDFs, planilhas e áudios como pedido: ligado");
        }
        else
        {
            sb.AppendLine("ℹ️ Ler fotos, PDFs e áudios está DESLIGADO: esses pedidos ficam para você ler (botão Ler)");
        }
        if (Transcricao.TemChave)
        {
            sb.AppendLine("✅ Chave do Google encontrada");
        }
        else
        {
            sb.AppendLine("❌ Chave do Google NÃO encontrada em " + Transcricao.ArquivoChave);
        }
        if (host.MeuNumero.Length >= 8)
        {
            sb.AppendLine("✅ WhatsApp conectado (" + FinalDe(host.MeuNumero) + ")");
        }
        else
        {
            sb.AppendLine("ℹ️ Não sei o número do WhatsApp conectado (ainda conectando?)");
        }
        // dá para a IA responder? só se o chat do cliente bater com o celular no cadastro de clientes
        try
        {
            var conversas = host.Cache.Conversas.Values.Where(v => !v.EhGrupo).ToList();
            var deClientes = conversas.Count(v => AgendaContatos.Classificar(v.Numero).CodCliente.HasValue);
            if (!AgendaContatos.Carregada)
            {
                sb.AppendLine("❌ O cadastro de clientes ainda não foi lido (a IA só reconhece clientes depois disso)");
            }
            else if (deClientes == 0)
            {
                sb.AppendLine($"❌ Nenhuma das {conversas.Count} conversas é de um cliente cadastrado: a IA só responde a quem tem o celular no cadastro de clientes");
            }
            else
            {
                sb.AppendLine($"✅ {deClientes} das {conversas.Count} conversas são de clientes cadastrados");
            }
        }
        catch (Exception ex)
        {
            sb.AppendLine("ℹ️ Não consegui conferir as conversas: " + Simplificar(ex));
        }
        var responsavel = PedidoServico.SoDigitos(Config.NumeroResponsavel);
        if (responsavel.Length < 10)
        {
            sb.AppendLine("ℹ️ Responsável não cadastrado: perguntas que a IA não souber ficam sem resposta");
        }
        else
        {
            sb.AppendLine("✅ Responsável cadastrado (" + FinalDe(responsavel) + ")");
            if (AgendaContatos.Carregada && AgendaContatos.Classificar(responsavel).CodCliente.HasValue)
            {
                sb.AppendLine("ℹ️ O número do responsável também é de um cliente: só o que ele escrever FORA de uma pergunta pendente é tratado como cliente");
            }
        }
        try
        {
            var caminho = PedidoServico.CaminhoPlanilhaDoDia(PedidoServico.DataDoPedido());
            if (PedidoServico.PlanilhaExiste(caminho))
            {
                sb.AppendLine("✅ Planilha do pedido de hoje: " + PedidoServico.NomePlanilha(caminho));
            }
            else if (PlanilhaDoPrograma.EhCaminho(caminho))
            {
                sb.AppendLine("❌ Não tem planilha de " + PedidoServico.NomeDia(PedidoServico.DataDoPedido()) + " no menu Planilhas (o nome dela precisa ter o dia): sem ela o pedido não entra sozinho");
            }
            else
            {
                sb.AppendLine($"❌ A planilha do pedido de hoje ({Path.GetFileName(caminho)}) NÃO existe em {Path.GetDirectoryName(caminho)}: sem ela o pedido não entra sozinho");
            }
        }
        catch (Exception ex)
        {
            sb.AppendLine("ℹ️ Não consegui conferir a planilha: " + Simplificar(ex));
        }
        if (Config.ModoTeste)
        {
            sb.AppendLine("ℹ️ MODO TESTE ligado: ignora venda já existente, telefone repetido em mais de uma loja e data de entrega que já passou");
        }
        if (DateTime.Now < pausaIaAte)
        {
            sb.AppendLine($"❌ IA em pausa até {pausaIaAte:HH:mm}: {motivoPausa}");
        }
        if (Config.IaTexto && Transcricao.TemChave)
        {
            var sw = Stopwatch.StartNew();
            try
            {
                var e = await Entender(new ClienteRodada(0, "Teste", "", new List<string>(), "", 0, 0), new RodadaItem(), "CLIENTE: 2 coentro e 3 caixas de tomate", "", "");
                sw.Stop();
                var itensTeste = e.Ajustes.Count > 0 ? string.Join("; ", e.Ajustes.Select(a => a.Texto)) : "nenhum item";
                if (e.Tipo == "PEDIDO")
                {
                    sb.AppendLine($"✅ Google leu um pedido de teste em {sw.Elapsed.TotalSeconds:0.0} s: {e.Tipo} ({itensTeste}) [{Transcricao.UltimoModelo}]");
                }
                else
                {
                    sb.AppendLine($"ℹ️ Google respondeu em {sw.Elapsed.TotalSeconds:0.0} s, mas entendeu \"{e.Tipo}\" no pedido de teste (esperado PEDIDO) [{Transcricao.UltimoModelo}]");
                }
                pausaIaAte = DateTime.MinValue;
                if (!cicloComErro)
                {
                    Estado($"IA ligada · testada às {DateTime.Now:HH:mm:ss}",
                        Config.AgenteAuto ? Sucesso : Alerta);
                }
            }
            catch (Exception ex)
            {
                sb.AppendLine("❌ O Google NÃO respondeu ao teste: " + Simplificar(ex));
                Estado("IA com problema: " + Simplificar(ex), Erro);
            }
        }
        var s = sb.ToString().TrimEnd();
        Diagnostico("Teste da IA:" + Environment.NewLine + s.Replace(Environment.NewLine, Environment.NewLine + "          "));
        return s;
    }

    /// <summary>
    /// Levenshtein edit distance between a and b, keeping only two rows of length b.Length + 1 and
    /// swapping them after each row of a. Example: "coentro" against "coentru" gives 1. An empty a
    /// returns b.Length.
    /// </summary>
    static int Distancia(string a, string b)
    {
        var ant = new int[b.Length + 1];
        var atu = new int[b.Length + 1];
        for (int j = 0; j <= b.Length; j++)
        {
            ant[j] = j;
        }
        for (int i = 1; i <= a.Length; i++)
        {
            atu[0] = i;
            for (int j = 1; j <= b.Length; j++)
            {
                // The cell takes the smallest of an insertion, a deletion, or a substitution that
                // costs 0 when the characters match.
                atu[j] = Math.Min(Math.Min(atu[j - 1] + 1, ant[j] + 1), ant[j - 1] + (a[i - 1] == b[j - 1] ? 0 : 1));
            }
            (ant, atu) = (atu, ant);
        }
        // After the final swap, ant holds the last computed row, so its last cell is the distance.
        return ant[b.Length];
    }

    /// <summary>
    /// O texto que o cliente mandou diz OUTRO produto, mas o item do Google traz um nome que não está no texto →
    /// o Google provavelmente criou o pedido do nada. Ex.: o cliente mandou "300 uni de 9109"
    /// e o Google devolveu "300 uni Limão".
    /// </summary>
    /// <param name="estrito">
    /// Estrito: um número qualquer no texto (ou palavra de número) não basta para aceitar o item; ele precisa de
    /// uma palavra parecida ou do seu próprio número no texto, mesmo sem nome nenhum no item.
    /// </param>
    internal static bool AjusteSemSuporte(string ajuste, string textoCliente, bool estrito = false)
    {
        if (string.IsNullOrWhiteSpace(textoCliente) || string.IsNullOrWhiteSpace(ajuste))
        {
            return false;
        }
        var texto = InterpretadorPedido.Norm(textoCliente);
        var busca = InterpretadorPedido.Norm(ajuste);
        var palavrasTexto = Regex.Matches(texto, @"[a-z]+").Select(m => m.Value).ToList();
        var palavrasAjuste = Regex.Matches(busca, @"[a-z]+").Select(m => m.Value)
            .Where(w => w.Length >= 4 && !PalavrasDeUnidade.Contains(w)).ToList();
        // When the item has no word of 4 or more letters outside the unit words, only the number
        // test can judge it. Outside strict mode such an item is kept.
        if (palavrasAjuste.Count == 0 && !estrito)
        {
            return false;
        }
        // palavra do cliente próxima de uma do item = mesmo produto (distância 2 com 6+ letras: pega X/CH e H/CH,
        // que a distância 1 deixava passar; 5 letras fica em 1 para chuchu×chicória não bater) ou código igual
        foreach (var pi in palavrasAjuste)
        {
            foreach (var pt in palavrasTexto)
            {
                // Client words under 3 letters are skipped, because with a tolerance of 1 they
                // would match almost any short item word.
                if (pt.Length < 3)
                {
                    continue;
                }
                if (pt == pi)
                {
                    return false;
                }
                // Sharing the first 4 letters counts as the same product, which catches plurals
                // and truncated names such as "tomat" and "tomates".
                if (pt.Length >= 4 && pi.Length >= 4 && (pt.StartsWith(pi[..4]) || pi.StartsWith(pt[..4])))
                {
                    return false;
                }
                if (Distancia(pt, pi) <= (pi.Length >= 6 ? 2 : 1))
                {
                    return false;
                }
            }
        }
        var numsTexto = new HashSet<string>();
        foreach (var n in Regex.Matches(texto, @"\d+(?:[.,]\d+)?").Select(m => NumeroEnxuto(m.Value)))
        {
            numsTexto.Add(n);
        }
        // Only the first number in the item is checked. "2.5" also matches a plain "2" written by
        // the client, through the integer part.
        var m2 = Regex.Match(busca, @"\d+(?:[.,]\d+)?");
        if (m2.Success)
        {
            var semDecimais = Regex.Match(m2.Value, @"^\d+").Value;
            if (numsTexto.Contains(NumeroEnxuto(m2.Value)) || numsTexto.Contains(NumeroEnxuto(semDecimais)))
            {
                return false;
            }
        }
        // fora do modo estrito, qualquer número (ou palavra de número) no texto basta para aceitar o item
        if (!estrito && (numsTexto.Count > 0 || RxPalavraDeNumero.IsMatch(texto)))
        {
            return false;
        }
        // Reached only when no word matched, the item's own number is not in the text, and either
        // strict mode is on or the text holds no number at all.
        return true;
    }

    /// <summary>
    /// Tira do resultado do Google os itens de pedido que o cliente não escreveu de jeito nenhum.
    /// Protege contra pedido criado do nada: o Google tem poder demais sobre o pedido.
    /// </summary>
    RodadaGestor.Entendimento DescartarItensInventados(RodadaGestor.Entendimento e, string texto, string quem)
    {
        if (string.IsNullOrWhiteSpace(texto))
        {
            return e;
        }

        // pedido montado num texto sem número nem palavra de número: cada item precisa aparecer no que o cliente
        // escreveu (ou ter apoio no histórico de trocas), senão o Google o criou do nada
        if (e.Tipo == "PEDIDO" || e.Tipo == "ACRESCENTAR")
        {
            if (e.Pedidos is { Count: > 0 })
            {
                var sNorm = InterpretadorPedido.Norm(texto);
                // This filter runs only when the text has no digit and no number word. With a
                // number present, the built orders are kept as the Google returned them.
                if (!Regex.IsMatch(sNorm, @"\d") && !RxPalavraDeNumero.IsMatch(sNorm))
                {
                    var passam = new List<PedidoLido>();
                    var removidos = new List<string>();
                    foreach (var p in e.Pedidos)
                    {
                        var dentro = p.Itens.Where(x =>
                            !AjusteSemSuporte(x, texto) || TrocaPeloHistorico.Apoia(e.Preferidos, x, texto))
                            .ToList();
                        // Removal compares the item strings by value, so an item that appears
                        // twice in an order is either kept both times or dropped both times.
                        removidos.AddRange(p.Itens.Where(x => !dentro.Contains(x)));
                        if (dentro.Count > 0)
                        {
                            passam.Add(p with { Itens = dentro });
                        }
                    }
                    if (removidos.Count > 0)
                    {
                        // The whole reading turns into plain talk only when no order survived and
                        // there are no adjustments left to hold it up.
                        var tudo = passam.Count == 0 && e.Ajustes.Count == 0;
                        Diagnostico(quem + ": o Google pôs no pedido o que o cliente não escreveu ("
                                    + string.Join(", ", removidos) + ") → descartei" + (tudo
                                        ? "; era só conversa."
                                        : "."));
                        if (tudo)
                        {
                            // Pedidos is cleared here as well, so a message that was only talk
                            // launches nothing.
                            return e with { Tipo = "OUTRO", Ajustes = new(), Pedidos = null, Duvidas = null, CancelarTudo = false };
                        }
                        // Duvidas and Ajustes are left as they were; only the orders that lost
                        // every item are dropped.
                        e = e with { Pedidos = passam.Count > 0 ? passam : null };
                    }
                }
            }
        }
        // os ajustes passam pelo mesmo filtro só quando vieram sem nenhum pedido montado
        if ((e.Tipo != "PEDIDO" && e.Tipo != "ACRESCENTAR" && e.Tipo != "CANCELAR") || e.Ajustes.Count == 0
            || e.Pedidos is { Count: > 0 })
        {
            return e;
        }
        var lower = InterpretadorPedido.Norm(texto);
        // com número no texto, o teste é estrito: o número sozinho não sustenta um item de outro nome
        var estrito = Regex.IsMatch(lower, @"\d") || RxPalavraDeNumero.IsMatch(lower);
        var ficam = e.Ajustes.Where(x =>
            !AjusteSemSuporte(x.Texto, texto, estrito) || TrocaPeloHistorico.Apoia(e.Preferidos, x.Texto, texto))
            .ToList();
        if (ficam.Count == e.Ajustes.Count)
        {
            return e;
        }
        // Except works on the adjustment objects themselves, so this lists exactly the ones the
        // filter dropped.
        var fora = string.Join(", ", e.Ajustes.Except(ficam).Select(x => x.Texto));
        Diagnostico(quem + ": o Google pôs no pedido o que o cliente não escreveu (" + fora + ") → descartei"
                    + (ficam.Count == 0 ? "; era só conversa." : "."));
        if (ficam.Count > 0)
        {
            return e with { Ajustes = ficam };
        }
        // Every adjustment was invented, so the message is treated as conversation and nothing
        // will be launched or cancelled.
        return e with { Tipo = "OUTRO", Ajustes = new(), Duvidas = null, CancelarTudo = false };
    }

    /// <summary>Pergunta ao cliente sobre itens que ficaram em dúvida (só no agente auto; cada dúvida uma vez por chat).</summary>
    void PerguntarItensEmDuvida(string chat, ClienteRodada c, IEnumerable<string> perguntas, string origem)
    {
        if (!Config.AgenteAuto || chat.Length == 0)
        {
            return;
        }
        var frases = new List<string>();
        // Questions that mention a price or a promotion are never sent to the client.
        foreach (var x in perguntas.Select(x => x.Trim()).Where(x => x.Length > 0 && !PrivacidadeCliente.TemValorOuPromocao(x)))
        {
            // The key is chat plus the normalized question. Add returns false on a repeat, so the
            // same doubt is asked only once per chat while duvidasItemFeitas holds it.
            if (duvidasItemFeitas.Add(chat + "|" + InterpretadorPedido.Norm(x)))
            {
                frases.Add(x);
            }
        }
        if (frases.Count == 0)
        {
            return;
        }
        var mensagem = frases.Count == 1
            ? "Só pra confirmar 😊 " + frases[0]
            : "Só pra confirmar 😊\n" + string.Join("\n", frases.Select(x => "• " + x));
        EnviarPara(chat, c.Apelido, mensagem);
        Registrar(c.Apelido + " mandou " + origem + ": fiquei em dúvida e " + (Config.SoObservar ? "perguntaria ao cliente (teste, não enviei): " : "perguntei ao cliente: ") + string.Join(" / ", frases.Select(Resumo1)));
        // In observe mode the text is still passed to EnviarPara. The responsible person gets a
        // copy so the doubt is not lost.
        if (Config.SoObservar)
        {
            AvisarResponsavel($"❓ {c.Apelido}: fiquei em dúvida no {origem}:\n"
                              + string.Join("\n", frases.Select(x => "• " + x))
                              + "\n🧪 Modo teste: não perguntei ao cliente. (#" + c.Codigo + ")");
        }
    }

    /// <summary>
    /// Dá para perguntar ao cliente deste chat de qual loja é o pedido? No modo teste, só se houver um chat do
    /// responsável para receber a pergunta.
    /// </summary>
    bool PodePerguntarLoja(string chat)
        => chat.Length > 0 && Config.AgenteAuto && (Config.SoObservar ? ChatParaDuvidas() != null : Config.PerguntarLoja);

    /// <summary>
    /// Chat em que vai a pergunta: o do responsável quando ela foi feita a ele (ViaResp), senão o próprio chat.
    /// </summary>
    string ChatPergunta(bool viaResp, string chat) => viaResp ? ChatDoResponsavel()?.Item1 ?? chat : chat;

    string ChatPergunta(DuvidaLoja d) => ChatPergunta(d.ViaResp, d.Chat);
    string ChatPergunta(PerguntaAba p) => ChatPergunta(p.ViaResp, p.Chat);

    string? ChatParaDuvidas()
    {
        if (!Config.SoObservar)
        {
            return null;
        }
        // Item2 must be false for the responsible person's chat to be used. Otherwise no chat is
        // available and the question cannot go anywhere.
        return ChatDoResponsavel() is { Item2: false } r ? r.Item1 : null;
    }
    /// <summary>
    /// Lojas cadastradas com este telefone, para o cliente escolher de qual delas é o pedido
    /// (lista vazia quando não há nenhuma ou há mais de seis).
    /// </summary>
    List<OpcaoLoja> LojasDoTelefone(string numero)
    {
        try
        {
            var lojas = PedidoServico.ClientesDoNumero(ListaClientes(), numero);
            // Zero stores, or more than six, is treated as "cannot ask". An empty list means the
            // client will not be offered a choice.
            if (lojas.Count < 1 || lojas.Count > MaxLojasDoTelefone)
            {
                return new();
            }
            return lojas.OrderBy(x => x.Item2).Select(x => new OpcaoLoja { Codigo = x.Item1, Apelido = x.Item2 }).ToList();
        }
        catch
        {
            return new();
        }
    }

    /// <summary>Até cinco opções de cliente que o nome do pedido atendeu, para o passo "Qual cliente é este?" (null quando não há nenhuma).</summary>
    static List<OpcaoLoja>? OpcoesDoNome(NomeCliente.Resultado r)
    {
        var ops = (r.Opcoes ?? new()).Take(5).Select(x => new OpcaoLoja { Codigo = x.Codigo, Apelido = x.Apelido }).ToList();
        return ops.Count > 0 ? ops : null;
    }

    /// <summary>
    /// Lança as ordens que dá para lançar já e comunica o resultado; as que precisam perguntar de qual loja é o
    /// pedido viram dúvida. Devolve se o comunicado registrou alguma entrada.
    /// </summary>
    async Task<bool> LancarEComunicar(List<Ordem> ordens, ClienteRodada remetente, RodadaItem itRem, string chat, string quem, string origem, long ultimo)
    {
        // Code 0 marks the responsible person as the sender. Their orders without a client also go
        // into questions.
        var doResp = remetente.Codigo == 0;

        // o que dá pra perguntar ao cliente (ele tem mais de uma loja ou sugeriu outras) fica de fora e vira pergunta
        var perguntar = doResp || PodePerguntarLoja(chat)
            ? ordens.Where(o => o.Opcoes is { Count: > 0 } || (doResp && o.SemCliente)).ToList()
            : new();
        var lancar = ordens.Where(o => !perguntar.Contains(o)).ToList();
        if (!doResp && Config.AgenteAuto)
        {
            // Only orders that have no error, have a client, are past the deadline and have no
            // sale already generated are held back.
            var foraDoPrazo = lancar.Where(o => o.Erro.Length == 0 && o.Cliente > 0 && DepoisDoPrazo(o.Entrega, ultimo) && VendaJaGerada(o.Cliente, o.Entrega, ultimo).Length == 0).ToList();
            if (foraDoPrazo.Count > 0)
            {
                // com o prazo vencido e sem venda gerada, não lança agora: segura essas ordens
                SegurarOrdensForaDoPrazo(foraDoPrazo, remetente, itRem, chat, origem, ultimo);
                lancar = lancar.Except(foraDoPrazo).ToList();
            }
        }
        var entrou = false;
        List<Desfecho>? r = null;
        if (lancar.Count > 0)
        {
            r = await LancarOrdens(lancar, ultimo);
            entrou = Comunicar(r, remetente, itRem, chat, quem, origem, ultimo);

            foreach (var d2 in r.Where(x => x.Entrou && x.Fora.Count > 0))
            {
                // The store name is added to each question only when this message produced more
                // than one order, so the client can tell which one is meant.
                PerguntarItensEmDuvida(chat, remetente, d2.Fora.Select(f => (r.Count > 1 ? "(pedido de " + d2.O.Apelido + ") " : "") + PerguntaDoFora(f)), origem);
            }
        }

        if (perguntar.Count > 0)
        {
            GuardarDuvidas(perguntar, remetente, chat, quem, origem, ultimo);
            // The item is marked as an order only if nothing was launched from it yet, so a launch
            // already recorded is not overwritten.
            if (itRem.LancouEm == 0)
            {
                Definir(itRem, "PEDIDO", ultimo, "Mandou " + origem + " — perguntei ao cliente de qual loja é o pedido");
            }

            // Max keeps RespostaTs from moving backwards when an older message is handled after a
            // newer one.
            itRem.RespostaTs = Math.Max(itRem.RespostaTs, ultimo);
            SalvarDia();
        }
        return entrou;
    }

    // chave de linhas para unir duplicidades de NOME dentro do mesmo pedido da loja:
    // comparação conservadora (ignora maiúscula/espaço na borda), sem fuzzy matching
    static string ChaveLinhas(IEnumerable<string> linhas) =>
        string.Join(";", linhas.Select(x => x.Trim().ToLowerInvariant()).OrderBy(x => x));

    void GuardarDuvidas(List<Ordem> ordens, ClienteRodada remetente, string chat, string quem, string origem, long origemTs = 0)
    {
        var criadas = new List<DuvidaLoja>();
        // Questions go through the responsible person only for a client's message, and only when
        // observe mode has a responsible chat to send them to.
        var viaResp = remetente.Codigo != 0 && ChatParaDuvidas() != null;
        foreach (var o in ordens)
        {
            var dia = o.Entrega.ToString("yyyy-MM-dd");
            var semNome = o.Nome == "(sem nome)";
            // pedidos do responsável sem nome não se juntam; os demais com mesmo nome, dia e OC viram uma única dúvida
            var d = remetente.Codigo == 0 && semNome ? null : criadas.FirstOrDefault(x => x.Entrega == dia && ChaveNome(x.Nome) == ChaveNome(o.Nome) && !OcsDiferentes(x.Oc, o.Oc));
            if (d != null)
            {
                // Lines are added only when the set differs, so the same order read twice does not
                // double its items.
                if (ChaveLinhas(d.Linhas) != ChaveLinhas(o.Linhas))
                {
                    d.Linhas.AddRange(o.Linhas);
                    d.Oc = string.Join(", ", new[] { d.Oc, o.Oc }.Where(x => x.Length > 0).Distinct());
                }
                continue;
            }
            criadas.Add(new DuvidaLoja
            {
                Chat = chat,
                Remetente = remetente.Codigo,
                Quem = quem,
                Origem = origem,
                OrigemTs = origemTs,
                Nome = o.Nome == "(sem nome)" ? "" : o.Nome,
                Entrega = dia,
                Oc = o.Oc,
                Linhas = o.Linhas.ToList(),
                Opcoes = (o.Opcoes ?? new()).Select(x => new OpcaoLoja { Codigo = x.Codigo, Apelido = x.Apelido }).ToList(),
                ViaResp = viaResp,
                Mod = o.Mod,
            });
        }

        foreach (var d in criadas)
        {
            // A doubt counts as already stored when it has the same chat, day, name and set of
            // lines, so a message handled again does not ask a second time.
            var existe = Dia.Duvidas.Any(x => x.Chat == chat && x.Entrega == d.Entrega
                && ChaveNome(x.Nome) == ChaveNome(d.Nome) && ChaveLinhas(x.Linhas) == ChaveLinhas(d.Linhas));
            if (!existe)
            {
                Dia.Duvidas.Add(d);
                if (d.DoResponsavel)
                {
                    Registrar("Responsável mandou " + origem + " e não sei de qual cliente é " + (d.Nome.Length > 0 ? "\"" + d.Nome + "\"" : "o pedido") + " → vou perguntar a ele" + (d.Opcoes.Count > 0 ? " (" + string.Join(" / ", d.Opcoes.Select(x => x.Apelido)) + ")." : "."));
                }
                else
                {
                    Registrar(quem + " mandou " + origem + " e fiquei em dúvida de qual loja é " + (d.Nome.Length > 0 ? "\"" + d.Nome + "\"" : "o pedido") + (d.ViaResp ? " → vou perguntar ao responsável (teste: nada vai ao cliente) (" : " → vou perguntar a ele (") + string.Join(" / ", d.Opcoes.Select(x => x.Apelido)) + ").");
                }
            }
        }
    }
}
