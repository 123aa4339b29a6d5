using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using static BrinoNor.Sincronizacao.ServidorApp;

namespace BrinoNor.Sincronizacao
{
    /// <summary>O QR code para o celular de um funcionario entrar. O celular le o quadrado e ja
    /// abre o sistema como aquele funcionario, sem perguntar CPF nem senha. Vale uma vez so.
    ///
    /// <para>Alem da imagem, a tela traz o codigo escrito, que o aparelho tambem aceita se a
    /// camera nao ler. O servidor ja entrega o texto montado em <see cref="Convite.Texto"/>.</para></summary>
    internal sealed class TelaQrAparelho : Form
    {
        private readonly Convite convite;
        private readonly string funcNome;
        private DateTime vence;
        private bool consultando;
        private bool encerrado;

        /// <summary>Entrou um celular com este convite, segundo a consulta ao servidor.</summary>
        public bool Conectou { get; private set; }

        /// <summary>O QR code venceu e o gerente quer um novo.</summary>
        public bool QuerOutro { get; private set; }

        private readonly Label LbTitulo = new Label();
        private readonly Label LbComo = new Label();
        private readonly PictureBox ImgQr = new PictureBox();
        private readonly Label LbCodigo = new Label();
        private readonly Label LbDica = new Label();
        private readonly Label LbTempo = new Label();
        private readonly Label LbSituacao = new Label();
        private readonly Button BtFechar = new Button();
        private readonly Button BtOutro = new Button();

        private readonly System.Windows.Forms.Timer relogio = new System.Windows.Forms.Timer { Interval = 1000 };
        private int tique;

        /// <summary>O celular que entrou com o QR code, como o servidor informou; vazio quando o
        /// servidor nao informou o aparelho.</summary>
        public string Aparelho { get; private set; } = "";

        /// <param name="funcNome">Como o celular vai abrir o sistema.</param>
        /// <param name="convite">Quadrado, codigo e validade, vindos do servidor.</param>
        /// <param name="celularAtual">O celular que ja esta registrado neste funcionario, se houver;
        /// so serve para avisar que o aparelho antigo vai cair.</param>
        public TelaQrAparelho(string funcNome, Convite convite, string celularAtual)
        {
            this.convite = convite;
            this.funcNome = funcNome;
            // This is the local deadline, taken from the validity in seconds. The server's answers
            // keep adjusting it afterwards.
            vence = DateTime.Now.AddSeconds(convite.Validade);

            BackColor = Tela.Azul; ForeColor = Color.White; Font = new Font("Segoe UI", 10F);
            FormBorderStyle = FormBorderStyle.None; ClientSize = new Size(424, 620);
            StartPosition = FormStartPosition.CenterParent; ShowInTaskbar = false; MaximizeBox = false; MinimizeBox = false;

            var moldura = new Panel { BackColor = Tela.FundoPainel, Location = new Point(2, 2), Size = new Size(420, 616) };
            Controls.Add(moldura);

            LbTitulo.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            LbTitulo.Location = new Point(14, 10); LbTitulo.Size = new Size(392, 30);
            LbTitulo.AutoEllipsis = true;
            LbTitulo.Text = "QR CODE DE " + funcNome.ToUpper(Tela.PtBr);
            moldura.Controls.Add(LbTitulo);

            LbComo.Font = new Font("Segoe UI", 9.5F);
            LbComo.ForeColor = Tela.TextoSuave;
            LbComo.Location = new Point(14, 44); LbComo.Size = new Size(392, 56);
            LbComo.Text =
                "No celular, abra o aplicativo, toque em \"Ler QR code\" e aponte a câmera para esta tela. " +
                "O celular entra direto como " + funcNome + ", sem CPF nem senha.";
            moldura.Controls.Add(LbComo);

            ImgQr.BackColor = Color.White;
            ImgQr.Location = new Point(62, 106); ImgQr.Size = new Size(296, 296);
            ImgQr.SizeMode = PictureBoxSizeMode.CenterImage;
            // The 280 px image sits centered in a 296 px box, which leaves a white margin around
            // the code.
            ImgQr.Image = BrinoNor.ControleCaixas.CodigosQr.GerarQr(convite.Texto, 280, 280);
            moldura.Controls.Add(ImgQr);

            // O codigo por escrito: e o que o aparelho aceita quando a camera nao le o quadrado.
            LbCodigo.Font = new Font("Consolas", 17F, FontStyle.Bold);
            LbCodigo.TextAlign = ContentAlignment.MiddleCenter;
            LbCodigo.Location = new Point(14, 410); LbCodigo.Size = new Size(392, 32);
            LbCodigo.Text = convite.Legivel;
            moldura.Controls.Add(LbCodigo);

            LbDica.Font = new Font("Segoe UI", 9F);
            LbDica.ForeColor = Tela.TextoSuave;
            LbDica.TextAlign = ContentAlignment.MiddleCenter;
            LbDica.Location = new Point(14, 442); LbDica.Size = new Size(392, 22);
            LbDica.Text = "Se a câmera não ler, digite este código no aplicativo.";
            moldura.Controls.Add(LbDica);

            LbTempo.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            LbTempo.TextAlign = ContentAlignment.MiddleCenter;
            LbTempo.Location = new Point(14, 470); LbTempo.Size = new Size(392, 26);
            moldura.Controls.Add(LbTempo);

            LbSituacao.Font = new Font("Segoe UI", 9.5F);
            LbSituacao.ForeColor = Tela.TextoSuave;
            LbSituacao.TextAlign = ContentAlignment.TopCenter;
            LbSituacao.Location = new Point(14, 500); LbSituacao.Size = new Size(392, 48);
            // celularAtual must not be null. An empty string means no phone is registered yet.
            LbSituacao.Text = celularAtual.Length > 0
                ? funcNome + " já usa o celular \"" + celularAtual + "\". Quando o celular novo ler este QR code, o antigo é desconectado."
                : "Este QR code vale uma vez só.";
            moldura.Controls.Add(LbSituacao);

            BtFechar.Text = "FECHAR"; BtFechar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtFechar.Location = new Point(14, 560); BtFechar.Size = new Size(392, 44);
            BtFechar.Click += (s, e) => Close();
            moldura.Controls.Add(BtFechar);

            BtOutro.Text = "GERAR OUTRO"; BtOutro.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtOutro.Location = new Point(212, 560); BtOutro.Size = new Size(194, 44);
            BtOutro.Visible = false;
            // QuerOutro is set before closing, so the caller can tell this close apart from
            // FECHAR.
            BtOutro.Click += (s, e) => { QuerOutro = true; Close(); };
            moldura.Controls.Add(BtOutro);
            Tela.EscalarPorDpi(this);

            Tela.EstilizarDialogo(this, null, BtFechar, null, true, true);
            Tela.EstilizarBotao(BtOutro, Tela.Verde);

            MostrarTempo();
            relogio.Tick += async (s, e) => await Tique();
            relogio.Start();
            // Fechar a tela sem nenhum celular entrar e antes de vencer cancela o convite.
            FormClosed += (s, e) => { relogio.Stop(); relogio.Dispose(); ImgQr.Image?.Dispose(); if (!encerrado) CancelarConvite(convite.Id); };
        }

        private void MostrarTempo()
        {
            // Ceiling keeps a partial second on screen: 75.3 s left shows 76, as "01:16". Max
            // stops the display from going negative after the deadline.
            int seg = Math.Max(0, (int)Math.Ceiling((vence - DateTime.Now).TotalSeconds));
            // The timer turns yellow during the last minute.
            LbTempo.ForeColor = seg <= 60 ? Tela.ValorAmarelo : Color.White;
            LbTempo.Text = $"Vale por mais {seg / 60:00}:{seg % 60:00}";
        }

        /// <summary>A cada segundo so anda o cronometro; a cada dois pergunta ao servidor se algum
        /// celular leu, para o gerente ver na hora que o aparelho entrou.</summary>
        private async Task Tique()
        {
            if (encerrado || IsDisposed) return;
            MostrarTempo();
            // Expiry is checked before any query, so an expired invitation is never polled.
            if (vence <= DateTime.Now) { Venceu(); return; }
            // Ticks come once a second, but the server is asked only on even ticks. The
            // consultando flag skips a tick while an earlier query is still awaiting, so two
            // queries never overlap. A skipped tick still advances the count.
            if (++tique % 2 != 0 || consultando) return;

            consultando = true;
            try
            {
                Resposta r = await StatusConvite(convite.Id);
                // While the query was awaited, the form may have been closed, or Entrou or Venceu
                // may have run. Checking again here keeps a late answer from touching disposed
                // controls or reversing a final state.
                if (encerrado || IsDisposed) return;
                if (!r.Ok)
                {
                    LbSituacao.ForeColor = Tela.ValorAmarelo;
                    LbSituacao.Text = "Sem resposta do servidor: " + r.Erro + " O QR code continua valendo.";
                    // A failed query leaves encerrado false, so the countdown and polling carry on
                    // and the code stays on screen.
                    return;
                }

                SituacaoConvite st = LerSituacao(r.Corpo);
                if (st.Usado) { Entrou(st.Aparelho); return; }
                // An invitation the server no longer knows, or one with no seconds left, is shown
                // as expired even if the local clock has not reached zero.
                if (!st.Existe || st.Restante <= 0) { Venceu(); return; }
                // The local deadline is reset from the server's remaining seconds, so drift
                // between the two clocks never builds up. For example, if Restante is 90, the
                // countdown ends 90 seconds from now.
                vence = DateTime.Now.AddSeconds(st.Restante);
            }
            finally { consultando = false; }
        }

        private void Entrou(string aparelho)
        {
            encerrado = true;
            relogio.Stop();
            Aparelho = aparelho;
            // The image is released and the reference set to null, so the Dispose in FormClosed
            // finds nothing left to release a second time.
            ImgQr.Image?.Dispose(); ImgQr.Image = null;
            // The check mark is a child label filling the box, so it replaces the QR image in the
            // same place.
            ImgQr.Controls.Add(new Label
            {
                Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 64F, FontStyle.Bold), ForeColor = Tela.Verde, Text = "✔"
            });
            LbCodigo.Text = ""; LbDica.Text = "";
            LbTempo.ForeColor = Tela.ValorVerde; LbTempo.Text = "Celular conectado!";
            LbSituacao.ForeColor = Tela.ValorVerde;
            // An empty device name from the server gets a generic message instead of empty quotes.
            LbSituacao.Text = aparelho.Length > 0
                ? $"\"{aparelho}\" entrou como {funcNome}. O celular antigo dele, se tinha, foi desconectado."
                : "O celular entrou como " + funcNome + ". O celular antigo dele, se tinha, foi desconectado.";
            // Conectou is set only here, after a server answer that reported the invitation as
            // used.
            Conectou = true;
            BtFechar.Focus();
        }

        private void Venceu()
        {
            encerrado = true;
            relogio.Stop();
            ImgQr.Image?.Dispose(); ImgQr.Image = null;
            ImgQr.Controls.Add(new Label
            {
                Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 14F, FontStyle.Bold), ForeColor = Color.Gray, Text = "QR code vencido"
            });
            LbCodigo.Text = ""; LbDica.Text = "";
            LbTempo.ForeColor = Tela.ValorVermelho; LbTempo.Text = "Venceu";
            LbSituacao.ForeColor = Tela.TextoSuave;
            LbSituacao.Text = "Ninguém leu a tempo. Gere outro QR code para tentar de novo.";
            // Fechar shrinks to GERAR OUTRO's width, the left half (14 + 194 = 208 before DPI
            // scaling), leaving room for GERAR OUTRO, which starts at x 212 in the same row.
            BtFechar.Width = BtOutro.Width;
            BtOutro.Visible = true;
            BtOutro.Focus();
        }
    }
}
