/*
 * Handles a client's WhatsApp request for a document: an order receipt rendered as PDF or PNG, or
 * the DANFE PDF of an authorized NF-e, and recognizes requests for a list of open notes or notes
 * from a period. The text is first checked for another client's name (PedeDeOutroCliente). Cited
 * order numbers or dates are matched against the client's own stores (PedidosCitados), and
 * anything outside them goes to RecusarNotaDeOutro. The send methods share the notasMandadas map,
 * keyed "pdf|", "foto|" or "nf|" plus the order code or NF-e key, to block resends within 1800
 * units of Agora(). They also skip the client in Config.SoObservar mode. A false return means the
 * request goes on to the responsible person.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using BrinoNor.Impressao;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp
{
    internal sealed partial class RodadaGestor
    {
        // ---------- destino da nota: OU do varejo dele, OU de outro pedido do VAREJO (parte 2.6) ----------

        /// <summary>"Pediu nota de outro cliente (nomes de cliente)?" → o nome citado (ou null).
        /// Ignora lojas — "me manda a nota do costa" pedindo a do varejo dele é legítimo.</summary>
        private static string PedeDeOutroCliente(string texto, List<(int Codigo, string Nome, string Cel)> lojas)
        {
            // Normalizes the text (null becomes empty) and matches RxDeOutro; group 1 holds
            // whatever follows as the candidate client name.
            var m = RxDeOutro.Match(BrinoNor.FenbeRo.InterpretadorPedido.Norm(texto ?? ""));
            if (!m.Success) return null;
            // Cuts the captured name at the first courtesy or time word, dropping that word and
            // everything after it; e.g. "costa por favor hoje" becomes "costa".
            string nome = Regex.Replace(m.Groups[1].Value,
                @"\b(por favor|pfv|pf|obrigad\w*|hoje|ontem|ai|pra mim|para mim)\b.*$", "").Trim();
            // After trimming, fewer than two characters is not treated as a client name.
            if (nome.Length < 2) return null;
            // A name that matches one of the client's own stores, by CasarLoja or as a substring
            // of a normalized store name, is not another client, so asking for one of his own
            // shops passes through.
            if (PedidoServico.CasarLoja(nome, lojas) != null
                || lojas.Any(l => BrinoNor.FenbeRo.InterpretadorPedido.Norm(l.Nome).Contains(nome))) return null;
            return nome;
        }

        /// <summary>Acha os pedidos citados — pelo número do pedido ou pelas datas — e separa
        /// os que são de outro cliente (fora das lojas dele) dos que não existem mais.</summary>
        private static List<(int Codigo, DateTime Data, int IdCliente)> PedidosCitados(List<int> numeros, List<DateTime> datas,
            List<(int Codigo, string Nome, string Cel)> lojas,
            out List<string> deOutro, out List<string> naoAchei)
        {
            // Both out lists hold readable labels such as "nº 123" or "do dia 05/03", ready to be
            // placed in replies.
            deOutro = new List<string>();
            naoAchei = new List<string>();
            var achados = new List<(int Codigo, DateTime Data, int IdCliente)>();
            // The store codes are the client ids this conversation may receive; each order's
            // IdCliente is checked against this set.
            var lojaIds = new HashSet<int>(lojas.Select(l => l.Codigo));

            // Order numbers take precedence: when any are given, the dates are ignored and the
            // method returns at the end of this branch.
            if (numeros.Count > 0)
            {
                // Only non-cancelled orders are read, so a cancelled number ends up in naoAchei
                // just like one that does not exist.
                var t = MySql.ReadMySql("select codigo,IdCliente,DataVenda from vendasPed where Cancelado = 0 and codigo in ("
                    + string.Join(",", numeros) + ")");
                var dict = new Dictionary<int, (int Cli, DateTime Data)>();
                // A table with no columns is treated as a failed query; dict then stays empty and
                // every number is reported as not found.
                if (t.Columns.Count > 0) foreach (DataRow r in t.Rows)
                        dict[Convert.ToInt32(r["codigo"])] = (Convert.ToInt32(r["IdCliente"]), Convert.ToDateTime(r["DataVenda"]));
                // Walks the numbers in the order the user gave them, so achados keeps that order;
                // a repeated number is classified twice.
                foreach (int n in numeros)
                {
                    if (!dict.TryGetValue(n, out var p)) { naoAchei.Add("nº " + n); continue; }
                    // An order that exists but belongs to a client outside the stores goes to
                    // deOutro so the caller can refuse it.
                    if (!lojaIds.Contains(p.Cli)) deOutro.Add("nº " + n); else achados.Add((n, p.Data, p.Cli));
                }
                return achados;
            }

            foreach (var d in datas)
            {
                // For each date, takes up to three non-cancelled orders of any of the client's
                // stores on that calendar day, lowest codes first; two dates can yield six orders.
                // Dates only search his own stores, so they never fill deOutro.
                var t = MySql.ReadMySql("select codigo,IdCliente,DataVenda from vendasPed"
                    + $" where Cancelado = 0 and IdCliente in ({string.Join(",", lojaIds)})"
                    + $" and date(DataVenda) = '{d:yyyy-MM-dd}' order by codigo limit 3");
                // An empty result and a failed query are both reported as not found for that day.
                if (t.Columns.Count == 0 || t.Rows.Count == 0) { naoAchei.Add($"do dia {d:dd/MM}"); continue; }
                foreach (DataRow r in t.Rows)
                    achados.Add((Convert.ToInt32(r["codigo"]), Convert.ToDateTime(r["DataVenda"]), Convert.ToInt32(r["IdCliente"])));
            }
            return achados;
        }

        /// <summary>
        /// porque completes a third-person sentence after the nickname, e.g. "pediu o pedido nº 5";
        /// the customer gets a fixed refusal and the responsible person gets the detail.
        /// </summary>
        private void RecusarNotaDeOutro(ClienteRodada c, RodadaItem it, string chat, string oQue, string porque)
        {
            EnviarPara(chat, c.Apelido, "Por segurança eu só consigo te mandar as notas da sua loja 😊 Se precisar de outra, fala com a gente que a gente vê.");
            AvisarResponsavel($"🔒 {c.Apelido} {porque} e eu não mandei (só mando as notas dele). (#{c.Codigo})");
            it.UltimaAcao = "Pediu " + oQue + " de outro cliente — não mandei";
            Registrar(c.Apelido + " " + porque + " → não mandei (nota de outro cliente).");
        }

        /// <summary>Manda o cupom (pedido) em PDF ou foto. Usa o último pedido do cliente —
        /// se `escolhido` vier, é a nota que a pessoa escolheu entre as do dia (parte 2.7).</summary>
        private bool MandarNotaDoPedido(ClienteRodada c, RodadaItem it, string chat, string cel, bool pdf,
            (int Codigo, DateTime Data, int IdCliente)? escolhido = null, bool paraResponsavel = false)
        {
            string oQue = pdf ? "a nota em PDF" : "a nota";
            // The ownership check below compares against the chosen order's client, which can be
            // any of his stores, or against the conversation client when nothing was chosen.
            int idCliente = escolhido?.IdCliente ?? c.Codigo;
            int cod;
            DateTime data;
            if (escolhido != null) { cod = escolhido.Value.Codigo; data = escolhido.Value.Data; }
            else
            {
                // With no chosen order, the latest order up to the order date is used; if none
                // exists, false hands the request to the responsible person.
                var ult = UltimoPedidoDoCliente(c.Codigo);
                if (ult == null)
                {
                    Diagnostico(c.Apelido + " pediu " + oQue + ", mas não achei pedido dele → segue para o responsável.");
                    return false;
                }
                (cod, data) = ult.Value;
            }
            string quem = $"pedido nº {cod} ({data:dd/MM})";
            // The key combines format and order code, so the PDF and the photo of the same order
            // are tracked separately.
            string chave = (pdf ? "pdf|" : "foto|") + cod;
            // If the same file went to the customer less than 1800 Agora() units ago, it only says
            // so and returns true. Requests for the responsible person skip this check.
            if (!paraResponsavel && notasMandadas.TryGetValue(chave, out var quando) && Agora() - quando < 1800)
            {
                EnviarPara(chat, c.Apelido, "Já te mandei a nota do " + quem + " agora há pouco aqui na conversa 😊");
                it.UltimaAcao = $"Pediu {oQue} — já tinha mandado ({quem})";
                Registrar($"{c.Apelido} pediu {oQue} de novo → já tinha mandado ({quem}).");
                return true;
            }
            // Observation mode sends nothing to the customer and tells the responsible person what
            // would have been sent. Requests from the responsible person still produce the file.
            if (Config.SoObservar && !paraResponsavel)
            {
                AvisarResponsavel($"🧾 {c.Apelido} pediu {oQue}: eu mandaria {(pdf ? "o PDF" : "a foto")} do {quem} para ele.\n🧪 Modo teste: não mandei nada ao cliente. (#{c.Codigo})");
                it.UltimaAcao = $"Pediu {oQue} — mandaria {(pdf ? "PDF" : "foto")} do {quem} (teste, não enviei)";
                Registrar($"{c.Apelido} pediu {oQue} → mandaria {(pdf ? "o PDF" : "a foto")} do {quem} (teste: não enviei ao cliente).");
                return true;
            }
            try
            {
                var rel = new RelatoriosImpressao(cod.ToString(), "", true);
                var t = rel.Clientes(TipoRelatorioImpressao.Pedidos);
                // Requires exactly one row whose IdCli equals idCliente. Otherwise nothing is
                // generated and false is returned, so an order of another client never becomes a
                // file.
                if (t == null || t.Rows.Count != 1 || Convert.ToInt32(t.Rows[0]["IdCli"]) != idCliente)
                { Diagnostico($"{c.Apelido} pediu {oQue}, mas o {quem} não conferiu com o cliente → não mandei."); return false; }
                // erro is only read when doc is null.
                var doc = rel.Montar(TipoRelatorioImpressao.Pedidos, t.Rows[0], out string erro);
                if (doc == null)
                { Diagnostico($"{c.Apelido} pediu {oQue}, mas não consegui montar o {quem} ({erro.Trim()}) → segue para o responsável."); return false; }
                // Files go to a fixed folder, created if missing; a later document with the same
                // name overwrites the earlier file.
                string pasta = System.IO.Path.Combine("C:\\BrinoNor", "WhatsApp", "Pedidos");
                System.IO.Directory.CreateDirectory(pasta);
                // Splitting on invalid file-name characters and joining with "_" replaces each one
                // with an underscore, e.g. "Pedido 12/3" becomes "Pedido 12_3".
                string nome = string.Join("_", doc.NomeArquivo.Split(System.IO.Path.GetInvalidFileNameChars()));
                string arq = System.IO.Path.Combine(pasta, nome + (pdf ? ".pdf" : ".png"));
                if (pdf)
                {
                    using var doc2 = new PdfSharp.Pdf.PdfDocument();
                    doc2.Info.Title = (doc.Titulo + " " + doc.Numero).Trim();
                    GeradorDocumento.AdicionarPdf(doc2, doc);
                    doc2.Save(arq);
                }
                else { using var bmp = GeradorDocumento.GerarFoto(doc); bmp.Save(arq, System.Drawing.Imaging.ImageFormat.Png); }
                // The caption names the client and order for the responsible person and is a short
                // friendly line for the customer.
                string leg = paraResponsavel ? $"🧾 {c.Apelido}: pedido nº {cod} de {data:dd/MM/yyyy}"
                                             : $"Segue a nota do pedido de {data:dd/MM/yyyy} 📄";
                // The file must exist on disk and be accepted by the WhatsApp queue; either
                // failure returns false.
                if (!System.IO.File.Exists(arq) || !SaidaGlobal.EnfileirarArquivo(leg, cel, arq, true, true))
                { Diagnostico(c.Apelido + " pediu " + oQue + ", mas não consegui colocar o arquivo na fila do WhatsApp → segue para o responsável."); return false; }
                // Returns before notasMandadas and UltimaAcao are touched, so a send to the
                // responsible person does not start the customer's resend window.
                if (paraResponsavel) { Registrar($"Responsável pediu {oQue} de {c.Apelido} → mandei {(pdf ? "o PDF" : "a foto")} do {quem} para ele."); return true; }
                // The timestamp is stored only after queueing succeeds, so a failed attempt can be
                // retried at once.
                notasMandadas[chave] = Agora();
                it.UltimaAcao = $"Pediu {oQue} — mandei {(pdf ? "o PDF" : "a foto")} do {quem}";
                Registrar($"{c.Apelido} pediu {oQue} → mandei {(pdf ? "o PDF" : "a foto")} do {quem}.");
                return true;
            }
            catch (Exception ex)
            { Diagnostico($"{c.Apelido} pediu {oQue}, mas deu erro ao gerar o {quem} ({ex.Message}) → segue para o responsável."); return false; }
        }

        /// <summary>Último pedido válido (não cancelado) do cliente, da data do pedido pra trás.</summary>
        private static (int Codigo, DateTime Data)? UltimoPedidoDoCliente(int codigo)
        {
            // The upper bound is the order date from PedidoServico.DataDoPedido, compared by
            // calendar day, not the current date.
            string dia = PedidoServico.DataDoPedido().ToString("yyyy-MM-dd");
            // Newest by DataVenda, with the highest code breaking ties between orders at the same
            // moment.
            var t = MySql.ReadMySql("select codigo,DataVenda from vendasPed"
                + $" where IdCliente = {codigo} and Cancelado = 0 and date(DataVenda) <= '{dia}'"
                + " order by DataVenda desc, codigo desc limit 1");
            if (t.Columns.Count == 0 || t.Rows.Count == 0) return null;
            return (Convert.ToInt32(t.Rows[0]["codigo"]), Convert.ToDateTime(t.Rows[0]["DataVenda"]));
        }

        /// <summary>Manda a NF-e do cliente — as notas recentes dele (NfeRelatorios Status 100)
        /// ou as dos pedidos citados. O PDF sai do próprio XML salvo no PC e vai pelo WhatsApp.
        /// Só manda quando o CPF/CNPJ do destinatário do XML confere com o do cliente; se não tem
        /// NF-e autorizada, avisa o cliente e o responsável (nota ainda não gerada) (parte 2.5).</summary>
        private bool MandarNotaFiscal(ClienteRodada c, RodadaItem it, string chat, string cel,
            List<(int Codigo, DateTime Data, int IdCliente)> pedidos = null, bool paraResponsavel = false)
        {
            // With no cited orders, searches the client's recent NF-e; with cited orders, only the
            // NF-e linked to them. Both fill por with the reason and set naoGerada.
            List<(int Nfe, string Chave, string Xml, DateTime Data)> notas = pedidos == null
                ? NotasDoCliente(c.Codigo, out string por, out bool naoGerada)
                : NotasDosPedidos(pedidos, out por, out naoGerada);
            if (notas.Count == 0)
            {
                // For the responsible person, a note not yet generated is just reported back in
                // the chat as handled.
                if (naoGerada && paraResponsavel) { EnviarPara(chat, "Responsável", $"🧾 {c.Apelido}: {por}."); return true; }
                // For the customer, "not generated yet" is answered and the responsible person is
                // alerted; true means nothing more has to be done.
                if (naoGerada)
                {
                    EnviarPara(chat, c.Apelido, "A nota fiscal do seu pedido ainda não foi gerada. Já avisei aqui e assim que sair eu te mando 👍");
                    AvisarResponsavel($"🧾 {c.Apelido} pediu a nota fiscal, mas {por}."
                        + (Config.SoObservar ? "\n🧪 Modo teste: não respondi ao cliente." : "\nAvisei o cliente que ainda não foi gerada.")
                        + $" (#{c.Codigo})");
                    it.UltimaAcao = "Pediu a nota fiscal — ainda não foi gerada (avisei o responsável)";
                    Registrar(c.Apelido + " pediu a nota fiscal → " + por + "; " + (Config.SoObservar ? "avisei o responsável (teste: não respondi ao cliente)." : "avisei o cliente e o responsável."));
                    return true;
                }
                // Any other reason, such as no valid CPF/CNPJ, an XML mismatch or a query error,
                // returns false.
                Diagnostico(c.Apelido + " pediu a nota fiscal, mas " + por + " → não mandei; segue para o responsável.");
                return false;
            }
            // e.g. "nº 512 (04/03), nº 513 (04/03)", used in replies and logs.
            string faixa = string.Join(", ", notas.Select(n => $"nº {n.Nfe} ({n.Data:dd/MM})"));
            // The "already sent" reply needs every note to be inside the window; if even one is
            // new, all of them are generated and sent again.
            if (!paraResponsavel && notas.All(n => notasMandadas.TryGetValue("nf|" + n.Chave, out var q) && Agora() - q < 1800))
            {
                EnviarPara(chat, c.Apelido, "Já te mandei a nota fiscal " + faixa + " agora há pouco aqui na conversa 😊");
                it.UltimaAcao = "Pediu a nota fiscal — já tinha mandado (" + faixa + ")";
                Registrar(c.Apelido + " pediu a nota fiscal de novo → já tinha mandado (" + faixa + ").");
                return true;
            }
            if (Config.SoObservar && !paraResponsavel)
            {
                AvisarResponsavel($"🧾 {c.Apelido} pediu a nota fiscal: eu mandaria a NF-e {faixa} para ele.\n🧪 Modo teste: não mandei nada ao cliente. (#{c.Codigo})");
                it.UltimaAcao = "Pediu a nota fiscal — mandaria " + faixa + " (teste, não enviei)";
                Registrar(c.Apelido + " pediu a nota fiscal → mandaria " + faixa + " (teste: não enviei ao cliente).");
                return true;
            }
            string pasta = System.IO.Path.Combine("C:\\BrinoNor", "WhatsApp", "Nfe", "Danf");
            System.IO.Directory.CreateDirectory(pasta);
            var saidas = new List<string>();
            // Each note is handled on its own: a missing PDF, a refused queue or an exception
            // skips only that note.
            foreach (var n in notas)
                try
                {
                    // The name comes from the NF-e number and nickname with invalid characters
                    // turned into "_"; the same pair overwrites the previous PDF.
                    string nomeArq = string.Join("_", $"NFe {n.Nfe} - {c.Apelido}".Split(System.IO.Path.GetInvalidFileNameChars()));
                    string pdf = System.IO.Path.Combine(pasta, nomeArq + ".pdf");
                    // Renders the DANFE from the saved XML; the existence check right after it
                    // silently skips a note whose PDF did not appear.
                    BrinoNor.Nfe.GerarPdfDanf.GerarPdf(n.Xml, pdf);
                    if (!System.IO.File.Exists(pdf)) continue;
                    if (!SaidaGlobal.EnfileirarArquivo(paraResponsavel ? $"🧾 {c.Apelido}: NF-e nº {n.Nfe} de {n.Data:dd/MM/yyyy}" : $"Segue a nota fiscal nº {n.Nfe} de {n.Data:dd/MM/yyyy} 📄", cel, pdf, true, true))
                        continue;
                    // Keyed by the NF-e access key and set only after queueing; unlike order
                    // receipts, this is also set when the responsible person asked.
                    notasMandadas["nf|" + n.Chave] = Agora();
                    saidas.Add($"nº {n.Nfe} ({n.Data:dd/MM})");
                }
                catch (Exception ex) { Diagnostico($"{c.Apelido}: erro ao preparar a nota fiscal nº {n.Nfe} ({ex.Message})."); }
            // Returns false only when no note at all was queued; a partial success still counts as
            // sent.
            if (saidas.Count == 0)
            { Diagnostico(c.Apelido + " pediu a nota fiscal, mas não consegui gerar/enfileirar o PDF → segue para o responsável."); return false; }
            if (paraResponsavel) { Registrar($"Responsável pediu a nota fiscal de {c.Apelido} → mandei {string.Join(", ", saidas)} para ele."); return true; }
            it.UltimaAcao = "Pediu a nota fiscal — mandei " + string.Join(", ", saidas);
            Registrar(c.Apelido + " pediu a nota fiscal → mandei " + string.Join(", ", saidas) + ".");
            return true;
        }

        /// <summary>O celular da conversa (DDD + número, sem o 55) quando confere com as chaves
        /// e com o cadastro do cliente — ou "" (desconhecido).</summary>
        private string CelularDaConversa(string chat, ClienteRodada c)
        {
            // Prefers the number stored with the conversation and falls back to digits taken from
            // the chat id when it has fewer than 10.
            string digitos = PedidoServico.SoDigitos(ConversaDoChat(chat)?.Numero ?? "");
            if (digitos.Length < 10)
            {
                var direto = DigitosDoChat(chat);
                if (direto.Length >= 10) digitos = direto;
            }
            // Fewer than 10 digits cannot hold area code plus number, so the phone is treated as
            // unknown.
            if (digitos.Length < 10) return "";
            // The digits must end with one of the client's keys of at least 8 characters; shorter
            // keys never match.
            if (!c.Chaves.Any(k => k.Length >= 8 && digitos.EndsWith(k))) return "";
            // Uses the registered phone, falling back to c.Cel when it is empty, and
            // TelefoneBr.CadastroTem must confirm the digits belong to it.
            string cadastro = ListaClientes().FirstOrDefault(x => x.Codigo == c.Codigo).Telefone ?? "";
            if (!TelefoneBr.CadastroTem(cadastro.Length > 0 ? cadastro : c.Cel, digitos)) return "";
            // Drops the country code when present, e.g. "5511987654321" becomes "11987654321".
            if (digitos.StartsWith("55") && digitos.Length >= 12) digitos = digitos[2..];
            // Only 10 or 11 digits are accepted as a Brazilian area code plus number.
            return digitos.Length is 10 or 11 ? digitos : "";
        }

        /// <summary>As NF-e recentes do cliente (NfeRelatorios Status 100): as do dia da mais
        /// recente (até 3), cujo XML salvo no PC confere com o CPF/CNPJ do cliente.</summary>
        private static List<(int Nfe, string Chave, string Xml, DateTime Data)> NotasDoCliente(int codigo, out string porque, out bool naoGerada)
        {
            porque = "";
            naoGerada = false;
            var achadas = new List<(int Nfe, string Chave, string Xml, DateTime Data)>();
            var cad = MySql.ReadMySql($"select cpf from clientes where codigo = {codigo}");
            if (cad.Columns.Count == 0 || cad.Rows.Count == 0) { porque = "não achei o cadastro dele"; return achadas; }
            string cpfCnpj = PedidoServico.SoDigitos(cad.Rows[0]["cpf"]?.ToString() ?? "");
            // Only 11 digits (CPF) or 14 (CNPJ) are accepted; without one the XML recipient cannot
            // be checked and nothing is sent.
            if (cpfCnpj.Length != 11 && cpfCnpj.Length != 14) { porque = "o cadastro dele não tem CPF/CNPJ válido para conferir a nota"; return achadas; }
            const int janelaDias = 7;
            // Up to 10 authorized NF-e (Status 100) from the last 7 days, counted from the
            // database clock, newest first.
            var t = MySql.ReadMySql("select nNfe,ChaveNfe,CaminhoXml,DataEmissao from NfeRelatorios"
                + $" where IdCliente = {codigo} and Status = 100 and DataEmissao >= adddate(now(), interval -{janelaDias} day)"
                + " order by DataEmissao desc limit 10");
            // A failed query gives a reason only, while an empty result also sets naoGerada, so
            // the caller tells the client the note is still pending.
            if (t.Columns.Count == 0) { porque = "deu erro ao procurar as notas dele"; return achadas; }
            if (t.Rows.Count == 0) { porque = $"ele não tem NF-e autorizada nos últimos {janelaDias} dias"; naoGerada = true; return achadas; }
            // Rows are newest first, so the first row gives the most recent emission day.
            DateTime diaMaisRecente = Convert.ToDateTime(t.Rows[0]["DataEmissao"]).Date;
            int recusadas = 0;
            foreach (DataRow r in t.Rows)
            {
                var emissao = Convert.ToDateTime(r["DataEmissao"]);
                // Stops at the first row from an earlier day; e.g. notes of 05/03, 05/03 and 04/03
                // yield only the two from 05/03.
                if (emissao.Date != diaMaisRecente) break;   // só as do dia mais recente
                if (achadas.Count >= 3) break;
                // Turns stored forward slashes into the platform separator before the file is
                // opened.
                string caminho = (r["CaminhoXml"]?.ToString() ?? "").Replace("/", Path.DirectorySeparatorChar.ToString());
                // A missing XML or a different recipient document counts as refused, and the loop
                // moves on to the other notes of that day.
                if (!System.IO.File.Exists(caminho) || DestinoDoXml(caminho) != cpfCnpj) { recusadas++; continue; }
                achadas.Add((Convert.ToInt32(r["nNfe"]), r["ChaveNfe"]?.ToString() ?? "", caminho, emissao));
            }
            // naoGerada stays false here, so a mismatch or missing note sends the request on to
            // the responsible person.
            if (achadas.Count == 0) porque = recusadas > 0 ? "a NF-e mais recente não confere com o CPF/CNPJ dele (ou o XML não foi achado)" : "não achei a NF-e dele";
            return achadas;
        }

        /// <summary>NF-e AUTORIZADA (Status 100) dos pedidos citados na conversa (parte 2.7).
        /// Confere o CPF/CNPJ do cliente com o do XML. Se nenhum pedido tem NF-e ainda, deixa
        /// `naoGerada` e quais faltam; se algo não confere, devolve lista vazia com `porque`
        /// (segue para o responsável).</summary>
        private static List<(int Nfe, string Chave, string Xml, DateTime Data)> NotasDosPedidos(List<(int Codigo, DateTime Data, int IdCliente)> pedidos, out string porque, out bool naoGerada)
        {
            porque = "";
            naoGerada = false;
            var achadas = new List<(int Nfe, string Chave, string Xml, DateTime Data)>();
            var semNota = new List<string>();
            // Only the first three cited orders are considered.
            foreach (var p in pedidos.Take(3))
            {
                // Each order is checked against the CPF/CNPJ of its own client id, so orders from
                // different stores use their own registration.
                var cad = MySql.ReadMySql($"select cpf from clientes where codigo = {p.IdCliente}");
                string cpfCnpj = cad.Columns.Count > 0 && cad.Rows.Count > 0 ? PedidoServico.SoDigitos(cad.Rows[0]["cpf"]?.ToString() ?? "") : "";
                // One order without a valid CPF/CNPJ discards everything, even notes already found
                // for earlier orders.
                if (cpfCnpj.Length != 11 && cpfCnpj.Length != 14) { porque = "o cadastro dele não tem CPF/CNPJ válido para conferir a nota"; return new(); }
                // The link table NfeCodVendas ties the order to its NF-e; the latest authorized
                // one is used.
                var t = MySql.ReadMySql("select r.nNfe,r.ChaveNfe,r.CaminhoXml,r.DataEmissao from NfeCodVendas v"
                    + $" join NfeRelatorios r on r.Id = v.IdNfe where v.CodVenda = {p.Codigo} and r.Status = 100"
                    + " order by r.DataEmissao desc limit 1");
                if (t.Columns.Count == 0) { porque = "deu erro ao procurar a nota"; return new(); }
                // An order with no authorized NF-e is noted and skipped, and the loop continues.
                if (t.Rows.Count == 0) { semNota.Add($"nº {p.Codigo}"); continue; }
                var r = t.Rows[0];
                string caminho = (r["CaminhoXml"]?.ToString() ?? "").Replace("/", Path.DirectorySeparatorChar.ToString());
                // A missing XML or recipient mismatch on any order discards the whole result.
                if (!System.IO.File.Exists(caminho) || DestinoDoXml(caminho) != cpfCnpj)
                { porque = $"a NF-e do pedido nº {p.Codigo} não confere com o CPF/CNPJ do cliente (ou o XML não foi achado)"; return new(); }
                achadas.Add((Convert.ToInt32(r["nNfe"]), r["ChaveNfe"]?.ToString() ?? "", caminho, Convert.ToDateTime(r["DataEmissao"])));
            }
            // naoGerada is set only when nothing was found; if some orders have notes and others
            // do not, the found ones are returned and the rest are not mentioned.
            if (achadas.Count == 0 && semNota.Count > 0) { naoGerada = true; porque = "o pedido " + string.Join(", ", semNota) + " ainda não tem NF-e autorizada"; }
            return achadas;
        }

        /// <summary>CPF/CNPJ do destinatário dentro do XML (só dígitos).</summary>
        private static string DestinoDoXml(string caminho)
        {
            // Any failure to load or parse gives "", which never equals a validated 11- or
            // 14-digit document, so the note is refused.
            try
            {
                // Takes the first "dest" element anywhere in the document, matched by local name
                // so the XML namespace does not matter.
                var dest = System.Xml.Linq.XDocument.Load(caminho).Descendants().FirstOrDefault(x => x.Name.LocalName == "dest");
                // Reads the first direct child named CNPJ or CPF, whichever comes first.
                string v = dest?.Elements().FirstOrDefault(x => x.Name.LocalName == "CNPJ" || x.Name.LocalName == "CPF")?.Value ?? "";
                return PedidoServico.SoDigitos(v);
            }
            catch { return ""; }
        }

        /// <summary>"Quanto devo?" ou pedido da lista de notas (em aberto e/ou de um período) →
        /// o que listar (ou null quando não é esse o pedido).</summary>
        private static PedidoDeLista PedeListaDeNotas(string texto)
        {
            string t = BrinoNor.FenbeRo.InterpretadorPedido.Norm(texto ?? "");
            bool quantoDevo = RxQuantoDevo.IsMatch(t);
            // An explicit list request needs note or total wording plus a send verb, and must not
            // mention an NF-e or a problem with a note.
            bool pedeLista = (RxNotaGeral.IsMatch(t) || RxTotal.IsMatch(t))
                && !RxNotaFiscal.IsMatch(t) && RxPedeEnvio.IsMatch(t) && !RxProblemaNota.IsMatch(t);
            if (!quantoDevo && !pedeLista) return null;
            bool emAberto = quantoDevo || RxPendentes.IsMatch(t);
            (DateTime De, DateTime Ate, string Rotulo)? periodo = PeriodoCitado(t) ?? MesCitado(t);
            // An explicit period is tried before a month; without either, only a request for open
            // notes goes on.
            if (!emAberto && periodo == null) return null;
            // e.g. "em aberto de 01/03 a 15/03", or "de 01/03 a 15/03" when not limited to open
            // notes.
            string rotulo = emAberto
                ? "em aberto" + (periodo != null ? " de " + periodo.Value.Rotulo : "")
                : "de " + periodo.Value.Rotulo;
            // The last flag is true only when the text asked how much is owed without also asking
            // for the list.
            return new PedidoDeLista(emAberto, periodo?.De, periodo?.Ate, rotulo, quantoDevo && !pedeLista);
        }

        /// <summary>Período citado no texto: "de dd/mm a dd/mm", "dia 1 a 15/03", "semana passada"
        /// ou "dessa semana" → (início, fim, rótulo) ou null.</summary>
        private static (DateTime De, DateTime Ate, string Rotulo)? PeriodoCitado(string t)
        {
            DateTime hoje = DateTime.Today;
            // RxPeriodo carries two full dates in groups 1–3 and 4–6, each turned into a date by
            // DataCitada.
            var m = RxPeriodo.Match(t);
            if (m.Success && DataCitada(m.Groups[1], m.Groups[2], m.Groups[3], hoje) is DateTime de
                && DataCitada(m.Groups[4], m.Groups[5], m.Groups[6], hoje) is DateTime ate)
            {
                // A reversed range is swapped, so "15/03 a 01/03" becomes 01/03 to 15/03.
                if (ate < de) (de, ate) = (ate, de);
                // Ranges longer than 400 days are not returned here, and the text falls through to
                // the patterns below.
                if ((ate - de).TotalDays <= 400) return (de, ate, $"{de:dd/MM} a {ate:dd/MM}");
            }

            // Matches "dia 1 a 15/03": only a start day, then day/month with an optional year for
            // the end.
            var m2 = Regex.Match(t, @"\b(?:dia\s+)?(\d{1,2}|um|primeiro)\s*(?:a|ate|ao)\s*(?:o\s*)?(?:dia\s*)?(\d{1,2})/(\d{1,2})(?:/(\d{2,4}))?\b");
            if (m2.Success)
            {
                string primeiro = m2.Groups[1].Value;
                int diaIni = primeiro is "um" or "primeiro" ? 1 : int.Parse(primeiro);
                int diaFim = int.Parse(m2.Groups[2].Value);
                int mes = int.Parse(m2.Groups[3].Value);
                int ano = m2.Groups[4].Success ? int.Parse(m2.Groups[4].Value) : hoje.Year;
                // A two-digit year has 2000 added to it.
                if (ano < 100) ano += 2000;
                // The month must be valid, the end day must exist in that month and the start day
                // must not exceed it; otherwise the pattern is ignored.
                if (mes >= 1 && mes <= 12 && diaFim >= 1 && diaFim <= DateTime.DaysInMonth(ano, mes) && diaIni >= 1 && diaIni <= diaFim)
                {
                    var fim = new DateTime(ano, mes, diaFim);
                    var inicio = new DateTime(ano, mes, diaIni);
                    // Without a year, a range ending more than 15 days in the future is moved back
                    // one year; e.g. "1 a 20/12" asked in early January means the previous
                    // December.
                    if (!m2.Groups[4].Success && fim > hoje.AddDays(15))
                    {
                        fim = fim.AddYears(-1);
                        inicio = inicio.AddYears(-1);
                    }
                    return (inicio, fim, $"{inicio:dd/MM} a {fim:dd/MM}");
                }
            }

            // Days since Monday: Sunday (0) gives 6, Monday (1) gives 0, Saturday (6) gives 5.
            int desdeSegunda = ((int)hoje.DayOfWeek + 6) % 7;
            DateTime segunda = hoje.AddDays(-desdeSegunda);
            // Last week is Monday through Sunday before the current Monday.
            if (Regex.IsMatch(t, @"\bsemana (passada|anterior)\b|\bultima semana\b"))
                return (segunda.AddDays(-7), segunda.AddDays(-1), $"{segunda.AddDays(-7):dd/MM} a {segunda.AddDays(-1):dd/MM}");
            // The current week runs from Monday up to today, not to Sunday.
            if (Regex.IsMatch(t, @"\b(dessa|desta|da|essa|esta|nessa|nesta) semana\b"))
                return (segunda, hoje, $"{segunda:dd/MM} a {hoje:dd/MM}");
            return null;
        }
    }
}
