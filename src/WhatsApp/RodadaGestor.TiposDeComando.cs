using BrinoNor.Promoçao;
using BrinoNor.Tarefas;
using Google.GenAI;
using Google.GenAI.Types;
using Microsoft.CSharp.RuntimeBinder;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;
using System.Linq.Expressions;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Versioning;
using System.Text.Json;
using System.Windows.Forms;
using static System.Net.WebRequestMethods;
using File = System.IO.File;

namespace BrinoNor.WhatsApp
{
    internal sealed partial class RodadaGestor
    {
        #region Pedido de lista do catálogo

        // Pedido de lista: Pendentes, o intervalo De/Ate e a descrição.
        private sealed partial record PedidoDeLista
        {
            public bool SoTexto { get; init; }
        }

        // Nota do cliente pros pedidos de lista: data, código, loja e o que resta (valor − pago).
        // Quitada conta como 0.
        private sealed record NotaDaLista(int Codigo, DateTime Data, int Cliente, string Loja,
                                          decimal Valor, decimal Pago, bool Quitado)
        {
            /// <summary>
            /// Quitado forces zero even when Valor exceeds Pago, and overpayment is clamped to zero
            /// rather than going negative. For example, Valor 100 and Pago 40 give 60, while Valor
            /// 100 and Pago 120 give 0.
            /// </summary>
            public decimal Resta => Quitado ? 0m : Math.Max(0m, Valor - Pago);
        }
        #endregion
        #region Promoção que a loja agendou

        // Pendente: promoção que a loja agendou. Gravar devolve a situação.
        private sealed class PromoPendente
        {
            public string Resumo = "";
            public string OQue = "";
            /// <summary>
            /// Until it is replaced, Gravar records nothing and returns an empty status.
            /// </summary>
            public Func<string> Gravar = () => "";
            /// <summary>
            /// Em takes the local clock time when the object is created.
            /// </summary>
            public DateTime Em = DateTime.Now;
        }
        #endregion
        #region Quando a promoção vale

        // Quando a promoção vale: dias da semana ou data fixa (De/Ate).
        private sealed record QuandoP(string Dias, DateTime De, DateTime Ate, bool Citou, string Erro)
        {
            /// <summary>
            /// An empty Dias means a fixed date range. Dias must not be null.
            /// </summary>
            public bool Semanal => Dias.Length > 0;
            /// <summary>
            /// Each entry of Dias must match an entry of SiglasDia exactly, with no trimming, or
            /// IndexOf returns -1 and the lookup throws. The single-day form applies only when De
            /// and Ate are equal including the time of day.
            /// </summary>
            public string Texto => Semanal
                ? "toda " + string.Join(", ", Dias.Split(',').Select(s => NomesDiaPromo[Array.IndexOf(SiglasDia, s)]))
                : De == Ate ? De.ToString("dddd, dd/MM", Tela.PtBr) : $"de {De:dd/MM} a {Ate:dd/MM/yyyy}";
        }
        #endregion
        #region Promoções (botão na barra)

        private sealed record LinhaPromo(int Id, int IdCliente, string Dias, DateTime Inicio, DateTime Final,
                                         JsonPromocao Json)
        {
            public bool Semanal => Dias.Length > 0;
            /// <summary>
            /// This shows the raw day codes, not the names used by QuandoP.Texto. Equal Inicio and
            /// Final, compared including the time, print a single date.
            /// </summary>
            public string Quando => Semanal ? Dias.Replace(",", ", ")
                : Inicio == Final ? Inicio.ToString("dd/MM") : $"{Inicio:dd/MM} a {Final:dd/MM}";
        }
        #endregion
        #region Cancelar pedido / nota por resposta (botões na barra)

        // Saída do Gemini para o comando do vendedor.
        private sealed record ComandoResp(string Tipo, string Cliente, List<(string Codigo, string Quantidade)> Produtos,
                                          string Nota, string Pedido, string Data, JObject? Consulta = null,
                                          string Completa = "");
        #endregion

        #region Recebimento
        #endregion
    }
}
