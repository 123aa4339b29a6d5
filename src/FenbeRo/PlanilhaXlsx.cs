using ClosedXML.Excel;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace BrinoNor.FenbeRo;

/// <summary>
/// Abre planilha (.xlsx) exportada por sistema de gestao, mesmo com o namespace
/// "espacos de xml" declarado fora de ordem — o que faz o parser do ClosedXML quebrar.
/// </summary>
public static class PlanilhaXlsx
{
    private const string NsPlanilha = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
    private const string NsRelacoes = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

    public static XLWorkbook Abrir(string caminho)
    {
        byte[] dados;
        // Reads the whole file into memory first so the retry can reuse the same bytes;
        // FileShare.ReadWrite lets it open a sheet another program still holds open.
        using (var fs = new FileStream(caminho, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
            dados = new byte[fs.Length];
            fs.ReadExactly(dados);
        }
        try
        {
            // First try the file as it is; only an XmlException leads to the repair path, and any
            // other failure propagates.
            return new XLWorkbook(new MemoryStream(dados));
        }
        catch (XmlException)
        {
            // Planilhas de sistema gestor trazem os "espacos de xml" fora de ordem.
            // Sem o xmlns do prefixo declarado, o parser do ClosedXML falha.
            return new XLWorkbook(new MemoryStream(Reparar(dados)));
        }
    }

    /// <summary>
    /// Reconstroi o .xlsx consertando o xml das partes quando o namespace esta fora de ordem.
    /// So toca em xml que realmente falha; o resto passa intacto.
    /// </summary>
    public static byte[] Reparar(byte[] xlsx)
    {
        using var entrada = new MemoryStream(xlsx);
        using var zipOrig = new ZipArchive(entrada, ZipArchiveMode.Read);
        var saida = new MemoryStream();
        // leaveOpen keeps the output stream usable after disposing the archive, which is what
        // writes the central directory that ToArray then copies.
        using (var zip = new ZipArchive(saida, ZipArchiveMode.Create, leaveOpen: true))
        {
            foreach (var part in zipOrig.Entries)
            {
                byte[] bytes;
                using (var s = part.Open()) using (var m = new MemoryStream()) { s.CopyTo(m); bytes = m.ToArray(); }
                var n = part.FullName.ToLowerInvariant();
                // Only XML-like parts are checked; images and other binaries are copied byte for
                // byte.
                if (n.EndsWith(".xml") || n.EndsWith(".rels") || n.EndsWith(".vml"))
                    bytes = ConsertarXml(bytes);
                using var dest = zip.CreateEntry(part.FullName, CompressionLevel.Optimal).Open();
                dest.Write(bytes, 0, bytes.Length);
            }
        }
        return saida.ToArray();
    }

    /// <summary>
    /// Testa se o xml le. Se o parser reclamar de prefixo nao declarado, injeta o namespace
    /// conhecido — que e exatamente o que planilha correta faria.
    /// </summary>
    private static byte[] ConsertarXml(byte[] dados)
    {
        // Each pass declares at most one missing prefix, so eight passes cover up to eight
        // distinct undeclared prefixes; after that the data is returned as is.
        for (int _ = 0; _ < 8; _++)
        {
            try
            {
                using var ms = new MemoryStream(dados);
                using var rd = XmlReader.Create(ms, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore });
                while (rd.Read()) { }
                return dados;
            }
            catch (XmlException ex)
            {
                // Matches the English text of the parser's message; if the wording differs, no
                // prefix is found and the part is returned unchanged.
                var m = Regex.Match(ex.Message, @"'([^']+)' is an undeclared prefix");
                if (!m.Success) return dados;
                var consertado = DeclararPrefixo(dados, m.Groups[1].Value);
                // A null result means no root element was found, so the part is left as read.
                if (consertado == null) return dados;
                dados = consertado;
            }
        }
        return dados;
    }

    private static byte[] DeclararPrefixo(byte[] dados, string prefixo)
    {
        // A UTF-8 byte order mark is set aside and restored afterwards so the rewritten part keeps
        // its original encoding signature.
        bool temBom = dados.Length >= 3 && dados[0] == 0xEF && dados[1] == 0xBB && dados[2] == 0xBF;
        var txt = Encoding.UTF8.GetString(dados, temBom ? 3 : 0, dados.Length - (temBom ? 3 : 0));
        // Skips the XML declaration, processing instructions, comments and DOCTYPE, so the first
        // real element is treated as the root.
        var raiz = Regex.Match(txt, @"<(?![?!])[\w:.\-]+");
        if (!raiz.Success) return null;
        string ns = prefixo == "x" ? NsPlanilha
                  : prefixo == "r" ? NsRelacoes
                  : "urn:prefixo-reparado:" + prefixo;
        // Inserts the declaration right after the root tag name, e.g. "<worksheet" becomes
        // "<worksheet xmlns:x=\"...\"".
        var novo = txt.Insert(raiz.Index + raiz.Length, $" xmlns:{prefixo}=\"{ns}\"");
        var bytes = Encoding.UTF8.GetBytes(novo);
        if (!temBom) return bytes;
        var comBom = new byte[bytes.Length + 3];
        comBom[0] = 0xEF; comBom[1] = 0xBB; comBom[2] = 0xBF;
        System.Buffer.BlockCopy(bytes, 0, comBom, 3, bytes.Length);
        return comBom;
    }
}
