namespace BrinoNor.Tarefas
{
    /// <summary>
    /// O que a tarefa faz com cada pedido. A ordem importa: a tela marca pelos índices, o executor
    /// roda na ordem dos valores e tarefas.Dados guarda os números.
    /// </summary>
    public enum AcaoTarefa
    {
        GerarNfe, GerarBoleto, ImprimirNfe, ImprimirBoleto, ImprimirPedido,
        EnviarNfe, EnviarBoleto, EnviarPedidoPdf, EnviarPedidoFotos
    }

    /// <summary>O dia dos pedidos, na ordem do combo da tela (e do que o app manda: 0..2).</summary>
    public enum DiaPedido { Hoje, Amanha, Ontem }
}
