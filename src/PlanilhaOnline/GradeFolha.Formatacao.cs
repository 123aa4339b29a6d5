/*
 * Turns grid edits into batches of before-and-after cell and size records that can be undone, and
 * keeps selection, scroll position and change marks in step with the sheet. Local cell edits pass
 * through AplicarLocal, which writes to Folha, clears marks on those cells, recalculates, pushes
 * an undo entry and raises CelulasMudaram. Inserting or deleting rows or columns records an
 * OpEstrutura and moves marks. Undoing or redoing that operation depends on the EstruturaNoBanco
 * handler succeeding. Edits from other users arrive through AplicarRemoto or Recarregar, which
 * skip the undo stack, mark the cells with author, colour and time, and make them blink.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.PlanilhaOnline;

partial class GradeFolha
{
    /// <summary>
    /// Border sides are bit flags, as the edge handling below shows: 1 is left, 2 is top, 4 is
    /// right and 8 is bottom, so 15 means all four sides.
    /// </summary>
    public void AplicarBordas(TipoBorda tipo)
    {
        ConfirmarSeEditando();
        var (l1, c1, l2, c2) = LimitarAoUsado(Selecao, true);
        var mudancas = new Dictionary<long, MudancaCelula>();
        // Collects changes in a dictionary keyed by cell, because "Nenhuma" can reach the same
        // cell twice: once as part of the range and once as a neighbour. A repeat visit starts
        // from the pending style but keeps the first EstiloAntes, so undo returns to the style
        // from before the batch. Coordinates outside the sheet are ignored. The entry text is
        // recorded unchanged on both sides.
        void Mudar(int l, int c, System.Func<int, int> nova)
        {
            if (l < 0 || c < 0 || l >= Folha.MaxLinhas || c >= Folha.MaxColunas) return;
            var ch = Folha.Chave(l, c); var ant = Folha.EntradaEm(l, c);
            var estAnt = mudancas.TryGetValue(ch, out var j) ? j.EstiloAntes : Folha.EstiloEm(l, c);
            var est = j?.Estilo ?? estAnt;
            var nb = nova(est.Bordas);
            // An existing record is overwritten even when this visit changes nothing, so it always
            // holds the latest style.
            if (nb != est.Bordas || j != null) mudancas[ch] = new MudancaCelula(l, c, ant, estAnt, ant, est with { Bordas = nb });
        }
        for (int l = l1; l <= l2; l++) for (int c = c1; c <= c2; c++)
            {
                bool cima = l == l1, baixo = l == l2, esq = c == c1, dir = c == c2;
                switch (tipo)
                {
                    case TipoBorda.Todas: Mudar(l, c, _ => 15); break;
                    case TipoBorda.Externa:
                    case TipoBorda.ExternaGrossa:
                        // Interior cells get no outer border and are skipped.
                        if (!(cima || baixo || esq || dir)) break;
                        bool gr = tipo == TipoBorda.ExternaGrossa;
                        // A one-cell selection is top, bottom, left and right edge at once, so it
                        // receives all four sides in one call.
                        Mudar(l, c, b => { if (cima) b = Grossura(b, 2, true, gr); if (baixo) b = Grossura(b, 8, true, gr); if (esq) b = Grossura(b, 1, true, gr); if (dir) b = Grossura(b, 4, true, gr); return b; });
                        break;
                    case TipoBorda.Baixo: if (!baixo) break; Mudar(l, c, b => Grossura(b, 8, true, false)); break;
                    case TipoBorda.Nenhuma:
                        Mudar(l, c, _ => 0);
                        // Also clears the facing bit on the neighbouring cell outside the range.
                        // With rows 3 to 5 selected, a row-3 cell clears bit 8 of its row-2
                        // neighbour, so no shared edge stays drawn from outside.
                        if (cima) Mudar(l - 1, c, b => Grossura(b, 8, false, false));
                        if (baixo) Mudar(l + 1, c, b => Grossura(b, 2, false, false));
                        if (esq) Mudar(l, c - 1, b => Grossura(b, 4, false, false));
                        if (dir) Mudar(l, c + 1, b => Grossura(b, 1, false, false));
                        break;
                }
            }
        // AplicarLocal drops records where nothing changed and pushes the rest as one undo step.
        AplicarLocal(mudancas.Values.ToList(), true);
    }
    /// <summary>
    /// A positive qtd inserts and a negative qtd deletes -qtd rows ('L') or columns ('C') starting
    /// at pos. Deleting captures what undo needs before the sheet shifts: removed non-empty cells,
    /// formulas whose references would change, and stored sizes.
    /// </summary>
    public void AplicarEstrutura(char eixo, int pos, int qtd, bool registrar = true)
    {
        CancelarEdicao();
        var op = new OpEstrutura(eixo, pos, qtd, new(), new(), new());
        var pixelsRemov = 0;
        if (qtd < 0)
        {
            var n = -qtd;
            foreach (var (k, cel) in Folha.Celulas)
            {
                var (l, c) = Folha.DeChave(k);
                var eixoLinCol = eixo == 'L' ? l : c;
                if (eixoLinCol >= pos && eixoLinCol < pos + n)
                {
                    if (!cel.Vazia) op.Removidas.Add((l, c, cel.Entrada, cel.Estilo));
                }
                else if (cel.EhFormula)
                {
                    // The rewritten formula is only compared with the current one. The old text
                    // and style are stored so undo can write them back.
                    var novaCel = "=" + MotorFormulas.AjustarEstrutura(cel.Entrada[1..], eixo, pos, qtd, Folha.Nome);
                    if (novaCel != cel.Entrada) op.Formulas.Add((l, c, cel.Entrada, cel.Estilo));
                }
            }
            for (int i = pos; i < pos + n; i++)
            {
                op.Tamanhos.Add(Folha.TamanhoGuardado(eixo, i));
                // Adds the on-screen pixels of the removed lines for the animation. Hidden lines
                // add 0.
                pixelsRemov += eixo == 'L' ? (Folha.LinhaOculta(i) ? 0 : H(i)) : (Folha.ColunaOculta(i) ? 0 : W(i));
            }
        }
        Folha.AplicarEstrutura(eixo, pos, qtd);
        InvalidarQuebras();
        AndarMarcas(eixo, pos, qtd);
        // A recorded structural change discards all earlier undo and redo history and leaves only
        // this operation to undo.
        if (registrar) { pilhaDesfazer.Clear(); pilhaRefazer.Clear(); pilhaDesfazer.Push(new Acao { Estrutura = op }); }
        // Keeps the scroll origin from falling inside the frozen panes.
        topo = Math.Max(topo, Folha.CongelarLinhas); esq = Math.Max(esq, Folha.CongelarColunas);
        var mudC = new List<MudancaCelula>();
        var mudT = new List<MudancaTamanho>();
        if (qtd > 0)
        {
            int refIdx = pos > 0 ? pos - 1 : pos + qtd;
            var refs = new List<(int l, int c, EstiloCelula est)>();
            foreach (var (k, cel) in Folha.Celulas)
            {
                var (l, c) = Folha.DeChave(k);
                var eixoIdx = eixo == 'L' ? l : c;
                if (eixoIdx == refIdx && cel.Estilo != EstiloCelula.Padrao) refs.Add((l, c, cel.Estilo));
            }
            foreach (var r in refs)
                for (int i = pos; i < pos + qtd; i++)
                {
                    var l = eixo == 'L' ? i : r.l; var c = eixo == 'C' ? i : r.c;
                    // Copied style goes only to positions without a cell, so existing content is
                    // never overwritten.
                    if (Folha.Celula(l, c) == null)
                        mudC.Add(new MudancaCelula(l, c, "", EstiloCelula.Padrao, "", r.est));
                }
            int padrao = eixo == 'L' ? Folha.AlturaPadrao : Folha.LarguraPadrao;
            int refTam = eixo == 'L' ? Folha.Altura(refIdx) : Folha.Largura(refIdx);
            // A size is recorded only when the reference line is not the default, with the default
            // as "before" and the reference size as "after".
            if (refTam != padrao)
                for (int i = pos; i < pos + qtd; i++) mudT.Add(new MudancaTamanho(eixo, i, padrao, refTam));
        }
        // These writes bypass AplicarLocal, so they add no undo entry of their own, but listeners
        // still get the events below.
        foreach (var mu in mudC) Folha.Gravar(mu.L, mu.C, mu.Entrada, mu.Estilo);
        foreach (var mu in mudT) { if (mu.Tipo == 'C') Folha.DefinirLargura(mu.Indice, mu.Depois); else Folha.DefinirAltura(mu.Indice, mu.Depois); }
        Folha.Recalcular();
        CrescerLimites();
        AtualizarBarras();
        Invalidate();
        if (mudC.Count > 0) CelulasMudaram?.Invoke(mudC);
        if (mudT.Count > 0) TamanhosMudaram?.Invoke(mudT);
        SelecaoMudou?.Invoke();
        // pixelsRemov is 0 for inserts.
        IniciarAnimacao(eixo, pos, qtd, pixelsRemov);
    }
    /// <summary>
    /// Runs during undo after the handler has reinserted the deleted lines. It rebuilds their
    /// content through AplicarLocal and sizes through AplicarTamanhos, both unrecorded, so undo
    /// adds no entry.
    /// </summary>
    void RestaurarExcluidas(OpEstrutura o)
    {
        var n = -o.Qtd;
        var gravar = o.Removidas.Select(x => Folha.Chave(x.Item1, x.Item2)).ToHashSet();
        var mud = new List<MudancaCelula>();
        foreach (var (k, cel) in Folha.Celulas)
        {
            var (l, c) = Folha.DeChave(k);
            var eixoIdx = o.Eixo == 'L' ? l : c;
            // Empties any non-empty cell in the restored range that is not in the saved list, so
            // the range matches the moment of deletion.
            if (eixoIdx >= o.Pos && eixoIdx < o.Pos + n && !gravar.Contains(k) && !cel.Vazia) mud.Add(new MudancaCelula(l, c, cel.Entrada, cel.Estilo, "", EstiloCelula.Padrao));
        }
        foreach (var (l, c, ent, est) in o.Removidas) { var atual = Folha.Celula(l, c); mud.Add(new MudancaCelula(l, c, atual?.Entrada ?? "", atual?.Estilo ?? EstiloCelula.Padrao, ent, est)); }
        // Formulas get their pre-deletion text back but keep their current style.
        foreach (var (l, c, ent, _) in o.Formulas) { var atual = Folha.Celula(l, c); mud.Add(new MudancaCelula(l, c, atual?.Entrada ?? "", atual?.Estilo ?? EstiloCelula.Padrao, ent, atual?.Estilo ?? EstiloCelula.Padrao)); }
        AplicarLocal(mud, false);
        var tam = new List<MudancaTamanho>();
        for (int i = 0; i < o.Tamanhos.Count; i++)
        {
            var idx = o.Pos + i; var ant = Folha.TamanhoGuardado(o.Eixo, idx);
            // A size is written only where the stored value differs from the saved one.
            if (ant != o.Tamanhos[i]) tam.Add(new MudancaTamanho(o.Eixo, idx, ant, o.Tamanhos[i]));
        }
        if (tam.Count > 0) AplicarTamanhos(tam, false);
    }
    /// <summary>
    /// Swaps in a whole new sheet. op is the optional (axis, pos, qtd) change that produced it and
    /// is used to move the cursor, anchor, scroll origin and marks. Returns the list from
    /// Alteracoes.Diferencas, or an empty list without op.
    /// </summary>
    public List<(int l, int c, string antes)> Recarregar(Folha folha, ValueTuple<char, int, int>? op)
    {
        CancelarEdicao();
        EsconderDica();
        var antiga = Folha;
        // A negative NovaPosicao result falls back to the start of the changed block, clamped at
        // 0.
        int Andar(int idx, char eixo) { if (op == null || op.Value.Item1 != eixo) return idx; var r = Folha.NovaPosicao(eixo, idx, op.Value.Item2, op.Value.Item3); return r < 0 ? Math.Max(0, op.Value.Item2) : r; }
        var linSel = Andar(LinhaAtual, 'L'); var colSel = Andar(ColunaAtual, 'C');
        var ancLin = Andar(ancL, 'L'); var ancCol = Andar(ancC, 'C');
        var linA = Andar(topo, 'L'); var colA = Andar(esq, 'C');
        Folha = folha;
        Folha.Recalcular();
        InvalidarQuebras();
        // Undo history refers to the replaced sheet, so it is discarded.
        pilhaDesfazer.Clear(); pilhaRefazer.Clear();
        outrasSelecoes.Clear();
        // Clamps rows to 0–99999 and columns to 0–701.
        LinhaAtual = Math.Clamp(linSel, 0, 99999); ColunaAtual = Math.Clamp(colSel, 0, 701);
        ancL = Math.Clamp(ancLin, 0, 99999); ancC = Math.Clamp(ancCol, 0, 701);
        topo = Math.Max(linA, Folha.CongelarLinhas); esq = Math.Max(colA, Folha.CongelarColunas);
        var antes = new List<(int, int, string)>();
        if (op != null) { AndarMarcas(op.Value.Item1, op.Value.Item2, op.Value.Item3); antes = Alteracoes.Diferencas(antiga, Folha, op.Value); }
        else marcas.Clear();
        CrescerLimites();
        AtualizarBarras();
        Invalidate();
        SelecaoMudou?.Invoke();
        return antes;
    }
    void Marcar(int l, int c, MarcaAlteracao m)
    {
        var ch = Folha.Chave(l, c);
        // A 1ª mudança mantém o 'antes' (o conteúdo de antes do lote todo).
        if (marcas.TryGetValue(ch, out var ant) && ant.Antes != null) m = m with { Antes = ant.Antes, SoFormato = m.SoFormato && ant.SoFormato };
        marcas[ch] = m;
    }
    /// <summary>
    /// Starts the blink window of 6.2 seconds from now. timerMarcas drives the repaints.
    /// </summary>
    void Piscar() { piscandoAte = DateTime.Now.AddSeconds(6.2); timerMarcas.Start(); Invalidate(); }
    /// <summary>Marca mudanças feitas por outro usuário; com <paramref name="piscar"/>, elas piscam.</summary>
    public void MarcarAlteracoes(IEnumerable<ValueTuple<int, int, string, Color, DateTime, string>> cels, bool piscar)
    {
        var agora = DateTime.Now; var algo = false;
        // Each tuple holds row, column, who, colour, when and the displayed text from before the
        // change.
        foreach (var (l, c, quem, cor, em, antes) in cels)
        {
            // When the previous text equals what the cell shows now, only the formatting changed.
            var so = antes != null && antes == Alteracoes.Exibido(Folha.Celula(l, c));
            // Marks that should not blink get DateTime.MinValue as their blink time.
            Marcar(l, c, new MarcaAlteracao(quem, cor, em, antes, so, piscar ? agora : DateTime.MinValue));
            algo = true;
        }
        if (!algo) return;
        if (piscar) Piscar(); else Invalidate();
    }
    public void LimparMarcas() { marcas.Clear(); EsconderDica(); Invalidate(); }
    public string TextoMarca(int l, int c)
    {
        // Shows an empty value as "(vazia)" and cuts text over 80 characters to 80 plus an
        // ellipsis.
        string Curto(string t) => t == "" ? "(vazia)" : t.Length > 80 ? t[..80] + "…" : t;
        // Returns null for cells without a mark.
        if (!marcas.TryGetValue(Folha.Chave(l, c), out var m)) return null;
        // A change from today shows only the time. Older ones also show day and month.
        var quando = m.Em.Date == DateTime.Today ? $"às {m.Em:HH:mm}" : $"em {m.Em:dd/MM} às {m.Em:HH:mm}";
        // A formatting-only change shows no before and after text.
        if (m.SoFormato) return $"{m.Quem} mudou a formatação de {Folha.Endereco(l, c)} {quando}";
        var texto = $"{m.Quem} alterou {Folha.Endereco(l, c)} {quando}";
        if (m.Antes != null) texto += "\nAntes: " + Curto(m.Antes);
        return texto + "\nAgora: " + Curto(Alteracoes.Exibido(Folha.Celula(l, c)));
    }
    /// <summary>Reendereça as marcas ao inserir/excluir linhas ou colunas.</summary>
    void AndarMarcas(char eixo, int pos, int qtd)
    {
        // Builds the new key list first and then replaces the dictionary, because every key may
        // change. A mark whose line maps to a negative position is dropped.
        if (marcas.Count == 0) return;
        var novas = new List<(long, MarcaAlteracao)>();
        foreach (var (k, m) in marcas)
        {
            var (l, c) = Folha.DeChave(k);
            var nova = Folha.NovaPosicao(eixo, eixo == 'L' ? l : c, pos, qtd);
            if (nova >= 0)
            {
                // Only the coordinate on the changed axis moves.
                var kk = eixo == 'L' ? Folha.Chave(nova, c) : Folha.Chave(l, nova);
                novas.Add((kk, m));
            }
        }
        marcas.Clear();
        foreach (var (k, m) in novas) marcas[k] = m;
    }

    public void DefinirCelulas(IEnumerable<(int l, int c, string ent, EstiloCelula est)> celulas)
    {
        ConfirmarSeEditando();
        var mudancas = new List<MudancaCelula>();
        foreach (var (l, c, ent, est) in celulas)
        {
            var atual = Folha.Celula(l, c);
            var estAnt = atual?.Estilo ?? EstiloCelula.Padrao;
            // A null style keeps the cell's current style.
            mudancas.Add(new MudancaCelula(l, c, atual?.Entrada ?? "", estAnt, ent, est ?? estAnt));
        }
        AplicarLocal(mudancas, true);
    }
    /// <summary>
    /// Shared path for local edits, undo and redo. Callers pass registrar false during undo and
    /// redo so nothing new is pushed.
    /// </summary>
    public void AplicarLocal(List<MudancaCelula> m, bool registrar)
    {
        // Drops records with no effect. If none are left, nothing is written, recorded or raised.
        m = m.Where(x => x.Entrada != x.EntradaAntes || x.Estilo != x.EstiloAntes).ToList();
        if (m.Count == 0) return;
        // A local write removes any remote-change mark on that cell.
        foreach (var mu in m) { Folha.Gravar(mu.L, mu.C, mu.Entrada, mu.Estilo); marcas.Remove(Folha.Chave(mu.L, mu.C)); }
        Folha.Recalcular();
        InvalidarQuebras();
        // A new recorded action makes the redo history invalid.
        if (registrar) { pilhaDesfazer.Push(new Acao { Celulas = m }); pilhaRefazer.Clear(); }
        CrescerLimites();
        Invalidate();
        CelulasMudaram?.Invoke(m);
        SelecaoMudou?.Invoke();
    }
    /// <summary>
    /// Unlike AplicarLocal, entries are not filtered for no-ops.
    /// </summary>
    void AplicarTamanhos(List<MudancaTamanho> m, bool registrar)
    {
        foreach (var x in m) { if (x.Tipo == 'C') Folha.DefinirLargura(x.Indice, x.Depois); else Folha.DefinirAltura(x.Indice, x.Depois); }
        InvalidarQuebras();
        if (registrar) { pilhaDesfazer.Push(new Acao { Tamanhos = m }); pilhaRefazer.Clear(); }
        AtualizarBarras();
        // An open cell editor is moved to follow the resized row or column.
        if (editando) PosicionarEditor();
        Invalidate();
        TamanhosMudaram?.Invoke(m);
    }
    /// <summary>Aplica o que outro usuário mudou. Quem mudou fica marcado.</summary>
    public void AplicarRemoto(IEnumerable<(int l, int c, string ent, EstiloCelula est, string quem, Color cor)> cels,
        IEnumerable<(char tipo, int indice, int depois)> tamanhos)
    {
        // Remote changes are written straight to the sheet with no undo entry. Any input at all,
        // even an identical value, triggers the recalculation below.
        var mudou = false;
        var marcasQuem = new List<(int l, int c, string ent, EstiloCelula est, string antesExib, string quem, Color cor)>();
        foreach (var (l, c, ent, est, quem, cor) in cels)
        {
            var atual = Folha.Celula(l, c);
            var entAnt = atual?.Entrada ?? ""; var estAnt = atual?.Estilo ?? EstiloCelula.Padrao;
            // The old values and displayed text are captured before the write, but only for cells
            // that really differ.
            if (entAnt != ent || estAnt != est) marcasQuem.Add((l, c, entAnt, estAnt, Alteracoes.Exibido(atual), quem, cor));
            Folha.Gravar(l, c, ent, est); mudou = true;
        }
        foreach (var (tipo, idx, px) in tamanhos) { if (tipo == 'C') Folha.DefinirLargura(idx, px); else Folha.DefinirAltura(idx, px); mudou = true; }
        if (!mudou) return;
        Folha.Recalcular();
        InvalidarQuebras();
        var agora = DateTime.Now; // todas as mudanças da leva, num instante só
        // A mark is set only where Alteracoes.Comparar returns a value, and that value becomes the
        // formatting-only flag.
        foreach (var (l, c, ent, est, ant, quem, cor) in marcasQuem)
            if (Alteracoes.Comparar(ent, est, ant, Folha.Celula(l, c)) is { } so) Marcar(l, c, new MarcaAlteracao(quem, cor, agora, ant, so, agora));
        // Blinks whenever candidates existed, even if Comparar marked none of them.
        if (marcasQuem.Count > 0) Piscar();
        CrescerLimites();
        AtualizarBarras();
        if (editando) PosicionarEditor();
        Invalidate();
        SelecaoMudou?.Invoke();
    }
    /// <summary>Outra aba mudou: recalcula esta folha.</summary>
    public void RecalcularPorOutraAba()
    {
        Folha.Recalcular();
        Invalidate();
        SelecaoMudou?.Invoke();
    }
    public void AplicarCongelarRemoto(int linhas, int colunas)
    {
        // Unlike Congelar, these values are not clamped, the scroll origin is only pushed past the
        // panes, and CongelarMudou is not raised.
        if (Folha.CongelarLinhas == linhas && Folha.CongelarColunas == colunas) return;
        Folha.CongelarLinhas = linhas; Folha.CongelarColunas = colunas;
        InvalidarQuebras();
        topo = Math.Max(topo, linhas); esq = Math.Max(esq, colunas);
        AtualizarBarras();
        Invalidate();
    }
    public void Congelar(int linhas, int colunas)
    {
        ConfirmarSeEditando();
        // Clamps frozen rows to 0–200 and columns to 0–50.
        Folha.CongelarLinhas = Math.Clamp(linhas, 0, 200);
        Folha.CongelarColunas = Math.Clamp(colunas, 0, 50);
        InvalidarQuebras();
        // The view scrolls back to the first unfrozen row and column.
        topo = Folha.CongelarLinhas;
        esq = Folha.CongelarColunas;
        AtualizarBarras(); Invalidate();
        CongelarMudou?.Invoke(Folha.CongelarLinhas, Folha.CongelarColunas);
    }
    public void Desfazer()
    {
        ConfirmarSeEditando();
        if (pilhaDesfazer.Count == 0) return;
        var a = pilhaDesfazer.Pop();
        if (a.Estrutura is { } o)
        {
            // Asks the handler for the inverse operation. If no handler is set or it fails, the
            // action goes back on the stack unchanged. After a delete, the reinserted lines are
            // then filled from the saved data.
            if (EstruturaNoBanco?.Invoke(o.Eixo, o.Pos, -o.Qtd) != true) { pilhaDesfazer.Push(a); return; }
            if (o.Qtd < 0) RestaurarExcluidas(o);
            pilhaRefazer.Push(a); return;
        }
        // Swaps the before and after sides so AplicarLocal writes the old values.
        if (a.Celulas.Count > 0) AplicarLocal(a.Celulas.Select(x => new MudancaCelula(x.L, x.C, x.Entrada, x.Estilo, x.EntradaAntes, x.EstiloAntes)).ToList(), false);
        if (a.Tamanhos.Count > 0) AplicarTamanhos(a.Tamanhos.Select(x => new MudancaTamanho(x.Tipo, x.Indice, x.Depois, x.Antes)).ToList(), false);
        if (a.TemRegras) RegrasRestauradas?.Invoke(a.RegrasAntes);
        pilhaRefazer.Push(a);
    }
    public void Refazer()
    {
        ConfirmarSeEditando();
        if (pilhaRefazer.Count == 0) return;
        var a = pilhaRefazer.Pop();
        if (a.Estrutura is { } o)
        {
            // A structural redo only repeats the operation through the handler and restores
            // nothing locally.
            if (EstruturaNoBanco?.Invoke(o.Eixo, o.Pos, o.Qtd) != true) { pilhaRefazer.Push(a); return; }
            pilhaDesfazer.Push(a); return;
        }
        if (a.Celulas.Count > 0) AplicarLocal(a.Celulas, false);
        if (a.Tamanhos.Count > 0) AplicarTamanhos(a.Tamanhos, false);
        if (a.TemRegras) RegrasRestauradas?.Invoke(a.RegrasDepois);
        pilhaDesfazer.Push(a);
    }
    /// <summary>Aplica uma mudança de estilo nas células selecionadas (com undo).</summary>
    public void AplicarEstilo(System.Func<EstiloCelula, EstiloCelula> mudar)
    {
        ConfirmarSeEditando();
        var mudancas = new List<MudancaCelula>();
        foreach (var (l, c) in CelulasSelecionadas())
        {
            var atual = Folha.Celula(l, c);
            var antes = atual?.Estilo ?? EstiloCelula.Padrao;
            var novo = mudar(antes);
            if (novo != antes)
                mudancas.Add(new MudancaCelula(l, c, atual?.Entrada ?? "", antes, atual?.Entrada ?? "", novo));
        }
        AplicarLocal(mudancas, true);
    }
    public event Action PincelMudou;
    public event Action<List<RegraCondicional>, (int l1, int c1, int l2, int c2), (int l1, int c1, int l2, int c2), (int l, int c)> RegrasCopiadas;
    /// <summary>Leva as regras de formatação condicional que cobrem a origem para o destino.</summary>
    void LevarRegras((int l1, int c1, int l2, int c2) o, (int l1, int c1, int l2, int c2) d, (int l, int c) ancora)
    {
        var regras = RegraCondicional.DaOrigem(Folha.Impressao.Condicionais, o);
        if (regras.Count > 0) RegrasCopiadas?.Invoke(regras, o, d, ancora);
    }

    // --- pincel de formatação -----------------------------------------------
    public bool PincelAtivo => pincel != null;
    /// <summary>
    /// Captures at most a 500 × 200 block of styles, and trims the stored origin to that size.
    /// Rules are taken from the trimmed origin.
    /// </summary>
    public void CopiarFormato()
    {
        ConfirmarSeEditando();
        var (l1, c1, l2, c2) = LimitarAoUsado(Selecao, true);
        var lin = Math.Min(l2 - l1 + 1, 500); var col = Math.Min(c2 - c1 + 1, 200);
        pincel = new EstiloCelula[lin, col];
        for (int i = 0; i < lin; i++) for (int j = 0; j < col; j++) pincel[i, j] = Folha.EstiloEm(l1 + i, c1 + j);
        pincelOrigem = (l1, c1, l1 + lin - 1, c1 + col - 1);
        pincelRegras = RegraCondicional.DaOrigem(Folha.Impressao.Condicionais, pincelOrigem);
        Cursor = Cursors.Hand;
        PincelMudou?.Invoke();
    }
    /// <summary>
    /// Returns at once when no painter is active, so PincelMudou is not raised twice.
    /// </summary>
    public void CancelarPincel() { if (pincel == null) return; pincel = null; Cursor = Cursors.Default; PincelMudou?.Invoke(); }
}
