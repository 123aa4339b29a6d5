/*
 * Holds the state of open chat exchanges: an offer waiting for a send or cancel reply, an order
 * that arrived with a past delivery date, a question about which sheet tab to use, and a question
 * to the store with numbered options, plus small result records. The classes have only settable
 * properties, most strings and lists starting empty, so a new instance, or one deserialized with
 * missing fields, still has empty values to work with. The computed flags on the question classes
 * carry Newtonsoft.Json's JsonIgnore, so they are not written out and are derived from Remetente
 * and ViaResp whenever read.
 */
using System.Net.Http;
using System.Text.Json;
namespace BrinoNor.WhatsApp
{
    /// <summary>Oferta que espera "envia" ou "cancela".</summary>
    internal sealed class OfertaPendente
    {
        public int Id { get; set; }
        /// <summary>
        /// Starts as "oferta", so an instance built without setting it is tagged as an offer.
        /// </summary>
        public string Tipo { get; set; } = "oferta";
        public string Chat { get; set; } = "";
        public string Texto { get; set; } = "";
        public string Mensagem { get; set; } = "";
        public List<string> Fotos { get; set; } = new();
        public string Produto { get; set; } = "";
        public List<int> Clientes { get; set; } = new();
        public List<string> Apelidos { get; set; } = new();
        public List<string> Celulares { get; set; } = new();
        public long CriadaEm { get; set; }
    }

    /// <summary>Pedido que chegou com a data de entrega já passada.</summary>
    internal sealed class PedidoForaDoPrazo
    {
        public int Id { get; set; }
        public int Cliente { get; set; }
        public bool Midia { get; set; }
        /// <summary>
        /// Unlike the other lists here, this has no initializer and stays null until assigned, also
        /// after deserialization when the field is absent.
        /// </summary>
        public List<PedidoLido> Pedidos { get; set; }
        public int RemCodigo { get; set; }
        public long PerguntouEm { get; set; }
        public long Msg { get; set; }
        public string Apelido { get; set; } = "";
        public string Chave { get; set; } = "";
        public string Chat { get; set; } = "";
        public string Entrega { get; set; } = "";
        public string Texto { get; set; } = "";
        public string Tipo { get; set; } = "";
        public string Data { get; set; } = "";
        public List<string[]> Ajustes { get; set; } = new();
        public List<string> Linhas { get; set; } = new();
        public string Oc { get; set; } = "";
        public string Origem { get; set; } = "";
        public string RemApelido { get; set; } = "";
    }

    /// <summary>Pergunta feita no chat sobre qual aba usar.</summary>
    internal sealed class PerguntaAba
    {
        public int Remetente { get; set; }
        public string MsgId { get; set; } = "";
        public string Chat { get; set; } = "";
        public string Quem { get; set; } = "";
        public string Arquivo { get; set; } = "";
        public List<string> Abas { get; set; } = new();
        public List<int> Linhas { get; set; } = new();
        public List<string> Escolha { get; set; } = new();
        public string Legenda { get; set; } = "";
        public long PerguntouEm { get; set; }
        public int Confusas { get; set; }
        public long EscolhaTs { get; set; }
        /// <summary>true quando a aba veio do responsável</summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool DoResponsavel => Remetente == 0;
        /// <summary>
        /// Set when the question goes through the responsible even though another sender started
        /// it.
        /// </summary>
        public bool ViaResp { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public bool PerguntaAoResp => Remetente == 0 || ViaResp;
    }

    /// <summary>Uma das opções numeradas oferecidas numa pergunta.</summary>
    internal sealed class OpcaoLoja
    {
        public int Codigo { get; set; }
        public string Apelido { get; set; } = "";
    }

    /// <summary>Pergunta aberta à loja sobre um pedido, com opções numeradas.</summary>
    internal sealed class DuvidaLoja
    {
        public string Chat { get; set; } = "";
        public string Quem { get; set; } = "";
        public string Origem { get; set; } = "";
        public string Nome { get; set; } = "";
        public string Entrega { get; set; } = "";
        public string Oc { get; set; } = "";
        public List<string> Linhas { get; set; } = new();
        /// <summary>
        /// The numbered options offered in the question, each pairing a client code with its
        /// Apelido.
        /// </summary>
        public List<OpcaoLoja> Opcoes { get; set; } = new();
        public int Remetente { get; set; }
        public long PerguntouEm { get; set; }
        public int Confusas { get; set; }
        public long OrigemTs { get; set; }
        public bool Soma { get; set; }
        /// <summary>
        /// Nullable, unlike the other reference properties, so a question can exist without order
        /// options attached.
        /// </summary>
        public OpcoesPedido? Mod { get; set; }
        public bool ViaResp { get; set; }
        /// <summary>
        /// Same rules as in PerguntaAba: Remetente 0 means the responsible, and ViaResp also makes
        /// PerguntaAoResp true; neither flag is serialized.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool DoResponsavel => Remetente == 0;
        [Newtonsoft.Json.JsonIgnore]
        public bool PerguntaAoResp => Remetente == 0 || ViaResp;
    }

    /// <summary>Lançamento de um cliente.</summary>
    internal sealed record LancamentoInfo(int Cliente, string Numero, string Destino, int Venda, string Caminho, string Aba);

    /// <summary>Resultado de uma reimportação.</summary>
    internal sealed record Reimportacao(bool Ok, string Erro, int Apagadas, int Puxadas, HashSet<string> Ids, string Aviso = "", long MaisAntiga = 0);

    /// <summary>Cliente de uma rodada.</summary>
    internal sealed record ClienteRodada(int Codigo, string Apelido, string Cel, List<string> Chaves, string Telefone,
        int NoDia, int Compras90);
}
