using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.PlanilhaOnline
{
    /// <summary>
    /// Grade desenhada à mão, no estilo do Sheets: as células são pintadas, sem nenhum
    /// controle por célula. Toda medida de largura/altura passa por <c>Px</c> (DPI).
    /// </summary>
    internal sealed partial class GradeFolha : Control
    {
        /// <summary>Quadradinho da alça no canto inferior direito da seleção, na tela.</summary>
        /// <returns>null se está editando, se a seleção é uma faixa inteira ou se o canto não está na tela.</returns>
        private Rectangle? Alca(System.Collections.Generic.List<Faixa> cols, System.Collections.Generic.List<Faixa> rows)
        {
            if (editando) { return null; }

            (int, int, int, int) sel = Selecao; int line = sel.Item3, col = sel.Item4;
            // Row 99999 or column 701 as the far corner means a whole row or column is selected,
            // and then there is no single cell to hang the handle on.
            if (line == 99999 || col == 701) { return null; } // seleção inteira não tem "último preenchido"
            int indCol = cols.FindIndex(x => x.I == col), indLin = rows.FindIndex(x => x.I == line);
            if (indCol < 0 || indLin < 0) { return null; }

            // The handle is at least 4 px wide and centered 2 px in from the cell's bottom-right
            // corner, over the grid line.
            int t = Math.Max(4, Px(5));
            int x2 = cols[indCol].Fim - 2;
            int y2 = rows[indLin].Fim - 2;
            return new Rectangle(x2 - t / 2, y2 - t / 2, t, t);
        }

        /// <summary>A que quebra pertence esta linha de borda, e em que ponto (linha no fim/início mostrada).</summary>
        private (char eixo, int bound, TipoLinhaQuebra tipo)? LinhaDeQuebraEm(
            Point p, System.Collections.Generic.List<Faixa> cols, System.Collections.Generic.List<Faixa> rows)
        {
            VistaQuebras v = quebrasNaTela;
            if (v == null || editando || p.X < CabLargura || p.Y < CabAltura) { return null; }
            int t = Px(4);
            foreach (Faixa r in rows)
            {
                // The bottom edge of the last page row (L2) moves the end; it returns L2 + 1 so
                // the bound is exclusive. The first entry of Linhas is skipped because it is the
                // start of the area, not a break between pages.
                if (r.I == v.L2 && Math.Abs(p.Y - (r.Fim - 1)) <= t) { return ('L', v.L2 + 1, TipoLinhaQuebra.Fim); }
                if (Math.Abs(p.Y - (r.Pos - 1)) <= t)
                {
                    if (v.Linhas.Skip(1).Contains(r.I)) { return ('L', r.I, TipoLinhaQuebra.Quebra); }
                    // The top edge of the first row can move the start, except at row 0, which has
                    // nothing above it to give up.
                    if (r.I == v.L1 && r.I > 0) { return ('L', r.I, TipoLinhaQuebra.Inicio); }
                }
            }
            foreach (Faixa c in cols)
            {
                if (c.I == v.C2 && Math.Abs(p.X - (c.Fim - 1)) <= t) { return ('C', v.C2 + 1, TipoLinhaQuebra.Fim); }
                if (Math.Abs(p.X - (c.Pos - 1)) <= t)
                {
                    if (v.Colunas.Skip(1).Contains(c.I)) { return ('C', c.I, TipoLinhaQuebra.Quebra); }
                    if (c.I == v.C1 && c.I > 0) { return ('C', c.I, TipoLinhaQuebra.Inicio); }
                }
            }
            return null;
        }

        /// <summary>Arrastar a borda: onde, entre os índices visíveis, a quebra ficaria.</summary>
        private void EstenderQuebra(Point p, System.Collections.Generic.List<Faixa> cols, System.Collections.Generic.List<Faixa> rows)
        {
            (int l, int c, bool ok) = Acertar(p, cols, rows);
            if (!ok) { return; }
            if (quebraArrasto.Item1 == 'L')
            {
                int k = rows.FindIndex(x => x.I == l);
                if (k < 0) { return; }
                // The upper half of a row puts the break before it and the lower half puts it
                // after it, so the boundary snaps to the closest edge.
                quebraPara = p.Y < rows[k].Pos + rows[k].Tam / 2 ? l : l + 1;
            }
            else
            {
                int k = cols.FindIndex(x => x.I == c);
                if (k < 0) { return; }
                quebraPara = p.X < cols[k].Pos + cols[k].Tam / 2 ? c : c + 1;
            }
            // Keeps the break from going below index 0.
            quebraPara = Math.Max(0, quebraPara);
        }

        private bool NaAlca(Point p, System.Collections.Generic.List<Faixa> cols, System.Collections.Generic.List<Faixa> rows)
        {
            Rectangle? a = Alca(cols, rows);
            // The hit area is 3 px larger on each side than the drawn square, so the small handle
            // is easy to grab.
            return a.HasValue && Rectangle.Inflate(a.Value, Px(3), Px(3)).Contains(p);
        }

        /// <summary>Contorno tracejado do preenchimento e, ao lado do cursor, o aviso de onde o valor veio.</summary>
        private void DesenharPreviaPreencher(Graphics g, System.Collections.Generic.List<Faixa> cols, System.Collections.Generic.List<Faixa> rows)
        {
            (int l1, int c1, int l2, int c2) = preenDestino;
            List<Faixa> kc = cols.Where(x => x.I >= c1 && x.I <= c2).ToList();
            List<Faixa> kr = rows.Where(x => x.I >= l1 && x.I <= l2).ToList();
            if (kc.Count > 0 && kr.Count > 0)
            {
                Rectangle caixa = Rectangle.FromLTRB(kc.Min(x => x.Pos), kr.Min(x => x.Pos),
                    kc.Max(x => x.Fim), kr.Max(x => x.Fim));
                using (Pen pd = new Pen(Color.FromArgb(90, 90, 90), Px(2)) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                {
                    // Subtracting 2 keeps the 2 px dashed pen inside the box, so its right and
                    // bottom edges are not cut off.
                    g.DrawRectangle(pd, caixa.X, caixa.Y, caixa.Width - 2, caixa.Height - 2);
                }
            }

            if (previaPreencher.Length == 0)
            {
                return;
            }
            Size tam = TextRenderer.MeasureText(previaPreencher, fonteCabecalho);
            Rectangle r = new Rectangle(ultimoMouse.X + Px(14), ultimoMouse.Y + Px(14), tam.Width + Px(10), tam.Height + Px(6));
            // The tooltip flips to the other side of the cursor when it would go past the right or
            // bottom edge.
            if (r.Right > AreaDireita) { r.X = ultimoMouse.X - r.Width - Px(6); }
            if (r.Bottom > AreaBaixo) { r.Y = ultimoMouse.Y - r.Height - Px(6); }
            using (SolidBrush bg = new SolidBrush(Color.FromArgb(255, 255, 225)))
            {
                g.FillRectangle(bg, r);
                g.DrawRectangle(Pens.Gray, r);
                // Sobre fundo claro a cor de seleção sumia: aqui é a cor de texto comum.
                TextRenderer.DrawText(g, previaPreencher, fonteCabecalho, r, Color.Black,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
            }
        }

        /// <summary>Cabeçalhos com o A/B/C e o 1/2/3, pintados em cima da rolagem.</summary>
        private void DesenharCabecalhos(Graphics g, System.Collections.Generic.List<Faixa> cols, System.Collections.Generic.List<Faixa> rows, int dir, int baixo)
        {
            int cabAltura = CabAltura;
            int cabLargura = CabLargura;
            (int line, int col, int maxLine, int maxCol) = Selecao;
            using (SolidBrush br = new SolidBrush(CorCabecalho))
            using (SolidBrush brSel = new SolidBrush(CorCabecalhoSel))
            using (Pen pen = new Pen(Color.FromArgb(200, 200, 200)))
            using (Pen penCongelado = new Pen(CorCongelado, Px(2)))
            {
                g.FillRectangle(br, 0, 0, dir, cabAltura);
                g.FillRectangle(br, 0, 0, cabLargura, baixo);
                TextFormatFlags captionAlign = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding;
                foreach (Faixa f in cols)
                {
                    Rectangle r = new Rectangle(f.Pos, 0, f.Tam, cabAltura);
                    bool sel = (f.I >= col && f.I <= maxCol) || outrasSelecoes.Any(o => f.I >= o.Item2 && f.I <= o.Item4);
                    if (sel) { g.FillRectangle(brSel, r); }
                    TextRenderer.DrawText(g, Folha.NomeColuna(f.I), fonteCabecalho, r, sel ? CorSelecao : CorTextoCab, captionAlign);
                    g.DrawLine(pen, f.Fim - 1, 0, f.Fim - 1, cabAltura);
                }
                foreach (Faixa f in rows)
                {
                    Rectangle r = new Rectangle(0, f.Pos, cabLargura, f.Tam);
                    bool sel = (f.I >= line && f.I <= maxLine) || outrasSelecoes.Any(o => f.I >= o.Item1 && f.I <= o.Item3);
                    if (sel) { g.FillRectangle(brSel, r); }
                    TextRenderer.DrawText(g, (f.I + 1).ToString(), fonteCabecalho, r, sel ? CorSelecao : CorTextoCab, captionAlign);
                    g.DrawLine(pen, 0, f.Fim - 1, cabLargura, f.Fim - 1);
                }
                g.DrawLine(pen, 0, cabAltura - 1, dir, cabAltura - 1);
                g.DrawLine(pen, cabLargura - 1, 0, cabLargura - 1, baixo);
                // Linhas/colunas ocultas: um risco discreto nos cabeçalhos mostra onde elas
                // ficam. Dois traços, dos dois lados da divisa, como o Excel.
                using (Pen bPen = new Pen(CorOculta, Math.Max(1, Px(1))))
                {
                    int d = Math.Max(2, Px(2));
                    foreach (Faixa c in cols)
                    {
                        // A hidden band is marked on the band after it, with two strokes d px to
                        // either side of the shared border.
                        if (c.I > 0 && Folha.ColunaOculta(c.I - 1))
                        {
                            g.DrawLine(bPen, c.Pos - 1 - d, 0, c.Pos - 1 - d, cabAltura - 1);
                            g.DrawLine(bPen, c.Pos - 1 + d - 1, 0, c.Pos - 1 + d - 1, cabAltura - 1);
                        }
                    }
                    foreach (Faixa r in rows)
                    {
                        if (r.I > 0 && Folha.LinhaOculta(r.I - 1))
                        {
                            g.DrawLine(bPen, 0, r.Pos - 1 - d, cabLargura - 1, r.Pos - 1 - d);
                            g.DrawLine(bPen, 0, r.Pos - 1 + d - 1, cabLargura - 1, r.Pos - 1 + d - 1);
                        }
                    }
                }
                if (Folha.CongelarColunas > 0)
                {
                    // The thick frozen line goes on the far edge of the last frozen column, and is
                    // skipped when that column is not drawn or has zero size.
                    Faixa? c = cols.LastOrDefault(x => x.I == Folha.CongelarColunas - 1);
                    if (c.HasValue && c.Value.Tam > 0) { g.DrawLine(penCongelado, c.Value.Fim - 1, 0, c.Value.Fim - 1, baixo); }
                }
                if (Folha.CongelarLinhas > 0)
                {
                    Faixa? r = rows.LastOrDefault(x => x.I == Folha.CongelarLinhas - 1);
                    if (r.HasValue && r.Value.Tam > 0) { g.DrawLine(penCongelado, 0, r.Value.Fim - 1, dir, r.Value.Fim - 1); }
                }
            }
        }

        // ------------------------------------------------------------------
        // Animação de inserir/excluir linhas e colunas.
        // A folha já está no estado final quando começa; aqui só pintamos por cima
        // o brilho que apaga nas linhas/colunas inseridas e, se for exclusão, o vão
        // marcado no lugar de onde as linhas saíram. As faixas inseridas passam por
        // AnimTam para abrirem, e o vão da exclusão por VaoAnim para fechar — e com
        // isso o resto da planilha desliza junto, sem lógica extra.
        // ------------------------------------------------------------------
        private int AnimTam(char eixo, int i, int tam)
        {
            AnimEstrutura a = anim;
            if (a != null && a.Qtd > 0 && a.Eixo == eixo && i >= a.Pos && i < a.Pos + a.Qtd)
            {
                // During an insert, the new bands grow with Abre. Math.Max keeps them at least 1
                // px, so a band never reaches width 0 and drops out of hit testing. A 21 px row at
                // Abre 0.5 is drawn as 11 px.
                return Math.Max(1, (int)Math.Round((double)(tam * a.Abre)));
            }
            return tam;
        }

        /// <summary>Exclusão (quantidade negativa): o vão que ainda resta aberto neste eixo, em pixels.</summary>
        private int VaoAnim(char eixo)
        {
            AnimEstrutura a = anim;
            // Only deletes, which have a negative Qtd, on the same axis leave a gap; an insert or
            // the other axis gets 0.
            if (a == null || a.Qtd >= 0 || a.Eixo != eixo)
            {
                return 0;
            }
            // During a delete the gap shrinks as Abre rises: VaoPx 60 at Abre 0.25 leaves 45 px
            // still open.
            return (int)Math.Round((double)(a.VaoPx * (1f - a.Abre)));
        }

        private void IniciarAnimacao(char eixo, int pos, int qtd, int vaoPx)
        {
            anim = new AnimEstrutura { Eixo = eixo, Pos = pos, Qtd = qtd, VaoPx = vaoPx };
            timerAnim.Start();
            Invalidate();
        }

        private void DesenharAnimacao(Graphics g, System.Collections.Generic.List<Faixa> cols, System.Collections.Generic.List<Faixa> rows, int dir, int baixo)
        {
            AnimEstrutura a = anim;
            if (a == null)
            {
                return;
            }
            float brilho = a.Brilho;
            if (a.Qtd > 0)
            {
                // Inserção: as faixas novas brilham em azul e vão apagando.
                using (SolidBrush br = new SolidBrush(Color.FromArgb((int)(120f * brilho), 37, 99, 235)))
                {
                    if (a.Eixo == 'L')
                    {
                        foreach (Faixa f in rows.Where(x => x.I >= a.Pos && x.I < a.Pos + a.Qtd))
                        {
                            g.FillRectangle(br, CabLargura, f.Pos, dir - CabLargura, f.Tam);
                        }
                        // An insert paints only the new bands and returns, so the delete gap below
                        // is never drawn on top.
                        return;
                    }
                    foreach (Faixa f in cols.Where(x => x.I >= a.Pos && x.I < a.Pos + a.Qtd))
                    {
                        g.FillRectangle(br, f.Pos, CabAltura, f.Tam, baixo - CabAltura);
                    }
                    return;
                }
            }
            if (animVao.IsEmpty)
            {
                return;
            }
            // Exclusão: o vão de onde as faixas saíram, em vermelho, com um traço na divisa.
            using (SolidBrush br = new SolidBrush(Color.FromArgb((int)(150f * Math.Min(1f, brilho * 1.4f)), 220, 38, 38)))
            using (Pen pen = new Pen(Color.FromArgb((int)(220f * Math.Min(1f, brilho * 1.4f)), 220, 38, 38), Math.Max(2, Px(2))))
            {
                if (a.Eixo == 'L')
                {
                    g.FillRectangle(br, CabLargura, animVao.Y, dir - CabLargura, animVao.Height);
                    g.DrawLine(pen, CabLargura, animVao.Y, dir, animVao.Y);
                    return;
                }
                g.FillRectangle(br, animVao.X, CabAltura, animVao.Width, baixo - CabAltura);
                g.DrawLine(pen, animVao.X, CabAltura, animVao.X, baixo);
            }
        }

        /// <summary>Seleção entre a célula atual e a âncora: (linha1, coluna1, linha2, coluna2).</summary>
        public (int l1, int c1, int l2, int c2) Selecao
        {
            get
            {
                return (Math.Min(LinhaAtual, ancL), Math.Min(ColunaAtual, ancC), Math.Max(LinhaAtual, ancL), Math.Max(ColunaAtual, ancC));
            }
        }

        // Retângulo enorme = faixa inteira: mede as células usadas, não 100 mil.
        public IEnumerable<(int l, int c)> CelulasSelecionadas()
        {
            // With no other ranges marked, no duplicate check is needed, so cells stream straight
            // from the current range.
            if (outrasSelecoes.Count == 0)
            {
                foreach ((int l, int c) c in CelulasDaFaixa(Selecao))
                {
                    yield return c;
                }
                yield break;
            }

            // Faixas marcadas fora da atual (Ctrl-clique): todas contam, sem repetição.
            System.Collections.Generic.HashSet<long> vistas = new System.Collections.Generic.HashSet<long>();
            // The current selection is added to the other marked ranges; the HashSet of cell keys
            // stops overlapping ranges from giving the same cell twice.
            List<(int l1, int c1, int l2, int c2)> faixas = outrasSelecoes.Append(Selecao).ToList();
            foreach ((int l1, int c1, int l2, int c2) f in faixas)
            {
                foreach ((int l, int c) cel in CelulasDaFaixa(f))
                {
                    if (vistas.Add(Folha.Chave(cel.l, cel.c))) { yield return cel; }
                }
            }
        }

        private IEnumerable<(int l, int c)> CelulasDaFaixa((int l1, int c1, int l2, int c2) faixa)
        {
            (int l1, int c1, int l2, int c2) = LimitarAoUsado(faixa, true);
            for (int l = l1; l <= l2; l++)
            {
                for (int c = c1; c <= c2; c++)
                {
                    yield return (l, c);
                }
            }
        }

        /// <summary>A célula está dentro de outra faixa marcada (não a da seleção atual)?</summary>
        private bool EmOutraFaixa(int l, int c)
        {
            return outrasSelecoes.Any(f => l >= f.Item1 && l <= f.Item3 && c >= f.Item2 && c <= f.Item4);
        }

        // Faixa inteira (linha 99999 / coluna 701): vai só até o usado (e até o visível,
        // se pedido), nunca antes da própria célula inicial. E, no total, nunca mais
        // de 300 mil células.
        private (int l1, int c1, int l2, int c2) LimitarAoUsado((int l1, int c1, int l2, int c2) s, bool incluirVisivel)
        {
            (int l1, int c1, int l2, int c2) = s;
            (int l, int c) = Folha.Usado();
            if (l2 == 99999)
            {
                List<Faixa> visiveis = incluirVisivel ? Linhas() : new List<Faixa>();
                // The end of an entire-row range becomes the last used row, or the row just past
                // the last visible one when that is asked for, minus one, and never less than l1.
                // With 40 used rows and row 59 the last one shown, l2 = max(40, 60) - 1 = 59.
                l2 = Math.Max(l1, Math.Max(l, visiveis.Count > 0 ? visiveis[visiveis.Count - 1].I + 1 : 0) - 1);
            }
            if (c2 == 701)
            {
                List<Faixa> visiveis = incluirVisivel ? Colunas() : new List<Faixa>();
                // Same rule for columns: the end of an entire-column range is the last used or
                // visible column, never before c1.
                c2 = Math.Max(c1, Math.Max(c, visiveis.Count > 0 ? visiveis[visiveis.Count - 1].I + 1 : 0) - 1);
            }
            long tam = (long)(c2 - c1 + 1);
            if ((long)(l2 - l1 + 1) * tam > 300000L)
            {
                // The row count is cut so rows × columns stays within 300 000; with 700 columns
                // that gives 300000/700 = 428, so l2 = l1 + 427. At least one row is always kept,
                // even when a single row is already wider than the cap.
                l2 = l1 + (int)Math.Max(0L, 300000L / tam - 1);
            }
            return (l1, c1, l2, c2);
        }

        private void Selecionar(int l, int c, bool estender)
        {
            // A plain click drops the other marked ranges, unless manterOutras keeps them, as with
            // Ctrl-click.
            if (!estender && !manterOutras)
            {
                outrasSelecoes.Clear();
            }
            (int l, int c) ok = ForaDasOcultas(Math.Clamp(l, 0, 99999), Math.Clamp(c, 0, 701));
            LinhaAtual = ok.l;
            ColunaAtual = ok.c;
            // Extending a selection keeps the anchor, so Selecao covers from the anchor to the new
            // cell.
            if (!estender)
            {
                ancL = LinhaAtual;
                ancC = ColunaAtual;
            }
            GarantirVisivel(LinhaAtual, ColunaAtual);
            Invalidate();
            SelecaoMudou?.Invoke();
        }

        public void SelecionarIntervalo(int l1, int c1, int l2, int c2)
        {
            if (!manterOutras)
            {
                outrasSelecoes.Clear();
            }
            // The anchor takes the far corner and the current cell the near one, so Selecao gives
            // back l1..l2 and c1..c2 whatever their order.
            ancL = l2;
            ancC = c2;
            LinhaAtual = l1;
            ColunaAtual = c1;
            GarantirVisivel(l1, c1);
            Invalidate();
            SelecaoMudou?.Invoke();
        }

        /// <summary>Leva o cursor à célula: confirma a edição em curso, seleciona e devolve o foco à grade.</summary>
        public void IrPara(int l, int c)
        {
            ConfirmarSeEditando();
            Selecionar(l, c, false);
            Focus();
        }

        /// <summary>Seleciona a célula sob o ponteiro, a menos que ela já esteja na seleção ou em outra faixa marcada.</summary>
        public void SelecionarSeFora(Point p)
        {
            ConfirmarSeEditando();
            (int l, int c, bool ok) = Acertar(p);
            if (!ok || l < 0 || c < 0)
            {
                return;
            }
            (int l1, int c1, int l2, int c2) = Selecao;
            // Right-clicking inside any marked range keeps the selection as it is, so a context
            // action applies to all of it.
            if (l < l1 || l > l2 || c < c1 || c > c2)
            {
                if (!EmOutraFaixa(l, c))
                {
                    Selecionar(l, c, false);
                }
            }
            Focus();
        }

        /// <summary>Rola a grade até a célula ficar à vista; linhas e colunas congeladas não rolam.</summary>
        private void GarantirVisivel(int l, int c)
        {
            // Quem está sob o congelado fica no congelado; quem rola entra na rolagem.
            bool mudou = false;
            if (l >= Folha.CongelarLinhas)
            {
                if (l < topo)
                {
                    topo = l;
                    mudou = true;
                }
                else
                {
                    int disponivel = AreaBaixo - CabAltura - Enumerable.Sum(Enumerable.Range(0, Folha.CongelarLinhas), HV);
                    int acumulado = 0, novoTopo = l;
                    // Walks upward from the target row and adds heights until the scrolling area
                    // is full. The last row that still fits becomes the smallest top that keeps
                    // the row visible. Frozen rows are taken out of the space first because they
                    // never scroll.
                    for (int i = l; i >= Folha.CongelarLinhas; i--)
                    {
                        acumulado += HV(i);
                        if (acumulado > disponivel) { break; }
                        novoTopo = i;
                    }
                    // Only ever pushes the top down; a top that already shows the row is left
                    // alone, so moving within the screen does not scroll.
                    if (topo < novoTopo)
                    {
                        topo = novoTopo;
                        mudou = true;
                    }
                }
            }
            if (c >= Folha.CongelarColunas)
            {
                if (c < esq)
                {
                    esq = c;
                    mudou = true;
                }
                else
                {
                    int disponivel = AreaDireita - CabLargura - Enumerable.Sum(Enumerable.Range(0, Folha.CongelarColunas), WV);
                    int acumulado = 0, novoEsq = c;
                    // Same walk for columns, leftward from the target, using WV widths and the
                    // space left after frozen columns.
                    for (int i = c; i >= Folha.CongelarColunas; i--)
                    {
                        acumulado += WV(i);
                        if (acumulado > disponivel) { break; }
                        novoEsq = i;
                    }
                    if (esq < novoEsq)
                    {
                        esq = novoEsq;
                        mudou = true;
                    }
                }
            }
            if (mudou)
            {
                CrescerLimites();
                AtualizarBarras();
                // An edit box open during scrolling is moved so it stays over its cell.
                if (editando) { PosicionarEditor(); }
            }
        }

        private (int l, int c, bool ok) Acertar(Point p, System.Collections.Generic.List<Faixa> cols = null, System.Collections.Generic.List<Faixa> rows = null)
        {
            if (cols == null) { cols = Colunas(); }
            if (rows == null) { rows = Linhas(); }
            // The column is -1 over the row header. A point beyond the last drawn column counts as
            // that column, so dragging past the right edge still hits a cell. A zero-width band,
            // or nothing under the point, gives -2, which makes ok false.
            int c = p.X < CabLargura ? -1 : cols.FirstOrDefault(x => p.X >= x.Pos && p.X < x.Fim) is var k && k.Tam > 0 ? k.I
                : (cols.Count > 0 && p.X >= cols[cols.Count - 1].Fim ? cols[cols.Count - 1].I : -2);
            // Rows follow the same rule: -1 over the column header, the last row when below the
            // grid, and -2 when no sized row is under the point.
            int l = p.Y < CabAltura ? -1 : rows.FirstOrDefault(x => p.Y >= x.Pos && p.Y < x.Fim) is var r && r.Tam > 0 ? r.I
                : (rows.Count > 0 && p.Y >= rows[rows.Count - 1].Fim ? rows[rows.Count - 1].I : -2);
            return (l, c, c != -2 && l != -2);
        }

        /// <summary>A célula sob o ponteiro: -1 sobre o cabeçalho; ok falso se o ponteiro não está sobre nenhuma célula.</summary>
        public (int l, int c, bool ok) OndeEsta(Point p)
        {
            return Acertar(p);
        }

        /// <summary>Colunas inteiras selecionadas (todas as linhas, mas não todas as colunas).</summary>
        public bool ColunasInteiras
        {
            get
            {
                (int l1, int c1, int l2, int c2) = Selecao;
                // Whole columns means every row is selected but not every column; when all cells
                // are selected, neither this nor LinhasInteiras is true.
                return l1 == 0 && l2 == 99999 && c2 != 701;
            }
        }

        /// <summary>Linhas inteiras selecionadas (todas as colunas, mas não todas as linhas).</summary>
        public bool LinhasInteiras
        {
            get
            {
                (int l1, int c1, int l2, int c2) = Selecao;
                return c1 == 0 && c2 == 701 && l2 != 99999;
            }
        }

        /// <summary>Mouse em cima da beirada divisória de uma coluna no cabeçalho → número da coluna à esquerda; senão -1.</summary>
        private int BordaColuna(Point p, System.Collections.Generic.List<Faixa> cols)
        {
            if (p.Y >= CabAltura) { return -1; }
            int t = Px(4);
            foreach (Faixa f in cols)
            {
                // The match is against the band's end edge, so the index returned is the band to
                // the left, the one that a resize drag changes.
                if (Math.Abs(p.X - f.Fim) <= t) { return f.I; }
            }
            return -1;
        }

        /// <summary>Mouse em cima da beirada divisória de uma linha no cabeçalho → número da linha acima; senão -1.</summary>
        private int BordaLinha(Point p, System.Collections.Generic.List<Faixa> rows)
        {
            if (p.X >= CabLargura) { return -1; }
            int t = Px(3);
            foreach (Faixa f in rows)
            {
                if (Math.Abs(p.Y - f.Fim) <= t) { return f.I; }
            }
            return -1;
        }
    }
}
