/*
 * Lets the user pick which installed printer serves thermal receipts, normal pages and labels,
 * saving each choice as soon as its combo changes. Load fills the three combos, preselects the
 * names stored in ConfigImpr, then attaches the change handlers; each writes the name back into
 * ConfigImpr, calls the matching save and reports the result in the subtitle.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using BrinoNor.Impressao;
using BrinoNor.Properties;

namespace BrinoNor.Conf
{
    public partial class ConfigImpressao : Form
    {
        /// <summary>
        /// Stays true until Load finishes, so the change handlers skip saving until then.
        /// </summary>
        private bool Carregando = true;

        public ConfigImpressao()
        {
            InitializeComponent();
            Tela.EstilizarBotao(BtConfigImpNormal);
            Tela.EstilizarBotao(BtConfigImpNormalTermica);
        }

        private void ConfigImpressao_Load(object sender, EventArgs e)
        {
            // Lista as impressoras instaladas (inclui as virtuais, como PDFcreator).
            try
            {
                foreach (string impr in PrinterSettings.InstalledPrinters)
                {
                    CbTermica.Items.Add(impr);
                    CbNormal.Items.Add(impr);
                    CbEtiquetas.Items.Add(impr);
                }
            }
            catch (Exception ex)
            {
                // Selecionar still inserts the stored names below, so the current choices stay
                // visible.
                LbSub.Text = "Não foi possível listar as impressoras: " + ex.Message;
            }

            Selecionar(CbTermica, ConfigImpr.ImprTermica.NomeImpressora);
            Selecionar(CbNormal, ConfigImpr.ImprNormal.NomeImpressora);
            Selecionar(CbEtiquetas, ConfigImpr.TpImpr_Ter_A4_A5.NomeImprEtiqueta);

            CbTermica.SelectedIndexChanged += (a, b) =>
            {
                if (Carregando) return;
                // No selection is stored as an empty name, not null.
                ConfigImpr.ImprTermica.NomeImpressora = CbTermica.SelectedItem?.ToString() ?? "";
                Salvo(ConfigImpr.SaveConfig(TipoPapel.PapelTermico80));
            };
            CbNormal.SelectedIndexChanged += (a, b) =>
            {
                if (Carregando) return;
                ConfigImpr.ImprNormal.NomeImpressora = CbNormal.SelectedItem?.ToString() ?? "";
                // The normal printer is saved under TipoPapel.Papel_A5, the thermal one under
                // TipoPapel.PapelTermico80, and the label printer through its own save method.
                Salvo(ConfigImpr.SaveConfig(TipoPapel.Papel_A5));
            };
            CbEtiquetas.SelectedIndexChanged += (a, b) =>
            {
                if (Carregando) return;
                ConfigImpr.TpImpr_Ter_A4_A5.NomeImprEtiqueta = CbEtiquetas.SelectedItem?.ToString() ?? "";
                Salvo(ConfigImpr.SaveTipoImpr_Ter_A4_A5());
            };

            Carregando = false;
        }

        /// <summary>Seleciona uma impressora no combo; se ela não estiver instalada, ainda assim a mostra.</summary>
        private static void Selecionar(ComboBox combo, string nome)
        {
            // A blank stored name leaves the combo with no selection.
            if (string.IsNullOrWhiteSpace(nome)) return;
            // A stored printer that is not installed goes to the top of the list.
            if (!combo.Items.Contains(nome))
                combo.Items.Insert(0, nome);
            combo.SelectedItem = nome;
        }

        private void Salvo(bool ok)
        {
            // Green with the time in hours and minutes means saved; red means the save returned
            // false.
            LbSub.Text = ok ? "Salvo às " + DateTime.Now.ToString("HH:mm") : "Não foi possível salvar a impressora";
            LbSub.ForeColor = ok ? Color.FromArgb(90, 200, 120) : Color.FromArgb(255, 110, 110);
        }

        private void BtConfigImpNormal_Click(object sender, EventArgs e)
        {
            // Opens Visualização as a modal dialog with true for the normal printer; the thermal
            // button passes false. The form is disposed once the dialog closes.
            using (Visualização visualização = new(true))
                Sombra.ShowDialogComSombra(visualização, this);
        }

        private void BtConfigImpNormalTermica_Click(object sender, EventArgs e)
        {
            using (Visualização visualização = new(false))
                Sombra.ShowDialogComSombra(visualização, this);
        }
    }
}
