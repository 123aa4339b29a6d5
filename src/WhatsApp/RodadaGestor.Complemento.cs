/*
 * Merges a client's new list into today's order that is already written to a spreadsheet, and
 * rechecks how a client's last message was read. ComplementarPedido checks that the order
 * qualifies, finds the sheet, reads the client's current values and drops or merges repeated
 * items. It then applies the adjustments, or queues them while the Excel file is open, and records
 * the result on the round item. Any exception makes it return false. ConferirLeitura calls
 * Entender again with a warning when a multi-line quantity list was misread, and sets Faltou when
 * the retry still falls short.
 */
using BrinoNor.FenbeRo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BrinoNor.WhatsApp {

	internal sealed partial class RodadaGestor {

		/// <summary>
		/// Junta a lista nova do cliente ao pedido de hoje que já foi lançado na planilha.
		/// Se o Excel estiver aberto, a alteração vai para a fila da planilha.
		/// </summary>
		private async Task<bool> ComplementarPedido(Ordem o, RodadaItem it, Desfecho d) {
			try {
				// Orders from the responsible person, orders with an Oc, and orders with no lines
				// or more than MaxNotasNaLista lines are never complemented.
				if(o.DoResponsavel || o.Oc.Length > 0 || o.Linhas.Count == 0 || o.Linhas.Count > MaxNotasNaLista) return false;
				// Only items sent to the spreadsheet and launched within JanelaAoAbrir of now
				// qualify.
				if(it.Destino != "planilha" || it.LancouEm == 0L || Agora() - it.LancouEm > JanelaAoAbrir) return false;

				(string, string)? alvo;
				// The stored path and tab are reused only when the item's day matches the delivery
				// date; otherwise the sheet is searched for.
				if(DiaDoItem(it).Date == o.Entrega.Date && it.Caminho.Length > 0 && it.Aba.Length > 0)
					alvo = (it.Caminho, it.Aba);
				else
					alvo = await Task.Run(() => LocalizarPlanilha(o));
				if(alvo == null) return false;
				var (caminho, aba) = alvo.Value;
				if(caminho == null || aba == null) return false;

				// Outside test mode, an existing sale for this client on the delivery date blocks
				// the complement.
				if(!Config.ModoTeste && TemVendaNaData(o.Cliente, o.Entrega, PedidoServico.DataDoPedido())) return false;
				// A queued operation already pending for the same file also makes this return
				// false.
				if(PlanilhaFila.TemPendente(caminho)) return false;

				var (ajustes, descricao, erro) = await Task.Run(() => AjustesDaOrdem(o));
				if(erro.Length > 0) return false;

				var atual = await Task.Run(() => LerPlanilha(caminho, aba, o.Cliente));
				if(!atual.ClienteEncontrado) return false;

				// If any adjustment is already on the sheet, the list is merged. A null merge
				// means failure, and an empty merged list marks the list as a duplicate and
				// returns true without writing.
				if(ajustes.Any(a => JaNaPlanilha(atual, a))) {
					var mescla = MesclarListaRepetida(atual.Valores, ajustes, string.Join("\n", o.Linhas));
					if(mescla == null) return false;
					var m = mescla.Value;
					Registrar(o.Apelido + ": " + m.Item3 + ".");
					if(m.Item1.Count == 0) {
						d.Duplicado = true;
						return true;
					}
					ajustes = m.Item1;
					descricao = m.Item2;
				}

				var validos = await Task.Run(() => new HashSet<int>(PedidoServico.CarregarProdutosComSinonimos().Select(p => p.Codigo)));
				var mudou = new List<string>();
				// An empty result means the change was written; the exact "Excel open" message
				// queues it; any other text means failure.
				string resultado = await Task.Run(() => AplicarAjustes(caminho, aba, o, ajustes, validos, mudou));

				if(resultado == "O arquivo Excel está aberto. Feche-o antes de continuar.") {
					PlanilhaFila.Adicionar(new OpPlanilha {
						Tipo = "ajustar",
						Caminho = caminho,
						Aba = aba,
						Cliente = o.Cliente,
						Ajustes = ajustes.Select(a => new AjusteOp { Cod = a.Item1, Acao = a.Item2, Qtd = a.Item3 }).ToList(),
						Descricao = $"complemento do pedido de {o.Apelido} ({string.Join(", ", descricao)})"
					});
					d.Fila = true;
				} else if(resultado.Length > 0) {
					return false;
				}

				d.Entrou = true;
				d.Descricao = descricao.Select(x => x.TrimStart('+')).ToList();
				it.UltimaAcao = "complemento do pedido: " + string.Join(", ", d.Descricao);
				// RespostaTs is never left below LancouEm.
				it.RespostaTs = Math.Max(it.RespostaTs, it.LancouEm);
				SalvarDia();
				return true;
			} catch {
				return false;
			}
		}

		/// <summary>
		/// Confere a leitura contra a última fala do cliente: uma lista com várias linhas de quantidade
		/// que não virou pedido, ou que voltou com poucos itens, é perguntada de novo.
		/// </summary>
		private async Task<Entendimento> ConferirLeitura(ClienteRodada c, RodadaItem it, string conversa, string cadastro, Entendimento e) {
			// Applies only to readings of type OUTRO, SAUDACAO or PERGUNTA that have no
			// adjustments, no orders and no full cancel.
			if(e.Tipo is "OUTRO" or "SAUDACAO" or "PERGUNTA" && e.Ajustes.Count == 0 && !(e.Pedidos?.Count > 0) && !e.CancelarTudo) {
				string fala = UltimaFalaDoCliente(conversa);
				int linhas = LinhasComQuantidade(fala);
				// For example, three quantity lines with no question mark trigger a second
				// reading.
				if(linhas >= 3 && !fala.Contains('?')) {
					Diagnostico($"{c.Apelido}: a fala tem {linhas} linhas com quantidade e o Google disse {e.Tipo} → pergunto de novo.");
					string aviso = $"ATENÇÃO: na resposta anterior você disse {e.Tipo}, mas a última fala do cliente é uma LISTA com {linhas} linhas de produto e quantidade. "
						+ "Isso é PEDIDO (ou ACRESCENTAR, se o pedido de hoje já está lançado): devolva todos os itens em \"ajustes\" ou, se a lista está separada por loja (um título com o nome da loja e os itens embaixo), em \"pedidos\" com um item por loja.";
					var novo = await Entender(c, it, conversa, cadastro, aviso);
					if(novo.Tipo is "PEDIDO" or "ACRESCENTAR" && (novo.Ajustes.Count > 0 || novo.Pedidos?.Count > 0))
						e = novo;
					else
						e = e with { Faltou = $"lista com {linhas} linhas de produto que o Google não leu como pedido" };
				}
			}

			// Readings split into per-store orders skip the item-count check.
			if(!(e.Tipo is "PEDIDO" or "ACRESCENTAR") || e.Pedidos?.Count > 0) return e;

			string ultima = UltimaFalaDoCliente(conversa);
			int comQuantidade = LinhasComQuantidade(ultima);
			// For example, with 6 quantity lines, 3 items read gives 3*2=6 and passes, while 2
			// items gives 4 and triggers a second reading.
			if(comQuantidade < 4 || ItensLidos(e) * 2 >= comQuantidade) return e;

			Diagnostico($"{c.Apelido}: a fala tem {comQuantidade} linhas com quantidade e o Google leu só {ItensLidos(e)} → pergunto de novo.");
			string reforco = $"ATENÇÃO: na resposta anterior você devolveu só {ItensLidos(e)} item(ns), mas a última fala do cliente tem {comQuantidade} linhas com quantidade. "
				+ "Releia a fala inteira e devolva TODOS os itens (a lista completa, uma linha de \"ajustes\" por produto), com os acréscimos (\"põe mais 2\") já somados ao item ou como outro item add. Conversa solta no meio não conta como item.";
			var releitura = await Entender(c, it, conversa, cadastro, reforco);
			// The second reading replaces the first only if it returns more items.
			if(releitura.Tipo is "PEDIDO" or "ACRESCENTAR" && ItensLidos(releitura) > ItensLidos(e))
				e = releitura;

			// If fewer than half of the lines are still read, the reading is returned with Faltou
			// set.
			return ItensLidos(e) * 2 < comQuantidade
				? e with { Faltou = $"o Google leu só {ItensLidos(e)} de {comQuantidade} linhas com quantidade" }
				: e;
		}
	}
}
