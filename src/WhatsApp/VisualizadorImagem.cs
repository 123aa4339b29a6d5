/*
 * Shows one image at a time from a list of file paths in a black window, with a bottom bar holding
 * a caption and buttons to step back and forward, save a copy, or open the file in the program the
 * shell associates with it. The constructor builds the layout, scales it for DPI, wires the
 * button, double-click and key handlers, and then calls Mostrar for the starting position. Both
 * the buttons and the arrow keys navigate through Ir, which changes indice only when the new value
 * stays inside the list and then reloads through Mostrar. The field indice is the shared state
 * that the display, save and open actions all read.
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

/// <summary>Janela simples com setas para navegar pelas fotos da galeria.</summary>
internal sealed class VisualizadorImagem : Form
{
    private readonly PictureBox figura = new() { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.Black };
    private readonly Panel barra = new() { Dock = DockStyle.Bottom, Height = 52, BackColor = Color.FromArgb(28, 28, 28) };
    private readonly Label rotulo = new()
    {
        AutoSize = false, ForeColor = Color.Silver, Font = new Font("Segoe UI", 10F),
        TextAlign = ContentAlignment.MiddleLeft, Location = new Point(14, 0), Size = new Size(380, 52)
    };
    private readonly Button btAnterior = new() { Text = "‹ Anterior", Size = new Size(96, 34), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
    private readonly Button btProxima = new() { Text = "Próxima ›", Size = new Size(96, 34), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
    private readonly Button btSalvar = new() { Text = "Salvar como...", Size = new Size(120, 34), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
    private readonly Button btExterno = new() { Text = "Abrir fora", Size = new Size(96, 34), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
    private readonly List<string> arquivos;
    private readonly string titulo;
    /// <summary>
    /// Position of the shown file in arquivos, kept between 0 and Count - 1, or at 0 when the list
    /// is empty.
    /// </summary>
    private int indice;

    public VisualizadorImagem(List<string> arquivos, int indiceInicial, string titulo)
    {
        this.arquivos = arquivos;
        this.titulo = titulo;
        // With 5 files, a start of 7 becomes 4 and -2 becomes 0. The Math.Max keeps the upper
        // bound at 0 for an empty list, because Math.Clamp throws when max (-1 here) is below min.
        this.indice = Math.Clamp(indiceInicial, 0, Math.Max(0, arquivos.Count - 1));
        Text = "Foto";
        BackColor = Color.Black;
        StartPosition = FormStartPosition.CenterScreen;
        Size = new Size(1000, 760);
        MinimumSize = new Size(560, 420);
        KeyPreview = true;
        Tela.EstilizarBotao(btAnterior);
        Tela.EstilizarBotao(btProxima);
        Tela.EstilizarBotao(btSalvar, Tela.Azul);
        Tela.EstilizarBotao(btExterno);
        barra.Controls.AddRange([rotulo, btAnterior, btProxima, btSalvar, btExterno]);
        // The image is added before the bar, so docking lays out the bar's bottom strip first and
        // the image fills whatever is left above it.
        Controls.Add(figura);
        Controls.Add(barra);
        // Scales the form, the minimum size and the bar with its buttons to the screen DPI once
        // they are all in place, before the buttons are first positioned.
        Tela.EscalarPorDpi(this);
        // The buttons are repositioned on every resize so they stay right-aligned, and the direct
        // call that follows sets the first layout.
        barra.Resize += (_, _) => PosicionarBotoes();
        PosicionarBotoes();

        btAnterior.Click += (_, _) => Ir(-1);
        btProxima.Click += (_, _) => Ir(1);
        btSalvar.Click += (_, _) => Salvar();
        btExterno.Click += (_, _) => AbrirFora();
        figura.DoubleClick += (_, _) => AbrirFora();
        Mostrar();
    }

    /// <summary>
    /// Places the buttons right to left, starting 12 pixels from the right edge with 8 pixels
    /// between them, then gives the caption the remaining width minus 20, never less than 120. At a
    /// bar width of 900 with unscaled sizes, Abrir fora lands at 792, Salvar at 664, Próxima at 560
    /// and Anterior at 456, and the caption gets 428.
    /// </summary>
    private void PosicionarBotoes()
    {
        int x = barra.ClientSize.Width - 12;
        foreach (var botao in new[] { btExterno, btSalvar, btProxima, btAnterior })
        {
            x -= botao.Width;
            botao.Location = new Point(x, 9);
            x -= 8;
        }
        rotulo.Width = Math.Max(120, x - 20);
    }

    private void Mostrar()
    {
        // The old bitmap is detached before it is disposed, so the PictureBox never paints a
        // disposed image. The view also stays blank if the next load fails.
        var antiga = figura.Image;
        figura.Image = null;
        antiga?.Dispose();
        // With no files, the method returns right after clearing the image, and the caption and
        // button states keep their previous values.
        if (arquivos.Count == 0) return;
        try
        {
            using var fs = File.OpenRead(arquivos[indice]);
            using var imagem = Image.FromStream(fs);   // FromStream mantém o arquivo bloqueado: copiamos
            figura.Image = new Bitmap(imagem);
        }
        catch
        {
            // A file that cannot be opened or decoded shows as a blank frame, while the caption
            // and buttons below still update.
            figura.Image = null;
        }
        // The caption is one-based, so indice 2 of 5 files reads "3 de 5".
        rotulo.Text = $"{titulo}   ·   {indice + 1} de {arquivos.Count}";
        Text = "Foto — " + titulo;
        btAnterior.Enabled = indice > 0;
        btProxima.Enabled = indice < arquivos.Count - 1;
    }

    private void Ir(int passo)
    {
        int novo = indice + passo;
        // Steps past either end are ignored rather than wrapped, so pressing Left on the first
        // photo does nothing.
        if (novo < 0 || novo >= arquivos.Count) return;
        indice = novo;
        Mostrar();
    }

    private void Salvar()
    {
        if (arquivos.Count == 0) return;
        string origem = arquivos[indice];
        // The filter offers only the source's extension. File.Copy duplicates the bytes unchanged
        // and overwrites any existing target.
        using var save = new SaveFileDialog
        {
            Title = "Salvar foto",
            FileName = Path.GetFileName(origem),
            Filter = "Imagem|*" + Path.GetExtension(origem)
        };
        if (save.ShowDialog(this) != DialogResult.OK) return;
        try { File.Copy(origem, save.FileName, true); }
        catch (Exception ex) { MessageBox.Show(ex.Message, "Não foi possível salvar", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
    }

    private void AbrirFora()
    {
        // Hands the current path to the shell, which opens it with whatever program is registered
        // for its extension.
        try { Process.Start(new ProcessStartInfo(arquivos[indice]) { UseShellExecute = true }); }
        catch (Exception ex) { MessageBox.Show(ex.Message, "Não foi possível abrir", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
    }

    /// <summary>
    /// Arrow keys and Escape are handled here, before a focused button can use the arrows for focus
    /// movement. All other keys fall through to the default handling.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.Left: Ir(-1); return true;
            case Keys.Right: Ir(1); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Disposes the last bitmap that Mostrar created. The form owns that bitmap because
            // Mostrar made it as a copy, detached from the file.
            figura.Image?.Dispose();
            figura.Image = null;
        }
        base.Dispose(disposing);
    }
}
