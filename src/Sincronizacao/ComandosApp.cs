using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BrinoNor.Conf;
using BrinoNor.Tarefas;
using Newtonsoft.Json.Linq;

namespace BrinoNor.Sincronizacao {
    /// <summary>
    /// Ligação da tela "Tarefas pelo app" com o BrinoNor que está aberto: fica perguntando ao
    /// servidor se alguém mandou executar alguma coisa e, quando há, executa (e entrega o resultado).
    /// Só faz alguma coisa quando a caixinha "Executar "Tarefas pelo app"" está marcada na tela
    /// "Sincronizar programas"; se não estiver, a volta passa batido.
    /// </summary>
    static class ComandosApp {
        /// <summary>Os tipos de pedido aceitos.</summary>
        internal const string TipoTarefa = "tarefa";
        internal const string TipoNfe = "nfe";
        internal const string TipoBoleto = "boleto";
        internal const string TipoPlanilha = "planilha";

        /// <summary>Os pedidos do app (envio do pedido em PDF ou em fotos).</summary>
        internal const string TipoPedido = "pedido";
        internal const string TipoPedidoFoto = "pedidofoto";

        /// <summary>O boleto vendo o app (o PDF que o BrinoNor cria e envia) e o DANFE vendo o app.</summary>
        internal const string TipoBoletoPdf = "boletopdf";
        internal const string TipoDanfe = "danfe";

        /// <summary>"Enviar o documento vendo o app".</summary>
        internal const string TipoEnviarDoc = "enviardoc";

        /// <summary>Enviar o pedido aos fornecedores.</summary>
        internal const string TipoPedidoForn = "pedidoforn";

        /// <summary>O que o BrinoNor está fazendo com os pedidos do app agora (vazio = nada). A tela
        /// "Tarefas pelo app" mostra este texto; por isso não é "privado".</summary>
        public static string Situacao { get; private set; } = "";
        public static event System.Action SituacaoMudou;

        static void Dizer(string texto) {
            // Setting the same text again raises no event, so the screen only redraws on real
            // changes.
            if (Situacao == texto) {
                return;
            }
            Situacao = texto;
            SituacaoMudou?.Invoke();
        }
        /// <summary>Resultados ainda não entregues ao servidor (a conexão caiu na hora de mandar):
        /// senão o comando ficava como "feito" lá, mas no site ninguém avisava quem tinha pedido.</summary>
        static readonly List<Pendente> naoEntregues = new List<Pendente>();

        private sealed class Pendente {
            public readonly int Id;
            public readonly bool Ok;
            public readonly string Resultado;
            public readonly DateTime Desde;
            public Pendente(int id, bool ok, string resultado) {
                Id = id;
                Ok = ok;
                Resultado = resultado;
                Desde = DateTime.Now;
            }
        }
        /// <summary>De quantos em quantos segundos o BrinoNor pergunta (mín. 1).</summary>
        internal static int Segundos = 15;

        /// <summary>Como executar uma tarefa pedida pelo app (testes trocam aqui por uma inerte).</summary>
        internal static Func<Tarefa, Task<(bool ok, string resultado)>> Executor = tarefa => ExecutorTarefas.Executar(tarefa, principal ?? AgendadorTarefas.FormularioPrincipal);

        /// <summary>O que fazer ANTES de executar o que o app mandar: importar a fila dele (pré-venda,
        /// cadastros, preços, gastos). Os testes trocam aqui por uma inerte.</summary>
        internal static Func<Task<ResumoSync>> Importador = () => SincronizadorApp.ImportarPendentes();

        /// <summary>Sincronizar de novo depois de um pedido do app, para o efeito dele chegar sem
        /// esperar o ciclo periódico seguinte. Os testes trocam aqui por uma inerte.</summary>
        internal static Func<Task> DepoisDaTarefa = async () => {
            await SincronizadorApp.Executar(false, null);
        };

        /// <summary>
        /// MinValue makes the first periodic publication run immediately.
        /// </summary>
        static DateTime ultimoEnvioTarefas = DateTime.MinValue;
        static string ultimoErroLogado = "";

        /// <summary>"Enviar o DANFE vendo o app" — os testes trocam aqui por uma inerte.</summary>
        internal static Func<string, Task<(bool ok, string resultado)>> Danfe = dados => DanfeApp.Rodar(dados);

        /// <summary>"Enviar o pedido aos fornecedores" — os testes trocam aqui (não enviam mensagem no WhatsApp de verdade).</summary>
        internal static Func<string, Task<(bool ok, string resultado)>> PedidoForn = dados => PedidoFornecedorApp.Rodar(dados);

        /// <summary>"Enviar o documento vendo o app" — os testes trocam aqui (não emitem nem mandam mensagem de verdade).</summary>
        internal static Func<string, Task<(bool ok, string resultado)>> EnviarDoc = dados => CompraFornApp.Rodar(dados);

        /// <summary>"Enviar o boleto vendo o app" — os testes trocam aqui por uma inerte.</summary>
        internal static Func<string, Task<(bool ok, string resultado)>> BoletoPdf = dados => BoletoPdfApp.Rodar(dados);

        /// <summary>"Importar a planilha do programa" — os testes trocam aqui por uma inerte.</summary>
        internal static Func<int, DateTime?, Task<(bool ok, string resultado)>> Planilha = (id, data) => PlanilhaApp.Rodar(id, data);

        static System.Windows.Forms.Timer timer;
        static Form principal;
        static bool verificando;

        /// <summary>Liga o ouvinte no Form principal. Sem ele, as tarefas rodam em <see cref="AgendadorTarefas.FormularioPrincipal"/>.</summary>
        public static void Iniciar(Form form) {
            // Calling Iniciar more than once is ignored. Segundos is read only here for the timer,
            // so changing it later affects the heartbeat but not the polling interval.
            if (timer != null) {
                return;
            }
            principal = form;
            timer = new System.Windows.Forms.Timer {
                Interval = Math.Max(1, Segundos) * 1000
            };
            timer.Tick += async (_, _) => await Volta();
            timer.Start();
        }

        static async Task Volta() {
            // The WinForms timer keeps ticking while an earlier pass is still awaiting, so this
            // flag lets only one pass run at a time. Without it, two passes could each take a
            // command or deliver the same pending result twice.
            if (verificando) {
                return;
            }
            // Once the main form is disposed, every tick returns at once and the timer keeps no
            // work going.
            if ((principal != null) && principal.IsDisposed) {
                return;
            }
            verificando = true;
            try {
                await Verificar();
            } catch (Exception erro) {
                Global.Log("Tarefas pelo app: " + erro, "AppSync");
            } finally {
                verificando = false;
            }
        }

        /// <summary>Uma passada: reenvia o que faltou das tarefas cadastradas e, se a caixinha estiver marcada, pergunta se há um comando pendente e o executa.</summary>
        internal static async Task Verificar() {
            var est = SincronizadorApp.Estado;
            // Undelivered results are retried even when the checkbox is off, so switching the
            // feature off still reports finished commands.
            if ((naoEntregues.Count > 0) && MySql.Conexão) {
                await EntregarPendentes();
            }
            if (!est.ExecutarTarefasDoApp) {
                Dizer("");
                return;
            }
            // An empty CPF is treated the same as not being connected yet.
            if (!MySql.Conexão || (Config.OpçaoAcess.Cpf.Length == 0)) {
                Dizer("Aguardando o BrinoNor entrar no banco de dados.");
                return;
            }
            // Até 20 comandos por passada; enquanto uma tarefa já está rodando, só consulta sem pegar.
            for (int volta = 0; volta < 20; volta++) {
                // While a task is already executing, the server is only polled with Pegar false,
                // which announces this machine without taking a command. Running two tasks at once
                // is never attempted from here.
                var pegar = !ExecutorTarefas.Executando;
                var r = await ServidorApp.Chamar("comandos", new JObject {
                    ["Pegar"] = pegar
                });
                if (!r.Ok) {
                    if (r.AppDesativado) {
                        Dizer("Aplicativo desligado: o BrinoNor não executa as tarefas do app.");
                        return;
                    }
                    Dizer("Sem resposta do servidor: " + r.Erro);
                    // Each distinct error is logged once, and a success resets this, so the same
                    // error after a recovery is logged again.
                    if (r.Erro != ultimoErroLogado) {
                        ultimoErroLogado = r.Erro;
                        Global.Log("Tarefas pelo app: " + r.Erro, "AppSync");
                    }
                    return;
                }
                ultimoErroLogado = "";
                // The task list is published at most once per pass before any command runs, and
                // EnviarTarefas(false) skips it anyway within 45 seconds of the previous send.
                if (volta == 0) {
                    await EnviarTarefas(false);
                }
                // Only the first command in the reply is run. The loop then asks again, so at most
                // 20 commands run per pass, one per call.
                var pedido = ((pegar) && (r.Corpo["Comandos"] is JArray comandos))
                    ? comandos.OfType<JObject>().FirstOrDefault()
                    : null;
                if (pedido == null) {
                    Dizer($"Ligado. Última consulta ao servidor às {DateTime.Now:HH:mm:ss}.");
                    return;
                }
                await Rodar(pedido);
                await EnviarTarefas(true);
            }
        }

        /// <summary>O alvo de um pedido avulso do app: "cliente/dia".</summary>
        internal static bool AlvoAvulso(string alvo, out int cliente, out Tarefas.DiaPedido dia) {
            cliente = 0;
            dia = Tarefas.DiaPedido.Hoje;
            var partes = alvo.Split('/');
            if (partes.Length != 2) {
                return false;
            }
            // NumberStyles.None rejects a minus sign, so the customer code is always 0 or more.
            if (!int.TryParse(partes[0], System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out cliente)) {
                return false;
            }
            // NumberStyles.None rejects signs, spaces and separators, so neither part can be
            // negative. The day must therefore be 0, 1 or 2 to become a DiaPedido.
            if (!int.TryParse(partes[1], System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out int d) || (d > 2)) {
                return false;
            }
            dia = (Tarefas.DiaPedido)d;
            return true;
        }

        /// <summary>A tarefa que o pedido do app está pedindo (mesmo código de uma delas, ou uma feita na hora para o cliente/dia do pedido).</summary>
        static async Task<(Tarefa tarefa, string erro)> TarefaDoPedido(string tipo, int codigo, string alvo, string nome) {
            // An empty type counts as a registered task, so commands without Tipo are looked up by
            // Codigo.
            if (tipo is TipoTarefa or "") {
                var algumas = await Task.Run(BancoTarefas.Listar);
                var tarefa = algumas.FirstOrDefault(t => t.Id == codigo);
                return tarefa == null
                    ? (null, "A tarefa \"" + nome + "\" não existe mais no BrinoNor.")
                    : (tarefa, "");
            }
            if (tipo == TipoNfe || tipo == TipoBoleto || tipo == TipoPedido || tipo == TipoPedidoFoto) {
                if (!AlvoAvulso(alvo, out int cliente, out DiaPedido dia)) {
                    return (null, "Pedido inválido: não entendi para qual cliente e dia. Atualize o BrinoNor e o servidor.");
                }
                string nomeCliente = "";
                // A customer code of 0 skips the name lookup and leaves NomeCliente empty.
                if (cliente > 0) {
                    try {
                        var tabela = await Task.Run(() => MySql.ReadMySql("select apelido from clientes where codigo = " + cliente, 0));
                        if (tabela.Columns.Count > 0 && tabela.Rows.Count > 0) {
                            nomeCliente = tabela.Rows[0][0]?.ToString() ?? "";
                        }
                    } catch {
                        // Sem o apelido, a tarefa sai com "cliente <código>".
                    }
                    // Both a failed query and an empty nickname fall back to "cliente <code>".
                    if (nomeCliente.Length == 0) {
                        nomeCliente = "cliente " + cliente;
                    }
                }
                return (new Tarefa {
                    Id = 0,
                    Nome = nome,
                    IdCliente = cliente,
                    NomeCliente = nomeCliente,
                    Dia = dia,
                    Acoes = new List<AcaoTarefa> { tipo switch { TipoNfe => AcaoTarefa.GerarNfe, TipoBoleto => AcaoTarefa.GerarBoleto, TipoPedido => AcaoTarefa.EnviarPedidoPdf, _ => AcaoTarefa.EnviarPedidoFotos } },
                    Agendada = false,
                    SemEnvioAutomatico = false,
                }, "");
            }
            // Planilha NÃO passa por aqui: o roteamento dela (Rodar) lê a planilha e a data do próprio alvo.
            return (null, "O BrinoNor não sabe fazer o pedido \"" + tipo + "\". Atualize o BrinoNor neste computador.");
        }

        static async Task Rodar(JObject pedido) {
            var codigo = pedido.Value<int?>("Id") ?? 0;
            var codigoTarefa = pedido.Value<int?>("Codigo") ?? 0;
            var tipo = pedido.Value<string>("Tipo")?.Trim().ToLowerInvariant() ?? "";
            var nome = pedido.Value<string>("Nome") ?? "";
            var quem = pedido.Value<string>("PedidoPor") ?? "";
            Dizer($"Executando \"{nome}\" (pedido pelo app{(quem.Length > 0 ? " por " + quem : "")})…");
            var alvoAvulso = pedido.Value<string>("GuidApp") ?? "";
            var dados = pedido.Value<string>("Dados") ?? "";
            (bool ok, string resultado) resultado;
            try {
                Tarefa tarefa = null;
                string erroTarefa = "";
                // These five types carry everything they need in Dados or in the target string and
                // never look up or build a Tarefa. Any new type of that kind must be added here,
                // or TarefaDoPedido will answer "não sabe fazer".
                if ((tipo != TipoPlanilha) && (tipo != TipoDanfe) && (tipo != TipoBoletoPdf) && (tipo != TipoPedidoForn) && (tipo != TipoEnviarDoc)) {
                    (tarefa, erroTarefa) = await TarefaDoPedido(tipo, codigoTarefa, alvoAvulso, nome);
                }
                if (tipo == TipoDanfe) {
                    Global.Log($"Enviar DANFE por WhatsApp pedido pelo app{(quem.Length > 0 ? " por " + quem : "")}.", "AppSync");
                    resultado = await ComPulso(Danfe(dados));
                } else if (tipo == TipoPedidoForn) {
                    // Importa antes o que o app mandou, para o pedido sair com os dados mais recentes.
                    Dizer($"Importando o que o app mandou antes de executar \"{nome}\"…");
                    // For supplier orders, a failed import cancels the send so no order goes out
                    // with stale purchase data. DANFE, boleto PDF and spreadsheet requests run
                    // without importing at all.
                    var importou = await ComPulso(Importador());
                    if (importou.Falhou) {
                        resultado = (false, "O pedido não foi enviado: não consegui importar antes o que o site mandou (a tabela de compras).\n" + importou.Erro);
                    } else {
                        Dizer($"Executando \"{nome}\" (pedido pelo app{(quem.Length > 0 ? " por " + quem : "")})…");
                        Global.Log($"Enviar pedido aos fornecedores pedido pelo app{(quem.Length > 0 ? " por " + quem : "")}.", "AppSync");
                        resultado = await ComPulso(PedidoForn(dados));
                        resultado = (resultado.ok, AntesDoResultado(importou) + resultado.resultado);
                    }
                } else if (tipo == TipoEnviarDoc) {
                    // Também importa antes o que o app mandou.
                    Dizer($"Importando o que o app mandou antes de executar \"{nome}\"…");
                    var importou = await ComPulso(Importador());
                    Global.Log($"Enviar compra/venda por WhatsApp pedido pelo app{(quem.Length > 0 ? " por " + quem : "")}.", "AppSync");
                    // Same rule as the supplier order: nothing is sent when the import failed. On
                    // success the import summary is not prefixed to this result, unlike the other
                    // imported branches.
                    resultado = importou.Falhou
                        ? (false, "Não foi enviado: não consegui importar antes o que o app mandou.\n" + importou.Erro)
                        : await ComPulso(EnviarDoc(dados));
                } else if (tipo == TipoBoletoPdf) {
                    Global.Log($"Enviar boleto por WhatsApp pedido pelo app{(quem.Length > 0 ? " por " + quem : "")}.", "AppSync");
                    resultado = await ComPulso(BoletoPdf(dados));
                } else if (tipo == TipoPlanilha) {
                    if (!PlanilhaApp.Alvo(alvoAvulso, out int codigoPlanilha, out DateTime? dataVenda)) {
                        resultado = (false, "Pedido inválido: não entendi qual planilha e data. Atualize o BrinoNor e o servidor.");
                    } else {
                        Global.Log($"Importar a planilha do programa{(codigoPlanilha > 0 ? $" (código {codigoPlanilha})" : "")}{(dataVenda.HasValue ? $" com data de venda {dataVenda:dd/MM/yyyy}" : "")} pedido pelo app{(quem.Length > 0 ? " por " + quem : "")}.", "AppSync");
                        resultado = await ComPulso(Planilha(codigoPlanilha, dataVenda));
                    }
                } else if (tarefa == null) {
                    resultado = (false, erroTarefa);
                } else if (tarefa.Acoes.Count == 0) {
                    resultado = (false, $"A tarefa \"{tarefa.Nome}\" não tem nenhuma ação marcada.");
                } else {
                    // Importa o que o app mandou (pré-venda, cadastros, preços, gastos) antes de a
                    // tarefa ler o banco.
                    Dizer($"Importando o que o app mandou antes de executar \"{nome}\"…");
                    var importou = await ComPulso(Importador());
                    if (importou.Falhou) {
                        resultado = (false, "A tarefa não foi executada: não consegui importar antes o que o app mandou.\n" + importou.Erro);
                    } else {
                        Dizer($"Executando \"{nome}\" (pedido pelo app{(quem.Length > 0 ? " por " + quem : "")})…");
                        Global.Log($"Tarefa \"{tarefa.Nome}\" pedida pelo app{(quem.Length > 0 ? " por " + quem : "")}.", "AppSync");
                        resultado = await ComPulso(Executor(tarefa));
                        resultado = (resultado.ok, AntesDoResultado(importou) + resultado.resultado);
                        // The notice is started and not awaited, so the command's result is
                        // reported without waiting for it.
                        AgendadorTarefas.AvisarExecutou();
                    }
                }
            } catch (Exception erro) {
                resultado = (false, "Erro ao executar: " + erro.Message);
                Global.Log("Tarefa pedida pelo app: " + erro, "AppSync");
            }
            // The result is queued before the delivery attempt, so a dropped connection leaves it
            // in naoEntregues for the next pass instead of losing it.
            naoEntregues.Add(new Pendente(codigo, resultado.ok, Resumir(resultado.resultado, resultado.ok)));
            await EntregarPendentes();
            // Sincroniza de novo para o efeito do pedido chegar logo.
            try {
                // This runs after delivery, so a slow or failing sync never delays or changes the
                // result the app sees.
                await DepoisDaTarefa();
            } catch (Exception erro) {
                Global.Log("Sincronizar depois da tarefa pedida pelo app: " + erro.Message, "AppSync");
            }
        }

        /// <summary>O resumo do que foi importado do app antes de executar o pedido, para ir antes
        /// do resultado. Vazio quando não há nada.</summary>
        internal static string AntesDoResultado(ResumoSync importou) {
            var linhas = new List<string>();
            if (importou.ImportadosPedidos > 0) {
                linhas.Add($"✔ {importou.ImportadosPedidos} venda(s)/compra(s) do app lançada(s) no BrinoNor antes de rodar.");
            }
            if (importou.ImportadosCadastros > 0) {
                linhas.Add($"✔ {importou.ImportadosCadastros} cadastro(s) do app importado(s) antes de rodar.");
            }
            if (importou.ImportadosPrecos > 0) {
                linhas.Add($"✔ {importou.ImportadosPrecos} preço(s) do app alterado(s) antes de rodar.");
            }
            if (importou.ImportadosGastos > 0) {
                linhas.Add($"✔ {importou.ImportadosGastos} gasto(s) do app lançado(s) antes de rodar.");
            }
            // At most five warnings are listed, so a long import cannot push the task's own result
            // out of the phone summary.
            foreach (var aviso in importou.Avisos.Take(5)) {
                linhas.Add("✖ " + aviso);
            }
            if (importou.Adiados > 0) {
                linhas.Add($"✖ {importou.Adiados} item(ns) do app esperando um cadastro que não chegou.");
            }
            // A non-empty summary ends with a blank line that separates it from the task result.
            return linhas.Count == 0 ? "" : string.Join("\n", linhas) + "\n\n";
        }

        /// <summary>Espera um trabalho demorado e, a cada <see cref="Segundos"/> segundos, consulta o
        /// servidor sem pegar comandos, para ele saber que o BrinoNor continua ligado.</summary>
        private static async Task<T> ComPulso<T>(Task<T> trabalho) {
            while (!trabalho.IsCompleted) {
                // The heartbeat interval follows Segundos at the moment of each wait, with a
                // minimum of 1 second.
                var espera = Task.Delay(TimeSpan.FromSeconds(Math.Max(1, Segundos)));
                if (await Task.WhenAny(trabalho, espera) == trabalho) {
                    break;
                }
                try {
                    // A failed heartbeat is ignored, because stopping the work because the network
                    // dropped would be worse than a missed ping.
                    await ServidorApp.Chamar("comandos", new JObject { ["Pegar"] = false });
                } catch {
                    // a próxima passada do ouvinte tenta de novo
                }
            }
            // When the work has faulted, awaiting it here rethrows, and the exception reaches the
            // catch in Rodar.
            return await trabalho;
        }

        /// <summary>O que aparece no celular: só o começo do resultado, com o aviso de que o detalhe está no BrinoNor.</summary>
        internal static string Resumir(string resultado, bool ok) {
            resultado = (resultado ?? "").Trim();
            if (resultado.Length == 0) {
                // An empty or all-whitespace result still gives the phone a readable status that
                // depends on ok.
                return ok ? "Concluída." : "Terminou com erro.";
            }
            // Results up to 1400 characters go through as they are. For example, a 1500-character
            // text is cut to its first 1300 characters. If the last line break in that cut is at
            // position 900, the text ends there. If it is at 150 (not past 200), the full 1300
            // characters stay, so a cut never leaves only a tiny stub.
            if (resultado.Length <= 1400) {
                return resultado;
            }
            var corte = resultado[..1300];
            var fim = corte.LastIndexOf('\n');
            if (fim > 200) {
                corte = corte[..fim];
            }
            return corte.TrimEnd() + "\n… (o resultado completo está no histórico da tarefa, no BrinoNor)";
        }

        static async Task EntregarPendentes() {
            foreach (var pendente in naoEntregues.ToList()) {
                // Results older than 30 minutes are dropped without being sent, so a long outage
                // loses them rather than reporting them very late.
                if (DateTime.Now - pendente.Desde > TimeSpan.FromMinutes(30)) {
                    naoEntregues.Remove(pendente);
                    continue;
                }
                var resposta = await ServidorApp.Chamar("comando_resultado", new JObject {
                    ["Id"] = pendente.Id,
                    ["Ok"] = pendente.Ok,
                    ["Resultado"] = pendente.Resultado,
                });
                if (!resposta.Ok) {
                    // Delivery stops at the first failure and keeps the remaining items, so
                    // results are always retried in the order the commands finished.
                    return; // sem conexão: a próxima volta tenta de novo
                }
                naoEntregues.Remove(pendente);
            }
        }

        internal static async Task EnviarTarefas(bool agora) {
            // Os disparos do BrinoNor (tarefas que mudaram na hora) entram sem o intervalo do ciclo normal.
            if (!agora && (DateTime.Now - ultimoEnvioTarefas < TimeSpan.FromSeconds(45))) {
                return;
            }
            // The timestamp is updated before sending, so a failed send still waits 45 seconds
            // before a periodic retry.
            ultimoEnvioTarefas = DateTime.Now;
            // Com a trava do sincronizador, para não rodar junto com uma sincronização.
            await SincronizadorApp.ComTrava(async () => {
                var est = SincronizadorApp.Estado;
                var lista = await Task.Run(() => CatalogoApp.Montar(TipoTarefa, est.DiasPedidos)); // fora da thread da tela
                var enviar = new List<(Registro r, string marca)>();
                foreach (var r in lista) {
                    var marca = SincronizadorApp.Marca(r);
                    // A record is re-sent only when it is new or its mark changed since the last
                    // successful send.
                    if (!est.Enviados.TryGetValue(r.Chave, out string jaMandada) || (jaMandada != marca)) {
                        enviar.Add((r, marca));
                    }
                }
                var vivos = lista.Select(x => x.Chave).ToHashSet();
                // Only keys with the "tarefa|" prefix are considered, so records of other types in
                // Enviados are never removed here.
                var sumiram = est.Enviados.Keys.Where(k => k.StartsWith("tarefa|", StringComparison.Ordinal) && (!vivos.Contains(k))).ToList();
                if ((enviar.Count == 0) && (sumiram.Count == 0)) {
                    return;
                }
                if (enviar.Count > 0) {
                    // At most 200 records go per call. The rest keep their old mark, so they are
                    // picked up on a later call.
                    var pedaco = enviar.Take(200).ToList();
                    var resposta = await ServidorApp.Chamar("enviar", new JObject {
                        ["Enviar"] = new JArray(pedaco.Select(x => x.r.ParaEnvio())),
                    });
                    if (!resposta.Ok) {
                        return; // tenta de novo na próxima sincronização
                    }
                    var resultados = (resposta.Corpo["Resultados"] as JArray) ?? new JArray();
                    for (int i = 0; i < pedaco.Count; i++) {
                        // Only entries the server confirmed with Ok get their mark saved. A
                        // missing or short Resultados array leaves the rest to be sent again.
                        if ((i < resultados.Count) && (resultados[i] is JObject um) && (um.Value<bool?>("Ok") ?? false)) {
                            est.Enviados[pedaco[i].r.Chave] = pedaco[i].marca;
                        }
                    }
                }
                // Tarefas excluídas no BrinoNor: só com a lista lida por inteiro (se o banco falhou,
                // a lista vem vazia e nada some); com o servidor de acordo, deixam de ser acompanhadas.
                if ((lista.Count > 0) && (sumiram.Count > 0)) {
                    // The full list of live Guids is sent, and local keys are forgotten only after
                    // the server accepts it.
                    var resposta = await ServidorApp.Chamar("lista", new JObject {
                        ["Tipo"] = TipoTarefa,
                        ["Guids"] = new JArray(lista.Select(x => x.Guid)),
                    });
                    if (resposta.Ok) {
                        foreach (var chave in sumiram) {
                            est.Enviados.Remove(chave);
                        }
                    }
                }
                // State is saved only when something was sent or removed, or when a send or list
                // call was attempted and succeeded. An early return skips the save.
                est.Salvar();
            });
        }
    }
}
