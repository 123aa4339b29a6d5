/*
 * Builds a borderless dialog for the database password: a masked text box, five action buttons and
 * a status label. Each action handler calls SenhaBanco and reports the outcome through Mostrar, in
 * green on success and in red with the returned error otherwise. GERAR only fills the box, while
 * the other actions test, store or change the password. USAR tests the text before saving it, but
 * TROCAR sends it to the server without testing it here first.
 */
using BrinoNor.Conf;

namespace BrinoNor
{
    /// <summary>
    /// SENHA DO BANCO (Configurações internas): gerar uma senha, testar, usar nesta máquina,
    /// trocar no servidor ou voltar à padrão. O resultado de cada botão aparece embaixo.
    /// </summary>
    public class SenhaBancoForm : Form
    {
        /// <summary>
        /// The box starts masked; CbMostrar switches PasswordChar between this bullet and '\0',
        /// which shows the plain text.
        /// </summary>
        internal readonly TextBox TxtSenha = new() { Font = new Font("Segoe UI", 12f), BorderStyle = BorderStyle.FixedSingle, Location = new Point(20, 70), Size = new Size(400, 34), PasswordChar = '●' };
        internal readonly CheckBox CbMostrar = new() { Text = "MOSTRAR", ForeColor = Color.Silver, AutoSize = true, Location = new Point(430, 76) };
        internal readonly Button BtGerar = new() { Text = "GERAR", Location = new Point(20, 120), Size = new Size(120, 40) };
        internal readonly Button BtTestar = new() { Text = "TESTAR", Location = new Point(150, 120), Size = new Size(120, 40) };
        internal readonly Button BtUsar = new() { Text = "USAR NESTA MÁQUINA", Location = new Point(280, 120), Size = new Size(230, 40) };
        internal readonly Button BtTrocar = new() { Text = "TROCAR NO SERVIDOR", Location = new Point(20, 170), Size = new Size(250, 40) };
        internal readonly Button BtPadrao = new() { Text = "VOLTAR PARA A PADRÃO", Location = new Point(280, 170), Size = new Size(230, 40) };
        internal readonly Button BtFechar = new() { Text = "FECHAR", Location = new Point(390, 290), Size = new Size(120, 40) };
        internal readonly Label LbStatus = new() { ForeColor = Color.Silver, Location = new Point(20, 222), Size = new Size(490, 60) };

        public SenhaBancoForm()
        {
            Text = "Senha do banco";
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(530, 345);
            ShowInTaskbar = false;
            Font = new Font("Segoe UI", 10f);
            Label titulo = new() { Text = "SENHA DO BANCO", Font = new Font("Segoe UI", 14f, FontStyle.Bold), ForeColor = Color.White, AutoSize = true, Location = new Point(20, 16) };
            // The user, host and port come from the system config, and the suffix tells whether a
            // custom password or the default one is in effect.
            Label usuario = new() { Text = $"Usuário {Config.ConfigSistema.Usuario} em {Config.ConfigSistema.Host}:{Config.ConfigSistema.Porta}" + (SenhaBanco.Personalizada ? " (senha própria)" : " (senha padrão)"), ForeColor = Tela.TextoSuave, AutoSize = true, Location = new Point(20, 46) };
            Controls.AddRange(new Control[] { titulo, usuario, TxtSenha, CbMostrar, BtGerar, BtTestar, BtUsar, BtTrocar, BtPadrao, LbStatus, BtFechar });
            Tela.EscalarPorDpi(this);
            Tela.EstilizarDialogo(this, BtUsar, BtFechar);
            Tela.EstilizarBotao(BtGerar);
            Tela.EstilizarBotao(BtTestar);
            Tela.EstilizarBotao(BtTrocar, Tela.Laranja);
            Tela.EstilizarBotao(BtPadrao);
            // Only a custom password is loaded into the box. With the default in effect the box
            // stays empty, so the default is never displayed.
            TxtSenha.Text = SenhaBanco.Personalizada ? SenhaBanco.Atual : "";
            CbMostrar.CheckedChanged += (s, e) => TxtSenha.PasswordChar = CbMostrar.Checked ? '\0' : '●';
            BtFechar.Click += (s, e) => Close();
            // Generating saves and sends nothing. It fills the box and ticks MOSTRAR so the new
            // password can be read before TROCAR is pressed.
            BtGerar.Click += (s, e) => { TxtSenha.Text = SenhaBanco.Gerar(); CbMostrar.Checked = true; Mostrar("Senha nova gerada: use TROCAR NO SERVIDOR para valer.", true); };
            BtTestar.Click += (s, e) =>
            {
                bool ok = SenhaBanco.Testar(TxtSenha.Text, out string erro);
                Mostrar(ok ? "A senha entra no banco." : "A senha não entrou: " + erro, ok);
            };
            BtUsar.Click += (s, e) =>
            {
                // Só grava aqui a senha que o servidor aceita.
                if (!SenhaBanco.Testar(TxtSenha.Text, out string erro)) { Mostrar("A senha não entrou: " + erro, false); return; }
                SenhaBanco.Salvar(TxtSenha.Text);
                Mostrar("Senha salva nesta máquina.", true);
            };
            BtTrocar.Click += (s, e) =>
            {
                bool ok = SenhaBanco.TrocarNoServidor(TxtSenha.Text, out string erro);
                // On failure, erro from TrocarNoServidor is appended to the message as it was
                // returned.
                Mostrar(ok ? "Senha trocada no servidor e salva nesta máquina. Coloque a mesma nos outros PCs." : "Não trocou: " + erro, ok);
            };
            BtPadrao.Click += (s, e) =>
            {
                // After a successful reset the box is cleared, which matches how the constructor
                // shows the default password.
                if (SenhaBanco.VoltarPadraoNoServidor(out string erro)) { TxtSenha.Text = ""; Mostrar("O banco voltou para a senha padrão.", true); }
                else Mostrar("Não voltou: " + erro, false);
            };
        }

        /// <summary>
        /// Each call replaces the previous status text, so only the outcome of the last button
        /// stays on screen.
        /// </summary>
        void Mostrar(string texto, bool ok)
        {
            LbStatus.Text = texto;
            LbStatus.ForeColor = ok ? Tela.ValorVerde : Tela.ValorVermelho;
        }
    }
}
