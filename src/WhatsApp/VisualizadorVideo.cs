/*
 * Plays one video file inside a form by hosting the media player ActiveX control, with a bottom
 * bar that shows the title and file name and has buttons to save a copy or hand the file to the
 * shell. The constructor only builds the bar. The player is created in Iniciar when the form is
 * first shown. If creating or configuring the control throws, the player is torn down, the file is
 * opened externally and the form closes itself. LimparPlayer stops and releases the control both
 * on that failure path and when the form is closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Windows.Forms;
using BrinoNor;
using MySqlConnector;

namespace BrinoNor.WhatsApp;

/// <summary>
/// Reprodução direto no WMP (ActiveX): reaproveita o codec do próprio Windows.
/// Se o ActiveX não iniciar na máquina, abre no player padrão.
/// </summary>
internal sealed class VisualizadorVideo : Form
{
    /// <summary>
    /// A minimal AxHost keyed by the control's class id. Ocx exposes the underlying COM object for
    /// the late-bound calls in Iniciar and LimparPlayer.
    /// </summary>
    private sealed class ControleWmp : AxHost
    {
        public ControleWmp() : base("6BF52A52-394A-11d3-B153-00C04F79FAA6") { }   // WindowsMediaPlayer
        public object? Ocx => GetOcx();
    }

    private readonly string caminho;
    private readonly Panel barra = new() { Dock = DockStyle.Bottom, Height = 52, BackColor = Color.FromArgb(28, 28, 28) };
    private readonly Label rotulo = new()
    {
        AutoSize = false, ForeColor = Color.Silver, Font = new Font("Segoe UI", 10F),
        TextAlign = ContentAlignment.MiddleLeft, Location = new Point(14, 0), Size = new Size(380, 52)
    };
    private readonly Button btSalvar = new() { Text = "Salvar como...", Size = new Size(120, 34), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
    private readonly Button btExterno = new() { Text = "Abrir fora", Size = new Size(96, 34), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
    private ControleWmp? player;
    /// <summary>
    /// Ensures Iniciar creates the player at most once.
    /// </summary>
    private bool jaTentou;

    public VisualizadorVideo(string caminho, string titulo)
    {
        this.caminho = caminho;
        Text = "Vídeo — " + titulo;
        BackColor = Color.Black;
        StartPosition = FormStartPosition.CenterScreen;
        Size = new Size(1000, 700);
        MinimumSize = new Size(560, 420);
        KeyPreview = true;
        Tela.EstilizarBotao(btSalvar, Tela.Azul);
        Tela.EstilizarBotao(btExterno);
        rotulo.Text = titulo + "   ·   " + Path.GetFileName(caminho);
        barra.Controls.AddRange([rotulo, btSalvar, btExterno]);
        Controls.Add(barra);
        // This runs before the player exists, so the DPI scaling affects only the form and the
        // bar.
        Tela.EscalarPorDpi(this);
        barra.Resize += (_, _) => Posicionar();
        Posicionar();

        btSalvar.Click += (_, _) => Salvar();
        btExterno.Click += (_, _) => AbrirFora();
        Shown += (_, _) => Iniciar();   // o handle do ActiveX só nasce com o formulário visível
    }

    private void Posicionar()
    {
        int x = barra.ClientSize.Width - 12;
        foreach (var botao in new[] { btExterno, btSalvar })
        {
            x -= botao.Width;
            botao.Location = new Point(x, 9);
            x -= 8;
        }
        rotulo.Width = Math.Max(120, x - 20);
    }

    private void Iniciar()
    {
        if (jaTentou) return;
        jaTentou = true;
        try
        {
            // BeginInit and EndInit bracket the Add so the ActiveX control is initialised together
            // with its hosting. SetChildIndex(0) brings it to the front, so it is docked after the
            // bar and fills the space above it.
            player = new ControleWmp { Dock = DockStyle.Fill };
            ((System.ComponentModel.ISupportInitialize)player).BeginInit();
            Controls.Add(player);
            Controls.SetChildIndex(player, 0);
            ((System.ComponentModel.ISupportInitialize)player).EndInit();
            // With dynamic, every member lookup is deferred to runtime, so a missing member or a
            // COM error throws into the catch below.
            dynamic wmp = player.Ocx!;
            if (wmp == null) throw new InvalidOperationException("Windows Media Player indisponível.");
            wmp.uiMode = "full";
            wmp.stretchToFit = true;
            wmp.settings.autoStart = true;
            wmp.settings.volume = 90;
            // The URL is assigned last, after autoStart is enabled, so playback begins as soon as
            // the file opens.
            wmp.URL = caminho;
        }
        catch
        {
            LimparPlayer();
            AbrirFora();
            // Close is queued with BeginInvoke, so it runs after the Shown handler has returned.
            BeginInvoke(new Action(Close));
        }
    }

    /// <summary>
    /// Each COM call has its own catch, so a failed stop does not skip close, removal or disposal.
    /// Once player has been cleared, later calls return immediately.
    /// </summary>
    private void LimparPlayer()
    {
        try
        {
            if (player == null) return;
            try
            {
                dynamic? w = player.Ocx;
                if (w != null) { w.controls.stop(); }
            }
            catch { }
            try
            {
                dynamic? w = player.Ocx;
                if (w != null) { w.close(); }
            }
            catch { }
            Controls.Remove(player);
            player.Dispose();
        }
        catch { }
        player = null;
    }

    private void Salvar()
    {
        using var save = new SaveFileDialog
        {
            Title = "Salvar vídeo",
            FileName = Path.GetFileName(caminho),
            Filter = "Vídeo|*" + Path.GetExtension(caminho)
        };
        if (save.ShowDialog(this) != DialogResult.OK) return;
        // The bytes are copied unchanged, and any existing file at the chosen name is overwritten.
        try { File.Copy(caminho, save.FileName, true); }
        catch (Exception ex) { MessageBox.Show(ex.Message, "Não foi possível salvar", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
    }

    private void AbrirFora()
    {
        try { Process.Start(new ProcessStartInfo(caminho) { UseShellExecute = true }); }
        catch (Exception ex) { MessageBox.Show(ex.Message, "Não foi possível abrir", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Escape) { Close(); return true; }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        // Stops and releases the control before the base closing logic runs, whether the form
        // closes via Escape, the title bar or the failure path in Iniciar.
        LimparPlayer();
        base.OnFormClosing(e);
    }
}
