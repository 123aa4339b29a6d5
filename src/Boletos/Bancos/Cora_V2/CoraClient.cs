/*
 * Sends HTTP requests to a bank API over mutual TLS. The constructor loads a client certificate
 * from PEM files into a handler, and one HttpClient built on it serves every call. ObterTokenAsync
 * posts a client-credentials form and returns the access token. The caller then passes that token
 * and a BoletoRequest to EmitirBoletoAsync to create an invoice. Nothing is cached here, so
 * fetching a token before issuing is the caller's job. Both calls throw with the status and raw
 * body on a non-success response.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace BrinoNor.Boletos.Bancos.Cora_V2
{
    /// <summary>
    /// Cliente HTTP da API Cora com certificado de cliente: obtém token e emite boletos.
    /// </summary>
    public class CoraClient
    {
        /// <summary>
        /// Skips null properties when writing, so optional request parts are left out instead of
        /// sent as null; the setting has no effect on reading responses.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new()
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };

        private readonly HttpClient _http;
        private readonly string _clientId;

        public CoraClient(string baseUrl, string certificatePemPath, string privateKeyPath, string clientId)
        {
            _clientId = clientId;

            var certificado = CarregarCertificadoCliente(certificatePemPath, privateKeyPath);
            // Manual mode makes the handler present the certificates added to ClientCertificates
            // during the TLS handshake.
            var handler = new HttpClientHandler
            {
                ClientCertificateOptions = ClientCertificateOption.Manual
            };
            handler.ClientCertificates.Add(certificado);

            // The request paths start with "/", so they resolve against the host and replace any
            // path in baseUrl: a base ending in /api/ still posts to /token.
            _http = new HttpClient(handler)
            {
                BaseAddress = new Uri(baseUrl)
            };
        }

        private static X509Certificate2 CarregarCertificadoCliente(string certPemPath, string keyPath)
        {
            // Re-importing from a PFX export gives a certificate with a persisted private key,
            // which Windows TLS can use; a key loaded straight from PEM is ephemeral and fails
            // there.
            using var pem = X509Certificate2.CreateFromPemFile(certPemPath, keyPath);
            return new X509Certificate2(pem.Export(X509ContentType.Pfx));
        }

        public async Task<string> ObterTokenAsync()
        {
            // The form carries only the client id, and the certificate travels with the TLS
            // connection.
            var form = new Dictionary<string, string>
            {
                ["grant_type"] = "client_credentials",
                ["client_id"] = _clientId
            };

            using var content = new FormUrlEncodedContent(form);
            using var response = await _http.PostAsync("/token", content);

            var json = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException($"Falha ao obter token ({(int)response.StatusCode}): {json}");

            // A body of "null" deserializes to null and is turned into an
            // InvalidOperationException instead of a NullReferenceException.
            var token = JsonSerializer.Deserialize<CoraTokenResponse>(json, JsonOptions)
                        ?? throw new InvalidOperationException("Resposta de token vazia ou inválida.");

            return token.AccessToken;
        }

        public async Task<BoletoResponse> EmitirBoletoAsync(string accessToken, BoletoRequest boleto, string? idempotencyKey = null)
        {
            var body = JsonSerializer.Serialize(boleto, JsonOptions);

            using var request = new HttpRequestMessage(HttpMethod.Post, "/v2/invoices")
            {
                Content = new StringContent(body, Encoding.UTF8, "application/json")
            };

            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            // Without a caller key, each call gets a new GUID. To have a retry carry the same key,
            // the caller must pass it in.
            request.Headers.Add("Idempotency-Key", idempotencyKey ?? Guid.NewGuid().ToString());

            using var response = await _http.SendAsync(request);

            var json = await response.Content.ReadAsStringAsync();
            // Any non-2xx status throws, with the numeric code and the raw response body in the
            // message.
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException($"Falha ao emitir boleto ({(int)response.StatusCode}): {json}");

            return JsonSerializer.Deserialize<BoletoResponse>(json, JsonOptions)
                   ?? throw new InvalidOperationException("Resposta de emissão de boleto vazia ou inválida.");
        }
    }
}
