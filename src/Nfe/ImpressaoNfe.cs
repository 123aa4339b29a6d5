/*
 * Printer-choice dialog for a batch of notes. On load it lists the installed printers and shows
 * the saved preview setting. The print button passes every note's XML path, the issuer id, the
 * preview flag and the chosen printer name to EmissaoNfe.ImprimirDanf, then closes the form.
 */
using BrinoNor.Conf;
using static BrinoNor.Conf.ConfigGerais;
using BrinoNor.Impressao;
using System.Drawing.Printing;
using System.Linq.Expressions; 
#pragma warning disable CA1416

namespace BrinoNor.Nfe
{
    public partial class ImpressaoNfe : Form
    {
        readonly List<InfEnvioNfe> ListNfe;
        readonly int IdEmissor;

        public ImpressaoNfe(List<InfEnvioNfe> _ListNfe, int _IdEmissor)
        {
            InitializeComponent();
            ListNfe = _ListNfe;
            IdEmissor = _IdEmissor;
        }

        private void Impressao_Load(object sender, EventArgs e)
        {
            foreach (string impressora in PrinterSettings.InstalledPrinters)
            {
                _ = CbImpressora.Items.Add(impressora);
            }
            // The saved printer is preselected only if it is installed; otherwise nothing is
            // selected and an empty printer name is passed on.
            if (CbImpressora.Items.Contains(ConfigImpr.ImprNormal.NomeImpressora))
            {
                CbImpressora.SelectedItem = ConfigImpr.ImprNormal.NomeImpressora;
            }

            CbVisualizar.Checked = ConfigGeral.Config_Nf.VisualizarImpressao;
            // The handler is subscribed after the initial assignment, so loading the form does not
            // write the setting back. The in-memory copy changes only when saving succeeds.
            CbVisualizar.CheckedChanged += (a, b) =>
            {
                if (ConfigGerais.SetConfigGeral<bool>(x => x.Config_Nf.VisualizarImpressao, CbVisualizar.Checked))
                {
                    ConfigGeral.Config_Nf.VisualizarImpressao = CbVisualizar.Checked;
                }
            };
        }

        private void BtImprimir_Click(object sender, EventArgs e)
        {
            // Se visualizar, abrir a prévia SÍNCRONA no próprio fluxo (UI thread)
            if (CbVisualizar.Checked)
            {
                EmissaoNfe.ImprimirDanf(ListNfe.Select(x => x.CaminhoXml).ToList(),
                    IdEmissor.ToString(), CbVisualizar.Checked, CbImpressora.Text);
                Close();
                return;
            }
            // Without preview, printing runs on a pool thread, so the printer name is read from
            // the combo beforehand and the form closes without waiting.
            string impressora = CbImpressora.Text;
            _ = Task.Run(() =>
            {
                EmissaoNfe.ImprimirDanf(ListNfe.Select(x => x.CaminhoXml).ToList(),
                    IdEmissor.ToString(), CbVisualizar.Checked, impressora);
            });
            Close();
        }

        private void BtSair_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
