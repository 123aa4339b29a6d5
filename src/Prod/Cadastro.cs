/*
 * Product create-and-edit dialog. The constructor adds a package-size field to the designer
 * layout, then MontarAbas widens the form and moves the designer controls into a Produto page with
 * three tab buttons. The Fiscal and Sinônimos pages embed other forms, which are built the first
 * time their tab is shown. Saving checks the description, reads the fiscal tab if it was opened,
 * keeps the synonym list if it changed, and checks the group. It then either inserts a new product
 * with its client and supplier price rows, or updates the row named by CodProd. The caller sets
 * CodProd, Edicao and the field values before showing the form, then reads Modificou.
 */
using BrinoNor.Conf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace BrinoNor.Prod
{
    public partial class Cadastro : Form
    {
        /// <summary>
        /// Parsed as a long only when editing; text that is not a number ends up as codigo 0 in the
        /// select and update WHERE clauses.
        /// </summary>
        public string CodProd = "";
        /// <summary>
        /// Chooses update or insert on save, sets the title in the Shown handler, and makes the
        /// synonyms tab load its list from the database. It must be set before the form is shown.
        /// </summary>
        public bool Edicao;
        /// <summary>
        /// Set to true after any successful save, so the caller can tell whether to reload.
        /// </summary>
        public bool Modificou;
        /// <summary>
        /// Public so the caller can load the stored value. It is written to QntCaixa only when
        /// temColunaCaixa is true.
        /// </summary>
        public NumericUpDown NumCaixa = new NumericUpDown();
        /// <summary>
        /// Evaluated once per form instance. When false, NumCaixa and its label are hidden and
        /// QntCaixa is left out of both the insert and the update.
        /// </summary>
        readonly bool temColunaCaixa = FenbeRo.ProdutoCaixa.Garantir();
        /// <summary>
        /// Null means "synonyms untouched". An insert writes them only when the list is non-empty,
        /// but an update writes any non-null list, so an empty list clears the column.
        /// </summary>
        List<string>? sinonimosNovos;
        Label lbCaixa;

        // -------------------------------------------------------------- ABAS -----

        public DadosFiscais Fiscal = new DadosFiscais();
        /// <summary>
        /// Created on the first visit to the Sinônimos tab and reused after that.
        /// </summary>
        EditarSinonimos? telaSinonimos;

        /// <summary>Painel onde vive o cadastro normal (Produto / Compra / Conversão...).</summary>
        readonly Panel paginaProduto = new Panel();
        /// <summary>Painel da aba FISCAL (NF-e).</summary>
        readonly Panel paginaFiscal = new Panel();
        /// <summary>Painel da aba SINÔNIMOS: os nomes que o cliente pode escrever no pedido.</summary>
        readonly Panel paginaSinonimos = new Panel();
        /// <summary>
        /// Ctrl+Tab uses this to find the next or previous tab.
        /// </summary>
        AbaCadastro abaAtual = AbaCadastro.Produto;
        /// <summary>
        /// Null until the Fiscal tab is first opened. Once it exists, save and the summary read
        /// their data from it instead of from Fiscal.
        /// </summary>
        CadastroFiscal? telaFiscal;
        readonly Panel indicador = new Panel();
        readonly Button abaProduto = new Button(), abaFiscal = new Button(), abaSinonimos = new Button();
        readonly Label lbNomeProduto = new Label();
        readonly Label lbResumoFiscal = new Label();
        /// <summary>
        /// Read once. When false, the Fiscal tab and the fiscal summary are not shown, and
        /// MostrarAba ignores requests for the Fiscal tab.
        /// </summary>
        readonly bool usaFiscal = DadosFiscais.UsaFiscal();


        /// <summary>
        /// Attached to BtFiscal, which the constructor hides.
        /// </summary>
        readonly ToolTip DicaFiscal = new ToolTip();


        private enum AbaCadastro
        {
            Produto,
            Fiscal,
            Sinonimos
        }


        public Cadastro()
        {
            InitializeComponent();

            //Criado em código para não mexer no Designer.cs do Cadastro.
            lbCaixa = new Label
            {
                Text = "UN. CX / MOLHO",
                AutoSize = true,
                Font = label5.Font,
                ForeColor = label5.ForeColor,
                BackColor = label5.BackColor,
                Location = new Point(316, label5.Top),
            };
            // A minimum of 1 matches the tooltip's rule that 1 means no packaging, so the value
            // can never be zero.
            NumCaixa.Minimum = 1;
            NumCaixa.Maximum = 999;
            NumCaixa.Value = 1;
            NumCaixa.Font = TxtOcupaçao.Font;
            NumCaixa.BackColor = TxtOcupaçao.BackColor;
            NumCaixa.ForeColor = TxtOcupaçao.ForeColor;
            NumCaixa.BorderStyle = BorderStyle.FixedSingle;
            NumCaixa.TextAlign = HorizontalAlignment.Right;
            // This placement beside TxtOcupaçao is temporary; MontarAbas moves the control again
            // through Posicionar.
            NumCaixa.SetBounds(316, TxtOcupaçao.Top, 140, TxtOcupaçao.Height);
            new ToolTip().SetToolTip(NumCaixa,
                "Quantas unidades vêm na embalagem: na CAIXA (americana 12, crespa 18...) ou no MOLHO / AMARRADO / PENCA (hortelã 5, coentro 10, louro 10).\n" +
                "1 = sem embalagem (100 couve = 100 unidades).\n" +
                "O pedido do WhatsApp usa isso: \"5 americana\" vira 0,5 caixa; \"1 molho de hortelã\" vira 5.");
            NumCaixa.Visible = lbCaixa.Visible = temColunaCaixa;
            // TxtOcupaçao is still inside panel1 at this point, so its Parent is not null.
            // Posicionar later re-parents both controls into paginaProduto.
            TxtOcupaçao.Parent!.Controls.Add(lbCaixa);
            TxtOcupaçao.Parent.Controls.Add(NumCaixa);

            Tela.EstilizarDialogo(this, BtSalvar, BtSair);
            Tela.EstilizarBotao(BtFiscal, Tela.BotaoNeutro);
            // Fiscal data is reached through the tab instead, but the tooltip on this hidden
            // button is still kept up to date.
            BtFiscal.Visible = false;   //o acesso agora é por aba, o botão antigo some

            MontarAbas();

            // Runs after the caller has set Edicao and Fiscal, so the title and the fiscal summary
            // reflect those values and not the ones from construction.
            Shown += (_, _) =>
            {
                LbTitulo.Text = Edicao ? "EDITAR PRODUTO" : "NOVO PRODUTO";
                AtualizarBotaoFiscal();
                AtualizarResumoFiscal();
                TxtDesc.Focus();
            };
        }


        void MontarAbas()
        {
            // Widens the form well beyond the designer's 474x710 so the tabbed layout fits.
            ClientSize = new Size(964, 724);
            panel1.Size = new Size(960, 720);

            //cabeçalho: título + nome do produto à medida que é digitado (evita errar o cadastro do item errado)
            LbTitulo.Location = new Point(20, 12);
            lbNomeProduto.SetBounds(330, 18, 610, 26);
            lbNomeProduto.TextAlign = ContentAlignment.MiddleRight;
            lbNomeProduto.AutoEllipsis = true;
            lbNomeProduto.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            lbNomeProduto.ForeColor = Color.FromArgb(110, 170, 255);
            // Mirrors the description live into the header, trimmed and in upper case.
            TxtDesc.TextChanged += (_, _) => lbNomeProduto.Text = TxtDesc.Text.Trim().ToUpper();

            abaProduto.Click += (_, _) => MostrarAba(AbaCadastro.Produto);
            abaFiscal.Click += (_, _) => MostrarAba(AbaCadastro.Fiscal);
            abaSinonimos.Click += (_, _) => MostrarAba(AbaCadastro.Sinonimos);
            // Shared styling for the three tab buttons. Each is 230 wide and placed at y 58, so
            // its bottom edge is at 98.
            Button Aba(Button b, string texto, int x)
            {
                b.Text = texto;
                b.FlatStyle = FlatStyle.Flat;
                b.FlatAppearance.BorderSize = 0;
                b.FlatAppearance.MouseOverBackColor = Color.FromArgb(40, 40, 44);
                //MouseDownBackColor o Designer não define: sem isso o botão afunda prateado ao clicar
                b.FlatAppearance.MouseDownBackColor = Color.FromArgb(48, 48, 52);
                b.BackColor = Tela.FundoPainel;
                b.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
                b.SetBounds(x, 58, 230, 40);
                b.Cursor = Cursors.Hand;
                b.TabStop = false;
                return b;
            }
            Aba(abaProduto, "PRODUTO", 20);
            Aba(abaFiscal, "FISCAL (NF-e)", 254);
            //SINÔNIMOS à direita da aba FISCAL quando ela existe; quando o banco não tem as colunas
            //fiscais, a aba FISCAL some e SINÔNIMOS ocupa o lugar dela.
            Aba(abaSinonimos, "SINÔNIMOS", usaFiscal ? 488 : 254);
            new ToolTip().SetToolTip(abaSinonimos,
                "Os nomes que o cliente pode escrever no pedido (ex.: hortelã, hortela maço).\n" +
                "É o que o pedido do WhatsApp usa para entender a mensagem.");
            Panel separadorAbas = new Panel
            {
                BackColor = Color.FromArgb(60, 60, 66),
                Bounds = new Rectangle(20, 99, 920, 1),
            };
            //indicador de aba atual: faixa azul sob o botão ativo
            indicador.BackColor = Tela.Azul;
            indicador.Size = new Size(230, 3);
            abaFiscal.Visible = usaFiscal;

            // All three pages share the same bounds; MostrarAba keeps exactly one of them visible.
            paginaProduto.SetBounds(10, 114, 940, 546);
            paginaFiscal.SetBounds(10, 114, 940, 546);
            paginaSinonimos.SetBounds(10, 114, 940, 546);
            paginaProduto.BackColor = paginaFiscal.BackColor = paginaSinonimos.BackColor = Tela.FundoPainel;
            paginaFiscal.Visible = paginaSinonimos.Visible = false;
            panel1.Controls.AddRange(new Control[] { lbNomeProduto, abaProduto, abaFiscal, abaSinonimos, indicador, separadorAbas,
                paginaProduto, paginaFiscal, paginaSinonimos });
            // Keeps the blue strip drawn over the separator line and the buttons.
            indicador.BringToFront();

            //páginas compactas: os campos começam no topo do painel (a aba já é a divisão visual)
            Posicionar(LbSecao1, 0, 0);
            Posicionar(label1, 0, 30);
            Posicionar(TxtDesc, 0, 52, 910);
            Posicionar(label3, 0, 100);
            Posicionar(CbUn, 0, 122, 110);
            Posicionar(label2, 122, 100);
            Posicionar(CbGrupo, 122, 122, 320);
            Posicionar(label4, 470, 100);
            Posicionar(TxtPreço, 470, 122, 140);
            Posicionar(label5, 626, 100);
            Posicionar(TxtOcupaçao, 626, 122, 130);
            Posicionar(lbCaixa, 772, 100);
            Posicionar(NumCaixa, 772, 122, 138);
            Secao("COMPRA", 186);
            Posicionar(label10, 0, 216);
            Posicionar(CbRotaForn, 0, 238, 440);
            Posicionar(label13, 470, 216);
            Posicionar(CbManha, 470, 238);
            Posicionar(CbTarde, 620, 238);
            Secao("CONVERSÃO", 300);
            Posicionar(label15, 0, 330);
            Posicionar(CbConvertCxUn, 0, 352, 220);
            Posicionar(TxtCxUn, 226, 352, 214);
            Posicionar(label11, 470, 330);
            Posicionar(TxtConvert1, 470, 352, 140);
            Posicionar(label17, 618, 354);
            Posicionar(TxtConvert2, 652, 352, 140);

            //resumo/atalho do fiscal da base de dados no fim do cadastro (quando o banco for versão nova)
            if (usaFiscal)
            {
                Secao("FISCAL", 420);
                lbResumoFiscal.SetBounds(10, 448, 910, 60);
                lbResumoFiscal.Font = new Font("Segoe UI", 9.5F);
                lbResumoFiscal.ForeColor = Color.Silver;
                lbResumoFiscal.Cursor = Cursors.Hand;
                lbResumoFiscal.Click += (_, _) => MostrarAba(AbaCadastro.Fiscal);  //resumo clicável: leva à aba
                paginaProduto.Controls.Add(lbResumoFiscal);
            }

            //ordem de tabulação dos campos
            int tab = 0;
            // Renumbers the tab order from 0 to 12 in this order. Hidden controls such as NumCaixa
            // are skipped by the Tab key.
            foreach (Control c in new Control[] { TxtDesc, CbUn, CbGrupo, TxtPreço, TxtOcupaçao, NumCaixa,
                CbRotaForn, CbManha, CbTarde, CbConvertCxUn, TxtCxUn, TxtConvert1, TxtConvert2 })
                c.TabIndex = tab++;

            //rodapé fixo (fora das abas)
            BtSair.Location = new Point(20, 664);
            // Right-aligns Salvar with the page edge: with the designer width of 140 it lands at x
            // 800.
            BtSalvar.Location = new Point(940 - BtSalvar.Width, 664);

            //Ctrl+Tab / Ctrl+Shift+Tab alternam entre as abas
            KeyPreview = true;
            // Going forward adds 1. Going backward adds Count-1, which modulo Count steps back
            // one. Example with three tabs on Produto (index 0) and Shift held: (0+2)%3 = 2, which
            // is Sinônimos.
            KeyDown += (_, e) =>
            {
                if (!e.Control || e.KeyCode != Keys.Tab) return;
                e.SuppressKeyPress = true;
                List<AbaCadastro> lista = usaFiscal
                    ? new List<AbaCadastro> { AbaCadastro.Produto, AbaCadastro.Fiscal, AbaCadastro.Sinonimos }
                    : new List<AbaCadastro> { AbaCadastro.Produto, AbaCadastro.Sinonimos };
                int i = lista.IndexOf(abaAtual);
                MostrarAba(lista[(i + (e.Shift ? lista.Count - 1 : 1)) % lista.Count]);
            };

            // Sets the initial page visibility and the indicator position.
            MostrarAba(AbaCadastro.Produto);
        }


        void MostrarAba(AbaCadastro aba)
        {
            // Requests for Fiscal are ignored, and abaAtual stays unchanged, when the database
            // lacks the fiscal columns.
            if (aba == AbaCadastro.Fiscal && !usaFiscal) return;
            if (aba == AbaCadastro.Fiscal && telaFiscal == null)
            {
                // Built with the current Fiscal data and description. Later edits to the
                // description are not passed to this screen.
                telaFiscal = new CadastroFiscal(Fiscal, TxtDesc.Text.Trim().ToUpper());
                telaFiscal.Embutir();
                telaFiscal.Dock = DockStyle.Fill;
                paginaFiscal.Controls.Add(telaFiscal);
                // The embedded form only appears after Show.
                telaFiscal.Show();   //o formulário embutido só aparece depois do Show
            }
            if (aba == AbaCadastro.Sinonimos)
            {
                if (telaSinonimos == null)
                {
                    //cadastro novo (ou sem produto salvo): parte dos nomes pendentes; edição: do banco
                    List<string> lista = sinonimosNovos ?? new List<string>();
                    // When editing, the stored list from the database replaces any pending list. A
                    // missing row gives an empty list.
                    if (Edicao)
                    {
                        DataTable tb = MySql.ReadMySql($"select sinonimos from produtos where codigo = {(long.TryParse(CodProd, out long codigo) ? codigo : 0)}", 1);
                        lista = tb.Rows.Count > 0 ? EditarSinonimos.DeJson(tb.Rows[0][0]) : new List<string>();
                    }
                    telaSinonimos = new EditarSinonimos(TxtDesc.Text.Trim(), lista, CbUn.Text);
                    telaSinonimos.Embutir();
                    telaSinonimos.Dock = DockStyle.Fill;
                    paginaSinonimos.Controls.Add(telaSinonimos);
                    telaSinonimos.Show();
                }
                // Runs on every visit so the synonyms screen sees the latest description and unit,
                // not just the values from its first build.
                telaSinonimos.Preparar(TxtDesc.Text.Trim(), CbUn.Text);    //descrição/unidade já digitados
            }
            // Refreshes the summary so it reflects any edits made on the Fiscal tab.
            if (aba == AbaCadastro.Produto) AtualizarResumoFiscal();
            abaAtual = aba;
            paginaProduto.Visible = aba == AbaCadastro.Produto;
            paginaFiscal.Visible = aba == AbaCadastro.Fiscal;
            paginaSinonimos.Visible = aba == AbaCadastro.Sinonimos;
            abaProduto.ForeColor = aba == AbaCadastro.Produto ? Color.White : Color.Gray;
            abaFiscal.ForeColor = aba == AbaCadastro.Fiscal ? Color.White : Color.Gray;
            abaSinonimos.ForeColor = aba == AbaCadastro.Sinonimos ? Color.White : Color.Gray;
            //indicador sob o botão ativo
            Button ativo = aba == AbaCadastro.Fiscal ? abaFiscal : (aba == AbaCadastro.Sinonimos ? abaSinonimos : abaProduto);
            // Places the 3 px strip so it overlaps the active button's bottom edge.
            indicador.Location = new Point(ativo.Left, ativo.Bottom - 2);
            indicador.Width = ativo.Width;
        }


        /// <summary>
        /// Atualiza o resumo fiscal da aba Produto: usa o que está na aba FISCAL quando ela já foi aberta
        /// e pode ser lida; senão, os dados fiscais atuais do produto.
        /// </summary>
        void AtualizarResumoFiscal()
        {
            if (!usaFiscal) return;
            DadosFiscais d = Fiscal;
            // If the Fiscal tab cannot be read, the summary falls back to the last accepted Fiscal
            // data.
            if (telaFiscal != null && telaFiscal.TentarLerQuieto(out DadosFiscais dados)) d = dados;
            lbResumoFiscal.Text = d.Resumo() + "\n(clique aqui ou na aba FISCAL para mudar)";
        }


        /// <summary>
        /// Modal editor; Fiscal is replaced only when the dialog returns OK. The using block
        /// disposes the dialog afterwards.
        /// </summary>
        private void BtFiscal_Click(object sender, EventArgs e)
        {
            using CadastroFiscal fiscal = new CadastroFiscal(Fiscal, TxtDesc.Text.Trim().ToUpper());
            if (Sombra.ShowDialogComSombra(fiscal, this) != DialogResult.OK)
                return;
            Fiscal = fiscal.Dados;
            AtualizarBotaoFiscal();
        }


        /// <summary>
        /// A dica do botão "Fiscal" mostra o resumo dos dados fiscais atuais,
        /// para ficar claro se o produto já está enquadrado (NCM, alíquotas...) sem abrir a tela.
        /// </summary>
        void AtualizarBotaoFiscal()
        {
            DicaFiscal.SetToolTip(BtFiscal, Fiscal.Resumo());
        }


        void BtSalvar_Click(object sender, EventArgs e)
        {
            // Checks run in this order: description of at least 4 characters, then fiscal data,
            // then group. Each failure switches to the tab that holds the field in error.
            if (TxtDesc.Text.Trim().Length < 4)
            {
                MostrarAba(AbaCadastro.Produto);
                Global.Aviso("O campo produto deve conter pelo menos 4 letras...");
                TxtDesc.Focus();
                return;
            }
            if (telaFiscal != null)
            {
                if (!telaFiscal.TentarLer(out DadosFiscais lidos))
                {
                    MostrarAba(AbaCadastro.Fiscal);
                    return;                 //a tela fiscal já mostrou o aviso e focou o campo errado
                }
                // Data from an opened Fiscal tab always overwrites Fiscal before writing.
                Fiscal = lidos;
            }
            // An unchanged synonym screen leaves sinonimosNovos as it was, so an edit with no
            // changes leaves the column alone.
            if (telaSinonimos != null && telaSinonimos.Mudou)
                sinonimosNovos = telaSinonimos.ListaAtual();
            // The combo index is used directly as an index into Config.ListGrupos, so it must be a
            // valid position in that list.
            if (CbGrupo.SelectedIndex < 0 || CbGrupo.SelectedIndex >= Config.ListGrupos.Count)
            {
                MostrarAba(AbaCadastro.Produto);
                Global.Aviso("Escolha o grupo do produto.");
                CbGrupo.Focus();
                return;
            }

            bool ok = Edicao ? SalvarEdiçao() : SalvarCadastro();
            if (ok)
                Modificou = true;
        }


        /// <summary>
        /// Converts the text to a decimal and writes it with the invariant culture, so the SQL
        /// always gets '.' as the decimal separator whatever the machine's culture.
        /// </summary>
        static string Numero(string texto) => Tela.Dec(texto.Trim()).ToString(CultureInfo.InvariantCulture);


        /// <summary>
        /// Combo index 0 maps to route id 0; index n maps to ListRotasForn[n-1]. For example, index
        /// 3 gives ListRotasForn[2].Id. An index past the list's end also gives 0.
        /// </summary>
        int IdRota() => (CbRotaForn.SelectedIndex > 0 && CbRotaForn.SelectedIndex - 1 < Config.ListRotasForn.Count)
            ? Config.ListRotasForn[CbRotaForn.SelectedIndex - 1].Id : 0;


        /// <summary>
        /// "18" and "24" give "18;24". If either box is empty or not an integer, the result is "",
        /// meaning no conversion.
        /// </summary>
        string Conversao() => (int.TryParse(TxtConvert1.Text.Trim(), out int a) && int.TryParse(TxtConvert2.Text.Trim(), out int b)) ? $"{a};{b}" : "";


        /// <summary>
        /// Parses with the current culture and truncates toward zero, so 12.7 becomes 12; text that
        /// does not parse gives 0.
        /// </summary>
        int ConvertCxUn() => decimal.TryParse(TxtCxUn.Text, out decimal d) ? (int)d : 0;


        /// <summary>
        /// Sends one batch. The product insert is followed by one precosClientes row per client and
        /// one precosFornecedores row per supplier; rows still lacking IdProd get the highest
        /// product code, which the code takes to be the product just inserted.
        /// </summary>
        bool SalvarCadastro()
        {
            string desc = Tela.Sql(TxtDesc.Text.ToUpper().Trim());
            string grupo = Config.ListGrupos[CbGrupo.SelectedIndex].Id.ToString();
            // The fiscal columns and values are spliced in right after RotaForn in both lists, so
            // their order has to match.
            var (colunas, valoresFiscal) = Fiscal.ParaInsert();
            // The bool flags render as True or False, which MySQL accepts as boolean literals.
            if (!MySql.WriteMySql(
                $"insert into produtos(descricao,unidade,grupo,preco,ocupacao,M,T,RotaForn{colunas},ConvertCxUn,convertQnt{(temColunaCaixa ? ",QntCaixa" : "")}{(sinonimosNovos is { Count: > 0 } ? ",sinonimos" : "")})value" +
                $"('{desc}','{Tela.Sql(CbUn.Text)}','{grupo}',{Numero(TxtPreço.Text)},{Numero(TxtOcupaçao.Text)},{CbManha.Checked},{CbTarde.Checked},{IdRota()}{valoresFiscal},{ConvertCxUn()},'{Conversao()}'{(temColunaCaixa ? $",{(int)NumCaixa.Value}" : "")}{(sinonimosNovos is { Count: > 0 } ? ",'" + Tela.Sql(EditarSinonimos.ParaJson(sinonimosNovos)) + "'" : "")});" +
                "insert into precosClientes(IdCliente) select codigo from clientes;" +
                "update precosClientes set IdProd = (select max(codigo) from produtos) where IdProd is null;" +
                "insert into precosFornecedores(IdForn) select codigo from fornecedores;" +
                "update precosFornecedores set IdProd = (select max(codigo) from produtos) where IdProd is null;", 1))
                return false;
            MessageBox.Show("Cadastrado com sucesso", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // The form stays open for the next product. Only the synonyms, description, price and
            // occupancy are reset; the group, unit, route, shifts, conversion and package size
            // keep their values.
            sinonimosNovos = null;
            telaSinonimos?.Recomecar();    //cadastra outro produto já com a aba de sinônimos limpa
            TxtDesc.Text = "";
            TxtOcupaçao.Text = "0,00";
            TxtPreço.Text = "0,00";
            TxtDesc.Focus();
            return true;
        }


        /// <summary>
        /// A single UPDATE keyed on CodProd, with Fiscal.ParaUpdate spliced in as assignments. On
        /// success the form closes.
        /// </summary>
        bool SalvarEdiçao()
        {
            string desc = Tela.Sql(TxtDesc.Text.ToUpper().Trim());
            string grupo = Config.ListGrupos[CbGrupo.SelectedIndex].Id.ToString();

            if (!MySql.WriteMySql(
                $"update produtos set descricao = '{desc}',unidade = '{Tela.Sql(CbUn.Text)}',grupo = {grupo},preco = {Numero(TxtPreço.Text)},ocupacao = {Numero(TxtOcupaçao.Text)}," +
                $"ConvertCxUn={ConvertCxUn()},M={CbManha.Checked},T={CbTarde.Checked},RotaForn={IdRota()},{Fiscal.ParaUpdate()},{(temColunaCaixa ? $"QntCaixa={(int)NumCaixa.Value}," : "")}" +
                $"convertQnt='{Conversao()}'{(sinonimosNovos != null ? ",sinonimos='" + Tela.Sql(EditarSinonimos.ParaJson(sinonimosNovos)) + "'" : "")}" +
                $" where codigo = {(long.TryParse(CodProd, out long codigo) ? codigo : 0)}", 1))
                return false;

            Modificou = true;
            Close();
            return true;
        }


        void BtSair_Click(object sender, EventArgs e)
        {
            Close();
        }


        // ------------------------------------------------- NAVEGAÇÃO ENTRE CAMPOS -----

        void TxtDesc_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves from description to price to occupancy and then saves. SuppressKeyPress
            // keeps the Enter key from reaching the textbox.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            TxtPreço.Focus();
        }


        void TxtPreço_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            TxtOcupaçao.Focus();
        }


        void TxtOcupaçao_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Formats the value before saving, because the Leave event has not run yet at this
            // point.
            FormatarDuasCasas(TxtOcupaçao);
            BtSalvar.PerformClick();
        }


        // --------------------------------------- FORMATAÇÃO AO SAIR DOS CAMPOS -----

        void TxtPreço_Leave(object sender, EventArgs e) => FormatarDuasCasas(TxtPreço);


        void TxtOcupaçao_Leave(object sender, EventArgs e) => FormatarDuasCasas(TxtOcupaçao);


        /// <summary>
        /// Formats with the current culture's separator for display, while Numero uses the
        /// invariant culture for SQL.
        /// </summary>
        static void FormatarDuasCasas(TextBox txt)
        {
            txt.Text = Tela.Dec(txt.Text.Trim()).ToString("0.00");
        }


        private void CbConverterPlanilha_CheckedChanged(object sender, EventArgs e)
        {
            // The box-to-unit field is editable only while the toggle is on; any text already in
            // it stays while the field is disabled.
            TxtCxUn.Enabled = CbConvertCxUn.Checked;
        }

        /// <summary>Título de seção na página Produto.</summary>
        Label Secao(string texto, int y)
        {
            // x 10 matches the offset that Posicionar adds, so section titles line up with the
            // fields.
            System.Windows.Forms.Label l = new System.Windows.Forms.Label { Text = texto, AutoSize = true, Font = LbSecao1.Font, ForeColor = LbSecao1.ForeColor, Location = new Point(10, y) };
            paginaProduto.Controls.Add(l); return l;
        }
        /// <summary>Coloca um campo na página Produto na posição indicada (largura opcional).</summary>
        void Posicionar(Control c, int x, int y, int largura = 0)
        {
            // Adds the same 10 px left margin to every field; a width of 0 keeps the control's
            // current width.
            paginaProduto.Controls.Add(c); c.Location = new Point(x + 10, y);
            if (largura > 0) c.Width = largura;
        }
    }
}
