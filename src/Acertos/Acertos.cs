/*
 * Builds a filter screen for settlements (Acertos) whose content panel hosts a Pedidos or Produtos
 * child form, chosen by two toggle buttons. On load it fills the route, network and
 * registration-filter choices from configuration; when Venda is false it shows supplier routes and
 * hides the network and filters. FiltrosAtuais hands each new child references to the same filter
 * controls, so the child reads their live values whenever it queries. Filter edits, suggestion
 * picks, Enter and F5 all go through Pesquisar, which forwards to whichever child is shown. Three
 * flags stop events raised during setup or programmatic changes from rebuilding screens or
 * triggering searches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BrinoNor.Conf;

namespace BrinoNor.Acertos
{
    /// <summary>
    /// Tela de Acertos: filtros de periodo, cliente/fornecedor, N VENDA, rota, rede e filtros do
    /// cadastro; a tela filha (Pedidos ou Produtos) ocupa o painel de conteudo inteiro.
    /// Acertos vendas usa rotas, redes e filtros do cadastro; acerto de compras trabalha so por
    /// fornecedor e rotas de fornecedores.
    /// </summary>
    public class Acertos : Form, ITelaResponsiva
    {
        private ListaSugestoes? SugClientes;
        private SeletorMultiplo? SelFiltros;
        /// <summary>
        /// Stays false until Load has filled every combo, so the SelectedIndexChanged events raised
        /// while filling them do not search before a child screen exists.
        /// </summary>
        private bool Carregado;
        /// <summary>
        /// Set while the code itself moves the period combo or the date pickers, so each handler
        /// does not undo the other.
        /// </summary>
        private bool AplicandoPeriodo;
        /// <summary>
        /// Set while a Pedidos click is reverted to Produtos, so the reverted toggle does not
        /// rebuild the Produtos screen.
        /// </summary>
        private bool VoltandoVisualizacao;

        private System.ComponentModel.IContainer? components = null;
        private GroupBox groupBox1;
        private RadioButton RbProdutos;
        private RadioButton RbPedidos;
        private Label label7;
        private TextBox TxtCodRelatorio;
        private Label LbCliente;
        private TextBox TxtCliente;
        private Label label2;
        private DateTimePicker DtFinal;
        private Label label1;
        private DateTimePicker DtInicio;
        private Panel PanelControles;
        private Label label3;
        private ComboBox CbRotas;
        private Button BtFiltros;
        private Label label4;
        private ComboBox CbRede;
        private Label label5;
        private ComboBox CbPeriodo;
        private Label label6;

        /// <summary>
        /// Read in Load and copied into each child, so it has to be set before the form loads.
        /// </summary>
        public bool Venda = true;

        /// <summary>
        /// Passed to the children as the filter list when no registration filter is active, so they
        /// never receive a null list.
        /// </summary>
        private readonly CheckedListBox ListaFiltrosVazia = new();

        public Acertos(Panel PanelFormularios_)
        {
            InitializeComponent();

            // Periodos fixos; inicio/final sincronizam com o periodo escolhido.
            AplicandoPeriodo = true;
            CbPeriodo.Items.AddRange(Tela.Periodos);
            CbPeriodo.SelectedIndex = 1;
            Tela.AplicarPeriodo(1, DtInicio, DtFinal);
            AplicandoPeriodo = false;

            // Legibilidade das abas no tema escuro.
            RbPedidos.ForeColor = RbProdutos.ForeColor = Color.White;

            // Mantem cliente e N VENDA ajustados a largura do grupo de filtros.
            groupBox1.SizeChanged += (_, _) => AjustarCampos();
        }

        private void Relatorios_Load(object sender, EventArgs e)
        {
            CbRotas.Items.Add("TODOS");
            if (Venda)
            {
                CbRotas.Items.AddRange(BrinoNor.Conf.Config.ListRotasClientes.Select(x => x.Nome).ToArray());

                CbRede.Items.Add("TODOS");
                CbRede.Items.AddRange(BrinoNor.Conf.Redes.ListRedes.Select(x => x.Nome).ToArray());
                // Raises Filtro_Alterado, but Pesquisar returns early because Carregado is still
                // false.
                CbRede.SelectedIndex = 0;

                List<string> NomesFiltros = new();
                if (BrinoNor.Conf.Filtros.Filtro1.Ativo)
                    NomesFiltros.Add(BrinoNor.Conf.Filtros.Filtro1.Nome);

                if (BrinoNor.Conf.Filtros.Filtro2.Ativo)
                    NomesFiltros.Add(BrinoNor.Conf.Filtros.Filtro2.Nome);

                if (BrinoNor.Conf.Filtros.Filtro3.Ativo)
                    NomesFiltros.Add(BrinoNor.Conf.Filtros.Filtro3.Nome);

                // With no active filter the button stays visible but disabled, and SelFiltros
                // stays null.
                if (NomesFiltros.Count > 0)
                {
                    SelFiltros = new SeletorMultiplo(BtFiltros, "FILTROS", NomesFiltros);
                    SelFiltros.Alterou += Pesquisar;
                }
                else
                {
                    BtFiltros.Enabled = false;
                }

                // Configuracao: abrir com o periodo do proximo dia aplicado.
                if (BrinoNor.Conf.Config.ConfvendaCompra.ProximoDia)
                {
                    AplicandoPeriodo = true;
                    CbPeriodo.SelectedIndex = 2;
                    Tela.AplicarPeriodo(2, DtInicio, DtFinal);
                    AplicandoPeriodo = false;
                }
            }
            else
            {
                // Becomes "FORNECEDOR   [F2]" after the suffix below; purchases use supplier
                // routes only.
                LbCliente.Text = "FORNECEDOR";
                CbRotas.Items.AddRange(BrinoNor.Conf.Config.ListRotasForn.Select(x => x.Nome).ToArray());
                label4.Visible = CbRede.Visible = false;
                label5.Visible = BtFiltros.Visible = false;
            }

            CbRotas.SelectedIndex = 0;
            LbCliente.Text += "   [F2]";

            // Suggestions come from BuscarClientes; picking one or pressing Enter without the list
            // open both run Pesquisar.
            SugClientes = new ListaSugestoes(this, TxtCliente, BuscarClientes, 1, new int[] { 240 })
            {
                LarguraMinima = 520
            };
            SugClientes.Selecionou += Pesquisar;
            SugClientes.EnterSemLista += Pesquisar;

            AjustarCampos();
            Carregado = true;
            // Carregado is set first so that the first child and later filter changes can search.
            MostrarTela(NovaTelaPedidos());
        }

        /// <summary>
        /// Reune os campos de filtro desta tela e os passa para Pedidos/Produtos na construcao,
        /// para que as consultas usem EXATAMENTE os mesmos filtros que o usuario ve nesta tela
        /// (ponto de verdade unico).
        /// </summary>
        private FiltrosAcertos FiltrosAtuais() => new()
        {
            DtInicio = DtInicio,
            DtFinal = DtFinal,
            TxtCodRelatorio = TxtCodRelatorio,
            TxtCliente = TxtCliente,
            CbRotas = CbRotas,
            CbRede = CbRede,
            ListaFiltros = SelFiltros?.Lista ?? ListaFiltrosVazia,
            IdCliente = () => SugClientes?.Id ?? ""
        };

        /// <summary>
        /// Each toggle builds a fresh child, so a screen's state does not survive switching away
        /// from it.
        /// </summary>
        private Pedidos NovaTelaPedidos() => new(FiltrosAtuais())
        {
            Venda = Venda,
        };

        private Produtos NovaTelaProdutos() => new(FiltrosAtuais())
        {
            Venda = Venda,
        };

        /// <summary>Encaixa a tela filha dentro do painel de conteudo do Acertos.</summary>
        private void MostrarTela(Form tela)
        {
            // ToList copies the children before any are removed, so the collection is not changed
            // while it is being enumerated. Every earlier child is closed and disposed, so at most
            // one form stays in the panel.
            foreach (Form f in PanelControles.Controls.OfType<Form>().ToList())
            {
                PanelControles.Controls.Remove(f);
                f.Close();
                f.Dispose();
            }

            // A Form must stop being top-level before it can be added to another control.
            tela.TopLevel = false;
            tela.FormBorderStyle = FormBorderStyle.None;
            tela.Dock = DockStyle.Fill;
            PanelControles.Controls.Add(tela);
            tela.Visible = true;
        }

        /// <summary>Executa a pesquisa na tela filha visivel (chamado por teclas, selecao de
        /// sugestao, mudanca de filtro).</summary>
        private void Pesquisar()
        {
            if (!Carregado) return;

            // Only the first form in the panel is used, which is the single child that MostrarTela
            // keeps.
            switch (PanelControles.Controls.OfType<Form>().FirstOrDefault())
            {
                case Pedidos pedidos:
                    pedidos.Pesquisar();
                    break;
                case Produtos produtos:
                    produtos.Pesquisar();
                    break;
            }
        }

        private void RbPedidos_CheckedChanged(object? sender, EventArgs e)
        {
            if (!RbPedidos.Checked || !Carregado || VoltandoVisualizacao) return;
            // Before leaving Produtos the child is asked through PodeSair. If it refuses, Produtos
            // is checked again. That also unchecks Pedidos, and VoltandoVisualizacao keeps both
            // handlers from rebuilding the screen.
            if (PanelControles.Controls.OfType<Produtos>().FirstOrDefault() is Produtos tela && !tela.PodeSair())
            {
                // Nao perde busca/pagamento em andamento: volta a marcacao sem trocar a tela.
                VoltandoVisualizacao = true;
                RbProdutos.Checked = true;
                VoltandoVisualizacao = false;
                return;
            }
            MostrarTela(NovaTelaPedidos());
        }

        private void RbProdutos_CheckedChanged(object? sender, EventArgs e)
        {
            if (!RbProdutos.Checked || !Carregado || VoltandoVisualizacao) return;
            MostrarTela(NovaTelaProdutos());
        }

        // ---------------------------------------------------------------------
        //  C O M P L E T A R   N O M E   D O   C L I E N T E
        // ---------------------------------------------------------------------
        private DataTable BuscarClientes(string texto)
        {
            // Backslashes and single quotes are doubled so the typed text fits inside the quoted
            // literals of the query; null becomes an empty string.
            string busca = (texto ?? "").Replace("\\", "\\\\").Replace("'", "''");
            // Matches the exact code or any nickname containing the text, sorted by nickname, with
            // at most 15 rows.
            return MySql.ReadMySql("select codigo,Apelido,Bairro from clientes" +
                                   $" where codigo = '{busca}' or apelido like '%{busca}%' order by apelido limit 15", Venda, 0);
        }

        /// <summary>
        /// Cliente e N VENDA acompanham a largura extra do grupo de filtros, ate 240 logicos
        /// na escala atual.
        /// </summary>
        private void AjustarCampos()
        {
            // Largura de projeto do grupo de filtros em escala 100%.
            const float Base = 1102f;
            const float ExtraMax = 240f;
            // LbCliente sits at 500 in the designer, so its current Left gives the display scale;
            // it falls back to 1 when Left is zero.
            float escala = LbCliente.Left > 0 ? LbCliente.Left / 500f : 1f;
            // Example at scale 1: a 1250-wide group gives an extra of min(1250 - 1102, 240) = 148.
            // The client box becomes 448 wide and the sale-number field moves to 960. A group
            // narrower than 1102 gives an extra of 0.
            int extra = (int)Math.Round(Math.Clamp(groupBox1.Width - Base * escala, 0f, ExtraMax * escala));

            TxtCliente.Width = (int)Math.Round(300f * escala) + extra;
            label7.Left = TxtCodRelatorio.Left = (int)Math.Round(812f * escala) + extra;
        }

        // ---------------------------------------------------------------------
        //  F I L T R O S
        // ---------------------------------------------------------------------
        private void CbPeriodo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the option set by manual date edits, so choosing it changes no dates. Any
            // other index rewrites both pickers under the flag and then searches.
            if (AplicandoPeriodo || CbPeriodo.SelectedIndex <= 0) return;
            AplicandoPeriodo = true;
            Tela.AplicarPeriodo(CbPeriodo.SelectedIndex, DtInicio, DtFinal);
            AplicandoPeriodo = false;
            Pesquisar();
        }

        // Data escolhida a mao volta o periodo para a primeira opcao.
        private void Datas_ValueChanged(object sender, EventArgs e)
        {
            // Any date change not made by the code switches the combo to index 0. The flag stops
            // that selection from re-entering the period handler.
            if (AplicandoPeriodo || CbPeriodo.SelectedIndex == 0) return;
            AplicandoPeriodo = true;
            CbPeriodo.SelectedIndex = 0;
            AplicandoPeriodo = false;
        }

        /// <summary>
        /// Mudanca de rota/rede refaz a pesquisa imediatamente.
        /// </summary>
        private void Filtro_Alterado(object? sender, EventArgs e) => Pesquisar();

        private void DtInicio_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            // Suppressing the key stops the Enter press from going on to the picker or making a
            // beep.
            e.SuppressKeyPress = true;
            DtFinal.Focus();
        }

        private void DtFinal_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Enter on the final date searches and then moves focus to the client search.
            Pesquisar();
            TxtCliente.Focus();
        }

        private void TxtCodRelatorio_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            Pesquisar();
        }

        private void TxtCliente_MouseClick(object sender, MouseEventArgs e)
        {
            // A click with the caret at the end keeps it there for typing; a click anywhere else
            // selects all the text for replacement.
            if (TxtCliente.SelectionStart == TxtCliente.TextLength) return;
            TxtCliente.SelectAll();
        }

        private void Acertos_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see F2 and F5 before the focused control. Other keys return
            // without being marked handled, so the controls still receive them.
            switch (e.KeyCode)
            {
                case Keys.F2:
                    TxtCliente.Focus();
                    TxtCliente.SelectAll();
                    break;
                case Keys.F5:
                    Pesquisar();
                    break;
                default:
                    return;
            }
            e.Handled = e.SuppressKeyPress = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions are designed at 100% and scaled by AutoScaleMode.Font. AjustarCampos depends
        /// on the 1102 group width and on LbCliente at 500.
        /// </summary>
        private void InitializeComponent()
        {
            groupBox1 = new GroupBox();
            RbProdutos = new RadioButton();
            RbPedidos = new RadioButton();
            BtFiltros = new Button();
            label5 = new Label();
            CbRede = new ComboBox();
            label4 = new Label();
            CbRotas = new ComboBox();
            label3 = new Label();
            TxtCodRelatorio = new TextBox();
            label7 = new Label();
            TxtCliente = new TextBox();
            LbCliente = new Label();
            DtFinal = new DateTimePicker();
            label2 = new Label();
            DtInicio = new DateTimePicker();
            label1 = new Label();
            CbPeriodo = new ComboBox();
            label6 = new Label();
            PanelControles = new Panel();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(RbProdutos);
            groupBox1.Controls.Add(RbPedidos);
            groupBox1.Controls.Add(BtFiltros);
            groupBox1.Controls.Add(label5);
            groupBox1.Controls.Add(CbRede);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(CbRotas);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(TxtCodRelatorio);
            groupBox1.Controls.Add(label7);
            groupBox1.Controls.Add(TxtCliente);
            groupBox1.Controls.Add(LbCliente);
            groupBox1.Controls.Add(DtFinal);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(DtInicio);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(CbPeriodo);
            groupBox1.Controls.Add(label6);
            groupBox1.ForeColor = Color.White;
            groupBox1.Location = new Point(9, 4);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(1102, 142);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Filtros";
            groupBox1.UseCompatibleTextRendering = true;
            // 
            // RbProdutos
            // 
            RbProdutos.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            RbProdutos.Appearance = Appearance.Button;
            RbProdutos.BackColor = Color.FromArgb(45, 45, 48);
            RbProdutos.FlatAppearance.BorderSize = 0;
            RbProdutos.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbProdutos.FlatStyle = FlatStyle.Flat;
            RbProdutos.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            RbProdutos.Location = new Point(970, 96);
            RbProdutos.Name = "RbProdutos";
            RbProdutos.Size = new Size(118, 36);
            RbProdutos.TabIndex = 10;
            RbProdutos.Text = "PRODUTOS";
            RbProdutos.TextAlign = ContentAlignment.MiddleCenter;
            RbProdutos.UseVisualStyleBackColor = false;
            RbProdutos.CheckedChanged += RbProdutos_CheckedChanged;
            // 
            // RbPedidos
            // 
            RbPedidos.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            RbPedidos.Appearance = Appearance.Button;
            RbPedidos.BackColor = Color.FromArgb(45, 45, 48);
            RbPedidos.Checked = true;
            RbPedidos.FlatAppearance.BorderSize = 0;
            RbPedidos.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbPedidos.FlatStyle = FlatStyle.Flat;
            RbPedidos.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            RbPedidos.Location = new Point(856, 96);
            RbPedidos.Name = "RbPedidos";
            RbPedidos.Size = new Size(110, 36);
            RbPedidos.TabIndex = 9;
            RbPedidos.TabStop = true;
            RbPedidos.Text = "PEDIDOS";
            RbPedidos.TextAlign = ContentAlignment.MiddleCenter;
            RbPedidos.UseVisualStyleBackColor = false;
            RbPedidos.CheckedChanged += RbPedidos_CheckedChanged;
            // 
            // BtFiltros
            // 
            BtFiltros.BackColor = Color.Transparent;
            BtFiltros.FlatStyle = FlatStyle.Flat;
            BtFiltros.Font = new Font("Segoe UI", 9f);
            BtFiltros.ForeColor = Color.White;
            BtFiltros.Location = new Point(460, 96);
            BtFiltros.Name = "BtFiltros";
            BtFiltros.Size = new Size(190, 36);
            BtFiltros.TabIndex = 8;
            BtFiltros.Text = "FILTROS: TODOS";
            BtFiltros.UseVisualStyleBackColor = false;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Segoe UI", 9f);
            label5.ForeColor = Color.Silver;
            label5.Location = new Point(460, 76);
            label5.Name = "label5";
            label5.Text = "FILTROS DO CADASTRO";
            // 
            // CbRede
            // 
            CbRede.DropDownStyle = ComboBoxStyle.DropDownList;
            CbRede.Font = new Font("Segoe UI", 12f);
            CbRede.FormattingEnabled = true;
            CbRede.Location = new Point(176, 96);
            CbRede.Name = "CbRede";
            CbRede.Size = new Size(272, 36);
            CbRede.TabIndex = 7;
            CbRede.SelectedIndexChanged += Filtro_Alterado;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Segoe UI", 9f);
            label4.ForeColor = Color.Silver;
            label4.Location = new Point(176, 76);
            label4.Name = "label4";
            label4.Text = "REDE";
            // 
            // CbRotas
            // 
            CbRotas.DropDownStyle = ComboBoxStyle.DropDownList;
            CbRotas.Font = new Font("Segoe UI", 12f);
            CbRotas.FormattingEnabled = true;
            CbRotas.Location = new Point(14, 96);
            CbRotas.Name = "CbRotas";
            CbRotas.Size = new Size(150, 36);
            CbRotas.TabIndex = 6;
            CbRotas.SelectedIndexChanged += Filtro_Alterado;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9f);
            label3.ForeColor = Color.Silver;
            label3.Location = new Point(14, 76);
            label3.Name = "label3";
            label3.Text = "ROTA";
            // 
            // TxtCodRelatorio
            // 
            TxtCodRelatorio.BorderStyle = BorderStyle.FixedSingle;
            TxtCodRelatorio.CharacterCasing = CharacterCasing.Upper;
            TxtCodRelatorio.Font = new Font("Segoe UI", 12f);
            TxtCodRelatorio.Location = new Point(812, 40);
            TxtCodRelatorio.MaxLength = 20;
            TxtCodRelatorio.Name = "TxtCodRelatorio";
            TxtCodRelatorio.PlaceholderText = "123  N45  C7";
            TxtCodRelatorio.Size = new Size(140, 34);
            TxtCodRelatorio.TabIndex = 5;
            TxtCodRelatorio.KeyDown += TxtCodRelatorio_KeyDown;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new Font("Segoe UI", 9f);
            label7.ForeColor = Color.Silver;
            label7.Location = new Point(812, 22);
            label7.Name = "label7";
            label7.Text = "Nº VENDA / NF-e";
            // 
            // TxtCliente
            // 
            TxtCliente.BorderStyle = BorderStyle.FixedSingle;
            TxtCliente.CharacterCasing = CharacterCasing.Upper;
            TxtCliente.Font = new Font("Segoe UI", 12f);
            TxtCliente.Location = new Point(500, 40);
            TxtCliente.MaxLength = 64;
            TxtCliente.Name = "TxtCliente";
            TxtCliente.PlaceholderText = "TODOS - DIGITE PARA BUSCAR";
            TxtCliente.Size = new Size(300, 34);
            TxtCliente.TabIndex = 4;
            TxtCliente.MouseClick += TxtCliente_MouseClick;
            // 
            // LbCliente
            // 
            LbCliente.AutoSize = true;
            LbCliente.Font = new Font("Segoe UI", 9f);
            LbCliente.ForeColor = Color.Silver;
            LbCliente.Location = new Point(500, 22);
            LbCliente.Name = "LbCliente";
            LbCliente.Text = "CLIENTE";
            // 
            // DtFinal
            // 
            DtFinal.CalendarFont = new Font("Segoe UI", 12f);
            DtFinal.Font = new Font("Segoe UI", 12f);
            DtFinal.Format = DateTimePickerFormat.Short;
            DtFinal.Location = new Point(358, 40);
            DtFinal.Name = "DtFinal";
            DtFinal.Size = new Size(130, 34);
            DtFinal.TabIndex = 3;
            DtFinal.ValueChanged += Datas_ValueChanged;
            DtFinal.KeyDown += DtFinal_KeyDown;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9f);
            label2.ForeColor = Color.Silver;
            label2.Location = new Point(358, 22);
            label2.Name = "label2";
            label2.Text = "FINAL";
            // 
            // DtInicio
            // 
            DtInicio.CalendarFont = new Font("Segoe UI", 12f);
            DtInicio.Font = new Font("Segoe UI", 12f);
            DtInicio.Format = DateTimePickerFormat.Short;
            DtInicio.Location = new Point(216, 40);
            DtInicio.Name = "DtInicio";
            DtInicio.Size = new Size(130, 34);
            DtInicio.TabIndex = 2;
            DtInicio.ValueChanged += Datas_ValueChanged;
            DtInicio.KeyDown += DtInicio_KeyDown;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9f);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(216, 22);
            label1.Name = "label1";
            label1.Text = "INÍCIO";
            // 
            // CbPeriodo
            // 
            CbPeriodo.DropDownStyle = ComboBoxStyle.DropDownList;
            CbPeriodo.DropDownWidth = 220;
            CbPeriodo.Font = new Font("Segoe UI", 12f);
            CbPeriodo.FormattingEnabled = true;
            CbPeriodo.Location = new Point(14, 40);
            CbPeriodo.Name = "CbPeriodo";
            CbPeriodo.Size = new Size(190, 36);
            CbPeriodo.TabIndex = 1;
            CbPeriodo.SelectedIndexChanged += CbPeriodo_SelectedIndexChanged;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new Font("Segoe UI", 9f);
            label6.ForeColor = Color.Silver;
            label6.Location = new Point(14, 22);
            label6.Name = "label6";
            label6.Text = "PERÍODO";
            // 
            // PanelControles
            // 
            PanelControles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            PanelControles.Location = new Point(9, 150);
            PanelControles.Name = "PanelControles";
            PanelControles.Size = new Size(1102, 562);
            PanelControles.TabIndex = 1;
            // 
            // Acertos
            // 
            AutoScaleDimensions = new SizeF(9f, 23f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(14, 14, 14);
            ClientSize = new Size(1120, 720);
            Controls.Add(PanelControles);
            Controls.Add(groupBox1);
            Font = new Font("Segoe UI", 10f);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MinimumSize = new Size(1000, 560);
            Name = "Acertos";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Load += Relatorios_Load;
            KeyDown += Acertos_KeyDown;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
