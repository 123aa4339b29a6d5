/*
 * Runs the program's main window: a bar of four tabs (three screen tabs and WhatsApp) whose panels
 * host the screens, plus the background jobs started from Principal_Load. A 30-second timer drives
 * RodadaAutomatica, which drains the WhatsApp message queue and sends scheduled boleto and NF-e
 * files. On the server PC it also pulls purchase notes from the tax service in three ordered
 * steps: distribution by NSU, manifest and full-XML download. Logar checks the account with the
 * remote server, can revoke access and exit, shows payment notices and, when the database is
 * local, uploads database and XML backups. The instance flags EnviandoMsg and fazendo_backup keep
 * those jobs from overlapping and are read by the close handler and the updater, while the static
 * backupParaEnviar fields hold a finished backup until an upload succeeds; closing with the X can
 * hide the window in the tray when the WhatsApp robot or the app link needs the program running.
 */
using ACBrLib.Core.DFe;
using ACBrLib.NFe;
using BrinoNor.Conf;
using BrinoNor.Nfe;
using ClosedXML.Excel;
using MySqlConnector;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace BrinoNor
{
    public partial class Principal : Form
    {
        /// <summary>
        /// Sends due scheduled files, boletos and NF-e DANFEs, by WhatsApp and e-mail, in batches
        /// of at most three rows claimed by this PC. Each pass first runs the maintenance batch in
        /// the loop condition, then reads the claimed due rows and walks them twice, once for
        /// boletos and once for notes. A channel is finished by blanking its contact in the row's
        /// JSON, while a failure only adds to its Tentativas. A row stays until both contacts are
        /// blank and the next batch deletes it.
        /// </summary>
        static async Task EnviarArquivoAutomatico()
        {
            EmissaoNfe.VerificarNotasPendentes();
            // The batch runs in this order: delete rows whose e-mail and WhatsApp contacts are
            // both blank, push any channel with four or more failed tries five minutes ahead and
            // reset its count, free the claim (IdTransmissor) of rows more than 20 minutes
            // overdue, then claim up to three unclaimed rows at random for this PC's IdUnico.
            // Example: a row whose Email.Tentativas reached 4 gets Email.DhProximoEnvio = now + 5
            // minutes and Tentativas 0, so its next try waits five minutes.
            while (MySql.WriteMySql("DELETE FROM EnviosProgramados WHERE JSON_UNQUOTE(JSON_EXTRACT(Contato, '$.Email.Contato')) = '' AND JSON_UNQUOTE(JSON_EXTRACT(Contato, '$.WhatsApp.Contato')) = '';" +

            "UPDATE EnviosProgramados SET Contato = JSON_SET(Contato," + "'$.Email.DhProximoEnvio', adddate(now(), interval 5 minute)," + "'$.Email.Tentativas', 0) WHERE JSON_UNQUOTE(JSON_EXTRACT(Contato, '$.Email.Tentativas')) >= 4;" +

            "UPDATE EnviosProgramados SET Contato = JSON_SET(Contato," + "'$.WhatsApp.DhProximoEnvio', adddate(now(), interval 5 minute)," + "'$.WhatsApp.Tentativas', 0) WHERE JSON_UNQUOTE(JSON_EXTRACT(Contato, '$.WhatsApp.Tentativas')) >= 4;" +

            "UPDATE EnviosProgramados SET Contato = JSON_SET(Contato, '$.IdTransmissor', '') where (adddate(now(), interval -20 minute) > JSON_UNQUOTE(JSON_EXTRACT(Contato, '$.Email.DhProximoEnvio'))) or (adddate(now(), interval -20 minute) > JSON_UNQUOTE(JSON_EXTRACT(Contato, '$.WhatsApp.DhProximoEnvio')));" + $"UPDATE EnviosProgramados SET Contato = JSON_SET(Contato, '$.IdTransmissor', '{BrinoNor.Conf.Config.OpçaoAcess.IdUnico}')" +
           $" WHERE JSON_UNQUOTE(JSON_EXTRACT(Contato, '$.IdTransmissor')) = '' ORDER BY RAND() limit 3"))
            {
                // Only rows claimed by this PC and due on at least one channel come back, and only
                // while the linked boleto has Status 1 or the linked note has Status 100; a row
                // whose document left that status is not read here.
                DataTable TbContatos = MySql.ReadMySql("SELECT EnviosProgramados.Id 'Id',IdEnvio,Tipo,Contato FROM EnviosProgramados" +
                    " join boletos on EnviosProgramados.IdEnvio = boletos.NumBoleto and Tipo = 'boleto'" +
                    " where " +
                    $"(now() > JSON_UNQUOTE(JSON_EXTRACT(Contato, '$.Email.DhProximoEnvio')) or " +
                    $"now() > JSON_UNQUOTE(JSON_EXTRACT(Contato, '$.WhatsApp.DhProximoEnvio')))" +
                    $" and boletos.Status = 1" +
                    $" and JSON_UNQUOTE(JSON_EXTRACT(Contato, '$.IdTransmissor')) = '{BrinoNor.Conf.Config.OpçaoAcess.IdUnico}'" +

                    " union SELECT EnviosProgramados.Id 'Id',IdEnvio,Tipo,Contato FROM EnviosProgramados" +
                    " join NfeRelatorios on EnviosProgramados.IdEnvio = NfeRelatorios.ChaveNfe and Tipo = 'nf'" +
                    " where " +
                    $"(now() > JSON_UNQUOTE(JSON_EXTRACT(Contato, '$.Email.DhProximoEnvio')) or " +
                    $"now() > JSON_UNQUOTE(JSON_EXTRACT(Contato, '$.WhatsApp.DhProximoEnvio')))" +
                    $" and NfeRelatorios.Status = 100" +
                    $" and JSON_UNQUOTE(JSON_EXTRACT(Contato, '$.IdTransmissor')) = '{BrinoNor.Conf.Config.OpçaoAcess.IdUnico}' limit 0,3");

                // The loop ends once no claimed row is due, or after a pass that sends and counts
                // nothing. A failed write in the condition above also ends it.
                if (TbContatos.Rows.Count == 0)
                {
                    break;
                }

                // The due check uses the database clock, the same clock the SQL used to set
                // DhProximoEnvio, so a PC whose own clock is off does not send early or late; the
                // greeting texts below still use the PC's hour.
                DataTable hrAtual = MySql.ReadMySql($"select now()");
                DateTime HoraAtual = (DateTime)hrAtual.Rows[0][0];
                // Set whenever a send is tried or a row is deleted; a pass with neither ends the
                // loop at the bottom.
                bool mudou = false;

                //Está verificando os boletos
                foreach (DataRow item in TbContatos.Rows)
                {
                    if (item["Contato"] != DBNull.Value)
                    {
                        // Contato holds the row's JSON, with one section per channel plus the
                        // Boleto and Danf flags; the same rows are parsed again in the NF-e loop
                        // below.
                        ViewEnvioProgramado viewContato = JsonConvert.DeserializeObject<ViewEnvioProgramado>((string)item["Contato"]) ?? new ViewEnvioProgramado();
                        if (viewContato.Boleto)
                        {
                            int Id = (int)item["Id"];
                            // The boleto is read again by its number and only while its status is
                            // 1; the text taken from IdEnvio passes through Tela.Sql before it
                            // goes into the query.
                            DataTable Boleto = MySql.ReadMySql("select boletos.Id 'Id',CaminhoTitulo,CaminhoPdf,VlBoleto,Venc,Cliente,NumBoleto" +
                            " from boletos where status = 1 and numBoleto = '" + Tela.Sql((string)item["IdEnvio"]) + "'");
                            foreach (DataRow rowBoleto in Boleto.Rows)
                            {
                                string CaminhoTitulo = (string)rowBoleto["CaminhoTitulo"];
                                string CaminhoPdf = (string)rowBoleto["CaminhoPdf"];
                                string Cliente = (string)rowBoleto["Cliente"];
                                string DtVenc = ((DateTime)rowBoleto["Venc"]).ToString("dd/MM/yyyy");
                                // The WhatsApp number is sent with parentheses and hyphens
                                // removed; spaces or other characters typed in the contact are
                                // left as they are.
                                string Cel = viewContato.WhatsApp.Contato.Replace("(", "").Replace(")", "").Replace("-", "");
                                decimal VlBoleto = (decimal)rowBoleto["VlBoleto"];
                                int NumBoleto = (int)rowBoleto["NumBoleto"];

                                // With neither the PDF nor the title JSON on disk there is nothing
                                // to attach, so the whole scheduled row is dropped and mudou is
                                // set so the loop goes on to the next batch.
                                if (!File.Exists(CaminhoPdf) && !File.Exists(CaminhoTitulo))
                                {
                                    MySql.WriteMySql($"DELETE FROM EnviosProgramados WHERE id = {Id}");
                                    mudou = true;
                                    continue;
                                }
                                // When only the title JSON exists, the PDF is rebuilt from it at
                                // CaminhoPdf before sending.
                                if (!File.Exists(CaminhoPdf))
                                {
                                    Boletos.Bancos.Titulo titulo = JsonConvert.DeserializeObject<Boletos.Bancos.Titulo>(File.ReadAllText(CaminhoTitulo)) ?? new Boletos.Bancos.Titulo();
                                    Boletos.Boletos.GerarPdf(titulo, CaminhoPdf);
                                }

                                string Assunto = "";
                                // The greeting follows the PC's hour: 12 to 17 gives Boa tarde, 18
                                // to 23 Boa noite and 0 to 11 Bom dia, so each hour of the day
                                // matches one branch. Example: a send at 14h starts with Boa
                                // tarde.
                                if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18)
                                {
                                    Assunto = "Boa tarde,";
                                }
                                else if (DateTime.Now.Hour >= 18 && DateTime.Now.Hour <= 23)
                                {
                                    Assunto = "Boa noite,";
                                }
                                else if (DateTime.Now.Hour >= 0 && DateTime.Now.Hour <= 11)
                                {
                                    Assunto = "Bom dia,";
                                }

                                Assunto += $" {Cliente}.\n\nSegue o boleto para pagamento de {BrinoNor.Conf.Config.ConfGerais.Nome}\n\n" +
                               $"vencimento {DtVenc}\nvalor {VlBoleto}.";

                                // WhatsApp goes out when the database time is past the channel's
                                // DhProximoEnvio and a number is set. Success blanks the number,
                                // which ends this channel. Failure adds one to Tentativas, and the
                                // next maintenance batch pushes the channel five minutes ahead
                                // once the count reaches 4.
                                if (HoraAtual > viewContato.WhatsApp.DhProximoEnvio && viewContato.WhatsApp.Contato.Length > 0)
                                {
                                    mudou = true;
                                    if (await WatsApp.SendPdfMensage(Assunto, Cel, CaminhoPdf, true))
                                    {
                                        MySql.WriteMySql($"UPDATE EnviosProgramados SET Contato = JSON_SET(Contato,'$.WhatsApp.Contato', '') WHERE Id = {Id}");
                                    }
                                    else
                                    {
                                        MySql.WriteMySql($"UPDATE EnviosProgramados SET Contato = JSON_SET(Contato,'$.WhatsApp.Tentativas', cast(JSON_EXTRACT(Contato, '$.WhatsApp.Tentativas') AS UNSIGNED) + 1) WHERE Id = {Id}");
                                    }
                                }
                                // E-mail follows the same rule as WhatsApp with its own
                                // DhProximoEnvio, contact and Tentativas, so one channel can
                                // finish while the other keeps retrying.
                                if (HoraAtual > viewContato.Email.DhProximoEnvio && viewContato.Email.Contato.Length > 0)
                                {
                                    mudou = true;
                                    if (Boletos.RelatoriosBoletos.EnviarEmail(viewContato.Email.Contato, Assunto, $"Boleto cobrança {BrinoNor.Conf.Config.ConfGerais.Nome} numero {NumBoleto}.", CaminhoPdf))
                                    {
                                        MySql.WriteMySql($"UPDATE EnviosProgramados SET Contato = JSON_SET(Contato,'$.Email.Contato', '') WHERE Id = {Id}");
                                    }
                                    else
                                    {
                                        MySql.WriteMySql($"UPDATE EnviosProgramados SET Contato = JSON_SET(Contato,'$.Email.Tentativas', cast(JSON_EXTRACT(Contato, '$.Email.Tentativas') AS UNSIGNED) + 1) WHERE Id = {Id}");
                                    }
                                }
                            }
                        }
                    }
                }
                // Second walk over the same rows, this time for rows flagged Danf.
                foreach (DataRow item in TbContatos.Rows)
                {
                    if (item["Contato"] != DBNull.Value)
                    {
                        ViewEnvioProgramado viewContato = JsonConvert.DeserializeObject<ViewEnvioProgramado>((string)item["Contato"]) ?? new ViewEnvioProgramado();
                        if (viewContato.Danf)
                        {
                            int Id = (int)item["Id"];
                            // The note is found by its access key and joined to the emitting user
                            // (by CPF/CNPJ) and to the client; a note missing either match returns
                            // no row and nothing is sent for it.
                            DataTable TbNFe = MySql.ReadMySql("select nferelatorios.Id 'Id',nNfe,CaminhoXml,usuarios.id 'IdUsuario',clientes.nome 'Nome',dataEmissao,chaveNfe" +
                            " from NfeRelatorios join usuarios on nferelatorios.emissor = usuarios.Cpf_Cnpj join clientes on nferelatorios.IdCliente = clientes.codigo" +
                            " where chaveNfe = '" + Tela.Sql((string)item["IdEnvio"]) + "'");

                            foreach (DataRow rowNFe in TbNFe.Rows)
                            {
                                int IdUsuario = (int)rowNFe["IdUsuario"];
                                string Cliente = (string)rowNFe["Nome"];
                                // The stored path uses '/', which is turned into the platform's
                                // separator before the file check.
                                string CaminhoXml = ((string)rowNFe["CaminhoXml"]).Replace("/", Path.DirectorySeparatorChar.ToString());
                                string Cel = viewContato.WhatsApp.Contato.ToString().Replace("(", "").Replace(")", "").Replace("-", "");

                                // With the XML missing nothing is sent and the row is left as it
                                // is; mudou is not set for it.
                                if (File.Exists(CaminhoXml))
                                {
                                    string CaminhoDanf = "C:\\BrinoNor\\WhatsApp\\Nfe\\Danf\\Danf - " + Cliente + ".pdf";
                                    string Diretorio = "C:\\BrinoNor\\WhatsApp\\Nfe\\Danf";
                                    if (!Directory.Exists(Diretorio))
                                    {
                                        Directory.CreateDirectory(Diretorio);
                                    }
                                    // The DANFE PDF is generated again from the XML on each pass
                                    // that reaches this row, into a fixed folder with the client's
                                    // name in the file name.
                                    BrinoNor.Nfe.GerarPdfDanf.GerarPdf(CaminhoXml, CaminhoDanf);

                                    string Assunto = "";
                                    if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18)
                                    {
                                        Assunto = "Boa tarde";
                                    }
                                    else if (DateTime.Now.Hour >= 18 && DateTime.Now.Hour <= 23)
                                    {
                                        Assunto = "Boa noite";
                                    }
                                    else if (DateTime.Now.Hour >= 0 && DateTime.Now.Hour <= 11)
                                    {
                                        Assunto = $"Bom dia\n\n";
                                    }
                                    Assunto += $"Prezado(a): {(string)rowNFe["Nome"]}. Foi emitida uma NFe (Nota Fiscal eletrônica)" +
                                        $" nº {(int)rowNFe["nNfe"]}," +
                                        $" realizado em {(DateTime)rowNFe["DataEmissao"]:dd MMMM yyyy HH:mm:ss}." +
                                        $"\nChave de Acesso: NFe{(string)rowNFe["ChaveNfe"]}";

                                    if (HoraAtual > viewContato.WhatsApp.DhProximoEnvio && viewContato.WhatsApp.Contato.Length > 0)
                                    {
                                        mudou = true;
                                        // A number that is blank after stripping counts as a
                                        // failed send, so Tentativas rises without calling
                                        // WhatsApp.
                                        bool d = Cel.Length > 0;
                                        if (d)
                                        {
                                            d = await WatsApp.SendPdfMensage(Assunto, Cel, CaminhoDanf, true, false, false);
                                        }

                                        if (d)
                                        {
                                            MySql.WriteMySql($"UPDATE EnviosProgramados SET Contato = JSON_SET(Contato,'$.WhatsApp.Contato', '') WHERE Id = {Id}");
                                        }
                                        else
                                        {
                                            MySql.WriteMySql($"UPDATE EnviosProgramados SET Contato = JSON_SET(Contato,'$.WhatsApp.Tentativas', cast(JSON_EXTRACT(Contato, '$.WhatsApp.Tentativas') AS UNSIGNED) + 1) WHERE Id = {Id}");
                                        }
                                    }
                                    if (HoraAtual > viewContato.Email.DhProximoEnvio && viewContato.Email.Contato.Length > 0)
                                    {
                                        mudou = true;
                                        // EnviarEmailAuto gets the XML path and the emitting
                                        // user's Id; true blanks the e-mail contact, false adds a
                                        // try.
                                        if (EmissaoNfe.EnviarEmailAuto(CaminhoXml, viewContato.Email.Contato, IdUsuario))
                                        {
                                            MySql.WriteMySql($"UPDATE EnviosProgramados SET Contato = JSON_SET(Contato,'$.Email.Contato', '') WHERE Id = {Id}");
                                        }
                                        else
                                        {
                                            MySql.WriteMySql($"UPDATE EnviosProgramados SET Contato = JSON_SET(Contato,'$.Email.Tentativas', cast(JSON_EXTRACT(Contato, '$.Email.Tentativas') AS UNSIGNED) + 1) WHERE Id = {Id}");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (!mudou)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Drains the MsgEnviarWhatsApp queue from a pool thread, so every label update goes
        /// through Invoke. It leaves early with a status text when the count fails, when the queue
        /// is empty or when there is no internet. Each loop claims up to 30 unclaimed messages for
        /// this PC, reads the claimed ones that are due and sends them; a pass with nothing due
        /// ends the run. EnviandoMsg stays true for the whole run, which keeps the timer and
        /// RodadaAutomatica from starting a second run.
        /// </summary>
        private async void EnviarMsgWhatsApp()
        {
            EnviandoMsg = true;
            try
            {
            DataTable Tb = MySql.ReadMySql("SELECT count(*) from MsgEnviarWhatsApp");
            if (MySql.Error)
            {
                LbEnvios.Invoke(new MethodInvoker(delegate { LbEnvios.Text = "Erro de conexão mysql.."; }));
                EnviandoMsg = false;
                return;
            }
            if ((long)Tb.Rows[0][0] == 0)
            {
                LbEnvios.Invoke(new MethodInvoker(delegate { LbEnvios.Text = "Nada pra enviar.."; }));
                EnviandoMsg = false;
                return;
            }
            if (!await Global.TestarConexaoInternet())
            {
                LbEnvios.Invoke(new MethodInvoker(delegate { LbEnvios.Text = "Sem conexão com a internet.."; }));
                EnviandoMsg = false;
                return;
            }
            while (true)
            {
                //Marca as mensagens do Id
                if (!MySql.WriteMySql($"UPDATE MsgEnviarWhatsApp SET IdUsuario = '{BrinoNor.Conf.Config.OpçaoAcess.IdUnico}'"
                + $"WHERE IdUsuario = '' ORDER BY RAND() LIMIT 30 "))
                {
                    // A failed claim ends the run without changing the label.
                    EnviandoMsg = false;
                    return;
                }

                // Only messages claimed by this PC whose DataHoraMinEnviar has passed are sent;
                // claimed ones still waiting are read below only to choose the label.
                Tb = MySql.ReadMySql($"SELECT Id,Msg,Cel,Nome,Tentativas FROM MsgEnviarWhatsApp" +
                $" WHERE IdUsuario = '{BrinoNor.Conf.Config.OpçaoAcess.IdUnico}'" +
                $" and DataHoraMinEnviar <= now()");
                if (MySql.Error)
                {
                    LbEnvios.Invoke(new MethodInvoker(delegate { LbEnvios.Text = "Erro de conexão mysql.."; }));
                    EnviandoMsg = false;
                    return;
                }
                if (Tb.Rows.Count == 0)
                {
                    Tb = MySql.ReadMySql($"SELECT Id,Msg,Cel,Nome,Tentativas FROM MsgEnviarWhatsApp" +
                    $" WHERE IdUsuario = '{BrinoNor.Conf.Config.OpçaoAcess.IdUnico}'" +
                    $" and DataHoraMinEnviar > now()");
                    if (Tb.Rows.Count == 0)
                    {
                        LbEnvios.Invoke(new MethodInvoker(delegate { LbEnvios.Text = "Nada pra enviar.."; }));
                    }
                    else
                    {
                        LbEnvios.Invoke(new MethodInvoker(delegate { LbEnvios.Text = "Mensagens aguardando pra ser enviadas.."; }));
                    }
                    EnviandoMsg = false;
                    return;
                }
                // erros counts failures within this pass and starts again at zero each time the
                // loop claims a new batch.
                int erros = 0;
                foreach (DataRow item in Tb.Rows)
                {
                    int Id = (int)item["Id"];
                    int Tentativas = (int)item["Tentativas"];
                    string Msg = (string)item["Msg"];
                    string Nome = (string)item["Nome"];
                    string Cel = ((string)item["Cel"]).Replace("(", "").Replace(")", "").Replace("-", "");
                    // Delay grows with message length, one unit per 30 characters, plus a random 0
                    // to 2 (Next excludes its upper bound). Example: a 95-character message gets 3
                    // plus 0 to 2, so 3 to 5, which is passed to SendMensage.
                    int Delay = Msg.Length / 30;
                    Delay += Random.Shared.Next(0, 3);

                    LbEnvios.Invoke(new MethodInvoker(delegate { LbEnvios.Text = "Enviando Mensagem " + Nome; }));

                    // Checked before the rule below; the message is deleted and the label shows
                    // its text.
                    if (Tentativas > 50)
                    {
                        LbEnvios.Invoke(new MethodInvoker(delegate { LbEnvios.Text = "Tem uma mensagem pra " + Msg + " com muitas tentativas de envio sem sucesso"; }));
                        MySql.WriteMySql($"DELETE FROM MsgEnviarWhatsApp WHERE Id = {Id}");
                        continue;
                    }
                    // After more than five failures the message waits five minutes with its count
                    // reset to zero, and the loop moves on without sending it.
                    if (Tentativas > 5)
                    {
                        MySql.WriteMySql($"update MsgEnviarWhatsApp set DataHoraMinEnviar = adddate(now(), interval 5 minute),tentativas=0 WHERE Id = {Id}");
                        continue;
                    }

                    // SendMensage returns an empty string on success, which removes the message;
                    // any text returned counts as a failure and adds one to Tentativas.
                    if ((await WatsApp.SendMensage(Msg, Cel, Delay, false)).Length == 0)
                    {
                        MySql.WriteMySql($"DELETE FROM MsgEnviarWhatsApp WHERE Id = {Id}");
                    }
                    else
                    {
                        erros++;
                        MySql.WriteMySql($"UPDATE MsgEnviarWhatsApp SET Tentativas = Tentativas + 1 WHERE Id = {Id}");
                    }
                    // Five failures in one pass stop the whole run, leaving the rest claimed by
                    // this PC for a later run.
                    if (erros >= 5)
                    {
                        LbEnvios.Invoke(new MethodInvoker(delegate { LbEnvios.Text = "Muitas falhas ao enviar mensagens.."; }));
                        EnviandoMsg = false;
                        return;
                    }
                }
            }
            }
            catch (Exception) { }
            finally
            {
                // Reset here too, so an exception swallowed by the catch above does not leave the
                // flag set and block later runs.
                EnviandoMsg = false;
            }
        }

        /// <summary>
        /// Created enabled with a 100 ms interval. Principal_Load stops it, attaches a handler that
        /// starts one queue run when none is running and then stops the timer, and starts it again
        /// near the end of Load, so the first queue run comes about 100 ms after Load's setup.
        /// Starting this timer again from anywhere triggers one more run.
        /// </summary>
        public static System.Windows.Forms.Timer TimerVerificarAlgoAoVivo { get; } = new System.Windows.Forms.Timer { Enabled = true, Interval = 100 };
        /// <summary>
        /// One shared client with a 100-second timeout serves every BackupXml upload.
        /// </summary>
        private static readonly HttpClient ClienteBackupXml = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };
        /// <summary>
        /// Pulls new purchase documents from the tax service by NSU for each user whose next query
        /// time has passed. For each user it reserves the query, calls the service, writes every
        /// returned document to disk and to DistrNfeNSU, and stores the next NSU and wait chosen by
        /// LimitesSefaz.DepoisDaDistribuicao. Inserts that fail are kept on the PC and replayed by
        /// AplicarPendentes at the start of the next run.
        /// </summary>
        private static void VerificarDistrNsu()
        {
            ErroLog("===Verificar Distribuição Por Nsu===");

            // As notas guardadas no PC que não tinham entrado no banco vão
            // para o banco antes da nova consulta.
            try
            {
                int aplicadas = LimitesSefaz.AplicarPendentes();
                if (aplicadas > 0)
                {
                    ErroLog($"{aplicadas} nota(s) guardadas no PC entraram no banco");
                }
            }
            catch (Exception exPend)
            {
                // A failure while replaying is only logged, and the distribution still runs.
                ErroLog("Notas guardadas no PC: " + exPend.Message);
            }

            // Só entra quem já passou do prazo da próxima consulta.
            DataTable Tb = MySql.ReadMySql("SELECT Cpf_Cnpj,Id FROM usuarios where dhProxConsulta < now() and ultNsu > 0");
            // Users with ultNsu 0 do not enter, so distribution only runs for users that already
            // have a starting NSU.
            if (MySql.Error || Tb.Rows.Count == 0)
            {
                return;
            }

            // The download folder is created best effort, set on each ACBr instance, and deleted
            // with its contents after all users.
            try { Directory.CreateDirectory(@"C:\BrinoNor\DonwloadsAcbr"); } catch { }

            foreach (DataRow item in Tb.Rows)
            {
                int Id = (int)item["Id"];
                string Cpf_Cnpj = (string)item["Cpf_Cnpj"];

                // Reserva a consulta no banco antes de chamar a SEFAZ.
                long NsuAtual = LimitesSefaz.ReservarConsultaNsu(Id);
                // A reserved value of zero or less skips the user without calling the service.
                if (NsuAtual <= 0)
                {
                    continue;
                }

                ACBrNFe? ACBrNFe = null;
                try
                {
                    string Diretorio = Global.DiretorioConfigInterno;
                    // Each user has its own ACBrLib{Id}.ini in the internal config folder, so
                    // certificate and settings follow the user; the instance is disposed in
                    // finally, even after an exception.
                    ACBrNFe = new ACBrNFe(Path.Combine(Diretorio, $"ACBrLib{Id}.ini"));
                    ACBrNFe.ConfigLer("");
                    ACBrNFe.Config.Download.PathDownload = @"C:\BrinoNor\DonwloadsAcbr";

                    ACBrLib.Core.DFe.DistribuicaoDFeResposta<ACBrLib.NFe.TipoEventoNFe> Dist = ACBrNFe.DistribuicaoDFePorUltNSU(33, Cpf_Cnpj, NsuAtual.ToString());
                    // DepoisDaDistribuicao turns the response's CStat, the NSU used and the
                    // returned ultNSU and maxNSU into the next NSU, the minutes to wait and a
                    // reason, for a successful answer and for any other code alike.
                    LimitesSefaz.Proxima Proxima = LimitesSefaz.DepoisDaDistribuicao(Dist.CStat, NsuAtual, Dist.ultNSU, Dist.maxNSU);

                    // Only cStat 138 has documents to store here; any other code only logs and
                    // reschedules below.
                    if (Dist.CStat == 138)
                    {
                        if (Dist.ResDFeResposta == null && Dist.InfEventoResposta == null)
                        {
                            ErroLog("Resposta Dfe e EventoResposta nula");
                        }
                        // Keeps only entries with a key whose schema is a summary (resNFe) or a
                        // full note (procNFe); other schemas in the answer are not stored here.
                        List<ResDFeResposta> resumos = (Dist.ResDFeResposta ?? new List<ResDFeResposta>())
                            .Where(d => !string.IsNullOrEmpty(d.chDFe) && (d.schema == ACBrLib.Core.DFe.DistSchema.schResNFe || d.schema == ACBrLib.Core.DFe.DistSchema.schProcNFe))
                            .ToList();

                        // Quem já é completo fica de fora do SQL; quem é só resumo
                        // vira completo no próprio INSERT (ON DUPLICATE KEY).
                        HashSet<string> jaTem = new HashSet<string>(); // chavedf completo / "resumo:chavedf"
                        if (resumos.Count > 0)
                        {
                            // One query loads every key of the batch that is already stored: a
                            // full row adds the bare key to jaTem, a summary-only row adds
                            // "resumo:" plus the key. A failed read is only logged and the batch
                            // goes on.
                            DataTable jaGuardadas = MySql.ReadMySql("select ChaveDF, XmlCompleto from distrNfeNsu where ChaveDF in (" + string.Join(",", resumos.Select(d => "'" + Tela.Sql(d.chDFe) + "'")) + ")");
                            if (MySql.Error)
                            {
                                ErroLog("Erro ao ler as notas já guardadas");
                            }
                            foreach (DataRow ja in jaGuardadas.Rows)
                            {
                                if (Convert.ToBoolean(ja["XmlCompleto"]))
                                {
                                    jaTem.Add(Convert.ToString(ja["ChaveDF"]) ?? "");
                                }
                                else
                                {
                                    jaTem.Add("resumo:" + Convert.ToString(ja["ChaveDF"]));
                                }
                            }
                        }

                        List<string> Gravar = new List<string>();
                        foreach (ResDFeResposta doc in resumos)
                        {
                            try
                            {
                                // Skip rules: a key already stored complete is skipped whatever
                                // arrived; a stored summary is skipped when another summary
                                // arrives; a stored summary with a full note arriving goes on and
                                // is upgraded by the INSERT below.
                                bool ehCompleto = doc.schema == ACBrLib.Core.DFe.DistSchema.schProcNFe;
                                string CHDFe = doc.chDFe;
                                DateTime data = DateTime.Now;
                                // A dhEmi before the year 2000, such as an unset date, is treated
                                // as missing and the current time is used; the chosen date also
                                // names the yyyyMM folder.
                                if (doc.dhEmi.Year >= 2000) { data = doc.dhEmi; }
                                if (jaTem.Contains(CHDFe))
                                {
                                    continue;
                                }
                                if (jaTem.Contains("resumo:" + CHDFe) && !ehCompleto)
                                {
                                    continue;
                                }
                                string DiretorioXml = $@"C:\BrinoNor\XmlCompras\{Cpf_Cnpj}\{data:yyyyMM}";
                                if (!Directory.Exists(DiretorioXml)) { Directory.CreateDirectory(DiretorioXml); }
                                // vNF is written as text in the PC's culture, so a comma decimal
                                // separator is turned into a dot for the SQL literal. Example:
                                // 1234,56 becomes 1234.56.
                                string vNF = doc.vNF.ToString().Replace(",", ".");
                                string CaminhoXml = Path.Combine(DiretorioXml, CHDFe + ".xml");
                                // The XML file is written before the insert, so it is on disk even
                                // when the row has to wait on the PC.
                                File.WriteAllText(CaminhoXml, doc.XML);
                                if (ehCompleto)
                                {
                                    // An unreadable XML makes VerificaNotaProdutor throw; that is
                                    // caught here and the note is stored as not from a producer.
                                    bool produtor = false;
                                    try { produtor = VerificaNotaProdutor(CaminhoXml); } catch { }
                                    // Backslashes in the path are stored as ';' and turned back by
                                    // BaixarXmlCompleto. A full note upgrades an existing summary
                                    // row through ON DUPLICATE KEY, setting XmlCompleto, Produtor
                                    // and the new path, and Nsu() turns the NSU text into a number
                                    // literal.
                                    Gravar.Add($"INSERT INTO DistrNfeNSU (NSU,ChaveDF,DhEmissao,VlNota,CaminhoXml,Nome,CnpjDest,XmlCompleto,Produtor)VALUES" +
                                                   $"({Nsu(doc.NSU)}, '{Tela.Sql(CHDFe)}', '{data:yyyy-MM-dd HH:mm:ss}',{vNF}," +
                                                   $"'{Tela.Sql(CaminhoXml.Replace('\\', ';'))}','{Tela.Sql((doc.xNome ?? "").ToUpper())}','{Tela.Sql(Cpf_Cnpj)}',true,{produtor})" +
                                                   $" ON DUPLICATE KEY UPDATE XmlCompleto = true, Produtor = {produtor}, CaminhoXml = VALUES(CaminhoXml);");
                                }
                                else
                                {
                                    // A summary uses INSERT IGNORE, so an existing row for the key
                                    // keeps all its values.
                                    Gravar.Add($"INSERT IGNORE INTO DistrNfeNSU (NSU,ChaveDF,DhEmissao,VlNota,CaminhoXml,Nome,CnpjDest)VALUES" +
                                                   $"({Nsu(doc.NSU)}, '{Tela.Sql(CHDFe)}', '{data:yyyy-MM-dd HH:mm:ss}',{vNF}," +
                                                   $"'{Tela.Sql(CaminhoXml.Replace('\\', ';'))}','{Tela.Sql((doc.xNome ?? "").ToUpper())}','{Tela.Sql(Cpf_Cnpj)}');");
                                }
                            }
                            catch (Exception exDoc)
                            {
                                ErroLog("Nota " + doc.chDFe + " do lote: " + exDoc.Message);
                            }
                        }
                        // O que não entrou no banco fica guardado no PC para entrar depois.
                        if (Gravar.Count > 0 && !MySql.WriteMySql(string.Concat(Gravar)))
                        {
                            // When the whole batch fails, each statement is retried alone and only
                            // those that still fail are kept on the PC, so one bad row does not
                            // hold the rest back.
                            List<string> faltaram = Gravar.Where(c => !MySql.WriteMySql(c)).ToList();
                            if (faltaram.Count > 0)
                            {
                                try
                                {
                                    LimitesSefaz.GuardarPendentes(faltaram);
                                    ErroLog($"{faltaram.Count} nota(s) não entraram no banco: guardadas no PC para entrar depois");
                                }
                                catch (Exception exPend)
                                {
                                    ErroLog($"{faltaram.Count} nota(s) não entraram no banco nem no PC: {exPend.Message}");
                                }
                            }
                        }
                        ErroLog($"{resumos.Count} documento(s); NSU {NsuAtual} → {Proxima.Nsu}; {Proxima.Motivo}");
                        // The next query time and NSU are saved for the user; a failure here is
                        // only logged.
                        if (!LimitesSefaz.ProximaConsultaNsu(Id, Proxima.Minutos, Proxima.Nsu))
                        {
                            ErroLog("Erro ao salvar UltNsu");
                        }
                    }
                    else
                    {
                        // cStat 137 leaves the raw response out of the log; every other code logs
                        // it before the summary line.
                        if (Dist.CStat != 137)
                        {
                            ErroLog(Dist.Resposta);
                        }
                        ErroLog($"cStat {Dist.CStat}: {Proxima.Motivo}; próxima consulta em {Proxima.Minutos} min");
                        if (Proxima.Nsu != NsuAtual)
                        {
                            ErroLog($"NSU ajustado: o programa tinha {NsuAtual}, a SEFAZ indicou {Proxima.Nsu}");
                        }
                        // The NSU is passed only when the service moved it; null keeps the stored
                        // value and only the next query time changes.
                        if (!LimitesSefaz.ProximaConsultaNsu(Id, Proxima.Minutos, Proxima.Nsu == NsuAtual ? null : Proxima.Nsu))
                        {
                            ErroLog("Erro ao gravar a próxima consulta");
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErroLog("Distribuição do CNPJ " + Cpf_Cnpj + ": " + ex.Message);
                }
                finally
                {
                    if (ACBrNFe != null)
                    {
                        FecharAcbr(ACBrNFe);
                    }
                }
            }
            try
            {
                // Removes the downloads and the folder after every user was handled; errors are
                // ignored.
                if (Directory.Exists(@"C:\BrinoNor\DonwloadsAcbr"))
                {
                    Directory.Delete(@"C:\BrinoNor\DonwloadsAcbr", true);
                }
            }
            catch { }
        }
        /// <summary>
        /// Turns the NSU text into a plain number for SQL, dropping leading zeros and surrounding
        /// spaces; null, empty or non-numeric text gives 0. Example: "000000000012345" becomes
        /// 12345.
        /// </summary>
        private static string Nsu(string nsu)
        {
            return long.TryParse((nsu ?? "").Trim(), out long valor) ? valor.ToString() : "0";
        }

        /// <summary>
        /// Sends the manifest event for up to nine stored keys per user with IdManifesto 0, in one
        /// lot per user. Users with an active evento_pausa entry in sefaz_consultas are skipped, as
        /// are keys with an active evento_erro entry. Each key's answer becomes SQL: 1 for done, -1
        /// with a reason in Obs, a delete, or a new evento_erro entry, all written in one call at
        /// the end.
        /// </summary>
        private static void Manifestar()
        {
            ErroLog("===Manifestar===");
            DataTable Tb = MySql.ReadMySql("SELECT distinct(usuarios.Id) 'Id',cpf_cnpj from usuarios"
            + " join distrNfeNsu on usuarios.cpf_cnpj = distrNfeNsu.CnpjDest"
            + " where IdManifesto = 0"
            + " and not exists (select 1 from sefaz_consultas s where s.Cnpj = usuarios.cpf_cnpj and s.Servico = 'evento_pausa' and s.Ate > now())");
            if (MySql.Error || Tb.Rows.Count == 0)
            {
                return;
            }
            foreach (DataRow item in Tb.Rows)
            {
                int Id = (int)item["Id"];
                string Cpf_Cnpj = (string)item["cpf_cnpj"];
                DataTable certTb = MySql.ReadMySql($"SELECT * from distrNfeNsu where IdManifesto = 0 and CnpjDest='{Tela.Sql(Cpf_Cnpj)}'"
                + " and ChaveDF not in (select Chave from sefaz_consultas where Servico = 'evento_erro' and Ate > now()) order by rand() limit 9");
                if (certTb.Rows.Count == 0)
                {
                    continue;
                }
                var ChavesNsu = new Dictionary<string, long>();
                // Builds the INI text that ACBr reads: an [EVENTO] header with idLote=1 and one
                // numbered section per key. Example: the third key gets [EVENTO003]. The query
                // limit of 9 and the break at cont 10 both cap the lot at nine events.
                string Eventos = "[EVENTO]\nidLote=1\n\n";
                int cont = 1;
                foreach (DataRow item1 in certTb.Rows)
                {
                    // Remembers each key's NSU, 0 when the column is NULL, so keys that came from
                    // distribution can be told apart below from keys stored without NSU.
                    ChavesNsu[(string)item1["ChaveDF"]] = item1["NSU"] == DBNull.Value ? 0 : Convert.ToInt64(item1["NSU"]);
                    Eventos += "[EVENTO" + cont.ToString().PadLeft(3, '0') + "]\n" +
                    "cOrgao=91\n" +
                    "CNPJ=" + Cpf_Cnpj + "\n" +
                    "chNFe=" + (string)item1["ChaveDF"] + "\n" +
                    $"dhEvento={DateTime.Now}\n" +
                    "tpEvento=210210\n" +
                    "nSeqEvento=1\n" +
                    "versaoEvento=1.00\n\n";
                    cont++;
                    if (cont >= 10)
                    {
                        break;
                    }
                }
                try
                {
                    string Diretorio = Global.DiretorioConfigInterno;
                    ACBrNFe ACBrNFe = new ACBrNFe(Path.Combine(Diretorio, $"ACBrLib{Id}.ini"));
                    ACBrNFe.ConfigLer("");

                    // The lot is loaded from the INI text and sent; the argument to EnviarEvento
                    // matches idLote in the header.
                    ACBrNFe.CarregarEventoINI(Eventos);
                    var Evento = ACBrNFe.EnviarEvento(1);

                    // A lot that is not processed pauses the whole user: 65 minutes for cStat 656,
                    // 15 for other codes. The pause entry keeps the user out of the first query
                    // until it ends.
                    if (Evento.CStat != 128) //Lote de eventos processado.
                    {
                        FecharAcbr(ACBrNFe);
                        ErroLog("Erro ao enviar lote manifesto\n\n" + Evento.Resposta);
                        BrinoNor.Nfe.LimitesSefaz.Anotar(Cpf_Cnpj, "evento_pausa", "", Evento.CStat == 656 ? 65 : 15);
                        continue;
                    }
                    // An answer with no items also pauses the user for 15 minutes, leaving every
                    // key at IdManifesto 0.
                    if (Evento.Items == null || Evento.Items.Count == 0)
                    {
                        FecharAcbr(ACBrNFe);
                        ErroLog("Resposta do manifesto vazia");
                        BrinoNor.Nfe.LimitesSefaz.Anotar(Cpf_Cnpj, "evento_pausa", "", 15);
                        continue;
                    }

                    string SqlManifesto = "";
                    foreach (var item1 in Evento.Items)
                    {
                        // Each item is matched by the key the service sends back.
                        string chave = Tela.Sql(item1.chNFe ?? "");
                        // Chave guardada sem NSU (entrou pela chave, não pela distribuição).
                        bool inexistente = ChavesNsu.TryGetValue(item1.chNFe ?? "", out long nsuOrigem) && nsuOrigem == 0;
                        // 573 and the accepted codes 128, 135 and 136 set IdManifesto 1. 650 keeps
                        // a key stored without NSU at -1 with a reason but deletes a key that came
                        // from distribution, and 596 sets -1. Any other code adds a 60-minute
                        // evento_erro entry for the key and, for keys stored without NSU, also
                        // sets -1 with the service's reason.
                        if (item1.CStat == 573) //Duplicidade de evento: já estava manifestada
                        {
                            SqlManifesto += "update distrNfeNsu set IdManifesto = 1 where ChaveDF = '" + chave + "';";
                        }
                        else if (item1.CStat == 650) //Nota cancelada ou denegada
                        {
                            SqlManifesto += inexistente
                                ? "update distrNfeNsu set IdManifesto = -1,Obs='Nota cancelada ou denegada' where ChaveDF = '" + chave + "';"
                                : "delete from distrNfeNsu where ChaveDF = '" + chave + "';";
                        }
                        else if (item1.CStat == 596) //Evento fora do prazo
                        {
                            SqlManifesto += "update distrNfeNsu set IdManifesto = -1,Obs='Evento apresentado apos o prazo permitido para o evento' where ChaveDF = '" + chave + "';";
                        }
                        else if (item1.CStat != 128 && item1.CStat != 135 && item1.CStat != 136) //Evento recebido / registrado
                        {
                            ErroLog("Erro ao manifestar chave " + item1.chNFe + "\n\n" + item1.XMotivo);
                            SqlManifesto += BrinoNor.Nfe.LimitesSefaz.SqlAnotar(Cpf_Cnpj, "evento_erro", item1.chNFe ?? "", 60);
                            if (inexistente)
                            {
                                // The service's reason is cut to 120 characters, with a fixed text
                                // when it is null. Example: a 200-character reason keeps its first
                                // 120.
                                string motivo = (item1.XMotivo ?? "Não foi possível manifestar").Length <= 120 ? item1.XMotivo ?? "Não foi possível manifestar" : item1.XMotivo.Substring(0, 120);
                                string sql = Tela.Sql(motivo);
                                SqlManifesto += $"update distrNfeNsu set IdManifesto = -1,Obs='{sql}' where ChaveDF = '{chave}';";
                            }
                        }
                        else
                        {
                            SqlManifesto += "update distrNfeNsu set IdManifesto = 1 where ChaveDF = '" + chave + "';";
                        }
                    }
                    // All updates go in one write; if it fails, the keys stay at IdManifesto 0 and
                    // are sent again in a later round.
                    if (MySql.WriteMySql(SqlManifesto))
                    {
                        ErroLog("Manifestação realizada com sucesso");
                    }
                    else
                    {
                        ErroLog("Erro ao atualizar manifesto no banco de dados");
                    }
                    FecharAcbr(ACBrNFe);
                }
                catch (Exception ex)
                {
                    ErroLog(ex.Message);
                    // Any exception pauses the user for 10 minutes.
                    BrinoNor.Nfe.LimitesSefaz.Anotar(Cpf_Cnpj, "evento_pausa", "", 10);
                }
            }
        }
        /// <summary>
        /// Downloads the full XML, by access key, for manifested notes (IdManifesto 1) that are
        /// still summaries, for users whose dhProxConsDFePorChave has passed. Each user gets at
        /// most 18 key queries per hour, counted from sefaz_consultas, and each query is recorded
        /// before it is made. Codes 653, 632 and 640 mark the key -1 with a reason. A missing XML
        /// or an exception sets a 15-minute wait for the user, and cStat 656 sets 65 minutes.
        /// </summary>
        public static void BaixarXmlCompleto()
        {
            BrinoNor.Nfe.LimitesSefaz.LimparAntigas();
            DataTable Tb = MySql.ReadMySql("SELECT distinct(usuarios.Id) 'Id',cpf_cnpj from usuarios"
            + " join distrNfeNsu on usuarios.cpf_cnpj = distrNfeNsu.CnpjDest"
            + " where XmlCompleto = false and IdManifesto = 1 and dhProxConsDFePorChave < now()");
            if (Tb.Rows.Count == 0)
            {
                return;
            }
            ErroLog("===Baixar Xml Completo===");
            foreach (DataRow item in Tb.Rows)
            {
                int Id = (int)item["Id"];
                string Cpf_Cnpj = (string)item["cpf_cnpj"];

                /* No máximo 18 consultas pela chave por hora, contando as que
                   já foram feitas na última hora. Na dúvida, para. */
                int jaFoi = BrinoNor.Nfe.LimitesSefaz.ConsultasPelaChaveNaUltimaHora(Cpf_Cnpj);
                // A negative count means counting failed; the user is skipped this round without
                // changing its wait time.
                if (jaFoi < 0)
                {
                    ErroLog("Não consegui contar as consultas pela chave (tabela sefaz_consultas)");
                    continue;
                }
                // Example: with 13 key queries in the last hour, 5 keys are taken now; with 18 or
                // more the user waits 10 minutes instead.
                int sobra = 18 - jaFoi;
                if (sobra <= 0)
                {
                    ErroLog($"Limite de consultas pela chave da última hora atingido ({jaFoi}): espera");
                    MySql.WriteMySql("update usuarios set dhProxConsDFePorChave = now() + interval 10 minute where Cpf_Cnpj = '" + Tela.Sql(Cpf_Cnpj) + "'");
                    continue;
                }

                // At most sobra keys are read, leaving out the keys listed by
                // LimitesSefaz.ChavesNoLimite.
                DataTable certTb = MySql.ReadMySql($"SELECT chaveDF,caminhoXml from distrNfeNsu where XmlCompleto = false and IdManifesto = 1 and CnpjDest='{Tela.Sql(Cpf_Cnpj)}'"
                + $" and chaveDF not in ({BrinoNor.Nfe.LimitesSefaz.ChavesNoLimite})"
                // As chaves sem NSU vêm primeiro, em ordem aleatória.
                + $" order by (coalesce(NSU, 0) <> 0), rand() limit {sobra}");
                if (MySql.Error || certTb.Rows.Count == 0)
                {
                    ErroLog("Nenhum xml pra baixar,Obs(" + Cpf_Cnpj + ")");
                    continue;
                }
                ErroLog($"{certTb.Rows.Count} xml pra baixar agora ({jaFoi} consulta(s) pela chave na última hora)");

                bool atingiuLimite = false;
                foreach (DataRow item1 in certTb.Rows)
                {
                    string ChaveAcesso = (string)item1["chaveDF"];
                    // The stored path has ';' in place of backslashes, as written by
                    // VerificarDistrNsu.
                    string CaminhoXml = ((string)item1["caminhoXml"]).Replace(";", "\\");
                    // Anota antes de consultar, para a consulta ficar registrada.
                    if (!BrinoNor.Nfe.LimitesSefaz.Anotar(Cpf_Cnpj, "chave", ChaveAcesso))
                    {
                        // If the query cannot be recorded, the user stops for now and gets the
                        // 15-minute wait.
                        ErroLog("Não consegui anotar a consulta pela chave: para por agora");
                        atingiuLimite = true;
                        break;
                    }
                    ACBrNFe ACBrNFe = new ACBrNFe(Path.Combine(Global.DiretorioConfigInterno, $"ACBrLib{Id}.ini"));
                    try
                    {
                        ACBrNFe.ConfigLer("");
                        ACBrLib.Core.DFe.DistribuicaoDFeResposta<ACBrLib.NFe.TipoEventoNFe> Dist = ACBrNFe.DistribuicaoDFePorChave(33, Cpf_Cnpj, ChaveAcesso);
                        ErroLog("Cstat=" + Dist.CStat);
                        // atingiuLimite is cleared so the 15-minute update after the loop does not
                        // replace the 65-minute wait, even when an earlier key had set it.
                        if (Dist.CStat == 656)  //Consumo indevido
                        {
                            MySql.WriteMySql($"update usuarios set dhProxConsDFePorChave = now() + interval {65} minute where Cpf_Cnpj = '{Tela.Sql(Cpf_Cnpj)}'");
                            atingiuLimite = false;
                            break;
                        }
                        // 653, 632 and 640 each end the key with IdManifesto -1 and a reason in
                        // Obs, so it leaves the download query; the loop goes on to the next key.
                        if (Dist.CStat == 653)  //Nota cancelada
                        {
                            if (!MySql.WriteMySql("update distrNfeNsu set IdManifesto = -1,Obs='Nota cancelada' where chaveDF = '" + Tela.Sql(ChaveAcesso) + "'"))
                            {
                                ErroLog("Erro ao marcar nota cancelada(" + ChaveAcesso + ")");
                            }
                            continue;
                        }
                        if (Dist.CStat == 632) //Nota inexistente
                        {
                            string motivo = (Dist.XMotivo ?? "XML não disponível").Length <= 120 ? Dist.XMotivo ?? "XML não disponível" : Dist.XMotivo.Substring(0, 120);
                            string sql = Tela.Sql(motivo);
                            MySql.WriteMySql($"update distrNfeNsu set IdManifesto = -1,Obs='{sql}' where chaveDF = '{Tela.Sql(ChaveAcesso)}'");
                            continue;
                        }
                        if (Dist.CStat == 640) //Emissor sem acesso
                        {
                            string motivo = (Dist.XMotivo ?? "XML não disponível").Length <= 120 ? Dist.XMotivo ?? "XML não disponível" : Dist.XMotivo.Substring(0, 120);
                            string sql = Tela.Sql(motivo);
                            MySql.WriteMySql($"update distrNfeNsu set IdManifesto = -1,Obs='{sql}' where chaveDF = '{Tela.Sql(ChaveAcesso)}'");
                            continue;
                        }

                        // Takes the first full-note entry that carries XML; without one, the key
                        // stays pending and the user gets the 15-minute wait after the loop.
                        var docCompleto = (Dist.ResDFeResposta ?? new List<ResDFeResposta>())
                            .FirstOrDefault(d => d.schema == ACBrLib.Core.DFe.DistSchema.schProcNFe && !string.IsNullOrEmpty(d.XML));
                        if (docCompleto == null)
                        {
                            atingiuLimite = true;
                            continue;
                        }
                        // The folder is created when missing, and the XML is then written over the
                        // summary file at the same path.
                        string pasta = Path.GetDirectoryName(CaminhoXml);
                        if (!string.IsNullOrEmpty(pasta))
                        {
                            Directory.CreateDirectory(pasta);
                        }
                        File.WriteAllText(CaminhoXml, docCompleto.XML);

                        // The producer flag and XmlCompleto are set first; PreencherPeloXml then
                        // fills name, value and date from the new file for rows stored without
                        // NSU.
                        bool NotaProdutor = VerificaNotaProdutor(CaminhoXml);
                        if (!MySql.WriteMySql($"update distrNfeNsu set XmlCompleto=true,produtor={NotaProdutor} where chaveDF = '{Tela.Sql(ChaveAcesso)}'"))
                        {
                            ErroLog("Erro ao atualizar campo XmlCompleto no banco de dados");
                        }
                        // Nome, valor e data pelo XML baixado.
                        PreencherPeloXml(ChaveAcesso, CaminhoXml);
                    }
                    catch (Exception ex)
                    {
                        // An exception is logged, the user gets the 15-minute wait and the loop
                        // tries the next key; the ACBr instance is still disposed in finally.
                        ErroLog("Erro ao baixar o XML da chave " + ChaveAcesso + ": " + ex.Message);
                        atingiuLimite = true;
                    }
                    finally
                    {
                        FecharAcbr(ACBrNFe);
                    }
                }
                if (atingiuLimite)
                {
                    MySql.WriteMySql("update usuarios set dhProxConsDFePorChave = now() + interval 15 minute where Cpf_Cnpj = '" + Tela.Sql(Cpf_Cnpj) + "'");
                }
            }
        }
        /// <summary>
        /// Completa Nome, VlNota e DhEmissao pelo XML baixado, só nas notas
        /// guardadas sem NSU.
        /// </summary>
        private static void PreencherPeloXml(string chaveDF, string caminhoXml)
        {
            try
            {
                // The XML is read in the NF-e namespace. The emitter's xNome, the total vNF and
                // dhEmi, or dEmi when dhEmi is absent, come from the first matching elements, with
                // empty text or 0 when missing.
                XDocument xml = XDocument.Load(new MemoryStream(File.ReadAllBytes(caminhoXml)));
                XNamespace ns = "http://www.portalfiscal.inf.br/nfe";
                string nome = xml.Descendants(ns + "emit").FirstOrDefault()?.Element(ns + "xNome")?.Value ?? "";
                string vNF = xml.Descendants(ns + "ICMSTot").FirstOrDefault()?.Element(ns + "vNF")?.Value ?? "0";
                string dhEmi = xml.Descendants(ns + "ide").FirstOrDefault()?.Element(ns + "dhEmi")?.Value ?? xml.Descendants(ns + "ide").FirstOrDefault()?.Element(ns + "dEmi")?.Value ?? "";
                string data = "";
                // The date is set only when it parses; its offset is dropped and the clock time
                // written in the file is kept.
                if (DateTimeOffset.TryParse(dhEmi, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTimeOffset dt))
                {
                    data = $",DhEmissao='{dt.DateTime:yyyy-MM-dd HH:mm:ss}'";
                }
                // The value is parsed and written with invariant culture and two decimals.
                // Example: 1234.5 becomes 1234.50, and text that does not parse gives 0.
                string valor = decimal.TryParse(vNF, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal dec) ? dec.ToString("0.00", CultureInfo.InvariantCulture) : "0";
                // Obs is cleared, and the WHERE limits the update to rows with NSU 0, so rows that
                // came from distribution keep their data.
                MySql.WriteMySql($"update distrNfeNsu set Nome='{Tela.Sql(nome.ToUpper())}',VlNota={valor}{data},Obs='' where chaveDF = '{Tela.Sql(chaveDF)}' and NSU = 0");
            }
            catch (Exception ex)
            {
                ErroLog("Erro ao ler os dados do XML da chave " + chaveDF + ": " + ex.Message);
            }
        }
        /// <summary>
        /// Returns true only when every det item's first CST is a number equal to 40 or 41; a
        /// missing or non-numeric CST, or any other value, gives false. A note with no det items
        /// gives true, and load errors are thrown to the caller.
        /// </summary>
        private static bool VerificaNotaProdutor(string caminhoXml)
        {
            XDocument xml = XDocument.Load(new MemoryStream(File.ReadAllBytes(caminhoXml)));
            XNamespace ns = "http://www.portalfiscal.inf.br/nfe";
            IEnumerable<XElement> itensProds = xml.Descendants(ns + "det");
            bool notaProdutor = true;
            foreach (XElement item in itensProds)
            {
                var st = item.Descendants(ns + "CST").FirstOrDefault()?.Value;
                if (string.IsNullOrEmpty(st) || !Global.E_numero(st))
                {
                    notaProdutor = false;
                    break;
                }
                int CST = Convert.ToInt32(st);
                if (CST != 40 && CST != 41)
                {
                    notaProdutor = false;
                    break;
                }
            }
            return notaProdutor;
        }
        /// <summary>
        /// Writes only when LogManifesto is on. Entries go to a folder per year and month and a
        /// file per day of the month, each stamped with the time and followed by a blank line.
        /// Example: on the 7th the file is log_7.txt inside that month's folder.
        /// </summary>
        public static void ErroLog(string erro)
        {
            if (!BrinoNor.Conf.ConfigGerais.ConfigGeral.Config_Nf.LogManifesto)
            {
                return;
            }
            string Diretorio = $@"C:\BrinoNor\LogErros\{DateTime.Now:yyyy-MM}";
            if (!Directory.Exists(Diretorio))
            {
                Directory.CreateDirectory(Diretorio);
            }
            string CaminhoCompleto = Path.Combine(Diretorio, $"log_{DateTime.Now.Day}.txt");
            File.AppendAllText(CaminhoCompleto, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} - {erro}\n\n");
        }
        private static void FecharAcbr(ACBrNFe ACBrNFe)
        {
            ACBrNFe.Dispose();
        }
        #region Ventana do Backup do Banco, Nfe
        /// <summary>
        /// True while EnviarMsgWhatsApp runs; read by the first-run timer, RodadaAutomatica, the
        /// updater's busy check and FormClosing.
        /// </summary>
        private bool EnviandoMsg = false;
        /// <summary>
        /// True while Backup runs; it stops a second Backup, makes the updater report busy and
        /// blocks closing.
        /// </summary>
        private bool fazendo_backup = false;
        /// <summary>
        /// Path of a backup made but not yet uploaded; it is static, so it outlives one Logar call
        /// and the next login retries the upload.
        /// </summary>
        private static string? backupParaEnviar;
        /// <summary>
        /// True for the plain .gz, which is deleted after upload; false for the encrypted .bsbk,
        /// which stays in the backup folder.
        /// </summary>
        private static bool backupEnviarApagar;
        /// <summary>
        /// Day the pending backup was made; a pending file from another day is dropped.
        /// </summary>
        private static DateTime backupParaEnviarDia;
        /// <summary>
        /// Uploads every NfeRelatorios XML not yet sent whose file exists, as one JSON form post
        /// with the company CPF. Rows are marked enviadoFtp only when the request succeeds and the
        /// body is exactly "200"; any other outcome leaves them for the next login. Missing files
        /// are skipped and stay unsent.
        /// </summary>
        private static async Task BackupXml()
        {
            DataTable Tb = MySql.ReadMySql("select Id,CaminhoXml,DataEmissao,Emissor from NfeRelatorios where enviadoFtp = false", 1);
            var XmlNotas = new List<InvioXmlFtp>();
            string ListId = "";
            for (int i = 0; i < Tb.Rows.Count; i++)
            {
                int Id = (int)Tb.Rows[i]["Id"];
                string Emissor = (string)Tb.Rows[i]["Emissor"];
                string CaminhoXml = (string)Tb.Rows[i]["CaminhoXml"];
                DateTime DataEmissao = (DateTime)Tb.Rows[i]["DataEmissao"];
                if (File.Exists(CaminhoXml))
                {
                    FileInfo file = new FileInfo(CaminhoXml);
                    XmlNotas.Add(new InvioXmlFtp
                    {
                        DataEmissao = DataEmissao.ToString("yyyyMM"),
                        Xml = File.ReadAllText(CaminhoXml),
                        NomeArquivo = file.Name,
                        Emissor = Emissor,
                    });
                    // ListId collects the Ids included, for example "12,15,", which is trimmed
                    // below to "12,15" for the IN list, so only rows whose XML went up are marked.
                    ListId += $"{Id},";
                    file.Refresh();
                }
            }
            if (XmlNotas.Count == 0)
            {
                return;
            }
            ListId = ListId.Substring(0, ListId.Length - 1);
            // A timestamp to the second is sent as the request id.
            string id = DateTime.Now.ToString("yyyyMMddHHmmss");
            var formValues = new Dictionary<string, string>
            {
                { "InfXml", JsonConvert.SerializeObject(XmlNotas) },
                { "CpfEmpresa", BrinoNor.Conf.Config.OpçaoAcess.Cpf },
                { "Programa", "BrinoNor" }
            };
            var content = new FormUrlEncodedContent(formValues);
            try
            {
                using var response = await ClienteBackupXml.PostAsync("https://backup.example/BackupXml.php?id=" + id, content);
                if (!response.IsSuccessStatusCode)
                {
                    return;
                }
                string httpResponse = await response.Content.ReadAsStringAsync();
                if (httpResponse != "200")
                {
                    return;
                }
                MySql.WriteMySql($"update NfeRelatorios set enviadoFtp=true where Id in({ListId})", 1);
            }
            catch 
            {
                return;
            }
            finally 
            {
                content?.Dispose();
            }
        }
        /// <summary>
        /// Width of BtGuia1 taken right after InitializeComponent, before any resizing;
        /// AjustarBarra scales it by DPI.
        /// </summary>
        private int LarguraGuiaBase;
        private int LarguraGuiaDesenhada;

        /// <summary>
        /// The tab that draws the underline; set by MarcarGuia.
        /// </summary>
        private Button GuiaAtiva;

        /// <summary>
        /// LarguraGuiaBase is read before EstilizarBarra or any layout change alters the widths.
        /// Atualizador.Ocupado gets a check that reports busy while a backup or a message run is
        /// active, and the bar is re-laid out when its size, the payment button's visibility or the
        /// sends text changes.
        /// </summary>
        public Principal()
        {
            InitializeComponent();
            LarguraGuiaBase = BtGuia1.Width;
            Conf.Atualizador.Ocupado = () => fazendo_backup || EnviandoMsg;
            EstilizarBarra();
            InstalarBandeja();
            tableLayoutPanel1.SizeChanged += (s, e) => AjustarBarra();
            //A largura das guias acompanha o botão de pagamento e o texto 
            //dos envios.
            BtPagarConta.VisibleChanged += (s, e) => AjustarBarra();
            LbEnvios.TextChanged += (s, e) => AjustarBarra();
        }
        /// <summary>
        /// Runs once when the form loads: database upgrade, WhatsApp access events, background
        /// login and the first tab. Without a MySQL connection it returns after the first tab, so
        /// no timers, clock check, scheduled tasks or app sync start.
        /// </summary>
        private void Principal_Load(object sender, EventArgs e)
        {
            BrinoNor.Conf.AtualizarBanco.Rodar();
            Task.Run(() => BrinoNor.Conf.AtualizarBanco.IndicesDeDesempenho());
            WhatsApp.AcessoWhatsApp.Mudou += AoMudarAcessoWhatsApp;
            WhatsApp.AcessoWhatsApp.NegadoPeloServidor += AoNegarAcessoWhatsApp;
            // The access events are reached through the type, so they are removed on close to stop
            // calls into the closed form.
            FormClosed += (s, ev) =>
            {
                WhatsApp.AcessoWhatsApp.Mudou -= AoMudarAcessoWhatsApp;
                WhatsApp.AcessoWhatsApp.NegadoPeloServidor -= AoNegarAcessoWhatsApp;
            };
            Task.Run(Logar);
            Task.Run(() => WhatsApp.AcessoWhatsApp.Conferir(false));
            ManutencaoMemoria.Iniciar();
            // The first column is fixed to the status panel's width.
            tableLayoutPanel1.ColumnStyles[0].Width = PanelToolStrip.Width;
            AjustarGuias();
            // Tab 1's Inicio is created now, as a child form filling its panel; tabs 2 and 3 get
            // theirs the first time AbrirGuia opens them.
            Inicio inicio = new Inicio(BtGuia1)
            {
                TopLevel = false,
                Dock = DockStyle.Fill,
                Visible = true,
            };
            PanelGuia1.Controls.Add(inicio);
            Task.Run(() =>
            {
                try
                {
                    AtualizarConfig();
                }
                catch { }
            });
            if (!MySql.Conexão)
            {
                return;
            }
            BrinoNor.Conf.Config.AtualizarConfVendaCompra();
            BrinoNor.Conf.Config.Atualizar_grupos();
            BrinoNor.Conf.Config.AtualizarEmissoresNfe();
            BrinoNor.Conf.Config.AtualizarRotasClientes();
            BrinoNor.Conf.Config.AtualizarRotasForn();
            Ferramentas.RankingFornecedores.AtualizarSeNecessario(30);

            // One-shot after 8 seconds: waits up to 20 seconds for the access check, then prepares
            // the chat in PanelGuia4 even when the check throws.
            System.Windows.Forms.Timer TimerPrepararWhats = new System.Windows.Forms.Timer { Interval = 8000, Enabled = true };
            TimerPrepararWhats.Tick += async (s, ev) =>
            {
                TimerPrepararWhats.Stop();
                try
                {
                    await WhatsApp.AcessoWhatsApp.ConferirAntesDeLigar(TimeSpan.FromSeconds(20));
                }
                catch { }
                WhatsApp.ChatWhatsApp.Preparar(PanelGuia4);
            };
            new System.Windows.Forms.Timer { Interval = 60 * 60 * 1000, Enabled = true }.Tick += (s, ev) => Ferramentas.RankingFornecedores.AtualizarSeNecessario(0);

            BrinoNor.Conf.Redes.GetRedes();
            BrinoNor.Conf.Filtros.GetFiltros();

            // The timer was created enabled, so it is stopped before the handler is attached and
            // started again at the end of Load.
            TimerVerificarAlgoAoVivo.Stop();
            TimerVerificarAlgoAoVivo.Tick += (s, ev) =>
            {
                if (!EnviandoMsg)
                {
                    Task.Run(EnviarMsgWhatsApp);
                }
                TimerVerificarAlgoAoVivo.Stop();
            };
            // Every 10 minutes it runs the login and WhatsApp access checks in the background,
            // then the clock check. A UTC time earlier than the stored UltimoAcesso revokes
            // access, saves the config and exits; otherwise the stamp moves forward. Example: the
            // stored stamp is 10:00 UTC and the PC now reads 09:30 UTC, so the program closes.
            new System.Windows.Forms.Timer { Interval = 10 * 60 * 1000, Enabled = true }.Tick += (s, ev) =>
            {
                Task.Run(Logar);
                Task.Run(() => WhatsApp.AcessoWhatsApp.Conferir(false));
                if (DateTime.UtcNow < BrinoNor.Conf.Config.OpçaoAcess.UltimoAcesso)
                {
                    BrinoNor.Conf.Config.OpçaoAcess.Acess = false;
                    BrinoNor.Conf.Config.Criptrografar();
                    Invoke(new MethodInvoker(() => Application.Exit()));
                    return;
                }
                BrinoNor.Conf.Config.OpçaoAcess.UltimoAcesso = DateTime.UtcNow;
                BrinoNor.Conf.Config.Criptrografar();
            };

            //Relógio do PC voltado para trás bloqueia o acesso.
            if (DateTime.UtcNow < BrinoNor.Conf.Config.OpçaoAcess.UltimoAcesso)
            {
                BrinoNor.Conf.Config.OpçaoAcess.Acess = false;
                BrinoNor.Conf.Config.Criptrografar();
                Invoke(new MethodInvoker(() => Application.Exit()));
            }
            else
            {
                BrinoNor.Conf.Config.OpçaoAcess.UltimoAcesso = DateTime.UtcNow;
                BrinoNor.Conf.Config.Criptrografar();
            }

            // Every 30 seconds it runs RodadaAutomatica on a pool thread. The timer is stopped
            // while the round runs and restarted when it ends, so rounds do not overlap and the 30
            // seconds count from the end of one round to the start of the next.
            System.Windows.Forms.Timer TimerVerCancelamentoNfe = new System.Windows.Forms.Timer { Interval = 30000, Enabled = true };
            TimerVerCancelamentoNfe.Tick += async (s, ev) =>
            {
                TimerVerCancelamentoNfe.Stop();
                await Task.Run(RodadaAutomatica);
                TimerVerCancelamentoNfe.Start();
            };
            TimerVerificarAlgoAoVivo.Start();
            Tarefas.AgendadorTarefas.Iniciar(this);
            Sincronizacao.SincronizadorApp.IniciarAutomatico();
            Sincronizacao.ComandosApp.Iniciar(this);
            // Installs the keep-running setup when the app sync asks to stay open and it is not
            // installed yet, on a pool thread with errors ignored.
            if (Sincronizacao.SincronizadorApp.Estado.ManterAberto && !ManterLigado.Instalado)
            {
                Task.Run(() =>
                {
                    try
                    {
                        ManterLigado.Instalar();
                    }
                    catch { }
                });
            }
        }
        /// <summary>
        /// Rodada do timer: mensagens de WhatsApp, envios programados, notas
        /// de compra (distribuição, manifesto e XML completo) e e-mails de notas.
        /// </summary>
        private async Task RodadaAutomatica()
        {
            // Each step sits in its own try, so one failing step does not skip the next; only the
            // non-server return skips both the NF-e steps and the e-mails.
            try
            {
                if (!EnviandoMsg)
                {
                    // EnviarMsgWhatsApp returns void, so the round does not wait for it; the queue
                    // drains while the steps below run.
                    EnviarMsgWhatsApp();
                }
            }
            catch (Exception) { }
            try
            {
                await EnviarArquivoAutomatico();
            }
            catch (Exception) { }
            try
            {
                // Only the server PC queries the tax service, so several PCs on one database never
                // use the same certificate's quotas. It alone sends the note e-mails too: they are
                // not claimed per PC, so every PC would send each one.
                if (!BrinoNor.Conf.Config.ConfigSistema.PcServidor)
                {
                    return;
                }
                // The three steps run only when some user has UltNsu above 0, and in this order:
                // distribution creates rows at IdManifesto 0, Manifestar moves them to 1, and
                // BaixarXmlCompleto downloads only rows at 1.
                DataTable Tb = MySql.ReadMySql("select id from usuarios where UltNsu > 0");
                if (!MySql.Error && Tb.Rows.Count > 0)
                {
                    VerificarDistrNsu();
                    Manifestar();
                    BaixarXmlCompleto();
                }
            }
            catch (Exception ex)
            {
                ErroLog("Exception loop principal msg: " + ex.Message);
            }
            try
            {
                await EmissaoNfe.EnviarNotasEmail();
            }
            catch { }
        }
        /// <summary>
        /// Runs on a pool thread from Load and does its work synchronously, returning a finished
        /// task. It creates an empty PlanilhaInicio.xlsx with a Plan1 sheet when missing and then
        /// opens it once, ignoring errors. It also downloads the status-code table when missing and
        /// logs any error text returned.
        /// </summary>
        private Task AtualizarConfig()
        {
            string CaminhoPlanilha = Path.Combine(Global.DiretorioConfigInterno, "PlanilhaInicio.xlsx");
            if (!File.Exists(CaminhoPlanilha))
            {
                using XLWorkbook planilha = new XLWorkbook();
                planilha.Worksheets.Add("Plan1");
                planilha.SaveAs(CaminhoPlanilha);
            }
            try
            {
                using (new XLWorkbook(CaminhoPlanilha))
                {
                }
            }
            catch { }
            string CaminhoTabela = Path.Combine(Global.DiretorioConfigInterno, "TabelaCodigoStatusSefaz_V1.txt");
            if (!File.Exists(CaminhoTabela))
            {
                string erro = ServidorCalteNia.BaixarAgora("TabelaCodigoStatusSefaz_V1.txt", CaminhoTabela, null);
                if (erro.Length > 0)
                {
                    ErroLog("Tabela de códigos da SEFAZ: " + erro);
                }
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// As guias dividem o que sobra da linha, cada uma até o tanto que cabe
        /// pelo título; os botões à direita guardam o tanto que pedem.
        /// </summary>
        private void AjustarBarra()
        {
            // Each tab gets one width: the row width minus the fixed parts (first column, the
            // payment button when shown, the sends label and all margins), split in four and
            // clamped between minimo and maxima. minimo is 120 px at 120 DPI, scaled; maxima is
            // the DPI-scaled base width, raised to the widest title but not past 1.5 times the
            // scaled base. Example at design scale and 96 DPI: row 1491, fixed parts 390 and
            // margins 24 give 269 per tab; base 192 and widest title 210 give maxima 210, so each
            // tab is 210.
            Button[] guias = { BtGuia1, BtGuia2, BtGuia3, BtGuia4 };
            float escala = AutoScaleDimensions.Width > 0 ? CurrentAutoScaleDimensions.Width / AutoScaleDimensions.Width : 1f;
            LarguraGuiaDesenhada = Math.Max(1, (int)Math.Round(LarguraGuiaBase * escala));
            int total = tableLayoutPanel1.Width;
            if (total <= 0)
            {
                return;
            }
            int[] linha = tableLayoutPanel1.GetColumnWidths();
            int lateral = linha.Length > 0 ? linha[0] : 0;
            if (BtPagarConta.Visible)
            {
                lateral += BtPagarConta.Width + BtPagarConta.Margin.Horizontal;
            }
            lateral += LbEnvios.PreferredSize.Width + LbEnvios.Margin.Horizontal;
            int margens = guias.Sum(g => g.Margin.Horizontal);
            int minimo = (int)Math.Round(120 * (this.DeviceDpi / 120.0));
            int maxima = Math.Max(LarguraGuiaDesenhada,
                    Math.Min(guias.Max(LarguraDoTitulo), LarguraGuiaDesenhada * 3 / 2));
            int porGuia = Math.Clamp((total - lateral - margens) / guias.Length, minimo, Math.Max(minimo, maxima));
            // Returns early when every tab already has the width, so the layout is not suspended
            // and resumed for nothing.
            if (guias.All(g => g.Width == porGuia))
            {
                return;
            }
            tableLayoutPanel1.SuspendLayout();
            foreach (Button guia in guias)
            {
                guia.Width = porGuia;
            }
            tableLayoutPanel1.ResumeLayout(true);
        }
        /// <summary>
        /// Width a tab needs to show its title on one line: the measured text, plus the image and 8
        /// px, plus 36 px, with both pixel values given at 96 DPI and scaled. Example at 96 DPI:
        /// text 100 and image 18 give 162.
        /// </summary>
        private int LarguraDoTitulo(Button g)
        {
            int Dpi(int valor96) => (int)Math.Round(valor96 * (g.DeviceDpi / 96.0));
            int texto = TextRenderer.MeasureText(g.Text, g.Font, new Size(int.MaxValue, int.MaxValue),
                    TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine).Width;
            int imagem = g.Image != null ? g.Image.Width + Dpi(8) : 0;
            return texto + imagem + Dpi(36);
        }
        /// <summary>
        /// Called from the constructor. Gives the four tabs a flat look, shrinks their images to
        /// 18, and hooks a Paint handler that draws a 3 px blue bar at the bottom of the active tab
        /// only; corners are rounded again on each size change. A title change re-runs
        /// AjustarBarra, which is how the unread count on the WhatsApp tab resizes the bar.
        /// </summary>
        private void EstilizarBarra()
        {
            Button[] guias = { BtGuia1, BtGuia2, BtGuia3, BtGuia4 };
            foreach (Button guia in guias)
            {
                guia.FlatStyle = FlatStyle.Flat;
                guia.FlatAppearance.BorderSize = 0;
                guia.FlatAppearance.MouseOverBackColor = Color.FromArgb(40, 40, 40);
                guia.FlatAppearance.MouseDownBackColor = Color.FromArgb(50, 50, 50);
                guia.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
                guia.Cursor = Cursors.Hand;
                guia.AutoEllipsis = true;

                if (guia.Image != null)
                {
                    guia.Image = Inicio.Reduzir(guia.Image, 18);
                }
                guia.Paint += (s, e) =>
                {
                    if (s != (object)GuiaAtiva)
                    {
                        return;
                    }
                    using SolidBrush pincel = new SolidBrush(Tela.Azul);
                    e.Graphics.FillRectangle(pincel, 0, guia.Height - 3, guia.Width, 3);
                };
                SetBorder(guia);
                guia.SizeChanged += (s, e) => SetBorder(guia);
                guia.TextChanged += (s, e) => AjustarBarra();
            }
            MarcarGuia(BtGuia1);

            Tela.EstilizarBotao(this.BtPagarConta);
            BtPagarConta.ForeColor = Tela.ValorAmarelo;

            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Abrir WhatsApp", null, (s, e) => WhatsApp.ChatWhatsApp.Abrir());
            //A guia mostra quantas conversas não estão lidas.
            WhatsApp.ChatWhatsApp.NaoLidasMudou += (n) =>
            {
                // Raised by the chat, possibly off the UI thread, so BeginInvoke moves the update
                // to the form, and it is skipped once the form is disposed or has no handle.
                // Example: 3 unread sets "  WHATSAPP (3)", and 0 goes back to the plain title.
                try
                {
                    if (IsDisposed || !IsHandleCreated)
                    {
                        return;
                    }
                    BeginInvoke(new Action(() => { BtGuia4.Text = n > 0 ? $"  WHATSAPP ({n})" : "  WHATSAPP"; }));
                }
                catch { }
            };

            LbEnvios.ForeColor = Color.Silver;
            LbDiasRestantes.ForeColor = Tela.ValorVermelho;
        }
        /// <summary>
        /// Invalidate makes each tab repaint, so the old active tab loses its bar and the new one
        /// gets it.
        /// </summary>
        private void MarcarGuia(Button guia)
        {
            GuiaAtiva = guia;
            foreach (Button item in new[] { BtGuia1, BtGuia2, BtGuia3, BtGuia4 })
            {
                bool ativa = item == guia;
                item.BackColor = ativa ? Color.FromArgb(40, 40, 42) : Color.FromArgb(24, 24, 24);
                item.ForeColor = ativa ? Color.White : Color.Silver;
                item.Invalidate();
            }
        }
        /// <summary>
        /// Puts the four panels right under the bar at full width and the remaining height,
        /// anchored on every side so they follow the window; the bar spans the width and stretches
        /// to the right.
        /// </summary>
        private void AjustarGuias()
        {
            int topoConteudo = tableLayoutPanel1.Bottom;
            tableLayoutPanel1.Width = ClientSize.Width;
            tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Panel[] paineis = { PanelGuia1, PanelGuia2, PanelGuia3, PanelGuia4 };
            foreach (Panel guia in paineis)
            {
                guia.Margin = Padding.Empty;
                guia.SetBounds(0, topoConteudo, ClientSize.Width, Math.Max(0, ClientSize.Height - topoConteudo));
                guia.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            }
        }
        /// <summary>
        /// Only the three screen tabs; the WhatsApp panel is left out, so controls inside it give 0
        /// below. A new array is built on each read.
        /// </summary>
        private (Panel painel, Button botao)[] GuiasDeTelas => new[]
        {
            (PanelGuia1, BtGuia1), (PanelGuia2, BtGuia2), (PanelGuia3, BtGuia3),
        };
        /// <summary>A guia (1, 2, 3) onde está um formulário, ou 0 de fora das guias.</summary>
        internal int NumeroDaGuiaDe(Control c)
        {
            // Control.Contains also finds nested children, so a form deep inside PanelGuia2 gives
            // 2.
            var guias = GuiasDeTelas;
            for (int i = 0; i < guias.Length; i++)
            {
                if (guias[i].painel.Contains(c))
                {
                    return i + 1;
                }
            }
            return 0;
        }
        /// <summary>Abre a guia onde está um formulário que precisa ser visto.</summary>
        internal void MostrarGuiaDe(Control c)
        {
            foreach (var g in GuiasDeTelas)
            {
                if (g.painel.Contains(c))
                {
                    AbrirGuia(g.painel, g.botao);
                    return;
                }
            }
        }
        /// <summary>
        /// Does nothing when the panel is already showing. Otherwise it shows only this panel,
        /// marks its button and, on first open, adds an Inicio tied to that button.
        /// </summary>
        private void AbrirGuia(Panel painel, Button botao)
        {
            if (painel.Visible)
            {
                return;
            }
            foreach (Panel p in new[] { PanelGuia1, PanelGuia2, PanelGuia3, PanelGuia4 })
            {
                p.Visible = p == painel;
            }
            MarcarGuia(botao);
            if (painel.Controls.Count > 0)
            {
                return;
            }
            Inicio novaGuia = new Inicio(botao)
            {
                TopLevel = false,
                Dock = DockStyle.Fill,
                Visible = true,
            };
            painel.Controls.Add(novaGuia);
        }
        public void AbrirGuiaWhatsApp()
        {
            // Runs the same checks as clicking the WhatsApp tab.
            BtGuia4_Click(null, EventArgs.Empty);
        }
        /// <summary>
        /// Clips the control to a rounded rectangle. The radius is 20 px at 120 DPI, scaled, and no
        /// larger than the shorter side; example at 96 DPI: round(20 × 0.8) gives 16. Controls
        /// under 8 px on a side keep their shape. Each arc is drawn in a radius-sized square at one
        /// corner, clockwise from the top left.
        /// </summary>
        public static void SetBorder(Control control)
        {
            int w = control.Width;
            int h = control.Height;
            if (w < 8 || h < 8)
            {
                return;
            }
            int raio = Math.Min((int)Math.Round(20 * (control.DeviceDpi / 120.0)), Math.Min(w, h));
            using System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddArc(0, 0, raio, raio, 180, 90);
            path.AddArc(w - raio, 0, raio, raio, 270, 90);
            path.AddArc(w - raio, h - raio, raio, raio, 0, 90);
            path.AddArc(0, h - raio, raio, raio, 90, 90);
            path.CloseFigure();
            control.Region = new Region(path);
        }
        #region Login

        /// <summary>
        /// Checks the account with the remote server after a 3-second wait; it runs from Task.Run,
        /// so UI changes go through Invoke. Without an answer (an exception), the PC keeps working
        /// offline until one month after the due date, when access is revoked and the program
        /// exits; between 15 days and one month after the due date the remaining days are shown. A
        /// successful JSON answer can revoke access, run remote SQL, show the payment button, start
        /// backups and start the update.
        /// </summary>
        private async void Logar()
        {
            Thread.Sleep(3000);
            string Cpf = BrinoNor.Conf.Config.OpçaoAcess.Cpf;
            string Senha = BrinoNor.Conf.Config.OpçaoAcess.Senha;
            string httpResponse = "";
            string id = Cpf + DateTime.Now.ToString("yyyyMMddHHmmss");
            var formValues = new Dictionary<string, string>
            {
                { "Cpf", Cpf },
                { "Senha", Senha },
                { "VersaoInstalada", Global.VersaoAtual.ToString() },
                { "IdUnico", BrinoNor.Conf.Config.OpçaoAcess.IdUnico.ToString() },
                { "NomePc", Environment.MachineName },
            };
            try
            {
                using (var response = await ServidorCalteNia.Login(formValues, id))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        return;
                    }
                    httpResponse = await response.Content.ReadAsStringAsync();
                }
            }
            catch
            {
                DateTime vencimento = BrinoNor.Conf.Config.OpçaoAcess.Venc;
                if (DateTime.Today.Date > vencimento.AddMonths(1))
                {
                    BrinoNor.Conf.Config.OpçaoAcess.Acess = false;
                    BrinoNor.Conf.Config.Criptrografar();
                    this.Invoke(new MethodInvoker(() => Application.Exit()));
                    MessageBox.Show("Sistema bloqueado, entre em contato com o administrador.", "CalteNia Avisa.");
                }
                else if (DateTime.Today.Date > vencimento.AddDays(15))
                {
                    // Example: if one month after the due date is 11 days away, Dias is 11 and the
                    // label reads RESTAM 11 DIAS.
                    int Dias = (vencimento.Date.AddMonths(1) - DateTime.Today.Date).Days;
                    LbDiasRestantes.Invoke(new MethodInvoker(delegate
                    {
                        LbDiasRestantes.Text = $"RESTAM {Dias} DIAS";
                    }));
                    LbDiasRestantes.Invoke(new MethodInvoker(delegate { LbDiasRestantes.Visible = true; }));
                }
                return;
            }

            if (httpResponse.Length == 0)
            {
                Global.Aviso("Erro de conexão(505)");
                return;
            }
            // A bare number is a status code: 502 revokes access and exits, 400 to 410 show a
            // connection warning, and any other number is ignored.
            if (Global.E_numero(httpResponse))
            {
                int NumAviso = Convert.ToInt32(httpResponse);
                if (NumAviso == 502)
                {
                    BrinoNor.Conf.Config.OpçaoAcess.Acess = false;
                    BrinoNor.Conf.Config.Criptrografar();
                    Application.Exit();
                    Global.Aviso("Cpf ou senha invalido.");
                }
                else if (NumAviso >= 400 && NumAviso <= 410)
                {
                    Global.Aviso($"Erro de conexão({NumAviso})");
                }
                return;
            }

            //Arruma o httpResponse pra virar uma array de json
            if (httpResponse[0] == '[')
            {
                // The answer can come as a one-element JSON array; the outer brackets are stripped
                // so it parses as a single InfoLogin object.
                httpResponse = httpResponse.Remove(0, 1);
            }
            if (httpResponse[httpResponse.Length - 1] == ']')
            {
                httpResponse = httpResponse.Remove(httpResponse.Length - 1, 1);
            }

            InfoLogin info = JsonConvert.DeserializeObject<InfoLogin>(httpResponse) ?? new InfoLogin();
            // An answer without CodEmpresa revokes access and exits.
            if (info.CodEmpresa.Length == 0)
            {
                BrinoNor.Conf.Config.OpçaoAcess.Acess = false;
                BrinoNor.Conf.Config.Criptrografar();
                Application.Exit();
                Global.Aviso("Erro 300.");
                return;
            }

            // Server time is used for every expiry check below, so the PC's clock plays no part
            // here.
            DateTime DhAtual = DateTime.Parse(info.DhAtual);
            DateTime DhVenc = DateTime.Parse(info.Vencimento);
            // Promotions that ended more than 7 days before the server date are deleted.
            MySql.WriteMySql($"delete from promocao where Final < adddate('{DhAtual:yyyy-MM-dd}', interval -7 Day)");

            BrinoNor.Conf.Config.OpçaoAcess.Venc = DhVenc;
            BrinoNor.Conf.Config.OpçaoAcess.TokenWhatsApp = info.TokenWhatsApp;
            // The first matching check wins: a blocked account, no access to the system, a PC
            // without permission, or more than one month past due each revoke access, save the
            // config and exit.
            if (info.Bloqueado)
            {
                BrinoNor.Conf.Config.OpçaoAcess.Acess = false;
                BrinoNor.Conf.Config.Criptrografar();
                Application.Exit();
                Global.Aviso("Conta bloqueada.");
                return;
            }
            else if (!info.AcessoBrinoNor)
            {
                BrinoNor.Conf.Config.OpçaoAcess.Acess = false;
                BrinoNor.Conf.Config.Criptrografar();
                Application.Exit();
                Global.Aviso("Sem acesso ao sistema Easy.");
                return;
            }
            else if (!info.Status)
            {
                BrinoNor.Conf.Config.OpçaoAcess.Acess = false;
                BrinoNor.Conf.Config.Criptrografar();
                Application.Exit();
                Global.Aviso("Pc sem permissão.");
                return;
            }
            else if (DhAtual > DhVenc.AddMonths(1))
            {
                BrinoNor.Conf.Config.OpçaoAcess.Acess = false;
                BrinoNor.Conf.Config.Criptrografar();
                Application.Exit();
                return;
            }
            // Remote SQL runs through SqlRemotoSeguro, and the server is told only when that
            // reports success.
            if (info.MySql?.Length > 0 && SqlRemotoSeguro.Executar(info.MySql))
            {
                await ServidorCalteNia.ConfirmarSql(Cpf, Senha, info.MySql);
            }
            // Example: the due date is 20 days before the server date and that month has 30 days,
            // so one month after the due date is 10 days away and the button reads RESTAM 10 DIAS.
            // Past due by 15 days or less shows PAGAMENTO DISPONÍVEL without a count.
            if (DhAtual > DhVenc.AddDays(15))
            {
                int Dias = (DhVenc.Date.AddMonths(1) - DhAtual.Date).Days;
                AvisoPagamento(Dias);
            }
            else if (DhAtual.Date > DhVenc.Date)
            {
                AvisoPagamento(null);
            }
            if (DhVenc.Date != BrinoNor.Conf.Config.OpçaoAcess.Venc.Date)
            {
                BrinoNor.Conf.Config.OpçaoAcess.Venc = DhVenc.Date;
                BrinoNor.Conf.Config.Criptrografar();
            }
            if (info.TokenWhatsApp != BrinoNor.Conf.Config.OpçaoAcess.TokenWhatsApp)
            {
                BrinoNor.Conf.Config.OpçaoAcess.TokenWhatsApp = info.TokenWhatsApp;
                BrinoNor.Conf.Config.Criptrografar();
            }

            Login.AjustarPastas(BtGuia3);

            // Backups run only when the configured database host is this PC: first the database,
            // then the XML files.
            if (BancoLocal.HostLocal(BrinoNor.Conf.Config.ConfigSistema.Host))
            {
                await Backup();
            }
            if (BancoLocal.HostLocal(BrinoNor.Conf.Config.ConfigSistema.Host))
            {
                await BackupXml();
            }
            // A newer version on the server starts the update, shown in label1 and progressBar1.
            if (info.VersaoRecente > Global.VersaoAtual)
            {
                BrinoNor.Conf.Config.VerificarAtualizaçaoSistema(label1, progressBar1, info.VersaoRecente, true);
            }
        }
        /// <summary>
        /// Two stages, guarded by fazendo_backup. Stage 1 runs once a day, tracked by UltimoBackup:
        /// the database is exported to .sql and compressed to .sql.gz; with encryption on, the
        /// result is encrypted into .bsbk in the backup folder and the plain files, kept in a temp
        /// folder, are deleted. Stage 2 uploads the pending file and forgets it on success. A
        /// failed export returns before UltimoBackup is set, so the next login tries again.
        /// </summary>
        private async Task Backup()
        {
            if (fazendo_backup) return;
            fazendo_backup = true;
            try
            {
                //Um backup gerado em outro dia e ainda não enviado é descartado.
                if (backupParaEnviar != null && backupParaEnviarDia != DateTime.Today)
                {
                    // A pending file from an earlier day is dropped: the plain .gz is deleted,
                    // while the encrypted .bsbk stays in the folder.
                    if (backupEnviarApagar) { try { File.Delete(backupParaEnviar); } catch { } }
                    backupParaEnviar = null;
                }

                if (BrinoNor.Conf.Config.ConfigSistema.UltimoBackup.Date != DateTime.Today.Date)
                {
                    //Etapa 1: gera o backup do dia (uma vez só por dia).
                    string pastaBackup = new string(BrinoNor.Conf.Config.OpçaoAcess.Cpf.Where(char.IsLetterOrDigit).ToArray());
                    // The folder name keeps only the letters and digits of the CPF, or is BrinoNor
                    // when none remain.
                    string DiretorioBackup = Path.Combine(@"C:\BrinoNor\Backup", pastaBackup.Length > 0 ? pastaBackup : "BrinoNor");
                    Directory.CreateDirectory(DiretorioBackup);
                    //Um arquivo por dia da semana (abreviado).
                    string diaSemana = $"{DateTime.Today:ddd}".TrimEnd('.');
                    //Com a criptografia ligada, o sql em claro é gerado numa 
                    //pasta temporária e apagado no fim.
                    bool cripto = CriptoBackup.Ativo;
                    // File names use the abbreviated weekday with its trailing dot cut, so the
                    // folder holds at most seven rotating daily files, each overwritten a week
                    // later.
                    string dirPlano = cripto ? Path.Combine(@"C:\BrinoNor\Temp", "backup_" + diaSemana + ".sql")
                        : Path.Combine(DiretorioBackup, diaSemana + ".sql");
                    Directory.CreateDirectory(Path.GetDirectoryName(dirPlano));
                    string dirGz = dirPlano + ".gz";
                    try
                    {
                        using (MySqlConnection con = new MySqlConnection(MySql.ender_mysql))
                        {
                            using (MySqlCommand cmd = new MySqlCommand())
                            {
                                cmd.Connection = con;
                                using (MySqlBackup mb = new MySqlBackup(cmd))
                                {
                                    try
                                    {
                                        con.Open();
                                        mb.ExportToFile(dirPlano);
                                    }
                                    catch (Exception ex)
                                    {
                                        ErroLog("Backup do banco: " + ex.Message);
                                        return;
                                    }
                                }
                            }
                        }
                        using (FileStream fIn = File.OpenRead(dirPlano))
                        using (FileStream fOut = File.Create(dirGz))
                        using (GZipStream gzip = new GZipStream(fOut, CompressionLevel.Optimal))
                        {
                            fIn.CopyTo(gzip);
                        }
                        if (cripto)
                        {
                            string dirBk = Path.Combine(DiretorioBackup, diaSemana + ".bsbk");
                            // Encrypted into a .parcial file first and then moved over the final
                            // name, so an older .bsbk is replaced only by a finished one.
                            CriptoBackup.Criptografar(dirGz, dirBk + ".parcial");
                            File.Move(dirBk + ".parcial", dirBk, true);
                            // Com a cópia cifrada pronta, os backups antigos em 
                            // claro da pasta são apagados.
                            foreach (string antigo in Directory.EnumerateFiles(DiretorioBackup, "*.sql")
                                .Concat(Directory.EnumerateFiles(DiretorioBackup, "*.sql.gz")).ToList())
                            {
                                try
                                {
                                    File.Delete(antigo);
                                }
                                catch { }
                            }
                            backupParaEnviar = dirBk;
                            backupEnviarApagar = false;
                        }
                        else
                        {
                            backupParaEnviar = dirGz;
                            backupEnviarApagar = true;
                        }
                        // The stamp lets a later call drop this pending upload once the day has
                        // changed.
                        backupParaEnviarDia = DateTime.Today;
                    }
                    finally
                    {
                        // With encryption on, the plain .sql and .gz in the temp folder are
                        // deleted whether or not the steps above finished.
                        if (cripto)
                        {
                            try { File.Delete(dirPlano); } catch { }
                            try { File.Delete(dirGz); } catch { }
                        }
                    }
                    //Dia marcado só quando o arquivo do dia está pronto.
                    BrinoNor.Conf.Config.ConfigSistema.UltimoBackup = DateTime.Today.Date;
                    ConfigSistema.SerealizarConfig();
                }


                //Etapa 2: envia o backup pronto.
                if (backupParaEnviar == null || !File.Exists(backupParaEnviar)) return;
                // The bar is shown at 0; the upload reports percent through BeginInvoke, clamped
                // to 0 to 100.
                progressBar1.Invoke(new MethodInvoker(() => { progressBar1.Value = 0; progressBar1.Visible = true; }));
                string erro = await ServidorCalteNia.EnviarBackup(BrinoNor.Conf.Config.OpçaoAcess.Cpf,
                    BrinoNor.Conf.Config.OpçaoAcess.Senha, backupParaEnviar,
                    (pct) => progressBar1.BeginInvoke(new MethodInvoker(() => { progressBar1.Value = Math.Clamp(pct, 0, 100); })));
                progressBar1.Invoke(new MethodInvoker(() => { progressBar1.Value = 0; progressBar1.Visible = false; }));
                // An empty error means the file was uploaded: a plain .gz is deleted and the
                // pending path cleared. A null error or other text is only logged, and the file
                // stays pending for the next login on the same day.
                if (erro == "")
                {
                    if (backupEnviarApagar) { try { File.Delete(backupParaEnviar); } catch { } }
                    backupParaEnviar = null;
                }
                else
                {
                    ErroLog(erro == null ? "Backup: o servidor ainda não tem o BackupBancoBrinoNor.php (o backup ficou só no PC)" : "Backup: não foi enviado: " + erro);
                }
            }
            catch (Exception ex)
            {
                ErroLog("Backup: " + ex.Message);
            }
            finally
            {
                fazendo_backup = false;
            }
        }
        #endregion
        #region Confirmar Fim do Programa
        /// <summary>
        /// The chat is saved first. SegurarFechamento may cancel the close and hide the window in
        /// the tray; otherwise an active message run asks for confirmation and a running backup
        /// blocks the close.
        /// </summary>
        private void Principal_FormClosing(object sender, FormClosingEventArgs e)
        {
            WhatsApp.ChatWhatsApp.SalvarTudo();
            if (SegurarFechamento(e))
            {
                return;
            }
            if (EnviandoMsg)
            {
                if (MessageBox.Show("O sistema ainda esta enviando mensagens por WhatsApp, tem certeza que deseja fechar?", "Envio de mensagens por WhatsApp...", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
            if (fazendo_backup)
            {
                Global.Aviso("Não feche o sistema enquanto estiver fazendo backup.");
                e.Cancel = true;
            }
        }
        #endregion
        #region Avisar de boletos/nfe pra enviar
        /// <summary>
        /// Moves itself to the UI thread. null shows PAGAMENTO DISPONÍVEL in yellow; a day count
        /// shows a red countdown with a second line asking the user to click: 0 or less gives
        /// ÚLTIMO DIA DE ACESSO, 1 gives RESTA 1 DIA and 5 gives RESTAM 5 DIAS. The button is sized
        /// to its text, its image and 30 px at 96 DPI, scaled, and then the bar is laid out again.
        /// </summary>
        private void AvisoPagamento(int? dias)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => AvisoPagamento(dias)));
                return;
            }
            string Avio = dias switch
            {
                null => "PAGAMENTO DISPONÍVEL",
                <= 0 => "ÚLTIMO DIA DE ACESSO",
                1 => "RESTA 1 DIA",
                _ => $"RESTAM {dias} DIAS",
            };

            BtPagarConta.Text = Avio + (dias == null ? "" : "\nclique aqui para pagar");
            BtPagarConta.ForeColor = dias == null ? Tela.ValorAmarelo : Color.FromArgb(255, 95, 95);
            BtPagarConta.TextAlign = ContentAlignment.MiddleLeft;
            BtPagarConta.TextImageRelation = TextImageRelation.ImageBeforeText;
            Size tamTexto = TextRenderer.MeasureText(BtPagarConta.Text, BtPagarConta.Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPrefix);
            BtPagarConta.Width = tamTexto.Width + (BtPagarConta.Image?.Width ?? 0)
                    + (int)Math.Round(30 * (BtPagarConta.DeviceDpi / 96.0));
            BtPagarConta.Visible = true;
            AjustarBarra();
        }

        /// <summary>
        /// A completed payment in the Pix dialog hides both due-date notices; a later login check
        /// can show them again.
        /// </summary>
        private void BtPagarConta_Click(object sender, EventArgs e)
        {
            PagamentoPix x = new PagamentoPix();
            x.ShowDialog();
            if (x.PagamentoConcluido)
            {
                BtPagarConta.Visible = false;
                LbDiasRestantes.Visible = false;
            }
        }
        #endregion
        #region Guias do programa
        private void BtGuia1_Click(object sender, EventArgs e)
        {
            AbrirGuia(PanelGuia1, BtGuia1);
        }
        private void BtGuia2_Click(object sender, EventArgs e)
        {
            AbrirGuia(PanelGuia2, BtGuia2);
        }
        private void BtGuia3_Click(object sender, EventArgs e)
        {
            AbrirGuia(PanelGuia3, BtGuia3);
        }
        /// <summary>
        /// Checks in order: WhatsApp access released, this PC is the server, the feature is on, and
        /// an API key is set. Only a failure of the first check starts a background re-check and
        /// shows an explanation; the others return silently.
        /// </summary>
        private void BtGuia4_Click(object sender, EventArgs e)
        {
            if (!WhatsApp.AcessoWhatsApp.Liberado)
            {
                //Confere de novo com o servidor, sem esperar.
                _ = Task.Run(() => WhatsApp.AcessoWhatsApp.Conferir(false));
                MessageBox.Show("O WhatsApp do BrinoNor não está liberado para este programa (ou não foi possível confirmar agora com o servidor da CalteNia).\n\n" +
                    "Se você contratou o serviço, confira a internet e tente de novo em alguns minutos; senão, fale com a CalteNia.\n\n" +
                    $"Código deste programa: {WhatsApp.AcessoWhatsApp.CodigoDoPrograma}  (computador {Environment.MachineName})",
                    "WhatsApp BrinoNor", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (!Conf.Config.ConfigSistema.PcServidor)
            {
                return;
            }
            if (!Conf.ConfigGerais.ConfigGeral.Config_CompraVenda.WhatsAppBrinoNor)
            {
                return;
            }
            if (Conf.Config.ConfigWhatsApp.ApiKey.Length == 0 && Conf.Config.ConfigWhatsApp.ApiKeyCompra.Length == 0)
            {
                return;
            }
            // The chat is embedded in PanelGuia4 before the panel is shown.
            WhatsApp.ChatWhatsApp.Embutir(PanelGuia4);
            AbrirGuia(PanelGuia4, BtGuia4);
        }
        #endregion
        #endregion
        #region Bandeja
        private NotifyIcon bandeja;
        private bool fecharDeVerdade;
        private EventWaitHandle sinalMostrar;
        private System.Windows.Forms.Timer timerAcordado;
        /// <summary>
        /// Name of a system-wide event that another instance of the program sets to bring this
        /// window back.
        /// </summary>
        internal const string NomeSinalMostrar = "BrinoNor.MostrarJanela";
        private ToolStripMenuItem itemFechar;
        /// <summary>
        /// Flags for SetThreadExecutionState: the two together keep the system from sleeping until
        /// the state is reset with ES_CONTINUOUS alone, which happens on close.
        /// </summary>
        private const uint ES_CONTINUOUS = 0x80000000;
        private const uint ES_SYSTEM_REQUIRED = 0x00000001;

        [DllImport("kernel32.dll", EntryPoint = "SetThreadExecutionState")]
        private static extern uint SetThreadExecutionState(uint esFlags);

        /// <summary>
        /// Can be raised from other threads, so the work is posted with BeginInvoke and IsDisposed
        /// is checked again when it runs. Released access prepares the chat; revoked access shuts
        /// the chat down and switches to tab 1 if the WhatsApp tab was showing.
        /// </summary>
        private void AoMudarAcessoWhatsApp(bool liberado)
        {
            try
            {
                if (IsDisposed || !IsHandleCreated)
                {
                    return;
                }
                BeginInvoke(new Action(() =>
                {
                    if (IsDisposed)
                    {
                        return;
                    }
                    if (liberado)
                    {
                        WhatsApp.ChatWhatsApp.Preparar(PanelGuia4);
                        return;
                    }
                    WhatsApp.ChatWhatsApp.Desligar();
                    if (PanelGuia4.Visible)
                    {
                        AbrirGuia(PanelGuia1, BtGuia1);
                    }
                }));
            }
            catch { }
        }
        /// <summary>
        /// When WhatsApp is refused, removes the keep-running setup unless the app sync still asks
        /// to stay open; runs on a pool thread with errors ignored.
        /// </summary>
        private void AoNegarAcessoWhatsApp()
        {
            _ = Task.Run(() =>
            {
                try
                {
                    if (ManterLigado.Instalado && !Sincronizacao.SincronizadorApp.Estado.ManterAberto)
                    {
                        ManterLigado.Remover();
                    }
                }
                catch { }
            });
        }

        /// <summary>
        /// True while something needs the program running: the WhatsApp robot or the app link kept
        /// open.
        /// </summary>
        static bool DeveFicarAberto => WhatsApp.ChatWhatsApp.RoboAtivo || AppSempreAberto;

        /// <summary>
        /// AppLigado is compared with false, so an unknown (null) state counts as on.
        /// </summary>
        static bool AppSempreAberto =>
            Sincronizacao.SincronizadorApp.Estado.ManterAberto && ManterLigado.Instalado
            && Sincronizacao.ServidorApp.AppLigado != false;

        /// <summary>
        /// Tray tooltip chosen from the robot and app states; refreshed each time the window goes
        /// to the tray.
        /// </summary>
        static string TextoBandeja() => WhatsApp.ChatWhatsApp.RoboAtivo
            ? (AppSempreAberto ? "BrinoNor — robô do WhatsApp e aplicativo ligados" : "BrinoNor — robô do WhatsApp ligado")
            : "BrinoNor — aberto para o aplicativo";

        static string TextoFechar() => WhatsApp.ChatWhatsApp.RoboAtivo
            ? (AppSempreAberto ? "Fechar o BrinoNor (o robô e o aplicativo param)" : "Fechar o BrinoNor (o robô do WhatsApp para)")
            : "Fechar o BrinoNor (o aplicativo para de trocar dados)";

        static string AvisoDeFechar() => WhatsApp.ChatWhatsApp.RoboAtivo
            ? (AppSempreAberto
                ? "Fechar o BrinoNor desliga o robô do WhatsApp (ninguém responde os clientes) e o aplicativo deixa de trocar dados e de executar tarefas."
                : "Fechar o BrinoNor desliga o robô do WhatsApp: ninguém vai responder os clientes.")
            : (AppSempreAberto
                ? "Fechar o BrinoNor faz o aplicativo parar de trocar dados e de executar tarefas."
                : "Fechar o BrinoNor desliga o robô do WhatsApp: ninguém vai responder os clientes.");

        /// <summary>
        /// Called from the constructor. Builds the tray icon, hidden until IrParaBandeja, with a
        /// menu to reopen the window or close the program for real. It also starts a thread that
        /// waits for show requests from other instances, and hooks the startup, keep-awake and
        /// cleanup handlers.
        /// </summary>
        void InstalarBandeja()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Abrir o BrinoNor", null, (s, e) => MostrarDaBandeja());
            menu.Items.Add(new ToolStripSeparator());
            itemFechar = new ToolStripMenuItem(TextoFechar(), null, (s, e) => FecharDeVerdade());
            menu.Items.Add(itemFechar);

            bandeja = new NotifyIcon
            {
                Text = TextoBandeja(),
                ContextMenuStrip = menu,
                Visible = false,
            };
            bandeja.DoubleClick += (s, e) => MostrarDaBandeja();
            //O ícone da bandeja é o da janela.
            HandleCreated += (s, e) =>
            {
                try { bandeja.Icon = Icon ?? SystemIcons.Application; } catch { bandeja.Icon = SystemIcons.Application; }
            };

            //Outra instância do programa pede para mostrar esta janela.
            try
            {
                // The event is AutoReset, so each Set wakes this wait once. The thread is a
                // background thread, so it does not keep the process alive, and it ends when the
                // handle is disposed on close or the form is disposed.
                sinalMostrar = new EventWaitHandle(false, EventResetMode.AutoReset, NomeSinalMostrar);
                new Thread(() =>
                {
                    while (true)
                    {
                        try
                        {
                            sinalMostrar.WaitOne();
                            if (IsDisposed)
                            {
                                break;
                            }
                            BeginInvoke(new Action(MostrarDaBandeja));
                        }
                        catch
                        {
                            //O identificador de espera foi fechado ao sair
                            //do programa.
                            break;
                        }
                    }
                })
                {
                    IsBackground = true,
                    Name = "BrinoNor.Sinal"
                }.Start();
            }
            catch { }

            //Aberto só para ficar trabalhando: começa na bandeja, sem
            //confundir com o programa parado.
            Shown += (s, e) =>
            {
                // In robot mode the window starts in the tray, without a balloon, when this is the
                // server PC with WhatsApp released or when the app must stay open; outside robot
                // mode it stays visible.
                ManterLigado.LimparParada();
                if (!Program.ModoRobo)
                {
                    return;
                }
                if (!BrinoNor.Conf.Config.ConfigSistema.PcServidor || !WhatsApp.AcessoWhatsApp.Liberado)
                {
                    if (!AppSempreAberto) return;
                }
                BeginInvoke(new Action(() => IrParaBandeja(false)));
            };

            //A cada minuto, enquanto algo roda aqui, lembra o Windows de não
            //botar a máquina para dormir.
            timerAcordado = new System.Windows.Forms.Timer { Interval = 60 * 1000, Enabled = true };
            // && binds before ||: the system is kept awake when this is the server PC with the
            // robot active, or when the app must stay open.
            timerAcordado.Tick += (s, e) =>
            {
                try { if (BrinoNor.Conf.Config.ConfigSistema.PcServidor && WhatsApp.ChatWhatsApp.RoboAtivo || AppSempreAberto) SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED); } catch { }
            };

            FormClosed += (s, e) =>
            {
                // Resets the keep-awake request, then hides and frees the tray icon and the show
                // event.
                try { SetThreadExecutionState(ES_CONTINUOUS); } catch { }
                try
                {
                    if (bandeja != null)
                    {
                        bandeja.Visible = false;
                        bandeja.Dispose();
                    }
                }
                catch { }
                try { sinalMostrar?.Dispose(); } catch { }
            };
        }

        /// <summary>
        /// O X só recolhe o programa na bandeja quando o robô do WhatsApp ou
        /// o aplicativo precisam dele aberto.
        /// </summary>
        bool SegurarFechamento(FormClosingEventArgs e)
        {
            // Lets the close through when closing for real, when the reason is not UserClosing
            // (such as Windows shutting down), or when nothing needs to stay open; otherwise the
            // close is turned into hiding.
            if (fecharDeVerdade || e.CloseReason != CloseReason.UserClosing || !DeveFicarAberto)
            {
                return false;
            }
            e.Cancel = true;
            IrParaBandeja(true);
            return true;
        }

        /// <summary>
        /// Texts are refreshed each time because the robot and app states change. avisar is false
        /// at startup, so only closing with the X shows the balloon.
        /// </summary>
        void IrParaBandeja(bool avisar)
        {
            if (bandeja == null) return;
            bandeja.Text = TextoBandeja();
            if (itemFechar != null) itemFechar.Text = TextoFechar();
            bandeja.Visible = true;
            Hide();
            if (avisar)
            {
                string oQueFica = WhatsApp.ChatWhatsApp.RoboAtivo
                    ? (AppSempreAberto ? "O robô do WhatsApp continua respondendo os clientes e o aplicativo continua trocando dados." : "O robô do WhatsApp continua respondendo os clientes.")
                    : (AppSempreAberto ? "O aplicativo continua trocando dados e executando as tarefas que pedir." : "O robô do WhatsApp continua respondendo os clientes.");
                bandeja.ShowBalloonTip(6000, "O BrinoNor continua ligado",
                    oQueFica + " Para abrir, clique duas vezes no ícone aqui perto do relógio.",
                    ToolTipIcon.Info);
            }
        }

        /// <summary>
        /// Restores a minimized window, brings it to the front and hides the tray icon.
        /// </summary>
        void MostrarDaBandeja()
        {
            if (IsDisposed) return;
            Show();
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }
            Activate();
            if (bandeja != null) bandeja.Visible = false;
        }

        /// <summary>
        /// Fechar de verdade pelo menu da bandeja: pede a senha do robô, se
        /// houver, ou uma confirmação.
        /// </summary>
        void FecharDeVerdade()
        {
            // The robot password is read from the Vendas file; when none is set, a Yes/No
            // confirmation with No as the default is asked instead.
            bool temSenha;
            Func<string, bool> conferirSenha;
            (temSenha, conferirSenha) = WhatsApp.RodadaGestor.SenhaRoboDoArquivo("Vendas");

            if (temSenha)
            {
                // A null answer means the password box was cancelled, and nothing closes.
                string senha = WhatsApp.CaixaSenha.Pedir(null, "Fechar o BrinoNor", AvisoDeFechar() + "\nDigite a senha do robô:");
                if (senha == null) return;
                if (!conferirSenha(senha))
                {
                    MessageBox.Show("Senha errada. O BrinoNor continua aberto.", "BrinoNor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            else if (MessageBox.Show(AvisoDeFechar() + "\n\nFechar mesmo assim?", "BrinoNor",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            // MarcarParada comes before Close, and fecharDeVerdade lets SegurarFechamento pass. If
            // another FormClosing check cancels, such as a running backup or a No about sending
            // messages, the form is not disposed, so both are undone and the program stays in the
            // tray.
            ManterLigado.MarcarParada();
            fecharDeVerdade = true;
            Close();
            if (!IsDisposed)
            {
                // Não fechou: segue na bandeja.
                fecharDeVerdade = false;
                ManterLigado.DesmarcarParada();
            }
        }
        #endregion
    }
}
