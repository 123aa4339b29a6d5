/*
 * Builds a fixed-size, centred error window that shows the connection failure message next to the
 * server, port and database read from Config.ConfigSistema, and offers two buttons: one calls
 * Program.Reiniciar, the other closes the window.
 */
using BrinoNor.Conf;

namespace BrinoNor
{
    /// <summary>
    /// Aberta no início quando o banco não conecta: mostra o erro e a conexão tentada, e deixa
    /// tentar de novo (abre o programa outra vez) ou fechar.
    /// </summary>
    public class FormSemConexão : Form
    {
        /// <summary>
        /// The error label spans y 90 to 200, so the message it holds stays clear of the buttons,
        /// whose tops sit at 215.
        /// </summary>
        internal readonly Label LbErro = new() { ForeColor = Tela.ValorLaranja, Location = new Point(20, 90), Size = new Size(520, 110) };
        internal readonly Button BtTentar = new() { Text = "TENTAR DE NOVO", Location = new Point(250, 215), Size = new Size(170, 40) };
        internal readonly Button BtFechar = new() { Text = "FECHAR", Location = new Point(430, 215), Size = new Size(110, 40) };

        public FormSemConexão(string erro)
        {
            Text = "BrinoNor - sem conexão";
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(560, 270);
            Font = new Font("Segoe UI", 10f);
            Label titulo = new() { Text = "SEM CONEXÃO COM O BANCO DE DADOS", Font = new Font("Segoe UI", 14f, FontStyle.Bold), ForeColor = Color.White, AutoSize = true, Location = new Point(20, 16) };
            // The target is read once in the constructor, so the line shows the settings as they
            // were when the window was built.
            Label onde = new() { Text = $"Servidor {Config.ConfigSistema.Host}, porta {Config.ConfigSistema.Porta}, banco {Config.ConfigSistema.DataBase}.", ForeColor = Tela.TextoSuave, AutoSize = true, Location = new Point(20, 56) };
            LbErro.Text = erro;
            Controls.AddRange(new Control[] { titulo, onde, LbErro, BtTentar, BtFechar });
            Tela.EscalarPorDpi(this);
            Tela.EstilizarDialogo(this, BtTentar, BtFechar);
            BtFechar.Click += (s, e) => Close();
            BtTentar.Click += (s, e) => Program.Reiniciar();
        }
    }
}
