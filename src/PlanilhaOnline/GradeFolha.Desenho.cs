using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.PlanilhaOnline;

internal sealed partial class GradeFolha: Control
{
    /// <summary>
    /// Greys everything outside the print area C1..C2 by L1..L2, dashes the interior page breaks,
    /// draws the print-area edges in bold and shows a break being dragged in red; dir and baixo are
    /// the right and bottom pixel limits of the drawing.
    /// </summary>
    private void DesenharQuebras(Graphics g, List<Faixa> cols, List<Faixa> rows, VistaQuebras q,
        int dir, int baixo)
    {
        Faixa? LinhaDe(int idx)
        {
            // Linear search of the visible rows; returns null when the row is not among them, so
            // every line tied to it is silently skipped.
            int k = rows.FindIndex(f => f.I == idx);
            if (k < 0)
            {
                return null;
            }
            return rows[k];
        }
        Faixa? ColunaDe(int idx)
        {
            int k = cols.FindIndex(f => f.I == idx);
            if (k < 0)
            {
                return null;
            }
            return cols[k];
        }
        int ca = CabAltura;
        int cl = CabLargura;
        // o que fica fora da área de impressão é acinzentado
        using (SolidBrush sombra = new SolidBrush(Color.FromArgb(90, 120, 120, 120)))
        {
            // lLim becomes the furthest Fim among visible columns with index at most C2, starting
            // from the header width, so shaded rows stop at the print area's right edge; e.g. if
            // column C2 ends at 480, rows outside L1..L2 are greyed from cl to 480.
            int lLim = cl;
            foreach (Faixa cf in cols)
            {
                if (cf.I > q.C2)
                {
                    continue;
                }
                lLim = Math.Max(lLim, cf.Fim);
            }
            // Columns outside C1..C2 are greyed from below the header down to baixo, across every
            // row.
            foreach (Faixa cf in cols)
            {
                if (cf.I > q.C2 || cf.I < q.C1)
                {
                    g.FillRectangle(sombra, cf.Pos, ca, cf.Tam, baixo - ca);
                }
            }
            foreach (Faixa rf in rows)
            {
                if (rf.I > q.L2 || rf.I < q.L1)
                {
                    g.FillRectangle(sombra, cl, rf.Pos, lLim - cl, rf.Tam);
                }
            }
        }
        using (Pen linha = new Pen(Color.FromArgb(0x25, 0x63, 0xEB), (float)Px(2)))
        {
            linha.DashStyle = DashStyle.Dash;
            using (Pen negrito = new Pen(Color.FromArgb(0x25, 0x63, 0xEB), (float)Px(3)))
            {
                // The first entry of each break list is where the first page starts, so it is
                // skipped and only breaks between pages get a dashed line, drawn one pixel before
                // the strip so it sits on the grid line.
                foreach (int l in q.Linhas.Skip(1))
                {
                    if (LinhaDe(l) is Faixa rl)
                    {
                        g.DrawLine(linha, cl, rl.Pos - 1, dir, rl.Pos - 1);
                    }
                }
                foreach (int c in q.Colunas.Skip(1))
                {
                    if (ColunaDe(c) is Faixa cc)
                    {
                        g.DrawLine(linha, cc.Pos - 1, ca, cc.Pos - 1, baixo);
                    }
                }
                // contorno da área de impressão em negrito
                if (ColunaDe(q.C2) is Faixa er)
                {
                    // Right and bottom edges use the Fim of C2 and L2; the top and left edges are
                    // drawn only when L1 or C1 is greater than zero.
                    g.DrawLine(negrito, er.Fim - 1, ca, er.Fim - 1, baixo);
                }
                if (LinhaDe(q.L2) is Faixa eb)
                {
                    g.DrawLine(negrito, cl, eb.Fim - 1, dir, eb.Fim - 1);
                }
                if (q.L1 > 0)
                {
                    if (LinhaDe(q.L1) is Faixa et)
                    {
                        g.DrawLine(negrito, cl, et.Pos - 1, dir, et.Pos - 1);
                    }
                }
                if (q.C1 > 0)
                {
                    if (ColunaDe(q.C1) is Faixa ee)
                    {
                        g.DrawLine(negrito, ee.Pos - 1, ca, ee.Pos - 1, baixo);
                    }
                }
                // a linha sendo arrastada aparece na posição nova, em vermelho
                if (arrasto == Arrasto.Quebra)
                {
                    using (Pen vermelho = new Pen(Color.FromArgb(0xDC, 0x26, 0x26), (float)Px(3)))
                    {
                        // quebraArrasto holds 'L' for a row break (any other char means a column
                        // break) and the target index; if that strip is visible the red line goes
                        // just before its Pos, otherwise at the end of the first visible strip
                        // with a greater index, and nothing is drawn if neither exists.
                        bool porLinha = quebraArrasto.Item1 == 'L';
                        List<Faixa> fs = porLinha ? rows : cols;
                        int i = fs.FindIndex(delegate (Faixa f)
    {
        return f.I == quebraArrasto.Item2;
    });
                        int j = fs.FindIndex(delegate (Faixa f)
    {
        return f.I > quebraArrasto.Item2;
    });
                        int? pos = i >= 0 ? new int?(fs[i].Pos - 1) : (j >= 0 ? new int?(fs[j].Fim - 1) : null);
                        if (pos != null)
                        {
                            if (porLinha)
                            {
                                g.DrawLine(vermelho, cl, pos.Value, dir, pos.Value);
                            }
                            else
                            {
                                g.DrawLine(vermelho, pos.Value, ca, pos.Value, baixo);
                            }
                        }
                    }
                }
                return;
            }
        }
    }

    /// <summary>
    /// Splits the print area into pages, one per pair of row band and column band, and writes a
    /// large grey label in each; a band runs from its break to one before the next break, or to
    /// L2/C2 for the last band.
    /// </summary>
    private void DesenharMarcasDePagina(Graphics g, List<Faixa> cols, List<Faixa> rows,
        VistaQuebras q)
    {
        // The label font grows with zoom but never drops below 8 points.
        using (Font grande = new Font("Segoe UI", Math.Max(8f, 26f * zoom), FontStyle.Bold))
        {
            for (int pj = 0; pj < q.Colunas.Count; pj++)
            {
                for (int pi = 0; pi < q.Linhas.Count; pi++)
                {
                    int l1 = q.Linhas[pi];
                    int l2 = pi + 1 < q.Linhas.Count ? q.Linhas[pi + 1] - 1 : q.L2;
                    int c1 = q.Colunas[pj];
                    int c2 = pj + 1 < q.Colunas.Count ? q.Colunas[pj + 1] - 1 : q.C2;
                    List<Faixa> fr = rows.Where(delegate (Faixa x)
    {
        return (x.I >= l1 && x.I <= l2);
    }).ToList();
                    List<Faixa> fc = cols.Where(delegate (Faixa x)
    {
        return (x.I >= c1 && x.I <= c2);
    }).ToList();
                    if ((fr.Count == 0 || fc.Count == 0))
                    {
                        continue;
                    }
                    // The page rectangle spans only the visible strips of the page, so a partly
                    // scrolled page is labelled in its visible part.
                    Rectangle area = Rectangle.FromLTRB(fc.Min(delegate (Faixa x)
    {
        return x.Pos;
    }), fr.Min(delegate (Faixa x)
    {
        return x.Pos;
    }), fc.Max(delegate (Faixa x)
    {
        return x.Fim;
    }), fr.Max(delegate (Faixa x)
    {
        return x.Fim;
    }));
                    // Pages smaller on screen than 90 by 40 scaled pixels get no label.
                    if ((area.Width < Px(90) || area.Height < Px(40)))
                    {
                        continue;
                    }
                    // Pages are numbered down the rows first, then across; with 3 row bands,
                    // column band 1 and row band 0 give 1*3+0+1 = Página 4.
                    string rotulo = "Página " + ((pj * q.Linhas.Count + pi + 1));
                    TextRenderer.DrawText(g, rotulo, grande, area,
                        Color.FromArgb(185, 185, 195),
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter
                        | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
                }
            }
        }
    }

    // há linha de corte entre as células vizinhas? nem a direita de uma,
    // nem a esquerda da outra
    internal static bool BordaEntre(Folha f, int l, int a, int b)
    {
        // Uses the Bordas bit layout of DesenharBordas: 0x44 is the thin or thick right side of
        // cell a, 0x11 the thin or thick left side of cell b, so either one counts as a line
        // between them.
        return (((f.EstiloEm(l, a).Bordas & 0x44) != 0) || ((f.EstiloEm(l, b).Bordas & 0x11) != 0));
    }
    /// <summary>
    /// Draws text running bottom to top inside a cell; after rotating -90 degrees around the
    /// bottom-left corner the text's x axis runs up the cell and its y axis runs right, which is
    /// why the layout rectangle is the cell height minus margins by the cell width.
    /// </summary>
    private void DesenharGirado(Graphics g, string txt, Font fonte, Color cor, Rectangle cx, EstiloCelula est)
    {
        GraphicsState estado = g.Save();
        try
        {
            // contido na célula, para não invadir as do lado
            g.SetClip(cx, CombineMode.Intersect);
            // Clip is set before the transform so it is expressed in untransformed cell
            // coordinates.
            g.TranslateTransform(cx.Left, cx.Bottom);
            g.RotateTransform(-90f);
            int margem = Px(3);
            using StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
            // Because of the rotation, vertical alignment governs position along the text and
            // horizontal alignment governs position across it; Cima maps to Far since the far end
            // of rotated text is the top of the cell.
            sf.Alignment = est.AlinhaV == AlinhaV.Meio
            ? StringAlignment.Center
            : (est.AlinhaV == AlinhaV.Cima ? StringAlignment.Far : StringAlignment.Near);
            sf.LineAlignment = est.Alinha == AlinhaH.Esquerda
                ? StringAlignment.Near
                : (est.Alinha == AlinhaH.Direita ? StringAlignment.Far : StringAlignment.Center);
            sf.Trimming = StringTrimming.None;
            if(!est.Quebrar) sf.FormatFlags |= StringFormatFlags.NoWrap;
            using (SolidBrush pincel = new SolidBrush(cor))
            g.DrawString(txt, fonte, pincel,
                new RectangleF(margem, 0, cx.Height - (2 * margem), cx.Width), sf);
        }
        finally
        {
            // Restoring in finally resets the clip and the transform even if drawing throws, so
            // later cells are not drawn rotated.
            g.Restore(estado);
        }
    }

    // desenhada por cima das células
    private void DesenharBordas(Graphics g, List<Faixa> cols, List<Faixa> rows)
    {
        // Pens are created only once a cell with borders is found and are disposed in finally.
        Pen fina = null; Pen grossa = null;
        try
        {
            foreach (Faixa rf in rows)
            {
                foreach (Faixa cf in cols)
                {
                    // A missing cell counts as having no borders.
                    int bordas = Folha.Celula(rf.I, cf.I)?.Estilo.Bordas ?? 0;
                    if (bordas == 0)
                    {
                        continue;
                    }
                    if (fina == null)
                    {
                        fina = new Pen(Color.Black, Px(1));
                    }
                    if (grossa == null)
                    {
                        grossa = new Pen(Color.Black, Px(2));
                    }
                    int esq = cf.Pos - 1;
                    int dir = cf.Fim - 1;
                    int cim = rf.Pos - 1;
                    int bai = rf.Fim - 1;
                    // Bits 1, 2, 4 and 8 are the thin left, top, right and bottom sides, and the
                    // same bit times 16 is the thick variant, which wins over the thin one; e.g.
                    // Bordas 0x24 draws a thick top and a thin right.
                    void Lado(int bit, int xa, int ya, int xb, int yb)
                    {
                        if ((bordas & (bit * 16)) != 0)
                        {
                            g.DrawLine(grossa, xa, ya, xb, yb);
                        }
                        else if ((bordas & bit) != 0)
                        {
                            g.DrawLine(fina, xa, ya, xb, yb);
                        }
                    }
                    Lado(1, esq, cim, esq, bai);
                    Lado(2, esq, cim, dir, cim);
                    Lado(4, dir, cim, dir, bai);
                    Lado(8, esq, bai, dir, bai);
                }
            }
        }
        finally
        {
            fina?.Dispose(); grossa?.Dispose();
        }
    }

    /// <summary>
    /// Flashes recently changed cells with their mark colour, fading out; the whole pass is skipped
    /// once the current time passes piscandoAte.
    /// </summary>
    private void DesenharPiscada(Graphics g, List<Faixa> cols, List<Faixa> rows)
    {
        if ((!mostrarAlteracoes || marcas.Count == 0 || DateTime.Now > piscandoAte))
        {
            return;
        }
        DateTime agora = DateTime.Now;
        foreach (Faixa rf in rows)
        {
            foreach (Faixa cf in cols)
            {
                if ((rf.Tam == 0 || cf.Tam == 0))
                {
                    continue;   // ocultas (esconder/agrupar)
                }
                MarcaAlteracao mk;
                if (!marcas.TryGetValue(Folha.Chave(rf.I, cf.I), out mk))
                {
                    continue;
                }
                // Despite its name, dias holds seconds since the mark was seen; alpha falls
                // linearly from 120 to 0 over 6 seconds, e.g. 1.5 s gives 120*(1-0.25) = 90, and
                // marks in the future or older than 6 s are skipped.
                double dias = (agora - mk.Vista).TotalSeconds;
                if ((dias < 0 || dias >= 6))
                {
                    continue;
                }
                // desbota ao longo de 6s
                using (SolidBrush pincel = new SolidBrush(Color.FromArgb((int)(120.0 * (1 - (dias / 6.0))), mk.Cor)))
                {
                    g.FillRectangle(pincel, cf.Pos, rf.Pos, cf.Tam - 1, rf.Tam - 1);
                }
            }
        }
    }

    /// <summary>
    /// Outlines each changed cell in its mark colour; pens are cached per ARGB value so cells
    /// sharing a colour share one pen, and all are disposed in finally.
    /// </summary>
    private void DesenharMarcas(Graphics g, List<Faixa> cols, List<Faixa> rows)
    {
        if ((!mostrarAlteracoes || marcas.Count == 0))
        {
            return;
        }
        Dictionary<int, Pen> canetas = new Dictionary<int, Pen>();
        try
        {
            foreach (Faixa rf in rows)
            {
                foreach (Faixa cf in cols)
                {
                    // Strips of one pixel or less are skipped, since the outline is inset by one
                    // pixel.
                    if ((rf.Tam <= 1 || cf.Tam <= 1))
                    {
                        continue;
                    }
                    MarcaAlteracao mk;
                    if (!marcas.TryGetValue(Folha.Chave(rf.I, cf.I), out mk))
                    {
                        continue;
                    }
                    int ck = mk.Cor.ToArgb();
                    Pen caneta;
                    if (!canetas.TryGetValue(ck, out caneta))
                    {
                        canetas[ck] = caneta = new Pen(mk.Cor, Px(2));
                    }
                    g.DrawRectangle(caneta, cf.Pos, rf.Pos, cf.Tam - 1, rf.Tam - 1);
                }
            }
        }
        finally
        {
            foreach (Pen c in canetas.Values)
            {
                c.Dispose();
            }
        }
    }

    /// <summary>
    /// Outlines each other user's active cell with a 3-pixel pen inset one pixel inside the cell;
    /// users whose cell is not visible are skipped.
    /// </summary>
    private void DesenharOutros(Graphics g, List<Faixa> cols, List<Faixa> rows)
    {
        foreach (OutroUsuario o in Outros)
        {
            Rectangle? r = RetanguloCelula(o.L, o.C, cols, rows);
            if (r != null)
            {
                Rectangle rr = r.Value;
                using (Pen caneta = new Pen(o.Cor, Px(3)))
                {
                    g.DrawRectangle(caneta, rr.X + 1, rr.Y + 1, rr.Width - 3,
                        rr.Height - 3);
                }
            }
        }
    }

    private void DesenharSelecao(Graphics g, List<Faixa> cols, List<Faixa> rows)
    {
        // seleções dos outros preenchem e contornam; a minha vem por cima
        foreach ((int fl1, int fc1, int fl2, int fc2) in outrasSelecoes)
        {
            // Other users' selections are filled and outlined first so the local selection is
            // drawn over them; ranges with no visible column or row are skipped.
            List<Faixa> fcl = cols.Where(delegate (Faixa x)
    {
        return (x.I >= fc1 && x.I <= fc2);
    }).ToList();
            List<Faixa> frw = rows.Where(delegate (Faixa x)
    {
        return (x.I >= fl1 && x.I <= fl2);
    }).ToList();
            if ((fcl.Count == 0 || frw.Count == 0))
            {
                continue;
            }
            Rectangle o1 = Rectangle.FromLTRB(fcl.Min(delegate (Faixa x)
    {
        return x.Pos;
    }), frw.Min(delegate (Faixa x)
    {
        return x.Pos;
    }), fcl.Max(delegate (Faixa x)
    {
        return x.Fim;
    }), frw.Max(delegate (Faixa x)
    {
        return x.Fim;
    }));
            g.FillRectangle(pincelSelecao, o1);
            using (Pen contornoOutro = new Pen(CorSelecao, Px(2)))
            {
                g.DrawRectangle(contornoOutro, o1.X, o1.Y, o1.Width - 2, o1.Height - 2);
            }
        }
        (int l1, int c1, int l2, int c2) = Selecao;
        // The local selection's visible part is rebuilt the same way; r is the active cell's
        // rectangle, or null when it is not visible.
        List<Faixa> f2 = cols.Where(delegate (Faixa x)
    {
        return (x.I >= c1 && x.I <= c2);
    }).ToList();
        List<Faixa> f1 = rows.Where(delegate (Faixa x)
    {
        return (x.I >= l1 && x.I <= l2);
    }).ToList();
        Rectangle? r = RetanguloCelula(LinhaAtual, ColunaAtual, cols, rows);
        if ((f2.Count > 0 && f1.Count > 0))
        {
            Rectangle ret = Rectangle.FromLTRB(f2.Min(delegate (Faixa x)
        {
            return x.Pos;
        }), f1.Min(delegate (Faixa x)
        {
            return x.Pos;
        }), f2.Max(delegate (Faixa x)
        {
            return x.Fim;
        }), f1.Max(delegate (Faixa x)
        {
            return x.Fim;
        }));
            // a célula ativa fica fora do preenchimento
            if ((l1 != l2 || c1 != c2))
            {
                // Only a multi-cell selection is filled, with the active cell cut out of the fill;
                // a single selected cell gets just the outline.
                using (Region resto = new Region(ret))
                {
                    if (r.HasValue)
                    {
                        Rectangle r1 = r.Value;
                        resto.Exclude(r1);
                    }
                    g.FillRegion(pincelSelecao, resto);
                }
            }
            using (Pen caneta = new Pen(CorSelecao, Px(2)))
            {
                // Subtracting 2 keeps the 2-pixel outline inside the selection rectangle.
                g.DrawRectangle(caneta, ret.X, ret.Y, ret.Width - 2, ret.Height - 2);
            }
        }
        // A thin inner frame marks the active cell only when the selection covers more than one
        // cell.
        if ((r.HasValue && (l1 != l2 || c1 != c2)))
        {
            Rectangle rr = r.Value;
            using (Pen caneta = new Pen(CorSelecao, 1))
            {
                g.DrawRectangle(caneta, rr.X + 1, rr.Y + 1, rr.Width - 4, rr.Height - 4);
            }
        }
        // While dragging the fill handle, its preview replaces the handle and the method ends
        // here.
        if (arrasto == Arrasto.Preencher)
        {
            DesenharPreviaPreencher(g, cols, rows);
            return;
        }
        Rectangle? alca = Alca(cols, rows);
        if (alca != null)
        {
            Rectangle rr = alca.Value;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The handle gets a one-pixel white ring, then the blue square on top.
            g.FillRectangle(Brushes.White, Rectangle.Inflate(rr, Px(1), Px(1)));
            using (SolidBrush fundo = new SolidBrush(Color.FromArgb(0x18, 0x4E, 0xBE)))
            {
                g.FillRectangle(fundo, rr);
            }
        }
    }

    /// <summary>
    /// Records the copied ranges and starts the animation, or stops it when area is null; the tick
    /// handler is attached only once, guarded by formigasLigadas.
    /// </summary>
    private void MostrarFormigas(List<(int L1, int C1, int L2, int C2)> area)
    {
        if (!formigasLigadas)
        {
            formigasLigadas = true;
            timerFormigas.Tick += delegate (object s2, EventArgs e2)
            {
                // The phase cycles through 0..7 and drives DashOffset in DesenharFormigasDe.
                faseFormigas = (faseFormigas + 1) % 8;
                int m = Px(4);
                foreach (Rectangle r in retsFormigas.ToList())
                {
                    Rectangle q = Rectangle.Inflate(r, m, m);
                    // Instead of the whole control, four strips 2m wide along the top, bottom,
                    // left and right of each inflated rectangle are repainted, enough to cover the
                    // dashed outline.
                    Invalidate(new Rectangle(q.X, q.Y, q.Width, m * 2));
                    Invalidate(new Rectangle(q.X, q.Bottom - (m * 2), q.Width, m * 2));
                    Invalidate(new Rectangle(q.X, q.Y, m * 2, q.Height));
                    Invalidate(new Rectangle(q.Right - (m * 2), q.Y, m * 2, q.Height));
                }
            };
        }
        areaCopiada = area;
        // The list is emptied here and refilled by the paint that the full Invalidate triggers.
        retsFormigas = new List<Rectangle>();
        if ((area != null))
        {
            timerFormigas.Start();
        }
        else
        {
            timerFormigas.Stop();
        }
        Invalidate();
    }

    /// <summary>apaga as formigas da área copiada</summary>
    public void ApagarFormigas()
    {
        // Does nothing when no area is recorded, avoiding a needless repaint.
        if ((areaCopiada != null))
        {
            MostrarFormigas(null);
        }
    }

    /// <summary>
    /// Draws every copied range and stores the on-screen rectangles of those at least partly
    /// visible for the timer; with nothing copied the list is emptied so ticks repaint nothing.
    /// </summary>
    private void DesenharFormigas(Graphics g, List<Faixa> cols, List<Faixa> rows)
    {
        List<(int L1, int C1, int L2, int C2)> area;
        if ((areaCopiada == null))
        {
            retsFormigas = new List<Rectangle>();
            return;
        }
        area = areaCopiada;
        List<Rectangle> novos = new List<Rectangle>();
        foreach ((int l1, int c1, int l2, int c2) in area)
        {
            Rectangle? r = DesenharFormigasDe(g, cols, rows, (l1, c1, l2, c2));
            if (r != null)
            {
                Rectangle rr = r.Value;
                novos.Add(rr);
            }
        }
        retsFormigas = novos;
    }

    /// <summary>
    /// Draws the dashed outline of one range and returns its visible rectangle, or null when no row
    /// or column of it is visible.
    /// </summary>
    private Rectangle? DesenharFormigasDe(Graphics g, List<Faixa> cols, List<Faixa> rows,
        (int L1, int C1, int L2, int C2) a)
    {
        List<Faixa> f2 = cols.Where(delegate (Faixa x)
    {
        return (x.I >= a.C1 && x.I <= a.C2);
    }).ToList();
        List<Faixa> f1 = rows.Where(delegate (Faixa x)
    {
        return (x.I >= a.L1 && x.I <= a.L2);
    }).ToList();
        if ((f2.Count == 0 || f1.Count == 0))
        {
            return null;
        }
        Rectangle area = Rectangle.FromLTRB(f2.Min(delegate (Faixa x)
    {
        return x.Pos;
    }), f1.Min(delegate (Faixa x)
    {
        return x.Pos;
    }), f2.Max(delegate (Faixa x)
    {
        return x.Fim;
    }), f1.Max(delegate (Faixa x)
    {
        return x.Fim;
    }));
        // traço branco por baixo e tracejado azul por cima, para destacar
        // do fundo azulado da seleção
        float espessura = Math.Max(2, Px(2));
        // d and b are pulled in by two pixels so the right and bottom lines fall inside the range.
        int e = area.X;
        int c = area.Y;
        int d = area.Right - 2;
        int b = area.Bottom - 2;
        // Each side is drawn only when its boundary row or column is visible, so no edge appears
        // where the range is cut off by scrolling; descr is the top (L1), descb the bottom (L2),
        // descd the left (C1) and descf the right (C2).
        bool descr = f1.Any(delegate (Faixa x)
    {
        return x.I == a.L1;
    });
        bool descb = f1.Any(delegate (Faixa x)
    {
        return x.I == a.L2;
    });
        bool descd = f2.Any(delegate (Faixa x)
    {
        return x.I == a.C1;
    });
        bool descf = f2.Any(delegate (Faixa x)
    {
        return x.I == a.C2;
    });
        using (Pen branco = new Pen(Color.White, espessura))
        using (Pen azul = new Pen(Color.FromArgb(0x18, 0x4E, 0xBE), espessura)
            { DashPattern = new float[] { 2.2f, 1.8f }, DashOffset = -faseFormigas / 2f })
        {
            // A solid white pass goes under the blue dashes; the dash pattern is 2.2+1.8 = 4 pen
            // widths long and the offset moves half a width per phase, so 8 phases step through
            // one full period before repeating.
            SmoothingMode sm = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (Pen caneta in new Pen[] { branco, azul })
            {
                if (descr)
                {
                    g.DrawLine(caneta, e, c, d, c);
                }
                if (descf)
                {
                    g.DrawLine(caneta, d, c, d, b);
                }
                if (descb)
                {
                    g.DrawLine(caneta, d, b, e, b);
                }
                if (descd)
                {
                    g.DrawLine(caneta, e, b, e, c);
                }
            }
            // The previous smoothing mode is restored; the rectangle is returned even if every
            // side was skipped.
            g.SmoothingMode = sm;
            return area;
        }
    }
}
