/*
 * Collects extra NF-e details (issuer, nature of operation, plate, freight mode and note) and
 * passes them, with the order list and destination state, to EmissaoNfe.EmitirNfe. The plate,
 * operation type, freight text and note are remembered between uses in a text file. The file is
 * written on each send and read back on load. Its fields are joined by the character 'ᓠ', so the
 * load and save steps must keep the same four-field order.
 */
using BrinoNor.Conf;
using BrinoNor.Nfe;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace BrinoNor.Acertos
{
    public partial class OutrasInfNfe : Form
    {
        string ListPedidos;
        List<KeyValuePair<int, string>> ListMdlFrete { get; set; }
        string UfDestino;
        /// <summary>
        /// Holds the last values used, as four fields split by 'ᓠ': plate, operation type, freight
        /// text, note.
        /// </summary>
        private const string ArquivoUltimosDados =@"C:\Microsoft Explorer\Usuarios pt-BR\NfeTest.txt";

        public OutrasInfNfe(string listPedidos, string ufDestino)
        {
            InitializeComponent();
            ListPedidos = listPedidos;
            UfDestino = ufDestino;
            // Modalidade do frete da NF-e (modFrete).
            ListMdlFrete = [new(0, "EMITENTE (CIF)"), new(1, "DESTINATÁRIO (FOB)"), new(2, "TERCEIROS"), new(9, "SEM FRETE")];
        }
       
        private void OutrasInfNfe_Load(object sender, EventArgs e)
        {
            CbEmissorNfe.Items.AddRange(Config.ListEmissorNfe.Select(x => x.Nome).ToArray());
            // Needs Config.ListEmissorNfe to have at least one entry; setting SelectedIndex 0 on
            // an empty combo throws ArgumentOutOfRangeException.
            CbEmissorNfe.SelectedIndex = 0;
            CmbTipoNfe.Items.Add("VENDA");
            CmbTipoNfe.Items.Add("SIMPLES REMESSA");
            // Combo positions match ListMdlFrete positions, so Button1_Click maps the index back
            // to the modFrete key, e.g. index 3 gives 9.
            CmbFreteConta.Items.AddRange(ListMdlFrete.Select(x => x.Value).ToArray());
            CmbFreteConta.SelectedIndex = 0;
            CmbTipoNfe.SelectedIndex = 0;
         
            try
            {
                if (!File.Exists(ArquivoUltimosDados))
                    return;
                var t = File.ReadAllText(ArquivoUltimosDados).Split('ᓠ');
                // A file that does not split into exactly four parts is ignored and the defaults
                // stay.
                if (t.Length != 4)
                    return;
                TxtPlaca.Text = t[0];
                // A saved text is selected only if it is still one of the items; otherwise the
                // default selection is kept.
                if (CmbTipoNfe.Items.Contains(t[1]))
                    CmbTipoNfe.SelectedItem = t[1];
                if (CmbFreteConta.Items.Contains(t[2]))
                    CmbFreteConta.SelectedItem = t[2];
                TxtObs.Text = t[3];
            }
            catch { }
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            // The separator is stripped from free text so the saved file always splits back into
            // four fields.
            TxtObs.Text = TxtObs.Text.Replace("ᓠ", "");
            TxtPlaca.Text = TxtPlaca.Text.Replace("ᓠ", "");
            var s = TxtPlaca.Text + "ᓠ" + CmbTipoNfe.Text + "ᓠ" + CmbFreteConta.Text + "ᓠ" + TxtObs.Text;
            // Save errors are swallowed, so the NF-e is still sent if the file cannot be written.
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ArquivoUltimosDados));
                File.WriteAllText(ArquivoUltimosDados, s);
            }
            catch { }
            // This check runs after saving, so the values are remembered even when the user must
            // still choose.
            if (CbEmissorNfe.SelectedIndex < 0 || CmbFreteConta.SelectedIndex < 0)
            {
                Global.Aviso("Escolha o emissor e o frete.");
                return;
            }
            // SimplesRemessa is true for the second item, "SIMPLES REMESSA". IdEmissor uses the
            // same index because the combo was filled from Config.ListEmissorNfe in order.
            OutrasInforNfe InfoNfe = new OutrasInforNfe
            {
                Placa = TxtPlaca.Text,
                SimplesRemessa = CmbTipoNfe.SelectedIndex == 1,
                IdFrete = ListMdlFrete[CmbFreteConta.SelectedIndex].Key,        
                Obs = TxtObs.Text,
                IdEmissor = Config.ListEmissorNfe[CbEmissorNfe.SelectedIndex].Id,
            };
            EmissaoNfe.EmitirNfe(ListPedidos, this, InfoNfe.IdEmissor, UfDestino, InfoNfe);
        }

        private void BtCancelar_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
