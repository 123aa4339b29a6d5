using System.IO;
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

/// <summary>
/// Parte do RodadaGestor: classificar e preparar a oferta/recado que o responsável manda (fotos + preço + para quem) e mandar ou cancelar depois da confirmação.
/// </summary>
internal sealed partial class RodadaGestor {
    /// <summary>Fala do responsável que pede oferta/recado: junta as fotos, lê quem recebe e o texto, e deixa a oferta/recado pendente esperando ENVIAR ou CANCELAR.</summary>
    private async Task<bool> TratarOferta(Conversas cv, Mensagens m, bool proprio) {
        var texto = m.Mensagem.Trim();
        var tipo = TipoDeEnvio(texto);
        if (tipo is null) return false; // nem oferta nem recado
        bool recado = tipo == "recado";
        string oQue = recado ? "recado" : "oferta";
        // While any item is waiting on the manager, his word "recado" is treated as his answer to
        // that customer, not as a new notice.
        if (recado && Dia.Itens.Values.Any(i => i.AguardaResponsavel)) return false; // cliente esperando resposta do responsável: a fala dele ali é a resposta, não um recado novo
        // a foto (ou as fotos) que vão junto com a oferta: a da própria mensagem, ou as que ele mandou pouco antes/depois dela na conversa e que ainda não foram usadas em outra oferta/recado; no máximo 6.
        var dele = cv.Mensagens.Where(f => f.Tipo == TipoMensagem.Imagem && ((!f.Minha) || proprio) && !f.Id.StartsWith("local-") && (f.Id == m.Id || (!Dia.FotosOferta.Contains(f.Id) && f.Timestamp >= m.Timestamp - (recado ? MinutosSemRespostaResponsavel : SegundosFotosOferta))) && f.Timestamp <= m.Timestamp + 5).OrderBy(f => f.Timestamp).Take(6).ToList();
        var caminhos = new List<string>();
        foreach (var f in dele) {
            try { if (await host.BaixarMidiaRodada(f) && f.CaminhoArquivo.Length > 0 && File.Exists(f.CaminhoArquivo)) caminhos.Add(f.CaminhoArquivo); } catch { }
            // Each photo is marked as used even when its download failed, so the same picture is
            // never picked up again by a later offer or treated as a separate reply.
            Dia.MidiasFeitas.Add(f.Id); Dia.FotosOferta.Add(f.Id); Dia.RespostasDeLoja.Add(f.Id);
        }
        var ler = await LerOferta(texto, recado, caminhos.FirstOrDefault());
        var todos = ler.Todos; var clientesNomes = ler.Clientes; var msgNova = ler.Msg; var produto = ler.Produto;
        // o produto lido nomeia as fotos; sem produto, "Recado" ou "Oferta".
        if (caminhos.Count > 0) caminhos = FotosComNome(caminhos, produto.Length > 0 ? produto : (recado ? "Recado" : "Oferta"));
        if (msgNova.Trim().Length == 0) {
            EnviarPara(cv.Id, "Responsável", "🤔 Qual é o recado? Mande de novo com o texto, ex.: \"recado pra todos: amanhã não tem entrega\"");
            return true;
        }
        if (recado && clientesNomes.Count == 0 && !RxParaTodos.IsMatch(InterpretadorPedido.Norm(texto))) { EnviarPara(cv.Id, "Responsável", "🤔 Para quem é o recado? Mande de novo dizendo \"pra todos\" ou o nome dos clientes, ex.: \"recado pro Mercadinho e pro Paulo: ...\""); return true; }
        List<(int Codigo, string Apelido, string Celular)> lista;
        if (!todos && clientesNomes.Count > 0) {
            lista = [];
            var problemas = new List<string>();
            foreach (var nome in clientesNomes) {
                var cli = ClienteDaOferta(nome, out var erro);
                // The same customer named twice, or by both name and code, is added only once.
                if (cli is not null) { if (lista.All(x => x.Codigo != cli.Value.Codigo)) lista.Add(cli.Value); }
                else problemas.Add(erro);
            }
            // If even one name is uncertain, nothing is prepared. The manager has to resend with
            // codes, so a partial list is never sent by accident.
            if (problemas.Count > 0) {
                EnviarPara(cv.Id, "Responsável", $"🤔 Não mandei {(recado ? "o recado" : "a oferta")} ainda:\n" + string.Join("\n\n", problemas) + $"\n\nMande de novo com o código, ex.: \"{(recado ? "recado pro" : "oferece pro")} #123 e pro #45\".");
                Registrar($"Responsável pediu {oQue} para {string.Join(", ", clientesNomes)} → nome de cliente em dúvida, pedi o código.");
                return true;
            }
        } else lista = ClientesAtivos();
        // por celular (os últimos 8 dígitos), para não mandar duas vezes para o mesmo cliente.
        var destinos = new List<(int Codigo, string Apelido, string Celular)>();
        var vistos = new HashSet<string>();
        var semCel = new List<string>();
        foreach (var cli in lista) {
            var cel = PrimeiroCelular(cli.Celular);
            if (cel.Length == 0) { semCel.Add(cli.Apelido); continue; }
            if (EhNumeroDeResponsavel(cel)) continue; // o cadastro do cliente aponta pro celular do próprio responsável: não recebe
            // Customers are matched on the last 8 digits, so numbers that differ only by country
            // code, area code or a leading 9 still count as one phone and get a single message.
            var chave = (cel.Length >= 8 ? cel[^8..] : cel);
            if (!vistos.Add(chave)) continue;
            destinos.Add((cli.Codigo, cli.Apelido, cel));
        }
        if (destinos.Count == 0) {
            EnviarPara(cv.Id, "Responsável", $"🤔 Não achei para quem mandar {(recado ? "o recado" : "a oferta")}" + (!todos && clientesNomes.Count > 0 ? " (os clientes citados não têm celular cadastrado)." : $" (nenhum cliente com carga nos últimos {15} dias e celular cadastrado)."));
            return true;
        }
        // The offer is stored and saved before the confirmation prompt goes out, so a later ENVIAR
        // or CANCELAR can still find it after a restart.
        var oferta = new OfertaPendente { Id = ++Dia.ProximaOferta, Tipo = tipo, Chat = cv.Id, Texto = texto, Mensagem = msgNova, Fotos = caminhos, Produto = produto, Clientes = destinos.Select(x => x.Codigo).ToList(), Apelidos = destinos.Select(x => x.Apelido).ToList(), Celulares = destinos.Select(x => x.Celular).ToList(), CriadaEm = Agora() };
        Dia.Ofertas.Add(oferta);
        SalvarDia();
        string onde = !todos && clientesNomes.Count > 0 ? $"{destinos.Count} cliente(s)" : $"{destinos.Count} cliente(s) com carga nos últimos {15} dias";
        // More than 20 recipients are shown only as a count, to keep the prompt short.
        string cada = destinos.Count <= 20 ? "\n" + string.Join("\n", destinos.Select(x => "• " + x.Apelido)) : "";
        EnviarPara(cv.Id, "Responsável", $"📣 {(recado ? "Recado pronto" : "Oferta pronta")}" + (produto.Length > 0 ? $" ({produto})" : "") + $" para {onde}:{cada}\n\n" +
            $"Mensagem que vai:\n\"{msgNova}\"\n" + (caminhos.Count > 0 ? $"+ {caminhos.Count} foto(s)\n" : "(sem foto)\n") + (semCel.Count > 0 ? $"Sem celular cadastrado (não vão receber): {string.Join(", ", semCel.Take(10))}\n" : "") +
            $"\nResponda ENVIAR para mandar ou CANCELAR. (#O{oferta.Id})");
        Registrar($"Responsável pediu {oQue} (\"{Resumo1(texto)}\") → pronto para {destinos.Count} cliente(s), esperando ENVIAR (#O{oferta.Id}).");
        return true;
    }

    /// <summary>Resposta do responsável que confirma ou cancela uma oferta/recado pendente, com ou sem o número (um pedido de prazo estourado tem prioridade).</summary>
    private bool ResponderOferta(string chatResp, string texto) {
        if (Dia.Ofertas.Count == 0) return false;
        var t = InterpretadorPedido.Norm(texto).Trim();
        int? nro = null;
        // This accepts "#3", "#O3", "o3", "03 enviar" and similar forms. The number is taken out
        // of the text, and the rest is read as the command.
        var mNr = Regex.Match(t, @"^(?:#\s*[o0]?|[o0](?=\s*\d))\s*(\d+)\b[\s:\-]*(.*)$");
        if (mNr.Success) { nro = int.Parse(mNr.Groups[1].Value); t = mNr.Groups[2].Value.Trim(); }
        var p = t.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Longer sentences are left to the other handlers. A yes or no to an offer is expected to
        // be short.
        if (p.Length > 6) return false;
        if (nro is null && Regex.IsMatch(t, @"\bpedidos?\b")) return false; // falando de pedido, não de oferta/recado
        bool enviar = RxEnviarOferta.IsMatch(t), cancelar = !enviar && RxCancelarOferta.IsMatch(t);
        if (!enviar && !cancelar) return false;
        if (nro is null && Regex.IsMatch(t, @"\b(todos|todas|tudo)\b")) {
            var todas = Dia.Ofertas.ToList();
            // Sending asks for the PIN first, and returns here until the PIN is given. Cancelling
            // never needs the PIN.
            if (!cancelar && PedirPin(chatResp, texto, $"enviar {todas.Count} oferta(s)/recado(s) aos clientes")) return true;
            // The list is copied before it is cleared, so the sends and the reply below still see
            // every offer.
            Dia.Ofertas.Clear(); SalvarDia();
            if (cancelar) { EnviarPara(chatResp, "Responsável", $"✅ Certo, cancelei {todas.Count} oferta(s)/recado(s): " + string.Join(", ", todas.Select(x => "#O" + x.Id)) + "." + (Dia.ForaDoPrazo.Count > 0 ? $"\nAinda há {Dia.ForaDoPrazo.Count} pedido(s) fora do prazo esperando (\"cancela todos os pedidos\" ou \"sim todos os pedidos\")." : "")); Registrar("Responsável cancelou todas as ofertas/recados (" + string.Join(", ", todas.Select(x => "#O" + x.Id)) + ")."); }
            else foreach (var o in todas) EnviarOferta(o, chatResp);
            return true;
        }
        bool acao = Regex.IsMatch(t, @"^(enviar|envia|envie|manda|mande|pode mandar|pode enviar|dispara|cancel\w*)\b");
        // Without a number or an explicit command verb, a plain "sim" while orders are overdue or
        // a customer is waiting belongs to that flow, not to an offer.
        if (nro is null && !acao && (Dia.ForaDoPrazo.Count > 0 || Dia.Itens.Values.Any(i => i.AguardaResponsavel))) return false; // frase livre durante prazo estourado / cobrança sem resposta é instrução, não o SIM/Não de uma oferta
        // A reply with no number resolves only when exactly one offer is pending. Otherwise the
        // manager is shown the list and asked for a number.
        var o1 = nro is not null ? Dia.Ofertas.FirstOrDefault(x => x.Id == nro) : (Dia.Ofertas.Count == 1 ? Dia.Ofertas[0] : null);
        // A number that matches no pending offer is left unhandled, so another flow can claim it.
        if (o1 is null) { if (nro is not null) return false; EnviarPara(chatResp, "Responsável", $"🤔 Tenho {Dia.Ofertas.Count} ofertas/recados esperando:\n" + string.Join("\n", Dia.Ofertas.Select(x => $"• #O{x.Id} \"{Resumo1(x.Texto)}\" ({x.Clientes.Count} clientes)")) + $"\nResponda com o número, ex.: #O{Dia.Ofertas[0].Id} enviar"); return true; }
        if (!cancelar && PedirPin(chatResp, texto, $"enviar {(o1.Tipo == "recado" ? "o recado" : "a oferta")} #O{o1.Id} para {o1.Clientes.Count} cliente(s)")) return true;
        // The offer is removed and saved before sending, so a repeated ENVIAR cannot send it
        // twice.
        Dia.Ofertas.Remove(o1); SalvarDia();
        if (cancelar) { EnviarPara(chatResp, "Responsável", $"✅ Certo, não mandei " + (o1.Tipo == "recado" ? "o recado" : "a oferta") + "."); Registrar($"Responsável cancelou {(o1.Tipo == "recado" ? "o recado" : "a oferta")} #O{o1.Id}."); return true; }
        EnviarOferta(o1, chatResp);
        return true;
    }

    private void EnviarOferta(OfertaPendente o, string chatResp) {
        if (Config.SoObservar) {
            EnviarPara(chatResp, "Responsável", $"🧪 Modo teste (só observar): não mandei {(o.Tipo == "recado" ? "o recado" : "a oferta")}. Iria para {o.Clientes.Count} cliente(s).");
            Registrar($"🧪 {(o.Tipo == "recado" ? "Recado" : "Oferta")} #O{o.Id} → mandaria para {o.Clientes.Count} cliente(s): {string.Join(", ", o.Apelidos.Take(30))} (teste: não enviei).");
            return;
        }
        int ok = 0;
        for (int i = 0; i < o.Celulares.Count; i++) {
            var cel = o.Celulares[i];
            // foto(s) + a mensagem no caption da primeira foto; sem foto, só a mensagem.
            bool enviado;
            if (o.Fotos.Count > 0) {
                // Only the first file carries the message as its caption, and only that file's
                // result is counted. The extra photos are queued with an empty caption.
                enviado = SaidaGlobal.EnfileirarArquivo(o.Mensagem, cel, o.Fotos[0], true, false);
                for (int k = 1; k < o.Fotos.Count; k++) SaidaGlobal.EnfileirarArquivo("", cel, o.Fotos[k], true, false);
            } else {
                // An existing chat with this number is reused. If there is none, an address is
                // built with country code 55.
                var cvDest = host.Cache.Conversas.Values.FirstOrDefault(v => !v.EhGrupo && v.Numero.EndsWith(cel.Length >= 8 ? cel[^8..] : cel));
                enviado = EnviarPara(cvDest?.Id ?? ("55" + cel + "@s.whatsapp.net"), o.Apelidos[i], o.Mensagem) is not null;
            }
            if (enviado) ok++;
        }
        EnviarPara(chatResp, "Responsável", $"✅ {(o.Tipo == "recado" ? "Recado enviado" : "Oferta enviada")} para {ok} cliente(s)" + (ok < o.Celulares.Count ? $" ({o.Celulares.Count - ok} não foram, veja o registro)." : "."));
        Registrar($"{(o.Tipo == "recado" ? "Recado" : "Oferta")} #O{o.Id} (\"{Resumo1(o.Texto)}\") → mandei para {ok} de {o.Celulares.Count} cliente(s).");
    }

    /// <summary>Clientes com carga nos últimos 15 dias, ordenados pelo apelido do cadastro.</summary>
    private List<(int Codigo, string Apelido, string Celular)> ClientesAtivos() {
        var ativos = new HashSet<int>();
        try {
            var dt = MySql.ReadMySql("select distinct IdCliente from vendasPed" + $" where Cancelado = 0 and DataVenda >= adddate(curdate(), interval -{15} day)", 0);
            if (dt.Columns.Count > 0) foreach (System.Data.DataRow row in dt.Rows) ativos.Add(Convert.ToInt32(row["IdCliente"]));
        } catch { }
        return ListaClientes().Where(c => ativos.Contains(c.Codigo)).OrderBy(c => c.Apelido).ToList();
    }

    /// <summary>O cliente que o responsável quis dizer: pelo #código ou pelo apelido na lista de clientes; sem certeza, devolve a lista dos candidatos com o endereço, para o responsável confirmar com o código.</summary>
    private (int Codigo, string Apelido, string Celular)? ClienteDaOferta(string nome, out string problema) {
        problema = "";
        var lista = ListaClientes();
        var mCod = Regex.Match(nome, @"#?(\d{1,6})$");
        // A "#code" that matches no customer falls through to the name search below.
        if (mCod.Success && nome.TrimStart().StartsWith('#') && int.TryParse(mCod.Groups[1].Value, out var cod)) { var c = lista.FirstOrDefault(x => x.Codigo == cod); if (c.Codigo > 0) return c; }
        var res = NomeCliente.Achar(lista, nome, null, null);
        // Only a single clear match is accepted without question. Ties go back to the manager as
        // candidates.
        if (res.Melhor is not null && (res.Opcoes is null || res.Opcoes.Count <= 1)) return lista.FirstOrDefault(x => x.Codigo == res.Melhor.Codigo);
        var cands = (res.Opcoes is { Count: > 0 } ? res.Opcoes : res.Parecidos).Take(6).ToList();
        if (cands.Count == 0) { problema = $"• \"{nome}\": não achei esse cliente."; return null; }
        var onde = new Dictionary<int, string>();
        try {
            // The candidates' addresses help the manager tell customers with the same name apart.
            // If that lookup fails, only the codes and names are shown.
            var dt = MySql.ReadMySql("select codigo, coalesce(ender,'') ender, coalesce(bairro,'') bairro from clientes where codigo in (" + string.Join(",", cands.Select(x => x.Codigo)) + ")", 0);
            if (dt.Columns.Count > 0) foreach (System.Data.DataRow r in dt.Rows) onde[Convert.ToInt32(r["codigo"])] = string.Join(", ", new[] { Convert.ToString(r["ender"])?.Trim() ?? "", Convert.ToString(r["bairro"])?.Trim() ?? "" }.Where(x => x.Length > 0));
        } catch { }
        problema = $"• \"{nome}\" pode ser:\n" + string.Join("\n", cands.Select(x => $"   #{x.Codigo} {x.Apelido}" + (onde.GetValueOrDefault(x.Codigo, "") is { Length: > 0 } o ? $" — {o}" : "")));
        return null;
    }

    /// <summary>O primeiro celular válido de uma célula do cadastro (separados por ; / , | ou " e "), com DDD e sem o 55: o de 11 dígitos; o de 10 dígitos fica como reserva (normalmente é fixo).</summary>
    private static string PrimeiroCelular(string cel) {
        string reserva = "";
        foreach (var parte in Regex.Split(cel ?? "", @"[/,;|]| e ")) {
            var d = PedidoServico.SoDigitos(parte).TrimStart('0');
            // The country prefix is removed only when enough digits remain, so a number such as
            // 5512345678 keeps its leading 55.
            if (d.StartsWith("55") && d.Length >= 12) d = d[2..];
            // The first 11-digit number wins at once. A 10-digit number is kept as a fallback only
            // when no 11-digit number follows it.
            if (d.Length == 11) return d;
            if (d.Length == 10 && reserva.Length == 0) reserva = d;
        }
        return reserva;
    }

    /// <summary>O LLM decide: para todos ou para quais clientes (nome ou código), o produto e o texto final para o cliente. Quando o responsável escreve o preço ("R$ 6"), ele tem que estar na mensagem; se não bater, cai para o texto simples do dono.</summary>
    private static async Task<(bool Todos, List<string> Clientes, string Msg, string Produto)> LerOferta(string texto, bool recado = false, string? foto = null) {
        string msg = "", produto = "";
        bool todos = true;
        List<string> nomes = [];
        string Padrao = "", system = recado
            ? "Você é o assistente do DONO de um atacado de hortifruti. Ele pediu para mandar um RECADO aos clientes pelo WhatsApp (pode ter foto junto). Responda SOMENTE com um objeto JSON: " + "{\"todos\": false, \"clientes\": [], \"mensagem\": \"\"}\n\"clientes\": os nomes (ou #códigos) dos clientes que ele citou (\"avisa o Mercadinho e o Paulo que...\" → [\"Mercadinho\", \"Paulo\"]). \"todos\": true só se ele disser que é para todos os clientes.\n\"mensagem\": o recado que vai para o cliente, em português do Brasil, educado e curto, com EXATAMENTE as informações que ele deu (dia, horário, valor, motivo), escrito para o cliente (\"avisa todos que amanhã não tem entrega\" → \"Olá! Passando para avisar que amanhã não teremos entrega. Obrigado!\"). Não acrescente informação, data, valor ou promessa que ele não disse. Não use nome de cliente nem campos para preencher."
            : "Você é o assistente do DONO de um atacado de hortifruti (verduras, legumes, frutas). Ele pediu para oferecer um produto aos clientes pelo WhatsApp (as fotos vão junto). " + "Responda SOMENTE com um objeto JSON: {\"todos\": true, \"clientes\": [], \"produto\": \"\", \"mensagem\": \"\"}\n\"produto\": o nome do produto, curto e comum (ex.: \"Salsa\", \"Coentro\", \"Alface crespa\", \"Tomate\"): o que ele escreveu ou, se ele não escreveu, o que aparece na FOTO; vazio se não der para saber.\n\"clientes\": os nomes (ou #códigos) dos clientes que ele citou para receber (\"oferece pro Mercadinho e pro Paulo\" → [\"Mercadinho\", \"Paulo\"]). Se ele disser \"todos\", \"todos os clientes\" ou não citar ninguém, \"todos\": true e \"clientes\" vazio; se citar clientes, \"todos\": false.\n\"mensagem\": o texto curto e simpático que vai para o cliente, em português do Brasil, oferecendo o PRODUTO pelo nome (ex.: \"Olá! 😊 Chegou salsa fresquinha hoje, R$ 6,00. Tem interesse?\"), com o que ele disse (qualidade, quantidade, a partir de quando). Se ele escreveu o PREÇO (\"6 reais\", \"R$ 6\", \"6,50\"), o preço TEM que estar na mensagem, no formato R$ 6,00, com o mesmo valor; só diga a unidade (maço, caixa, kg) se ele disse. Se ele não escreveu preço, NÃO fale de preço nem de valor. Não invente produto, preço, prazo ou desconto. Não use nome de cliente nem campos para preencher. Termine perguntando se o cliente quer.";
        try {
            // The model call is cut off after 60 seconds. A timeout or any other failure is
            // swallowed, and the method carries on to the template fallback.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));
            // oferta com foto: a foto vai junto para o LLM ler o produto; recado ou sem foto, só o texto.
            var textoIa = $"{system}\nA foto da oferta vai junto.\nMensagem do dono:\n{texto}";
            // Only an offer whose photo file still exists is sent to the model together with the
            // image. A notice, or an offer without a photo, goes to the model as text only.
            var resposta = (recado || foto is null || !File.Exists(foto))
                ? await Transcricao.PerguntarTexto(system, "Mensagem do dono:\n" + texto, cts.Token, json: true)
                : await Transcricao.Transcrever(foto, "image/jpeg", "", true, cts.Token, promptPronto: textoIa, json: true);
            var i = resposta.IndexOf('{'); var j = resposta.LastIndexOf('}');
            if (i >= 0 && j > i) {
                var o = (Newtonsoft.Json.Linq.JObject)JsonDoGoogle.Ler(resposta[i..(j + 1)]);
                var tk = o["todos"];
                todos = tk?.Type == Newtonsoft.Json.Linq.JTokenType.Boolean ? (bool)tk : !string.Equals((string?)tk, "false", StringComparison.OrdinalIgnoreCase);
                if (o["clientes"] as Newtonsoft.Json.Linq.JArray is { } arr) nomes = arr.Select(x => ((string?)x ?? "").Trim()).Where(x => x.Length > 0).ToList();
                msg = ((string?)o["mensagem"] ?? "").Trim();
                produto = ((string?)o["produto"] ?? "").Trim();
                // The product name also becomes part of the photo file names, so separators and
                // symbols are removed. It is then capped at 40 characters and capitalised, for
                // example "salsa/crespa" becomes "Salsacrespa".
                produto = Regex.Replace(produto, "[^\\p{L}\\p{N} .\\-]", "").Trim(); // nome de arquivo e de produto: sem barra/dois-pontos
                if (produto.Length > 40) produto = produto[..40].Trim();
                if (produto.Length > 0) produto = char.ToUpper(produto[0]) + produto[1..];
            }
        } catch { }
        if (nomes.Count > 0) todos = false;
        if (recado && Padrao.Length == 0) Padrao = Regex.Replace(texto.Trim(), @"^\W*(pode |manda |mande |favor |por favor |deixa |deixe )?(um |o )?(recado|avis\w*|comunic\w*|informa\w*|lembr[ae]\w*)\b[^:]*?(:|\bque\b)\s*", "", RegexOptions.IgnoreCase).Trim();
        // nada que o LLM inventou (preço, data, prazo) pode ir para o cliente sem o dono ter dito: todo número da mensagem final tem de aparecer na fala dele; senão vale o texto do dono.
        var doDono = Valores(texto);
        // Any number in the drafted message that the manager did not write, such as a price, date
        // or quantity, throws the draft away, so only figures he typed can reach a customer. An
        // empty message then falls back to the plain template.
        if (Valores(msg).Any(v => !doDono.Contains(v))) msg = "";
        // preço que ele escreveu: tem que estar na mensagem final
        var preco = PrecoEscrito(texto);
        // For an offer where he wrote a price, the draft must carry that same value. A draft that
        // drops the price is discarded too, even when every other number in it passes the check
        // above.
        if (!recado && preco.HasValue && !Valores(msg).Contains(preco.Value)) msg = "";
        if (!recado)
            Padrao = "Olá! 😊 " + (produto.Length > 0 ? "Temos " + produto.ToLowerInvariant() + " hoje" : "Temos essa oferta hoje") + (preco.HasValue ? ", " + BrinoNor.Impressao.EstiloDoc.Moeda(preco.Value) : "") + ". Tem interesse?";
        if (Padrao.Length > 0) Padrao = char.ToUpper(Padrao[0]) + Padrao[1..];
        // A draft shorter than 10 characters counts as no draft, and the fallback template is
        // used. For a notice with no usable draft, the fallback is his own text with the leading
        // "recado ...:" or "avisa que" phrasing stripped.
        return (todos, nomes, msg.Length >= 10 ? msg : Padrao, produto);
    }
}
