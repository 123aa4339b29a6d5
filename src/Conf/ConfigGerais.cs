/*
 * Keeps the general settings as one static object tree, stored as a single JSON document in the
 * ConfigGerais column of the conf row with id 1. GetConfigGeral loads that document into
 * ConfigGeral, or seeds the row from the in-memory defaults when it is absent. SetConfigGeral
 * changes one nested value in the database with a JSON_SET built from a property lambda, leaving
 * the other keys in place; the in-memory ConfigGeral is not touched by it.
 */
using BrinoNor.Impressao;
using BrinoNor.Properties;
using Newtonsoft.Json;
using System.Drawing.Printing;
using System.Linq.Expressions;

namespace BrinoNor.Conf
{
    public class ConfigGerais
    {
        /// <summary>
        /// GetConfigGeral replaces this instance. Its property initializers are the defaults that
        /// get seeded, and Newtonsoft keeps them for any key the stored JSON lacks.
        /// </summary>
        public static ConfigGerais ConfigGeral { get; set; } = new();
        public static bool GetConfigGeral()
        {
            var dt = MySql.ReadMySql("select ConfigGerais from conf where id = 1");
            // On a database failure it returns false and leaves ConfigGeral unchanged.
            if (MySql.Error)
                return false;
            // A missing row or a null column is seeded with the current in-memory defaults and the method returns
            // the write result without reading anything back.
            if (dt.Rows.Count == 0)
                return BrinoNor.TabVendas.TabVendas.Executar("insert into conf (id, nome, L1, L2, email, ConfigGerais) values (1, '', '', '', '', @c)",
                    new MySqlConnector.MySqlParameter("@c", JsonConvert.SerializeObject(ConfigGeral)));
            if (dt.Rows[0]["ConfigGerais"] == DBNull.Value)
                return MySql.WriteMySql($"update conf set ConfigGerais = '{LiteralJson(ConfigGeral)}' where id = 1");
            // If the text deserializes to null, such as the JSON literal null, a default instance
            // is used so ConfigGeral is never null.
            ConfigGeral = JsonConvert.DeserializeObject<ConfigGerais>((string)dt.Rows[0]["ConfigGerais"]) ?? new ConfigGerais();
            return true;
        }
        /// <summary>
        /// Example: c =&gt; c.TabCompras.PreçoVisible with true gives members [TabCompras,
        /// PreçoVisible]. The INSERT stores {"TabCompras":{"PreçoVisible":true}}, and the UPDATE
        /// sets '$.TabCompras' to the existing or an empty object, then sets
        /// '$.TabCompras.PreçoVisible' to true. It returns false when the lambda has no member
        /// access.
        /// </summary>
        public static bool SetConfigGeral<T>(Expression<Func<ConfigGerais, T>> propriedade, object novoValor)
        {
            var membros = GetMembros(propriedade);

            if (membros == null || !membros.Any()) return false;

            // 1. Constrói o JSON do novo valor para o INSERT
            object valorParaSalvar = novoValor;
            for (int i = membros.Count - 1; i >= 0; i--)
            {
                valorParaSalvar = new Dictionary<string, object> { { membros[i], valorParaSalvar } };
            }
            string jsonUpdate = LiteralJson(valorParaSalvar);

            // 2. Prepara o caminho para o JSON_SET
            string jsonValue = $"JSON_EXTRACT('{LiteralJson(novoValor)}', '$')";
            string colunaBase = "ConfigGerais";
            // JSON_VALID is not true for NULL or non-JSON text, so JSON_SET then starts from an
            // empty object.
            string colunaSegura = $"IF(JSON_VALID({colunaBase}), {colunaBase}, '{{}}')";

            var paths = new List<string>();
            string pathAtual = "$";

            // JSON_SET applies pairs left to right, so each parent object exists before a deeper
            // path is set; a path under a missing parent would be skipped.
            for (int i = 0; i < membros.Count - 1; i++)
            {
                pathAtual += $".{membros[i]}";
                paths.Add($"'{pathAtual}', IFNULL(JSON_EXTRACT({colunaSegura}, '{pathAtual}'), JSON_OBJECT())");
            }

            // JSON_EXTRACT of the serialized value stores it as a JSON value (true, a number, an
            // object) instead of a quoted string.
            pathAtual += $".{membros.Last()}";
            paths.Add($"'{pathAtual}', {jsonValue}");

            string jsonSetArgs = string.Join(", ", paths);


            // Agora a query inteira está dentro da variável
            string mySql = $@"
        INSERT INTO conf (id, {colunaBase}) 
        VALUES (1, '{jsonUpdate}')
        ON DUPLICATE KEY UPDATE 
        {colunaBase} = JSON_SET({colunaSegura}, {jsonSetArgs});";

            // The INSERT branch runs only when row 1 is missing; the column then holds just the
            // nested new value.
            return MySql.WriteMySql(mySql);
        }

        private static string LiteralJson(object? valor)
        {
            // Doubling backslashes and single quotes lets the JSON sit inside a single-quoted
            // MySQL literal.
            return JsonConvert.SerializeObject(valor).Replace("\\", "\\\\").Replace("'", "''");
        }

        private static List<string> GetMembros<T>(Expression<Func<ConfigGerais, T>> propriedade)
        {
            var membros = new List<string>();
            Expression? body = propriedade.Body;

            // A conversion of the lambda's result wraps the member access in a unary node, which
            // is unwrapped here.
            if (body is UnaryExpression unary)
                body = unary.Operand;

            // Walks from the leaf toward the parameter, inserting at the front, so the root member
            // comes first; a body that is not a member access yields an empty list.
            while (body is MemberExpression member)
            {
                membros.Insert(0, member.Member.Name);
                body = member.Expression;
            }
            return membros;
        }


        /// <summary>
        /// These property names and those of the Config_* classes are the JSON keys and path
        /// segments, so renaming one leaves the stored value under the old key unread.
        /// </summary>
        public Config_Acertos_Pedidos Acertos_Pedidos { get; set; } = new();
        public Config_Acertos_Produtos Acertos_Produtos { get; set; } = new();
        public Config_Impressao Config_Impressao { get; set; } = new();
        public Config_TabCompras TabCompras { get; set; } = new();
        public Config_TabVendas TabVendas { get; set; } = new();
        public Config_NotaFiscal Config_Nf { get; set; } = new();
        public Config_CompraVenda Config_CompraVenda { get; set; } = new();
        public Config_Boleto Config_Boleto { get; set; } = new();
        public Config_VendaCompra_Rapida VendaCompra_Rapida { get; set; } = new();
        public Config_Planilha ConfigPlanilha { get; set; } = new();
        public Config_MarcarPago ConfigMarcarPago { get; set; } = new();
    }
    public class Config_Acertos_Pedidos
    {
        public int PendentePago { get; set; }
    }
    public class Config_Acertos_Produtos
    {
        public int EspaçoVendasItens {  get; set; }
    }
    public class Config_TabCompras
    {
        public int Visualizaçao { get; set; }
        public bool PreçoVisible { get; set; }
        public bool NaoGetQntZero { get; set; }
        public bool OrgImprForn { get; set; } = true;
        public bool ImpressaoTermica { get; set; } = true;
        public string IpEsp32 { get; set; } = "";
    }
    public class Config_TabVendas
    {
        public int Visualizaçao { get; set; }
        public bool PreçoVisible { get; set; }
        public bool NaoGetQntZero { get; set; }
        public bool OrgImprForn { get; set; } = true;
        public bool ImpressaoTermica { get; set; } = true;
    }
    public class Config_VendaCompra_Rapida
    {
        public bool ComprasRetornarForn { get; set; } = true;
        public bool VendaRetornarCliente { get; set; } = true;
    }
    public class Config_NotaFiscal
    {
        public bool VisualizarImpressao { get; set; }
        public bool LogManifesto { get; set; }
        public bool JustCancelamento { get; set; }
    }
    public class Config_CompraVenda
    {
        public bool WhatsAppBrinoNor { get; set; }
        public bool ProdOrdemAlfabetica { get; set; } = true;
    }
    public class Config_Boleto
    {
        public bool DataVendaPadrao { get; set; }
        public bool UnicoBoletoMesmoCliente { get; set; }
        public bool PerguntarGerarBoletoDepoisNfe { get; set; }
    }
    public class Config_Impressao
    {
        public bool MostrarNumPedProdDetalhado { get; set; }
        public bool MostrarTotalDia { get; set; }
        public bool MostrarPorcDesconto { get; set; } = true;
    }
    public class Config_Planilha
    {
        public bool UsarExel { get; set; } = true;
        // -1 = usar o antigo UsarExel (compatibilidade) | 0 = Excel | 1 = Template | 2 = Relatório
        public int Origem { get; set; } = -1;

        /// <summary>
        /// Kept out of the stored JSON. Origem 0 to 2 is used as is; any other value, such as the
        /// default -1, falls back to UsarExel, giving 0 when true and 1 when false.
        /// </summary>
        [JsonIgnore]
        public int OrigemEfetiva => Origem is >= 0 and <= 2 ? Origem : (UsarExel ? 0 : 1);
    }
    public class Config_MarcarPago
    {
        public bool Quitar { get; set; } = true;
    }
}
