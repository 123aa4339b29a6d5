/*
 * Draws a portrait A4 DANFE from an NF-e XML file and saves it as a PDF. GerarPdf reads every
 * field through the V helper, which searches the infNFe element. Each pass of its loop draws one
 * full sheet: the header blocks, then as many product rows as fit above a fixed limit. A shared
 * index carries the remaining products to the next sheet. Additional information is drawn only
 * once all products are placed. Linha, Quebrar and Cortar handle table rows and text fitting;
 * Documento, Data, Numero and Moeda format values.
 */
using System.Globalization;
using System.Xml.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace BrinoNor.Nfe
{
    /// <summary>
    /// DANFE (retrato, A4) desenhado com o PDFsharp a partir do XML da NF-e (NFe ou nfeProc).
    /// </summary>
    public static class GerarPdfDanf
    {
        static readonly XNamespace Ns = "http://www.portalfiscal.inf.br/nfe";
        /// <summary>
        /// Used only for output formatting. Numbers in the XML are always parsed with the invariant
        /// culture.
        /// </summary>
        static readonly CultureInfo Br = new("pt-BR");
        /// <summary>
        /// Sizes are in points. An A4 sheet is 595 wide, so 20 + 555 + 20 fills the width. The
        /// sheet height, 842, appears as a literal below.
        /// </summary>
        const double Margem = 20, Largura = 555;

        public static void GerarPdf(string CaminhoXml, string CaminhoPdf)
        {
            // The font resolver is registered before any XFont is created.
            CustomFontResolver.Registrar();
            XDocument xml = XDocument.Load(new MemoryStream(File.ReadAllBytes(CaminhoXml)));
            // First throws if the document has no infNFe. A NF-e without a protocol leaves prot
            // null, and that box stays empty.
            XElement inf = xml.Descendants(Ns + "infNFe").First();
            XElement prot = xml.Descendants(Ns + "infProt").FirstOrDefault();
            string chave = ((string)inf.Attribute("Id") ?? "").Replace("NFe", "");
            // Looks for the first element named grupo anywhere under infNFe, then its direct child
            // campo. Anything missing gives "". This is why fields like nNF show blank instead of
            // failing.
            string V(string grupo, string campo) => inf.Descendants(Ns + grupo).FirstOrDefault()?.Element(Ns + campo)?.Value ?? "";
            // Normally only one of CNPJ or CPF is present, so joining them yields that single
            // number for Documento to format.
            string Doc(string grupo) => Documento(V(grupo, "CNPJ") + V(grupo, "CPF"));

            var fRotulo = new XFont("Arial", 5.5);
            var fValor = new XFont("Arial", 8);
            var fNegrito = new XFont("Arial", 8, XFontStyleEx.Bold);
            var fTitulo = new XFont("Arial", 14, XFontStyleEx.Bold);
            var fChave = new XFont("Arial", 7);

            var itens = inf.Elements(Ns + "det").ToList();
            using var pdf = new PdfDocument();
            pdf.Info.Title = "DANFE " + chave;
            // indice survives from sheet to sheet, so each sheet starts at the first product not
            // yet drawn. folha numbers the sheets from 1.
            int indice = 0, folha = 0;
            // A do-while, so an NF-e with no det elements still gets one sheet.
            do
            {
                folha++;
                PdfPage pagina = pdf.AddPage();
                pagina.Size = PdfSharp.PageSize.A4;
                using XGraphics g = XGraphics.FromPdfPage(pagina);

                // x is measured from the left margin, while y is absolute. The caption goes in the
                // top 7 points, and the value starts 8 points down, cut to fit the box width.
                void Caixa(double x, double y, double w, double h, string rotulo, string valor, XFont fonte = null, XStringFormat alinhar = null)
                {
                    g.DrawRectangle(XPens.Black, Margem + x, y, w, h);
                    g.DrawString(rotulo, fRotulo, XBrushes.Black, new XRect(Margem + x + 2, y + 1, w - 4, 7), XStringFormats.TopLeft);
                    g.DrawString(Cortar(g, valor, fonte ?? fValor, w - 4), fonte ?? fValor, XBrushes.Black, new XRect(Margem + x + 2, y + 8, w - 4, h - 9), alinhar ?? XStringFormats.TopLeft);
                }
                void Secao(double y, string titulo) => g.DrawString(titulo, fNegrito, XBrushes.Black, Margem, y + 8);

                // Canhoto
                double y = Margem;
                Caixa(0, y, 455, 22, "RECEBEMOS DE " + V("emit", "xNome") + " OS PRODUTOS CONSTANTES DA NOTA FISCAL INDICADA AO LADO", "");
                Caixa(455, y, 100, 22, "NF-e", "Nº " + V("ide", "nNF"), fNegrito);
                Caixa(455, y + 22, 100, 22, "SÉRIE", V("ide", "serie"), fNegrito);
                Caixa(0, y + 22, 110, 22, "DATA DE RECEBIMENTO", "");
                Caixa(110, y + 22, 345, 22, "IDENTIFICAÇÃO E ASSINATURA DO RECEBEDOR", "");
                // The two 22-point canhoto rows take 44 points; the remaining 8 leave a gap before
                // the emitter block.
                y += 52;

                // Emitente, DANFE e chave
                g.DrawRectangle(XPens.Black, Margem, y, 230, 84);
                g.DrawString(Cortar(g, V("emit", "xNome"), fNegrito, 224), fNegrito, XBrushes.Black, new XRect(Margem + 3, y + 6, 224, 10), XStringFormats.TopCenter);
                string[] ender =
                {
                    V("enderEmit", "xLgr") + ", " + V("enderEmit", "nro") + " " + V("enderEmit", "xCpl"),
                    V("enderEmit", "xBairro") + " - CEP " + V("enderEmit", "CEP"),
                    V("enderEmit", "xMun") + " - " + V("enderEmit", "UF") + "  Fone: " + V("enderEmit", "fone"),
                };
                // The three address lines sit 11 points apart, starting 26 points below the
                // block's top.
                for (int i = 0; i < ender.Length; i++)
                    g.DrawString(Cortar(g, ender[i], fValor, 224), fValor, XBrushes.Black, new XRect(Margem + 3, y + 26 + i * 11, 224, 10), XStringFormats.TopCenter);
                g.DrawRectangle(XPens.Black, Margem + 230, y, 95, 84);
                g.DrawString("DANFE", fTitulo, XBrushes.Black, new XRect(Margem + 230, y + 4, 95, 16), XStringFormats.TopCenter);
                g.DrawString("Documento Auxiliar da", fRotulo, XBrushes.Black, new XRect(Margem + 230, y + 22, 95, 7), XStringFormats.TopCenter);
                g.DrawString("Nota Fiscal Eletrônica", fRotulo, XBrushes.Black, new XRect(Margem + 230, y + 29, 95, 7), XStringFormats.TopCenter);
                g.DrawString("0 - ENTRADA  1 - SAÍDA   [" + V("ide", "tpNF") + "]", fRotulo, XBrushes.Black, new XRect(Margem + 230, y + 40, 95, 7), XStringFormats.TopCenter);
                // The number is padded to 9 digits, so "123" prints as "000000123".
                g.DrawString("Nº " + V("ide", "nNF").PadLeft(9, '0'), fNegrito, XBrushes.Black, new XRect(Margem + 230, y + 52, 95, 10), XStringFormats.TopCenter);
                g.DrawString("Série " + V("ide", "serie") + "   Folha " + folha, fValor, XBrushes.Black, new XRect(Margem + 230, y + 64, 95, 10), XStringFormats.TopCenter);
                // Splits the key into groups of 4 digits; a 44-digit key gives 11 groups. A
                // remainder shorter than 4 is not printed.
                Caixa(325, y, 230, 28, "CHAVE DE ACESSO", string.Join(" ", Enumerable.Range(0, chave.Length / 4).Select(i => chave.Substring(i * 4, 4))), fChave);
                g.DrawString("Consulta de autenticidade no portal nacional da NF-e", fRotulo, XBrushes.Black, new XRect(Margem + 327, y + 32, 226, 7), XStringFormats.TopCenter);
                g.DrawString("www.nfe.fazenda.gov.br/portal ou no site da Sefaz Autorizadora", fRotulo, XBrushes.Black, new XRect(Margem + 327, y + 40, 226, 7), XStringFormats.TopCenter);
                Caixa(325, y + 56, 230, 28, "PROTOCOLO DE AUTORIZAÇÃO DE USO",
                    prot == null ? "" : prot.Element(Ns + "nProt")?.Value + " - " + Data(prot.Element(Ns + "dhRecbto")?.Value, "dd/MM/yyyy HH:mm:ss"));
                y += 84;
                Caixa(0, y, 325, 22, "NATUREZA DA OPERAÇÃO", V("ide", "natOp"));
                Caixa(325, y, 115, 22, "INSCRIÇÃO ESTADUAL", V("emit", "IE"));
                Caixa(440, y, 115, 22, "CNPJ / CPF", Doc("emit"));
                // 22 for the row plus a 4-point gap before the next section title.
                y += 26;

                // Destinatário
                Secao(y, "DESTINATÁRIO / REMETENTE");
                y += 11;
                Caixa(0, y, 335, 22, "NOME / RAZÃO SOCIAL", V("dest", "xNome"));
                Caixa(335, y, 130, 22, "CNPJ / CPF", Doc("dest"));
                Caixa(465, y, 90, 22, "DATA DA EMISSÃO", Data(V("ide", "dhEmi"), "dd/MM/yyyy"));
                y += 22;
                Caixa(0, y, 275, 22, "ENDEREÇO", V("enderDest", "xLgr") + ", " + V("enderDest", "nro") + " " + V("enderDest", "xCpl"));
                Caixa(275, y, 130, 22, "BAIRRO / DISTRITO", V("enderDest", "xBairro"));
                Caixa(405, y, 60, 22, "CEP", V("enderDest", "CEP"));
                Caixa(465, y, 90, 22, "DATA DA SAÍDA", Data(V("ide", "dhSaiEnt"), "dd/MM/yyyy"));
                y += 22;
                Caixa(0, y, 235, 22, "MUNICÍPIO", V("enderDest", "xMun"));
                Caixa(235, y, 110, 22, "FONE / FAX", V("enderDest", "fone"));
                Caixa(345, y, 30, 22, "UF", V("enderDest", "UF"));
                Caixa(375, y, 180, 22, "INSCRIÇÃO ESTADUAL", V("dest", "IE"));
                y += 26;

                // Cálculo do imposto e transportador
                Secao(y, "CÁLCULO DO IMPOSTO");
                y += 11;
                string[,] totais =
                {
                    { "BASE DE CÁLCULO DO ICMS", "vBC" }, { "VALOR DO ICMS", "vICMS" }, { "VALOR DO ICMS DESONERADO", "vICMSDeson" },
                    { "VALOR DO FRETE", "vFrete" }, { "VALOR DO SEGURO", "vSeg" }, { "DESCONTO", "vDesc" },
                    { "OUTRAS DESPESAS", "vOutro" }, { "VALOR DO IPI", "vIPI" }, { "VALOR TOTAL DOS PRODUTOS", "vProd" }, { "VALOR TOTAL DA NOTA", "vNF" },
                };
                // Ten boxes, 111 points wide, in two rows of five (5 × 111 = 555). For i = 7, the
                // column is 7 % 5 = 2, so x is 222, and the row is 7 / 5 = 1, so it sits 22 points
                // lower. Only i = 9, the note total, is bold.
                for (int i = 0; i < totais.GetLength(0); i++)
                    Caixa(i % 5 * 111, y + i / 5 * 22, 111, 22, totais[i, 0], Moeda(V("ICMSTot", totais[i, 1])), i == 9 ? fNegrito : null, XStringFormats.TopRight);
                // Two rows of 22 plus a 4-point gap.
                y += 48;
                Secao(y, "TRANSPORTADOR / VOLUMES TRANSPORTADOS");
                y += 11;
                string modFrete = V("transp", "modFrete");
                // Codes other than 0, 1, 2 and 9 are printed as they are.
                Caixa(0, y, 280, 22, "FRETE POR CONTA", modFrete switch { "0" => "0 - EMITENTE", "1" => "1 - DESTINATÁRIO", "2" => "2 - TERCEIROS", "9" => "9 - SEM FRETE", _ => modFrete });
                Caixa(280, y, 175, 22, "PLACA DO VEÍCULO", V("veicTransp", "placa"));
                Caixa(455, y, 100, 22, "UF", V("veicTransp", "UF"));
                y += 26;

                // Produtos
                Secao(y, "DADOS DOS PRODUTOS / SERVIÇOS");
                y += 11;
                // The widths add up to 555, so the table spans the full usable width.
                double[] col = { 50, 185, 45, 28, 30, 25, 50, 60, 82 };
                string[] cab = { "CÓDIGO", "DESCRIÇÃO DO PRODUTO / SERVIÇO", "NCM/SH", "CST", "CFOP", "UN", "QUANT.", "VALOR UNIT.", "VALOR TOTAL" };
                // 842 - 20 - 70 = 752. Product rows must end above this line to leave room for the
                // additional-information block.
                double limite = 842 - Margem - 70;
                Linha(g, y, col, cab, fRotulo, 10);
                y += 10;
                for (; indice < itens.Count; indice++)
                {
                    XElement det = itens[indice], p = det.Element(Ns + "prod");
                    string P(string c) => p?.Element(Ns + c)?.Value ?? "";
                    XElement icms = det.Descendants(Ns + "ICMS").FirstOrDefault()?.Elements().FirstOrDefault();
                    // Joins the origin with CST, or with CSOSN when there is no CST. For example,
                    // orig "0" with CSOSN "102" gives "0102".
                    string cst = (icms?.Element(Ns + "orig")?.Value ?? "") + (icms?.Element(Ns + "CST")?.Value ?? icms?.Element(Ns + "CSOSN")?.Value ?? "");
                    List<string> desc = Quebrar(g, P("xProd"), fRotulo, col[1] - 4);
                    // 7 points per wrapped description line plus 4. A two-line description makes
                    // an 18-point row.
                    double h = 4 + desc.Count * 7;
                    // The loop breaks without advancing indice, so this product opens the next
                    // sheet.
                    if (y + h > limite) break;
                    Linha(g, y, col, new[] { P("cProd"), string.Join("\n", desc), P("NCM"), cst, P("CFOP"), P("uCom"),
                        Numero(P("qCom"), "N4"), Numero(P("vUnCom"), "N4"), Moeda(P("vProd")) }, fRotulo, h);
                    y += h;
                }

                // Dados adicionais, na última folha
                if (indice >= itens.Count)
                {
                    // The block starts at 742 at the earliest, so it sits near the bottom even
                    // when there are few products.
                    y = Math.Max(y + 6, limite - 10);
                    Secao(y, "DADOS ADICIONAIS");
                    // The box runs down to the bottom margin, 842 - 20.
                    g.DrawRectangle(XPens.Black, Margem, y + 11, Largura, 842 - Margem - y - 11);
                    // A space is added after each ';' so Quebrar, which splits only on spaces, can
                    // break long semicolon-joined text there.
                    var texto = Quebrar(g, (inf.Element(Ns + "infAdic")?.Element(Ns + "infCpl")?.Value ?? "").Replace(";", "; "), fRotulo, Largura - 6);
                    // Lines that would pass the bottom margin are dropped, not moved to another
                    // sheet.
                    for (int i = 0; i < texto.Count && y + 14 + i * 7 < 842 - Margem - 7; i++)
                        g.DrawString(texto[i], fRotulo, XBrushes.Black, Margem + 3, y + 19 + i * 7);
                }

                // tpAmb "2" marks a non-production document. It gets a translucent red watermark
                // across the full page width, on every sheet.
                if (V("ide", "tpAmb") == "2")
                    g.DrawString("SEM VALOR FISCAL", new XFont("Arial", 40, XFontStyleEx.Bold), new XSolidBrush(XColor.FromArgb(60, 200, 0, 0)),
                        new XRect(0, 380, 595, 60), XStringFormats.Center);
            }
            while (indice < itens.Count);

            // Creates the target folder when it does not exist, so a new path can be used
            // directly.
            string pasta = Path.GetDirectoryName(Path.GetFullPath(CaminhoPdf));
            if (!Directory.Exists(pasta))
                Directory.CreateDirectory(pasta);
            pdf.Save(CaminhoPdf);
        }

        /// <summary>
        /// Draws one table row, one box per column from the left margin. Each '\n' in a text starts
        /// a new 7-point line. Columns 6 and above (quantity, unit value, total) are right-aligned.
        /// textos must have at least as many entries as col.
        /// </summary>
        static void Linha(XGraphics g, double y, double[] col, string[] textos, XFont fonte, double h)
        {
            double x = Margem;
            for (int i = 0; i < col.Length; i++)
            {
                g.DrawRectangle(XPens.Black, x, y, col[i], h);
                string[] linhas = textos[i].Split('\n');
                for (int l = 0; l < linhas.Length; l++)
                    g.DrawString(linhas[l], fonte, XBrushes.Black, new XRect(x + 2, y + 2 + l * 7, col[i] - 4, 7), i >= 6 ? XStringFormats.TopRight : XStringFormats.TopLeft);
                x += col[i];
            }
        }

        /// <summary>
        /// Greedy word wrap measured with the actual font. A word is moved to a new line only when
        /// the current line is not empty, so one word wider than largura stays whole on its own
        /// line. Empty text returns a single empty line.
        /// </summary>
        static List<string> Quebrar(XGraphics g, string texto, XFont fonte, double largura)
        {
            var linhas = new List<string>();
            string atual = "";
            foreach (string palavra in texto.Split(' '))
            {
                string tentativa = atual.Length == 0 ? palavra : atual + " " + palavra;
                if (atual.Length > 0 && g.MeasureString(tentativa, fonte).Width > largura)
                {
                    linhas.Add(atual);
                    atual = palavra;
                }
                else
                    atual = tentativa;
            }
            linhas.Add(atual);
            return linhas;
        }

        /// <summary>
        /// Removes one trailing character at a time until the text fits. The result is empty if
        /// nothing fits.
        /// </summary>
        static string Cortar(XGraphics g, string texto, XFont fonte, double largura)
        {
            while (texto.Length > 0 && g.MeasureString(texto, fonte).Width > largura)
                texto = texto.Substring(0, texto.Length - 1);
            return texto;
        }

        /// <summary>
        /// 14 digits use the CNPJ mask and 11 use the CPF mask; the zero placeholders keep leading
        /// zeros. For example, "12345678000195" becomes "12.345.678/0001-95". Any other length is
        /// returned as is.
        /// </summary>
        static string Documento(string d) => d.Length == 14 ? Convert.ToUInt64(d).ToString(@"00\.000\.000\/0000\-00")
            : d.Length == 11 ? Convert.ToUInt64(d).ToString(@"000\.000\.000\-00") : d;

        /// <summary>
        /// The date is printed in the offset written in the XML, not converted to local time. Empty
        /// or invalid values give "".
        /// </summary>
        static string Data(string valor, string formato) =>
            DateTimeOffset.TryParse(valor, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.ToString(formato) : "";

        /// <summary>
        /// Reads the XML's dot-decimal form and writes it in pt-BR. "1234.5" with N4 becomes
        /// "1.234,5000". Text that cannot be parsed is returned unchanged.
        /// </summary>
        static string Numero(string valor, string formato) =>
            decimal.TryParse(valor, NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d.ToString(formato, Br) : valor;

        /// <summary>
        /// An empty value is treated as zero, so a missing total prints "0,00".
        /// </summary>
        static string Moeda(string valor) => Numero(valor.Length == 0 ? "0" : valor, "N2");
    }
}
