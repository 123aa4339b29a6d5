/*
 * Lays out a receipt or order for a narrow thermal roll. Each drawing band (Topo, CabecalhoTabela,
 * Item, Final) takes a y and returns the y just below what it drew. Preparar must run first: it
 * sets column widths and may shrink FItem, only once per instance, and every later call uses that
 * result. Paginar runs the same bands through a PincelMedidor to get their heights and cuts
 * Doc.Linhas into Pagina ranges. DesenharPagina then draws those ranges one page at a time, while
 * DesenharContinuo draws everything as one strip.
 */
using static BrinoNor.Impressao.CabecalhoDoc;
using static BrinoNor.Impressao.EstiloDoc;

namespace BrinoNor.Impressao;

/// <summary>
/// Layout do cupom/pedido de bobina (80 mm). A página pode quebrar
/// entre itens, porém nunca dentro de um item. O documento pode sair
/// contínuo, de uma vez só, ou paginado: aí as páginas seguintes
/// repetem uma faixa de continuação e o título da tabela, e as que não
/// são a última ganham o rodapé "continua... (m de n)".
/// </summary>
internal sealed class LayoutTermico
{
    /// <summary>
    /// Either the copy built by SemColunaPedido or the caller's own document; in the latter case
    /// Medir and Preparar overwrite the caller's column widths.
    /// </summary>
    private readonly DocumentoImpressao Doc;

    private readonly double Largura;

    /// <summary>
    /// Left margin where drawing starts; Conteudo leaves 2 units on each side.
    /// </summary>
    private const double X0 = 2.0;

    private const double Pad = 1.5;

    private readonly FonteDoc FNegrito;

    private readonly FonteDoc FPequena;

    private readonly FonteDoc FCab;

    private readonly FonteDoc FCliente;

    /// <summary>
    /// Not readonly because Preparar may replace it with a smaller size.
    /// </summary>
    private FonteDoc FItem;

    /// <summary>
    /// Makes Preparar run once, so a later call with a different brush reuses the widths measured
    /// by the first one.
    /// </summary>
    private bool Preparado;

    /// <summary>
    /// Height of one item row, cached by Preparar and used for every Item line.
    /// </summary>
    private double AlturaItem;

    private const double GapProd = 5.0;

    /// <summary>
    /// Usable width after both margins, e.g. a width of 226 leaves 222.
    /// </summary>
    private double Conteudo => Largura - 4.0;

    public LayoutTermico(DocumentoImpressao doc, double largura)
    {
        Doc = SemColunaPedido(doc);
        Largura = largura;
        DadosImpressao config = ConfigDoc.Atual;
        // The header size is clamped to 7..12 and the client size to 8..15, so a configured 20
        // gives a 12 header font.
        double val = Math.Clamp(config.FontCabeçario, 7, 12);
        double val2 = Math.Clamp(config.FontCliente, 8, 15);
        FCliente = new FonteDoc(val2, negrito: true);
        FNegrito = new FonteDoc(val, negrito: true);
        FCab = new FonteDoc(val, negrito: true);
        FItem = new FonteDoc(val, negrito: true);
        FPequena = new FonteDoc(val);
    }

    /// <summary>
    /// Nomes de coluna curtos para a impressora de cupom. A tela usa
    /// os nomes completos; na bobina de 80 mm qualquer título maior
    /// cortado sozinho vira um pedaço de palavra sem sentido.
    /// </summary>
    private static string TituloCurto(string t)
    {
        // Only these exact uppercase titles are shortened; any other title is returned as is.
        return t switch
        {
            "DESCRIÇÃO" => "PRODUTO",
            "PEDIDO" => "PED",
            _ => t,
        };
    }

    private static List<string> Quebrar(IPincelDoc p, string texto, FonteDoc f, double largura, int maxLinhas = 99)
    {
        return CabecalhoDoc.Quebrar(p, texto, f, largura, maxLinhas);
    }

    /// <summary>
    /// Wraps the text to Conteudo, up to maxLinhas lines, draws each line at the left margin and
    /// returns the y below the last line.
    /// </summary>
    private double Escrever(IPincelDoc p, double y, string texto, FonteDoc f, AlinhaDoc alinha, int maxLinhas = 99)
    {
        double altura = p.AlturaLinha(f);
        foreach(string linha in Quebrar(p, texto, f, Conteudo, maxLinhas))
        {
            p.Texto(linha, f, Texto, X0, y, Conteudo, alinha);
            y += altura;
        }
        return y;
    }

    /// <summary>
    /// Draws the label on the left and the value on the right with at least 8 units between them.
    /// If they don't fit, the label wraps on its own and the value goes right-aligned on the next
    /// line. For example, with Conteudo 200, a label of 150 and a value of 50: 150 + 50 + 8 = 208
    /// &gt; 200, so it uses two lines.
    /// </summary>
    private double RotuloValor(IPincelDoc p, double y, string rotulo, string valor, FonteDoc f)
    {
        double altura = p.AlturaLinha(f);
        double larguraValor = p.Medir(valor, f);
        if(p.Medir(rotulo, f) + larguraValor + 8.0 > Conteudo)
        {
            y = Escrever(p, y, rotulo, f, AlinhaDoc.Esquerda);
            p.Texto(valor, f, Texto, X0, y, Conteudo, AlinhaDoc.Direita);
            return y + altura;
        }
        // Narrows the label box by the value width plus the gap, so a long label can't run into
        // the value.
        p.Texto(rotulo, f, Texto, X0, y, Conteudo - larguraValor - 8.0, AlinhaDoc.Esquerda);
        p.Texto(valor, f, Texto, X0, y, Conteudo, AlinhaDoc.Direita);
        return y + altura;
    }

    /// <summary>
    /// Corta o texto para caber na largura, terminando em ponto após a
    /// última letra ou número.
    /// </summary>
    private static string CortarPonto(IPincelDoc p, string texto, FonteDoc f, double largura)
    {
        texto = texto.Trim();
        // Text that fits after trimming comes back without a dot.
        if(p.Medir(texto, f) <= largura)
            return texto;
        // Drops one character at a time until the text plus the dot fits; it stops at one
        // character even if that is still too wide.
        while(texto.Length > 1 && p.Medir(texto.TrimEnd() + ".", f) > largura)
            texto = texto[..^1];
        texto = texto.TrimEnd();
        // Removes trailing punctuation and spaces so the dot follows a letter or digit, e.g. "CABO
        // 2,5 MM -" becomes "CABO 2,5 MM.".
        while(texto.Length > 1 && !char.IsLetterOrDigit(texto[^1]))
            texto = texto[..^1].TrimEnd();
        return texto + ".";
    }

    /// <summary>"quinta-feira, 03 de outubro de 2025" → "QUI, 03/OUT/2025".</summary>
    private static string DataCurta(string data)
    {
        DateTime val;
        // Parses the lowercased long date in the EstiloDoc.Br culture; any text that doesn't match
        // comes back unchanged.
        if(DateTime.TryParseExact(data.ToLower(EstiloDoc.Br), "dddd, dd 'de' MMMM 'de' yyyy", EstiloDoc.Br, System.Globalization.DateTimeStyles.None, out val))
        {
            // Abbreviated day and month names lose any trailing dot and are uppercased.
            string text = val.ToString("ddd", EstiloDoc.Br).TrimEnd('.').ToUpper(EstiloDoc.Br);
            string text2 = val.ToString("MMM", EstiloDoc.Br).TrimEnd('.').ToUpper(EstiloDoc.Br);
            return $"{text}, {val:dd}/{text2}/{val:yyyy}";
        }
        return data;
    }

    private static string NumeroVenda(string numero)
    {
        // Only a non-empty all-digit number is zero-padded to 7 places, e.g. "42" becomes
        // "0000042"; other values pass through.
        if(numero.All(char.IsDigit) && numero.Length > 0)
            return numero.PadLeft(7, '0');
        return numero;
    }

    private void Fio(IPincelDoc p, double y, double espessura = 0.8)
    {
        p.Linha(X0, y, X0 + Conteudo, y, Texto, espessura);
    }

    /// <summary>
    /// Ajusta a largura das colunas fixas ao maior conteúdo e devolve a
    /// largura que sobra para as colunas flexíveis.
    /// </summary>
    private double Medir(IPincelDoc p, FonteDoc fonte)
    {
        // A fixed column's width is the largest of its short title in FCab and its item values in
        // the given font, plus 3.5. A flex column measures only its title here, and Preparar later
        // overwrites that width. The returned leftover can be negative.
        foreach((ColunaDoc coluna, int indice) in Doc.Colunas.Select((c, n) => (c, n)))
        {
            double largura = p.Medir(TituloCurto(coluna.Titulo), FCab);
            foreach(LinhaDoc linha in Doc.Linhas)
            {
                if(linha.Tipo == TipoLinhaDoc.Item && indice < linha.Valores.Length && !coluna.Flex)
                    largura = Math.Max(largura, p.Medir(linha.Valores[indice], fonte));
            }
            // The 3.0 is cell padding; CabecalhoTabela and Item subtract it again when drawing.
            coluna.Largura = largura + 3.0 + 0.5;
        }
        return Conteudo - Doc.Colunas.Where(c => !c.Flex).Sum(c => c.Largura);
    }

    /// <summary>
    /// O cupom é estreito: a coluna fixa PEDIDO sai da tabela e os
    /// números de pedido entram como marcador na linha de cada grupo.
    /// </summary>
    private static DocumentoImpressao SemColunaPedido(DocumentoImpressao doc)
    {
        // Only applies when there is a fixed PEDIDO column, at least three columns and at least
        // one group line; otherwise the document is used unchanged.
        int idx = doc.Colunas.FindIndex(c => c.Titulo == "PEDIDO" && !c.Flex);
        if(idx < 0 || doc.Colunas.Count < 3 || !doc.Linhas.Any(l => l.Tipo == TipoLinhaDoc.Grupo))
            return doc;
        // Columns are rebuilt as new ColunaDoc objects, so width changes don't reach the original
        // columns.
        var doc2 = new DocumentoImpressao
        {
            Titulo = doc.Titulo,
            Numero = doc.Numero,
            RotuloDestinatario = doc.RotuloDestinatario,
            Destinatario = doc.Destinatario,
            Endereco = doc.Endereco,
            RotuloData = doc.RotuloData,
            Data = doc.Data,
            Totais = doc.Totais,
            Resumo = doc.Resumo,
            Pago = doc.Pago,
            Assinatura = doc.Assinatura,
            Obs = doc.Obs,
            Colunas = [.. doc.Colunas.Where((_, i) => i != idx).Select(c => new ColunaDoc(c.Titulo, c.Alinha, c.Flex))]
        };
        for(int i = 0; i < doc.Linhas.Count; i++)
        {
            LinhaDoc linhaDoc = doc.Linhas[i];
            if(linhaDoc.Tipo == TipoLinhaDoc.Grupo)
            {
                // Collects distinct non-empty order numbers from the items between this group and
                // the next. For example, items with 15, 15 and 18 turn the group text into "X  •
                // PED 15, 18".
                List<string> list = [.. doc.Linhas.Skip(i + 1).TakeWhile(x => x.Tipo != TipoLinhaDoc.Grupo).Where(x => x.Tipo == TipoLinhaDoc.Item && idx < x.Valores.Length && x.Valores[idx].Length > 0).Select(x => x.Valores[idx]).Distinct()];
                string texto = ((list.Count == 0) ? linhaDoc.Texto : (linhaDoc.Texto + "  •  PED " + string.Join(", ", list)));
                doc2.Linhas.Add(new LinhaDoc
                {
                    Tipo = linhaDoc.Tipo,
                    Texto = texto
                });
            }
            else if(linhaDoc.Tipo == TipoLinhaDoc.Item)
            {
                // Removes the value at idx so item cells line up with the reduced column list.
                doc2.Linhas.Add(new LinhaDoc
                {
                    Tipo = linhaDoc.Tipo,
                    Valores = [.. linhaDoc.Valores.Where((_, j) => j != idx)]
                });
            }
            else
            {
                // Lines that are neither groups nor items are reused as they are.
                doc2.Linhas.Add(linhaDoc);
            }
        }
        return doc2;
    }

    private void Preparar(IPincelDoc p)
    {
        if(Preparado)
            return;
        Preparado = true;
        List<ColunaDoc> list = [.. Doc.Colunas.Where(c => c.Flex)];
        double num;
        // While flex columns exist and get less than 30% of Conteudo, lowers FItem by 0.5 and
        // measures again, stopping once the size reaches 8. With Conteudo 200, it keeps shrinking
        // while the flex space is under 60.
        for(num = Medir(p, FItem); list.Count > 0 && FItem.Tamanho > 8.0 && num < Conteudo * 0.3; num = Medir(p, FItem))
            FItem = new FonteDoc(FItem.Tamanho - 0.5, negrito: true);
        AlturaItem = p.AlturaLinha(FItem);
        if(list.Count == 0)
        {
            // With no flex column, the leftover (floored at 0) is shared equally among all
            // columns.
            double num2 = Math.Max(0.0, num) / Math.Max(1, Doc.Colunas.Count);
            foreach(ColunaDoc colunaDoc in Doc.Colunas)
                colunaDoc.Largura += num2;
            return;
        }
        foreach(ColunaDoc item in list)
            item.Largura = Math.Max(20.0, num) / list.Count;
    }

    private double Topo(IPincelDoc p, double y)
    {
        // The shared header goes first, followed by a 4-unit gap.
        y = Desenhar(p, 2.0, Conteudo, y) + 4.0;
        // The title appears only when there is no recipient.
        if(Doc.Destinatario.Length == 0 && Doc.Titulo.Length > 0)
            y = Escrever(p, y, Doc.Titulo, FNegrito, AlinhaDoc.Centro, 2);
        if(Doc.Destinatario.Length > 0)
            y = Escrever(p, y, Doc.RotuloDestinatario + ": " + Doc.Destinatario, FCliente, AlinhaDoc.Esquerda, 3);
        if(Doc.Endereco.Length > 0)
            y = Escrever(p, y, "ENDER: " + Doc.Endereco, FNegrito, AlinhaDoc.Esquerda, 3);
        // Only a date labelled exactly "DATA" is shortened.
        string text = ((Doc.RotuloData == "DATA") ? DataCurta(Doc.Data) : Doc.Data);
        string text2 = ((Doc.RotuloData.Length > 0 && text.Length > 0) ? (Doc.RotuloData + ": " + text) : text);
        string texto = ((Doc.Numero.Length > 0) ? ("Nº VENDA: " + NumeroVenda(Doc.Numero)) : "");
        // Date and sale number share one line when both fit with the 8-unit gap; otherwise each
        // gets its own lines.
        if(text2.Length > 0 || texto.Length > 0)
        {
            if(texto.Length == 0)
                y = Escrever(p, y, text2, FNegrito, AlinhaDoc.Esquerda, 2);
            else if(text2.Length == 0)
                y = Escrever(p, y, texto, FNegrito, AlinhaDoc.Esquerda, 2);
            else if(p.Medir(text2, FNegrito) + p.Medir(texto, FNegrito) + 8.0 <= Conteudo)
                y = RotuloValor(p, y, text2, texto, FNegrito);
            else
            {
                y = Escrever(p, y, text2, FNegrito, AlinhaDoc.Esquerda, 2);
                y = Escrever(p, y, texto, FNegrito, AlinhaDoc.Esquerda, 2);
            }
        }
        y += 3.0;
        Fio(p, y, 1.2);
        return y + 3.0;
    }

    /// <summary>Faixa de cima de cada página de continuação: título e número com "(continuação)" e, abaixo, o destinatário numa linha.</summary>
    private double TopoContinuacao(IPincelDoc p, double y)
    {
        // Trim removes the extra space when the title or number is empty.
        y = Escrever(p, y, (Doc.Titulo + " " + Doc.Numero).Trim() + " (continuação)", FNegrito, AlinhaDoc.Esquerda, 2);
        y = Escrever(p, y, Doc.Destinatario, FNegrito, AlinhaDoc.Esquerda, 1);
        y += 3.0;
        Fio(p, y, 1.2);
        return y + 3.0;
    }

    private double CabecalhoTabela(IPincelDoc p, double y)
    {
        double num = 2.0;
        // x advances by each column's width; text is inset 1.5, flex titles a further 5, and each
        // title is cut to the column width minus padding.
        foreach(ColunaDoc coluna in Doc.Colunas)
        {
            double num2 = (coluna.Flex ? 5.0 : 0.0);
            double num3 = coluna.Largura - 3.0 - num2;
            p.Texto(Cortar(p, TituloCurto(coluna.Titulo), FCab, num3), FCab, Texto, num + 1.5 + num2, y, num3, coluna.Alinha);
            num += coluna.Largura;
        }
        y += p.AlturaLinha(FCab) + 2.0;
        Fio(p, y);
        return y + 3.0;
    }

    private double Item(IPincelDoc p, double y, LinhaDoc l)
    {
        // A group line gets 3 units above, up to two lines in FItem, and a thin rule under it.
        if(l.Tipo == TipoLinhaDoc.Grupo)
        {
            y += 3.0;
            y = Escrever(p, y, l.Texto, FItem, AlinhaDoc.Esquerda, 2);
            p.Linha(2.0, y, 2.0 + Conteudo, y, Texto, 0.5);
            return y + 3.0;
        }
        // A subtotal is a label/value line with 1 unit above and 4 below.
        if(l.Tipo == TipoLinhaDoc.Subtotal)
        {
            y = RotuloValor(p, y + 1.0, l.Texto, l.Valor, FItem);
            return y + 4.0;
        }
        // Every cell is cut to fit, so an item row is always AlturaItem + 1 tall, which keeps the
        // heights Paginar measures consistent.
        double num = 2.0;
        double num2 = AlturaItem;
        // Values past the last column, and columns with no value, are skipped.
        for(int num3 = 0; num3 < Doc.Colunas.Count && num3 < l.Valores.Length; num3++)
        {
            ColunaDoc coluna = Doc.Colunas[num3];
            double num4 = coluna.Largura - 3.0;
            if(coluna.Flex)
            {
                double num5 = num4 - 5.0;
                // Flex cells are cut to end in a dot and sit 5 units further right.
                p.Texto(CortarPonto(p, l.Valores[num3], FItem, num5), FItem, Texto, num + 1.5 + 5.0, y, num5, coluna.Alinha);
            }
            else
            {
                // Fixed cells get 1 extra unit of width, taken from the padding.
                p.Texto(Cortar(p, l.Valores[num3], FItem, num4 + 1.0), FItem, Texto, num + 1.5, y, num4 + 1.0, coluna.Alinha);
            }
            num += coluna.Largura;
        }
        return y + num2 + 1.0;
    }

    private double Final(IPincelDoc p, double y)
    {
        // A document with no lines shows a centred "Nenhum item." message.
        if(Doc.Linhas.Count == 0)
            y = Escrever(p, y + 2.0, "Nenhum item.", FNegrito, AlinhaDoc.Centro) + 2.0;
        Fio(p, y, 1.2);
        y += 4.0;
        foreach(TotalDoc total in Doc.Totais)
        {
            if(total.Destaque)
            {
                FonteDoc f = FCliente;
                // A highlighted total starts at the client size and drops 0.5 at a time until it
                // fits or reaches FItem's size; past that point RotuloValor may still wrap it.
                while(f.Tamanho > FItem.Tamanho && p.Medir(total.Rotulo, f) + p.Medir(total.Valor, f) + 8.0 > Conteudo)
                    f = new FonteDoc(f.Tamanho - 0.5, negrito: true);
                y += 1.0;
                y = RotuloValor(p, y, total.Rotulo, total.Valor, f);
                y += 1.0;
            }
            else
            {
                y = RotuloValor(p, y, total.Rotulo, total.Valor, FCliente);
            }
        }
        if(Doc.Resumo.Count > 0)
        {
            y += 4.0;
            string text = string.Join("  •  ", Doc.Resumo.Select(r => r.Rotulo + ": " + r.Valor));
            // The summary goes on one centred line joined by bullets if it fits, otherwise one
            // label/value line per entry.
            if(p.Medir(text, FItem) <= Conteudo)
                y = Escrever(p, y, text, FItem, AlinhaDoc.Centro);
            else
                foreach((string rotulo, string valor) in Doc.Resumo)
                    y = RotuloValor(p, y, rotulo, valor, FItem);
        }
        y = CaixaObs(p, y);
        if(Doc.Pago)
        {
            y += 6.0;
            y = Escrever(p, y, "*** PAGO ***", FCliente, AlinhaDoc.Centro);
        }
        // The configured bottom message has carriage returns removed, and each line is centred on
        // its own.
        string text2 = ConfigDoc.Atual.MsgInferior.Replace("\r", "").Trim();
        if(text2.Length > 0)
        {
            y += 8.0;
            string[] array = text2.Split('\n');
            foreach(string text3 in array)
                y = Escrever(p, y, text3.Trim(), FNegrito, AlinhaDoc.Centro);
        }
        y += 8.0;
        // Uses the current clock, so each measure or draw prints the time of that call.
        y = Escrever(p, y, "Emitido em " + DateTime.Now.ToString("dd/MM/yyyy 'às' HH:mm", EstiloDoc.Br), FPequena, AlinhaDoc.Centro);
        if(Doc.Assinatura)
            y = Escrever(p, y, "Loja Exemplo  •  (00) 90000-0000", FPequena, AlinhaDoc.Centro);
        // Leaves 14 units of paper below the last line.
        return y + 14.0;
    }

    /// <summary>Caixa OBS com borda: o rótulo em cima e as observações quebradas na largura da caixa.</summary>
    private double CaixaObs(IPincelDoc p, double y)
    {
        if(Doc.Obs.Count == 0)
            return y;
        // Text width is Conteudo minus 8; text starts at x 6, 4 units inside the box that begins
        // at 2.
        double num = Conteudo - 8.0;
        y += 6.0;
        // The box top is kept because the border can only be drawn once the text height is known.
        double num2 = y;
        p.Texto("OBS", FCab, Texto, 6.0, num2 + 2.0, num, AlinhaDoc.Esquerda);
        double num3 = num2 + 2.0 + p.AlturaLinha(FCab) + 1.0;
        foreach(ObsDoc ob in Doc.Obs)
        {
            string texto = ((ob.Data.Length > 0) ? (ob.Data + "  " + ob.Texto) : ob.Texto);
            foreach(string linha in Quebrar(p, texto, FItem, num))
            {
                p.Texto(linha, FItem, Texto, 6.0, num3, num, AlinhaDoc.Esquerda);
                num3 += p.AlturaLinha(FItem);
            }
        }
        // Box height runs from the top to the last text line plus 3.
        double num4 = num3 + 3.0 - num2;
        p.Retangulo(2.0, num2, Conteudo, num4, null, Texto, 0.8);
        return num2 + num4 + 2.0;
    }

    /// <summary>Paginação múltipla: quebra a cada <paramref name="alturaPagina"/>
    /// ou <paramref name="maxItens"/> itens, e nunca dentro de um item.</summary>
    public List<Pagina> Paginar(IPincelDoc medidor, double alturaPagina, int maxItens)
    {
        // Measures through PincelMedidor; Preparar here fixes the widths that later drawing calls
        // reuse.
        PincelMedidor p = new PincelMedidor(medidor);
        Preparar(p);
        double num = Topo(p, 0.0);
        double num2 = TopoContinuacao(p, 0.0);
        double num3 = CabecalhoTabela(p, 0.0);
        double alturaFinal = Final(p, 0.0);
        // Each line's height is found by laying it out at y 0.
        double[] array = [.. Doc.Linhas.Select((LinhaDoc l) => Item(p, 0.0, l))];
        int num4 = array.Length;
        // Allows at least 5 items per page whatever the caller passes.
        maxItens = Math.Max(5, maxItens);
        List<Pagina> list = [];
        int num5 = 0;
        while(true)
        {
            bool flag = list.Count == 0;
            // Space left for lines: page height minus the top band (full on the first page,
            // continuation on later ones), the table header, and 20 reserved for the "continua..."
            // footer.
            double num6 = alturaPagina - (flag ? num : num2) - num3 - 20.0;
            int i = num5;
            int num7 = 0;
            double num8 = 0.0;
            // Adds lines while they fit. The first line of a page is always taken, so an oversized
            // line still moves forward; only Item lines count toward maxItens.
            for(; i < num4 && (num8 + array[i] <= num6 || i == num5) && num7 < maxItens; i++)
            {
                num8 += array[i];
                if(Doc.Linhas[i].Tipo == TipoLinhaDoc.Item)
                    num7++;
            }
            // A group header that would end the page moves to the next page, with the items it
            // introduces, unless it is the page's only line.
            if(i < num4 && i - num5 > 1 && Doc.Linhas[i - 1].Tipo == TipoLinhaDoc.Grupo)
                i--;
            // A page is the last only if every line is placed and the final block fits, counting
            // the 20 units no longer needed for the footer.
            bool flag2 = i >= num4 && num8 + alturaFinal <= num6 + 20.0;
            list.Add(new Pagina(num5, i, flag, flag2));
            // Stops after more than 5000 pages.
            if(flag2 || list.Count > 5000)
                break;
            if(i >= num4)
            {
                // When all lines fit but the final block doesn't, an empty extra page carries the
                // final block.
                list.Add(new Pagina(num4, num4, Primeira: false, Ultima: true));
                break;
            }
            num5 = i;
        }
        return list;
    }

    /// <summary>Renderiza uma página, com a faixa de continuação em cima quando não é a primeira e o rodapé "continua..." quando não é a última.</summary>
    public void DesenharPagina(IPincelDoc p, Pagina pg, int numero, int total)
    {
        Preparar(p);
        double y = (pg.Primeira ? Topo(p, 0.0) : TopoContinuacao(p, 0.0));
        // The table header is skipped on a later page with no lines, i.e. the trailing page that
        // carries only the final block.
        if(pg.Fim > pg.Inicio || pg.Primeira)
            y = CabecalhoTabela(p, y);
        for(int i = pg.Inicio; i < pg.Fim; i++)
            y = Item(p, y, Doc.Linhas[i]);
        if(pg.Ultima)
            Final(p, y);
        else
        {
            Fio(p, y);
            Escrever(p, y + 3.0, $"continua...  ({numero} de {total})", FPequena, AlinhaDoc.Centro);
        }
    }

    /// <summary>
    /// Inicio..Fim is a half-open range of Doc.Linhas; Primeira selects the full top band and
    /// Ultima the final block.
    /// </summary>
    public sealed record Pagina(int Inicio, int Fim, bool Primeira, bool Ultima);

    /// <summary>
    /// Altura total do documento quando sai contínuo, numa única peça.
    /// </summary>
    public double AlturaContinua(IPincelDoc medidor)
    {
        // Measures by running the full drawing path through PincelMedidor.
        PincelMedidor p = new PincelMedidor(medidor);
        Preparar(p);
        return DesenharContinuo(p);
    }

    /// <summary>Renderiza tudo num único pedaço contínuo e devolve a altura total em pontos.</summary>
    public double DesenharContinuo(IPincelDoc p)
    {
        // Returns the y after the final block, including its bottom margin, which is the strip's
        // total height.
        Preparar(p);
        double y = Topo(p, 0.0);
        y = CabecalhoTabela(p, y);
        foreach(LinhaDoc l in Doc.Linhas)
            y = Item(p, y, l);
        return Final(p, y);
    }
}
