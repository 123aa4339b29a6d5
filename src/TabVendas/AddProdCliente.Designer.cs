namespace BrinoNor.TabVendas
{
    partial class AddProdCliente
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label LbClienteInvalido;
        public System.Windows.Forms.TextBox TxtCliente;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label LbProdInvalido;
        public System.Windows.Forms.TextBox TxtProd;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox TxtPreço;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel PanelTurno;
        private System.Windows.Forms.CheckBox CbManha;
        private System.Windows.Forms.CheckBox CbTarde;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel PanelOrdem;
        private System.Windows.Forms.RadioButton RbPrimario;
        private System.Windows.Forms.RadioButton RbSecundario;
        private System.Windows.Forms.Button BtSair;
        private System.Windows.Forms.Button BtSalvar;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Nome;
        private System.Windows.Forms.DataGridViewTextBoxColumn Bairro;
        private System.Windows.Forms.DataGridView DgvClientes;
        private System.Windows.Forms.DataGridViewTextBoxColumn IdProd;
        private System.Windows.Forms.DataGridViewTextBoxColumn DescriçaoProd;
        private System.Windows.Forms.DataGridViewTextBoxColumn M;
        private System.Windows.Forms.DataGridViewTextBoxColumn T;
        private System.Windows.Forms.DataGridView DgvProdutos;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();

            this.panel1 = new System.Windows.Forms.Panel();
            this.LbTitulo = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.LbClienteInvalido = new System.Windows.Forms.Label();
            this.TxtCliente = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.LbProdInvalido = new System.Windows.Forms.Label();
            this.TxtProd = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.TxtPreço = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.PanelTurno = new System.Windows.Forms.Panel();
            this.CbManha = new System.Windows.Forms.CheckBox();
            this.CbTarde = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.PanelOrdem = new System.Windows.Forms.Panel();
            this.RbPrimario = new System.Windows.Forms.RadioButton();
            this.RbSecundario = new System.Windows.Forms.RadioButton();
            this.BtSair = new System.Windows.Forms.Button();
            this.BtSalvar = new System.Windows.Forms.Button();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Nome = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Bairro = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DgvClientes = new System.Windows.Forms.DataGridView();
            this.IdProd = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DescriçaoProd = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.M = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DgvProdutos = new System.Windows.Forms.DataGridView();
            this.panel1.SuspendLayout();
            this.PanelTurno.SuspendLayout();
            this.PanelOrdem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DgvClientes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DgvProdutos)).BeginInit();
            this.SuspendLayout();

            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 11F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(30, 110, 200);
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.White;

            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 11F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(30, 110, 200);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.White;

            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 9F);

            this.panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            this.panel1.Controls.Add(this.LbTitulo);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.LbClienteInvalido);
            this.panel1.Controls.Add(this.TxtCliente);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.LbProdInvalido);
            this.panel1.Controls.Add(this.TxtProd);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.TxtPreço);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.PanelTurno);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.PanelOrdem);
            this.panel1.Controls.Add(this.BtSair);
            this.panel1.Controls.Add(this.BtSalvar);
            this.panel1.Controls.Add(this.DgvClientes);
            this.panel1.Controls.Add(this.DgvProdutos);
            this.panel1.Location = new System.Drawing.Point(2, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(460, 360);
            this.panel1.TabIndex = 0;

            // LbTitulo
            this.LbTitulo.AutoSize = true;
            this.LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.LbTitulo.ForeColor = System.Drawing.Color.White;
            this.LbTitulo.Location = new System.Drawing.Point(14, 10);
            this.LbTitulo.Text = "ADICIONAR PRODUTO";
            this.LbTitulo.Name = "LbTitulo";

            // label1
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label1.ForeColor = System.Drawing.Color.Silver;
            this.label1.Location = new System.Drawing.Point(16, 46);
            this.label1.Text = "CLIENTE";
            this.label1.Name = "label1";

            // LbClienteInvalido
            this.LbClienteInvalido.AutoSize = true;
            this.LbClienteInvalido.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.LbClienteInvalido.ForeColor = System.Drawing.Color.FromArgb(255, 110, 110);
            this.LbClienteInvalido.Location = new System.Drawing.Point(320, 46);
            this.LbClienteInvalido.Text = "Cliente inválido";
            this.LbClienteInvalido.Name = "LbClienteInvalido";
            this.LbClienteInvalido.Visible = false;

            // TxtCliente
            this.TxtCliente.BackColor = System.Drawing.Color.White;
            this.TxtCliente.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtCliente.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.TxtCliente.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtCliente.Location = new System.Drawing.Point(14, 64);
            this.TxtCliente.Size = new System.Drawing.Size(432, 34);
            this.TxtCliente.TabIndex = 0;
            this.TxtCliente.TextChanged += new System.EventHandler(this.TxtCliente_TextChanged);
            this.TxtCliente.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtCliente_KeyDown);
            this.TxtCliente.Leave += new System.EventHandler(this.TxtCliente_Leave);
            this.TxtCliente.Name = "TxtCliente";

            // label2
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label2.ForeColor = System.Drawing.Color.Silver;
            this.label2.Location = new System.Drawing.Point(16, 108);
            this.label2.Text = "PRODUTO";
            this.label2.Name = "label2";

            // LbProdInvalido
            this.LbProdInvalido.AutoSize = true;
            this.LbProdInvalido.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.LbProdInvalido.ForeColor = System.Drawing.Color.FromArgb(255, 110, 110);
            this.LbProdInvalido.Location = new System.Drawing.Point(320, 108);
            this.LbProdInvalido.Text = "Produto inválido";
            this.LbProdInvalido.Name = "LbProdInvalido";
            this.LbProdInvalido.Visible = false;

            // TxtProd
            this.TxtProd.BackColor = System.Drawing.Color.White;
            this.TxtProd.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtProd.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.TxtProd.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtProd.Location = new System.Drawing.Point(14, 126);
            this.TxtProd.Size = new System.Drawing.Size(432, 34);
            this.TxtProd.TabIndex = 1;
            this.TxtProd.TextChanged += new System.EventHandler(this.TxtProduto_TextChanged);
            this.TxtProd.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtProdutos_KeyDown);
            this.TxtProd.Leave += new System.EventHandler(this.TxtProduto_Leave);
            this.TxtProd.Name = "TxtProd";

            // label3
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label3.ForeColor = System.Drawing.Color.Silver;
            this.label3.Location = new System.Drawing.Point(16, 170);
            this.label3.Text = "PREÇO";
            this.label3.Name = "label3";

            // TxtPreço
            this.TxtPreço.BackColor = System.Drawing.Color.White;
            this.TxtPreço.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtPreço.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtPreço.Location = new System.Drawing.Point(14, 188);
            this.TxtPreço.Size = new System.Drawing.Size(130, 34);
            this.TxtPreço.TabIndex = 2;
            this.TxtPreço.Text = "0,00";
            this.TxtPreço.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.TxtPreço.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtPreço_KeyDown);
            this.TxtPreço.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtPreço_KeyUp);
            this.TxtPreço.Name = "TxtPreço";

            // label5
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label5.ForeColor = System.Drawing.Color.Silver;
            this.label5.Location = new System.Drawing.Point(16, 236);
            this.label5.Text = "TURNO";
            this.label5.Name = "label5";

            // PanelTurno
            this.PanelTurno.Controls.Add(this.CbManha);
            this.PanelTurno.Controls.Add(this.CbTarde);
            this.PanelTurno.Location = new System.Drawing.Point(14, 254);
            this.PanelTurno.Size = new System.Drawing.Size(176, 40);
            this.PanelTurno.TabIndex = 3;
            this.PanelTurno.Name = "PanelTurno";

            // CbManha
            this.CbManha.Appearance = System.Windows.Forms.Appearance.Button;
            this.CbManha.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.CbManha.FlatAppearance.BorderSize = 0;
            this.CbManha.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.CbManha.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CbManha.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.CbManha.ForeColor = System.Drawing.Color.White;
            this.CbManha.Location = new System.Drawing.Point(0, 2);
            this.CbManha.Size = new System.Drawing.Size(92, 36);
            this.CbManha.TabIndex = 0;
            this.CbManha.Text = "MANHÃ";
            this.CbManha.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.CbManha.UseVisualStyleBackColor = false;
            this.CbManha.Name = "CbManha";

            // CbTarde
            this.CbTarde.Appearance = System.Windows.Forms.Appearance.Button;
            this.CbTarde.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.CbTarde.FlatAppearance.BorderSize = 0;
            this.CbTarde.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.CbTarde.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CbTarde.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.CbTarde.ForeColor = System.Drawing.Color.White;
            this.CbTarde.Location = new System.Drawing.Point(96, 2);
            this.CbTarde.Size = new System.Drawing.Size(78, 36);
            this.CbTarde.TabIndex = 1;
            this.CbTarde.Text = "TARDE";
            this.CbTarde.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.CbTarde.UseVisualStyleBackColor = false;
            this.CbTarde.Name = "CbTarde";

            // label6
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label6.ForeColor = System.Drawing.Color.Silver;
            this.label6.Location = new System.Drawing.Point(196, 236);
            this.label6.Text = "ORDEM";
            this.label6.Name = "label6";

            // PanelOrdem
            this.PanelOrdem.Controls.Add(this.RbPrimario);
            this.PanelOrdem.Controls.Add(this.RbSecundario);
            this.PanelOrdem.Location = new System.Drawing.Point(196, 254);
            this.PanelOrdem.Size = new System.Drawing.Size(250, 40);
            this.PanelOrdem.TabIndex = 4;
            this.PanelOrdem.Name = "PanelOrdem";

            // RbPrimario
            this.RbPrimario.Appearance = System.Windows.Forms.Appearance.Button;
            this.RbPrimario.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.RbPrimario.Checked = true;
            this.RbPrimario.FlatAppearance.BorderSize = 0;
            this.RbPrimario.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.RbPrimario.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RbPrimario.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.RbPrimario.ForeColor = System.Drawing.Color.White;
            this.RbPrimario.Location = new System.Drawing.Point(0, 2);
            this.RbPrimario.Size = new System.Drawing.Size(108, 36);
            this.RbPrimario.TabIndex = 0;
            this.RbPrimario.TabStop = true;
            this.RbPrimario.Text = "PRIMÁRIO";
            this.RbPrimario.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.RbPrimario.UseVisualStyleBackColor = false;
            this.RbPrimario.Name = "RbPrimario";

            // RbSecundario
            this.RbSecundario.Appearance = System.Windows.Forms.Appearance.Button;
            this.RbSecundario.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.RbSecundario.FlatAppearance.BorderSize = 0;
            this.RbSecundario.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.RbSecundario.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RbSecundario.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.RbSecundario.ForeColor = System.Drawing.Color.White;
            this.RbSecundario.Location = new System.Drawing.Point(112, 2);
            this.RbSecundario.Size = new System.Drawing.Size(134, 36);
            this.RbSecundario.TabIndex = 1;
            this.RbSecundario.Text = "SECUNDÁRIO";
            this.RbSecundario.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.RbSecundario.UseVisualStyleBackColor = false;
            this.RbSecundario.Name = "RbSecundario";

            // BtSair
            this.BtSair.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtSair.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.BtSair.ForeColor = System.Drawing.Color.White;
            this.BtSair.Location = new System.Drawing.Point(14, 304);
            this.BtSair.Size = new System.Drawing.Size(150, 44);
            this.BtSair.TabIndex = 5;
            this.BtSair.Text = "CANCELAR";
            this.BtSair.UseVisualStyleBackColor = false;
            this.BtSair.Click += new System.EventHandler(this.BtSair_Click);
            this.BtSair.Name = "BtSair";

            // BtSalvar
            this.BtSalvar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtSalvar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.BtSalvar.ForeColor = System.Drawing.Color.White;
            this.BtSalvar.Location = new System.Drawing.Point(296, 304);
            this.BtSalvar.Size = new System.Drawing.Size(150, 44);
            this.BtSalvar.TabIndex = 6;
            this.BtSalvar.Text = "SALVAR";
            this.BtSalvar.UseVisualStyleBackColor = false;
            this.BtSalvar.Click += new System.EventHandler(this.BtSalvar_Click);
            this.BtSalvar.Name = "BtSalvar";

            // dataGridViewTextBoxColumn1
            this.dataGridViewTextBoxColumn1.HeaderText = "Codigo";
            this.dataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Visible = false;
            this.dataGridViewTextBoxColumn1.Width = 60;
            this.dataGridViewTextBoxColumn1.MaxInputLength = 32;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";

            // Nome
            this.Nome.HeaderText = "Nome";
            this.Nome.MinimumWidth = 6;
            this.Nome.ReadOnly = true;
            this.Nome.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Nome.Width = 270;
            this.Nome.MaxInputLength = 64;
            this.Nome.Name = "Nome";

            // Bairro
            this.Bairro.DefaultCellStyle = dataGridViewCellStyle3;
            this.Bairro.HeaderText = "Bairro";
            this.Bairro.MinimumWidth = 6;
            this.Bairro.ReadOnly = true;
            this.Bairro.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Bairro.Width = 158;
            this.Bairro.MaxInputLength = 64;
            this.Bairro.Name = "Bairro";

            // DgvClientes
            this.DgvClientes.AllowUserToAddRows = false;
            this.DgvClientes.AllowUserToDeleteRows = false;
            this.DgvClientes.AllowUserToResizeColumns = false;
            this.DgvClientes.AllowUserToResizeRows = false;
            this.DgvClientes.BackgroundColor = System.Drawing.Color.White;
            this.DgvClientes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DgvClientes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.DgvClientes.ColumnHeadersVisible = false;
            this.DgvClientes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                this.dataGridViewTextBoxColumn1, this.Nome, this.Bairro });
            this.DgvClientes.GridColor = System.Drawing.Color.Gainsboro;
            this.DgvClientes.Location = new System.Drawing.Point(14, 98);
            this.DgvClientes.MultiSelect = false;
            this.DgvClientes.ReadOnly = true;
            this.DgvClientes.RowHeadersVisible = false;
            this.DgvClientes.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.DgvClientes.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.DgvClientes.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DgvClientes.ShowCellErrors = false;
            this.DgvClientes.ShowCellToolTips = false;
            this.DgvClientes.ShowEditingIcon = false;
            this.DgvClientes.ShowRowErrors = false;
            this.DgvClientes.Size = new System.Drawing.Size(432, 0);
            this.DgvClientes.TabIndex = 10;
            this.DgvClientes.Visible = false;
            this.DgvClientes.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgvClientes_CellClick);
            this.DgvClientes.Name = "DgvClientes";

            // IdProd
            this.IdProd.HeaderText = "IdProd";
            this.IdProd.MinimumWidth = 6;
            this.IdProd.ReadOnly = true;
            this.IdProd.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.IdProd.Visible = false;
            this.IdProd.Width = 60;
            this.IdProd.Name = "IdProd";

            // DescriçaoProd
            this.DescriçaoProd.HeaderText = "DescriçaoProd";
            this.DescriçaoProd.MinimumWidth = 6;
            this.DescriçaoProd.ReadOnly = true;
            this.DescriçaoProd.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.DescriçaoProd.Width = 428;
            this.DescriçaoProd.MaxInputLength = 64;
            this.DescriçaoProd.Name = "DescriçaoProd";

            // M
            this.M.HeaderText = "Manha";
            this.M.MinimumWidth = 6;
            this.M.ReadOnly = true;
            this.M.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.M.Visible = false;
            this.M.Width = 60;
            this.M.Name = "M";

            // T
            this.T.HeaderText = "Tarde";
            this.T.MinimumWidth = 6;
            this.T.ReadOnly = true;
            this.T.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.T.Visible = false;
            this.T.Width = 60;
            this.T.Name = "T";

            // DgvProdutos
            this.DgvProdutos.AllowUserToAddRows = false;
            this.DgvProdutos.AllowUserToDeleteRows = false;
            this.DgvProdutos.AllowUserToResizeColumns = false;
            this.DgvProdutos.AllowUserToResizeRows = false;
            this.DgvProdutos.BackgroundColor = System.Drawing.Color.White;
            this.DgvProdutos.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DgvProdutos.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.DgvProdutos.ColumnHeadersVisible = false;
            this.DgvProdutos.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                this.IdProd, this.DescriçaoProd, this.M, this.T });
            this.DgvProdutos.GridColor = System.Drawing.Color.Gainsboro;
            this.DgvProdutos.Location = new System.Drawing.Point(14, 160);
            this.DgvProdutos.MultiSelect = false;
            this.DgvProdutos.ReadOnly = true;
            this.DgvProdutos.RowHeadersVisible = false;
            this.DgvProdutos.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.DgvProdutos.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.DgvProdutos.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DgvProdutos.ShowCellErrors = false;
            this.DgvProdutos.ShowCellToolTips = false;
            this.DgvProdutos.ShowEditingIcon = false;
            this.DgvProdutos.ShowRowErrors = false;
            this.DgvProdutos.Size = new System.Drawing.Size(432, 0);
            this.DgvProdutos.TabIndex = 11;
            this.DgvProdutos.Visible = false;
            this.DgvProdutos.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgvProdutos_CellClick);
            this.DgvProdutos.Name = "DgvProdutos";

            // AddProdCliente
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.ClientSize = new System.Drawing.Size(464, 364);
            this.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.AddProdCliente_Load);
            this.Controls.Add(this.panel1);
            this.Name = "AddProdCliente";

            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.PanelTurno.ResumeLayout(false);
            this.PanelTurno.PerformLayout();
            this.PanelOrdem.ResumeLayout(false);
            this.PanelOrdem.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DgvClientes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DgvProdutos)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
