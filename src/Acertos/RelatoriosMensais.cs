/*
 * A WinForms screen that totals profit over a date range, with period presets, previous/next
 * stepping and PDF export. The period combo and the two date pickers drive each other, and a
 * shared AplicandoPeriodo flag stops changes the code makes itself from being read as user edits.
 * Pesquisar reads sales, purchases and both kinds of expenses on a worker thread through Ler, then
 * fills the value cards that MontarCards built and keys in Cards. The last successful result is
 * kept in Atual, and GerarPdf exports it in one of three detail modes.
 */
using System.Data;
using BrinoNor.Boletos;
using static BrinoNor.Conf.Config;
using BrinoNor.Impressao;

namespace BrinoNor.Acertos {
    public partial class RelatoriosMensais : Form, ITelaResponsiva {
        private static readonly string[] Periodos = {
            "PERSONALIZADO", "HOJE", "ONTEM", "ESTA SEMANA", "ÚLTIMOS 7 DIAS",
            "ESTE MÊS", "MÊS PASSADO", "ÚLTIMOS 3 MESES", "ÚLTIMOS 6 MESES",
            "ESTE ANO", "ANO PASSADO"
        };

        /// <summary>
        /// Drop-down shown under BtPdf; each of its items calls GerarPdf with a different
        /// ModoLucro.
        /// </summary>
        private readonly ContextMenuStrip MenuPdf = new();
        /// <summary>
        /// Maps a card key to its value box. Keys are built in MontarCards ("VB", "CL", "GT",
        /// "LUCRO" and so on) and must match the keys that Mostrar and MostrarResumo write to.
        /// </summary>
        private readonly Dictionary<string, TextBox> Cards = [];
        /// <summary>
        /// Last result read without error. It is null when no search has finished or the range was
        /// invalid, and BtPdf is enabled only when it is set.
        /// </summary>
        private DadosLucro Atual;
        /// <summary>
        /// AplicandoPeriodo marks changes made by code so the picker and combo handlers ignore
        /// them. Carregando and PesquisarDeNovo serialize searches. Iniciado stays false until
        /// Load, so nothing is queried before the form is shown.
        /// </summary>
        private bool AplicandoPeriodo, Carregando, PesquisarDeNovo, Iniciado;

        public RelatoriosMensais() {
            InitializeComponent();

            CbPeriodo.Items.AddRange(Periodos);
            AplicandoPeriodo = true;
            // Starts on "ESTE MÊS". The change handlers are hooked only at the end of the
            // constructor, so setting the combo and pickers here fires no search.
            CbPeriodo.SelectedIndex = Array.IndexOf(Periodos, "ESTE MÊS");
            AplicarPeriodo(CbPeriodo.SelectedIndex);
            AplicandoPeriodo = false;

            Tela.EstilizarBotao(BtAnterior);
            Tela.EstilizarBotao(BtProximo);
            Tela.EstilizarBotao(BtPesquisar, Tela.Azul);
            Tela.EstilizarBotao(BtPdf, Tela.Vermelho);
            MenuPdf.Items.Add("PDF RESUMIDO  (resultado, totais e gastos agrupados)", null, (_, _) => GerarPdf(ModoLucro.Resumido));
            MenuPdf.Items.Add("PDF DIA A DIA  (vendas, compras, gastos e lucro de cada dia)", null, (_, _) => GerarPdf(ModoLucro.PorDia));
            MenuPdf.Items.Add("PDF COMPLETO  (tudo detalhado: clientes, fornecedores, pedidos, descontos e gastos)", null, (_, _) => GerarPdf(ModoLucro.Completo));

            MontarCards();

            CbPeriodo.SelectedIndexChanged += CbPeriodo_SelectedIndexChanged;
            DataInicio.ValueChanged += Datas_ValueChanged;
            DataFinal.ValueChanged += Datas_ValueChanged;
        }

        //------------------------------------------------------------------------------ PERIODO
        private void AplicarPeriodo(int indice) {
            DateTime hoje = DateTime.Today;
            DateTime primeiroMes = new(hoje.Year, hoje.Month, 1);
            // Days since Monday: Sunday (0) gives (0+6)%7 = 6 and Wednesday (3) gives 2. "ESTA
            // SEMANA" is therefore Monday through Sunday.
            int segundaDaSemana = ((int)hoje.DayOfWeek + 6) % 7;

            (DateTime ini, DateTime fim) = Periodos[Math.Max(0, indice)] switch {
                "HOJE" => (hoje, hoje),
                "ONTEM" => (hoje.AddDays(-1), hoje.AddDays(-1)),
                "ESTA SEMANA" => (hoje.AddDays(-segundaDaSemana), hoje.AddDays(6 - segundaDaSemana)),
                "ÚLTIMOS 7 DIAS" => (hoje.AddDays(-6), hoje),
                "ESTE MÊS" => (primeiroMes, primeiroMes.AddMonths(1).AddDays(-1)),
                "MÊS PASSADO" => (primeiroMes.AddMonths(-1), primeiroMes.AddDays(-1)),
                "ÚLTIMOS 3 MESES" => (primeiroMes.AddMonths(-2), primeiroMes.AddMonths(1).AddDays(-1)),
                "ÚLTIMOS 6 MESES" => (primeiroMes.AddMonths(-5), primeiroMes.AddMonths(1).AddDays(-1)),
                "ESTE ANO" => (new DateTime(hoje.Year, 1, 1), new DateTime(hoje.Year, 12, 31)),
                "ANO PASSADO" => (new DateTime(hoje.Year - 1, 1, 1), new DateTime(hoje.Year - 1, 12, 31)),
                _ => (DataInicio.Value.Date, DataFinal.Value.Date)
            };
            // The default branch covers "PERSONALIZADO" and a -1 index, which Math.Max turns into
            // 0. It re-applies the dates already in the pickers.
            DefinirDatas(ini, fim);
        }

        /// <summary>
        /// Writes both pickers while AplicandoPeriodo is set, so their ValueChanged handlers
        /// neither reset the combo nor start a search. The previous flag value is restored
        /// afterwards, so a caller that already set it keeps it set.
        /// </summary>
        private void DefinirDatas(DateTime ini, DateTime fim) {
            bool AplicandoAnterior = AplicandoPeriodo;
            AplicandoPeriodo = true;
            // Widens the picker bounds before assigning the values. Assigning a value outside
            // MinDate/MaxDate throws ArgumentOutOfRangeException.
            DataInicio.MaxDate = DateTimePicker.MaximumDateTime;
            DataFinal.MinDate = DateTimePicker.MinimumDateTime;
            DataInicio.Value = ini;
            DataFinal.Value = fim;
            AplicandoPeriodo = AplicandoAnterior;
        }

        private void CbPeriodo_SelectedIndexChanged(object sender, EventArgs e) {
            // Choosing "PERSONALIZADO" (index 0) keeps the current dates and does not search
            // again.
            if (AplicandoPeriodo || CbPeriodo.SelectedIndex <= 0) return;
            AplicarPeriodo(CbPeriodo.SelectedIndex);
            if (Iniciado) Pesquisar();
        }

        private void Datas_ValueChanged(object sender, EventArgs e) {
            if (AplicandoPeriodo) return;
            // A manual date edit turns the preset into "PERSONALIZADO". The flag is set so the
            // combo handler does not overwrite the dates just typed.
            if (CbPeriodo.SelectedIndex != 0) {
                AplicandoPeriodo = true;
                CbPeriodo.SelectedIndex = 0;
                AplicandoPeriodo = false;
            }
            if (Iniciado) Pesquisar();
        }

        /// <summary>Avanca ou recua o intervalo em um periodo equivalente (mes completo ou faixa de dias iguais).</summary>
        private void MudarPeriodo(int direcao) {
            DateTime ini = DataInicio.Value.Date;
            DateTime fim = DataFinal.Value.Date;
            // The range is whole months when it starts on the 1st and its last day is followed by
            // a 1st, e.g. 1st of March to 31st of May.
            bool mesInteiro = ini.Day == 1 && fim.AddDays(1).Day == 1;
            if (mesInteiro) {
                // Number of months covered: March–May gives 0*12 + 5 - 3 + 1 = 3. Going back
                // shifts the start to the 1st of December, and the end is recomputed from the new
                // start (1st of March minus one day), so months of different lengths end on their
                // real last day.
                int qtd = (fim.Year - ini.Year) * 12 + fim.Month - ini.Month + 1;
                ini = ini.AddMonths(qtd * direcao);
                fim = ini.AddMonths(qtd).AddDays(-1);
            } else {
                // For any other range, both ends move by the range's length in days. A 7-day range
                // shifts by exactly 7.
                int qtd = (fim - ini).Days + 1;
                ini = ini.AddDays(qtd * direcao);
                fim = fim.AddDays(qtd * direcao);
            }
            AplicandoPeriodo = true;
            CbPeriodo.SelectedIndex = 0;
            // DefinirDatas fires no search because the flag is set, so exactly one Pesquisar call
            // follows.
            DefinirDatas(ini, fim);
            AplicandoPeriodo = false;
            Pesquisar();
        }

        //------------------------------------------------------------------------------ CARDS
        private void MontarCards() {
            TabelaCards.SuspendLayout();
            // Five equal 20% columns. Rows are a title and a five-card row for sales, the same for
            // purchases, a title and an expense/profit row, the formula note, and a final 100%
            // filler row, which gives RowCount = 8.
            TabelaCards.ColumnCount = 5;
            TabelaCards.ColumnStyles.Clear();
            for (int c = 0; c < 5; c++) TabelaCards.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));

            TabelaCards.RowStyles.Clear();
            int linha = 0;
            AdicionarTitulo("VENDAS", linha++);
            AdicionarLinhaResumo("V", linha++);
            AdicionarTitulo("COMPRAS", linha++);
            AdicionarLinhaResumo("C", linha++);
            AdicionarTitulo("GASTOS E RESULTADO", linha++);
            TabelaCards.RowStyles.Add(new RowStyle(SizeType.Absolute, 92));
            AdicionarCard("GV", "GASTOS COM VEÍCULOS", Tela.ValorVermelho, 0, linha);
            AdicionarCard("GO", "OUTROS GASTOS", Tela.ValorVermelho, 1, linha);
            AdicionarCard("GT", "TOTAL DE GASTOS", Tela.ValorLaranja, 2, linha);
            TextBox Lucro = AdicionarCard("LUCRO", "LUCRO DO PERÍODO", Tela.ValorVerde, 3, linha);
            // The profit card spans columns 3 and 4, so its panel (the box's parent) fills the
            // rest of the row.
            TabelaCards.SetColumnSpan(Lucro.Parent, 2);
            Lucro.Font = new Font("Segoe UI", 20, FontStyle.Bold);
            linha++;
            Label Ajuda = new() {
                Text = "Lucro = líquido das vendas − líquido das compras − gastos com veículos − outros gastos",
                ForeColor = Tela.TextoSuave, Font = new Font("Segoe UI", 9), AutoSize = true,
                Margin = new Padding(6, 6, 6, 6)
            };
            TabelaCards.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            TabelaCards.Controls.Add(Ajuda, 0, linha);
            TabelaCards.SetColumnSpan(Ajuda, 5);
            linha++;
            TabelaCards.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            TabelaCards.RowCount = linha + 1;
            TabelaCards.ResumeLayout();
        }

        private void AdicionarTitulo(string texto, int linha) {
            Label titulo = new() {
                Text = texto, ForeColor = Color.White, Font = new Font("Segoe UI", 11, FontStyle.Bold),
                AutoSize = true, Margin = new Padding(6, 14, 6, 2)
            };
            TabelaCards.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            TabelaCards.Controls.Add(titulo, 0, linha);
            TabelaCards.SetColumnSpan(titulo, 5);
        }

        private void AdicionarLinhaResumo(string prefixo, int linha) {
            TabelaCards.RowStyles.Add(new RowStyle(SizeType.Absolute, 92));
            // Builds keys from the prefix and a letter: "V" gives VB, VD, VL, VP, VR.
            // MostrarResumo reads these same five keys.
            AdicionarCard(prefixo + "B", "BRUTO", Tela.ValorBranco, 0, linha);
            AdicionarCard(prefixo + "D", "DESCONTO", Tela.ValorLaranja, 1, linha);
            AdicionarCard(prefixo + "L", "LÍQUIDO", Tela.ValorAzul, 2, linha);
            AdicionarCard(prefixo + "P", "PAGO", Tela.ValorVerde, 3, linha);
            AdicionarCard(prefixo + "R", "PENDENTE", Tela.ValorAmarelo, 4, linha);
        }

        private TextBox AdicionarCard(string chave, string titulo, Color corValor, int coluna, int linha) {
            Panel Conteudo = new() {
                Dock = DockStyle.Fill, BackColor = Tela.FundoCampo,
                Margin = new Padding(6), Padding = new Padding(12, 8, 12, 6)
            };
            TextBox Valor = new() {
                Dock = DockStyle.Fill, ReadOnly = true, TabStop = false,
                BorderStyle = BorderStyle.None, BackColor = Tela.FundoCampo, ForeColor = corValor,
                Font = new Font("Segoe UI", 16, FontStyle.Bold), Text = "0,00", TextAlign = HorizontalAlignment.Left
            };
            Label Rotulo = new() {
                Dock = DockStyle.Top, Text = titulo, ForeColor = Tela.TextoSuave,
                Font = new Font("Segoe UI", 9), Height = 22
            };
            // The fill box is added before the top-docked label. Docking then gives the label the
            // top strip and leaves the rest to the value.
            Conteudo.Controls.Add(Valor);
            Conteudo.Controls.Add(Rotulo);
            TabelaCards.Controls.Add(Conteudo, coluna, linha);
            // Assigning by index means a repeated key replaces the stored box instead of throwing.
            Cards[chave] = Valor;
            return Valor;
        }

        //------------------------------------------------------------------------------ PESQUISA
        private void RelatoriosMensais_Load(object sender, EventArgs e) {
            // Set before the first search so that later combo and picker changes also search.
            Iniciado = true;
            Pesquisar();
        }

        private void RelatoriosMensais_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.F5) {
                // Stops the key from reaching the focused control after the refresh is started.
                e.SuppressKeyPress = true;
                Pesquisar();
            }
        }

        private void BtPesquisar_Click(object sender, EventArgs e) => Pesquisar();
        private void BtAnterior_Click(object sender, EventArgs e) => MudarPeriodo(-1);
        private void BtProximo_Click(object sender, EventArgs e) => MudarPeriodo(1);

        private async void Pesquisar() {
            // A call during a running search only asks for a rerun. The running loop picks up the
            // latest picker dates when its current read returns.
            if (Carregando) {
                PesquisarDeNovo = true;
                return;
            }
            Carregando = true;
            LbCarregando.Visible = true;
            BtPesquisar.Enabled = false;
            BtPdf.Enabled = false;
            try {
                do {
                    PesquisarDeNovo = false;
                    DateTime de = DataInicio.Value.Date;
                    DateTime ate = DataFinal.Value.Date;
                    // An end date before the start date clears the cards and drops Atual, so the
                    // finally block leaves BtPdf disabled.
                    if (ate < de) {
                        Atual = null;
                        LimparCards();
                        return;
                    }
                    (DadosLucro Dados, string Erro) = await Task.Run(() => Ler(de, ate));
                    // The form may be closed while the query runs. Controls are not touched after
                    // disposal, including in the finally block.
                    if (IsDisposed) return;
                    // The result belongs to dates that have since changed, so it is thrown away.
                    // continue jumps to the while condition, which is true, and the loop reads
                    // again.
                    if (PesquisarDeNovo)
                        continue;
                    // On error a warning is shown, and the previous Atual and cards are left
                    // unchanged.
                    if (Erro != null) {
                        MessageBox.Show(Erro, "Lucros", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    } else if (Dados != null) {
                        Atual = Dados;
                        Mostrar(Dados);
                    }
                } while (PesquisarDeNovo);
            } finally {
                if (!IsDisposed) {
                    Carregando = false;
                    LbCarregando.Visible = false;
                    BtPesquisar.Enabled = true;
                    BtPdf.Enabled = Atual != null;
                }
            }
        }

        private static string Sql(DateTime d) => d.ToString("yyyy-MM-dd");

        /// <summary>Monta todos os dados do periodo [de; ate], incluindo o dia final.</summary>
        private static (DadosLucro Dados, string Erro) Ler(DateTime de, DateTime ate) {
            DadosLucro Dados = new() { De = de, Ate = ate };
            // Uses the half-open range [de, ate + 1 day), so rows at any time on the final day are
            // included. An end of the 31st becomes "< the next 1st".
            string sini = Sql(de), sfim = Sql(ate.AddDays(1));

            string SqlPed = "SELECT vendasPed.Codigo as 'Cod', DataVenda as 'Dt', "
                + "coalesce(apelido, '(SEM CADASTRO)') as 'Nome', coalesce(VlNota,0) as 'Bruto', "
                + "coalesce(VlDesc,0) as 'Descto', coalesce(VlPago,0) as 'Quitado' "
                + "FROM vendasPed left join clientes on vendasPed.IdCliente = clientes.codigo"
                + $" where cancelado = false and DataVenda >= '{sini}' and DataVenda < '{sfim}'"
                + " order by DataVenda, vendasPed.Codigo";
            // The same query text is read twice, differing only in the boolean passed to
            // MySql.ReadMySql. The first read fills Vendas and the second fills Compras. Any
            // failed read returns no data, only the message, and partial results are discarded.
            if (!LerPedidos(SqlPed, true, Dados.Vendas))
                return (null, "Não foi possível ler as vendas do período.");
            if (!LerPedidos(SqlPed, false, Dados.Compras))
                return (null, "Não foi possível ler as compras do período.");

            DataTable dt = MySql.ReadMySql("SELECT Data, coalesce(Obs,'') as Obs, coalesce(Valor,0) as Valor, "
                + "coalesce(Pago,false) as Pago FROM gastos"
                + $" where Data >= '{sini}' and Data < '{sfim}' order by Data, Codigo");
            // An empty table that still has columns is a valid empty period. No columns, or the
            // error flag, means the read failed.
            if (MySql.Error || dt.Columns.Count == 0)
                return (null, "Não foi possível ler os outros gastos.");
            foreach (DataRow r in dt.Rows) {
                // Rows whose Data is not a DateTime, such as a database null, are skipped.
                if (r["Data"] is DateTime d)
                    Dados.Gastos.Add(new GastoLucro {
                        Data = d,
                        Descricao = (r["Obs"]?.ToString() ?? "").Trim() is var o && o.Length > 0 ? o : "(SEM DESCRIÇÃO)",
                        Valor = Tela.Dec(r["Valor"]), Pago = Convert.ToBoolean(r["Pago"])
                    });
            }

            dt = MySql.ReadMySql("SELECT g.Data, coalesce(v.nome, 'VEÍCULO EXCLUÍDO') as Veiculo, "
                + "coalesce(t.Descricao, '-') as Tipo, coalesce(l.Descricao, 'LOCAL INDEFINIDO') as Local, "
                + "coalesce(g.valor,0) as Valor, coalesce(g.Pago,false) as Pago from gastosveiculos g "
                + "left join veiculos v on g.CodVeiculo = v.Codigo "
                + "left join tipogastosveiculo t on g.CodGasto = t.Codigo "
                + "left join locaisgastosveiculos l on g.Codlocal = l.Codigo"
                + $" where g.Data >= '{sini}' and g.Data < '{sfim}' order by g.Data, g.codigo");
            if (MySql.Error || dt.Columns.Count == 0)
                return (null, "Não foi possível ler os gastos com veículos.");
            foreach (DataRow r in dt.Rows) {
                if (r["Data"] is DateTime d)
                    Dados.GastosVeiculos.Add(new GastoVeiculoLucro {
                        Data = d, Veiculo = r["Veiculo"]?.ToString() ?? "",
                        Tipo = r["Tipo"]?.ToString() ?? "", Local = r["Local"]?.ToString() ?? "",
                        Valor = Tela.Dec(r["Valor"]), Pago = Convert.ToBoolean(r["Pago"])
                    });
            }
            // The expense rows were filled in query order, by date and then code.
            return (Dados, null);
        }

        private static bool LerPedidos(string query, bool venda, List<PedidoLucro> lista) {
            DataTable dt = MySql.ReadMySql(query, venda);
            if (MySql.Error || dt.Columns.Count == 0) return false;
            foreach (DataRow r in dt.Rows) {
                // Orders without a usable DateTime in Dt are left out of the list and out of every
                // total built from it.
                if (r["Dt"] is DateTime data)
                    lista.Add(new PedidoLucro {
                        Codigo = Convert.ToInt32(r["Cod"]), Data = data, Nome = r["Nome"]?.ToString() ?? "",
                        Bruto = Tela.Dec(r["Bruto"]), Desconto = Tela.Dec(r["Descto"]), Pago = Tela.Dec(r["Quitado"])
                    });
            }
            return true;
        }

        /// <summary>
        /// Totals and profit come from DadosLucro. Only the sum of the two expense totals is
        /// computed here.
        /// </summary>
        private void Mostrar(DadosLucro d) {
            MostrarResumo("V", d.TotVendas);
            MostrarResumo("C", d.TotCompras);
            decimal TotalGasto = d.TotVeiculos + d.TotGastos;
            decimal Lucro = d.Lucro;
            Cards["GV"].Text = Tela.Moeda(d.TotVeiculos);
            Cards["GO"].Text = Tela.Moeda(d.TotGastos);
            Cards["GT"].Text = Tela.Moeda(TotalGasto);
            Cards["LUCRO"].Text = Tela.Moeda(Lucro);
            // A negative profit turns red. Zero and above stay green.
            Cards["LUCRO"].ForeColor = Lucro < 0 ? Tela.ValorVermelho : Tela.ValorVerde;
        }

        private void LimparCards() {
            // Cards are left blank, not "0,00", so an invalid range is not mistaken for an empty
            // period.
            foreach (TextBox card in Cards.Values) card.Text = "";
        }

        private void MostrarResumo(string prefixo, TotaisPedidos t) {
            // The order count is appended only when at least one order exists.
            Cards[prefixo + "B"].Text = Tela.Moeda(t.Bruto) + (t.Pedidos > 0 ? $"   ({t.Pedidos} ped.)" : "");
            Cards[prefixo + "D"].Text = Tela.Moeda(t.Desconto);
            Cards[prefixo + "L"].Text = Tela.Moeda(t.Liquido);
            Cards[prefixo + "P"].Text = Tela.Moeda(t.Pago);
            Cards[prefixo + "R"].Text = Tela.Moeda(t.Pendente);
        }

        //------------------------------------------------------------------------------ PDF
        private void BtPdf_Click(object sender, EventArgs e) => MenuPdf.Show(BtPdf, new Point(0, BtPdf.Height));

        private async void GerarPdf(ModoLucro modo) {
            // Copies Atual into a local first, so a search that replaces Atual during generation
            // does not change what is written.
            DadosLucro dados = Atual;
            if (dados == null || Carregando) return;
            // Falls back to a fixed folder when the configured path does not exist. That folder is
            // created inside the task.
            string pasta = Directory.Exists(ConfigSistema.CaminhoPdf) ? ConfigSistema.CaminhoPdf : @"C:\BrinoNor\Pdf";
            // The file name holds both dates as dd-MM-yyyy and the mode label. Regenerating the
            // same range and mode writes to the same file name again.
            string nome = $"Lucro {dados.De:dd-MM-yyyy} a {dados.Ate:dd-MM-yyyy} ({(modo == ModoLucro.PorDia ? "dia a dia" : modo == ModoLucro.Completo ? "completo" : "resumido")}).pdf";
            string caminho = Path.Combine(pasta, nome);
            BtPdf.Enabled = false;
            LbCarregando.Text = "Gerando PDF...";
            LbCarregando.Visible = true;
            try {
                await Task.Run(() => {
                    Directory.CreateDirectory(pasta);
                    RelatorioLucroPdf.Gerar(dados, modo, caminho);
                });
                // The viewer is opened modally only after the file has been written.
                new VisualizadorPdf(true) { ListcaminhosPdf = { caminho } }.ShowDialog();
            } catch (IOException ex) {
                MessageBox.Show("Não foi possível gravar o PDF (ele está aberto em outro programa?).\n\n" + ex.Message,
                    "Lucros", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } catch (Exception ex) {
                MessageBox.Show("Erro ao gerar o PDF: " + ex.Message, "Lucros", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } finally {
                if (!IsDisposed) {
                    LbCarregando.Text = "Carregando...";
                    // A search may have started while the PDF was being generated. The label goes
                    // back to its loading text and stays visible only if one is still running, and
                    // BtPdf stays off until it finishes.
                    LbCarregando.Visible = Carregando;
                    BtPdf.Enabled = Atual != null && !Carregando;
                }
            }
        }
    }
}
