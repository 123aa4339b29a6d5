namespace BrinoNor
{
    partial class Principal
    {
        /// <summary>
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código gerado pelo Windows Form Designer

        /// <summary>
        /// Método necessário para suporte do Designer - não modifique
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Principal));
            PanelToolStrip = new Panel();
            label1 = new Label();
            progressBar1 = new ProgressBar();
            LbDiasRestantes = new Label();
            BtPagarConta = new Button();
            BtGuia3 = new Button();
            BtGuia4 = new Button();
            BtGuia2 = new Button();
            BtGuia1 = new Button();
            PanelGuia1 = new Panel();
            PanelGuia2 = new Panel();
            PanelGuia3 = new Panel();
            PanelGuia4 = new Panel();
            LbEnvios = new Label();
            tableLayoutPanel1 = new TableLayoutPanel();
            PanelToolStrip.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // PanelToolStrip
            // 
            PanelToolStrip.BackColor = Color.FromArgb(18, 18, 18);
            PanelToolStrip.Controls.Add(label1);
            PanelToolStrip.Controls.Add(progressBar1);
            PanelToolStrip.Controls.Add(LbDiasRestantes);
            PanelToolStrip.ForeColor = Color.FromArgb(224, 224, 224);
            PanelToolStrip.Location = new Point(3, 3);
            PanelToolStrip.Name = "PanelToolStrip";
            PanelToolStrip.Size = new Size(212, 41);
            PanelToolStrip.TabIndex = 0;
            // 
            // label1
            // 
            label1.Location = new Point(12, 0);
            label1.Name = "label1";
            label1.Size = new Size(178, 19);
            label1.TabIndex = 5;
            label1.Text = "Baixando atualizaçao";
            label1.TextAlign = ContentAlignment.MiddleCenter;
            label1.Visible = false;
            // 
            // progressBar1
            // 
            progressBar1.Anchor = AnchorStyles.Left;
            progressBar1.Location = new Point(35, 24);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(116, 10);
            progressBar1.TabIndex = 5;
            progressBar1.Visible = false;
            // 
            // LbDiasRestantes
            // 
            LbDiasRestantes.AutoSize = true;
            LbDiasRestantes.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            LbDiasRestantes.ForeColor = Color.Red;
            LbDiasRestantes.Location = new Point(21, 8);
            LbDiasRestantes.Name = "LbDiasRestantes";
            LbDiasRestantes.Size = new Size(173, 28);
            LbDiasRestantes.TabIndex = 6;
            LbDiasRestantes.Text = "RESTAM 15 DIAS";
            LbDiasRestantes.Visible = false;
            // 
            // BtPagarConta
            // 
            BtPagarConta.BackColor = Color.FromArgb(18, 18, 18);
            BtPagarConta.FlatStyle = FlatStyle.Flat;
            BtPagarConta.Font = new Font("Segoe UI", 8.5F, FontStyle.Bold);
            BtPagarConta.Image = Properties.Resources.dinheiro;
            BtPagarConta.ImageAlign = ContentAlignment.MiddleLeft;
            BtPagarConta.Location = new Point(1035, 3);
            BtPagarConta.Name = "BtPagarConta";
            BtPagarConta.Size = new Size(252, 38);
            BtPagarConta.TabIndex = 7;
            BtPagarConta.Text = "   PAGAMENTO DISPONÍVEL";
            BtPagarConta.TextAlign = ContentAlignment.MiddleLeft;
            BtPagarConta.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtPagarConta.UseVisualStyleBackColor = false;
            BtPagarConta.Visible = false;
            BtPagarConta.Click += BtPagarConta_Click;
            // 
            // BtGuia3
            // 
            BtGuia3.BackColor = Color.FromArgb(24, 24, 24);
            BtGuia3.FlatStyle = FlatStyle.Flat;
            BtGuia3.ForeColor = Color.Silver;
            BtGuia3.Image = Properties.Resources.add_20x20;
            BtGuia3.ImageAlign = ContentAlignment.MiddleLeft;
            BtGuia3.Location = new Point(639, 3);
            BtGuia3.Name = "BtGuia3";
            BtGuia3.Size = new Size(192, 38);
            BtGuia3.TabIndex = 4;
            BtGuia3.Text = "  NOVA GUIA";
            BtGuia3.TextAlign = ContentAlignment.MiddleLeft;
            BtGuia3.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtGuia3.UseVisualStyleBackColor = false;
            BtGuia3.Click += BtGuia3_Click;
            // 
            // BtGuia4
            // 
            BtGuia4.BackColor = Color.FromArgb(24, 24, 24);
            BtGuia4.FlatStyle = FlatStyle.Flat;
            BtGuia4.ForeColor = Color.Silver;
            BtGuia4.Image = Properties.Resources.WhatsApp48x48;
            BtGuia4.ImageAlign = ContentAlignment.MiddleLeft;
            BtGuia4.Location = new Point(837, 3);
            BtGuia4.Name = "BtGuia4";
            BtGuia4.Size = new Size(192, 38);
            BtGuia4.TabIndex = 14;
            BtGuia4.Text = "  WHATSAPP";
            BtGuia4.TextAlign = ContentAlignment.MiddleLeft;
            BtGuia4.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtGuia4.UseVisualStyleBackColor = false;
            BtGuia4.Click += BtGuia4_Click;
            // 
            // BtGuia2
            // 
            BtGuia2.BackColor = Color.FromArgb(24, 24, 24);
            BtGuia2.FlatStyle = FlatStyle.Flat;
            BtGuia2.ForeColor = Color.Silver;
            BtGuia2.Image = Properties.Resources.add_20x20;
            BtGuia2.ImageAlign = ContentAlignment.MiddleLeft;
            BtGuia2.Location = new Point(441, 3);
            BtGuia2.Name = "BtGuia2";
            BtGuia2.Size = new Size(192, 38);
            BtGuia2.TabIndex = 1;
            BtGuia2.Text = "  NOVA GUIA";
            BtGuia2.TextAlign = ContentAlignment.MiddleLeft;
            BtGuia2.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtGuia2.UseVisualStyleBackColor = false;
            BtGuia2.Click += BtGuia2_Click;
            // 
            // BtGuia1
            // 
            BtGuia1.BackColor = Color.FromArgb(40, 40, 42);
            BtGuia1.FlatStyle = FlatStyle.Flat;
            BtGuia1.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtGuia1.ForeColor = Color.White;
            BtGuia1.Image = Properties.Resources.home;
            BtGuia1.ImageAlign = ContentAlignment.MiddleLeft;
            BtGuia1.Location = new Point(243, 3);
            BtGuia1.Name = "BtGuia1";
            BtGuia1.Size = new Size(192, 38);
            BtGuia1.TabIndex = 0;
            BtGuia1.Text = "  INÍCIO";
            BtGuia1.TextAlign = ContentAlignment.MiddleLeft;
            BtGuia1.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtGuia1.UseVisualStyleBackColor = false;
            BtGuia1.Click += BtGuia1_Click;
            // 
            // PanelGuia1
            // 
            PanelGuia1.Location = new Point(486, 218);
            PanelGuia1.Name = "PanelGuia1";
            PanelGuia1.Size = new Size(200, 49);
            PanelGuia1.TabIndex = 1;
            // 
            // PanelGuia2
            // 
            PanelGuia2.Location = new Point(486, 273);
            PanelGuia2.Name = "PanelGuia2";
            PanelGuia2.Size = new Size(200, 49);
            PanelGuia2.TabIndex = 2;
            PanelGuia2.Visible = false;
            // 
            // PanelGuia3
            // 
            PanelGuia3.Location = new Point(486, 342);
            PanelGuia3.Name = "PanelGuia3";
            PanelGuia3.Size = new Size(200, 49);
            PanelGuia3.TabIndex = 3;
            PanelGuia3.Visible = false;
            // 
            // PanelGuia4
            // 
            PanelGuia4.Location = new Point(486, 413);
            PanelGuia4.Name = "PanelGuia4";
            PanelGuia4.Size = new Size(200, 49);
            PanelGuia4.TabIndex = 4;
            PanelGuia4.Visible = false;
            // 
            // LbEnvios
            // 
            LbEnvios.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            LbEnvios.AutoSize = true;
            LbEnvios.Location = new Point(1337, 10);
            LbEnvios.Margin = new Padding(10, 10, 10, 0);
            LbEnvios.Name = "LbEnvios";
            LbEnvios.Size = new Size(144, 23);
            LbEnvios.TabIndex = 9;
            LbEnvios.Text = "Nada pra enviar...";
            LbEnvios.TextAlign = ContentAlignment.MiddleRight;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.BackColor = Color.FromArgb(14, 14, 14);
            tableLayoutPanel1.ColumnCount = 8;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 240F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Controls.Add(BtPagarConta, 5, 0);
            tableLayoutPanel1.Controls.Add(BtGuia4, 4, 0);
            tableLayoutPanel1.Controls.Add(BtGuia3, 3, 0);
            tableLayoutPanel1.Controls.Add(BtGuia2, 2, 0);
            tableLayoutPanel1.Controls.Add(PanelToolStrip, 0, 0);
            tableLayoutPanel1.Controls.Add(BtGuia1, 1, 0);
            tableLayoutPanel1.Controls.Add(LbEnvios, 6, 0);
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(1491, 47);
            tableLayoutPanel1.TabIndex = 13;
            // 
            // Principal
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(28, 28, 28);
            ClientSize = new Size(1503, 545);
            Controls.Add(tableLayoutPanel1);
            Controls.Add(PanelGuia4);
            Controls.Add(PanelGuia3);
            Controls.Add(PanelGuia2);
            Controls.Add(PanelGuia1);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "Principal";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "BrinoNor (00)90000-0000";
            WindowState = FormWindowState.Maximized;
            FormClosing += Principal_FormClosing;
            Load += Principal_Load;
            PanelToolStrip.ResumeLayout(false);
            PanelToolStrip.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
        private Panel PanelToolStrip;
        private Button BtGuia1;
        private Button BtGuia3;
        private Button BtGuia4;
        private Button BtGuia2;
        private Panel PanelGuia1;
        private Panel PanelGuia2;
        private Panel PanelGuia3;
        private ProgressBar progressBar1;
        private Label LbDiasRestantes;
        private Button BtPagarConta;
        private Panel PanelGuia4;
        private Label label1;
        private Label LbEnvios;
        private TableLayoutPanel tableLayoutPanel1;
    }
}
