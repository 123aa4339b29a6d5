/*
 * Provides a borderless dialog that creates or edits one supplier record and can link that
 * supplier to a customer record. The caller sets Edicao, CodForn and the field values before
 * showing the form. On Shown, the form sets the title, keeps a copy of the name and looks up any
 * existing customer link. Save validates the name, the route and both phones, then runs an update
 * or an insert. After that, the "also customer" toggle decides whether a link is kept, created or
 * removed. clienteLigado and nomeOriginal carry state from Shown into Save, and Modificou reports
 * back to the caller that something was written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.Forn
{
    public class Cadastro : Form
    {
        /// <summary>
        /// Parsed with int.TryParse in every edit path, so a non-numeric code makes an edit Save
        /// return without writing and skips the link lookup.
        /// </summary>
        public string CodForn = "";
        /// <summary>
        /// Picks the update or the insert branch on each Save, and the title when the form is
        /// shown.
        /// </summary>
        public bool Edicao = false;
        /// <summary>
        /// Set to true after each successful write; nothing here clears it, so it stays true for
        /// the rest of the form's life.
        /// </summary>
        public bool Modificou = false;

        // Código do cliente ligado a este fornecedor, descoberto quando este
        // formulário abre.
        private int clienteLigado = 0;

        private readonly IContainer? components = null;

        private Panel panel1;
        private Label LbTitulo;
        private Label label1;
        public TextBox TxtNome;
        private Label label3;
        public ComboBox CbRota;
        private Label label4;
        public TextBox TxtBairro;
        private Label label12;
        public TextBox TxtEmail;
        private Label label9;
        public MaskedTextBox TxtCel;
        private Label label5;
        public MaskedTextBox TxtCel2;
        private Label LbDica;
        public CheckBox CbTambemCliente;
        private Button BtSair;
        private Button BtSalvar;

        public Cadastro() {
            this.InitializeComponent();

            Tela.EstilizarDialogo(this, BtSalvar, BtSair);

            // Troca o título, descobre o cliente ligado e coloca o cursor no Nome.
            this.Shown += (_, _) => {
                // This runs on Shown rather than in the constructor so that values the caller sets
                // after construction are already in place.
                LbTitulo.Text = Edicao ? "EDITAR FORNECEDOR" : "NOVO FORNECEDOR";
                nomeOriginal = TxtNome.Text;
                // Only an edit with a numeric code looks up the link; otherwise clienteLigado
                // stays 0, so AtualizarLigacao treats the supplier as unlinked.
                if (Edicao && int.TryParse(CodForn, out var codEdit)) {
                    clienteLigado = Conf.VinculoCadastro.ClienteDoFornecedor(codEdit);
                    CbTambemCliente.Checked = clienteLigado > 0;
                }
                TxtNome.Focus();
            };

        }

        // Nome do fornecedor como estava quando o cadastro foi aberto.
        private string nomeOriginal = "";

        /// <summary>
        /// Each check shows a warning, focuses the bad field and returns before any write, in this
        /// order: name, route, phones. Example: "  ab " becomes "AB" and passes the length check,
        /// while "a" fails it.
        /// </summary>
        private void Bt_salvar_Click(object sender, EventArgs e) {
            string nome = TxtNome.Text.Trim().ToUpper();

            if (nome.Length < 2) {
                Global.Aviso("O campo nome deve conter pelo menos 2 letras...");
                TxtNome.Focus();
                return;
            }

            // The selected index is used directly on ListRotasForn, so the combo items must follow
            // that list's order; -1 (nothing selected) is rejected.
            if (CbRota.SelectedIndex < 0 || CbRota.SelectedIndex >= Conf.Config.ListRotasForn.Count) {
                Global.Aviso("Escolha a rota do fornecedor.");
                CbRota.Focus();
                return;
            }

            // The check short-circuits, so phone 2 is only checked once phone 1 passes.
            if (!Celular(TxtCel, "1", out string cel) || !Celular(TxtCel2, "2", out string cel2)) return;

            string bairro = Tela.Sql(TxtBairro.Text.Trim().ToUpper());
            string email = Tela.Sql(TxtEmail.Text.Trim().ToUpper());
            int rota = Conf.Config.ListRotasForn[CbRota.SelectedIndex].Id;
            // The name goes through Tela.Sql only after the length check, so the check counts the
            // letters as typed.
            nome = Tela.Sql(nome);

            if (Edicao) {
                if (!int.TryParse(CodForn, out int codigo))
                    return;

                // If the write fails, the form stays open and Modificou is left unchanged.
                if (!MySql.WriteMySql(
                        $"update Fornecedores set nome='{nome}', bairro='{bairro}', cel='{cel}', cel2='{cel2}', email='{email}', rota={rota} where codigo={codigo}", 1))
                    return;

                Modificou = true;
                // Both sides get the same trim, upper and Tela.Sql treatment, so only a real
                // change counts. Example: an original "joão " against a current "JOÃO" gives
                // false.
                AtualizarLigacao(nome != Tela.Sql(nomeOriginal.Trim().ToUpper()));
                Close();

            }
            else {
                // Um fornecedor novo: o precosFornecedores precisa nascer com a tabela de
                // produtos completa.
                if (!MySql.WriteMySql(
                        "insert into fornecedores(nome,bairro,cel,cel2,email,rota)value" +
                        $"('{nome}','{bairro}','{cel}','{cel2}','{email}',{rota});" +
                        "insert into precosFornecedores(IdProd) select codigo from produtos;" +
                        "update precosFornecedores set IdForn = (select max(codigo) from Fornecedores) where IdForn is null;", 1))
                    return;

                Modificou = true;
                // The new code is read back as max(codigo). A link is only attempted when the read
                // reports no error and the value parses.
                if (CbTambemCliente.Checked) {
                    int codForn = 0;
                    var maior = MySql.ReadMySql("select max(codigo) from fornecedores", 0);
                    if (!MySql.Error && maior.Rows.Count > 0 && int.TryParse(maior.Rows[0][0]?.ToString(), out codForn))
                        LigarAoCliente(codForn);
                }
                // The form stays open for the next entry. The route selection is not cleared, so
                // it carries over.
                Limpar_inf();
                Global.Aviso("Cadastrado com sucesso.");
                TxtNome.Focus();
            }
        }

        /// <summary>
        /// There are four cases. Checked and linked hands the link to DoFornecedor. Checked and
        /// unlinked creates a link. Unchecked and linked removes the link, warning only when the
        /// removal returns true. Unchecked and unlinked does nothing.
        /// </summary>
        private void AtualizarLigacao(bool nomeMudou) {
            if (!int.TryParse(CodForn, out int codForn)) return;

            if (CbTambemCliente.Checked && clienteLigado > 0) { 
                Conf.VinculoCadastro.DoFornecedor(codForn, nomeMudou);
                return;
            }

            if (CbTambemCliente.Checked) {
                LigarAoCliente(codForn);
                return;
            }

            if (clienteLigado > 0 && Conf.VinculoCadastro.DesligarFornecedor(codForn))
                Global.Aviso("Este fornecedor deixou de ser ligado ao cliente. Os dois cadastros continuam como estavam.");

        }

        // O fornecedor já foi salvo. Aqui descobre o cliente a que ele corresponde
        // e faz o vínculo.
        private void LigarAoCliente(int fornecedor) {
            // A value of 0 means a new customer is created from the supplier instead of linking an
            // existing one.
            int cliente = 0;

            // An empty list skips the dialog and goes straight to creating a new customer.
            List<BrinoNor.Conf.VinculoCadastro.Candidato> lista = Conf.VinculoCadastro.ClientesParaLigar(fornecedor);
            if (lista.Count > 0) {
                var (acao, escolhido) = Conf.EscolherLigacao.Perguntar(this, "cliente", lista);
                if (acao == Conf.EscolherLigacao.Acao.Cancelar) { 
                    Global.Aviso("O fornecedor foi salvo, mas não foi ligado a nenhum cliente. Quando quiser, abra o cadastro dele e marque \"Também é cliente\" de novo.");
                    return;
                }
                cliente = escolhido; // 0 quando o operador escolheu cadastrar alguém novo
            }

            // Ligar's bool is mapped to 1/0 so that both calls are judged by > 0. The new customer
            // takes the first configured route and emissor, or 1 when a list is empty.
            bool ok = ((cliente > 0) ? (Conf.VinculoCadastro.Ligar(cliente, fornecedor) ? 1 : 0)
                                     : Conf.VinculoCadastro.CriarClienteDoFornecedor(
                                         fornecedor,
                                         Conf.Config.ListRotasClientes.FirstOrDefault()?.Id ?? 1,
                                         Conf.Config.ListEmissorNfe.FirstOrDefault()?.Id ?? 1)) > 0;
            if (!ok)
                Global.Aviso("O fornecedor foi salvo, mas não consegui ligar ao cliente. Tente de novo abrindo o cadastro dele.");
        }

        /// <summary>
        /// An empty field is accepted with an empty value. Example: "(11)98765-4321" has 11 digits
        /// and passes, while "(11)9876" has 6 and fails. Ten digits is also accepted.
        /// </summary>
        private static bool Celular(MaskedTextBox txt, string qual, out string valor) {
            string digitos = new string(txt.Text.Where(char.IsDigit).ToArray());
            valor = "";
            if (digitos.Length == 0) return true;          // campo vazio é permitido
            if (digitos.Length < 10) {
                Global.Aviso("Verifique o celular " + qual + ".");
                txt.Focus();
                return false;
            }
            valor = Tela.Sql(txt.Text);                    // com a máscara, para o banco
            return true;
        }

        /// <summary>
        /// CbRota and clienteLigado are not touched here.
        /// </summary>
        private void Limpar_inf() {
            TxtNome.Text = "";
            TxtCel.Text = "";
            TxtCel2.Text = "";
            TxtBairro.Text = "";
            TxtEmail.Text = "";
            CbTambemCliente.Checked = false;
        }

        private void Bt_cancelar_Click(object sender, EventArgs e) => Close();

        // Enter passa de campo em campo; no último campo, salva.
        private void Editar_Cadastrar_Clientes_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode != Keys.Enter) return;
            // This stops the Enter key from reaching the focused control after the form has
            // handled it.
            e.SuppressKeyPress = true;

            // The chain follows the fields' tab order. Focus anywhere else, such as on the toggle,
            // does nothing.
            if (TxtNome.Focused) CbRota.Focus();
            else if (CbRota.Focused) TxtBairro.Focus();
            else if (TxtBairro.Focused) TxtEmail.Focus();
            else if (TxtEmail.Focused) TxtCel.Focus();
            else if (TxtCel.Focused) TxtCel2.Focus();
            else if (TxtCel2.Focused) BtSalvar.PerformClick();
        }

        #region Windows Form Designer generated code/// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components is not null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// KeyPreview, set near the end, routes keys to the form's KeyDown handler before the
        /// focused field sees them.
        /// </summary>
        private void InitializeComponent() {
            panel1 = new Panel();
            LbTitulo = new Label();
            label1 = new Label();
            TxtNome = new TextBox();
            label3 = new Label();
            CbRota = new ComboBox();
            label4 = new Label();
            TxtBairro = new TextBox();
            label12 = new Label();
            TxtEmail = new TextBox();
            label9 = new Label();
            TxtCel = new MaskedTextBox();
            label5 = new Label();
            TxtCel2 = new MaskedTextBox();
            LbDica = new Label();
            CbTambemCliente = new CheckBox();
            BtSair = new Button();
            BtSalvar = new Button();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(TxtNome);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(CbRota);
            panel1.Controls.Add(label4);
            panel1.Controls.Add(TxtBairro);
            panel1.Controls.Add(label12);
            panel1.Controls.Add(TxtEmail);
            panel1.Controls.Add(label9);
            panel1.Controls.Add(TxtCel);
            panel1.Controls.Add(label5);
            panel1.Controls.Add(TxtCel2);
            panel1.Controls.Add(LbDica);
            panel1.Controls.Add(CbTambemCliente);
            panel1.Controls.Add(BtSair);
            panel1.Controls.Add(BtSalvar);
            panel1.Location = new Point(2, 2);
            panel1.Name = "panel1";
            panel1.Size = new Size(640, 404);
            panel1.TabIndex = 0;
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Point);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new Size(345, 32);
            LbTitulo.TabIndex = 0;
            LbTitulo.Text = "CADASTRO DE FORNECEDOR";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(14, 47);
            label1.Name = "label1";
            label1.Size = new Size(52, 20);
            label1.TabIndex = 1;
            label1.Text = "NOME";
            // 
            // TxtNome
            // 
            TxtNome.BackColor = Color.White;
            TxtNome.BorderStyle = BorderStyle.FixedSingle;
            TxtNome.CharacterCasing = CharacterCasing.Upper;
            TxtNome.Font = new Font("Segoe UI", 12F);
            TxtNome.Location = new Point(14, 70);
            TxtNome.MaxLength = 60;
            TxtNome.Name = "TxtNome";
            TxtNome.Size = new Size(400, 34);
            TxtNome.TabIndex = 0;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9F);
            label3.ForeColor = Color.Silver;
            label3.Location = new Point(428, 47);
            label3.Name = "label3";
            label3.Size = new Size(45, 20);
            label3.TabIndex = 2;
            label3.Text = "ROTA";
            // 
            // CbRota
            // 
            CbRota.DropDownStyle = ComboBoxStyle.DropDownList;
            CbRota.Font = new Font("Segoe UI", 12F);
            CbRota.FormattingEnabled = true;
            CbRota.Location = new Point(428, 70);
            CbRota.Name = "CbRota";
            CbRota.Size = new Size(198, 36);
            CbRota.TabIndex = 1;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Segoe UI", 9F);
            label4.ForeColor = Color.Silver;
            label4.Location = new Point(16, 107);
            label4.Name = "label4";
            label4.Size = new Size(61, 20);
            label4.TabIndex = 3;
            label4.Text = "BAIRRO";
            // 
            // TxtBairro
            // 
            TxtBairro.BackColor = Color.White;
            TxtBairro.BorderStyle = BorderStyle.FixedSingle;
            TxtBairro.CharacterCasing = CharacterCasing.Upper;
            TxtBairro.Font = new Font("Segoe UI", 12F);
            TxtBairro.Location = new Point(14, 132);
            TxtBairro.MaxLength = 60;
            TxtBairro.Name = "TxtBairro";
            TxtBairro.Size = new Size(300, 34);
            TxtBairro.TabIndex = 2;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Font = new Font("Segoe UI", 9F);
            label12.ForeColor = Color.Silver;
            label12.Location = new Point(328, 107);
            label12.Name = "label12";
            label12.Size = new Size(51, 20);
            label12.TabIndex = 4;
            label12.Text = "EMAIL";
            // 
            // TxtEmail
            // 
            TxtEmail.BackColor = Color.White;
            TxtEmail.BorderStyle = BorderStyle.FixedSingle;
            TxtEmail.Font = new Font("Segoe UI", 12F);
            TxtEmail.Location = new Point(328, 132);
            TxtEmail.MaxLength = 80;
            TxtEmail.Name = "TxtEmail";
            TxtEmail.Size = new Size(298, 34);
            TxtEmail.TabIndex = 3;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Font = new Font("Segoe UI", 9F);
            label9.ForeColor = Color.Silver;
            label9.Location = new Point(14, 171);
            label9.Name = "label9";
            label9.Size = new Size(81, 20);
            label9.TabIndex = 5;
            label9.Text = "CELULAR 1";
            // 
            // TxtCel
            // 
            TxtCel.BackColor = Color.White;
            TxtCel.BorderStyle = BorderStyle.FixedSingle;
            TxtCel.Font = new Font("Segoe UI", 12F);
            TxtCel.Location = new Point(14, 194);
            TxtCel.Mask = "(00)00000-0000";
            TxtCel.Name = "TxtCel";
            TxtCel.Size = new Size(200, 34);
            TxtCel.TabIndex = 4;
            TxtCel.TextAlign = HorizontalAlignment.Center;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Segoe UI", 9F);
            label5.ForeColor = Color.Silver;
            label5.Location = new Point(228, 171);
            label5.Name = "label5";
            label5.Size = new Size(81, 20);
            label5.TabIndex = 6;
            label5.Text = "CELULAR 2";
            // 
            // TxtCel2
            // 
            TxtCel2.BackColor = Color.White;
            TxtCel2.BorderStyle = BorderStyle.FixedSingle;
            TxtCel2.Font = new Font("Segoe UI", 12F);
            TxtCel2.Location = new Point(228, 194);
            TxtCel2.Mask = "(00)00000-0000";
            TxtCel2.Name = "TxtCel2";
            TxtCel2.Size = new Size(200, 34);
            TxtCel2.TabIndex = 5;
            TxtCel2.TextAlign = HorizontalAlignment.Center;
            // 
            // LbDica
            // 
            LbDica.Font = new Font("Segoe UI", 9F);
            LbDica.ForeColor = Color.Gray;
            LbDica.Location = new Point(16, 240);
            LbDica.Name = "LbDica";
            LbDica.Size = new Size(600, 24);
            LbDica.TabIndex = 7;
            LbDica.Text = "Enter passa para o próximo campo  •  Esc fecha";
            // 
            // CbTambemCliente
            // 
            CbTambemCliente.Appearance = Appearance.Button;
            CbTambemCliente.BackColor = Color.FromArgb(45, 45, 48);
            CbTambemCliente.FlatAppearance.BorderSize = 0;
            CbTambemCliente.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            CbTambemCliente.FlatStyle = FlatStyle.Flat;
            CbTambemCliente.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            CbTambemCliente.ForeColor = Color.White;
            CbTambemCliente.Location = new Point(14, 272);
            CbTambemCliente.Name = "CbTambemCliente";
            CbTambemCliente.Size = new Size(200, 34);
            CbTambemCliente.TabIndex = 8;
            CbTambemCliente.Text = "TAMBÉM É CLIENTE";
            CbTambemCliente.TextAlign = ContentAlignment.MiddleCenter;
            CbTambemCliente.UseVisualStyleBackColor = false;
            // 
            // BtSair
            // 
            BtSair.FlatStyle = FlatStyle.Flat;
            BtSair.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtSair.ForeColor = Color.White;
            BtSair.Location = new Point(14, 346);
            BtSair.Name = "BtSair";
            BtSair.Size = new Size(150, 44);
            BtSair.TabIndex = 7;
            BtSair.Text = "CANCELAR";
            BtSair.UseVisualStyleBackColor = false;
            BtSair.Click += Bt_cancelar_Click;
            // 
            // BtSalvar
            // 
            BtSalvar.FlatStyle = FlatStyle.Flat;
            BtSalvar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtSalvar.ForeColor = Color.White;
            BtSalvar.Location = new Point(476, 346);
            BtSalvar.Name = "BtSalvar";
            BtSalvar.Size = new Size(150, 44);
            BtSalvar.TabIndex = 6;
            BtSalvar.Text = "SALVAR";
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += Bt_salvar_Click;
            // 
            // Cadastro
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(37, 99, 235);
            ClientSize = new Size(644, 408);
            Controls.Add(panel1);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Cadastro";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            KeyDown += Editar_Cadastrar_Clientes_KeyDown;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
    }
}
