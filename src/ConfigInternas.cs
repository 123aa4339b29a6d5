/*
 * Dialog for this PC's database connection, the licence login, ad hoc SQL, backup keys and a
 * MariaDB server installed on this machine through BancoLocal. On load it fills the boxes from
 * Config and sets the MariaDB/MySQL and SERVIDOR/CLIENTE toggles; the local-server buttons work
 * only when both MariaDB and SERVIDOR are chosen (Liberado). Install, port change and start run as
 * async steps that call Ocupar(true) to lock the controls and show progress, and end with
 * Ocupar(false) and AtualizarBancoLocal, which probes the installed port and relabels the main
 * button. The fields Ocupado, Baixando, portaInstalada and ligado hold the state these handlers
 * share, and FormClosing reads them to block or confirm closing. Password dialogs and the
 * create-user dialog are built in code rather than in the designer.
 */
using System.ComponentModel;
using System.Data.Common;
using System.IO.Compression;
using System.Security.Cryptography;
using BrinoNor.Conf;
using BrinoNor.Exel;
using BrinoNor.Properties;
using MySqlConnector;

namespace BrinoNor
{
    /// <summary>
    /// Partial screen built by hand; InitializeComponent and the fields in the Designer region must
    /// stay in step with the controls used by the handlers.
    /// </summary>
    public class ConfigInternas : Form
    {
        /// <summary>Baixando o MariaDB. Durante o download, fechar pede confirmacao.</summary>
        volatile bool Baixando;
        /// <summary>Cancela o download.</summary>
        CancellationTokenSource? CancelarDownload;
        /// <summary>
        /// Fallback user name, used whenever the USUARIO box or the saved user is blank: on load,
        /// on save, at install and when the connection is rewritten after install.
        /// </summary>
        const string UsuarioPadrao = "user_caltenia";
        /// <summary>
        /// True while code sets the toggles or boxes itself, so Opcao_CheckedChanged skips its host
        /// and port rewrites; Load and SalvarConexaoNesteBanco set it around their assignments.
        /// </summary>
        bool carregando;
        public ConfigInternas()
        {
            // Must run first: the styling calls below use controls that only exist after
            // InitializeComponent.
            InitializeComponent();
            Tela.EstilizarDialogo(this, null, BtFechar, Tela.Azul);
            Tela.EstilizarBotao(BtSalvarMysql, Tela.Verde);
            Tela.EstilizarBotao(BtSalvarUsuarios, Tela.Verde);
            Tela.EstilizarBotao(BtBaixarOfice2010);
            // The designer label is replaced at runtime; the click handler opens the database
            // password form.
            BtBaixarOfice2010.Text = "SENHA DO BANCO";
            Tela.EstilizarBotao(BtImportarExel);
            Tela.EstilizarBotao(BtGerarChaves);
            Tela.EstilizarBotao(BtAbrirBackup);
            Tela.EstilizarBotao(BtQuery, Color.FromArgb(185, 60, 60));
            Tela.EstilizarBotao(BtInstalarBanco, Tela.Verde);
            Tela.EstilizarBotao(BtLiberarPorta);
            Tela.EstilizarBotao(BtCriarUsuario);
            // Each keystroke relabels the install button, because the label depends on whether the
            // typed port matches the installed one.
            TxtPorta.TextChanged += (s, e) => AjustarBotaoInstalar();
            // '\0' turns masking off so the licence password shows as plain text.
            CbMostrarSenha.CheckedChanged += (s, e) => TxtSenha.PasswordChar = CbMostrarSenha.Checked ? '\0' : '●';
            // Three cases: busy with a non-download step (admin script, waiting for start) always
            // refuses; during the download the user is asked, and No refuses; Yes cancels the
            // token, and InstalarBanco then returns through its OperationCanceledException catch.
            FormClosing += (s, e) =>
            {
                if (Ocupado && !Baixando)
                {
                    Global.Aviso("Espere terminar o que está sendo feito no banco deste PC.");
                    e.Cancel = true;
                }
                else if (Baixando && MessageBox.Show("O download ainda não terminou. Cancelar o download e fechar?",
                    "CalteNia avisa", MessageBoxButtons.YesNo) != DialogResult.Yes)
                    e.Cancel = true;
                else if (Baixando) CancelarDownload?.Cancel();
            };
        }
        /// <summary>
        /// Copies the saved settings into the boxes, picks the toggles, then starts the status
        /// probe of the local server.
        /// </summary>
        void ConfigInternas_Load(object? sender, EventArgs e)
        {
            TxtHost.Text = Config.ConfigSistema.Host;
            TxtDataBase.Text = Config.ConfigSistema.DataBase;
            TxtPorta.Text = Config.ConfigSistema.Porta;
            TxtCpf.Text = Config.OpçaoAcess.Cpf;
            TxtSenha.Text = Config.OpçaoAcess.Senha;
            // A blank or whitespace-only saved user shows UsuarioPadrao instead.
            TxtUsuario.Text = Config.ConfigSistema.Usuario.Trim().Length > 0 ? Config.ConfigSistema.Usuario : UsuarioPadrao;
            // Setting Checked below fires Opcao_CheckedChanged; with this flag set, only the
            // button relabel runs there.
            carregando = true;
            // O TipoBanco gravado escolhe o MariaDB; sem ele, ve se a conexao aponta para o banco instalado neste PC.
            var c = Config.ConfigSistema;
            // A saved TipoBanco wins. Without one, for example with Host "localhost", Porta "950"
            // and a local install on 950, the toggle becomes MariaDB; any other host or port gives
            // MySQL.
            bool eMaria = c.TipoBanco.Length > 0
                ? c.TipoBanco.Equals("MariaDB", StringComparison.OrdinalIgnoreCase)
                : BancoLocal.Instalado && HostLocal(c.Host) && c.Porta.Trim() == BancoLocal.PortaInstalada().ToString();
            RbMariaDb.Checked = eMaria;
            RbMySql.Checked = !eMaria;
            RbServidor.Checked = Config.ConfigSistema.PcServidor;
            RbCliente.Checked = !Config.ConfigSistema.PcServidor;
            carregando = false;
            // Not awaited: it runs up to its first await and finishes later on the UI thread, so
            // the status label shows its designer text until the probe returns.
            AtualizarBancoLocal();
        }
        /// <summary>So com o MariaDB e como SERVIDOR: ai o banco pode ser instalado aqui.</summary>
        bool Liberado => RbMariaDb.Checked && RbServidor.Checked;
        /// <summary>
        /// Shared by all four toggle buttons. It keeps the host box consistent with the chosen role
        /// and proposes a port when the local server becomes available.
        /// </summary>
        void Opcao_CheckedChanged(object? sender, EventArgs e)
        {
            // Each change fires twice (one button unchecked, one checked); only the newly checked
            // button goes on.
            if (sender is not RadioButton rb || !rb.Checked) return;
            if (!carregando)
            {
                var host = TxtHost.Text.Trim();
                // Becoming MariaDB+SERVIDOR with a remote host: that host is remembered in
                // hostDoServidor and the box switches to localhost.
                if (Liberado && !EsteMesmoPc(host))
                {
                    hostDoServidor = host;
                    TxtHost.Text = "localhost";
                }
                else if (rb == RbCliente && (host.Length == 0 || EsteMesmoPc(host)))
                {
                    TxtHost.Text = hostDoServidor;
                    TxtHost.Focus();
                }
                if (Liberado)
                {
                    // Port proposal: the installed server's port if there is one; otherwise 950,
                    // but only when the box does not already hold a valid port.
                    if (BancoLocal.Instalado && portaInstalada > 0) TxtPorta.Text = portaInstalada.ToString();
                    else if (PortaDigitada() == null) TxtPorta.Text = 950.ToString();
                }
            }
            // Runs even while loading, so the button state matches the toggles set by Load.
            AjustarBotaoInstalar();
        }
        /// <summary>Salva so a conexao deste PC (HOST, PORTA, USUARIO, BANCO). O banco do servidor e instalado pelo botao ao lado.</summary>
        void BtSalvarMysql_Click(object? sender, EventArgs e)
        {
            // Host and database are required; the port must parse and fall in 1..65535, so "0",
            // "abc" or "70000" are rejected before anything is written.
            if (TxtHost.Text.Trim().Length == 0 || TxtDataBase.Text.Trim().Length == 0)
            {
                Global.Aviso("Preencha o host e o banco.");
                return;
            }
            if (!int.TryParse(TxtPorta.Text.Trim(), out int porta) || porta <= 0 || porta > 65535)
            {
                Global.Aviso("Porta inválida.");
                TxtPorta.Focus();
                return;
            }
            // Host and database are stored lowercased and trimmed; the port is stored as
            // re-formatted from the parsed number, so " 0950" becomes "950".
            Config.ConfigSistema.Host = TxtHost.Text.Trim().ToLower();
            Config.ConfigSistema.DataBase = TxtDataBase.Text.Trim().ToLower();
            Config.ConfigSistema.Porta = porta.ToString();
            Config.ConfigSistema.PcServidor = RbServidor.Checked;
            // Writing TipoBanco makes the next Load decide by it instead of probing the local
            // install.
            Config.ConfigSistema.TipoBanco = RbMariaDb.Checked ? "MariaDB" : "MySQL";
            Config.ConfigSistema.Usuario = TxtUsuario.Text.Trim().Length > 0 ? TxtUsuario.Text.Trim() : UsuarioPadrao;
            TxtUsuario.Text = Config.ConfigSistema.Usuario;
            // Persists the settings; the open connection is not changed, as the message tells the
            // user.
            ConfigSistema.SerealizarConfig();
            Global.Aviso("Salvo. A nova conexão vale ao abrir o sistema de novo.");
        }
        /// <summary>
        /// Stores the licence CPF (trimmed) and password (untrimmed) in Config.OpçaoAcess, then
        /// calls Config.Criptrografar before confirming.
        /// </summary>
        void BtSalvarUsuarios_Click(object? sender, EventArgs e)
        {
            Config.OpçaoAcess.Cpf = TxtCpf.Text.Trim();
            Config.OpçaoAcess.Senha = TxtSenha.Text;
            Config.Criptrografar();
            Global.Aviso("Salvo");
        }
        /// <summary>
        /// Runs the typed SQL only after a Yes; the box is cleared only when MySql.WriteMySql
        /// returns true, so failed text stays for editing.
        /// </summary>
        void BtQuery_Click(object? sender, EventArgs e)
        {
            if (TxtQuery.Text.Trim().Length == 0) return;
            if (MessageBox.Show("Tem certeza que deseja executar a query?", "CalteNia avisa..",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            if (MySql.WriteMySql(TxtQuery.Text, 1))
            {
                TxtQuery.Text = "";
                Global.Aviso("Executado com sucesso.");
            }
        }
        void BtFechar_Click(object? sender, EventArgs e) => Close();
        /// <summary>
        /// Opens the database password form modally; the using block disposes it on return.
        /// </summary>
        void BtBaixarOfice2010_Click(object? sender, EventArgs e)
        {
            using SenhaBancoForm f = new();
            f.ShowDialog(this);
        }
        void Atualizar(Action acao)
        {
            if (IsDisposed || !IsHandleCreated) return;
            try { BeginInvoke(acao); } catch (ObjectDisposedException) { } catch (InvalidOperationException) { }
        }
        static bool HostLocal(string host) => BancoLocal.HostLocal(host);
        /// <summary>
        /// True for names HostLocal accepts or for any of this PC's IP addresses, compared after
        /// trimming.
        /// </summary>
        static bool EsteMesmoPc(string host) => HostLocal(host) || BancoLocal.IpsDestePc().Contains(host.Trim());
        /// <summary>
        /// Null for text that is not a number or is outside 1..65535; callers treat null as an
        /// invalid port.
        /// </summary>
        int? PortaDigitada() => int.TryParse(TxtPorta.Text.Trim(), out int p) && p > 0 && p <= 65535 ? p : null;
        /// <summary>
        /// Refreshes portaInstalada and ligado, rewrites the status line and relabels the install
        /// button. Called on load and after every install, port change or start.
        /// </summary>
        async Task AtualizarBancoLocal()
        {
            bool instalado = BancoLocal.Instalado;
            // -1 marks no install; AjustarBotaoInstalar checks portaInstalada > 0 before comparing
            // ports.
            portaInstalada = instalado ? BancoLocal.PortaInstalada() : -1;
            // Probes only when installed; otherwise ligado stays false without touching the
            // network.
            ligado = instalado && await BancoLocal.Responde(portaInstalada, 800);
            // The form may have closed during the await; the labels below are not touched then.
            if (IsDisposed) return;
            // At most two addresses are shown, so other PCs know which HOST to type.
            string ips = string.Join(", ", BancoLocal.IpsDestePc().Take(2));
            string ipTxt = ips.Length > 0 ? "     IP deste PC: " + ips : "";
            LbBancoLocal.Text = !instalado ? "Não instalado neste PC." + ipTxt
                : ligado ? $"Instalado e LIGADO na porta {portaInstalada}." + ipTxt
                : $"Instalado, mas DESLIGADO (porta {portaInstalada})." + ipTxt;
            // Grey for not installed, green for running, orange for installed but stopped.
            LbBancoLocal.ForeColor = !instalado ? Color.Silver : ligado ? Tela.ValorVerde : Tela.ValorLaranja;
            AjustarBotaoInstalar();
        }
        /// <summary>
        /// Label order: not installed → install; typed port differs from the installed one → change
        /// port; stopped → start; otherwise a disabled "installed" label. Example: installed on
        /// 950, box 3307 → "TROCAR PARA A PORTA 3307".
        /// </summary>
        void AjustarBotaoInstalar()
        {
            // While a step runs, labels and enabled states are left as Ocupar set them;
            // Ocupar(false) calls back here after clearing Ocupado.
            if (Ocupado) return;
            int? porta = PortaDigitada();
            if (!BancoLocal.Instalado)
                BtInstalarBanco.Text = "INSTALAR BANCO NESTE PC";
            else if (porta != null && portaInstalada > 0 && porta != portaInstalada)
                BtInstalarBanco.Text = $"TROCAR PARA A PORTA {porta}";
            else if (!ligado)
                BtInstalarBanco.Text = "LIGAR O BANCO";
            else
                BtInstalarBanco.Text = "BANCO INSTALADO";
            bool liberado = Liberado;
            // Disabling depends on the exact text of the last label above; change both together.
            BtInstalarBanco.Enabled = liberado && BtInstalarBanco.Text != "BANCO INSTALADO";
            BtLiberarPorta.Enabled = BtCriarUsuario.Enabled = liberado;
            // Progress is hidden here, and the hint is shown again only when MariaDB+SERVIDOR is
            // not selected.
            LbProgressoBanco.Visible = PbBanco.Visible = false;
            if (!liberado)
            {
                LbProgressoBanco.Text = "Para usar estes botões, marque MARIADB e SERVIDOR no quadro \"Banco de dados\".";
                LbProgressoBanco.ForeColor = Tela.ValorLaranja;
                LbProgressoBanco.Visible = true;
            }
        }
        /// <summary>Trava/libera os controles durante uma etapa (download, instalacao) e mostra o progresso.</summary>
        void Ocupar(bool sim, string texto = "")
        {
            // Sets Ocupado, which FormClosing and the click guards read.
            Ocupado = sim;
            Control[] botoes = { BtInstalarBanco, BtLiberarPorta, BtCriarUsuario, TxtPorta,
                PanelTipoBanco, PanelPapel, BtSalvarMysql };
            // The toggle panels and the save button are locked too, so Liberado and the saved
            // connection cannot change in the middle of a step.
            foreach (var b in botoes) b.Enabled = !sim;
            LbProgressoBanco.Visible = PbBanco.Visible = sim;
            LbProgressoBanco.ForeColor = Color.Silver;
            // On release, AjustarBotaoInstalar decides which of the three server buttons become
            // enabled again.
            if (sim) Mostrar(texto);
            else AjustarBotaoInstalar();
        }
        /// <summary>Mostra o texto da etapa; a barra fica em Marquee (sem porcentagem).</summary>
        void Mostrar(string texto)
        {
            LbProgressoBanco.Text = texto;
            // The download callback switches to Blocks with a percentage; each later stage resets
            // to Marquee here.
            PbBanco.Style = ProgressBarStyle.Marquee;
        }
        /// <summary>Erro com o FIM do log (ali esta a causa).</summary>
        static void Erro(string oQue, int codigo, string log)
        {
            // Passes the log and 12 to BancoLocal.FimDoLog; TrimEnd drops trailing blank lines
            // when that tail is empty.
            Global.Aviso($"{oQue} (código {codigo}).\n\n{BancoLocal.FimDoLog(log, 12)}".TrimEnd());
        }
        /// <summary>
        /// Chooses the same action that AjustarBotaoInstalar named: install, change port or start.
        /// With the "installed" label nothing runs.
        /// </summary>
        async void BtInstalarBanco_Click(object? sender, EventArgs e)
        {
            // Guards against a second click during a step or when MariaDB+SERVIDOR is not
            // selected.
            if (Ocupado || !Liberado) return;
            int? porta = PortaDigitada();
            if (porta == null)
            {
                Global.Aviso("Porta inválida.");
                TxtPorta.Focus();
                return;
            }
            try
            {
                if (!BancoLocal.Instalado) await InstalarBanco(porta.Value);
                else if (porta != portaInstalada) await TrocarPorta(porta.Value);
                else if (!ligado) await LigarBanco();
            }
            catch (Exception ex)
            {
                Global.Aviso("Não foi possível terminar:\n" + ex.Message);
            }
            finally
            {
                // Runs even when a step returned before Ocupar(true); it re-enables the controls
                // and re-probes. It is skipped if the form was closed, for example after
                // cancelling the download.
                if (!IsDisposed)
                {
                    Ocupar(false);
                    await AtualizarBancoLocal();
                }
            }
        }
        /// <summary>
        /// Steps in order: refuse a busy port, validate names, confirm, download (or pick a local
        /// ZIP), prepare files off the UI thread, run the admin install script, wait for the server
        /// to start, create the user and database, then save this PC's connection.
        /// </summary>
        async Task InstalarBanco(int porta)
        {
            // Anything already answering on the port blocks the install before any download.
            if (await BancoLocal.Responde(porta, 800))
            {
                Global.Aviso($"A porta {porta} já está sendo usada neste PC (talvez por um MySQL instalado). Escolha outra porta.");
                return;
            }
            string usuario = TxtUsuario.Text.Trim().Length > 0 ? TxtUsuario.Text.Trim() : UsuarioPadrao;
            // A blank database name falls back to "brinonor"; names are lowercased as on save.
            string banco = TxtDataBase.Text.Trim().Length > 0 ? TxtDataBase.Text.Trim().ToLower() : "brinonor";
            // Both names are checked by BancoLocal before they reach the install script.
            if (!BancoLocal.NomeValido(usuario) || !BancoLocal.BancoValido(banco))
            {
                Global.Aviso("Confira o USUÁRIO e o BANCO no quadro \"Banco de dados\" (só letras, números e _).");
                return;
            }
            if (MessageBox.Show(
                    $"Instalar o banco (MariaDB {"11.4.10"}) neste PC?\n\n" +
                    $"• Fica em {BancoLocal.Pasta} (pasta escondida) e liga junto com o Windows.\n" +
                    $"• Porta {porta}, usuário {usuario}, banco {banco}.\n" +
                    "• Baixa o pacote oficial do MariaDB (precisa de internet) e o Windows pede permissão de administrador.\n" +
                    $"• No fim, a conexão deste PC já fica salva nele (HOST localhost, PORTA {porta}).\n\n" +
                    "O banco novo começa VAZIO. Se este PC já usa o BrinoNor em outro banco, os dados continuam lá; " +
                    "para trazer, faça o backup e restaure depois.",
                    "Banco neste PC", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // Busy from here on, so closing during the download takes the confirm-and-cancel path.
            Ocupar(true, "Baixando o MariaDB...");
            try
            {
                // Whole megabytes last shown; reports within the same MB skip the UI update.
                // Example: 41,943,040 of 83,886,080 bytes gives mb 40, bar 50%, label "40 de 80
                // MB".
                int ultimo = -1;
                var progresso = new Progress<(long Feito, long Total)>(p =>
                {
                    if (IsDisposed) return;
                    int mb = (int)(p.Feito / 1048576);
                    if (mb == ultimo) return;
                    ultimo = mb;
                    // A Total of 0 or less means the size is unknown: only the MB count is shown
                    // and the bar stays Marquee.
                    if (p.Total > 0)
                    {
                        PbBanco.Style = ProgressBarStyle.Blocks;
                        PbBanco.Value = (int)Math.Clamp(p.Feito * 100 / p.Total, 0, 100);
                        LbProgressoBanco.Text = $"Baixando o MariaDB... {mb} de {p.Total / 1048576} MB";
                    }
                    else LbProgressoBanco.Text = $"Baixando o MariaDB... {mb} MB";
                });
                // Se o download falhar, deixa escolher um ZIP do MariaDB ja baixado.
                string zip;
                try
                {
                    // A new token for each attempt; FormClosing cancels it through the field.
                    CancelarDownload = new CancellationTokenSource();
                    Baixando = true;
                    zip = await BancoLocal.Baixar(progresso, CancelarDownload.Token);
                }
                catch (OperationCanceledException) { return; }
                catch (Exception ex)
                {
                    if (MessageBox.Show("Não consegui baixar o MariaDB:\n" + ex.Message + "\n\n" +
                            "Se você já tem o ZIP do MariaDB para Windows (site mariadb.org, \"Download\", Windows x86_64, pacote ZIP), quer escolher o arquivo?",
                            "Banco neste PC", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
                    using OpenFileDialog dlg = new() { Filter = "ZIP do MariaDB (*.zip)|*.zip", Title = "Escolha o ZIP do MariaDB para Windows" };
                    if (dlg.ShowDialog(this) != DialogResult.OK) return;
                    zip = dlg.FileName;
                }
                finally { Baixando = false; }
                Mostrar("Preparando os arquivos...");
                // Runs on a worker thread; the returned path is passed to the install script.
                string initFile = await Task.Run(() => BancoLocal.Preparar(zip));
                Mostrar("Instalando... (confirme a permissão de administrador do Windows)");
                // Returns the script's exit code and log; any nonzero code stops here with the log
                // tail shown.
                var (codigo, log) = await BancoLocal.RodarComoAdministrador("instalar_banco",
                    BancoLocal.ScriptInstalar(initFile, porta));
                if (codigo != 0) { Erro("O banco não foi instalado", codigo, log); return; }
                Mostrar("Ligando o banco...");
                // The install itself succeeded at this point, so the code shown with the error is
                // 0.
                if (!await BancoLocal.EsperarLigar(porta, 40)) { Erro("O banco foi instalado, mas não ligou", codigo, log); return; }
                Mostrar("Criando o usuário e o banco...");
                // The password is read on the UI thread before the worker task uses it.
                string senha = SenhaBanco.Atual;
                await Task.Run(() => BancoLocal.ConfigurarNovo(porta, usuario, senha, banco));
                // The connection is saved only after the user and database exist, so a failure
                // above leaves the old settings untouched.
                SalvarConexaoNesteBanco(porta, usuario, banco);
                Global.Aviso($"Banco instalado e ligado na porta {porta}, e a conexão deste PC já está salva nele.\n\n" +
                    "Feche e abra o BrinoNor para entrar no banco novo (as tabelas são criadas ao abrir).\n\n" +
                    "Se outros PCs vão usar este banco: LIBERAR PORTA e CRIAR USUÁRIO.");
            }
            finally
            {
                // Runs on every exit, including cancel and early returns.
                BancoLocal.LimparPreparo();
            }
        }
        /// <summary>
        /// Moves the installed server to a new port through an admin script, waits for it to start
        /// on that port, then updates the saved connection when it points here.
        /// </summary>
        async Task TrocarPorta(int porta)
        {
            if (await BancoLocal.Responde(porta, 800))
            {
                Global.Aviso($"A porta {porta} já está sendo usada neste PC. Escolha outra.");
                return;
            }
            // Kept before the dialog; it is used in the message and in the saved-connection test
            // below.
            int antiga = portaInstalada;
            if (MessageBox.Show(
                    $"Trocar a porta do banco deste PC de {antiga} para {porta}?\n\n" +
                    "O banco reinicia (quem estiver usando perde a conexão por alguns segundos). " +
                    "Os outros PCs precisam da porta nova, e a liberação no firewall também (LIBERAR PORTA de novo).",
                    "Banco neste PC", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            Ocupar(true, "Trocando a porta... (confirme a permissão de administrador do Windows)");
            // Temporary settings file for the script; it is deleted afterwards whatever the
            // result, and delete errors are ignored.
            string temp = BancoLocal.IniComPorta(porta);
            var (codigo, log) = await BancoLocal.RodarComoAdministrador("porta_banco",
                BancoLocal.ScriptTrocarPorta(temp));
            try { File.Delete(temp); } catch { }
            if (codigo != 0) { Erro("A porta não foi trocada", codigo, log); return; }
            Mostrar("Ligando o banco...");
            if (!await BancoLocal.EsperarLigar(porta, 40))
            {
                Erro("A porta foi trocada, mas o banco não ligou", codigo, log);
                return;
            }
            var c = Config.ConfigSistema;
            // The saved connection follows only if its host is local and it either used the old
            // port or is marked MariaDB. Example: localhost:950 with antiga 950 moves to the new
            // port; a remote host is left alone.
            if (HostLocal(c.Host) && (c.Porta == antiga.ToString() || c.TipoBanco.Equals("MariaDB", StringComparison.OrdinalIgnoreCase)))
            {
                SalvarConexaoNesteBanco(porta, c.Usuario, c.DataBase);
                Global.Aviso($"Porta trocada para {porta}. A conexão deste PC também: feche e abra o BrinoNor.");
            }
            else
                Global.Aviso($"Porta trocada para {porta}.\n\nPara este PC usar esta porta, clique em SALVAR no quadro \"Banco de dados\".");
        }
        /// <summary>
        /// Writes localhost, the port, user and database into ConfigSistema as MariaDB+SERVIDOR and
        /// persists them, then mirrors the values into the boxes.
        /// </summary>
        void SalvarConexaoNesteBanco(int porta, string usuario, string banco)
        {
            var c = Config.ConfigSistema;
            c.Host = "localhost";
            c.Porta = porta.ToString();
            c.Usuario = usuario.Trim().Length > 0 ? usuario.Trim() : UsuarioPadrao;
            c.DataBase = banco;
            c.TipoBanco = "MariaDB";
            c.PcServidor = true;
            ConfigSistema.SerealizarConfig();
            // Guards the Checked changes below so Opcao_CheckedChanged does not rewrite the host
            // or port that was just saved.
            carregando = true;
            TxtHost.Text = c.Host;
            TxtPorta.Text = c.Porta;
            TxtUsuario.Text = c.Usuario;
            TxtDataBase.Text = c.DataBase;
            // Checking these two also unchecks MYSQL and CLIENTE, since each pair shares a panel.
            RbMariaDb.Checked = RbServidor.Checked = true;
            carregando = false;
        }
        /// <summary>
        /// Reached only when the typed port equals the installed one, so it waits on
        /// portaInstalada.
        /// </summary>
        async Task LigarBanco()
        {
            Ocupar(true, "Ligando o banco... (confirme a permissão de administrador do Windows)");
            var (codigo, log) = await BancoLocal.RodarComoAdministrador("ligar_banco", BancoLocal.ScriptLigar());
            // When the script fails, the wait is skipped and the error is shown straight away.
            if (codigo != 0 || !await BancoLocal.EsperarLigar(portaInstalada, 40))
                Erro("O banco não ligou", codigo, log);
        }
        /// <summary>
        /// Opens the port in the Windows firewall through an admin script; it uses the typed port,
        /// which may differ from the installed one.
        /// </summary>
        async void BtLiberarPorta_Click(object? sender, EventArgs e)
        {
            if (Ocupado || !Liberado) return;
            int? porta = PortaDigitada();
            if (porta == null)
            {
                Global.Aviso("Porta inválida.");
                TxtPorta.Focus();
                return;
            }
            if (MessageBox.Show($"Liberar a porta {porta} no firewall do Windows para os PCs da rede local?\n\n" +
                    "O Windows vai pedir permissão de administrador.",
                    "Banco neste PC", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // Locked before the try, and the finally always releases, even after an exception.
            Ocupar(true, "Liberando a porta... (confirme a permissão de administrador do Windows)");
            try
            {
                var (codigo, log) = await BancoLocal.RodarComoAdministrador("liberar_porta", BancoLocal.ScriptLiberarPorta(porta.Value));
                if (codigo == 0) Global.Aviso($"Porta {porta} liberada para os PCs da rede local.");
                else Erro("A porta não foi liberada", codigo, log);
            }
            catch (Exception ex) { Global.Aviso("A porta não foi liberada:\n" + ex.Message); }
            finally { if (!IsDisposed) Ocupar(false); }
        }
        /// <summary>Cria o usuario novo no banco do SERVIDOR (este PC). Os outros PCs entram com ele.</summary>
        void BtCriarUsuario_Click(object? sender, EventArgs e)
        {
            if (Ocupado || !Liberado) return;
            using Form f = new();
            f.Text = "Criar usuário do banco";
            f.FormBorderStyle = FormBorderStyle.None;
            f.StartPosition = FormStartPosition.CenterParent;
            f.ClientSize = new Size(580, 420);
            f.Padding = new Padding(2);
            f.ShowInTaskbar = false;
            f.Font = new Font("Segoe UI", 10f);
            Panel p = new() { Dock = DockStyle.Fill, BackColor = Tela.Fundo };
            f.Controls.Add(p);
            Label titulo = new()
            { Text = "CRIAR USUÁRIO DO BANCO", Font = new Font("Segoe UI", 14f, FontStyle.Bold),
              ForeColor = Color.White, AutoSize = true, Location = new Point(20, 16) };
            Label ajuda = new()
            { Font = new Font("Segoe UI", 9.5f), ForeColor = Tela.TextoSuave,
              Location = new Point(20, 52), Size = new Size(536, 70),
              Text = "Os outros PCs entram no banco com este usuário e senha. No PC deles, em Configurações internas: " +
                     "HOST = IP deste servidor, PORTA e USUÁRIO iguais aos daqui. A senha começa com a que este PC usa; " +
                     "se mudar, coloque a mesma nos outros em SENHA DO BANCO." };
            string atual = Config.ConfigSistema.Usuario.Trim();
            // Prefill: the saved user, unless it is empty or "root" in any case, in which case
            // UsuarioPadrao is used.
            TextBox usu = NovaCaixa(atual.Length > 0 && !atual.Equals("root", StringComparison.OrdinalIgnoreCase) ? atual : UsuarioPadrao, 20, 150, 250);
            // Prefilled with this PC's current database password, so other PCs can keep the same
            // one.
            TextBox senha = NovaCaixa(SenhaBanco.Atual, 290, 150, 266);
            senha.PasswordChar = '●';
            CheckBox mostrar = new()
            { Text = "MOSTRAR", ForeColor = Color.Silver, AutoSize = true, Location = new Point(290, 188) };
            mostrar.CheckedChanged += (s, ev) => senha.PasswordChar = mostrar.Checked ? '\0' : '●';
            RadioButton rbRede = new()
            { Text = "Entrar de outros PCs da rede", ForeColor = Color.White, AutoSize = true, Location = new Point(20, 226), Checked = true };
            RadioButton rbLocal = new()
            { Text = "Só deste PC", ForeColor = Color.White, AutoSize = true, Location = new Point(20, 256) };
            CheckBox cbAdmin = new()
            { Text = "Administrador (pode tudo no servidor: criar bancos, trocar senhas)",
              ForeColor = Color.White, AutoSize = true, Location = new Point(20, 298) };
            Button btnCriar = new() { Text = "CRIAR", Location = new Point(316, 360), Size = new Size(120, 40) };
            Button btnCancelar = new() { Text = "CANCELAR", Location = new Point(446, 360), Size = new Size(110, 40) };
            p.Controls.AddRange(new Control[]
            {
                titulo, ajuda,
                NovoRotulo("", 20, 130), usu,
                NovoRotulo("", 290, 130), senha, mostrar,
                rbRede, rbLocal, cbAdmin,
                btnCriar, btnCancelar
            });
            // Runs after all controls are added, so every child is scaled with the dialog.
            Tela.EscalarPorDpi(f);
            Tela.EstilizarDialogo(f, btnCriar, btnCancelar);
            btnCancelar.Click += (s, ev) => f.Close();
            btnCriar.Click += (s, ev) =>
            {
                // The user name is trimmed; the password is taken as typed, and only an empty one
                // is refused.
                string novoUsuario = usu.Text.Trim();
                string novaSenha = senha.Text;
                if (!BancoLocal.NomeValido(novoUsuario))
                {
                    Global.Aviso("Usuário inválido: use letras, números e _ (sem espaço).");
                    usu.Focus();
                    return;
                }
                if (novaSenha.Length == 0)
                {
                    Global.Aviso("Coloque a senha.");
                    senha.Focus();
                    return;
                }
                try
                {
                    // Connects with the saved settings, not the boxes on screen, so they must
                    // already point to this server; the timeout is in seconds.
                    var c = Config.ConfigSistema;
                    using MySqlConnection con = new(
                        $"Server={c.Host};Port={c.Porta};User Id={c.Usuario};{SenhaBanco.ParteConexao}Connection Timeout=10;");
                    con.Open();
                    // Passes the network-or-local choice, the admin flag and the saved database to
                    // BancoLocal.
                    BancoLocal.CriarUsuario(con, novoUsuario, novaSenha, rbRede.Checked, cbAdmin.Checked, c.DataBase);
                    string onde = rbRede.Checked ? "entra de qualquer PC da rede" : "entra só deste PC";
                    // Other PCs need this password only when it differs from this PC's current
                    // one.
                    string dica = novaSenha != SenhaBanco.Atual
                        ? "\n\nA senha é diferente da deste PC: nos outros PCs, coloque esta senha em SENHA DO BANCO → USAR NESTA MÁQUINA."
                        : "";
                    Global.Aviso($"Usuário {novoUsuario} pronto ({onde}).{dica}");
                    // The dialog closes only on success; after an error it stays open for another
                    // try.
                    f.Close();
                }
                catch (Exception ex)
                {
                    Global.Aviso("Não consegui criar o usuário:\n" + ex.Message +
                        "\n\nUse esta opção no servidor, com a conexão salva apontando para ele.");
                }
            };
            f.ShowDialog(this);
        }
        // ==================== Chaves do backup criptografado ====================
        async void BtGerarChaves_Click(object? sender, EventArgs e)
        {
            // When a key already exists, the user must confirm, because old backups open only with
            // the old key.
            if (CriptoBackup.Ativo && MessageBox.Show(
                    "O BrinoNor já tem uma chave do backup. Gere outra só se perdeu a chave privada ou quer trocar.\n\n" +
                    "Os backups que já foram trancados continuam abrindo só com a chave ANTIGA. Gerar mesmo assim?",
                    "Chaves do backup", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            // Confirm mode enforces at least 8 characters and a matching repeat; null means
            // cancelled.
            string? senha = PedirSenha("SENHA DA CHAVE DO BACKUP",
                "Escolha uma senha (pelo menos 8 letras). Sem ela a chave não abre e nenhum backup abre: anote num lugar seguro.",
                confirmar: true);
            if (senha == null) return;
            using SaveFileDialog dlg = new();
            dlg.Title = "Onde guardar a chave PRIVADA do backup";
            dlg.FileName = "chave_privada_backup_caltenia.pem";
            dlg.Filter = "Chave privada (*.pem)|*.pem";
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            if (dlg.ShowDialog(this) != DialogResult.OK) return;
            try
            {
                UseWaitCursor = true;
                // Key generation runs off the UI thread; the wait cursor shows meanwhile.
                var (publica, privada) = await Task.Run(() => CriptoBackup.GerarChaves(senha));
                // The private key goes to the chosen path, and the public key to a fixed name in
                // the same folder; both files are overwritten if they exist.
                File.WriteAllText(dlg.FileName, privada);
                string pasta = Path.GetDirectoryName(dlg.FileName)!;
                string arquivoPublica = Path.Combine(pasta, "chave_publica_backup_caltenia.txt");
                File.WriteAllText(arquivoPublica, publica);
                // A clipboard failure is ignored, since the public key is already saved to a file.
                try { Clipboard.SetText(publica); } catch { }
                Global.Aviso("Chaves geradas.\n\n" +
                    "• Chave PRIVADA: " + dlg.FileName + "\n" +
                    "  Guarde cópias (pendrive e nuvem) e não mande para ninguém. Sem ela, ou sem a senha, nenhum backup abre.\n\n" +
                    "• Chave PÚBLICA (já copiada): " + arquivoPublica + "\n" +
                    "  Ela vai dentro do BrinoNor (Conf/CriptoBackup.cs, ChavePublica). Não é segredo: pode mandar.");
            }
            catch (Exception ex)
            {
                Global.Aviso("Não consegui gerar as chaves:\n" + ex.Message);
            }
            finally
            {
                UseWaitCursor = false;
            }
        }
        /// <summary>
        /// Asks for the backup, then the private key, then the password; cancelling any step stops
        /// without changes.
        /// </summary>
        async void BtAbrirBackup_Click(object? sender, EventArgs e)
        {
            using OpenFileDialog dlgBackup = new();
            dlgBackup.Title = "Backup criptografado do BrinoNor";
            dlgBackup.Filter = "Backup do BrinoNor (*.bsbk)|*.bsbk";
            if (dlgBackup.ShowDialog(this) != DialogResult.OK) return;
            using OpenFileDialog dlgChave = new();
            dlgChave.Title = "Sua chave PRIVADA do backup";
            dlgChave.Filter = "Chave privada (*.pem)|*.pem";
            dlgChave.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            if (dlgChave.ShowDialog(this) != DialogResult.OK) return;
            string? senha = PedirSenha("SENHA DA CHAVE DO BACKUP", "A senha que você escolheu quando gerou as chaves.", confirmar: false);
            if (senha == null) return;
            try
            {
                UseWaitCursor = true;
                string privada = File.ReadAllText(dlgChave.FileName);
                // Decryption runs off the UI thread; the returned path names the opened file shown
                // to the user.
                string aberto = await Task.Run(() => CriptoBackup.AbrirBackup(dlgBackup.FileName, privada, senha));
                Global.Aviso("Pronto. O backup aberto está em:\n" + aberto +
                    "\n\nÉ o .sql normal: restaure como sempre.");
            }
            catch (Exception ex)
            {
                Global.Aviso("Não consegui abrir o backup:\n" + ex.Message);
            }
            finally
            {
                UseWaitCursor = false;
            }
        }
        /// <summary>Pede uma senha numa janela; null se cancelar.</summary>
        string? PedirSenha(string titulo, string explicacao, bool confirmar)
        {
            using Form f = new();
            f.Text = titulo;
            f.FormBorderStyle = FormBorderStyle.None;
            f.StartPosition = FormStartPosition.CenterParent;
            f.ClientSize = new Size(500, confirmar ? 330 : 270);
            f.Padding = new Padding(2);
            f.ShowInTaskbar = false;
            f.Font = new Font("Segoe UI", 10f);
            Panel p = new() { Dock = DockStyle.Fill, BackColor = Tela.Fundo };
            f.Controls.Add(p);
            Label titulo2 = new()
            { Text = titulo, Font = new Font("Segoe UI", 13f, FontStyle.Bold), ForeColor = Color.White,
              AutoSize = true, Location = new Point(20, 16) };
            Label ajuda = new()
            { Text = explicacao, Font = new Font("Segoe UI", 9.5f), ForeColor = Tela.TextoSuave,
              Location = new Point(20, 50), Size = new Size(456, 60) };
            TextBox t1 = new() { PasswordChar = '●', Font = new Font("Segoe UI", 12f),
                BorderStyle = BorderStyle.FixedSingle, Location = new Point(20, 136), Size = new Size(456, 34) };
            TextBox t2 = new() { PasswordChar = '●', Font = new Font("Segoe UI", 12f),
                BorderStyle = BorderStyle.FixedSingle, Location = new Point(20, 200), Size = new Size(456, 34),
                Visible = confirmar };
            Label l1 = new() { Text = "SENHA", Font = new Font("Segoe UI", 9f), ForeColor = Color.Silver,
                AutoSize = true, Location = new Point(20, 116) };
            Label l2 = new() { Text = "REPITA A SENHA", Font = new Font("Segoe UI", 9f), ForeColor = Color.Silver,
                AutoSize = true, Location = new Point(20, 180), Visible = confirmar };
            // The buttons sit lower when the repeat field is shown.
            int y = confirmar ? 266 : 200;
            Button ok = new() { Text = "OK", Location = new Point(246, y), Size = new Size(110, 40) };
            Button cancelar = new() { Text = "CANCELAR", Location = new Point(366, y), Size = new Size(110, 40) };
            p.Controls.AddRange(new Control[] { titulo2, ajuda, l1, t1, l2, t2, ok, cancelar });
            Tela.EscalarPorDpi(f);
            Tela.EstilizarDialogo(f, ok, cancelar);
            // Stays null unless OK passes every check, so closing with CANCELAR returns null.
            string? resultado = null;
            cancelar.Click += (s, ev) => f.Close();
            ok.Click += (s, ev) =>
            {
                // The length and repeat rules apply only in confirm mode; in open mode any
                // non-empty text is accepted.
                if (confirmar && t1.Text.Length < 8)
                {
                    Global.Aviso("A senha precisa de pelo menos 8 letras.");
                    t1.Focus();
                    return;
                }
                if (confirmar && t1.Text != t2.Text)
                {
                    Global.Aviso("As duas senhas não são iguais.");
                    t2.Focus();
                    return;
                }
                // An empty password keeps the dialog open with no message.
                if (t1.Text.Length == 0) { t1.Focus(); return; }
                resultado = t1.Text;
                f.Close();
            };
            f.ShowDialog(this);
            return resultado;
        }
        /// <summary>
        /// Opens the spreadsheet import form modally through the shadow helper, and disposes it
        /// afterwards.
        /// </summary>
        void BtImportarExel_Click(object? sender, EventArgs e)
        {
            using CadastroExel c = new();
            Sombra.ShowDialogComSombra(c, this);
        }
        #region Designer
        private System.ComponentModel.IContainer components = null;
        private Panel panel1, PanelTipoBanco, PanelPapel;
        private Label LbTitulo, label2, label10, label1, label5, label3, label4, label6, LbBaixando;
        private Label LbBancoLocal, LbProgressoBanco;
        private GroupBox groupBox1, groupBox2, groupBox3, groupBox4;
        private TextBox TxtHost, TxtDataBase, TxtPorta, TxtUsuario, TxtCpf, TxtSenha, TxtQuery;
        private Button BtSalvarMysql, BtSalvarUsuarios, BtQuery, BtFechar, BtBaixarOfice2010, BtImportarExel;
        private Button BtGerarChaves, BtAbrirBackup, BtInstalarBanco, BtLiberarPorta, BtCriarUsuario;
        private ProgressBar progressBar1, PbBanco;
        private RadioButton RbMariaDb, RbMySql, RbServidor, RbCliente;
        private CheckBox CbMostrarSenha;

        // ==================== Banco do MariaDB neste PC ====================
        /// <summary>Host do servidor guardado quando o PC vira servidor, para voltar a ele ao marcar CLIENTE.</summary>
        private string hostDoServidor = "";
        /// <summary>Ocupado com download/instalação: trava tudo até terminar.</summary>
        private bool Ocupado;
        /// <summary>Porta em que o MariaDB instalado roda (-1 se não instalado).</summary>
        private int portaInstalada = -1;
        /// <summary>Se o MariaDB do "Banco neste PC" está ligado.</summary>
        private bool ligado;

        /// <summary>
        /// Disposes the designer container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout. The 900x706 panel sits at (2,2) inside the 904x710 client area, so the
        /// blue form colour shows as a 2-pixel border. Each toggle pair lives in its own panel,
        /// which makes two independent radio groups.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.LbTitulo = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.TxtHost = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.TxtDataBase = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.TxtPorta = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.TxtUsuario = new System.Windows.Forms.TextBox();
            this.PanelTipoBanco = new System.Windows.Forms.Panel();
            this.RbMariaDb = new System.Windows.Forms.RadioButton();
            this.RbMySql = new System.Windows.Forms.RadioButton();
            this.PanelPapel = new System.Windows.Forms.Panel();
            this.RbServidor = new System.Windows.Forms.RadioButton();
            this.RbCliente = new System.Windows.Forms.RadioButton();
            this.BtSalvarMysql = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.TxtCpf = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.TxtSenha = new System.Windows.Forms.TextBox();
            this.CbMostrarSenha = new System.Windows.Forms.CheckBox();
            this.BtSalvarUsuarios = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.BtBaixarOfice2010 = new System.Windows.Forms.Button();
            this.LbBaixando = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.BtImportarExel = new System.Windows.Forms.Button();
            this.BtGerarChaves = new System.Windows.Forms.Button();
            this.BtAbrirBackup = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.TxtQuery = new System.Windows.Forms.TextBox();
            this.BtQuery = new System.Windows.Forms.Button();
            this.BtFechar = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.LbBancoLocal = new System.Windows.Forms.Label();
            this.BtInstalarBanco = new System.Windows.Forms.Button();
            this.BtLiberarPorta = new System.Windows.Forms.Button();
            this.BtCriarUsuario = new System.Windows.Forms.Button();
            this.LbProgressoBanco = new System.Windows.Forms.Label();
            this.PbBanco = new System.Windows.Forms.ProgressBar();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.PanelTipoBanco.SuspendLayout();
            this.PanelPapel.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            //
            // panel1
            //
            this.panel1.Controls.Add(this.LbTitulo);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.groupBox3);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.TxtQuery);
            this.panel1.Controls.Add(this.BtQuery);
            this.panel1.Controls.Add(this.BtFechar);
            this.panel1.Controls.Add(this.groupBox4);
            this.panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            this.panel1.Location = new System.Drawing.Point(2, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(900, 706);
            this.panel1.TabIndex = 0;
            //
            // LbTitulo
            //
            this.LbTitulo.AutoSize = true;
            this.LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.LbTitulo.ForeColor = System.Drawing.Color.White;
            this.LbTitulo.Location = new System.Drawing.Point(14, 10);
            this.LbTitulo.Name = "LbTitulo";
            this.LbTitulo.Text = "CONFIGURAÇÕES INTERNAS";
            //
            // groupBox1 (Banco de dados)
            //
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.TxtHost);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.TxtDataBase);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.TxtPorta);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.TxtUsuario);
            this.groupBox1.Controls.Add(this.PanelTipoBanco);
            this.groupBox1.Controls.Add(this.PanelPapel);
            this.groupBox1.Controls.Add(this.BtSalvarMysql);
            this.groupBox1.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.groupBox1.ForeColor = System.Drawing.Color.FromArgb(110, 170, 255);
            this.groupBox1.Location = new System.Drawing.Point(14, 50);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(290, 342);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Banco de dados";
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label2.ForeColor = System.Drawing.Color.Silver;
            this.label2.Location = new System.Drawing.Point(14, 24);
            this.label2.Name = "label2";
            this.label2.Text = "HOST";
            this.TxtHost.BackColor = System.Drawing.Color.White;
            this.TxtHost.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtHost.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtHost.Location = new System.Drawing.Point(14, 42);
            this.TxtHost.Name = "TxtHost";
            this.TxtHost.PlaceholderText = "localhost ou IP do servidor";
            this.TxtHost.Size = new System.Drawing.Size(262, 34);
            this.TxtHost.TabIndex = 0;
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label10.ForeColor = System.Drawing.Color.Silver;
            this.label10.Location = new System.Drawing.Point(14, 84);
            this.label10.Name = "label10";
            this.label10.Text = "BANCO (DATABASE)";
            this.TxtDataBase.BackColor = System.Drawing.Color.White;
            this.TxtDataBase.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtDataBase.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtDataBase.Location = new System.Drawing.Point(14, 102);
            this.TxtDataBase.Name = "TxtDataBase";
            this.TxtDataBase.Size = new System.Drawing.Size(262, 34);
            this.TxtDataBase.TabIndex = 1;
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label1.ForeColor = System.Drawing.Color.Silver;
            this.label1.Location = new System.Drawing.Point(14, 144);
            this.label1.Name = "label1";
            this.label1.Text = "PORTA";
            this.TxtPorta.BackColor = System.Drawing.Color.White;
            this.TxtPorta.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtPorta.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtPorta.Location = new System.Drawing.Point(14, 162);
            this.TxtPorta.MaxLength = 5;
            this.TxtPorta.Name = "TxtPorta";
            this.TxtPorta.Size = new System.Drawing.Size(90, 34);
            this.TxtPorta.TabIndex = 2;
            this.TxtPorta.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label5.ForeColor = System.Drawing.Color.Silver;
            this.label5.Location = new System.Drawing.Point(114, 144);
            this.label5.Name = "label5";
            this.label5.Text = "USUÁRIO";
            this.TxtUsuario.BackColor = System.Drawing.Color.White;
            this.TxtUsuario.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtUsuario.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtUsuario.Location = new System.Drawing.Point(112, 162);
            this.TxtUsuario.Name = "TxtUsuario";
            this.TxtUsuario.PlaceholderText = "user_caltenia";
            this.TxtUsuario.Size = new System.Drawing.Size(164, 34);
            this.TxtUsuario.TabIndex = 3;
            //
            // PanelTipoBanco (MariaDB x MySQL externo)
            //
            this.PanelTipoBanco.Controls.Add(this.RbMariaDb);
            this.PanelTipoBanco.Controls.Add(this.RbMySql);
            this.PanelTipoBanco.Location = new System.Drawing.Point(14, 206);
            this.PanelTipoBanco.Name = "PanelTipoBanco";
            this.PanelTipoBanco.Size = new System.Drawing.Size(262, 34);
            this.PanelTipoBanco.TabIndex = 4;
            this.RbMariaDb.Appearance = System.Windows.Forms.Appearance.Button;
            this.RbMariaDb.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.RbMariaDb.FlatAppearance.BorderSize = 0;
            this.RbMariaDb.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(22, 163, 74);
            this.RbMariaDb.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RbMariaDb.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.RbMariaDb.ForeColor = System.Drawing.Color.White;
            this.RbMariaDb.Location = new System.Drawing.Point(0, 0);
            this.RbMariaDb.Name = "RbMariaDb";
            this.RbMariaDb.Size = new System.Drawing.Size(129, 34);
            this.RbMariaDb.TabIndex = 0;
            this.RbMariaDb.TabStop = true;
            this.RbMariaDb.Text = "MARIADB";
            this.RbMariaDb.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.RbMariaDb.UseVisualStyleBackColor = false;
            this.RbMariaDb.CheckedChanged += new System.EventHandler(this.Opcao_CheckedChanged);
            this.RbMySql.Appearance = System.Windows.Forms.Appearance.Button;
            this.RbMySql.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.RbMySql.FlatAppearance.BorderSize = 0;
            this.RbMySql.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(22, 163, 74);
            this.RbMySql.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RbMySql.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.RbMySql.ForeColor = System.Drawing.Color.White;
            this.RbMySql.Location = new System.Drawing.Point(133, 0);
            this.RbMySql.Name = "RbMySql";
            this.RbMySql.Size = new System.Drawing.Size(129, 34);
            this.RbMySql.TabIndex = 1;
            this.RbMySql.TabStop = true;
            this.RbMySql.Text = "MYSQL";
            this.RbMySql.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.RbMySql.UseVisualStyleBackColor = false;
            this.RbMySql.CheckedChanged += new System.EventHandler(this.Opcao_CheckedChanged);
            //
            // PanelPapel (SERVIDOR x CLIENTE)
            //
            this.PanelPapel.Controls.Add(this.RbServidor);
            this.PanelPapel.Controls.Add(this.RbCliente);
            this.PanelPapel.Location = new System.Drawing.Point(14, 246);
            this.PanelPapel.Name = "PanelPapel";
            this.PanelPapel.Size = new System.Drawing.Size(262, 34);
            this.PanelPapel.TabIndex = 5;
            this.RbServidor.Appearance = System.Windows.Forms.Appearance.Button;
            this.RbServidor.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.RbServidor.FlatAppearance.BorderSize = 0;
            this.RbServidor.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(22, 163, 74);
            this.RbServidor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RbServidor.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.RbServidor.ForeColor = System.Drawing.Color.White;
            this.RbServidor.Location = new System.Drawing.Point(0, 0);
            this.RbServidor.Name = "RbServidor";
            this.RbServidor.Size = new System.Drawing.Size(129, 34);
            this.RbServidor.TabIndex = 0;
            this.RbServidor.TabStop = true;
            this.RbServidor.Text = "SERVIDOR";
            this.RbServidor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.RbServidor.UseVisualStyleBackColor = false;
            this.RbServidor.CheckedChanged += new System.EventHandler(this.Opcao_CheckedChanged);
            this.RbCliente.Appearance = System.Windows.Forms.Appearance.Button;
            this.RbCliente.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.RbCliente.FlatAppearance.BorderSize = 0;
            this.RbCliente.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(22, 163, 74);
            this.RbCliente.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RbCliente.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.RbCliente.ForeColor = System.Drawing.Color.White;
            this.RbCliente.Location = new System.Drawing.Point(133, 0);
            this.RbCliente.Name = "RbCliente";
            this.RbCliente.Size = new System.Drawing.Size(129, 34);
            this.RbCliente.TabIndex = 1;
            this.RbCliente.TabStop = true;
            this.RbCliente.Text = "CLIENTE";
            this.RbCliente.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.RbCliente.UseVisualStyleBackColor = false;
            this.RbCliente.CheckedChanged += new System.EventHandler(this.Opcao_CheckedChanged);
            //
            // BtSalvarMysql
            //
            this.BtSalvarMysql.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtSalvarMysql.ForeColor = System.Drawing.Color.White;
            this.BtSalvarMysql.Image = global::BrinoNor.Properties.Resources.salvar20x20;
            this.BtSalvarMysql.Location = new System.Drawing.Point(14, 288);
            this.BtSalvarMysql.Name = "BtSalvarMysql";
            this.BtSalvarMysql.Size = new System.Drawing.Size(262, 40);
            this.BtSalvarMysql.TabIndex = 6;
            this.BtSalvarMysql.Text = "SALVAR";
            this.BtSalvarMysql.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.BtSalvarMysql.UseVisualStyleBackColor = false;
            this.BtSalvarMysql.Click += new System.EventHandler(this.BtSalvarMysql_Click);
            //
            // groupBox2 (Licenca)
            //
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.TxtCpf);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.TxtSenha);
            this.groupBox2.Controls.Add(this.CbMostrarSenha);
            this.groupBox2.Controls.Add(this.BtSalvarUsuarios);
            this.groupBox2.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.groupBox2.ForeColor = System.Drawing.Color.FromArgb(110, 170, 255);
            this.groupBox2.Location = new System.Drawing.Point(316, 50);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(280, 342);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Licença";
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label3.ForeColor = System.Drawing.Color.Silver;
            this.label3.Location = new System.Drawing.Point(14, 24);
            this.label3.Name = "label3";
            this.label3.Text = "CPF";
            this.TxtCpf.BackColor = System.Drawing.Color.White;
            this.TxtCpf.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtCpf.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtCpf.Location = new System.Drawing.Point(14, 42);
            this.TxtCpf.Name = "TxtCpf";
            this.TxtCpf.Size = new System.Drawing.Size(252, 34);
            this.TxtCpf.TabIndex = 0;
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label4.ForeColor = System.Drawing.Color.Silver;
            this.label4.Location = new System.Drawing.Point(14, 84);
            this.label4.Name = "label4";
            this.label4.Text = "SENHA";
            this.TxtSenha.BackColor = System.Drawing.Color.White;
            this.TxtSenha.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtSenha.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtSenha.Location = new System.Drawing.Point(14, 102);
            this.TxtSenha.Name = "TxtSenha";
            this.TxtSenha.PasswordChar = '●';
            this.TxtSenha.Size = new System.Drawing.Size(148, 34);
            this.TxtSenha.TabIndex = 1;
            this.CbMostrarSenha.Appearance = System.Windows.Forms.Appearance.Button;
            this.CbMostrarSenha.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.CbMostrarSenha.FlatAppearance.BorderSize = 0;
            this.CbMostrarSenha.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(22, 163, 74);
            this.CbMostrarSenha.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CbMostrarSenha.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.CbMostrarSenha.ForeColor = System.Drawing.Color.White;
            this.CbMostrarSenha.Location = new System.Drawing.Point(166, 101);
            this.CbMostrarSenha.Name = "CbMostrarSenha";
            this.CbMostrarSenha.Size = new System.Drawing.Size(104, 36);
            this.CbMostrarSenha.TabIndex = 2;
            this.CbMostrarSenha.Text = "MOSTRAR";
            this.CbMostrarSenha.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.CbMostrarSenha.UseVisualStyleBackColor = false;
            this.BtSalvarUsuarios.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtSalvarUsuarios.ForeColor = System.Drawing.Color.White;
            this.BtSalvarUsuarios.Image = global::BrinoNor.Properties.Resources.salvar20x20;
            this.BtSalvarUsuarios.Location = new System.Drawing.Point(14, 288);
            this.BtSalvarUsuarios.Name = "BtSalvarUsuarios";
            this.BtSalvarUsuarios.Size = new System.Drawing.Size(252, 40);
            this.BtSalvarUsuarios.TabIndex = 3;
            this.BtSalvarUsuarios.Text = "SALVAR";
            this.BtSalvarUsuarios.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.BtSalvarUsuarios.UseVisualStyleBackColor = false;
            this.BtSalvarUsuarios.Click += new System.EventHandler(this.BtSalvarUsuarios_Click);
            //
            // groupBox3 (Ferramentas)
            //
            this.groupBox3.Controls.Add(this.BtBaixarOfice2010);
            this.groupBox3.Controls.Add(this.LbBaixando);
            this.groupBox3.Controls.Add(this.progressBar1);
            this.groupBox3.Controls.Add(this.BtImportarExel);
            this.groupBox3.Controls.Add(this.BtGerarChaves);
            this.groupBox3.Controls.Add(this.BtAbrirBackup);
            this.groupBox3.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.groupBox3.ForeColor = System.Drawing.Color.FromArgb(110, 170, 255);
            this.groupBox3.Location = new System.Drawing.Point(608, 50);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(278, 342);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Ferramentas";
            //
            // BtBaixarOfice2010
            //
            this.BtBaixarOfice2010.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtBaixarOfice2010.ForeColor = System.Drawing.Color.White;
            this.BtBaixarOfice2010.Location = new System.Drawing.Point(14, 30);
            this.BtBaixarOfice2010.Name = "BtBaixarOfice2010";
            this.BtBaixarOfice2010.Size = new System.Drawing.Size(250, 40);
            this.BtBaixarOfice2010.TabIndex = 0;
            this.BtBaixarOfice2010.Text = "BAIXAR OFFICE 2010";
            this.BtBaixarOfice2010.UseVisualStyleBackColor = false;
            this.BtBaixarOfice2010.Click += new System.EventHandler(this.BtBaixarOfice2010_Click);
            //
            // LbBaixando
            //
            this.LbBaixando.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.LbBaixando.ForeColor = System.Drawing.Color.Silver;
            this.LbBaixando.Location = new System.Drawing.Point(14, 78);
            this.LbBaixando.Name = "LbBaixando";
            this.LbBaixando.Size = new System.Drawing.Size(250, 20);
            this.LbBaixando.Text = "Baixando...";
            this.LbBaixando.Visible = false;
            //
            // progressBar1
            //
            this.progressBar1.Location = new System.Drawing.Point(14, 100);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(250, 14);
            this.progressBar1.TabIndex = 1;
            this.progressBar1.Visible = false;
            //
            // BtImportarExel
            //
            this.BtImportarExel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtImportarExel.ForeColor = System.Drawing.Color.White;
            this.BtImportarExel.Image = global::BrinoNor.Properties.Resources.importar_exel;
            this.BtImportarExel.Location = new System.Drawing.Point(14, 130);
            this.BtImportarExel.Name = "BtImportarExel";
            this.BtImportarExel.Size = new System.Drawing.Size(250, 56);
            this.BtImportarExel.TabIndex = 2;
            this.BtImportarExel.Text = "IMPORTAR PLANILHA EXCEL";
            this.BtImportarExel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.BtImportarExel.UseVisualStyleBackColor = false;
            this.BtImportarExel.Click += new System.EventHandler(this.BtImportarExel_Click);
            //
            // BtGerarChaves
            //
            this.BtGerarChaves.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtGerarChaves.ForeColor = System.Drawing.Color.White;
            this.BtGerarChaves.Location = new System.Drawing.Point(14, 198);
            this.BtGerarChaves.Name = "BtGerarChaves";
            this.BtGerarChaves.Size = new System.Drawing.Size(250, 40);
            this.BtGerarChaves.TabIndex = 3;
            this.BtGerarChaves.Text = "GERAR CHAVES DO BACKUP";
            this.BtGerarChaves.UseVisualStyleBackColor = false;
            this.BtGerarChaves.Click += new System.EventHandler(this.BtGerarChaves_Click);
            //
            // BtAbrirBackup
            //
            this.BtAbrirBackup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtAbrirBackup.ForeColor = System.Drawing.Color.White;
            this.BtAbrirBackup.Location = new System.Drawing.Point(14, 248);
            this.BtAbrirBackup.Name = "BtAbrirBackup";
            this.BtAbrirBackup.Size = new System.Drawing.Size(250, 40);
            this.BtAbrirBackup.TabIndex = 4;
            this.BtAbrirBackup.Text = "ABRIR BACKUP (.bsbk)";
            this.BtAbrirBackup.UseVisualStyleBackColor = false;
            this.BtAbrirBackup.Click += new System.EventHandler(this.BtAbrirBackup_Click);
            //
            // label6
            //
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label6.ForeColor = System.Drawing.Color.Silver;
            this.label6.Location = new System.Drawing.Point(16, 564);
            this.label6.Name = "label6";
            this.label6.Text = "EXECUTAR SQL NO BANCO";
            this.TxtQuery.BackColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.TxtQuery.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtQuery.Font = new System.Drawing.Font("Consolas", 10.5F);
            this.TxtQuery.ForeColor = System.Drawing.Color.White;
            this.TxtQuery.Location = new System.Drawing.Point(14, 582);
            this.TxtQuery.Multiline = true;
            this.TxtQuery.Name = "TxtQuery";
            this.TxtQuery.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TxtQuery.Size = new System.Drawing.Size(700, 110);
            this.TxtQuery.TabIndex = 3;
            this.BtQuery.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtQuery.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.BtQuery.ForeColor = System.Drawing.Color.White;
            this.BtQuery.Location = new System.Drawing.Point(726, 582);
            this.BtQuery.Name = "BtQuery";
            this.BtQuery.Size = new System.Drawing.Size(160, 44);
            this.BtQuery.TabIndex = 4;
            this.BtQuery.Text = "EXECUTAR";
            this.BtQuery.UseVisualStyleBackColor = false;
            this.BtQuery.Click += new System.EventHandler(this.BtQuery_Click);
            this.BtFechar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtFechar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.BtFechar.ForeColor = System.Drawing.Color.White;
            this.BtFechar.Location = new System.Drawing.Point(726, 648);
            this.BtFechar.Name = "BtFechar";
            this.BtFechar.Size = new System.Drawing.Size(160, 44);
            this.BtFechar.TabIndex = 5;
            this.BtFechar.Text = "FECHAR";
            this.BtFechar.UseVisualStyleBackColor = false;
            this.BtFechar.Click += new System.EventHandler(this.BtFechar_Click);
            //
            // groupBox4 (Banco neste PC)
            //
            this.groupBox4.Controls.Add(this.LbBancoLocal);
            this.groupBox4.Controls.Add(this.BtInstalarBanco);
            this.groupBox4.Controls.Add(this.BtLiberarPorta);
            this.groupBox4.Controls.Add(this.BtCriarUsuario);
            this.groupBox4.Controls.Add(this.LbProgressoBanco);
            this.groupBox4.Controls.Add(this.PbBanco);
            this.groupBox4.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.groupBox4.ForeColor = System.Drawing.Color.FromArgb(110, 170, 255);
            this.groupBox4.Location = new System.Drawing.Point(14, 402);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(872, 150);
            this.groupBox4.TabIndex = 6;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Banco neste PC (MariaDB: liberado com MARIADB + SERVIDOR)";
            this.LbBancoLocal.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold);
            this.LbBancoLocal.ForeColor = System.Drawing.Color.Silver;
            this.LbBancoLocal.Location = new System.Drawing.Point(14, 26);
            this.LbBancoLocal.Name = "LbBancoLocal";
            this.LbBancoLocal.Size = new System.Drawing.Size(844, 22);
            this.LbBancoLocal.Text = "Conferindo...";
            this.BtInstalarBanco.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtInstalarBanco.ForeColor = System.Drawing.Color.White;
            this.BtInstalarBanco.Location = new System.Drawing.Point(14, 62);
            this.BtInstalarBanco.Name = "BtInstalarBanco";
            this.BtInstalarBanco.Size = new System.Drawing.Size(274, 44);
            this.BtInstalarBanco.TabIndex = 0;
            this.BtInstalarBanco.Text = "INSTALAR BANCO NESTE PC";
            this.BtInstalarBanco.UseVisualStyleBackColor = false;
            this.BtInstalarBanco.Click += new System.EventHandler(this.BtInstalarBanco_Click);
            this.BtLiberarPorta.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtLiberarPorta.ForeColor = System.Drawing.Color.White;
            this.BtLiberarPorta.Location = new System.Drawing.Point(298, 62);
            this.BtLiberarPorta.Name = "BtLiberarPorta";
            this.BtLiberarPorta.Size = new System.Drawing.Size(274, 44);
            this.BtLiberarPorta.TabIndex = 1;
            this.BtLiberarPorta.Text = "LIBERAR PORTA";
            this.BtLiberarPorta.UseVisualStyleBackColor = false;
            this.BtLiberarPorta.Click += new System.EventHandler(this.BtLiberarPorta_Click);
            this.BtCriarUsuario.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtCriarUsuario.ForeColor = System.Drawing.Color.White;
            this.BtCriarUsuario.Location = new System.Drawing.Point(582, 62);
            this.BtCriarUsuario.Name = "BtCriarUsuario";
            this.BtCriarUsuario.Size = new System.Drawing.Size(276, 44);
            this.BtCriarUsuario.TabIndex = 2;
            this.BtCriarUsuario.Text = "CRIAR USUÁRIO";
            this.BtCriarUsuario.UseVisualStyleBackColor = false;
            this.BtCriarUsuario.Click += new System.EventHandler(this.BtCriarUsuario_Click);
            this.LbProgressoBanco.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.LbProgressoBanco.ForeColor = System.Drawing.Color.Silver;
            this.LbProgressoBanco.Location = new System.Drawing.Point(14, 120);
            this.LbProgressoBanco.Name = "LbProgressoBanco";
            this.LbProgressoBanco.Size = new System.Drawing.Size(596, 20);
            this.LbProgressoBanco.Text = "Baixando...";
            this.LbProgressoBanco.Visible = false;
            this.PbBanco.Location = new System.Drawing.Point(616, 124);
            this.PbBanco.Name = "PbBanco";
            this.PbBanco.Size = new System.Drawing.Size(242, 12);
            this.PbBanco.TabIndex = 4;
            this.PbBanco.Visible = false;
            //
            // Form
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            this.ClientSize = new System.Drawing.Size(904, 710);
            this.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigInternas";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.ConfigInternas_Load);
            this.Controls.Add(this.panel1);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.PanelTipoBanco.ResumeLayout(false);
            this.PanelPapel.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Grey 9-pt auto-sized label at (x, y), used by the code-built dialog.
        /// </summary>
        internal static Label NovoRotulo(string texto, int x, int y) => new()
        {
            Text = texto, Font = new Font("Segoe UI", 9f), ForeColor = Color.Silver,
            AutoSize = true, Location = new Point(x, y)
        };
        /// <summary>
        /// Bordered 12-pt text box at (x, y), w wide and 34 high, as in the designer boxes.
        /// </summary>
        internal static TextBox NovaCaixa(string texto, int x, int y, int w) => new()
        {
            Text = texto, Font = new Font("Segoe UI", 12f), BorderStyle = BorderStyle.FixedSingle,
            Location = new Point(x, y), Size = new Size(w, 34)
        };
    }
}
