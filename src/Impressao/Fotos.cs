/*
 * A Windows Forms dialog that turns each row of a report table into a PNG image and then either
 * keeps it in a folder, emails it, or queues it for WhatsApp. A destination button sets
 * EnviarRedeSocial and calls Imprimir. Imprimir prepares the folder and the progress screen on the
 * UI thread, then starts Executar on a pool thread. Executar runs Gerar, which builds, saves and
 * hands each image to Enviar, and always ends in FinalizarImpressao. The worker and the UI share
 * Cancelar, the progress counters and ImagensGeradas, and every control update from the worker
 * goes through Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static BrinoNor.Conf.Config;
using BrinoNor.Func;
using BrinoNor.WhatsApp;

namespace BrinoNor.Impressao
{
    public class Fotos : Form
    {
        /// <summary>
        /// ListPedidos, ListIdProd and Venda go unchanged to the RelatoriosImpressao constructor in
        /// Gerar, so set them before any button is clicked; Venda is also passed to
        /// SaidaGlobal.EnfileirarArquivo.
        /// </summary>
        public string ListPedidos = "";
        public string ListIdProd = "";
        public bool Venda = true;
        /// <summary>
        /// When true, AtualizarProgresso leaves the label and the progress bar untouched.
        /// </summary>
        public bool ImpressaoRapida;

        /// <summary>
        /// QntImpressao holds the table's row count and ImpressaoAtual the rows started so far;
        /// AtualizarProgresso reads both.
        /// </summary>
        int QntImpressao;
        int ImpressaoAtual;
        /// <summary>
        /// Destination code read by Enviar: 0 only saves, 1 emails the client, 2 emails
        /// ConfGerais.Email, 3 sends WhatsApp to the client, 4 sends WhatsApp to the number typed
        /// into LocalizarFunc.
        /// </summary>
        int EnviarRedeSocial;
        /// <summary>
        /// Copied from CbVisualizar in Imprimir, so the worker thread never reads the checkbox.
        /// </summary>
        bool Visualizar;
        /// <summary>
        /// Volatile because BtCancelar_Click writes it on the UI thread while the worker thread
        /// polls it.
        /// </summary>
        volatile bool Cancelar;
        /// <summary>
        /// Filled only for destination 4; other destinations never read it.
        /// </summary>
        string MeuWhatsApp = "";
        /// <summary>
        /// Paths recorded by Enviar while Visualizar is on; cleared at the start of every run and
        /// read by AbrirImagens.
        /// </summary>
        readonly List<string> ImagensGeradas = new List<string>();
        readonly CultureInfo idioma = new CultureInfo("pt-BR");

        // intervalo entre WhatsApps de clientes diferentes
        const int IntervaloWhatsMinSeg = 2;
        /// <summary>
        /// Both bounds are inclusive, because AguardarIntervaloWhats passes Max + 1 to Random.Next,
        /// which excludes its upper bound: each wait lasts 2 to 7 seconds.
        /// </summary>
        const int IntervaloWhatsMaxSeg = 7;
        /// <summary>
        /// Stays false until the first WhatsApp of a run is queued, so the first client gets no
        /// wait.
        /// </summary>
        bool EnviouWhatsAntes;

        // ---- designer ----------------------------------------------------
        IContainer components = null;
        /// <summary>
        /// Both panels cover the same area, and only one is visible at a time: options before a
        /// run, progress and errors during and after it.
        /// </summary>
        Panel panelPrincipal, panelCarregando;
        Label LbTitulo, label1, label2, label3, label4, LbImprimindo;
        Panel panelTipos;
        RadioButton RbPedidos, RbProdDetalhado, RbTotalProd, RbTotalPed, RbSomenteQntSimples;
        CheckBox CbVisualizar;
        Button BtEnviarWhatsAppCliente, BtEnviarEmailCliente, BtEnviarWhatsAppMim, BtEnviarEmailMim;
        /// <summary>
        /// BtCanelar ("SAIR") closes the form, while BtCancelar only asks the running batch to
        /// stop.
        /// </summary>
        Button BtCanelar, BtGerarPdf, BtCancelar;
        ProgressBar progressBar1;
        RichTextBox TxtErros;
        Button BtFecharErros;

        public Fotos()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// The five radio buttons share panelTipos as their parent, so they form one group where
        /// checking one unchecks the rest; RbPedidos starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            panelPrincipal = new Panel();
            LbTitulo = new Label();
            label1 = new Label();
            panelTipos = new Panel();
            RbPedidos = new RadioButton();
            RbProdDetalhado = new RadioButton();
            RbTotalProd = new RadioButton();
            RbTotalPed = new RadioButton();
            RbSomenteQntSimples = new RadioButton();
            label2 = new Label();
            CbVisualizar = new CheckBox();
            label3 = new Label();
            BtEnviarWhatsAppCliente = new Button();
            BtEnviarEmailCliente = new Button();
            label4 = new Label();
            BtEnviarWhatsAppMim = new Button();
            BtEnviarEmailMim = new Button();
            BtCanelar = new Button();
            BtGerarPdf = new Button();
            panelCarregando = new Panel();
            BtCancelar = new Button();
            progressBar1 = new ProgressBar();
            LbImprimindo = new Label();
            TxtErros = new RichTextBox();
            BtFecharErros = new Button();

            panelPrincipal.SuspendLayout();
            panelTipos.SuspendLayout();
            panelCarregando.SuspendLayout();
            SuspendLayout();

            // panelPrincipal - a tela de tipo e destino
            panelPrincipal.Controls.Add(LbTitulo);
            panelPrincipal.Controls.Add(label1);
            panelPrincipal.Controls.Add(panelTipos);
            panelPrincipal.Controls.Add(label2);
            panelPrincipal.Controls.Add(CbVisualizar);
            panelPrincipal.Controls.Add(label3);
            panelPrincipal.Controls.Add(BtEnviarWhatsAppCliente);
            panelPrincipal.Controls.Add(BtEnviarEmailCliente);
            panelPrincipal.Controls.Add(label4);
            panelPrincipal.Controls.Add(BtEnviarWhatsAppMim);
            panelPrincipal.Controls.Add(BtEnviarEmailMim);
            panelPrincipal.Controls.Add(BtCanelar);
            panelPrincipal.Controls.Add(BtGerarPdf);
            panelPrincipal.BackColor = Color.FromArgb(28, 28, 28);
            panelPrincipal.Location = new Point(2, 2);
            panelPrincipal.Size = new Size(556, 436);
            panelPrincipal.TabIndex = 0;
            panelPrincipal.Name = "panelPrincipal";

            // LbTitulo
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Text = "GERAR FOTOS";
            LbTitulo.Name = "LbTitulo";

            // label1
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(16, 46);
            label1.Text = "TIPO DE FOTO";
            label1.Name = "label1";

            // panelTipos
            panelTipos.Controls.Add(RbPedidos);
            panelTipos.Controls.Add(RbProdDetalhado);
            panelTipos.Controls.Add(RbTotalProd);
            panelTipos.Controls.Add(RbTotalPed);
            panelTipos.Controls.Add(RbSomenteQntSimples);
            panelTipos.Location = new Point(14, 64);
            panelTipos.Size = new Size(254, 200);
            panelTipos.TabIndex = 0;
            panelTipos.Name = "panelTipos";

            // RbPedidos
            RbPedidos.Appearance = Appearance.Button;
            RbPedidos.BackColor = Color.FromArgb(45, 45, 48);
            RbPedidos.Checked = true;
            RbPedidos.FlatAppearance.BorderSize = 0;
            RbPedidos.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbPedidos.FlatStyle = FlatStyle.Flat;
            RbPedidos.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            RbPedidos.ForeColor = Color.White;
            RbPedidos.Location = new Point(0, 0);
            RbPedidos.Padding = new Padding(10, 0, 0, 0);
            RbPedidos.Size = new Size(254, 36);
            RbPedidos.TabIndex = 0;
            RbPedidos.Text = "PEDIDOS";
            RbPedidos.TextAlign = ContentAlignment.MiddleLeft;
            RbPedidos.UseVisualStyleBackColor = false;
            RbPedidos.TabStop = true;
            RbPedidos.Name = "RbPedidos";

            // RbProdDetalhado
            RbProdDetalhado.Appearance = Appearance.Button;
            RbProdDetalhado.BackColor = Color.FromArgb(45, 45, 48);
            RbProdDetalhado.FlatAppearance.BorderSize = 0;
            RbProdDetalhado.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbProdDetalhado.FlatStyle = FlatStyle.Flat;
            RbProdDetalhado.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            RbProdDetalhado.ForeColor = Color.White;
            RbProdDetalhado.Location = new Point(0, 40);
            RbProdDetalhado.Padding = new Padding(10, 0, 0, 0);
            RbProdDetalhado.Size = new Size(254, 36);
            RbProdDetalhado.TabIndex = 1;
            RbProdDetalhado.Text = "PRODUTOS DETALHADO";
            RbProdDetalhado.TextAlign = ContentAlignment.MiddleLeft;
            RbProdDetalhado.UseVisualStyleBackColor = false;
            RbProdDetalhado.Name = "RbProdDetalhado";

            // RbTotalProd
            RbTotalProd.Appearance = Appearance.Button;
            RbTotalProd.BackColor = Color.FromArgb(45, 45, 48);
            RbTotalProd.FlatAppearance.BorderSize = 0;
            RbTotalProd.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbTotalProd.FlatStyle = FlatStyle.Flat;
            RbTotalProd.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            RbTotalProd.ForeColor = Color.White;
            RbTotalProd.Location = new Point(0, 80);
            RbTotalProd.Padding = new Padding(10, 0, 0, 0);
            RbTotalProd.Size = new Size(254, 36);
            RbTotalProd.TabIndex = 2;
            RbTotalProd.Text = "TOTAL POR PRODUTOS";
            RbTotalProd.TextAlign = ContentAlignment.MiddleLeft;
            RbTotalProd.UseVisualStyleBackColor = false;
            RbTotalProd.Name = "RbTotalProd";

            // RbTotalPed
            RbTotalPed.Appearance = Appearance.Button;
            RbTotalPed.BackColor = Color.FromArgb(45, 45, 48);
            RbTotalPed.FlatAppearance.BorderSize = 0;
            RbTotalPed.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbTotalPed.FlatStyle = FlatStyle.Flat;
            RbTotalPed.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            RbTotalPed.ForeColor = Color.White;
            RbTotalPed.Location = new Point(0, 120);
            RbTotalPed.Padding = new Padding(10, 0, 0, 0);
            RbTotalPed.Size = new Size(254, 36);
            RbTotalPed.TabIndex = 3;
            RbTotalPed.Text = "TOTAL POR PEDIDOS";
            RbTotalPed.TextAlign = ContentAlignment.MiddleLeft;
            RbTotalPed.UseVisualStyleBackColor = false;
            RbTotalPed.Name = "RbTotalPed";

            // RbSomenteQntSimples
            RbSomenteQntSimples.Appearance = Appearance.Button;
            RbSomenteQntSimples.BackColor = Color.FromArgb(45, 45, 48);
            RbSomenteQntSimples.FlatAppearance.BorderSize = 0;
            RbSomenteQntSimples.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbSomenteQntSimples.FlatStyle = FlatStyle.Flat;
            RbSomenteQntSimples.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            RbSomenteQntSimples.ForeColor = Color.White;
            RbSomenteQntSimples.Location = new Point(0, 160);
            RbSomenteQntSimples.Padding = new Padding(10, 0, 0, 0);
            RbSomenteQntSimples.Size = new Size(254, 36);
            RbSomenteQntSimples.TabIndex = 4;
            RbSomenteQntSimples.Text = "SOMENTE QUANTIDADE";
            RbSomenteQntSimples.TextAlign = ContentAlignment.MiddleLeft;
            RbSomenteQntSimples.UseVisualStyleBackColor = false;
            RbSomenteQntSimples.Name = "RbSomenteQntSimples";

            // label2
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9F);
            label2.ForeColor = Color.Silver;
            label2.Location = new Point(16, 274);
            label2.Text = "OPÇÕES";
            label2.Name = "label2";

            // CbVisualizar
            CbVisualizar.Appearance = Appearance.Button;
            CbVisualizar.BackColor = Color.FromArgb(45, 45, 48);
            CbVisualizar.FlatAppearance.BorderSize = 0;
            CbVisualizar.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            CbVisualizar.FlatStyle = FlatStyle.Flat;
            CbVisualizar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            CbVisualizar.ForeColor = Color.White;
            CbVisualizar.Location = new Point(14, 292);
            CbVisualizar.Padding = new Padding(10, 0, 0, 0);
            CbVisualizar.Size = new Size(284, 36);
            CbVisualizar.TabIndex = 2;
            CbVisualizar.Text = "VISUALIZAR DEPOIS DE GERAR";
            CbVisualizar.TextAlign = ContentAlignment.MiddleLeft;
            CbVisualizar.UseVisualStyleBackColor = false;
            CbVisualizar.Name = "CbVisualizar";

            // label3
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9F);
            label3.ForeColor = Color.Silver;
            label3.Location = new Point(288, 46);
            label3.Text = "ENVIAR PRO CLIENTE";
            label3.Name = "label3";

            // BtEnviarWhatsAppCliente
            BtEnviarWhatsAppCliente.FlatStyle = FlatStyle.Flat;
            BtEnviarWhatsAppCliente.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtEnviarWhatsAppCliente.ForeColor = Color.White;
            BtEnviarWhatsAppCliente.Location = new Point(286, 64);
            BtEnviarWhatsAppCliente.Size = new Size(256, 44);
            BtEnviarWhatsAppCliente.TabIndex = 3;
            BtEnviarWhatsAppCliente.Text = "WHATSAPP";
            BtEnviarWhatsAppCliente.UseVisualStyleBackColor = false;
            BtEnviarWhatsAppCliente.Click += new EventHandler(BtEnviarWhatsAppCliente_Click);
            BtEnviarWhatsAppCliente.Name = "BtEnviarWhatsAppCliente";

            // BtEnviarEmailCliente
            BtEnviarEmailCliente.FlatStyle = FlatStyle.Flat;
            BtEnviarEmailCliente.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtEnviarEmailCliente.ForeColor = Color.White;
            BtEnviarEmailCliente.Location = new Point(286, 112);
            BtEnviarEmailCliente.Size = new Size(256, 44);
            BtEnviarEmailCliente.TabIndex = 4;
            BtEnviarEmailCliente.Text = "EMAIL";
            BtEnviarEmailCliente.UseVisualStyleBackColor = false;
            BtEnviarEmailCliente.Click += new EventHandler(BtEnviarEmailCliente_Click);
            BtEnviarEmailCliente.Name = "BtEnviarEmailCliente";

            // label4
            label4.AutoSize = true;
            label4.Font = new Font("Segoe UI", 9F);
            label4.ForeColor = Color.Silver;
            label4.Location = new Point(288, 166);
            label4.Text = "ENVIAR PRA MIM";
            label4.Name = "label4";

            // BtEnviarWhatsAppMim
            BtEnviarWhatsAppMim.FlatStyle = FlatStyle.Flat;
            BtEnviarWhatsAppMim.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtEnviarWhatsAppMim.ForeColor = Color.White;
            BtEnviarWhatsAppMim.Location = new Point(286, 184);
            BtEnviarWhatsAppMim.Size = new Size(256, 44);
            BtEnviarWhatsAppMim.TabIndex = 5;
            BtEnviarWhatsAppMim.Text = "WHATSAPP";
            BtEnviarWhatsAppMim.UseVisualStyleBackColor = false;
            BtEnviarWhatsAppMim.Click += new EventHandler(BtEnviarWhatsAppMim_Click);
            BtEnviarWhatsAppMim.Name = "BtEnviarWhatsAppMim";

            // BtEnviarEmailMim
            BtEnviarEmailMim.FlatStyle = FlatStyle.Flat;
            BtEnviarEmailMim.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtEnviarEmailMim.ForeColor = Color.White;
            BtEnviarEmailMim.Location = new Point(286, 232);
            BtEnviarEmailMim.Size = new Size(256, 44);
            BtEnviarEmailMim.TabIndex = 6;
            BtEnviarEmailMim.Text = "EMAIL";
            BtEnviarEmailMim.UseVisualStyleBackColor = false;
            BtEnviarEmailMim.Click += new EventHandler(BtEnviarEmailMim_Click);
            BtEnviarEmailMim.Name = "BtEnviarEmailMim";

            // BtCanelar
            BtCanelar.FlatStyle = FlatStyle.Flat;
            BtCanelar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtCanelar.ForeColor = Color.White;
            BtCanelar.Location = new Point(14, 378);
            BtCanelar.Size = new Size(140, 44);
            BtCanelar.TabIndex = 7;
            BtCanelar.Text = "SAIR";
            BtCanelar.UseVisualStyleBackColor = false;
            BtCanelar.Click += new EventHandler(BtCanelar_Click);
            BtCanelar.Name = "BtCanelar";

            // BtGerarPdf
            BtGerarPdf.FlatStyle = FlatStyle.Flat;
            BtGerarPdf.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtGerarPdf.ForeColor = Color.White;
            BtGerarPdf.Location = new Point(286, 378);
            BtGerarPdf.Size = new Size(256, 44);
            BtGerarPdf.TabIndex = 8;
            BtGerarPdf.Text = "SALVAR FOTOS NO PC";
            BtGerarPdf.UseVisualStyleBackColor = false;
            BtGerarPdf.Click += new EventHandler(BtGerarPdf_Click);
            BtGerarPdf.Name = "BtGerarPdf";

            // panelCarregando - primeiro plano depois que gera ou envia
            panelCarregando.Controls.Add(BtCancelar);
            panelCarregando.Controls.Add(progressBar1);
            panelCarregando.Controls.Add(LbImprimindo);
            panelCarregando.Controls.Add(TxtErros);
            panelCarregando.Controls.Add(BtFecharErros);
            panelCarregando.BackColor = Color.FromArgb(28, 28, 28);
            panelCarregando.Location = new Point(2, 2);
            panelCarregando.Size = new Size(556, 436);
            panelCarregando.TabIndex = 1;
            panelCarregando.Visible = false;
            panelCarregando.Name = "panelCarregando";

            // BtCancelar
            BtCancelar.FlatStyle = FlatStyle.Flat;
            BtCancelar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtCancelar.ForeColor = Color.White;
            BtCancelar.Image = global::BrinoNor.Properties.Resources.close;
            BtCancelar.Location = new Point(178, 20);
            BtCancelar.Size = new Size(200, 44);
            BtCancelar.TabIndex = 0;
            BtCancelar.Text = "CANCELAR";
            BtCancelar.ImageAlign = ContentAlignment.MiddleLeft;
            BtCancelar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtCancelar.UseVisualStyleBackColor = false;
            BtCancelar.Click += new EventHandler(BtCancelar_Click);
            BtCancelar.Name = "BtCancelar";

            // progressBar1
            progressBar1.Location = new Point(30, 84);
            progressBar1.Size = new Size(496, 24);
            progressBar1.TabIndex = 1;
            progressBar1.Name = "progressBar1";

            // LbImprimindo
            LbImprimindo.Font = new Font("Segoe UI", 12F);
            LbImprimindo.ForeColor = Color.White;
            LbImprimindo.Location = new Point(12, 114);
            LbImprimindo.Size = new Size(532, 30);
            LbImprimindo.TabIndex = 2;
            LbImprimindo.Text = "IMPRIMINDO 1 DE 50";
            LbImprimindo.TextAlign = ContentAlignment.MiddleCenter;
            LbImprimindo.Name = "LbImprimindo";

            // TxtErros
            TxtErros.BackColor = Color.FromArgb(32, 32, 32);
            TxtErros.BorderStyle = BorderStyle.None;
            TxtErros.Font = new Font("Segoe UI", 10F);
            TxtErros.ForeColor = Color.White;
            TxtErros.Location = new Point(12, 152);
            TxtErros.ReadOnly = true;
            TxtErros.Size = new Size(532, 220);
            TxtErros.TabIndex = 3;
            TxtErros.Text = "";
            TxtErros.Name = "TxtErros";

            // BtFecharErros
            BtFecharErros.FlatStyle = FlatStyle.Flat;
            BtFecharErros.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtFecharErros.ForeColor = Color.White;
            BtFecharErros.Image = global::BrinoNor.Properties.Resources.close;
            BtFecharErros.Location = new Point(178, 380);
            BtFecharErros.Size = new Size(200, 44);
            BtFecharErros.TabIndex = 4;
            BtFecharErros.Text = "FECHAR";
            BtFecharErros.ImageAlign = ContentAlignment.MiddleLeft;
            BtFecharErros.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtFecharErros.UseVisualStyleBackColor = false;
            BtFecharErros.Click += new EventHandler(BtFecharErros_Click);
            BtFecharErros.Visible = false;
            BtFecharErros.Name = "BtFecharErros";

            // Fotos (telinha de opções)
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(37, 99, 235);
            ClientSize = new Size(560, 440);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Load += new EventHandler(Pdf_Load);
            Controls.Add(panelCarregando);
            Controls.Add(panelPrincipal);
            Name = "Fotos";

            panelPrincipal.ResumeLayout(false);
            panelPrincipal.PerformLayout();
            panelTipos.ResumeLayout(false);
            panelTipos.PerformLayout();
            panelCarregando.ResumeLayout(false);
            panelCarregando.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            // The theme is applied before base.OnLoad, which raises Load, so Pdf_Load runs after
            // these calls.
            VisualImpressao.Aplicar(this, panelPrincipal, panelCarregando, BtGerarPdf, BtCanelar, BtCancelar, BtFecharErros,
                new Button[] { BtEnviarWhatsAppCliente, BtEnviarEmailCliente, BtEnviarWhatsAppMim, BtEnviarEmailMim });
            VisualImpressao.ComIcone(BtGerarPdf, global::BrinoNor.Properties.Resources.Foto32x32);
            VisualImpressao.ComIcone(BtEnviarWhatsAppCliente, global::BrinoNor.Properties.Resources.WhatsApp48x48);
            VisualImpressao.ComIcone(BtEnviarWhatsAppMim, global::BrinoNor.Properties.Resources.WhatsApp48x48);
            VisualImpressao.ComIcone(BtEnviarEmailCliente, global::BrinoNor.Properties.Resources.Mail40x40);
            VisualImpressao.ComIcone(BtEnviarEmailMim, global::BrinoNor.Properties.Resources.Mail40x40);
            base.OnLoad(e);
        }

        private void Pdf_Load(object sender, EventArgs e)
        {
            // Makes the progress panel overlap the options panel exactly, whatever size the theme
            // left it.
            panelCarregando.Location = panelPrincipal.Location;
            panelCarregando.Size = panelPrincipal.Size;
        }

        private void BtCanelar_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void PosicionarErros(bool final)
        {
            // Passes false when a run starts and true once it has ended with errors.
            VisualImpressao_Erros.Posicionar(panelCarregando, TxtErros, final);
        }

        // ------------------------------------------------------------------
        //  Escolha do tipo
        // ------------------------------------------------------------------
        private TipoRelatorioImpressao? TipoEscolhido()
        {
            // Checked in screen order; null comes back only when no button is checked.
            if (RbPedidos.Checked) return TipoRelatorioImpressao.Pedidos;
            if (RbProdDetalhado.Checked) return TipoRelatorioImpressao.ProdDetalhado;
            if (RbTotalProd.Checked) return TipoRelatorioImpressao.TotalProd;
            if (RbTotalPed.Checked) return TipoRelatorioImpressao.TotalPedidos;
            if (RbSomenteQntSimples.Checked) return TipoRelatorioImpressao.SomenteQnt;
            return null;
        }

        // ------------------------------------------------------------------
        //  Botões
        // ------------------------------------------------------------------
        private void Imprimir()
        {
            // Runs on the UI thread, because it shows a dialog and touches controls; only Executar
            // runs on the worker thread.
            TipoRelatorioImpressao? tipo = TipoEscolhido();
            if (tipo == null)
            {
                Global.Aviso("Escolha o tipo de foto.");
                return;
            }

            LbImprimindo.Text = "";
            TxtErros.BringToFront();
            // For destination 4 the operator supplies the number first; an empty Cel returns
            // before the panels are swapped, so the options screen stays visible.
            if (EnviarRedeSocial == 4)
            {
                LocalizarFunc locali = new LocalizarFunc();
                Sombra.ShowDialogComSombra(locali,this);
                if (locali.Cel.Length == 0)
                    return;
                else
                    MeuWhatsApp = locali.Cel;
            }

            // cria a pasta padrao se ainda nao existir
            if (!Directory.Exists(ConfigSistema.CaminhoPdf))
            {
                // When the configured folder is missing, it is replaced in the saved configuration
                // by this fixed folder.
                Directory.CreateDirectory(@"C:\BrinoNor\Pdf");
                ConfigSistema.CaminhoPdf = @"C:\BrinoNor\Pdf";
                Conf.ConfigSistema.SerealizarConfig();
            }

            // limpa os arquivos de mais de 3 dias
            DateTime antigo = DateTime.UtcNow.AddDays(-3);
            // Removes every file in the folder, whatever its type, last written more than 3 days
            // ago: a run at noon UTC on day 10 deletes files written before noon on day 7. A file
            // that can't be deleted, for example one in use, is skipped without error.
            foreach (string arq in Directory.GetFiles(ConfigSistema.CaminhoPdf))
            {
                if (File.GetLastWriteTimeUtc(arq) < antigo)
                {
                    try { File.Delete(arq); } catch { }
                }
            }

            Visualizar = CbVisualizar.Checked;

            // Resets the progress screen left over from the previous run before it is shown.
            progressBar1.Value = 0;
            progressBar1.Style = ProgressBarStyle.Blocks;
            progressBar1.Visible = true;
            LbImprimindo.Visible = true;
            BtCancelar.Visible = true;
            BtFecharErros.Visible = false;
            TxtErros.Visible = true;
            PosicionarErros(false);
            TxtErros.Text = "";

            panelPrincipal.Visible = false;
            panelCarregando.Visible = true;

            // Per-run state is reset before Task.Run, so the worker starts with cleared flags and
            // an empty list.
            Cancelar = false;
            EnviouWhatsAntes = false;
            ImagensGeradas.Clear();

            // The task is not awaited; Executar itself catches errors and restores the screen.
            Task.Run(() => Executar(tipo.Value));
        }

        private void BtGerarPdf_Click(object sender, EventArgs e)
        {
            // Each destination button only sets its code and shares the rest of the flow through
            // Imprimir.
            EnviarRedeSocial = 0;
            Imprimir();
        }

        private void BtEnviarWhatsAppCliente_Click(object sender, EventArgs e)
        {
            EnviarRedeSocial = 3;
            Imprimir();
        }

        private void BtEnviarEmailCliente_Click(object sender, EventArgs e)
        {
            EnviarRedeSocial = 1;
            Imprimir();
        }

        private void BtEnviarWhatsAppMim_Click(object sender, EventArgs e)
        {
            EnviarRedeSocial = 4;
            Imprimir();
        }

        private void BtEnviarEmailMim_Click(object sender, EventArgs e)
        {
            EnviarRedeSocial = 2;
            Imprimir();
        }

        private void BtCancelar_Click(object sender, EventArgs e)
        {
            // Only raises the flag. The worker checks it between rows, after saving an image and
            // every second of a WhatsApp wait, so a running email send or image render finishes
            // first.
            Cancelar = true;
            LbImprimindo.Text = "CANCELANDO...";
        }

        private void BtFecharErros_Click(object sender, EventArgs e)
        {
            // Returns to the options screen after the operator has read the errors.
            panelCarregando.Visible = false;
            panelPrincipal.Visible = true;
            TxtErros.Visible = false;
        }

        // ------------------------------------------------------------------
        //  Geração
        // ------------------------------------------------------------------
        private void Executar(TipoRelatorioImpressao tipo)
        {
            try
            {
                // Any exception from Gerar becomes error text, and the finally block always
                // returns the UI from the progress state, even on failure.
                Gerar(tipo);
            }
            catch (Exception ex)
            {
                AdicionarErro("Erro ao gerar imagem: " + ex.Message + "\n");
            }
            finally
            {
                FinalizarImpressao();
            }
        }

        private void Gerar(TipoRelatorioImpressao tipo)
        {
            RelatoriosImpressao relatorios = new RelatoriosImpressao(ListPedidos, ListIdProd, Venda);
            DataTable tabela = relatorios.Clientes(tipo);
            // A null table and an empty one get different messages, and both end the run before
            // any image is made.
            if (tabela == null)
            {
                AdicionarErro("Erro ao buscar os pedidos.\n");
                return;
            }
            if (tabela.Rows.Count == 0)
            {
                AdicionarErro("Nenhum pedido encontrado.\n");
                return;
            }

            QntImpressao = tabela.Rows.Count;
            ImpressaoAtual = 0;

            // do ultimo para o primeiro
            for (int i = tabela.Rows.Count - 1; i >= 0; i--)
            {
                // Rows are processed from last to first, and cancelling ends the loop before the
                // next row starts. With 3 rows the indices are 2, 1 and 0 while progress reads 1,
                // 2 and 3 of 3.
                if (Cancelar) return;

                ImpressaoAtual++;
                AtualizarProgresso();

                DataRow linha = tabela.Rows[i];
                // Used only to label the error message if this row fails.
                string nome = linha["IdCli"] + " " + linha["Ape"];

                try
                {
                    string motivo;
                    // A null document skips the row with its reason; an empty reason adds nothing,
                    // because AdicionarErro ignores it.
                    DocumentoImpressao doc = relatorios.Montar(tipo, linha, out motivo);
                    if (doc == null)
                    {
                        AdicionarErro(motivo);
                        continue;
                    }

                    // Documents whose cleaned names match write to the same file, and the later
                    // one overwrites the earlier one.
                    string caminho = Path.Combine(ConfigSistema.CaminhoPdf, LimparNomeArquivo(doc.NomeArquivo) + ".png");
                    // The bitmap is disposed right after saving, before Enviar attaches or queues
                    // the file.
                    using (Bitmap imagem = GeradorDocumento.GerarFoto(doc, null))
                        imagem.Save(caminho, ImageFormat.Png);

                    // cancelou durante a geração: não envia
                    if (Cancelar) break;

                    Enviar(doc, caminho);
                }
                catch (Exception ex)
                {
                    // falha de um pedido nao derruba os outros do lote
                    AdicionarErro(nome + ": " + ex.Message + "\n");
                }
            }
        }

        // ------------------------------------------------------------------
        //  Destino
        // ------------------------------------------------------------------
        private void Enviar(DocumentoImpressao doc, string caminho)
        {
            // The path is recorded before sending, but EnviarEmail deletes the file, so
            // AbrirImagens filters out paths that no longer exist.
            if (Visualizar)
                ImagensGeradas.Add(caminho);

            switch (EnviarRedeSocial)
            {
                case 0:
                    // salvar no PC: só salva
                    break;

                case 1:
                    EnviarEmail(doc.Email, caminho, doc.Apelido, doc);
                    break;

                case 2:
                    EnviarEmail(ConfGerais.Email, caminho, doc.Apelido, doc);
                    break;

                case 3:
                    EnviarWhatsAppComIntervalo(doc.Cel, caminho, doc.TextoWhats, doc.Apelido);
                    break;

                case 4:
                    EnviarWhatsAppComIntervalo(MeuWhatsApp, caminho, doc.TextoWhats, doc.Apelido);
                    break;
            }
        }

        // intervalo aleatorio antes de cada WhatsApp, so depois de um envio reconhecido
        private void EnviarWhatsAppComIntervalo(string cel, string caminho, string texto, string apelido)
        {
            if (Cancelar) return;

            if (EnviouWhatsAntes)
                AguardarIntervaloWhats(apelido);

            if (Cancelar) return; // cancelou durante o intervalo

            // Blocks the worker until EnviarWhatsApp returns; the wait flag is set only on
            // success, so a rejected number doesn't add a wait before the next client.
            if (EnviarWhatsApp(cel, caminho, texto, apelido).GetAwaiter().GetResult())
                EnviouWhatsAntes = true;
        }

        // regressiva de segundo em segundo, cancelavel na hora
        private void AguardarIntervaloWhats(string apelido)
        {
            // Counts down one second at a time: a draw of 4 shows 4, 3, 2 and 1 in the label,
            // about 4 seconds in all, and a cancel stops it within a second.
            int segundos = Random.Shared.Next(IntervaloWhatsMinSeg, IntervaloWhatsMaxSeg + 1);
            while (segundos > 0)
            {
                if (Cancelar) return;
                // Copied per iteration, so the label shows the value for this second rather than
                // the changing counter.
                int restante = segundos;
                LbImprimindo.Invoke(new MethodInvoker(() =>
                    LbImprimindo.Text = $"Aguardando {restante}s pra enviar {apelido}"));
                Thread.Sleep(1000);
                segundos--;
            }
        }

        private void AtualizarProgresso()
        {
            // Skipped in fast mode, after a cancel (so "CANCELANDO..." stays on screen), and when
            // there are no rows, which also prevents dividing by zero.
            if (ImpressaoRapida || Cancelar || QntImpressao == 0) return;

            int atual = ImpressaoAtual;
            int total = QntImpressao;
            Invoke(new MethodInvoker(() =>
            {
                LbImprimindo.Text = $"GERANDO {atual} DE {total}";
                // Percentage of rows started: with 1 of 3 it shows 33, and Math.Min keeps it at
                // 100 at most.
                progressBar1.Value = Math.Min(100, (int)(atual * 100f / total));
            }));
        }

        private void AdicionarErro(string texto)
        {
            // Empty text is dropped so it can't make FinalizarImpressao treat the run as failed.
            if (texto.Length == 0) return;
            TxtErros.Invoke(new MethodInvoker(() =>
            {
                TxtErros.AppendText(texto);
                TxtErros.Visible = true;
            }));
        }

        private void FinalizarImpressao()
        {
            // Skips the final UI update when the form was closed while the worker was still
            // running.
            if (IsDisposed) return;

            Invoke(new MethodInvoker(() =>
            {
                // The run counts as successful only when no error text was added, including during
                // cancelled runs.
                if (TxtErros.Text.Length == 0)
                {
                    // tudo certo: volta para a tela de opções
                    panelCarregando.Visible = false;
                    panelPrincipal.Visible = true;

                    // Images are opened only for a successful run that was not cancelled.
                    if (Visualizar && !Cancelar)
                        AbrirImagens();
                }
                else
                {
                    // ficou erro, deixa o operador ler no RichTextBox e tira na hora que quiser
                    BtCancelar.Visible = false;
                    LbImprimindo.Visible = false;
                    progressBar1.Visible = false;
                    BtFecharErros.Visible = true;
                    PosicionarErros(true);
                }
            }));
        }

        private void AbrirImagens()
        {
            // Distinct removes paths repeated by overwritten names, and File.Exists drops files
            // deleted after emailing.
            List<string> existentes = ImagensGeradas.Distinct().Where(File.Exists).ToList();
            if (existentes.Count == 0) return;

            try
            {
                // One image opens in the default viewer; several open Explorer with the first one
                // selected.
                if (existentes.Count == 1)
                {
                    // o visualizador padrão do Windows abre a imagem
                    Process.Start(new ProcessStartInfo(existentes[0]) { UseShellExecute = true });
                }
                else
                {
                    // com mais de uma, abre a pasta com a primeira imagem selecionada
                    Process.Start("explorer.exe", "/select,\"" + existentes[0] + "\"");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Não foi possível abrir a imagem: " + ex.Message, "BrinoNor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        // ------------------------------------------------------------------
        //  Utilidades
        // ------------------------------------------------------------------
        private static string LimparNomeArquivo(string nome)
        {
            // Strips each character Windows forbids in file names and trims the result, so "12/34
            // Ana " becomes "1234 Ana".
            foreach (char c in Path.GetInvalidFileNameChars())
                nome = nome.Replace(c.ToString(), "");
            return nome.Trim();
        }

        // cabeçalho desenhado pelo GeradorDocumento
        public static int AddCabeçario(Graphics graphics, double LarguraPagina)
        {
            // Passes the page width to GeradorDocumento.CabecalhoGdi and returns its result
            // unchanged.
            return GeradorDocumento.CabecalhoGdi(graphics, LarguraPagina);
        }

        private bool EnviarEmail(string Destinatario, string Arquivo, string Apelido, DocumentoImpressao doc = null)
        {
            // A rejected address deletes the image and records an error; Enviar ignores the
            // returned bool.
            if (!Global.ValidaEnderecoEmail(Destinatario))
            {
                File.Delete(Arquivo);
                AdicionarErro("Email invalido cliente " + Apelido + "\n");
                return false;
            }

            LbImprimindo.Invoke(new MethodInvoker(() => LbImprimindo.Text = "Enviando email cliente " + Apelido));

            MailMessage email = new MailMessage();
            // The Host set below before Send replaces the host given to this constructor.
            SmtpClient smtp = new SmtpClient(ConfigEmail.Email);
            try
            {
                // titulo do documento no assunto
                string titulo = ConfigImpr.ImprNormal.Nome.Trim();
                // With Titulo "PEDIDO", Numero "15" and printer name "LOJA", the subject is
                // "PEDIDO 15 - LOJA"; without a document it starts with "Nota".
                string assunto = doc != null ? (doc.Titulo + " " + doc.Numero).Trim() : "Nota";

                email.From = new MailAddress(ConfigEmail.Email);
                email.To.Add(Destinatario);
                email.Subject = titulo.Length > 0 ? assunto + " - " + titulo : assunto;
                email.Body = "Não responder este email.\n\nBuy Sell - (00)00000-0000";
                email.Attachments.Add(new Attachment(Arquivo));

                smtp.Port = ConfigEmail.Porta;
                smtp.Host = ConfigEmail.Host;
                smtp.EnableSsl = true;
                smtp.UseDefaultCredentials = false;
                smtp.Credentials = new NetworkCredential(ConfigEmail.Usuario, ConfigEmail.Senha);
                // Sends synchronously, so the worker thread waits here for the server.
                smtp.Send(email);

                // The attachment keeps the file open, so it is disposed before File.Delete.
                foreach (Attachment anexo in email.Attachments)
                    anexo.Dispose();
                email.Dispose();
                smtp.Dispose();

                File.Delete(Arquivo);
                return true;
            }
            catch
            {
                // Every failure gets the same cleanup, and the image is deleted whether or not the
                // email was sent.
                foreach (Attachment anexo in email.Attachments)
                    anexo.Dispose();
                email.Dispose();
                smtp.Dispose();

                File.Delete(Arquivo);
                AdicionarErro("Nao foi possivel enviar email cliente " + Apelido + "\n");
                return false;
            }
        }

        // saudação + caminho do arquivo, colocados na fila da saída global
        private async Task<bool> EnviarWhatsApp(string Cel, string Path, string DataVenda, string Apelido)
        {
            // Only parentheses and hyphens are removed before the length check: "(11)98765-4321"
            // leaves 11 characters and passes, while "(11) 98765-4321" leaves 12 because of the
            // space and is rejected.
            if (Cel.Replace("(", "").Replace(")", "").Replace("-", "").Length != 11)
            {
                AdicionarErro("Celular não cadastrado cliente " + Apelido + "\n");
                return false;
            }

            LbImprimindo.Invoke(new MethodInvoker(() => LbImprimindo.Text = "Enviando WhatsApp " + Apelido));

            string Saudacao = "";
            // Every local hour has a greeting: 0 to 11 morning, 12 to 17 afternoon, 18 to 23
            // evening.
            if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18)
                Saudacao = "Boa tarde, ";
            else if (DateTime.Now.Hour >= 18 && DateTime.Now.Hour <= 23)
                Saudacao = "Boa noite, ";
            else if (DateTime.Now.Hour >= 0 && DateTime.Now.Hour <= 11)
                Saudacao = "Bom dia, ";

            // Text that starts with PERIODO, in any case, is lowercased into the message; any
            // other text is treated as a single date.
            if (DataVenda.StartsWith("PERIODO", StringComparison.CurrentCultureIgnoreCase))
                Saudacao = Saudacao + "segue a nota " + DataVenda.ToLower() + ".";
            else
                Saudacao = Saudacao + "segue a nota do dia " + DataVenda + ".";

            // The message and file go into the global output queue, so true means queued, not
            // delivered.
            if (!SaidaGlobal.EnfileirarArquivo(Saudacao, Cel, Path, Venda, true))
            {
                AdicionarErro("Não foi possivel colocar na fila o whatsApp do cliente " + Apelido + "\n");
                return false;
            }

            // The awaited task has already completed, so the method runs and returns synchronously
            // on the calling thread.
            await Task.CompletedTask;
            return true;
        }
    }
}
