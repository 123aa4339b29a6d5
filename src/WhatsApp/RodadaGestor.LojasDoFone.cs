using System.Text.RegularExpressions;
using System.Data;
using System.Net.Http.Json;
using System.Net.Mail;
using System.Text.Json;
using System.Drawing.Imaging;
using BrinoNor;
using BrinoNor.WhatsApp;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

internal sealed partial class RodadaGestor
{
    /// <summary>
    /// Histórico de compras deste cliente (por loja, se for de várias): os produtos que ELE mais
    /// pede, cada um com uma referência de quantidade.
    /// </summary>
    private string HistoricoParaIA(ClienteRodada remetente)
    {
        try
        {
            var lojas = LojasDoFone(remetente);
            // A customer with one store still gets a history, under their own code, without a
            // store-name prefix.
            if (lojas.Count == 0)
                lojas = new List<(int, string, string)> { (remetente.Codigo, remetente.Apelido, "") };

            var d = MySql.ReadMySql("select codigo, descricao from produtos", 0);
            if (MySql.Error) return "";
            var nomes = new Dictionary<int, string>();
            foreach (DataRow dr in d.Rows)
                if (int.TryParse(Convert.ToString(dr["codigo"]), out int cod))
                    nomes[cod] = Convert.ToString(dr["descricao"])?.Trim() ?? "";

            var base_ = PedidoServico.DataDoPedido();
            var partes = new List<string>();
            // At most 4 stores and 40 products each, most-ordered first, to keep the text for the
            // AI short.
            foreach (var (codLoja, nomeLoja, _) in lojas.Take(4))
            {
                var hist = PedidoServico.Historico(codLoja, base_).Values
                    .Where(h => h.Vezes > 0
                                && (h.Referencia ?? h.UltimaQtd) is > 0
                                && nomes.TryGetValue(h.IdProd, out string n) && n.Length > 0)
                    .OrderByDescending(h => h.Vezes)
                    .Take(40)
                    .Select(h => nomes[h.IdProd] + " " +
                                 LinhaPedido.Fmt((h.Referencia ?? h.UltimaQtd)!.Value));
                string t = string.Join(", ", hist);
                if (t.Length > 0)
                    partes.Add((lojas.Count > 1 ? nomeLoja + ": " : "") + t);
            }
            return string.Join("\n", partes);
        }
        catch { return ""; }
    }

    // Pergunta da rodada: o FORA de uma linha no formato "qtd|PERGUNTA" é quantidade EM DÚVIDA (mostra a
    // pergunta); qualquer outro FORA é leitura ilegível.
    internal static string PerguntaDoFora(string fora) =>
        fora.StartsWith(PrefixoQtdDuvida) ? fora[PrefixoQtdDuvida.Length..] : $"Não entendi \"{fora}\". Qual produto é, e quantos?";
    // Texto do painel (Rodada): prefixa o tipo de problema sem devolver o marcador técnico.
    internal static string TextoDoFora(string fora) =>
        fora.StartsWith(PrefixoQtdDuvida) ? "quantidade em dúvida — " + fora[PrefixoQtdDuvida.Length..] : fora;
    /// <summary>Pergunta da linha com quantidade incerta: cita o texto original do cliente e, se a
    /// gente já sabe o quanto ele costuma levar desse produto, diz.</summary>
    internal static string PerguntaQuantidade(LinhaPedido l)
    {
        double? tipico = l.Hist?.Referencia;
        string ref_ = tipico is > 0 ? $" (costuma levar {LinhaPedido.Fmt(tipico.Value)})" : "";
        return PrefixoQtdDuvida + $"\"{l.Original}\": quantas unidades de {l.Nome} são?{ref_}";
    }

    /// <summary>As lojas com o MESMO número de telefone deste cliente. Sem telefone válido (&lt; 8 dígitos),
    /// com menos de 2 ou mais de 6 lojas no número: lista vazia (nada de separar).</summary>
    private List<(int Codigo, string Apelido, string Cidade)> LojasDoFone(ClienteRodada c)
    {
        try
        {
            // Only the first key is used as the phone; fewer than 8 characters is taken as no
            // valid phone.
            string tel = c.Chaves.FirstOrDefault() ?? "";
            if (tel.Length < 8) return new List<(int, string, string)>();
            var lojas = PedidoServico.ClientesDoNumero(ListaClientes(), tel);
            // A single store needs no split, and more than 6 stores on one number is treated as
            // too wide a group to split safely.
            return lojas.Count is >= 2 and <= MaxLojasDoTelefone
                ? lojas : new List<(int, string, string)>();
        }
        catch { return new List<(int, string, string)>(); }
    }

    /// <summary>Apelidos das lojas do telefone do cliente, ordenados por apelido,
    /// separados por "; ".</summary>
    private string LojasDoFoneParaIA(ClienteRodada c) =>
        string.Join("; ", LojasDoFone(c).Select(x => x.Apelido).OrderBy(x => x));

    /// <summary>Lojas do mesmo grupo (apelido com a mesma marca do cliente) que a fala cita numa linha
    /// própria, com o próprio cliente na frente. Sem marca, grupo vazio ou grande demais, ou nenhuma
    /// loja citada: lista vazia.</summary>
    private List<(int Codigo, string Apelido, string Cidade)> LojasDoGrupoCitadas(ClienteRodada c, string fala)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(fala) || c.Codigo == 0) return new List<(int, string, string)>();
            // Brand words are the nickname's tokens with 4+ characters that are not all digits nor
            // common store words.
            var marcas = new HashSet<string>(Palavras(c.Apelido)
                .Where(t => t.Length >= 4 && !t.All(char.IsDigit) && !PalavrasComunsDeLoja.Contains(t)));
            if (marcas.Count == 0) return new List<(int, string, string)>();

            var todos = ListaClientes();
            var grupo = todos.Where(x => x.Item1 != c.Codigo && Palavras(x.Item2).Any(marcas.Contains)).ToList();
            // No other store, or 6 or more, is treated as too loose a brand match to mean a group.
            if (grupo.Count is >= 6 or 0) return new List<(int, string, string)>();
            var proprio = todos.FirstOrDefault(x => x.Item1 == c.Codigo);
            // The customer goes first even when missing from the client list, so the result always
            // leads with them.
            grupo.Insert(0, proprio.Item1 > 0 ? proprio : (c.Codigo, c.Apelido, ""));

            var citadas = new HashSet<int>();
            foreach (var linha in fala.Replace("\r", "").Split('\n'))
            {
                string n = linha.Trim().Trim('*', '_', ':', '-', ' ');
                // Lines with digits are item lines, not store names, and very short lines are too
                // weak to match.
                if (n.Length < 3 || n.Any(char.IsDigit)) continue;
                if (PedidoServico.CasarLoja(n, grupo) is int i && grupo[i].Item1 != c.Codigo)
                    citadas.Add(grupo[i].Item1);
            }
            return citadas.Count == 0
                ? new List<(int, string, string)>()
                : grupo.Where(x => x.Item1 == c.Codigo || citadas.Contains(x.Item1)).ToList();
        }
        catch { return new List<(int, string, string)>(); }
    }

    // Telefone de várias lojas e a mensagem parece separada por loja: vira um pedido para cada loja,
    // pela separação do programa (também quando o Google disse que não era pedido, se há ao menos
    // duas linhas com quantidade).
    private Entendimento PorLojasDoFone(Entendimento e, ClienteRodada c, string texto)
    {
        bool falta = (e.Tipo is "OUTRO" or "SAUDACAO") && e.Ajustes.Count == 0
                     && (e.Pedidos == null || e.Pedidos.Count == 0) && !e.CancelarTudo;
        if (!falta && e.Tipo is not ("PEDIDO" or "ACRESCENTAR")) return e;
        if (string.IsNullOrWhiteSpace(texto)) return e;
        bool forcado = Multiplos(e);
        var lojas = LojasDoFone(c);
        if (lojas.Count < 2) return e;

        var separados = PedidoServico.SepararPorLoja(texto, lojas, out var sobra);
        if (separados.Count == 0) return e;                                // não é separável
        // When the model said it was not an order, the split is only trusted if every line found a
        // store and at least two lines carry a quantity; a greeting with a store name is not
        // enough.
        if (falta && (sobra.Count > 0             // sobrou texto sem loja
                      || separados.Sum(s => LinhasComQuantidade(s.Linhas)) < 2)) return e;   // sem dois pedidos de verdade

        // O Google pôs pedido em loja que a mensagem não cita: vale só a separação do programa.
        bool ajustes = false;
        // Only when the whole message was split: orders the model put on stores the message never
        // names are treated as leftovers from an older message, and the program's split replaces
        // them.
        if (forcado && sobra.Count == 0)
        {
            var citadas = new HashSet<int>(separados.Select(s => s.Cod));
            var deOutras = e.Pedidos.Where(p =>
            {
                int? i = PedidoServico.CasarLoja(p.Cliente, lojas);
                return i is null || !citadas.Contains(lojas[i.Value].Codigo);
            }).Select(p => p.Cliente).ToList();
            if (deOutras.Count > 0)
            {
                ajustes = true;
                Diagnostico(c.Apelido + ": o Google pôs pedido de " + string.Join(", ", deOutras) +
                            ", que a mensagem não cita (era de mensagem antiga) → usei só as lojas que a mensagem cita.");
            }
        }
        if (forcado && !ajustes)
        {
            int naPergunta = e.Pedidos.Sum(p => p.Itens.Count),
                separado = separados.Sum(s => s.Linhas.Split('\n').Count(l =>
                    l.Trim().Length > 0 && l.Any(char.IsDigit)
                    && !PedidoServico.LinhaDeCortesia(l.Trim())));
            // If the model already read at least as many lines as the split found, the per-store
            // layout is just how the customer writes, and the model's reading is kept.
            if (sobra.Count > 0 || naPergunta >= separado) return e;      // lista por loja é só o formato do cliente
            Diagnostico($"{c.Apelido}: o Google separou só {naPergunta} de {separado} linhas por loja → usei a separação do programa.");
        }
        // Any unrecognised leftover blocks the split entirely, so no line is silently lost or sent
        // to the wrong store.
        if (sobra.Count > 0)
        {
            Diagnostico($"{c.Apelido}: o telefone é de {lojas.Count} lojas e a mensagem parece separada por loja, mas não reconheci \"{Resumo1(sobra[0])}\" → não separei sozinha.");
            return e;
        }

        string dataEfetiva = "";
        // A date said in the text wins; if only a date phrase was found, the model's date is used,
        // then the day read from the text; otherwise the order carries no date.
        var (dataDita, trechoDaData) = DataDita(e.Data, texto);
        if (dataDita is { } ddt) dataEfetiva = ddt.ToString("yyyy-MM-dd");
        else if (trechoDaData.Length > 0)
            dataEfetiva = e.Data.Length > 0 ? e.Data
                        : LeitorMidia.DiaNoTexto(texto, DateTime.Today)?.ToString("yyyy-MM-dd") ?? "";

        var pedidos = new List<PedidoLido>();
        foreach (var (_, apel, linhas) in separados)
        {
            var itens = linhas.Replace("\r", "").Split('\n')
                .Select(l => l.Trim())
                .Where(l => l.Length > 0 && !PedidoServico.LinhaDeCortesia(l))
                .ToList();
            if (itens.Count > 0) pedidos.Add(new PedidoLido(apel, dataEfetiva, "", itens));
        }
        if (pedidos.Count == 0) return e;

        Diagnostico($"{c.Apelido}: telefone de {lojas.Count} lojas → separei a mensagem por loja: " +
                    string.Join("; ", pedidos.Select(p => $"{p.Cliente} ({p.Itens.Count} linha(s))")) +
                    "." + (falta ? " (o Google tinha dito que não era pedido)" : ""));
        // Adjustments are cleared because the separated lines now live in the per-store orders;
        // keeping both would count the items twice.
        return e with { Tipo = falta ? "PEDIDO" : e.Tipo, Ajustes = new(), Pedidos = pedidos };
    }

    // Lojas do telefone com o número no fim do apelido: a lista veio com o número da loja sozinho numa
    // linha separando os itens de cada loja → um pedido por loja.
    private Entendimento PorNumeroDaLoja(Entendimento e, ClienteRodada c, string texto)
    {
        if (e.Tipo is not ("PEDIDO" or "ACRESCENTAR" or "OUTRO") || string.IsNullOrWhiteSpace(texto) || e.CancelarTudo) return e;
        var lojas = LojasDoFone(c);
        if (lojas.Count < 2) return e;
        var porNum = new Dictionary<int, (int Cod, string Apel)>();
        foreach (var l in lojas)
        {
            var m = RxNumeroNoFim.Match(l.Apelido.Trim());
            if (m is { Success: true } && int.TryParse(m.Groups[1].Value, out int n))
            {
                // Two nicknames ending in the same number make the lookup ambiguous; rather than
                // guess, the whole split is dropped.
                if (porNum.ContainsKey(n)) return e;     // dois apelidos com o mesmo número: não dá para casar na lista — segue como veio
                porNum[n] = (l.Codigo, l.Apelido);
            }
        }
        if (porNum.Count < 2) return e;
        var all = texto.Replace("\r", "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
        var blocos = new List<(int Cod, string Apel, List<string> Itens)>();
        var cur = new List<string>();
        int? casada = null; bool achou = false;
        foreach (var l in all)
        {
            var m = RxNumeroSozinho.Match(l);
            if (m is { Success: true } && int.TryParse(m.Groups[1].Value, out int num))
            {
                if (!porNum.TryGetValue(num, out var dono)) return e;     // um número que não é de nenhuma loja deste telefone: lista alheia — desiste
                achou = true;
                // A number before any item line marks which store the whole list is for, not a
                // separator; only the first such number counts.
                if (cur.Count == 0 && blocos.Count == 0 && casada is null) { casada = num; continue; }    // o número do topo diz de QUAL loja é o pedido
                // Two store numbers in a row with no items between them cannot be assigned to a
                // store, so the message stays as the model read it.
                if (cur.Count == 0) return e;
                blocos.Add((dono.Cod, dono.Apel, cur));
                cur = new List<string>();
            }
            else if (cur.Count > 0 || TemQuantidadeNoTexto(l)) { if (!PedidoServico.LinhaDeCortesia(l)) cur.Add(l); }   // cumprimento não vira item de uma loja
        }
        if (!achou) return e;
        if (casada is { } k)
        {
            if (blocos.Count > 0 || cur.Count == 0) return e;
            var dk = porNum[k];
            blocos.Add((dk.Cod, dk.Apel, cur));
            cur = new List<string>();
        }
        // Lines with quantity after the last store number belong to no store; with such leftovers,
        // or with no block at all, nothing is split.
        if (cur.Any(TemQuantidadeNoTexto) || blocos.Count == 0) return e;     // resíduo sem o número da loja à frente
        if (blocos.Sum(b => LinhasComQuantidade(string.Join("\n", b.Itens))) < 1) return e;   // sem item de quantidade de nenhum: não é separação

        string data = "";
        var (dataDita, trechoDaData) = DataDita(e.Data, texto);
        if (dataDita is { } dnd) data = dnd.ToString("yyyy-MM-dd");
        else if (trechoDaData.Length > 0) data = e.Data.Length > 0 ? e.Data : (LeitorMidia.DiaNoTexto(texto, DateTime.Today)?.ToString("yyyy-MM-dd") ?? "");
        // Blocks of the same store are merged into one order, so a store named twice still gets a
        // single order with all its lines.
        var porLoja = blocos.GroupBy(b => b.Cod).Select(g => new PedidoLido("#" + g.Key, data, "",
                g.SelectMany(b => b.Itens).ToList()));
        var separados = porLoja.ToList();
        Diagnostico(c.Apelido + ": lojas com número e a lista veio com o número da loja → " +
                    string.Join("; ", blocos.Select(b => $"{b.Apel} ({b.Itens.Count} linha(s))")) + ".");
        return e with { Tipo = e.Tipo == "OUTRO" ? "PEDIDO" : e.Tipo, Ajustes = new(), Pedidos = separados };
    }

    // Quantas lojas o trecho "TODAS AS LOJAS" diz (duas, três, quatro); 0 quando não diz.
    private static int LojasDitas(string trecho)
    {
        string p = trecho.ToLowerInvariant();
        // Checked from two upwards and the first match wins, so "duas ... 3" gives 2.
        if (Regex.IsMatch(p, @"\b(dois|duas|2|ambos|ambas)\b")) return 2;
        if (Regex.IsMatch(p, @"\b(tr[eê]s|3)\b")) return 3;
        if (Regex.IsMatch(p, @"\b(quatro|4)\b")) return 4;
        return 0;
    }

    private Entendimento PorTodasAsLojas(Entendimento e, ClienteRodada c, string texto)
    {
        if (e.Tipo is not ("PEDIDO" or "ACRESCENTAR") || string.IsNullOrWhiteSpace(texto)) return e;
        // Only applies when the model returned plain additions with text and no per-store orders;
        // any removal or empty item means it is not a simple list for all stores.
        if (e.Pedidos is { Count: > 0 } || e.Ajustes.Count == 0
            || e.Ajustes.Any(a => a.Acao != "add" || a.Texto.Length == 0)) return e;
        string marca = texto.Replace("\r", "").Split('\n').Select(l => l.Trim())
                          .FirstOrDefault(l => l.Length > 0 && RxTodasLinha.IsMatch(l))
                    ?? (RxTodasNoTexto.Match(texto) is { Success: true } m ? m.Value : null);
        if (marca is null) return e;
        var lojas = LojasDoFone(c);
        if (lojas.Count < 2) return e;
        int ditas = LojasDitas(marca);
        // For example "as três lojas" on a phone with 2 stores: the count does not match, so no
        // store is guessed.
        if (ditas > 0 && ditas != lojas.Count)
        {
            Diagnostico($"{c.Apelido}: a mensagem diz \"{marca}\", mas o telefone é de {lojas.Count} lojas → não sei quais; segui como o Google entendeu.");
            return e;
        }

        string data = "";
        var (dataDita, trechoDaData) = DataDita(e.Data, texto);
        if (dataDita is { } dnd) data = dnd.ToString("yyyy-MM-dd");
        else if (trechoDaData.Length > 0) data = e.Data.Length > 0 ? e.Data : (LeitorMidia.DiaNoTexto(texto, DateTime.Today)?.ToString("yyyy-MM-dd") ?? "");
        var itens = e.Ajustes.Select(a => a.Texto).ToList();
        // Each store gets its own copy of the item list, so a later change to one order does not
        // reach the others.
        var pedidos = lojas.OrderBy(l => l.Apelido).Select(l =>
            new PedidoLido("#" + l.Codigo, data, "", itens.ToList())).ToList();
        Diagnostico($"{c.Apelido}: telefone de {lojas.Count} lojas e a mensagem diz \"{marca}\" → o mesmo pedido ({itens.Count} item(ns)) para cada loja: " +
                    string.Join(", ", lojas.OrderBy(l => l.Apelido).Select(l => l.Apelido)) + ".");
        return e with { Ajustes = new(), Pedidos = pedidos };
    }
}
