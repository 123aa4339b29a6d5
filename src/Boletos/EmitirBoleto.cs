/*
 * Builds and records a batch of bank payment slips for a list of sales, one per client or one per
 * sale depending on a persisted checkbox. Iniciar loads two index-aligned tables: TbClientes
 * (payer, amount and sale data) and TbInfBoletos (due dates, discount, interest, fine, protest and
 * negativation settings). The spinner picks a row, UpDownBoleto_ValueChanged copies that row's
 * settings into the controls, and the edit handlers write changes back into the same row of
 * TbInfBoletos. EmitirBoletos then turns each row pair into a Titulo, saves it as JSON and records
 * it in the database. Iniciar must run before any handler reads the tables.
 */
using ACBrLib.Boleto;
using BrinoNor.Boletos.Bancos;
using BrinoNor.Cliente;
using static BrinoNor.Conf.ConfigGerais;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Windows.Forms;


namespace BrinoNor.Boletos;

public partial class EmitirBoleto : Form
{

    /// <summary>
    /// One row per entry in TbClientes, in the same order, holding that slip's editable settings;
    /// handlers reach it by spinner position and EmitirBoletos by client or sale code.
    /// </summary>
    private DataTable TbInfBoletos { get; set; } = new DataTable();
    /// <summary>
    /// One row per slip to emit: a client with its summed sales in single-slip mode, or a single
    /// sale otherwise.
    /// </summary>
    private DataTable TbClientes { get; set; } = new DataTable();
    /// <summary>
    /// Emitter settings. Id selects the slip-number counter in user_boletos, and
    /// Webservice.PathArquivoIni is where the JSON files go.
    /// </summary>
    private ConfigCedenteBoleto ConfigCedente = new ConfigCedenteBoleto();
    /// <summary>
    /// Stays true until the first successful Iniciar, so the combo, date and checkbox handlers do
    /// not write back while the controls are first filled. It is not set back to true on later
    /// reloads.
    /// </summary>
    private bool Iniciando = true;
    /// <summary>
    /// Comma-separated sale codes, already parsed as integers, that are inserted straight into the
    /// SQL IN clauses.
    /// </summary>
    private readonly string ListCodVendas;
    /// <summary>
    /// The checkbox states are assigned before their CheckedChanged handlers are attached, so
    /// loading the saved values does not trigger a save or a reload.
    /// </summary>
    public EmitirBoleto(string _ListCodVendas)
    {
        InitializeComponent();
        ListCodVendas = ListaCodigos(_ListCodVendas);
        CbDataVendaPadrao.Checked = ConfigGeral.Config_Boleto.DataVendaPadrao;
        CbDataVendaPadrao.CheckedChanged += (a, b) =>
        {
            // The new value is kept in memory and the data is reloaded only when persisting it
            // succeeds. On failure the checkbox keeps its new state but nothing else changes.
            if (!SetConfigGeral<bool>(x => x.Config_Boleto.DataVendaPadrao, CbDataVendaPadrao.Checked)) return;
            ConfigGeral.Config_Boleto.DataVendaPadrao = CbDataVendaPadrao.Checked;
            // Both queries and the row matching depend on these checkboxes, so the tables are
            // rebuilt from scratch.
            Iniciar();
        };

        CbUnicoBoleto.Checked = ConfigGeral.Config_Boleto.UnicoBoletoMesmoCliente;
        CbUnicoBoleto.CheckedChanged += (a, b) =>
        {
            if (!SetConfigGeral<bool>(x => x.Config_Boleto.UnicoBoletoMesmoCliente, CbUnicoBoleto.Checked)) return;
            ConfigGeral.Config_Boleto.UnicoBoletoMesmoCliente = CbUnicoBoleto.Checked;
            Iniciar();
        };


        // Screen
        int ScreenWidth = Screen.PrimaryScreen.Bounds.Width;
        // The form opens compact, with only the header, the client line and the two buttons.
        // BtPanelPrincipal_Click expands it using the same coordinates as the designer layout.
        int ScreenHeight = Screen.PrimaryScreen.Bounds.Height;
        // Form e controles
        Size = new Size(903, 237);
        StartPosition = FormStartPosition.CenterScreen;
        PanelPrincipal.Visible = false;
        PanelBorda.Size = new Size(894, 227);
        BtEnviar.Location = new Point(512, 144);
        BtSair.Location = new Point(135, 144);
        // Centres the form on the whole primary screen, not its working area. The toggle handler
        // uses the working area instead.
        Location = new Point((ScreenWidth / 2) - (Width / 2), (ScreenHeight / 2) - (Height / 2));
    }
    /// <summary>
    /// Normalises the incoming code list. It splits on commas, trims, drops empty items, strips
    /// single quotes and parses each item as a long. Example: " '12', 7,,'3' " gives "12,7,3". A
    /// null or empty input gives an empty string, and a non-numeric item throws FormatException
    /// from long.Parse.
    /// </summary>
    private static string ListaCodigos(string codigos)
    {
        return string.Join(",", (codigos ?? "")
            .Split(',').Select(c => c.Trim()).Where(c => c.Length > 0)
            .Select(c => long.Parse(c.Trim('\'').Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture)));
    }
    /// <summary>
    /// Combo data sources are set here, before Iniciar, so UpDownBoleto_ValueChanged can select
    /// enum values in them.
    /// </summary>
    private void EmitirBoleto_Load(object sender, EventArgs e)
    {
        CmbTpDesc.DataSource = Enum.GetValues(typeof(TipoDesconto));
        CmbTpDiasProtesto.DataSource = Enum.GetValues(typeof(TipoDiasIntrucao));
        CmbTpDiasNegativaçao.DataSource = Enum.GetValues(typeof(TipoDiasIntrucao));
        CmbCodNegativaçao.DataSource = Enum.GetValues(typeof(CodigoNegativacao));
        CmbCodMoraJuros.DataSource = Enum.GetValues(typeof(CodigoJuros));
        JurosMulta.FormatarCombo(CmbCodMoraJuros);
        // Index -1 is passed to Boletos.GetConfigCendente. A null result is replaced by a default
        // instance so later member access has an object to read.
        ConfigCedente = Boletos.GetConfigCendente(-1) ?? new ConfigCedenteBoleto();
        Iniciar();
    }
    /// <summary>
    /// Rebuilds both tables and selects the first slip. It returns early, leaving the tables empty,
    /// when no boleto configuration exists or no client rows come back.
    /// </summary>
    private void Iniciar()
    {
        TbInfBoletos = new DataTable();
        TbClientes = new DataTable();

        // Stops here when the boleto configuration is empty. The spinner and the Iniciando flag
        // are then left untouched.
        if (Boletos.GetConfig().Config.Length == 0) return;

        string erro = "";

        //1- Pegar clientes de cada venda separado

        string SqlTbClientes = $@"SELECT c.apelido,c.nome,c.cpf,c.tel,c.ender,c.Compl,c.bairro,c.cidade,c.estado,c.cep,c.numero,c.Email,c.codigo AS codigo,v.totalNota AS vlNota,c.DescPadrao,
                                 GROUP_CONCAT(DISTINCT vp.codigo) AS IdVenda, COALESCE(GROUP_CONCAT(DISTINCT nr.nNfe), '0') AS nNfe
                                 FROM clientes c JOIN (    SELECT idCliente, SUM(vlNota - vlDesc) AS totalNota   
                                 FROM vendasPed WHERE codigo IN ({ListCodVendas}) GROUP BY idCliente ) v
                                 ON c.codigo = v.idCliente
                                 JOIN vendasPed vp ON c.codigo = vp.idCliente AND vp.codigo IN ({ListCodVendas})
                                 LEFT JOIN nfecodvendas nv ON vp.codigo = nv.CodVenda
                                 LEFT JOIN nferelatorios nr ON nv.nNfe = nr.nNfe AND nr.status = 100
                                 GROUP BY c.codigo, v.totalNota";

        // In single-slip mode, each client gets one row with the sum of vlNota minus vlDesc over
        // the selected sales. IdVenda is then a GROUP_CONCAT string and nNfe lists the invoices
        // with status 100, or '0'. Otherwise there is one row per sale, with an integer IdVenda
        // and that sale's own net value.
        if (!CbUnicoBoleto.Checked)
        {
            SqlTbClientes = $@"select apelido,nome,cpf,tel,ender,Compl,bairro,cidade,estado,cep,numero,Email,clientes.codigo as 'codigo',(vendasped.vlNota-vendasped.vlDesc) 'vlNota',DescPadrao,vendasped.codigo 'IdVenda',
                               coalesce(group_concat(DISTINCT nferelatorios.nNfe), '0') 'nNfe' from clientes join vendasPed on clientes.codigo = vendasPed.idCliente
                               left join nfecodvendas on vendasped.codigo = nfecodvendas.CodVenda left join nferelatorios on nfecodvendas.nNfe = nferelatorios.nNfe and status = 100
                               where vendasPed.codigo in({ListCodVendas})
                               group by vendasPed.codigo";
        }

        string sqlInfBoletos;

        if (CbUnicoBoleto.Checked)
        {
            // Loads the default configuration (IdCliente 0) plus each selected client's
            // configuration. Every date is today plus the matching Prazo column in days. Ordering
            // by IdCliente puts the default row first, which the fallback to Rows[0] relies on.
            sqlInfBoletos = $@"select Id,Cbc.IdCliente 'IdCliente',TipoDesc,Cbc.VlDesc 'VlDesc',CodigoMoraJuros,VlMoraJuros,PercMulta,MultaValorFixo,DiasDeProtesto,TipoDiasProtesto,DiasDeNegativacao,
                              Aceite,CodigoNegativacao,TipoDiasNegativacao,Msg1,Msg2,Carteira,adddate(now(), interval PrazoVenc day) as 'DtVenc',adddate(now(), interval PrazoDesc day) as 'DtDesc',adddate(now(), interval PrazoMulta day) as 'DtMulta',
                              adddate(now(), interval PrazoMoraJuros day) as 'DtMoraJuros',adddate(now(), interval PrazoProtesto day) as 'DtProtesto',adddate(now(), interval PrazoNegativacao day) as 'DtNegativacao' from configBoletoCliente Cbc
                              left join vendasPed on Cbc.IdCliente = vendasPed.IdCliente where Cbc.IdCliente = 0 or vendasPed.codigo in ({ListCodVendas}) group by Id order by Cbc.IdCliente";
            // Replaces every now() so the deadlines count from the latest sale date of the client.
            // For the IdCliente 0 row, the current date is kept.
            if (CbDataVendaPadrao.Checked)
                sqlInfBoletos = sqlInfBoletos.Replace("now()", "if(max(dataVenda)=null || Cbc.IdCliente=0,now(),max(dataVenda))");
        }
        else
        {
            // Same fields per sale. IdVenda becomes -5 where no selected sale joins, such as the
            // default row, so it can still be converted and compared with real sale codes.
            sqlInfBoletos = $@"select Id,Cbc.IdCliente 'IdCliente' ,TipoDesc,Cbc.VlDesc 'VlDesc',CodigoMoraJuros,VlMoraJuros,PercMulta,MultaValorFixo,DiasDeProtesto,TipoDiasProtesto,DiasDeNegativacao,
                               Aceite,CodigoNegativacao,TipoDiasNegativacao,Msg1,Msg2,Carteira,coalesce(vendasPed.codigo, -5) 'IdVenda',adddate(now(), interval PrazoVenc day) as 'DtVenc',adddate(now(), interval PrazoDesc day) as 'DtDesc',
                               adddate(now(), interval PrazoMulta day) as 'DtMulta',adddate(now(), interval PrazoMoraJuros day) as 'DtMoraJuros',adddate(now(), interval PrazoProtesto day) as 'DtProtesto',
                               adddate(now(), interval PrazoNegativacao day) as 'DtNegativacao' from configBoletoCliente Cbc left join vendasPed on Cbc.IdCliente = vendasPed.IdCliente
                               where Cbc.IdCliente = 0 or vendasPed.codigo in ({ListCodVendas}) order by Cbc.IdCliente";
            // Per-sale variant of the sale-date substitution, using that sale's own dataVenda.
            if (CbDataVendaPadrao.Checked)
                sqlInfBoletos = sqlInfBoletos.Replace("now()", "if(dataVenda=null || Cbc.IdCliente=0,now(),dataVenda)");
        }

        TbClientes = MySql.ReadMySql(SqlTbClientes, 1);
        DataTable TbInicialInfBoletos = MySql.ReadMySql(sqlInfBoletos, 1);

        // Only the schema is copied. Rows are added below in TbClientes order, which keeps the two
        // tables index-aligned.
        foreach (DataColumn column in TbInicialInfBoletos.Columns)
            TbInfBoletos.Columns.Add(column.ColumnName, column.DataType);
        // Checks that each payer's data is usable before any slip is built. Dots, slashes and
        // dashes are stripped from CPF/CNPJ and CEP. The address must have at least 8 characters,
        // the city at least 3, and the CEP exactly 8 digits (e.g. "12.345-678" becomes
        // "12345678").
        foreach (DataRow rowcliente in TbClientes.Rows)
        {
            string Cnpj = ((string)rowcliente["Cpf"]).Replace(".", "").Replace("/", "").Replace("-", "");
            String Nome = (string)rowcliente["Nome"];
            String End = (string)rowcliente["Ender"];
            String Cidade = (string)rowcliente["Cidade"];
            String Cep = ((string)rowcliente["Cep"]).Replace(".", "").Replace("-", "");

            if (Global.ValidaDocumento(Cnpj) == false)
                erro += "Cliente " + Nome + " com Cpf ou Cnpj invalido.\n\n";
            if (End.Length < 8)
                erro += "Cliente " + Nome + " com endereço invalido.\n\n";
            if (Cidade.Length < 3)
                erro += "Cliente " + Nome + " com a cidade invalida.\n\n";
            if (Cep.Length != 8)
                erro += "Cliente " + Nome + " com o cep invalido.\n\n";
        }
        // All problems are shown in one warning, and emission is disabled for this form.
        if (erro.Length > 0)
        {
            BtEnviar.Enabled = false;
            Global.Aviso(erro);
        }
        // Picks the configuration for each slip: by client in single-slip mode, by sale otherwise,
        // and the default first row when neither matches.
        foreach (DataRow rowCliente in TbClientes.Rows)
        {
            int CodCliente = (int)rowCliente["Codigo"];

            DataRow? row;
            if (CbUnicoBoleto.Checked && TbInicialInfBoletos.AsEnumerable().Any(r => Convert.ToInt64(r["IdCliente"]) == Convert.ToInt64(CodCliente)))
                row = TbInicialInfBoletos.AsEnumerable().First(row => Convert.ToInt64(row["IdCliente"]) == Convert.ToInt64(CodCliente));
            else if (!CbUnicoBoleto.Checked && TbInicialInfBoletos.AsEnumerable().Any(r => Convert.ToInt64(r["IdVenda"]) == Convert.ToInt64(rowCliente["IdVenda"])))
                row = TbInicialInfBoletos.AsEnumerable().First(row => Convert.ToInt64(row["IdVenda"]) == Convert.ToInt64(rowCliente["IdVenda"]));
            else
                row = TbInicialInfBoletos.Rows[0];
            // The chosen source row is stamped with this client's code (and sale code) before
            // ImportRow copies it. Several slips can share the default row, and each gets its own
            // copy with its own identifiers.
            row["IdCliente"] = CodCliente;
            if (!CbUnicoBoleto.Checked) row["IdVenda"] = rowCliente["IdVenda"];
            TbInfBoletos.ImportRow(row);
        }
        // With no clients, the spinner keeps its designer range and Iniciando is left unchanged.
        if (TbClientes.Rows.Count == 0)
            return;
        // Moving to -1 first forces ValueChanged to fire again when Value is set to 1, even on a
        // reload where it was already 1. At -1 the handler computes index -2 and returns early.
        UpDownBoleto.Minimum = -1;
        UpDownBoleto.Value = -1;
        LbQntBoletos.Text = "DE " + TbClientes.Rows.Count.ToString();
        UpDownBoleto.Maximum = TbClientes.Rows.Count;
        // This assignment fires UpDownBoleto_ValueChanged for index 0 and fills the controls.
        // Iniciando is still true on the first load, so the edit handlers ignore the values being
        // set.
        UpDownBoleto.Value = 1;
        UpDownBoleto.Minimum = 1;
        Iniciando = false;
    }

    /// <summary>
    /// Emits one slip per TbClientes row. The slip number is read fresh for each one, the Titulo is
    /// built from the client row plus its settings row, and it is saved as JSON. The counter update
    /// and the inserts are then sent together. The form closes after the loop.
    /// </summary>
    private void EmitirBoletos()
    {
        string erro = "";
        foreach (DataRow rowCliente in TbClientes.Rows)
        {
            // Reads the counter on every pass, so each slip gets the value left by the previous
            // pass's update.
            DataTable info_boletos = MySql.ReadMySql($@"select NumBoleto from user_boletos where id = {ConfigCedente.Id}", 1);
            if (info_boletos.Rows.Count == 0)
            {
                Global.Aviso("Erro ao pegar o numero do boleto.");
                // Leaves the method without a summary. Slips already written in earlier passes
                // stay recorded.
                return;
            }
            int NumBoleto = (int)info_boletos.Rows[0]["NumBoleto"];

            //4- Montar o boleto
            string ApelidoCliente = (string)rowCliente["Apelido"];
            int CodCliente = (int)rowCliente["Codigo"];
            decimal DescPadrao = (decimal)rowCliente["DescPadrao"];
            decimal vlBoleto = (decimal)rowCliente["vlNota"];
            // In single-slip mode IdVenda holds the concatenated sale codes as a string; per sale
            // it is an int.
            string IdVenda = CbUnicoBoleto.Checked ? (string)rowCliente["IdVenda"] : $"{(int)rowCliente["IdVenda"]}";
            string NotaFiscal = (string)rowCliente["nNfe"];
            // '0' is what COALESCE gives when there is no authorized invoice, so it is cleared
            // here. Several invoices are joined with dashes: "101,102,101" becomes "101-102".
            if (NotaFiscal == "0") NotaFiscal = "";
            if (NotaFiscal.Contains(','))
                NotaFiscal = String.Join("-", NotaFiscal.Split(',').Distinct().ToArray());
            // DescPadrao is a percentage. Example: 200.00 with 5 gives 200 - (2 × 5) = 190.00,
            // which is then rounded to two decimals.
            if (DescPadrao > 0) vlBoleto -= ((vlBoleto / 100) * DescPadrao);
            vlBoleto = decimal.Round(vlBoleto, 2);

            DataRow? row;
            // Finds the settings row by the same key Iniciar stamped on it, so edits made through
            // the form are picked up here.
            if (CbUnicoBoleto.Checked && TbInfBoletos.AsEnumerable().Any(r => Convert.ToInt64(r["IdCliente"]) == Convert.ToInt64(CodCliente)))
                row = TbInfBoletos.AsEnumerable().First(row => Convert.ToInt64(row["IdCliente"]) == Convert.ToInt64(CodCliente));
            else if (!CbUnicoBoleto.Checked && TbInfBoletos.AsEnumerable().Any(r => Convert.ToInt64(r["IdVenda"]) == Convert.ToInt64(rowCliente["IdVenda"])))
                row = TbInfBoletos.AsEnumerable().First(row => Convert.ToInt64(row["IdVenda"]) == Convert.ToInt64(rowCliente["IdVenda"]));
            else
                row = TbInfBoletos.Rows[0];


            // Uses "NF" plus the number when there is exactly one invoice. With no invoice or
            // several (joined by dashes), "VE" plus the slip number is used. Example: slip 57 with
            // "101-102" gives "VE57".
            string SeuNumeroBase = NotaFiscal.Length > 0 && !NotaFiscal.Contains('-') ? "NF" + NotaFiscal : $"VE{NumBoleto}";
            var titulo = new Titulo
            {
                NossoNumero = NumBoleto.ToString(),
                NumeroDocumento = NumBoleto.ToString(),
                SeuNumero = SeuNumeroBase,
                Carteira = (string)row["Carteira"],
            };
            DateTime dataVenc = (DateTime)row["DtVenc"];
            titulo.LocalPagamento = "";
            titulo.ValorDocumento = vlBoleto;
            // The due date keeps only the date part of the computed DtVenc.
            titulo.Vencimento = new DateTime(dataVenc.Year, dataVenc.Month, dataVenc.Day);
            titulo.DataDocumento = DateTime.Now;
            titulo.DataProcessamento = DateTime.Now;
            titulo.DataDesconto = (DateTime?)row["DtDesc"];
            titulo.TipoDesconto = (TipoDesconto)row["TipoDesc"];
            titulo.ValorDesconto = (decimal)row["VlDesc"];
            // Interest, fine, protest and negativation are set on the Titulo only when their
            // amount or day count is positive. Otherwise those properties keep the Titulo
            // defaults.
            if ((decimal)row["VlMoraJuros"] > 0)
            {
                titulo.CodigoMoraJuros = (CodigoJuros)row["CodigoMoraJuros"];
                titulo.ValorMoraJuros = (decimal)row["VlMoraJuros"];
                titulo.DataMoraJuros = ((DateTime)row["DtMoraJuros"]).Date;
            }
            if ((decimal)row["PercMulta"] > 0)
            {
                titulo.DataMulta = (DateTime)row["DtMulta"];
                titulo.MultaValorFixo = (bool)row["MultaValorFixo"];
                titulo.PercentualMulta = (decimal)row["PercMulta"];
            }
            if ((int)row["DiasDeProtesto"] > 0)
            {
                titulo.DiasDeProtesto = (int)row["DiasDeProtesto"];
                titulo.DataProtesto = (DateTime)row["DtProtesto"];
                titulo.TipoDiasProtesto = (TipoDiasIntrucao)row["TipoDiasProtesto"];
            }
            if ((int)row["DiasDeNegativacao"] > 0)
            {
                titulo.DiasDeNegativacao = (int)row["DiasDeNegativacao"];
                titulo.DataNegativacao = (DateTime)row["DtNegativacao"];
                titulo.CodigoNegativacao = (CodigoNegativacao)row["CodigoNegativacao"];
                titulo.TipoDiasNegativacao = (TipoDiasIntrucao)row["TipoDiasNegativacao"];
            }
            titulo.Especie = "DM";
            titulo.EspecieMod = "R$";


            //5- Pessoas
            string Cnpj = ((string)rowCliente["Cpf"]).Replace(".", "").Replace("/", "").Replace("-", "");
            titulo.Pagador.Nome = (string)rowCliente["Nome"];
            titulo.Pagador.CNPJCPF = Cnpj;
            titulo.Pagador.Logradouro = (string)rowCliente["Ender"];
            titulo.Pagador.Complemento = (string)rowCliente["Compl"];
            titulo.Pagador.Numero = (string)rowCliente["Numero"];
            titulo.Pagador.Bairro = (string)rowCliente["Bairro"];
            titulo.Pagador.Cidade = (string)rowCliente["Cidade"];
            titulo.Pagador.UF = (string)rowCliente["estado"];
            titulo.Pagador.CEP = (string)rowCliente["Cep"];
            titulo.Pagador.Email = (string)rowCliente["Email"];

            // The first message line always carries the client's trade name.
            titulo.Mensagem.Add("Nome Fant: " + (string)rowCliente["Apelido"]);
            titulo.Mensagem.Add((string)row["Msg2"]);
            titulo.Informativo.Add("Informativo Boleto");
            titulo.Detalhamento.Add("Detalhamento de Fatura 1");
            titulo.Instrucao1 = "10";
            titulo.Instrucao2 = "11";

            JurosMulta.Normalizar(titulo);

            titulo.TipoImpressao = TipoImpressao.tipNormal;
            titulo.CarteiraEnvio = CarteiraEnvio.tceCedente;

            // JSON files are written under a BoletosIni folder inside the emitter's configured
            // path, which is created if missing. They are named after the document number, so
            // reusing a number overwrites the earlier file.
            string pathFolder = Path.Combine(ConfigCedente.Webservice.PathArquivoIni, "BoletosIni");
            if (!Directory.Exists(pathFolder))
                Directory.CreateDirectory(pathFolder);
            string pathIni = Path.Combine(pathFolder, $"Boleto{titulo.NumeroDocumento}.txt");

            File.WriteAllText(pathIni, JsonConvert.SerializeObject(titulo));

            // A missing or empty file adds a message and skips the database writes. The counter
            // does not advance, so the next client reuses this number.
            if (!File.Exists(pathIni) || new FileInfo(pathIni).Length == 0)
                erro += $"O boleto do cliente {ApelidoCliente} não foi criado, por favor verifique o arquivo em {pathIni}.\n\n";
            else
            {
                // Replaces a comma decimal separator with a dot for SQL. Example: "190,50" becomes
                // "190.50".
                string ValorFormatado = vlBoleto.ToString().Replace(',', '.');

                string sqlInsert = $"Insert into Boletos(Cliente,NumBoleto,SeuNumero,CaminhoTitulo,VlBoleto,Venc,IdCliente,IdVenda,NotaFiscal,IdEmissor)value" +
                    $"('{MySqlConnector.MySqlHelper.EscapeString(ApelidoCliente)}',{NumBoleto},'{MySqlConnector.MySqlHelper.EscapeString(titulo.SeuNumero)}','{MySqlConnector.MySqlHelper.EscapeString(pathIni.Replace("\\", "/"))}',{ValorFormatado},'{dataVenc:yyyy-MM-dd}'," +
                    $"{CodCliente},'{MySqlConnector.MySqlHelper.EscapeString(IdVenda)}','{MySqlConnector.MySqlHelper.EscapeString(NotaFiscal)}',{ConfigCedente.Id});";

                // Each client's contact JSON with Boleto set adds a scheduled-send row keyed by
                // the slip number. Empty contact strings are skipped.
                var TbContatos = MySql.ReadMySql($"SELECT contato FROM ContatosClientesAuto where IdCliente = {CodCliente}", 1);
                foreach (DataRow rowContato in TbContatos.Rows)
                {
                    string strJson = (string)rowContato["Contato"];
                    if (strJson.Length == 0) continue;
                    ViewContatoCliente ContatosCliente = System.Text.Json.JsonSerializer.Deserialize<ViewContatoCliente>(strJson) ?? new ViewContatoCliente();

                    if (ContatosCliente.Boleto)
                    {
                        string JsonModelo = System.Text.Json.JsonSerializer.Serialize(new ViewEnvioProgramado
                        {
                            Danf = false,
                            Boleto = true,
                            Xml = false,
                            WhatsApp = new ViewTipoEnvio { Contato = ContatosCliente.WhatsApp },
                            Email = new ViewTipoEnvio { Contato = ContatosCliente.Email },
                        });
                        sqlInsert += $"insert into EnviosProgramados(IdEnvio,Tipo,Contato,Status)value" +
                          $"('{NumBoleto}','boleto','{MySqlConnector.MySqlHelper.EscapeString(JsonModelo)}',false);";
                    }
                }
                // The counter increment and every insert go out in one call. If that call fails,
                // the method returns without the summary message and the form stays open.
                if (!MySql.WriteMySql($"update user_boletos set NumBoleto = {Convert.ToInt32(NumBoleto) + 1} where id = {ConfigCedente.Id};" + sqlInsert, 1)) return;
            }
        }
        // A single summary is shown either way, and the form then closes.
        if (erro.Length > 0)
            Global.Aviso("Alguns boletos não foram criados, por favor verifique:\n\n" + erro);
        else
            MessageBox.Show("Todos os boletos foram criados com sucesso, agora só ir em Relatorios Boletos e registra-los.", "Tudo certo por aqui",
            MessageBoxButtons.OK, MessageBoxIcon.Information);
        Close();
    }

    /// <summary>
    /// Shows the slip at the spinner position. It fills the header labels and every settings
    /// control from the matching TbInfBoletos row.
    /// </summary>
    private void UpDownBoleto_ValueChanged(object sender, EventArgs e)
    {
        int Index = (int)UpDownBoleto.Value - 1;
        // Negative positions happen only during the priming step in Iniciar.
        if (Index < 0) return;
        int CodCliente = (int)TbClientes.Rows[Index]["Codigo"];
        decimal valor = (decimal)TbClientes.Rows[Index]["VlNota"];
        decimal DescPadrao = (decimal)TbClientes.Rows[Index]["DescPadrao"];
        // The displayed value uses the same percentage discount as emission but is not rounded
        // before formatting. Example: 150 with 3 gives 145.50.
        if (DescPadrao > 0) valor -= ((valor / 100) * DescPadrao);

        LbCliente.Text = "CLIENTE: " + (string)TbClientes.Rows[Index]["Apelido"];
        LbBairro.Text = "BAIRRO: " + (string)TbClientes.Rows[Index]["bairro"];

        DataRow? row;
        // Uses the same lookup as Iniciar and EmitirBoletos, so the shown row is the one that will
        // be emitted.
        if (CbUnicoBoleto.Checked && TbInfBoletos.AsEnumerable().Any(r => Convert.ToInt64(r["IdCliente"]) == Convert.ToInt64(CodCliente)))
            row = TbInfBoletos.AsEnumerable().First(row => Convert.ToInt64(row["IdCliente"]) == Convert.ToInt64(CodCliente));
        else if (!CbUnicoBoleto.Checked && TbInfBoletos.AsEnumerable().Any(r => Convert.ToInt64(r["IdVenda"]) == Convert.ToInt64(TbClientes.Rows[Index]["IdVenda"])))
            row = TbInfBoletos.AsEnumerable().First(row => Convert.ToInt64(row["IdVenda"]) == Convert.ToInt64(TbClientes.Rows[Index]["IdVenda"]));
        else
            row = TbInfBoletos.Rows[0];

        //Vencimento
        DataVenc.Value = (DateTime)row["DtVenc"];
        // Setting these controls fires their change handlers. Once Iniciando is false, those
        // handlers write the same values back into the row.
        TxtVlBoleto.Text = string.Format("{0:0.00}", valor);

        //Desconto
        TxtVlDesc.Text = row["VlDesc"].ToString();
        DataDescVenc.Value = (DateTime)row["DtDesc"];

        // Stored columns are cast to the enum types so the combo, bound to Enum.GetValues, can
        // match the item.
        CmbTpDesc.SelectedItem = (TipoDesconto)(int)row["TipoDesc"];

        //Juros
        TxtVlMoraJuros.Text = row["VlMoraJuros"].ToString();
        CmbCodMoraJuros.SelectedItem = (CodigoJuros)(int)row["CodigoMoraJuros"];
        DataMoraJuros.Value = (DateTime)row["DtMoraJuros"];
        //Protesto
        TxtProtestoDias.Text = row["DiasDeProtesto"].ToString();
        DataProtesto.Value = (DateTime)row["DtProtesto"];

        CmbTpDiasProtesto.SelectedItem = (TipoDiasIntrucao)row["TipoDiasProtesto"];

        //Multa
        TxtPercMulta.Text = row["PercMulta"].ToString();
        DataMulta.Value = (DateTime)row["DtMulta"];
        CbMultaVlFixo.Checked = (bool)row["MultaValorFixo"];

        //Negativação
        TxtDiasNegativaçao.Text = row["DiasDeNegativacao"].ToString();
        DataNegativaçao.Value = (DateTime)row["DtNegativacao"];
        CmbCodNegativaçao.SelectedItem = (CodigoNegativacao)row["CodigoNegativacao"];
        CmbTpDiasNegativaçao.SelectedItem = (TipoDiasIntrucao)row["TipoDiasNegativacao"];


        //Mensagens
        TxtMsg1.Text = row["Msg1"].ToString();
        TxtMsg2.Text = row["Msg2"].ToString();
    }

    private void BtEnviar_Click(object sender, EventArgs e)
    {
        EmitirBoletos();
    }

    private void BtSair_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Toggles the settings panel and resizes the form to match. The designer coordinates are
    /// scaled by the current font scale factor, and the form is re-centred on the working area of
    /// its screen.
    /// </summary>
    private void BtPanelPrincipal_Click(object sender, EventArgs e)
    {
        PanelPrincipal.Visible = !PanelPrincipal.Visible;
        // Pegando o tamanho da tela
        Rectangle screen = Screen.FromControl(this).WorkingArea;
        int ScreenWidth = screen.Width;
        int ScreenHeight = screen.Height;

        // Pegando escala
        float scale = IsHandleCreated ? CurrentAutoScaleDimensions.Width / 9f : 1f;
        // The designer layout assumes an auto-scale width of 9. Example: at a measured 13.5 the
        // scale is 1.5, so E(894) = 1341.
        int E(int n) => (int)Math.Round(n * scale);
        // Redimencionando Form e Controles
        if (PanelPrincipal.Visible)
        {
            Size = new Size(E(903), E(763));
            PanelBorda.Size = new Size(E(894), E(753));
            BtEnviar.Location = new Point(E(512), E(680));
            BtSair.Location = new Point(E(135), E(680));
        }
        else
        {
            Size = new Size(E(903), E(237));
            StartPosition = FormStartPosition.CenterScreen;
            PanelBorda.Size = new Size(E(894), E(227));
            BtEnviar.Location = new Point(E(512), E(144));
            BtSair.Location = new Point(E(135), E(144));
        }
        // Centring adds the working-area offset, so it works when the form sits on a screen that
        // does not start at the origin.
        Location = new Point(screen.Left + (ScreenWidth / 2) - (Width / 2), screen.Top + (ScreenHeight / 2) - (Height / 2));


    }

    /// <summary>
    /// Each combo, date and checkbox handler writes into the TbInfBoletos row at the spinner
    /// position. They skip while Iniciando is true.
    /// </summary>
    private void CmbTpDesc_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (Iniciando) return;
        // A selected item that is not a TipoDesconto is stored as null by the as cast.
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["TipoDesc"] = CmbTpDesc.SelectedItem as TipoDesconto?;
    }

    private void CmbTpDiasProtesto_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (Iniciando) return;
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["TipoDiasProtesto"] = CmbTpDiasProtesto.SelectedItem as TipoDiasIntrucao?;
    }

    private void CmbCodNegativaçao_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (Iniciando) return;
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["CodigoNegativacao"] = CmbCodNegativaçao.SelectedItem as CodigoNegativacao?;
    }

    private void CmbCodMoraJuros_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (Iniciando) return;
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["CodigoMoraJuros"] = CmbCodMoraJuros.SelectedItem as CodigoJuros?;
    }

    private void CmbTpDiasNegativaçao_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (Iniciando) return;
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["TipoDiasNegativacao"] = CmbTpDiasNegativaçao.SelectedItem as TipoDiasIntrucao?;
    }
    /// <summary>
    /// Each date handler stores the full picker value, time included. Emission later truncates only
    /// the due date and the interest date.
    /// </summary>
    private void DataDescVenc_ValueChanged(object sender, EventArgs e)
    {
        if (Iniciando) return;
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["DtDesc"] = DataDescVenc.Value;
    }
    private void DataMoraJuros_ValueChanged(object sender, EventArgs e)
    {
        if (Iniciando) return;
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["DtMoraJuros"] = DataMoraJuros.Value;
    }
    private void DataVenc_ValueChanged(object sender, EventArgs e)
    {
        if (Iniciando) return;
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["DtVenc"] = DataVenc.Value;
    }
    private void DataProtesto_ValueChanged(object sender, EventArgs e)
    {
        if (Iniciando) return;
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["DtProtesto"] = DataProtesto.Value;
    }
    private void DataMulta_ValueChanged(object sender, EventArgs e)
    {
        if (Iniciando) return;
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["DtMulta"] = DataMulta.Value;
    }
    private void DataNegativaçao_ValueChanged(object sender, EventArgs e)
    {
        if (Iniciando) return;
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["DtNegativacao"] = DataNegativaçao.Value;
    }
    private void CbMultaVlFixo_CheckedChanged(object sender, EventArgs e)
    {
        if (Iniciando) return;
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["MultaValorFixo"] = CbMultaVlFixo.Checked;
    }

    /// <summary>
    /// The Leave handlers have no Iniciando check; they run whenever focus leaves the box.
    /// </summary>
    private void TxtVlDesc_Leave(object? sender, EventArgs e)
    {
        TextBox txt = (TextBox)sender;
        // Text that Global.E_numero rejects is replaced by the placeholder "0,00". The text is
        // then reformatted to two decimals in the current culture, and the parsed decimal is
        // stored in the current row.
        if (!Global.E_numero(txt.Text)) txt.Text = txt.PlaceholderText;
        txt.Text = string.Format("{0:0.00}", Convert.ToDecimal(txt.Text));
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["VlDesc"] = Convert.ToDecimal(txt.Text);
    }
    private void TxtVlMoraJuros_Leave(object? sender, EventArgs e)
    {
        TextBox txt = (TextBox)sender;
        if (!Global.E_numero(txt.Text)) txt.Text = txt.PlaceholderText;
        txt.Text = string.Format("{0:0.00}", Convert.ToDecimal(txt.Text));
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["VlMoraJuros"] = Convert.ToDecimal(txt.Text);
    }
    private void TxtPercMulta_Leave(object? sender, EventArgs e)
    {
        TextBox txt = (TextBox)sender;
        if (!Global.E_numero(txt.Text)) txt.Text = txt.PlaceholderText;
        txt.Text = string.Format("{0:0.00}", Convert.ToDecimal(txt.Text));
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["PercMulta"] = Convert.ToDecimal(txt.Text);
    }
    private void TxtDiasNegativaçao_Leave(object? sender, EventArgs e)
    {
        TextBox txt = (TextBox)sender;
        if (!Global.E_numero(txt.Text)) txt.Text = txt.PlaceholderText;
        // Day counts are formatted with no decimals, so the number is rounded to whole days before
        // it is stored.
        txt.Text = string.Format("{0:0}", Convert.ToDecimal(txt.Text));
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["DiasDeNegativacao"] = Convert.ToDecimal(txt.Text);
    }
    private void TxtProtestoDias_Leave(object? sender, EventArgs e)
    {
        TextBox txt = (TextBox)sender;
        if (!Global.E_numero(txt.Text)) txt.Text = txt.PlaceholderText;
        txt.Text = string.Format("{0:0}", Convert.ToDecimal(txt.Text));
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["DiasDeProtesto"] = Convert.ToDecimal(txt.Text);
    }
    /// <summary>
    /// The text is stored as typed; CharacterCasing already upper-cases it.
    /// </summary>
    private void TxtMsg1_Leave(object? sender, EventArgs e)
    {
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["Msg1"] = TxtMsg1.Text;
    }

    private void TxtMsg2_Leave(object? sender, EventArgs e)
    {
        TbInfBoletos.Rows[(int)UpDownBoleto.Value - 1]["Msg2"] = TxtMsg2.Text;
    }

    private void PanelBorda_Paint(object sender, PaintEventArgs e)
    {

    }
}
