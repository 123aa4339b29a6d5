using System.Collections.Concurrent;
using BrinoNor.Conf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BrinoNor.Sincronizacao;

/// <summary>
/// Importa o que o aplicativo mandou (pedidos, preços, gastos, cadastros) e envia
/// ao servidor do app os cadastros e pedidos do BrinoNor.
/// </summary>
internal static class SincronizadorApp
{
    static readonly SemaphoreSlim Trava = new(1, 1);

    /// <summary>Quantos itens, no máximo, entram em cada lote (importação e envio).</summary>
    const int Lote = 200;

    /// <summary>Tamanho máximo de um lote de envio, em caracteres do JSON.</summary>
    const int TamanhoMaxLote = 1_500_000;

    /// <summary>
    /// Pedidos que o app editou e o BrinoNor recusou: guarda o GuidApp do pedido e a mensagem do erro.
    /// </summary>
    internal static Dictionary<string, string> ErrosEdicao => Estado.ErrosEdicao;

    /// <summary>Saber se o pedido que o app manda é uma edição de um pedido que já está aqui.</summary>
    static bool EhEdicao(JObject reg)
        => reg["Dados"] is JObject d && d.TryGetValue("Edicao", out var e) && e.Type != JTokenType.Null && e.ToString().Length > 0;

    static EstadoSync? estado;
    public static EstadoSync Estado => estado ??= EstadoSync.Carregar();

    /// <summary>Quando alguma sincronização tem que contar o que aconteceu (tela aberta).</summary>
    public static event Action<ResumoSync>? Terminou;

    /// <summary>
    /// This is true while some caller holds the single slot of Trava, whether that is the
    /// automatic, manual or import-only path.
    /// </summary>
    public static bool EmAndamento => Trava.CurrentCount == 0;

    /// <summary>
    /// Roda <paramref name="trabalho"/> com a mesma trava da sincronização
    /// automática, para que duas conversas com o servidor do app não corram
    /// ao mesmo tempo. Devolve <c>false</c> se uma sincronização já estava
    /// em andamento (o chamador decide se tenta de novo).
    /// </summary>
    internal static async Task<bool> ComTrava(Func<Task> trabalho)
    {
        // Wait(0) does not queue the caller. If another sync holds the lock, the method returns
        // false at once and does not run the work.
        if (!Trava.Wait(0))
            return false;
        try { await trabalho(); }
        finally { Trava.Release(); }
        return true;
    }

    static System.Windows.Forms.Timer? timer;

    // ====================================================================
    //  Sincronização automática
    // ====================================================================
    public static void IniciarAutomatico()
    {
        // A second call does not create another timer, so ticks never double up.
        if (timer != null) return;
        timer = new System.Windows.Forms.Timer { Interval = 30_000 };
        timer.Tick += async (_, _) =>
        {
            var e = Estado;
            if (!e.Automatico || EmAndamento || !MySql.Conexão
                || Config.OpçaoAcess.Cpf.Length == 0)
                return;
            // The minimum interval between automatic attempts is at least 2 minutes, whatever
            // Minutos is set to. The 30-second tick only checks this condition.
            if (e.UltimaTentativa != null
                && DateTime.Now - e.UltimaTentativa < TimeSpan.FromMinutes(Math.Max(2, e.Minutos)))
                return;
            // The attempt time is saved before the run starts. A run that crashes or hangs
            // therefore still holds back the next automatic attempt for the full interval.
            e.UltimaTentativa = DateTime.Now;
            e.Salvar();
            var r = await Executar(false, null);
            // A failure caused by the app being disabled is not logged, so the log is not filled
            // every interval.
            if (r.Falhou && !r.AppDesativado)
                Global.Log("Sincronização automática: " + r.Erro, "AppSync");
            else if (r.MexeuNoBanco || r.Erros > 0)
                Global.Log("Sincronização automática: " + r.Texto(), "AppSync");
        };
        timer.Start();
    }

    // ====================================================================
    //  Execução
    // ====================================================================
    /// <param name="reenviarTudo">Manda de novo até o que já é igual (usado depois de mexer na tabela).</param>
    public static async Task<ResumoSync> Executar(bool reenviarTudo, IProgress<string>? progresso,
        CancellationToken ct = default)
    {
        var resumo = new ResumoSync();
        // A manual run while another one is going reports failure at once and still raises
        // Terminou, so a screen waiting for the end is released.
        if (!Trava.Wait(0))
        {
            resumo.Falhou = true;
            resumo.Erro = "Já tem uma sincronização em andamento.";
            Terminou?.Invoke(resumo);               // avisa quem espera o fim mesmo sem ter rodado
            return resumo;
        }
        try
        {
            // Roda inteiro em segundo plano: o servidor do app pode estar fora do ar e o
            // programa não pode ficar parado esperando a resposta.
            await Task.Run(() => Rodar(resumo, reenviarTudo, progresso, ct), ct);
        }
        catch (OperationCanceledException)
        {
            resumo.Falhou = true;
            resumo.Erro = "Cancelado.";
        }
        catch (Exception ex)
        {
            resumo.Falhou = true;
            resumo.Erro = "Erro: " + ex.Message;
            Global.Log("Sincronizar: " + ex, "AppSync");
        }
        finally
        {
            // The attempt time is always updated. The success time moves only when nothing failed,
            // even when the run was cancelled.
            var e = Estado;
            e.UltimaTentativa = DateTime.Now;
            if (!resumo.Falhou)
                e.UltimaSincronizacao = DateTime.Now;
            e.UltimoResultado = resumo.Texto();
            e.Salvar();
            Trava.Release();
        }
        Terminou?.Invoke(resumo);
        return resumo;
    }

    /// <summary>
    /// The server's blocked-account and disabled-app flags are copied along with the error, so
    /// callers can tell these cases apart from an ordinary failure.
    /// </summary>
    static void Falha(ResumoSync resumo, ServidorApp.Resposta r)
    {
        resumo.Falhou = true;
        resumo.ContaBloqueada = r.ContaBloqueada;
        resumo.AppDesativado = r.AppDesativado;
        resumo.Erro = r.Erro;
    }

    // ====================================================================
    //  Importação: o que o app mandou
    // ====================================================================

    /// <summary>
    /// Ordem de gravação do que o app mandou: cadastros primeiro, depois os pedidos
    /// (venda e compra) e por último preços, tabela e promoções.
    /// </summary>
    static int OrdemDoTipo(string tipo)
        => tipo == "venda" || tipo == "compra" ? 1 : (tipo == "preco" || tipo == "tabela" || tipo == "promocao") ? 2 : 0;

    /// <summary>
    /// Busca no servidor o que o app mandou, grava no banco e confirma cada item ao servidor
    /// (com o código local ou com o erro). Repete enquanto vierem lotes cheios, até 100 voltas.
    /// </summary>
    static async Task<bool> ImportarDoApp(ResumoSync resumo, IProgress<string>? progresso, CancellationToken ct)
    {
        progresso?.Report("Buscando o que o app mandou…");
        for (int volta = 0; volta < 100; volta++)
        {
            ct.ThrowIfCancellationRequested();
            var pend = await ServidorApp.Chamar("pendentes", null, ct);
            if (!pend.Ok) { Falha(resumo, pend); return false; }
            // Sorting by OrdemDoTipo makes records (0) go before orders (1), and prices, tables
            // and promotions (2) go last. An order that points to a customer or product sent in
            // the same batch then finds it already written.
            var pendentes = (pend.Corpo["Receber"] as JArray ?? new JArray())
                .OfType<JObject>()
                .OrderBy(x => OrdemDoTipo(x.Value<string>("Tipo") ?? ""))   // cadastro antes do pedido, preço por último
                .ToList();
            if (pendentes.Count == 0)
                break;
            progresso?.Report($"Importando {pendentes.Count} item(ns) do app…");
            // VimosTodos is true only when this batch is not full. In that case everything pending
            // is in hand, and the importer may treat a missing dependency as final instead of
            // waiting for it. For example, with Lote = 200, 150 items sets it true and 200 items
            // leaves it false.
            var importador = new ImportadorApp { VimosTodos = pendentes.Count < Lote };
            var confirmar = new JArray();
            var adiados = new List<JObject>();                  // item que depende de outro ainda não importado
            foreach (var reg in pendentes)
                Processar(reg, importador, confirmar, adiados, resumo);
            // When nothing in this round could be confirmed but some items were deferred, they are
            // retried with VimosTodos forced to true. Without this, a dependency that never
            // arrives would keep the same items on the server forever and the loop would spin
            // until it hit the 100-round limit.
            if (confirmar.Count == 0 && adiados.Count > 0)
            {
                // tudo que veio ficou esperando: processa de novo como se tivesse visto tudo,
                // para não ficar preso no app pra sempre
                importador.VimosTodos = true;
                foreach (var reg in adiados.ToList())
                    Processar(reg, importador, confirmar, new List<JObject>(), resumo);
            }
            if (confirmar.Count == 0)
                break;
            var ok = await ServidorApp.Chamar("confirmar", new JObject { ["Confirmar"] = confirmar }, ct);
            if (!ok.Ok) { Falha(resumo, ok); return false; }
            // A batch shorter than Lote means the server had nothing more queued. The loop still
            // continues while anything was deferred, so those items get another pass after the
            // confirmed ones have been written.
            if (pendentes.Count < Lote && adiados.Count == 0)
                break;
        }
        return true;
    }

    /// <summary>
    /// Só faz aquela importação (passo 1 da sincronização): pega o que o app mandou e grava
    /// no banco, sem mandar tabela nem cadastro.
    /// </summary>
    internal static async Task<ResumoSync> ImportarPendentes(IProgress<string>? progresso = null,
        CancellationToken ct = default)
    {
        var resumo = new ResumoSync();
        if (!MySql.Conexão)
        {
            resumo.Falhou = true;
            resumo.Erro = "Sem conexão com o banco de dados.";
            return resumo;
        }
        if (Config.OpçaoAcess.Cpf.Length == 0)
        {
            resumo.Falhou = true;
            resumo.Erro = "Entre no programa com o CPF e a senha da empresa.";
            return resumo;
        }
        // mesma trava da sincronização completa
        if (!await Trava.WaitAsync(TimeSpan.FromMinutes(10), ct))
        {
            resumo.Falhou = true;
            resumo.Erro = "Uma sincronização demorou demais para terminar.";
            return resumo;
        }
        try
        {
            await Task.Run(() => ImportarDoApp(resumo, progresso, ct), ct);
        }
        catch (OperationCanceledException) { resumo.Falhou = true; resumo.Erro = "Cancelado."; }
        catch (Exception ex) { resumo.Falhou = true; resumo.Erro = "Erro: " + ex.Message; Global.Log("Importar o que o app mandou: " + ex, "AppSync"); }
        finally { Trava.Release(); }
        return resumo;
    }

    static async Task Rodar(ResumoSync resumo, bool reenviarTudo, IProgress<string>? progresso, CancellationToken ct)
    {
        if (!MySql.Conexão)
        {
            resumo.Falhou = true;
            resumo.Erro = "Sem conexão com o banco de dados.";
            return;
        }
        if (Config.OpçaoAcess.Cpf.Length == 0)
        {
            resumo.Falhou = true;
            resumo.Erro = "Entre no programa com o CPF e a senha da empresa.";
            return;
        }
        var est = Estado;
        // The number of days of orders sent and listed is kept between 1 and 365, whatever is
        // stored.
        int diasPedidos = Math.Clamp(est.DiasPedidos, 1, 365);

        // 1) Do app para o BrinoNor.
        bool importado = await ImportarDoApp(resumo, progresso, ct);
        // When the import fails, nothing is sent. Whatever could not be confirmed stays on the
        // server for the next run.
        if (!importado)
            return;                                                            // falhou: o que não foi confirmado fica no servidor para a próxima volta

        // 2) Acessos dos funcionários e chave do WhatsApp de compras (cada um só vai quando precisa);
        //    depois os cadastros e pedidos novos ou alterados.
        await EnviarAcessos(resumo, reenviarTudo, progresso, ct);
        await EnviarChaveWhatsApp(resumo, reenviarTudo, progresso, ct);
        progresso?.Report("Preparando os cadastros para o app…");
        // GUIDs must exist before the records are built, because each key and list entry depends
        // on them.
        CatalogoApp.GarantirGuids(diasPedidos);          // cadastro novo ganha a identidade antes de contar
        var guidsDoBrinoNor = new Dictionary<string, List<string>>();
        var tipos = CatalogoApp.TiposCadastro
            .Concat(new[] { "venda", "compra", "gasto", "tabela", "gastoveiculo", "promocao", "planilha", "nfenota" }).ToArray();
        var tipoIgnorado = new HashSet<string>();
        foreach (var tipo in tipos)
        {
            ct.ThrowIfCancellationRequested();
            progresso?.Report($"Lendo {NomeDoTipo(tipo)} do BrinoNor…");
            var registros = CatalogoApp.Montar(tipo, diasPedidos);
            guidsDoBrinoNor[tipo] = registros.Select(x => x.Guid).ToList();
            var alterados = new List<(Registro Reg, string Marca)>();
            foreach (var r in registros)
            {
                var marca = Marca(r);
                // An item is skipped only when its stored mark equals the SHA-1 of its current
                // data. reenviarTudo ignores the marks, so every item is sent again.
                if (!reenviarTudo && est.Enviados.TryGetValue(r.Chave, out var anterior) && anterior == marca)
                    resumo.SemMudanca++;
                else
                    alterados.Add((r, marca));
            }
            if (alterados.Count > 0)
                progresso?.Report($"Enviando {NomeDoTipo(tipo)}: {alterados.Count} novo(s) ou alterado(s)…");
            for (int offset = 0; offset < alterados.Count;)
            {
                ct.ThrowIfCancellationRequested();
                var enviar = new JArray();
                var aEnviar = new List<(Registro Reg, string Marca)>();
                int tamanho = 0;
                while (offset < alterados.Count && aEnviar.Count < Lote)
                {
                    var obj = alterados[offset].Reg.ParaEnvio();
                    int tam = obj.ToString(Formatting.None).Length;
                    // estoura o limite do lote? fecha o lote aqui e o resto vai no próximo
                    if (aEnviar.Count > 0 && tamanho + tam > TamanhoMaxLote)
                        break;
                    enviar.Add(obj);
                    aEnviar.Add(alterados[offset]);
                    tamanho += tam;
                    offset++;
                }
                var r = await ServidorApp.Chamar("enviar", new JObject { ["Enviar"] = enviar }, ct);
                if (!r.Ok)
                {
                    Falha(resumo, r);
                    // Marks saved for earlier batches stay on disk even though this run stops
                    // here. The next run then sends only what was not yet accepted.
                    est.Salvar();                       // o que já foi confirmado não é reenviado
                    return;
                }
                var resultados = r.Corpo["Resultados"] as JArray ?? new JArray();
                for (int i = 0; i < aEnviar.Count; i++)
                {
                    // A result is matched to its item by position. If the server returns fewer
                    // results than items sent, the missing ones count as failures, and their mark
                    // is not stored, so they go again next time.
                    var res = i < resultados.Count ? resultados[i] as JObject : null;
                    bool ok = res?.Value<bool?>("Ok") ?? false;
                    var motivo = res?.Value<string>("Motivo") ?? "";
                    if (ok)
                    {
                        est.Enviados[aEnviar[i].Reg.Chave] = aEnviar[i].Marca;
                        if (motivo == "igual") resumo.SemMudanca++;     // o servidor já tinha essa versão
                        else resumo.Enviados++;
                    }
                    else if (motivo == "pendente_app")
                    {
                        // O app ainda tem mudança pendente desse item: a marca não entra,
                        // e ele vai de novo na próxima volta.
                        resumo.PendentesApp++;
                    }
                    else
                    {
                        bool localIndisponivel = tipo is "opcao" or "gasto" or "caixa" or "boleto" or "tabela"
                            or "veiculo" or "nfenota" or "tipogastoveiculo" or "localgastoveiculo" or "gastoveiculo"
                            or "promocao" or "planilha";
                        // tipo que o servidor ainda não conhece: não conta como erro e fica fora da conferência do passo 3
                        if (localIndisponivel && motivo == "tipo_invalido")
                            tipoIgnorado.Add(tipo);
                        else
                        {
                            resumo.Erros++;
                            if (resumo.Avisos.Count < 20) resumo.Avisos.Add($"{NomeDoTipo(tipo)}: o servidor recusou um item ({motivo}).");
                        }
                    }
                }
            }
            // O que sumiu do BrinoNor deixa de ter marca de enviado
            {
                // Keys have the form "tipo|guid". Only keys with this tipo's prefix are pruned, so
                // marks of other types are left untouched.
                var vivos = registros.Select(r => r.Chave).ToHashSet();
                foreach (var k in est.Enviados.Keys.Where(k => k.StartsWith(tipo + "|", StringComparison.Ordinal) && !vivos.Contains(k)).ToList())
                    est.Enviados.Remove(k);
                est.Salvar();
            }
        }

        // 2b) Pedidos que não estão mais entre os enviados não guardam erro de edição.
        var pedidosVivos = guidsDoBrinoNor["venda"].Concat(guidsDoBrinoNor["compra"])
            .Select(g => g.ToLowerInvariant()).ToHashSet();
        var errosVivos = est.ErrosEdicao.Keys.Where(g => !pedidosVivos.Contains(g)).ToList();
        foreach (var g in errosVivos) est.ErrosEdicao.Remove(g);
        est.Salvar();

        // 3) Manda a lista do que existe no BrinoNor: o servidor exclui o que tem a mais e conta o que falta lá.
        foreach (var tipo in tipos)
        {
            ct.ThrowIfCancellationRequested();
            // "opcao" and types the server rejected as unknown are left out of the list step.
            // Sending them there would make the server delete or count items of a type it does not
            // keep.
            if (tipo == "opcao" || tipoIgnorado.Contains(tipo)) continue;
            var faltam = guidsDoBrinoNor[tipo];
            // An empty list is not sent, so the server never receives "nothing exists" for a type.
            // Receiving that could empty the type on its side.
            if (faltam.Count == 0) continue;
            var busca = new JObject { ["Tipo"] = tipo, ["Guids"] = new JArray(faltam) };
            // Only these dated types are given the "Desde" limit, so the server checks just the
            // same window of days that was sent.
            if (tipo is "venda" or "compra" or "gasto" or "gastoveiculo" or "nfenota")
                busca["Desde"] = CatalogoApp.Desde(diasPedidos);
            var l = await ServidorApp.Chamar("lista", busca, ct);
            if (!l.Ok) { Falha(resumo, l); return; }
            resumo.Removidos += l.Corpo.Value<int?>("Excluidos") ?? 0;
            // O que o servidor não tem perde a marca de enviado: a próxima sincronização manda o registro de novo.
            if (l.Corpo["Faltam"] is JArray naoTem)
            {
                int faltouN = 0;
                // Removing the mark makes the next sync treat the item as changed and send it
                // again. faltouN counts only marks that actually existed.
                foreach (var g in naoTem.Select(x => x.ToString()))
                    if (est.Enviados.Remove(tipo + "|" + g)) faltouN++;
                if (faltouN > 0)
                {
                    resumo.Reenviar += faltouN;
                    Estado.Salvar();
                    Global.Log($"O servidor não tinha {faltouN} registro(s) de {NomeDoTipo(tipo)}: o BrinoNor manda de novo na próxima sincronização.", "AppSync");
                }
            }
        }
    }

    // ====================================================================
    //  Acessos de login dos funcionários (CPF e senha)
    // ====================================================================
    /// <summary>
    /// Manda para o servidor os CPFs e senhas dos funcionários do cadastro, para o login do app
    /// funcionar para eles. Só vai quando <c>AcessosApp.PrecisaEnviar</c> pede.
    /// </summary>
    internal static async Task EnviarAcessos(ResumoSync resumo, bool reenviarTudo, IProgress<string>? progresso, CancellationToken ct)
    {
        var est = Estado;
        var lista = AcessosApp.Ler();
        if (lista == null)
            return;
        string marca = AcessosApp.Marca(lista);
        if (!AcessosApp.PrecisaEnviar(marca, est.AcessosEnviados, est.AcessosEm, reenviarTudo, DateTime.Now))
            return;
        progresso?.Report("Enviando os acessos dos funcionários ao app…");
        JArray envio = await Task.Run(() => AcessosApp.ParaEnvio(lista), ct);   // montado em segundo plano
        var r = await ServidorApp.Chamar("func_credenciais", new JObject { ["Funcionarios"] = envio }, ct);
        if (!r.Ok)
        {
            // Warnings are capped at 20 throughout, so a large failing batch cannot flood the
            // summary.
            if (resumo.Avisos.Count < 20)
                resumo.Avisos.Add("Acessos dos funcionários (CPF e senha no app): " + r.Erro);
            return;
        }
        est.AcessosEnviados = marca;
        est.AcessosEm = DateTime.Now;
        est.Salvar();
        resumo.Acessos = lista.Count;
    }

    /// <summary>
    /// Manda a chave do WhatsApp de compras do programa para o servidor do app,
    /// só quando <c>ChaveWhatsAppApp.PrecisaEnviar</c> pede.
    /// </summary>
    internal static async Task EnviarChaveWhatsApp(ResumoSync resumo, bool reenviarTudo, IProgress<string>? progresso, CancellationToken ct)
    {
        var est = Estado;
        var chave = ChaveWhatsAppApp.Limpa(ChaveWhatsAppApp.Ler());
        string marca = ChaveWhatsAppApp.Marca(chave);
        if (!ChaveWhatsAppApp.PrecisaEnviar(marca, est.ChaveWhatsAppEnviada, est.ChaveWhatsAppEm, reenviarTudo, DateTime.Now))
            return;
        progresso?.Report("Enviando a chave do WhatsApp de compras ao servidor…");
        var r = await ServidorApp.Chamar("whatsapp_chave", new JObject { ["Chave"] = chave }, ct);
        if (!r.Ok)
        {
            // Servidor que ainda não conhece a ação "whatsapp_chave" não vira aviso;
            // qualquer outra falha é anotada.
            if (!r.Erro.Contains("Ação inválida", StringComparison.OrdinalIgnoreCase) && resumo.Avisos.Count < 20)
                resumo.Avisos.Add("Chave do WhatsApp de compras (pedido a fornecedor pelo site sem o BrinoNor aberto): " + r.Erro);
            return;
        }
        // ChaveWhatsApp is reported only when a non-empty key was sent that differs from the last
        // one. Periodic resends of the same key do not show up as a change.
        bool mudou = marca != est.ChaveWhatsAppEnviada;
        est.ChaveWhatsAppEnviada = marca;
        est.ChaveWhatsAppEm = DateTime.Now;
        est.Salvar();
        resumo.ChaveWhatsApp = (chave.Length > 0) && mudou;
    }

    static void Processar(JObject reg, ImportadorApp importador, JArray confirmar,
        List<JObject> adiados, ResumoSync resumo)
    {
        var tipo = reg.Value<string>("Tipo") ?? "";
        var r = importador.Importar(reg);
        var conf = new JObject { ["Tipo"] = tipo, ["GuidApp"] = reg.Value<string>("GuidApp"), ["Hash"] = reg.Value<string>("Hash") };
        var g = (reg.Value<string>("GuidApp") ?? "").ToLowerInvariant();
        switch (r.Estado)
        {
            case ImportadorApp.Estado.Ok:
                if (r.Cod > 0) conf["CodLocal"] = r.Cod;
                confirmar.Add(conf);
                resumo.Esperando.Remove(g);
                if (tipo == "venda" || tipo == "compra") resumo.ImportadosPedidos++;
                else if (tipo == "preco") resumo.ImportadosPrecos++;
                else if (tipo == "gasto" || tipo == "gastoveiculo") resumo.ImportadosGastos++;
                else if (tipo == "tabela") resumo.ImportadosTabela++;
                else if (tipo == "promocao") resumo.ImportadosPromocoes++;
                else resumo.ImportadosCadastros++;
                // An item just written from the app loses its sent mark. The next send step then
                // compares and pushes the BrinoNor version back, and any old edit error for it is
                // cleared.
                Estado.Enviados.Remove(tipo + "|" + g);
                ErrosEdicao.Remove(g);
                break;
            case ImportadorApp.Estado.Erro:
                // The error text sent back to the server is cut to 290 characters. The same limit
                // applies to the stored edit error.
                conf["Erro"] = r.Erro.Length > 290 ? r.Erro.Substring(0, 290) : r.Erro;
                confirmar.Add(conf);
                resumo.Esperando.Remove(g);
                resumo.Erros++;
                // Pedido editado no app que o BrinoNor recusou: guarda o erro e tira a marca de enviado.
                if ((tipo is "venda" or "compra") && EhEdicao(reg))
                {
                    ErrosEdicao[g] = r.Erro.Length > 290 ? r.Erro.Substring(0, 290) : r.Erro;
                    Estado.Enviados.Remove(tipo + "|" + g);     // o próximo envio manda o pedido de novo
                }
                if (resumo.Avisos.Count < 20) resumo.Avisos.Add($"{NomeDoTipo(tipo)} do app não importado: {r.Erro}");
                break;
            // Any state other than Ok or Erro is a deferral. The item is not confirmed, so it
            // stays on the server and is offered again.
            default:                       // dependência que ainda não chegou: fica para a próxima volta
                adiados.Add(reg);
                resumo.Esperando.Add(g);
                break;
        }
    }

    /// <summary>
    /// The mark is the hex SHA-1 of the compact JSON of the data. Any change to the data, including
    /// key order, produces a new mark.
    /// </summary>
    internal static string Marca(Registro reg)
        => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(reg.Dados.ToString(Formatting.None))));

    public static string NomeDoTipo(string tipo) => tipo switch
    {
        "rota" => "rotas",
        "grupo" => "grupos",
        "funcionario" => "funcionários",
        "cliente" => "clientes",
        "fornecedor" => "fornecedores",
        "produto" => "produtos",
        "tarefa" => "tarefas",
        "opcao" => "opções",
        "venda" => "vendas",
        "compra" => "compras",
        "preco" => "preços",
        "gasto" => "gastos",
        "caixa" => "caixas",
        "boleto" => "boletos",
        "nfenota" => "notas fiscais",
        "tabela" => "tabela semanal",
        "veiculo" => "veículos",
        "tipogastoveiculo" => "tipos de gasto dos veículos",
        "localgastoveiculo" => "locais de gasto dos veículos",
        "gastoveiculo" => "gastos dos veículos",
        "promocao" => "promoções",
        "planilha" => "planilhas",
        "planilhaedit" => "edições de planilha",
        _ => tipo
    };
}
