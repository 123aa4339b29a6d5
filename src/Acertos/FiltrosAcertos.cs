using System.Windows.Forms;

namespace BrinoNor.Acertos;

/// <summary>
/// Os filtros do painel: as caixas de data, código, cliente, rotas e rede, a
/// lista de filtros marcáveis e quem fornece o id do cliente.
/// </summary>
public sealed class FiltrosAcertos {
  public required DateTimePicker DtInicio { get; init; }
  public required DateTimePicker DtFinal { get; init; }
  public required TextBox TxtCodRelatorio { get; init; }
  public required TextBox TxtCliente { get; init; }
  public required ComboBox CbRotas { get; init; }
  public required ComboBox CbRede { get; init; }
  public required CheckedListBox ListaFiltros { get; init; }
  /// <summary>
  /// Supplied as a function so the client id is read when needed rather than fixed at construction.
  /// </summary>
  public required Func<string> IdCliente { get; init; }
}
