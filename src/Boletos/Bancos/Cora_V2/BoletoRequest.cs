/*
 * Plain data classes map the invoice-creation request body to its JSON property names.
 * CoraClient.EmitirBoletoAsync serializes them with null properties omitted, so every nullable
 * member here is optional on the wire. Members initialized with new() are never null and are
 * always sent, even when empty.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BrinoNor.Boletos.Bancos.Cora_V2
{
    /// <summary>
    /// Request body for creating a boleto via POST /v2/invoices.
    /// </summary>
    public class BoletoRequest
    {
        /// <summary>
        /// Left out of the body while null.
        /// </summary>
        [JsonPropertyName("code")]
        public string? Code { get; set; }

        /// <summary>
        /// Starts as an empty list, so an unfilled request still sends "services": [].
        /// </summary>
        [JsonPropertyName("services")]
        public List<ServiceItem> Services { get; set; } = new();

        /// <summary>
        /// Never null by default, so the payment_terms object is always written.
        /// </summary>
        [JsonPropertyName("payment_terms")]
        public PaymentTerms PaymentTerms { get; set; } = new();

        [JsonPropertyName("customer")]
        public Customer Customer { get; set; } = new();

        [JsonPropertyName("notification")]
        public Notification? Notification { get; set; }

        /// <summary>
        /// Null omits the key entirely, while an empty list sends [].
        /// </summary>
        [JsonPropertyName("payment_forms")]
        public List<string>? PaymentForms { get; set; }
    }

    public class PaymentTerms
    {
        /// <summary>
        /// Sent exactly as given with no format check here; left unset, it goes out as an empty
        /// string.
        /// </summary>
        [JsonPropertyName("due_date")]
        public string DueDate { get; set; } = string.Empty;

        [JsonPropertyName("fine")]
        public Fine? Fine { get; set; }

        [JsonPropertyName("interest")]
        public Interest? Interest { get; set; }

        [JsonPropertyName("discount")]
        public Discount? Discount { get; set; }
    }

    /// <summary>Multa: amount (valor por atraso, em centavos) OU rate (%) — exatamente um dos dois.</summary>
    public class Fine
    {
        /// <summary>
        /// Both members are nullable, and nulls are dropped on serialization, so setting only one
        /// of them sends only that key.
        /// </summary>
        [JsonPropertyName("amount")]
        public int? Amount { get; set; }

        [JsonPropertyName("rate")]
        public double? Rate { get; set; }
    }

    public class Interest
    {
        /// <summary>Taxa percentual mensal.</summary>
        [JsonPropertyName("rate")]
        public double Rate { get; set; }
    }

    public class NotificationChannel
    {
        [JsonPropertyName("contact")]
        public string Contact { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to "EMAIL" when the caller does not set a channel.
        /// </summary>
        [JsonPropertyName("channel")]
        public string Channel { get; set; } = "EMAIL";

        /// <example>["NOTIFY_WHEN_OVERDUE"]</example>
        [JsonPropertyName("rules")]
        public List<string> Rules { get; set; } = new();
    }

    public class PaymentOptions
    {
        [JsonPropertyName("bank_slip")]
        public BankSlip? BankSlip { get; set; }
    }

    public class BankSlip
    {
        /// <summary>
        /// These strings default to empty, so a missing value reads as "" rather than null.
        /// </summary>
        [JsonPropertyName("barcode")]
        public string Barcode { get; set; } = string.Empty;

        [JsonPropertyName("digitable")]
        public string Digitable { get; set; } = string.Empty;

        /// <summary>ISO 8601 UTC.</summary>
        [JsonPropertyName("registered")]
        public string Registered { get; set; } = string.Empty;

        [JsonPropertyName("url")]
        public string Url { get; set; } = string.Empty;

        [JsonPropertyName("our_number")]
        public string OurNumber { get; set; } = string.Empty;
    }
}
