using System.Net.Http.Headers;
using System.Text.Json;

namespace BrinoNor.WhatsApp;

/// <summary>
/// Cliente do WhatsApp: lista de conversas e a conversa aberta, pelo Whapi.Cloud.
/// </summary>
public partial class ChatWhatsApp : Form, IMessageFilter, IRodadaHost
{
  // -------------------------- fontes e cores --------------------------

  static readonly Font FNome = new("Segoe UI", 10.5f, FontStyle.Bold);
  static readonly Font FPreview = new("Segoe UI", 9.5f);
  static readonly Font FPequena = new("Segoe UI", 8.5f);

  /// <summary>
  /// Fixed palette for contact avatars; six entries, so any index into it must be reduced modulo
  /// the array length.
  /// </summary>
  static readonly Color[] CoresAvatar =
  [
    Color.FromArgb(0, 128, 105), Color.FromArgb(37, 99, 235), Color.FromArgb(180, 83, 9),
    Color.FromArgb(126, 34, 206), Color.FromArgb(190, 24, 93), Color.FromArgb(14, 116, 144)
  ];

  // -------------------------- auxiliares e estado --------------------------

  /// <summary>Uma conta do WhatsApp: nome e token.</summary>
  sealed record Conta(string Nome, string Token);

  /// <summary>
  /// Five minutes without a webhook notice is the threshold this window uses for that condition.
  /// </summary>
  static readonly TimeSpan WebhookSemAviso = TimeSpan.FromMinutes(5);

  /// <summary>Mensagem na fila de saída, com o provedor, a conversa, a API e o cache por onde vai.</summary>
  sealed class ItemSaida
  {
    /// <summary>
    /// Each queued message carries its own provider, conversation, API and cache, so sending does
    /// not depend on which account is open later.
    /// </summary>
    public required Mensagens Prov;
    public required Conversas Conv;
    public required WhapiApi Api;
    public required CacheWhatsApp Cache;
    public string? Arquivo;
    /// <summary>
    /// Only meaningful together with Original.
    /// </summary>
    public bool ApagarOriginal;
    public string? Original;
    public string Texto = "";
  }
}

sealed record ResultadoPedido(TipoPedidoMsg Tipo, int Itens, string Detalhe);
