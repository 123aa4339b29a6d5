/*
 * Runs the daily order round window: a header with a status pill, five counters, a command bar, a
 * grid of clients and a settings footer that starts hidden. The constructor builds each band,
 * loads the saved settings into the controls and only then wires the events. When the window is
 * first shown it reloads the clients from the database and starts a 20-second timer that repaints
 * the situations and calls g.ClassificarRespostas. The sets marcados and repetem mirror the grid's
 * two checkbox columns and are written back through g on every change. The flag carregando
 * silences the save handlers while the code fills controls itself, and ocupado blocks overlapping
 * reloads and actions.
 */
namespace BrinoNor.WhatsApp;

/// <summary>
/// Tela da "rodada": de manhã, marque os clientes que costumam pedir hoje e cliquem em
/// "Pedir aos marcados". A cobrança (quem não respondeu) sai sozinha nos horários escolhidos.
/// </summary>
internal sealed class JanelaRodada : Form
{
    /// <summary>
    /// Every read and write of clients, settings and round state goes through this manager; the two
    /// events subscribed in LigarEventos are removed again on FormClosed.
    /// </summary>
    private readonly RodadaGestor g;
    private readonly DataGridView grade = new();
    /// <summary>
    /// Tooltips stay up for 20 s so the long multi-line hints on buttons and toggles can be read in
    /// full.
    /// </summary>
    private readonly ToolTip dicas = new() { AutoPopDelay = 20000, InitialDelay = 400 };
    /// <summary>
    /// UseMnemonic is off so an ampersand in a status message is shown as is; AutoEllipsis trims
    /// long text, and Info also puts the full text in the tooltip.
    /// </summary>
    private readonly Label lbInfo = new()
    {
        ForeColor = Tela.TextoSuave, AutoEllipsis = true, UseMnemonic = false
    };
    /// <summary>
    /// AI status pill; AtualizarPilula sets its text and colour, and PosicionarCabecalho keeps it
    /// pinned to the header's right edge.
    /// </summary>
    private readonly Pilula pilula = new();
    private readonly Panel cabecalho = new() { BackColor = Tela.Fundo };

    // ---- contadores ------------------------------------------------------
    private readonly Indicador inMarcados = new() { Legenda = "marcados para pedir hoje", Cor = Tela.ValorAzul };
    private readonly Indicador inPerguntados = new() { Legenda = "já perguntados", Cor = Tela.ValorBranco };
    private readonly Indicador inAguardando = new() { Legenda = "ainda sem resposta", Cor = Tela.ValorAmarelo };
    private readonly Indicador inLancados = new() { Legenda = "pedidos lançados", Cor = Tela.ValorVerde };
    /// <summary>
    /// The same grey is reused for inAguardando when nobody is waiting, so an empty count looks
    /// like this neutral one.
    /// </summary>
    private readonly Indicador inSem = new() { Legenda = "hoje não vão pedir", Cor = Color.FromArgb(160, 160, 168) };

    // ---- barra de comandos -----------------------------------------------
    private readonly Button btPedir = new() { Text = "Pedir aos marcados" };
    private readonly Button btCobrar = new() { Text = "Cobrar quem não enviou" };
    private readonly Button btAgradecer = new() { Text = "Agradecer lançados" };
    private readonly Button btLimpar = new() { Text = "Limpar quem não pediu" };
    private readonly Button btAtividade = new() { Text = "Atividade da IA" };
    private readonly Button btMemoria = new() { Text = "Memória dos clientes" };
    /// <summary>
    /// The text set here is replaced in MontarBarra after Preparar has styled the button.
    /// </summary>
    private readonly Button btAjustes = new() { Text = "Ajustes  ▾" };
    private readonly TextBox txtBusca = new() { PlaceholderText = "Buscar cliente..." };

    // ---- barra de ajustes ------------------------------------------------
    private readonly TableLayoutPanel rodape = new();
    private readonly Interruptor ckAuto = new();
    /// <summary>
    /// Only hour and minute are shown; CarregarAjustes puts today's date in front of the saved
    /// time, because the picker always holds a full DateTime.
    /// </summary>
    private readonly DateTimePicker hrPedir = new()
    {
        Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm", ShowUpDown = true
    };
    /// <summary>
    /// Free text with one or more times, parsed by RodadaGestor.HorasDe and normalized on Leave or
    /// Enter by CorrigirHoraCobrar.
    /// </summary>
    private readonly TextBox txtCobrar = new() { PlaceholderText = "13:30; 14:15" };
    private readonly DateTimePicker hrLimite = new()
    {
        Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm", ShowUpDown = true
    };
    private readonly Interruptor ckAgradecer = new();
    private readonly Interruptor ckLimparPrazo = new();
    private readonly Button btTextos = new() { Text = "Editar mensagens..." };
    private readonly Interruptor ckIa = new();
    private readonly Interruptor ckAgente = new();
    private readonly Interruptor ckMidia = new();
    private readonly TextBox txtResp = new();
    private readonly TextBox txtOutrosResp = new();
    private readonly Button btResponsaveis = new() { Text = "Configurações da IA e responsáveis…" };
    private readonly Interruptor ckForaPrazo = new();
    /// <summary>
    /// Editable combo: index i in its Items is the display text of opcoesComprov[i], and
    /// ValorComprovantes maps the text back to a code by that pairing.
    /// </summary>
    private readonly ComboBox cbComprov = new();
    private List<(string cod, string texto)> opcoesComprov = [];
    /// <summary>
    /// Range 0 to 180 s in steps of 5; CarregarAjustes clamps the saved value to the same range
    /// before assigning it, so a larger saved value does not throw.
    /// </summary>
    private readonly NumericUpDown numEspera = new()
    {
        Minimum = 0, Maximum = 180, Increment = 5, Value = 40
    };
    private readonly Button btTestar = new() { Text = "Testar a IA agora" };
    private readonly Interruptor ckVenda = new() { CorLigado = Tela.Laranja };
    private readonly Interruptor ckObservar = new() { CorLigado = Tela.Laranja };
    private readonly Interruptor ckTodos = new();
    private readonly Button btReset = new() { Text = "Resetar hoje" };
    private readonly Button btAtualizar = new() { Text = "Atualizar lista" };

    private readonly Button btReprocessar = new() { Text = "Reprocessar desde…" };
    /// <summary>
    /// 20000 ms, so the situations refresh about three times a minute; it is started in Shown and
    /// disposed on FormClosed.
    /// </summary>
    private readonly System.Windows.Forms.Timer timer = new() { Interval = 20000 };
    /// <summary>
    /// Client codes whose column-0 checkbox is ticked; every change is persisted with
    /// g.GuardarMarcados, and Recarregar rebuilds the set from g.Marcados().
    /// </summary>
    private readonly HashSet<int> marcados = new();
    /// <summary>
    /// Client codes with the "SEMPRE REPETE" box ticked; they are persisted with g.GuardarRepetem
    /// and always listed after the other clients.
    /// </summary>
    private readonly HashSet<int> repetem = new();
    /// <summary>
    /// Keys of the form "place|ExceptionType|message" already logged, so FalhaDaTela writes each
    /// distinct failure only once while the window is open.
    /// </summary>
    private readonly HashSet<string> falhasVistas = new();

    public JanelaRodada(RodadaGestor gestor)
    {
        g = gestor;
        Text = "Rodada de pedidos";
        StartPosition = FormStartPosition.CenterParent;
        BackColor = Tela.Fundo;
        ForeColor = Color.White;
        Font = new Font("Segoe UI", 9.5f);
        // Desenho.Dp scales the design sizes for the window's DPI; every fixed size and margin in
        // this class goes through it.
        ClientSize = new Size(Desenho.Dp(this, 1120), Desenho.Dp(this, 780));
        MinimumSize = new Size(Desenho.Dp(this, 900), Desenho.Dp(this, 560));

        // The builders fill fields and return the bands to dock; rodape is a field, so
        // MontarAjustes returns nothing.
        MontarCabecalho();
        MontarNumeros(out var numeros);
        MontarBarra(out var barra);
        MontarGrade(out var area);
        MontarAjustes();

        // WinForms docks controls starting from the end of the collection, so rodape goes to the
        // bottom, cabecalho to the top, then numeros and barra below it, and the Fill area takes
        // whatever space is left.
        Controls.Add(area);
        Controls.Add(barra);
        Controls.Add(numeros);
        Controls.Add(cabecalho);
        Controls.Add(rodape); // Dock=Bottom, por cima da grade
        // Keeps the Fill area at the front of the collection so it is docked last and does not
        // overlap the bands.
        area.BringToFront();
        rodape.Visible = false;

        // Settings are loaded before LigarEventos attaches the change handlers, so filling the
        // controls here saves nothing back.
        CarregarAjustes();
        LigarEventos();
        AtualizarPilula();
        // The first database read waits until the window is visible; the timer starts only after
        // it, so the first tick never runs on an empty grid.
        Shown += async (s, e) =>
        {
            await Recarregar(true);
            timer.Start();
        };
        // Unsubscribing stops the manager from calling back into a closed form; both handlers also
        // check IsDisposed for calls already queued.
        FormClosed += (s, e) =>
        {
            timer.Dispose();
            g.IaMudou -= AtualizarPilula;
            g.AgenteMudou -= SincronizarAgente;
        };
    }

    // ======================================================================
    // Montagem
    // ======================================================================

    private static Button Preparar(Button bt, Color? cor, Control dono, int largura = 0, bool primario = false)
    {
        // A width of 0 means the button sizes itself to its text (GrowAndShrink); any other width
        // is fixed in dp, for example 130 for the dialog's OK button.
        bt.Height = Desenho.Dp(dono, 38);
        bt.AutoSize = largura == 0;
        if(largura == 0)
            bt.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        else
            bt.Width = Desenho.Dp(dono, largura);
        bt.Padding = new Padding(Desenho.Dp(dono, 14), 0, Desenho.Dp(dono, 14), 0);
        bt.Margin = new Padding(0, 0, Desenho.Dp(dono, 8), Desenho.Dp(dono, 6));
        // primario makes the text bold, used for the main action of a group.
        bt.Font = new Font("Segoe UI", 9.5f, primario ? FontStyle.Bold : FontStyle.Regular);
        Tela.EstilizarBotao(bt, cor);
        return bt;
    }

    private void MontarCabecalho()
    {
        cabecalho.Dock = DockStyle.Top;
        // 92 dp leaves room for the title at y=12 and the two-line info label at y=50.
        cabecalho.Height = Desenho.Dp(this, 92);

        var titulo = new Label
        {
            Text = "Rodada de pedidos",
            Font = new Font("Segoe UI", 16f, FontStyle.Bold),
            ForeColor = Color.White,
            AutoSize = true,
            Location = new Point(Desenho.Dp(this, 18), Desenho.Dp(this, 12))
        };

        lbInfo.Location = new Point(Desenho.Dp(this, 20), Desenho.Dp(this, 50));
        lbInfo.Size = new Size(Desenho.Dp(this, 900), Desenho.Dp(this, 36));
        lbInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        lbInfo.Text = "Marque os clientes que costumam pedir hoje e clique em \"Pedir aos marcados\". Quem já comprou nesse dia da semana vem marcado.";

        pilula.LarguraMaxima = 480;
        // This tooltip is replaced by AtualizarPilula with the full AI status text.
        dicas.SetToolTip(pilula, "Situação da IA. Clique para ver o que ela leu e fez (e para testar).");

        cabecalho.Controls.AddRange(new Control[] { titulo, lbInfo, pilula });
        // The pill and the info label are placed in code, not anchored, so every resize
        // repositions them.
        cabecalho.Resize += (s, e) => PosicionarCabecalho();
    }

    private void PosicionarCabecalho()
    {
        // The pill sits 18 dp from the right edge but never further left than 200 dp; at 96 DPI
        // with a 1120-wide header and a 300-wide pill it lands at x=802, and the info label
        // stretches to 18 dp from the edge with at least 200 dp.
        pilula.Location = new Point(Math.Max(Desenho.Dp(this, 200), cabecalho.Width - pilula.Width - Desenho.Dp(this, 18)), Desenho.Dp(this, 14));
        lbInfo.Width = Math.Max(Desenho.Dp(this, 200), cabecalho.Width - lbInfo.Left - Desenho.Dp(this, 18));
    }

    private void MontarNumeros(out TableLayoutPanel t)
    {
        t = new TableLayoutPanel
        {
            Dock = DockStyle.Top,
            Height = Desenho.Dp(this, 86),
            ColumnCount = 5,
            RowCount = 1,
            Padding = new Padding(Desenho.Dp(this, 12), 0, Desenho.Dp(this, 12), Desenho.Dp(this, 6)),
            BackColor = Tela.Fundo
        };
        // Five equal 20% columns, one for each indicator, added in the order of the loop below.
        for(var i = 0; i < 5; i++) t.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
        t.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));

        foreach(Indicador x in new[] { inMarcados, inPerguntados, inAguardando, inLancados, inSem })
        {
            x.Dock = DockStyle.Fill;
            x.Margin = new Padding(Desenho.Dp(this, 6), 0, Desenho.Dp(this, 6), 0);
            t.Controls.Add(x);
        }
    }

    private void MontarBarra(out FlowLayoutPanel barra)
    {
        // AutoSize with WrapContents lets the bar grow to a second row of buttons when the window
        // is narrow.
        barra = new FlowLayoutPanel
        {
            Dock = DockStyle.Top,
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink,
            WrapContents = true,
            Padding = new Padding(Desenho.Dp(this, 18), Desenho.Dp(this, 4), Desenho.Dp(this, 18), Desenho.Dp(this, 2)),
            BackColor = Tela.Fundo
        };

        Preparar(btPedir, Tela.Verde, this, primario: true);
        Preparar(btCobrar, Tela.Laranja, this);
        Preparar(btAgradecer, Tela.Azul, this);
        Preparar(btLimpar, Tela.BotaoNeutro, this);
        Preparar(btAtividade, Tela.BotaoNeutro, this);
        Preparar(btMemoria, Tela.BotaoNeutro, this);
        Preparar(btAjustes, Tela.BotaoNeutro, this);
        btAjustes.Text = "⚙ Configurações";
        // The extra 24 dp left margin separates the four action buttons from the tool buttons that
        // follow.
        btAtividade.Margin = new Padding(Desenho.Dp(this, 24), 0, Desenho.Dp(this, 8), Desenho.Dp(this, 6));

        txtBusca.BackColor = Tela.FundoCampo;
        txtBusca.ForeColor = Color.White;
        txtBusca.BorderStyle = BorderStyle.FixedSingle;
        txtBusca.Font = new Font("Segoe UI", 10.5f);
        txtBusca.Width = Desenho.Dp(this, 190);
        txtBusca.Margin = new Padding(Desenho.Dp(this, 8), Desenho.Dp(this, 5), 0, 0);

        dicas.SetToolTip(btPedir, "Manda a mensagem de pedido (veja em Configurações → Mensagens) aos clientes marcados.\nQuem já tem venda ou já foi perguntado hoje é pulado.");
        dicas.SetToolTip(btCobrar, "Cobra, uma vez, quem foi perguntado e ainda não respondeu.");
        dicas.SetToolTip(btAgradecer, "Agradece a quem já teve o pedido lançado e ainda não foi agradecido.");
        // Label text for the same action as Limpar, which works on the clients returned by
        // g.ParaLimpar.
        dicas.SetToolTip(btLimpar, "Apaga da planilha o pedido que sobrou da semana anterior de quem não vai pedir hoje, e pinta a linha de amarelo.");
        dicas.SetToolTip(btAtividade, "O que a IA leu, entendeu e fez sozinha. Se ela não respondeu a alguém, o motivo aparece lá.");
        dicas.SetToolTip(btAjustes, "Abre as configurações da IA: horários de pedir e cobrar (cada dia da semana pode ter o seu), IA, responsáveis, segurança e mensagens.");
        dicas.SetToolTip(btMemoria, "O que a IA aprendeu de cada cliente (ex.: \"1 caixa de couve = 50\") e usa nos próximos pedidos. Dá para apagar e acrescentar.");

        barra.Controls.AddRange(new Control[] { btPedir, btCobrar, btAgradecer, btLimpar, btAtividade, btMemoria, btAjustes, txtBusca });
    }

    private void MontarGrade(out Panel area)
    {
        area = new Panel
        {
            Dock = DockStyle.Fill,
            Padding = new Padding(Desenho.Dp(this, 18), Desenho.Dp(this, 4), Desenho.Dp(this, 18), Desenho.Dp(this, 10)),
            BackColor = Tela.Fundo
        };
        var cartao = new Cartao { Dock = DockStyle.Fill };

        grade.Dock = DockStyle.Fill;
        grade.BackgroundColor = Tela.FundoPainel;
        grade.BorderStyle = BorderStyle.None;
        grade.AllowUserToAddRows = false;
        grade.AllowUserToDeleteRows = false;
        grade.AllowUserToResizeRows = false;
        grade.RowHeadersVisible = false;
        grade.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        grade.EnableHeadersVisualStyles = false;
        grade.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        grade.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        grade.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        grade.ColumnHeadersHeight = Desenho.Dp(this, 34);
        grade.ColumnHeadersDefaultCellStyle.BackColor = Tela.FundoPainel;
        grade.ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(150, 150, 158);
        grade.ColumnHeadersDefaultCellStyle.SelectionBackColor = Tela.FundoPainel;
        grade.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 8.5f, FontStyle.Bold);
        grade.ColumnHeadersDefaultCellStyle.Padding = new Padding(Desenho.Dp(this, 6), 0, 0, 0);
        grade.DefaultCellStyle.BackColor = Tela.FundoPainel;
        grade.DefaultCellStyle.ForeColor = Color.White;
        grade.DefaultCellStyle.Font = new Font("Segoe UI", 10f);
        grade.DefaultCellStyle.Padding = new Padding(Desenho.Dp(this, 6), 0, Desenho.Dp(this, 6), 0);
        grade.DefaultCellStyle.SelectionBackColor = Color.FromArgb(44, 54, 84);
        grade.DefaultCellStyle.SelectionForeColor = Color.White;
        grade.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(33, 33, 37);
        grade.AlternatingRowsDefaultCellStyle.SelectionBackColor = Color.FromArgb(44, 54, 84);
        grade.GridColor = Color.FromArgb(44, 44, 50);
        grade.RowTemplate.Height = Desenho.Dp(this, 34);
        grade.ShowCellToolTips = true;

        // Column order matters: index 0 (colMarca) is used as a literal elsewhere, and
        // AdicionarLinha passes seven values to Rows.Add in exactly this order.
        grade.Columns.Add(new DataGridViewCheckBoxColumn
        {
            Name = "colMarca",
            HeaderText = "",
            Width = Desenho.Dp(this, 48),
            Resizable = DataGridViewTriState.False
        });
        grade.Columns.Add(new DataGridViewTextBoxColumn
        {
            Name = "colCliente",
            HeaderText = "CLIENTE",
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            FillWeight = 30f,
            ReadOnly = true
        });
        grade.Columns.Add(new DataGridViewTextBoxColumn
        {
            Name = "colTel",
            HeaderText = "TELEFONE",
            Width = Desenho.Dp(this, 150),
            ReadOnly = true
        });
        grade.Columns.Add(new DataGridViewTextBoxColumn
        {
            Name = "colDias",
            HeaderText = "COSTUMA COMPRAR HOJE",
            Width = Desenho.Dp(this, 170),
            ReadOnly = true
        });
        grade.Columns.Add(new DataGridViewTextBoxColumn
        {
            Name = "colHora",
            HeaderText = "PEDI ÀS",
            Width = Desenho.Dp(this, 86),
            ReadOnly = true
        });
        // A checkbox column that is not read-only, so ticking it reaches CellValueChanged and is
        // handled there.
        grade.Columns.Add(new DataGridViewCheckBoxColumn
        {
            Name = "colRepete",
            HeaderText = "SEMPRE REPETE",
            Width = Desenho.Dp(this, 96),
            Resizable = DataGridViewTriState.False,
            ToolTipText = "Cliente que sempre repete o pedido que já está na planilha (neste dia da semana).\nNo prazo, se ele não mandou pedido novo, a linha NÃO é limpa: fica como está e é pintada de azul claro (pedido repetido)."
        });
        grade.Columns.Add(new DataGridViewTextBoxColumn
        {
            Name = "colSit",
            HeaderText = "SITUAÇÃO",
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            FillWeight = 70f,
            ReadOnly = true
        });

        // A checkbox edit is only committed when the cell loses focus; committing as soon as it
        // turns dirty makes CellValueChanged fire on the click itself.
        grade.CurrentCellDirtyStateChanged += (s, e) =>
        {
            if(grade.IsCurrentCellDirty) grade.CommitEdit(DataGridViewDataErrorContexts.Commit);
        };
        grade.CellValueChanged += (s, e) =>
        {
            // carregando is on while Recarregar and PintarLinhas write cells themselves, so those
            // writes are not taken for operator clicks; header cells have RowIndex -1.
            if(carregando || e.RowIndex < 0) return;
            if(e.ColumnIndex == grade.Columns["colRepete"].Index)
            {
                // o quadrado "sempre repete": este não recebe pedido/cobrança e o pedido
                // que já está na planilha não é limpado. Mexe na ordem da lista, então recarrega.
                var codR = (int)grade.Rows[e.RowIndex].Tag!;
                // Ticking "repete" also unticks the client for asking, because a repeating client
                // is neither asked nor chased; marcados is saved only when it actually held that
                // code.
                if(Convert.ToBoolean(grade.Rows[e.RowIndex].Cells[e.ColumnIndex].Value))
                {
                    repetem.Add(codR);
                    if(marcados.Remove(codR))
                        g.GuardarMarcados(marcados);
                }
                else repetem.Remove(codR);
                g.GuardarRepetem(repetem);
                // The reload is queued with BeginInvoke so the rows are not cleared while the grid
                // is still inside its own change event; codR is passed so the scroll anchors skip
                // the row that is moving to the end.
                BeginInvoke(async () =>
                {
                    await Recarregar(false, codR);
                    AtualizarBotoes();
                });
                return;
            }
            // Past this point only the "ask" checkbox (column 0) matters; other columns are
            // read-only or handled above.
            if(e.ColumnIndex != 0) return;
            var cod = (int)grade.Rows[e.RowIndex].Tag!;
            if(Convert.ToBoolean(grade.Rows[e.RowIndex].Cells[0].Value)) marcados.Add(cod);
            else marcados.Remove(cod);
            g.GuardarMarcados(marcados);
            AtualizarBotoes();
        };

        // a coluna "Situação" leva um pontinho colorido à esquerda do texto
        grade.CellPainting += (s, e) =>
        {
            // Only data cells of the situation column are drawn by hand; every other cell keeps
            // the default painting.
            if(e.RowIndex < 0 || e.ColumnIndex != grade.Columns["colSit"].Index) return;
            // Background, border and selection are painted by the grid, but not the content, which
            // is drawn below as a dot plus text.
            e.Paint(e.CellBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border
                    | DataGridViewPaintParts.SelectionBackground);
            // The state number comes from the cell Tag written by PintarLinhas; rows whose Tag was
            // never set, such as clients without WhatsApp, use state 0 and get the soft text
            // colour.
            var estado = grade.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag is int c ? c : 0;
            var cor = Desenho.CorEstado(estado);
            // Scale factor for the hand-drawn parts: at 144 DPI f is 1.5, so the dot is 13.5 px
            // wide at 15 px from the left and the text starts 42 px in.
            var f = this.DeviceDpi / 96f;
            using var pincel = new SolidBrush(cor);
            var d = 9f * f;
            var cy = e.CellBounds.Top + e.CellBounds.Height / 2f;
            e.Graphics!.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            e.Graphics.FillEllipse(pincel, e.CellBounds.Left + 10 * f, cy - d / 2, d, d);
            // States 2 and 3 colour the text yellow and red, 0 is muted, and any other state is
            // white; the dot colour itself comes from Desenho.CorEstado.
            var corTexto = estado switch
            {
                2 => Tela.ValorAmarelo,
                3 => Tela.ValorVermelho,
                0 => Tela.TextoSuave,
                _ => Color.White
            };
            // The text box starts 28 dp in and ends 6 dp before the right edge, never narrower
            // than 10 px, so a very thin column still gets a valid rectangle.
            var area = new Rectangle((int)(e.CellBounds.Left + 28 * f), e.CellBounds.Top,
                Math.Max(10, e.CellBounds.Width - (int)(34 * f)), e.CellBounds.Height);
            TextRenderer.DrawText(e.Graphics, e.FormattedValue?.ToString() ?? "", e.CellStyle!.Font, area, corTexto,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis
                | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
            // Handled stops the grid from painting its own text over the custom drawing.
            e.Handled = true;
        };
        cartao.Controls.Add(grade);
        area.Controls.Add(cartao);
    }

    private static TableLayoutPanel Corpo()
    {
        // Single-column body that adds one row per control added, used for each of the three
        // settings columns.
        var t = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            ColumnCount = 1,
            GrowStyle = TableLayoutPanelGrowStyle.AddRows,
            BackColor = Tela.FundoPainel,
            Padding = Padding.Empty
        };
        t.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        // só a barra de rolagem vertical, nunca a horizontal
        t.HorizontalScroll.Maximum = 0;
        t.AutoScroll = false;
        t.VerticalScroll.Visible = false;
        t.AutoScroll = true;
        return t;
    }

    /// <summary>
    /// Gives each toggle the same size, margin, font and tooltip, and returns the same instance so
    /// it can be added inline.
    /// </summary>
    private Interruptor Chave(Interruptor ck, string texto, string dica)
    {
        ck.Text = texto;
        ck.Dock = DockStyle.Fill;
        ck.Height = Desenho.Dp(this, 30);
        ck.Margin = new Padding(0, 0, 0, Desenho.Dp(this, 2));
        ck.Font = new Font("Segoe UI", 9.5f);
        dicas.SetToolTip(ck, dica);
        return ck;
    }

    private FlowLayoutPanel Linha(params Control[] itens)
    {
        // One non-wrapping row of controls; TravarCamposResponsaveis hides such a row by hiding
        // the text box's Parent.
        var f = new FlowLayoutPanel
        {
            Dock = DockStyle.Fill,
            AutoSize = true,
            WrapContents = false,
            BackColor = Tela.FundoPainel,
            Margin = new Padding(0, Desenho.Dp(this, 2), 0, Desenho.Dp(this, 2))
        };
        f.Controls.AddRange(itens);
        return f;
    }

    /// <summary>
    /// The 6 dp top margin lines the label text up with the text box or picker next to it in the
    /// same row.
    /// </summary>
    private Label Rotulo(string texto) => new()
    {
        Text = texto,
        AutoSize = true,
        ForeColor = Tela.TextoSuave,
        BackColor = Tela.FundoPainel,
        Margin = new Padding(0, Desenho.Dp(this, 6), Desenho.Dp(this, 6), 0)
    };

    private void MontarAjustes()
    {
        rodape.Dock = DockStyle.Bottom;
        rodape.Height = Desenho.Dp(this, 300);
        rodape.ColumnCount = 3;
        rodape.RowCount = 1;
        rodape.Padding = new Padding(Desenho.Dp(this, 12), 0, Desenho.Dp(this, 12), Desenho.Dp(this, 12));
        rodape.BackColor = Tela.Fundo;
        // Three equal columns, each filled by a titled Moldura around a scrolling Corpo.
        for(var i = 0; i < 3; i++) rodape.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33f));
        rodape.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));

        // Both time pickers share the same width and spacing.
        foreach(var hr in new[] { hrPedir, hrLimite })
        {
            hr.Width = Desenho.Dp(this, 66);
            hr.Margin = new Padding(0, Desenho.Dp(this, 2), Desenho.Dp(this, 10), 0);
        }

        txtCobrar.Width = Desenho.Dp(this, 104);
        txtCobrar.BackColor = Tela.FundoCampo;
        txtCobrar.ForeColor = Color.White;
        txtCobrar.BorderStyle = BorderStyle.FixedSingle;
        txtCobrar.Margin = new Padding(0, Desenho.Dp(this, 3), Desenho.Dp(this, 10), 0);
        dicas.SetToolTip(txtCobrar, "Um ou mais horários de cobrar, separados por ; (ex.: 13:30; 14:15; 14:45).\nEm cada horário, quem foi perguntado e ainda não mandou o pedido recebe a cobrança (no máximo uma por horário, com 20 min entre elas).");

        // Coluna 1: pedir e cobrar
        var c1 = Corpo();
        c1.Controls.Add(Chave(ckAuto, "Pedir e cobrar sozinho nos horários",
            "Com isso ligado, o programa pede o pedido aos clientes marcados e cobra quem não respondeu, nos horários escolhidos.\nSó funciona com o programa aberto (e o WhatsApp conectado)."));
        // A single row holds ask time, chase times and deadline; only the chase field accepts
        // several times.
        c1.Controls.Add(Linha(Rotulo("Pedir às"), hrPedir, Rotulo("cobrar às"), txtCobrar, Rotulo("prazo"), hrLimite));
        c1.Controls.Add(Chave(ckAgradecer, "Agradecer ao lançar o pedido",
            "Quando o pedido é lançado (planilha ou venda), o cliente recebe o agradecimento."));
        c1.Controls.Add(Chave(ckLimparPrazo, "No prazo, limpar quem não pediu e pintar os que repetem",
            "No horário do prazo (mesmo sem o pedir automático):\n• quem está na lista \"Sempre repete\" e não mandou pedido novo: a linha fica como está e é pintada de AZUL CLARO (pedido repetido);\n• os outros marcados para hoje (e os perguntados) que não mandaram pedido: a linha é apagada e pintada de AMARELO.\nNão mexe em quem mandou pedido, disse algo que falta conferir, tem pedido esperando o responsável, já tem venda ou teve a linha mudada à mão hoje.\nO responsável recebe a lista. É feita cópia de segurança da planilha antes."));
        c1.Controls.Add(Chave(ckForaPrazo, "Depois do prazo, confirmar com o responsável",
            "Pedido ou aumento que chega depois do prazo (para amanhã ou hoje) não entra sozinho: o responsável recebe a pergunta.\nSe ele responder SIM, entra e o cliente é confirmado; se responder NÃO, o cliente é avisado que não deu.\nPrecisa do número do responsável."));
        Preparar(btTextos, Tela.BotaoNeutro, this);
        btTextos.Margin = new Padding(0, Desenho.Dp(this, 6), 0, 0);
        btTextos.Height = Desenho.Dp(this, 34);
        c1.Controls.Add(btTextos);
        rodape.Controls.Add(Moldura("Pedir e cobrar", c1), 0, 0);

        // Coluna 2: a IA
        var c2 = Corpo();
        c2.Controls.Add(Chave(ckIa, "Ler as respostas com o Google",
            "O Google lê as respostas dos clientes (pedido, pergunta, \"hoje não\"...). Custa quase nada.\nDesligado, a IA não faz nada."));
        c2.Controls.Add(Chave(ckAgente, "IA auto: responder e lançar pedidos",
            "Liga/desliga o que a IA faz sozinha: responder perguntas e cumprimentos, lançar pedidos na planilha, acrescentar/cancelar itens e agradecer.\nDesligada, ela só lê e marca a situação."));
        c2.Controls.Add(Chave(ckMidia, "Ler fotos, PDFs e áudios como pedido",
            "A IA lê foto, PDF, planilha e áudio dos clientes: lança o pedido (vários pedidos de lojas diferentes num arquivo só), usa a data de entrega e acha a loja pelo nome, mesmo escrito diferente.\nO que não tiver certeza não entra: o responsável é avisado. Precisa da \"IA auto\" ligada."));
        txtResp.Width = Desenho.Dp(this, 150);
        txtResp.BackColor = Tela.FundoCampo;
        txtResp.ForeColor = Color.White;
        txtResp.BorderStyle = BorderStyle.FixedSingle;
        txtResp.Margin = new Padding(0, Desenho.Dp(this, 3), 0, 0);
        dicas.SetToolTip(txtResp, "WhatsApp (com DDD) de quem resolve o que a IA não souber. Ele recebe a pergunta e o que responder é repassado ao cliente.");
        // txtResp and its label sit alone in this row so TravarCamposResponsaveis can hide both by
        // hiding txtResp.Parent.
        c2.Controls.Add(Linha(Rotulo("Responsável (com DDD)"), txtResp));
        txtOutrosResp.Width = Desenho.Dp(this, 230);
        txtOutrosResp.BackColor = Tela.FundoCampo;
        txtOutrosResp.ForeColor = Color.White;
        txtOutrosResp.BorderStyle = BorderStyle.FixedSingle;
        txtOutrosResp.Margin = new Padding(0, Desenho.Dp(this, 3), 0, 0);
        txtOutrosResp.PlaceholderText = "21999990000; 21988880000";
        dicas.SetToolTip(txtOutrosResp, "Outros números (com DDD, separados por ;) que também são responsáveis: recebem os avisos e podem responder às perguntas, autorizar pedido fora do prazo, mandar pedido e pedir preço/nota de qualquer cliente.");
        // Same for the second field: its row is hidden as a whole when people are registered in
        // the configuration.
        c2.Controls.Add(Linha(Rotulo("Outros responsáveis"), txtOutrosResp));

        Preparar(btResponsaveis, Tela.BotaoNeutro, this);
        btResponsaveis.Margin = new Padding(0, Desenho.Dp(this, 4), 0, Desenho.Dp(this, 2));
        btResponsaveis.Height = Desenho.Dp(this, 32);
        btResponsaveis.AutoSize = true;
        dicas.SetToolTip(btResponsaveis, "Liga/desliga a IA, pedir e cobrar automático, lançar na planilha ou direto como venda,\ne cada número e o que ele pode: só receber reclamações e avisos, responder aos clientes, consultar (notas, boletos, relatórios),\nalterar (preços, tabela de compras, gastos), lançar pedidos e mandar ofertas/recados.");
        c2.Controls.Add(btResponsaveis);

        cbComprov.Width = Desenho.Dp(this, 230);
        // DropDown style lets the operator type a number that is not in the list;
        // ValorComprovantes keeps it only if it has at least 10 digits.
        cbComprov.DropDownStyle = ComboBoxStyle.DropDown;
        cbComprov.BackColor = Tela.FundoCampo;
        cbComprov.ForeColor = Color.White;
        cbComprov.FlatStyle = FlatStyle.Flat;
        cbComprov.Margin = new Padding(0, Desenho.Dp(this, 3), 0, 0);
        dicas.SetToolTip(cbComprov, "Quando um cliente manda comprovante de pagamento (Pix, transferência, boleto pago), a IA reenvia o arquivo para cá com o cliente, o valor, o pagador e a data.\nEscolha o responsável, um grupo do WhatsApp (conferência em grupo) ou digite outro número com DDD. \"Desligado\" não encaminha.");
        c2.Controls.Add(Linha(Rotulo("Comprovantes para"), cbComprov));

        numEspera.Width = Desenho.Dp(this, 56);
        numEspera.BackColor = Tela.FundoCampo;
        numEspera.ForeColor = Color.White;
        numEspera.BorderStyle = BorderStyle.FixedSingle;
        numEspera.Margin = new Padding(0, Desenho.Dp(this, 3), Desenho.Dp(this, 6), 0);
        dicas.SetToolTip(numEspera, "Cliente que manda o pedido um item por mensagem (\"2 alface\", \"3 tomate\"...): a IA espera ele ficar esse tempo sem escrever e lê tudo junto, como um pedido só, com uma resposta só.\nSe a última mensagem não parecer item (\"obrigado\", uma pergunta, uma foto), ela lê na hora. Nunca espera mais de 5 minutos.\n0 = não espera (lê cada mensagem assim que chega).");
        c2.Controls.Add(Linha(Rotulo("Esperar o cliente parar de escrever"), numEspera, Rotulo("seg")));

        Preparar(btTestar, Tela.Azul, this, primario: true);
        btTestar.Margin = new Padding(0, Desenho.Dp(this, 6), 0, 0);
        btTestar.Height = Desenho.Dp(this, 34);
        dicas.SetToolTip(btTestar, "Confere tudo o que a IA precisa (chave, WhatsApp, clientes, planilha) e faz uma pergunta de verdade ao Google.");
        c2.Controls.Add(btTestar);
        rodape.Controls.Add(Moldura("Inteligência artificial", c2), 1, 0);

        // Coluna 3: teste e manutencao
        var c3 = Corpo();
        c3.Controls.Add(Chave(ckObservar, "Só observar (não responde ao cliente)",
            "Para comparar a IA com quem lança à mão: ela continua lendo as mensagens e lançando os pedidos na planilha, mas NÃO escreve nada ao cliente (nem resposta, nem \"recebi\", nem agradecimento, nem pedir/cobrar).\nQualquer dúvida (de qual loja é o pedido, quais abas da planilha ler, pergunta do cliente) vai só ao responsável. O que ela mandaria aparece no registro da IA, marcado com 🧪.\nPrecisa do número do responsável preenchido."));
        c3.Controls.Add(Chave(ckVenda, "Modo teste (ignora venda existente)",
            "Para testar com números seus: pergunta também a quem já tem venda hoje/amanhã, aceita telefone usado em mais de uma loja, aceita documento com data de entrega que já passou (usa a planilha daquele dia da semana) e deixa a IA lançar mesmo assim.\nDesligue no dia a dia."));
        c3.Controls.Add(Chave(ckTodos, "Listar clientes sem compra recente",
            "Mostra também os clientes com telefone que não compraram nos últimos 90 dias (útil para testar com números seus)."));
        Preparar(btReset, Tela.Vermelho, this);
        Preparar(btAtualizar, Tela.BotaoNeutro, this);
        // Chained assignment: both buttons get the same 34 dp height.
        btReset.Height = btAtualizar.Height = Desenho.Dp(this, 34);
        btReset.Margin = new Padding(0, 0, Desenho.Dp(this, 8), 0);
        btAtualizar.Margin = Padding.Empty;
        dicas.SetToolTip(btReset, "Para teste: esquece o que a rodada fez hoje (quem foi perguntado, respondeu, lançado) e a IA passa a tratar só o que chegar daqui para a frente.\nNão desfaz mensagens já enviadas nem o que foi gravado na planilha.");
        dicas.SetToolTip(btAtualizar, "Lê de novo os clientes e as vendas no banco.");
        // Reset and reload sit on one row, with an 8 dp gap above it.
        var c3b = Linha(btReset, btAtualizar);
        c3b.Margin = new Padding(0, Desenho.Dp(this, 8), 0, 0);
        c3.Controls.Add(c3b);
        Preparar(btReprocessar, Tela.Vermelho, this);
        btReprocessar.Height = Desenho.Dp(this, 34);
        btReprocessar.Margin = Padding.Empty;
        dicas.SetToolTip(btReprocessar, "Para teste, com \"Só observar\" ligado: apaga as conversas guardadas daqui a partir de um horário de hoje (por exemplo, meio-dia), puxa tudo de novo do WhatsApp daquele horário até agora e a IA lê as mensagens outra vez, como se tivessem acabado de chegar.\nNão manda nada aos clientes. Não desfaz o que já foi gravado na planilha.");
        c3.Controls.Add(Linha(btReprocessar));
        rodape.Controls.Add(Moldura("Teste e manutenção", c3), 2, 0);
    }

    private Cartao Moldura(string titulo, Control conteudo)
    {
        // Titled card around one settings column, with 6 dp gaps between the three cards.
        var c = new Cartao
        {
            Titulo = titulo,
            Dock = DockStyle.Fill,
            Margin = new Padding(Desenho.Dp(this, 6), 0, Desenho.Dp(this, 6), 0)
        };
        c.Controls.Add(conteudo);
        return c;
    }

    // ======================================================================
    // Ajustes salvos
    // ======================================================================

    private bool carregando;

    private void AbrirConfiguracoes(string pagina)
    {
        // TelaConfiguracoes.Liberar decides whether the dialog may open at all; when it returns
        // false nothing else happens.
        if(!TelaConfiguracoes.Liberar(this, g)) return;
        using var tela = new TelaConfiguracoes(g, pagina);
        if(Sombra.ShowDialogComSombra(tela, this) != DialogResult.OK) return;
        // After OK the saved settings may have changed, so every control is reloaded from g.Config
        // before g.AvisarMudanca is called.
        CarregarAjustes(); // ajustou lá, aparece aqui
        g.AvisarMudanca();
        Info("Configurações da IA salvas." + (g.Config.LancarComoVenda ? " Pedidos agora entram direto como venda." : ""), 1);
    }

    private void CarregarAjustes()
    {
        // While this is true the change handlers that call SalvarAjustes return at once, so a
        // half-filled form is not written back to the configuration.
        carregando = true;
        ckAuto.Checked = g.Config.Auto;
        ckAgradecer.Checked = g.Config.AgradecerAuto;
        // An unreadable saved time falls back to 12:00, and today's date is added because the
        // picker needs a whole DateTime.
        hrPedir.Value = DateTime.Today + (TimeSpan.TryParse(g.Config.HoraPedir, out var hp) ? hp : TimeSpan.FromHours(12));
        // um ou mais horarios de cobrar, separados por ; (ex.: "13:30; 14:15; 14:45")
        txtCobrar.Text = string.Join("; ", RodadaGestor.HorasDe(g.Config.HoraCobrar).Select(h => h.ToString("hh\\:mm")));
        // An unreadable deadline falls back to 14:00.
        hrLimite.Value = DateTime.Today + (TimeSpan.TryParse(g.Config.HoraLimite, out var hl) ? hl : TimeSpan.FromHours(14));
        ckTodos.Checked = g.MostrarTodos;
        ckIa.Checked = g.Config.IaTexto;
        ckAgente.Checked = g.Config.AgenteAuto;
        ckMidia.Checked = g.Config.IaMidia;
        ckLimparPrazo.Checked = g.Config.LimparNoPrazo;
        ckVenda.Checked = g.PerguntarComVenda;
        ckObservar.Checked = g.SoObservar;
        txtResp.Text = g.Config.NumeroResponsavel;
        txtOutrosResp.Text = g.Config.OutrosResponsaveis;
        // Runs inside the loading block so changing ReadOnly and colours triggers no save.
        TravarCamposResponsaveis();
        ckForaPrazo.Checked = g.Config.ConfirmarForaDoPrazo;
        // Rebuilds the receipt options and selects the saved one; carregando keeps the selection
        // change from saving.
        PreencherComprovantes();
        numEspera.Value = Math.Clamp(g.Config.EsperaPausa, 0, 180);
        carregando = false;
    }

    /// <summary>Lista de onde o comprovante vai: desligado, o responsável (no campo ao lado) e os grupos do WhatsApp.</summary>
    private void PreencherComprovantes()
    {
        // Saved code: "" means off, "resp" means the responsible person, anything else is a group
        // id from the list or a typed number.
        var atual = g.Config.ComprovantesPara ?? "";
        opcoesComprov =
        [
            ("", "Desligado"),
            ("resp", "Responsável"),
        ];
        // Groups are fetched afresh each time; the code returned by g becomes the option code and
        // the name is shown with the "Grupo: " prefix.
        foreach(var (id, nome) in g.GruposDoWhatsApp())
            opcoesComprov.Add((id, "Grupo: " + nome));
        // um valor salvo a mão (outro número ou grupo que não está na lista) continua aparecendo
        if(atual.Length > 0 && !opcoesComprov.Any(o => o.cod == atual))
            opcoesComprov.Add((atual, atual.Contains('@') ? "Grupo (" + atual + ")" : atual));

        // BeginUpdate and EndUpdate keep the combo from redrawing once per added item.
        cbComprov.BeginUpdate();
        cbComprov.Items.Clear();
        foreach(var o in opcoesComprov) cbComprov.Items.Add(o.texto);
        cbComprov.EndUpdate();
        // FindIndex gives -1 when the saved code is not found, so Math.Max falls back to index 0,
        // "Desligado".
        cbComprov.SelectedIndex = Math.Max(0, opcoesComprov.FindIndex(o => o.cod == atual));
    }

    /// <summary>O que estiver escolhido no combo: o código da opção, ou o número digitado.</summary>
    private string ValorComprovantes()
    {
        // The option is found by its display text, so the first option with matching text wins.
        var i = opcoesComprov.FindIndex(o => o.texto == cbComprov.Text);
        if(i >= 0) return opcoesComprov[i].cod;
        // digitaram um número a mão
        var soDigitos = new string(cbComprov.Text.Where(char.IsDigit).ToArray());
        return soDigitos.Length >= 10 ? soDigitos : (g.Config.ComprovantesPara ?? "");
    }


    /// <summary>Os números que falam com a IA vêm do <b>Responsáveis</b> (ali eles têm nome e
    /// permissão). Enquanto houver alguém lá, estes dois campos só mostram, e não dá para
    /// digitar — senão a tela de ajustes sobrescreveria o que foi cadastrado.</summary>
    private void TravarCamposResponsaveis()
    {
        // True only when Pessoas exists and holds at least one entry; a null list counts as nobody
        // registered.
        var cadastrados = g.Config.Pessoas is { Count: > 0 };
        // Both fields become read-only and grey together, and white and editable again when nobody
        // is registered.
        txtResp.ReadOnly = txtOutrosResp.ReadOnly = cadastrados;
        txtResp.ForeColor = txtOutrosResp.ForeColor = cadastrados ? Color.Gray : Color.White;
        // Hiding the parent row hides the label with the box; the null check covers a call before
        // the box has been placed in a row.
        if(txtResp.Parent != null) txtResp.Parent.Visible = !cadastrados; // some os dois juntos
        if(txtOutrosResp.Parent != null) txtOutrosResp.Parent.Visible = !cadastrados;
    }

    private void SalvarAjustes()
    {
        // Called by many change handlers; the guard skips every one of them while controls are
        // being filled by code.
        if(carregando) return;
        g.Config.Auto = ckAuto.Checked;
        g.Config.AgradecerAuto = ckAgradecer.Checked;
        g.Config.IaTexto = ckIa.Checked;
        g.Config.AgenteAuto = ckAgente.Checked;
        g.Config.IaMidia = ckMidia.Checked;
        g.Config.LimparNoPrazo = ckLimparPrazo.Checked;
        // Only digits are kept, so "(21) 99999-0000" is stored as "21999990000".
        g.Config.NumeroResponsavel = new string(txtResp.Text.Where(char.IsDigit).ToArray());
        // Split on ; , / or newline, keep digits, drop pieces under 10 digits and duplicates: "21
        // 99999-0000, 123/21999990000" becomes just "21999990000".
        g.Config.OutrosResponsaveis = string.Join("; ", System.Text.RegularExpressions.Regex.Split(txtOutrosResp.Text, "[;,/\\n]+")
            .Select(x => new string(x.Where(char.IsDigit).ToArray())).Where(x => x.Length >= 10).Distinct());
        g.Config.ConfirmarForaDoPrazo = ckForaPrazo.Checked;
        g.Config.ComprovantesPara = ValorComprovantes();
        g.Config.EsperaPausa = (int)numEspera.Value;
        // The pickers always hold a value, so ask time and deadline are written every time as
        // HH:mm.
        g.Config.HoraPedir = hrPedir.Value.ToString("HH:mm");
        // "13:30; 14:15" ou um so "13:30" (continua valendo)
        var horas = RodadaGestor.HorasDe(txtCobrar.Text);
        // Unreadable non-empty text leaves the saved chase times alone; an empty box yields no
        // times and clears them on purpose.
        if(horas.Count > 0 || txtCobrar.Text.Trim().Length == 0) // texto invalido nao apaga o que esta salvo
            g.Config.HoraCobrar = string.Join("; ", horas.Select(h => h.ToString("hh\\:mm")));
        g.Config.HoraLimite = hrLimite.Value.ToString("HH:mm");
        // The configuration is persisted first and only then are listeners told about the change.
        g.SalvarConfig();
        g.AvisarMudanca();
    }

    private void LigarEventos()
    {
        ckAuto.CheckedChanged += (s, e) => SalvarAjustes();
        ckAgradecer.CheckedChanged += (s, e) => SalvarAjustes();
        ckIa.CheckedChanged += (s, e) => SalvarAjustes();
        ckMidia.CheckedChanged += (s, e) => SalvarAjustes();
        ckLimparPrazo.CheckedChanged += (s, e) => SalvarAjustes();
        // The agent toggle goes through g.DefinirAgente instead of SalvarAjustes; ckVenda and
        // ckObservar below set properties on g and are not part of SalvarAjustes either.
        ckAgente.CheckedChanged += (s, e) =>
        {
            if(carregando) return;
            g.DefinirAgente(ckAgente.Checked);
        };
        ckVenda.CheckedChanged += (s, e) =>
        {
            if(carregando) return;
            g.PerguntarComVenda = ckVenda.Checked;
        };
        ckObservar.CheckedChanged += (s, e) =>
        {
            if(carregando) return;
            g.SoObservar = ckObservar.Checked;
        };
        // Text fields save on Leave rather than on every keystroke, so half-typed numbers are not
        // stored.
        txtResp.Leave += (s, e) => SalvarAjustes();
        txtOutrosResp.Leave += (s, e) => SalvarAjustes();
        ckForaPrazo.CheckedChanged += (s, e) => SalvarAjustes();
        // Picking from the list saves at once; typing a number saves when the combo loses focus.
        cbComprov.SelectedIndexChanged += (s, e) => SalvarAjustes();
        cbComprov.Leave += (s, e) => SalvarAjustes();
        // os grupos mudam a qualquer momento: confiro a lista quando abrem o combo
        cbComprov.DropDown += (s, e) => { var c = carregando; carregando = true; PreencherComprovantes(); carregando = c; };
        numEspera.ValueChanged += (s, e) => SalvarAjustes();
        hrPedir.ValueChanged += (s, e) => SalvarAjustes();
        // a cobrar usa um texto livre ("13:30; 14:15"): confere e padroniza quando sai do campo
        txtCobrar.Leave += (s, e) => CorrigirHoraCobrar();
        // SuppressKeyPress keeps Enter from reaching the single-line box; the same check-and-save
        // as on Leave runs instead.
        txtCobrar.KeyDown += (s, e) =>
        {
            if(e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; CorrigirHoraCobrar(); }
        };
        hrLimite.ValueChanged += (s, e) => SalvarAjustes();
        // Showing clients without recent purchases changes who is read from the database, so this
        // reload goes back to the database.
        ckTodos.CheckedChanged += async (s, e) =>
        {
            if(carregando) return;
            g.MostrarTodos = ckTodos.Checked;
            await Recarregar(true);
        };
        // Events raised by g; both handlers marshal to the UI thread themselves and are removed on
        // FormClosed.
        g.AgenteMudou += SincronizarAgente;
        g.IaMudou += AtualizarPilula;

        btPedir.Click += async (s, e) => await Pedir();
        btCobrar.Click += async (s, e) => await Cobrar();
        btAgradecer.Click += async (s, e) => await Agradecer();
        btLimpar.Click += async (s, e) => await Limpar();
        btTextos.Click += (s, e) => EditarTextos();
        btAtualizar.Click += async (s, e) => await Recarregar(true);
        // Opens the settings dialog on its "IA" page.
        btAjustes.Click += (s, e) => AbrirConfiguracoes("IA"); // "Horário de pedir e cobrar" mora na página IA
        btAtividade.Click += (s, e) => AbrirAtividade(false);
        btResponsaveis.Click += (s, e) => AbrirConfiguracoes("Responsáveis");
        btMemoria.Click += (s, e) =>
        {
            using var tela = new TelaMemorias();
            Sombra.ShowDialogComSombra(tela, this);
        };
        btTestar.Click += (s, e) => AbrirAtividade(true);
        pilula.Click += (s, e) => AbrirAtividade(false);

        // Asks for confirmation, clears today's round in g and rebuilds the grid from the data
        // already loaded, without going back to the database.
        btReset.Click += async (s, e) =>
        {
            if(MessageBox.Show(this, "Esquecer tudo o que a rodada fez hoje (quem foi perguntado, respondeu, foi cobrado ou lançado) e começar de novo?\n\nIsso é para teste: NÃO desfaz mensagens já enviadas nem o que já foi gravado na planilha.", "Resetar hoje", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            g.ResetarHoje();
            await Recarregar(false);
            Info("Rodada de hoje zerada. Pode pedir de novo.", 1);
        };
        btReprocessar.Click += async (s, e) =>
        {
            // Reprocessing is refused unless g.Config.SoObservar is set; the message explains why.
            if(!g.Config.SoObservar)
            {
                MessageBox.Show(this, "Para reprocessar, ligue antes o \"Só observar\" (nos Ajustes).\n\nSem ele, a IA mandaria de novo \"anotado\", perguntas e cobranças para os clientes.", "Reprocessar desde…", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            var desde = PedirHorarioReprocessar();
            if(desde is null) return;
            // The buttons stay locked for the whole fetch; the finally block unlocks them even
            // when the call throws, unless the window has closed meanwhile.
            Travar(true);
            Info("Puxando as mensagens do WhatsApp…", 0);
            try
            {
                var (ok, texto) = await g.ReprocessarDesde(desde.Value);
                // The window may have been closed during the await, so nothing more is touched if
                // it was.
                if(IsDisposed) return;
                await Recarregar(false);
                // On failure only the first line of the returned text goes to the status label;
                // the full text is shown in the message box right after.
                Info(ok ? $"Reprocessando desde as {desde.Value:HH:mm}: a IA vai ler as mensagens de novo." : "Não reprocessou: " + texto.Split('\n')[0], ok ? 1 : 3);
                MessageBox.Show(this, texto, "Reprocessar desde…", MessageBoxButtons.OK, ok ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
            }
            finally { if(!IsDisposed) Travar(false); }
        };
        txtBusca.TextChanged += (s, e) => AplicarFiltro();
        Resize += (s, e) => PosicionarCabecalho();
        // Situations are repainted before classification for a quick refresh and again after it;
        // exceptions go to FalhaDaTela so they never leave the async event handler.
        timer.Tick += async (s, e) =>
        {
            if(IsDisposed) return;
            try { PintarSituacao(); await g.ClassificarRespostas(); if(!IsDisposed) PintarSituacao(); }
            catch(Exception ex) { FalhaDaTela("atualização automática", ex); }
        };
    }

    /// <summary>Outra tela (ou a Atividade) mexeu nas configurações da IA: os quadrados aqui
    /// mostram o que está guardado AGORA, para ninguém abrir esta tela e continuar às cegas.
    /// Só recarrega quando não há campo com texto em edição — senão as duas telas disputariam
    /// o que estivesse sendo digitado.</summary>
    private void SincronizarAgente()
    {
        // Also used as an event handler from g, so it can run after the window has closed or on
        // another thread.
        if(IsDisposed) return;
        if(InvokeRequired) // o aviso pode vir de outra thread
        {
            BeginInvoke(SincronizarAgente);
            return;
        }
        // When a text, number, time or combo field has focus, the full reload is skipped so typing
        // is not overwritten, and only the agent and observe toggles are refreshed.
        var digitando = ActiveControl is TextBoxBase or UpDownBase or DateTimePicker or ComboBox;
        if(!digitando) CarregarAjustes();
        else { carregando = true; ckAgente.Checked = g.Config.AgenteAuto; ckObservar.Checked = g.Config.SoObservar; carregando = false; }
        AtualizarPilula();
    }

    private void AtualizarPilula()
    {
        if(IsDisposed) return;
        // Queued to the UI thread when called from elsewhere; IsDisposed is checked first so a
        // closed window is left alone.
        if(InvokeRequired) { BeginInvoke(AtualizarPilula); return; }
        pilula.Definir(g.IaEstado, g.IaCor);
        dicas.SetToolTip(pilula, g.IaEstado + "\n\nClique para ver o que a IA leu e fez (e para testar).");
        // The pill's width can change with the new text, so it is placed against the right edge
        // again.
        PosicionarCabecalho();
    }

    /// <summary>Abre a tela de registros. <paramref name="testar"/> abre direto com o campo do teste rápido.</summary>
    private void AbrirAtividade(bool testar)
    {
        // Modal; with testar true the window opens on the quick test.
        using var janela = new JanelaAtividade(g, testar);
        janela.ShowDialog(this);
    }

    // ======================================================================
    // Dados
    // ======================================================================

    /// <summary>Mostra o resultado de uma ação para o operador, com cor.</summary>
    private void Info(string texto, int cor = 0)
    {
        // Colour codes: 1 green for success, 2 orange for nothing done, 3 red for errors, anything
        // else the muted colour.
        lbInfo.ForeColor = cor switch
        {
            1 => Tela.ValorVerde,
            2 => Tela.ValorLaranja,
            3 => Tela.ValorVermelho,
            _ => Tela.TextoSuave
        };
        lbInfo.Text = texto;
        dicas.SetToolTip(lbInfo, texto); // a situação da IA pode ser longa e o texto corta
    }

    /// <summary>Lê de novo a lista (do banco, se pedido) e refaz as linhas, voltando a
    /// rolagem para onde o operador estava.</summary>
    private async Task Recarregar(bool dosBancos, int? mudou = null)
    {
        // A reload or action already in progress makes this call return at once without touching
        // the grid.
        if(ocupado) return;
        ocupado = true;
        try
        {
            // Only full reloads go to the database; otherwise the grid is rebuilt from the lists g
            // already holds.
            if(dosBancos)
            {
                Info("Lendo os clientes...");
                await g.CarregarClientes(g.MostrarTodos);
                await g.AtualizarVendas();
            }

            // Rows.Add sets the checkbox values, so carregando keeps CellValueChanged from taking
            // them as clicks.
            carregando = true;
            marcados.Clear();
            foreach(var m in g.Marcados()) marcados.Add(m.Codigo);
            // os que sempre repetem a quantidade: não recebem pergunta nem cobrança,
            // vão para o FIM da lista
            repetem.Clear();
            repetem.UnionWith(g.Repetem());

            // onde a pessoa estava olhando na lista: depois de recarregar, mostra a
            // mesma parte de novo. Se a linha onde ela mexeu mudou de lugar (marcou como
            // sempre repete, ficou sem WhatsApp...), a lista volta a mostrar essa mesma
            // linha no lugar novo — volta ao normal sem ela.
            var ancoras = AncorasDaRolagem(mudou);
            grade.Rows.Clear();
            int colRep = grade.Columns["colRepete"].Index;
            // Row order: regular clients, then clients that always repeat, then clients without
            // WhatsApp that repeat, then the other clients without WhatsApp, the last two groups
            // sorted by Apelido.
            foreach(var c in g.Clientes.Where(x => !repetem.Contains(x.Codigo)))
                AdicionarLinha(c, false);
            foreach(var c in g.Clientes.Where(x => repetem.Contains(x.Codigo)))
                AdicionarLinha(c, true);
            // Quem não tem WhatsApp: fica no fim da tabela, em cinza, porque não recebe
            // pedido nem cobrança. Quem sempre repete vem antes, em azul claro.
            foreach(var c in g.SemWhatsApp.Where(x => repetem.Contains(x.Codigo)).OrderBy(x => x.Apelido))
                AdicionarLinhaSemWhatsApp(c, true, colRep);
            foreach(var c in g.SemWhatsApp.Where(x => !repetem.Contains(x.Codigo)).OrderBy(x => x.Apelido))
                AdicionarLinhaSemWhatsApp(c, false, colRep);
            // Situation and time are filled only after every row exists; the filter runs before
            // restoring the scroll, because VoltarRolagem looks only at visible rows.
            carregando = false;
            PintarSituacao();
            AplicarFiltro();
            VoltarRolagem(ancoras);

            Info($"{g.Clientes.Count} clientes que compraram nos últimos 90 dias" +
                 (g.SemWhatsApp.Count > 0 ? $" (e {g.SemWhatsApp.Count} sem WhatsApp, no fim da lista: marque SEMPRE REPETE para a IA pintar a linha deles)" : "") +
                 ". Marque quem deve receber o pedido de pedido hoje. A cobrança só vai para quem foi perguntado e não respondeu.");
        }
        catch(Exception ex)
        {
            // Resets the flag the normal path resets at 884, so checkbox clicks are handled again
            // after a failed reload.
            carregando = false;
            Info(ex.Message.Length > 0 ? ex.Message : "Não consegui ler os clientes.", 3);
        }
        finally { ocupado = false; }
        // Runs after the finally block, so ocupado is false again and the buttons come back
        // enabled.
        AtualizarBotoes();
    }

    /// <summary>Quais linhas da tela estão visíveis (pelo código do cliente), para
    /// guardar o lugar onde o operador estava. <paramref name="mudou"/> é a linha em
    /// que ele acabou de mexer, que pode ter mudado de posição na lista.</summary>
    private List<int> AncorasDaRolagem(int? mudou)
    {
        var ancoras = new List<int>();
        try
        {
            // -1 when the grid has no rows to show; then there are no anchors and the scroll stays
            // at the top.
            var primeira = grade.FirstDisplayedScrollingRowIndex;
            if(primeira < 0) return ancoras;
            // Collects up to 40 visible rows from the first one on screen; the row just changed is
            // skipped, so the view returns to its former neighbours.
            for(var i = primeira; i < grade.Rows.Count && ancoras.Count < 40; i++)
            {
                if(!grade.Rows[i].Visible) continue;
                if(grade.Rows[i].Tag is int codigo && codigo != mudou)
                    ancoras.Add(codigo);
            }
        }
        catch
        {
            // se não der pé, a rolagem simplesmente volta ao topo
        }
        return ancoras;
    }

    /// <summary>Manda a rolagem para a primeira linha guardada que ainda aparece na lista.</summary>
    private void VoltarRolagem(List<int> ancoras)
    {
        if(ancoras.Count == 0) return;
        try
        {
            // Code to row index over visible rows only; TryAdd keeps the first row when a code
            // appears twice.
            var posiLinha = new Dictionary<int, int>();
            foreach(DataGridViewRow linha in grade.Rows)
                if(linha.Visible && linha.Tag is int codigo)
                    posiLinha.TryAdd(codigo, linha.Index);
            // The first anchor still present wins: with anchors [12, 7, 30] and client 12 now
            // filtered out, the view scrolls to client 7's row.
            foreach(var codigo in ancoras)
            {
                if(posiLinha.TryGetValue(codigo, out var p))
                {
                    grade.FirstDisplayedScrollingRowIndex = p;
                    return;
                }
            }
        }
        catch
        {
            // se não der pé, a rolagem simplesmente volta ao topo
        }
    }

    /// <summary>Esconde as linhas que não batem com a caixa de pesquisa (nome ou telefone).</summary>
    private void AplicarFiltro()
    {
        var filtro = txtBusca.Text.Trim();
        // WinForms will not hide the row that holds the current cell, so the current cell is
        // cleared before any row is hidden.
        grade.CurrentCell = null; // a linha da célula atual não pode ser escondida
        foreach(DataGridViewRow linha in grade.Rows)
        {
            // Case-insensitive substring match on name or phone column; the phone cell holds "+"
            // plus the number or "sem WhatsApp", so searching "sem" lists the clients without
            // WhatsApp.
            linha.Visible = filtro.Length == 0
                || (Convert.ToString(linha.Cells["colCliente"].Value) ?? "").Contains(filtro, StringComparison.OrdinalIgnoreCase)
                || (Convert.ToString(linha.Cells["colTel"].Value) ?? "").Contains(filtro, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>Registra no diagnóstico, uma vez só, o que deu errado num pedaço da tela da rodada.</summary>
    private void FalhaDaTela(string onde, Exception ex)
    {
        try
        {
            // HashSet.Add returns false for a key already seen, so a failure that repeats on every
            // timer tick is logged once.
            if(!falhasVistas.Add(onde + "|" + ex.GetType().Name + "|" + ex.Message)) return; // a mesma, uma vez so
            // Up to five "at ..." stack frames with the "at " prefix removed, joined with " < ".
            var ondeNoCodigo = string.Join(" < ", (ex.StackTrace ?? "").Split('\n')
                .Select(l => l.Trim()).Where(l => l.StartsWith("at ")).Take(5)
                .Select(l => l[3..]));
            g.Diagnostico($"ERRO na tela da rodada ({onde}): {ex.GetType().Name}: {ex.Message} [{ondeNoCodigo}]");
        }
        catch { /* diagnostico so acrescenta informacao */ }
    }

    /// <summary>Redesenha a coluna de situação, os contadores e o título sem recriar as
    /// linhas nem mexer em quem está marcado.</summary>
    private void PintarSituacao()
    {
        // Called from the timer and after each action, possibly on another thread or while the
        // form is closing.
        if(IsDisposed || Disposing) return;
        // BeginInvoke can throw when the window handle is already gone; that case is ignored.
        if(InvokeRequired) { try { BeginInvoke(PintarSituacao); } catch { } return; }
        try
        {
            // Title, rows, counters and buttons each run in their own try, so a failure in one
            // part still lets the others refresh.
            var aguardandoConferir = BrinoNor.FenbeRo.PlanilhaFila.Quantidade;
            Text = "Rodada de pedidos"
                   + (aguardandoConferir > 0 ? $" — {aguardandoConferir} alteração(ões) esperando a planilha ser liberada" : "");
        }
        catch(Exception ex) { FalhaDaTela("título", ex); }
        PintarLinhas();
        try
        {
            var (perguntados, jaMandaram, lancados, semCompra, aguardando) = g.Resumo();
            inMarcados.Valor = marcados.Count.ToString();
            inPerguntados.Valor = perguntados.ToString();
            inAguardando.Valor = aguardando.ToString();
            inLancados.Valor = lancados.ToString();
            inSem.Valor = semCompra.ToString();
            // sem ninguém esperando resposta, o número fica cinza
            inAguardando.Cor = aguardando > 0 ? Tela.ValorAmarelo : Color.FromArgb(160, 160, 168);
        }
        catch(Exception ex) { FalhaDaTela("contadores", ex); }
        try { AtualizarBotoes(); } catch(Exception ex) { FalhaDaTela("botões", ex); }
    }

    /// <summary>Reescreve a situação e a hora do pedido de cada linha, sem recriar as linhas.</summary>
    private void PintarLinhas()
    {
        if(grade == null || grade.IsDisposed) return;
        // Columns are looked up by name and the method stops if either is missing.
        int colSit = grade.Columns["colSit"]?.Index ?? -1;
        int colHora = grade.Columns["colHora"]?.Index ?? -1;
        if(colSit < 0 || colHora < 0) return;
        // Writing cell values raises CellValueChanged; carregando makes that handler ignore these
        // writes.
        carregando = true;
        try
        {
            var linhaDoCodigo = new Dictionary<int, ClienteRodada>();
            // ToList iterates over a copy of g.Clients; TryAdd keeps the first client when a code
            // repeats.
            foreach(var c in g.Clientes.ToList())
                linhaDoCodigo.TryAdd(c.Codigo, c);
            // quem não tem WhatsApp tem a situação própria
            var semWhatsApp = new HashSet<int>();
            foreach(var c in g.SemWhatsApp)
                semWhatsApp.Add(c.Codigo);
            foreach(DataGridViewRow linha in grade.Rows)
            {
                try
                {
                    if(linha.Tag is not int codigo) continue;

                    // A code absent from the regular clients but listed without WhatsApp only gets
                    // its situation text; no state Tag is set, so its dot stays in state 0.
                    if(!linhaDoCodigo.ContainsKey(codigo) && semWhatsApp.Contains(codigo))
                    {
                        var texto = g.SituacaoSemWhatsApp(codigo, repetem.Contains(codigo));
                        linha.Cells[colSit].Value = texto;
                        linha.Cells[colSit].ToolTipText = texto;
                        continue;
                    }
                    if(linha.Tag is not int codigoCliente) continue;
                    if(!linhaDoCodigo.TryGetValue(codigoCliente, out var c)) continue;
                    // Text and state come from g.Situacao; the state is stored as an int in the
                    // Tag, where CellPainting reads it.
                    var (textoC, estadoC) = g.Situacao(c);
                    var celula = linha.Cells[colSit];
                    celula.Value = textoC;
                    celula.Tag = (int)estadoC;
                    celula.ToolTipText = textoC;
                    linha.Cells[colHora].Value = g.QuandoPediu(c);
                }
                catch(Exception ex) { FalhaDaTela("linha da lista", ex); }
            }
            // Repaints the whole situation column so each dot is redrawn with its current Tag
            // colour.
            grade.InvalidateColumn(colSit);
        }
        catch(Exception ex) { FalhaDaTela("lista", ex); }
        finally { carregando = false; }
    }

    private void AtualizarBotoes()
    {
        var qtd = marcados.Count;
        btPedir.Text = qtd > 0 ? $"Pedir aos marcados ({qtd})" : "Pedir aos marcados";

        // Same arguments as in Cobrar, so the number on the button matches the list Cobrar would
        // use.
        var paraCobrar = g.ParaCobrar(30, 1).Count;
        btCobrar.Text = paraCobrar > 0 ? $"Cobrar quem não enviou ({paraCobrar})" : "Cobrar quem não enviou";

        // Asking needs at least one ticked client and chasing at least one candidate, and neither
        // is allowed while ocupado.
        btPedir.Enabled = qtd > 0 && !ocupado;
        btCobrar.Enabled = paraCobrar > 0 && !ocupado;
        inMarcados.Valor = qtd.ToString();
    }

    /// <summary>Uma ação (pedir, cobrar, limpar, reprocessar) ou uma recarga da lista está em andamento.</summary>
    private bool ocupado;

    private void Travar(bool travar)
    {
        // Locking sets ocupado as well, so the timer-driven AtualizarBotoes and Recarregar respect
        // the lock.
        ocupado = travar;
        btPedir.Enabled = btCobrar.Enabled = btAgradecer.Enabled = btAtualizar.Enabled
            = btLimpar.Enabled = btReset.Enabled = btReprocessar.Enabled = !travar;
        // On unlock the count-based rules are applied again, so Pedir and Cobrar do not stay
        // enabled with nobody to act on.
        if(!travar) AtualizarBotoes();
    }

    // ----- ações -----------------------------------------------------------

    private async Task Pedir()
    {
        // Only ticked clients present in g.Clientes are targeted; clients without WhatsApp come
        // from another list and are left out.
        var alvo = g.Clientes.Where(c => marcados.Contains(c.Codigo)).ToList();
        if(alvo.Count == 0) return;

        // The preview in the confirmation fills in the first target's name.
        var msg = g.Montar(g.Config.MsgPedir, alvo[0].Apelido);
        var mensagemConfirmacao = g.SoObservar
            ? $"MODO SÓ OBSERVAR: nenhuma mensagem vai sair. Marcar {alvo.Count} cliente(s) como perguntados (só simulação, para testar a rodada)?\n(quem já tem venda ou já foi perguntado hoje é pulado)\n\n\"{msg}\""
            : $"Mandar a mensagem abaixo para {alvo.Count} cliente(s) marcado(s)?\n(quem já tem venda ou já foi perguntado hoje é pulado)\n\n\"{msg}\"";
        if(MessageBox.Show(this, mensagemConfirmacao, "Pedir pedidos", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

        Travar(true);
        Info(g.SoObservar ? "Simulando, nada será enviado..." : "Enviando, um de cada vez...");
        var n = await g.Pedir(alvo);
        Travar(false);
        PintarSituacao();
        var blocos = new List<string>();
        // The skip counters are read from g after the call; for n=3 and PulouVenda=2 the status
        // reads "3 mensagem(ns) colocada(s) na fila de envio. 2 pulado(s) ...".
        if(n > 0) blocos.Add(g.SoObservar ? $"{n} cliente(s) marcado(s) como perguntados (modo só observar: nada foi enviado)" : $"{n} mensagem(ns) colocada(s) na fila de envio");
        if(g.PulouVenda > 0) blocos.Add($"{g.PulouVenda} pulado(s) por já terem venda hoje/amanhã (ligue o \"Modo teste\" nos ajustes para testar)");
        if(g.PulouJaPerguntado > 0) blocos.Add($"{g.PulouJaPerguntado} já foram perguntados hoje (use \"Resetar hoje\" para repetir)");
        if(g.PulouJaMandou > 0) blocos.Add($"{g.PulouJaMandou} já mandaram o pedido hoje antes da pergunta (não perguntei de novo; veja a situação)");
        if(g.NaoEnviou > 0) blocos.Add($"{g.NaoEnviou} não saíram: o WhatsApp não está conectado");
        // Green when at least one client was handled, orange when nothing was.
        Info((blocos.Count > 0 ? string.Join(". ", blocos) : "Nada foi enviado") + ".", n > 0 ? 1 : 2);
    }

    private async Task Cobrar()
    {
        var alvo = g.ParaCobrar(30, 1);
        if(alvo.Count == 0) return;

        // At most eight names are listed: with 11 targets it shows eight names followed by "e mais
        // 3".
        var lista = string.Join(", ", alvo.Take(8).Select(c => c.Apelido)) + (alvo.Count > 8 ? $" e mais {alvo.Count - 8}" : "");
        var msgConfirmacao = g.SoObservar
            ? $"MODO SÓ OBSERVAR: nada vai sair. Marcar {alvo.Count} cliente(s) como cobrados (só simulação)?"
            : $"Cobrar {alvo.Count} cliente(s) que não responderam?";
        // The preview of the chase message is built with an empty name.
        if(MessageBox.Show(this, $"{msgConfirmacao}\n\n{lista}\n\n\"{g.Montar(g.Config.MsgCobrar, "")}\"", "Cobrar pedidos", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

        Travar(true);
        Info(g.SoObservar ? "Simulando, nada será enviado..." : "Enviando, um de cada vez...");
        var n = await g.Cobrar(alvo);
        Travar(false);
        PintarSituacao();
        Info(g.SoObservar ? $"{n} cobrança(s) simulada(s): modo só observar, nada foi enviado." : $"{n} cobrança(s) colocada(s) na fila de envio.", n > 0 ? 1 : 2);
    }

    /// <summary>Apaga da planilha o pedido que ficou da semana passada de quem não mandou
    /// pedido nenhum hoje, e pinta a linha do cliente de amarelo. Se a planilha estiver
    /// aberta, a alteração fica guardada para depois.</summary>
    private async Task Limpar()
    {
        var alvo = g.ParaLimpar();
        // An empty list gets an orange status and no dialog.
        if(alvo.Count == 0)
        {
            Info("Ninguém para limpar agora: todos já mandaram pedido, foram limpos ou ainda não foram perguntados.", 2);
            return;
        }
        // Up to ten names, the rest summed as "e mais N".
        var lista = string.Join(", ", alvo.Take(10).Select(c => c.Apelido)) + (alvo.Count > 10 ? $" e mais {alvo.Count - 10}" : "");
        if(MessageBox.Show(this, $"Apagar da planilha o pedido de {alvo.Count} cliente(s) que não mandaram pedido e pintar a linha de amarelo?\n\n{lista}\n\n(é feita cópia de segurança da planilha antes)", "Limpar quem não pediu", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;

        Travar(true);
        Info("Limpando a planilha...");
        var n = await g.LimparSemPedido(alvo);
        Travar(false);
        PintarSituacao();
        Info($"{n} cliente(s) sem pedido: linha limpa e pintada de amarelo (ou guardada, se a planilha estiver aberta).", 1);
    }

    private async Task Agradecer()
    {
        // No confirmation here; g.AgradecerPendentes works out who is still owed a thank-you.
        Travar(true);
        var n = await g.AgradecerPendentes();
        Travar(false);
        PintarSituacao();
        Info(n > 0
            ? (g.SoObservar ? $"{n} agradecimento(s) simulado(s): modo só observar, nada foi enviado." : $"{n} agradecimento(s) colocado(s) na fila de envio.")
            : "Não há ninguém com pedido lançado esperando agradecimento.", n > 0 ? 1 : 0);
    }

    /// <summary>Diálogo simples com um campo de hora (HH:mm). Devolve a hora escolhida,
    /// ou <c>null</c> se o operador cancelar ou for um horário ainda não chegado hoje.</summary>
    private DateTime? PedirHorarioReprocessar()
    {
        // Defaults to noon today, or to midnight when it is not yet noon, so the default is never
        // in the future.
        var padrao = DateTime.Today.AddHours(12);
        if(padrao > DateTime.Now) padrao = DateTime.Today; // antes do meio-dia: desde a meia-noite

        using var tela = new Form
        {
            Text = "Reprocessar desde…",
            StartPosition = FormStartPosition.CenterParent,
            FormBorderStyle = FormBorderStyle.FixedDialog,
            MaximizeBox = false,
            MinimizeBox = false,
            ShowInTaskbar = false,
            ClientSize = new Size(Desenho.Dp(this, 520), Desenho.Dp(this, 330)),
            BackColor = Tela.FundoPainel,
            Font = new Font("Segoe UI", 9.5f)
        };
        tela.Controls.Add(new Label
        {
            Text = "Apaga as conversas guardadas neste computador a partir do horário abaixo, puxa tudo de novo do WhatsApp (Whapi) e a IA lê as mensagens outra vez, como se tivessem acabado de chegar.\n\n• Não manda nada aos clientes (só funciona com \"Só observar\" ligado).\n• Os pedidos lançados de novo substituem a linha do cliente na planilha, mas um acréscimo cujo pedido é de ANTES do horário é somado outra vez. Para comparar certinho, escolha um horário antes dos primeiros pedidos do dia.\n• Se a internet cair na busca, nada é apagado.",
            ForeColor = Tela.TextoSuave,
            Location = new Point(Desenho.Dp(this, 18), Desenho.Dp(this, 16)),
            Size = new Size(tela.ClientSize.Width - Desenho.Dp(this, 36), Desenho.Dp(this, 200))
        });
        tela.Controls.Add(new Label
        {
            Text = "A partir de hoje às",
            AutoSize = true,
            ForeColor = Tela.TextoSuave,
            Location = new Point(Desenho.Dp(this, 18), Desenho.Dp(this, 232))
        });
        var cHora = new DateTimePicker
        {
            Format = DateTimePickerFormat.Custom,
            CustomFormat = "HH:mm",
            ShowUpDown = true,
            Width = Desenho.Dp(this, 80),
            Location = new Point(Desenho.Dp(this, 150), Desenho.Dp(this, 228)),
            Value = padrao,
        };
        tela.Controls.Add(cHora);
        var botaoOk = new Button { Text = "Reprocessar", DialogResult = DialogResult.OK };
        var botaoX = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
        Preparar(botaoOk, Tela.Vermelho, this, 130, true);
        Preparar(botaoX, Tela.BotaoNeutro, this, 110);
        botaoOk.Location = new Point(tela.ClientSize.Width - Desenho.Dp(this, 130) - Desenho.Dp(this, 18), Desenho.Dp(this, 280));
        botaoX.Location = new Point(botaoOk.Left - Desenho.Dp(this, 110) - Desenho.Dp(this, 8), Desenho.Dp(this, 280));
        tela.Controls.AddRange(new Control[] { botaoOk, botaoX });
        tela.AcceptButton = botaoOk;
        tela.CancelButton = botaoX;
        // Cancel or closing the dialog returns null, which the caller treats as giving up.
        if(tela.ShowDialog(this) != DialogResult.OK) return null;

        var hoje = DateTime.Today;
        // Only the picker's time of day counts, added to today's date; whatever date it holds is
        // ignored.
        var quando = hoje.Add(cHora.Value.TimeOfDay);
        // A time still ahead today is rejected: at 10:15, choosing 11:00 shows the notice and
        // returns null.
        if(quando > DateTime.Now)
        {
            MessageBox.Show(this, "Esse horário ainda não chegou hoje.", "Reprocessar desde…", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return null;
        }
        return quando;
    }

    /// <summary>Abre um diálogo para o operador trocar o texto das mensagens. Os
    /// códigos ({saudacao}, {nome}, {prazo}) viram botões: clique para inserir onde
    /// o cursor estiver.</summary>
    private void EditarTextos()
    {
        // Borderless form with a blue background; the panel inset by 2 px on every side leaves a
        // thin blue frame.
        using var tela = new Form
        {
            Text = "Mensagens da rodada",
            StartPosition = FormStartPosition.CenterParent,
            FormBorderStyle = FormBorderStyle.None,
            ShowInTaskbar = false,
            ClientSize = new Size(Desenho.Dp(this, 600), Desenho.Dp(this, 700)),
            BackColor = Tela.Azul,
            Font = new Font("Segoe UI", 9.5f),
            KeyPreview = true
        };
        // borda azul fina para o diálogo ficar destacado
        var painel = new Panel { Location = new Point(2, 2), Size = new Size(tela.ClientSize.Width - 4, tela.ClientSize.Height - 4), BackColor = Tela.FundoPainel };
        tela.Controls.Add(painel);

        painel.Controls.Add(new Label { Text = "MENSAGENS DA RODADA", Font = new Font("Segoe UI", 12f, FontStyle.Bold), ForeColor = Color.White, Location = new Point(Desenho.Dp(this, 18), Desenho.Dp(this, 14)), AutoSize = true });
        painel.Controls.Add(new Label
        {
            Text = "Escreva como você fala com seus clientes. Use os atalhos abaixo para o programa preencher a saudação, o nome e a hora limite.",
            ForeColor = Tela.TextoSuave,
            Location = new Point(Desenho.Dp(this, 18), Desenho.Dp(this, 44)),
            Size = new Size(painel.Width - Desenho.Dp(this, 36), Desenho.Dp(this, 38))
        });

        // The message box that last had focus, where the code buttons insert their text.
        TextBox? ultimo = null;
        var codigos = new (string Codigo, string Descricao)[]
        {
            ("{saudacao}", "Bom dia / Boa tarde / Boa noite"),
            ("{nome}", "apelido do cliente"),
            ("{prazo}", "hora limite")
        };
        var esquerda = Desenho.Dp(this, 18);
        foreach(var codigo in codigos)
        {
            // Buttons take no Tab stop; a click still runs the handler, which puts focus back in
            // the text box.
            var bt = new Button { Text = codigo.Codigo, Location = new Point(esquerda, Desenho.Dp(this, 84)), Size = new Size(Desenho.Dp(this, 100), Desenho.Dp(this, 28)), TabStop = false };
            Tela.EstilizarBotao(bt, Tela.BotaoNeutro);
            dicas.SetToolTip(bt, "Insere " + codigo.Codigo + " (" + codigo.Descricao + ") onde está o cursor");
            bt.Click += (s, e) =>
            {
                if(ultimo == null) return;
                // SelectedText replaces the selection, or inserts at the caret when nothing is
                // selected.
                ultimo.SelectedText = codigo.Codigo;
                ultimo.Focus();
            };
            painel.Controls.Add(bt);
            esquerda += bt.Width + Desenho.Dp(this, 8);
        }

        // Local builder: a caption at y and a multi-line box 24 dp below it, registered as the
        // insert target when it gets focus.
        TextBox Campo(string titulo, string valor, int y)
        {
            painel.Controls.Add(new Label { Text = titulo, ForeColor = Color.White, Location = new Point(Desenho.Dp(this, 18), Desenho.Dp(this, y)), AutoSize = true });
            var txt = new TextBox
            {
                Multiline = true,
                Text = valor,
                Location = new Point(Desenho.Dp(this, 18), Desenho.Dp(this, y + 24)),
                Size = new Size(painel.Width - Desenho.Dp(this, 36), Desenho.Dp(this, 70)),
                BackColor = Tela.FundoCampo,
                ForeColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle,
                ScrollBars = ScrollBars.Vertical
            };
            var t = txt;
            txt.GotFocus += (s, e) => ultimo = t;
            painel.Controls.Add(txt);
            return txt;
        }

        var txtPedir = Campo("Pedir o pedido", g.Config.MsgPedir, 128);
        // This local txtCobrar is the dialog's box and hides the field of the same name inside
        // this method.
        var txtCobrar = Campo("Cobrar quem não enviou", g.Config.MsgCobrar, 238);
        var txtAgradecer = Campo("Agradecer (vazio = usa \"Anotado ✅\")", g.Config.MsgAgradecer, 348);
        var txtSaudacao = Campo("Responder \"oi\" de cliente (vazio = não responde)", g.Config.MsgSaudacao, 458);
        // Until another box gets focus, the code buttons insert into the ask message.
        ultimo = txtPedir;

        var btSalvar = new Button { Text = "Salvar", Location = new Point(painel.Width - Desenho.Dp(this, 250), painel.Height - Desenho.Dp(this, 66)), Size = new Size(Desenho.Dp(this, 112), Desenho.Dp(this, 40)) };
        var btCancelar = new Button { Text = "Cancelar", Location = new Point(painel.Width - Desenho.Dp(this, 128), painel.Height - Desenho.Dp(this, 66)), Size = new Size(Desenho.Dp(this, 110), Desenho.Dp(this, 40)) };
        painel.Controls.AddRange(new Control[] { btSalvar, btCancelar });
        Tela.EstilizarDialogo(tela, btSalvar, btCancelar, null, true, true);
        btSalvar.Click += (s, e) => tela.DialogResult = DialogResult.OK;
        btCancelar.Click += (s, e) => tela.DialogResult = DialogResult.Cancel;
        // No AcceptButton, so Enter adds a new line in the multi-line boxes instead of closing the
        // dialog.
        tela.AcceptButton = null;
        if(tela.ShowDialog(this) != DialogResult.OK) return;

        // Ask and chase messages cannot be emptied: blank text keeps the saved message. Thank-you
        // and greeting may be empty, as their captions describe.
        g.Config.MsgPedir = txtPedir.Text.Trim().Length > 0 ? txtPedir.Text.Trim() : g.Config.MsgPedir;
        g.Config.MsgCobrar = txtCobrar.Text.Trim().Length > 0 ? txtCobrar.Text.Trim() : g.Config.MsgCobrar;
        g.Config.MsgAgradecer = txtAgradecer.Text.Trim();
        g.Config.MsgSaudacao = txtSaudacao.Text.Trim();
        g.SalvarConfig();
    }

    /// <summary>Confere o texto dos horários de cobrar ("13:30; 14:15"): aceita, padroniza em
    /// HH:mm e salva. Se não deu para entender nenhum, avisa e volta ao que estava salvo.</summary>
    private void CorrigirHoraCobrar()
    {
        // Leave can fire while the settings are being loaded; the check is skipped then.
        if(carregando) return;
        var horas = RodadaGestor.HorasDe(txtCobrar.Text);
        // Non-empty text with no readable time shows the warning and puts the saved times back in
        // the box, and nothing is saved.
        if(horas.Count == 0 && txtCobrar.Text.Trim().Length > 0)
        {
            MessageBox.Show(this, "Não entendi os horários de cobrar. Use, por exemplo: 13:30; 14:15",
                "Cobrar às", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtCobrar.Text = string.Join("; ", RodadaGestor.HorasDe(g.Config.HoraCobrar).Select(h => h.ToString("hh\\:mm"))); // refaz o campo
            return;
        }
        else
            txtCobrar.Text = string.Join("; ", horas.Select(h => h.ToString("hh\\:mm"))); // 13:30; 14:15
        SalvarAjustes();
    }

    /// <summary>Linha de um cliente com WhatsApp. Quem sempre repete não pode ser marcado
    /// para pedir e aparece em azul claro.</summary>
    private void AdicionarLinha(ClienteRodada c, bool rep) // rep = o cliente sempre repete
    {
        // Seven values in column order: ticked only if marked and not repeating, name, "+" and
        // phone, purchase count ("3x em 90 dias" for 3, "—" for 0), empty time, repeat flag, empty
        // situation; PintarLinhas fills the blanks.
        var i = grade.Rows.Add(marcados.Contains(c.Codigo) && !rep, c.Apelido, "+" + c.Telefone, c.NoDia > 0 ? $"{c.NoDia}x em 90 dias" : "—", "", rep, "");
        var linha = grade.Rows[i];
        // The Tag holds the client code, the only link from a row back to its client in every
        // handler.
        linha.Tag = c.Codigo;
        // quem sempre repete não pode ser perguntado nem cobrado: o quadradinho
        // ativo é o "Repete", e aqui não tem como marcar nem cobrar
        if(rep)
        {
            // For a repeating client the ask checkbox is read-only and the row is light blue.
            linha.Cells[0].ReadOnly = true;
            linha.Cells[0].ToolTipText = "Sempre repete: não é perguntado nem cobrado. Se ele mandar alguma coisa, a IA lê e troca na planilha.";
            linha.DefaultCellStyle.ForeColor = Color.FromArgb(150, 196, 240);
        }
    }

    /// <summary>Linha de quem não tem WhatsApp: não pode ser marcado para pedir, o telefone
    /// aparece como "sem WhatsApp" e a linha fica cinza (azul claro se sempre repete).</summary>
    private void AdicionarLinhaSemWhatsApp(ClienteRodada c, bool rep, int colRep)
    {
        // The ask box is always unticked, the phone column shows "sem WhatsApp", and the situation
        // text is filled in here rather than left to PintarLinhas.
        var i = grade.Rows.Add(false, c.Apelido, "sem WhatsApp", c.NoDia > 0 ? $"{c.NoDia}x em 90 dias" : "—", "", rep, g.SituacaoSemWhatsApp(c.Codigo, rep));
        var linha = grade.Rows[i];
        linha.Tag = c.Codigo;
        // The ask checkbox is locked for every row of this kind.
        linha.Cells[0].ReadOnly = true;
        linha.Cells[0].ToolTipText = "Sem WhatsApp: não recebe a pergunta do pedido.";
        linha.Cells[colRep].ToolTipText = "Sempre repete: no primeiro pedido que a IA lançar no dia, a linha dele na planilha é pintada de azul (as quantidades não mudam).";
        // Light blue when the client always repeats, grey otherwise.
        linha.DefaultCellStyle.ForeColor = rep ? Color.FromArgb(150, 196, 240) : Color.FromArgb(128, 128, 136);
    }
}
