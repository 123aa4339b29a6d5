using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor.Conf;

partial class Configuraçoes
{
    private System.ComponentModel.IContainer components = null;
    private Panel PanelMenu;
    private Panel PanelFormularios;
    private Label LbTitulo;
    private Label LbSecaoImpressao;
    private Button BtImpressoras;
    private Label LbSecaoSistema;
    private Button BtSistema;
    private Button BtServicos;
    private Label LbSecaoCadastros;
    private Button BtRedes;
    private Button BtRotasClientes;
    private Button BtRotasForn;
    private Label LbSecaoNfe;
    private Button BtEmitentes;
    private Label LbSecaoBoleto;
    private Button BtCedentes;
    private Button BtPadraoBoleto;
    private Label LbSecaoApp;
    private Button BtApp;

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        PanelMenu = new Panel();
        PanelFormularios = new Panel();
        LbTitulo = new Label();
        LbSecaoImpressao = new Label();
        BtImpressoras = new Button();
        LbSecaoSistema = new Label();
        BtSistema = new Button();
        BtServicos = new Button();
        LbSecaoCadastros = new Label();
        BtRedes = new Button();
        BtRotasClientes = new Button();
        BtRotasForn = new Button();
        LbSecaoNfe = new Label();
        BtEmitentes = new Button();
        LbSecaoBoleto = new Label();
        BtCedentes = new Button();
        BtPadraoBoleto = new Button();
        LbSecaoApp = new Label();
        BtApp = new Button();
        PanelMenu.SuspendLayout();
        PanelFormularios.SuspendLayout();
        SuspendLayout();
        //
        // ---------- painel do menu (rola se os botoes nao couberem em janelas pequenas) ----------
        //
        PanelMenu.AutoScroll = true;
        PanelMenu.BackColor = Color.FromArgb(28, 28, 28);
        PanelMenu.Controls.Add(LbTitulo);
        PanelMenu.Controls.Add(LbSecaoImpressao);
        PanelMenu.Controls.Add(BtImpressoras);
        PanelMenu.Controls.Add(LbSecaoSistema);
        PanelMenu.Controls.Add(BtSistema);
        PanelMenu.Controls.Add(BtServicos);
        PanelMenu.Controls.Add(LbSecaoCadastros);
        PanelMenu.Controls.Add(BtRedes);
        PanelMenu.Controls.Add(BtRotasClientes);
        PanelMenu.Controls.Add(BtRotasForn);
        PanelMenu.Controls.Add(LbSecaoNfe);
        PanelMenu.Controls.Add(BtEmitentes);
        PanelMenu.Controls.Add(LbSecaoBoleto);
        PanelMenu.Controls.Add(BtCedentes);
        PanelMenu.Controls.Add(BtPadraoBoleto);
        PanelMenu.Controls.Add(LbSecaoApp);
        PanelMenu.Controls.Add(BtApp);
        PanelMenu.Dock = DockStyle.Left;
        PanelMenu.Location = new Point(0, 0);
        PanelMenu.Name = "PanelMenu";
        PanelMenu.Size = new Size(232, 672);
        PanelMenu.TabIndex = 0;
        //
        // ---------- painel dos formularios ----------
        //
        PanelFormularios.AutoScroll = true;
        PanelFormularios.BackColor = Color.FromArgb(14, 14, 14);
        PanelFormularios.Dock = DockStyle.Fill;
        PanelFormularios.Location = new Point(232, 0);
        PanelFormularios.Name = "PanelFormularios";
        PanelFormularios.Size = new Size(888, 672);
        PanelFormularios.TabIndex = 1;
        //
        // ---------- titulo ----------
        //
        LbTitulo.AutoSize = true;
        LbTitulo.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
        LbTitulo.ForeColor = Color.White;
        LbTitulo.Location = new Point(14, 14);
        LbTitulo.Name = "LbTitulo";
        LbTitulo.Text = "CONFIGURAÇÕES";
        //
        // ---------- secoes e botoes ----------
        //
        Size botao = new Size(216, 34);
        Padding margem = new Padding(22, 0, 0, 0);
        Font fonte = new Font("Segoe UI", 9.5F, FontStyle.Bold);

        LbSecaoImpressao.Font = fonte;
        LbSecaoImpressao.ForeColor = Color.FromArgb(110, 170, 255);
        LbSecaoImpressao.Image = Properties.Resources.impressora_30x30;
        LbSecaoImpressao.ImageAlign = ContentAlignment.MiddleLeft;
        LbSecaoImpressao.Location = new Point(8, 54);
        LbSecaoImpressao.Size = new Size(216, 28);
        LbSecaoImpressao.TextAlign = ContentAlignment.MiddleLeft;
        LbSecaoImpressao.Name = "LbSecaoImpressao";
        LbSecaoImpressao.Text = "       IMPRESSÃO";

        BtImpressoras.BackColor = Color.FromArgb(28, 28, 28);
        BtImpressoras.Cursor = Cursors.Hand;
        BtImpressoras.FlatAppearance.BorderSize = 0;
        BtImpressoras.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
        BtImpressoras.FlatStyle = FlatStyle.Flat;
        BtImpressoras.Font = new Font("Segoe UI", 10F);
        BtImpressoras.ForeColor = Color.Gainsboro;
        BtImpressoras.Location = new Point(8, 84);
        BtImpressoras.Padding = margem;
        BtImpressoras.Size = botao;
        BtImpressoras.TabIndex = 1;
        BtImpressoras.Text = "Impressoras e página";
        BtImpressoras.TextAlign = ContentAlignment.MiddleLeft;
        BtImpressoras.UseVisualStyleBackColor = false;
        BtImpressoras.Click += ImpressaoToolStripMenuItem_Click;
        BtImpressoras.Name = "BtImpressoras";

        LbSecaoSistema.Font = fonte;
        LbSecaoSistema.ForeColor = Color.FromArgb(110, 170, 255);
        LbSecaoSistema.Image = Properties.Resources.config;
        LbSecaoSistema.ImageAlign = ContentAlignment.MiddleLeft;
        LbSecaoSistema.Location = new Point(8, 128);
        LbSecaoSistema.Size = new Size(216, 28);
        LbSecaoSistema.TextAlign = ContentAlignment.MiddleLeft;
        LbSecaoSistema.Name = "LbSecaoSistema";
        LbSecaoSistema.Text = "       SISTEMA";

        BtSistema.BackColor = Color.FromArgb(28, 28, 28);
        BtSistema.Cursor = Cursors.Hand;
        BtSistema.FlatAppearance.BorderSize = 0;
        BtSistema.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
        BtSistema.FlatStyle = FlatStyle.Flat;
        BtSistema.Font = new Font("Segoe UI", 10F);
        BtSistema.ForeColor = Color.Gainsboro;
        BtSistema.Location = new Point(8, 158);
        BtSistema.Padding = margem;
        BtSistema.Size = botao;
        BtSistema.TabIndex = 2;
        BtSistema.Text = "Opções do sistema";
        BtSistema.TextAlign = ContentAlignment.MiddleLeft;
        BtSistema.UseVisualStyleBackColor = false;
        BtSistema.Click += SISTEMAToolStripMenuItem_Click;
        BtSistema.Name = "BtSistema";

        BtServicos.BackColor = Color.FromArgb(28, 28, 28);
        BtServicos.Cursor = Cursors.Hand;
        BtServicos.FlatAppearance.BorderSize = 0;
        BtServicos.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
        BtServicos.FlatStyle = FlatStyle.Flat;
        BtServicos.Font = new Font("Segoe UI", 10F);
        BtServicos.ForeColor = Color.Gainsboro;
        BtServicos.Location = new Point(8, 194);
        BtServicos.Padding = margem;
        BtServicos.Size = botao;
        BtServicos.TabIndex = 3;
        BtServicos.Text = "Email e WhatsApp";
        BtServicos.TextAlign = ContentAlignment.MiddleLeft;
        BtServicos.UseVisualStyleBackColor = false;
        BtServicos.Click += EmailWhatAppToolStripMenuItem_Click;
        BtServicos.Name = "BtServicos";

        LbSecaoCadastros.Font = fonte;
        LbSecaoCadastros.ForeColor = Color.FromArgb(110, 170, 255);
        LbSecaoCadastros.Image = Properties.Resources.rotas;
        LbSecaoCadastros.ImageAlign = ContentAlignment.MiddleLeft;
        LbSecaoCadastros.Location = new Point(8, 238);
        LbSecaoCadastros.Size = new Size(216, 28);
        LbSecaoCadastros.TextAlign = ContentAlignment.MiddleLeft;
        LbSecaoCadastros.Name = "LbSecaoCadastros";
        LbSecaoCadastros.Text = "       CADASTROS";

        BtRedes.BackColor = Color.FromArgb(28, 28, 28);
        BtRedes.Cursor = Cursors.Hand;
        BtRedes.FlatAppearance.BorderSize = 0;
        BtRedes.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
        BtRedes.FlatStyle = FlatStyle.Flat;
        BtRedes.Font = new Font("Segoe UI", 10F);
        BtRedes.ForeColor = Color.Gainsboro;
        BtRedes.Location = new Point(8, 268);
        BtRedes.Padding = margem;
        BtRedes.Size = botao;
        BtRedes.TabIndex = 4;
        BtRedes.Text = "Redes de clientes";
        BtRedes.TextAlign = ContentAlignment.MiddleLeft;
        BtRedes.UseVisualStyleBackColor = false;
        BtRedes.Click += RedesToolStripMenuItem_Click;
        BtRedes.Name = "BtRedes";

        BtRotasClientes.BackColor = Color.FromArgb(28, 28, 28);
        BtRotasClientes.Cursor = Cursors.Hand;
        BtRotasClientes.FlatAppearance.BorderSize = 0;
        BtRotasClientes.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
        BtRotasClientes.FlatStyle = FlatStyle.Flat;
        BtRotasClientes.Font = new Font("Segoe UI", 10F);
        BtRotasClientes.ForeColor = Color.Gainsboro;
        BtRotasClientes.Location = new Point(8, 304);
        BtRotasClientes.Padding = margem;
        BtRotasClientes.Size = botao;
        BtRotasClientes.TabIndex = 5;
        BtRotasClientes.Text = "Rotas de clientes";
        BtRotasClientes.TextAlign = ContentAlignment.MiddleLeft;
        BtRotasClientes.UseVisualStyleBackColor = false;
        BtRotasClientes.Click += RotasClientestoolStripMenuItem1_Click;
        BtRotasClientes.Name = "BtRotasClientes";

        BtRotasForn.BackColor = Color.FromArgb(28, 28, 28);
        BtRotasForn.Cursor = Cursors.Hand;
        BtRotasForn.FlatAppearance.BorderSize = 0;
        BtRotasForn.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
        BtRotasForn.FlatStyle = FlatStyle.Flat;
        BtRotasForn.Font = new Font("Segoe UI", 10F);
        BtRotasForn.ForeColor = Color.Gainsboro;
        BtRotasForn.Location = new Point(8, 340);
        BtRotasForn.Padding = margem;
        BtRotasForn.Size = botao;
        BtRotasForn.TabIndex = 6;
        BtRotasForn.Text = "Rotas de fornecedores";
        BtRotasForn.TextAlign = ContentAlignment.MiddleLeft;
        BtRotasForn.UseVisualStyleBackColor = false;
        BtRotasForn.Click += ROTASFORNCEDORESToolStripMenuItem_Click;
        BtRotasForn.Name = "BtRotasForn";

        LbSecaoNfe.Font = fonte;
        LbSecaoNfe.ForeColor = Color.FromArgb(110, 170, 255);
        LbSecaoNfe.Image = Properties.Resources.nfe30x30;
        LbSecaoNfe.ImageAlign = ContentAlignment.MiddleLeft;
        LbSecaoNfe.Location = new Point(8, 384);
        LbSecaoNfe.Size = new Size(216, 28);
        LbSecaoNfe.TextAlign = ContentAlignment.MiddleLeft;
        LbSecaoNfe.Name = "LbSecaoNfe";
        LbSecaoNfe.Text = "       NF-e";

        BtEmitentes.BackColor = Color.FromArgb(28, 28, 28);
        BtEmitentes.Cursor = Cursors.Hand;
        BtEmitentes.FlatAppearance.BorderSize = 0;
        BtEmitentes.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
        BtEmitentes.FlatStyle = FlatStyle.Flat;
        BtEmitentes.Font = new Font("Segoe UI", 10F);
        BtEmitentes.ForeColor = Color.Gainsboro;
        BtEmitentes.Location = new Point(8, 414);
        BtEmitentes.Padding = margem;
        BtEmitentes.Size = botao;
        BtEmitentes.TabIndex = 7;
        BtEmitentes.Text = "Emitentes";
        BtEmitentes.TextAlign = ContentAlignment.MiddleLeft;
        BtEmitentes.UseVisualStyleBackColor = false;
        BtEmitentes.Click += ConfigNFeToolStripMenuItem_Click;
        BtEmitentes.Name = "BtEmitentes";

        LbSecaoBoleto.Font = fonte;
        LbSecaoBoleto.ForeColor = Color.FromArgb(110, 170, 255);
        LbSecaoBoleto.Image = Properties.Resources.dinheiro;
        LbSecaoBoleto.ImageAlign = ContentAlignment.MiddleLeft;
        LbSecaoBoleto.Location = new Point(8, 458);
        LbSecaoBoleto.Size = new Size(216, 28);
        LbSecaoBoleto.TextAlign = ContentAlignment.MiddleLeft;
        LbSecaoBoleto.Name = "LbSecaoBoleto";
        LbSecaoBoleto.Text = "       BOLETO";

        BtCedentes.BackColor = Color.FromArgb(28, 28, 28);
        BtCedentes.Cursor = Cursors.Hand;
        BtCedentes.FlatAppearance.BorderSize = 0;
        BtCedentes.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
        BtCedentes.FlatStyle = FlatStyle.Flat;
        BtCedentes.Font = new Font("Segoe UI", 10F);
        BtCedentes.ForeColor = Color.Gainsboro;
        BtCedentes.Location = new Point(8, 488);
        BtCedentes.Padding = margem;
        BtCedentes.Size = botao;
        BtCedentes.TabIndex = 8;
        BtCedentes.Text = "Cedentes";
        BtCedentes.TextAlign = ContentAlignment.MiddleLeft;
        BtCedentes.UseVisualStyleBackColor = false;
        BtCedentes.Click += CedenteToolStripMenuItem_Click;
        BtCedentes.Name = "BtCedentes";

        BtPadraoBoleto.BackColor = Color.FromArgb(28, 28, 28);
        BtPadraoBoleto.Cursor = Cursors.Hand;
        BtPadraoBoleto.FlatAppearance.BorderSize = 0;
        BtPadraoBoleto.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
        BtPadraoBoleto.FlatStyle = FlatStyle.Flat;
        BtPadraoBoleto.Font = new Font("Segoe UI", 10F);
        BtPadraoBoleto.ForeColor = Color.Gainsboro;
        BtPadraoBoleto.Location = new Point(8, 524);
        BtPadraoBoleto.Padding = margem;
        BtPadraoBoleto.Size = botao;
        BtPadraoBoleto.TabIndex = 9;
        BtPadraoBoleto.Text = "Padrão do boleto";
        BtPadraoBoleto.TextAlign = ContentAlignment.MiddleLeft;
        BtPadraoBoleto.UseVisualStyleBackColor = false;
        BtPadraoBoleto.Click += ConfigBoletoToolStripMenuItem_Click;
        BtPadraoBoleto.Name = "BtPadraoBoleto";

        LbSecaoApp.Font = fonte;
        LbSecaoApp.ForeColor = Color.FromArgb(110, 170, 255);
        LbSecaoApp.Image = Properties.Resources.QrCode;
        LbSecaoApp.ImageAlign = ContentAlignment.MiddleLeft;
        LbSecaoApp.Location = new Point(8, 568);
        LbSecaoApp.Size = new Size(216, 28);
        LbSecaoApp.TextAlign = ContentAlignment.MiddleLeft;
        LbSecaoApp.Name = "LbSecaoApp";
        LbSecaoApp.Text = "       APLICATIVO";

        BtApp.BackColor = Color.FromArgb(28, 28, 28);
        BtApp.Cursor = Cursors.Hand;
        BtApp.FlatAppearance.BorderSize = 0;
        BtApp.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
        BtApp.FlatStyle = FlatStyle.Flat;
        BtApp.Font = new Font("Segoe UI", 10F);
        BtApp.ForeColor = Color.Gainsboro;
        BtApp.Location = new Point(8, 598);
        BtApp.Padding = margem;
        BtApp.Size = botao;
        BtApp.TabIndex = 10;
        BtApp.Text = "Conectar o celular";
        BtApp.TextAlign = ContentAlignment.MiddleLeft;
        BtApp.UseVisualStyleBackColor = false;
        BtApp.Click += AppToolStripMenuItem_Click;
        BtApp.Name = "BtApp";
        //
        // ---------- janela ----------
        //
        AutoScaleDimensions = new SizeF(9F, 23F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(14, 14, 14);
        ClientSize = new Size(1120, 672);
        Font = new Font("Segoe UI", 10F);
        ForeColor = Color.White;
        FormBorderStyle = FormBorderStyle.None;
        KeyPreview = true;
        SizeGripStyle = SizeGripStyle.Hide;
        StartPosition = FormStartPosition.CenterScreen;
        Load += Configuraçoes_Load;
        Controls.Add(PanelFormularios);
        Controls.Add(PanelMenu);
        Name = "Configuraçoes";
        PanelMenu.ResumeLayout(false);
        PanelMenu.PerformLayout();
        PanelFormularios.ResumeLayout(false);
        PanelFormularios.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }
}
