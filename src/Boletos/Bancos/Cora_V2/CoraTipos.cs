using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BrinoNor.Boletos.Bancos.Cora_V2
{
    public class ServiceItem
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>Valor em centavos.</summary>
        [JsonPropertyName("amount")]
        public int Amount { get; set; }
    }

    public class Customer
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("email")]
        public string? Email { get; set; }

        [JsonPropertyName("document")]
        public Document Document { get; set; } = new();
    }

    public class Document
    {
        [JsonPropertyName("identity")]
        public string Identity { get; set; } = string.Empty;

        /// <summary>CPF ou CNPJ.</summary>
        [JsonPropertyName("type")]
        public string Type { get; set; } = "CNPJ";
    }

    public class Notification
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("channels")]
        public List<NotificationChannel> Channels { get; set; } = new();
    }

    public class Discount
    {
        /// <summary>FIXED ou PERCENT.</summary>
        [JsonPropertyName("type")]
        public string Type { get; set; } = "FIXED";

        [JsonPropertyName("value")]
        public double Value { get; set; }
    }

    public class CoraTokenResponse
    {
        [JsonPropertyName("access_token")]
        public string AccessToken { get; set; } = string.Empty;
    }

    public class BoletoResponse
    {
        [JsonPropertyName("id")]
        public string Id { get; set; } = string.Empty;

        [JsonPropertyName("status")]
        public string Status { get; set; } = string.Empty;

        [JsonPropertyName("payment_options")]
        public PaymentOptions? PaymentOptions { get; set; }
    }
}
