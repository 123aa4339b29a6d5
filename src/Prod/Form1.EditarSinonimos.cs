/*
 * Edits a product's list of synonyms, either as a borderless dialog or, after Embutir, as a child
 * panel inside another form. Static helpers convert the list to and from JSON for storage. The
 * constructor builds the controls, places them with Arrumar, seeds the list, and wires the events.
 * Adicionar, Remover, SugerirComIA and double-click all change the ListBox and set mudou. In
 * dialog mode Salvar copies the items into Sinonimos and closes with OK. In embedded mode the same
 * instance is reused through Recomecar and Preparar, and the host reads the result through
 * ListaAtual.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Windows.Forms;

namespace BrinoNor.Prod
{
	/// <summary>Editor dos sinônimos do produto — as palavras com que o cliente pode pedir o mesmo item que está no cadastro.</summary>
	public sealed class EditarSinonimos : Form
	{
		/// <summary>A lista em JSON: ["PÃO FRANCÊS","PAO FRANCES"].</summary>
		public static string ParaJson(IEnumerable<string> itens)
		// Escape “relaxado”: sem isto o JSON sai com \uXXXX no lugar dos acentos.
		=> JsonSerializer.Serialize(itens.ToList(), OpcoesJson);
		/// <summary>
		/// Built once and shared by every ParaJson call.
		/// </summary>
		private static readonly JsonSerializerOptions OpcoesJson = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary>Lê o que está gravado; vazio ou inválido vira lista vazia.</summary>
		public static List<string> DeJson(object valor)
		{
			// A null or DBNull value returns an empty list without trying to parse.
			if (valor == null || valor == DBNull.Value) return new List<string>();
			try
			{
				// The stored JSON text null deserializes to null, which is replaced by an empty
				// list. Malformed text throws and is caught, so "[\"PAO\"]" becomes ["PAO"] and
				// "abc" becomes an empty list.
				var texto = Convert.ToString(valor) ?? "[]";
				return JsonSerializer.Deserialize<List<string>>(texto) ?? new List<string>();
			}
			catch (Exception) { return new List<string>(); }
		}

		private readonly ListBox lista = new ListBox();
		private readonly TextBox txtNovo = new TextBox();
		private readonly Button btAdd = new Button { Text = "Adicionar" };
		private readonly Button btRemover = new Button { Text = "Remover" };
		private readonly Button btSalvar = new Button { Text = "Salvar" };
		private readonly Button btCancelar = new Button { Text = "Cancelar" };
		private readonly Button btIA = new Button { Text = "Sugerir (IA)" };
		private readonly Button btLote = new Button { Text = "Todos os vazios (IA)..." };
		private readonly Panel painel = new Panel();
		private readonly Label titulo = new Label();
		private readonly Label dica = new Label();

		/// <summary>O produto em questão — para a IA saber sobre o quê está pedindo.</summary>
		private string nomeProd;
		/// <summary>
		/// The unit is sent to SinonimosIA.SugerirUm together with the name.
		/// </summary>
		private string unidadeProd;
		/// <summary>
		/// Set by adding, removing, suggestions and any double-click, and cleared only by
		/// Recomecar. Preparar checks it so that a list the user emptied on purpose is not refilled
		/// with the product name.
		/// </summary>
		private bool mudou;

		/// <summary>True se a lista foi alterada nesta sessão.</summary>
		public bool Mudou => mudou;

		/// <summary>O resultado: a lista já apurada (sem repetição).</summary>
		public List<string> Sinonimos { get; private set; } = new List<string>();

		public EditarSinonimos(string nomeProduto, List<string> atuais, string unidade = "")
		{
			nomeProd = nomeProduto.Trim();
			unidadeProd = unidade;
			Text = "Sinônimos";
			StartPosition = FormStartPosition.CenterParent;
			// With no border, the panel is inset 2 px inside a form whose BackColor is Tela.Azul.
			// This leaves a 2-pixel blue frame around the dialog.
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			painel.BackColor = Tela.FundoPainel;
			Controls.Add(painel);

			titulo.Text = "SINÔNIMOS — " + nomeProduto;
			titulo.ForeColor = Color.White;
			titulo.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			titulo.AutoSize = false;
			titulo.AutoEllipsis = true;
			dica.Text = "Escreva como o cliente pode pedir (com ou sem acento, no singular, abreviado...). Um por linha na lista. Duplo clique num item leva ele para a caixa de baixo para corrigir.";
			dica.ForeColor = Tela.TextoSuave;
			dica.Font = new Font("Segoe UI", 9f);
			lista.BackColor = Tela.FundoCampo;
			lista.ForeColor = Color.White;
			lista.BorderStyle = BorderStyle.FixedSingle;
			lista.Font = new Font("Segoe UI", 11f);
			lista.IntegralHeight = false;
			lista.SelectionMode = SelectionMode.One;
			txtNovo.Font = new Font("Segoe UI", 11f);
			txtNovo.BackColor = Color.White;
			txtNovo.BorderStyle = BorderStyle.FixedSingle;
			foreach (var b in new[] { btAdd, btRemover, btIA, btLote, btSalvar, btCancelar }) b.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
			// Sets the standalone layout: a 600×600 client area with the title and the
			// Salvar/Cancelar buttons visible.
			Arrumar(false);
			foreach (var c in new Control[] { titulo, dica, lista, txtNovo, btAdd, btRemover, btIA, btLote, btSalvar, btCancelar }) painel.Controls.Add(c);
			BackColor = Tela.Azul;
			Tela.EstilizarBotao(btAdd, Tela.Azul);
			Tela.EstilizarBotao(btRemover, Tela.Vermelho);
			Tela.EstilizarBotao(btIA, Tela.Azul);
			Tela.EstilizarBotao(btLote, Tela.Azul);
			new ToolTip().SetToolTip(btIA, "Pede ao Google sugestões de sinônimos para este produto.\nEntram na lista para você conferir; só vale ao clicar em Salvar.");
			new ToolTip().SetToolTip(btLote, "Pede ao Google os sinônimos de TODOS os produtos que estão sem lista e já grava no banco.\nQuem já tem sinônimos não é alterado.");
			Tela.EstilizarBotao(btSalvar, Tela.Verde);
			Tela.EstilizarBotao(btCancelar);
			// Esc clicks Cancelar, which closes the dialog with DialogResult.Cancel.
			CancelButton = btCancelar;
			KeyPreview = true;

			var iniciais = atuais.Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
			// Blank entries are dropped. If nothing is left and the name is not blank, the
			// trimmed, upper-cased name becomes the first item, so "Pão francês" gives "PÃO
			// FRANCÊS". Seeding the list this way does not set mudou.
			if (iniciais.Count == 0 && !string.IsNullOrWhiteSpace(nomeProduto)) iniciais.Add(nomeProduto.Trim().ToUpper());
			foreach (var s in iniciais) lista.Items.Add(s);

			btAdd.Click += (s, e) => Adicionar();
			// SuppressKeyPress stops the Enter key from also reaching the TextBox after the item
			// is added.
			txtNovo.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; Adicionar(); } };
			btRemover.Click += (s, e) => Remover();
			btIA.Click += async (s, e) => await SugerirComIA();
			btLote.Click += async (s, e) =>
			{
				// Both AI buttons stay disabled while the batch run is going, and finally
				// re-enables them even if it throws. PreencherVazios receives the hosting form
				// when the editor is embedded, or this dialog otherwise.
				btLote.Enabled = btIA.Enabled = false;
				try { await SinonimosIA.PreencherVazios(TopLevelControl ?? this); }
				finally { btLote.Enabled = btIA.Enabled = true; }
			};
			lista.KeyDown += (s, e) => { if (e.KeyCode == Keys.Delete) Remover(); };
			// Moves the selected item into the text box for correction. Adding it again puts it at
			// the end of the list, upper-cased.
			lista.DoubleClick += (s, e) =>
			{
				if (lista.SelectedItem == null) return;
				txtNovo.Text = lista.SelectedItem.ToString();
				lista.Items.Remove(lista.SelectedItem);
				txtNovo.Focus();
				txtNovo.SelectAll();
			};
			// This second handler marks the list as changed on every double-click.
			lista.DoubleClick += (s, e) => mudou = true;

			btSalvar.Click += (s, e) =>
			{
				Adicionar(); // se ainda houver algo digitado, entra na lista
				// Takes the items in display order.
				Sinonimos = lista.Items.Cast<object>().Select(o => o.ToString()).ToList();
				DialogResult = DialogResult.OK;
			};
			btCancelar.Click += (s, e) => DialogResult = DialogResult.Cancel;
			Shown += (s, e) => txtNovo.Focus();
		}

		/// <summary>
		/// Stacks the controls from top to bottom using the running y offset. Standalone, the panel
		/// is 596×596 with larg 564. Embedded, it is 940×546 with larg 908 and no title.
		/// </summary>
		private void Arrumar(bool embutido)
		{
			var L = embutido ? 940 : 600;
			var A = embutido ? 546 : 600;
			if (!embutido) ClientSize = new Size(L, A);
			painel.Bounds = embutido ? new Rectangle(0, 0, L, A)
									 : new Rectangle(2, 2, L - 4, A - 4);
			var larg = painel.Width - 32;
			int y = 12;
			titulo.Visible = !embutido;
			if (!embutido) { titulo.SetBounds(16, y, larg, 28); y += 34; }
			dica.SetBounds(16, y, larg, 40);
			y += 46;
			// A lista ganha todo o espaço que sobrar: é nela que o operador passa o olho procurando o que quer.
			var reservaCaixa = embutido ? 0 : 56;
			// The list gets whatever height is left after the rows below it. Standalone: 596 − 92
			// − 12 − 40 − 10 − 44 − 10 − 56 = 332. Embedded: 546 − 58 − 12 − 40 − 10 − 44 − 10 − 0
			// = 372.
			var altLista = painel.Height - y - 12 - 40 - 10 - 44 - 10 - reservaCaixa;
			lista.SetBounds(16, y, larg, altLista);
			y += altLista + 12;
			btAdd.SetBounds(16 + larg - 160, y, 160, 38);
			txtNovo.SetBounds(16, y + 3, larg - 170, 32);
			y += 50;
			btRemover.SetBounds(16, y, 140, 42);
			btIA.SetBounds(164, y, 170, 42);
			// The width is capped so the button ends at the right margin. Standalone, larg 564
			// gives 238 and the button ends at x 580. Embedded, the width is 250.
			btLote.SetBounds(342, y, Math.Min(250, larg - 326), 42);
			y += 52;
			btSalvar.Visible = btCancelar.Visible = !embutido;
			if (!embutido)
			{
				btCancelar.SetBounds(16 + larg - 140, y, 140, 42);
				// Salvar sits just left of Cancelar, and both are right-aligned on the last row.
				btSalvar.SetBounds(16 + larg - 290, y, 140, 42);
			}
		}

		/// <summary>Prepara o editor para ficar embutido em outro painel, sem título nem Salvar/Cancelar.</summary>
		public void Embutir()
		{
			// TopLevel false lets a host add the editor to its own Controls. With Salvar and
			// Cancelar hidden, ListaAtual takes the place of Sinonimos as the way to read the
			// result.
			TopLevel = false;
			FormBorderStyle = FormBorderStyle.None;
			BackColor = Tela.FundoPainel;
			CancelButton = null;
			AcceptButton = null;
			KeyPreview = false;
			Arrumar(true);
		}

		/// <summary>A lista atual, já apurada porque a caixa pode ter algo digitado que ainda não virou item.</summary>
		public List<string> ListaAtual() { Adicionar(); return lista.Items.Cast<object>().Select(o => o.ToString()).ToList(); }

		/// <summary>Recoloca nome+unidade de um produto novo na mesma janela, já aberta.</summary>
		public void Preparar(string nomeProduto, string unidade)
		{
			nomeProd = nomeProduto.Trim();
			unidadeProd = unidade;
			// The name is added only to an empty list that the user has not touched. For example,
			// Recomecar followed by Preparar("Leite", "L") leaves ["LEITE"].
			if (lista.Items.Count == 0 && !mudou && nomeProd.Length > 0) lista.Items.Add(nomeProd.ToUpper());
		}

		/// <summary>Zera a lista antes de botar um produto novo.</summary>
		public void Recomecar()
		{
			// Call this before Preparar when switching products, so that Preparar's seeding
			// condition holds again.
			lista.Items.Clear();
			txtNovo.Clear();
			mudou = false;
		}

		private void Adicionar()
		{
			var s = txtNovo.Text.Trim();
			// The box is cleared first, so empty input simply returns. mudou is set even when the
			// text turns out to be a duplicate.
			txtNovo.Clear();
			if (s.Length == 0) return;
			mudou = true;
			foreach (var i in lista.Items)
				if (string.Equals(i.ToString(), s, StringComparison.CurrentCultureIgnoreCase)) return; // não repete
			lista.Items.Add(s.ToUpper());
			// Scrolls so the newest item is visible.
			lista.TopIndex = Math.Max(0, lista.Items.Count - 1);
		}

		private async System.Threading.Tasks.Task SugerirComIA()
		{
			if (nomeProd.Length == 0) return;
			// The button's caption is saved here and restored in finally, whether or not the
			// request succeeds.
			var antes = btIA.Text;
			btIA.Enabled = false;
			btIA.Text = "Pensando...";
			try
			{
				var novos = await SinonimosIA.SugerirUm(nomeProd, unidadeProd);
				// Suggestions are added as returned, without upper-casing, and duplicates are
				// skipped with the same case-insensitive test. Any exception is shown as a warning
				// instead of being raised.
				if (novos.Count > 0) mudou = true;
				foreach (var s in novos)
					if (!lista.Items.Cast<object>().Any(i => string.Equals(i.ToString(), s, StringComparison.CurrentCultureIgnoreCase)))
						lista.Items.Add(s);
			}
			catch (Exception ex) { MessageBox.Show(ex.Message, "Sinônimos com IA", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
			finally { btIA.Text = antes; btIA.Enabled = true; }
		}

		private void Remover()
		{
			var i = lista.SelectedIndex;
			if (i < 0) return;
			mudou = true;
			lista.Items.RemoveAt(i);
			// Keeps the selection at the same position, or on the new last item, so repeated
			// Delete presses remove items one after another. Removing index 4 of 5 selects index
			// 3.
			if (lista.Items.Count > 0) lista.SelectedIndex = Math.Min(i, lista.Items.Count - 1);
		}
	}
}
