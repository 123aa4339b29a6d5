/*
 * Handles two manager requests that arrive by chat: changing one product's quantity for one
 * weekday in the purchase table, and building a report file that is queued to the manager's
 * WhatsApp. The quantity change checks its inputs in order: one day, one product, one quantity, an
 * optional supplier, and then the current values per supplier read from the database. Only after
 * those checks does it write and log. Every branch answers the chat and returns true, including
 * failures. Boleto reports turn table rows into report lines and pass them to the shared PDF/Excel
 * sender.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using BrinoNor.Impressao;
using BrinoNor.FenbeRo;
using Newtonsoft.Json.Linq;

namespace BrinoNor.WhatsApp;

/// <summary>
/// Ação "alterar a tabela de compras": muda a quantidade de um produto num dia,
/// de um fornecedor ou de todos.
/// </summary>
internal sealed partial class RodadaGestor
{
   /// <summary>
   /// Every path returns true, so failures reach the user as chat messages rather than through the
   /// return value.
   /// </summary>
   bool AlterarTabelaCompras(string chat, ComandoResp cmd, JObject o, string texto,
      List<int> dias)
   {
      // The update targets a single column, colDia, taken from ColunasDia by the day index, so
      // several days cannot be handled at once.
      if (dias.Count != 1)
      {
         EnviarPara(chat, "Responsável",
            "🤔 Mude um dia por vez, ex.: \"muda o coentro do Fulano na sexta pra 20\".");
         return true;
      }
      string colDia = ColunasDia[dias[0]];

      // Product names come from the parsed JSON "produtos" array first. The command's own products
      // are used only when that array yields no names.
      List<string> nomes = o?["produtos"] is JArray ja
         ? ja.Select(Txt).Where(x => x.Length > 0).ToList()
         : new List<string>();
      if (nomes.Count == 0) nomes = cmd.Produtos.Select(x => x.Item1).Where(x => x.Length > 0).ToList();
      // Names that cannot be resolved are collected in naoAchou and quoted back when no product
      // matched.
      var prods = ProdutosCitados(0, nomes.Select(p => (p, "")).ToList(), out var naoAchou);
      if (prods.Count != 1)
      {
         EnviarPara(chat, "Responsável", prods.Count == 0
            ? "🤔 Não achei o produto " + string.Join(", ", naoAchou) + "."
            : "🤔 Mude um produto por vez.");
         return true;
      }
      // The top-level "quantidade" field is read first. If it is empty, the first object in
      // "produtos" that has a quantidade, qtd or valor field is used instead.
      string qtxt = Txt(o?["quantidade"]);
      if (qtxt.Length == 0
         && o?["produtos"] is JArray ja1)
         qtxt = ja1.OfType<JObject>().Select(x => Txt(x["quantidade"] ?? x["qtd"] ?? x["valor"]))
            .FirstOrDefault(x => x.Length > 0) ?? "";
      var nums = Valores(qtxt);
      // Exactly one number between 0 and 100000 inclusive is accepted. Text such as "20 ou 30"
      // yields two numbers and is rejected.
      if (nums.Count != 1 || nums[0] < 0 || nums[0] > 100000)
      {
         EnviarPara(chat, "Responsável",
            "🤔 Não entendi a quantidade nova. Ex.: \"muda o coentro do Fulano na sexta pra 20\".");
         return true;
      }
      decimal qtd = nums[0];
      // The chosen number must also be among the numbers Valores finds in the raw message. If the
      // structured value is 20 but the text yields no 20, nothing is written.
      if (!Valores(texto).Contains(qtd))
      {
         EnviarPara(chat, "Responsável", "🤔 A quantidade " + EstiloDoc.Qtd(qtd)
            + " não está na sua mensagem, não mudei.");
         return true;
      }

      int idProd = prods[0].Item1;
      string where = " where t.IdProd = " + idProd;
      // A non-empty "cliente" field takes precedence over "fornecedor".
      string fornQ = !string.IsNullOrEmpty(Txt(o?["cliente"])) ? Txt(o?["cliente"]) : Txt(o?["fornecedor"]);
      if (fornQ.Length > 0)
      {
         // A supplier id of 0 ends the action without any further message from this method.
         int idForn = FornecedorDoResponsavel(fornQ, texto, chat).Item1;
         if (idForn == 0) return true;
         where += " and t.IdForn = " + idForn;
      }
      // Returns one row per supplier that lists the product. The row carries the largest value in
      // the day column, rounded to one decimal, which is shown as the old value.
      var tb = MySql.ReadMySql("select t.IdForn, f.Nome, round(max(t." + colDia + "),1) q"
         + " from tabCompras t join fornecedores f on t.IdForn = f.codigo" + where
         + " group by t.IdForn, f.Nome", 0);
      // A result with no columns is treated as a read failure, the same as MySql.Error.
      if (MySql.Error || tb.Columns.Count == 0)
      {
         EnviarPara(chat, "Responsável", "⚠️ Erro ao ler a tabela de compras.");
         return true;
      }
      if (tb.Rows.Count == 0)
      {
         EnviarPara(chat, "Responsável", "🤔 " + prods[0].Item2
            + " não está na tabela de compras" + (fornQ.Length > 0 ? " desse fornecedor." : "."));
         return true;
      }
      bool todos = Txt(o?["todos"]) == "true"
         || System.Text.RegularExpressions.Regex.IsMatch(InterpretadorPedido.Norm(texto),
            @"\b(todos|cada|todo)\s+(os\s+)?fornecedor\w*|\bem todos\b|\bde todos\b");
      // The bulk update applies only when several suppliers exist, "all" was asked for, and no
      // supplier was named. Its WHERE clause filters by product alone, so every supplier's row for
      // that product changes.
      if (tb.Rows.Count > 1 && todos && fornQ.Length == 0)
      {
         // The invariant culture writes 12.5 as "12.5" in the SQL, never "12,5".
         string qf = qtd.ToString(CultureInfo.InvariantCulture);
         if (!MySql.WriteMySql("update tabCompras set " + colDia + " = " + qf
            + " where IdProd = " + idProd + ";", 0))
         {
            EnviarPara(chat, "Responsável", "⚠️ Não consegui gravar na tabela de compras.");
            return true;
         }
         EnviarPara(chat, "Responsável", "✅ Tabela de compras: " + prods[0].Item2 + " — "
            + NomesDia[dias[0]] + " — todos os fornecedores → " + EstiloDoc.Qtd(qtd)
            + "\n" + string.Join("\n", tb.Rows.Cast<DataRow>().Select(r => "• "
            + Convert.ToString(r["Nome"])?.Trim() + ": " + EstiloDoc.Qtd(D(r["q"])) + " → " + EstiloDoc.Qtd(qtd))));
         Registrar("Responsável mudou a tabela de compras: " + prods[0].Item2 + " "
            + NomesDia[dias[0]] + " todos os fornecedores → " + EstiloDoc.Qtd(qtd) + ".");
         return true;
      }
      // When the supplier is ambiguous, the reply lists each supplier's id and current value and
      // asks the user to resend.
      if (tb.Rows.Count > 1)
      {
         EnviarPara(chat, "Responsável", "🤔 " + prods[0].Item2 + " tem mais de um fornecedor na tabela:\n"
            + string.Join("\n", tb.Rows.Cast<DataRow>().Select(r => "• #" + r["IdForn"] + " "
            + Convert.ToString(r["Nome"])?.Trim() + " (" + NomesDia[dias[0]] + ": "
            + EstiloDoc.Qtd(D(r["q"])) + ")"))
            + "\nMande de novo dizendo o fornecedor (ou \"de todos os fornecedores\").");
         return true;
      }
      // This is the single-supplier path. The old value is kept for the "antigo → novo" reply and
      // the log line.
      int idF = Convert.ToInt32(tb.Rows[0]["IdForn"]);
      string nomeF = Convert.ToString(tb.Rows[0]["Nome"])?.Trim() ?? "";
      decimal antigo = D(tb.Rows[0]["q"]);
      string q2 = qtd.ToString(CultureInfo.InvariantCulture);
      if (!MySql.WriteMySql("update tabCompras set " + colDia + " = " + q2
         + " where IdForn = " + idF + " and IdProd = " + idProd + ";", 0))
      {
         EnviarPara(chat, "Responsável", "⚠️ Não consegui gravar na tabela de compras.");
         return true;
      }
      EnviarPara(chat, "Responsável", "✅ Tabela de compras: " + prods[0].Item2 + " — " + nomeF
         + " — " + NomesDia[dias[0]] + ": " + EstiloDoc.Qtd(antigo) + " → " + EstiloDoc.Qtd(qtd));
      Registrar("Responsável mudou a tabela de compras: " + prods[0].Item2 + " (" + nomeF + ") "
         + NomesDia[dias[0]] + " " + EstiloDoc.Qtd(antigo) + " → " + EstiloDoc.Qtd(qtd) + ".");
      return true;
   }

   /// <summary>Relatório montado aqui num PDF/Excel e jogado na fila (chat do responsável).</summary>
   bool MandarRelatorio(Conversas cv, RelatorioTabela t, string nomeArquivo,
      string texto, JObject o)
   {
      // Excel is chosen when the text or the "formato" field mentions excel, exel, planilha or
      // xlsx; otherwise the report is a PDF.
      bool xlsx = System.Text.RegularExpressions.Regex.IsMatch(
         InterpretadorPedido.Norm(texto + " " + Txt(o?["formato"])), @"\b(excel|exel|planilha|xlsx)\b");
      try
      {
         string dir = Path.Combine(@"C:\BrinoNor", "WhatsApp", "Relatorios");
         Directory.CreateDirectory(dir);
         // The name joins nomeArquivo and a timestamp to the minute. The result is split on
         // invalid file-name characters and rejoined with "_".
         string nome = string.Join("_", (nomeArquivo + " " + DateTime.Now.ToString("yyyy-MM-dd HHmm"))
            .Split(Path.GetInvalidFileNameChars()));
         string arq = Path.Combine(dir, nome + (xlsx ? ".xlsx" : ".pdf"));
         if (xlsx) RelatorioArquivo.SalvarExcel(t, arq);
         else RelatorioArquivo.SalvarPdf(t, arq);
         // The file goes to the manager's number from CelDoResp. If queueing fails, the user is
         // told and nothing is logged.
         if (!SaidaGlobal.EnfileirarArquivo("📊 " + t.Titulo + (t.Subtitulo.Length > 0 ? " — " + t.Subtitulo : ""),
            CelDoResp(cv), arq, true, true))
         {
            EnviarPara(cv.Id, "Responsável", "⚠️ Não consegui colocar o arquivo na fila do WhatsApp.");
            return true;
         }
         Registrar("Responsável pediu " + t.Titulo + " (" + t.Subtitulo + ") → mandei o "
            + (xlsx ? "Excel" : "PDF") + " (" + t.Linhas.Count + " linha(s)).");
      }
      catch (Exception x)
      {
         // Any exception from creating the folder, saving or queueing is reported with its
         // message, and the method still returns true.
         EnviarPara(cv.Id, "Responsável", "⚠️ Não consegui gerar o relatório: " + x.Message);
      }
      return true;
   }

   /// <summary>
   /// True for the actions "relatorio" or "pdf", or when the normalized text mentions report, PDF
   /// or spreadsheet words.
   /// </summary>
   static bool PedeRelatorioArquivo(string acao, string texto)
      => acao == "relatorio" || acao == "pdf"
         || System.Text.RegularExpressions.Regex.IsMatch(InterpretadorPedido.Norm(texto),
            @"\b(relatorio|pdf|excel|exel|planilha)\b");

   /// <summary>Status do boleto → texto do relatório (0 NÃO REGISTRADO, 1 PENDENTE/VENCIDO pelo vencimento, 2 PAGO, 3 BAIXADO, 4 CANCELADO).</summary>
   static string StatusBoletoTela(int status, DateTime venc) => status switch
   {
      0 => "NÃO REGISTRADO",
      1 => venc.Date < DateTime.Today ? "VENCIDO" : "PENDENTE",
      2 => "PAGO",
      3 => "BAIXADO",
      4 => "CANCELADO",
      _ => status.ToString(),
   };

   /// <summary>Boletos: #, Data, Cliente, Vencimento, Valor e Status.</summary>
   bool MandarRelatorioBoletos(Conversas cv, DataTable tb, string titulo, string texto, JObject o)
   {
      // Each row becomes six cells in the order given in the summary.
      var linhas = tb.Rows.Cast<DataRow>().Select(r =>
      {
         // A missing due date falls back to today, so status 1 reads PENDENTE rather than VENCIDO.
         DateTime venc = r["Venc"] is DateTime vd ? vd : DateTime.Today;
         // A non-blank "sn" value is shown in place of NumBoleto.
         string nb = Convert.ToString(r["sn"])?.Trim() ?? "";
         return new object[] { nb.Length > 0 ? nb : Convert.ToString(r["NumBoleto"]),
            r["Data"] is DateTime dd ? dd.Date : (object)null,
            Convert.ToString(r["Cliente"])?.Trim() ?? "", venc.Date, D(r["VlBoleto"]),
            StatusBoletoTela(Convert.ToInt32(r["Status"]), venc) };
      }).ToList();
      var t = Boletos.RelatoriosBoletos.TabelaBoletos("Relatório de boletos", titulo, linhas);
      // "Boletos" becomes the base of the file name, and the format is chosen from the same text
      // and JSON.
      return MandarRelatorio(cv, t, "Boletos", texto, o);
   }
}
