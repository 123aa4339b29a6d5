using System.Windows.Forms;

namespace BrinoNor.ControleCaixas {
    partial class ImportarCodigosQr {
        System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label LbStatus;
        private System.Windows.Forms.PictureBox ImageQrCode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox TxtCodigos;
        private System.Windows.Forms.Label LbQntCodigosRecebidos;
        private System.Windows.Forms.Button BtCanelar;
        private System.Windows.Forms.Button BtImportar;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            panel1 = new Panel();
            LbTitulo = new Label();
            LbStatus = new Label();
            ImageQrCode = new PictureBox();
            label1 = new Label();
            TxtCodigos = new TextBox();
            LbQntCodigosRecebidos = new Label();
            BtCanelar = new Button();
            BtImportar = new Button();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ImageQrCode).BeginInit();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(LbStatus);
            panel1.Controls.Add(ImageQrCode);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(TxtCodigos);
            panel1.Controls.Add(LbQntCodigosRecebidos);
            panel1.Controls.Add(BtCanelar);
            panel1.Controls.Add(BtImportar);
            panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            panel1.Location = new System.Drawing.Point(2, 2);
            panel1.Size = new System.Drawing.Size(580, 450);
            panel1.TabIndex = 0;
            panel1.Name = "panel1";
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            LbTitulo.ForeColor = System.Drawing.Color.White;
            LbTitulo.Location = new System.Drawing.Point(14, 10);
            LbTitulo.Text = "OBTER CÓDIGOS DO SCANNER";
            LbTitulo.Name = "LbTitulo";
            // 
            // LbStatus
            // 
            LbStatus.Font = new System.Drawing.Font("Segoe UI", 10F);
            LbStatus.ForeColor = System.Drawing.Color.Silver;
            LbStatus.Location = new System.Drawing.Point(16, 44);
            LbStatus.Size = new System.Drawing.Size(548, 48);
            LbStatus.Text = "1. Leia o QR code com o scanner.   2. As caixas aparecem ao lado.   3. Dê baixa.";
            LbStatus.Name = "LbStatus";
            // 
            // ImageQrCode
            // 
            ImageQrCode.BackColor = System.Drawing.Color.White;
            ImageQrCode.Location = new System.Drawing.Point(14, 92);
            ImageQrCode.Size = new System.Drawing.Size(270, 270);
            ImageQrCode.SizeMode = PictureBoxSizeMode.CenterImage;
            ImageQrCode.TabIndex = 0;
            ImageQrCode.TabStop = false;
            ImageQrCode.Name = "ImageQrCode";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            label1.ForeColor = System.Drawing.Color.Silver;
            label1.Location = new System.Drawing.Point(300, 92);
            label1.Text = "CAIXAS RECEBIDAS";
            label1.Name = "label1";
            // 
            // TxtCodigos
            // 
            TxtCodigos.BackColor = System.Drawing.Color.White;
            TxtCodigos.BorderStyle = BorderStyle.FixedSingle;
            TxtCodigos.Font = new System.Drawing.Font("Consolas", 12F);
            TxtCodigos.Location = new System.Drawing.Point(298, 112);
            TxtCodigos.Multiline = true;
            TxtCodigos.ScrollBars = ScrollBars.Vertical;
            TxtCodigos.Size = new System.Drawing.Size(268, 220);
            TxtCodigos.TabIndex = 1;
            TxtCodigos.TextChanged += TxtCodigos_TextChanged;
            TxtCodigos.Name = "TxtCodigos";
            // 
            // LbQntCodigosRecebidos
            // 
            LbQntCodigosRecebidos.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            LbQntCodigosRecebidos.ForeColor = System.Drawing.Color.FromArgb(110, 220, 240);
            LbQntCodigosRecebidos.Location = new System.Drawing.Point(298, 336);
            LbQntCodigosRecebidos.Size = new System.Drawing.Size(268, 26);
            LbQntCodigosRecebidos.Text = "0 caixas recebidas";
            LbQntCodigosRecebidos.Name = "LbQntCodigosRecebidos";
            // 
            // BtCanelar
            // 
            BtCanelar.FlatStyle = FlatStyle.Flat;
            BtCanelar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtCanelar.ForeColor = System.Drawing.Color.White;
            BtCanelar.Location = new System.Drawing.Point(14, 392);
            BtCanelar.Size = new System.Drawing.Size(150, 44);
            BtCanelar.TabIndex = 3;
            BtCanelar.Text = "SAIR - ESC";
            BtCanelar.UseVisualStyleBackColor = false;
            BtCanelar.Click += BtCanelar_Click;
            BtCanelar.Name = "BtCanelar";
            // 
            // BtImportar
            // 
            BtImportar.FlatStyle = FlatStyle.Flat;
            BtImportar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtImportar.ForeColor = System.Drawing.Color.White;
            BtImportar.Location = new System.Drawing.Point(326, 392);
            BtImportar.Size = new System.Drawing.Size(240, 44);
            BtImportar.TabIndex = 2;
            BtImportar.Text = "DAR BAIXA NAS CAIXAS";
            BtImportar.UseVisualStyleBackColor = false;
            BtImportar.Click += BtImportar_Click;
            BtImportar.Name = "BtImportar";
            // 
            // ImportarCodigosQr
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            ClientSize = new System.Drawing.Size(584, 454);
            Font = new System.Drawing.Font("Segoe UI", 10F);
            ForeColor = System.Drawing.Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Load += InserirCodigosQr_Load;
            Controls.Add(panel1);
            Name = "ImportarCodigosQr";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)ImageQrCode).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
