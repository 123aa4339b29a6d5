/*
 * Edits the print settings (header type, contacts, messages, font sizes, logo) of either the
 * normal or the thermal printer, chosen by the constructor flag. Load copies the stored config
 * into the controls, then wires their change events to a 250 ms timer that rebuilds a preview of a
 * sample document. The preview puts the on-screen values into ConfigDoc.Previa only while the
 * image is generated. Saving writes the read values onto the live config object by reflection and
 * restores the old values if persisting fails.
 */
using BrinoNor.Impressao;

namespace BrinoNor.Conf;

/// <summary>Preview WYSIWYG: configura página/cabeçalho/contatos, com miniatura do documento atualizando ao lado.</summary>
public partial class Visualização : Form
{
	private bool ImpressaoNormal { get; set; } = true;

	/// <summary>
	/// Stays true until Load has filled every control, so the programmatic changes made there do
	/// not schedule previews.
	/// </summary>
	private bool Carregando = true;
	/// <summary>
	/// Each change restarts this timer, so the preview is rebuilt once, 250 ms after the last
	/// change.
	/// </summary>
	private readonly System.Windows.Forms.Timer TimerPrevia = new() { Interval = 250 };

	public Visualização(bool _ImpressaoNormal)
	{
		InitializeComponent();
		this.ImpressaoNormal = _ImpressaoNormal;
		Tela.EstilizarDialogo(this, BtSalvar, BtCanelar, Tela.Azul, false, true);
		Tela.EstilizarBotao(BtCaminhoLogo);
		Tela.EstilizarBotao(BtTirarLogo);
		LbSub.Text = ImpressaoNormal
			? "Impressora normal (A4 e A5) — também vale para os PDFs e as fotos"
			: "Impressora térmica (cupom)";
		// A largura do papel só vale para papel normal; o máximo de produtos só para a térmica.
		UpDonwLarguraPapel.Enabled = ImpressaoNormal;
		UpDownMaxProdTermica.Enabled = !ImpressaoNormal;
		// Stopping first makes each burst of changes produce one rebuild instead of one every 250
		// ms.
		TimerPrevia.Tick += (_, _) => { TimerPrevia.Stop(); AtualizarPrevia(); };
		// The last preview bitmap is otherwise only disposed when AtualizarPrevia replaces it.
		Disposed += (_, _) => { TimerPrevia.Dispose(); PicPrevia.Image?.Dispose(); };
	}

	private void Visualização_Load(object sender, EventArgs e)
	{
		DadosImpressao cfg = ImpressaoNormal ? ConfigImpr.ImprNormal : ConfigImpr.ImprTermica;

		// Items must exist before the saved Uf is matched below; a Uf not in the list leaves
		// nothing selected.
		CbUf.Items.AddRange(Global.ListUf.Select(x => x.Nome).ToArray());
		// Any value other than LogoNome or Logo selects the name-only button.
		switch (cfg.TipoCabeçario)
		{
			case TipoCabeçario.LogoNome:
				RbLogoNome.Checked = true;
				break;
			case TipoCabeçario.Logo:
				RbLogo.Checked = true;
				break;
			default:
				RbNome.Checked = true;
				break;
		}
		TxtNome.Text = cfg.Nome;
		TxtMsgSuperior.Text = cfg.MsgSuperior;
		// "A\r\nB" becomes "A\nB" and then "A\r\nB" on Windows, so the multiline box shows real
		// line breaks; Ler strips the \r again.
		TxtMsgInferior.Text = cfg.MsgInferior.Replace("\r", "").Replace("\n", Environment.NewLine);
		TxtLgdr.Text = cfg.Ender;
		TxtBairro.Text = cfg.Bairro;
		TxtMunicipio.Text = cfg.Municipio;
		TxtEmail.Text = cfg.Email;
		if (CbUf.Items.Contains(cfg.Uf)) CbUf.SelectedItem = cfg.Uf;

		// Clamped to each box's range, e.g. a stored FontNome of 24 shows as 20, and saving would
		// then write 20.
		Valor(UpDownMaxProdTermica, cfg.MaxProdTermica);
		Valor(UpDonwCabeçario, cfg.FontCabeçario);
		Valor(UpDonwNome, cfg.FontNome);
		Valor(UpDownClientes, cfg.FontCliente);
		Valor(UpDownLimiteLogo, cfg.LimiteLogo);
		if (ImpressaoNormal)
		{
			// Paper width lives in a separate settings object and is saved by its own call in
			// BtSalvar_Click; in thermal mode the box keeps its designer value and is disabled.
			Valor(UpDonwLarguraPapel, ConfigImpr.TpImpr_Ter_A4_A5.LarguraPapel_A4);
		}

		TxtCel_1.Text = cfg.Cel_1;
		TxtCel_2.Text = cfg.Cel_2;
		TxtCel_3.Text = cfg.Cel_3;
		TxtMostarFrente_1.Text = cfg.MostrarFrenteCel_1;
		TxtMostarFrente_2.Text = cfg.MostrarFrenteCel_2;
		TxtMostarFrente_3.Text = cfg.MostrarFrenteCel_3;
		// A logo path whose file no longer exists is shown as empty.
		TxtCaminhoLogo.Text = File.Exists(cfg.PathLogo) ? cfg.PathLogo : "";

		// A cada mudança, atualiza a miniatura ao lado (depois de uma pausinha, pra não refazer a cada tecla).
		foreach (Control o in new Control[] { TxtNome, TxtMsgSuperior, TxtMsgInferior, TxtLgdr, TxtBairro, TxtMunicipio, TxtEmail, TxtCel_1, TxtCel_2, TxtCel_3, TxtMostarFrente_1, TxtMostarFrente_2, TxtMostarFrente_3, CbUf })
		{
			o.TextChanged += (_, _) => AgendarPrevia();
		}
		// The paper-width and thermal-maximum boxes are not in this list, so changing them does
		// not reschedule the preview.
		foreach (NumericUpDown n in new NumericUpDown[] { UpDonwNome, UpDownClientes, UpDonwCabeçario, UpDownLimiteLogo })
		{
			n.ValueChanged += (_, _) => AgendarPrevia();
		}
		foreach (RadioButton rb in new[] { RbLogoNome, RbLogo, RbNome })
		{
			// CheckedChanged fires on both the button being cleared and the one being checked; the
			// filter schedules once per switch.
			rb.CheckedChanged += (_, _) => { if (rb.Checked)AgendarPrevia(); };
		}
		// Cleared only after every value and handler is set; the first preview is drawn at once
		// instead of waiting for the timer.
		Carregando = false;
		AtualizarPrevia();
	}

	/// <summary>Deixa o valor no mínimo/máximo do campo (a config gravada pode estar fora do range).</summary>
	private static void Valor(NumericUpDown n, decimal v) => n.Value = Math.Clamp(v, n.Minimum, n.Maximum);

	private void AgendarPrevia()
	{
		if (Carregando)
		{
			return;
		}
		// Stop then Start resets the countdown, so continuous typing keeps postponing the rebuild.
		TimerPrevia.Stop();
		TimerPrevia.Start();
	}

	/// <summary>O que esta na tela, no mesmo formato do cadastro (NomeImpressora vem da configuração atual).</summary>
	private DadosImpressao Ler()
	{
		// Only NomeImpressora comes from the stored config; every other field is read from the
		// controls.
		DadosImpressao cfg = ImpressaoNormal ? ConfigImpr.ImprNormal : ConfigImpr.ImprTermica;
		// Phones whose mask is incomplete become empty strings; the header type is LogoNome, then
		// Logo, otherwise Nome.
		return new DadosImpressao
		{
			Nome = TxtNome.Text.Trim(),
			MsgSuperior = TxtMsgSuperior.Text.Trim(),
			MsgInferior = TxtMsgInferior.Text.Replace("\r", "").Trim(),
			Bairro = TxtBairro.Text.Trim(),
			Ender = TxtLgdr.Text.Trim(),
			Municipio = TxtMunicipio.Text.Trim(),
			Uf = CbUf.Text,
			Email = TxtEmail.Text.Trim(),
			Cel_1 = TxtCel_1.MaskCompleted ? TxtCel_1.Text : "",
			Cel_2 = TxtCel_2.MaskCompleted ? TxtCel_2.Text : "",
			Cel_3 = TxtCel_3.MaskCompleted ? TxtCel_3.Text : "",
			MostrarFrenteCel_1 = TxtMostarFrente_1.Text.Trim(),
			MostrarFrenteCel_2 = TxtMostarFrente_2.Text.Trim(),
			MostrarFrenteCel_3 = TxtMostarFrente_3.Text.Trim(),
			FontNome = (int)UpDonwNome.Value,
			MaxProdTermica = (int)UpDownMaxProdTermica.Value,
			FontCliente = (int)UpDownClientes.Value,
			FontCabeçario = (int)UpDonwCabeçario.Value,
			TipoCabeçario = RbLogoNome.Checked ? TipoCabeçario.LogoNome : RbLogo.Checked ? TipoCabeçario.Logo : TipoCabeçario.Nome,
			LimiteLogo = (int)UpDownLimiteLogo.Value,
			PathLogo = TxtCaminhoLogo.Text.Trim(),
			NomeImpressora = cfg.NomeImpressora
		};
	}

	/// <summary>Refaz a miniatura ao lado com a página/cabeçalho/contatos atuais da tela — sem mexer na configuração gravada.</summary>
	private void AtualizarPrevia()
	{
		// Returns once the form is disposed, because the method writes to PicPrevia and LbPrevia.
		if (IsDisposed)
		{
			return;
		}
		Bitmap? img = null;
		try
		{
			// The finally block resets Previa to null even when generation throws.
			ConfigDoc.Previa = Ler();
			img = ImpressaoNormal
				? GeradorDocumento.GerarFoto(Exemplo(), 1.6)
				: ImpressaoDocumentos.PreviaCupom(Exemplo(), 204, 2.5);
			LbPrevia.Text = ImpressaoNormal ? "PDFs e fotos (dados de exemplo)" : "cupom (dados de exemplo)";
		}
		catch (Exception ex)
		{
			// On failure the caption shows the error and the previous image stays in place.
			LbPrevia.Text = "Não foi possível montar a prévia: " + ex.Message;
		}
		finally
		{
			ConfigDoc.Previa = null;
		}
		if (img is null)
		{
			return;
		}
		// The new image is assigned before the old one is disposed, so the PictureBox never shows
		// a disposed bitmap.
		Image? viale = PicPrevia.Image;
		PicPrevia.Image = img;
		viale?.Dispose();
	}

	/// <summary>Documento de exemplo usado na prévia.</summary>
	private static DocumentoImpressao Exemplo()
	{
		// The five columns line up, in order, with the five values added to each line below.
		DocumentoImpressao doc = new()
		{
			Titulo = "PEDIDO",
			Numero = "Nº 1234",
			Destinatario = "15 MERCADO EXEMPLO",
			Endereco = "Rua das Flores, 100 - Centro - Teresópolis - RJ",
			RotuloData = "DATA",
			Data = DateTime.Today.ToString("dddd, dd 'de' MMMM 'de' yyyy", EstiloDoc.Br),
			Assinatura = false,
			Colunas = new List<ColunaDoc>(5)
			{
				new("QUANT", AlinhaDoc.Direita, false),
				new("UN", AlinhaDoc.Centro, false),
				new("DESCRIÇÃO", AlinhaDoc.Esquerda, true),
				new("PREÇO", AlinhaDoc.Direita, false),
				new("TOTAL", AlinhaDoc.Direita, false)
			}
		};
		// Capitalizes only the first character, e.g. "segunda-feira, ..." becomes "Segunda-feira,
		// ..."; the length check guards an empty string.
		if (doc.Data.Length > 0)//Primeira letra em maiúscula.
		{
			doc.Data = char.ToUpper(doc.Data[0]) + doc.Data[1..];
		}
		(string Descricao, decimal Qt, string Un, decimal Preco)[] itens = new[]
		{
			("ALFACE CRESPA", 20m, "UN", 1.50m),
			("COUVE", 15m, "MÇ", 2.00m),
			("COENTRO", 10m, "MÇ", 1.80m),
			("TOMATE", 2m, "CX", 85.00m),
			("BRÓCOLIS", 12m, "UN", 4.50m),
			("CENOURA", 1m, "CX", 60.00m)
		};
		// With these items the total is 30 + 30 + 18 + 170 + 54 + 60 = 362.00.
		decimal total = 0;
		foreach ((string descricao, decimal qt, string un, decimal preco) in itens)
		{
			total += qt * preco;
			doc.Linhas.Add(new LinhaDoc { Valores = new[] { EstiloDoc.Qtd(qt), un, descricao, EstiloDoc.Numero(preco), EstiloDoc.Numero(qt * preco) } });
		}
		doc.Totais = new List<TotalDoc>(1)
		{
			new("TOTAL", EstiloDoc.Moeda(total), true)
		};
		// "3" equals the CX quantities (2 + 1); ITENS is the item count, 6.
		doc.Resumo.Add(("CAIXAS", "3"));
		doc.Resumo.Add(("ITENS", itens.Length.ToString()));
		return doc;
	}

	private void BtCaminhoLogo_Click(object sender, EventArgs e)
	{
		using OpenFileDialog dlg = new() { Filter = "Imagens (*.png; *.jpg; *.jpeg; *.bmp)|*.png;*.jpg;*.jpeg;*.bmp" };
		if (dlg.ShowDialog(this) != DialogResult.OK)
		{
			return;
		}
		try
		{
			// The file is decoded in memory only to check that it is an image; the image is
			// discarded and only the path is kept.
			byte[] bytes = File.ReadAllBytes(dlg.FileName);
			using Image img = Image.FromStream(new MemoryStream(bytes));
		}
		catch
		{
			Global.Aviso("Não foi possível abrir essa imagem.");
			return;
		}
		TxtCaminhoLogo.Text = dlg.FileName;
		// Choosing a logo while the header is name-only switches it to logo plus name.
		if (RbNome.Checked)
		{
			RbLogoNome.Checked = true;
		}
		AtualizarPrevia();
	}

	private void BtTirarLogo_Click(object sender, EventArgs e)
	{
		TxtCaminhoLogo.Text = "";
		// Removing the logo also forces the name-only header.
		RbNome.Checked = true;
		AtualizarPrevia();
	}

	private void BtCanelar_Click(object sender, EventArgs e)
	{
		Close();
	}

	private void BtSalvar_Click(object sender, EventArgs e)
	{
		DadosImpressao novo = Ler();
		// Blocks saving only when a logo header points to a non-empty path that is missing; an
		// empty path passes.
		if (novo.TipoCabeçario != TipoCabeçario.Nome && novo.PathLogo.Length > 0 && !File.Exists(novo.PathLogo))
		{
			Global.Aviso("O arquivo do logo não foi encontrado. Escolha de novo ou tire o logo.");
			return;
		}

		DadosImpressao atual = ImpressaoNormal ? ConfigImpr.ImprNormal : ConfigImpr.ImprTermica;
		// The snapshot lets a failed SaveConfig restore the in-memory config.
		DadosImpressao copiaAntiga = Copia(atual);
		// Values are copied into the existing object rather than replacing it, so every holder of
		// that reference sees them.
		Copiar(novo, atual);
		if (!ConfigImpr.SaveConfig(ImpressaoNormal ? TipoPapel.Normal : TipoPapel.Térmica))
		{
			Copiar(copiaAntiga, atual);
			return;
		}
		// Paper width is saved only after the main config succeeded; a failure here returns and
		// keeps the dialog open.
		if (ImpressaoNormal)
		{
			ConfigImpr.TpImpr_Ter_A4_A5.LarguraPapel_A4 = (int)UpDonwLarguraPapel.Value;
			if (!ConfigImpr.SaveTipoImpr_Ter_A4_A5())
			{
				return;
			}
		}
		Global.Aviso("Salvo com sucesso");
		Close();
	}

	private static DadosImpressao Copia(DadosImpressao c)
	{
		DadosImpressao nova = new();
		Copiar(c, nova);
		return nova;
	}

	/// <summary>
	/// Copies every public readable and writable property; reference-typed values are shared, not
	/// cloned.
	/// </summary>
	private static void Copiar(DadosImpressao de, DadosImpressao para)
	{
		foreach (var p in typeof(DadosImpressao).GetProperties())
		{
			if (p.CanRead && p.CanWrite)
			{
				p.SetValue(para, p.GetValue(de));
			}
		}
	}
}
