/*
 * Shows a QR code built from the constructor's string and gathers box codes typed or scanned one
 * per line into a text box. A debounced label shows the distinct and repeated counts. On import,
 * the distinct codes are first checked against the caixas table to summarize how many will return,
 * were already at status 0, or are unregistered. After the user confirms, the listed codes are set
 * to status 0. Codigos is the one parser feeding both the count and the import.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.ControleCaixas {
    public partial class ImportarCodigosQr : Form {
        /// <summary>
        /// Debounce: each text change restarts it, so the count refreshes only after 500 ms with no
        /// new input.
        /// </summary>
        readonly System.Windows.Forms.Timer Timer = new() { Interval = 500 };

        public ImportarCodigosQr(string CodigoQr) {
            InitializeComponent();

            Tela.EstilizarDialogo(this, BtImportar, BtCanelar, null, false, true);

            // Stopping on the first tick makes the count run once per pause.
            Timer.Tick += (s, e) => { Timer.Stop(); AtualizarContagem(); };
            Disposed += (s, e) => Timer.Dispose();

            // 16 px smaller than the picture box, leaving an 8 px margin per side under
            // CenterImage.
            ImageQrCode.Image = CodigosQr.GerarQr(CodigoQr, ImageQrCode.Width - 16, ImageQrCode.Height - 16);
        }

        private void InserirCodigosQr_Load(object sender, EventArgs e) {
            // BeginInvoke defers the focus until after Load has finished.
            BeginInvoke(new Func<bool>(TxtCodigos.Focus));
        }

        // ----------------------------------------------------------------------------------

        List<int> Codigos() {
            // Blank or non-integer lines are dropped silently; duplicates are kept so callers can
            // count repeats.
            return TxtCodigos.Lines
                .Select(l => l.Trim())
                .Where(l => int.TryParse(l, out _))
                .Select(int.Parse)
                .ToList();
        }

        void AtualizarContagem() {
            var codigos = Codigos();
            int repetidos = codigos.Count - codigos.Distinct().Count();
            LbQntCodigosRecebidos.Text = $"{codigos.Distinct().Count()} caixa(s) recebida(s)" +
                (repetidos > 0 ? $"  •  {repetidos} repetida(s)" : "");
        }

        // ----------------------------------------------------------------------------------

        private void TxtCodigos_TextChanged(object sender, EventArgs e) {
            // espera parar de chegar leitura antes de atualizar a contagem
            Timer.Stop();
            Timer.Start();
        }

        // ----------------------------------------------------------------------------------

        private void BtImportar_Click(object sender, EventArgs e) {
            var codigos = Codigos();

            if (codigos.Count == 0) {
                Global.Aviso("Não há nada para dar baixa.");
                return;
            }

            var unicos = codigos.Distinct().ToList();
            var ids = string.Join(",", unicos);

            // só mostra pro usuario o que realmente vai mudar
            var aluguel = MySql.ReadMySql("select sum(Status <> 0), sum(Status = 0), count(*) from caixas where Codigo in(" + ids + ")", 1);
            // A result with no columns stops the import before any summary.
            if (aluguel.Columns.Count == 0) return;

            long voltaram = aluguel.Rows[0][0] == DBNull.Value ? 0 : Convert.ToInt64(aluguel.Rows[0][0]);
            long jaEstavam = aluguel.Rows[0][1] == DBNull.Value ? 0 : Convert.ToInt64(aluguel.Rows[0][1]);
            // Distinct codes minus matching rows; e.g. 4 codes with 3 rows gives 1 unregistered.
            long naoExistem = unicos.Count - (aluguel.Rows[0][2] == DBNull.Value ? 0 : Convert.ToInt64(aluguel.Rows[0][2]));

            string Resumo = $"Vão voltar para o depósito: {voltaram} caixa(s).";
            if (jaEstavam > 0) Resumo += $"\nJá estavam no depósito: {jaEstavam}.";
            if (naoExistem > 0) Resumo += $"\nNão cadastradas (ignoradas): {naoExistem}.";

            var repetidas = codigos.GroupBy(c => c).Where(g => g.Count() > 1).ToList();
            if (repetidas.Count > 0) {
                Resumo += $"\n\nATENÇÃO, {repetidas.Count} CÓDIGO(S) REPETIDO(S):";
                // Only the first 10 repeated codes are listed.
                foreach (var g in repetidas.Take(10))
                    Resumo += $"\nCaixa {g.Key} lida {g.Count()} vezes.";
                if (repetidas.Count > 10) Resumo += "\n...";
            }

            if (MessageBox.Show(Resumo, "Atenção", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                return;

            // On a failed write the text is kept so the user can retry.
            if (!MySql.WriteMySql("update caixas set status = 0, DhModificacao = now(), DhUltimaLeitura = now() where codigo in(" + ids + ");", 1))
                return;

            // The count comes from the query run before confirmation.
            Global.Aviso($"{voltaram} caixa(s) voltaram para o depósito.");
            TxtCodigos.Text = "";
            TxtCodigos.Focus();
        }

        private void BtCanelar_Click(object sender, EventArgs e) => Close();
    }
}
