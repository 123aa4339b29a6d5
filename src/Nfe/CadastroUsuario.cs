/*
 * Registers or edits one NFe issuer in the usuarios table and keeps that issuer's ACBrLib ini file
 * in step with the database row. On load the form captures the current PIS and COFINS rate texts
 * and rewrites the fixed ini settings through CarregarInicio. When IdUsuario is at least 1, it
 * also fills the NFe tab from the ini through LoadConfig. Saving checks the nickname, then runs
 * the insert or the update SQL, reads back the new id after an insert, and finally writes the ini
 * with Salvar_ArquivoIni. IdUsuario and Edicao are public fields read during Load and save, so
 * they need their values before the form loads. Other handlers look up a CNPJ online, test the web
 * service, pick the certificate, logo and XML folder, void unused note numbers, and offer a city
 * autocomplete read from a text file.
 */
using ACBrLib.Boleto;
using ACBrLib.NFe;
using BrinoNor.Conf;
using Microsoft.Win32;
using MySqlConnector;
using Newtonsoft.Json;
using System.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BrinoNor.Nfe
{
    public class CadastroUsuario : Form
    {
        /// <summary>
        /// Key that links this form to a usuarios row and to the ini file named
        /// ACBrLib{IdUsuario}.ini. At -1 no row exists yet: LoadConfig is skipped, voiding is
        /// refused, and the ini touched at load is ACBrLib-1.ini.
        /// </summary>
        public int IdUsuario = -1;
        /// <summary>
        /// Chooses the path in Bt_salvar_Click. True runs the UPDATE and keeps IdUsuario. False
        /// runs the INSERT and then replaces IdUsuario with the highest id in usuarios.
        /// </summary>
        public bool Edicao = false;
        /// <summary>
        /// Set to true as soon as the nickname check passes, before the SQL runs. It therefore
        /// stays true even when the write later fails.
        /// </summary>
        public bool Modificou = false;

        public CadastroUsuario()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Starts true so TxtCidade_TextChanged ignores text set before and during load. The city
        /// pickers set it again while they write the chosen name into TxtCidade, so that write does
        /// not restart the search.
        /// </summary>
        private bool BloquearText = true;
        /// <summary>
        /// Rates as they stood at load, already in SQL literal form, for example "1,65" becomes
        /// "1.65". Both save paths use them as the WHERE value that moves products still carrying
        /// the old rate to the new one.
        /// </summary>
        string vlPisAnt = "";
        string vlCofinsAnt = "";
        private void CadastroUsuario_Load(object sender, EventArgs e)
        {
 
           
            // Runs first, so it sees the designer default "0,0000" or whatever was placed in
            // TxtPis before showing. Text that is not a number becomes NULL, and since "= NULL" is
            // never true in SQL, the product update then changes no rows.
            vlPisAnt = Global.E_numero(TxtPis.Text) ? TxtPis.Text.Replace(',','.') : "NULL";
            vlCofinsAnt = Global.E_numero(TxtCofins.Text) ? TxtCofins.Text.Replace(',','.') : "NULL";
 



            // Runs for a new issuer too, so the fixed settings exist in the file before the first
            // save writes the rest.
            CarregarInicio();
            BloquearText = false;
            // A new issuer has no stored certificate, environment or folders to show, so the NFe
            // tab keeps its designer defaults, such as Homologação checked.
            if (IdUsuario < 1) return;

            try
            {
                // A failure here only shows its message. The form stays open with whatever NFe
                // fields were filled before the exception.
                LoadConfig();
            }
            catch (Exception ex) 
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Copies the saved ACBrLib settings into the NFe tab: UF, environment, certificate path,
        /// password and serial, XML folder and logo. The base64 certificate data is kept in
        /// txtCertPath.PlaceholderText, from which Salvar_ArquivoIni and BtStatusServiço read it
        /// back.
        /// </summary>
        private void LoadConfig()
        {
            var n = new ACBrLib.NFe.ACBrNFe("", "");
            n.ConfigLer(System.IO.Path.Combine(Global.DiretorioConfigInterno, $"ACBrLib{IdUsuario}.ini"));
            cmbUfDestino.SelectedItem = n.Config.DFe.UF;
            var amb = n.Config.Ambiente;
            // Both radio buttons come from the one stored value. An environment matching neither
            // leaves both unchecked, and a later save would then write Produção, because the ini
            // code tests only rdbHomologacao.
            rdbHomologacao.Checked = amb == ACBrLib.Core.DFe.TipoAmbiente.taHomologacao;
            rdbProducao.Checked = amb == ACBrLib.Core.DFe.TipoAmbiente.taProducao;
            txtCertPath.Text = n.Config.DFe.ArquivoPFX;
            txtCertPath.PlaceholderText = n.Config.DFe.DadosPFX;
            txtCertPassword.Text = n.Config.DFe.Senha;
            txtCertNumero.Text = n.Config.DFe.NumeroSerie;

            txtArqNFe.Text = n.Config.PathNFe;
            txtLogomarca.Text = n.Config.DANFe.PathLogo;
            n.Dispose();
        }

        private void Bt_salvar_Click(object sender, EventArgs e)
        {
            // Nothing is written for a nickname shorter than 2 characters. For example, "A" stops
            // here with a warning.
            if (TxtApelido.Text.Length < 2)
            {
                Global.Aviso("O campo apelido,nome deve conter pelo menos 2 letras...");
                return;
            }

            Modificou = true;

            // SalvarEdiçao returns nothing, so Salvar_ArquivoIni below runs after it in every
            // case. SalvarCadastro returns false on a failed insert, which skips both the id
            // read-back and the ini.
            if (Edicao)
                SalvarEdiçao();
            else if (!SalvarCadastro())
                return;

            // A new issuer has no id until its row exists, and the ini file name is built from the
            // id. So the id of each new issuer must be read back here, before Salvar_ArquivoIni
            // runs. The cast unboxes, so the column must come back as Int32.
            if (!Edicao)
            {
                DataTable dx = MySql.ReadMySql("select max(Id) from usuarios",1);
                // With no row read, the handler ends without writing the ini, and IdUsuario keeps
                // its old value.
                if (dx.Rows.Count == 0) return;
                IdUsuario = (int)dx.Rows[0][0];
            }
            // Reads the NFe tab controls. Limpar_inf does not clear them after an insert, so the
            // values typed for the new issuer still reach its ini.
            Salvar_ArquivoIni();
        }

        /// <summary>
        /// Builds one INSERT for the issuer from both data tabs. It returns false when
        /// MySql.WriteMySql reports failure. On success it refreshes the issuer list, clears the
        /// information tab and returns true so the caller writes the ini.
        /// </summary>
        private bool SalvarCadastro()
        {
            // Each text field is upper-cased, trailing spaces are trimmed, and
            // MySqlHelper.EscapeString is applied so a quote in the text cannot end the '...'
            // literal it is placed in.
            string Nome = MySqlHelper.EscapeString(TxtNome.Text.ToUpper().TrimEnd());
            string Apelido = MySqlHelper.EscapeString(TxtApelido.Text.ToUpper().TrimEnd());
            string Bairro = MySqlHelper.EscapeString(TxtBairro.Text.ToUpper().TrimEnd());
            string Ender = MySqlHelper.EscapeString(TxtEnder.Text.ToUpper().TrimEnd());
            string Cidade = MySqlHelper.EscapeString(TxtCidade.Text.ToUpper().TrimEnd());
            // The CEP is stored as digits only, for example "12345-678" becomes "12345678".
            string Cep = MySqlHelper.EscapeString(TxtCep.Text.ToUpper().TrimEnd().Replace("-", ""));
            string Ie = MySqlHelper.EscapeString(TxtIncrissaoEstadual.Text.ToUpper().TrimEnd());
            string Tel = MySqlHelper.EscapeString(TxtTel.Text.ToUpper().TrimEnd());
            string Email = MySqlHelper.EscapeString(TxtEmail.Text.ToUpper().TrimEnd());
            string Uf = MySqlHelper.EscapeString(CbUf.Text.ToUpper().TrimEnd());
            string Cmun = MySqlHelper.EscapeString(TxtCodMun.Text.ToUpper().TrimEnd());
            string Numero = MySqlHelper.EscapeString(TxtNumero.Text.ToUpper().TrimEnd());
            string Beneficio = MySqlHelper.EscapeString(TxtBeneficio.Text.ToUpper().TrimEnd());
            string ClasseIbsCbs = MySqlHelper.EscapeString(TxtClasseIbsCbs.Text.ToUpper().TrimEnd());
            // Removes '.', '-' and '/' from the masked text. A mask that is not fully typed stores
            // an empty string rather than a partial number.
            string Cpf_cnpj = TxtCpf.MaskCompleted ? MySqlHelper.EscapeString(TxtCpf.Text.Replace(".", "").Replace("-", "").Replace("/", "")) : "";
            string cst = "";
            // These unboxing casts need each combo to hold boxed enum values and to have a
            // selection. A null SelectedItem throws here, before any SQL is sent.
            var crt = (ACBrLib.Core.NFe.CRT)CbCrt.SelectedItem;
            var mdicms = (ACBrLib.NFe.MotivoDesoneracaoICMS)CbMdIcms.SelectedItem;
            var cstipi = (ACBrLib.NFe.CSTIPI)CbCstIpi.SelectedItem;
            // With no CST selected for IBS/CBS, the stored value is -1.
            var cstIbsCbs = CmbCstIbsCbs.SelectedIndex >= 0 ? (ACBrLib.Core.DFe.CSTIBSCBS)CmbCstIbsCbs.SelectedItem : (ACBrLib.Core.DFe.CSTIBSCBS)(-1);
            // The CST code length follows the regime: regime normal keeps the first 2 characters
            // of the item text, any other CRT keeps 3. For example, an item starting "101" gives
            // "101". CbCrt_SelectedIndexChanged makes sure the matching list has a selection.
            if (crt == ACBrLib.Core.NFe.CRT.crtRegimeNormal)
            {
                cst = CbCstNormal.SelectedItem.ToString().Substring(0, 2);
            }
            else
            {
                cst = CbCstSimplesNacional.SelectedItem.ToString().Substring(0, 3);
            }


            String TxtTrPis, TxtTrCofins;
            TxtTrPis = CbTribPis.SelectedItem?.ToString() ?? "";
            TxtTrCofins = CbTribCofins.SelectedItem?.ToString() ?? "";
            string serie = MySqlHelper.EscapeString(TxtSerie.Text);

            int IdTrPis, IdTrCofins;
            {
                // The tributação code is the text before the '-': a '-' in the second position
                // means a one-digit code, otherwise two digits are used. For example, "1-..."
                // gives 1 and "49-..." gives 49. With no selection the text is "", and Substring
                // throws before anything is written.
                if (TxtTrPis.Substring(1, 1) == "-")
                    IdTrPis = Convert.ToInt32(TxtTrPis.Substring(0, 1));
                else
                    IdTrPis = Convert.ToInt32(TxtTrPis.Substring(0, 2));


                if (TxtTrCofins.Substring(1, 1) == "-")
                    IdTrCofins = Convert.ToInt32(TxtTrCofins.Substring(0, 1));
                else
                    IdTrCofins = Convert.ToInt32(TxtTrCofins.Substring(0, 2));

            }

            // Rates go into the SQL unquoted. Text accepted by Global.E_numero has its comma
            // turned into a dot, so "1,65" becomes 1.65. Anything else becomes 0.
            string TxtPis = Global.E_numero(this.TxtPis.Text) ? this.TxtPis.Text.Replace(',', '.') : "0";
            string TxtCofins = Global.E_numero(this.TxtCofins.Text) ? this.TxtCofins.Text.Replace(',', '.') : "0";
            string TxtAlicota = Global.E_numero(this.TxtAlicota.Text) ? this.TxtAlicota.Text.Replace(',', '.') : "0";
            string TxtAlicotaCbs = Global.E_numero(this.TxtAlicotaCbs.Text) ? this.TxtAlicotaCbs.Text.Replace(',', '.') : "0";
            string TxtAlicotaIsb = Global.E_numero(this.TxtAlicotaIsb.Text) ? this.TxtAlicotaIsb.Text.Replace(',', '.') : "0";
            // Turns the UF abbreviation into its numeric code. First throws when the text is not
            // in Global.ListUf, for example with no UF chosen.
            int n1 = Global.ListUf.First(x => x.Nome.Equals(CbUf.Text)).Codigo;

            // One call sends three statements: the insert, then two updates that give the new PIS
            // and COFINS rates to products still holding the load-time values. For example, with
            // TxtPis loaded as "0,0000" and saved as "1,65", products with vlPis 0 become 1.65.
            if (!MySql.WriteMySql($"insert into Usuarios(nome,nomeFantasia,bairro,ender,municipio,cep,ie,email,tel,Uf,cpf_cnpj,numero,cMun,cUf,crt,CstIcms,Md_Icms,tPis,tCofins,CstIpi,Serie,vlPis,vlCofins,Beneficio,Alicota,vlCbs,vlIbs,CstIbsCbs,classeIbsCbs)value" +
                $"('{Nome}','{Apelido}','{Bairro}','{Ender}','{Cidade}'," +
                $"'{Cep}','{Ie}','{Email}','{Tel}','{Uf}','{Cpf_cnpj}','{Numero}','{Cmun}',"+
                $"{n1},{(int)crt},'{cst}',{(int)mdicms},{IdTrPis},{IdTrCofins},"+
                $"{(int)cstipi},'{serie}',{TxtPis},{TxtCofins},'{Beneficio}',{TxtAlicota},"+
                $"{TxtAlicotaCbs},{TxtAlicotaIsb},{(int)cstIbsCbs},'{ClasseIbsCbs}');"+

                $"update produtos set vlPis = {TxtPis} where vlPis = {vlPisAnt};"+
                $"update produtos set vlCofins = {TxtCofins} where vlCofins = {vlCofinsAnt};"
                ,1))
            return false;

            Config.AtualizarEmissoresNfe();
            // Only the information tab text boxes are cleared. Combos, tax values and NFe tab
            // fields stay as they are for the next registration.
            Limpar_inf();
            Global.Aviso("Cadastrado com sucesso.");
            TxtCpf.Focus();
            return true;
        }

        /// <summary>
        /// Same field preparation as SalvarCadastro, applied as an UPDATE of the row whose Id is
        /// IdUsuario, with the same two product-rate updates in the same call. It closes the form
        /// only when the write succeeds; on failure the form stays open.
        /// </summary>
        private void SalvarEdiçao()
        {
            string Nome = MySqlHelper.EscapeString(TxtNome.Text.ToUpper().TrimEnd());
            string Apelido = MySqlHelper.EscapeString(TxtApelido.Text.ToUpper().TrimEnd());
            string Bairro = MySqlHelper.EscapeString(TxtBairro.Text.ToUpper().TrimEnd());
            string Ender = MySqlHelper.EscapeString(TxtEnder.Text.ToUpper().TrimEnd());
            string Cidade = MySqlHelper.EscapeString(TxtCidade.Text.ToUpper().TrimEnd());
            string Cep = MySqlHelper.EscapeString(TxtCep.Text.ToUpper().TrimEnd().Replace("-", ""));
            string Ie = MySqlHelper.EscapeString(TxtIncrissaoEstadual.Text.ToUpper().TrimEnd());
            string Tel = MySqlHelper.EscapeString(TxtTel.Text.ToUpper().TrimEnd());
            string Email = MySqlHelper.EscapeString(TxtEmail.Text.ToUpper().TrimEnd());
            string Cmun = MySqlHelper.EscapeString(TxtCodMun.Text.ToUpper().TrimEnd());
            string Numero = MySqlHelper.EscapeString(TxtNumero.Text.ToUpper().TrimEnd());
            string Uf = MySqlHelper.EscapeString(CbUf.Text.ToUpper().TrimEnd());
            string Beneficio = MySqlHelper.EscapeString(TxtBeneficio.Text.ToUpper().TrimEnd());
            string Cpf_cnpj = TxtCpf.MaskCompleted ? MySqlHelper.EscapeString(TxtCpf.Text.Replace(".", "").Replace("-", "").Replace("/", "")) : "";
            string ClasseIbsCbs = MySqlHelper.EscapeString(TxtClasseIbsCbs.Text.ToUpper().TrimEnd());
            var crt = (ACBrLib.Core.NFe.CRT)CbCrt.SelectedItem;
            var mdicms = (ACBrLib.NFe.MotivoDesoneracaoICMS)CbMdIcms.SelectedItem;
            var cstipi = (ACBrLib.NFe.CSTIPI)CbCstIpi.SelectedItem;
            var cstIbsCbs = CmbCstIbsCbs.SelectedIndex >= 0 ? (ACBrLib.Core.DFe.CSTIBSCBS)CmbCstIbsCbs.SelectedItem : (ACBrLib.Core.DFe.CSTIBSCBS)(-1);
            string serie = MySqlHelper.EscapeString(TxtSerie.Text);
            string TxtTrPis, TxtTrCofins;


            TxtTrPis = CbTribPis.SelectedItem?.ToString() ?? "";
            TxtTrCofins = CbTribCofins.SelectedItem?.ToString() ?? "";

            int IdTrPis, IdTrCofins;
            {
                if (TxtTrPis.Substring(1, 1) == "-")
                    IdTrPis = Convert.ToInt32(TxtTrPis.Substring(0, 1));
                else
                    IdTrPis = Convert.ToInt32(TxtTrPis.Substring(0, 2));

                if (TxtTrCofins.Substring(1, 1) == "-")
                    IdTrCofins = Convert.ToInt32(TxtTrCofins.Substring(0, 1));
                else
                    IdTrCofins = Convert.ToInt32(TxtTrCofins.Substring(0, 2));
            }


            int n1 = Global.ListUf.First(x => x.Nome.Equals(CbUf.Text)).Codigo;

            // Same regime rule as the insert: 2 characters for regime normal, 3 for the other
            // CRTs.
            string cst = "";
            if (crt == ACBrLib.Core.NFe.CRT.crtRegimeNormal)
            {
                cst = CbCstNormal.SelectedItem.ToString().Substring(0, 2);
            }
            else
            {
                cst = CbCstSimplesNacional.SelectedItem.ToString().Substring(0, 3);
            }

            string TxtPis = Global.E_numero(this.TxtPis.Text) ? this.TxtPis.Text.Replace(',', '.') : "0";
            string TxtCofins = Global.E_numero(this.TxtCofins.Text) ? this.TxtCofins.Text.Replace(',', '.') : "0";
            string TxtAlicota = Global.E_numero(this.TxtAlicota.Text) ? this.TxtAlicota.Text.Replace(',', '.') : "0";
            string TxtAlicotaCbs = Global.E_numero(this.TxtAlicotaCbs.Text) ? this.TxtAlicotaCbs.Text.Replace(',', '.') : "0";
            string TxtAlicotaIsb = Global.E_numero(this.TxtAlicotaIsb.Text) ? this.TxtAlicotaIsb.Text.Replace(',', '.') : "0";

            // The WHERE clause uses IdUsuario as loaded, so the row edited is the one whose ini
            // LoadConfig read.
            if (!MySql.WriteMySql($"update Usuarios set nome='{Nome}',nomeFantasia='{Apelido}',bairro='{Bairro}',ender='{Ender}',municipio='{Cidade}',cep='{Cep}',ie='{Ie}',email='{Email}',tel='{Tel}',Uf='{Uf}',cpf_cnpj='{Cpf_cnpj}',cMun='{Cmun}',numero='{Numero}',"+ 
                $"cUf={n1},"+
                $"crt={(int)crt},"+
                $"Beneficio='{Beneficio}',Alicota={TxtAlicota},vlCbs={TxtAlicotaCbs},vlIbs={TxtAlicotaIsb},"+
                $"cstIbsCbs={(int)cstIbsCbs},classeIbsCbs='{ClasseIbsCbs}',CstIcms='{cst}',"+
                $"Md_Icms={(int)mdicms},vlPis={TxtPis},vlCofins={TxtCofins},"+
                $"tPis={IdTrPis},"+
                $"tCofins={IdTrCofins},"+
                $"CstIpi={(int)cstipi},Serie='{serie}' where Id={IdUsuario};"+
                         $"update produtos set vlPis = {TxtPis} where vlPis = {vlPisAnt};" +
                $"update produtos set vlCofins = {TxtCofins} where vlCofins = {vlCofinsAnt};",1))
                return;

            Config.AtualizarEmissoresNfe();
            // Close is followed by Salvar_ArquivoIni in Bt_salvar_Click, which still reads this
            // form's NFe controls.
            this.Close();
        }



        /// <summary>
        /// This loads this issuer's ini file, overwrites the fixed settings and the values from the
        /// NFe tab, and writes the file back. An exception while doing so is shown in a message box.
        /// </summary>
        private void Salvar_ArquivoIni()
        {
            // Created here because PathSalvar is set to this folder below.
            if (!Directory.Exists(@"C:\BrinoNor"))
                Directory.CreateDirectory(@"C:\BrinoNor");

            var n = new ACBrLib.NFe.ACBrNFe("","");
            // Loads the existing file first, so settings not assigned below keep their stored
            // values.
            n.ConfigLer(System.IO.Path.Combine(Global.DiretorioConfigInterno, $"ACBrLib{IdUsuario}.ini"));

            try
            {
                n.Config.AtualizarXMLCancelado = true;
                n.Config.ExibirErroSchema = false;
                n.Config.FormatoAlerta = "TAG:%TAGNIVEL% ID:%ID%/%TAG%(%DESCRICAO%) - %MSG%.";
                n.Config.FormaEmissao = ACBrLib.Core.DFe.TipoEmissao.teNormal;
                n.Config.ModeloDF = ACBrLib.Core.NFe.ModeloNFe.moNFe;
                n.Config.VersaoDF = ACBrLib.Core.NFe.VersaoNFe.ve400;
                n.Config.RetirarAcentos = true;
                n.Config.SalvarWS = false;
                n.Config.PathSalvar = @"C:\BrinoNor";
                n.Config.PathSchemas = "";
                n.Config.IdCSC = "";
                n.Config.CSC = "";
                // UF and environment come straight from the NFe tab. If cmbUfDestino has no
                // selection, an empty UF is written.
                n.Config.DFe.UF = cmbUfDestino.Text;
                n.Config.SSLType = ACBrLib.Core.DFe.SSLType.LT_TLSv1_2;
                n.Config.Timeout = 5000;
                n.Config.Ambiente =
                    rdbHomologacao.Checked ? ACBrLib.Core.DFe.TipoAmbiente.taHomologacao : ACBrLib.Core.DFe.TipoAmbiente.taProducao;
                n.Config.Visualizar = false;
                n.Config.SalvarWS = false;
                n.Config.AjustaAguardaConsultaRet = false;
                n.Config.AguardarConsultaRet = 0;
                n.Config.Tentativas = 5;
                n.Config.IntervaloTentativas = 1000;
                n.Config.Proxy.Servidor = "";
                n.Config.Proxy.Porta = "";
                n.Config.Proxy.Usuario = "";
                n.Config.Proxy.Senha = "";
                n.Config.DFe.SSLCryptLib = ACBrLib.Core.DFe.SSLCryptLib.cryOpenSSL;
                n.Config.DFe.SSLHttpLib = ACBrLib.Core.DFe.SSLHttpLib.httpOpenSSL;
                n.Config.DFe.SSLXmlSignLib = ACBrLib.Core.DFe.SSLXmlSignLib.xsLibXml2;
                // Both forms of the certificate are written: the file path from the text, and the
                // base64 content held in PlaceholderText.
                n.Config.DFe.ArquivoPFX = txtCertPath.Text;
                n.Config.DFe.Senha = txtCertPassword.Text;
                n.Config.DFe.NumeroSerie = txtCertNumero.Text;
                n.Config.DFe.DadosPFX = txtCertPath.PlaceholderText;
                n.Config.SalvarGer = false;
                n.Config.SepararPorMes = true;
                n.Config.AdicionarLiteral = false;
                n.Config.EmissaoPathNFe = false;
                n.Config.SalvarArq = true;
                n.Config.SepararPorCNPJ = true;
                n.Config.SepararPorModelo = true;
                // NFe, inutilização and event files all go to the same folder.
                n.Config.PathNFe = txtArqNFe.Text;
                n.Config.PathInu = txtArqNFe.Text;
                n.Config.PathEvento = txtArqNFe.Text;
                n.Config.DANFe.TipoDANFE = ACBrLib.Core.NFe.TipoDANFE.tiRetrato;
                n.Config.DANFe.PathLogo = txtLogomarca.Text;
                n.Config.ValidarDigest = false;

                // The call is inside the try, so a write failure reaches the message box below
                // instead of the save handler.
                n.ConfigGravar("");

                n.Dispose();
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// This runs on every load, including for a new issuer. It writes only the fixed settings
        /// and leaves the certificate, environment and folder values already in the file as they
        /// are. Errors are swallowed here.
        /// </summary>
        private void CarregarInicio()
        {
            // Only the logs folder is created here. C:\BrinoNor is created by Salvar_ArquivoIni at
            // save time.
            if (!Directory.Exists(@"C:\BrinoNorLogs"))
                Directory.CreateDirectory(@"C:\BrinoNorLogs");

            var n = new ACBrLib.NFe.ACBrNFe("", "");
            // Unlike Salvar_ArquivoIni, this leaves FormatoAlerta, PathSalvar and DFe.UF untouched
            // as well.
            n.ConfigLer(System.IO.Path.Combine(Global.DiretorioConfigInterno, $"ACBrLib{IdUsuario}.ini"));

            try
            {
                n.Config.AtualizarXMLCancelado = true;
                n.Config.ExibirErroSchema = false;
                n.Config.FormaEmissao = ACBrLib.Core.DFe.TipoEmissao.teNormal;
                n.Config.ModeloDF = ACBrLib.Core.NFe.ModeloNFe.moNFe;
                n.Config.VersaoDF = ACBrLib.Core.NFe.VersaoNFe.ve400;
                n.Config.RetirarAcentos = true;
                n.Config.SalvarWS = false;
                n.Config.PathSchemas = "";
                n.Config.IdCSC = "";
                n.Config.CSC = "";
                n.Config.SSLType = ACBrLib.Core.DFe.SSLType.LT_TLSv1_2;
                n.Config.Timeout = 5000;
                n.Config.Visualizar = false;
                n.Config.SalvarWS = false;
                n.Config.AjustaAguardaConsultaRet = false;
                n.Config.AguardarConsultaRet = 0;
                n.Config.Tentativas = 5;
                n.Config.IntervaloTentativas = 1000;
                n.Config.Proxy.Servidor = "";
                n.Config.Proxy.Porta = "";
                n.Config.Proxy.Usuario = "";
                n.Config.Proxy.Senha = "";
                n.Config.DFe.SSLCryptLib = ACBrLib.Core.DFe.SSLCryptLib.cryOpenSSL;
                n.Config.DFe.SSLHttpLib = ACBrLib.Core.DFe.SSLHttpLib.httpOpenSSL;
                n.Config.DFe.SSLXmlSignLib = ACBrLib.Core.DFe.SSLXmlSignLib.xsLibXml2;
                n.Config.SalvarGer = false;
                n.Config.SepararPorMes = true;
                n.Config.AdicionarLiteral = false;
                n.Config.EmissaoPathNFe = false;
                n.Config.SalvarArq = true;
                n.Config.SepararPorCNPJ = true;
                n.Config.SepararPorModelo = true;
                n.Config.DANFe.TipoDANFE = ACBrLib.Core.NFe.TipoDANFE.tiRetrato;
                n.Config.ValidarDigest = false;

                n.ConfigGravar("");

                n.Dispose();
                Application.DoEvents();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears the information tab text boxes only. CbUf, CbPessoaFisica and every tax and NFe
        /// control keep their values.
        /// </summary>
        private void Limpar_inf()
        {
            TxtApelido.Text = ""; TxtNome.Text = ""; TxtCidade.Text = ""; TxtCompl.Text = ""; TxtCpf.Text = ""; TxtEnder.Text = ""; TxtIncrissaoEstadual.Text = ""; TxtTel.Text = ""; TxtBairro.Text = ""; TxtEmail.Text = ""; TxtCep.Text = ""; TxtCodMun.Text = "";  TxtNumero.Text = "";
        }


        private void Bt_cancelar_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Enter, key value 13, moves focus along a fixed chain from CPF to Numero. Enter on Numero
        /// clicks Save. SuppressKeyPress keeps the Enter from reaching the focused control.
        /// </summary>
        private void Editar_Cadastrar_Clientes_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue != 13) return;
            e.SuppressKeyPress = true;
            if (TxtCpf.Focused)
            { TxtNome.Focus();}
            else
                if(TxtNome.Focused && TxtApelido.Text.Length == 0)
            { TxtApelido.Text = TxtNome.Text; TxtApelido.Focus(); }
            else
            if (TxtNome.Focused)
            { TxtApelido.Focus(); }
            else
            if (TxtApelido.Focused)
            { TxtEnder.Focus(); }
            else
            if (TxtEnder.Focused)
            { TxtBairro.Focus(); }
            else
            if (TxtBairro.Focused)
            { TxtCidade.Focus(); }
            else
            if (TxtCidade.Focused)
            { TxtCompl.Focus(); }
            else
            if (TxtCompl.Focused)
            { TxtEmail.Focus(); }
            else
            if (TxtEmail.Focused)
            { TxtCodMun.Focus(); }
            else
            if (TxtCodMun.Focused)
            { TxtIncrissaoEstadual.Focus(); }
            else
            if (TxtIncrissaoEstadual.Focused)
            { TxtCep.Focus(); }
            else
            if (TxtCep.Focused)
            { TxtTel.Focus(); }
            else
            if(TxtTel.Focused)
            { TxtNumero.Focus(); }else
            if(TxtNumero.Focused)
            { BtSalvar.PerformClick(); }

        }

        /// <summary>
        /// Strips the CNPJ mask, rejects it when Global.ValidaCnpj fails, then queries
        /// ConsultaCnpj.Buscar on a pool thread. The JSON result fills the information tab through
        /// Invoke, because only the UI thread may touch the controls. Error messages are shown from
        /// the pool thread.
        /// </summary>
        private async void BtConsultar_Click(object sender, EventArgs e)
        {
            var Cnpj = TxtCpf.Text.Replace(".", "").Replace("/", "").Replace("-", "");
            if (!Global.ValidaCnpj(Cnpj))
            {
                MessageBox.Show("Cnpj invalido.");
                return;
            }

            await Task.Run(async () =>
            {
                try
                {
                    var (Sucesso, Resultado, Erro) = await ConsultaCnpj.Buscar(Cnpj);
                    if(Sucesso)
                    {
                        Global.RootCnpj cliente = JsonConvert.DeserializeObject<Global.RootCnpj>(Resultado);
                        this.Invoke(new MethodInvoker(() =>
                        {
                            // The company name fills both Nome and Apelido, so the nickname check
                            // on save passes whenever a name was returned.
                            TxtApelido.Text = cliente.company.Name;
                            TxtNome.Text = cliente.company.Name;
                            TxtEnder.Text = cliente.address.street;
                            TxtBairro.Text = cliente.address.district;
                            // Setting TxtCidade.Text raises TextChanged with BloquearText already
                            // false, so the city list may open with matches for the returned name.
                            TxtCidade.Text = cliente.address.city;
                            TxtCompl.Text = cliente.address.details;
                            TxtCep.Text = cliente.address.zip;
                            TxtNumero.Text = cliente.address.number;
                            TxtCodMun.Text = cliente.address.municipality.ToString();
                            // Only the first registration and the first e-mail are used, and only
                            // when the lists are not empty.
                            if (cliente.registrations.Count() > 0)
                                TxtIncrissaoEstadual.Text = cliente.registrations[0].number;
                            if (cliente.emails.Count() > 0)
                                TxtEmail.Text = cliente.emails[0].address;
                            // The state is selected only when its text is one of CbUf's items.
                            // Otherwise the previous UF stays.
                            if (CbUf.Items.Contains(cliente.address.state))
                            {
                                CbUf.SelectedItem = cliente.address.state;
                            }
                        }));
                        return;
                    }
                        MessageBox.Show(Erro);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
            });

        }

        /// <summary>
        /// Switches TxtCpf between an 11-digit CPF mask and a 14-digit CNPJ mask. The text is
        /// cleared first so digits typed under one mask are not reread under the other. The online
        /// lookup accepts only CNPJ, so it is disabled for pessoa física.
        /// </summary>
        private void CbPessoaFisica_CheckedChanged(object sender, EventArgs e)
        {
            TxtCpf.Text = "";
            if (CbPessoaFisica.Checked)
                TxtCpf.Mask = "000,000,000-00";
            else
                TxtCpf.Mask = "00,000,000/0000-00";

            BtConsultar.Enabled = !CbPessoaFisica.Checked;
            TxtCpf.Focus();
        }

        /// <summary>
        /// Builds the configuration in memory from the stored ini plus the current NFe tab values,
        /// and nothing is written back. This lets unsaved certificate or environment choices be
        /// tested before saving.
        /// </summary>
        private void BtStatusServiço_Click(object sender, EventArgs e)
        {
            var n = new ACBrLib.NFe.ACBrNFe("", "");
            n.ConfigLer(System.IO.Path.Combine(Global.DiretorioConfigInterno, $"ACBrLib{IdUsuario}.ini"));
            n.Config.DFe.UF = cmbUfDestino.Text;
            n.Config.Ambiente =
                rdbHomologacao.Checked ? ACBrLib.Core.DFe.TipoAmbiente.taHomologacao : ACBrLib.Core.DFe.TipoAmbiente.taProducao;
            n.Config.DFe.ArquivoPFX = txtCertPath.Text;
            n.Config.DFe.Senha = txtCertPassword.Text;
            n.Config.DFe.NumeroSerie = txtCertNumero.Text;
            n.Config.DFe.DadosPFX = txtCertPath.PlaceholderText;
            n.Config.PathNFe = txtArqNFe.Text;
            n.Config.PathInu = txtArqNFe.Text;
            n.Config.PathEvento = txtArqNFe.Text;

            try
            {
                var xt = n.StatusServico();
                MessageBox.Show(xt.Resposta);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            n.Dispose();
        }

        private void BtnSelectLog_Click(object sender, EventArgs e)
        { 
            // An empty result from the dialog clears the logo path.
            txtLogomarca.Text = Helpers.OpenFile(@"Image files (*.bmp, *.jpeg, *.png) | *.bmp; *.jpeg; *.png", @"Abrir");
        }

        /// <summary>
        /// Stores the chosen PFX path, plus its content as base64 in PlaceholderText, asks for the
        /// password, and then loads that certificate data into an ACBrNFe instance. Any exception
        /// on the way clears the path, the data and the password together, so a certificate the
        /// library cannot load is not kept half set.
        /// </summary>
        private void BtnSelecionarCertificado_Click(object sender, EventArgs e)
        {
            string pfxPath = Helpers.OpenFile(@"Arquivos PFX (*.pfx)|*.pfx|Todos os Arquivos (*.*)|*.*", @"Abrir");

            // A cancelled dialog gives no existing file, so the current certificate fields stay as
            // they were.
            if (!File.Exists(pfxPath)) return;
            byte[] pfxData = File.ReadAllBytes(pfxPath);
            try
            {
                txtCertPath.Text = pfxPath;

                txtCertPath.PlaceholderText = Convert.ToBase64String(pfxData);
                string senha = "";
                InputBox.Show(@"Senha certificado digital", @"Digite a senha", false, ref senha);
                txtCertPassword.Text = senha;

                var n = new ACBrLib.NFe.ACBrNFe("", "");
                n.ConfigLer(System.IO.Path.Combine(Global.DiretorioConfigInterno, $"ACBrLib{IdUsuario}.ini"));
                n.Config.DFe.Senha = txtCertPassword.Text;
                n.Config.DFe.NumeroSerie = txtCertNumero.Text;
                n.Config.DFe.DadosPFX = txtCertPath.PlaceholderText;
                // Its result is not used. The call matters only because an exception from it sends
                // the method to the catch below.
                n.ObterCertificados();
                n.Dispose();
            }
            catch (Exception ex)
            {
                txtCertPassword.Text = "";
                txtCertPath.Text = "";
                txtCertPath.PlaceholderText = "";
                Global.Aviso(ex.Message);
            }
        }

        private void BtnSelecionarPathXml_Click(object sender, EventArgs e)
        {
            txtArqNFe.Text = Helpers.SelectFolder();
        }

        /// <summary>
        /// Shows the CST list that matches the tax regime and selects its first item, so the save
        /// code always finds a SelectedItem in the visible list.
        /// </summary>
        private void CbCrt_SelectedIndexChanged(object sender, EventArgs e)
        {
            var idx =(ACBrLib.Core.NFe.CRT)CbCrt.SelectedItem;
            if (idx == ACBrLib.Core.NFe.CRT.crtRegimeNormal)
            {
                CbCstNormal.Visible = true;
                CbCstSimplesNacional.Visible = false;
                CbCstNormal.SelectedIndex = 0;
            }
            else
            {
                CbCstSimplesNacional.Visible = true;
                CbCstNormal.Visible = false;
                CbCstSimplesNacional.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Voids unused NFe numbers for this issuer. It refuses an unsaved issuer, reads CNPJ,
        /// series and name from usuarios, lists the numbers without authorization as ranges in
        /// TelaInutilizar, and on OK runs Inutilizacao.Inutilizar for model 55 in the current year.
        /// Optionally it sends the resulting XML by WhatsApp.
        /// </summary>
        private async void BtInutilizarNota_Click(object sender, EventArgs e)
        {
            if (IdUsuario < 1)
            {
                Global.Aviso("Salve o cadastro do emissor antes de inutilizar.");
                return;
            }
            DataTable a = MySql.ReadMySql($"select Cpf_Cnpj, Serie, Nome from usuarios where Id = {IdUsuario}");
            if (MySql.Error || a.Rows.Count == 0) return;
            string cnpj = Convert.ToString(a.Rows[0]["Cpf_Cnpj"])?.Trim() ?? "";
            // A NULL series is treated as series 1.
            int serie = a.Rows[0]["Serie"] == DBNull.Value ? 1 : Convert.ToInt32(a.Rows[0]["Serie"]);
            string nome = Convert.ToString(a.Rows[0]["Nome"])?.Trim() ?? "";
            int ano = DateTime.Now.Year;
            // Fewer than 11 characters, the length of a CPF, counts as no document on file.
            if (cnpj.Length < 11) { Global.Aviso("O emissor está sem CNPJ/CPF no cadastro."); return; }

            List<int> buracos = Inutilizacao.NaoAutorizadas(cnpj, serie);
            string cab = $"{nome}  •  CNPJ/CPF {cnpj}\nSérie {serie}  •  Modelo 55  •  Ano {ano}";
            using var tela = new TelaInutilizar(cab, null, Inutilizacao.Lista(Inutilizacao.Faixas(buracos)));
            if (Sombra.ShowDialogComSombra(tela, this) != DialogResult.OK) return;
            string cel = tela.ReceberWhatsApp ? Inutilizacao.EscolherWhatsApp(this) : "";

            var faixa = new Inutilizacao.Faixa(tela.NumeroInicial, tela.NumeroFinal);
            string just = tela.Justificativa;
            // The id is copied to a local before Task.Run, so the background call gets a fixed
            // value rather than reading the form field.
            int id = IdUsuario;
            // Disabled while the request runs so a second click cannot start another voiding. The
            // finally block restores it even when Inutilizar throws.
            BtInutilizarNota.Enabled = false;
            Cursor = Cursors.WaitCursor;
            try
            {
                var r = await Task.Run(() => Inutilizacao.Inutilizar(id, cnpj, ano, 55, serie, faixa, just));
                string msg = $"Número(s) {faixa}: {r.Mensagem}.";
                if (r.Ok && r.Xml != null && cel.Length > 0)
                {
                    // An empty string back from EnviarWhatsApp counts as sent. Any other text is
                    // shown as the problem.
                    string env = await Inutilizacao.EnviarWhatsApp(cel, new List<string> { r.Xml }, $@"série {serie}, número(s) {faixa}");
                    msg += env.Length == 0 ? "\n\nXML enviado pelo WhatsApp." : "\n\n" + env;
                }
                // The XML path is reported whether or not the voiding succeeded, and the icon
                // switches to a warning when r.Ok is false.
                if (r.Xml != null)
                    msg += "\n\nXML salvo em: " + r.Xml;
                MessageBox.Show(msg, "Inutilizar", MessageBoxButtons.OK, r.Ok ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
            }
            finally
            {
                Cursor = Cursors.Default;
                BtInutilizarNota.Enabled = true;
            }
        }

        #region Cidades

         
        /// <summary>
        /// Autocomplete for the city: every line of ACBrLib\Cidades.txt whose name part, from index
        /// 8 on, starts with the typed text is listed, up to 10 matches. The first 7 characters are
        /// the municipality code and the first 2 are the UF code. For example, typing "SAO P" lists
        /// the first 10 lines whose name begins "SAO P".
        /// </summary>
        private void TxtCidade_TextChanged(object sender, EventArgs e)
        {
            // Cleared before the BloquearText test, so text set by the program also empties any
            // old list.
            DgvCidades.Rows.Clear();

            if(BloquearText) return;
            DgvCidades.Rows.Clear();
            // PlaceholderText holds the code of the city last picked. Any typing drops it.
            TxtCidade.PlaceholderText = "";
            // Fewer than 4 characters hides the list without reading the file.
            if (TxtCidade.Text.Length < 4)
            {
                DgvCidades.Visible = false;
                return;
            }

            string NomeCidade = TxtCidade.Text;
            int linha = 0;
  

            using System.IO.StreamReader file = new System.IO.StreamReader(Environment.CurrentDirectory + "\\ACBrLib\\Cidades.txt");
            string line;
            while ((line = file.ReadLine()) != null)
            {
                string lt = line;
                if (lt.Substring(8, lt.Length - 8).StartsWith(NomeCidade))
                {
                    int CodUf = Convert.ToInt32(line.Substring(0, 2));

                    DgvCidades.Rows.Add();
                    DgvCidades[0, linha].Value = line.Substring(0, 7);
                    DgvCidades[1, linha].Value = lt.Substring(8, lt.Length - 8);
                    // The UF name comes from Global.ListUf by numeric code. First throws when a
                    // code in the file is not in that list.
                    DgvCidades[2, linha].Value = Global.ListUf.First(x => x.Codigo.Equals(CodUf)).Nome;
                    linha++;
                }

                // Checked after each line, so reading stops as soon as the 10th row is added.
                if (linha > 9) break;
            }
            file.Close();

            // The grid height is one row template per match, so the list fits its rows with no
            // scroll bar. For example, 3 matches give three row heights.
            DgvCidades.Size = new Size(DgvCidades.Width, DgvCidades.RowTemplate.Height * DgvCidades.Rows.Count);
            DgvCidades.Visible = true;

            if (DgvCidades.Rows.Count > 0)
                DgvCidades.Rows[0].Selected = true;

        }

        /// <summary>
        /// Enter with a row selected takes that city, Enter with none moves on to Bairro, and Down
        /// and Up move the selection with wrap-around at both ends. Other keys fall through to
        /// normal typing.
        /// </summary>
        private void TxtCidade_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && DgvCidades.SelectedRows.Count > 0)
            {
                e.SuppressKeyPress = true;

                BloquearText = true;
                string Uf = DgvCidades.SelectedRows[0].Cells[2].Value.ToString();
                TxtCidade.PlaceholderText = DgvCidades.SelectedRows[0].Cells[0].Value.ToString();
                TxtCidade.Text = DgvCidades.SelectedRows[0].Cells[1].Value.ToString();
                // The index is found in Global.ListUf but applied to CbUf, so both lists need the
                // same order. An unknown UF gives -1, which clears the selection.
                CbUf.SelectedIndex = Global.ListUf.FindIndex(x => x.Nome.Equals(Uf));
                TxtCodMun.Text = TxtCidade.PlaceholderText;

                BloquearText = false;
                DgvCidades.Visible = false;

                TxtBairro.Focus();
                return;
            }

            if (e.KeyCode == Keys.Enter && DgvCidades.SelectedRows.Count == 0)
            {
                e.SuppressKeyPress = true;
                TxtBairro.Focus();
                return;
            }

            if (e.KeyCode == Keys.Down && DgvCidades.SelectedRows.Count > 0)
            {
                int linha = DgvCidades.SelectedRows[0].Index;
                DgvCidades.ClearSelection();
                if (linha < DgvCidades.Rows.Count - 1)
                {
                    DgvCidades.Rows[linha + 1].Selected = true;
                }
                else
                {
                    DgvCidades.Rows[0].Selected = true;
                }
                return;
            }

            if (e.KeyCode == Keys.Up && DgvCidades.SelectedRows.Count > 0)
            {
                int linha = DgvCidades.SelectedRows[0].Index;
                DgvCidades.ClearSelection();
                if (linha == 0)
                {
                    DgvCidades.Rows[DgvCidades.Rows.Count - 1].Selected = true;
                }
                else
                {
                    DgvCidades.Rows[linha - 1].Selected = true;
                }
                // Puts the caret back at the end of the text after the selection moves.
                TxtCidade.Select(TxtCidade.TextLength, 1);
            }
        }


        /// <summary>
        /// Picks the clicked city the same way Enter does, but keeps focus in TxtCidade with its
        /// text selected.
        /// </summary>
        private void DgvCidades_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DgvCidades.ClearSelection();
            DgvCidades.Rows[e.RowIndex].Selected = true;
            BloquearText = true;
            string Uf = DgvCidades.SelectedRows[0].Cells[2].Value.ToString();
            TxtCidade.PlaceholderText = DgvCidades.SelectedRows[0].Cells[0].Value.ToString();
            TxtCidade.Text = DgvCidades.SelectedRows[0].Cells[1].Value.ToString();
            CbUf.SelectedIndex = Global.ListUf.FindIndex(x => x.Nome.Equals(Uf));
            TxtCodMun.Text = TxtCidade.PlaceholderText;
            BloquearText = false;
            DgvCidades.Visible = false;
            TxtCidade.Focus();
            TxtCidade.SelectAll();
        }


        /// <summary>
        /// Waits 200 ms on a pool thread before hiding the list, so a click on a grid row, which
        /// takes focus from the text box, is handled before the grid disappears. The hide and the
        /// select-all go through Invoke because they run off the UI thread.
        /// </summary>
        private void TxtCidades_Leave(object sender, EventArgs e)
        {
            Task.Run(() =>
            {
                Thread.Sleep(200);

                if (!Application.OpenForms.OfType<CadastroUsuario>().Any()) return;

                DgvCidades.Invoke(new MethodInvoker(() =>
                {
                    DgvCidades.Visible = false;
                }));

                TxtCidade.Invoke(new MethodInvoker(() =>
                {
                    TxtCidade.SelectAll();
                }));
            });
        }

        #endregion

        /// <summary>
        /// Designer-held container, disposed in Dispose. The controls below are created and laid
        /// out in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private TabControl TabControl1;
        private TabPage TpIformaçoes;
        public CheckBox CbPessoaFisica;
        private Label label8;
        public MaskedTextBox TxtTel;
        private Label label10;
        private Label label7;
        public TextBox TxtIncrissaoEstadual;
        public Button BtConsultar;
        public MaskedTextBox TxtCep;
        private Label label1;
        public ComboBox CbUf;
        public TextBox TxtNome;
        public TextBox TxtCompl;
        public TextBox TxtCodMun;
        private Label label11;
        private Label label2;
        private Label label6;
        private Label label16;
        public TextBox TxtApelido;
        public MaskedTextBox TxtCpf;
        public TextBox TxtNumero;
        private Label label3;
        private Label label15;
        private Label label12;
        public TextBox TxtEnder;
        public TextBox TxtEmail;
        private Label label4;
        public TextBox TxtBairro;
        private TabPage TpImpostos;
        private Label label14;
        public ComboBox CbMdIcms;
        public ComboBox CbCstSimplesNacional;
        private Label label9;
        public ComboBox CbCstNormal;
        private Label label13;
        public ComboBox CbCrt;
        private Button BtSair;
        private Button BtSalvar;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        public TextBox TxtCofins;
        private Label label17;
        private Label label19;
        public ComboBox CbTribInsCofins;
        private Label label20;
        public TextBox TxtPis;
        private Label label18;
        public ComboBox CbTribCofins;
        private Label label21;
        public ComboBox CbTribInsPis;
        private Label label22;
        public ComboBox CbTribPis;
        public ComboBox CbCstIpi;
        private Label label23;
        public TextBox TxtSerie;
        private Label label24;
        public TextBox TxtBeneficio;
        private Label label25;
        public TextBox TxtAlicota;
        private Label label26;
        private Button BtInutilizarNota;
        private TabPage tabPage1;
        private ComboBox cmbUfDestino;
        private Button btnArquivoNfe;
        private GroupBox groupBox4;
        private TextBox txtCertNumero;
        private Label label27;
        private TextBox txtCertPassword;
        private Label label28;
        private TextBox txtCertPath;
        private Button btnSelecionarCertificado;
        private GroupBox groupBox5;
        private RadioButton rdbProducao;
        private RadioButton rdbHomologacao;
        private Button BtStatusServiço;
        private Label label29;
        private TextBox txtLogomarca;
        private Label label36;
        private Button BtnLogoMarca;
        private TextBox txtArqNFe;
        private GroupBox groupBox6;
        private DataGridView DgvCidades;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn Nome;
        private DataGridViewTextBoxColumn Uf;
        private Label label5;
        public TextBox TxtCidade;
        private GroupBox groupBox7;
        public TextBox TxtAlicotaCbs;
        private Label label31;
        public TextBox TxtAlicotaIsb;
        private Label label30;
        private Label label33;
        public ComboBox CmbCstIbsCbs;
        public TextBox TxtClasseIbsCbs;
        private Label label32;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the three tabs and wires every event handler used above. Its
        /// default texts feed Load and the save code: TxtPis and TxtCofins start at "0,0000",
        /// TxtSerie at "901", TxtAlicotaIsb at "0,10" and TxtAlicotaCbs at "0,90". Homologação
        /// starts checked, and DgvCidades starts hidden with zero height.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this.panel1 = new Panel();
            this.TabControl1 = new TabControl();
            this.TpIformaçoes = new TabPage();
            this.DgvCidades = new DataGridView();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.Nome = new DataGridViewTextBoxColumn();
            this.Uf = new DataGridViewTextBoxColumn();
            this.label5 = new Label();
            this.TxtCidade = new TextBox();
            this.BtInutilizarNota = new Button();
            this.CbPessoaFisica = new CheckBox();
            this.label8 = new Label();
            this.TxtTel = new MaskedTextBox();
            this.label10 = new Label();
            this.label7 = new Label();
            this.TxtIncrissaoEstadual = new TextBox();
            this.BtConsultar = new Button();
            this.TxtCep = new MaskedTextBox();
            this.label1 = new Label();
            this.CbUf = new ComboBox();
            this.TxtNome = new TextBox();
            this.TxtCompl = new TextBox();
            this.TxtCodMun = new TextBox();
            this.label11 = new Label();
            this.label2 = new Label();
            this.label6 = new Label();
            this.label16 = new Label();
            this.TxtApelido = new TextBox();
            this.TxtCpf = new MaskedTextBox();
            this.TxtNumero = new TextBox();
            this.label3 = new Label();
            this.label15 = new Label();
            this.label12 = new Label();
            this.TxtEnder = new TextBox();
            this.TxtEmail = new TextBox();
            this.label4 = new Label();
            this.TxtBairro = new TextBox();
            this.TpImpostos = new TabPage();
            this.TxtAlicota = new TextBox();
            this.TxtBeneficio = new TextBox();
            this.groupBox7 = new GroupBox();
            this.label33 = new Label();
            this.CmbCstIbsCbs = new ComboBox();
            this.TxtClasseIbsCbs = new TextBox();
            this.label32 = new Label();
            this.TxtAlicotaCbs = new TextBox();
            this.label31 = new Label();
            this.TxtAlicotaIsb = new TextBox();
            this.label30 = new Label();
            this.label26 = new Label();
            this.groupBox1 = new GroupBox();
            this.CbCstIpi = new ComboBox();
            this.label23 = new Label();
            this.label13 = new Label();
            this.CbCrt = new ComboBox();
            this.label14 = new Label();
            this.CbCstNormal = new ComboBox();
            this.CbMdIcms = new ComboBox();
            this.label9 = new Label();
            this.CbCstSimplesNacional = new ComboBox();
            this.label25 = new Label();
            this.groupBox2 = new GroupBox();
            this.groupBox3 = new GroupBox();
            this.TxtCofins = new TextBox();
            this.label19 = new Label();
            this.label20 = new Label();
            this.TxtPis = new TextBox();
            this.label18 = new Label();
            this.CbTribCofins = new ComboBox();
            this.label22 = new Label();
            this.CbTribPis = new ComboBox();
            this.label24 = new Label();
            this.TxtSerie = new TextBox();
            this.tabPage1 = new TabPage();
            this.groupBox6 = new GroupBox();
            this.label29 = new Label();
            this.btnArquivoNfe = new Button();
            this.cmbUfDestino = new ComboBox();
            this.txtArqNFe = new TextBox();
            this.label17 = new Label();
            this.BtnLogoMarca = new Button();
            this.label36 = new Label();
            this.txtLogomarca = new TextBox();
            this.BtStatusServiço = new Button();
            this.groupBox4 = new GroupBox();
            this.txtCertNumero = new TextBox();
            this.label21 = new Label();
            this.label27 = new Label();
            this.txtCertPassword = new TextBox();
            this.label28 = new Label();
            this.txtCertPath = new TextBox();
            this.btnSelecionarCertificado = new Button();
            this.groupBox5 = new GroupBox();
            this.rdbProducao = new RadioButton();
            this.rdbHomologacao = new RadioButton();
            this.BtSalvar = new Button();
            this.BtSair = new Button();
            this.panel1.SuspendLayout();
            this.TabControl1.SuspendLayout();
            this.TpIformaçoes.SuspendLayout();
            ((ISupportInitialize)this.DgvCidades).BeginInit();
            this.TpImpostos.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.FromArgb(28, 28, 28);
            this.panel1.Controls.Add(this.TabControl1);
            this.panel1.Controls.Add(this.BtSalvar);
            this.panel1.Controls.Add(this.BtSair);
            this.panel1.Location = new Point(4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(882, 608);
            this.panel1.TabIndex = 80;
            // 
            // TabControl1
            // 
            this.TabControl1.Controls.Add(this.TpIformaçoes);
            this.TabControl1.Controls.Add(this.TpImpostos);
            this.TabControl1.Controls.Add(this.tabPage1);
            this.TabControl1.Location = new Point(6, 6);
            this.TabControl1.Name = "TabControl1";
            this.TabControl1.SelectedIndex = 0;
            this.TabControl1.Size = new Size(869, 513);
            this.TabControl1.TabIndex = 81;
            // 
            // TpIformaçoes
            // 
            this.TpIformaçoes.BackColor = Color.FromArgb(28, 28, 28);
            this.TpIformaçoes.Controls.Add(this.DgvCidades);
            this.TpIformaçoes.Controls.Add(this.label5);
            this.TpIformaçoes.Controls.Add(this.TxtCidade);
            this.TpIformaçoes.Controls.Add(this.BtInutilizarNota);
            this.TpIformaçoes.Controls.Add(this.CbPessoaFisica);
            this.TpIformaçoes.Controls.Add(this.label8);
            this.TpIformaçoes.Controls.Add(this.TxtTel);
            this.TpIformaçoes.Controls.Add(this.label10);
            this.TpIformaçoes.Controls.Add(this.label7);
            this.TpIformaçoes.Controls.Add(this.TxtIncrissaoEstadual);
            this.TpIformaçoes.Controls.Add(this.BtConsultar);
            this.TpIformaçoes.Controls.Add(this.TxtCep);
            this.TpIformaçoes.Controls.Add(this.label1);
            this.TpIformaçoes.Controls.Add(this.CbUf);
            this.TpIformaçoes.Controls.Add(this.TxtNome);
            this.TpIformaçoes.Controls.Add(this.TxtCompl);
            this.TpIformaçoes.Controls.Add(this.TxtCodMun);
            this.TpIformaçoes.Controls.Add(this.label11);
            this.TpIformaçoes.Controls.Add(this.label2);
            this.TpIformaçoes.Controls.Add(this.label6);
            this.TpIformaçoes.Controls.Add(this.label16);
            this.TpIformaçoes.Controls.Add(this.TxtApelido);
            this.TpIformaçoes.Controls.Add(this.TxtCpf);
            this.TpIformaçoes.Controls.Add(this.TxtNumero);
            this.TpIformaçoes.Controls.Add(this.label3);
            this.TpIformaçoes.Controls.Add(this.label15);
            this.TpIformaçoes.Controls.Add(this.label12);
            this.TpIformaçoes.Controls.Add(this.TxtEnder);
            this.TpIformaçoes.Controls.Add(this.TxtEmail);
            this.TpIformaçoes.Controls.Add(this.label4);
            this.TpIformaçoes.Controls.Add(this.TxtBairro);
            this.TpIformaçoes.Location = new Point(4, 32);
            this.TpIformaçoes.Name = "TpIformaçoes";
            this.TpIformaçoes.Padding = new Padding(3);
            this.TpIformaçoes.Size = new Size(861, 477);
            this.TpIformaçoes.TabIndex = 0;
            this.TpIformaçoes.Text = "INFORMAÇÕES";
            // 
            // DgvCidades
            // 
            this.DgvCidades.AllowUserToAddRows = false;
            this.DgvCidades.AllowUserToDeleteRows = false;
            this.DgvCidades.AllowUserToResizeColumns = false;
            this.DgvCidades.AllowUserToResizeRows = false;
            this.DgvCidades.BackgroundColor = Color.White;
            this.DgvCidades.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DgvCidades.ColumnHeadersVisible = false;
            this.DgvCidades.Columns.AddRange(new DataGridViewColumn[] { this.dataGridViewTextBoxColumn1, this.Nome, this.Uf });
            this.DgvCidades.GridColor = Color.White;
            this.DgvCidades.Location = new Point(6, 281);
            this.DgvCidades.MultiSelect = false;
            this.DgvCidades.Name = "DgvCidades";
            this.DgvCidades.ReadOnly = true;
            this.DgvCidades.RowHeadersVisible = false;
            this.DgvCidades.RowHeadersWidth = 51;
            dataGridViewCellStyle1.BackColor = Color.White;
            dataGridViewCellStyle1.ForeColor = Color.Black;
            this.DgvCidades.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.DgvCidades.ScrollBars = ScrollBars.None;
            this.DgvCidades.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.DgvCidades.ShowCellErrors = false;
            this.DgvCidades.ShowCellToolTips = false;
            this.DgvCidades.ShowEditingIcon = false;
            this.DgvCidades.ShowRowErrors = false;
            this.DgvCidades.Size = new Size(358, 0);
            this.DgvCidades.TabIndex = 86;
            this.DgvCidades.Visible = false;
            this.DgvCidades.CellClick += new DataGridViewCellEventHandler(this.DgvCidades_CellClick);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Codigo";
            this.dataGridViewTextBoxColumn1.MaxInputLength = 32;
            this.dataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Visible = false;
            this.dataGridViewTextBoxColumn1.Width = 125;
            // 
            // Nome
            // 
            this.Nome.HeaderText = "Nome";
            this.Nome.MaxInputLength = 128;
            this.Nome.MinimumWidth = 6;
            this.Nome.Name = "Nome";
            this.Nome.ReadOnly = true;
            this.Nome.Width = 300;
            // 
            // Uf
            // 
            this.Uf.HeaderText = "Uf";
            this.Uf.MaxInputLength = 2;
            this.Uf.MinimumWidth = 6;
            this.Uf.Name = "Uf";
            this.Uf.ReadOnly = true;
            this.Uf.Width = 40;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font("Segoe UI", 11F);
            this.label5.Location = new Point(3, 224);
            this.label5.Name = "label5";
            this.label5.Size = new Size(71, 25);
            this.label5.TabIndex = 85;
            this.label5.Text = "Cidade";
            // 
            // TxtCidade
            // 
            this.TxtCidade.CharacterCasing = CharacterCasing.Upper;
            this.TxtCidade.Font = new Font("Segoe UI", 12F);
            this.TxtCidade.Location = new Point(6, 252);
            this.TxtCidade.Name = "TxtCidade";
            this.TxtCidade.Size = new Size(358, 34);
            this.TxtCidade.TabIndex = 84;
            this.TxtCidade.TextChanged += new EventHandler(this.TxtCidade_TextChanged);
            this.TxtCidade.KeyDown += new KeyEventHandler(this.TxtCidade_KeyDown);
            this.TxtCidade.Leave += new EventHandler(this.TxtCidades_Leave);
            // 
            // BtInutilizarNota
            // 
            this.BtInutilizarNota.FlatStyle = FlatStyle.Flat;
            this.BtInutilizarNota.ForeColor = Color.Transparent;
            this.BtInutilizarNota.Location = new Point(527, 385);
            this.BtInutilizarNota.Name = "BtInutilizarNota";
            this.BtInutilizarNota.Size = new Size(199, 37);
            this.BtInutilizarNota.TabIndex = 81;
            this.BtInutilizarNota.Text = "Inutilizar Nota";
            this.BtInutilizarNota.UseVisualStyleBackColor = true;
            this.BtInutilizarNota.Click += new EventHandler(this.BtInutilizarNota_Click);
            // 
            // CbPessoaFisica
            // 
            this.CbPessoaFisica.AutoSize = true;
            this.CbPessoaFisica.Location = new Point(6, 6);
            this.CbPessoaFisica.Name = "CbPessoaFisica";
            this.CbPessoaFisica.Size = new Size(147, 27);
            this.CbPessoaFisica.TabIndex = 78;
            this.CbPessoaFisica.Text = "PESSOA FISICA";
            this.CbPessoaFisica.UseVisualStyleBackColor = true;
            this.CbPessoaFisica.CheckedChanged += new EventHandler(this.CbPessoaFisica_CheckedChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new Font("Segoe UI", 11F);
            this.label8.Location = new Point(635, 143);
            this.label8.Name = "label8";
            this.label8.Size = new Size(35, 25);
            this.label8.TabIndex = 63;
            this.label8.Text = "Tel";
            // 
            // TxtTel
            // 
            this.TxtTel.Font = new Font("Segoe UI", 12F);
            this.TxtTel.Location = new Point(635, 171);
            this.TxtTel.Mask = "(00)0000-0000";
            this.TxtTel.Name = "TxtTel";
            this.TxtTel.Size = new Size(201, 34);
            this.TxtTel.TabIndex = 58;
            this.TxtTel.TextAlign = HorizontalAlignment.Center;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new Font("Segoe UI", 11F);
            this.label10.Location = new Point(438, 224);
            this.label10.Name = "label10";
            this.label10.Size = new Size(163, 25);
            this.label10.TabIndex = 65;
            this.label10.Text = "Inscrição Estadual";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new Font("Segoe UI", 11F);
            this.label7.Location = new Point(635, 224);
            this.label7.Name = "label7";
            this.label7.Size = new Size(45, 25);
            this.label7.TabIndex = 62;
            this.label7.Text = "Cep";
            // 
            // TxtIncrissaoEstadual
            // 
            this.TxtIncrissaoEstadual.Font = new Font("Segoe UI", 12F);
            this.TxtIncrissaoEstadual.Location = new Point(438, 252);
            this.TxtIncrissaoEstadual.Name = "TxtIncrissaoEstadual";
            this.TxtIncrissaoEstadual.Size = new Size(155, 34);
            this.TxtIncrissaoEstadual.TabIndex = 56;
            this.TxtIncrissaoEstadual.TextAlign = HorizontalAlignment.Center;
            // 
            // BtConsultar
            // 
            this.BtConsultar.FlatStyle = FlatStyle.Flat;
            this.BtConsultar.ForeColor = Color.Transparent;
            this.BtConsultar.Image = global::BrinoNor.Properties.Resources.lupa20x20;
            this.BtConsultar.Location = new Point(192, 32);
            this.BtConsultar.Name = "BtConsultar";
            this.BtConsultar.Size = new Size(172, 34);
            this.BtConsultar.TabIndex = 79;
            this.BtConsultar.Text = "   CONSULTAR";
            this.BtConsultar.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.BtConsultar.UseVisualStyleBackColor = true;
            this.BtConsultar.Click += new EventHandler(this.BtConsultar_Click);
            // 
            // TxtCep
            // 
            this.TxtCep.Font = new Font("Segoe UI", 12F);
            this.TxtCep.Location = new Point(633, 252);
            this.TxtCep.Mask = "00000-000";
            this.TxtCep.Name = "TxtCep";
            this.TxtCep.Size = new Size(201, 34);
            this.TxtCep.TabIndex = 57;
            this.TxtCep.TextAlign = HorizontalAlignment.Center;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Segoe UI", 11F);
            this.label1.Location = new Point(6, 78);
            this.label1.Name = "label1";
            this.label1.Size = new Size(63, 25);
            this.label1.TabIndex = 42;
            this.label1.Text = "Nome";
            // 
            // CbUf
            // 
            this.CbUf.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CbUf.Font = new Font("Segoe UI", 12F);
            this.CbUf.ForeColor = SystemColors.InfoText;
            this.CbUf.FormattingEnabled = true;
            this.CbUf.Items.AddRange(new object[] {
            "AC", "AL", "AP", "AM", "BA", "CE", "DF", "ES", "GO", "MA", "MT", "MS", "MG", "PA",
            "PB", "PR", "PE", "PI", "RJ", "RN", "RS", "RO", "RR", "SC", "SP", "SE", "TO"});
            this.CbUf.Location = new Point(635, 326);
            this.CbUf.Name = "CbUf";
            this.CbUf.Size = new Size(199, 36);
            this.CbUf.TabIndex = 66;
            // 
            // TxtNome
            // 
            this.TxtNome.CharacterCasing = CharacterCasing.Upper;
            this.TxtNome.Font = new Font("Segoe UI", 12F);
            this.TxtNome.Location = new Point(6, 106);
            this.TxtNome.Name = "TxtNome";
            this.TxtNome.Size = new Size(358, 34);
            this.TxtNome.TabIndex = 45;
            // 
            // TxtCompl
            // 
            this.TxtCompl.CharacterCasing = CharacterCasing.Upper;
            this.TxtCompl.Font = new Font("Segoe UI", 12F);
            this.TxtCompl.Location = new Point(438, 32);
            this.TxtCompl.Name = "TxtCompl";
            this.TxtCompl.Size = new Size(398, 34);
            this.TxtCompl.TabIndex = 61;
            // 
            // TxtCodMun
            // 
            this.TxtCodMun.Font = new Font("Segoe UI", 12F);
            this.TxtCodMun.Location = new Point(438, 175);
            this.TxtCodMun.Name = "TxtCodMun";
            this.TxtCodMun.Size = new Size(155, 34);
            this.TxtCodMun.TabIndex = 54;
            this.TxtCodMun.TextAlign = HorizontalAlignment.Center;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new Font("Segoe UI", 11F);
            this.label11.Location = new Point(635, 298);
            this.label11.Name = "label11";
            this.label11.Size = new Size(34, 25);
            this.label11.TabIndex = 67;
            this.label11.Text = "UF";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Segoe UI", 11F);
            this.label2.Location = new Point(6, 147);
            this.label2.Name = "label2";
            this.label2.Size = new Size(77, 25);
            this.label2.TabIndex = 44;
            this.label2.Text = "Apelido";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new Font("Segoe UI", 11F);
            this.label6.Location = new Point(438, 8);
            this.label6.Name = "label6";
            this.label6.Size = new Size(67, 25);
            this.label6.TabIndex = 60;
            this.label6.Text = "Compl";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new Font("Segoe UI", 11F);
            this.label16.Location = new Point(438, 147);
            this.label16.Name = "label16";
            this.label16.Size = new Size(187, 25);
            this.label16.TabIndex = 77;
            this.label16.Text = "Cod Municipio(IBGE)";
            // 
            // TxtApelido
            // 
            this.TxtApelido.CharacterCasing = CharacterCasing.Upper;
            this.TxtApelido.Font = new Font("Segoe UI", 12F);
            this.TxtApelido.Location = new Point(6, 175);
            this.TxtApelido.Name = "TxtApelido";
            this.TxtApelido.Size = new Size(358, 34);
            this.TxtApelido.TabIndex = 46;
            // 
            // TxtCpf
            // 
            this.TxtCpf.Font = new Font("Segoe UI", 12F);
            this.TxtCpf.Location = new Point(6, 32);
            this.TxtCpf.Mask = "00,000,000/0000-00";
            this.TxtCpf.Name = "TxtCpf";
            this.TxtCpf.Size = new Size(171, 34);
            this.TxtCpf.TabIndex = 43;
            this.TxtCpf.TextAlign = HorizontalAlignment.Center;
            // 
            // TxtNumero
            // 
            this.TxtNumero.Font = new Font("Segoe UI", 12F);
            this.TxtNumero.Location = new Point(438, 326);
            this.TxtNumero.Name = "TxtNumero";
            this.TxtNumero.Size = new Size(155, 34);
            this.TxtNumero.TabIndex = 59;
            this.TxtNumero.TextAlign = HorizontalAlignment.Center;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Segoe UI", 11F);
            this.label3.Location = new Point(6, 375);
            this.label3.Name = "label3";
            this.label3.Size = new Size(91, 25);
            this.label3.TabIndex = 47;
            this.label3.Text = "Endereço";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Font = new Font("Segoe UI", 11F);
            this.label15.Location = new Point(438, 298);
            this.label15.Name = "label15";
            this.label15.Size = new Size(81, 25);
            this.label15.TabIndex = 76;
            this.label15.Text = "Numero";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new Font("Segoe UI", 11F);
            this.label12.Location = new Point(438, 78);
            this.label12.Name = "label12";
            this.label12.Size = new Size(58, 25);
            this.label12.TabIndex = 71;
            this.label12.Text = "Email";
            // 
            // TxtEnder
            // 
            this.TxtEnder.CharacterCasing = CharacterCasing.Upper;
            this.TxtEnder.Font = new Font("Segoe UI", 12F);
            this.TxtEnder.Location = new Point(6, 403);
            this.TxtEnder.Name = "TxtEnder";
            this.TxtEnder.Size = new Size(358, 34);
            this.TxtEnder.TabIndex = 48;
            // 
            // TxtEmail
            // 
            this.TxtEmail.CharacterCasing = CharacterCasing.Upper;
            this.TxtEmail.Font = new Font("Segoe UI", 12F);
            this.TxtEmail.Location = new Point(438, 106);
            this.TxtEmail.Name = "TxtEmail";
            this.TxtEmail.Size = new Size(398, 34);
            this.TxtEmail.TabIndex = 52;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Segoe UI", 11F);
            this.label4.Location = new Point(6, 298);
            this.label4.Name = "label4";
            this.label4.Size = new Size(63, 25);
            this.label4.TabIndex = 51;
            this.label4.Text = "Bairro";
            // 
            // TxtBairro
            // 
            this.TxtBairro.CharacterCasing = CharacterCasing.Upper;
            this.TxtBairro.Font = new Font("Segoe UI", 12F);
            this.TxtBairro.Location = new Point(6, 326);
            this.TxtBairro.Name = "TxtBairro";
            this.TxtBairro.Size = new Size(358, 34);
            this.TxtBairro.TabIndex = 49;
            // 
            // TpImpostos
            // 
            this.TpImpostos.BackColor = Color.FromArgb(28, 28, 28);
            this.TpImpostos.Controls.Add(this.TxtAlicota);
            this.TpImpostos.Controls.Add(this.TxtBeneficio);
            this.TpImpostos.Controls.Add(this.groupBox7);
            this.TpImpostos.Controls.Add(this.label26);
            this.TpImpostos.Controls.Add(this.groupBox1);
            this.TpImpostos.Controls.Add(this.label25);
            this.TpImpostos.Controls.Add(this.groupBox2);
            this.TpImpostos.Controls.Add(this.label24);
            this.TpImpostos.Controls.Add(this.TxtSerie);
            this.TpImpostos.Location = new Point(4, 29);
            this.TpImpostos.Name = "TpImpostos";
            this.TpImpostos.Padding = new Padding(3);
            this.TpImpostos.Size = new Size(861, 480);
            this.TpImpostos.TabIndex = 1;
            this.TpImpostos.Text = "IMPOSTOS";
            // 
            // TxtAlicota
            // 
            this.TxtAlicota.CharacterCasing = CharacterCasing.Upper;
            this.TxtAlicota.Font = new Font("Segoe UI", 10F);
            this.TxtAlicota.Location = new Point(305, 413);
            this.TxtAlicota.Margin = new Padding(4);
            this.TxtAlicota.MaxLength = 12;
            this.TxtAlicota.Name = "TxtAlicota";
            this.TxtAlicota.Size = new Size(110, 30);
            this.TxtAlicota.TabIndex = 40;
            this.TxtAlicota.Text = "0,00";
            this.TxtAlicota.TextAlign = HorizontalAlignment.Center;
            // 
            // TxtBeneficio
            // 
            this.TxtBeneficio.CharacterCasing = CharacterCasing.Upper;
            this.TxtBeneficio.Font = new Font("Segoe UI", 10F);
            this.TxtBeneficio.Location = new Point(165, 413);
            this.TxtBeneficio.Margin = new Padding(4);
            this.TxtBeneficio.MaxLength = 12;
            this.TxtBeneficio.Name = "TxtBeneficio";
            this.TxtBeneficio.Size = new Size(110, 30);
            this.TxtBeneficio.TabIndex = 38;
            this.TxtBeneficio.TextAlign = HorizontalAlignment.Center;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.label33);
            this.groupBox7.Controls.Add(this.CmbCstIbsCbs);
            this.groupBox7.Controls.Add(this.TxtClasseIbsCbs);
            this.groupBox7.Controls.Add(this.label32);
            this.groupBox7.Controls.Add(this.TxtAlicotaCbs);
            this.groupBox7.Controls.Add(this.label31);
            this.groupBox7.Controls.Add(this.TxtAlicotaIsb);
            this.groupBox7.Controls.Add(this.label30);
            this.groupBox7.ForeColor = Color.White;
            this.groupBox7.Location = new Point(661, 191);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new Size(187, 280);
            this.groupBox7.TabIndex = 96;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "IBS e CBS";
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.label33.Location = new Point(7, 37);
            this.label33.Margin = new Padding(4, 0, 4, 0);
            this.label33.Name = "label33";
            this.label33.Size = new Size(41, 18);
            this.label33.TabIndex = 35;
            this.label33.Text = "CST";
            // 
            // CmbCstIbsCbs
            // 
            this.CmbCstIbsCbs.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CmbCstIbsCbs.Font = new Font("Segoe UI", 10F);
            this.CmbCstIbsCbs.FormattingEnabled = true;
            this.CmbCstIbsCbs.Location = new Point(7, 58);
            this.CmbCstIbsCbs.Name = "CmbCstIbsCbs";
            this.CmbCstIbsCbs.Size = new Size(170, 31);
            this.CmbCstIbsCbs.TabIndex = 34;
            // 
            // TxtClasseIbsCbs
            // 
            this.TxtClasseIbsCbs.CharacterCasing = CharacterCasing.Upper;
            this.TxtClasseIbsCbs.Font = new Font("Segoe UI", 10F);
            this.TxtClasseIbsCbs.Location = new Point(7, 112);
            this.TxtClasseIbsCbs.Margin = new Padding(4);
            this.TxtClasseIbsCbs.MaxLength = 12;
            this.TxtClasseIbsCbs.Name = "TxtClasseIbsCbs";
            this.TxtClasseIbsCbs.Size = new Size(173, 30);
            this.TxtClasseIbsCbs.TabIndex = 86;
            this.TxtClasseIbsCbs.TextAlign = HorizontalAlignment.Center;
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.label32.Location = new Point(4, 90);
            this.label32.Margin = new Padding(4, 0, 4, 0);
            this.label32.Name = "label32";
            this.label32.Size = new Size(60, 18);
            this.label32.TabIndex = 87;
            this.label32.Text = "Classe";
            // 
            // TxtAlicotaCbs
            // 
            this.TxtAlicotaCbs.CharacterCasing = CharacterCasing.Upper;
            this.TxtAlicotaCbs.Font = new Font("Segoe UI", 10F);
            this.TxtAlicotaCbs.Location = new Point(7, 237);
            this.TxtAlicotaCbs.Margin = new Padding(4);
            this.TxtAlicotaCbs.MaxLength = 12;
            this.TxtAlicotaCbs.Name = "TxtAlicotaCbs";
            this.TxtAlicotaCbs.Size = new Size(173, 30);
            this.TxtAlicotaCbs.TabIndex = 84;
            this.TxtAlicotaCbs.Text = "0,90";
            this.TxtAlicotaCbs.TextAlign = HorizontalAlignment.Center;
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.label31.Location = new Point(4, 215);
            this.label31.Margin = new Padding(4, 0, 4, 0);
            this.label31.Name = "label31";
            this.label31.Size = new Size(120, 18);
            this.label31.TabIndex = 85;
            this.label31.Text = "Alicota Cbs(%)";
            // 
            // TxtAlicotaIsb
            // 
            this.TxtAlicotaIsb.CharacterCasing = CharacterCasing.Upper;
            this.TxtAlicotaIsb.Font = new Font("Segoe UI", 10F);
            this.TxtAlicotaIsb.Location = new Point(7, 175);
            this.TxtAlicotaIsb.Margin = new Padding(4);
            this.TxtAlicotaIsb.MaxLength = 12;
            this.TxtAlicotaIsb.Name = "TxtAlicotaIsb";
            this.TxtAlicotaIsb.Size = new Size(173, 30);
            this.TxtAlicotaIsb.TabIndex = 82;
            this.TxtAlicotaIsb.Text = "0,10";
            this.TxtAlicotaIsb.TextAlign = HorizontalAlignment.Center;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.label30.Location = new Point(4, 153);
            this.label30.Margin = new Padding(4, 0, 4, 0);
            this.label30.Name = "label30";
            this.label30.Size = new Size(112, 18);
            this.label30.TabIndex = 83;
            this.label30.Text = "Alicota Ibs(%)";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.label26.Location = new Point(305, 395);
            this.label26.Margin = new Padding(4, 0, 4, 0);
            this.label26.Name = "label26";
            this.label26.Size = new Size(131, 18);
            this.label26.TabIndex = 41;
            this.label26.Text = "Alicota ICMS(%)";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.CbCstIpi);
            this.groupBox1.Controls.Add(this.label23);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.CbCrt);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.CbCstNormal);
            this.groupBox1.Controls.Add(this.CbMdIcms);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.CbCstSimplesNacional);
            this.groupBox1.ForeColor = Color.White;
            this.groupBox1.Location = new Point(15, 17);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(833, 168);
            this.groupBox1.TabIndex = 95;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "ICMS";
            // 
            // CbCstIpi
            // 
            this.CbCstIpi.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CbCstIpi.Font = new Font("Segoe UI", 10F);
            this.CbCstIpi.FormattingEnabled = true;
            this.CbCstIpi.Location = new Point(393, 118);
            this.CbCstIpi.Name = "CbCstIpi";
            this.CbCstIpi.Size = new Size(356, 31);
            this.CbCstIpi.TabIndex = 94;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.label23.Location = new Point(393, 95);
            this.label23.Name = "label23";
            this.label23.Size = new Size(65, 18);
            this.label23.TabIndex = 95;
            this.label23.Text = "CST IPI";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.label13.Location = new Point(6, 26);
            this.label13.Name = "label13";
            this.label13.Size = new Size(42, 18);
            this.label13.TabIndex = 88;
            this.label13.Text = "CRT";
            // 
            // CbCrt
            // 
            this.CbCrt.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CbCrt.Font = new Font("Segoe UI", 10F);
            this.CbCrt.FormattingEnabled = true;
            this.CbCrt.Location = new Point(6, 46);
            this.CbCrt.Name = "CbCrt";
            this.CbCrt.Size = new Size(351, 31);
            this.CbCrt.TabIndex = 87;
            this.CbCrt.SelectedIndexChanged += new EventHandler(this.CbCrt_SelectedIndexChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.label14.Location = new Point(393, 18);
            this.label14.Name = "label14";
            this.label14.Size = new Size(211, 18);
            this.label14.TabIndex = 93;
            this.label14.Text = "Motivo Desoneracao ICMS";
            // 
            // CbCstNormal
            // 
            this.CbCstNormal.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CbCstNormal.Font = new Font("Segoe UI", 10F);
            this.CbCstNormal.FormattingEnabled = true;
            this.CbCstNormal.Location = new Point(6, 117);
            this.CbCstNormal.Name = "CbCstNormal";
            this.CbCstNormal.Size = new Size(351, 31);
            this.CbCstNormal.TabIndex = 89;
            this.CbCstNormal.Visible = false;
            // 
            // CbMdIcms
            // 
            this.CbMdIcms.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CbMdIcms.Font = new Font("Segoe UI", 10F);
            this.CbMdIcms.FormattingEnabled = true;
            this.CbMdIcms.Location = new Point(393, 46);
            this.CbMdIcms.Name = "CbMdIcms";
            this.CbMdIcms.Size = new Size(356, 31);
            this.CbMdIcms.TabIndex = 92;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.label9.Location = new Point(6, 89);
            this.label9.Name = "label9";
            this.label9.Size = new Size(87, 18);
            this.label9.TabIndex = 90;
            this.label9.Text = "CST ICMS";
            // 
            // CbCstSimplesNacional
            // 
            this.CbCstSimplesNacional.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CbCstSimplesNacional.Font = new Font("Segoe UI", 10F);
            this.CbCstSimplesNacional.FormattingEnabled = true;
            this.CbCstSimplesNacional.Location = new Point(6, 118);
            this.CbCstSimplesNacional.Name = "CbCstSimplesNacional";
            this.CbCstSimplesNacional.Size = new Size(351, 31);
            this.CbCstSimplesNacional.TabIndex = 91;
            this.CbCstSimplesNacional.Visible = false;
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.label25.Location = new Point(165, 395);
            this.label25.Margin = new Padding(4, 0, 4, 0);
            this.label25.Name = "label25";
            this.label25.Size = new Size(78, 18);
            this.label25.TabIndex = 39;
            this.label25.Text = "Beneficio";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.groupBox3);
            this.groupBox2.ForeColor = Color.WhiteSmoke;
            this.groupBox2.Location = new Point(15, 191);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(629, 192);
            this.groupBox2.TabIndex = 94;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "PIS - COFINS";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.TxtCofins);
            this.groupBox3.Controls.Add(this.label19);
            this.groupBox3.Controls.Add(this.label20);
            this.groupBox3.Controls.Add(this.TxtPis);
            this.groupBox3.Controls.Add(this.label18);
            this.groupBox3.Controls.Add(this.CbTribCofins);
            this.groupBox3.Controls.Add(this.label22);
            this.groupBox3.Controls.Add(this.CbTribPis);
            this.groupBox3.Font = new Font("Segoe UI", 9F);
            this.groupBox3.ForeColor = Color.WhiteSmoke;
            this.groupBox3.Location = new Point(9, 28);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(613, 152);
            this.groupBox3.TabIndex = 29;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "TRIBUTADOS (NOTAS FICAIS GERADAS, SAIDAS E ENTRADAS)";
            // 
            // TxtCofins
            // 
            this.TxtCofins.CharacterCasing = CharacterCasing.Upper;
            this.TxtCofins.Font = new Font("Segoe UI", 10F);
            this.TxtCofins.Location = new Point(492, 102);
            this.TxtCofins.Margin = new Padding(4);
            this.TxtCofins.MaxLength = 12;
            this.TxtCofins.Name = "TxtCofins";
            this.TxtCofins.Size = new Size(110, 30);
            this.TxtCofins.TabIndex = 30;
            this.TxtCofins.Text = "0,0000";
            this.TxtCofins.TextAlign = HorizontalAlignment.Center;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.label19.Location = new Point(498, 80);
            this.label19.Margin = new Padding(4, 0, 4, 0);
            this.label19.Name = "label19";
            this.label19.Size = new Size(57, 18);
            this.label19.TabIndex = 31;
            this.label19.Text = "Cofins";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.label20.Location = new Point(498, 20);
            this.label20.Margin = new Padding(4, 0, 4, 0);
            this.label20.Name = "label20";
            this.label20.Size = new Size(32, 18);
            this.label20.TabIndex = 29;
            this.label20.Text = "Pis";
            // 
            // TxtPis
            // 
            this.TxtPis.CharacterCasing = CharacterCasing.Upper;
            this.TxtPis.Font = new Font("Segoe UI", 10F);
            this.TxtPis.Location = new Point(492, 39);
            this.TxtPis.Margin = new Padding(4);
            this.TxtPis.MaxLength = 12;
            this.TxtPis.Name = "TxtPis";
            this.TxtPis.Size = new Size(111, 30);
            this.TxtPis.TabIndex = 28;
            this.TxtPis.Text = "0,0000";
            this.TxtPis.TextAlign = HorizontalAlignment.Center;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.label18.Location = new Point(26, 80);
            this.label18.Margin = new Padding(4, 0, 4, 0);
            this.label18.Name = "label18";
            this.label18.Size = new Size(142, 18);
            this.label18.TabIndex = 33;
            this.label18.Text = "Tributação Cofins";
            // 
            // CbTribCofins
            // 
            this.CbTribCofins.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CbTribCofins.Font = new Font("Segoe UI", 10F);
            this.CbTribCofins.FormattingEnabled = true;
            this.CbTribCofins.Location = new Point(26, 102);
            this.CbTribCofins.Name = "CbTribCofins";
            this.CbTribCofins.Size = new Size(439, 31);
            this.CbTribCofins.TabIndex = 32;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.label22.Location = new Point(26, 18);
            this.label22.Margin = new Padding(4, 0, 4, 0);
            this.label22.Name = "label22";
            this.label22.Size = new Size(117, 18);
            this.label22.TabIndex = 29;
            this.label22.Text = "Tributação Pis";
            // 
            // CbTribPis
            // 
            this.CbTribPis.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CbTribPis.Font = new Font("Segoe UI", 10F);
            this.CbTribPis.FormattingEnabled = true;
            this.CbTribPis.Location = new Point(26, 39);
            this.CbTribPis.Name = "CbTribPis";
            this.CbTribPis.Size = new Size(439, 31);
            this.CbTribPis.TabIndex = 28;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            this.label24.Location = new Point(24, 395);
            this.label24.Margin = new Padding(4, 0, 4, 0);
            this.label24.Name = "label24";
            this.label24.Size = new Size(47, 18);
            this.label24.TabIndex = 37;
            this.label24.Text = "Serie";
            // 
            // TxtSerie
            // 
            this.TxtSerie.CharacterCasing = CharacterCasing.Upper;
            this.TxtSerie.Font = new Font("Segoe UI", 10F);
            this.TxtSerie.Location = new Point(24, 413);
            this.TxtSerie.Margin = new Padding(4);
            this.TxtSerie.MaxLength = 12;
            this.TxtSerie.Name = "TxtSerie";
            this.TxtSerie.Size = new Size(110, 30);
            this.TxtSerie.TabIndex = 36;
            this.TxtSerie.Text = "901";
            this.TxtSerie.TextAlign = HorizontalAlignment.Center;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = Color.FromArgb(28, 28, 28);
            this.tabPage1.Controls.Add(this.groupBox6);
            this.tabPage1.Controls.Add(this.groupBox4);
            this.tabPage1.Controls.Add(this.groupBox5);
            this.tabPage1.Location = new Point(4, 32);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(861, 477);
            this.tabPage1.TabIndex = 2;
            this.tabPage1.Text = "NFE";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.label29);
            this.groupBox6.Controls.Add(this.btnArquivoNfe);
            this.groupBox6.Controls.Add(this.cmbUfDestino);
            this.groupBox6.Controls.Add(this.txtArqNFe);
            this.groupBox6.Controls.Add(this.label17);
            this.groupBox6.Controls.Add(this.BtnLogoMarca);
            this.groupBox6.Controls.Add(this.label36);
            this.groupBox6.Controls.Add(this.txtLogomarca);
            this.groupBox6.Controls.Add(this.BtStatusServiço);
            this.groupBox6.ForeColor = Color.WhiteSmoke;
            this.groupBox6.Location = new Point(47, 13);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new Size(709, 219);
            this.groupBox6.TabIndex = 94;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Arquivos";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.label29.Location = new Point(16, 26);
            this.label29.Margin = new Padding(4, 0, 4, 0);
            this.label29.Name = "label29";
            this.label29.Size = new Size(46, 20);
            this.label29.TabIndex = 91;
            this.label29.Text = "Logo";
            // 
            // btnArquivoNfe
            // 
            this.btnArquivoNfe.FlatStyle = FlatStyle.Popup;
            this.btnArquivoNfe.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.btnArquivoNfe.Image = global::BrinoNor.Properties.Resources.Pasta;
            this.btnArquivoNfe.Location = new Point(470, 106);
            this.btnArquivoNfe.Margin = new Padding(4, 3, 4, 3);
            this.btnArquivoNfe.Name = "btnArquivoNfe";
            this.btnArquivoNfe.Size = new Size(31, 28);
            this.btnArquivoNfe.TabIndex = 93;
            this.btnArquivoNfe.Text = "...";
            this.btnArquivoNfe.UseVisualStyleBackColor = true;
            this.btnArquivoNfe.Click += new EventHandler(this.BtnSelecionarPathXml_Click);
            // 
            // cmbUfDestino
            // 
            this.cmbUfDestino.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbUfDestino.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.cmbUfDestino.FormattingEnabled = true;
            this.cmbUfDestino.Items.AddRange(new object[] {
            "AC", "AL", "AM", "AP", "BA", "CE", "DF", "ES", "GO", "MA", "MG", "MS", "MT", "PA",
            "PB", "PE", "PI", "PR", "RJ", "RN", "RO", "RR", "RS", "SC", "SE", "SP", "TO"});
            this.cmbUfDestino.Location = new Point(533, 39);
            this.cmbUfDestino.Margin = new Padding(4, 3, 4, 3);
            this.cmbUfDestino.Name = "cmbUfDestino";
            this.cmbUfDestino.Size = new Size(156, 33);
            this.cmbUfDestino.TabIndex = 84;
            // 
            // txtArqNFe
            // 
            this.txtArqNFe.Font = new Font("Microsoft Sans Serif", 12F);
            this.txtArqNFe.Location = new Point(18, 109);
            this.txtArqNFe.Margin = new Padding(4, 3, 4, 3);
            this.txtArqNFe.Name = "txtArqNFe";
            this.txtArqNFe.Size = new Size(444, 30);
            this.txtArqNFe.TabIndex = 87;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.label17.Location = new Point(533, 17);
            this.label17.Margin = new Padding(4, 0, 4, 0);
            this.label17.Name = "label17";
            this.label17.Size = new Size(89, 20);
            this.label17.TabIndex = 83;
            this.label17.Text = "Uf Destino";
            // 
            // BtnLogoMarca
            // 
            this.BtnLogoMarca.FlatStyle = FlatStyle.Popup;
            this.BtnLogoMarca.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.BtnLogoMarca.Image = global::BrinoNor.Properties.Resources.Pasta;
            this.BtnLogoMarca.Location = new Point(470, 47);
            this.BtnLogoMarca.Margin = new Padding(4, 3, 4, 3);
            this.BtnLogoMarca.Name = "BtnLogoMarca";
            this.BtnLogoMarca.Size = new Size(31, 28);
            this.BtnLogoMarca.TabIndex = 92;
            this.BtnLogoMarca.Text = "...";
            this.BtnLogoMarca.UseVisualStyleBackColor = true;
            this.BtnLogoMarca.Click += new EventHandler(this.BtnSelectLog_Click);
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label36.Location = new Point(18, 90);
            this.label36.Margin = new Padding(4, 0, 4, 0);
            this.label36.Name = "label36";
            this.label36.Size = new Size(158, 20);
            this.label36.TabIndex = 88;
            this.label36.Text = "Pasta Arquivos NFe";
            // 
            // txtLogomarca
            // 
            this.txtLogomarca.Font = new Font("Microsoft Sans Serif", 12F);
            this.txtLogomarca.Location = new Point(18, 49);
            this.txtLogomarca.Margin = new Padding(4, 3, 4, 3);
            this.txtLogomarca.Name = "txtLogomarca";
            this.txtLogomarca.Size = new Size(444, 30);
            this.txtLogomarca.TabIndex = 90;
            // 
            // BtStatusServiço
            // 
            this.BtStatusServiço.BackColor = Color.Transparent;
            this.BtStatusServiço.FlatStyle = FlatStyle.Flat;
            this.BtStatusServiço.Location = new Point(533, 90);
            this.BtStatusServiço.Name = "BtStatusServiço";
            this.BtStatusServiço.Size = new Size(156, 44);
            this.BtStatusServiço.TabIndex = 89;
            this.BtStatusServiço.Text = "Status de serviço";
            this.BtStatusServiço.UseVisualStyleBackColor = false;
            this.BtStatusServiço.Click += new EventHandler(this.BtStatusServiço_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.txtCertNumero);
            this.groupBox4.Controls.Add(this.label21);
            this.groupBox4.Controls.Add(this.label27);
            this.groupBox4.Controls.Add(this.txtCertPassword);
            this.groupBox4.Controls.Add(this.label28);
            this.groupBox4.Controls.Add(this.txtCertPath);
            this.groupBox4.Controls.Add(this.btnSelecionarCertificado);
            this.groupBox4.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.groupBox4.ForeColor = Color.White;
            this.groupBox4.Location = new Point(47, 254);
            this.groupBox4.Margin = new Padding(4, 3, 4, 3);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new Padding(4, 3, 4, 3);
            this.groupBox4.Size = new Size(508, 169);
            this.groupBox4.TabIndex = 86;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Certificados";
            // 
            // txtCertNumero
            // 
            this.txtCertNumero.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtCertNumero.Location = new Point(295, 110);
            this.txtCertNumero.Margin = new Padding(4, 3, 4, 3);
            this.txtCertNumero.Name = "txtCertNumero";
            this.txtCertNumero.ReadOnly = true;
            this.txtCertNumero.Size = new Size(167, 30);
            this.txtCertNumero.TabIndex = 13;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.label21.Location = new Point(295, 91);
            this.label21.Margin = new Padding(4, 0, 4, 0);
            this.label21.Name = "label21";
            this.label21.Size = new Size(135, 20);
            this.label21.TabIndex = 12;
            this.label21.Text = "Número de Série";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.label27.Location = new Point(16, 91);
            this.label27.Margin = new Padding(4, 0, 4, 0);
            this.label27.Name = "label27";
            this.label27.Size = new Size(56, 20);
            this.label27.TabIndex = 11;
            this.label27.Text = "Senha";
            // 
            // txtCertPassword
            // 
            this.txtCertPassword.Font = new Font("Microsoft Sans Serif", 12F);
            this.txtCertPassword.Location = new Point(18, 110);
            this.txtCertPassword.Margin = new Padding(4, 3, 4, 3);
            this.txtCertPassword.Name = "txtCertPassword";
            this.txtCertPassword.PasswordChar = '*';
            this.txtCertPassword.ReadOnly = true;
            this.txtCertPassword.Size = new Size(253, 30);
            this.txtCertPassword.TabIndex = 10;
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label28.Location = new Point(18, 22);
            this.label28.Margin = new Padding(4, 0, 4, 0);
            this.label28.Name = "label28";
            this.label28.Size = new Size(75, 20);
            this.label28.TabIndex = 8;
            this.label28.Text = "Caminho";
            // 
            // txtCertPath
            // 
            this.txtCertPath.Font = new Font("Microsoft Sans Serif", 12F);
            this.txtCertPath.Location = new Point(18, 42);
            this.txtCertPath.Margin = new Padding(4, 3, 4, 3);
            this.txtCertPath.Name = "txtCertPath";
            this.txtCertPath.Size = new Size(444, 30);
            this.txtCertPath.TabIndex = 6;
            // 
            // btnSelecionarCertificado
            // 
            this.btnSelecionarCertificado.FlatStyle = FlatStyle.Popup;
            this.btnSelecionarCertificado.Image = global::BrinoNor.Properties.Resources.Pasta;
            this.btnSelecionarCertificado.Location = new Point(470, 40);
            this.btnSelecionarCertificado.Margin = new Padding(4, 3, 4, 3);
            this.btnSelecionarCertificado.Name = "btnSelecionarCertificado";
            this.btnSelecionarCertificado.Size = new Size(31, 28);
            this.btnSelecionarCertificado.TabIndex = 9;
            this.btnSelecionarCertificado.Text = "...";
            this.btnSelecionarCertificado.UseVisualStyleBackColor = true;
            this.btnSelecionarCertificado.Click += new EventHandler(this.BtnSelecionarCertificado_Click);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.rdbProducao);
            this.groupBox5.Controls.Add(this.rdbHomologacao);
            this.groupBox5.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.groupBox5.ForeColor = Color.White;
            this.groupBox5.Location = new Point(603, 254);
            this.groupBox5.Margin = new Padding(4, 3, 4, 3);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Padding = new Padding(4, 3, 4, 3);
            this.groupBox5.Size = new Size(176, 95);
            this.groupBox5.TabIndex = 85;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Ambiente";
            // 
            // rdbProducao
            // 
            this.rdbProducao.AutoSize = true;
            this.rdbProducao.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.rdbProducao.Location = new Point(18, 24);
            this.rdbProducao.Margin = new Padding(4, 3, 4, 3);
            this.rdbProducao.Name = "rdbProducao";
            this.rdbProducao.Size = new Size(101, 24);
            this.rdbProducao.TabIndex = 1;
            this.rdbProducao.Text = "Produção";
            this.rdbProducao.UseVisualStyleBackColor = true;
            // 
            // rdbHomologacao
            // 
            this.rdbHomologacao.AutoSize = true;
            this.rdbHomologacao.Checked = true;
            this.rdbHomologacao.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.rdbHomologacao.Location = new Point(18, 59);
            this.rdbHomologacao.Margin = new Padding(4, 3, 4, 3);
            this.rdbHomologacao.Name = "rdbHomologacao";
            this.rdbHomologacao.Size = new Size(133, 24);
            this.rdbHomologacao.TabIndex = 0;
            this.rdbHomologacao.TabStop = true;
            this.rdbHomologacao.Text = "Homologação";
            this.rdbHomologacao.UseVisualStyleBackColor = true;
            // 
            // BtSalvar
            // 
            this.BtSalvar.BackColor = Color.Transparent;
            this.BtSalvar.FlatStyle = FlatStyle.Flat;
            this.BtSalvar.Font = new Font("Segoe UI", 12F);
            this.BtSalvar.ForeColor = SystemColors.ButtonFace;
            this.BtSalvar.Image = global::BrinoNor.Properties.Resources.Salvar_32;
            this.BtSalvar.Location = new Point(463, 538);
            this.BtSalvar.Name = "BtSalvar";
            this.BtSalvar.Size = new Size(176, 52);
            this.BtSalvar.TabIndex = 70;
            this.BtSalvar.Text = "  SALVAR";
            this.BtSalvar.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.BtSalvar.UseVisualStyleBackColor = false;
            this.BtSalvar.Click += new EventHandler(this.Bt_salvar_Click);
            // 
            // BtSair
            // 
            this.BtSair.BackColor = Color.Transparent;
            this.BtSair.FlatStyle = FlatStyle.Flat;
            this.BtSair.Font = new Font("Segoe UI", 12F);
            this.BtSair.ForeColor = SystemColors.ButtonFace;
            this.BtSair.Image = global::BrinoNor.Properties.Resources.Close_32;
            this.BtSair.Location = new Point(205, 538);
            this.BtSair.Name = "BtSair";
            this.BtSair.Size = new Size(177, 52);
            this.BtSair.TabIndex = 69;
            this.BtSair.Text = "  CANCELAR";
            this.BtSair.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.BtSair.UseVisualStyleBackColor = false;
            this.BtSair.Click += new EventHandler(this.Bt_cancelar_Click);
            // 
            // CadastroUsuario
            // 
            this.AutoScaleDimensions = new SizeF(9F, 23F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Red;
            this.ClientSize = new Size(891, 617);
            this.Controls.Add(this.panel1);
            this.Font = new Font("Segoe UI", 10F);
            this.ForeColor = Color.White;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "CadastroUsuario";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.CadastroUsuario_Load);
            this.KeyDown += new KeyEventHandler(this.Editar_Cadastrar_Clientes_KeyDown);
            this.panel1.ResumeLayout(false);
            this.TabControl1.ResumeLayout(false);
            this.TpIformaçoes.ResumeLayout(false);
            this.TpIformaçoes.PerformLayout();
            ((ISupportInitialize)this.DgvCidades).EndInit();
            this.TpImpostos.ResumeLayout(false);
            this.TpImpostos.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
