using ACBrLib.NFe;
using BrinoNor.Func;
using System.Data;
using System.IO.Compression; 

namespace BrinoNor.Nfe
{
    /// <summary>
    /// Inutilização de numeração de notas não autorizadas.
    /// </summary>
    public static class Inutilizacao
    {
        /// <summary>Junta números em faixas.</summary>
        public static List<Faixa> Faixas(IEnumerable<int> numeros) => numeros
            .Where(x => x > 0).Distinct().Order()
            .Aggregate(new List<Faixa>(), (faixas, n) =>
            {
                // The numbers arrive distinct and sorted, so a number one past the last range's
                // end extends that range. For example, 5, 3, 4, 4, 9, 0 gives "3 a 5" and "9";
                // zero and negatives are dropped.
                if (faixas.Count > 0 && faixas[^1].Fim + 1 == n)
                {
                    // Faixa is a record, so the last item is replaced by a copy with the new end.
                    faixas[^1] = faixas[^1] with { Fim = n };
                }
                else
                {
                    faixas.Add(new Faixa(n, n));
                }
                return faixas;
            });

        /// <summary>Lista as faixas separadas por vírgula.</summary>
        public static string Lista(IEnumerable<Faixa> faixas) => string.Join(", ", faixas);

        /// <summary>Números das últimas notas do emissor e série que não foram autorizadas.</summary>
        public static List<int> NaoAutorizadas(string cnpj, int serie)
        {
            // substring(ChaveNfe, 23, 3) is the series field of the access key, compared as three
            // digits (series 1 becomes '001'). Only the 30 highest numbers are read.
            DataTable dtTemp = MySql.ReadMySql("select distinct nNfe from NfeRelatorios" +
                $" where Emissor = '{Tela.Sql(cnpj)}' and substring(ChaveNfe, 23, 3) = '{serie:000}'" +
                " and Status not in (100, 101, 102, 103, 104, 105, 110, 150, 151, 155, 205, 301, 302, 303) order by nNfe desc limit 30");
            // A database error returns an empty list, the same as having nothing pending.
            if (MySql.Error) return new();
            // NULL numbers map to 0 and are then dropped. The result is in ascending order.
            return dtTemp.AsEnumerable().Select(r => r[0] == DBNull.Value ? 0 : Convert.ToInt32(r[0])).Where(x => x > 0).Order().ToList();
        }

        /// <summary>
        /// Inutiliza a faixa no ACBr e, se deu certo, marca no banco como inutilizada.
        /// </summary>
        public static Resultado Inutilizar(int idUsuario, string cnpj, int ano, int modelo, int serie, Faixa f, string justificativa)
        {
            // Each user has a separate ACBrLib ini file.
            string caminhoConfig = Path.Combine(Global.DiretorioConfigInterno, $"ACBrLib{idUsuario}.ini");
            var ACBrNFe = new ACBrNFe(caminhoConfig, "");
            try
            {
                ACBrNFe.ConfigLer(""); //espera o ACBr CARREGAR o .ini antes de usá-lo
                // The whole range from f.Ini to f.Fim goes in one request.
                var retorno = ACBrNFe.Inutilizar(cnpj, justificativa, ano, modelo, serie, f.Ini, f.Fim);
                if (retorno.CStat is 102) // inutilizado com sucesso
                {
                    // The XML is saved before the database is marked. If the save fails the path
                    // is null, but the result still counts as success.
                    string arquivo = SalvarXml(cnpj, ano, serie, f, retorno.Xml, retorno.NomeArquivo);
                    Marcar(cnpj, serie, f);
                    return new Resultado(f, true, $"inutilizada (protocolo {retorno.NProt})", arquivo);
                }
                else if (retorno.CStat is 563) // já inutilizada — dá no mesmo
                {
                    Marcar(cnpj, serie, f);
                    return new Resultado(f, true, $"já estava inutilizada", null);
                }
                return new Resultado(f, false, $"{retorno.CStat} - {retorno.XMotivo}", null);
            }
            catch (Exception erro)
            {
                return new Resultado(f, false, erro.Message, null);
            }
            finally { try { ACBrNFe.Dispose(); } catch { } }
        }

        /// <summary>Guarda o XML da inutilização em C:\BrinoNor\Inutilizacoes\{CNPJ}\{ano}.</summary>
        static string SalvarXml(string cnpj, int ano, int serie, Faixa f, string xml, string arquivo)
        {
            try
            {
                // One folder per CNPJ and year. A later run for the same series and range
                // overwrites the file.
                string dir = Path.Combine(@"C:\BrinoNor\Inutilizacoes", cnpj, ano.ToString());
                Directory.CreateDirectory(dir);
                string path = Path.Combine(dir, $"Inutilizacao serie {serie} - {(f.Ini == f.Fim ? f.Ini.ToString() : $"{f.Ini} a {f.Fim}")}.xml");
                // The returned XML text is preferred, then a copy of the file ACBr reported. Null
                // means neither was available.
                if (!string.IsNullOrWhiteSpace(xml)) File.WriteAllText(path, xml);
                else if (!string.IsNullOrWhiteSpace(arquivo) && File.Exists(arquivo)) File.Copy(arquivo, path, true);
                else return null;
                return path;
            }
            catch { return null; }
        }

        static void Marcar(string cnpj, int serie, Faixa f)
        {
            // Rows whose status is in the excluded list keep their current status.
            MySql.WriteMySql($"update NfeRelatorios set Status = 102" +
                $" where Emissor = '{Tela.Sql(cnpj)}' and nNfe between {f.Ini} and {f.Fim}" +
                $" and substring(ChaveNfe, 23, 3) = '{serie:000}' and Status not in (100, 101, 110, 150, 151, 155, 301, 302, 303)");
        }

        /// <summary>
        /// ZIP com os XMLs de inutilização.
        /// </summary>
        /// <returns>O caminho do ZIP.</returns>
        public static string Zipar(IEnumerable<string> xmls)
        {
            string dir = Path.Combine(@"C:\BrinoNor\WhatsApp\Nfe\Inutilizacao");
            Directory.CreateDirectory(dir);
            // The name carries the time to the second. A file from the same second is deleted
            // first, because Create mode fails on an existing file.
            string caminhoZip = Path.Combine(dir, $"Inutilizacao {DateTime.Now:dd-MM-yyyy HH-mm-ss}.zip");
            if (File.Exists(caminhoZip)) File.Delete(caminhoZip);
            using ZipArchive ziparquivos = ZipFile.Open(caminhoZip, ZipArchiveMode.Create);
            // Paths that do not exist are skipped, and repeated paths are added only once.
            foreach (string arquivo in xmls.Where(File.Exists).Distinct())
                _ = ziparquivos.CreateEntryFromFile(arquivo, Path.GetFileName(arquivo));
            return caminhoZip;
        }

        /// <summary>Abre a tela de seleção do WhatsApp.</summary>
        /// <returns>O número escolhido.</returns>
        public static string EscolherWhatsApp(Control dono)
        {
            using var tela = new LocalizarFunc();
            BrinoNor.Sombra.ShowDialogComSombra(tela, dono);
            return tela.Cel;
        }

        /// <summary>Manda o ZIP com os XMLs de inutilização para o WhatsApp escolhido.</summary>
        /// <returns>Mensagem de erro, ou string vazia se mandou.</returns>
        public static async Task<string> EnviarWhatsApp(string cel, List<string> xmls, string descricao)
        {
            // Nothing to send returns "", the same value as a successful send. cel must not be
            // null.
            if (cel.Length == 0 || xmls.Count == 0) return "";
            try
            {
                string zip = Zipar(xmls);
                bool ok = await WatsApp.SendZipMensage($"XML da inutilização: {descricao}", cel, zip, true, 120, false);
                return ok ? "" : "não consegui mandar o XML pelo WhatsApp";
            }
            catch (Exception erro) { return "erro ao mandar o XML pelo WhatsApp: " + erro.Message; }
        }

        /// <summary>Uma faixa de números já inutilizados/a inutilizar.</summary>
        public sealed record Faixa(int Ini, int Fim)
        {
            /// <summary>
            /// Both ends are inclusive, so "3 a 5" is 3 numbers.
            /// </summary>
            public int Quantidade => Fim - Ini + 1;
            /// <summary>
            /// A single number prints alone. Lista joins these, for example "3 a 5, 9".
            /// </summary>
            public override string ToString() => Ini == Fim ? $"{Ini}" : $"{Ini} a {Fim}";
        }

        /// <summary>Resultado da inutilização de uma faixa.</summary>
        public sealed record Resultado(Faixa Faixa, bool Ok, string Mensagem, string Xml);

        /// <summary>Justificativa padrão da inutilização.</summary>
        public const string JustificativaPadrao = "Numeracao nao utilizada por falha na emissao da nota fiscal";
    }
}
