/*
 * Draws the header shared by quotes and receipts through an IPincelDoc, using the print settings
 * from ConfigDoc.Atual. A thread can replace those settings with its own preview. Desenhar reads
 * the settings and loads the logo, then picks either a centered layout or a logo-beside-text
 * layout. It writes the name, the info lines from LinhasInfo and an optional message, draws a
 * rule, and returns the y where the body may begin. Quebrar and Cortar fit text to a width by
 * measuring with the same pencil, so their results depend on the backend's metrics.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrinoNor.Impressao
{
    /// <summary>Config atual (dados da empresa no topo do impresso) — V1 igual pra todos, baseado no ConfigImpr.ImprNormal.</summary>
    internal static class ConfigDoc
    {
        /// <summary>
        /// [ThreadStatic] gives each thread its own preview slot, which starts as null on every
        /// thread, so a preview set on one thread does not change what other threads print.
        /// </summary>
        [ThreadStatic] private static DadosImpressao? previa; // prévia: config alternativa por thread
        public static DadosImpressao Previa { get => previa!; set => previa = value; }
        /// <summary>
        /// Falls back to ConfigImpr.ImprNormal whenever the current thread has no preview;
        /// assigning null to Previa returns that thread to the default.
        /// </summary>
        public static DadosImpressao Atual => previa ?? ConfigImpr.ImprNormal;
    }

    /// <summary>Cabeçalho compartilhado orçamento+recibo. <see cref="LinhasInfo"/> = linhas de endereço, contatos e e-mail.</summary>
    internal static class CabecalhoDoc
    {
        /// <summary>
        /// Turns every "#*#" in the stored logo path into a backslash before the path reaches
        /// IPincelDoc.Logo.
        /// </summary>
        private static string Caminho(DadosImpressao c)
            => c.PathLogo.Replace("#*#", "\\");

        /// <summary>
        /// Builds up to three kinds of lines, in this order: address, contacts, email. Blank fields
        /// are skipped, so the list can be empty. The width is used only to decide whether all
        /// contacts fit on one line.
        /// </summary>
        public static List<string> LinhasInfo(DadosImpressao c, IPincelDoc p, FonteDoc fonte, double largura)
        {
            var linhas = new List<string>();

            var end = string.Join("  -  ", new[] { c.Ender, c.Bairro, c.Municipio }.Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim()));
            // The state is appended only when some address part exists, so a state on its own
            // produces no line.
            if (end.Length > 0) linhas.Add(end + (c.Uf.Trim().Length > 0 ? "  -  " + c.Uf.Trim() : ""));

            var contatos = new List<string>();
            foreach (var (num, frente) in new[] { (c.Cel_1, c.MostrarFrenteCel_1), (c.Cel_2, c.MostrarFrenteCel_2), (c.Cel_3, c.MostrarFrenteCel_3) })
                if (!string.IsNullOrWhiteSpace(num)) contatos.Add(num.Trim() + (string.IsNullOrWhiteSpace(frente) ? "" : "  " + frente.Trim()));
            if (contatos.Count > 0)
            {
                var contatoUnico = "Contato: " + string.Join("   |   ", contatos);
                // Example: contacts "A  x" and "B" become "Contato: A  x   |   B" if that measures
                // within largura; otherwise each contact gets its own "Contato: " line.
                if (p.Medir(contatoUnico, fonte) <= largura) linhas.Add(contatoUnico);
                else linhas.AddRange(contatos.Select(x => "Contato: " + x));
            }

            if (!string.IsNullOrWhiteSpace(c.Email)) linhas.Add("Email: " + c.Email.Trim());
            return linhas;
        }

        /// <summary>Desenha o cabeçalho a partir de (<paramref name="x"/>,<paramref name="topo"/>), dentro da
        /// faixa <paramref name="largura"/>. Respeita ImprNormal.TipoCabeçario: Nome = só texto; Logo = logo centralizada acima do texto; Ambos = logo + texto lado a lado.</summary>
        public static double Desenhar(IPincelDoc p, double x, double largura, double topo)
        {
            var conf = ConfigDoc.Atual;
            // Font sizes from the settings are clamped, name to 10–28 and info to 6–13, so the
            // header never uses sizes outside those ranges.
            var fNome = new FonteDoc(Math.Clamp(conf.FontNome, 10, 28), negrito: true);
            var fInfo = new FonteDoc(Math.Clamp(conf.FontCabeçario, 6, 13));
            var nomeTexto = conf.Nome.Trim(); // texto do cabeçalho = SÓ o nome fantasia (orçamento nunca usa Razão Social)
            double altNome = nomeTexto.Length > 0 ? p.AlturaLinha(fNome) : 0; // nome vazio não ocupa altura
            double altInfo = p.AlturaLinha(fInfo);

            // The logo is not loaded at all for the Nome type; for the other types a null result
            // means no logo, and the header is laid out as text only.
            LogoDoc? logo = (conf.TipoCabeçario == TipoCabeçario.Nome) ? null : p.Logo(Caminho(conf));

            double y = topo;
            bool compacto = largura < 300; // cupom: sempre centrado (logo acima do nome, ambos centralizados, largura total)
            // The centered layout is used whenever the width is compact, whatever the type, or
            // when the type is Logo and a logo loaded. With the Logo type, no loaded logo and a
            // wider width, the side-by-side branch runs with the text starting at x.
            if (logo != null && conf.TipoCabeçario == TipoCabeçario.Logo || compacto)
            {
                if (logo != null)
                {
                    // Até 60% da largura; altura entre 30 e 60px (o mínimo preserva o modo cupom compacto).
                    var maxLarg = largura * 0.6;
                    // Example: largura 500, LimiteLogo 100, logo 400x200 gives maxLarg 300 and
                    // maxAlt 60, so the scale is min(0.75, 0.3) = 0.3. The logo is drawn 120x60,
                    // centered, and y advances 66.
                    var maxAlt = Math.Clamp(conf.LimiteLogo * 0.6, 30, 60);
                    var s = Math.Min(maxLarg / logo.LarguraPx, maxAlt / logo.AlturaPx);
                    double w = logo.LarguraPx * s, hh = logo.AlturaPx * s;
                    p.Imagem(logo, x + (largura - w) / 2, y, w, hh);
                    y += hh + 6;
                }
                if (nomeTexto.Length > 0)
                {
                    // Compact mode wraps the name to at most 2 lines and each info line to at most
                    // 3; wider layouts cut each to a single line ending in "...".
                    foreach (var linha in compacto ? Quebrar(p, nomeTexto, fNome, largura, 2) : new List<string> { Cortar(p, nomeTexto, fNome, largura) })
                    {
                        p.Texto(linha, fNome, EstiloDoc.Texto, x, y, largura, AlinhaDoc.Centro);
                        y += altNome;
                    }
                }
                foreach (var info in LinhasInfo(conf, p, fInfo, largura))
                {
                    foreach (var linha in compacto ? Quebrar(p, info, fInfo, largura, 3) : new List<string> { Cortar(p, info, fInfo, largura) })
                    {
                        p.Texto(linha, fInfo, EstiloDoc.Suave, x, y, largura, AlinhaDoc.Centro);
                        y += altInfo;
                    }
                }
            }
            else
            {
                // "Ambos": logo à esquerda, nome e infos à direita, alinhados à esquerda.
                double textoX = x, logoW = 0, logoH = 0;
                if (logo != null)
                {
                    var maxLogo = Math.Min(conf.LimiteLogo, largura * 0.32);
                    // Altura limitada a conf.LimiteLogo, com teto de 80px.
                    var maxAlt = Math.Min(conf.LimiteLogo, 80);
                    // Example: largura 500, LimiteLogo 100, logo 400x200 gives maxLogo 100 and
                    // maxAlt 80, so the scale is 0.25. The logo is 100x50 and the text starts 112
                    // to the right of x.
                    var s = Math.Min(maxLogo / logo.LarguraPx, maxAlt / logo.AlturaPx);
                    logoW = logo.LarguraPx * s; logoH = logo.AlturaPx * s;
                    textoX = x + logoW + 12;
                }
                double textoLargura = x + largura - textoX;
                var infos = LinhasInfo(conf, p, fInfo, textoLargura);
                // The text block height is the name line plus the info lines, with a 2px gap only
                // when both exist. Logo and text are each centered vertically within the taller of
                // the two. Example: a name line of 20 and three info lines of 12 give 58, so a
                // 50px logo is drawn 4 below y.
                double blocoAlt = altNome + infos.Count * altInfo + (altNome > 0 && infos.Count > 0 ? 2 : 0);
                double blocoAltura = Math.Max(logoH, blocoAlt);
                if (logo != null)
                    p.Imagem(logo, x, y + (blocoAltura - logoH) / 2, logoW, logoH);
                double ty = y + (blocoAltura - blocoAlt) / 2;
                if (nomeTexto.Length > 0)
                {
                    p.Texto(Cortar(p, nomeTexto, fNome, textoLargura), fNome, EstiloDoc.Texto, textoX, ty, textoLargura, AlinhaDoc.Esquerda);
                    ty += altNome + (infos.Count > 0 ? 2 : 0);
                }
                foreach (var info in infos)
                {
                    p.Texto(Cortar(p, info, fInfo, textoLargura), fInfo, EstiloDoc.Suave, textoX, ty, textoLargura, AlinhaDoc.Esquerda);
                    ty += altInfo;
                }
                y += blocoAltura;
            }

            // ImprNormal.MsgSuperior: frase livre (quebra de linha = \n no banco) -- aviso tipo "blindado".
            var msgSup = conf.MsgSuperior.Replace("\r", "").Trim();
            if (msgSup.Length > 0)
            {
                // The message uses the info size in italics and is split only on \n, since \r was
                // removed. Each line is cut to the full width and centered.
                var fMsg = new FonteDoc(fInfo.Tamanho, italico: true);
                double altMsg = p.AlturaLinha(fMsg);
                y += 4;
                foreach (var linha in msgSup.Split('\n'))
                {
                    p.Texto(Cortar(p, linha.Trim(), fMsg, largura), fMsg, EstiloDoc.Suave, x, y, largura, AlinhaDoc.Centro);
                    y += altMsg;
                }
            }

            y += 6;
            p.Linha(x, y, x + largura, y, EstiloDoc.Acento, 1.6);
            // The returned y sits just under the rule. Run with PincelMedidor, the same call gives
            // the header height without drawing anything.
            return y + 4;
        }

        /// <summary>Quebra simples por palavras. <paramref name="maxLinhas"/> é padrão orçamento (99).</summary>
        public static List<string> Quebrar(IPincelDoc p, string texto, FonteDoc f, double largura, int maxLinhas = 99)
        {
            var linhas = new List<string>();
            var atual = "";
            // Line breaks become spaces and repeated spaces vanish, so only the words and their
            // order survive.
            foreach (var palavra in texto.Replace("\r", "").Replace("\n", " ").Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                var cand = atual.Length == 0 ? palavra : atual + " " + palavra;
                if (p.Medir(cand, f) <= largura) { atual = cand; }
                else
                {
                    if (atual.Length > 0) linhas.Add(atual);
                    atual = palavra;
                    // A word wider than the line is split by shrinking a prefix one character at a
                    // time until it fits, stopping at 1 character, so each piece holds at least
                    // one character.
                    while (atual.Length > 1 && p.Medir(atual, f) > largura)
                    {
                        int corte = atual.Length - 1;
                        while (corte > 1 && p.Medir(atual[..corte], f) > largura) corte--;
                        linhas.Add(atual[..corte]); atual = atual[corte..];
                    }
                }
            }
            if (atual.Length > 0) linhas.Add(atual);
            // Empty or whitespace-only text still returns one empty line, so callers always get a
            // line to draw.
            if (linhas.Count == 0) linhas.Add("");
            // Beyond maxLinhas the extra lines are dropped, and the last kept line gets "..."
            // through Cortar, which trims it back to the width.
            if (linhas.Count > maxLinhas) { linhas = linhas.Take(maxLinhas).ToList(); linhas[^1] = Cortar(p, linhas[^1] + "...", f, largura); }
            return linhas;
        }

        /// <summary>
        /// Returns the text unchanged if it fits. Otherwise it drops trailing characters until the
        /// text plus "..." fits, trims trailing spaces and adds "...". If nothing fits, the result
        /// is just "...".
        /// </summary>
        public static string Cortar(IPincelDoc p, string texto, FonteDoc fonte, double largura)
        {
            if (texto.Length == 0 || p.Medir(texto, fonte) <= largura)
                return texto;
            while (texto.Length > 0 && p.Medir(texto + "...", fonte) > largura)
                texto = texto[..^1];
            return texto.TrimEnd() + "...";
        }
    }
}
