/*
 * Shows a modal dialog where the user picks up to five destinations for forwarding, either from
 * the given conversations or from a typed phone number. The chosen (Id, Name) pairs are exposed
 * through Destinos once the dialog closes with OK. The constructor builds the layout, wires the
 * keyboard and mouse handlers, and runs Filtrar and AtualizarPara so the list and footer start in
 * step. Filtrar rebuilds itens and mirrors it into the ListBox by index. Desenhar paints each row
 * from itens, and Alternar toggles a Destinos entry, then repaints and refreshes the footer.
 */
using System.Drawing.Drawing2D;
using BrinoNor.PlanilhaOnline;

namespace BrinoNor.WhatsApp {
    /// <summary>
    /// Diálogo de encaminhar uma ou várias mensagens para até 5 conversas (mesma regra do
    /// WhatsApp). A lista mostra as conversas na ordem recebida, filtradas pela busca por
    /// nome ou número. Um número com DDD digitado que não pertença a nenhuma conversa
    /// entra como nova conversa. Cada item mostra a foto da conversa.
    /// </summary>
    internal sealed class TelaEncaminhar : Form {
        // limite de destinatários por encaminhamento, como no WhatsApp
        public const int Maximo = 5;

        /// <summary>
        /// Holds the chosen destinations in the order they were picked. For a typed number, Id is
        /// the digit string with the 55 prefix, not a conversation id.
        /// </summary>
        public List<(string Id, string Nome)> Destinos { get; } = new();
        private readonly List<Conversas> conversas;
        private readonly Func<Conversas, Image?> foto;
        private readonly TextBox txtBusca;
        private readonly ListBox lista;
        private readonly Label lbPara;
        private readonly Button btEncaminhar;
        private readonly Button btCancelar;
        /// <summary>
        /// Runs parallel to lista.Items, so row i of the ListBox is itens[i]; the click, key and
        /// draw handlers all index into it this way.
        /// </summary>
        private readonly List<Item> itens = new();
        /// <summary>
        /// C is null only for the typed-number row, which then gets no photo and a "+" in place of
        /// initials.
        /// </summary>
        private sealed record Item(string Id, string Nome, string Sub, Conversas? C);

        public TelaEncaminhar(List<Conversas> conversas, List<Mensagens> msgs, Func<Conversas, Image?> foto) {
            this.conversas = conversas;
            this.foto = foto;
            Text = "Encaminhar";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            BackColor = Tela.FundoPainel;
            ForeColor = Color.White;
            Font = new Font("Segoe UI", 10f);
            // At 144 DPI, k is 1.5, so D(460) gives 690 pixels.
            float k = this.DeviceDpi / 96f;   // escala das medidas pelo DPI do monitor
            int D(int v) => (int)Math.Round(v * k);
            ClientSize = new Size(D(460), D(600));
            MinimumSize = new Size(D(380), D(420));

            // With owner drawing, the ListBox holds only names and Desenhar paints every row at
            // this fixed height.
            lista = new ListBox { DrawMode = DrawMode.OwnerDrawFixed, BorderStyle = BorderStyle.None,
                BackColor = Color.FromArgb(28, 28, 30), ForeColor = Color.White, IntegralHeight = false,
                ItemHeight = D(52) };
            var resumo = new Label { Dock = DockStyle.Top, Height = D(54), Padding = new Padding(D(14), D(8), D(14), 0),
                ForeColor = Color.Gainsboro, Text = Resumo(msgs), AutoEllipsis = true };
            txtBusca = new TextBox { BorderStyle = BorderStyle.FixedSingle, BackColor = Tela.FundoCampo,
                ForeColor = Color.White, PlaceholderText = "Buscar conversa ou digitar um número com DDD" };
            var topo = new Panel { Dock = DockStyle.Top, Height = D(44), Padding = new Padding(D(14), D(6), D(14), D(6)) };
            txtBusca.Dock = DockStyle.Fill;
            topo.Controls.Add(txtBusca);

            var rodape = new Panel { Dock = DockStyle.Bottom, Height = D(96),
                Padding = new Padding(D(14), D(6), D(14), D(12)), BackColor = Color.FromArgb(34, 34, 36) };
            lbPara = new Label { Dock = DockStyle.Top, Height = D(40), ForeColor = Color.Silver, AutoEllipsis = true };
            var botoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = D(40), FlowDirection = FlowDirection.RightToLeft, WrapContents = false };
            btEncaminhar = new Button { Text = "Encaminhar", Size = new Size(D(140), D(36)) };
            btCancelar = new Button { Text = "Cancelar", Size = new Size(D(110), D(36)), DialogResult = DialogResult.Cancel };
            Tela.EstilizarBotao(btEncaminhar, Tela.Verde);
            Tela.EstilizarBotao(btCancelar);
            botoes.Controls.Add(btEncaminhar);
            botoes.Controls.Add(btCancelar);
            rodape.Controls.Add(lbPara);
            rodape.Controls.Add(botoes);

            // preenche o centro (fora da ordem do Dock: o espaço que sobra é o do centro)
            var miolo = new Panel { Dock = DockStyle.Fill, Padding = new Padding(D(6), 0, D(6), 0) };
            lista.Dock = DockStyle.Fill;
            miolo.Controls.Add(lista);
            // Docked controls added later sit lower in z-order and are laid out first, so resumo
            // ends up topmost, topo below it, rodape at the bottom, and miolo fills what remains.
            Controls.Add(miolo);
            Controls.Add(rodape);
            Controls.Add(topo);
            Controls.Add(resumo);

            // Enter anywhere on the form presses btEncaminhar, unless a control claims Enter as
            // input; the PreviewKeyDown handlers below do exactly that.
            AcceptButton = btEncaminhar;
            CancelButton = btCancelar;

            txtBusca.TextChanged += (_, _) => Filtrar();
            // While nothing is picked and the list has rows, the search box claims Enter so its
            // KeyDown can pick the first row. Once any destination is chosen, Enter falls through
            // to the Encaminhar button.
            txtBusca.PreviewKeyDown += (_, e) => {
                if (e.KeyCode == Keys.Enter && Destinos.Count == 0 && itens.Count > 0) e.IsInputKey = true;
            };
            txtBusca.KeyDown += (_, e) => {
                if (e.KeyCode == Keys.Down && lista.Items.Count > 0) {
                    e.SuppressKeyPress = true;
                    lista.Focus();
                    // Selecting row 0 lets Enter or Space toggle it right away.
                    lista.SelectedIndex = 0;
                } else if (e.KeyCode == Keys.Enter && Destinos.Count == 0 && itens.Count > 0) {
                    e.SuppressKeyPress = true;
                    Alternar(itens[0]);
                }
            };
            lista.DrawItem += Desenhar;
            lista.PreviewKeyDown += (_, e) => {
                if (e.KeyCode == Keys.Enter && lista.SelectedIndex >= 0) e.IsInputKey = true;
            };
            lista.MouseClick += (_, e) => {
                int i = lista.IndexFromPoint(e.Location);
                // IndexFromPoint returns -1 for a click below the last row, and this check ignores
                // it.
                if (i >= 0 && i < itens.Count) Alternar(itens[i]);
            };
            lista.KeyDown += (_, e) => {
                if ((e.KeyCode == Keys.Enter || e.KeyCode == Keys.Space) && lista.SelectedIndex >= 0
                    && lista.SelectedIndex < itens.Count) {
                    e.SuppressKeyPress = true;
                    Alternar(itens[lista.SelectedIndex]);
                }
            };
            btEncaminhar.Click += (_, _) => {
                // With no destination chosen, the dialog stays open and focus goes back to the
                // search box.
                if (Destinos.Count == 0) { txtBusca.Focus(); return; }
                DialogResult = DialogResult.OK;
                Close();
            };
            // Focus is set only once the form is visible, so typing goes straight into the search
            // box.
            Shown += (_, _) => txtBusca.Focus();

            // The search box starts empty, so every conversation is listed, up to the 300-row cap.
            Filtrar();
            AtualizarPara();
        }

        /// <summary>"O que está sendo encaminhado" — mostrado no topo do diálogo.</summary>
        private static string Resumo(List<Mensagens> msgs) {
            // Several messages give a count plus images, e.g. 3 messages with 2 images yield
            // "Encaminhar 3 mensagens (2 foto(s))". A single message falls through to msgs[0], so
            // the list must not be empty.
            if (msgs.Count > 1) {
                int fotos = msgs.Count(m => m.Tipo == TipoMensagem.Imagem);
                return $"Encaminhar {msgs.Count} mensagens"
                     + (fotos > 0 ? $" ({fotos} foto(s))" : "");
            }
            var m = msgs[0];
            string tipo = m.Tipo switch {
                TipoMensagem.Imagem => "📷 Foto",
                TipoMensagem.Video => "🎬 Vídeo",
                TipoMensagem.Audio or TipoMensagem.Voz => "🎤 Áudio",
                TipoMensagem.Documento => "📄 " +
                    (m.NomeArquivo.Length > 0 ? m.NomeArquivo : "Documento"),
                _ => "💬 Mensagem",
            };
            // Line breaks become spaces before trimming. Text longer than 90 characters is cut to
            // 90 plus an ellipsis, and empty text leaves only the type label.
            string txt = m.Mensagem.Replace('\n', ' ').Trim();
            if (txt.Length > 90) txt = txt[..90] + "…";
            return "Encaminhar: " + tipo + (txt.Length > 0 ? $" — \"{txt}\"" : "");
        }

        private static string SoDigitos(string s) => new(s.Where(char.IsDigit).ToArray());

        /// <summary>O que foi digitado é um número de telefone (≥10 dígitos e sem letras)?</summary>
        private static string? NumeroDigitado(string s) {
            string dig = SoDigitos(s);
            if (s.Any(char.IsLetter)) return null;
            // "(11) 98765-4321" has 11 digits and becomes "5511987654321". Nine digits, or any
            // letter in the input, gives null.
            if (dig.Length is 10 or 11) return "55" + dig;
            // Input that already carries the country code, such as 13 digits starting with 55, is
            // kept as is.
            if (dig.Length is 12 or 13 && dig.StartsWith("55")) return dig;
            return null;
        }

        private void Filtrar() {
            // q is compared against accent-free, uppercased names, while dq is the digits-only
            // form used to match numbers.
            string q = MotorDeBusca(txtBusca.Text);
            string dq = SoDigitos(txtBusca.Text);
            itens.Clear();

            // número digitado → o primeiro item da lista
            string? numero = NumeroDigitado(txtBusca.Text);
            // The extra row appears only when no conversation's digits equal the normalized number
            // exactly, including the 55 prefix.
            if (numero != null && !conversas.Any(c => SoDigitos(c.Numero) == numero))
                itens.Add(new Item(numero, "+" + numero, "Número digitado (nova conversa)", null));

            foreach (var c in conversas) {
                if (q.Length > 0) {
                    // nome: contém (sem acento); número: só dígitos, só a partir de 3
                    bool porNome = MotorDeBusca(c.Nome).Contains(q);
                    // Number matching needs at least 3 typed digits, so typing "12" matches by
                    // name only.
                    bool porNumero = dq.Length >= 3 && SoDigitos(c.Numero).Contains(dq);
                    if (!porNome && !porNumero) continue;
                }
                itens.Add(new Item(c.Id, c.Nome.Length > 0 ? c.Nome : c.Numero,
                                   c.EhGrupo ? "Grupo" : c.Numero, c));
                // The cap also counts the typed-number row, so the list never exceeds 300 rows.
                if (itens.Count >= 300) break;   // teto de itens
            }

            // BeginUpdate/EndUpdate: sem isso cada Items.Add re-dispara o layout da lista inteira
            lista.BeginUpdate();
            lista.Items.Clear();                 // texto do item = nome (fallback)
            // The item text is only a fallback; what matters is that the order matches itens.
            foreach (var it in itens) lista.Items.Add(it.Nome);
            lista.EndUpdate();                   // o desenho é OwnerDrawn
        }

        /// <summary>
        /// Accents are removed with MotorFormulas.SemAcento, then the text is uppercased and
        /// trimmed, so queries and names compare in the same form.
        /// </summary>
        private static string MotorDeBusca(string s) => MotorFormulas.SemAcento(s).ToUpperInvariant().Trim();

        private void Alternar(Item i) {
            // Matching is by Id. A row already chosen is removed without reaching the limit check;
            // with 5 chosen, a sixth shows the message and changes nothing.
            int pos = Destinos.FindIndex(d => d.Id == i.Id);
            if (pos >= 0) Destinos.RemoveAt(pos);
            else {
                if (Destinos.Count >= Maximo) {
                    MessageBox.Show(this, $"No máximo {Maximo} conversas por vez (como no WhatsApp).",
                                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                Destinos.Add((i.Id, i.Nome));
            }
            // Every row is repainted, because each row's background and marker depend on Destinos.
            lista.Invalidate();
            AtualizarPara();
        }

        private void AtualizarPara() {
            // The footer lists the names in pick order, and the button shows a count only from two
            // destinations up, e.g. "Encaminhar (2)".
            lbPara.Text = Destinos.Count == 0
                ? "Escolha para quem encaminhar (até 5)."
                : $"Para ({Destinos.Count}/{Maximo}): " + string.Join(", ", Destinos.Select(d => d.Nome));
            btEncaminhar.Enabled = Destinos.Count > 0;
            btEncaminhar.Text = Destinos.Count > 1 ? $"Encaminhar ({Destinos.Count})" : "Encaminhar";
        }

        // ---- desenho ----
        private void Desenhar(object? sender, DrawItemEventArgs e) {
            // Draw calls can arrive for index -1 or for stale indices after the list shrinks, so
            // those are skipped.
            if (e.Index < 0 || e.Index >= itens.Count) return;
            var it = itens[e.Index];
            var g = e.Graphics;
            var r = e.Bounds;
            // A chosen row keeps its green background even when it is also selected.
            bool marcado = Destinos.Any(d => d.Id == it.Id);
            bool sel = (e.State & DrawItemState.Selected) != 0;
            using (var fundo = new SolidBrush(marcado ? Color.FromArgb(22, 70, 48)
                                              : sel ? Color.FromArgb(48, 48, 52) : lista.BackColor))
                g.FillRectangle(fundo, r);

            g.SmoothingMode = SmoothingMode.AntiAlias;
            // With ItemHeight 52, pad is 7, so the avatar is a 38-by-38 square inset 7 pixels from
            // the row's corner.
            int pad = r.Height / 7;
            int dAv = r.Height - pad * 2;
            var av = new Rectangle(r.X + pad, r.Y + pad, dAv, dAv);
            var img = it.C != null ? foto(it.C) : null;
            if (img != null) {
                using (var caminho = new GraphicsPath()) {
                    caminho.AddEllipse(av);
                    // The old clip is saved and restored, so the circular clip does not cut off
                    // the marker and texts drawn afterwards.
                    var old = g.Clip;
                    g.SetClip(caminho);
                    g.DrawImage(img, av);
                    g.Clip = old;
                }
            } else {
                var cores = new[] { Color.FromArgb(37, 99, 235), Color.FromArgb(22, 163, 74), Color.FromArgb(217, 119, 6),
                                    Color.FromArgb(190, 18, 60), Color.FromArgb(126, 34, 206), Color.FromArgb(14, 116, 144) };
                // The fallback colour comes from the Id's hash. String hashes in .NET can differ
                // between process runs, so the colour is steady only within one run.
                using (var fb = new SolidBrush(cores[Math.Abs(it.Id.GetHashCode()) % cores.Length]))
                    g.FillEllipse(fb, av);
                // The initials are the first letters of up to two words, uppercased. The
                // typed-number row shows "+" instead.
                string inic = it.C == null ? "+" :
                    new string(it.Nome.Split(' ', StringSplitOptions.RemoveEmptyEntries).Take(2).Select(p => char.ToUpperInvariant(p[0])).ToArray());
                // The font size is 32% of the avatar diameter in pixels, about 12 px for a
                // 38-pixel avatar.
                using (var f = new Font("Segoe UI", dAv * 0.32f, FontStyle.Bold, GraphicsUnit.Pixel))
                    TextRenderer.DrawText(g, inic, f, av, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            }

            // marcador (círculo → ✓)
            int ds = dAv * 2 / 5;
            // For a 38-pixel avatar, ds is 15. The marker sits 14 pixels from the row's right edge
            // and is centred vertically.
            var marc = new Rectangle(r.Right - ds - pad * 2, r.Y + (r.Height - ds) / 2, ds, ds);
            if (marcado) {
                using (var fundoSel = new SolidBrush(Color.FromArgb(37, 211, 102)))
                    g.FillEllipse(fundoSel, marc);
                using (var cheque = new Pen(Color.White, Math.Max(1.5f, ds / 8f))) {
                    // The check mark is three points, each placed as a fraction of the marker
                    // size, so it scales with the row height.
                    g.DrawLines(cheque, new[] {
                        new PointF(marc.X + ds * 0.25f, marc.Y + ds * 0.52f),
                        new PointF(marc.X + ds * 0.43f, marc.Y + ds * 0.7f),
                        new PointF(marc.X + ds * 0.76f, marc.Y + ds * 0.32f) });
                }
            } else {
                using (var caneta = new Pen(Color.FromArgb(120, 120, 128), 1.5f)) g.DrawEllipse(caneta, marc);
            }

            // textos
            int tx = av.Right + pad * 2;
            // The text column spans from just past the avatar to just before the marker; long
            // names are cut off with an ellipsis.
            int wt = marc.X - tx - pad;
            using var fNome = new Font(lista.Font, FontStyle.Bold);
            using var fSub = new Font(lista.Font.FontFamily, lista.Font.Size * 0.85f);
            const TextFormatFlags ff = TextFormatFlags.Left | TextFormatFlags.VerticalCenter
                                     | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
            int alt = TextRenderer.MeasureText(g, "Ag", fNome, new Size(int.MaxValue, int.MaxValue), ff).Height;
            int alt2 = TextRenderer.MeasureText(g, "Ag", fSub, new Size(int.MaxValue, int.MaxValue), ff).Height;
            // The name and the subtitle are stacked and centred together as one block, using the
            // measured height of "Ag" in each font.
            int topo = r.Y + (r.Height - alt - alt2) / 2;
            TextRenderer.DrawText(g, it.Nome, fNome, new Rectangle(tx, topo, wt, alt), Color.White, ff);
            TextRenderer.DrawText(g, it.Sub, fSub, new Rectangle(tx, topo + alt, wt, alt2), Color.FromArgb(150, 150, 158), ff);
        }
    }
}
