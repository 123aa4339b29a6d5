using System.Drawing.Drawing2D;

namespace BrinoNor.WhatsApp;

/// <summary>
/// Chat do WhatsApp para o lojista, ligado a uma conta da loja (Cache.Conta).
/// Mesma tela com outra conta = outro número, outra lista e outro histórico.
/// </summary>
public partial class ChatWhatsApp : Form, IMessageFilter, IRodadaHost
{
    private async Task PrimeiraCarga(long geracao)
    {
        if (Api == null) return;
        try
        {
            LbStatus.ForeColor = Color.Silver; LbStatus.Text = "Conectando...";
            var saude = await Api.Saude();
            // The account may have changed during the await. In that case the results belong to
            // the old account and are dropped.
            if (geracao != Geracao) return;
            MostrarSituacao(saude);
            await CarregarChats(geracao);
            if (geracao != Geracao) return;

            // Primeira vez nessa conta: não puxa dias de histórico — parte da última
            // mensagem já conhecida (ou de agora) e daí em diante o ciclo acompanha.
            if (Cache.UltimoTs == 0)
                Cache.UltimoTs = Cache.Conversas.Values.Select(c => c.UltimaData).DefaultIfEmpty(0).Max();
            // With no chat and no message known, counting starts from now rather than from zero,
            // so no history is fetched.
            if (Cache.UltimoTs == 0) Cache.UltimoTs = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            AtualizarLista();
        }
        catch (WhapiException e)
        {
            if (geracao == Geracao) { LbStatus.ForeColor = Tela.ValorVermelho; LbStatus.Text = e.Message; }
        }
    }

    private void MostrarSituacao(string situacao)
    {
        switch (situacao)
        {
            case "AUTH": LbStatus.ForeColor = Tela.ValorVerde; LbStatus.Text = "● Conectado"; break;
            case "QR": LbStatus.ForeColor = Tela.ValorLaranja; LbStatus.Text = "Número desconectado: leia o QR code no painel do Whapi"; break;
            default: LbStatus.ForeColor = Tela.ValorAmarelo; LbStatus.Text = $"Whapi: {situacao}"; break;
        }
    }

    // ---------------------------------------------------------------- ciclo periódico
    private async Task Ciclo()
    {
        if (Api == null || Atualizando) return;
        Atualizando = true;
        var geracao = Geracao;
        // Each cycle gets its own number, so the finally block can tell whether a newer cycle
        // started in the meantime.
        var meuCiclo = Interlocked.Increment(ref CicloSeq);
        Interlocked.Exchange(ref CicloIniciouMs, Environment.TickCount64);
        try
        {
            Ciclos++;
            CicloEtapa = "lista de conversas";
            // The chat list is reloaded only every 10th cycle. Messages are fetched every cycle.
            if (Ciclos % 10 == 0) await CarregarChats(geracao);
            if (geracao != Geracao) return;

            CicloEtapa = "buscando as mensagens no Whapi";
            // The window reopens 30 seconds before the last known timestamp, so messages that
            // share that second or arrive slightly late are not skipped. For example, UltimoTs
            // 1000 fetches from 970. Repeats are dropped in Juntar by Id.
            long de = Math.Max(0, Cache.UltimoTs - 30);
            var novas = await Api.ListarMensagens(null, de, 100);
            if (geracao != Geracao) return;
            // perto de 100 é limite cheio, não "acabou": chat com fluxo contínuo empurraria
            // janelas consecutivas pra sempre e mensagem nenhuma aparecia. Passa a puxar
            // página a página até chegar em "agora", com teto.
            if (novas.Count >= 90)
            {
                CicloEtapa = "buscando o restante das mensagens";
                var (porId, falhou) = await PuxarMensagens.Desde(
                    de, pos => Api.ListarPaginaMensagens(de, 100, pos),
                    () => geracao != Geracao || IsDisposed, 10);
                if (geracao != Geracao) return;
                // The paged result replaces the first batch only when it holds more messages. A
                // paging that stopped early keeps the 100 already fetched.
                if (porId.Count > novas.Count) novas = porId.Values.ToList();
                if (falhou.Length > 0) AvisarLeituraUmaVez(falhou);              // aviso explica o que aconteceu
            }

            CicloEtapa = "juntando as mensagens";
            bool mudouAtual = false;
            // Merging oldest first means messages are usually appended in order, so Juntar seldom
            // needs to sort. The newest one also ends up as the conversation summary.
            foreach (var m in novas.OrderBy(x => x.Timestamp))
            {
                try { mudouAtual |= Juntar(m, false); }
                catch (Exception e) { AvisarLeituraUmaVez($"uma mensagem não pôde ser guardada ({e.GetType().Name}: {e.Message}); sigo com as outras."); }
            }
            // The cursor only moves forward, and only after merging. A cycle that fails before
            // this point fetches the same window again next time.
            if (novas.Count > 0) Cache.UltimoTs = Math.Max(Cache.UltimoTs, novas.Max(x => x.Timestamp));

            CicloEtapa = "atualizando a tela";
            if (mudouAtual && Atual != null)
            {
                if (Visible) MarcarComoVista(Atual);
                Painel.Atualizar();
                MarcarLidaAtual();
            }

            // Every 5th cycle asks the gateway for the number's state. On other cycles, a
            // successful run turns a red error status back to connected.
            if (Ciclos % 5 == 0) { CicloEtapa = "situação do número no Whapi"; MostrarSituacao(await Api.Saude()); }
            else if (LbStatus.ForeColor == Tela.ValorVermelho) MostrarSituacao("AUTH");

            AtualizarLista();
            // The history is written to disk at most once every 10 seconds. Changes in between
            // stay in memory with Cache.Alterado set.
            if ((DateTime.Now - UltimoSalvar).TotalSeconds >= 10)
            { CicloEtapa = "gravando o histórico"; UltimoSalvar = DateTime.Now; Cache.Salvar(); }
            CicloUltimoErro = "";
            Interlocked.Exchange(ref CicloOkMs, Environment.TickCount64);
        }
        catch (WhapiException e)
        {
            CicloUltimoErro = e.Message;
            // só mostra se este ainda é o ciclo mais recente (evita status piscando)
            if (geracao == Geracao) { LbStatus.ForeColor = Tela.ValorVermelho; LbStatus.Text = e.Message; }
        }
        catch (Exception e)
        {
            // avisa em vez de engolir: sem isso o painel parava de atualizar sem explicação
            CicloUltimoErro = $"{e.GetType().Name}: {e.Message}";
            AvisarLeituraUmaVez($"erro na leitura das mensagens ({CicloUltimoErro})");
        }
        finally
        {
            if (meuCiclo == Interlocked.Read(ref CicloSeq)) { Atualizando = false; CicloEtapa = ""; }
            // Only the cycle that started last clears the busy flag and the step name. An older
            // cycle that finishes late must not free a newer one that is still running.
            if (RePuxar) { RePuxar = false; if (!IsDisposed) BeginInvoke(new Action(AoChegarAviso)); }
        }
    }

    private async Task CarregarChats(long geracao)
    {
        if (Api == null) return;
        // toda conversa nova chega no /chats, então ESTA é a rede que pega o que passou.
        // Com menos de 30 conversas no cache (ou no primeiro ciclo) puxa até 3 páginas
        // de 200; nos demais ciclos, só a primeira.
        var profundo = Cache.Conversas.Count < 30 || Ciclos == 0;
        var chats = new List<ChatInfo>();
        // Deep mode reads up to 3 pages of 200, which is at most 600 chats. Normal mode reads one
        // page.
        for (int pag = 0; pag < (profundo ? 3 : 1); pag++)
        {
            var p = await Api.ListarChats(200, pag * 200);
            if (geracao != Geracao) return;
            chats.AddRange(p);
            // A page with fewer than 150 chats is treated as the last one.
            if (p.Count < 150) break;
        }
        foreach (var ch in chats)
        {
            var c = ObterConversa(ch.Id, ch.Nome);
            if (ch.FotoUrl.Length > 0) FotoUrls[ch.Id] = ch.FotoUrl;
            if (ch.Nome.Length > 0) c.Nome = ch.Nome;
            c.EhGrupo = ch.Grupo;
            if (ch.Timestamp > c.UltimaData)
            {
                c.UltimaData = ch.Timestamp;
                if (ch.Ultima != null) c.UltimaMsg = Resumo(ch.Ultima);
            }
            else if (c.UltimaMsg.Length == 0 && ch.Ultima != null) c.UltimaMsg = Resumo(ch.Ultima);
            // o contador de não lidas do Whapi só sobe o local, e só em conversa que não
            // está aberta e tem mensagem depois da última leitura
            if (ch.NaoLidas.HasValue && c != Atual && c.UltimaData > c.LidoAte && ch.NaoLidas.Value > c.NaoLidas)
                c.NaoLidas = ch.NaoLidas.Value;
        }
        Cache.Alterado = true;
        ListaSuja = true;
        BaixarFotos(geracao);
        AtualizarAgenda(false);      // popula o cache de nomes da agenda para o filtro de tipo
        AtualizarAgendadas();

        // nome e foto dos contatos, de meia em meia hora
        if (DateTime.Now - ContatosEm > TimeSpan.FromMinutes(30)) { ContatosEm = DateTime.Now; CarregarContatos(geracao); }
    }

    private async Task CarregarContatos(long geracao)
    {
        if (Api == null) return;
        try
        {
            var contatos = await Api.ListarContatos(500);
            if (geracao != Geracao) return;
            foreach (var (id, ct) in contatos)
            {
                // TryAdd keeps a photo link already taken from the chat list. Contacts only fill
                // in links that are missing.
                if (ct.FotoUrl.Length > 0) FotoUrls.TryAdd(id, ct.FotoUrl);
                // só renomeia conversa já conhecida (e que não é grupo), sem criar conversa
                // nova para contato que nunca mandou mensagem
                if (ct.Nome.Length > 0 && Cache.Conversas.TryGetValue(id, out var c)
                    && !c.EhGrupo && c.Nome != ct.Nome) { c.Nome = ct.Nome; Cache.Alterado = true; ListaSuja = true; }
            }
            BaixarFotos(geracao);
            AtualizarLista();
        }
        catch (WhapiException) { ContatosEm = DateTime.MinValue; }
    }

    // ---------------------------------------------------------------- fotos de perfil

    private string TextoConectado() => $"● Conectado · {Cache.Conversas.Count} conversas"
        + (Fila.Count > 0 ? $" · enviando {Fila.Count + 1}" : "") + (FotosResumo.Length > 0 ? $" · {FotosResumo}" : "");

    private string PastaFotos => Path.Combine(CacheWhatsApp.PastaConta(Cache.Conta), "Fotos");

    /// <summary>
    /// Baixa a foto das 150 conversas mais recentes que ainda não têm, e baixa de novo
    /// quando o arquivo guardado tem mais de 7 dias.
    /// </summary>
    private async Task BaixarFotos(long geracao)
    {
        // de meia em meia hora esquece que deu erro para tentar de novo
        if (DateTime.Now - FotosLimpaEm > TimeSpan.FromMinutes(30)) { FotoFalhou.Clear(); FotoSemUrl.Clear(); FotosLimpaEm = DateTime.Now; }
        // Only the 150 most recent conversations are considered. The photo count in the status bar
        // uses this same set.
        var recentes = Cache.Conversas.Values.OrderByDescending(c => c.UltimaData).Take(150).ToList();
        var precisam = recentes.Where(c => !FotoFalhou.Contains(c.Id)
            && (c.CaminhoFoto.Length == 0 || !File.Exists(c.CaminhoFoto) || DateTime.Now - File.GetLastWriteTime(c.CaminhoFoto) > TimeSpan.FromDays(7))).ToArray();
        var pasta = PastaFotos; Directory.CreateDirectory(pasta);
        var api = Api;

        // conversa sem URL de foto conhecida: pergunta ao Whapi, até 40 por vez, sem
        // repetir quem já não tinha link, em paralelo com limite
        var semUrl = precisam.Where(c => !FotoUrls.ContainsKey(c.Id) && !FotoSemUrl.Contains(c.Id)).Take(40).ToArray();
        if (api != null && semUrl.Length > 0)
            await Task.WhenAll(semUrl.Select(async c =>
            {
                // The shared semaphore caps how many photo requests run at the same time.
                await LimiteFotos.WaitAsync();
                try
                {
                    var url = await api.FotoDoContato(c.Id, c.EhGrupo);
                    if (geracao != Geracao) return;
                    if (url.Length > 0) FotoUrls[c.Id] = url; else FotoSemUrl.Add(c.Id);
                }
                catch { FotoSemUrl.Add(c.Id); }
                finally { LimiteFotos.Release(); }
            }));
        if (geracao != Geracao) return;

        await Task.WhenAll(precisam.Where(c => FotoUrls.ContainsKey(c.Id)).ToArray().Select(async c =>
        {
            await LimiteFotos.WaitAsync();
            try
            {
                var (bytes, _) = await WhapiApi.BaixarUrl(FotoUrls[c.Id]);
                if (geracao != Geracao) return;
                // The file name is the conversation Id with invalid path characters removed, so
                // each conversation always writes over its own file.
                var arq = Path.Combine(pasta, SemCaracteresInvalidos(c.Id) + ".jpg");
                await File.WriteAllBytesAsync(arq, bytes);
                // mesmo caminho: invalida o cache de imagem decodificada dela
                if (FotosCache.Remove(arq, out var velha)) velha?.Dispose();
                c.CaminhoFoto = arq;
                Cache.Alterado = true;
            }
            // a falha fica marcada até a próxima limpeza; só as 5 primeiras vão para o log
            catch (Exception e)
            { FotoFalhou.Add(c.Id); FotosUltimoErro = e.Message; if (FotosLogadas++ < 5) Global.Log($"WhatsApp: foto de perfil de {c.Id} não baixou: {e.Message}", "WhatsApp"); }
            finally { LimiteFotos.Release(); }
        }));
        if (geracao != Geracao || IsDisposed) return;

        var comFoto = recentes.Count(c => c.CaminhoFoto.Length > 0 && File.Exists(c.CaminhoFoto));
        // For example, 120 of 150 recent conversations with a photo shows "fotos 120/150". When
        // all have one, the text is empty.
        FotosResumo = recentes.Count > 0 && comFoto < recentes.Count ? $"fotos {comFoto}/{recentes.Count}" : "";
        DicaStatus.SetToolTip(LbStatus, FotosResumo.Length == 0 ? "" : $"Fotos de perfil: {comFoto} de {recentes.Count} baixadas.\nSem link no WhatsApp (contato sem foto ou que não deixa ver): {FotoSemUrl.Count}\nFalharam ao baixar: {FotoFalhou.Count}" + (FotosUltimoErro.Length > 0 ? $"\nÚltimo erro: {FotosUltimoErro}" : ""));
        // Only the connected text is refreshed. An error or warning status is left as it is.
        if (LbStatus.ForeColor == Tela.ValorVerde) LbStatus.Text = TextoConectado();
        Lista.Invalidate();
        PnlCabecalho.Invalidate();
    }

    /// <summary>Imagem da conversa: a foto do perfil, ou null na inicial colorida.
    /// Cache por caminho: redesenha a lista e o cabeçalho a cada tecla da busca.</summary>
    private Image? FotoDe(Conversas c)
    {
        if (c.CaminhoFoto.Length == 0 || !File.Exists(c.CaminhoFoto)) return null;
        if (FotosCache.TryGetValue(c.CaminhoFoto, out var ja)) return ja;
        try
        {
            using var stream = File.OpenRead(c.CaminhoFoto);
            using var img = Image.FromStream(stream);
            // The image is copied into a new 96x96 bitmap so that the file stream can be closed.
            // An image from FromStream needs its stream to stay open.
            ja = new Bitmap(img, 96, 96);
        }
        catch { ja = null; }
        FotosCache[c.CaminhoFoto] = ja;   // null também: arquivo corrompido não volta a ser decodificado a cada redesenho
        return ja;
    }

    /// <summary>Círculo com a foto do perfil, ou a inicial quando não tem foto.</summary>
    private void DesenharAvatar(Graphics g, Conversas c, Rectangle r, float tamanhoInicial)
    {
        g.SmoothingMode = SmoothingMode.AntiAlias;
        var foto = FotoDe(c);
        if (foto != null)
        {
            using var caminho = new GraphicsPath();
            caminho.AddEllipse(r);
            // Clip and interpolation are saved and restored, so later drawing on the same Graphics
            // is not cut to the circle.
            var anterior = g.Save();
            g.SetClip(caminho, CombineMode.Intersect);
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(foto, r);
            g.Restore(anterior);
            return;
        }
        // The colour comes from the Id's hash. String hashes in .NET vary from one process to
        // another, so a conversation's colour can change between runs.
        using (var fundo = new SolidBrush(CoresAvatar[Math.Abs(c.Id.GetHashCode()) % CoresAvatar.Length]))
            g.FillEllipse(fundo, r);
        using var f = new Font("Segoe UI", tamanhoInicial, FontStyle.Bold);
        TextRenderer.DrawText(g, Inicial(c), f, r, Color.White,
            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
    }

    // ---------------------------------------------------------------- conversas e mensagens

    private Conversas ObterConversa(string id, string? nome)
    {
        if (!Cache.Conversas.TryGetValue(id, out var c))
        {
            // The number is the part of the Id before '@'. Ids ending in "@g.us" are groups.
            c = new Conversas { Id = id, Numero = id.Split('@')[0], Nome = nome ?? "", EhGrupo = id.EndsWith("@g.us") };
            Cache.Conversas[id] = c;
            Cache.Alterado = true;
            ListaSuja = true;
        }
        return c;
    }

    /// <summary>Guarda a mensagem na conversa dela. Devolve true quando mudou a conversa aberta.</summary>
    private bool Juntar(Mensagens m, bool historico)
    {
        // Messages without a chat and status broadcasts are never stored.
        if (m.ChatId.Length == 0 || m.ChatId.Contains("status@broadcast")) return false;
        // An author name is passed only for incoming messages outside groups. My own messages and
        // group authors do not name the conversation.
        var c = ObterConversa(m.ChatId, m.Minha || m.ChatId.EndsWith("@g.us") ? null : m.Autor);
        // enquanto a conversa só tem o número, o nome vem do autor da mensagem
        if (!m.Minha && !c.EhGrupo && m.Autor.Length > 0 && (c.Nome.Length == 0 || c.Nome == c.Numero))
        { c.Nome = m.Autor; ListaSuja = true; }

        var existente = c.Mensagens.Find(x => x.Id == m.Id);
        if (existente != null)
        {
            // já guardada: só o status pode ter mudado
            var mudou = existente.Status != m.Status && m.Status.Length > 0;
            if (mudou) { existente.Status = m.Status; Cache.Alterado = true; }
            // A status change counts as a screen change only when it belongs to the open
            // conversation.
            return mudou && c == Atual;
        }

        c.Mensagens.Add(m);
        Cache.Alterado = true;
        ListaSuja = true;
        var n = c.Mensagens.Count;
        // A resort is needed only when the new message is older than the one before it. Appending
        // in order keeps the list sorted.
        if (n > 1 && c.Mensagens[n - 2].Timestamp > m.Timestamp)
            c.Mensagens.Sort((a, b) => a.Timestamp.CompareTo(b.Timestamp));
        // Using >= lets a later message in the same second replace the summary.
        if (m.Timestamp >= c.UltimaData) { c.UltimaData = m.Timestamp; c.UltimaMsg = Resumo(m); }
        if (!historico && !m.Minha)
        {
            // An incoming message counts as unread unless its conversation is open on a visible,
            // non-minimized window.
            if (c != Atual || !Visible || WindowState == FormWindowState.Minimized) c.NaoLidas++;
            AvisoSonoro.AoChegar(c);
        }
        GuardarPrevia(m);
        if (BaixarAutomatico(m)) BaixarMidia(m, false);
        return c == Atual;
    }

    /// <summary>Imagem e figurinha baixam sempre; áudio e voz só dos últimos 3 dias.</summary>
    private static bool BaixarAutomatico(Mensagens m)
    {
        if (m.MidiaId.Length == 0) return false;
        if (m.Tipo is TipoMensagem.Imagem or TipoMensagem.Figurinha) return true;
        if (m.Tipo is TipoMensagem.Audio or TipoMensagem.Voz)
            return DateTimeOffset.FromUnixTimeSeconds(m.Timestamp) > DateTimeOffset.UtcNow.AddDays(-3);
        return false;
    }

    /// <summary>Grava a prévia que veio junto da mensagem no disco e tira o base64 da memória.</summary>
    private void GuardarPrevia(Mensagens m)
    {
        if (m.PreviewBase64.Length == 0) return;
        try
        {
            var pasta = CacheWhatsApp.PastaMidia(Cache.Conta);
            Directory.CreateDirectory(pasta);
            var arq = Path.Combine(pasta, SemCaracteresInvalidos(m.Id) + "_previa.jpg");
            File.WriteAllBytes(arq, Convert.FromBase64String(m.PreviewBase64));
            m.CaminhoPreview = arq;
        }
        catch { }
        // The base64 is cleared even when saving failed, so it is never kept in memory or in the
        // cache.
        m.PreviewBase64 = "";
    }

    /// <summary>Linha curta da última mensagem, para a lista de conversas.</summary>
    private static string Resumo(Mensagens m)
    {
        var prefixo = m.Minha ? "Você: " : "";
        var texto = m.Tipo switch
        {
            TipoMensagem.Imagem => "📷 Foto",
            TipoMensagem.Video => "🎬 Vídeo",
            TipoMensagem.Audio => "🎧 Áudio",
            TipoMensagem.Voz => "🎤 Mensagem de voz",
            TipoMensagem.Documento => "📄 " + (m.NomeArquivo.Length > 0 ? m.NomeArquivo : "Documento"),
            TipoMensagem.Figurinha => "Figurinha",
            _ => "",
        };
        if (m.Mensagem.Length > 0) texto = texto.Length > 0 ? texto + " " + m.Mensagem : m.Mensagem;
        return prefixo + texto.Replace('\r', ' ').Replace('\n', ' ');
    }

    // ---------------------------------------------------------------- lista de conversas

    private bool PassaNoFiltroTipo(Conversas c)
    {
        var filtro = CmbTipo.SelectedIndex;
        // Index 1 shows everything. Groups always pass. Until the contact book is loaded, no
        // conversation is hidden by type.
        if (filtro == 1 || c.EhGrupo || !AgendaContatos.Carregada) return true;
        // conversa com o próprio número sempre aparece
        if (Api != null && Api.MeuNumero.Length > 0 && c.Numero.EndsWith(Api.MeuNumero)) return true;
        // quem acabou de receber mensagem da loja continua visível por meia hora
        if (c.Mensagens.Count > 0 && c.Mensagens[^1].Minha
            && DateTimeOffset.UtcNow.ToUnixTimeSeconds() - c.Mensagens[^1].Timestamp < 1800) return true;

        var tipo = AgendaContatos.Classificar(c.Numero).Tipo;
        return filtro switch
        {
            2 => tipo is TipoContato.Cliente or TipoContato.Ambos,
            3 => tipo is TipoContato.Fornecedor or TipoContato.Ambos,
            4 => tipo == TipoContato.Novo,
            _ => tipo is TipoContato.Desconhecido or TipoContato.Ambos
                 || (Cache.Conta == "Compras" ? tipo == TipoContato.Fornecedor : tipo == TipoContato.Cliente),
        };
    }

    private void AtualizarLista()
    {
        if (!ListaSuja) return;
        ListaSuja = false;
        var busca = TxtBusca.Text.Trim();
        // Searching by number needs at least 3 digits, so one or two digits do not match almost
        // every conversation.
        var soDigitos = new string(busca.Where(char.IsDigit).ToArray());
        var filtradas = Cache.Conversas.Values.Where(PassaNoFiltroTipo);
        var buscaSem = AgendaContatos.Sem(busca);
        if (busca.Length > 0)
            filtradas = filtradas.Where(c => c.Titulo.Contains(busca, StringComparison.CurrentCultureIgnoreCase)
                || (soDigitos.Length >= 3 && c.Numero.Contains(soDigitos))
                || c.UltimaMsg.Contains(busca, StringComparison.CurrentCultureIgnoreCase)
                || (buscaSem.Length >= 2 && !c.EhGrupo && AgendaContatos.NomesDoNumero(c.Numero).Contains(buscaSem)));
        var ordem = filtradas.OrderByDescending(c => c.UltimaData)
            .ThenBy(c => c.Titulo, StringComparer.CurrentCultureIgnoreCase).ToList();

        // mesma conta, filtro e busca: é a mesma lista com dados novos, mantém a rolagem
        var chave = $"{Cache.Conta}|{CmbTipo.SelectedIndex}|{busca}";
        var mesmaChave = chave == ChaveLista;
        var atualMudou = Atual != AtualNaLista;
        ChaveLista = chave;
        AtualNaLista = Atual;

        var igual = Lista.Items.Count == ordem.Count;
        // The comparison is by reference. The same objects in the same order only need the
        // selection and a repaint.
        for (int k = 0; igual && k < ordem.Count; k++) igual = Lista.Items[k] == (object)ordem[k];
        var indiceAtual = Atual == null ? -1 : ordem.IndexOf(Atual);
        if (igual)
        {
            if (Lista.SelectedIndex != indiceAtual)
            { MudandoLista = true; Lista.SelectedIndex = indiceAtual; MudandoLista = false; }
            Lista.Invalidate();
        }
        else
        {
            // Scrolling is kept only when the list has the same account, filter and search.
            // Otherwise it goes back to the top.
            var topo = mesmaChave ? Lista.TopIndex : 0;
            var idTopo = topo > 0 && topo < Lista.Items.Count ? (Lista.Items[topo] as Conversas)?.Id : null;
            MudandoLista = true;
            Lista.BeginUpdate();
            Lista.Items.Clear();
            Lista.Items.AddRange(ordem.Cast<object>().ToArray());
            if (indiceAtual >= 0) Lista.SelectedIndex = indiceAtual;
            if (mesmaChave && ordem.Count > 0)
            {
                // This is the number of rows that fit. Max(1) keeps it at least 1 for a
                // zero-height list or item height.
                var visiveis = Math.Max(1, Lista.ClientSize.Height / Math.Max(1, Lista.ItemHeight));
                var novoTopo = topo;
                if (idTopo != null)
                {
                    var q = ordem.FindIndex(c => c.Id == idTopo);
                    // The old top item moves down when new conversations come in above it.
                    // Following it keeps the same rows in view.
                    if (q > topo) novoTopo = q;
                }
                // conversa aberta trocou: rola só o necessário para ela ficar à vista
                if (atualMudou && indiceAtual >= 0)
                {
                    if (indiceAtual < novoTopo) novoTopo = indiceAtual;
                    else if (indiceAtual >= novoTopo + visiveis) novoTopo = indiceAtual - visiveis + 1;
                }
                // For example, 50 conversations with 10 visible allow a top index of at most 40,
                // so there is no empty space at the bottom.
                Lista.TopIndex = Math.Clamp(novoTopo, 0, Math.Max(0, ordem.Count - visiveis));
            }
            Lista.EndUpdate();
            MudandoLista = false;
        }

        var avisos = PreferenciasAviso.Atual;
        // Silenced conversations are left out of the title count and out of the value passed to
        // NaoLidasMudou.
        var naoLidas = Cache.Conversas.Values.Where(c => !avisos.Silenciada(c)).Sum(c => c.NaoLidas);
        Text = naoLidas > 0 ? $"WhatsApp ({naoLidas})" : "WhatsApp";
        NaoLidasMudou?.Invoke(naoLidas);
        if (LbStatus.ForeColor == Tela.ValorVerde) LbStatus.Text = TextoConectado();
    }

    private static string FormatarData(long ts)
    {
        // A timestamp of zero or less means no message, and shows nothing.
        if (ts <= 0) return "";
        var data = DateTimeOffset.FromUnixTimeSeconds(ts).LocalDateTime;
        if (data.Date == DateTime.Today) return data.ToString("HH:mm");
        // Anything older than yesterday shows only the date.
        if (data.Date == DateTime.Today.AddDays(-1)) return "Ontem";
        return data.ToString("dd/MM/yy");
    }

    private static string Inicial(Conversas c)
    {
        var titulo = c.Titulo.Trim();
        // A title that is empty or does not start with a letter shows "#".
        if (titulo.Length <= 0 || !char.IsLetter(titulo[0])) return "#";
        return titulo.Substring(0, 1).ToUpper();
    }
}
