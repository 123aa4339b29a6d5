/*
 * Custom-drawn chat panel. Definir and Atualizar call Montar, which merges the conversation with
 * Extras, sorts everything by Timestamp and measures each message into a Bloco in content
 * coordinates. OnPaint then draws only the blocks near the visible area, shifted by the scroll
 * offset. Mouse handlers convert screen points back to content coordinates to find a block, then
 * toggle Ctrl selection, raise a media event or build a context menu. Images are decoded once per
 * path into a thumbnail cache, which Limpar and Dispose free.
 */
using System.Drawing.Drawing2D;

namespace BrinoNor.WhatsApp;

/// <summary>
/// Painel da conversa aberta: desenha os balões (texto, foto, vídeo, áudio, documento), rola,
/// e avisa a tela pelos eventos o que o usuário clicou ou pediu no menu do balão.
/// Ctrl+clique marca várias mensagens (pedido com várias, encaminhar várias).
/// </summary>
internal class PainelMensagens : Panel
{
    /// <summary>
    /// The panel only raises these events. The actual actions belong to whoever subscribes.
    /// </summary>
    public event Action<Mensagens>? ArquivoClicado, ImagemClicada, VideoClicado, PedidoSolicitado,
        ReenviarSolicitado, SalvarComoSolicitado, AudioAlternar;
    public event Action<List<Mensagens>>? PedidoMultiploSolicitado, EncaminharSolicitado;
    public event Action<Mensagens, bool>? CancelarEnvioSolicitado, TranscreverSolicitado;
    public event Action<Mensagens, double>? AudioBuscar;

    /// <summary>A hora da mensagem mais nova desenhada na tela na última pintura (0: nenhuma).</summary>
    public long UltimoPintado { get; private set; }

    /// <summary>Mensagens a mais da conversa (fila, agendadas), misturadas pela hora.</summary>
    public Func<List<Mensagens>>? Extras { get; set; }
    /// <summary>
    /// Checked while painting. When it returns true, "transcrevendo…" is put in front of the time.
    /// </summary>
    public Func<Mensagens, bool>? EstaTranscrevendo { get; set; }
    /// <summary>
    /// A non-null tag adds 18 px in Montar and is drawn above the footer in Desenhar. The callback
    /// must answer the same way in both places, or the text will overlap.
    /// </summary>
    public Func<Mensagens, (string Texto, Color Cor)?>? SeloDe { get; set; }
    /// <summary>
    /// Audio player state. Null draws ▶, an empty bar and the stored duration.
    /// </summary>
    public Func<Mensagens, AudioEstado?>? ObterEstadoAudio { get; set; }

    /// <summary>Um balão já medido: a área dele, a da mídia e a da barra do áudio (coordenadas do conteúdo).</summary>
    sealed record Bloco(Mensagens M, Rectangle Bolha, Rectangle Midia, Rectangle Barra, string? Dia);

    /// <summary>
    /// These fonts are static, so every panel shares them.
    /// </summary>
    static readonly Font FTexto = new("Segoe UI", 10f);
    static readonly Font FMiuda = new("Segoe UI", 8f);
    static readonly Font FAutor = new("Segoe UI", 8.5f, FontStyle.Bold);

    /// <summary>
    /// Definir puts the caller's own list here, so later changes to that list show up after
    /// Atualizar.
    /// </summary>
    private List<Mensagens> mensagens = new();
    private bool grupo;
    /// <summary>
    /// Rebuilt by Montar with one entry per message, in time order. OnPaint and BlocoEm read it.
    /// </summary>
    private readonly List<Bloco> blocos = new();
    /// <summary>
    /// Ctrl-click selection, held by object reference. A plain click, a click on empty space,
    /// Definir and Limpar all clear it.
    /// </summary>
    private readonly HashSet<Mensagens> marcadas = new();
    /// <summary>
    /// Cache keyed by file path. A null value remembers a file that failed to load, so it is not
    /// tried again.
    /// </summary>
    private readonly Dictionary<string, Image?> miniaturas = new();
    private readonly ContextMenuStrip menu = new();

    public PainelMensagens()
    {
        // Double buffering avoids flicker during the full repaints, and ResizeRedraw repaints the
        // whole panel on resize.
        DoubleBuffered = true;
        AutoScroll = true;
        ResizeRedraw = true;
        // Frees the cached bitmaps and the menu when the panel is disposed.
        Disposed += (_, _) => { Limpar(); menu.Dispose(); };
    }

    /// <summary>Mostra a conversa (a própria lista dela) e rola para a última mensagem.</summary>
    public void Definir(List<Mensagens> lista, bool ehGrupo)
    {
        mensagens = lista;
        grupo = ehGrupo;
        marcadas.Clear();
        // Passing true scrolls to the last message.
        Montar(true);
    }

    /// <summary>A lista mudou: mede de novo; se estava no fim, continua no fim.</summary>
    public void Atualizar() => Montar(NoFim());

    public void Repintar() => Invalidate();

    public void Limpar()
    {
        // A new empty list is assigned, so the caller's own list is never cleared.
        mensagens = new List<Mensagens>();
        marcadas.Clear();
        blocos.Clear();
        foreach (var img in miniaturas.Values) img?.Dispose();
        miniaturas.Clear();
        AutoScrollMinSize = Size.Empty;
        Invalidate();
    }

    /// <summary>Roda do mouse (delta 120 por dente): três linhas por dente.</summary>
    public void RolarRoda(int delta)
    {
        // AutoScrollPosition reads as a negative offset but is set with a positive one. Example:
        // at offset 300, delta -240 gives 300 + 6 × font height. A delta below 120 divides to 0,
        // so the view does not move.
        int y = -AutoScrollPosition.Y - delta / 120 * 3 * FTexto.Height;
        AutoScrollPosition = new Point(0, Math.Max(0, y));
        Invalidate();
    }

    public string ResumoMemoria() => $"{blocos.Count} balões, {miniaturas.Count} miniaturas";

    /// <summary>
    /// Counts as at the end when the view is within 40 px of the bottom.
    /// </summary>
    private bool NoFim() => -AutoScrollPosition.Y + ClientSize.Height >= AutoScrollMinSize.Height - 40;

    private List<Mensagens> Todas()
    {
        var todas = new List<Mensagens>(mensagens);
        // An exception from Extras is swallowed, and only the conversation's own messages are
        // shown. OrderBy is stable, so with equal timestamps the conversation's messages stay
        // ahead of the extras.
        try { if (Extras != null) todas.AddRange(Extras()); } catch { }
        return todas.OrderBy(m => m.Timestamp).ToList();
    }

    private static bool EhMidiaVisual(Mensagens m) => m.Tipo is TipoMensagem.Imagem or TipoMensagem.Figurinha or TipoMensagem.Video;

    private void Montar(bool rolarProFim)
    {
        blocos.Clear();
        // Same formula as OnPaint: at least 200 px, and the vertical scrollbar's width is always
        // reserved.
        int largura = Math.Max(200, ClientSize.Width - SystemInformation.VerticalScrollBarWidth);
        // Bubbles are at most 520 px wide or two thirds of the width, whichever is smaller.
        // Example: width 600 gives 400.
        int maxBolha = Math.Min(520, largura * 2 / 3);
        int y = 8;
        DateTime diaAnterior = DateTime.MinValue;
        foreach (var m in Todas())
        {
            string? dia = null;
            // Whenever the calendar day changes, 28 px are reserved for a date header, which
            // OnPaint draws 24 px above the bubble. The headers use Data, while the order comes
            // from Timestamp.
            if (m.Data.Date != diaAnterior) { diaAnterior = m.Data.Date; dia = m.Data.ToString("dd/MM/yyyy"); y += 28; }
            // h starts with the 6 px top padding that Desenhar also uses.
            int w = maxBolha, h = 6;
            bool autor = grupo && !m.Minha && m.Autor.Length > 0;
            if (autor) h += 16;
            Rectangle midia = Rectangle.Empty, barra = Rectangle.Empty;
            // Media and bar rectangles are relative to the bubble here and are shifted to content
            // coordinates further down.
            if (EhMidiaVisual(m)) { midia = new Rectangle(8, h, 240, 180); h += 186; }
            else if (m.Tipo is TipoMensagem.Audio or TipoMensagem.Voz) { midia = new Rectangle(8, h, 240, 36); barra = new Rectangle(48, h + 16, 190, 6); h += 42; }
            else if (m.Tipo == TipoMensagem.Documento) { midia = new Rectangle(8, h, 240, 40); h += 46; }
            var texto = m.Mensagem;
            if (texto.Length > 0)
                h += TextRenderer.MeasureText(texto, FTexto, new Size(w - 16, int.MaxValue), TextFormatFlags.WordBreak).Height + 2;
            int larguraTexto = texto.Length > 0 ? TextRenderer.MeasureText(texto, FTexto, new Size(w - 16, int.MaxValue), TextFormatFlags.WordBreak).Width + 16 : 0;
            // Short text shrinks the bubble, but never below 140 px, or 256 px when there is media
            // (240 plus the margins). Example: "ok" gives 140.
            w = Math.Max(midia.IsEmpty ? 140 : 256, Math.Min(w, larguraTexto));
            if (SeloDe?.Invoke(m) != null) h += 18;
            // Room for the footer line, which Desenhar anchors 18 px above the bubble's bottom.
            h += 18;   // hora e situação
            // System messages are centred, your own go right with a 12 px margin, and the others
            // go left.
            int x = m.Tipo == TipoMensagem.Sistema ? (largura - w) / 2 : m.Minha ? largura - w - 12 : 12;
            var bolha = new Rectangle(x, y, w, h);
            if (!midia.IsEmpty) midia.Offset(x, y);
            if (!barra.IsEmpty) barra.Offset(x, y);
            blocos.Add(new Bloco(m, bolha, midia, barra, dia));
            // Leaves a 6 px gap between bubbles.
            y += h + 6;
        }
        // Width 0 turns off horizontal scrolling. The height is the end of the last bubble plus 8.
        AutoScrollMinSize = new Size(0, y + 8);
        // Scrolls so that the content's end sits at the bottom of the view.
        if (rolarProFim) AutoScrollPosition = new Point(0, Math.Max(0, y + 8 - ClientSize.Height));
        Invalidate();
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        // Bubble widths depend on the client width, so a resize measures everything again, keeping
        // the view at the end if it was there.
        if (blocos.Count > 0) Montar(NoFim());
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        var g = e.Graphics;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        // Negative scroll offset, added to content coordinates to get screen positions.
        int dy = AutoScrollPosition.Y;
        int largura = Math.Max(200, ClientSize.Width - SystemInformation.VerticalScrollBarWidth);
        UltimoPintado = 0;
        foreach (var b in blocos)
        {
            // Skips blocks more than 30 px outside the view. Blocks are in ascending time order,
            // so UltimoPintado ends up as the newest visible message.
            if (b.Bolha.Bottom + dy < -30 || b.Bolha.Top + dy > ClientSize.Height + 30) continue;
            UltimoPintado = b.M.Timestamp;
            if (b.Dia != null)
                TextRenderer.DrawText(g, b.Dia, FMiuda, new Rectangle(0, b.Bolha.Top - 24 + dy, largura, 20),
                    Color.FromArgb(140, 155, 165), TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            Desenhar(g, b, dy);
        }
        if (blocos.Count == 0)
            TextRenderer.DrawText(g, "Escolha uma conversa", FTexto, ClientRectangle, Color.FromArgb(140, 155, 165),
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
    }

    private void Desenhar(Graphics g, Bloco b, int dy)
    {
        var m = b.M;
        // Rectangle is a struct, so this offset changes only the local copy and not the stored
        // block.
        var r = b.Bolha; r.Offset(0, dy);
        Color fundo = m.Tipo == TipoMensagem.Sistema ? Color.FromArgb(60, 55, 30)
            : m.Minha ? Color.FromArgb(0, 92, 75) : Color.FromArgb(32, 44, 51);
        using (var caminho = Desenho.Arredondado(r, 8))
        {
            using var pincel = new SolidBrush(fundo);
            g.FillPath(pincel, caminho);
            if (marcadas.Contains(m)) { using var p = new Pen(Color.FromArgb(83, 166, 253), 2); g.DrawPath(p, caminho); }
        }
        // This walk repeats Montar's layout: 6 px padding, 16 for the author, media plus 6, text
        // plus 2, 18 for the tag. A change in one of the two has to be matched in the other.
        int y = r.Top + 6;
        if (grupo && !m.Minha && m.Autor.Length > 0)
        {
            TextRenderer.DrawText(g, m.Autor, FAutor, new Rectangle(r.Left + 8, y, r.Width - 16, 16), Color.FromArgb(255, 170, 60), TextFormatFlags.EndEllipsis);
            y += 16;
        }
        if (!b.Midia.IsEmpty)
        {
            var md = b.Midia; md.Offset(0, dy);
            DesenharMidia(g, m, md, b.Barra.IsEmpty ? Rectangle.Empty : new Rectangle(b.Barra.X, b.Barra.Y + dy, b.Barra.Width, b.Barra.Height));
            // md.Bottom + 6 lands where Montar moved h past the media. Example: an image of height
            // 180 added 186.
            y = md.Bottom + 6;
        }
        if (m.Mensagem.Length > 0)
        {
            var tam = TextRenderer.MeasureText(m.Mensagem, FTexto, new Size(r.Width - 16, int.MaxValue), TextFormatFlags.WordBreak);
            TextRenderer.DrawText(g, m.Mensagem, FTexto, new Rectangle(r.Left + 8, y, r.Width - 16, tam.Height), Color.White, TextFormatFlags.WordBreak);
            y += tam.Height + 2;
        }
        if (SeloDe?.Invoke(m) is { } selo)
        {
            TextRenderer.DrawText(g, selo.Texto, FMiuda, new Rectangle(r.Left + 8, y, r.Width - 16, 16), selo.Cor, TextFormatFlags.EndEllipsis);
            y += 18;
        }
        string rodape = m.Data.ToString("HH:mm");
        if (EstaTranscrevendo?.Invoke(m) == true) rodape = "transcrevendo… " + rodape;
        // The footer reads error, then "transcrevendo…", then the time, then the send status for
        // your own messages.
        if (m.ErroMidia.Length > 0) rodape = m.ErroMidia + "  " + rodape;
        if (m.Minha) rodape += m.Status switch { "pending" => " 🕓", "failed" => " ⚠ não enviada", "read" => " ✓✓ lida", "delivered" => " ✓✓", _ => " ✓" };
        // Anchored 18 px above the bubble's bottom and right-aligned. Failed sends are drawn in
        // red.
        TextRenderer.DrawText(g, rodape, FMiuda, new Rectangle(r.Left + 8, r.Bottom - 18, r.Width - 16, 16),
            m.Status == "failed" ? Tela.ValorVermelho : Color.FromArgb(170, 185, 195), TextFormatFlags.Right | TextFormatFlags.EndEllipsis);
    }

    private void DesenharMidia(Graphics g, Mensagens m, Rectangle md, Rectangle barra)
    {
        var cinza = Color.FromArgb(170, 185, 195);
        if (EhMidiaVisual(m))
        {
            // Images and stickers use the downloaded file when it exists. Videos always use the
            // preview path.
            var img = Miniatura(m.CaminhoArquivo.Length > 0 && File.Exists(m.CaminhoArquivo) && m.Tipo != TipoMensagem.Video ? m.CaminhoArquivo : m.CaminhoPreview);
            using (var fundo = new SolidBrush(Color.FromArgb(20, 30, 36))) g.FillRectangle(fundo, md);
            if (img != null)
            {
                // Scales the image to fit 240×180, keeps its proportions and centres it. Example:
                // a 480×360 thumbnail gives k = 0.5, so 240×180.
                float k = Math.Min((float)md.Width / img.Width, (float)md.Height / img.Height);
                int w = (int)(img.Width * k), h = (int)(img.Height * k);
                g.DrawImage(img, md.Left + (md.Width - w) / 2, md.Top + (md.Height - h) / 2, w, h);
            }
            else TextRenderer.DrawText(g, m.Tipo == TipoMensagem.Video ? "🎬 Vídeo" : "📷 Foto", FTexto, md, cinza,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            if (m.Tipo == TipoMensagem.Video)
                using (var play = new SolidBrush(Color.FromArgb(200, 255, 255, 255)))
                    g.FillPolygon(play, new[] { new Point(md.Left + md.Width / 2 - 12, md.Top + md.Height / 2 - 16),
                        new Point(md.Left + md.Width / 2 + 16, md.Top + md.Height / 2), new Point(md.Left + md.Width / 2 - 12, md.Top + md.Height / 2 + 16) });
            return;
        }
        // Only audio and voice messages get a bar in Montar, so a non-empty bar means audio.
        if (!barra.IsEmpty)
        {
            var estado = ObterEstadoAudio?.Invoke(m);
            TextRenderer.DrawText(g, estado?.Tocando == true ? "⏸" : "▶", FTexto, new Rectangle(md.Left, md.Top, 36, md.Height), Color.White,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            using (var trilho = new SolidBrush(Color.FromArgb(90, 105, 115))) g.FillRectangle(trilho, barra);
            // Progress is clamped to 0..1 before it sets the filled width.
            double prog = Math.Max(0, Math.Min(1, estado?.Progresso ?? 0));
            using (var feito = new SolidBrush(Color.FromArgb(37, 211, 102)))
                g.FillRectangle(feito, barra.Left, barra.Top, (int)(barra.Width * prog), barra.Height);
            // Shows the player position over the total while there is a state, otherwise the
            // stored duration if it is positive, otherwise nothing.
            var tempo = estado != null ? estado.Posicao.ToString(@"m\:ss") + " / " + estado.Total.ToString(@"m\:ss")
                : m.Duracao > 0 ? TimeSpan.FromSeconds(m.Duracao).ToString(@"m\:ss") : "";
            TextRenderer.DrawText(g, tempo, FMiuda, new Rectangle(barra.Left, barra.Bottom + 1, barra.Width, 14), cinza, TextFormatFlags.Left);
            return;
        }
        // The remaining case is a document, shown as a box with its file name.
        using (var fundo = new SolidBrush(Color.FromArgb(20, 30, 36))) g.FillRectangle(fundo, md);
        TextRenderer.DrawText(g, "📄 " + (m.NomeArquivo.Length > 0 ? m.NomeArquivo : "Documento"), FTexto, md, Color.White,
            TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
    }

    private Image? Miniatura(string caminho)
    {
        if (caminho.Length == 0) return null;
        // A cached null is returned as well, so a bad file is not opened again.
        if (miniaturas.TryGetValue(caminho, out var ja)) return ja;
        try
        {
            if (!File.Exists(caminho)) return null;
            using var fluxo = File.OpenRead(caminho);
            using var img = Image.FromStream(fluxo);
            // Shrinks the image to fit 480×360 and never enlarges it. Example: 1920×1080 gives k =
            // min(0.25, 0.333) = 0.25, so 480×270.
            float k = Math.Min(1f, Math.Min(480f / img.Width, 360f / img.Height));
            // Copying into a new Bitmap lets the stream and the decoded image be disposed right
            // away.
            ja = new Bitmap(img, Math.Max(1, (int)(img.Width * k)), Math.Max(1, (int)(img.Height * k)));
        }
        catch { ja = null; }
        miniaturas[caminho] = ja;
        return ja;
    }

    private Bloco? BlocoEm(Point p)
    {
        // Turns a screen point into content coordinates, the space the blocks are stored in.
        var ponto = new Point(p.X, p.Y - AutoScrollPosition.Y);
        return blocos.LastOrDefault(b => b.Bolha.Contains(ponto));
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        Focus();
        var b = BlocoEm(e.Location);
        // A click on empty space only clears the selection.
        if (b == null) { if (marcadas.Count > 0) { marcadas.Clear(); Invalidate(); } return; }
        var ponto = new Point(e.X, e.Y - AutoScrollPosition.Y);
        // A right click leaves the selection alone, so the menu can act on the marked messages.
        if (e.Button == MouseButtons.Right) { MostrarMenu(b.M, e.Location); return; }
        if ((ModifierKeys & Keys.Control) != 0)
        {
            // Ctrl-click toggles: Remove fails when the message was not marked, and then it is
            // added.
            if (!marcadas.Remove(b.M)) marcadas.Add(b.M);
            Invalidate();
            return;
        }
        if (marcadas.Count > 0) { marcadas.Clear(); Invalidate(); }
        // A plain click outside the media area does nothing more.
        if (b.Midia.IsEmpty || !b.Midia.Contains(ponto)) return;
        var m = b.M;
        if (!b.Barra.IsEmpty)
        {
            // The 6 px bar is made 8 px taller above and below to be easier to hit. The fraction
            // is the click's position along the bar. Example: 95 px into a 190 px bar seeks to
            // 0.5. A click elsewhere on the media toggles play.
            var alvo = Rectangle.Inflate(b.Barra, 0, 8);
            if (alvo.Contains(ponto)) AudioBuscar?.Invoke(m, (double)(ponto.X - b.Barra.Left) / b.Barra.Width);
            else AudioAlternar?.Invoke(m);
        }
        else if (m.Tipo is TipoMensagem.Imagem or TipoMensagem.Figurinha) ImagemClicada?.Invoke(m);
        else if (m.Tipo == TipoMensagem.Video) VideoClicado?.Invoke(m);
        else ArquivoClicado?.Invoke(m);
    }

    private void MostrarMenu(Mensagens m, Point onde)
    {
        menu.Items.Clear();
        // The menu acts on every marked message only when the right-clicked one is among two or
        // more marked ones. They are taken from mensagens in list order, so marked extras are left
        // out.
        var escolhidas = marcadas.Count > 1 && marcadas.Contains(m) ? mensagens.Where(marcadas.Contains).ToList() : new List<Mensagens> { m };
        // Ids starting with "local-" mark messages created locally. Only these get the resend and
        // cancel entries.
        bool local = m.Id.StartsWith("local-");
        // extra is true for messages that came from Extras rather than the conversation list.
        bool extra = !mensagens.Contains(m);
        if (local && m.Status == "failed")
        {
            menu.Items.Add("Reenviar", null, (_, _) => ReenviarSolicitado?.Invoke(m));
            menu.Items.Add("Apagar (não enviar)", null, (_, _) => CancelarEnvioSolicitado?.Invoke(m, false));
        }
        else if (local && m.Status == "pending" && !extra)
        {
            menu.Items.Add("Cancelar este envio", null, (_, _) => CancelarEnvioSolicitado?.Invoke(m, false));
            menu.Items.Add("Cancelar todos os envios da fila", null, (_, _) => CancelarEnvioSolicitado?.Invoke(m, true));
        }
        // Extras and local messages get only the queue entries above. The menu opens only if at
        // least one was added.
        if (extra || local) { if (menu.Items.Count > 0) menu.Show(this, onde); return; }
        if (m.Tipo is TipoMensagem.Audio or TipoMensagem.Voz or TipoMensagem.Video)
        {
            menu.Items.Add("Transcrever", null, (_, _) => TranscreverSolicitado?.Invoke(m, false));
            menu.Items.Add("Transcrever e fazer pedido", null, (_, _) => TranscreverSolicitado?.Invoke(m, true));
        }
        else if (m.Tipo is TipoMensagem.Imagem or TipoMensagem.Documento)
        {
            menu.Items.Add("Ler com a IA", null, (_, _) => TranscreverSolicitado?.Invoke(m, false));
            menu.Items.Add("Ler e fazer pedido", null, (_, _) => TranscreverSolicitado?.Invoke(m, true));
        }
        // An order can be made only from incoming messages that have text.
        if (!m.Minha && m.Mensagem.Length > 0)
        {
            if (escolhidas.Count > 1)
                menu.Items.Add($"Fazer pedido com as {escolhidas.Count} mensagens marcadas", null, (_, _) => PedidoMultiploSolicitado?.Invoke(escolhidas));
            else
                menu.Items.Add("Fazer pedido", null, (_, _) => PedidoSolicitado?.Invoke(m));
        }
        menu.Items.Add(escolhidas.Count > 1 ? $"Encaminhar as {escolhidas.Count} mensagens…" : "Encaminhar…", null, (_, _) => EncaminharSolicitado?.Invoke(escolhidas));
        // "Salvar como…" is offered for every message type except these non-file ones.
        if (m.Tipo is not (TipoMensagem.Texto or TipoMensagem.Sistema or TipoMensagem.Localizacao or TipoMensagem.Contato or TipoMensagem.Outro))
            menu.Items.Add("Salvar como…", null, (_, _) => SalvarComoSolicitado?.Invoke(m));
        menu.Show(this, onde);
    }
}
