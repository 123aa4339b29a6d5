namespace BrinoNor.WhatsApp;

/// <summary>O que um pedido quer pedir, lido do que o cliente escreveu no WhatsApp.</summary>
internal sealed class OpcoesPedido
{
    /// <summary>Venda de mercadoria.</summary>
    public bool Venda { get; set; }

    /// <summary>Devolução em PDF.</summary>
    public bool Pdf { get; set; }

    /// <summary>Devolução em foto.</summary>
    public bool Foto { get; set; }

    /// <summary>Pedido novo que SOMA ao que já foi pedido.</summary>
    public bool Acrescentar { get; set; }

    /// <summary>O cliente quer só os itens que escreveu agora.</summary>
    public bool SoEsses { get; set; }

    /// <summary>Troca de um produto por outro.</summary>
    public bool Substituir { get; set; }

    /// <summary>Nenhum pedido reconhecido.</summary>
    public bool Nenhuma => !Venda && !Devolver && !Acrescentar && !Substituir;
    /// <summary>
    /// Both PDF and photo count as a return, so either one alone keeps Nenhuma false.
    /// </summary>
    public bool Devolver => Pdf || Foto;
}
