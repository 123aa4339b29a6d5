/*
 * Runs a minimal HTTP/1.1 receiver on the loopback interface that reads one request per TCP
 * connection, checks a secret path segment and raises ChegouMensagem when a notice is classified
 * as a message. Iniciar binds the listener and starts the accept loop Aceitar, which passes each
 * connection to Atender while holding one of 16 semaphore slots. Atender parses the request with
 * LerPedido over a LeitorHttp buffer, routes it through Tratar and replies with Responder unless
 * it timed out or the receiver is stopping. Counters and the last-notice time are updated with
 * Interlocked so Estado can be read while handlers run. Dispose cancels the shared token and stops
 * the listener, which ends the loop.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BrinoNor.WhatsApp;

/// <summary>
/// Receptor local do webhook do Whapi: escuta só no loopback desta máquina, confere o segredo em
/// <c>/whapi/&lt;segredo&gt;</c> e avisa quando chega mensagem.
/// </summary>
internal sealed class WebhookWhapi(int porta, string segredoDoEndereco) : IDisposable
{
    /// <summary>
    /// The header limit is measured in characters of the request line plus header lines without
    /// their line breaks; the body limit is 10 MiB and applies to both Content-Length and chunked
    /// bodies.
    /// </summary>
    private const int MaxCabecalho = 16 * 1024;
    private const int MaxCorpo = 10 * 1024 * 1024;
    /// <summary>
    /// Also the number of random bytes NovoSegredo draws and the minimum secret length in UTF-8
    /// bytes that Iniciar accepts.
    /// </summary>
    private const int MaxSimultaneos = 16;
    public int Porta { get; private set; } = porta;
    /// <summary>
    /// Binding to IPAddress.Loopback means only processes on this machine can connect;
    /// ExclusiveAddressUse makes a second instance fail on Start instead of sharing the port.
    /// </summary>
    private readonly TcpListener ouvinte = new(IPAddress.Loopback, porta) { ExclusiveAddressUse = true };
    private readonly byte[] segredo = Encoding.UTF8.GetBytes(segredoDoEndereco);

    private readonly SemaphoreSlim vagas = new(MaxSimultaneos, MaxSimultaneos);
    private readonly CancellationTokenSource parar = new();
    /// <summary>
    /// avisos counts message notices, testes counts GET/HEAD probes plus non-message notices,
    /// recusados counts requests with a wrong path or secret.
    /// </summary>
    private int avisos, testes, recusados;
    private long ultimoAvisoTicks;
    private Task? laco;
    /// <summary>
    /// While positive, each pass of Aceitar consumes one unit and throws a SocketException instead
    /// of accepting, so the retry and reopen path runs without a real network fault.
    /// </summary>
    internal int FalhasSimuladas;
    public int Reaberturas { get; private set; }

    public event Action? ChegouMensagem;
    public event Action<string>? Registro;

    public bool Ouvindo { get; private set; }
    public string Erro { get; private set; } = "";
    public DateTime UltimoAviso => ultimoAvisoTicks == 0 ? default : new(Interlocked.Read(ref ultimoAvisoTicks));

    public static string NovoSegredo()
        => Convert.ToHexString(RandomNumberGenerator.GetBytes(MaxSimultaneos)).ToLowerInvariant();

    /// <summary>
    /// Ports below 1024 are excluded, as are values outside the TCP range.
    /// </summary>
    public static bool PortaValida(int porta) => porta >= 1024 && porta <= 65535;

    public WebhookEstado Estado()
        => new(Ouvindo, Porta, Erro, UltimoAviso, Volatile.Read(ref avisos), Volatile.Read(ref testes), Volatile.Read(ref recusados));

    /// <summary>
    /// False quando a porta já está tomada por outro programa (ou por outro BrinoNor aberto).
    /// </summary>
    public bool Iniciar()
    {
        // Refuses to listen with a short secret, because Tratar relies on this secret alone to
        // tell real notices from anything else on the machine.
        if (segredo.Length < MaxSimultaneos)
        {
            Erro = "O segredo do endereço está vazio ou curto demais.";
            return false;
        }
        try
        {
            // The backlog of 32 caps pending connections the OS queues before Aceitar picks them
            // up.
            ouvinte.Start(32);
            // Reads the port actually bound, so a port of 0 would be replaced by the one the OS
            // assigned.
            Porta = ((IPEndPoint)ouvinte.LocalEndpoint).Port;
            Ouvindo = true;
            Erro = "";
            laco = Task.Run(Aceitar);
            return true;
        }
        catch (SocketException e) when (e.SocketErrorCode is SocketError.AddressAlreadyInUse or SocketError.AccessDenied)
        {
            Erro = $"A porta {Porta} já está em uso (outro programa, ou outro BrinoNor aberto). Mude a porta nas configurações.";
            return false;
        }
        catch (Exception e)
        {
            Erro = "Não consegui abrir o receptor: " + e.Message;
            return false;
        }
    }

    /// <summary>Solta e toma a porta de novo.</summary>
    private bool Reabrir()
    {
        try
        {
            // Stop can throw if the listener is already broken; that is ignored so Start still
            // gets a chance to bind again.
            try { ouvinte.Stop(); } catch { }
            ouvinte.Start(32);
            Porta = ((IPEndPoint)ouvinte.LocalEndpoint).Port;
            Ouvindo = true;
            Erro = "";
            Reaberturas++;
            return true;
        }
        catch (Exception e)
        {
            Erro = "O receptor parou e não consegui reabrir: " + e.Message;
            return false;
        }
    }

    private async Task Aceitar()
    {
        // Consecutive failures since the last successful accept; they drive both the log message
        // and the backoff.
        var falhas = 0;
        while (!parar.IsCancellationRequested)
        {
            TcpClient cli;
            try
            {
                if (FalhasSimuladas > 0)
                {
                    FalhasSimuladas--;
                    throw new SocketException((int)SocketError.ConnectionAborted);
                }
                // Cancellation of parar ends the wait with OperationCanceledException, which
                // leaves the loop cleanly.
                cli = await ouvinte.AcceptTcpClientAsync(parar.Token);
            }
            catch (OperationCanceledException) { break; }
            catch (ObjectDisposedException) when (parar.IsCancellationRequested) { break; }
            catch (Exception e)
            {
                if (parar.IsCancellationRequested) break;
                falhas++;
                // Only the first failure of a run is logged, so a persistent fault does not flood
                // Registro.
                if (falhas == 1)
                    Registro?.Invoke("Webhook do Whapi: erro ao receber uma conexão (" + e.Message + "); continuo tentando.");
                // From the third consecutive failure on, every failure tries to rebind the port;
                // if that fails the receiver reports it is not listening but keeps retrying.
                if (falhas >= 3 && !Reabrir())
                    Ouvindo = false;
                // Backoff grows by 250 ms per failure and is capped at 5 s: 1 failure waits 250
                // ms, 3 wait 750 ms, 20 or more wait 5000 ms.
                try { await Task.Delay(TimeSpan.FromMilliseconds(Math.Min(5000, 250 * falhas)), parar.Token); }
                catch (OperationCanceledException) { break; }
                continue;
            }

            // A successful accept after failures clears the error state and logs the recovery
            // once.
            if (falhas > 0)
            {
                falhas = 0;
                Ouvindo = true;
                Erro = "";
                Registro?.Invoke("Webhook do Whapi: voltou a receber os avisos.");
            }

            // Wait(0) does not block: when all 16 slots are busy the new connection is closed at
            // once rather than queued.
            if (!vagas.Wait(0))
            {
                cli.Dispose();
                continue;
            }
            _ = Task.Run(async () =>
            {
                try { await Atender(cli); }
                catch { }
                finally { vagas.Release(); }
            });
        }
    }

    private async Task Atender(TcpClient cli)
    {
        // O aviso é uma mensagem da internet, por mais que venha de "meu" servidor — se a origem
        // empurrar pedidos e mais pedidos, um socket por pedido esgota o programa.
        using var dono = cli;
        using var limite = CancellationTokenSource.CreateLinkedTokenSource(parar.Token);
        // Linked to parar, so both the 20 s budget and Dispose abort a slow read or write.
        limite.CancelAfter(TimeSpan.FromSeconds(20)); // 20 s dá folga de sobra para o Whapi mandar um aviso inteiro
        var ns = cli.GetStream();
        int status;
        string corpo;
        try
        {
            var p = await LerPedido(ns, limite.Token);
            if (p is null) { status = 400; corpo = "{\"ok\":false}"; }
            else (status, corpo) = Tratar(p);
        }
        catch (PedidoGrande) { status = 413; corpo = "{\"ok\":false}"; }
        catch (OperationCanceledException) { return; }
        catch (Exception) { status = 400; corpo = "{\"ok\":false}"; }
        try { await Responder(ns, status, corpo, limite.Token); } catch { }
    }

    private (int status, string corpo) Tratar(Pedido p)
    {
        var alvo = p.Alvo;
        var interrogacao = alvo.IndexOf('?');
        // The query string is ignored for routing and for the secret check.
        if (interrogacao >= 0) alvo = alvo[..interrogacao];
        const string prefixo = "/whapi/";
        if (!alvo.StartsWith(prefixo, StringComparison.Ordinal)) return Recusar();
        var resto = alvo[prefixo.Length..];
        var barra = resto.IndexOf('/');
        // For "/whapi/abc/messages?x=1" the secret attempt is "abc" and the suffix is "/messages".
        var tentativa = barra < 0 ? resto : resto[..barra];
        var sufixo = barra < 0 ? "" : resto[barra..];
        // A wrong secret gets the same 404 as an unknown path, so the reply does not reveal that
        // the prefix was right.
        if (!SegredoConfere(tentativa)) return Recusar();
        // GET and HEAD only confirm the address is reachable; they count as tests and never raise
        // ChegouMensagem.
        if (p.Metodo is "GET" or "HEAD")
        {
            Interlocked.Increment(ref testes);
            return (200, "{\"ok\":true,\"app\":\"BrinoNor\"}");
        }
        if (p.Metodo is not ("POST" or "PUT" or "PATCH" or "DELETE"))
            return (405, "{\"ok\":false}");

        // Any accepted notice updates the last-notice time, whether or not it turns out to be a
        // message.
        Interlocked.Exchange(ref ultimoAvisoTicks, DateTime.Now.Ticks);
        var tipo = TipoDoAviso(p.Corpo, sufixo);
        if (tipo == "messages")
        {
            // Only the transition to the first message is logged; later ones just raise the event.
            if (Interlocked.Increment(ref avisos) == 1)
                Registro?.Invoke("Webhook do Whapi funcionando: chegou o primeiro aviso de mensagem.");
            ChegouMensagem?.Invoke();
        }
        else
        {
            Interlocked.Increment(ref testes);
        }
        return (200, "{\"ok\":true}");
    }

    private (int status, string corpo) Recusar()
    {
        Interlocked.Increment(ref recusados);
        return (404, "{\"ok\":false}");
    }

    private bool SegredoConfere(string tentativa)
        => CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(tentativa), segredo);

    internal static string TipoDoAviso(byte[] corpo, string sufixoDoEndereco = "")
    {
        // A suffix starting with "/messages" in any case decides the type without reading the
        // body.
        if (sufixoDoEndereco.StartsWith("/messages", StringComparison.OrdinalIgnoreCase))
            return "messages";
        if (corpo.Length == 0) return "";
        try
        {
            var ob = JObject.Parse(Encoding.UTF8.GetString(corpo));
            // event.type is lowercased, so {"event":{"type":"Messages"}} yields "messages"; any
            // other event type is returned as is and Tratar counts it as a test.
            var evento = ((string?)ob["event"]?["type"] ?? "").ToLowerInvariant();
            if (evento.Length > 0) return evento;
            // Without event.type, a non-empty top-level messages array still counts as a message;
            // invalid JSON or bad UTF-8 falls to the catch and yields "".
            return ob["messages"] is JArray m && m.Count > 0 ? "messages" : "";
        }
        catch { return ""; }
    }

    private static async Task<Pedido?> LerPedido(Stream s, CancellationToken ct)
    {
        var r = new LeitorHttp(s);
        string? linha;
        // Blank lines before the request line are skipped; end of stream there means no request.
        while ((linha = await r.Linha(MaxCabecalho, ct)) is not null && linha.Length == 0) { }
        if (linha is null) return null;
        var pedaco = linha.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // The request line must have method, target and a version starting with HTTP/, otherwise
        // Atender answers 400.
        if (pedaco.Length < 3 || !pedaco[2].StartsWith("HTTP/", StringComparison.OrdinalIgnoreCase)) return null;
        var metodo = pedaco[0].ToUpperInvariant();
        var alvo = pedaco[1];
        long tamanho = 0;
        var picado = false;
        var total = linha.Length;
        for (var n = 0; ; n++)
        {
            var cab = await r.Linha(MaxCabecalho, ct);
            if (cab is null) return null;
            if (cab.Length == 0) break;
            total += cab.Length;
            // The count check trips on the 102nd header line; the total counts characters without
            // the line breaks.
            if (n > 100 || total > MaxCabecalho) return null;
            var dois = cab.IndexOf(':');
            if (dois > 0)
            {
                var nome = cab[..dois].Trim();
                var valor = cab[(dois + 1)..].Trim();
                if (nome.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                {
                    // A missing Content-Length leaves the body empty; a negative or unparsable one
                    // rejects the request.
                    if (!long.TryParse(valor, out tamanho) || tamanho < 0) return null;
                }
                else if (nome.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase)
                         && valor.Contains("chunked", StringComparison.OrdinalIgnoreCase))
                    picado = true;
            }
        }
        // When chunked is present it takes precedence and any Content-Length is ignored.
        if (picado)
        {
            using var corpo = new MemoryStream();
            while (true)
            {
                var tamanhoDaParte = await r.Linha(256, ct);
                if (tamanhoDaParte is null) return null;
                var semExtensao = tamanhoDaParte.IndexOf(';');
                if (semExtensao >= 0) tamanhoDaParte = tamanhoDaParte[..semExtensao];
                // Sizes are hex with extensions after ';' dropped: "1a;x=y" means 26 bytes.
                if (!int.TryParse(tamanhoDaParte.Trim(), System.Globalization.NumberStyles.HexNumber, null, out var parte) || parte < 0)
                    return null;
                if (parte == 0)
                {
                    // Depois do último pedaço ainda vêm os cabeçalhos do embrulho (costuma ser só
                    // a linha em branco, mas o que vier é consumido antes do próximo pedido).
                    while ((linha = await r.Linha(MaxCabecalho, ct)) is not null && linha.Length > 0) { }
                    return new Pedido(metodo, alvo, corpo.ToArray());
                }
                // The limit is checked before reading the chunk, so an oversized chunk is never
                // buffered.
                if (corpo.Length + parte > MaxCorpo) throw new PedidoGrande();
                var miolo = await r.Bytes(parte, ct);
                corpo.Write(miolo);
                await r.Linha(8, ct); // quebra de linha do final do pedaço
            }
        }
        if (tamanho > MaxCorpo) throw new PedidoGrande();
        // The cast to int holds because tamanho was already checked against the 10 MiB limit.
        var que = tamanho == 0 ? Array.Empty<byte>() : await r.Bytes((int)tamanho, ct);
        return new(metodo, alvo, que);
    }

    private static async Task Responder(Stream s, int status, string corpo, CancellationToken ct)
    {
        var frase = status switch
        {
            200 => "OK",
            400 => "Bad Request",
            404 => "Not Found",
            405 => "Method Not Allowed",
            413 => "Payload Too Large",
            _ => "Error",
        };
        var bytes = Encoding.UTF8.GetBytes(corpo);
        var cabecalho = Encoding.ASCII.GetBytes(
            $"HTTP/1.1 {status} {frase}\r\nContent-Type: application/json\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n");
        await s.WriteAsync(cabecalho, ct);
        await s.WriteAsync(bytes, ct);
        await s.FlushAsync(ct);
    }

    private sealed record Pedido(string Metodo, string Alvo, byte[] Corpo);

    private sealed class PedidoGrande : Exception;

    private sealed class LeitorHttp(Stream s)
    {
        private readonly byte[] buf = new byte[8192];
        private int ini, fim;

        private async Task<bool> Encher(CancellationToken ct)
        {
            // Refills only when the buffered window ini..fim is empty, so bytes already read are
            // never lost between Linha and Bytes.
            if (ini < fim) return true;
            ini = 0;
            fim = await s.ReadAsync(buf.AsMemory(), ct);
            return fim > 0;
        }

        public async Task<string?> Linha(int max, CancellationToken ct)
        {
            var sb = new StringBuilder();
            while (true)
            {
                if (!await Encher(ct)) return null;
                var b = buf[ini++];
                if (b == (byte)'\n')
                {
                    if (sb.Length > 0 && sb[^1] == '\r') sb.Length--;
                    return sb.ToString();
                }
                if (sb.Length >= max) throw new InvalidDataException("linha longa demais");
                // Each byte becomes one char, so non-ASCII bytes map to U+0000–U+00FF instead of
                // being decoded as UTF-8; a line is rejected only after max characters without a
                // newline.
                sb.Append((char)b);
            }
        }

        public async Task<byte[]> Bytes(int n, CancellationToken ct)
        {
            var r = new byte[n];
            var lidos = 0;
            while (lidos < n)
            {
                if (!await Encher(ct)) throw new EndOfStreamException();
                // Copies whatever is buffered first and reads more only for the remainder; end of
                // stream before n bytes throws.
                var pedaco = Math.Min(n - lidos, fim - ini);
                Buffer.BlockCopy(buf, ini, r, lidos, pedaco);
                ini += pedaco;
                lidos += pedaco;
            }
            return r;
        }
    }

    public void Dispose()
    {
        Ouvindo = false;
        // Cancelling before Stop lets the loop tell shutdown apart from a real accept failure; the
        // loop task is not awaited.
        try { parar.Cancel(); } catch { }
        try { ouvinte.Stop(); } catch { }
        parar.Dispose();
    }
}
