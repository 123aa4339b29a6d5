namespace BrinoNor.PlanilhaOnline;

/// <summary>Uma regra de "formatação condicional", no jeito do Google: pinta o fundo e/ou as
/// cores do TEXTO das células de uma área, quando elas satisfazem uma condição.</summary>
internal sealed record RegraCondicional
{
    /// <summary>A área da folha que a regra cobre, entre-chaves <c>{L1,C1,L2,C2}</c> em índices
    /// de 0: L1 = linha do canto de cima, C1 = coluna da esquerda, L2/C2 = canto de
    /// baixo/direita. Vazio = regra sem área marcada.</summary>
    public int[] Area { get; init; } = new int[4];

    public TipoRegra Tipo { get; init; }

    /// <summary>O valor da condição ("150", "2024-01-01", "Pago;Atrasado"...). O 1º da faixa em
    /// <see cref="TipoRegra.Entre"/>/<see cref="TipoRegra.ForaDe"/> e <see cref="TipoRegra.Escala"/>.</summary>
    public string Valor1 { get; init; } = "";

    /// <summary>O 2º valor da mesma condição (o fim da faixa, ou o meio da escala).</summary>
    public string Valor2 { get; init; } = "";

    /// <summary>A cor de fundo da célula quando a regra bate.</summary>
    public int Fundo { get; init; }

    /// <summary>A cor do TEXTO quando a regra bate.</summary>
    public int Cor { get; init; }

    /// <summary>Deixa o texto em negrito quando a regra bate.</summary>
    public bool Negrito { get; init; }

    /// <summary>Cores da escala de cor (<see cref="TipoRegra.Escala"/>): o menor valor da área é
    /// pintado com <see cref="CorMin"/>, o do meio com <see cref="CorMeio"/> e o maior com
    /// <see cref="CorMax"/> — e o resto, em degradê.</summary>
    public int CorMin { get; init; }
    public int CorMeio { get; init; }
    public int CorMax { get; init; }

    // ---------- acesso fácil à área ----------

    /// <summary>Linha do canto de cima da área (0 se a área está inválida/vazia).</summary>
    public int L1 => Area.Length == 4 ? Area[0] : 0;
    /// <summary>
    /// An area without four numbers reads as the cell (0,0) for all four corners.
    /// </summary>
    public int C1 => Area.Length == 4 ? Area[1] : 0;
    public int L2 => Area.Length == 4 ? Area[2] : 0;
    public int C2 => Area.Length == 4 ? Area[3] : 0;

    /// <summary>A célula (<paramref name="l"/>,<paramref name="c"/>) está dentro da área da regra?</summary>
    public bool Contem(int l, int c) => l >= L1 && l <= L2 && c >= C1 && c <= C2;

    /// <summary>
    /// Edges are inclusive: areas that share even one cell count as touching.
    /// </summary>
    public bool Encosta(int l1, int c1, int l2, int c2)
        => l2 >= L1 && l1 <= L2 && c2 >= C1 && c1 <= C2;

    /// <summary>O texto que descreve a falha (<see cref="AvaliadorCondicional.ProblemaNaFormula"/>)
    /// de uma fórmula de regra.</summary>
    public static string? ProblemaNaFormulaTexto(string? formula)
        => AvaliadorCondicional.ProblemaNaFormula(formula);

    /// <summary>Os tipos que o utilizador pode escolher, com o nome que aparece na tela.</summary>
    public static readonly (TipoRegra Tipo, string Nome)[] Nomes =
    [
        (TipoRegra.Maior, "Maior que"),
        (TipoRegra.MaiorIgual, "Maior ou igual a"),
        (TipoRegra.Menor, "Menor que"),
        (TipoRegra.MenorIgual, "Menor ou igual a"),
        (TipoRegra.Entre, "Entre"),
        (TipoRegra.ForaDe, "Fora de (não está entre)"),
        (TipoRegra.Igual, "Igual a"),
        (TipoRegra.Diferente, "Diferente de"),
        (TipoRegra.Contem, "Texto que contém"),
        (TipoRegra.NaoContem, "Texto que não contém"),
        (TipoRegra.ComecaCom, "Texto que começa com"),
        (TipoRegra.TerminaCom, "Texto que termina com"),
        (TipoRegra.Vazia, "Célula vazia"),
        (TipoRegra.NaoVazia, "Célula preenchida"),
        (TipoRegra.Duplicados, "Valores repetidos (duplicados)"),
        (TipoRegra.Unicos, "Valores que não se repetem (únicos)"),
        (TipoRegra.Maiores, "Os N maiores"),
        (TipoRegra.Menores, "Os N menores"),
        (TipoRegra.AcimaMedia, "Acima da média"),
        (TipoRegra.AbaixoMedia, "Abaixo da média"),
        (TipoRegra.Escala, "Escala de cores"),
        (TipoRegra.Barra, "Barra de dados"),
        (TipoRegra.Formula, "Usar uma fórmula (pintar a linha, olhar outra coluna...)"),
    ];

    /// <summary>O nome do tipo como aparece na lista.</summary>
    public static string NomeDo(TipoRegra t) => Nomes.FirstOrDefault(x => x.Tipo == t).Nome ?? t.ToString();

    /// <summary>Quantos valores o tipo pede na condição: 0 (faz sozinho), 1 (um valor) ou 2
    /// (uma faixa).</summary>
    public static int Valores(TipoRegra t) => t switch
    {
        TipoRegra.Vazia or TipoRegra.NaoVazia or TipoRegra.Duplicados or TipoRegra.Unicos
            or TipoRegra.AcimaMedia or TipoRegra.AbaixoMedia or TipoRegra.Escala or TipoRegra.Barra => 0,
        TipoRegra.Entre or TipoRegra.ForaDe => 2,
        _ => 1,
    };

    // ---------------------------------------------------------------------
    // EDITOR DE REGRAS (o diálogo "Gerenciar regras de formatação").
    // ---------------------------------------------------------------------

    /// <summary>O intervalo A1 da área ("B2:F20", ou "A:C" se for só colunas, ou a célula se for
    /// uma, sozinha).</summary>
    public string Intervalo()
    {
        // Área de uma célula só: mostra apenas o endereço dela.
        if (L1 == L2 && C1 == C2) return Folha.Endereco(L1, C1);
        // Only an area from row 0 to row 99999 prints as columns alone, matching what LerIntervalo
        // builds for "A:D".
        if (L1 == 0 && L2 == 99999) return Folha.NomeColuna(C1) + ":" + Folha.NomeColuna(C2);
        return Folha.Endereco(L1, C1) + ":" + Folha.Endereco(L2, C2);
    }

    /// <summary>Frase que descreve a regra (a lista da caixa).</summary>
    public string Descricao() => Tipo switch
    {
        TipoRegra.Entre => "Entre " + Valor1 + " e " + Valor2,
        TipoRegra.ForaDe => "Fora de " + Valor1 + " a " + Valor2,
        TipoRegra.Maiores => "Os " + Valor1 + " maiores",
        TipoRegra.Menores => "Os " + Valor1 + " menores",
        TipoRegra.Contem or TipoRegra.NaoContem or TipoRegra.ComecaCom or TipoRegra.TerminaCom
            => NomeDo(Tipo) + " \"" + Valor1 + "\"",
        TipoRegra.Formula => "Fórmula: " + Valor1,
        _ => Valores(Tipo) == 1 ? NomeDo(Tipo) + " " + Valor1 : NomeDo(Tipo),
    };

    /// <summary>Lê o intervalo digitado pelo utilizador: "A1:C20", "C2", "A:D" (colunas todas)
    /// ou "A1" sozinha. Um endereço sem o de baixo/direita pega SÓ ele.
    /// Devolve false se não for nada disso.</summary>
    public static bool LerIntervalo(string texto, out int[] area)
    {
        area = [];
        string t = (texto ?? "").Trim().Replace("$", "").Replace(" ", "").ToUpperInvariant();
        if (t.Length == 0) return false;
        string[] partes = t.Split(':');
        // More than one ':' is rejected; one part means a single cell.
        if (partes.Length > 2) return false;

        // "A:D" / "D:A" (a forma que o Google usa para o cabeçalho): faixa de COLUNAS, todas as
        // linhas. Coluna a partir da 703ª ⇒ coluna que não existe ⇒ falha.
        if (partes.All(s => s.Length > 0 && s.Length <= 3 && s.All(ch => ch is >= 'A' and <= 'Z')))
        {
            // Letters are read as base 26 without a zero digit, starting at 0. "A" is 0, "Z" is
            // 25, "AA" is 26, and "ZZ" is 701, so three letters from "AAA" on give 702 or more.
            static int Coluna(string s) { int c = 0; foreach (char ch in s) c = c * 26 + (ch - 'A' + 1); return c - 1; }
            int col1 = Coluna(partes[0]), col2 = Coluna(partes[^1]);
            if (col1 >= Folha.MaxColunas || col2 >= Folha.MaxColunas) return false;
            // A column-only range covers rows 0 to 99999, the same values Intervalo checks to
            // print it back as "A:C".
            area = [0, Math.Min(col1, col2), 99999, Math.Max(col1, col2)]; // até a última linha que couber
            return true;
        }

        // Something like "A1:B" fails here, because the letter-only form needs both parts made of
        // letters.
        if (!Folha.LerEndereco(partes[0], out int l1, out int c1)) return false;
        var (l2, c2) = (l1, c1);
        if (partes.Length == 2 && !Folha.LerEndereco(partes[1], out l2, out c2)) return false;
        // Corners are put in order, so "C5:A1" reads the same as "A1:C5".
        area = [Math.Min(l1, l2), Math.Min(c1, c2), Math.Max(l1, l2), Math.Max(c1, c2)];
        return true;
    }

    /// <summary>Outra cópia desta regra, com outra área; numa regra de fórmula, as referências
    /// andam junto com o canto de cima da área.</summary>
    public RegraCondicional ComArea(int l1, int c1, int l2, int c2)
    {
        string v1 = Valor1;
        if (Tipo == TipoRegra.Formula)
        {
            string f = v1.Trim().TrimStart('=');
            // The formula is rewritten only when the top-left corner moves. Changing just the
            // bottom-right corner leaves it as is.
            if (f.Length > 0 && (l1 != L1 || c1 != C1))
                v1 = "=" + MotorFormulas.Deslocar(f, l1 - L1, c1 - C1);
        }
        return this with { Area = [l1, c1, l2, c2], Valor1 = v1 };
    }

    /// <summary>A regra virada ao avesso em torno de (<paramref name="oL"/>,<paramref name="oC"/>):
    /// área com linha trocada por coluna.</summary>
    public RegraCondicional Transposta(int oL, int oC)
        => ComArea(oL + (C1 - oC), oC + (L1 - oL), oL + (C2 - oC), oC + (L2 - oL));

    /// <summary>A parte desta regra que cai dentro do retângulo dado (null se não tocar nada).</summary>
    public RegraCondicional? Recortar(int l1, int c1, int l2, int c2)
    {
        if (!Encosta(l1, c1, l2, c2)) return null;
        // This is the overlap of the two rectangles; Encosta above ensures it is not empty.
        int a1 = Math.Max(L1, l1), b1 = Math.Max(C1, c1), a2 = Math.Min(L2, l2), b2 = Math.Min(C2, c2);
        return ComArea(a1, b1, a2, b2);
    }

    /// <summary>Copiar/recortar: as regras que cruzam a área do recorte, já dentro dela.</summary>
    public static List<RegraCondicional> DaOrigem(RegraCondicional[] regras, (int L1, int C1, int L2, int C2) o)
        => (regras ?? []).Where(r => r.Area.Length == 4).Select(r => r.Recortar(o.L1, o.C1, o.L2, o.C2))
                         .OfType<RegraCondicional>().ToList();

    /// <summary>Colar: as regras copiadas da origem <paramref name="o"/> repetem-se em ladrilhos
    /// sobre o destino <paramref name="d"/>, a partir de <paramref name="ancora"/>; o que as regras
    /// atuais tinham dentro do destino é tirado antes. Colado grande demais não ladrilha.</summary>
    public static RegraCondicional[] Colar(RegraCondicional[] atuais, List<RegraCondicional> copiadas,
        (int L1, int C1, int L2, int C2) o, (int L1, int C1, int L2, int C2) d, (int L, int C) ancora)
    {
        // Rules first lose their cells inside the destination, so the pasted rules replace them
        // instead of stacking on them.
        List<RegraCondicional> mantidas = TirarDa(atuais ?? [], d).ToList(); // o que fica fora do destino
        int ah = o.L2 - o.L1 + 1, aw = o.C2 - o.C1 + 1;
        // Math.Floor on a double keeps tile indices correct when the destination starts above or
        // left of the anchor. With d.L1 - ancora.L = -1 and ah = 3, Floor gives -1, while integer
        // division would give 0 and skip that tile.
        int jI = (int)Math.Floor((d.L1 - ancora.L) / (double)ah), jF = (int)Math.Floor((d.L2 - ancora.L) / (double)ah);
        int kI = (int)Math.Floor((d.C1 - ancora.C) / (double)aw), kF = (int)Math.Floor((d.C2 - ancora.C) / (double)aw);
        // ladrilhos demais: não cola regra nenhuma
        if ((long)(jF - jI + 1) * (kF - kI + 1) * Math.Max(1, copiadas.Count) > 400_000) return mantidas.ToArray();
        List<RegraCondicional> novas = [];
        for (int j = jI; j <= jF; j++)
            for (int k = kI; k <= kF; k++)
            {
                // This is the shift that carries the origin corner onto tile (j, k). With anchor
                // row 10, ah = 3, j = 2 and o.L1 = 4, rows move by 10 + 6 - 4 = 12.
                int dl = ancora.L + j * ah - o.L1, dc = ancora.C + k * aw - o.C1;
                foreach (RegraCondicional r in copiadas)
                {
                    // já desloca COM a fórmula e apara no destino
                    var moved = r.ComArea(r.L1 + dl, r.C1 + dc, r.L2 + dl, r.C2 + dc).Recortar(d.L1, d.C1, d.L2, d.C2);
                    // A tile that starts before the anchor can leave a piece at a negative row or
                    // column; such pieces are dropped.
                    if (moved is not null && moved.L1 >= 0 && moved.C1 >= 0) novas.Add(moved);
                }
            }
        // Pasted and kept rules are merged again, so a paste next to an identical rule rejoins it.
        return Juntar([.. novas, .. mantidas]).ToArray(); // remonta o que dá agora também
    }

    /// <summary>Tira de cada regra o que cai dentro de <paramref name="d"/>: as que não tocam
    /// ficam inteiras; as que tocam viram só o que sobra fora (partidas em até 4 pedaços: acima,
    /// abaixo e dos dois lados).</summary>
    public static List<RegraCondicional> TirarDa(IEnumerable<RegraCondicional> regras,
        (int L1, int C1, int L2, int C2) d)
    {
        List<RegraCondicional> saldo = [];
        foreach (RegraCondicional r in regras)
        {
            void Parte(int l1, int c1, int l2, int c2)
            {
                // A side with nothing left, such as a rule starting exactly at the band, yields an
                // empty range and is skipped.
                if (l1 > l2 || c1 > c2) return; // pedaço vazio
                RegraCondicional? p = r.ComArea(l1, c1, l2, c2);
                if (p is not null) saldo.Add(p);
            }
            // Rules without a four-number area are dropped from the result, not kept.
            if (r.Area.Length != 4) continue;
            if (!r.Encosta(d.L1, d.C1, d.L2, d.C2)) { saldo.Add(r); continue; }
            // Only the overlapping band is removed. The pieces above and below take the full width
            // of the rule.
            int l1 = Math.Max(d.L1, r.L1), l2 = Math.Min(d.L2, r.L2); // o pedaço riscado (na linha)
            int c1 = Math.Max(d.C1, r.C1), c2 = Math.Min(d.C2, r.C2); // e na coluna
            Parte(r.L1, r.C1, l1 - 1, r.C2); // acima
            Parte(l2 + 1, r.C1, r.L2, r.C2); // abaixo
            // The left and right pieces cover only the rows of the band, so no cell is kept twice.
            Parte(l1, r.C1, l2, c1 - 1);     // à esquerda
            Parte(l1, c2 + 1, l2, r.C2);     // à direita
        }
        return saldo;
    }

    /// <summary>As duas regras são a mesma (tipo, cores, condições); numa regra de fórmula,
    /// a do outro, levada para o canto desta, tem de dar a mesma fórmula (sem contar espaços).</summary>
    private bool MesmaRegraQue(RegraCondicional o)
    {
        if (Tipo != o.Tipo || Fundo != o.Fundo || Cor != o.Cor || Negrito != o.Negrito
            || CorMin != o.CorMin || CorMeio != o.CorMeio || CorMax != o.CorMax || Valor2 != o.Valor2)
            return false;
        if (Tipo != TipoRegra.Formula)
            return Valor1 == o.Valor1;
        // The other formula is moved to this rule's top-left corner before comparing. Two pieces
        // cut from one formula rule therefore count as the same rule even though their written
        // references differ.
        return o.ComArea(L1, C1, L1, C1).Valor1.Replace(" ", "") == Valor1.Replace(" ", "");
    }

    /// <summary>Repete até não mexer: duas regras iguais cujas áreas se tocam ou colam por um
    /// lado (mesma largura ou mesma altura) viram uma regra só, com a área unida.</summary>
    public static List<RegraCondicional> Juntar(List<RegraCondicional> regras)
    {
        List<RegraCondicional> l = regras.ToList();
        bool mudou = true;
        while (mudou)
        {
            mudou = false;
            // After each merge, indices and the list have changed, so the scan starts over. It
            // ends when a full pass merges nothing.
            for (int i = 0; i < l.Count && !mudou; i++)
                for (int j = i + 1; j < l.Count && !mudou; j++)
                {
                    RegraCondicional a = l[i], b = l[j];
                    // The +1 lets areas that only touch count as joinable, not just overlapping
                    // ones. Rows 0–4 and 5–9 in the same columns become rows 0–9.
                    bool vr = a.C1 == b.C1 && a.C2 == b.C2 && b.L1 <= a.L2 + 1 && a.L1 <= b.L2 + 1;
                    // Side-by-side joining needs the same rows exactly, so the union is always a
                    // rectangle.
                    bool hz = a.L1 == b.L1 && a.L2 == b.L2 && b.C1 <= a.C2 + 1 && a.C1 <= b.C2 + 1;
                    if ((vr || hz) && a.MesmaRegraQue(b))
                    {
                        // The piece whose corner is the top-left of the union keeps its formula as
                        // is, and ComArea shifts the formula only if the corner moves. When both
                        // corners are equal, b is kept.
                        RegraCondicional no = a.L1 < b.L1 || a.C1 < b.C1 ? a : b;
                        l[i] = no.ComArea(Math.Min(a.L1, b.L1), Math.Min(a.C1, b.C1),
                            Math.Max(a.L2, b.L2), Math.Max(a.C2, b.C2));
                        l.RemoveAt(j);
                        mudou = true;
                    }
                }
        }
        return l;
    }

    /// <summary>A regra acompanha a linha/coluna ao inserir (<paramref name="qtd"/> &gt; 0) ou
    /// apagar (<paramref name="qtd"/> &lt; 0) um bloco a partir de <paramref name="pos"/>, no eixo
    /// 'L' (linhas) ou outro (colunas); área e fórmulas ajustadas. Devolve null se a área é
    /// inválida ou foi apagada inteira.</summary>
    public RegraCondicional? Andar(char eixo, int pos, int qtd)
    {
        if (Area.Length != 4) return null;
        int ixA = eixo == 'L' ? 0 : 1, ixB = eixo == 'L' ? 2 : 3;
        int max = eixo == 'L' ? Folha.MaxLinhas : Folha.MaxColunas;
        int a, b;
        // On insert, only ends at or after pos move. An area that starts before pos and ends after
        // it grows by qtd.
        if (qtd > 0) { a = Area[ixA]; b = Area[ixB]; if (a >= pos) a += qtd; if (b >= pos) b += qtd; }
        else
        {
            // With pos = 3 and qtd = -2, rows 3 and 4 are removed and fim = 5. Row 7 becomes 5, a
            // start at 4 becomes 3, and an end at 4 becomes 2.
            int fim = pos - qtd; // primeira linha/coluna depois do bloco apagado
            int nova(int i, bool ehInicio)
            {
                if (i < pos) return i;
                if (i >= fim) return i + qtd;
                return ehInicio ? pos : pos - 1; // caia DENTRO do que foi apagado
            }
            a = nova(Area[ixA], true); b = nova(Area[ixB], false);
            // If both ends fell inside the deleted block, the start lands after the end and the
            // rule goes away.
            if (b < a) return null; // a faixa inteira foi apagada
        }
        var novaArea = (int[])Area.Clone();
        // Ends are kept within the sheet, 0..99999 for rows and 0..701 for columns, so an insert
        // near the edge cannot push an area past it.
        novaArea[ixA] = Math.Clamp(a, 0, max - 1);
        novaArea[ixB] = Math.Clamp(b, 0, max - 1);
        // Both values are adjusted, but Ajustar changes only those that begin with '='.
        return this with { Area = novaArea, Valor1 = Ajustar(Valor1, eixo, pos, qtd), Valor2 = Ajustar(Valor2, eixo, pos, qtd) };
    }

    /// <summary>Um valor que é fórmula (começa com '=') segue a linha/coluna inserida ou apagada;
    /// qualquer outro valor volta como está.</summary>
    private static string Ajustar(string v, char eixo, int pos, int qtd)
    {
        // A lone "=" or any text not starting with '=' is returned unchanged.
        if (v.Length <= 1 || v[0] != '=') return v;
        return "=" + MotorFormulas.AjustarEstrutura(v[1..], eixo, pos, qtd, null);
    }
}
