/*
 * Shows a text as a QR code for the scanner to read; the constructor renders it through GerarQr,
 * sized to the picture box less a 16-pixel margin.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BrinoNor;
using QRCoder;

namespace BrinoNor.ControleCaixas
{
    public class CodigosQr : Form
    {
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Label LbTitulo;
        private PictureBox ImageQrCode;
        private Button BtCanelar;

        public CodigosQr(string CodigoQr)
        {
            InitializeComponent();
            Tela.EstilizarDialogo(this, null, BtCanelar);
            ImageQrCode.Image = (Image)GerarQr(CodigoQr, ImageQrCode.Width - 16, ImageQrCode.Height - 16);
        }

        public static Bitmap GerarQr(string texto, int larguraMax, int alturaMax)
        {
            using QRCodeGenerator qrGen = new QRCodeGenerator();
            using QRCodeData qrData = qrGen.CreateQrCode(texto ?? "", QRCodeGenerator.ECCLevel.Q);
            using QRCode qrCode = new QRCode(qrData);
            // Kept at least 1 so the division below cannot be by zero.
            int modules = Math.Max(1, qrData.ModuleMatrix.Count);
            // Whole pixels per module from the smaller bound: with the constructor's 296 by 264
            // and a 33-module side, 264 / 33 gives 8; the minimum of 1 lets large codes exceed the
            // bound.
            int pixelsPerModule = Math.Max(1, Math.Min(larguraMax, alturaMax) / modules);
            // The generator, data and renderer are disposed on return; the bitmap belongs to the
            // caller.
            return qrCode.GetGraphic(pixelsPerModule);
        }

        private void BtCanelar_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            panel1 = new Panel();
            LbTitulo = new Label();
            ImageQrCode = new PictureBox();
            BtCanelar = new Button();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ImageQrCode).BeginInit();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(ImageQrCode);
            panel1.Controls.Add(BtCanelar);
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Location = new Point(2, 2);
            panel1.Size = new Size(340, 400);
            panel1.TabIndex = 0;
            panel1.Name = "panel1";
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Text = "LEIA COM O SCANNER";
            LbTitulo.Name = "LbTitulo";
            // 
            // ImageQrCode
            // 
            ImageQrCode.BackColor = Color.White;
            ImageQrCode.Location = new Point(14, 48);
            ImageQrCode.Size = new Size(312, 280);
            ImageQrCode.SizeMode = PictureBoxSizeMode.CenterImage;
            ImageQrCode.TabIndex = 0;
            ImageQrCode.TabStop = false;
            ImageQrCode.Name = "ImageQrCode";
            // 
            // BtCanelar
            // 
            BtCanelar.FlatStyle = FlatStyle.Flat;
            BtCanelar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtCanelar.ForeColor = Color.White;
            BtCanelar.Location = new Point(14, 342);
            BtCanelar.Size = new Size(312, 44);
            BtCanelar.TabIndex = 1;
            BtCanelar.Text = "FECHAR - ESC";
            BtCanelar.UseVisualStyleBackColor = false;
            BtCanelar.Click += BtCanelar_Click;
            BtCanelar.Name = "BtCanelar";
            // 
            // CodigosQr
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(37, 99, 235);
            ClientSize = new Size(344, 404);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(panel1);
            Name = "CodigosQr";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)ImageQrCode).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
