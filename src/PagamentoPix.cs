/*
 * Requests a charge through ServidorCalteNia.CriarPix, shows the returned code as a QR image, and
 * polls ServidorCalteNia.StatusPix every four seconds. MostrarImagem is the one place the picture
 * changes: it records the mode, sizes the PictureBox through AjustarImagem, and disposes the
 * previous generated QR bitmap. Resizing the panel regenerates the QR from CodigoQr at the new
 * size. On approval, if Config.OpçaoAcess.Acess is false, the expiry moves one month ahead and the
 * program restarts; otherwise the form closes with PagamentoConcluido set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using BrinoNor.Conf;
using BrinoNor.Properties;
using QRCoder;

namespace BrinoNor
{
    public class PagamentoPix : Form
    {
        /// <summary>
        /// Public and set true only when the status comes back "approved".
        /// </summary>
        public bool PagamentoConcluido = false;
        /// <summary>
        /// Keeps ticks from overlapping while a StatusPix call is still awaiting.
        /// </summary>
        private bool Conferindo = false;
        /// <summary>
        /// Empty until a charge is created; a tick that finds it empty stops the timer.
        /// </summary>
        private string IdPix = "";
        private string CodigoQr = "";
        private ModoImagem Modo = ModoImagem.Cheia;
        /// <summary>
        /// Holds the shown image only in Qr mode, so only bitmaps generated here are ever disposed,
        /// never resource images.
        /// </summary>
        private Bitmap? QrNoQuadro;
        private IContainer components;
        private PictureBox ImageQrCode;
        private Button BtGerarQrCodigo;
        private Button BtCopiarCodigo;
        private Label LbStatus;
        private Panel panel1;
        private Button BtTentarNovamente;
        /// <summary>
        /// Starts disabled; replaced by a new enabled timer for each charge created.
        /// </summary>
        private System.Windows.Forms.Timer TimerVerificaPagamento = new System.Windows.Forms.Timer();

        public PagamentoPix()
        {
            InitializeComponent();
            panel1.SizeChanged += (s, e) => RefazerImagem();
            FormClosed += (s, e) =>
            {
                // The PictureBox is cleared before the bitmap is disposed so it never paints a
                // disposed image.
                ImageQrCode.Image = null;
                QrNoQuadro?.Dispose();
                QrNoQuadro = null;
            };
        }

        private void MostrarImagem(Image imagem, ModoImagem modo)
        {
            var anterior = QrNoQuadro;
            QrNoQuadro = modo == ModoImagem.Qr ? imagem as Bitmap : null;
            Modo = modo;
            ImageQrCode.BackColor = modo == ModoImagem.Qr ? Color.White : Color.Transparent;
            ImageQrCode.SizeMode = modo == ModoImagem.Qr ? PictureBoxSizeMode.CenterImage : PictureBoxSizeMode.Zoom;
            ImageQrCode.Image = imagem;
            AjustarImagem();

            // The old QR is disposed only after the PictureBox points at the new image, and not at
            // all when the same bitmap is shown again.
            if (anterior != null && !ReferenceEquals(anterior, imagem))
            {
                anterior.Dispose();
            }
        }

        private void AjustarImagem()
        {
            var area = panel1.ClientSize;
            // Skips layout while the panel has no client area, which would otherwise give zero or
            // negative bounds.
            if (area.Width <= 0 || area.Height <= 0) return;

            if (Modo == ModoImagem.Carregando)
            {
                // The loading animation takes a third of the smaller side, at least 24 px,
                // centred; a 300 by 300 area gives 100 px at (100, 100).
                var tamanho = Math.Max(24, Math.Min(area.Width, area.Height) / 3);
                ImageQrCode.SetBounds((area.Width - tamanho) / 2, (area.Height - tamanho) / 2, tamanho, tamanho);
            }
            else
            {
                ImageQrCode.SetBounds(0, 0, area.Width, area.Height);
            }
        }

        private void RefazerImagem()
        {
            try
            {
                // Only a displayed QR is regenerated; if that fails, the PictureBox is just
                // resized.
                if (Modo == ModoImagem.Qr && CodigoQr.Length > 0)
                {
                    MostrarImagem(GerarImagemQr(CodigoQr, panel1.ClientSize), ModoImagem.Qr);
                }
                else
                {
                    AjustarImagem();
                }
            }
            catch
            {
                AjustarImagem();
            }
        }

        /// <summary>
        /// Uses error-correction level Q and whole pixels per module, at least 1. For example, a
        /// 300 px side with 37 modules gives 8 px per module and a 296 px bitmap, which CenterImage
        /// shows unscaled.
        /// </summary>
        private static Bitmap GerarImagemQr(string conteudo, Size area)
        {
            using var geradorQr = new QRCodeGenerator();
            using var dadosQr = geradorQr.CreateQrCode(conteudo, QRCodeGenerator.ECCLevel.Q);
            using var qr = new QRCode(dadosQr);
            var nModulos = Math.Max(1, dadosQr.ModuleMatrix.Count);
            var menorLado = Math.Max(1, Math.Min(area.Width, area.Height));
            return qr.GetGraphic(Math.Max(1, menorLado / nModulos));
        }
        /// <summary>
        /// Buttons and polling are disabled while the request runs. On failure the server message
        /// is shown in upper case, or a connection-error text when it is empty.
        /// </summary>
        private async void BtGerarQrCodigo_Click(object sender, EventArgs e)
        {
            BtGerarQrCodigo.Enabled = false;
            BtCopiarCodigo.Enabled = false;
            TimerVerificaPagamento.Enabled = false;
            MostrarImagem(Resources.CarregandoAnime, ModoImagem.Carregando);
            LbStatus.Text = "GERANDO QR CODE...";
            LbStatus.ForeColor = Color.White;
            var retorno = await ServidorCalteNia.CriarPix(Config.OpçaoAcess.Cpf, Config.OpçaoAcess.Senha, Config.ConfGerais.Nome);
            var sucesso = retorno.Sucesso;
            var idPix = retorno.IdPix;
            var codigoQr = retorno.CodigoQr;
            var mensagem = retorno.Mensagem;
            if (!sucesso)
            {
                BtGerarQrCodigo.Enabled = true;
                BtCopiarCodigo.Enabled = false;
                LbStatus.Text = mensagem.Length > 0 ? mensagem.ToUpperInvariant() : "ERRO DE CONEXÃO..";
                LbStatus.ForeColor = Color.Red;
                MostrarImagem(Resources.logo_pix_1024, ModoImagem.Cheia);
                return;
            }
            IdPix = idPix;
            CodigoQr = codigoQr;
            try
            {
                MostrarImagem(GerarImagemQr(CodigoQr, panel1.ClientSize), ModoImagem.Qr);
            }
            catch
            {
                MostrarImagem(Resources.logo_pix_1024, ModoImagem.Cheia);
            }
            LbStatus.Text = "PAGAMENTO PENDENTE";
            LbStatus.ForeColor = Color.Yellow;
            BtGerarQrCodigo.Enabled = true;
            BtCopiarCodigo.Enabled = true;
            // The previous timer is disposed and a new one polls the new IdPix, starting at once
            // with a 4000 ms interval.
            TimerVerificaPagamento.Dispose();
            TimerVerificaPagamento = new System.Windows.Forms.Timer
            {
                Interval = 4000,
                Enabled = true
            };
            TimerVerificaPagamento.Tick += TimerVerificaPagamento_Tick;
        }
        private async void TimerVerificaPagamento_Tick(object? sender, EventArgs e)
        {
            if (IdPix.Length == 0)
            {
                TimerVerificaPagamento.Enabled = false;
                return;
            }
            if (Conferindo) return;
            Conferindo = true;
            try
            {
                var retorno = await ServidorCalteNia.StatusPix(Config.OpçaoAcess.Cpf, Config.OpçaoAcess.Senha, IdPix);
                var sucesso = retorno.Sucesso;
                var status = retorno.Status;
                // A failed query or a disposed form leaves everything as is, and the timer checks
                // again on its next tick.
                if (!sucesso || IsDisposed) return;
                if (status == "approved")
                {
                    TimerVerificaPagamento.Enabled = false;
                    MostrarImagem(Resources.PagSucesso, ModoImagem.Cheia);
                    LbStatus.Text = "PAGAMENTO CONCLUIDO.";
                    LbStatus.ForeColor = Color.Green;
                    PagamentoConcluido = true;
                    // The pause leaves the success message visible before the restart or close.
                    await Task.Delay(1000);
                    if (!Config.OpçaoAcess.Acess)
                    {
                        LbStatus.Text = "O SISTEMA IRÁ REINICIAR.";
                        // Extends Venc by one month and sets Acess, then calls
                        // Config.Criptrografar before Program.Reiniciar.
                        Config.OpçaoAcess.Venc = Config.OpçaoAcess.Venc.AddMonths(1);
                        Config.OpçaoAcess.Acess = true;
                        Config.Criptrografar();
                        await Task.Delay(1000);
                        Program.Reiniciar(false);
                        return;
                    }
                    Close();
                    return;
                }

                // Terminal statuses stop polling but leave the form open for a new code; any other
                // status keeps polling.
                if (status == "cancelled" || status == "rejected" || status == "expired")
                {
                    TimerVerificaPagamento.Enabled = false;
                    LbStatus.Text = "PAGAMENTO CANCELADO.";
                    LbStatus.ForeColor = Color.Red;
                }
            }
            catch
            {
                // A proxima verificacao pode obter o status atualizado.
            }
            finally
            {
                Conferindo = false;
            }
        }

        private void PagamentoPix_Load(object? sender, EventArgs e)
        {
            // Reads the field when the form closes, so it disposes whichever timer is current
            // then.
            FormClosed += (s, ev) => TimerVerificaPagamento.Dispose();
            AtualizarInformaçoes();
        }
        /// <summary>
        /// Returns the form to its starting state: Pix logo shown, only the generate button
        /// enabled.
        /// </summary>
        private void AtualizarInformaçoes()
        {
            LbStatus.Text = "";
            BtCopiarCodigo.Enabled = false;
            BtTentarNovamente.Enabled = false;
            BtGerarQrCodigo.Enabled = true;
            MostrarImagem(Resources.logo_pix_1024, ModoImagem.Cheia);
        }

        private void BtTentarNovamente_Click(object sender, EventArgs e)
        {
            BtTentarNovamente.Enabled = false;
            AtualizarInformaçoes();
        }
        /// <summary>
        /// Copies the raw charge code rather than the image.
        /// </summary>
        private void BtCopiarCodigo_Click(object sender, EventArgs e)
        {
            if (CodigoQr.Length == 0) return;
            Clipboard.SetText(CodigoQr);
            Global.Aviso("Codigo copiado com sucesso.");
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
            ImageQrCode = new PictureBox();
            BtGerarQrCodigo = new Button();
            BtCopiarCodigo = new Button();
            LbStatus = new Label();
            panel1 = new Panel();
            BtTentarNovamente = new Button();
            ((ISupportInitialize)ImageQrCode).BeginInit();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // ImageQrCode
            // 
            ImageQrCode.Image = Resources.CarregandoAnime;
            ImageQrCode.Location = new Point(100, 100);
            ImageQrCode.Name = "ImageQrCode";
            ImageQrCode.Size = new Size(100, 100);
            ImageQrCode.SizeMode = PictureBoxSizeMode.StretchImage;
            ImageQrCode.TabIndex = 0;
            ImageQrCode.TabStop = false;
            // 
            // BtGerarQrCodigo
            // 
            BtGerarQrCodigo.BackColor = Color.Transparent;
            BtGerarQrCodigo.Enabled = false;
            BtGerarQrCodigo.FlatStyle = FlatStyle.Flat;
            BtGerarQrCodigo.ForeColor = Color.White;
            BtGerarQrCodigo.Image = Resources.QrCode;
            BtGerarQrCodigo.Location = new Point(359, 56);
            BtGerarQrCodigo.Name = "BtGerarQrCodigo";
            BtGerarQrCodigo.Size = new Size(219, 69);
            BtGerarQrCodigo.TabIndex = 51;
            BtGerarQrCodigo.Text = "GERAR QR CODE";
            BtGerarQrCodigo.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtGerarQrCodigo.UseVisualStyleBackColor = false;
            BtGerarQrCodigo.Click += BtGerarQrCodigo_Click;
            // 
            // BtCopiarCodigo
            // 
            BtCopiarCodigo.BackColor = Color.Transparent;
            BtCopiarCodigo.Enabled = false;
            BtCopiarCodigo.FlatStyle = FlatStyle.Flat;
            BtCopiarCodigo.ForeColor = Color.White;
            BtCopiarCodigo.Image = Resources.Copiar;
            BtCopiarCodigo.Location = new Point(359, 143);
            BtCopiarCodigo.Name = "BtCopiarCodigo";
            BtCopiarCodigo.Size = new Size(219, 69);
            BtCopiarCodigo.TabIndex = 52;
            BtCopiarCodigo.Text = " COPIAR CODIGO";
            BtCopiarCodigo.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtCopiarCodigo.UseVisualStyleBackColor = false;
            BtCopiarCodigo.Click += BtCopiarCodigo_Click;
            // 
            // LbStatus
            // 
            LbStatus.Font = new Font("Segoe UI", 18F);
            LbStatus.ForeColor = Color.White;
            LbStatus.Location = new Point(29, 348);
            LbStatus.Name = "LbStatus";
            LbStatus.Size = new Size(558, 39);
            LbStatus.TabIndex = 53;
            LbStatus.Text = "AGUARDE...";
            LbStatus.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            panel1.BorderStyle = BorderStyle.Fixed3D;
            panel1.Controls.Add(ImageQrCode);
            panel1.Location = new Point(29, 22);
            panel1.Name = "panel1";
            panel1.Size = new Size(300, 300);
            panel1.TabIndex = 55;
            // 
            // BtTentarNovamente
            // 
            BtTentarNovamente.BackColor = Color.Transparent;
            BtTentarNovamente.Enabled = false;
            BtTentarNovamente.FlatStyle = FlatStyle.Flat;
            BtTentarNovamente.ForeColor = Color.White;
            BtTentarNovamente.Image = Resources.atualizar__2_;
            BtTentarNovamente.Location = new Point(359, 228);
            BtTentarNovamente.Name = "BtTentarNovamente";
            BtTentarNovamente.Size = new Size(219, 69);
            BtTentarNovamente.TabIndex = 56;
            BtTentarNovamente.Text = " TENTAR NOVAMENTE";
            BtTentarNovamente.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtTentarNovamente.UseVisualStyleBackColor = false;
            BtTentarNovamente.Click += BtTentarNovamente_Click;
            // 
            // PagamentoPix
            // 
            AutoScaleDimensions = new SizeF(11F, 28F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(28, 28, 28);
            ClientSize = new Size(613, 412);
            Controls.Add(BtTentarNovamente);
            Controls.Add(panel1);
            Controls.Add(LbStatus);
            Controls.Add(BtCopiarCodigo);
            Controls.Add(BtGerarQrCodigo);
            Font = new Font("Segoe UI", 12F);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Margin = new Padding(4);
            Name = "PagamentoPix";
            StartPosition = FormStartPosition.CenterParent;
            Load += PagamentoPix_Load;
            ((ISupportInitialize)ImageQrCode).EndInit();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }
        /// <summary>
        /// Cheia fills the panel with a zoomed image, Carregando is a small centred box, and Qr is
        /// shown unscaled on white.
        /// </summary>
        private enum ModoImagem
        {
            Cheia,
            Carregando,
            Qr
        }
    }
}
