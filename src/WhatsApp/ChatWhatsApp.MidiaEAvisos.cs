/*
 * Downloads media, plays audio, shows notices and contact labels, flags likely orders, transcribes
 * media and opens order windows for the WhatsApp chat form. BaixarMidia is the one download path,
 * and playback (AlternarAudio) and transcription (TranscreverAudio) call it before they use a
 * file. Transcribed or typed text goes to FazerPedidoAsync, which may split it by unit or by store
 * and opens one order window per part. SeloDoPedido badges incoming messages, queuing unclassified
 * ones for a background worker whose results are stored on the UI thread before the panel is
 * repainted. Shared sets such as Baixando, BaixaFalhou, Transcrevendo and the classification queue
 * keep work on the same message from running twice.
 */
namespace BrinoNor.WhatsApp {

    public partial class ChatWhatsApp : Form, IMessageFilter, IRodadaHost {
        /// <summary>
        /// Replaces every character that Path.GetInvalidFileNameChars reports with an underscore,
        /// so message ids and attachment names can be used as file names.
        /// </summary>
        private static string SemCaracteresInvalidos(string texto) { foreach (char ch in System.IO.Path.GetInvalidFileNameChars()) texto = texto.Replace(ch, '_'); return texto; }
        /// <summary>
        /// Keeps the attachment's own extension when it has one. Otherwise it prefers the message's
        /// MIME type over the one from the response, drops any parameters after ';' and maps the
        /// rest, so "audio/ogg; codecs=opus" becomes ".ogg". Unlisted audio types also get ".ogg",
        /// and anything else gets ".bin".
        /// </summary>
        private static string Extensao(Mensagens m, string mimeResposta) { string ext = System.IO.Path.GetExtension(m.NomeArquivo); if (ext.Length > 0) return ext; string mime = (m.MimeType.Length > 0 ? m.MimeType : mimeResposta).ToLowerInvariant().Split(';')[0].Trim(); return mime switch { "image/jpeg" => ".jpg", "image/png" => ".png", "image/webp" => ".webp", "video/mp4" => ".mp4", "audio/ogg" => ".ogg", "audio/mpeg" => ".mp3", "audio/mp4" => ".m4a", "application/pdf" => ".pdf", "application/zip" => ".zip", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" => ".xlsx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" => ".docx", _ => mime.StartsWith("audio/") ? ".ogg" : ".bin" }; }
        private async System.Threading.Tasks.Task<bool> BaixarMidia(Mensagens m, bool mostrarModal) {
            // A recorded path whose file still exists counts as success and makes no network call.
            if (m.CaminhoArquivo.Length > 0 && System.IO.File.Exists(m.CaminhoArquivo)) return true;
            // BaixaFalhou stops automatic retries of a failed download; only an explicit open
            // (mostrarModal) tries again. Baixando.Add fails while the same id is already downloading, so
            // a second caller gets false at once instead of waiting.
            if (Api == null || m.MidiaId.Length == 0) return false; if (!mostrarModal && BaixaFalhou.Contains(m.Id)) return false; if (!Baixando.Add(m.Id)) return false;
            // Generation, API and account are captured before the awaits. If Geracao changes
            // during the download, the result is dropped, and the file goes to the folder of the
            // account captured here.
            long gen = Geracao; var api = Api; var conta = Cache.Conta;
            // The LimiteDownloads semaphore caps how many downloads run at once, and the finally
            // releases the slot. A failure adds the id to BaixaFalhou, keeps up to 70 characters
            // of the error on the message and logs it. The error is shown in a box only when
            // mostrarModal is set.
            await LimiteDownloads.WaitAsync();
            try {
                (byte[] Bytes, string Mime) baixado;
                try { baixado = await api.BaixarMidia(m.MidiaId); }
                catch (WhapiException) when (m.Link.Length > 0) { baixado = await WhapiApi.BaixarUrl(m.Link); }
                if (gen != Geracao) return false;
                var pasta = CacheWhatsApp.PastaMidia(conta); System.IO.Directory.CreateDirectory(pasta);
                // With an attachment name, the file is "id_name" and keeps the original extension.
                // Otherwise it is the id plus a derived extension, for example id "ABC" with
                // "image/png" gives "ABC.png". The id prefix keeps same-named attachments from
                // different messages apart.
                var nome = m.NomeArquivo.Length > 0 ? SemCaracteresInvalidos(m.Id) + "_" + SemCaracteresInvalidos(m.NomeArquivo) : SemCaracteresInvalidos(m.Id) + Extensao(m, baixado.Mime);
                var destino = System.IO.Path.Combine(pasta, nome); await System.IO.File.WriteAllBytesAsync(destino, baixado.Bytes);
                // Clearing ErroMidia removes an old failure label, and Alterado marks the cache so
                // the new path gets persisted.
                m.CaminhoArquivo = destino; m.ErroMidia = ""; Cache.Alterado = true;
                if (Atual != null && m.ChatId == Atual.Id) Painel.Atualizar();
                return true;
            }
            catch (System.Exception ex) { BaixaFalhou.Add(m.Id); m.ErroMidia = ex.Message.Length > 70 ? ex.Message[..70] : ex.Message; Global.Log($"WhatsApp: falha ao baixar {m.Tipo} {m.Id}: {ex.Message}", "WhatsApp"); if (Atual != null && m.ChatId == Atual.Id) Painel.Atualizar(); if (mostrarModal) MessageBox.Show(ex.Message, "Não foi possível baixar o arquivo", MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
            finally { LimiteDownloads.Release(); Baixando.Remove(m.Id); }
        }
        /// <summary>
        /// Clicking the audio that is already loaded seeks to fracao if it was given, or toggles
        /// play and pause. Any other audio is downloaded if needed, with errors shown, and then
        /// played.
        /// </summary>
        private async System.Threading.Tasks.Task AlternarAudio(Mensagens m, double? fracao = null) {
            try {
                if (Leitor.Id == m.Id) { if (fracao.HasValue) Leitor.Buscar(fracao.Value); else Leitor.Alternar(); return; }
                if (m.CaminhoArquivo.Length == 0 || !System.IO.File.Exists(m.CaminhoArquivo)) { if (!await BaixarMidia(m, true)) return; }
                // Checked after the download await so a second click during loading does not start
                // the same audio twice.
                if (Leitor.Carregando == m.Id) return;
                await Leitor.TocarAsync(m.Id, m.CaminhoArquivo);
                // Leitor.Id is checked again because another audio may have taken over during
                // TocarAsync.
                if (fracao.HasValue && Leitor.Id == m.Id) Leitor.Buscar(fracao.Value);
            }
            catch (System.Exception ex) { MessageBox.Show(ex.Message, "Não foi possível tocar o áudio", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        }
        private void AbrirAvisos() { using (var dlg = new JanelaAvisos()) dlg.ShowDialog(Dono); }
        /// <summary>
        /// ConversaMenu is the conversation the context menu belongs to. Flipping its mute marks
        /// the cache and the list dirty, so both the list and the repaint reflect it.
        /// </summary>
        private void AlternarSilencioConversa() { var c = ConversaMenu; if (c == null) return; c.Silenciada = !c.Silenciada; Cache.Alterado = true; ListaSuja = true; AtualizarLista(); Lista.Invalidate(); }
        /// <summary>
        /// May be raised off the UI thread, so it re-posts itself with BeginInvoke. The disposed
        /// check stops it from touching a closed form.
        /// </summary>
        private void AoMudarAvisos() { if (IsDisposed) return; if (InvokeRequired) { BeginInvoke(new Action(AoMudarAvisos)); return; } AtualizarBotaoSom(); ListaSuja = true; AtualizarLista(); Lista.Invalidate(); }
        private void AtualizarBotaoSom() {
            // The icon side scales 17 px at 96 DPI, with a minimum of 16. At 144 DPI, 17 × 1.5 =
            // 25.5 rounds to 26.
            if (BtSom == null || BtSom.IsDisposed) return; var p = PreferenciasAviso.Atual; int lado = System.Math.Max(16, (int)System.Math.Round(17 * this.DeviceDpi / 96.0));
            Bitmap img = new(lado, lado);
            using (Graphics g = Graphics.FromImage(img)) { if (p.Tocar) Desenho.AltoFalante(g, new RectangleF(0, 0, lado, lado), Tela.ValorAmarelo, false); else Desenho.AltoFalante(g, new RectangleF(0, 0, lado, lado), Color.White, true); }
            // The previous bitmap is disposed only after the button holds the new one.
            var antiga = BtSom.Image; BtSom.Image = img; BtSom.ImageAlign = ContentAlignment.MiddleCenter; antiga?.Dispose();
            string estado = !p.Tocar ? "som desligado" : (p.SilenciarGrupos ? "som ligado, grupos silenciados" : "som ligado"); DicaSom.SetToolTip(BtSom, "Som e avisos (" + estado + ")\nEscolha o toque e o volume e silencie grupos.");
        }
        /// <summary>
        /// Reloads the contact book. Nothing is redrawn when AtualizarAsync returns false, and any
        /// exception is swallowed, so callers never see an error.
        /// </summary>
        private async System.Threading.Tasks.Task AtualizarAgenda(bool forcar) {
            try {
                if (!await AgendaContatos.AtualizarAsync(forcar)) return; if (IsDisposed) return;
                ListaSuja = true; AtualizarLista();
                if (Atual != null) MostrarSubtitulo(Atual);
            } catch { }
        }
        /// <summary>
        /// Groups only show "Grupo". Numbers with no classification get the "new number" hint only
        /// once the book has loaded, so it does not appear before the data is known.
        /// </summary>
        private void MostrarSubtitulo(Conversas c) {
            if (c.EhGrupo) { LbSub.Text = "Grupo"; return; }
            var classe = AgendaContatos.Classificar(c.Numero);
            string texto = classe.Tipo switch {
                TipoContato.Cliente => "  ·  Cliente: " + classe.Nome,
                TipoContato.Fornecedor => "  ·  Fornecedor: " + classe.Nome,
                TipoContato.Ambos => "  ·  Cliente e fornecedor: " + classe.Nome,
                _ => AgendaContatos.Carregada ? "  ·  Número novo (clique com o botão direito na lista para registrar)" : "",
            };
            LbSub.Text = "+" + c.Numero + texto;
        }
        /// <summary>
        /// On the "Compras" account a number is registered as a supplier, and on any other account
        /// as a client. The name falls back to Titulo, and a successful registration forces a
        /// contact reload.
        /// </summary>
        private void RegistrarNumeroDaConversa() { var c = ConversaMenu; if (c == null || c.EhGrupo) return; AlvoCadastro alvo = Cache.Conta == "Compras" ? AlvoCadastro.Fornecedor : AlvoCadastro.Cliente; if (RegistrarNumero.Executar(this, c.Numero, c.Nome.Length > 0 ? c.Nome : c.Titulo, alvo)) AtualizarAgenda(true); }
        /// <summary>
        /// Including the text length means a message whose text changes, for example when a
        /// transcription is appended, gets a new key and is classified again. Id "X" with 12
        /// characters gives "X|12".
        /// </summary>
        private static string ChaveClasse(Mensagens m) { return m.Id + "|" + m.Mensagem.Length; }
        /// <summary>
        /// Eligible messages are incoming, have text and do not carry one of the local id prefixes.
        /// They must be text, audio or video, or an image or document that is already transcribed,
        /// and be under 3 days old (259200 seconds).
        /// </summary>
        private static bool PodeSerPedido(Mensagens m) { return !m.Minha && m.Mensagem.Length > 0 && !m.Id.StartsWith("local-") && !m.Id.StartsWith("fila-") && !m.Id.StartsWith("agenda-") && !m.Id.StartsWith("enviado-") && (m.Tipo == TipoMensagem.Texto || m.Tipo == TipoMensagem.Audio || m.Tipo == TipoMensagem.Video || ((m.Tipo == TipoMensagem.Imagem || m.Tipo == TipoMensagem.Documento) && m.Transcrita)) && System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - m.Timestamp < 3L * 24 * 3600; }
        private (string Texto, Color Cor)? SeloDoPedido(Mensagens m) {
            // While the classifier is not ready, this shows no badge and starts loading it. Once
            // loading finishes, Reclassificar repaints so the badges can appear.
            if (!PodeSerPedido(m)) return null; if (!ClassificadorPedido.Pronto) { ClassificadorPedido.Carregar().ContinueWith(_ => { if (ClassificadorPedido.Pronto) Reclassificar(); }); return null; }
            // EmFilaClassificar keeps a message from being queued twice. The badge stays hidden
            // until the worker's result is stored and the panel repaints.
            string chave = ChaveClasse(m); if (!Classificadas.TryGetValue(chave, out var res)) { if (EmFilaClassificar.Add(chave)) { lock (FilaClassificar) FilaClassificar.Enqueue(m); IniciarClassificacao(); } return null; }
            if (res.Tipo == TipoPedidoMsg.Nenhum) return null;
            // Anterior is true when the same chat already has an earlier incoming message from the
            // same day that was classified as Pedido or Acrescentar. Only results already in the
            // cache count.
            var cliente = Cache.Conversas.TryGetValue(m.ChatId, out var conv) ? conv : null; bool anterior = cliente != null && cliente.Mensagens.Any(x => !x.Minha && x.Timestamp < m.Timestamp && x.Data.Date == m.Data.Date && Classificadas.TryGetValue(ChaveClasse(x), out var r) && (r.Tipo == TipoPedidoMsg.Pedido || r.Tipo == TipoPedidoMsg.Acrescentar));
            string itens = res.Itens == 1 ? "1 item" : $"{res.Itens} itens"; var verde = Color.FromArgb(0, 200, 150); var azul = Color.FromArgb(90, 160, 255); var ambar = Color.FromArgb(240, 180, 40); var vermelho = Color.FromArgb(240, 100, 90);
            // A Pedido with an earlier order becomes a complement. An Acrescentar with no earlier
            // order is shown as the day's first order. Any unlisted type shows as a possible
            // order.
            return res.Tipo switch { TipoPedidoMsg.Pedido => (anterior ? ("🛒 Complemento do pedido · " + itens) : ("🛒 1º pedido do dia · " + itens), verde), TipoPedidoMsg.Acrescentar => anterior ? ("➕ Acrescentar · " + itens, azul) : ("🛒 1º pedido do dia · " + itens, verde), TipoPedidoMsg.Diminuir => ("➖ Diminuir · " + itens, ambar), TipoPedidoMsg.Retirar => ("🗑 Retirar · " + itens, vermelho), _ => ("❓ Talvez seja pedido", ambar) };
        }
        private void IniciarClassificacao() {
            // The flag keeps a single background worker running. The UI thread clears it when the
            // results are applied.
            if (ClassificandoAgora) return; ClassificandoAgora = true;
            System.Threading.Tasks.Task.Run(() => {
                // The worker drains the queue, reading each message's text inside the lock, and
                // builds the same key as ChaveClasse from that text. An exception ends the loop
                // but keeps the results made so far.
                var feitos = new List<(string, ResultadoPedido)>(); try { while (true) { Mensagens m; string txt; lock (FilaClassificar) { if (!FilaClassificar.TryDequeue(out m!)) break; txt = m.Mensagem; } feitos.Add((m.Id + "|" + txt.Length, ClassificadorPedido.Classificar(txt))); } } catch { }
                // Results are written on the UI thread and their keys leave the pending set. If
                // BeginInvoke throws, the flag is reset so a later call can start a new worker.
                try { BeginInvoke(new Action(() => { foreach ((string k, ResultadoPedido r) in feitos) { Classificadas[k] = r; EmFilaClassificar.Remove(k); } ClassificandoAgora = false; if (feitos.Count > 0 && Atual != null) Painel.Atualizar(); })); } catch { ClassificandoAgora = false; }
            });
        }
        /// <summary>
        /// Runs from a task continuation, so the repaint is posted to the UI thread.
        /// </summary>
        private void Reclassificar() { try { BeginInvoke(new Action(() => { if (Atual != null) Painel.Atualizar(); })); } catch { } }
        /// <summary>
        /// Non-empty text shows an amber notice, and empty text restores the green connection
        /// status. BeginInvoke needs a created handle, hence the check.
        /// </summary>
        private void AvisoTranscricao(string texto) { try { if (IsDisposed || !IsHandleCreated) return; BeginInvoke(new Action(() => { if (IsDisposed) return; if (texto.Length > 0) { LbStatus.ForeColor = Tela.ValorAmarelo; LbStatus.Text = texto; } else { LbStatus.ForeColor = Tela.ValorVerde; LbStatus.Text = TextoConectado(); } })); } catch { } }
        private async System.Threading.Tasks.Task TranscreverAudio(Mensagens m, bool depoisPedido) {
            // Images and documents are read as pictures or files, and every other type goes
            // through the audio transcription path.
            bool ehDocumento = m.Tipo == TipoMensagem.Documento; bool ehFoto = m.Tipo == TipoMensagem.Imagem || ehDocumento;
            // Documents are checked by attachment name, or by local path when the name is empty.
            if (ehDocumento && !Transcricao.EhDocumentoLegivel(m.NomeArquivo.Length > 0 ? m.NomeArquivo : m.CaminhoArquivo)) { MessageBox.Show("Só consigo ler PDF e planilhas (.xlsx ou .csv).", "Documento", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
            // Photos and documents count as done by their Transcrita flag, since they can carry
            // caption text, and other types count as done once they have text. Already-done
            // messages only open the order when depoisPedido is set.
            if (ehFoto ? m.Transcrita : m.Mensagem.Length > 0) { if (depoisPedido && m.Mensagem.Length > 0) FazerPedido(new List<BrinoNor.WhatsApp.Mensagens>(1) { m }); return; }
            // Transcrevendo stops two transcriptions of the same message from running at once. The
            // repaint shows the in-progress state.
            if (!Transcrevendo.Add(m.Id)) return; if (Atual != null && m.ChatId == Atual.Id) Painel.Atualizar();
            try {
                if (!Transcricao.TemChave) throw new System.InvalidOperationException("Para transcrever áudio, crie o arquivo:\n" + Transcricao.ArquivoChave + "\ncom a chave do Gemini (a mesma usada nos pedidos automáticos) em uma linha só.");
                // Returning here still runs the finally, which resets the cursor and clears the
                // in-progress mark.
                if (m.CaminhoArquivo.Length == 0 || !System.IO.File.Exists(m.CaminhoArquivo)) { if (!await BaixarMidia(m, true)) return; }
                Cursor = Cursors.WaitCursor; string cadastro = "";
                // Context for the transcription is the product descriptions sold in non-cancelled
                // sales over the last 90 days, or the whole catalogue when that gives fewer than
                // 15 rows. They are trimmed, de-duplicated, capped at 600 and joined with "; ". A
                // failure leaves the context empty.
                try { cadastro = await System.Threading.Tasks.Task.Run(() => { var dt = MySql.ReadMySql("SELECT DISTINCT p.descricao FROM produtos p JOIN vendasItens vi ON vi.IdProd = p.codigo JOIN vendasPed vp ON vp.Codigo = vi.Codigo WHERE vp.Cancelado = 0 AND vp.DataVenda >= DATE_SUB(CURDATE(), INTERVAL 90 DAY)", 1); if (dt.Rows.Count < 15) dt = MySql.ReadMySql("select descricao from produtos", 1); return string.Join("; ", dt.Rows.Cast<System.Data.DataRow>().Select(r => (System.Convert.ToString(r["descricao"])?.Trim() ?? "")).Where(n => n.Length > 0).Distinct().Take(600)); }); } catch { }
                var texto = ehDocumento ? await Transcricao.LerDocumento(m.CaminhoArquivo, m.MimeType, cadastro) : await Transcricao.Transcrever(m.CaminhoArquivo, m.MimeType, cadastro, ehFoto);
                if (texto.Length == 0) { MessageBox.Show(ehDocumento ? "Não consegui ler nenhum pedido nesse documento." : (ehFoto ? "Não consegui ler nenhum pedido nessa foto." : "Não consegui entender nenhuma fala nesse áudio."), "Transcrição", MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
                // A photo keeps its caption, with the reading appended on a new line, while audio
                // text is replaced. Cache.Salvar persists it right away.
                m.Mensagem = ehFoto && m.Mensagem.Length > 0 ? m.Mensagem + Environment.NewLine + texto : texto; m.Transcrita = true; Cache.Salvar();
                if (Atual != null && m.ChatId == Atual.Id) Painel.Atualizar();
                if (depoisPedido) FazerPedido(new List<BrinoNor.WhatsApp.Mensagens>(1) { m });
            } catch (System.Exception ex) { MessageBox.Show(ex.Message, "Não foi possível transcrever", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            finally { Cursor = Cursors.Default; Transcrevendo.Remove(m.Id); if (!IsDisposed && Atual != null && m.ChatId == Atual.Id) Painel.Atualizar(); }
        }
        /// <summary>
        /// Starts FazerPedidoAsync without waiting for it to finish.
        /// </summary>
        private void FazerPedido(System.Collections.Generic.List<Mensagens> escolhidas) { FazerPedidoAsync(escolhidas); }
        private async System.Threading.Tasks.Task FazerPedidoAsync(System.Collections.Generic.List<Mensagens> escolhidas) {
            if (escolhidas.Count == 0) { return; }
            var primeira = escolhidas[0];
            // The conversation comes from the first selected message's chat, falling back to the
            // open one.
            var conversa = Cache.Conversas.GetValueOrDefault(primeira.ChatId) ?? Atual; if (conversa == null) { return; }
            var ids = new System.Collections.Generic.HashSet<string> { };
            foreach (var id in escolhidas.Select(x => x.Id)) { ids.Add(id); }
            // The selected texts are joined with line breaks. The window also gets today's other
            // incoming text messages from the chat, in time order, leaving out the selected ones.
            var pedido = string.Join(Environment.NewLine, escolhidas.Select(x => x.Mensagem)); var outras = conversa.Mensagens.Where(x => !x.Minha && x.Tipo == TipoMensagem.Texto && !ids.Contains(x.Id) && x.Mensagem.Length > 0 && x.Data.Date == DateTime.Today).OrderBy(x => x.Timestamp).Select(x => x.Mensagem).ToList();
            var destinos = new System.Collections.Generic.List<(string, string, int)> { };
            foreach (var parte in SepararUnidades(pedido)) { destinos.Add((parte.Item1, parte.Item2, 0)); }
            if (destinos.Count == 0) {
                // With no unit headings, the text is split by store only when the number matches
                // at least two clients, or when at least two stores are named in the text. Any
                // failure falls back to a single window.
                try {
                    var clientes = BrinoNor.FenbeRo.PedidoServico.CarregarClientes();
                    var quem = BrinoNor.FenbeRo.PedidoServico.ClientesDoNumero(clientes, conversa.Numero);
                    if (quem.Count < 2) { quem = BrinoNor.FenbeRo.PedidoServico.LojasCitadas(clientes, pedido, conversa.Numero); }
                    if (quem.Count >= 2) {
                        foreach (var parte in BrinoNor.FenbeRo.PedidoServico.SepararPorLoja(pedido, quem)) { destinos.Add((parte.Item2, parte.Item3, parte.Item1)); }
                    }
                } catch { }
            }
            // Each window is offset 36 px per position and clipped to the work area. Position 2 in
            // a 1920×1040 area at 0,0 with a 900×700 window gives bounds (112, 72, 900, 700).
            void EmpilhaJanela(PedidoWhatsApp janela, int ordem) {
                janela.StartPosition = FormStartPosition.Manual; janela.Show(Dono);
                var area = Screen.FromControl(Dono).WorkingArea;
                int desloc = ordem * 36;
                int largura = System.Math.Min(janela.Width, area.Width - desloc), altura = System.Math.Min(janela.Height, area.Height - desloc);
                janela.Bounds = new Rectangle(area.Left + System.Math.Min(40, area.Width - largura) + desloc, area.Top + desloc, largura, altura);
            }
            if (destinos.Count > 0) {
                // Cada parte abre sua própria janela, já filtrada na unidade certa; as janelas empilham deslocadas.
                int ordem = 0;
                foreach (var d in destinos) {
                    string unidade = d.Item1, trecho = d.Item2; int cliente = d.Item3;
                    // Each part gets its own IaNoTexto result, its unit name and its client code,
                    // which is 0 for parts split by unit heading.
                    var janelaItem = new PedidoWhatsApp(await IaNoTexto(escolhidas, trecho), conversa.Numero, conversa.Titulo, outras, unidade, cliente);
                    janelaItem.PedidoLancado += AoLancarPedido;
                    EmpilhaJanela(janelaItem, ordem);
                    ordem++;
                }
                return;
            }
            // The single fallback window gets the whole text, with no unit and client code 0.
            var janela = new PedidoWhatsApp(await IaNoTexto(escolhidas, pedido), conversa.Numero, conversa.Titulo, outras, "", 0);
            janela.PedidoLancado += AoLancarPedido;
            janela.Show(Dono);
        }
        /// <summary>
        /// Returns an empty list unless the text has a "### UNIDADE" heading. For example, "###
        /// UNIDADE: Centro\n2 cx leite\n### UNIDADE: Norte\n1 pão" gives ("Centro","2 cx leite")
        /// and ("Norte","1 pão").
        /// </summary>
        private static System.Collections.Generic.List<(string Nome, string Trecho)> SepararUnidades(string texto) {
            var resultado = new System.Collections.Generic.List<(string, string)>();
            if (!texto.Contains("### UNIDADE", System.StringComparison.OrdinalIgnoreCase)) { return resultado; }
            string? nome = null; var sb = new System.Text.StringBuilder();
            // Saves the current section only when it has a name and non-blank text, then clears
            // the buffer for the next one.
            void Fechar() { if (nome != null && sb.ToString().Trim().Length > 0) { resultado.Add((nome, sb.ToString().Trim())); } sb.Clear(); }
            foreach (var linha in texto.Replace("\r", "").Split('\n')) {
                var t = linha.Trim();
                if (t.StartsWith("###") && t.Contains("UNIDADE", System.StringComparison.OrdinalIgnoreCase)) {
                    Fechar();
                    int dois = t.IndexOf(':');
                    // The name is whatever follows the first colon, or else the heading without
                    // its leading '#' marks and spaces.
                    nome = (dois >= 0 ? t[(dois + 1)..] : t.TrimStart('#', ' ')).Trim();
                }
                else if (!t.StartsWith("###") && nome != null) { sb.AppendLine(t); }
            }
            Fechar();
            return resultado;
        }
        /// <summary>
        /// Forwarding runs one call at a time in the order destination, then message. The status
        /// label shows progress, and failures are collected rather than stopping the run.
        /// </summary>
        private async System.Threading.Tasks.Task Encaminhar(System.Collections.Generic.List<Mensagens> msgs) {
            if (Api == null || msgs.Count == 0) return;
            var candidatas = Cache.Conversas.Values.Where(c => c.Id.Length > 0).OrderByDescending(c => c.UltimaData).ToList();
            using var tela = new TelaEncaminhar(candidatas, msgs, FotoDe);
            if (tela.ShowDialog(Dono) != DialogResult.OK || tela.Destinos.Count == 0) return;
            var api = Api; int feitas = 0; int total = tela.Destinos.Count * msgs.Count; var erros = new List<string>();
            foreach (var (id, nome) in tela.Destinos) {
                foreach (var m in msgs) {
                    LbStatus.Text = $"Encaminhando {feitas + 1} de {total} para {nome}...";
                    try { await api.Encaminhar(m.Id, id); feitas++; } catch (System.Exception ex) { erros.Add(nome + ": " + ex.Message); }
                    // Pauses 700 ms between sends but not after the last attempt. Two destinations
                    // with 3 messages make 6 sends and 5 pauses.
                    if (feitas + erros.Count < total) await System.Threading.Tasks.Task.Delay(700);
                }
            }
            var para = tela.Destinos.Count == 1 ? tela.Destinos[0].Item2 : $"{tela.Destinos.Count} conversas";
            // Full success only updates the status label. With any error, a box lists up to 8
            // distinct error lines.
            if (erros.Count == 0) LbStatus.Text = msgs.Count == 1 ? "✓ Encaminhada para " + para : $"✓ {msgs.Count} mensagens encaminhadas para {para}";
            else MessageBox.Show(Dono, $"Encaminhei {feitas} de {total}.\n\nNão foram:\n" + string.Join("\n", erros.Distinct().Take(8)), "Encaminhar", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

}
