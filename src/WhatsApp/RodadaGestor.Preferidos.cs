using System.Data;
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

/// <summary>
/// O gestor da rodada de mensagens que chegam pelo WhatsApp: o histórico dos últimos pedidos do cliente,
/// os preços dele, as respostas do responsável às perguntas esperando e as promoções à espera de confirmação.
/// </summary>
internal sealed partial class RodadaGestor
{
    #region Histórico de pedidos no gestor de respostas

    /// <summary>
    /// O que o cliente pediu nos últimos pedidos dele, para o gestor entender o que ele quer dizer
    /// quando a mensagem/áudio é curta e genérica (&quot;também&quot;, &quot;o mesmo&quot;, &quot;como sempre&quot;...).
    /// Só entram os produtos com nome no cadastro; o número diz em quantos dos últimos pedidos o produto apareceu.
    /// </summary>
    private async Task<string> HistoricoRecenteParaIA(ClienteRodada c, string? ultimaFala = null)
    {
        if (c.Codigo <= 0 || c.Codigo == 0) return "";
        // Sem quantidade nenhuma na fala, não tem pedido para interpretar: não gasta tempo buscando o histórico.
        if (ultimaFala is not null && !TemQuantidadeNoTexto(ultimaFala)) return "";
        try
        {
            // O histórico é do fone do cliente e das lojas ligadas a ele; cada uma tem a sua lista.
            HistoricoDosPedidos? historico = await HistoricoDosPedidosPronto();
            var pedidosPorFone = PedidosRecentesDoFone(c, historico);
            // There is nothing to show when the history could not be loaded or the phone has no
            // recent orders.
            if (historico is null || pedidosPorFone.Count == 0) return "";

            // os nomes do cadastro por código
            IReadOnlyDictionary<int, string> nomes = historico.Nomes;
            var blocos = new List<string>();
            foreach ((string rotulo, PedidosRecentes p) in pedidosPorFone)
            {
                // os códigos sem nome no cadastro ficam fora: o gestor só vê os nomes que o cadastro reconhece.
                string produtos = string.Join(", ", p.Vezes
                    .Where(x => nomes.TryGetValue(x.Key, out string? nome) && nome.Length > 0)
                    .OrderByDescending(x => x.Value).ThenBy(x => x.Key)
                    .Take(MaxNotasNaLista)
                    .Select(x => $"{nomes[x.Key]} ({x.Value})"));
                // The store label only appears when the phone has more than one store. A single
                // store's block starts directly with "últimos N pedidos".
                if (produtos.Length > 0) blocos.Add((pedidosPorFone.Count > 1 ? rotulo + ": " : "") + $"últimos {p.Pedidos} pedidos: {produtos}");
            }
            return string.Join("\n", blocos);
        }
        catch { return ""; }
    }

    /// <summary>
    /// O trecho do prompt que ensina o gestor a usar o histórico quando o cliente diz um nome genérico do produto
    /// (&quot;preferidos&quot;): <paramref name="campo"/> é o campo com o texto e <paramref name="verbo"/> como o cliente o disse.
    /// </summary>
    internal static string PromptPreferidos(string historico, string campo, string verbo) => string.Concat(
        "HISTÓRICO deste cliente (produtos do cadastro que ele LEVOU nos últimos pedidos; entre parênteses, em quantos desses pedidos ele apareceu):\n",
        historico,
        "\n\"preferidos\": use SÓ quando o cliente ", verbo, " um nome GENÉRICO, que serve para mais de um produto do cadastro (só o tipo, sem dizer qual: \"alface\" quando existem alface crespa, americana, lisa...; \"tomate\"; \"couve\") e o HISTÓRICO mostra que ele leva UM SÓ produto desse tipo. Nesse caso ele quase certamente quis esse e você NÃO pergunta nada: escreva {\"escrito\": \"alface\", \"produto\": \"<nome EXATO, como está no cadastro, do produto que ele leva>\"} ",
        $"e mantenha em \"{campo}\" o texto com a palavra que ele {verbo}, sem trocar por você (o programa faz a troca; isto vale no lugar de \"use os nomes do cadastro\"). ",
        "NÃO use se ele levou mais de um produto desse tipo nos últimos pedidos, se não levou nenhum, nem se ele disse qual quer (\"alface crespa\", \"americana\"): nesses casos deixe \"preferidos\" vazio e leia o que ele ", verbo, ". Quase sempre fica vazio.\n");

    /// <summary>
    /// Troca os nomes genéricos (&quot;alface&quot;) pelo produto que o cliente costuma levar, nos ajustes e nos
    /// pedidos lidos de um áudio. O produto escolhido tem que existir no cadastro e a troca tem que conferir com o
    /// histórico dele; o que não confere fica como o cliente escreveu. Devolve a lista do que trocou, para aparecer no gestor.
    /// </summary>
    private List<string> AplicarPreferidos(List<PreferidoLido> preferidos, ClienteRodada c, string quem, List<Ajuste> ajustes, List<PedidoLido>? lidos, out int pedidos)
    {
        pedidos = 0;
        var trocas = new List<string>();
        try
        {
            var pedidosPorFone = PedidosRecentesDoFone(c, HistoricoJaLido());
            var produtosDoHistorico = new HashSet<int>(pedidosPorFone.SelectMany(l => l.Item2.Vezes.Keys));
            if (produtosDoHistorico.Count == 0)
            {
                Diagnostico(quem + ": o Google quis usar o histórico para \"" + string.Join(", ", preferidos.Select(x => x.Escrito)) + "\", mas não achei pedidos recentes dele → deixei como ele escreveu.");
                return trocas;
            }
            // The number of orders reported is the largest among the phone's stores.
            pedidos = pedidosPorFone.Max(l => l.Item2.Pedidos);
            var produtos = PedidoServico.CarregarProdutosComSinonimos();
            // At most 5 generic names are processed per reply.
            foreach (PreferidoLido p in preferidos.Take(5))
            {
                // o produto escolhido tem que existir no cadastro
                var escolhido = TrocaPeloHistorico.ProdutoDoCadastro(produtos, p.Produto);
                // A product name not found in the register leaves every text untouched for that
                // name.
                if (escolhido is null) { Diagnostico($"{quem}: o Google escolheu \"{p.Produto}\" para \"{p.Escrito}\", mas esse produto não existe no cadastro → deixei como ele escreveu."); continue; }
                int feitas = 0;
                GetProdutos? precoQue = null;  // o produto que o cadastro entenderia naquele texto, para o aviso dizer
                for (int i = 0; i < ajustes.Count; i++)
                {
                    string? trocado = TrocaPeloHistorico.Trocar(ajustes[i].Texto, p.Escrito, escolhido, produtos, produtosDoHistorico, out GetProdutos? precoLido);
                    if (trocado is null) continue;
                    ajustes[i] = ajustes[i] with { Texto = trocado };
                    // When several texts are replaced, the warning shows the product read from the
                    // last one.
                    precoQue = precoLido;
                    feitas++;
                }
                // O que foi ditado (áudio) também, com o mesmo critério.
                if (lidos is not null)
                {
                    for (int li = 0; li < lidos.Count; li++)
                    {
                        var itensLidos = lidos[li].Itens.ToList();
                        bool mudou = false;
                        for (int ii = 0; ii < itensLidos.Count; ii++)
                        {
                            string? trocado = TrocaPeloHistorico.Trocar(itensLidos[ii], p.Escrito, escolhido, produtos, produtosDoHistorico, out GetProdutos? precoLido);
                            if (trocado is null) continue;
                            itensLidos[ii] = trocado;
                            precoQue = precoLido;
                            feitas++;
                            mudou = true;
                        }
                        // The record is rebuilt only when one of its items changed.
                        if (mudou) lidos[li] = lidos[li] with { Itens = itensLidos };
                    }
                }
                // A suggestion counts as a swap only when at least one text was actually replaced.
                if (feitas > 0 && precoQue is not null)
                    trocas.Add($"\"{p.Escrito}\" → {escolhido.Nome} (o cadastro entenderia {precoQue.Nome})");
                else
                    Diagnostico($"{quem}: o Google sugeriu \"{p.Escrito}\" → {escolhido.Nome} pelo histórico, mas não confere com o cadastro/histórico dele → deixei como ele escreveu.");
            }
        }
        catch (Exception ex)
        {
            Diagnostico(quem + ": não consegui usar o histórico dos últimos pedidos (" + ex.Message + ") → deixei como ele escreveu.");
            // After a failure, no swap is reported to the manager.
            trocas.Clear();
        }
        return trocas;
    }

    private string RegistroDaTroca(ClienteRodada c, int pedidos, List<string> feitos) =>
        $"🧠 {c.Apelido} pediu um nome genérico; pelos últimos {pedidos} pedidos ele só leva um produto desse tipo: {string.Join("; ", feitos)}.";

    /// <summary>
    /// O gestor respondeu a interpretação do pedido: os ajustes e os pedidos ditados trocam os nomes genéricos pelo produto
    /// que o cliente costuma levar.
    /// </summary>
    private Entendimento PorPreferenciaDoHistorico(Entendimento e, ClienteRodada c, string quem)
    {
        // Nothing is done without generic names, without texts to replace, or without a registered
        // customer.
        if ((e.Preferidos is null || e.Preferidos.Count == 0) || (e.Ajustes.Count == 0 && (e.Pedidos is null || e.Pedidos.Count == 0)) || c.Codigo <= 0 || c.Codigo == 0) return e;
        var ajustes = e.Ajustes.ToList();
        var ditados = e.Pedidos is null ? null : e.Pedidos.ToList();  // o que foi ditado no áudio também pode trazer o nome genérico
        List<string> feitos = AplicarPreferidos(e.Preferidos, c, quem, ajustes, ditados, out int pedidos);
        // When nothing was replaced, the original record is returned and nothing is logged.
        if (feitos.Count == 0) return e;
        Registrar(RegistroDaTroca(c, pedidos, feitos));
        return e with { Ajustes = ajustes, Pedidos = ditados };
    }

    /// <summary>
    /// O gestor respondeu a mídia: se ela era um pedido e tinha nomes genéricos, vale o mesmo
    /// do texto do pedido, pelo histórico dos últimos pedidos do cliente.
    /// </summary>
    private MidiaLida PorPreferenciaDoHistorico(MidiaLida l, ClienteRodada c, string quem)
    {
        // Only media read as an order with items and generic names is processed.
        if (l.Preferidos is null || l.Preferidos.Count == 0 || !l.EhPedido || l.Pedidos.Count == 0 || c.Codigo <= 0 || c.Codigo == 0) return l;
        var pedidos = l.Pedidos.ToList();
        // Media carries only dictated orders, so an empty adjustment list is passed.
        List<string> feitos = AplicarPreferidos(l.Preferidos, c, quem, new List<Ajuste>(), pedidos, out int n);
        if (feitos.Count == 0) return l;
        Registrar(RegistroDaTroca(c, n, feitos));
        return l with { Pedidos = pedidos };
    }

    /// <summary>
    /// Os preços do cliente (precosClientes) para os produtos que saíram nos pedidos dele dos últimos 5 dias — a
    /// referência do gestor para sugerir um preço combinado. Preço 0 fora.
    /// </summary>
    private List<(string descricao, decimal preco)> PrecosRecentes(int codigo)
    {
        try
        {
            DataTable t = MySql.ReadMySql(
                "select p.descricao, pc.Preco from precosClientes pc join produtos p on p.codigo = pc.IdProd"
                + $" where pc.IdCliente = {codigo} and pc.Preco > 0 and pc.IdProd in (select vi.IdProd from vendasItens vi join vendasPed vp on vp.codigo = vi.codigo"
                + $" where vp.IdCliente = {codigo} and vp.Cancelado = 0 and vp.DataVenda >= adddate(curdate(), interval -{5} day))"
                + " order by p.descricao limit 200", 0);
            // On a query error, an empty price list is returned, so the manager simply sees no
            // prices.
            if (MySql.Error || t.Columns.Count == 0) return new List<(string, decimal)>();
            // A null description becomes an empty string, and the surrounding spaces are removed.
            return t.Rows.Cast<DataRow>().Select(r => ((Convert.ToString(r["descricao"]) ?? "").Trim(), Convert.ToDecimal(r["Preco"]))).ToList();
        }
        catch { return new List<(string, decimal)>(); }
    }

    /// <summary>
    /// O &quot;#&lt;código&gt; texto&quot; respondido pelo responsável para repassar ao cliente cuja pergunta espera a resposta dele.
    /// Devolve o cliente, o texto e, quando não repassa, o motivo.
    /// </summary>
    private (int? alvo, string texto, string cancelada) RespostaAoCliente(string texto)
    {
        // Os clientes com pergunta esperando a resposta do responsável.
        List<int> esperando = Dia.Itens.Where(kv => kv.Value.AguardaResponsavel).Select(kv => kv.Key).ToList();
        string limpo = (texto ?? "").Trim();
        if (esperando.Count == 0) return (null, limpo, "");
        // This accepts "#12 texto", "#12: texto" and "# 12 - texto". Singleline lets the reply
        // body span several lines.
        Match m = Regex.Match(limpo, @"^#\s*(\d+)\s*[:\-]?\s*(.*)$", RegexOptions.Singleline);
        if (m.Success && int.TryParse(m.Groups[1].Value, out int cod))
        {
            // An explicit code that is not waiting is refused rather than sent to the only waiting
            // customer.
            if (!esperando.Contains(cod)) return (null, limpo, "o #" + cod + " não tem pergunta esperando");
            return (cod, m.Groups[2].Value.Trim(), "");
        }
        // Sem o #: com mais de uma pergunta esperando, não dá para saber a qual ela responde.
        if (esperando.Count > 1) return (null, limpo, "tem mais de uma pergunta esperando e a mensagem não começa com # e o código");
        // With exactly one question waiting, a message without the # is checked for signs that it
        // belongs to someone else before it is forwarded.
        string rejeitada = MotivoParaNaoRepassar(limpo, esperando[0]);
        return rejeitada.Length > 0 ? (null, limpo, rejeitada) : (esperando[0], limpo, "");
    }

    /// <summary>
    /// Motivo para NÃO tomar uma mensagem do responsável (que não começa com # e o código) como resposta à
    /// pergunta que espera — ela, na verdade, é de outra conversa ou de outra situação. Vazio quando pode repassar.
    /// </summary>
    private string MotivoParaNaoRepassar(string texto, int alvo)
    {
        string tn = InterpretadorPedido.Norm(texto);
        // um #código de outro cliente na mensagem
        foreach (Match m in Regex.Matches(tn, @"#\s*(\d{1,6})\b"))
            if (int.TryParse(m.Groups[1].Value, out int codigo) && codigo != alvo) return $"ela cita o cliente #{codigo}";
        string? outro = OutroClienteCitado(tn, alvo);
        if (outro is not null) return "ela fala de " + outro + ", que é outro cliente";
        // pedido colado: linhas de pedido ou pedido na planilha de um cliente
        if (PrivacidadeCliente.LinhasDePedido(texto) >= 2 || PedidoNaPlanilhaDeCliente(tn)) return "ela parece um pedido";
        if (PrivacidadeCliente.PareceOrdemAoRobo(texto)) return "ela parece um comando para mim";
        return "";
    }

    /// <summary>
    /// Primeiro cliente do cadastro citado pelo apelido no texto, que não seja o alvo. Loja que compartilha o telefone
    /// ou a marca do alvo conta como ele mesmo, e as palavrinhas que todo cadastro tem (&quot;emporio&quot;, &quot;mercearia&quot;,
    /// &quot;loja&quot;...) não contam; nome de 3 letras ou menos e só número também não.
    /// </summary>
    private string? OutroClienteCitado(string tn, int alvo)
    {
        var todos = ListaClientes();
        var dele = todos.FirstOrDefault(x => x.Item1 == alvo);
        // When the target is not in the list, FirstOrDefault gives a default tuple with code 0, so
        // only the target's own code is excluded.
        var alvos = dele.Item1 <= 0 ? new HashSet<int> { alvo } : LojasDoRemetente(new ClienteRodada(dele.Item1, dele.Item2 ?? "", dele.Item3 ?? "", new List<string>(), "", 0, 0), "");
        // Punctuation becomes spaces, so "#12,Padaria Sol!" still exposes "padaria sol" as
        // separate words.
        string tp = " " + Regex.Replace(tn, @"[^a-z0-9]+", " ") + " ";
        foreach ((int cod, string? apelido, string? cel) in todos)
        {
            if (alvos.Contains(cod)) continue;
            string nome = Regex.Replace(InterpretadorPedido.Norm(apelido ?? ""), @"[^a-z0-9]+", " ").Trim();
            // Short names, numeric names and the common shop words would match almost any message,
            // so they never count as a citation.
            if (nome.Length < 4 || nome.All(char.IsDigit) || PalavrasComunsDeLoja.Contains(nome)) continue;
            // Both sides are padded with spaces and reduced to letters and digits, so only whole
            // words match. "sol" inside "solar" does not count as a mention.
            if (tp.Contains(" " + nome + " ")) return (apelido ?? "").Trim();
        }
        return null;
    }

    /// <summary>
    /// Lembra um texto que o programa escreveu (os últimos 300), para reconhecer o eco quando esse mesmo texto volta.
    /// </summary>
    private void LembrarTextoDoPrograma(string? texto)
    {
        string n = InterpretadorPedido.Norm((texto ?? "").Trim());
        // Add returns false for a text already stored, so the queue never holds duplicates and
        // stays in step with the set. That is why dequeuing the oldest entry and removing it from
        // the set keeps exactly the last 300 distinct texts.
        if (n.Length == 0 || !textosDoPrograma.Add(n)) return;
        ordemTextosDoPrograma.Enqueue(n);
        while (ordemTextosDoPrograma.Count > 300) textosDoPrograma.Remove(ordemTextosDoPrograma.Dequeue());
    }

    /// <summary>
    /// The text must be normalised exactly as in LembrarTextoDoPrograma, or an echo would not match
    /// what was stored.
    /// </summary>
    private bool FoiOProgramaQueEscreveu(string? texto) => textosDoPrograma.Contains(InterpretadorPedido.Norm((texto ?? "").Trim()));

    /// <summary>
    /// Aviso (no máximo a cada 10 min) de que uma mensagem do responsável não virou resposta de
    /// nenhuma pergunta, e quem está esperando cada uma.
    /// </summary>
    private void LembrarPerguntaEsperando(string motivo)
    {
        List<KeyValuePair<int, RodadaItem>> esperando = Dia.Itens.Where(kv => kv.Value.AguardaResponsavel).ToList();
        // 600 matches the 10-minute limit, so repeated unanswered messages produce at most one
        // reminder in that window.
        if (esperando.Count == 0 || Agora() - lembreteEsperaTs < 600) return;
        lembreteEsperaTs = Agora();
        string nomes = string.Join(", ", esperando.Take(5).Select(kv => (Clientes.FirstOrDefault(x => x.Codigo == kv.Key)?.Apelido ?? kv.Value.Nome) + " (#" + kv.Key + ")"));
        string por = motivo.Length > 0 ? " (" + motivo + ")" : "";
        // The example uses the first waiting code, so the suggested format always points to a real
        // waiting customer.
        AvisarResponsavel("ℹ️ Não repassei a sua mensagem a nenhum cliente" + por + ".\n" + "Esperando a sua resposta: " + nomes + ".\nPara responder a um deles, comece com # e o código, ex.: #" + esperando[0].Key + " Tem sim, chega amanhã.");
    }

    // Os códigos do remetente e das lojas com o mesmo telefone no cadastro (ou o número recebido),
    // e das lojas cujo apelido começa pela mesma marca.
    private HashSet<int> LojasDoRemetente(ClienteRodada remetente, string numero)
    {
        var codigos = new HashSet<int> { remetente.Codigo };
        try
        {
            var todos = ListaClientes();
            string celRemetente = todos.FirstOrDefault(x => x.Item1 == remetente.Codigo).Item3 ?? "";
            var tels = new List<string>();
            tels.AddRange(TelefoneBr.DoCadastro(remetente.Cel));
            tels.AddRange(TelefoneBr.DoCadastro(celRemetente));
            // The received number is added only when it has at least 8 digits, so short or blank
            // values are not matched against every phone.
            if (PedidoServico.SoDigitos(numero ?? "").Length >= 8) tels.Add(numero!);  // o número recebido, mesmo se o cadastro estiver diferente
            foreach ((int cod, string? _, string? cel) in todos)
                if (tels.Any(f => TelefoneBr.CadastroTem(cel, f))) codigos.Add(cod);
            // a mesma loja cadastrada com mais de um apelido: todo cliente cujo apelido começa pela mesma marca entra
            // na lista — só quando a marca identifica de verdade a loja (poucos cadastros com ela).
            string marca = PrimeiraMarca(remetente.Apelido);
            if (marca.Length > 0)
            {
                var da_marca = todos.Where(x => x.Item1 != remetente.Codigo && PrimeiraMarca(x.Item2) == marca).Select(x => x.Item1).ToList();
                // The brand only counts when fewer than 6 other registrations share it. A common
                // first word matched by 6 or more stores would merge unrelated customers into the
                // sender's list.
                if (da_marca.Count < 6) codigos.UnionWith(da_marca);
            }
        }
        catch { /* confunde a lista, não o gestor */ }
        // The sender's own code is always in the set, even when the lookup fails.
        return codigos;
    }

    /// <summary>
    /// A &quot;marca&quot; de uma loja pelo APELIDO: a primeira palavra distintiva (4 letras ou mais, não só número
    /// e fora das palavrinhas que todo cadastro tem).
    /// </summary>
    private static string PrimeiraMarca(string? apelido) =>
        Regex.Replace(InterpretadorPedido.Norm(apelido ?? ""), @"[^a-z0-9 ]+", " ").Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .FirstOrDefault(t => t.Length >= 4 && !t.All(char.IsDigit) && !PalavrasComunsDeLoja.Contains(t)) ?? "";


    private List<(int codigo, string apelido, string cel)> LojasParaNotas(ClienteRodada c, string cel)
    {
        // When the phone belongs only to this customer, the customer is the only store.
        List<(int codigo, string apelido, string cel)> todas = TelefoneSoDele(c) ? new() { (c.Codigo, c.Apelido, "") } : LojasDoFone(c);
        List<(int codigo, string apelido, string cel)> lojas = todas
            .Where(l => l.codigo == c.Codigo || TelefoneBr.CadastroTem(l.cel, cel)).ToList();
        // The result is never empty, because the customer is added back when no store is left.
        if (lojas.Count == 0) lojas.Add((c.Codigo, c.Apelido, ""));
        return lojas;
    }

    #endregion

    #region Promoção esperando a confirmação do responsável

    /// <summary>Vale a mensagem como resposta à promoção que espera naquele chat? Grava (pedindo o PIN antes,
    /// quando preciso) ou descarta; passados 30 minutos, a promoção é descartada.</summary>
    private bool ResponderPromoPendente(string chat, string texto)
    {
        if (!promoPendente.TryGetValue(chat, out PromoPendente? pendente)) return false;
        string tn = InterpretadorPedido.Norm(texto ?? "").Trim();
        bool grava = RxGravarPromo.IsMatch(tn);
        // When a text matches both patterns, recording wins, because descarta is only tested when
        // grava is false.
        bool descarta = !grava && RxDescartarPromo.IsMatch(tn);
        // The 30-minute limit is checked only after the text looks like a reply. Unrelated
        // messages never discard the promotion.
        if (!grava && !descarta) return false;  // não parece resposta de aviso
        if (DateTime.Now - pendente.Em > TimeSpan.FromMinutes(30))
        {
            promoPendente.Remove(chat);  // resposta de tanto tempo depois só confundiria
            EnviarPara(chat, "Responsável", "⌛ A promoção esperando passou de 30 minutos e foi descartada. Mande de novo.");
            return true;
        }
        if (descarta)
        {
            promoPendente.Remove(chat);
            EnviarPara(chat, "Responsável", "✅ Certo, não gravei a promoção.");
            Registrar("Responsável descartou a promoção que esperava GRAVAR.");
            return true;
        }
        // When PedirPin takes the message, the promotion stays pending so the next reply can
        // continue.
        if (PedirPin(chat, texto ?? "", pendente.OQue)) return true;
        // The promotion is removed before Gravar runs, so a later reply cannot record it a second
        // time.
        promoPendente.Remove(chat);
        string resposta = pendente.Gravar();
        EnviarPara(chat, "Responsável", resposta);
        return true;
    }
    #endregion

    #region Estado

    /// <summary>
    /// This is true while any chat still has a promotion waiting, expired or not.
    /// </summary>
    private bool TemPromoPendente => promoPendente.Count > 0;
    #endregion
}
