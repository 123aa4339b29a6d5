/*
 * Keeps a per-day tally of Gemini calls, tokens and estimated cost in a JSON file and shows it in
 * a small window. Registrar and RegistrarLimite add to today's entry under the lock `trava` and
 * save the whole map after each change. Somar adds up the days in a date range, and
 * JanelaUsoGemini calls it for today, yesterday, the last seven days and the current month. The
 * map is read from disk once and then kept in memory, so every later read returns the in-process
 * counts. I/O errors are swallowed so that logging never stops the caller.
 */
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrinoNor.WhatsApp;

/// <summary>Um dia do consumo do Google na transcrição de áudio e na leitura de foto. O custo é uma estimativa pelos preços conhecidos.</summary>
internal sealed class DiaUsoGemini
{
    /// <summary>
    /// Limitadas counts only the calls reported through RegistrarLimite. Registrar never adds to
    /// it.
    /// </summary>
    public int Chamadas { get; set; }
    public int Limitadas { get; set; }

    public long EntradaTexto { get; set; }
    public long EntradaImagem { get; set; }
    public long EntradaAudio { get; set; }
    public long Saida { get; set; }
    public double CustoUsd { get; set; }
}

internal static class UsoGemini
{
    /// <summary>
    /// These are USD per million tokens, because Registrar divides the weighted sum by 1,000,000.
    /// Image tokens are charged at the text rate.
    /// </summary>
    private const double LiteTexto = 0.10, LiteAudio = 0.30, LiteSaida = 0.40;
    private const double FlashTexto = 0.30, FlashAudio = 1.00, FlashSaida = 2.50;

    /// <summary>Cotação fixa do dólar pra estimar o R$: o número é uma estimativa mesmo.</summary>
    public const double CotacaoDolar = 5.5;

    /// <summary>Painel do próprio Google com o consumo real e os limites do plano.</summary>
    public const string PainelGoogle = "https://aistudio.google.com/usage";

    private static string Arquivo => Path.Combine(Global.DiretorioConfigInterno, "WhatsApp", "gemini_uso.json");
    /// <summary>
    /// The invariant yyyy-MM-dd key is the exact format that Somar parses back. Any key that fails
    /// to parse is left out of every total.
    /// </summary>
    private static string Chave(DateTime d) => d.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

    private static Dictionary<string, DiaUsoGemini> dias;

    /// <summary>
    /// Every caller holds `trava`. The null check makes this read the file only once. A missing or
    /// unreadable file starts the map empty.
    /// </summary>
    private static Dictionary<string, DiaUsoGemini> Carregar()
    {
        if (dias != null) return dias;
        try { if (File.Exists(Arquivo)) dias = JsonConvert.DeserializeObject<Dictionary<string, DiaUsoGemini>>(File.ReadAllText(Arquivo)); } catch { }
        return dias ?? (dias = new Dictionary<string, DiaUsoGemini>());
    }

    private static void Salvar()
    {
        try { Directory.CreateDirectory(Path.GetDirectoryName(Arquivo)); File.WriteAllText(Arquivo, JsonConvert.SerializeObject(dias, Formatting.Indented)); } catch { }
    }

    private static readonly object trava = new();

    private static DiaUsoGemini Hoje()
    {
        var d = Carregar();
        // The first call on a new local day adds an empty entry to the map, and the counters then
        // build on that entry.
        return d.TryGetValue(Chave(DateTime.Today), out var hoje) ? hoje : (d[Chave(DateTime.Today)] = new DiaUsoGemini());
    }

    /// <summary>Soma a chamada que acabou de voltar do Gemini e calcula o custo estimado pelos preços do Flash e do Lite.</summary>
    public static void Registrar(string modelo, JToken? uso)
    {
        try
        {
            // A missing field counts as 0, so a null `uso` still counts one call with no tokens.
            // Thinking tokens are added to the output.
            long entrada = (long?)uso?["promptTokenCount"] ?? 0, saida = ((long?)uso?["candidatesTokenCount"] ?? 0) + ((long?)uso?["thoughtsTokenCount"] ?? 0), audio = 0, imagem = 0;
            if (uso?["promptTokensDetails"] is JArray det)
                foreach (var d in det)
                {
                    long n = (long?)d["tokenCount"] ?? 0;
                    string mod = ((string?)d["modality"] ?? "").ToUpperInvariant();
                    // Video tokens go into the image total. Any other modality stays in the text
                    // share.
                    if (mod == "AUDIO") audio += n; else if (mod == "IMAGE" || mod == "VIDEO") imagem += n;
                }
            // Math.Max keeps the text share from going negative when the modality details add up
            // to more than the prompt total.
            long texto = Math.Max(0, entrada - audio - imagem);
            // Any model name that contains "lite", in any case, uses Lite prices. Every other name
            // uses Flash prices.
            bool lite = modelo.Contains("lite", StringComparison.OrdinalIgnoreCase);
            // Example on Flash with 1,000 text, 500 audio and 200 output tokens: 1000×0.30 +
            // 500×1.00 + 200×2.50 = 1300, and 1300 / 1,000,000 = 0.0013 USD.
            double custo = ((texto + imagem) * (lite ? LiteTexto : FlashTexto) + audio * (lite ? LiteAudio : FlashAudio) + saida * (lite ? LiteSaida : FlashSaida)) / 1_000_000d;
            lock (trava)
            {
            var h = Hoje();
            h.Chamadas++; h.EntradaTexto += texto; h.EntradaImagem += imagem; h.EntradaAudio += audio; h.Saida += saida; h.CustoUsd += custo;
            Salvar();
            }
        }
        catch { }
    }

    public static void RegistrarLimite() { try { lock (trava) { Hoje().Limitadas++; Salvar(); } } catch { } }

    /// <summary>
    /// Both ends of the range are inclusive and compared by date only, so Somar(hoje, hoje) returns
    /// a single day.
    /// </summary>
    public static DiaUsoGemini Somar(DateTime de, DateTime ate)
    {
        var t = new DiaUsoGemini();
        lock (trava)
            foreach (var kv in Carregar())
            {
                var d = kv.Value;
                if (DateTime.TryParseExact(kv.Key, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var dt) && dt >= de.Date && dt <= ate.Date)
                {
                    t.Chamadas += d.Chamadas; t.Limitadas += d.Limitadas; t.EntradaTexto += d.EntradaTexto; t.EntradaImagem += d.EntradaImagem; t.EntradaAudio += d.EntradaAudio; t.Saida += d.Saida; t.CustoUsd += d.CustoUsd;
                }
            }
        return t;
    }

    public static void AbrirPainelGoogle() { try { Process.Start(new ProcessStartInfo(PainelGoogle) { UseShellExecute = true }); } catch { } }
}

/// <summary>Janela que mostra os nossos cálculos (tokens lidos em cada resposta e preços conhecidos) e leva ao painel do Google com o número de verdade.</summary>
internal sealed class JanelaUsoGemini : Form
{
    private readonly Label texto = new() { Dock = DockStyle.Fill, ForeColor = Color.White, Font = new Font("Consolas", 10f), Padding = new Padding(14) };

    public JanelaUsoGemini()
    {
        Text = "Consumo do Google (transcrição de áudio e foto)";
        StartPosition = FormStartPosition.CenterParent; BackColor = Color.FromArgb(17, 27, 33);
        ClientSize = new Size(640, 430);
        MinimizeBox = false; MaximizeBox = false; FormBorderStyle = FormBorderStyle.FixedDialog;
        var painel = new Button { Text = "Abrir o painel do Google (uso e limites reais)", Height = 36, Dock = DockStyle.Bottom, FlatStyle = FlatStyle.Flat, ForeColor = Color.White, BackColor = Color.FromArgb(0, 128, 105) };
        painel.Click += (s, e) => UsoGemini.AbrirPainelGoogle();
        var atualizar = new Button { Text = "Atualizar", Height = 30, Dock = DockStyle.Bottom, FlatStyle = FlatStyle.Flat, ForeColor = Color.White, BackColor = Color.FromArgb(32, 44, 51) };
        atualizar.Click += (s, e) => Montar();
        Controls.Add(texto); Controls.Add(atualizar); Controls.Add(painel); Tela.EscalarPorDpi(this);
        Montar();
    }

    /// <summary>
    /// Total tokens are shown in thousands and include the output tokens. Reais come from the fixed
    /// exchange rate. The "limitado" note appears only when Limitadas is above zero.
    /// </summary>
    private static string Linha(string titulo, DiaUsoGemini d)
    {
        double reais = d.CustoUsd * UsoGemini.CotacaoDolar;
        long tokens = d.EntradaTexto + d.EntradaImagem + d.EntradaAudio;
        return $"{titulo,-16}{d.Chamadas,6} chamadas   {(tokens + d.Saida) / 1000d,7:0.#} mil tokens   ~R$ {reais,7:0.00}" + (d.Limitadas > 0 ? $"   ({d.Limitadas}x limitado)" : "");
    }

    private void Montar()
    {
        var hoje = DateTime.Today;
        // d0 is kept so the breakdown below can reuse it. Since Montar reads the cached map,
        // "Atualizar" shows counts from this process and not changes made to the file by anything
        // else.
        var d0 = UsoGemini.Somar(hoje, hoje);
        texto.Text =
            Linha("Hoje", d0) + "\n" +
            Linha("Ontem", UsoGemini.Somar(hoje.AddDays(-1), hoje.AddDays(-1))) + "\n" +
            Linha("Últimos 7 dias", UsoGemini.Somar(hoje.AddDays(-6), hoje)) + "\n" +
            Linha("Este mês", UsoGemini.Somar(new DateTime(hoje.Year, hoje.Month, 1), hoje)) + "\n\n" +
            $"Hoje: {d0.EntradaTexto / 1000d:0.#} mil tokens de texto, {d0.EntradaAudio / 1000d:0.#} mil de áudio, {d0.EntradaImagem / 1000d:0.#} mil de imagem\n" +
            $"e {d0.Saida / 1000d:0.#} mil de resposta.\n\n" +
            "• É a contagem feita pelo próprio programa (só áudios e fotos lidos aqui no WhatsApp).\n" +
            "• O custo é uma estimativa com os preços do Google que eu conheço e dólar a " + UsoGemini.CotacaoDolar.ToString("0.0") + ".\n" +
            "• No plano gratuito você não paga nada; o custo só vale depois de ativar o faturamento.\n" +
            "• O Google não deixa a chave consultar o consumo real: ele só aparece no painel (botão abaixo).";
    }
}
