/*
 * Builds a JSON object with the POS print header settings: name, header lines, messages, font
 * sizes and logo limit clamped to fixed ranges, and optionally a base64 JPEG logo with its width
 * and height. Montar reads the settings through the replaceable Config delegate, builds the lines
 * with Linhas and loads the logo through the Logo delegate, which defaults to CarregarLogo. Any
 * exception during logo loading is swallowed, so the object is still returned, just without the
 * logo keys.
 */
using BrinoNor.Impressao;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace BrinoNor.Sincronizacao
{
    /// <summary>
    /// Monta os dados de impressão do PDV (nome, linhas do cabeçalho, mensagens,
    /// fontes e logo) em JSON.
    /// </summary>
    internal static class ImpressaoApp
    {
        // Logo do PDV: carregada do disco (se não existir, segue sem logo).
        // Redimensiona para até 260 px e grava em JPG de até 45 KB; se exceder,
        // reduz o tamanho (até 3 tentativas).
        internal const int LogoMaxPx = 260;
        internal const int LogoMaxBytes = 45000;

        internal static JObject Montar()
        {
            var tipo = Config();
            var imp = new JObject
            {
                ["Nome"] = (tipo.Nome ?? "").Trim(),
                ["Linhas"] = new JArray(Linhas(tipo)),
                ["MsgSup"] = Mensagem(tipo.MsgSuperior),
                ["MsgInf"] = Mensagem(tipo.MsgInferior),
                ["Tipo"] = (int)tipo.TipoCabeçario,
                ["FonteNome"] = Math.Clamp(tipo.FontNome, 10, 28),
                ["FonteInfo"] = Math.Clamp(tipo.FontCabeçario, 6, 13),
                ["LimiteLogo"] = Math.Clamp(tipo.LimiteLogo, 20, 300),
            };
            // Turns the stored #*# sequence back into backslashes, e.g. C:#*#logo.jpg becomes
            // C:\logo.jpg.
            var pathLogo = (tipo.PathLogo ?? "").Replace("#*#", "\\").Trim();
            // The logo is loaded only when the header type is not Nome and a path is set.
            if (tipo.TipoCabeçario != TipoCabeçario.Nome && pathLogo.Length > 0)
            {
                try
                {
                    // The pattern match fails on a null result, so the Logo, LogoL and LogoA keys
                    // are added together or not at all.
                    if (Logo(pathLogo) is (byte[] bytes, int larg, int alt) && bytes.Length > 0 && larg > 0 && alt > 0)
                    {
                        imp["Logo"] = Convert.ToBase64String(bytes);
                        imp["LogoL"] = larg;
                        imp["LogoA"] = alt;
                    }
                }
                catch { /* logo e opcional; sem ele segue sem logo */ }
            }
            return imp;
        }

        /// <summary>Linhas do cabeçalho: endereço, contatos e e-mail.</summary>
        internal static List<string> Linhas(DadosImpressao c)
        {
            var linhas = new List<string>();
            // Blank parts are dropped, so Ender "Rua A", a blank Bairro and Municipio "X" give
            // "Rua A  -  X"; the state is appended only when this location text is non-empty.
            var loc = string.Join("  -  ", new[] { c.Ender, c.Bairro, c.Municipio }
                .Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => s.Trim()));
            if (loc.Length > 0)
                linhas.Add(loc + ((c.Uf ?? "").Trim().Length > 0 ? "  -  " + c.Uf!.Trim() : ""));
            var contatos = new List<string>();
            // Each phone is paired with its own label, and a blank phone skips its label too.
            foreach (var (tel, mostrar) in new[] {
                (c.Cel_1, c.MostrarFrenteCel_1), (c.Cel_2, c.MostrarFrenteCel_2), (c.Cel_3, c.MostrarFrenteCel_3) })
            {
                if (string.IsNullOrWhiteSpace(tel)) continue;
                contatos.Add(tel.Trim() + (string.IsNullOrWhiteSpace(mostrar) ? "" : "  " + mostrar.Trim()));
            }
            if (contatos.Count > 0) linhas.Add("Contato: " + string.Join("   |   ", contatos));
            if (!string.IsNullOrWhiteSpace(c.Email)) linhas.Add("Email: " + c.Email.Trim());
            return linhas;
        }

        /// <summary>
        /// Removing carriage returns turns CRLF line breaks into plain LF.
        /// </summary>
        private static string Mensagem(string? texto) => (texto ?? "").Replace("\r", "").Trim();

        /// <summary>Logo redimensionada (encaixa LogoMaxPx) e comprimida (JPG); null se inexistir ou não couber em LogoMaxBytes.</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static (byte[] Bytes, int Larg, int Alt)? CarregarLogo(string caminho)
        {
            if (!File.Exists(caminho)) return null;
            // The source image is decoded once and reused by every resize attempt below.
            using var bruta = Image.FromStream(new MemoryStream(File.ReadAllBytes(caminho)));
            var alvo = LogoMaxPx;
            for (int tentativas = 0; tentativas < 3; tentativas++)
            {
                // Fits the longer side to the target and never enlarges, e.g. 1000x500 with a
                // target of 260 gives a scale of 0.26 and a 260x130 result.
                var escala = Math.Min(1.0, (double)alvo / Math.Max(bruta.Width, bruta.Height));
                var larg = Math.Max(1, (int)(bruta.Width * escala));
                var alt = Math.Max(1, (int)(bruta.Height * escala));
                using var png = new Bitmap(larg, alt, PixelFormat.Format32bppArgb);
                using (var g = Graphics.FromImage(png))
                {
                    g.Clear(Color.White); // JPG nao tem transparencia
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                    g.DrawImage(bruta, new Rectangle(0, 0, larg, alt), 0, 0, bruta.Width, bruta.Height, GraphicsUnit.Pixel);
                }
                using var ms = new MemoryStream();
                png.Save(ms, ImageFormat.Jpeg); // sem parametros: qualidade padrao do GDI+
                if (ms.Length <= LogoMaxBytes) return (ms.ToArray(), larg, alt);
                // Targets go 260, 173, 115 through integer division; if the third JPEG is still
                // over LogoMaxBytes, the method returns null.
                alvo = alvo * 2 / 3;
            }
            return null;
        }

        // Costuras de teste.
        internal static Func<DadosImpressao> Config = () => ConfigImpr.ImprNormal;
        /// <summary>
        /// Tests can replace both delegates to supply settings or a logo without the real
        /// configuration or disk.
        /// </summary>
        internal static Func<string, (byte[] Bytes, int Larg, int Alt)?> Logo = CarregarLogo;
    }
}
