using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor
{
    /// Diálogo modal com o form de trás escurecido: uma janela preta
    /// semitransparente e desabilitada cobre o dono, e o diálogo abre por cima dela.
    public static class Sombra
    {
        public static DialogResult ShowDialogComSombra(this Form dialogo, Control dono)
        {
            // Sem dono, usa a form ativa; de um controle, usa a form de topo dele.
            Form? atras = dono is Form fdono && fdono.TopLevel
                ? fdono
                : dono is null ? Form.ActiveForm : dono.TopLevelControl as Form;

            // With no visible owner, or with it minimized, there is no area to darken: the dialog
            // opens normally.
            if (atras is null || atras.IsDisposed || !atras.Visible || atras.WindowState == FormWindowState.Minimized)
                return atras is null ? dialogo.ShowDialog() : dialogo.ShowDialog(atras);

            // Bounds copies the owner's position and size at opening; the layer does not follow it
            // if it moves.
            var escuro = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.Manual,
                ShowInTaskbar = false,
                BackColor = Color.Black,
                Opacity = 0.55,
                Bounds = atras.Bounds
            };

            try
            {
                // A camada escura fica por cima do dono e não recebe entrada.
                escuro.Show(atras);
                // Disabled after Show, the layer lets no click through while the dialog is open.
                escuro.Enabled = false;
                // The dialog's owner is the dark layer, which keeps the dialog above it and the
                // layer above the owner.
                return dialogo.ShowDialog(escuro);
            }
            finally
            {
                // Close and Dispose in finally remove the layer even if ShowDialog throws.
                escuro.Close();
                escuro.Dispose();

                // Devolve o foco ao dono, se ele ainda estiver de pé.
                if (!atras.IsDisposed && atras.Visible)
                    atras.Activate();
            }
        }
    }
}
