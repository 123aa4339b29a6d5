/*
 * Draws each conversation row, opens a conversation, and sends typed text, pasted images and
 * chosen files through one outgoing queue. Every send first becomes a provisional message with a
 * "local-" id. It is shown in the conversation at once and queued in Fila as an ItemSaida.
 * ProcessarFila takes items one at a time with a pause between them, EnviarItem retries failed
 * sends, and ConcluirItem swaps the provisional message for the one the API returns. Atual is the
 * open conversation, and Geracao is read before an await and compared after it, so a stale result
 * is dropped. CancelarEnvio and Reenviar edit the same queue, while ExtrasDaConversa adds
 * scheduled and globally queued sends to the open view.
 */
namespace BrinoNor.WhatsApp;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

public partial class ChatWhatsApp : Form, IMessageFilter, IRodadaHost
{
    /// <summary>
    /// Owner-draw handler for the conversation list. Everything is placed at fixed pixel offsets
    /// from e.Bounds: a 42x42 avatar at 10,10, the date in a 54 px box ending 8 px from the right
    /// edge, and the name and preview in the column right of the avatar.
    /// </summary>
    void DesenharConversa(object? sender, DrawItemEventArgs e)
    {
        // A negative index occurs when there is nothing to draw, and items that are not Conversas
        // are left blank.
        if (e.Index < 0 || Lista.Items[e.Index] is not Conversas c) return;
        Graphics g = e.Graphics;
        g.SmoothingMode = SmoothingMode.AntiAlias;

        using (var fundo = new SolidBrush(e.State.HasFlag(DrawItemState.Selected)
            ? Color.FromArgb(42, 57, 66) : Color.FromArgb(17, 27, 33)))
            g.FillRectangle(fundo, e.Bounds);

        Rectangle av = new(e.Bounds.X + 10, e.Bounds.Y + 10, 42, 42);
        DesenharAvatar(g, c, av, 12);

        // A silenced conversation swaps the green for grey, both in the unread date and in the
        // unread bubble.
        bool muda = PreferenciasAviso.Atual.Silenciada(c);
        Color verde = muda ? Color.FromArgb(120, 135, 145) : Color.FromArgb(37, 211, 102);
        string data = FormatarData(c.UltimaData);
        // The date takes the accent colour only while there are unread messages; otherwise it is
        // plain grey.
        TextRenderer.DrawText(g, data, FPequena,
            new Rectangle(e.Bounds.Right - 62, e.Bounds.Y + 10, 54, 20),
            c.NaoLidas > 0 ? verde : Color.FromArgb(150, 165, 175),
            TextFormatFlags.Right | TextFormatFlags.VerticalCenter);

        // esg is the width taken by the contact tag, subtracted from the title box. It stays 0 for
        // groups and while the contact book is not loaded.
        int esg = 0;
        if (!c.EhGrupo && AgendaContatos.Carregada)
        {
            ContatoCadastro con = AgendaContatos.Classificar(c.Numero);
            Color cor = con.Tipo switch
            {
                TipoContato.Cliente => Color.FromArgb(37, 211, 102),
                TipoContato.Fornecedor => Color.FromArgb(83, 166, 253),
                TipoContato.Ambos => Color.FromArgb(190, 150, 255),
                _ => Color.FromArgb(255, 170, 60)
            };
            // Example: a label measuring 50 px gives a 60 px box starting 62+50+14 = 126 px from
            // the right edge, so it ends 66 px from the right, just left of the date, and esg
            // becomes 66.
            Size osz = TextRenderer.MeasureText(con.Rotulo, FPequena, Size.Empty, TextFormatFlags.NoPadding);
            Rectangle ets = new(e.Bounds.Right - 62 - osz.Width - 14,
                e.Bounds.Y + 12, osz.Width + 10, 16);
            using (var p = new Pen(cor, 1))
                g.DrawRectangle(p, ets);
            TextRenderer.DrawText(g, con.Rotulo, FPequena, ets, cor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            esg = ets.Width + 6;
        }

        // Title width is the row minus the avatar column, a 70 px reserve for the date and the
        // tag. With X 0 and width 400, av.Right is 52 and the title gets 400-52-10-70 = 268 px
        // without a tag.
        Rectangle tit = new(av.Right + 10, e.Bounds.Y + 10, e.Bounds.Right - av.Right - 10 - 70 - esg, 20);
        TextRenderer.DrawText(g, c.Titulo, FNome, tit, Color.White,
            TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);

        // The preview leaves 44 px for the unread bubble or 14 px without it, plus 20 px for the
        // speaker icon when silenced.
        int comSino = e.Bounds.Right - av.Right - 10
            - (c.NaoLidas > 0 ? 44 : 14) - (muda ? 20 : 0);
        Rectangle pv = new(av.Right + 10, e.Bounds.Y + 32, comSino, 20);
        TextRenderer.DrawText(g, c.UltimaMsg, FPreview, pv, Color.FromArgb(150, 165, 175),
            TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);

        if (c.NaoLidas > 0)
        {
            // Counts above 99 become "99+" so the text fits the 26 px bubble.
            string txt = c.NaoLidas > 99 ? "99+" : c.NaoLidas.ToString();
            Rectangle bolha = new(e.Bounds.Right - 36, e.Bounds.Y + 33, 26, 20);
            using (var pincel = new SolidBrush(verde))
            {
                g.FillEllipse(pincel, bolha);
                TextRenderer.DrawText(g, txt, FPequena, bolha, Color.Black,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        // The speaker icon shifts left from 30 to 56 px off the edge when the bubble is present.
        if (muda)
            Desenho.AltoFalante(g, new RectangleF(
                c.NaoLidas > 0 ? e.Bounds.Right - 56 : e.Bounds.Right - 30,
                e.Bounds.Y + 35, 16, 16), Color.FromArgb(120, 135, 145), true);

        // The separator starts at the text column, leaving the avatar area unlined.
        using (var sep = new Pen(Color.FromArgb(32, 44, 51)))
            g.DrawLine(sep, av.Right + 10, e.Bounds.Bottom - 1, e.Bounds.Right, e.Bounds.Bottom - 1);
    }

    /// <summary>
    /// Shows the cached messages at once, then fetches recent ones from Api and merges them into
    /// the same list.
    /// </summary>
    async Task SelecionarConversa(Conversas c)
    {
        if (Api == null) return;
        Atual = c;
        // If Geracao changes or another conversation is opened while the request is pending, the
        // merge below is skipped.
        long minha = Geracao;
        MarcarComoVista(c);
        AtualizarLista();

        LbNome.Text = c.Titulo;
        PnlCabecalho.Invalidate();
        MostrarSubtitulo(c);
        ConfigurarEstado(true);
        Painel.Definir(c.Mensagens, c.EhGrupo);
        TxtMsg.Focus();
        MarcarLidaAtual();
        Leitor.Parar();

        // Only the newest 30 cached messages are checked for automatic media download.
        foreach (Mensagens m in c.Mensagens.TakeLast(30))
            if (BaixarAutomatico(m))
                BaixarMidia(m, false);

        try
        {
            // Asks for 40 messages when at least 30 are cached and 100 otherwise, so a thin cache
            // is filled in more.
            List<Mensagens> recentes = await Api.ListarMensagens(c.Id, 0, c.Mensagens.Count >= 30 ? 40 : 100);
            if (minha != Geracao || Atual != c) return;

            bool mudou = false;
            // Merged oldest first; a message without ChatId gets this conversation's id before
            // Juntar sees it.
            foreach (Mensagens m in recentes.OrderBy(x => x.Timestamp))
            {
                if (m.ChatId.Length == 0) m.ChatId = c.Id;
                mudou |= Juntar(m, true);
            }
            // Called again because merged messages can raise the newest timestamp.
            MarcarComoVista(c);
            if (mudou) { Painel.Atualizar(); MarcarLidaAtual(); }
            AtualizarLista();
        }
        catch (WhapiException ex)
        {
            // API errors only show in the subtitle label; the cached view stays open.
            LbSub.Text = ex.Message;
        }
    }

    void MarcarComoVista(Conversas c)
    {
        // The read mark is the larger of UltimaData and the last message's timestamp. Nothing is
        // saved when the unread count is already 0 and LidoAte has reached it, so repeated calls
        // don't rewrite the cache.
        long ultima = Math.Max(c.UltimaData, c.Mensagens.Count > 0 ? c.Mensagens[^1].Timestamp : 0);
        if (c.NaoLidas == 0 && c.LidoAte >= ultima) return;
        c.NaoLidas = 0;
        c.LidoAte = ultima;
        Cache.Alterado = true;
        ListaSuja = true;
        Cache.Salvar();
    }

    void MarcarLidaAtual()
    {
        if (Api == null || Atual == null) return;
        // Only the newest message from the other side is reported, and provisional "local-" ids
        // are never sent to the API.
        Mensagens? ultima = Atual.Mensagens.FindLast(m => !m.Minha);
        if (ultima != null && !ultima.Id.StartsWith("local-"))
            Api.MarcarLida(ultima.Id);
    }

    void NovaConversa()
    {
        if (Api == null) return;
        string? numero = Pedir("Nova conversa", "Número com DDD (ex.: 66 99999-0000):");
        if (numero == null) return;
        // Example: "66 99999-0000" gives 11 digits, becomes "5566999990000" and passes. A number
        // typed with 55 (12 or 13 digits) is kept as is, and anything under 12 digits after this
        // step is rejected.
        string digitos = new(numero.Where(char.IsDigit).ToArray());
        if (digitos.Length is 10 or 11) digitos = "55" + digitos;
        if (digitos.Length < 12)
        {
            MessageBox.Show("Número inválido. Digite o DDD e o telefone.", "WhatsApp",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        string id = digitos + "@s.whatsapp.net";
        // The number is stored on the conversation and the search text is cleared before the list
        // is rebuilt and the conversation opened.
        Conversas c = ObterConversa(id, null);
        c.Numero = digitos;
        TxtBusca.Text = "";
        ListaSuja = true;
        Atual = c;
        AtualizarLista();
        // Not awaited; SelecionarConversa handles API errors itself.
        _ = SelecionarConversa(c);
    }

    /// <summary>Caixinha de digitação simples, sem pacote de interface.</summary>
    static string? Pedir(string titulo, string rotulo)
    {
        using Form janela = new()
        {
            Text = titulo, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent,
            MaximizeBox = false, MinimizeBox = false, ClientSize = new Size(380, 130),
            BackColor = Color.FromArgb(28, 28, 28)
        };
        Label lb = new() { Text = rotulo, ForeColor = Color.White, Location = new Point(14, 14), Size = new Size(350, 22) };
        TextBox tb = new() { Location = new Point(14, 42), Size = new Size(350, 26), Font = new Font("Segoe UI", 11f) };
        Button ok = new() { Text = "Abrir", DialogResult = DialogResult.OK, Location = new Point(188, 84), Size = new Size(84, 32) };
        Button cancelar = new() { Text = "Cancelar", DialogResult = DialogResult.Cancel, Location = new Point(280, 84), Size = new Size(84, 32) };
        Tela.EstilizarBotao(ok, Tela.Verde);
        Tela.EstilizarBotao(cancelar, null);
        janela.Controls.AddRange([lb, tb, ok, cancelar]);
        // Called after AddRange, so the added controls already belong to the window when it is
        // scaled.
        Tela.EscalarPorDpi(janela);
        janela.AcceptButton = ok;
        janela.CancelButton = cancelar;
        // Returns the typed text on OK, including Enter through AcceptButton. Cancel, Esc or
        // closing the window gives null.
        return janela.ShowDialog() == DialogResult.OK ? tb.Text : null;
    }

    void TxtMsg_KeyDown(object? sender, KeyEventArgs e)
    {
        // Shift+Enter falls through, so the text box inserts a line break instead of sending.
        if (e.KeyCode == Keys.Enter && !e.Shift)
        {
            e.SuppressKeyPress = e.Handled = true;
            EnviarDigitado();
        }
        else if (e.Control && e.KeyCode == Keys.V)
        {
            // Ctrl+V is taken over only for an image or a file list; plain text pastes normally.
            // Clipboard exceptions are swallowed and the key goes through as usual.
            try
            {
                if (Clipboard.ContainsImage()) { e.SuppressKeyPress = e.Handled = true; _ = EnviarImagemDaAreaDeTransferencia(); }
                else if (Clipboard.ContainsFileDropList())
                {
                    e.SuppressKeyPress = e.Handled = true;
                    _ = EnviarArquivos(Clipboard.GetFileDropList().Cast<string>().ToArray(), false);
                }
            }
            catch { }
        }
    }

    /// <summary>Cobranças e confirmações da conversa aberta que ainda vão sair ou acabaram de sair.</summary>
    List<Mensagens> ExtrasDaConversa()
    {
        // Only individual conversations get extras. Matching uses the last 8 digits of the number
        // against each item's Chave, so the country prefix and formatting don't matter.
        Conversas? c = Atual;
        if (c == null || c.EhGrupo) return [];
        // todas is passed to SaidaGlobal and is false only for the "Compras" account.
        bool todas = Cache.Conta != "Compras";
        // Quick exit when nothing is scheduled, queued or recently sent anywhere.
        if (Agendadas.Count == 0 && SaidaGlobal.Quantidade == 0
            && SaidaGlobal.Recentes(todas).Count == 0) return [];
        string digitos = new(c.Numero.Where(char.IsDigit).ToArray());
        if (digitos.Length < 8) return [];
        string fim = digitos[^8..];
        long agora = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        List<Mensagens> so = [];
        // Enviadas há pouco
        so.AddRange(SaidaGlobal.Recentes(todas)
            .Where(f => f.Chave == fim)
            .Select(f => f.ParaExibicao(c)));
        // Ainda na fila
        so.AddRange(SaidaGlobal.Pendentes(todas)
            .Where(f => f.Chave == fim)
            .Select(f => f.ParaExibicao(c)));
        // A scheduled send stays listed until one minute past its time. Its id starts with
        // "local-", it has type Sistema, and its timestamp is the scheduled moment, so it sorts
        // where it will go out.
        so.AddRange(Agendadas
            .Where(a => a.Chave == fim
                && a.Quando > agora - 60)
            .Select(a => new Mensagens
            {
                Id = "local-" + "agendada-" + a.Id,
                ChatId = c.Id,
                Minha = true,
                Tipo = TipoMensagem.Sistema,
                Mensagem = a.Texto + " — agendada para "
                    + DateTimeOffset.FromUnixTimeSeconds(a.Quando).LocalDateTime.ToString("dd/MM/yyyy HH:mm"),
                Timestamp = a.Quando
            }));
        return so;
    }

    void AoMudarFilaGlobal()
    {
        try
        {
            // BeginInvoke needs a window handle. The check is repeated inside because the form may
            // be disposed before the posted call runs, and the catch covers the handle
            // disappearing between check and call.
            if (IsDisposed || !IsHandleCreated) return;
            BeginInvoke(() =>
            {
                if (IsDisposed || Atual == null) return;
                Painel.Atualizar();
            });
        }
        catch { }
    }

    async Task AtualizarAgendadas()
    {
        // At most one load at a time and at most one every 20 seconds. AgendadasEm is set before
        // the await, so a failed load also waits out the 20 seconds.
        if (LendoAgendadas || Api == null || (DateTime.Now - AgendadasEm) < TimeSpan.FromSeconds(20)) return;
        LendoAgendadas = true;
        AgendadasEm = DateTime.Now;
        long minha = Geracao;
        try
        {
            List<Agendada> nova = await AgendadasWhats.Carregar(Cache.Conta == "Compras");
            if (minha != Geracao || IsDisposed) return;
            // The list is always replaced, but the panel repaints only when the sequence of ids
            // differs.
            bool mudou = nova.Count != Agendadas.Count
                || !nova.Select(n => n.Id).SequenceEqual(Agendadas.Select(a => a.Id));
            Agendadas = nova;
            if (mudou && Atual != null) Painel.Atualizar();
        }
        catch { }
        finally { LendoAgendadas = false; }
    }

    Mensagens NovaProvisoria(Conversas c, TipoMensagem tipo, string texto)
    {
        // The id is "local-" plus 32 hex digits. Status stays "pending" until EnviarItem marks it
        // "failed" or ConcluirItem replaces the message.
        return new Mensagens
        {
            Id = "local-" + Guid.NewGuid().ToString("N"), ChatId = c.Id, Minha = true, Tipo = tipo,
            Mensagem = texto, Timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), Status = "pending"
        };
    }

    void Enfileirar(ItemSaida it)
    {
        // The provisional message is added to the conversation before queuing, so it shows while
        // still waiting.
        Conversas c = it.Conv;
        c.Mensagens.Add(it.Prov);
        // pode ter chegado uma mensagem mais nova enquanto esperava na fila
        if (c.Mensagens.Count > 1 && c.Mensagens[^2].Timestamp > it.Prov.Timestamp)
            c.Mensagens.Sort((a, b) => a.Timestamp.CompareTo(b.Timestamp));
        // UltimaData only moves forward, even when the provisional message is older than the last
        // one.
        c.UltimaData = Math.Max(c.UltimaData, it.Prov.Timestamp);
        c.UltimaMsg = Resumo(it.Prov);
        // it.Cache can belong to another account than the form's current Cache; only that cache is
        // flagged.
        it.Cache.Alterado = true;
        ListaSuja = true;
        Fila.Enqueue(it);
        // só repinta o painel quando for a conversa aberta deste cache
        if (it.Cache == Cache && Atual == c) Painel.Atualizar();
        AtualizarLista();
        // Safe to call repeatedly: if a loop is already running, ProcessarFila returns at once and
        // the running loop picks up the new item.
        _ = ProcessarFila();
    }

    async Task ProcessarFila()
    {
        // ProcessandoFila keeps a single consumer, so sends never overlap.
        if (ProcessandoFila) return;
        ProcessandoFila = true;
        try
        {
            while (Fila.Count > 0 && !IsDisposed)
            {
                ItemSaida it = Fila.Dequeue();
                // EmEnvio marks the item in flight so CancelarEnvio can refuse to cancel it.
                EmEnvio = it;
                await EnviarItem(it);
                // The pause runs only when more items remain. Files wait 3 to 5 s. Text waits
                // min(6, length/30) plus 1 to 2 s: 95 characters gives 4 to 5 s, and 180 or more
                // characters gives 7 to 8 s.
                EmEnvio = null;
                // pausa entre envios para não sair tudo em sequência
                if (Fila.Count > 0 && !IsDisposed)
                    await Task.Delay(((it.Arquivo != null ? 3 + Random.Shared.Next(0, 3)
                        : Math.Min(6, it.Texto.Length / 30) + Random.Shared.Next(1, 3)) * 1000));
            }
        }
        finally
        {
            // Cleared in finally, so an exception in a send cannot leave the queue blocked for
            // later Enfileirar calls.
            ProcessandoFila = false;
            if (!IsDisposed)
            {
                ListaSuja = true;
                AtualizarLista();
            }
        }
    }

    async Task EnviarItem(ItemSaida it)
    {
        string erro = "";
        // Up to three attempts. A 4xx status other than 429 ends at once; any other error waits 5
        // s after the first attempt and 10 s after the second.
        for (int tentativa = 1; tentativa <= 3; tentativa++)
        {
            try
            {
                Mensagens m = it.Arquivo == null
                    ? await it.Api.EnviarTexto(it.Conv.Id, it.Texto)
                    : await it.Api.EnviarArquivo(it.Conv.Id, it.Arquivo, it.Texto);
                ConcluirItem(it, m);
                return;
            }
            catch (WhapiException ex) when (ex.Status is >= 400 and < 500 and not 429)
            {
                erro = ex.Message;
                break;
            }
            catch (Exception ex)
            {
                erro = ex.Message;
                if (tentativa < 3 && !IsDisposed) await Task.Delay(tentativa * 5000);
            }
        }
        // "failed" is the status Reenviar requires, and flagging the cache keeps it after a
        // restart.
        it.Prov.Status = "failed";
        it.Cache.Alterado = true;
        if (IsDisposed) return;   // janela fechada com envio ainda na fila: o resultado ficou no cache
        if (it.Cache == Cache && Atual == it.Conv) Painel.Atualizar();
        LbStatus.ForeColor = Tela.ValorVermelho;
        LbStatus.Text = "Não enviou para " + it.Conv.Titulo + ": " + erro;
        // The list itself is rebuilt when ProcessarFila finishes.
        ListaSuja = true;
    }

    void ConcluirItem(ItemSaida it, Mensagens m)
    {
        // The conversation id always wins over whatever ChatId the API returned.
        if (m.ChatId.Length == 0 || m.ChatId != it.Conv.Id) m.ChatId = it.Conv.Id;
        if (it.Arquivo != null)
        {
            m.CaminhoArquivo = it.Prov.CaminhoArquivo;
            if (m.MidiaId.Length == 0) m.MidiaId = m.Id;
        }
        // The provisional message is removed first, so the merge cannot leave a duplicate.
        it.Conv.Mensagens.Remove(it.Prov);
        // For the current cache Juntar merges the message. For another account's cache it is added
        // only if its id is absent, then the list is sorted by time.
        if (it.Cache == Cache)
        {
            Juntar(m, true);
            if (Atual == it.Conv) Painel.Atualizar();
        }
        else
        {
            // cache de outra conta: insere e reordena
            if (!it.Conv.Mensagens.Any(x => x.Id == m.Id)) it.Conv.Mensagens.Add(m);
            it.Conv.Mensagens.Sort((a, b) => a.Timestamp.CompareTo(b.Timestamp));
        }
        it.Cache.Alterado = true;
        ListaSuja = true;
        // ApagarOriginal is set for pasted images, whose original is a temp file. It is deleted
        // only after a successful send; a failed one keeps it.
        if (it.ApagarOriginal && it.Original != null)
            try { File.Delete(it.Original); } catch { }
    }

    void CancelarEnvio(Mensagens m, bool todos)
    {
        // Only provisional messages can be cancelled.
        if (!m.Id.StartsWith("local-")) return;   // só dá para cancelar o que ainda não foi enviado
        List<Mensagens> alvo = [];
        if (todos)
        {
            alvo.AddRange(Fila.Select(f => f.Prov));
            if (alvo.Count == 0) return;
            if (MessageBox.Show($"Cancelar os {alvo.Count} envios que ainda estão na fila e apagar essas mensagens das conversas?",
                "Cancelar envios", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
        }
        else
        {
            if (EmEnvio?.Prov == m)
            {
                MessageBox.Show("Essa mensagem já está sendo enviada agora e não dá mais para cancelar.",
                    "Cancelar envio", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            alvo.Add(m);
        }
        // Queue has no remove, so it is rebuilt from the kept items in their original order.
        HashSet<Mensagens> sair = [.. alvo];
        List<ItemSaida> mantidos = Fila.Where(f => !sair.Contains(f.Prov)).ToList();
        Fila.Clear();
        foreach (ItemSaida f in mantidos) Fila.Enqueue(f);

        foreach (Mensagens p in alvo)
        {
            // Conversations are looked up in the current Cache only.
            Conversas? cv = Cache.Conversas.GetValueOrDefault(p.ChatId);
            cv?.Mensagens.Remove(p);
            // a cópia feita na pasta de mídia, se já existe
            if (p.Tipo != TipoMensagem.Texto && p.CaminhoArquivo.Length > 0
                && Path.GetFileName(p.CaminhoArquivo).StartsWith("local-"))
                try { File.Delete(p.CaminhoArquivo); } catch { }
            // The row preview is recomputed from the new last message; an emptied conversation
            // keeps its old preview and date.
            if (cv != null)
            {
                Mensagens? ultima = cv.Mensagens.LastOrDefault();
                if (ultima != null) { cv.UltimaMsg = Resumo(ultima); cv.UltimaData = ultima.Timestamp; }
            }
        }
        Cache.Alterado = true;
        ListaSuja = true;
        Painel.Atualizar();
        AtualizarLista();
    }

    void Reenviar(Mensagens m)
    {
        // Only provisional messages marked "failed" are retried.
        if (Api == null || !m.Id.StartsWith("local-") || m.Status != "failed") return;
        Conversas? c = Cache.Conversas.GetValueOrDefault(m.ChatId);
        if (c == null) return;
        bool arquivo = m.Tipo != TipoMensagem.Texto;
        // The media copy may be gone since the failure, so the file is checked before queuing.
        if (arquivo && !File.Exists(m.CaminhoArquivo))
        {
            MessageBox.Show("O arquivo dessa mensagem não existe mais no computador. Envie de novo pelo clipe.",
                "Reenviar", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }
        m.Status = "pending";
        Cache.Alterado = true;   // sem isso, reiniciar o programa põe um ponto de exclamação de novo
        // The same provisional message is reused and queued directly, not through Enfileirar, so
        // it keeps its place and is not added to the conversation twice.
        Fila.Enqueue(new ItemSaida
        {
            Prov = m, Conv = c, Api = Api, Cache = Cache,
            Arquivo = arquivo ? m.CaminhoArquivo : null, Texto = m.Mensagem
        });
        if (Atual == c) Painel.Atualizar();
        _ = ProcessarFila();
    }

    void EnviarDigitado()
    {
        if (Api == null || Atual == null) return;
        // Text is trimmed and a blank message is ignored; Atual is captured before the box is
        // cleared.
        string texto = TxtMsg.Text.Trim();
        if (texto.Length == 0) return;
        Conversas c = Atual;
        TxtMsg.Clear();
        Enfileirar(new ItemSaida
        {
            Prov = NovaProvisoria(c, TipoMensagem.Texto, texto), Conv = c, Api = Api, Cache = Cache, Texto = texto
        });
    }

    void EscolherArquivos()
    {
        using OpenFileDialog janela = new()
        {
            Title = "Enviar arquivo no WhatsApp", Multiselect = true,
            Filter = "Todos os arquivos|*.*|Imagens|*.jpg;*.jpeg;*.png;*.webp|PDF|*.pdf|Excel|*.xlsx"
        };
        // Chosen files are sent with apagarDepois false, so the user's files are never deleted.
        if (janela.ShowDialog(this) == DialogResult.OK)
            _ = EnviarArquivos(janela.FileNames, false);
    }

    async Task EnviarImagemDaAreaDeTransferencia()
    {
        Image? img = Clipboard.GetImage();
        if (img == null) return;
        // The pasted image goes to the temp folder as PNG, named by the current second, and is
        // sent with apagarDepois true.
        string destino = Path.Combine(Path.GetTempPath(), $"imagem_{DateTime.Now:yyyyMMdd_HHmmss}.png");
        img.Save(destino, System.Drawing.Imaging.ImageFormat.Png);
        img.Dispose();
        await EnviarArquivos([destino], true);
    }

    /// <summary>Copia cada arquivo para a pasta deste WhatsApp e o mete na fila de envio.</summary>
    async Task EnviarArquivos(string[] arquivos, bool apagarDepois = false)
    {
        if (Api == null || Atual == null) return;
        // Paths that no longer exist are dropped before asking.
        arquivos = arquivos.Where(File.Exists).ToArray();
        if (arquivos.Length == 0) return;

        Conversas c = Atual;
        string nomes = arquivos.Length == 1 ? Path.GetFileName(arquivos[0]) : $"{arquivos.Length} arquivos";
        if (MessageBox.Show($"Enviar {nomes} para {c.Titulo}?", "WhatsApp",
            MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
        {
            // When the user refuses, temporary originals are deleted right away.
            if (apagarDepois) foreach (string a in arquivos) try { File.Delete(a); } catch { }
            return;
        }
        // The typed text becomes the caption and the box is cleared.
        string legenda = TxtMsg.Text.Trim();
        TxtMsg.Clear();

        string pasta = CacheWhatsApp.PastaMidia(Cache.Conta);
        try { Directory.CreateDirectory(pasta); } catch { }
        foreach (string arq in arquivos)
        {
            string copia = arq;
            try
            {
                // The copy is named "local-" plus 10 hex digits and the sanitized original name;
                // CancelarEnvio deletes only files with that prefix.
                string destino = Path.Combine(pasta, "local-" + Guid.NewGuid().ToString("N")[..10] + "_" + SemCaracteresInvalidos(Path.GetFileName(arq)));
                await Task.Run(() => File.Copy(arq, destino, true));
                // If the copy fails, copia stays the original path and that file is sent instead.
                copia = destino;
            }
            catch { }
            // The type comes from the extension alone; anything not listed goes as a document.
            TipoMensagem tipo = Path.GetExtension(arq).ToLowerInvariant() switch
            {
                ".jpg" or ".png" or ".jpeg" or ".webp" => TipoMensagem.Imagem,
                ".mp4" => TipoMensagem.Video,
                ".mp3" or ".ogg" or ".opus" => TipoMensagem.Audio,
                _ => TipoMensagem.Documento
            };
            Mensagens prov = NovaProvisoria(c, tipo, legenda);
            prov.NomeArquivo = Path.GetFileName(arq);
            prov.CaminhoArquivo = copia;
            // MidiaId is set to the provisional id until ConcluirItem replaces the message.
            prov.MidiaId = prov.Id;
            Enfileirar(new ItemSaida
            {
                Prov = prov, Conv = c, Api = Api, Cache = Cache, Arquivo = copia, Texto = legenda,
                ApagarOriginal = apagarDepois, Original = arq
            });
            legenda = "";   // a legenda vai só na primeira delas
        }
        TxtMsg.Focus();
    }
}
