/*
 * Synthesizes notification tones into in-memory WAV files. A tone name picks a set of voices, and
 * any unknown name gets the "suave" set. Each voice is added into one shared sample buffer with a
 * pitch glide, two harmonics and an envelope. The buffer is then normalized to its peak, scaled by
 * volume and written as 16-bit PCM after a RIFF header.
 */
using System;
using System.Linq;

namespace BrinoNor.WhatsApp;

/// <summary>
/// Gerador dos toques de notificação: cada toque é uma sequência de notas
/// sintetizadas (fundamental com dois harmônicos e envelope de decaimento).
/// </summary>
internal static class ToqueSintetico
{
    /// <summary>
    /// Sample rate in samples per second, used for buffer length, phase step and header fields.
    /// </summary>
    private const int Taxa = 44100;

    public static readonly (string Valor, string Legenda)[] Toques =
    {
        ("suave", "Suave"),
        ("campainha", "Campainha"),
        ("gota", "Gota"),
        ("triplo", "Três toques"),
    };

    /// <summary>
    /// Times are in seconds; a voice glides from F0 to F1 with time constant Tau, and Tau 0 means a
    /// fixed F1.
    /// </summary>
    private readonly record struct Voz(
        double Ini, double Dur, double Amp, double Decai,
        double F0, double F1, double Tau);

    private static Voz[] Voces(string toque) => toque switch
    {
        "suave"     => new[] { new Voz(0, .45, .85, .11, 783.99, 783.99, 0),
                               new Voz(.12, .60, 1, .17, 1046.50, 1046.50, 0) },
        "campainha" => new[] { new Voz(0, .70, 1, .20, 1046.50, 1046.50, 0),
                               new Voz(.34, .95, 1, .28, 783.99, 783.99, 0) },
        "gota"      => new[] { new Voz(0, .30, 1, .07, 1500, 620, .025) },
        "triplo"    => new[] { new Voz(0, .13, .9, .06, 987.77, 987.77, 0),
                               new Voz(.17, .13, .9, .06, 987.77, 987.77, 0),
                               new Voz(.34, .13, .9, .06, 987.77, 987.77, 0) },
        _           => new[] { new Voz(0, .45, .85, .11, 783.99, 783.99, 0),
                               new Voz(.12, .60, 1, .17, 1046.50, 1046.50, 0) },
    };

    /// <summary>WAV (PCM 16 bits mono 44,1 kHz) do toque, com o volume
    /// aplicado numa curva de potência 1,5 sobre o pico normalizado.</summary>
    public static byte[] Gerar(string toque, int volume)
    {
        volume = Math.Clamp(volume, 0, 100);
        var vozes = Voces(toque);
        // Latest voice end plus a 50 ms tail; for campainha, max(0.70, 1.29) + 0.05 = 1.34 s, or
        // 59094 samples.
        var n = (int)((vozes.Max(v => v.Ini + v.Dur) + 0.05) * Taxa);
        var s = new double[n];
        foreach (var v in vozes)
        {
            int i0 = (int)(v.Ini * Taxa), nn = (int)(v.Dur * Taxa);
            double ph = 0;
            // Overlapping voices are summed, and the loop stops at the buffer end.
            for (int i = 0; i < nn && i0 + i < n; i++)
            {
                double t = i / (double)Taxa;
                // For gota after 25 ms: 620 + 880·e⁻¹ ≈ 944 Hz.
                double f = v.Tau > 0 ? v.F1 + (v.F0 - v.F1) * Math.Exp(-t / v.Tau) : v.F1;
                // Accumulating phase keeps the wave continuous while the frequency changes.
                ph += 2 * Math.PI * f / Taxa;
                // 4 ms linear attack, exponential decay, and a 20 ms ramp to zero at Dur.
                double env = Math.Min(1, t / 0.004) * Math.Exp(-t / v.Decai)
                             * Math.Min(1, (v.Dur - t) / 0.020);
                double x = Math.Sin(ph) + 0.30 * Math.Sin(2 * ph) * Math.Exp(-t / (v.Decai * 0.6))
                         + 0.08 * Math.Sin(3 * ph) * Math.Exp(-t / (v.Decai * 0.4));
                s[i0 + i] += x * env * v.Amp;
            }
        }
        double pico = 0;
        foreach (var x in s) pico = Math.Max(pico, Math.Abs(x));
        // Volume 50 gives 0.8·0.5^1.5 ≈ 0.283.
        double alvo = 0.8 * Math.Pow(volume / 100.0, 1.5);
        // Near-silent buffers get gain 0 instead of dividing by almost zero.
        double ganho = pico > 1e-9 ? alvo / pico : 0;
        int dados = n * 2;
        using var ms = new System.IO.MemoryStream(44 + dados);
        using var bw = new System.IO.BinaryWriter(ms);
        bw.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
        // RIFF size excludes the first 8 bytes.
        bw.Write(36 + dados);
        bw.Write(System.Text.Encoding.ASCII.GetBytes("WAVE"));
        bw.Write(System.Text.Encoding.ASCII.GetBytes("fmt "));
        bw.Write(16);
        bw.Write((short)1);
        bw.Write((short)1);
        bw.Write(Taxa);
        bw.Write(Taxa * 2);
        bw.Write((short)2);
        bw.Write((short)16);
        bw.Write(System.Text.Encoding.ASCII.GetBytes("data"));
        bw.Write(dados);
        for (int i = 0; i < n; i++)
            bw.Write((short)Math.Round(Math.Clamp(s[i] * ganho, -1, 1) * 32767));
        bw.Flush();
        return ms.ToArray();
    }
}
