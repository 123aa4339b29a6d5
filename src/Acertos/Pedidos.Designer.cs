namespace BrinoNor.Acertos
{
    partial class Pedidos
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            label9 = new Label();
            RbTodos = new RadioButton();
            RbPendentes = new RadioButton();
            RbPago = new RadioButton();
            label10 = new Label();
            RbTodosVenc = new RadioButton();
            RbVenc = new RadioButton();
            RbNaoVenc = new RadioButton();
            PanelPagamento = new Panel();
            PanelVencimento = new Panel();
            BtReordenar = new Button();
            BtPesquisar = new Button();
            dataGridView1 = new DataGridView();
            contextMenuStrip1 = new ContextMenuStrip(components);
            IMPRIMIRToolStripMenuItem = new ToolStripMenuItem();
            MARCARPAGOToolStripMenuItem = new ToolStripMenuItem();
            ESTORNARPAGAMENTOToolStripMenuItem = new ToolStripMenuItem();
            CANCELARToolStripMenuItem = new ToolStripMenuItem();
            DarDescToolStripMenuItem = new ToolStripMenuItem();
            ObservaçãoToolStripMenuItem = new ToolStripMenuItem();
            GERARPDFToolStripMenuItem = new ToolStripMenuItem();
            GERARFOTOSDOPEDIDOToolStripMenuItem = new ToolStripMenuItem();
            MediaPreçoToolStripMenuItem = new ToolStripMenuItem();
            ENVIARNFEToolStripMenuItem = new ToolStripMenuItem();
            EnviarUNICANFeToolStripMenuItem = new ToolStripMenuItem();
            OutrasNfeToolStripMenuItem = new ToolStripMenuItem();
            GerarBoletoToolStripMenuItem = new ToolStripMenuItem();
            FlowLegenda = new FlowLayoutPanel();
            LbTotalSelecionado = new Label();
            LbSelect = new Label();
            TabelaTotais = new TableLayoutPanel();
            label8 = new Label();
            label11 = new Label();
            label12 = new Label();
            label13 = new Label();
            label14 = new Label();
            label1 = new Label();
            TxtBruto = new TextBox();
            TxtDesconto = new TextBox();
            TxtLiquido = new TextBox();
            TxtPago = new TextBox();
            TxtPendente = new TextBox();
            TxtTotalCaixas = new TextBox();
            BtImprimir = new Button();
            BtGerarPdf = new Button();
            BtImportarPlanilha = new Button();
            BtMais = new Button();
            BtMarcarPago = new Button();
            MenuMais = new ContextMenuStrip(components);
            MnExportExel = new ToolStripMenuItem();
            MnEstornarTodos = new ToolStripMenuItem();
            MnAcertarOrdemApp = new ToolStripMenuItem();
            MnBaixaArquivos = new ToolStripMenuItem();
            MnReordenar = new ToolStripMenuItem();
            MnExecutarTarefas = new ToolStripMenuItem();
            TimerSomar = new System.Windows.Forms.Timer(components);
            CodVenda = new DataGridViewTextBoxColumn();
            Cliente = new DataGridViewTextBoxColumn();
            VlNota = new DataGridViewTextBoxColumn();
            VlPago = new DataGridViewTextBoxColumn();
            VlDesc = new DataGridViewTextBoxColumn();
            Data = new DataGridViewTextBoxColumn();
            DataPag = new DataGridViewTextBoxColumn();
            nNfe = new DataGridViewTextBoxColumn();
            DataVenc = new DataGridViewTextBoxColumn();
            CodCliente = new DataGridViewTextBoxColumn();
            Ordem = new DataGridViewTextBoxColumn();
            Obs = new DataGridViewTextBoxColumn();
            Cxs = new DataGridViewTextBoxColumn();
            PanelPagamento.SuspendLayout();
            PanelVencimento.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            contextMenuStrip1.SuspendLayout();
            TabelaTotais.SuspendLayout();
            MenuMais.SuspendLayout();
            SuspendLayout();
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Font = new Font("Segoe UI", 9F);
            label9.ForeColor = Color.Silver;
            label9.Location = new Point(0, 12);
            label9.Name = "label9";
            label9.Size = new Size(96, 20);
            label9.TabIndex = 19;
            label9.Text = "PAGAMENTO";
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
            RbTodos.Size = new Size(80, 34);
            RbTodos.TabIndex = 0;
            RbTodos.TabStop = true;
            RbTodos.Text = "TODOS";
            RbTodos.TextAlign = ContentAlignment.MiddleCenter;
            RbTodos.UseVisualStyleBackColor = false;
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
            RbPendentes.Location = new Point(84, 4);
            RbPendentes.Name = "RbPendentes";
            RbPendentes.Size = new Size(110, 34);
            RbPendentes.TabIndex = 1;
            RbPendentes.Text = "PENDENTES";
            RbPendentes.TextAlign = ContentAlignment.MiddleCenter;
            RbPendentes.UseVisualStyleBackColor = false;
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
            RbPago.Location = new Point(196, 4);
            RbPago.Name = "RbPago";
            RbPago.Size = new Size(80, 34);
            RbPago.TabIndex = 2;
            RbPago.Text = "PAGOS";
            RbPago.TextAlign = ContentAlignment.MiddleCenter;
            RbPago.UseVisualStyleBackColor = false;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Font = new Font("Segoe UI", 9F);
            label10.ForeColor = Color.Silver;
            label10.Location = new Point(402, 12);
            label10.Name = "label10";
            label10.Size = new Size(100, 20);
            label10.TabIndex = 18;
            label10.Text = "VENCIMENTO";
            // 
            // RbTodosVenc
            // 
            RbTodosVenc.Appearance = Appearance.Button;
            RbTodosVenc.BackColor = Color.FromArgb(45, 45, 48);
            RbTodosVenc.Checked = true;
            RbTodosVenc.FlatAppearance.BorderSize = 0;
            RbTodosVenc.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbTodosVenc.FlatStyle = FlatStyle.Flat;
            RbTodosVenc.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbTodosVenc.ForeColor = Color.White;
            RbTodosVenc.Location = new Point(2, 4);
            RbTodosVenc.Name = "RbTodosVenc";
            RbTodosVenc.Size = new Size(80, 34);
            RbTodosVenc.TabIndex = 3;
            RbTodosVenc.TabStop = true;
            RbTodosVenc.Text = "TODOS";
            RbTodosVenc.TextAlign = ContentAlignment.MiddleCenter;
            RbTodosVenc.UseVisualStyleBackColor = false;
            // 
            // RbVenc
            // 
            RbVenc.Appearance = Appearance.Button;
            RbVenc.BackColor = Color.FromArgb(45, 45, 48);
            RbVenc.FlatAppearance.BorderSize = 0;
            RbVenc.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbVenc.FlatStyle = FlatStyle.Flat;
            RbVenc.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbVenc.ForeColor = Color.White;
            RbVenc.Location = new Point(84, 4);
            RbVenc.Name = "RbVenc";
            RbVenc.Size = new Size(100, 34);
            RbVenc.TabIndex = 4;
            RbVenc.Text = "VENCIDAS";
            RbVenc.TextAlign = ContentAlignment.MiddleCenter;
            RbVenc.UseVisualStyleBackColor = false;
            // 
            // RbNaoVenc
            // 
            RbNaoVenc.Appearance = Appearance.Button;
            RbNaoVenc.BackColor = Color.FromArgb(45, 45, 48);
            RbNaoVenc.FlatAppearance.BorderSize = 0;
            RbNaoVenc.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbNaoVenc.FlatStyle = FlatStyle.Flat;
            RbNaoVenc.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbNaoVenc.ForeColor = Color.White;
            RbNaoVenc.Location = new Point(186, 4);
            RbNaoVenc.Name = "RbNaoVenc";
            RbNaoVenc.Size = new Size(100, 34);
            RbNaoVenc.TabIndex = 5;
            RbNaoVenc.Text = "A VENCER";
            RbNaoVenc.TextAlign = ContentAlignment.MiddleCenter;
            RbNaoVenc.UseVisualStyleBackColor = false;
            // 
            // PanelPagamento
            // 
            PanelPagamento.Controls.Add(RbTodos);
            PanelPagamento.Controls.Add(RbPendentes);
            PanelPagamento.Controls.Add(RbPago);
            PanelPagamento.Location = new Point(104, 0);
            PanelPagamento.Name = "PanelPagamento";
            PanelPagamento.Size = new Size(280, 42);
            PanelPagamento.TabIndex = 0;
            // 
            // PanelVencimento
            // 
            PanelVencimento.Controls.Add(RbTodosVenc);
            PanelVencimento.Controls.Add(RbVenc);
            PanelVencimento.Controls.Add(RbNaoVenc);
            PanelVencimento.Location = new Point(512, 0);
            PanelVencimento.Name = "PanelVencimento";
            PanelVencimento.Size = new Size(290, 42);
            PanelVencimento.TabIndex = 1;
            // 
            // BtReordenar
            // 
            BtReordenar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            BtReordenar.BackColor = Color.Transparent;
            BtReordenar.FlatStyle = FlatStyle.Flat;
            BtReordenar.ForeColor = Color.White;
            BtReordenar.Image = Properties.Resources.Seta_Cima_Baixo_30x30;
            BtReordenar.Location = new Point(878, 2);
            BtReordenar.Name = "BtReordenar";
            BtReordenar.Size = new Size(44, 38);
            BtReordenar.TabIndex = 6;
            BtReordenar.UseVisualStyleBackColor = false;
            BtReordenar.Click += BtReordenar_Click;
            // 
            // BtPesquisar
            // 
            BtPesquisar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            BtPesquisar.BackColor = Color.Transparent;
            BtPesquisar.FlatStyle = FlatStyle.Flat;
            BtPesquisar.ForeColor = Color.White;
            BtPesquisar.Image = Properties.Resources.lupa;
            BtPesquisar.Location = new Point(926, 2);
            BtPesquisar.Name = "BtPesquisar";
            BtPesquisar.Size = new Size(176, 38);
            BtPesquisar.TabIndex = 7;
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
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { CodVenda, Cliente, VlNota, VlPago, VlDesc, Data, DataPag, nNfe, DataVenc, CodCliente, Ordem, Obs, Cxs });
            dataGridView1.ContextMenuStrip = contextMenuStrip1;
            dataGridView1.Location = new Point(0, 46);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidth = 45;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new Size(1102, 374);
            dataGridView1.TabIndex = 8;
            dataGridView1.CellMouseDoubleClick += DataGridView1_CellMouseDoubleClick;
            dataGridView1.SelectionChanged += DataGridView1_SelectionChanged;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Font = new Font("Segoe UI", 10F);
            contextMenuStrip1.ImageScalingSize = new Size(18, 18);
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { IMPRIMIRToolStripMenuItem, MARCARPAGOToolStripMenuItem, ESTORNARPAGAMENTOToolStripMenuItem, CANCELARToolStripMenuItem, DarDescToolStripMenuItem, ObservaçãoToolStripMenuItem, GERARPDFToolStripMenuItem, GERARFOTOSDOPEDIDOToolStripMenuItem, MediaPreçoToolStripMenuItem, ENVIARNFEToolStripMenuItem, EnviarUNICANFeToolStripMenuItem, OutrasNfeToolStripMenuItem, GerarBoletoToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(322, 368);
            // 
            // IMPRIMIRToolStripMenuItem
            // 
            IMPRIMIRToolStripMenuItem.Image = Properties.Resources.impressora_30x30;
            IMPRIMIRToolStripMenuItem.Name = "IMPRIMIRToolStripMenuItem";
            IMPRIMIRToolStripMenuItem.Size = new Size(321, 28);
            IMPRIMIRToolStripMenuItem.Text = "IMPRIMIR";
            IMPRIMIRToolStripMenuItem.Click += IMPRIMIRToolStripMenuItem_Click;
            // 
            // MARCARPAGOToolStripMenuItem
            // 
            MARCARPAGOToolStripMenuItem.Image = Properties.Resources.vendas_lista;
            MARCARPAGOToolStripMenuItem.Name = "MARCARPAGOToolStripMenuItem";
            MARCARPAGOToolStripMenuItem.Size = new Size(321, 28);
            MARCARPAGOToolStripMenuItem.Text = "MARCAR PAGO";
            MARCARPAGOToolStripMenuItem.Click += MARCARPAGOToolStripMenuItem_Click;
            // 
            // ESTORNARPAGAMENTOToolStripMenuItem
            // 
            ESTORNARPAGAMENTOToolStripMenuItem.Image = Properties.Resources.dinheiro;
            ESTORNARPAGAMENTOToolStripMenuItem.Name = "ESTORNARPAGAMENTOToolStripMenuItem";
            ESTORNARPAGAMENTOToolStripMenuItem.Size = new Size(321, 28);
            ESTORNARPAGAMENTOToolStripMenuItem.Text = "ESTORNAR PAGAMENTO";
            ESTORNARPAGAMENTOToolStripMenuItem.Click += ESTORNARPAGAMENTOToolStripMenuItem_Click;
            // 
            // CANCELARToolStripMenuItem
            // 
            CANCELARToolStripMenuItem.Image = Properties.Resources.close;
            CANCELARToolStripMenuItem.Name = "CANCELARToolStripMenuItem";
            CANCELARToolStripMenuItem.Size = new Size(321, 28);
            CANCELARToolStripMenuItem.Text = "CANCELAR";
            CANCELARToolStripMenuItem.Click += CANCELARToolStripMenuItem_Click;
            // 
            // DarDescToolStripMenuItem
            // 
            DarDescToolStripMenuItem.Image = Properties.Resources.Desconto;
            DarDescToolStripMenuItem.Name = "DarDescToolStripMenuItem";
            DarDescToolStripMenuItem.Size = new Size(321, 28);
            DarDescToolStripMenuItem.Text = "DAR DESCONTO";
            DarDescToolStripMenuItem.Click += DarDescToolStripMenuItem_Click;
            // 
            // ObservaçãoToolStripMenuItem
            // 
            ObservaçãoToolStripMenuItem.Image = Properties.Resources.Copiar;
            ObservaçãoToolStripMenuItem.Name = "ObservaçãoToolStripMenuItem";
            ObservaçãoToolStripMenuItem.Size = new Size(321, 28);
            ObservaçãoToolStripMenuItem.Text = "OBSERVAÇÃO";
            ObservaçãoToolStripMenuItem.Click += ObservaçãoToolStripMenuItem_Click;
            // 
            // GERARPDFToolStripMenuItem
            // 
            GERARPDFToolStripMenuItem.Image = Properties.Resources.Pdf;
            GERARPDFToolStripMenuItem.Name = "GERARPDFToolStripMenuItem";
            GERARPDFToolStripMenuItem.Size = new Size(321, 28);
            GERARPDFToolStripMenuItem.Text = "GERAR PDF";
            GERARPDFToolStripMenuItem.Click += GERARPDFToolStripMenuItem_Click;
            // 
            // GERARFOTOSDOPEDIDOToolStripMenuItem
            // 
            GERARFOTOSDOPEDIDOToolStripMenuItem.Image = Properties.Resources.Foto;
            GERARFOTOSDOPEDIDOToolStripMenuItem.Name = "GERARFOTOSDOPEDIDOToolStripMenuItem";
            GERARFOTOSDOPEDIDOToolStripMenuItem.Size = new Size(321, 28);
            GERARFOTOSDOPEDIDOToolStripMenuItem.Text = "GERAR FOTOS DO PEDIDO";
            GERARFOTOSDOPEDIDOToolStripMenuItem.Click += GERARFOTOSDOPEDIDOToolStripMenuItem_Click;
            // 
            // MediaPreçoToolStripMenuItem
            // 
            MediaPreçoToolStripMenuItem.Image = Properties.Resources.lupa;
            MediaPreçoToolStripMenuItem.Name = "MediaPreçoToolStripMenuItem";
            MediaPreçoToolStripMenuItem.Size = new Size(321, 28);
            MediaPreçoToolStripMenuItem.Text = "MÉDIA DE PREÇOS";
            MediaPreçoToolStripMenuItem.Click += MediaPreçoToolStripMenuItem_Click;
            // 
            // ENVIARNFEToolStripMenuItem
            // 
            ENVIARNFEToolStripMenuItem.Image = Properties.Resources.nfe;
            ENVIARNFEToolStripMenuItem.Name = "ENVIARNFEToolStripMenuItem";
            ENVIARNFEToolStripMenuItem.Size = new Size(321, 28);
            ENVIARNFEToolStripMenuItem.Text = "ENVIAR NF-e";
            ENVIARNFEToolStripMenuItem.Click += ENVIARNFEToolStripMenuItem_ClickAsync;
            // 
            // EnviarUNICANFeToolStripMenuItem
            // 
            EnviarUNICANFeToolStripMenuItem.Image = Properties.Resources.nfe;
            EnviarUNICANFeToolStripMenuItem.Name = "EnviarUNICANFeToolStripMenuItem";
            EnviarUNICANFeToolStripMenuItem.Size = new Size(321, 28);
            EnviarUNICANFeToolStripMenuItem.Text = "ENVIAR ÚNICA NF-e";
            EnviarUNICANFeToolStripMenuItem.Click += EnviarUNICANFeToolStripMenuItem_Click;
            // 
            // OutrasNfeToolStripMenuItem
            // 
            OutrasNfeToolStripMenuItem.Image = Properties.Resources.nfe30x30;
            OutrasNfeToolStripMenuItem.Name = "OutrasNfeToolStripMenuItem";
            OutrasNfeToolStripMenuItem.Size = new Size(321, 28);
            OutrasNfeToolStripMenuItem.Text = "OUTRAS NF-e";
            OutrasNfeToolStripMenuItem.Click += BtNfeSimplesRemessa_Click;
            // 
            // GerarBoletoToolStripMenuItem
            // 
            GerarBoletoToolStripMenuItem.Image = Properties.Resources.BarCode;
            GerarBoletoToolStripMenuItem.Name = "GerarBoletoToolStripMenuItem";
            GerarBoletoToolStripMenuItem.Size = new Size(321, 28);
            GerarBoletoToolStripMenuItem.Text = "GERAR BOLETO DE COBRANÇA";
            GerarBoletoToolStripMenuItem.Click += GerarBoletoToolStripMenuItem_Click;
            // 
            // FlowLegenda
            // 
            FlowLegenda.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            FlowLegenda.Location = new Point(0, 424);
            FlowLegenda.Name = "FlowLegenda";
            FlowLegenda.Size = new Size(330, 26);
            FlowLegenda.TabIndex = 9;
            FlowLegenda.WrapContents = false;
            // 
            // LbTotalSelecionado
            // 
            LbTotalSelecionado.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            LbTotalSelecionado.Font = new Font("Segoe UI", 9.5F);
            LbTotalSelecionado.ForeColor = Color.Gainsboro;
            LbTotalSelecionado.Location = new Point(334, 424);
            LbTotalSelecionado.Name = "LbTotalSelecionado";
            LbTotalSelecionado.Size = new Size(588, 26);
            LbTotalSelecionado.TabIndex = 10;
            LbTotalSelecionado.TextAlign = ContentAlignment.MiddleRight;
            // 
            // LbSelect
            // 
            LbSelect.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            LbSelect.Font = new Font("Segoe UI", 10.5F);
            LbSelect.Location = new Point(926, 424);
            LbSelect.Name = "LbSelect";
            LbSelect.Size = new Size(176, 26);
            LbSelect.TabIndex = 11;
            LbSelect.Text = "0 PEDIDOS";
            LbSelect.TextAlign = ContentAlignment.MiddleRight;
            // 
            // TabelaTotais
            // 
            TabelaTotais.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            TabelaTotais.ColumnCount = 6;
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66F));
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66F));
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66F));
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66F));
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66F));
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.7F));
            TabelaTotais.Controls.Add(label8, 0, 0);
            TabelaTotais.Controls.Add(label11, 1, 0);
            TabelaTotais.Controls.Add(label12, 2, 0);
            TabelaTotais.Controls.Add(label13, 3, 0);
            TabelaTotais.Controls.Add(label14, 4, 0);
            TabelaTotais.Controls.Add(label1, 5, 0);
            TabelaTotais.Controls.Add(TxtBruto, 0, 1);
            TabelaTotais.Controls.Add(TxtDesconto, 1, 1);
            TabelaTotais.Controls.Add(TxtLiquido, 2, 1);
            TabelaTotais.Controls.Add(TxtPago, 3, 1);
            TabelaTotais.Controls.Add(TxtPendente, 4, 1);
            TabelaTotais.Controls.Add(TxtTotalCaixas, 5, 1);
            TabelaTotais.Location = new Point(0, 452);
            TabelaTotais.Name = "TabelaTotais";
            TabelaTotais.RowCount = 2;
            TabelaTotais.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            TabelaTotais.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            TabelaTotais.Size = new Size(1102, 62);
            TabelaTotais.TabIndex = 12;
            // 
            // label8
            // 
            label8.Dock = DockStyle.Fill;
            label8.Font = new Font("Segoe UI", 9F);
            label8.ForeColor = Color.Silver;
            label8.Location = new Point(3, 0);
            label8.Name = "label8";
            label8.Size = new Size(177, 22);
            label8.TabIndex = 0;
            label8.Text = "TOTAL BRUTO";
            label8.TextAlign = ContentAlignment.BottomLeft;
            // 
            // label11
            // 
            label11.Dock = DockStyle.Fill;
            label11.Font = new Font("Segoe UI", 9F);
            label11.ForeColor = Color.Silver;
            label11.Location = new Point(186, 0);
            label11.Name = "label11";
            label11.Size = new Size(177, 22);
            label11.TabIndex = 1;
            label11.Text = "DESCONTOS";
            label11.TextAlign = ContentAlignment.BottomLeft;
            // 
            // label12
            // 
            label12.Dock = DockStyle.Fill;
            label12.Font = new Font("Segoe UI", 9F);
            label12.ForeColor = Color.Silver;
            label12.Location = new Point(369, 0);
            label12.Name = "label12";
            label12.Size = new Size(177, 22);
            label12.TabIndex = 2;
            label12.Text = "TOTAL LÍQUIDO";
            label12.TextAlign = ContentAlignment.BottomLeft;
            // 
            // label13
            // 
            label13.Dock = DockStyle.Fill;
            label13.Font = new Font("Segoe UI", 9F);
            label13.ForeColor = Color.Silver;
            label13.Location = new Point(552, 0);
            label13.Name = "label13";
            label13.Size = new Size(177, 22);
            label13.TabIndex = 3;
            label13.Text = "TOTAL PAGO";
            label13.TextAlign = ContentAlignment.BottomLeft;
            // 
            // label14
            // 
            label14.Dock = DockStyle.Fill;
            label14.Font = new Font("Segoe UI", 9F);
            label14.ForeColor = Color.Silver;
            label14.Location = new Point(735, 0);
            label14.Name = "label14";
            label14.Size = new Size(177, 22);
            label14.TabIndex = 4;
            label14.Text = "TOTAL PENDENTE";
            label14.TextAlign = ContentAlignment.BottomLeft;
            // 
            // label1
            // 
            label1.Dock = DockStyle.Fill;
            label1.Font = new Font("Segoe UI", 9F);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(918, 0);
            label1.Name = "label1";
            label1.Size = new Size(181, 22);
            label1.TabIndex = 5;
            label1.Text = "TOTAL DE CAIXAS";
            label1.TextAlign = ContentAlignment.BottomLeft;
            // 
            // TxtBruto
            // 
            TxtBruto.BackColor = Color.FromArgb(32, 32, 32);
            TxtBruto.BorderStyle = BorderStyle.FixedSingle;
            TxtBruto.Dock = DockStyle.Fill;
            TxtBruto.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtBruto.ForeColor = Color.White;
            TxtBruto.Location = new Point(3, 25);
            TxtBruto.Name = "TxtBruto";
            TxtBruto.ReadOnly = true;
            TxtBruto.Size = new Size(177, 36);
            TxtBruto.TabIndex = 6;
            TxtBruto.TabStop = false;
            TxtBruto.Text = "0,00";
            TxtBruto.TextAlign = HorizontalAlignment.Center;
            // 
            // TxtDesconto
            // 
            TxtDesconto.BackColor = Color.FromArgb(32, 32, 32);
            TxtDesconto.BorderStyle = BorderStyle.FixedSingle;
            TxtDesconto.Dock = DockStyle.Fill;
            TxtDesconto.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtDesconto.ForeColor = Color.FromArgb(255, 110, 110);
            TxtDesconto.Location = new Point(186, 25);
            TxtDesconto.Name = "TxtDesconto";
            TxtDesconto.ReadOnly = true;
            TxtDesconto.Size = new Size(177, 36);
            TxtDesconto.TabIndex = 7;
            TxtDesconto.TabStop = false;
            TxtDesconto.Text = "0,00";
            TxtDesconto.TextAlign = HorizontalAlignment.Center;
            // 
            // TxtLiquido
            // 
            TxtLiquido.BackColor = Color.FromArgb(32, 32, 32);
            TxtLiquido.BorderStyle = BorderStyle.FixedSingle;
            TxtLiquido.Dock = DockStyle.Fill;
            TxtLiquido.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtLiquido.ForeColor = Color.FromArgb(90, 230, 120);
            TxtLiquido.Location = new Point(369, 25);
            TxtLiquido.Name = "TxtLiquido";
            TxtLiquido.ReadOnly = true;
            TxtLiquido.Size = new Size(177, 36);
            TxtLiquido.TabIndex = 8;
            TxtLiquido.TabStop = false;
            TxtLiquido.Text = "0,00";
            TxtLiquido.TextAlign = HorizontalAlignment.Center;
            // 
            // TxtPago
            // 
            TxtPago.BackColor = Color.FromArgb(32, 32, 32);
            TxtPago.BorderStyle = BorderStyle.FixedSingle;
            TxtPago.Dock = DockStyle.Fill;
            TxtPago.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtPago.ForeColor = Color.FromArgb(110, 220, 240);
            TxtPago.Location = new Point(552, 25);
            TxtPago.Name = "TxtPago";
            TxtPago.ReadOnly = true;
            TxtPago.Size = new Size(177, 36);
            TxtPago.TabIndex = 9;
            TxtPago.TabStop = false;
            TxtPago.Text = "0,00";
            TxtPago.TextAlign = HorizontalAlignment.Center;
            // 
            // TxtPendente
            // 
            TxtPendente.BackColor = Color.FromArgb(32, 32, 32);
            TxtPendente.BorderStyle = BorderStyle.FixedSingle;
            TxtPendente.Dock = DockStyle.Fill;
            TxtPendente.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtPendente.ForeColor = Color.FromArgb(255, 215, 90);
            TxtPendente.Location = new Point(735, 25);
            TxtPendente.Name = "TxtPendente";
            TxtPendente.ReadOnly = true;
            TxtPendente.Size = new Size(177, 36);
            TxtPendente.TabIndex = 10;
            TxtPendente.TabStop = false;
            TxtPendente.Text = "0,00";
            TxtPendente.TextAlign = HorizontalAlignment.Center;
            // 
            // TxtTotalCaixas
            // 
            TxtTotalCaixas.BackColor = Color.FromArgb(32, 32, 32);
            TxtTotalCaixas.BorderStyle = BorderStyle.FixedSingle;
            TxtTotalCaixas.Dock = DockStyle.Fill;
            TxtTotalCaixas.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtTotalCaixas.ForeColor = Color.FromArgb(255, 190, 110);
            TxtTotalCaixas.Location = new Point(918, 25);
            TxtTotalCaixas.Name = "TxtTotalCaixas";
            TxtTotalCaixas.ReadOnly = true;
            TxtTotalCaixas.Size = new Size(181, 36);
            TxtTotalCaixas.TabIndex = 11;
            TxtTotalCaixas.TabStop = false;
            TxtTotalCaixas.Text = "0";
            TxtTotalCaixas.TextAlign = HorizontalAlignment.Center;
            // 
            // BtImprimir
            // 
            BtImprimir.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            BtImprimir.Image = Properties.Resources.impressora_30x30;
            BtImprimir.Location = new Point(0, 520);
            BtImprimir.Name = "BtImprimir";
            BtImprimir.Size = new Size(180, 40);
            BtImprimir.TabIndex = 13;
            BtImprimir.Text = "IMPRIMIR";
            BtImprimir.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtImprimir.Click += BtImprimir_Click;
            // 
            // BtGerarPdf
            // 
            BtGerarPdf.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            BtGerarPdf.Image = Properties.Resources.Pdf;
            BtGerarPdf.Location = new Point(186, 520);
            BtGerarPdf.Name = "BtGerarPdf";
            BtGerarPdf.Size = new Size(166, 40);
            BtGerarPdf.TabIndex = 14;
            BtGerarPdf.Text = "GERAR PDF";
            BtGerarPdf.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtGerarPdf.Click += BtGerarPdf_Click;
            // 
            // BtImportarPlanilha
            // 
            BtImportarPlanilha.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            BtImportarPlanilha.Image = Properties.Resources.exel_30x30;
            BtImportarPlanilha.Location = new Point(358, 520);
            BtImportarPlanilha.Name = "BtImportarPlanilha";
            BtImportarPlanilha.Size = new Size(236, 40);
            BtImportarPlanilha.TabIndex = 15;
            BtImportarPlanilha.Text = "IMPORTAR PLANILHA";
            BtImportarPlanilha.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtImportarPlanilha.Click += BtImportarPlanilha_Click;
            // 
            // BtMais
            // 
            BtMais.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            BtMais.Location = new Point(612, 520);
            BtMais.Name = "BtMais";
            BtMais.Size = new Size(186, 40);
            BtMais.TabIndex = 16;
            BtMais.Text = "MAIS AÇÕES ▾";
            BtMais.Click += BtMais_Click;
            // 
            // BtMarcarPago
            // 
            BtMarcarPago.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            BtMarcarPago.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtMarcarPago.Image = Properties.Resources.vendas_lista_30x30;
            BtMarcarPago.Location = new Point(812, 520);
            BtMarcarPago.Name = "BtMarcarPago";
            BtMarcarPago.Size = new Size(290, 40);
            BtMarcarPago.TabIndex = 17;
            BtMarcarPago.Text = "MARCAR TODOS PAGOS";
            BtMarcarPago.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtMarcarPago.Click += BtMarcarPago_Click;
            // 
            // MenuMais
            // 
            MenuMais.Font = new Font("Segoe UI", 10F);
            MenuMais.ImageScalingSize = new Size(18, 18);
            MenuMais.Items.AddRange(new ToolStripItem[] { MnExportExel, MnEstornarTodos, MnAcertarOrdemApp, MnBaixaArquivos, MnReordenar, MnExecutarTarefas });
            MenuMais.Name = "MenuMais";
            MenuMais.Size = new Size(409, 172);
            // 
            // MnExportExel
            // 
            MnExportExel.Image = Properties.Resources.exel_30x30;
            MnExportExel.Name = "MnExportExel";
            MnExportExel.Size = new Size(408, 28);
            MnExportExel.Text = "EXPORTAR LISTA PARA EXCEL";
            MnExportExel.Click += BtExportExel_Click;
            // 
            // MnEstornarTodos
            // 
            MnEstornarTodos.Image = Properties.Resources.dinheiro;
            MnEstornarTodos.Name = "MnEstornarTodos";
            MnEstornarTodos.Size = new Size(408, 28);
            MnEstornarTodos.Text = "ESTORNAR PAGAMENTO DE TODA A LISTA";
            MnEstornarTodos.Click += BtEstornarPag_Click;
            // 
            // MnAcertarOrdemApp
            // 
            MnAcertarOrdemApp.Image = Properties.Resources.atualizar__2_;
            MnAcertarOrdemApp.Name = "MnAcertarOrdemApp";
            MnAcertarOrdemApp.Size = new Size(408, 28);
            MnAcertarOrdemApp.Text = "ACERTAR ORDEM DOS CLIENTES NO APP";
            MnAcertarOrdemApp.Click += BtAcertarOrdemApp_Click;
            // 
            // MnBaixaArquivos
            // 
            MnBaixaArquivos.Image = Properties.Resources.dinheiro;
            MnBaixaArquivos.Name = "MnBaixaArquivos";
            MnBaixaArquivos.Size = new Size(408, 28);
            MnBaixaArquivos.Text = "PESQUISAR NOTAS DE UM ARQUIVO PDF";
            MnBaixaArquivos.Click += BtBaixaArquivos_Click;
            // 
            // MnReordenar
            // 
            MnReordenar.Image = Properties.Resources.Seta_Cima_Baixo_30x30;
            MnReordenar.Name = "MnReordenar";
            MnReordenar.Size = new Size(408, 28);
            MnReordenar.Text = "REORDENAR PEDIDOS";
            MnReordenar.Click += BtReordenar_Click;
            // 
            // MnExecutarTarefas
            // 
            MnExecutarTarefas.Image = Properties.Resources.Timer24x24;
            MnExecutarTarefas.Name = "MnExecutarTarefas";
            MnExecutarTarefas.Size = new Size(408, 28);
            MnExecutarTarefas.Text = "EXECUTAR TAREFAS";
            MnExecutarTarefas.Click += MnExecutarTarefas_Click;
            // 
            // TimerSomar
            // 
            TimerSomar.Interval = 600;
            TimerSomar.Tick += TimerSomar_Tick;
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
            // Cliente
            // 
            Cliente.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Cliente.HeaderText = "Cliente";
            Cliente.MaxInputLength = 64;
            Cliente.MinimumWidth = 160;
            Cliente.Name = "Cliente";
            Cliente.ReadOnly = true;
            Cliente.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // VlNota
            // 
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleRight;
            VlNota.DefaultCellStyle = dataGridViewCellStyle2;
            VlNota.HeaderText = "Vl. Nota";
            VlNota.MaxInputLength = 16;
            VlNota.MinimumWidth = 6;
            VlNota.Name = "VlNota";
            VlNota.ReadOnly = true;
            VlNota.SortMode = DataGridViewColumnSortMode.NotSortable;
            VlNota.Width = 95;
            // 
            // VlPago
            // 
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleRight;
            VlPago.DefaultCellStyle = dataGridViewCellStyle3;
            VlPago.HeaderText = "Vl. Pago";
            VlPago.MaxInputLength = 16;
            VlPago.MinimumWidth = 6;
            VlPago.Name = "VlPago";
            VlPago.ReadOnly = true;
            VlPago.SortMode = DataGridViewColumnSortMode.NotSortable;
            VlPago.Width = 95;
            // 
            // VlDesc
            // 
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleRight;
            VlDesc.DefaultCellStyle = dataGridViewCellStyle4;
            VlDesc.HeaderText = "Vl. Desc.";
            VlDesc.MaxInputLength = 16;
            VlDesc.MinimumWidth = 6;
            VlDesc.Name = "VlDesc";
            VlDesc.ReadOnly = true;
            VlDesc.SortMode = DataGridViewColumnSortMode.NotSortable;
            VlDesc.Width = 90;
            // 
            // Data
            // 
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleCenter;
            Data.DefaultCellStyle = dataGridViewCellStyle5;
            Data.HeaderText = "Data";
            Data.MaxInputLength = 32;
            Data.MinimumWidth = 6;
            Data.Name = "Data";
            Data.ReadOnly = true;
            Data.SortMode = DataGridViewColumnSortMode.NotSortable;
            Data.Width = 125;
            // 
            // DataPag
            // 
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleCenter;
            DataPag.DefaultCellStyle = dataGridViewCellStyle6;
            DataPag.HeaderText = "Data Pag.";
            DataPag.MaxInputLength = 16;
            DataPag.MinimumWidth = 6;
            DataPag.Name = "DataPag";
            DataPag.ReadOnly = true;
            DataPag.SortMode = DataGridViewColumnSortMode.NotSortable;
            DataPag.Width = 110;
            // 
            // nNfe
            // 
            nNfe.HeaderText = "NF-e";
            nNfe.MaxInputLength = 32;
            nNfe.MinimumWidth = 6;
            nNfe.Name = "nNfe";
            nNfe.ReadOnly = true;
            nNfe.Width = 80;
            // 
            // DataVenc
            // 
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleCenter;
            DataVenc.DefaultCellStyle = dataGridViewCellStyle7;
            DataVenc.HeaderText = "Vencimento";
            DataVenc.MaxInputLength = 32;
            DataVenc.MinimumWidth = 6;
            DataVenc.Name = "DataVenc";
            DataVenc.ReadOnly = true;
            DataVenc.SortMode = DataGridViewColumnSortMode.NotSortable;
            DataVenc.Width = 105;
            // 
            // CodCliente
            // 
            CodCliente.HeaderText = "CodCliente";
            CodCliente.MinimumWidth = 6;
            CodCliente.Name = "CodCliente";
            CodCliente.ReadOnly = true;
            CodCliente.Visible = false;
            CodCliente.Width = 110;
            // 
            // Ordem
            // 
            Ordem.HeaderText = "Ordem";
            Ordem.MaxInputLength = 32;
            Ordem.MinimumWidth = 6;
            Ordem.Name = "Ordem";
            Ordem.ReadOnly = true;
            Ordem.Visible = false;
            Ordem.Width = 110;
            // 
            // Obs
            // 
            Obs.HeaderText = "Observação";
            Obs.MaxInputLength = 512;
            Obs.MinimumWidth = 6;
            Obs.Name = "Obs";
            Obs.ReadOnly = true;
            Obs.Width = 125;
            // 
            // Cxs
            // 
            Cxs.HeaderText = "Cxs";
            Cxs.MinimumWidth = 6;
            Cxs.Name = "Cxs";
            Cxs.ReadOnly = true;
            Cxs.Width = 80;
            // 
            // Pedidos
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(14, 14, 14);
            ClientSize = new Size(1102, 562);
            Controls.Add(dataGridView1);
            Controls.Add(FlowLegenda);
            Controls.Add(LbTotalSelecionado);
            Controls.Add(LbSelect);
            Controls.Add(TabelaTotais);
            Controls.Add(BtImprimir);
            Controls.Add(BtGerarPdf);
            Controls.Add(BtImportarPlanilha);
            Controls.Add(BtMais);
            Controls.Add(BtMarcarPago);
            Controls.Add(BtPesquisar);
            Controls.Add(BtReordenar);
            Controls.Add(PanelVencimento);
            Controls.Add(label10);
            Controls.Add(PanelPagamento);
            Controls.Add(label9);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Pedidos";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Load += Pedidos_Load;
            PanelPagamento.ResumeLayout(false);
            PanelVencimento.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            contextMenuStrip1.ResumeLayout(false);
            TabelaTotais.ResumeLayout(false);
            TabelaTotais.PerformLayout();
            MenuMais.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Label label9;
        private RadioButton RbTodos;
        private RadioButton RbPendentes;
        private RadioButton RbPago;
        private Label label10;
        private RadioButton RbTodosVenc;
        private RadioButton RbVenc;
        private RadioButton RbNaoVenc;
        private Button BtReordenar;
        private Button BtPesquisar;
        private DataGridView dataGridView1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem IMPRIMIRToolStripMenuItem;
        private ToolStripMenuItem MARCARPAGOToolStripMenuItem;
        private ToolStripMenuItem ESTORNARPAGAMENTOToolStripMenuItem;
        private ToolStripMenuItem CANCELARToolStripMenuItem;
        private ToolStripMenuItem DarDescToolStripMenuItem;
        private ToolStripMenuItem ObservaçãoToolStripMenuItem;
        private ToolStripMenuItem GERARPDFToolStripMenuItem;
        private ToolStripMenuItem GERARFOTOSDOPEDIDOToolStripMenuItem;
        private ToolStripMenuItem MediaPreçoToolStripMenuItem;
        private ToolStripMenuItem ENVIARNFEToolStripMenuItem;
        private ToolStripMenuItem EnviarUNICANFeToolStripMenuItem;
        private ToolStripMenuItem OutrasNfeToolStripMenuItem;
        private ToolStripMenuItem GerarBoletoToolStripMenuItem;
        private FlowLayoutPanel FlowLegenda;
        private Label LbTotalSelecionado;
        private Label LbSelect;
        private TableLayoutPanel TabelaTotais;
        private Label label8;
        private Label label11;
        private Label label12;
        private Label label13;
        private Label label14;
        private Label label1;
        private TextBox TxtBruto;
        private TextBox TxtDesconto;
        private TextBox TxtLiquido;
        private TextBox TxtPago;
        private TextBox TxtPendente;
        private TextBox TxtTotalCaixas;
        private Button BtImprimir;
        private Button BtGerarPdf;
        private Button BtImportarPlanilha;
        private Button BtMais;
        private Button BtMarcarPago;
        private ContextMenuStrip MenuMais;
        private ToolStripMenuItem MnExportExel;
        private ToolStripMenuItem MnEstornarTodos;
        private ToolStripMenuItem MnAcertarOrdemApp;
        private ToolStripMenuItem MnBaixaArquivos;
        private ToolStripMenuItem MnReordenar;
        private ToolStripMenuItem MnExecutarTarefas;
        private System.Windows.Forms.Timer TimerSomar;
        private Panel PanelPagamento;
        private Panel PanelVencimento;
        private DataGridViewTextBoxColumn CodVenda;
        private DataGridViewTextBoxColumn Cliente;
        private DataGridViewTextBoxColumn VlNota;
        private DataGridViewTextBoxColumn VlPago;
        private DataGridViewTextBoxColumn VlDesc;
        private DataGridViewTextBoxColumn Data;
        private DataGridViewTextBoxColumn DataPag;
        private DataGridViewTextBoxColumn nNfe;
        private DataGridViewTextBoxColumn DataVenc;
        private DataGridViewTextBoxColumn CodCliente;
        private DataGridViewTextBoxColumn Ordem;
        private DataGridViewTextBoxColumn Obs;
        private DataGridViewTextBoxColumn Cxs;
    }
}
