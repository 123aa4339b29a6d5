/*
 * Lists the order items of one period or one order, read from vendasItens joined with products,
 * orders and clients, and lets the user correct quantities and prices before writing them back.
 * Pesquisar turns the shared filter controls, plus the product, group and zero-price filters on
 * this form, into a SQL where clause. CarregarAsync then runs the item query and the totals query
 * on a worker thread, and a version counter drops any result that a newer search has overtaken.
 * Cell edits and Delete only queue SQL in ListQuery. Salvar writes that queue and recomputes each
 * touched order's VlNota. Pesquisar and PodeSair ask about the queue before it is thrown away.
 */
using BrinoNor.Conf;
using BrinoNor.Impressao;
using BrinoNor.Tarefas;
using System.Data;
using System.Drawing;
using System.Linq.Expressions;

namespace BrinoNor.Acertos
{
    public class Produtos : Form
    {
        /// <summary>
        /// Set true only at the end of Produtos_Load. Until then Pesquisar returns at once, so
        /// events raised while the controls are set up cannot start a query, or touch SugProdutos
        /// before it exists.
        /// </summary>
        bool Carregado;
        /// <summary>
        /// Incremented by each CarregarAsync call. A call applies its result only if the counter
        /// still holds the value it took, so only the newest search fills the grid.
        /// </summary>
        int VersaoCarga;
        /// <summary>
        /// When false, the Cliente header reads Fornecedor, supplier routes replace client routes,
        /// the network filter is skipped, and the flag is passed to every MySql read and write.
        /// </summary>
        public bool Venda = true;
        /// <summary>
        /// Starts true and is raised while the grid is filled or a cell is rewritten by code, so
        /// DataGridView1_CellValueChanged does not treat those writes as user edits.
        /// </summary>
        bool Atualizando = true;
        /// <summary>
        /// The where clause built by Pesquisar. It always starts with "where", because each later
        /// filter is appended with " and ...".
        /// </summary>
        string Filtro = "";
        /// <summary>
        /// Running totals for the bottom boxes. The database sets them on each load, then edits and
        /// deletions adjust them without querying again.
        /// </summary>
        decimal Volumes, Total;
        /// <summary>
        /// Numeric value of the cell last entered. It is used to restore invalid input and as the
        /// old value when working out the change in Volumes and Total.
        /// </summary>
        decimal VlCelulaAnt;
        /// <summary>
        /// Statements not yet saved, in the order they were made. A non-empty list means there are
        /// unsaved changes and keeps BtSalvar enabled.
        /// </summary>
        readonly List<QueryCodPed> ListQuery = [];

        readonly FiltrosAcertos Filtros;

        readonly DateTimePicker DtInicio;
        readonly DateTimePicker DtFinal;
        readonly TextBox TxtCodRelatorio;
        readonly TextBox TxtCliente;
        readonly ComboBox CbRotas;
        readonly ComboBox CbRede;
        readonly CheckedListBox ListCheckFiltros;
        ListaSugestoes? SugProdutos;

        readonly Label LbCarregando;

        System.ComponentModel.IContainer? components;
        Label label13;
        TextBox TxtProdutos;
        Label label15;
        ComboBox CbGrupo;
        Label label16;
        RadioButton RbSemEspaco;
        RadioButton RbEspacoPedidos;
        RadioButton RbEspacoDatas;
        CheckBox CbPreçoZero;
        Button BtPesquisar;
        DataGridView dataGridView1;
        DataGridViewTextBoxColumn CodVenda;
        DataGridViewTextBoxColumn Data;
        DataGridViewTextBoxColumn Cliente;
        DataGridViewTextBoxColumn Quant;
        DataGridViewTextBoxColumn Produto;
        DataGridViewTextBoxColumn Preço;
        DataGridViewTextBoxColumn SubTotal;
        DataGridViewTextBoxColumn Id;
        DataGridViewTextBoxColumn IdProd;
        DataGridViewTextBoxColumn IdCliente;
        DataGridViewTextBoxColumn Pg;
        DataGridViewTextBoxColumn DataPag;
        ContextMenuStrip contextMenuStrip1;
        ToolStripMenuItem toolStripLbPreço;
        ToolStripTextBox toolStripTxtPreço;
        FlowLayoutPanel FlowLegenda;
        Label LbSelect;
        TableLayoutPanel TabelaTotais;
        Label label8;
        Label label1;
        TextBox TxtVolumes;
        TextBox TxtTotal;
        Button BtImprimir;
        Button BtPdf;
        Button BtEstornar;
        Button BtMarcarPago;
        Button BtSalvar;
        Button BtMais;
        ContextMenuStrip MenuMais;
        ToolStripMenuItem MnExecutarTarefas;

        // Posição (Left) de cada filtro no designer
        static readonly (string Nome, int Left)[] FiltrosDoDesigner =
        [
            ("label15", 306),
            ("CbGrupo", 362),
            ("label16", 514),
            ("RbSemEspaco", 586),
            ("RbEspacoPedidos", 650),
            ("RbEspacoDatas", 738),
            ("CbPreçoZero", 816)
        ];

        /// <summary>
        /// One item row, built on the worker thread so the grid is only touched on the UI thread.
        /// Cod is the order code padded for display, and CodNum is the same code as a number, used
        /// to detect a change of order.
        /// </summary>
        record LinhaItem(string Cod, int CodNum, DateTime Data, string Cliente, string Quant, string Produto,
            string Preco, string SubTotal, string Id, string IdProd, string IdCliente, bool Pago, string DataPag);

        /// <summary>
        /// InitializeComponent runs first so the designer fields exist. The filter controls are
        /// then taken from the shared FiltrosAcertos object, so this form reads the values the user
        /// set there.
        /// </summary>
        public Produtos(FiltrosAcertos filtros)
        {
            InitializeComponent();

            Filtros = filtros;
            DtInicio = filtros.DtInicio;
            DtFinal = filtros.DtFinal;
            TxtCodRelatorio = filtros.TxtCodRelatorio;
            TxtCliente = filtros.TxtCliente;
            CbRotas = filtros.CbRotas;
            CbRede = filtros.CbRede;
            ListCheckFiltros = filtros.ListaFiltros;

            CbGrupo.Items.Add("TODOS");
            CbGrupo.Items.AddRange([.. Config.ListGrupos.Select(x => x.Nome)]);
            CbGrupo.SelectedIndex = 0;

            Tela.EstilizarGrid(dataGridView1);
            Tela.SinalizarLinhas(dataGridView1);

            Button[] botoesPadrao = [BtImprimir, BtPdf, BtEstornar];
            foreach (Button b in botoesPadrao)
                Tela.EstilizarBotao(b);

            Tela.EstilizarBotao(BtMais);
            Tela.EstilizarBotao(BtMarcarPago, Tela.Verde);
            Tela.EstilizarBotao(BtSalvar, Tela.Azul);

            // The loading label is added as a child of the grid so it sits over the rows. It is
            // re-centred whenever the grid is resized.
            LbCarregando = new Label
            {
                AutoSize = false,
                Size = new Size(260, 50),
                Text = "CARREGANDO...",
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 12f, FontStyle.Bold),
                BackColor = Color.FromArgb(45, 45, 48),
                ForeColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle,
                Visible = false
            };
            dataGridView1.Controls.Add(LbCarregando);
            dataGridView1.Resize += (s, e) => CentralizarCarregando();

            SizeChanged += (s, e) => AjustarCampos();
        }

        private void Produtos_Load(object sender, EventArgs e)
        {
            // Runs before Carregado is set. Setting the radio buttons here fires
            // RbEspaco_CheckedChanged, but its Pesquisar call returns early.
            if (!Venda)
                dataGridView1.Columns["Cliente"].HeaderText = "Fornecedor";

            int Espaco = ConfigGerais.ConfigGeral.Acertos_Produtos.EspaçoVendasItens;
            RbSemEspaco.Checked = Espaco == 0;
            RbEspacoPedidos.Checked = Espaco == 1;
            RbEspacoDatas.Checked = Espaco == 2;

            ColunasDtgv.GetColuna(this, dataGridView1, "Acertos");
            dataGridView1.ColumnWidthChanged += (s, c) =>
            {
                // Fill columns get their width from the space left over, so only widths the user
                // set are saved.
                if (c.Column.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill) return;
                ColunasDtgv.SetColuna(this, c.Column, "Acertos");
            };

            // Choosing a suggestion, or pressing Enter with no list shown, both start a search.
            // Pesquisar reads the chosen product from SugProdutos.Id.
            SugProdutos = new ListaSugestoes(this, TxtProdutos, BuscarProdutos, 1) { LarguraMinima = 420 };
            SugProdutos.Selecionou += Pesquisar;
            SugProdutos.EnterSemLista += Pesquisar;

            CbGrupo.SelectedIndexChanged += (s, c) => Pesquisar();
            CbPreçoZero.CheckedChanged += (s, d) => Pesquisar();

            // F3 para "pegar" o foco no campo produto
            KeyPreview = true;
            // KeyPreview makes the form see keys before the focused control, so F3 works from
            // anywhere. Marking the key handled keeps it from reaching that control.
            KeyDown += (s, f) =>
            {
                if (f.KeyCode == Keys.F3)
                {
                    f.Handled = f.SuppressKeyPress = true;
                    TxtProdutos.Focus();
                    TxtProdutos.SelectAll();
                }
            };

            MontarLegenda();
            AjustarCampos();

            // Must come before Pesquisar, which returns while Carregado is false. This call makes
            // the first load.
            Carregado = true;
            Pesquisar();
        }

        // Os filtros acompanham a largura atual da janela, e o "a mais" cai no campo do produto.
        void AjustarCampos()
        {
            // The designer placed TxtProdutos at Left 78, so its current Left over 78 gives the
            // display scale. The extra width over 1102 units, capped at 220, shifts every filter
            // right and widens the product box. At scale 1 and width 1166: dif = 64, TxtProdutos
            // becomes 284 wide and CbGrupo moves to 426.
            float esc = TxtProdutos.Left > 0 ? TxtProdutos.Left / 78f : 1;
            int dif = (int)Math.Round(Math.Clamp(ClientSize.Width - 1102 * esc, 0, 220 * esc));

            TxtProdutos.Width = (int)Math.Round(220 * esc) + dif;
            foreach ((string Nome, int Left) in FiltrosDoDesigner)
            {
                Control? c = Controls.Find(Nome, true).FirstOrDefault();
                if (c is not null)
                    c.Left = (int)Math.Round(Left * esc) + dif;
            }
        }

        void CentralizarCarregando()
        {
            // Math.Max keeps the label at the top-left corner when the grid is smaller than the
            // label, instead of placing it at a negative position.
            LbCarregando.Location = new Point(
                Math.Max(0, (dataGridView1.ClientSize.Width - LbCarregando.Width) / 2),
                Math.Max(0, (dataGridView1.ClientSize.Height - LbCarregando.Height) / 2));
        }

        void MostrarCarregando(bool mostrar)
        {
            // Called after an await, when the form may already be closed.
            if (IsDisposed) return;

            if (mostrar)
            {
                CentralizarCarregando();
                LbCarregando.BringToFront();
            }
            LbCarregando.Visible = mostrar;
            Cursor = mostrar ? Cursors.AppStarting : Cursors.Default;
        }

        void MontarLegenda()
        {
            FlowLegenda.Controls.Clear();
            FlowLegenda.Controls.Add(new Label
            {
                AutoSize = true,
                Text = "PG",
                BackColor = Tela.CorPago,
                ForeColor = Color.Black,
                Font = new Font("Segoe UI", 8.5f, FontStyle.Bold),
                Padding = new Padding(6, 2, 6, 2),
                Margin = new Padding(0, 3, 6, 0)
            });
            FlowLegenda.Controls.Add(new Label
            {
                AutoSize = true,
                Text = "item pago   •   Quant. e Preço ✎: altere direto na grade   •   Delete: remove o item   •   Botão direito: um preço para todas as células de preço selecionadas",
                ForeColor = Color.Gray,
                Font = new Font("Segoe UI", 8.5f),
                Margin = new Padding(2, 5, 0, 0)
            });
        }

        void AtualizarContagem()
        {
            int n = dataGridView1.RowCount;
            // Every grid row is an item, since grouping is stored in row Tags rather than in extra
            // rows, so the row count is the item count.
            LbSelect.Text = n == 1 ? "1 ITEM" : $"{n} ITENS";
        }

        void DataGridView1_SelectionChanged(object sender, EventArgs e)
        {
        }

        // Sugestões de produtos por código ou parte da descrição
        DataTable? BuscarProdutos(string texto)
        {
            // Backslashes and single quotes are doubled so the typed text stays inside the SQL
            // string literal. The query matches an exact code or any description containing the
            // text, and returns at most 15 rows sorted by description.
            string t = texto.Replace("\\", "\\\\").Replace("'", "''");
            return MySql.ReadMySql("select codigo,descricao from produtos"
                + $" where codigo = '{t}' or descricao like '%{t}%' order by descricao limit 15");
        }

        // Salvar/descartar o que ainda não foi gravado antes de puxar outra consulta
        bool ConfirmarDescartarAlteracoes()
        {
            // Returns true when the caller may drop the queue. Yes returns Salvar's result, so a
            // failed write keeps the edits and stops the caller. No clears the queue and the Save
            // button.
            if (ListQuery.Count == 0) return true;

            DialogResult r = MessageBox.Show("Há alterações de quantidade/preço que ainda não foram salvas.\nDeseja salvar agora?",
                "CalteNia avisa", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

            if (r == DialogResult.Cancel) return false;
            if (r == DialogResult.Yes) return Salvar();

            ListQuery.Clear();
            BtSalvar.Enabled = false;
            return true;
        }

        /// <summary>
        /// Lets the owner ask, before closing, whether unsaved edits may be lost.
        /// </summary>
        public bool PodeSair() => ConfirmarDescartarAlteracoes();

        public void Pesquisar()
        {
            // Runs only after Load and while the form is open, and only after the user has settled
            // any pending edits.
            if (!Carregado || IsDisposed) return;
            if (!ConfirmarDescartarAlteracoes()) return;

            ListQuery.Clear();
            BtSalvar.Enabled = false;

            if (DtInicio.Value.Date > DtFinal.Value.Date)
            {
                Global.Aviso("A data de início deve ser menor ou igual à data final.");
                return;
            }

            string COD = TxtCodRelatorio.Text.Trim().ToUpper();

            // A purely numeric code selects that one order, such as "123" giving Codigo=123. "C"
            // followed by digits selects by codNota, such as "C45" giving codNota=45. Anything
            // else, including an empty box, falls back to the date range and the other filters.
            if (int.TryParse(COD, out int ped))
            {
                Filtro = "where vendasItens.Codigo=" + ped;
            }
            else if (COD.Length > 1 && COD[0] == 'C' && int.TryParse(COD[1..], out int nota))
            {
                Filtro = "where codNota=" + nota;
            }
            else
            {
                string Inicio = DtInicio.Value.ToString("yyyy-MM-dd");
                string Final = DtFinal.Value.ToString("yyyy-MM-dd");

                Filtro = $"where dataVenda >= '{Inicio}' and dataVenda <= '{Final}'";

                // A filter is added only when the client id and product id parse as integers, so
                // an empty or free-text choice adds no condition.
                if (int.TryParse(Filtros.IdCliente(), out int idcliente))
                    Filtro += " and IdCliente = " + idcliente;

                if (int.TryParse(SugProdutos!.Id, out int idprod))
                    Filtro += " and IdProd = " + idprod;

                // Index 0 of the route and network lists adds no condition. A specific route is
                // looked up by name in the client or the supplier route list, depending on Venda.
                if (CbRotas.SelectedIndex > 0)
                {
                    int IdRota = Venda
                        ? Config.ListRotasClientes.First(x => x.Nome.Equals(CbRotas.Text)).Id
                        : Config.ListRotasForn.First(x => x.Nome.Equals(CbRotas.Text)).Id;
                    Filtro += " and rota = " + IdRota;
                }
                if (CbRede.SelectedIndex > 0 && Venda)
                    Filtro += " and IdRede = " + Redes.ListRedes.First(x => x.Nome.Equals(CbRede.Text)).Id;

                // Each checked item is matched by name against the three configured filters. A
                // checked name that matches none adds nothing.
                foreach (string item in ListCheckFiltros.CheckedItems)
                {
                    if (item == BrinoNor.Conf.Filtros.Filtro1.Nome) Filtro += " and filtro1 = true";
                    else if (item == BrinoNor.Conf.Filtros.Filtro2.Nome) Filtro += " and filtro2 = true";
                    else if (item == BrinoNor.Conf.Filtros.Filtro3.Nome) Filtro += " and filtro3 = true";
                }

                if (CbPreçoZero.Checked) Filtro += " and vendasItens.preco = 0";

                if (CbGrupo.SelectedIndex > 0)
                    Filtro += " and Grupo = " + Config.ListGrupos[CbGrupo.SelectedIndex - 1].Id;
            }

            // Appended in every mode, so cancelled items stay hidden even when searching by order
            // code.
            Filtro += " and cancelado = false";

            // The buttons are updated before the query finishes, based on the code box, the chosen
            // client and whether edits are pending.
            AtualizarBotoes();
            _ = CarregarAsync();
        }

        private void BtPesquisar_Click(object sender, EventArgs e)
        {
            Pesquisar();
        }

        async Task CarregarAsync()
        {
            // The version and the filter are captured before the await. A later Pesquisar can
            // change Filtro and bump VersaoCarga while this query runs, and both checks after the
            // await rely on these copies.
            int Versao = ++VersaoCarga;
            string FiltroAtual = Filtro;

            MostrarCarregando(true);
            List<LinhaItem>? linhas;
            decimal volumes, total;
            try
            {
                (linhas, volumes, total) = await Task.Run(() =>
                {
                    // Only the where clause changes between searches. "group by vendasitens.id"
                    // gives one row per item even if a join repeats it.
                    const string sqlItens = "SELECT vendasitens.Codigo 'Cod'," +
                        "DataVenda as 'Data'," +
                        "Apelido as 'Ape'," +
                        "Descricao," +
                        "Quant," +
                        "vendasitens.preco as 'Preco'," +
                        "round((quant*vendasitens.preco),2) as 'SubTotal'," +
                        "Id," +
                        "IdProd," +
                        "IdCliente as 'IdCli'," +
                        "Pg," +
                        "DtPag " +
                        "FROM vendasitens join produtos on vendasitens.IdProd = produtos.codigo " +
                        "join vendasped on vendasitens.codigo = vendasped.codigo " +
                        "join clientes on vendasped.IdCliente = clientes.codigo ";

                    long inicioItens = Environment.TickCount64;
                    DataTable T = MySql.ReadMySql(sqlItens + FiltroAtual +
                        " group by vendasitens.id order by vendasitens.codigo,descricao", Venda);
                    long tempoItens = Environment.TickCount64 - inicioItens;
                    // On a database error the lambda returns null lists and zero totals. The grid
                    // then stays as it was and only the loading label is hidden.
                    if (MySql.Error)
                        return (null, 0m, 0m);

                    List<LinhaItem> itens = new(T.Rows.Count);
                    foreach (DataRow r in T.Rows)
                    {
                        int Cod = Convert.ToInt32(r["Cod"]);
                        // The order code is padded to six digits for display and grouping text, so
                        // 42 becomes "000042".
                        itens.Add(new LinhaItem(Cod.ToString().PadLeft(6, '0'),
                            Cod,
                            Convert.ToDateTime(r["Data"]),
                            r["Ape"].ToString() ?? "",
                            r["Quant"].ToString() ?? "",
                            r["Descricao"].ToString() ?? "",
                            r["Preco"].ToString() ?? "",
                            r["SubTotal"].ToString() ?? "",
                            r["Id"].ToString() ?? "",
                            r["IdProd"].ToString() ?? "",
                            r["IdCli"].ToString() ?? "",
                            Convert.ToBoolean(r["Pg"]),
                            r["DtPag"].ToString() ?? ""));
                    }

                    long inicioTotais = Environment.TickCount64;
                    (decimal vol, decimal tot) = LerVolumes(FiltroAtual);
                    long tempoTotais = Environment.TickCount64 - inicioTotais;

                    // Registra as pesquisas que passam de 1,5 s
                    if (tempoItens + tempoTotais > 1500)
                        Global.Log($"Acertos → Produtos ({(Venda ? "vendas" : "compras")}): a pesquisa levou {(tempoItens + tempoTotais) / 1000d:0.0} s " +
                            $"(itens {tempoItens / 1000d:0.0} s, totais {tempoTotais / 1000d:0.0} s, {itens.Count} linhas) — {FiltroAtual}", "Lentidao");

                    return (itens, vol, tot);
                });
            }
            catch (Exception ex)
            {
                // A failure of a search that a newer one has replaced is dropped silently. Only
                // the current search shows the error.
                if (Versao != VersaoCarga || IsDisposed) return;
                MostrarCarregando(false);
                MessageBox.Show("Erro ao carregar os produtos: " + ex.Message, "CalteNia avisa", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Back on the UI thread here. If a newer search started or the form closed, this
            // result is discarded without touching the grid or the totals.
            if (Versao != VersaoCarga || IsDisposed) return;

            MostrarCarregando(false);
            if (linhas is null) return;

            PreencherGrid(linhas);
            Volumes = volumes;
            Total = total;
            MostrarVolumes();
        }

        // Soma dos volumes e do total com o mesmo filtro da grade
        (decimal, decimal) LerVolumes(string filtro)
        {
            // Uses the same joins and filter as the grid but without grouping. coalesce turns an
            // empty result into 0 instead of null.
            DataTable S = MySql.ReadMySql("SELECT round(coalesce(sum(quant),0),2) as 'Volumes'," +
                "round(coalesce(sum(quant * vendasitens.preco),0),2) as 'Total' from vendasItens " +
                "join produtos on vendasitens.IdProd = produtos.codigo " +
                "join vendasped on vendasitens.codigo = vendasped.codigo " +
                "join clientes on vendasped.IdCliente = clientes.codigo " + filtro, Venda);

            // On an error or with no row, both totals read zero.
            if (MySql.Error || S.Rows.Count == 0)
                return (0m, 0m);

            return (Tela.Dec(S.Rows[0]["Volumes"]), Tela.Dec(S.Rows[0]["Total"]));
        }

        void MostrarVolumes()
        {
            TxtVolumes.Text = Volumes.ToString("N2", Tela.PtBr);
            TxtTotal.Text = Tela.Moeda(Total);
        }

        void PreencherGrid(List<LinhaItem> linhas)
        {
            // Atualizando stays raised while rows are added, so the cells they create do not count
            // as edits.
            Atualizando = true;
            dataGridView1.SuspendLayout();
            dataGridView1.Rows.Clear();

            List<DataGridViewRow> RowsIten = new(linhas.Count + 32);

            bool EspaçoItensData = RbEspacoDatas.Checked;
            bool EspaçoPed = RbEspacoPedidos.Checked;
            // Grouping starts from the first row's order and date, so the first group is numbered
            // 0.
            int CodAtual = linhas.Count > 0 ? linhas[0].CodNum : 0;
            DateTime DataAtual = linhas.Count > 0 ? linhas[0].Data.Date : DateTime.MinValue;
            int Espaços = 0;

            foreach (LinhaItem i in linhas)
            {
                // In PEDIDOS mode the counter advances when the order changes. In DATAS mode it
                // advances when the day changes, and the else-if means dates are not checked in
                // PEDIDOS mode. Orders 5, 5, 7, 9 give Tags 0, 0, 1, 2.
                if (EspaçoPed && i.CodNum != CodAtual)
                {
                    Espaços++;
                    CodAtual = i.CodNum;
                }
                else if (EspaçoItensData)
                {
                    if (i.Data.Date != DataAtual)
                    {
                        Espaços++;
                        DataAtual = i.Data.Date;
                    }
                }

                DataGridViewRow n = new DataGridViewRow();
                n.CreateCells(dataGridView1, i.Cod, i.Data.ToShortDateString(), i.Cliente, i.Quant, i.Produto,
                    i.Preco, i.SubTotal, i.Id, i.IdProd, i.IdCliente, i.Pago ? "PG" : "", i.DataPag);

                // With NÃO selected, rows get no Tag.
                if (EspaçoPed || EspaçoItensData)
                    n.Tag = Espaços;

                if (i.Pago)
                    n.Cells[dataGridView1.Columns["Pg"].Index].Style.BackColor = Tela.CorPago;

                RowsIten.Add(n);
            }

            // Rows are built off the grid and added in one call, between SuspendLayout and
            // ResumeLayout.
            dataGridView1.Rows.AddRange([.. RowsIten]);
            dataGridView1.ResumeLayout();
            dataGridView1.ClearSelection();
            Atualizando = false;
            AtualizarContagem();
        }

        // Guarda o valor da célula antes de editar, para o valor do total caso o valor não seja válido
        private void DataGridView1_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells have index -1 and are skipped.
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;

            VlCelulaAnt = Tela.Dec(dataGridView1[e.ColumnIndex, e.RowIndex].Value);
        }

        private void DataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Edits are handled only in the two editable columns, and only when the change comes
            // from the user.
            if (Atualizando || e.RowIndex < 0) return;

            string ColName = dataGridView1.Columns[e.ColumnIndex].Name;
            if (ColName != "Quant" && ColName != "Preço") return;

            DataGridViewRow r = dataGridView1.Rows[e.RowIndex];

            object? value = dataGridView1[e.ColumnIndex, e.RowIndex].Value;

            Atualizando = true;
            // Non-numeric or empty input is replaced by the value saved in
            // DataGridView1_CellEnter, formatted with two decimals, and nothing is queued.
            if (value is null || !Global.E_numero(value.ToString() ?? ""))
            {
                dataGridView1[e.ColumnIndex, e.RowIndex].Value = VlCelulaAnt.ToString("0.00");
                Atualizando = false;
                return;
            }

            // Writing the formatted value raises CellValueChanged again. Atualizando is still
            // raised, so that second call returns at once.
            dataGridView1[e.ColumnIndex, e.RowIndex].Value = string.Format("{0:0.00}", Convert.ToDecimal(value));
            Atualizando = false;

            decimal Quant = Tela.Dec(r.Cells["Quant"].Value);
            decimal Preco = Tela.Dec(r.Cells["Preço"].Value);
            // Invariant culture gives a dot decimal separator, as SQL number literals need,
            // whatever the user's locale.
            string QuantPonto = Quant.ToString(System.Globalization.CultureInfo.InvariantCulture);
            string PrecoPonto = Preco.ToString(System.Globalization.CultureInfo.InvariantCulture);
            string Id = r.Cells["Id"].Value?.ToString() ?? "";
            string CodPed = r.Cells["CodVenda"].Value?.ToString() ?? "";

            if (ColName == "Quant")
            {
                ListQuery.Add(new QueryCodPed
                {
                    Query = $"update vendasItens set Quant={QuantPonto} where Id={Id};",
                    CodPed = CodPed
                });

                // Only the change is applied. Quant 2 to 5 at price 3 adds 3 to Volumes and 9 to
                // Total.
                Volumes += Quant - VlCelulaAnt;
                Total += (Quant - VlCelulaAnt) * Preco;
            }
            else
            {
                string IdProd = r.Cells["IdProd"].Value?.ToString() ?? "";
                string IdCliente = r.Cells["IdCliente"].Value?.ToString() ?? "";

                // A price edit also rewrites this client's saved price for the product in
                // precosClientes.
                ListQuery.Add(new QueryCodPed
                {
                    Query = $"update vendasItens set Preco={PrecoPonto} where Id={Id};" +
                        $"update precosClientes set preco={PrecoPonto} where IdProd={IdProd} and idCliente={IdCliente};",
                    CodPed = CodPed
                });

                Total += (Preco - VlCelulaAnt) * Quant;
            }

            // The new value becomes the base, so a second edit of the same cell without leaving it
            // is measured from this value.
            VlCelulaAnt = ColName == "Quant" ? Quant : Preco;
            r.Cells["SubTotal"].Value = string.Format("{0:0.00}", Quant * Preco);

            MostrarVolumes();

            // Enabling Save raises EnabledChanged, which runs AtualizarBotoes and disables
            // printing and payment actions while edits are pending.
            if (!BtSalvar.Enabled) BtSalvar.Enabled = true;
        }

        private void DataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            // Acts only with exactly one cell selected. Rows without an order code are ignored.
            if (e.KeyCode != Keys.Delete || dataGridView1.SelectedCells.Count != 1) return;

            int i = dataGridView1.SelectedCells[0].RowIndex;
            DataGridViewRow d = dataGridView1.Rows[i];

            if (d.Cells["CodVenda"].Value is null) return;

            string Id = d.Cells["Id"].Value?.ToString() ?? "";
            string Produto = d.Cells["Produto"].Value?.ToString() ?? "";

            if (MessageBox.Show("Tem certeza que deseja remover o produto " + Produto + "?\n(Só é apagado ao salvar as alterações.)",
                "CalteNia avisa", MessageBoxButtons.OKCancel) == DialogResult.Cancel) return;

            // The delete is only queued. The row leaves the grid and the totals now, and Salvar
            // runs the delete.
            ListQuery.Add(new QueryCodPed
            {
                Query = "delete from vendasItens where Id = " + Id + ";",
                CodPed = d.Cells["CodVenda"].Value?.ToString() ?? ""
            });

            Volumes -= Tela.Dec(d.Cells["Quant"].Value);
            Total -= Tela.Dec(d.Cells["SubTotal"].Value);
            dataGridView1.Rows.RemoveAt(i);
            MostrarVolumes();
            AtualizarContagem();

            BtSalvar.Enabled = true;
            e.Handled = true;
        }

        // Um preço para todas as células de preço selecionadas (e o total recalculado na hora).
        private void ToolStripTxtPreço_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;

            string texto = toolStripTxtPreço.Text;
            // Enter is suppressed and the menu closes before any checks run, so non-numeric input
            // or an empty selection simply does nothing.
            e.SuppressKeyPress = true;
            contextMenuStrip1.Close();
            toolStripTxtPreço.Text = "";

            if (!Global.E_numero(texto) || dataGridView1.SelectedCells.Count == 0) return;

            string Preco = string.Format("{0:0.00}", Convert.ToDecimal(texto));
            foreach (DataGridViewCell c in dataGridView1.SelectedCells)
            {
                // Only Preço cells count, so other columns in the selection are skipped. Each new
                // Value raises CellValueChanged, which queues the update and fixes SubTotal.
                // VlCelulaAnt is set first so that handler has the right old price.
                if (c.OwningColumn.Name == "Preço" && c.Value is not null)
                {
                    VlCelulaAnt = Tela.Dec(c.Value);
                    c.Value = Preco;
                }
            }

            // After all the cells change, Total is summed again from the SubTotal cells, not from
            // the running changes.
            Total = SomarTotal();
            MostrarVolumes();
        }

        decimal SomarTotal()
        {
            decimal total = 0;
            foreach (DataGridViewRow r in dataGridView1.Rows)
            {
                // Rows with no order code are left out of the sum.
                if (r.Cells["CodVenda"].Value is not null)
                    total += Tela.Dec(r.Cells["SubTotal"].Value);
            }
            return total;
        }

        // Regrava os itens e o total (VlNota) dos pedidos alterados
        bool Salvar()
        {
            // Nothing queued counts as success, so ConfirmarDescartarAlteracoes can return the
            // result directly.
            if (ListQuery.Count == 0) return true;

            // Each order appears once, such as edits on 000012, 000012 and 000015 giving
            // "000012,000015". The codes go into IN unquoted, so MySQL reads them as the numbers
            // 12 and 15.
            string CodPedidos = string.Join(",", ListQuery.Select(x => x.CodPed).Distinct());
            // Queued statements run in the order they were made, then VlNota is set to the sum of
            // quantity times price for each touched order. The left join with coalesce gives 0 to
            // an order whose items were all deleted.
            string Updates = string.Concat(ListQuery.Select(x => x.Query)) +
                "update Vendasped inner join(" +
                " select Vendasped.Codigo,coalesce(SUM(QUANT * PRECO),0) AS SOMA" +
                " from Vendasped" +
                " left JOIN Vendasitens on Vendasped.Codigo = Vendasitens.Codigo where Vendasped.Codigo in(" + CodPedidos + ") group by Vendasped.Codigo" +
                " )as b2 on Vendasped.Codigo = b2.Codigo set Vendasped.VlNota = b2.soma;";

            // Everything goes in one write. On failure the queue and the Save button stay as they
            // are, so the user can try again.
            if (!MySql.WriteMySql(Updates, Venda)) return false;

            ListQuery.Clear();
            BtSalvar.Enabled = false;

            return true;
        }

        private void BtSalvar_Click(object sender, EventArgs e)
        {
            Salvar();
        }

        // Um só evento para os três botões de separação.
        private void RbEspaco_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged also fires on the button being unchecked. Ignoring that one gives one
            // run per switch.
            if (sender is not RadioButton rb || !rb.Checked) return;

            int Espaco = RbEspacoPedidos.Checked ? 1
                       : RbEspacoDatas.Checked ? 2
                       : 0;

            // The in-memory setting changes only when saving it succeeds. The grid is then
            // searched again, because the grouping is applied while filling it.
            if (ConfigGerais.SetConfigGeral(x => x.Acertos_Produtos.EspaçoVendasItens, Espaco))
                ConfigGerais.ConfigGeral.Acertos_Produtos.EspaçoVendasItens = Espaco;

            Pesquisar();
        }

        private void BtMais_Click(object sender, EventArgs e)
        {
            // A negative Y equal to the menu height opens the menu just above the button.
            MenuMais.Show(BtMais, new Point(0, -MenuMais.PreferredSize.Height));
        }

        private void MnExecutarTarefas_Click(object sender, EventArgs e)
        {
            ExecutarTarefasRapido.Abrir(this);
        }

        // Linhas da grade que são itens de pedido
        List<DataGridViewRow> LinhasDeItens()
        {
            // Only rows with an order code are items, which is the same test SomarTotal uses.
            return dataGridView1.Rows.Cast<DataGridViewRow>()
                .Where(r => r.Cells["CodVenda"].Value is not null).ToList();
        }

        // Imprimir/PDF/Estornar/Marcar pago só com um cliente escolhido, sem código de pedido e sem alterações pendentes
        private void AtualizarBotoes()
        {
            // Requires no pending edits, a code box that is not a plain number, and a client id
            // that parses as an integer. A "C" code still passes, and these actions then use the
            // rows on screen.
            bool ConsultaReal = !BtSalvar.Enabled && !int.TryParse(TxtCodRelatorio.Text.Trim(), out _)
                && int.TryParse(Filtros.IdCliente(), out _);

            BtEstornar.Enabled = BtPdf.Enabled = ConsultaReal;
            BtMarcarPago.Enabled = BtImprimir.Enabled = ConsultaReal;
        }

        private void BtSalvar_EnabledChanged(object sender, EventArgs e)
        {
            AtualizarBotoes();
        }

        (string Pedidos, string Produtos)? ListasParaImpressao()
        {
            // Returns null when there are no item rows. Otherwise it gives comma lists of distinct
            // padded order codes and distinct product ids, for the print and PDF forms.
            List<DataGridViewRow> itens = LinhasDeItens();
            if (itens.Count == 0) return null;

            string Pedidos = string.Join(",", itens.Select(r => r.Cells["CodVenda"].Value!.ToString()).Distinct());
            string ListIdProd = string.Join(",", itens.Select(r => Convert.ToInt32(r.Cells["IdProd"].Value)).Distinct());
            return (Pedidos, ListIdProd);
        }

        private void BtImprimir_Click(object sender, EventArgs e)
        {
            // The pattern both rejects null and splits the tuple into the two lists.
            if (ListasParaImpressao() is not (string Pedidos, string ListIdProd)) return;

            Imprimir Frm = new()
            {
                ListPedidos = Pedidos,
                ListIdProd = ListIdProd,
                Venda = Venda
            };
            Sombra.ShowDialogComSombra(Frm, this);
        }

        private void BtPdf_Click(object sender, EventArgs e)
        {
            if (ListasParaImpressao() is not (string Pedidos, string ListIdProd)) return;

            PDF Frm = new()
            {
                ListPedidos = Pedidos,
                ListIdProd = ListIdProd,
                Venda = Venda
            };
            Sombra.ShowDialogComSombra(Frm, this);
        }

        private void BtMarcarPago_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> itens = LinhasDeItens();
            if (itens.Count == 0) return;

            // Sends the id of every listed item, not just the order codes, so only these items are
            // marked.
            string Listcod = string.Join(",", itens.Select(r => r.Cells["Id"].Value!.ToString()));

            MarcarPagoIten Frm = new(Listcod, Venda)
            {
                TxtCliente = { Text = TxtCliente.Text },
                TxtProduto = { Text = TxtProdutos.Text.Length > 0 ? TxtProdutos.Text : "TODOS" },
                textBox3 = { Text = "R$ " + TxtTotal.Text }
            };
            Sombra.ShowDialogComSombra(Frm, this);

            // Rows are painted only if the dialog reports it marked them, and the paid date shown
            // is today.
            if (!Frm.MarcouPago) return;

            // Pinta na hora, sem refazer a consulta.
            string DataPago = DateTime.Now.ToString("dd/MM/yyyy");
            foreach (DataGridViewRow r in itens)
            {
                r.Cells["Pg"].Style.BackColor = Tela.CorPago;
                r.Cells["Pg"].Value = "PG";
                r.Cells["DataPag"].Value = DataPago;
            }
        }

        private void BtEstornar_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> itens = LinhasDeItens();
            if (itens.Count == 0) return;

            if (MessageBox.Show("Tem certeza que deseja estornar o pagamento dos pedidos da lista?",
                "CalteNia avisa", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel) return;

            // Order codes are converted back to numbers and made distinct. The reset covers every
            // item of those orders, including items filtered out of the grid, and each order's
            // paid fields.
            string Listcod = string.Join(",", itens.Select(r => Convert.ToInt32(r.Cells["CodVenda"].Value)).Distinct());

            // Rows are cleared only after the write succeeds. If it fails, the grid keeps showing
            // them as paid.
            if (!MySql.WriteMySql($"update vendasItens set pg=false,DtPag='' where codigo in({Listcod});" +
                $"update vendasPed set vlPago=0,pago=false,dataPag='' where codigo in({Listcod})", Venda))
                return;

            // Despinta na hora
            foreach (DataGridViewRow r in itens)
            {
                r.Cells["Pg"].Style.BackColor = System.Drawing.Color.Empty;
                r.Cells["Pg"].Value = "";
                r.Cells["DataPag"].Value = "";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires their event handlers. The positions of the filters must
        /// match FiltrosDoDesigner, and TxtProdutos must sit at Left 78 with Width 220, or
        /// AjustarCampos will compute wrong scales and offsets.
        /// </summary>
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            label13 = new Label();
            TxtProdutos = new TextBox();
            label15 = new Label();
            CbGrupo = new ComboBox();
            label16 = new Label();
            RbSemEspaco = new RadioButton();
            RbEspacoPedidos = new RadioButton();
            RbEspacoDatas = new RadioButton();
            CbPreçoZero = new CheckBox();
            BtPesquisar = new Button();
            dataGridView1 = new DataGridView();
            CodVenda = new DataGridViewTextBoxColumn();
            Data = new DataGridViewTextBoxColumn();
            Cliente = new DataGridViewTextBoxColumn();
            Quant = new DataGridViewTextBoxColumn();
            Produto = new DataGridViewTextBoxColumn();
            Preço = new DataGridViewTextBoxColumn();
            SubTotal = new DataGridViewTextBoxColumn();
            Id = new DataGridViewTextBoxColumn();
            IdProd = new DataGridViewTextBoxColumn();
            IdCliente = new DataGridViewTextBoxColumn();
            Pg = new DataGridViewTextBoxColumn();
            DataPag = new DataGridViewTextBoxColumn();
            contextMenuStrip1 = new ContextMenuStrip(components);
            BtMais = new Button();
            MenuMais = new ContextMenuStrip(components);
            MnExecutarTarefas = new ToolStripMenuItem();
            toolStripLbPreço = new ToolStripMenuItem();
            toolStripTxtPreço = new ToolStripTextBox();
            FlowLegenda = new FlowLayoutPanel();
            LbSelect = new Label();
            TabelaTotais = new TableLayoutPanel();
            label8 = new Label();
            label1 = new Label();
            TxtVolumes = new TextBox();
            TxtTotal = new TextBox();
            BtImprimir = new Button();
            BtPdf = new Button();
            BtEstornar = new Button();
            BtMarcarPago = new Button();
            BtSalvar = new Button();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            contextMenuStrip1.SuspendLayout();
            MenuMais.SuspendLayout();
            TabelaTotais.SuspendLayout();
            SuspendLayout();
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Font = new Font("Segoe UI", 9f);
            label13.ForeColor = Color.Silver;
            label13.Location = new Point(0, 12);
            label13.Name = "label13";
            label13.Size = new Size(76, 20);
            label13.TabIndex = 18;
            label13.Text = "PRODUTO";
            // 
            // TxtProdutos
            // 
            TxtProdutos.BorderStyle = BorderStyle.FixedSingle;
            TxtProdutos.CharacterCasing = CharacterCasing.Upper;
            TxtProdutos.Font = new Font("Segoe UI", 12f);
            TxtProdutos.Location = new Point(78, 5);
            TxtProdutos.Name = "TxtProdutos";
            TxtProdutos.PlaceholderText = "TODOS  [F3]";
            TxtProdutos.Size = new Size(220, 34);
            TxtProdutos.TabIndex = 0;
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Font = new Font("Segoe UI", 9f);
            label15.ForeColor = Color.Silver;
            label15.Location = new Point(306, 12);
            label15.Name = "label15";
            label15.Size = new Size(57, 20);
            label15.TabIndex = 17;
            label15.Text = "GRUPO";
            // 
            // CbGrupo
            // 
            CbGrupo.DropDownStyle = ComboBoxStyle.DropDownList;
            CbGrupo.Font = new Font("Segoe UI", 12f);
            CbGrupo.FormattingEnabled = true;
            CbGrupo.Location = new Point(362, 4);
            CbGrupo.Name = "CbGrupo";
            CbGrupo.Size = new Size(146, 36);
            CbGrupo.TabIndex = 1;
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Font = new Font("Segoe UI", 9f);
            label16.ForeColor = Color.Silver;
            label16.Location = new Point(514, 12);
            label16.Name = "label16";
            label16.Size = new Size(70, 20);
            label16.TabIndex = 16;
            label16.Text = "SEPARAR";
            // 
            // RbSemEspaco
            // 
            RbSemEspaco.Appearance = Appearance.Button;
            RbSemEspaco.BackColor = Color.FromArgb(45, 45, 48);
            RbSemEspaco.FlatAppearance.BorderSize = 0;
            RbSemEspaco.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbSemEspaco.FlatStyle = FlatStyle.Flat;
            RbSemEspaco.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
            RbSemEspaco.ForeColor = Color.White;
            RbSemEspaco.Location = new Point(586, 4);
            RbSemEspaco.Name = "RbSemEspaco";
            RbSemEspaco.Size = new Size(62, 34);
            RbSemEspaco.TabIndex = 2;
            RbSemEspaco.Text = "NÃO";
            RbSemEspaco.TextAlign = ContentAlignment.MiddleCenter;
            RbSemEspaco.UseVisualStyleBackColor = false;
            RbSemEspaco.CheckedChanged += RbEspaco_CheckedChanged;
            // 
            // RbEspacoPedidos
            // 
            RbEspacoPedidos.Appearance = Appearance.Button;
            RbEspacoPedidos.BackColor = Color.FromArgb(45, 45, 48);
            RbEspacoPedidos.FlatAppearance.BorderSize = 0;
            RbEspacoPedidos.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbEspacoPedidos.FlatStyle = FlatStyle.Flat;
            RbEspacoPedidos.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
            RbEspacoPedidos.ForeColor = Color.White;
            RbEspacoPedidos.Location = new Point(650, 4);
            RbEspacoPedidos.Name = "RbEspacoPedidos";
            RbEspacoPedidos.Size = new Size(86, 34);
            RbEspacoPedidos.TabIndex = 3;
            RbEspacoPedidos.Text = "PEDIDOS";
            RbEspacoPedidos.TextAlign = ContentAlignment.MiddleCenter;
            RbEspacoPedidos.UseVisualStyleBackColor = false;
            RbEspacoPedidos.CheckedChanged += RbEspaco_CheckedChanged;
            // 
            // RbEspacoDatas
            // 
            RbEspacoDatas.Appearance = Appearance.Button;
            RbEspacoDatas.BackColor = Color.FromArgb(45, 45, 48);
            RbEspacoDatas.FlatAppearance.BorderSize = 0;
            RbEspacoDatas.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbEspacoDatas.FlatStyle = FlatStyle.Flat;
            RbEspacoDatas.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
            RbEspacoDatas.ForeColor = Color.White;
            RbEspacoDatas.Location = new Point(738, 4);
            RbEspacoDatas.Name = "RbEspacoDatas";
            RbEspacoDatas.Size = new Size(72, 34);
            RbEspacoDatas.TabIndex = 4;
            RbEspacoDatas.Text = "DATAS";
            RbEspacoDatas.TextAlign = ContentAlignment.MiddleCenter;
            RbEspacoDatas.UseVisualStyleBackColor = false;
            RbEspacoDatas.CheckedChanged += RbEspaco_CheckedChanged;
            // 
            // CbPreçoZero
            // 
            CbPreçoZero.Appearance = Appearance.Button;
            CbPreçoZero.BackColor = Color.FromArgb(45, 45, 48);
            CbPreçoZero.FlatAppearance.BorderSize = 0;
            CbPreçoZero.FlatAppearance.CheckedBackColor = Color.FromArgb(234, 88, 12);
            CbPreçoZero.FlatStyle = FlatStyle.Flat;
            CbPreçoZero.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
            CbPreçoZero.ForeColor = Color.White;
            CbPreçoZero.Location = new Point(816, 4);
            CbPreçoZero.Name = "CbPreçoZero";
            CbPreçoZero.Size = new Size(161, 34);
            CbPreçoZero.TabIndex = 5;
            CbPreçoZero.Text = "SÓ PREÇO ZERO";
            CbPreçoZero.TextAlign = ContentAlignment.MiddleCenter;
            CbPreçoZero.UseVisualStyleBackColor = false;
            // 
            // BtPesquisar
            // 
            BtPesquisar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            BtPesquisar.BackColor = Color.Transparent;
            BtPesquisar.FlatStyle = FlatStyle.Flat;
            BtPesquisar.ForeColor = Color.White;
            BtPesquisar.Image = BrinoNor.Properties.Resources.lupa;
            BtPesquisar.Location = new Point(983, 2);
            BtPesquisar.Name = "BtPesquisar";
            BtPesquisar.Size = new Size(183, 38);
            BtPesquisar.TabIndex = 6;
            BtPesquisar.Text = "PESQUISAR [F5]";
            BtPesquisar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtPesquisar.UseVisualStyleBackColor = false;
            BtPesquisar.Click += BtPesquisar_Click;
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { CodVenda, Data, Cliente, Quant, Produto, Preço, SubTotal, Id, IdProd, IdCliente, Pg, DataPag });
            dataGridView1.ContextMenuStrip = contextMenuStrip1;
            dataGridView1.Location = new Point(0, 46);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidth = 51;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowCellToolTips = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new Size(1166, 374);
            dataGridView1.TabIndex = 7;
            dataGridView1.CellEnter += DataGridView1_CellEnter;
            dataGridView1.CellValueChanged += DataGridView1_CellValueChanged;
            dataGridView1.SelectionChanged += DataGridView1_SelectionChanged;
            dataGridView1.KeyDown += DataGridView1_KeyDown;
            // 
            // CodVenda
            // 
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            CodVenda.DefaultCellStyle = dataGridViewCellStyle1;
            CodVenda.HeaderText = "Código";
            CodVenda.MaxInputLength = 12;
            CodVenda.MinimumWidth = 6;
            CodVenda.Name = "CodVenda";
            CodVenda.ReadOnly = true;
            CodVenda.SortMode = DataGridViewColumnSortMode.NotSortable;
            CodVenda.Width = 80;
            // 
            // Data
            // 
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            Data.DefaultCellStyle = dataGridViewCellStyle2;
            Data.HeaderText = "Data";
            Data.MaxInputLength = 32;
            Data.MinimumWidth = 6;
            Data.Name = "Data";
            Data.ReadOnly = true;
            Data.SortMode = DataGridViewColumnSortMode.NotSortable;
            Data.Width = 125;
            // 
            // Cliente
            // 
            Cliente.HeaderText = "Cliente";
            Cliente.MaxInputLength = 64;
            Cliente.MinimumWidth = 6;
            Cliente.Name = "Cliente";
            Cliente.ReadOnly = true;
            Cliente.SortMode = DataGridViewColumnSortMode.NotSortable;
            Cliente.Width = 220;
            // 
            // Quant
            // 
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            Quant.DefaultCellStyle = dataGridViewCellStyle3;
            Quant.HeaderText = "Quant. ✎";
            Quant.MaxInputLength = 16;
            Quant.MinimumWidth = 6;
            Quant.Name = "Quant";
            Quant.SortMode = DataGridViewColumnSortMode.NotSortable;
            Quant.Width = 90;
            // 
            // Produto
            // 
            Produto.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Produto.HeaderText = "Produto";
            Produto.MaxInputLength = 32;
            Produto.MinimumWidth = 160;
            Produto.Name = "Produto";
            Produto.ReadOnly = true;
            Produto.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Preço
            // 
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            Preço.DefaultCellStyle = dataGridViewCellStyle4;
            Preço.HeaderText = "Preço ✎";
            Preço.MaxInputLength = 16;
            Preço.MinimumWidth = 6;
            Preço.Name = "Preço";
            Preço.SortMode = DataGridViewColumnSortMode.NotSortable;
            Preço.Width = 95;
            // 
            // SubTotal
            // 
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleRight;
            SubTotal.DefaultCellStyle = dataGridViewCellStyle5;
            SubTotal.HeaderText = "Subtotal";
            SubTotal.MaxInputLength = 16;
            SubTotal.MinimumWidth = 6;
            SubTotal.Name = "SubTotal";
            SubTotal.ReadOnly = true;
            SubTotal.SortMode = DataGridViewColumnSortMode.NotSortable;
            SubTotal.Width = 110;
            // 
            // Id
            // 
            Id.HeaderText = "Id";
            Id.MaxInputLength = 12;
            Id.MinimumWidth = 6;
            Id.Name = "Id";
            Id.ReadOnly = true;
            Id.Visible = false;
            Id.Width = 125;
            // 
            // IdProd
            // 
            IdProd.HeaderText = "IdProd";
            IdProd.MaxInputLength = 12;
            IdProd.MinimumWidth = 6;
            IdProd.Name = "IdProd";
            IdProd.ReadOnly = true;
            IdProd.Visible = false;
            IdProd.Width = 125;
            // 
            // IdCliente
            // 
            IdCliente.HeaderText = "IdCliente";
            IdCliente.MaxInputLength = 12;
            IdCliente.MinimumWidth = 6;
            IdCliente.Name = "IdCliente";
            IdCliente.ReadOnly = true;
            IdCliente.Visible = false;
            IdCliente.Width = 125;
            // 
            // Pg
            // 
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle6.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
            Pg.DefaultCellStyle = dataGridViewCellStyle6;
            Pg.HeaderText = "Pg";
            Pg.MaxInputLength = 2;
            Pg.MinimumWidth = 6;
            Pg.Name = "Pg";
            Pg.ReadOnly = true;
            Pg.SortMode = DataGridViewColumnSortMode.NotSortable;
            Pg.Width = 44;
            // 
            // DataPag
            // 
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleCenter;
            DataPag.DefaultCellStyle = dataGridViewCellStyle7;
            DataPag.HeaderText = "Data Pag.";
            DataPag.MaxInputLength = 16;
            DataPag.MinimumWidth = 6;
            DataPag.Name = "DataPag";
            DataPag.ReadOnly = true;
            DataPag.SortMode = DataGridViewColumnSortMode.NotSortable;
            DataPag.Width = 125;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Font = new Font("Segoe UI", 10f);
            contextMenuStrip1.ImageScalingSize = new Size(20, 20);
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { toolStripLbPreço, toolStripTxtPreço });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(417, 66);
            // 
            // toolStripLbPreço
            // 
            toolStripLbPreço.Enabled = false;
            toolStripLbPreço.Name = "toolStripLbPreço";
            toolStripLbPreço.Size = new Size(416, 28);
            toolStripLbPreço.Text = "Preço para as células de preço selecionadas:";
            // 
            // toolStripTxtPreço
            // 
            toolStripTxtPreço.BackColor = Color.White;
            toolStripTxtPreço.Font = new Font("Segoe UI", 11f);
            toolStripTxtPreço.ForeColor = Color.Black;
            toolStripTxtPreço.Name = "toolStripTxtPreço";
            toolStripTxtPreço.Size = new Size(140, 32);
            toolStripTxtPreço.KeyDown += ToolStripTxtPreço_KeyDown;
            // 
            // FlowLegenda
            // 
            FlowLegenda.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            FlowLegenda.Location = new Point(0, 424);
            FlowLegenda.Name = "FlowLegenda";
            FlowLegenda.Size = new Size(984, 26);
            FlowLegenda.TabIndex = 8;
            FlowLegenda.WrapContents = false;
            // 
            // LbSelect
            // 
            LbSelect.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            LbSelect.Font = new Font("Segoe UI", 10.5f);
            LbSelect.Location = new Point(990, 424);
            LbSelect.Name = "LbSelect";
            LbSelect.Size = new Size(176, 26);
            LbSelect.TabIndex = 9;
            LbSelect.Text = "0 ITENS";
            LbSelect.TextAlign = ContentAlignment.MiddleRight;
            // 
            // TabelaTotais
            // 
            TabelaTotais.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            TabelaTotais.ColumnCount = 2;
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            TabelaTotais.Controls.Add(label8, 0, 0);
            TabelaTotais.Controls.Add(label1, 1, 0);
            TabelaTotais.Controls.Add(TxtVolumes, 0, 1);
            TabelaTotais.Controls.Add(TxtTotal, 1, 1);
            TabelaTotais.Location = new Point(0, 452);
            TabelaTotais.Name = "TabelaTotais";
            TabelaTotais.RowCount = 2;
            TabelaTotais.RowStyles.Add(new RowStyle(SizeType.Absolute, 22f));
            TabelaTotais.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            TabelaTotais.Size = new Size(420, 62);
            TabelaTotais.TabIndex = 10;
            // 
            // label8
            // 
            label8.Dock = DockStyle.Fill;
            label8.Font = new Font("Segoe UI", 9f);
            label8.ForeColor = Color.Silver;
            label8.Location = new Point(3, 0);
            label8.Name = "label8";
            label8.Size = new Size(204, 22);
            label8.TabIndex = 0;
            label8.Text = "VOLUMES";
            label8.TextAlign = ContentAlignment.BottomLeft;
            // 
            // label1
            // 
            label1.Dock = DockStyle.Fill;
            label1.Font = new Font("Segoe UI", 9f);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(213, 0);
            label1.Name = "label1";
            label1.Size = new Size(204, 22);
            label1.TabIndex = 1;
            label1.Text = "TOTAL";
            label1.TextAlign = ContentAlignment.BottomLeft;
            // 
            // TxtVolumes
            // 
            TxtVolumes.BackColor = Color.FromArgb(32, 32, 32);
            TxtVolumes.BorderStyle = BorderStyle.FixedSingle;
            TxtVolumes.Dock = DockStyle.Fill;
            TxtVolumes.Font = new Font("Segoe UI", 13f, FontStyle.Bold);
            TxtVolumes.ForeColor = Color.FromArgb(110, 220, 240);
            TxtVolumes.Location = new Point(3, 25);
            TxtVolumes.Name = "TxtVolumes";
            TxtVolumes.ReadOnly = true;
            TxtVolumes.Size = new Size(204, 36);
            TxtVolumes.TabIndex = 2;
            TxtVolumes.TabStop = false;
            TxtVolumes.Text = "0,00";
            TxtVolumes.TextAlign = HorizontalAlignment.Center;
            // 
            // TxtTotal
            // 
            TxtTotal.BackColor = Color.FromArgb(32, 32, 32);
            TxtTotal.BorderStyle = BorderStyle.FixedSingle;
            TxtTotal.Dock = DockStyle.Fill;
            TxtTotal.Font = new Font("Segoe UI", 13f, FontStyle.Bold);
            TxtTotal.ForeColor = Color.FromArgb(90, 230, 120);
            TxtTotal.Location = new Point(213, 25);
            TxtTotal.Name = "TxtTotal";
            TxtTotal.ReadOnly = true;
            TxtTotal.Size = new Size(204, 36);
            TxtTotal.TabIndex = 3;
            TxtTotal.TabStop = false;
            TxtTotal.Text = "0,00";
            TxtTotal.TextAlign = HorizontalAlignment.Center;
            // 
            // BtImprimir
            // 
            BtImprimir.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            BtImprimir.Image = BrinoNor.Properties.Resources.impressora_30x30;
            BtImprimir.Location = new Point(0, 520);
            BtImprimir.Name = "BtImprimir";
            BtImprimir.Size = new Size(178, 40);
            BtImprimir.TabIndex = 11;
            BtImprimir.Text = "IMPRIMIR";
            BtImprimir.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtImprimir.Click += BtImprimir_Click;
            // 
            // BtPdf
            // 
            BtPdf.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            BtPdf.Image = BrinoNor.Properties.Resources.Pdf;
            BtPdf.Location = new Point(184, 520);
            BtPdf.Name = "BtPdf";
            BtPdf.Size = new Size(172, 40);
            BtPdf.TabIndex = 12;
            BtPdf.Text = "GERAR PDF";
            BtPdf.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtPdf.Click += BtPdf_Click;
            // 
            // BtEstornar
            // 
            BtEstornar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            BtEstornar.Image = BrinoNor.Properties.Resources.dinheiro;
            BtEstornar.Location = new Point(362, 520);
            BtEstornar.Name = "BtEstornar";
            BtEstornar.Size = new Size(140, 40);
            BtEstornar.TabIndex = 13;
            BtEstornar.Text = "ESTORNAR";
            BtEstornar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtEstornar.Click += BtEstornar_Click;
            // 
            // BtMarcarPago
            // 
            BtMarcarPago.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            BtMarcarPago.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            BtMarcarPago.Image = BrinoNor.Properties.Resources.vendas_lista_30x30;
            BtMarcarPago.Location = new Point(508, 520);
            BtMarcarPago.Name = "BtMarcarPago";
            BtMarcarPago.Size = new Size(185, 40);
            BtMarcarPago.TabIndex = 14;
            BtMarcarPago.Text = "MARCAR PAGO";
            BtMarcarPago.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtMarcarPago.Click += BtMarcarPago_Click;
            // 
            // BtMais
            // 
            BtMais.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            BtMais.Location = new Point(699, 520);
            BtMais.Name = "BtMais";
            BtMais.Size = new Size(150, 40);
            BtMais.TabIndex = 16;
            BtMais.Text = "MAIS AÇÕES ▾";
            BtMais.Click += BtMais_Click;
            // 
            // MenuMais
            // 
            MenuMais.Font = new Font("Segoe UI", 10f);
            MenuMais.ImageScalingSize = new Size(18, 18);
            MenuMais.Items.AddRange(new ToolStripItem[] { MnExecutarTarefas });
            MenuMais.Name = "MenuMais";
            MenuMais.Size = new Size(409, 32);
            // 
            // MnExecutarTarefas
            // 
            MnExecutarTarefas.Image = BrinoNor.Properties.Resources.Timer24x24;
            MnExecutarTarefas.Name = "MnExecutarTarefas";
            MnExecutarTarefas.Size = new Size(408, 28);
            MnExecutarTarefas.Text = "EXECUTAR TAREFAS";
            MnExecutarTarefas.Click += MnExecutarTarefas_Click;
            // 
            // BtSalvar
            // 
            BtSalvar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            BtSalvar.Enabled = false;
            BtSalvar.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            BtSalvar.Image = BrinoNor.Properties.Resources.salvar_25x25;
            BtSalvar.Location = new Point(936, 520);
            BtSalvar.Name = "BtSalvar";
            BtSalvar.Size = new Size(230, 40);
            BtSalvar.TabIndex = 15;
            BtSalvar.Text = "SALVAR ALTERAÇÕES";
            BtSalvar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtSalvar.EnabledChanged += BtSalvar_EnabledChanged;
            BtSalvar.Click += BtSalvar_Click;
            // 
            // Produtos
            // 
            AutoScaleDimensions = new SizeF(9f, 23f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(14, 14, 14);
            ClientSize = new Size(1166, 562);
            Controls.Add(dataGridView1);
            Controls.Add(FlowLegenda);
            Controls.Add(LbSelect);
            Controls.Add(TabelaTotais);
            Controls.Add(BtImprimir);
            Controls.Add(BtPdf);
            Controls.Add(BtEstornar);
            Controls.Add(BtMarcarPago);
            Controls.Add(BtMais);
            Controls.Add(BtSalvar);
            Controls.Add(BtPesquisar);
            Controls.Add(CbPreçoZero);
            Controls.Add(RbEspacoDatas);
            Controls.Add(RbEspacoPedidos);
            Controls.Add(RbSemEspaco);
            Controls.Add(label16);
            Controls.Add(CbGrupo);
            Controls.Add(label15);
            Controls.Add(TxtProdutos);
            Controls.Add(label13);
            Font = new Font("Segoe UI", 10f);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Produtos";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Load += Produtos_Load;
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            contextMenuStrip1.ResumeLayout(false);
            MenuMais.ResumeLayout(false);
            contextMenuStrip1.PerformLayout();
            TabelaTotais.ResumeLayout(false);
            TabelaTotais.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }

    /// <summary>An edit queued for Salvar, with the order whose VlNota it changes.</summary>
    public class QueryCodPed
    {
        /// <summary>
        /// One or more SQL statements, each ending in ';', since Salvar joins them with no
        /// separator.
        /// </summary>
        public string Query { get; set; } = "";
        /// <summary>
        /// The order code as shown in the grid. Salvar collects the distinct values to recompute
        /// VlNota.
        /// </summary>
        public string CodPed { get; set; } = "";
    }
}
