namespace BrinoNor.Gastos.Veiculos
{
    partial class Relatorios
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            groupBox1 = new System.Windows.Forms.GroupBox();
            label6 = new System.Windows.Forms.Label();
            CbPeriodo = new System.Windows.Forms.ComboBox();
            label7 = new System.Windows.Forms.Label();
            DataInicio = new System.Windows.Forms.DateTimePicker();
            label8 = new System.Windows.Forms.Label();
            DataFinal = new System.Windows.Forms.DateTimePicker();
            BtPesquisar = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            TxtVeiculo = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            TxtTipoGastos = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            TxtLocalGastos = new System.Windows.Forms.TextBox();
            label9 = new System.Windows.Forms.Label();
            PanelSituacao = new System.Windows.Forms.Panel();
            RbTodos = new System.Windows.Forms.RadioButton();
            RbPendentes = new System.Windows.Forms.RadioButton();
            RbPago = new System.Windows.Forms.RadioButton();
            LbPendencias = new System.Windows.Forms.Label();
            Data = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Veiculo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            TipoGasto = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Local = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Valor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Situacao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Codigo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Pago = new System.Windows.Forms.DataGridViewTextBoxColumn();
            MARCARPAGOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ESTORNARPAGAMENTOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            EXCLUIRREGISTROToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            Separador1 = new System.Windows.Forms.ToolStripSeparator();
            ExportarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            dataGridView1 = new System.Windows.Forms.DataGridView();
            PanelResumo = new System.Windows.Forms.Panel();
            LbResumo = new System.Windows.Forms.Label();
            PanelAgrupar = new System.Windows.Forms.Panel();
            RbPorVeiculo = new System.Windows.Forms.RadioButton();
            RbPorTipo = new System.Windows.Forms.RadioButton();
            RbPorLocal = new System.Windows.Forms.RadioButton();
            DgvResumo = new System.Windows.Forms.DataGridView();
            ResNome = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ResTotal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ResPerc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            TabelaTotais = new System.Windows.Forms.TableLayoutPanel();
            label10 = new System.Windows.Forms.Label();
            TxtQtd = new System.Windows.Forms.TextBox();
            label11 = new System.Windows.Forms.Label();
            TxtPendente = new System.Windows.Forms.TextBox();
            label12 = new System.Windows.Forms.Label();
            TxtPago = new System.Windows.Forms.TextBox();
            label13 = new System.Windows.Forms.Label();
            TxtTotal = new System.Windows.Forms.TextBox();
            LbDica = new System.Windows.Forms.Label();
            BtExportar = new System.Windows.Forms.Button();
            BtSalvar = new System.Windows.Forms.Button();
            groupBox1.SuspendLayout();
            PanelSituacao.SuspendLayout();
            contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            PanelResumo.SuspendLayout();
            PanelAgrupar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DgvResumo).BeginInit();
            TabelaTotais.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupBox1.Controls.Add(label6);
            groupBox1.Controls.Add(CbPeriodo);
            groupBox1.Controls.Add(label7);
            groupBox1.Controls.Add(DataInicio);
            groupBox1.Controls.Add(label8);
            groupBox1.Controls.Add(DataFinal);
            groupBox1.Controls.Add(BtPesquisar);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(TxtVeiculo);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(TxtTipoGastos);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(TxtLocalGastos);
            groupBox1.ForeColor = System.Drawing.Color.White;
            groupBox1.Location = new System.Drawing.Point(9, 4);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(862, 148);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Filtros";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new System.Drawing.Font("Segoe UI", 9F);
            label6.ForeColor = System.Drawing.Color.Silver;
            label6.Location = new System.Drawing.Point(14, 22);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(71, 20);
            label6.TabIndex = 0;
            label6.Text = "PERÍODO";
            // 
            // CbPeriodo
            // 
            CbPeriodo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            CbPeriodo.Font = new System.Drawing.Font("Segoe UI", 12F);
            CbPeriodo.FormattingEnabled = true;
            CbPeriodo.Location = new System.Drawing.Point(14, 40);
            CbPeriodo.Name = "CbPeriodo";
            CbPeriodo.Size = new System.Drawing.Size(170, 36);
            CbPeriodo.TabIndex = 0;
            CbPeriodo.SelectedIndexChanged += CbPeriodo_SelectedIndexChanged;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new System.Drawing.Font("Segoe UI", 9F);
            label7.ForeColor = System.Drawing.Color.Silver;
            label7.Location = new System.Drawing.Point(196, 22);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(52, 20);
            label7.TabIndex = 1;
            label7.Text = "INÍCIO";
            // 
            // DataInicio
            // 
            DataInicio.Font = new System.Drawing.Font("Segoe UI", 12F);
            DataInicio.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            DataInicio.Location = new System.Drawing.Point(196, 40);
            DataInicio.Name = "DataInicio";
            DataInicio.Size = new System.Drawing.Size(130, 34);
            DataInicio.TabIndex = 1;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Font = new System.Drawing.Font("Segoe UI", 9F);
            label8.ForeColor = System.Drawing.Color.Silver;
            label8.Location = new System.Drawing.Point(338, 22);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(48, 20);
            label8.TabIndex = 2;
            label8.Text = "FINAL";
            // 
            // DataFinal
            // 
            DataFinal.Font = new System.Drawing.Font("Segoe UI", 12F);
            DataFinal.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            DataFinal.Location = new System.Drawing.Point(338, 40);
            DataFinal.Name = "DataFinal";
            DataFinal.Size = new System.Drawing.Size(130, 34);
            DataFinal.TabIndex = 2;
            // 
            // BtPesquisar
            // 
            BtPesquisar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            BtPesquisar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtPesquisar.ForeColor = System.Drawing.Color.White;
            BtPesquisar.Image = Properties.Resources.lupa;
            BtPesquisar.Location = new System.Drawing.Point(660, 38);
            BtPesquisar.Name = "BtPesquisar";
            BtPesquisar.Size = new System.Drawing.Size(188, 40);
            BtPesquisar.TabIndex = 6;
            BtPesquisar.Text = "PESQUISAR [F5]";
            BtPesquisar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            BtPesquisar.UseVisualStyleBackColor = false;
            BtPesquisar.Click += BtPesquisar_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            label1.ForeColor = System.Drawing.Color.Silver;
            label1.Location = new System.Drawing.Point(14, 80);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(66, 20);
            label1.TabIndex = 7;
            label1.Text = "VEÍCULO";
            // 
            // TxtVeiculo
            // 
            TxtVeiculo.BackColor = System.Drawing.Color.White;
            TxtVeiculo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtVeiculo.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtVeiculo.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtVeiculo.Location = new System.Drawing.Point(14, 98);
            TxtVeiculo.Name = "TxtVeiculo";
            TxtVeiculo.PlaceholderText = "TODOS";
            TxtVeiculo.Size = new System.Drawing.Size(260, 34);
            TxtVeiculo.TabIndex = 3;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Segoe UI", 9F);
            label2.ForeColor = System.Drawing.Color.Silver;
            label2.Location = new System.Drawing.Point(286, 80);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(113, 20);
            label2.TabIndex = 8;
            label2.Text = "TIPO DE GASTO";
            // 
            // TxtTipoGastos
            // 
            TxtTipoGastos.BackColor = System.Drawing.Color.White;
            TxtTipoGastos.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtTipoGastos.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtTipoGastos.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtTipoGastos.Location = new System.Drawing.Point(286, 98);
            TxtTipoGastos.Name = "TxtTipoGastos";
            TxtTipoGastos.PlaceholderText = "TODOS";
            TxtTipoGastos.Size = new System.Drawing.Size(240, 34);
            TxtTipoGastos.TabIndex = 4;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Segoe UI", 9F);
            label3.ForeColor = System.Drawing.Color.Silver;
            label3.Location = new System.Drawing.Point(538, 80);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(52, 20);
            label3.TabIndex = 9;
            label3.Text = "LOCAL";
            // 
            // TxtLocalGastos
            // 
            TxtLocalGastos.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            TxtLocalGastos.BackColor = System.Drawing.Color.White;
            TxtLocalGastos.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtLocalGastos.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtLocalGastos.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtLocalGastos.Location = new System.Drawing.Point(538, 98);
            TxtLocalGastos.Name = "TxtLocalGastos";
            TxtLocalGastos.PlaceholderText = "TODOS";
            TxtLocalGastos.Size = new System.Drawing.Size(310, 34);
            TxtLocalGastos.TabIndex = 5;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Font = new System.Drawing.Font("Segoe UI", 9F);
            label9.ForeColor = System.Drawing.Color.Silver;
            label9.Location = new System.Drawing.Point(9, 170);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(79, 20);
            label9.TabIndex = 9;
            label9.Text = "SITUAÇÃO";
            // 
            // PanelSituacao
            // 
            PanelSituacao.Controls.Add(RbTodos);
            PanelSituacao.Controls.Add(RbPendentes);
            PanelSituacao.Controls.Add(RbPago);
            PanelSituacao.Location = new System.Drawing.Point(96, 158);
            PanelSituacao.Name = "PanelSituacao";
            PanelSituacao.Size = new System.Drawing.Size(330, 42);
            PanelSituacao.TabIndex = 1;
            // 
            // RbTodos
            // 
            RbTodos.Appearance = System.Windows.Forms.Appearance.Button;
            RbTodos.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            RbTodos.Checked = true;
            RbTodos.FlatAppearance.BorderSize = 0;
            RbTodos.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            RbTodos.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            RbTodos.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            RbTodos.ForeColor = System.Drawing.Color.White;
            RbTodos.Location = new System.Drawing.Point(2, 4);
            RbTodos.Name = "RbTodos";
            RbTodos.Size = new System.Drawing.Size(90, 34);
            RbTodos.TabIndex = 0;
            RbTodos.TabStop = true;
            RbTodos.Text = "TODOS";
            RbTodos.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            RbTodos.UseVisualStyleBackColor = false;
            RbTodos.CheckedChanged += Situacao_CheckedChanged;
            // 
            // RbPendentes
            // 
            RbPendentes.Appearance = System.Windows.Forms.Appearance.Button;
            RbPendentes.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            RbPendentes.FlatAppearance.BorderSize = 0;
            RbPendentes.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            RbPendentes.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            RbPendentes.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            RbPendentes.ForeColor = System.Drawing.Color.White;
            RbPendentes.Location = new System.Drawing.Point(94, 4);
            RbPendentes.Name = "RbPendentes";
            RbPendentes.Size = new System.Drawing.Size(120, 34);
            RbPendentes.TabIndex = 1;
            RbPendentes.Text = "PENDENTES";
            RbPendentes.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            RbPendentes.UseVisualStyleBackColor = false;
            RbPendentes.CheckedChanged += Situacao_CheckedChanged;
            // 
            // RbPago
            // 
            RbPago.Appearance = System.Windows.Forms.Appearance.Button;
            RbPago.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            RbPago.FlatAppearance.BorderSize = 0;
            RbPago.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            RbPago.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            RbPago.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            RbPago.ForeColor = System.Drawing.Color.White;
            RbPago.Location = new System.Drawing.Point(216, 4);
            RbPago.Name = "RbPago";
            RbPago.Size = new System.Drawing.Size(110, 34);
            RbPago.TabIndex = 2;
            RbPago.Text = "PAGOS";
            RbPago.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            RbPago.UseVisualStyleBackColor = false;
            RbPago.CheckedChanged += Situacao_CheckedChanged;
            // 
            // LbPendencias
            // 
            LbPendencias.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            LbPendencias.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            LbPendencias.ForeColor = System.Drawing.Color.FromArgb(255, 190, 110);
            LbPendencias.Location = new System.Drawing.Point(440, 166);
            LbPendencias.Name = "LbPendencias";
            LbPendencias.Size = new System.Drawing.Size(431, 26);
            LbPendencias.TabIndex = 8;
            LbPendencias.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Data
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            Data.DefaultCellStyle = dataGridViewCellStyle1;
            Data.HeaderText = "Data";
            Data.MinimumWidth = 6;
            Data.Name = "Data";
            Data.ReadOnly = true;
            Data.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Data.Width = 90;
            // 
            // Veiculo
            // 
            Veiculo.HeaderText = "Veículo";
            Veiculo.MinimumWidth = 6;
            Veiculo.Name = "Veiculo";
            Veiculo.ReadOnly = true;
            Veiculo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Veiculo.Width = 130;
            // 
            // TipoGasto
            // 
            TipoGasto.HeaderText = "Tipo de gasto";
            TipoGasto.MinimumWidth = 6;
            TipoGasto.Name = "TipoGasto";
            TipoGasto.ReadOnly = true;
            TipoGasto.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            TipoGasto.Width = 120;
            // 
            // Local
            // 
            Local.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Local.HeaderText = "Local";
            Local.MinimumWidth = 90;
            Local.Name = "Local";
            Local.ReadOnly = true;
            Local.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Valor
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.Format = "N2";
            Valor.DefaultCellStyle = dataGridViewCellStyle2;
            Valor.HeaderText = "Valor";
            Valor.MinimumWidth = 6;
            Valor.Name = "Valor";
            Valor.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Valor.Width = 96;
            // 
            // Situacao
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            Situacao.DefaultCellStyle = dataGridViewCellStyle3;
            Situacao.HeaderText = "Situação";
            Situacao.MinimumWidth = 6;
            Situacao.Name = "Situacao";
            Situacao.ReadOnly = true;
            Situacao.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Situacao.Width = 84;
            // 
            // Codigo
            // 
            Codigo.HeaderText = "Codigo";
            Codigo.MinimumWidth = 6;
            Codigo.Name = "Codigo";
            Codigo.ReadOnly = true;
            Codigo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Codigo.Visible = false;
            Codigo.Width = 60;
            // 
            // Pago
            // 
            Pago.HeaderText = "Pago";
            Pago.MinimumWidth = 6;
            Pago.Name = "Pago";
            Pago.ReadOnly = true;
            Pago.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Pago.Visible = false;
            Pago.Width = 60;
            // 
            // MARCARPAGOToolStripMenuItem
            // 
            MARCARPAGOToolStripMenuItem.Image = Properties.Resources.ic_pago;
            MARCARPAGOToolStripMenuItem.Name = "MARCARPAGOToolStripMenuItem";
            MARCARPAGOToolStripMenuItem.Size = new System.Drawing.Size(247, 26);
            MARCARPAGOToolStripMenuItem.Text = "MARCAR PAGO";
            MARCARPAGOToolStripMenuItem.Click += MARCARPAGOToolStripMenuItem_Click;
            // 
            // ESTORNARPAGAMENTOToolStripMenuItem
            // 
            ESTORNARPAGAMENTOToolStripMenuItem.Image = Properties.Resources.Retornar48x48;
            ESTORNARPAGAMENTOToolStripMenuItem.Name = "ESTORNARPAGAMENTOToolStripMenuItem";
            ESTORNARPAGAMENTOToolStripMenuItem.Size = new System.Drawing.Size(247, 26);
            ESTORNARPAGAMENTOToolStripMenuItem.Text = "ESTORNAR PAGAMENTO";
            ESTORNARPAGAMENTOToolStripMenuItem.Click += ESTORNARPAGAMENTOToolStripMenuItem_Click;
            // 
            // EXCLUIRREGISTROToolStripMenuItem
            // 
            EXCLUIRREGISTROToolStripMenuItem.Image = Properties.Resources.close;
            EXCLUIRREGISTROToolStripMenuItem.Name = "EXCLUIRREGISTROToolStripMenuItem";
            EXCLUIRREGISTROToolStripMenuItem.Size = new System.Drawing.Size(247, 26);
            EXCLUIRREGISTROToolStripMenuItem.Text = "EXCLUIR REGISTRO";
            EXCLUIRREGISTROToolStripMenuItem.Click += EXCLUIRREGISTROToolStripMenuItem_Click;
            // 
            // Separador1
            // 
            Separador1.Name = "Separador1";
            Separador1.Size = new System.Drawing.Size(244, 6);
            // 
            // ExportarToolStripMenuItem
            // 
            ExportarToolStripMenuItem.Image = Properties.Resources.exel_30x30;
            ExportarToolStripMenuItem.Name = "ExportarToolStripMenuItem";
            ExportarToolStripMenuItem.Size = new System.Drawing.Size(247, 26);
            ExportarToolStripMenuItem.Text = "EXPORTAR LISTA (EXCEL)";
            ExportarToolStripMenuItem.Click += BtExportar_Click;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { MARCARPAGOToolStripMenuItem, ESTORNARPAGAMENTOToolStripMenuItem, EXCLUIRREGISTROToolStripMenuItem, Separador1, ExportarToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new System.Drawing.Size(248, 114);
            contextMenuStrip1.Opening += ContextMenuStrip1_Opening;
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Data, Veiculo, TipoGasto, Local, Valor, Situacao, Codigo, Pago });
            dataGridView1.ContextMenuStrip = contextMenuStrip1;
            dataGridView1.Location = new System.Drawing.Point(9, 206);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidth = 45;
            dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowCellToolTips = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new System.Drawing.Size(614, 332);
            dataGridView1.TabIndex = 2;
            dataGridView1.CellMouseDown += DataGridView1_CellMouseDown;
            dataGridView1.CellValueChanged += DataGridView1_CellValueChanged;
            dataGridView1.KeyDown += DataGridView1_KeyDown;
            // 
            // PanelResumo
            // 
            PanelResumo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            PanelResumo.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            PanelResumo.Controls.Add(LbResumo);
            PanelResumo.Controls.Add(PanelAgrupar);
            PanelResumo.Controls.Add(DgvResumo);
            PanelResumo.Location = new System.Drawing.Point(631, 206);
            PanelResumo.Name = "PanelResumo";
            PanelResumo.Size = new System.Drawing.Size(240, 332);
            PanelResumo.TabIndex = 3;
            // 
            // LbResumo
            // 
            LbResumo.AutoSize = true;
            LbResumo.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            LbResumo.ForeColor = System.Drawing.Color.FromArgb(110, 170, 255);
            LbResumo.Location = new System.Drawing.Point(8, 6);
            LbResumo.Name = "LbResumo";
            LbResumo.Size = new System.Drawing.Size(191, 23);
            LbResumo.TabIndex = 0;
            LbResumo.Text = "RESUMO DO PERÍODO";
            // 
            // PanelAgrupar
            // 
            PanelAgrupar.Controls.Add(RbPorVeiculo);
            PanelAgrupar.Controls.Add(RbPorTipo);
            PanelAgrupar.Controls.Add(RbPorLocal);
            PanelAgrupar.Location = new System.Drawing.Point(2, 30);
            PanelAgrupar.Name = "PanelAgrupar";
            PanelAgrupar.Size = new System.Drawing.Size(236, 42);
            PanelAgrupar.TabIndex = 0;
            // 
            // RbPorVeiculo
            // 
            RbPorVeiculo.Appearance = System.Windows.Forms.Appearance.Button;
            RbPorVeiculo.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            RbPorVeiculo.Checked = true;
            RbPorVeiculo.FlatAppearance.BorderSize = 0;
            RbPorVeiculo.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            RbPorVeiculo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            RbPorVeiculo.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            RbPorVeiculo.ForeColor = System.Drawing.Color.White;
            RbPorVeiculo.Location = new System.Drawing.Point(2, 4);
            RbPorVeiculo.Name = "RbPorVeiculo";
            RbPorVeiculo.Size = new System.Drawing.Size(88, 34);
            RbPorVeiculo.TabIndex = 0;
            RbPorVeiculo.TabStop = true;
            RbPorVeiculo.Text = "VEÍCULO";
            RbPorVeiculo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            RbPorVeiculo.UseVisualStyleBackColor = false;
            RbPorVeiculo.CheckedChanged += Agrupar_CheckedChanged;
            // 
            // RbPorTipo
            // 
            RbPorTipo.Appearance = System.Windows.Forms.Appearance.Button;
            RbPorTipo.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            RbPorTipo.FlatAppearance.BorderSize = 0;
            RbPorTipo.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            RbPorTipo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            RbPorTipo.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            RbPorTipo.ForeColor = System.Drawing.Color.White;
            RbPorTipo.Location = new System.Drawing.Point(92, 4);
            RbPorTipo.Name = "RbPorTipo";
            RbPorTipo.Size = new System.Drawing.Size(62, 34);
            RbPorTipo.TabIndex = 1;
            RbPorTipo.Text = "TIPO";
            RbPorTipo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            RbPorTipo.UseVisualStyleBackColor = false;
            RbPorTipo.CheckedChanged += Agrupar_CheckedChanged;
            // 
            // RbPorLocal
            // 
            RbPorLocal.Appearance = System.Windows.Forms.Appearance.Button;
            RbPorLocal.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            RbPorLocal.FlatAppearance.BorderSize = 0;
            RbPorLocal.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            RbPorLocal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            RbPorLocal.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            RbPorLocal.ForeColor = System.Drawing.Color.White;
            RbPorLocal.Location = new System.Drawing.Point(158, 4);
            RbPorLocal.Name = "RbPorLocal";
            RbPorLocal.Size = new System.Drawing.Size(76, 34);
            RbPorLocal.TabIndex = 2;
            RbPorLocal.Text = "LOCAL";
            RbPorLocal.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            RbPorLocal.UseVisualStyleBackColor = false;
            RbPorLocal.CheckedChanged += Agrupar_CheckedChanged;
            // 
            // DgvResumo
            // 
            DgvResumo.AllowUserToAddRows = false;
            DgvResumo.AllowUserToDeleteRows = false;
            DgvResumo.AllowUserToResizeColumns = false;
            DgvResumo.AllowUserToResizeRows = false;
            DgvResumo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            DgvResumo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvResumo.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { ResNome, ResTotal, ResPerc });
            DgvResumo.Location = new System.Drawing.Point(0, 76);
            DgvResumo.Name = "DgvResumo";
            DgvResumo.ReadOnly = true;
            DgvResumo.RowHeadersVisible = false;
            DgvResumo.RowHeadersWidth = 45;
            DgvResumo.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            DgvResumo.Size = new System.Drawing.Size(240, 256);
            DgvResumo.TabIndex = 1;
            DgvResumo.TabStop = false;
            // 
            // ResNome
            // 
            ResNome.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            ResNome.HeaderText = "Nome";
            ResNome.MinimumWidth = 80;
            ResNome.Name = "ResNome";
            ResNome.ReadOnly = true;
            ResNome.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ResTotal
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.Format = "N2";
            ResTotal.DefaultCellStyle = dataGridViewCellStyle4;
            ResTotal.HeaderText = "Total";
            ResTotal.MinimumWidth = 6;
            ResTotal.Name = "ResTotal";
            ResTotal.ReadOnly = true;
            ResTotal.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            ResTotal.Width = 86;
            // 
            // ResPerc
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            ResPerc.DefaultCellStyle = dataGridViewCellStyle5;
            ResPerc.HeaderText = "%";
            ResPerc.MinimumWidth = 6;
            ResPerc.Name = "ResPerc";
            ResPerc.ReadOnly = true;
            ResPerc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            ResPerc.Width = 46;
            // 
            // TabelaTotais
            // 
            TabelaTotais.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            TabelaTotais.ColumnCount = 4;
            TabelaTotais.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            TabelaTotais.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            TabelaTotais.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            TabelaTotais.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            TabelaTotais.Controls.Add(label10, 0, 0);
            TabelaTotais.Controls.Add(TxtQtd, 0, 1);
            TabelaTotais.Controls.Add(label11, 1, 0);
            TabelaTotais.Controls.Add(TxtPendente, 1, 1);
            TabelaTotais.Controls.Add(label12, 2, 0);
            TabelaTotais.Controls.Add(TxtPago, 2, 1);
            TabelaTotais.Controls.Add(label13, 3, 0);
            TabelaTotais.Controls.Add(TxtTotal, 3, 1);
            TabelaTotais.Location = new System.Drawing.Point(9, 546);
            TabelaTotais.Name = "TabelaTotais";
            TabelaTotais.RowCount = 2;
            TabelaTotais.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            TabelaTotais.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            TabelaTotais.Size = new System.Drawing.Size(862, 62);
            TabelaTotais.TabIndex = 4;
            // 
            // label10
            // 
            label10.Dock = System.Windows.Forms.DockStyle.Fill;
            label10.Font = new System.Drawing.Font("Segoe UI", 9F);
            label10.ForeColor = System.Drawing.Color.Silver;
            label10.Location = new System.Drawing.Point(3, 0);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(209, 22);
            label10.TabIndex = 0;
            label10.Text = "LANÇAMENTOS";
            label10.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // TxtQtd
            // 
            TxtQtd.BackColor = System.Drawing.Color.FromArgb(32, 32, 32);
            TxtQtd.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtQtd.Dock = System.Windows.Forms.DockStyle.Fill;
            TxtQtd.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Bold);
            TxtQtd.ForeColor = System.Drawing.Color.White;
            TxtQtd.Location = new System.Drawing.Point(3, 25);
            TxtQtd.Name = "TxtQtd";
            TxtQtd.ReadOnly = true;
            TxtQtd.Size = new System.Drawing.Size(209, 36);
            TxtQtd.TabIndex = 1;
            TxtQtd.TabStop = false;
            TxtQtd.Text = "0";
            TxtQtd.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label11
            // 
            label11.Dock = System.Windows.Forms.DockStyle.Fill;
            label11.Font = new System.Drawing.Font("Segoe UI", 9F);
            label11.ForeColor = System.Drawing.Color.Silver;
            label11.Location = new System.Drawing.Point(218, 0);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(209, 22);
            label11.TabIndex = 2;
            label11.Text = "PENDENTE";
            label11.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // TxtPendente
            // 
            TxtPendente.BackColor = System.Drawing.Color.FromArgb(32, 32, 32);
            TxtPendente.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtPendente.Dock = System.Windows.Forms.DockStyle.Fill;
            TxtPendente.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Bold);
            TxtPendente.ForeColor = System.Drawing.Color.FromArgb(255, 215, 90);
            TxtPendente.Location = new System.Drawing.Point(218, 25);
            TxtPendente.Name = "TxtPendente";
            TxtPendente.ReadOnly = true;
            TxtPendente.Size = new System.Drawing.Size(209, 36);
            TxtPendente.TabIndex = 3;
            TxtPendente.TabStop = false;
            TxtPendente.Text = "0";
            TxtPendente.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label12
            // 
            label12.Dock = System.Windows.Forms.DockStyle.Fill;
            label12.Font = new System.Drawing.Font("Segoe UI", 9F);
            label12.ForeColor = System.Drawing.Color.Silver;
            label12.Location = new System.Drawing.Point(433, 0);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(209, 22);
            label12.TabIndex = 4;
            label12.Text = "PAGO";
            label12.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // TxtPago
            // 
            TxtPago.BackColor = System.Drawing.Color.FromArgb(32, 32, 32);
            TxtPago.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtPago.Dock = System.Windows.Forms.DockStyle.Fill;
            TxtPago.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Bold);
            TxtPago.ForeColor = System.Drawing.Color.FromArgb(110, 220, 240);
            TxtPago.Location = new System.Drawing.Point(433, 25);
            TxtPago.Name = "TxtPago";
            TxtPago.ReadOnly = true;
            TxtPago.Size = new System.Drawing.Size(209, 36);
            TxtPago.TabIndex = 5;
            TxtPago.TabStop = false;
            TxtPago.Text = "0";
            TxtPago.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label13
            // 
            label13.Dock = System.Windows.Forms.DockStyle.Fill;
            label13.Font = new System.Drawing.Font("Segoe UI", 9F);
            label13.ForeColor = System.Drawing.Color.Silver;
            label13.Location = new System.Drawing.Point(648, 0);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(211, 22);
            label13.TabIndex = 6;
            label13.Text = "TOTAL";
            label13.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // TxtTotal
            // 
            TxtTotal.BackColor = System.Drawing.Color.FromArgb(32, 32, 32);
            TxtTotal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtTotal.Dock = System.Windows.Forms.DockStyle.Fill;
            TxtTotal.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Bold);
            TxtTotal.ForeColor = System.Drawing.Color.FromArgb(90, 230, 120);
            TxtTotal.Location = new System.Drawing.Point(648, 25);
            TxtTotal.Name = "TxtTotal";
            TxtTotal.ReadOnly = true;
            TxtTotal.Size = new System.Drawing.Size(211, 36);
            TxtTotal.TabIndex = 7;
            TxtTotal.TabStop = false;
            TxtTotal.Text = "0";
            TxtTotal.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // LbDica
            // 
            LbDica.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            LbDica.Font = new System.Drawing.Font("Segoe UI", 9F);
            LbDica.ForeColor = System.Drawing.Color.Gray;
            LbDica.Location = new System.Drawing.Point(9, 616);
            LbDica.Name = "LbDica";
            LbDica.Size = new System.Drawing.Size(468, 40);
            LbDica.TabIndex = 7;
            LbDica.Text = "Clique no valor ou na descrição para corrigir  •  Botão direito: pagar, estornar, excluir";
            LbDica.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtExportar
            // 
            BtExportar.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            BtExportar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtExportar.ForeColor = System.Drawing.Color.White;
            BtExportar.Image = Properties.Resources.exel_30x30;
            BtExportar.Location = new System.Drawing.Point(501, 615);
            BtExportar.Name = "BtExportar";
            BtExportar.Size = new System.Drawing.Size(150, 40);
            BtExportar.TabIndex = 5;
            BtExportar.Text = "EXPORTAR";
            BtExportar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            BtExportar.UseVisualStyleBackColor = false;
            BtExportar.Click += BtExportar_Click;
            // 
            // BtSalvar
            // 
            BtSalvar.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            BtSalvar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtSalvar.ForeColor = System.Drawing.Color.White;
            BtSalvar.Image = Properties.Resources.salvar20x20;
            BtSalvar.Location = new System.Drawing.Point(683, 616);
            BtSalvar.Name = "BtSalvar";
            BtSalvar.Size = new System.Drawing.Size(188, 40);
            BtSalvar.TabIndex = 6;
            BtSalvar.Text = "SALVAR [Ctrl+S]";
            BtSalvar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += BtSalvar_Click;
            // 
            // Relatorios
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(14, 14, 14);
            ClientSize = new System.Drawing.Size(880, 660);
            Controls.Add(BtSalvar);
            Controls.Add(BtExportar);
            Controls.Add(LbDica);
            Controls.Add(TabelaTotais);
            Controls.Add(PanelResumo);
            Controls.Add(dataGridView1);
            Controls.Add(LbPendencias);
            Controls.Add(PanelSituacao);
            Controls.Add(label9);
            Controls.Add(groupBox1);
            Font = new System.Drawing.Font("Segoe UI", 10F);
            ForeColor = System.Drawing.Color.White;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            KeyPreview = true;
            Name = "Relatorios";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Load += Relatorios_Load;
            KeyDown += Relatorios_KeyDown;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            PanelSituacao.ResumeLayout(false);
            contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            PanelResumo.ResumeLayout(false);
            PanelResumo.PerformLayout();
            PanelAgrupar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)DgvResumo).EndInit();
            TabelaTotais.ResumeLayout(false);
            TabelaTotais.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox CbPeriodo;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.DateTimePicker DataInicio;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.DateTimePicker DataFinal;
        private System.Windows.Forms.Button BtPesquisar;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox TxtVeiculo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox TxtTipoGastos;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox TxtLocalGastos;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Panel PanelSituacao;
        private System.Windows.Forms.RadioButton RbTodos;
        private System.Windows.Forms.RadioButton RbPendentes;
        private System.Windows.Forms.RadioButton RbPago;
        private System.Windows.Forms.Label LbPendencias;
        private System.Windows.Forms.DataGridViewTextBoxColumn Data;
        private System.Windows.Forms.DataGridViewTextBoxColumn Veiculo;
        private System.Windows.Forms.DataGridViewTextBoxColumn TipoGasto;
        private System.Windows.Forms.DataGridViewTextBoxColumn Local;
        private System.Windows.Forms.DataGridViewTextBoxColumn Valor;
        private System.Windows.Forms.DataGridViewTextBoxColumn Situacao;
        private System.Windows.Forms.DataGridViewTextBoxColumn Codigo;
        private System.Windows.Forms.DataGridViewTextBoxColumn Pago;
        private System.Windows.Forms.ToolStripMenuItem MARCARPAGOToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ESTORNARPAGAMENTOToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem EXCLUIRREGISTROToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator Separador1;
        private System.Windows.Forms.ToolStripMenuItem ExportarToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Panel PanelResumo;
        private System.Windows.Forms.Label LbResumo;
        private System.Windows.Forms.Panel PanelAgrupar;
        private System.Windows.Forms.RadioButton RbPorVeiculo;
        private System.Windows.Forms.RadioButton RbPorTipo;
        private System.Windows.Forms.RadioButton RbPorLocal;
        private System.Windows.Forms.DataGridViewTextBoxColumn ResNome;
        private System.Windows.Forms.DataGridViewTextBoxColumn ResTotal;
        private System.Windows.Forms.DataGridViewTextBoxColumn ResPerc;
        private System.Windows.Forms.DataGridView DgvResumo;
        private System.Windows.Forms.TableLayoutPanel TabelaTotais;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox TxtQtd;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox TxtPendente;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox TxtPago;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox TxtTotal;
        private System.Windows.Forms.Label LbDica;
        private System.Windows.Forms.Button BtExportar;
        private System.Windows.Forms.Button BtSalvar;
    }
}
