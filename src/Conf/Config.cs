/*
 * Holds the program's shared configuration in static properties and loads it from three places:
 * the local ConfigSistema.xml with the connection settings, MySQL tables (routes, groups, NFe
 * issuers, sale and purchase, email, WhatsApp and print settings), and the AES-encrypted local
 * file Infor.eas with access data. Desserializar also reads MyId.txt into Global.MyId, which
 * AtualizarConfVendaCompra uses to pick this machine's print settings row. Criptrografar and
 * Discriptrografar write and read Infor.eas with a key derived from the device key.
 * Discriptrografar first reads the Guid stored in Chave.eas through GetIdUnico and accepts the
 * file only when its Guid matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using BrinoNor.Impressao;
using Newtonsoft.Json;
using Velopack;

namespace BrinoNor.Conf
{
  public class Config
  {
    /// <summary>
    /// Clears before refilling so that repeated calls don't duplicate entries. The direct (int) and
    /// (string) casts need non-null columns, because a DBNull value throws InvalidCastException.
    /// </summary>
    public static void AtualizarRotasForn() {
      ListRotasForn.Clear();
      foreach(System.Data.DataRow row in MySql.ReadMySql("select codigo,Nome from RotasForn", 1).Rows) {
        ListRotasForn.Add(new Rotas {
          Id = (int)row[0],
          Nome = (string)row[1]
        });
      }
    }
    /// <summary>
    /// Same refresh as AtualizarRotasForn, reading the RotasClientes table instead.
    /// </summary>
    public static void AtualizarRotasClientes() {
      ListRotasClientes.Clear();
      foreach(System.Data.DataRow row in MySql.ReadMySql("select codigo,Nome from RotasClientes", 1).Rows) {
        ListRotasClientes.Add(new Rotas {
          Id = (int)row[0],
          Nome = (string)row[1]
        });
      }
    }
    /// <summary>
    /// The lists are refreshed in place with Clear and Add, so any code holding a reference to a
    /// list sees the new content.
    /// </summary>
    public static List<Rotas> ListRotasForn { get; set; } = [];
    public static List<Rotas> ListRotasClientes { get; set; } = [];
    public static List<Grupos> ListGrupos { get; set; } = [];
    public static List<EmissorNfe> ListEmissorNfe { get; set; } = [];
    /// <summary>
    /// Replaced as a whole by the object deserialized in Desserializar.
    /// </summary>
    public static ConfigSistema ConfigSistema { get; set; } = new ConfigSistema();
    public static ConfVendaCompra ConfvendaCompra { get; set; } = new ConfVendaCompra();
    public static JsonEmail ConfigEmail { get; set; } = new JsonEmail();    
    public static JsonWhatsApp ConfigWhatsApp { get; set; } = new JsonWhatsApp();
    public static Conf ConfGerais { get; set; } = new Conf();
    /// <summary>
    /// Filled by Discriptrografar and GetIdUnico, and persisted by Criptrografar and SetIdUnico.
    /// </summary>
    public static OpçaoAcess OpçaoAcess { get; set; } = new OpçaoAcess();
    /// <summary>
    /// Desserealiza o arquivo de configurações.
    /// </summary>
    internal static bool Desserealizar() {
      string caminho = Global.DiretorioConfigInterno;
      string diretorio = Path.Combine(caminho, "ConfigSistema.xml");
      // Garante que o computador saiba que exite o id dele
      if(File.Exists(Path.Combine(caminho, "MyId.txt"))) {
        string num = File.ReadAllText(Path.Combine(caminho, "MyId.txt"));
        if(Global.E_numero(num)) {
          Global.MyId = Convert.ToInt32(num);
        }
        else {
          File.WriteAllText(Path.Combine(caminho, "MyId.txt"), "1");
        }
      }
      else {
        File.WriteAllText(Path.Combine(caminho, "MyId.txt"), "1");
      }

      // With no XML yet, SerealizarConfig first writes the current default ConfigSistema, so the
      // read below loads those defaults.
      if(!File.Exists(diretorio)) {
        ConfigSistema.SerealizarConfig();
      }
      FileStream arquivo = new FileStream(diretorio, FileMode.OpenOrCreate);
      try {
        XmlSerializer xmlSerial = new XmlSerializer(typeof(ConfigSistema));
        ConfigSistema = (ConfigSistema)xmlSerial.Deserialize(arquivo);
        arquivo.Close();
      }
      catch (Exception ex) {
        MessageBox.Show("Erro 18. " + ex.Message);
        Application.Exit();
        return false;
      }
      return true;
    }
    /// <summary>
    /// Atualiza a lista de grupos
    /// </summary>
    public static void Atualizar_grupos() {
      ListGrupos.Clear();
      // Same refresh pattern as the route lists, reading the grupoProd table.
      var tab = MySql.ReadMySql("select codigo,Nome from grupoProd", 1);
      foreach(System.Data.DataRow row in tab.Rows) {
        ListGrupos.Add(new Grupos {
          Id = (int)row[0],
          Nome = (string)row[1]
        });
      }
    }
    /// <summary>
    /// Atualiza a lista de CNPJ dos emissores externos do sistema.
    /// </summary>
    public static void AtualizarEmissoresNfe() {
      ListEmissorNfe.Clear();
      // Each row of the Usuarios table becomes one EmissorNfe. NomeFantasia is stored as Apelido.
      var tab = MySql.ReadMySql("select Id,Nome,Cpf_Cnpj,NomeFantasia from Usuarios", 1);
      foreach(System.Data.DataRow row in tab.Rows) {
        ListEmissorNfe.Add(new EmissorNfe {
          Id = (int)row[0],
          Nome = (string)row[1],
          Cnpj = (string)row[2],
          Apelido = (string)row[3]
        });
      }
    }
    /// <summary>
    /// Pega as configurações de venda e compra.
    /// </summary>
    public static void AtualizarConfVendaCompra() {
      ConfigGerais.GetConfigGeral();
      // Joins ConfVendaCompra with Conf on Id and left-joins the configImpr row whose Id is
      // Global.MyId. Without a print row for this machine, the print columns come back as DBNull,
      // which the checks below handle. With no rows at all, nothing is changed. If several rows
      // come back, the last one wins.
      var query = "SELECT ConfVendaCompra.*,Conf.*,configImpr.* FROM ConfVendaCompra JOIN Conf ON ConfVendaCompra.Id = Conf.Id" +
        $" LEFT JOIN configImpr ON configImpr.Id = {Global.MyId};";
      var tab = MySql.ReadMySql(query, 1);
      foreach(System.Data.DataRow dr in tab.Rows) {
        ConfvendaCompra.ProximoDia = Convert.ToBoolean(dr["DataProxDia"]);
        ConfvendaCompra.ProximoDiaPlanilha = Convert.ToBoolean(dr["PlanProxDia"]);
        ConfvendaCompra.PlanOrientacaoVertical = Convert.ToBoolean(dr["PlanOrientacaoVertical"]);
        ConfvendaCompra.FormaPagCompra = Convert.ToInt32(dr["formaPagCompra"]);
        ConfvendaCompra.PrazoSemanas = Convert.ToInt32(dr["PrazoSemanas"]);
        ConfvendaCompra.ModificarPlanilhas = Convert.ToBoolean(dr["ModificarPlanilhas"]);
        ConfvendaCompra.MostrarApelidoVencNfe = Convert.ToBoolean(dr["MostrarApelidoVencNfe"]);
        // This column goes into ConfGerais, not into ConfvendaCompra.
        Config.ConfGerais.PreçoProdFixo = Convert.ToBoolean(dr["PrecoFixoProd"]);
        ConfvendaCompra.DuplicarPedPlanilha = Convert.ToBoolean(dr["DuplicarPedPlanilha"]);
        ConfvendaCompra.GetTabelasExelDiferente = Convert.ToBoolean(dr["GetTabelasExelDiferente"]);
        ConfvendaCompra.JuntarPedCompras = Convert.ToBoolean(dr["JuntarPedCompras"]);
        ConfGerais.Nome = (string)dr["Nome"];
        ConfGerais.Email = (string)dr["Email"];
        // Falha do alerta do esp32 nunca derruba esta rotina, pra
        // nao quebrar a atualizaçao das outras configuraçes basicas.
        var esp32bkp = false;
        // The column is checked for presence and for null, so a schema without it, or a null
        // value, leaves the flag false.
        if ((dr.Table.Columns.Contains("EnviarDadosEsp32")) &&
             (dr["EnviarDadosEsp32"] != DBNull.Value)) {
          esp32bkp = Convert.ToBoolean(dr["EnviarDadosEsp32"]);
        }
        //Pega configuraçes do email
        if (dr["ConfigEmail"] != DBNull.Value){
          // A JSON string that deserializes to null falls back to a new, empty JsonEmail.
          ConfigEmail = JsonConvert.DeserializeObject<JsonEmail>((string)dr["ConfigEmail"]) ?? new JsonEmail();
        }
        //Pega configuraçes do whatsapp
        if (dr["ConfigWhatsApp"] != DBNull.Value) {
          Config.ConfigWhatsApp = JsonConvert.DeserializeObject<JsonWhatsApp>((string)dr["ConfigWhatsApp"]) ?? new JsonWhatsApp();
        }
        //Pega configuraçao de Impressao
        if (dr["Normal"] != DBNull.Value) {
          // The stored JSON uses "#*#" in place of a backslash, which is turned back here. For
          // example, "C:#*#logo.png" becomes "C:\logo.png".
          ConfigImpr.ImprNormal = JsonConvert.DeserializeObject<DadosImpressao>((string)dr["Normal"]) ?? new DadosImpressao();
          ConfigImpr.ImprNormal.PathLogo = ConfigImpr.ImprNormal.PathLogo.Replace("#*#","\\");
          ConfigImpr.ImprNormal.NomeImpressora = ConfigImpr.ImprNormal.NomeImpressora.Replace("#*#","\\");
        }
        if (dr["Termica"] != DBNull.Value) {
          ConfigImpr.ImprTermica = JsonConvert.DeserializeObject<DadosImpressao>((string)dr["Termica"]) ?? new DadosImpressao();
          ConfigImpr.ImprTermica.PathLogo = ConfigImpr.ImprTermica.PathLogo.Replace("#*#","\\");
          ConfigImpr.ImprTermica.NomeImpressora = ConfigImpr.ImprTermica.NomeImpressora.Replace("#*#","\\");
        }
        if (dr["TipoImpr"] != DBNull.Value) {
          ConfigImpr.TpImpr_Ter_A4_A5 = JsonConvert.DeserializeObject<TipoImpr_Ter_A4_A5>((string)dr["TipoImpr"]) ?? new TipoImpr_Ter_A4_A5();
        }
        // Runs after all other settings are applied, in the background. The task is discarded, so
        // its result and any exception are not observed here.
        if (esp32bkp) {
          _ = System.Threading.Tasks.Task.Run(MySql.EnviarDadosEsp32);
        }
      }
    }
    #region Atualização
    /// <summary>
    /// Funçao para verificar se existe alguma atualização disponível para o sistema.
    /// </summary>
    public static void VerificarAtualizaçaoSistema(Label LbStatus, ProgressBar progressBar1, int VersaoRecente, bool perguntar = true) {
      // Delegates to Atualizador.VerificarAgora with the status label, the progress bar and the
      // perguntar flag.
      Atualizador.VerificarAgora(LbStatus, progressBar1, perguntar);
    }
    #endregion
    #region Criptografia
    /// <summary>
    /// Serializes the fields of OpçaoAcess to JSON and writes the file as the IV followed by the
    /// AES ciphertext. It writes to Temp\InforTemp.eas first and then swaps that file in, so an
    /// error mid-write leaves Infor.eas as it was. Any exception returns false.
    /// </summary>
    public static bool Criptrografar() {
      try {
        string diretorio = Global.DiretorioConfigInterno;
        string TempPath = Path.Combine(diretorio, "Temp", "InforTemp.eas");
        string originalPath = Path.Combine(diretorio, "Infor.eas");
        string backupPath = Path.Combine(diretorio, "Infor.bak");

        Directory.CreateDirectory(Path.Combine(diretorio, "Temp"));
        // The FileMode.CreateNew below fails when the file already exists, hence the delete.
        if (File.Exists(TempPath)) File.Delete(TempPath);

        FileOptions options = FileOptions.WriteThrough;

        using (Aes aes = Aes.Create()) {
          // SHA-256 turns the device key into exactly 32 bytes, so AES always runs with a 256-bit
          // key whatever the device key's length.
          aes.Key = GenerateAESKey(SecureDeviceKey.GetOrCreateDeviceKey());
          aes.Padding = PaddingMode.PKCS7;

          using (FileStream fileStream = new FileStream(TempPath, FileMode.CreateNew, FileAccess.Write, FileShare.None, 4096, options)) {
            // Aes.Create generates a new random IV, so each save stores a fresh 16-byte IV in
            // plain form at the start of the file for Discriptrografar to read back.
            byte[] iv = aes.IV;
            fileStream.Write(iv, 0, iv.Length);

            using (CryptoStream cryptoStream = new CryptoStream(fileStream, aes.CreateEncryptor(), CryptoStreamMode.Write)) {
              JsonCript val = new JsonCript() {
                Senha = OpçaoAcess.Senha,
                Cpf = OpçaoAcess.Cpf,
                DataVenc = OpçaoAcess.Venc,
                Acess = OpçaoAcess.Acess,
                Chave = OpçaoAcess.Chave,
                TokenWhatsApp = OpçaoAcess.TokenWhatsApp,
                ChaveCnpj = OpçaoAcess.ChaveCnpj,
                IdUnico = OpçaoAcess.IdUnico,
                WhatsLiberado = OpçaoAcess.WhatsLiberado,
                WhatsConferido = OpçaoAcess.WhatsConferido,
                WhatsAte = OpçaoAcess.WhatsAte
              };

              string json = JsonConvert.SerializeObject(val);
              byte[] jsonBytes = Encoding.UTF8.GetBytes(json);
              cryptoStream.Write(jsonBytes, 0, jsonBytes.Length);
              // Writes the last block with its PKCS7 padding before the streams close.
              cryptoStream.FlushFinalBlock();
            }
          }
        }

        if (File.Exists(originalPath)) {
          // File.Replace keeps the previous Infor.eas as Infor.bak. The first save, with no
          // original yet, is a plain move.
          File.Replace(TempPath, originalPath, backupPath, true);
        }
        else {
          File.Move(TempPath, originalPath, true);
        }

        return true;
      }
      catch {
        return false;
      }
    }
    /// <summary>
    /// Loads IdUnico from Chave.eas, reads the 16-byte IV written by Criptrografar and decrypts the
    /// rest of the file. All fields are copied into OpçaoAcess before the Guid check, so a mismatch
    /// returns false with the data already loaded. A missing file, a different key (padding error)
    /// or bad JSON shows the message and returns false.
    /// </summary>
    public static bool Discriptrografar() {
      try{
        OpçaoAcess.IdUnico = GetIdUnico();
        using (FileStream fileStream = new FileStream(Path.Combine(Global.DiretorioConfigInterno, "Infor.eas"), FileMode.Open)){
          byte[] iv = new byte[16];
          fileStream.Read(iv, 0, iv.Length);
          using (Aes aes = Aes.Create()){
            aes.Key = GenerateAESKey(SecureDeviceKey.GetOrCreateDeviceKey());
            aes.IV = iv;
            aes.Padding = PaddingMode.PKCS7;
            using (CryptoStream cryptoStream = new CryptoStream(fileStream, aes.CreateDecryptor(), CryptoStreamMode.Read))
            using (MemoryStream memoryStream = new MemoryStream())
            {
              cryptoStream.CopyTo(memoryStream);
              byte[] decryptedBytes = memoryStream.ToArray();
              string jsonDecrypted = Encoding.UTF8.GetString(decryptedBytes);
              var dados = JsonConvert.DeserializeObject<JsonCript>(jsonDecrypted) ?? new JsonCript();
              // Carrega os dados na variavel global, todas as telas camam a base pela variavel.
              OpçaoAcess.Venc = dados.DataVenc;
              OpçaoAcess.Acess = dados.Acess;
              OpçaoAcess.Chave = dados.Chave;
              OpçaoAcess.TokenWhatsApp = dados.TokenWhatsApp;
              // A missing ChaveCnpj in older JSON becomes "", so the property is never null.
              OpçaoAcess.ChaveCnpj = dados.ChaveCnpj ?? "";
              OpçaoAcess.Cpf = dados.Cpf;
              OpçaoAcess.Senha = dados.Senha;
              OpçaoAcess.WhatsLiberado = dados.WhatsLiberado;
              OpçaoAcess.WhatsConferido = dados.WhatsConferido;
              OpçaoAcess.WhatsAte = dados.WhatsAte;
              // The Guid inside the encrypted file must match the one in Chave.eas, which ties
              // Infor.eas to the Chave.eas of the same installation.
              if (OpçaoAcess.IdUnico != dados.IdUnico)      {
                return false;
              }
              return true;
            }
          }
        }
      }
      catch(Exception e){
        MessageBox.Show(e.Message);
        return false;
      }
    }
    /// <summary>
    /// Salva o Id Unico do computador que está instalado o programa. 
    /// </summary>
    public static bool SetIdUnico() {
      // Replaces Chave.eas with the Base64 AES ciphertext of IdUnico's text form, encrypted with
      // the raw device key.
      if (File.Exists(Global.DiretorioConfigInterno + "\\Chave.eas")) {
        File.Delete(Global.DiretorioConfigInterno + "\\Chave.eas");
      }
      var idCript = CriptografarGuid(OpçaoAcess.IdUnico.ToString(), SecureDeviceKey.GetOrCreateDeviceKey());
      File.WriteAllText(Global.DiretorioConfigInterno + "\\Chave.eas", idCript);
      return true;
    }
    /// <summary>
    /// Pega o Id Unico do computador que está instalado o programa.
    /// Se o Id Unico for diferente ou não existir o programa não funciona.
    /// Isso é uma forma de proteção contra a cópia do programa.
    /// </summary>
    public static Guid GetIdUnico() {
      Guid Chave_;
      // If the decrypted text doesn't parse, TryParse leaves Chave_ as Guid.Empty, which is
      // returned. A missing Chave.eas throws, and the exception reaches the caller.
      var teste = Guid.TryParse(DescriptografarGuid(File.ReadAllText(Global.DiretorioConfigInterno + "\\Chave.eas"), SecureDeviceKey.GetOrCreateDeviceKey()), out Chave_);
      return Chave_;
    }
    // Funçoes de criptografia auxiliar
    public static string CriptografarGuid(string texto, byte[] chave) {
      // The key is used as given, so it must be 16, 24 or 32 bytes long. The fixed 16-byte IV must
      // match the one in DescriptografarGuid, so the two methods have to change together.
      using (Aes aes = Aes.Create()){
        aes.Key = chave; aes.IV = new byte[16];
        var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
        byte[] encrypted = encryptor.TransformFinalBlock(Encoding.UTF8.GetBytes(texto), 0, texto.Length);
        return Convert.ToBase64String(encrypted);
      }
    }
    public static string DescriptografarGuid(string textoCriptografado, byte[] chave){
      using (Aes aes = Aes.Create()){
        aes.Key = chave; aes.IV = new byte[16];
        var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
        // Reverses CriptografarGuid: decode Base64, decrypt with the same key and IV, read the
        // result as UTF-8.
        byte[] decrypted = decryptor.TransformFinalBlock(Convert.FromBase64String(textoCriptografado), 0, Convert.FromBase64String(textoCriptografado).Length);
        return Encoding.UTF8.GetString(decrypted);
      }
    }
    /// <summary>
    /// Example: a device key of any length yields a 32-byte hash, which suits AES-256.
    /// </summary>
    private static byte[] GenerateAESKey(byte[] chave){
      return SHA256.HashData(chave);
    }
    #endregion
  }
  #region configurações
  /// <summary>
  /// Informaçoes do servidor
  /// </summary>
  public class ConfigSistema {
    /// <summary>
    /// Serialized to the hidden ConfigSistema.xml. These defaults are what the file holds when
    /// Desserializar creates it for the first time.
    /// </summary>
    public bool PcServidor { get; set; } = false;
    public bool VendaRetornarCliente { get; set; } = true;
    public string Host { get; set; } = "localhost";
    public string Porta { get; set; } = "950";
    public string DataBase { get; set; } = "brinonor";
    public string Usuario { get; set; } = "user_caltenia";
    public string CaminhoPlanilhas { get; set; } = "";
    public string CaminhoPdf { get; set; } = "";
    /// <summary>
    /// Set to the moment the object is built when the XML lacks the value.
    /// </summary>
    public DateTime UltimoBackup { get; set; } = DateTime.Now;
    public string TipoBanco { get; set; } = "";
    /// <summary>
    /// The old file is deleted first because FileMode.OpenOrCreate does not truncate, so a shorter
    /// new XML would otherwise leave trailing bytes from the old one. It serializes the shared
    /// Config.ConfigSistema and then marks the file Hidden.
    /// </summary>
    public static void SerealizarConfig() {
      string caminho = Global.DiretorioConfigInterno;
      string diretorio = Path.Combine(caminho, "ConfigSistema.xml");
      if (File.Exists(diretorio)) {
        File.Delete(diretorio);
      }
      try {
        XmlSerializer xmlSerial = new XmlSerializer(typeof(ConfigSistema));
        FileStream arquivo = new FileStream(diretorio, FileMode.OpenOrCreate);
        xmlSerial.Serialize(arquivo, Config.ConfigSistema);
        arquivo.Close();
        File.SetAttributes(diretorio, FileAttributes.Hidden);
      }
      catch{
        MessageBox.Show("Erro na hora de salvar.");
      }
    }
  }
  /// <summary>
  /// Informaçoes do cadastro da empresa
  /// </summary>
  public class Conf {
    public string Nome { get; set; } = "";
    public string Email { get; set; } = "";
    public string L1 { get; set; } = "";
    public string L2 { get; set; } = "";
    public bool PreçoProdFixo { get; set; } = false;
  }
  /// <summary>
  /// Armazena as rotas de entregas dos clientes
  /// </summary>
  public class Rotas {
    public int Id { get; set; }
    public string Nome { get; set; } = "";
  }
  /// <summary>
  /// Armazena o cadastro das redes de supermercados da forma
  /// de pagamento cartao.
  /// </summary>
  public class Redes {
    public int Id { get; set; }
    public string Nome { get; set; } = "";
    public static List<Redes> ListRedes { get; set; } = [];
    /// <summary>
    /// Reads the columns by name, so the Redes table must have Id and Nome columns.
    /// </summary>
    public static void GetRedes() {
      ListRedes.Clear();
      var tab = MySql.ReadMySql("select * from Redes", 1);
      foreach(System.Data.DataRow row in tab.Rows) {
        ListRedes.Add(new Redes {
          Id = (int)row["Id"],
          Nome = (string)row["Nome"]
        });
      }
    }
  }
  /// <summary>
  /// Armazena os grupos de produtos
  /// </summary>
  public class Grupos {
    public int Id { get; set; }
    public string Nome { get; set; } = "";
  }
  /// <summary>
  /// Armazena as configurações de venda e compra
  /// </summary>
  public class ConfVendaCompra {
    public bool ProximoDia { get; set; } = false;
    public bool ProximoDiaPlanilha { get; set; } = false;
    public bool PlanOrientacaoVertical { get; set; } = false;
    public int FormaPagCompra { get; set; } = 0;
    public int PrazoSemanas { get; set; }
    public string Email { get; set; } = "";
    public bool ModificarPlanilhas { get; set; } = true;
    public bool MostrarApelidoVencNfe { get; set; } = true;
    public bool DuplicarPedPlanilha { get; set; } = false;
    public bool GetTabelasExelDiferente { get; set; } = false;    
    public bool JuntarPedCompras { get; set; } = false;
  }
  /// <summary>
  /// Armazena os cnpjs os emissos secundarios da NFe.
  /// </summary>
  public class EmissorNfe {
    public int Id { get; set; }
    public string Nome { get; set; } = "";
    public string Apelido { get; set; } = "";
    public string Cnpj { get; set; } = "";
  }
  /// <summary>
  /// Armazena o status e o nome de 3 filtros que podem ser utilizados para exibir produtos pre selecionados.
  /// </summary>
  public class Filtros {
    /// <summary>
    /// Three fixed slots. GetFiltros assigns the rows with Id 1, 2 and 3, ignores other ids, and
    /// leaves a slot with its previous value when its row is missing.
    /// </summary>
    public static Filtros Filtro1 { get; set; } = new Filtros();
    public static Filtros Filtro2 { get; set; } = new Filtros();
    public static Filtros Filtro3 { get; set; } = new Filtros();
    public int Id { get; set; }
    public string Nome { get; set; } = "";
    public bool Ativo { get; set; }
    public static void GetFiltros() {
      var tab = MySql.ReadMySql("select Id,Nome,Ativo from Filtros", 1);
      foreach(System.Data.DataRow row in tab.Rows) {
        int id = (int)row[0];
        if (id == 1) {
          Filtro1 = new Filtros {
            Id = (int)row[0],
            Nome = (string)row[1],
            Ativo = (bool)row[2]
          };
        }
        else if (id == 2) {
          Filtro2 = new Filtros {
            Id = (int)row[0],
            Nome = (string)row[1],
            Ativo = (bool)row[2]
          };
        }
        else if (id == 3) {
          Filtro3 = new Filtros {
            Id = (int)row[0],
            Nome = (string)row[1],
            Ativo = (bool)row[2]
          };
        }
      }
    }
  }
  /// <summary>
  /// Deserialized from the ConfigEmail JSON column in AtualizarConfVendaCompra.
  /// </summary>
  public class JsonEmail {
    public string Nome { get; set; } = "";
    public string Email { get; set; } = "";
    public string Usuario { get; set; } = "";
    public string Senha { get; set; } = "";
    public string Host { get; set; } = "";
    public int Porta { get; set; } = 0;
    public bool TLS { get; set; } = false;
    public bool SSL { get; set; } = false;
  }
  public class JsonWhatsApp {
    public string ApiKey { get; set; } = "";
    public string ApiKeyCompra { get; set; } = "";
  }
  #endregion
  #region criptografia
  /// <summary>
  /// UltimoAcesso has no field in JsonCript, so Criptrografar does not persist it.
  /// </summary>
  public class OpçaoAcess {
    public bool Acess { get; set; }
    public DateTime Venc { get; set; }
    public DateTime UltimoAcesso { get; set; }
    public int Chave { get; set; }
    public string Senha { get; set; } = "";
    public string Cpf { get; set; } = "";
    public string TokenWhatsApp { get; set; } = "";
    public string ChaveCnpj { get; set; } = "";
    public Guid IdUnico { get; set; }
    public bool WhatsLiberado { get; set; }
    public DateTime WhatsConferido { get; set; }
    public DateTime WhatsAte { get; set; }
  }
  /// <summary>
  /// Encrypted form of OpçaoAcess. DataVenc maps to Venc, and the nullable strings allow absent
  /// JSON values.
  /// </summary>
  public class JsonCript {
    public DateTime DataVenc { get; set; }
    public string? Senha { get; set; }
    public string? Cpf { get; set; }
    public Guid IdUnico { get; set; }
    public bool Acess { get; set; }
    public int Chave { get; set; }
    public string? TokenWhatsApp { get; set; }
    public string? ChaveCnpj { get; set; }
    public bool WhatsLiberado { get; set; }
    public DateTime WhatsConferido { get; set; }
    public DateTime WhatsAte { get; set; }
  }
  #endregion
}
