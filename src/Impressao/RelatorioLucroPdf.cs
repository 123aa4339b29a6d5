/*
 * Builds an A4 portrait profit report as a PDF with PdfSharp from a DadosLucro snapshot and a
 * ModoLucro choice, then saves it to a path. Gerar creates an instance, Montar draws every section
 * from top to bottom, and the document is saved. All drawing shares one vertical cursor Y,
 * together with the current page, XGraphics and brush. NovaPagina replaces that state whenever
 * Espaco finds the next block would pass Fim. Sections add a title bar through Secao and then draw
 * through Tabela, Extrato or Nota, each advancing Y. Rodapes stamps page numbers only after all
 * content is placed, so it must remain the last drawing step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace BrinoNor.Impressao;

/// <summary>
/// PDF do relatório de lucro (vendas − compras − gastos), em A4 retrato.
/// </summary>
internal sealed class RelatorioLucroPdf
{
    /// <summary>
    /// Page sizes are PDF points. Usable width is 595 − 2·34 = 527 and the content floor is 842 −
    /// 34 − 22 = 786, which leaves a band at the bottom for the footer.
    /// </summary>
    private const double LarguraPagina = 595, AlturaPagina = 842, Margem = 34, AlturaRodape = 22;
    private static readonly Color Vermelho = Color.FromArgb(0xb9, 0x1c, 0x1c);
    private static readonly Color Laranja = Color.FromArgb(0xc2, 0x5e, 0x0c);

    /// <summary>
    /// Source figures for every section. The instance only reads from it and never changes its
    /// lists or totals.
    /// </summary>
    private readonly DadosLucro D;
    private readonly ModoLucro Modo;
    /// <summary>
    /// True only for ModoLucro.Completo; PorDia and the summary mode both leave it false.
    /// </summary>
    private readonly bool Completo;

    private readonly FonteDoc FTitulo = new(15, true), FSubtitulo = new(9);
    private readonly FonteDoc FSecao = new(10, true);
    private readonly FonteDoc FCab = new(7, true);
    private readonly FonteDoc FLinha = new(7.8), FLinhaNegrito = new(7.8, true);
    private readonly FonteDoc FCardTitulo = new(6.8, true);
    private readonly FonteDoc FCardValor = new(12.5, true);
    private readonly FonteDoc FCardLucro = new(15, true);
    private readonly FonteDoc FNota = new(7, false, true);
    private readonly FonteDoc FRodape = new(6.5);

    /// <summary>
    /// The one document all pages are added to; Gerar saves it after Montar finishes.
    /// </summary>
    private readonly PdfSharp.Pdf.PdfDocument Pdf = new();
    /// <summary>
    /// Drawing state for the page being filled. NovaPagina replaces Pagina, G and P together, and Y
    /// is the top of the next block, measured downward from the top edge.
    /// </summary>
    private PdfSharp.Pdf.PdfPage Pagina;
    private PdfSharp.Drawing.XGraphics G;
    private IPincelDoc P;
    private double Y;

    private RelatorioLucroPdf(DadosLucro dados, ModoLucro modo)
    {
        D = dados;
        Modo = modo;
        Completo = modo == ModoLucro.Completo;
    }

    /// <summary>
    /// Only entry point, since the constructor is private. Building and saving happen in one call,
    /// so a caller never sees a half-built report.
    /// </summary>
    public static void Gerar(DadosLucro dados, ModoLucro modo, string caminho)
    {
        var relatorio = new RelatorioLucroPdf(dados, modo);
        relatorio.Montar();
        relatorio.Pdf.Save(caminho);
    }

    /// <summary>
    /// Width available between the side margins: 527 points.
    /// </summary>
    private double Conteudo => LarguraPagina - 2 * Margem;
    /// <summary>
    /// Lowest Y content may reach, 786 points; Rodapes draws the footer just below it.
    /// </summary>
    private double Fim => AlturaPagina - Margem - AlturaRodape;

    private void NovaPagina()
    {
        // The previous page's XGraphics is disposed before a context is opened on the new page.
        G?.Dispose();
        Pagina = Pdf.AddPage();
        Pagina.Size = PdfSharp.PageSize.A4;
        G = PdfSharp.Drawing.XGraphics.FromPdfPage(Pagina);
        P = new PincelPdf(G);
        // Every page starts its content at the top margin.
        Y = Margem;
        // Faixa discreta só nas páginas seguintes; a primeira traz o cabeçalho grande.
        if (Pdf.PageCount > 1)
        {
            // Page count is read after AddPage, so this strip appears from the second page onward.
            P.Texto("RELATÓRIO DE LUCRO  •  " + D.Periodo, FSubtitulo, EstiloDoc.Suave, Margem, Y, Conteudo, AlinhaDoc.Esquerda);
            Y += P.AlturaLinha(FSubtitulo) + 2;
            P.Linha(Margem, Y, Margem + Conteudo, Y, EstiloDoc.Borda, 0.6);
            Y += 8;
        }
    }

    /// <summary>Garante espaço para desenhar um bloco de <paramref name="altura"/>; quebra página se preciso.</summary>
    private bool Espaco(double altura)
    {
        if (Y + altura <= Fim) return false;
        NovaPagina();
        return true;
    }

    /// <summary>Numera as páginas e carimba o rodapé de todas, ao final.</summary>
    private void Rodapes()
    {
        // The last page's context is closed and G cleared, so each page is reopened here with a
        // fresh context. Footers wait until now because "Página i de total" needs the final page
        // count.
        G?.Dispose();
        G = null;
        int total = Pdf.PageCount;
        // One timestamp is taken for all pages, so every footer shows the same emission time.
        string emitido = "Emitido em " + System.DateTime.Now.ToString("dd/MM/yyyy HH:mm");
        for (int i = 0; i < total; i++)
        {
            using var g = PdfSharp.Drawing.XGraphics.FromPdfPage(Pdf.Pages[i]);
            var p = new PincelPdf(g);
            // Footer baseline sits 10 points below Fim, with its rule 4 points above it. The width
            // is split into three equal columns aligned left, center and right.
            double y = Fim + 10;
            p.Linha(Margem, y - 4, Margem + Conteudo, y - 4, EstiloDoc.Borda, 0.5);
            p.Texto(emitido, FRodape, EstiloDoc.Suave, Margem, y, Conteudo / 3, AlinhaDoc.Esquerda);
            p.Texto("Loja Exemplo  •  (00) 0000-0000", FRodape, EstiloDoc.Suave, Margem + Conteudo / 3, y, Conteudo / 3, AlinhaDoc.Centro);
            p.Texto($"Página {i + 1} de {total}", FRodape, EstiloDoc.Suave, Margem + 2 * Conteudo / 3, y, Conteudo / 3, AlinhaDoc.Direita);
        }
    }

    private void Montar()
    {
        Pdf.Info.Title = "Relatório de lucro - " + D.Periodo;
        // The first page gets no strip from NovaPagina; the large header from CabecalhoDoc is
        // drawn instead, and its returned Y is used as the new cursor.
        NovaPagina();
        Y = CabecalhoDoc.Desenhar(P, Margem, Conteudo, Y) + 6;

        P.Texto("RELATÓRIO DE LUCRO", FTitulo, EstiloDoc.Acento, Margem, Y, Conteudo * 0.65, AlinhaDoc.Esquerda);
        // The right-side label reflects the mode. PorDia wins over the Completo flag, and any
        // other mode reads "RESUMIDO".
        string rotulo = Modo == ModoLucro.PorDia ? "DIA A DIA" : (Completo ? "COMPLETO" : "RESUMIDO");
        P.Texto(rotulo, FSecao, EstiloDoc.Suave, Margem + Conteudo * 0.65, Y + 3, Conteudo * 0.35, AlinhaDoc.Direita);
        Y += P.AlturaLinha(FTitulo);
        // Inclusive day count on dates only. De 01/03 to Ate 31/03 gives 30 + 1 = 31, and the same
        // day on both ends gives 1, shown as "dia".
        int dias = (D.Ate.Date - D.De.Date).Days + 1;
        P.Texto($"Período: {D.Periodo}   ({dias} {(dias == 1 ? "dia" : "dias")})",
                FSubtitulo, EstiloDoc.Texto, Margem, Y, Conteudo, AlinhaDoc.Esquerda);
        Y += P.AlturaLinha(FSubtitulo) + 10;

        Cards();
        Demonstrativo();
        // Day-by-day mode stops after cards, the statement and the daily table, and still needs
        // Rodapes before returning.
        if (Modo == ModoLucro.PorDia)
        {
            MovimentoDiario();
            Rodapes();
            return;
        }

        RecebimentosPagamentos();
        Descontos();
        GastosAgrupados();
        // The monthly table appears in complete mode or when the span exceeds 31 days. 01/01 to
        // 01/02 gives 31 and is skipped unless complete. PorMes itself also skips when only one
        // calendar month is involved.
        if (Completo || (D.Ate.Date - D.De.Date).Days > 31) PorMes();

        if (Completo)
        {
            MovimentoDiario();
            PorPessoa("VENDAS POR CLIENTE", "CLIENTE", D.Vendas, "RECEBIDO", "A RECEBER");
            ListaPedidos("PEDIDOS DE VENDA", "CLIENTE", D.Vendas, "RECEBIDO");
            PorPessoa("COMPRAS POR FORNECEDOR", "FORNECEDOR", D.Compras, "PAGO", "A PAGAR");
            ListaPedidos("PEDIDOS DE COMPRA", "FORNECEDOR", D.Compras, "PAGO");
            ListaDescontos("DESCONTOS CONCEDIDOS NAS VENDAS", "CLIENTE", D.Vendas);
            ListaDescontos("DESCONTOS OBTIDOS NAS COMPRAS", "FORNECEDOR", D.Compras);
            ListaGastos();
            ListaGastosVeiculos();
        }
        // Must run after all sections, since it counts pages and numbers each one.
        Rodapes();
    }

    /// <summary>Título de seção em faixa clara com barra à esquerda.</summary>
    private void Secao(string titulo, double alturaMinima = 60)
    {
        // Extra gap above the bar, then a break if alturaMinima does not fit. The height is chosen
        // by each caller to cover the bar plus the first rows of its content.
        Y += 6;
        // Mantém o título junto do seu conteúdo: se não couber, abre página nova.
        Espaco(alturaMinima);
        double altura = P.AlturaLinha(FSecao) + 6;
        P.Retangulo(Margem, Y, Conteudo, altura, EstiloDoc.AcentoClaro, null);
        P.Retangulo(Margem, Y, 3, altura, EstiloDoc.Acento, null);
        P.Texto(titulo, FSecao, EstiloDoc.Acento, Margem + 9, Y + 3, Conteudo - 12, AlinhaDoc.Esquerda);
        Y += altura + 4;
    }

    private void Nota(string texto)
    {
        // A note is one line high and can trigger its own page break.
        double altura = P.AlturaLinha(FNota);
        Espaco(altura);
        P.Texto(texto, FNota, EstiloDoc.Suave, Margem + 2, Y, Conteudo - 4, AlinhaDoc.Esquerda);
        Y += altura + 2;
    }

    /// <summary>Faixa com os totais solicitados: vendas, compras, gastos, lucro.</summary>
    private void Cards()
    {
        TotaisPedidos v = D.TotVendas, c = D.TotCompras;
        // The GASTOS card merges vehicle and other expenses, and its subtitle repeats the vehicle
        // share.
        decimal gastos = D.TotGastos + D.TotVeiculos;
        decimal lucro = D.Lucro;

        var cartoes = new[]
        {
            ("VENDAS LÍQUIDAS", EstiloDoc.Moeda(v.Liquido), $"{v.Pedidos} pedido(s)", EstiloDoc.Texto),
            ("COMPRAS LÍQUIDAS", EstiloDoc.Moeda(c.Liquido), $"{c.Pedidos} pedido(s)", EstiloDoc.Texto),
            ("GASTOS", EstiloDoc.Moeda(gastos), "veículos " + EstiloDoc.Moeda(D.TotVeiculos), Laranja),
            ("LUCRO", EstiloDoc.Moeda(lucro), v.Liquido != 0 ? "margem " + Percentual(lucro, v.Liquido) : "",
                lucro < 0 ? Vermelho : EstiloDoc.Verde),
        };

        double gap = 6;
        // Four equal cards with three 6-point gaps: (527 − 18) / 4 = 127.25 points each.
        double largura = (Conteudo - 3 * gap) / 4;
        double altura = 46;
        for (int i = 0; i < cartoes.Length; i++)
        {
            double x = Margem + i * (largura + gap);
            // The fourth card (LUCRO) gets the light accent fill and the larger value font; its
            // value color turns red when profit is negative.
            bool ultimo = i == 3;
            P.Retangulo(x, Y, largura, altura, ultimo ? EstiloDoc.AcentoClaro : EstiloDoc.Zebra, EstiloDoc.Borda, 0.6);
            P.Texto(cartoes[i].Item1, FCardTitulo, EstiloDoc.Suave, x + 7, Y + 5, largura - 14, AlinhaDoc.Esquerda);
            var f = ultimo ? FCardLucro : FCardValor;
            // The value is cut to fit the card's inner width (largura − 14) so a large amount
            // cannot overflow into the next card.
            string valor = CabecalhoDoc.Cortar(P, cartoes[i].Item2, f, largura - 14);
            P.Texto(valor, f, cartoes[i].Item4, x + 7, Y + 14, largura - 14, AlinhaDoc.Esquerda);
            P.Texto(cartoes[i].Item3, FCardTitulo, EstiloDoc.Suave, x + 7, Y + altura - 12, largura - 14, AlinhaDoc.Esquerda);
        }
        Y += altura + 4;
    }

    /// <summary>Extrato do resultado: bruto de vendas − descontos = vendas líquidas; − compras, gastos e veículos = lucro.</summary>
    private void Demonstrativo()
    {
        TotaisPedidos v = D.TotVendas, c = D.TotCompras;
        // Reserves 170 points so the title and most of the seven statement lines start on the same
        // page.
        Secao("DEMONSTRATIVO DO RESULTADO", 170);

        // Deductions are passed as negative numbers so they print with a minus sign and in red.
        // The third field selects the line style used by Extrato.
        Extrato(new[]
        {
            ($"Vendas brutas  ({v.Pedidos} {(v.Pedidos == 1 ? "pedido" : "pedidos")})", v.Bruto, 0),
            ("(−) Descontos concedidos nas vendas", -v.Desconto, 0),
            ("(=) Vendas líquidas", v.Liquido, 1),
            ($"(−) Compras líquidas  (brutas {EstiloDoc.Moeda(c.Bruto)} − descontos obtidos {EstiloDoc.Moeda(c.Desconto)})",
                -c.Liquido, 0),
            ("(−) Gastos com veículos", -D.TotVeiculos, 0),
            ("(−) Outros gastos", -D.TotGastos, 0),
            ("(=) LUCRO DO PERÍODO", D.Lucro, 2),
        });

        // The note is only added when net sales are non-zero, matching the margin shown on the
        // LUCRO card.
        if (v.Liquido != 0)
            Nota("Margem sobre as vendas líquidas: " + Percentual(D.Lucro, v.Liquido) +
                 ".   Lucro = vendas líquidas − compras líquidas − gastos com veículos − outros gastos.");
    }

    /// <summary>tipo: 0 = linha comum, 1 = subtotal (fundo suave), 2 = resultado final (fundo verde).</summary>
    private void Extrato((string rotulo, decimal valor, int tipo)[] linhas)
    {
        foreach (var (rotulo, valor, tipo) in linhas)
        {
            // Type 2 builds a larger 10-point bold font on the spot instead of using a field.
            FonteDoc f = tipo == 0 ? FLinha : tipo == 1 ? FLinhaNegrito : new FonteDoc(10, true);
            // Final lines get 8 points of padding and the others 5; the text is then centered
            // vertically inside that height.
            double h = P.AlturaLinha(f) + (tipo == 2 ? 8 : 5);
            Espaco(h);
            if (tipo == 2) P.Retangulo(Margem, Y, Conteudo, h, EstiloDoc.AcentoClaro, null);
            else if (tipo == 1) P.Retangulo(Margem, Y, Conteudo, h, EstiloDoc.Zebra, null);
            // Negative values are red on any line; non-negative values are green on the final line
            // and plain text elsewhere.
            Color cor = tipo == 2 ? (valor < 0 ? Vermelho : EstiloDoc.Verde)
                                  : (valor < 0 ? Vermelho : EstiloDoc.Texto);
            double ty = Y + (h - P.AlturaLinha(f)) / 2;
            // The label gets the width minus 130 points. The value sits in a 120-point
            // right-aligned box that ends 8 points before the right margin.
            P.Texto(CabecalhoDoc.Cortar(P, rotulo, f, Conteudo - 130), f,
                    tipo == 2 ? EstiloDoc.Acento : EstiloDoc.Texto,
                    Margem + 8, ty, Conteudo - 130, AlinhaDoc.Esquerda);
            P.Texto(M(valor), f, cor, Margem + Conteudo - 128, ty, 120, AlinhaDoc.Direita);
            Y += h;
            P.Linha(Margem, Y, Margem + Conteudo, Y, EstiloDoc.Borda, 0.4);
        }
        Y += 2;
    }

    /// <summary>O que está em aberto: a receber das vendas, a pagar das compras, gastos pendentes.</summary>
    private void RecebimentosPagamentos()
    {
        TotaisPedidos v = D.TotVendas, c = D.TotCompras;
        // Paid amounts are summed from the entries; the open amount for expenses is their total
        // minus that paid sum.
        decimal gastosPagos = D.Gastos.Where(g => g.Pago).Sum(g => g.Valor);
        decimal veiculosPagos = D.GastosVeiculos.Where(g => g.Pago).Sum(g => g.Valor);

        Secao("RECEBIMENTOS E PAGAMENTOS", 110);
        // Every row of this table is built from D's totals and entries as shown, not through
        // Tabela's own total row.
        Tabela(
            new[] { new ColunaDoc("", AlinhaDoc.Esquerda, true), new ColunaDoc("TOTAL", AlinhaDoc.Direita),
                    new ColunaDoc("RECEBIDO / PAGO", AlinhaDoc.Direita), new ColunaDoc("EM ABERTO", AlinhaDoc.Direita) },
            new[]
            {
                new[] { "Vendas (a receber dos clientes)", M(v.Liquido), M(v.Pago), M(v.Pendente) },
                new[] { "Compras (a pagar aos fornecedores)", M(c.Liquido), M(c.Pago), M(c.Pendente) },
                new[] { "Outros gastos", M(D.TotGastos), M(gastosPagos), M(D.TotGastos - gastosPagos) },
                new[] { "Gastos com veículos", M(D.TotVeiculos), M(veiculosPagos), M(D.TotVeiculos - veiculosPagos) },
            },
            new[] { 0.46, 0.18, 0.18, 0.18 });
    }

    private void Descontos()
    {
        TotaisPedidos v = D.TotVendas, c = D.TotCompras;
        Secao("DESCONTOS", 80);
        Tabela(
            new[] { new ColunaDoc("", AlinhaDoc.Esquerda, true), new ColunaDoc("PEDIDOS COM DESCONTO", AlinhaDoc.Direita),
                    new ColunaDoc("VALOR", AlinhaDoc.Direita), new ColunaDoc("% DO BRUTO", AlinhaDoc.Direita) },
            new[]
            {
                new[] { "Concedidos nas vendas", $"{v.ComDesconto} de {v.Pedidos}", M(v.Desconto), Percentual(v.Desconto, v.Bruto) },
                new[] { "Obtidos nas compras", $"{c.ComDesconto} de {c.Pedidos}", M(c.Desconto), Percentual(c.Desconto, c.Bruto) },
            },
            new[] { 0.40, 0.22, 0.20, 0.18 });
    }

    /// <summary>Gastos do período: avulsos primeiro, depois por veículo e por tipo.</summary>
    private void GastosAgrupados()
    {
        Secao("GASTOS", 90);
        // General expenses fit in a single summary row. Only vehicle expenses are broken down
        // further below.
        decimal gastosPagos = D.Gastos.Where(g => g.Pago).Sum(g => g.Valor);

        Tabela(
            new[] { new ColunaDoc("OUTROS GASTOS", AlinhaDoc.Esquerda, true), new ColunaDoc("LANÇAMENTOS", AlinhaDoc.Direita),
                    new ColunaDoc("PAGO", AlinhaDoc.Direita), new ColunaDoc("PENDENTE", AlinhaDoc.Direita),
                    new ColunaDoc("TOTAL", AlinhaDoc.Direita) },
            new[] { new[] { "Gastos gerais", D.Gastos.Count.ToString(), M(gastosPagos), M(D.TotGastos - gastosPagos), M(D.TotGastos) } },
            new[] { 0.36, 0.14, 0.16, 0.16, 0.18 });

        // With no vehicle expenses the note replaces both breakdown tables.
        if (D.GastosVeiculos.Count == 0)
        {
            Nota("Nenhum gasto com veículos no período.");
            return;
        }

        Y += 4;

        // Por veículo, do mais caro para o mais barato, com uma linha de TOTAL no rodapé.
        var porVeiculo = D.GastosVeiculos
            .GroupBy(g => g.Veiculo)
            .Select(g => new
            {
                Nome = g.Key,
                Qtd = g.Count(),
                Pago = g.Where(x => x.Pago).Sum(x => x.Valor),
                Pendente = g.Where(x => !x.Pago).Sum(x => x.Valor),
                Total = g.Sum(x => x.Valor)
            })
            .OrderByDescending(l => l.Total)
            .Select(l => new[] { l.Nome, l.Qtd.ToString(), M(l.Pago), M(l.Pendente), M(l.Total) })
            .ToList();

        // Rows come from the grouping above. The TOTAL row recomputes paid and pending from all
        // vehicle entries and takes the overall value from D.TotVeiculos.
        Tabela(
            new[] { new ColunaDoc("GASTOS POR VEÍCULO", AlinhaDoc.Esquerda, true), new ColunaDoc("LANÇAMENTOS", AlinhaDoc.Direita),
                    new ColunaDoc("PAGO", AlinhaDoc.Direita), new ColunaDoc("PENDENTE", AlinhaDoc.Direita),
                    new ColunaDoc("TOTAL", AlinhaDoc.Direita) },
            porVeiculo,
            new[] { 0.36, 0.14, 0.16, 0.16, 0.18 },
            new[] { "TOTAL", D.GastosVeiculos.Count.ToString(), M(D.GastosVeiculos.Where(g => g.Pago).Sum(g => g.Valor)),
                    M(D.GastosVeiculos.Where(g => !g.Pago).Sum(g => g.Valor)), M(D.TotVeiculos) });

        Y += 4;

        // Quebra por tipo, do que mais pesa para o que menos pesa, com o percentual sobre o total.
        var porTipo = D.GastosVeiculos
            .GroupBy(g => g.Tipo)
            .Select(g => new { Tipo = g.Key, Qtd = g.Count(), Total = g.Sum(x => x.Valor) })
            .OrderByDescending(l => l.Total)
            .Select(l => new[] { l.Tipo, l.Qtd.ToString(), Percentual(l.Total, D.TotVeiculos), M(l.Total) })
            .ToList();

        Tabela(
            new[] { new ColunaDoc("GASTOS COM VEÍCULOS POR TIPO", AlinhaDoc.Esquerda, true), new ColunaDoc("LANÇAMENTOS", AlinhaDoc.Direita),
                    new ColunaDoc("% DO TOTAL", AlinhaDoc.Direita), new ColunaDoc("TOTAL", AlinhaDoc.Direita) },
            porTipo,
            new[] { 0.46, 0.16, 0.18, 0.20 });
    }

    private void PorMes()
    {
        var meses = new List<System.DateTime>();
        // Starts at the first day of De's month and steps by whole months while still on or before
        // Ate. 15/01 to 10/03 yields January, February and March.
        for (var m = new System.DateTime(D.De.Year, D.De.Month, 1); m <= D.Ate.Date; m = m.AddMonths(1)) meses.Add(m);
        if (meses.Count < 2) return;

        Secao("RESULTADO POR MÊS", 90);
        var linhas = new List<string[]>();
        foreach (var m in meses)
            linhas.Add(LinhaResultado(m.ToString("MMM/yyyy", EstiloDoc.Br).ToUpper(),
                                      d => d.Year == m.Year && d.Month == m.Month));
        // The total row comes from D's period totals, not from a sum of the monthly rows.
        Tabela(ColunasResultado("MÊS"), linhas, new[] { 0.16, 0.17, 0.17, 0.16, 0.16, 0.18 }, TotalResultado());
    }

    /// <summary>Cada dia do período com atividade, com os valores dos pedidos, gastos e lucro.</summary>
    private void MovimentoDiario()
    {
        Secao("MOVIMENTO DIA A DIA", 90);

        var linhas = new List<string[]>();
        var totaisMes = new HashSet<string[]>();   // arrays: comparados por referência (Contains)
        // Monthly subtotal rows are only produced when De and Ate fall in different calendar
        // months.
        bool variosMeses = D.De.Year != D.Ate.Year || D.De.Month != D.Ate.Month;
        // acumulado runs across the whole period and is never reset. The m* variables hold the
        // current month's sums and are cleared by FecharMes.
        decimal acumulado = 0, mV = 0, mC = 0, mG = 0;
        int mP = 0, diasMes = 0;

        void FecharMes(System.DateTime mes)
        {
            // A month with no active days gets no subtotal row.
            if (!variosMeses || diasMes == 0) return;
            // The subtotal shows the month's own profit (mV − mC − mG) and the running total as it
            // stands at the month's end.
            var l = new[] { "TOTAL " + mes.ToString("MMM/yy", EstiloDoc.Br).ToUpper(),
                            mP.ToString(), M(mV), M(mC), M(mG), M(mV - mC - mG), M(acumulado) };
            linhas.Add(l);
            totaisMes.Add(l);
            mV = mC = mG = 0;
            mP = 0;
            diasMes = 0;
        }

        for (var d = D.De.Date; d <= D.Ate.Date; d = d.AddDays(1))
        {
            // Reaching the 1st of a month closes the previous one, labelled with the day before.
            // The guard skips this when the period itself begins on a 1st.
            if (d.Day == 1 && d > D.De.Date) FecharMes(d.AddDays(-1));

            var dia = d;
            // Compares on the date part, so entries with a time of day still match their day.
            bool Dia(System.DateTime x) => x.Date == dia;
            var peds = D.Vendas.Where(p => Dia(p.Data)).ToList();
            decimal vendas = peds.Sum(p => p.Liquido);
            decimal compras = D.Compras.Where(p => Dia(p.Data)).Sum(p => p.Liquido);
            decimal gastos = D.GastosVeiculos.Where(x => Dia(x.Data)).Sum(x => x.Valor)
                           + D.Gastos.Where(x => Dia(x.Data)).Sum(x => x.Valor);
            // A day is skipped only when no sale, purchase or expense exists on it at all. A day
            // whose entries sum to zero still gets a row.
            if (peds.Count == 0 && !D.Compras.Any(p => Dia(p.Data))
                && !D.GastosVeiculos.Any(x => Dia(x.Data)) && !D.Gastos.Any(x => Dia(x.Data)))
                continue;

            acumulado += vendas - compras - gastos;
            mV += vendas; mC += compras; mG += gastos; mP += peds.Count; diasMes++;
            linhas.Add(new[] { d.ToString("dd/MM/yy ddd", EstiloDoc.Br), peds.Count.ToString(),
                               M(vendas), M(compras), M(gastos), M(vendas - compras - gastos), M(acumulado) });
        }
        // Closes the last month. For 28/01–03/02 with movement on 30/01 and 02/02 the rows are
        // 30/01, TOTAL for January, 02/02, TOTAL for February.
        FecharMes(D.Ate.Date);

        if (linhas.Count == 0) { Nota("Nenhum movimento no período."); return; }

        TotaisPedidos v = D.TotVendas;
        decimal totGastos = D.TotVeiculos + D.TotGastos;
        Tabela(
            new[] { new ColunaDoc("DIA", AlinhaDoc.Esquerda), new ColunaDoc("PED.", AlinhaDoc.Direita),
                    new ColunaDoc("VENDAS LÍQ.", AlinhaDoc.Direita), new ColunaDoc("COMPRAS LÍQ.", AlinhaDoc.Direita),
                    new ColunaDoc("GASTOS", AlinhaDoc.Direita), new ColunaDoc("LUCRO DO DIA", AlinhaDoc.Direita),
                    new ColunaDoc("ACUMULADO", AlinhaDoc.Direita) },
            linhas, new[] { 0.15, 0.07, 0.155, 0.155, 0.14, 0.165, 0.165 },
            new[] { "TOTAL", v.Pedidos.ToString(), M(v.Liquido), M(D.TotCompras.Liquido), M(totGastos), M(D.Lucro), "" },
            totaisMes.Contains);
        Nota("Gastos = gastos com veículos + outros gastos.  Dias sem nenhum movimento não aparecem.");
    }

    private void PorDia()
    {
        Secao("RESULTADO POR DIA", 90);
        var linhas = new List<string[]>();
        for (var dia = D.De.Date; dia <= D.Ate.Date; dia = dia.AddDays(1))
        {
            bool Dia(System.DateTime d) => d.Date == dia;
            if (!D.Vendas.Any(p => Dia(p.Data)) && !D.Compras.Any(p => Dia(p.Data))
                && !D.Gastos.Any(p => Dia(p.Data)) && !D.GastosVeiculos.Any(p => Dia(p.Data)))
                continue;
            linhas.Add(LinhaResultado(dia.ToString("dd/MM ddd", EstiloDoc.Br), Dia));
        }
        if (linhas.Count == 0) { Nota("Nenhum movimento no período."); return; }
        Tabela(ColunasResultado("DIA"), linhas, new[] { 0.16, 0.17, 0.17, 0.16, 0.16, 0.18 }, TotalResultado());
    }

    private static ColunaDoc[] ColunasResultado(string primeira) => new[]
    {
        new ColunaDoc(primeira, AlinhaDoc.Esquerda), new ColunaDoc("VENDAS LÍQ.", AlinhaDoc.Direita),
        new ColunaDoc("COMPRAS LÍQ.", AlinhaDoc.Direita), new ColunaDoc("VEÍCULOS", AlinhaDoc.Direita),
        new ColunaDoc("OUTROS GASTOS", AlinhaDoc.Direita), new ColunaDoc("LUCRO", AlinhaDoc.Direita),
    };

    /// <summary>
    /// filtro selects which entry dates fall in the row; the row profit is sales − purchases −
    /// vehicles − other expenses for those entries.
    /// </summary>
    private string[] LinhaResultado(string rotulo, System.Func<System.DateTime, bool> filtro)
    {
        decimal vendas = D.Vendas.Where(p => filtro(p.Data)).Sum(p => p.Liquido);
        decimal compras = D.Compras.Where(p => filtro(p.Data)).Sum(p => p.Liquido);
        decimal veiculos = D.GastosVeiculos.Where(g => filtro(g.Data)).Sum(g => g.Valor);
        decimal gerais = D.Gastos.Where(g => filtro(g.Data)).Sum(g => g.Valor);
        return new[] { rotulo, M(vendas), M(compras), M(veiculos), M(gerais), M(vendas - compras - veiculos - gerais) };
    }

    private string[] TotalResultado() => new[]
    {
        "TOTAL", M(D.TotVendas.Liquido), M(D.TotCompras.Liquido), M(D.TotVeiculos), M(D.TotGastos), M(D.Lucro)
    };

    /// <summary>Vendas ou compras agrupadas por pessoa, na ordem do mais faturado para o menos.</summary>
    private void PorPessoa(string titulo, string rotulo, List<PedidoLucro> pedidos, string pago, string aberto)
    {
        Secao(titulo, 60);
        if (pedidos.Count == 0) { Nota("Nenhum pedido no período."); return; }

        // One row per name, with totals from TotaisPedidos.De for that group, sorted by net value
        // from highest to lowest.
        var linhas = pedidos
            .GroupBy(p => p.Nome)
            .Select(g => new { g.Key, T = TotaisPedidos.De(g) })
            .OrderByDescending(x => x.T.Liquido)
            .Select(x => new[] { x.Key, x.T.Pedidos.ToString(), M(x.T.Bruto), M(x.T.Desconto), M(x.T.Liquido), M(x.T.Pago), M(x.T.Pendente) })
            .ToList();
        // The footer totals are computed over all orders in the list, not summed from the
        // formatted rows.
        TotaisPedidos t = TotaisPedidos.De(pedidos);

        Tabela(
            new[] { new ColunaDoc(rotulo, AlinhaDoc.Esquerda, true), new ColunaDoc("PED.", AlinhaDoc.Direita),
                    new ColunaDoc("BRUTO", AlinhaDoc.Direita), new ColunaDoc("DESCONTO", AlinhaDoc.Direita),
                    new ColunaDoc("LÍQUIDO", AlinhaDoc.Direita), new ColunaDoc(pago, AlinhaDoc.Direita),
                    new ColunaDoc(aberto, AlinhaDoc.Direita) },
            linhas, new[] { 0.27, 0.06, 0.135, 0.12, 0.14, 0.135, 0.14 },
            new[] { "TOTAL", t.Pedidos.ToString(), M(t.Bruto), M(t.Desconto), M(t.Liquido), M(t.Pago), M(t.Pendente) });
    }

    /// <summary>Todos os pedidos do período, um por linha, em ordem de data.</summary>
    private void ListaPedidos(string titulo, string rotulo, List<PedidoLucro> pedidos, string pago)
    {
        Secao(titulo, 60);
        if (pedidos.Count == 0) { Nota("Nenhum pedido no período."); return; }

        // Sorted by date, then by order code, so orders on the same day keep a stable order.
        var linhas = pedidos.OrderBy(p => p.Data).ThenBy(p => p.Codigo)
            .Select(p => new[]
            {
                p.Data.ToString("dd/MM/yy"), p.Codigo.ToString(), p.Nome, M(p.Bruto),
                p.Desconto != 0 ? M(p.Desconto) : "", M(p.Liquido), M(p.Pago),
                p.Pendente <= 0 ? "PAGO" : p.Pago > 0 ? "PARCIAL" : "ABERTO"
            })
            .ToList();
        TotaisPedidos t = TotaisPedidos.De(pedidos);

        Tabela(
            new[] { new ColunaDoc("DATA", AlinhaDoc.Esquerda), new ColunaDoc("Nº", AlinhaDoc.Direita),
                    new ColunaDoc(rotulo, AlinhaDoc.Esquerda, true), new ColunaDoc("BRUTO", AlinhaDoc.Direita),
                    new ColunaDoc("DESCONTO", AlinhaDoc.Direita), new ColunaDoc("LÍQUIDO", AlinhaDoc.Direita),
                    new ColunaDoc(pago, AlinhaDoc.Direita), new ColunaDoc("SITUAÇÃO", AlinhaDoc.Centro) },
            linhas, new[] { 0.09, 0.07, 0.25, 0.12, 0.11, 0.13, 0.12, 0.11 },
            new[] { "", "", $"{t.Pedidos} pedido(s)", M(t.Bruto), M(t.Desconto), M(t.Liquido), M(t.Pago), "" });
    }

    /// <summary>Detalha, pedido a pedido, onde o desconto aconteceu e qual foi.</summary>
    private void ListaDescontos(string titulo, string rotulo, List<PedidoLucro> pedidos)
    {
        // Only orders with a non-zero discount are kept, so this list can be empty even when
        // orders exist.
        var comDesconto = pedidos.Where(p => p.Desconto != 0).OrderBy(p => p.Data).ThenBy(p => p.Codigo).ToList();
        Secao(titulo, 60);
        if (comDesconto.Count == 0) { Nota("Nenhum desconto no período."); return; }

        var linhas = new List<string[]>();
        linhas.AddRange(comDesconto.Select(p => new[]
        {
            p.Data.ToString("dd/MM/yy"), p.Codigo.ToString(), p.Nome,
            M(p.Bruto), M(p.Desconto), Percentual(p.Desconto, p.Bruto), M(p.Liquido)
        }));

        Tabela(
            new[] { new ColunaDoc("DATA", AlinhaDoc.Esquerda), new ColunaDoc("Nº", AlinhaDoc.Direita),
                    new ColunaDoc(rotulo, AlinhaDoc.Esquerda, true), new ColunaDoc("BRUTO", AlinhaDoc.Direita),
                    new ColunaDoc("DESCONTO", AlinhaDoc.Direita), new ColunaDoc("%", AlinhaDoc.Direita),
                    new ColunaDoc("LÍQUIDO", AlinhaDoc.Direita) },
            linhas, new[] { 0.10, 0.08, 0.32, 0.14, 0.13, 0.09, 0.14 },
            new[] { "", "", $"{comDesconto.Count} pedido(s)",
                    M(comDesconto.Sum(p => p.Bruto)), M(comDesconto.Sum(p => p.Desconto)),
                    Percentual(comDesconto.Sum(p => p.Desconto), comDesconto.Sum(p => p.Bruto)),
                    M(comDesconto.Sum(p => p.Liquido)) });
    }

    /// <summary>Lançamentos de outros gastos, em ordem de data.</summary>
    private void ListaGastos()
    {
        Secao("OUTROS GASTOS (LANÇAMENTOS)", 60);
        if (D.Gastos.Count == 0) { Nota("Nenhum gasto no período."); return; }

        // Sorted by date only; entries on the same day keep the order OrderBy receives them in.
        var linhas = D.Gastos.OrderBy(g => g.Data)
            .Select(g => new[] { g.Data.ToString("dd/MM/yy"), g.Descricao, g.Pago ? "PAGO" : "PENDENTE", M(g.Valor) })
            .ToList();

        Tabela(
            new[] { new ColunaDoc("DATA", AlinhaDoc.Esquerda), new ColunaDoc("DESCRIÇÃO", AlinhaDoc.Esquerda, true),
                    new ColunaDoc("SITUAÇÃO", AlinhaDoc.Centro), new ColunaDoc("VALOR", AlinhaDoc.Direita) },
            linhas, new[] { 0.11, 0.59, 0.13, 0.17 },
            new[] { "", $"{D.Gastos.Count} lançamento(s)", "", M(D.TotGastos) });
    }

    /// <summary>Visão completa dos gastos com veículos, um lançamento por linha.</summary>
    private void ListaGastosVeiculos()
    {
        Secao("GASTOS COM VEÍCULOS (LANÇAMENTOS)", 60);
        if (D.GastosVeiculos.Count == 0) { Nota("Nenhum gasto com veículos no período."); return; }

        // Sorted by date, then by vehicle name.
        var linhas = D.GastosVeiculos.OrderBy(g => g.Data).ThenBy(g => g.Veiculo)
            .Select(g => new[] { g.Data.ToString("dd/MM/yy"), g.Veiculo, g.Tipo, g.Local,
                                 g.Pago ? "PAGO" : "PENDENTE", M(g.Valor) })
            .ToList();

        Tabela(
            new[] { new ColunaDoc("DATA", AlinhaDoc.Esquerda), new ColunaDoc("VEÍCULO", AlinhaDoc.Esquerda, true),
                    new ColunaDoc("TIPO", AlinhaDoc.Esquerda), new ColunaDoc("LOCAL", AlinhaDoc.Esquerda),
                    new ColunaDoc("SITUAÇÃO", AlinhaDoc.Centro), new ColunaDoc("VALOR", AlinhaDoc.Direita) },
            linhas, new[] { 0.10, 0.22, 0.21, 0.21, 0.11, 0.15 },
            new[] { "", $"{D.GastosVeiculos.Count} lançamento(s)", "", "", "", M(D.TotVeiculos) });
    }

    /// <summary>
    /// Tabela com cabeçalho repetido em cada página, zebra nas linhas de dados e
    /// uma linha de total destacada ao final.
    /// </summary>
    private void Tabela(IList<ColunaDoc> colunas, IList<string[]> linhas, double[] larguras,
                        string[] total = null, Func<string[], bool> destaque = null)
    {
        // Header and data rows use fixed heights taken from the font line height plus padding.
        double hCab = P.AlturaLinha(FCab) + 6;
        double hLinha = P.AlturaLinha(FLinha) + 4;
        var x = new double[colunas.Count];
        var w = new double[colunas.Count];
        double cursor = Margem;
        // Column x positions accumulate from the left margin. Each caller's fractions add up to 1,
        // so the last column ends at the right margin, and larguras needs at least one entry per
        // column.
        for (int i = 0; i < colunas.Count; i++)
        {
            x[i] = cursor;
            w[i] = Conteudo * larguras[i];
            cursor += w[i];
        }

        void Cabecalho()
        {
            P.Retangulo(Margem, Y, Conteudo, hCab, EstiloDoc.Acento, null);
            for (int i = 0; i < colunas.Count; i++)
                P.Texto(CabecalhoDoc.Cortar(P, colunas[i].Titulo, FCab, w[i] - 8), FCab, EstiloDoc.Branco,
                        x[i] + 4, Y + 3, w[i] - 8, colunas[i].Alinha);
            Y += hCab;
        }

        void Linha(string[] valores, FonteDoc fonte, Color? fundo, bool totalLinha)
        {
            if (fundo is not null) P.Retangulo(Margem, Y, Conteudo, hLinha, fundo, null);
            // Extra values beyond the column count are ignored and null cells print as empty text.
            for (int i = 0; i < colunas.Count && i < valores.Length; i++)
            {
                string t = valores[i] ?? "";
                // Any cell whose text begins with one of these two prefixes is drawn red, whatever
                // its column.
                Color cor = t.StartsWith("-R$") || t.StartsWith("R$ -") ? Vermelho : EstiloDoc.Texto;
                P.Texto(CabecalhoDoc.Cortar(P, t, fonte, w[i] - 8), fonte, cor,
                        x[i] + 4, Y + 2, w[i] - 8, colunas[i].Alinha);
            }
            Y += hLinha;
            if (totalLinha) P.Linha(Margem, Y, Margem + Conteudo, Y, EstiloDoc.Acento, 0.8);
        }

        // Reserves the header plus one or two rows so a header is never left alone at the foot of
        // a page. An empty table still reserves one row.
        Espaco(hCab + hLinha * Math.Min(2, Math.Max(1, linhas.Count)));
        Cabecalho();

        for (int i = 0; i < linhas.Count; i++)
        {
            // After a page break inside the table, the header is repeated before the next row.
            if (Espaco(hLinha)) Cabecalho();
            // Linha marcada (ex.: total do mês) mantém o destaque da linha de total.
            if (destaque is not null && destaque(linhas[i]))
                Linha(linhas[i], FLinhaNegrito, EstiloDoc.AcentoClaro, false);
            else
                Linha(linhas[i], FLinha, i % 2 == 1 ? EstiloDoc.Zebra : (Color?)null, false);
        }

        if (total is not null)
        {
            // The total row also breaks to a new page together with a repeated header when it does
            // not fit.
            if (Espaco(hLinha + 2)) Cabecalho();
            P.Linha(Margem, Y, Margem + Conteudo, Y, EstiloDoc.Acento, 0.8);
            Linha(total, FLinhaNegrito, EstiloDoc.AcentoClaro, true);
        }
        else P.Linha(Margem, Y, Margem + Conteudo, Y, EstiloDoc.Borda, 0.5);
        Y += 2;
    }

    /// <summary>
    /// Negatives are formatted from their absolute value with a leading minus sign added in front.
    /// </summary>
    private static string M(decimal v) => v < 0 ? "-" + EstiloDoc.Moeda(-v) : EstiloDoc.Moeda(v);

    private static string Percentual(decimal parte, decimal todo)
        => todo == 0 ? "-" : (parte / todo * 100m).ToString("0.0", EstiloDoc.Br) + "%";
}
