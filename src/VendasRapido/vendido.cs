/*
 * Designer half of the form class. InitializeComponent creates each control, sets its look and
 * design-time bounds, and attaches the handlers defined in the other half. AjustarLayout replaces
 * these bounds at run time. KeyPreview is set so the form's KeyDown handles F5–F7 and Ctrl+S
 * before the focused control does. Column Names in the grid are the keys the other half uses to
 * read and write cells, so renaming a column breaks those lookups.
 */
namespace BrinoNor.VendasRapido;

partial class VendaPadrão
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
        // components is disposed only on an explicit Dispose, not when called from a finalizer.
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
        DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
        PanelTopo = new Panel();
        label1 = new Label();
        DtVenda = new DateTimePicker();
        label3 = new Label();
        TxtCliente = new TextBox();
        LbInvalidoCliente = new Label();
        CbRetornarCliente = new CheckBox();
        label4 = new Label();
        TxtQuant = new TextBox();
        LbVLinvalidoQuant = new Label();
        label5 = new Label();
        TxtProd = new TextBox();
        LbVLinvalidoProd = new Label();
        label6 = new Label();
        TxtPreço = new TextBox();
        LbVLinvalidoPreço = new Label();
        BtAdicionar = new Button();
        dataGridView1 = new DataGridView();
        CodProd = new DataGridViewTextBoxColumn();
        CodCliente = new DataGridViewTextBoxColumn();
        Cliente = new DataGridViewTextBoxColumn();
        Quant = new DataGridViewTextBoxColumn();
        Produto = new DataGridViewTextBoxColumn();
        Preço = new DataGridViewTextBoxColumn();
        SubTotal = new DataGridViewTextBoxColumn();
        Data = new DataGridViewTextBoxColumn();
        PanelRodape = new Panel();
        label7 = new Label();
        RbNãoImprimir = new RadioButton();
        RbImprQuant = new RadioButton();
        RbImprPedido = new RadioButton();
        Cb2Via = new CheckBox();
        LbDica = new Label();
        LbItens = new Label();
        label8 = new Label();
        LbTotal = new Label();
        BtLimpar = new Button();
        BtSalvar = new Button();
        ImageCarregando = new PictureBox();
        PanelTopo.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
        PanelRodape.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)ImageCarregando).BeginInit();
        SuspendLayout();
        // 
        // PanelTopo
        // 
        PanelTopo.BackColor = Color.FromArgb(28, 28, 28);
        PanelTopo.Controls.Add(label1);
        PanelTopo.Controls.Add(DtVenda);
        PanelTopo.Controls.Add(label3);
        PanelTopo.Controls.Add(TxtCliente);
        PanelTopo.Controls.Add(LbInvalidoCliente);
        PanelTopo.Controls.Add(CbRetornarCliente);
        PanelTopo.Controls.Add(label4);
        PanelTopo.Controls.Add(TxtQuant);
        PanelTopo.Controls.Add(LbVLinvalidoQuant);
        PanelTopo.Controls.Add(label5);
        PanelTopo.Controls.Add(TxtProd);
        PanelTopo.Controls.Add(LbVLinvalidoProd);
        PanelTopo.Controls.Add(label6);
        PanelTopo.Controls.Add(TxtPreço);
        PanelTopo.Controls.Add(LbVLinvalidoPreço);
        PanelTopo.Controls.Add(BtAdicionar);
        PanelTopo.Location = new Point(11, 13);
        PanelTopo.Margin = new Padding(3, 4, 3, 4);
        PanelTopo.Name = "PanelTopo";
        PanelTopo.Size = new Size(1257, 176);
        PanelTopo.TabIndex = 0;
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Font = new Font("Segoe UI", 9F);
        label1.ForeColor = Color.Silver;
        label1.Location = new Point(16, 11);
        label1.Name = "label1";
        label1.Size = new Size(124, 20);
        label1.TabIndex = 0;
        label1.Text = "DATA DA VENDA";
        // 
        // DtVenda
        // 
        DtVenda.CalendarFont = new Font("Segoe UI", 10F);
        DtVenda.Font = new Font("Segoe UI", 12F);
        DtVenda.Format = DateTimePickerFormat.Short;
        DtVenda.Location = new Point(16, 36);
        DtVenda.Margin = new Padding(3, 4, 3, 4);
        DtVenda.Name = "DtVenda";
        DtVenda.Size = new Size(159, 34);
        DtVenda.TabIndex = 0;
        DtVenda.KeyDown += DtVenda_KeyDown;
        // 
        // label3
        // 
        label3.AutoSize = true;
        label3.Font = new Font("Segoe UI", 9F);
        label3.ForeColor = Color.Silver;
        label3.Location = new Point(190, 11);
        label3.Name = "label3";
        label3.Size = new Size(97, 20);
        label3.TabIndex = 1;
        label3.Text = "CLIENTE  [F5]";
        // 
        // TxtCliente
        // 
        TxtCliente.BorderStyle = BorderStyle.FixedSingle;
        TxtCliente.CharacterCasing = CharacterCasing.Upper;
        TxtCliente.Font = new Font("Segoe UI", 12F);
        TxtCliente.Location = new Point(190, 36);
        TxtCliente.Margin = new Padding(3, 4, 3, 4);
        TxtCliente.Name = "TxtCliente";
        TxtCliente.Size = new Size(525, 34);
        TxtCliente.TabIndex = 1;
        TxtCliente.TextChanged += TxtCliente_TextChanged;
        // 
        // LbInvalidoCliente
        // 
        LbInvalidoCliente.AutoSize = true;
        LbInvalidoCliente.Font = new Font("Segoe UI", 8F, FontStyle.Bold);
        LbInvalidoCliente.ForeColor = Color.FromArgb(255, 110, 110);
        LbInvalidoCliente.Location = new Point(190, 76);
        LbInvalidoCliente.Name = "LbInvalidoCliente";
        LbInvalidoCliente.Size = new Size(131, 19);
        LbInvalidoCliente.TabIndex = 2;
        LbInvalidoCliente.Text = "CLIENTE INVÁLIDO";
        LbInvalidoCliente.Visible = false;
        // 
        // CbRetornarCliente
        // 
        CbRetornarCliente.AutoSize = true;
        CbRetornarCliente.Cursor = Cursors.Hand;
        CbRetornarCliente.Font = new Font("Segoe UI", 9.5F);
        CbRetornarCliente.ForeColor = Color.Gainsboro;
        CbRetornarCliente.Location = new Point(729, 41);
        CbRetornarCliente.Margin = new Padding(3, 4, 3, 4);
        CbRetornarCliente.Name = "CbRetornarCliente";
        CbRetornarCliente.Size = new Size(282, 25);
        CbRetornarCliente.TabIndex = 3;
        CbRetornarCliente.TabStop = false;
        CbRetornarCliente.Text = "Voltar ao cliente depois de adicionar";
        CbRetornarCliente.UseVisualStyleBackColor = true;
        // 
        // label4
        // 
        label4.AutoSize = true;
        label4.Font = new Font("Segoe UI", 9F);
        label4.ForeColor = Color.Silver;
        label4.Location = new Point(16, 93);
        label4.Name = "label4";
        label4.Size = new Size(92, 20);
        label4.TabIndex = 4;
        label4.Text = "QUANT  [F6]";
        // 
        // TxtQuant
        // 
        TxtQuant.BorderStyle = BorderStyle.FixedSingle;
        TxtQuant.Font = new Font("Segoe UI", 12F);
        TxtQuant.Location = new Point(16, 119);
        TxtQuant.Margin = new Padding(3, 4, 3, 4);
        TxtQuant.Name = "TxtQuant";
        TxtQuant.Size = new Size(125, 34);
        TxtQuant.TabIndex = 2;
        TxtQuant.TextAlign = HorizontalAlignment.Right;
        TxtQuant.KeyDown += TxtQuant_KeyDown;
        // 
        // LbVLinvalidoQuant
        // 
        LbVLinvalidoQuant.AutoSize = true;
        LbVLinvalidoQuant.Font = new Font("Segoe UI", 8F, FontStyle.Bold);
        LbVLinvalidoQuant.ForeColor = Color.FromArgb(255, 110, 110);
        LbVLinvalidoQuant.Location = new Point(16, 159);
        LbVLinvalidoQuant.Name = "LbVLinvalidoQuant";
        LbVLinvalidoQuant.Size = new Size(73, 19);
        LbVLinvalidoQuant.TabIndex = 5;
        LbVLinvalidoQuant.Text = "INVÁLIDA";
        LbVLinvalidoQuant.Visible = false;
        // 
        // label5
        // 
        label5.AutoSize = true;
        label5.Font = new Font("Segoe UI", 9F);
        label5.ForeColor = Color.Silver;
        label5.Location = new Point(155, 93);
        label5.Name = "label5";
        label5.Size = new Size(109, 20);
        label5.TabIndex = 6;
        label5.Text = "PRODUTO  [F7]";
        // 
        // TxtProd
        // 
        TxtProd.BorderStyle = BorderStyle.FixedSingle;
        TxtProd.CharacterCasing = CharacterCasing.Upper;
        TxtProd.Font = new Font("Segoe UI", 12F);
        TxtProd.Location = new Point(155, 119);
        TxtProd.Margin = new Padding(3, 4, 3, 4);
        TxtProd.Name = "TxtProd";
        TxtProd.Size = new Size(594, 34);
        TxtProd.TabIndex = 3;
        // 
        // LbVLinvalidoProd
        // 
        LbVLinvalidoProd.AutoSize = true;
        LbVLinvalidoProd.Font = new Font("Segoe UI", 8F, FontStyle.Bold);
        LbVLinvalidoProd.ForeColor = Color.FromArgb(255, 110, 110);
        LbVLinvalidoProd.Location = new Point(155, 159);
        LbVLinvalidoProd.Name = "LbVLinvalidoProd";
        LbVLinvalidoProd.Size = new Size(145, 19);
        LbVLinvalidoProd.TabIndex = 7;
        LbVLinvalidoProd.Text = "PRODUTO INVÁLIDO";
        LbVLinvalidoProd.Visible = false;
        // 
        // label6
        // 
        label6.AutoSize = true;
        label6.Font = new Font("Segoe UI", 9F);
        label6.ForeColor = Color.Silver;
        label6.Location = new Point(763, 93);
        label6.Name = "label6";
        label6.Size = new Size(54, 20);
        label6.TabIndex = 8;
        label6.Text = "PREÇO";
        // 
        // TxtPreço
        // 
        TxtPreço.BorderStyle = BorderStyle.FixedSingle;
        TxtPreço.Font = new Font("Segoe UI", 12F);
        TxtPreço.Location = new Point(763, 119);
        TxtPreço.Margin = new Padding(3, 4, 3, 4);
        TxtPreço.Name = "TxtPreço";
        TxtPreço.Size = new Size(137, 34);
        TxtPreço.TabIndex = 4;
        TxtPreço.TextAlign = HorizontalAlignment.Right;
        TxtPreço.KeyDown += TxtPreço_KeyDown;
        // 
        // LbVLinvalidoPreço
        // 
        LbVLinvalidoPreço.AutoSize = true;
        LbVLinvalidoPreço.Font = new Font("Segoe UI", 8F, FontStyle.Bold);
        LbVLinvalidoPreço.ForeColor = Color.FromArgb(255, 110, 110);
        LbVLinvalidoPreço.Location = new Point(763, 159);
        LbVLinvalidoPreço.Name = "LbVLinvalidoPreço";
        LbVLinvalidoPreço.Size = new Size(74, 19);
        LbVLinvalidoPreço.TabIndex = 9;
        LbVLinvalidoPreço.Text = "INVÁLIDO";
        LbVLinvalidoPreço.Visible = false;
        // 
        // BtAdicionar
        // 
        BtAdicionar.BackColor = Color.FromArgb(37, 99, 235);
        BtAdicionar.Cursor = Cursors.Hand;
        BtAdicionar.FlatAppearance.BorderSize = 0;
        BtAdicionar.FlatStyle = FlatStyle.Flat;
        BtAdicionar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        BtAdicionar.ForeColor = Color.White;
        BtAdicionar.Location = new Point(914, 117);
        BtAdicionar.Margin = new Padding(3, 4, 3, 4);
        BtAdicionar.Name = "BtAdicionar";
        BtAdicionar.Size = new Size(160, 41);
        BtAdicionar.TabIndex = 10;
        BtAdicionar.TabStop = false;
        BtAdicionar.Text = "+ ADICIONAR";
        BtAdicionar.UseVisualStyleBackColor = false;
        BtAdicionar.Click += BtAdicionar_Click;
        // 
        // dataGridView1
        // 
        dataGridView1.AllowUserToAddRows = false;
        dataGridView1.AllowUserToResizeRows = false;
        dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dataGridView1.BackgroundColor = Color.FromArgb(28, 28, 28);
        dataGridView1.BorderStyle = BorderStyle.None;
        dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dataGridViewCellStyle1.BackColor = Color.FromArgb(40, 40, 40);
        dataGridViewCellStyle1.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
        dataGridViewCellStyle1.ForeColor = Color.White;
        dataGridViewCellStyle1.SelectionBackColor = Color.FromArgb(40, 40, 40);
        dataGridViewCellStyle1.SelectionForeColor = Color.White;
        dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
        dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
        dataGridView1.ColumnHeadersHeight = 34;
        dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dataGridView1.Columns.AddRange(new DataGridViewColumn[] { CodProd, CodCliente, Cliente, Quant, Produto, Preço, SubTotal, Data });
        dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle2.BackColor = Color.White;
        dataGridViewCellStyle2.Font = new Font("Segoe UI", 10.5F);
        dataGridViewCellStyle2.ForeColor = Color.Black;
        dataGridViewCellStyle2.SelectionBackColor = Color.FromArgb(30, 110, 200);
        dataGridViewCellStyle2.SelectionForeColor = Color.White;
        dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
        dataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
        dataGridView1.EnableHeadersVisualStyles = false;
        dataGridView1.GridColor = Color.FromArgb(210, 210, 210);
        dataGridView1.Location = new Point(11, 200);
        dataGridView1.Margin = new Padding(3, 4, 3, 4);
        dataGridView1.Name = "dataGridView1";
        dataGridView1.RowHeadersVisible = false;
        dataGridView1.RowHeadersWidth = 51;
        dataGridViewCellStyle3.BackColor = Color.White;
        dataGridViewCellStyle3.ForeColor = Color.Black;
        dataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle3;
        dataGridView1.RowTemplate.Height = 28;
        dataGridView1.SelectionMode = DataGridViewSelectionMode.CellSelect;
        dataGridView1.Size = new Size(1257, 600);
        dataGridView1.TabIndex = 1;
        dataGridView1.TabStop = false;
        dataGridView1.CellValueChanged += DataGridView1_CellValueChanged;
        dataGridView1.DataError += DataGridView1_DataError;
        dataGridView1.KeyDown += DataGridView1_KeyDown;
        // 
        // CodProd
        // 
        CodProd.HeaderText = "CodProd";
        CodProd.MinimumWidth = 6;
        CodProd.Name = "CodProd";
        CodProd.ReadOnly = true;
        CodProd.SortMode = DataGridViewColumnSortMode.NotSortable;
        CodProd.Visible = false;
        // 
        // CodCliente
        // 
        CodCliente.HeaderText = "CodCliente";
        CodCliente.MinimumWidth = 6;
        CodCliente.Name = "CodCliente";
        CodCliente.ReadOnly = true;
        CodCliente.SortMode = DataGridViewColumnSortMode.NotSortable;
        CodCliente.Visible = false;
        // 
        // Cliente
        // 
        Cliente.FillWeight = 35F;
        Cliente.HeaderText = "Cliente";
        Cliente.MinimumWidth = 120;
        Cliente.Name = "Cliente";
        Cliente.ReadOnly = true;
        Cliente.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // Quant
        // 
        dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dataGridViewCellStyle4.Format = "0.###";
        Quant.DefaultCellStyle = dataGridViewCellStyle4;
        Quant.FillWeight = 10F;
        Quant.HeaderText = "Quant";
        Quant.MinimumWidth = 70;
        Quant.Name = "Quant";
        Quant.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // Produto
        // 
        Produto.FillWeight = 45F;
        Produto.HeaderText = "Produto";
        Produto.MinimumWidth = 120;
        Produto.Name = "Produto";
        Produto.ReadOnly = true;
        Produto.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // Preço
        // 
        dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle5.Format = "N2";
        Preço.DefaultCellStyle = dataGridViewCellStyle5;
        Preço.FillWeight = 11F;
        Preço.HeaderText = "Preço (R$)";
        Preço.MinimumWidth = 80;
        Preço.Name = "Preço";
        Preço.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // SubTotal
        // 
        dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle6.Font = new Font("Segoe UI", 10.5F, FontStyle.Bold);
        dataGridViewCellStyle6.Format = "N2";
        SubTotal.DefaultCellStyle = dataGridViewCellStyle6;
        SubTotal.FillWeight = 12F;
        SubTotal.HeaderText = "SubTotal (R$)";
        SubTotal.MinimumWidth = 90;
        SubTotal.Name = "SubTotal";
        SubTotal.ReadOnly = true;
        SubTotal.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // Data
        // 
        dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleCenter;
        Data.DefaultCellStyle = dataGridViewCellStyle7;
        Data.FillWeight = 11F;
        Data.HeaderText = "Data";
        Data.MinimumWidth = 90;
        Data.Name = "Data";
        Data.ReadOnly = true;
        Data.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // PanelRodape
        // 
        PanelRodape.BackColor = Color.FromArgb(28, 28, 28);
        PanelRodape.Controls.Add(label7);
        PanelRodape.Controls.Add(RbNãoImprimir);
        PanelRodape.Controls.Add(RbImprQuant);
        PanelRodape.Controls.Add(RbImprPedido);
        PanelRodape.Controls.Add(Cb2Via);
        PanelRodape.Controls.Add(LbDica);
        PanelRodape.Controls.Add(LbItens);
        PanelRodape.Controls.Add(label8);
        PanelRodape.Controls.Add(LbTotal);
        PanelRodape.Controls.Add(BtLimpar);
        PanelRodape.Controls.Add(BtSalvar);
        PanelRodape.Location = new Point(11, 811);
        PanelRodape.Margin = new Padding(3, 4, 3, 4);
        PanelRodape.Name = "PanelRodape";
        PanelRodape.Size = new Size(1257, 75);
        PanelRodape.TabIndex = 2;
        // 
        // label7
        // 
        label7.AutoSize = true;
        label7.Font = new Font("Segoe UI", 9F);
        label7.ForeColor = Color.Silver;
        label7.Location = new Point(14, 25);
        label7.Name = "label7";
        label7.Size = new Size(73, 20);
        label7.TabIndex = 0;
        label7.Text = "IMPRIMIR";
        // 
        // RbNãoImprimir
        // 
        RbNãoImprimir.Appearance = Appearance.Button;
        RbNãoImprimir.BackColor = Color.FromArgb(45, 45, 48);
        RbNãoImprimir.Checked = true;
        RbNãoImprimir.Cursor = Cursors.Hand;
        RbNãoImprimir.FlatAppearance.BorderSize = 0;
        RbNãoImprimir.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbNãoImprimir.FlatStyle = FlatStyle.Flat;
        RbNãoImprimir.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbNãoImprimir.ForeColor = Color.White;
        RbNãoImprimir.Location = new Point(91, 15);
        RbNãoImprimir.Margin = new Padding(3, 4, 3, 4);
        RbNãoImprimir.Name = "RbNãoImprimir";
        RbNãoImprimir.Size = new Size(80, 45);
        RbNãoImprimir.TabIndex = 1;
        RbNãoImprimir.TabStop = true;
        RbNãoImprimir.Text = "NÃO";
        RbNãoImprimir.TextAlign = ContentAlignment.MiddleCenter;
        RbNãoImprimir.UseVisualStyleBackColor = false;
        // 
        // RbImprQuant
        // 
        RbImprQuant.Appearance = Appearance.Button;
        RbImprQuant.BackColor = Color.FromArgb(45, 45, 48);
        RbImprQuant.Cursor = Cursors.Hand;
        RbImprQuant.FlatAppearance.BorderSize = 0;
        RbImprQuant.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbImprQuant.FlatStyle = FlatStyle.Flat;
        RbImprQuant.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbImprQuant.ForeColor = Color.White;
        RbImprQuant.Location = new Point(174, 15);
        RbImprQuant.Margin = new Padding(3, 4, 3, 4);
        RbImprQuant.Name = "RbImprQuant";
        RbImprQuant.Size = new Size(126, 45);
        RbImprQuant.TabIndex = 2;
        RbImprQuant.Text = "QUANTIDADE";
        RbImprQuant.TextAlign = ContentAlignment.MiddleCenter;
        RbImprQuant.UseVisualStyleBackColor = false;
        // 
        // RbImprPedido
        // 
        RbImprPedido.Appearance = Appearance.Button;
        RbImprPedido.BackColor = Color.FromArgb(45, 45, 48);
        RbImprPedido.Cursor = Cursors.Hand;
        RbImprPedido.FlatAppearance.BorderSize = 0;
        RbImprPedido.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbImprPedido.FlatStyle = FlatStyle.Flat;
        RbImprPedido.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        RbImprPedido.ForeColor = Color.White;
        RbImprPedido.Location = new Point(302, 15);
        RbImprPedido.Margin = new Padding(3, 4, 3, 4);
        RbImprPedido.Name = "RbImprPedido";
        RbImprPedido.Size = new Size(103, 45);
        RbImprPedido.TabIndex = 3;
        RbImprPedido.Text = "PEDIDO";
        RbImprPedido.TextAlign = ContentAlignment.MiddleCenter;
        RbImprPedido.UseVisualStyleBackColor = false;
        // 
        // Cb2Via
        // 
        Cb2Via.Appearance = Appearance.Button;
        Cb2Via.BackColor = Color.FromArgb(45, 45, 48);
        Cb2Via.Cursor = Cursors.Hand;
        Cb2Via.FlatAppearance.BorderSize = 0;
        Cb2Via.FlatAppearance.CheckedBackColor = Color.FromArgb(234, 88, 12);
        Cb2Via.FlatStyle = FlatStyle.Flat;
        Cb2Via.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        Cb2Via.ForeColor = Color.White;
        Cb2Via.Location = new Point(414, 15);
        Cb2Via.Margin = new Padding(3, 4, 3, 4);
        Cb2Via.Name = "Cb2Via";
        Cb2Via.Size = new Size(87, 45);
        Cb2Via.TabIndex = 4;
        Cb2Via.TabStop = false;
        Cb2Via.Text = "2ª VIA";
        Cb2Via.TextAlign = ContentAlignment.MiddleCenter;
        Cb2Via.UseVisualStyleBackColor = false;
        // 
        // LbDica
        // 
        LbDica.AutoEllipsis = true;
        LbDica.Font = new Font("Segoe UI", 8.5F);
        LbDica.ForeColor = Color.Gray;
        LbDica.Location = new Point(514, 11);
        LbDica.Name = "LbDica";
        LbDica.Size = new Size(153, 53);
        LbDica.TabIndex = 5;
        LbDica.Text = "Enter: próximo campo  •  Delete: excluir linha\r\nF2: alterar quant/preço  •  Ctrl+S: salvar";
        LbDica.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // LbItens
        // 
        LbItens.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        LbItens.ForeColor = Color.Gainsboro;
        LbItens.Location = new Point(674, 11);
        LbItens.Name = "LbItens";
        LbItens.Size = new Size(103, 53);
        LbItens.TabIndex = 6;
        LbItens.Text = "0 ITENS";
        LbItens.TextAlign = ContentAlignment.MiddleRight;
        // 
        // label8
        // 
        label8.AutoSize = true;
        label8.Font = new Font("Segoe UI", 8.5F);
        label8.ForeColor = Color.Silver;
        label8.Location = new Point(793, 5);
        label8.Name = "label8";
        label8.Size = new Size(50, 20);
        label8.TabIndex = 7;
        label8.Text = "TOTAL";
        // 
        // LbTotal
        // 
        LbTotal.Font = new Font("Segoe UI", 17F, FontStyle.Bold);
        LbTotal.ForeColor = Color.FromArgb(90, 230, 120);
        LbTotal.Location = new Point(789, 24);
        LbTotal.Name = "LbTotal";
        LbTotal.Size = new Size(149, 45);
        LbTotal.TabIndex = 8;
        LbTotal.Text = "R$ 0,00";
        LbTotal.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // BtLimpar
        // 
        BtLimpar.BackColor = Color.FromArgb(45, 45, 48);
        BtLimpar.Cursor = Cursors.Hand;
        BtLimpar.FlatAppearance.BorderSize = 0;
        BtLimpar.FlatStyle = FlatStyle.Flat;
        BtLimpar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        BtLimpar.ForeColor = Color.White;
        BtLimpar.Location = new Point(946, 11);
        BtLimpar.Margin = new Padding(3, 4, 3, 4);
        BtLimpar.Name = "BtLimpar";
        BtLimpar.Size = new Size(144, 53);
        BtLimpar.TabIndex = 9;
        BtLimpar.TabStop = false;
        BtLimpar.Text = "LIMPAR LISTA";
        BtLimpar.UseVisualStyleBackColor = false;
        BtLimpar.Click += BtLimpar_Click;
        // 
        // BtSalvar
        // 
        BtSalvar.BackColor = Color.FromArgb(22, 163, 74);
        BtSalvar.Cursor = Cursors.Hand;
        BtSalvar.FlatAppearance.BorderSize = 0;
        BtSalvar.FlatStyle = FlatStyle.Flat;
        BtSalvar.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
        BtSalvar.ForeColor = Color.White;
        BtSalvar.Image = Properties.Resources.salvar20x20;
        BtSalvar.ImageAlign = ContentAlignment.MiddleLeft;
        BtSalvar.Location = new Point(1097, 11);
        BtSalvar.Margin = new Padding(3, 4, 3, 4);
        BtSalvar.Name = "BtSalvar";
        BtSalvar.Padding = new Padding(11, 0, 7, 0);
        BtSalvar.Size = new Size(149, 53);
        BtSalvar.TabIndex = 10;
        BtSalvar.TabStop = false;
        BtSalvar.Text = "SALVAR";
        BtSalvar.TextAlign = ContentAlignment.MiddleRight;
        BtSalvar.UseVisualStyleBackColor = false;
        BtSalvar.Click += BtSalvar_Click;
        // 
        // ImageCarregando
        // 
        ImageCarregando.BackColor = Color.FromArgb(14, 14, 14);
        ImageCarregando.Image = Properties.Resources.carregandoAnimado;
        ImageCarregando.Location = new Point(0, 0);
        ImageCarregando.Margin = new Padding(3, 4, 3, 4);
        ImageCarregando.Name = "ImageCarregando";
        ImageCarregando.Size = new Size(1280, 899);
        ImageCarregando.SizeMode = PictureBoxSizeMode.CenterImage;
        ImageCarregando.TabIndex = 0;
        ImageCarregando.TabStop = false;
        ImageCarregando.Visible = false;
        // 
        // VendaPadrão
        // 
        AutoScaleDimensions = new SizeF(8F, 20F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(14, 14, 14);
        ClientSize = new Size(1280, 899);
        Controls.Add(PanelTopo);
        Controls.Add(dataGridView1);
        Controls.Add(PanelRodape);
        Controls.Add(ImageCarregando);
        Font = new Font("Segoe UI", 9F);
        ForeColor = Color.White;
        FormBorderStyle = FormBorderStyle.None;
        KeyPreview = true;
        Margin = new Padding(3, 4, 3, 4);
        Name = "VendaPadrão";
        Text = "VendaPadrão";
        Load += VendaPadrão_Load;
        KeyDown += VendaPadrão_KeyDown;
        PanelTopo.ResumeLayout(false);
        PanelTopo.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
        PanelRodape.ResumeLayout(false);
        PanelRodape.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)ImageCarregando).EndInit();
        ResumeLayout(false);
    }

    #endregion

    private Panel PanelTopo;
    private Label label1;
    private DateTimePicker DtVenda;
    private Label label3;
    private TextBox TxtCliente;
    private Label LbInvalidoCliente;
    private CheckBox CbRetornarCliente;
    private Label label4;
    private TextBox TxtQuant;
    private Label LbVLinvalidoQuant;
    private Label label5;
    private TextBox TxtProd;
    private Label LbVLinvalidoProd;
    private Label label6;
    private TextBox TxtPreço;
    private Label LbVLinvalidoPreço;
    private Button BtAdicionar;
    private DataGridView dataGridView1;
    /// <summary>
    /// Hidden columns that hold the product and client codes Gravar needs, while the visible
    /// columns show names.
    /// </summary>
    private DataGridViewTextBoxColumn CodProd;
    private DataGridViewTextBoxColumn CodCliente;
    private DataGridViewTextBoxColumn Cliente;
    private DataGridViewTextBoxColumn Quant;
    private DataGridViewTextBoxColumn Produto;
    private DataGridViewTextBoxColumn Preço;
    private DataGridViewTextBoxColumn SubTotal;
    private DataGridViewTextBoxColumn Data;
    private Panel PanelRodape;
    private Label label7;
    private RadioButton RbNãoImprimir;
    private RadioButton RbImprQuant;
    private RadioButton RbImprPedido;
    private CheckBox Cb2Via;
    private Label LbDica;
    private Label LbItens;
    private Label label8;
    private Label LbTotal;
    private Button BtLimpar;
    private Button BtSalvar;
    private PictureBox ImageCarregando;
}
