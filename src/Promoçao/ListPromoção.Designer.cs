namespace BrinoNor.Promoçao;

partial class ListPromoção
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        EditarPromoçaoToolStripMenuItem = new ToolStripMenuItem();
        CancelarPromoçaoToolStripMenuItem = new ToolStripMenuItem();
        contextMenuStrip1 = new ContextMenuStrip(components);
        label1 = new Label();
        TxtLocalizar = new TextBox();
        label13 = new Label();
        CbRotas = new ComboBox();
        label18 = new Label();
        CbRedes = new ComboBox();
        BtCadastrar = new Button();
        Id = new DataGridViewTextBoxColumn();
        Cliente = new DataGridViewTextBoxColumn();
        Bairro = new DataGridViewTextBoxColumn();
        Periodo = new DataGridViewTextBoxColumn();
        IdCliente = new DataGridViewTextBoxColumn();
        DgvPromoçoes = new DataGridView();
        LbDica = new Label();
        LbTotal = new Label();
        contextMenuStrip1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)DgvPromoçoes).BeginInit();
        SuspendLayout();
        // 
        // EditarPromoçaoToolStripMenuItem
        // 
        EditarPromoçaoToolStripMenuItem.Image = Properties.Resources.editar_25x25;
        EditarPromoçaoToolStripMenuItem.Name = "EditarPromoçaoToolStripMenuItem";
        EditarPromoçaoToolStripMenuItem.Size = new Size(300, 28);
        EditarPromoçaoToolStripMenuItem.Text = "EDITAR PROMOÇÃO";
        EditarPromoçaoToolStripMenuItem.Click += EditarPromoçaoToolStripMenuItem_Click;
        // 
        // CancelarPromoçaoToolStripMenuItem
        // 
        CancelarPromoçaoToolStripMenuItem.Image = Properties.Resources.close;
        CancelarPromoçaoToolStripMenuItem.Name = "CancelarPromoçaoToolStripMenuItem";
        CancelarPromoçaoToolStripMenuItem.Size = new Size(300, 28);
        CancelarPromoçaoToolStripMenuItem.Text = "CANCELAR PROMOÇÃO";
        CancelarPromoçaoToolStripMenuItem.Click += CancelarPromoçaoToolStripMenuItem_Click;
        // 
        // contextMenuStrip1
        // 
        contextMenuStrip1.ImageScalingSize = new Size(20, 20);
        contextMenuStrip1.Items.AddRange(new ToolStripItem[] { EditarPromoçaoToolStripMenuItem, CancelarPromoçaoToolStripMenuItem });
        contextMenuStrip1.Name = "contextMenuStrip1";
        contextMenuStrip1.Size = new Size(301, 32);
        contextMenuStrip1.Opening += ContextMenuStrip1_Opening;
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Font = new Font("Segoe UI", 9F);
        label1.ForeColor = Color.Silver;
        label1.Location = new Point(11, 8);
        label1.Name = "label1";
        label1.Text = "LOCALIZAR (CÓDIGO, APELIDO OU NOME)";
        // 
        // TxtLocalizar
        // 
        TxtLocalizar.BackColor = Color.White;
        TxtLocalizar.BorderStyle = BorderStyle.FixedSingle;
        TxtLocalizar.CharacterCasing = CharacterCasing.Upper;
        TxtLocalizar.Font = new Font("Segoe UI", 12F);
        TxtLocalizar.Location = new Point(9, 26);
        TxtLocalizar.Name = "TxtLocalizar";
        TxtLocalizar.Size = new Size(300, 34);
        TxtLocalizar.TabIndex = 0;
        TxtLocalizar.TextChanged += TxtLocalizar_TextChanged;
        // 
        // label13
        // 
        label13.AutoSize = true;
        label13.Font = new Font("Segoe UI", 9F);
        label13.ForeColor = Color.Silver;
        label13.Location = new Point(324, 8);
        label13.Name = "label13";
        label13.Text = "ROTA";
        // 
        // CbRotas
        // 
        CbRotas.DropDownStyle = ComboBoxStyle.DropDownList;
        CbRotas.Font = new Font("Segoe UI", 12F);
        CbRotas.FormattingEnabled = true;
        CbRotas.Location = new Point(322, 26);
        CbRotas.Name = "CbRotas";
        CbRotas.Size = new Size(200, 36);
        CbRotas.TabIndex = 1;
        // 
        // label18
        // 
        label18.AutoSize = true;
        label18.Font = new Font("Segoe UI", 9F);
        label18.ForeColor = Color.Silver;
        label18.Location = new Point(536, 8);
        label18.Name = "label18";
        label18.Text = "REDE";
        // 
        // CbRedes
        // 
        CbRedes.DropDownStyle = ComboBoxStyle.DropDownList;
        CbRedes.Font = new Font("Segoe UI", 12F);
        CbRedes.FormattingEnabled = true;
        CbRedes.Location = new Point(534, 26);
        CbRedes.Name = "CbRedes";
        CbRedes.Size = new Size(200, 36);
        CbRedes.TabIndex = 2;
        // 
        // BtCadastrar
        // 
        BtCadastrar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        BtCadastrar.FlatStyle = FlatStyle.Flat;
        BtCadastrar.ForeColor = Color.White;
        BtCadastrar.Image = Properties.Resources.add_20x20;
        BtCadastrar.Location = new Point(780, 24);
        BtCadastrar.Name = "BtCadastrar";
        BtCadastrar.Size = new Size(211, 40);
        BtCadastrar.TabIndex = 3;
        BtCadastrar.Text = "NOVA PROMOÇÃO";
        BtCadastrar.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtCadastrar.UseVisualStyleBackColor = false;
        BtCadastrar.Click += BtCadastrar_Click;
        // 
        // Id
        // 
        Id.HeaderText = "ID";
        Id.MinimumWidth = 6;
        Id.Name = "Id";
        Id.ReadOnly = true;
        Id.SortMode = DataGridViewColumnSortMode.NotSortable;
        Id.Visible = false;
        Id.Width = 60;
        // 
        // Cliente
        // 
        Cliente.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        Cliente.HeaderText = "CLIENTE";
        Cliente.MinimumWidth = 160;
        Cliente.Name = "Cliente";
        Cliente.ReadOnly = true;
        Cliente.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 
        // Bairro
        // 
        Bairro.HeaderText = "BAIRRO";
        Bairro.MinimumWidth = 6;
        Bairro.Name = "Bairro";
        Bairro.ReadOnly = true;
        Bairro.SortMode = DataGridViewColumnSortMode.NotSortable;
        Bairro.Width = 240;
        // 
        // Periodo
        // 
        Periodo.HeaderText = "QUANDO VALE";
        Periodo.MinimumWidth = 6;
        Periodo.Name = "Periodo";
        Periodo.ReadOnly = true;
        Periodo.SortMode = DataGridViewColumnSortMode.NotSortable;
        Periodo.Width = 340;
        // 
        // IdCliente
        // 
        IdCliente.HeaderText = "IDCLIENTE";
        IdCliente.MinimumWidth = 6;
        IdCliente.Name = "IdCliente";
        IdCliente.ReadOnly = true;
        IdCliente.SortMode = DataGridViewColumnSortMode.NotSortable;
        IdCliente.Visible = false;
        IdCliente.Width = 60;
        // 
        // DgvPromoçoes
        // 
        DgvPromoçoes.AllowUserToAddRows = false;
        DgvPromoçoes.AllowUserToDeleteRows = false;
        DgvPromoçoes.AllowUserToResizeRows = false;
        DgvPromoçoes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        DgvPromoçoes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        DgvPromoçoes.Columns.AddRange(new DataGridViewColumn[] { Id, Cliente, Bairro, Periodo, IdCliente });
        DgvPromoçoes.ContextMenuStrip = contextMenuStrip1;
        DgvPromoçoes.Location = new Point(9, 76);
        DgvPromoçoes.Name = "DgvPromoçoes";
        DgvPromoçoes.ReadOnly = true;
        DgvPromoçoes.RowHeadersVisible = false;
        DgvPromoçoes.RowHeadersWidth = 45;
        DgvPromoçoes.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        DgvPromoçoes.ShowCellErrors = false;
        DgvPromoçoes.ShowCellToolTips = false;
        DgvPromoçoes.ShowEditingIcon = false;
        DgvPromoçoes.ShowRowErrors = false;
        DgvPromoçoes.Size = new Size(982, 470);
        DgvPromoçoes.TabIndex = 4;
        DgvPromoçoes.CellDoubleClick += DataGridView1_CellDoubleClick;
        DgvPromoçoes.KeyDown += DgvPromoçoes_KeyDown;
        DgvPromoçoes.CellMouseDown += DgvPromoçoes_CellMouseDown;
        // 
        // LbDica
        // 
        LbDica.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        LbDica.Font = new Font("Segoe UI", 9F);
        LbDica.ForeColor = Color.Gray;
        LbDica.Location = new Point(9, 550);
        LbDica.Name = "LbDica";
        LbDica.Size = new Size(700, 44);
        LbDica.Text = "Em verde: vale amanhã  •  Duplo clique ou Enter: editar  •  Botão direito: editar várias juntas ou cancelar  •  Delete: cancelar";
        LbDica.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // LbTotal
        // 
        LbTotal.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        LbTotal.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
        LbTotal.ForeColor = Color.Silver;
        LbTotal.Location = new Point(711, 562);
        LbTotal.Name = "LbTotal";
        LbTotal.Size = new Size(280, 32);
        LbTotal.TextAlign = ContentAlignment.MiddleRight;
        // 
        // ListPromoção
        // 
        AutoScaleDimensions = new SizeF(9F, 23F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(14, 14, 14);
        ClientSize = new Size(1000, 600);
        Controls.Add(LbTotal);
        Controls.Add(LbDica);
        Controls.Add(DgvPromoçoes);
        Controls.Add(BtCadastrar);
        Controls.Add(CbRedes);
        Controls.Add(label18);
        Controls.Add(CbRotas);
        Controls.Add(label13);
        Controls.Add(TxtLocalizar);
        Controls.Add(label1);
        Font = new Font("Segoe UI", 10F);
        ForeColor = Color.White;
        FormBorderStyle = FormBorderStyle.None;
        KeyPreview = true;
        Name = "ListPromoção";
        SizeGripStyle = SizeGripStyle.Hide;
        StartPosition = FormStartPosition.Manual;
        Load += CadastrarPromoção_Load;
        contextMenuStrip1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)DgvPromoçoes).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
    private ToolStripMenuItem EditarPromoçaoToolStripMenuItem;
    private ToolStripMenuItem CancelarPromoçaoToolStripMenuItem;
    private ContextMenuStrip contextMenuStrip1;
    private Label label13;
    private ComboBox CbRotas;
    private Label label18;
    private ComboBox CbRedes;
    private Button BtCadastrar;
    private Label label1;
    private TextBox TxtLocalizar;
    private DataGridView DgvPromoçoes;
    private DataGridViewTextBoxColumn Id;
    private DataGridViewTextBoxColumn Cliente;
    private DataGridViewTextBoxColumn Bairro;
    private DataGridViewTextBoxColumn Periodo;
    private DataGridViewTextBoxColumn IdCliente;
    private Label LbDica;
    private Label LbTotal;
}
