/*
 * Edits the sender email account and two WhatsApp tokens, loading them from the shared Config
 * object when the form opens and saving each group on its own. On load, built-in defaults fill the
 * fields first and are replaced only by stored values that are not blank, or by a port above zero.
 * Each save button serializes its group to JSON and writes it to the conf table. The in-memory
 * Config entry is replaced only after the write reports success.
 */
using BrinoNor.Properties;
using Newtonsoft.Json;
using System;
using System.Net.Mail;
using System.Windows.Forms;

namespace BrinoNor.Conf
{
    /// <summary>
    /// Remetente de email e tokens do WhatsApp usados para mandar notas, PDFs e pedidos de compra.
    /// </summary>
    public partial class ConfigEmailWhatsApp : Form
    {
        /// <summary>
        /// While the password box holds exactly this value, the show-password toggle is hidden.
        /// </summary>
        const string SenhaPadrao = "SENHA_PADRAO_AQUI";

        public ConfigEmailWhatsApp()
        {
            InitializeComponent();

            Tela.EstilizarBotao(BtSalvarEmail, Tela.Verde);
            Tela.EstilizarBotao(BtSalvarWhatsApp, Tela.Verde);
            // Clearing PasswordChar to '\0' shows the text as typed; unchecking restores the mask.
            CbMostrarSenha.CheckedChanged += (s, e) => txtSenha.PasswordChar = CbMostrarSenha.Checked ? '\0' : '●';
            txtSenha.TextChanged += (s, e) =>
            {
                // Forcing the toggle off when the default is entered re-masks the field through
                // the handler above.
                bool padrao = txtSenha.Text == SenhaPadrao;
                CbMostrarSenha.Visible = !padrao;
                if (padrao) CbMostrarSenha.Checked = false;
            };
        }

        private void ConfigEmailWhatsApp_Load(object sender, EventArgs e)
        {
            txtNome.Text = "BrinoNor";
            txtEmail.Text = "envio@empresa.example";
            txtUsuario.Text = "envio@empresa.example";
            // Setting this fires the TextChanged handler, so the toggle starts hidden until a
            // stored password replaces the default.
            txtSenha.Text = SenhaPadrao;
            txtHost.Text = "smtp.hostinger.com";

            if (!String.IsNullOrWhiteSpace(Config.ConfigEmail.Nome)) txtNome.Text = Config.ConfigEmail.Nome;
            if (!String.IsNullOrWhiteSpace(Config.ConfigEmail.Email)) txtEmail.Text = Config.ConfigEmail.Email;
            if (!String.IsNullOrWhiteSpace(Config.ConfigEmail.Host)) txtHost.Text = Config.ConfigEmail.Host;
            if (!String.IsNullOrWhiteSpace(Config.ConfigEmail.Senha)) txtSenha.Text = Config.ConfigEmail.Senha;
            if (!String.IsNullOrWhiteSpace(Config.ConfigEmail.Usuario)) txtUsuario.Text = Config.ConfigEmail.Usuario;
            // Assigning a Value outside Minimum/Maximum throws, so the stored port is clamped
            // first: 70000 becomes 65535.
            if (Config.ConfigEmail.Porta > 0) nudPorta.Value = Math.Clamp(Config.ConfigEmail.Porta, (int)nudPorta.Minimum, (int)nudPorta.Maximum);
            // Both flags are copied even when false, so both can be off or both on.
            ckbTLS.Checked = Config.ConfigEmail.TLS;
            ckbSSL.Checked = Config.ConfigEmail.SSL;

            TxtTokenVenda.Text = Config.ConfigWhatsApp.ApiKey;
            TxtTokenCompra.Text = Config.ConfigWhatsApp.ApiKeyCompra;
        }

        private void BtSalvarEmail_Click(object sender, EventArgs e)
        {
            string email = txtEmail.Text.Trim();
            // A blank email passes; only non-empty text that MailAddress cannot parse blocks
            // saving.
            if (email.Length > 0 && !MailAddress.TryCreate(email, out _))
            {
                Global.Aviso("O email do remetente não é válido.");
                txtEmail.Focus();
                return;
            }
            if (txtHost.Text.Trim().Length == 0)
            {
                Global.Aviso("Informe o servidor SMTP.");
                txtHost.Focus();
                return;
            }

            var de = new JsonEmail
            {
                Nome = txtNome.Text.Trim(),
                Email = email,
                Host = txtHost.Text.Trim(),
                Senha = txtSenha.Text,
                Usuario = txtUsuario.Text.Trim(),
                Porta = (int)nudPorta.Value,
                TLS = ckbTLS.Checked,
                SSL = ckbSSL.Checked
            };

            string json = JsonConvert.SerializeObject(de);
            // On a failed write the method returns without a message and leaves Config unchanged.
            if (!MySql.WriteMySql("update conf set configEmail = '" + Tela.Sql(json) + "'", 1)) return;

            Config.ConfigEmail = de;
            Global.Aviso("Email salvo.");
        }

        private void BtSalvarWhatsApp_Click(object sender, EventArgs e)
        {
            // No checks here, so empty tokens are stored as empty strings.
            var wa = new JsonWhatsApp
            {
                ApiKey = TxtTokenVenda.Text.Trim(),
                ApiKeyCompra = TxtTokenCompra.Text.Trim()
            };

            string json = JsonConvert.SerializeObject(wa);
            if (!MySql.WriteMySql("update conf set configWhatsApp = '" + Tela.Sql(json) + "'", 1)) return;

            Config.ConfigWhatsApp = wa;
            Global.Aviso("Tokens salvos.");
        }
    }
}
