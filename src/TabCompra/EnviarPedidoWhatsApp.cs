/*
 * Lets the user pick a route, shift and weekday, shows each supplier's order quantities for that
 * choice, and sends them by WhatsApp. Load reads every order row once into TblPedidos.
 * CmbRota_SelectedIndexChanged then refilters that table into the grid whenever the route, shift
 * or day changes, with DiaSemana naming the weekday column to read. Sending either writes one text
 * message per supplier number into MsgEnviarWhatsApp (all rows, or only the selected ones from the
 * context menu), or, when scheduling, posts the grouped items as JSON to a queue service. Both
 * send paths rebuild supplier groups from the grid cells, so they see exactly what the last
 * refilter produced.
 */
using System.Data;

namespace BrinoNor.TabCompra;

public partial class EnviarPedidoWhatsApp : Form
{
	/// <summary>
	/// Holds every order row from the load query; route and shift filtering is done in memory
	/// against it, so nothing is re-queried when the filters change.
	/// </summary>
	DataTable TblPedidos = new DataTable();
	/// <summary>
	/// Must equal one of the query's weekday column names (Domingo to Sabado), because the grid
	/// reads the quantity with item[DiaSemana]; it is also put into the message text and the Quant
	/// header.
	/// </summary>
	string DiaSemana = "";
	public EnviarPedidoWhatsApp()
	{
		InitializeComponent();
		// Runs after InitializeComponent, because the styling calls receive controls that only
		// exist once the designer code has run.
		Tela.EstilizarDialogo(this, BtEnviarWhatsApp, BtSair, null, false, true);
		Tela.EstilizarGrid(dataGridView1, false);
	}

	/// <summary>
	/// Backslashes are doubled before quotes are escaped, so the backslash added in front of a
	/// quote is not doubled again; O'Neil becomes O\'Neil. A null input returns null.
	/// </summary>
	static string EscaparSql(string texto)
	{
		return texto?.Replace("\\", "\\\\").Replace("'", "\\'");
	}

	private void EnviarPedidoWhatsApp_Load(object sender, EventArgs e)
	{
		CmbRota.Items.Add("Todas");
		// "Todas" sits at index 0, so combo index i maps to ListRotasForn[i - 1] in the route
		// filter.
		CmbRota.Items.AddRange([.. Conf.Config.ListRotasForn.Select(x => x.Nome)]);

		DateTime dt = DateTime.Now;
		DateTimerEnvio.Value = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);

		DateTime hoje;
		// Hours 0 to 8 preselect the morning of today, 9 to 17 the afternoon of today, and 18 to
		// 23 the morning of tomorrow; at 20h on a Friday, MANHÃ and SÁBADO end up checked.
		if (DateTime.Now.Hour >= 0 && DateTime.Now.Hour < 9)
		{
			CbManha.Checked = true;
			hoje = DateTime.Now;

		}
		else if (DateTime.Now.Hour >= 9 && DateTime.Now.Hour < 18)
		{
			CbTarde.Checked = true;
			hoje = DateTime.Now;
		}
		else
		{
			CbManha.Checked = true;
			hoje = DateTime.Now.AddDays(1);
		}

		// Obtém o dia da semana
		DayOfWeek diaSemana = hoje.DayOfWeek;

		// Verifica se é domingo (0) até sábado (6)
		if (diaSemana == DayOfWeek.Sunday)
		{
			RbDom.Checked = true;
			DiaSemana = "Domingo";
		}
		else if (diaSemana == DayOfWeek.Monday)
		{
			RbSeg.Checked = true;
			DiaSemana = "Segunda";
		}
		else if (diaSemana == DayOfWeek.Tuesday)
		{
			RbTer.Checked = true;
			DiaSemana = "Terca";
		}
		else if (diaSemana == DayOfWeek.Wednesday)
		{
			RbQua.Checked = true;
			DiaSemana = "Quarta";
		}
		else if (diaSemana == DayOfWeek.Thursday)
		{
			RbQui.Checked = true;
			DiaSemana = "Quinta";
		}
		else if (diaSemana == DayOfWeek.Friday)
		{
			RbSex.Checked = true;
			DiaSemana = "Sexta";
		}
		else if (diaSemana == DayOfWeek.Saturday)
		{
			RbSab.Checked = true;
			DiaSemana = "Sabado";
		}

		// The CASE puts rows whose cel and cel2 hold nothing beyond that pattern first, then sorts
		// by supplier name and product, which keeps each supplier's rows together for the grouping
		// in the grid.
		string sql = $"select Id,Domingo,Segunda,Terca,Quarta,Quinta,Sexta,Sabado,tabcompras.Preco 'Preço',IdForn,IdRota,IdProd,Nome,Descricao,manha,tarde,cel,cel2 from tabCompras join fornecedores on tabCompras.IdForn = fornecedores.codigo join produtos on tabCompras.IdProd = produtos.codigo order by case when (length(replace(cel, '(  )     -', '')) = 0 and length(replace(cel2, '(  )     -', '')) = 0) then 0 else 1 end,Nome,Descricao";
		TblPedidos = MySql.ReadMySql(sql, 1);


		// The handlers are attached only after the initial shift and day are checked, so those
		// checks do not refill the grid before TblPedidos is loaded.
		CbManha.CheckedChanged += CbManha_CheckedChanged;
		CbTarde.CheckedChanged += CbTarde_CheckedChanged;
		RbDom.CheckedChanged += RbDia_CheckedChanged;
		RbSeg.CheckedChanged += RbDia_CheckedChanged;
		RbTer.CheckedChanged += RbDia_CheckedChanged;
		RbQua.CheckedChanged += RbDia_CheckedChanged;
		RbQui.CheckedChanged += RbDia_CheckedChanged;
		RbSex.CheckedChanged += RbDia_CheckedChanged;
		RbSab.CheckedChanged += RbDia_CheckedChanged;

		// On a read error the combo keeps no selection, so the grid is never filled.
		if (MySql.Error)
			return;

		// Setting the index raises SelectedIndexChanged, which performs the first fill of the
		// grid.
		CmbRota.SelectedIndex = 0;
	}

	private void BtEnviarWhatsApp_Click(object sender, EventArgs e)
	{
		if (RbEnviarAgora.Checked)
			EnviarAgora();
		else
			Agendar();
	}

	void EnviarAgora()
	{
		List<PedidoWhatsApp> ListPedidos = new List<PedidoWhatsApp>();

		foreach (DataGridViewRow item in dataGridView1.Rows)
		{
			string cel1 = (string)item.Cells["Numero"].Value;
			string cel2 = (string)item.Cells["Numero2"].Value;

			// The blank separator rows have no IdForn, and the check short-circuits before
			// cel1.Length, so those rows are skipped. Rows with neither number are also dropped.
			if (item.Cells["IdForn"].Value != null && (cel1.Length > 0 || cel2.Length > 0))
			{
				int idForn = (int)item.Cells["IdForn"].Value;
				string nomeForn = (string)item.Cells["Fornecedor"].Value;

				// Rows are merged by IdForn, so each supplier gets one message whose items follow
				// the grid's row order.
				if (ListPedidos.Any(x => x.IdForn.Equals(idForn)))
				{
					ListPedidos.First(x => x.IdForn.Equals(idForn)).Itens.Add(new PedidoWhatsAppItem
					{
						Quant = (decimal)item.Cells["Quant"].Value,
						Produto = (string)item.Cells["Produto"].Value,
						Preço = (decimal)item.Cells["Preço"].Value
					});
				}
				else
				{
					ListPedidos.Add(new PedidoWhatsApp
					{
						IdForn = idForn,
						Cel1 = cel1,
						Cel2 = cel2,
						NomeForn = nomeForn,

						Itens = [
							new PedidoWhatsAppItem
							{
								Quant = (decimal)item.Cells["Quant"].Value,
								Produto = (string)item.Cells["Produto"].Value,
								Preço = (decimal)item.Cells["Preço"].Value
							}
						]
					});
				}
			}
		}

		string ini;

		// Hours 12 to 17 give "Boa tarde", 18 to 23 "Boa noite", and 0 to 11 "Bom dia".
		if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18)
			ini = "Boa tarde,";
		else if (DateTime.Now.Hour >= 18 && DateTime.Now.Hour <= 23)
			ini = "Boa noite,";
		else
			ini = "Bom dia,";

		string sql = "insert into MsgEnviarWhatsApp(Cel,Msg,Nome)values";
		foreach (var item in ListPedidos)
		{
			string ped = ini + " segue o pedido de " + DiaSemana + "\n\n";

			foreach (var itemp in item.Itens)
			{
				// A value of 3.00 becomes 3.0 after rounding, which a comma-decimal culture prints
				// as "3,0", and the Replace shortens that to "3"; 2.5 stays "2,5".
				string quant = decimal.Round(itemp.Quant, 1).ToString().Replace(",0", "");

				if (itemp.Quant != 0)
					ped = ped + quant + " " + itemp.Produto + "\n";
				else
					ped = ped + "Não tem " + itemp.Produto + "\n";
			}

			// Each non-empty number gets its own inserted row carrying the same message, so a
			// supplier with two numbers is written twice. The trailing comma is trimmed before the
			// write.
			if (item.Cel1.Length > 0)
				sql += $"('{EscaparSql(item.Cel1)}','{EscaparSql(ped)}', '{EscaparSql(item.NomeForn)}'),";
			if (item.Cel2.Length > 0)
				sql += $"('{EscaparSql(item.Cel2)}','{EscaparSql(ped)}', '{EscaparSql(item.NomeForn)}'),";
		}

		if (!MySql.WriteMySql(sql.TrimEnd(','), 1))
			return;

		// Runs only after a successful insert.
		Principal.TimerVerificarAlgoAoVivo.Start();
		MessageBox.Show("Pedidos adicionados a lista de envios!", "Sucesso", MessageBoxButtons.OK, MessageBoxIcon.Information);
	}

	async void Agendar()
	{
		List<PedidoWhatsApp> ListPedidos = new List<PedidoWhatsApp>();

		DateTime hoje = DateTime.Now;
		DateTime hora = DateTimerEnvio.Value;

		// From 18h, when the load shows the next day's morning order, a chosen time between 0h and
		// 5h59 is taken as the next day; any other time is placed on today's date.
		if (hoje.Hour >= 18 && (hora.Hour >= 0 && hora.Hour < 6))
		{
			hoje = hoje.AddDays(1);
			// At 20h, a chosen 05:30 becomes tomorrow at 05:30, while a chosen 22:00 stays today
			// at 22:00.
			hoje = new DateTime(hoje.Year, hoje.Month, hoje.Day, hora.Hour, hora.Minute, hora.Second);
		}
		else
			hoje = new DateTime(hoje.Year, hoje.Month, hoje.Day, hora.Hour, hora.Minute, hora.Second);

		foreach (DataGridViewRow item in dataGridView1.Rows)
		{
			string cel1 = (string)item.Cells["Numero"].Value;
			string cel2 = (string)item.Cells["Numero2"].Value;

			if (item.Cells["IdForn"].Value != null && (cel1.Length > 0 || cel2.Length > 0))
			{
				int idForn = (int)item.Cells["IdForn"].Value;
				string nomeForn = (string)item.Cells["Fornecedor"].Value;

				if (ListPedidos.Any(x => x.IdForn.Equals(idForn)))
				{
					ListPedidos.First(x => x.IdForn.Equals(idForn)).Itens.Add(new PedidoWhatsAppItem
					{
						Quant = (decimal)item.Cells["Quant"].Value,
						Produto = (string)item.Cells["Produto"].Value,
						Preço = (decimal)item.Cells["Preço"].Value
					});
				}
				else
				{
					// Scheduled items keep their raw Quant, Produto and Preço plus DataHoraEnvio;
					// no greeting or message text is built here.
					ListPedidos.Add(new PedidoWhatsApp
					{
						IdForn = idForn,
						Cel1 = cel1,
						Cel2 = cel2,
						DataHoraEnvio = hoje,
						NomeForn = nomeForn,

						Itens = [
							new PedidoWhatsAppItem
							{
								Quant = (decimal)item.Cells["Quant"].Value,
								Produto = (string)item.Cells["Produto"].Value,
								Preço = (decimal)item.Cells["Preço"].Value
							}
						]
					});
				}
			}
		}

		var enqueueJson = new
		{
			apiKey = Conf.Config.ConfigWhatsApp.ApiKeyCompra,
			messages = ListPedidos
		};

		string messageId = Guid.NewGuid().ToString();

		using HttpClient client = new();

		var json = Newtonsoft.Json.JsonConvert.SerializeObject(enqueueJson);
		var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");

		// A fresh GUID is sent as the id query parameter on each post. A non-success response
		// shows only its status code, and the success box is skipped.
		var postResp = await client.PostAsync(Sincronizacao.PedidoFornecedorApp.Fila("https://whatsapp-queue.example/WhatsApp/enqueue.php") + "?id=" + messageId, content);
		if (!postResp.IsSuccessStatusCode)
		{
			MessageBox.Show(postResp.StatusCode.ToString());
			return;
		}

		MessageBox.Show("Pedidos adicionados a lista de envios!", "Sucesso", MessageBoxButtons.OK, MessageBoxIcon.Information);
	}

	private void CmbRota_SelectedIndexChanged(object sender, EventArgs e)
	{
		// At is the grid index of the next row to write, advanced once more for each blank
		// separator row.
		dataGridView1.Rows.Clear();

		int At = 0;

		// A route of 0 means "Todas" and disables the route filter.
		int rota = CmbRota.SelectedIndex > 0 ? Conf.Config.ListRotasForn[CmbRota.SelectedIndex - 1].Id : 0;

		int forn = -1;

		List<DataRow> Rows = [];

		foreach (DataRow item in TblPedidos.Rows)
		{
			if (rota > 0 && (int)item["IdRota"] != rota)
				continue;

			// Both shifts checked keeps rows flagged for morning or afternoon. Neither checked
			// keeps only rows flagged for neither. A single shift keeps only rows carrying that
			// flag.
			if (CbManha.Checked && CbTarde.Checked && (((bool)item["manha"] || (bool)item["tarde"]) == false))
				continue;

			if (!CbManha.Checked && !CbTarde.Checked && ((bool)item["manha"] || (bool)item["tarde"]))
				continue;


			if (CbManha.Checked && !CbTarde.Checked && !(bool)item["manha"])
				continue;

			if (CbTarde.Checked && !CbManha.Checked && !(bool)item["tarde"])
				continue;

			Rows.Add(item);
		}

		foreach (DataRow item in Rows)
		{
			string cel1 = ((string)item["Cel"]).Replace("(", "").Replace(")", "").Replace("-", "").Trim();
			string cel2 = ((string)item["Cel2"]).Replace("(", "").Replace(")", "").Replace("-", "").Trim();

			var cor = Color.White;

			// A row with no number is painted red and does not advance forn, so it neither starts
			// a new group nor gets a separator.
			if (cel1.Length == 0 && cel2.Length == 0)
				cor = Color.Red;
			else if (forn != (int)item["IdForn"])
			{
				forn = (int)item["IdForn"];
				// A blank row separates suppliers, but none is added before the first group.
				if (dataGridView1.RowCount > 0)
				{
					dataGridView1.Rows.Add();
					At++;
				}
			}

			dataGridView1.Rows.Add();
			dataGridView1["Id", At].Value = (int)item["Id"];
			// This takes the tracked forn rather than the row's own IdForn, so a red row carries
			// whatever forn held before it (-1 at the start).
			dataGridView1["IdForn", At].Value = forn;

			dataGridView1["Fornecedor", At].Value = (string)item["Nome"];
			dataGridView1["Quant", At].Value = (decimal)item[DiaSemana];
			dataGridView1["Produto", At].Value = (string)item["Descricao"];
			dataGridView1["Preço", At].Value = (decimal)item["Preço"];
			dataGridView1["Numero", At].Value = cel1;
			dataGridView1["Numero2", At].Value = cel2;
			dataGridView1.Columns["Quant"].HeaderText = DiaSemana;
			dataGridView1.Rows[At].DefaultCellStyle.BackColor = cor;

			At++;
		}
	}

	private void BtSair_Click(object sender, EventArgs e)
	{
		Close();
	}

	private void CbManha_CheckedChanged(object sender, EventArgs e)
	{
		CmbRota_SelectedIndexChanged(sender, e);
	}

	private void CbTarde_CheckedChanged(object sender, EventArgs e)
	{
		CmbRota_SelectedIndexChanged(sender, e);
	}

	private void RbDia_CheckedChanged(object sender, EventArgs e)
	{
		// CheckedChanged fires on both the button being cleared and the one being set; returning
		// on the cleared one keeps the grid from refilling twice.
		RadioButton rb = (RadioButton)sender;

		if (!rb.Checked)
			return;

		if (rb == RbDom)
			DiaSemana = "Domingo";
		else if (rb == RbSeg)
			DiaSemana = "Segunda";
		else if (rb == RbTer)
			DiaSemana = "Terca";
		else if (rb == RbQua)
			DiaSemana = "Quarta";
		else if (rb == RbQui)
			DiaSemana = "Quinta";
		else if (rb == RbSex)
			DiaSemana = "Sexta";
		else if (rb == RbSab)
			DiaSemana = "Sabado";

		CmbRota_SelectedIndexChanged(sender, e);
	}


	private void EnviarWhatsAppToolStripMenuItem_Click(object sender, EventArgs e)
	{
		List<PedidoWhatsApp> ListPedidos = new List<PedidoWhatsApp>();

		// Same grouping and insert as EnviarAgora, but over the selected rows only; selecting
		// nothing but separators or rows without numbers yields no groups.
		foreach (DataGridViewRow item in dataGridView1.SelectedRows)
		{
			string cel1 = (string)item.Cells["Numero"].Value;
			string cel2 = (string)item.Cells["Numero2"].Value;

			if (item.Cells["IdForn"].Value != null && (cel1.Length > 0 || cel2.Length > 0))
			{
				int idForn = (int)item.Cells["IdForn"].Value;
				string nomeForn = (string)item.Cells["Fornecedor"].Value;

				if (ListPedidos.Any(x => x.IdForn.Equals(idForn)))
				{
					ListPedidos.First(x => x.IdForn.Equals(idForn)).Itens.Add(new PedidoWhatsAppItem
					{
						Quant = (decimal)item.Cells["Quant"].Value,
						Produto = (string)item.Cells["Produto"].Value,
						Preço = (decimal)item.Cells["Preço"].Value
					});
				}
				else
				{
					ListPedidos.Add(new PedidoWhatsApp
					{
						IdForn = idForn,
						Cel1 = cel1,
						Cel2 = cel2,
						NomeForn = nomeForn,

						Itens = [
							new PedidoWhatsAppItem
							{
								Quant = (decimal)item.Cells["Quant"].Value,
								Produto = (string)item.Cells["Produto"].Value,
								Preço = (decimal)item.Cells["Preço"].Value
							}
						]
					});
				}
			}
		}

		string ini;

		if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18)
			ini = "Boa tarde,";
		else if (DateTime.Now.Hour >= 18 && DateTime.Now.Hour <= 23)
			ini = "Boa noite,";
		else
			ini = "Bom dia,";

		string sql = "insert into MsgEnviarWhatsApp(Cel,Msg,Nome)values";
		foreach (var item in ListPedidos)
		{
			string ped = ini + " segue o pedido de " + DiaSemana + "\n\n";

			foreach (var itemp in item.Itens)
			{
				string quant = decimal.Round(itemp.Quant, 1).ToString().Replace(",0", "");

				if (itemp.Quant != 0)
					ped = ped + quant + " " + itemp.Produto + "\n";
				else
					ped = ped + "Não tem " + itemp.Produto + "\n";
			}

			if (item.Cel1.Length > 0)
				sql += $"('{EscaparSql(item.Cel1)}','{EscaparSql(ped)}', '{EscaparSql(item.NomeForn)}'),";
			if (item.Cel2.Length > 0)
				sql += $"('{EscaparSql(item.Cel2)}','{EscaparSql(ped)}', '{EscaparSql(item.NomeForn)}'),";
		}

		if (!MySql.WriteMySql(sql.TrimEnd(','), 1))
			return;

		Principal.TimerVerificarAlgoAoVivo.Start();

		MessageBox.Show("Pedidos adicionados a lista de envios!", "Sucesso", MessageBoxButtons.OK, MessageBoxIcon.Information);
	}

	private void RbAgendar_CheckedChanged(object sender, EventArgs e)
	{
		// The time picker is used only by Agendar, so it is editable only in schedule mode.
		DateTimerEnvio.Enabled = RbAgendar.Checked;
	}
}
