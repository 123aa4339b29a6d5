using System.Data;
using System.Text;

namespace BrinoNor.PlanilhaOnline;

internal sealed partial class GradeFolha : Control
{
    private void AplicarPincel()
    {
        // The brush is read before CancelarPincel runs, so the pattern survives the cancel; with
        // no brush there is nothing to apply.
        var p = pincel;
        CancelarPincel();
        if (p == null) return;
        var (r1, c1, r2, c2) = LimitarAoUsado(Selecao, incluirVisivel: true);
        // A single target cell grows to the brush size, capped at the last row (99999) and column
        // (701). Example: a 3x2 brush at row 5, column 2 paints rows 5 to 7 and columns 2 to 3.
        if (r1 == r2 && c1 == c2) { r2 = Math.Min(99999, r1 + p.GetLength(0) - 1); c2 = Math.Min(701, c1 + p.GetLength(1) - 1); }
        var lista = new List<MudancaCelula>();
        for (int r = r1; r <= r2; r++)
            for (int c = c1; c <= c2; c++)
            {
                var cel = Folha.Celula(r, c);
                var atual = cel?.Estilo ?? EstiloCelula.Padrao;
                // The brush repeats by modulo, so a target larger than the brush gets it tiled.
                // Example: a 2-row brush over 5 rows uses brush rows 0,1,0,1,0.
                var novo = p[(r - r1) % p.GetLength(0), (c - c1) % p.GetLength(1)];
                // The entry stays the same and only the style changes. Cells already in the target
                // style are skipped, so undo holds only real changes.
                if (novo != atual) lista.Add(new MudancaCelula(r, c, cel?.Entrada ?? "", atual, cel?.Entrada ?? "", novo));
            }
        AplicarLocal(lista, registrar: true);
        SelecionarIntervalo(r1, c1, r2, c2);
        // Conditional rules copied with the brush are passed on with the painted range and its
        // top-left corner as the anchor.
        if (pincelRegras.Count > 0) RegrasCopiadas?.Invoke(pincelRegras, pincelOrigem, (r1, c1, r2, c2), (r1, c1));
    }

    // --- Mais casas / menos casas (só remontam o formato, o valor já é número) ---

    public void MudarCasas(int delta)
    {
        ConfirmarSeEditando();
        var lista = new List<MudancaCelula>();
        foreach (var (r, c) in CelulasSelecionadas())
        {
            var cel = Folha.Celula(r, c);
            var atual = cel?.Estilo ?? EstiloCelula.Padrao;
            // Currency, percent and date formats keep their own decimals, so these cells are
            // skipped.
            if (atual.Formato == "R$" || atual.Formato == "%" || atual.Formato == "data") continue;
            int? casasAtuais = Valores.CasasDoFormato(atual.Formato);
            if (casasAtuais == null)
            {
                // With the general format, text and empty cells have no number to count decimals
                // from, so they are left alone.
                if (cel?.Valor is not double) continue; // não é número: não mexe
                string mostrado = cel.Valor is double d ? Valores.Exibir(d, atual) : "";
                int v = mostrado.IndexOf(',');
                // Counts the digits after the comma as shown now. Example: "3,14" gives comma
                // index 1 and length 4, so 4 - 1 - 1 = 2 places.
                casasAtuais = v < 0 ? 0 : mostrado.Length - v - 1; // formato geral: decide pelo número na folha
            }
            // Decimal places stay between 0 and 10, so pressing past either end does nothing more.
            int casas = Math.Clamp(casasAtuais.Value + delta, 0, 10);
            // The thousands separator setting of the current format is kept.
            var novo = atual with { Formato = Valores.FormatoComCasas(casas, Valores.SemMilhar(atual.Formato)) };
            if (novo != atual) lista.Add(new MudancaCelula(r, c, cel?.Entrada ?? "", atual, cel?.Entrada ?? "", novo));
        }
        AplicarLocal(lista, registrar: true);
    }

    // Número fixo de casas. Moeda, porcentagem e data com valor ficam como estão.
    public void DefinirCasas(int casas)
    {
        ConfirmarSeEditando();
        var lista = new List<MudancaCelula>();
        foreach (var (r, c) in CelulasSelecionadas())
        {
            var cel = Folha.Celula(r, c);
            var atual = cel?.Estilo ?? EstiloCelula.Padrao;
            // Unlike MudarCasas, an empty cell with currency, percent or date format still gets
            // the fixed-decimals format.
            if ((atual.Formato == "R$" || atual.Formato == "%" || atual.Formato == "data") && cel?.Valor != null) continue;
            var novo = atual with { Formato = Valores.FormatoComCasas(casas, Valores.SemMilhar(atual.Formato)) };
            if (novo != atual)
                lista.Add(new MudancaCelula(r, c, cel?.Entrada ?? "", atual, cel?.Entrada ?? "", novo));
        }
        AplicarLocal(lista, registrar: true);
    }
    public void AlternarMilhar()
    {
        ConfirmarSeEditando();
        // Marcado quando a primeira célula não tem. Aí troca em todas.
        bool ligar = !Valores.SemMilhar(EstiloAtivo.Formato);
        var lista = new List<MudancaCelula>();
        foreach (var (r, c) in CelulasSelecionadas())
        {
            var cel = Folha.Celula(r, c);
            var atual = cel?.Estilo ?? EstiloCelula.Padrao;
            // Moeda e porcentagem já usam milhar sempre. Não mexe.
            if (atual.Formato == "R$" || atual.Formato == "%" || atual.Formato == "data") continue;
            int? casasAtuais = Valores.CasasDoFormato(atual.Formato);
            if (casasAtuais == null)
            {
                // Under the general format only number values get a decimal count; text and empty
                // cells are skipped.
                if (cel?.Valor is not double dv) continue; // texto continua texto
                string mostrado = Valores.Exibir(dv, atual); int v = mostrado.IndexOf(',');
                casasAtuais = v < 0 ? 0 : mostrado.Length - v - 1; // formato geral: decide pelo número que está na folha
            }
            // The current number of decimals is kept and only the thousands separator changes.
            var novo = atual with { Formato = Valores.FormatoComCasas(casasAtuais.Value, ligar) };
            if (novo != atual)
                lista.Add(new MudancaCelula(r, c, cel?.Entrada ?? "", atual, cel?.Entrada ?? "", novo));
        }
        AplicarLocal(lista, registrar: true);
    }

    // Dados > Classificar faixa. Se só uma célula está marcada, pega a tabela usada inteira.
    // A primeira linha vira cabeçalho se parece: só texto, e negrito/fundo ou número logo abaixo.
    public (bool ok, string aviso) Classificar(bool crescente)
    {
        ConfirmarSeEditando();
        var (fim, usaCol) = Folha.UsadoComConteudo();
        // fim is the count of used rows, so 0 means no content.
        if (fim == 0) return (false, "A aba está vazia.");
        var (r1, c1, r2, c2) = Selecao;
        bool cabecalho = false;
        if (r1 == r2 && c1 == c2) // só a célula ativa: classifica a tabela a partir de onde está
        {
            // Frozen rows stay in place: with one cell selected, sorting starts below them.
            r1 = Folha.CongelarLinhas;
            r2 = fim - 1;
            c1 = 0; c2 = usaCol - 1;
            // Sem nada congelado: se a 1ª linha é título/cabeçalho (negrito ou fundo, texto por cima de número), fica parada.
            if (r1 == 0)
            {
                bool textoEm1 = true, estiloEm1 = false, numAbaixo = false;
                for (int c = c1; c <= c2; c++)
                {
                    var a = Folha.Celula(0, c);
                    // A number or date in row 0 means row 0 is data, not a header.
                    if (a?.Valor is double or DateTime) textoEm1 = false;
                    if (a is { Estilo: var e } && (e.Negrito || e.Fundo != 0)) estiloEm1 = true;
                    if (Folha.Celula(1, c)?.Valor is double) numAbaixo = true;
                }
                // Row 0 stays fixed only if it is all non-number and is either styled or has a
                // number right below it.
                if (textoEm1 && (estiloEm1 || numAbaixo)) { r1 = 1; cabecalho = true; }
            }
        }
        else { r2 = Math.Min(r2, fim - 1); c2 = Math.Min(c2, Math.Max(c1, usaCol - 1)); }
        // Fewer than two rows gives nothing to sort. Clamping to the used area can also shrink the
        // range to this.
        if (r2 <= r1) return (false, "Selecione as linhas que quer classificar (pelo menos duas).");
        // Chave: a coluna atual se está dentro da faixa, senão a primeira da faixa.
        int chave = Math.Clamp(ColunaAtual, c1, c2);
        // Ordem das linhas. Índice desempata para a ordenação ser estável (mesma saída em qualquer quicksort).
        var ordem = Enumerable.Range(r1, r2 - r1 + 1).ToList();
        Comparison<int> cmp = (a, b) =>
        {
            var va = Folha.Celula(a, chave)?.Valor; var vb = Folha.Celula(b, chave)?.Valor;
            int pa = Criterio(va), pb = Criterio(vb);
            // Rank 4 goes to the same end whatever the direction, since this return ignores
            // crescente.
            if (pa == 4 || pb == 4) return pa.CompareTo(pb);
            // Rows are grouped by the rank from Criterio first, and values are compared only within
            // the same rank.
            int cmp2 = pa != pb ? pa.CompareTo(pb) : MotorFormulas.Comparar(va, vb);
            return crescente ? cmp2 : -cmp2;
        };
        ordem = ordem.Select((l, i) => (l, i)).OrderBy(x => x, Comparer<(int l, int i)>.Create((x, y) =>
        {
            int d = cmp(x.l, y.l);
            return d != 0 ? d : x.i.CompareTo(y.i); // estável: empate mantém a ordem anterior
        })).Select(x => x.l).ToList();
        var lista = new List<MudancaCelula>();
        for (int i = 0; i < ordem.Count; i++)
        {
            int destino = r1 + i, origem = ordem[i];
            // Rows already in their place are not rewritten.
            if (destino == origem) continue;
            for (int c = c1; c <= c2; c++)
            {
                var co = Folha.Celula(origem, c);
                var cd = Folha.Celula(destino, c);
                string no = co?.Entrada ?? "";
                // Formulas are shifted by the row distance so relative references move with the
                // row. Example: =A2 moved from row 5 to row 2 becomes a reference 3 rows up.
                if (no.Length > 1 && no[0] == '=') no = "=" + MotorFormulas.Deslocar(no[1..], destino - origem, 0); // referência relativa vai junto
                var inovo = co?.Estilo ?? EstiloCelula.Padrao;
                // Cells that would come out identical are skipped, so undo only holds real
                // changes.
                if (no == (cd?.Entrada ?? "") && inovo == (cd?.Estilo ?? EstiloCelula.Padrao)) continue;
                lista.Add(new MudancaCelula(destino, c, cd?.Entrada ?? "", cd?.Estilo ?? EstiloCelula.Padrao, no, inovo));
            }
        }
        AplicarLocal(lista, registrar: true);
        SelecionarIntervalo(r1, c1, r2, c2);
        string sentido = crescente ? "de A a Z" : "de Z a A";
        // Rows are shown 1-based, so r1 + 1 is the number the user sees.
        return (true, $"Linhas {r1 + 1} a {r2 + 1} classificadas {sentido} pela coluna {BrinoNor.PlanilhaOnline.Folha.NomeColuna(chave)}{(cabecalho ? " (a 1ª linha ficou como cabeçalho)" : "")}. Ctrl+Z desfaz");
    }

    // Negrito, itálico e sublinhado: liga ou desliga conforme a célula ativa, em toda a seleção.

    public void AlternarNegrito() { bool v = !EstiloAtivo.Negrito; AplicarEstilo(e => e with { Negrito = v }); }
    public void AlternarItalico() { bool v = !EstiloAtivo.Italico; AplicarEstilo(e => e with { Italico = v }); }
    public void AlternarSublinhado() { bool v = !EstiloAtivo.Sublinhado; AplicarEstilo(e => e with { Sublinhado = v }); }

    // --- Limpar: conteúdo, ou conteúdo e formatação ---

    public void Limpar()
    {
        ConfirmarSeEditando();
        var lista = new List<MudancaCelula>();
        foreach (var (r, c) in CelulasSelecionadas())
        {
            var cel = Folha.Celula(r, c);
            // Only the content is cleared. The style stays, and cells with no entry produce no
            // undo step.
            if (cel != null && (cel.Entrada?.Length ?? 0) > 0)
                lista.Add(new MudancaCelula(r, c, cel.Entrada, cel.Estilo, "", cel.Estilo));
        }
        AplicarLocal(lista, registrar: true);
    }

    public void LimparTudo()
    {
        ConfirmarSeEditando();
        var lista = new List<MudancaCelula>();
        foreach (var (r, c) in CelulasSelecionadas())
        {
            var cel = Folha.Celula(r, c);
            // Cells with only a style still count, since that style is removed too.
            if (cel != null && (cel.Entrada.Length > 0 || cel.Estilo != EstiloCelula.Padrao))
                lista.Add(new MudancaCelula(r, c, cel.Entrada, cel.Estilo, "", EstiloCelula.Padrao));
        }
        AplicarLocal(lista, registrar: true);
    }

    // Escreve um lote de uma vez.
    // Só o que de fato muda entra na conta, e tudo volta de uma vez no ctrl+z.
    public int DefinirEntradas(IEnumerable<(int linha, int coluna, string entrada)> lista)
    {
        ConfirmarSeEditando();
        var mudancas = new List<MudancaCelula>();
        foreach (var (r, c, novo) in lista)
        {
            var cel = Folha.Celula(r, c);
            string atual = cel?.Entrada ?? "";
            // Writing the same text again is not counted and not added to undo.
            if (atual == novo) continue;
            var estilo = cel?.Estilo ?? EstiloCelula.Padrao;
            // The existing style is kept; only the entry changes.
            mudancas.Add(new MudancaCelula(r, c, cel?.Entrada ?? "", estilo, novo, estilo));
        }
        AplicarLocal(mudancas, registrar: true);
        return mudancas.Count;
    }

    // A fórmula que o Excel bota ao clicar no Σ. Procura números logo acima da célula ativa;
    // se não houver, à esquerda.
    public string SomaAutomatica()
    {
        ConfirmarSeEditando();
        int l = LinhaAtual, c = ColunaAtual;
        // Tries above first, then to the left, the same order as Excel.
        var a = new Fronteira { l = l, c = c };
        string? intervalo = Auto(-1, 0, ref a) ?? Auto(0, -1, ref a);
        if (intervalo == null) return "Não achei números logo acima nem à esquerda desta célula.";
        DefinirEntrada(l, c, $"=SOMA({intervalo})");
        return "";
    }

    // Valor da célula escrito como entrada. Texto que seria lido como outra coisa ganha aspa.
    private static string ValorComoEntrada(CelulaFolha? cel)
    {
        switch (cel?.Valor)
        {
            case null: return "";
            // Up to 15 decimals with no trailing zeros, in the Br culture, so reading the entry
            // back gives the same number.
            case double d: return d.ToString("0.###############", Valores.Br);
            // Midnight dates drop the time, so date-only cells copy as a plain date.
            case DateTime dt: return dt.TimeOfDay == TimeSpan.Zero ? dt.ToString("dd/MM/yyyy", Valores.Br) : dt.ToString("dd/MM/yyyy HH:mm", Valores.Br);
            case bool b: return b ? "VERDADEIRO" : "FALSO";
            case ErroFolha er: return "'" + er.Codigo; // erro salvo com aspa vive como texto de verdade na próxima leitura
            // Text that starts with an apostrophe or =, or that would be read as something other
            // than text, gets a leading apostrophe so it stays text when pasted.
            case string s: return s.Length > 0 && (s[0] is '\'' or '=' || Valores.DaEntrada(s) is not string) ? "'" + s : s;
            default: return cel.Valor.ToString() ?? "";
        }
    }

    public void Copiar()
    {
        // The cut flag is cleared only when the copy worked; a failed copy leaves a pending cut as
        // it was.
        if (CopiarSelecao()) recortou = false;
    }

    // Devolve se copiou. O que a área de transferência recebeu tem: texto puro (valores exibidos, sem
    // casa a mais), um formato interno com as entradas exatas (fórmula, aspa, data) e os estilos.
    private bool CopiarSelecao()
    {
        ConfirmarSeEditando();
        var lista = outrasSelecoes.Concat(new[] { Selecao }).ToList();

        // Cada parte é limitada ao que está usado: linha ou coluna inteira não vira milhões de células.
        var lim = lista.Select(f => LimitarAoUsado(f, false)).ToList();

        // These flags record whether every part was whole rows (columns 0 to 701) or whole columns
        // (rows 0 to 99999), before the parts are trimmed to the used area.
        bool todasColunas = lista.All(f => f.Item2 == 0 && f.Item4 == 701);
        bool todasLinhas = lista.All(f => f.Item1 == 0 && f.Item3 == 99999);
        List<int> rs, cs;
        // Several parts must share the same columns or the same rows so they can join into one
        // rectangle. Distinct removes overlaps, and Order keeps the sheet's order.
        if (lim.Count == 1)
            (rs, cs) = (DeAte(lim[0].Item1, lim[0].Item3).ToList(), DeAte(lim[0].Item2, lim[0].Item4).ToList());
        else if (lim.All(f => f.Item2 == lim[0].Item2 && f.Item4 == lim[0].Item4)) // mesma coluna: empilha as linhas
            (rs, cs) = (lim.SelectMany(f => DeAte(f.Item1, f.Item3)).Distinct().Order().ToList(), DeAte(lim[0].Item2, lim[0].Item4).ToList());
        else if (lim.All(f => f.Item1 == lim[0].Item1 && f.Item3 == lim[0].Item3)) // mesma linha: junta as colunas
            (rs, cs) = (DeAte(lim[0].Item1, lim[0].Item3).ToList(), lim.SelectMany(f => DeAte(f.Item2, f.Item4)).Distinct().Order().ToList());
        else
        {
            MessageBox.Show("Não dá para copiar assim.\n\nQuando você marca várias partes (Ctrl + clique), elas precisam estar nas mesmas colunas (ex.: linhas inteiras) ou nas mesmas linhas.", "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }

        var textos = new List<List<string>>();
        var estilos = new List<List<string>>();
        var entradas = new List<List<string>>();
        var sb = new StringBuilder();
        foreach (int r in rs)
        {
            var lt = new List<string>(); var le = new List<string>(); var ln = new List<string>();
            bool primeira = true;
            foreach (int c in cs)
            {
                var cel = Folha.Celula(r, c);
                lt.Add(cel?.Entrada ?? "");
                le.Add(cel?.Estilo.ParaTexto() ?? "");
                ln.Add(ValorComoEntrada(cel));
                if (!primeira) sb.Append('\t');
                primeira = false;
                var texto = cel == null ? "" : Valores.Exibir(cel.Valor, cel.Estilo);
                // Cells with a tab or line break are quoted, with inner quotes doubled, so the
                // tab-separated text keeps its grid.
                sb.Append(texto.Contains('\n') || texto.Contains('\t') ? "\"" + texto.Replace("\"", "\"\"") + "\"" : texto);
            }
            textos.Add(lt); estilos.Add(le); entradas.Add(ln);
            sb.Append("\r\n");
        }
        try
        {
            var dados = new DataObject();
            dados.SetData(DataFormats.UnicodeText, sb.ToString());
            // Formatação condicional vai junto só quando a cópia é uma parte só.
            bool foraDaFaixa = lim.Count > 1; // várias partes: guarda as linhas e colunas copiadas
            // Conditional rules go with the copy only when it is one part, since they are tied to
            // one range.
            var condicionais = foraDaFaixa ? new List<RegraCondicional>() : RegraCondicional.DaOrigem(Folha.Impressao.Condicionais, lim[0]);
            var pacote = new Recorte(rs[0], cs[0], textos, estilos, entradas, condicionais.Count > 0 ? condicionais : null,
                foraDaFaixa ? rs.ToArray() : null, foraDaFaixa ? cs.ToArray() : null, todasColunas, todasLinhas);
            dados.SetData(FormatoInterno, new MemoryStream(Encoding.UTF8.GetBytes(System.Text.Json.JsonSerializer.Serialize(pacote))));
            // Retries up to 5 times, 100 ms apart, in case another program is holding the
            // clipboard.
            Clipboard.SetDataObject(dados, copy: true, 5, 100);
            MostrarFormigas(lim);
            return true;
        }
        catch (Exception ex)
        {
            MessageBox.Show("Não consegui copiar: " + ex.Message, "Planilha");
            return false;
        }
    }

    public void Recortar()
    {
        // The cells are cleared only after the clipboard has them, so a failed copy loses nothing.
        if (!CopiarSelecao()) return; // se não copiou, não apaga nada
        recortou = true;
        var lista = new List<MudancaCelula>();
        foreach (var (r, c) in CelulasSelecionadas())
        {
            var cel = Folha.Celula(r, c);
            // Cut also resets the style, not just the content.
            if (cel != null) lista.Add(new MudancaCelula(r, c, cel.Entrada, cel.Estilo, "", EstiloCelula.Padrao));
        }
        AplicarLocal(lista, registrar: true);
    }

    public void Colar() => ColarEspecial(ModoColar.Tudo, false);
    public void Colar(bool soValores) => ColarEspecial(soValores ? ModoColar.Valores : ModoColar.Tudo, false);

    public void PedirColarEspecial()
    {
        ConfirmarSeEditando();
        using var tela = new TelaColarEspecial(ultimoModoColar, ultimoTransporColar);
        if (tela.ShowDialog(FindForm()) != DialogResult.OK) { Focus(); return; }
        ultimoModoColar = tela.Modo;
        ultimoTransporColar = tela.Transpor;
        ColarEspecial(tela.Modo, tela.Transpor);
        Focus();
    }

    public void ColarEspecial(ModoColar modo, bool transpor)
    {
        ConfirmarSeEditando(); // colar em cima de uma célula em edição: primeiro confirma o que estava digitando
        try
        {
            var dados = Clipboard.GetDataObject();
            if (dados == null) return;
            // Primeiro o que foi copiado aqui dentro: traz fórmula e estilo junto.
            if (LerInterno(dados) is Recorte recorte && recorte.E is { Count: > 0 })
            {
                ColarRecorte(recorte, modo, transpor, mostrarOpcoes: true);
                return;
            }
            // Depois o que veio de fora: só o texto, sem visual.
            if (modo is ModoColar.Formatos or ModoColar.FormatacaoCondicional)
            {
                MessageBox.Show("O que está copiado não veio da planilha, então não tem visual nem formatação condicional para colar.\n\nCopie as células aqui da planilha (Ctrl+C) e escolha de novo.", "Colar especial", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (dados.GetDataPresent(DataFormats.UnicodeText) && dados.GetData(DataFormats.UnicodeText) is string texto && texto.Length > 0)
            {
                var (r, c) = (Selecao.Item1, Selecao.Item2);
                var lista = new List<MudancaCelula>();
                var blocoTxt = LerTsv(texto);
                if (transpor) blocoTxt = ColagemFolha.Transpor(blocoTxt);
                for (int lin = 0; lin < blocoTxt.Count; lin++)
                    for (int col = 0; col < blocoTxt[lin].Count; col++)
                    {
                        int dr = r + lin, dc = c + col;
                        // Cells beyond the last row (99999) or column (701) are dropped; the rest
                        // still get pasted.
                        if (dr >= Folha.MaxLinhas || dc >= Folha.MaxColunas) continue;
                        var cel = Folha.Celula(dr, dc);
                        // Text from outside changes only the entry. The target keeps its style,
                        // and even cells that stay the same are added to undo.
                        lista.Add(new MudancaCelula(dr, dc, cel?.Entrada ?? "", cel?.Estilo ?? EstiloCelula.Padrao,
                            blocoTxt[lin][col], cel?.Estilo ?? EstiloCelula.Padrao));
                    }
                AplicarLocal(lista, registrar: true);
                // Rows can differ in length, so the widest row sets the selection width, with at
                // least 1.
                var bloco = blocoTxt.Count == 0 ? 1 : blocoTxt.Max(x => x.Count);
                SelecionarIntervalo(r, c, Math.Min(99999, r + blocoTxt.Count - 1), Math.Min(701, c + bloco - 1));
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show("Não consegui colar: " + ex.Message, "Planilha");
        }
    }
}
