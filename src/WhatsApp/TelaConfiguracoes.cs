/*
 * Builds a modal settings window for the WhatsApp assistant. A left menu switches between six
 * scrollable pages: the assistant's mode, schedules, responsible numbers, security, message
 * templates and the webhook receiver. Each page is a stack of group boxes. The constructor builds
 * every page, then Carregar copies the gestor's shared RodadaConfig and its PIN, password and
 * keep-alive state into the controls. Salvar validates the whole form, asks for any confirmations,
 * writes the controls back into that same config object and calls the gestor to persist and apply
 * it. The one exception is the webhook page, whose own button writes and applies only the webhook
 * fields at once.
 */
using BrinoNor.Sincronizacao;

namespace BrinoNor.WhatsApp
{
    /// <summary>Configurações da IA: pessoas que a IA atende, quem recebe as reclamações/avisos,
    /// onde os pedidos dos clientes são lançados na planilha (e como são pintados), regras automáticas e mensagens.</summary>
    internal class TelaConfiguracoes : Form
    {
        /// <summary>
        /// Shared gestor. Carregar reads its Config object, and Salvar and the webhook page's save
        /// button change that object in place. The gestor also handles the PIN, the robot password,
        /// webhook state and persistence.
        /// </summary>
        protected readonly RodadaGestor g;

        /// <summary>
        /// Day names indexed 0 to 6, starting on Sunday. The same index is the row of gridDias and
        /// the key of the per-day schedule dictionary, so this order must stay in step with both.
        /// </summary>
        static readonly string[] NomesDias = { "Domingo", "Segunda", "Terça", "Quarta", "Quinta", "Sexta", "Sábado" };
        /// <summary>
        /// One entry per permission: the grid column name, its header and its tooltip. The column
        /// names are the keys used in Carregar, Salvar, Marcado calls and the new-row defaults.
        /// Renaming an entry here means renaming those lookups too.
        /// </summary>
        static readonly (string coluna, string titulo, string dica)[] Permissoes =
        {
            ("Avisos", "Recebe reclamações e avisos",
                "Recebe as perguntas e reclamações dos clientes, os avisos da IA, pedido fora do prazo e \"de qual loja é\"."),
            ("Responde", "Responde aos clientes",
                "O que ele escreve depois de uma pergunta vai ao cliente; responde SIM/NÃO do fora do prazo e diz de qual loja é o pedido."),
            ("Consultas", "Consultas e relatórios",
                "Pede notas, NF-e, boletos, relatórios, caixas, gastos, impressões e a tabela de compras."),
            ("Alterar", "Alterar",
                "Muda preço de cliente, a tabela de compras, lança/apaga gastos, anota compras e vendas, gera NF-e/boleto e executa tarefas."),
            ("Pedidos", "Lança pedidos",
                "O que ele manda com pedido (texto, foto, áudio, planilha) é lançado para o cliente que ele disser."),
            ("Ofertas", "Ofertas e recados",
                "Manda ofertas e recados aos clientes (sempre com a confirmação ENVIAR)."),
            ("Fornecedores", "Recebe avisos de fornecedores",
                "Recebe o que os fornecedores escrevem e não é só confirmação (pergunta, aviso, \"não vai dar\"...). Se ninguém estiver marcado, quem recebe os avisos recebe.")
        };

        readonly ToolTip dicas = new() { AutoPopDelay = 20000 };
        readonly Panel menu = new();
        readonly Panel conteudo = new();
        /// <summary>
        /// Pairs each menu button with its page, in creation order. Mostrar walks it to show one
        /// page. The constructor uses it to pick the starting page and to add the buttons to the
        /// menu.
        /// </summary>
        readonly List<(Button botao, Control pagina)> abas = new();

        readonly Button btSalvar = new() { Text = "Salvar" };
        readonly Button btCancelar = new() { Text = "Cancelar" };

        readonly RadioButton rbCompleta = new() { Text = "IA completa — lê e lança os pedidos dos clientes e atende os responsáveis" };
        readonly RadioButton rbSoResp = new() { Text = "Só responsáveis — não lê nem lança pedido de cliente; só atende os responsáveis" };
        readonly RadioButton rbObserva = new() { Text = "Só observa — lê e marca a situação, não responde nem lança nada" };
        readonly CheckBox ckIa = new() { Text = "IA ligada (lê as mensagens com o Google)" };
        readonly CheckBox ckMidia = new() { Text = "Ler fotos, PDFs, planilhas e áudios como pedido" };
        /// <summary>
        /// Seconds to wait for a client to stop typing, from 0 to 180 in steps of 5. Carregar
        /// clamps the stored value into this range first, because NumericUpDown throws on a value
        /// outside its range.
        /// </summary>
        readonly NumericUpDown numEspera = new() { Minimum = 0, Maximum = 180, Increment = 5, Value = 40 };
        readonly CheckBox ckObservar = new() { Text = "Modo teste \"só observar\": lança os pedidos mas NÃO escreve nada aos clientes (dúvidas vão ao responsável)" };
        readonly CheckBox ckModoTeste = new() { Text = "Modo teste com números seus: ignora \"já tem venda\" e \"telefone de mais de uma loja\"" };
        readonly RadioButton rbPlanilha = new() { Text = "Na planilha do dia do Excel (como sempre)" };
        readonly RadioButton rbPrograma = new() { Text = "Na planilha do dia do programa (menu Planilhas)" };
        readonly RadioButton rbVenda = new() { Text = "Direto como venda no sistema (sem planilha)" };
        readonly ComboBox cbPintar = new() { DropDownStyle = ComboBoxStyle.DropDownList, Width = 230 };
        /// <summary>
        /// Number of leading columns to paint, from 1 to 60. It only matters when cbPintar is on
        /// its fourth entry, and only then is it visible.
        /// </summary>
        readonly NumericUpDown numPintarColunas = new() { Minimum = 1, Maximum = 60, Value = 2 };
        readonly CheckBox ckAbaPorRota = new() { Text = "A planilha tem uma aba para cada rota (o nome da aba é o nome da rota): o pedido vai na aba da rota do cliente" };
        readonly CheckBox ckAuto = new() { Text = "Pedir e cobrar os clientes automático nos horários" };
        readonly CheckBox ckAgradecer = new() { Text = "Agradecer sozinha quando o pedido é lançado" };
        readonly CheckBox ckForaPrazo = new() { Text = "Pedido depois do prazo: perguntar ao responsável antes de lançar" };
        readonly CheckBox ckLimparPrazo = new() { Text = "Depois do prazo, limpar a linha de quem foi perguntado e não pediu (pinta de amarelo)" };
        readonly CheckBox ckSemPedido = new() { Text = "Avisar o responsável quando o cliente diz que hoje não vai levar" };
        readonly CheckBox ckFornecedores = new() { Text = "Avisar o responsável quando um fornecedor escreve algo que não é confirmação (pergunta, aviso, foto, áudio)" };
        /// <summary>
        /// Editable drop-down. The user can pick a listed destination or type a phone number, which
        /// ValorComprovantes reduces to digits.
        /// </summary>
        readonly ComboBox cbComprov = new() { DropDownStyle = ComboBoxStyle.DropDown, Width = 360 };
        /// <summary>
        /// Value and label pairs kept in the same order as the cbComprov items.
        /// PreencherComprovantes rebuilds them and ValorComprovantes looks them up by label text.
        /// </summary>
        List<(string valor, string texto)> opcoesComprov = new();

        readonly TextBox tbPedir = new();
        readonly TextBox tbCobrar = new();
        readonly TextBox tbLimite = new();
        readonly DataGridView gridDias = new();
        readonly DataGridView grid = new();
        readonly Button btRemover = new() { Text = "Remover linha" };
        /// <summary>
        /// MaxLength 8 matches the 4-to-8-digit PIN the label asks for. Any further checks are left
        /// to RodadaGestor.ErroPin at save time.
        /// </summary>
        readonly TextBox txPin = new() { UseSystemPasswordChar = true, MaxLength = 8 };
        readonly CheckBox ckTirarPin = new() { Text = "Tirar o PIN" };
        readonly NumericUpDown numPinMin = new() { Minimum = 1, Maximum = 240, Value = 10 };
        readonly TextBox txSenha = new() { UseSystemPasswordChar = true };
        readonly TextBox txSenha2 = new() { UseSystemPasswordChar = true };
        readonly CheckBox ckTirarSenha = new() { Text = "Tirar a senha" };
        readonly CheckBox ckAvisarAlt = new() { Text = "Avisar o responsável principal de toda alteração feita por outro número" };
        readonly CheckBox ckManterLigado = new() { Text = "Manter o robô sempre ligado (abre com o Windows e reabre sozinho em até 5 min se fechar)" };
        readonly Label lbPin = new();
        readonly Label lbSenha = new();
        readonly TextBox tmPedir = new();
        readonly TextBox tmCobrar = new();
        readonly TextBox tmAgradecer = new();
        readonly TextBox tmSaudacao = new();
        /// <summary>
        /// Last template box that had focus; the placeholder buttons insert their code here. It
        /// starts as tmPedir, so a shortcut click works even before any box was focused.
        /// </summary>
        TextBox? tmUltimo;

        readonly CheckBox ckWebhook = new() { Text = "Ligar o receptor do webhook (o Whapi avisa na hora que chegou mensagem)" };
        readonly NumericUpDown numPorta = new() { Minimum = 1024, Maximum = 65535, Value = 8787 };
        readonly TextBox tbEndereco = new();
        readonly TextBox tbUrl = new() { ReadOnly = true };
        readonly TextBox tbPasso = new() { ReadOnly = true, Multiline = true, ScrollBars = ScrollBars.Vertical };
        readonly Label lbWebhook = new() { AutoSize = false };
        readonly Label lbTesteWh = new() { AutoSize = false };
        /// <summary>
        /// Refreshes the webhook status line every 1.5 s while the webhook page is visible. It is
        /// started when the page is built and disposed when the form closes.
        /// </summary>
        readonly System.Windows.Forms.Timer tmWebhook = new() { Interval = 1500 };
        Panel? paginaWebhook;
        /// <summary>
        /// Secret at the end of the webhook URL. A newly generated one reaches the config only when
        /// Salvar or the webhook save button runs.
        /// </summary>
        string segredoWebhook = "";
        /// <summary>
        /// One shared client with a 10 second timeout for the test buttons. A test against an
        /// address that never answers fails after at most that long.
        /// </summary>
        static readonly HttpClient HttpTeste = new() { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>As configurações editam PIN, senhas e as regras: se há senha do robô, pede antes de abrir.</summary>
        internal static bool Liberar(IWin32Window dono, RodadaGestor g)
        {
            // With no robot password set, the window opens without asking.
            if (!g.TemSenhaRobo) return true;
            // CaixaSenha.Pedir returns null when the prompt is cancelled. That case returns false
            // quietly, while a wrong entry gets a warning.
            string? senha = CaixaSenha.Pedir(dono, "Configurações da IA", "Digite a senha do robô para abrir as configurações:");
            if (senha == null) return false;
            if (g.SenhaRoboConfere(senha)) return true;
            // Blocks for 1.5 s before reporting a wrong password, so each failed guess costs time.
            // The caller opens the window only when this returns true.
            Thread.Sleep(1500);
            MessageBox.Show(dono, "Senha errada.", "Configurações da IA", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        public TelaConfiguracoes(RodadaGestor gestor, string abaInicial = "IA")
        {
            g = gestor;
            Text = "Configurações da IA — WhatsApp";
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(Desenho.Dp(this, 1120), Desenho.Dp(this, 780));
            MinimumSize = new Size(Desenho.Dp(this, 860), Desenho.Dp(this, 520));
            BackColor = Tela.FundoPainel;
            ForeColor = Color.White;
            Font = new Font("Segoe UI", 10f);
            // KeyPreview lets the form's KeyDown handler below see Escape and Ctrl+S before the
            // focused control does.
            KeyPreview = true;

            // Rodapé: Salvar/Cancelar
            Panel baixo = new() { Dock = DockStyle.Bottom, Height = Desenho.Dp(this, 56), BackColor = Tela.Fundo, Padding = new Padding(Desenho.Dp(this, 10)) };
            foreach (Button bt in new[] { btSalvar, btCancelar }) { bt.Height = Desenho.Dp(this, 36); bt.Width = Desenho.Dp(this, 140); bt.Dock = DockStyle.Right; bt.Margin = new Padding(Desenho.Dp(this, 4)); }
            Tela.EstilizarBotao(btSalvar, Tela.Verde);
            Tela.EstilizarBotao(btCancelar);
            Label aviso = new() { Dock = DockStyle.Fill, ForeColor = Color.Silver, Text = "Nada é gravado até clicar em Salvar (Ctrl+S).", TextAlign = ContentAlignment.MiddleLeft };
            // Order matters: the last-added docked control is laid out first. Salvar therefore
            // sits at the right edge, the spacer and Cancelar sit to its left, and the hint label
            // fills what remains.
            baixo.Controls.Add(aviso);
            baixo.Controls.Add(btCancelar);
            baixo.Controls.Add(new Panel { Dock = DockStyle.Right, Width = Desenho.Dp(this, 8) });
            baixo.Controls.Add(btSalvar);

            // Menu lateral com os botões das páginas
            menu.Dock = DockStyle.Left;
            menu.Width = Desenho.Dp(this, 190);
            menu.BackColor = Tela.Fundo;
            menu.Padding = new Padding(Desenho.Dp(this, 8), Desenho.Dp(this, 12), Desenho.Dp(this, 8), 0);
            conteudo.Dock = DockStyle.Fill;
            conteudo.BackColor = Tela.FundoPainel;
            // The content panel is added first and the footer last. Since docking lays out the
            // last-added control first, the footer takes the bottom, the menu takes the left and
            // the content fills the rest. Changing this order changes the layout.
            Controls.Add(conteudo);
            Controls.Add(menu);
            Controls.Add(baixo);

            // Page order here is menu order, because each NovaPagina call appends to abas. The
            // pages must exist before Carregar fills their controls.
            MontarPaginaIa();
            MontarPaginaHorarios();
            MontarPaginaResponsaveis();
            MontarPaginaSeguranca();
            MontarPaginaMensagens();
            MontarPaginaWebhook();

            // O 1º botão do menu fica em cima (a ordem de DOCK de baixo para cima é a ordem da lista).
            foreach ((Button bt, Control pg) in abas.AsEnumerable().Reverse())
                menu.Controls.Add(bt);

            btSalvar.Click += (s, e) => Salvar();
            btCancelar.Click += (s, e) => Close();
            KeyDown += (s, e) =>
            {
                // Escape closes without saving, except inside a multi-line box (the message
                // templates or the step text), where the key stays with the box. Ctrl+S saves, and
                // SuppressKeyPress stops the S from being typed into the focused field.
                if (e.KeyCode == Keys.Escape && !(ActiveControl is TextBoxBase { Multiline: true }))
                    Close();
                else if (e.KeyCode == Keys.S && e.Control) { e.SuppressKeyPress = true; Salvar(); }
            };

            // Carregar runs after all pages are built, because it writes into their controls and
            // fills the combo boxes.
            Carregar();
            // Picks the first menu button whose trimmed text starts with abaInicial, ignoring
            // case. If none matches, the default tuple's botao is null and the first page is
            // shown. For example, "web" opens Webhook and "xyz" opens IA.
            Mostrar(abas.FirstOrDefault(a => a.botao.Text.Trim().StartsWith(abaInicial, StringComparison.OrdinalIgnoreCase)).botao ?? abas[0].botao);
        }

        /// <summary>Cria uma página do menu lateral (um cartão rolável); <see cref="Fechar"/> encaixa o rótulo de dica acima das caixas e fecha a rolagem.</summary>
        Panel NovaPagina(string titulo, string subtitulo)
        {
            // Rolagem por página: o conteúdo da página pode não caber inteiro.
            Panel p = new() { Dock = DockStyle.Fill, AutoScroll = true, Padding = new Padding(Desenho.Dp(this, 16), Desenho.Dp(this, 10), Desenho.Dp(this, 16), Desenho.Dp(this, 10)), Visible = false, BackColor = Tela.FundoPainel };
            // The menu button for this page. It is docked Top in the menu, and clicking it shows
            // this page through Mostrar.
            Button bt = new()
            {
                Text = titulo,
                Dock = DockStyle.Top,
                Height = Desenho.Dp(this, 44),
                TextAlign = ContentAlignment.MiddleLeft,
                Margin = new Padding(0, 0, 0, Desenho.Dp(this, 4)),
                Font = new Font("Segoe UI", 10.5f, FontStyle.Bold),
                Padding = new Padding(Desenho.Dp(this, 10), 0, 0, 0),
                Cursor = Cursors.Hand
            };
            Tela.EstilizarBotao(bt, Tela.BotaoNeutro);
            bt.Click += (s, e) => Mostrar(bt);
            // Registering the pair in abas wires the menu and also fixes this page's position in
            // it.
            abas.Add((bt, p));
            conteudo.Controls.Add(p);
            // The subtitle label is parked in Tag rather than added now. Fechar adds it after the
            // groups, so that, being last and docked Top, it is laid out first and ends up above
            // them.
            p.Tag = new Label { Dock = DockStyle.Top, Height = Desenho.Dp(this, 64), ForeColor = Color.Gainsboro, Text = subtitulo, Padding = new Padding(0, Desenho.Dp(this, 4), 0, 0) };
            return p;
        }

        /// <summary>Encaixa a dica no topo da página e libera a rolagem: ela passa a rolar MOSTRANDO só os grupos da página.</summary>
        void Fechar(Panel pagina, int alturaDosGrupos)
        {
            // The hint is added last so it docks above the groups, and its height is added to the
            // scroll extent.
            if (pagina.Tag is Label dica) { pagina.Controls.Add(dica); alturaDosGrupos += dica.Height; }
            // The scroll extent is set explicitly from the summed heights, the page's vertical
            // padding and 8 more design units. For example, the IA page passes groups of
            // 124+126+190+256+96 design units, each through Desenho.Dp, and the hint label's
            // height is then added.
            pagina.AutoScrollMinSize = new Size(0, alturaDosGrupos + pagina.Padding.Vertical + Desenho.Dp(this, 8));
        }

        void Mostrar(Button alvo)
        {
            // Exactly the target page becomes visible and its button turns Tela.Azul, while every
            // other page hides and its button turns neutral. A button not in abas hides every
            // page.
            foreach ((Button bt, Control pg) in abas)
            {
                bool ativa = bt == alvo;
                pg.Visible = ativa;
                Tela.EstilizarBotao(bt, ativa ? Tela.Azul : Tela.BotaoNeutro);
            }
        }

        /// <summary>Cartão (GroupBox) de uma página, com as linhas empilhadas dentro.</summary>
        GroupBox Grupo(string titulo, int altura, params Control[] controles)
        {
            GroupBox g = new()
            {
                Text = titulo,
                Dock = DockStyle.Top,
                Height = Desenho.Dp(this, altura),
                ForeColor = Color.White,
                Padding = new Padding(Desenho.Dp(this, 10), Desenho.Dp(this, 6), Desenho.Dp(this, 10), Desenho.Dp(this, 6))
            };
            // Flows top-down without wrapping, so each control is its own row. Rows beyond the box
            // height are clipped rather than moved into a new column, so the caller's fixed height
            // must fit them.
            FlowLayoutPanel linhas = new() { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = false };
            foreach (Control c in controles)
            {
                // Check boxes and radio buttons are auto-sized so their long texts are not cut.
                // Radio buttons are exclusive per parent container, so giving each group its own
                // panel keeps the mode radios and the destination radios as two separate choices.
                if (c is CheckBox or RadioButton)
                {
                    c.AutoSize = true;
                    c.ForeColor = Color.Gainsboro;
                    c.Margin = new Padding(Desenho.Dp(this, 4), Desenho.Dp(this, 3), Desenho.Dp(this, 4), Desenho.Dp(this, 3));
                }
                linhas.Controls.Add(c);
            }
            g.Controls.Add(linhas);
            return g;
        }

        void Empilhar(Panel pagina, params Control[] grupos)
        {
            // Groups are added in reverse because the last-added Top-docked control is laid out
            // first. This puts the first group of the call at the top of the page.
            foreach (Control g in Enumerable.Reverse(grupos))
                pagina.Controls.Add(g);
            Fechar(pagina, grupos.Sum(c => c.Height));
        }

        Label Rotulo(string texto) => new() { Text = texto, AutoSize = true, ForeColor = Color.Gainsboro, Margin = new Padding(Desenho.Dp(this, 4), Desenho.Dp(this, 7), Desenho.Dp(this, 4), 0) };
        TextBox Campo(int largura, string dicaTexto = "")
        {
            TextBox t = new() { Width = Desenho.Dp(this, largura), BackColor = Tela.FundoCampo, ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle, Margin = new Padding(Desenho.Dp(this, 2), Desenho.Dp(this, 4), Desenho.Dp(this, 10), 0) };
            // A tooltip is attached only when a hint text is given.
            if (dicaTexto.Length > 0) dicas.SetToolTip(t, dicaTexto);
            return t;
        }
        FlowLayoutPanel Linha(params Control[] controles)
        {
            // An auto-sized horizontal row with no margin. It puts a label, a field and a unit on
            // one line inside a group's top-down flow.
            FlowLayoutPanel f = new() { AutoSize = true, FlowDirection = FlowDirection.LeftToRight, WrapContents = false, Margin = new Padding(0) };
            f.Controls.AddRange(controles);
            return f;
        }

        void MontarPaginaIa()
        {
            Panel p = NovaPagina("IA", "Quem a IA atende, o que ela lê, onde lança os pedidos e o que faz sozinha.");

            cbPintar.BackColor = Tela.FundoCampo;
            cbPintar.ForeColor = Color.White;
            cbPintar.Width = Desenho.Dp(this, 230);
            cbPintar.Margin = new Padding(Desenho.Dp(this, 2), Desenho.Dp(this, 3), Desenho.Dp(this, 4), 0);
            // Both numeric boxes share the field look; their ranges come from the field
            // declarations.
            foreach (NumericUpDown n in new[] { numEspera, numPintarColunas })
            {
                n.Width = Desenho.Dp(this, 60);
                n.BackColor = Tela.FundoCampo;
                n.ForeColor = Color.White;
                n.BorderStyle = BorderStyle.FixedSingle;
                n.Margin = new Padding(Desenho.Dp(this, 2), Desenho.Dp(this, 3), Desenho.Dp(this, 6), 0);
            }
            cbComprov.BackColor = Tela.FundoCampo;
            cbComprov.ForeColor = Color.White;
            cbComprov.Width = Desenho.Dp(this, 380);
            cbComprov.Margin = new Padding(Desenho.Dp(this, 2), Desenho.Dp(this, 3), 0, 0);

            dicas.SetToolTip(rbCompleta, "A IA lê as mensagens dos clientes, lança os pedidos, responde as perguntas simples e atende os responsáveis (comandos, consultas, pedidos).");
            dicas.SetToolTip(rbSoResp, "Para quando você quer a IA só para você: ela não lê nem lança o que os clientes mandam, mas responde aos seus comandos (notas, preços, compras, vendas, NF-e, tarefas...) e lança os pedidos que você manda.");
            dicas.SetToolTip(rbObserva, "A IA só lê e marca a situação na tela de pedidos: não responde, não lança e não atende nem os responsáveis.");
            dicas.SetToolTip(ckObservar, "Serve para comparar o que a IA lançou com o que uma pessoa lançou à mão, sem incomodar o cliente.");
            dicas.SetToolTip(rbVenda, "O pedido vira venda no sistema na hora (preço do cliente/promoção, conversão de caixa em unidade), sem passar pela planilha.\n" +
                "Acréscimos e retiradas mexem na venda do dia; cancelar o pedido cancela a venda. Produto sem preço entra com 0 (filtro \"preço zero\" nos acertos).");
            dicas.SetToolTip(rbPrograma, "O pedido entra na planilha do menu Planilhas que tem o dia no nome (ex.: SEGUNDA), como no Excel:\n" +
                "linha 1 com o código dos produtos (da coluna C em diante) e a coluna A com o código do cliente.\nQuem estiver com a planilha aberta vê o pedido entrar na hora.");
            dicas.SetToolTip(ckAbaPorRota, "Para quem divide a planilha do dia por rota: em vez de Plan1, Plan2, as abas se chamam como as rotas do cadastro\n(ex.: RIO DE JANEIRO, SÃO PAULO). O pedido do cliente vai na aba da rota dele (cadastro do cliente → rota),\n" +
                "e o cliente que ainda não tem linha na planilha é incluído nessa aba. Maiúsculas e acentos não importam.\n" +
                "Se não tiver aba com o nome da rota, procura o cliente em todas as abas, como sempre.");
            // Painting, the per-route sheet and the column count only apply to spreadsheet
            // launches, so they are disabled while "direct as sale" is chosen. Carregar sets the
            // same state directly, because this event only fires when the value changes.
            rbVenda.CheckedChanged += (s, e) => cbPintar.Enabled = numPintarColunas.Enabled = ckAbaPorRota.Enabled = !rbVenda.Checked;
            // Item order is the stored PintarAoLancar value: 0 is the whole row, 1 the first
            // column, 2 the second column, and 3 the first N columns, with N taken from
            // numPintarColunas.
            cbPintar.Items.AddRange(new object[] { "a linha toda do cliente", "só a 1ª coluna (código)", "só a 2ª coluna (nome)", "as primeiras colunas:" });
            // The column count is shown only for the fourth item.
            cbPintar.SelectedIndexChanged += (s, e) => numPintarColunas.Visible = cbPintar.SelectedIndex == 3;
            dicas.SetToolTip(cbPintar, "Quando a IA (ou a tela de pedidos) lança um pedido na planilha, o cliente fica pintado de amarelo (azul se repetiu o pedido).\n" +
                "Escolha se pinta a linha toda, só uma coluna ou as primeiras colunas (ex.: 2 = código e nome).");
            dicas.SetToolTip(numEspera, "Cliente que manda o pedido um item por mensagem: a IA espera ele ficar esse tempo sem escrever e lê tudo junto.\n0 = não espera.");

            // Heights are in design units and must fit each group's rows, because the groups' flow
            // panels do not scroll. The argument order is the order on the page.
            Empilhar(p,
                Grupo("Quem a IA atende", 124, rbCompleta, rbSoResp, rbObserva),
                Grupo("Leitura", 126, ckIa, ckMidia,
                    Linha(Rotulo("Esperar o cliente parar de escrever"), numEspera, Rotulo("segundos"))),
                Grupo("Onde lançar os pedidos dos clientes", 190, rbPlanilha, rbPrograma, rbVenda, ckAbaPorRota,
                    Linha(Rotulo("Ao lançar, pintar"), cbPintar, numPintarColunas)),
                Grupo("Automações", 256, ckAuto, ckAgradecer, ckForaPrazo, ckLimparPrazo, ckSemPedido, ckFornecedores,
                    Linha(Rotulo("Comprovantes de pagamento vão para"), cbComprov)),
                Grupo("Testes", 96, ckObservar, ckModoTeste)
            );
        }

        /// <summary>Opções de destino dos comprovantes: desligado, o responsável e os grupos do WhatsApp de que o robô
        /// participa. Se o valor gravado não aparece em nenhuma delas, entra como opção em separado para não sumir no salvar.</summary>
        void PreencherComprovantes()
        {
            // Stored values: empty means off, "resp" means the responsible, and anything else is a
            // group id from GruposDoWhatsApp or a typed number.
            string atual = g.Config.ComprovantesPara ?? "";
            opcoesComprov = new List<(string valor, string texto)> { ("", "Desligado"), ("resp", "Responsável") };
            // Any failure while listing the WhatsApp groups is swallowed, leaving only the two
            // fixed options and the saved value.
            try
            {
                foreach (var (id, nome) in g.GruposDoWhatsApp())
                    opcoesComprov.Add((id, "Grupo: " + nome));
            }
            catch
            {
                // Sem os grupos: ficam as opções fixas e a atual.
            }
            // A saved value missing from the list is kept as an extra option, so saving without
            // touching the box writes it back unchanged. It is labelled as a group when it
            // contains '@'; a plain number shows as itself.
            if (atual.Length > 0 && !opcoesComprov.Any(o => o.valor == atual))
                opcoesComprov.Add((atual, atual.Contains('@') ? "Grupo (" + atual + ")" : atual));

            cbComprov.Items.Clear();
            foreach (var op in opcoesComprov) cbComprov.Items.Add(op.texto);
            // An unknown saved value was just appended, so FindIndex finds the current value
            // whenever it is not empty, and an empty value matches Desligado at index 0. Math.Max
            // only turns a -1 into 0.
            cbComprov.SelectedIndex = Math.Max(0, opcoesComprov.FindIndex(o => o.valor == atual));
        }

        /// <summary>Valor da opção escolhida; um número digitado (com DDD) vale como destino.</summary>
        string ValorComprovantes()
        {
            // Matching is by visible label, since the box is editable and its Text may have been
            // typed. If two options share a label, the first one wins.
            int i = opcoesComprov.FindIndex(o => o.texto == cbComprov.Text);
            if (i >= 0) return opcoesComprov[i].valor;
            // Otherwise only the digits are kept. "(11) 98765-4321" gives "11987654321", which has
            // 11 digits and is used. Fewer than 10 digits, such as "abc" or "4321", keeps the
            // previously saved destination.
            string digitos = new(cbComprov.Text.Where(char.IsDigit).ToArray());
            return digitos.Length >= 10 ? digitos : g.Config.ComprovantesPara ?? "";
        }

        void MontarPaginaHorarios()
        {
            Panel p = NovaPagina("Horários", "Quando a IA pede o pedido, cobra e até que horas o cliente pode mandar. Cada dia da semana pode ter o seu horário. " +
                "Exemplo: domingo pede às 09:00 e o prazo é 12:00; nos outros dias pede às 12:00 e o prazo é 14:00.");

            foreach (TextBox t in new[] { tbPedir, tbCobrar, tbLimite })
            {
                t.BackColor = Tela.FundoCampo;
                t.ForeColor = Color.White;
                t.BorderStyle = BorderStyle.FixedSingle;
                t.Margin = new Padding(Desenho.Dp(this, 2), Desenho.Dp(this, 4), Desenho.Dp(this, 14), 0);
            }
            // Pedir and prazo hold one time each, so they are narrow. Cobrar is wider because it
            // may list several times separated by semicolons.
            tbPedir.Width = tbLimite.Width = Desenho.Dp(this, 70);
            tbCobrar.Width = Desenho.Dp(this, 210);
            tbCobrar.PlaceholderText = "13:30; 14:15";
            dicas.SetToolTip(tbCobrar, "Um ou mais horários de cobrar, separados por ; (ex.: 13:30; 14:15; 14:45).\n" +
                "Em cada horário, quem foi perguntado e ainda não mandou o pedido recebe a cobrança.");

            Label dica = new() { AutoSize = false, Dock = DockStyle.Top, Height = Desenho.Dp(this, 52), ForeColor = Color.Gainsboro, Text = "Dia com campo vazio usa o horário geral. Desmarque \"Ativo\" para o dia em que a IA não deve pedir, cobrar nem limpar sozinha. Horas no formato 09:00." };

            // Exactly seven fixed rows, one per day, so users cannot add or delete rows. Carregar
            // and Salvar address them by index 0 to 6.
            gridDias.AllowUserToAddRows = false;
            gridDias.RowTemplate.Height = Desenho.Dp(this, 30);
            gridDias.AllowUserToDeleteRows = false;
            gridDias.RowHeadersVisible = false;
            gridDias.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            gridDias.SelectionMode = DataGridViewSelectionMode.CellSelect;
            gridDias.EditMode = DataGridViewEditMode.EditOnEnter;
            gridDias.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            gridDias.ColumnHeadersHeight = Desenho.Dp(this, 36);
            Tela.EstilizarGrid(gridDias, true);
            gridDias.Columns.Add(new DataGridViewTextBoxColumn { Name = "Dia", HeaderText = "Dia", FillWeight = 70f, ReadOnly = true });
            gridDias.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Ativo", HeaderText = "Ativo", FillWeight = 40f });
            gridDias.Columns.Add(new DataGridViewTextBoxColumn { Name = "Pedir", HeaderText = "Pedir às", FillWeight = 60f });
            gridDias.Columns.Add(new DataGridViewTextBoxColumn { Name = "Cobrar", HeaderText = "Cobrar às (; entre vários)", FillWeight = 90f });
            gridDias.Columns.Add(new DataGridViewTextBoxColumn { Name = "Limite", HeaderText = "Prazo (até)", FillWeight = 60f });
            // Commits a check-box click at once, so the Ativo value is current even if Salvar runs
            // before focus leaves the cell.
            gridDias.CurrentCellDirtyStateChanged += (s, e) => { if (gridDias.CurrentCell is DataGridViewCheckBoxCell) gridDias.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            // Every day starts active and empty; Carregar overwrites these values from the stored
            // schedule.
            for (int i = 0; i < 7; i++) gridDias.Rows.Add(NomesDias[i], true, "", "", "");

            Button copiar = new() { Text = "Copiar o geral para todos os dias", Height = Desenho.Dp(this, 32), Width = Desenho.Dp(this, 260) };
            Tela.EstilizarBotao(copiar);
            copiar.Click += (s, e) =>
            {
                // Copies the general fields, as typed, into every day and leaves each Ativo flag
                // unchanged. Nothing is validated until Salvar.
                foreach (DataGridViewRow r in gridDias.Rows)
                {
                    r.Cells["Pedir"].Value = tbPedir.Text.Trim();
                    r.Cells["Cobrar"].Value = tbCobrar.Text.Trim();
                    r.Cells["Limite"].Value = tbLimite.Text.Trim();
                }
            };
            Button limpar = new() { Text = "Limpar os horários dos dias", Height = Desenho.Dp(this, 32), Width = Desenho.Dp(this, 240) };
            Tela.EstilizarBotao(limpar);
            limpar.Click += (s, e) =>
            {
                // Resets every day to active with empty fields. Salvar does not store that state,
                // so each day then follows the general schedule.
                foreach (DataGridViewRow r in gridDias.Rows)
                {
                    r.Cells["Ativo"].Value = true;
                    r.Cells["Pedir"].Value = "";
                    r.Cells["Cobrar"].Value = "";
                    r.Cells["Limite"].Value = "";
                }
            };

            GroupBox geral = Grupo("Horário geral (vale para o dia que não tem horário próprio)", 70,
                Linha(Rotulo("Pedir às"), tbPedir, Rotulo("cobrar às"), tbCobrar, Rotulo("prazo"), tbLimite));
            // Built by hand rather than through Grupo, because it holds a filling grid, a button
            // bar and a hint label instead of flowing rows.
            GroupBox popular = new() { Text = "Dia a dia da semana", Dock = DockStyle.Top, Height = Desenho.Dp(this, 430), ForeColor = Color.White, Padding = new Padding(Desenho.Dp(this, 10), Desenho.Dp(this, 6), Desenho.Dp(this, 10), Desenho.Dp(this, 6)) };
            Panel barra = new() { Dock = DockStyle.Bottom, Height = Desenho.Dp(this, 46) };
            copiar.Location = new Point(0, Desenho.Dp(this, 8));
            limpar.Location = new Point(copiar.Width + Desenho.Dp(this, 10), Desenho.Dp(this, 8));
            barra.Controls.AddRange(new Control[] { copiar, limpar });
            gridDias.Dock = DockStyle.Fill;
            popular.Controls.Add(gridDias);
            popular.Controls.Add(barra);
            // Added last so that, being laid out first at the Top, the hint sits above the grid.
            // The button bar takes the bottom and the grid fills what remains.
            popular.Controls.Add(dica);

            Empilhar(p, geral, popular);
        }

        void MontarPaginaResponsaveis()
        {
            Panel p = NovaPagina("Responsáveis", "Cada número de responsável e o que ele pode fazer pelo WhatsApp. Ex.: um número só recebe as reclamações e avisos; " +
                "outro manda fazer as coisas (consultas, notas, boletos, alterar preços e a tabela de compras); outro recebe o que os fornecedores escrevem. Uma linha por número (com DDD).");

            grid.Dock = DockStyle.Fill;
            // The grid keeps an empty new row at the bottom for adding numbers. Salvar skips that
            // row and the remove button ignores it.
            grid.AllowUserToAddRows = true;
            grid.AllowUserToDeleteRows = true;
            grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.EditMode = DataGridViewEditMode.EditOnEnter;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersHeight = Desenho.Dp(this, 60);
            Tela.EstilizarGrid(grid, true);
            grid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Nome", HeaderText = "Nome", FillWeight = 110f });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Numero", HeaderText = "WhatsApp (com DDD)", FillWeight = 105f });
            // One check-box column per Permissoes entry, named by its coluna key, which Carregar
            // and Salvar use to read and write the cells.
            foreach (var (coluna, titulo, dica) in Permissoes)
                grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = coluna, HeaderText = titulo, FillWeight = 62f, ToolTipText = dica });
            // Commits a permission click at once, so the cell's Value is already true or false
            // when Salvar reads it.
            grid.CurrentCellDirtyStateChanged += (s, e) => { if (grid.CurrentCell is DataGridViewCheckBoxCell) grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            // Linha nova vem com tudo marcado, menos os Fornecedores (para não dar "todas as permissões" por engano).
            grid.DefaultValuesNeeded += (s, e) =>
            {
                // DefaultValuesNeeded fills the new row as soon as the user starts editing it.
                foreach (var (coluna, titulo, dica) in Permissoes)
                    e.Row.Cells[coluna].Value = coluna != "Fornecedores";
            };

            Tela.EstilizarBotao(btRemover);
            btRemover.Size = new Size(Desenho.Dp(this, 150), Desenho.Dp(this, 34));
            btRemover.Location = new Point(0, Desenho.Dp(this, 8));
            // Remove a linha selecionada (a linha nova em branco não conta).
            btRemover.Click += (s, e) => { if (grid.CurrentRow is { IsNewRow: false } r) grid.Rows.Remove(r); };
            Panel barra = new() { Dock = DockStyle.Bottom, Height = Desenho.Dp(this, 48) };
            barra.Controls.Add(btRemover);

            // This page does not scroll as a whole; the grid fills the space and scrolls its own
            // rows. Fechar still adds the subtitle label above it, and the scroll extent it sets
            // is cleared on the next line.
            p.AutoScroll = false;
            p.Controls.Add(grid);
            p.Controls.Add(barra);
            Fechar(p, 0);
            p.AutoScrollMinSize = Size.Empty; // a página cabe: a grade divide o espaço e rola por dentro
        }

        void MontarPaginaSeguranca()
        {
            Panel p = NovaPagina("Segurança", "PIN para os comandos que mudam coisas, senha do robô e avisos de alteração.");

            // The PIN box is narrower than the two password boxes; all three share the field look.
            foreach (TextBox t in new[] { txPin, txSenha, txSenha2 })
            {
                t.Width = Desenho.Dp(this, t == txPin ? 90 : 140);
                t.BackColor = Tela.FundoCampo;
                t.ForeColor = Color.White;
                t.BorderStyle = BorderStyle.FixedSingle;
                t.Margin = new Padding(Desenho.Dp(this, 2), Desenho.Dp(this, 4), Desenho.Dp(this, 8), 0);
            }
            numPinMin.Width = Desenho.Dp(this, 60);
            numPinMin.BackColor = Tela.FundoCampo;
            numPinMin.ForeColor = Color.White;
            numPinMin.Margin = new Padding(Desenho.Dp(this, 2), Desenho.Dp(this, 4), Desenho.Dp(this, 8), 0);
            // The two status labels are filled in Carregar to show whether a PIN and a robot
            // password already exist.
            foreach (Label l in new[] { lbPin, lbSenha })
            { l.AutoSize = true; l.Margin = new Padding(Desenho.Dp(this, 4), Desenho.Dp(this, 7), Desenho.Dp(this, 20), 0); }
            foreach (CheckBox c in new[] { ckTirarPin, ckTirarSenha })
            { c.AutoSize = true; c.ForeColor = Color.Gainsboro; c.Margin = new Padding(Desenho.Dp(this, 4), Desenho.Dp(this, 6), Desenho.Dp(this, 20), 0); }

            dicas.SetToolTip(txPin, "Mudar preço, alterar a tabela de compras, lançar/apagar gasto, anotar compra/venda, gerar NF-e/boleto, executar tarefas, mandar oferta/recado e lançar/recusar TODOS os pedidos fora do prazo\npedem o PIN pelo WhatsApp. Acertou: o número fica liberado pelos minutos ao lado. Errou 3 vezes: o número fica 30 min bloqueado e o principal é avisado.\nDeixe vazio para manter o PIN atual.");
            dicas.SetToolTip(txSenha, "Com senha: o X do BrinoNor só esconde perto do relógio (o robô continua) e fechar de verdade pede esta senha;\nabrir esta tela também pede. Deixe vazio para manter a senha atual.");
            dicas.SetToolTip(ckManterLigado, "Abre o BrinoNor escondido quando o Windows entra e, se alguém fechar, reabre em até 5 minutos (Agendador de Tarefas).\nFechar com a senha do robô não reabre até alguém abrir o BrinoNor à mão.");

            // Design-unit heights sized for two rows in the first two groups and two check boxes
            // in the last.
            Empilhar(p,
                Grupo("PIN dos comandos que mudam coisas", 108,
                    Linha(Rotulo("Novo PIN (4 a 8 números):"), txPin, ckTirarPin, lbPin),
                    Linha(Rotulo("Depois de acertar, o número fica liberado por"), numPinMin, Rotulo("minutos"))),
                Grupo("Senha do robô (fechar o BrinoNor e abrir estas configurações)", 108,
                    Linha(Rotulo("Nova senha:"), txSenha, Rotulo("repetir:"), txSenha2),
                    Linha(ckTirarSenha, lbSenha)),
                Grupo("Avisos e robô sempre ligado", 100, ckAvisarAlt, ckManterLigado)
            );
        }

        void MontarPaginaMensagens()
        {
            Panel p = NovaPagina("Mensagens", "Escreva como você fala com seus clientes. Use os atalhos para a IA preencher a saudação (Bom dia / Boa tarde / Boa noite), o nome do cliente e a hora limite.");

            // Wraps a template box in a fixed-height group. Focusing the box records it in
            // tmUltimo, so the shortcut buttons know where to insert.
            GroupBox Caixa(string titulo, TextBox t)
            {
                t.Multiline = true;
                t.ScrollBars = ScrollBars.Vertical;
                t.BackColor = Tela.FundoCampo;
                t.ForeColor = Color.White;
                t.BorderStyle = BorderStyle.FixedSingle;
                t.Dock = DockStyle.Fill;
                // AcceptsReturn lets Enter add a line break in the template. The form's key
                // handler likewise leaves Escape to multi-line boxes.
                t.AcceptsReturn = true;
                t.GotFocus += (s, e) => tmUltimo = t;
                return new GroupBox { Text = titulo, Dock = DockStyle.Top, Height = Desenho.Dp(this, 110), ForeColor = Color.White, Padding = new Padding(Desenho.Dp(this, 10), Desenho.Dp(this, 6), Desenho.Dp(this, 10), Desenho.Dp(this, 8)), Controls = { t } };
            }

            FlowLayoutPanel atalhos = new() { Dock = DockStyle.Top, Height = Desenho.Dp(this, 40), FlowDirection = FlowDirection.LeftToRight };
            (string codigo, string o)[] insere = { ("{saudacao}", "Bom dia / Boa tarde / Boa noite"), ("{nome}", "apelido do cliente"), ("{prazo}", "hora limite do dia") };
            foreach ((string codigo, string o) in insere)
            {
                // TabStop false keeps the shortcuts out of the Tab order, so tabbing moves between
                // the text boxes.
                Button bt = new() { Text = codigo, Size = new Size(Desenho.Dp(this, 110), Desenho.Dp(this, 30)), TabStop = false, Margin = new Padding(0, 0, Desenho.Dp(this, 8), 0) };
                Tela.EstilizarBotao(bt, Tela.BotaoNeutro);
                dicas.SetToolTip(bt, "Insere " + codigo + " (" + o + ") onde está o cursor");
                // SelectedText replaces the current selection, or inserts at the caret when
                // nothing is selected, and focus then returns to the box. For example, with the
                // caret after "Olá ", clicking {nome} gives "Olá {nome}".
                bt.Click += (s, e) => { if (tmUltimo == null) return; tmUltimo.SelectedText = codigo; tmUltimo.Focus(); };
                atalhos.Controls.Add(bt);
            }
            tmUltimo = tmPedir;

            // The shortcut bar is passed first, so it sits above the four template boxes.
            Empilhar(p, atalhos,
                Caixa("Pedir o pedido", tmPedir),
                Caixa("Cobrar quem não enviou", tmCobrar),
                Caixa("Agradecer (vazio = usa \"Anotado ✅\")", tmAgradecer),
                Caixa("Responder \"oi\" de cliente (vazio = não responde)", tmSaudacao)
            );
        }

        // =================== Carregar / Salvar ===================

        void Carregar()
        {
            RodadaConfig c = g.Config;
            // "Modo da IA": "Só responsáveis" sempre vence (não lê os clientes); senão é a "IA completa"
            // quando o agente automático está ligado; senão "Só observa".
            rbSoResp.Checked = c.SoResponsaveis;
            rbCompleta.Checked = !c.SoResponsaveis && c.AgenteAuto; // "IA completa" lê os clientes (AgenteAuto)
            rbObserva.Checked = !c.SoResponsaveis && !c.AgenteAuto; // só lê e marca a situação
            ckIa.Checked = c.IaTexto;
            ckMidia.Checked = c.IaMidia;
            // Clamped to 0 to 180 before assigning, because NumericUpDown throws on a value
            // outside its range.
            numEspera.Value = Math.Clamp(c.EsperaPausa, 0, 180);
            ckObservar.Checked = c.SoObservar;
            ckModoTeste.Checked = c.ModoTeste;

            // Exactly one destination radio ends up checked. Venda wins, then the program's sheet,
            // and otherwise the Excel sheet.
            rbVenda.Checked = c.LancarComoVenda;
            rbPrograma.Checked = !c.LancarComoVenda && c.LancarNaPlanilhaDoPrograma;
            rbPlanilha.Checked = !c.LancarComoVenda && !c.LancarNaPlanilhaDoPrograma;
            ckAbaPorRota.Checked = c.AbaPorRota;
            // Set directly because rbVenda's CheckedChanged fires only on a change, and it does
            // not fire when the stored value matches the control's starting value.
            cbPintar.Enabled = numPintarColunas.Enabled = ckAbaPorRota.Enabled = !c.LancarComoVenda;
            // The stored index is clamped to the four items. The column-count visibility is then
            // set directly, for the same reason as the enable state above.
            cbPintar.SelectedIndex = Math.Clamp(c.PintarAoLancar, 0, 3);
            numPintarColunas.Value = Math.Clamp(c.PintarColunas, (int)numPintarColunas.Minimum, (int)numPintarColunas.Maximum);
            numPintarColunas.Visible = cbPintar.SelectedIndex == 3;
            ckAuto.Checked = c.Auto;
            ckAgradecer.Checked = c.AgradecerAuto;
            ckForaPrazo.Checked = c.ConfirmarForaDoPrazo;
            ckLimparPrazo.Checked = c.LimparNoPrazo;
            ckSemPedido.Checked = c.AvisarSemPedido;
            ckFornecedores.Checked = c.AvisarFornecedores;
            PreencherComprovantes();

            tbPedir.Text = c.HoraPedir;
            // RodadaGestor.HorasDe parses the stored cobrar text, and the result is rewritten as
            // hh:mm values joined by "; ", the form the field's hint shows.
            tbCobrar.Text = string.Join("; ", RodadaGestor.HorasDe(c.HoraCobrar).Select(h => h.ToString(@"hh\:mm")));
            tbLimite.Text = c.HoraLimite;
            for (int i = 0; i < 7; i++)
            {
                DataGridViewRow r = gridDias.Rows[i];
                // A day with no stored entry shows as active with empty fields, which is exactly
                // the state Salvar leaves out of the dictionary.
                c.Horarios.TryGetValue(i, out HorarioDia? h);
                r.Cells["Ativo"].Value = h?.Ativo ?? true;
                r.Cells["Pedir"].Value = h?.Pedir ?? "";
                r.Cells["Cobrar"].Value = h?.Cobrar ?? "";
                r.Cells["Limite"].Value = h?.Limite ?? "";
            }

            // Rows are cleared first, so a second load does not duplicate people. Each
            // PessoaResponsavel becomes one row with its seven permission flags.
            grid.Rows.Clear();
            foreach (PessoaResponsavel p in g.Pessoas())
            {
                int i = grid.Rows.Add();
                DataGridViewRow r = grid.Rows[i];
                r.Cells["Nome"].Value = p.Nome;
                r.Cells["Numero"].Value = p.Numero;
                r.Cells["Avisos"].Value = p.Avisos;
                r.Cells["Responde"].Value = p.Responde;
                r.Cells["Consultas"].Value = p.Consultas;
                r.Cells["Alterar"].Value = p.Alterar;
                r.Cells["Pedidos"].Value = p.Pedidos;
                r.Cells["Ofertas"].Value = p.Ofertas;
                r.Cells["Fornecedores"].Value = p.Fornecedores;
            }

            // Only whether a PIN or password exists is shown. The text boxes stay empty, and on
            // save empty means keep the current one.
            lbPin.Text = g.TemPin ? "✅ PIN definido" : "⚠️ Sem PIN";
            lbPin.ForeColor = g.TemPin ? Tela.ValorVerde : Tela.ValorAmarelo;
            lbSenha.Text = g.TemSenhaRobo ? "✅ Senha definida" : "⚠️ Sem senha";
            lbSenha.ForeColor = g.TemSenhaRobo ? Tela.ValorVerde : Tela.ValorAmarelo;
            numPinMin.Value = Math.Clamp(c.PinMinutos, 1, 240);
            ckAvisarAlt.Checked = c.AvisarAlteracoes;
            // Shows whether the keep-alive task is installed. The check below then overrides this
            // when the app-wide keep-open option already covers it.
            ckManterLigado.Checked = ManterLigado.Instalado;
            // Com a opção do app ligada, o BrinoNor já fica sempre aberto — a opção própria vira informação.
            if (SincronizadorApp.Estado.ManterAberto)
            {
                ckManterLigado.Checked = true;
                ckManterLigado.Enabled = false;
                dicas.SetToolTip(ckManterLigado, "Também está ligado pela opção \"Manter o BrinoNor sempre aberto\" em Configurações > Aplicativo. Para desligar, desmarque lá.");
            }

            // Templates load as stored; Salvar decides separately which of them may be saved
            // empty.
            tmPedir.Text = c.MsgPedir;
            tmCobrar.Text = c.MsgCobrar;
            tmAgradecer.Text = c.MsgAgradecer;
            tmSaudacao.Text = c.MsgSaudacao;
            // The webhook fields load last, and a fresh secret is generated if the stored one is
            // too short.
            CarregarWebhook();
        }

        /// <summary>
        /// Only a boxed true counts as checked. Null from an untouched cell, or any other value,
        /// reads as false.
        /// </summary>
        static bool Marcado(DataGridViewRow r, string col) => r.Cells[col].Value is true;

        void Salvar()
        {
            // EndEdit pushes a cell that is still being edited into its value; otherwise the last
            // typed number or time would not be read.
            grid.EndEdit();
            gridDias.EndEdit();
            // All validation errors are collected first and shown together. The config is not
            // touched until every check and confirmation below has passed.
            var erros = new List<string>();
            var pessoas = new List<PessoaResponsavel>();
            foreach (DataGridViewRow r in grid.Rows)
            {
                if (r.IsNewRow) continue;
                string nome = r.Cells["Nome"].Value?.ToString()?.Trim() ?? "";
                // Keeps only the digits, so "(11) 98765-4321" and "11 987654321" both become
                // "11987654321".
                string num = new((r.Cells["Numero"].Value?.ToString() ?? "").Where(char.IsDigit).ToArray());
                if (nome.Length == 0 && num.Length == 0) continue;          // linha em branco
                if (num.StartsWith("55") && num.Length >= 12) num = num[2..]; // aceita o número com 55 na frente
                // After the optional 55 is dropped, the number must have 10 or 11 digits.
                // "5511987654321" becomes "11987654321" and is accepted, while a 9-digit
                // "987654321" is reported under the person's name or, without a name, under the
                // raw typed number.
                if (num.Length is < 10 or > 11) { erros.Add("Responsáveis: \"" + (nome.Length > 0 ? nome : r.Cells["Numero"].Value) + "\": número inválido (use DDD + número)"); continue; }
                // Duplicates are detected on the last eight digits, so "11987654321" and
                // "1187654321" (with and without the extra 9) count as the same number. Only the
                // first row is kept and the others are reported.
                if (pessoas.Any(x => x.Numero[^8..] == num[^8..])) { erros.Add("Responsáveis: " + num + ": número repetido"); continue; }
                pessoas.Add(new PessoaResponsavel
                {
                    Nome = nome,
                    Numero = num,
                    Avisos = Marcado(r, "Avisos"),
                    Responde = Marcado(r, "Responde"),
                    Consultas = Marcado(r, "Consultas"),
                    Alterar = Marcado(r, "Alterar"),
                    Pedidos = Marcado(r, "Pedidos"),
                    Ofertas = Marcado(r, "Ofertas"),
                    Fornecedores = Marcado(r, "Fornecedores")
                });
            }

            // Each check returns null when invalid. The general pedir and prazo calls pass false,
            // while the per-day calls below pass true and may return an empty string, which the
            // loop treats as "use the general time".
            string? hp = HorasTexto.HoraValida(tbPedir.Text, false), lp = HorasTexto.HoraValida(tbLimite.Text, false), cb = HorasTexto.CobrarValido(tbCobrar.Text);
            if (hp == null) erros.Add("Horários: \"Pedir às\" geral inválido (use, por exemplo, 12:00)");
            if (lp == null) erros.Add("Horários: \"prazo\" geral inválido (use, por exemplo, 14:00)");
            if (cb == null) erros.Add("Horários: \"cobrar às\" geral inválido (use, por exemplo, 13:30; 14:15)");

            // Keyed by day index, 0 (Sunday) to 6. Days left out of the dictionary follow the
            // general schedule.
            var horarios = new Dictionary<int, HorarioDia>();
            for (int i = 0; i < 7; i++)
            {
                DataGridViewRow r = gridDias.Rows[i];
                string? hhp = HorasTexto.HoraValida(r.Cells["Pedir"].Value?.ToString(), true);
                string? hlp = HorasTexto.HoraValida(r.Cells["Limite"].Value?.ToString(), true);
                string? hcb = HorasTexto.CobrarValido(r.Cells["Cobrar"].Value?.ToString());
                if (hhp == null) erros.Add("Horários de " + NomesDias[i] + ": \"Pedir às\" inválido");
                if (hlp == null) erros.Add("Horários de " + NomesDias[i] + ": \"Prazo\" inválido");
                if (hcb == null) erros.Add("Horários de " + NomesDias[i] + ": \"Cobrar às\" inválido");
                // A day with any invalid field is reported and skipped, but the loop goes on so
                // that every day's errors are listed.
                if (hhp == null || hlp == null || hcb == null) continue;
                bool ativo = Marcado(r, "Ativo");
                if (ativo && hhp.Length == 0 && hlp.Length == 0 && hcb.Length == 0) continue; // igual ao geral: não grava
                // An inactive day is stored even with empty fields, so its Ativo=false flag is
                // kept.
                horarios[i] = new HorarioDia { Ativo = ativo, Pedir = hhp, Cobrar = hcb, Limite = hlp };
                // Each effective time falls back to the general one. Sunday with pedir "09:00" and
                // prazo "12:00" passes. A day with pedir "14:00" and an empty prazo that falls
                // back to a general "14:00" is reported, because equal does not count as before.
                string hpEf = hhp.Length > 0 ? hhp : hp ?? "", hlEf = hlp.Length > 0 ? hlp : lp ?? "";
                // The ordinal text comparison orders times written in the same HH:mm form; for
                // example, "09:00" sorts before "12:00" because '0' comes before '1'.
                if (ativo && hpEf.Length > 0 && hlEf.Length > 0 && string.Compare(hpEf, hlEf, StringComparison.Ordinal) >= 0)
                    erros.Add("Horários de " + NomesDias[i] + ": o horário de pedir (" + hpEf + ") tem que ser antes do prazo (" + hlEf + ")");
            }

            // Webhook problems join the same list, so one message box covers every page.
            erros.AddRange(ProblemasWebhook());

            // Only the first 12 errors are listed, so the box stays readable, and the form stays
            // open for corrections.
            if (erros.Count > 0)
            { MessageBox.Show(this, "Corrija antes de salvar:\n\n" + string.Join("\n", erros.Take(12)), "Configurações", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

            // Saving with people listed but none marked for Avisos needs an explicit Yes. An empty
            // list skips this question.
            if (pessoas.Count > 0 && !pessoas.Any(p => p.Avisos) &&
                MessageBox.Show(this, "Ninguém está marcado para receber as reclamações e avisos. " +
                    "As dúvidas dos clientes vão ficar só no log. Salvar assim mesmo?", "Responsáveis", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            // PIN e senha
            string pin = txPin.Text.Trim(), senha = txSenha.Text;
            // An empty PIN box keeps the current PIN, and ticking Tirar o PIN ignores whatever was
            // typed. Otherwise any message from ErroPin stops the save.
            if (!ckTirarPin.Checked && pin.Length > 0 && RodadaGestor.ErroPin(pin) is { Length: > 0 } errPin)
            { MessageBox.Show(this, errPin, "Segurança", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            // A new password must match its repetition and have at least 6 characters. These
            // checks are skipped when the password is being removed or left blank.
            if (!ckTirarSenha.Checked && senha.Length > 0)
            {
                if (senha != txSenha2.Text)
                { MessageBox.Show(this, "A senha e a repetição não são iguais.", "Segurança", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
                if (senha.Length < 6)
                { MessageBox.Show(this, "A senha do robô deve ter pelo menos 6 caracteres.", "Segurança", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            }
            // Removal asks only when there is something to remove, and No is the default button.
            if ((ckTirarPin.Checked && g.TemPin) || (ckTirarSenha.Checked && g.TemSenhaRobo))
            {
                if (MessageBox.Show(this, "Tirar " + (ckTirarPin.Checked && ckTirarSenha.Checked ? "o PIN e a senha"
                        : ckTirarPin.Checked ? "o PIN" : "a senha") + " deixa o robô menos protegido. Confirma?", "Segurança", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            }
            // Asked only when switching into direct-sale mode, not on every save while that mode
            // is already on.
            if (rbVenda.Checked && !g.Config.LancarComoVenda &&
                MessageBox.Show(this, "A partir de agora os pedidos do WhatsApp viram VENDA no sistema na hora, sem passar pela planilha.\n\nConfirma?",
                    "Lançar como venda", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            // From here the shared config object is changed in place; SalvarConfig below writes it
            // out.
            RodadaConfig cx = g.Config;
            // Webhook: vê antes de gravar se precisa ligar/desligar o receptor.
            bool mudouWebhook = WebhookMudou(cx);
            // WebhookMudou must run before this line. Afterwards the config already equals the
            // form, and the comparison would always report no change.
            GravarWebhook(cx);
            cx.Pessoas = pessoas;
            // The principal is the first person marked for Avisos, or else the first person. For
            // rows A (no Avisos), B (Avisos) and C, the principal is B and the others become "A;
            // C" by number. With no people, both strings are empty.
            PessoaResponsavel? principal = pessoas.FirstOrDefault(p => p.Avisos) ?? pessoas.FirstOrDefault();
            cx.NumeroResponsavel = principal?.Numero ?? "";
            cx.OutrosResponsaveis = string.Join("; ", pessoas.Where(p => p != principal).Select(p => p.Numero));
            // Choosing Só responsáveis stores AgenteAuto as false, and Só observa stores both as
            // false. This is exactly how Carregar maps them back to the three radios.
            cx.SoResponsaveis = rbSoResp.Checked;
            cx.AgenteAuto = rbCompleta.Checked;
            cx.IaTexto = ckIa.Checked;
            cx.IaMidia = ckMidia.Checked;
            cx.EsperaPausa = (int)numEspera.Value;
            cx.LancarComoVenda = rbVenda.Checked;
            cx.LancarNaPlanilhaDoPrograma = rbPrograma.Checked;
            cx.AbaPorRota = ckAbaPorRota.Checked;
            // Math.Max turns a -1 from an empty selection into 0, the whole-row option.
            cx.PintarAoLancar = Math.Max(0, cbPintar.SelectedIndex);
            cx.PintarColunas = (int)numPintarColunas.Value;
            cx.Auto = ckAuto.Checked;
            cx.AgradecerAuto = ckAgradecer.Checked;
            cx.ConfirmarForaDoPrazo = ckForaPrazo.Checked;
            cx.LimparNoPrazo = ckLimparPrazo.Checked;
            cx.AvisarSemPedido = ckSemPedido.Checked;
            cx.AvisarFornecedores = ckFornecedores.Checked;
            cx.ComprovantesPara = ValorComprovantes();
            // hp and lp cannot be null here, because a null value added an error and returned
            // above.
            cx.HoraPedir = hp!;
            cx.HoraLimite = lp!;
            // An empty cobrar list keeps the stored cobrar times instead of clearing them.
            cx.HoraCobrar = cb!.Length > 0 ? cb : cx.HoraCobrar;
            cx.Horarios = horarios;
            // Empty pedir or cobrar texts keep the previous templates. The agradecer and saudação
            // texts may be saved empty, which their box titles describe as using the default
            // thanks and not replying.
            cx.MsgPedir = tmPedir.Text.Trim().Length > 0 ? tmPedir.Text.Trim() : cx.MsgPedir;
            cx.MsgCobrar = tmCobrar.Text.Trim().Length > 0 ? tmCobrar.Text.Trim() : cx.MsgCobrar;
            cx.MsgAgradecer = tmAgradecer.Text.Trim();
            cx.MsgSaudacao = tmSaudacao.Text.Trim();
            // Setting the PIN can still return a message. In that case the form stays open and
            // SalvarConfig below is not reached.
            if (ckTirarPin.Checked) g.DefinirPin("");
            else if (pin.Length > 0) { string? msg = g.DefinirPin(pin); if (msg is { Length: > 0 }) { MessageBox.Show(this, msg, "Segurança", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; } }
            if (ckTirarSenha.Checked) g.DefinirSenhaRobo("");
            else if (senha.Length > 0) g.DefinirSenhaRobo(senha);
            cx.PinMinutos = (int)numPinMin.Value;
            cx.AvisarAlteracoes = ckAvisarAlt.Checked;

            // Writes the config. The webhook receiver is then reapplied only when its settings
            // changed, or when it should be listening but is not.
            g.SalvarConfig();
            if (mudouWebhook) g.AplicarWebhook(); // liga/desliga o receptor
            // The two test flags are set on the gestor rather than in the fields copied above, and
            // are assigned only when they differ.
            if (g.SoObservar != ckObservar.Checked) g.SoObservar = ckObservar.Checked;
            if (g.PerguntarComVenda != ckModoTeste.Checked) g.PerguntarComVenda = ckModoTeste.Checked;
            // The keep-alive task is installed or removed only when the box differs from what is
            // installed. A failure message is shown, but the save still completes.
            if (ckManterLigado.Checked != ManterLigado.Instalado)
            {
                // Com a opção do app ligada, desmarcar aqui não apaga a tarefa.
                if (ckManterLigado.Checked || !SincronizadorApp.Estado.ManterAberto)
                {
                    string msgMl = ckManterLigado.Checked ? ManterLigado.Instalar() : ManterLigado.Remover();
                    if (msgMl.Length > 0) MessageBox.Show(this, msgMl, "Manter o robô ligado", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            // The gestor is notified after everything is written, and DialogResult OK tells the
            // caller that the settings were saved.
            g.AvisarMudanca();
            DialogResult = DialogResult.OK;
            Close();
        }

        // =================================================================
        // Página "Webhook" — o Whapi avisa na hora que chega mensagem (um POST na porta
        // do receptor deste PC), que fica exposta à internet pelo Tailscale Funnel (HTTPS).
        // A URL colada no Whapi termina com um segredo; quem não souber recebe 404.
        // =================================================================

        void MontarPaginaWebhook()
        {
            // Kept in a field so the status timer can skip refreshes while this page is hidden.
            paginaWebhook = NovaPagina("Webhook",
                "Em vez de perguntar ao Whapi a cada poucos segundos, o Whapi avisa na hora que chegou mensagem e o programa lê na mesma hora. " +
                "O aviso entra neste PC pela internet através do Tailscale Funnel (HTTPS, grátis). Siga os 3 passos abaixo.");

            numPorta.BackColor = Tela.FundoCampo; numPorta.ForeColor = Color.White;
            numPorta.Width = Desenho.Dp(this, 80);
            numPorta.Margin = new Padding(Desenho.Dp(this, 2), Desenho.Dp(this, 4), Desenho.Dp(this, 10), 0);
            dicas.SetToolTip(numPorta, "Porta deste PC em que o BrinoNor escuta (só no próprio PC, 127.0.0.1). O comando do Funnel aponta para ela.\n" +
                "Só mude se outro programa já usa a 8787.");

            // The address, URL and step boxes share the field look; the URL and step boxes are
            // read-only, so they are only copied from.
            foreach (TextBox? t in new[] { tbEndereco, tbUrl, tbPasso })
            { t.BackColor = Tela.FundoCampo; t.ForeColor = Color.White; t.BorderStyle = BorderStyle.FixedSingle; }
            tbEndereco.Width = Desenho.Dp(this, 470);
            tbEndereco.PlaceholderText = "https://nome-do-pc.nome-da-rede.ts.net";
            tbEndereco.Margin = new Padding(Desenho.Dp(this, 2), Desenho.Dp(this, 4), Desenho.Dp(this, 10), 0);
            dicas.SetToolTip(tbEndereco, "O endereço que o Tailscale mostra em \"tailscale funnel status\" (termina em .ts.net).");
            tbUrl.Width = Desenho.Dp(this, 560);
            tbUrl.Margin = new Padding(Desenho.Dp(this, 2), Desenho.Dp(this, 4), Desenho.Dp(this, 10), 0);
            dicas.SetToolTip(tbUrl, "Esta é a URL que você cola no Whapi. O final é um segredo: quem não souber recebe \"não encontrado\".");
            lbWebhook.Size = new Size(Desenho.Dp(this, 760), Desenho.Dp(this, 24));
            lbWebhook.Margin = new Padding(Desenho.Dp(this, 4), Desenho.Dp(this, 6), 0, 0);
            lbTesteWh.Size = new Size(Desenho.Dp(this, 760), Desenho.Dp(this, 40));
            lbTesteWh.Margin = new Padding(Desenho.Dp(this, 4), Desenho.Dp(this, 6), 0, 0);

            Button Botao(string texto, int largura)
            {
                Button bt = new() { Text = texto, Height = Desenho.Dp(this, 32), Width = Desenho.Dp(this, largura), Margin = new Padding(Desenho.Dp(this, 2), Desenho.Dp(this, 4), Desenho.Dp(this, 8), 0) };
                Tela.EstilizarBotao(bt);
                return bt;
            }
            Button btCopiar = Botao("Copiar URL", 110), btNovo = Botao("Gerar novo segredo", 170);
            Button btLocal = Botao("Testar neste PC", 150), btPublico = Botao("Testar pelo endereço público", 230);
            Button btGravar = Botao("Salvar e ligar agora", 190); Tela.EstilizarBotao(btGravar, Tela.Verde);

            // Clipboard errors are caught and reported in the test label instead of raising. An
            // empty address means no URL can be built yet.
            btCopiar.Click += (s, e) =>
            {
                string url = UrlWebhook();
                if (url.Length == 0) { MostrarTesteWh("Preencha o endereço do Funnel para montar a URL.", Tela.ValorAmarelo); return; }
                try { Clipboard.SetText(url); MostrarTesteWh("URL copiada. Cole no Whapi (passo 3).", Tela.ValorVerde); }
                catch { MostrarTesteWh("Não consegui copiar; selecione a URL e use Ctrl+C.", Tela.ValorAmarelo); }
            };
            btNovo.Click += (s, e) =>
            {
                if (MessageBox.Show(this, "Gerar um segredo novo faz o endereço atual parar de funcionar: depois de salvar, cole a URL nova no Whapi.\n\nContinuar?",
                        "Webhook", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
                // The new secret changes the URL and steps on screen at once. It reaches the
                // config only when one of the save buttons runs.
                segredoWebhook = WebhookWhapi.NovoSegredo();
                AtualizarUrlWebhook();
                MostrarTesteWh("Segredo novo gerado. Clique em \"Salvar e ligar agora\" e cole a URL nova no Whapi.", Tela.ValorAmarelo);
            };
            btLocal.Click += async (s, e) => await TestarWebhook($"http://127.0.0.1:{(int)numPorta.Value}/whapi/{segredoWebhook}/ping", "neste PC");
            btPublico.Click += async (s, e) =>
            {
                string url = UrlWebhook();
                if (url.Length == 0) { MostrarTesteWh("Preencha o endereço do Funnel primeiro.", Tela.ValorAmarelo); return; }
                // The public test appends "/ping" to the full URL, so it goes through the Funnel
                // address and the secret together.
                await TestarWebhook(url + "/ping", "pelo endereço público");
            };
            btGravar.Click += (s, e) =>
            {
                grid.EndEdit();
                // Validates only the webhook fields, leaving the rest of the form's checks for
                // Salvar.
                var problemas = ProblemasWebhook();
                if (problemas.Count > 0)
                { MostrarTesteWh(string.Join("\n", problemas), Tela.ValorVermelho); return; }
                // Só o webhook é gravado aqui; as outras configurações desta tela esperam o Salvar.
                GravarWebhook(g.Config);
                g.SalvarConfig();
                g.AplicarWebhook();
                AtualizarStatusWebhook();
                // Reports the receiver's error if it has one, or otherwise whether it is now on or
                // off.
                MostrarTesteWh(g.EstadoWebhook.Erro.Length > 0 ? g.EstadoWebhook.Erro
                    : ckWebhook.Checked ? "Receptor ligado. Agora faça os passos 2 e 3, depois use os testes." : "Receptor desligado.",
                    g.EstadoWebhook.Erro.Length > 0 ? Tela.ValorVermelho : Tela.ValorVerde);
            };
            // Changing the address rebuilds both the URL and the steps. Changing the port rebuilds
            // only the steps, because the URL is built from the address and the secret alone.
            tbEndereco.TextChanged += (s, e) => AtualizarUrlWebhook();
            numPorta.ValueChanged += (s, e) => AtualizarPassoWebhook();

            tbPasso.Dock = DockStyle.Fill;
            tbPasso.Font = new Font("Consolas", 9.5f);
            GroupBox passo = new() { Text = "Passo a passo (pode copiar daqui)", Dock = DockStyle.Top, Height = Desenho.Dp(this, 300), ForeColor = Color.White, Padding = new Padding(Desenho.Dp(this, 10), Desenho.Dp(this, 6), Desenho.Dp(this, 10), Desenho.Dp(this, 8)) };
            passo.Controls.Add(tbPasso);

            Empilhar(paginaWebhook,
                Grupo("1 · Receptor neste PC", 128, ckWebhook,
                    Linha(Rotulo("Porta:"), numPorta, btGravar), lbWebhook),
                Grupo("2 · Endereço público (Tailscale Funnel) e URL para o Whapi", 186,
                    Linha(Rotulo("Endereço do Funnel:"), tbEndereco),
                    Linha(Rotulo("URL para colar no Whapi:"), tbUrl, btCopiar),
                    Linha(btNovo, btLocal, btPublico),
                    lbTesteWh),
                passo);

            // The refresh is skipped while another page is shown. The timer is disposed when the
            // form closes, so no tick runs against disposed labels.
            tmWebhook.Tick += (s, e) => { if (paginaWebhook != null && paginaWebhook.Visible) AtualizarStatusWebhook(); };
            tmWebhook.Start();
            FormClosed += (s, e) => tmWebhook.Dispose();
        }

        void CarregarWebhook()
        {
            RodadaConfig c = g.Config;
            ckWebhook.Checked = c.WebhookLigado;
            // Clamped into 1024 to 65535 before assigning, because NumericUpDown throws on an
            // out-of-range value.
            numPorta.Value = Math.Clamp(c.WebhookPorta, (int)numPorta.Minimum, (int)numPorta.Maximum);
            tbEndereco.Text = c.WebhookEndereco;
            // A stored secret shorter than 16 characters is replaced by a fresh one in the form,
            // and that new secret is saved only on a later save.
            segredoWebhook = c.WebhookSegredo.Length >= 16 ? c.WebhookSegredo : WebhookWhapi.NovoSegredo();
            AtualizarUrlWebhook();
            AtualizarStatusWebhook();
        }

        /// <summary>O endereço público sai do "tailscale funnel status" e é a base da URL que vai no Whapi.</summary>
        internal static string NormalizarEndereco(string texto)
        {
            string t = (texto ?? "").Trim().TrimEnd('/');
            if (t.Length == 0) return "";
            if (!t.Contains("://")) t = "https://" + t; // o funnel é sempre HTTPS
            return t;
        }

        string UrlWebhook() => RodadaGestor.UrlDoWebhook(NormalizarEndereco(tbEndereco.Text), segredoWebhook);

        void AtualizarUrlWebhook()
        {
            // The URL box and the step text are rebuilt together, so the step text always quotes
            // the current setup.
            tbUrl.Text = UrlWebhook();
            AtualizarPassoWebhook();
        }

        void AtualizarPassoWebhook()
        {
            int porta = (int)numPorta.Value;
            // The port is inserted into the listen address and into both Funnel commands. With
            // 8787, they read "tailscale funnel --bg 8787" and "tailscale funnel --bg 8787 off".
            tbPasso.Text =
                "PASSO 1 — receptor neste PC\r\n" +
                "  Marque \"Ligar o receptor\" e clique em \"Salvar e ligar agora\". Ele só escuta neste PC (127.0.0.1:" + porta + ").\r\n" +
                "\r\n" +
                "PASSO 2 — Tailscale Funnel (deixa o Whapi chegar até este PC)\r\n" +
                "  a) Tailscale instalado e logado neste PC (tailscale.com/download).\r\n" +
                "  b) Abra o Prompt de Comando e rode:\r\n" +
                "         tailscale funnel --bg " + porta + "\r\n" +
                "     Na primeira vez ele mostra um link para liberar o Funnel/HTTPS na sua conta: clique, aprove e rode o comando de novo.\r\n" +
                "  c) Para ver o endereço:   tailscale funnel status      (algo como https://nome-do-pc.nome-da-rede.ts.net)\r\n" +
                "     Cole esse endereço no campo \"Endereço do Funnel\" acima. A URL do Whapi aparece pronta logo abaixo.\r\n" +
                "  d) Para desligar:   tailscale funnel --bg " + porta + " off\r\n" +
                "\r\n" +
                "PASSO 3 — Whapi (painel do canal → Configurações → Webhooks)\r\n" +
                "  URL:      a URL acima (termina com /whapi/ e o segredo)\r\n" +
                "  Modo:     Body\r\n" +
                "  Eventos:  Messages → POST   (deixe Statuses, Presences e Chats desligados: só geram barulho)\r\n" +
                "  Se o Whapi oferecer \"Persist\" (tentar de novo quando o PC estiver desligado), pode ligar.\r\n" +
                "  Clique em \"Check webhook\": deve dar certo. Mande uma mensagem de teste e veja o contador aqui subir.\r\n" +
                "\r\n" +
                "Segurança: o endereço só funciona com o segredo no final; o conteúdo do aviso nunca é usado como ordem, só serve para o\r\n" +
                "programa ler as mensagens pela API do Whapi na hora. Se o webhook ficar 5 min sem avisar, o programa volta a consultar o Whapi a cada 10 s, e volta para o webhook no primeiro aviso.";
        }

        void AtualizarStatusWebhook()
        {
            WebhookEstado est = g.EstadoWebhook;
            // An error takes priority over everything else, then the stopped state; only a
            // listening receiver gets the green line with counters.
            if (est.Erro.Length > 0) { lbWebhook.ForeColor = Tela.ValorVermelho; lbWebhook.Text = "▲ " + est.Erro; return; }
            if (!est.Ouvindo) { lbWebhook.ForeColor = Color.Silver; lbWebhook.Text = "○ Receptor desligado."; return; }
            lbWebhook.ForeColor = Tela.ValorVerde;
            // A default UltimoAviso means no notice has arrived yet. The refused count is appended
            // only when it is above zero.
            lbWebhook.Text = $"● Ouvindo na porta {est.Porta}" +
                (est.UltimoAviso == default ? " · nenhum aviso do Whapi ainda" : $" · último aviso às {est.UltimoAviso:HH:mm:ss} · {est.Avisos} aviso(s) de mensagem") +
                (est.Recusados > 0 ? $" · {est.Recusados} pedido(s) recusado(s) (segredo errado)" : "");
        }

        void MostrarTesteWh(string texto, Color cor) { lbTesteWh.ForeColor = cor; lbTesteWh.Text = texto; }

        /// <summary>Chama o receptor como o Whapi chamaria e mostra o resultado.</summary>
        async Task TestarWebhook(string url, string onde)
        {
            // Shows a neutral "testing" text first, because the request below may take up to the
            // client's 10 second timeout.
            MostrarTesteWh("Testando " + onde + "...", Color.Silver);
            try
            {
                using HttpResponseMessage resp = await HttpTeste.GetAsync(url);
                string corpo = await resp.Content.ReadAsStringAsync();
                // Success requires both a 2xx status and a body that contains "BrinoNor". Any other
                // server that answers 200 on that address does not count as the receiver.
                if (resp.IsSuccessStatusCode && corpo.Contains("BrinoNor"))
                    MostrarTesteWh("✅ Funcionou " + onde + ": o receptor respondeu.", Tela.ValorVerde);
                else if (resp.StatusCode == System.Net.HttpStatusCode.NotFound)
                    MostrarTesteWh("Respondeu \"não encontrado\" " + onde + ": o segredo (ou a porta) não bate com o que o receptor está usando. " +
                        "Clique em \"Salvar e ligar agora\" e teste de novo.", Tela.ValorAmarelo);
                else MostrarTesteWh($"Respondeu {(int)resp.StatusCode} {onde}. Confira o endereço e se o comando do Funnel (passo 2) está rodando.", Tela.ValorAmarelo);
            }
            catch (Exception ex)
            {
                // Timeouts, refused connections and name errors all land here, with the exception
                // message followed by hints about the receiver and the Funnel.
                MostrarTesteWh($"Não consegui falar {onde}: {ex.Message}\nO receptor está ligado e salvo? O comando do Funnel está rodando?", Tela.ValorVermelho);
            }
        }

        /// <summary>Erros do formulário de Webhook (o endereço tem que ser https, a porta uma porta válida).
        /// Lista vazia = dá para gravar. Usado pelo Salvar e pelo "Salvar e ligar agora".</summary>
        List<string> ProblemasWebhook()
        {
            var erros = new List<string>();
            string endereco = NormalizarEndereco(tbEndereco.Text);
            if (endereco.Length > 0 && !endereco.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                erros.Add("Webhook: o endereço do Funnel deve começar com https://");
            if (endereco.Length > 0 && !Uri.TryCreate(endereco, UriKind.Absolute, out _))
                erros.Add("Webhook: o endereço do Funnel não parece um endereço válido");
            // The port is checked only when the receiver is switched on.
            if (ckWebhook.Checked && !WebhookWhapi.PortaValida((int)numPorta.Value))
                erros.Add("Webhook: porta inválida (use de 1024 a 65535)");
            return erros;
        }

        /// <summary>Copia o estado do formulário de Webhook para a configuração (o Salvar grava depois).</summary>
        void GravarWebhook(RodadaConfig c)
        {
            // Only copies the values into the object; nothing is persisted until the caller runs
            // SalvarConfig.
            c.WebhookLigado = ckWebhook.Checked;
            c.WebhookPorta = (int)numPorta.Value;
            c.WebhookSegredo = segredoWebhook;
            c.WebhookEndereco = NormalizarEndereco(tbEndereco.Text);
        }

        /// <summary>
        /// True when the on/off state, port or secret differ from the config, or when the receiver
        /// should be listening but is not. A save therefore also restarts a receiver that stopped.
        /// </summary>
        bool WebhookMudou(RodadaConfig c) => c.WebhookLigado != ckWebhook.Checked || c.WebhookPorta != (int)numPorta.Value ||
            c.WebhookSegredo != segredoWebhook || (ckWebhook.Checked && !g.EstadoWebhook.Ouvindo);
    }
}
