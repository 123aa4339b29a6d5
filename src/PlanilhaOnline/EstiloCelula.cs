using System;
using System.Drawing;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BrinoNor.PlanilhaOnline;

/// Formatação opt-in de uma célula. O padrão (Padrao) é tudo desligado e não
/// grava nada no banco — célula sem formatação fica indistinguível de antes.
internal sealed record EstiloCelula
{
    public int Fundo { get; init; }                   // Color.ToArgb(); 0 = sem fundo
    public int Cor { get; init; }                     // Color.ToArgb(); 0 = cor automática
    public bool Negrito { get; init; }
    public bool Italico { get; init; }
    public bool Sublinhado { get; init; }
    public float Tamanho { get; init; }               // 0 = padrão da grade

    /// <summary>Tamanho efetivo da fonte na formatação e impressão.</summary>
    [JsonIgnore]
    public float TamanhoReal => Tamanho > 0 ? Tamanho : TamanhoPadrao;
    public AlinhaH Alinha { get; init; }              // Geral por padrão: a coluna decide
    public AlinhaV AlinhaV { get; init; }             // Baixo = o padrão do XLSX
    public int Rotacao { get; init; }                 // graus (vai pro XLSX clampado a ±90)
    public bool Quebrar { get; init; }                // Alt+Enter: quebra de texto
    public bool Reduzir { get; init; }                // encolher o texto para caber na coluna
    public string Formato { get; init; } = "";        // formato numérico do Excel (vai pro XLSX)

    /// <summary>Bits BordaEsq/Cima/Dir/Baixo; Grossa engrossa os 4 lados.</summary>
    public int Bordas { get; init; }

    /// <summary>
    /// Grossa is bit 16, outside BordasFinas, so it can be combined with any set of sides.
    /// </summary>
    public const int BordaEsq = 1, BordaCima = 2, BordaDir = 4, BordaBaixo = 8,
                     BordasFinas = BordaEsq | BordaCima | BordaDir | BordaBaixo, Grossa = 16;

    public const float TamanhoPadrao = 10f;

    /// <summary>Família de fonte. Vazio = "Segoe UI" (a mesma do Excel no XLSX).
    /// Guardado como nome livre, como o Excel grava qualquer fonte instalada.</summary>
    public string? Fonte { get; init; }

    /// <summary>Fonte efetiva usada na formatação e impressão.</summary>
    [JsonIgnore]
    public string FonteReal => string.IsNullOrWhiteSpace(Fonte) ? FontePadrao : Fonte;

    public const string FontePadrao = "Segoe UI";

    /// Cria a fonte; se o nome não existir, cai na Segoe UI (que sempre existe)
    /// em vez de estourar — a planilha abre em qualquer máquina.
    public static Font CriarFonte(string nome, float tamanho, FontStyle estilo)
    {
        try { return new Font(nome, tamanho, estilo); }
        catch (ArgumentException)
        {
            // Some families reject the requested style. This retries the same family with its
            // regular style, so bold or italic is lost but the font face is kept.
            try { return new Font(nome, tamanho); }
            catch (ArgumentException) { return new Font(FontePadrao, tamanho, estilo); }
        }
    }

    /// <summary>
    /// Record equality compares every property, so any style equal to Padrao is stored as an empty
    /// string. Unformatted cells therefore write nothing, and a cleared style reads back as Padrao.
    /// </summary>
    public string ParaTexto() => this == Padrao ? "" : JsonSerializer.Serialize(this, Json);

    public static EstiloCelula DeTexto(string? t)
    {
        // Blank or malformed text never throws. It is read as Padrao, so a corrupt cell just shows
        // unformatted.
        if (string.IsNullOrWhiteSpace(t)) return Padrao;
        try
        {
            var e = JsonSerializer.Deserialize<EstiloCelula>(t);
            // A JSON "Formato": null would leave Formato null, so it is set back to "" to keep the
            // non-null rule.
            return e is null ? Padrao : e with { Formato = e.Formato ?? "" };
        }
        catch { return Padrao; }
    }

    public static readonly EstiloCelula Padrao = new();
    /// <summary>
    /// WhenWritingDefault leaves out false, 0 and null members, which keeps the JSON short. Formato
    /// is still written when it is "", because "" is not the default for a string.
    /// </summary>
    private static readonly JsonSerializerOptions Json = new() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault };
}
