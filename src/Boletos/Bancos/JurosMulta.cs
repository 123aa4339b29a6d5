using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ACBrLib.Boleto;

namespace BrinoNor.Boletos.Bancos
{
    // Regras de juros e multa do titulo. O codigo de juros fica em Titulo.CodigoMoraJuros
    // e o de multa em Titulo.CodigoMulta. O valor e o percentual ficam em
    // Titulo.ValorMoraJuros e Titulo.PercentualMulta.
    //
    // Titulo.MultaValorFixo diz como ler PercentualMulta: false = percentual sobre o
    // valor do titulo, true = valor fixo em R$.
    public static class JurosMulta
    {
        /// <summary>
        /// Fixed pt-BR culture, so amounts and dates come out as "1.234,56" and "dd/MM/yyyy"
        /// whatever the machine's culture is.
        /// </summary>
        private static readonly CultureInfo Br = new CultureInfo("pt-BR");

        private static string Moeda(decimal v) => "R$ " + v.ToString("N2", Br);
        private static string Perc(decimal v) => v.ToString("0.00", Br) + "%";

        // O que aparece no ComboBox - CodigoJuros nao tem ToString proprio.
        public static string Nome(CodigoJuros codigo) => codigo switch
        {
            CodigoJuros.Valor_Dia => "R$ por dia",
            CodigoJuros.Taxa_Mensal => "% ao mês",
            CodigoJuros.Taxa_Diaria_Base_2024 => "% ao dia",
            CodigoJuros.Valor_Mes => "R$ por mês",
            _ => "Sem juros"
        };

        // Faz o ComboBox mostrar Nome(...) no lugar do nome interno do enum.
        public static void FormatarCombo(ComboBox combo)
        {
            combo.FormattingEnabled = true;
            // The handler changes only the text shown. The items stay CodigoJuros values, so
            // SelectedItem still holds the enum.
            combo.Format += (s, e) =>
            {
                if (e.ListItem is CodigoJuros c) e.Value = Nome(c);
            };
        }

        // Existe multa a cobrar de verdade (codigo diferente de "sem multa").
        public static bool TemMulta(Titulo t)
            => t.PercentualMulta > 0M && t.CodigoMulta != ACBrCodigoMulta.Isento;

        // Existe juros a cobrar de verdade (codigo diferente de "sem juros").
        public static bool TemJuros(Titulo t)
            => t.ValorMoraJuros > 0M && t.CodigoMoraJuros != CodigoJuros.Isento;

        // Acerta codigos e datas do titulo. Sem valor, a multa (ou o juros) fica isenta,
        // zerada e sem data. Com valor, a data passa a ser no minimo o dia seguinte ao
        // vencimento (ou esse dia, quando nao havia data).
        public static void Normalizar(Titulo t)
        {
            // This is the earliest date either charge may start. For example, a slip due on 10/05
            // gives 11/05. Dates before this are moved up to it.
            var minimo = t.Vencimento.Date.AddDays(1); // multa/juros so contam a partir do dia seguinte ao vencimento.

            // Only the percentage decides whether a fine exists. The incoming CodigoMulta is
            // ignored and rebuilt from MultaValorFixo.
            if (t.PercentualMulta > 0M)
            {
                // CodigoMulta tem que refletir MultaValorFixo.
                t.CodigoMulta = t.MultaValorFixo ? ACBrCodigoMulta.Valor_Fixo : ACBrCodigoMulta.Percentual;
                // The time of day is dropped. An existing date later than the minimum is kept as
                // it is.
                t.DataMulta = t.DataMulta.HasValue
                    ? (t.DataMulta.Value.Date < minimo ? minimo : t.DataMulta.Value.Date)
                    : (DateTime?)minimo;
            }
            else
            {
                t.CodigoMulta = ACBrCodigoMulta.Isento;
                t.PercentualMulta = 0M;
                t.DataMulta = null;
            }

            // Unlike the fine, interest also needs a code other than Isento. A value with an
            // Isento code is wiped to zero.
            if (t.ValorMoraJuros > 0M && t.CodigoMoraJuros != CodigoJuros.Isento)
            {
                t.DataMoraJuros = t.DataMoraJuros.HasValue
                    ? (t.DataMoraJuros.Value.Date < minimo ? minimo : t.DataMoraJuros.Value.Date)
                    : (DateTime?)minimo;
            }
            else
            {
                t.CodigoMoraJuros = CodigoJuros.Isento;
                t.ValorMoraJuros = 0M;
                t.DataMoraJuros = null;
            }
        }

        // Quanto de multa entra no titulo: o percentual (sobre o valor do documento) ou,
        // quando e um valor fixo em R$, o proprio PercentualMulta.
        public static decimal ValorMulta(Titulo t)
        {
            if (!TemMulta(t)) return 0M;
            // For example, 2% on a R$ 500,00 document gives R$ 10,00. With MultaValorFixo, 2 means
            // R$ 2,00.
            return Math.Round(t.MultaValorFixo
                ? t.PercentualMulta
                : t.ValorDocumento * t.PercentualMulta / 100M, 2);
        }

        // Quanto de juros corre por dia de atraso: Titulo.ValorMoraJuros na unidade do
        // CodigoMoraJuros - valor em reais ao dia/mês, ou percentual mensal/diario.
        // O mês e de 30 dias.
        public static decimal JurosPorDia(Titulo t)
        {
            if (!TemJuros(t)) return 0M;
            var v = t.ValorMoraJuros;
            // For example, on R$ 1.000,00, Taxa_Mensal 3 gives 1000*3/100/30 = 1,00 per day, and
            // Valor_Mes 45 gives 45/30 = 1,50 per day.
            decimal dia = t.CodigoMoraJuros switch
            {
                // (CodigoJuros.Valor_Dia) juros em valor ao dia (reais).
                CodigoJuros.Valor_Dia => v,
                // (Taxa_Mensal) juros em percentual ao mês = valor % / 30.
                CodigoJuros.Taxa_Mensal => t.ValorDocumento * v / 100M / 30M,
                // (Taxa_Diaria_Base_2024) juros em percentual ao dia.
                CodigoJuros.Taxa_Diaria_Base_2024 => t.ValorDocumento * v / 100M,
                // (Valor_Mes) juros em valor ao mês = valor / 30 ao dia.
                CodigoJuros.Valor_Mes => v / 30M,
                _ => 0M,
            };
            // Rounding is away from zero, so an exact 0,005 becomes 0,01 and not 0,00.
            return Math.Round(dia, 2, MidpointRounding.AwayFromZero);
        }

        // Dias corridos entre o vencimento e a data informada. Minimo 1.
        public static int DiasAposVencimento(Titulo t, DateTime? data)
        {
            // With no date, one day late is assumed.
            if (!data.HasValue) return 1;
            // Both sides are whole dates, so the cast never drops a fraction. A date on or before
            // the due date still gives 1.
            return Math.Max(1, (int)(data.Value.Date - t.Vencimento.Date).TotalDays);
        }

        // Texto de quando comeca: "após o vencimento" quando comeca ate o dia seguinte
        // ao vencimento; "a partir de dd/MM/yyyy" quando e depois.
        private static string Quando(Titulo t, DateTime? data, bool curto)
        {
            // A start on the day after the due date is the normal case, so no date is printed.
            // Only later starts show one.
            if (!data.HasValue || data.Value.Date <= t.Vencimento.Date.AddDays(1))
                return curto ? "APÓS VENCIMENTO" : "após o vencimento";
            return curto ? "DESDE " + data.Value.ToString("dd/MM/yy", Br)
                         : "a partir de " + data.Value.ToString("dd/MM/yyyy", Br);
        }

        // O juros em texto: as taxas saem em percentual (EX: 1,00%), os valores em
        // moeda (EX: R$ 1,00); a unidade sai do proprio CodigoJuros.
        private static string TextoJuros(Titulo t) => t.CodigoMoraJuros switch
        {
            CodigoJuros.Taxa_Mensal => Perc(t.ValorMoraJuros) + " AO MÊS",
            CodigoJuros.Valor_Dia => Moeda(t.ValorMoraJuros) + " AO DIA",
            CodigoJuros.Taxa_Diaria_Base_2024 => Perc(t.ValorMoraJuros) + " AO DIA",
            CodigoJuros.Valor_Mes => Moeda(t.ValorMoraJuros) + " AO MÊS",
            _ => ""
        };

        // Instrucoes para o PDF: por extenso e sem limite de tamanho.
        public static List<string> InstrucoesPdf(Titulo t)
        {
            var l = new List<string>();

            if (t.ValorDesconto > 0 && t.DataDesconto.HasValue
                && (t.TipoDesconto == TipoDesconto.ValorFixoAteDataInformada
                    || t.TipoDesconto == TipoDesconto.PercentualAteDataInformada))
            {
                // Only discounts that have a deadline are printed. Other TipoDesconto values print
                // nothing.
                var v = t.TipoDesconto == TipoDesconto.PercentualAteDataInformada ? Perc(t.ValorDesconto) : Moeda(t.ValorDesconto);
                l.Add($"Desconto de {v} para pagamento até {t.DataDesconto.Value:dd/MM/yyyy}.");
            }
            if (TemMulta(t))
            {
                // A percentage fine also shows the amount it comes to, for example "2,00% (R$
                // 10,00)".
                var v = t.MultaValorFixo ? Moeda(t.PercentualMulta) : Perc(t.PercentualMulta) + " (" + Moeda(ValorMulta(t)) + ")";
                l.Add($"Multa de {v} {Quando(t, t.DataMulta, false)}.");
            }
            if (TemJuros(t))
            {
                var taxa = TextoJuros(t).ToLower(Br);
                // Valor_Dia is already a daily amount, so the per-day amount in parentheses would
                // repeat it.
                var dia = t.CodigoMoraJuros == CodigoJuros.Valor_Dia ? "" : " (" + Moeda(JurosPorDia(t)) + " por dia)";
                l.Add($"Juros de {taxa}{dia} {Quando(t, t.DataMoraJuros, false)}.");
            }
            return l;
        }

        // Instrucoes para o banco: curtas, caixa alta, 40 colunas e no maximo 5 linhas.
        public static string[] InstrucoesBanco(Titulo t)
        {
            var l = new List<string>();
            if (TemMulta(t))
                l.Add("MULTA DE " + (t.MultaValorFixo ? Moeda(t.PercentualMulta) : Perc(t.PercentualMulta))
                      + " " + Quando(t, t.DataMulta, true));
            if (TemJuros(t))
                l.Add("JUROS DE " + TextoJuros(t) + " " + Quando(t, t.DataMoraJuros, true));
            // Fine and interest lines come first. When more than 5 lines exist, free messages are
            // the ones dropped by Take(5).
            foreach (var m in t.Mensagem)
            {
                // Null and blank messages are skipped so they take no line.
                var txt = (m ?? "").Trim();
                if (txt.Length > 0) l.Add(txt);
            }
            // Linhas mais compridas que 40 colunas sao cortadas.
            return l.Select(x => x.Length > 40 ? x.Substring(0, 40) : x).Take(5).ToArray();
        }
    }
}
