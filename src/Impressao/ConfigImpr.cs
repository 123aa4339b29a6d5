/*
 * Holds printer settings in three static objects shared across the program and stores them as JSON
 * in one configImpr row keyed by Global.MyId. Instances only work out a page size for a paper
 * type, reading the A4 width from the shared TpImpr_Ter_A4_A5. Each save swaps backslashes for a
 * marker while serializing, escapes the JSON for SQL and upserts a single column. A successful
 * thermal save also seeds the Normal column when that column is still NULL.
 */
using Newtonsoft.Json;
using System;

namespace BrinoNor.Impressao
{
    public class ConfigImpr
    {
        /// <summary>
        /// Shared by every caller; SaveConfig uses ImprTermica for the thermal type and ImprNormal
        /// for every other paper type.
        /// </summary>
        public static DadosImpressao ImprTermica { get; set; } = new();
        public static DadosImpressao ImprNormal { get; set; } = new();
        public static TipoImpr_Ter_A4_A5 TpImpr_Ter_A4_A5 { get; set; } = new();

        public TipoPapel TipoPapel { get; }
        private readonly int height;
        private readonly int width;
        private readonly int maxProd;

        public int Height => height;
        public int Width => width;

        /// <summary>
        /// A4 width is LarguraPapel_A4 when it is below 780 and 780 otherwise, so 700 stays 700 and
        /// 900 becomes 780. A5 swaps 827 and 540 when Paisagem is true. A paper type that matches
        /// no branch leaves Height and Width at 0.
        /// </summary>
        public ConfigImpr(TipoPapel tipoPapel, bool Paisagem = false)
        {
            TipoPapel = tipoPapel;

            if (tipoPapel == TipoPapel.Termica)
            {
                height = 13200;
                width = 280;
            }
            else if (tipoPapel == TipoPapel.Papel_A4 && TpImpr_Ter_A4_A5.LarguraPapel_A4 < 780)
            {
                height = 1169;
                width = TpImpr_Ter_A4_A5.LarguraPapel_A4;
            }
            else if (tipoPapel == TipoPapel.Papel_A4)
            {
                height = 1169;
                width = 780;
            }
            else if (tipoPapel == TipoPapel.Papel_A5 && !Paisagem)
            {
                height = 827;
                width = 540;
            }
            else if (tipoPapel == TipoPapel.Papel_A5 && Paisagem)
            {
                height = 540;
                width = 827;
            }
        }

        public static bool SaveTipoImpr_Ter_A4_A5()
        {
            // The marker is used only for serialization and is undone two lines below, so the
            // in-memory object keeps its backslashes while the stored JSON holds the marker.
            TpImpr_Ter_A4_A5.NomeImprEtiqueta = TpImpr_Ter_A4_A5.NomeImprEtiqueta.Replace("\\", "#*#");
            string json = JsonConvert.SerializeObject(TpImpr_Ter_A4_A5);
            TpImpr_Ter_A4_A5.NomeImprEtiqueta = TpImpr_Ter_A4_A5.NomeImprEtiqueta.Replace("#*#", "\\");

            json = ParaSql(json);
            // Inserts the row for Global.MyId or, if it exists, updates only TipoImpr, leaving
            // Termica and Normal as they are.
            return MySql.WriteMySql( $"INSERT INTO configImpr (Id, TipoImpr) VALUES ({Global.MyId}, '{json}') ON DUPLICATE KEY UPDATE TipoImpr = '{json}'", 1);
        }

        private static string ParaSql(string json)
        {
            // Doubles backslashes and single quotes so the JSON fits inside a single-quoted SQL
            // literal, for example a\b'c becomes a\\b''c.
            return json.Replace("\\", "\\\\").Replace("'", "''");
        }

        public static bool SaveConfig(TipoPapel tipoPapel)
        {
            string json;
            string campo;
            DadosImpressao dados;

            if (tipoPapel == TipoPapel.Termica)
            {
                dados = ImprTermica;
                campo = "Termica";
            }
            else
            {
                dados = ImprNormal;
                campo = "Normal";
            }

            // Only PathLogo and NomeImpressora get the marker swap, which is reversed right after
            // serializing.
            dados.PathLogo = dados.PathLogo.Replace("\\", "#*#");
            dados.NomeImpressora = dados.NomeImpressora.Replace("\\", "#*#");
            json = JsonConvert.SerializeObject(dados, Formatting.Indented);
            dados.PathLogo = dados.PathLogo.Replace("#*#", "\\");
            dados.NomeImpressora = dados.NomeImpressora.Replace("#*#", "\\");

            json = ParaSql(json);
            // campo is interpolated as a column name, so it must stay one of the two fixed values
            // chosen above.
            bool ok = MySql.WriteMySql( $"INSERT INTO configImpr (Id, {campo}) VALUES ({Global.MyId}, '{json}') ON DUPLICATE KEY UPDATE {campo} = '{json}'", 1);

            // Se a configuração normal ainda não existir, copia para ela os dados da térmica
            if (ok && tipoPapel == TipoPapel.Termica)
                CopiarTermicaSeNormalVazia();

            return ok;
        }

        private static void CopiarTermicaSeNormalVazia()
        {
            var dt = MySql.ReadMySql($"SELECT Normal IS NULL FROM configImpr WHERE Id = {Global.MyId}", 0);
            // Stops on a read error, a missing row, or when Normal already holds data and the IS
            // NULL result is not 1.
            if (MySql.Error || dt.Rows.Count == 0 || Convert.ToInt32(dt.Rows[0][0]) != 1) return;

            // The JSON round-trip gives a separate object, so later edits to ImprNormal do not
            // change ImprTermica; the printer name is kept from the current normal settings.
            var copia = JsonConvert.DeserializeObject<DadosImpressao>(
                    JsonConvert.SerializeObject(ImprTermica)) ?? new DadosImpressao();
            copia.NomeImpressora = ImprNormal.NomeImpressora;
            ImprNormal = copia;
            // A non-thermal type writes the Normal column and does not call back into this method.
            SaveConfig(TipoPapel.Papel_A5);
        }
    }

    #region Dados

    public class DadosImpressao
    {
        public string Nome { get; set; } = "";
        public string MsgSuperior { get; set; } = "";
        public string MsgInferior { get; set; } = "";
        public string Ender { get; set; } = "";
        public string Bairro { get; set; } = "";
        public string Municipio { get; set; } = "";
        public string Uf { get; set; } = "RJ";
        public string Email { get; set; } = "";
        public string Cel_1 { get; set; } = "";
        public string Cel_2 { get; set; } = "";
        public string Cel_3 { get; set; } = "";
        public string MostrarFrenteCel_1 { get; set; } = "";
        public string MostrarFrenteCel_2 { get; set; } = "";
        public string MostrarFrenteCel_3 { get; set; } = "";

        public int FontNome { get; set; } = 16;
        public int FontCliente { get; set; } = 10;
        public int MaxProdTermica { get; set; } = 70;
        public int LimiteLogo { get; set; } = 100;
        public int FontCabeçario { get; set; } = 9;
        public TipoCabeçario TipoCabeçario { get; set; }

        public string PathLogo { get; set; } = "";
        public string NomeImpressora { get; set; } = "";
    }

    public class TipoImpr_Ter_A4_A5
    {
        /// <summary>
        /// The ConfigImpr constructor caps this at 780 when it builds an A4 page.
        /// </summary>
        public int LarguraPapel_A4 { get; set; } = 780;

        public string NomeImprEtiqueta { get; set; } = "";

        public int Pedidos { get; set; }

        public int Prod_Det { get; set; }

        public int TotalProd { get; set; }

        public int TotalCliente { get; set; }

        public int TotalPed { get; set; }

        public int SomenteQnt { get; set; }

        public int SomenteQntCompl { get; set; }

        public int SomaProdutos { get; set; }

        public bool PaisagemHorizontal_A5 { get; set; }

        public bool ModeloAntigo { get; set; }

        public bool AlturaFixaProdutos { get; set; } = true;
    }

    #endregion
}
