/*
 * Edits a product's fiscal data (NCM, CEST, origin, three CFOPs, PIS/COFINS, and the IBS/CBS CST,
 * classification and reductions) and previews the resulting IBS/CBS for a domestic sale. On load
 * it reads the company defaults from the first row of usuarios and fills the lists. Preencher then
 * pushes Dados into the controls while Carregando is set, so the change handlers stay quiet.
 * AtualizarEfetiva rebuilds the preview from the current controls through
 * TributacaoIbsCbs.Resolver. Ler builds a new DadosFiscais from the controls and refuses a
 * classification of the wrong length. The form runs as a dialog, where Aplicar replaces Dados and
 * returns OK, or embedded after Embutir, where the host calls TentarLer or TentarLerQuieto itself.
 */
using System.Globalization;
using BrinoNor.Nfe;

namespace BrinoNor.Prod
{
    /// <summary>
    /// Tela "tudo em um lugar": NCM, ORIGEM, CFOP, PIS/COFINS, CEST e IBS/CBS.
    /// Usada embutida em aba do cadastro do produto e como diálogo.
    /// </summary>
    public class CadastroFiscal : Form
    {
        /// <summary>
        /// Shown in LbProduto; an empty name shows "PRODUTO NOVO" instead.
        /// </summary>
        private readonly string NomeProduto;

        // Configurações fiscais da empresa (para mostrar a alíquota efetiva na tela)
        private decimal AliqIbs;
        private decimal AliqCbs;

        // Primeiro item das listas de CST e classificação: usa o padrão da empresa.
        private const string TextoPadrao = "PADRÃO DA EMPRESA";

        // Sentinela: classificação digitada com tamanho errado (recusada ao ler).
        private const string Invalida = "?";

        // Padrão de IBS/CBS do cadastro da empresa e regime (CRT 3 = normal),
        // usados quando o produto não define o seu.
        private int CstEmpresa = -1;
        /// <summary>
        /// Already passed through TributacaoIbsCbs.Normalizar; empty means the company defines no
        /// classification and the default list item shows no suffix.
        /// </summary>
        private string ClassEmpresa = "";
        /// <summary>
        /// True only when the Crt column exists, is not null and equals 3; passed as the last
        /// argument to Resolver.
        /// </summary>
        private bool RegimeNormal;

        // Se as colunas IBS/CBS não puderem ser criadas (sem permissão no MySQL), os campos de IBS/CBS ficam desabilitados.
        private readonly bool TemColunasIbs = DadosFiscais.GarantirIbsCbs();

        /// <summary>
        /// While true, Campos_Changed and CbClassTrib_SelectedIndexChanged do nothing, so filling
        /// controls in code neither recomputes the preview repeatedly nor lets a classification
        /// choice overwrite loaded CST and reduction values.
        /// </summary>
        private bool Carregando;

        /// <summary>Dados fiscais resultantes. Válidos quando o diálogo termina com OK.</summary>
        public DadosFiscais Dados { get; private set; }

        /// <summary>
        /// Dados starts as dados.Copia(); the caller only sees edits through Dados after Aplicar or
        /// through TentarLer.
        /// </summary>
        public CadastroFiscal(DadosFiscais dados, string nomeProduto)
        {
            InitializeComponent();
            Dados = dados.Copia();
            NomeProduto = nomeProduto;
            Tela.EstilizarDialogo(this, BtAplicar, BtCancelar, null, false, true);
        }

        /// <summary>
        /// Order matters: LerEmpresa runs first because the default items show the company's CST
        /// and class. The lists must be filled before Preencher selects indexes, and
        /// AtualizarEfetiva runs only once Carregando is cleared.
        /// </summary>
        private void CadastroFiscal_Load(object? sender, EventArgs e)
        {
            Carregando = true;
            LbProduto.Text = NomeProduto.Length > 0 ? NomeProduto : "PRODUTO NOVO";
            LerEmpresa();
            CbOrigem.Items.AddRange(TiposCstIcms.Origem.ToArray());
            CbTribPis.Items.AddRange(TiposCstIcms.CST_PIS_COFINS.ToArray());
            CbTribCofins.Items.AddRange(TiposCstIcms.CST_PIS_COFINS.ToArray());
            CbCfopInt.Items.AddRange(TiposCstIcms.CFop.ToArray());
            CbCfopExt.Items.AddRange(TiposCstIcms.CFop.ToArray());
            CbCfopSimplesRemessa.Items.AddRange(TiposCstIcms.CFop.ToArray());
            // Index 0 of CbCstIbsCbs and CbClassTrib is always the company-default item, so list
            // index i+1 corresponds to Csts[i] or Comuns[i] everywhere in this class.
            var padraoCst = TributacaoIbsCbs.CstCodigo(CstEmpresa);
            CbCstIbsCbs.Items.Add(TextoPadrao + (padraoCst.Length > 0 ? " (" + padraoCst + ")" : ""));
            foreach (var cst in TributacaoIbsCbs.Csts)
                CbCstIbsCbs.Items.Add(cst.Codigo + " - " + cst.Descricao);
            CbClassTrib.Items.Add(TextoPadrao + (ClassEmpresa.Length > 0 ? " (" + ClassEmpresa + ")" : ""));
            foreach (ClassTribIbsCbs c in TributacaoIbsCbs.Comuns) CbClassTrib.Items.Add(c);
            Preencher();
            Carregando = false;
            AtualizarEfetiva();
            // AtualizarEfetiva returns early in this case, so the warning written here is not
            // overwritten by the preview.
            if (!TemColunasIbs)
            {
                // Sem colunas na tabela, os campos de IBS/CBS ficam desabilitados.
                CbCstIbsCbs.Enabled = CbClassTrib.Enabled = TxtRedIbs.Enabled = TxtRedCbs.Enabled = false;
                LbEfetiva.ForeColor = Color.FromArgb(255, 215, 90);
                LbEfetiva.Text = "Não foi possível criar as colunas do IBS/CBS na tabela produtos " +
                    "(permissão do MySQL). Os produtos usam o padrão da empresa.";
            }
        }

        private void BtCancelar_Click(object? sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void BtAplicar_Click(object? sender, EventArgs e)
        {
            // On an invalid classification TentarLer has already warned and focused the box, and
            // the dialog stays open.
            if (!TentarLer(out DadosFiscais dados)) return;
            Dados = dados;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>Embute a tela em uma aba do cadastro: sem título/botões/borda, mesmo formato compacto.</summary>
        public void Embutir()
        {
            // Meant to run before the form is placed in the host tab. Clearing AcceptButton,
            // CancelButton and KeyPreview keeps Enter and Esc in the host from closing it.
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            BackColor = Tela.FundoPainel;
            AcceptButton = null;
            CancelButton = null;
            KeyPreview = false;
            // These header controls and buttons are hidden; every other control in panel1 moves up
            // 44 pixels into the freed header band.
            Control[] acima = { LbTitulo, LbProduto, BtCancelar, BtAplicar };
            foreach (var c in acima) c.Visible = false;
            panel1.Location = new Point(0, 0);
            foreach (Control c in panel1.Controls)
                if (!acima.Contains(c)) c.Top -= 44;
            // A height of 560 ends above the button row at y 629, so only the fields remain in the
            // tab.
            panel1.Size = new Size(panel1.Width, 560);
        }

        /// <summary>Valida (avisando) e lê os campos. Devolve falso se a classificação é inválida (foco na caixa).</summary>
        public bool TentarLer(out DadosFiscais dados) => Ler(out dados, true);

        /// <summary>Lê os campos sem avisar nada; devolve falso se a classificação é inválida.</summary>
        public bool TentarLerQuieto(out DadosFiscais dados) => Ler(out dados, false);

        /// <summary>
        /// The out parameter is set to the current Dados before any return, so a failed read hands
        /// back the previous data, not null.
        /// </summary>
        private bool Ler(out DadosFiscais dados, bool avisar)
        {
            dados = Dados;
            var cClassTrib = ClasseEscolhida();
            // Classificação com tamanho errado não é aceita.
            if (cClassTrib == Invalida)
            {
                if (!avisar) return false;
                Global.Aviso("A classificação tributária (cClassTrib) tem 6 números. Ex.: 200014.");
                CbClassTrib.Focus();
                return false;
            }
            // Dots are stripped from NCM and CEST, so "2001.90.00" becomes "20019000". Origin
            // defaults to 0 and PIS/COFINS to 1 when the list text has no numeric prefix.
            // Reductions are clamped to 0–100, so 150 becomes 100.
            var d = new DadosFiscais
            {
                Ncm = TxtNcm.Text.Trim().Replace(".", ""),
                Cest = TxtCest.Text.Trim().Replace(".", ""),
                Origem = CodigoDaLista(CbOrigem, 0),
                Cfop = Cfop(CbCfopInt),
                CfopExt = Cfop(CbCfopExt),
                CfopSR = Cfop(CbCfopSimplesRemessa),
                TribPis = CodigoDaLista(CbTribPis, 1),
                TribCofins = CodigoDaLista(CbTribCofins, 1),
                VlPis = Tela.Dec(TxtPis.Text.Trim()),
                VlCofins = Tela.Dec(TxtCofins.Text.Trim()),
                CstIbsCbs = CbCstIbsCbs.SelectedIndex > 0
                    ? TributacaoIbsCbs.CstOrdinal(TributacaoIbsCbs.Csts[CbCstIbsCbs.SelectedIndex - 1].Codigo) : -1,
                ClassTrib = cClassTrib,
                RedIbs = Math.Clamp(Tela.Dec(TxtRedIbs.Text.Trim()), 0, 100),
                RedCbs = Math.Clamp(Tela.Dec(TxtRedCbs.Text.Trim()), 0, 100),
            };
            // Se escolheu só a classificação, o CST associado a ela entra junto.
            if (d.CstIbsCbs < 0 && d.ClassTrib.Length == 6)
                d.CstIbsCbs = TributacaoIbsCbs.CstOrdinal(TributacaoIbsCbs.CstDaClasse(d.ClassTrib));
            dados = d;
            return true;
        }

        // Escolher uma classificação da lista preenche o CST e as reduções dela;
        // voltar ao "PADRÃO DA EMPRESA" volta o CST ao padrão e zera as reduções.
        private void CbClassTrib_SelectedIndexChanged(object? sender, EventArgs e)
        {
            // Setting the guard here suppresses the Campos_Changed calls fired by the CST and
            // reduction changes below, leaving the single AtualizarEfetiva at the end.
            if (Carregando) return;
            Carregando = true;
            if (CbClassTrib.SelectedItem is ClassTribIbsCbs c)
            {
                // A class whose CST is absent from Csts falls back to the default item (index 0).
                int o = Array.FindIndex(TributacaoIbsCbs.Csts, x => x.Codigo == c.Cst);
                CbCstIbsCbs.SelectedIndex = o >= 0 ? o + 1 : 0;
                TxtRedIbs.Text = c.RedIbs.ToString("0.00");
                TxtRedCbs.Text = c.RedCbs.ToString("0.00");
            }
            else if (CbClassTrib.SelectedIndex == 0)
            {
                CbCstIbsCbs.SelectedIndex = 0;
                TxtRedIbs.Text = TxtRedCbs.Text = "0,00";
            }
            Carregando = false;
            AtualizarEfetiva();
        }

        /// <summary>
        /// Wired to CbCstIbsCbs.SelectedIndexChanged, CbClassTrib.TextChanged and the TextChanged
        /// of both reduction boxes.
        /// </summary>
        private void Campos_Changed(object? sender, EventArgs e)
        {
            if (!Carregando) AtualizarEfetiva();
        }

        /// <summary>
        /// On leaving a reduction box the text is clamped and reformatted, so typing 150 shows 100
        /// with two decimals.
        /// </summary>
        private void Reducao_Leave(object? sender, EventArgs e)
        {
            if (sender is TextBox t)
                t.Text = Math.Clamp(Tela.Dec(t.Text.Trim()), 0, 100).ToString("0.00");
        }

        /// <summary>Alíquotas padrão da empresa e o padrão de IBS/CBS (NF-e > usuários), usados na alíquota efetiva.</summary>
        private void LerEmpresa()
        {
            // Each column is checked before reading, so a table lacking it keeps the defaults (0,
            // -1, empty, false). Any exception is swallowed, and values assigned before it stay in
            // place.
            try
            {
                var dt = MySql.ReadMySql("select * from usuarios limit 1", 0);
                if (MySql.Error || dt.Rows.Count == 0) return;
                var r = dt.Rows[0];
                AliqIbs = r.Table.Columns.Contains("vlIbs") && r["vlIbs"] != DBNull.Value
                    ? Convert.ToDecimal(r["vlIbs"]) : 0;
                AliqCbs = r.Table.Columns.Contains("vlCbs") && r["vlCbs"] != DBNull.Value
                    ? Convert.ToDecimal(r["vlCbs"]) : 0;
                CstEmpresa = r.Table.Columns.Contains("CstIbsCbs") && r["CstIbsCbs"] != DBNull.Value
                    ? Convert.ToInt32(r["CstIbsCbs"]) : -1;
                RegimeNormal = r.Table.Columns.Contains("Crt") && r["Crt"] != DBNull.Value
                    && Convert.ToInt32(r["Crt"]) == 3;
                ClassEmpresa = TributacaoIbsCbs.Normalizar(
                    r.Table.Columns.Contains("ClasseIbsCbs") ? Convert.ToString(r["ClasseIbsCbs"]) : "");
            }
            catch { }
        }

        private void Preencher()
        {
            TxtNcm.Text = Dados.Ncm;
            TxtCest.Text = Dados.Cest;
            // Origin and PIS/COFINS are matched by the "code-" prefix of the list text. For
            // example, origin 2 picks the first item starting with "2-". No match gives -1, which
            // Math.Max turns into the first item.
            CbOrigem.SelectedIndex = Math.Max(0, TiposCstIcms.Origem.FindIndex(x => x.StartsWith(Dados.Origem + "-")));
            SelecionarCfop(CbCfopInt, Dados.Cfop);
            SelecionarCfop(CbCfopExt, Dados.CfopExt);
            SelecionarCfop(CbCfopSimplesRemessa, Dados.CfopSR);
            CbTribPis.SelectedIndex = Math.Max(0, TiposCstIcms.CST_PIS_COFINS.FindIndex(x => x.StartsWith(Dados.TribPis + "-")));
            CbTribCofins.SelectedIndex = Math.Max(0, TiposCstIcms.CST_PIS_COFINS.FindIndex(x => x.StartsWith(Dados.TribCofins + "-")));
            TxtPis.Text = Dados.VlPis.ToString("0.0000");
            TxtCofins.Text = Dados.VlCofins.ToString("0.0000");
            // The stored CST ordinal is converted to its code and then to its position in Csts; an
            // unknown code selects the default item.
            var cst = TributacaoIbsCbs.CstCodigo(Dados.CstIbsCbs);
            int iCst = Array.FindIndex(TributacaoIbsCbs.Csts, x => x.Codigo == cst);
            CbCstIbsCbs.SelectedIndex = iCst >= 0 ? iCst + 1 : 0;
            // A code from Comuns selects that item. Any other non-empty code is written as raw
            // text for ClasseEscolhida to parse later, and an empty code selects the default.
            int iCl = TributacaoIbsCbs.Comuns.FindIndex(x => x.Codigo == Dados.ClassTrib);
            if (iCl >= 0) CbClassTrib.SelectedIndex = iCl + 1;
            else if (Dados.ClassTrib.Length > 0) CbClassTrib.Text = Dados.ClassTrib;
            else CbClassTrib.SelectedIndex = 0;
            TxtRedIbs.Text = Dados.RedIbs.ToString("0.00");
            TxtRedCbs.Text = Dados.RedCbs.ToString("0.00");
            LbDicaIbs.Text = "Deixe \"" + TextoPadrao + "\" para usar o CST e a classificação do cadastro da empresa " +
                "(NF-e > usuários)" + (ClassEmpresa.Length > 0 ? ": hoje " + ClassEmpresa : "") + ".\n\n" +
                "Hortifruti do Anexo XV da LC 214/2025 (frutas, verduras, legumes, ovos, não cozidos): " +
                "CST 200, classificação 200014, redução de 100% no IBS e na CBS.\n\n" +
                "Transferência, bonificação, amostra, exportação e simples remessa usam a regra do CFOP da nota " +
                "(CST 410 e afins), sem precisar mudar o produto.";
        }

        /// <summary>Classificação tributária escolhida: "" (padrão da empresa), 6 dígitos, ou Invalida.</summary>
        private string ClasseEscolhida()
        {
            // The checks run in this order: a list item gives its code. Index 0, or text starting
            // with the default label such as "PADRÃO DA EMPRESA (200014)", gives "". Otherwise the
            // digits before the first hyphen are used: "200014 - X" gives "200014", "2000" gives
            // Invalida, and "abc" gives "".
            if (CbClassTrib.SelectedItem is ClassTribIbsCbs c) return c.Codigo;
            if (CbClassTrib.SelectedIndex == 0 || CbClassTrib.Text.StartsWith(TextoPadrao)) return "";
            var d = new string(CbClassTrib.Text.TakeWhile(ch => ch != '-').Where(char.IsDigit).ToArray());
            return d.Length == 0 || d.Length == 6 ? d : Invalida;
        }

        /// <summary>Mostra o IBS/CBS efetivo (alíquota padrão x redução, em %) com os dados escolhidos na tela.</summary>
        private void AtualizarEfetiva()
        {
            // The CST ordinal is computed the same way as in Ler, and the preview uses only the
            // CFOP interno together with the company defaults.
            if (!TemColunasIbs) return;
            var c = ClasseEscolhida();
            int o = CbCstIbsCbs.SelectedIndex > 0 ? TributacaoIbsCbs.CstOrdinal(TributacaoIbsCbs.Csts[CbCstIbsCbs.SelectedIndex - 1].Codigo) : -1;
            var r = TributacaoIbsCbs.Resolver(Cfop(CbCfopInt), o, c, Tela.Dec(TxtRedIbs.Text.Trim()), Tela.Dec(TxtRedCbs.Text.Trim()),
                CstEmpresa, ClassEmpresa, false, RegimeNormal);
            // An empty resolved CST means neither the product nor the company supplies one; the
            // label turns yellow and no rates are shown.
            if (r.Cst.Length == 0)
            {
                LbEfetiva.ForeColor = Color.FromArgb(255, 215, 90);
                LbEfetiva.Text = "Sem CST de IBS/CBS (nem no produto, nem no cadastro da empresa): a nota sai sem o grupo do IBS/CBS.";
                return;
            }
            LbEfetiva.ForeColor = Color.FromArgb(120, 220, 140);
            string origem = r.Origem == "empresa" ? " (padrão da empresa)" : "";
            // When r.ComValores is set, each rate comes from TributacaoIbsCbs.Efetiva applied to
            // the company rate and the resolved reduction, shown with two to four decimals; the
            // reduction part appears only when r.ComReducao is set.
            LbEfetiva.Text = $"Na venda interna: CST {r.Cst}, classificação " +
                (r.ClassTrib.Length > 0 ? r.ClassTrib : "-") + origem + "\n" +
                (r.ComValores
                    ? $"IBS {TributacaoIbsCbs.Efetiva(AliqIbs, r.RedIbs):0.00##}% · CBS {TributacaoIbsCbs.Efetiva(AliqCbs, r.RedCbs):0.00##}% " +
                      $"(alíquotas da empresa: IBS {AliqIbs:0.00##}%, CBS {AliqCbs:0.00##}%" +
                      (r.ComReducao ? $"; redução {r.RedIbs:0.##}% / {r.RedCbs:0.##}%" : "") + ")"
                    : "Sem valores de IBS/CBS (operação não tributada por esse CST).");
        }

        /// <summary>
        /// Only a four-character code is looked up, by prefix, in CFop; for example "5949" selects
        /// its item, while "59" or an unlisted code stays as raw text.
        /// </summary>
        private static void SelecionarCfop(ComboBox cb, string cfop)
        {
            int i = cfop.Length == 4 ? TiposCstIcms.CFop.FindIndex(x => x.StartsWith(cfop)) : -1;
            if (i >= 0) cb.SelectedIndex = i;
            else cb.Text = cfop;
        }

        /// <summary>4 primeiros caracteres como CFOP, ou "" se não houver número.</summary>
        private static string Cfop(ComboBox cb) =>
            cb.Text.Length >= 4 && Global.E_numero(cb.Text.Substring(0, 4)) ? cb.Text.Substring(0, 4) : "";

        /// <summary>Código (prefixo antes do hífen) do item da lista; padrão se não for número.</summary>
        private static int CodigoDaLista(ComboBox cb, int padrao)
        {
            // The selected item is preferred over the typed text. A hyphen at position 0 is
            // ignored (h > 0), so the whole text is parsed. For example, "1 - Estrangeira" gives
            // 1, while "-" fails to parse and gives padrao.
            var texto = cb.SelectedItem?.ToString() ?? cb.Text ?? "";
            int h = texto.IndexOf('-');
            var pref = (h > 0 ? texto.Substring(0, h) : texto).Trim();
            return int.TryParse(pref, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : padrao;
        }

        private System.ComponentModel.IContainer? components;
        /// <summary>
        /// Holds every control; Embutir moves this panel to the origin and shifts its children.
        /// </summary>
        private Panel panel1;
        private Label LbTitulo;
        private Label LbSecao2;
        private Label label6;
        private TextBox TxtNcm;
        private Label label9;
        private TextBox TxtCest;
        private Label label12;
        private ComboBox CbOrigem;
        private Label label21;
        private ComboBox CbCfopInt;
        private Label label7;
        private ComboBox CbCfopExt;
        private Label label8;
        private ComboBox CbCfopSimplesRemessa;
        private Label LbSecao3;
        private Label label14;
        private ComboBox CbTribPis;
        private Label label20;
        private TextBox TxtPis;
        private Label label16;
        private ComboBox CbTribCofins;
        private Label label19;
        private TextBox TxtCofins;
        private Label LbProduto;
        private Label LbSecaoIbs;
        private Label LbCstIbs;
        private ComboBox CbCstIbsCbs;
        private Label LbClassTrib;
        private ComboBox CbClassTrib;
        private Label LbRedIbs;
        private TextBox TxtRedIbs;
        private Label LbRedCbs;
        private TextBox TxtRedCbs;
        private Label LbEfetiva;
        private Label LbDicaIbs;
        private Button BtCancelar;
        private Button BtAplicar;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// CbClassTrib is the only editable (DropDown) list among the combo boxes, which is why
        /// ClasseEscolhida parses typed text. Default texts such as NCM "20019000", CFOP "5949" and
        /// PIS "0,0000" are overwritten by Preencher on load. The 2-pixel offset of panel1 leaves
        /// the form's blue background showing as a border.
        /// </summary>
        private void InitializeComponent()
        {
            panel1 = new Panel();
            LbTitulo = new Label();
            LbSecao2 = new Label();
            label6 = new Label();
            TxtNcm = new TextBox();
            label9 = new Label();
            TxtCest = new TextBox();
            label12 = new Label();
            CbOrigem = new ComboBox();
            label21 = new Label();
            CbCfopInt = new ComboBox();
            label7 = new Label();
            CbCfopExt = new ComboBox();
            label8 = new Label();
            CbCfopSimplesRemessa = new ComboBox();
            LbSecao3 = new Label();
            label14 = new Label();
            CbTribPis = new ComboBox();
            label20 = new Label();
            TxtPis = new TextBox();
            label16 = new Label();
            CbTribCofins = new ComboBox();
            label19 = new Label();
            TxtCofins = new TextBox();
            LbProduto = new Label();
            LbSecaoIbs = new Label();
            LbCstIbs = new Label();
            CbCstIbsCbs = new ComboBox();
            LbClassTrib = new Label();
            CbClassTrib = new ComboBox();
            LbRedIbs = new Label();
            TxtRedIbs = new TextBox();
            LbRedCbs = new Label();
            TxtRedCbs = new TextBox();
            LbEfetiva = new Label();
            LbDicaIbs = new Label();
            BtCancelar = new Button();
            BtAplicar = new Button();
            panel1.SuspendLayout();
            SuspendLayout();
            //
            // panel1
            //
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(LbSecao2);
            panel1.Controls.Add(label6);
            panel1.Controls.Add(TxtNcm);
            panel1.Controls.Add(label9);
            panel1.Controls.Add(TxtCest);
            panel1.Controls.Add(label12);
            panel1.Controls.Add(CbOrigem);
            panel1.Controls.Add(label21);
            panel1.Controls.Add(CbCfopInt);
            panel1.Controls.Add(label7);
            panel1.Controls.Add(CbCfopExt);
            panel1.Controls.Add(label8);
            panel1.Controls.Add(CbCfopSimplesRemessa);
            panel1.Controls.Add(LbSecao3);
            panel1.Controls.Add(label14);
            panel1.Controls.Add(CbTribPis);
            panel1.Controls.Add(label20);
            panel1.Controls.Add(TxtPis);
            panel1.Controls.Add(label16);
            panel1.Controls.Add(CbTribCofins);
            panel1.Controls.Add(label19);
            panel1.Controls.Add(TxtCofins);
            panel1.Controls.Add(LbProduto);
            panel1.Controls.Add(LbSecaoIbs);
            panel1.Controls.Add(LbCstIbs);
            panel1.Controls.Add(CbCstIbsCbs);
            panel1.Controls.Add(LbClassTrib);
            panel1.Controls.Add(CbClassTrib);
            panel1.Controls.Add(LbRedIbs);
            panel1.Controls.Add(TxtRedIbs);
            panel1.Controls.Add(LbRedCbs);
            panel1.Controls.Add(TxtRedCbs);
            panel1.Controls.Add(LbEfetiva);
            panel1.Controls.Add(LbDicaIbs);
            panel1.Controls.Add(BtCancelar);
            panel1.Controls.Add(BtAplicar);
            panel1.Location = new Point(2, 2);
            panel1.Name = "panel1";
            panel1.Size = new Size(940, 704);
            panel1.TabIndex = 0;
            //
            // LbTitulo
            //
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.TabIndex = 0;
            LbTitulo.Text = "DADOS FISCAIS DO PRODUTO";
            //
            // LbSecao2
            //
            LbSecao2.AutoSize = true;
            LbSecao2.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            LbSecao2.ForeColor = Color.FromArgb(110, 170, 255);
            LbSecao2.Location = new Point(16, 47);
            LbSecao2.Name = "LbSecao2";
            LbSecao2.Size = new Size(210, 23);
            LbSecao2.TabIndex = 12;
            LbSecao2.Text = "NCM, CFOP E PIS/COFINS";
            //
            // label6
            //
            label6.AutoSize = true;
            label6.Font = new Font("Segoe UI", 9F);
            label6.ForeColor = Color.Silver;
            label6.Location = new Point(16, 71);
            label6.Name = "label6";
            label6.Size = new Size(42, 20);
            label6.TabIndex = 13;
            label6.Text = "NCM";
            //
            // TxtNcm
            //
            TxtNcm.BackColor = Color.White;
            TxtNcm.BorderStyle = BorderStyle.FixedSingle;
            TxtNcm.CharacterCasing = CharacterCasing.Upper;
            TxtNcm.Font = new Font("Segoe UI", 12F);
            TxtNcm.Location = new Point(16, 93);
            TxtNcm.MaxLength = 12;
            TxtNcm.Name = "TxtNcm";
            TxtNcm.Size = new Size(150, 34);
            TxtNcm.TabIndex = 12;
            TxtNcm.Text = "20019000";
            TxtNcm.TextAlign = HorizontalAlignment.Center;
            //
            // label9
            //
            label9.AutoSize = true;
            label9.Font = new Font("Segoe UI", 9F);
            label9.ForeColor = Color.Silver;
            label9.Location = new Point(182, 70);
            label9.Name = "label9";
            label9.Size = new Size(42, 20);
            label9.TabIndex = 14;
            label9.Text = "CEST";
            //
            // TxtCest
            //
            TxtCest.BackColor = Color.White;
            TxtCest.BorderStyle = BorderStyle.FixedSingle;
            TxtCest.CharacterCasing = CharacterCasing.Upper;
            TxtCest.Font = new Font("Segoe UI", 12F);
            TxtCest.Location = new Point(180, 93);
            TxtCest.MaxLength = 12;
            TxtCest.Name = "TxtCest";
            TxtCest.Size = new Size(150, 34);
            TxtCest.TabIndex = 13;
            TxtCest.TextAlign = HorizontalAlignment.Center;
            //
            // label12
            //
            label12.AutoSize = true;
            label12.Font = new Font("Segoe UI", 9F);
            label12.ForeColor = Color.Silver;
            label12.Location = new Point(16, 143);
            label12.Name = "label12";
            label12.Size = new Size(64, 20);
            label12.TabIndex = 15;
            label12.Text = "ORIGEM";
            //
            // CbOrigem
            //
            CbOrigem.DropDownStyle = ComboBoxStyle.DropDownList;
            CbOrigem.Font = new Font("Segoe UI", 12F);
            CbOrigem.FormattingEnabled = true;
            CbOrigem.Location = new Point(16, 166);
            CbOrigem.Name = "CbOrigem";
            CbOrigem.Size = new Size(444, 36);
            CbOrigem.TabIndex = 14;
            //
            // label21
            //
            label21.AutoSize = true;
            label21.Font = new Font("Segoe UI", 9F);
            label21.ForeColor = Color.Silver;
            label21.Location = new Point(16, 213);
            label21.Name = "label21";
            label21.Size = new Size(110, 20);
            label21.TabIndex = 16;
            label21.Text = "CFOP INTERNO";
            //
            // CbCfopInt
            //
            CbCfopInt.Font = new Font("Segoe UI", 12F);
            CbCfopInt.FormattingEnabled = true;
            CbCfopInt.Location = new Point(16, 234);
            CbCfopInt.Name = "CbCfopInt";
            CbCfopInt.Size = new Size(444, 36);
            CbCfopInt.TabIndex = 15;
            //
            // label7
            //
            label7.AutoSize = true;
            label7.Font = new Font("Segoe UI", 9F);
            label7.ForeColor = Color.Silver;
            label7.Location = new Point(14, 279);
            label7.Name = "label7";
            label7.Size = new Size(112, 20);
            label7.TabIndex = 17;
            label7.Text = "CFOP EXTERNO";
            //
            // CbCfopExt
            //
            CbCfopExt.Font = new Font("Segoe UI", 12F);
            CbCfopExt.FormattingEnabled = true;
            CbCfopExt.Location = new Point(16, 302);
            CbCfopExt.Name = "CbCfopExt";
            CbCfopExt.Size = new Size(444, 36);
            CbCfopExt.TabIndex = 16;
            //
            // label8
            //
            label8.AutoSize = true;
            label8.Font = new Font("Segoe UI", 9F);
            label8.ForeColor = Color.Silver;
            label8.Location = new Point(16, 350);
            label8.Name = "label8";
            label8.Size = new Size(172, 20);
            label8.TabIndex = 18;
            label8.Text = "CFOP SIMPLES REMESSA";
            //
            // CbCfopSimplesRemessa
            //
            CbCfopSimplesRemessa.Font = new Font("Segoe UI", 12F);
            CbCfopSimplesRemessa.FormattingEnabled = true;
            CbCfopSimplesRemessa.Location = new Point(16, 373);
            CbCfopSimplesRemessa.Name = "CbCfopSimplesRemessa";
            CbCfopSimplesRemessa.Size = new Size(444, 36);
            CbCfopSimplesRemessa.TabIndex = 17;
            CbCfopSimplesRemessa.Text = "5949";
            //
            // LbSecao3
            //
            LbSecao3.AutoSize = true;
            LbSecao3.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            LbSecao3.ForeColor = Color.FromArgb(110, 170, 255);
            LbSecao3.Location = new Point(16, 433);
            LbSecao3.Name = "LbSecao3";
            LbSecao3.Size = new Size(370, 23);
            LbSecao3.TabIndex = 19;
            LbSecao3.Text = "PIS / COFINS (NOTAS DE SAÍDA E ENTRADA)";
            //
            // label14
            //
            label14.AutoSize = true;
            label14.Font = new Font("Segoe UI", 9F);
            label14.ForeColor = Color.Silver;
            label14.Location = new Point(16, 458);
            label14.Name = "label14";
            label14.Size = new Size(120, 20);
            label14.TabIndex = 20;
            label14.Text = "TRIBUTAÇÃO PIS";
            //
            // CbTribPis
            //
            CbTribPis.DropDownStyle = ComboBoxStyle.DropDownList;
            CbTribPis.Font = new Font("Segoe UI", 12F);
            CbTribPis.FormattingEnabled = true;
            CbTribPis.Location = new Point(16, 480);
            CbTribPis.Name = "CbTribPis";
            CbTribPis.Size = new Size(330, 36);
            CbTribPis.TabIndex = 18;
            //
            // label20
            //
            label20.AutoSize = true;
            label20.Font = new Font("Segoe UI", 9F);
            label20.ForeColor = Color.Silver;
            label20.Location = new Point(358, 458);
            label20.Name = "label20";
            label20.Size = new Size(45, 20);
            label20.TabIndex = 21;
            label20.Text = "PIS %";
            //
            // TxtPis
            //
            TxtPis.BackColor = Color.White;
            TxtPis.BorderStyle = BorderStyle.FixedSingle;
            TxtPis.Font = new Font("Segoe UI", 12F);
            TxtPis.Location = new Point(358, 480);
            TxtPis.MaxLength = 12;
            TxtPis.Name = "TxtPis";
            TxtPis.Size = new Size(102, 34);
            TxtPis.TabIndex = 19;
            TxtPis.Text = "0,0000";
            TxtPis.TextAlign = HorizontalAlignment.Center;
            //
            // label16
            //
            label16.AutoSize = true;
            label16.Font = new Font("Segoe UI", 9F);
            label16.ForeColor = Color.Silver;
            label16.Location = new Point(14, 529);
            label16.Name = "label16";
            label16.Size = new Size(150, 20);
            label16.TabIndex = 22;
            label16.Text = "TRIBUTAÇÃO COFINS";
            //
            // CbTribCofins
            //
            CbTribCofins.DropDownStyle = ComboBoxStyle.DropDownList;
            CbTribCofins.Font = new Font("Segoe UI", 12F);
            CbTribCofins.FormattingEnabled = true;
            CbTribCofins.Location = new Point(16, 552);
            CbTribCofins.Name = "CbTribCofins";
            CbTribCofins.Size = new Size(330, 36);
            CbTribCofins.TabIndex = 20;
            //
            // label19
            //
            label19.AutoSize = true;
            label19.Font = new Font("Segoe UI", 9F);
            label19.ForeColor = Color.Silver;
            label19.Location = new Point(358, 529);
            label19.Name = "label19";
            label19.Size = new Size(75, 20);
            label19.TabIndex = 23;
            label19.Text = "COFINS %";
            //
            // TxtCofins
            //
            TxtCofins.BackColor = Color.White;
            TxtCofins.BorderStyle = BorderStyle.FixedSingle;
            TxtCofins.Font = new Font("Segoe UI", 12F);
            TxtCofins.Location = new Point(358, 554);
            TxtCofins.MaxLength = 12;
            TxtCofins.Name = "TxtCofins";
            TxtCofins.Size = new Size(102, 34);
            TxtCofins.TabIndex = 21;
            TxtCofins.Text = "0,0000";
            TxtCofins.TextAlign = HorizontalAlignment.Center;
            //
            // LbProduto
            //
            LbProduto.AutoSize = false;
            LbProduto.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            LbProduto.ForeColor = Color.Silver;
            LbProduto.Location = new Point(482, 16);
            LbProduto.Name = "LbProduto";
            LbProduto.Size = new Size(444, 24);
            LbProduto.TabIndex = 1;
            LbProduto.Text = "";
            //
            // LbSecaoIbs
            //
            LbSecaoIbs.AutoSize = true;
            LbSecaoIbs.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            LbSecaoIbs.ForeColor = Color.FromArgb(110, 170, 255);
            LbSecaoIbs.Location = new Point(482, 47);
            LbSecaoIbs.Name = "LbSecaoIbs";
            LbSecaoIbs.TabIndex = 40;
            LbSecaoIbs.Text = "IBS / CBS (REFORMA TRIBUTÁRIA)";
            //
            // LbCstIbs
            //
            LbCstIbs.AutoSize = true;
            LbCstIbs.Font = new Font("Segoe UI", 9F);
            LbCstIbs.ForeColor = Color.Silver;
            LbCstIbs.Location = new Point(482, 71);
            LbCstIbs.Name = "LbCstIbs";
            LbCstIbs.TabIndex = 41;
            LbCstIbs.Text = "CST IBS/CBS";
            //
            // CbCstIbsCbs
            //
            CbCstIbsCbs.DropDownStyle = ComboBoxStyle.DropDownList;
            CbCstIbsCbs.Font = new Font("Segoe UI", 12F);
            CbCstIbsCbs.FormattingEnabled = true;
            CbCstIbsCbs.Location = new Point(482, 93);
            CbCstIbsCbs.Name = "CbCstIbsCbs";
            CbCstIbsCbs.Size = new Size(444, 36);
            CbCstIbsCbs.TabIndex = 42;
            CbCstIbsCbs.SelectedIndexChanged += Campos_Changed;
            //
            // LbClassTrib
            //
            LbClassTrib.AutoSize = true;
            LbClassTrib.Font = new Font("Segoe UI", 9F);
            LbClassTrib.ForeColor = Color.Silver;
            LbClassTrib.Location = new Point(482, 143);
            LbClassTrib.Name = "LbClassTrib";
            LbClassTrib.TabIndex = 43;
            LbClassTrib.Text = "CLASSIFICAÇÃO TRIBUTÁRIA (cClassTrib)";
            //
            // CbClassTrib
            //
            CbClassTrib.DropDownStyle = ComboBoxStyle.DropDown;
            CbClassTrib.Font = new Font("Segoe UI", 12F);
            CbClassTrib.FormattingEnabled = true;
            CbClassTrib.Location = new Point(482, 166);
            CbClassTrib.Name = "CbClassTrib";
            CbClassTrib.Size = new Size(444, 36);
            CbClassTrib.TabIndex = 44;
            CbClassTrib.SelectedIndexChanged += CbClassTrib_SelectedIndexChanged;
            CbClassTrib.TextChanged += Campos_Changed;
            //
            // LbRedIbs
            //
            LbRedIbs.AutoSize = true;
            LbRedIbs.Font = new Font("Segoe UI", 9F);
            LbRedIbs.ForeColor = Color.Silver;
            LbRedIbs.Location = new Point(482, 213);
            LbRedIbs.Name = "LbRedIbs";
            LbRedIbs.TabIndex = 45;
            LbRedIbs.Text = "REDUÇÃO IBS %";
            //
            // TxtRedIbs
            //
            TxtRedIbs.BackColor = Color.White;
            TxtRedIbs.BorderStyle = BorderStyle.FixedSingle;
            TxtRedIbs.Font = new Font("Segoe UI", 12F);
            TxtRedIbs.Location = new Point(482, 236);
            TxtRedIbs.MaxLength = 8;
            TxtRedIbs.Name = "TxtRedIbs";
            TxtRedIbs.Size = new Size(140, 34);
            TxtRedIbs.TabIndex = 46;
            TxtRedIbs.Text = "0,00";
            TxtRedIbs.TextAlign = HorizontalAlignment.Center;
            TxtRedIbs.TextChanged += Campos_Changed;
            TxtRedIbs.Leave += Reducao_Leave;
            //
            // LbRedCbs
            //
            LbRedCbs.AutoSize = true;
            LbRedCbs.Font = new Font("Segoe UI", 9F);
            LbRedCbs.ForeColor = Color.Silver;
            LbRedCbs.Location = new Point(636, 213);
            LbRedCbs.Name = "LbRedCbs";
            LbRedCbs.TabIndex = 47;
            LbRedCbs.Text = "REDUÇÃO CBS %";
            //
            // TxtRedCbs
            //
            TxtRedCbs.BackColor = Color.White;
            TxtRedCbs.BorderStyle = BorderStyle.FixedSingle;
            TxtRedCbs.Font = new Font("Segoe UI", 12F);
            TxtRedCbs.Location = new Point(636, 236);
            TxtRedCbs.MaxLength = 8;
            TxtRedCbs.Name = "TxtRedCbs";
            TxtRedCbs.Size = new Size(140, 34);
            TxtRedCbs.TabIndex = 48;
            TxtRedCbs.Text = "0,00";
            TxtRedCbs.TextAlign = HorizontalAlignment.Center;
            TxtRedCbs.TextChanged += Campos_Changed;
            TxtRedCbs.Leave += Reducao_Leave;
            //
            // LbEfetiva
            //
            LbEfetiva.AutoSize = false;
            LbEfetiva.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            LbEfetiva.ForeColor = Color.FromArgb(120, 220, 140);
            LbEfetiva.Location = new Point(482, 286);
            LbEfetiva.Name = "LbEfetiva";
            LbEfetiva.Size = new Size(444, 96);
            LbEfetiva.TabIndex = 49;
            LbEfetiva.Text = "";
            //
            // LbDicaIbs
            //
            LbDicaIbs.AutoSize = false;
            LbDicaIbs.Font = new Font("Segoe UI", 9F);
            LbDicaIbs.ForeColor = Color.Silver;
            LbDicaIbs.Location = new Point(482, 390);
            LbDicaIbs.Name = "LbDicaIbs";
            LbDicaIbs.Size = new Size(444, 196);
            LbDicaIbs.TabIndex = 50;
            LbDicaIbs.Text = "";
            //
            // BtCancelar
            //
            BtCancelar.FlatStyle = FlatStyle.Flat;
            BtCancelar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtCancelar.ForeColor = Color.White;
            BtCancelar.Image = Properties.Resources.Close_32;
            BtCancelar.Location = new Point(104, 629);
            BtCancelar.Name = "BtCancelar";
            BtCancelar.Size = new Size(202, 44);
            BtCancelar.TabIndex = 61;
            BtCancelar.Text = " CANCELAR";
            BtCancelar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtCancelar.UseVisualStyleBackColor = false;
            BtCancelar.Click += BtCancelar_Click;
            //
            // BtAplicar
            //
            BtAplicar.FlatStyle = FlatStyle.Flat;
            BtAplicar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtAplicar.ForeColor = Color.White;
            BtAplicar.Image = Properties.Resources.Salvar_32;
            BtAplicar.Location = new Point(597, 629);
            BtAplicar.Name = "BtAplicar";
            BtAplicar.Size = new Size(199, 44);
            BtAplicar.TabIndex = 60;
            BtAplicar.Text = " APLICAR";
            BtAplicar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtAplicar.UseVisualStyleBackColor = false;
            BtAplicar.Click += BtAplicar_Click;
            //
            // CadastroFiscal
            //
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(37, 99, 235);
            ClientSize = new Size(944, 710);
            Controls.Add(panel1);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CadastroFiscal";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Dados fiscais do produto";
            Load += CadastroFiscal_Load;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
