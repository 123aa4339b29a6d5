namespace BrinoNor.Gastos
{
    partial class Ferramentas
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel PanelMenu;
        private System.Windows.Forms.Panel PanelFormularios;
        private System.Windows.Forms.Label LbVazio;
        private System.Windows.Forms.Label LbTitulo;

        private System.Windows.Forms.Label LbSecaoGastos;
        private System.Windows.Forms.Button BtGastosLancar;
        private System.Windows.Forms.Button BtGastosRelatorio;

        private System.Windows.Forms.Label LbSecaoVeiculos;
        private System.Windows.Forms.Button BtVeicLancar;
        private System.Windows.Forms.Button BtVeicRelatorio;
        private System.Windows.Forms.Button BtVeiculos;
        private System.Windows.Forms.Button BtTiposGasto;
        private System.Windows.Forms.Button BtLocais;

        private System.Windows.Forms.Label LbSecaoCaixas;
        private System.Windows.Forms.Button BtCaixasRelatorios;
        private System.Windows.Forms.Button BtCaixasGrafico;
        private System.Windows.Forms.Button BtCaixasScanner;
        private System.Windows.Forms.Button BtCaixasCadastro;

        private System.Windows.Forms.Label LbSecaoNfe;
        private System.Windows.Forms.Button BtNfeXml;
        private System.Windows.Forms.Button BtNfeFerramentas;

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
            PanelMenu = new Panel();
            LbTitulo = new Label();

            LbSecaoGastos = new Label();
            BtGastosLancar = new Button();
            BtGastosRelatorio = new Button();

            LbSecaoVeiculos = new Label();
            BtVeicLancar = new Button();
            BtVeicRelatorio = new Button();
            BtVeiculos = new Button();
            BtTiposGasto = new Button();
            BtLocais = new Button();

            LbSecaoCaixas = new Label();
            BtCaixasRelatorios = new Button();
            BtCaixasGrafico = new Button();
            BtCaixasScanner = new Button();
            BtCaixasCadastro = new Button();

            LbSecaoNfe = new Label();
            BtNfeXml = new Button();
            BtNfeFerramentas = new Button();

            PanelFormularios = new Panel();
            LbVazio = new Label();
            PanelMenu.SuspendLayout();
            PanelFormularios.SuspendLayout();
            SuspendLayout();
            //
            // PanelMenu
            //
            PanelMenu.AutoScroll = true;
            PanelMenu.BackColor = Color.FromArgb(28, 28, 28);
            PanelMenu.Controls.Add(LbTitulo);
            PanelMenu.Controls.Add(LbSecaoGastos);
            PanelMenu.Controls.Add(BtGastosLancar);
            PanelMenu.Controls.Add(BtGastosRelatorio);
            PanelMenu.Controls.Add(LbSecaoVeiculos);
            PanelMenu.Controls.Add(BtVeicLancar);
            PanelMenu.Controls.Add(BtVeicRelatorio);
            PanelMenu.Controls.Add(BtVeiculos);
            PanelMenu.Controls.Add(BtTiposGasto);
            PanelMenu.Controls.Add(BtLocais);
            PanelMenu.Controls.Add(LbSecaoCaixas);
            PanelMenu.Controls.Add(BtCaixasRelatorios);
            PanelMenu.Controls.Add(BtCaixasGrafico);
            PanelMenu.Controls.Add(BtCaixasScanner);
            PanelMenu.Controls.Add(BtCaixasCadastro);
            PanelMenu.Controls.Add(LbSecaoNfe);
            PanelMenu.Controls.Add(BtNfeXml);
            PanelMenu.Controls.Add(BtNfeFerramentas);
            PanelMenu.Dock = DockStyle.Left;
            PanelMenu.Location = new Point(0, 0);
            PanelMenu.Name = "PanelMenu";
            PanelMenu.Size = new Size(232, 672);
            PanelMenu.TabIndex = 0;
            //
            // LbTitulo
            //
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 14);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new Size(167, 30);
            LbTitulo.TabIndex = 0;
            LbTitulo.Text = "FERRAMENTAS";
            //
            // LbSecaoGastos
            //
            LbSecaoGastos.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            LbSecaoGastos.ForeColor = Color.FromArgb(110, 170, 255);
            LbSecaoGastos.Image = Properties.Resources.RelatorioVenda;
            LbSecaoGastos.ImageAlign = ContentAlignment.MiddleLeft;
            LbSecaoGastos.Location = new Point(8, 54);
            LbSecaoGastos.Name = "LbSecaoGastos";
            LbSecaoGastos.Size = new Size(216, 28);
            LbSecaoGastos.TabIndex = 1;
            LbSecaoGastos.Text = "       GASTOS";
            LbSecaoGastos.TextAlign = ContentAlignment.MiddleLeft;
            //
            // BtGastosLancar
            //
            BtGastosLancar.BackColor = Color.FromArgb(28, 28, 28);
            BtGastosLancar.Cursor = Cursors.Hand;
            BtGastosLancar.FlatAppearance.BorderSize = 0;
            BtGastosLancar.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            BtGastosLancar.FlatStyle = FlatStyle.Flat;
            BtGastosLancar.Font = new Font("Segoe UI", 10F);
            BtGastosLancar.ForeColor = Color.Gainsboro;
            BtGastosLancar.Location = new Point(8, 84);
            BtGastosLancar.Name = "BtGastosLancar";
            BtGastosLancar.Padding = new Padding(22, 0, 0, 0);
            BtGastosLancar.Size = new Size(216, 34);
            BtGastosLancar.TabIndex = 1;
            BtGastosLancar.Text = "Lançar gastos";
            BtGastosLancar.TextAlign = ContentAlignment.MiddleLeft;
            BtGastosLancar.UseVisualStyleBackColor = false;
            BtGastosLancar.Click += InserirGastosStripMenuItem_Click;
            //
            // BtGastosRelatorio
            //
            BtGastosRelatorio.BackColor = Color.FromArgb(28, 28, 28);
            BtGastosRelatorio.Cursor = Cursors.Hand;
            BtGastosRelatorio.FlatAppearance.BorderSize = 0;
            BtGastosRelatorio.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            BtGastosRelatorio.FlatStyle = FlatStyle.Flat;
            BtGastosRelatorio.Font = new Font("Segoe UI", 10F);
            BtGastosRelatorio.ForeColor = Color.Gainsboro;
            BtGastosRelatorio.Location = new Point(8, 120);
            BtGastosRelatorio.Name = "BtGastosRelatorio";
            BtGastosRelatorio.Padding = new Padding(22, 0, 0, 0);
            BtGastosRelatorio.Size = new Size(216, 34);
            BtGastosRelatorio.TabIndex = 2;
            BtGastosRelatorio.Text = "Relatório de gastos";
            BtGastosRelatorio.TextAlign = ContentAlignment.MiddleLeft;
            BtGastosRelatorio.UseVisualStyleBackColor = false;
            BtGastosRelatorio.Click += RelatorioGastosToolStripMenuItem1_Click;
            //
            // LbSecaoVeiculos
            //
            LbSecaoVeiculos.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            LbSecaoVeiculos.ForeColor = Color.FromArgb(110, 170, 255);
            LbSecaoVeiculos.Image = Properties.Resources.Veiculos;
            LbSecaoVeiculos.ImageAlign = ContentAlignment.MiddleLeft;
            LbSecaoVeiculos.Location = new Point(8, 164);
            LbSecaoVeiculos.Name = "LbSecaoVeiculos";
            LbSecaoVeiculos.Size = new Size(216, 28);
            LbSecaoVeiculos.TabIndex = 3;
            LbSecaoVeiculos.Text = "       VEÍCULOS";
            LbSecaoVeiculos.TextAlign = ContentAlignment.MiddleLeft;
            //
            // BtVeicLancar
            //
            BtVeicLancar.BackColor = Color.FromArgb(28, 28, 28);
            BtVeicLancar.Cursor = Cursors.Hand;
            BtVeicLancar.FlatAppearance.BorderSize = 0;
            BtVeicLancar.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            BtVeicLancar.FlatStyle = FlatStyle.Flat;
            BtVeicLancar.Font = new Font("Segoe UI", 10F);
            BtVeicLancar.ForeColor = Color.Gainsboro;
            BtVeicLancar.Location = new Point(8, 194);
            BtVeicLancar.Name = "BtVeicLancar";
            BtVeicLancar.Padding = new Padding(22, 0, 0, 0);
            BtVeicLancar.Size = new Size(216, 34);
            BtVeicLancar.TabIndex = 3;
            BtVeicLancar.Text = "Lançar gastos";
            BtVeicLancar.TextAlign = ContentAlignment.MiddleLeft;
            BtVeicLancar.UseVisualStyleBackColor = false;
            BtVeicLancar.Click += INSERIRGASTOSVEICULOSToolStripMenuItem_Click;
            //
            // BtVeicRelatorio
            //
            BtVeicRelatorio.BackColor = Color.FromArgb(28, 28, 28);
            BtVeicRelatorio.Cursor = Cursors.Hand;
            BtVeicRelatorio.FlatAppearance.BorderSize = 0;
            BtVeicRelatorio.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            BtVeicRelatorio.FlatStyle = FlatStyle.Flat;
            BtVeicRelatorio.Font = new Font("Segoe UI", 10F);
            BtVeicRelatorio.ForeColor = Color.Gainsboro;
            BtVeicRelatorio.Location = new Point(8, 230);
            BtVeicRelatorio.Name = "BtVeicRelatorio";
            BtVeicRelatorio.Padding = new Padding(22, 0, 0, 0);
            BtVeicRelatorio.Size = new Size(216, 34);
            BtVeicRelatorio.TabIndex = 4;
            BtVeicRelatorio.Text = "Relatório de gastos";
            BtVeicRelatorio.TextAlign = ContentAlignment.MiddleLeft;
            BtVeicRelatorio.UseVisualStyleBackColor = false;
            BtVeicRelatorio.Click += RELATORIOSToolStripMenuItem_Click;
            //
            // BtVeiculos
            //
            BtVeiculos.BackColor = Color.FromArgb(28, 28, 28);
            BtVeiculos.Cursor = Cursors.Hand;
            BtVeiculos.FlatAppearance.BorderSize = 0;
            BtVeiculos.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            BtVeiculos.FlatStyle = FlatStyle.Flat;
            BtVeiculos.Font = new Font("Segoe UI", 10F);
            BtVeiculos.ForeColor = Color.Gainsboro;
            BtVeiculos.Location = new Point(8, 266);
            BtVeiculos.Name = "BtVeiculos";
            BtVeiculos.Padding = new Padding(22, 0, 0, 0);
            BtVeiculos.Size = new Size(216, 34);
            BtVeiculos.TabIndex = 5;
            BtVeiculos.Text = "Veículos";
            BtVeiculos.TextAlign = ContentAlignment.MiddleLeft;
            BtVeiculos.UseVisualStyleBackColor = false;
            BtVeiculos.Click += CadastrarVeiculosToolStripMenuItem_Click;
            //
            // BtTiposGasto
            //
            BtTiposGasto.BackColor = Color.FromArgb(28, 28, 28);
            BtTiposGasto.Cursor = Cursors.Hand;
            BtTiposGasto.FlatAppearance.BorderSize = 0;
            BtTiposGasto.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            BtTiposGasto.FlatStyle = FlatStyle.Flat;
            BtTiposGasto.Font = new Font("Segoe UI", 10F);
            BtTiposGasto.ForeColor = Color.Gainsboro;
            BtTiposGasto.Location = new Point(8, 302);
            BtTiposGasto.Name = "BtTiposGasto";
            BtTiposGasto.Padding = new Padding(22, 0, 0, 0);
            BtTiposGasto.Size = new Size(216, 34);
            BtTiposGasto.TabIndex = 6;
            BtTiposGasto.Text = "Tipos de gasto";
            BtTiposGasto.TextAlign = ContentAlignment.MiddleLeft;
            BtTiposGasto.UseVisualStyleBackColor = false;
            BtTiposGasto.Click += CADASTRARTIPOGASTOSToolStripMenuItem_Click;
            //
            // BtLocais
            //
            BtLocais.BackColor = Color.FromArgb(28, 28, 28);
            BtLocais.Cursor = Cursors.Hand;
            BtLocais.FlatAppearance.BorderSize = 0;
            BtLocais.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            BtLocais.FlatStyle = FlatStyle.Flat;
            BtLocais.Font = new Font("Segoe UI", 10F);
            BtLocais.ForeColor = Color.Gainsboro;
            BtLocais.Location = new Point(8, 338);
            BtLocais.Name = "BtLocais";
            BtLocais.Padding = new Padding(22, 0, 0, 0);
            BtLocais.Size = new Size(216, 34);
            BtLocais.TabIndex = 7;
            BtLocais.Text = "Locais";
            BtLocais.TextAlign = ContentAlignment.MiddleLeft;
            BtLocais.UseVisualStyleBackColor = false;
            BtLocais.Click += CADASTROLOCAISToolStripMenuItem_Click;
            //
            // LbSecaoCaixas
            //
            LbSecaoCaixas.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            LbSecaoCaixas.ForeColor = Color.FromArgb(110, 170, 255);
            LbSecaoCaixas.Image = Properties.Resources.qr_code_24dp;
            LbSecaoCaixas.ImageAlign = ContentAlignment.MiddleLeft;
            LbSecaoCaixas.Location = new Point(8, 382);
            LbSecaoCaixas.Name = "LbSecaoCaixas";
            LbSecaoCaixas.Size = new Size(216, 28);
            LbSecaoCaixas.TabIndex = 8;
            LbSecaoCaixas.Text = "       CONTROLE DE CAIXAS";
            LbSecaoCaixas.TextAlign = ContentAlignment.MiddleLeft;
            //
            // BtCaixasRelatorios
            //
            BtCaixasRelatorios.BackColor = Color.FromArgb(28, 28, 28);
            BtCaixasRelatorios.Cursor = Cursors.Hand;
            BtCaixasRelatorios.FlatAppearance.BorderSize = 0;
            BtCaixasRelatorios.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            BtCaixasRelatorios.FlatStyle = FlatStyle.Flat;
            BtCaixasRelatorios.Font = new Font("Segoe UI", 10F);
            BtCaixasRelatorios.ForeColor = Color.Gainsboro;
            BtCaixasRelatorios.Location = new Point(8, 412);
            BtCaixasRelatorios.Name = "BtCaixasRelatorios";
            BtCaixasRelatorios.Padding = new Padding(22, 0, 0, 0);
            BtCaixasRelatorios.Size = new Size(216, 34);
            BtCaixasRelatorios.TabIndex = 8;
            BtCaixasRelatorios.Text = "Relatórios";
            BtCaixasRelatorios.TextAlign = ContentAlignment.MiddleLeft;
            BtCaixasRelatorios.UseVisualStyleBackColor = false;
            BtCaixasRelatorios.Click += RelatoriosCliente_Click;
            //
            // BtCaixasGrafico
            //
            BtCaixasGrafico.BackColor = Color.FromArgb(28, 28, 28);
            BtCaixasGrafico.Cursor = Cursors.Hand;
            BtCaixasGrafico.FlatAppearance.BorderSize = 0;
            BtCaixasGrafico.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            BtCaixasGrafico.FlatStyle = FlatStyle.Flat;
            BtCaixasGrafico.Font = new Font("Segoe UI", 10F);
            BtCaixasGrafico.ForeColor = Color.Gainsboro;
            BtCaixasGrafico.Location = new Point(8, 448);
            BtCaixasGrafico.Name = "BtCaixasGrafico";
            BtCaixasGrafico.Padding = new Padding(22, 0, 0, 0);
            BtCaixasGrafico.Size = new Size(216, 34);
            BtCaixasGrafico.TabIndex = 9;
            BtCaixasGrafico.Text = "Gráfico de perdas";
            BtCaixasGrafico.TextAlign = ContentAlignment.MiddleLeft;
            BtCaixasGrafico.UseVisualStyleBackColor = false;
            BtCaixasGrafico.Click += GRAFICODEPERCASToolStripMenuItem_Click;
            //
            // BtCaixasScanner
            //
            BtCaixasScanner.BackColor = Color.FromArgb(28, 28, 28);
            BtCaixasScanner.Cursor = Cursors.Hand;
            BtCaixasScanner.FlatAppearance.BorderSize = 0;
            BtCaixasScanner.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            BtCaixasScanner.FlatStyle = FlatStyle.Flat;
            BtCaixasScanner.Font = new Font("Segoe UI", 10F);
            BtCaixasScanner.ForeColor = Color.Gainsboro;
            BtCaixasScanner.Location = new Point(8, 484);
            BtCaixasScanner.Name = "BtCaixasScanner";
            BtCaixasScanner.Padding = new Padding(22, 0, 0, 0);
            BtCaixasScanner.Size = new Size(216, 34);
            BtCaixasScanner.TabIndex = 10;
            BtCaixasScanner.Text = "Scanner";
            BtCaixasScanner.TextAlign = ContentAlignment.MiddleLeft;
            BtCaixasScanner.UseVisualStyleBackColor = false;
            BtCaixasScanner.Click += Scanner_Click;
            //
            // BtCaixasCadastro
            //
            BtCaixasCadastro.BackColor = Color.FromArgb(28, 28, 28);
            BtCaixasCadastro.Cursor = Cursors.Hand;
            BtCaixasCadastro.FlatAppearance.BorderSize = 0;
            BtCaixasCadastro.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            BtCaixasCadastro.FlatStyle = FlatStyle.Flat;
            BtCaixasCadastro.Font = new Font("Segoe UI", 10F);
            BtCaixasCadastro.ForeColor = Color.Gainsboro;
            BtCaixasCadastro.Location = new Point(8, 520);
            BtCaixasCadastro.Name = "BtCaixasCadastro";
            BtCaixasCadastro.Padding = new Padding(22, 0, 0, 0);
            BtCaixasCadastro.Size = new Size(216, 34);
            BtCaixasCadastro.TabIndex = 11;
            BtCaixasCadastro.Text = "Cadastro de caixas";
            BtCaixasCadastro.TextAlign = ContentAlignment.MiddleLeft;
            BtCaixasCadastro.UseVisualStyleBackColor = false;
            BtCaixasCadastro.Click += CadastroCaixasToolStripMenuItem_Click;
            //
            // LbSecaoNfe
            //
            LbSecaoNfe.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            LbSecaoNfe.ForeColor = Color.FromArgb(110, 170, 255);
            LbSecaoNfe.Image = Properties.Resources.nfe30x30;
            LbSecaoNfe.ImageAlign = ContentAlignment.MiddleLeft;
            LbSecaoNfe.Location = new Point(8, 564);
            LbSecaoNfe.Name = "LbSecaoNfe";
            LbSecaoNfe.Size = new Size(216, 28);
            LbSecaoNfe.TabIndex = 12;
            LbSecaoNfe.Text = "       NF-e";
            LbSecaoNfe.TextAlign = ContentAlignment.MiddleLeft;
            //
            // BtNfeXml
            //
            BtNfeXml.BackColor = Color.FromArgb(28, 28, 28);
            BtNfeXml.Cursor = Cursors.Hand;
            BtNfeXml.FlatAppearance.BorderSize = 0;
            BtNfeXml.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            BtNfeXml.FlatStyle = FlatStyle.Flat;
            BtNfeXml.Font = new Font("Segoe UI", 10F);
            BtNfeXml.ForeColor = Color.Gainsboro;
            BtNfeXml.Location = new Point(8, 594);
            BtNfeXml.Name = "BtNfeXml";
            BtNfeXml.Padding = new Padding(22, 0, 0, 0);
            BtNfeXml.Size = new Size(216, 34);
            BtNfeXml.TabIndex = 12;
            BtNfeXml.Text = "Consultar e somar XML";
            BtNfeXml.TextAlign = ContentAlignment.MiddleLeft;
            BtNfeXml.UseVisualStyleBackColor = false;
            BtNfeXml.Click += ConsultarXmlToolStripMenuItem_Click;
            //
            // BtNfeFerramentas
            //
            BtNfeFerramentas.BackColor = Color.FromArgb(28, 28, 28);
            BtNfeFerramentas.Cursor = Cursors.Hand;
            BtNfeFerramentas.FlatAppearance.BorderSize = 0;
            BtNfeFerramentas.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            BtNfeFerramentas.FlatStyle = FlatStyle.Flat;
            BtNfeFerramentas.Font = new Font("Segoe UI", 10F);
            BtNfeFerramentas.ForeColor = Color.Gainsboro;
            BtNfeFerramentas.Location = new Point(8, 630);
            BtNfeFerramentas.Name = "BtNfeFerramentas";
            BtNfeFerramentas.Padding = new Padding(22, 0, 0, 0);
            BtNfeFerramentas.Size = new Size(216, 34);
            BtNfeFerramentas.TabIndex = 13;
            BtNfeFerramentas.Text = "Outras ferramentas";
            BtNfeFerramentas.TextAlign = ContentAlignment.MiddleLeft;
            BtNfeFerramentas.UseVisualStyleBackColor = false;
            BtNfeFerramentas.Click += OutrasFerramentasToolStripMenuItem_Click;
            //
            // PanelFormularios
            //
            PanelFormularios.BackColor = Color.FromArgb(14, 14, 14);
            PanelFormularios.Controls.Add(LbVazio);
            PanelFormularios.Dock = DockStyle.Fill;
            PanelFormularios.Location = new Point(232, 0);
            PanelFormularios.Name = "PanelFormularios";
            PanelFormularios.Size = new Size(888, 672);
            PanelFormularios.TabIndex = 1;
            //
            // LbVazio
            //
            LbVazio.Dock = DockStyle.Fill;
            LbVazio.Font = new Font("Segoe UI", 12F);
            LbVazio.ForeColor = Color.Gray;
            LbVazio.Location = new Point(0, 0);
            LbVazio.Name = "LbVazio";
            LbVazio.Size = new Size(888, 672);
            LbVazio.TabIndex = 0;
            LbVazio.Text = "Escolha uma ferramenta no menu ao lado";
            LbVazio.TextAlign = ContentAlignment.MiddleCenter;
            //
            // Ferramentas
            //
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(14, 14, 14);
            ClientSize = new Size(1120, 672);
            Controls.Add(PanelFormularios);
            Controls.Add(PanelMenu);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Name = "Ferramentas";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Load += Ferramentas_Load;
            PanelMenu.ResumeLayout(false);
            PanelMenu.PerformLayout();
            PanelFormularios.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
