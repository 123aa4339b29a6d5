using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor.Nfe
{
    partial class RelatoriosNfe
    {
        private void InitializeComponent()
        {
            components = new Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            groupBox1 = new System.Windows.Forms.GroupBox();
            label6 = new System.Windows.Forms.Label();
            CbPeriodo = new System.Windows.Forms.ComboBox();
            label1 = new System.Windows.Forms.Label();
            DataInicio = new System.Windows.Forms.DateTimePicker();
            label2 = new System.Windows.Forms.Label();
            DataFinal = new System.Windows.Forms.DateTimePicker();
            label5 = new System.Windows.Forms.Label();
            TxtCliente = new System.Windows.Forms.TextBox();
            label8 = new System.Windows.Forms.Label();
            TxtNumero = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            CbRota = new System.Windows.Forms.ComboBox();
            label7 = new System.Windows.Forms.Label();
            CbRede = new System.Windows.Forms.ComboBox();
            label3 = new System.Windows.Forms.Label();
            CbEmissorNfe = new System.Windows.Forms.ComboBox();
            CbSimplesRemessa = new System.Windows.Forms.CheckBox();
            label9 = new System.Windows.Forms.Label();
            PanelSituacao = new System.Windows.Forms.Panel();
            RbTodas = new System.Windows.Forms.RadioButton();
            RbAutorizada = new System.Windows.Forms.RadioButton();
            RbPendentes = new System.Windows.Forms.RadioButton();
            RbCancelada = new System.Windows.Forms.RadioButton();
            BtPesquisar = new System.Windows.Forms.Button();
            EnviarNotaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            IMPRIMIRDANFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            EnviarWhatsAppClienteToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            EnviarWhatsAppMimToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            DanfWatsAppToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            EnviarEmailClienteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            EnviarEmailMimToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            EnviarEmailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            cANCELARNFEToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            AbrirXmlPastaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            AbrirXmlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ConsultaErroToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            dataGridView1 = new System.Windows.Forms.DataGridView();
            LbStatusSefaz = new System.Windows.Forms.Label();
            FlowLegenda = new System.Windows.Forms.FlowLayoutPanel();
            LbSelect = new System.Windows.Forms.Label();
            TabelaTotais = new System.Windows.Forms.TableLayoutPanel();
            label10 = new System.Windows.Forms.Label();
            TxtQtd = new System.Windows.Forms.TextBox();
            label11 = new System.Windows.Forms.Label();
            TxtTotal = new System.Windows.Forms.TextBox();
            label12 = new System.Windows.Forms.Label();
            TxtAutorizadas = new System.Windows.Forms.TextBox();
            label13 = new System.Windows.Forms.Label();
            TxtPendentes = new System.Windows.Forms.TextBox();
            BtWhatsApp = new System.Windows.Forms.Button();
            BtMais = new System.Windows.Forms.Button();
            MnWhatsCliente = new System.Windows.Forms.ToolStripMenuItem();
            MnWhatsMim = new System.Windows.Forms.ToolStripMenuItem();
            MenuWhats = new System.Windows.Forms.ContextMenuStrip(components);
            MnEmailCliente = new System.Windows.Forms.ToolStripMenuItem();
            MnEmailMim = new System.Windows.Forms.ToolStripMenuItem();
            MnMostrarPasta = new System.Windows.Forms.ToolStripMenuItem();
            MnAbrirXml = new System.Windows.Forms.ToolStripMenuItem();
            MnConsultarErro = new System.Windows.Forms.ToolStripMenuItem();
            ENVIARNOTASPRACONToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            MnExportar = new System.Windows.Forms.ToolStripMenuItem();
            MnCancelar = new System.Windows.Forms.ToolStripMenuItem();
            MenuMais = new System.Windows.Forms.ContextMenuStrip(components);
            StatusEnvio = new System.Windows.Forms.DataGridViewImageColumn();
            nNfe = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Data = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Cliente = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Emissor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            VlNota = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Status = new System.Windows.Forms.DataGridViewTextBoxColumn();
            CodVenda = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ChaveNfe = new System.Windows.Forms.DataGridViewTextBoxColumn();
            CpfEmissor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            IdUsuario = new System.Windows.Forms.DataGridViewTextBoxColumn();
            GuidAtual = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Obs = new System.Windows.Forms.DataGridViewTextBoxColumn();
            groupBox1.SuspendLayout();
            PanelSituacao.SuspendLayout();
            contextMenuStrip1.SuspendLayout();
            ((ISupportInitialize)dataGridView1).BeginInit();
            TabelaTotais.SuspendLayout();
            MenuWhats.SuspendLayout();
            MenuMais.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(label6);
            groupBox1.Controls.Add(CbPeriodo);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(DataInicio);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(DataFinal);
            groupBox1.Controls.Add(label5);
            groupBox1.Controls.Add(TxtCliente);
            groupBox1.Controls.Add(label8);
            groupBox1.Controls.Add(TxtNumero);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(CbRota);
            groupBox1.Controls.Add(label7);
            groupBox1.Controls.Add(CbRede);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(CbEmissorNfe);
            groupBox1.Controls.Add(CbSimplesRemessa);
            groupBox1.ForeColor = Color.White;
            groupBox1.Location = new Point(9, 4);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(1102, 155);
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
            CbPeriodo.Size = new Size(190, 36);
            CbPeriodo.TabIndex = 0;
            CbPeriodo.SelectedIndexChanged += CbPeriodo_SelectedIndexChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(216, 22);
            label1.Name = "label1";
            label1.Size = new Size(52, 20);
            label1.TabIndex = 1;
            label1.Text = "INÍCIO";
            // 
            // DataInicio
            // 
            DataInicio.Font = new Font("Segoe UI", 12F);
            DataInicio.Format = DateTimePickerFormat.Short;
            DataInicio.Location = new Point(216, 45);
            DataInicio.Name = "DataInicio";
            DataInicio.Size = new Size(130, 34);
            DataInicio.TabIndex = 1;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9F);
            label2.ForeColor = Color.Silver;
            label2.Location = new Point(358, 22);
            label2.Name = "label2";
            label2.Size = new Size(48, 20);
            label2.TabIndex = 2;
            label2.Text = "FINAL";
            // 
            // DataFinal
            // 
            DataFinal.Font = new Font("Segoe UI", 12F);
            DataFinal.Format = DateTimePickerFormat.Short;
            DataFinal.Location = new Point(358, 45);
            DataFinal.Name = "DataFinal";
            DataFinal.Size = new Size(130, 34);
            DataFinal.TabIndex = 2;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Segoe UI", 9F);
            label5.ForeColor = Color.Silver;
            label5.Location = new Point(500, 22);
            label5.Name = "label5";
            label5.Size = new Size(101, 20);
            label5.TabIndex = 3;
            label5.Text = "CLIENTE   [F2]";
            // 
            // TxtCliente
            // 
            TxtCliente.BorderStyle = BorderStyle.FixedSingle;
            TxtCliente.CharacterCasing = CharacterCasing.Upper;
            TxtCliente.Font = new Font("Segoe UI", 12F);
            TxtCliente.Location = new Point(500, 45);
            TxtCliente.Name = "TxtCliente";
            TxtCliente.PlaceholderText = "TODOS - DIGITE PARA BUSCAR";
            TxtCliente.Size = new Size(300, 34);
            TxtCliente.TabIndex = 3;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Font = new Font("Segoe UI", 9F);
            label8.ForeColor = Color.Silver;
            label8.Location = new Point(812, 22);
            label8.Name = "label8";
            label8.Size = new Size(87, 20);
            label8.TabIndex = 4;
            label8.Text = "Nº DA NF-e";
            // 
            // TxtNumero
            // 
            TxtNumero.BorderStyle = BorderStyle.FixedSingle;
            TxtNumero.Font = new Font("Segoe UI", 12F);
            TxtNumero.Location = new Point(812, 45);
            TxtNumero.Name = "TxtNumero";
            TxtNumero.PlaceholderText = "NÚMERO";
            TxtNumero.Size = new Size(140, 34);
            TxtNumero.TabIndex = 4;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Segoe UI", 9F);
            label4.ForeColor = Color.Silver;
            label4.Location = new Point(14, 92);
            label4.Name = "label4";
            label4.Size = new Size(45, 20);
            label4.TabIndex = 5;
            label4.Text = "ROTA";
            // 
            // CbRota
            // 
            CbRota.DropDownStyle = ComboBoxStyle.DropDownList;
            CbRota.Font = new Font("Segoe UI", 12F);
            CbRota.FormattingEnabled = true;
            CbRota.Location = new Point(14, 112);
            CbRota.Name = "CbRota";
            CbRota.Size = new Size(190, 36);
            CbRota.TabIndex = 5;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new Font("Segoe UI", 9F);
            label7.ForeColor = Color.Silver;
            label7.Location = new Point(216, 92);
            label7.Name = "label7";
            label7.Size = new Size(45, 20);
            label7.TabIndex = 6;
            label7.Text = "REDE";
            // 
            // CbRede
            // 
            CbRede.DropDownStyle = ComboBoxStyle.DropDownList;
            CbRede.Font = new Font("Segoe UI", 12F);
            CbRede.FormattingEnabled = true;
            CbRede.Location = new Point(216, 112);
            CbRede.Name = "CbRede";
            CbRede.Size = new Size(272, 36);
            CbRede.TabIndex = 6;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9F);
            label3.ForeColor = Color.Silver;
            label3.Location = new Point(500, 92);
            label3.Name = "label3";
            label3.Size = new Size(70, 20);
            label3.TabIndex = 7;
            label3.Text = "EMISSOR";
            // 
            // CbEmissorNfe
            // 
            CbEmissorNfe.DropDownStyle = ComboBoxStyle.DropDownList;
            CbEmissorNfe.Font = new Font("Segoe UI", 12F);
            CbEmissorNfe.FormattingEnabled = true;
            CbEmissorNfe.Location = new Point(500, 112);
            CbEmissorNfe.Name = "CbEmissorNfe";
            CbEmissorNfe.Size = new Size(300, 36);
            CbEmissorNfe.TabIndex = 7;
            // 
            // CbSimplesRemessa
            // 
            CbSimplesRemessa.Appearance = Appearance.Button;
            CbSimplesRemessa.BackColor = Color.FromArgb(45, 45, 48);
            CbSimplesRemessa.FlatAppearance.BorderSize = 0;
            CbSimplesRemessa.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            CbSimplesRemessa.FlatStyle = FlatStyle.Flat;
            CbSimplesRemessa.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            CbSimplesRemessa.ForeColor = Color.White;
            CbSimplesRemessa.Location = new Point(812, 112);
            CbSimplesRemessa.Name = "CbSimplesRemessa";
            CbSimplesRemessa.Size = new Size(180, 36);
            CbSimplesRemessa.TabIndex = 8;
            CbSimplesRemessa.Text = "SIMPLES REMESSA";
            CbSimplesRemessa.TextAlign = ContentAlignment.MiddleCenter;
            CbSimplesRemessa.UseVisualStyleBackColor = false;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Font = new Font("Segoe UI", 9F);
            label9.ForeColor = Color.Silver;
            label9.Location = new Point(12, 175);
            label9.Name = "label9";
            label9.Size = new Size(79, 20);
            label9.TabIndex = 12;
            label9.Text = "SITUAÇÃO";
            // 
            // PanelSituacao
            // 
            PanelSituacao.Controls.Add(RbTodas);
            PanelSituacao.Controls.Add(RbAutorizada);
            PanelSituacao.Controls.Add(RbPendentes);
            PanelSituacao.Controls.Add(RbCancelada);
            PanelSituacao.Location = new Point(99, 161);
            PanelSituacao.Name = "PanelSituacao";
            PanelSituacao.Size = new Size(494, 42);
            PanelSituacao.TabIndex = 1;
            // 
            // RbTodas
            // 
            RbTodas.Appearance = Appearance.Button;
            RbTodas.BackColor = Color.FromArgb(45, 45, 48);
            RbTodas.Checked = true;
            RbTodas.FlatAppearance.BorderSize = 0;
            RbTodas.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbTodas.FlatStyle = FlatStyle.Flat;
            RbTodas.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbTodas.ForeColor = Color.White;
            RbTodas.Location = new Point(2, 4);
            RbTodas.Name = "RbTodas";
            RbTodas.Size = new Size(90, 34);
            RbTodas.TabIndex = 0;
            RbTodas.TabStop = true;
            RbTodas.Text = "ATIVAS";
            RbTodas.TextAlign = ContentAlignment.MiddleCenter;
            RbTodas.UseVisualStyleBackColor = false;
            // 
            // RbAutorizada
            // 
            RbAutorizada.Appearance = Appearance.Button;
            RbAutorizada.BackColor = Color.FromArgb(45, 45, 48);
            RbAutorizada.FlatAppearance.BorderSize = 0;
            RbAutorizada.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbAutorizada.FlatStyle = FlatStyle.Flat;
            RbAutorizada.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbAutorizada.ForeColor = Color.White;
            RbAutorizada.Location = new Point(94, 4);
            RbAutorizada.Name = "RbAutorizada";
            RbAutorizada.Size = new Size(135, 34);
            RbAutorizada.TabIndex = 1;
            RbAutorizada.Text = "AUTORIZADAS";
            RbAutorizada.TextAlign = ContentAlignment.MiddleCenter;
            RbAutorizada.UseVisualStyleBackColor = false;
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
            RbPendentes.Location = new Point(233, 4);
            RbPendentes.Name = "RbPendentes";
            RbPendentes.Size = new Size(116, 34);
            RbPendentes.TabIndex = 2;
            RbPendentes.Text = "PENDENTES";
            RbPendentes.TextAlign = ContentAlignment.MiddleCenter;
            RbPendentes.UseVisualStyleBackColor = false;
            // 
            // RbCancelada
            // 
            RbCancelada.Appearance = Appearance.Button;
            RbCancelada.BackColor = Color.FromArgb(45, 45, 48);
            RbCancelada.FlatAppearance.BorderSize = 0;
            RbCancelada.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbCancelada.FlatStyle = FlatStyle.Flat;
            RbCancelada.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbCancelada.ForeColor = Color.White;
            RbCancelada.Location = new Point(353, 4);
            RbCancelada.Name = "RbCancelada";
            RbCancelada.Size = new Size(126, 34);
            RbCancelada.TabIndex = 3;
            RbCancelada.Text = "CANCELADAS";
            RbCancelada.TextAlign = ContentAlignment.MiddleCenter;
            RbCancelada.UseVisualStyleBackColor = false;
            // 
            // BtPesquisar
            // 
            BtPesquisar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            BtPesquisar.FlatStyle = FlatStyle.Flat;
            BtPesquisar.ForeColor = Color.White;
            BtPesquisar.Image = Properties.Resources.lupa;
            BtPesquisar.Location = new Point(898, 163);
            BtPesquisar.Name = "BtPesquisar";
            BtPesquisar.Size = new Size(216, 38);
            BtPesquisar.TabIndex = 2;
            BtPesquisar.Text = "PESQUISAR [F5]";
            BtPesquisar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtPesquisar.UseVisualStyleBackColor = false;
            BtPesquisar.Click += BtPesquisar_Click;
            // 
            // EnviarNotaToolStripMenuItem
            // 
            EnviarNotaToolStripMenuItem.Image = Properties.Resources.Enviar48x48;
            EnviarNotaToolStripMenuItem.Name = "EnviarNotaToolStripMenuItem";
            EnviarNotaToolStripMenuItem.Size = new Size(300, 26);
            EnviarNotaToolStripMenuItem.Text = "ENVIAR OU CONSULTAR NOTA";
            EnviarNotaToolStripMenuItem.Click += EnviarNotaToolStripMenuItem_Click;
            // 
            // IMPRIMIRDANFToolStripMenuItem
            // 
            IMPRIMIRDANFToolStripMenuItem.Image = Properties.Resources.impressora_30x30;
            IMPRIMIRDANFToolStripMenuItem.Name = "IMPRIMIRDANFToolStripMenuItem";
            IMPRIMIRDANFToolStripMenuItem.Size = new Size(300, 26);
            IMPRIMIRDANFToolStripMenuItem.Text = "IMPRIMIR DANF";
            IMPRIMIRDANFToolStripMenuItem.Click += ImprDanfToolStripMenuItem_Click;
            // 
            // EnviarWhatsAppClienteToolStripMenuItem1
            // 
            EnviarWhatsAppClienteToolStripMenuItem1.Image = Properties.Resources.cadastro_clientes;
            EnviarWhatsAppClienteToolStripMenuItem1.Name = "EnviarWhatsAppClienteToolStripMenuItem1";
            EnviarWhatsAppClienteToolStripMenuItem1.Size = new Size(179, 26);
            EnviarWhatsAppClienteToolStripMenuItem1.Text = "PRO CLIENTE";
            EnviarWhatsAppClienteToolStripMenuItem1.Click += DanfWatsAppToolStripMenuItem_ClickAsync;
            // 
            // EnviarWhatsAppMimToolStripMenuItem1
            // 
            EnviarWhatsAppMimToolStripMenuItem1.Image = Properties.Resources.Retornar48x48;
            EnviarWhatsAppMimToolStripMenuItem1.Name = "EnviarWhatsAppMimToolStripMenuItem1";
            EnviarWhatsAppMimToolStripMenuItem1.Size = new Size(179, 26);
            EnviarWhatsAppMimToolStripMenuItem1.Text = "PRA MIM";
            EnviarWhatsAppMimToolStripMenuItem1.Click += DanfWatsAppToolStripMenuItem_ClickAsync;
            // 
            // DanfWatsAppToolStripMenuItem
            // 
            DanfWatsAppToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { EnviarWhatsAppClienteToolStripMenuItem1, EnviarWhatsAppMimToolStripMenuItem1 });
            DanfWatsAppToolStripMenuItem.Image = Properties.Resources.whatsapp;
            DanfWatsAppToolStripMenuItem.Name = "DanfWatsAppToolStripMenuItem";
            DanfWatsAppToolStripMenuItem.Size = new Size(300, 26);
            DanfWatsAppToolStripMenuItem.Text = "ENVIAR DANF WHATSAPP";
            // 
            // EnviarEmailClienteToolStripMenuItem
            // 
            EnviarEmailClienteToolStripMenuItem.Image = Properties.Resources.cadastro_clientes;
            EnviarEmailClienteToolStripMenuItem.Name = "EnviarEmailClienteToolStripMenuItem";
            EnviarEmailClienteToolStripMenuItem.Size = new Size(179, 26);
            EnviarEmailClienteToolStripMenuItem.Text = "PRO CLIENTE";
            EnviarEmailClienteToolStripMenuItem.Click += EnviarEmailToolStripMenuItem_Click;
            // 
            // EnviarEmailMimToolStripMenuItem
            // 
            EnviarEmailMimToolStripMenuItem.Image = Properties.Resources.Retornar48x48;
            EnviarEmailMimToolStripMenuItem.Name = "EnviarEmailMimToolStripMenuItem";
            EnviarEmailMimToolStripMenuItem.Size = new Size(179, 26);
            EnviarEmailMimToolStripMenuItem.Text = "PRA MIM";
            EnviarEmailMimToolStripMenuItem.Click += EnviarMeuEmailToolStripMenuItem_Click;
            // 
            // EnviarEmailToolStripMenuItem
            // 
            EnviarEmailToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { EnviarEmailClienteToolStripMenuItem, EnviarEmailMimToolStripMenuItem });
            EnviarEmailToolStripMenuItem.Image = Properties.Resources.gmail;
            EnviarEmailToolStripMenuItem.Name = "EnviarEmailToolStripMenuItem";
            EnviarEmailToolStripMenuItem.Size = new Size(300, 26);
            EnviarEmailToolStripMenuItem.Text = "ENVIAR EMAIL";
            // 
            // cANCELARNFEToolStripMenuItem
            // 
            cANCELARNFEToolStripMenuItem.Image = Properties.Resources.close;
            cANCELARNFEToolStripMenuItem.Name = "cANCELARNFEToolStripMenuItem";
            cANCELARNFEToolStripMenuItem.Size = new Size(300, 26);
            cANCELARNFEToolStripMenuItem.Text = "CANCELAR NF-e";
            cANCELARNFEToolStripMenuItem.Click += CancelarNfeToolStripMenuItem_Click;
            // 
            // AbrirXmlPastaToolStripMenuItem
            // 
            AbrirXmlPastaToolStripMenuItem.Image = Properties.Resources.Pasta;
            AbrirXmlPastaToolStripMenuItem.Name = "AbrirXmlPastaToolStripMenuItem";
            AbrirXmlPastaToolStripMenuItem.Size = new Size(300, 26);
            AbrirXmlPastaToolStripMenuItem.Text = "MOSTRAR XML NA PASTA";
            AbrirXmlPastaToolStripMenuItem.Click += AbrirXmlPastaToolStripMenuItem_Click;
            // 
            // AbrirXmlToolStripMenuItem
            // 
            AbrirXmlToolStripMenuItem.Name = "AbrirXmlToolStripMenuItem";
            AbrirXmlToolStripMenuItem.Size = new Size(300, 26);
            AbrirXmlToolStripMenuItem.Text = "ABRIR XML";
            AbrirXmlToolStripMenuItem.Click += AbrirXmlToolStripMenuItem_Click;
            // 
            // ConsultaErroToolStripMenuItem
            // 
            ConsultaErroToolStripMenuItem.Name = "ConsultaErroToolStripMenuItem";
            ConsultaErroToolStripMenuItem.Size = new Size(300, 26);
            ConsultaErroToolStripMenuItem.Text = "CONSULTAR ERRO NA INTERNET";
            ConsultaErroToolStripMenuItem.Click += ConsultaErroToolStripMenuItem_Click;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.ImageScalingSize = new Size(20, 20);
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { EnviarNotaToolStripMenuItem, IMPRIMIRDANFToolStripMenuItem, DanfWatsAppToolStripMenuItem, EnviarEmailToolStripMenuItem, cANCELARNFEToolStripMenuItem, AbrirXmlPastaToolStripMenuItem, AbrirXmlToolStripMenuItem, ConsultaErroToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(301, 212);
            contextMenuStrip1.Opening += ContextMenuStrip1_Opening;
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { StatusEnvio, nNfe, Data, Cliente, Emissor, VlNota, Status, CodVenda, Id, ChaveNfe, CpfEmissor, IdUsuario, GuidAtual, Obs });
            dataGridView1.ContextMenuStrip = contextMenuStrip1;
            dataGridView1.Location = new Point(9, 208);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidth = 45;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new Size(1102, 318);
            dataGridView1.TabIndex = 3;
            dataGridView1.CellMouseDoubleClick += DataGridView1_CellMouseDoubleClick;
            dataGridView1.SelectionChanged += DataGridView1_SelectionChanged;
            // 
            // LbStatusSefaz
            // 
            LbStatusSefaz.BackColor = Color.FromArgb(45, 45, 48);
            LbStatusSefaz.BorderStyle = BorderStyle.FixedSingle;
            LbStatusSefaz.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            LbStatusSefaz.ForeColor = Color.White;
            LbStatusSefaz.Location = new Point(300, 330);
            LbStatusSefaz.Name = "LbStatusSefaz";
            LbStatusSefaz.Size = new Size(520, 60);
            LbStatusSefaz.TabIndex = 11;
            LbStatusSefaz.Text = "AGUARDANDO RESPOSTA DA SEFAZ";
            LbStatusSefaz.TextAlign = ContentAlignment.MiddleCenter;
            LbStatusSefaz.Visible = false;
            // 
            // FlowLegenda
            // 
            FlowLegenda.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            FlowLegenda.Location = new Point(9, 530);
            FlowLegenda.Name = "FlowLegenda";
            FlowLegenda.Size = new Size(700, 26);
            FlowLegenda.TabIndex = 4;
            FlowLegenda.WrapContents = false;
            // 
            // LbSelect
            // 
            LbSelect.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            LbSelect.Font = new Font("Segoe UI", 10.5F);
            LbSelect.Location = new Point(711, 530);
            LbSelect.Name = "LbSelect";
            LbSelect.Size = new Size(400, 26);
            LbSelect.TabIndex = 10;
            LbSelect.Text = "0 NOTAS";
            LbSelect.TextAlign = ContentAlignment.MiddleRight;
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
            TabelaTotais.Controls.Add(TxtTotal, 1, 1);
            TabelaTotais.Controls.Add(label12, 2, 0);
            TabelaTotais.Controls.Add(TxtAutorizadas, 2, 1);
            TabelaTotais.Controls.Add(label13, 3, 0);
            TabelaTotais.Controls.Add(TxtPendentes, 3, 1);
            TabelaTotais.Location = new Point(9, 558);
            TabelaTotais.Name = "TabelaTotais";
            TabelaTotais.RowCount = 2;
            TabelaTotais.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            TabelaTotais.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            TabelaTotais.Size = new Size(1102, 62);
            TabelaTotais.TabIndex = 5;
            // 
            // label10
            // 
            label10.Dock = DockStyle.Fill;
            label10.Font = new Font("Segoe UI", 9F);
            label10.ForeColor = Color.Silver;
            label10.Location = new Point(3, 0);
            label10.Name = "label10";
            label10.Size = new Size(269, 22);
            label10.TabIndex = 0;
            label10.Text = "NOTAS";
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
            TxtQtd.Size = new Size(269, 36);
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
            label11.Location = new Point(278, 0);
            label11.Name = "label11";
            label11.Size = new Size(269, 22);
            label11.TabIndex = 2;
            label11.Text = "VALOR TOTAL";
            label11.TextAlign = ContentAlignment.BottomLeft;
            // 
            // TxtTotal
            // 
            TxtTotal.BackColor = Color.FromArgb(32, 32, 32);
            TxtTotal.BorderStyle = BorderStyle.FixedSingle;
            TxtTotal.Dock = DockStyle.Fill;
            TxtTotal.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtTotal.ForeColor = Color.FromArgb(90, 230, 120);
            TxtTotal.Location = new Point(278, 25);
            TxtTotal.Name = "TxtTotal";
            TxtTotal.ReadOnly = true;
            TxtTotal.Size = new Size(269, 36);
            TxtTotal.TabIndex = 3;
            TxtTotal.TabStop = false;
            TxtTotal.Text = "0";
            TxtTotal.TextAlign = HorizontalAlignment.Center;
            // 
            // label12
            // 
            label12.Dock = DockStyle.Fill;
            label12.Font = new Font("Segoe UI", 9F);
            label12.ForeColor = Color.Silver;
            label12.Location = new Point(553, 0);
            label12.Name = "label12";
            label12.Size = new Size(269, 22);
            label12.TabIndex = 4;
            label12.Text = "AUTORIZADAS";
            label12.TextAlign = ContentAlignment.BottomLeft;
            // 
            // TxtAutorizadas
            // 
            TxtAutorizadas.BackColor = Color.FromArgb(32, 32, 32);
            TxtAutorizadas.BorderStyle = BorderStyle.FixedSingle;
            TxtAutorizadas.Dock = DockStyle.Fill;
            TxtAutorizadas.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtAutorizadas.ForeColor = Color.FromArgb(110, 220, 240);
            TxtAutorizadas.Location = new Point(553, 25);
            TxtAutorizadas.Name = "TxtAutorizadas";
            TxtAutorizadas.ReadOnly = true;
            TxtAutorizadas.Size = new Size(269, 36);
            TxtAutorizadas.TabIndex = 5;
            TxtAutorizadas.TabStop = false;
            TxtAutorizadas.Text = "0";
            TxtAutorizadas.TextAlign = HorizontalAlignment.Center;
            // 
            // label13
            // 
            label13.Dock = DockStyle.Fill;
            label13.Font = new Font("Segoe UI", 9F);
            label13.ForeColor = Color.Silver;
            label13.Location = new Point(828, 0);
            label13.Name = "label13";
            label13.Size = new Size(271, 22);
            label13.TabIndex = 6;
            label13.Text = "PENDENTES / COM ERRO";
            label13.TextAlign = ContentAlignment.BottomLeft;
            // 
            // TxtPendentes
            // 
            TxtPendentes.BackColor = Color.FromArgb(32, 32, 32);
            TxtPendentes.BorderStyle = BorderStyle.FixedSingle;
            TxtPendentes.Dock = DockStyle.Fill;
            TxtPendentes.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtPendentes.ForeColor = Color.FromArgb(255, 215, 90);
            TxtPendentes.Location = new Point(828, 25);
            TxtPendentes.Name = "TxtPendentes";
            TxtPendentes.ReadOnly = true;
            TxtPendentes.Size = new Size(271, 36);
            TxtPendentes.TabIndex = 7;
            TxtPendentes.TabStop = false;
            TxtPendentes.Text = "0";
            TxtPendentes.TextAlign = HorizontalAlignment.Center;
            // 
            // BtWhatsApp
            // 
            BtWhatsApp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            BtWhatsApp.FlatStyle = FlatStyle.Flat;
            BtWhatsApp.ForeColor = Color.White;
            BtWhatsApp.Image = Properties.Resources.whatsapp;
            BtWhatsApp.Location = new Point(509, 626);
            BtWhatsApp.Name = "BtWhatsApp";
            BtWhatsApp.Size = new Size(170, 40);
            BtWhatsApp.TabIndex = 8;
            BtWhatsApp.Text = "WHATSAPP ▾";
            BtWhatsApp.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtWhatsApp.UseVisualStyleBackColor = false;
            BtWhatsApp.Click += BtWhatsApp_Click;
            // 
            // BtMais
            // 
            BtMais.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            BtMais.FlatStyle = FlatStyle.Flat;
            BtMais.ForeColor = Color.White;
            BtMais.Location = new Point(685, 626);
            BtMais.Name = "BtMais";
            BtMais.Size = new Size(180, 40);
            BtMais.TabIndex = 9;
            BtMais.Text = "MAIS AÇÕES ▾";
            BtMais.UseVisualStyleBackColor = false;
            BtMais.Click += BtMais_Click;
            // 
            // MnWhatsCliente
            // 
            MnWhatsCliente.Image = Properties.Resources.cadastro_clientes;
            MnWhatsCliente.Name = "MnWhatsCliente";
            MnWhatsCliente.Size = new Size(169, 26);
            MnWhatsCliente.Text = "PRO CLIENTE";
            MnWhatsCliente.Click += DanfWatsAppToolStripMenuItem_ClickAsync;
            // 
            // MnWhatsMim
            // 
            MnWhatsMim.Image = Properties.Resources.Retornar48x48;
            MnWhatsMim.Name = "MnWhatsMim";
            MnWhatsMim.Size = new Size(169, 26);
            MnWhatsMim.Text = "PRA MIM";
            MnWhatsMim.Click += DanfWatsAppToolStripMenuItem_ClickAsync;
            // 
            // MenuWhats
            // 
            MenuWhats.ImageScalingSize = new Size(20, 20);
            MenuWhats.Items.AddRange(new ToolStripItem[] { MnWhatsCliente, MnWhatsMim });
            MenuWhats.Name = "MenuWhats";
            MenuWhats.Size = new Size(170, 56);
            // 
            // MnEmailCliente
            // 
            MnEmailCliente.Image = Properties.Resources.gmail;
            MnEmailCliente.Name = "MnEmailCliente";
            MnEmailCliente.Size = new Size(378, 26);
            MnEmailCliente.Text = "EMAIL PRO CLIENTE";
            MnEmailCliente.Click += EnviarEmailToolStripMenuItem_Click;
            // 
            // MnEmailMim
            // 
            MnEmailMim.Image = Properties.Resources.Retornar48x48;
            MnEmailMim.Name = "MnEmailMim";
            MnEmailMim.Size = new Size(378, 26);
            MnEmailMim.Text = "EMAIL PRA MIM";
            MnEmailMim.Click += EnviarMeuEmailToolStripMenuItem_Click;
            // 
            // MnMostrarPasta
            // 
            MnMostrarPasta.Image = Properties.Resources.Pasta;
            MnMostrarPasta.Name = "MnMostrarPasta";
            MnMostrarPasta.Size = new Size(378, 26);
            MnMostrarPasta.Text = "MOSTRAR XML NA PASTA";
            MnMostrarPasta.Click += AbrirXmlPastaToolStripMenuItem_Click;
            // 
            // MnAbrirXml
            // 
            MnAbrirXml.Name = "MnAbrirXml";
            MnAbrirXml.Size = new Size(378, 26);
            MnAbrirXml.Text = "ABRIR XML";
            MnAbrirXml.Click += AbrirXmlToolStripMenuItem_Click;
            // 
            // MnConsultarErro
            // 
            MnConsultarErro.Name = "MnConsultarErro";
            MnConsultarErro.Size = new Size(378, 26);
            MnConsultarErro.Text = "CONSULTAR ERRO NA INTERNET";
            MnConsultarErro.Click += ConsultaErroToolStripMenuItem_Click;
            // 
            // ENVIARNOTASPRACONToolStripMenuItem
            // 
            ENVIARNOTASPRACONToolStripMenuItem.Image = Properties.Resources.whatsapp;
            ENVIARNOTASPRACONToolStripMenuItem.Name = "ENVIARNOTASPRACONToolStripMenuItem";
            ENVIARNOTASPRACONToolStripMenuItem.Size = new Size(378, 26);
            ENVIARNOTASPRACONToolStripMenuItem.Text = "ENVIAR XML DA LISTA (ZIP) POR WHATSAPP";
            ENVIARNOTASPRACONToolStripMenuItem.Click += ENVIARNOTASPRACONToolStripMenuItem_Click;
            // 
            // MnExportar
            // 
            MnExportar.Image = Properties.Resources.exel_30x30;
            MnExportar.Name = "MnExportar";
            MnExportar.Size = new Size(378, 26);
            MnExportar.Text = "EXPORTAR LISTA (EXCEL / CSV)";
            MnExportar.Click += MnExportar_Click;
            // 
            // MnCancelar
            // 
            MnCancelar.Image = Properties.Resources.close;
            MnCancelar.Name = "MnCancelar";
            MnCancelar.Size = new Size(378, 26);
            MnCancelar.Text = "CANCELAR NF-e";
            MnCancelar.Click += CancelarNfeToolStripMenuItem_Click;
            // 
            // MenuMais
            // 
            MenuMais.ImageScalingSize = new Size(20, 20);
            MenuMais.Items.AddRange(new ToolStripItem[] { MnEmailCliente, MnEmailMim, MnMostrarPasta, MnAbrirXml, MnConsultarErro, ENVIARNOTASPRACONToolStripMenuItem, MnExportar, MnCancelar });
            MenuMais.Name = "MenuMais";
            MenuMais.Size = new Size(379, 212);
            // 
            // StatusEnvio
            // 
            StatusEnvio.HeaderText = "";
            StatusEnvio.Image = Properties.Resources.ImageVazia24x24;
            StatusEnvio.MinimumWidth = 6;
            StatusEnvio.Name = "StatusEnvio";
            StatusEnvio.ReadOnly = true;
            StatusEnvio.Resizable = DataGridViewTriState.False;
            StatusEnvio.Width = 30;
            // 
            // nNfe
            // 
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            nNfe.DefaultCellStyle = dataGridViewCellStyle1;
            nNfe.HeaderText = "Nº NF-e";
            nNfe.MinimumWidth = 6;
            nNfe.Name = "nNfe";
            nNfe.ReadOnly = true;
            nNfe.SortMode = DataGridViewColumnSortMode.NotSortable;
            nNfe.Width = 90;
            // 
            // Data
            // 
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            Data.DefaultCellStyle = dataGridViewCellStyle2;
            Data.HeaderText = "Emissão";
            Data.MinimumWidth = 6;
            Data.Name = "Data";
            Data.ReadOnly = true;
            Data.SortMode = DataGridViewColumnSortMode.NotSortable;
            Data.Width = 110;
            // 
            // Cliente
            // 
            Cliente.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Cliente.HeaderText = "Cliente";
            Cliente.MinimumWidth = 160;
            Cliente.Name = "Cliente";
            Cliente.ReadOnly = true;
            Cliente.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Emissor
            // 
            Emissor.HeaderText = "Emissor";
            Emissor.MinimumWidth = 6;
            Emissor.Name = "Emissor";
            Emissor.ReadOnly = true;
            Emissor.SortMode = DataGridViewColumnSortMode.NotSortable;
            Emissor.Width = 200;
            // 
            // VlNota
            // 
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.Format = "N2";
            VlNota.DefaultCellStyle = dataGridViewCellStyle3;
            VlNota.HeaderText = "Valor";
            VlNota.MinimumWidth = 6;
            VlNota.Name = "VlNota";
            VlNota.ReadOnly = true;
            VlNota.SortMode = DataGridViewColumnSortMode.NotSortable;
            VlNota.Width = 110;
            // 
            // Status
            // 
            Status.HeaderText = "Situação";
            Status.MinimumWidth = 6;
            Status.Name = "Status";
            Status.ReadOnly = true;
            Status.SortMode = DataGridViewColumnSortMode.NotSortable;
            Status.Width = 230;
            // 
            // CodVenda
            // 
            CodVenda.HeaderText = "Pedidos";
            CodVenda.MinimumWidth = 6;
            CodVenda.Name = "CodVenda";
            CodVenda.ReadOnly = true;
            CodVenda.SortMode = DataGridViewColumnSortMode.NotSortable;
            CodVenda.Visible = false;
            CodVenda.Width = 120;
            // 
            // Id
            // 
            Id.HeaderText = "Id";
            Id.MinimumWidth = 6;
            Id.Name = "Id";
            Id.ReadOnly = true;
            Id.SortMode = DataGridViewColumnSortMode.NotSortable;
            Id.Visible = false;
            Id.Width = 60;
            // 
            // ChaveNfe
            // 
            ChaveNfe.HeaderText = "ChaveNfe";
            ChaveNfe.MinimumWidth = 6;
            ChaveNfe.Name = "ChaveNfe";
            ChaveNfe.ReadOnly = true;
            ChaveNfe.SortMode = DataGridViewColumnSortMode.NotSortable;
            ChaveNfe.Visible = false;
            ChaveNfe.Width = 60;
            // 
            // CpfEmissor
            // 
            CpfEmissor.HeaderText = "CpfEmissor";
            CpfEmissor.MinimumWidth = 6;
            CpfEmissor.Name = "CpfEmissor";
            CpfEmissor.ReadOnly = true;
            CpfEmissor.SortMode = DataGridViewColumnSortMode.NotSortable;
            CpfEmissor.Visible = false;
            CpfEmissor.Width = 60;
            // 
            // IdUsuario
            // 
            IdUsuario.HeaderText = "IdUsuario";
            IdUsuario.MinimumWidth = 6;
            IdUsuario.Name = "IdUsuario";
            IdUsuario.ReadOnly = true;
            IdUsuario.SortMode = DataGridViewColumnSortMode.NotSortable;
            IdUsuario.Visible = false;
            IdUsuario.Width = 60;
            // 
            // GuidAtual
            // 
            GuidAtual.HeaderText = "GuidAtual";
            GuidAtual.MinimumWidth = 6;
            GuidAtual.Name = "GuidAtual";
            GuidAtual.ReadOnly = true;
            GuidAtual.SortMode = DataGridViewColumnSortMode.NotSortable;
            GuidAtual.Visible = false;
            GuidAtual.Width = 60;
            // 
            // Obs
            // 
            Obs.HeaderText = "Obs";
            Obs.MaxInputLength = 256;
            Obs.MinimumWidth = 6;
            Obs.Name = "Obs";
            Obs.ReadOnly = true;
            Obs.Width = 150;
            // 
            // RelatoriosNfe
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(14, 14, 14);
            ClientSize = new Size(1120, 672);
            Controls.Add(BtMais);
            Controls.Add(BtWhatsApp);
            Controls.Add(TabelaTotais);
            Controls.Add(LbSelect);
            Controls.Add(FlowLegenda);
            Controls.Add(LbStatusSefaz);
            Controls.Add(dataGridView1);
            Controls.Add(BtPesquisar);
            Controls.Add(PanelSituacao);
            Controls.Add(label9);
            Controls.Add(groupBox1);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MinimumSize = new Size(1000, 560);
            Name = "RelatoriosNfe";
            StartPosition = FormStartPosition.CenterScreen;
            Load += Nfe_Load;
            KeyDown += RelatoriosNfe_KeyDown;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            PanelSituacao.ResumeLayout(false);
            contextMenuStrip1.ResumeLayout(false);
            ((ISupportInitialize)dataGridView1).EndInit();
            TabelaTotais.ResumeLayout(false);
            TabelaTotais.PerformLayout();
            MenuWhats.ResumeLayout(false);
            MenuMais.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
