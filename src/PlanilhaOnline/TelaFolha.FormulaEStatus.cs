/*
 * Builds this form's formula bar, status strip with zoom controls, grid context menu and tab menu,
 * and handles opening folders and tabs. A selection change runs through AoMudarSelecao, which
 * refreshes the name box, the formula box, the style buttons, the sum label and the warnings.
 * Avisar puts a timed message in the status strip. AbrirPasta swaps in the new folder's state and
 * opens one tab through AbrirAba, which stops sync before switching and restarts it afterwards. If
 * idAba is still 0 after that call, AbrirPasta puts the previous folder back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BrinoNor.Gastos;

namespace BrinoNor.PlanilhaOnline;

// A planilha compartilhada. UMA PLANILHA É UMA PASTA e tem dentro páginas — abas — cada uma com a sua grade.
// Esta tela abre UMA ABA por vez (um BancoFolha por aba).
internal sealed partial class TelaFolha : Form, ITelaResponsiva, ITelaComPendencias
{
	/// <summary>
	/// Lê o número de um texto de zoom ("100%"), por cultura INVARIANTE e aceitando vírgula no lugar do ponto.
	/// Nulo se não for um número finito maior que zero.
	/// </summary>
	private static double? ZoomDoTexto(string? texto)
		=> double.TryParse((texto ?? "").Replace("%", "").Trim().Replace(',', '.'), System.Globalization.NumberStyles.Float,
			System.Globalization.CultureInfo.InvariantCulture, out var z) && double.IsFinite(z) && z > 0 ? z : null;

	/// <summary>
	/// Reexibe as linhas ou as colunas que estão escondidas DENTRO da faixa selecionada. Se não tem nada escondido
	/// ali, avisa como achar o que está oculto.
	/// </summary>
	private void Reexibir(char eixo)
	{
		// Reexibir returns how many were shown again. When that is zero, the message depends on
		// whether the tab has hidden rows or columns at all: if it does, they lie outside the
		// selection, so the user is told to select the neighbours on both sides.
		var (i, j) = grade.FaixaDaSelecao(eixo);
		if (grade.Reexibir(eixo, i, j) == 0)
			Avisar(grade.Folha.TemOcultas(eixo)
				? (eixo == 'C' ? "Selecione as colunas dos dois lados da oculta (ou use \"Reexibir tudo\")" : "Selecione as linhas dos dois lados da oculta (ou use \"Reexibir tudo\")")
				: (eixo == 'C' ? "Não tem coluna oculta nesta aba" : "Não tem linha oculta nesta aba"));
	}

	private void ReexibirTudo()
	{
		// Uses the same bounds AoMudarSelecao treats as the last column (701) and last row
		// (99999). With +, both calls always run, and the warning appears only when both return 0.
		if (grade.Reexibir('C', 0, 701) + grade.Reexibir('L', 0, 99999) == 0)
			Avisar("Não tem linha nem coluna oculta nesta aba");
	}

	/// <summary>
	/// Each column index appears once, even when several rows of that column are selected.
	/// </summary>
	private IEnumerable<int> ColunasDaSelecao() => grade.CelulasSelecionadas().Select(x => x.c).Distinct();

	private void MontarBarraFormula()
	{
		painelFormula.BackColor = Color.FromArgb(24, 24, 26);
		foreach (var c in new Control[] { caixaNome, caixaFormula })
		{
			c.BackColor = Color.White;
			c.ForeColor = Color.Black;
			c.Font = new Font("Segoe UI", 10);
		}
		painelFormula.Controls.Add(caixaFormula);
		painelFormula.Controls.Add(lbFx);
		painelFormula.Controls.Add(caixaNome);

		// If the in-cell editor is open when the formula box gets focus, its text moves into the
		// box and the in-cell edit is cancelled, so the edit carries on in one place with the
		// caret at the end.
		caixaFormula.GotFocus += (_, _) =>
		{
			if (!grade.Editando) return;
			string texto = grade.TextoEditor;
			grade.CancelarEdicao();
			caixaFormula.Text = texto;
			caixaFormula.SelectionStart = texto.Length;
		};
		caixaFormula.KeyDown += (_, e) =>
		{
			// Enter writes the box text to the current cell; Escape reloads the stored entry and
			// drops what was typed. Both suppress the key and send focus back to the grid.
			if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; grade.DefinirEntrada(grade.LinhaAtual, grade.ColunaAtual, caixaFormula.Text); grade.Focus(); }
			else if (e.KeyCode == Keys.Escape) { e.SuppressKeyPress = true; caixaFormula.Text = grade.Folha.EntradaEm(grade.LinhaAtual, grade.ColunaAtual); grade.Focus(); }
		};
		// Ir para uma célula: digita o endereço (C9) ou o intervalo (C9:F20).
		caixaNome.KeyDown += (_, e) =>
		{
			if (e.KeyCode != Keys.Enter) return;
			e.SuppressKeyPress = true;
			// "C9:F20" splits into two addresses. Min/Max normalise the corners, so "F20:C9"
			// selects the same block. If the second part does not parse, only the first cell is
			// visited. If the first part does not parse, nothing moves but the grid still gets
			// focus.
			var partes = caixaNome.Text.Split(':');
			if (Folha.LerEndereco(partes[0], out int l1, out int c1))
			{
				if (partes.Length == 2 && Folha.LerEndereco(partes[1], out int l2, out int c2))
					grade.SelecionarIntervalo(Math.Min(l1, l2), Math.Min(c1, c2), Math.Max(l1, l2), Math.Max(c1, c2));
				else
					grade.IrPara(l1, c1);
			}
			grade.Focus();
		};
	}

	private void AoMudarSelecao()
	{
		presL = grade.LinhaAtual;
		presC = grade.ColunaAtual;
		var (l1, c1, l2, c2) = grade.Selecao;
		// When l2 is 99999 the selection is whole columns and shows column names, e.g. "C:F".
		// Otherwise, when c2 is 701 it is whole rows and shows 1-based row numbers: rows 4 to 6
		// show as "5:7". The column test comes first, so a selection reaching both limits shows
		// column names.
		string fim = l2 == 99999 ? Folha.NomeColuna(c2) : c2 == 701 ? (l2 + 1).ToString() : Folha.Endereco(l2, c2);
		string inicio = l2 == 99999 ? Folha.NomeColuna(c1) : c2 == 701 ? (l1 + 1).ToString() : Folha.Endereco(l1, c1);
		// The name box is left alone while the user is typing in it.
		if (!caixaNome.Focused)
			caixaNome.Text = l1 == l2 && c1 == c2 ? Folha.Endereco(l1, c1) : inicio + ":" + fim;
		if (!caixaFormula.Focused && !grade.Editando)
			caixaFormula.Text = grade.Folha.EntradaEm(grade.LinhaAtual, grade.ColunaAtual);

		// O visual da célula ativa
		atualizandoBarra = true;
		var estilo = grade.EstiloAtivo;
		// Only a rotation of exactly 90 counts as rotated.
		btN.Checked = estilo.Negrito; btI.Checked = estilo.Italico; btS.Checked = estilo.Sublinhado; btGirar.Checked = estilo.Rotacao == 90;
		btQuebrar.Checked = estilo.Quebrar; btReduzir.Checked = estilo.Reduzir;
		btEsq.Checked = estilo.Alinha == AlinhaH.Esquerda; btCentro.Checked = estilo.Alinha == AlinhaH.Centro; btDir.Checked = estilo.Alinha == AlinhaH.Direita;
		// The "0.#" format drops a zero decimal, so a size of 10.0 shows as 10.
		cbTamanho.Text = estilo.TamanhoReal.ToString("0.#", Valores.Br);
		// The font name is not overwritten while its combo has focus.
		if (!cbFonte.Focused) cbFonte.Text = estilo.FonteReal;
		atualizandoBarra = false;

		AtualizarSoma();

		// Quem está digitando ESTA célula agora avisa na hora. Fora disso, ao entrar numa célula marcada, mostra a
		// marca — e some sozinho. Para ver o histórico inteiro, o botão direito → "Alterações dos outros".
		var digitando = grade.Outros.FirstOrDefault(o => o.Editando && o.L == grade.LinhaAtual && o.C == grade.ColunaAtual);
		// Another user typing in this exact cell takes priority. Otherwise a change mark is shown
		// only when the active cell differs from the one stored in selAnterior and marks are
		// visible; its lines are joined with " · " to fit the single status line.
		if (digitando != null)
			Avisar("⚠ " + digitando.Nome + " está digitando nesta célula agora");
		else if ((grade.LinhaAtual, grade.ColunaAtual) != selAnterior && grade.MostrarAlteracoes
				 && grade.TextoMarca(grade.LinhaAtual, grade.ColunaAtual) is { } marca)
			Avisar(marca.Replace("\n", "  ·  "));
		selAnterior = (grade.LinhaAtual, grade.ColunaAtual);
	}

	private void AtualizarSoma()
	{
		var (l1, c1, l2, c2) = grade.Selecao;
		// A single cell with no extra selections clears the label.
		if (l1 == l2 && c1 == c2 && !grade.VariasSelecoes) { lbSoma.Text = ""; return; }
		double soma = 0; int conta = 0, tudo = 0, vistas = 0;
		foreach (var (l, c) in grade.CelulasSelecionadas())
		{
			// Stops after 200000 cells so whole-row or whole-column selections do not stall, and
			// the totals then cover only the cells visited.
			if (++vistas > 200000) break;
			// Cells with no cell object or no value are skipped. tudo counts every non-empty
			// value, while conta and soma take only doubles: 3, 5 and "x" give Soma 8, Média 4,
			// Contagem 3.
			if (grade.Folha.Celula(l, c)?.Valor is not { } v) continue;
			tudo++;
			if (v is double d) { soma += d; conta++; }
		}
		// Rounding to 10 decimals hides binary floating-point noise in the sum and average. With
		// no numeric cells, only the count is shown; with nothing at all, the label is cleared.
		lbSoma.Text = conta > 0
			? "Soma: " + Valores.Geral(Math.Round(soma, 10)) + "    Média: " + Valores.Geral(Math.Round(soma / conta, 10)) + "    Contagem: " + tudo
			: tudo > 0 ? "Contagem: " + tudo : "";
	}

	private void MontarStatus()
	{
		this.status.Renderer = new RendererEscuro();
		this.status.BackColor = Color.FromArgb(30, 30, 32);
		status.Items.AddRange(new ToolStripItem[] { lbNome, new ToolStripStatusLabel("  "), lbSalvo, new ToolStripStatusLabel("   "), lbPessoas, lbAviso, new ToolStripStatusLabel("   "), lbSoma, new ToolStripStatusLabel("   ") });

		// Zoom: botões − / + e o campo com o nº entre eles.
		var bMenos = new ToolStripButton("−") { ForeColor = Color.White, ToolTipText = "Diminuir o zoom (Ctrl + roda do mouse)" };
		var bMais = new ToolStripButton("+") { ForeColor = Color.White, ToolTipText = "Aumentar o zoom (Ctrl + roda do mouse)" };
		const int zoomPasso = 25;                  // % por clique de botão
		// The width is 70 at px 16 and scales in proportion to px.
		var cbZoom = new ToolStripComboBox { AutoSize = false, Width = (int)(70 * px / 16f),
			DropDownStyle = ComboBoxStyle.DropDown, FlatStyle = FlatStyle.Flat, MaxDropDownItems = 12,
			ToolTipText = "Zoom: escolha na lista ou digite um valor de 10 a 400 e aperte Enter (Ctrl + roda do mouse também)",
			BackColor = Color.FromArgb(48, 48, 52), ForeColor = Color.White, Text = "100%" };
		foreach (int v in new[] { 10, 25, 40, 50, 75, 90, 100, 125, 150, 200, 300, 400 })
			cbZoom.Items.Add(v + "%");
		// Raised while the application itself sets the zoom or the combo text, so
		// SelectedIndexChanged returns instead of applying the zoom again.
		bool mostrandoZoom = false;                // quando a atualização é do aplicativo (não o usuário)
		cbZoom.SelectedIndexChanged += (_, _) =>
		{
			if (mostrandoZoom || ZoomDoTexto(cbZoom.Text) is not double z) return;
			mostrandoZoom = true; try { grade.Zoom = (float)(z / 100); } finally { mostrandoZoom = false; }
			this.ActiveControl = grade;            // o campo não fica com o foco
		};
		cbZoom.KeyDown += (_, e) =>
		{
			if (e.KeyCode != Keys.Enter) return;
			e.SuppressKeyPress = true;
			if (ZoomDoTexto(cbZoom.Text) is double z)
			{
				// The typed value is compared with the current zoom rounded to a whole percent.
				// When they match, only focus moves back to the grid.
				if (Math.Round(grade.Zoom * 100) == z)
				{
					this.ActiveControl = grade;
				}
				else
				{
					mostrandoZoom = true; try { grade.Zoom = (float)(z / 100); } finally { mostrandoZoom = false; }
					this.ActiveControl = grade;    // o campo não fica com o foco
				}
			}
			// Always runs, even when the text did not parse, so the combo ends up showing the
			// actual zoom.
			AoMudarZoom();                         // reescreve o texto pelo zoom real ou desfaz o que não é número
		};
		cbZoom.LostFocus += (_, _) => AoMudarZoom();
		// SelectAll is queued with BeginInvoke so it runs after the current focus handling has
		// finished.
		cbZoom.GotFocus += (_, _) => BeginInvoke(new Action(() => cbZoom.SelectAll()));
		// Each click changes the zoom by 25 points, clamped to 10–400: from 30% the minus button
		// gives max(10, 5) = 10%, and from 390% plus gives 400%.
		bMenos.Click += (_, _) => grade.Zoom = Math.Max(10, grade.Zoom * 100 - zoomPasso) / 100f;
		bMais.Click += (_, _) => grade.Zoom = Math.Min(400, grade.Zoom * 100 + zoomPasso) / 100f;
		grade.ZoomMudou += AoMudarZoom;
		status.Items.AddRange(new ToolStripItem[] { bMenos, cbZoom, bMais });
		// The saved zoom is applied after ZoomMudou is hooked up, so a change the grid reports
		// reaches the combo text.
		grade.Zoom = zoomSalvo;

		void AoMudarZoom()
		{
			mostrandoZoom = true;
			try { cbZoom.Text = Math.Round(grade.Zoom * 100) + "%"; } finally { mostrandoZoom = false; }
		}
	}

	private void MontarMenuDaGrade()
	{
		var menu = new ContextMenuStrip { Renderer = new RendererEscuro(), BackColor = Color.FromArgb(30, 30, 32) };
		// Each item's Tag holds the AlvoMenu targets it applies to. The menu, with those tags, is
		// passed to FiltrarMenuDaGrade when it opens.
		var cs = new[] { AlvoMenu.Celula, AlvoMenu.Linha, AlvoMenu.Coluna };
		Opcao("Recortar (Ctrl+X)", grade.Recortar, cs);
		Opcao("Copiar (Ctrl+C)", grade.Copiar, cs);
		Opcao("Colar (Ctrl+V)", grade.Colar, cs);
		Opcao("Colar valores (Ctrl+Shift+V)", () => grade.Colar(true), cs);
		var colarEspecial = new ToolStripMenuItem("Colar especial") { ForeColor = Color.White, Tag = cs };
		colarEspecial.DropDown.BackColor = Color.FromArgb(30, 30, 32);
		AdicionarOpcoesDeColagem(colarEspecial.DropDownItems);
		menu.Items.Add(colarEspecial);
		Opcao("Inserir células copiadas", InserirCopiadas, cs);
		Separador(cs);
		Opcao("Inserir linha acima", () => InserirLinhas(true), new[] { AlvoMenu.Celula, AlvoMenu.Linha });
		Opcao("Inserir linha abaixo", () => InserirLinhas(false), new[] { AlvoMenu.Linha });
		Opcao("Inserir coluna à esquerda", () => InserirColunas(true), new[] { AlvoMenu.Celula, AlvoMenu.Coluna });
		Opcao("Inserir coluna à direita", () => InserirColunas(false), new[] { AlvoMenu.Coluna });
		Opcao("Excluir linha(s)", ExcluirLinhas, new[] { AlvoMenu.Celula, AlvoMenu.Linha });
		Opcao("Excluir coluna(s)", ExcluirColunas, new[] { AlvoMenu.Celula, AlvoMenu.Coluna });
		Separador(cs);
		Opcao("Inserir cliente aqui…", () => InserirCadastro(TipoCadastro.Cliente), cs);
		Opcao("Inserir produto aqui…", () => InserirCadastro(TipoCadastro.Produto), cs);
		Separador(cs);
		// An array with a single element: the default AlvoMenu value.
		Opcao("Preencher para baixo (Ctrl+D)", grade.PreencherAbaixo, new AlvoMenu[1]);
		Opcao("Apagar o conteúdo (Delete)", grade.Limpar, cs);
		Opcao("Limpar a formatação", LimparFormatacao, cs);
		Opcao("Limpar tudo (conteúdo e visual)", grade.LimparTudo, cs);
		Separador(cs);
		Opcao("Ajustar a largura da coluna", grade.AjustarLargura, new[] { AlvoMenu.Celula, AlvoMenu.Coluna });
		Opcao("Ajustar a altura da linha", grade.AjustarAltura, new[] { AlvoMenu.Celula, AlvoMenu.Linha });
		Separador(cs);
		Opcao("Classificar de A a Z", () => Classificar(true), new[] { AlvoMenu.Celula, AlvoMenu.Coluna });
		Opcao("Classificar de Z a A", () => Classificar(false), new[] { AlvoMenu.Celula, AlvoMenu.Coluna });
		Opcao("Pincel de formatação", AlternarPincel, new AlvoMenu[1]);
		Opcao("Formatação condicional…", GerenciarRegras, cs);
		Separador(cs);
		Opcao("Ocultar", () => Ocultar('C'), new[] { AlvoMenu.Coluna });
		Opcao("Reexibir", () => Reexibir('C'), new[] { AlvoMenu.Coluna });
		Opcao("Ocultar", () => Ocultar('L'), new[] { AlvoMenu.Linha });
		Opcao("Reexibir", () => Reexibir('L'), new[] { AlvoMenu.Linha });
		Separador(new[] { AlvoMenu.Linha, AlvoMenu.Coluna });
		// O rastro de quem mexeu em cada célula
		var series = new ToolStripMenuItem("Alterações dos outros") { ForeColor = Color.White, Tag = cs };
		series.DropDown.BackColor = Color.FromArgb(30, 30, 32);
		// Declared early because its own click handler calls AtualizarMarcasDoMenuDeAlteracoes,
		// which reads ver.
		ToolStripMenuItem ver = null!;
		var quem = Item("Quem alterou esta célula?", (_, _) => QuemAlterou(), null);
		var marcar = Item("Marcar o que os outros alteraram hoje", (_, _) => MarcarAlteracoesDeHoje(), null);
		ver = Item("Mostrar as marcas (borda colorida na célula)", (_, _) => { grade.MostrarAlteracoes = !grade.MostrarAlteracoes; AtualizarMarcasDoMenuDeAlteracoes(); }, null);
		var limpar = Item("Limpar as marcas", (_, _) => grade.LimparMarcas(), null);
		series.DropDownItems.AddRange(new ToolStripItem[] { quem, marcar, new ToolStripSeparator(), ver, limpar });
		// The check mark is refreshed each time the submenu opens, so it matches MostrarAlteracoes
		// even if that changed elsewhere.
		series.DropDownOpening += (_, _) => AtualizarMarcasDoMenuDeAlteracoes();
		menu.Items.Add(series);
		IconesMenuFolha.Aplicar(menu.Items, px);

		grade.MouseDown += (_, e) =>
		{
			// A right-click with a one-cell selection re-selects the current cell through IrPara.
			// A larger or multiple selection is left unchanged.
			if (e.Button == MouseButtons.Right && !grade.VariasSelecoes && grade.Selecao is var (s1, t1, s2, t2) && s1 == s2 && t1 == t2)
				grade.IrPara(grade.LinhaAtual, grade.ColunaAtual);   // com uma seleção maior, o menu age sobre ela inteira
		};
		// This handler is added before the filter, so it can cancel the menu when there is no
		// connection.
		menu.Opening += (_, e) => { if (semConexao) e.Cancel = true; };
		menu.Opening += (_, _) => FiltrarMenuDaGrade(menu);
		grade.ContextMenuStrip = menu;

		// Wraps the action in a click handler, tags the item with its targets and adds it to the
		// menu in call order.
		void Opcao(string texto, Action acao, AlvoMenu[] alvos) { var it = Item(texto, (_, _) => acao()); it.Tag = alvos; menu.Items.Add(it); }

		void Separador(AlvoMenu[] alvos) => menu.Items.Add(new ToolStripSeparator { Tag = alvos });

		void AtualizarMarcasDoMenuDeAlteracoes() => ver.Checked = grade.MostrarAlteracoes;
	}

	private void MontarAbas()
	{
		abasBar.Escolheu += id => AbrirAba(id);
		abasBar.Nova += NovaAba;
		abasBar.PediuRenomear += id => RenomearAba(id);
		abasBar.PediuMenu += (id, p) =>
		{
			// A new menu is built for every request. i is -1 when the id is not in abas, which
			// disables both move items.
			int i = abas.FindIndex(x => x.Id == id);
			var m = new ContextMenuStrip { Renderer = new RendererEscuro(), BackColor = Color.FromArgb(30, 30, 32) };
			m.Items.Add(Item("Renomear…", (_, _) => RenomearAba(id), null));
			m.Items.Add(Item("Nova aba", (_, _) => NovaAba(), null));
			m.Items.Add(new ToolStripSeparator());
			var esq = Item("Mover para a esquerda", (_, _) => MoverAba(id, -1), null);
			var dir = Item("Mover para a direita", (_, _) => MoverAba(id, +1), null);
			esq.Enabled = i > 0; dir.Enabled = i >= 0 && i < abas.Count - 1;
			m.Items.Add(esq); m.Items.Add(dir);
			m.Items.Add(new ToolStripSeparator());
			var ex = Item("Excluir esta aba…", (_, _) => ExcluirAba(id), null);
			// Deleting is disabled when it is the only tab.
			ex.Enabled = abas.Count > 1;
			m.Items.Add(ex);
			// Disposal is queued with BeginInvoke so it happens after the Closed event has
			// finished.
			m.Closed += (_, _) => BeginInvoke(new Action(m.Dispose));
			m.Show(abasBar, p);
		};
	}

	private void Avisar(string texto, (int L, int C)? celula = null)
	{
		lbAviso.Text = texto;
		avisoCelula = celula;
		// The label works as a link only when a cell is given, and its link colours match the
		// normal text, so only a hover underline shows it.
		lbAviso.IsLink = celula != null;
		lbAviso.LinkColor = lbAviso.ActiveLinkColor = lbAviso.VisitedLinkColor = lbAviso.ForeColor;
		lbAviso.LinkBehavior = LinkBehavior.HoverUnderline;
		lbAviso.ToolTipText = celula != null ? "Clique para ir até " + Folha.Endereco(celula.Value.L, celula.Value.C) : "";
		// The message stays 12 seconds when it points to a cell and 8 seconds otherwise, with the
		// end time kept in avisoAte.
		avisoAte = DateTime.Now.AddSeconds(celula != null ? 12 : 8);
		timerAviso.Start();
	}

	private void MostrarSalvando()
	{
		// With no banco, the count is taken as 0 and the label is left unchanged.
		if ((banco?.Pendentes ?? 0) > 0) lbSalvo.Text = "Salvando…";
	}

	private void AtualizarTitulo()
	{
		string nomeAba = abas.FirstOrDefault(x => x.Id == idAba)?.Nome ?? "";
		// Gives, for example, "Folder  ›  Tab", or just the folder name when the tab has no name.
		lbNome.Text = nomePasta + (nomeAba.Length > 0 ? "  ›  " + nomeAba : "");
	}

	private void AbrirPasta(int pasta, int? aba = null)
	{
		// A folder already open in another live TelaFolha is not opened again; the user may jump
		// to that one instead.
		var outra = telasAbertas.FirstOrDefault(x => !ReferenceEquals(x, this) && !x.IsDisposed && x.EstaCom(pasta));
		if (outra != null)
		{
			if (MessageBox.Show($"A planilha \"{outra.nomePasta}\" já está aberta {outra.OndeEsta()}.\n\nA mesma planilha não abre em duas guias. Ir para lá?",
					"Planilha", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
				outra.MostrarOndeEsta();
			return;
		}

		EstadoPasta estado;
		// If reading the state fails, the error is shown and nothing on this form has changed yet.
		try { estado = BancoFolha.Estado(pasta); }
		catch (Exception ex) { MessageBox.Show("Não consegui abrir a planilha:\n\n" + ex.Message, "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
		if (estado == null || estado.Excluida || estado.Abas.Count == 0)
		{
			MessageBox.Show("Essa planilha não existe mais (foi excluída?).", "Planilha");
			AtualizarLista();
			return;
		}
		// Snapshot of the current folder and panel state, restored below if the tab does not open.
		var (pastaAntes, nomeAntes, versaoAntes, abasAntes, abaAntes) = (idPasta, nomePasta, versaoPasta, abas, idAba);
		bool inicioAntes = painelInicio.Visible, editorAntes = painelEditor.Visible;
		PararSincronia(true);
		idPasta = pasta;
		nomePasta = estado.Nome;
		versaoPasta = estado.Versao;
		abas = estado.Abas;
		idAba = 0;
		painelInicio.Visible = false;
		timerLista.Stop();
		painelEditor.Visible = true;
		// Opens the requested tab when it belongs to this folder, otherwise the first one.
		AbrirAba(aba.HasValue && abas.Any(x => x.Id == aba.Value) ? aba.Value : abas[0].Id);
		// If the tab did not open, the previous folder is put back as it was.
		if (idAba == 0)
		{
			// Stops whatever sync the failed attempt may have started before putting the old state
			// back; the list timer restarts only if the start panel was showing.
			PararSincronia(true);
			(idPasta, nomePasta, versaoPasta, abas, idAba) = (pastaAntes, nomeAntes, versaoAntes, abasAntes, abaAntes);
			painelInicio.Visible = inicioAntes;
			painelEditor.Visible = editorAntes;
			if (inicioAntes) timerLista.Start();
			else IniciarSincronia();
		}
	}

	private void AbrirAba(int id)
	{
		// Commits any pending cell edit before switching tabs.
		grade.ConfirmarSeEditando();
		PararSincronia(true);
		Cursor = Cursors.WaitCursor;
		try
		{
			// banco and idAba are assigned only after Carregar succeeds, so a failure leaves both
			// as they were.
			var novo = new BancoFolha(id, idPasta);
			var folha = novo.Carregar();
			banco = novo;
			idAba = id;
			semConexao = false;
			grade.Carregar(folha);
			abasBar.Definir(abas, idAba);
			AtualizarTitulo();
			lbSalvo.Text = "✓ Aberta";
			lbPessoas.Text = "";
			IniciarSincronia();
			grade.Focus();
		}
		catch (Exception ex)
		{
			// On failure, sync restarts for whatever was open before.
			IniciarSincronia();
			MessageBox.Show("Não consegui abrir a aba:\n\n" + ex.Message, "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		finally { Cursor = Cursors.Default; }
	}

	private void NovaAba()
	{
		// Does nothing when no folder is open.
		if (idPasta == 0) return;
		try
		{
			// The new name is built from the existing tab names; the list is reloaded before the
			// new tab is opened.
			int novoId = BancoFolha.CriarAba(idPasta, BancoFolha.NomeNovaAba(abas.Select(a => a.Nome)));
			RecarregarAbas();
			AbrirAba(novoId);
		}
		catch (Exception ex) { MessageBox.Show("Não consegui criar a aba: " + ex.Message, "Planilha"); }
	}
}
