/*
 * Edits the boleto settings kept in table ConfigBoletoCliente: discount, protest, late interest,
 * fine, negativation, due days, wallet, acceptance and two message lines. Load fills the combos
 * from the ACBrLib enums and, when the row exists, copies one stored row into the controls.
 * Txt_Leave cleans the numeric boxes as the user leaves them. Save parses them again through
 * Inteiro and DecimalSql and sends one batch of insert-if-missing plus update pairs.
 * ListIdClientes decides both which row is read and which rows are written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ACBrLib.Boleto;
using BrinoNor.Boletos.Bancos;

namespace BrinoNor.Boletos
{
    /// <summary>
    /// Configuração do boleto: desconto, protesto, mora/juros, multa,
    /// negativação, outras informações e mensagens.
    /// Sem clientes escolhidos, grava o padrão (IdCliente = 0); com clientes
    /// escolhidos, grava um registro para cada um deles.
    /// </summary>
    public class ConfigBoleto : Form
    {
        private IContainer components;
        private Label LbCabeçario;
        private Label LbSub;
        private GroupBox groupBox1;
        private Label label6;
        private TextBox TxtVlDesc;
        private Label label3;
        private TextBox TxtPrazoDesc;
        private Label label8;
        private ComboBox CmbTpDesc;
        private GroupBox groupBox4;
        private Label label5;
        private TextBox TxtProtestoDias;
        private Label label4;
        private TextBox TxtPrazoProtesto;
        private Label label7;
        private ComboBox CmbTpDiasProtesto;
        private GroupBox groupBox2;
        private Label label10;
        private TextBox TxtVlMoraJuros;
        private Label label9;
        private TextBox TxtPrazoMoraJuros;
        private Label label15;
        private ComboBox CmbCodMoraJuros;
        private GroupBox groupBox6;
        private Label label17;
        private TextBox TxtDiasNegativaçao;
        private Label label18;
        private TextBox TxtPrazoNegativaçao;
        private Label label2;
        private ComboBox CmbCodNegativaçao;
        private Label label19;
        private ComboBox CmbTpDiasNegativaçao;
        private GroupBox groupBox3;
        private Label label12;
        private TextBox TxtPercMulta;
        private Label label11;
        private TextBox TxtPrazoMulta;
        private CheckBox CbMultaVlFixo;
        private GroupBox groupBox5;
        private Label label1;
        private TextBox TxtPrazoVencBoleto;
        private Label label29;
        private TextBox TxtCarteira;
        private CheckBox CbAceite;
        private Label label27;
        private TextBox TxtMsg1;
        private Label label28;
        private TextBox TxtMsg2;
        private Button BtSair;
        private Button BtSalvar;

        /// <summary>
        /// Empty means default mode, which works on IdCliente 0. The second constructor replaces
        /// this with the caller's list itself. Ids stay strings and are checked with long.TryParse
        /// before they go into any query.
        /// </summary>
        private readonly List<string> ListIdClientes = new List<string>();

        /// <summary>
        /// Default mode keeps the designer header, and BtSair stays hidden because the designer
        /// sets Visible to false.
        /// </summary>
        public ConfigBoleto()
        {
            InitializeComponent();
            Tela.EstilizarBotao(BtSalvar, Tela.Verde);
            Tela.EstilizarBotao(BtSair);
        }

        /// <summary>
        /// With one id the header shows NmCliente; with several it shows the count, so three ids
        /// give "BOLETO DE 3 CLIENTES". BtSair is shown because in this mode the form also closes
        /// itself after a save.
        /// </summary>
        public ConfigBoleto(List<string> _ListIdClientes, string NmCliente = "")
        {
            InitializeComponent();
            ListIdClientes = _ListIdClientes;
            Tela.EstilizarBotao(BtSalvar, Tela.Verde);
            Tela.EstilizarBotao(BtSair);
            LbCabeçario.Text = ListIdClientes.Count == 1 ? "BOLETO DE " + NmCliente : $"BOLETO DE {ListIdClientes.Count} CLIENTES";
            LbSub.Text = "Vale só para os clientes escolhidos";
            BtSair.Visible = true;
        }

        private void ConfigBoleto_Load(object sender, EventArgs e)
        {
            // Only a single client loads its own row; with zero or several ids the form starts
            // from the default row (IdCliente 0).
            string Id = "0";
            if (ListIdClientes.Count == 1) { Id = ListIdClientes[0]; }

            // The lists must be bound before the SelectedItem assignments below, because those
            // only match boxed enum values already in the lists.
            CmbTpDesc.DataSource = Enum.GetValues(typeof(TipoDesconto));
            CmbCodNegativaçao.DataSource = Enum.GetValues(typeof(CodigoNegativacao));
            CmbTpDiasNegativaçao.DataSource = Enum.GetValues(typeof(TipoDiasIntrucao));
            CmbTpDiasProtesto.DataSource = Enum.GetValues(typeof(TipoDiasIntrucao));
            CmbCodMoraJuros.DataSource = Enum.GetValues(typeof(CodigoJuros));

            JurosMulta.FormatarCombo(CmbCodMoraJuros);

            // A non-numeric id stops here with the combos filled and the designer values kept, so
            // the text never reaches the query.
            if (!long.TryParse(Id, out _)) { return; }

            DataTable dt = MySql.ReadMySql("select * from ConfigBoletoCliente where IdCliente = " + Id, 1);

            // When no row is found, designer values remain, for example PrazoDesc 20 and PercMulta
            // 5,00.
            if (dt.Columns.Count == 0 || dt.Rows.Count == 0) { return; }

            // Each direct cast unboxes the column value into the enum, so the column must come
            // back boxed as the enum's underlying integer type and must not be DBNull.
            CmbTpDesc.SelectedItem = (TipoDesconto)dt.Rows[0]["TipoDesc"];
            CmbCodNegativaçao.SelectedItem = (CodigoNegativacao)dt.Rows[0]["CodigoNegativacao"];
            CmbTpDiasNegativaçao.SelectedItem = (TipoDiasIntrucao)dt.Rows[0]["TipoDiasNegativacao"];
            CmbTpDiasProtesto.SelectedItem = (TipoDiasIntrucao)dt.Rows[0]["TipoDiasProtesto"];
            CmbCodMoraJuros.SelectedItem = (CodigoJuros)dt.Rows[0]["CodigoMoraJuros"];
            TxtCarteira.Text = dt.Rows[0]["Carteira"].ToString();
            TxtPrazoVencBoleto.Text = dt.Rows[0]["PrazoVenc"].ToString();
            TxtVlMoraJuros.Text = dt.Rows[0]["VlMoraJuros"].ToString();
            TxtPrazoMoraJuros.Text = dt.Rows[0]["PrazoMoraJuros"].ToString();
            TxtProtestoDias.Text = dt.Rows[0]["DiasDeProtesto"].ToString();
            TxtPrazoProtesto.Text = dt.Rows[0]["PrazoProtesto"].ToString();
            TxtPrazoMulta.Text = dt.Rows[0]["PrazoMulta"].ToString();
            TxtPercMulta.Text = dt.Rows[0]["PercMulta"].ToString();
            TxtDiasNegativaçao.Text = dt.Rows[0]["DiasDeNegativacao"].ToString();
            TxtPrazoNegativaçao.Text = dt.Rows[0]["PrazoNegativacao"].ToString();
            TxtPrazoDesc.Text = dt.Rows[0]["PrazoDesc"].ToString();
            TxtVlDesc.Text = dt.Rows[0]["VlDesc"].ToString();
            TxtMsg1.Text = dt.Rows[0]["Msg1"].ToString();
            TxtMsg2.Text = dt.Rows[0]["Msg2"].ToString();
            // Same rule as the enum casts above: these columns must come back boxed as bool.
            CbMultaVlFixo.Checked = (bool)dt.Rows[0]["MultaValorFixo"];
            CbAceite.Checked = (bool)dt.Rows[0]["Aceite"];
        }

        // inteiro (dias) quando o placeholder não tem vírgula, senão decimal;
        // volta para o placeholder se vier inválido
        private void Txt_Leave(object sender, EventArgs e)
        {
            // The placeholder serves both as a type marker and as the fallback: "0" marks a day
            // count and "0,00" marks a decimal. For example, " 15 " becomes "15", while "-3" or
            // "abc" becomes "0".
            TextBox Txt = (TextBox)sender;

            if (!Txt.PlaceholderText.Contains(","))
            {
                if (!int.TryParse(Txt.Text.Trim(), out int Valor) || Valor < 0) { Txt.Text = Txt.PlaceholderText; return; }
                Txt.Text = Valor.ToString();
                return;
            }

            // Valid decimal text is left as typed, so "2,5" stays "2,5"; invalid text falls back
            // to "0,00".
            if (!Global.E_numero(Txt.Text)) { Txt.Text = Txt.PlaceholderText; }
        }

        /// <summary>
        /// Parsing at save time does not rely on Txt_Leave having run. Blank, non-numeric or
        /// negative text gives 0, so "-5" gives 0 and "12" gives 12.
        /// </summary>
        private static int Inteiro(TextBox t)
        {
            return int.TryParse(t.Text.Trim(), out int v) && v >= 0 ? v : 0;
        }

        /// <summary>
        /// Convert.ToDecimal reads with the current culture, and the invariant output always uses a
        /// dot. Under a comma culture, "5,00" becomes "5.00", which the SQL takes as a number and
        /// not as a list.
        /// </summary>
        private static string DecimalSql(TextBox t)
        {
            return (Global.E_numero(t.Text) ? Convert.ToDecimal(t.Text) : decimal.Zero).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        // cria o registro do cliente se não existir e atualiza cada coluna
        private void BtSalvar_Click(object sender, EventArgs e)
        {
            int PrazoVenc = Inteiro(TxtPrazoVencBoleto);
            int DiasProtesto = Inteiro(TxtProtestoDias);
            int DiasNeg = Inteiro(TxtDiasNegativaçao);
            int PrazoMulta = Inteiro(TxtPrazoMulta);
            int PrazoNeg = Inteiro(TxtPrazoNegativaçao);
            int PrazoDesc = Inteiro(TxtPrazoDesc);
            int PrazoProtesto = Inteiro(TxtPrazoProtesto);
            int PrazoMoraJuros = Inteiro(TxtPrazoMoraJuros);
            string VlMoraJuros = DecimalSql(TxtVlMoraJuros);
            string PercMulta = DecimalSql(TxtPercMulta);
            string VlDesc = DecimalSql(TxtVlDesc);
            string Carteira = Tela.Sql(TxtCarteira.Text.Trim());
            string Msg1 = Tela.Sql(TxtMsg1.Text.Trim());
            string Msg2 = Tela.Sql(TxtMsg2.Text.Trim());

            // Any list left without a selection stops the save before the unboxing casts below can
            // fail.
            if (CmbTpDesc.SelectedItem == null || CmbTpDiasNegativaçao.SelectedItem == null || CmbTpDiasProtesto.SelectedItem == null || CmbCodNegativaçao.SelectedItem == null || CmbCodMoraJuros.SelectedItem == null)
            {
                Global.Aviso("Escolha os tipos e códigos em todas as listas.");
                return;
            }

            // Codes are stored as the enums' integer values; Load casts them back.
            int CodDesc = (int)(TipoDesconto)CmbTpDesc.SelectedItem;
            int CodTipoDiasNeg = (int)(TipoDiasIntrucao)CmbTpDiasNegativaçao.SelectedItem;
            int CodTipoDiasProtesto = (int)(TipoDiasIntrucao)CmbTpDiasProtesto.SelectedItem;
            int CodNeg = (int)(CodigoNegativacao)CmbCodNegativaçao.SelectedItem;
            int CodMoraJuros = (int)(CodigoJuros)CmbCodMoraJuros.SelectedItem;

            // um registro para cada cliente escolhido; sem clientes, o padrão (IdCliente = 0)
            string Sql = "";
            // Ids that fail long.TryParse are skipped without any message.
            if (ListIdClientes.Count > 0)
            {
                foreach (string Id in ListIdClientes)
                {
                    if (!long.TryParse(Id, out _)) { continue; }

                    // The conditional insert creates a row holding only IdCliente when none
                    // exists, so the update that follows always has a row to change. The bools
                    // render as True or False in the text, and every client gets its own pair in
                    // the same batch.
                    Sql += $@"insert into ConfigBoletoCliente(IdCliente)SELECT {Id} WHERE NOT EXISTS (SELECT 1 FROM ConfigBoletoCliente WHERE IdCliente = {Id});" +
                           "update ConfigBoletoCliente set " +
                           $@"PrazoVenc={PrazoVenc}," +
                           $@"VlMoraJuros={VlMoraJuros}," +
                           $@"PrazoMoraJuros={PrazoMoraJuros}," +
                           $@"CodigoMoraJuros={CodMoraJuros}," +
                           $@"DiasDeProtesto={DiasProtesto}," +
                           $@"PrazoProtesto={PrazoProtesto}," +
                           $@"PrazoMulta={PrazoMulta}," +
                           $@"PercMulta={PercMulta}," +
                           $@"DiasDeNegativacao={DiasNeg}," +
                           $@"PrazoNegativacao={PrazoNeg}," +
                           $@"PrazoDesc={PrazoDesc}," +
                           $@"VlDesc={VlDesc}," +
                           $@"TipoDesc={CodDesc}," +
                           $@"TipoDiasProtesto={CodTipoDiasProtesto}," +
                           $@"TipoDiasNegativacao={CodTipoDiasNeg}," +
                           $@"CodigoNegativacao={CodNeg}," +
                           $@"MultaValorFixo={CbMultaVlFixo.Checked}," +
                           $@"Aceite={CbAceite.Checked}," +
                           $@"Carteira='{Carteira}',Msg1='{Msg1}',Msg2='{Msg2}' where IdCliente = {Id};";
                }
            }
            else
            {
                // Same insert-then-update pair, fixed on IdCliente 0, which is the row Load reads
                // whenever zero or several clients were given.
                Sql = "insert into ConfigBoletoCliente(IdCliente)SELECT 0 WHERE NOT EXISTS (SELECT 1 FROM ConfigBoletoCliente WHERE IdCliente = 0);" +
                      "update ConfigBoletoCliente set " +
                      $@"PrazoVenc={PrazoVenc}," +
                      $@"VlMoraJuros={VlMoraJuros}," +
                      $@"PrazoMoraJuros={PrazoMoraJuros}," +
                      $@"CodigoMoraJuros={CodMoraJuros}," +
                      $@"DiasDeProtesto={DiasProtesto}," +
                      $@"PrazoProtesto={PrazoProtesto}," +
                      $@"PrazoMulta={PrazoMulta}," +
                      $@"PercMulta={PercMulta}," +
                      $@"DiasDeNegativacao={DiasNeg}," +
                      $@"PrazoNegativacao={PrazoNeg}," +
                      $@"PrazoDesc={PrazoDesc}," +
                      $@"VlDesc={VlDesc}," +
                      $@"TipoDesc={CodDesc}," +
                      $@"TipoDiasProtesto={CodTipoDiasProtesto}," +
                      $@"TipoDiasNegativacao={CodTipoDiasNeg}," +
                      $@"CodigoNegativacao={CodNeg}," +
                      $@"MultaValorFixo={CbMultaVlFixo.Checked}," +
                      $@"Aceite={CbAceite.Checked}," +
                      $@"Carteira='{Carteira}',Msg1='{Msg1}',Msg2='{Msg2}' where IdCliente = 0;";
            }

            // a tela só fecha sozinha quando foi aberta para clientes escolhidos
            if (!MySql.WriteMySql(Sql, 1)) { return; }

            Global.Aviso("Salvo com sucesso");
            // In default mode the form stays open after the message, so the user can keep editing.
            if (ListIdClientes.Count > 0) { Close(); }
        }

        /// <summary>
        /// Reachable only in client mode, since the button is hidden otherwise.
        /// </summary>
        private void BtSair_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Releases the designer container when it exists, then lets the base Form dispose the
        /// controls.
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
        /// Designer layout. Every numeric box is wired to Txt_Leave, and its PlaceholderText ("0"
        /// or "0,00") picks the parsing branch there. Each initial Text value is what the form
        /// shows when no stored row is loaded.
        /// </summary>
        private void InitializeComponent()
        {
            LbCabeçario = new Label();
            LbSub = new Label();
            groupBox1 = new GroupBox();
            label6 = new Label();
            TxtVlDesc = new TextBox();
            label3 = new Label();
            TxtPrazoDesc = new TextBox();
            label8 = new Label();
            CmbTpDesc = new ComboBox();
            groupBox4 = new GroupBox();
            label5 = new Label();
            TxtProtestoDias = new TextBox();
            label4 = new Label();
            TxtPrazoProtesto = new TextBox();
            label7 = new Label();
            CmbTpDiasProtesto = new ComboBox();
            groupBox2 = new GroupBox();
            label10 = new Label();
            TxtVlMoraJuros = new TextBox();
            label9 = new Label();
            TxtPrazoMoraJuros = new TextBox();
            label15 = new Label();
            CmbCodMoraJuros = new ComboBox();
            groupBox6 = new GroupBox();
            label17 = new Label();
            TxtDiasNegativaçao = new TextBox();
            label18 = new Label();
            TxtPrazoNegativaçao = new TextBox();
            label2 = new Label();
            CmbCodNegativaçao = new ComboBox();
            label19 = new Label();
            CmbTpDiasNegativaçao = new ComboBox();
            groupBox3 = new GroupBox();
            label12 = new Label();
            TxtPercMulta = new TextBox();
            label11 = new Label();
            TxtPrazoMulta = new TextBox();
            CbMultaVlFixo = new CheckBox();
            groupBox5 = new GroupBox();
            label1 = new Label();
            TxtPrazoVencBoleto = new TextBox();
            label29 = new Label();
            TxtCarteira = new TextBox();
            CbAceite = new CheckBox();
            label27 = new Label();
            TxtMsg1 = new TextBox();
            label28 = new Label();
            TxtMsg2 = new TextBox();
            BtSair = new Button();
            BtSalvar = new Button();
            groupBox1.SuspendLayout();
            groupBox4.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox6.SuspendLayout();
            groupBox3.SuspendLayout();
            groupBox5.SuspendLayout();
            SuspendLayout();
            // 
            // LbCabeçario
            // 
            LbCabeçario.AutoSize = true;
            LbCabeçario.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
            LbCabeçario.ForeColor = Color.White;
            LbCabeçario.Location = new Point(9, 4);
            LbCabeçario.Name = "LbCabeçario";
            LbCabeçario.Size = new Size(279, 32);
            LbCabeçario.TabIndex = 13;
            LbCabeçario.Text = "PADRÃO DOS BOLETOS";
            // 
            // LbSub
            // 
            LbSub.AutoSize = true;
            LbSub.Font = new Font("Segoe UI", 9.5f);
            LbSub.ForeColor = Color.Gray;
            LbSub.Location = new Point(11, 34);
            LbSub.Name = "LbSub";
            LbSub.Size = new Size(478, 21);
            LbSub.TabIndex = 12;
            LbSub.Text = "Valores usados quando o cliente não tem uma configuração própria";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label6);
            groupBox1.Controls.Add(TxtVlDesc);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(TxtPrazoDesc);
            groupBox1.Controls.Add(label8);
            groupBox1.Controls.Add(CmbTpDesc);
            groupBox1.Font = new Font("Segoe UI", 10f);
            groupBox1.ForeColor = Color.FromArgb(110, 170, 255);
            groupBox1.Location = new Point(9, 60);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(436, 150);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Desconto";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new Font("Segoe UI", 9f);
            label6.ForeColor = Color.Silver;
            label6.Location = new Point(14, 24);
            label6.Name = "label6";
            label6.Size = new Size(125, 20);
            label6.TabIndex = 0;
            label6.Text = "VALOR (% OU R$)";
            // 
            // TxtVlDesc
            // 
            TxtVlDesc.BackColor = Color.White;
            TxtVlDesc.BorderStyle = BorderStyle.FixedSingle;
            TxtVlDesc.Font = new Font("Segoe UI", 12f);
            TxtVlDesc.Location = new Point(14, 42);
            TxtVlDesc.Name = "TxtVlDesc";
            TxtVlDesc.PlaceholderText = "0,00";
            TxtVlDesc.Size = new Size(120, 34);
            TxtVlDesc.TabIndex = 0;
            TxtVlDesc.Text = "0,00";
            TxtVlDesc.TextAlign = HorizontalAlignment.Center;
            TxtVlDesc.Leave += Txt_Leave;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9f);
            label3.ForeColor = Color.Silver;
            label3.Location = new Point(146, 24);
            label3.Name = "label3";
            label3.Size = new Size(103, 20);
            label3.TabIndex = 1;
            label3.Text = "PRAZO (DIAS)";
            // 
            // TxtPrazoDesc
            // 
            TxtPrazoDesc.BackColor = Color.White;
            TxtPrazoDesc.BorderStyle = BorderStyle.FixedSingle;
            TxtPrazoDesc.Font = new Font("Segoe UI", 12f);
            TxtPrazoDesc.Location = new Point(146, 42);
            TxtPrazoDesc.Name = "TxtPrazoDesc";
            TxtPrazoDesc.PlaceholderText = "0";
            TxtPrazoDesc.Size = new Size(100, 34);
            TxtPrazoDesc.TabIndex = 1;
            TxtPrazoDesc.Text = "20";
            TxtPrazoDesc.TextAlign = HorizontalAlignment.Center;
            TxtPrazoDesc.Leave += Txt_Leave;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Font = new Font("Segoe UI", 9f);
            label8.ForeColor = Color.Silver;
            label8.Location = new Point(14, 79);
            label8.Name = "label8";
            label8.Size = new Size(143, 20);
            label8.TabIndex = 2;
            label8.Text = "TIPO DE DESCONTO";
            // 
            // CmbTpDesc
            // 
            CmbTpDesc.DropDownStyle = ComboBoxStyle.DropDownList;
            CmbTpDesc.Font = new Font("Segoe UI", 12f);
            CmbTpDesc.FormattingEnabled = true;
            CmbTpDesc.Location = new Point(14, 102);
            CmbTpDesc.Name = "CmbTpDesc";
            CmbTpDesc.Size = new Size(408, 36);
            CmbTpDesc.TabIndex = 2;
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(label5);
            groupBox4.Controls.Add(TxtProtestoDias);
            groupBox4.Controls.Add(label4);
            groupBox4.Controls.Add(TxtPrazoProtesto);
            groupBox4.Controls.Add(label7);
            groupBox4.Controls.Add(CmbTpDiasProtesto);
            groupBox4.Font = new Font("Segoe UI", 10f);
            groupBox4.ForeColor = Color.FromArgb(110, 170, 255);
            groupBox4.Location = new Point(455, 60);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new Size(436, 150);
            groupBox4.TabIndex = 1;
            groupBox4.TabStop = false;
            groupBox4.Text = "Protesto";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Segoe UI", 9f);
            label5.ForeColor = Color.Silver;
            label5.Location = new Point(14, 19);
            label5.Name = "label5";
            label5.Size = new Size(42, 20);
            label5.TabIndex = 0;
            label5.Text = "DIAS";
            // 
            // TxtProtestoDias
            // 
            TxtProtestoDias.BackColor = Color.White;
            TxtProtestoDias.BorderStyle = BorderStyle.FixedSingle;
            TxtProtestoDias.Font = new Font("Segoe UI", 12f);
            TxtProtestoDias.Location = new Point(14, 42);
            TxtProtestoDias.Name = "TxtProtestoDias";
            TxtProtestoDias.PlaceholderText = "0";
            TxtProtestoDias.Size = new Size(100, 34);
            TxtProtestoDias.TabIndex = 0;
            TxtProtestoDias.Text = "0";
            TxtProtestoDias.TextAlign = HorizontalAlignment.Center;
            TxtProtestoDias.Leave += Txt_Leave;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Segoe UI", 9f);
            label4.ForeColor = Color.Silver;
            label4.Location = new Point(126, 24);
            label4.Name = "label4";
            label4.Size = new Size(103, 20);
            label4.TabIndex = 1;
            label4.Text = "PRAZO (DIAS)";
            // 
            // TxtPrazoProtesto
            // 
            TxtPrazoProtesto.BackColor = Color.White;
            TxtPrazoProtesto.BorderStyle = BorderStyle.FixedSingle;
            TxtPrazoProtesto.Font = new Font("Segoe UI", 12f);
            TxtPrazoProtesto.Location = new Point(126, 42);
            TxtPrazoProtesto.Name = "TxtPrazoProtesto";
            TxtPrazoProtesto.PlaceholderText = "0";
            TxtPrazoProtesto.Size = new Size(100, 34);
            TxtPrazoProtesto.TabIndex = 1;
            TxtPrazoProtesto.Text = "60";
            TxtPrazoProtesto.TextAlign = HorizontalAlignment.Center;
            TxtPrazoProtesto.Leave += Txt_Leave;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new Font("Segoe UI", 9f);
            label7.ForeColor = Color.Silver;
            label7.Location = new Point(14, 79);
            label7.Name = "label7";
            label7.Size = new Size(100, 20);
            label7.TabIndex = 2;
            label7.Text = "TIPO DE DIAS";
            // 
            // CmbTpDiasProtesto
            // 
            CmbTpDiasProtesto.DropDownStyle = ComboBoxStyle.DropDownList;
            CmbTpDiasProtesto.Font = new Font("Segoe UI", 12f);
            CmbTpDiasProtesto.FormattingEnabled = true;
            CmbTpDiasProtesto.Location = new Point(14, 102);
            CmbTpDiasProtesto.Name = "CmbTpDiasProtesto";
            CmbTpDiasProtesto.Size = new Size(408, 36);
            CmbTpDiasProtesto.TabIndex = 2;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(label10);
            groupBox2.Controls.Add(TxtVlMoraJuros);
            groupBox2.Controls.Add(label9);
            groupBox2.Controls.Add(TxtPrazoMoraJuros);
            groupBox2.Controls.Add(label15);
            groupBox2.Controls.Add(CmbCodMoraJuros);
            groupBox2.Font = new Font("Segoe UI", 10f);
            groupBox2.ForeColor = Color.FromArgb(110, 170, 255);
            groupBox2.Location = new Point(9, 220);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(436, 150);
            groupBox2.TabIndex = 2;
            groupBox2.TabStop = false;
            groupBox2.Text = "Mora / juros";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Font = new Font("Segoe UI", 9f);
            label10.ForeColor = Color.Silver;
            label10.Location = new Point(14, 19);
            label10.Name = "label10";
            label10.Size = new Size(53, 20);
            label10.TabIndex = 0;
            label10.Text = "VALOR";
            // 
            // TxtVlMoraJuros
            // 
            TxtVlMoraJuros.BackColor = Color.White;
            TxtVlMoraJuros.BorderStyle = BorderStyle.FixedSingle;
            TxtVlMoraJuros.Font = new Font("Segoe UI", 12f);
            TxtVlMoraJuros.Location = new Point(14, 42);
            TxtVlMoraJuros.Name = "TxtVlMoraJuros";
            TxtVlMoraJuros.PlaceholderText = "0,00";
            TxtVlMoraJuros.Size = new Size(120, 34);
            TxtVlMoraJuros.TabIndex = 0;
            TxtVlMoraJuros.Text = "0,00";
            TxtVlMoraJuros.TextAlign = HorizontalAlignment.Center;
            TxtVlMoraJuros.Leave += Txt_Leave;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Font = new Font("Segoe UI", 9f);
            label9.ForeColor = Color.Silver;
            label9.Location = new Point(146, 19);
            label9.Name = "label9";
            label9.Size = new Size(103, 20);
            label9.TabIndex = 1;
            label9.Text = "PRAZO (DIAS)";
            // 
            // TxtPrazoMoraJuros
            // 
            TxtPrazoMoraJuros.BackColor = Color.White;
            TxtPrazoMoraJuros.BorderStyle = BorderStyle.FixedSingle;
            TxtPrazoMoraJuros.Font = new Font("Segoe UI", 12f);
            TxtPrazoMoraJuros.Location = new Point(146, 42);
            TxtPrazoMoraJuros.Name = "TxtPrazoMoraJuros";
            TxtPrazoMoraJuros.PlaceholderText = "0";
            TxtPrazoMoraJuros.Size = new Size(100, 34);
            TxtPrazoMoraJuros.TabIndex = 1;
            TxtPrazoMoraJuros.Text = "30";
            TxtPrazoMoraJuros.TextAlign = HorizontalAlignment.Center;
            TxtPrazoMoraJuros.Leave += Txt_Leave;
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Font = new Font("Segoe UI", 9f);
            label15.ForeColor = Color.Silver;
            label15.Location = new Point(14, 79);
            label15.Name = "label15";
            label15.Size = new Size(65, 20);
            label15.TabIndex = 2;
            label15.Text = "CÓDIGO";
            // 
            // CmbCodMoraJuros
            // 
            CmbCodMoraJuros.DropDownStyle = ComboBoxStyle.DropDownList;
            CmbCodMoraJuros.Font = new Font("Segoe UI", 12f);
            CmbCodMoraJuros.FormattingEnabled = true;
            CmbCodMoraJuros.Location = new Point(14, 102);
            CmbCodMoraJuros.Name = "CmbCodMoraJuros";
            CmbCodMoraJuros.Size = new Size(408, 36);
            CmbCodMoraJuros.TabIndex = 2;
            // 
            // groupBox6
            // 
            groupBox6.Controls.Add(label17);
            groupBox6.Controls.Add(TxtDiasNegativaçao);
            groupBox6.Controls.Add(label18);
            groupBox6.Controls.Add(TxtPrazoNegativaçao);
            groupBox6.Controls.Add(label2);
            groupBox6.Controls.Add(CmbCodNegativaçao);
            groupBox6.Controls.Add(label19);
            groupBox6.Controls.Add(CmbTpDiasNegativaçao);
            groupBox6.Font = new Font("Segoe UI", 10f);
            groupBox6.ForeColor = Color.FromArgb(110, 170, 255);
            groupBox6.Location = new Point(455, 220);
            groupBox6.Name = "groupBox6";
            groupBox6.Size = new Size(436, 210);
            groupBox6.TabIndex = 3;
            groupBox6.TabStop = false;
            groupBox6.Text = "Negativação";
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Font = new Font("Segoe UI", 9f);
            label17.ForeColor = Color.Silver;
            label17.Location = new Point(14, 19);
            label17.Name = "label17";
            label17.Size = new Size(42, 20);
            label17.TabIndex = 0;
            label17.Text = "DIAS";
            // 
            // TxtDiasNegativaçao
            // 
            TxtDiasNegativaçao.BackColor = Color.White;
            TxtDiasNegativaçao.BorderStyle = BorderStyle.FixedSingle;
            TxtDiasNegativaçao.Font = new Font("Segoe UI", 12f);
            TxtDiasNegativaçao.Location = new Point(14, 42);
            TxtDiasNegativaçao.Name = "TxtDiasNegativaçao";
            TxtDiasNegativaçao.PlaceholderText = "0";
            TxtDiasNegativaçao.Size = new Size(100, 34);
            TxtDiasNegativaçao.TabIndex = 0;
            TxtDiasNegativaçao.Text = "0";
            TxtDiasNegativaçao.TextAlign = HorizontalAlignment.Center;
            TxtDiasNegativaçao.Leave += Txt_Leave;
            // 
            // label18
            // 
            label18.AutoSize = true;
            label18.Font = new Font("Segoe UI", 9f);
            label18.ForeColor = Color.Silver;
            label18.Location = new Point(126, 19);
            label18.Name = "label18";
            label18.Size = new Size(103, 20);
            label18.TabIndex = 1;
            label18.Text = "PRAZO (DIAS)";
            // 
            // TxtPrazoNegativaçao
            // 
            TxtPrazoNegativaçao.BackColor = Color.White;
            TxtPrazoNegativaçao.BorderStyle = BorderStyle.FixedSingle;
            TxtPrazoNegativaçao.Font = new Font("Segoe UI", 12f);
            TxtPrazoNegativaçao.Location = new Point(126, 42);
            TxtPrazoNegativaçao.Name = "TxtPrazoNegativaçao";
            TxtPrazoNegativaçao.PlaceholderText = "0";
            TxtPrazoNegativaçao.Size = new Size(100, 34);
            TxtPrazoNegativaçao.TabIndex = 1;
            TxtPrazoNegativaçao.Text = "60";
            TxtPrazoNegativaçao.TextAlign = HorizontalAlignment.Center;
            TxtPrazoNegativaçao.Leave += Txt_Leave;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9f);
            label2.ForeColor = Color.Silver;
            label2.Location = new Point(14, 79);
            label2.Name = "label2";
            label2.Size = new Size(65, 20);
            label2.TabIndex = 2;
            label2.Text = "CÓDIGO";
            // 
            // CmbCodNegativaçao
            // 
            CmbCodNegativaçao.DropDownStyle = ComboBoxStyle.DropDownList;
            CmbCodNegativaçao.Font = new Font("Segoe UI", 12f);
            CmbCodNegativaçao.FormattingEnabled = true;
            CmbCodNegativaçao.Location = new Point(14, 102);
            CmbCodNegativaçao.Name = "CmbCodNegativaçao";
            CmbCodNegativaçao.Size = new Size(408, 36);
            CmbCodNegativaçao.TabIndex = 2;
            // 
            // label19
            // 
            label19.AutoSize = true;
            label19.Font = new Font("Segoe UI", 9f);
            label19.ForeColor = Color.Silver;
            label19.Location = new Point(14, 139);
            label19.Name = "label19";
            label19.Size = new Size(100, 20);
            label19.TabIndex = 3;
            label19.Text = "TIPO DE DIAS";
            // 
            // CmbTpDiasNegativaçao
            // 
            CmbTpDiasNegativaçao.DropDownStyle = ComboBoxStyle.DropDownList;
            CmbTpDiasNegativaçao.Font = new Font("Segoe UI", 12f);
            CmbTpDiasNegativaçao.FormattingEnabled = true;
            CmbTpDiasNegativaçao.Location = new Point(14, 162);
            CmbTpDiasNegativaçao.Name = "CmbTpDiasNegativaçao";
            CmbTpDiasNegativaçao.Size = new Size(408, 36);
            CmbTpDiasNegativaçao.TabIndex = 3;
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(label12);
            groupBox3.Controls.Add(TxtPercMulta);
            groupBox3.Controls.Add(label11);
            groupBox3.Controls.Add(TxtPrazoMulta);
            groupBox3.Controls.Add(CbMultaVlFixo);
            groupBox3.Font = new Font("Segoe UI", 10f);
            groupBox3.ForeColor = Color.FromArgb(110, 170, 255);
            groupBox3.Location = new Point(9, 380);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new Size(436, 96);
            groupBox3.TabIndex = 4;
            groupBox3.TabStop = false;
            groupBox3.Text = "Multa";
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Font = new Font("Segoe UI", 9f);
            label12.ForeColor = Color.Silver;
            label12.Location = new Point(14, 18);
            label12.Name = "label12";
            label12.Size = new Size(97, 20);
            label12.TabIndex = 0;
            label12.Text = "PERCENTUAL";
            // 
            // TxtPercMulta
            // 
            TxtPercMulta.BackColor = Color.White;
            TxtPercMulta.BorderStyle = BorderStyle.FixedSingle;
            TxtPercMulta.Font = new Font("Segoe UI", 12f);
            TxtPercMulta.Location = new Point(14, 42);
            TxtPercMulta.Name = "TxtPercMulta";
            TxtPercMulta.PlaceholderText = "0,00";
            TxtPercMulta.Size = new Size(110, 34);
            TxtPercMulta.TabIndex = 0;
            TxtPercMulta.Text = "5,00";
            TxtPercMulta.TextAlign = HorizontalAlignment.Center;
            TxtPercMulta.Leave += Txt_Leave;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Font = new Font("Segoe UI", 9f);
            label11.ForeColor = Color.Silver;
            label11.Location = new Point(133, 18);
            label11.Name = "label11";
            label11.Size = new Size(103, 20);
            label11.TabIndex = 1;
            label11.Text = "PRAZO (DIAS)";
            // 
            // TxtPrazoMulta
            // 
            TxtPrazoMulta.BackColor = Color.White;
            TxtPrazoMulta.BorderStyle = BorderStyle.FixedSingle;
            TxtPrazoMulta.Font = new Font("Segoe UI", 12f);
            TxtPrazoMulta.Location = new Point(136, 42);
            TxtPrazoMulta.Name = "TxtPrazoMulta";
            TxtPrazoMulta.PlaceholderText = "0";
            TxtPrazoMulta.Size = new Size(100, 34);
            TxtPrazoMulta.TabIndex = 1;
            TxtPrazoMulta.Text = "30";
            TxtPrazoMulta.TextAlign = HorizontalAlignment.Center;
            TxtPrazoMulta.Leave += Txt_Leave;
            // 
            // CbMultaVlFixo
            // 
            CbMultaVlFixo.Appearance = Appearance.Button;
            CbMultaVlFixo.BackColor = Color.FromArgb(45, 45, 48);
            CbMultaVlFixo.FlatAppearance.BorderSize = 0;
            CbMultaVlFixo.FlatAppearance.CheckedBackColor = Color.FromArgb(22, 163, 74);
            CbMultaVlFixo.FlatStyle = FlatStyle.Flat;
            CbMultaVlFixo.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
            CbMultaVlFixo.ForeColor = Color.White;
            CbMultaVlFixo.Location = new Point(248, 34);
            CbMultaVlFixo.Name = "CbMultaVlFixo";
            CbMultaVlFixo.Size = new Size(174, 50);
            CbMultaVlFixo.TabIndex = 2;
            CbMultaVlFixo.Text = "MULTA EM VALOR FIXO";
            CbMultaVlFixo.TextAlign = ContentAlignment.MiddleCenter;
            CbMultaVlFixo.UseVisualStyleBackColor = false;
            // 
            // groupBox5
            // 
            groupBox5.Controls.Add(label1);
            groupBox5.Controls.Add(TxtPrazoVencBoleto);
            groupBox5.Controls.Add(label29);
            groupBox5.Controls.Add(TxtCarteira);
            groupBox5.Controls.Add(CbAceite);
            groupBox5.Font = new Font("Segoe UI", 10f);
            groupBox5.ForeColor = Color.FromArgb(110, 170, 255);
            groupBox5.Location = new Point(455, 440);
            groupBox5.Name = "groupBox5";
            groupBox5.Size = new Size(436, 96);
            groupBox5.TabIndex = 5;
            groupBox5.TabStop = false;
            groupBox5.Text = "Outras informações";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9f);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(14, 24);
            label1.Name = "label1";
            label1.Size = new Size(147, 20);
            label1.TabIndex = 0;
            label1.Text = "VENCIMENTO (DIAS)";
            // 
            // TxtPrazoVencBoleto
            // 
            TxtPrazoVencBoleto.BackColor = Color.White;
            TxtPrazoVencBoleto.BorderStyle = BorderStyle.FixedSingle;
            TxtPrazoVencBoleto.Font = new Font("Segoe UI", 12f);
            TxtPrazoVencBoleto.Location = new Point(14, 42);
            TxtPrazoVencBoleto.Name = "TxtPrazoVencBoleto";
            TxtPrazoVencBoleto.PlaceholderText = "0";
            TxtPrazoVencBoleto.Size = new Size(150, 34);
            TxtPrazoVencBoleto.TabIndex = 0;
            TxtPrazoVencBoleto.Text = "30";
            TxtPrazoVencBoleto.TextAlign = HorizontalAlignment.Center;
            TxtPrazoVencBoleto.Leave += Txt_Leave;
            // 
            // label29
            // 
            label29.AutoSize = true;
            label29.Font = new Font("Segoe UI", 9f);
            label29.ForeColor = Color.Silver;
            label29.Location = new Point(176, 24);
            label29.Name = "label29";
            label29.Size = new Size(75, 20);
            label29.TabIndex = 1;
            label29.Text = "CARTEIRA";
            // 
            // TxtCarteira
            // 
            TxtCarteira.BackColor = Color.White;
            TxtCarteira.BorderStyle = BorderStyle.FixedSingle;
            TxtCarteira.Font = new Font("Segoe UI", 12f);
            TxtCarteira.Location = new Point(176, 42);
            TxtCarteira.MaxLength = 8;
            TxtCarteira.Name = "TxtCarteira";
            TxtCarteira.Size = new Size(90, 34);
            TxtCarteira.TabIndex = 1;
            TxtCarteira.Text = "09";
            TxtCarteira.TextAlign = HorizontalAlignment.Center;
            // 
            // CbAceite
            // 
            CbAceite.Appearance = Appearance.Button;
            CbAceite.BackColor = Color.FromArgb(45, 45, 48);
            CbAceite.FlatAppearance.BorderSize = 0;
            CbAceite.FlatAppearance.CheckedBackColor = Color.FromArgb(22, 163, 74);
            CbAceite.FlatStyle = FlatStyle.Flat;
            CbAceite.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
            CbAceite.ForeColor = Color.White;
            CbAceite.Location = new Point(278, 41);
            CbAceite.Name = "CbAceite";
            CbAceite.Size = new Size(144, 36);
            CbAceite.TabIndex = 2;
            CbAceite.Text = "ACEITE";
            CbAceite.TextAlign = ContentAlignment.MiddleCenter;
            CbAceite.UseVisualStyleBackColor = false;
            // 
            // label27
            // 
            label27.AutoSize = true;
            label27.Font = new Font("Segoe UI", 9f);
            label27.ForeColor = Color.Silver;
            label27.Location = new Point(12, 483);
            label27.Name = "label27";
            label27.Size = new Size(149, 20);
            label27.TabIndex = 11;
            label27.Text = "MENSAGEM LINHA 1";
            // 
            // TxtMsg1
            // 
            TxtMsg1.BackColor = Color.White;
            TxtMsg1.BorderStyle = BorderStyle.FixedSingle;
            TxtMsg1.CharacterCasing = CharacterCasing.Upper;
            TxtMsg1.Font = new Font("Segoe UI", 12f);
            TxtMsg1.Location = new Point(9, 506);
            TxtMsg1.Name = "TxtMsg1";
            TxtMsg1.Size = new Size(436, 34);
            TxtMsg1.TabIndex = 6;
            // 
            // label28
            // 
            label28.AutoSize = true;
            label28.Font = new Font("Segoe UI", 9f);
            label28.ForeColor = Color.Silver;
            label28.Location = new Point(11, 545);
            label28.Name = "label28";
            label28.Size = new Size(149, 20);
            label28.TabIndex = 10;
            label28.Text = "MENSAGEM LINHA 2";
            // 
            // TxtMsg2
            // 
            TxtMsg2.BackColor = Color.White;
            TxtMsg2.BorderStyle = BorderStyle.FixedSingle;
            TxtMsg2.CharacterCasing = CharacterCasing.Upper;
            TxtMsg2.Font = new Font("Segoe UI", 12f);
            TxtMsg2.Location = new Point(9, 568);
            TxtMsg2.Name = "TxtMsg2";
            TxtMsg2.Size = new Size(436, 34);
            TxtMsg2.TabIndex = 7;
            // 
            // BtSair
            // 
            BtSair.FlatStyle = FlatStyle.Flat;
            BtSair.ForeColor = Color.White;
            BtSair.Image = Properties.Resources.close;
            BtSair.Location = new Point(455, 566);
            BtSair.Name = "BtSair";
            BtSair.Size = new Size(190, 40);
            BtSair.TabIndex = 9;
            BtSair.Text = " SAIR";
            BtSair.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtSair.UseVisualStyleBackColor = false;
            BtSair.Visible = false;
            BtSair.Click += BtSair_Click;
            // 
            // BtSalvar
            // 
            BtSalvar.FlatStyle = FlatStyle.Flat;
            BtSalvar.ForeColor = Color.White;
            BtSalvar.Image = Properties.Resources.salvar20x20;
            BtSalvar.Location = new Point(703, 566);
            BtSalvar.Name = "BtSalvar";
            BtSalvar.Size = new Size(188, 40);
            BtSalvar.TabIndex = 8;
            BtSalvar.Text = " SALVAR";
            BtSalvar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += BtSalvar_Click;
            // 
            // ConfigBoleto
            // 
            AutoScaleDimensions = new SizeF(9f, 23f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(14, 14, 14);
            ClientSize = new Size(900, 640);
            Controls.Add(BtSalvar);
            Controls.Add(BtSair);
            Controls.Add(TxtMsg2);
            Controls.Add(label28);
            Controls.Add(TxtMsg1);
            Controls.Add(label27);
            Controls.Add(groupBox5);
            Controls.Add(groupBox3);
            Controls.Add(groupBox6);
            Controls.Add(groupBox2);
            Controls.Add(groupBox4);
            Controls.Add(groupBox1);
            Controls.Add(LbSub);
            Controls.Add(LbCabeçario);
            Font = new Font("Segoe UI", 10f);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Name = "ConfigBoleto";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Load += ConfigBoleto_Load;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox6.ResumeLayout(false);
            groupBox6.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox5.ResumeLayout(false);
            groupBox5.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
