/*
 * Borderless, centered prompt that asks whether to print the invoices already issued or to
 * generate new ones. It stores the choice in the public field GerarNovaNotaFiscal before closing.
 * On load it shows the caller's message and swaps the plural button texts for singular ones when
 * the count is 1.
 */
using System;
using System.Windows.Forms;

namespace BrinoNor.Nfe
{
    public partial class PerguntarImprimir : Form
    {
        private string Msg { get; set; } = "";
        private int QntNot { get; set; }

        /// <summary>
        /// Defaults to false, so closing the form without either button reads the same as choosing
        /// to print.
        /// </summary>
        public bool GerarNovaNotaFiscal = false;

        public PerguntarImprimir(string _Msg, int _QntNota)
        {
            InitializeComponent();
            Msg = _Msg;
            QntNot = _QntNota;
        }

        private void PerguntarImprimir_Load(object sender, EventArgs e)
        {
            LbMsg.Text = Msg;
            // Only an exact count of 1 switches to singular wording; any other value, including 0,
            // keeps the designer's plural texts.
            if (QntNot == 1)
            {
                BtGerarNovasNotas.Text = "GERAR UMA NOVA NOTA FISCAL PRA ESSA VENDA";
                BtImprimir.Text = "IMPRIMIR A NOTA QUE JA FOI GERADA";
            }
        }

        private void BtImprimir_Click(object sender, EventArgs e)
        {
            GerarNovaNotaFiscal = false;
            Close();
        }

        private void BtGerarNovasNotas_Click(object sender, EventArgs e)
        {
            GerarNovaNotaFiscal = true;
            Close();
        }
    }
}
