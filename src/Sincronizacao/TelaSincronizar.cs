/*
 * Screen for the phone app's sync settings. On Load it asks the server whether the app is on, and
 * the checkbox sends any change back after confirmation. The buttons run a normal or full sync
 * through SincronizadorApp.Executar, and the auto-sync, order-days and task options are written
 * into SincronizadorApp.Estado on each change. Two flags, carregando and ajustandoAtivo, stop
 * changes the code itself makes to the checkboxes from saving options or calling the server.
 * Handlers for SincronizadorApp.Terminou and ComandosApp.SituacaoMudou post their UI work through
 * BeginInvoke, and both are unsubscribed when the form is disposed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;

namespace BrinoNor.Sincronizacao;

/// <summary>
/// Tela do aplicativo de celular: ligado/desligado, aparelhos autorizados, a sincronização de agora
/// e as opções da sincronização automática.
/// </summary>
internal sealed class TelaSincronizar : Form
{
    private readonly Button BtSincronizar = new();
    private readonly Button BtReenviar = new();
    private readonly CheckBox CbAtivo = new();
    private readonly Label LbAtivo = new();
    /// <summary>
    /// True only while MostrarAtivo sets CbAtivo.Checked, so the CheckedChanged this raises does
    /// not reach AoMudarAtivo and send the same value back to the server.
    /// </summary>
    private bool ajustandoAtivo;
    private readonly Button BtAparelhos = new();
    private readonly CheckBox CbAutomatico = new();
    private readonly NumericUpDown NumMinutos = new();
    private readonly NumericUpDown NumDias = new();
    private readonly CheckBox CbManter = new();
    private readonly CheckBox CbTarefas = new();
    private readonly Label LbSituacao = new();
    private readonly Label LbResultado = new();
    private readonly TextBox TxtLog = new();

    /// <summary>
    /// Starts true so that loading the stored options into the controls does not fire SalvarOpcoes
    /// or AoMudarManter. It is cleared at the end of the constructor and set again briefly in
    /// AoMudarManter to uncheck CbManter without side effects.
    /// </summary>
    private bool carregando = true;

    public TelaSincronizar()
    {
        BackColor = Tela.Fundo;
        ForeColor = Color.White;
        Font = new Font("Segoe UI", 10F);
        ClientSize = new Size(640, 650);
        FormBorderStyle = FormBorderStyle.None;

        Controls.Add(new Label
        {
            Text = "SINCRONIZAR COM O APLICATIVO",
            AutoSize = true,
            Location = new Point(9, 4),
            Font = new Font("Segoe UI", 14F, FontStyle.Bold)
        });
        Controls.Add(new Label
        {
            Text = "O aplicativo trabalha pela internet, com o BrinoNor fechado. Aqui o BrinoNor busca o que os celulares lançaram (vendas, compras, clientes, fornecedores e produtos novos), grava no banco SEM imprimir nada e envia ao app o que mudou: cadastros, preços e os pedidos recentes.",
            Font = new Font("Segoe UI", 9.5F),
            ForeColor = Tela.TextoSuave,
            Location = new Point(11, 38),
            Size = new Size(620, 62)
        });

        CbAtivo.AutoSize = true;
        CbAtivo.Text = "Aplicativo ligado";
        CbAtivo.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
        CbAtivo.Location = new Point(11, 108);
        // Stays disabled until the server state is known; MostrarAtivo is what enables it.
        CbAtivo.Enabled = false;
        CbAtivo.CheckedChanged += async (_, _) => await AoMudarAtivo();
        Controls.Add(CbAtivo);

        Botao(BtAparelhos, "Aparelhos e QR code", 436, 102, 194, Tela.Verde);
        BtAparelhos.Click += (_, _) =>
        {
            // Modal dialog, disposed as soon as it closes.
            using var t = new TelaAparelhos();
            t.ShowDialog(this);
        };
        Controls.Add(BtAparelhos);

        LbAtivo.Font = new Font("Segoe UI", 9F);
        LbAtivo.ForeColor = Tela.TextoSuave;
        LbAtivo.Location = new Point(31, 142);
        LbAtivo.Size = new Size(600, 34);
        LbAtivo.Text = "Consultando o servidor…";
        Controls.Add(LbAtivo);

        Botao(BtSincronizar, "Sincronizar agora", 11, 178, 190, Tela.Azul);
        // False asks for a normal sync; the other button passes true only after the user confirms.
        BtSincronizar.Click += async (_, _) => await Rodar(false);
        Controls.Add(BtSincronizar);

        Botao(BtReenviar, "Reenviar tudo", 211, 178, 150, Tela.BotaoNeutro);
        Controls.Add(BtReenviar);
        BtReenviar.Click += async (_, _) =>
        {
            if (MessageBox.Show("Reenviar TODOS os cadastros e pedidos ao app, mesmo os que não mudaram?\n\nPode levar alguns minutos.",
                    "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                await Rodar(true);
        };

        LbResultado.Font = new Font("Segoe UI", 9.5F);
        LbResultado.ForeColor = Tela.TextoSuave;
        LbResultado.Location = new Point(11, 226);
        LbResultado.Size = new Size(620, 40);
        Controls.Add(LbResultado);

        CbAutomatico.AutoSize = true;
        CbAutomatico.Text = "Sincronizar sozinho a cada";
        CbAutomatico.Margin = new Padding(0, 5, 6, 0);
        CbAutomatico.CheckedChanged += (_, _) => SalvarOpcoes();

        // The range is set before the constructor assigns the stored value, and that value is
        // clamped to the same range, so setting Value cannot throw.
        Numero(NumMinutos, 2, 240);
        Controls.Add(Linha(11, 272, CbAutomatico, NumMinutos, Texto("minutos, com o BrinoNor aberto")));
        Numero(NumDias, 1, 365);
        Controls.Add(Linha(11, 310, Texto("Enviar ao app os pedidos dos últimos"), NumDias, Texto("dias")));

        CbManter.AutoSize = true;
        CbManter.Text = "Manter o BrinoNor sempre aberto neste computador";
        CbManter.Location = new Point(11, 342);
        CbManter.CheckedChanged += (_, _) => AoMudarManter();
        Controls.Add(CbManter);
        Controls.Add(Explicacao(11, 364, "O app só troca dados com o BrinoNor aberto. Marcando, o BrinoNor abre junto com o Windows, abre sozinho em até 5 minutos se alguém fechar e o X só esconde a janela perto do relógio (igual ao robô do WhatsApp). O computador não entra em suspensão."));

        CbTarefas.AutoSize = true;
        CbTarefas.Text = "Executar as tarefas que o aplicativo pedir";
        CbTarefas.Location = new Point(11, 416);
        CbTarefas.CheckedChanged += (_, _) => SalvarOpcoes();
        Controls.Add(CbTarefas);
        Controls.Add(Explicacao(11, 438, "O app mostra as tarefas do BrinoNor e só tem o botão Executar: quem executa (NF-e, boleto, impressão, WhatsApp) é este BrinoNor, com ele aberto. Criar e editar tarefas continua em Ferramentas > Tarefas. Pedido que o BrinoNor não pegar em 10 minutos é cancelado."));

        // ── Resultado e log ────────────────────────────────────
        LbSituacao.Font = new Font("Segoe UI", 9F);
        LbSituacao.ForeColor = Tela.TextoSuave;
        LbSituacao.Location = new Point(11, 484);
        LbSituacao.Size = new Size(620, 18);
        Controls.Add(LbSituacao);

        TxtLog.Multiline = true;
        TxtLog.ReadOnly = true;
        TxtLog.ScrollBars = ScrollBars.Vertical;
        TxtLog.BackColor = Tela.FundoCampo;
        TxtLog.ForeColor = Color.Gainsboro;
        TxtLog.BorderStyle = BorderStyle.FixedSingle;
        TxtLog.Font = new Font("Consolas", 9.5F);
        TxtLog.Location = new Point(11, 506);
        TxtLog.Size = new Size(618, 68);
        Controls.Add(TxtLog);

        Controls.Add(new Label
        {
            Text = "Celular novo (QR code, ou CPF da empresa + CPF e senha do funcionário): entra direto, sem ninguém precisar liberar. Quem controla é o BrinoNor: em \"Aparelhos e QR code\" você vê os celulares e desconecta. Se a conta ficar bloqueada ou vencida, ou se o aplicativo for desligado aqui, o aplicativo para de funcionar.",
            Font = new Font("Segoe UI", 9F),
            ForeColor = Tela.TextoSuave,
            Location = new Point(11, 580),
            Size = new Size(620, 62)
        });

        var opcoes = SincronizadorApp.Estado;
        CbAutomatico.Checked = opcoes.Automatico;
        // A stored 1 shows as 2, and a stored 500 shows as 240; the clamped value is only saved if
        // a control change later calls SalvarOpcoes.
        NumMinutos.Value = Math.Clamp(opcoes.Minutos, 2, 240);
        NumDias.Value = Math.Clamp(opcoes.DiasPedidos, 1, 365);
        // A saved ManterAberto of true still shows unchecked when ManterLigado reports it is not
        // installed, so the box reflects what is really in place.
        CbManter.Checked = opcoes.ManterAberto && ManterLigado.Instalado;
        CbTarefas.Checked = opcoes.ExecutarTarefasDoApp;

        // Labels are filled while carregando is still true; the flag is cleared only after every
        // control holds its stored value.
        MostrarUltima();
        MostrarSituacao();
        carregando = false;

        // The server is queried on Load, not in the constructor; CarregarAtivo checks IsDisposed
        // after the await because the form can close while the request is pending.
        Load += async (_, _) => await CarregarAtivo();
        SincronizadorApp.Terminou += AoTerminar;
        ComandosApp.SituacaoMudou += AoMudarSituacao;
        // The events are reached through the type name, so without removing these handlers they
        // would keep referencing this form and call into it after disposal.
        Disposed += (_, _) =>
        {
            SincronizadorApp.Terminou -= AoTerminar;
            ComandosApp.SituacaoMudou -= AoMudarSituacao;
        };
    }

    /// <summary>
    /// X is shifted by 20 so the text sits indented under the checkbox placed just above it.
    /// </summary>
    private static Label Explicacao(int x, int y, string texto)
        => new()
        {
            Font = new Font("Segoe UI", 9F),
            ForeColor = Tela.TextoSuave,
            Location = new Point(x + 20, y),
            Size = new Size(600, 44),
            Text = texto
        };

    private static void Botao(Button bt, string texto, int x, int y, int largura, Color cor)
    {
        bt.Text = texto;
        bt.Location = new Point(x, y);
        bt.Size = new Size(largura, 38);
        bt.FlatStyle = FlatStyle.Flat;
        bt.FlatAppearance.BorderSize = 0;
        bt.BackColor = cor;
        bt.ForeColor = Color.White;
        bt.Cursor = Cursors.Hand;
        bt.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
    }

    /// <summary>
    /// Instance method because each number box is wired to SalvarOpcoes, which reads this form's
    /// controls.
    /// </summary>
    private void Numero(NumericUpDown n, int min, int max)
    {
        n.Size = new Size(64, 27);
        n.Margin = new Padding(0, 2, 6, 0);
        n.Minimum = min;
        n.Maximum = max;
        n.TextAlign = HorizontalAlignment.Center;
        n.BackColor = Tela.FundoCampo;
        n.ForeColor = Color.White;
        n.ValueChanged += (_, _) => SalvarOpcoes();
    }

    private static Label Texto(string texto)
        => new() { AutoSize = true, Text = texto, Margin = new Padding(0, 5, 6, 0) };

    /// <summary>
    /// Single row that does not wrap and sizes itself to its controls, so label, number box and
    /// label stay on one line at the given point.
    /// </summary>
    private static FlowLayoutPanel Linha(int x, int y, params Control[] controles)
    {
        var p = new FlowLayoutPanel
        {
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink,
            WrapContents = false,
            FlowDirection = FlowDirection.LeftToRight,
            Location = new Point(x, y),
            Margin = Padding.Empty,
            Padding = Padding.Empty,
            BackColor = Color.Transparent
        };
        p.Controls.AddRange(controles);
        return p;
    }

    /// <summary>
    /// The text describes what the next click would do: when on, it explains the effect of
    /// unchecking; when off, it is shown in yellow as a warning.
    /// </summary>
    private void MostrarAtivo(bool ligado)
    {
        ajustandoAtivo = true;
        CbAtivo.Checked = ligado;
        CbAtivo.Enabled = true;
        ajustandoAtivo = false;
        LbAtivo.ForeColor = ligado ? Tela.TextoSuave : Tela.ValorAmarelo;
        LbAtivo.Text = ligado
            ? "Desligando, nenhum celular entra nem troca dados, e este BrinoNor também para de sincronizar e de executar as tarefas do app. Os aparelhos continuam cadastrados."
            : "DESLIGADO: nenhum celular entra nem troca dados, e este BrinoNor não sincroniza nem executa tarefas do app. Marque para ligar de novo (os aparelhos continuam cadastrados).";
    }

    private async Task CarregarAtivo()
    {
        try
        {
            // The call without an argument only reads the state; AoMudarAtivo calls it with the
            // new value, and both decode the reply with LerAtivo.
            var r = await ServidorApp.Ativo();
            if (IsDisposed)
                return;
            if (r.Ok)
            {
                MostrarAtivo(ServidorApp.LerAtivo(r.Corpo));
            }
            else
            {
                LbAtivo.ForeColor = Tela.ValorAmarelo;
                LbAtivo.Text = $"Não consegui saber se o aplicativo está ligado: {r.Erro}";
            }
        }
        catch (Exception ex)
        {
            // Exceptions are only logged: the checkbox stays disabled and the label keeps its
            // waiting text.
            Global.Log($"Consultar se o aplicativo está ligado: {ex.Message}", "AppSync");
        }
    }

    private async Task AoMudarAtivo()
    {
        // Ignores changes made by MostrarAtivo or during construction.
        if (ajustandoAtivo || carregando)
            return;
        bool ligar = CbAtivo.Checked;
        // Only switching off asks for confirmation. Declining re-checks the box through
        // MostrarAtivo, whose flag keeps this handler from running a second time.
        if (!ligar && MessageBox.Show(this,
                "Desligar o aplicativo?\n\nTodos os celulares param na hora (não entram, não lançam pedido, não consultam nada) e este BrinoNor também para de sincronizar e de executar as tarefas do app.\n\nOs aparelhos continuam cadastrados: ao ligar de novo, voltam a funcionar sem ler o QR code outra vez.",
                "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
        {
            MostrarAtivo(true);
            return;
        }

        // Disabled for the duration of the request so a second click cannot start another toggle;
        // every path ends in MostrarAtivo, which re-enables it.
        CbAtivo.Enabled = false;
        LbAtivo.ForeColor = Tela.TextoSuave;
        LbAtivo.Text = ligar ? "Ligando…" : "Desligando…";
        try
        {
            var r = await ServidorApp.Ativo(ligar);
            if (IsDisposed)
                return;
            if (r.Ok)
                MostrarAtivo(ServidorApp.LerAtivo(r.Corpo));
            else
            {
                // On a failed reply the box goes back to its previous state, the opposite of
                // ligar, and the error is shown.
                MostrarAtivo(!ligar);
                MessageBox.Show(this, $"Não consegui {(ligar ? "ligar" : "desligar")} o aplicativo.\n\n{r.Erro}",
                    "CalteNia avisa", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        catch (Exception ex)
        {
            Global.Log($"Ligar/desligar o aplicativo: {ex.Message}", "AppSync");
            // An exception also restores the previous state, but only logs the message.
            if (!IsDisposed)
                MostrarAtivo(!ligar);
        }
    }

    /// <summary>
    /// Writes all four options at once, whatever control changed, then persists them. The situation
    /// line is refreshed because it depends on CbTarefas.
    /// </summary>
    private void SalvarOpcoes()
    {
        if (carregando)
            return;
        var e = SincronizadorApp.Estado;
        e.Automatico = CbAutomatico.Checked;
        e.Minutos = (int)NumMinutos.Value;
        e.DiasPedidos = (int)NumDias.Value;
        e.ExecutarTarefasDoApp = CbTarefas.Checked;
        e.Salvar();
        MostrarSituacao();
    }

    /// <summary>
    /// Checking installs the keep-open setup. Unchecking removes it only when the WhatsApp robot is
    /// not active, but ManterAberto is saved as false in both cases. Any text returned by Instalar
    /// or Remover is shown afterwards.
    /// </summary>
    private void AoMudarManter()
    {
        if (carregando)
            return;
        var e = SincronizadorApp.Estado;
        var pergunta = "";
        if (CbManter.Checked)
        {
            pergunta = ManterLigado.Instalar();
        }
        else if (!BrinoNor.WhatsApp.ChatWhatsApp.RoboAtivo)
        {
            // Com o robô do WhatsApp ativo, o BrinoNor continua precisando ficar aberto.
            pergunta = ManterLigado.Remover();
        }
        // If the box was checked but Instalar did not leave it installed, ficou is false: the box
        // is unchecked under carregando so this handler does not run again, and false is saved.
        bool ficou = CbManter.Checked && ManterLigado.Instalado;
        if (CbManter.Checked && !ficou)
        {
            carregando = true;
            CbManter.Checked = false;
            carregando = false;
        }
        e.ManterAberto = ficou;
        e.Salvar();
        if (pergunta.Length > 0)
            MessageBox.Show(this, pergunta, "Manter o BrinoNor aberto", MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    private void MostrarSituacao()
    {
        // With tasks off, texto is empty and the label is cleared. With tasks on and no situation
        // yet, a placeholder appears. A situation starting with "Sem resposta" turns yellow.
        var texto = CbTarefas.Checked ? ComandosApp.Situacao : "";
        LbSituacao.Text = texto.Length == 0 && CbTarefas.Checked
            ? "Ligado. Em alguns segundos o BrinoNor consulta o servidor."
            : texto;
        LbSituacao.ForeColor = texto.StartsWith("Sem resposta", StringComparison.Ordinal)
            ? Tela.ValorAmarelo : Tela.TextoSuave;
    }

    private void AoMudarSituacao()
    {
        // BeginInvoke needs a window handle; the posted action checks IsDisposed again because the
        // form can be disposed before it runs.
        if (IsDisposed || !IsHandleCreated)
            return;
        BeginInvoke(new Action(() => { if (!IsDisposed) MostrarSituacao(); }));
    }

    private void MostrarUltima()
    {
        var e = SincronizadorApp.Estado;
        LbResultado.ForeColor = Tela.TextoSuave;
        // The pattern matches only when UltimaSincronizacao has a value, binding it to u for
        // formatting.
        LbResultado.Text = e.UltimaSincronizacao is { } u
            ? $"Última sincronização: {u:dd/MM/yyyy HH:mm}. {e.UltimoResultado}"
            : "Ainda não sincronizou neste computador.";
    }

    /// <summary>
    /// Called through the Progress&lt;string&gt; created in Rodar. Progress captures the UI
    /// synchronization context when it is created, so lines are appended on the UI thread.
    /// </summary>
    private void Log(string texto)
    {
        if (IsDisposed)
            return;
        TxtLog.AppendText($"{DateTime.Now:HH:mm:ss}  {texto}{Environment.NewLine}");
    }

    /// <summary>
    /// Both buttons stay disabled while a sync runs, so only one run at a time starts from this
    /// screen. The finally block re-enables them even when Executar throws. The result label is set
    /// later by AoTerminar, not here.
    /// </summary>
    private async Task Rodar(bool tudo)
    {
        BtSincronizar.Enabled = false;
        BtReenviar.Enabled = false;
        LbResultado.ForeColor = Tela.TextoSuave;
        LbResultado.Text = "Sincronizando…";
        try
        {
            // CancellationToken.None: a run started here cannot be cancelled from this screen.
            await SincronizadorApp.Executar(tudo, new Progress<string>(Log), CancellationToken.None);
        }
        finally
        {
            if (!IsDisposed)
            {
                BtSincronizar.Enabled = true;
                BtReenviar.Enabled = true;
            }
        }
    }

    private void AoTerminar(ResumoSync r)
    {
        if (IsDisposed || !IsHandleCreated)
            return;
        BeginInvoke(new Action(() =>
        {
            if (IsDisposed)
                return;
            // A run reporting the app switched off unchecks the box through MostrarAtivo, so no
            // server call follows.
            if (r.AppDesativado)
                MostrarAtivo(false);
            // Warnings are logged with a "!" prefix before the final line, so they appear above it
            // in the log.
            foreach (var aviso in r.Avisos)
                Log($"! {aviso}");
            Log(r.Falhou ? $"Não sincronizou: {r.Erro}" : $"Pronto. {r.Texto()}");
            if (r.Falhou)
            {
                LbResultado.ForeColor = Tela.ValorVermelho;
                LbResultado.Text = r.Erro;
            }
            else
            {
                // Re-reads Estado, so it shows whatever last sync time and result the run
                // recorded.
                MostrarUltima();
            }
        }));
    }
}
