namespace BrinoNor
{
    partial class Inicio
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
            components = new System.ComponentModel.Container();
            PanelMenu = new Panel();
            PromocaoToolStripMenuItem = new Button();
            compraToolStripMenuItem = new Button();
            vendaToolStripMenuItem = new Button();
            LbLogo = new Label();
            BtRecolher = new Button();
            inicioToolStripMenuItem = new Button();
            LbSecaoVendas = new Label();
            TabVendastoolStripMenuItem1 = new Button();
            RelatVendastoolStripMenuItem1 = new Button();
            RelatoriosMensaistoolStripMenuItem = new Button();
            PedidosExelMenuItem = new Button();
            LbSecaoCompras = new Label();
            PlanilhaComprasToolStripMenuItem = new Button();
            RelatoriosComprasToolStripMenuItem = new Button();
            ComprasMensaisToolStripMenuItem = new Button();
            LbSecaoFiscal = new Label();
            RelNFeToolStripMenuItem1 = new Button();
            ManifestoToolStripMenuItem1 = new Button();
            BoletosToolStripMenuItem1 = new Button();
            LbSecaoCadastros = new Label();
            clientesToolStripMenuItem = new Button();
            produtosToolStripMenuItem = new Button();
            fornecedoresToolStripMenuItem = new Button();
            funcionariosToolStripMenuItem = new Button();
            LbSecaoSistema = new Label();
            importarExelToolStripMenuItem = new Button();
            FerramentasToolStripMenuItem1 = new Button();
            configuraçõesToolStripMenuItem = new Button();
            PanelHome = new Panel();
            PanelCentro = new Panel();
            pictureBox1 = new PictureBox();
            LbSaudacao = new Label();
            LbData = new Label();
            LbAcesso = new Label();
            FlowAtalhos = new FlowLayoutPanel();
            TxtSenha = new TextBox();
            panelFormularios = new Panel();
            Dicas = new ToolTip(components);
            PanelMenu.SuspendLayout();
            PanelHome.SuspendLayout();
            PanelCentro.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // PanelMenu
            // 
            PanelMenu.AutoScroll = true;
            PanelMenu.BackColor = Color.FromArgb(18, 18, 18);
            PanelMenu.Controls.Add(PromocaoToolStripMenuItem);
            PanelMenu.Controls.Add(compraToolStripMenuItem);
            PanelMenu.Controls.Add(vendaToolStripMenuItem);
            PanelMenu.Controls.Add(LbLogo);
            PanelMenu.Controls.Add(BtRecolher);
            PanelMenu.Controls.Add(inicioToolStripMenuItem);
            PanelMenu.Controls.Add(LbSecaoVendas);
            PanelMenu.Controls.Add(TabVendastoolStripMenuItem1);
            PanelMenu.Controls.Add(RelatVendastoolStripMenuItem1);
            PanelMenu.Controls.Add(RelatoriosMensaistoolStripMenuItem);
            PanelMenu.Controls.Add(PedidosExelMenuItem);
            PanelMenu.Controls.Add(LbSecaoCompras);
            PanelMenu.Controls.Add(PlanilhaComprasToolStripMenuItem);
            PanelMenu.Controls.Add(RelatoriosComprasToolStripMenuItem);
            PanelMenu.Controls.Add(ComprasMensaisToolStripMenuItem);
            PanelMenu.Controls.Add(LbSecaoFiscal);
            PanelMenu.Controls.Add(RelNFeToolStripMenuItem1);
            PanelMenu.Controls.Add(ManifestoToolStripMenuItem1);
            PanelMenu.Controls.Add(BoletosToolStripMenuItem1);
            PanelMenu.Controls.Add(LbSecaoCadastros);
            PanelMenu.Controls.Add(clientesToolStripMenuItem);
            PanelMenu.Controls.Add(produtosToolStripMenuItem);
            PanelMenu.Controls.Add(fornecedoresToolStripMenuItem);
            PanelMenu.Controls.Add(funcionariosToolStripMenuItem);
            PanelMenu.Controls.Add(LbSecaoSistema);
            PanelMenu.Controls.Add(importarExelToolStripMenuItem);
            PanelMenu.Controls.Add(FerramentasToolStripMenuItem1);
            PanelMenu.Controls.Add(configuraçõesToolStripMenuItem);
            PanelMenu.Dock = DockStyle.Left;
            PanelMenu.Location = new Point(0, 0);
            PanelMenu.Name = "PanelMenu";
            PanelMenu.Size = new Size(279, 710);
            PanelMenu.TabIndex = 0;
            // 
            // PromocaoToolStripMenuItem
            // 
            PromocaoToolStripMenuItem.BackColor = Color.FromArgb(18, 18, 18);
            PromocaoToolStripMenuItem.Cursor = Cursors.Hand;
            PromocaoToolStripMenuItem.FlatAppearance.BorderSize = 0;
            PromocaoToolStripMenuItem.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            PromocaoToolStripMenuItem.FlatStyle = FlatStyle.Flat;
            PromocaoToolStripMenuItem.Font = new Font("Segoe UI", 10.5F);
            PromocaoToolStripMenuItem.ForeColor = Color.Gainsboro;
            PromocaoToolStripMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
            PromocaoToolStripMenuItem.Location = new Point(8, 158);
            PromocaoToolStripMenuItem.Name = "PromocaoToolStripMenuItem";
            PromocaoToolStripMenuItem.Padding = new Padding(10, 0, 0, 0);
            PromocaoToolStripMenuItem.Size = new Size(216, 34);
            PromocaoToolStripMenuItem.TabIndex = 7;
            PromocaoToolStripMenuItem.Text = "Promoções";
            PromocaoToolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            PromocaoToolStripMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            PromocaoToolStripMenuItem.UseVisualStyleBackColor = false;
            PromocaoToolStripMenuItem.Click += SemanaistoolStripMenuItem_Click;
            // 
            // compraToolStripMenuItem
            // 
            compraToolStripMenuItem.BackColor = Color.FromArgb(18, 18, 18);
            compraToolStripMenuItem.Cursor = Cursors.Hand;
            compraToolStripMenuItem.FlatAppearance.BorderSize = 0;
            compraToolStripMenuItem.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            compraToolStripMenuItem.FlatStyle = FlatStyle.Flat;
            compraToolStripMenuItem.Font = new Font("Segoe UI", 10.5F);
            compraToolStripMenuItem.ForeColor = Color.Gainsboro;
            compraToolStripMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
            compraToolStripMenuItem.Location = new Point(8, 478);
            compraToolStripMenuItem.Name = "compraToolStripMenuItem";
            compraToolStripMenuItem.Padding = new Padding(10, 0, 0, 0);
            compraToolStripMenuItem.Size = new Size(216, 34);
            compraToolStripMenuItem.TabIndex = 8;
            compraToolStripMenuItem.Text = "Compra";
            compraToolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            compraToolStripMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            compraToolStripMenuItem.UseVisualStyleBackColor = false;
            compraToolStripMenuItem.Click += CompraToolStripMenuItem_Click;
            // 
            // vendaToolStripMenuItem
            // 
            vendaToolStripMenuItem.BackColor = Color.FromArgb(18, 18, 18);
            vendaToolStripMenuItem.Cursor = Cursors.Hand;
            vendaToolStripMenuItem.FlatAppearance.BorderSize = 0;
            vendaToolStripMenuItem.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            vendaToolStripMenuItem.FlatStyle = FlatStyle.Flat;
            vendaToolStripMenuItem.Font = new Font("Segoe UI", 10.5F);
            vendaToolStripMenuItem.ForeColor = Color.Gainsboro;
            vendaToolStripMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
            vendaToolStripMenuItem.Location = new Point(8, 230);
            vendaToolStripMenuItem.Name = "vendaToolStripMenuItem";
            vendaToolStripMenuItem.Padding = new Padding(10, 0, 0, 0);
            vendaToolStripMenuItem.Size = new Size(216, 34);
            vendaToolStripMenuItem.TabIndex = 2;
            vendaToolStripMenuItem.Text = "Venda";
            vendaToolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            vendaToolStripMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            vendaToolStripMenuItem.UseVisualStyleBackColor = false;
            vendaToolStripMenuItem.Click += VendaToolStripMenuItem_Click;
            // 
            // LbLogo
            // 
            LbLogo.AutoSize = true;
            LbLogo.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            LbLogo.ForeColor = Color.White;
            LbLogo.Location = new Point(14, 14);
            LbLogo.Name = "LbLogo";
            LbLogo.Size = new Size(108, 30);
            LbLogo.TabIndex = 0;
            LbLogo.Text = "BRINONOR";
            // 
            // BtRecolher
            // 
            BtRecolher.BackColor = Color.FromArgb(18, 18, 18);
            BtRecolher.Cursor = Cursors.Hand;
            BtRecolher.FlatAppearance.BorderSize = 0;
            BtRecolher.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            BtRecolher.FlatStyle = FlatStyle.Flat;
            BtRecolher.Font = new Font("Segoe UI", 13F);
            BtRecolher.ForeColor = Color.Silver;
            BtRecolher.Location = new Point(215, 8);
            BtRecolher.Name = "BtRecolher";
            BtRecolher.Size = new Size(40, 36);
            BtRecolher.TabIndex = 0;
            BtRecolher.Text = "☰";
            BtRecolher.UseVisualStyleBackColor = false;
            BtRecolher.Click += BtRecolher_Click;
            // 
            // inicioToolStripMenuItem
            // 
            inicioToolStripMenuItem.BackColor = Color.FromArgb(18, 18, 18);
            inicioToolStripMenuItem.Cursor = Cursors.Hand;
            inicioToolStripMenuItem.FlatAppearance.BorderSize = 0;
            inicioToolStripMenuItem.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            inicioToolStripMenuItem.FlatStyle = FlatStyle.Flat;
            inicioToolStripMenuItem.Font = new Font("Segoe UI", 10.5F);
            inicioToolStripMenuItem.ForeColor = Color.Gainsboro;
            inicioToolStripMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
            inicioToolStripMenuItem.Location = new Point(8, 54);
            inicioToolStripMenuItem.Name = "inicioToolStripMenuItem";
            inicioToolStripMenuItem.Padding = new Padding(10, 0, 0, 0);
            inicioToolStripMenuItem.Size = new Size(216, 34);
            inicioToolStripMenuItem.TabIndex = 1;
            inicioToolStripMenuItem.Text = "Início";
            inicioToolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            inicioToolStripMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            inicioToolStripMenuItem.UseVisualStyleBackColor = false;
            inicioToolStripMenuItem.Click += InicioToolStripMenuItem_Click;
            // 
            // LbSecaoVendas
            // 
            LbSecaoVendas.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            LbSecaoVendas.ForeColor = Color.FromArgb(110, 170, 255);
            LbSecaoVendas.Location = new Point(16, 96);
            LbSecaoVendas.Name = "LbSecaoVendas";
            LbSecaoVendas.Size = new Size(200, 22);
            LbSecaoVendas.TabIndex = 2;
            LbSecaoVendas.Text = "VENDAS";
            LbSecaoVendas.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // TabVendastoolStripMenuItem1
            // 
            TabVendastoolStripMenuItem1.BackColor = Color.FromArgb(18, 18, 18);
            TabVendastoolStripMenuItem1.Cursor = Cursors.Hand;
            TabVendastoolStripMenuItem1.FlatAppearance.BorderSize = 0;
            TabVendastoolStripMenuItem1.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            TabVendastoolStripMenuItem1.FlatStyle = FlatStyle.Flat;
            TabVendastoolStripMenuItem1.Font = new Font("Segoe UI", 10.5F);
            TabVendastoolStripMenuItem1.ForeColor = Color.Gainsboro;
            TabVendastoolStripMenuItem1.ImageAlign = ContentAlignment.MiddleLeft;
            TabVendastoolStripMenuItem1.Location = new Point(8, 194);
            TabVendastoolStripMenuItem1.Name = "TabVendastoolStripMenuItem1";
            TabVendastoolStripMenuItem1.Padding = new Padding(10, 0, 0, 0);
            TabVendastoolStripMenuItem1.Size = new Size(216, 34);
            TabVendastoolStripMenuItem1.TabIndex = 3;
            TabVendastoolStripMenuItem1.Text = "Planilha de vendas";
            TabVendastoolStripMenuItem1.TextAlign = ContentAlignment.MiddleLeft;
            TabVendastoolStripMenuItem1.TextImageRelation = TextImageRelation.ImageBeforeText;
            TabVendastoolStripMenuItem1.UseVisualStyleBackColor = false;
            TabVendastoolStripMenuItem1.Click += TabVendastoolStripMenuItem1_Click;
            // 
            // RelatVendastoolStripMenuItem1
            // 
            RelatVendastoolStripMenuItem1.BackColor = Color.FromArgb(18, 18, 18);
            RelatVendastoolStripMenuItem1.Cursor = Cursors.Hand;
            RelatVendastoolStripMenuItem1.FlatAppearance.BorderSize = 0;
            RelatVendastoolStripMenuItem1.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            RelatVendastoolStripMenuItem1.FlatStyle = FlatStyle.Flat;
            RelatVendastoolStripMenuItem1.Font = new Font("Segoe UI", 10.5F);
            RelatVendastoolStripMenuItem1.ForeColor = Color.Gainsboro;
            RelatVendastoolStripMenuItem1.ImageAlign = ContentAlignment.MiddleLeft;
            RelatVendastoolStripMenuItem1.Location = new Point(8, 122);
            RelatVendastoolStripMenuItem1.Name = "RelatVendastoolStripMenuItem1";
            RelatVendastoolStripMenuItem1.Padding = new Padding(10, 0, 0, 0);
            RelatVendastoolStripMenuItem1.Size = new Size(216, 34);
            RelatVendastoolStripMenuItem1.TabIndex = 4;
            RelatVendastoolStripMenuItem1.Text = "Relatório de vendas";
            RelatVendastoolStripMenuItem1.TextAlign = ContentAlignment.MiddleLeft;
            RelatVendastoolStripMenuItem1.TextImageRelation = TextImageRelation.ImageBeforeText;
            RelatVendastoolStripMenuItem1.UseVisualStyleBackColor = false;
            RelatVendastoolStripMenuItem1.Click += RelatVendastoolStripMenuItem1_Click;
            // 
            // RelatoriosMensaistoolStripMenuItem
            // 
            RelatoriosMensaistoolStripMenuItem.BackColor = Color.FromArgb(18, 18, 18);
            RelatoriosMensaistoolStripMenuItem.Cursor = Cursors.Hand;
            RelatoriosMensaistoolStripMenuItem.FlatAppearance.BorderSize = 0;
            RelatoriosMensaistoolStripMenuItem.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            RelatoriosMensaistoolStripMenuItem.FlatStyle = FlatStyle.Flat;
            RelatoriosMensaistoolStripMenuItem.Font = new Font("Segoe UI", 10.5F);
            RelatoriosMensaistoolStripMenuItem.ForeColor = Color.Gainsboro;
            RelatoriosMensaistoolStripMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
            RelatoriosMensaistoolStripMenuItem.Location = new Point(8, 302);
            RelatoriosMensaistoolStripMenuItem.Name = "RelatoriosMensaistoolStripMenuItem";
            RelatoriosMensaistoolStripMenuItem.Padding = new Padding(10, 0, 0, 0);
            RelatoriosMensaistoolStripMenuItem.Size = new Size(216, 34);
            RelatoriosMensaistoolStripMenuItem.TabIndex = 5;
            RelatoriosMensaistoolStripMenuItem.Text = "Relatórios de lucros";
            RelatoriosMensaistoolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            RelatoriosMensaistoolStripMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            RelatoriosMensaistoolStripMenuItem.UseVisualStyleBackColor = false;
            RelatoriosMensaistoolStripMenuItem.Click += RelatMensaidtoolStripMenuItem1_Click;
            // 
            // PedidosExelMenuItem
            // 
            PedidosExelMenuItem.BackColor = Color.FromArgb(18, 18, 18);
            PedidosExelMenuItem.Cursor = Cursors.Hand;
            PedidosExelMenuItem.FlatAppearance.BorderSize = 0;
            PedidosExelMenuItem.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            PedidosExelMenuItem.FlatStyle = FlatStyle.Flat;
            PedidosExelMenuItem.Font = new Font("Segoe UI", 10.5F);
            PedidosExelMenuItem.ForeColor = Color.Gainsboro;
            PedidosExelMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
            PedidosExelMenuItem.Location = new Point(8, 266);
            PedidosExelMenuItem.Name = "PedidosExelMenuItem";
            PedidosExelMenuItem.Padding = new Padding(10, 0, 0, 0);
            PedidosExelMenuItem.Size = new Size(216, 34);
            PedidosExelMenuItem.TabIndex = 6;
            PedidosExelMenuItem.Text = "Planilhas";
            PedidosExelMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            PedidosExelMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            PedidosExelMenuItem.UseVisualStyleBackColor = false;
            PedidosExelMenuItem.Click += PedidosExelMenuItem_Click;
            // 
            // LbSecaoCompras
            // 
            LbSecaoCompras.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            LbSecaoCompras.ForeColor = Color.FromArgb(110, 170, 255);
            LbSecaoCompras.Location = new Point(16, 344);
            LbSecaoCompras.Name = "LbSecaoCompras";
            LbSecaoCompras.Size = new Size(200, 22);
            LbSecaoCompras.TabIndex = 8;
            LbSecaoCompras.Text = "COMPRAS";
            LbSecaoCompras.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // PlanilhaComprasToolStripMenuItem
            // 
            PlanilhaComprasToolStripMenuItem.BackColor = Color.FromArgb(18, 18, 18);
            PlanilhaComprasToolStripMenuItem.Cursor = Cursors.Hand;
            PlanilhaComprasToolStripMenuItem.FlatAppearance.BorderSize = 0;
            PlanilhaComprasToolStripMenuItem.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            PlanilhaComprasToolStripMenuItem.FlatStyle = FlatStyle.Flat;
            PlanilhaComprasToolStripMenuItem.Font = new Font("Segoe UI", 10.5F);
            PlanilhaComprasToolStripMenuItem.ForeColor = Color.Gainsboro;
            PlanilhaComprasToolStripMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
            PlanilhaComprasToolStripMenuItem.Location = new Point(8, 406);
            PlanilhaComprasToolStripMenuItem.Name = "PlanilhaComprasToolStripMenuItem";
            PlanilhaComprasToolStripMenuItem.Padding = new Padding(10, 0, 0, 0);
            PlanilhaComprasToolStripMenuItem.Size = new Size(216, 34);
            PlanilhaComprasToolStripMenuItem.TabIndex = 9;
            PlanilhaComprasToolStripMenuItem.Text = "Planilha de compras";
            PlanilhaComprasToolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            PlanilhaComprasToolStripMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            PlanilhaComprasToolStripMenuItem.UseVisualStyleBackColor = false;
            PlanilhaComprasToolStripMenuItem.Click += PlanilhaComprasToolStripMenuItem_Click;
            // 
            // RelatoriosComprasToolStripMenuItem
            // 
            RelatoriosComprasToolStripMenuItem.BackColor = Color.FromArgb(18, 18, 18);
            RelatoriosComprasToolStripMenuItem.Cursor = Cursors.Hand;
            RelatoriosComprasToolStripMenuItem.FlatAppearance.BorderSize = 0;
            RelatoriosComprasToolStripMenuItem.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            RelatoriosComprasToolStripMenuItem.FlatStyle = FlatStyle.Flat;
            RelatoriosComprasToolStripMenuItem.Font = new Font("Segoe UI", 10.5F);
            RelatoriosComprasToolStripMenuItem.ForeColor = Color.Gainsboro;
            RelatoriosComprasToolStripMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
            RelatoriosComprasToolStripMenuItem.Location = new Point(8, 370);
            RelatoriosComprasToolStripMenuItem.Name = "RelatoriosComprasToolStripMenuItem";
            RelatoriosComprasToolStripMenuItem.Padding = new Padding(10, 0, 0, 0);
            RelatoriosComprasToolStripMenuItem.Size = new Size(216, 34);
            RelatoriosComprasToolStripMenuItem.TabIndex = 10;
            RelatoriosComprasToolStripMenuItem.Text = "Relatório de compras";
            RelatoriosComprasToolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            RelatoriosComprasToolStripMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            RelatoriosComprasToolStripMenuItem.UseVisualStyleBackColor = false;
            RelatoriosComprasToolStripMenuItem.Click += RelatoriosComprasToolStripMenuItem_Click;
            // 
            // ComprasMensaisToolStripMenuItem
            // 
            ComprasMensaisToolStripMenuItem.BackColor = Color.FromArgb(18, 18, 18);
            ComprasMensaisToolStripMenuItem.Cursor = Cursors.Hand;
            ComprasMensaisToolStripMenuItem.FlatAppearance.BorderSize = 0;
            ComprasMensaisToolStripMenuItem.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            ComprasMensaisToolStripMenuItem.FlatStyle = FlatStyle.Flat;
            ComprasMensaisToolStripMenuItem.Font = new Font("Segoe UI", 10.5F);
            ComprasMensaisToolStripMenuItem.ForeColor = Color.Gainsboro;
            ComprasMensaisToolStripMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
            ComprasMensaisToolStripMenuItem.Location = new Point(8, 442);
            ComprasMensaisToolStripMenuItem.Name = "ComprasMensaisToolStripMenuItem";
            ComprasMensaisToolStripMenuItem.Padding = new Padding(10, 0, 0, 0);
            ComprasMensaisToolStripMenuItem.Size = new Size(216, 34);
            ComprasMensaisToolStripMenuItem.TabIndex = 11;
            ComprasMensaisToolStripMenuItem.Text = "Compras mensais";
            ComprasMensaisToolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            ComprasMensaisToolStripMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            ComprasMensaisToolStripMenuItem.UseVisualStyleBackColor = false;
            ComprasMensaisToolStripMenuItem.Click += ComprasToolStripMenuItem_Click;
            // 
            // LbSecaoFiscal
            // 
            LbSecaoFiscal.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            LbSecaoFiscal.ForeColor = Color.FromArgb(110, 170, 255);
            LbSecaoFiscal.Location = new Point(16, 520);
            LbSecaoFiscal.Name = "LbSecaoFiscal";
            LbSecaoFiscal.Size = new Size(200, 22);
            LbSecaoFiscal.TabIndex = 12;
            LbSecaoFiscal.Text = "FISCAL E FINANCEIRO";
            LbSecaoFiscal.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // RelNFeToolStripMenuItem1
            // 
            RelNFeToolStripMenuItem1.BackColor = Color.FromArgb(18, 18, 18);
            RelNFeToolStripMenuItem1.Cursor = Cursors.Hand;
            RelNFeToolStripMenuItem1.FlatAppearance.BorderSize = 0;
            RelNFeToolStripMenuItem1.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            RelNFeToolStripMenuItem1.FlatStyle = FlatStyle.Flat;
            RelNFeToolStripMenuItem1.Font = new Font("Segoe UI", 10.5F);
            RelNFeToolStripMenuItem1.ForeColor = Color.Gainsboro;
            RelNFeToolStripMenuItem1.ImageAlign = ContentAlignment.MiddleLeft;
            RelNFeToolStripMenuItem1.Location = new Point(8, 546);
            RelNFeToolStripMenuItem1.Name = "RelNFeToolStripMenuItem1";
            RelNFeToolStripMenuItem1.Padding = new Padding(10, 0, 0, 0);
            RelNFeToolStripMenuItem1.Size = new Size(216, 34);
            RelNFeToolStripMenuItem1.TabIndex = 12;
            RelNFeToolStripMenuItem1.Text = "Relatórios NF-e";
            RelNFeToolStripMenuItem1.TextAlign = ContentAlignment.MiddleLeft;
            RelNFeToolStripMenuItem1.TextImageRelation = TextImageRelation.ImageBeforeText;
            RelNFeToolStripMenuItem1.UseVisualStyleBackColor = false;
            RelNFeToolStripMenuItem1.Click += RelNFeToolStripMenuItem1_Click;
            // 
            // ManifestoToolStripMenuItem1
            // 
            ManifestoToolStripMenuItem1.BackColor = Color.FromArgb(18, 18, 18);
            ManifestoToolStripMenuItem1.Cursor = Cursors.Hand;
            ManifestoToolStripMenuItem1.FlatAppearance.BorderSize = 0;
            ManifestoToolStripMenuItem1.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            ManifestoToolStripMenuItem1.FlatStyle = FlatStyle.Flat;
            ManifestoToolStripMenuItem1.Font = new Font("Segoe UI", 10.5F);
            ManifestoToolStripMenuItem1.ForeColor = Color.Gainsboro;
            ManifestoToolStripMenuItem1.ImageAlign = ContentAlignment.MiddleLeft;
            ManifestoToolStripMenuItem1.Location = new Point(8, 582);
            ManifestoToolStripMenuItem1.Name = "ManifestoToolStripMenuItem1";
            ManifestoToolStripMenuItem1.Padding = new Padding(10, 0, 0, 0);
            ManifestoToolStripMenuItem1.Size = new Size(216, 34);
            ManifestoToolStripMenuItem1.TabIndex = 13;
            ManifestoToolStripMenuItem1.Text = "Manifesto destinatário";
            ManifestoToolStripMenuItem1.TextAlign = ContentAlignment.MiddleLeft;
            ManifestoToolStripMenuItem1.TextImageRelation = TextImageRelation.ImageBeforeText;
            ManifestoToolStripMenuItem1.UseVisualStyleBackColor = false;
            ManifestoToolStripMenuItem1.Click += ManifestoToolStripMenuItem1_Click;
            // 
            // BoletosToolStripMenuItem1
            // 
            BoletosToolStripMenuItem1.BackColor = Color.FromArgb(18, 18, 18);
            BoletosToolStripMenuItem1.Cursor = Cursors.Hand;
            BoletosToolStripMenuItem1.FlatAppearance.BorderSize = 0;
            BoletosToolStripMenuItem1.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            BoletosToolStripMenuItem1.FlatStyle = FlatStyle.Flat;
            BoletosToolStripMenuItem1.Font = new Font("Segoe UI", 10.5F);
            BoletosToolStripMenuItem1.ForeColor = Color.Gainsboro;
            BoletosToolStripMenuItem1.ImageAlign = ContentAlignment.MiddleLeft;
            BoletosToolStripMenuItem1.Location = new Point(8, 618);
            BoletosToolStripMenuItem1.Name = "BoletosToolStripMenuItem1";
            BoletosToolStripMenuItem1.Padding = new Padding(10, 0, 0, 0);
            BoletosToolStripMenuItem1.Size = new Size(216, 34);
            BoletosToolStripMenuItem1.TabIndex = 14;
            BoletosToolStripMenuItem1.Text = "Boletos";
            BoletosToolStripMenuItem1.TextAlign = ContentAlignment.MiddleLeft;
            BoletosToolStripMenuItem1.TextImageRelation = TextImageRelation.ImageBeforeText;
            BoletosToolStripMenuItem1.UseVisualStyleBackColor = false;
            BoletosToolStripMenuItem1.Click += BoletosToolStripMenuItem1_Click;
            // 
            // LbSecaoCadastros
            // 
            LbSecaoCadastros.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            LbSecaoCadastros.ForeColor = Color.FromArgb(110, 170, 255);
            LbSecaoCadastros.Location = new Point(16, 660);
            LbSecaoCadastros.Name = "LbSecaoCadastros";
            LbSecaoCadastros.Size = new Size(200, 22);
            LbSecaoCadastros.TabIndex = 15;
            LbSecaoCadastros.Text = "CADASTROS";
            LbSecaoCadastros.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // clientesToolStripMenuItem
            // 
            clientesToolStripMenuItem.BackColor = Color.FromArgb(18, 18, 18);
            clientesToolStripMenuItem.Cursor = Cursors.Hand;
            clientesToolStripMenuItem.FlatAppearance.BorderSize = 0;
            clientesToolStripMenuItem.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            clientesToolStripMenuItem.FlatStyle = FlatStyle.Flat;
            clientesToolStripMenuItem.Font = new Font("Segoe UI", 10.5F);
            clientesToolStripMenuItem.ForeColor = Color.Gainsboro;
            clientesToolStripMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
            clientesToolStripMenuItem.Location = new Point(8, 686);
            clientesToolStripMenuItem.Name = "clientesToolStripMenuItem";
            clientesToolStripMenuItem.Padding = new Padding(10, 0, 0, 0);
            clientesToolStripMenuItem.Size = new Size(216, 34);
            clientesToolStripMenuItem.TabIndex = 15;
            clientesToolStripMenuItem.Text = "Clientes";
            clientesToolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            clientesToolStripMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            clientesToolStripMenuItem.UseVisualStyleBackColor = false;
            clientesToolStripMenuItem.Click += ClientesToolStripMenuItem_Click;
            // 
            // produtosToolStripMenuItem
            // 
            produtosToolStripMenuItem.BackColor = Color.FromArgb(18, 18, 18);
            produtosToolStripMenuItem.Cursor = Cursors.Hand;
            produtosToolStripMenuItem.FlatAppearance.BorderSize = 0;
            produtosToolStripMenuItem.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            produtosToolStripMenuItem.FlatStyle = FlatStyle.Flat;
            produtosToolStripMenuItem.Font = new Font("Segoe UI", 10.5F);
            produtosToolStripMenuItem.ForeColor = Color.Gainsboro;
            produtosToolStripMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
            produtosToolStripMenuItem.Location = new Point(8, 722);
            produtosToolStripMenuItem.Name = "produtosToolStripMenuItem";
            produtosToolStripMenuItem.Padding = new Padding(10, 0, 0, 0);
            produtosToolStripMenuItem.Size = new Size(216, 34);
            produtosToolStripMenuItem.TabIndex = 16;
            produtosToolStripMenuItem.Text = "Produtos";
            produtosToolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            produtosToolStripMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            produtosToolStripMenuItem.UseVisualStyleBackColor = false;
            produtosToolStripMenuItem.Click += ProdutosToolStripMenuItem_Click;
            // 
            // fornecedoresToolStripMenuItem
            // 
            fornecedoresToolStripMenuItem.BackColor = Color.FromArgb(18, 18, 18);
            fornecedoresToolStripMenuItem.Cursor = Cursors.Hand;
            fornecedoresToolStripMenuItem.FlatAppearance.BorderSize = 0;
            fornecedoresToolStripMenuItem.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            fornecedoresToolStripMenuItem.FlatStyle = FlatStyle.Flat;
            fornecedoresToolStripMenuItem.Font = new Font("Segoe UI", 10.5F);
            fornecedoresToolStripMenuItem.ForeColor = Color.Gainsboro;
            fornecedoresToolStripMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
            fornecedoresToolStripMenuItem.Location = new Point(8, 758);
            fornecedoresToolStripMenuItem.Name = "fornecedoresToolStripMenuItem";
            fornecedoresToolStripMenuItem.Padding = new Padding(10, 0, 0, 0);
            fornecedoresToolStripMenuItem.Size = new Size(216, 34);
            fornecedoresToolStripMenuItem.TabIndex = 17;
            fornecedoresToolStripMenuItem.Text = "Fornecedores";
            fornecedoresToolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            fornecedoresToolStripMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            fornecedoresToolStripMenuItem.UseVisualStyleBackColor = false;
            fornecedoresToolStripMenuItem.Click += FornecedoresToolStripMenuItem_Click;
            // 
            // funcionariosToolStripMenuItem
            // 
            funcionariosToolStripMenuItem.BackColor = Color.FromArgb(18, 18, 18);
            funcionariosToolStripMenuItem.Cursor = Cursors.Hand;
            funcionariosToolStripMenuItem.FlatAppearance.BorderSize = 0;
            funcionariosToolStripMenuItem.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            funcionariosToolStripMenuItem.FlatStyle = FlatStyle.Flat;
            funcionariosToolStripMenuItem.Font = new Font("Segoe UI", 10.5F);
            funcionariosToolStripMenuItem.ForeColor = Color.Gainsboro;
            funcionariosToolStripMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
            funcionariosToolStripMenuItem.Location = new Point(8, 794);
            funcionariosToolStripMenuItem.Name = "funcionariosToolStripMenuItem";
            funcionariosToolStripMenuItem.Padding = new Padding(10, 0, 0, 0);
            funcionariosToolStripMenuItem.Size = new Size(216, 34);
            funcionariosToolStripMenuItem.TabIndex = 18;
            funcionariosToolStripMenuItem.Text = "Funcionários";
            funcionariosToolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            funcionariosToolStripMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            funcionariosToolStripMenuItem.UseVisualStyleBackColor = false;
            funcionariosToolStripMenuItem.Click += FuncionariosToolStripMenuItem_Click;
            // 
            // LbSecaoSistema
            // 
            LbSecaoSistema.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            LbSecaoSistema.ForeColor = Color.FromArgb(110, 170, 255);
            LbSecaoSistema.Location = new Point(16, 836);
            LbSecaoSistema.Name = "LbSecaoSistema";
            LbSecaoSistema.Size = new Size(200, 22);
            LbSecaoSistema.TabIndex = 19;
            LbSecaoSistema.Text = "SISTEMA";
            LbSecaoSistema.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // importarExelToolStripMenuItem
            // 
            importarExelToolStripMenuItem.BackColor = Color.FromArgb(18, 18, 18);
            importarExelToolStripMenuItem.Cursor = Cursors.Hand;
            importarExelToolStripMenuItem.FlatAppearance.BorderSize = 0;
            importarExelToolStripMenuItem.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            importarExelToolStripMenuItem.FlatStyle = FlatStyle.Flat;
            importarExelToolStripMenuItem.Font = new Font("Segoe UI", 10.5F);
            importarExelToolStripMenuItem.ForeColor = Color.Gainsboro;
            importarExelToolStripMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
            importarExelToolStripMenuItem.Location = new Point(8, 862);
            importarExelToolStripMenuItem.Name = "importarExelToolStripMenuItem";
            importarExelToolStripMenuItem.Padding = new Padding(10, 0, 0, 0);
            importarExelToolStripMenuItem.Size = new Size(216, 34);
            importarExelToolStripMenuItem.TabIndex = 19;
            importarExelToolStripMenuItem.Text = "Importar Excel";
            importarExelToolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            importarExelToolStripMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            importarExelToolStripMenuItem.UseVisualStyleBackColor = false;
            importarExelToolStripMenuItem.Click += ImportarExelToolStripMenuItem_Click;
            // 
            // FerramentasToolStripMenuItem1
            // 
            FerramentasToolStripMenuItem1.BackColor = Color.FromArgb(18, 18, 18);
            FerramentasToolStripMenuItem1.Cursor = Cursors.Hand;
            FerramentasToolStripMenuItem1.FlatAppearance.BorderSize = 0;
            FerramentasToolStripMenuItem1.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            FerramentasToolStripMenuItem1.FlatStyle = FlatStyle.Flat;
            FerramentasToolStripMenuItem1.Font = new Font("Segoe UI", 10.5F);
            FerramentasToolStripMenuItem1.ForeColor = Color.Gainsboro;
            FerramentasToolStripMenuItem1.ImageAlign = ContentAlignment.MiddleLeft;
            FerramentasToolStripMenuItem1.Location = new Point(8, 898);
            FerramentasToolStripMenuItem1.Name = "FerramentasToolStripMenuItem1";
            FerramentasToolStripMenuItem1.Padding = new Padding(10, 0, 0, 0);
            FerramentasToolStripMenuItem1.Size = new Size(216, 34);
            FerramentasToolStripMenuItem1.TabIndex = 20;
            FerramentasToolStripMenuItem1.Text = "Ferramentas";
            FerramentasToolStripMenuItem1.TextAlign = ContentAlignment.MiddleLeft;
            FerramentasToolStripMenuItem1.TextImageRelation = TextImageRelation.ImageBeforeText;
            FerramentasToolStripMenuItem1.UseVisualStyleBackColor = false;
            FerramentasToolStripMenuItem1.Click += FerramentasToolStripMenuItem_Click;
            // 
            // configuraçõesToolStripMenuItem
            // 
            configuraçõesToolStripMenuItem.BackColor = Color.FromArgb(18, 18, 18);
            configuraçõesToolStripMenuItem.Cursor = Cursors.Hand;
            configuraçõesToolStripMenuItem.FlatAppearance.BorderSize = 0;
            configuraçõesToolStripMenuItem.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            configuraçõesToolStripMenuItem.FlatStyle = FlatStyle.Flat;
            configuraçõesToolStripMenuItem.Font = new Font("Segoe UI", 10.5F);
            configuraçõesToolStripMenuItem.ForeColor = Color.Gainsboro;
            configuraçõesToolStripMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
            configuraçõesToolStripMenuItem.Location = new Point(8, 934);
            configuraçõesToolStripMenuItem.Name = "configuraçõesToolStripMenuItem";
            configuraçõesToolStripMenuItem.Padding = new Padding(10, 0, 0, 0);
            configuraçõesToolStripMenuItem.Size = new Size(216, 34);
            configuraçõesToolStripMenuItem.TabIndex = 21;
            configuraçõesToolStripMenuItem.Text = "Configurações";
            configuraçõesToolStripMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            configuraçõesToolStripMenuItem.TextImageRelation = TextImageRelation.ImageBeforeText;
            configuraçõesToolStripMenuItem.UseVisualStyleBackColor = false;
            configuraçõesToolStripMenuItem.Click += ConfiguraçõesToolStripMenuItem_Click;
            // 
            // PanelHome
            // 
            PanelHome.BackColor = Color.FromArgb(14, 14, 14);
            PanelHome.Controls.Add(PanelCentro);
            PanelHome.Dock = DockStyle.Fill;
            PanelHome.Location = new Point(279, 0);
            PanelHome.Name = "PanelHome";
            PanelHome.Size = new Size(913, 710);
            PanelHome.TabIndex = 1;
            // 
            // PanelCentro
            // 
            PanelCentro.Controls.Add(TxtSenha);
            PanelCentro.Controls.Add(FlowAtalhos);
            PanelCentro.Controls.Add(LbAcesso);
            PanelCentro.Controls.Add(LbData);
            PanelCentro.Controls.Add(LbSaudacao);
            PanelCentro.Controls.Add(pictureBox1);
            PanelCentro.Location = new Point(70, 60);
            PanelCentro.Name = "PanelCentro";
            PanelCentro.Size = new Size(820, 560);
            PanelCentro.TabIndex = 0;
            // 
            // pictureBox1
            // 
            pictureBox1.Dock = DockStyle.Top;
            pictureBox1.Image = Properties.Resources.imagen_facility;
            pictureBox1.Location = new Point(0, 0);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(820, 170);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            pictureBox1.DoubleClick += PictureBox1_DoubleClick;
            // 
            // LbSaudacao
            // 
            LbSaudacao.Dock = DockStyle.Top;
            LbSaudacao.Font = new Font("Segoe UI", 22F, FontStyle.Bold);
            LbSaudacao.ForeColor = Color.White;
            LbSaudacao.Location = new Point(0, 170);
            LbSaudacao.Name = "LbSaudacao";
            LbSaudacao.Size = new Size(820, 62);
            LbSaudacao.TabIndex = 1;
            LbSaudacao.Text = "Bom dia!";
            LbSaudacao.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // LbData
            // 
            LbData.Dock = DockStyle.Top;
            LbData.Font = new Font("Segoe UI", 11F);
            LbData.ForeColor = Color.Silver;
            LbData.Location = new Point(0, 232);
            LbData.Name = "LbData";
            LbData.Size = new Size(820, 36);
            LbData.TabIndex = 2;
            LbData.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // LbAcesso
            // 
            LbAcesso.Dock = DockStyle.Top;
            LbAcesso.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            LbAcesso.ForeColor = Color.FromArgb(110, 170, 255);
            LbAcesso.Location = new Point(0, 268);
            LbAcesso.Name = "LbAcesso";
            LbAcesso.Padding = new Padding(2, 0, 0, 6);
            LbAcesso.Size = new Size(820, 42);
            LbAcesso.TabIndex = 3;
            LbAcesso.Text = "ACESSO RÁPIDO";
            LbAcesso.TextAlign = ContentAlignment.BottomLeft;
            // 
            // FlowAtalhos
            // 
            FlowAtalhos.AutoScroll = true;
            FlowAtalhos.Dock = DockStyle.Fill;
            FlowAtalhos.Location = new Point(0, 310);
            FlowAtalhos.Name = "FlowAtalhos";
            FlowAtalhos.Size = new Size(820, 250);
            FlowAtalhos.TabIndex = 1;
            // 
            // TxtSenha
            // 
            TxtSenha.BackColor = Color.FromArgb(14, 14, 14);
            TxtSenha.BorderStyle = BorderStyle.None;
            TxtSenha.Font = new Font("Segoe UI", 8F);
            TxtSenha.ForeColor = Color.FromArgb(64, 64, 64);
            TxtSenha.Location = new Point(400, 530);
            TxtSenha.Name = "TxtSenha";
            TxtSenha.PasswordChar = '*';
            TxtSenha.Size = new Size(20, 18);
            TxtSenha.TabIndex = 2;
            TxtSenha.Visible = false;
            TxtSenha.KeyDown += TxtSenha_KeyDown;
            // 
            // panelFormularios
            // 
            panelFormularios.BackColor = Color.FromArgb(14, 14, 14);
            panelFormularios.Location = new Point(285, 12);
            panelFormularios.Name = "panelFormularios";
            panelFormularios.Size = new Size(895, 686);
            panelFormularios.TabIndex = 2;
            panelFormularios.Visible = false;
            // 
            // Inicio
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(14, 14, 14);
            ClientSize = new Size(1192, 710);
            Controls.Add(panelFormularios);
            Controls.Add(PanelHome);
            Controls.Add(PanelMenu);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            MinimizeBox = false;
            Name = "Inicio";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "BrinoNor";
            Load += Inicio_Load;
            PanelMenu.ResumeLayout(false);
            PanelMenu.PerformLayout();
            PanelHome.ResumeLayout(false);
            PanelCentro.ResumeLayout(false);
            PanelCentro.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
        }

        private Panel PanelMenu;
        private Label LbLogo;
        private Button BtRecolher;
        private Button inicioToolStripMenuItem;
        private Label LbSecaoVendas;
        private Button vendaToolStripMenuItem;
        private Button TabVendastoolStripMenuItem1;
        private Button RelatVendastoolStripMenuItem1;
        private Button RelatoriosMensaistoolStripMenuItem;
        private Button PedidosExelMenuItem;
        private Button PromocaoToolStripMenuItem;
        private Label LbSecaoCompras;
        private Button compraToolStripMenuItem;
        private Button PlanilhaComprasToolStripMenuItem;
        private Button RelatoriosComprasToolStripMenuItem;
        private Button ComprasMensaisToolStripMenuItem;
        private Label LbSecaoFiscal;
        private Button RelNFeToolStripMenuItem1;
        private Button ManifestoToolStripMenuItem1;
        private Button BoletosToolStripMenuItem1;
        private Label LbSecaoCadastros;
        private Button clientesToolStripMenuItem;
        private Button produtosToolStripMenuItem;
        private Button fornecedoresToolStripMenuItem;
        private Button funcionariosToolStripMenuItem;
        private Label LbSecaoSistema;
        private Button importarExelToolStripMenuItem;
        private Button FerramentasToolStripMenuItem1;
        private Button configuraçõesToolStripMenuItem;
        private Panel PanelHome;
        private Panel PanelCentro;
        private PictureBox pictureBox1;
        private Label LbSaudacao;
        private Label LbData;
        private Label LbAcesso;
        private FlowLayoutPanel FlowAtalhos;
        private TextBox TxtSenha;
        private Panel panelFormularios;
        private ToolTip Dicas;
    }
}
