namespace BrinoNor.ControleCaixas;

partial class RelatoriosCliente
{
    private System.ComponentModel.IContainer components = null!;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
        groupBox1 = new GroupBox();
        label1 = new Label();
        CbRota = new ComboBox();
        label3 = new Label();
        TxtPessoa = new TextBox();
        BtPesquisar = new Button();
        label4 = new Label();
        PanelSituacao = new Panel();
        RbEmDia = new RadioButton();
        RbTravada = new RadioButton();
        RbSumida = new RadioButton();
        label5 = new Label();
        dateTimePicker1 = new DateTimePicker();
        label6 = new Label();
        PanelFiltro = new Panel();
        RbAtrasoTodos = new RadioButton();
        RbAtraso2Dias = new RadioButton();
        RbAtraso7Dias = new RadioButton();
        RbAtraso15Dias = new RadioButton();
        RbEnviadosDia = new RadioButton();
        RbRecebidasDia = new RadioButton();
        this.Cliente = new DataGridViewTextBoxColumn();
        Caixas = new DataGridViewTextBoxColumn();
        Atraso = new DataGridViewTextBoxColumn();
        IdCliente = new DataGridViewTextBoxColumn();
        IdsCaixas = new DataGridViewTextBoxColumn();
        VerCaixasToolStrip = new ToolStripMenuItem();
        AlterarEstadoToolStrip = new ToolStripMenuItem();
        Separador1 = new ToolStripSeparator();
        PdfSimplesToolStrip = new ToolStripMenuItem();
        PdfDetalhadoToolStrip = new ToolStripMenuItem();
        contextMenuStrip1 = new ContextMenuStrip(components);
        DgvCaixas = new DataGridView();
        TabelaTotais = new TableLayoutPanel();
        label7 = new Label();
        TxtClientes = new TextBox();
        label2 = new Label();
        TxtTotalCaixas = new TextBox();
        label8 = new Label();
        TxtMaiorAtraso = new TextBox();
        CbAbrirPdf = new CheckBox();
        LbDica = new Label();
        BtGerarPdf = new Button();
        BtGerarPdfCompleto = new Button();
        groupBox1.SuspendLayout();
        PanelSituacao.SuspendLayout();
        PanelFiltro.SuspendLayout();
        contextMenuStrip1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)DgvCaixas).BeginInit();
        TabelaTotais.SuspendLayout();
        SuspendLayout();
        // 
        // groupBox1
        // 
        groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        groupBox1.Controls.Add(label1);
        groupBox1.Controls.Add(CbRota);
        groupBox1.Controls.Add(label3);
        groupBox1.Controls.Add(TxtPessoa);
        groupBox1.Controls.Add(BtPesquisar);
        groupBox1.Controls.Add(label4);
        groupBox1.Controls.Add(PanelSituacao);
        groupBox1.Controls.Add(label5);
        groupBox1.Controls.Add(dateTimePicker1);
        groupBox1.Controls.Add(label6);
        groupBox1.Controls.Add(PanelFiltro);
        groupBox1.ForeColor = Color.White;
        groupBox1.Location = new Point(9, 4);
        groupBox1.Name = "groupBox1";
        groupBox1.Size = new Size(965, 229);
        groupBox1.TabIndex = 0;
        groupBox1.TabStop = false;
        groupBox1.Text = "Filtros";
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Font = new Font("Segoe UI", 9F);
        label1.ForeColor = Color.Silver;
        label1.Location = new Point(14, 22);
        label1.Name = "label1";
        label1.Size = new Size(45, 20);
        label1.TabIndex = 0;
        label1.Text = "ROTA";
        // 
        // CbRota
        // 
        CbRota.DropDownStyle = ComboBoxStyle.DropDownList;
        CbRota.Font = new Font("Segoe UI", 12F);
        CbRota.FormattingEnabled = true;
        CbRota.Location = new Point(14, 45);
        CbRota.Name = "CbRota";
        CbRota.Size = new Size(240, 36);
        CbRota.TabIndex = 0;
        // 
        // label3
        // 
        label3.AutoSize = true;
        label3.Font = new Font("Segoe UI", 9F);
        label3.ForeColor = Color.Silver;
        label3.Location = new Point(266, 22);
        label3.Name = "label3";
        label3.Size = new Size(268, 20);
        label3.TabIndex = 1;
        label3.Text = "CLIENTE / UNIDADE  OU  Nº DA CAIXA";
        // 
        // TxtPessoa
        // 
        TxtPessoa.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        TxtPessoa.BackColor = Color.White;
        TxtPessoa.BorderStyle = BorderStyle.FixedSingle;
        TxtPessoa.CharacterCasing = CharacterCasing.Upper;
        TxtPessoa.Font = new Font("Segoe UI", 12F);
        TxtPessoa.Location = new Point(266, 45);
        TxtPessoa.Name = "TxtPessoa";
        TxtPessoa.PlaceholderText = "TODOS";
        TxtPessoa.Size = new Size(494, 34);
        TxtPessoa.TabIndex = 1;
        // 
        // BtPesquisar
        // 
        BtPesquisar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        BtPesquisar.FlatStyle = FlatStyle.Flat;
        BtPesquisar.ForeColor = Color.White;
        BtPesquisar.Image = Properties.Resources.lupa;
        BtPesquisar.Location = new Point(766, 43);
        BtPesquisar.Name = "BtPesquisar";
        BtPesquisar.Size = new Size(185, 40);
        BtPesquisar.TabIndex = 2;
        BtPesquisar.Text = "PESQUISAR [F5]";
        BtPesquisar.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtPesquisar.UseVisualStyleBackColor = false;
        BtPesquisar.Click += BtPesquisar_Click;
        // 
        // label4
        // 
        label4.AutoSize = true;
        label4.Font = new Font("Segoe UI", 9F);
        label4.ForeColor = Color.Silver;
        label4.Location = new Point(14, 84);
        label4.Name = "label4";
        label4.Size = new Size(150, 20);
        label4.TabIndex = 3;
        label4.Text = "SITUAÇÃO DA CAIXA";
        // 
        // PanelSituacao
        // 
        PanelSituacao.Controls.Add(RbEmDia);
        PanelSituacao.Controls.Add(RbTravada);
        PanelSituacao.Controls.Add(RbSumida);
        PanelSituacao.Location = new Point(14, 107);
        PanelSituacao.Name = "PanelSituacao";
        PanelSituacao.Size = new Size(336, 42);
        PanelSituacao.TabIndex = 3;
        // 
        // RbEmDia
        // 
        RbEmDia.Appearance = Appearance.Button;
        RbEmDia.BackColor = Color.FromArgb(45, 45, 48);
        RbEmDia.Checked = true;
        RbEmDia.FlatAppearance.BorderSize = 0;
        RbEmDia.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbEmDia.FlatStyle = FlatStyle.Flat;
        RbEmDia.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbEmDia.ForeColor = Color.White;
        RbEmDia.Location = new Point(2, 4);
        RbEmDia.Name = "RbEmDia";
        RbEmDia.Size = new Size(100, 34);
        RbEmDia.TabIndex = 0;
        RbEmDia.TabStop = true;
        RbEmDia.Text = "EM DIA";
        RbEmDia.TextAlign = ContentAlignment.MiddleCenter;
        RbEmDia.UseVisualStyleBackColor = false;
        RbEmDia.CheckedChanged += Filtro_CheckedChanged;
        // 
        // RbTravada
        // 
        RbTravada.Appearance = Appearance.Button;
        RbTravada.BackColor = Color.FromArgb(45, 45, 48);
        RbTravada.FlatAppearance.BorderSize = 0;
        RbTravada.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbTravada.FlatStyle = FlatStyle.Flat;
        RbTravada.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbTravada.ForeColor = Color.White;
        RbTravada.Location = new Point(104, 4);
        RbTravada.Name = "RbTravada";
        RbTravada.Size = new Size(112, 34);
        RbTravada.TabIndex = 1;
        RbTravada.Text = "TRAVADAS";
        RbTravada.TextAlign = ContentAlignment.MiddleCenter;
        RbTravada.UseVisualStyleBackColor = false;
        RbTravada.CheckedChanged += Filtro_CheckedChanged;
        // 
        // RbSumida
        // 
        RbSumida.Appearance = Appearance.Button;
        RbSumida.BackColor = Color.FromArgb(45, 45, 48);
        RbSumida.FlatAppearance.BorderSize = 0;
        RbSumida.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbSumida.FlatStyle = FlatStyle.Flat;
        RbSumida.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbSumida.ForeColor = Color.White;
        RbSumida.Location = new Point(218, 4);
        RbSumida.Name = "RbSumida";
        RbSumida.Size = new Size(114, 34);
        RbSumida.TabIndex = 2;
        RbSumida.Text = "SUMIDAS";
        RbSumida.TextAlign = ContentAlignment.MiddleCenter;
        RbSumida.UseVisualStyleBackColor = false;
        RbSumida.CheckedChanged += Filtro_CheckedChanged;
        // 
        // label5
        // 
        label5.AutoSize = true;
        label5.Font = new Font("Segoe UI", 9F);
        label5.ForeColor = Color.Silver;
        label5.Location = new Point(364, 84);
        label5.Name = "label5";
        label5.Size = new Size(304, 20);
        label5.TabIndex = 4;
        label5.Text = "DIA (PARA ENVIADAS / RECEBIDAS NO DIA)";
        // 
        // dateTimePicker1
        // 
        dateTimePicker1.Enabled = false;
        dateTimePicker1.Font = new Font("Segoe UI", 12F);
        dateTimePicker1.Format = DateTimePickerFormat.Short;
        dateTimePicker1.Location = new Point(364, 111);
        dateTimePicker1.Name = "dateTimePicker1";
        dateTimePicker1.Size = new Size(150, 34);
        dateTimePicker1.TabIndex = 4;
        dateTimePicker1.ValueChanged += Filtro_CheckedChanged;
        // 
        // label6
        // 
        label6.AutoSize = true;
        label6.Font = new Font("Segoe UI", 9F);
        label6.ForeColor = Color.Silver;
        label6.Location = new Point(14, 153);
        label6.Name = "label6";
        label6.Size = new Size(77, 20);
        label6.TabIndex = 5;
        label6.Text = "MOSTRAR";
        // 
        // PanelFiltro
        // 
        PanelFiltro.Controls.Add(RbAtrasoTodos);
        PanelFiltro.Controls.Add(RbAtraso2Dias);
        PanelFiltro.Controls.Add(RbAtraso7Dias);
        PanelFiltro.Controls.Add(RbAtraso15Dias);
        PanelFiltro.Controls.Add(RbEnviadosDia);
        PanelFiltro.Controls.Add(RbRecebidasDia);
        PanelFiltro.Location = new Point(14, 176);
        PanelFiltro.Name = "PanelFiltro";
        PanelFiltro.Size = new Size(836, 42);
        PanelFiltro.TabIndex = 5;
        // 
        // RbAtrasoTodos
        // 
        RbAtrasoTodos.Appearance = Appearance.Button;
        RbAtrasoTodos.BackColor = Color.FromArgb(45, 45, 48);
        RbAtrasoTodos.Checked = true;
        RbAtrasoTodos.FlatAppearance.BorderSize = 0;
        RbAtrasoTodos.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbAtrasoTodos.FlatStyle = FlatStyle.Flat;
        RbAtrasoTodos.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbAtrasoTodos.ForeColor = Color.White;
        RbAtrasoTodos.Location = new Point(2, 4);
        RbAtrasoTodos.Name = "RbAtrasoTodos";
        RbAtrasoTodos.Size = new Size(84, 34);
        RbAtrasoTodos.TabIndex = 2;
        RbAtrasoTodos.TabStop = true;
        RbAtrasoTodos.Text = "TODAS";
        RbAtrasoTodos.TextAlign = ContentAlignment.MiddleCenter;
        RbAtrasoTodos.UseVisualStyleBackColor = false;
        RbAtrasoTodos.CheckedChanged += Filtro_CheckedChanged;
        // 
        // RbAtraso2Dias
        // 
        RbAtraso2Dias.Appearance = Appearance.Button;
        RbAtraso2Dias.BackColor = Color.FromArgb(45, 45, 48);
        RbAtraso2Dias.FlatAppearance.BorderSize = 0;
        RbAtraso2Dias.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbAtraso2Dias.FlatStyle = FlatStyle.Flat;
        RbAtraso2Dias.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbAtraso2Dias.ForeColor = Color.White;
        RbAtraso2Dias.Location = new Point(88, 4);
        RbAtraso2Dias.Name = "RbAtraso2Dias";
        RbAtraso2Dias.Size = new Size(152, 34);
        RbAtraso2Dias.TabIndex = 88;
        RbAtraso2Dias.Text = "ATRASO +2 DIAS";
        RbAtraso2Dias.TextAlign = ContentAlignment.MiddleCenter;
        RbAtraso2Dias.UseVisualStyleBackColor = false;
        RbAtraso2Dias.CheckedChanged += Filtro_CheckedChanged;
        // 
        // RbAtraso7Dias
        // 
        RbAtraso7Dias.Appearance = Appearance.Button;
        RbAtraso7Dias.BackColor = Color.FromArgb(45, 45, 48);
        RbAtraso7Dias.FlatAppearance.BorderSize = 0;
        RbAtraso7Dias.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbAtraso7Dias.FlatStyle = FlatStyle.Flat;
        RbAtraso7Dias.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbAtraso7Dias.ForeColor = Color.White;
        RbAtraso7Dias.Location = new Point(244, 4);
        RbAtraso7Dias.Name = "RbAtraso7Dias";
        RbAtraso7Dias.Size = new Size(88, 34);
        RbAtraso7Dias.TabIndex = 222;
        RbAtraso7Dias.Text = "+7 DIAS";
        RbAtraso7Dias.TextAlign = ContentAlignment.MiddleCenter;
        RbAtraso7Dias.UseVisualStyleBackColor = false;
        RbAtraso7Dias.CheckedChanged += Filtro_CheckedChanged;
        // 
        // RbAtraso15Dias
        // 
        RbAtraso15Dias.Appearance = Appearance.Button;
        RbAtraso15Dias.BackColor = Color.FromArgb(45, 45, 48);
        RbAtraso15Dias.FlatAppearance.BorderSize = 0;
        RbAtraso15Dias.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbAtraso15Dias.FlatStyle = FlatStyle.Flat;
        RbAtraso15Dias.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbAtraso15Dias.ForeColor = Color.White;
        RbAtraso15Dias.Location = new Point(336, 4);
        RbAtraso15Dias.Name = "RbAtraso15Dias";
        RbAtraso15Dias.Size = new Size(94, 34);
        RbAtraso15Dias.TabIndex = 312;
        RbAtraso15Dias.Text = "+15 DIAS";
        RbAtraso15Dias.TextAlign = ContentAlignment.MiddleCenter;
        RbAtraso15Dias.UseVisualStyleBackColor = false;
        RbAtraso15Dias.CheckedChanged += Filtro_CheckedChanged;
        // 
        // RbEnviadosDia
        // 
        RbEnviadosDia.Appearance = Appearance.Button;
        RbEnviadosDia.BackColor = Color.FromArgb(45, 45, 48);
        RbEnviadosDia.FlatAppearance.BorderSize = 0;
        RbEnviadosDia.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbEnviadosDia.FlatStyle = FlatStyle.Flat;
        RbEnviadosDia.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbEnviadosDia.ForeColor = Color.White;
        RbEnviadosDia.Location = new Point(434, 4);
        RbEnviadosDia.Name = "RbEnviadosDia";
        RbEnviadosDia.Size = new Size(164, 34);
        RbEnviadosDia.TabIndex = 408;
        RbEnviadosDia.Text = "ENVIADAS NO DIA";
        RbEnviadosDia.TextAlign = ContentAlignment.MiddleCenter;
        RbEnviadosDia.UseVisualStyleBackColor = false;
        RbEnviadosDia.CheckedChanged += Filtro_CheckedChanged;
        // 
        // RbRecebidasDia
        // 
        RbRecebidasDia.Appearance = Appearance.Button;
        RbRecebidasDia.BackColor = Color.FromArgb(45, 45, 48);
        RbRecebidasDia.FlatAppearance.BorderSize = 0;
        RbRecebidasDia.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbRecebidasDia.FlatStyle = FlatStyle.Flat;
        RbRecebidasDia.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbRecebidasDia.ForeColor = Color.White;
        RbRecebidasDia.Location = new Point(602, 4);
        RbRecebidasDia.Name = "RbRecebidasDia";
        RbRecebidasDia.Size = new Size(169, 34);
        RbRecebidasDia.TabIndex = 562;
        RbRecebidasDia.Text = "RECEBIDAS NO DIA";
        RbRecebidasDia.TextAlign = ContentAlignment.MiddleCenter;
        RbRecebidasDia.UseVisualStyleBackColor = false;
        RbRecebidasDia.CheckedChanged += Filtro_CheckedChanged;
        // 
        // Cliente
        // 
        this.Cliente.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        this.Cliente.HeaderText = "Cliente / Unidade";
        this.Cliente.MinimumWidth = 160;
        this.Cliente.Name = "Cliente";
        this.Cliente.ReadOnly = true;
        this.Cliente.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // Caixas
        // 
        dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
        Caixas.DefaultCellStyle = dataGridViewCellStyle1;
        Caixas.HeaderText = "Caixas";
        Caixas.MinimumWidth = 6;
        Caixas.Name = "Caixas";
        Caixas.ReadOnly = true;
        Caixas.SortMode = DataGridViewColumnSortMode.NotSortable;
        Caixas.Width = 125;
        // 
        // Atraso
        // 
        dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
        Atraso.DefaultCellStyle = dataGridViewCellStyle2;
        Atraso.HeaderText = "Atraso";
        Atraso.MinimumWidth = 6;
        Atraso.Name = "Atraso";
        Atraso.ReadOnly = true;
        Atraso.SortMode = DataGridViewColumnSortMode.NotSortable;
        Atraso.Width = 120;
        // 
        // IdCliente
        // 
        IdCliente.HeaderText = "IdCliente";
        IdCliente.MinimumWidth = 6;
        IdCliente.Name = "IdCliente";
        IdCliente.ReadOnly = true;
        IdCliente.SortMode = DataGridViewColumnSortMode.NotSortable;
        IdCliente.Visible = false;
        IdCliente.Width = 60;
        // 
        // IdsCaixas
        // 
        IdsCaixas.HeaderText = "IdsCaixas";
        IdsCaixas.MinimumWidth = 6;
        IdsCaixas.Name = "IdsCaixas";
        IdsCaixas.ReadOnly = true;
        IdsCaixas.SortMode = DataGridViewColumnSortMode.NotSortable;
        IdsCaixas.Visible = false;
        IdsCaixas.Width = 60;
        // 
        // VerCaixasToolStrip
        // 
        VerCaixasToolStrip.Image = Properties.Resources.lupa20x20;
        VerCaixasToolStrip.Name = "VerCaixasToolStrip";
        VerCaixasToolStrip.Size = new Size(330, 26);
        VerCaixasToolStrip.Text = "VER AS CAIXAS";
        VerCaixasToolStrip.Click += VerCaixasToolStrip_Click;
        // 
        // AlterarEstadoToolStrip
        // 
        AlterarEstadoToolStrip.Image = Properties.Resources.editar_25x25;
        AlterarEstadoToolStrip.Name = "AlterarEstadoToolStrip";
        AlterarEstadoToolStrip.Size = new Size(330, 26);
        AlterarEstadoToolStrip.Text = "ALTERAR ESTADO DAS CAIXAS";
        AlterarEstadoToolStrip.Click += AlterarEstadoToolStrip_Click;
        // 
        // Separador1
        // 
        Separador1.Name = "Separador1";
        Separador1.Size = new Size(327, 6);
        // 
        // PdfSimplesToolStrip
        // 
        PdfSimplesToolStrip.Image = Properties.Resources.Pdf;
        PdfSimplesToolStrip.Name = "PdfSimplesToolStrip";
        PdfSimplesToolStrip.Size = new Size(330, 26);
        PdfSimplesToolStrip.Text = "PDF SIMPLES DOS SELECIONADOS";
        PdfSimplesToolStrip.Click += PdfSimplesToolStrip_Click;
        // 
        // PdfDetalhadoToolStrip
        // 
        PdfDetalhadoToolStrip.Image = Properties.Resources.Pdf;
        PdfDetalhadoToolStrip.Name = "PdfDetalhadoToolStrip";
        PdfDetalhadoToolStrip.Size = new Size(330, 26);
        PdfDetalhadoToolStrip.Text = "PDF COMPLETO DOS SELECIONADOS";
        PdfDetalhadoToolStrip.Click += PdfDetalhadoToolStrip_Click;
        // 
        // contextMenuStrip1
        // 
        contextMenuStrip1.ImageScalingSize = new Size(20, 20);
        contextMenuStrip1.Items.AddRange(new ToolStripItem[] { VerCaixasToolStrip, AlterarEstadoToolStrip, Separador1, PdfSimplesToolStrip, PdfDetalhadoToolStrip });
        contextMenuStrip1.Name = "contextMenuStrip1";
        contextMenuStrip1.Size = new Size(331, 114);
        // 
        // DgvCaixas
        // 
        DgvCaixas.AllowUserToAddRows = false;
        DgvCaixas.AllowUserToDeleteRows = false;
        DgvCaixas.AllowUserToResizeRows = false;
        DgvCaixas.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        DgvCaixas.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        DgvCaixas.Columns.AddRange(new DataGridViewColumn[] { this.Cliente, Caixas, Atraso, IdCliente, IdsCaixas });
        DgvCaixas.ContextMenuStrip = contextMenuStrip1;
        DgvCaixas.Location = new Point(9, 239);
        DgvCaixas.Name = "DgvCaixas";
        DgvCaixas.ReadOnly = true;
        DgvCaixas.RowHeadersVisible = false;
        DgvCaixas.RowHeadersWidth = 45;
        DgvCaixas.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        DgvCaixas.ShowCellErrors = false;
        DgvCaixas.ShowCellToolTips = false;
        DgvCaixas.ShowEditingIcon = false;
        DgvCaixas.ShowRowErrors = false;
        DgvCaixas.Size = new Size(965, 364);
        DgvCaixas.TabIndex = 1;
        DgvCaixas.CellDoubleClick += DgvCaixas_CellDoubleClick;
        DgvCaixas.CellMouseDown += DgvCaixas_CellMouseDown;
        DgvCaixas.KeyDown += DgvCaixas_KeyDown;
        // 
        // TabelaTotais
        // 
        TabelaTotais.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        TabelaTotais.ColumnCount = 3;
        TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3333F));
        TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3333F));
        TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3333F));
        TabelaTotais.Controls.Add(label7, 0, 0);
        TabelaTotais.Controls.Add(TxtClientes, 0, 1);
        TabelaTotais.Controls.Add(label2, 1, 0);
        TabelaTotais.Controls.Add(TxtTotalCaixas, 1, 1);
        TabelaTotais.Controls.Add(label8, 2, 0);
        TabelaTotais.Controls.Add(TxtMaiorAtraso, 2, 1);
        TabelaTotais.Location = new Point(9, 609);
        TabelaTotais.Name = "TabelaTotais";
        TabelaTotais.RowCount = 2;
        TabelaTotais.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
        TabelaTotais.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        TabelaTotais.Size = new Size(965, 62);
        TabelaTotais.TabIndex = 2;
        // 
        // label7
        // 
        label7.Dock = DockStyle.Fill;
        label7.Font = new Font("Segoe UI", 9F);
        label7.ForeColor = Color.Silver;
        label7.Location = new Point(3, 0);
        label7.Name = "label7";
        label7.Size = new Size(315, 22);
        label7.TabIndex = 0;
        label7.Text = "CLIENTES / UNIDADES";
        label7.TextAlign = ContentAlignment.BottomLeft;
        // 
        // TxtClientes
        // 
        TxtClientes.BackColor = Color.FromArgb(32, 32, 32);
        TxtClientes.BorderStyle = BorderStyle.FixedSingle;
        TxtClientes.Dock = DockStyle.Fill;
        TxtClientes.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
        TxtClientes.ForeColor = Color.White;
        TxtClientes.Location = new Point(3, 25);
        TxtClientes.Name = "TxtClientes";
        TxtClientes.ReadOnly = true;
        TxtClientes.Size = new Size(315, 36);
        TxtClientes.TabIndex = 1;
        TxtClientes.TabStop = false;
        TxtClientes.Text = "0";
        TxtClientes.TextAlign = HorizontalAlignment.Center;
        // 
        // label2
        // 
        label2.Dock = DockStyle.Fill;
        label2.Font = new Font("Segoe UI", 9F);
        label2.ForeColor = Color.Silver;
        label2.Location = new Point(324, 0);
        label2.Name = "label2";
        label2.Size = new Size(315, 22);
        label2.TabIndex = 2;
        label2.Text = "CAIXAS";
        label2.TextAlign = ContentAlignment.BottomLeft;
        // 
        // TxtTotalCaixas
        // 
        TxtTotalCaixas.BackColor = Color.FromArgb(32, 32, 32);
        TxtTotalCaixas.BorderStyle = BorderStyle.FixedSingle;
        TxtTotalCaixas.Dock = DockStyle.Fill;
        TxtTotalCaixas.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
        TxtTotalCaixas.ForeColor = Color.FromArgb(110, 220, 240);
        TxtTotalCaixas.Location = new Point(324, 25);
        TxtTotalCaixas.Name = "TxtTotalCaixas";
        TxtTotalCaixas.ReadOnly = true;
        TxtTotalCaixas.Size = new Size(315, 36);
        TxtTotalCaixas.TabIndex = 3;
        TxtTotalCaixas.TabStop = false;
        TxtTotalCaixas.Text = "0";
        TxtTotalCaixas.TextAlign = HorizontalAlignment.Center;
        // 
        // label8
        // 
        label8.Dock = DockStyle.Fill;
        label8.Font = new Font("Segoe UI", 9F);
        label8.ForeColor = Color.Silver;
        label8.Location = new Point(645, 0);
        label8.Name = "label8";
        label8.Size = new Size(317, 22);
        label8.TabIndex = 4;
        label8.Text = "MAIOR ATRASO";
        label8.TextAlign = ContentAlignment.BottomLeft;
        // 
        // TxtMaiorAtraso
        // 
        TxtMaiorAtraso.BackColor = Color.FromArgb(32, 32, 32);
        TxtMaiorAtraso.BorderStyle = BorderStyle.FixedSingle;
        TxtMaiorAtraso.Dock = DockStyle.Fill;
        TxtMaiorAtraso.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
        TxtMaiorAtraso.ForeColor = Color.FromArgb(255, 215, 90);
        TxtMaiorAtraso.Location = new Point(645, 25);
        TxtMaiorAtraso.Name = "TxtMaiorAtraso";
        TxtMaiorAtraso.ReadOnly = true;
        TxtMaiorAtraso.Size = new Size(317, 36);
        TxtMaiorAtraso.TabIndex = 5;
        TxtMaiorAtraso.TabStop = false;
        TxtMaiorAtraso.Text = "0";
        TxtMaiorAtraso.TextAlign = HorizontalAlignment.Center;
        // 
        // CbAbrirPdf
        // 
        CbAbrirPdf.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        CbAbrirPdf.Appearance = Appearance.Button;
        CbAbrirPdf.BackColor = Color.FromArgb(45, 45, 48);
        CbAbrirPdf.FlatAppearance.BorderSize = 0;
        CbAbrirPdf.FlatAppearance.CheckedBackColor = Color.FromArgb(22, 163, 74);
        CbAbrirPdf.FlatStyle = FlatStyle.Flat;
        CbAbrirPdf.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
        CbAbrirPdf.ForeColor = Color.White;
        CbAbrirPdf.Location = new Point(9, 679);
        CbAbrirPdf.Name = "CbAbrirPdf";
        CbAbrirPdf.Size = new Size(150, 44);
        CbAbrirPdf.TabIndex = 3;
        CbAbrirPdf.Text = "ABRIR O PDF";
        CbAbrirPdf.TextAlign = ContentAlignment.MiddleCenter;
        CbAbrirPdf.UseVisualStyleBackColor = false;
        // 
        // LbDica
        // 
        LbDica.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        LbDica.Font = new Font("Segoe UI", 9F);
        LbDica.ForeColor = Color.Gray;
        LbDica.Location = new Point(167, 679);
        LbDica.Name = "LbDica";
        LbDica.Size = new Size(487, 44);
        LbDica.TabIndex = 6;
        LbDica.Text = "Desmarcado: o PDF vai pelo WhatsApp  •  Duplo clique: ver as caixas";
        LbDica.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // BtGerarPdf
        // 
        BtGerarPdf.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        BtGerarPdf.FlatStyle = FlatStyle.Flat;
        BtGerarPdf.Font = new Font("Segoe UI", 8F);
        BtGerarPdf.ForeColor = Color.White;
        BtGerarPdf.Image = Properties.Resources.Pdf;
        BtGerarPdf.Location = new Point(668, 677);
        BtGerarPdf.Name = "BtGerarPdf";
        BtGerarPdf.Size = new Size(150, 46);
        BtGerarPdf.TabIndex = 4;
        BtGerarPdf.Text = "PDF SIMPLES";
        BtGerarPdf.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtGerarPdf.UseVisualStyleBackColor = false;
        BtGerarPdf.Click += BtGerarPdf_Click;
        // 
        // BtGerarPdfCompleto
        // 
        BtGerarPdfCompleto.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        BtGerarPdfCompleto.FlatStyle = FlatStyle.Flat;
        BtGerarPdfCompleto.Font = new Font("Segoe UI", 8F);
        BtGerarPdfCompleto.ForeColor = Color.White;
        BtGerarPdfCompleto.Image = Properties.Resources.Pdf;
        BtGerarPdfCompleto.Location = new Point(824, 677);
        BtGerarPdfCompleto.Name = "BtGerarPdfCompleto";
        BtGerarPdfCompleto.Size = new Size(150, 46);
        BtGerarPdfCompleto.TabIndex = 5;
        BtGerarPdfCompleto.Text = "PDF COMPLETO";
        BtGerarPdfCompleto.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtGerarPdfCompleto.UseVisualStyleBackColor = false;
        BtGerarPdfCompleto.Click += BtGerarPdfCompleto_Click;
        // 
        // RelatoriosCliente
        // 
        AutoScaleDimensions = new SizeF(9F, 23F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(14, 14, 14);
        ClientSize = new Size(983, 727);
        Controls.Add(BtGerarPdfCompleto);
        Controls.Add(BtGerarPdf);
        Controls.Add(LbDica);
        Controls.Add(CbAbrirPdf);
        Controls.Add(TabelaTotais);
        Controls.Add(DgvCaixas);
        Controls.Add(groupBox1);
        Font = new Font("Segoe UI", 10F);
        ForeColor = Color.White;
        FormBorderStyle = FormBorderStyle.None;
        KeyPreview = true;
        Name = "RelatoriosCliente";
        SizeGripStyle = SizeGripStyle.Hide;
        StartPosition = FormStartPosition.CenterScreen;
        Load += Form1_Load;
        KeyDown += RelatoriosCliente_KeyDown;
        groupBox1.ResumeLayout(false);
        groupBox1.PerformLayout();
        PanelSituacao.ResumeLayout(false);
        PanelFiltro.ResumeLayout(false);
        contextMenuStrip1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)DgvCaixas).EndInit();
        TabelaTotais.ResumeLayout(false);
        TabelaTotais.PerformLayout();
        ResumeLayout(false);
    }

    private GroupBox groupBox1;
    private Label label1;
    private ComboBox CbRota;
    private Label label3;
    private TextBox TxtPessoa;
    private Button BtPesquisar;
    private Label label4;
    private Panel PanelSituacao;
    private RadioButton RbEmDia;
    private RadioButton RbTravada;
    private RadioButton RbSumida;
    private Label label5;
    private DateTimePicker dateTimePicker1;
    private Label label6;
    private Panel PanelFiltro;
    private RadioButton RbAtrasoTodos;
    private RadioButton RbAtraso2Dias;
    private RadioButton RbAtraso7Dias;
    private RadioButton RbAtraso15Dias;
    private RadioButton RbEnviadosDia;
    private RadioButton RbRecebidasDia;
    private DataGridViewTextBoxColumn Cliente;
    private DataGridViewTextBoxColumn Caixas;
    private DataGridViewTextBoxColumn Atraso;
    private DataGridViewTextBoxColumn IdCliente;
    private DataGridViewTextBoxColumn IdsCaixas;
    private ToolStripMenuItem VerCaixasToolStrip;
    private ToolStripMenuItem AlterarEstadoToolStrip;
    private ToolStripSeparator Separador1;
    private ToolStripMenuItem PdfSimplesToolStrip;
    private ToolStripMenuItem PdfDetalhadoToolStrip;
    private ContextMenuStrip contextMenuStrip1;
    private DataGridView DgvCaixas;
    private TableLayoutPanel TabelaTotais;
    private Label label7;
    private TextBox TxtClientes;
    private Label label2;
    private TextBox TxtTotalCaixas;
    private Label label8;
    private TextBox TxtMaiorAtraso;
    private CheckBox CbAbrirPdf;
    private Label LbDica;
    private Button BtGerarPdf;
    private Button BtGerarPdfCompleto;
}
