/*
 * Runs the spreadsheet form's start screen and a few small handlers that connect the editor to the
 * database and the grid. On load it scales the header sizes to the monitor's DPI, then defers
 * showing the start panel and opening any folder that was requested. The start panel gets the
 * folder list on a background task and fills the grid on the UI thread; a timer repeats this while
 * the panel is visible, and the search box filters the loaded list locally. Copy only records a
 * folder id; paste duplicates that folder in the database and selects the new row through
 * selecionarDepois.
 */
namespace BrinoNor.PlanilhaOnline;

/// <summary>Planilha no estilo Excel. Cada <b>pasta</b> tem várias <b>abas</b>; as células ficam
/// no banco e <b>vários computadores abrem a mesma ao mesmo tempo</b> (escolher pasta + aba).</summary>
internal sealed partial class TelaFolha : Form, ITelaResponsiva, Gastos.ITelaComPendencias
{
    // Zoom salvo: usado como padrão da próxima folha que abrir.
    static float zoomSalvo = VistaSalva.Ler().zoom;
    /// <summary>
    /// Static, so this setting is shared by every TelaFolha open in the process.
    /// </summary>
    static bool verAlteracoes = true;          // pintar o que outra pessoa mudou
    static readonly List<TelaFolha> telasAbertas = new();

    /// <summary>
    /// Named colours as (display name, colour) pairs, kept in the order written.
    /// </summary>
    static readonly (string nome, Color cor)[] Paleta =
    {
        ("Amarelo", Color.FromArgb(255, 255, 0)), ("Amarelo claro", Color.FromArgb(255, 242, 204)),
        ("Laranja", Color.FromArgb(255, 192, 0)), ("Laranja claro", Color.FromArgb(252, 228, 214)),
        ("Verde", Color.FromArgb(146, 208, 80)), ("Verde claro", Color.FromArgb(226, 239, 218)),
        ("Azul", Color.FromArgb(91, 155, 213)), ("Azul claro", Color.FromArgb(221, 235, 247)),
        ("Vermelho", Color.FromArgb(255, 0, 0)), ("Rosa claro", Color.FromArgb(255, 199, 206)),
        ("Roxo claro", Color.FromArgb(228, 223, 236)), ("Cinza", Color.FromArgb(191, 191, 191)),
        ("Cinza claro", Color.FromArgb(242, 242, 242)), ("Preto", Color.Black), ("Branco", Color.White),
    };

    static readonly string[] FontesComuns =
        { "Segoe UI", "Calibri", "Arial", "Arial Narrow", "Times New Roman", "Verdana", "Tahoma", "Consolas", "Courier New", "Georgia", "Trebuchet MS" };

    /// <summary>
    /// Grid and page-break visibility start from the saved view settings and, being static, are
    /// shared by every open sheet.
    /// </summary>
    static bool verGrade = VistaSalva.Ler().grade;
    static bool verQuebras = VistaSalva.Ler().quebras;

    /// <summary>
    /// Builds the search key for each Cadastro: a leading space, then Nome and Outro joined by a
    /// space, passed through SemAcento and upper-cased; the code is kept separately as text.
    /// </summary>
    internal static List<(Cadastro c, string busca, string cod)> ParaBusca(List<Cadastro> l) =>
        l.Select(x => (x, " " + MotorFormulas.SemAcento(x.Nome + " " + x.Outro).ToUpperInvariant(), x.Codigo.ToString())).ToList();

    void AtualizarPresencaEdicao()
    {
        presEd = grade.Editando;
    }

    void MostrarFormula(string t)
    {
        // Leaves the box alone while it has focus, so a selection change doesn't overwrite a
        // formula the user is typing.
        if (!caixaFormula.Focused) caixaFormula.Text = t;
    }

    void GuardarCelulas(List<MudancaCelula> m)
    {
        // banco is null while no folder is open (MostrarInicio clears it), so nothing is stored,
        // but MostrarSalvando still runs.
        banco?.Guardar(m);
        MostrarSalvando();
    }

    void GuardarTamanhos(List<MudancaTamanho> m)
    {
        banco?.Guardar(m);
        MostrarSalvando();
    }

    void SalvarCongelar(int l, int c)
    {
        banco?.GuardarCongelar(l, c);
        MostrarSalvando();
    }

    void InserirOuExcluir(bool inserir)
    {
        InserirOuExcluirPelaSelecao(inserir);
    }

    bool EncaixarEstrutura(char eixo, int pos, int qtd)
    {
        return MudarEstrutura(eixo, pos, qtd, false, false);
    }

    void FimDoAviso(object? s, EventArgs e)
    {
        // Runs on each timer tick and clears the notice only once avisoAte has passed; stopping
        // the timer here means it ticks no more until it is started again.
        if (DateTime.Now > avisoAte)
        {
            lbAviso.Text = "";
            lbAviso.IsLink = false;
            avisoCelula = null;
            timerAviso.Stop();
        }
    }

    void IrParaAviso(object? s, EventArgs e)
    {
        // Jumps only when the notice points at a cell and the editor is showing; on the start
        // screen the click does nothing.
        if (avisoCelula is var (l, c) && painelEditor.Visible)
            grade.IrPara(l, c);
    }

    // --- Tamanhos na escala do monitor ---
    void AoCarregar(object? s, EventArgs e)
    {
        // 96 DPI is the 100 % baseline: at 144 DPI, f = 1.5 and the 34 px formula bar becomes 51
        // px.
        float f = this.DeviceDpi / 96f;
        painelFormula.Height = (int)(34 * f);
        abasBar.Height = (int)(30 * f);
        caixaNome.Width = (int)(110 * f);
        lbFx.Width = (int)(34 * f);
        // Tela de entrada primeiro; depois, se foi pedida uma pasta, abre a pasta pedida.
        BeginInvoke(new Action(() =>
        {
            MostrarInicio();
            // The request is cleared before AbrirPasta so it is used only once.
            if (abrirAoCarregar is var (p, a))
            {
                abrirAoCarregar = null;
                AbrirPasta(p, a);
            }
        }));
    }

    /// <summary>Lista na entrada: pastas e abas. Salva no servidor e fica aberta em vários
    /// computadores ao mesmo tempo.</summary>
    void MontarInicio()
    {
        // Builds the start panel once: a top block with the title, the buttons and the search box,
        // the folder grid below it, and its right-click menu.
        painelInicio.BackColor = Tela.Fundo;

        var titulo = new Label { Text = "Planilhas", AutoSize = true, Font = new Font("Segoe UI", 20f, FontStyle.Bold), ForeColor = Color.White };
        var hint = new Label
        {
            Text = "Ficam salvas no banco: dá para abrir a mesma planilha em vários computadores ao mesmo tempo e ver quem está mexendo.",
            AutoSize = true, ForeColor = Color.Silver, Font = new Font("Segoe UI", 10f), Margin = new Padding(3, 0, 0, 12),
        };

        var novo = new Button { Text = "+  Nova planilha em branco", AutoSize = true, Padding = new Padding(12, 6, 12, 6), Font = new Font("Segoe UI", 10.5f, FontStyle.Bold) };
        var importar = new Button { Text = "Importar do Excel…", AutoSize = true, Padding = new Padding(12, 6, 12, 6), Font = new Font("Segoe UI", 10.5f) };
        var abrir = new Button { Text = "Abrir", AutoSize = true, Padding = new Padding(12, 6, 12, 6), Font = new Font("Segoe UI", 10.5f) };
        var copiar = new Button { Text = "Copiar", AutoSize = true, Padding = new Padding(12, 6, 12, 6), Font = new Font("Segoe UI", 10.5f) };
        var colar = new Button { Text = "Colar", AutoSize = true, Padding = new Padding(12, 6, 12, 6), Font = new Font("Segoe UI", 10.5f) };
        Tela.EstilizarBotao(novo, Tela.Azul);
        Tela.EstilizarBotao(importar, null);
        Tela.EstilizarBotao(abrir, null);
        Tela.EstilizarBotao(copiar, null);
        Tela.EstilizarBotao(colar, null);
        copiar.Click += (_, _) => CopiarSelecionada();
        colar.Click += (_, _) => ColarPlanilha();
        novo.Click += (_, _) => NovaPlanilha();
        importar.Click += (_, _) => ImportarExcel();
        abrir.Click += (_, _) => AbrirSelecionada();

        txtProcurar.BackColor = Tela.FundoCampo;
        txtProcurar.ForeColor = Color.White;
        txtProcurar.BorderStyle = BorderStyle.FixedSingle;
        txtProcurar.Margin = new Padding(18, 6, 0, 0);
        // Each keystroke refilters the pastas already loaded; no database call is made here.
        txtProcurar.TextChanged += (_, _) => PreencherLista();
        txtProcurar.KeyDown += (_, e) =>
        {
            // Down moves focus into the grid only when it has rows; Enter opens the selection, or
            // the only row left by the filter.
            if (e.KeyCode == Keys.Down && lista.Rows.Count > 0)
            {
                e.SuppressKeyPress = true;
                lista.Focus();
            }
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                AbrirSelecionada();
            }
        };

        var linha = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.LeftToRight, WrapContents = false, Margin = new Padding(0, 0, 0, 12) };
        foreach (Control b in new Control[] { novo, importar, abrir, copiar, colar }) b.Margin = new Padding(0, 0, 10, 0);
        linha.Controls.AddRange(new Control[] { novo, importar, abrir, copiar, colar, txtProcurar, lbInicioStatus });

        var topo = new FlowLayoutPanel
        {
            Dock = DockStyle.Top,
            AutoSize = true,
            FlowDirection = FlowDirection.TopDown,
            WrapContents = false,
        };
        topo.Controls.AddRange(new Control[] { titulo, hint, linha });

        Tela.EstilizarGrid(lista, true);
        lista.RowTemplate.Height = 32;
        lista.DefaultCellStyle.Font = new Font("Segoe UI", 10.5f);
        lista.Columns.Add(new DataGridViewTextBoxColumn { Name = "Nome", HeaderText = "Planilha", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, FillWeight = 50 });
        lista.Columns.Add(new DataGridViewTextBoxColumn { Name = "Abas", HeaderText = "Abas", Width = 70, DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter } });
        lista.Columns.Add(new DataGridViewTextBoxColumn { Name = "Alterada", HeaderText = "Alterada em", Width = 150 });
        lista.Columns.Add(new DataGridViewTextBoxColumn { Name = "Pessoas", HeaderText = "Com ela aberta agora", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, FillWeight = 35 });
        // RowIndex is -1 for the header row, so double-clicking a header opens nothing.
        lista.CellDoubleClick += (_, e) => { if (e.RowIndex >= 0) AbrirSelecionada(); };
        lista.KeyDown += (_, e) =>
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; AbrirSelecionada(); }
            else if (e.Control && e.KeyCode == Keys.C) { e.SuppressKeyPress = true; CopiarSelecionada(); }
            else if (e.Control && e.KeyCode == Keys.V) { e.SuppressKeyPress = true; ColarPlanilha(); }
        };

        var menu = new ContextMenuStrip { Renderer = new RendererEscuro(), BackColor = Color.FromArgb(30, 30, 32) };
        menu.Items.Add(Item("Abrir", (_, _) => AbrirSelecionada(), null));
        menu.Items.Add(Item("Renomear…", (_, _) => RenomearSelecionada(), null));
        menu.Items.Add(new ToolStripSeparator());
        var miCopiar = Item("Copiar (Ctrl+C)", (_, _) => CopiarSelecionada(), null);
        var miColar = Item("Colar (Ctrl+V)", (_, _) => ColarPlanilha(), null);
        menu.Items.Add(miCopiar);
        menu.Items.Add(miColar);
        // Colar só fica ativo depois de Copiar e já mostra qual planilha será colada.
        menu.Opening += (_, e) =>
        {
            // The paste label looks the copied id up in the current list, so if that folder has
            // been deleted and is gone from the list, Colar is disabled even though pastaCopiada
            // is still set.
            miCopiar.Enabled = IdSelecionado() != null;
            string? nomeCopia = pastaCopiada is int p ? pastas.FirstOrDefault(x => x.Id == p)?.Nome : null;
            miColar.Enabled = nomeCopia != null;
            miColar.Text = nomeCopia != null ? $"Colar \"{nomeCopia}\" (Ctrl+V)" : "Colar (Ctrl+V)";
        };
        menu.Items.Add(new ToolStripSeparator());
        menu.Items.Add(Item("Excluir…", (_, _) => ExcluirSelecionada(), null));
        lista.ContextMenuStrip = menu;
        lista.CellMouseDown += (_, e) =>
        {
            // Right-clicking moves the current cell to that row first, so the menu actions apply
            // to the row that was clicked.
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0) lista.CurrentCell = lista.Rows[e.RowIndex].Cells[0];
        };

        var areaLista = new Panel { Dock = DockStyle.Fill, Padding = new Padding(0, 4, 0, 0) };
        areaLista.Controls.Add(lista);
        // The Fill panel is added before the Top panel; WinForms docks later-added controls first,
        // so topo takes the top strip and the list fills what is left.
        painelInicio.Controls.Add(areaLista);
        painelInicio.Controls.Add(topo);
        Controls.Add(painelInicio);

        // The timer keeps ticking while the editor is open, but it refreshes only while the start
        // panel is visible.
        timerLista.Tick += (_, _) => { if (painelInicio.Visible) AtualizarLista(); };
    }

    void MostrarInicio()
    {
        // When leaving the editor, any edit in progress is committed (errors are swallowed), sync
        // is stopped and the connection is dropped before the panels swap.
        if (painelEditor.Visible)
        {
            try { grade.ConfirmarSeEditando(); } catch { }
            PararSincronia(true);
            banco = null;
        }
        idPasta = idAba = 0;
        outrosNoArquivo = new List<OutroUsuario>();
        painelEditor.Visible = false;
        painelInicio.Visible = true;
        // The tables are created only until this succeeds once; a failure just shows the error,
        // and the next visit to the start screen tries again.
        if (!tabelasGarantidas)
        {
            try { BancoFolha.GarantirTabelas(); tabelasGarantidas = true; }
            catch (Exception ex) { lbInicioStatus.Text = "⚠ Sem conexão com o banco: " + ex.Message; }
        }
        AtualizarLista();
        timerLista.Start();
        txtProcurar.Focus();
    }

    void AtualizarLista()
    {
        // This flag prevents overlapping fetches when the timer fires during a slow query; it is
        // reset on the UI thread when the result arrives, failed or not.
        if (buscandoLista) return;
        buscandoLista = true;
        Task.Run(() =>
        {
            List<ResumoPasta>? r = null;
            string? erro = null;
            try { r = BancoFolha.ListarPastas(); }
            catch (Exception ex) { erro = ex.Message; }
            NaTela(() =>
            {
                buscandoLista = false;
                if (r == null) { lbInicioStatus.Text = "⚠ Sem conexão com o banco: " + erro; return; }
                // If the new list equals the current one (by ResumoPasta's equality) and the grid
                // already has rows, the grid isn't rebuilt, so the user's selection stays; the row
                // check forces the first fill.
                if (r.SequenceEqual(pastas) && lista.Rows.Count > 0) { lbInicioStatus.Text = ""; return; }
                pastas = r;
                lbInicioStatus.Text = r.Count == 0 ? "Nenhuma planilha ainda: crie uma ou importe do Excel." : "";
                PreencherLista();
            });
        });
    }

    void PreencherLista()
    {
        // Remembers the selected folder id before the rows are cleared, so it can be selected
        // again afterwards.
        int? sel = lista.CurrentRow?.Tag as int?;
        string filtro = MotorFormulas.SemAcento(txtProcurar.Text.Trim()).ToUpperInvariant();
        lista.SuspendLayout();
        lista.Rows.Clear();
        foreach (var p in pastas)
        {
            // Matches a substring of the normalised name: typing "tro" becomes "TRO", which is
            // found in "CONTROLE".
            if (filtro.Length > 0 && !MotorFormulas.SemAcento(p.Nome).ToUpperInvariant().Contains(filtro)) continue;
            // Each row's Tag holds the folder id, and every action reads the id from there; a
            // folder never changed shows "-" as its date.
            int i = lista.Rows.Add(p.Nome, p.Abas, p.Alterada?.ToString("dd/MM/yyyy HH:mm") ?? "-", p.Pessoas);
            lista.Rows[i].Tag = p.Id;
            if (p.Pessoas.Length > 0) lista.Rows[i].Cells["Pessoas"].Style.ForeColor = Color.FromArgb(22, 130, 60);
        }
        lista.ResumeLayout();
        // A pending id set by ColarPlanilha takes the place of the remembered selection, and only
        // once.
        if (selecionarDepois is int d) { sel = d; selecionarDepois = null; }  // recém-colada: foca nela
        foreach (DataGridViewRow r in lista.Rows)
            if (r.Tag as int? == sel) { lista.CurrentCell = r.Cells[0]; break; }
    }

    int? IdSelecionado() => lista.CurrentRow?.Tag as int?;

    void AbrirSelecionada()
    {
        // With no current row but exactly one row listed, that row opens, so Enter works after a
        // search leaves one match.
        if (IdSelecionado() is int id) AbrirPasta(id, null);
        else if (lista.Rows.Count == 1 && lista.Rows[0].Tag is int id0) AbrirPasta(id0, null);
    }

    void RenomearSelecionada()
    {
        if (IdSelecionado() is not int id) return;
        string atual = pastas.FirstOrDefault(p => p.Id == id)?.Nome ?? "";
        // A null answer ends the rename without any change.
        string? novo = PerguntarNomePasta("Renomear planilha", "Novo nome da planilha:", atual, id);
        if (novo == null) return;
        try { BancoFolha.RenomearPasta(id, novo); AtualizarLista(); }
        catch (Exception ex) { MessageBox.Show("Não consegui renomear: " + ex.Message, "Planilha"); }
    }

    void CopiarSelecionada()
    {
        if (IdSelecionado() is not int id) { lbInicioStatus.Text = "Escolha uma planilha na lista para copiar"; return; }
        // Only the id is kept; nothing is read from the database until Colar.
        pastaCopiada = id;
        string nome = pastas.FirstOrDefault(p => p.Id == id)?.Nome ?? "";
        lbInicioStatus.Text = $"Copiada: \"{nome}\". Clique em Colar (ou Ctrl+V) para criar a cópia";
    }

    void ColarPlanilha()
    {
        if (pastaCopiada is not int id) { lbInicioStatus.Text = "Copie uma planilha antes (Copiar ou Ctrl+C)"; return; }
        Cursor = Cursors.WaitCursor;
        try
        {
            // Runs on the UI thread under a wait cursor, and then reloads pastas right away, not
            // through the background AtualizarLista.
            var (novoId, nome) = BancoFolha.DuplicarPasta(id);
            // Se a busca atual esconderia a cópia, limpa a busca para ela aparecer.
            pastas = BancoFolha.ListarPastas();
            if (txtProcurar.Text.Length > 0 &&
                !MotorFormulas.SemAcento(nome).ToUpperInvariant().Contains(MotorFormulas.SemAcento(txtProcurar.Text.Trim()).ToUpperInvariant()))
                txtProcurar.Text = "";
            // PreencherLista reads this to select the new copy after the rows are rebuilt.
            selecionarDepois = novoId;
            PreencherLista();
            lbInicioStatus.Text = $"Colada: \"{nome}\"";
            lista.Focus();
        }
        catch (Exception ex)
        {
            MessageBox.Show("Não consegui colar a planilha: " + ex.Message, "Planilha");
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    void ExcluirSelecionada()
    {
        if (IdSelecionado() is not int id) return;
        var p = pastas.FirstOrDefault(x => x.Id == id);
        if (p == null) return;
        // When people have the folder open, their names are added to the confirmation.
        string aviso = p.Pessoas.Length > 0 ? $"\n\nEstá aberta agora por: {p.Pessoas}." : "";
        if (MessageBox.Show($"Excluir a planilha \"{p.Nome}\" (todas as abas)?{aviso}", "Planilha",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
        try { BancoFolha.ExcluirPasta(id); AtualizarLista(); }
        catch (Exception ex) { MessageBox.Show("Não consegui excluir: " + ex.Message, "Planilha"); }
    }

    private sealed partial class CoresEscuras : ProfessionalColorTable
    {
        /// <summary>
        /// Each gradient begin/middle/end trio returns one member, so those areas draw flat, with
        /// no visible gradient.
        /// </summary>
        public override Color ToolStripGradientBegin => F;
        public override Color ToolStripGradientMiddle => F;
        public override Color ToolStripGradientEnd => F;
        public override Color ToolStripBorder => F;
        public override Color ToolStripDropDownBackground => F;
        public override Color ImageMarginGradientBegin => F;
        public override Color ImageMarginGradientMiddle => F;
        public override Color ImageMarginGradientEnd => F;
        public override Color MenuBorder => P;
        public override Color MenuItemBorder => P;
        public override Color MenuItemSelected => S;
        public override Color MenuItemSelectedGradientBegin => S;
        public override Color MenuItemSelectedGradientEnd => S;
        public override Color MenuItemPressedGradientBegin => P;
    }
}
