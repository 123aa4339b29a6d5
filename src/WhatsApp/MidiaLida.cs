using System.Collections.Generic;
namespace BrinoNor.WhatsApp;

/// <summary>Um pedido detectado na midia.</summary>
internal sealed record PedidoLido(string Cliente, string Data, string Oc, List<string> Itens,
    string Campo = "", List<string>? Duvidas = null);

/// <summary>Resultado da leitura de uma midia.</summary>
internal sealed record MidiaLida(bool EhPedido, string Descricao, List<PedidoLido> Pedidos, string Texto = "",
    string NomeSolto = "", ComprovanteLido? Comprovante = null, List<PreferidoLido>? Preferidos = null);
