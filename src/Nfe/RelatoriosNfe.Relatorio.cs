/*
 * Builds a RelatorioTabela from the notes currently listed in the grid, with a subtitle describing
 * the filter controls, one row per grid row and totals grouped by status. The excel flag appends
 * observation and access-key values to every row and two matching columns to the column list, so
 * both lists must keep the same order. Rows whose status is "Cancelada" get a custom colour.
 * Dispose releases the form's components.
 */
using BrinoNor.Impressao;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.Nfe
{
    public partial class RelatoriosNfe : Form, ITelaResponsiva
    {
        /// <summary>Monta o relatório de notas fiscais (NF-e) do grid.</summary>
        private RelatorioTabela MontarRelatorio(bool excel)
        {
            // An empty grid shows a warning and returns null, so callers must check for null
            // before using the report.
            if (dataGridView1.RowCount == 0) { Global.Aviso("Não há notas na lista."); return null; }

            List<string> filtros = [];
            string num = TxtNumero.Text.Trim();
            // NumberStyles.None accepts digits only: "123" selects the single-note subtitle, while
            // "", "-5" or "1.0" fall back to describing the date, status, route, network and
            // client filters.
            if (long.TryParse(num, NumberStyles.None, CultureInfo.InvariantCulture, out _))
                filtros.Add("nota nº " + num);
            else
            {
                filtros.Add($"emissão de {DataInicio.Value:dd/MM/yyyy} a {DataFinal.Value:dd/MM/yyyy}");
                // The radio buttons are tested in order and the first checked one wins; if none of
                // the three is checked, the text is "todas menos as canceladas".
                filtros.Add(RbCancelada.Checked ? "canceladas" : RbAutorizada.Checked ? "autorizadas" : RbPendentes.Checked ? "pendentes" : "todas menos as canceladas");
                // SelectedIndex 0 is not reported as a filter, here and for network and issuer.
                if (CbRota.SelectedIndex > 0) filtros.Add("rota " + CbRota.SelectedItem);
                if (CbRede.SelectedIndex > 0) filtros.Add("rede " + CbRede.SelectedItem);
                if (TxtCliente.Text.Trim().Length > 0) filtros.Add("cliente: " + TxtCliente.Text.Trim());
            }
            if (CbEmissorNfe.SelectedIndex > 0) filtros.Add("emissor " + CbEmissorNfe.SelectedItem);
            if (CbSimplesRemessa.Checked) filtros.Add("simples remessa");

            CultureInfo br = CultureInfo.GetCultureInfo("pt-BR");
            List<object[]> linhas = [];
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                string num0 = Celula(row, "nNfe");
                string data = Celula(row, "Data");
                string codVenda = Celula(row, "CodVenda");
                // The note number is stored as a long and the date, parsed in pt-BR day/month
                // order, without its time; values that fail to parse keep the raw cell text. An
                // order code made only of zeros, such as "000", or an empty one becomes "".
                List<object> l =
                [
                    long.TryParse(num0, out long n) ? n : num0,
                    DateTime.TryParse(data, br, DateTimeStyles.None, out DateTime d) ? d.Date : data,
                    Celula(row, "Cliente"),
                    Celula(row, "Emissor"),
                    codVenda.Trim('0').Length == 0 ? "" : codVenda,
                    Tela.Dec(row.Cells["VlNota"].Value), Celula(row, "Status")
                ];
                // Excel-only values go after the seven shared values, matching the two columns
                // added below.
                if (excel)
                {
                    l.Add(Celula(row, "Obs"));
                    l.Add(Celula(row, "ChaveNfe"));
                }
                linhas.Add(l.ToArray());
            }

            List<ColunaRel> colunas =
            [
                new("Nº NF-e", 1.0, TipoColunaRel.Texto, true),
                new("Emissão", 1.15, TipoColunaRel.Data, true),
                new("Cliente", 3.4),
                new("Emissor", 2.2),
                new("Pedidos", 1.3, TipoColunaRel.Texto, true),
                new("Valor", 1.4, TipoColunaRel.Moeda),
                new("Situação", 1.7, TipoColunaRel.Texto, true)
            ];
            if (excel)
            {
                colunas.Add(new("Obs", 3.0, TipoColunaRel.Texto));
                colunas.Add(new("Chave de acesso", 4.4, TipoColunaRel.Texto));
            }

            int autorizadas = linhas.Count(l => SituacaoLinha(l) == "Autorizada");
            int canceladas = linhas.Count(l => SituacaoLinha(l) == "Cancelada");
            // Pending is the remainder, so any status other than the two compared, including an
            // empty one, is counted here.
            int pendentes = linhas.Count - autorizadas - canceladas;

            List<(string, string)> totais = [("Notas", linhas.Count.ToString())];
            // "Notas" and "Valor total" are always present, and each status line appears only when
            // its count is above zero.
            if (autorizadas > 0) totais.Add(("Autorizadas", $"{autorizadas}  •  {Tela.Moeda(linhas.Where(l => SituacaoLinha(l) == "Autorizada").Sum(ValorLinha))}"));
            if (pendentes > 0) totais.Add(("Não enviadas / com erro", $"{pendentes}  •  {Tela.Moeda(linhas.Where(l => SituacaoLinha(l) != "Autorizada" && SituacaoLinha(l) != "Cancelada").Sum(ValorLinha))}"));
            if (canceladas > 0) totais.Add(("Canceladas", $"{canceladas}  •  {Tela.Moeda(linhas.Where(l => SituacaoLinha(l) == "Cancelada").Sum(ValorLinha))}"));
            totais.Add(("Valor total", Tela.Moeda(linhas.Sum(ValorLinha))));

            // CorLinha returns null for every row that is not cancelled.
            return new RelatorioTabela
            {
                Titulo = "Relatório de notas fiscais (NF-e)",
                Subtitulo = string.Join("  •  ", filtros),
                Colunas = colunas,
                Linhas = linhas,
                Totais = totais,
                CorLinha = l => SituacaoLinha(l) == "Cancelada" ? Color.FromArgb(205, 120, 130) : null
            };
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose, before the base Form
            // cleanup.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
