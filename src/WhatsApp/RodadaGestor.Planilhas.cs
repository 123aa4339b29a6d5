using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

/// <summary>O ciclo das planilhas da conversa (TimerPlanilha): a fila das planilhas abertas e as conversas entregues à IA.</summary>
internal sealed partial class RodadaGestor
{
    private bool liberando;

    /// <summary>As conversas que esta tela entregou à IA (ExecucaoIA); saem de lá quando a tela fecha.</summary>
    public HashSet<string> LancadosNoCiclo { get; } = new();

    /// <summary>O webhook está ouvindo e avisou há menos de 5 minutos: o aviso dele já leva as mensagens à IA na hora.</summary>
    public bool CentroConfiavel => EstadoWebhook is { Ouvindo: true } w && w.UltimoAviso != default && DateTime.Now - w.UltimoAviso < TimeSpan.FromMinutes(5);

    /// <summary>A última mensagem da conversa já foi entregue à IA pelo aviso do webhook (AgirAgora).</summary>
    public static bool UltimaApareceuParaAgirAgora(Conversas c) => ExecucaoIA.Pegou(c);

    /// <summary>"Em dia" quando nada espera uma planilha fechar; senão quantas operações esperam.</summary>
    public Task<string> TickSheets() => Task.Run(() => PlanilhaFila.Quantidade is var n && n == 0 ? "Em dia" : $"{n} na fila das planilhas");

    /// <summary>Roda uma entrega do ciclo das planilhas; uma falha vai para o diagnóstico.</summary>
    public async Task IniciarTick(Func<Task> acao)
    {
        try { await acao(); }
        catch (Exception ex) { Diagnostico("ERRO no ciclo das planilhas: " + Simplificar(ex)); }
    }

    /// <summary>Grava nas planilhas já fechadas o que ficou guardado na fila (PlanilhaFila) enquanto estavam abertas; uma varredura por vez.</summary>
    public async Task LiberarAcumuladorTravadoPorSheets()
    {
        if (liberando) return;
        liberando = true;
        try { foreach (var aviso in await Task.Run(PlanilhaFila.Processar)) Registrar(aviso); }
        finally { liberando = false; }
    }

    /// <summary>O número deste aparelho (quem a IA é nas conversas).</summary>
    public string ProximoQueSouEu() => host.MeuNumero;

    /// <summary>A última mensagem chegou há menos que a espera de quem ainda está escrevendo (EsperaPausa).</summary>
    public bool PouquissimoTempo(Conversas c) => Agora() - c.UltimaData < Config.EsperaPausa;

    /// <summary>O dia do pedido como vai no nome da planilha ("segunda"...).</summary>
    public string DataDeHojeParaNome(Conversas c) => PedidoServico.NomeDia(PedidoServico.DataDoPedido());
}
