/*
 * Answers a manager's chat commands about boxes and expenses. CaixasDoCliente reads boxes joined
 * to client names and replies with either a tabular report or a text summary capped at 80 lines.
 * GastoResp routes an expense command, using the action field and the message wording, to
 * deleting, logging a general expense, logging a vehicle expense, or a report. Both logging paths
 * first pass ValorDoGasto and DataEPago. A general expense is inserted straight into Gastos. A
 * vehicle expense fills a GastoPendente by matching vehicle, expense type and place against their
 * tables, then hands it to ContinuarGasto.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrinoNor.Ferramentas;
using BrinoNor.Impressao;
using BrinoNor.FenbeRo;
using BrinoNor.WhatsApp;

namespace BrinoNor.WhatsApp {

 internal sealed partial class RodadaGestor {

  // CAIXAS DO CLIENTE: consulta à tabela de caixas.
  private bool CaixasDoCliente(Conversas cv, string w, string titulo, string acao, string texto, JObject o) {
   // Status codes 0 to 3 map to labels; any other code is shown as its number.
   string Sit(int cp) => cp == 0 ? "DEVOLVIDA" : cp == 1 ? "EM DIA" : cp == 2 ? "TRAVADA" : cp == 3 ? "SUMIDA" : cp.ToString();
   string chat = cv.Id;
   string select = "select cx.codigo, cx.Status, cx.DhUltimaLeitura, x.Nome from caixas cx";
   // w is appended right after the join, so it must be empty or start with a valid clause. Rows
   // come oldest last reading first.
   DataTable tb = MySql.ReadMySql(select + $" join ({SqlNomesCaixas}) x on x.Id = cx.IdClienteAtual" + $"{w} order by cx.DhUltimaLeitura, cx.codigo", 0);
   // Every early exit replies in the chat and returns true, meaning the command was handled.
   if (MySql.Error || tb.Columns.Count == 0) { EnviarPara(chat, "Responsável", "⚠️ Não consegui ler as caixas agora (erro no banco)."); return true; }
   if (tb.Rows.Count == 0) { EnviarPara(chat, "Responsável", $"📦 Nenhuma caixa ({titulo})."); return true; }
   var d = tb.Rows.Cast<DataRow>().Select(r => {
    long cx = Convert.ToInt64(r["codigo"]); int sd = Convert.ToInt32(r["Status"]); DateTime? dt = r["DhUltimaLeitura"] as DateTime?;
    // Days are whole calendar days between today and the reading date, and a null reading counts
    // as 0. Example: a reading at 23:00 on the 1st gives 7 days when today is the 8th.
    int dias = r["DhUltimaLeitura"] is DateTime dh ? (DateTime.Today - dh.Date).Days : 0;
    return (cx, sd, dt, dias);
   }).ToList();
   // Item2 is the status and Item4 the days. Status 0 falls in none of these three counts, so
   // their sum can be below d.Count.
   int ed = d.Count(c => c.Item2 == 1), tr = d.Count(c => c.Item2 == 2), su = d.Count(c => c.Item2 == 3);
   int mx = d.Max(c => c.Item4); double ax = d.Average(c => c.Item4);
   // The file report is chosen when PedeRelatorioArquivo says so or the normalized text has a word
   // starting with "detalh".
   if (PedeRelatorioArquivo(acao, texto) || Regex.IsMatch(InterpretadorPedido.Norm(texto), @"\bdetalh\w*")) {
    // The title takes the client name from the first row only.
    var rel = new RelatorioTabela { Titulo = $"Relatório de caixas — {Convert.ToString(tb.Rows[0]["Nome"])?.Trim()}", Subtitulo = titulo };
    rel.Colunas = new() { new("Caixa", 1.2, TipoColunaRel.Numero, false), new("Última leitura (saiu)", 2.2, TipoColunaRel.Data, true), new("Dias fora", 1.3, TipoColunaRel.Numero, false), new("Situação", 1.6, TipoColunaRel.Texto, true) };
    rel.CorLinha = l => Equals(l[3], "SUMIDA") ? Color.FromArgb(235, 235, 235) : Equals(l[3], "TRAVADA") ? Color.FromArgb(253, 226, 226) : l[2] is long a && a >= 15 ? Color.FromArgb(253, 226, 226) : l[2] is long x && x >= 7 ? Color.FromArgb(255, 248, 215) : null;
    rel.Totais = new() { ("Total de caixas", d.Count.ToString()), ("Em dia", ed.ToString()), ("Travadas", tr.ToString()), ("Sumidas", su.ToString()), ("Maior atraso", $"{mx} dias"), ("Média fora", $"{ax:0} dias") };
    // Ordena por atraso (maior primeiro), depois por código.
    foreach (var c in d.OrderByDescending(c => c.Item4).ThenBy(c => c.Item1))
     rel.Linhas.Add([c.Item1, c.Item3, (long)c.Item4, Sit(c.Item2)]);
    // The result of MandarRelatorio becomes this method's result.
    return MandarRelatorio(cv, rel, "Caixas " + Convert.ToString(tb.Rows[0]["Nome"])?.Trim(), texto, o);
   }
   // Resumo em texto, do maior atraso para o menor (até 80 caixas).
   var b = new StringBuilder($"📦 Caixas de {Convert.ToString(tb.Rows[0]["Nome"])?.Trim()} — {titulo}\n{d.Count} caixa(s): {ed} em dia" + (tr > 0 ? $", {tr} travada(s)" : "") + (su > 0 ? $", {su} sumida(s)" : "") + $" • maior atraso {mx} dias\n\n");
   // Uses the same ordering as the report, longest time out first, but only the first 80 rows.
   foreach (var c in d.OrderByDescending(c => c.Item4).ThenBy(c => c.Item1).Take(80))
    b.Append($"{c.Item1} — {c.Item3?.ToString("dd/MM/yy") ?? "-"} — {c.Item4} dia(s)" + (c.Item2 == 2 ? " — TRAVADA" : c.Item2 == 3 ? " — SUMIDA" : c.Item4 >= 15 ? " 🔴" : c.Item4 >= 7 ? " 🟡" : "") + "\n");
   // Example: with 95 boxes, 80 are listed and the line reads "… e mais 15".
   if (d.Count > 80) b.Append($"… e mais {d.Count - 80} (peça \"em pdf\")\n");
   EnviarPara(chat, "Responsável", b.ToString().TrimEnd());
   Registrar($"Responsável consultou as caixas ({titulo}).");
   return true;
  }

  // ============================ GASTOS ============================
  private async Task<bool> GastoResp(Conversas cv, ComandoResp cmd, string texto) {
   // Lets the method be async even though nothing in it is awaited.
   await Task.CompletedTask;
   var o = cmd.Consulta;
   string acao = InterpretadorPedido.Norm(Txt(o?["acao"]));
   string norm = InterpretadorPedido.Norm(texto);
   string vq = InterpretadorPedido.Norm(Txt(o?["veiculo"])).Trim();
   // True when the vehicle field (2+ chars) appears in the message, also with hyphens removed on
   // both sides, or when the message uses a vehicle word. Example: field "ABC-1234" matches the
   // message text "abc1234".
   bool gastoVeic = (vq.Length >= 2 && (norm.Contains(vq) || norm.Replace("-", "").Contains(vq.Replace("-", ""))))
       || Regex.IsMatch(norm, @"\bveicul\w*|\bcaminh\w*|\bcarro\b|\bmoto\b|\bplaca\b");
   // Deletion is tested first, so "apaga o gasto …" wins even when the action field is empty. The
   // regex needs a delete verb at the start and the word "gasto" later.
   if (acao.StartsWith("apag") || acao.StartsWith("exclu") || acao.StartsWith("remov")
       || Regex.IsMatch(norm, @"^(apaga|apague|exclui|exclua|remove|tira|cancela)\b.*\bgasto\b")) return ApagarGasto(cv.Id, o, texto, gastoVeic);
   if (acao.StartsWith("adic") || acao.StartsWith("lanc") || acao.StartsWith("inser") || acao.StartsWith("coloc"))
    return gastoVeic ? LancarGastoVeiculo(cv.Id, o, texto) : LancarGasto(cv.Id, o, texto);
   return gastoVeic ? RelatorioGastosVeiculos(cv, cmd, texto) : RelatorioGastos(cv, cmd, texto);
  }

  /// <summary>Valor do lançamento vindo da IA, só se estiver na mensagem — a regra do Secretário "número não dita".</summary>
  private decimal? ValorDoGasto(string chat, JObject o, string texto) {
   // Exactly one value, greater than 0 and at most 10,000,000, is accepted from the action's value
   // field.
   var vals = Valores(Txt(o?["valor"]));
   if (vals.Count != 1 || vals[0] <= 0 || vals[0] > 10000000m) {
    EnviarPara(
      chat,
      "Responsável",
      "🤔 Não entendi o valor. Ex.: \"adiciona 200 reais de gasto de oficina\"."
    );
    return null;
   }
   // The value must also be among the values read from the raw message, so a number absent from
   // what was typed is refused. Null makes callers return true without writing.
   if (!Valores(texto).Contains(vals[0])) {
    EnviarPara(chat, "Responsável", "🤔 O valor " + EstiloDoc.Moeda(vals[0]) + " não está na sua mensagem, não lancei.");
    return null;
   }
   return vals[0];
  }

  /// <summary>Data e situação do lançamento: a da IA se vier, senão hoje / pago pela menção no texto.</summary>
  private static (DateTime data, bool pago) DataEPago(JObject o, ComandoResp cmd, string texto) {
   // LerFiltro needs a ComandoResp, so an empty one stands in when cmd is null. A filtered date
   // uses its start (De), otherwise today.
   var f = LerFiltro(o, cmd ?? new ComandoResp("", "", new(), "", "", "", null, ""));
   DateTime data = f.TemData ? f.De : DateTime.Today;
   // Paid when the field text is exactly "true" or the message contains a payment word.
   bool pago = Txt(o?["pago"]) == "true" || Regex.IsMatch(InterpretadorPedido.Norm(texto), @"\b(pago|paga|paguei|pagamos|ja pago|quitado)\b");
   return (data, pago);
  }

  // GASTOS GERAIS: lança direto no \gastos.
  private bool LancarGasto(string chat, JObject o, string texto) {
   var vals = ValorDoGasto(chat, o, texto);
   if (vals is null) return true;
   // Whitespace runs collapse to one space and the text is uppercased. Anything shorter than 2
   // chars prompts for a description.
   string desc = Regex.Replace(Txt(o?["descricao"]), @"\s+", " ").Trim().ToUpperInvariant();
   if (desc.Length < 2) {
    EnviarPara(chat, "Responsável", "🤔 Qual é o gasto? Ex.: \"adiciona 200 reais de oficina\".");
    return true;
   }
   if (desc.Length > 120) desc = desc.Substring(0, 120);
   var (data, pago) = DataEPago(o, null, texto);
   // Invariant culture keeps a dot decimal in SQL, e.g. 1234.5 rather than "1234,5".
   string vs = vals.Value.ToString(CultureInfo.InvariantCulture);
   if (!MySql.WriteMySql($"insert into Gastos(Valor,Obs,Data,Pago) values({vs},'{Tela.Sql(desc)}','{data:yyyy-MM-dd}',{pago})", 0)) {
    EnviarPara(chat, "Responsável", "⚠️ Não consegui lançar o gasto (erro no banco).");
    return true;
   }
   // The new code is read back as the highest Codigo with the same description, value and date. If
   // nothing comes back, the reply omits the number and the undo hint.
   var gt = MySql.ReadMySql($"select max(Codigo) c from Gastos where Obs = '{Tela.Sql(desc)}' and Valor = {vs} and Data = '{data:yyyy-MM-dd}'", 0);
   string num = gt.Columns.Count > 0 && gt.Rows.Count > 0 ? Convert.ToString(gt.Rows[0]["c"]) ?? "" : "";
   // The category appears only in the reply; the insert does not store it.
   string cat = GastosCategorias.Classificar(desc, GastosCategorias.Carregar());
   EnviarPara(
         chat,
         "Responsável",
         $"✅ Gasto lançado{(num.Length > 0 ? " (nº " + num + ")" : "")}:\n" +
         $"{desc} — {EstiloDoc.Moeda(vals.Value)} — {data:dd/MM/yyyy} — {(pago ? "PAGO" : "PENDENTE")}\nCategoria: {cat}" +
         (num.Length > 0 ? "\nSe lancei errado: \"apaga o gasto " + num + "\"" : "")
   );
   Registrar($"Responsável lançou gasto: {desc} {EstiloDoc.Moeda(vals.Value)} ({data:dd/MM}, {(pago ? "pago" : "pendente")}){(num.Length > 0 ? " nº " + num : "")}.");
   return true;
  }

  // GASTO DE VEÍCULO: a IA extrai os nomes, o código fica no C#.
  private bool LancarGastoVeiculo(string chat, JObject o, string texto) {
   var vals = ValorDoGasto(chat, o, texto);
   if (vals is null) return true;
   var (data, pago) = DataEPago(o, null, texto);
   var p = new GastoPendente { Valor = vals.Value, Data = data, Pago = pago };
   // Any earlier pending vehicle expense for this chat is discarded.
   gastoPendente.Remove(chat);
   string tn = InterpretadorPedido.Norm(texto);
   string vrModel = Txt(o?["veiculo"]).Trim();
   // "veiculo" é palavra genérica (= qualquer veículo): não serve pra procurar cadastro nem como ideia.
   bool vrGen = Regex.IsMatch(InterpretadorPedido.Norm(vrModel).Trim(), @"^(veiculo|caminhao|carro|moto|van|utilitario|camionete|picape|pickup)$");
   bool temVr = vrModel.Length >= 2 && !vrGen;
   // 1) veículo: pelo campo da IA; se não veio, pelo que está escrito na mensagem. Procura na tabela certa.
   var vrows = temVr ? MySql.ReadMySql($"select codigo, nome, placa from veiculos where nome like '%{AutoComplete.Esc(vrModel)}%' or replace(placa,'-','') like '%{AutoComplete.Esc(vrModel.Replace("-", ""))}%' order by nome limit 2", 0) : MySql.ReadMySql("select codigo, nome, placa from veiculos order by nome limit 2", 0);
   if (MySql.Error || vrows.Columns.Count == 0) { EnviarPara(chat, "Responsável", "⚠️ Erro ao ler os veículos."); return true; }
   string tirarTxt = "";
   // A single row is taken as the vehicle. With 0 or 2 rows, every vehicle is scanned for one
   // named in the message.
   if (vrows.Rows.Count == 1) {
    p.Veiculo = Convert.ToInt32(vrows.Rows[0]["codigo"]);
    p.NomeVeiculo = Convert.ToString(vrows.Rows[0]["nome"])?.Trim() ?? "";
   } else {
    // O nome inteiro do veículo cadastrado esta no texto (com o código não: "T-1" dentro de "HILUX" não vale).
    var pelaMensagem = MySql.ReadMySql("select codigo, nome, placa from veiculos", 0);
    var cands = pelaMensagem.Columns.Count == 0 ? new List<DataRow>() : pelaMensagem.Rows.Cast<DataRow>().Where(r => VeiculoNoTexto(r, tn)).ToList();
    if (cands.Count == 1) {
     p.Veiculo = Convert.ToInt32(cands[0]["codigo"]);
     p.NomeVeiculo = Convert.ToString(cands[0]["nome"])?.Trim() ?? "";
     if (temVr && vrows.Rows.Count == 0) tirarTxt = vrModel; // o trecho era o veículo, não o local/tipo
    } else if (temVr && vrows.Rows.Count == 0) p.SugestaoVeiculo = vrModel.ToUpperInvariant();
   }
   // 2) tipo de gasto: cadastro, ou sugestão tirada da mensagem.
   string tipoIa = Txt(o?["tipo"]).Trim(), tipoTxt = tipoIa.Length > 0 ? tipoIa : Txt(o?["descricao"]);
   var tipos = MySql.ReadMySql("select codigo, descricao from tipogastosveiculo order by descricao", 0);
   if (MySql.Error || tipos.Columns.Count == 0) { EnviarPara(chat, "Responsável", "⚠️ Erro ao ler os tipos de gasto."); return true; }
   // The type text and the whole message are searched together.
   var tcad = AcharCadastro(tipos, tipoTxt + " " + texto);
   if (tcad != null) { p.Tipo = Convert.ToInt32(tcad["codigo"]); p.NomeTipo = Convert.ToString(tcad["descricao"])?.Trim() ?? ""; }
   else p.SugestaoTipo = SugestaoDeTipo(tipoIa, Txt(o?["descricao"]), tn, new[] { p.NomeVeiculo, vrModel, Txt(o?["local"]) });
   // 3) local: cadastro (o campo da IA tem prioridade); sugestão só se houver local. Sem local fica INDEFINIDO.
   var locs = MySql.ReadMySql("select codigo, descricao from locaisgastosveiculos order by descricao", 0);
   string locTxt = Txt(o?["local"]).Trim();
   // Example: a place field of "posto" is dropped if the normalized message does not contain
   // "posto".
   if (locTxt.Length > 0 && !tn.Contains(InterpretadorPedido.Norm(locTxt).Trim())) locTxt = "";     // o campo da IA não bate com a mensagem
   // Leftover vehicle text becomes the place unless it already appears in the chosen type name.
   if (locTxt.Length == 0 && tirarTxt.Length > 0 && !InterpretadorPedido.Norm(p.NomeTipo).Contains(InterpretadorPedido.Norm(tirarTxt).Trim())) locTxt = tirarTxt;
   // When the whole message is searched, exigir forbids prefix matches, so only whole words count.
   var rl = locs.Columns.Count > 0 ? AcharCadastro(locs, locTxt.Length > 0 ? locTxt : texto, exigir: locTxt.Length == 0) : null;
   if (rl != null) { p.Local = Convert.ToInt32(rl["codigo"]); p.NomeLocal = Convert.ToString(rl["descricao"])?.Trim() ?? ""; }
   else if (locTxt.Length >= 3 && locs.Columns.Count > 0) p.SugestaoLocal = locTxt.ToUpperInvariant();
   else { p.Local = 0; p.NomeLocal = "LOCAL INDEFINIDO"; }
   ContinuarGasto(chat, p);
   return true;
  }

  /// <summary>O nome do veículo inteiro (palavra inteira) ou a placa aparecem na mensagem. Código solto não conta.</summary>
  private static bool VeiculoNoTexto(DataRow r, string tn) {
   string nome = InterpretadorPedido.Norm(Convert.ToString(r["nome"]) ?? "").Trim();
   string placa = Regex.Replace(InterpretadorPedido.Norm(Convert.ToString(r["placa"]) ?? ""), @"[^a-z0-9]", "");
   // The name must be bounded by non-alphanumerics, so a code such as "T-1" inside a longer word
   // does not match.
   if (nome.Length >= 2 && Regex.IsMatch(tn, @"(?<![a-z0-9])" + Regex.Escape(nome) + @"(?![a-z0-9])")) return true;
   // Plates are compared as letters and digits only and need 7+ chars. Example: "ABC-1D23" becomes
   // "abc1d23", which is found in "placa abc 1d23".
   return placa.Length >= 7 && Regex.Replace(tn, @"[^a-z0-9]", "").Contains(placa);
  }

  /// <summary>Tipo de gasto fora do cadastro: a IA tentou; se não veio/não bate, sugere só se a conversa trouxe uma ideia de 1 a 3 palavras.</summary>
  private static string SugestaoDeTipo(string tipoIa, string descricao, string tn, IEnumerable<string> tirar) {
   // A usable type from the action's type field is returned as is, uppercased.
   if (SugestaoValida(tipoIa)) return tipoIa.Trim().ToUpperInvariant();
   // Ideia solta = sobra da mensagem DEPOIS de tirar palavras de ligação e o que já é conhecido (veículo/local).
   var fora = new HashSet<string>();
   // Every word of the vehicle names and place is added to the excluded set.
   foreach (var x in tirar.SelectMany(x => InterpretadorPedido.Norm(x ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))) fora.Add(x);
   foreach (var x in "gasto gastos de do da dos das no na com pro pra para local veiculo reais real pago paga pendente".Split(' ')) fora.Add(x);
   // Example: "troca de oleo 150" keeps "troca oleo"; "de" is excluded and "150" is all digits.
   var ideia = InterpretadorPedido.Norm(descricao).Split(' ', StringSplitOptions.RemoveEmptyEntries)
      .Where(w => w.Length >= 2 && !w.All(char.IsDigit) && !fora.Contains(w)).ToList();
   // Returns an empty string when there are 0 words left or more than 3.
   if (ideia.Count is 0 or > 3) return "";                      // nada, ou conversa demais: fica INDEFINIDO
   string s = string.Join(" ", ideia);
   return SugestaoValida(s) ? s.ToUpperInvariant() : "";
  }

  /// <summary>Acha o cadastro mais específico citado na mensagem (nome de 2+ letras, por palavra inteira).</summary>
  private static DataRow? AcharCadastro(DataTable tb, string texto, bool exigir = false) {
   // Spaces are padded on both ends so the whole-word check also works for the first and last
   // words.
   string tn = " " + InterpretadorPedido.Norm(texto) + " "; DataRow? bom = null; int bomLen = 0;
   foreach (DataRow r in tb.Rows) {
    string nome = InterpretadorPedido.Norm(Convert.ToString(r["descricao"]) ?? "").Trim();
    if (nome.Length < 2) continue;
    bool diz = tn.Contains(" " + nome + " ")
        || (!exigir && nome.Length >= 4 && tn.Contains(nome.Substring(0, Math.Min(nome.Length, 5)))); // gasool ≈ gasolina
    // The longest matching name wins, and a tie keeps the earlier row. Example: "troca de oleo"
    // beats "oleo".
    if (diz && nome.Length > bomLen) { bom = r; bomLen = nome.Length; }
   }
   return bom;
  }
 }
}
