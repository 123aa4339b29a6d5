using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace BrinoNor.ControleCaixas;

/// <summary>
/// Perda de caixas por cliente, em dois modos (combo no topo):
///  • Frequência: caixas ainda em posse do cliente e sem retorno, em 4 faixas de 7 dias
///    contadas a partir do valor de "Ignorar"; quem perde em mais dias aparece no topo.
///  • % de perda: histórico — dos envios entre (X+30) e X dias atrás, quantos nunca
///    tiveram retorno. Só aparecem clientes com pelo menos 10 caixas enviadas na janela.
/// Clique em uma barra para abrir os relatórios das caixas desse cliente.
/// </summary>
public class Grafico : Form, ITelaResponsiva
{
    private IContainer? components = null;

    private readonly Chart chart = new Chart { Dock = DockStyle.Fill };

    private readonly NumericUpDown NudIgnorar = new NumericUpDown
    {
        Minimum = 0,
        Maximum = 30,
        Value = 3,
        Width = 50
    };

    private readonly ComboBox CbTipo = new ComboBox
    {
        DropDownStyle = ComboBoxStyle.DropDownList,
        Width = 190
    };

    private readonly Label LblIgnorar = new Label
    {
        AutoSize = true,
        Margin = new Padding(12, 6, 4, 0)
    };

    public Grafico()
        : this(1)
    {
    }

    // tipoInicial: 0 = Frequência, 1 = % de perda (padrão)
    public Grafico(int tipoInicial)
    {
        InitializeComponent();

        Text = "Perda de caixas por cliente";
        CbTipo.Items.AddRange(["Frequência (atual)", "% de perda (histórico)"]);
        // Out-of-range values passed by callers are clamped to the two existing modes.
        CbTipo.SelectedIndex = Math.Clamp(tipoInicial, 0, 1);
        // Switching modes reloads immediately, and that reload also changes the label text next to
        // NudIgnorar.
        CbTipo.SelectedIndexChanged += (_, _) => CarregarDados();

        var btnAtualizar = new Button
        {
            Text = "ATUALIZAR",
            Width = 130,
            Height = 30,
            Margin = new Padding(12, 0, 0, 0)
        };
        btnAtualizar.Click += (_, _) => CarregarDados();
        Tela.EstilizarBotao(btnAtualizar, Tela.Azul);

        CbTipo.Font = new Font("Segoe UI", 10);
        NudIgnorar.Font = new Font("Segoe UI", 10);
        LblIgnorar.ForeColor = Color.Silver;
        LblIgnorar.Font = new Font("Segoe UI", 9.5f);

        var topo = new FlowLayoutPanel
        {
            Dock = DockStyle.Top,
            Height = 44,
            Padding = new Padding(9, 8, 0, 0),
            BackColor = Tela.FundoPainel
        };
        topo.Controls.Add(CbTipo);
        topo.Controls.Add(LblIgnorar);
        topo.Controls.Add(NudIgnorar);
        topo.Controls.Add(btnAtualizar);

        // The order of these two Add calls matters. WinForms docks the control added last first,
        // so topo takes the top strip and the Fill chart gets the remaining space.
        Controls.Add(chart);
        Controls.Add(topo);

        ConfigurarGrafico();
        chart.MouseClick += Chart_MouseClick;
    }

    // Mínimo de enviadas para um cliente aparecer no modo "% de perda".
    private const int MinimoEnviadas = 10;

    // Colunas S1..S4 da consulta de frequência: faixas de 7 dias a partir de `ign`.
    private static readonly string[] Colunas = ["S1", "S2", "S3", "S4"];

    // Cores das faixas (S1..S4) e das faixas de % de perda.
    private static readonly Color[] Cores =
    [
        Color.FromArgb(200, 30, 30),
        Color.FromArgb(235, 110, 50),
        Color.FromArgb(245, 180, 70),
        Color.FromArgb(190, 190, 190)
    ];

    // Nomes de clientes (apelido) e de unidades, com a mesma collation.
    private const string SqlNomes = @"
    select cl.codigo as Id, convert(cl.apelido using utf8mb4) collate utf8mb4_general_ci as Nome from clientes cl
    union all
    select u.Id, convert(u.nome using utf8mb4) collate utf8mb4_general_ci from unidades u";

    // As 4 faixas de 7 dias cobrem de `ign` a `ign+27` dias → o where usa essa
    // janela única.
    internal const string SqlFrequencia = @"
select n.Nome, n.Id,
       count(*)                              as Total,
       count(distinct date(DhUltimaLeitura)) as DiasComPerda,
       sum(datediff(curdate(), DhUltimaLeitura) between @ign    and @ign+6)  as S1,
       sum(datediff(curdate(), DhUltimaLeitura) between @ign+7  and @ign+13) as S2,
       sum(datediff(curdate(), DhUltimaLeitura) between @ign+14 and @ign+20) as S3,
       sum(datediff(curdate(), DhUltimaLeitura) between @ign+21 and @ign+27) as S4,
       cast(group_concat(cx.Codigo order by cx.Codigo separator ', ') as char) as IdsCaixas
from caixas cx
join (" + SqlNomes + @") n on n.Id = cx.IdClienteAtual
where cx.Status in (1, 3)
  and datediff(curdate(), cx.DhUltimaLeitura) between @ign and @ign+27
group by n.Id, n.Nome
having count(*) >= 2
order by DiasComPerda desc, Total desc
limit 15";

    internal const string SqlPercentual = @"
select n.Nome, n.Id,
       count(*)                           as Enviadas,
       sum(e.Perdida)                     as NaoVoltaram,
       round(100 * sum(e.Perdida) / count(*), 1) as PercPerda,
       cast(group_concat(case when e.Perdida then e.Codigo end
                         order by e.Codigo separator ', ') as char) as IdsCaixas
from (
    select m.IdCliente as Id, m.Codigo,
           not exists (select 1 from caixas_mov r
                        where r.Codigo = m.Codigo
                          and r.Dh > m.Dh
                          and (r.Status = 0 or r.IdCliente <> m.IdCliente)) as Perdida
      from caixas_mov m
     where m.Status = 1
       and m.Dh >= curdate() - interval @ign+30 day
       and m.Dh <  curdate() - interval @ign day
) e
join (" + SqlNomes + @") n on n.Id = e.Id
group by n.Id, n.Nome
having count(*) >= @min and sum(e.Perdida) > 0
order by PercPerda desc, NaoVoltaram desc
limit 15";

    private void Grafico_Load(object sender, EventArgs e)
    {
        CarregarDados();
    }

    // ---------------------------------------------------------------
    // Visual do grafico — escuro
    // ---------------------------------------------------------------

    private void ConfigurarGrafico()
    {
        chart.BackColor = Tela.Fundo;

        var area = new ChartArea("A") { BackColor = Tela.Fundo };
        // Setting the interval to 1 stops the axis from skipping names when up to 15 clients are
        // shown.
        area.AxisX.Interval = 1;                      // um rotulo por cliente (nunca pular nomes)
        area.AxisX.MajorGrid.Enabled = false;
        area.AxisX.LabelStyle.Font = new Font("Segoe UI", 9);
        area.AxisX.LabelStyle.ForeColor = Color.Gainsboro;
        area.AxisX.LineColor = Color.FromArgb(90, 90, 90);
        area.AxisX.MajorTickMark.LineColor = Color.FromArgb(90, 90, 90);
        area.AxisY.LabelStyle.ForeColor = Color.Gainsboro;
        area.AxisY.TitleForeColor = Color.Silver;
        area.AxisY.LineColor = Color.FromArgb(90, 90, 90);
        area.AxisY.MajorGrid.LineColor = Color.FromArgb(55, 55, 55);
        area.AxisY.MajorTickMark.LineColor = Color.FromArgb(90, 90, 90);
        chart.ChartAreas.Add(area);

        chart.Legends.Add(new Legend
        {
            Docking = Docking.Top,
            Title = "Enviadas há",
            BackColor = Tela.Fundo,
            ForeColor = Color.Gainsboro,
            TitleForeColor = Color.Silver
        });

        chart.Titles.Add(new Title { Font = new Font("Segoe UI", 11, FontStyle.Bold), ForeColor = Color.White });
    }

    // ---------------------------------------------------------------
    // Dados
    // ---------------------------------------------------------------

    private void CarregarDados()
    {
        // Each mode adds a different set of series, one per band or a single "Perda" series.
        // Clearing first keeps chart.Series[c] lined up with Colunas[c] in CarregarFrequencia.
        chart.Series.Clear();
        if (CbTipo.SelectedIndex == 0)
            CarregarFrequencia();
        else
            CarregarPercentual();
    }

    private DataTable? Consultar(string sql)
    {
        Cursor = Cursors.WaitCursor;
        try
        {
            // The box-code list in IdsCaixas is built with group_concat, which MySQL cuts at
            // group_concat_max_len. The limit is raised in the same call so it applies to the
            // session that runs the query. Without it, a client with many boxes would open the
            // reports with a partial list.
            var tb = MySql.ReadMySql("SET SESSION group_concat_max_len = 1000000;" + sql, 1);
            // A failed query returns null, and callers then return early. Because CarregarDados
            // has already cleared the series, the chart is left empty rather than showing stale
            // bars.
            return MySql.Error ? null : tb;
        }
        finally
        {
            // This runs in finally so the wait cursor is restored even when the read throws.
            Cursor = Cursors.Default;
        }
    }

    private void CarregarFrequencia()
    {
        int ign = (int)NudIgnorar.Value;
        LblIgnorar.Text = "Ignorar enviadas há menos de (dias):";

        // The parameter is filled by plain text replacement. This is acceptable only because ign
        // is an int from NudIgnorar (0..30), so only digits are inserted. "@ign+6" becomes, for
        // example, "3+6" and MySQL evaluates the sum. With ign = 3 the bands are 3-9, 10-16, 17-23
        // and 24-30 days.
        var tb = Consultar(SqlFrequencia.Replace("@ign", ign.ToString()));
        if (tb == null) return;

        // faixas a partir de `ign`
        string[] labels =
        [
            $"{ign}-{ign + 6} dias",
            $"{ign + 7}-{ign + 13} dias",
            $"{ign + 14}-{ign + 20} dias",
            $"{ign + 21}-{ign + 27} dias"
        ];

        // legenda com as 4 faixas; nomes vão no rótulo do eixo
        chart.Legends[0].Enabled = true;
        chart.ChartAreas[0].AxisY.Title = "Caixas que não voltaram";
        chart.Titles[0].Text = tb.Rows.Count == 0
            ? "Nenhum cliente com perda nas últimas 4 semanas"
            : "Clientes com perda frequente (últimas 4 semanas) — clique na barra para ver as caixas";

        // Uma série de barras empilhadas por faixa; cada cliente ocupa uma posição no eixo.
        for (int c = 0; c < Colunas.Length; c++)
        {
            chart.Series.Add(new Series(Colunas[c])
            {
                ChartType = SeriesChartType.StackedBar,
                Color = Cores[c],
                LegendText = labels[c],
                Font = new Font("Segoe UI", 8, FontStyle.Bold),
                LabelForeColor = Color.Black
            });
        }

        // A bar chart draws position 1 at the bottom. Rows come worst-first, so they are walked
        // backwards to put the worst client at the top.
        int pos = 1;
        // Banco retorna do maior pro menor; o gráfico monta do menor pro maior
        for (int i = tb.Rows.Count - 1; i >= 0; i--)
        {
            var r = tb.Rows[i];
            // The axis label carries days and total because the legend is used for the bands, not
            // for client names.
            string info = $"{r["Nome"]} ({r["DiasComPerda"]} dias | {r["Total"]} cx)";
            for (int c = 0; c < Colunas.Length; c++)
            {
                // This is 0 for a band where the client lost nothing. The text label below is left
                // empty in that case, so zero-width segments show no "0".
                int val = Convert.ToInt32(r[Colunas[c]]);
                // Series index c matches column c only because the series were just added in
                // Colunas order after the Clear.
                var p = chart.Series[c].Points;
                p.Add(new DataPoint(pos, val)
                {
                    AxisLabel = info,
                    Label = val > 0 ? val.ToString() : "",
                    ToolTip = $"{r["Nome"]}\nEnviadas há {labels[c]}: {val} caixas\nTotal: {r["Total"]}",
                    Tag = r
                });
            }

            pos++;
        }
    }

    private void CarregarPercentual()
    {
        int ign = (int)NudIgnorar.Value;
        LblIgnorar.Text = "Tempo normal de retorno (dias):";

        // Both placeholders are replaced as text with integers. With ign = 3 the window is sends
        // from 33 up to but not including 3 days ago, and a client needs at least MinimoEnviadas
        // (10) sends in that window to appear.
        string sql = SqlPercentual.Replace("@ign", ign.ToString()).Replace("@min", MinimoEnviadas.ToString());

        var tb = Consultar(sql);
        if (tb == null) return;

        // um único cliente por barra → nomes no rótulo do eixo, e a legenda das 4 cores não entra aqui
        chart.Legends[0].Enabled = false;
        chart.ChartAreas[0].AxisY.Title = "% das caixas enviadas que não voltaram";
        chart.Titles[0].Text = tb.Rows.Count == 0
            ? "Histórico ainda sem dados suficientes"
            : $"% de perda por cliente (envios entre {ign + 30} e {ign} dias atrás) — clique na barra para ver as caixas";

        var serie = new Series("Perda")
        {
            ChartType = SeriesChartType.Bar,
            Font = new Font("Segoe UI", 8.5f, FontStyle.Bold),
            LabelForeColor = Color.White
        };
        chart.Series.Add(serie);

        // As in frequency mode, rows are added in reverse so the highest percentage lands at the
        // top of the bars.
        int pos = 1;
        // Do mais perda pro menos, em ordem crescente no eixo (mais perda aparece no topo)
        for (int i = tb.Rows.Count - 1; i >= 0; i--)
        {
            var r = tb.Rows[i];
            // The having clause requires count(*) >= @min and sum > 0, so PercPerda is never null
            // here and Convert does not see DBNull.
            double perc = Convert.ToDouble(r["PercPerda"]);
            int enviadas = Convert.ToInt32(r["Enviadas"]);
            int naoVoltaram = Convert.ToInt32(r["NaoVoltaram"]);

            serie.Points.Add(new DataPoint(pos, perc)
            {
                AxisLabel = r["Nome"].ToString(),
                Label = $"{perc:0.#}%  ({naoVoltaram} de {enviadas})",
                Color = CorPorPercentual(perc),
                ToolTip = $"{r["Nome"]}\nEnviadas: {enviadas}\nNão voltaram: {naoVoltaram}\nPerda: {perc:0.#}%",
                Tag = r
            });
            pos++;
        }
    }

    private static Color CorPorPercentual(double perc)
    {
        // Percentages of 20 and above get the first color, 10 up to 20 the second, and anything
        // lower the third. For example, 12.5% gets the second color. The fourth color is not used
        // in this mode.
        if (perc >= 20) return Cores[0];
        if (perc >= 10) return Cores[1];
        return Cores[2];
    }

    // Clique direto na barra abre os relatórios das caixas do cliente
    private void Chart_MouseClick(object? sender, MouseEventArgs e)
    {
        var res = chart.HitTest(e.X, e.Y);
        if (res.ChartElementType != ChartElementType.DataPoint) return;
        // Only points created by the two loaders carry a DataRow in Tag. Clicks on other elements,
        // or on points without a row, are ignored.
        if (res.Series.Points[res.PointIndex].Tag is not DataRow r) return;

        // Spaces are stripped so RelatoriosCaixa receives codes separated only by commas. This
        // also covers a null column, which becomes an empty string and is rejected on the next
        // line.
        string? ids = r["IdsCaixas"]?.ToString()?.Replace(" ", "");
        if (string.IsNullOrWhiteSpace(ids)) return;

        using var rel = new RelatoriosCaixa(ids, r["Nome"]?.ToString() ?? "");
        Sombra.ShowDialogComSombra(rel, this);
        // The data is reloaded only when the dialog reports a change, which avoids a query on
        // every click.
        if (rel.Alterou) CarregarDados();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        SuspendLayout();
        AutoScaleDimensions = new SizeF(8F, 20F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(14, 14, 14);
        ClientSize = new Size(880, 660);
        ForeColor = Color.White;
        FormBorderStyle = FormBorderStyle.None;
        Name = "Grafico";
        Text = "Grafico";
        Load += Grafico_Load;
        ResumeLayout(false);
    }
}
