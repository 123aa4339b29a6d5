using NAudio.Wave;

namespace BrinoNor.WhatsApp;

/// <summary>Estado puro do áudio, pronto pra desenhar — não referencia o NAudio.</summary>
internal sealed record AudioEstado(bool Tocando, double Progresso, TimeSpan Posicao, TimeSpan Total);

/// <summary>Toca um áudio por vez (identificado por um id), com tocar/pausar e busca de posição. Ao terminar, volta ao começo.</summary>
internal sealed class LeitorAudio : IDisposable
{
    private WaveOutEvent? saida;
    private WaveStream? fonte;
    // id do áudio carregado agora
    public string? Id { get; private set; }
    // está tocando neste momento?
    public bool Tocando => saida?.PlaybackState == PlaybackState.Playing;
    // mudou de estado (tocar/parar/pausa ou posição) — quem desenha escuta isso pra redesenhar
    public event Action? Mudou;
    // instantâneo do estado pra ser desenhado — null se não é o áudio atual
    public AudioEstado? Estado(string id)
    {
        if (Id != id || fonte == null) return null;
        // Length is floored at 1 so an empty stream gives progress 0 instead of dividing by zero.
        long total = Math.Max(1, fonte.Length);
        double prog = Math.Clamp((double)fonte.Position / total, 0, 1);
        return new AudioEstado(Tocando, prog, fonte.CurrentTime, fonte.TotalTime);
    }
    // id do áudio que está sendo aberto/decodificado
    public string? Carregando { get; private set; }

    // abre e decodifica fora da thread da janela: no opus isso é feito inteiro e pode demorar
    public async Task TocarAsync(string id, string caminho)
    {
        // Starting a new audio always releases the current output and stream first, so only one
        // plays at a time.
        Parar();
        Carregando = id;
        Mudou?.Invoke();
        WaveStream f;
        bool vigente;
        try
        {
            // Opening runs on the thread pool; if Abrir throws, the exception reaches the caller
            // and nothing starts playing.
            f = await Task.Run(() => Abrir(caminho));
        }
        finally
        {
            // Cleared only if no newer call has taken over Carregando; a later TocarAsync
            // overwrites it with its own id.
            vigente = Carregando == id;
            if (vigente) Carregando = null;
        }
        // A newer request won while this one was decoding (something is already loaded, another
        // id is loading, or the player was stopped), so this stream is dropped instead of playing.
        if (Id != null || !vigente)
        {
            f.Dispose();
            return;
        }
        Tocar(id, f);
    }

    // a saída assume f: se o Init falhar, f e a saída são descartados
    private void Tocar(string id, WaveStream f)
    {
        var s = new WaveOutEvent();
        try { s.Init(f); }
        catch { s.Dispose(); f.Dispose(); throw; }
        // The sender is checked against saida because an output that was already replaced or
        // stopped can still raise this event.
        s.PlaybackStopped += (o, _) =>
        {
            // terminou sozinho — volta pro começo pra dar pra tocar de novo
            if (o == saida && fonte != null && fonte.Position >= fonte.Length - fonte.WaveFormat.BlockAlign * 4)
                fonte.Position = 0;
            Mudou?.Invoke();
        };
        // Fields are set only after Init succeeds, so a failed Init leaves the player with nothing
        // loaded.
        fonte = f; saida = s; Id = id;
        s.Play();
        Mudou?.Invoke();
    }

    public void Alternar()
    {
        if (saida == null) return;
        if (saida.PlaybackState == PlaybackState.Playing) saida.Pause(); else saida.Play();
        Mudou?.Invoke();
    }

    /// <summary>Pula pra uma posição (0 a 1 da duração) — arrastando a barra.</summary>
    public void Buscar(double fracao)
    {
        if (fonte == null) return;
        // Example: fraction 0.5 on a 1,000,001-byte stream gives 500000; it is then rounded down
        // to a whole block so a seek never lands mid-sample.
        long pos = (long)(Math.Clamp(fracao, 0, 1) * fonte.Length);
        int bloco = Math.Max(1, fonte.WaveFormat.BlockAlign);
        fonte.Position = pos - pos % bloco;
        Mudou?.Invoke();
    }

    public void Parar()
    {
        var s = saida;
        var f = fonte;
        saida = null;
        fonte = null;
        Id = null;
        Carregando = null;
        // Stop can throw on a device already in a bad state; disposal must still happen.
        try { s?.Stop(); } catch { }
        s?.Dispose();
        f?.Dispose();
    }

    public void Dispose() => Parar();

    // arquivo que começa com "OggS" vai pro decodificador de opus; o resto fica com o AudioFileReader
    private static WaveStream Abrir(string caminho)
    {
        if (!File.Exists(caminho)) throw new FileNotFoundException("Arquivo de áudio não encontrado.");
        byte[] cab = new byte[4];
        // A file shorter than four bytes leaves zeros in cab, so it is not taken as Ogg.
        using (var fs = File.OpenRead(caminho)) fs.Read(cab, 0, 4);
        bool ogg = cab.Length == 4 && cab[0] == 0x4F && cab[1] == 0x67 && cab[2] == 0x67 && cab[3] == 0x53; // "OggS"
        return ogg ? DecodificarOpus(caminho) : new AudioFileReader(caminho);
    }

    // procura um tipo pelo nome simples num dos assemblies indicados; assembly ausente é ignorado
    private static Type? ProcurarTipo(string nome, params string[] assemblies)
    {
        foreach (string a in assemblies)
        {
            try
            {
                // GetTypes can throw, and so can a missing assembly; either way the next name is
                // tried.
                Type? t = System.Reflection.Assembly.Load(a).GetTypes().FirstOrDefault(x => x.Name == nome);
                if (t != null) return t;
            }
            catch { }
        }
        return null;
    }

    // decodifica o Ogg/Opus por reflexão (OpusOggReadStream + decodificador do Concentus), juntando os pacotes
    // de PCM 16 bits num único fluxo cru, mono a 48 kHz
    private static WaveStream DecodificarOpus(string caminho)
    {
        Type fluxo = ProcurarTipo("OpusOggReadStream", "Concentus.OggFile", "Concentus.Oggfile")
            ?? throw new InvalidOperationException("Para ouvir áudio dentro do sistema é preciso o pacote NuGet \"Concentus.OggFile\" (e o \"NAudio\").");

        Type? fabrica = ProcurarTipo("OpusCodecFactory", "Concentus");
        var criarFabrica = fabrica?.GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).FirstOrDefault(m => m.Name == "CreateDecoder");
        // sem a fábrica, tenta o OpusDecoder.Create
        var criar = criarFabrica ?? ProcurarTipo("OpusDecoder", "Concentus")?.GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).FirstOrDefault(m => m.Name == "Create");
        if (criar == null) throw new InvalidOperationException("Para ouvir áudio dentro do sistema é preciso o pacote NuGet \"Concentus.OggFile\" (e o \"NAudio\").");

        // Any extra parameters of the factory method stay null; the first two are always sample
        // rate and channel count, matching the 48 kHz mono output format.
        var parametros = new object?[criar.GetParameters().Length];
        parametros[0] = 48000;
        parametros[1] = 1;
        object? decodificador = criar.Invoke(null, parametros);
        if (decodificador == null) throw new InvalidOperationException("Para ouvir áudio dentro do sistema é preciso o pacote NuGet \"Concentus.OggFile\" (e o \"NAudio\").");

        // The file stream is closed on return; the decoded audio is already copied into mem, which
        // outlives it.
        using var fdo = File.OpenRead(caminho);
        object? fluxoOgg = Activator.CreateInstance(fluxo, decodificador, fdo);
        if (fluxoOgg == null) throw new InvalidOperationException("Para ouvir áudio dentro do sistema é preciso o pacote NuGet \"Concentus.OggFile\" (e o \"NAudio\").");

        var temPacote = fluxo.GetProperty("HasNextPacket")!;
        var proximo = fluxo.GetMethod("DecodeNextPacket", Type.EmptyTypes)!;
        var mem = new MemoryStream();
        long ultimaPosicao = -1;
        int semAvancar = 0;
        while ((bool)(temPacote.GetValue(fluxoOgg) ?? false))
        {
            short[]? pcm = proximo.Invoke(fluxoOgg, null) as short[];
            if (pcm != null && pcm.Length > 0)
            {
                var b = new byte[pcm.Length * 2];
                Buffer.BlockCopy(pcm, 0, b, 0, b.Length);
                mem.Write(b, 0, b.Length);
            }
            // If the file position stops moving for more than 200 packets in a row, the loop ends
            // rather than spinning.
            if (fdo.Position == ultimaPosicao)
            {
                if (++semAvancar > 200) break; // arquivo ruim: não fica travado pra sempre
            }
            else { ultimaPosicao = fdo.Position; semAvancar = 0; }
            // 20 × 60 × 48000 × 2 = 115,200,000 bytes, i.e. 20 minutes of 16-bit mono at 48 kHz.
            if (mem.Length > 20L * 60 * 48000 * 2) break; // limite de segurança (~20 min a 48 kHz)
        }
        if (mem.Length == 0) throw new InvalidOperationException("Áudio vazio ou em formato que não consegui ler.");
        mem.Position = 0;
        // The format must match the decoder settings above: 48000 Hz, 16 bits, one channel.
        return new RawSourceWaveStream(mem, new WaveFormat(48000, 16, 1));
    }
}
