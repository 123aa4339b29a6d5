/*
 * Looks up a CNPJ on a web endpoint using an access key kept in Config.OpçaoAcess.ChaveCnpj.
 * Buscar asks for a key through PedirChave when none is stored, and tries once more with a fresh
 * key after a 401 or 403. Obter saves any new key and calls Config.Criptrografar to persist it.
 * Consultar sends the GET and turns any exception into an error text with status 0. Buscar returns
 * success, the response body, and a Portuguese message for the user.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace BrinoNor.Conf {
    internal static class ConsultaCnpj {
        private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(30) };
        internal static string Endereco = "https://api.cnpja.com/office/";
        /// <summary>
        /// Replaceable field that takes the CPF and password. It returns whether the request worked
        /// and the key; an empty key with success means no key is configured on the server.
        /// </summary>
        internal static Func<string, string, Task<(bool, string)>> PedirChave = ServidorCalteNia.PerguntarChaveCnpj;

        public static async Task<(bool Ok, string Corpo, string Erro)> Buscar(string cnpj) {
            var chave = Config.OpçaoAcess.ChaveCnpj;
            // Set when the key was fetched just now. A refusal of that fresh key then skips a
            // second fetch and goes straight to the refused-key message.
            var acabouDePedir = false;

            if (chave.Length == 0) {
                var (okPedido, d) = await Obter();
                chave = d;
                acabouDePedir = true;
                if (chave.Length == 0) return (false, "", okPedido ? "A consulta de CNPJ ainda não está configurada no servidor da CalteNia. Avise o suporte." : "Não consegui buscar a chave da consulta de CNPJ no servidor. Confira a internet e tente de novo.");
            }

            var (status, corpo, erro) = await Consultar(cnpj, chave);

            // A stored key may be stale. On a refusal a new key is fetched once, and the query is
            // repeated only if that key is non-empty and different; otherwise the first status is
            // kept.
            if ((status == 401 || status == 403) && !acabouDePedir) {
                var (_, d) = await Obter();
                if (d.Length > 0 && d != chave) {
                    chave = d;
                    (status, corpo, erro) = await Consultar(cnpj, chave);
                }
            }

            if (status >= 200 && status < 300) return (true, corpo, "");
            // erro is only non-empty when Consultar threw, so the switch below only sees real HTTP
            // codes.
            if (erro.Length > 0) return (false, "", erro);

            var motivo = status switch {
                404 => "CNPJ não encontrado.",
                429 => "Muitas consultas seguidas. Tente de novo daqui a pouco.",
                401 or 403 => "A chave da consulta de CNPJ foi recusada. Avise o suporte.",
                _ => $"A consulta de CNPJ deu erro ({status}). Tente de novo daqui a pouco."
            };
            return (false, "", motivo);
        }

        private static async Task<(bool Ok, string Token)> Obter() {
            var (ok, resposta) = await PedirChave(Config.OpçaoAcess.Cpf, Config.OpçaoAcess.Senha);
            if (ok && resposta.Length > 0 && resposta != Config.OpçaoAcess.ChaveCnpj) {
                Config.OpçaoAcess.ChaveCnpj = resposta;
                Config.Criptrografar();
            }
            return (ok, resposta);
        }

        private static async Task<(int Status, string Corpo, string Erro)> Consultar(string cnpj, string chave) {
            try {
                using var pedido = new HttpRequestMessage(HttpMethod.Get, Endereco + cnpj + "?registrations=BR");
                pedido.Headers.TryAddWithoutValidation("Accept", "application/json");
                pedido.Headers.TryAddWithoutValidation("Authorization", chave);
                using var r = await Http.SendAsync(pedido);
                return ((int)r.StatusCode, await r.Content.ReadAsStringAsync(), "");
            } catch (Exception ex) {
                return (0, "", "Sem resposta da consulta de CNPJ: " + ex.Message);
            }
        }
    }
}
