/*
 * Reads boleto settings and cedente records from MySQL, saves edited cedentes back, and sends
 * registration, query, second-copy and write-off requests to the Sicoob V3 or Bradesco code
 * according to the cedente's bank. Each cedente is stored as JSON in user_boletos.Infor. On write,
 * backslashes become a marker and single quotes are doubled so the text fits inside the SQL
 * literal. On read, the marker is turned back into backslashes. The dispatch methods take a
 * ConfigCedenteBoleto, such as one loaded by GetConfigCendente, and PDF and barcode helpers finish
 * the file.
 */
using System.Text;
using Newtonsoft.Json;
using BrinoNor.Boletos.Bancos;
using BrinoNor.Boletos.Bancos.Bradesco_V2;
using BrinoNor.Boletos.Bancos.Sicoob_V3;
using BrinoNorBancos = global::BrinoNor.Boletos.Bancos.Bancos;


namespace BrinoNor.Boletos
{

    public class Boletos
    {
        /// <summary>
        /// Returns an empty InfBoleto when the query fails, when conf has no row, or when
        /// ConfigBoleto is null or empty. The user is warned only in that last case, and only the
        /// first conf row is read.
        /// </summary>
        public static InfBoleto GetConfig() 
        {
            var dt = MySql.ReadMySql("select ConfigBoleto,PathBoletos from conf", 1);

            if (MySql.Error || dt.Rows.Count == 0)
            {
                return new InfBoleto();
            }
            var iniStr = dt.Rows[0]["configBoleto"];


            if (iniStr == DBNull.Value || iniStr != null && iniStr.ToString()?.Length == 0)
            {
                Global.Aviso("Não foi configurado o boleto");
                return new InfBoleto();
            }
           

            // The stored setting uses "#*#" in place of backslashes, and this restores them. A
            // DBNull PathBoletos gives an empty Path.
            return new InfBoleto { Config = iniStr?.ToString()?.Replace("#*#" ,"\\") ?? "" , Path = dt.Rows[0]["PathBoletos"]?.ToString() ?? ""};
        }

        /// <summary>
        /// Returns null on a query error or when no row matches. The JSON is loaded only when
        /// exactly one row comes back. With Id at zero or below there is no filter, so a table with
        /// two cedentes yields a new ConfigCedenteBoleto with nothing loaded from the table.
        /// </summary>
        public static ConfigCedenteBoleto? GetConfigCendente(int Id = -1)
        {
            var conf = new ConfigCedenteBoleto();
            var where =  Id > 0 ? $" where id = {Id}" : ""; 
            var dt = MySql.ReadMySql($"select * from user_boletos {where}", 1);
            if (MySql.Error) { return null; }

            if (dt.Rows.Count == 0)
            {
                Global.Aviso("Nenhum usuário de boletos cadastrado.");
                return null;
            }



            if (dt.Rows.Count == 1)
            {
                // The marker must match the one written by ModifyCendente and AddCendente. A null
                // deserialization result falls back to a new object, and Id is then taken from the
                // row rather than the JSON.
                conf = JsonConvert.DeserializeObject<ConfigCedenteBoleto>(( dt.Rows[0]["Infor"].ToString()?? "").Replace("*¨*%4%", "\\")) ?? new ConfigCedenteBoleto();
                conf.Id = (int)dt.Rows[0]["id"];
            }

            return conf;
        }

        public static bool ModifyCendente(ConfigCedenteBoleto configBoleto, int Id)
        {

            var Infor = JsonConvert.SerializeObject(configBoleto);
            // The marker swap comes first and quote doubling second; for example a name O'Brien is
            // stored as O''Brien so the quote does not end the SQL literal. The bank is also
            // copied into NomeBanco beside the JSON.
            Infor = Infor.Replace("\\", "*¨*%4%");
            Infor = Infor.Replace("'", "''");

            var sql = $"UPDATE user_boletos SET Infor = '{Infor}',NomeBanco = '{configBoleto.Cedente.Banco}' WHERE id = {Id}";
            var idUser = MySql.WriteMySql(sql, 1);
            // WriteMySql returns true when the update ran, so this method returns true only
            // when that call reports no error.
            if (idUser)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same encoding as ModifyCendente. It returns the new row id, or 0 when
        /// WriteMySqlGetId gives a value that is not positive, so 0 means no usable id came back.
        /// </summary>
        public static int AddCendente(ConfigCedenteBoleto configBoleto)
        {

            var Infor = JsonConvert.SerializeObject(configBoleto);
            Infor = Infor.Replace("\\", "*¨*%4%");
            Infor = Infor.Replace("'", "''");

            var sql = $"INSERT INTO user_boletos(Infor,NomeBanco)VALUES('{Infor}', '{configBoleto.Cedente.Banco}')";
            var idUser = MySql.WriteMySqlGetId(sql, 1);
            if(idUser > 0)
            {
                return (int)idUser;
            }

            return 0;
        }

        /// <summary>
        /// The implementation is chosen by Cedente.Banco, and PathIni is passed only to Bradesco.
        /// Any other bank gets a result with MsgErro set instead of an exception.
        /// </summary>
        public static async Task<RetornoRegistroPadrao> RegistrarBoleto(Titulo titulo, ConfigCedenteBoleto configWebService, string PathIni)
        {
            if(configWebService.Cedente.Banco == BrinoNorBancos.Sicoob_V3)
            {
                return await SicoobV3.EnviarBoleto(titulo,configWebService);
            }else if(configWebService.Cedente.Banco == BrinoNorBancos.Bradesco){
                return await Bradesco.EnviarBoleto(titulo, configWebService, PathIni);
            }

            return new RetornoRegistroPadrao
            {
                MsgErro = "Banco não suportado."
            };

        }

        /// <summary>
        /// For an unsupported bank the empty list looks the same as a query that found nothing.
        /// </summary>
        public static async Task<List<ConsultaBoletoPadrao>> ConsularBoleto(List<string> inforBoletos, ConfigCedenteBoleto webService)
        {
            if (webService.Cedente.Banco == BrinoNorBancos.Sicoob_V3)
            {
                return await SicoobV3.ConsultarBoletosAsync(inforBoletos, webService);
            }else if(webService.Cedente.Banco == BrinoNorBancos.Bradesco){
                return await Bradesco.ConsularBoleto(inforBoletos, webService);
            }

            return new List<ConsultaBoletoPadrao> { };

        }

        /// <summary>
        /// For an unsupported bank this returns a RetornoRegistroPadrao with no properties set
        /// here, unlike RegistrarBoleto, which fills MsgErro.
        /// </summary>
        public static async Task<RetornoRegistroPadrao> Consular2ViaBoleto(string numBoleto, string PathIni, ConfigCedenteBoleto webService)
        {
            if (webService.Cedente.Banco == BrinoNorBancos.Sicoob_V3)
            {
                return await SicoobV3.Consultar2ViaAsync(numBoleto , PathIni, webService);
            }
            else if (webService.Cedente.Banco == BrinoNorBancos.Bradesco) { 
                return await Bradesco.Consular2ViaBoleto(numBoleto, PathIni, webService);
            
            }

            return new RetornoRegistroPadrao { };

        }

        /// <summary>
        /// The pair holds success and a message, and an unsupported bank gives false with a
        /// message.
        /// </summary>
        public static async Task<KeyValuePair<bool,string>> BaixarBoleto(Titulo inforBoletos, ConfigCedenteBoleto webService)
        {
            if (webService.Cedente.Banco == BrinoNorBancos.Sicoob_V3)
            {
                return await SicoobV3.CancelarBoletosAsync(inforBoletos, webService);
            }else if(webService.Cedente.Banco == BrinoNorBancos.Bradesco) {

                return await Bradesco.CancelarBoletosAsync(inforBoletos, webService);
            }

            return new KeyValuePair<bool, string>(false,"Banco não encontrado");

        }

        public static  void GerarPdf(Titulo boleto, string caminhoArquivo)
        {
             BoletoPdf.Gerar(boleto, caminhoArquivo);
        }



        /// <summary>
        /// Only digits are kept, so spaces and dots in a formatted line are ignored. Input that
        /// already has 44 digits is returned as it is, and any length other than 44 or 47 gives an
        /// empty string.
        /// </summary>
        public static string ConverterLinhaDigitavelEmCodigoBarras(string linhaDigitavel)
        {
            var numerosArray = linhaDigitavel.Where(char.IsDigit).ToArray();
            var numeros = new string(numerosArray);

            if (numeros.Length == 44)
            {
                return numeros;
            }

            if (numeros.Length == 47)
            {
                // A 47-digit line is rebuilt as 4 + 15 + 5 + 10 + 10 = 44 digits. Positions 9, 20
                // and 31 are the field check digits; they are skipped, not verified. The overall
                // check digit, due factor and value sit at positions 32 to 46 and move to barcode
                // positions 4 to 18.
                var codigoBarras = new StringBuilder();
                codigoBarras.Append(numeros.AsSpan(0, 4));     // Banco + moeda
                codigoBarras.Append(numeros.AsSpan(32, 15));   // DV geral + fator vencimento + valor
                codigoBarras.Append(numeros.AsSpan(4, 5));     // CampoLivre primeira parte
                codigoBarras.Append(numeros.AsSpan(10, 10)); // CampoLivre segunda parte
                codigoBarras.Append(numeros.AsSpan(21, 10)); // CampoLivre terceira parte
                return codigoBarras.ToString();
            }

            return "";
        }


    }

    /// <summary>
    /// Config holds the setting text with backslashes restored, and Path holds PathBoletos. Both
    /// are empty when GetConfig finds nothing usable.
    /// </summary>
    public class InfBoleto
    {
        public string Config {  get; set; } = "";
        public string Path { get; set; } = "";
    }

    /// <summary>
    /// Resultado starts as an empty object, so it is not null after construction even when no value
    /// is assigned.
    /// </summary>
    public class RetornoBoletoSicoob
    {
        public Resultado Resultado {  get; set; } = new Resultado();
    }

    /// <summary>
    /// Dates, codes and the barcode fields are held as strings, and amounts as float or int. The
    /// string and array members default to empty rather than null.
    /// </summary>
    public class Resultado
    {
        public int NumeroCliente { get; set; }
        public int CodigoModalidade { get; set; }
        public int NumeroContaCorrente { get; set; }
        public string SeuNumero { get; set; } = "";
        public int NossoNumero { get; set; }
        public string CodigoEspecieDocumento { get; set; } = "";
        public string DataEmissao { get; set; } = "";
        public string CodigoBarras { get; set; } = "";
        public string LinhaDigitavel { get; set; } = "";
        public string DataVencimento { get; set; } = "";
        public float Valor { get; set; }
        public int ValorAbatimento { get; set; }
        public int TipoDesconto { get; set; }
        public int ValorPrimeiroDesconto { get; set; }
        public int ValorSegundoDesconto { get; set; }
        public int ValorTerceiroDesconto { get; set; }
        public int ValorMulta { get; set; }
        public float ValorJurosMora { get; set; }
        public int NumeroParcela { get; set; }
        public bool Aceite { get; set; }
        public int QuantidadeDiasFloat { get; set; }
        public PagadorSicoob Pagador { get; set; } = new PagadorSicoob();
        public int TipoJurosMora { get; set; }
        public int TipoMulta { get; set; }
        public int IdentificacaoEmissaoBoleto { get; set; }
        public int IdentificacaoDistribuicaoBoleto { get; set; }
        public string[] MensagensInstrucao { get; set; } = [];
        public int CodigoProtesto { get; set; }
        public int CodigoNegativacao { get; set; }
        public int NumeroContratoCobranca { get; set; }
        public string IdentificacaoBoletoEmpresa { get; set; } = "";
        public string DataJurosMora { get; set; } = "";
        public string DataMulta { get; set; } = "";
        public string QrCode { get; set; } = "";
    }

    public class PagadorSicoob
    {
        public string Nome { get; set; } = "";
        public string NumeroCpfCnpj { get; set; } = "";
        public string Endereco { get; set; } = "";
        public string Bairro { get; set; } = "";
        public string Cidade { get; set; } = "";
        public string Cep { get; set; } = "";
        public string Uf { get; set; } = "";
    }

    /// <summary>
    /// Holds an array of code and text pairs, which is empty rather than null by default.
    /// </summary>
    public class RetornoErroBoletoSicoob
    {
        public Mensagen[] mensagens { get; set; } = [];
    }

    public class Mensagen
    {
        public string mensagem { get; set; } = "";
        public string codigo { get; set; } = "";
    }
}
