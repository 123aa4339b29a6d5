namespace BrinoNor.AcertosMensais;

partial class Produtos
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
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
        panelPrincipal = new System.Windows.Forms.Panel();
        LbTitulo = new System.Windows.Forms.Label();
        LbSub = new System.Windows.Forms.Label();
        label1 = new System.Windows.Forms.Label();
        TxtProd = new System.Windows.Forms.TextBox();
        CbEspacoEntreDatas = new System.Windows.Forms.CheckBox();
        dataGridView1 = new System.Windows.Forms.DataGridView();
        Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
        CodProd = new System.Windows.Forms.DataGridViewTextBoxColumn();
        CodCompra = new System.Windows.Forms.DataGridViewTextBoxColumn();
        Data = new System.Windows.Forms.DataGridViewTextBoxColumn();
        Quant = new System.Windows.Forms.DataGridViewTextBoxColumn();
        Unidade = new System.Windows.Forms.DataGridViewTextBoxColumn();
        Produto = new System.Windows.Forms.DataGridViewTextBoxColumn();
        Preço = new System.Windows.Forms.DataGridViewTextBoxColumn();
        SubTotal = new System.Windows.Forms.DataGridViewTextBoxColumn();
        contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
        MenuTituloPreco = new System.Windows.Forms.ToolStripMenuItem();
        ToolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
        PanelVolumes = new System.Windows.Forms.Panel();
        LbTitVolumes = new System.Windows.Forms.Label();
        LbVolumes = new System.Windows.Forms.Label();
        PanelTotal = new System.Windows.Forms.Panel();
        LbTitTotal = new System.Windows.Forms.Label();
        LbTotal = new System.Windows.Forms.Label();
        LbDica = new System.Windows.Forms.Label();
        BtCancelar = new System.Windows.Forms.Button();
        BtSalvar = new System.Windows.Forms.Button();
        panelPrincipal.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
        contextMenuStrip1.SuspendLayout();
        PanelVolumes.SuspendLayout();
        PanelTotal.SuspendLayout();
        SuspendLayout();
        // 
        // panelPrincipal
        // 
        panelPrincipal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        panelPrincipal.BackColor = System.Drawing.Color.FromArgb(14, 14, 14);
        panelPrincipal.Controls.Add(LbTitulo);
        panelPrincipal.Controls.Add(LbSub);
        panelPrincipal.Controls.Add(label1);
        panelPrincipal.Controls.Add(TxtProd);
        panelPrincipal.Controls.Add(CbEspacoEntreDatas);
        panelPrincipal.Controls.Add(dataGridView1);
        panelPrincipal.Controls.Add(PanelVolumes);
        panelPrincipal.Controls.Add(PanelTotal);
        panelPrincipal.Controls.Add(LbDica);
        panelPrincipal.Controls.Add(BtCancelar);
        panelPrincipal.Controls.Add(BtSalvar);
        panelPrincipal.Location = new System.Drawing.Point(2, 3);
        panelPrincipal.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        panelPrincipal.Name = "panelPrincipal";
        panelPrincipal.Size = new System.Drawing.Size(1253, 901);
        panelPrincipal.TabIndex = 0;
        // 
        // LbTitulo
        // 
        LbTitulo.AutoSize = true;
        LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
        LbTitulo.ForeColor = System.Drawing.Color.White;
        LbTitulo.Location = new System.Drawing.Point(16, 13);
        LbTitulo.Name = "LbTitulo";
        LbTitulo.Size = new System.Drawing.Size(241, 32);
        LbTitulo.TabIndex = 0;
        LbTitulo.Text = "PRODUTOS DO MÊS";
        // 
        // LbSub
        // 
        LbSub.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        LbSub.AutoEllipsis = true;
        LbSub.Font = new System.Drawing.Font("Segoe UI", 10F);
        LbSub.ForeColor = System.Drawing.Color.Silver;
        LbSub.Location = new System.Drawing.Point(18, 53);
        LbSub.Name = "LbSub";
        LbSub.Size = new System.Drawing.Size(731, 27);
        LbSub.TabIndex = 1;
        LbSub.Text = "FORNECEDOR";
        // 
        // label1
        // 
        label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        label1.AutoSize = true;
        label1.Font = new System.Drawing.Font("Segoe UI", 9F);
        label1.ForeColor = System.Drawing.Color.Silver;
        label1.Location = new System.Drawing.Point(773, 13);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(166, 20);
        label1.TabIndex = 2;
        label1.Text = "FILTRAR PRODUTO  [F3]";
        // 
        // TxtProd
        // 
        TxtProd.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        TxtProd.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        TxtProd.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
        TxtProd.Font = new System.Drawing.Font("Segoe UI", 12F);
        TxtProd.Location = new System.Drawing.Point(773, 40);
        TxtProd.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        TxtProd.Name = "TxtProd";
        TxtProd.PlaceholderText = "TODOS";
        TxtProd.Size = new System.Drawing.Size(285, 34);
        TxtProd.TabIndex = 0;
        // 
        // CbEspacoEntreDatas
        // 
        CbEspacoEntreDatas.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        CbEspacoEntreDatas.Appearance = System.Windows.Forms.Appearance.Button;
        CbEspacoEntreDatas.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        CbEspacoEntreDatas.Checked = true;
        CbEspacoEntreDatas.CheckState = System.Windows.Forms.CheckState.Checked;
        CbEspacoEntreDatas.Cursor = System.Windows.Forms.Cursors.Hand;
        CbEspacoEntreDatas.FlatAppearance.BorderSize = 0;
        CbEspacoEntreDatas.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
        CbEspacoEntreDatas.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        CbEspacoEntreDatas.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        CbEspacoEntreDatas.ForeColor = System.Drawing.Color.White;
        CbEspacoEntreDatas.Location = new System.Drawing.Point(1070, 37);
        CbEspacoEntreDatas.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        CbEspacoEntreDatas.Name = "CbEspacoEntreDatas";
        CbEspacoEntreDatas.Size = new System.Drawing.Size(167, 43);
        CbEspacoEntreDatas.TabIndex = 3;
        CbEspacoEntreDatas.TabStop = false;
        CbEspacoEntreDatas.Text = "SEPARAR POR DATA";
        CbEspacoEntreDatas.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        CbEspacoEntreDatas.UseVisualStyleBackColor = false;
        CbEspacoEntreDatas.CheckedChanged += CbEspacoEntreDatas_CheckedChanged;
        // 
        // dataGridView1
        // 
        dataGridView1.AllowUserToAddRows = false;
        dataGridView1.AllowUserToDeleteRows = false;
        dataGridView1.AllowUserToResizeRows = false;
        dataGridView1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
        dataGridView1.BackgroundColor = System.Drawing.Color.FromArgb(28, 28, 28);
        dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
        dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
        dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(40, 40, 40);
        dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
        dataGridViewCellStyle1.ForeColor = System.Drawing.Color.White;
        dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(40, 40, 40);
        dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.White;
        dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
        dataGridView1.ColumnHeadersHeight = 34;
        dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Id, CodProd, CodCompra, Data, Quant, Unidade, Produto, Preço, SubTotal });
        dataGridView1.ContextMenuStrip = contextMenuStrip1;
        dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
        dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 10.5F);
        dataGridViewCellStyle2.ForeColor = System.Drawing.Color.White;
        dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(30, 110, 200);
        dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.White;
        dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        dataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
        dataGridView1.EnableHeadersVisualStyles = false;
        dataGridView1.GridColor = System.Drawing.Color.FromArgb(210, 210, 210);
        dataGridView1.Location = new System.Drawing.Point(16, 93);
        dataGridView1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        dataGridView1.Name = "dataGridView1";
        dataGridView1.RowHeadersVisible = false;
        dataGridView1.RowHeadersWidth = 51;
        dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
        dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
        dataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle3;
        dataGridView1.RowTemplate.Height = 28;
        dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
        dataGridView1.Size = new System.Drawing.Size(1221, 693);
        dataGridView1.TabIndex = 4;
        dataGridView1.TabStop = false;
        dataGridView1.CellValueChanged += DataGridView1_CellValueChanged;
        dataGridView1.DataError += DataGridView1_DataError;
        dataGridView1.KeyDown += DataGridView1_KeyDown;
        // 
        // Id
        // 
        Id.FillWeight = 10F;
        Id.HeaderText = "Id";
        Id.MinimumWidth = 6;
        Id.Name = "Id";
        Id.ReadOnly = true;
        Id.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        Id.Visible = false;
        // 
        // CodProd
        // 
        CodProd.FillWeight = 10F;
        CodProd.HeaderText = "CodProd";
        CodProd.MinimumWidth = 6;
        CodProd.Name = "CodProd";
        CodProd.ReadOnly = true;
        CodProd.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        CodProd.Visible = false;
        // 
        // CodCompra
        // 
        dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
        CodCompra.DefaultCellStyle = dataGridViewCellStyle4;
        CodCompra.FillWeight = 8F;
        CodCompra.HeaderText = "Pedido";
        CodCompra.MinimumWidth = 60;
        CodCompra.Name = "CodCompra";
        CodCompra.ReadOnly = true;
        CodCompra.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        // 
        // Data
        // 
        dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
        Data.DefaultCellStyle = dataGridViewCellStyle5;
        Data.FillWeight = 8F;
        Data.HeaderText = "Data";
        Data.MinimumWidth = 60;
        Data.Name = "Data";
        Data.ReadOnly = true;
        Data.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        // 
        // Quant
        // 
        dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
        dataGridViewCellStyle6.Format = "0.###";
        Quant.DefaultCellStyle = dataGridViewCellStyle6;
        Quant.FillWeight = 9F;
        Quant.HeaderText = "Quant";
        Quant.MinimumWidth = 60;
        Quant.Name = "Quant";
        Quant.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        // 
        // Unidade
        // 
        dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
        Unidade.DefaultCellStyle = dataGridViewCellStyle7;
        Unidade.FillWeight = 6F;
        Unidade.HeaderText = "UN";
        Unidade.MinimumWidth = 60;
        Unidade.Name = "Unidade";
        Unidade.ReadOnly = true;
        Unidade.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        // 
        // Produto
        // 
        Produto.FillWeight = 40F;
        Produto.HeaderText = "Produto";
        Produto.MinimumWidth = 100;
        Produto.Name = "Produto";
        Produto.ReadOnly = true;
        Produto.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        // 
        // Preço
        // 
        dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle8.Format = "N2";
        Preço.DefaultCellStyle = dataGridViewCellStyle8;
        Preço.FillWeight = 11F;
        Preço.HeaderText = "Preço (R$)";
        Preço.MinimumWidth = 80;
        Preço.Name = "Preço";
        Preço.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        // 
        // SubTotal
        // 
        dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle9.Font = new System.Drawing.Font("Segoe UI", 10.5F, System.Drawing.FontStyle.Bold);
        dataGridViewCellStyle9.Format = "N2";
        SubTotal.DefaultCellStyle = dataGridViewCellStyle9;
        SubTotal.FillWeight = 12F;
        SubTotal.HeaderText = "SubTotal (R$)";
        SubTotal.MinimumWidth = 80;
        SubTotal.Name = "SubTotal";
        SubTotal.ReadOnly = true;
        SubTotal.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        // 
        // contextMenuStrip1
        // 
        contextMenuStrip1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
        contextMenuStrip1.Font = new System.Drawing.Font("Segoe UI", 10.5F);
        contextMenuStrip1.ForeColor = System.Drawing.Color.White;
        contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
        contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { MenuTituloPreco, ToolStripTextBox1 });
        contextMenuStrip1.Name = "contextMenuStrip1";
        contextMenuStrip1.ShowImageMargin = false;
        contextMenuStrip1.Size = new System.Drawing.Size(413, 68);
        // 
        // MenuTituloPreco
        // 
        MenuTituloPreco.Enabled = false;
        MenuTituloPreco.ForeColor = System.Drawing.Color.Silver;
        MenuTituloPreco.Name = "MenuTituloPreco";
        MenuTituloPreco.Size = new System.Drawing.Size(412, 30);
        MenuTituloPreco.Text = "NOVO PREÇO DAS LINHAS SELECIONADAS:";
        // 
        // ToolStripTextBox1
        // 
        ToolStripTextBox1.BackColor = System.Drawing.Color.White;
        ToolStripTextBox1.Font = new System.Drawing.Font("Segoe UI", 11F);
        ToolStripTextBox1.Name = "ToolStripTextBox1";
        ToolStripTextBox1.Size = new System.Drawing.Size(160, 32);
        ToolStripTextBox1.KeyDown += ToolStripTextBox1_KeyDown;
        // 
        // PanelVolumes
        // 
        PanelVolumes.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        PanelVolumes.BackColor = System.Drawing.Color.FromArgb(32, 32, 32);
        PanelVolumes.Controls.Add(LbTitVolumes);
        PanelVolumes.Controls.Add(LbVolumes);
        PanelVolumes.Location = new System.Drawing.Point(16, 800);
        PanelVolumes.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        PanelVolumes.Name = "PanelVolumes";
        PanelVolumes.Size = new System.Drawing.Size(183, 83);
        PanelVolumes.TabIndex = 5;
        // 
        // LbTitVolumes
        // 
        LbTitVolumes.AutoSize = true;
        LbTitVolumes.Font = new System.Drawing.Font("Segoe UI", 8.5F);
        LbTitVolumes.ForeColor = System.Drawing.Color.Silver;
        LbTitVolumes.Location = new System.Drawing.Point(11, 8);
        LbTitVolumes.Name = "LbTitVolumes";
        LbTitVolumes.Size = new System.Drawing.Size(75, 20);
        LbTitVolumes.TabIndex = 0;
        LbTitVolumes.Text = "VOLUMES";
        // 
        // LbVolumes
        // 
        LbVolumes.AutoEllipsis = true;
        LbVolumes.Font = new System.Drawing.Font("Segoe UI", 15F, System.Drawing.FontStyle.Bold);
        LbVolumes.ForeColor = System.Drawing.Color.White;
        LbVolumes.Location = new System.Drawing.Point(9, 32);
        LbVolumes.Name = "LbVolumes";
        LbVolumes.Size = new System.Drawing.Size(167, 43);
        LbVolumes.TabIndex = 1;
        LbVolumes.Text = "0";
        // 
        // PanelTotal
        // 
        PanelTotal.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        PanelTotal.BackColor = System.Drawing.Color.FromArgb(32, 32, 32);
        PanelTotal.Controls.Add(LbTitTotal);
        PanelTotal.Controls.Add(LbTotal);
        PanelTotal.Location = new System.Drawing.Point(210, 800);
        PanelTotal.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        PanelTotal.Name = "PanelTotal";
        PanelTotal.Size = new System.Drawing.Size(251, 83);
        PanelTotal.TabIndex = 6;
        // 
        // LbTitTotal
        // 
        LbTitTotal.AutoSize = true;
        LbTitTotal.Font = new System.Drawing.Font("Segoe UI", 8.5F);
        LbTitTotal.ForeColor = System.Drawing.Color.Silver;
        LbTitTotal.Location = new System.Drawing.Point(11, 8);
        LbTitTotal.Name = "LbTitTotal";
        LbTitTotal.Size = new System.Drawing.Size(50, 20);
        LbTitTotal.TabIndex = 0;
        LbTitTotal.Text = "TOTAL";
        // 
        // LbTotal
        // 
        LbTotal.AutoEllipsis = true;
        LbTotal.Font = new System.Drawing.Font("Segoe UI", 15F, System.Drawing.FontStyle.Bold);
        LbTotal.ForeColor = System.Drawing.Color.FromArgb(90, 230, 120);
        LbTotal.Location = new System.Drawing.Point(9, 32);
        LbTotal.Name = "LbTotal";
        LbTotal.Size = new System.Drawing.Size(235, 43);
        LbTotal.TabIndex = 1;
        LbTotal.Text = "0";
        // 
        // LbDica
        // 
        LbDica.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        LbDica.AutoEllipsis = true;
        LbDica.Font = new System.Drawing.Font("Segoe UI", 8.5F);
        LbDica.ForeColor = System.Drawing.Color.Gray;
        LbDica.Location = new System.Drawing.Point(475, 800);
        LbDica.Name = "LbDica";
        LbDica.Size = new System.Drawing.Size(434, 83);
        LbDica.TabIndex = 7;
        LbDica.Text = "F2 ou digitar: alterar quant./preço  •  Delete: excluir\r\nBotão direito: preço das selecionadas  •  Grava só ao SALVAR";
        LbDica.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // BtCancelar
        // 
        BtCancelar.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        BtCancelar.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
        BtCancelar.Cursor = System.Windows.Forms.Cursors.Hand;
        BtCancelar.FlatAppearance.BorderSize = 0;
        BtCancelar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        BtCancelar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
        BtCancelar.ForeColor = System.Drawing.Color.White;
        BtCancelar.Location = new System.Drawing.Point(921, 811);
        BtCancelar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        BtCancelar.Name = "BtCancelar";
        BtCancelar.Size = new System.Drawing.Size(149, 61);
        BtCancelar.TabIndex = 8;
        BtCancelar.TabStop = false;
        BtCancelar.Text = "CANCELAR";
        BtCancelar.UseVisualStyleBackColor = false;
        BtCancelar.Click += BtCancelar_Click;
        // 
        // BtSalvar
        // 
        BtSalvar.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        BtSalvar.BackColor = System.Drawing.Color.FromArgb(22, 163, 74);
        BtSalvar.Cursor = System.Windows.Forms.Cursors.Hand;
        BtSalvar.Enabled = false;
        BtSalvar.FlatAppearance.BorderSize = 0;
        BtSalvar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        BtSalvar.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold);
        BtSalvar.ForeColor = System.Drawing.Color.White;
        BtSalvar.Location = new System.Drawing.Point(1077, 811);
        BtSalvar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        BtSalvar.Name = "BtSalvar";
        BtSalvar.Size = new System.Drawing.Size(160, 61);
        BtSalvar.TabIndex = 9;
        BtSalvar.TabStop = false;
        BtSalvar.Text = "SALVAR";
        BtSalvar.UseVisualStyleBackColor = false;
        BtSalvar.Click += BtSalvar_Click;
        // 
        // Produtos
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
        ClientSize = new System.Drawing.Size(1257, 907);
        Controls.Add(panelPrincipal);
        Font = new System.Drawing.Font("Segoe UI", 9F);
        ForeColor = System.Drawing.Color.White;
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        KeyPreview = true;
        Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        Name = "Produtos";
        StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        Text = "Produtos do mês";
        FormClosing += Produtos_FormClosing;
        Load += Produtos_Load;
        KeyDown += Produtos_KeyDown;
        panelPrincipal.ResumeLayout(false);
        panelPrincipal.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
        contextMenuStrip1.ResumeLayout(false);
        contextMenuStrip1.PerformLayout();
        PanelVolumes.ResumeLayout(false);
        PanelVolumes.PerformLayout();
        PanelTotal.ResumeLayout(false);
        PanelTotal.PerformLayout();
        ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.Panel panelPrincipal;
    private System.Windows.Forms.Label LbTitulo;
    private System.Windows.Forms.Label LbSub;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox TxtProd;
    private System.Windows.Forms.CheckBox CbEspacoEntreDatas;
    private System.Windows.Forms.DataGridView dataGridView1;
    private System.Windows.Forms.DataGridViewTextBoxColumn Id;
    private System.Windows.Forms.DataGridViewTextBoxColumn CodProd;
    private System.Windows.Forms.DataGridViewTextBoxColumn CodCompra;
    private System.Windows.Forms.DataGridViewTextBoxColumn Data;
    private System.Windows.Forms.DataGridViewTextBoxColumn Quant;
    private System.Windows.Forms.DataGridViewTextBoxColumn Unidade;
    private System.Windows.Forms.DataGridViewTextBoxColumn Produto;
    private System.Windows.Forms.DataGridViewTextBoxColumn Preço;
    private System.Windows.Forms.DataGridViewTextBoxColumn SubTotal;
    private System.Windows.Forms.Panel PanelVolumes;
    private System.Windows.Forms.Label LbTitVolumes;
    private System.Windows.Forms.Label LbVolumes;
    private System.Windows.Forms.Panel PanelTotal;
    private System.Windows.Forms.Label LbTitTotal;
    private System.Windows.Forms.Label LbTotal;
    private System.Windows.Forms.Label LbDica;
    private System.Windows.Forms.Button BtCancelar;
    private System.Windows.Forms.Button BtSalvar;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
    private System.Windows.Forms.ToolStripMenuItem MenuTituloPreco;
    private System.Windows.Forms.ToolStripTextBox ToolStripTextBox1;
}
