using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace BrinoNor
{
    /// Faz uma tela antiga se adaptar a monitores de resolução maior (onde a
    /// fonte cresce com o DPI) e a monitores menores. Duas frentes:
    ///
    /// 1) TEXTOS: todo rótulo e todo botão cujo texto não cabe no tamanho
    ///    desenhado é corrigido. Nesta ordem: cresce no eixo que tem espaço
    ///    livre (só pra onde o anchor deixa), depois a letra é reduzida até
    ///    20%, e se ainda assim não couber corta com reticências e fica com
    ///    tooltip do texto completo.
    /// 2) JANELA: toda form de topo é redimensionada pra caber na área útil
    ///    do monitor onde abre, e relocada pra essa área.
    public static class Responsivo
    {
        /// <summary>
        /// The weak tables do not keep disposed forms and controls alive, and they mark each form
        /// to be adjusted only once.
        /// </summary>
        private static readonly ConditionalWeakTable<Control, object> Tratados = new();
        /// <summary>
        /// Keeps the size from before the first shrink, so later adjustments (such as after a DPI
        /// change) start from it and not from the reduced font.
        /// </summary>
        private static readonly ConditionalWeakTable<Control, Font> FontesOriginais = new();
        private static readonly TextFormatFlags Linha =
            TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
        private static readonly TextFormatFlags Quebra =
            TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak;
        private static ToolTip? dica;
        private static bool instalado;

        /// Liga a correção pra qualquer form que apareça. Como a form só tem o
        /// tamanho real depois que o handle existe, o Idle varre as formas abertas
        /// a cada ociosidade (as já tratadas são puladas numa tabela fraca).
        public static void Instalar()
        {
            if (instalado)
                return;

            instalado = true;
            // Idle fires very often; the Tratados check keeps each form from being processed
            // again.
            Application.Idle += (_, _) => VarrerJanelas();
        }

        private static void VarrerJanelas()
        {
            try
            {
                // ToList because Aplicar can open or close forms while the loop runs.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!f.IsDisposed && f.Visible && f.IsHandleCreated && !Tratados.TryGetValue(f, out _))
                        Aplicar(f);
                }
            }
            catch
            {
                // Varredura defensiva: nunca pode quebrar a aplicação por causa de
                // uma janela que está se fechando durante a iteração.
            }
        }

        /// Agenda a correção pra depois que o form tiver tamanho real, pela fila
        /// do loop de mensagens.
        public static void Agendar(Form f)
        {
            if (f.IsDisposed)
                return;

            if (f.IsHandleCreated)
            {
                // Já existe handle, mas é preciso esperar o formulário terminar a abertura.
                f.BeginInvoke(new Action(() =>
                {
                    if (f.IsDisposed)
                        return;
                    if (f.IsHandleCreated && f.Visible)
                        Aplicar(f);
                }));
                return;
            }

            // Without a handle, BeginInvoke cannot be used yet. The work waits for HandleCreated
            // and is then posted to the message queue.
            f.HandleCreated += (_, _) => f.BeginInvoke(new Action(() =>
            {
                if (f.IsDisposed)
                    return;
                if (f.IsHandleCreated && f.Visible)
                    Aplicar(f);
            }));
        }

        /// Chame depois de InitializeComponent, com o controle visível.
        public static void Aplicar(Form f)
        {
            if (Tratados.TryGetValue(f, out _))
                return;

            // Marks the form before adjusting it, so a failure is not retried on every Idle and
            // the DpiChanged handler is never attached twice.
            Tratados.Add(f, new object());

            try
            {
                AjustarTextos(f);

                // Telas desenhadas para um monitor maior podem ter botões
                // escondidos atrás da barra do Windows em outro monitor.
                if (f.TopLevel)
                    CabeNaTela(f);

                EventHandler aoMudarDpi = (_, _) => // Mono has no DpiChanged event: kept, never attached.
                {
                    if (f.IsDisposed || !f.IsHandleCreated)
                        return;

                    // Defers the adjustment until WinForms has rescaled the controls to the new
                    // DPI.
                    f.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            AjustarTextos(f);
                            if (f.TopLevel)
                                CabeNaTela(f);
                        }
                        catch
                        {
                            // Ajuste defensivo: nunca derruba a tela.
                        }
                    }));
                };
            }
            catch
            {
                // Ajuste defensivo: um controle fora do padrão não pode impedir
                // a tela de abrir.
            }
        }

        /// Traz a janela pra dentro da área útil do monitor onde ela abre, com
        /// rolagem quando mesmo assim não cabe.
        public static void CabeNaTela(Form f)
        {
            if (f.WindowState != FormWindowState.Normal)
                return;

            Rectangle area = Screen.FromControl(f).WorkingArea;
            int largura = Math.Min(f.Width, area.Width);
            int altura = Math.Min(f.Height, area.Height);

            // If the window already fits in both dimensions, AutoScroll stays untouched.
            if (largura == f.Width && altura == f.Height)
                return;

            // O tamanho original da área cliente vira o mínimo da rolagem.
            Size calculo = f.ClientSize;
            f.AutoScroll = true;
            f.AutoScrollMinSize = calculo;

            f.Size = new Size(largura, altura);

            // Keeps the left and top inside the area. Example: area 0–1366 and width 1366 gives
            // esquerda = max(0, min(Left, 0)) = 0.
            int esquerda = Math.Max(area.Left, Math.Min(f.Left, area.Right - largura));
            int topo = Math.Max(area.Top, Math.Min(f.Top, area.Bottom - altura));
            f.Location = new Point(esquerda, topo);
        }

        public static void AjustarTextos(Control raiz)
        {
            // ToList congela as referências: o Controls pode crescer durante a
            // recursão, o que corromperia o enumerador "ao vivo".
            foreach (Control c in raiz.Controls.Cast<Control>().ToList())
            {
                try { AjustarControle(c); }
                catch { }

                // The grid's children are not labels or buttons from the layout, so recursion
                // stops there.
                if (c.HasChildren && c is not DataGridView)
                    AjustarTextos(c);
            }
        }

        /// <summary>
        /// Example: 16 px at 96 DPI becomes round(16 × 144 / 96) = 24 at 144 DPI.
        /// </summary>
        private static int Dpi(Control c, int valor96)
            => (int)Math.Round(valor96 * c.DeviceDpi / 96.0);

        private static void AjustarControle(Control c)
        {
            if (string.IsNullOrWhiteSpace(c.Text))
                return;

            if (c is System.Windows.Forms.Label lb)
            {
                if (lb.AutoSize)
                    return;

                AjustarRotulo(lb);
                return;
            }

            if (c is ButtonBase bt)
                AjustarBotao(bt);
        }

        /// Folga sobre a medida do GDI antes de trocar por reticência: o texto
        /// desenhado pode sair alguns pixels mais largo que o MeasureText.
        private static int ComFolga(int largura)
            => (int)Math.Ceiling(largura * 1.05) + 2;

        private static void AjustarRotulo(System.Windows.Forms.Label lb)
        {
            Font fonte = lb.Font;
            int altLinha = TextRenderer.MeasureText("Ag", fonte, new Size(int.MaxValue, int.MaxValue), Linha).Height;
            // Less than 1.7 text lines of height counts as a single line. Example: line 15 px,
            // label under 25 px.
            bool linhaUnica = lb.Height < (int)(altLinha * 1.7) && !lb.Text.Contains('\n');

            int usar = lb.Width - lb.Padding.Horizontal;

            if (linhaUnica)
            {
                int preciso = ComFolga(TextRenderer.MeasureText(lb.Text, fonte, new Size(int.MaxValue, int.MaxValue), Linha).Width)
                              + lb.Padding.Horizontal;

                if (preciso <= lb.Width)
                    return;

                // Example: a 100 px label only gets adjusted if it needs up to 160 px. Beyond
                // that, the text is left as it is.
                if (preciso > lb.Width * 1.6)
                    return; // texto corrido (um título de página) não vira 1.6× o que era

                if (CrescerLargura(lb, preciso))
                    return;

                if (EncolherLetra(lb, l => ComFolga(TextRenderer.MeasureText(l.Text, l.Font, new Size(int.MaxValue, int.MaxValue), Linha).Width) + l.Padding.Horizontal <= l.Width))
                    return;

                Reticencias(lb);
                return;
            }

            int altura = TextRenderer.MeasureText(lb.Text, fonte, new Size(Math.Max(10, usar), int.MaxValue), Quebra).Height
                         + lb.Padding.Vertical + 2;

            if (altura <= lb.Height)
                return;

            // Height needed more than 2.2× the current height is left alone, following the width
            // rule.
            if (altura > lb.Height * 2.2)
                return;

            if (CrescerAltura(lb, altura))
                return;

            if (EncolherLetra(lb, l => TextRenderer.MeasureText(l.Text, l.Font, new Size(Math.Max(10, l.Width - l.Padding.Horizontal), int.MaxValue), Quebra).Height + l.Padding.Vertical + 2 <= l.Height))
                return;

            Reticencias(lb);
        }

        private static void AjustarBotao(ButtonBase bt)
        {
            Font fonte = bt.Font;
            // Button, e CheckBox/RadioButton em Appearance.Button, têm o chrome
            // menor; as demais caixas de marcação precisam de mais espaço.
            bool botaoModerno = bt is System.Windows.Forms.Button || bt is CheckBox { Appearance: Appearance.Button }
                                || (bt is RadioButton { Appearance: Appearance.Button });

            // AutoSize: o WinForms redimensiona o próprio botão a cada troca de texto.
            if (bt is CheckBox { AutoSize: true } || bt is RadioButton { AutoSize: true } || bt is System.Windows.Forms.Button { AutoSize: true })
                return;

            // Espaço de imagem + padding + chrome proporcional ao DPI. Só alarga,
            // depois encolhe a letra; se nem assim couber, corta com reticências.
            int espImagem = 0;
            if (bt.Image != null && (bt.TextImageRelation == TextImageRelation.ImageBeforeText || bt.TextImageRelation == TextImageRelation.TextBeforeImage))
                espImagem = bt.Image.Width + Dpi(bt, 6);
            int chrome = botaoModerno ? Dpi(bt, 16) + bt.Padding.Horizontal : Dpi(bt, 22) + bt.Padding.Horizontal;

            int altLinha = TextRenderer.MeasureText("Ag", fonte, new Size(int.MaxValue, int.MaxValue), Linha).Height;

            int pedido = ComFolga(TextRenderer.MeasureText(bt.Text, fonte, new Size(int.MaxValue, int.MaxValue), Linha).Width)
                         + chrome + espImagem;

            if (pedido <= bt.Width)
                return;

            if (pedido > bt.Width * 1.6)
                return; // mais que isso não é problema de DPI

            // Frase longa num botão alto: quebrar em duas linhas basta.
            if (bt.Text.Contains(' ') && bt.Height >= altLinha * 2 + Dpi(bt, 10))
            {
                int usar = bt.Width - chrome - espImagem;
                int preciso = TextRenderer.MeasureText(bt.Text, fonte, new Size(Math.Max(10, usar), int.MaxValue), Quebra).Height;
                if (preciso <= bt.Height - Dpi(bt, 8))
                    return;
            }

            if (CrescerLargura(bt, pedido))
                return;

            if (EncolherLetra(bt, x =>
            {
                // Recalculates the image space for the control it receives, following the same
                // rule as espImagem.
                int esp = (x is ButtonBase xb && xb.Image != null && (xb.TextImageRelation == TextImageRelation.ImageBeforeText || xb.TextImageRelation == TextImageRelation.TextBeforeImage)) ? xb.Image.Width + Dpi(x, 6) : 0;
                return ComFolga(TextRenderer.MeasureText(x.Text, x.Font, new Size(int.MaxValue, int.MaxValue), Linha).Width) + chrome + esp <= x.Width;
            }))
                return;

            Reticencias(bt);
        }

        /// Um irmão conta como obstáculo quando está visível, ou quando o próprio
        /// pai do controle está escondido (aí a visibilidade não diz nada).
        private static bool Conta(Control irmao, Control c)
            => irmao.Visible || (c.Parent?.Visible == false);

        private static bool CrescerLargura(Control c, int precisa)
        {
            Control? pai = c.Parent;

            // Acoplado ou em layout: o acoplamento/espaçamento não é ancoragem.
            if (pai == null || c.Dock != DockStyle.None || pai is TableLayoutPanel or FlowLayoutPanel)
                return false;

            AnchorStyles a = c.Anchor;
            bool ancleaDir = (a & AnchorStyles.Right) != 0;
            bool ancleaEsq = (a & AnchorStyles.Left) != 0;

            // Anchored on both sides, the width follows the parent on resize, so changing it would
            // distort the layout.
            if (ancleaDir && ancleaEsq)
                return false;

            int falta = precisa - c.Width;
            int esp = Dpi(c, 2);

            if (ancleaDir && !ancleaEsq)
            {
                // Cresce pra esquerda: como a direita é fixa, não pode encostar no
                // irmão que está à esquerda.
                int limite = esp;
                foreach (Control irmao in pai.Controls)
                {
                    if (irmao == c || !Conta(irmao, c))
                        continue;
                    // Only siblings that overlap vertically, with at least 1 px of tolerance, and
                    // that are to the left act as the limit.
                    if (irmao.Bottom > c.Top + 1 && irmao.Top < c.Bottom - 1 && irmao.Right <= c.Left + 1)
                        limite = Math.Max(limite, irmao.Right + esp);
                }

                // The limit starts at 2 px (DPI-scaled) from the parent's edge, even with no
                // sibling on the left.
                int esquerda = Math.Max(0, c.Left - limite);
                int ganho = Math.Min(falta, esquerda);
                if (ganho <= 0)
                    return false;

                c.SetBounds(c.Left - ganho, c.Top, c.Width + ganho, c.Height);
                // Grows as far as it can, but returns false if it falls short, so the caller moves
                // on to shrinking the font.
                return ganho >= falta;
            }
            else
            {
                int limite = pai.ClientSize.Width - esp;
                foreach (Control irmao in pai.Controls)
                {
                    if (irmao == c || !Conta(irmao, c))
                        continue;
                    if (irmao.Bottom > c.Top + 1 && irmao.Top < c.Bottom - 1 && irmao.Left >= c.Right - 1)
                        limite = Math.Min(limite, irmao.Left - esp);
                }

                int direita = Math.Max(0, limite - c.Right);
                int ganho = Math.Min(falta, direita);
                if (ganho <= 0)
                    return false;

                c.Width += ganho;
                return ganho >= falta;
            }
        }

        private static bool CrescerAltura(Control c, int precisa)
        {
            Control? pai = c.Parent;

            if (pai == null || c.Dock != DockStyle.None || pai is TableLayoutPanel or FlowLayoutPanel)
                return false;

            AnchorStyles a = c.Anchor;
            // Anchored top and bottom, the height follows the parent, so it is not changed.
            if ((a & AnchorStyles.Top) != 0 && (a & AnchorStyles.Bottom) != 0)
                return false;

            int falta = precisa - c.Height;
            int esp = Dpi(c, 2);
            int limite = pai.ClientSize.Height - esp;

            foreach (Control irmao in pai.Controls)
            {
                if (irmao == c || !Conta(irmao, c))
                    continue;
                if (irmao.Right > c.Left + 1 && irmao.Left < c.Right - 1 && irmao.Top >= c.Bottom - 1)
                    limite = Math.Min(limite, irmao.Top - esp);
            }

            int descer = Math.Max(0, limite - c.Bottom);
            int ganho = Math.Min(falta, descer);
            if (ganho <= 0)
                return false;

            c.Height += ganho;
            return ganho >= falta;
        }

        private static bool EncolherLetra(Control c, Func<Control, bool> cabe)
        {
            Font original = FontesOriginais.TryGetValue(c, out Font? original0) ? original0 : c.Font;
            if (!FontesOriginais.TryGetValue(c, out _))
                FontesOriginais.Add(c, original);

            // The floor is 80% of the original size, and never below 7 pt. Example: 9 pt gives a
            // floor of 7.2 pt, so it tries 8.5, 8.0, 7.5.
            float minimo = Math.Max(7f, original.SizeInPoints * 0.8f);

            float tamanho = original.SizeInPoints - 0.5f;
            // The 0.01 margin absorbs float error in the half-point steps.
            for (; tamanho >= minimo - 0.01f; tamanho -= 0.5f)
            {
                var nova = new Font(original.FontFamily, tamanho, original.Style, GraphicsUnit.Point);
                Font? anterior = c.Font;
                c.Font = nova;

                if (cabe(c))
                    return true;

                // Puts back the previous font before releasing the one that was tried, so the
                // control never holds a disposed font.
                c.Font = anterior;
                nova.Dispose();
            }

            // Nothing fit, so the original size comes back and ellipses take over.
            c.Font = original;
            return false;
        }

        private static void Reticencias(Control c)
        {
            if (c is System.Windows.Forms.Label lb)
                lb.AutoEllipsis = true;
            else if (c is ButtonBase bt)
                bt.AutoEllipsis = true;

            // One tooltip shared by every control, created the first time it is needed.
            dica ??= new ToolTip { ShowAlways = true };
            dica.SetToolTip(c, c.Text);
        }
    }
}
