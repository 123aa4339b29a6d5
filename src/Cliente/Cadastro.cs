/*
 * Creates or edits one client record and can link it to a supplier record. The caller sets
 * CodCliente and Edicao before showing the form, and reads Modificou after it closes. Saving
 * checks the fields, builds an insert or update statement from the controls, writes it through
 * MySql, and then hands the link to VinculoCadastro. Two helpers fill the fields: the CNPJ lookup,
 * which runs on a worker thread and writes back through Invoke, and the city suggestions, which
 * read a local text file into the hidden DgvCidades grid. BloquearText lets code change TxtCidade
 * without starting a new search.
 */
using BrinoNor.Conf;
using BrinoNor.Properties;
using MySqlConnector;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Path = System.IO.Path;
using MethodInvoker = System.Windows.Forms.MethodInvoker;
namespace BrinoNor.Cliente
{
    public partial class Cadastro : Form
    {
        /// <summary>
        /// Key of the client being edited, kept as text. It is parsed with int.TryParse for the
        /// supplier link and put as is into the update's where clause, so the caller must set it
        /// together with Edicao before the form loads.
        /// </summary>
        public string CodCliente = "";
        /// <summary>
        /// Set by the caller before showing the form. It picks the title in Cadastro_Load and
        /// decides whether SALVAR runs SalvarEdiçao or SalvarCadastro.
        /// </summary>
        public bool Edicao = false;
        /// <summary>
        /// Becomes true only after a database write succeeds, so the caller can tell after closing
        /// whether anything was saved.
        /// </summary>
        public bool Modificou = false;
        /// <summary>
        /// Id of the supplier already linked to this client, read once on load. Zero or less means
        /// no link, and AtualizarLigacao compares it with the checkbox to choose between update,
        /// link and unlink.
        /// </summary>
        private int fornecedorLigado;
        /// <summary>
        /// Nickname as it stood at load time, so that on edit a rename can be detected and passed
        /// on to the linked supplier.
        /// </summary>
        private string apelidoOriginal = "";
        //----------------------------------------------------------------------
        public Cadastro()
        {
            // Must come first, because the styling calls below use BtSalvar and BtSair, which
            // InitializeComponent creates.
            InitializeComponent();
            Tela.EstilizarDialogo(this, BtSalvar);
            Tela.EstilizarBotao(BtSair);
            // Enter in the city reaches TxtCidade_KeyDown (takes the highlighted city) before SALVAR, the AcceptButton.
            TxtCidade.PreviewKeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) e.IsInputKey = true; };
            KeyDown += (s, e) =>
            {
                // Only Escape is handled here. Enter and the other keys go to
                // Editar_Cadastrar_Clientes_KeyDown.
                if (e.KeyCode != Keys.Escape) return;
                e.Handled = e.SuppressKeyPress = true;
                // An open city list takes the first Escape and nothing else happens, so a second
                // press is needed to leave the form.
                if (DgvCidades.Visible) { DgvCidades.Visible = false; return; }
                // && binds tighter than ||, so the form closes without asking when both name and
                // nickname are blank after Trim, and otherwise only on Yes.
                if (TxtNome.Text.Trim().Length == 0 && TxtApelido.Text.Trim().Length == 0
                    || MessageBox.Show("Sair sem salvar?", "CalteNia avisa",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    Close();
            };
        }
        //----------------------------------------------------------------------
        private bool BloquearText = true;
        private void Cadastro_Load(object sender, EventArgs e)
        {
            // BloquearText starts true, so any TxtCidade change the caller makes before the form
            // loads does not search the city file. From here on, typing triggers suggestions.
            BloquearText = false;
            LbTitulo.Text = Edicao ? "EDITAR CLIENTE" : "NOVO CLIENTE";

            // Each of the three marker toggles is shown only if its filter is active, and takes
            // its caption from Filtros.
            CbFiltro1.Visible = Filtros.Filtro1.Ativo;
            CbFiltro2.Visible = Filtros.Filtro2.Ativo;
            CbFiltro3.Visible = Filtros.Filtro3.Ativo;

            CbFiltro1.Text = Filtros.Filtro1.Nome;
            CbFiltro2.Text = Filtros.Filtro2.Nome;
            CbFiltro3.Text = Filtros.Filtro3.Nome;

            // Read at load time, after the caller has filled the fields, so it holds the stored
            // nickname rather than an empty box.
            apelidoOriginal = TxtApelido.Text;

            // The existing link is queried only on edit with a numeric code. A new client always
            // starts with the supplier toggle unchecked.
            if (Edicao && int.TryParse(CodCliente, out int idCliente))
            {
                fornecedorLigado = VinculoCadastro.FornecedorDoCliente(idCliente);
                CbTambemForn.Checked = fornecedorLigado > 0;
            }
        }
       private void Bt_salvar_Click(object sender, EventArgs e)
        {
            // Checks run in order and the first failure warns and stops. The length test uses the
            // raw text, so two spaces pass it.
            if (TxtApelido.Text.Length < 2)
            {
                Global.Aviso("O campo apelido,nome deve conter pelo menos 2 letras...");
                return;
            }
            if (CbRotas.SelectedIndex < 0) { Global.Aviso("Escolha a rota do cliente."); return; }
            // The NF-e issuer is required only when at least one issuer is configured. With an
            // empty list IdEmissorEscolhido yields 0.
            if (CbEmissorNfe.SelectedIndex < 0 && Config.ListEmissorNfe.Count > 0)
            { Global.Aviso("Escolha o emissor de NF-e."); return; }

            if (Edicao)
                SalvarEdiçao();
            else
                SalvarCadastro();
        }

        /// <summary>O texto do campo, do jeito que vai pra tabela.</summary>
        private static string Campo(Control c) => BrinoNor.Tela.Sql(c.Text.ToUpper().TrimEnd());

        /// <summary>
        /// Compares the selected combo item with each issuer's Apelido. No selection (null) or no
        /// match returns 0, which is then written as IdEmissorNfe.
        /// </summary>
        private int IdEmissorEscolhido()
        {
            EmissorNfe emissor = Config.ListEmissorNfe
                .FirstOrDefault(x => x.Apelido.Equals(CbEmissorNfe.SelectedItem));
            return emissor?.Id ?? 0;
        }

        private void SalvarCadastro()
        {
            string nome = Campo(TxtNome);
            // Only nickname and district have "/" turned into "-" before upper-casing, so
            // "loja/centro" is stored as "LOJA-CENTRO".
            string apelido = BrinoNor.Tela.Sql(TxtApelido.Text.Replace("/", "-").ToUpper().TrimEnd());
            string bairro = BrinoNor.Tela.Sql(TxtBairro.Text.Replace("/", "-").ToUpper().TrimEnd());
            string ender = Campo(TxtEnder), cidade = Campo(TxtCidade), compl = Campo(TxtCompl);
            string cel = Campo(TxtCel), cep = Campo(TxtCep), ie = Campo(TxtIncrissaoEstadual);
            string tel = Campo(TxtTel), email = Campo(TxtEmail), uf = Campo(CbUf);
            string cMun = Campo(TxtCodMun), numero = Campo(TxtNumero);
            // The masked text is stored only when every required position is filled. A partly
            // typed CPF or CNPJ is saved as an empty string.
            string cpf = TxtCpf.MaskCompleted ? TxtCpf.Text : "";
            // First throws if no route has the combo's text. The click handler only checks that
            // some index is selected.
            string rota = Config.ListRotasClientes
                .First(x => x.Nome.Equals(CbRotas.Text)).Id.ToString();
            int idEmissor = IdEmissorEscolhido();
            // Uses the combo index directly as an index into Redes.ListRedes, so the two lists
            // must be in the same order.
            int idRede = CbRedes.SelectedIndex >= 0 ? Conf.Redes.ListRedes[CbRedes.SelectedIndex].Id : 0;
            // Invariant culture makes a discount of 2.5 print as "2.5" and not "2,5", which would
            // add an extra value to the SQL list.
            string descPadrao = UpDownDesconto.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // Checkbox values interpolate as True or False, which MySQL reads as boolean literals.
            string sql =
                "insert into clientes(nome,apelido,bairro,ender,cidade,compl,cel,cep,ie,email,tel,estado,cpf,kg,rota,prazo,numero,cMun,IdEmissorNfe,Filtro1,Filtro2,Filtro3,IdRede,descPadrao)value"
                + $"('{nome}','{apelido}','{bairro}','{ender}','{cidade}','{compl}','{cel}',"
                + $"'{cep}','{ie}','{email}','{tel}','{uf}','{cpf}',{CbKg.Checked},{rota},{UpDownPrazo.Value},"
                + $"'{numero}','{cMun}',{idEmissor},{CbFiltro1.Checked},{CbFiltro2.Checked},"
                + $"{CbFiltro3.Checked},{idRede},{descPadrao});";
            // An id of zero or less is taken as failure and the method stops with Modificou
            // unchanged.
            long idNovo = MySql.WriteMySqlGetId(sql);
            if (idNovo <= 0) return;
            // The first statement creates one precosClientes row per product for the new id. The
            // second gives any row still holding a null IdCliente the highest client code. If
            // either fails the method returns, even though the client row is already inserted.
            if (!TabVendas.TabVendas.Executar("insert into precosClientes(IdProd,IdCliente) select codigo, @id from produtos", new MySqlParameter("@id", idNovo))
                || !MySql.WriteMySql("update precosClientes set IdCliente = (select max(codigo) from clientes) where IdCliente is null;")) return;

            Modificou = true;
            // The link is tried only after the insert succeeded, using the id the insert returned.
            if (CbTambemForn.Checked)
                LigarAoFornecedor((int)idNovo);
            // The form stays open for the next entry. Route, UF, issuer, network, term, discount
            // and the other markers keep their values.
            Limpar_inf();
            Global.Aviso("Cadastrado com sucesso.");
            TxtNome.Focus();
        }
        private void SalvarEdiçao()
        {
            string nome = Campo(TxtNome);
            string apelido = BrinoNor.Tela.Sql(TxtApelido.Text.Replace("/", "-").ToUpper().TrimEnd());
            string bairro = BrinoNor.Tela.Sql(TxtBairro.Text.Replace("/", "-").ToUpper().TrimEnd());
            string ender = Campo(TxtEnder), cidade = Campo(TxtCidade), compl = Campo(TxtCompl);
            string cel = Campo(TxtCel), cep = Campo(TxtCep), ie = Campo(TxtIncrissaoEstadual);
            string tel = Campo(TxtTel), email = Campo(TxtEmail), cMun = Campo(TxtCodMun), numero = Campo(TxtNumero);
            string uf = Campo(CbUf);
            string cpf = TxtCpf.MaskCompleted ? TxtCpf.Text : "";
            string rota = Config.ListRotasClientes
                .First(x => x.Nome.Equals(CbRotas.Text)).Id.ToString();
            int idEmissor = IdEmissorEscolhido();
            int idRede = CbRedes.SelectedIndex >= 0 ? Conf.Redes.ListRedes[CbRedes.SelectedIndex].Id : 0;
            string descPadrao = UpDownDesconto.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            string sql =
                $"update clientes set nome='{nome}',apelido='{apelido}',bairro='{bairro}',ender='{ender}',cidade='{cidade}',compl='{compl}',cel='{cel}',cep='{cep}',ie='{ie}'," +
                $"email='{email}',tel='{tel}',estado='{uf}',cpf='{cpf}',cMun='{cMun}',numero='{numero}'," +
                $"kg={CbKg.Checked}," +
                $"Filtro1={CbFiltro1.Checked},Filtro2={CbFiltro2.Checked},Filtro3={CbFiltro3.Checked}," +
                $"IdRede={idRede}," +
                $"rota={rota}," +
                $"IdEmissorNfe={idEmissor}," +
                $"prazo={UpDownPrazo.Value}," +
                $"descPadrao={descPadrao} where codigo={CodCliente}";
            // On failure the form stays open and Modificou stays false.
            if (!MySql.WriteMySql(sql)) return;

            Modificou = true;
            // Both sides go through the same normalisation, so "loja/1 " and "LOJA-1" count as
            // unchanged.
            AtualizarLigacao(NomeDoApelido(TxtApelido.Text) != NomeDoApelido(apelidoOriginal));
            Close();
        }

        // ==================================================== casado com o fornecedor

        /// <summary>Só pra comparar: o apelido do jeito que vai pra tabela.</summary>
        private static string NomeDoApelido(string texto) => texto.Replace("/", "-").ToUpper().TrimEnd();

        /// <summary>
        /// Na edição, o checkbox e o cadastro da outra ponta têm que bater. E se mudou
        /// o apelido do cliente, o fornecedor ligado acompanha a mesma troca.
        /// </summary>
        private void AtualizarLigacao(bool apelidoMudou)
        {
            // Without a numeric client code, the link is left untouched.
            if (!int.TryParse(CodCliente, out int idCliente)) return;

            // Three cases: checked and already linked keeps the supplier in step, checked but
            // unlinked creates a link, and unchecked but linked removes the link. Unchecked and
            // unlinked does nothing.
            if (CbTambemForn.Checked && fornecedorLigado > 0)
            {
                VinculoCadastro.DoCliente(idCliente, apelidoMudou);
            }
            else if (CbTambemForn.Checked)
            {
                LigarAoFornecedor(idCliente);              // marcou agora
            }
            else if (fornecedorLigado > 0
                     && VinculoCadastro.DesligarCliente(idCliente))
            {
                // The warning appears only when DesligarCliente reports success.
                Global.Aviso("Este cliente deixou de ser ligado ao fornecedor. "
                    + "Os dois cadastros continuam como estavam.");
            }
        }

        /// <summary>
        /// Liga o cliente recém salvo a um fornecedor: escolhe UM existente ou cria
        /// outro igual.
        /// </summary>
        private void LigarAoFornecedor(int cliente)
        {
            // Zero here means no existing supplier was chosen, so a new one is created from the
            // client.
            int ligarA = 0;
            List<VinculoCadastro.Candidato> opcoes = VinculoCadastro.FornecedoresParaLigar(cliente);

            // With no candidates the question is skipped and the code goes straight to creating a
            // supplier.
            if (opcoes.Count > 0)
            {
                (EscolherLigacao.Acao acao, int escolhido) =
                    EscolherLigacao.Perguntar(this, "fornecedor", opcoes);
                // On cancel the client stays saved but unlinked, and the user is told how to
                // retry.
                if (acao == EscolherLigacao.Acao.Cancelar)
                {
                    Global.Aviso("O cliente foi salvo, mas não foi ligado a nenhum fornecedor. "
                        + "Quando quiser, abra o cadastro dele e marque \"Também é fornecedor\" de novo.");
                    return;
                }
                ligarA = escolhido;
            }

            // Ligar's bool is mapped to 1 or 0 so both branches share one check. A new supplier
            // gets the first supplier route, or 1 if there are none.
            int ok = ligarA > 0
                ? (VinculoCadastro.Ligar(cliente, ligarA) ? 1 : 0)
                : VinculoCadastro.CriarFornecedorDoCliente(
                    cliente, Config.ListRotasForn.FirstOrDefault()?.Id ?? 1);

            if (ok <= 0)
                Global.Aviso("O cliente foi salvo, mas não consegui ligar ao fornecedor. "
                    + "Tente de novo abrindo o cadastro dele.");
        }
        //----------------------------------------------------------------------
        private void Limpar_inf()
        {
            // Changing TxtCidade here fires TextChanged, which hides the suggestions because the
            // text is now shorter than 4 characters.
            TxtApelido.Text = "";
            TxtNome.Text = "";
            TxtCel.Text = "";
            TxtCidade.Text = "";
            TxtCompl.Text = "";
            TxtCpf.Text = "";
            TxtEnder.Text = "";
            TxtIncrissaoEstadual.Text = "";
            TxtTel.Text = "";
            TxtBairro.Text = "";
            TxtEmail.Text = "";
            TxtCodMun.Text = "";
            TxtNumero.Text = "";
            // Unchecked so the next client entered does not inherit the supplier link.
            CbTambemForn.Checked = false;
        }
        //----------------------------------------------------------------------
        private void Bt_cancelar_Click(object sender, EventArgs e)
        {
            Close();
        }
        //----------------------------------------------------------------------
        private void Editar_Cadastrar_Clientes_KeyDown(object sender, KeyEventArgs e)
        {
            // 13 is the Enter key. KeyPreview is set, so this runs before the focused control's
            // own KeyDown.
            if (e.KeyValue != 13)
                return;
            // In the city field the keystroke is left alone so TxtCidade_KeyDown still receives it
            // and can take the highlighted city.
            if (!TxtCidade.Focused)
                e.SuppressKeyPress = true; //nao deixar o enter emitir som indesejado

            // Enter walks a fixed field order, and on the last field, TxtNumero, it presses
            // SALVAR.
            if (TxtCpf.Focused)
                TxtNome.Focus();
            else if (TxtNome.Focused && TxtApelido.Text.Length == 0)
            {
                // An empty nickname is filled from the name the first time Enter leaves the name
                // field.
                TxtApelido.Text = TxtNome.Text;
                TxtApelido.Focus();
            }
            else if (TxtNome.Focused)
                TxtApelido.Focus();
            else if (TxtApelido.Focused)
                TxtCidade.Focus();
            else if (TxtCidade.Focused)
                TxtBairro.Focus();
            else if (TxtBairro.Focused)
                TxtEnder.Focus();
            else if (TxtEnder.Focused)
                TxtCompl.Focus();
            else if (TxtCompl.Focused)
                TxtEmail.Focus();
            else if (TxtEmail.Focused)
                TxtCodMun.Focus();
            else if (TxtCodMun.Focused)
                TxtCel.Focus();
            else if (TxtCel.Focused)
                TxtIncrissaoEstadual.Focus();
            else if (TxtIncrissaoEstadual.Focused)
                TxtCep.Focus();
            else if (TxtCep.Focused)
                TxtTel.Focus();
            else if (TxtTel.Focused)
                TxtNumero.Focus();
            else if (TxtNumero.Focused)
                BtSalvar.PerformClick();
        }
        //----------------------------------------------------------------------
        private async void BtConsultar_Click(object sender, EventArgs e)
        {
            // Strips the mask separators '.', '/' and '-' before validating the digits.
            string Cnpj = TxtCpf.Text.Replace(".", "").Replace("/", "").Replace("-", "");
            if (!Global.ValidaCnpj(Cnpj)) { MessageBox.Show("Cnpj invalido."); return; }

            // The button is disabled for the lookup, and each outcome below enables it again.
            BtConsultar.Enabled = false;
            // Runs on a pool thread. Every control write is marshalled back to the UI thread with
            // Invoke.
            await Task.Run(async () =>
            {
                try
                {
                    (bool funcionou, string resposta, string erro) = await ConsultaCnpj.Buscar(Cnpj);

                    if (funcionou)
                    {
                        Global.RootCnpj? cliente = JsonConvert.DeserializeObject<Global.RootCnpj>(resposta);
                        Invoke(new MethodInvoker(() =>
                        {
                            TxtApelido.Text = cliente.company.Name;
                            TxtNome.Text = cliente.company.Name;
                            TxtEnder.Text = cliente.address.street;
                            TxtBairro.Text = cliente.address.district;
                            TxtCidade.Text = cliente.address.city;
                            TxtCompl.Text = cliente.address.details;
                            TxtCep.Text = cliente.address.zip;
                            TxtNumero.Text = cliente.address.number;
                            TxtCodMun.Text = cliente.address.municipality.ToString();
                            // Only the first registration and the first e-mail are used, when they
                            // exist.
                            if (cliente.registrations.Count() > 0)
                            {
                                TxtIncrissaoEstadual.Text = (cliente.registrations[0].number);
                            }
                            if (cliente.emails.Count() > 0)
                            {
                                TxtEmail.Text = cliente.emails[0].address;
                            }
                            // UF is set only if the combo already lists it, because DropDownList
                            // cannot take free text.
                            if (CbUf.Items.Contains(cliente.address.state))
                                CbUf.SelectedItem = cliente.address.state;
                            BtConsultar.Enabled = true;
                        }));
                    }
                    else
                    {
                        BtConsultar.Invoke(new MethodInvoker(() => { BtConsultar.Enabled = true; }));
                        MessageBox.Show(erro);
                    }
                }
                catch (Exception erro)
                {
                    BtConsultar.Invoke(new MethodInvoker(() => { BtConsultar.Enabled = true; }));
                    MessageBox.Show(erro.Message);
                }
            });
        }
        //----------------------------------------------------------------------
        private void CbPessoaFisica_CheckedChanged(object sender, EventArgs e)
        {
            // Clears first so the old digits are not squeezed into the new mask. A CPF has 11
            // digits and a CNPJ 14, and the lookup is allowed only for CNPJ.
            TxtCpf.Text = "";
            if (CbPessoaFisica.Checked)
                TxtCpf.Mask = "000,000,000-00";
            else
                TxtCpf.Mask = "00,000,000/0000-00";
            BtConsultar.Enabled = !CbPessoaFisica.Checked;
        }

        private void TxtCidade_TextChanged(object sender, EventArgs e)
        {
            // The grid is emptied even while BloquearText is set, so a city chosen by code leaves
            // no stale rows.
            DgvCidades.Rows.Clear();
            if (BloquearText) return;

            DgvCidades.Rows.Clear();
            TxtCidade.PlaceholderText = "";
            // Fewer than 4 characters never reads the file.
            if (TxtCidade.Text.Length < 4) { DgvCidades.Visible = false; return; }

            string pesquisa = TxtCidade.Text;
            int ind = 0;
            // The path depends on the current directory. Without the file no suggestions appear.
            string caminho = Environment.CurrentDirectory + @"\ACBrLib\Cidades.txt";
            if (!File.Exists(caminho)) { DgvCidades.Visible = false; return; }

            using (StreamReader sr = new(caminho))
            {
                while (sr.ReadLine() is string linha)
                {
                    // The first seven characters are the code and the name starts at index 8. The
                    // prefix match is case-sensitive, and the box upper-cases what is typed.
                    if (linha[8..].StartsWith(pesquisa))
                    {
                        // The first two digits of the code are looked up in Global.ListUf to fill
                        // the UF column.
                        int CodUf = Convert.ToInt32(linha.Substring(0, 2));
                        DgvCidades.Rows.Add();
                        DgvCidades[0, ind].Value = linha.Substring(0, 7);
                        DgvCidades[1, ind].Value = linha[8..];
                        DgvCidades[2, ind].Value = Global.ListUf.Find(x => x.Codigo.Equals(CodUf)).Nome;
                        ind++;
                    }
                    // The tenth match makes ind 10, so the list stops at 10 rows.
                    if (ind > 9) break;
                }
                sr.Close();

                // With no scrollbars the grid is sized to its rows. For example, 3 rows of
                // template height 25 give 25 × 3 + 2 = 77 pixels.
                DgvCidades.Size = new Size(DgvCidades.Width, DgvCidades.RowTemplate.Height * DgvCidades.Rows.Count + 2);
                DgvCidades.Visible = DgvCidades.Rows.Count > 0;
                DgvCidades.BringToFront();
                // The first row is preselected so a plain Enter takes it.
                if (DgvCidades.Rows.Count > 0) DgvCidades.Rows[0].Selected = true;
            }
        }

        private void TxtCidade_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter with a highlighted suggestion takes that city. Enter without one just moves on
            // to the district field.
            if (e.KeyCode == Keys.Enter && DgvCidades.Visible && DgvCidades.SelectedRows.Count > 0)
            {
                e.SuppressKeyPress = true;
                EscolherCidade(DgvCidades.SelectedRows[0].Index);
                TxtBairro.Focus();
            }
            else if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; TxtBairro.Focus(); return; }
            else if (e.KeyCode == Keys.Down && DgvCidades.SelectedRows.Count > 0)
            {
                int i = DgvCidades.SelectedRows[0].Index;
                DgvCidades.ClearSelection();
                // Down on the last row wraps to the first, and Up on the first wraps to the last.
                if (i < DgvCidades.Rows.Count - 1)
                    DgvCidades.Rows[i + 1].Selected = true;
                else
                    DgvCidades.Rows[0].Selected = true;
            }
            else if (e.KeyCode == Keys.Up && DgvCidades.SelectedRows.Count > 0)
            {
                int i = DgvCidades.SelectedRows[0].Index;
                DgvCidades.ClearSelection();
                if (i == 0)
                    DgvCidades.Rows[^1].Selected = true;
                else
                    DgvCidades.Rows[i - 1].Selected = true;

                // Puts the caret back at the end of the text after moving the highlight.
                TxtCidade.Select(TxtCidade.TextLength, 1);
            }
        }

        private void EscolherCidade(int indice)
        {
            // Out-of-range indexes, such as the -1 a header click gives, are ignored.
            if (indice < 0 || indice >= DgvCidades.Rows.Count) return;

            var linha = DgvCidades.Rows[indice];
            string Uf = linha.Cells[2].Value?.ToString() ?? "";

            // Blocking keeps the assignment below from running a new search over the city just
            // chosen.
            BloquearText = true;
            // The code goes through PlaceholderText into TxtCodMun. Typing clears it again in
            // TxtCidade_TextChanged.
            TxtCidade.PlaceholderText = linha.Cells[0].Value?.ToString() ?? "";
            TxtCidade.Text = linha.Cells[1].Value?.ToString() ?? "";
            BloquearText = false;

            // The index in Global.ListUf is used as the CbUf index, so both lists must be in the
            // same order.
            int i = Global.ListUf.FindIndex(x => x.Nome.Equals(Uf));
            if (i >= 0) CbUf.SelectedIndex = i;

            TxtCodMun.Text = TxtCidade.PlaceholderText;
            DgvCidades.Visible = false;
        }

        private void DgvCidades_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicking a suggestion takes it just as Enter would.
            EscolherCidade(e.RowIndex);
            TxtBairro.Focus();
        }
        private void TxtCidades_Leave(object sender, EventArgs e)
        {
            // Hiding is delayed 200 ms, because clicking the grid moves focus out of TxtCidade and
            // an immediate hide would stop the click from reaching DgvCidades_CellClick.
            Task.Run(() =>
            {
                System.Threading.Thread.Sleep(200);
                // If no Cadastro form is open by then, nothing is touched.
                if (!Application.OpenForms.OfType<Cadastro>().Any()) return;

                DgvCidades.Invoke(new MethodInvoker(() => DgvCidades.Visible = false));
                TxtCidade.Invoke(new MethodInvoker(() => TxtCidade.SelectAll()));
            });
        }
    }
}
