/*
 * Turns a parsed request to create, change or remove client promotions into a preview message plus
 * a deferred action that writes it. Each plan reads the clients' active promotions and, where
 * needed, their normal prices. It builds every SQL statement in memory and returns a closure that
 * sends them all in one MySql.WriteMySql call and then logs the change through Registrar. Nothing
 * is written until the caller invokes that closure, and a null closure means there is nothing to
 * save.
 */
#nullable disable
using System.Data;
using BrinoNor.Promoçao;

namespace BrinoNor.WhatsApp;

internal sealed partial class RodadaGestor
{
    /// <summary>
    /// Returns each client's table price per product, keyed by (client, product). A pair with no
    /// row in precosClientes is absent from the map, and callers treat that as the client not
    /// carrying the product. A null Preco comes back as 0.
    /// </summary>
    static Dictionary<(int cli, int prod), decimal> PrecosNormais(IEnumerable<int> clientes, IEnumerable<int> produtos)
    {
        var ids = string.Join(",", clientes.Distinct()); var ps = string.Join(",", produtos.Distinct());
        var d = new Dictionary<(int, int), decimal>();
        // Either list being empty would produce "in ()", so the method returns the empty map
        // before querying.
        if (ids.Length == 0 || ps.Length == 0) return d;
        var dt = MySql.ReadMySql($"select IdCliente, IdProd, coalesce(Preco,0) Preco from precosClientes where IdCliente in ({ids}) and IdProd in ({ps})");
        // A result with no columns is treated like an empty read and yields the empty map.
        if (dt.Columns.Count == 0) return d;
        foreach (DataRow r in dt.Rows) d[(Convert.ToInt32(r["IdCliente"]), Convert.ToInt32(r["IdProd"]))] = Convert.ToDecimal(r["Preco"]);
        return d;
    }
    /// <summary>
    /// Shows at most 15 names, so 18 clients give the first 15 names followed by " e mais 3".
    /// </summary>
    static string ListaClientesCurta(List<(int Cod, string Nome)> clientes) => string.Join(", ", clientes.Take(15).Select(c => c.Nome)) + (clientes.Count > 15 ? $" e mais {clientes.Count - 15}" : "");

    #region Criar
    (string resposta, Func<string> executar) PlanoCriar(List<(int Cod, string Nome)> clientes, string nomeAlvo, List<(int Id, string Nome, decimal Preco)> prods, QuandoP q)
    {
        // Builds the preview for a new promotion. A product goes only to the clients that have it
        // in their price table, and every other client-product pair is reported as left out.
        var normais = PrecosNormais(clientes.Select(c => c.Cod), prods.Select(p => p.Id));
        var promoAtivas = PromocoesAtivas(clientes.Select(c => c.Cod));
        var sql = new List<string>(); var fora = new List<string>(); int clientesComPromo = 0;
        foreach (var (cod, nome) in clientes)
        {
            var prodsDoCliente = prods.Where(p => normais.ContainsKey((cod, p.Id))).Select(p => new ProdutosJson { IdProd = p.Id, Preco = p.Preco }).ToList();
            foreach (var p in prods.Where(p => !normais.ContainsKey((cod, p.Id)))) fora.Add(nome + ": " + p.Nome);
            if (prodsDoCliente.Count == 0) continue;
            clientesComPromo++;
            // An active promotion is reused when it covers the same period. For weekly requests
            // that means the same Dias string; otherwise it must be a dated promotion with the
            // same start and end.
            var existente = promoAtivas.FirstOrDefault(l => l.IdCliente == cod && (q.Semanal ? l.Dias == q.Dias : !l.Semanal && l.Inicio == q.De && l.Final == q.Ate));
            if (existente != null)
            {
                // Merging keeps the products already in the promotion and overwrites the prices of
                // the ones being added, so a repeat request for the same period updates that
                // promotion instead of creating a second one.
                var atual = existente.Json.Produtos.ToDictionary(x => x.IdProd, x => x.Preco);
                foreach (var p in prodsDoCliente) atual[p.IdProd] = p.Preco;
                sql.Add(SqlAtualizaPromo(existente, atual.Select(kv => new ProdutosJson { IdProd = kv.Key, Preco = kv.Value })));
            }
            else sql.Add(SqlNovaPromo(cod, prodsDoCliente, q));
        }
        // The normal-price comparison appears only for a single client. For example, a normal
        // price of 30 and a promotion of 32 adds the warning, while a normal price of 0 never
        // warns.
        var linhasProd = string.Join("\n", prods.Select(p => { var comp = clientes.Count == 1 && normais.TryGetValue((clientes[0].Cod, p.Id), out var n) ? " (normal " + Reais(n) + ")" + (p.Preco >= n && n > 0 ? " ⚠️ não é menor que o normal" : "") : ""; return $"• {p.Nome}: {Reais(p.Preco)}{comp}"; }));
        var msg = "🏷️ Promoção para " + nomeAlvo + " — " + q.Texto + (q.Citou ? "" : " (não disse quando: o próximo dia de entrega)") + ":\n" + linhasProd;
        if (clientes.Count > 1) msg += "\nClientes: " + ListaClientesCurta(clientes);
        if (fora.Count > 0) msg += "\n⚠️ Fica de fora (o cliente não tem o produto na tabela de preços): " + string.Join("; ", fora.Take(10)) + (fora.Count > 10 ? $" e mais {fora.Count - 10}" : "");
        // When no client carries any of the products there is no SQL, so the plan returns no
        // closure.
        if (sql.Count == 0) return (msg + "\n\n⚠️ Nada para gravar.", null);
        var registro = $"Responsável criou promoção para {nomeAlvo} ({q.Texto}): {string.Join(", ", prods.Select(p => p.Nome + " " + Reais(p.Preco)))}";
        return (msg, () => {
            // All statements go in one write; on failure nothing is logged and the error text is
            // returned instead.
            if (!MySql.WriteMySql(string.Join("", sql))) return "⚠️ Não consegui gravar a promoção (erro no banco).";
            Registrar(registro + $" → {clientesComPromo} cliente(s).");
            // Names the client only when one client was targeted and it received the promotion;
            // otherwise the message shows the count.
            return $"✅ Promoção gravada para {(clientesComPromo == 1 && clientes.Count == 1 ? clientes[0].Nome : $"{clientesComPromo} cliente(s)")} — {q.Texto}.\n{linhasProd}";
        });
    }
    #endregion

    #region Alterar
    (string resposta, Func<string> executar) PlanoAlterar(List<(int Cod, string Nome)> clientes, string nomeAlvo, List<(int Id, string Nome, decimal Preco)> prods, QuandoP q)
    {
        // Changes prices, moves the period or adds products on existing active promotions,
        // collecting blockages instead of guessing when the request is ambiguous.
        var promos = PromocoesAtivas(clientes.Select(c => c.Cod));
        if (promos.Count == 0) return ("🔎 " + nomeAlvo + " não tem promoção valendo. Para criar: \"cria promoção pro ... : crespa 25 até sexta\".", null);
        var normais = PrecosNormais(clientes.Select(c => c.Cod), prods.Select(p => p.Id));
        var sql = new List<string>(); var feitos = new List<string>(); var bloqueios = new List<string>();
        foreach (var (cod, nome) in clientes)
        {
            var doCliente = promos.Where(l => l.IdCliente == cod).ToList();
            if (doCliente.Count == 0) continue;
            // A cited period means moving the promotion to that period. When the client has
            // several promotions and no product is named, there is no way to tell which one to
            // move, so the client is blocked.
            var adiarTodas = q.Citou ? q : null;
            if (adiarTodas != null && doCliente.Count > 1 && prods.Count == 0) { bloqueios.Add($"{nome} tem {doCliente.Count} promoções: diga o produto para eu saber qual mudar"); continue; }
            foreach (var l in doCliente)
            {
                var ped = l.Json.Produtos.ToDictionary(x => x.IdProd, x => x.Preco);
                bool bateu = false;
                foreach (var p in prods) if (ped.TryGetValue(p.Id, out var antigo)) { ped[p.Id] = p.Preco; bateu = true; feitos.Add($"{nome} ({l.Quando}): {p.Nome} {Reais(antigo)} → {Reais(p.Preco)}"); }
                // A promotion is moved when the client has just one, or when it held one of the
                // named products. For example, with two promotions and the product only in the
                // first, only the first moves.
                bool adia = adiarTodas != null && (doCliente.Count == 1 || bateu);
                if (!bateu && !adia) continue;
                if (adia) feitos.Add($"{nome}: {l.Quando} → {adiarTodas!.Texto}");
                sql.Add(SqlAtualizaPromo(l, ped.Select(kv => new ProdutosJson { IdProd = kv.Key, Preco = kv.Value }), adia ? adiarTodas : null));
            }
            // A product found in none of the client's promotions is added only if the client
            // carries it and has exactly one promotion to receive it.
            foreach (var p in prods) if (!doCliente.Any(l => l.Json.Produtos.Any(x => x.IdProd == p.Id)))
            {
                if (!normais.ContainsKey((cod, p.Id))) { bloqueios.Add(nome + ": não tem " + p.Nome + " na tabela de preços"); continue; }
                if (doCliente.Count != 1) { bloqueios.Add($"{nome}: {p.Nome} não está em nenhuma promoção (ele tem {doCliente.Count}; diga quando, ex.: \"cria promoção ... até sexta\")"); continue; }
                var l = doCliente[0];
                var ped = l.Json.Produtos.ToList(); ped.Add(new ProdutosJson { IdProd = p.Id, Preco = p.Preco });
                // Drops any statement already queued for this promotion, so the rebuilt one below
                // is the only update sent for it.
                sql.RemoveAll(s => s.EndsWith($"where Id = {l.Id};"));
                // The rebuild starts from the stored products and reapplies every named product
                // the promotion has or the client carries. This keeps earlier price changes and
                // earlier additions from this loop, and GroupBy keeps the last price when an id
                // repeats.
                var atual = ped.GroupBy(x => x.IdProd).ToDictionary(g => g.Key, g => g.Last().Preco);
                foreach (var adiciona in prods) if (atual.ContainsKey(adiciona.Id) || normais.ContainsKey((cod, adiciona.Id))) atual[adiciona.Id] = adiciona.Preco;
                sql.Add(SqlAtualizaPromo(l, atual.Select(kv => new ProdutosJson { IdProd = kv.Key, Preco = kv.Value }), adiarTodas));
                feitos.Add($"{nome} ({l.Quando}): + {p.Nome} {Reais(p.Preco)}");
            }
        }
        // The preview lists up to 30 changes and the following line adds up to 10 blockages.
        var msg = "🏷️ Mudar a promoção de " + nomeAlvo + ":\n" + (feitos.Count > 0 ? string.Join("\n", feitos.Take(30).Select(f => "• " + f)) + (feitos.Count > 30 ? $"\n… e mais {feitos.Count - 30}" : "") : "(nada a mudar)");
        if (bloqueios.Count > 0) msg += "\n" + string.Join("\n", bloqueios.Take(10).Select(a => "⚠️ " + a));
        if (sql.Count == 0) return (msg, null);
        return (msg, () => { if (!MySql.WriteMySql(string.Join("", sql))) return "⚠️ Não consegui gravar (erro no banco)."; Registrar($"Responsável mudou a promoção de {nomeAlvo}: {string.Join("; ", feitos.Take(20))}."); return "✅ Promoção atualizada:\n" + string.Join("\n", feitos.Take(30).Select(f => "• " + f)); });
    }
    #endregion

    #region Tirar
    (string resposta, Func<string> executar) PlanoTirar(List<(int Cod, string Nome)> clientes, string nomeAlvo, List<(int Id, string Nome, decimal Preco)> prods, QuandoP q)
    {
        var promos = PromocoesAtivas(clientes.Select(c => c.Cod));
        // With a cited period, weekly requests keep weekly promotions that share any day, and
        // dated requests keep dated promotions that overlap the range. For example, a promotion
        // from the 10th to the 15th matches a request from the 14th to the 20th.
        if (q.Citou) promos = q.Semanal ? promos.Where(l => l.Semanal && q.Dias.Split(',').Any(d => l.Dias.Contains(d))).ToList() : promos.Where(l => !l.Semanal && l.Inicio <= q.Ate && l.Final >= q.De).ToList();
        if (promos.Count == 0) return ("🔎 " + nomeAlvo + " não tem promoção valendo" + (q.Citou ? " (" + q.Texto + ")" : "") + ".", null);
        // Maps each client code to the first Apelido found; a code not in the list shows as "#"
        // plus the id.
        var cliNome = ListaClientes().GroupBy(x => x.Codigo).ToDictionary(g => g.Key, g => g.First().Apelido);
        var sql = new List<string>(); var feitos = new List<string>();
        foreach (var l in promos)
        {
            string nome = cliNome.GetValueOrDefault(l.IdCliente) ?? "#" + l.IdCliente;
            // Without named products the whole promotion is deleted.
            if (prods.Count == 0) { sql.Add($"delete from Promocao where Id = {l.Id};"); feitos.Add(nome + ": promoção " + l.Quando + " cancelada"); }
            else
            {
                var ficam = l.Json.Produtos.Where(x => !prods.Any(p => p.Id == x.IdProd)).ToList();
                if (ficam.Count == l.Json.Produtos.Count) continue; // promo não tem os produtos pedidos
                var tirados = string.Join(", ", prods.Where(p => l.Json.Produtos.Any(x => x.IdProd == p.Id)).Select(p => p.Nome));
                // Removing every product would leave an empty promotion, so it is deleted instead.
                if (ficam.Count == 0) { sql.Add($"delete from Promocao where Id = {l.Id};"); feitos.Add($"{nome} ({l.Quando}): tirei {tirados} (a promoção ficou vazia e foi cancelada)"); }
                else { sql.Add(SqlAtualizaPromo(l, ficam)); feitos.Add($"{nome} ({l.Quando}): tirei {tirados}"); }
            }
        }
        // Reached only when products were named and none of the matched promotions had them,
        // because without products every promotion queues a delete.
        if (sql.Count == 0) return ("🔎 Nenhuma promoção de " + nomeAlvo + " tem " + string.Join(", ", prods.Select(p => p.Nome)) + ".", null);
        return ("🏷️ Tirar promoção de " + nomeAlvo + ":\n" + string.Join("\n", feitos.Take(30).Select(f => "• " + f)) + (feitos.Count > 30 ? $"\n… e mais {feitos.Count - 30}" : ""),
            () => { if (!MySql.WriteMySql(string.Join("", sql))) return "⚠️ Não consegui gravar (erro no banco)."; Registrar($"Responsável tirou promoção de {nomeAlvo}: {string.Join("; ", feitos.Take(20))}."); return "✅ Feito:\n" + string.Join("\n", feitos.Take(30).Select(f => "• " + f)); });
    }
    #endregion
}
