/*
 * A borderless modal dialog that gathers what is needed to void NFC-e numbers. It offers either a
 * start/end number pair for the user to pick or a read-only text of ranges supplied by the caller,
 * plus a justification and a WhatsApp checkbox. The constructor picks the layout from whether
 * faixas is null and stacks the sections downward. The caller reads the four public properties
 * after the dialog closes. Only Confirmar, after its checks pass, sets DialogResult.OK, so any
 * other way out does not return OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor.Nfe
{
    /// <summary>Inutilizar números de NFC-e: um número inicial e um final, ou as faixas já prontas, e a
    /// justificativa que a SEFAZ exige (15 a 255 letras).</summary>
    public sealed class TelaInutilizar : Form
    {
        /// <summary>
        /// Fixed at construction. In ranges mode numIni and numFim are never added to the form and
        /// keep their default values, so Confirmar skips the number checks then.
        /// </summary>
        private readonly bool manual;
        /// <summary>
        /// The cast to int is safe because Maximum is 999999999, which fits in an int.
        /// </summary>
        public int NumeroInicial => (int)numIni.Value;
        public int NumeroFinal => (int)numFim.Value;
        /// <summary>
        /// Trimmed, so leading and trailing spaces do not count toward the 15-character minimum
        /// checked in Confirmar.
        /// </summary>
        public string Justificativa => txtJust.Text.Trim();
        public bool ReceberWhatsApp => cbWhats.Checked;

        private readonly NumericUpDown numIni = new NumericUpDown();
        private readonly NumericUpDown numFim = new NumericUpDown();
        private readonly TextBox txtJust = new TextBox();
        private readonly CheckBox cbWhats = new CheckBox();

        /// <param name="faixas">null = com um número inicial e um final para escolher.
        /// Um texto = as faixas a inutilizar, que entram de uma vez.</param>
        /// <param name="lembrete">As notas deste emissor que não foram autorizadas.</param>
        public TelaInutilizar(string cabecalho, string? faixas, string lembrete = "")
        {
            // A null faixas means the user picks the numbers; any string, even an empty one, means
            // ranges mode.
            manual = faixas == null;
            Font = new Font("Segoe UI", 10f);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(620, 470);

            var painel = new Panel { BackColor = Tela.FundoPainel, Location = new Point(2, 2), Size = new Size(616, 466) };
            Controls.Add(painel);
            var titulo = new Label { Text = "INUTILIZAR NUMERAÇÃO", AutoSize = true, Font = new Font("Segoe UI", 14f, FontStyle.Bold), Location = new Point(14, 10) };
            var info = new Label { Text = cabecalho, Font = new Font("Segoe UI", 10f, FontStyle.Bold), ForeColor = Color.FromArgb(110, 170, 255),
                Location = new Point(16, 46), Size = new Size(586, 48) };
            painel.Controls.AddRange(new Control[] { titulo, info });

            // A running vertical offset: each branch advances it by its own section's height so
            // the justification block starts just below whichever section was built.
            int y = 100;
            if (manual)
            {
                var lblI = new Label { Text = "NÚMERO INICIAL", AutoSize = true, Font = new Font("Segoe UI", 9f), ForeColor = Color.Silver, Location = new Point(14, y) };
                var lblF = new Label { Text = "NÚMERO FINAL", AutoSize = true, Font = new Font("Segoe UI", 9f), ForeColor = Color.Silver, Location = new Point(220, y) };
                foreach (var n in new[] { numIni, numFim })
                {
                    // Both fields accept 1 to 999999999, so zero or negative numbers cannot be
                    // entered.
                    n.Minimum = 1;
                    n.Maximum = 999999999;
                    n.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
                    n.Size = new Size(190, 40);
                    n.TextAlign = HorizontalAlignment.Center;
                }
                numIni.Location = new Point(14, y + 22);
                numFim.Location = new Point(220, y + 22);
                // Keeps the final number from trailing the initial one when the initial is raised:
                // initial 10 with final 5 moves final to 10. Lowering the final below the initial
                // is not corrected here, which is why Confirmar checks the order again.
                numIni.ValueChanged += (_, _) => { if (numFim.Value < numIni.Value) numFim.Value = numIni.Value; };
                // With no lembrete the hint explains how to void a single number instead.
                var aviso = new Label { Text = lembrete.Length > 0
                        ? "Notas deste emissor que não foram autorizadas: " + lembrete
                        : "Uma nota só: o mesmo número no inicial e no final.",
                    Font = new Font("Segoe UI", 9f), ForeColor = Color.Gray, Location = new Point(16, y + 70), Size = new Size(586, 40) };
                painel.Controls.AddRange(new Control[] { lblI, lblF, numIni, numFim, aviso });
                y += 116;
            }
            else
            {
                var lbl = new Label { Text = "VAI INUTILIZAR (números seguidos = um evento só)", AutoSize = true,
                    Font = new Font("Segoe UI", 9f), ForeColor = Color.Silver, Location = new Point(14, y) };
                var txt = new TextBox { Text = faixas, ReadOnly = true, Multiline = true, ScrollBars = ScrollBars.Vertical,
                    Font = new Font("Segoe UI", 11f, FontStyle.Bold), BorderStyle = BorderStyle.FixedSingle,
                    Location = new Point(14, y + 22), Size = new Size(588, 90) };
                painel.Controls.AddRange(new Control[] { lbl, txt });
                y += 122;
            }

            var lblJ = new Label { Text = "JUSTIFICATIVA (mínimo 15 letras)", AutoSize = true, Font = new Font("Segoe UI", 9f), ForeColor = Color.Silver, Location = new Point(14, y) };
            // The prefilled text already passes the 15-character check, and MaxLength enforces the
            // 255 upper limit.
            txtJust.Text = "Numeracao nao utilizada por falha na emissao da nota fiscal";
            txtJust.MaxLength = 255;
            txtJust.Font = new Font("Segoe UI", 11f);
            txtJust.BorderStyle = BorderStyle.FixedSingle;
            txtJust.Location = new Point(14, y + 22);
            txtJust.Size = new Size(588, 32);
            cbWhats.Text = "Receber o XML da inutilização no WhatsApp";
            cbWhats.Checked = true;
            cbWhats.AutoSize = true;
            cbWhats.Font = new Font("Segoe UI", 10.5f, FontStyle.Bold);
            cbWhats.Location = new Point(14, y + 66);

            var btOk = new Button { Text = "INUTILIZAR", Font = new Font("Segoe UI", 10f, FontStyle.Bold), Size = new Size(160, 44), Location = new Point(442, 406) };
            var btCancel = new Button { Text = "CANCELAR", Font = new Font("Segoe UI", 10f, FontStyle.Bold), Size = new Size(150, 44), Location = new Point(14, 406) };
            painel.Controls.AddRange(new Control[] { lblJ, txtJust, cbWhats, btOk, btCancel });
            // Scaling runs after every child control is added, so it applies to the panel and
            // fields built above as well as to the form size.
            Tela.EscalarPorDpi(this);
            Tela.EstilizarDialogo(this, btOk, btCancel, Tela.Laranja, false, true);
            // OK goes through Confirmar so validation can refuse and keep the dialog open; Cancel
            // closes without setting OK.
            btOk.Click += (_, _) => Confirmar();
            btCancel.Click += (_, _) => Close();
        }

        private void Confirmar()
        {
            // The justification is checked first and applies in both modes.
            if (Justificativa.Length < 15)
            {
                MessageBox.Show("A justificativa precisa ter pelo menos 15 letras.", "Inutilizar", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (manual)
            {
                if (NumeroFinal < NumeroInicial)
                {
                    MessageBox.Show("O número final não pode ser menor que o inicial.", "Inutilizar", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // The count is inclusive: 100 to 104 gives 104 - 100 + 1 = 5.
                int quantos = NumeroFinal - NumeroInicial + 1;
                // A count of 1 is worded as a single number rather than as a range.
                string faixa = quantos == 1 ? $"o número {NumeroInicial}" : $"{quantos} números ({NumeroInicial} a {NumeroFinal})";
                // Muitos números de uma vez pedem o aviso mais forte.
                if (MessageBox.Show("Inutilizar " + faixa + "? Depois de inutilizado, o número não pode mais ser usado.",
                        "Inutilizar", MessageBoxButtons.YesNo, quantos > 20 ? MessageBoxIcon.Warning : MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
            }
            // DialogResult is set before Close so the caller sees OK.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
