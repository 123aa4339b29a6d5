/*
 * Dialog for a client's product: saving copies the shift checkboxes and order radio into the
 * public fields and sets Salvou, while cancelling closes with Salvou false.
 */
namespace BrinoNor.TabVendas
{
    public partial class EditarInfor : Form
    {
        /// <summary>
        /// These defaults are never copied into the checkboxes, so they hold only until a save.
        /// </summary>
        public bool Manha = true;
        public bool Tarde = true;
        public bool Secundario;
        public bool Salvou;

        public EditarInfor()
        {
            InitializeComponent();
            Tela.EstilizarDialogo(this, BtSalvar, BtSair);
        }

        private void BtSalvar_Click(object? sender, EventArgs e)
        {
            Secundario = RbSecundario.Checked;
            Manha = CbManha.Checked;
            Tarde = CbTarde.Checked;
            Salvou = true;
            Close();
        }

        private void BtSair_Click(object? sender, EventArgs e) => Close();
    }
}
