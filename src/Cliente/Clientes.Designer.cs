namespace BrinoNor.Cliente
{
    partial class Clientes
    {
        private System.ComponentModel.IContainer components;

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
            groupBox1 = new GroupBox();
            label1 = new Label();
            TxtLocalizar = new TextBox();
            label18 = new Label();
            CbRedes = new ComboBox();
            label13 = new Label();
            CbRotas = new ComboBox();
            BtCadastar = new Button();
            Codigo = new DataGridViewTextBoxColumn();
            Apelido = new DataGridViewTextBoxColumn();
            Nome = new DataGridViewTextBoxColumn();
            Cidade = new DataGridViewTextBoxColumn();
            Bairro = new DataGridViewTextBoxColumn();
            Cel = new DataGridViewTextBoxColumn();
            Rota = new DataGridViewTextBoxColumn();
            EditarToolStripMenuItem = new ToolStripMenuItem();
            PreçosToolStripMenuItem = new ToolStripMenuItem();
            CadastrarContatosToolStripMenuItem = new ToolStripMenuItem();
            CadastrarPromoçaoToolStripMenuItem = new ToolStripMenuItem();
            ConfigBoletoToolStripMenuItem = new ToolStripMenuItem();
            contextMenuStrip1 = new ContextMenuStrip(components);
            dataGridView1 = new DataGridView();
            LbDica = new Label();
            LbTotal = new Label();
            groupBox1.SuspendLayout();
            contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(TxtLocalizar);
            groupBox1.Controls.Add(label18);
            groupBox1.Controls.Add(CbRedes);
            groupBox1.Controls.Add(label13);
            groupBox1.Controls.Add(CbRotas);
            groupBox1.Controls.Add(BtCadastar);
            groupBox1.ForeColor = Color.White;
            groupBox1.Location = new Point(9, 4);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(1102, 92);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Filtros";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(14, 22);
            label1.Name = "label1";
            label1.Size = new Size(121, 20);
            label1.TabIndex = 0;
            label1.Text = "LOCALIZAR   [F2]";
            // 
            // TxtLocalizar
            // 
            TxtLocalizar.BackColor = Color.White;
            TxtLocalizar.BorderStyle = BorderStyle.FixedSingle;
            TxtLocalizar.CharacterCasing = CharacterCasing.Upper;
            TxtLocalizar.Font = new Font("Segoe UI", 12F);
            TxtLocalizar.Location = new Point(14, 44);
            TxtLocalizar.Name = "TxtLocalizar";
            TxtLocalizar.PlaceholderText = "NOME, APELIDO, CÓDIGO OU CIDADE";
            TxtLocalizar.Size = new Size(420, 34);
            TxtLocalizar.TabIndex = 0;
            TxtLocalizar.TextChanged += TxtLocalizar_TextChanged;
            // 
            // label18
            // 
            label18.AutoSize = true;
            label18.Font = new Font("Segoe UI", 9F);
            label18.ForeColor = Color.Silver;
            label18.Location = new Point(448, 22);
            label18.Name = "label18";
            label18.Size = new Size(45, 20);
            label18.TabIndex = 1;
            label18.Text = "REDE";
            // 
            // CbRedes
            // 
            CbRedes.DropDownStyle = ComboBoxStyle.DropDownList;
            CbRedes.Font = new Font("Segoe UI", 12F);
            CbRedes.FormattingEnabled = true;
            CbRedes.Location = new Point(448, 44);
            CbRedes.Name = "CbRedes";
            CbRedes.Size = new Size(240, 36);
            CbRedes.TabIndex = 1;
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Font = new Font("Segoe UI", 9F);
            label13.ForeColor = Color.Silver;
            label13.Location = new Point(700, 22);
            label13.Name = "label13";
            label13.Size = new Size(45, 20);
            label13.TabIndex = 2;
            label13.Text = "ROTA";
            // 
            // CbRotas
            // 
            CbRotas.DropDownStyle = ComboBoxStyle.DropDownList;
            CbRotas.Font = new Font("Segoe UI", 12F);
            CbRotas.FormattingEnabled = true;
            CbRotas.Location = new Point(700, 44);
            CbRotas.Name = "CbRotas";
            CbRotas.Size = new Size(190, 36);
            CbRotas.TabIndex = 2;
            // 
            // BtCadastar
            // 
            BtCadastar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            BtCadastar.FlatStyle = FlatStyle.Flat;
            BtCadastar.ForeColor = Color.White;
            BtCadastar.Image = Properties.Resources.add_20x20;
            BtCadastar.Location = new Point(916, 42);
            BtCadastar.Name = "BtCadastar";
            BtCadastar.Size = new Size(180, 40);
            BtCadastar.TabIndex = 3;
            BtCadastar.Text = "NOVO CLIENTE";
            BtCadastar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtCadastar.UseVisualStyleBackColor = false;
            BtCadastar.Click += BtCadastar_Click;
            // 
            // Codigo
            // 
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            Codigo.DefaultCellStyle = dataGridViewCellStyle1;
            Codigo.HeaderText = "Código";
            Codigo.MaxInputLength = 32;
            Codigo.MinimumWidth = 6;
            Codigo.Name = "Codigo";
            Codigo.ReadOnly = true;
            Codigo.SortMode = DataGridViewColumnSortMode.NotSortable;
            Codigo.Width = 80;
            // 
            // Apelido
            // 
            Apelido.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Apelido.HeaderText = "Apelido";
            Apelido.MaxInputLength = 64;
            Apelido.MinimumWidth = 160;
            Apelido.Name = "Apelido";
            Apelido.ReadOnly = true;
            Apelido.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Nome
            // 
            Nome.HeaderText = "Nome / Razão social";
            Nome.MaxInputLength = 64;
            Nome.MinimumWidth = 6;
            Nome.Name = "Nome";
            Nome.ReadOnly = true;
            Nome.SortMode = DataGridViewColumnSortMode.NotSortable;
            Nome.Width = 300;
            // 
            // Cidade
            // 
            Cidade.HeaderText = "Cidade";
            Cidade.MinimumWidth = 6;
            Cidade.Name = "Cidade";
            Cidade.ReadOnly = true;
            Cidade.SortMode = DataGridViewColumnSortMode.NotSortable;
            Cidade.Width = 150;
            // 
            // Bairro
            // 
            Bairro.HeaderText = "Bairro";
            Bairro.MinimumWidth = 6;
            Bairro.Name = "Bairro";
            Bairro.ReadOnly = true;
            Bairro.SortMode = DataGridViewColumnSortMode.NotSortable;
            Bairro.Width = 150;
            // 
            // Cel
            // 
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            Cel.DefaultCellStyle = dataGridViewCellStyle2;
            Cel.HeaderText = "Celular";
            Cel.MinimumWidth = 6;
            Cel.Name = "Cel";
            Cel.ReadOnly = true;
            Cel.SortMode = DataGridViewColumnSortMode.NotSortable;
            Cel.Width = 140;
            // 
            // Rota
            // 
            Rota.HeaderText = "Rota";
            Rota.MaxInputLength = 64;
            Rota.MinimumWidth = 6;
            Rota.Name = "Rota";
            Rota.ReadOnly = true;
            Rota.SortMode = DataGridViewColumnSortMode.NotSortable;
            Rota.Width = 150;
            // 
            // EditarToolStripMenuItem
            // 
            EditarToolStripMenuItem.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            EditarToolStripMenuItem.Image = Properties.Resources.editar_25x25;
            EditarToolStripMenuItem.Name = "EditarToolStripMenuItem";
            EditarToolStripMenuItem.Size = new Size(388, 28);
            EditarToolStripMenuItem.Text = "EDITAR CADASTRO";
            EditarToolStripMenuItem.Click += EditarToolStripMenuItem_Click;
            // 
            // PreçosToolStripMenuItem
            // 
            PreçosToolStripMenuItem.Image = Properties.Resources.editar;
            PreçosToolStripMenuItem.Name = "PreçosToolStripMenuItem";
            PreçosToolStripMenuItem.Size = new Size(388, 28);
            PreçosToolStripMenuItem.Text = "PREÇOS";
            PreçosToolStripMenuItem.Click += PreçosToolStripMenuItem_Click;
            // 
            // CadastrarContatosToolStripMenuItem
            // 
            CadastrarContatosToolStripMenuItem.Image = Properties.Resources.whatsapp;
            CadastrarContatosToolStripMenuItem.Name = "CadastrarContatosToolStripMenuItem";
            CadastrarContatosToolStripMenuItem.Size = new Size(388, 28);
            CadastrarContatosToolStripMenuItem.Text = "CONTATOS PARA ENVIO (WHATSAPP / EMAIL)";
            CadastrarContatosToolStripMenuItem.Click += CadastrarContatosToolStripMenuItem_Click;
            // 
            // CadastrarPromoçaoToolStripMenuItem
            // 
            CadastrarPromoçaoToolStripMenuItem.Image = Properties.Resources.dinheiro;
            CadastrarPromoçaoToolStripMenuItem.Name = "CadastrarPromoçaoToolStripMenuItem";
            CadastrarPromoçaoToolStripMenuItem.Size = new Size(388, 28);
            CadastrarPromoçaoToolStripMenuItem.Text = "CADASTRAR PROMOÇÃO";
            CadastrarPromoçaoToolStripMenuItem.Click += CadastrarPromoçaoToolStripMenuItem_Click;
            // 
            // ConfigBoletoToolStripMenuItem
            // 
            ConfigBoletoToolStripMenuItem.Image = Properties.Resources.BarCode;
            ConfigBoletoToolStripMenuItem.Name = "ConfigBoletoToolStripMenuItem";
            ConfigBoletoToolStripMenuItem.Size = new Size(388, 28);
            ConfigBoletoToolStripMenuItem.Text = "CONFIGURAR BOLETO";
            ConfigBoletoToolStripMenuItem.Click += ConfigBoletoToolStripMenuItem_Click;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.ImageScalingSize = new Size(20, 20);
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { EditarToolStripMenuItem, PreçosToolStripMenuItem, CadastrarContatosToolStripMenuItem, CadastrarPromoçaoToolStripMenuItem, ConfigBoletoToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(389, 144);
            contextMenuStrip1.Opening += ContextMenuStrip1_Opening;
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { Codigo, Apelido, Nome, Cidade, Bairro, Cel, Rota });
            dataGridView1.ContextMenuStrip = contextMenuStrip1;
            dataGridView1.Location = new Point(9, 104);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidth = 45;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowCellToolTips = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new Size(1102, 526);
            dataGridView1.TabIndex = 1;
            dataGridView1.CellMouseDoubleClick += DataGridView1_CellMouseDoubleClick;
            dataGridView1.CellMouseDown += DataGridView1_CellMouseDown;
            dataGridView1.KeyDown += DataGridView1_KeyDown;
            // 
            // LbDica
            // 
            LbDica.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            LbDica.Font = new Font("Segoe UI", 9F);
            LbDica.ForeColor = Color.Gray;
            LbDica.Location = new Point(9, 636);
            LbDica.Name = "LbDica";
            LbDica.Size = new Size(898, 26);
            LbDica.TabIndex = 2;
            LbDica.Text = "Duplo clique ou Enter: editar  •  Botão direito: preços, contatos, promoção e boleto  •  Ctrl+N: novo cliente";
            LbDica.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // LbTotal
            // 
            LbTotal.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            LbTotal.Font = new Font("Segoe UI", 10.5F);
            LbTotal.Location = new Point(911, 636);
            LbTotal.Name = "LbTotal";
            LbTotal.Size = new Size(200, 26);
            LbTotal.TabIndex = 1;
            LbTotal.Text = "0 CLIENTES";
            LbTotal.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Clientes
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(14, 14, 14);
            ClientSize = new Size(1120, 672);
            Controls.Add(LbTotal);
            Controls.Add(LbDica);
            Controls.Add(dataGridView1);
            Controls.Add(groupBox1);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(1000, 500);
            Name = "Clientes";
            StartPosition = FormStartPosition.CenterScreen;
            Load += Clientes_Load;
            KeyDown += Clientes_KeyDown;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private GroupBox groupBox1;
        private Label label1;
        private TextBox TxtLocalizar;
        private Label label18;
        public ComboBox CbRedes;
        private Label label13;
        public ComboBox CbRotas;
        private Button BtCadastar;
        private DataGridViewTextBoxColumn Codigo;
        private DataGridViewTextBoxColumn Apelido;
        private DataGridViewTextBoxColumn Nome;
        private DataGridViewTextBoxColumn Cidade;
        private DataGridViewTextBoxColumn Bairro;
        private DataGridViewTextBoxColumn Cel;
        private DataGridViewTextBoxColumn Rota;
        private ToolStripMenuItem EditarToolStripMenuItem;
        private ToolStripMenuItem PreçosToolStripMenuItem;
        private ToolStripMenuItem CadastrarContatosToolStripMenuItem;
        private ToolStripMenuItem CadastrarPromoçaoToolStripMenuItem;
        private ToolStripMenuItem ConfigBoletoToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip1;
        private DataGridView dataGridView1;
        private Label LbDica;
        private Label LbTotal;
    }
}
