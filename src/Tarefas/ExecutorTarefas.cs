/*
 * Runs a task, scheduled or started by hand, over the chosen day's non-canceled orders, optionally
 * for a single client, and applies each ticked action to every order. The actions are issuing the
 * NF-e, creating and registering the boleto, printing, and queuing the DANFE, boleto or order on
 * WhatsApp; each result is written to a per-order log. Executar, NfeDaVenda and BoletoDaVenda all
 * take the same single-slot semaphore, so only one of them runs at a time, and the two document
 * methods give up after 90 seconds. Each order row becomes a PedidoTarefa that also caches what
 * later actions look up: the NF-e path, key and number, and the boleto number and PDF. The same
 * order's later actions reuse these instead of querying again. Files are written under
 * C:\BrinoNor\Tarefas, and each finished run is recorded through BancoTarefas.Registrar.
 */
using BrinoNor.Boletos;
using BrinoNor.Boletos.Bancos;
using BrinoNor.Conf;
using static BrinoNor.Conf.Config;
using static BrinoNor.Conf.ConfigGerais;
using BrinoNor.Impressao;
using BrinoNor.Nfe;
using BrinoNor.WhatsApp;
using Newtonsoft.Json;
using PdfSharp.Pdf;
using System.Data;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace BrinoNor.Tarefas
{
    public static class ExecutorTarefas
    {
        // roda uma tarefa por vez, em qualquer execução (agendada ou manual)
        private static readonly SemaphoreSlim Trava = new(1, 1);

        /// <summary>
        /// True while the only permit is held, whether by a task run or by one of the document
        /// methods; CurrentCount is 0 only then.
        /// </summary>
        public static bool Executando => Trava.CurrentCount == 0;

        /// <summary>
        /// Fixed root; the Danfe, Boletos and Pedidos subfolders are created right before each file
        /// is written there.
        /// </summary>
        private static string PastaTarefas => Path.Combine("C:\\BrinoNor", "Tarefas");

        /// <summary>Pedido já com as infos que várias ações usam.</summary>
        private sealed class PedidoTarefa
        {
            /// <summary>
            /// Sale code; used as a number in the SQL filters and as text for the NF-e emission and
            /// the print routines.
            /// </summary>
            public int CodVenda;
            public int IdCliente;
            public int IdEmissor;
            public DateTime DataVenda;
            public string Apelido = "", Cel = "", Uf = "";
            /// <summary>
            /// An empty CaminhoXml means the NF-e has not been found yet; BuscarNfe returns early
            /// once it is filled, so clearing these three fields forces a fresh query.
            /// </summary>
            public string CaminhoXml = "", ChaveNfe = "", NumNfe = "";
            /// <summary>
            /// 0 means the boleto is not known yet; PdfBoleto then searches by sale code instead of
            /// boleto number.
            /// </summary>
            public int NumBoleto;
            /// <summary>
            /// Filled by PdfBoleto once the file exists, so printing and sending in the same run
            /// reuse it.
            /// </summary>
            public string PdfBoleto = "";
        }

        /// <summary>Roda a tarefa: busca os pedidos do dia, e pra cada pedido executa as ações marcadas.</summary>
        public static async Task<(bool ok, string log)> Executar(Tarefa tarefa, Form formPrincipal)
        {
            // Waits with no timeout: a scheduled run queues behind any other run or document
            // request, unlike the document methods, which give up after 90 seconds.
            await Trava.WaitAsync();
            // The lambda below appends to log and sets ok; the actions are awaited one after
            // another, so these writes never overlap.
            var log = new StringBuilder();
            bool ok = true;
            try
            {
                // The database, file and printer work runs off the calling thread; the outer try
                // still catches whatever escapes the lambda.
                await Task.Run(async () =>
                {
                    // erroBusca is filled only when the main query comes back without columns; the
                    // run then stops, marked as failed, and no action runs.
                    var pedidos = BuscarPedidos(tarefa, out string erroBusca, out int canceladas);
                    if (erroBusca.Length > 0)
                    {
                        ok = false;
                        log.AppendLine(erroBusca);
                        return;
                    }
                    // Example: 0 gives "" so no line is written, 1 gives the singular sentence,
                    // and 3 gives "3 vendas canceladas ficaram de fora.".
                    string avisoCanceladas = canceladas switch { 0 => "", 1 => "1 venda cancelada ficou de fora.", _ => $"{canceladas} vendas canceladas ficaram de fora." };
                    if (pedidos.Count == 0)
                    {
                        // With no orders, the canceled notice is appended to the same line instead
                        // of getting a line of its own.
                        log.AppendLine($"Nenhum pedido encontrado ({tarefa.ResumoDia().ToLower()}, {tarefa.ResumoCliente()}).{(avisoCanceladas.Length > 0 ? " " + avisoCanceladas : "")}");
                        return;
                    }
                    if (avisoCanceladas.Length > 0) log.AppendLine(avisoCanceladas);
                    foreach (var p in pedidos)
                    {
                        // Actions are deduplicated and then sorted by their enum value, so the run
                        // order follows AcaoTarefa's declaration, not the order in which they were
                        // ticked.
                        log.AppendLine($"Pedido {p.CodVenda} - {p.Apelido}:");

                        // cada ação uma vez só, em ordem
                        foreach (var acao in tarefa.Acoes.Distinct().OrderBy(a => a))
                        {
                            bool okAcao;
                            string msg;
                            // An exception from one action is caught here, so the remaining
                            // actions and orders still run; it only counts as that action's
                            // failure.
                            try
                            {
                                (okAcao, msg) = await ExecutarAcao(acao, p, tarefa, formPrincipal);
                            }
                            catch (Exception ex)
                            {
                                okAcao = false;
                                msg = "erro: " + ex.Message;
                            }
                            // ok only ever goes from true to false: one failed action marks the
                            // whole run as failed, even if everything else worked.
                            if (!okAcao) ok = false;
                            log.AppendLine($"  {(okAcao ? "✔" : "✖")} {Tarefa.NomeAcao(acao)}: {msg}");
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Reached by exceptions that escape the lambda, such as one thrown from
                // BuscarPedidos; the log keeps whatever was appended before it.
                ok = false;
                log.AppendLine("Erro geral: " + ex.Message);
            }
            finally
            {
                // Released in finally so the slot frees even after an exception; the log is
                // recorded after the release, so saving it does not hold up the next task.
                Trava.Release();
            }

            // Trim drops the newline left by the last AppendLine.
            string texto = log.ToString().Trim();
            // Every run is recorded, failed ones and runs with no orders included.
            BancoTarefas.Registrar(tarefa.Id, ok, texto);
            return (ok, texto);
        }

        /// <summary>
        /// Form handed to the NF-e emission when no task supplied one: the scheduler's main form
        /// first, then any open form not yet disposed, and as a last resort a new, never-shown
        /// Form.
        /// </summary>
        private static Form Formulario() =>
            AgendadorTarefas.FormularioPrincipal
                ?? Application.OpenForms.Cast<Form>().FirstOrDefault(f => !f.IsDisposed)
                ?? new Form();

        #region Consultas de apoio

        /// <summary>
        /// Same columns as the daily order query, but for a single sale code and without canceled
        /// sales; returns null when the sale is missing or canceled, or when the query comes back
        /// without columns.
        /// </summary>
        private static PedidoTarefa BuscarVenda(int codVenda)
        {
            var tabela = MySql.ReadMySql(
                "select v.codigo 'CodVenda',v.IdCliente,v.DataVenda,c.apelido,c.cel,c.estado,coalesce(c.IdEmissorNfe,0) 'IdEmissor'" +
                " from vendasPed v join clientes c on v.IdCliente = c.codigo" +
                $" where v.codigo = {codVenda} and coalesce(v.Cancelado, 0) = 0");
            if (tabela.Columns.Count == 0 || tabela.Rows.Count == 0) return null;
            var r = tabela.Rows[0];
            // DataVenda falls back to today when the column does not hold a DateTime, for example
            // DBNull.
            return new PedidoTarefa
            {
                CodVenda = Convert.ToInt32(r["CodVenda"]),
                IdCliente = Convert.ToInt32(r["IdCliente"]),
                DataVenda = r["DataVenda"] is DateTime d ? d : DateTime.Today,
                Apelido = r["apelido"]?.ToString() ?? "",
                Cel = r["cel"]?.ToString() ?? "",
                Uf = r["estado"]?.ToString() ?? "",
                IdEmissor = Convert.ToInt32(r["IdEmissor"])
            };
        }

        /// <summary>
        /// Ok means the PDF is available; JaExistia is true only when an existing document was
        /// returned instead of a new one; Arquivo is the PDF path or null; Numero is the document
        /// number or "".
        /// </summary>
        public sealed record ResultadoDocumento(bool Ok, bool JaExistia, string Mensagem, string Arquivo, string Numero);

        /// <summary>NF-e da venda num dos relatórios de notas. "nova" pede outra nota mesmo já existindo uma.</summary>
        public static async Task<ResultadoDocumento> NfeDaVenda(int codVenda, bool nova)
        {
            // On timeout it returns at once without Release, since the slot was never taken; this
            // keeps a click from waiting indefinitely behind a long run.
            if (!await Trava.WaitAsync(TimeSpan.FromSeconds(90)))
                return new(false, false, "tem uma tarefa rodando agora; tente de novo em alguns minutos", null, "");
            try
            {
                return await Task.Run(() =>
                {
                    var p = BuscarVenda(codVenda);
                    if (p == null) return new ResultadoDocumento(false, false, $"não achei a venda {codVenda}", null, "");

                    // The old key and number are saved before anything changes, so after a reissue
                    // the new note can be told apart from the previous one.
                    bool existia = BuscarNfe(p);
                    string chaveAntiga = p.ChaveNfe, numAntigo = p.NumNfe;
                    // The note exists and no new one was asked for: only the DANFE PDF is produced
                    // again; Ok follows whether the PDF was made.
                    if (existia && !nova)
                    {
                        string pdf = PdfDanfe(p, out string erro);
                        return new ResultadoDocumento(pdf != null, true,
                            pdf != null ? "já existia a NF-e nº " + p.NumNfe : erro, pdf, p.NumNfe);
                    }

                    // These checks only matter when issuing, so an existing note can still be
                    // fetched for a client with an incomplete record.
                    if (p.IdEmissor <= 0) return new ResultadoDocumento(false, false, "cliente sem emissor de NF-e no cadastro", null, "");
                    if (p.Uf.Length != 2) return new ResultadoDocumento(false, false, "cliente sem estado (UF) no cadastro", null, "");

                    // Without clearing the cache, the BuscarNfe call after emission would return
                    // true at once with the old note still cached.
                    p.CaminhoXml = ""; p.ChaveNfe = ""; p.NumNfe = "";
                    // The fifth argument is in the position where GerarNfe passes
                    // semEnvioAutomatico, and here it is always true; the last one is true only
                    // when a note already existed and a new one was requested.
                    var erros = EmissaoNfe.EmitirNfeAutomatico(p.CodVenda.ToString(), Formulario(), p.IdEmissor, p.Uf, true, nova && existia);
                    // Fails when no authorized note is found after emission or, on a reissue, when
                    // the latest authorized note still carries the old key, which means no new
                    // note was authorized.
                    if (!BuscarNfe(p) || (nova && existia && p.ChaveNfe == chaveAntiga))
                    {
                        // Errors are joined with " | " and newlines are flattened so the message
                        // fits on one line; when the emission returns no errors, a generic hint is
                        // used.
                        string motivo = erros.Count > 0 ? string.Join(" | ", erros) : "a SEFAZ não autorizou, veja em NF-e Relatórios";
                        return new ResultadoDocumento(false, false, motivo.Replace("\n", " ").Trim(), null, "");
                    }

                    string arquivo = PdfDanfe(p, out string erroPdf);
                    // After a reissue the message points out that the earlier number stays
                    // authorized, e.g. "(a nº 123 continua autorizada; ...)".
                    string aviso = nova && existia && numAntigo.Length > 0 ? " (a nº " + numAntigo + " continua autorizada; cancele em NF-e Relatórios se precisar)" : "";
                    return new ResultadoDocumento(arquivo != null, false,
                        arquivo != null ? "NF-e nº " + p.NumNfe + " autorizada" + aviso : erroPdf, arquivo, p.NumNfe);
                });
            }
            catch (Exception ex)
            {
                // Any exception from the worker becomes a failed result instead of reaching the
                // caller; the finally block still releases the slot.
                return new ResultadoDocumento(false, false, "erro: " + ex.Message, null, "");
            }
            finally
            {
                Trava.Release();
            }
        }

        /// <summary>Boleto do pedido: buscado; "novo" registra outro por cima do que já existe.</summary>
        public static async Task<ResultadoDocumento> BoletoDaVenda(int codVenda, bool novo)
        {
            if (!await Trava.WaitAsync(TimeSpan.FromSeconds(90)))
                return new(false, false, "tem uma tarefa rodando agora; tente de novo em alguns minutos", null, "");
            try
            {
                // The queries run on the thread pool while the semaphore is held, so the calling
                // thread is not blocked.
                var p = await Task.Run(() => BuscarVenda(codVenda));
                if (p == null) return new ResultadoDocumento(false, false, $"não achei a venda {codVenda}", null, "");

                // Same filter GerarBoleto uses (latest row with Status below 3); read here only to
                // know whether a boleto already existed and its number for the messages.
                var existente = await Task.Run(() => MySql.ReadMySql(
                    $"select NumBoleto from boletos where IdVenda = '{p.CodVenda}' and Status < 3 order by Id desc limit 1"));
                bool existia = existente.Columns.Count > 0 && existente.Rows.Count > 0;
                string numAnterior = existia ? Convert.ToString(existente.Rows[0]["NumBoleto"]) ?? "" : "";

                // gera só; o "Imprimir" e o "Enviar" escolhem o que fazer em seguida
                var tarefa = new Tarefa { Acoes = [AcaoTarefa.GerarBoleto], SemEnvioAutomatico = true };
                // The synthetic task has only GerarBoleto and SemEnvioAutomatico: no
                // automatic-send rows are created for a new boleto, and an existing one is removed
                // from that queue; printing or sending is left to the caller.
                var (ok, msg) = await GerarBoleto(p, tarefa, novo);
                if (!ok) return new ResultadoDocumento(false, false, msg, null, "");

                // Every success path of GerarBoleto sets p.NumBoleto first, so the PDF is looked
                // up by that number.
                string pdf = await PdfBoleto(p);
                string aviso = novo && existia && numAnterior.Length > 0 ? " (o nº " + numAnterior + " continua valendo; baixe/cancele em Relatório de Boletos se precisar)" : "";
                // JaExistia is true only when a boleto existed and no new one was forced; the
                // message then leaves out GerarBoleto's own text.
                return new ResultadoDocumento(pdf != null, existia && !novo,
                    existia && !novo ? $"já existia o boleto nº {p.NumBoleto}" : $"boleto nº {p.NumBoleto}: {msg}{aviso}",
                    pdf, p.NumBoleto.ToString());
            }
            catch (Exception ex)
            {
                return new ResultadoDocumento(false, false, "erro: " + ex.Message, null, "");
            }
            finally
            {
                Trava.Release();
            }
        }

        #endregion

        #region Busca dos pedidos

        /// <summary>SQL dos pedidos do dia escolhido; idCliente 0 = todos os clientes.</summary>
        internal static string SqlPedidosDoDia(Tarefa t, bool soCanceladas = false)
        {
            // Example: Amanha gives +1, Ontem gives -1 and any other value 0. The date is worked
            // out by the database's curdate(), so "today" is the server's date, not this PC's.
            int offset = t.Dia switch {DiaPedido.Amanha => 1, DiaPedido.Ontem => -1, _ => 0};
            // An IdCliente of 0 or below adds no client filter, so every client's orders are
            // returned.
            string filtroCliente = t.IdCliente > 0 ? $" and v.IdCliente = {t.IdCliente}" : "";
            string whereData = $" where date(v.DataVenda) = date(adddate(curdate(), interval {offset} day)){filtroCliente}";
            // The count uses the same date and client filter with the opposite Cancelado test;
            // coalesce makes a NULL Cancelado count as not canceled in both queries.
            if (soCanceladas)
                return "select count(*) from vendasPed v" + whereData + " and coalesce(v.Cancelado, 0) <> 0";
            // Sorted by nickname and then sale code, so one client's orders sit together in the
            // log.
            return
                "select v.codigo 'CodVenda',v.IdCliente,v.DataVenda,c.apelido,c.cel,c.estado,coalesce(c.IdEmissorNfe,0) 'IdEmissor'" +
                " from vendasPed v join clientes c on v.IdCliente = c.codigo" +
                whereData + " and coalesce(v.Cancelado, 0) = 0 order by c.apelido, v.codigo";
        }

        private static List<PedidoTarefa> BuscarPedidos(Tarefa t, out string erro, out int canceladas)
        {
            erro = "";
            canceladas = 0;
            // Outside the try: an exception here reaches Executar's outer catch, while the
            // canceled count below is optional.
            var tabela = MySql.ReadMySql(SqlPedidosDoDia(t));
            // The canceled count only feeds a notice, so its failure is ignored and canceladas
            // stays 0.
            try
            {
                var contagem = MySql.ReadMySql(SqlPedidosDoDia(t, soCanceladas: true));
                if (contagem.Columns.Count > 0 && contagem.Rows.Count > 0) canceladas = Convert.ToInt32(contagem.Rows[0][0]);
            }
            catch { }
            // A table with no columns is treated as a failed query here and elsewhere; columns
            // with zero rows is a valid empty day.
            if (tabela.Columns.Count == 0)
            {
                erro = "Erro ao buscar os pedidos no banco.";
                return [];
            }
            var pedidos = new List<PedidoTarefa>();
            foreach (DataRow r in tabela.Rows)
            {
                pedidos.Add(new PedidoTarefa
                {
                    CodVenda = Convert.ToInt32(r["CodVenda"]),
                    IdCliente = Convert.ToInt32(r["IdCliente"]),
                    DataVenda = r["DataVenda"] is DateTime d ? d : DateTime.Today,
                    Apelido = r["apelido"]?.ToString() ?? "",
                    Cel = r["cel"]?.ToString() ?? "",
                    Uf = r["estado"]?.ToString() ?? "",
                    IdEmissor = Convert.ToInt32(r["IdEmissor"])
                });
            }
            return pedidos;
        }

        #endregion

        #region Ações

        /// <summary>
        /// Maps each action to its handler; an enum value not listed is reported as a failure
        /// rather than thrown.
        /// </summary>
        private static async Task<(bool ok, string msg)> ExecutarAcao(AcaoTarefa acao, PedidoTarefa p, Tarefa t, Form form)
        {
            switch (acao)
            {
                case AcaoTarefa.GerarNfe:
                    // sem destino de envio, não vai pra fila de envio automático (só aparece em NF-e Relatórios)
                    return GerarNfe(p, form, semEnvioAutomatico: t.SemEnvioAutomatico);
                case AcaoTarefa.GerarBoleto:
                    // Without forcarNovo, an existing boleto for the sale is reused instead of
                    // creating another.
                    return await GerarBoleto(p, t);

                case AcaoTarefa.ImprimirNfe: return ImprimirNfe(p);
                case AcaoTarefa.ImprimirBoleto: return await ImprimirBoleto(p);
                case AcaoTarefa.ImprimirPedido: return ImprimirPedido(p);

                case AcaoTarefa.EnviarNfe: return EnviarNfe(p, t);
                case AcaoTarefa.EnviarBoleto: return await EnviarBoleto(p, t);
                case AcaoTarefa.EnviarPedidoPdf: return EnviarPedido(p, t, foto: false);
                case AcaoTarefa.EnviarPedidoFotos: return EnviarPedido(p, t, foto: true);
                default: return (false, "ação desconhecida");
            }
        }

        #region Nota fiscal

        /// <summary>
        /// Reuses an authorized note when one exists, so running the same task twice does not issue
        /// a second NF-e for the order.
        /// </summary>
        private static (bool ok, string msg) GerarNfe(PedidoTarefa p, Form form, bool semEnvioAutomatico)
        {
            // se o pedido já tem NF-e autorizada (qualquer origem), usa essa
            if (BuscarNfe(p))
            {
                // The existing note leaves the automatic-send queue when the task asks for that,
                // matching what a note issued here would get.
                if (semEnvioAutomatico) TirarDoEnvioAutomatico("nf", p.ChaveNfe);
                // Only the first 8 characters of the key go into the log; Math.Min shows a shorter
                // key whole instead of throwing.
                return (true, "já existia (chave " + p.ChaveNfe[..Math.Min(8, p.ChaveNfe.Length)] + "...)");
            }

            if (p.IdEmissor <= 0) return (false, "cliente sem emissor de NF-e no cadastro");
            if (p.Uf.Length != 2) return (false, "cliente sem estado (UF) no cadastro");

            // The returned list only feeds the failure message; authorization is confirmed solely
            // by reading the database again below.
            var erros = EmissaoNfe.EmitirNfeAutomatico(p.CodVenda.ToString(), form, p.IdEmissor, p.Uf, semEnvioAutomatico);
            if (BuscarNfe(p)) return (true, "autorizada" + (semEnvioAutomatico ? " (fora do envio automático)" : ""));
            string motivo = erros.Count > 0 ? string.Join(" | ", erros) : "a SEFAZ não autorizou, veja em NF-e Relatórios";
            return (false, motivo.Replace("\n", " ").Trim());
        }

        /// <summary>Última NF-e autorizada do pedido.</summary>
        private static bool BuscarNfe(PedidoTarefa p)
        {
            // Once a path is cached, no further query is made for this order, so a note issued
            // later is not seen unless the fields are cleared first.
            if (p.CaminhoXml.Length > 0) return true;
            // Follows the link table from sale to notes and takes the highest Id among notes with
            // Status 100.
            var tabela = MySql.ReadMySql(
                "select nr.CaminhoXml,nr.ChaveNfe,nr.nNfe from NfeCodVendas nv join NfeRelatorios nr on nr.Id = nv.IdNfe" +
                $" where nv.CodVenda = {p.CodVenda} and nr.Status = 100" +
                " order by nr.Id desc limit 1");
            if (tabela.Columns.Count == 0 || tabela.Rows.Count == 0) return false;
            // The stored path uses forward slashes; they are turned into the local separator
            // before File.Exists and the DANFE generation use it.
            p.CaminhoXml = (tabela.Rows[0]["CaminhoXml"]?.ToString() ?? "").Replace("/", Path.DirectorySeparatorChar.ToString());
            p.ChaveNfe = tabela.Rows[0]["ChaveNfe"]?.ToString() ?? "";
            p.NumNfe = tabela.Rows[0]["nNfe"]?.ToString() ?? "";
            // A row with an empty path counts as not found and leaves the cache empty, so the next
            // call queries again.
            return p.CaminhoXml.Length > 0;
        }

        /// <summary>Gera o PDF da DANFE da NF-e do pedido; devolve o caminho do arquivo (null se não for).</summary>
        private static string PdfDanfe(PedidoTarefa p, out string erro)
        {
            erro = "";
            if (!BuscarNfe(p)) { erro = "o pedido não tem NF-e autorizada"; return null; }
            // The database row alone is not enough: the XML file itself is needed to build the
            // DANFE.
            if (!File.Exists(p.CaminhoXml)) { erro = "XML da nota não encontrado: " + p.CaminhoXml; return null; }

            Directory.CreateDirectory(Path.Combine(PastaTarefas, "Danfe"));
            // Example: sale 57 for "Loja A/B" becomes "NFe 57 - Loja A B.pdf" after LimparNome.
            string pdf = Path.Combine(PastaTarefas, "Danfe", $"NFe {p.CodVenda} - {LimparNome(p.Apelido)}.pdf");
            GerarPdfDanf.GerarPdf(p.CaminhoXml, pdf);
            // The outcome of GerarPdf is judged only by whether the file is there afterwards.
            if (!File.Exists(pdf)) { erro = "não foi possível gerar o PDF da nota"; return null; }
            return pdf;
        }

        private static (bool ok, string msg) ImprimirNfe(PedidoTarefa p)
        {
            if (!BuscarNfe(p)) return (false, "o pedido não tem NF-e autorizada");
            // Prints from the XML rather than from a PDF; no result is read from the call, and an
            // exception is caught by Executar.
            EmissaoNfe.ImprimirNaoVisualizarDanf(new List<string> { p.CaminhoXml }, p.IdEmissor.ToString(), "");
            return (true, "enviada para a impressora");
        }

        private static (bool ok, string msg) EnviarNfe(PedidoTarefa p, Tarefa t)
        {
            string pdf = PdfDanfe(p, out string erro);
            if (pdf == null) return (false, erro);
            // The task's destination number, when set, wins over the client's mobile number.
            string destino = Destino(p, t);
            if (destino.Length == 0) return (false, "cliente sem celular cadastrado");

            // The greeting depends on the hour; the access key goes on its own line only when it
            // is known.
            string msg = $"{Saudacao()}, {p.Apelido}. Segue a nota fiscal do pedido de {p.DataVenda:dd/MM/yyyy}."
                    + (p.ChaveNfe.Length > 0 ? "\nChave de acesso: " + p.ChaveNfe : "");
            if (!SaidaGlobal.EnfileirarArquivo(msg, destino, pdf, true, false)) return (false, "não foi possível colocar na fila do WhatsApp");
            // a NF envio os dois, então deixo na lista a parte do e-mail.
            if (p.ChaveNfe.Length > 0)
                MySql.WriteMySql(
                    $"UPDATE EnviosProgramados SET Contato = JSON_SET(Contato,'$.WhatsApp.Contato', '') WHERE IdEnvio = '" + Tela.Sql(p.ChaveNfe) + "' and Tipo = 'nf'");
            return (true, "na fila para " + destino);
        }

        #endregion

        #region Boleto

        /// <summary>Cria/registra o boleto do pedido; com já existir um, só registra no banco de novo.</summary>
        private static async Task<(bool ok, string msg)> GerarBoleto(PedidoTarefa p, Tarefa t, bool forcarNovo = false)
        {
            // When the same task also sends the boleto over WhatsApp, the automatic-send row below
            // gets an empty WhatsApp contact, so the client does not receive it twice.
            bool enviaBoleto = t.Tem(AcaoTarefa.EnviarBoleto);
            // aproveita o boleto que já existe; com forcarNovo, gera outro por cima
            var existente = forcarNovo ? new DataTable() : MySql.ReadMySql(
                $"select NumBoleto,Status from boletos where IdVenda = '{p.CodVenda}' and Status < 3 order by Id desc limit 1");
            // With forcarNovo an empty DataTable with no columns and no rows is used, so this
            // check is skipped and the creation path below always runs.
            if (!forcarNovo && existente.Columns.Count == 0) return (false, "erro ao consultar boletos");

            if (existente.Rows.Count > 0)
            {
                // From here on the existing boleto is reused; its number is set on the order so
                // later print and send actions find it.
                p.NumBoleto = Convert.ToInt32(existente.Rows[0]["NumBoleto"]);
                // sem envio automático, o boleto que já existia sai da fila de envio automático
                if (t.SemEnvioAutomatico) TirarDoEnvioAutomatico("boleto", p.NumBoleto.ToString());
                int status = Convert.ToInt32(existente.Rows[0]["Status"]);
                // Status above 0 means already registered, since RegistrarBoleto sets 1; at 0 the
                // row and title file exist but registration has not succeeded, so it is tried
                // again.
                if (status > 0) return (true, $"já existia (nº {p.NumBoleto})");
                var reg = await RegistrarBoleto(p);
                return reg.Length == 0
                    ? (true, $"já existia, registrado agora (nº {p.NumBoleto})")
                    : (false, reg);
            }

            // usuário de boletos
            var users = MySql.ReadMySql("select id from user_boletos");
            // Exactly one boleto user is required: the payee settings and the boleto number
            // counter both come from it.
            if (users.Columns.Count == 0 || users.Rows.Count == 0) return (false, "nenhum usuário de boletos cadastrado");
            if (users.Rows.Count > 1) return (false, "há mais de um usuário de boletos; a tarefa só funciona com um");
            // A missing config is replaced by a new ConfigCedenteBoleto, and an Id of 0 is
            // rejected by the next line.
            var cedente = BrinoNor.Boletos.Boletos.GetConfigCendente(Convert.ToInt32(users.Rows[0]["id"])) ?? new ConfigCedenteBoleto();
            if (cedente.Id == 0) return (false, "não foi possível ler o usuário de boletos");

            // Reads the client record, the sale's net value (vlNota minus vlDesc), the client's
            // default discount, and a comma list of distinct authorized NF-e numbers, or '0' when
            // there are none; the left joins keep sales without a note.
            var tab = MySql.ReadMySql(
                "select apelido,nome,cpf,ender,Compl,bairro,cidade,estado,cep,numero,Email,clientes.codigo 'codigo',(vendasped.vlNota-vendasped.vlDesc) 'vlNota',DescPadrao,coalesce(group_concat(DISTINCT nferelatorios.nNfe), '0') 'nNfe'" +
                " from clientes join vendasPed on clientes.codigo = vendasPed.idCliente" +
                " left join nfecodvendas on vendasped.codigo = nfecodvendas.CodVenda" +
                " left join nferelatorios on nfecodvendas.nNfe = nferelatorios.nNfe and status = 100" +
                $" where vendasPed.codigo = {p.CodVenda}" +
                " group by vendasPed.codigo");
            if (tab.Columns.Count == 0 || tab.Rows.Count == 0) return (false, "pedido não encontrado");
            var row = tab.Rows[0];

            // valida os dados do cliente
            string cpf = Txt(row, "cpf").Replace(".", "").Replace("/", "").Replace("-", "");
            // Every problem is collected before returning, e.g. "cadastro do cliente: CPF/CNPJ
            // inválido; CEP inválido".
            string erroCliente = "";
            if (!Global.ValidaDocumento(cpf)) erroCliente += "CPF/CNPJ inválido; ";
            if (Txt(row, "ender").Length < 8) erroCliente += "endereço inválido; ";
            if (Txt(row, "cidade").Length < 3) erroCliente += "cidade inválida; ";
            // The CEP must have exactly 8 characters after dots and the dash are removed.
            if (Txt(row, "cep").Replace(".", "").Replace("-", "").Length != 8) erroCliente += "CEP inválido; ";
            if (erroCliente.Length > 0) return (false, "cadastro do cliente: " + erroCliente.TrimEnd(' ', ';'));

            // config de boleto (cliente específico ou padrão)
            string dataBase = ConfigGeral.Config_Boleto.DataVendaPadrao ? $"'{p.DataVenda:yyyy-MM-dd HH:mm:ss}'" : "now()";
            // Each date is a base plus its own Prazo in days; the base is the sale date when
            // DataVendaPadrao is on, otherwise the database's now(). A row for this client wins
            // over the default row (IdCliente 0) because of the descending order and limit 1.
            var cfgTab = MySql.ReadMySql(
                "select TipoDesc,VlDesc,CodigoMoraJuros,VlMoraJuros,PercMulta,MultaValorFixo,DiasDeProtesto,TipoDiasProtesto,DiasDeNegativacao,CodigoNegativacao,TipoDiasNegativacao,Msg2,Carteira,"
                + $"adddate({dataBase}, interval PrazoVenc day) 'DtVenc',adddate({dataBase}, interval PrazoDesc day) 'DtDesc',adddate({dataBase}, interval PrazoMulta day) 'DtMulta',adddate({dataBase}, interval PrazoMoraJuros day) 'DtMoraJuros',adddate({dataBase}, interval PrazoProtesto day) 'DtProtesto',adddate({dataBase}, interval PrazoNegativacao day) 'DtNegativacao'"
                + $" from configBoletoCliente where IdCliente = {p.IdCliente} or IdCliente = 0"
                + " order by IdCliente desc limit 1");
            if (cfgTab.Columns.Count == 0 || cfgTab.Rows.Count == 0) return (false, "configuração de boleto não encontrada");
            var cfg = cfgTab.Rows[0];

            // número do boleto
            var numTab = MySql.ReadMySql($"select NumBoleto from user_boletos where id = {cedente.Id}");
            if (numTab.Columns.Count == 0 || numTab.Rows.Count == 0) return (false, "erro ao pegar o número do boleto");
            // The number is read here and only incremented in the same batch that inserts the
            // boleto row, so a failure before that batch leaves the counter unchanged.
            int numBoleto = Convert.ToInt32(numTab.Rows[0]["NumBoleto"]);

            // valor
            decimal vlNota = Convert.ToDecimal(row["vlNota"]);
            decimal descPadrao = Convert.ToDecimal(row["DescPadrao"]);
            // Example: vlNota 200.00 with DescPadrao 5 becomes 200 − 2 × 5 = 190.00.
            if (descPadrao > 0) vlNota -= (vlNota / 100m) * descPadrao;
            // Math.Round on a decimal rounds to even by default, e.g. 10.125 becomes 10.12.
            vlNota = Math.Round(vlNota, 2);
            // A value of zero or less after the discount stops creation before any file or row is
            // written.
            if (vlNota <= 0) return (false, "pedido com valor zero");

            string nNfe = Txt(row, "nNfe");
            // Example: a single note 12 gives SeuNumero "NF12"; no note gives "VE" plus the boleto
            // number.
            if (nNfe == "0") nNfe = "";
            // Several notes, e.g. "12,12,13", become "12-13"; the dash then makes SeuNumero fall
            // back to "VE" plus the boleto number.
            if (nNfe.Contains(',')) nNfe = string.Join("-", nNfe.Split(',').Distinct());

            var titulo = new Titulo
            {
                NossoNumero = numBoleto.ToString(),
                NumeroDocumento = numBoleto.ToString(),
                SeuNumero = nNfe.Length > 0 && !nNfe.Contains('-') ? "NF" + nNfe : "VE" + numBoleto,
                Carteira = Txt(cfg, "Carteira"),
                LocalPagamento = "",
                ValorDocumento = vlNota,
                DataDocumento = DateTime.Now,
                DataProcessamento = DateTime.Now,
                DataDesconto = (DateTime)cfg["DtDesc"],
                TipoDesconto = (ACBrLib.Boleto.TipoDesconto)Convert.ToInt32(cfg["TipoDesc"]),
                ValorDesconto = Convert.ToDecimal(cfg["VlDesc"]),
                Especie = "DM",
                EspecieMod = "R$",
                Instrucao1 = "10",
                Instrucao2 = "11",
                TipoImpressao = ACBrLib.Boleto.TipoImpressao.tipNormal,
                CarteiraEnvio = ACBrLib.Boleto.CarteiraEnvio.tceCedente
            };
            var venc = (DateTime)cfg["DtVenc"];
            // Only the date part is kept for the due date; the same date is written to the boleto
            // row below.
            titulo.Vencimento = venc.Date;
            // Interest, fine, protest and negativação fields are set only when their configured
            // amount or day count is above zero; otherwise those Titulo fields are left as the
            // object created them.
            if (Convert.ToDecimal(cfg["VlMoraJuros"]) > 0)
            {
                titulo.CodigoMoraJuros = (ACBrLib.Boleto.CodigoJuros)Convert.ToInt32(cfg["CodigoMoraJuros"]);
                titulo.ValorMoraJuros = Convert.ToDecimal(cfg["VlMoraJuros"]);
                titulo.DataMoraJuros = ((DateTime)cfg["DtMoraJuros"]).Date;
            }
            if (Convert.ToDecimal(cfg["PercMulta"]) > 0)
            {
                titulo.DataMulta = (DateTime)cfg["DtMulta"];
                titulo.MultaValorFixo = Convert.ToBoolean(cfg["MultaValorFixo"]);
                titulo.PercentualMulta = Convert.ToDecimal(cfg["PercMulta"]);
            }
            if (Convert.ToInt32(cfg["DiasDeProtesto"]) > 0)
            {
                titulo.DiasDeProtesto = Convert.ToInt32(cfg["DiasDeProtesto"]);
                titulo.DataProtesto = (DateTime)cfg["DtProtesto"];
                titulo.TipoDiasProtesto = (ACBrLib.Boleto.TipoDiasIntrucao)Convert.ToInt32(cfg["TipoDiasProtesto"]);
            }
            if (Convert.ToInt32(cfg["DiasDeNegativacao"]) > 0)
            {
                titulo.DiasDeNegativacao = Convert.ToInt32(cfg["DiasDeNegativacao"]);
                titulo.DataNegativacao = (DateTime)cfg["DtNegativacao"];
                titulo.CodigoNegativacao = (ACBrLib.Boleto.CodigoNegativacao)Convert.ToInt32(cfg["CodigoNegativacao"]);
                titulo.TipoDiasNegativacao = (ACBrLib.Boleto.TipoDiasIntrucao)Convert.ToInt32(cfg["TipoDiasNegativacao"]);
            }

            // pagador
            titulo.Pagador.Nome = Txt(row, "nome");
            titulo.Pagador.CNPJCPF = cpf;
            titulo.Pagador.Logradouro = Txt(row, "ender");
            titulo.Pagador.Complemento = Txt(row, "Compl");
            titulo.Pagador.Numero = Txt(row, "numero");
            titulo.Pagador.Bairro = Txt(row, "bairro");
            titulo.Pagador.Cidade = Txt(row, "cidade");
            titulo.Pagador.UF = Txt(row, "estado");
            titulo.Pagador.CEP = Txt(row, "cep");
            titulo.Pagador.Email = Txt(row, "Email");
            titulo.Mensagem.Add("Nome Fant: " + Txt(row, "apelido"));
            titulo.Mensagem.Add(Txt(cfg, "Msg2"));
            titulo.Informativo.Add("Informativo Boleto");
            titulo.Detalhamento.Add("Detalhamento de Fatura 1");

            // Called after every interest, fine, protest and negativação field is set and before
            // the title is serialized, so the saved JSON holds the adjusted values.
            BrinoNor.Boletos.Bancos.JurosMulta.Normalizar(titulo);

            // grava o título do boleto
            string pasta = Path.Combine(cedente.Webservice.PathArquivoIni, "BoletosIni");
            Directory.CreateDirectory(pasta);
            // The title is saved as JSON in Boleto{number}.txt; RegistrarBoleto and PdfBoleto
            // rebuild the Titulo from this file later.
            string caminhoTitulo = Path.Combine(pasta, "Boleto" + titulo.NumeroDocumento + ".txt");
            File.WriteAllText(caminhoTitulo, JsonConvert.SerializeObject(titulo));
            // The file is checked before the database is touched, so no boleto row points to a
            // missing or empty title.
            if (!File.Exists(caminhoTitulo) || new FileInfo(caminhoTitulo).Length == 0)
                return (false, "não foi possível gravar o arquivo do boleto em " + caminhoTitulo);

            string apelido = Tela.Sql(Txt(row, "apelido"));
            // Invariant culture puts a dot in the SQL value, e.g. 190.5 rather than "190,5".
            string valorTexto = vlNota.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // A single batch advances the counter and inserts the boleto; the automatic-send
            // inserts below are appended, and all of it goes to one WriteMySql call.
            string comando = $"update user_boletos set NumBoleto = {numBoleto + 1} where id = {cedente.Id};"
                + "insert into Boletos(Cliente,NumBoleto,SeuNumero,CaminhoTitulo,VlBoleto,Venc,IdCliente,IdVenda,NotaFiscal,IdEmissor) values"
                + $"('{apelido}',{numBoleto},'{Tela.Sql(titulo.SeuNumero)}','{Tela.Sql(caminhoTitulo.Replace("\\", "/"))}',{valorTexto},'{venc:yyyy-MM-dd}',"
                + $"{p.IdCliente},'{p.CodVenda}','{Tela.Sql(nNfe)}',{cedente.Id});";

            // envio automático: segue as preferências de contato do cliente
            var prefs = MySql.ReadMySql($"SELECT contato FROM ContatosClientesAuto where IdCliente = {p.IdCliente}");
            // With SemEnvioAutomatico the preference rows are dropped, so no automatic-send row is
            // created for this boleto.
            if (t.SemEnvioAutomatico) prefs.Rows.Clear();
            foreach (DataRow pr in prefs.Rows)
            {
                string jsonPreferencias = pr["Contato"]?.ToString() ?? "";
                if (jsonPreferencias.Length == 0) continue;
                // A JSON null gives a fresh ViewContatoCliente; rows whose preferences do not ask
                // for the boleto are skipped.
                var pref = System.Text.Json.JsonSerializer.Deserialize<Cliente.ViewContatoCliente>(jsonPreferencias) ?? new Cliente.ViewContatoCliente();
                if (!pref.Boleto) continue;
                var envio = new ViewEnvioProgramado
                {
                    Danf = false,
                    Boleto = true,
                    Xml = false,
                    WhatsApp = new ViewTipoEnvio { Contato = enviaBoleto ? "" : pref.WhatsApp },
                    Email = new ViewTipoEnvio { Contato = pref.Email }
                };
                // Each preference row adds at most one insert, and only when at least one channel
                // still has a contact; with enviaBoleto that can only be e-mail.
                if (envio.WhatsApp.Contato.Length > 0 || envio.Email.Contato.Length > 0)
                    comando += "insert into EnviosProgramados(IdEnvio,Tipo,Contato,Status) values" +
                               $"('{numBoleto}','boleto','{Tela.Sql(System.Text.Json.JsonSerializer.Serialize(envio))}',false);";
            }

            // When the batch fails, p.NumBoleto is left untouched and nothing is registered.
            if (!MySql.WriteMySql(comando)) return (false, "erro ao gravar o boleto no banco");
            // Set before RegistrarBoleto, which finds the row by this number.
            p.NumBoleto = numBoleto;
            string reg2 = await RegistrarBoleto(p);
            // When registration fails, the row and title already exist; a later GerarBoleto finds
            // this row and, while its Status is 0, retries registration instead of creating
            // another boleto.
            return reg2.Length == 0
                ? (true, $"nº {numBoleto}, {Tela.Moeda(vlNota)}, vence {venc:dd/MM/yyyy}")
                : (false, $"criado (nº {numBoleto}) mas {reg2}");
        }

        /// <summary>Manda o registro do boleto para o banco; devolve o erro ("" = ok).</summary>
        private static async Task<string> RegistrarBoleto(PedidoTarefa p)
        {
            // Takes the latest row with this number; its stored path uses forward slashes and is
            // converted before use.
            var tab = MySql.ReadMySql($"select CaminhoTitulo,IdEmissor from boletos where NumBoleto = {p.NumBoleto} order by Id desc limit 1");
            if (tab.Columns.Count == 0 || tab.Rows.Count == 0) return "boleto não encontrado";
            string caminhoTitulo = (tab.Rows[0]["CaminhoTitulo"]?.ToString() ?? "").Replace("/", Path.DirectorySeparatorChar.ToString());
            int idEmissor = Convert.ToInt32(tab.Rows[0]["IdEmissor"]);
            if (!File.Exists(caminhoTitulo)) return "arquivo do boleto não encontrado";

            // IdEmissor on the row is the cedente Id that GerarBoleto wrote, so the same payee
            // settings are used for registration.
            var cedente = BrinoNor.Boletos.Boletos.GetConfigCendente(idEmissor) ?? new ConfigCedenteBoleto();
            var titulo = JsonConvert.DeserializeObject<Titulo>(File.ReadAllText(caminhoTitulo)) ?? new Titulo();
            var ret = await BrinoNor.Boletos.Boletos.RegistrarBoleto(titulo, cedente, caminhoTitulo);
            if (ret.MsgErro.Length > 0) return "o banco recusou o registro: " + ret.MsgErro;

            // The bank's PDF path is used only if it is non-empty, shorter than 260 characters and
            // present on disk; otherwise the expected BoletosPdf path is stored, and PdfBoleto
            // creates that file when it is first needed.
            string pdf = ret.PdfBoleto.Length > 0 && ret.PdfBoleto.Length < 260 && File.Exists(ret.PdfBoleto)
                ? ret.PdfBoleto
                : Path.Combine(cedente.Webservice.PathArquivoIni, "BoletosPdf", $"Boleto{p.NumBoleto}.pdf");
            // Status 1 marks the boleto as registered; every row with this number is updated, and
            // the PDF path is stored with forward slashes.
            MySql.WriteMySql($"update boletos set status = 1,DescBaixa = '',CaminhoPdf = '{Tela.Sql(pdf.Replace("\\", "/"))}' where NumBoleto = {p.NumBoleto}");
            return "";
        }

        /// <summary>PDF do boleto do pedido: usa o que o banco devolveu, ou gera do título salvo.</summary>
        private static async Task<string> PdfBoleto(PedidoTarefa p)
        {
            // Cached path from an earlier action on the same order in this run.
            if (p.PdfBoleto.Length > 0 && File.Exists(p.PdfBoleto)) return p.PdfBoleto;

            // With a known number the search is by number; otherwise it takes the sale's latest
            // boleto with Status 1 or 2.
            string onde = p.NumBoleto > 0 ? $"NumBoleto = {p.NumBoleto}" : $"IdVenda = '{p.CodVenda}' and Status between 1 and 2";
            var tab = MySql.ReadMySql($"select NumBoleto,CaminhoPdf,CaminhoTitulo,IdEmissor,Status from boletos where {onde} order by Id desc limit 1");
            if (tab.Columns.Count == 0 || tab.Rows.Count == 0) return null;
            var r = tab.Rows[0];
            // Status 0 means not registered yet, so no PDF is offered even when a row was found by
            // number.
            if (Convert.ToInt32(r["Status"]) == 0) return null;
            p.NumBoleto = Convert.ToInt32(r["NumBoleto"]);

            string pdf = (r["CaminhoPdf"]?.ToString() ?? "").Replace("/", Path.DirectorySeparatorChar.ToString());
            string titulo = (r["CaminhoTitulo"]?.ToString() ?? "").Replace("/", Path.DirectorySeparatorChar.ToString());
            // An empty stored path, or one of 260 characters or more, is replaced by the default
            // BoletosPdf path of the row's payee.
            if (pdf.Length == 0 || pdf.Length > 259)
            {
                var cedente = BrinoNor.Boletos.Boletos.GetConfigCendente(Convert.ToInt32(r["IdEmissor"])) ?? new ConfigCedenteBoleto();
                pdf = Path.Combine(cedente.Webservice.PathArquivoIni, "BoletosPdf", $"Boleto{p.NumBoleto}.pdf");
            }
            // The PDF is rebuilt from the saved title only when it is missing and the title file
            // exists; otherwise the existence check below decides.
            if (!File.Exists(pdf) && File.Exists(titulo))
            {
                var t = JsonConvert.DeserializeObject<Titulo>(File.ReadAllText(titulo)) ?? new Titulo();
                Directory.CreateDirectory(Path.GetDirectoryName(pdf));
                BrinoNor.Boletos.Boletos.GerarPdf(t, pdf);
            }
            await Task.CompletedTask;
            if (!File.Exists(pdf)) return null;
            p.PdfBoleto = pdf;
            return pdf;
        }

        private static async Task<(bool ok, string msg)> ImprimirBoleto(PedidoTarefa p)
        {
            string pdf = await PdfBoleto(p);
            if (pdf == null) return (false, "o pedido não tem boleto registrado");
            // Goes through ImprimirPdf, so the configured printer, A4 paper and zero margins
            // apply.
            ImprimirPdf(pdf);
            return (true, "enviado para a impressora");
        }

        private static async Task<(bool ok, string msg)> EnviarBoleto(PedidoTarefa p, Tarefa t)
        {
            string pdf = await PdfBoleto(p);
            if (pdf == null) return (false, "o pedido não tem boleto registrado");
            string destino = Destino(p, t);
            if (destino.Length == 0) return (false, "cliente sem celular cadastrado");

            // Value and due date come from the boleto row; when it is missing, the message shows a
            // blank date and a value of 0.
            var info = MySql.ReadMySql($"select VlBoleto,Venc from boletos where NumBoleto = {p.NumBoleto} order by Id desc limit 1");
            string venc = info.Rows.Count > 0 && info.Rows[0]["Venc"] is DateTime v ? v.ToString("dd/MM/yyyy") : "";
            decimal valor = info.Rows.Count > 0 ? Tela.Dec(info.Rows[0]["VlBoleto"]) : 0;
            string msg = $"{Saudacao()}, {p.Apelido}. Segue o boleto para pagamento de {ConfGerais.Nome}"
                    + $"\n\nvencimento {venc}\nvalor {Tela.Moeda(valor)}";

            // fica numa cópia com nome bonito, pra quem recebe abrir um arquivo legível
            Directory.CreateDirectory(Path.Combine(PastaTarefas, "Boletos"));
            // Example: boleto 321 for "Loja X" is copied to "Boleto 321 - Loja X.pdf", overwriting
            // any earlier copy with that name.
            string destinoBoleto = Path.Combine(PastaTarefas, "Boletos", $"Boleto {p.NumBoleto} - {LimparNome(p.Apelido)}.pdf");
            File.Copy(pdf, destinoBoleto, true);
            if (!SaidaGlobal.EnfileirarArquivo(msg, destino, destinoBoleto, true, false))
                return (false, "não foi possível colocar na fila do WhatsApp");
            // já foi pelo WhatsApp; o envio automático fica só com o e-mail
            MySql.WriteMySql(
                "UPDATE EnviosProgramados SET Contato = JSON_SET(Contato,'$.WhatsApp.Contato', '')" +
                $" WHERE IdEnvio = '{p.NumBoleto}' and Tipo = 'boleto'");
            return (true, "na fila para " + destino);
        }

        #endregion

        #region Pedido (impressão / envio)

        /// <summary>Monta o documento do pedido igual ao da tela de impressão.</summary>
        private static DocumentoImpressao MontarPedido(PedidoTarefa p, out string erro)
        {
            // Uses the same report classes as the print screen, for this single sale, and takes
            // the first row returned.
            erro = "";
            var rel = new RelatoriosImpressao(p.CodVenda.ToString(), "", true);
            var dados = rel.Clientes(TipoRelatorioImpressao.Pedidos);
            if (dados == null || dados.Rows.Count == 0) { erro = "pedido não encontrado"; return null; }
            var doc = rel.Montar(TipoRelatorioImpressao.Pedidos, dados.Rows[0], out erro);
            // erro can still hold a message when a document was built; callers check only doc for
            // null.
            erro = erro.Trim();
            return doc;
        }

        private static string PdfPedido(PedidoTarefa p, out string erro)
        {
            var doc = MontarPedido(p, out erro);
            if (doc == null) return null;
            Directory.CreateDirectory(Path.Combine(PastaTarefas, "Pedidos"));
            // The file name comes from the document's own NomeArquivo after LimparNome.
            string pdf = Path.Combine(PastaTarefas, "Pedidos", LimparNome(doc.NomeArquivo) + ".pdf");
            using var dst = new PdfDocument();
            // The PDF title is the document's title and number; Trim drops the space when either
            // one is empty.
            dst.Info.Title = (doc.Titulo + " " + doc.Numero).Trim();
            GeradorDocumento.AdicionarPdf(dst, doc);
            dst.Save(pdf);
            return pdf;
        }

        private static (bool ok, string msg) ImprimirPedido(PedidoTarefa p)
        {
            // mesma rotina da tela de impressão (tipo de papel, ticket resumido e por aí vai)
            using var imp = new Imprimir { ListPedidos = p.CodVenda.ToString() };
            // Printer, paper and layout come from the print settings used by that routine, not
            // from this class.
            imp.ImprimirPedidosSemTela();
            // Only the log label reads the setting: 0 reads "térmica", 1 "A4", and any other value
            // "A5".
            string tipo = ConfigImpr.TpImpr_Ter_A4_A5.Pedidos switch { 0 => "térmica", 1 => "A4", _ => "A5" };
            return (true, "enviado para a impressora (" + tipo + ")");
        }

        private static (bool ok, string msg) EnviarPedido(PedidoTarefa p, Tarefa t, bool foto)
        {
            string destino = Destino(p, t);
            // The destination is checked first, so no file is generated for a client without a
            // valid number.
            if (destino.Length == 0) return (false, "cliente sem celular cadastrado");

            string arquivo;
            if (foto)
            {
                // The photo option renders the same document as a PNG image instead of a PDF.
                var doc = MontarPedido(p, out string err);
                if (doc == null) return (false, err);
                Directory.CreateDirectory(Path.Combine(PastaTarefas, "Pedidos"));
                arquivo = Path.Combine(PastaTarefas, "Pedidos", LimparNome(doc.NomeArquivo) + ".png");
                // The image is disposed by the using once it has been saved.
                using var imagem = GeradorDocumento.GerarFoto(doc);
                imagem.Save(arquivo, System.Drawing.Imaging.ImageFormat.Png);
            }
            else
            {
                arquivo = PdfPedido(p, out string erro);
                if (arquivo == null) return (false, erro);
            }

            // Unlike the note and boleto messages, this one does not include the client's name.
            string msg = $"{Saudacao()}, segue o pedido do dia {p.DataVenda:dd/MM/yyyy}.";
            if (!SaidaGlobal.EnfileirarArquivo(msg, destino, arquivo, true, false))
                return (false, "não foi possível colocar na fila do WhatsApp");
            return (true, "na fila para " + destino);
        }

        #endregion

        /// <summary>Manda um PDF direto para a impressora configurada (ou a padrão do Windows), sem mostrar janela.</summary>
        private static void ImprimirPdf(string caminho)
        {
            // Both the PDF document and the print document are disposed once printing has been
            // handed to the spooler.
            using var doc = PdfiumViewer.PdfDocument.Load(caminho);
            using var print = doc.CreatePrintDocument();
            string impr = ConfigImpr.ImprNormal.NomeImpressora;
            // An empty configured name leaves the printer at the Windows default.
            if (impr.Length > 0) print.PrinterSettings.PrinterName = impr;
            print.DefaultPageSettings.PaperSize = new PaperSize("A4", 827, 1169); // centésimos de polegada
            // StandardPrintController prints without the progress window that the default
            // controller shows.
            print.PrintController = new StandardPrintController();
            print.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
            print.Print();
        }

        #endregion

        /// <summary>Acha o número do cliente: as preferências da tarefa vêm na frente do cadastro.</summary>
        private static string Destino(PedidoTarefa p, Tarefa t)
        {
            // Only digits are kept. Example: "+55 (11) 98765-4321" gives "5511987654321" with 13
            // digits, then the 55 is stripped, leaving "11987654321" with 11 digits, which is
            // accepted.
            string numero = new string((t.WhatsAppDestino.Length > 0 ? t.WhatsAppDestino : p.Cel).Where(char.IsDigit).ToArray());
            // Needing at least 12 digits keeps a 10- or 11-digit number whose area code is 55 from
            // losing its first two digits.
            if (numero.StartsWith("55") && numero.Length >= 12) numero = numero[2..];
            // Any other length returns "", which callers report as a client without a mobile
            // number.
            return numero.Length is >= 10 and <= 11 ? numero : "";
        }

        /// <summary>Tira o boleto ou a NF-e dos envios automáticos (deixa o registro do banco e da impressão).</summary>
        private static void TirarDoEnvioAutomatico(string tipo, string idEnvio)
        {
            // An empty id returns early instead of deleting rows whose IdEnvio is empty.
            if (idEnvio.Length == 0) return;
            MySql.WriteMySql($"DELETE FROM EnviosProgramados WHERE IdEnvio = '{Tela.Sql(idEnvio)}' and Tipo = '{tipo}'");
        }

        private static string Saudacao()
        {
            // Uses this machine's clock: hours 0–11 give "Bom dia", 12–17 "Boa tarde", and 18–23
            // "Boa noite".
            int h = DateTime.Now.Hour;
            return h < 12 ? "Bom dia" : h < 18 ? "Boa tarde" : "Boa noite";
        }

        /// <summary>
        /// DBNull and null both become "", so the length checks in GerarBoleto never meet a null.
        /// </summary>
        private static string Txt(DataRow r, string coluna) => r[coluna] == DBNull.Value ? "" : r[coluna]?.ToString() ?? "";

        /// <summary>Nome usado no arquivo; tira o que o Windows não aceita no nome.</summary>
        private static string LimparNome(string nome)
        {
            // Example: "A/B: Loja" becomes "A B  Loja"; the result is then trimmed and cut to 60
            // characters.
            foreach (char c in Path.GetInvalidFileNameChars()) nome = nome.Replace(c, ' ');
            nome = nome.Trim();
            return nome.Length > 60 ? nome[..60] : nome;
        }
    }
}
