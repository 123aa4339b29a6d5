using System.Drawing;

namespace BrinoNor.TabCompra;

partial class EnviarPedidoWhatsApp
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
        this.components = new System.ComponentModel.Container();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
        this.panel1 = new System.Windows.Forms.Panel();
        this.dataGridView1 = new System.Windows.Forms.DataGridView();
        this.Status = new System.Windows.Forms.DataGridViewImageColumn();
        this.Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.Fornecedor = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.Quant = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.Produto = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.Preço = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.Numero = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.Numero2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.IdForn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.EnviarWhatsAppToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.LbTitulo = new System.Windows.Forms.Label();
        this.label1 = new System.Windows.Forms.Label();
        this.CmbRota = new System.Windows.Forms.ComboBox();
        this.label2 = new System.Windows.Forms.Label();
        this.PanelTurno = new System.Windows.Forms.Panel();
        this.CbManha = new System.Windows.Forms.CheckBox();
        this.CbTarde = new System.Windows.Forms.CheckBox();
        this.label3 = new System.Windows.Forms.Label();
        this.PanelDia = new System.Windows.Forms.Panel();
        this.RbDom = new System.Windows.Forms.RadioButton();
        this.RbSeg = new System.Windows.Forms.RadioButton();
        this.RbTer = new System.Windows.Forms.RadioButton();
        this.RbQua = new System.Windows.Forms.RadioButton();
        this.RbQui = new System.Windows.Forms.RadioButton();
        this.RbSex = new System.Windows.Forms.RadioButton();
        this.RbSab = new System.Windows.Forms.RadioButton();
        this.label4 = new System.Windows.Forms.Label();
        this.panel2 = new System.Windows.Forms.Panel();
        this.RbEnviarAgora = new System.Windows.Forms.RadioButton();
        this.RbAgendar = new System.Windows.Forms.RadioButton();
        this.DateTimerEnvio = new System.Windows.Forms.DateTimePicker();
        this.LbInfo = new System.Windows.Forms.Label();
        this.BtSair = new System.Windows.Forms.Button();
        this.BtEnviarWhatsApp = new System.Windows.Forms.Button();
        this.panel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
        this.contextMenuStrip1.SuspendLayout();
        this.PanelTurno.SuspendLayout();
        this.PanelDia.SuspendLayout();
        this.panel2.SuspendLayout();
        this.SuspendLayout();
        // 
        // panel1
        // 
        this.panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
        this.panel1.Controls.Add(this.dataGridView1);
        this.panel1.Controls.Add(this.LbTitulo);
        this.panel1.Controls.Add(this.label1);
        this.panel1.Controls.Add(this.CmbRota);
        this.panel1.Controls.Add(this.label2);
        this.panel1.Controls.Add(this.PanelTurno);
        this.panel1.Controls.Add(this.label3);
        this.panel1.Controls.Add(this.PanelDia);
        this.panel1.Controls.Add(this.label4);
        this.panel1.Controls.Add(this.panel2);
        this.panel1.Controls.Add(this.LbInfo);
        this.panel1.Controls.Add(this.BtSair);
        this.panel1.Controls.Add(this.BtEnviarWhatsApp);
        this.panel1.Location = new System.Drawing.Point(2, 2);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(1156, 666);
        this.panel1.TabIndex = 0;
        // 
        // dataGridView1
        // 
        this.dataGridView1.AllowUserToAddRows = false;
        this.dataGridView1.AllowUserToDeleteRows = false;
        this.dataGridView1.AllowUserToResizeRows = false;
        this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Status,
            this.Id,
            this.Fornecedor,
            this.Quant,
            this.Produto,
            this.Preço,
            this.Numero,
            this.Numero2,
            this.IdForn});
        this.dataGridView1.ContextMenuStrip = this.contextMenuStrip1;
        this.dataGridView1.Location = new System.Drawing.Point(10, 10);
        this.dataGridView1.Name = "dataGridView1";
        this.dataGridView1.RowHeadersVisible = false;
        this.dataGridView1.RowHeadersWidth = 45;
        this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        this.dataGridView1.Size = new System.Drawing.Size(822, 646);
        this.dataGridView1.TabIndex = 0;
        // 
        // Status
        // 
        this.Status.HeaderText = "S";
        this.Status.MinimumWidth = 6;
        this.Status.Name = "Status";
        this.Status.ReadOnly = true;
        this.Status.Resizable = System.Windows.Forms.DataGridViewTriState.False;
        this.Status.Width = 40;
        // 
        // Id
        // 
        this.Id.HeaderText = "Id";
        this.Id.MaxInputLength = 32;
        this.Id.MinimumWidth = 6;
        this.Id.Name = "Id";
        this.Id.ReadOnly = true;
        this.Id.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.Id.Visible = false;
        this.Id.Width = 60;
        // 
        // Fornecedor
        // 
        this.Fornecedor.HeaderText = "Fornecedor";
        this.Fornecedor.MaxInputLength = 128;
        this.Fornecedor.MinimumWidth = 6;
        this.Fornecedor.Name = "Fornecedor";
        this.Fornecedor.ReadOnly = true;
        this.Fornecedor.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.Fornecedor.Width = 280;
        // 
        // Quant
        // 
        dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
        this.Quant.DefaultCellStyle = dataGridViewCellStyle1;
        this.Quant.HeaderText = "Quant";
        this.Quant.MaxInputLength = 32;
        this.Quant.MinimumWidth = 6;
        this.Quant.Name = "Quant";
        this.Quant.ReadOnly = true;
        this.Quant.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.Quant.Width = 110;
        // 
        // Produto
        // 
        this.Produto.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
        this.Produto.HeaderText = "Produto";
        this.Produto.MaxInputLength = 128;
        this.Produto.MinimumWidth = 160;
        this.Produto.Name = "Produto";
        this.Produto.ReadOnly = true;
        this.Produto.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        // 
        // Preço
        // 
        dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
        this.Preço.DefaultCellStyle = dataGridViewCellStyle2;
        this.Preço.HeaderText = "Preço";
        this.Preço.MaxInputLength = 32;
        this.Preço.MinimumWidth = 6;
        this.Preço.Name = "Preço";
        this.Preço.ReadOnly = true;
        this.Preço.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.Preço.Width = 110;
        // 
        // Numero
        // 
        this.Numero.HeaderText = "Numero";
        this.Numero.MaxInputLength = 255;
        this.Numero.MinimumWidth = 6;
        this.Numero.Name = "Numero";
        this.Numero.ReadOnly = true;
        this.Numero.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.Numero.Visible = false;
        this.Numero.Width = 60;
        // 
        // Numero2
        // 
        this.Numero2.HeaderText = "Numero2";
        this.Numero2.MaxInputLength = 255;
        this.Numero2.MinimumWidth = 6;
        this.Numero2.Name = "Numero2";
        this.Numero2.ReadOnly = true;
        this.Numero2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.Numero2.Visible = false;
        this.Numero2.Width = 60;
        // 
        // IdForn
        // 
        this.IdForn.HeaderText = "IdForn";
        this.IdForn.MinimumWidth = 6;
        this.IdForn.Name = "IdForn";
        this.IdForn.ReadOnly = true;
        this.IdForn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.IdForn.Visible = false;
        this.IdForn.Width = 60;
        // 
        // contextMenuStrip1
        // 
        this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
        this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.EnviarWhatsAppToolStripMenuItem});
        this.contextMenuStrip1.Name = "contextMenuStrip1";
        this.contextMenuStrip1.Size = new System.Drawing.Size(214, 30);
        // 
        // EnviarWhatsAppToolStripMenuItem
        // 
        this.EnviarWhatsAppToolStripMenuItem.Image = global::BrinoNor.Properties.Resources.whatsapp;
        this.EnviarWhatsAppToolStripMenuItem.Name = "EnviarWhatsAppToolStripMenuItem";
        this.EnviarWhatsAppToolStripMenuItem.Size = new System.Drawing.Size(213, 26);
        this.EnviarWhatsAppToolStripMenuItem.Text = "ENVIAR WHATSAPP";
        this.EnviarWhatsAppToolStripMenuItem.Click += new System.EventHandler(this.EnviarWhatsAppToolStripMenuItem_Click);
        // 
        // LbTitulo
        // 
        this.LbTitulo.AutoSize = true;
        this.LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
        this.LbTitulo.ForeColor = System.Drawing.Color.White;
        this.LbTitulo.Location = new System.Drawing.Point(846, 10);
        this.LbTitulo.Name = "LbTitulo";
        this.LbTitulo.Size = new System.Drawing.Size(213, 32);
        this.LbTitulo.TabIndex = 1;
        this.LbTitulo.Text = "ENVIAR PEDIDOS";
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.label1.ForeColor = System.Drawing.Color.Silver;
        this.label1.Location = new System.Drawing.Point(846, 47);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(45, 20);
        this.label1.TabIndex = 2;
        this.label1.Text = "ROTA";
        // 
        // CmbRota
        // 
        this.CmbRota.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.CmbRota.Font = new System.Drawing.Font("Segoe UI", 12F);
        this.CmbRota.FormattingEnabled = true;
        this.CmbRota.Location = new System.Drawing.Point(846, 70);
        this.CmbRota.Name = "CmbRota";
        this.CmbRota.Size = new System.Drawing.Size(300, 36);
        this.CmbRota.TabIndex = 1;
        this.CmbRota.SelectedIndexChanged += new System.EventHandler(this.CmbRota_SelectedIndexChanged);
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.label2.ForeColor = System.Drawing.Color.Silver;
        this.label2.Location = new System.Drawing.Point(846, 115);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(58, 20);
        this.label2.TabIndex = 3;
        this.label2.Text = "TURNO";
        // 
        // PanelTurno
        // 
        this.PanelTurno.Controls.Add(this.CbManha);
        this.PanelTurno.Controls.Add(this.CbTarde);
        this.PanelTurno.Location = new System.Drawing.Point(846, 136);
        this.PanelTurno.Name = "PanelTurno";
        this.PanelTurno.Size = new System.Drawing.Size(300, 40);
        this.PanelTurno.TabIndex = 2;
        // 
        // CbManha
        // 
        this.CbManha.Appearance = System.Windows.Forms.Appearance.Button;
        this.CbManha.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        this.CbManha.FlatAppearance.BorderSize = 0;
        this.CbManha.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
        this.CbManha.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.CbManha.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
        this.CbManha.ForeColor = System.Drawing.Color.White;
        this.CbManha.Location = new System.Drawing.Point(0, 2);
        this.CbManha.Name = "CbManha";
        this.CbManha.Size = new System.Drawing.Size(148, 36);
        this.CbManha.TabIndex = 0;
        this.CbManha.Text = "MANHÃ";
        this.CbManha.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.CbManha.UseVisualStyleBackColor = false;
        // 
        // CbTarde
        // 
        this.CbTarde.Appearance = System.Windows.Forms.Appearance.Button;
        this.CbTarde.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        this.CbTarde.FlatAppearance.BorderSize = 0;
        this.CbTarde.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
        this.CbTarde.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.CbTarde.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
        this.CbTarde.ForeColor = System.Drawing.Color.White;
        this.CbTarde.Location = new System.Drawing.Point(152, 2);
        this.CbTarde.Name = "CbTarde";
        this.CbTarde.Size = new System.Drawing.Size(148, 36);
        this.CbTarde.TabIndex = 1;
        this.CbTarde.Text = "TARDE";
        this.CbTarde.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.CbTarde.UseVisualStyleBackColor = false;
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.label3.ForeColor = System.Drawing.Color.Silver;
        this.label3.Location = new System.Drawing.Point(846, 179);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(34, 20);
        this.label3.TabIndex = 4;
        this.label3.Text = "DIA";
        // 
        // PanelDia
        // 
        this.PanelDia.Controls.Add(this.RbDom);
        this.PanelDia.Controls.Add(this.RbSeg);
        this.PanelDia.Controls.Add(this.RbTer);
        this.PanelDia.Controls.Add(this.RbQua);
        this.PanelDia.Controls.Add(this.RbQui);
        this.PanelDia.Controls.Add(this.RbSex);
        this.PanelDia.Controls.Add(this.RbSab);
        this.PanelDia.Location = new System.Drawing.Point(846, 204);
        this.PanelDia.Name = "PanelDia";
        this.PanelDia.Size = new System.Drawing.Size(300, 156);
        this.PanelDia.TabIndex = 3;
        // 
        // RbDom
        // 
        this.RbDom.Appearance = System.Windows.Forms.Appearance.Button;
        this.RbDom.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        this.RbDom.FlatAppearance.BorderSize = 0;
        this.RbDom.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
        this.RbDom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.RbDom.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
        this.RbDom.ForeColor = System.Drawing.Color.White;
        this.RbDom.Location = new System.Drawing.Point(0, 2);
        this.RbDom.Name = "RbDom";
        this.RbDom.Size = new System.Drawing.Size(148, 34);
        this.RbDom.TabIndex = 0;
        this.RbDom.Text = "DOMINGO";
        this.RbDom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.RbDom.UseVisualStyleBackColor = false;
        // 
        // RbSeg
        // 
        this.RbSeg.Appearance = System.Windows.Forms.Appearance.Button;
        this.RbSeg.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        this.RbSeg.FlatAppearance.BorderSize = 0;
        this.RbSeg.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
        this.RbSeg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.RbSeg.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
        this.RbSeg.ForeColor = System.Drawing.Color.White;
        this.RbSeg.Location = new System.Drawing.Point(152, 2);
        this.RbSeg.Name = "RbSeg";
        this.RbSeg.Size = new System.Drawing.Size(148, 34);
        this.RbSeg.TabIndex = 1;
        this.RbSeg.Text = "SEGUNDA";
        this.RbSeg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.RbSeg.UseVisualStyleBackColor = false;
        // 
        // RbTer
        // 
        this.RbTer.Appearance = System.Windows.Forms.Appearance.Button;
        this.RbTer.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        this.RbTer.FlatAppearance.BorderSize = 0;
        this.RbTer.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
        this.RbTer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.RbTer.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
        this.RbTer.ForeColor = System.Drawing.Color.White;
        this.RbTer.Location = new System.Drawing.Point(0, 40);
        this.RbTer.Name = "RbTer";
        this.RbTer.Size = new System.Drawing.Size(148, 34);
        this.RbTer.TabIndex = 2;
        this.RbTer.Text = "TERÇA";
        this.RbTer.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.RbTer.UseVisualStyleBackColor = false;
        // 
        // RbQua
        // 
        this.RbQua.Appearance = System.Windows.Forms.Appearance.Button;
        this.RbQua.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        this.RbQua.FlatAppearance.BorderSize = 0;
        this.RbQua.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
        this.RbQua.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.RbQua.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
        this.RbQua.ForeColor = System.Drawing.Color.White;
        this.RbQua.Location = new System.Drawing.Point(152, 40);
        this.RbQua.Name = "RbQua";
        this.RbQua.Size = new System.Drawing.Size(148, 34);
        this.RbQua.TabIndex = 3;
        this.RbQua.Text = "QUARTA";
        this.RbQua.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.RbQua.UseVisualStyleBackColor = false;
        // 
        // RbQui
        // 
        this.RbQui.Appearance = System.Windows.Forms.Appearance.Button;
        this.RbQui.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        this.RbQui.FlatAppearance.BorderSize = 0;
        this.RbQui.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
        this.RbQui.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.RbQui.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
        this.RbQui.ForeColor = System.Drawing.Color.White;
        this.RbQui.Location = new System.Drawing.Point(0, 78);
        this.RbQui.Name = "RbQui";
        this.RbQui.Size = new System.Drawing.Size(148, 34);
        this.RbQui.TabIndex = 4;
        this.RbQui.Text = "QUINTA";
        this.RbQui.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.RbQui.UseVisualStyleBackColor = false;
        // 
        // RbSex
        // 
        this.RbSex.Appearance = System.Windows.Forms.Appearance.Button;
        this.RbSex.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        this.RbSex.FlatAppearance.BorderSize = 0;
        this.RbSex.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
        this.RbSex.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.RbSex.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
        this.RbSex.ForeColor = System.Drawing.Color.White;
        this.RbSex.Location = new System.Drawing.Point(152, 78);
        this.RbSex.Name = "RbSex";
        this.RbSex.Size = new System.Drawing.Size(148, 34);
        this.RbSex.TabIndex = 5;
        this.RbSex.Text = "SEXTA";
        this.RbSex.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.RbSex.UseVisualStyleBackColor = false;
        // 
        // RbSab
        // 
        this.RbSab.Appearance = System.Windows.Forms.Appearance.Button;
        this.RbSab.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        this.RbSab.FlatAppearance.BorderSize = 0;
        this.RbSab.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
        this.RbSab.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.RbSab.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
        this.RbSab.ForeColor = System.Drawing.Color.White;
        this.RbSab.Location = new System.Drawing.Point(0, 116);
        this.RbSab.Name = "RbSab";
        this.RbSab.Size = new System.Drawing.Size(148, 34);
        this.RbSab.TabIndex = 6;
        this.RbSab.Text = "SÁBADO";
        this.RbSab.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.RbSab.UseVisualStyleBackColor = false;
        // 
        // label4
        // 
        this.label4.AutoSize = true;
        this.label4.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.label4.ForeColor = System.Drawing.Color.Silver;
        this.label4.Location = new System.Drawing.Point(846, 365);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(52, 20);
        this.label4.TabIndex = 5;
        this.label4.Text = "ENVIO";
        // 
        // panel2
        // 
        this.panel2.Controls.Add(this.RbEnviarAgora);
        this.panel2.Controls.Add(this.RbAgendar);
        this.panel2.Controls.Add(this.DateTimerEnvio);
        this.panel2.Location = new System.Drawing.Point(846, 388);
        this.panel2.Name = "panel2";
        this.panel2.Size = new System.Drawing.Size(300, 82);
        this.panel2.TabIndex = 4;
        // 
        // RbEnviarAgora
        // 
        this.RbEnviarAgora.Appearance = System.Windows.Forms.Appearance.Button;
        this.RbEnviarAgora.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        this.RbEnviarAgora.Checked = true;
        this.RbEnviarAgora.FlatAppearance.BorderSize = 0;
        this.RbEnviarAgora.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
        this.RbEnviarAgora.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.RbEnviarAgora.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
        this.RbEnviarAgora.ForeColor = System.Drawing.Color.White;
        this.RbEnviarAgora.Location = new System.Drawing.Point(0, 2);
        this.RbEnviarAgora.Name = "RbEnviarAgora";
        this.RbEnviarAgora.Size = new System.Drawing.Size(148, 36);
        this.RbEnviarAgora.TabIndex = 0;
        this.RbEnviarAgora.TabStop = true;
        this.RbEnviarAgora.Text = "ENVIAR AGORA";
        this.RbEnviarAgora.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.RbEnviarAgora.UseVisualStyleBackColor = false;
        // 
        // RbAgendar
        // 
        this.RbAgendar.Appearance = System.Windows.Forms.Appearance.Button;
        this.RbAgendar.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        this.RbAgendar.FlatAppearance.BorderSize = 0;
        this.RbAgendar.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
        this.RbAgendar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.RbAgendar.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
        this.RbAgendar.ForeColor = System.Drawing.Color.White;
        this.RbAgendar.Location = new System.Drawing.Point(152, 2);
        this.RbAgendar.Name = "RbAgendar";
        this.RbAgendar.Size = new System.Drawing.Size(148, 36);
        this.RbAgendar.TabIndex = 1;
        this.RbAgendar.Text = "AGENDAR";
        this.RbAgendar.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.RbAgendar.UseVisualStyleBackColor = false;
        this.RbAgendar.CheckedChanged += new System.EventHandler(this.RbAgendar_CheckedChanged);
        // 
        // DateTimerEnvio
        // 
        this.DateTimerEnvio.Enabled = false;
        this.DateTimerEnvio.Font = new System.Drawing.Font("Segoe UI", 12F);
        this.DateTimerEnvio.Format = System.Windows.Forms.DateTimePickerFormat.Time;
        this.DateTimerEnvio.Location = new System.Drawing.Point(0, 44);
        this.DateTimerEnvio.Name = "DateTimerEnvio";
        this.DateTimerEnvio.Size = new System.Drawing.Size(300, 34);
        this.DateTimerEnvio.TabIndex = 2;
        // 
        // LbInfo
        // 
        this.LbInfo.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.LbInfo.ForeColor = System.Drawing.Color.Gray;
        this.LbInfo.Location = new System.Drawing.Point(848, 480);
        this.LbInfo.Name = "LbInfo";
        this.LbInfo.Size = new System.Drawing.Size(298, 100);
        this.LbInfo.TabIndex = 6;
        this.LbInfo.Text = "A lista mostra o pedido de cada fornecedor para a rota, o turno e o dia escolhido" +
    "s. Botão direito na lista: enviar só os selecionados.";
        // 
        // BtSair
        // 
        this.BtSair.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.BtSair.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
        this.BtSair.ForeColor = System.Drawing.Color.White;
        this.BtSair.Location = new System.Drawing.Point(846, 606);
        this.BtSair.Name = "BtSair";
        this.BtSair.Size = new System.Drawing.Size(140, 48);
        this.BtSair.TabIndex = 5;
        this.BtSair.Text = "SAIR";
        this.BtSair.UseVisualStyleBackColor = false;
        this.BtSair.Click += new System.EventHandler(this.BtSair_Click);
        // 
        // BtEnviarWhatsApp
        // 
        this.BtEnviarWhatsApp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.BtEnviarWhatsApp.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
        this.BtEnviarWhatsApp.ForeColor = System.Drawing.Color.White;
        this.BtEnviarWhatsApp.Location = new System.Drawing.Point(992, 606);
        this.BtEnviarWhatsApp.Name = "BtEnviarWhatsApp";
        this.BtEnviarWhatsApp.Size = new System.Drawing.Size(154, 48);
        this.BtEnviarWhatsApp.TabIndex = 6;
        this.BtEnviarWhatsApp.Text = "ENVIAR TODOS";
        this.BtEnviarWhatsApp.UseVisualStyleBackColor = false;
        this.BtEnviarWhatsApp.Click += new System.EventHandler(this.BtEnviarWhatsApp_Click);
        // 
        // EnviarPedidoWhatsApp
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
        this.ClientSize = new System.Drawing.Size(1160, 670);
        this.Controls.Add(this.panel1);
        this.Font = new System.Drawing.Font("Segoe UI", 10F);
        this.ForeColor = System.Drawing.Color.White;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.KeyPreview = true;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "EnviarPedidoWhatsApp";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Load += new System.EventHandler(this.EnviarPedidoWhatsApp_Load);
        this.panel1.ResumeLayout(false);
        this.panel1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
        this.contextMenuStrip1.ResumeLayout(false);
        this.PanelTurno.ResumeLayout(false);
        this.PanelDia.ResumeLayout(false);
        this.panel2.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.DataGridViewImageColumn Status;
    private System.Windows.Forms.DataGridViewTextBoxColumn Id;
    private System.Windows.Forms.DataGridViewTextBoxColumn Fornecedor;
    private System.Windows.Forms.DataGridViewTextBoxColumn Quant;
    private System.Windows.Forms.DataGridViewTextBoxColumn Produto;
    private System.Windows.Forms.DataGridViewTextBoxColumn Preço;
    private System.Windows.Forms.DataGridViewTextBoxColumn Numero;
    private System.Windows.Forms.DataGridViewTextBoxColumn Numero2;
    private System.Windows.Forms.DataGridViewTextBoxColumn IdForn;
    private System.Windows.Forms.ToolStripMenuItem EnviarWhatsAppToolStripMenuItem;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
    private System.Windows.Forms.DataGridView dataGridView1;
    private Label LbTitulo;
    private Label label1;
    private ComboBox CmbRota;
    private Label label2;
    private Panel PanelTurno;
    private CheckBox CbManha;
    private CheckBox CbTarde;
    private Label label3;
    private Panel PanelDia;
    private RadioButton RbDom;
    private RadioButton RbSeg;
    private RadioButton RbTer;
    private RadioButton RbQua;
    private RadioButton RbQui;
    private RadioButton RbSex;
    private RadioButton RbSab;
    private Label label4;
    private Panel panel2;
    private RadioButton RbEnviarAgora;
    private RadioButton RbAgendar;
    private DateTimePicker DateTimerEnvio;
    private Label LbInfo;
    private Button BtSair;
    private Button BtEnviarWhatsApp;
}
