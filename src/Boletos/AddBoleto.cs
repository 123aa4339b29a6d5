/*
 * Collects payer and charge data for one bank slip in a Titulo, then either rewrites an existing
 * slip or creates a new one in the database. The constructor picks the mode: a client code starts
 * from configBoletoCliente defaults and the clientes row, and a file path starts from the Titulo
 * stored in that JSON file. Load binds the enum combos and the UF list, runs the loader for the
 * chosen mode, and then reads ConfigCedente, which only the new-slip branch of BtEnviar_Click uses
 * for its counter row and output folder. BtEnviar_Click validates the form, copies every control
 * into Titulo, writes the JSON file and SQL, and sets Editou on success. Typing a city fills a
 * suggestion grid from a text file, and BloquearText stops text set by code from starting a new
 * search.
 */
using ACBrLib.Boleto;
using BrinoNor.Boletos.Bancos;
using BrinoNor.Cliente;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static BrinoNor.Global;

namespace BrinoNor.Boletos
{
    public class AddBoleto : Form
    {
        /// <summary>
        /// The slip being built. In file mode it is the deserialized object, so values with no
        /// control on the form, such as NossoNumero and SeuNumero, keep what the file held.
        /// </summary>
        private readonly Titulo Titulo;
        /// <summary>
        /// Set to true while a picked city is written into TxtCidade, so TxtCidade_TextChanged
        /// returns early instead of searching again.
        /// </summary>
        private bool BloquearText;
        /// <summary>
        /// Set to true only after the database write returns true, just before Close, so the caller
        /// can tell whether anything was saved.
        /// </summary>
        public bool Editou;
        /// <summary>
        /// -1 means no client: Load calls IniciarCliente only when this is 0 or more. The new-slip
        /// branch writes it to Boletos.IdCliente and uses it to look up ContatosClientesAuto.
        /// </summary>
        private readonly int CodCliente = -1;
        /// <summary>
        /// An empty path means a new slip. Any other value selects edit mode in both Load and
        /// BtEnviar_Click.
        /// </summary>
        private readonly string PathArquivoIni = "";
        /// <summary>
        /// No control shows this value. It is loaded from configBoletoCliente or from the file's
        /// Titulo and copied back into Titulo on send.
        /// </summary>
        private string Carteira = "";
        /// <summary>
        /// Replaced in Load. Its Id selects the user_boletos counter row and the IdEmissor column,
        /// and Webservice.PathArquivoIni is the base folder for new JSON files.
        /// </summary>
        private ConfigCedenteBoleto ConfigCedente = new ConfigCedenteBoleto();

        /// <summary>
        /// New-slip mode: Titulo starts empty and PathArquivoIni stays empty, so Load fills the
        /// form through IniciarCliente.
        /// </summary>
        public AddBoleto(int _CodCliente)
        {
            InitializeComponent();
            EstilizarJanela();
            Titulo = new Titulo();
            CodCliente = _CodCliente;
        }
        /// <summary>
        /// Edit mode: reads the whole file as JSON. A null result gives an empty Titulo, and a
        /// missing file makes File.ReadAllText throw here.
        /// </summary>
        public AddBoleto(string _PathArquivoIni)
        {
            InitializeComponent();
            EstilizarJanela();
            PathArquivoIni = _PathArquivoIni;
            Titulo = JsonConvert.DeserializeObject<Titulo>(File.ReadAllText(PathArquivoIni)) ?? new();
        }

        /// <summary>
        /// The combos get their enum data sources and CbUf gets its items before either loader
        /// runs, so the loaders' SelectedItem assignments find matching entries.
        /// </summary>
        private void AddBoleto_Load(object sender, EventArgs e)
        {
            CmbTpDesc.DataSource = Enum.GetValues(typeof(TipoDesconto));
            CmbTpDiasProtesto.DataSource = Enum.GetValues(typeof(TipoDiasIntrucao));
            CmbTpDiasNegativaçao.DataSource = Enum.GetValues(typeof(TipoDiasIntrucao));
            CmbCodNegativaçao.DataSource = Enum.GetValues(typeof(CodigoNegativacao));
            CmbCodMoraJuros.DataSource = Enum.GetValues(typeof(CodigoJuros));
            JurosMulta.FormatarCombo(CmbCodMoraJuros);
            CbUf.Items.AddRange(ListUf.Select(x => x.Nome).ToArray());
            // Each constructor sets only one of the two fields, so at most one loader runs for a
            // given form.
            if (PathArquivoIni.Length > 0)
            {
                IniciarArquivoIni();
            }
            if (CodCliente >= 0)
            {
                IniciarCliente();
            }
            // A null result from GetConfigCendente is replaced by an empty config, so later reads
            // of Id and Webservice start from its default values.
            ConfigCedente = Boletos.GetConfigCendente(-1) ?? new();
        }
        /// <summary>
        /// Doubles backslashes and single quotes so the text can sit inside a single-quoted SQL
        /// literal. For example O'BRIEN becomes O''BRIEN and C:\A becomes C:\\A.
        /// </summary>
        private static string EscaparSql(string Texto)
        {
            return Texto.Replace("\\", "\\\\").Replace("'", "''");
        }
        /// <summary>
        /// The checks run in order, and the first one that fails shows a warning and returns before
        /// Titulo is touched. Past the checks, edit mode saves to the existing file and row, and
        /// new mode numbers the slip and inserts it.
        /// </summary>
        private void BtEnviar_Click(object sender, EventArgs e)
        {
            if (!ValidaDocumento(TxtCpf.Text))
            {
                Aviso("Cpf ou Cnpj invalido.");
                return;
            }
            if (TxtNome.Text.Length < 4)
            {
                Aviso("O campo Nome deve conter pelo menos 4 caracteres.");
                return;
            }
            if (TxtCidade.Text.Length < 4)
            {
                Aviso("O campo Cidade deve conter pelo menos 4 caracteres.");
                return;
            }
            if (TxtEnder.Text.Length < 4)
            {
                Aviso("O campo Endereço deve conter pelo menos 4 caracteres.");
                return;
            }
            // E_numero short-circuits the test, so text that isn't a number never reaches
            // Convert.ToDecimal.
            if (!E_numero(TxtVlBoleto.Text) || Convert.ToDecimal(TxtVlBoleto.Text) <= 0)
            {
                Aviso("O Valor Boleto deve ser maior que R$ 0,00");
                return;
            }
            // MaskCompleted is true only when every required digit of 00000-000 is filled, which
            // means 8 digits.
            if (!TxtCep.MaskCompleted)
            {
                Aviso("O campo Cep deve ser ser prenchido.");
                return;
            }
            DateTime DataVencimento = DataVenc.Value;

            Titulo.Carteira = Carteira;
            Titulo.ValorDocumento = Convert.ToDecimal(TxtVlBoleto.Text);
            // Rebuilt from year, month and day so the picker's time of day is dropped.
            // DataDesconto below keeps the picker's full value.
            Titulo.Vencimento = new DateTime(DataVencimento.Year, DataVencimento.Month, DataVencimento.Day);
            Titulo.DataDocumento = DateTime.Now;
            Titulo.DataProcessamento = DateTime.Now;

            Titulo.DataDesconto = DataDescVenc.Value;
            // A null SelectedItem falls back to the named default. The protest, negativation and
            // interest combos do the same below.
            Titulo.TipoDesconto = (TipoDesconto)(CmbTpDesc.SelectedItem ?? TipoDesconto.tdNaoConcederDesconto);
            // Unlike the multa field, this converts with no fallback and depends on the text being
            // numeric. TxtVl_Leave resets non-numeric text when the box loses focus.
            Titulo.ValorDesconto = Convert.ToDecimal(TxtVlDesc.Text);

            Titulo.CodigoMoraJuros = (CodigoJuros)(CmbCodMoraJuros.SelectedItem ?? CodigoJuros.Taxa_Mensal);
            Titulo.ValorMoraJuros = Convert.ToDecimal(TxtVlMoraJuros.Text);
            Titulo.DataMoraJuros = new DateTime(DataMoraJuros.Value.Year, DataMoraJuros.Value.Month, DataMoraJuros.Value.Day);

            // Text that doesn't parse gives 0 instead of throwing.
            Titulo.PercentualMulta = Tela.TryDec(TxtPercMulta.Text, out decimal Multa) ? Multa : 0;
            Titulo.MultaValorFixo = CbMultaVlFixo.Checked;
            Titulo.DataMulta = DataMulta.Value.Date;

            // Days that don't parse become 0, and so do the negativation days below.
            Titulo.DiasDeProtesto = int.TryParse(TxtProtestoDias.Text, out int DiasProtesto) ? DiasProtesto : 0;
            Titulo.DataProtesto = DataProtesto.Value;
            Titulo.TipoDiasProtesto = (TipoDiasIntrucao)(CmbTpDiasProtesto.SelectedItem ?? TipoDiasIntrucao.diUteis);

            Titulo.DiasDeNegativacao = int.TryParse(TxtDiasNegativaçao.Text, out int DiasNegativacao) ? DiasNegativacao : 0;
            Titulo.DataNegativacao = DataNegativaçao.Value;
            // With nothing selected, the current value on Titulo is kept, which is the file's
            // value in edit mode.
            Titulo.CodigoNegativacao = (CodigoNegativacao)(CmbCodNegativaçao.SelectedItem ?? Titulo.CodigoNegativacao);
            Titulo.TipoDiasNegativacao = (TipoDiasIntrucao)(CmbTpDiasNegativaçao.SelectedItem ?? TipoDiasIntrucao.diUteis);

            Titulo.Especie = "DM";
            Titulo.EspecieMod = "R$";

            // Removes the mask punctuation. For example 123.456.789-09 becomes 12345678909.
            string doc = TxtCpf.Text.Replace(".", "").Replace("/", "").Replace("-", "");
            Titulo.Pagador.Nome = TxtNome.Text;
            Titulo.Pagador.CNPJCPF = doc;
            Titulo.Pagador.Logradouro = TxtEnder.Text;
            Titulo.Pagador.Numero = TxtNumero.Text;
            Titulo.Pagador.Bairro = TxtBairro.Text;
            Titulo.Pagador.Complemento = TxtCompl.Text;
            Titulo.Pagador.Cidade = TxtCidade.Text;
            Titulo.Pagador.UF = CbUf.Text;
            Titulo.Pagador.CEP = TxtCep.Text;
            Titulo.Pagador.Email = TxtEmail.Text;

            // These fixed texts and instruction codes are set on every send, whatever the mode.
            Titulo.Informativo.Add("Informativo Boleto");
            Titulo.Detalhamento.Add("Detalhamento de Fatura 1");
            Titulo.Instrucao1 = "10";
            Titulo.Instrucao2 = "11";
            // Runs after every interest and fine field has been copied, so it sees the final
            // values.
            JurosMulta.Normalizar(Titulo);

            Titulo.TipoImpressao = TipoImpressao.tipNormal;
            Titulo.CarteiraEnvio = CarteiraEnvio.tceCedente;
            // Edit mode overwrites the JSON file, then updates the Boletos row whose seuNumero
            // matches. Editou is set and the form closes only when the write returns true,
            // otherwise the form stays open.
            if (PathArquivoIni.Length > 0)
            {
                File.WriteAllText(PathArquivoIni, JsonConvert.SerializeObject(Titulo));
                // The decimal's comma is swapped for a dot for SQL, so 150,75 is written as
                // 150.75. The due date is written as yyyy-MM-dd.
                if (MySql.WriteMySql($"update Boletos set Cliente = '{EscaparSql(TxtNome.Text)}'," +
                    $"VlBoleto = {Titulo.ValorDocumento.ToString().Replace(',', '.')}," +
                    $"Venc = '{DataVencimento:yyyy-MM-dd}' where seuNumero = '{EscaparSql(Titulo.SeuNumero ?? "")}'", 1))
                {
                    Editou = true;
                    Close();
                }
            }
            else
            {
                // New mode: the next slip number is read from the user_boletos row of the current
                // cedente. With no row, nothing is written.
                DataTable LNumBol = MySql.ReadMySql($"select NumBoleto from user_boletos where id = {ConfigCedente.Id}", 1);
                if (LNumBol.Rows.Count == 0)
                {
                    Aviso("Erro ao pegar o numero do boleto.");
                    return;
                }
                // Pads to at least 5 digits: 42 becomes 00042. A number of 123456 keeps all 6
                // digits.
                string NumBoleto = ((int)LNumBol.Rows[0]["NumBoleto"]).ToString().PadLeft(5, '0');

                // The same padded number becomes NumeroDocumento, and with a VE prefix (VE00042)
                // it becomes NossoNumero and SeuNumero.
                Titulo.NumeroDocumento = NumBoleto;
                Titulo.NossoNumero = "VE" + NumBoleto;
                Titulo.SeuNumero = "VE" + NumBoleto;

                // The BoletosIni folder under the cedente's base path is created on first use.
                string BoletoPath = Path.Combine(ConfigCedente.Webservice.PathArquivoIni, "BoletosIni");
                if (!Directory.Exists(BoletoPath))
                {
                    Directory.CreateDirectory(BoletoPath);
                }
                // The file is named after the padded number, for example Boleto00042.txt, and is
                // written before any SQL runs.
                string PathTitulo = Path.Combine(BoletoPath, $"Boleto{NumBoleto}.txt");
                File.WriteAllText(PathTitulo, JsonConvert.SerializeObject(Titulo));

                // Uses the box text with its comma turned into a dot: 150,75 becomes 150.75.
                string Valor = TxtVlBoleto.Text.Replace(',', '.');
                // Comandos collects statements, each ending in a semicolon, so the counter update
                // and all inserts go out in one WriteMySql call. The path is stored with forward
                // slashes.
                string Comandos = $"Insert into Boletos(Cliente,NumBoleto,SeuNumero,CaminhoTitulo,VlBoleto,Venc,IdCliente,IdEmissor)value" +
                    $"('{EscaparSql(TxtNome.Text)}','{NumBoleto}','{EscaparSql(Titulo.SeuNumero ?? "")}','{EscaparSql(PathTitulo.Replace("\\", "/"))}',{Valor},'{DataVencimento:yyyy-MM-dd}',{CodCliente},{ConfigCedente.Id});";
                // Adds one EnviosProgramados insert for each of the client's contacts that has
                // Boleto set.
                foreach (DataRow Rcon in MySql.ReadMySql($"SELECT contato FROM ContatosClientesAuto where IdCliente = {CodCliente}", 1).Rows)
                {
                    // Selected as contato but read as Contato. DataRow name lookup falls back to a
                    // case-insensitive match, so this finds the column.
                    string JsonContato = (string)Rcon["Contato"];
                    // Empty JSON is skipped before deserializing.
                    if (JsonContato.Length > 0)
                    {
                        var Contato = System.Text.Json.JsonSerializer.Deserialize<ViewContatoCliente>(JsonContato) ?? new();
                        if (Contato.Boleto)
                        {
                            // The scheduled-send payload marks only the slip and carries the
                            // contact's WhatsApp and e-mail values.
                            string EnvioProgramado = System.Text.Json.JsonSerializer.Serialize(new ViewEnvioProgramado() { Danf = false, Boleto = true, Xml = false, WhatsApp = new() { Contato = Contato.WhatsApp }, Email = new() { Contato = Contato.Email } });
                            Comandos += $"insert into EnviosProgramados(IdEnvio,Tipo,Contato,Status)value" +
                                $"('{NumBoleto}','boleto','{EscaparSql(EnvioProgramado)}',false);";
                        }
                    }
                }

                // The counter update is put in front of the other statements. For 00042 it stores
                // 43, so the next slip gets 00043.
                if (MySql.WriteMySql($"update user_boletos set NumBoleto = {(Convert.ToInt32(NumBoleto)) + 1} where id = {ConfigCedente.Id};" + Comandos, 1))
                {
                    Editou = true;
                    Close();
                }
            }
        }

        /// <summary>
        /// Selects the default config row (IdCliente = 0) and the client's own row. The query
        /// computes each date as now plus that row's Prazo days, so PrazoVenc 30 gives a due date
        /// 30 days ahead. With two rows the second is used, otherwise the first.
        /// </summary>
        private void IniciarCliente()
        {
            string SqlCli = "select codigo,nome,ender,compl,bairro,cidade,cpf," +
                $"estado,cep,numero,email,compl from clientes where codigo = {CodCliente}";
            DataTable LConfigBoleto = MySql.ReadMySql("select Id,IdCliente,TipoDesc,VlDesc,CodigoMoraJuros,VlMoraJuros,PercMulta,MultaValorFixo,DiasDeProtesto,TipoDiasProtesto," +
                "DiasDeNegativacao,Aceite,CodigoNegativacao,TipoDiasNegativacao,Msg1,Msg2,Carteira,adddate(now(), interval PrazoVenc day) as 'DtVenc',adddate(now(), interval PrazoDesc day) as 'DtDesc'," +
                $"adddate(now(), interval PrazoMulta day) as 'DtMulta',adddate(now(), interval PrazoMoraJuros day) as 'DtMoraJuros',adddate(now(), interval PrazoProtesto day) as 'DtProtesto'," +
                $"adddate(now(), interval PrazoNegativacao day) as 'DtNegativacao' from configBoletoCliente where IdCliente = 0 or IdCliente = {CodCliente}", 1);
            // Copies the chosen row into a new table with the same columns, and the fields are
            // read from that copy.
            DataTable DtConfig = new();
            foreach (DataColumn Rc in LConfigBoleto.Columns)
            {
                DtConfig.Columns.Add(Rc.ColumnName, Rc.DataType);
            }
            if (LConfigBoleto.Rows.Count == 2)
            {
                DtConfig.ImportRow(LConfigBoleto.Rows[1]);
            }
            else
            {
                DtConfig.ImportRow(LConfigBoleto.Rows[0]);
            }
            DataRow Ro = DtConfig.Rows[0];
            Carteira = (string)Ro["Carteira"];
            DataVenc.Value = (DateTime)Ro["DtVenc"];
            TxtVlDesc.Text = Ro["VlDesc"].ToString();
            DataDescVenc.Value = (DateTime)Ro["DtDesc"];
            // These casts expect the column to hold an int that matches the enum's numeric values.
            CmbTpDesc.SelectedItem = (TipoDesconto)(int)Ro["TipoDesc"];

            TxtVlMoraJuros.Text = Ro["VlMoraJuros"].ToString();
            CmbCodMoraJuros.SelectedItem = (CodigoJuros)(int)Ro["CodigoMoraJuros"];
            DataMoraJuros.Value = (DateTime)Ro["DtMoraJuros"];

            TxtProtestoDias.Text = Ro["DiasDeProtesto"].ToString();
            DataProtesto.Value = (DateTime)Ro["DtProtesto"];
            CmbTpDiasProtesto.SelectedItem = (TipoDiasIntrucao)Ro["TipoDiasProtesto"];

            TxtPercMulta.Text = Ro["PercMulta"].ToString();
            DataMulta.Value = (DateTime)Ro["DtMulta"];
            CbMultaVlFixo.Checked = (bool)Ro["MultaValorFixo"];

            TxtDiasNegativaçao.Text = Ro["DiasDeNegativacao"].ToString();
            DataNegativaçao.Value = (DateTime)Ro["DtNegativacao"];
            CmbCodNegativaçao.SelectedItem = (CodigoNegativacao)Ro["CodigoNegativacao"];
            CmbTpDiasNegativaçao.SelectedItem = (TipoDiasIntrucao)Ro["TipoDiasNegativacao"];

            // The client's address is applied only for a code above 0, so code 0 loads the default
            // settings with blank payer fields.
            DataTable LConfigCliente = MySql.ReadMySql(SqlCli, 1);
            if (CodCliente > 0 && LConfigCliente.Rows.Count > 0)
            {
                // Eleven digits once dots and the hyphen are removed means a CPF. Setting Checked
                // fires CbPessoaFisica_CheckedChanged, which clears TxtCpf and swaps its mask, so
                // TxtCpf must be filled after this line.
                CbPessoaFisica.Checked = ((string)LConfigCliente.Rows[0]["Cpf"]).Replace(".", "").Replace("-", "").Length == 11;
                TxtNome.Text = (string)LConfigCliente.Rows[0]["Nome"];
                TxtEnder.Text = (string)LConfigCliente.Rows[0]["Ender"];
                TxtCidade.Text = (string)LConfigCliente.Rows[0]["Cidade"];
                TxtCpf.Text = (string)LConfigCliente.Rows[0]["Cpf"];
                TxtBairro.Text = (string)LConfigCliente.Rows[0]["Bairro"];
                TxtCep.Text = (string)LConfigCliente.Rows[0]["Cep"];
                TxtCompl.Text = (string)LConfigCliente.Rows[0]["Compl"];
                TxtNumero.Text = (string)LConfigCliente.Rows[0]["Numero"];
                TxtEmail.Text = (string)LConfigCliente.Rows[0]["Email"];
                CbUf.SelectedItem = (string)LConfigCliente.Rows[0]["Estado"];
                // Setting TxtCidade above runs the city search. Clearing the grid and setting its
                // height to 0 stops the suggestion list from showing over the form.
                DgvCidades.Rows.Clear();
                DgvCidades.Height = 0;
            }
        }
        /// <summary>
        /// Fills the controls from the deserialized Titulo. Same order rule as IniciarCliente: the
        /// person-type box is set before TxtCpf so its change handler doesn't clear the number. A
        /// value that isn't a valid CPF leaves the box unchecked with the CNPJ mask.
        /// </summary>
        private void IniciarArquivoIni()
        {
            if (ValidaCPF(Titulo.Pagador.CNPJCPF))
            {
                CbPessoaFisica.Checked = true;
            }
            TxtCpf.Text = Titulo.Pagador.CNPJCPF;
            TxtNome.Text = Titulo.Pagador.Nome;
            TxtCidade.Text = Titulo.Pagador.Cidade;
            TxtBairro.Text = Titulo.Pagador.Bairro;
            TxtEnder.Text = Titulo.Pagador.Logradouro;
            TxtCompl.Text = Titulo.Pagador.Complemento;
            TxtEmail.Text = Titulo.Pagador.Email;
            TxtNumero.Text = Titulo.Pagador.Numero;
            TxtCep.Text = Titulo.Pagador.CEP;
            // A UF that isn't in ListUf falls back to RJ.
            if (ListUf.Exists(x => x.Nome.Equals(Titulo.Pagador.UF)))
            {
                CbUf.SelectedItem = Titulo.Pagador.UF;
            }
            else
            {
                CbUf.SelectedItem = "RJ";
            }
            Carteira = Titulo.Carteira;
            TxtVlBoleto.Text = Titulo.ValorDocumento.ToString();
            DataVenc.Value = Titulo.Vencimento;
            TxtVlDesc.Text = Titulo.ValorDesconto.ToString();
            // Nullable dates go through VerificarDatas, so a missing date shows the current time
            // instead.
            DataDescVenc.Value = VerificarDatas(Titulo.DataDesconto);
            CmbTpDesc.SelectedItem = Titulo.TipoDesconto;

            TxtVlMoraJuros.Text = Titulo.ValorMoraJuros.ToString();
            CmbCodMoraJuros.SelectedItem = Titulo.CodigoMoraJuros;
            DataMoraJuros.Value = VerificarDatas(Titulo.DataMoraJuros);

            TxtProtestoDias.Text = Titulo.DiasDeProtesto.ToString();
            DataProtesto.Value = VerificarDatas(Titulo.DataProtesto);
            CmbTpDiasProtesto.SelectedItem = Titulo.TipoDiasProtesto;

            TxtPercMulta.Text = Titulo.PercentualMulta.ToString();
            DataMulta.Value = VerificarDatas(Titulo.DataMulta);
            CbMultaVlFixo.Checked = Titulo.MultaValorFixo;

            TxtDiasNegativaçao.Text = Titulo.DiasDeNegativacao.ToString();
            DataNegativaçao.Value = VerificarDatas(Titulo.DataNegativacao);
            CmbCodNegativaçao.SelectedItem = Titulo.CodigoNegativacao;
            CmbTpDiasNegativaçao.SelectedItem = Titulo.TipoDiasNegativacao;

            // Same reason as in IniciarCliente: setting TxtCidade ran the search, so the grid is
            // emptied and collapsed.
            DgvCidades.Rows.Clear();
            DgvCidades.Height = 0;
        }
        /// <summary>
        /// Shared by the value and percent boxes. Non-numeric text is replaced by the placeholder
        /// and then formatted with two decimals in the current culture, so 7 becomes 7,00 where
        /// comma is the decimal separator.
        /// </summary>
        private void TxtVl_Leave(object sender, EventArgs e)
        {
            TextBox Txt = (TextBox)sender;
            if (!E_numero(Txt.Text))
            {
                Txt.Text = Txt.PlaceholderText;
            }
            Txt.Text = string.Format("{0:0.00}", Convert.ToDecimal(Txt.Text));
        }
        private void EstilizarJanela()
        {
            Tela.EstilizarDialogo(this, BtEnviar);
            Tela.EstilizarBotao(BtSair);
            // Enter in the city reaches TxtCidade_KeyDown (takes the highlighted city) before ENVIAR, the AcceptButton.
            TxtCidade.PreviewKeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) e.IsInputKey = true; };

            // Escape asks for confirmation before closing. A key already marked as handled is
            // ignored, and SuppressKeyPress keeps Escape from going any further.
            KeyDown += (s, e) =>
            {
                if (e.KeyCode != Keys.Escape || e.Handled) return;
                e.Handled = e.SuppressKeyPress = true;
                if (MessageBox.Show("Sair sem enviar o boleto?", "CalteNia avisa",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    Close();
            };
        }

        private void BtSair_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// A null input gives the current date and time. Otherwise the value goes through a
        /// ToString and TryParse round trip and is returned if that parse succeeds.
        /// </summary>
        private static DateTime VerificarDatas(DateTime? DataEntrada)
        {
            DateTime NossaData = DateTime.Now;
            if (!DataEntrada.HasValue) return NossaData;
            if (!DateTime.TryParse(DataEntrada.ToString(), out NossaData)) return NossaData;
            return DataEntrada.Value;
        }

        /// <summary>
        /// Looks up a CNPJ and fills the payer fields. The lookup runs on a pool thread, so control
        /// updates go through Invoke, and the button is turned back on in every path: success,
        /// failure and exception.
        /// </summary>
        private async void BtConsultar_Click(object sender, EventArgs e)
        {
            string Cnpj = TxtCpf.Text.Replace(".", "").Replace("/", "").Replace("-", "");
            if (!ValidaCnpj(Cnpj))
            {
                MessageBox.Show("Cnpj invalido.");
                return;
            }
            BtConsultar.Enabled = false;
            await Task.Run(async () =>
            {
                try
                {
                    // Enable is the success flag, Resultado holds the JSON on success, and Message
                    // holds the text shown on failure.
                    var (Enable, Resultado, Message) = await Conf.ConsultaCnpj.Buscar(Cnpj);
                    if (Enable)
                    {
                        RootCnpj Cliente = JsonConvert.DeserializeObject<RootCnpj>(Resultado) ?? new();
                        Invoke((MethodInvoker)(() =>
                        {
                            TxtNome.Text = Cliente.company.Name;
                            TxtEnder.Text = Cliente.address.street;
                            TxtBairro.Text = Cliente.address.district;
                            TxtCidade.Text = Cliente.address.city;
                            TxtCompl.Text = Cliente.address.details;
                            TxtCep.Text = Cliente.address.zip;
                            TxtNumero.Text = Cliente.address.number;
                            // Only the first e-mail is used, and the state is applied only when
                            // CbUf already lists it.
                            if (Cliente.emails.Count() > 0)
                            {
                                TxtEmail.Text = Cliente.emails[0].address;
                            }
                            if (CbUf.Items.Contains(Cliente.address.state))
                            {
                                CbUf.SelectedItem = Cliente.address.state;
                            }
                            BtConsultar.Enabled = true;
                        }));
                    }
                    else
                    {
                        BtConsultar.Invoke((MethodInvoker)(() =>
                        {
                            BtConsultar.Enabled = true;
                        }));
                        MessageBox.Show(Message);
                    }
                }
                catch (Exception ex)
                {
                    BtConsultar.Invoke((MethodInvoker)(() =>
                    {
                        BtConsultar.Enabled = true;
                    }));
                    MessageBox.Show(ex.Message);
                }
            });
        }
        /// <summary>
        /// Suggests up to 10 cities from Cidades.txt in the current directory. Fewer than 4
        /// characters hides the grid. Each line is sliced by position: the first 2 characters are a
        /// UF code, the first 7 are the code shown in the hidden column, and the text from index 8
        /// is the name. That name is compared as a case-sensitive prefix of the typed text.
        /// </summary>
        private void TxtCidade_TextChanged(object sender, EventArgs e)
        {
            DgvCidades.Rows.Clear();
            if (BloquearText) return;
            DgvCidades.Rows.Clear();
            TxtCidade.PlaceholderText = "";
            if (TxtCidade.Text.Length < 4)
            {
                DgvCidades.Visible = false;
                return;
            }
            DgvCidades.BringToFront();
            string Opc = TxtCidade.Text;
            int Count = 0;
            using StreamReader Reader = new(Environment.CurrentDirectory + "\\ACBrLib\\Cidades.txt");
            string? linha;
            while ((linha = Reader.ReadLine()) != null)
            {
                if (linha[8..].StartsWith(Opc))
                {
                    int CodUf = Convert.ToInt32(linha[..2]);
                    DgvCidades.Rows.Add();
                    DgvCidades[0, Count].Value = linha[..7];
                    DgvCidades[1, Count].Value = linha[8..];
                    DgvCidades[2, Count].Value = ListUf.Find(x => x.Codigo.Equals(CodUf)).Nome;
                    Count++;
                }
                // The check comes after the add, so the loop stops once Count reaches 10.
                if (Count > 9) break;
            }
            Reader.Close();
            // The grid is sized to fit its rows exactly, with no scroll bars. For example, 3
            // matches with a 25-pixel row template give a height of 75.
            DgvCidades.Size = new Size(DgvCidades.Width, DgvCidades.RowTemplate.Height * DgvCidades.Rows.Count);
            DgvCidades.Visible = true;
            // The first match is preselected so Enter can take it at once.
            if (DgvCidades.Rows.Count > 0) DgvCidades.Rows[0].Selected = true;
        }
        /// <summary>
        /// Enter takes the selected suggestion, and Enter with no selection only moves on to
        /// Bairro. Up and Down move the selection and wrap at both ends. CbUf.SelectedIndex can use
        /// the ListUf index because CbUf was filled from ListUf in the same order.
        /// </summary>
        private void TxtCidade_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && DgvCidades.SelectedRows.Count > 0)
            {
                // Stops the key from going on as a KeyPress after it has been handled here.
                e.SuppressKeyPress = true;
                // BloquearText is held while the name is written, so TxtCidade_TextChanged doesn't
                // search again.
                BloquearText = true;
                string Uf = DgvCidades.SelectedRows[0].Cells[2].Value.ToString();
                TxtCidade.PlaceholderText = DgvCidades.SelectedRows[0].Cells[0].Value.ToString();
                TxtCidade.Text = DgvCidades.SelectedRows[0].Cells[1].Value.ToString();
                CbUf.SelectedIndex = ListUf.FindIndex(x => x.Nome.Equals(Uf));
                BloquearText = false;
                DgvCidades.Visible = false;
                TxtBairro.Focus();
            }
            else if (e.KeyCode == Keys.Enter && DgvCidades.SelectedRows.Count == 0)
            {
                e.SuppressKeyPress = true;
                TxtBairro.Focus();
            }
            else if (e.KeyCode == Keys.Down && DgvCidades.SelectedRows.Count > 0)
            {
                // Moves the selection down: from the last row it goes back to row 0.
                int index = DgvCidades.SelectedRows[0].Index;
                DgvCidades.ClearSelection();
                if (index < DgvCidades.Rows.Count - 1)
                {
                    DgvCidades.Rows[index + 1].Selected = true;
                }
                else
                {
                    DgvCidades.Rows[0].Selected = true;
                }
            }
            else if (e.KeyCode == Keys.Up && DgvCidades.SelectedRows.Count > 0)
            {

                int index = DgvCidades.SelectedRows[0].Index;
                DgvCidades.ClearSelection();
                // Moves the selection up: from row 0 it goes to the last row.
                if (index == 0)
                {
                    DgvCidades.Rows[DgvCidades.Rows.Count - 1].Selected = true;
                }
                else
                {
                    DgvCidades.Rows[index - 1].Selected = true;
                }
                // Puts the caret back at the end of the typed text.
                TxtCidade.Select(TxtCidade.TextLength, 1);
            }
        }
        /// <summary>
        /// A mouse pick does the same copy as Enter, but keeps focus on TxtCidade and selects all
        /// of its text.
        /// </summary>
        private void DgvCidades_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DgvCidades.ClearSelection();
            DgvCidades.Rows[e.RowIndex].Selected = true;
            BloquearText = true;
            string Uf = DgvCidades.SelectedRows[0].Cells[2].Value.ToString();
            TxtCidade.PlaceholderText = DgvCidades.SelectedRows[0].Cells[0].Value.ToString();
            TxtCidade.Text = DgvCidades.SelectedRows[0].Cells[1].Value.ToString();
            CbUf.SelectedIndex = ListUf.FindIndex(x => x.Nome.Equals(Uf));
            BloquearText = false;
            DgvCidades.Visible = false;
            TxtCidade.Focus();
            TxtCidade.SelectAll();
        }
        /// <summary>
        /// Waits 200 ms on a pool thread, then hides the grid and selects the city text through
        /// Invoke. It returns early when no AddBoleto form is open anymore.
        /// </summary>
        private void TxtCidades_Leave(object sender, EventArgs e)
        {
            Task.Run(() =>
            {
                Thread.Sleep(200);
                if (!Application.OpenForms.OfType<AddBoleto>().Any()) return;
                DgvCidades.Invoke((MethodInvoker)(() => { DgvCidades.Visible = false; }));
                TxtCidade.Invoke((MethodInvoker)(() => { TxtCidade.SelectAll(); }));
            });
        }

        /// <summary>
        /// Switching person type clears the number and swaps the mask between CPF (11 digits) and
        /// CNPJ (14 digits). The CNPJ lookup button is enabled only for CNPJ.
        /// </summary>
        private void CbPessoaFisica_CheckedChanged(object sender, EventArgs e)
        {
            TxtCpf.Text = "";
            if (CbPessoaFisica.Checked)
            {
                TxtCpf.Mask = "000,000,000-00";
            }
            else
            {
                TxtCpf.Mask = "00,000,000/0000-00";
            }
            BtConsultar.Enabled = !CbPessoaFisica.Checked;
        }

        /// <summary>
        /// components is created only when the layout needs it, hence the null check.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds both tabs and wires the event handlers, including Load, the send and exit
        /// buttons, the city box events and the TxtVl_Leave formatting on the value boxes. Those
        /// handlers depend on this wiring.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            panel1 = new Panel();
            BtEnviar = new Button();
            BtSair = new Button();
            tabControl1 = new TabControl();
            tabPage1 = new TabPage();
            label32 = new Label();
            TxtCep = new MaskedTextBox();
            label31 = new Label();
            label16 = new Label();
            TxtEnder = new TextBox();
            label15 = new Label();
            label30 = new Label();
            label28 = new Label();
            TxtVlBoleto = new TextBox();
            DataVenc = new DateTimePicker();
            label29 = new Label();
            label26 = new Label();
            CbUf = new ComboBox();
            TxtNumero = new TextBox();
            label27 = new Label();
            label24 = new Label();
            TxtCompl = new TextBox();
            TxtEmail = new TextBox();
            label25 = new Label();
            label23 = new Label();
            label22 = new Label();
            label14 = new Label();
            CbPessoaFisica = new CheckBox();
            label1 = new Label();
            TxtNome = new TextBox();
            DgvCidades = new DataGridView();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            Nome = new DataGridViewTextBoxColumn();
            Uf = new DataGridViewTextBoxColumn();
            BtConsultar = new Button();
            label20 = new Label();
            TxtBairro = new TextBox();
            label21 = new Label();
            TxtCidade = new TextBox();
            TxtCpf = new MaskedTextBox();
            tabPage2 = new TabPage();
            groupBox4 = new GroupBox();
            label7 = new Label();
            CmbTpDiasProtesto = new ComboBox();
            label4 = new Label();
            TxtProtestoDias = new TextBox();
            DataProtesto = new DateTimePicker();
            label5 = new Label();
            groupBox6 = new GroupBox();
            label19 = new Label();
            CmbTpDiasNegativaçao = new ComboBox();
            label2 = new Label();
            CmbCodNegativaçao = new ComboBox();
            label17 = new Label();
            TxtDiasNegativaçao = new TextBox();
            DataNegativaçao = new DateTimePicker();
            label18 = new Label();
            groupBox2 = new GroupBox();
            CmbCodMoraJuros = new ComboBox();
            label13 = new Label();
            label9 = new Label();
            TxtVlMoraJuros = new TextBox();
            DataMoraJuros = new DateTimePicker();
            label10 = new Label();
            groupBox1 = new GroupBox();
            label8 = new Label();
            CmbTpDesc = new ComboBox();
            label3 = new Label();
            TxtVlDesc = new TextBox();
            DataDescVenc = new DateTimePicker();
            label6 = new Label();
            groupBox3 = new GroupBox();
            CbMultaVlFixo = new CheckBox();
            label11 = new Label();
            TxtPercMulta = new TextBox();
            DataMulta = new DateTimePicker();
            label12 = new Label();
            label33 = new Label();
            label34 = new Label();
            panel1.SuspendLayout();
            tabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DgvCidades).BeginInit();
            tabPage2.SuspendLayout();
            groupBox4.SuspendLayout();
            groupBox6.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox1.SuspendLayout();
            groupBox3.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(BtEnviar);
            panel1.Controls.Add(BtSair);
            panel1.Controls.Add(tabControl1);
            panel1.Location = new Point(4, 4);
            panel1.Name = "panel1";
            panel1.Size = new Size(879, 639);
            panel1.TabIndex = 0;
            // 
            // BtEnviar
            // 
            BtEnviar.BackColor = Color.Transparent;
            BtEnviar.FlatStyle = FlatStyle.Flat;
            BtEnviar.Font = new Font("Segoe UI", 12F);
            BtEnviar.ForeColor = SystemColors.ButtonFace;
            BtEnviar.Image = Properties.Resources.Send;
            BtEnviar.Location = new Point(495, 566);
            BtEnviar.Name = "BtEnviar";
            BtEnviar.Size = new Size(240, 52);
            BtEnviar.TabIndex = 31;
            BtEnviar.Text = "  GERAR  COBRANÇA";
            BtEnviar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtEnviar.UseVisualStyleBackColor = false;
            BtEnviar.Click += BtEnviar_Click;
            // 
            // BtSair
            // 
            BtSair.BackColor = Color.Transparent;
            BtSair.FlatStyle = FlatStyle.Flat;
            BtSair.Font = new Font("Segoe UI", 12F);
            BtSair.ForeColor = SystemColors.ButtonFace;
            BtSair.Image = Properties.Resources.Close_32;
            BtSair.Location = new Point(208, 568);
            BtSair.Name = "BtSair";
            BtSair.Size = new Size(218, 52);
            BtSair.TabIndex = 30;
            BtSair.Text = "  RETORNAR";
            BtSair.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtSair.UseVisualStyleBackColor = false;
            BtSair.Click += BtSair_Click;
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Location = new Point(8, 8);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(862, 541);
            tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            tabPage1.BackColor = Color.FromArgb(28, 28, 28);
            tabPage1.Controls.Add(label34);
            tabPage1.Controls.Add(label33);
            tabPage1.Controls.Add(label32);
            tabPage1.Controls.Add(TxtCep);
            tabPage1.Controls.Add(label31);
            tabPage1.Controls.Add(label16);
            tabPage1.Controls.Add(TxtEnder);
            tabPage1.Controls.Add(label15);
            tabPage1.Controls.Add(label30);
            tabPage1.Controls.Add(label28);
            tabPage1.Controls.Add(TxtVlBoleto);
            tabPage1.Controls.Add(DataVenc);
            tabPage1.Controls.Add(label29);
            tabPage1.Controls.Add(label26);
            tabPage1.Controls.Add(CbUf);
            tabPage1.Controls.Add(TxtNumero);
            tabPage1.Controls.Add(label27);
            tabPage1.Controls.Add(label24);
            tabPage1.Controls.Add(TxtCompl);
            tabPage1.Controls.Add(TxtEmail);
            tabPage1.Controls.Add(label25);
            tabPage1.Controls.Add(label23);
            tabPage1.Controls.Add(label22);
            tabPage1.Controls.Add(label14);
            tabPage1.Controls.Add(CbPessoaFisica);
            tabPage1.Controls.Add(label1);
            tabPage1.Controls.Add(TxtNome);
            tabPage1.Controls.Add(DgvCidades);
            tabPage1.Controls.Add(BtConsultar);
            tabPage1.Controls.Add(label20);
            tabPage1.Controls.Add(TxtBairro);
            tabPage1.Controls.Add(label21);
            tabPage1.Controls.Add(TxtCidade);
            tabPage1.Controls.Add(TxtCpf);
            tabPage1.Location = new Point(4, 37);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(3);
            tabPage1.Size = new Size(854, 500);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "INFOR CLIENTE";
            // 
            // label32
            // 
            label32.AutoSize = true;
            label32.Font = new Font("Segoe UI", 8F);
            label32.ForeColor = Color.Red;
            label32.Location = new Point(697, 149);
            label32.Name = "label32";
            label32.Size = new Size(104, 19);
            label32.TabIndex = 117;
            label32.Text = "*OBRIGATORIO";
            // 
            // TxtCep
            // 
            TxtCep.Font = new Font("Segoe UI", 12F);
            TxtCep.Location = new Point(457, 437);
            TxtCep.Mask = "00000-000";
            TxtCep.Name = "TxtCep";
            TxtCep.Size = new Size(176, 34);
            TxtCep.TabIndex = 115;
            TxtCep.TextAlign = HorizontalAlignment.Center;
            // 
            // label31
            // 
            label31.AutoSize = true;
            label31.Font = new Font("Segoe UI", 11F);
            label31.Location = new Point(457, 409);
            label31.Name = "label31";
            label31.Size = new Size(45, 25);
            label31.TabIndex = 116;
            label31.Text = "Cep";
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Font = new Font("Segoe UI", 8F);
            label16.ForeColor = Color.Red;
            label16.Location = new Point(291, 323);
            label16.Name = "label16";
            label16.Size = new Size(104, 19);
            label16.TabIndex = 114;
            label16.Text = "*OBRIGATORIO";
            // 
            // TxtEnder
            // 
            TxtEnder.CharacterCasing = CharacterCasing.Upper;
            TxtEnder.Font = new Font("Segoe UI", 12F);
            TxtEnder.Location = new Point(21, 345);
            TxtEnder.Name = "TxtEnder";
            TxtEnder.Size = new Size(377, 34);
            TxtEnder.TabIndex = 112;
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Font = new Font("Segoe UI", 11F);
            label15.Location = new Point(20, 317);
            label15.Name = "label15";
            label15.Size = new Size(91, 25);
            label15.TabIndex = 113;
            label15.Text = "Endereço";
            // 
            // label30
            // 
            label30.AutoSize = true;
            label30.Font = new Font("Segoe UI", 8F);
            label30.ForeColor = Color.Red;
            label30.Location = new Point(697, 227);
            label30.Name = "label30";
            label30.Size = new Size(104, 19);
            label30.TabIndex = 111;
            label30.Text = "*OBRIGATORIO";
            // 
            // label28
            // 
            label28.AutoSize = true;
            label28.Font = new Font("Segoe UI", 9F);
            label28.Location = new Point(457, 14);
            label28.Name = "label28";
            label28.Size = new Size(136, 20);
            label28.TabIndex = 107;
            label28.Text = "VALOR DO BOLETO";
            // 
            // TxtVlBoleto
            // 
            TxtVlBoleto.Font = new Font("Segoe UI", 18F);
            TxtVlBoleto.Location = new Point(457, 44);
            TxtVlBoleto.Name = "TxtVlBoleto";
            TxtVlBoleto.PlaceholderText = "0,00";
            TxtVlBoleto.Size = new Size(121, 47);
            TxtVlBoleto.TabIndex = 108;
            TxtVlBoleto.Text = "0,00";
            TxtVlBoleto.TextAlign = HorizontalAlignment.Center;
            TxtVlBoleto.Leave += TxtVl_Leave;
            // 
            // DataVenc
            // 
            DataVenc.Font = new Font("Segoe UI", 12F);
            DataVenc.Format = DateTimePickerFormat.Short;
            DataVenc.Location = new Point(20, 437);
            DataVenc.Name = "DataVenc";
            DataVenc.Size = new Size(185, 34);
            DataVenc.TabIndex = 109;
            // 
            // label29
            // 
            label29.AutoSize = true;
            label29.Font = new Font("Segoe UI", 9F);
            label29.Location = new Point(21, 414);
            label29.Name = "label29";
            label29.Size = new Size(100, 20);
            label29.TabIndex = 110;
            label29.Text = "VENCIMENTO";
            // 
            // label26
            // 
            label26.AutoSize = true;
            label26.Font = new Font("Segoe UI", 11F);
            label26.Location = new Point(697, 408);
            label26.Name = "label26";
            label26.Size = new Size(34, 25);
            label26.TabIndex = 105;
            label26.Text = "UF";
            // 
            // CbUf
            // 
            CbUf.DropDownStyle = ComboBoxStyle.DropDownList;
            CbUf.Font = new Font("Segoe UI", 12F);
            CbUf.ForeColor = SystemColors.InfoText;
            CbUf.FormattingEnabled = true;
            CbUf.Location = new Point(697, 438);
            CbUf.Name = "CbUf";
            CbUf.Size = new Size(122, 36);
            CbUf.TabIndex = 104;
            // 
            // TxtNumero
            // 
            TxtNumero.Font = new Font("Segoe UI", 12F);
            TxtNumero.Location = new Point(264, 437);
            TxtNumero.Name = "TxtNumero";
            TxtNumero.Size = new Size(131, 34);
            TxtNumero.TabIndex = 103;
            TxtNumero.TextAlign = HorizontalAlignment.Center;
            // 
            // label27
            // 
            label27.AutoSize = true;
            label27.Font = new Font("Segoe UI", 11F);
            label27.Location = new Point(264, 408);
            label27.Name = "label27";
            label27.Size = new Size(81, 25);
            label27.TabIndex = 106;
            label27.Text = "Numero";
            // 
            // label24
            // 
            label24.AutoSize = true;
            label24.Font = new Font("Segoe UI", 11F);
            label24.Location = new Point(453, 221);
            label24.Name = "label24";
            label24.Size = new Size(67, 25);
            label24.TabIndex = 100;
            label24.Text = "Compl";
            // 
            // TxtCompl
            // 
            TxtCompl.CharacterCasing = CharacterCasing.Upper;
            TxtCompl.Font = new Font("Segoe UI", 12F);
            TxtCompl.Location = new Point(457, 249);
            TxtCompl.Name = "TxtCompl";
            TxtCompl.Size = new Size(362, 34);
            TxtCompl.TabIndex = 101;
            // 
            // TxtEmail
            // 
            TxtEmail.CharacterCasing = CharacterCasing.Upper;
            TxtEmail.Font = new Font("Segoe UI", 12F);
            TxtEmail.Location = new Point(457, 345);
            TxtEmail.Name = "TxtEmail";
            TxtEmail.Size = new Size(362, 34);
            TxtEmail.TabIndex = 99;
            // 
            // label25
            // 
            label25.AutoSize = true;
            label25.Font = new Font("Segoe UI", 11F);
            label25.Location = new Point(457, 317);
            label25.Name = "label25";
            label25.Size = new Size(58, 25);
            label25.TabIndex = 102;
            label25.Text = "Email";
            // 
            // label23
            // 
            label23.AutoSize = true;
            label23.Font = new Font("Segoe UI", 8F);
            label23.ForeColor = Color.Red;
            label23.Location = new Point(83, 81);
            label23.Name = "label23";
            label23.Size = new Size(104, 19);
            label23.TabIndex = 98;
            label23.Text = "*OBRIGATORIO";
            // 
            // label22
            // 
            label22.AutoSize = true;
            label22.Font = new Font("Segoe UI", 8F);
            label22.ForeColor = Color.Red;
            label22.Location = new Point(291, 227);
            label22.Name = "label22";
            label22.Size = new Size(104, 19);
            label22.TabIndex = 97;
            label22.Text = "*OBRIGATORIO";
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Font = new Font("Segoe UI", 8F);
            label14.ForeColor = Color.Red;
            label14.Location = new Point(294, 149);
            label14.Name = "label14";
            label14.Size = new Size(104, 19);
            label14.TabIndex = 96;
            label14.Text = "*OBRIGATORIO";
            // 
            // CbPessoaFisica
            // 
            CbPessoaFisica.AutoSize = true;
            CbPessoaFisica.Location = new Point(21, 6);
            CbPessoaFisica.Name = "CbPessoaFisica";
            CbPessoaFisica.Size = new Size(166, 32);
            CbPessoaFisica.TabIndex = 93;
            CbPessoaFisica.Text = "PESSOA FISICA";
            CbPessoaFisica.UseVisualStyleBackColor = true;
            CbPessoaFisica.CheckedChanged += CbPessoaFisica_CheckedChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 11F);
            label1.Location = new Point(21, 139);
            label1.Name = "label1";
            label1.Size = new Size(63, 25);
            label1.TabIndex = 84;
            label1.Text = "Nome";
            // 
            // TxtNome
            // 
            TxtNome.CharacterCasing = CharacterCasing.Upper;
            TxtNome.Font = new Font("Segoe UI", 12F);
            TxtNome.Location = new Point(21, 171);
            TxtNome.Name = "TxtNome";
            TxtNome.Size = new Size(374, 34);
            TxtNome.TabIndex = 86;
            // 
            // DgvCidades
            // 
            DgvCidades.AllowUserToAddRows = false;
            DgvCidades.AllowUserToDeleteRows = false;
            DgvCidades.AllowUserToResizeColumns = false;
            DgvCidades.AllowUserToResizeRows = false;
            DgvCidades.BackgroundColor = Color.White;
            DgvCidades.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvCidades.ColumnHeadersVisible = false;
            DgvCidades.Columns.AddRange(new DataGridViewColumn[] { dataGridViewTextBoxColumn1, Nome, Uf });
            DgvCidades.GridColor = Color.White;
            DgvCidades.Location = new Point(21, 278);
            DgvCidades.MultiSelect = false;
            DgvCidades.Name = "DgvCidades";
            DgvCidades.ReadOnly = true;
            DgvCidades.RowHeadersVisible = false;
            DgvCidades.RowHeadersWidth = 51;
            dataGridViewCellStyle1.BackColor = Color.White;
            dataGridViewCellStyle1.ForeColor = Color.Black;
            DgvCidades.RowsDefaultCellStyle = dataGridViewCellStyle1;
            DgvCidades.ScrollBars = ScrollBars.None;
            DgvCidades.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DgvCidades.ShowCellErrors = false;
            DgvCidades.ShowCellToolTips = false;
            DgvCidades.ShowEditingIcon = false;
            DgvCidades.ShowRowErrors = false;
            DgvCidades.Size = new Size(377, 11);
            DgvCidades.TabIndex = 95;
            DgvCidades.Visible = false;
            DgvCidades.CellClick += DgvCidades_CellClick;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.HeaderText = "Codigo";
            dataGridViewTextBoxColumn1.MaxInputLength = 32;
            dataGridViewTextBoxColumn1.MinimumWidth = 6;
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            dataGridViewTextBoxColumn1.Visible = false;
            dataGridViewTextBoxColumn1.Width = 125;
            // 
            // Nome
            // 
            Nome.HeaderText = "Nome";
            Nome.MaxInputLength = 128;
            Nome.MinimumWidth = 6;
            Nome.Name = "Nome";
            Nome.ReadOnly = true;
            Nome.Width = 300;
            // 
            // Uf
            // 
            Uf.HeaderText = "Uf";
            Uf.MaxInputLength = 2;
            Uf.MinimumWidth = 6;
            Uf.Name = "Uf";
            Uf.ReadOnly = true;
            Uf.Width = 40;
            // 
            // BtConsultar
            // 
            BtConsultar.FlatStyle = FlatStyle.Flat;
            BtConsultar.ForeColor = Color.Transparent;
            BtConsultar.Image = Properties.Resources.lupa20x20;
            BtConsultar.Location = new Point(235, 44);
            BtConsultar.Name = "BtConsultar";
            BtConsultar.Size = new Size(52, 39);
            BtConsultar.TabIndex = 94;
            BtConsultar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtConsultar.UseVisualStyleBackColor = true;
            BtConsultar.Click += BtConsultar_Click;
            // 
            // label20
            // 
            label20.AutoSize = true;
            label20.Font = new Font("Segoe UI", 11F);
            label20.Location = new Point(457, 139);
            label20.Name = "label20";
            label20.Size = new Size(63, 25);
            label20.TabIndex = 90;
            label20.Text = "Bairro";
            // 
            // TxtBairro
            // 
            TxtBairro.CharacterCasing = CharacterCasing.Upper;
            TxtBairro.Font = new Font("Segoe UI", 12F);
            TxtBairro.Location = new Point(457, 171);
            TxtBairro.Name = "TxtBairro";
            TxtBairro.Size = new Size(362, 34);
            TxtBairro.TabIndex = 89;
            // 
            // label21
            // 
            label21.AutoSize = true;
            label21.Font = new Font("Segoe UI", 11F);
            label21.Location = new Point(20, 221);
            label21.Name = "label21";
            label21.Size = new Size(71, 25);
            label21.TabIndex = 92;
            label21.Text = "Cidade";
            // 
            // TxtCidade
            // 
            TxtCidade.CharacterCasing = CharacterCasing.Upper;
            TxtCidade.Font = new Font("Segoe UI", 12F);
            TxtCidade.Location = new Point(21, 249);
            TxtCidade.Name = "TxtCidade";
            TxtCidade.Size = new Size(377, 34);
            TxtCidade.TabIndex = 91;
            TxtCidade.TextChanged += TxtCidade_TextChanged;
            TxtCidade.KeyDown += TxtCidade_KeyDown;
            TxtCidade.Leave += TxtCidades_Leave;
            // 
            // TxtCpf
            // 
            TxtCpf.Font = new Font("Segoe UI", 12F);
            TxtCpf.Location = new Point(21, 44);
            TxtCpf.Mask = "00,000,000/0000-00";
            TxtCpf.Name = "TxtCpf";
            TxtCpf.Size = new Size(208, 34);
            TxtCpf.TabIndex = 85;
            TxtCpf.TextAlign = HorizontalAlignment.Center;
            // 
            // tabPage2
            // 
            tabPage2.BackColor = Color.FromArgb(28, 28, 28);
            tabPage2.Controls.Add(groupBox4);
            tabPage2.Controls.Add(groupBox6);
            tabPage2.Controls.Add(groupBox2);
            tabPage2.Controls.Add(groupBox1);
            tabPage2.Controls.Add(groupBox3);
            tabPage2.Location = new Point(4, 37);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(3);
            tabPage2.Size = new Size(854, 500);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "INFOR BOLETO";
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(label7);
            groupBox4.Controls.Add(CmbTpDiasProtesto);
            groupBox4.Controls.Add(label4);
            groupBox4.Controls.Add(TxtProtestoDias);
            groupBox4.Controls.Add(DataProtesto);
            groupBox4.Controls.Add(label5);
            groupBox4.ForeColor = Color.White;
            groupBox4.Location = new Point(374, 13);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new Size(461, 163);
            groupBox4.TabIndex = 23;
            groupBox4.TabStop = false;
            groupBox4.Text = "PROTESTO";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new Font("Segoe UI", 9F);
            label7.Location = new Point(16, 98);
            label7.Name = "label7";
            label7.Size = new Size(62, 20);
            label7.TabIndex = 11;
            label7.Text = "TP DIAS";
            // 
            // CmbTpDiasProtesto
            // 
            CmbTpDiasProtesto.DropDownStyle = ComboBoxStyle.DropDownList;
            CmbTpDiasProtesto.Font = new Font("Segoe UI", 12F);
            CmbTpDiasProtesto.FormattingEnabled = true;
            CmbTpDiasProtesto.Location = new Point(16, 121);
            CmbTpDiasProtesto.Name = "CmbTpDiasProtesto";
            CmbTpDiasProtesto.Size = new Size(433, 36);
            CmbTpDiasProtesto.TabIndex = 10;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Segoe UI", 9F);
            label4.Location = new Point(56, 30);
            label4.Name = "label4";
            label4.Size = new Size(42, 20);
            label4.TabIndex = 2;
            label4.Text = "DIAS";
            // 
            // TxtProtestoDias
            // 
            TxtProtestoDias.Font = new Font("Segoe UI", 12F);
            TxtProtestoDias.Location = new Point(13, 53);
            TxtProtestoDias.Name = "TxtProtestoDias";
            TxtProtestoDias.PlaceholderText = "0,00";
            TxtProtestoDias.Size = new Size(173, 34);
            TxtProtestoDias.TabIndex = 3;
            TxtProtestoDias.Text = "0";
            TxtProtestoDias.TextAlign = HorizontalAlignment.Center;
            // 
            // DataProtesto
            // 
            DataProtesto.Font = new Font("Segoe UI", 12F);
            DataProtesto.Format = DateTimePickerFormat.Short;
            DataProtesto.Location = new Point(276, 53);
            DataProtesto.Name = "DataProtesto";
            DataProtesto.Size = new Size(173, 34);
            DataProtesto.TabIndex = 8;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Segoe UI", 9F);
            label5.Location = new Point(276, 30);
            label5.Name = "label5";
            label5.Size = new Size(46, 20);
            label5.TabIndex = 9;
            label5.Text = "DATA";
            // 
            // groupBox6
            // 
            groupBox6.Controls.Add(label19);
            groupBox6.Controls.Add(CmbTpDiasNegativaçao);
            groupBox6.Controls.Add(label2);
            groupBox6.Controls.Add(CmbCodNegativaçao);
            groupBox6.Controls.Add(label17);
            groupBox6.Controls.Add(TxtDiasNegativaçao);
            groupBox6.Controls.Add(DataNegativaçao);
            groupBox6.Controls.Add(label18);
            groupBox6.ForeColor = Color.White;
            groupBox6.Location = new Point(368, 196);
            groupBox6.Name = "groupBox6";
            groupBox6.Size = new Size(467, 190);
            groupBox6.TabIndex = 24;
            groupBox6.TabStop = false;
            groupBox6.Text = "NEGATIVAÇÃO";
            // 
            // label19
            // 
            label19.AutoSize = true;
            label19.Font = new Font("Segoe UI", 9F);
            label19.Location = new Point(19, 147);
            label19.Name = "label19";
            label19.Size = new Size(62, 20);
            label19.TabIndex = 13;
            label19.Text = "TP DIAS";
            // 
            // CmbTpDiasNegativaçao
            // 
            CmbTpDiasNegativaçao.DropDownStyle = ComboBoxStyle.DropDownList;
            CmbTpDiasNegativaçao.Font = new Font("Segoe UI", 12F);
            CmbTpDiasNegativaçao.FormattingEnabled = true;
            CmbTpDiasNegativaçao.Location = new Point(109, 137);
            CmbTpDiasNegativaçao.Name = "CmbTpDiasNegativaçao";
            CmbTpDiasNegativaçao.Size = new Size(346, 36);
            CmbTpDiasNegativaçao.TabIndex = 12;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9F);
            label2.Location = new Point(16, 94);
            label2.Name = "label2";
            label2.Size = new Size(65, 20);
            label2.TabIndex = 11;
            label2.Text = "CODIGO";
            // 
            // CmbCodNegativaçao
            // 
            CmbCodNegativaçao.DropDownStyle = ComboBoxStyle.DropDownList;
            CmbCodNegativaçao.Font = new Font("Segoe UI", 12F);
            CmbCodNegativaçao.FormattingEnabled = true;
            CmbCodNegativaçao.Location = new Point(109, 84);
            CmbCodNegativaçao.Name = "CmbCodNegativaçao";
            CmbCodNegativaçao.Size = new Size(346, 36);
            CmbCodNegativaçao.TabIndex = 10;
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Font = new Font("Segoe UI", 9F);
            label17.Location = new Point(96, 40);
            label17.Name = "label17";
            label17.Size = new Size(42, 20);
            label17.TabIndex = 2;
            label17.Text = "DIAS";
            // 
            // TxtDiasNegativaçao
            // 
            TxtDiasNegativaçao.Font = new Font("Segoe UI", 12F);
            TxtDiasNegativaçao.Location = new Point(155, 31);
            TxtDiasNegativaçao.Name = "TxtDiasNegativaçao";
            TxtDiasNegativaçao.PlaceholderText = "0,00";
            TxtDiasNegativaçao.Size = new Size(70, 34);
            TxtDiasNegativaçao.TabIndex = 3;
            TxtDiasNegativaçao.Text = "0";
            TxtDiasNegativaçao.TextAlign = HorizontalAlignment.Center;
            // 
            // DataNegativaçao
            // 
            DataNegativaçao.Font = new Font("Segoe UI", 12F);
            DataNegativaçao.Format = DateTimePickerFormat.Short;
            DataNegativaçao.Location = new Point(325, 28);
            DataNegativaçao.Name = "DataNegativaçao";
            DataNegativaçao.Size = new Size(130, 34);
            DataNegativaçao.TabIndex = 8;
            // 
            // label18
            // 
            label18.AutoSize = true;
            label18.Font = new Font("Segoe UI", 9F);
            label18.Location = new Point(273, 40);
            label18.Name = "label18";
            label18.Size = new Size(46, 20);
            label18.TabIndex = 9;
            label18.Text = "DATA";
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(CmbCodMoraJuros);
            groupBox2.Controls.Add(label13);
            groupBox2.Controls.Add(label9);
            groupBox2.Controls.Add(TxtVlMoraJuros);
            groupBox2.Controls.Add(DataMoraJuros);
            groupBox2.Controls.Add(label10);
            groupBox2.ForeColor = Color.White;
            groupBox2.Location = new Point(18, 196);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(328, 190);
            groupBox2.TabIndex = 20;
            groupBox2.TabStop = false;
            groupBox2.Text = "MORA JUROS";
            // 
            // CmbCodMoraJuros
            // 
            CmbCodMoraJuros.DropDownStyle = ComboBoxStyle.DropDownList;
            CmbCodMoraJuros.Font = new Font("Segoe UI", 12F);
            CmbCodMoraJuros.FormattingEnabled = true;
            CmbCodMoraJuros.Location = new Point(14, 137);
            CmbCodMoraJuros.Name = "CmbCodMoraJuros";
            CmbCodMoraJuros.Size = new Size(291, 36);
            CmbCodMoraJuros.TabIndex = 12;
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Font = new Font("Segoe UI", 9F);
            label13.Location = new Point(18, 111);
            label13.Name = "label13";
            label13.Size = new Size(65, 20);
            label13.TabIndex = 12;
            label13.Text = "CODIGO";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Font = new Font("Segoe UI", 9F);
            label9.Location = new Point(15, 40);
            label9.Name = "label9";
            label9.Size = new Size(53, 20);
            label9.TabIndex = 2;
            label9.Text = "VALOR";
            // 
            // TxtVlMoraJuros
            // 
            TxtVlMoraJuros.Font = new Font("Segoe UI", 12F);
            TxtVlMoraJuros.Location = new Point(14, 65);
            TxtVlMoraJuros.Name = "TxtVlMoraJuros";
            TxtVlMoraJuros.PlaceholderText = "0,00";
            TxtVlMoraJuros.Size = new Size(121, 34);
            TxtVlMoraJuros.TabIndex = 3;
            TxtVlMoraJuros.Text = "0,00";
            TxtVlMoraJuros.TextAlign = HorizontalAlignment.Center;
            TxtVlMoraJuros.Leave += TxtVl_Leave;
            // 
            // DataMoraJuros
            // 
            DataMoraJuros.Font = new Font("Segoe UI", 12F);
            DataMoraJuros.Format = DateTimePickerFormat.Short;
            DataMoraJuros.Location = new Point(174, 63);
            DataMoraJuros.Name = "DataMoraJuros";
            DataMoraJuros.Size = new Size(131, 34);
            DataMoraJuros.TabIndex = 8;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Font = new Font("Segoe UI", 9F);
            label10.Location = new Point(178, 40);
            label10.Name = "label10";
            label10.Size = new Size(46, 20);
            label10.TabIndex = 9;
            label10.Text = "DATA";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label8);
            groupBox1.Controls.Add(CmbTpDesc);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(TxtVlDesc);
            groupBox1.Controls.Add(DataDescVenc);
            groupBox1.Controls.Add(label6);
            groupBox1.ForeColor = Color.White;
            groupBox1.Location = new Point(18, 13);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(328, 163);
            groupBox1.TabIndex = 19;
            groupBox1.TabStop = false;
            groupBox1.Text = "DESCONTOS";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Font = new Font("Segoe UI", 9F);
            label8.Location = new Point(15, 98);
            label8.Name = "label8";
            label8.Size = new Size(68, 20);
            label8.TabIndex = 13;
            label8.Text = "TP DESC.";
            // 
            // CmbTpDesc
            // 
            CmbTpDesc.DropDownStyle = ComboBoxStyle.DropDownList;
            CmbTpDesc.Font = new Font("Segoe UI", 12F);
            CmbTpDesc.FormattingEnabled = true;
            CmbTpDesc.Location = new Point(14, 121);
            CmbTpDesc.Name = "CmbTpDesc";
            CmbTpDesc.Size = new Size(290, 36);
            CmbTpDesc.TabIndex = 12;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9F);
            label3.Location = new Point(14, 30);
            label3.Name = "label3";
            label3.Size = new Size(53, 20);
            label3.TabIndex = 2;
            label3.Text = "VALOR";
            // 
            // TxtVlDesc
            // 
            TxtVlDesc.Font = new Font("Segoe UI", 12F);
            TxtVlDesc.Location = new Point(15, 53);
            TxtVlDesc.Name = "TxtVlDesc";
            TxtVlDesc.PlaceholderText = "0,00";
            TxtVlDesc.Size = new Size(120, 34);
            TxtVlDesc.TabIndex = 3;
            TxtVlDesc.Text = "0,00";
            TxtVlDesc.TextAlign = HorizontalAlignment.Center;
            TxtVlDesc.Leave += TxtVl_Leave;
            // 
            // DataDescVenc
            // 
            DataDescVenc.Font = new Font("Segoe UI", 12F);
            DataDescVenc.Format = DateTimePickerFormat.Short;
            DataDescVenc.Location = new Point(174, 53);
            DataDescVenc.Name = "DataDescVenc";
            DataDescVenc.Size = new Size(131, 34);
            DataDescVenc.TabIndex = 8;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new Font("Segoe UI", 9F);
            label6.Location = new Point(174, 30);
            label6.Name = "label6";
            label6.Size = new Size(46, 20);
            label6.TabIndex = 9;
            label6.Text = "DATA";
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(CbMultaVlFixo);
            groupBox3.Controls.Add(label11);
            groupBox3.Controls.Add(TxtPercMulta);
            groupBox3.Controls.Add(DataMulta);
            groupBox3.Controls.Add(label12);
            groupBox3.ForeColor = Color.White;
            groupBox3.Location = new Point(18, 392);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new Size(817, 78);
            groupBox3.TabIndex = 22;
            groupBox3.TabStop = false;
            groupBox3.Text = "MULTA";
            // 
            // CbMultaVlFixo
            // 
            CbMultaVlFixo.AutoSize = true;
            CbMultaVlFixo.Checked = true;
            CbMultaVlFixo.CheckState = CheckState.Checked;
            CbMultaVlFixo.Location = new Point(578, 27);
            CbMultaVlFixo.Name = "CbMultaVlFixo";
            CbMultaVlFixo.Size = new Size(216, 32);
            CbMultaVlFixo.TabIndex = 10;
            CbMultaVlFixo.Text = "MULTA VALOR FIXO?";
            CbMultaVlFixo.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Font = new Font("Segoe UI", 9F);
            label11.Location = new Point(92, 33);
            label11.Name = "label11";
            label11.Size = new Size(54, 20);
            label11.TabIndex = 2;
            label11.Text = "PERCE.";
            // 
            // TxtPercMulta
            // 
            TxtPercMulta.Font = new Font("Segoe UI", 12F);
            TxtPercMulta.Location = new Point(152, 25);
            TxtPercMulta.Name = "TxtPercMulta";
            TxtPercMulta.PlaceholderText = "0,00";
            TxtPercMulta.Size = new Size(121, 34);
            TxtPercMulta.TabIndex = 3;
            TxtPercMulta.Text = "0,00";
            TxtPercMulta.TextAlign = HorizontalAlignment.Center;
            TxtPercMulta.Leave += TxtVl_Leave;
            // 
            // DataMulta
            // 
            DataMulta.Font = new Font("Segoe UI", 12F);
            DataMulta.Format = DateTimePickerFormat.Short;
            DataMulta.Location = new Point(372, 25);
            DataMulta.Name = "DataMulta";
            DataMulta.Size = new Size(170, 34);
            DataMulta.TabIndex = 8;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Font = new Font("Segoe UI", 9F);
            label12.Location = new Point(320, 35);
            label12.Name = "label12";
            label12.Size = new Size(46, 20);
            label12.TabIndex = 9;
            label12.Text = "DATA";
            // 
            // label33
            // 
            label33.AutoSize = true;
            label33.Font = new Font("Segoe UI", 8F);
            label33.ForeColor = Color.Red;
            label33.Location = new Point(697, 323);
            label33.Name = "label33";
            label33.Size = new Size(104, 19);
            label33.TabIndex = 118;
            label33.Text = "*OBRIGATORIO";
            // 
            // label34
            // 
            label34.AutoSize = true;
            label34.Font = new Font("Segoe UI", 8F);
            label34.ForeColor = Color.Red;
            label34.Location = new Point(529, 414);
            label34.Name = "label34";
            label34.Size = new Size(104, 19);
            label34.TabIndex = 119;
            label34.Text = "*OBRIGATORIO";
            // 
            // AddBoleto
            // 
            AutoScaleDimensions = new SizeF(11F, 28F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Red;
            ClientSize = new Size(888, 649);
            Controls.Add(panel1);
            Font = new Font("Segoe UI", 12F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(4);
            Name = "AddBoleto";
            StartPosition = FormStartPosition.CenterScreen;
            Load += AddBoleto_Load;
            panel1.ResumeLayout(false);
            tabControl1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            tabPage1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)DgvCidades).EndInit();
            tabPage2.ResumeLayout(false);
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            groupBox6.ResumeLayout(false);
            groupBox6.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Stays null unless designer-created components are added. Dispose checks for that.
        /// </summary>
        private System.ComponentModel.IContainer? components = null;
        private Panel panel1;
        private TabControl tabControl1;
        private TabPage tabPage2;
        private GroupBox groupBox6;
        private Label label19;
        private ComboBox CmbTpDiasNegativaçao;
        private Label label2;
        private ComboBox CmbCodNegativaçao;
        private Label label17;
        private TextBox TxtDiasNegativaçao;
        private DateTimePicker DataNegativaçao;
        private Label label18;
        private GroupBox groupBox4;
        private Label label7;
        private ComboBox CmbTpDiasProtesto;
        private Label label4;
        private TextBox TxtProtestoDias;
        private DateTimePicker DataProtesto;
        private Label label5;
        private GroupBox groupBox3;
        private CheckBox CbMultaVlFixo;
        private Label label11;
        private TextBox TxtPercMulta;
        private DateTimePicker DataMulta;
        private Label label12;
        private GroupBox groupBox2;
        private Label label13;
        private Label label9;
        private TextBox TxtVlMoraJuros;
        private DateTimePicker DataMoraJuros;
        private Label label10;
        private GroupBox groupBox1;
        private Label label8;
        private ComboBox CmbTpDesc;
        private Label label3;
        private TextBox TxtVlDesc;
        private DateTimePicker DataDescVenc;
        private Label label6;
        private TabPage tabPage1;
        /// <summary>
        /// This and the other public controls can be read or filled from outside the form.
        /// </summary>
        public CheckBox CbPessoaFisica;
        private Label label1;
        public TextBox TxtNome;
        private DataGridView DgvCidades;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn Nome;
        private DataGridViewTextBoxColumn Uf;
        public Button BtConsultar;
        private Label label20;
        public TextBox TxtBairro;
        private Label label21;
        public TextBox TxtCidade;
        public MaskedTextBox TxtCpf;
        private Label label23;
        private Label label22;
        private Label label14;
        private Label label24;
        public TextBox TxtCompl;
        public TextBox TxtEmail;
        private Label label25;
        private Label label26;
        public ComboBox CbUf;
        public TextBox TxtNumero;
        private Label label27;
        private Label label30;
        private Label label28;
        private TextBox TxtVlBoleto;
        private DateTimePicker DataVenc;
        private Label label29;
        private Button BtEnviar;
        private Button BtSair;
        public TextBox TxtEnder;
        private Label label15;
        private Label label16;
        public MaskedTextBox TxtCep;
        private Label label31;
        private ComboBox CmbCodMoraJuros;
        private Label label32;
        private Label label34;
        private Label label33;
    }
}
