/*
 * Renders one boleto (`Titulo`) as a single A4 PDF page. The upper part is the payer's receipt,
 * then a dashed cut line, then the compensation slip with an Interleaved 2 of 5 barcode and an
 * optional PIX QR code. `Gerar` first blanks null strings and loads the bank logo once. It then
 * threads a running vertical coordinate `y` through `Recibo` and `Ficha`, and each section
 * advances it past what it drew. All boxes and text go through the `Campo`/`Texto` primitives on a
 * fixed grid built from `X0`, `Largura` and `ColDir`. The logo `XImage` and its backing stream
 * stay in a list until after `Save`, and are disposed there.
 */
namespace BrinoNor.Boletos;

using BrinoNor.Boletos.Bancos;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using QRCoder;

/// <summary>
/// Gera o boleto em PDF: guia do pagador/recibo acima e ficha de compensação
/// abaixo, no padrão FEBRABAN, com código de barras I-2/5 e
/// QR Code PIX. Usa PDFsharp.
/// </summary>
internal static class BoletoPdf {

    /// <summary>
    /// Used for upper-casing the bank name and for "N2" money formatting, which gives "." for
    /// thousands and "," for decimals.
    /// </summary>
    private static readonly System.Globalization.CultureInfo Br = new System.Globalization.CultureInfo("pt-BR");
    private static readonly XColor Preto = XColor.FromArgb(20, 20, 20);
    private static readonly XColor Rotulo = XColor.FromArgb(70, 70, 70);

    // Largura total da página A4 (595 pt) menos margens
    private const double X0 = 30, Largura = 535; // [30 .. 565]
    /// <summary>
    /// `XDir` works out to 30 + 535 - 150 = 415, the left edge of the right-hand column. That
    /// leaves 385 pt for the left block in both sections.
    /// </summary>
    private const double ColDir = 150;            // coluna de vencimento / valor
    private const double XDir = X0 + Largura - ColDir;

    /// <summary>
    /// Width pattern for digits 0-9, five elements each, where '1' is wide and '0' is narrow. Each
    /// pattern has exactly two wide elements. The same table serves for bars and for spaces.
    /// </summary>
    private static readonly string[] PadraoI25 = { "00110", "10001", "01001", "11000", "00101",
                                                   "10100", "01100", "00011", "10010", "01010" };

    /// <summary>
    /// Builds a new Arial font on every call. `Gerar` registers the custom font resolver before any
    /// drawing reaches this.
    /// </summary>
    private static XFont F(double tam, bool negrito = false)
        => new XFont("Arial", tam, negrito ? XFontStyleEx.Bold : XFontStyleEx.Regular);

    // ---------------------------------------------------------------
    // API pública
    // ---------------------------------------------------------------

    public static void Gerar(Titulo b, string caminho) {
        // Registra o resolvedor de fontes customizado.
        CustomFontResolver.Registrar();

        // Propriedades string nulas viram "" antes de desenhar,
        // já que o layout concatena.
        SemNulos(b);
        // Mutates the caller's objects in place, and only their own string properties. Later code
        // relies on this to call `.Length` and `.Trim()` without null checks.
        SemNulos(b.Pagador);

        using var doc = new PdfDocument();
        doc.Info.Title = "Boleto " + b.NumeroDocumento;
        var pagina = doc.AddPage();
        pagina.Size = PdfSharp.PageSize.A4;

        // Holds the logo image and its memory stream so they outlive the drawing and the `Save`
        // call.
        var manter = new List<IDisposable>();
        try {
            using (var g = XGraphics.FromPdfPage(pagina)) {
                // The logo is loaded once and reused by both headers. It is null when the bank has
                // no embedded image or loading fails.
                var logo = Logo(b, manter);

                // Starting offset of 34 pt from the top. Each section returns the `y` just below
                // its last element.
                double y = 34;
                // === RECIBO DO PAGADOR ===
                y = Recibo(g, b, logo, y);
                // Linha de corte pontilhada
                y += 16;
                // Cut line sits 16 pt below the receipt, with its caption drawn 9 pt above it. The
                // slip then starts 22 pt lower.
                var corte = new XPen(Rotulo, 0.6) { DashStyle = XDashStyle.Dash };
                g.DrawLine(corte, X0, y, X0 + Largura, y);
                Texto(g, "Corte na linha pontilhada", F(6), Rotulo, X0, y - 9, Largura, XStringAlignment.Center);
                y += 22;
                // === FICHA DE COMPENSAÇÃO ===
                Ficha(g, b, logo, y);
            }

            // Saving happens after the `using` block has disposed the graphics object for the
            // page.
            doc.Save(caminho);
        } finally {
            // Runs even when drawing or saving throws, so the logo stream and image are always
            // released.
            foreach (var d in manter) d.Dispose();
        }
    }

    /// <summary>Substitui qualquer propriedade string null por "".</summary>
    private static void SemNulos(object obj) {
        // Only readable and writable properties of exact type `string` are touched. Other types,
        // including collections such as `Mensagem`, keep their values.
        foreach (var p in obj.GetType().GetProperties()) {
            if (p.PropertyType == typeof(string) && p.CanRead && p.CanWrite
                && p.GetValue(obj) == null) {
                p.SetValue(obj, "");
            }
        }
    }

    // ---------------------------------------------------------------
    // Recibo (guia do pagador)
    // ---------------------------------------------------------------

    private static double Recibo(XGraphics g, Titulo b, XImage? logo, double y) {
        // The header takes 26 pt. The four rows below it are 26 pt each, so the receipt ends 26 +
        // 104 + 12 = 142 pt below its start.
        y = Cabecalho(g, b, logo, y, "Recibo do Pagador");

        // Linha 1: beneficiário + vencimento
        const double Largura1 = Largura - ColDir;
        // `Largura1` is 385, so each row is a left field of 385 pt plus the 150 pt right column at
        // `XDir`.
        Campo(g, X0, y, Largura1, 26, "Beneficiário", Beneficiario(b), negrito: false, alinhaDir: false, 9);
        Campo(g, XDir, y, ColDir, 26, "Vencimento", b.Vencimento.ToString("dd/MM/yyyy"), negrito: true, alinhaDir: true, 9);
        y += 26;
        // Linha 2: pagador + agência/código beneficiário
        Campo(g, X0, y, Largura1, 26, "Pagador", b.Pagador.Nome + "  -  " + Documento(b.Pagador.CNPJCPF), false, false, 9);
        Campo(g, XDir, y, ColDir, 26, "Agência / Código do Beneficiário", b.AgenciaCodigoBeneficiario, false, alinhaDir: true, 9);
        y += 26;
        // Linha 3: doc / datas / espécie / carteira + nosso número
        double w3 = Largura1 / 4.0;
        // Row 3 splits the 385 pt left block into four equal boxes of 96.25 pt.
        Campo(g, X0, y, w3, 26, "Nº do Documento", b.NumeroDocumento, false, false, 9);
        Campo(g, X0 + w3, y, w3, 26, "Data do Documento", b.DataDocumento.ToString("dd/MM/yyyy"), false, false, 9);
        Campo(g, X0 + 2 * w3, y, w3, 26, "Espécie", Especie(b), false, false, 9);
        Campo(g, X0 + 3 * w3, y, w3, 26, "Carteira", b.Carteira, false, false, 9);
        Campo(g, XDir, y, ColDir, 26, "Nosso Número", b.NossoNumero, false, alinhaDir: true, 9);
        y += 26;
        // Linha 4: linha digitável + valor do documento
        Campo(g, X0, y, Largura1, 26, "Linha digitável (para pagar pelo celular ou internet banking)", LinhaFormatada(b.LinhaDigitavel), false, false, 9.5);
        Campo(g, XDir, y, ColDir, 26, "(=) Valor do Documento", Moeda(b.ValorDocumento), true, alinhaDir: true, 9);
        y += 26;
        // Right-aligned caption 3 pt under the last row. The 12 pt returned leaves room for it
        // before the cut line.
        Texto(g, "Autenticação mecânica", F(6), Rotulo, X0, y + 3, Largura, XStringAlignment.Far);
        return y + 12;
    }

    // ---------------------------------------------------------------
    // Ficha de compensação
    // ---------------------------------------------------------------

    private static void Ficha(XGraphics g, Titulo b, XImage? logo, double y) {
        // On the slip, the header's right side carries the formatted digitable line in a larger
        // 10.5 pt bold font.
        y = Cabecalho(g, b, logo, y, LinhaFormatada(b.LinhaDigitavel), linhaDigitavel: true);

        // Bloco esquerdo (local pagamento / beneficiário / pagador) + coluna direita fixa
        double wEsq = Largura - ColDir; // 385

        // Linha 1: local de pagamento + vencimento
        Campo(g, X0, y, wEsq, 24, "Local de Pagamento",
            b.LocalPagamento.Length > 0 ? b.LocalPagamento : "PAGÁVEL EM QUALQUER BANCO OU CORRESPONDENTE BANCÁRIO",
            negrito: false, alinhaDir: false);
        // Right column rows are 24 pt high here, against 26 pt on the receipt.
        Campo(g, XDir, y, ColDir, 24, "Vencimento", b.Vencimento.ToString("dd/MM/yyyy"), true, alinhaDir: true, 9);
        y += 24;
        // Linha 2: beneficiário + agência/código
        Campo(g, X0, y, wEsq, 24, "Beneficiário", Beneficiario(b), false, false, 9);
        Campo(g, XDir, y, ColDir, 24, "Agência / Código do Beneficiário", b.AgenciaCodigoBeneficiario, false, alinhaDir: true, 9);
        y += 24;
        // Linha 3: datas + doc + aceite + nosso número
        double[] w3 = { 80, 80, 60, 40, wEsq - 260 };
        double x = X0;
        Campo(g, x, y, w3[0], 24, "Data do Documento", b.DataDocumento.ToString("dd/MM/yyyy"), false, false, 9); x += w3[0];
        Campo(g, x, y, w3[1], 24, "Nº do Documento", b.NumeroDocumento, false, false, 9); x += w3[1];
        // Falls back to the general `Especie` property when `EspecieDoc` is empty.
        Campo(g, x, y, w3[2], 24, "Espécie Doc.", b.EspecieDoc.Length > 0 ? b.EspecieDoc : b.Especie, false, false, 9); x += w3[2];
        // Only the value 1 prints "S". Any other number prints "N".
        Campo(g, x, y, w3[3], 24, "Aceite", b.Aceite == 1 ? "S" : "N", false, false, 9); x += w3[3];
        Campo(g, x, y, w3[4], 24, "Data do Processamento", b.DataProcessamento.ToString("dd/MM/yyyy"), false, false, 9);
        Campo(g, XDir, y, ColDir, 24, "Nosso Número", b.NossoNumero, false, alinhaDir: true, 9);
        y += 24;
        // Linha 4: carteira/espécie + quantidade/valor/desconto..
        x = X0;
        // "Uso do Banco", "Quantidade" and "Valor" are drawn as empty boxes carrying only their
        // labels.
        Campo(g, x, y, w3[0], 24, "Uso do Banco", "", false, false, 9); x += w3[0];
        Campo(g, x, y, w3[1], 24, "Carteira", b.Carteira, false, false, 9); x += w3[1];
        Campo(g, x, y, w3[2], 24, "Espécie", Especie(b), false, false, 9); x += w3[2];
        Campo(g, x, y, w3[3], 24, "Quantidade", "", false, false, 9); x += w3[3];
        Campo(g, x, y, w3[4], 24, "Valor", "", false, false, 9);
        Campo(g, XDir, y, ColDir, 24, "(=) Valor do Documento", Moeda(b.ValorDocumento), true, alinhaDir: true, 9);
        y += 24;

        // Instruções à esquerda + PIX QR à direita
        bool temPix = !string.IsNullOrWhiteSpace(b.PixQrCodePayload);
        // With a payload, the QR box takes the rightmost 96 pt of the left block. Without one,
        // `wPix` is 0 and the instructions span all 385 pt.
        double wPix = temPix ? 96 : 0;
        Instrucoes(g, b, X0, y, wEsq - wPix, 120);
        if (temPix) Pix(g, b.PixQrCodePayload, X0 + wEsq - wPix, y, wPix, 120);
        // Colunas de deduções/acréscimos na direita
        string[] nomes = { "(-) Desconto / Abatimento", "(-) Outras Deduções", "(+) Mora / Multa", "(+) Outros Acréscimos", "(=) Valor Cobrado" };
        // Five stacked 24 pt boxes make 120 pt, matching the height of the instructions box beside
        // them. All are left empty.
        for (int i = 0; i < nomes.Length; i++)
            Campo(g, XDir, y + i * 24, ColDir, 24, nomes[i], "", false, false, 9);
        y += 120;

        // Sacado
        Campo(g, X0, y, Largura, 40, "Pagador", "", false, false, 9);
        Texto(g, b.Pagador.Nome + "  -  CPF/CNPJ: " + Documento(b.Pagador.CNPJCPF), F(8.5, true), Preto,
            X0 + 4, y + 10, Largura - 8, XStringAlignment.Near);
        Texto(g, EnderecoPagador(b.Pagador), F(8), Preto,
            X0 + 4, y + 21, Largura - 8, XStringAlignment.Near);
        Texto(g, "Sacador/Avalista:", F(6), Rotulo,
            X0 + 4, y + 31, 200, XStringAlignment.Near);
        y += 40;

        // Código de barras I-2/5 (44 dígitos) à esquerda + autenticação mecânica
        string digitos = CodigoBarras44(b);
        // Any result other than 44 digits gets a text notice instead of bars, so `DesenharI25`
        // never sees an odd or partial string.
        if (digitos.Length == 44) {
            // A height of 36.85 pt is about 13 mm. The symbol measures 2.88 (start) + 44 × 6.48
            // (two wide and three narrow elements per digit) + 3.6 (stop) = 291.6 pt wide.
            DesenharI25(g, digitos, X0 + 4, y + 8, 36.85);
        } else {
            Texto(g, "Código de barras indisponível", F(8), Rotulo, X0 + 4, y + 20, 300, XStringAlignment.Near);
        }
        Texto(g, "Autenticação mecânica  -  FICHA DE COMPENSAÇÃO", F(6.5, true), Rotulo,
            X0, y + 4, Largura, XStringAlignment.Far);
    }

    // ---------------------------------------------------------------
    // Cabeçalho com código do banco
    // ---------------------------------------------------------------

    /// <summary>Linha do cabeçalho: logo do banco (ou nome) à esquerda, código do banco
    /// entre barras (XXX-D) e texto à direita (ex.: a linha digitável).</summary>
    private static double Cabecalho(XGraphics g, Titulo b, XImage? logo, double y, string direita, bool linhaDigitavel = false) {
        // Caixa do logo (até 96 x 24 pt)
        double xLogo = X0;
        // Scales to fit 96 × 24 pt while keeping the aspect ratio. A 200 × 100 px image gives
        // min(0.48, 0.24) = 0.24, so it is drawn 48 × 24 and vertically centred.
        if (logo != null) {
            double escala = Math.Min(96.0 / logo.PixelWidth, 24.0 / logo.PixelHeight);
            double wImg = logo.PixelWidth * escala;
            double hImg = logo.PixelHeight * escala;
            double yImg = y + (24 - hImg) / 2.0;
            g.DrawImage(logo, xLogo, yImg, wImg, hImg);
            // Both branches advance by 100, so the bank-code box always starts at x = 130 whether
            // or not there is a logo.
            xLogo += 100;
        } else {
            // Uses `BancoNome` in upper case, or the literal "BANCO" when it is empty.
            string nome = b.BancoNome.Length > 0 ? b.BancoNome.ToUpper(Br) : "BANCO";
            Texto(g, nome, F(11, true), Preto, xLogo, y + 6, 100, XStringAlignment.Near);
            xLogo += 100;
        }
        // Caixinha do código do banco
        var pen = new XPen(Preto, 1.6);
        // Two 1.6 pt vertical strokes 62 pt apart frame the bank code with its check digit.
        g.DrawLine(pen, xLogo, y + 2, xLogo, y + 24);
        Texto(g, CodigoBanco(b.BancoCodigo), F(15, true), Preto, xLogo, y + 4, 62, XStringAlignment.Center);
        g.DrawLine(pen, xLogo + 62, y + 2, xLogo + 62, y + 24);
        // The right-hand text starts 8 pt past the code box and runs right-aligned up to the right
        // margin.
        double xTxt = xLogo + 70;
        var fDir = linhaDigitavel ? F(10.5, true) : F(9, true);
        Texto(g, direita, fDir, Preto, xTxt, y + (linhaDigitavel ? 7 : 8), (X0 + Largura) - xTxt, XStringAlignment.Far);
        // Thick rule at `y` + 25 closes the header. The return value of `y` + 26 places the first
        // row directly under it.
        g.DrawLine(new XPen(Preto, 1.8), X0, y + 24 + 1, X0 + Largura, y + 24 + 1);
        return y + 24 + 2;
    }

    // ---------------------------------------------------------------
    // Instruções + PIX + deduções
    // ---------------------------------------------------------------

    /// <summary>Caixa de instruções (texto multilinha com quebra de palavras).</summary>
    private static void Instrucoes(XGraphics g, Titulo b, double x, double y, double w, double h) {
        // The box gets only its label here. Its content is laid out line by line below.
        Campo(g, x, y, w, h, "Instruções (texto de responsabilidade do beneficiário)", "", false, false, 9);
        var linhas = new List<string>();
        // Line order: interest and fine instructions from `JurosMulta` first, then the free-text
        // `Instrucoes` split on newlines with CRs removed, then `Mensagem` entries. Blank lines
        // are dropped everywhere.
        linhas.AddRange(JurosMulta.InstrucoesPdf(b));
        foreach (var crua in (b.Instrucoes ?? "").Replace("\r", "").Split('\n')) {
            if (crua.Trim().Length > 0) linhas.Add(crua.Trim());
        }
        foreach (var crua in b.Mensagem) {
            var l = (crua ?? "").Trim();
            // Messages starting with "Linha digitável" (case-insensitive) are skipped, since the
            // slip already prints that line in its header.
            if (l.Length == 0 || l.StartsWith("Linha digitável", StringComparison.OrdinalIgnoreCase)) continue;
            linhas.Add(l);
        }
        var f = F(8);
        // Lines start 11 pt down at a 10.5 pt pitch and stop once the next would pass `y` + `h` -
        // 2. With `h` = 120, that fits 10 lines.
        double ly = y + 11;
        const double Altlin = 10.5;
        // `Distinct` drops exact repeats, for example a `Mensagem` entry identical to an
        // instruction line.
        foreach (var crua in linhas.Distinct()) {
            foreach (var qb in Quebrar(g, crua, f, w - 10)) {
                // Returning leaves the whole method, so every remaining line and every later
                // wrapped fragment is silently dropped.
                if (ly + Altlin > y + h - 2) return; // sem mais espaço
                Texto(g, qb, f, Preto, x + 5, ly, w - 10);
                ly += Altlin;
            }
        }
    }

    /// <summary>Desenha o QR Code do PIX (QRCoder) num retângulo. O QRCoder entrega a matriz
    /// de módulos do código; aqui escalamos esses módulos no retângulo de destino.</summary>
    private static void Pix(XGraphics g, string payload, double x, double y, double w, double h) {
        g.DrawRectangle(new XPen(Preto, 0.6), x, y, w, h);
        Texto(g, "Pague com PIX", F(7, true), Preto, x, y + 4, w, XStringAlignment.Center);
        // Any failure while generating the code, such as an oversized payload, leaves the caption
        // and border with a "QR Code indisponível" notice.
        try {
            using var gen = new QRCodeGenerator();
            using var data = gen.CreateQrCode(payload, QRCodeGenerator.ECCLevel.M);
            var matriz = data.ModuleMatrix; // uma BitArray por linha
            int n = matriz.Count;
            // The code is a square of side min(`w` - 8, `h` - 22), which is 88 pt for the 96 × 120
            // box. A 44-module matrix would give 2 pt modules.
            double tam = Math.Min(w - 8, h - 22);
            double modulo = tam / n;
            // Centred horizontally and placed 16 pt down, below the "Pague com PIX" caption.
            double ox = x + (w - tam) / 2.0;
            double oy = y + 16;
            var preto = new XSolidBrush(XColors.Black);
            for (int i = 0; i < n; i++) {
                var linha = matriz[i];
                // run-length encoding para emitir menos retângulos
                int j = 0;
                while (j < n) {
                    if (!linha[j]) { j++; continue; }
                    int ini = j;
                    while (j < n && linha[j]) j++;
                    g.DrawRectangle(preto, ox + ini * modulo, oy + i * modulo,
                        (j - ini) * modulo + 0.05, modulo + 0.05);
                }
            }
        } catch {
            Texto(g, "QR Code indisponível", F(7), Rotulo, x, y + h / 2, w, XStringAlignment.Center);
        }
    }

    // ---------------------------------------------------------------
    // Código de barras Interleaved 2 of 5
    // ---------------------------------------------------------------

    /// <summary>Desenha I-2/5 com barras de espessura larga/fina. `altura` em pt.</summary>
    private static void DesenharI25(XGraphics g, string digitos, double x, double y, double altura) {
        var preto = new XSolidBrush(XColors.Black);
        // Start pattern: narrow bar, narrow space, narrow bar, narrow space, each 0.72 pt.
        bool[] inicio = { true, false, true, false };
        foreach (bool barra in inicio) {
            if (barra) g.DrawRectangle(preto, x, y, 0.72, altura);
            x += 0.72;
        }
        // Digits are consumed in pairs. The first digit's pattern sets the five bar widths and the
        // second's the five interleaved spaces. Narrow is 0.72 pt and wide is 2.16 pt, a 3:1
        // ratio.
        for (int p = 0; p < digitos.Length; p += 2) {
            string barras = PadraoI25[digitos[p] - '0'];
            string espacos = PadraoI25[digitos[p + 1] - '0'];
            for (int i = 0; i < 5; i++) {
                double w = barras[i] == '1' ? 2.16 : 0.72;
                g.DrawRectangle(preto, x, y, w, altura);
                x += w;
                x += espacos[i] == '1' ? 2.16 : 0.72;
            }
        }
        // Stop pattern: wide bar, narrow space (2.88 - 2.16 = 0.72), narrow bar.
        g.DrawRectangle(preto, x, y, 2.16, altura);
        x += 2.88;
        g.DrawRectangle(preto, x, y, 0.72, altura);
    }

    // ---------------------------------------------------------------
    // Formatação auxiliar
    // ---------------------------------------------------------------

    /// <summary>
    /// Código de barras de 44 dígitos, obtido do código de barras ou, na falta dele,
    /// da linha digitável.
    /// </summary>
    private static string CodigoBarras44(Titulo b) {
        // Tries `CodigoBarras` first, then `LinhaDigitavel`, both through the same converter. The
        // first result with exactly 44 characters wins, otherwise the result is "".
        foreach (var fonte in new[] { b.CodigoBarras, b.LinhaDigitavel }) {
            var d = Boletos.ConverterLinhaDigitavelEmCodigoBarras(fonte ?? "");
            if (d.Length == 44) return d;
        }
        return "";
    }

    /// <summary>
    /// Strips non-digits and left-pads to 3 digits. It then applies modulo 11 with weights 2..9
    /// from the right. For "237": 7×2 + 3×3 + 2×4 = 31, 31 % 11 = 9, and 11 - 9 = 2. Remainders 0
    /// or 1 give 11 or 10, which become 0.
    /// </summary>
    private static string CodigoBanco(string codigo) {
        // Ex.: "237" -> "237-2".
        string digitos = new string((codigo ?? "").Where(char.IsDigit).ToArray());
        if (digitos.Length == 0) return "";
        digitos = digitos.PadLeft(3, '0');
        int soma = 0, mult = 2;
        for (int i = digitos.Length - 1; i >= 0; i--) {
            soma += (digitos[i] - '0') * mult;
            mult = mult == 9 ? 2 : mult + 1;
        }
        int dv = 11 - soma % 11;
        if (dv >= 10) dv = 0;
        return $"{digitos}-{dv}";
    }

    private static string LinhaFormatada(string linha) {
        string d = new string((linha ?? "").Where(char.IsDigit).ToArray());
        // Only a 47-digit line is regrouped as 5.5 5.6 5.6 1 14. Anything else is returned
        // unchanged.
        if (d.Length != 47) return linha ?? "";
        return $"{d[..5]}.{d[5..10]}  {d[10..15]}.{d[15..21]}  {d[21..26]}.{d[26..32]}  {d[32]}  {d[33..]}";
    }

    /// <summary>
    /// Example: 1234.5 becomes "R$ 1.234,50".
    /// </summary>
    private static string Moeda(decimal v) => "R$ " + v.ToString("N2", Br);
    private static string Especie(Titulo b) => b.EspecieMod.Length > 0 ? b.EspecieMod : "R$";

    /// <summary>
    /// Eleven digits are laid out as a CPF, for example "12345678901" becomes "123.456.789-01".
    /// Fourteen digits are laid out as a CNPJ. Any other count returns the input as given.
    /// </summary>
    private static string Documento(string doc) {
        string d = new string((doc ?? "").Where(char.IsDigit).ToArray());
        return d.Length switch {
            11 => $"{d[..3]}.{d[3..6]}.{d[6..9]}-{d[9..]}",
            14 => $"{d[..2]}.{d[2..5]}.{d[5..8]}/{d[8..12]}-{d[12..]}",
            _ => doc ?? "",
        };
    }

    private static string Beneficiario(Titulo b) {
        string s = b.BeneficiarioNome;
        // The document suffix is added only when the beneficiary document is non-empty.
        if (b.BeneficiarioCnpjCpf.Length > 0) s += "  -  CNPJ/CPF: " + Documento(b.BeneficiarioCnpjCpf);
        return s;
    }

    /// <summary>
    /// Example: "Rua A", "10", "Centro", "Recife", "PE", "50000-000" becomes "Rua A, 10  -  Centro
    /// -  Recife/PE  -  CEP 50000-000". Empty parts are omitted, and the CEP appears only with
    /// exactly 8 digits.
    /// </summary>
    private static string EnderecoPagador(Pagador p) {
        var partes = new List<string>();
        string linha = p.Logradouro.Trim();
        if (p.Numero.Trim().Length > 0) linha += ", " + p.Numero.Trim();
        if (p.Complemento.Trim().Length > 0) linha += " - " + p.Complemento.Trim();
        if (linha.Length > 0) partes.Add(linha);
        if (p.Bairro.Trim().Length > 0) partes.Add(p.Bairro.Trim());
        string cidade = p.Cidade.Trim() + (p.UF.Trim().Length > 0 ? "/" + p.UF.Trim() : "");
        if (cidade.Length > 0) partes.Add(cidade);
        string cep = new string(p.CEP.Where(char.IsDigit).ToArray());
        if (cep.Length == 8) partes.Add("CEP " + cep[..5] + "-" + cep[5..]);
        return string.Join("  -  ", partes);
    }

    // ---------------------------------------------------------------
    // Primitivas de desenho
    // ---------------------------------------------------------------

    private static void Campo(XGraphics g, double x, double y, double w, double h, string rotulo, string valor, bool negrito = false, bool alinhaDir = false, double tamValor = 9) {
        // Thin border, with the label at the top in 5.8 pt. The value is anchored to the bottom
        // edge, 2 pt above it, and cut with "..." to `w` - 8.
        g.DrawRectangle(new XPen(Preto, 0.5), x, y, w, h);
        Texto(g, rotulo, F(5.8), Rotulo, x + 3, y + 1.5, w - 6);
        if (string.IsNullOrEmpty(valor)) return;
        var fValor = F(tamValor, negrito);
        Texto(g, Cortar(g, valor, fValor, w - 8), fValor, Preto, x + 4, y + h - g.MeasureString("Ag", fValor).Height - 2, w - 8,
            alinhaDir ? XStringAlignment.Far : XStringAlignment.Near);
    }

    /// <summary>
    /// Draws a single line in a rectangle one font-height tall. Empty text draws nothing, and the
    /// width is clamped to at least 1 pt.
    /// </summary>
    private static void Texto(XGraphics g, string texto, XFont fonte, XColor cor, double x, double y, double largura, XStringAlignment alinha = XStringAlignment.Near) {
        if (string.IsNullOrEmpty(texto)) return;
        var fmt = new XStringFormat { Alignment = alinha, LineAlignment = XLineAlignment.Near };
        g.DrawString(texto, fonte, new XSolidBrush(cor),
            new XRect(x, y, Math.Max(1, largura), fonte.GetHeight()), fmt);
    }

    /// <summary>
    /// Removes one trailing character at a time until text plus "..." fits. It stops at one
    /// character even if that is still too wide.
    /// </summary>
    private static string Cortar(XGraphics g, string texto, XFont f, double largura) {
        if (g.MeasureString(texto, f).Width <= largura) return texto;
        while (texto.Length > 1 && g.MeasureString(texto + "...", f).Width > largura)
            texto = texto[..^1];
        return texto.TrimEnd() + "...";
    }

    /// <summary>
    /// Greedy word wrap on spaces, with repeated spaces collapsed. A word wider than the line is
    /// still accepted alone on its own line.
    /// </summary>
    private static List<string> Quebrar(XGraphics g, string texto, XFont f, double largura) {
        var linhas = new List<string>();
        var atual = new System.Text.StringBuilder();
        foreach (var palavra in texto.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
            string teste = atual.Length == 0 ? palavra : atual + " " + palavra;
            if (g.MeasureString(teste, f).Width <= largura || atual.Length == 0) {
                atual.Clear().Append(teste);
            } else {
                linhas.Add(atual.ToString());
                atual.Clear().Append(palavra);
            }
        }
        if (atual.Length > 0) linhas.Add(atual.ToString());
        return linhas;
    }

    /// <summary>Logo do banco emissor a partir dos recursos embutidos no executável
    /// (convertida para PNG), ou null. Funciona sem internet.</summary>
    private static XImage? Logo(Titulo b, List<IDisposable> manter) {
        // Only bank codes "237" and "756" have embedded images. Any other code returns null, and
        // the header prints the bank name instead.
        var img = b.BancoCodigo switch {
            "237" => BrinoNor.Properties.Resources.Bradesco2,
            "756" => BrinoNor.Properties.Resources.Sicoob,
            _ => null,
        };
        if (img == null) return null;
        try {
            // Salva em MemoryStream dedicado, mantido vivo até o fim da geração
            var ms = new System.IO.MemoryStream();
            // Converts the resource image to PNG in a memory stream and disposes the original
            // bitmap. It then hands both the stream and the `XImage` to `manter`, which `Gerar`
            // disposes after saving.
            img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            // Libera o Bitmap original
            img.Dispose();
            ms.Position = 0;
            var xi = XImage.FromStream(ms);
            manter.Add(xi);   // descartado ao final
            manter.Add(ms);
            return xi;
        } catch {
            // Any failure here yields null, so the header falls back to the bank name.
            return null;
        }
    }
}
