namespace BrinoNor.Gastos;

partial class RelatorioGastos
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

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
        groupBox1 = new GroupBox();
        label6 = new Label();
        CbPeriodo = new ComboBox();
        label7 = new Label();
        DataInicio = new DateTimePicker();
        label8 = new Label();
        DataFinal = new DateTimePicker();
        label3 = new Label();
        TxtDescriçao = new TextBox();
        BtPesquisar = new Button();
        label9 = new Label();
        PanelSituacao = new Panel();
        RbTodos = new RadioButton();
        RbPendentes = new RadioButton();
        RbPago = new RadioButton();
        LbPendencias = new Label();
        Data = new DataGridViewTextBoxColumn();
        Descrição = new DataGridViewTextBoxColumn();
        Valor = new DataGridViewTextBoxColumn();
        Situacao = new DataGridViewTextBoxColumn();
        Codigo = new DataGridViewTextBoxColumn();
        Pago = new DataGridViewTextBoxColumn();
        MARCARPAGOToolStripMenuItem = new ToolStripMenuItem();
        ESTORNARPAGAMENTOToolStripMenuItem = new ToolStripMenuItem();
        EXCLUIRREGISTROToolStripMenuItem = new ToolStripMenuItem();
        Separador1 = new ToolStripSeparator();
        ExportarToolStripMenuItem = new ToolStripMenuItem();
        contextMenuStrip1 = new ContextMenuStrip(components);
        DgvGastos = new DataGridView();
        TabelaTotais = new TableLayoutPanel();
        label10 = new Label();
        TxtQtd = new TextBox();
        label11 = new Label();
        TxtPendente = new TextBox();
        label12 = new Label();
        TxtPago = new TextBox();
        label13 = new Label();
        TxtTotal = new TextBox();
        LbDica = new Label();
        BtExportar = new Button();
        BtSalvar = new Button();
        BtResumo = new Button();
        groupBox1.SuspendLayout();
        PanelSituacao.SuspendLayout();
        contextMenuStrip1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)DgvGastos).BeginInit();
        TabelaTotais.SuspendLayout();
        SuspendLayout();
        // 
        // groupBox1
        // 
        groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        groupBox1.Controls.Add(label6);
        groupBox1.Controls.Add(CbPeriodo);
        groupBox1.Controls.Add(label7);
        groupBox1.Controls.Add(DataInicio);
        groupBox1.Controls.Add(label8);
        groupBox1.Controls.Add(DataFinal);
        groupBox1.Controls.Add(label3);
        groupBox1.Controls.Add(TxtDescriçao);
        groupBox1.Controls.Add(BtPesquisar);
        groupBox1.ForeColor = Color.White;
        groupBox1.Location = new Point(9, 4);
        groupBox1.Name = "groupBox1";
        groupBox1.Size = new Size(886, 92);
        groupBox1.TabIndex = 0;
        groupBox1.TabStop = false;
        groupBox1.Text = "Filtros";
        // 
        // label6
        // 
        label6.AutoSize = true;
        label6.Font = new Font("Segoe UI", 9F);
        label6.ForeColor = Color.Silver;
        label6.Location = new Point(14, 22);
        label6.Name = "label6";
        label6.Size = new Size(71, 20);
        label6.TabIndex = 0;
        label6.Text = "PERÍODO";
        // 
        // CbPeriodo
        // 
        CbPeriodo.DropDownStyle = ComboBoxStyle.DropDownList;
        CbPeriodo.Font = new Font("Segoe UI", 12F);
        CbPeriodo.FormattingEnabled = true;
        CbPeriodo.Location = new Point(14, 45);
        CbPeriodo.Name = "CbPeriodo";
        CbPeriodo.Size = new Size(170, 36);
        CbPeriodo.TabIndex = 0;
        CbPeriodo.SelectedIndexChanged += CbPeriodo_SelectedIndexChanged;
        // 
        // label7
        // 
        label7.AutoSize = true;
        label7.Font = new Font("Segoe UI", 9F);
        label7.ForeColor = Color.Silver;
        label7.Location = new Point(196, 22);
        label7.Name = "label7";
        label7.Size = new Size(52, 20);
        label7.TabIndex = 1;
        label7.Text = "INÍCIO";
        // 
        // DataInicio
        // 
        DataInicio.Font = new Font("Segoe UI", 12F);
        DataInicio.Format = DateTimePickerFormat.Short;
        DataInicio.Location = new Point(196, 45);
        DataInicio.Name = "DataInicio";
        DataInicio.Size = new Size(130, 34);
        DataInicio.TabIndex = 1;
        // 
        // label8
        // 
        label8.AutoSize = true;
        label8.Font = new Font("Segoe UI", 9F);
        label8.ForeColor = Color.Silver;
        label8.Location = new Point(338, 22);
        label8.Name = "label8";
        label8.Size = new Size(48, 20);
        label8.TabIndex = 2;
        label8.Text = "FINAL";
        // 
        // DataFinal
        // 
        DataFinal.Font = new Font("Segoe UI", 12F);
        DataFinal.Format = DateTimePickerFormat.Short;
        DataFinal.Location = new Point(338, 45);
        DataFinal.Name = "DataFinal";
        DataFinal.Size = new Size(130, 34);
        DataFinal.TabIndex = 2;
        // 
        // label3
        // 
        label3.AutoSize = true;
        label3.Font = new Font("Segoe UI", 9F);
        label3.ForeColor = Color.Silver;
        label3.Location = new Point(480, 22);
        label3.Name = "label3";
        label3.Size = new Size(88, 20);
        label3.TabIndex = 3;
        label3.Text = "DESCRIÇÃO";
        // 
        // TxtDescriçao
        // 
        TxtDescriçao.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        TxtDescriçao.BackColor = Color.White;
        TxtDescriçao.BorderStyle = BorderStyle.FixedSingle;
        TxtDescriçao.CharacterCasing = CharacterCasing.Upper;
        TxtDescriçao.Font = new Font("Segoe UI", 12F);
        TxtDescriçao.Location = new Point(480, 45);
        TxtDescriçao.Name = "TxtDescriçao";
        TxtDescriçao.PlaceholderText = "TODAS";
        TxtDescriçao.Size = new Size(220, 34);
        TxtDescriçao.TabIndex = 3;
        TxtDescriçao.KeyDown += TxtDescriçao_KeyDown;
        // 
        // BtPesquisar
        // 
        BtPesquisar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        BtPesquisar.FlatStyle = FlatStyle.Flat;
        BtPesquisar.ForeColor = Color.White;
        BtPesquisar.Image = Properties.Resources.lupa;
        BtPesquisar.Location = new Point(706, 43);
        BtPesquisar.Name = "BtPesquisar";
        BtPesquisar.Size = new Size(174, 40);
        BtPesquisar.TabIndex = 4;
        BtPesquisar.Text = "PESQUISAR [F5]";
        BtPesquisar.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtPesquisar.UseVisualStyleBackColor = false;
        BtPesquisar.Click += BtPesquisar_Click;
        // 
        // label9
        // 
        label9.AutoSize = true;
        label9.Font = new Font("Segoe UI", 9F);
        label9.ForeColor = Color.Silver;
        label9.Location = new Point(9, 112);
        label9.Name = "label9";
        label9.Size = new Size(79, 20);
        label9.TabIndex = 8;
        label9.Text = "SITUAÇÃO";
        // 
        // PanelSituacao
        // 
        PanelSituacao.Controls.Add(RbTodos);
        PanelSituacao.Controls.Add(RbPendentes);
        PanelSituacao.Controls.Add(RbPago);
        PanelSituacao.Location = new Point(96, 100);
        PanelSituacao.Name = "PanelSituacao";
        PanelSituacao.Size = new Size(330, 42);
        PanelSituacao.TabIndex = 1;
        // 
        // RbTodos
        // 
        RbTodos.Appearance = Appearance.Button;
        RbTodos.BackColor = Color.FromArgb(45, 45, 48);
        RbTodos.Checked = true;
        RbTodos.FlatAppearance.BorderSize = 0;
        RbTodos.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbTodos.FlatStyle = FlatStyle.Flat;
        RbTodos.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbTodos.ForeColor = Color.White;
        RbTodos.Location = new Point(2, 4);
        RbTodos.Name = "RbTodos";
        RbTodos.Size = new Size(90, 34);
        RbTodos.TabIndex = 0;
        RbTodos.TabStop = true;
        RbTodos.Text = "TODOS";
        RbTodos.TextAlign = ContentAlignment.MiddleCenter;
        RbTodos.UseVisualStyleBackColor = false;
        RbTodos.CheckedChanged += Situacao_CheckedChanged;
        // 
        // RbPendentes
        // 
        RbPendentes.Appearance = Appearance.Button;
        RbPendentes.BackColor = Color.FromArgb(45, 45, 48);
        RbPendentes.FlatAppearance.BorderSize = 0;
        RbPendentes.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbPendentes.FlatStyle = FlatStyle.Flat;
        RbPendentes.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbPendentes.ForeColor = Color.White;
        RbPendentes.Location = new Point(94, 4);
        RbPendentes.Name = "RbPendentes";
        RbPendentes.Size = new Size(120, 34);
        RbPendentes.TabIndex = 1;
        RbPendentes.Text = "PENDENTES";
        RbPendentes.TextAlign = ContentAlignment.MiddleCenter;
        RbPendentes.UseVisualStyleBackColor = false;
        RbPendentes.CheckedChanged += Situacao_CheckedChanged;
        // 
        // RbPago
        // 
        RbPago.Appearance = Appearance.Button;
        RbPago.BackColor = Color.FromArgb(45, 45, 48);
        RbPago.FlatAppearance.BorderSize = 0;
        RbPago.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbPago.FlatStyle = FlatStyle.Flat;
        RbPago.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbPago.ForeColor = Color.White;
        RbPago.Location = new Point(216, 4);
        RbPago.Name = "RbPago";
        RbPago.Size = new Size(110, 34);
        RbPago.TabIndex = 2;
        RbPago.Text = "PAGOS";
        RbPago.TextAlign = ContentAlignment.MiddleCenter;
        RbPago.UseVisualStyleBackColor = false;
        RbPago.CheckedChanged += Situacao_CheckedChanged;
        // 
        // LbPendencias
        // 
        LbPendencias.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        LbPendencias.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        LbPendencias.ForeColor = Color.FromArgb(255, 190, 110);
        LbPendencias.Location = new Point(464, 108);
        LbPendencias.Name = "LbPendencias";
        LbPendencias.Size = new Size(431, 26);
        LbPendencias.TabIndex = 7;
        LbPendencias.TextAlign = ContentAlignment.MiddleRight;
        // 
        // Data
        // 
        dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
        Data.DefaultCellStyle = dataGridViewCellStyle1;
        Data.HeaderText = "Data";
        Data.MinimumWidth = 6;
        Data.Name = "Data";
        Data.ReadOnly = true;
        Data.SortMode = DataGridViewColumnSortMode.NotSortable;
        Data.Width = 110;
        // 
        // Descrição
        // 
        Descrição.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        Descrição.HeaderText = "Descrição";
        Descrição.MaxInputLength = 120;
        Descrição.MinimumWidth = 160;
        Descrição.Name = "Descrição";
        Descrição.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // Valor
        // 
        dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle2.Format = "N2";
        Valor.DefaultCellStyle = dataGridViewCellStyle2;
        Valor.HeaderText = "Valor";
        Valor.MinimumWidth = 6;
        Valor.Name = "Valor";
        Valor.SortMode = DataGridViewColumnSortMode.NotSortable;
        Valor.Width = 120;
        // 
        // Situacao
        // 
        dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
        Situacao.DefaultCellStyle = dataGridViewCellStyle3;
        Situacao.HeaderText = "Situação";
        Situacao.MinimumWidth = 6;
        Situacao.Name = "Situacao";
        Situacao.ReadOnly = true;
        Situacao.SortMode = DataGridViewColumnSortMode.NotSortable;
        Situacao.Width = 120;
        // 
        // Codigo
        // 
        Codigo.HeaderText = "Codigo";
        Codigo.MinimumWidth = 6;
        Codigo.Name = "Codigo";
        Codigo.ReadOnly = true;
        Codigo.SortMode = DataGridViewColumnSortMode.NotSortable;
        Codigo.Visible = false;
        Codigo.Width = 60;
        // 
        // Pago
        // 
        Pago.HeaderText = "Pago";
        Pago.MinimumWidth = 6;
        Pago.Name = "Pago";
        Pago.ReadOnly = true;
        Pago.SortMode = DataGridViewColumnSortMode.NotSortable;
        Pago.Visible = false;
        Pago.Width = 60;
        // 
        // MARCARPAGOToolStripMenuItem
        // 
        MARCARPAGOToolStripMenuItem.Image = Properties.Resources.ic_pago;
        MARCARPAGOToolStripMenuItem.Name = "MARCARPAGOToolStripMenuItem";
        MARCARPAGOToolStripMenuItem.Size = new Size(247, 26);
        MARCARPAGOToolStripMenuItem.Text = "MARCAR PAGO";
        MARCARPAGOToolStripMenuItem.Click += MARCARPAGOToolStripMenuItem_Click;
        // 
        // ESTORNARPAGAMENTOToolStripMenuItem
        // 
        ESTORNARPAGAMENTOToolStripMenuItem.Image = Properties.Resources.Retornar48x48;
        ESTORNARPAGAMENTOToolStripMenuItem.Name = "ESTORNARPAGAMENTOToolStripMenuItem";
        ESTORNARPAGAMENTOToolStripMenuItem.Size = new Size(247, 26);
        ESTORNARPAGAMENTOToolStripMenuItem.Text = "ESTORNAR PAGAMENTO";
        ESTORNARPAGAMENTOToolStripMenuItem.Click += ESTORNARPAGAMENTOToolStripMenuItem_Click;
        // 
        // EXCLUIRREGISTROToolStripMenuItem
        // 
        EXCLUIRREGISTROToolStripMenuItem.Image = Properties.Resources.close;
        EXCLUIRREGISTROToolStripMenuItem.Name = "EXCLUIRREGISTROToolStripMenuItem";
        EXCLUIRREGISTROToolStripMenuItem.Size = new Size(247, 26);
        EXCLUIRREGISTROToolStripMenuItem.Text = "EXCLUIR REGISTRO";
        EXCLUIRREGISTROToolStripMenuItem.Click += EXCLUIRREGISTROToolStripMenuItem_Click;
        // 
        // Separador1
        // 
        Separador1.Name = "Separador1";
        Separador1.Size = new Size(244, 6);
        // 
        // ExportarToolStripMenuItem
        // 
        ExportarToolStripMenuItem.Image = Properties.Resources.exel_30x30;
        ExportarToolStripMenuItem.Name = "ExportarToolStripMenuItem";
        ExportarToolStripMenuItem.Size = new Size(247, 26);
        ExportarToolStripMenuItem.Text = "EXPORTAR LISTA (EXCEL)";
        ExportarToolStripMenuItem.Click += BtExportar_Click;
        // 
        // contextMenuStrip1
        // 
        contextMenuStrip1.ImageScalingSize = new Size(20, 20);
        contextMenuStrip1.Items.AddRange(new ToolStripItem[] { MARCARPAGOToolStripMenuItem, ESTORNARPAGAMENTOToolStripMenuItem, EXCLUIRREGISTROToolStripMenuItem, Separador1, ExportarToolStripMenuItem });
        contextMenuStrip1.Name = "contextMenuStrip1";
        contextMenuStrip1.Size = new Size(248, 114);
        contextMenuStrip1.Opening += ContextMenuStrip1_Opening;
        // 
        // DgvGastos
        // 
        DgvGastos.AllowUserToAddRows = false;
        DgvGastos.AllowUserToDeleteRows = false;
        DgvGastos.AllowUserToResizeRows = false;
        DgvGastos.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        DgvGastos.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        DgvGastos.Columns.AddRange(new DataGridViewColumn[] { Data, Descrição, Valor, Situacao, Codigo, Pago });
        DgvGastos.ContextMenuStrip = contextMenuStrip1;
        DgvGastos.Location = new Point(9, 148);
        DgvGastos.Name = "DgvGastos";
        DgvGastos.RowHeadersVisible = false;
        DgvGastos.RowHeadersWidth = 45;
        DgvGastos.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        DgvGastos.ShowCellErrors = false;
        DgvGastos.ShowCellToolTips = false;
        DgvGastos.ShowEditingIcon = false;
        DgvGastos.ShowRowErrors = false;
        DgvGastos.Size = new Size(886, 390);
        DgvGastos.TabIndex = 2;
        DgvGastos.CellMouseDown += DgvGastos_CellMouseDown;
        DgvGastos.CellValueChanged += DataGridView1_CellValueChanged;
        DgvGastos.KeyDown += DataGridView1_KeyDown;
        // 
        // TabelaTotais
        // 
        TabelaTotais.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        TabelaTotais.ColumnCount = 4;
        TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
        TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
        TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
        TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
        TabelaTotais.Controls.Add(label10, 0, 0);
        TabelaTotais.Controls.Add(TxtQtd, 0, 1);
        TabelaTotais.Controls.Add(label11, 1, 0);
        TabelaTotais.Controls.Add(TxtPendente, 1, 1);
        TabelaTotais.Controls.Add(label12, 2, 0);
        TabelaTotais.Controls.Add(TxtPago, 2, 1);
        TabelaTotais.Controls.Add(label13, 3, 0);
        TabelaTotais.Controls.Add(TxtTotal, 3, 1);
        TabelaTotais.Location = new Point(9, 546);
        TabelaTotais.Name = "TabelaTotais";
        TabelaTotais.RowCount = 2;
        TabelaTotais.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
        TabelaTotais.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        TabelaTotais.Size = new Size(886, 62);
        TabelaTotais.TabIndex = 3;
        // 
        // label10
        // 
        label10.Dock = DockStyle.Fill;
        label10.Font = new Font("Segoe UI", 9F);
        label10.ForeColor = Color.Silver;
        label10.Location = new Point(3, 0);
        label10.Name = "label10";
        label10.Size = new Size(215, 22);
        label10.TabIndex = 0;
        label10.Text = "LANÇAMENTOS";
        label10.TextAlign = ContentAlignment.BottomLeft;
        // 
        // TxtQtd
        // 
        TxtQtd.BackColor = Color.FromArgb(32, 32, 32);
        TxtQtd.BorderStyle = BorderStyle.FixedSingle;
        TxtQtd.Dock = DockStyle.Fill;
        TxtQtd.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
        TxtQtd.ForeColor = Color.White;
        TxtQtd.Location = new Point(3, 25);
        TxtQtd.Name = "TxtQtd";
        TxtQtd.ReadOnly = true;
        TxtQtd.Size = new Size(215, 36);
        TxtQtd.TabIndex = 1;
        TxtQtd.TabStop = false;
        TxtQtd.Text = "0";
        TxtQtd.TextAlign = HorizontalAlignment.Center;
        // 
        // label11
        // 
        label11.Dock = DockStyle.Fill;
        label11.Font = new Font("Segoe UI", 9F);
        label11.ForeColor = Color.Silver;
        label11.Location = new Point(224, 0);
        label11.Name = "label11";
        label11.Size = new Size(215, 22);
        label11.TabIndex = 2;
        label11.Text = "PENDENTE";
        label11.TextAlign = ContentAlignment.BottomLeft;
        // 
        // TxtPendente
        // 
        TxtPendente.BackColor = Color.FromArgb(32, 32, 32);
        TxtPendente.BorderStyle = BorderStyle.FixedSingle;
        TxtPendente.Dock = DockStyle.Fill;
        TxtPendente.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
        TxtPendente.ForeColor = Color.FromArgb(255, 215, 90);
        TxtPendente.Location = new Point(224, 25);
        TxtPendente.Name = "TxtPendente";
        TxtPendente.ReadOnly = true;
        TxtPendente.Size = new Size(215, 36);
        TxtPendente.TabIndex = 3;
        TxtPendente.TabStop = false;
        TxtPendente.Text = "0";
        TxtPendente.TextAlign = HorizontalAlignment.Center;
        // 
        // label12
        // 
        label12.Dock = DockStyle.Fill;
        label12.Font = new Font("Segoe UI", 9F);
        label12.ForeColor = Color.Silver;
        label12.Location = new Point(445, 0);
        label12.Name = "label12";
        label12.Size = new Size(215, 22);
        label12.TabIndex = 4;
        label12.Text = "PAGO";
        label12.TextAlign = ContentAlignment.BottomLeft;
        // 
        // TxtPago
        // 
        TxtPago.BackColor = Color.FromArgb(32, 32, 32);
        TxtPago.BorderStyle = BorderStyle.FixedSingle;
        TxtPago.Dock = DockStyle.Fill;
        TxtPago.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
        TxtPago.ForeColor = Color.FromArgb(110, 220, 240);
        TxtPago.Location = new Point(445, 25);
        TxtPago.Name = "TxtPago";
        TxtPago.ReadOnly = true;
        TxtPago.Size = new Size(215, 36);
        TxtPago.TabIndex = 5;
        TxtPago.TabStop = false;
        TxtPago.Text = "0";
        TxtPago.TextAlign = HorizontalAlignment.Center;
        // 
        // label13
        // 
        label13.Dock = DockStyle.Fill;
        label13.Font = new Font("Segoe UI", 9F);
        label13.ForeColor = Color.Silver;
        label13.Location = new Point(666, 0);
        label13.Name = "label13";
        label13.Size = new Size(217, 22);
        label13.TabIndex = 6;
        label13.Text = "TOTAL";
        label13.TextAlign = ContentAlignment.BottomLeft;
        // 
        // TxtTotal
        // 
        TxtTotal.BackColor = Color.FromArgb(32, 32, 32);
        TxtTotal.BorderStyle = BorderStyle.FixedSingle;
        TxtTotal.Dock = DockStyle.Fill;
        TxtTotal.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
        TxtTotal.ForeColor = Color.FromArgb(90, 230, 120);
        TxtTotal.Location = new Point(666, 25);
        TxtTotal.Name = "TxtTotal";
        TxtTotal.ReadOnly = true;
        TxtTotal.Size = new Size(217, 36);
        TxtTotal.TabIndex = 7;
        TxtTotal.TabStop = false;
        TxtTotal.Text = "0";
        TxtTotal.TextAlign = HorizontalAlignment.Center;
        // 
        // LbDica
        // 
        LbDica.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        LbDica.Font = new Font("Segoe UI", 9F);
        LbDica.ForeColor = Color.Gray;
        LbDica.Location = new Point(9, 616);
        LbDica.Name = "LbDica";
        LbDica.Size = new Size(380, 40);
        LbDica.TabIndex = 6;
        LbDica.Text = "Clique no valor ou na descrição para corrigir  •  Botão direito: pagar, estornar, excluir";
        LbDica.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // BtResumo
        // 
        BtResumo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        BtResumo.FlatStyle = FlatStyle.Flat;
        BtResumo.ForeColor = Color.White;
        BtResumo.Location = new Point(399, 616);
        BtResumo.Name = "BtResumo";
        BtResumo.Size = new Size(150, 40);
        BtResumo.TabIndex = 3;
        BtResumo.Text = "RESUMO";
        BtResumo.UseVisualStyleBackColor = false;
        BtResumo.Click += BtResumo_Click;
        // 
        // BtExportar
        // 
        BtExportar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        BtExportar.FlatStyle = FlatStyle.Flat;
        BtExportar.ForeColor = Color.White;
        BtExportar.Image = Properties.Resources.exel_30x30;
        BtExportar.Location = new Point(559, 616);
        BtExportar.Name = "BtExportar";
        BtExportar.Size = new Size(150, 40);
        BtExportar.TabIndex = 4;
        BtExportar.Text = "EXPORTAR";
        BtExportar.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtExportar.UseVisualStyleBackColor = false;
        BtExportar.Click += BtExportar_Click;
        // 
        // BtSalvar
        // 
        BtSalvar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        BtSalvar.FlatStyle = FlatStyle.Flat;
        BtSalvar.ForeColor = Color.White;
        BtSalvar.Image = Properties.Resources.salvar20x20;
        BtSalvar.Location = new Point(715, 616);
        BtSalvar.Name = "BtSalvar";
        BtSalvar.Size = new Size(180, 40);
        BtSalvar.TabIndex = 5;
        BtSalvar.Text = "SALVAR [Ctrl+S]";
        BtSalvar.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtSalvar.UseVisualStyleBackColor = false;
        BtSalvar.Click += BtSalvar_Click;
        // 
        // RelatorioGastos
        // 
        AutoScaleDimensions = new SizeF(9F, 23F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(14, 14, 14);
        ClientSize = new Size(904, 660);
        Controls.Add(BtSalvar);
        Controls.Add(BtExportar);
        Controls.Add(BtResumo);
        Controls.Add(LbDica);
        Controls.Add(TabelaTotais);
        Controls.Add(DgvGastos);
        Controls.Add(LbPendencias);
        Controls.Add(PanelSituacao);
        Controls.Add(label9);
        Controls.Add(groupBox1);
        Font = new Font("Segoe UI", 10F);
        ForeColor = Color.White;
        FormBorderStyle = FormBorderStyle.None;
        KeyPreview = true;
        Name = "RelatorioGastos";
        SizeGripStyle = SizeGripStyle.Hide;
        StartPosition = FormStartPosition.CenterScreen;
        Load += RelatorioGastos_Load;
        KeyDown += RelatorioGastos_KeyDown;
        groupBox1.ResumeLayout(false);
        groupBox1.PerformLayout();
        PanelSituacao.ResumeLayout(false);
        contextMenuStrip1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)DgvGastos).EndInit();
        TabelaTotais.ResumeLayout(false);
        TabelaTotais.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    private GroupBox groupBox1;
    private Label label6;
    private ComboBox CbPeriodo;
    private Label label7;
    private DateTimePicker DataInicio;
    private Label label8;
    private DateTimePicker DataFinal;
    private Label label3;
    private TextBox TxtDescriçao;
    private Button BtPesquisar;
    private Label label9;
    private Panel PanelSituacao;
    private RadioButton RbTodos;
    private RadioButton RbPendentes;
    private RadioButton RbPago;
    private Label LbPendencias;
    private DataGridViewTextBoxColumn Data;
    private DataGridViewTextBoxColumn Descrição;
    private DataGridViewTextBoxColumn Valor;
    private DataGridViewTextBoxColumn Situacao;
    private DataGridViewTextBoxColumn Codigo;
    private DataGridViewTextBoxColumn Pago;
    private ToolStripMenuItem MARCARPAGOToolStripMenuItem;
    private ToolStripMenuItem ESTORNARPAGAMENTOToolStripMenuItem;
    private ToolStripMenuItem EXCLUIRREGISTROToolStripMenuItem;
    private ToolStripSeparator Separador1;
    private ToolStripMenuItem ExportarToolStripMenuItem;
    private ContextMenuStrip contextMenuStrip1;
    private DataGridView DgvGastos;
    private TableLayoutPanel TabelaTotais;
    private Label label10;
    private TextBox TxtQtd;
    private Label label11;
    private TextBox TxtPendente;
    private Label label12;
    private TextBox TxtPago;
    private Label label13;
    private TextBox TxtTotal;
    private Label LbDica;
    private Button BtExportar;
    private Button BtSalvar;
    private Button BtResumo;
}
