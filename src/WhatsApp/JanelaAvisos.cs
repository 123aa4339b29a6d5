/*
 * Edits the shared notification preferences: whether to play a sound, which tone, the volume,
 * muting groups and playing only for registered contacts. Each change is written into
 * PreferenciasAviso.Atual and saved at once. The carregando flag lets handlers ignore changes made
 * by the code itself. Volume changes wait for a 450 ms pause before being saved and previewed, and
 * a pending value is saved on close. The tone list comes from AvisoSonoro.ListarToques; its
 * "arquivo" entry opens a file picker and is relabelled with the chosen file's name.
 */
using System.Runtime.Versioning;

namespace BrinoNor.WhatsApp;

// Janela do som e dos avisos de mensagem.
internal sealed class JanelaAvisos : Form
{
    private bool carregando;   // evita reagir às mudanças feitas pelo próprio código
    /// <summary>
    /// Shared instance, changed in place and saved through Salvar.
    /// </summary>
    private readonly PreferenciasAviso p = PreferenciasAviso.Atual;
    /// <summary>
    /// Parallel to cmbToque.Items: combo index i is toques[i]. MontarToques rebuilds both together.
    /// </summary>
    private readonly List<(string Id, string Texto)> toques = AvisoSonoro.ListarToques();
    private readonly Interruptor swTocar = new() { Text = "Tocar um som quando chegar mensagem" };
    private readonly Interruptor swGrupos = new() { Text = "Silenciar todos os grupos" };
    private readonly Interruptor swCadastrados = new() { Text = "Tocar só para contatos cadastrados" };
    private readonly ComboBox cmbToque = new() { DropDownStyle = ComboBoxStyle.DropDownList, FlatStyle = FlatStyle.Flat };
    /// <summary>
    /// Its Value is set from p.Volume clamped to 0–100, because a TrackBar throws on an
    /// out-of-range value.
    /// </summary>
    private readonly TrackBar barra = new() { Minimum = 0, Maximum = 100, TickStyle = TickStyle.None, SmallChange = 5, LargeChange = 10, AutoSize = false };
    private readonly Label lbVolume = new() { ForeColor = Color.White, TextAlign = ContentAlignment.MiddleRight };
    private readonly Button btOuvir = new() { Text = "Ouvir" };
    private readonly Button btFechar = new() { Text = "Fechar" };
    /// <summary>
    /// Debounce for the volume bar; it is restarted on every value change.
    /// </summary>
    private readonly System.Windows.Forms.Timer espera = new() { Interval = 450 };

    public JanelaAvisos()
    {
        Text = "Som e avisos";
        StartPosition = FormStartPosition.CenterParent;
        FormBorderStyle = FormBorderStyle.None;
        ShowInTaskbar = false;
        Font = new Font("Segoe UI", 9.5f);
        ClientSize = new Size(Desenho.Dp(this, 540), Desenho.Dp(this, 560));
        // Inset by 2 px on each side, which leaves a frame of the form's own background around the
        // content panel.
        var borda = new Panel { Location = new Point(2, 2), Size = new Size(ClientSize.Width - 4, ClientSize.Height - 4), BackColor = Tela.FundoPainel };
        Controls.Add(borda);

        int x = Desenho.Dp(this, 18), larg = borda.Width - Desenho.Dp(this, 36);
        // y and h are design units scaled by Dp; recuo both indents the label and narrows it by
        // the same amount.
        Label lb(string t, int y, int h, bool suave = false, int recuo = 0, Font? fonte = null)
        {
            var l = new Label { Text = t, ForeColor = suave ? Tela.TextoSuave : Color.White, BackColor = Tela.FundoPainel,
                Font = fonte ?? Font, Location = new Point(x + Desenho.Dp(this, recuo), Desenho.Dp(this, y)),
                Size = new Size(larg - Desenho.Dp(this, recuo), Desenho.Dp(this, h)), AutoEllipsis = false };
            borda.Controls.Add(l);
            return l;
        }

        lb("SOM E AVISOS", 14, 26, false, 0, new Font("Segoe UI", 12f, FontStyle.Bold));
        lb("Escolha o toque que avisa quando chega mensagem e o que fica em silêncio. As mudanças valem na hora.", 44, 38, true);

        PosicionarInterruptor(swTocar, borda, x, larg, 96);
        lb("Toque", 142, 20);
        cmbToque.BackColor = Color.FromArgb(17, 27, 33);
        cmbToque.ForeColor = Color.White;
        cmbToque.Font = new Font("Segoe UI", 10f);
        cmbToque.Location = new Point(x, Desenho.Dp(this, 164));
        cmbToque.Width = larg - Desenho.Dp(this, 112);
        borda.Controls.Add(cmbToque);
        btOuvir.Location = new Point(x + larg - Desenho.Dp(this, 100), Desenho.Dp(this, 162));
        btOuvir.Size = new Size(Desenho.Dp(this, 100), Desenho.Dp(this, 30));
        borda.Controls.Add(btOuvir);
        Tela.EstilizarBotao(btOuvir, Tela.Azul);

        lb("Volume", 208, 20);
        barra.Location = new Point(x - Desenho.Dp(this, 4), Desenho.Dp(this, 230));
        barra.Size = new Size(larg - Desenho.Dp(this, 52), Desenho.Dp(this, 34));
        barra.BackColor = Tela.FundoPainel;
        borda.Controls.Add(barra);
        lbVolume.Location = new Point(x + larg - Desenho.Dp(this, 52), Desenho.Dp(this, 236));
        lbVolume.Size = new Size(Desenho.Dp(this, 52), Desenho.Dp(this, 24));
        lbVolume.BackColor = Tela.FundoPainel;
        borda.Controls.Add(lbVolume);

        borda.Controls.Add(new Panel { Location = new Point(x, Desenho.Dp(this, 284)), Size = new Size(larg, 1), BackColor = Desenho.BordaSuave });

        PosicionarInterruptor(swGrupos, borda, x, larg, 300);
        lb("Os grupos continuam na lista, mas sem som e fora da contagem de não lidas.", 330, 40, true, 44);
        PosicionarInterruptor(swCadastrados, borda, x, larg, 378);
        lb("Só toca para clientes e fornecedores cadastrados. Grupos e números novos ficam sem som.", 408, 40, true, 44);
        lb("Para silenciar só uma conversa: clique nela com o botão direito na lista e escolha \"Silenciar esta conversa\".", 460, 40, true).Width = larg - Desenho.Dp(this, 140);

        btFechar.Location = new Point(borda.Width - Desenho.Dp(this, 128), borda.Height - Desenho.Dp(this, 56));
        btFechar.Size = new Size(Desenho.Dp(this, 110), Desenho.Dp(this, 38));
        borda.Controls.Add(btFechar);
        Tela.EstilizarDialogo(this, null, btFechar, Tela.Azul, false, true);
        btFechar.Click += (_, _) => Close();

        // The handlers are attached only after this block, so loading the saved values neither
        // saves nor plays anything.
        carregando = true;
        swTocar.Checked = p.Tocar;
        swGrupos.Checked = p.SilenciarGrupos;
        swCadastrados.Checked = p.SoCadastrados;
        barra.Value = Math.Clamp(p.Volume, 0, 100);
        lbVolume.Text = barra.Value + "%";
        MontarToques();
        carregando = false;
        Habilitar();

        swTocar.CheckedChanged += (_, _) => { if (carregando) return; p.Tocar = swTocar.Checked; p.Salvar(); Habilitar(); };
        swGrupos.CheckedChanged += (_, _) => { if (carregando) return; p.SilenciarGrupos = swGrupos.Checked; p.Salvar(); };
        swCadastrados.CheckedChanged += (_, _) => { if (carregando) return; p.SoCadastrados = swCadastrados.Checked; p.Salvar(); };
        cmbToque.SelectedIndexChanged += (_, _) =>
        {
            // SelectedIndex is -1 while MontarToques clears the items.
            if (carregando || cmbToque.SelectedIndex < 0) return;
            string escolhido = toques[cmbToque.SelectedIndex].Id;
            // If the file picker is cancelled, the selection reverts to the saved tone without
            // re-entering this handler. For example, with tone "x" saved, choosing "arquivo" and
            // cancelling puts the combo back on "x".
            if (escolhido == "arquivo" && !EscolherArquivo())
            {
                carregando = true; SelecionarAtual(); carregando = false;
                return;
            }
            // For "arquivo", EscolherArquivo has already set Toque and Arquivo.
            if (escolhido != "arquivo") p.Toque = escolhido;
            p.Salvar();
            // Rebuilds the list so the file entry shows the new file name; MontarToques sets
            // carregando itself, so the reselection does not re-enter this handler.
            MontarToques();
            AvisoSonoro.Tocar(p, true);
            Habilitar();
        };
        // Aplicar runs first so a volume still waiting on the debounce is used for the preview.
        btOuvir.Click += (_, _) => { Aplicar(); AvisoSonoro.Tocar(p, true); };
        barra.ValueChanged += (_, _) =>
        {
            // The label follows the bar even while values are being loaded.
            lbVolume.Text = barra.Value + "%";
            if (carregando) return;
            // arrastando a barra gera um aviso por posição — espera o atendente parar
            espera.Stop();
            espera.Start();
        };
        espera.Tick += (_, _) => { espera.Stop(); Aplicar(); AvisoSonoro.Tocar(p, true); };
        // Saves a volume that is still waiting on the debounce when the window closes.
        FormClosing += (_, _) => { if (espera.Enabled) { espera.Stop(); Aplicar(); } };
        FormClosed += (_, _) => espera.Dispose();
    }

    private void PosicionarInterruptor(Interruptor sw, Panel pn, int x, int larg, int y)
    {
        sw.Location = new Point(x, Desenho.Dp(this, y));
        sw.Size = new Size(larg, Desenho.Dp(this, 28));
        sw.Font = new Font("Segoe UI", 10.5f);
        sw.BackColor = Tela.FundoPainel;
        pn.Controls.Add(sw);
    }

    private void Aplicar()
    {
        // Nothing is saved if the value is unchanged, for example when the bar is dragged back to
        // where it started.
        if (p.Volume == barra.Value) return;
        p.Volume = barra.Value;
        p.Salvar();
    }

    private void MontarToques()
    {
        // Restores the caller's flag rather than clearing it, so a call made during loading keeps
        // carregando true.
        bool estava = carregando;
        carregando = true;
        toques.Clear();
        toques.AddRange(AvisoSonoro.ListarToques());
        if (p.Arquivo.Length > 0)
        {
            int i = toques.FindIndex(t => t.Id == "arquivo");
            // Only the text changes; the Id stays "arquivo" so selection by p.Toque still finds
            // it.
            if (i >= 0) toques[i] = ("arquivo", "Meu arquivo: " + Path.GetFileName(p.Arquivo));
        }
        cmbToque.Items.Clear();
        foreach (var t in toques) cmbToque.Items.Add(t.Texto);
        SelecionarAtual();
        carregando = estava;
    }

    private void SelecionarAtual()
    {
        int i = toques.FindIndex(t => t.Id == p.Toque);
        // An Id that is not in the list also falls back to the first entry.
        if (i < 0 || (p.Toque == "arquivo" && p.Arquivo.Length == 0)) i = 0;   // "escolher um arquivo" não é um toque
        cmbToque.SelectedIndex = i;
    }

    private bool EscolherArquivo()
    {
        using var escolha = new OpenFileDialog
        {
            Title = "Escolha o som de aviso",
            Filter = "Sons (*.wav;*.mp3;*.m4a;*.wma;*.aiff)|*.wav;*.mp3;*.m4a;*.wma;*.aif;*.aiff|Todos os arquivos|*.*",
            CheckFileExists = true
        };
        // Preselects the previous file only if it still exists.
        if (p.Arquivo.Length > 0 && File.Exists(p.Arquivo)) escolha.FileName = p.Arquivo;
        if (escolha.ShowDialog(this) != DialogResult.OK) return false;
        p.Arquivo = escolha.FileName;
        // p is changed only when the user confirms; on cancel it stays as it was.
        p.Toque = "arquivo";
        return true;
    }

    /// <summary>
    /// Only the sound controls depend on swTocar; the group and contact switches stay enabled.
    /// </summary>
    private void Habilitar()
    {
        bool liga = swTocar.Checked;
        cmbToque.Enabled = liga;
        btOuvir.Enabled = liga;
        barra.Enabled = liga;
        lbVolume.ForeColor = liga ? Color.White : Tela.TextoSuave;
    }
}
