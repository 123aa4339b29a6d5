using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

internal sealed partial class RodadaGestor
{
    /// <summary>
    /// Resolve a loja e a data de entrega de cada pedido lido. Devolve primeiro as ordens prontas,
    /// com as do mesmo cliente e dia juntas, e depois as que ficam para o gestor decidir.
    /// </summary>
    private List<Ordem> ResolverOrdens(IEnumerable<PedidoLido> pedidos, ClienteRodada remetente, string numero)
    {
        // A sender with code zero is treated as the house's own order: no group restriction, and
        // missing data goes to staff rather than defaulting to the sender.
        bool proprio = remetente.Codigo == 0;
        DateTime hoje = DateTime.Today;
        // Own orders default to the next day; others take the service's normal order date, which
        // also bounds stale dates on the paper.
        DateTime c = proprio ? ProximoDia() : PedidoServico.DataDoPedido();

        var lacunas = new List<Ordem>();
        var licitas = new List<Ordem>();
        var lista = pedidos.ToList();

        // Clientes cadastrados com este telefone; só valem quando são poucos.
        var clientesDoNumero = new List<(int, string, string)>();
        try
        {
            // Short numbers would match too many phones; the lookup is skipped below eight
            // characters.
            if(numero.Length >= 8)
            {
                var achados = PedidoServico.ClientesDoNumero(ListaClientes(), numero);
                // Zero matches or more than six are discarded so a shared or generic number cannot
                // steer name matching.
                if(achados.Count >= 1 && achados.Count <= 6) clientesDoNumero = achados;
            }
        }
        catch
        {
        }

        // O mesmo nome em ordens com OCs diferentes para o mesmo dia: cada uma vira lacuna.
        Dictionary<int, string> homonimas = [];

        // Only orders with both a name and an OC are grouped; the key is the normalized name plus
        // the parsed day, so an unreadable date groups under an empty day.
        foreach(var g in lista.Select((p, i) => (p, i)).Where(x => x.p.Cliente.Trim().Length > 0 && x.p.Oc.Trim().Length > 0).GroupBy(x => $"{ChaveNome(x.p.Cliente)}|{LeitorMidia.LerData(x.p.Data, hoje)?.ToString("yyyyMMdd")}"))
        {
            var ocs = g.Select(x => x.p.Oc.Trim()).Distinct().ToList();
            // Two or more distinct OCs under one name and day means the name alone cannot tell the
            // stores apart, so every order of the group is set aside.
            if(ocs.Count >= 2)
                foreach(var x in g) homonimas[x.i] = $"li o mesmo nome (\"{x.p.Cliente}\") em {ocs.Count} ordens diferentes para o mesmo dia (OC {string.Join(", ", ocs)}); confira a loja de cada uma";
        }

        // Família da loja do remetente: calculada só quando alguma ordem precisa dela.
        HashSet<int>? familia = null;
        foreach(var (w0, v) in lista.Select((x, j) => (x, j)))
        {
            var w = w0;
            // Data que é na verdade parte de um número do texto: descartada.
            if(w.Data.Trim().Length > 0 && LeitorMidia.LerData(w.Data, hoje) is { } dx && LeitorMidia.DataEhFracaoDoTexto(dx, string.Join("\n", w.Itens))) w = w with { Data = "" };

            // Entrega anterior ao dia do pedido: é nota reaproveitada, vale a entrega normal.
            if(!proprio && w.Data.Trim().Length > 0 && LeitorMidia.LerData(w.Data, hoje) is { } dn && dn.Date < c.Date)
            {
                Diagnostico($"{remetente.Apelido}: o papel diz entrega {dn:dd/MM}, antes do dia do pedido → é nota/pedido anterior reaproveitado: usei a entrega normal ({c:dd/MM})" + (w.Oc.Trim().Length > 0 ? $" e ignorei o número {w.Oc.Trim()}." : "."));
                // The OC is dropped with the date because it belongs to the reused older order,
                // not this one.
                w = w with { Data = "", Oc = "" };
            }
            string cliente = w.Cliente.Trim();
            string su     = homonimas.GetValueOrDefault(v, "");
            // A name taken from a suspect field is only flagged when no homonym reason already
            // exists, keeping the first reason.
            if(su.Length == 0 && CampoSuspeito(w.Campo)) su = $"o nome da loja veio do campo \"{w.Campo}\", que não é a unidade de entrega";
            int codLoja = 0;
            string apelido = "";
            List<OpcaoLoja>? op = null;
            bool dataPeloAdmin = false;

            if(su.Length <= 0)
            {
                if(cliente.Length == 0)
                {
                    // For own orders the date is still checked below so staff see it with the gap.
                    if(proprio) { su = "o pedido não diz de qual cliente é"; dataPeloAdmin = true; }
                    // Telefone de mais de uma loja e pedido sem nome: o arquivo decide, ou fica para o gestor.
                    else if(!TelefoneSoDele(remetente) && LojasDoTelefone(numero) is { Count: >= 2 } solto)
                    {
                        // Only when the phone belongs to two or more stores; a phone of one store
                        // falls through to the sender.
                        if(LojaDoArquivoSemNome(w, solto, remetente, numero, c, out var razaoLoja) is { } lojaArq)
                        {
                            (codLoja, apelido) = lojaArq;
                            Diagnostico($"{remetente.Apelido}: o arquivo não diz a loja e o telefone é de {solto.Count} lojas → é de {lojaArq.Item2}: {razaoLoja}.");
                        }
                        else if(Config.ModoTeste)
                        {
                            codLoja = remetente.Codigo; apelido = remetente.Apelido;
                            Diagnostico($"{remetente.Apelido}: o arquivo não diz a loja e não deu para escolher ({razaoLoja}) → modo teste: usei quem mandou.");
                        }
                        else
                        {
                            su = $"o arquivo não diz qual é a loja e o telefone é de mais de uma loja{(razaoLoja.Length > 0 ? $" ({razaoLoja})" : "")}";
                            op = solto;
                        }
                    }
                    else { codLoja = remetente.Codigo; apelido = remetente.Apelido; }
                }
                else
                {
                    // Entrega pedida pelo papel, quando é válida: ajuda a achar a planilha do cliente.
                    DateTime? entregaDita = null;
                    if(w.Data.Trim().Length > 0 && LeitorMidia.LerData(w.Data, hoje) is { } wn && LeitorMidia.ValidarEntrega(wn, hoje, Config.ModoTeste) is { Item2.Length: 0 } wv) entregaDita = wv.Item1;

                    bool casou = false;
                    int codEscolhido;
                    // A name like "#123" picks the store by code, preferring the phone's own
                    // stores before the full list.
                    if(cliente.Length > 1 && cliente[0] == '#' && int.TryParse(cliente[1..], out codEscolhido))
                    {
                        var idx = clientesDoNumero.FindIndex(l => l.Item1 == codEscolhido);
                        var esc = idx >= 0 ? clientesDoNumero[idx] : ListaClientes().FirstOrDefault(x => x.Item1 == codEscolhido);
                        // A code that matches nothing leaves the default tuple with code zero, so
                        // name matching runs instead.
                        if(esc.Item1 > 0) { codLoja = esc.Item1; apelido = esc.Item2; cliente = apelido; casou = true; }
                    }
                    // Phone stores are tried before the global search because they are few and
                    // more likely.
                    if(!casou && clientesDoNumero.Count >= 1 && PedidoServico.CasarLoja(cliente, clientesDoNumero) is int gi)
                    {
                        (codLoja, apelido) = (clientesDoNumero[gi].Item1, clientesDoNumero[gi].Item2);
                        casou = true;
                    }
                    if(!casou)
                    {
                        var x = NomeCliente.Achar(ListaClientes(), cliente, numero,
                            codigo => PedidoServico.LocalizarPlanilhaDoCliente(codigo, entregaDita) != null);
                        if(x.Melhor is { } m) { codLoja = m.Codigo; apelido = m.Apelido; }
                        else { su = x.Motivo; op = OpcoesDoNome(x); dataPeloAdmin = proprio && op == null; }
                    }
                }
            }

            // Fora do modo teste, a loja tem que ser da família do remetente.
            if(!proprio && (codLoja > 0 || op != null))
            {
                // Computed once and reused for every order in this batch.
                familia ??= LojasDoRemetente(remetente, numero);
                if(codLoja > 0 && !familia.Contains(codLoja))
                {
                    if(Config.ModoTeste)
                        Diagnostico($"🔒 Teste: {remetente.Apelido} mandou pedido para {apelido}, que não é loja deste telefone nem do mesmo dono. Fora do modo teste eu não lançaria (iria para você conferir).");
                    else
                    {
                        su = $"o pedido é para {apelido}, que não é loja deste telefone nem do mesmo dono (pedido de um cliente não entra na linha de outro)";
                        // Options are cleared too, so nothing outside the group can be picked by
                        // staff.
                        codLoja = 0; apelido = ""; op = null;
                    }
                }
                // Outside test mode staff may only choose among group stores; an empty list
                // becomes null so no empty choice is offered.
                if(op != null && !Config.ModoTeste) { op = op.Where(o => familia.Contains(o.Codigo)).ToList(); if(op.Count == 0) op = null; }
            }

            // Dia do pedido: o do papel, se ele traz e é válido; se não, o normal.
            DateTime entrega = c;
            // The paper's date is also checked for gaps that offer options or await staff, so a
            // bad date replaces their reason.
            if((su.Length == 0 || op != null || dataPeloAdmin) && w.Data.Trim().Length > 0)
            {
                // A failed date overrides the options: staff must resolve the date, not the store.
                if(LeitorMidia.LerData(w.Data, hoje) is not { } de) { su = $"não entendi a data de entrega \"{w.Data}\""; op = null; dataPeloAdmin = false; }
                else
                {
                    var validada = LeitorMidia.ValidarEntrega(de, hoje, Config.ModoTeste);
                    if(validada.Item2.Length > 0) { su = validada.Item2; op = null; dataPeloAdmin = false; }
                    else entrega = validada.Item1;
                }
            }

            // The key uses the name as read, so the same store under different spellings is merged
            // only when the text matches.
            string chave = cliente.Length > 0 ? cliente : apelido.Length > 0 ? apelido : "(sem nome)";
            if(su.Length > 0) lacunas.Add(new(chave, 0, "", entrega, w.Itens, w.Oc, su, op, dataPeloAdmin, proprio, null));
            else licitas.Add(new(chave, codLoja, apelido, entrega, w.Itens, w.Oc, "", null, false, proprio, null));
        }

        // Junta as ordens do mesmo cliente no mesmo dia e descarta as repetidas (mesma OC ou mesmos itens).
        var ordens = new List<Ordem>();
        var chaves = new HashSet<string>();
        foreach(var o in licitas)
        {
            string dia = o.Entrega.ToString("yyyyMMdd");
            // An order repeating an OC already seen for this client and day is dropped.
            if(o.Oc.Length > 0 && !chaves.Add($"{o.Cliente}|{dia}|oc|{o.Oc}")) continue;
            // Items are lowercased and sorted, so the same lines in another order or case count as
            // a repeat, even with a different OC.
            if(!chaves.Add($"{o.Cliente}|{dia}|itens|{string.Join(";", o.Linhas.Select(x => x.ToLowerInvariant()).OrderBy(x => x))}")) continue;

            // Orders merge only when their OCs do not conflict; the joined OC keeps each distinct
            // non-empty value.
            int idx = ordens.FindIndex(x => x.Cliente == o.Cliente && x.Entrega.Date == o.Entrega.Date && !OcsDiferentes(x.Oc, o.Oc));
            if(idx < 0) ordens.Add(o);
            else ordens[idx] = ordens[idx] with
            {
                Linhas = [..ordens[idx].Linhas, ..o.Linhas],
                Oc = string.Join(", ", new[] { ordens[idx].Oc, o.Oc }.Where(x => x.Length > 0).Distinct())
            };
        }

        // Ready orders come first, gaps after, each in input order.
        return [..ordens, ..lacunas];
    }
}
