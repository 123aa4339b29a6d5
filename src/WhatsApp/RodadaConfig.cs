using System.Text.Json;

namespace BrinoNor.WhatsApp;

/// <summary>
/// O que o robo faz, e a que hora, em cada dia da semana.
/// </summary>
internal sealed class RodadaConfig
{
    public bool Auto { get; set; }
    public bool SoResponsaveis { get; set; }
    /// <summary>
    /// This is calculated from other settings, so Newtonsoft.Json neither writes nor reads it.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public bool AtendeResponsaveis => AgenteAuto || SoResponsaveis;

    /// <summary>
    /// O horario marcado pro dia, cheio: ativo, hora de pedir, hora de cobrar, limite. Num dia sem horario
    /// proprio vale o padrao.
    /// </summary>
    public (bool Ativo, string Pedir, string Cobrar, string Limite) HorarioDe(DayOfWeek dia)
    {
        // The key is (int)DayOfWeek, so Sunday is 0. A missing day leaves h null, which means
        // active and all default times.
        Horarios.TryGetValue((int)dia, out var h);
        // Each field falls back to the general time on its own. A day can override only the limit
        // and keep the default ask and chase times.
        return (h?.Ativo ?? true, Cbk(h?.Pedir, HoraPedir), Cbk(h?.Cobrar, HoraCobrar), Cbk(h?.Limite, HoraLimite));
    }

    /// <summary>O horario limite no dia pedido.</summary>
    public string LimiteDe(DayOfWeek dia) => HorarioDe(dia).Limite;

    /// <summary>
    /// Read again on every access, so it follows the local date and changes at midnight.
    /// </summary>
    public string LimiteHoje => LimiteDe(DateTime.Today.DayOfWeek);

    public bool LimparNoPrazo { get; set; }
    public bool ModoTeste { get; set; }

    public bool SoObservar { get; set; }
    public bool AvisarSemPedido { get; set; }
    public bool LancarComoVenda { get; set; }

    public bool LancarNaPlanilhaDoPrograma { get; set; }

    public bool AbaPorRota { get; set; }

    public int PintarAoLancar { get; set; }

    public bool WebhookLigado { get; set; }
    public bool CotacaoLigada { get; set; }
    public long CotacaoLigadaEm { get; set; }

    public string MsgPedir { get; set; } = "{saudacao}! Pode me mandar o pedido de hoje? Preciso receber até às {prazo} 😊";
    public string MsgCobrar { get; set; } = "{saudacao}! Ainda não recebi o seu pedido. Pode me mandar até às {prazo}? Se não precisar hoje, é só me avisar 🙏";
    public string MsgAgradecer { get; set; } = "Obrigado! Pedido anotado ✅";
    public string MsgSaudacao { get; set; } = "{saudacao}! Em que posso ajudar? Se for o pedido, é só mandar por aqui 😊";

    public bool AgradecerAuto { get; set; } = true;

    public string HoraPedir { get; set; } = "12:00";
    public string HoraCobrar { get; set; } = "13:30";

    /// <summary>
    /// Keyed by int like Horarios. What the list values stand for is set by the code that fills it.
    /// </summary>
    public Dictionary<int, List<int>> Repetem { get; set; } = new();

    public string HoraLimite { get; set; } = "14:00";

    /// <summary>
    /// Os horarios proprios de cada dia da semana. Um dia sem horario proprio usa o padrao.
    /// </summary>
    public Dictionary<int, HorarioDia> Horarios { get; set; } = new();

    public Dictionary<int, List<int>> Marcados { get; set; } = new();

    public bool IaTexto { get; set; } = true;
    public bool IaMidia { get; set; } = true;
    public string NumeroResponsavel { get; set; } = "";

    public string ComprovantesPara { get; set; } = "";

    public string OutrosResponsaveis { get; set; } = "";

    public bool ConfirmarForaDoPrazo { get; set; } = true;

    public bool AgenteAuto { get; set; } = true;

    public List<PessoaResponsavel> Pessoas { get; set; } = new();

    public bool AvisarFornecedores { get; set; } = true;
    public int PintarColunas { get; set; } = 2;
    public int WebhookPorta { get; set; } = 8787;
    public string WebhookSegredo { get; set; } = "";
    public string WebhookEndereco { get; set; } = "";

    public string PinHash { get; set; } = "";
    public string PinSal { get; set; } = "";
    public int PinMinutos { get; set; } = 10;

    public string SenhaRoboHash { get; set; } = "";
    public string SenhaRoboSal { get; set; } = "";

    public bool AvisarAlteracoes { get; set; } = true;

    public int EsperaPausa { get; set; } = 40;

    public bool PerguntarLoja { get; set; } = true;

    public bool CadastrarNaPlanilha { get; set; } = true;

    public bool PedidosDoResponsavel { get; set; } = true;

    public bool PerguntarAbas { get; set; } = true;

    public List<int> CotacaoFornecedores { get; set; } = new();

    public string MsgPedirTabela { get; set; } = "{saudacao}, {nome}! Pode me mandar a sua tabela de preços de hoje? Obrigado 😊";

    /// <summary>
    /// A blank value falls back to the default, and a filled one is trimmed. For example (" ",
    /// "14:00") gives "14:00" and (" 13:00 ", "14:00") gives "13:00".
    /// </summary>
    internal static string Cbk(string? a, string b) => string.IsNullOrWhiteSpace(a) ? b : a.Trim();

    /// <summary>O ciclo das planilhas (TimerPlanilha da conversa) acompanha as conversas do WhatsApp.</summary>
    public bool WhatsLigado { get; set; } = true;
}

/// <summary>
/// O que o robo ja cuidou de cada conversa, guardado entre uma leitura e a outra.
/// </summary>
internal sealed class RodadaItem
{
    /// <summary>Quando mandamos a mensagem que pede o pedido, ticks. Zero = ainda nao perguntamos.</summary>
    public long PediuEm { get; set; }
    public long CobrouEm { get; set; }
    public int Cobrancas { get; set; }
    /// <summary>Quando lancamos o ultimo pedido desta conversa, ticks. Zero = ainda nao lancamos.</summary>
    public long LancouEm { get; set; }
    public long AgradeceuEm { get; set; }
    public long RepetiuEm { get; set; }
    public long RespostaTs { get; set; }
    public int VendaCodigo { get; set; }
    public long LimpouEm { get; set; }

    public bool AguardaResponsavel { get; set; }
    public long EscalouEm { get; set; }
    public long RecebiEm { get; set; }
    public string Resposta { get; set; } = "";
    public string Destino { get; set; } = "";
    public string Caminho { get; set; } = "";
    public string Aba { get; set; } = "";
    public string UltimaAcao { get; set; } = "";
    public string ChatId { get; set; } = "";
    public string Nome { get; set; } = "";
    public string Entrega { get; set; } = "";
    public string Oc { get; set; } = "";
    public Dictionary<string, string> Lancados { get; set; } = new();
}

/// <summary>Quem atende quando o robo nao deve.</summary>
internal sealed class PessoaResponsavel
{
    public bool Fornecedores { get; set; }
    public string Nome { get; set; } = "";
    public string Numero { get; set; } = "";
    /// <summary>
    /// True if the person handles at least one kind of task. The defaults make it true, because
    /// only Fornecedores starts off.
    /// </summary>
    public bool Algum => Avisos || Responde || Consultas || Alterar || Pedidos || Ofertas || Fornecedores;
    public bool Avisos { get; set; } = true;
    public bool Responde { get; set; } = true;
    public bool Consultas { get; set; } = true;
    public bool Alterar { get; set; } = true;
    public bool Pedidos { get; set; } = true;
    public bool Ofertas { get; set; } = true;
}

/// <summary>
/// Os horarios marcados pra um dia da semana. Quem tem pedir, cobrar ou limite proprios troca
/// so aquele dia, em vez de valer o do padrao.
/// </summary>
internal sealed class HorarioDia
{
    /// <summary>
    /// An empty time here means the general time from RodadaConfig is used for that field. Ativo
    /// defaults to true so that adding a day does not switch it off.
    /// </summary>
    public bool Ativo { get; set; } = true;
    public string Pedir { get; set; } = "";
    public string Cobrar { get; set; } = "";
    public string Limite { get; set; } = "";
}
