using BrinoNor.FenbeRo;
using Newtonsoft.Json;

namespace BrinoNor.WhatsApp;

internal sealed partial class RodadaGestor
{
    private readonly IRodadaHost host;
    private readonly string conta;

    public RodadaConfig Config { get; private set; } = new();
    public RodadaDia Dia { get; private set; } = new();
    public List<ClienteRodada> Clientes { get; private set; } = new();
    public List<ClienteRodada> SemWhatsApp { get; private set; } = new();
    private readonly object travaConfig = new();

    private readonly HashSet<string> textosNaoComando = new();
    private readonly HashSet<string> audiosResp = new();
    private readonly Dictionary<int, Mensagens> ultimas = new();
    private HashSet<int> comVenda = new();
    private readonly Dictionary<string, DateTime> pinLiberadoAte = new();
    private readonly Dictionary<string, (string Digitos, string Nome, DateTime Criada)> pinPendente = new();
    private readonly Dictionary<string, int> pinErros = new();
    private readonly Dictionary<string, DateTime> chatBloqueadoAte = new();
    private readonly Dictionary<string, DateTime> avisouBloqueio = new();
    private DateTime ultimoBatimento = DateTime.MinValue;
    private readonly Dictionary<string, TarefasPendentes> tarefasPendentes = new();

    public bool MostrarTodos { get; set; }

    public void DefinirAgente(bool ligado)
    {
        Config.AgenteAuto = ligado;
        // Turning the automatic agent on forces the Responsável-only mode off, so only one
        // answering mode is active at a time; turning it off leaves the other mode as it was.
        if (ligado) Config.SoResponsaveis = false;      // um modo de cada vez (o do responsável também usa a IA)
        SalvarConfig();
        AgenteMudou?.Invoke();
    }

    /// <summary>Responder só os chats que têm regra na aba Responsáveis.</summary>
    public void DefinirSoResponsaveis(bool ligado)
    {
        Config.SoResponsaveis = ligado;
        // Mirror of DefinirAgente: switching on the Responsável-only mode turns the automatic
        // agent off. Both events fire, because the agent state and the AI state can both have
        // changed.
        if (ligado) Config.AgenteAuto = false;
        SalvarConfig();
        AgenteMudou?.Invoke();
        IaMudou?.Invoke();
    }

    public event Action? AgenteMudou;

    /// <summary>Depois de ligar/desligar o Google ou o modo da IA: diz no diagnóstico o que acontece agora.</summary>
    public void AvisarMudanca()
    {
        // Only one status line is written, the first reason in order: Google reading off, then the
        // automatic agent off. When both are on, nothing is written, but the events still fire.
        if (!Config.IaTexto) Estado("IA parada: \"Ler as respostas com o Google\" está desligado nos ajustes", 2);
        else if (!Config.AgenteAuto) Estado("IA só observando (IA auto desligada)", 2);
        AgenteMudou?.Invoke();
        IaMudou?.Invoke();
    }

    /// <summary>Mensagem de diagnóstico vinda de fora (o assistente de voz avisa "não preenchi os dados de entrega").</summary>
    public void InformarIa(string texto, int cor) => Estado(texto, cor);
    /// <summary>A etapa atual (ex.: "lendo pedido de São Paulo"). Campo simples: o último write "ganha".</summary>
    internal volatile string EtapaIa = "";

    private DateTime todosClientesEm = DateTime.MinValue;

    /// <summary>Só mensagens NOVAS a partir de quando o programa liga (com 2 min de folga) — nem o backlog do aparelho conta.</summary>
    private long baseVisto = Agora() - 120;
    /// <summary>Base dos chats SEM regra (Todos clientes): só hoje. O textão do histórico vira contexto da sugestão — sem isto a IA falava "vi seus pedidos de segunda-feira".</summary>
    private readonly long baseVistoClientes = Math.Max(Agora() - 14400, new DateTimeOffset(DateTime.Today).ToUnixTimeSeconds());
    private readonly HashSet<string> comprovantesEncaminhados = new();
    private readonly HashSet<string> avisados = new();
    private readonly Dictionary<string, (int Contagem, DateTime Quando)> tentativas = new();

    private DateTime pausaIaAte = DateTime.MinValue;
    private string motivoPausa = "";
    public string IaEstado { get; private set; } = "IA: esperando a primeira verificação";
    public DateTime IaUltimoCiclo { get; private set; } = DateTime.MinValue;

    #region Diagnóstico

    private readonly List<string> diag = new();
    private readonly object travaDiag = new();

    #endregion

    #region Dúvidas respondidas à mão

    private readonly List<(DateTime Quando, string Texto)> duvidasGuardadas = new();
    private readonly object travaDuvidas = new();
    /// <summary>Dúvidas (pedido+texto) já mandadas como item separado pela própria IA — a dupla chamada não manda duas vezes.</summary>
    private readonly HashSet<string> duvidasItemFeitas = new();

    #endregion

    /// <summary>"Chave" das somas já mandadas (pedido+mês): num ciclo só a MAIS RECENTE de cada um é mandada (ver IaSomas.cs).</summary>
    private readonly Dictionary<string, DateTime> somasRecentes = new();
    /// <summary>Consulta de preço/alteração pela conversa do Responsável esperando o cliente mandar o nome. Chave = telefone do Responsável.</summary>
    private readonly Dictionary<string, EsperaChat> esperas = new();
    private readonly Dictionary<string, GastoPendente> gastoPendente = new();
    private readonly HashSet<string> midiasForaDoTexto = new();
    /// <summary>Nome que o sistema mandou EDITAR (sobre o cadastrado), depois de responder o cliente sobre aquilo. Chave NormalizarNome(nome), depois de SemCodigo.</summary>
    private readonly Dictionary<string, (string Codigo, long Quando)> nomesSoltos = new();
    private readonly Dictionary<string, MidiaLida> midiasLidas = new();

    /// <summary>Telefones (SoDigitos) dos chats que recebem notas em arquivo — as do modo Responsável ou pedidas por Foto/Lote/Individual na conversa.</summary>
    private readonly Dictionary<string, long> notasMandadas = new();
    private readonly Dictionary<string, (TipoNota Tipo, long Quando)> ultimaNotaPedida = new();
    private readonly Dictionary<string, string> legendasResp = new();
    private List<string> ultimasFalhasResp = new();

    private readonly Dictionary<string, List<string>> abasDaMidia = new();
    /// <summary>Textos que o PRÓPRIO programa mandou (resposta da IA, "Quer encaminhar?", resumo...): nada disso é sugestão nova.</summary>
    private readonly HashSet<string> textosDoPrograma = new();
    /// <summary>
    /// Queue kept next to the set so the program's own texts can be dropped in the order they came
    /// in.
    /// </summary>
    private readonly Queue<string> ordemTextosDoPrograma = new();
    /// <summary>Item que faltou no produto: a IA confirma buscando equivalência e, se for online, lança o pedido sozinha.</summary>
    private readonly Dictionary<string, PromoPendente> promoPendente = new();

    public RodadaGestor(IRodadaHost host, string conta)
    {
        this.host = host;
        this.conta = conta;
        // Settings load before the day file, diagnostics and questions. LerConfig also sets the
        // static PedidoServico and Orientacao modes, so those are fixed once the constructor
        // returns.
        LerConfig();
        LerDia();
        CarregarDiag();
        CarregarDuvidas();
    }

    #region Config/Dia

    private string Pasta => CacheWhatsApp.PastaConta(conta);
    private string ArqConfig => Path.Combine(Pasta, "rodada_config.json");
    private string ArqDia(DateTime d) => Path.Combine(Pasta, $"rodada_{d:yyyyMMdd}.json");

    private void LerConfig()
    {
        // The main file is tried first and the .bak copy second. The first file that parses to a
        // non-null object wins. A missing file, a null result or an exception moves on to the next
        // file.
        foreach (string arq in new[] { ArqConfig, ArqConfig + ".bak" })
        {
            try
            {
                if (!File.Exists(arq)) continue;
                var c = JsonConvert.DeserializeObject<RodadaConfig>(File.ReadAllText(arq));
                if (c == null) continue;
                Config = c;
                // A message is written only when the backup was used; the reason the main file
                // failed was already logged in the catch.
                if (arq != ArqConfig) Diagnostico($"O arquivo das configurações estava estragado: usei a cópia anterior ({Path.GetFileName(arq)}).");
                PedidoServico.ModoVenda = Config.LancarComoVenda;
                PedidoServico.ModoPrograma = Config.LancarNaPlanilhaDoPrograma;
                PedidoServico.AbaPorRota = Config.AbaPorRota;
                // PintarAoLancar is clamped to 0..3 before the cast, so a bad stored value still
                // maps to a defined paint mode. ColunasPintadas is at least 1.
                Orientacao.Pintar = (Orientacao.ModoPintar)Math.Clamp(Config.PintarAoLancar, 0, 3);
                Orientacao.ColunasPintadas = Math.Max(1, Config.PintarColunas);
                return;
            }
            catch (Exception ex) { Diagnostico("Não consegui ler " + Path.GetFileName(arq) + ": " + ex.Message); }
        }
        // Neither file was usable, so defaults are used. The static modes are set again from the
        // defaults so they never keep values from before.
        Config = new RodadaConfig();
        PedidoServico.ModoVenda = Config.LancarComoVenda;
        PedidoServico.ModoPrograma = Config.LancarNaPlanilhaDoPrograma;
        PedidoServico.AbaPorRota = Config.AbaPorRota;
        Orientacao.Pintar = (Orientacao.ModoPintar)Math.Clamp(Config.PintarAoLancar, 0, 3);
        Orientacao.ColunasPintadas = Math.Max(1, Config.PintarColunas);
    }

    #endregion
}
