/*
 * Fills in the missing piece of a pending vehicle expense from WhatsApp replies: a vehicle,
 * expense type or place, found by code or name or newly registered. It then writes the expense
 * row. It also works out which store a resent or unnamed order list belongs to. The
 * GastoPendente's Falta value picks the table, the column (nome for vehicles, descricao otherwise)
 * and the fields that GuardarNoGasto fills. Store choice weighs three things: titles in recent
 * messages, which stores already have an order that day, and a score comparing the list's
 * quantities with each store's history. MesclarListaRepetida turns a resent list into per-product
 * corrections of a saved order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

internal sealed partial class RodadaGestor
{
    /// <summary>
    /// Looks up the code directly. It returns false when the query fails or finds no row, and p is
    /// left unchanged. Column 1 is nome for vehicles and descricao for the others, so either fills
    /// the stored name.
    /// </summary>
    bool PorCodigoGasto(GastoPendente p, int cod)
    {
        DataTable t = p.Falta == "veiculo"
            ? MySql.ReadMySql($"select codigo, nome from veiculos where codigo = {cod}", 0)
            : MySql.ReadMySql($"select codigo, descricao from {TabelaDoGasto(p.Falta)} where codigo = {cod}", 0);
        if (MySql.Error || t.Columns.Count == 0 || t.Rows.Count == 0) return false;
        GuardarNoGasto(p, cod, Convert.ToString(t.Rows[0][1])?.Trim() ?? "");
        return true;
    }

    /// <summary>
    /// Vehicles are matched by name or by plate, and only an unambiguous result counts. The limit
    /// of 3 is enough to see that more than one row matched. Other kinds load the whole table and
    /// let AcharCadastro pick the row.
    /// </summary>
    bool PorNomeGasto(GastoPendente p, string nome)
    {
        if (p.Falta == "veiculo")
        {
            string alvo = AutoComplete.Esc(nome);
            // A one-character search would match almost any vehicle with like '%x%', so it is
            // treated as no match.
            if (alvo.Length < 2) return false;
            // Dashes are removed from the stored plate, and dashes and spaces from the typed one.
            // For example, "ABC-1D23" and "ABC 1D23" both become ABC1D23 and match a plate stored
            // as "ABC-1D23".
            DataTable t = MySql.ReadMySql($"select codigo, nome from veiculos where nome like '%{alvo}%' or replace(placa,'-','') like '%{AutoComplete.Esc(nome.Replace("-", "").Replace(" ", ""))}%' order by nome limit 3", 0);
            // Zero rows, or two or three rows, both return false, so the caller can ask again
            // instead of guessing.
            if (MySql.Error || t.Columns.Count == 0 || t.Rows.Count != 1) return false;
            GuardarNoGasto(p, Convert.ToInt32(t.Rows[0]["codigo"]), Convert.ToString(t.Rows[0]["nome"])?.Trim() ?? "");
            return true;
        }
        DataTable cad = MySql.ReadMySql("select codigo, descricao from " + TabelaDoGasto(p.Falta) + " order by descricao", 0);
        if (MySql.Error || cad.Columns.Count == 0) return false;
        DataRow hit = AcharCadastro(cad, nome, false);
        if (hit == null) return false;
        GuardarNoGasto(p, Convert.ToInt32(hit["codigo"]), Convert.ToString(hit["descricao"])?.Trim() ?? "");
        return true;
    }

    /// <summary>
    /// Any Falta other than "veiculo" or "tipo" fills the place fields.
    /// </summary>
    static void GuardarNoGasto(GastoPendente p, int cod, string nome)
    {
        switch (p.Falta)
        {
            case "veiculo": p.Veiculo = cod; p.NomeVeiculo = nome; break;
            case "tipo": p.Tipo = cod; p.NomeTipo = nome; break;
            default: p.Local = cod; p.NomeLocal = nome; break;
        }
    }

    // Cadastrar sem número de lista: "cadastrar o GOL" / "cadastrar o tipo LAVAGEM" / "...placa ABC1D23". Se já existe com o mesmo nome, usa o que está lá
    string CadastrarDoGasto(GastoPendente p, string resto)
    {
        // tira artigos e a palavra do que falta ("o tipo LAVAGEM", "o veiculo")
        resto = Regex.Replace(resto, @"^(?:(?:o|a|um|uma|esse|essa|este|esta|ele|ela|como|novo|nova|tipo|local|lugar|veiculo|veículo|carro|caminhao|caminhão|gasto)\b[\s:,-]*)+", "", RegexOptions.IgnoreCase).Trim(' ', ':', '-', ',', '"', '\'');
        // The plate is only looked for when a vehicle is missing; for other kinds it stays empty.
        string placa = "";
        if (p.Falta == "veiculo")
        {
            // The keyword form allows a space or dash inside the plate. For example, "placa abc
            // 1d23" captures "abc 1d23", which becomes ABC1D23.
            Match mp = Regex.Match(resto, @"\bplaca\s*:?\s*([A-Za-z]{3}-?\s?\d[A-Za-z0-9]\d{2})\b", RegexOptions.IgnoreCase);
            // The fallback without the word "placa" allows only an optional dash, so a bare "ABC
            // 1D23" is not taken as a plate.
            if (!mp.Success) mp = Regex.Match(resto, @"\b([A-Za-z]{3}-?\d[A-Za-z0-9]\d{2})\b"); // placa também sem a palavra "placa"
            if (mp.Success)
            {
                placa = mp.Groups[1].Value.Replace(" ", "").Replace("-", "").ToUpperInvariant();
                // Cuts the matched plate out of the text and drops any leftover word "placa". For
                // example, "GOL placa ABC1D23" leaves "GOL" as the vehicle name.
                resto = (resto[..mp.Index] + resto[(mp.Index + mp.Length)..]).Replace("placa", "", StringComparison.OrdinalIgnoreCase).Trim(' ', ':', '-', ',');
            }
        }
        string bruto = p.Falta == "veiculo" ? p.SugestaoVeiculo : p.Falta == "tipo" ? p.SugestaoTipo : p.SugestaoLocal; // "cadastrar" sozinho aceita a sugestão pendente
        // Collapses repeated whitespace and uppercases the text, so the name compares the same way
        // the lookup below uppercases the stored column.
        string desc = Regex.Replace(resto.Length > 0 ? resto : bruto, @"\s+", " ").Trim().ToUpperInvariant();
        if (desc.Length > MaxNotasNaLista) desc = desc[..MaxNotasNaLista].Trim();
        // A vehicle name needs at least 2 letters and other kinds need 3. Otherwise the user is
        // asked for the name. A non-empty return is a message to send, while "" means p was
        // filled.
        if (desc.Count(char.IsLetter) < (p.Falta == "veiculo" ? 2 : 3))
            return $"🤔 Qual é o nome do {NomeFalta(p.Falta)}? Ex.: \"cadastrar {(p.Falta == "veiculo" ? "GOL" : p.Falta == "tipo" ? "LAVAGEM" : "AUTO POSTO MODELO")}\".";
        string col = p.Falta == "veiculo" ? "nome" : "descricao";
        string tab = TabelaDoGasto(p.Falta);
        // se já existe com o mesmo nome, usa o que está lá
        DataTable ja = MySql.ReadMySql($"select codigo from {tab} where upper(trim({col})) = '{Tela.Sql(desc)}' limit 1", 0);
        if (MySql.Error || ja.Columns.Count == 0) return "⚠️ Erro ao ler o cadastro de " + NomeFalta(p.Falta) + ".";
        if (ja.Rows.Count > 0)
        {
            // An existing record is taken as is; nothing is inserted or logged.
            GuardarNoGasto(p, Convert.ToInt32(ja.Rows[0][0]), desc);
            return "";
        }
        bool ok = p.Falta == "veiculo"
            ? MySql.WriteMySql($"insert into veiculos(nome,placa,codExterno,cor) values('{Tela.Sql(desc)}','{Tela.Sql(placa)}','','')", 0)
            : MySql.WriteMySql($"insert into {tab}(Descricao) values('{Tela.Sql(desc)}')", 0);
        if (!ok) return "⚠️ Não consegui cadastrar o " + NomeFalta(p.Falta) + " (erro no banco).";
        // The insert gives back no code, so the highest code carrying this exact name is read back
        // as the new one.
        DataTable novo = MySql.ReadMySql($"select max(codigo) from {tab} where upper(trim({col})) = '{Tela.Sql(desc)}'", 0);
        // The row is already inserted here, but p stays unfilled, so the user is asked to pick by
        // list number.
        if (MySql.Error || novo.Columns.Count == 0 || novo.Rows.Count == 0 || novo.Rows[0][0] == DBNull.Value)
            return "⚠️ Cadastrei, mas não consegui ler o código do " + NomeFalta(p.Falta) + ". Mande o número da lista.";
        int novoCod = Convert.ToInt32(novo.Rows[0][0]);
        GuardarNoGasto(p, novoCod, desc);
        Registrar($"Responsável cadastrou pelo WhatsApp o {NomeFalta(p.Falta)} {desc}{(placa.Length > 0 ? " (placa " + placa + ")" : "")} — código {novoCod}.");
        return "";
    }

    void GravarGastoVeiculo(string chat, GastoPendente p)
    {
        // A missing vehicle, type or place is written as 0, and a place of 0 is shown as "LOCAL
        // INDEFINIDO".
        int veic = p.Veiculo ?? 0, tip = p.Tipo ?? 0, loc = p.Local ?? 0;
        string locNome = loc > 0 ? p.NomeLocal : "LOCAL INDEFINIDO";
        // Invariant culture keeps the decimal point a dot in the SQL value whatever the machine's
        // locale is.
        string val = p.Valor.ToString(CultureInfo.InvariantCulture);
        bool ok = MySql.WriteMySql($"insert into GastosVeiculos(CodVeiculo,CodGasto,Codlocal,valor,Data,Pago) values({veic},{tip},{loc},{val},'{p.Data:yyyy-MM-dd}',{p.Pago})", 0);
        if (!ok) { EnviarPara(chat, "Responsável", "⚠️ Não consegui lançar o gasto (erro no banco)."); return; }
        // Finds the new row's number from the highest code matching vehicle, type, value and date.
        // If that read gives nothing, the confirmation leaves out the number and the undo hint.
        DataTable x = MySql.ReadMySql($"select max(codigo) c from gastosveiculos where CodVeiculo = {veic} and CodGasto = {tip} and valor = {val} and Data = '{p.Data:yyyy-MM-dd}'", 0);
        string num = x.Columns.Count > 0 && x.Rows.Count > 0 ? Convert.ToString(x.Rows[0]["c"]) ?? "" : "";
        EnviarPara(chat, "Responsável", $"✅ Gasto de veículo lançado{(num.Length > 0 ? " (nº " + num + ")" : "")}:\n{p.NomeVeiculo} — {p.NomeTipo} — {locNome}\n{BrinoNor.Impressao.EstiloDoc.Moeda(p.Valor)} — {p.Data:dd/MM/yyyy} — {(p.Pago ? "PAGO" : "PENDENTE")}"
            + (num.Length > 0 ? "\nSe lancei errado: \"apaga o gasto de veículo " + num + "\"" : ""));
        Registrar($"Responsável lançou gasto de veículo: {p.NomeVeiculo} {p.NomeTipo} {BrinoNor.Impressao.EstiloDoc.Moeda(p.Valor)} ({p.Data:dd/MM}){(num.Length > 0 ? " nº " + num : "")}.");
    }

    /// <summary>
    /// Cliente reenvia a lista inteira com correções: se a interpretação só acrescenta itens (sem excluir/substituir), aplica o reenvio em cima do pedido já gravado — acrescenta os itens ausentes, corrige as quantidades diferentes e mantém as que batem
    /// </summary>
    private static (List<(int Codigo, string Acao, double Qtd)> Ajustes, List<string> Preview, string Aud)? MesclarListaRepetida(
        Dictionary<int, double> atual, List<(int Codigo, string Acao, double Qtd)> ajustes, string texto)
    {
        if (atual.Count == 0 || ajustes.Count == 0) return null;
        if (ajustes.Any(a => a.Acao != "add")) return null; // excluir/substituir não é "enviar a lista de novo"
        if (RxPalavraDeMudanca.IsMatch(InterpretadorPedido.Norm(texto ?? ""))) return null; // palavra de mudança no texto: não é lista repetida
        // A list whose quantities are all zero or below is not taken as a resend.
        if (!ajustes.Any(a => a.Qtd > 0)) return null;
        var nomes = new Dictionary<int, string>();
        // TryAdd keeps the first name seen for a code, because the synonym list can repeat a
        // product.
        foreach (var p in PedidoServico.CarregarProdutosComSinonimos()) nomes.TryAdd(p.Codigo, p.Nome);
        string NomeDe(int c) => nomes.TryGetValue(c, out string? n) ? n : "item " + c;
        var novos = new List<(int, string, double)>();
        var det = new List<string>();
        var mant = new List<string>();
        var acres = new List<string>();
        var trocas = new List<string>();
        // Lines for the same product are summed first. For example, "2 alface" plus "1 alface"
        // gives 3: a saved 3 is kept, a saved 2 becomes "definir" 3 with "alface 2 → 3", and an
        // unsaved product is added. Saved products missing from the resend get no adjustment, so
        // they stay in the order.
        foreach (var g in ajustes.GroupBy(a => a.Codigo))
        {
            double tot = g.Sum(a => a.Qtd);
            if (atual.TryGetValue(g.Key, out double pedida) && pedida > 0)
            {
                // mesma quantidade do pedido gravado: mantém; diferente: corrige
                if (QuaseIgual(pedida, tot)) mant.Add(LinhaPedido.Fmt(tot) + " " + NomeDe(g.Key));
                else { novos.Add((g.Key, "definir", tot)); det.Add(NomeDe(g.Key) + ": " + LinhaPedido.Fmt(tot)); trocas.Add($"{NomeDe(g.Key)} {LinhaPedido.Fmt(pedida)} → {LinhaPedido.Fmt(tot)}"); }
            }
            else { novos.Add((g.Key, "add", tot)); det.Add("+" + LinhaPedido.Fmt(tot) + " " + NomeDe(g.Key)); acres.Add(LinhaPedido.Fmt(tot) + " " + NomeDe(g.Key)); }
        }
        var fraseados = new List<string>();
        if (mant.Count > 0) fraseados.Add("mantive " + string.Join(", ", mant));
        if (acres.Count > 0) fraseados.Add("acrescentei " + string.Join(", ", acres));
        if (trocas.Count > 0) fraseados.Add("troquei " + string.Join(", ", trocas));
        // Returns the adjustments to apply, one preview line per change, and an audit sentence
        // made of the kept, added and changed phrases.
        return (novos, det, "lista reenviada: " + string.Join("; ", fraseados));
    }

    /// <summary>
    /// Loja pela lista: a loja cujo histórico cobre pelo menos 60% dos produtos, em quantidades parecidas, com folga clara sobre a segunda colocada
    /// </summary>
    private (int Loja, string Nome)? LojaPelaLista(IEnumerable<string> linhas, List<(int Codigo, string Nome, string Dono)> lojas, int codRemetente, out string porque)
    {
        porque = "";
        // Picking a store needs at least two to compare, and the code below reads the second
        // place.
        if (lojas.Count < 2) { porque = "o telefone é de uma loja só"; return null; }
        try
        {
            List<string> nao = linhas.Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
            if (nao.Count == 0) { porque = "a lista está vazia"; return null; }
            DateTime diaLif = PedidoServico.DataDoPedido();
            var prods = PedidoServico.CarregarProdutosComSinonimos();
            var info = PedidoServico.CarregarProdutosInfo();
            Client rem = ClienteRepository.LoadCliente(codRemetente);
            // An unknown sender is still interpreted with an empty client, so the list can be
            // scored.
            if (rem.Id == 0) rem = new Client { Id = codRemetente, Nome = "", ConversionData = new() };
            // soma as quantidades do mesmo produto na lista
            var o = new Dictionary<int, double>();
            foreach (LinhaPedido itp in PedidoServico.Interpretar(string.Join("\n", nao), rem, prods, info, new()))
            {
                if (itp.Codigo is not int c) continue;
                // Unrecognised lines and lines with an explicit zero are skipped. A product
                // without a clear quantity still counts, with 0.
                if (itp.NaoEncontrado || (itp.TemQuantidade && itp.Qtd == 0)) continue;
                double fin = itp.TemQuantidade && !itp.Ambiguo && itp.Final > 0 ? itp.Final : 0;
                o[c] = (o.TryGetValue(c, out double jc) ? jc : 0) + fin;
            }
            // With fewer than 3 products the comparison is too thin, so no store is chosen.
            if (o.Count < 3) { porque = $"só reconheci {o.Count} produto(s) na lista"; return null; }
            var pont = new List<(int Loja, string Nome, int Bate, double Pont)>();
            foreach (var l in lojas)
            {
                var hist = PedidoServico.Historico(l.Codigo, diaLif);
                int bate = 0;
                double soma = 0;
                foreach (var (c, qtd) in o)
                    if (hist.TryGetValue(c, out HistProduto? h) && h.Vezes >= 1) { bate++; soma += 1 + Parecida(qtd, h.MedianaGeral ?? h.UltimaQtd); }
                pont.Add((l.Codigo, l.Nome, bate, soma));
            }
            pont = pont.OrderByDescending(x => x.Pont).ToList();
            var (Loja, Nome, Bate, Pont) = pont[0];
            var segunda = pont[1];
            int qtdItens = o.Count;
            string todas = string.Join(", ", pont.Select(x => $"{x.Nome} {x.Bate}/{qtdItens}, {x.Pont:0.#} pts"));
            // The top store must have bought at least 60% of the products, rounded up. For
            // example, a list of 5 needs 3.
            if (Bate < Math.Ceiling(qtdItens * 0.6)) { porque = "nenhuma loja costuma comprar a maior parte da lista (" + todas + ")"; return null; }
            // The winner must beat second place by 30% and by 1.5 points. For example, 6.0 against
            // 4.5 passes, but 4.0 against 3.0 fails because the gap is only 1.0.
            if (Pont < segunda.Pont * 1.3 || Pont - segunda.Pont < 1.5) { porque = "as lojas têm histórico parecido para essa lista (" + todas + ")"; return null; }
            porque = $"{Nome} costuma comprar {Bate} dos {qtdItens} produtos, em quantidades parecidas ({todas})";
            return (Loja, Nome);
        }
        catch (Exception ex) { porque = "erro ao comparar com o histórico: " + ex.Message; return null; }
    }

    /// <summary>
    /// Scores how close two quantities are on a log scale, with 1 added to each. Equal values give
    /// 1. Pedida 3 against habitual 1 gives ratio 4/2, so 1 − log2/log4 = 0.5. Pedida 7 against
    /// habitual 1 gives ratio 8/2 = 4, so the score is 0.
    /// </summary>
    static double Parecida(double pedida, double? habitual)
    {
        if (pedida <= 0 || habitual is not > 0) return 0;
        double dist = Math.Abs(Math.Log((pedida + 1) / (habitual.Value + 1)));
        return Math.Max(0, 1 - dist / Math.Log(4));
    }

    /// <summary>
    /// Loja cujo apelido aparece numa linha sem números (título da lista); null se nenhuma ou mais de uma
    /// </summary>
    internal static (int Loja, string Nome)? LojaDoTitulo(string texto, List<(int Codigo, string Nome, string Dono)> lojas)
    {
        // A set, so the same store named on several lines still counts once.
        var ach = new HashSet<int>();
        foreach (string rl in (texto ?? "").Replace("\r", "").Split('\n'))
        {
            string l = rl.Trim();
            if (l.Length == 0 || l.Any(char.IsDigit)) continue; // título não tem número de quantidade
            // Words matched by RxPalavrasDeData are removed, so a date next to the store name does
            // not stop the match.
            string bn = RxPalavrasDeData.Replace(InterpretadorPedido.Norm(l), " ").Trim();
            if (bn.Length == 0 || PedidoServico.LinhaDeCortesia(bn)) continue;
            if (PedidoServico.CasarLoja(bn, lojas) is int c) ach.Add(c);
        }
        // The value from CasarLoja is used as a position in lojas to read the code and name.
        return ach.Count == 1 ? (lojas[ach.First()].Codigo, lojas[ach.First()].Nome) : null;
    }

    /// <summary>
    /// Lojas citadas em título nas mensagens recebidas do mesmo telefone (últimos 8 dígitos) nos últimos 10 min
    /// </summary>
    HashSet<int> LojasCitadasPerto(string numero, List<(int Codigo, string Nome, string Dono)> lojas)
    {
        var ach = new HashSet<int>();
        try
        {
            // Only the last 8 digits are compared, so differences in country or area prefix do not
            // matter.
            if (numero.Length < 8) return ach;
            string fim = numero[^8..];
            long agora = Agora();
            // Only one-to-one chats are read, and only received text messages within 600 of
            // Agora() either way.
            foreach (Conversas conv in host.Cache.Conversas.Values.Where(v => !v.EhGrupo && PedidoServico.SoDigitos(v.Numero).EndsWith(fim)))
                foreach (Mensagens m in conv.Mensagens.Where(m => !m.Minha && m.Tipo == Tipomensagem.texto && Math.Abs(agora - m.Timestamp) <= 600))
                    if (LojaDoTitulo(m.Mensagem, lojas) is var (cod, _)) ach.Add(cod);
        }
        catch { }
        // Any error returns the stores found so far, possibly none.
        return ach;
    }

    /// <summary>
    /// Arquivo/imagem sem legenda: se só uma loja do telefone ainda não tem pedido no dia, a lista é dela — a menos que o histórico aponte outra; senão decide pela lista. Data em branco → padrão.
    /// </summary>
    private (int Loja, string Nome)? LojaDoArquivoSemNome(PedidoLido p, List<OpcaoLoja> doFone, ClienteRodada remetente, string numero, DateTime padrao, out string porque)
    {
        porque = "";
        DateTime dia = padrao;
        // The file's date replaces padrao only when it can be read and ValidarEntrega reports no
        // block. The corrected date is what gets used.
        if (p.Data.Trim().Length > 0 && LeitorMidia.LerData(p.Data, DateTime.Today) is DateTime dtArq)
        { var (corrigido, bloqueio) = LeitorMidia.ValidarEntrega(dtArq, DateTime.Today, Config.ModoTeste); if (bloqueio.Length == 0) dia = corrigido; }
        var lojas = doFone.Select(o => (Codigo: o.Codigo, Nome: o.Apelido, Dono: "")).ToList();
        var lancadas = new HashSet<int>();
        // A store counts as taken when LojaErrada returns null and at least one order line is
        // found for that day. A non-null LojaErrada leaves the store free.
        foreach (int c in lojas.Where(l => (LojaPedidos.LojaErrada(remetente.Codigo, l.Codigo, dia) == null ? LojaPedidos.LerPedido(remetente.Codigo, l.Codigo, dia).Count : 0) >= 1).Select(l => l.Codigo))
            lancadas.Add(c);
        var citadas = LojasCitadasPerto(numero, lojas);
        var livres = lojas.Where(l => !lancadas.Contains(l.Codigo)).ToList();
        // Exactly one free store is the normal case for a list without a name.
        if (livres.Count == 1)
        {
            // antes de gravar na única loja livre, confere a lista contra o histórico de todas as lojas do telefone
            (int Loja, string Nome)? comp = LojaPelaLista(p.Itens, lojas, remetente.Codigo, out string porComp);
            // The history check can overrule the single free store, and then no store is chosen,
            // so the list is not saved to the wrong one.
            if (comp != null && comp.Value.Loja != livres[0].Codigo)
            {
                porque = $"só {livres[0].Nome} está livre, mas pelo histórico a lista parece de {comp.Value.Nome} ({porComp})";
                return null;
            }
            var m = new List<string>();
            if (lancadas.Count > 0) m.Add($"{string.Join(", ", lojas.Where(l => lancadas.Contains(l.Codigo)).Select(l => l.Nome))} já tem pedido para {dia:dd/MM}");
            if (citadas.Count > 0) m.Add("a mensagem mandada junto é de " + string.Join(", ", lojas.Where(l => citadas.Contains(l.Codigo)).Select(l => l.Nome)));
            porque = string.Join(" e ", m) + "; a lista sem nome é de " + livres[0].Nome;
            return (livres[0].Codigo, livres[0].Nome);
        }
        // With two or more free stores only those are compared; with none free, every store on the
        // phone is compared.
        var cand = livres.Count >= 2 ? livres : lojas; // nenhuma livre: compara com todas
        // porque is filled by LojaPelaLista and only gets a prefix when a store was found.
        var comp2 = LojaPelaLista(p.Itens, cand, remetente.Codigo, out porque);
        if (comp2 != null) porque = "pelo histórico: " + porque;
        return comp2;
    }
}
