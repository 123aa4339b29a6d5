using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BrinoNor.WhatsApp
{
    /// <summary>
    /// Gestor da rodada de atendimento automático pelo WhatsApp.
    /// </summary>
    internal sealed partial class RodadaGestor
    {
        // Trava para a rodada inteira nunca rodar duas vezes ao mesmo tempo.
        private bool agindo;
        private long agindoDesdeMs;

        // Quantos dias de compras entram na lista de preços de cada cliente.
        private const int DiasPrecoRecente = 5;

        // Evita classificar o mesmo cliente duas vezes enquanto a ligação anterior ainda responde.
        private bool classificando;

        private List<(int Codigo, string Apelido, string Telefone)> todosClientes;

        /// <summary>
        /// Marcas que o programa põe junto ao item, para o responsável ver de longe o que é
        /// volume alto, quantidade incerta ou o pedido de sempre.
        /// </summary>
        internal const string MarcaAcima = " ⚠\uFE0F acima do habitual";
        internal const string MarcaIncerta = " ⚠\uFE0F quantidade incerta";
        internal const string MarcaHabitual = " (como sempre)";

        /// <summary>
        /// Folga, em segundos, para uma mensagem de antes da abertura ainda contar como nova.
        /// </summary>
        private const long JanelaAoAbrir = 4 * 60 * 60;

        /// <summary>
        /// Teto de itens que cada aumento de lista junta de uma vez.
        /// </summary>
        private const int MaxItensAumento = 3;

        // Teto dos documentos por rodada.
        private const int MaxDocsPdf = 150;

        private const int MaxImprimir = 300;

        // Mesmos códigos do banco de pedidos.
        private const int NaoRegistradoB = 0, PendenteB = 1,
                          PagoB = 2, BaixadoB = 3,
                          CanceladoB = 4;

        // Nomes das lojas: clientes e unidades, com a rota de cada uma.
        private const string SqlNomesCaixas = "select cl.codigo as Id, convert(cl.apelido using utf8mb4) collate utf8mb4_general_ci as Nome, cl.rota as Rota from clientes cl " +
            "union all select u.Id, convert(u.nome using utf8mb4) collate utf8mb4_general_ci, u.IdRota from unidades u";

        /// <summary>
        /// Valor de 'avisar' que manda os comprovantes para o responsável.
        /// </summary>
        internal const string ComprovantesParaResponsavel = "resp";

        // Teto de linhas de saída que uma pessoa obtém por consulta.
        private const int MaxLinhasConsulta = 80;

        // Teto de notas novas de uma só vez no "Baixar notas".
        private const int MaxDanfesPorVez = 30;

        // Mensagem padrão do "Pedir tabela": {saudacao} e {nome} viram, na hora de mandar, o cumprimento e o nome do fornecedor.
        public const string MsgPedirTabelaPadrao = "{saudacao}, {nome}! Pode me mandar a sua tabela de preços de hoje? Obrigado 😊";

        // Lista de produtos usada para marcar produto/quantidade nas cotações.
        private List<(int Codigo, string Nome, List<string> Nomes)> produtosCotacao;
        private DateTime produtosCotacaoEm;

        // Se a rodada atual já bateu em alguma falha do Google.
        private bool cicloComErro;
        private int cicloLidas;

        private const int MinutosSemResposta = 45;
        private const int MaxLojasDoTelefone = 6;
        private const int EscolhaSomar = 0;
        private const int EscolhaSubstituir = 1;
        private const int EsperaMaxSeg = 300;
        private const int MinutosParaResponderGasto = 30;
        private const int MaxLinhasListaGasto = 80;
        private const int MinProdutosParaComparar = 3;
        private const int MinutosMesmoEnvio = 10;
        internal const string PrefixoQtdDuvida = "qtd|";
        private const int SegundosOutraLoja = 10800;
        internal const int MinutosDeMemoria = 30;
        private const int MaxFalasMemoria = 8;
        private const int MaxCharsFala = 400;
        private long tsMsgResp;
        private const int SegundosNomeSolto = 900;
        private const int SegundosComplemento = 14400;
        private const int DiasNotaRecente = 7;
        private const int MaxNotasPorPedido = 3;
        private const int MaxNotasNaLista = 60;
        private const int MaxLinhasNoTexto = 25;
        private const int DiasClienteAtivo = 15;
        private const int SegundosFotosOferta = 600;
        private const string PedeAlgo = @"\b(me\s+)?(manda|mande|mandar|envia|envie|enviar|passa|passe|passar|retorna|retorne|retornar|devolve|devolva|devolver|gera|gere|gerar|emite|emita|emitir|tira|tire|tirar|quero|queria|preciso|me\s+da|me\s+de|me\s+traz|me\s+traga)\b[^\n]{0,30}";
        private const int CodResponsavel = 0;
        private const int MinutosSemRespostaResponsavel = 180;
        private long ultimasFalhasRespEm;
        private const int SegundosEsperaLegenda = 15;
        private const int PedidosNoHistorico = 5;
        private const int DiasNoHistorico = 90;
        private static HistoricoDosPedidos historicoPedidos;
        private static Task lendoHistorico;
        private long lembreteEsperaTs;
        private const string FimSemana = "3000-01-01";
        private bool aprovandoPrazo;
        private bool ocupado;
        public int PulouVenda;
        public int PulouJaPerguntado;
        public int NaoEnviou;
        public int PulouJaMandou;
        private const int IteracoesHash = 120000;
        private const int MinutosParaDigitarPin = 5;
        private const int ErrosAteBloquear = 3;
        private const int MinutosBloqueio = 30;
        private bool batimentoIniciado;
        private const int MinutosParaResponderTarefas = 10;

        /// <summary>
        /// Gestor em modo só de leitura.
        /// </summary>
        public bool SoObservar { get => Config.SoObservar; set { Config.SoObservar = value; SalvarConfig(); } }

        // Para a central do programa saber se a rodada está agindo agora.
        internal bool IaAgindo => agindo;

        // Há quanto tempo a rodada está agindo (0 quando está parada).
        internal long MsIaAgindo => agindo ? Environment.TickCount64 - Interlocked.Read(ref agindoDesdeMs) : 0;

        /// <summary>
        /// This caps at 90 characters plus an ellipsis, so a long or garbled model answer does not
        /// flood the error message.
        /// </summary>
        private static string Resumo1(string t) => t.Length <= 90 ? t : t.Substring(0, 90) + "…";

        public void RegistrarExterno(string linha) => Registrar(linha);

        private void Registrar(string linha)
        {
            Dia.Registro.Add($"{DateTime.Now:HH:mm}  {linha}");
            // The log keeps only the newest 200 lines, dropping the oldest first.
            if (Dia.Registro.Count > 200)
                Dia.Registro.RemoveRange(0, Dia.Registro.Count - 200);
            SalvarDia(); // para não sumir se o programa fechar antes do próximo lote
        }

        /// <summary>
        /// The newest 60 lines are shown first.
        /// </summary>
        public string TextoRegistro() => Dia.Registro.Count == 0 ? "Nada feito sozinho hoje." : string.Join(Environment.NewLine, Dia.Registro.AsEnumerable().Reverse().Take(60));

        /// <summary>
        /// Preços recentes de cada produto que o cliente levou, em uma linha.
        /// </summary>
        private string PrecosDoCliente(int codigo)
            => string.Join("; ", PrecosRecentes(codigo).Select(x => $"{x.descricao} = R$ {x.preco:0.00}"));

        /// <summary>
        /// Monta o texto da conversa: as últimas mensagens para dar contexto, e as do lote.
        /// Mensagens seguidas do cliente no lote vêm em um pedaço só.
        /// </summary>
        private static string Conversa(IEnumerable<Mensagens> todas, IEnumerable<Mensagens> lote = null)
        {
            // With no batch the set is empty, so every message is context and the window is
            // exactly the last 8.
            var doLote = new HashSet<string>(lote?.Select(m => m.Id) ?? Enumerable.Empty<string>());

            // Oito de contexto, mais uma para cada mensagem do lote.
            var msgs = todas.Where(m => m.Mensagem.Length > 0).OrderBy(m => m.Timestamp).TakeLast(8 + doLote.Count).ToList();

            var linhas = new List<string>();
            bool colar = false;
            foreach (var m in msgs)
            {
                // Only customer messages from the batch are "linked". Our own messages and context
                // messages always start a new line with their speaker prefix.
                bool ligada = !m.Minha && doLote.Contains(m.Id);
                // Batch messages from the customer keep up to 4000 characters because they hold
                // the order to be read. Context messages are cut to 300 so old chat does not crowd
                // the prompt.
                int teto = ligada ? 4000 : 300;
                string t = m.Mensagem.Length > teto ? m.Mensagem.Substring(0, teto) : m.Mensagem;

                // Mensagens seguidas do cliente no lote viram um trecho só.
                if (ligada && colar)
                    linhas[linhas.Count - 1] += "\n" + t;
                else
                    linhas.Add((m.Minha ? "NÓS: " : "CLIENTE: ") + t);

                // The flag is set only by a linked message. Any NÓS line or context line in
                // between breaks the run, so the next batch message starts a new CLIENTE line.
                colar = ligada;
            }

            return string.Join("\n", linhas);
        }

        /// <summary>
        /// Pede ao Google que classifique a última fala do cliente e devolve o que ele entendeu.
        /// </summary>
        private async Task<Entendimento> Entender(ClienteRodada c, RodadaItem it, string conversa, string cadastro, string aviso = "")
        {
            bool lancado = it.LancouEm > 0; // hoje já tem pedido lançado
            string lojasFone  = LojasDoFoneParaIA(c);
            // Other stores of the same owner are looked up only when the phone itself has no
            // stores. That way the prompt never gets both store blocks at once.
            string lojasGrupo = lojasFone.Length > 0 ? "" : string.Join("; ", LojasDoGrupoCitadas(c, UltimaFalaDoCliente(conversa)).Select(x => x.Apelido));

            // Memória deste cliente e o histórico recente de pedidos.
            string memoria = MemoriaParaIA(c);
            string pedirsQueMudaram = await HistoricoRecenteParaIA(c, UltimaFalaDoCliente(conversa));

            var prompt =
                "Você é o atendente de um atacado de hortifruti (verduras, legumes, frutas) que conversa com " +
                "clientes por WhatsApp, em português do Brasil. Perguntamos ao cliente se ele vai mandar o " +
                "pedido de hoje. Leia a conversa (a última fala do CLIENTE é a que importa; se ela tiver várias " +
                "linhas, são mensagens enviadas em sequência: leia todas juntas, como um pedido só, somando cada " +
                "item) e responda SOMENTE com um objeto JSON:\n" +
                "{\"tipo\": \"PEDIDO|ACRESCENTAR|CANCELAR|REPETIR|SEM|PERGUNTA|SAUDACAO|OUTRO\", " +
                "\"ajustes\": [{\"acao\": \"add|reduzir|remover|definir\", \"texto\": \"2 coentro\"}], " +
                "\"resposta\": \"\", \"escalar\": false, \"pergunta\": \"\", \"data\": \"\", " +
                "\"pedidos\": [], \"cancelar_tudo\": false, \"duvidas\": [], \"repetir\": \"\", " +
                "\"recado\": \"\", \"memorias\": [], \"preferidos\": []}\n" +
                "Significado de tipo: PEDIDO = lista de produtos/quantidades (ou diz que está mandando o pedido); " +
                "ACRESCENTAR = quer incluir mais produtos/quantidades num pedido já feito; " +
                "CANCELAR = quer retirar um produto, diminuir uma quantidade ou CANCELAR O PEDIDO INTEIRO " +
                "(\"cancela o pedido\", \"pode cancelar tudo\", \"não vou querer mais\", mesmo escrito como " +
                "pergunta: \"dá pra cancelar?\"); " +
                "REPETIR = pede para REPETIR um pedido que ele já fez antes, sem listar os produtos " +
                "(\"repete o pedido de ontem\", \"o mesmo de hoje\", \"igual ao da semana passada\", " +
                "\"manda o de sempre\", \"repete o pedido\"); se ele LISTA produtos e quantidades, é PEDIDO " +
                "mesmo que diga \"igual ontem\". " +
                "SEM = hoje não vai pedir/não precisa (mas se o pedido de hoje JÁ ESTÁ LANÇADO e ele diz que não " +
                "quer mais, é CANCELAR); " +
                "PERGUNTA = faz uma pergunta (preço, se tem um produto, entrega, horário...); " +
                "SAUDACAO = só um cumprimento (oi, bom dia, boa tarde, tudo bem?); " +
                "OUTRO = qualquer outra coisa (\"já te falo\", \"vou ver\", \"ok\", agradecimento).\n" +
                "Em REPETIR, \"repetir\" diz de qual pedido: \"ontem\", \"hoje\", \"semana_passada\", " +
                "\"ultimo\" (o último que ele fez, \"da última vez\") ou uma data AAAA-MM-DD quando ele diz " +
                "o dia (\"igual ao de segunda\" = a segunda mais recente que já passou); se ele não disser qual " +
                "(\"o de sempre\", \"repete o pedido\"), deixe vazio. Em REPETIR, \"ajustes\" tem SÓ as " +
                "mudanças que ele pede por cima (\"repete o de ontem sem couve\" = remover couve; \"e mais 2 " +
                "alface\" = add 2 alface) e \"data\" é o dia do pedido NOVO, se ele disser (\"repete o de ontem " +
                "pra amanhã\" = repetir \"ontem\" e data de amanhã). NÃO escreva em \"ajustes\" os produtos do " +
                "pedido antigo: o programa busca no histórico dele.\n" +
                "A fala do cliente pode ter a LISTA do pedido e, no fim, um acréscimo (\"põe mais 2 rúcula\", " +
                "\"mais 3 coentro\", \"aumenta o coentro pra 20\"), com conversa solta no meio (pedido de preço, " +
                "oferta, recado). Isso é UM pedido só: se o pedido de hoje AINDA NÃO ESTÁ LANÇADO, use tipo " +
                "PEDIDO com TODOS os itens da lista em \"ajustes\" (um por linha) e o acréscimo como mais um " +
                "item \"add\" (ou \"definir\" quando ele diz o valor final: \"aumenta pra 20\"). Use ACRESCENTAR " +
                "só com o acréscimo quando o pedido de hoje JÁ ESTÁ LANÇADO e a lista não está na fala. A conversa " +
                "solta no meio nunca impede de ler a lista inteira: leia TODAS as linhas da fala.\n" +
                "O cliente pode estar puxando assunto sem termos perguntado nada.\n" +
                "Em \"ajustes\" (para PEDIDO, ACRESCENTAR e CANCELAR; no PEDIDO liste cada produto com acao add): " +
                "add = somar essa quantidade; reduzir = tirar essa quantidade; remover = tirar o produto todo; " +
                "definir = a quantidade final passa a ser essa. " +
                "\"cancelar_tudo\": true somente quando quer cancelar o pedido INTEIRO (então \"ajustes\" fica vazio), " +
                "mesmo que o pedido ainda não esteja lançado (a planilha pode ter o pedido da semana passada).\n" +
                "\"texto\" deve ser curto, no formato \"quantidade produto\" (ex.: \"2 coentro\", \"3 caixas de tomate\"), " +
                "ou só o produto para remover; use os nomes do cadastro. Mantenha a unidade e a fração que o cliente " +
                "escreveu: \"1 caixa e meia de crespa\" = \"1,5 caixas de crespa\"; \"meia caixa\" = \"0,5 caixa\"; \"4 amarrado de hortelã\" = \"4 amarrados de hortelã\"; " +
                "\"2 chicória na unidade\" = \"2 unidades de chicória\". Nunca troque caixa por unidade nem o contrário, e nunca invente número: " +
                "se ele escreveu só o NOME do produto, sem quantidade, escreva só o produto. " +
                "EXCEÇÃO: nomes de produtos SEM quantidade que vêm junto de uma instrução de qualidade ou de cuidado " +
                "(\"dá um capricho nesses\", \"capricha nesses produtos\", \"escolhe bem\", \"bem verdinho\", \"os mais " +
                "bonitos\", \"separa os melhores\") são um RECADO sobre produtos que ele já pediu, NÃO são itens do pedido: " +
                "não ponha esses nomes em \"ajustes\" e copie o recado inteiro em \"recado\" (os itens COM quantidade da " +
                "mesma mensagem continuam em \"ajustes\"). Se a mensagem é só o recado, tipo OUTRO. " +
                "Se ele escreveu só uma quantidade sem o produto (\"2 caixas\"), NÃO invente o produto nem pergunte: " +
                "escreva em \"ajustes\" exatamente o que ele escreveu (\"2 caixas\"); o programa descobre o produto pelo " +
                "histórico dele.\n" +
                "O cliente pode escrever QUALQUER coisa (conversa, brincadeira, o tempo, reclamação, um recado). Só ponha " +
                "em \"ajustes\" o que for CLARAMENTE um produto que ELE escreveu agora na última fala, para comprar ou " +
                "mudar. Comentário solto (\"tá chovendo\", \"obrigado\", \"hoje tá corrido\") é OUTRO com \"ajustes\" " +
                "vazio. NUNCA repita nem some itens de pedidos anteriores que ele não citou agora.\n" +
                "\"duvidas\": uma lista de perguntas curtas e educadas para fazer ao CLIENTE, somente quando você " +
                "NÃO tem certeza de qual produto ele quis dizer (nome que pode ser dois produtos do cadastro ou que " +
                "você não reconhece) ou de qual quantidade. Nesse caso NÃO ponha esse item em \"ajustes\": escreva " +
                "a pergunta (ex.: \"Você quis dizer rúcula ou ruibarbo?\"). Normalmente fica vazia: não pergunte o " +
                "que dá para entender.\n" +
                "Para PERGUNTA: se a resposta estiver nos dados abaixo (ex.: o preço de um produto PARA ESSE CLIENTE), " +
                "escreva em \"resposta\" uma mensagem curta e educada para mandar ao cliente. NUNCA invente preço, estoque, prazo ou promoção. " +
                "Se não souber com certeza, deixe \"resposta\" vazio, ponha \"escalar\": true e copie a " +
                "pergunta do cliente em \"pergunta\".\n" +
                "Promoção, oferta, desconto ou preço especial você NUNCA responde nem comenta (nem para dizer que não tem): " +
                "deixe \"resposta\" vazio e \"escalar\": true, porque quem decide é o responsável, na hora. " +
                "Nunca fale de outro cliente, nem de pedido, nota ou preço de outra loja.\n" +
                $"Hoje é {DateTime.Today:dd/MM/yyyy} ({DateTime.Today.ToString("dddd", new CultureInfo("pt-BR"))}). " +
                LeitorMidia.Calendario(DateTime.Today) +
                " \"data\" (em PEDIDO, ACRESCENTAR e CANCELAR): o dia do pedido de que ele fala, em AAAA-MM-DD, somente se ele disser " +
                "(\"pra amanhã\", \"para sexta\", \"cancela o de segunda\", \"dia 20\"); se não disser, deixe vazio " +
                "(não escreva a data de hoje). ATENÇÃO: \"1/2\", \"1/3\", \"1/4\" colados em produto (\"1/2lisa\", " +
                "\"1crespa e1/2\", \"1/2 chicória\") são FRAÇÕES (meia caixa...), NUNCA datas.\n" +
                "\"pedidos\": só quando a mensagem traz pedidos de VÁRIAS lojas/unidades diferentes (ex.: " +
                "\"Vila: 2 coentro / Sta Rita: 3 alface\"); nesse caso deixe \"ajustes\" vazio e escreva " +
                "[{\"cliente\": \"nome da loja\", \"data\": \"\", \"itens\": [\"2 coentro\"]}]. Com uma loja só, " +
                "use \"ajustes\" e deixe \"pedidos\" vazio. Em \"pedidos\" (como em \"ajustes\") só entra o que " +
                "está na ÚLTIMA fala do cliente: pedidos de mensagens anteriores da conversa já foram lançados e NÃO podem ser repetidos.\n" +
                // Várias lojas no mesmo telefone: um pedido por loja.
                (lojasFone.Length > 0
                    ? $"ATENÇÃO: este telefone é de VÁRIAS lojas do mesmo cliente: {lojasFone}. Se a mensagem separa o pedido por loja (um título como \"Vila\" ou \"Sta Rita\" seguido dos itens, ou \"2 coentro pra vila\"), use \"pedidos\" com um item por loja e, em \"cliente\", o nome EXATO da loja escolhida entre essas, mesmo que ele tenha escrito abreviado ou com erro de digitação. Se algum trecho não der para ligar a nenhuma dessas lojas, copie o título como veio. Se ele manda UMA lista e diz que é para TODAS as lojas (\"os dois\", \"as duas\", \"pras duas lojas\", \"ambas\", \"cada loja\"), use \"pedidos\" com um item por loja, cada um com a lista inteira. Um número sozinho logo depois da lista que é o número de uma das lojas (lojas \"X 1\" e \"X 2\", e ele escreve \"2\") diz de qual loja é aquela lista.\n"
                    : "") +
                // A última fala cita outra loja do mesmo dono: o pedido sai separado por loja.
                (lojasGrupo.Length > 0
                    ? $"ATENÇÃO: a última fala cita outra loja do MESMO dono de {c.Apelido}. As lojas são: {lojasGrupo}. " +
                      $"O que vem debaixo do nome de uma loja é pedido DESSA loja (é PEDIDO, não OUTRO): " +
                      $"use \"pedidos\" e deixe \"ajustes\" vazio, um item por loja; se a lista dessa loja for separada por dia (\"Pedido quarta\" ... \"Pedido quinta\" ...), um item por loja e por dia, com a \"data\" de cada um. Em \"cliente\" escreva o nome EXATO da loja, entre essas. Itens que vierem antes de qualquer nome de loja são de {c.Apelido}.\n"
                    : "") +
                "\"memorias\": coisas DURADOURAS que o cliente disse AGORA na última fala e que valem para os PRÓXIMOS pedidos. Quase sempre fica vazio. Só dois casos:\n" +
                "  - quantas unidades tem a embalagem DELE (\"uma caixa de couve são 50\", ou a resposta a \"quantas unidades de couve são 1 caixa?\"): " +
                "{\"tipo\": \"embalagem\", \"produto\": \"COUVE\", \"unidade\": \"caixa\" ou \"molho\", \"quantidade\": 50} " +
                "(quantidade = unidades em UMA caixa/molho; se ele disse o total de 2 caixas, divida);\n" +
                "  - um costume ou regra fixa dele, que muda como ler os próximos pedidos (\"quando eu falar crespa é a roxa\", " +
                "\"meu molho de hortelã é de 10\", \"às sextas pedimos em dobro\", \"a loja do Cajueiro é a Rosimeire\"): " +
                "{\"tipo\": \"nota\", \"texto\": \"frase curta e clara\"}.\n" +
                "  NÃO guarde: o pedido de hoje, quantidades pedidas, datas, cumprimentos, recados do dia (\"hoje não precisa\", " +
                "\"vou mandar mais tarde\", \"estou aguardando\"), pagamento, reclamação de um dia, nem o que já está na memória abaixo.\n" +
                (pedirsQueMudaram.Length > 0 ? PromptPreferidos(pedirsQueMudaram, "ajustes", "escreveu") : "") +
                (memoria.Length > 0 ? "MEMÓRIA deste cliente (aprendido em conversas anteriores; use para entender o pedido):\n" + memoria + "\n" : "") +
                $"Cliente: {c.Apelido}\n" +
                $"Pedido de hoje deste cliente: {(lancado ? "JÁ LANÇADO" : "AINDA NÃO LANÇADO")}\n" +
                $"Preços deste cliente (SÓ dos produtos que ele levou nos últimos {DiasPrecoRecente} dias; o preço de qualquer outro produto você NÃO sabe: deixe \"resposta\" vazio e use \"escalar\": true): " + PrecosDoCliente(c.Codigo) + "\n" +
                (cadastro.Length > 0 ? "Produtos do cadastro: " + cadastro : "") +
                (aviso.Length > 0 ? "\n" + aviso : "");

            // 45 segundos de espera pela resposta do Google.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(45));
            // The last argument of PerguntarTexto is passed as true; its meaning is defined there.
            // A timeout or failure in the call propagates out of Entender, since nothing here
            // catches it.
            return LerEntendimento(await Transcricao.PerguntarTexto(prompt, "Conversa:\n" + conversa, cts.Token, true));
        }

        private static Entendimento LerEntendimento(string r)
        {
            // a resposta pode vir com texto em volta
            int ini = r.IndexOf('{'), fim = r.LastIndexOf('}');
            var resumo = Resumo1(r.Replace('\n', ' ').Trim());
            // An answer with no braces, or with '}' before '{', is rejected here rather than given
            // to Substring with a negative length.
            if (ini < 0 || fim <= ini)
                throw new InvalidOperationException("o Google respondeu fora do formato esperado: \"" + resumo + "\"");

            var json = r.Substring(ini, fim - ini + 1);
            JObject o;
            // A parse error, or JSON that is an array rather than an object, fails the cast.
            // Either way it becomes the same format error, with the first 90 characters of the
            // answer for the log.
            try { o = (JObject)JsonDoGoogle.Ler(json); }
            catch { throw new InvalidOperationException("o Google respondeu fora do formato esperado: \"" + resumo + "\""); }

            // A missing "tipo" counts as OUTRO. Case and spaces are normalized so " pedido"
            // matches PEDIDO.
            string tipo = ((string)o["tipo"] ?? "OUTRO").Trim().ToUpperInvariant();
            var ajustes = new List<Ajuste>();
            if (o["ajustes"] is JArray arr)
                foreach (var it in arr)
                    if (it is JObject obj)
                        ajustes.Add(new Ajuste(((string)obj["acao"] ?? "").Trim().ToLowerInvariant(), ((string)obj["texto"] ?? "").Trim()));

            var escJ = o["escalar"];
            // The JSON boolean is taken as is. Any other token is compared as text, so "True"
            // counts but 1 or "yes" do not, and a missing key gives false.
            bool escalar = escJ != null && escJ.Type == JTokenType.Boolean ? (bool)escJ : string.Equals((string)escJ, "true", StringComparison.OrdinalIgnoreCase);

            // Pedidos de várias lojas: cada item lido pelo mesmo leitor das fotos.
            var pedidos = o["pedidos"] is JArray pedArr ? pedArr.Select(LeitorMidia.LerPedido).OfType<PedidoLido>().ToList() : null;

            // 'cancelar_tudo' chega como true/false no JSON; também aceita o texto "true"/"false".
            var canJ = o["cancelar_tudo"];
            bool cancelarTudo = canJ != null && canJ.Type == JTokenType.Boolean ? (bool)canJ : string.Equals((string)canJ, "true", StringComparison.OrdinalIgnoreCase);

            // Aceita o formato novo (lista de objetos [{pergunta}]) e, por segurança, o antigo (lista de textos).
            var duvidas = new List<string>();
            if (o["duvidas"] is JArray darr)
                foreach (var d in darr)
                {
                    // For object entries, "pergunta" is tried before "texto". Blank questions are
                    // dropped, and an empty result is passed on as null.
                    string txt = d is JObject jo ? ((string)jo["pergunta"] ?? (string)jo["texto"] ?? "").Trim()
                                                 : ((string)d ?? "").Trim();
                    if (txt.Length > 0) duvidas.Add(txt);
                }

            return new Entendimento(
                tipo, ajustes,
                ((string)o["resposta"] ?? "").Trim(),
                escalar,
                ((string)o["pergunta"] ?? "").Trim(),
                ((string)o["data"] ?? "").Trim(),
                pedidos,
                cancelarTudo,
                duvidas.Count > 0 ? duvidas : null,
                ((string)o["repetir"] ?? "").Trim(),
                "",
                ((string)o["recado"] ?? "").Trim(),
                "",
                o["memorias"] is JArray mem ? mem.OfType<JObject>().ToList() : null,
                LeitorMidia.LerPreferidos(o["preferidos"]));
        }

        /// <summary>
        /// Manda um texto para o chat, registrando-o quando o modo teste o segura.
        /// </summary>
        private Mensagens EnviarPara(string chatId, string nome, string texto) => Despachar(chatId, nome, texto, true);

        // No modo teste, o texto que iria para fora do chat do responsável é segurado;
        // 'registrar' anota no registro do dia o que foi segurado.
        private Mensagens Despachar(string chatId, string nome, string texto, bool registrar)
        {
            // Test mode holds every text except those going to a manager's chat, so managers still
            // get the program's messages while customers get nothing.
            if (Config.SoObservar && !EhChatDoResponsavel(chatId))
                return Segurar(nome, texto, registrar);

            // This is recorded before sending so that, when the text comes back in the chat, it is
            // not read as a customer message.
            LembrarTextoDoPrograma(texto); // para não ler os próprios textos como cliente
            return host.EnviarTextoRodada(chatId, nome, texto);
        }

        /// <summary>
        /// O modo teste segura o texto em vez de mandá-lo. Devolve uma mensagem que não foi enviada,
        /// para o resto do método funcionar como se tivesse ido.
        /// </summary>
        private Mensagens Segurar(string nome, string texto, bool registrar)
        {
            // A blank text gives null, the same result callers see from a send that did not go
            // out. AvisarResponsavel treats it as not sent.
            if (texto.Trim().Length == 0) return null;
            if (registrar)
            {
                // Line breaks become ⏎ so one held message stays one log line. The preview is cut
                // at 160 characters.
                string sala = texto.Replace("\r", "").Replace("\n", " ⏎ ");
                Registrar($"🧪 Teste, nada enviado — para {nome}: \"{(sala.Length <= 160 ? sala : sala.Substring(0, 160) + "…")}\"");
            }
            // The fake message gets a "teste-" id and status "sent", so code after the call works
            // as if it went out. The id cannot collide with real ids.
            return new Mensagens { Id = "teste-" + Guid.NewGuid().ToString("N"), Minha = true, Tipo = TipoMensagem.Texto, Mensagem = texto, Timestamp = Agora(), Status = "sent" };
        }

        /// <summary>
        /// É o responsável que está conversando? Pelo chat ou pelo número.
        /// </summary>
        private bool EhChatDoResponsavel(string chatId)
        {
            // An empty chat id never matches, which avoids matching a manager entry whose chat id
            // is also empty.
            if (chatId.Length == 0) return false;
            if (ChatsDosResponsaveis(null).Any(r => string.Equals(r.chatId, chatId, StringComparison.OrdinalIgnoreCase))) return true;

            string foneDoChat = DigitosDoChat(chatId);
            Conversas meu = ConversaDoChat(chatId);
            foreach (string num in NumerosResponsaveis(null))
            {
                // Digits taken from the chat id are compared only if there are at least 8. Shorter
                // runs, such as group ids or LIDs, could match the wrong number.
                if (foneDoChat.Length >= 8 && TelefoneBr.Igual(foneDoChat, num)) return true;
                // Group chats are excluded, so a group a manager belongs to is not taken as the
                // manager's own chat.
                if (meu != null && !meu.EhGrupo && TelefoneBr.Igual(meu.Numero, num)) return true;
            }

            return false;
        }

        /// <summary>
        /// Chat do cliente: o da última mensagem, ou o do telefone dele.
        /// </summary>
        private string ChatDoCliente(ClienteRodada c, List<Mensagens> msgs)
        {
            // The chat of the last message is preferred because the customer may write from a chat
            // other than the registered phone. A message with an empty ChatId falls back to the
            // phone.
            if (msgs.Count > 0 && msgs[msgs.Count - 1].ChatId.Length > 0) return msgs[msgs.Count - 1].ChatId;
            return c.Telefone + "@s.whatsapp.net";
        }

        /// <summary>
        /// O chat da pessoa que recebe os avisos, e se ela é o próprio aparelho.
        /// </summary>
        private (string ChatId, bool EhChatDeNos)? ChatDoResponsavel()
        {
            // Only the first person with Avisos set is used. With none, or no number, there is no
            // manager chat and null is returned.
            string num55 = Numero55(Pessoas().FirstOrDefault(p => p.Avisos)?.Numero ?? "");
            if (num55.Length == 0) return null;
            var chat = host.Cache.Conversas.Values.FirstOrDefault(v => !v.EhGrupo && TelefoneBr.Igual(v.Numero, num55));
            // The device counts as the manager when the last 8 digits of its own number end the
            // manager's number. This skips country and area code formatting. It needs at least 8
            // digits.
            bool euMesmo = host.MeuNumero.Length >= 8 && num55.EndsWith(host.MeuNumero.Substring(host.MeuNumero.Length - 8));
            // With no cached conversation, the chat id is built from the number, as for a
            // customer.
            return (chat?.Id ?? num55 + "@s.whatsapp.net", euMesmo);
        }

        /// <summary>
        /// Manda um aviso para cada responsável que recebe avisos.
        /// </summary>
        private bool AvisarResponsavel(string texto)
        {
            var destinos = ChatsDosResponsaveis(r => r.Avisos);
            // With nobody to notify, the text is kept as a pending question instead of being lost,
            // and false tells the caller nothing was sent.
            if (destinos.Count == 0) { GuardarDuvida(texto); return false; }

            bool algum = false;
            foreach (var (chatId, _) in destinos)
                algum |= EnviarPara(chatId, "Responsável", texto) != null;

            return algum;
        }
    }
}
