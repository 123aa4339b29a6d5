/*
 * Dialog that collects a route, shift and order choice; Save copies the control states into the
 * public fields and closes, while Cancel closes leaving the fields at their defaults.
 */
namespace BrinoNor.TabCompra
{
    public partial class EditarInfor : Form
    {
        public bool Primario = true;
        public bool Manha = true;
        public bool Tarde = true;
        /// <summary>
        /// Stays -1 when the dialog is cancelled, so callers can tell no route was saved.
        /// </summary>
        public int CodRota = -1;

        public EditarInfor()
        {
            InitializeComponent();
            Tela.EstilizarDialogo(this, BtSalvar, BtSair);

        }


        private void BtSalvar_Click(object sender, EventArgs e)
        {
            if (comboBox1.SelectedIndex < 0)
            {
                Global.Aviso("Escolha a rota.");
                return;
            }
            // The combo index maps straight into ListRotasForn, so the items must be loaded in
            // that list's order.
            CodRota = Conf.Config.ListRotasForn[comboBox1.SelectedIndex].Id;
            Primario = RbPrimario.Checked;
            Manha = CbManha.Checked;
            Tarde = CbTarde.Checked;
            Close();
        }

        private void BtSair_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
