/*
 * Hosts tool screens inside the right-hand panel, driven by the buttons of the left-hand menu.
 * Each menu click builds a new Form and hands it, with its button, to Abrir. Abrir asks before
 * leaving a screen with unsaved work, embeds the new screen as a child control, docks or centres
 * it, disposes the previous screen and highlights the button. TelaAtual and BotaoAtual carry the
 * open screen and the highlighted button from one call to the next. Centralizar runs again on
 * every resize of the panel.
 */
using BrinoNor.Ferramentas.Nfe;
using BrinoNor.Nfe;
using BrinoNor.Tarefas;

namespace BrinoNor.Gastos
{
    public partial class Ferramentas : Form, ITelaResponsiva, ITelaComPendencias
    {
        /// <summary>
        /// Embedded screen now on show; null until the first Abrir. TemPendencias reads it, so the
        /// host reports the pending state of its child.
        /// </summary>
        private Form? TelaAtual;
        /// <summary>
        /// Button drawn as selected; MarcarBotao restores its normal look before it highlights
        /// another.
        /// </summary>
        private Button? BotaoAtual;

        /// <summary>Há um lançamento em curso na tela aberta agora.</summary>
        public bool TemPendencias => (TelaAtual as ITelaComPendencias)?.TemPendencias == true;

        public Ferramentas()
        {
            InitializeComponent();

            // Keeps the Fill panel at the front of the z-order, so docking lays it out last and it
            // takes only the space the left menu leaves.
            PanelFormularios.BringToFront();

            //no maximizar da janela a tela que cabe dentro precisa acompanhar, senao a tela aberta fica deslocada de lado
            PanelFormularios.Resize += (s, e) => Centralizar();

            // Must come after InitializeComponent, because it places the new controls from the
            // positions of the designer buttons.
            AdicionarSecaoAutomacao();

            //icones das secoes, grupos e botoes do menu lateral
            IconesMenu.NaSecao(LbSecaoGastos, "sec_gastos", 18);
            IconesMenu.NoBotao(BtGastosLancar, "gasto_lancar", 20);
            IconesMenu.NoBotao(BtGastosRelatorio, "gasto_relatorio", 20);
            IconesMenu.NaSecao(LbSecaoVeiculos, "sec_veiculos", 18);
            IconesMenu.NoBotao(BtVeicLancar, "veic_lancar", 20);
            IconesMenu.NoBotao(BtVeicRelatorio, "veic_relatorio", 20);
            IconesMenu.NoBotao(BtVeiculos, "veiculos", 20);
            IconesMenu.NoBotao(BtTiposGasto, "tipos_gasto", 20);
            IconesMenu.NoBotao(BtLocais, "locais", 20);
            IconesMenu.NaSecao(LbSecaoCaixas, "sec_caixas", 18);
            IconesMenu.NoBotao(BtCaixasRelatorios, "caixas_relatorios", 20);
            IconesMenu.NoBotao(BtCaixasGrafico, "caixas_grafico", 20);
            IconesMenu.NoBotao(BtCaixasScanner, "caixas_scanner", 20);
            IconesMenu.NoBotao(BtCaixasCadastro, "caixas_cadastro", 20);
            IconesMenu.NaSecao(LbSecaoNfe, "nfe", 18);
            IconesMenu.NoBotao(BtNfeXml, "nfe_xml", 20);
            IconesMenu.NoBotao(BtNfeFerramentas, "nfe_ferramentas", 20);
        }

        /// <summary>
        /// AutoScrollMargin adds 8 pixels below the lowest control, so the last button of the added
        /// section does not sit flush against the bottom when scrolled.
        /// </summary>
        private void Ferramentas_Load(object sender, EventArgs e)
        {
            //mantem o menu com o mesmo espacamento na barra de rolagem
            PanelMenu.AutoScrollMargin = new(0, 8);
        }

        /// <summary>
        /// The caller has already constructed tela. This method either shows it or disposes it; it
        /// never leaves it orphaned.
        /// </summary>
        private void Abrir(Form tela, Button? botao)
        {
            // Only screens that implement ITelaComPendencias can block a switch; any other screen
            // is replaced without asking.
            if ((TelaAtual as ITelaComPendencias)?.TemPendencias == true)
            {
                DialogResult sair = MessageBox.Show(
                    "Há alterações que ainda não foram salvas nesta tela.\n\nSair mesmo assim?", "CalteNia avisa",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (sair != DialogResult.Yes)
                {
                    // The refused screen was never shown, so it is released here. TelaAtual and
                    // the highlighted button stay untouched.
                    tela.Dispose();
                    return;
                }
            }

            // Holds the old screen so it is disposed only after the new one is in place.
            Form? antiga = TelaAtual;
            PanelFormularios.SuspendLayout();
            // Clearing removes the old screen without disposing it. On the first call it also
            // removes the LbVazio placeholder, which is never added back.
            PanelFormularios.Controls.Clear();

            // A Form must stop being top-level before it can be added to another control's
            // Controls collection.
            tela.TopLevel = false;
            tela.FormBorderStyle = FormBorderStyle.None;

            //telas responsivas enchem o painel inteiro
            if (tela is ITelaResponsiva)
            {
                // Non-responsive screens keep their designed size and are positioned by
                // Centralizar instead.
                tela.Dock = DockStyle.Fill;
            }

            PanelFormularios.Controls.Add(tela);
            tela.Show();

            // Assigned before Centralizar, which positions whatever TelaAtual holds.
            TelaAtual = tela;
            Centralizar();
            PanelFormularios.ResumeLayout();

            antiga?.Dispose();
            MarcarBotao(botao);

            // Gives the new screen keyboard focus; otherwise focus stays on the clicked menu
            // button.
            tela.Focus();
        }

        /// <summary>
        /// De tamanho fixo, a tela aberta fica no meio da area disponivel - ao maximizar a janela ela nao
        /// pode ficar para o lado. Telas responsivas (que ocupam o painel inteiro) nao entram aqui.
        /// </summary>
        private void Centralizar()
        {
            // Screens docked to Fill already cover the panel, so moving them would do nothing
            // useful.
            if (TelaAtual == null || TelaAtual.Dock == DockStyle.Fill) return;

            // Example: a panel of 888x672 and a screen of 600x400 give (144, 136). A screen 1000
            // wide gives -56, clamped to 0 so its left edge stays visible.
            TelaAtual.Location = new(
                Math.Max(0, (PanelFormularios.ClientSize.Width - TelaAtual.Width) / 2),
                Math.Max(0, (PanelFormularios.ClientSize.Height - TelaAtual.Height) / 2));
        }

        /// <summary>
        /// Passing null only clears the previous highlight.
        /// </summary>
        private void MarcarBotao(Button? botao)
        {
            if (BotaoAtual != null)
            {
                BotaoAtual.BackColor = Tela.FundoPainel;
                BotaoAtual.ForeColor = Color.Gainsboro;
                // Builds a new Font from the current one, since Font.Style cannot be changed in
                // place.
                BotaoAtual.Font = new(BotaoAtual.Font, FontStyle.Regular);
                BotaoAtual.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            }

            BotaoAtual = botao;
            if (botao == null) return;

            botao.BackColor = Tela.Azul;
            botao.ForeColor = Color.White;
            botao.Font = new(botao.Font, FontStyle.Bold);
            // Hover colour matches the highlight, so the selected button does not change colour
            // under the mouse.
            botao.FlatAppearance.MouseOverBackColor = Tela.Azul;
        }

        private void InserirGastosStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(new Gastos(), BtGastosLancar);
        }

        private void RelatorioGastosToolStripMenuItem1_Click(object? sender, EventArgs e)
        {
            Abrir(new RelatorioGastos(), BtGastosRelatorio);
        }

        private void INSERIRGASTOSVEICULOSToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(new Veiculos.InserirGastos(), BtVeicLancar);
        }

        private void RELATORIOSToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(new Veiculos.Relatorios(), BtVeicRelatorio);
        }

        private void CadastrarVeiculosToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(new ListVeiculos(), BtVeiculos);
        }

        private void CADASTRARTIPOGASTOSToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(new Veiculos.TiposDeGastos(), BtTiposGasto);
        }

        private void CADASTROLOCAISToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(new Veiculos.LocaisGastos(), BtLocais);
        }

        private void RelatoriosCliente_Click(object? sender, EventArgs e)
        {
            // Unlike the other screens, this one receives the host panel itself.
            Abrir(new ControleCaixas.RelatoriosCliente(PanelFormularios), BtCaixasRelatorios);
        }

        private void Scanner_Click(object? sender, EventArgs e)
        {
            Abrir(new ControleCaixas.OpcaoCodigosQr(), BtCaixasScanner);
        }

        private void CadastroCaixasToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(new ControleCaixas.CadastrarCaixa(), BtCaixasCadastro);
        }

        private void GRAFICODEPERCASToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(new ControleCaixas.Grafico(), BtCaixasGrafico);
        }

        private void ConsultarXmlToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(new ConsultarXml(), BtNfeXml);
        }

        private void OutrasFerramentasToolStripMenuItem_Click(object? sender, EventArgs e)
        {
            Abrir(new BrinoNor.Ferramentas.Nfe.FerramentasNfe(), BtNfeFerramentas);
        }

        //secao "AUTOMAÇÃO" no final do menu, abaixo de NF-e, com "Tarefas" e "Pedidos automáticos"
        private void AdicionarSecaoAutomacao()
        {
            // Spacing is copied from the designer layout: 564 - 520 = 44 from a last button to the
            // next section label, and 594 - 564 = 30 from a label to its first button.
            int alturaSecao = LbSecaoNfe.Top - BtCaixasCadastro.Top;
            int alturaBotao = BtNfeXml.Top - LbSecaoNfe.Top;

            // Top = 630 + 44 = 674, below the designer height of 672 for the menu; AutoScroll lets
            // the user reach it.
            Label lbSecao = new()
            {
                Text = "       AUTOMAÇÃO",
                Font = LbSecaoNfe.Font,
                ForeColor = LbSecaoNfe.ForeColor,
                TextAlign = ContentAlignment.MiddleLeft,
                Location = new(LbSecaoNfe.Left, BtNfeFerramentas.Top + alturaSecao),
                Size = LbSecaoNfe.Size
            };

            // Top = 674 + 30 = 704.
            Button btTarefas = new()
            {
                Text = "Tarefas",
                BackColor = BtNfeFerramentas.BackColor,
                Cursor = Cursors.Hand,
                FlatStyle = FlatStyle.Flat,
                Font = BtNfeFerramentas.Font,
                ForeColor = BtNfeFerramentas.ForeColor,
                Padding = BtNfeFerramentas.Padding,
                TextAlign = ContentAlignment.MiddleLeft,
                UseVisualStyleBackColor = false,
                Location = new(BtNfeFerramentas.Left, lbSecao.Top + alturaBotao),
                Size = BtNfeFerramentas.Size
            };
            btTarefas.FlatAppearance.BorderSize = 0;
            btTarefas.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            // The lambda captures btTarefas, so Abrir highlights this button, as the designer
            // handlers do with their own buttons.
            btTarefas.Click += (s, e) => Abrir(new TelaTarefas(), btTarefas);

            // Top = 704 + (630 - 594) = 740, the same 36-pixel step used between the designer
            // buttons.
            Button btPedidosAuto = new()
            {
                Text = "Pedidos automáticos",
                BackColor = BtNfeFerramentas.BackColor,
                Cursor = Cursors.Hand,
                FlatStyle = FlatStyle.Flat,
                Font = BtNfeFerramentas.Font,
                ForeColor = BtNfeFerramentas.ForeColor,
                Padding = BtNfeFerramentas.Padding,
                TextAlign = ContentAlignment.MiddleLeft,
                UseVisualStyleBackColor = false,
                Location = new(BtNfeFerramentas.Left, btTarefas.Top + (BtNfeFerramentas.Top - BtNfeXml.Top)),
                Size = BtNfeFerramentas.Size
            };
            btPedidosAuto.FlatAppearance.BorderSize = 0;
            btPedidosAuto.FlatAppearance.MouseOverBackColor = Color.FromArgb(45, 45, 48);
            btPedidosAuto.Click += (s, e) => Abrir(new GetPedidos(), btPedidosAuto);

            IconesMenu.NaSecao(lbSecao, "sec_automacao", 18);
            IconesMenu.NoBotao(btTarefas, "tarefas", 20);
            IconesMenu.NoBotao(btPedidosAuto, "pedidos_auto", 20);

            // Added to PanelMenu so its AutoScroll range grows to include them.
            PanelMenu.Controls.Add(lbSecao);
            PanelMenu.Controls.Add(btTarefas);
            PanelMenu.Controls.Add(btPedidosAuto);
        }
    }
}
