/*
 * Builds a borderless modal dialog that shows, for one ParDoDia, the sale and purchase totals side
 * by side with their balance, and reports which of three outcomes the operator picked. Abrir is
 * the entry point: it constructs the form, shows it through Sombra, and returns the resultado
 * field, which starts as Cancelou and is changed only by the button handlers. The constructor
 * computes the totals once, then lays the labels out top to bottom by passing a running y through
 * Bloco and Linha. After that it adds the buttons and applies DPI scaling and dialog styling.
 */
using System.Drawing;
using System.Windows.Forms;

using BrinoNor.Conf;
using BrinoNor.Impressao;

namespace BrinoNor.Acertos;

/// <summary>
/// Acerto de venda COM REFLEXO na compra do MESMO dia: mostra os números dos
/// dois <b>lados</b> (venda e compra) e o saldo, e deixa o operador acertar os
/// dois pedidos de uma vez ou apenas este pedido, deixando o outro para depois.
/// </summary>
internal sealed class AcertoDuplo : Form {
  internal enum Resultado {
    /// <summary>O operador fechou sem decidir nada.</summary>
    Cancelou,
    /// <summary>
    /// Set only after par.Acertar() reports success; SoEstePedido, by contrast, settles nothing
    /// here.
    /// </summary>
    Acertou,
    SoEstePedido,
  }

  private readonly ParDoDia par;
  /// <summary>
  /// Defaults to Cancelou, so closing through CANCELAR or by any other path that skips a handler
  /// returns cancellation.
  /// </summary>
  private Resultado resultado = Resultado.Cancelou;

  public static Resultado Abrir(Control? dono, ParDoDia par) {
    using var dlg = new AcertoDuplo(par);
    Sombra.ShowDialogComSombra(dlg, dono);
    return dlg.resultado;
  }

  private AcertoDuplo(ParDoDia par) {
    this.par = par;
    FormBorderStyle = FormBorderStyle.None;
    StartPosition = FormStartPosition.CenterParent;
    ShowInTaskbar = MaximizeBox = MinimizeBox = false;
    ClientSize = new Size(640, 600);
    Font = new Font("Segoe UI", 10F);

    var vendas = par.TotalVendas();
    var compras = par.TotalCompras();
    var saldo = ParDoDia.Saldo(vendas, compras);
    // When neither side has anything pending, "ACERTAR OS DOIS" is disabled and the notice says
    // both sides are already paid.
    var semPendencia = vendas.Pendente == 0 && compras.Pendente == 0;

    var painel = new Panel {
      BackColor = Tela.FundoPainel,
      Location = new Point(2, 2),
      Size = new Size(636, 596),
    };
    var titulo = Texto("ACERTAR VENDA + COMPRA", new(18, 14), 13F, true, Color.White);
    var nome = Texto(par.Nome + "   •   " + par.Data.ToString("dd/MM/yyyy"),
                     new(18, 48), 11F, true, Tela.ValorAzul);

    // Each Bloco advances y by 130: 28 for its heading, 24 for each of three plain rows and 30 for
    // the highlighted row. So the sale block runs from 92 to 222, the compra block starts at 230
    // and ends at 360, and the separator sits at 364.
    int y = 92;
    // "pedido" gets an "s" only when there is more than one order, and the order list is joined
    // with commas.
    Bloco(painel, ref y, $"VENDA  •  ele deve a você   (pedido{(par.Vendas.Count > 1 ? "s" : "")} {string.Join(", ", par.Vendas)})",
          vendas, Tela.ValorVerde);
    y += 8;
    Bloco(painel, ref y, $"COMPRA  •  você deve a ele   (pedido{(par.Compras.Count > 1 ? "s" : "")} {string.Join(", ", par.Compras)})",
          compras, Tela.ValorLaranja);

    var sep = new Label {
      BackColor = Tela.Borda,
      Location = new Point(18, y + 4),
      Size = new Size(600, 1),
    };
    var rotuloSaldo = Texto(PedidoDetalhado.RotuloSaldo(saldo), new(18, y + 18),
                            12F, true, Color.White);
    // Shows the absolute value, so the direction comes from the color and from RotuloSaldo's
    // label. For example, a saldo of -150 shows "R$ " plus Moeda(150) in orange, a positive saldo
    // is green, and zero is white.
    var saldoValor = Texto("R$ " + Tela.Moeda(Math.Abs(saldo)), new(18, y + 46), 24F, true,
                           saldo == 0 ? Tela.ValorBranco
                                      : saldo > 0 ? Tela.ValorVerde : Tela.ValorLaranja);
    var aviso = Texto(semPendencia
                        ? "Não há nada pendente neste dia: os pedidos dos dois lados já estão pagos."
                        : "Ao acertar, os pedidos de venda e de compra deste dia ficam como PAGOS "
                          + "(o saldo é o que realmente muda de mãos).",
                      new(18, y + 96), 9.5F, false, Tela.TextoSuave);
    aviso.AutoSize = false;
    aviso.Size = new Size(600, 40);

    var btAcertarTudo = Botao("ACERTAR OS DOIS", new Point(18, 524), new Size(230, 52), Tela.Verde);
    var btSoEste = Botao("SÓ ESTE PEDIDO", new Point(260, 524), new Size(200, 52), Tela.BotaoNeutro);
    var btFechar = Botao("CANCELAR", new Point(472, 524), new Size(146, 52), Tela.BotaoNeutro);
    btAcertarTudo.Enabled = !semPendencia;

    btAcertarTudo.Click += (_, _) => {
      // If Acertar returns false, the dialog stays open and resultado keeps its previous value.
      if (!this.par.Acertar()) return;
      this.resultado = Resultado.Acertou;
      Close();
    };
    btSoEste.Click += (_, _) => { this.resultado = Resultado.SoEstePedido; Close(); };
    btFechar.Click += (_, _) => Close();

    painel.Controls.AddRange(new Control[] {
      titulo, nome, sep, rotuloSaldo, saldoValor, aviso, btAcertarTudo, btSoEste, btFechar,
    });
    Controls.Add(painel);
    Tela.EscalarPorDpi(this);

    Tela.EstilizarDialogo(this, btAcertarTudo, btFechar);
  }

  /// <summary>
  /// Adds a heading, then four value rows in a fixed order. Only the last row, the pending amount,
  /// uses the side's own color and the highlighted style.
  /// </summary>
  private static void Bloco(Panel painel, ref int y, string titulo, ParDoDia.Valores v,
                            Color corPendente) {
    painel.Controls.Add(Texto(titulo, new Point(18, y), 10F, true, Color.Gainsboro));
    y += 28;
    Linha(painel, ref y, "Total", v.Bruto, Color.White);
    Linha(painel, ref y, "Desconto", v.Desconto, Color.White);
    Linha(painel, ref y, "Já pago", v.Pago, Color.White);
    Linha(painel, ref y, "FALTA PAGAR", v.Pendente, corPendente, destaque: true);
  }

  private static void Linha(Panel painel, ref int y, string rotulo, decimal valor, Color cor,
                            bool destaque = false) {
    // A highlighted row uses 11.5 pt bold instead of 10 pt regular, and its label is drawn white
    // instead of the soft text color.
    var fonte = new Font("Segoe UI", destaque ? 11.5F : 10F,
                         destaque ? FontStyle.Bold : FontStyle.Regular);
    painel.Controls.Add(new Label {
      Text = rotulo, Font = fonte,
      ForeColor = destaque ? Color.White : Tela.TextoSuave,
      BackColor = Color.Transparent,
      Location = new Point(34, y), Size = new Size(260, 24),
    });
    painel.Controls.Add(new Label {
      Text = "R$ " + Tela.Moeda(valor), Font = fonte, ForeColor = cor,
      BackColor = Color.Transparent, TextAlign = ContentAlignment.MiddleRight,
      Location = new Point(300, y), Size = new Size(300, 24),
    });
    // The highlighted row is taller, so it takes 30 pixels of height instead of 24.
    y += destaque ? 30 : 24;
  }

  private static Label Texto(string texto, Point local, float tamanho, bool negrito,
                             Color cor) => new() {
    Text = texto, Location = local,
    Font = new Font("Segoe UI", tamanho, negrito ? FontStyle.Bold : FontStyle.Regular),
    ForeColor = cor, AutoSize = true, BackColor = Color.Transparent,
  };

  private static Button Botao(string texto, Point local, Size tamanho, Color cor) {
    var b = new Button {
      Text = texto, Location = local, Size = tamanho,
      Font = new Font("Segoe UI", 10F, FontStyle.Bold),
    };
    Tela.EstilizarBotao(b, cor);
    return b;
  }
}
