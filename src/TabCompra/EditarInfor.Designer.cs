namespace BrinoNor.TabCompra
{
    partial class EditarInfor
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

        private void InitializeComponent()
        {
            panel1 = new Panel();
            LbTitulo = new Label();
            LbProduto = new Label();
            LbFornecedor = new Label();
            label1 = new Label();
            comboBox1 = new ComboBox();
            label2 = new Label();
            PanelTurno = new Panel();
            CbManha = new CheckBox();
            CbTarde = new CheckBox();
            label3 = new Label();
            PanelOrdem = new Panel();
            RbPrimario = new RadioButton();
            RbSecundario = new RadioButton();
            BtSair = new Button();
            BtSalvar = new Button();
            panel1.SuspendLayout();
            PanelTurno.SuspendLayout();
            PanelOrdem.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(LbProduto);
            panel1.Controls.Add(LbFornecedor);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(comboBox1);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(PanelTurno);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(PanelOrdem);
            panel1.Controls.Add(BtSair);
            panel1.Controls.Add(BtSalvar);
            panel1.Location = new Point(2, 2);
            panel1.Name = "panel1";
            panel1.Size = new Size(460, 320);
            panel1.TabIndex = 0;
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new Size(337, 32);
            LbTitulo.TabIndex = 0;
            LbTitulo.Text = "PRODUTO DO FORNECEDOR";
            // 
            // LbProduto
            // 
            LbProduto.AutoSize = true;
            LbProduto.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            LbProduto.ForeColor = Color.White;
            LbProduto.Location = new Point(16, 48);
            LbProduto.Name = "LbProduto";
            LbProduto.Size = new Size(97, 25);
            LbProduto.TabIndex = 1;
            LbProduto.Text = "Produto: ";
            // 
            // LbFornecedor
            // 
            LbFornecedor.AutoSize = true;
            LbFornecedor.Font = new Font("Segoe UI", 10F);
            LbFornecedor.ForeColor = Color.Silver;
            LbFornecedor.Location = new Point(16, 76);
            LbFornecedor.Name = "LbFornecedor";
            LbFornecedor.Size = new Size(105, 23);
            LbFornecedor.TabIndex = 2;
            LbFornecedor.Text = "Fornecedor: ";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(16, 103);
            label1.Name = "label1";
            label1.Size = new Size(45, 20);
            label1.TabIndex = 3;
            label1.Text = "ROTA";
            // 
            // comboBox1
            // 
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.Font = new Font("Segoe UI", 12F);
            comboBox1.FormattingEnabled = true;
            comboBox1.Location = new Point(14, 126);
            comboBox1.Name = "comboBox1";
            comboBox1.Size = new Size(432, 36);
            comboBox1.TabIndex = 0;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9F);
            label2.ForeColor = Color.Silver;
            label2.Location = new Point(14, 171);
            label2.Name = "label2";
            label2.Size = new Size(58, 20);
            label2.TabIndex = 4;
            label2.Text = "TURNO";
            // 
            // PanelTurno
            // 
            PanelTurno.Controls.Add(CbManha);
            PanelTurno.Controls.Add(CbTarde);
            PanelTurno.Location = new Point(14, 192);
            PanelTurno.Name = "PanelTurno";
            PanelTurno.Size = new Size(176, 40);
            PanelTurno.TabIndex = 1;
            // 
            // CbManha
            // 
            CbManha.Appearance = Appearance.Button;
            CbManha.BackColor = Color.FromArgb(45, 45, 48);
            CbManha.FlatAppearance.BorderSize = 0;
            CbManha.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            CbManha.FlatStyle = FlatStyle.Flat;
            CbManha.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            CbManha.ForeColor = Color.White;
            CbManha.Location = new Point(0, 2);
            CbManha.Name = "CbManha";
            CbManha.Size = new Size(92, 36);
            CbManha.TabIndex = 0;
            CbManha.Text = "MANHÃ";
            CbManha.TextAlign = ContentAlignment.MiddleCenter;
            CbManha.UseVisualStyleBackColor = false;
            // 
            // CbTarde
            // 
            CbTarde.Appearance = Appearance.Button;
            CbTarde.BackColor = Color.FromArgb(45, 45, 48);
            CbTarde.FlatAppearance.BorderSize = 0;
            CbTarde.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            CbTarde.FlatStyle = FlatStyle.Flat;
            CbTarde.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            CbTarde.ForeColor = Color.White;
            CbTarde.Location = new Point(96, 2);
            CbTarde.Name = "CbTarde";
            CbTarde.Size = new Size(78, 36);
            CbTarde.TabIndex = 1;
            CbTarde.Text = "TARDE";
            CbTarde.TextAlign = ContentAlignment.MiddleCenter;
            CbTarde.UseVisualStyleBackColor = false;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9F);
            label3.ForeColor = Color.Silver;
            label3.Location = new Point(196, 169);
            label3.Name = "label3";
            label3.Size = new Size(61, 20);
            label3.TabIndex = 5;
            label3.Text = "ORDEM";
            // 
            // PanelOrdem
            // 
            PanelOrdem.Controls.Add(RbPrimario);
            PanelOrdem.Controls.Add(RbSecundario);
            PanelOrdem.Location = new Point(196, 192);
            PanelOrdem.Name = "PanelOrdem";
            PanelOrdem.Size = new Size(250, 40);
            PanelOrdem.TabIndex = 2;
            // 
            // RbPrimario
            // 
            RbPrimario.Appearance = Appearance.Button;
            RbPrimario.BackColor = Color.FromArgb(45, 45, 48);
            RbPrimario.FlatAppearance.BorderSize = 0;
            RbPrimario.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbPrimario.FlatStyle = FlatStyle.Flat;
            RbPrimario.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            RbPrimario.ForeColor = Color.White;
            RbPrimario.Location = new Point(0, 2);
            RbPrimario.Name = "RbPrimario";
            RbPrimario.Size = new Size(108, 36);
            RbPrimario.TabIndex = 0;
            RbPrimario.Text = "PRIMÁRIO";
            RbPrimario.TextAlign = ContentAlignment.MiddleCenter;
            RbPrimario.UseVisualStyleBackColor = false;
            // 
            // RbSecundario
            // 
            RbSecundario.Appearance = Appearance.Button;
            RbSecundario.BackColor = Color.FromArgb(45, 45, 48);
            RbSecundario.FlatAppearance.BorderSize = 0;
            RbSecundario.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbSecundario.FlatStyle = FlatStyle.Flat;
            RbSecundario.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            RbSecundario.ForeColor = Color.White;
            RbSecundario.Location = new Point(112, 2);
            RbSecundario.Name = "RbSecundario";
            RbSecundario.Size = new Size(134, 36);
            RbSecundario.TabIndex = 1;
            RbSecundario.Text = "SECUNDÁRIO";
            RbSecundario.TextAlign = ContentAlignment.MiddleCenter;
            RbSecundario.UseVisualStyleBackColor = false;
            // 
            // BtSair
            // 
            BtSair.FlatStyle = FlatStyle.Flat;
            BtSair.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtSair.ForeColor = Color.White;
            BtSair.Image = Properties.Resources.Close_32;
            BtSair.Location = new Point(14, 262);
            BtSair.Name = "BtSair";
            BtSair.Size = new Size(168, 44);
            BtSair.TabIndex = 3;
            BtSair.Text = " CANCELAR";
            BtSair.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtSair.UseVisualStyleBackColor = false;
            BtSair.Click += BtSair_Click;
            // 
            // BtSalvar
            // 
            BtSalvar.FlatStyle = FlatStyle.Flat;
            BtSalvar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtSalvar.ForeColor = Color.White;
            BtSalvar.Image = Properties.Resources.Salvar_32;
            BtSalvar.Location = new Point(279, 262);
            BtSalvar.Name = "BtSalvar";
            BtSalvar.Size = new Size(167, 44);
            BtSalvar.TabIndex = 4;
            BtSalvar.Text = " SALVAR";
            BtSalvar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += BtSalvar_Click;
            // 
            // EditarInfor
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(37, 99, 235);
            ClientSize = new Size(464, 324);
            Controls.Add(panel1);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "EditarInfor";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            PanelTurno.ResumeLayout(false);
            PanelOrdem.ResumeLayout(false);
            ResumeLayout(false);
        }

        private Panel panel1;
        private Label LbTitulo;
        public Label LbProduto;
        public Label LbFornecedor;
        public Label label1;
        public ComboBox comboBox1;
        private Label label2;
        private Panel PanelTurno;
        public CheckBox CbManha;
        public CheckBox CbTarde;
        private Label label3;
        private Panel PanelOrdem;
        public RadioButton RbPrimario;
        public RadioButton RbSecundario;
        private Button BtSair;
        private Button BtSalvar;
    }
}
