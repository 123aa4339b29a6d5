/*
 * Caches an OAuth client-credentials access token in memory. It can also keep a copy on disk,
 * encrypted for the current Windows user. GetAccessTokenAsync returns the cached token while it is
 * at least 30 s from expiry, with no lock taken. Otherwise it enters a one-slot semaphore, checks
 * the cache again, requests a new token and saves it. RequestNewTokenAsync posts the form, turns
 * timeouts and HTTP errors into readable exceptions, and uses ErroDoToken to explain OAuth error
 * bodies. Invalidar drops both copies so the next call fetches again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace BrinoNor.Boletos.Bancos.Sicoob_V3
{
    /// <summary>
    /// Cache de token OAuth2 para a API Sicoob V3.
    /// Solicita token via POST no endpoint de token com grant_type=client_credentials,
    /// client_id informado no corpo do formulário, e faz cache em memória até próximo da expiração.
    /// </summary>
    public class TokenCache
    {
        // Tempo de antecedência para renovar o token antes da expiração real (default: 30s).
        private const int ExpiryBufferSeconds = 30;
        /// <summary>
        /// Used as the request URI as given; a relative value resolves against the injected
        /// HttpClient's BaseAddress.
        /// </summary>
        private readonly string _tokenEndpoint;
        private readonly string _clientId;
        /// <summary>
        /// Supplied by the caller and never disposed here.
        /// </summary>
        private readonly HttpClient _http;
        /// <summary>
        /// Null or empty turns off disk loading, saving and deletion.
        /// </summary>
        private readonly string? _persistPath;

        /// <summary>
        /// One slot, so only one refresh runs at a time; a waiter finds the fresh token at the
        /// second check.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new(1, 1);
        /// <summary>
        /// Always replaced with a new object and never changed after it is built, so the lock-free
        /// read sees either the old token or the new one whole.
        /// </summary>
        private CachedToken? _cached;

        public TokenCache(
            HttpClient http,
            string tokenEndpoint,
            string clientId,
            string? persistPath)
        {
            _http = http ?? throw new ArgumentNullException(nameof(http));
            _tokenEndpoint = tokenEndpoint;
            _clientId = clientId;
            _persistPath = persistPath;

            // A file written by another user or machine fails to decrypt and is ignored. An
            // expired token that loads is kept but fails IsValid, so it triggers a refresh.
            if (!string.IsNullOrEmpty(_persistPath) && File.Exists(_persistPath))
            {
                try
                {
                    _cached = LoadFromDisk(_persistPath);
                }
                catch
                {
                    // arquivo corrompido/ilegível -> segue sem cache persistido
                }
            }
        }

        /// <summary>
        /// Retorna um access_token válido (cached ou novo).
        /// Thread-safe via SemaphoreSlim.
        /// </summary>
        public async Task<string> GetAccessTokenAsync(CancellationToken cancel = default)
        {
            // Fast path: cache válido
            var current = _cached;
            if (IsValid(current))
                return current!.AccessToken;

            // Evita múltiplas chamadas simultâneas
            if (!await _semaphore.WaitAsync(TimeSpan.FromSeconds(60), cancel).ConfigureAwait(false))
                throw new TimeoutException("Outra chamada ao Sicoob ainda está pedindo o token.");

            try
            {
                // Double-check dentro do lock
                current = _cached;
                if (IsValid(current))
                    return current!.AccessToken;

                var newToken = await RequestNewTokenAsync(cancel).ConfigureAwait(false);
                // Stored before the disk write, so a failed save still leaves the token usable.
                _cached = newToken;

                if (!string.IsNullOrEmpty(_persistPath))
                {
                    try
                    {
                        SaveToDisk(_persistPath, newToken);
                    }
                    catch (Exception)
                    {
                        // Falha em persistir não deve falhar a chamada principal
                    }
                }

                return newToken.AccessToken;
            }
            finally
            {
                // Released in finally so a failed request does not leave the slot held, which
                // would make every later caller time out after 60 s.
                _semaphore.Release();
            }
        }

        /// <summary>Invalida o cache para forçar uma nova emissão de token.</summary>
        public void Invalidar()
        {
            // Only clears the state; the next GetAccessTokenAsync call requests a new token, and
            // removing the file stops a new instance from reloading the old one.
            _cached = null;
            try
            {
                if (!string.IsNullOrEmpty(_persistPath) && File.Exists(_persistPath))
                    File.Delete(_persistPath);
            }
            catch
            {
                // limpa o que conseguir
            }
        }

        private static bool IsValid(CachedToken? tok)
        {
            if (tok == null || string.IsNullOrEmpty(tok.AccessToken)) return false;
            // With expiry at T, the token counts as valid only while now + 30 s < T. At T − 29 s
            // it is already rejected, because T + 1 s is not before T.
            return DateTime.UtcNow.AddSeconds(ExpiryBufferSeconds) < tok.ExpiresAtUtc;
        }

        private async Task<CachedToken> RequestNewTokenAsync(CancellationToken cancel)
        {
            // Only the client id goes in the body, with three space-separated scopes in one value.
            var form = new List<KeyValuePair<string, string>>
            {
                new("client_id", _clientId),
                new("grant_type", "client_credentials"),
                new("scope", "boletos_inclusao boletos_consulta boletos_alteracao")
            };

            using var req = new HttpRequestMessage(HttpMethod.Post, _tokenEndpoint)
            {
                Content = new FormUrlEncodedContent(form)
            };

            // Limite de 30s para o pedido do token.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancel);
            // The 30 s limit is linked to the caller's token, so either one can cancel the
            // request.
            cts.CancelAfter(TimeSpan.FromSeconds(30));

            HttpStatusCode status;
            string content;

            try
            {
                using HttpResponseMessage resp = await _http.SendAsync(req, HttpCompletionOption.ResponseContentRead, cts.Token).ConfigureAwait(false);
                status = resp.StatusCode;
                content = await resp.Content.ReadAsStringAsync(cts.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (cts.IsCancellationRequested && !cancel.IsCancellationRequested)
            {
                throw new TimeoutException("O Sicoob não respondeu ao pedido do token em 30 segundos (auth.sicoob.com.br). Verifique a internet e tente de novo.");
            }
            catch (HttpRequestException ex)
            {
                throw new HttpRequestException($"Não foi possível conectar ao Sicoob para pedir o token: {SicoobV3.MotivoDe(ex)}", ex);
            }

            // Any status from 400 up throws with the OAuth explanation; lower statuses go on to
            // parsing.
            if ((int)status >= 400)
                throw new InvalidOperationException(ErroDoToken(status, content));

            try
            {
                using var doc = JsonDocument.Parse(content);
                var root = doc.RootElement;
                // A JSON null token becomes "" and is then rejected by the length check.
                var accessToken = root.GetProperty("access_token").GetString() ?? "";
                // An absent expires_in falls back to 300 s. The expiry clock starts after the
                // response arrives, not when the server issued the token.
                var expiresIn = root.TryGetProperty("expires_in", out var e) && e.TryGetInt32(out var sec) ? sec : 300;

                if (accessToken.Length == 0)
                    throw new InvalidOperationException("O Sicoob devolveu um token vazio.");

                return new CachedToken
                {
                    AccessToken = accessToken,
                    ExpiresAtUtc = DateTime.UtcNow.AddSeconds(expiresIn)
                };
            }
            catch (JsonException)
            {
                // A body that is not JSON is reported with a summary of the content instead of the
                // parser error.
                throw new InvalidOperationException($"Resposta inesperada do Sicoob ao pedir o token: {SicoobV3.Resumo(content, 300)}");
            }
        }

        // O Sicoob devolve o motivo no formato padrão OAuth 2.0 (RFC 6749) — sempre leia isso antes de chutar.
        private static string ErroDoToken(HttpStatusCode status, string content)
        {
            var error = "";
            var description = "";

            try
            {
                using var doc = JsonDocument.Parse(content);
                var root = doc.RootElement;

                // A non-string value makes GetString throw, and the bare catch absorbs it, leaving
                // the field empty.
                if (root.TryGetProperty("error", out var e)) error = e.GetString() ?? "";
                if (root.TryGetProperty("error_description", out var d)) description = d.GetString() ?? "";
            }
            catch
            {
                // não é JSON
            }

            var dica = error switch
            {
                "invalid_client" or "unauthorized_client" => "O Client ID não foi aceito. Confira o Client ID do cedente e se o certificado (.pfx) é o mesmo cadastrado no portal do Sicoob (developers.sicoob.com.br).",
                "invalid_scope" => "O aplicativo no portal do Sicoob não tem os escopos de boletos (inclusão, consulta e alteração) liberados.",
                "invalid_grant" => "O Sicoob recusou a credencial (invalid_grant).",
                _ => ""
            };

            // The description is used first, then the error code, then a summary of the body. For
            // {"error":"invalid_scope"}, the detail is "invalid_scope", followed by the scope hint
            // on a new line.
            var detalhe = description.Length > 0 ? description : error.Length > 0 ? error : SicoobV3.Resumo(content, 300);

            return $"Sicoob não deu o token (HTTP {(int)status}): {detalhe}"
                   + (dica.Length > 0 ? "\n" + dica : "");
        }

        private static void SaveToDisk(string path, CachedToken token)
        {
            var json = JsonSerializer.Serialize(token);
            // DPAPI with CurrentUser scope and no extra entropy, so only the same Windows user can
            // decrypt the file. Off Windows, ProtectedData throws, and the callers' catches
            // swallow it.
            var bytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(json), null, DataProtectionScope.CurrentUser);
            // Overwrites any earlier file.
            File.WriteAllBytes(path, bytes);
        }

        private static CachedToken? LoadFromDisk(string path)
        {
            var bytes = ProtectedData.Unprotect(File.ReadAllBytes(path), null, DataProtectionScope.CurrentUser);
            var json = Encoding.UTF8.GetString(bytes);
            // A file that holds JSON null yields null, which IsValid treats as no token.
            return JsonSerializer.Deserialize<CachedToken>(json);
        }

        /// <summary>
        /// Serialized with default options, so the file stores AccessToken and ExpiresAtUtc under
        /// those exact names.
        /// </summary>
        private class CachedToken
        {
            public string AccessToken { get; set; } = "";
            public DateTime ExpiresAtUtc { get; set; }
        }
    }
}
