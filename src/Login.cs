/*
 * Shows a borderless login window that sends the typed CPF, the password and install details to a
 * remote login call, checks the returned account record and, on success, saves the access options
 * and restarts the program. BtLogin_Click runs the request and every check on a pool thread, and
 * sends each button re-enable and the final restart back to the UI thread through Invoke. Before
 * saving, it calls AjustarPastas, which downloads and unpacks ACBrLib.zip into ACBrLib and Schemas
 * folders under the current directory when either folder is missing. Login_Load loads the stored
 * config and prefills the fields when the form opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace BrinoNor
{
    public class Login : Form
    {
        IContainer components;
        GroupBox groupBox2;
        Button BtSair;
        Label label3;
        TextBox TxtSenha;
        TextBox TxtCpf;
        Label label4;
        Button BtLogin;
        /// <summary>
        /// LbStatus and progressBar1 sit below the 263-pixel client height and only become visible
        /// once an update resizes the form.
        /// </summary>
        Label LbStatus;
        ProgressBar progressBar1;

        public Login()
        {
            InitializeComponent();
          
        }

        /// <summary>
        /// Each early exit re-enables BtLogin before returning, so the user can try again.
        /// </summary>
        private async void BtLogin_Click(object sender, EventArgs e)
        {
            // A machine id is generated once, when none is stored, and then saved, so later logins
            // send the same IdUnico.
            if (Conf.Config.OpçaoAcess.IdUnico.Equals(Guid.Empty))
            {
                Conf.Config.OpçaoAcess.IdUnico = Guid.NewGuid();
                Conf.Config.SetIdUnico();
            }
            BtLogin.Enabled = false;
            // Only dots and dashes are removed, so "111.222.333-44" becomes "11122233344"; other
            // characters pass through unchanged.
            var Cpf = TxtCpf.Text.Replace(".", "").Replace("-", "");
            var Senha = TxtSenha.Text.TrimEnd();
            string responseText = "";


            // The request id is the CPF plus a 14-digit local timestamp to the second, so an
            // 11-digit CPF gives a 25-character id.
            var Id = Cpf + DateTime.Now.ToString("yyyyMMddHHmmss");
            var data = new Dictionary<string, string>()
            {

               {"Cpf", Cpf},
               {"Senha", Senha},
               {"VersaoInstalada", Global.VersaoAtual.ToString()},
               {"IdUnico",Conf.Config.OpçaoAcess.IdUnico.ToString() },
               {"NomePc",Environment.MachineName }
            };
            // Running on a pool thread keeps the form responsive while it waits; controls are
            // therefore changed only through Invoke.
            await Task.Run(async () =>
            {
                try
                {

                    var response = await Conf.ServidorCalteNia.Login(data, Id);
                    if (!response.IsSuccessStatusCode)
                    {
                        BtLogin.Invoke(new MethodInvoker(delegate { BtLogin.Enabled = true; }));

                        Global.Aviso($"Erro do servidor({response})");
                        return;
                    }
                    else
                        responseText = await response.Content.ReadAsStringAsync();
                }
                catch
                {
                    // Any exception from the request or from reading the body is reported as a
                    // connection error.
                    Global.Aviso("Erro de conexão.");
                    BtLogin.Invoke(new MethodInvoker(delegate { BtLogin.Enabled = true; }));
                    return;
                }
                if (responseText.Length == 0)
                {
                    BtLogin.Invoke(new MethodInvoker(delegate { BtLogin.Enabled = true; }));
                    Global.Aviso("Erro de conexão(505)");
                    return;
                }
                // A purely numeric body is an error code rather than account data, and any such
                // body ends the attempt.
                if (Global.E_numero(responseText))
                {
                    var x = Convert.ToInt32(responseText);
                    if (x == 502)
                    {
                        BtLogin.Invoke(new MethodInvoker(delegate { BtLogin.Enabled = true; }));
                        Global.Aviso("Cpf ou senha invalido.");
                        return;
                    }
                    else if (x >= 400 && x <= 410)
                    {
                        BtLogin.Invoke(new MethodInvoker(delegate { BtLogin.Enabled = true; }));
                        Global.Aviso($"Erro de conexão({x})");
                    }
                    return;
                }
                // One leading '[' and one trailing ']' are stripped, so a single-element array
                // "[{...}]" deserializes as the object "{...}".
                if (responseText[0] == '[')
                {
                    responseText = responseText.Substring(1, responseText.Length - 1);
                }
                if (responseText[responseText.Length - 1] == ']')
                {
                    responseText = responseText.Substring(0, responseText.Length - 1);
                }

                // A null deserialization result is replaced by a default InfoLogin; an empty
                // CodEmpresa then means no usable account came back.
                var resultLogin = JsonConvert.DeserializeObject<InfoLogin>(responseText) ?? new InfoLogin();
                if (resultLogin.CodEmpresa.Length == 0)
                {
                    BtLogin.Invoke(new MethodInvoker(delegate { BtLogin.Enabled = true; }));
                    Global.Aviso("Erro 300.");
                    return;
                }
                // Both dates are parsed with DateTime.Parse under the current culture.
                var DtHrAtual = DateTime.Parse(resultLogin.DhAtual);
                var VAlidade = DateTime.Parse(resultLogin.Vencimento);

                // Checks run in a fixed order: blocked account, no BrinoNor access, machine not
                // permitted, expired, withdrawn version, newer version.
                if (resultLogin.Bloqueado)
                {
                    BtLogin.Invoke(new MethodInvoker(delegate { BtLogin.Enabled = true; }));
                    Global.Aviso("Conta bloqueada.");
                    return;
                }

                if (!resultLogin.AcessoBrinoNor)
                {
                    BtLogin.Invoke(new MethodInvoker(delegate { BtLogin.Enabled = true; }));
                    Global.Aviso("Sem acesso ao sistema BrinoNor.");
                    return;

                }
                if (!resultLogin.Status)
                {
                    BtLogin.Invoke(new MethodInvoker(delegate { BtLogin.Enabled = true; }));
                    Global.Aviso("Pc sem permissão.");
                    return;
                }
                // Access gets one month of grace past Vencimento: an expiry on the 10th still
                // allows login until the 10th of the next month, and only a later server time
                // counts as expired.
                if (DtHrAtual > VAlidade.AddMonths(1))
                {
                    BtLogin.Invoke(new MethodInvoker(delegate { BtLogin.Enabled = true; }));
                    DialogResult dialogResult = MessageBox.Show("Sistema vencido, deseja fazer o pagamento agora?", "CalteNia avisa...", MessageBoxButtons.YesNo);
                    // The credentials are kept with Acess set to false, so the expired state and
                    // due date are stored whether or not payment is chosen.
                    Conf.Config.OpçaoAcess.Cpf = Cpf;
                    Conf.Config.OpçaoAcess.Senha = Senha;
                    Conf.Config.OpçaoAcess.Acess = false;
                    Conf.Config.OpçaoAcess.Venc = VAlidade;
                    if (dialogResult == DialogResult.Yes)
                    {
                        new PagamentoPix().ShowDialog();
                    }

                    return;
                }

                // A withdrawn version always ends the login, whether or not the user agrees to
                // update.
                if (!resultLogin.StatusVersao)
                {
                    if (MessageBox.Show("Sua versão não está mais disponivel, deseja instalar uma nova versão agora?", "CalteNia avisa...", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    {

                        // Both sides become 320 times the current font width over the design width
                        // of 11. That gives 320x320 at design scale, or 400x400 when the width is
                        // 13.75, which reveals the status label and progress bar for the update.
                        Invoke(new MethodInvoker(delegate { Size = new Size((int)Math.Round(320f * CurrentAutoScaleDimensions.Width / 11), (int)Math.Round(320f * CurrentAutoScaleDimensions.Width / 11)); }));
                        Conf.Config.VerificarAtualizaçaoSistema(LbStatus, progressBar1, resultLogin.VersaoRecente, false);
                    }
                    BtLogin.Invoke(new MethodInvoker(delegate { BtLogin.Enabled = true; }));
                    return;
                }
                // A newer but still supported version is optional; declining the prompt continues
                // with the login.
                if (resultLogin.VersaoRecente > Global.VersaoAtual)
                {
                    if (MessageBox.Show("Nova versão disponivel, deseja instalar agora?", "CalteNia avisa...", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    {

                        Invoke(new MethodInvoker(delegate { Size = new Size((int)Math.Round(320f * CurrentAutoScaleDimensions.Width / 11), (int)Math.Round(320f * CurrentAutoScaleDimensions.Width / 11)); }));
                        Conf.Config.VerificarAtualizaçaoSistema(LbStatus, progressBar1, resultLogin.VersaoRecente, false);
                        BtLogin.Invoke(new MethodInvoker(delegate { BtLogin.Enabled = true; }));
                        return;
                    }
                }


                // The support folders are prepared before the access options are saved and the
                // program restarts.
                AjustarPastas();
                Conf.Config.OpçaoAcess.Cpf = Cpf;
                Conf.Config.OpçaoAcess.Senha = Senha;
                Conf.Config.OpçaoAcess.Acess = true;
                Conf.Config.OpçaoAcess.Venc = VAlidade;
                Conf.Config.OpçaoAcess.TokenWhatsApp = resultLogin.TokenWhatsApp;
                // Criptrografar is called only after every OpçaoAcess field for this login has
                // been set.
                Conf.Config.Criptrografar();

                Invoke(new MethodInvoker(delegate
                {
                    MessageBox.Show("O sistema ira reiniciar..");
                    Program.Reiniciar(false);
                }));
            });
        }

        private void BtSair_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Login_Load(object sender, EventArgs e)
        {
            Conf.Config.Desserealizar();
            // Builds the MySQL connection string from the host, port and database in the config
            // loaded just above, plus the fragment from Conf.SenhaBanco.
            MySql.ender_mysql = "server = " + Conf.Config.ConfigSistema.Host + ";user id = root;" + Conf.SenhaBanco.ParteConexao + "port = " + Conf.Config.ConfigSistema.Porta + ";database = " + Conf.Config.ConfigSistema.DataBase + ";";
            if (Conf.Config.OpçaoAcess.Cpf.Length > 0)
                TxtCpf.Text = Conf.Config.OpçaoAcess.Cpf;
            if (Conf.Config.OpçaoAcess.Senha.Length > 0)
                TxtSenha.Text = Conf.Config.OpçaoAcess.Senha;
        }

        private void TxtCpf_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                TxtSenha.Focus();
        }

        /// <summary>
        /// Enter in the password box behaves like clicking Login.
        /// </summary>
        private void TxtSenha_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                BtLogin.PerformClick();
        }
        /// <summary>
        /// Returns at once when both folders already exist. Otherwise it downloads into a fresh
        /// ACBrLibTemp folder, extracts the archive and copies both folders out. Progress text goes
        /// to BtGuia when it is given.
        /// </summary>
        public static void AjustarPastas(Button BtGuia = null)
        {

            string BaseDir = Environment.CurrentDirectory;

            string dirDestino = Path.Combine(BaseDir, "ACBrLib");
            string dirSchemas = Path.Combine(BaseDir, "Schemas");


            // Se ja existir, sai fora…
            if (Directory.Exists(dirDestino) && Directory.Exists(dirSchemas))
                return;

            // Pasta temporária única
            string tempRoot = Path.Combine(Environment.CurrentDirectory, "ACBrLibTemp");
            try
            {
                // A leftover temp folder from an earlier run is removed first, so extraction
                // starts in an empty directory.
                if (Directory.Exists(tempRoot))
                    Directory.Delete(tempRoot, true);

                Directory.CreateDirectory(tempRoot);

                // 1) Download
                string localZip = Path.Combine(tempRoot, "ACBrLib.zip");
                var pontos = new string[] { "", ".", "..", "..." };
                int ultimo = -1;

                // Progress is grouped into 5% steps, and the text changes only when the step
                // changes. For example, 37% gives step 7 and shows pontos[7 % 4], the three-dot
                // suffix.
                var retorno = Conf.ServidorCalteNia.BaixarAgora("ACBrLib.zip", localZip, (int pct) =>
                {
                    if (pct / 5 == ultimo) return;
                    ultimo = pct / 5;
                    MostrarStaus($"Baixando {pct}%{pontos[ultimo % 4]}", BtGuia);
                });

                // A non-empty string returned from the download is treated as failure.
                if (retorno.Length > 0)
                {
                    MostrarStaus($"Sem o ACBrLib", BtGuia);
                    return;
                }

                // 2) Descompactar
                MostrarStaus($"Descompactando...", BtGuia);
                string extractDir = Path.Combine(tempRoot, "aberto");
                ZipFile.ExtractToDirectory(localZip, extractDir);

                // 3) Achar raiz correta
                string root =
                new[] { extractDir }
                     .Concat(Directory.EnumerateDirectories(extractDir, "*", SearchOption.AllDirectories))
                     .FirstOrDefault(d =>
                         Directory.Exists(Path.Combine(d, "ACBrLib")) &&
                         Directory.Exists(Path.Combine(d, "Schemas")));

                // The search checks the extraction folder itself first and then every subfolder,
                // and takes the first one that holds both ACBrLib and Schemas.
                if (root == null)
                {
                    MostrarStaus($"ACBrLib.zip sem as pastas", BtGuia);
                    return;
                }
                // Existing files in the destination folders are overwritten by the copy.
                MostrarStaus($"Copiando...", BtGuia);
                // 4) copiar
                CopyDirectory(Path.Combine(root, "ACBrLib"), dirDestino);
                CopyDirectory(Path.Combine(root, "Schemas"), dirSchemas);
                MostrarStaus($"  NOVA GUIA", BtGuia);
            }
            catch (Exception)
            {
                // Any failure is silent here; the finally block still removes the temp folder.
                return;
            }
            finally
            {
                // 5) limpar temp
                try { if (Directory.Exists(tempRoot)) Directory.Delete(tempRoot, true); } catch { }
            }
        }
        /// <summary>
        /// Copies files and then recurses into each subfolder, creating destination folders as
        /// needed. A missing source folder returns without doing anything.
        /// </summary>
        public static void CopyDirectory(string sourceDir, string destinationDir)
        {
            var dir = new DirectoryInfo(sourceDir);
            if (!dir.Exists)
                return;

            var dirs = dir.GetDirectories();
            Directory.CreateDirectory(destinationDir);

            foreach (FileInfo file in dir.GetFiles())
            {
                string temppath = Path.Combine(destinationDir, file.Name);
                file.CopyTo(temppath, true);
            }
            foreach (DirectoryInfo subdir in dirs)
            {
                string temppath = Path.Combine(destinationDir, subdir.Name);
                CopyDirectory(subdir.FullName, temppath);
            }
        }
        /// <summary>
        /// A null button makes this a no-op, so status messages appear only when a button was
        /// passed in.
        /// </summary>
        private static void MostrarStaus(string Msg, Button button)
        {
            button?.Invoke(new MethodInvoker(delegate
            {
                button.Text = Msg;
            }));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            groupBox2 = new GroupBox();
            BtLogin = new Button();
            BtSair = new Button();
            label3 = new Label();
            TxtSenha = new TextBox();
            TxtCpf = new TextBox();
            label4 = new Label();
            LbStatus = new Label();
            progressBar1 = new ProgressBar();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(BtLogin);
            groupBox2.Controls.Add(BtSair);
            groupBox2.Controls.Add(label3);
            groupBox2.Controls.Add(TxtSenha);
            groupBox2.Controls.Add(TxtCpf);
            groupBox2.Controls.Add(label4);
            groupBox2.ForeColor = Color.White;
            groupBox2.Location = new Point(12, 7);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(297, 249);
            groupBox2.TabIndex = 51;
            groupBox2.TabStop = false;
            groupBox2.Text = "Config Usuario";
            // 
            // BtLogin
            // 
            BtLogin.BackColor = Color.Transparent;
            BtLogin.FlatStyle = FlatStyle.Flat;
            BtLogin.ForeColor = Color.White;
            BtLogin.Image = Properties.Resources.home;
            BtLogin.Location = new Point(150, 184);
            BtLogin.Name = "BtLogin";
            BtLogin.Size = new Size(127, 42);
            BtLogin.TabIndex = 50;
            BtLogin.Text = "Login";
            BtLogin.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtLogin.UseVisualStyleBackColor = false;
            BtLogin.Click += BtLogin_Click;
            // 
            // BtSair
            // 
            BtSair.BackColor = Color.Transparent;
            BtSair.FlatStyle = FlatStyle.Flat;
            BtSair.ForeColor = Color.White;
            BtSair.Image = Properties.Resources.close;
            BtSair.Location = new Point(17, 184);
            BtSair.Name = "BtSair";
            BtSair.Size = new Size(127, 42);
            BtSair.TabIndex = 49;
            BtSair.Text = "Sair";
            BtSair.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtSair.UseVisualStyleBackColor = false;
            BtSair.Click += BtSair_Click;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 10F);
            label3.Location = new Point(17, 36);
            label3.Name = "label3";
            label3.Size = new Size(36, 23);
            label3.TabIndex = 47;
            label3.Text = "Cpf";
            // 
            // TxtSenha
            // 
            TxtSenha.BackColor = Color.FromArgb(14, 14, 14);
            TxtSenha.BorderStyle = BorderStyle.FixedSingle;
            TxtSenha.Font = new Font("Segoe UI", 12F);
            TxtSenha.ForeColor = Color.White;
            TxtSenha.Location = new Point(17, 126);
            TxtSenha.Name = "TxtSenha";
            TxtSenha.PasswordChar = '*';
            TxtSenha.Size = new Size(260, 34);
            TxtSenha.TabIndex = 2;
            TxtSenha.TextAlign = HorizontalAlignment.Center;
            TxtSenha.KeyDown += TxtSenha_KeyDown;
            // 
            // TxtCpf
            // 
            TxtCpf.BackColor = Color.FromArgb(14, 14, 14);
            TxtCpf.BorderStyle = BorderStyle.FixedSingle;
            TxtCpf.Font = new Font("Segoe UI", 12F);
            TxtCpf.ForeColor = Color.White;
            TxtCpf.Location = new Point(17, 58);
            TxtCpf.Name = "TxtCpf";
            TxtCpf.Size = new Size(260, 34);
            TxtCpf.TabIndex = 1;
            TxtCpf.TextAlign = HorizontalAlignment.Center;
            TxtCpf.KeyDown += TxtCpf_KeyDown;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Segoe UI", 10F);
            label4.Location = new Point(17, 104);
            label4.Name = "label4";
            label4.Size = new Size(57, 23);
            label4.TabIndex = 43;
            label4.Text = "Senha";
            // 
            // LbStatus
            // 
            LbStatus.Location = new Point(12, 259);
            LbStatus.Name = "LbStatus";
            LbStatus.Size = new Size(297, 27);
            LbStatus.TabIndex = 52;
            LbStatus.Text = "ACBRLIB";
            LbStatus.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // progressBar1
            // 
            progressBar1.Location = new Point(12, 289);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(297, 21);
            progressBar1.TabIndex = 53;
            // 
            // Login
            // 
            AutoScaleDimensions = new SizeF(11F, 28F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(28, 28, 28);
            ClientSize = new Size(329, 263);
            Controls.Add(progressBar1);
            Controls.Add(LbStatus);
            Controls.Add(groupBox2);
            Font = new Font("Segoe UI", 12F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(4);
            Name = "Login";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Login";
            Load += Login_Load;
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ResumeLayout(false);
        }
    }
}
