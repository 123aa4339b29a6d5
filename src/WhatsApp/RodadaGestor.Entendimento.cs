using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;
using Newtonsoft.Json.Linq;

namespace BrinoNor.WhatsApp
{
    internal sealed partial class RodadaGestor
    {
        // Kept out of the build, here and below: copies of local functions (AvancarEtapa is Etapa in
        // RodadaGestor.Agente.cs) taking types and a JTxt that exist nowhere in the code; none is called.
#if false
        private void AvancarEtapa(string proxima, ref RodadaGestor.EstadoEtapas estado)
        {
            long agora = Environment.TickCount64;
            // No time is recorded before the first stage starts. After that, each call closes the
            // running stage with the ticks elapsed since its mark, then starts the next stage.
            if (estado.etapaAtual.Length > 0)
            {
                estado.etapas.Add((estado.etapaAtual, agora - estado.marca));
            }
            estado.marca = agora;
            estado.etapaAtual = proxima;
            EtapaIa = proxima;
        }
#endif

        internal static string ListarApelidos(List<ClienteRodada> clientes)
        {
            // At most MaxLinhasNoTexto nicknames are listed, followed by a count of the rest. With
            // a limit of 3 and 5 clients, the output is "a, b, c e mais 2".
            return (string.Join(", ", clientes.Take(MaxLinhasNoTexto).Select((ClienteRodada c) => c.Apelido)) + ((clientes.Count > MaxLinhasNoTexto) ? $" e mais {clientes.Count - MaxLinhasNoTexto}" : ""));
        }

#if false
        private static void IncluirIndice(int indice, ref RodadaGestor.IndicesEscolhidos escolhidos)
        {
            // Negative indices are ignored and duplicates are dropped, so each index appears once,
            // in the order it was first added.
            if (indice >= 0 && !escolhidos.r.Contains(indice))
            {
                escolhidos.r.Add(indice);
            }
        }

        internal static string TextoDoToken(JToken t) => JTxt(t);

        private static void LinhaOk(string texto, ref RodadaGestor.RelatorioTexto relatorio)
        {
            relatorio.sb.AppendLine("✔  " + texto);
        }

        private static void LinhaErro(string texto, ref RodadaGestor.RelatorioTexto relatorio)
        {
            relatorio.sb.AppendLine("✖  " + texto);
        }

        private static void LinhaAviso(string texto, ref RodadaGestor.RelatorioTexto relatorio)
        {
            relatorio.sb.AppendLine("⚠  " + texto);
        }
#endif

        internal static string NumeroEnxuto(string s)
        {
            // Both comma and dot are accepted as the decimal mark. If the text doesn't parse, it
            // is returned unchanged. For example, "2,500" becomes "2.5".
            if (!double.TryParse(s.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double valor))
            {
                return s;
            }
            return valor.ToString("0.###", CultureInfo.InvariantCulture);
        }

        internal static bool QuaseIgual(double valor, double outro)
        {
            // The tolerance is absolute, not relative, so it only suits values of moderate size.
            return Math.Abs(valor - outro) < 1e-06;
        }

        internal static string[] Palavras(string texto)
        {
            // Text is normalized, every run of other characters becomes a space, and empty pieces
            // are dropped. Null text gives an empty array.
            return Regex.Replace(InterpretadorPedido.Norm(texto ?? ""), "[^a-z0-9 ]+", " ").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        }

        private static DateTime? MontarData(Group dia, Group mes, Group ano, ref RodadaGestor.ContextoData contexto)
        {
            int d = int.Parse(dia.Value);
            int m = int.Parse(mes.Value);
            int y = ano.Success ? int.Parse(ano.Value) : contexto.hoje.Year;
            // A two-digit year is read as 20xx, so "24" becomes 2024. The check below runs on this
            // adjusted year.
            if (y < 100)
            {
                y += 2000;
            }
            // An impossible day or month gives null instead of an exception. For example, 31/04 is
            // rejected, and 29/02 passes only in a leap year.
            if (m < 1 || m > 12 || d < 1 || d > DateTime.DaysInMonth(y, m))
            {
                return null;
            }
            DateTime data = new DateTime(y, m, d);
            // A date written without a year is assumed to be in the past: anything more than 15
            // days ahead of today moves back one year. With today 10/01/2025, "20/12" becomes
            // 20/12/2024, while "20/01" stays 20/01/2025.
            if (!ano.Success && data > contexto.hoje.AddDays(15d))
            {
                data = data.AddYears(-1);
            }
            return data;
        }

#if false
        internal static string TextoDoCampo(JToken t) => JTxt(t);
#endif

        private struct ContextoData { public DateTime hoje; }

        private static DateTime? DataCitada(Group dia, Group mes, Group ano, DateTime hoje)
        {
            ContextoData contexto = new() { hoje = hoje };
            return MontarData(dia, mes, ano, ref contexto);
        }

        private sealed record Ajuste(string Acao, string Texto);

        private sealed record Entendimento(string Tipo, List<Ajuste> Ajustes, string Resposta, bool Escalar, string Pergunta, string Data = "", List<PedidoLido> Pedidos = null, bool CancelarTudo = false, List<string> Duvidas = null, string Repetir = "", string RepetidoDe = "", string Recado = "", string Faltou = "", List<JObject> Memorias = null, List<PreferidoLido> Preferidos = null);

        private sealed record Lancamento(bool Entrou, bool Fila, string Motivo, List<string> Descricao, string Caminho, string Aba, CadastroPlano Cadastro = null, List<string> Antes = null, List<string> Depois = null, string Resto = "");

        private sealed partial record ItemMsg
        {
            private readonly string _produto;
            private readonly decimal? _quant;
            private readonly decimal? _preco;
            private readonly string _quantTxt;
            private readonly string _precoTxt;

            public ItemMsg(string Produto, decimal? Quant, decimal? Preco, string QuantTxt, string PrecoTxt)
            {
                _produto = Produto;
                _quant = Quant;
                _preco = Preco;
                _quantTxt = QuantTxt;
                _precoTxt = PrecoTxt;
                this.QuantTxt = QuantTxt;
                this.PrecoTxt = PrecoTxt;
            }

            public string Produto
            {
                get { return _produto; }
                init { _produto = value; }
            }

            public decimal? Quant
            {
                get { return _quant; }
                init { _quant = value; }
            }

            public decimal? Preco
            {
                get { return _preco; }
                init { _preco = value; }
            }
        }
    }
}
