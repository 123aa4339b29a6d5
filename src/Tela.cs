using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BrinoNor
{
    /// <summary>
    /// Padrão visual escuro dos formulários (tons de preto, sem viés de cor).
    /// Os valores dentro das grelhas continuam em cores próprias.
    /// </summary>
    public static class Tela
    {
        public static readonly CultureInfo PtBr = new CultureInfo("pt-BR");

        // ---------- Paleta: cinzentos quase neutros ----------
        public static readonly Color Fundo = Color.FromArgb(14, 14, 14);
        public static readonly Color FundoPainel = Color.FromArgb(28, 28, 28);
        public static readonly Color FundoCampo = Color.FromArgb(32, 32, 32);
        public static readonly Color Borda = Color.FromArgb(70, 70, 70);
        public static readonly Color TextoSuave = Color.Silver;

        // Cores de botão (fixas, por significado da ação).
        public static readonly Color Azul = Color.FromArgb(37, 99, 235);
        public static readonly Color Verde = Color.FromArgb(22, 163, 74);
        public static readonly Color Vermelho = Color.FromArgb(220, 38, 38);
        public static readonly Color Laranja = Color.FromArgb(234, 88, 12);
        public static readonly Color BotaoNeutro = Color.FromArgb(45, 45, 48);

        // Cores de VALORES dentro das grelhas e relatórios, em tons pastel sobre
        // o preto: alertas em laranja, valores a cobrar em amarelo, pagos em verde
        // e cancelados em vermelho (pastel, de forma nenhuma o vermelho vivo dos botões).
        public static readonly Color ValorBranco = Color.White;
        public static readonly Color ValorAzul = Color.FromArgb(110, 220, 240);
        public static readonly Color ValorVerde = Color.FromArgb(90, 230, 120);
        public static readonly Color ValorVermelho = Color.FromArgb(255, 110, 110);
        public static readonly Color ValorLaranja = Color.FromArgb(255, 190, 110);
        public static readonly Color ValorAmarelo = Color.FromArgb(255, 215, 90);

        // Cores da SITUAÇÃO do documento (a vencer / parcial / pago), em tons
        // pastel sobre o preto. Pago em azul pastel; a vencer em amarelo;
        // parcial mais escuro, num laranja pastel.
        public static readonly Color CorPago = Color.FromArgb(150, 230, 240);
        public static readonly Color CorParcial = Color.FromArgb(255, 200, 130);
        public static readonly Color CorPendente = Color.FromArgb(255, 240, 150);

        /// <summary>Classificação do padrão CalteNia: pago em azul pastel, a vencer
        /// em amarelo, parcial em laranja.</summary>
        public static Color CorSituacao(bool pago, decimal vlPago)
        {
            if (pago) return CorPago;
            // The three states are paid, not paid with something received, and nothing received.
            // vlPago 0 gives the pending colour, and 10 gives partial.
            return vlPago > 0 ? CorParcial : CorPendente;
        }

        /// <summary>Escapa texto para uso em SQL (aspas e barras invertidas).</summary>
        public static string Sql(string texto)
            => (texto ?? "").Replace("\\", "\\\\").Replace("'", "''");

        /// <summary>Formatação monetária no padrão do sistema (ponto mil, vírgula centavos).</summary>
        public static string Moeda(decimal valor) => valor.ToString("N2", PtBr);

        /// <summary>
        /// Lê um decimal de um campo do banco ou da tela, na cultura atual do
        /// Windows, e nunca deixa passar uma exceção para a tela: se não
        /// conseguir, devolve zero.
        /// </summary>
        public static decimal Dec(object valor)
        {
            // Null and database nulls count as zero.
            if (valor == null || valor == DBNull.Value) return 0;
            if (valor is decimal d) return d;
            // On failure this returns zero, so a value that can't be read looks the same as a real
            // zero.
            return decimal.TryParse(Convert.ToString(valor), NumberStyles.Number, CultureInfo.CurrentCulture, out decimal res) ? res : 0;
        }

        /// <summary>
        /// Converte um valor de texto digitado pelo usuário em decimal, aceitando
        /// separador de milhar, vírgula ou ponto de decimal. Compara com a mesma
        /// cultura pt-BR de <see cref="Moeda"/>, de forma que o que sai formatado
        /// seja sempre aceito.
        /// </summary>
        public static bool TryDec(object valor, out decimal resultado)
        {
            resultado = 0;
            if (valor is decimal d) { resultado = d; return true; }
            string s = (Convert.ToString(valor) ?? "").Trim();
            if (s.Length == 0) return false;
            // “24.90” sem vírgula e com até 2 casas é valor cru com ponto
            // decimal, não digitação do usuário.
            if (!s.Contains(',') && Regex.IsMatch(s, @"^-?\d+\.\d{1,2}$")) s = s.Replace('.', ',');
            // This parses with the same pt-BR culture that Moeda formats with, so "1.234,50" is
            // read back as 1234.50.
            return decimal.TryParse(s, NumberStyles.Number, PtBr, out resultado);
        }

        /// <summary>Período pré-definido da barra de filtros do padrão CalteNia.</summary>
        public static readonly string[] Periodos =
        {
            "PERSONALIZADO", "HOJE", "AMANHÃ", "ONTEM",
            "ÚLTIMOS 7 DIAS", "ÚLTIMOS 30 DIAS", "ESTE MÊS", "MÊS PASSADO", "ESTE ANO"
        };

        /// <summary>
        /// Preenche DE e ATÉ de acordo com o período escolhido. A opção
        /// personalizado não mexe nas datas: assim, quem refinou o período
        /// pelo calendário não perde o ajuste ao abrir o filtro.
        /// </summary>
        public static void AplicarPeriodo(int indice, DateTimePicker inicio, DateTimePicker fim)
        {
            // Today has no time part, so the ranges run from midnight.
            DateTime hoje = DateTime.Today;
            DateTime de, ate;
            switch (indice)
            {
                case 1: de = hoje; ate = hoje; break;
                case 2: de = hoje.AddDays(1); ate = hoje.AddDays(1); break;
                case 3: de = hoje.AddDays(-1); ate = hoje.AddDays(-1); break;
                // Seven days counting today, so it starts six days back.
                case 4: de = hoje.AddDays(-6); ate = hoje; break;
                // Thirty days counting today.
                case 5: de = hoje.AddDays(-29); ate = hoje; break;
                case 6: de = new DateTime(hoje.Year, hoje.Month, 1); ate = hoje; break;
                case 7:
                    // This is the first day of the previous month. On any day of March it gives 1
                    // February, and in January it goes back to December of the last year.
                    de = new DateTime(hoje.Year, hoje.Month, 1).AddMonths(-1);
                    // The day before the current month's first day is the last day of the previous
                    // month, so 28, 29, 30 or 31 comes out right.
                    ate = de.AddMonths(1).AddDays(-1);
                    break;
                case 8: de = new DateTime(hoje.Year, 1, 1); ate = hoje; break;
                // Index 0 (custom) and anything out of range leave both pickers as they are.
                default: return;
            }
            inicio.Value = de;
            fim.Value = ate;
        }

        /// <summary>Cabeçalho e linhas da grelha no padrão CalteNia (cinza).</summary>
        public static void EstilizarGrid(DataGridView dgv, bool zebrado = false, bool leituraEscrita = false, bool resumo = false, bool comSeleçao = false, bool topo = false)
        {
            dgv.EnableHeadersVisualStyles = false;
            dgv.BackgroundColor = FundoPainel;
            dgv.BorderStyle = BorderStyle.None;
            dgv.GridColor = Color.FromArgb(200, 200, 200);
            dgv.RowHeadersVisible = false;
            dgv.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(40, 40, 40);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgv.ColumnHeadersDefaultCellStyle.SelectionBackColor = Color.FromArgb(40, 40, 40);
            dgv.ColumnHeadersDefaultCellStyle.SelectionForeColor = Color.White;
            dgv.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Padding = new Padding(2, 2, 2, 2);
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;

            // Padrão: linhas CLARAS, de forma que a faixa de agrupamento (laranja
            // e verde) continue bem visível, e o texto fica preto (não branco, senão
            // some sobre o fundo claro).
            dgv.DefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Nunca fonte itálica nas grelhas.
            dgv.DefaultCellStyle.Font = new Font("Segoe UI", 10f);
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(30, 110, 200);
            dgv.DefaultCellStyle.SelectionForeColor = Color.White;
            dgv.RowTemplate.Height = 26;
            // The alternating colour is set only when zebrado is true. Otherwise every row stays
            // white.
            if (zebrado) dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(232, 240, 248);
            // leituraEscrita: the user edits in the grid. resumo: a read-only summary, whose selection
            // is not shown unless comSeleçao asks for it.
            if (leituraEscrita) dgv.ReadOnly = false;
            if (resumo) dgv.ReadOnly = true;
            if (resumo && !comSeleçao)
            {
                dgv.DefaultCellStyle.SelectionBackColor = dgv.DefaultCellStyle.BackColor;
                dgv.DefaultCellStyle.SelectionForeColor = dgv.DefaultCellStyle.ForeColor;
            }
            // topo: the text of each cell sits at the top of its row.
            if (topo) dgv.DefaultCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
        }

        /// <summary>Duas cores alternadas a cada grupo, de forma a
        /// que cada um contraste forte com o outro.</summary>
        private static readonly Color[] CoresGrupo =
        {
            Color.FromArgb(234, 88, 12),   // laranja
            Color.FromArgb(22, 163, 74),   // verde
        };

        // Faixa de separação entre grupos.
        private static readonly Color CorFaixaGrupo = Color.FromArgb(225, 231, 240);

        /// <summary>
        /// Sinaliza os grupos de linhas da grelha (grupo = Tag int de cada linha):
        ///   1. barra lateral de 6 px na primeira coluna visível, na cor do grupo;
        ///   2. faixa cinza de 5 px no topo da linha em que começa um novo grupo;
        ///   3. borda azul ao redor da célula selecionada;
        ///   4. setinha azul na primeira coluna da linha atual, no padrão CalteNia.
        /// </summary>
        public static void SinalizarLinhas(DataGridView dgv)
        {
            // The same first visible column is looked up again on every paint, so it follows
            // columns that are hidden or reordered later.
            DataGridViewColumn colunaFaixaGrupo = dgv.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
            if (colunaFaixaGrupo != null)
            {
                Padding p = colunaFaixaGrupo.DefaultCellStyle.Padding;
                // This reserves at least 14 px on the left so text clears the 6 px bar and the
                // arrow. A larger padding already set is kept.
                colunaFaixaGrupo.DefaultCellStyle.Padding = new Padding(Math.Max(p.Left, 14), p.Top, p.Right, p.Bottom);
            }
            dgv.CellFormatting += (s, e) =>
            {
                // A seleção mantém as cores da própria célula: quem marca a
                // célula selecionada é a borda azul pintada no CellPainting.
                if (e.CellStyle == null) return;
                // Selected cells keep their normal colours. Only the blue border marks them.
                e.CellStyle.SelectionBackColor = e.CellStyle.BackColor;
                e.CellStyle.SelectionForeColor = e.CellStyle.ForeColor;
            };
            dgv.CellPainting += (s, e) =>
            {
                if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
                DataGridViewRow linha = dgv.Rows[e.RowIndex];
                bool temGrupo = linha.Tag is int;
                int grupo = temGrupo ? (int)linha.Tag : 0;
                // Um grupo começa quando a linha anterior não tem grupo ou tem outro.
                bool inicioGrupo = temGrupo && (e.RowIndex == 0 || !(dgv.Rows[e.RowIndex - 1].Tag is int anterior) || anterior != grupo);
                // This is true only for the grid's last row, not at every group change. It leaves
                // a 3 px gap under the bar at the bottom of the grid.
                bool fimGrupo = e.RowIndex == dgv.RowCount - 1;
                // A faixa de separação nunca aparece na borda de cima da primeira linha.
                bool naoEPrimeiroGrupo = inicioGrupo && e.RowIndex > 0;
                DataGridViewColumn colunaGrupo = dgv.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
                bool ehColunaGrupo = colunaGrupo != null && e.ColumnIndex == colunaGrupo.Index;
                bool barra = ehColunaGrupo && temGrupo;
                // The arrow follows the current cell's row, not the selection, so it shows even
                // when several rows are selected.
                bool setinha = ehColunaGrupo && dgv.CurrentCellAddress.Y == e.RowIndex;
                bool selecionado = (e.State & DataGridViewElementStates.Selected) != 0;
                // Cells with nothing extra to draw go back to the default painting.
                if (!naoEPrimeiroGrupo && !barra && !setinha && !selecionado) return;
                // Célula selecionada é pintada sem o fundo de seleção.
                e.Paint(e.ClipBounds, selecionado
                    ? e.PaintParts & ~DataGridViewPaintParts.SelectionBackground
                    : e.PaintParts);
                e.Handled = true;
                if (e.Graphics == null) return;
                Rectangle r = e.CellBounds;
                // When the 5 px band takes the top of the row, the arrow is centred in the space
                // below it.
                int desenhaTopo = r.Top + (naoEPrimeiroGrupo ? 5 : 0);
                if (naoEPrimeiroGrupo)
                    using (var pincel = new SolidBrush(CorFaixaGrupo))
                        e.Graphics.FillRectangle(pincel, r.Left, r.Top, r.Width, 5);
                if (barra)
                {
                    // The bar starts below the 5 px band, or 3 px down on a group's first row, so
                    // groups that touch stay visually apart.
                    int desenhaTopoBarra = r.Top + (naoEPrimeiroGrupo ? 5 : inicioGrupo ? 3 : 0);
                    int desenhaBaseBarra = r.Bottom - (fimGrupo ? 3 : 0);
                    // Very short rows can leave no height for the bar, so nothing is drawn then.
                    if (desenhaBaseBarra > desenhaTopoBarra)
                        using (var pincel = new SolidBrush(CoresGrupo[Math.Abs(grupo) % CoresGrupo.Length]))
                            e.Graphics.FillRectangle(pincel, r.Left, desenhaTopoBarra, 6, desenhaBaseBarra - desenhaTopoBarra);
                }
                // Borda azul ao redor da célula selecionada, no padrão CalteNia
                // (fica por cima de tudo que foi pintado acima).
                // O retângulo é recuado do traço para não ser cortado nas bordas.
                if (selecionado && r.Width > 4 && r.Height > 4)
                    using (var borda = new Pen(Azul, 2))
                        e.Graphics.DrawRectangle(borda, r.Left + 1, r.Top + 1, r.Width - 3, r.Height - 3);
                if (setinha)
                {
                    int cy = (desenhaTopo + r.Bottom) / 2;
                    var seta = new[] { new Point(r.Left + 8, cy - 6), new Point(r.Left + 8, cy + 6), new Point(r.Left + 16, cy) };
                    // Seta preenchida com antialiasing, restaurando o modo anterior.
                    var estadoSuavizado = e.Graphics.SmoothingMode;
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    using (var pincel = new SolidBrush(Azul))
                    {
                        e.Graphics.FillPolygon(pincel, seta);
                        e.Graphics.SmoothingMode = estadoSuavizado;
                    }
                }
            };
            // Each call captures its own previous row, so every grid tracks its own.
            int linhaAnterior = -1;
            dgv.CurrentCellChanged += (s, e) =>
            {
                DataGridViewColumn colunaGrupo = dgv.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
                if (colunaGrupo == null) return;
                int atual = dgv.CurrentCellAddress.Y;
                // Only the first visible column of the old and new rows is repainted. Without
                // this, the arrow would stay drawn on the row it left.
                if (linhaAnterior >= 0 && linhaAnterior < dgv.RowCount)
                    dgv.InvalidateCell(colunaGrupo.Index, linhaAnterior);
                if (atual >= 0 && atual < dgv.RowCount)
                    dgv.InvalidateCell(colunaGrupo.Index, atual);
                linhaAnterior = atual;
            };
        }

        /// <summary>Botão CalteNia: sem borda, cor sólida, cursor de mão.</summary>
        public static void EstilizarBotao(Button bt, Color? cor = null)
        {
            Color c = cor ?? BotaoNeutro;
            bt.FlatStyle = FlatStyle.Flat;
            bt.FlatAppearance.BorderSize = 0;
            // Hover is 15% lighter and a pressed button is 5% darker than the base colour.
            bt.FlatAppearance.MouseOverBackColor = ControlPaint.Light(c, .15f);
            bt.FlatAppearance.MouseDownBackColor = ControlPaint.Dark(c, .05f);
            bt.BackColor = c;
            bt.ForeColor = Color.White;
            bt.UseVisualStyleBackColor = false;
            bt.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Faz a tela se ajustar à resolução (DPI) em que o Windows estiver.
        /// Os formulários passam a ser redimensionados a partir de 96 de densidade.
        /// </summary>
        public static void EscalarPorDpi(Form tela)
        {
            // Sizes set at 96 DPI are scaled in proportion to the screen's DPI.
            tela.AutoScaleDimensions = new SizeF(96F, 96F);
            tela.AutoScaleMode = AutoScaleMode.Dpi;
        }

        /// <summary>
        /// Padrão dos diálogos pequenos do CalteNia: fundo no azul do sistema,
        /// botões sem borda, Enter no botão principal e a tecla Esc fechando.
        /// </summary>
        public static void EstilizarDialogo(Form dialogo,
            Button principal = null, Button cancelar = null, Color? corPrincipal = null,
            bool enterNoPrincipal = true, bool escFecha = true)
        {
            dialogo.BackColor = Azul;
            // The form receives keys before the focused control, so the Esc handler below runs.
            dialogo.KeyPreview = true;
            if (principal != null)
            {
                // With no colour given, the main button is green.
                EstilizarBotao(principal, corPrincipal ?? Verde);
                if (enterNoPrincipal) dialogo.AcceptButton = principal;
            }
            if (cancelar != null)
            {
                EstilizarBotao(cancelar);
                // Setting CancelButton changes the button's own DialogResult. The value is saved
                // here and put back after.
                DialogResult r = cancelar.DialogResult;
                dialogo.CancelButton = cancelar;
                cancelar.DialogResult = r;
            }
            else if (escFecha)
            {
                // Sem botão de cancelar registrado, a tecla Esc basta para fechar.
                dialogo.KeyDown += (s, e) =>
                {
                    // An Esc already handled by a control is left to that control.
                    if (e.KeyCode != Keys.Escape || e.Handled) return;
                    e.Handled = e.SuppressKeyPress = true;
                    dialogo.Close();
                };
            }
        }

        /// <summary>
        /// Exporta a grelha visível (respeitando a ordem de exibição)
        /// para CSV com separador “;” em UTF-8 com BOM. Padrão do CalteNia:
        /// o CSV abre direto no Excel com acentuação e sem troca de separador.
        /// </summary>
        public static void ExportarCsv(DataGridView dgv, string nomeSugerido, string cabecalho = null)
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("Não há dados para exportar.", "CalteNia avisa...");
                return;
            }
            using var dlg = new SaveFileDialog
            {
                Filter = "Planilha CSV (Excel)|*.csv",
                FileName = $"{nomeSugerido}_{DateTime.Now:yyyy-MM-dd_HHmm}.csv",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            };
            if (dlg.ShowDialog() != DialogResult.OK) return;

            // Image columns are left out because their values have no text. DisplayIndex keeps the
            // column order the user sees.
            var colunas = dgv.Columns.Cast<DataGridViewColumn>()
                .Where(c => c.Visible && c is not DataGridViewImageColumn)
                .OrderBy(c => c.DisplayIndex)
                .ToList();

            var sb = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(cabecalho))
            {
                // An optional title line and a blank line come before the column headers.
                sb.AppendLine(Campo(cabecalho));
                sb.AppendLine();
            }
            sb.AppendLine(string.Join(";", colunas.Select(c => Campo(c.HeaderText))));
            foreach (DataGridViewRow row in dgv.Rows)
            {
                // The grid's blank row for adding new entries is skipped.
                if (row.IsNewRow) continue;
                // FormattedValue writes the text as shown, so money comes out as "1.234,50" and
                // not as the raw number.
                sb.AppendLine(string.Join(";", colunas.Select(c => Campo(Convert.ToString(row.Cells[c.Index].FormattedValue)))));
            }
            try
            {
                // The BOM lets Excel see the file as UTF-8, so accented text shows correctly.
                File.WriteAllText(dlg.FileName, sb.ToString(), new UTF8Encoding(true));
            }
            catch (Exception ex)
            {
                MessageBox.Show("Não foi possível salvar o arquivo.\n" + ex.Message, "CalteNia avisa...");
                return;
            }
            if (MessageBox.Show("Arquivo salvo. Deseja abrir agora?", "CalteNia avisa...",
                MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // UseShellExecute opens the file in the app registered for .csv. A failure to open
                // is ignored because the file is already saved.
                try { Process.Start(new ProcessStartInfo(dlg.FileName) { UseShellExecute = true }); }
                catch { }
            }
        }

        private static string Campo(string texto)
        {
            texto ??= "";
            // Fields holding the separator, quotes or line breaks are quoted, with inner quotes
            // doubled. a"b becomes "a""b".
            if (texto.Contains(';') || texto.Contains('"') || texto.Contains('\n') || texto.Contains('\r'))
                return "\"" + texto.Replace("\"", "\"\"") + "\"";
            return texto;
        }
    }
}
