/*
 * Steps of a partial class that handles WhatsApp messages and the manager's commands. The steps
 * cover: reading a client's order through AI attempts and a completeness check; passing notes and
 * payment receipts on; adjusting the client's row in the day's spreadsheet; managing rows of the
 * Promocao table; answering queries; recording a purchase or sale in one transaction; and reading
 * supplier price lists into the day's quote sheet. Outcomes go out through AvisarResponsavel,
 * EnviarPara and Registrar. The sets avisados, comprovantesEncaminhados and Dia.CotacaoLidas make
 * a note, receipt or price message be handled once.
 */
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;
using BrinoNor.Promoçao;
using MySqlConnector;
using Newtonsoft.Json.Linq;

namespace BrinoNor.WhatsApp;

/// <summary>Os passos da leitura das mensagens e dos comandos do responsável que o ciclo chama.</summary>
internal sealed partial class RodadaGestor
{
    #region Leitura do pedido do cliente

    /// <summary>Entende a fala com as tentativas da IA e confere se a lista foi lida inteira. Devolve o entendimento (null sem leitura) e se desistiu de vez.</summary>
    private Task<(Entendimento?, bool)> EntenderSeguro(ClienteRodada c, string chave, string conversa, string cadastro, RodadaItem it) =>
        ComTentativas(chave, async () => await ConferirLeitura(c, it, conversa, cadastro, await Entender(c, it, conversa, cadastro)),
            "ler a mensagem", c.Apelido);

    /// <summary>A IA não leu a lista inteira: não lança nada, avisa o responsável e deixa o item para conferir.</summary>
    private bool AvisarListaNaoLida(ClienteRodada c, RodadaItem it, Entendimento e, long ultimo, string texto)
    {
        // An empty Faltou means the list was read whole. Returning false lets the caller post the
        // order; true tells it the manager was warned and nothing is posted.
        if (string.IsNullOrEmpty(e.Faltou)) return false;
        Definir(it, "PEDIDO", ultimo, "A IA não leu a lista inteira (" + e.Faltou + ") — confira você");
        AvisarResponsavel($"⚠️ {c.Apelido} mandou uma lista e {e.Faltou}: não lancei sozinho, confira.\n\"{Resumo1(texto)}\" (#{c.Codigo})");
        Registrar($"{c.Apelido} mandou uma lista → não lancei ({e.Faltou}).");
        return true;
    }

    /// <summary>Recado do cliente (capricho, qualidade...): vai para o responsável, uma vez por texto.</summary>
    private void TratarRecado(ClienteRodada c, RodadaItem it, string recado, bool comPedido)
    {
        // HashSet.Add returns false for a key already present. So the same trimmed note from the
        // same client, keyed like "recado|12|text", is forwarded once.
        if (string.IsNullOrWhiteSpace(recado) || !avisados.Add("recado|" + c.Codigo + "|" + recado.Trim())) return;
        AvisarResponsavel($"📝 Recado de {c.Apelido}{(comPedido ? " junto com o pedido" : "")}: \"{recado.Trim()}\" (#{c.Codigo})");
        // Only a note sent on its own becomes the item's last action; when it came with an order,
        // the action is not changed here.
        if (!comPedido) it.UltimaAcao = "Mandou um recado: " + Resumo1(recado.Trim());
        Registrar($"{c.Apelido} mandou um recado → passei ao responsável: \"{Resumo1(recado.Trim())}\"");
    }

    /// <summary>Itens só com quantidade ("2 caixas"): quando o cliente só compra um produto, é dele.</summary>
    private async Task<Entendimento> PreencherProdutoUnico(Entendimento e, ClienteRodada c, RodadaItem it, string texto)
    {
        // Add or set adjustments whose text is only a quantity, such as "3 cx".
        var soQtd = e.Ajustes.Where(a => a.Acao is "add" or "definir" && SemProduto(a.Texto)).ToList();
        if (soQtd.Count == 0 || c.Codigo <= 0) return e;
        List<int> comprados;
        // Products bought at least once in the history up to today. Any failure returns the
        // understanding unchanged.
        try { comprados = (await Task.Run(() => PedidoServico.Historico(c.Codigo, DateTime.Today))).Where(h => h.Value.Vezes > 0).Select(h => h.Key).ToList(); }
        catch { return e; }
        // The missing product can only be filled when there is exactly one; with zero or several,
        // the items stay as they were.
        if (comprados.Count != 1) return e;
        string nome = PedidoServico.CarregarProdutosComSinonimos().FirstOrDefault(p => p.Codigo == comprados[0])?.Nome ?? "";
        if (nome.Length == 0) return e;
        Diagnostico($"{c.Apelido}: \"{Resumo1(texto)}\" veio sem o produto → é o único que ele compra: {nome}.");
        // Returns a copy in which only the quantity-only items get the name appended: "3 cx"
        // becomes "3 cx " plus the product name.
        return e with { Ajustes = e.Ajustes.Select(a => soQtd.Contains(a) ? a with { Texto = a.Texto.Trim() + " " + nome } : a).ToList() };
    }

    /// <summary>Só número e unidade, sem nome de produto.</summary>
    private static bool SemProduto(string texto)
    {
        // Lowercase words of the normalized text, minus unit words, spelled-out numbers and
        // fillers such as "de", "cx" or "kg".
        var palavras = Regex.Matches(InterpretadorPedido.Norm(texto ?? ""), "[a-z]+").Select(m => m.Value)
            .Where(w => !PalavrasDeUnidade.Contains(w) && !NumerosEscritos.ContainsKey(w) && w is not ("de" or "e" or "x" or "cx" or "kg" or "un" or "und"));
        // True when there is a digit or a spelled number and no other word is left. "3 cx" gives
        // true; "3 cx tomate" gives false because "tomate" remains.
        return Regex.IsMatch(texto ?? "", @"\d|" + PalavraNumero) && !palavras.Any();
    }

    /// <summary>Cliente fora da rodada avisa que hoje não vai pedir.</summary>
    private async Task SemPedidoSolto(ClienteRodada c, RodadaItem it, long ultimo, string texto)
    {
        Definir(it, "SEM", ultimo, "Disse que hoje não vai pedir");
        Registrar($"{c.Apelido}: \"{Resumo1(texto)}\" → disse que hoje não vai pedir.");
        // The extra step runs only with automatic mode on, and only while nothing has been posted
        // for this item (LancouEm is 0).
        if (Config.AgenteAuto && it.LancouEm == 0)
            await LimparSemPedido([c]);
    }

    /// <summary>Itens lançados bem acima do habitual: o responsável confere.</summary>
    private void AvisarAcima(string nome, List<string> descricao)
    {
        // Lines ending in MarcaAcima are kept with the marker removed. A null list counts as
        // empty, and with no such lines no warning is sent.
        var acima = (descricao ?? new List<string>()).Where(l => l.EndsWith(MarcaAcima)).Select(l => l.Replace(MarcaAcima, "")).ToList();
        if (acima.Count == 0) return;
        AvisarResponsavel($"⚠️ {nome} pediu bem acima do habitual: {string.Join(", ", acima)}. Já está lançado; confira se é isso mesmo.");
    }

    /// <summary>Comprovante de pagamento: vai para quem os ajustes mandam (responsável, grupo ou número).</summary>
    private void EncaminharComprovante(Mensagens m, ComprovanteLido cp, ClienteRodada remetente, string quem)
    {
        string para = (Config.ComprovantesPara ?? "").Trim();
        // The receipt id is recorded only when a destination exists, and recording fails for an id
        // already forwarded.
        if (para.Length == 0 || !comprovantesEncaminhados.Add(m.Id)) return;
        // The special value sends to every manager chat that takes warnings. Any other value is
        // one target: used as is when it contains '@', otherwise its digits plus
        // "@s.whatsapp.net".
        var chats = para == ComprovantesParaResponsavel ? ChatsDosResponsaveis(r => r.Avisos).Select(r => r.chatId).ToList()
            : new List<string> { para.Contains('@') ? para : PedidoServico.SoDigitos(para) + "@s.whatsapp.net" };
        // Each part of the caption (code, value, payer, date) appears only when present.
        string legenda = $"🧾 Comprovante de {quem}" + (remetente.Codigo > 0 ? $" (#{remetente.Codigo})" : "") +
                         (cp.Valor.Length > 0 ? $" — {cp.Valor}" : "") + (cp.Pagador.Length > 0 ? $" — pagador {cp.Pagador}" : "") + (cp.Data.Length > 0 ? $" — {cp.Data}" : "");
        foreach (var chat in chats)
        {
            // In observe-only mode, chats that are not a manager's get the caption held under
            // "comprovantes" instead of sent.
            if (Config.SoObservar && !EhChatDoResponsavel(chat)) { Segurar("comprovantes", legenda, true); continue; }
            // The file goes with the caption when it was downloaded and still exists; otherwise
            // only the caption is sent.
            if (m.CaminhoArquivo.Length > 0 && File.Exists(m.CaminhoArquivo)) host.EnviarArquivoRodada(chat, "Comprovantes", m.CaminhoArquivo, legenda);
            else EnviarPara(chat, "Comprovantes", legenda);
        }
        Registrar($"{quem} mandou um comprovante → encaminhei{(cp.Valor.Length > 0 ? " (" + cp.Valor + ")" : "")}.");
    }

    #endregion

    #region Planilha do dia (complemento e repetição)

    /// <summary>
    /// Searches with the order's delivery date, not today.
    /// </summary>
    private (string, string)? LocalizarPlanilha(Ordem o) => PedidoServico.LocalizarPlanilhaDoCliente(o.Cliente, o.Entrega);

    private static DadosPlanilha LerPlanilha(string caminho, string aba, int cliente) => PedidoServico.Ler(caminho, aba, cliente);

    /// <summary>
    /// Each line of the order becomes an "add" adjustment.
    /// </summary>
    private (List<(int codigo, string acao, double quantidade)> ajustes, List<string> descricao, string erro) AjustesDaOrdem(Ordem o) =>
        InterpretarAjustes(o.Cliente, o.Linhas.Select(l => new Ajuste("add", l)).ToList(), o.Entrega);

    /// <summary>O produto já está na linha do cliente com quantidade.</summary>
    private static bool JaNaPlanilha(DadosPlanilha atual, (int codigo, string acao, double quantidade) a) =>
        atual.Valores.TryGetValue(a.codigo, out double q) && q > 0;

    private static string AplicarAjustes(string caminho, string aba, Ordem o, List<(int codigo, string acao, double quantidade)> ajustes, HashSet<int> validos, List<string> mudou)
    {
        // The list of changes that AjustarPlanilha reports is appended to mudou, a null list
        // adding nothing. Its result string is returned unchanged.
        string r = PedidoServico.AjustarPlanilha(caminho, aba, o.Cliente, ajustes.Select(a => (a.codigo, a.acao, a.quantidade)).ToList(), validos, out var m);
        mudou.AddRange(m ?? new List<string>());
        return r;
    }

    private (Dictionary<int, HistProduto>, List<GetProdutos>, List<ProdutoInfo>, Client) LerHistoricoParaRepetir(ClienteRodada c, DateTime fim)
    {
        var cli = ClienteRepository.LoadCliente(c.Codigo);
        // The same blank-client fallback as the order window: an Id of 0 gets a client with the
        // requested code.
        if (cli.Id == 0) cli = new Client { Id = c.Codigo, Nome = "", ConversionData = new() };
        return (PedidoServico.Historico(c.Codigo, fim), PedidoServico.CarregarProdutosComSinonimos(), PedidoServico.CarregarProdutosInfo(), cli);
    }

    /// <summary>
    /// An empty history is passed, so the match rests only on the text and the catalog.
    /// </summary>
    private List<LinhaPedido> ProdutosDoTexto(string texto, List<GetProdutos> produtos, List<ProdutoInfo> info, Client cli) =>
        PedidoServico.Interpretar(texto, cli, produtos, info, new Dictionary<int, HistProduto>());

    #endregion

    #region Promoções (tabela Promocao)

    /// <summary>As promoções que ainda valem (semanais, ou com o fim de hoje em diante) dos clientes.</summary>
    private static List<LinhaPromo> PromocoesAtivas(IEnumerable<int> clientes)
    {
        // Duplicates are removed. An empty list returns an empty result without querying.
        var ids = clientes.Distinct().ToList();
        var lista = new List<LinhaPromo>();
        if (ids.Count == 0) return lista;
        // The int codes are joined into the IN list. Weekly rows are always returned, dated ones
        // only when Final is today or later, ordered by client and then start.
        var t = Consultar("select Id, IdCliente, Precos, coalesce(DiasSemana,'') Dias, Inicio, Final from Promocao where IdCliente in (" +
                          string.Join(",", ids) + ") and (coalesce(DiasSemana,'') <> '' or Final >= @hoje) order by IdCliente, Inicio",
                          new MySqlParameter("@hoje", DateTime.Today));
        foreach (DataRow r in t.Rows)
        {
            JsonPromocao json;
            // Unreadable Precos JSON becomes an empty JsonPromocao instead of stopping the whole
            // list.
            try { json = System.Text.Json.JsonSerializer.Deserialize<JsonPromocao>(Convert.ToString(r["Precos"]) ?? "") ?? new JsonPromocao(); }
            catch { json = new JsonPromocao(); }
            // A non-date Inicio or Final, such as a NULL, becomes DateTime.MinValue.
            lista.Add(new LinhaPromo(Convert.ToInt32(r["Id"]), Convert.ToInt32(r["IdCliente"]), Convert.ToString(r["Dias"]) ?? "",
                r["Inicio"] is DateTime i ? i.Date : DateTime.MinValue, r["Final"] is DateTime f ? f.Date : DateTime.MinValue, json));
        }
        return lista;
    }

    /// <summary>
    /// The serialized JSON goes through Tela.Sql before being placed inside the quoted literal of
    /// the SQL text.
    /// </summary>
    private static string PrecosDaPromo(int cliente, IEnumerable<ProdutosJson> prods) =>
        Tela.Sql(System.Text.Json.JsonSerializer.Serialize(new JsonPromocao { IdCliente = cliente, Produtos = prods.ToList() }));

    /// <summary>
    /// A weekly promotion stores its weekday codes; a dated one stores Inicio and Final as
    /// yyyy-MM-dd.
    /// </summary>
    private static string SqlNovaPromo(int cliente, List<ProdutosJson> prods, QuandoP q) => q.Semanal
        ? $"insert into Promocao(IdCliente,Precos,DiasSemana)value({cliente},'{PrecosDaPromo(cliente, prods)}','{Tela.Sql(q.Dias)}');"
        : $"insert into Promocao(IdCliente,Precos,Inicio,Final)value({cliente},'{PrecosDaPromo(cliente, prods)}','{q.De:yyyy-MM-dd}','{q.Ate:yyyy-MM-dd}');";

    private static string SqlAtualizaPromo(LinhaPromo l, IEnumerable<ProdutosJson> prods, QuandoP? adiar = null)
    {
        // Without adiar, only Precos changes. Weekly sets the weekday codes and puts FimSemana in
        // both dates; dated clears the codes and writes the new range.
        string quando = adiar == null ? ""
            : adiar.Semanal ? $",DiasSemana='{Tela.Sql(adiar.Dias)}',Inicio='{FimSemana}',Final='{FimSemana}'"
            : $",DiasSemana='',Inicio='{adiar.De:yyyy-MM-dd}',Final='{adiar.Ate:yyyy-MM-dd}'";
        return $"update Promocao set Precos='{PrecosDaPromo(l.IdCliente, prods)}'{quando} where Id = {l.Id};";
    }

    /// <summary>PROMOCAO do responsável: ver, criar, alterar ou tirar; o que muda espera o "sim".</summary>
    private bool PromocaoResp(Conversas cv, ComandoResp cmd, string texto)
    {
        string chat = cv.Id;
        JObject o = cmd.Consulta ?? new JObject();
        string acao = AcaoDoComando(o, texto);
        string tn = InterpretadorPedido.Norm(texto ?? "");
        var lista = ListaClientes();
        List<(int Cod, string Nome)> clientes;
        string nomeAlvo;
        bool todos = o["todos"] is JToken tt && (tt.Type == JTokenType.Boolean ? (bool)tt : Txt(tt) == "true");
        // The target is chosen in this order: all clients, a network, a route, or else a single
        // client.
        if (todos) { clientes = lista.Select(x => (x.Codigo, x.Apelido)).ToList(); nomeAlvo = "todos"; }
        else if (Txt(o["rede"]).Length > 0)
        {
            var (ok, rede, _) = RedeCitada(o, cmd.Cliente, texto, chat);
            // An unresolved network stops here without a message of its own.
            if (!ok || rede == null) return true;
            var t = Consultar("select codigo, apelido from clientes where IdRede = @r", new MySqlParameter("@r", rede.Id));
            clientes = t.Rows.Cast<DataRow>().Select(r => (Convert.ToInt32(r["codigo"]), Convert.ToString(r["apelido"]) ?? "")).ToList();
            nomeAlvo = "rede " + rede.Nome;
        }
        else if (Txt(o["rota"]).Length > 0)
        {
            string rn = InterpretadorPedido.Norm(Txt(o["rota"]));
            // An exact normalized route name wins; otherwise the first route whose name contains
            // it.
            var rota = BrinoNor.Conf.Config.ListRotasClientes.FirstOrDefault(x => InterpretadorPedido.Norm(x.Nome) == rn)
                       ?? BrinoNor.Conf.Config.ListRotasClientes.FirstOrDefault(x => InterpretadorPedido.Norm(x.Nome).Contains(rn));
            if (rota == null) { EnviarPara(chat, "Responsável", $"🤔 Não achei a rota \"{Txt(o["rota"])}\"."); return true; }
            var t = Consultar("select codigo, apelido from clientes where rota = @r", new MySqlParameter("@r", rota.Id));
            clientes = t.Rows.Cast<DataRow>().Select(r => (Convert.ToInt32(r["codigo"]), Convert.ToString(r["apelido"]) ?? "")).ToList();
            nomeAlvo = "rota " + rota.Nome;
        }
        else
        {
            // Code 0 means no client was resolved, so the command stops.
            int cod = ClienteDoResponsavel(cmd.Cliente, texto, chat);
            if (cod == 0) return true;
            clientes = new() { (cod, NomeDoCliente(cod)) };
            nomeAlvo = NomeDoCliente(cod);
        }
        if (clientes.Count == 0) { EnviarPara(chat, "Responsável", $"🔎 Nenhum cliente em {nomeAlvo}."); return true; }

        // quando vale: dias da semana, ou um período; sem dizer, o próximo dia de entrega
        var dias = o["dias"] is JArray da ? da.Select(x => Txt(x).ToUpperInvariant()).Where(x => SiglasDia.Contains(x)).Distinct().ToList() : new List<string>();
        // "ate" falls back to "de", then "de" to "ate", so one date gives a one-day range.
        DateTime? de = DataDoComando(Txt(o["de"])), ate = DataDoComando(Txt(o["ate"])) ?? de;
        de ??= ate;
        // citou records whether any weekday or date was given.
        bool citou = dias.Count > 0 || de.HasValue;
        DateTime d1 = de ?? DiaPadraoDaVenda(), d2 = ate ?? d1;
        // A reversed range is swapped: 20 to 15 becomes 15 to 20.
        if (d2 < d1) (d1, d2) = (d2, d1);
        // Weekday codes follow the SiglasDia order, not the order in which they were said.
        var q = new QuandoP(string.Join(",", SiglasDia.Where(dias.Contains)), d1, d2, citou, "");

        // Viewing applies when the action starts with "ver" or the text asks, for example with
        // "quais", "mostra" or any "?".
        if (acao.StartsWith("ver") || Regex.IsMatch(tn, @"\b(quais|qual|mostra\w*|lista\w*|consulta\w*|tem promoc\w*|que valem|valendo)\b|\?"))
            return VerPromocoes(cv, clientes.Select(c => (c.Cod, c.Nome)).ToList(), nomeAlvo, q, texto, o);

        // Products are matched using the first target client's code.
        var achados = ProdutosCitados(clientes[0].Cod, cmd.Produtos.Select(p => (p.Codigo, p.Quantidade)).ToList(), out var naoAchei);
        var prods = new List<(int Id, string Nome, decimal Preco)>();
        // Each product needs a positive price from its own text. For remove actions a missing
        // price is accepted as 0; otherwise the product is reported as "(sem preço)".
        foreach (var a in achados)
            if (NumeroDe(a.Trecho) is decimal preco && preco > 0) prods.Add((a.Codigo, a.Nome, preco));
            else if (!(acao.StartsWith("tir") || acao.StartsWith("cancel") || acao.StartsWith("remov"))) naoAchei.Add(a.Nome + " (sem preço)");
            else prods.Add((a.Codigo, a.Nome, 0m));
        if (naoAchei.Count > 0) { EnviarPara(chat, "Responsável", "🤔 Não entendi: " + string.Join(", ", naoAchei) + ". Mande de novo com o produto e o preço."); return true; }

        // The plan is chosen by action prefix: remove, change, or else create, which needs at
        // least one product.
        var (resposta, executar) = acao.StartsWith("tir") || acao.StartsWith("cancel") || acao.StartsWith("remov") ? PlanoTirar(clientes, nomeAlvo, prods, q)
            : acao.StartsWith("alter") || acao.StartsWith("mud") ? PlanoAlterar(clientes, nomeAlvo, prods, q)
            : prods.Count == 0 ? ("🤔 Quais produtos e preços entram na promoção?", null)
            : PlanoCriar(clientes, nomeAlvo, prods, q);
        if (executar == null) { EnviarPara(chat, "Responsável", resposta); return true; }
        // Stored by chat, so a newer plan in the same chat replaces the one still waiting for the
        // reply.
        promoPendente[chat] = new PromoPendente { Resumo = resposta, OQue = "gravar a promoção", Gravar = executar, Em = DateTime.Now };
        EnviarPara(chat, "Responsável", resposta + "\n\nResponda *SIM* para gravar ou *NÃO* para descartar.");
        return true;
    }

    #endregion

    #region Consulta, compra e venda pelo responsável

    /// <summary>CONSULTA: lista de clientes, pedidos ou produtos com os filtros da mensagem.</summary>
    private bool ConsultaResp(string chat, ComandoResp cmd, string texto, Conversas cv)
    {
        JObject o = cmd.Consulta ?? new JObject();
        var f = LerFiltro(o, cmd);
        var filtros = new List<string>();
        string? w = WherePedidos(f, texto, chat, filtros, out var prods, o);
        // A null filter stops the query without a message of its own.
        if (w == null) return true;
        string titulo = Periodo(f) + (filtros.Count > 0 ? " — " + string.Join(", ", filtros) : "");
        string resposta;
        try
        {
            // The products view applies when asked for or when products were named. The detailed
            // variant sends its own answer, and its result is returned.
            if (f.Ver == "produtos" || prods.Count > 0)
            {
                if (PedeDetalhado(o, texto)) return ConsultaProdutosDetalhada(cv, chat, f, w, prods, titulo, texto, o);
                resposta = ConsultaProdutos(f, w, prods, titulo);
            }
            else if (f.Ver == "clientes") resposta = ConsultaClientes(f, w, titulo, f.Compra ? "fornecedor" : "cliente");
            else resposta = ConsultaPedidos(f, prods.Count > 0 ? PorProduto(w, prods) : w, titulo);
        }
        catch (Exception ex) { resposta = "⚠️ Não consegui consultar: " + Simplificar(ex); }
        EnviarPara(chat, "Responsável", resposta);
        Registrar($"Responsável consultou {(f.Compra ? "compras" : "vendas")} {titulo}.");
        return true;
    }

    /// <summary>COMPRA/VENDA numa frase: grava o pedido (compra do fornecedor ou venda ao cliente) com os itens e preços ditos.</summary>
    private bool CompraVendaResp(Conversas cv, ComandoResp cmd, string texto, bool compra)
    {
        string chat = cv.Id;
        int pessoa; string nome;
        // Purchases resolve a supplier, sales a client; code 0 stops the command.
        if (compra) { (pessoa, nome) = FornecedorDoResponsavel(cmd.Cliente, texto, chat); if (pessoa == 0) return true; }
        else { pessoa = ClienteDoResponsavel(cmd.Cliente, texto, chat); if (pessoa == 0) return true; nome = NomeDoCliente(pessoa); }
        var itens = ItensDoComando(cmd);
        if (itens.Count == 0) { EnviarPara(chat, "Responsável", "🤔 Quais produtos e quantidades?"); return true; }
        var achados = ProdutosDosItens(pessoa, compra, itens, out var naoAchei);
        if (naoAchei.Count > 0) { EnviarPara(chat, "Responsável", "🤔 Não achei o produto " + string.Join(", ", naoAchei) + "."); return true; }
        var linhas = new List<(int Cod, string Nome, decimal Qtd, decimal? Preco)>();
        foreach (var (cod, pnome, src) in achados)
        {
            // Every item needs a positive quantity; the first missing one stops everything with a
            // question.
            if (src.Quant is not decimal q || q <= 0) { EnviarPara(chat, "Responsável", $"🤔 Quanto de {pnome}?"); return true; }
            // A non-empty reason rejects the price. A null price without a reason is filled from
            // the tables when the items are written.
            decimal? preco = PrecoDaMensagem(src.PrecoTxt, texto, out string motivo);
            if (motivo.Length > 0) { EnviarPara(chat, "Responsável", $"🤔 {pnome}: {motivo}."); return true; }
            linhas.Add((cod, pnome, q, preco));
        }
        DateTime dia = DataDoComando(cmd.Data) ?? DateTime.Today;
        string ped = compra ? "comprasped" : "vendasped", ite = compra ? "comprasitens" : "vendasitens", quem = compra ? "IdForn" : "IdCliente",
               data = compra ? "DataCompra" : "DataVenda";
        int codigo;
        try
        {
            using var con = new MySqlConnection(MySql.ender_mysql);
            con.Open();
            // The header and items share one transaction. An exception before Commit disposes it
            // uncommitted, so none of the rows stay.
            using var tr = con.BeginTransaction();
            // Null parameters are sent as DBNull. ExecuteScalar returns the first column of the
            // first row, or null.
            object? Exec(string sql, params (string, object?)[] ps)
            {
                using var c = new MySqlCommand(sql, con, tr);
                foreach (var (n, v) in ps) c.Parameters.AddWithValue(n, v ?? DBNull.Value);
                return c.ExecuteScalar();
            }
            // DataVenc gets the same date. last_insert_id in the same batch returns the new header
            // code.
            codigo = Convert.ToInt32(Exec($"insert into {ped} ({quem}, {data}, DataVenc) values (@p, @d, @d); select last_insert_id()", ("@p", pessoa), ("@d", dia)));
            foreach (var l in linhas)
            {
                // Without a stated price, a purchase uses the product price; a sale uses the
                // client's price, then the product price, then 0.
                object? preco = l.Preco ?? (compra ? Exec("select coalesce((select preco from produtos where codigo=@c), 0)", ("@c", l.Cod))
                    : Exec("select coalesce((select Preco from precosclientes where IdCliente=@p and IdProd=@c limit 1), (select preco from produtos where codigo=@c), 0)", ("@p", pessoa), ("@c", l.Cod)));
                Exec($"insert into {ite} (Codigo, IdProd, Quant, Preco) values (@v, @c, @q, @pr)", ("@v", codigo), ("@c", l.Cod), ("@q", l.Qtd), ("@pr", preco));
            }
            // VlNota is the sum of Quant*Preco: 2 at 10 plus 3 at 5 gives 35.
            Exec($"update {ped} set VlNota=(select coalesce(sum(Quant*Preco),0) from {ite} where Codigo=@v) where Codigo=@v", ("@v", codigo));
            tr.Commit();
        }
        catch (Exception ex)
        {
            EnviarPara(chat, "Responsável", $"⚠️ Não consegui gravar a {(compra ? "compra" : "venda")}: {Simplificar(ex)}");
            return true;
        }
        // Quantities use "0.##" in pt-BR, so 2.5 shows as "2,5". The price appears only when one
        // was stated.
        string desc = string.Join("\n", linhas.Select(l => $"• {l.Qtd.ToString("0.##", Tela.PtBr)} {l.Nome}" + (l.Preco is decimal p ? " a " + Reais(p) : "")));
        EnviarPara(chat, "Responsável", $"✅ {(compra ? "Compra" : "Venda")} nº {codigo} de {nome} ({dia:dd/MM}) gravada:\n{desc}");
        Registrar($"Responsável lançou a {(compra ? "compra" : "venda")} nº {codigo} de {nome}: {linhas.Count} item(ns).");
        return true;
    }

    #endregion

    #region Cotação dos fornecedores

    /// <summary>
    /// Matches a whole line made of: a name without digits containing three letters in a row;
    /// separators; an optional "r$"; a price of up to five digits and up to two decimals; an
    /// optional unit. "tomate - 12,50 cx" gives tomate, 12,50, cx.
    /// </summary>
    private static readonly Regex RxLinhaDePreco = Rx(@"^\s*(?<prod>[^\d\n]*[a-zà-ú]{3}[^\d\n]*?)[\s\-:=…\.]*(r\$\s*)?(?<preco>\d{1,5}(?:[.,]\d{1,2})?)\s*(?<un>reais|real|cx|kg|un|dz|mc|sc)?\s*$");

    /// <summary>Com a cotação ligada, lê as tabelas de preço que os fornecedores mandaram (texto, foto, PDF ou planilha) e grava na planilha da cotação do dia.</summary>
    private async Task ProcessarCotacao()
    {
        if (!Config.CotacaoLigada) return;
        var fornecedores = FornecedoresComCelular();
        if (Config.CotacaoFornecedores.Count > 0) fornecedores = fornecedores.Where(f => Config.CotacaoFornecedores.Contains(f.codigo)).ToList();
        // The later of when the quote was switched on and the start of today, in Unix seconds.
        long desde = Math.Max(Config.CotacaoLigadaEm, new DateTimeOffset(DateTime.Today).ToUnixTimeSeconds());
        foreach (var (codigo, nome, celular) in fornecedores)
        {
            string dig = PedidoServico.SoDigitos(celular);
            // Numbers with fewer than 8 digits are skipped. Chats are matched on the last 8
            // digits, so a differing country or area prefix still matches.
            if (dig.Length < 8) continue;
            var msgs = host.Cache.Conversas.Values.Where(v => !v.EhGrupo && PedidoServico.SoDigitos(v.Numero).EndsWith(dig[^8..]))
                .SelectMany(v => v.Mensagens).Where(m => !m.Minha && m.Timestamp >= desde && !Dia.CotacaoLidas.Contains(m.Id))
                .OrderBy(m => m.Timestamp).ToList();
            foreach (var m in msgs)
            {
                string texto = m.Mensagem ?? "";
                if (EhArquivoDeTabela(m))
                {
                    // A failed download is skipped without being marked read, so it is tried again
                    // on the next run.
                    if (!await host.BaixarMidiaRodada(m) || m.CaminhoArquivo.Length == 0 || !File.Exists(m.CaminhoArquivo)) continue;
                    using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(90));
                    texto = await Transcricao.Transcrever(m.CaminhoArquivo, m.MimeType, "Tabela de preços de um fornecedor de hortifruti: escreva uma linha por produto, no formato \"produto - preço\".",
                        m.Tipo == TipoMensagem.Imagem, cts.Token);
                }
                else if (m.Tipo != TipoMensagem.Texto || !PareceTabela(texto))
                {
                    // Other non-text messages, and texts that do not look like a table, are
                    // skipped unmarked.
                    continue;
                }
                var itens = PrecosDoTexto(texto);
                // The message is marked and saved before prices are written, even when no price
                // line was found, so it is not read again.
                Dia.CotacaoLidas.Add(m.Id);
                SalvarDia();
                if (itens.Count == 0) continue;
                int gravados = BrinoNor.PlanilhaOnline.CotacaoPlanilha.SalvarPrecos(DateTime.Today, codigo, nome, itens);
                BrinoNor.PlanilhaOnline.CotacaoPlanilha.Atualizar(DateTime.Today);
                Registrar($"📊 Cotação: {nome} mandou {gravados} preço(s).");
            }
        }
    }

    /// <summary>As linhas "produto - preço" do texto, ligadas ao cadastro pelo nome ou sinônimo.</summary>
    private List<(int IdProd, string Produto, double Preco, string Unidade)> PrecosDoTexto(string texto)
    {
        var produtos = ProdutosDaCotacao();
        var itens = new List<(int, string, double, string)>();
        foreach (string l in (texto ?? "").Replace("\r", "").Split('\n'))
        {
            var m = RxLinhaDePreco.Match(l);
            if (!m.Success || NumeroDe(m.Groups["preco"].Value) is not decimal preco) continue;
            // Trims the separators the lazy name group may leave, such as a trailing " -".
            string prod = m.Groups["prod"].Value.Trim(' ', '-', ':', '=', '.', '*', '•');
            string chave = ChaveNome(prod);
            // Compares names and synonyms by ChaveNome. An unmatched line is still kept, with the
            // default code of the search result.
            var achado = produtos.FirstOrDefault(p => ChaveNome(p.pesquisa) == chave || p.sinonimos.Any(s => ChaveNome(s) == chave));
            itens.Add((achado.codigo, prod, (double)preco, m.Groups["un"].Value));
        }
        return itens;
    }

    #endregion

    /// <summary>O pedido que uma loja já tem na planilha do dia.</summary>
    private static class LojaPedidos
    {
        /// <summary>Motivo de a loja não valer para o dia (sem linha na planilha), ou null.</summary>
        public static string? LojaErrada(int remetente, int loja, DateTime dia) =>
            PedidoServico.LocalizarPlanilhaDoCliente(loja, dia) == null ? "a loja não está na planilha do dia" : null;

        /// <summary>Os produtos com quantidade na linha da loja.</summary>
        public static List<KeyValuePair<int, double>> LerPedido(int remetente, int loja, DateTime dia)
        {
            var onde = PedidoServico.LocalizarPlanilhaDoCliente(loja, dia);
            // Without a row in the day's sheet the list is empty; otherwise only products with a
            // positive quantity are returned.
            if (onde == null) return new();
            return PedidoServico.Ler(onde.Value.arq, onde.Value.aba, loja).Valores.Where(v => v.Value > 0).ToList();
        }
    }
}
