using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace BrinoNor.WhatsApp;

/// <summary>
/// Tipos de apoio das rodadas de resposta recebidas pelo WhatsApp.
/// </summary>
internal sealed partial class RodadaGestor
{
    /// <summary>
    /// Um item lido de uma mensagem, com a quantidade e o preco tambem no texto
    /// em que vieram.
    /// </summary>
    private sealed partial record ItemMsg
    {
        public string QuantTxt { get; init; }
        public string PrecoTxt { get; init; }
    }

    /// <summary>
    /// Filtro de uma consulta de pedidos ou compras.
    /// </summary>
    private sealed record FiltroConsulta(bool Compra, DateTime De, DateTime Ate, string Cliente,
        List<string> Produtos, string Situacao, bool Vencidas, string Obs, string Ver, string Rota,
        bool Ultima, string NumeroNfe, bool TemData);

    /// <summary>
    /// Conta quantas voltas uma conversa esta em espera.
    /// </summary>
    private sealed class EsperaChat
    {
        /// <summary>
        /// A new wait starts with no turns counted, no notice given and no last id.
        /// </summary>
        public int Quantas = 0;
        public bool Avisou = false;
        public string UltimaId = "";
        /// <summary>
        /// Both times take the local clock when each EsperaChat is created, not when it is first
        /// used.
        /// </summary>
        public DateTime Mudou = DateTime.Now;
        public DateTime Primeira = DateTime.Now;
    }

    /// <summary>
    /// Um gasto pendente, com o que ainda falta informar e as sugestoes.
    /// </summary>
    private sealed class GastoPendente
    {
        /// <summary>
        /// Decimal keeps money amounts such as 0.10 exact, with no binary rounding.
        /// </summary>
        public decimal Valor;
        /// <summary>
        /// Data stays DateTime.MinValue unless it is assigned.
        /// </summary>
        public DateTime Data;
        public string NomeVeiculo = "";
        public string NomeTipo = "";
        public string NomeLocal = "";
        public bool Pago;
        /// <summary>
        /// Nullable ids keep "not set" apart from an id of 0.
        /// </summary>
        public int? Veiculo;
        public int? Tipo;
        public int? Local;
        public string Falta = "";
        public string SugestaoVeiculo = "";
        public string SugestaoTipo = "";
        public string SugestaoLocal = "";
        /// <summary>
        /// Em takes the local clock when the GastoPendente is created.
        /// </summary>
        public DateTime Em = DateTime.Now;
    }

    /// <summary>Uma resposta falada, com a hora em que foi feita.</summary>
    internal sealed record FalaResp(bool Programa, string Texto, long Ts);

    /// <summary>
    /// Pedido tirado de uma mensagem.
    /// </summary>
    private sealed record Ordem(string Nome, int Cliente, string Apelido, DateTime Entrega,
        List<string> Linhas, string Oc, string Erro, List<OpcaoLoja> Opcoes = null,
        bool SemCliente = false,
        bool DoResponsavel = false,
        OpcoesPedido Mod = null);

    /// <summary>
    /// Desfecho de uma rodada.
    /// </summary>
    private sealed class Desfecho
    {
        public bool Entrou;
        public bool Fila;
        public bool Duplicado;
        public bool PedeSoma;
        public string Motivo = "";
        public List<string> Descricao = new List<string>();
        public string Caminho = "";
        public List<string> Fora = new List<string>();
        /// <summary>
        /// Antes and Depois have no initializer, so they stay null until assigned, unlike Descricao
        /// and Fora, which start as empty lists.
        /// </summary>
        public List<string> Antes;
        public List<string> Depois;
        /// <summary>
        /// Init-only, so O can only be set in the object initializer that creates the Desfecho.
        /// </summary>
        public Ordem? O { get; init; }
        public string Vendas = "";
        public string Resto = "";
        public int CodVenda;
        public bool Aumento = false;
    }

    /// <summary>
    /// Pedido de uma lista, com o periodo e a descricao pedidos.
    /// </summary>
    private sealed partial record PedidoDeLista(bool Pendentes, DateTime? De, DateTime? Ate, string Descricao,
        bool SoTexto);
}
