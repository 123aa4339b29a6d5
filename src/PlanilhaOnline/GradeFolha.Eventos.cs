/*
 * Handles the sheet grid's events and its clipboard, fill and option-button logic. Scrollbar
 * changes set the first scrollable row or column past the frozen ones, and timers repaint for
 * animations and blinking marks. A paste reads the grid's own JSON clipboard format and applies
 * the cell changes through AplicarLocal. It then detects whether an undo entry was added by
 * comparing the top of the undo stack before and after, and attaches any conditional-format rule
 * change to that entry or to a new one. After a paste or a fill, a floating button opens a menu
 * that re-runs the operation in another mode: it undoes the earlier result when one was recorded,
 * then reapplies from the saved source, selection and destination.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BrinoNor.PlanilhaOnline;
using System.Drawing;
using System.Linq;
using System.Text;

namespace BrinoNor.PlanilhaOnline
{
    /// <summary>Grade da folha: planilha virtual rolável, estilo Excel.</summary>
    internal sealed partial class GradeFolha : Control
    {
        /// <summary>
        /// Zoom factors in ascending order, from 10% to 400%; 1f is actual size.
        /// </summary>
        private static readonly float[] PassosZoom = { 0.1f, 0.15f, 0.2f, 0.25f, 0.3f, 0.4f, 0.5f, 0.6f, 0.75f, 0.9f, 1f, 1.1f, 1.25f, 1.5f, 1.75f, 2f, 2.5f, 3f, 3.5f, 4f };

        // Cores estilo Excel
        private static readonly Color CorGrade = Color.FromArgb(218, 220, 224);
        private static readonly Color CorCabecalho = Color.FromArgb(243, 243, 243);
        private static readonly Color CorCabecalhoSel = Color.FromArgb(211, 227, 253);
        private static readonly Color CorTextoCab = Color.FromArgb(70, 70, 70);
        private static readonly Color CorSelecao = Color.FromArgb(37, 99, 235);
        private static readonly Color CorCongelado = Color.FromArgb(150, 150, 150);
        private static readonly Color CorOculta = Color.FromArgb(37, 99, 235);

        /// <summary>
        /// Ranks a value by kind: numbers and dates give 0, non-empty text 1, booleans 2, any other
        /// object 3, and null or an empty string 4.
        /// </summary>
        internal static int Criterio(object? v) => v is null ? 4
            : v is string s ? (s.Length == 0 ? 4 : 1)
            : v is double or DateTime ? 0
            : v is bool ? 2 : 3;

        /// <summary>
        /// True only for a cell holding a number, whether typed in or computed by a formula that
        /// does not contain SOMA(, so a cell that is itself a sum is left out; a null cell fails
        /// the first test, so c is non-null in the second.
        /// </summary>
        internal static bool EhSoma(CelulaFolha? c) => c?.Valor is double
            && (!c.Entrada.StartsWith('=') || !c.Entrada.Contains("SOMA(", StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Starts one step from the boundary a in direction (dl, dc) and skips blank cells; for a
        /// negative step the distance test lets it skip at most one blank. If the landing cell
        /// passes EhSoma, it extends while the next cell also does. Example with dl = -1 from row
        /// 5: row 4 is blank, rows 3, 2 and 1 hold numbers and row 0 holds text, so it returns
        /// Endereco(1, c) + ":" + Endereco(3, c). Otherwise it returns null.
        /// </summary>
        private string? Auto(int dl, int dc, ref Fronteira a)
        {
            int l = a.l + dl, c = a.c + dc;
            while (l >= 0 && c >= 0 && this.Folha.Celula(l, c) is null or { Entrada: "" }
                && (dl != 0 ? a.l - l : a.c - c) <= 1) { l += dl; c += dc; }
            if (l < 0 || c < 0 || !EhSoma(this.Folha.Celula(l, c))) return null;
            int l0 = l, c0 = c;
            while (l + dl >= 0 && c + dc >= 0 && EhSoma(this.Folha.Celula(l + dl, c + dc))) { l += dl; c += dc; }
            // Min and max put the range in top-left to bottom-right order, whichever way the walk
            // went.
            return BrinoNor.PlanilhaOnline.Folha.Endereco(Math.Min(l, l0), Math.Min(c, c0)) + ":" + BrinoNor.PlanilhaOnline.Folha.Endereco(Math.Max(l, l0), Math.Max(c, c0));
        }

        /// <summary>
        /// Inclusive range: DeAte(2, 4) yields 2, 3, 4, and ate = de - 1 yields nothing; an ate
        /// below that makes Enumerable.Range throw ArgumentOutOfRangeException.
        /// </summary>
        internal static IEnumerable<int> DeAte(int de, int ate) => Enumerable.Range(de, ate - de + 1);

        private void ListaSugestoesClique(object? s, MouseEventArgs e)
        {
            // IndexFromPoint returns -1 when the click falls below the last item, so such clicks
            // choose nothing.
            int i = this.listaSugestoes.IndexFromPoint(e.Location);
            if (i >= 0) { this.listaSugestoes.SelectedIndex = i; this.EscolherSugestao(); }
        }

        private void BarraVMudou(object? s, EventArgs e)
        {
            // While mudandoBarra is set, a change to the bar's value is ignored, so setting the
            // bar from code does not move the view a second time.
            if (this.mudandoBarra) return;
            // The bar's value counts only scrollable rows, so frozen rows are added back: with 2
            // frozen rows and value 0, topo becomes 2.
            topo = this.Folha.CongelarLinhas + this.barraV.Value;
            this.CrescerLimites();
            this.Invalidate();
        }

        private void BarraHMudou(object? s, EventArgs e)
        {
            if (this.mudandoBarra) return;
            esq = this.Folha.CongelarColunas + this.barraH.Value;
            this.CrescerLimites();
            this.Invalidate();
        }

        private void BarraVRolou(object? s, ScrollEventArgs e)
        {
            // Gives keyboard focus back to the grid when scrolling ends, except while editing, so
            // the open editor keeps its focus.
            if (e.Type == ScrollEventType.EndScroll && !this.editando) this.Focus();
        }

        private void BarraHRolou(object? s, ScrollEventArgs e)
        {
            if (e.Type == ScrollEventType.EndScroll && !this.editando) this.Focus();
        }

        /// <summary>
        /// Each keystroke resizes the editor, passes the new text to TextoEdicaoMudou listeners and
        /// refreshes the suggestion list.
        /// </summary>
        private void EditorMudou(object? s, EventArgs e) { this.AjustarEditor(); this.TextoEdicaoMudou?.Invoke(editor.Text); this.AtualizarSugestoes(); }

        private void TimerRolagemTick(object? s, EventArgs e) => this.RolarArrastando();

        private void TimerAnimTick(object? s, EventArgs e)
        {
            // Stops the timer once no animation is left or its duration has passed; the Invalidate
            // still runs, so the final state gets painted.
            if (anim == null || anim.Cron.ElapsedMilliseconds >= anim.Duracao) { anim = null; timerAnim.Stop(); }
            this.Invalidate();
        }

        private void TimerMarcasTick(object? s, EventArgs e)
        {
            // Blinking marks repaint until the piscandoAte deadline, and then the timer stops.
            if (DateTime.Now > piscandoAte) timerMarcas.Stop();
            this.Invalidate();
        }

        // ---------------- Área de transferência: copiar e colar ----------------
        private bool ColarRecorte(BrinoNor.PlanilhaOnline.Recorte r, BrinoNor.PlanilhaOnline.ModoColar modo, bool transpor, bool mostrarOpcoes = false)
        {
            // Taken before the paste moves the selection to the destination, because the options
            // button re-pastes from this original selection.
            var sel = this.Selecao;
            // Conditional-only paste is refused when the clipboard holds several loose parts (Ls
            // or Cs set); returning false means no undo entry was added.
            if (modo == ModoColar.SoCondicional && (r.Ls != null || r.Cs != null))
            {
                MessageBox.Show("A formatação condicional não vem quando são copiadas várias partes soltas " +
                    "(Ctrl + clique).\n\nCopie um bloco só e tente de novo.",
                    "Colar especial", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            var antesReg = this.Folha.Impressao.Condicionais;   // referência guardada antes de colar
            // The top undo entry is kept by reference; if it differs after AplicarLocal, the cell
            // changes made a new entry.
            var antes = pilhaDesfazer.Count > 0 ? pilhaDesfazer.Peek() : null;
            var muds = BrinoNor.PlanilhaOnline.ColagemFolha.Celulas(this.Folha, r, modo, transpor, sel, out var dest);
            this.AplicarLocal(muds, true);
            bool novo = pilhaDesfazer.Count > 0 && !ReferenceEquals(pilhaDesfazer.Peek(), antes);
            SelecionarIntervalo(dest.Item1, dest.Item2, dest.Item3, dest.Item4);

            // Formatação condicional: as regras de estilo.
            if (modo is ModoColar.Tudo or ModoColar.Formatos or ModoColar.SoCondicional
                && (modo == ModoColar.SoCondicional || (r.R?.Count ?? 0) > 0))
            {
                var (regras, recReg) = BrinoNor.PlanilhaOnline.ColagemFolha.Regras(r, transpor);
                // Handlers of RegrasCopiadas may replace Folha.Impressao.Condicionais; the
                // comparison below detects whether they did.
                RegrasCopiadas?.Invoke(regras, recReg, dest, (dest.Item1, dest.Item2));
                var depoisReg = this.Folha.Impressao.Condicionais;
                if (!BrinoNor.PlanilhaOnline.ColagemFolha.MesmasRegras(antesReg, depoisReg))
                {
                    // When the cell changes already made an undo entry, the rule change joins that
                    // entry, so one undo reverts both. Otherwise a rules-only entry is pushed and
                    // the redo stack is cleared, as for any new action.
                    if (novo)
                    {
                        var ultima = pilhaDesfazer.Peek();
                        ultima.TemRegras = true; ultima.RegrasAntes = antesReg; ultima.RegrasDepois = depoisReg;
                    }
                    else
                    {
                        pilhaDesfazer.Push(new BrinoNor.PlanilhaOnline.GradeFolha.Acao { TemRegras = true, RegrasAntes = antesReg, RegrasDepois = depoisReg });
                        pilhaRefazer.Clear();
                        novo = true;
                    }
                }
            }

            // After pasting a cut, the marching ants are cleared and no options button is offered.
            bool eraRecorte = recortou;
            if (recortou) { recortou = false; this.ApagarFormigas(); }
            if (mostrarOpcoes && !eraRecorte) MostrarOpcoesColar(new BrinoNor.PlanilhaOnline.GradeFolha.UltimaColagem(r, sel, dest, modo, transpor, novo));
            // Tells the caller whether this paste added an undo entry; TrocarColagem reads this
            // from UltimaColagem.Registrou to decide whether to undo.
            return novo;
        }

        /// <summary>
        /// Returns the height and width of the block on the clipboard, width taken from the first
        /// row, plus the whole-row and whole-column flags. It returns null when the clipboard is
        /// empty, not in the internal format, or when reading it throws.
        /// </summary>
        public (int linhas, int colunas, bool paraLinhaInteira, bool paraColunaInteira)? CopiadoParaInserir()
        {
            try
            {
                var d = Clipboard.GetDataObject();
                var r = d is null ? null : LerInterno(d);
                return r?.E is { Count: > 0 } e ? (e.Count, e[0].Count, r.LinhasInteiras, r.ColunasInteiras) : null;
            }
            catch { return null; }
        }

        public void ColarNoInserido(int l, int c)
        {
            // A pending cell edit is committed first, so the paste does not run over an open
            // editor.
            ConfirmarSeEditando();
            try
            {
                var d = Clipboard.GetDataObject();
                if (d is null) return;
                var r = LerInterno(d);
                if (r?.E is not { Count: > 0 }) return;

                // Collapses the selection to the single cell (l, c), so the paste lays the block
                // out from that corner.
                SelecionarIntervalo(l, c, l, c);
                ColarRecorte(r, ModoColar.Tudo, false, false);
                ApagarFormigas();
            }
            catch (Exception ex) { MessageBox.Show("Não consegui colar: " + ex.Message, "Planilha"); }
        }

        /// <summary>
        /// The internal format may arrive as a MemoryStream of UTF-8 bytes, with trailing NUL
        /// characters trimmed off, or as a string. Any failure to read or deserialize gives null
        /// rather than an exception.
        /// </summary>
        private static BrinoNor.PlanilhaOnline.Recorte? LerInterno(IDataObject d)
        {
            try
            {
                if (!d.GetDataPresent(FormatoInterno)) return null;
                var o = d.GetData(FormatoInterno);
                string? json = o is MemoryStream m ? System.Text.Encoding.UTF8.GetString(m.ToArray()).TrimEnd('\0')
                    : o is string s ? s : null;
                return json is null ? null : System.Text.Json.JsonSerializer.Deserialize<BrinoNor.PlanilhaOnline.Recorte>(json);
            }
            catch { return null; }
        }

        // Texto de fora: células separadas por tab, linhas por quebra, aspas quando precisar.
        internal static List<List<string>> LerTsv(string txt)
        {
            // Parses tab-separated text: 'a<TAB>"b""c"' then CRLF then 'd' gives [[a, b"c], [d]].
            // A quote opens a quoted field only at the start of a field, and inside one a doubled
            // quote stands for a single quote.
            var linhas = new List<List<string>>(); var celulas = new List<string>(); var sb = new StringBuilder();
            bool aspas = false;
            for (int i = 0; i < txt.Length; i++)
            {
                char ch = txt[i];
                if (aspas)
                {
                    if (ch == '"' && i + 1 < txt.Length && txt[i + 1] == '"') { sb.Append('"'); i++; }
                    else if (ch == '"') aspas = false;
                    else sb.Append(ch);
                }
                else if (ch == '"' && sb.Length == 0) aspas = true;
                else if (ch == '\t') { celulas.Add(sb.ToString()); sb.Clear(); }
                else if (ch == '\r') continue;
                else if (ch == '\n') { celulas.Add(sb.ToString()); sb.Clear(); linhas.Add(celulas); celulas = new(); }
                else sb.Append(ch);
            }
            // Text ending in a newline does not gain an extra empty row, because the last row is
            // added only if something is pending.
            if (sb.Length > 0 || celulas.Count > 0) { celulas.Add(sb.ToString()); linhas.Add(celulas); }
            return linhas;
        }



        public void PreencherAbaixo() => Preencher(true);
        public void PreencherDireita() => Preencher(false);

        private void Preencher(bool abaixo)
        {
            ConfirmarSeEditando();
            var (l0, c0, l1, c1) = LimitarAoUsado(this.Selecao, false);
            (int, int, int, int) origEfetiva, destino;
            // With a single row (or column) selected, the row above (or the column to the left)
            // becomes the source and joins the destination. Example: selected row 5, columns 2 to
            // 3 gives source (4,2,4,3) and destination (4,2,5,3).
            if (abaixo ? l1 == l0 : c1 == c0)
            { // uma linha (ou coluna) só: repete a de cima (ou a da esquerda)
                // At row 0 (or column 0) there is nothing to copy from, so the fill does nothing.
                if (abaixo ? l0 == 0 : c0 == 0) return;
                origEfetiva = abaixo ? (l0 - 1, c0, l0 - 1, c1) : (l0, c0 - 1, l1, c0 - 1);
                destino = abaixo ? (l0 - 1, c0, l1, c1) : (l0, c0 - 1, l1, c1);
            }
            else
            {
                // With several rows selected, the first row (or column) is the source and is
                // repeated over the whole selection.
                origEfetiva = abaixo ? (l0, c0, l0, c1) : (l0, c0, l1, c0);
                destino = (l0, c0, l1, c1);
            }
            // The rules from before the fill are kept, so switching modes later can restore them.
            var antesReg = this.Folha.Impressao.Condicionais;
            bool novo = PreencherNoModo(origEfetiva, destino, false, false, ModoPreencher.Tudo);
            MostrarOpcoesPreencher(new(origEfetiva, destino, false, false, antesReg, ModoPreencher.Tudo, novo));
        }

        // ---------------- Opções de colagem ----------------
        private void MostrarOpcoesColar(BrinoNor.PlanilhaOnline.GradeFolha.UltimaColagem u)
        {
            // Each item keeps its mode in Tag; a click re-pastes in that mode and keeps the
            // current transpose choice.
            void Op(string texto, ModoColar modo)
            {
                var it = new ToolStripMenuItem(texto) { Tag = modo };
                it.Click += (_, _) => { if (ultimaColagem is { } a) TrocarColagem(modo, a.Transpor); };
                menuOpcoesColar!.Items.Add(it);
            }
            // Must run before ultimaColagem is set, because EsconderOpcoesPreencher also calls
            // EsconderOpcoesColar, which clears ultimaColagem.
            this.EsconderOpcoesPreencher();
            ultimaColagem = u;      // sempre a colagem mais nova
            // The button and its menu are built on first use and then reused; later pastes only
            // resize and move the button.
            if (btOpcoesColar is null)
            {
                btOpcoesColar = new Button { FlatStyle = FlatStyle.Flat, BackColor = Color.White, Cursor = Cursors.Hand, TabStop = false, Visible = false, Image = IconesFolha.Icone("clipboard-paste", Px(14), Color.FromArgb(50, 60, 75)!), ImageAlign = ContentAlignment.MiddleCenter };
                btOpcoesColar.FlatAppearance.BorderColor = Color.FromArgb(150, 160, 175);
                btOpcoesColar.FlatAppearance.MouseOverBackColor = Color.FromArgb(225, 236, 255);
                new ToolTip().SetToolTip(btOpcoesColar, "Opções de colagem: tudo, só os valores, só as fórmulas, só a formatação, formatação condicional ou transposto");
                this.menuOpcoesColar = new ContextMenuStrip { Font = new Font("Segoe UI", 9.5f) };
                Op("Colar tudo (conteúdo, visual e formatação condicional)", ModoColar.Tudo);
                Op("Só os valores (a fórmula vira o resultado)", ModoColar.Valores);
                Op("Só as fórmulas (sem o visual)", ModoColar.Formulas);
                Op("Só a formatação (cores, bordas e formatação condicional)", ModoColar.Formatos);
                Op("Só a formatação condicional", ModoColar.SoCondicional);
                menuOpcoesColar.Items.Add(new ToolStripSeparator());
                var tt = new ToolStripMenuItem("Transpor (linhas viram colunas)") { Tag = "transpor" };
                // The transpose item flips transpose and keeps the current mode.
                tt.Click += (_, _) => { if (ultimaColagem is { } a) TrocarColagem(a.Modo, !a.Transpor); };
                menuOpcoesColar.Items.Add(tt);
                menuOpcoesColar.Opening += MenuOpcoesColarAbrindo;
                IconesMenuFolha.Aplicar(menuOpcoesColar.Items, IconesFolha.Px(this.DeviceDpi, 16), Color.FromArgb(50, 60, 75)!);
                btOpcoesColar.Click += (_, _) => menuOpcoesColar.Show(btOpcoesColar, new Point(0, btOpcoesColar.Height));
                Controls.Add(btOpcoesColar);
            }
            // Size is set again on every call, through the DPI scaling of Px.
            btOpcoesColar.Size = new Size(Px(26), Px(20));
            this.PosicionarOpcoesColar(null, null);
        }

        // O botão fica junto ao canto inferior direito do bloco colado, dentro da área visível.
        private void PosicionarOpcoesColar(List<Faixa>? cols, List<Faixa>? rows)
        {
            if (btOpcoesColar is null) return;
            // Hidden when no paste is remembered or when RetanguloCelula gives no rectangle for
            // the destination's bottom-right cell.
            if (ultimaColagem is not { } u || RetanguloCelula(u.Destino.Item3, u.Destino.Item4, cols, rows) is not { } r)
            { if (btOpcoesColar.Visible) btOpcoesColar.Visible = false; return; }
            // Placed just past the block's bottom-right corner but clamped, so the button stays
            // inside AreaDireita and AreaBaixo.
            var p = new Point(Math.Min(r.Right + Px(2), AreaDireita - btOpcoesColar.Width),
                Math.Min(r.Bottom + Px(2), AreaBaixo - btOpcoesColar.Height));
            // Location and visibility are only assigned when they change, so repeated calls do not
            // move or reorder the control.
            if (btOpcoesColar.Location != p) btOpcoesColar.Location = p;
            if (!btOpcoesColar.Visible) { btOpcoesColar.Visible = true; btOpcoesColar.BringToFront(); }
        }

        private void EsconderOpcoesColar()
        {
            if (ultimaColagem is null) return;
            ultimaColagem = null;
            if (btOpcoesColar is not null) btOpcoesColar.Visible = false;
        }

        private void TrocarColagem(ModoColar modo, bool transpor)
        {
            // Choosing the mode and transpose already in place does nothing.
            if (ultimaColagem is not { } u || (u.Modo == modo && u.Transpor == transpor)) return;
            // A refused mode shows its notice and leaves the earlier paste in place.
            if (modo == ModoColar.SoCondicional && (u.R.Ls != null || u.R.Cs != null)) { ColarRecorte(u.R, modo, transpor); return; }
            // Undoes the earlier paste only if it added an undo entry; clearing redo stops that
            // undone paste from coming back.
            if (u.Registrou) { Desfazer(); pilhaRefazer.Clear(); }
            SelecionarIntervalo(u.Sel.Item1, u.Sel.Item2, u.Sel.Item3, u.Sel.Item4);    // volta à seleção original
            // mostrarOpcoes is true, so the button comes back with a new UltimaColagem for the new
            // mode.
            ColarRecorte(u.R, modo, transpor, true);
            this.Focus();
        }
        /// <summary>
        /// Raised with the rule list from before a fill, when switching fill modes needs those
        /// rules back.
        /// </summary>
        public event Action<RegraCondicional[]>? RegrasRestauradas;

        // ---------------- Opções do preenchimento ----------------
        private bool PreencherNoModo((int l0, int c0, int l1, int c1) o, (int l0, int c0, int l1, int c1) d, bool arrasto, bool ctrl, ModoPreencher modo)
        {
            // Modulo that is never negative: Mod(-1, 3) is 2 where -1 % 3 is -1.
            static int Mod(int a, int m) => ((a % m) + m) % m;
            int oh = o.l1 - o.l0 + 1, ow = o.c1 - o.c0 + 1;
            var destinos = new List<(int l, int c, string entrada, EstiloCelula est)>();
            // A drag fill takes its values from Preenchimento.Calcular; any other fill tiles the
            // source over the destination.
            if (arrasto) destinos = Preenchimento.Calcular(this.Folha, o, d, ctrl);
            else for (int l = d.l0; l <= d.l1; l++) for (int c = d.c0; c <= d.c1; c++)
                    if (l < o.l0 || l > o.l1 || c < o.c0 || c > o.c1)
                    {
                        // Tiling example: source rows 3 to 4 (oh = 2) and destination row 7 give
                        // sl = 3 + Mod(4, 2) = 3.
                        int sl = o.l0 + Mod(l - o.l0, oh), sc = o.c0 + Mod(c - o.c0, ow);
                        var orig = this.Folha.Celula(sl, sc);
                        var ent = orig?.Entrada ?? "";
                        // A formula's references are shifted by the offset from its source cell;
                        // an entry of "=" alone is copied as it is.
                        if (ent.Length > 1 && ent[0] == '=') ent = '=' + MotorFormulas.Deslocar(ent[1..], l - sl, c - sc);
                        destinos.Add((l, c, ent, orig?.Estilo ?? EstiloCelula.Padrao));
                    }
            var muds = new List<MudancaCelula>();
            foreach (var (l, c, fEnt, fEst) in destinos)
            {
                var atual = this.Folha.Celula(l, c); var atualEnt = atual?.Entrada ?? ""; var atualEst = atual?.Estilo ?? EstiloCelula.Padrao;
                // SoFormato keeps the current entry and SoValores keeps the current style, so each
                // mode changes only its own part.
                string novoEnt = modo == ModoPreencher.SoFormato ? atualEnt : fEnt;
                var novoEst = modo == ModoPreencher.SoValores ? atualEst : fEst;
                // Only real differences become changes, so a fill that changes nothing records no
                // undo entry and the method returns false.
                if (novoEnt != atualEnt || novoEst != atualEst) muds.Add(new MudancaCelula(l, c, atualEnt, atualEst, novoEnt, novoEst));
            }
            this.AplicarLocal(muds, true);
            // Rules travel with the style unless the mode is values-only.
            if (modo != ModoPreencher.SoValores) LevarRegras(o, d, (o.l0, o.c0));   // estilo e regra de estilo
            return muds.Count > 0;
        }

        private void MostrarOpcoesPreencher(BrinoNor.PlanilhaOnline.GradeFolha.UltimoPreenchimento u)
        {
            void Op(string texto, ModoPreencher modo)
            {
                var it = new ToolStripMenuItem(texto) { Tag = modo };
                it.Click += (_, _) => TrocarModoPreencher(modo);
                menuOpcoesPreen!.Items.Add(it);
            }
            // Only one options button shows at a time: showing the fill button clears the paste
            // one.
            this.EsconderOpcoesColar();
            ultimoPreen = u;
            if (this.btOpcoesPreen is null)
            {
                this.btOpcoesPreen = new Button { FlatStyle = FlatStyle.Flat, BackColor = Color.White, Cursor = Cursors.Hand, TabStop = false, Visible = false, Image = IconesFolha.Icone("clipboard-paste", Px(14), Color.FromArgb(50, 60, 75)!), ImageAlign = ContentAlignment.MiddleCenter };
                this.btOpcoesPreen.FlatAppearance.BorderColor = Color.FromArgb(150, 160, 175);
                this.btOpcoesPreen.FlatAppearance.MouseOverBackColor = Color.FromArgb(225, 236, 255);
                new ToolTip().SetToolTip(this.btOpcoesPreen, "Opções de preenchimento: copiar tudo, só a formatação ou só os valores");
                this.menuOpcoesPreen = new ContextMenuStrip { Font = new Font("Segoe UI", 9.5f) };
                Op("Copiar tudo (valor, visual e formatação condicional)", ModoPreencher.Tudo);
                Op("Só a formatação (cores, bordas e formatação condicional)", ModoPreencher.SoFormato);
                Op("Só os valores (sem mudar o visual)", ModoPreencher.SoValores);
                // On opening, the menu ticks the item whose Tag matches the current fill mode.
                this.menuOpcoesPreen.Opening += (_, _) =>
                {
                    foreach (ToolStripMenuItem t in this.menuOpcoesPreen.Items.OfType<ToolStripMenuItem>())
                        t.Checked = this.ultimoPreen?.Modo == (ModoPreencher)t.Tag!;
                };
                IconesMenuFolha.Aplicar(this.menuOpcoesPreen.Items, IconesFolha.Px(this.DeviceDpi, 16), Color.FromArgb(50, 60, 75)!);
                this.btOpcoesPreen.Click += (_, _) => this.menuOpcoesPreen.Show(this.btOpcoesPreen, new Point(0, this.btOpcoesPreen.Height));
                this.Controls.Add(this.btOpcoesPreen);
            }
            this.btOpcoesPreen.Size = new Size(Px(26), Px(20));
            this.PosicionarOpcoesPreencher(null, null);
        }

        private void PosicionarOpcoesPreencher(List<Faixa>? cols, List<Faixa>? rows)
        {
            if (btOpcoesPreen is null) return;
            if (ultimoPreen is not { } u || RetanguloCelula(u.D.Item3, u.D.Item4, cols, rows) is not { } r)
            { if (btOpcoesPreen.Visible) btOpcoesPreen.Visible = false; return; }
            var p = new Point(Math.Min(r.Right + Px(2), AreaDireita - btOpcoesPreen.Width), Math.Min(r.Bottom + Px(2), AreaBaixo - btOpcoesPreen.Height));
            if (btOpcoesPreen.Location != p) btOpcoesPreen.Location = p;
            if (!btOpcoesPreen.Visible) { btOpcoesPreen.Visible = true; btOpcoesPreen.BringToFront(); }
        }

        private void EsconderOpcoesPreencher()
        {
            EsconderOpcoesColar();
            if (ultimoPreen is null) return;
            ultimoPreen = null;
            if (btOpcoesPreen is not null) btOpcoesPreen.Visible = false;
        }

        private void TrocarModoPreencher(ModoPreencher modo)
        {
            if (ultimoPreen is not { } u || u.Modo == modo) return;
            if (u.Registrou) Desfazer();                                        // tira o que o modo antigo entregou
            // The rules are compared by reference; if the earlier fill replaced the list,
            // listeners get the saved list back before the new fill runs.
            if (this.Folha.Impressao.Condicionais != u.RegrasAntes) RegrasRestauradas?.Invoke(u.RegrasAntes);
            bool novo = PreencherNoModo(u.O, u.D, u.Arrasto, u.Ctrl, modo);
            // Records the new mode and whether this fill added an undo entry, so the next switch
            // knows whether to undo.
            ultimoPreen = u with { Modo = modo, Registrou = novo };
            SelecionarIntervalo(u.D.Item1, u.D.Item2, u.D.Item3, u.D.Item4);
            PosicionarOpcoesPreencher(null, null);
            this.Focus();
        }

        /// <summary>
        /// Clears the flag bit and its counterpart bit * 16, then sets one of them when ligar is
        /// true. Example: b = 1, bit = 1, ligar and grossa give (1 &amp; ~17) | 16 = 16; with ligar
        /// false both bits end up clear.
        /// </summary>
        internal static int Grossura(int b, int bit, bool ligar, bool grossa)
            => (b & ~(bit | bit * 16)) | (ligar ? (grossa ? bit * 16 : bit) : 0);
    }
}
