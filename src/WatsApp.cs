/*
 * Sends files and text messages through an HTTP WhatsApp API whose base address comes from
 * WhatsApp.WhapiApi.Endereco. Each send cleans the phone number and rejects short numbers. The
 * file sends also reject missing files, base64-encode the whole file into a data URI and pick a
 * bearer key from configuration. The request body is JSON with the number prefixed by 55. Success
 * is judged by the Sent flag in the JSON reply, and failures either show a message box or stay
 * silent depending on the method and its flags.
 */
using System.Net.Http.Headers;
using System.Text;
using Message = System.Windows.Forms.Message;
using Newtonsoft.Json;
using BrinoNor.Conf;


namespace BrinoNor
{
    public class WatsApp
    {
        /// <summary>
        /// Shared by the PDF, spreadsheet and text sends so connections are reused; the zip send
        /// builds its own client and relies on a per-call cancellation instead.
        /// </summary>
        private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(100) };

        /// <summary>
        /// Returns true only when the HTTP call succeeds and the reply reports Sent. Venda picks
        /// the sale key or the purchase key, and MostrarError decides whether failures pop up a
        /// message box.
        /// </summary>
        public static async Task<bool> SendPdfMensage(string Msg, string Cel, string CaminhoPdf, bool Venda, bool DeletePdf = false, bool MostrarError = true)
        {
            // Only parentheses, hyphens and spaces are removed, so "(11) 98765-4321" becomes
            // "11987654321" (11 digits), while "8765-4321" becomes 8 digits and is rejected; a "+"
            // or "." would remain.
            Cel = Cel.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
            if (Cel.Length < 10)
                return false;

            // A missing file returns false without any message box, even when MostrarError is
            // true.
            if (!File.Exists(CaminhoPdf))
                return false;

            // Runs before the try block, so a read error propagates to the caller instead of
            // becoming false.
            string base64 = ConvertPdfToBase64(CaminhoPdf);
            var extensao = Path.GetExtension(CaminhoPdf).ToLowerInvariant();
            // The extension is lowercased first, so "FOTO.JPG" is sent as an image.
            bool imagem = extensao is ".png" or ".jpg" or ".jpeg" or ".webp";
            // Only used for images; ".png" falls to the default branch.
            string mime = extensao switch { ".jpg" or ".jpeg" => "image/jpeg", ".webp" => "image/webp", _ => "image/png" };

            FileInfo fileInfo = new FileInfo(CaminhoPdf);

            string apiKey;
            // Venda true with an empty ApiKey does not try ApiKeyCompra; it goes straight to the
            // fallback token and appends the file-only notice to the caption.
            if (Venda && BrinoNor.Conf.Config.ConfigWhatsApp.ApiKey.Length > 0)
            {
                apiKey = BrinoNor.Conf.Config.ConfigWhatsApp.ApiKey;
            }
            else if (!Venda && BrinoNor.Conf.Config.ConfigWhatsApp.ApiKeyCompra.Length > 0)
            {
                apiKey = BrinoNor.Conf.Config.ConfigWhatsApp.ApiKeyCompra;
            }
            else
            {
                apiKey = BrinoNor.Conf.Config.OpçaoAcess.TokenWhatsApp;
                Msg += "\n\nEste é um numero somente de envio de arquivos.";

            }

            // Non-image files get a spreadsheet MIME for .xlsx, text/csv for .csv, and
            // application/pdf for anything else, so a .txt file is labeled as PDF.
            var dataUri = imagem
                ? $"data:{mime};name={fileInfo.Name};base64,{base64}"
                : $"data:{(extensao == ".xlsx" ? "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" : extensao == ".csv" ? "text/csv" : "application/pdf")};name={fileInfo.Name};base64,{base64}";

            // The base address must end with a slash, since the path segment is appended directly.
            string uri = WhatsApp.WhapiApi.Endereco + (imagem ? "messages/image" : "messages/document");
            // Cast to object so the two anonymous types fit one conditional; only the document
            // payload carries Filename. A cleaned "11987654321" is sent as "5511987654321".
            var dados = imagem
                ? (object)new { To = "55" + Cel, Media = dataUri, Caption = Msg }
                : new { To = "55" + Cel, Media = dataUri, Filename = fileInfo.Name, Caption = Msg };

            try
            {

                using HttpRequestMessage request = new();
                request.Method = HttpMethod.Post;
                request.RequestUri = new Uri(uri);
                request.Headers.Add("accept", "application/json");
                request.Headers.Add("authorization", $"Bearer {apiKey}");

                // Content-Type is replaced with application/json because StringContent defaults to
                // text/plain; default Newtonsoft settings keep the PascalCase names To, Media,
                // Caption.
                request.Content = new StringContent(
                    JsonConvert.SerializeObject(dados))
                {
                    Headers =
                    {
                        ContentType = new MediaTypeHeaderValue("application/json")
                    }
                };

                using HttpResponseMessage response = await Http.SendAsync(request);
                // A non-2xx status throws HttpRequestException, which lands in the
                // connection-error branch below.
                response.EnsureSuccessStatusCode();

                string responseContent = await response.Content.ReadAsStringAsync();
                // A "null" body becomes a default result whose Sent is false, so it counts as a
                // failure; a reply without a sent field does too.
                var watsResult = JsonConvert.DeserializeObject<ResultWatsApp>(responseContent) ?? new();

                // Deletion happens after any 2xx reply, before Sent is checked, so the file is
                // gone even when the API reports not sent; a failed delete throws into the generic
                // catch and the method returns false.
                if (DeletePdf)
                    File.Delete(CaminhoPdf);

                if (!watsResult.Sent)
                {
                    if (MostrarError)
                        System.Windows.Forms.MessageBox.Show(responseContent, "Erro no envio");
                    return false;
                }

                return true;
            }
            catch (HttpRequestException ex)
            {
                if (MostrarError)
                    System.Windows.Forms.MessageBox.Show("Erro na requisição: " + ex.Message, "Verifique sua conexão com a internet");
            }
            catch (Exception ex)
            {
                if (MostrarError)
                    System.Windows.Forms.MessageBox.Show("Erro inesperado: " + ex.Message, "Erro");
            }

            // Reached only after one of the catches.
            return false;
        }

        /// <summary>
        /// Always labels the file as an xlsx spreadsheet whatever its extension, sends no caption,
        /// and always shows message boxes on HTTP or API failure.
        /// </summary>
        public static async Task<bool> SendExelMensage(string Msg, string Cel, string CaminhoExel, bool Venda)
        {

            Cel = Cel.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
            if (Cel.Length < 10)
                return false;

            if (!File.Exists(CaminhoExel))
                return false;

            string base64;
            try
            {
                // Unlike the PDF send, a read failure here returns false silently.
                base64 = ConvertPdfToBase64(CaminhoExel);
            }
            catch (Exception)
            {
                return false;
            }

            FileInfo fileInfo = new FileInfo(CaminhoExel);

            string apiKey;
            if (Venda && BrinoNor.Conf.Config.ConfigWhatsApp.ApiKey.Length > 0)
            {
                apiKey = BrinoNor.Conf.Config.ConfigWhatsApp.ApiKey;
            }
            else if (!Venda && BrinoNor.Conf.Config.ConfigWhatsApp.ApiKeyCompra.Length > 0)
            {
                apiKey = BrinoNor.Conf.Config.ConfigWhatsApp.ApiKeyCompra;
            }
            else
            {
                // The fallback token adds no file-only notice here.
                apiKey = BrinoNor.Conf.Config.OpçaoAcess.TokenWhatsApp;
            }

            try
            {

                using HttpRequestMessage request = new();
                request.Method = HttpMethod.Post;
                request.RequestUri = new Uri(WhatsApp.WhapiApi.Endereco + "messages/document");
                request.Headers.Add("accept", "application/json");
                request.Headers.Add("authorization", $"Bearer {apiKey}");

                var dados = new { To = "55" + Cel, Media = "data:application/vnd.openxmlformats-officedocument.spreadsheetml.sheet;name=" + fileInfo.Name + ";base64," + base64, Filename = fileInfo.Name };

                request.Content = new StringContent(
                    JsonConvert.SerializeObject(dados))
                {
                    Headers =
                    {
                        ContentType = new MediaTypeHeaderValue("application/json")
                    }
                };

                using HttpResponseMessage response = await Http.SendAsync(request);
                response.EnsureSuccessStatusCode();

                string responseContent = await response.Content.ReadAsStringAsync();
                var watsResult = JsonConvert.DeserializeObject<ResultWatsApp>(responseContent) ?? new();

                if (!watsResult.Sent)
                {
                    System.Windows.Forms.MessageBox.Show(responseContent, "Erro no envio");
                    return false;
                }

                return true;
            }
            catch (HttpRequestException ex)
            {
                System.Windows.Forms.MessageBox.Show("Erro na requisição: " + ex.Message, "Verifique sua conexão com a internet");
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Erro inesperado: " + ex.Message, "Erro");
            }

            return false;
        }

        /// <summary>
        /// Uses ApiKey or, when it is empty, the fallback token with the notice appended; there is
        /// no purchase key path.
        /// </summary>
        public static async Task<bool> SendZipMensage(string Msg, string Cel, string CaminhoZip, bool MostrarError = false, int TimeoutSegundos = 5, bool Silencioso = false)
        {
            // Silencioso nunca mostra caixa de erro; fora dele, sempre mostra.
            MostrarError = !Silencioso;
            Cel = Cel.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
            if (Cel.Length < 10)
                return false;

            if (!File.Exists(CaminhoZip))
                return false;

            // Outside the try, so a read error reaches the caller.
            string base64 = ConvertPdfToBase64(CaminhoZip);

            FileInfo fileInfo = new FileInfo(CaminhoZip);

            string apiKey;
            if (BrinoNor.Conf.Config.ConfigWhatsApp.ApiKey.Length > 0)
            {
                apiKey = BrinoNor.Conf.Config.ConfigWhatsApp.ApiKey;
            }
            else
            {
                apiKey = BrinoNor.Conf.Config.OpçaoAcess.TokenWhatsApp;
                Msg += "\n\nEste é um numero somente de envio de arquivos.";

            }

            try
            {
                // A fresh client per call; the cancellation source below caps the wait at
                // TimeoutSegundos (5 s by default), well under the client's own default.
                using (var client = new HttpClient())
                {

                    var request = new HttpRequestMessage();
                    request.Method = HttpMethod.Post;
                    request.RequestUri = new Uri(WhatsApp.WhapiApi.Endereco + "messages/document");
                    request.Headers.Add("accept", "application/json");
                    request.Headers.Add("authorization", $"Bearer {apiKey}");

                    var dados = new { To = "55" + Cel, Media = "data:application/zip;name=" + fileInfo.Name + ";base64," + base64, Filename = fileInfo.Name };
                    // This overload sets the header to application/json with charset utf-8.
                    request.Content = new StringContent(JsonConvert.SerializeObject(dados), Encoding.UTF8, "application/json");

                    // When the timeout fires, the cancellation exception is caught by the generic
                    // catch and reported as an unexpected error, not a connection error.
                    using (request)
                    using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(TimeoutSegundos)))
                    using (var response = await client.SendAsync(request, cts.Token))
                    {
                        response.EnsureSuccessStatusCode();

                        string responseContent = await response.Content.ReadAsStringAsync();
                        var watsResult = JsonConvert.DeserializeObject<ResultWatsApp>(responseContent) ?? new();

                        if (!watsResult.Sent)
                        {
                            if (MostrarError)
                                System.Windows.Forms.MessageBox.Show(responseContent, "Erro no envio");
                            return false;
                        }

                    }



                }
                // Reached only when the reply reports Sent.
                return true;
            }
            catch (HttpRequestException ex)
            {
                if (MostrarError)
                    System.Windows.Forms.MessageBox.Show("Erro na requisição: " + ex.Message, "Verifique sua conexão com a internet");
            }
            catch (Exception ex)
            {
                if (MostrarError)
                    System.Windows.Forms.MessageBox.Show("Erro inesperado: " + ex.Message, "Erro");
            }

            return false;
        }

        /// <summary>
        /// Used for every file type, not only PDFs. The whole file is loaded into memory and base64
        /// grows it by a third, so a 3 MB file becomes a 4 MB string inside the JSON.
        /// </summary>
        private static string ConvertPdfToBase64(string pdfPath)
        {

            byte[] pdfBytes = File.ReadAllBytes(pdfPath);
            return Convert.ToBase64String(pdfBytes);
        }

        public static async Task<bool> GetMensagesAsync()
        {

            await Task.CompletedTask;

            return true;
        }
        public static async void GetImageAsync(string link, string id_msg, string id_imagem)
        {
            await Task.CompletedTask;
        }



        /// <summary>
        /// Returns an empty string on success, or a short error text otherwise. Venda picks ApiKey,
        /// otherwise ApiKeyCompra, with no fallback token, and no message box is ever shown.
        /// </summary>
        public static async Task<string> SendMensage(string Msg, string Cel, int Timer, bool Venda)
        {
            Cel = Cel.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
            if (Cel.Length < 10)
                return "Numero errado";
            try
            {
                using HttpRequestMessage request = new();
                request.Method = HttpMethod.Post;
                request.RequestUri = new Uri(WhatsApp.WhapiApi.Endereco + "messages/text");
                request.Headers.Add("accept", "application/json");
                request.Headers.Add("authorization", $"Bearer {(Venda ? BrinoNor.Conf.Config.ConfigWhatsApp.ApiKey : BrinoNor.Conf.Config.ConfigWhatsApp.ApiKeyCompra)}");

                // Timer is passed through unchanged as ViewOnce.
                var dados = new { To = "55" + Cel, ViewOnce = Timer, Body = Msg };
                request.Content = new StringContent(
                    JsonConvert.SerializeObject(dados))
                {
                    Headers =
                    {
                        ContentType = new MediaTypeHeaderValue("application/json")
                    }
                };

                using HttpResponseMessage response = await Http.SendAsync(request);
                response.EnsureSuccessStatusCode();

                string responseContent = await response.Content.ReadAsStringAsync();
                var watsResult = JsonConvert.DeserializeObject<ResultWatsApp>(responseContent) ?? new();

                if (!watsResult.Sent)
                    return "Erro no envio";

                return "";
            }
            catch
            {
                return "Erro na requisição";
            }
        }


    }

    /// <summary>
    /// Only Sent is read; Newtonsoft matches property names case-insensitively, so a JSON "sent"
    /// field fills it.
    /// </summary>
    public class ResultWatsApp
    {

        public bool Sent { get; set; }


    }

    public class ResultWhatsAppMessages
    {

        /// <summary>
        /// Message resolves to System.Windows.Forms.Message through the using alias at the top.
        /// </summary>
        public Message[] Messages { get; set; }
        public int count { get; set; }
        public int total { get; set; }


    }


}
