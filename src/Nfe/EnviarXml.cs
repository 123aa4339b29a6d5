/*
 * Dialog for sending an NF-e: the user picks DANFE, XML or both (with an optional "Compactar"
 * box), then sends to the client or to themselves by WhatsApp or e-mail. InitializeComponent wires
 * each button's Click to the handlers below. The "Retornar" button closes the form.
 */
using System;
using System.IO.Compression;
using System.Windows.Forms;
using BrinoNor.Cliente;
using ACBrLib.Core;
using ACBrLib.Core.NFe;
using ACBrLib.Core.DFe;
using ACBrLib.NFe;
using MySqlConnector;

namespace BrinoNor.Nfe
{
    public partial class EnviarXml : Form
    {
        public string Cel = "";
        public EnviarXml()
        {
            InitializeComponent();
        }

        private void EnviarXml_Load(object sender, EventArgs e)
        {
            
        }

        private void BtEnviarWhatsAppCliente_Click(object sender, EventArgs e)
        {

        }

        private void BtEnviarEmailCliente_Click(object sender, EventArgs e)
        {
            
        }

        private void BtEnviarWhatsAppMim_Click(object sender, EventArgs e)
        {
            
        }

        private void BtEnviarEmailMim_Click(object sender, EventArgs e)
        {
            
        }

        private void BtCancelar_Click(object sender, EventArgs e)
        {
            // When the form was opened with ShowDialog, closing it this way gives the caller
            // DialogResult.Cancel.
            this.Close();
        }
    }
}
