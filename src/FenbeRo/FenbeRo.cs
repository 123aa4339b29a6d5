using System;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace BrinoNor.FenbeRo
{
    /// <summary>Um produto como aparece na planilha de pedidos (linha 9+, coluna A), sem histórico.
    /// Usado como catálogo do produto Branolio (busca e cadastro). O código é o código Branolio de 4 dígitos.</summary>
    public sealed class ProdutoInfo
    {
        public int Codigo;
        public string Nome = "";
        public string Unidade = "";
        public int Mult = 1;
        /// <summary>
        /// The Caixa value is copied into LinhaPedido.Caixa, which is what ConverteCaixa tests
        /// there.
        /// </summary>
        public int Caixa = 1;   // proporção caixa→unidade (ex.: caixa com 12)
        public override string ToString() => Nome;   // aparece como linha de busca
    }

    public sealed class HistProduto
    {
        public int IdProd;
        public double? SemanaPassada;        // venda do mesmo dia, 1 semana antes (melhor referência p/ pizzaria)
        public double? MedianaMesmoDia;      // mediana da venda deste produto neste mesmo dia da semana (ex.: todas as segundas)
        public int VezesMesmoDia;
        public double? MedianaGeral;
        public DateTime? UltimaData;
        public double? UltimaQtd;
        public int Vezes;                    // em quantos pedidos esse produto aparece (peso do histórico; junta planilha + PedidosCopiados)
        public Dictionary<DateTime, double> PorDia = new Dictionary<DateTime, double>();
        /// <summary>
        /// The last-week value wins over the same-weekday median, which wins over the overall
        /// median. The result is null when none of them exist.
        /// </summary>
        public double? Referencia => SemanaPassada ?? MedianaMesmoDia ?? MedianaGeral;   // o que realmente comparamos
    }

    public sealed class LinhaPedido
    {
        public bool Incluir = true;
        public string Nome = "";
        public string Original = "";
        public int? Codigo;
        public bool NaoEncontrado, Ambiguo;
        public double Qtd = 1;        // como o cliente pediu (na unidade de caixa, se caixa)
        public double Fator = 1;      // unidade da venda por unidade do cliente (pode ser ajustado manualmente)
        public bool UnidadeExplicita; // o pedido já trazia unidade/caixa textual (ex.: "(9,5cx)") — prevalece sobre o aprendido
        public bool FatorAprendido;      // fator veio do cruzamento com os pedidos antigos (não é chute)
        public bool FatorMudouManual;    // o operador ajustou o fator manualmente (venda fora do padrão) — preservado entre rebuscas
        public bool SemColuna;           // produto do pedido que não tem coluna na planilha Branolio (ignora do cálculo)
        public int Mult = 1;
        public int Caixa = 1;
        public string TextoUnidade = "";
        public bool TemQuantidade = true;
        public string Motivo = "";    // como o Dr. Qtd decidiu — mostrado na dica da linha, p/ conferir de onde veio o número
        public HistProduto Hist;      // ficha na planilha antiga (pode ser nula p/ produto sem histórico)
        public double? NaPlanilha;    // o que a planilha mostrou p/ este produto nesta data (valor digitado)
        public string UnidadeVenda = ""; // CX/UN/KG/SC/PT…, conforme a planilha
        public int Amarrado = 1;         // unidades por caixa (planilha 1º bloco, coluna CxAMARR)
        public string Duvida = "";       // o que ficou em aberto e precisa de decisão (ex.: caixa vs pacote) — vai pra tela
        public bool VendaEmUnidade;      // a planilha registra essa venda em UNIDADE (CxAMARR = 1); o pedido veio na unidade do cliente
        public double? MemCaixa, MemMolho; // histórico no 1º bloco de ciclos: quanto o cliente costuma levar nesta data, na unidade da venda e na unidade real do produto
        public bool QtdDoHistorico;      // o pedido não trazia número (mandou "2 brócolis"): a quantidade usada veio do que ele costuma levar
        public bool Repetida;

        // quantidade final, na unidade de venda da planilha (CX/UN/KG/SC/PT)
        public double Final => Math.Round(ConverteCaixa && Qtd * Fator > 0 ? Math.Max(0.5, Math.Round(Qtd * Fator * 2, MidpointRounding.AwayFromZero) / 2.0) : Qtd * Fator, 3);
        /// <summary>
        /// True only when Fator equals 1/Caixa within 1e-6, which means the client counted units
        /// and the sale is in boxes. A manually adjusted Fator turns off the half-box rounding.
        /// </summary>
        public bool ConverteCaixa => Caixa > 1 && Fator > 0 && Math.Abs(Fator - 1.0 / Caixa) < 1e-6;

        public string Alerta
        {
            get
            {
                var partes = new List<string>();
                // A product that was not found shows only this message. None of the other checks
                // run without a matched product.
                if (NaoEncontrado) { partes.Add("Produto não encontrado — dê dois cliques para escolher"); }
                else
                {
                    if (SemColuna) partes.Add("Esse produto não tem coluna na planilha");
                    if (!TemQuantidade) partes.Add("Sem quantidade no texto (usei 1)");
                    var comun = Hist?.Referencia;   // o que ele costuma levar (mostrado junto dos alertas de quantidade)
                    if (QtdDoHistorico) partes.Add("Sem quantidade no texto: usei o que ele costuma levar");
                    // An ambiguous line shows either the recorded doubt or the ×Mult choice, never
                    // both, and then the above/below check is skipped for that line.
                    if (Ambiguo && Duvida.Length > 0) partes.Add(Duvida);
                    else if (Ambiguo && Mult > 1)
                    {
                        string comumTxt = comun != null ? " — costuma levar " + Fmt(comun.Value) : " — sem histórico";
                        partes.Add($"Pode ser {Fmt(Qtd)} ou {Fmt(Qtd * Mult)} (×{Mult}){comumTxt}");
                    }
                    else if (comun != null && comun.Value > 0)
                    {
                        // The ratio uses Final (in sale units) against the reference. Example:
                        // Final 6 against reference 2 gives 3, which counts as well above. Final
                        // 0.5 against 2 gives 0.25, which counts as well below.
                        double r = Final / comun.Value;
                        if (r >= 3) partes.Add("Bem acima do habitual (" + Fmt(comun.Value) + ")");
                        else if (r <= 1.0 / 3) partes.Add("Bem abaixo do habitual (" + Fmt(comun.Value) + ")");
                    }
                    // Motivo only appears when there is nothing else to warn about, so a warning
                    // always takes priority over the explanation.
                    if (partes.Count == 0 && Motivo.Length > 0) partes.Add(Motivo);
                }
                return string.Join("  ·  ", partes);
            }
        }
        /// <summary>
        /// This matches the "Bem acima"/"Bem abaixo" text produced by Alerta, so rewording those
        /// messages changes which lines are flagged. It also rebuilds the whole Alerta string on
        /// every call.
        /// </summary>
        public bool PrecisaAtencao => NaoEncontrado || SemColuna || !TemQuantidade || Ambiguo || QtdDoHistorico || Alerta.Contains("Bem ");
        /// <summary>
        /// The format always uses pt-BR, so decimals show with a comma no matter what the machine's
        /// culture is. Up to 3 decimals are shown and trailing zeros are dropped.
        /// </summary>
        public static string Fmt(double v) => v.ToString("0.###", System.Globalization.CultureInfo.GetCultureInfo("pt-BR"));
    }

    public sealed class DadosPlanilha
    {
        public bool ClienteEncontrado;
        public Dictionary<int, double> Valores = new Dictionary<int, double>();  // idprod → quantidade na planilha p/ a data pedida
        public HashSet<int> Colunas = new HashSet<int>();                        // todo produto que tem coluna na planilha
        public string Diagnostico = "";
    }
}
