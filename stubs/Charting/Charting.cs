// Stand-in for Windows Forms' chart control (System.Windows.Forms.DataVisualization.Charting; Mono's is an empty shell that throws): keeps the chart's settings, paints plain bars and hit-tests them.
namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Bar, StackedBar }
    public enum Docking { Top, Right, Bottom, Left }
    public enum ChartElementType { Nothing, DataPoint }

    public class Grid { public bool Enabled { get; set; } = true; public Color LineColor { get; set; } }
    public class TickMark { public Color LineColor { get; set; } }
    public class LabelStyle { public Font Font { get; set; } public Color ForeColor { get; set; } }

    public class Axis
    {
        public double Interval { get; set; }
        public string Title { get; set; } = "";
        public Color TitleForeColor { get; set; }
        public Color LineColor { get; set; }
        public Grid MajorGrid { get; } = new();
        public TickMark MajorTickMark { get; } = new();
        public LabelStyle LabelStyle { get; } = new();
    }

    public class ChartArea
    {
        public ChartArea(string name) { Name = name; }
        public string Name { get; }
        public Color BackColor { get; set; }
        public Axis AxisX { get; } = new();
        public Axis AxisY { get; } = new();
    }

    public class Legend
    {
        public bool Enabled { get; set; } = true;
        public Docking Docking { get; set; }
        public string Title { get; set; } = "";
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Color TitleForeColor { get; set; }
    }

    public class Title { public string Text { get; set; } = ""; public Font Font { get; set; } public Color ForeColor { get; set; } }

    public class DataPoint
    {
        public DataPoint(double x, double y) { XValue = x; YValue = y; }
        public double XValue { get; }
        public double YValue { get; }
        public string AxisLabel { get; set; } = "";
        public string Label { get; set; } = "";
        public string ToolTip { get; set; } = "";
        public Color Color { get; set; }
        public object Tag { get; set; }
    }

    public class Series
    {
        public Series(string name) { Name = name; }
        public string Name { get; }
        public SeriesChartType ChartType { get; set; }
        public Color Color { get; set; }
        public string LegendText { get; set; } = "";
        public Font Font { get; set; }
        public Color LabelForeColor { get; set; }
        public Colecao<DataPoint> Points { get; } = new();
    }

    /// <summary>Series and points repaint their chart when they change, as the real control's collections do.</summary>
    public class Colecao<T> : System.Collections.ObjectModel.Collection<T>
    {
        internal Control Dono;
        protected override void InsertItem(int i, T item) { base.InsertItem(i, item); Mudou(item); }
        protected override void SetItem(int i, T item) { base.SetItem(i, item); Mudou(item); }
        protected override void RemoveItem(int i) { base.RemoveItem(i); Mudou(default); }
        protected override void ClearItems() { base.ClearItems(); Mudou(default); }
        void Mudou(T item) { if (item is Series s) s.Points.Dono = Dono; Dono?.Invalidate(); }
    }

    public class HitTestResult
    {
        public ChartElementType ChartElementType { get; set; }
        public Series Series { get; set; }
        public int PointIndex { get; set; } = -1;
    }

    public class Chart : Control
    {
        public List<ChartArea> ChartAreas { get; } = new();
        public List<Legend> Legends { get; } = new();
        public List<Title> Titles { get; } = new();
        public Colecao<Series> Series { get; }
        readonly List<(RectangleF area, Series serie, int ponto)> barras = new();

        public Chart() { Series = new() { Dono = this }; SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true); }

        /// <summary>The bar under (x, y), as the last paint drew it.</summary>
        public HitTestResult HitTest(int x, int y)
        {
            // Only bars can be hit here, and any other spot gives Nothing, while the real control
            // reports axes, legends, titles, gridlines and the plot area as element types of their
            // own.
            foreach (var (area, serie, ponto) in barras)
                if (area.Contains(x, y)) return new HitTestResult { ChartElementType = ChartElementType.DataPoint, Series = serie, PointIndex = ponto };
            return new HitTestResult();
        }

        /// <summary>One horizontal row per X position (position 1 at the bottom); stacked series add up along the row.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            barras.Clear();
            var pontos = Series.SelectMany(s => s.Points.Select((p, i) => (s, p, i))).ToList();
            if (pontos.Count == 0) return;
            // ChartType is never read, so points that share an X value always stack along one row,
            // where the real control stacks only StackedBar and draws Bar series side by side;
            // legends, axes, grids and chart-area colours are not painted either.
            var linhas = pontos.GroupBy(x => x.p.XValue).OrderByDescending(g => g.Key).ToList();
            double max = Math.Max(1e-9, linhas.Max(g => g.Sum(x => Math.Max(0, x.p.YValue))));
            float topo = 30, rotulo = Width / 3f, alto = Math.Max(4, (Height - topo) / linhas.Count);
            using var texto = new SolidBrush(ForeColor);
            if (Titles.Count > 0) e.Graphics.DrawString(Titles[0].Text, Titles[0].Font ?? Font, texto, 4, 4);
            for (int l = 0; l < linhas.Count; l++)
            {
                float y = topo + l * alto, x = rotulo;
                e.Graphics.DrawString(linhas[l].First().p.AxisLabel, Font, texto, 4, y);
                foreach (var (s, p, i) in linhas[l])
                {
                    // A negative Y gets zero width here, where the real control draws the bar the
                    // other way from zero.
                    var r = new RectangleF(x, y + 2, (float)(Math.Max(0, p.YValue) / max * (Width - rotulo - 8)), alto - 4);
                    using (var cor = new SolidBrush(p.Color.IsEmpty ? s.Color : p.Color)) e.Graphics.FillRectangle(cor, r);
                    e.Graphics.DrawString(p.Label, s.Font ?? Font, texto, r.X + 2, r.Y);
                    barras.Add((r, s, i));
                    x = r.Right;
                }
            }
        }
    }
}
