/*
 * Borderless picker that builds one button per caption passed in, stacks them 44 pixels apart, and
 * sets IdEscolha to the chosen caption's 1-based position before closing. Escape, or a left click
 * outside the window caught by an application-wide message filter, closes it with IdEscolha still
 * -1. The filter is added in the constructor and removed when the form closes.
 */
using BrinoNor;

/// <summary>
/// Popup de escolha de outros tipos de impressão.
///
/// Aceita N opções fornecidas pelo chamador e devolve o índice da escolha
/// (1..N). -1 quando o usuário fecha sem escolher (Esc ou click fora).
/// </summary>
public class OutrosTipoImpressão : Form
{
    private readonly ClickForaDoFormulario Filtro;

    public int IdEscolha { get; private set; } = -1;

    public OutrosTipoImpressão(List<string> _Options)
    {
        // ---- Janela nativa pequena, sem bordas do sistema --------------------
        Text = "Escolha uma opção";
        StartPosition = FormStartPosition.CenterParent;
        FormBorderStyle = FormBorderStyle.None;
        ShowInTaskbar = false;
        TopMost = true;
        KeyPreview = true;
        // Form padding of 2 leaves a 2-pixel strip of this colour around the docked panel, which
        // shows as a border.
        BackColor = Tela.Azul;     // faixa de 2px vira borda
        Font = new Font("Segoe UI", 10F);
        Padding = new Padding(2);

        var painel = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = Tela.FundoPainel,
            Padding = new Padding(14, 12, 14, 14),
        };
        Controls.Add(painel);

        // Título
        var lblTitulo = new Label
        {
            Text = "OUTROS TIPOS DE IMPRESSÃO",
            Dock = DockStyle.Top,
            Height = 32,
            ForeColor = Color.White,
            Font = new Font("Segoe UI", 11F, FontStyle.Bold),
        };

        // ---- Gera um botão pra cada opção -----------------------------------
        int vTabIndex = 1;
        int vAuxiliar = 0;

        var flow = new Panel { Dock = DockStyle.Fill };

        foreach (var vNomeBtn in _Options)
        {
            // Copied into a new local on each pass, so each click handler keeps its own number: 1
            // for the first option, 2 for the second.
            int vEscolha = vTabIndex++;
            var btn = new Button
            {
                Text = vNomeBtn,
                Location = new Point(0, vAuxiliar),
                Size = new Size(320, 40),
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(10, 0, 0, 0),
                Font = new Font("Segoe UI", 10F, FontStyle.Bold),
                TabIndex = vEscolha,
            };
            Tela.EstilizarBotao(btn);

            btn.Click += (s, e) =>
            {
                IdEscolha = vEscolha;
                Close();
            };

            flow.Controls.Add(btn);
            // Buttons are 40 high and placed by hand; stepping 44 leaves a 4-pixel gap.
            vAuxiliar += 44;
        }

        painel.Controls.Add(flow);
        // Added after the fill panel, so docking places the title at the top first and the fill
        // panel takes the space below it.
        painel.Controls.Add(lblTitulo);

        // Width is 320 plus 2+2 form padding and 14+14 panel padding. Height adds the 32 title,
        // 12+14 panel padding and 2+2 form padding. With three options: 132+32+26+4 = 194.
        ClientSize = new Size(320 + 32, vAuxiliar + 32 + 26 + 4);

        // ---- ESC fecha ------------------------------------------------------
        KeyDown += (s, e) =>
        {
            if (e.KeyCode == Keys.Escape)
            {
                // KeyPreview lets the form see Escape before the focused button does;
                // SuppressKeyPress keeps the key from reaching that button.
                e.Handled = e.SuppressKeyPress = true;
                Close();
            }
        };

        // ---- Clique fora da janela fecha ------------------------------------
        Filtro = new ClickForaDoFormulario(this);
        Application.AddMessageFilter(Filtro);
        FormClosed += (s, e) => Application.RemoveMessageFilter(Filtro);
    }

    // Filtro de mensagens do Windows Forms
    private class ClickForaDoFormulario : IMessageFilter
    {
        private readonly Form Form;

        public ClickForaDoFormulario(Form f) => Form = f;

        public bool PreFilterMessage(ref Message m)
        {
            const int WM_LBUTTONDOWN = 0x0201;

            if (m.Msg == WM_LBUTTONDOWN && !Form.IsDisposed)
            {
                var frm = this.Form;
                Point ptTela = Control.MousePosition;
                Rectangle rectForm = frm.Bounds;
                if (!rectForm.Contains(ptTela))
                {
                    Form.Close();
                }
            }

            // Returning false lets every click go on to its target, including the one that closed
            // the form.
            return false;
        }
    }
}
