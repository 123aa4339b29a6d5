/*
 * Lists a client's boxes, builds a PDF report of them, and hands box codes to a state-change
 * dialog. The constructor keeps the comma-separated box codes, and the Load event calls Carregar,
 * which queries the caixas table and fills the grid with code, last reading and days elapsed.
 * BtGerarPdf_Click reads the grid rather than the database. It then either opens the saved file in
 * a viewer or sends it through WhatsApp to a phone chosen in a lookup dialog. After a successful
 * state change, Carregar runs again so the grid reflects the new data.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrinoNor.Boletos;
using BrinoNor.Impressao;
using BrinoNor.Properties;

namespace BrinoNor.ControleCaixas
{
    public partial class RelatoriosCaixa : Form
    {
        /// <summary>
        /// Raw comma-separated box codes from the caller, kept so that every reload runs the same
        /// query.
        /// </summary>
        private readonly string IdsCaixas;
        /// <summary>
        /// Set to true only when the AlterarEstado dialog reports a change; the caller can read it
        /// after this form closes.
        /// </summary>
        public bool Alterou { get; private set; }

        public RelatoriosCaixa(string _IdsCaixas, string Nome)
        {
            // This must run first because it creates TxtCliente and the other controls that the
            // next lines touch.
            InitializeComponent();
            IdsCaixas = _IdsCaixas;
            TxtCliente.Text = Nome;

            Tela.EstilizarDialogo(this, BtGerarPdf, BtSair);
            Tela.EstilizarBotao(BtAlterarEstado);
            Tela.EstilizarGrid(DgvCaixas);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            Carregar();
        }

        private void Carregar()
        {
            // Only tokens that parse as int reach the SQL text, so an input of "12, 7,abc" becomes
            // "12,7".
            var idsValidos = string.Join(",", (IdsCaixas ?? "").Split(',').Select(s => s.Trim()).Where(s => int.TryParse(s, out _)));
            var table1 = MySql.ReadMySql($@"select codigo 'CodigoCx',DhUltimaLeitura from caixas where codigo in({idsValidos}) order by DhUltimaLeitura", 1);

            // A table with no columns leaves the grid and the count as they were instead of
            // clearing them.
            if (table1.Columns.Count == 0) { return; }

            DgvCaixas.Rows.Clear();
            foreach (DataRow r in table1.Rows)
            {
                int n = DgvCaixas.Rows.Add();
                DgvCaixas["CodigoCx", n].Value = Convert.ToInt32(r["CodigoCx"]);

                if (r["DhUltimaLeitura"] is DateTime dt)
                {
                    DgvCaixas["DhUltimaLeitura", n].Value = dt;
                    // The day count compares calendar dates and ignores the time of day, so a
                    // reading on the 7th at 23:00 counts as 3 days on the 10th.
                    int dias = (DateTime.Today - dt.Date).Days;
                    DgvCaixas["Dias", n].Value = dias;
                }
            }

            TxtCaixas.Text = DgvCaixas.Rows.Count.ToString();
        }

        private async void BtGerarPdf_Click(object sender, EventArgs e)
        {
            // With an empty grid, no file is written and nothing is sent.
            if (DgvCaixas.RowCount == 0) { return; }
            // The locals below are shared with NovaPagina, which assigns them; graphics stays null
            // until that first call.
            var document = new PdfSharp.Pdf.PdfDocument();
            PdfSharp.Drawing.XGraphics graphics = null;
            PdfSharp.Drawing.XFont font = null;
            double largura = 0, y = 0, limite = 0;

            // ---------------- DDT ----------------
            NovaPagina();

            // ---------------- LINHAS ----------------
            foreach (DataGridViewRow r in DgvCaixas.Rows)
            {
                // Each row takes 12 points; when the next one would pass the page limit a fresh
                // page with header and column titles is started, and NovaPagina resets y.
                if (y + 12 > limite)
                {
                    NovaPagina();
                }

                string ultimaLeitura = r.Cells["DhUltimaLeitura"].Value is DateTime d
                    ? d.ToString("dd/MM/yyyy HH:mm")
                    : "-";


                graphics.DrawString(r.Cells["CodigoCx"].Value?.ToString() ?? "", font, PdfSharp.Drawing.XBrushes.Black, largura * 0.05, y);
                graphics.DrawString(ultimaLeitura, font, PdfSharp.Drawing.XBrushes.Black, largura * 0.30, y);
                graphics.DrawString(r.Cells["Dias"].Value?.ToString() ?? "", font, PdfSharp.Drawing.XBrushes.Black, largura * 0.75, y);

                y += 12;
            }

            // The footer needs about 22 points, since its second line is drawn at y + 10, so it
            // moves to a new page if that space would cross the limit.
            if (y + 22 > limite)
            {
                NovaPagina();
            }

            graphics.DrawString("-----------------", font, PdfSharp.Drawing.XBrushes.Black, largura * 0.05, y + 3);
            graphics.DrawString($"{DgvCaixas.RowCount} Caixas", font, PdfSharp.Drawing.XBrushes.Black, largura * 0.05, y + 10);

            var caminho = Path.Combine(BrinoNor.Conf.Config.ConfigSistema.CaminhoPdf, "Caixa.pdf");

            try
            {
                // Saving overwrites the same Caixa.pdf every time, so a copy held open elsewhere
                // makes this throw.
                document.Save(caminho);
                document.Close();
            }
            catch (Exception ex)
            {
                Global.Aviso($"Não foi possível salvar o PDF (ele está aberto?).\n\n{ex.Message}");
                // After a failed save, the method stops before the viewer or the send step.
                return;
            }

            if (checkBox1.Checked)
            {
                var v = new VisualizadorPdf(false);
                v.ListcaminhosPdf.Add(caminho);
                v.ShowDialog();
            }
            else
            {
                var lfunc = new Func.LocalizarFunc();
                lfunc.ShowDialog();
                // An empty Cel means no phone was chosen, so nothing is sent.
                if (lfunc.Cel.Length == 0) { return; }
                await WatsApp.SendPdfMensage("", lfunc.Cel, caminho, true);
            }

            void NovaPagina()
            {
                // ---------------- PÁGINA ----------------
                var page = document.AddPage();
                page.Size = PdfSharp.PageSize.A4;

                graphics = PdfSharp.Drawing.XGraphics.FromPdfPage(page);

                // ---------------- ÁREA ÚTIL ----------------
                var dadosimpressao = ConfigImpr.ImprNormal;
                largura = page.Width.Value;
                // The table starts 8 points below wherever the shared header drawing ends.
                y = BrinoNor.Impressao.PDF.AddCabeçario(page, graphics) + 8;

                // ---------------- CLIENTE ----------------
                font = new PdfSharp.Drawing.XFont("Arial", dadosimpressao.FontCabeçario, PdfSharp.Drawing.XFontStyleEx.Bold);

                graphics.DrawString("Cliente / Unidade: " + TxtCliente.Text, font, PdfSharp.Drawing.XBrushes.Black, largura * 0.05, y);

                var backgroundBrush = new PdfSharp.Drawing.XPen(PdfSharp.Drawing.XColors.Black);
                graphics.DrawRectangle(backgroundBrush, largura * 0.03, y - 10, largura * 0.93, 12);
                y += 15;

                // ---------------- ALTURA LIVRE ----------------
                var altura = page.Height.Value;
                double alturaRodape = (altura - y) - 10;
                // Working this through gives a limit of page height minus 14, whatever the header
                // size; for an 842-point A4 page, rows stop at 828.
                limite = y + alturaRodape - 4;

                // ---------------- CABEÇALHO ----------------
                graphics.DrawString("Caixa", font, PdfSharp.Drawing.XBrushes.Black, largura * 0.05, y);
                graphics.DrawString("Última leitura", font, PdfSharp.Drawing.XBrushes.Black, largura * 0.30, y);
                graphics.DrawString("Dias", font, PdfSharp.Drawing.XBrushes.Black, largura * 0.75, y);

                // The frame is drawn from the column titles down to the bottom margin, so it
                // encloses every row this page will hold.
                graphics.DrawRectangle(backgroundBrush, largura * 0.03, y - 10, largura * 0.93, alturaRodape + 15);
                y += 12;
            }
        }

        private void BtSair_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void AlterarEstadoCxToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var sel = DgvCaixas.SelectedRows.Cast<DataGridViewRow>().ToList();
            if (sel.Count == 0) { Global.Aviso("Selecione as caixas na lista."); return; }

            // The codes of the selected rows are joined the same way as the constructor input, for
            // example "12,7".
            var ids = string.Join(",", sel.Select(r => r.Cells["CodigoCx"].Value?.ToString()));

            using (var f = new AlterarEstado(ids))
            {
                Sombra.ShowDialogComSombra(f, this);
                if (!f.Alterou) return;

                Alterou = true;
                // The reload happens only after a confirmed change, which keeps Alterou and the
                // grid in step.
                Carregar();
            }
        }
    }
}
