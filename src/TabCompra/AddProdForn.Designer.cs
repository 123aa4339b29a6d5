namespace BrinoNor.TabCompra
{
    partial class AddProdForn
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.LbRanking = new System.Windows.Forms.Label();
            this.LbTitulo = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.LbFornInvalido = new System.Windows.Forms.Label();
            this.TxtForn = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.LbProdInvalido = new System.Windows.Forms.Label();
            this.TxtProd = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.TxtPreço = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.CbRota = new System.Windows.Forms.ComboBox();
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
            this.DgvFornecedor = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Nome = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Bairro = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Rota = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DgvProdutos = new System.Windows.Forms.DataGridView();
            this.IdProd = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DescriçaoProd = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.M = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RotaForn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1.SuspendLayout();
            this.PanelTurno.SuspendLayout();
            this.PanelOrdem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DgvFornecedor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DgvProdutos)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            this.panel1.Controls.Add(this.LbRanking);
            this.panel1.Controls.Add(this.LbTitulo);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.LbFornInvalido);
            this.panel1.Controls.Add(this.TxtForn);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.LbProdInvalido);
            this.panel1.Controls.Add(this.TxtProd);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.TxtPreço);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.CbRota);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.PanelTurno);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.PanelOrdem);
            this.panel1.Controls.Add(this.BtSair);
            this.panel1.Controls.Add(this.BtSalvar);
            this.panel1.Controls.Add(this.DgvFornecedor);
            this.panel1.Controls.Add(this.DgvProdutos);
            this.panel1.Location = new System.Drawing.Point(2, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(558, 532);
            this.panel1.TabIndex = 0;
            // 
            // LbRanking
            // 
            this.LbRanking.Location = new System.Drawing.Point(292, 10);
            this.LbRanking.Name = "LbRanking";
            this.LbRanking.Size = new System.Drawing.Size(255, 51);
            this.LbRanking.TabIndex = 12;
            this.LbRanking.Text = "Bom";
            this.LbRanking.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LbTitulo
            // 
            this.LbTitulo.AutoSize = true;
            this.LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.LbTitulo.ForeColor = System.Drawing.Color.White;
            this.LbTitulo.Location = new System.Drawing.Point(14, 10);
            this.LbTitulo.Name = "LbTitulo";
            this.LbTitulo.Size = new System.Drawing.Size(272, 32);
            this.LbTitulo.TabIndex = 0;
            this.LbTitulo.Text = "ADICIONAR PRODUTO";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label1.ForeColor = System.Drawing.Color.Silver;
            this.label1.Location = new System.Drawing.Point(30, 61);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(103, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "FORNECEDOR";
            // 
            // LbFornInvalido
            // 
            this.LbFornInvalido.AutoSize = true;
            this.LbFornInvalido.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.LbFornInvalido.ForeColor = System.Drawing.Color.FromArgb(255, 110, 110);
            this.LbFornInvalido.Location = new System.Drawing.Point(400, 61);
            this.LbFornInvalido.Name = "LbFornInvalido";
            this.LbFornInvalido.Size = new System.Drawing.Size(147, 20);
            this.LbFornInvalido.TabIndex = 2;
            this.LbFornInvalido.Text = "Fornecedor inválido";
            this.LbFornInvalido.Visible = false;
            // 
            // TxtForn
            // 
            this.TxtForn.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.TxtForn.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.TxtForn.BackColor = System.Drawing.Color.White;
            this.TxtForn.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtForn.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.TxtForn.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtForn.Location = new System.Drawing.Point(28, 84);
            this.TxtForn.Name = "TxtForn";
            this.TxtForn.Size = new System.Drawing.Size(503, 34);
            this.TxtForn.TabIndex = 0;
            this.TxtForn.TextChanged += new System.EventHandler(this.TxtForn_TextChanged);
            this.TxtForn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtForn_KeyDown);
            this.TxtForn.Leave += new System.EventHandler(this.TxtForn_Leave);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label2.ForeColor = System.Drawing.Color.Silver;
            this.label2.Location = new System.Drawing.Point(32, 146);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(76, 20);
            this.label2.TabIndex = 3;
            this.label2.Text = "PRODUTO";
            // 
            // LbProdInvalido
            // 
            this.LbProdInvalido.AutoSize = true;
            this.LbProdInvalido.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.LbProdInvalido.ForeColor = System.Drawing.Color.FromArgb(255, 110, 110);
            this.LbProdInvalido.Location = new System.Drawing.Point(401, 146);
            this.LbProdInvalido.Name = "LbProdInvalido";
            this.LbProdInvalido.Size = new System.Drawing.Size(125, 20);
            this.LbProdInvalido.TabIndex = 4;
            this.LbProdInvalido.Text = "Produto inválido";
            this.LbProdInvalido.Visible = false;
            // 
            // TxtProd
            // 
            this.TxtProd.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.TxtProd.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.TxtProd.BackColor = System.Drawing.Color.White;
            this.TxtProd.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtProd.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.TxtProd.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtProd.Location = new System.Drawing.Point(32, 169);
            this.TxtProd.Name = "TxtProd";
            this.TxtProd.Size = new System.Drawing.Size(499, 34);
            this.TxtProd.TabIndex = 1;
            this.TxtProd.TextChanged += new System.EventHandler(this.TxtProduto_TextChanged);
            this.TxtProd.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtProdutos_KeyDown);
            this.TxtProd.Leave += new System.EventHandler(this.TxtProduto_Leave);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label3.ForeColor = System.Drawing.Color.Silver;
            this.label3.Location = new System.Drawing.Point(36, 238);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(54, 20);
            this.label3.TabIndex = 5;
            this.label3.Text = "PREÇO";
            // 
            // TxtPreço
            // 
            this.TxtPreço.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.TxtPreço.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.TxtPreço.BackColor = System.Drawing.Color.White;
            this.TxtPreço.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtPreço.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.TxtPreço.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtPreço.Location = new System.Drawing.Point(36, 261);
            this.TxtPreço.Name = "TxtPreço";
            this.TxtPreço.Size = new System.Drawing.Size(130, 34);
            this.TxtPreço.TabIndex = 2;
            this.TxtPreço.Text = "0,00";
            this.TxtPreço.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.TxtPreço.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtPreço_KeyDown);
            this.TxtPreço.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtPreço_KeyUp);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label4.ForeColor = System.Drawing.Color.Silver;
            this.label4.Location = new System.Drawing.Point(178, 238);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(45, 20);
            this.label4.TabIndex = 6;
            this.label4.Text = "ROTA";
            // 
            // CbRota
            // 
            this.CbRota.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbRota.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.CbRota.FormattingEnabled = true;
            this.CbRota.Location = new System.Drawing.Point(178, 261);
            this.CbRota.Name = "CbRota";
            this.CbRota.Size = new System.Drawing.Size(353, 36);
            this.CbRota.TabIndex = 3;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label5.ForeColor = System.Drawing.Color.Silver;
            this.label5.Location = new System.Drawing.Point(32, 350);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(58, 20);
            this.label5.TabIndex = 7;
            this.label5.Text = "TURNO";
            // 
            // PanelTurno
            // 
            this.PanelTurno.Controls.Add(this.CbManha);
            this.PanelTurno.Controls.Add(this.CbTarde);
            this.PanelTurno.Location = new System.Drawing.Point(30, 371);
            this.PanelTurno.Name = "PanelTurno";
            this.PanelTurno.Size = new System.Drawing.Size(212, 40);
            this.PanelTurno.TabIndex = 4;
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
            this.CbManha.Size = new System.Drawing.Size(104, 36);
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
            this.CbTarde.Location = new System.Drawing.Point(108, 2);
            this.CbTarde.Name = "CbTarde";
            this.CbTarde.Size = new System.Drawing.Size(104, 36);
            this.CbTarde.TabIndex = 1;
            this.CbTarde.Text = "TARDE";
            this.CbTarde.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.CbTarde.UseVisualStyleBackColor = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label6.ForeColor = System.Drawing.Color.Silver;
            this.label6.Location = new System.Drawing.Point(294, 350);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(61, 20);
            this.label6.TabIndex = 8;
            this.label6.Text = "ORDEM";
            // 
            // PanelOrdem
            // 
            this.PanelOrdem.Controls.Add(this.RbPrimario);
            this.PanelOrdem.Controls.Add(this.RbSecundario);
            this.PanelOrdem.Location = new System.Drawing.Point(294, 373);
            this.PanelOrdem.Name = "PanelOrdem";
            this.PanelOrdem.Size = new System.Drawing.Size(253, 40);
            this.PanelOrdem.TabIndex = 5;
            // 
            // RbPrimario
            // 
            this.RbPrimario.Appearance = System.Windows.Forms.Appearance.Button;
            this.RbPrimario.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.RbPrimario.Checked = true;
            this.RbPrimario.FlatAppearance.BorderSize = 0;
            this.RbPrimario.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.RbPrimario.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RbPrimario.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.RbPrimario.ForeColor = System.Drawing.Color.White;
            this.RbPrimario.Location = new System.Drawing.Point(0, 2);
            this.RbPrimario.Name = "RbPrimario";
            this.RbPrimario.Size = new System.Drawing.Size(103, 36);
            this.RbPrimario.TabIndex = 0;
            this.RbPrimario.TabStop = true;
            this.RbPrimario.Text = "PRIMÁRIO";
            this.RbPrimario.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.RbPrimario.UseVisualStyleBackColor = false;
            // 
            // RbSecundario
            // 
            this.RbSecundario.Appearance = System.Windows.Forms.Appearance.Button;
            this.RbSecundario.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.RbSecundario.FlatAppearance.BorderSize = 0;
            this.RbSecundario.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.RbSecundario.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RbSecundario.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.RbSecundario.ForeColor = System.Drawing.Color.White;
            this.RbSecundario.Location = new System.Drawing.Point(107, 2);
            this.RbSecundario.Name = "RbSecundario";
            this.RbSecundario.Size = new System.Drawing.Size(130, 36);
            this.RbSecundario.TabIndex = 1;
            this.RbSecundario.Text = "SECUNDÁRIO";
            this.RbSecundario.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.RbSecundario.UseVisualStyleBackColor = false;
            // 
            // BtSair
            // 
            this.BtSair.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtSair.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.BtSair.ForeColor = System.Drawing.Color.White;
            this.BtSair.Image = BrinoNor.Properties.Resources.Close_32;
            this.BtSair.Location = new System.Drawing.Point(60, 457);
            this.BtSair.Name = "BtSair";
            this.BtSair.Size = new System.Drawing.Size(166, 44);
            this.BtSair.TabIndex = 6;
            this.BtSair.Text = " CANCELAR";
            this.BtSair.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.BtSair.UseVisualStyleBackColor = false;
            this.BtSair.Click += new System.EventHandler(this.BtSair_Click);
            // 
            // BtSalvar
            // 
            this.BtSalvar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtSalvar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.BtSalvar.ForeColor = System.Drawing.Color.White;
            this.BtSalvar.Image = BrinoNor.Properties.Resources.Salvar_32;
            this.BtSalvar.Location = new System.Drawing.Point(317, 457);
            this.BtSalvar.Name = "BtSalvar";
            this.BtSalvar.Size = new System.Drawing.Size(175, 44);
            this.BtSalvar.TabIndex = 7;
            this.BtSalvar.Text = " SALVAR";
            this.BtSalvar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.BtSalvar.UseVisualStyleBackColor = false;
            this.BtSalvar.Click += new System.EventHandler(this.BtSalvar_Click);
            // 
            // DgvFornecedor
            // 
            this.DgvFornecedor.AllowUserToAddRows = false;
            this.DgvFornecedor.AllowUserToDeleteRows = false;
            this.DgvFornecedor.AllowUserToResizeColumns = false;
            this.DgvFornecedor.AllowUserToResizeRows = false;
            this.DgvFornecedor.BackgroundColor = System.Drawing.Color.White;
            this.DgvFornecedor.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DgvFornecedor.ColumnHeadersVisible = false;
            this.DgvFornecedor.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.Nome,
            this.Bairro,
            this.Rota});
            this.DgvFornecedor.GridColor = System.Drawing.Color.Gainsboro;
            this.DgvFornecedor.Location = new System.Drawing.Point(28, 118);
            this.DgvFornecedor.MultiSelect = false;
            this.DgvFornecedor.Name = "DgvFornecedor";
            this.DgvFornecedor.ReadOnly = true;
            this.DgvFornecedor.RowHeadersVisible = false;
            this.DgvFornecedor.RowHeadersWidth = 51;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 11F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(30, 110, 200);
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.White;
            this.DgvFornecedor.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.DgvFornecedor.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.DgvFornecedor.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DgvFornecedor.ShowCellErrors = false;
            this.DgvFornecedor.ShowCellToolTips = false;
            this.DgvFornecedor.ShowEditingIcon = false;
            this.DgvFornecedor.ShowRowErrors = false;
            this.DgvFornecedor.Size = new System.Drawing.Size(503, 0);
            this.DgvFornecedor.TabIndex = 10;
            this.DgvFornecedor.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgvFornecedor_CellClick);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Codigo";
            this.dataGridViewTextBoxColumn1.MaxInputLength = 32;
            this.dataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Visible = false;
            this.dataGridViewTextBoxColumn1.Width = 60;
            // 
            // Nome
            // 
            this.Nome.HeaderText = "Nome";
            this.Nome.MaxInputLength = 64;
            this.Nome.MinimumWidth = 6;
            this.Nome.Name = "Nome";
            this.Nome.ReadOnly = true;
            this.Nome.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Nome.Width = 270;
            // 
            // Bairro
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Bairro.DefaultCellStyle = dataGridViewCellStyle2;
            this.Bairro.HeaderText = "Bairro";
            this.Bairro.MaxInputLength = 64;
            this.Bairro.MinimumWidth = 6;
            this.Bairro.Name = "Bairro";
            this.Bairro.ReadOnly = true;
            this.Bairro.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Bairro.Width = 158;
            // 
            // Rota
            // 
            this.Rota.HeaderText = "Rota";
            this.Rota.MaxInputLength = 64;
            this.Rota.MinimumWidth = 6;
            this.Rota.Name = "Rota";
            this.Rota.ReadOnly = true;
            this.Rota.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Rota.Visible = false;
            this.Rota.Width = 60;
            // 
            // DgvProdutos
            // 
            this.DgvProdutos.AllowUserToAddRows = false;
            this.DgvProdutos.AllowUserToDeleteRows = false;
            this.DgvProdutos.AllowUserToResizeColumns = false;
            this.DgvProdutos.AllowUserToResizeRows = false;
            this.DgvProdutos.BackgroundColor = System.Drawing.Color.White;
            this.DgvProdutos.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DgvProdutos.ColumnHeadersVisible = false;
            this.DgvProdutos.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IdProd,
            this.DescriçaoProd,
            this.M,
            this.T,
            this.RotaForn});
            this.DgvProdutos.GridColor = System.Drawing.Color.Gainsboro;
            this.DgvProdutos.Location = new System.Drawing.Point(32, 203);
            this.DgvProdutos.MultiSelect = false;
            this.DgvProdutos.Name = "DgvProdutos";
            this.DgvProdutos.ReadOnly = true;
            this.DgvProdutos.RowHeadersVisible = false;
            this.DgvProdutos.RowHeadersWidth = 51;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 11F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(30, 110, 200);
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            this.DgvProdutos.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.DgvProdutos.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.DgvProdutos.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DgvProdutos.ShowCellErrors = false;
            this.DgvProdutos.ShowCellToolTips = false;
            this.DgvProdutos.ShowEditingIcon = false;
            this.DgvProdutos.ShowRowErrors = false;
            this.DgvProdutos.Size = new System.Drawing.Size(500, 0);
            this.DgvProdutos.TabIndex = 11;
            this.DgvProdutos.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgvProdutos_CellClick);
            // 
            // IdProd
            // 
            this.IdProd.HeaderText = "IdProd";
            this.IdProd.MinimumWidth = 6;
            this.IdProd.Name = "IdProd";
            this.IdProd.ReadOnly = true;
            this.IdProd.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.IdProd.Visible = false;
            this.IdProd.Width = 60;
            // 
            // DescriçaoProd
            // 
            this.DescriçaoProd.HeaderText = "DescriçaoProd";
            this.DescriçaoProd.MaxInputLength = 64;
            this.DescriçaoProd.MinimumWidth = 6;
            this.DescriçaoProd.Name = "DescriçaoProd";
            this.DescriçaoProd.ReadOnly = true;
            this.DescriçaoProd.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.DescriçaoProd.Width = 428;
            // 
            // M
            // 
            this.M.HeaderText = "Manha";
            this.M.MinimumWidth = 6;
            this.M.Name = "M";
            this.M.ReadOnly = true;
            this.M.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.M.Visible = false;
            this.M.Width = 60;
            // 
            // T
            // 
            this.T.HeaderText = "Tarde";
            this.T.MinimumWidth = 6;
            this.T.Name = "T";
            this.T.ReadOnly = true;
            this.T.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.T.Visible = false;
            this.T.Width = 60;
            // 
            // RotaForn
            // 
            this.RotaForn.HeaderText = "RotaForn";
            this.RotaForn.MaxInputLength = 32;
            this.RotaForn.MinimumWidth = 6;
            this.RotaForn.Name = "RotaForn";
            this.RotaForn.ReadOnly = true;
            this.RotaForn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.RotaForn.Visible = false;
            this.RotaForn.Width = 60;
            // 
            // AddProdForn
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.ClientSize = new System.Drawing.Size(561, 535);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddProdForn";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.AddProdForn_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.PanelTurno.ResumeLayout(false);
            this.PanelOrdem.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DgvFornecedor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DgvProdutos)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label LbFornInvalido;
        public System.Windows.Forms.TextBox TxtForn;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label LbProdInvalido;
        public System.Windows.Forms.TextBox TxtProd;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox TxtPreço;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.ComboBox CbRota;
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
        private System.Windows.Forms.DataGridViewTextBoxColumn Rota;
        private System.Windows.Forms.DataGridView DgvFornecedor;
        private System.Windows.Forms.DataGridViewTextBoxColumn IdProd;
        private System.Windows.Forms.DataGridViewTextBoxColumn DescriçaoProd;
        private System.Windows.Forms.DataGridViewTextBoxColumn M;
        private System.Windows.Forms.DataGridViewTextBoxColumn T;
        private System.Windows.Forms.DataGridViewTextBoxColumn RotaForn;
        private System.Windows.Forms.DataGridView DgvProdutos;
        private System.Windows.Forms.Label LbRanking;
    }
}
