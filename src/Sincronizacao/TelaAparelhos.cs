/*
 * Shows a dialog listing each employee from the local MySQL table beside the phone the app server
 * reports for them, plus phones matched to no one, and lets the user generate a QR code invite or
 * disconnect a phone. Carregar reads employees and devices, merges them through
 * AparelhosApp.Juntar into linhas, and MostrarLinhas rebuilds the grid from that list. The ocupado
 * flag is shared by every async action: it is set around each server call, and AtualizarBotoes
 * derives button states from it and the selected row. The first load runs on Shown, and each
 * successful generate or disconnect reloads the list.
 */
#nullable enable

using System.Data;

namespace BrinoNor.Sincronizacao;

/// <summary>Os celulares conectados ao aplicativo e de quem são. Serve para gerar um QR code novo e para desconectar um celular.</summary>
internal sealed class TelaAparelhos : Form
{
	private readonly Label LbMsg = new();

	private readonly DataGridView Grade = new();

	private readonly Button BtGerar = new();

	private readonly Button BtRemover = new();

	private readonly Button BtAtualizar = new();

	private readonly Button BtFechar = new();

	/// <summary>
	/// Reentry guard: Carregar, GerarQr and Desconectar return at once while it is set, so a click
	/// during a pending server call does nothing.
	/// </summary>
	private bool ocupado;

	/// <summary><c>Codigo</c> = código do funcionário, ou 0 quando o celular não corresponde a ninguém – esses aparecem à parte, com o nome do aparelho e a opção de desconectar.</summary>
	private sealed record Linha(int Codigo, string Nome, ServidorApp.Aparelho? Aparelho)
	{
		public bool SemFuncionario => Codigo <= 0;
	}

	/// <summary>
	/// Grid rows mirror this list by index, which Atual depends on, so every replacement of linhas
	/// must be followed by MostrarLinhas.
	/// </summary>
	private List<Linha> linhas = new();

	/// <summary>Chave da linha na grade (<c>"f" + código</c> do funcionário ou o identificador do celular sem funcionário); "" quando não há.</summary>
	private static string ChaveDa(Linha? l)
	{
		if (l == null) return "";
		return l.SemFuncionario
			? l.Aparelho?.IdUnico ?? ""
			: "f" + l.Codigo;
	}

	public TelaAparelhos()
	{
		BackColor = Tela.Azul;
		ForeColor = Color.White;
		Font = new Font("Segoe UI", 10f);
		FormBorderStyle = FormBorderStyle.None;
		ClientSize = new Size(784, 560);
		StartPosition = FormStartPosition.CenterParent;
		ShowInTaskbar = false;
		MaximizeBox = false;
		MinimizeBox = false;
		Panel panel = new()
		{
			BackColor = Tela.FundoPainel,
			Location = new Point(2, 2),
			Size = new Size(780, 556)
		};
		base.Controls.Add(panel);
		panel.Controls.Add(new Label
		{
			AutoSize = true,
			Font = new Font("Segoe UI", 13f, FontStyle.Bold),
			Location = new Point(14, 10),
			Text = "APARELHOS DO APLICATIVO"
		});
		panel.Controls.Add(new Label
		{
			Font = new Font("Segoe UI", 9.5f),
			ForeColor = Tela.TextoSuave,
			Location = new Point(14, 44),
			Size = new Size(752, 62),
			Text = "Cada funcionário usa um celular só. Ele entra lendo o QR code gerado aqui ou, se não conseguir ler, com o CPF da empresa mais o CPF e a senha dele (os do cadastro de Funcionários; a senha da empresa não é usada). Quem entra desconecta o celular antigo. Para tirar um celular, desconecte aqui; para parar todos, desligue o aplicativo em Configurações > Aplicativo."
		});
		Grade.Location = new Point(14, 112);
		Grade.Size = new Size(752, 316);
		Grade.ReadOnly = true;
		Grade.AllowUserToAddRows = false;
		Grade.AllowUserToDeleteRows = false;
		Grade.AllowUserToResizeRows = false;
		Grade.MultiSelect = false;
		Grade.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		Grade.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
		Tela.EstilizarGrid(Grade, topo: true);
		Grade.Columns.Add(new DataGridViewTextBoxColumn
		{
			Name = "Funcionario",
			HeaderText = "Funcionário",
			FillWeight = 30f
		});
		Grade.Columns.Add(new DataGridViewTextBoxColumn
		{
			Name = "Celular",
			HeaderText = "Celular",
			FillWeight = 28f
		});
		Grade.Columns.Add(new DataGridViewTextBoxColumn
		{
			Name = "Entrou",
			HeaderText = "Entrou em",
			FillWeight = 20f
		});
		Grade.Columns.Add(new DataGridViewTextBoxColumn
		{
			Name = "Uso",
			HeaderText = "Último uso",
			FillWeight = 22f
		});
		Grade.SelectionChanged += delegate
		{
			AtualizarBotoes();
		};
		// RowIndex is -1 for the header, so double-clicking a column title does not generate
		// anything.
		Grade.CellDoubleClick += async delegate(object? _, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0) await GerarQr();
		};
		panel.Controls.Add(Grade);
		Botao(BtGerar, "GERAR QR CODE", 14, 440, 200, Tela.Verde);
		BtGerar.Click += async delegate
		{
			await GerarQr();
		};
		panel.Controls.Add(BtGerar);
		Botao(BtRemover, "DESCONECTAR CELULAR", 224, 440, 230, Tela.Vermelho);
		BtRemover.Click += async delegate
		{
			await Desconectar();
		};
		panel.Controls.Add(BtRemover);
		Botao(BtAtualizar, "ATUALIZAR", 464, 440, 150, Tela.BotaoNeutro);
		BtAtualizar.Click += async delegate
		{
			await Carregar();
		};
		panel.Controls.Add(BtAtualizar);
		Botao(BtFechar, "FECHAR", 624, 440, 142, Tela.BotaoNeutro);
		BtFechar.Click += delegate
		{
			Close();
		};
		panel.Controls.Add(BtFechar);
		LbMsg.Font = new Font("Segoe UI", 9.5f);
		LbMsg.ForeColor = Tela.TextoSuave;
		LbMsg.Location = new Point(14, 494);
		LbMsg.Size = new Size(752, 50);
		panel.Controls.Add(LbMsg);
		Tela.EscalarPorDpi(this);
		Tela.EstilizarDialogo(this, null, BtFechar);
		Tela.EstilizarBotao(BtGerar, Tela.Verde);
		Tela.EstilizarBotao(BtRemover, Tela.Vermelho);
		Tela.EstilizarBotao(BtAtualizar);
		AtualizarBotoes();
		// Loading waits for Shown, so the dialog is already visible while the server is queried.
		base.Shown += async delegate
		{
			await Carregar();
		};
	}

	private static void Botao(Button bt, string texto, int x, int y, int largura, Color cor)
	{
		bt.Text = texto;
		bt.Location = new Point(x, y);
		bt.Size = new Size(largura, 44);
		bt.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
		bt.BackColor = cor;
	}

	/// <summary>A linha marcada na grade; null quando não há.</summary>
	private Linha? Atual()
	{
		DataGridViewRow? row = Grade.CurrentRow;
		// CurrentRow can point past linhas between a list replacement and the grid rebuild, so
		// out-of-range indexes yield null.
		if (row == null || row.Index < 0 || row.Index >= linhas.Count) return null;
		return linhas[row.Index];
	}

	/// <summary>Gerar: só funcionário. Desconectar: qualquer linha com celular, também a sem funcionário (<see cref="Linha.Codigo"/> 0).</summary>
	private void AtualizarBotoes()
	{
		Linha? l = Atual();
		// Generating needs a real employee, while removing accepts any row that has a phone,
		// including phones with no employee.
		BtGerar.Enabled = !ocupado && l != null && !l.SemFuncionario;
		BtRemover.Enabled = !ocupado && l?.Aparelho != null;
		BtAtualizar.Enabled = !ocupado;
	}

	private void Mensagem(string texto, bool erro = false)
	{
		LbMsg.ForeColor = erro ? Tela.ValorVermelho : Tela.TextoSuave;
		LbMsg.Text = texto;
	}

	private async Task Carregar()
	{
		if (ocupado) return;
		// The key is captured before linhas is replaced so MostrarLinhas can reselect the same
		// employee or phone.
		string selecionado = ChaveDa(Atual());
		ocupado = true;
		AtualizarBotoes();
		Mensagem("Consultando o servidor…");
		try
		{
			DataTable t = MySql.ReadMySql("select codigo, nome from funcionarios order by nome");
			// A database error gives an empty employee list instead of aborting, so server phones
			// still appear and the message below reports that there are no employees.
			List<(int Codigo, string Nome)> funcionarios = MySql.Error
				? new()
				: t.Rows.Cast<DataRow>()
					.Select(r => (Codigo: Convert.ToInt32(r["codigo"]), Nome: Convert.ToString(r["nome"])?.Trim() ?? ""))
					.ToList();
			ServidorApp.Resposta resposta = await ServidorApp.Aparelhos();
			// The form may have been closed while awaiting the server, and its controls must not
			// be touched after disposal.
			if (IsDisposed) return;
			if (!resposta.Ok)
			{
				// On a server error the grid is emptied, so rows from a previous load are not left
				// on screen.
				linhas = new List<Linha>();
				MostrarLinhas("");
				Mensagem(resposta.Erro, erro: true);
				return;
			}
			linhas = AparelhosApp.Juntar(funcionarios, ServidorApp.LerAparelhos(resposta.Corpo))
				.Select(x => new Linha(x.FuncCodigo, x.FuncNome, x.Aparelho))
				.ToList();
			MostrarLinhas(selecionado);
			// Only one message is shown, in this order of priority: app switched off, then no
			// employees, then the count of connected phones.
			if (!ServidorApp.LerAtivo(resposta.Corpo))
				Mensagem("O aplicativo está DESLIGADO: ninguém entra nem sincroniza, e não dá para gerar QR code. Ligue em Configurações > Aplicativo.", erro: true);
			else if (funcionarios.Count == 0)
				Mensagem("Não há funcionários cadastrados no BrinoNor.", erro: true);
			else
				Mensagem($"{linhas.Count(l => l.Aparelho != null)} celular(es) conectado(s). Escolha um funcionário e gere o QR code.");
		}
		finally
		{
			// Runs even if a query throws, so the form never stays locked; buttons are refreshed
			// only while the form still exists.
			ocupado = false;
			if (!IsDisposed) AtualizarBotoes();
		}
	}

	private void MostrarLinhas(string selecionar)
	{
		Grade.Rows.Clear();
		// One reference time is used for every row; CriadoHa counts seconds ago, so 3600 read at
		// 14:30 shows 13:30.
		DateTime agora = DateTime.Now;
		foreach (Linha l in linhas)
		{
			// Values follow the column order Funcionário, Celular, Entrou em, Último uso; a null
			// UsoHa means the phone has never been used.
			int i = Grade.Rows.Add(
				l.Nome,
				l.Aparelho is { Nome.Length: > 0 } ap ? ap.Nome :
					l.Aparelho != null ? "(sem nome)" :
					"— sem celular —",
				l.Aparelho == null ? "" : agora.AddSeconds(-l.Aparelho.CriadoHa).ToString("dd/MM/yyyy HH:mm"),
				l.Aparelho == null ? "" : l.Aparelho.UsoHa is int uso ? AparelhosApp.HaTempo(uso) : "ainda não usou");
			if (l.Aparelho == null)
				Grade.Rows[i].DefaultCellStyle.ForeColor = Color.Gray;
		}
		if (linhas.Count > 0)
		{
			// FindIndex gives -1 when the previous key is gone, and Math.Max turns that into the
			// first row.
			int pos = Math.Max(0, linhas.FindIndex(l => ChaveDa(l) == selecionar));
			Grade.CurrentCell = Grade.Rows[pos].Cells[0];
			Grade.Rows[pos].Selected = true;
		}
		AtualizarBotoes();
	}

	/// <summary>Gera o QR code do funcionário e abre a tela dele; quando a tela pede outro, gera de novo.</summary>
	private async Task GerarQr()
	{
		Linha? l = Atual();
		// The ocupado check also ignores double-clicks made while a request is still pending.
		if (l == null || l.SemFuncionario || ocupado) return;
		if (l.Aparelho != null && MessageBox.Show(this, $"{l.Nome} já usa o celular \"{l.Aparelho.Nome}\".\n\nQuando o celular novo ler o QR code, o antigo é desconectado. Continuar?", "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
		// Each pass requests a new invite; the loop repeats only when the QR screen asks for
		// another code.
		while (true)
		{
			ocupado = true;
			AtualizarBotoes();
			Mensagem("Gerando o QR code…");
			ServidorApp.Resposta resposta;
			try
			{
				resposta = await ServidorApp.CriarConvite(l.Codigo, l.Nome);
			}
			finally
			{
				// The flag is cleared before the modal QR screen opens, so Carregar can run after
				// it closes.
				ocupado = false;
			}
			if (IsDisposed) return;
			AtualizarBotoes();
			ServidorApp.Convite? convite = resposta.Ok ? ServidorApp.LerConvite(resposta.Corpo) : null;
			if (convite == null)
			{
				Mensagem(resposta.Ok ? "O servidor não devolveu o QR code." : resposta.Erro, erro: true);
				return;
			}
			Mensagem("");
			using (TelaQrAparelho tela = new(l.Nome, convite, l.Aparelho?.Nome ?? ""))
			{
				tela.ShowDialog(this);
				// Continuing skips the reload and goes straight to a new invite for the same
				// employee.
				if (tela.QuerOutro) continue;
				// The reload comes before the success message because Carregar writes its own
				// message, which would otherwise replace it.
				await Carregar();
				if (tela.Conectou) Mensagem($"\"{tela.Aparelho}\" entrou como {l.Nome}.");
			}
			break;
		}
	}

	private async Task Desconectar()
	{
		Linha? l = Atual();
		if (l?.Aparelho == null || ocupado) return;
		string quem = l.SemFuncionario
			? $"o celular \"{(l.Aparelho.Nome.Length > 0 ? l.Aparelho.Nome : "sem nome")}\" (sem funcionário)"
			: $"o celular \"{l.Aparelho.Nome}\" de {l.Nome}";
		if (MessageBox.Show(this, $"Desconectar {quem}?\n\nO aplicativo dele volta para a tela de entrar; os dados dele no BrinoNor não mudam.", "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
		ocupado = true;
		AtualizarBotoes();
		ServidorApp.Resposta resposta;
		try
		{
			// A phone with no employee can only be removed by its identifier; an employee's phone
			// is removed by the employee code.
			resposta = l.SemFuncionario
				? await ServidorApp.RemoverAparelho(l.Aparelho.IdUnico)
				: await ServidorApp.RemoverAparelho(l.Codigo);
		}
		finally
		{
			ocupado = false;
		}
		if (IsDisposed) return;
		// On failure the list is not reloaded, so the grid keeps its rows and only the error is
		// shown.
		if (!resposta.Ok)
		{
			AtualizarBotoes();
			Mensagem(resposta.Erro, erro: true);
			return;
		}
		// As in GerarQr, the reload runs first so the confirmation text is not overwritten by
		// Carregar's message.
		await Carregar();
		Mensagem(l.SemFuncionario
			? "O celular foi desconectado."
			: $"O celular de {l.Nome} foi desconectado.");
	}
}
