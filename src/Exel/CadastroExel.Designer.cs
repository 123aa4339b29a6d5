namespace BrinoNor.Exel
{
    partial class CadastroExel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            panel1 = new Panel();
            LbTitulo = new Label();
            groupBox1 = new GroupBox();
            BtCriarModeloCliente = new Button();
            BtImportCliente = new Button();
            groupBox2 = new GroupBox();
            BtCriarModeloProd = new Button();
            BtImportProd = new Button();
            LbDica = new Label();
            BtFechar = new Button();
            panel1.SuspendLayout();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(groupBox1);
            panel1.Controls.Add(groupBox2);
            panel1.Controls.Add(LbDica);
            panel1.Controls.Add(BtFechar);
            panel1.Location = new Point(2, 2);
            panel1.Name = "panel1";
            panel1.Size = new Size(520, 330);
            panel1.TabIndex = 0;
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new Size(324, 32);
            LbTitulo.TabIndex = 0;
            LbTitulo.Text = "CADASTRO POR PLANILHA";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(BtCriarModeloCliente);
            groupBox1.Controls.Add(BtImportCliente);
            groupBox1.ForeColor = Color.White;
            groupBox1.Location = new Point(14, 52);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(492, 88);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Clientes";
            // 
            // BtCriarModeloCliente
            // 
            BtCriarModeloCliente.FlatStyle = FlatStyle.Flat;
            BtCriarModeloCliente.ForeColor = Color.White;
            BtCriarModeloCliente.Image = Properties.Resources.exel_30x30;
            BtCriarModeloCliente.Location = new Point(14, 32);
            BtCriarModeloCliente.Name = "BtCriarModeloCliente";
            BtCriarModeloCliente.Size = new Size(224, 42);
            BtCriarModeloCliente.TabIndex = 0;
            BtCriarModeloCliente.Text = "CRIAR MODELO";
            BtCriarModeloCliente.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtCriarModeloCliente.UseVisualStyleBackColor = false;
            BtCriarModeloCliente.Click += BtCriarModeloCliente_Click;
            // 
            // BtImportCliente
            // 
            BtImportCliente.FlatStyle = FlatStyle.Flat;
            BtImportCliente.ForeColor = Color.White;
            BtImportCliente.Image = Properties.Resources.importar_exel;
            BtImportCliente.Location = new Point(250, 32);
            BtImportCliente.Name = "BtImportCliente";
            BtImportCliente.Size = new Size(228, 42);
            BtImportCliente.TabIndex = 1;
            BtImportCliente.Text = "IMPORTAR PLANILHA";
            BtImportCliente.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtImportCliente.UseVisualStyleBackColor = false;
            BtImportCliente.Click += BtImportCliente_Click;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(BtCriarModeloProd);
            groupBox2.Controls.Add(BtImportProd);
            groupBox2.ForeColor = Color.White;
            groupBox2.Location = new Point(14, 152);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(492, 88);
            groupBox2.TabIndex = 1;
            groupBox2.TabStop = false;
            groupBox2.Text = "Produtos";
            // 
            // BtCriarModeloProd
            // 
            BtCriarModeloProd.FlatStyle = FlatStyle.Flat;
            BtCriarModeloProd.ForeColor = Color.White;
            BtCriarModeloProd.Image = Properties.Resources.exel_30x30;
            BtCriarModeloProd.Location = new Point(14, 32);
            BtCriarModeloProd.Name = "BtCriarModeloProd";
            BtCriarModeloProd.Size = new Size(224, 42);
            BtCriarModeloProd.TabIndex = 0;
            BtCriarModeloProd.Text = "CRIAR MODELO";
            BtCriarModeloProd.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtCriarModeloProd.UseVisualStyleBackColor = false;
            BtCriarModeloProd.Click += BtCriarModeloProd_Click;
            // 
            // BtImportProd
            // 
            BtImportProd.FlatStyle = FlatStyle.Flat;
            BtImportProd.ForeColor = Color.White;
            BtImportProd.Image = Properties.Resources.importar_exel;
            BtImportProd.Location = new Point(250, 32);
            BtImportProd.Name = "BtImportProd";
            BtImportProd.Size = new Size(228, 42);
            BtImportProd.TabIndex = 1;
            BtImportProd.Text = "IMPORTAR PLANILHA";
            BtImportProd.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtImportProd.UseVisualStyleBackColor = false;
            BtImportProd.Click += BtImportProd_Click;
            // 
            // LbDica
            // 
            LbDica.Font = new Font("Segoe UI", 9F);
            LbDica.ForeColor = Color.Gray;
            LbDica.Location = new Point(16, 250);
            LbDica.Name = "LbDica";
            LbDica.Size = new Size(338, 44);
            LbDica.TabIndex = 2;
            LbDica.Text = "Use o modelo: a aba precisa se chamar Plan1. Códigos repetidos são pulados.";
            // 
            // BtFechar
            // 
            BtFechar.FlatStyle = FlatStyle.Flat;
            BtFechar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtFechar.ForeColor = Color.White;
            BtFechar.Location = new Point(360, 276);
            BtFechar.Name = "BtFechar";
            BtFechar.Size = new Size(150, 44);
            BtFechar.TabIndex = 3;
            BtFechar.Text = "FECHAR - ESC";
            BtFechar.UseVisualStyleBackColor = false;
            BtFechar.Click += BtFechar_Click;
            // 
            // CadastroExel
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(37, 99, 235);
            ClientSize = new Size(524, 334);
            Controls.Add(panel1);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CadastroExel";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            ResumeLayout(false);
        }

        private Panel panel1;
        private Label LbTitulo;
        private GroupBox groupBox1;
        private Button BtCriarModeloCliente;
        private Button BtImportCliente;
        private GroupBox groupBox2;
        private Button BtCriarModeloProd;
        private Button BtImportProd;
        private Label LbDica;
        private Button BtFechar;
    }
}
