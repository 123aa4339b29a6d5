/*
 * Handles commands typed in a Responsável chat: looking up a client's prices, changing them, and
 * sending that client's order notes. ClienteDoResponsavel turns a "#code" or a name into a client
 * code. When it can't pick one client it replies in the chat itself and returns 0, and each
 * handler then stops and returns true. ProdutosCitados maps the product words the command cited to
 * catalogue codes through PedidoServico.Interpretar. The price handlers and the note handler then
 * read or write precosClientes and vendasPed, reply with EnviarPara under the name "Responsável",
 * and the price handlers also log through Registrar.
 */
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

// Organização da rodada do almoço:
// lê o que os clientes mandam no WhatsApp, manda o pedido para o BSTK (lista de compra) e já monta o pedido de venda.

internal sealed partial class RodadaGestor
{

    #region Consulta/alteração de preço pelo responsável

    /// <summary>Dá o codigo do cliente a partir do que o responsável mandou (#123 ou o nome). 0 = respondeu/perguntou.</summary>
    private int ClienteDoResponsavel(string nome, string texto, string chat)
    {
        var lista = ListaClientes();
        // Looks for "#" plus 1 to 6 digits in the name and the message together, so "#123 coentro"
        // gives 123; the code is used only if it is in the client list.
        var m = Regex.Match(nome + " " + texto, @"#(\d{1,6})\b");
        if (m.Success && int.TryParse(m.Groups[1].Value, out int cod) && lista.Any(x => x.Item1 == cod)) return cod;
        // A name under 2 characters after trimming can't be searched, so it asks instead; callers
        // read the 0 as "already answered".
        if (nome.Trim().Length < 2) { EnviarPara(chat, "Responsável", "🤔 De qual cliente? Mande o nome ou o código (ex.: #123)."); return 0; }
        var r = NomeCliente.Achar(lista, nome);
        // Takes the best match directly only when there is no more than one option.
        if (r.Melhor != null && (r.Opcoes == null || r.Opcoes.Count <= 1)) return r.Melhor.Codigo;
        // Prefers the options list when it has entries and falls back to the look-alikes, showing
        // at most 6.
        var cand = (r.Opcoes?.Count > 0 ? r.Opcoes : r.Parecidos).Take(6).ToList();
        if (cand.Count == 0)
        {
            EnviarPara(chat, "Responsável", $"🤔 Não achei o cliente \"{nome}\". Mande o nome de outro jeito ou o código (ex.: #123).");
            return 0;
        }
        // Junta o endereço e o bairro a cada candidato para diferenciar. Best-effort.
        var onde = new Dictionary<int, string>();
        // An address lookup failure is swallowed, so the reply still goes out with just codes and
        // nicknames.
        try
        {
            var dt = MySql.ReadMySql("select codigo, coalesce(ender,'') ender, coalesce(bairro,'') bairro from clientes where codigo in (" + string.Join(",", cand.Select(x => x.Codigo)) + ")");
            // A result with no columns is how these handlers detect a failed database read.
            if (dt.Columns.Count > 0) foreach (System.Data.DataRow row in dt.Rows)
            {
                string c = string.Join(", ", new[] { Convert.ToString(row["ender"])?.Trim() ?? "", Convert.ToString(row["bairro"])?.Trim() ?? "" }.Where(x => x.Length > 0));
                onde[Convert.ToInt32(row["codigo"])] = c;
            }
        }
        catch { }
        string lista2 = string.Join("\n", cand.Select(x => { string o = onde.GetValueOrDefault(x.Codigo, ""); return $"• #{x.Codigo} {x.Apelido}" + (o.Length > 0 ? " — " + o : ""); }));
        // The example reuses the first candidate's code with a summary of the original text, so
        // the responsible can resend it as is.
        EnviarPara(chat, "Responsável", $"🤔 Achei mais de um cliente para \"{nome}\":\n{lista2}\nMande de novo com o código, ex.: \"#{cand[0].Codigo} {Resumo1(texto)}\"");
        return 0;
    }

    /// <summary>
    /// With no match, FirstOrDefault yields a default tuple whose Item2 is null, so the name
    /// becomes "#" plus the code.
    /// </summary>
    private string NomeDoCliente(int cod) => ListaClientes().FirstOrDefault(x => x.Item1 == cod).Item2 ?? "#" + cod;

    /// <summary>Devolve os produtos encontrados e os que o programa não acha.</summary>
    private static List<(int Codigo, string Nome, string Trecho)> ProdutosCitados(int cliente, List<(string Buscar, string Trecho)> produtos, out List<string> naoAchei)
    {
        naoAchei = new();
        var achados = new List<(int, string, string)>();
        if (produtos.Count == 0) return achados;
        var cat = PedidoServico.CarregarProdutosComSinonimos();
        var info = PedidoServico.CarregarProdutosInfo();
        var cli = ClienteRepository.LoadCliente(cliente);
        // An unloaded client (Id 0) is replaced by a blank one so Interpretar can still run for
        // that code.
        if (cli.Id == 0) cli = new Client { Id = cliente, Nome = "", ConversionData = new() };
        foreach (var (buscar, trecho) in produtos)
        {
            // "1 " makes the search read like a one-unit order line; only a single line that was
            // found counts, and anything else goes to naoAchei.
            var l = PedidoServico.Interpretar("1 " + buscar, cli, cat, info, new());
            if (l.Count == 1 && l[0].Codigo is int cod && !l[0].NaoEncontrado) achados.Add((cod, l[0].Nome, trecho));
            else naoAchei.Add(buscar);
        }
        return achados;
    }

    /// <summary>
    /// Always formats in pt-BR, so 1234.5 becomes "R$ 1.234,50".
    /// </summary>
    private static string Reais(decimal v) => "R$ " + v.ToString("N2", new System.Globalization.CultureInfo("pt-BR"));

    private bool ConsultarPrecoResp(string chat, ComandoResp cmd, string texto)
    {
        int cod = ClienteDoResponsavel(cmd.Cliente, texto, chat);
        if (cod == 0) return true;
        string nome = NomeDoCliente(cod);
        var achados = ProdutosCitados(cod, cmd.Produtos, out var naoAchei);
        // Found products limit the query to their codes; with none found it lists every positive
        // price of the client, up to 80 rows.
        string filtro = achados.Count > 0 ? " and pc.IdProd in (" + string.Join(",", achados.Select(x => x.Codigo)) + ")" : " and pc.Preco > 0";
        var dt = MySql.ReadMySql(
            "select p.descricao, pc.Preco from precosClientes pc join produtos p on p.codigo = pc.IdProd" +
            $" where pc.IdCliente = {cod}{filtro} order by p.descricao limit 80");
        if (dt.Columns.Count == 0) { EnviarPara(chat, "Responsável", "⚠️ Não consegui ler os preços agora (erro no banco)."); return true; }
        // Rows whose price is null are dropped before formatting.
        var linhas = dt.Rows.Cast<System.Data.DataRow>().Where(r => r["Preco"] != DBNull.Value).Select(r => "• " + Convert.ToString(r["descricao"])?.Trim() + ": " + Reais(Convert.ToDecimal(r["Preco"]))).ToList();
        string resp = linhas.Count == 0
            ? $"🔎 {nome} (#{cod}) não tem preço cadastrado" + (achados.Count > 0 ? " para esse(s) produto(s)." : ".")
            : $"🔎 Preços de {nome} (#{cod}):\n" + string.Join("\n", linhas);
        if (naoAchei.Count > 0) resp += "\nNão achei o produto: " + string.Join(", ", naoAchei) + ".";
        EnviarPara(chat, "Responsável", resp);
        Registrar("Responsável consultou os preços de " + nome + (achados.Count > 0 ? " (" + string.Join(", ", achados.Select(x => x.Nome)) + ")" : "") + ".");
        return true;
    }

    private bool AlterarPrecoResp(string chat, ComandoResp cmd, string texto)
    {
        int cod = ClienteDoResponsavel(cmd.Cliente, texto, chat);
        if (cod == 0) return true;
        string nome = NomeDoCliente(cod);
        var achados = ProdutosCitados(cod, cmd.Produtos, out var naoAchei);
        if (achados.Count == 0) { EnviarPara(chat, "Responsável", "🤔 Não entendi qual produto mudar para " + nome + (naoAchei.Count > 0 ? " (não achei: " + string.Join(", ", naoAchei) + ")" : "") + ". Ex.: \"muda o coentro do " + nome + " pra 2,50\""); return true; }
        // Whitespace is removed so "R$ 2,50" and "R$2,50" match the same price strings below.
        string semEspaco = Regex.Replace(texto, @"\s", "");
        var linhas = new List<string>(); var recusas = new List<string>();
        foreach (var (pc, pn, tr) in achados)
        {
            // Takes the first number in the product's excerpt after removing "R$", e.g. "pra 2,50"
            // gives "2,50".
            string n = Regex.Match(tr.Replace("R$", ""), @"\d+(?:[.,]\d+)*").Value;
            // With a comma, dots count as thousands separators: "1.234,5" becomes 1234.5; without
            // one, "2.50" parses as 2.50. Only values above 0 and up to 100000 are accepted.
            if (!decimal.TryParse(n.Contains(',') ? n.Replace(".", "").Replace(',', '.') : n, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out decimal novo) || novo <= 0 || novo > 100000) { recusas.Add(pn + ": não entendi o preço \"" + tr + "\""); continue; }
            string aponto = novo.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
            string virgula = aponto.Replace('.', ',');
            // só muda se o preço (no formato em que veio, com ou sem as centavos/2 casas) aparece mesmo na mensagem
            if (!semEspaco.Contains(aponto) && !semEspaco.Contains(virgula) && !semEspaco.Contains(novo.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture).Replace('.', ',')) && !semEspaco.Contains(novo.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture))) { recusas.Add(pn + ": o preço " + virgula + " não está na sua mensagem, não mudei"); continue; }
            // The current row decides between insert and update and supplies the old price shown
            // in the reply.
            var cur = MySql.ReadMySql($"select Preco from precosClientes where IdCliente = {cod} and IdProd = {pc} limit 1");
            if (cur.Columns.Count == 0) { recusas.Add(pn + ": erro no banco"); continue; }
            decimal? antes = cur.Rows.Count > 0 && cur.Rows[0]["Preco"] != DBNull.Value ? Convert.ToDecimal(cur.Rows[0]["Preco"]) : null;
            // Invariant culture puts a dot in the SQL literal whatever the machine culture is.
            string sets = novo.ToString(System.Globalization.CultureInfo.InvariantCulture);
            bool ok = cur.Rows.Count == 0
                ? MySql.WriteMySql($"insert into precosClientes(IdCliente, IdProd, Preco) values({cod}, {pc}, {sets});")
                : MySql.WriteMySql($"update precosClientes set Preco = {sets} where IdCliente = {cod} and IdProd = {pc};");
            // Shows "old → new" when a price existed, otherwise only the new one.
            if (ok) linhas.Add($"• {pn}: {(antes != null ? Reais(antes.Value) + " → " : "")}{Reais(novo)}");
            else recusas.Add(pn + ": não consegui gravar");
        }
        string resp = linhas.Count > 0 ? $"✅ Preço de {nome} (#{cod}) atualizado:\n{string.Join("\n", linhas)}" : "⚠️ Não mudei nenhum preço de " + nome + ".";
        if (recusas.Count > 0) resp += "\n" + string.Join("\n", recusas.Select(x => "⚠️ " + x));
        if (naoAchei.Count > 0) resp += "\nNão achei o produto: " + string.Join(", ", naoAchei) + ".";
        EnviarPara(chat, "Responsável", resp);
        // The log reuses the reply lines with their bullet prefix trimmed.
        Registrar("Responsável mudou preço de " + nome + ": " + (linhas.Count > 0 ? string.Join("; ", linhas.Select(x => x.TrimStart('•', ' '))) : "nada") + (recusas.Count > 0 ? " (" + string.Join("; ", recusas) + ")" : "") + ".");
        return true;
    }

    /// <summary>"manda a nota do 50418" / "NF do cliente de hoje" — manda no chat do responsável a nota do pedido achado.</summary>
    private bool MandarNotaResp(Conversas cv, ComandoResp cmd, string texto)
    {
        // The chat id stays as the reply target, while the number is reduced to digits.
        string chat = cv.Id, telResp = PedidoServico.SoDigitos(cv.Numero);
        // Drops the Brazilian 55 prefix on full numbers: "5511987654321" becomes "11987654321".
        if (telResp.StartsWith("55") && telResp.Length >= 12) telResp = telResp[2..];
        // referência pelo número do pedido ("nota do 50418")?
        var refsNota = ReferenciasDeNota(texto + " " + cmd.Pedido + " " + cmd.Data);
        List<(int Cod, DateTime Data, int Cli)> candidatos = new();
        var refListNotas = PedeListaDeNotas(texto);
        // A request for a list of notes with no order number, and not for the fiscal note, is
        // settled here after resolving the client.
        if (refListNotas != null && refsNota.Codigos.Count == 0 && cmd.Nota != "fiscal")
        {
            int ccod = ClienteDoResponsavel(cmd.Cliente, texto, chat);
            if (ccod == 0) return true;
            // The client record and RodadaItem are placeholders built only to pass to the note
            // senders.
            var av0 = new ClienteRodada(ccod, NomeDoCliente(ccod), "", new List<string>(), "", 0, 0);
            var rt0 = new RodadaItem();
            if (MandarListaDeNotas(av0, rt0, chat, telResp, new List<(int, string, string)> { (ccod, av0.Apelido, "") }, refListNotas, true)) return true;
            EnviarPara(chat, "Responsável", "⚠️ Não consegui gerar as notas de " + av0.Apelido + " (veja o diagnóstico da IA).");
            return true;
        }
        if (refsNota.Codigos.Count > 0)
        {
            // Cancelled orders are left out, so a cancelled number gets the "not found" reply.
            var dt = MySql.ReadMySql("select codigo,IdCliente,DataVenda from vendasPed where Cancelado = 0 and codigo in (" + string.Join(",", refsNota.Codigos) + ")");
            if (dt.Columns.Count > 0) foreach (System.Data.DataRow row in dt.Rows) candidatos.Add((Convert.ToInt32(row["codigo"]), Convert.ToDateTime(row["DataVenda"]), Convert.ToInt32(row["IdCliente"])));
            if (candidatos.Count == 0) { EnviarPara(chat, "Responsável", "🤔 Não achei o pedido nº " + string.Join(", ", refsNota.Codigos) + "."); return true; }
        }
        // When orders were found, the client comes from the first one and the name is not looked
        // up.
        int cod = candidatos.Count > 0 ? candidatos[0].Cli : ClienteDoResponsavel(cmd.Cliente, texto, chat);
        if (candidatos.Count == 0 && cod == 0) return true;
        // Várias datas na mesma mensagem ("manda as notas de 05/11, 06/11, 07/11 e 11/11"): o responsável pede de uma
        // vez em vez de mandar uma por uma.
        if (candidatos.Count == 0 && refsNota.Datas.Count > 0)
        {
            var cod2 = new List<int>();
            // Several dates in one message are resolved to that client's orders in one pass; desc0
            // describes the dates for the "not found" reply.
            candidatos = PedidosCitados(cod2, refsNota.Datas, new List<(int, string, string)> { (cod, NomeDoCliente(cod), "") }, out _, out var desc0);
            if (candidatos.Count == 0) { EnviarPara(chat, "Responsável", $"🤔 Não achei pedido de {NomeDoCliente(cod)} {string.Join(", ", desc0)}."); return true; }
        }
        var av = new ClienteRodada(cod, NomeDoCliente(cod), "", new List<string>(), "", 0, 0);
        // Replies with the failure and still returns true, so the command counts as handled.
        bool Falhou()
        {
            EnviarPara(chat, "Responsável", "⚠️ Não consegui gerar a nota de " + av.Apelido + " (veja o diagnóstico da IA).");
            return true;
        }
        var rt = new RodadaItem();
        bool pdfResp = cmd.Nota == "pdf";
        if (candidatos.Count == 0 && cmd.Nota != "fiscal")
        {
            var lista0 = PedeListaDeNotas(texto);
            if (lista0 != null)
            {
                return MandarListaDeNotas(av, rt, chat, telResp, new List<(int, string, string)> { (cod, av.Apelido, "") }, lista0, true) || Falhou();
            }
        }
        // The fiscal note gets the found orders, or null when there are none.
        if (cmd.Nota == "fiscal") return MandarNotaFiscal(av, rt, chat, telResp, candidatos.Count > 0 ? candidatos : null, true) || Falhou();
        // Without a specific order, the note is left to MandarNotaDoPedido to find with a null
        // order.
        if (candidatos.Count == 0) return MandarNotaDoPedido(av, rt, chat, telResp, pdfResp, null, true) || Falhou();
        bool ok = false;
        // Tries up to three orders with "|=" so each one is attempted, and succeeds if any was
        // sent.
        foreach (var c in candidatos.Take(3)) ok |= MandarNotaDoPedido(av, rt, chat, telResp, pdfResp, c, true);
        return ok || Falhou();
    }

    #endregion

}
