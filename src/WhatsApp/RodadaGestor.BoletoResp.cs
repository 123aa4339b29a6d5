/*
 * Answers a responsible person's chat request for bank slips. It reads the parsed command and the
 * raw text to pick the action and the filters for status, number, network or client, and period,
 * then builds a WHERE clause for the boletos table. It reads up to 201 rows, or only the N most
 * recent, and always builds a text summary with totals. After that it either hands the rows to the
 * spreadsheet report, sends only the summary, prints the PDFs, or gathers up to 30 PDFs into one
 * file queued for WhatsApp. Replies go out through EnviarPara and the outcome is logged with
 * Registrar.
 */
namespace BrinoNor.WhatsApp;

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrinoNor.Boletos;
using BrinoNor.Boletos.Bancos;
using BrinoNor.Conf;
using BrinoNor.Impressao;
using BrinoNor.FenbeRo;

internal sealed partial class RodadaGestor
{
	// ==================================================================
	// BOLETOS NA PESSOA DO RESPONSÁVEL
	//
	//   "mandar/ver o boleto do cliente dos últimos 2 meses"
	//   "boletos da rede vencidos e pagos, em pdf"
	//   "o do 023 em pdf"  "o do 119530" (nosso número)
	//
	// Filtra por situação, número, rede/cliente e período. Traz a via
	// registrada (CaminhoPdf) ou, sem ela, refaz o PDF do título gravado.
	// Em vez de mandar N mensagens: UM PDF com todos, resumo na última página.
	// ==================================================================
	private async System.Threading.Tasks.Task<bool> BoletoResp(Conversas cv, ComandoResp cmd, string texto, string acaoForcada = null)
	{
		string chat = cv.Id;
		var c = cmd.Consulta;
		string acao = acaoForcada ?? AcaoDoComando(c, texto);
		// A send verb shortly before "o boleto" turns an empty or "ver" action into "pdf", so
		// "manda o boleto do 023" yields a file instead of a text summary.
		if ((acao is "" or "ver") && Regex.IsMatch(InterpretadorPedido.Norm(texto), @"\b(manda|mande|envia|envie|passa)\b.{0,20}\bo boleto\b")) acao = "pdf";
		var f = LerFiltro(c, cmd);
		var filtros = new List<string>();
		// Starting with "where 1 = 1" lets every later filter append " and ..." without checking
		// whether it is the first condition.
		string sql = " where 1 = 1";
		// Situação antes das datas: é o que define DE ONDE vem as datas.
		string situ = InterpretadorPedido.Norm(Txt(c?["situacao"]) + " " + Txt(c?["boleto"]));
		string pedidoSit = InterpretadorPedido.Norm(texto);
		// Counts as "paid" when the structured situation mentions "pag" without "nao pag", or when
		// the text has a paid word not preceded by "nao " or "sem ".
		bool soPagos = (Regex.IsMatch(situ, @"\bpag") && !Regex.IsMatch(situ, @"\bnao pag"))
			|| Regex.IsMatch(pedidoSit, @"(?<!nao )(?<!sem )\b(pagos?|pagas?|quitad\w*|baixad\w*)\b");
		// Also true for "e os pag…", so "vencidos e pagos" asks for both groups.
		bool quer_TAMBEM = Regex.IsMatch(pedidoSit, @"\b(tambem|inclusive|incluindo|junto|todos|todas)\b|\be (os |as )?pag");
		bool quer_VENC = situ.Contains("vencid") || Regex.IsMatch(pedidoSit, @"\bvenc(id\w*|eram|eu|eu e nao|endo)\b");
		// Only used to pick the "everything but cancelled" branch when a number or "último" is
		// asked for.
		bool quer_ULT = PedidoServico.SoDigitos(Txt(c?["numero"])).Length > 0 || Txt(c?["ultima"]) == "true" || Regex.IsMatch(pedidoSit, @"\bultim[oa]s?\b|\bmais recentes?\b");
		// The branches are tested in order and the first match wins. For example, "vencidos e
		// pagos" sets quer_VENC, soPagos and quer_TAMBEM, giving statuses 1–3 with a due date
		// before today.
		if (quer_VENC && soPagos && quer_TAMBEM)
		{
			sql += " and b.Status in (1,2,3) and date(b.Venc) < curdate()";
			filtros.Add("vencidos (com os pagos)");
		}
		else if (quer_VENC)
		{
			sql += " and b.Status = 1 and date(b.Venc) < curdate()";
			filtros.Add("vencidos (não pagos)");
		}
		else if (situ.Contains("vencer") || Regex.IsMatch(pedidoSit, @"\ba vencer\b|\bvao vencer\b|\bque vence\b"))
		{
			// "A vencer" covers statuses 0 and 1, and also 2 and 3 only when paid ones are asked
			// for too.
			sql += " and date(b.Venc) >= curdate() and b.Status in (0,1"
				+ (soPagos && quer_TAMBEM ? ",2,3)" : ")");
			filtros.Add("a vencer");
		}
		else if (situ.Contains("cancel") || Regex.IsMatch(pedidoSit, @"\bcancelad\w*"))
		{
			sql += " and b.Status = 4";
			filtros.Add("cancelados");
		}
		else if (situ.Contains("registr") && !situ.Contains("pag"))
		{
			// Chosen only when "registr" appears without "pag", so "registrados e pagos" falls
			// through to the later branches.
			sql += " and b.Status = 0";   // ⚠️ 4 é CANCELADO
			filtros.Add("não registrados");
		}
		else if (soPagos && !quer_TAMBEM)
		{
			sql += " and b.Status in (2,3)";
			filtros.Add("pagos");
		}
		else if ((soPagos && quer_TAMBEM) || quer_ULT)
		{
			// No label is added here unless paid ones were asked for, so a plain number lookup
			// shows only "nº …" in the title.
			sql += " and b.Status < 4";   // todos que existem
			if (soPagos) filtros.Add("pagos e em aberto");
		}
		else
		{
			// With no situation at all, only statuses 0 and 1 are listed.
			sql += " and b.Status in (0,1)";
			filtros.Add("em aberto");
		}

		// O número do boleto (nosso número/SeuNumero) ou da nota
		string num = PedidoServico.SoDigitos(Txt(c?["numero"]));
		// num holds digits only and is capped at 12, so it can go straight into the SQL. It is
		// compared as text against NotaFiscal and SeuNumero and as a number against NumBoleto; a
		// longer value drops the number filter.
		if (num.Length > 0 && num.Length <= 12) { sql += $" and (b.NotaFiscal = '{num}' or b.NumBoleto = {num} or b.SeuNumero = '{num}')"; filtros.Add("nº " + num); }

		var (rede_ok, rede_sel, rede_cli) = RedeCitada(c, f.Cliente, texto, chat);
		// When the network lookup is not ok, the method stops before touching the database.
		if (!rede_ok) return true;
		// A chosen network limits results to its clients. The client text is then replaced by
		// rede_cli, which the next block may use to narrow the search further.
		if (rede_sel != null) { sql += $" and b.IdCliente in (select codigo from clientes where IdRede = {rede_sel.Id})"; filtros.Add("rede " + rede_sel.Nome); f = f with { Cliente = rede_cli }; }

		if (f.Cliente.Length > 0)
		{
			int id = ClienteDoResponsavel(f.Cliente, texto, chat);
			// An id of 0 means no single client was resolved, so nothing is queried.
			if (id == 0) return true;
			sql += $" and b.IdCliente = {id}"; filtros.Add(NomeDoCliente(id) + $" (#{id})");
		}

		if (f.TemData)
		{
			// Dates filter on the due date when "por" starts with "venc" or the text says
			// vence/vencem/vencimento; otherwise they filter on the issue date Data.
			bool pelo_venc = InterpretadorPedido.Norm(Txt(c?["por"])).StartsWith("venc") || Regex.IsMatch(pedidoSit, @"\bvenc(e|em|imento)\b");
			sql += $" and date(b.{(pelo_venc ? "Venc" : "Data")}) between '{f.De:yyyy-MM-dd}' and '{f.Ate:yyyy-MM-dd}'";
			filtros.Add((pelo_venc ? "vencimento " : "emissão ") + Periodo(f));
		}

		// "os 2 últimos" = os dois mais recentes.
		int so_ult = 0;
		// Examples: "2 ultimos" gives 2 from group 1, and "ultimas tres" gives 3 from group 2.
		// "mais recente" leaves both groups empty, so the count becomes 1.
		var msUlt = Regex.Match(pedidoSit, @"\b(?:(\d{1,2}|dois|duas|tres)\s+)?ultim[oa]s?\b(?:\s+(\d{1,2}|dois|duas|tres))?|\bmais recentes?\b");
		if (Txt(c?["ultima"]) == "true" || msUlt.Success)
		{
			string n = msUlt.Success ? (msUlt.Groups[1].Success ? msUlt.Groups[1].Value : msUlt.Groups[2].Value) : "";
			// Any count outside 1–30, such as "40 ultimos", or the "ultima" flag without a regex
			// match, falls back to 1.
			so_ult = n switch { "dois" or "duas" => 2, "tres" => 3, _ => int.TryParse(n, out int q) && q > 0 && q <= 30 ? q : 1 };
			filtros.Add(so_ult != 1 ? "os " + so_ult + " últimos" : "o último");
			// Pediu os últimos numa conversa de boleto → é o PDF, com tudo junto.
			if (acao is "" or "ver") acao = "pdf";
		}

		string selA = "select b.Id, b.NumBoleto, coalesce(b.SeuNumero,'') sn, b.Cliente, b.VlBoleto, b.Venc, b.Data, b.Status, coalesce(b.CaminhoPdf,'') pdf, coalesce(b.CaminhoTitulo,'') ini, b.IdEmissor, coalesce(b.NotaFiscal,'') nf from boletos b";
		// The last-N case takes the newest rows by Id. Otherwise the rows are sorted by due date
		// with a limit of 201, so a 201st row shows "200+" in the header.
		DataTable t = MySql.ReadMySql(selA + sql + " order by " + (so_ult > 0 ? "b.Id desc limit " + so_ult : "b.Venc, b.Id limit 201"));
		// A read error or a table with no columns ends the request with a database-error message.
		if (MySql.Error || t.Columns.Count == 0) { EnviarPara(chat, "Responsável", "⚠️ Não consegui ler os boletos agora (erro no banco)."); return true; }

		string titulo = filtros.Count > 0 ? string.Join(" • ", filtros) : "todos";
		if (t.Rows.Count == 0) { EnviarPara(chat, "Responsável", "🔎 Nenhum boleto (" + titulo + ")."); return true; }

		// A null due date becomes today. Stored paths get "/" turned into "\" before the Windows
		// file checks below.
		var bols = t.Rows.Cast<DataRow>().Select(r => ((int num, string cli, decimal vl, DateTime venc, int st, string pdf, string ini, (int iemi, string nf) det)) (
			Convert.ToInt32(r["NumBoleto"]), Convert.ToString(r["Cliente"])?.Trim() ?? "", D(r["VlBoleto"]),
			r["Venc"] is DateTime v ? v : DateTime.Today, Convert.ToInt32(r["Status"]),
			(Convert.ToString(r["pdf"]) ?? "").Replace(@"/", @"\"), (Convert.ToString(r["ini"]) ?? "").Replace(@"/", @"\"),
			(Convert.ToInt32(r["IdEmissor"]), Convert.ToString(r["nf"])?.Trim() ?? ""))).ToList();

		var resumo = new StringBuilder($"🏦 Boletos — {titulo} ({(bols.Count <= 200 ? bols.Count.ToString() : "200+")}):\n\n");
		// Only the first 80 slips are listed line by line; the rest become a count.
		foreach (var x in bols.Take(80))
		{
			resumo.Append($"nº {x.num} — {x.cli} — {EstiloDoc.Moeda(x.vl)} — vence {x.venc:dd/MM/yy} — {StatusBoletoTela(x.st, x.venc)}{(x.det.nf.Length > 0 && x.det.nf != "0" ? " (NF " + x.det.nf + ")" : "")}\n");
		}
		if (bols.Count > 80) resumo.Append($"… e mais {bols.Count - 80}\n");
		// TOTAL sums everything not cancelled, including paid slips. For example, 100 overdue plus
		// 50 paid gives TOTAL 150, Vencido 100 and Pago 50.
		decimal aberto = bols.Where(b => b.st != 4).Sum(b => b.vl);
		decimal vencido = bols.Where(b => b.st == 1 && b.venc.Date < DateTime.Today).Sum(b => b.vl);
		// "A vencer" includes status 0 as well as 1 when the due date is today or later.
		decimal avencer = bols.Where(b => b.st is 0 or 1 && b.venc.Date >= DateTime.Today).Sum(b => b.vl);
		decimal pago = bols.Where(b => b.st is 2 or 3).Sum(b => b.vl);
		resumo.Append($"\n*TOTAL {EstiloDoc.Moeda(aberto)}*");
		if (vencido > 0) resumo.Append($"\nVencido {EstiloDoc.Moeda(vencido)}");
		if (avencer > 0) resumo.Append($"\nA vencer {EstiloDoc.Moeda(avencer)}");
		if (pago > 0) resumo.Append($"\nPago {EstiloDoc.Moeda(pago)}");

		// "aberto um excel com os boletos vencidos" — planilha, do mesmo filtro.
		if (acao == "relatorio" || Regex.IsMatch(pedidoSit, @"\b(relatorio|excel|exel|planilha)\b")) return MandarRelatorioBoletos(cv, t, titulo, texto, c);

		// só o resumo, sem pedir PDF
		if (acao is not ("pdf" or "imprimir" or "foto"))
		{
			// Any action other than pdf, imprimir or foto gets only the text summary.
			EnviarPara(chat, "Responsável", resumo.ToString());
			Registrar("Responsável consultou boletos (" + titulo + ").");
			return true;
		}

		// UM PDF com TODOS — nunca um boleto por mensagem.
		int limite = 30;
		var fontes = new List<(int num, string cli, string pdf)>();
		var falhas = new List<string>();
		// Only statuses 1–3 get a PDF, so unregistered (0) and cancelled (4) slips are skipped.
		// The first 30 are taken in query order.
		foreach (var x in bols.Where(x => x.st is >= 1 and <= 3).Take(limite))
		{
			try
			{
				string caminho = x.pdf;
				// O registrado no Caminho já foi apagado (mês anterior): pega o
				// PDF onde estiver, ou refaz do título gravado no emissor.
				if (caminho.Length == 0 || caminho.Length > 259 || !File.Exists(caminho))
				{
					// The fallback folder comes from the issuer's config; a missing config uses a
					// default ConfigCedenteBoleto.
					string pastaBol = (Boletos.GetConfigCendente(x.det.iemi) ?? new ConfigCedenteBoleto()).Webservice.PathArquivoIni;
					caminho = Path.Combine(pastaBol, "BoletosPdf", "Boleto" + x.num + ".pdf");
					// The PDF is regenerated from the saved title JSON only when neither the
					// stored path nor the default file exists.
					if (!File.Exists(caminho) && File.Exists(x.ini))
					{
						var titu = JsonConvert.DeserializeObject<Titulo>(File.ReadAllText(x.ini));
						if (titu != null)
						{
							Directory.CreateDirectory(Path.GetDirectoryName(caminho));
							Boletos.GerarPdf(titu, caminho);
						}
					}
				}

				// A slip that still has no file, or that throws, goes into falhas by number, and
				// the loop moves on to the next slip.
				if (File.Exists(caminho)) fontes.Add((x.num, x.cli, caminho));
				else falhas.Add($"nº {x.num}");
			}
			catch (Exception ex) { falhas.Add($"nº {x.num} ({ex.Message})"); }
		}
		// With no PDF at all, the summary and the failure list go out together as one message.
		if (fontes.Count == 0) { EnviarPara(chat, "Responsável", resumo + "\n\n⚠️ Nenhum desses tem boleto registrado com PDF" + (falhas.Count > 0 ? " (" + string.Join(", ", falhas) + ")" : "") + "."); return true; }

		if (acao == "imprimir")
		{
			int imp = 0;
			// Printing runs on the thread pool and is awaited before imp and falhas are read.
			await System.Threading.Tasks.Task.Run(() =>
			{
				foreach (var arquivo in fontes)
				{
					try { ImprimirPdfA4(arquivo.pdf); imp++; }
					catch (Exception ex) { falhas.Add($"nº {arquivo.num} ({ex.Message})"); }
				}
			});
			EnviarPara(chat, "Responsável", $"🖨️ Mandei imprimir {imp} boleto(s) — {titulo}." + (falhas.Count > 0 ? "\n⚠️ Não foram: " + string.Join(", ", falhas) : ""));
			Registrar($"Responsável mandou imprimir {imp} boleto(s) ({titulo}).");
			return true;
		}

		// All output files go to a fixed folder that is created when missing.
		string pasta = Path.Combine(@"C:\BrinoNor", "WhatsApp", "Boletos");
		Directory.CreateDirectory(pasta);
		List<string> falhasPdf = [];
		string final;
		if (fontes.Count == 1)
		{
			// For one slip the file is copied under a name built from its number and client.
			// Invalid filename characters become "_", and an existing file is overwritten.
			final = Path.Combine(pasta, string.Join("_", ("Boleto " + fontes[0].num + " - " + fontes[0].cli).Split(Path.GetInvalidFileNameChars())) + ".pdf");
			File.Copy(fontes[0].pdf, final, true);
		}
		else
		{
			// The summary table covers only slips that made it into the PDF and shows SeuNumero
			// when present, otherwise NumBoleto.
			var nums = new HashSet<int>(fontes.Select(a => a.num));
			var exRel = t.Rows.Cast<DataRow>().Where(r => nums.Contains(Convert.ToInt32(r["NumBoleto"])))
				.Select(r => new object[] { string.IsNullOrWhiteSpace(Convert.ToString(r["sn"])?.Trim()) ? Convert.ToString(r["NumBoleto"]) : Convert.ToString(r["sn"])?.Trim(),
					r["Data"] is DateTime dtData ? (object)dtData.Date : null, Convert.ToString(r["Cliente"])?.Trim() ?? "",
					(r["Venc"] is DateTime dV ? dV : DateTime.Today).Date, D(r["VlBoleto"]),
					StatusBoletoTela(Convert.ToInt32(r["Status"]), r["Venc"] is DateTime dV2 ? dV2 : DateTime.Today) }).ToList();
			var relBol = RelatoriosBoletos.TabelaBoletos("Resumo dos boletos", titulo, exRel);
			// HHmmss in the name keeps repeated requests from colliding. "/" and "•" from the
			// title become "-" so they are not split into "_".
			final = Path.Combine(pasta, string.Join("_", ("Boletos - " + titulo + " - " + DateTime.Now.ToString("HHmmss")).Replace(@"/", "-").Replace("•", "-").Split(Path.GetInvalidFileNameChars())) + ".pdf");
			// JuntarPdf merges the sources with the summary table into final and returns the ones
			// it could not merge, which are reported later only as a count.
			falhasPdf = RelatorioArquivo.JuntarPdf(fontes.Select(a => a.pdf).ToList(), relBol, final);
		}

		// When fewer slips are in the PDF than listed, the message says so and mentions the 30 cap
		// when it applied.
		EnviarPara(chat, "Responsável", resumo.ToString()
			+ (bols.Count > fontes.Count ? "\n\nNo PDF vão " + fontes.Count + " (só os registrados" + (bols.Count > limite ? $", até {limite}" : "") + ")." : ""));
		string td = fontes.Count == 1 ? "🏦 Boleto nº " + fontes[0].num + " — " + fontes[0].cli : "🏦 " + fontes.Count + " boletos — " + titulo + " (resumo na última página)";
		// The file is queued to the responsible person's number. A missing file or a refused
		// enqueue becomes one more failure line.
		if (!File.Exists(final) || !SaidaGlobal.EnfileirarArquivo(td, CelDoResp(cv), final, true, true)) falhas.Add("não consegui colocar o PDF na fila do WhatsApp");
		if (falhasPdf.Count > 0) falhas.Add($"{falhasPdf.Count} boleto(s) com PDF que não deu para juntar");
		// All failures go out together in a separate message after the summary.
		if (falhas.Count > 0) EnviarPara(chat, "Responsável", "⚠️ " + string.Join("; ", falhas));
		Registrar($"Responsável pediu boletos ({titulo}) → mandei {fontes.Count} boleto(s) num PDF.");
		return true;
	}
}
