/*
 * Draws the printed header at the top of a page and handles the form controls that choose the
 * printer and each print kind's paper type. ImprimirCabeçarioImprNormal builds the address,
 * contact and email text from ConfigImpr.ImprNormal, then hands it to one of three layouts: logo
 * beside name, logo centred above name, or name only. Each layout draws its text and a border with
 * the page's Graphics and returns an int height, or -1 when there is no Graphics. The two
 * radio-button handlers share the BloquearCheckRbTpImpr flag so that setting a radio from code
 * does not write the setting back.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Text.Json;
using System.IO;
using System.Net.Http;
using System.Windows.Forms;

namespace BrinoNor.Impressao
{
    public partial class Imprimir : Form
    {
        /// <summary>
        /// "Ender: " is 7 characters, so the length test below is only true if at least one address
        /// part was appended. With no address, the prefix is dropped and the UF is not printed.
        /// </summary>
        public static int ImprimirCabeçarioImprNormal(PrintPageEventArgs e, ConfigImpr configImpr)
        {
            if (e.Graphics == null) return -1;
            DadosImpressao i = ConfigImpr.ImprNormal;
            string _config = "Ender: ";
            if (i.Ender.Length > 0) _config += i.Ender + "  -  ";
            if (i.Bairro.Length > 0) _config += i.Bairro + "  -  ";
            if (i.Municipio.Length > 0) _config += i.Municipio + "  -  ";

            // The UF always ends the address line, after the last "  -  " separator, e.g. "Ender:
            // Rua A  -  Centro  -  SP".
            if (_config.Length > 7) _config += i.Uf + "\n";
            else _config = "";

            if (i.Cel_1.Length > 0)
            {
                _config += "Contato: " + i.Cel_1;
                if (i.MostrarFrenteCel_1.Length > 0) _config += "  " + i.MostrarFrenteCel_1;
            }
            // The second phone is printed only when a first one exists, joined by a vertical bar.
            if (i.Cel_1.Length > 0 && i.Cel_2.Length > 0)
            {
                _config += "   |   " + i.Cel_2;
                if (i.MostrarFrenteCel_2.Length > 0) _config += "  " + i.MostrarFrenteCel_2;
            }
            if (i.Email.Length > 0) _config += "\nEmail: " + i.Email;

            // Any header type other than Logo_Nome or Logo falls through to the name-only layout.
            if (i.TipoCabeçario.Equals(TipoCabeçario.Logo_Nome))
            {
                return ImprimirCabeçarioImprNormal_LogoNome(e, configImpr, _config);
            }
            if (i.TipoCabeçario.Equals(TipoCabeçario.Logo))
            {
                return ImprimirCabeçarioImprNormal_Logo(e, configImpr, _config);
            }
            return ImprimirCabeçarioImprNormal_Nome(e, configImpr, _config);
        }
        /// <summary>
        /// Logo on the left, scaled to fit a 100 px box at (15,15), with the name and header text
        /// beside it. The name is drawn at y = 8 and the header starts just below the name's
        /// height.
        /// </summary>
        public static int ImprimirCabeçarioImprNormal_LogoNome(PrintPageEventArgs e, ConfigImpr configImpr, string Cabeçario)
        {
            if (e.Graphics == null) return -1;

            DadosImpressao i = ConfigImpr.ImprNormal;
            int y = 8;
            Font fonte = new Font("Arial", (float)i.FontCabeçario, FontStyle.Bold);
            // The box height starts as the header text height plus 20, grows by the name height,
            // and is raised to the logo height plus 20 if the logo is taller.
            double h = e.Graphics.MeasureString(Cabeçario, fonte).Height + 20;

            if (i.Nome.Length > 0)
            {
                fonte = new Font("Arial", (float)i.FontNome, FontStyle.Bold);
                double NomeH = e.Graphics.MeasureString(i.Nome, fonte).Height;
                h += NomeH;
                y += (int)NomeH;
            }
            int x = 10;
            SolidBrush brush = new SolidBrush(Color.Black);

            // The stored path encodes backslashes as "#*#", so they are restored before the file
            // check. A missing file just leaves the text at x = 10.
            string _path = i.PathLogo.Replace("#*#", "\\");
            if (File.Exists(_path))
            {
                Image _imagem = ResizeTo100(Image.FromFile(_path));

                e.Graphics.DrawImage(_imagem, 15, 15);
                if (h < _imagem.Height + 20) h = _imagem.Height + 20;

                // The text starts 30 px right of the logo's left edge plus its width, e.g. a 100
                // px wide logo puts it at x = 130.
                x = _imagem.Width + 30;
            }

            // Se não tem cabeçario.
            if (Cabeçario.Length == 0) return 0;
            // Imprimir apenas o NOME na primeira linha.
            if (i.Nome.Length > 0)
            {
                fonte = new Font("Arial", (float)i.FontNome, FontStyle.Bold);
                e.Graphics.DrawString(i.Nome, fonte, brush, new Point(x, 08));
            }

            // Imprimi Cabeçario.
            fonte = new Font("Arial", (float)i.FontCabeçario, FontStyle.Bold);
            e.Graphics.DrawString(Cabeçario, fonte, brush, new Point(x, y));

            // Imprime a Borda ao redor do cabeçario.
            e.Graphics.DrawRectangle(new Pen(brush), 5, 5, configImpr.Width, (float)h);

            // The returned height is the border height plus a 10 px margin.
            return (int)h + 10;
        }
        /// <summary>
        /// Logo centred at the top, with the name and header text below it and the border starting
        /// under the logo.
        /// </summary>
        public static int ImprimirCabeçarioImprNormal_Logo(PrintPageEventArgs e, ConfigImpr configImpr, string Cabeçario)
        {
            if (e.Graphics == null) return -1;

            DadosImpressao i = ConfigImpr.ImprNormal;
            // Without a logo file, the border stays at y = 15 and the text starts at y = 0.
            int Borda = 15;
            int y = 0;
            int x = 10;
            Font fonte = new Font("Arial", (float)i.FontCabeçario, FontStyle.Bold);
            double h = e.Graphics.MeasureString(Cabeçario, fonte).Height + 5;

            if (i.Nome.Length > 0)
            {
                fonte = new Font("Arial", (float)i.FontNome, FontStyle.Bold);
                double NomeH = e.Graphics.MeasureString(i.Nome, fonte).Height;
                h += NomeH;
            }

            SolidBrush brush = new SolidBrush(Color.Black);

            string _path = i.PathLogo.Replace("#*#", "\\");
            if (File.Exists(_path))
            {
                Image _imagem = Image.FromFile(_path);

                // Images wider than the page or taller than 100 px are shrunk by
                // RedimensionarImagem. Smaller ones are drawn at their own size. Either way the
                // text starts 33 px and the border 30 px below the image's height, counted from
                // the top of the page.
                if (_imagem.Width > configImpr.Width || _imagem.Height > 100)
                {
                    Image _teste = RedimensionarImagem(_imagem, configImpr);
                    e.Graphics.DrawImage(_teste, (configImpr.Width / 2) - (_teste.Width / 2), 15);
                    y = _teste.Height + 33;
                    Borda = _teste.Height + 30;
                }
                else
                {
                    e.Graphics.DrawImage(_imagem, (configImpr.Width / 2) - (_imagem.Width / 2), 15);
                    y = _imagem.Height + 33;
                    Borda = _imagem.Height + 30;
                }
            }

            // Se não tem cabeçario.
            if (Cabeçario.Length == 0) return y;
            // Imprimir apenas o NOME na primeira linha. 
            if (i.Nome.Length > 0)
            {
                fonte = new Font("Arial", (float)i.FontNome, FontStyle.Bold);
                e.Graphics.DrawString(i.Nome, fonte, brush, new Point(x, y));
                y += (int)e.Graphics.MeasureString(i.Nome, fonte).Height;
            }

            // Imprimi Cabeçario.
            fonte = new Font("Arial", (float)i.FontCabeçario, FontStyle.Bold);
            e.Graphics.DrawString(Cabeçario, fonte, brush, new Point(x, y));

            // Imprime a Borda ao redor do cabeçario.
            e.Graphics.DrawRectangle(new Pen(brush), 5, Borda, configImpr.Width, (float)h);

            // The returned value covers the border's top offset, its height and a 5 px margin.
            return (int)(Borda + h) + 5;
        }
        /// <summary>
        /// Name-only layout: the name sits at y = 8 and the header text goes under it. An empty
        /// header returns 8 without drawing anything.
        /// </summary>
        public static int ImprimirCabeçarioImprNormal_Nome(PrintPageEventArgs e, ConfigImpr configImpr, string Cabeçario)
        {
            if (e.Graphics == null) return -1;

            DadosImpressao i = ConfigImpr.ImprNormal;
            int y = 8;
            int x = 10;
            Font fonte = new Font("Arial", (float)i.FontCabeçario, FontStyle.Bold);
            double h = e.Graphics.MeasureString(Cabeçario, fonte).Height;
            SolidBrush brush = new SolidBrush(Color.Black);

            // Se não tem cabeçario.
            if (Cabeçario.Length == 0) return y;
            // Imprimir apenas o NOME na primeira linha.
            if (i.Nome.Length > 0)
            {
                fonte = new Font("Arial", (float)i.FontNome, FontStyle.Bold);
                e.Graphics.DrawString(i.Nome, fonte, brush, new Point(x, 08));
                double NomeH = e.Graphics.MeasureString(i.Nome, fonte).Height;
                h += NomeH;
                y += (int)NomeH;
            }

            // Imprimi Cabeçario.
            fonte = new Font("Arial", (float)i.FontCabeçario, FontStyle.Bold);
            e.Graphics.DrawString(Cabeçario, fonte, brush, new Point(x, y));

            // Imprime a Borda ao redor do cabeçario.
            e.Graphics.DrawRectangle(new Pen(brush), 5, 5, configImpr.Width, (float)(h + 5));

            // Returns the text height plus 15, which is 10 more than the border's own height of h
            // + 5.
            return (int)h + 15;
        }
        /// <summary>
        /// Draws a single horizontal line across the page width at height Y, starting at x = 0.
        /// </summary>
        public static void ImprimirPontos(PrintPageEventArgs e, int Y, SolidBrush brush)
        {
            if (e.Graphics == null) return;
            e.Graphics.DrawLine(new Pen(brush), 0, Y, configImpr.Width, Y);
        }
        /// <summary>
        /// Cancelling the dialog leaves Impressora unchanged.
        /// </summary>
        private void BtSelecionarImpr_Click(object sender, EventArgs e)
        {
            PrintDialog pd = new PrintDialog();
            if (pd.ShowDialog() == DialogResult.OK)
            {
                Impressora = pd.PrinterSettings.PrinterName;
            }
        }
        /// <summary>
        /// Scales the image so its longer side becomes 100 px while keeping the aspect ratio. For
        /// example, 400x200 gives w = 100 and h = 200 * (100/400) = 50.
        /// </summary>
        public static Image ResizeTo100(Image image)
        {
            int w, h;
            if (image.Width > image.Height)
            {
                w = 100;
                h = (int)(image.Height * (100.0f / image.Width));
            }
            else
            {
                h = 100;
                w = (int)(image.Width * (100.0f / image.Height));
            }

            // Very thin images could round a side to 0, and a Bitmap cannot be created with zero
            // size.
            w = Math.Max(w, 1);
            h = Math.Max(h, 1);

            Bitmap result = new Bitmap(w, h);

            using (Graphics g = Graphics.FromImage(result))
            {
                // Nearest-neighbour copies pixels without smoothing.
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                g.DrawImage(image, 0, 0, w, h);
            }

            return result;
        }
        /// <summary>
        /// First fits the width to the page width minus 30, then caps the height by paper type: 100
        /// for A5 and thermal, 150 for A4. For example, Width 300 gives 270, and a 540x400 image
        /// becomes 270x200. On A4 that becomes 202x150 (270 * 150/200 = 202.5, truncated).
        /// </summary>
        public static Image RedimensionarImagem(Image image, ConfigImpr configImpr)
        {
            int w = image.Width;
            int h = image.Height;

            // Se a largura da imagem for maior que a largura do papel de impressão, redimensiona.
            float papelWidth = configImpr.Width - 30;

            if (image.Width > papelWidth)
            {
                w = (int)papelWidth;
                h = (int)(image.Height * (papelWidth / image.Width));
            }

            // Other paper types get only the width fit.
            if (configImpr.TipoPapel == TipoPapel.Papel_A5)
            {
                if (h > 100)
                {
                    // The width is scaled by the ratio of the height after the width fit.
                    w = (int)(w * (100.0f / h));
                    h = 100;
                }
            }
            else if (configImpr.TipoPapel == TipoPapel.Papel_A4)
            {
                if (h > 150)
                {
                    w = (int)(w * (150.0f / h));
                    h = 150;
                }
            }
            else if (configImpr.TipoPapel == TipoPapel.Térmica)
            {
                if (h > 100)
                {
                    w = (int)(w * (100.0f / h));
                    h = 100;
                }
            }

            w = Math.Max(w, 1);
            h = Math.Max(h, 1);

            Bitmap result = new Bitmap(w, h);

            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                g.DrawImage(image, 0, 0, w, h);
            }

            return result;
        }
        /// <summary>
        /// Stores the chosen paper type (0 thermal, 1 A4, 2 A5) for whichever print kind is
        /// selected, then saves it. The block flag keeps this from running while
        /// RbImpressao_CheckedChanged sets a paper radio from code.
        /// </summary>
        private void RbTipoImpressao_CheckedChanged(object sender, EventArgs e)
        {
            if (BloquearCheckRbTpImpr == true) return;
            // CheckedChanged also fires on the radio being unchecked. Only the newly checked one
            // is handled, so the save runs once.
            if (!((RadioButton)sender).Checked) return;
            BloquearCheckRbTpImpr = true;

            // The landscape option is only enabled when A5 is selected.
            CbPaisagem.Enabled = RbNormalA5.Checked;
            // Any selection other than thermal or A4 counts as 2 (A5).
            int _IdTipo = RbTermica.Checked ? 0 : RbNormalA4.Checked ? 1 : 2;

            if (RbPedidos.Checked)
            {
                ConfigImpr.TpImpr_Ter_A4_A5.Pedidos = _IdTipo;
            }
            else if (RbProdDetalhado.Checked)
            {
                ConfigImpr.TpImpr_Ter_A4_A5.Prod_Det = _IdTipo;
            }
            else if (RbTotalPed.Checked)
            {
                ConfigImpr.TpImpr_Ter_A4_A5.TotalPed = _IdTipo;
            }
            else if (RbTotalProd.Checked)
            {
                ConfigImpr.TpImpr_Ter_A4_A5.TotalProd = _IdTipo;
            }
            else if (RbSomenteQntSimples.Checked)
            {
                ConfigImpr.TpImpr_Ter_A4_A5.SomenteQnt = _IdTipo;
            }
            else if (RbSomenteQntCompleta.Checked)
            {
                ConfigImpr.TpImpr_Ter_A4_A5.SomenteQntCompl = _IdTipo;
            }
            else if (RbOutrosTiposImpr.Checked && IdOutrosTipoImpressao == 1)
            {
                ConfigImpr.TpImpr_Ter_A4_A5.SomaProdutos = _IdTipo;
            }
            else if (RbOutrosTiposImpr.Checked && IdOutrosTipoImpressao == 2)
            {
                ConfigImpr.TpImpr_Ter_A4_A5.TotalCliente = _IdTipo;
            }
            ConfigImpr.SaveTipoImpr_Ter_A4_A5();
            BloquearCheckRbTpImpr = false;
        }
        /// <summary>
        /// When the print kind changes, checks the paper radio stored for that kind.
        /// </summary>
        private void RbImpressao_CheckedChanged(object sender, EventArgs e)
        {
            if (BloquearCheckRbTpImpr == true) return;
            if (!((RadioButton)sender).Checked) return;

            // Pega eu qual tipo de Impressão esta selecionada.
            int _IdTipo = 0;
            if (RbPedidos.Checked)
            {
                _IdTipo = ConfigImpr.TpImpr_Ter_A4_A5.Pedidos;
            }
            else if (RbProdDetalhado.Checked)
            {
                _IdTipo = ConfigImpr.TpImpr_Ter_A4_A5.Prod_Det;
            }
            else if (RbTotalPed.Checked)
            {
                _IdTipo = ConfigImpr.TpImpr_Ter_A4_A5.TotalPed;
            }
            else if (RbTotalProd.Checked)
            {
                _IdTipo = ConfigImpr.TpImpr_Ter_A4_A5.TotalProd;
            }
            else if (RbSomenteQntSimples.Checked)
            {
                _IdTipo = ConfigImpr.TpImpr_Ter_A4_A5.SomenteQnt;
            }
            else if (RbSomenteQntCompleta.Checked)
            {
                _IdTipo = ConfigImpr.TpImpr_Ter_A4_A5.SomenteQntCompl;
            }
            else if (RbOutrosTiposImpr.Checked && IdOutrosTipoImpressao == 1)
            {
                _IdTipo = ConfigImpr.TpImpr_Ter_A4_A5.SomaProdutos;
            }
            else if (RbOutrosTiposImpr.Checked && IdOutrosTipoImpressao == 2)
            {
                _IdTipo = ConfigImpr.TpImpr_Ter_A4_A5.TotalCliente;
            }

            // Setting the flag first makes RbTipoImpressao_CheckedChanged return early, so
            // restoring the radio does not save the value back. A stored value outside 0–2 leaves
            // the radios as they are.
            BloquearCheckRbTpImpr = true;
            if (_IdTipo == 0) RbTermica.Checked = true;
            else if (_IdTipo == 1) RbNormalA4.Checked = true;
            else if (_IdTipo == 2) RbNormalA5.Checked = true;
            BloquearCheckRbTpImpr = false;
        }
        /// <summary>
        /// Releases the form's components container when disposing, before the base Form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
