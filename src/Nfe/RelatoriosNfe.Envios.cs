/*
 * Sends NF-e documents from the report grid by e-mail or WhatsApp, merges their DANF PDFs into one
 * file, and looks up SEFAZ rejection codes, all from context-menu handlers. Each action reads the
 * selected rows' ChaveNfe and looks up the XML path, number and client data in NfeRelatorios.
 * WhatsApp and merge work runs inside Task.Run and reports back to the grid and labels through
 * NaTela. Per-row progress goes into the "StatusEnvio" cell: rows are set to a timer icon before
 * the background work starts, and MarcarEnvio later swaps in a result icon, matched by the row's
 * GuidAtual. The batch actions set the shared Ocupado flag and clear it in a finally block, so a
 * second batch cannot start while one is running.
 */
using ACBrLib.NFe;
using BrinoNor.Func;
using BrinoNor.Impressao;
using BrinoNor.Properties;
using Newtonsoft.Json;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
namespace BrinoNor.Nfe
{
    public partial class RelatoriosNfe : Form, ITelaResponsiva
    {
        private void ConsultaErroToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!TemSelecao(true))
            {
                return;
            }
            // The Status cell may hold a code followed by text, for example "539 - Rejeicao...";
            // splitting on '-' and trimming leaves "539", which must then pass Global.E_numero.
            string txt = Celula(dataGridView1.SelectedRows[0], "Status");
            if (txt.Contains('-'))
            { txt = txt.Split('-')[0].Trim(); }
            if (!Global.E_numero(txt))
            {
                Global.Aviso("Esta nota não tem código de erro da SEFAZ."); return;
            }
            // Opens a web search for the numeric rejection code in the browser.
            Global.OpenBrowser($"https://www.google.com.br/search?q=rejei%C3%A7%C3%A3o+{txt}");

        }

        private void EnviarEmailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EnviarEmails(false);
        }
        private void EnviarMeuEmailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EnviarEmails(true);
        }
        /// <summary>
        /// Handles each selected row on its own, so a missing database row or XML file skips only
        /// that note. An exception is shown in a message box and the loop goes on to the next row.
        /// </summary>
        private void EnviarEmails(bool paraMim)
        {
            if (!TemSelecao(false))
            {
                return;
            }
            foreach (DataGridViewRow item in Selecionadas())
            {
                string IdUsuario = Celula(item, "IdUsuario");
                // The key goes through Tela.Sql before it is put inside the quoted SQL literal.
                string chaveNfe = Tela.Sql(Celula(item, "ChaveNfe"));

                DataTable dt = MySql.ReadMySql($"select nNfe,CaminhoXml from NfeRelatorios where ChaveNfe = '{chaveNfe}'");
                if (dt.Rows.Count == 0)
                { continue; }
                string xml = CaminhoXml(dt.Rows[0]);
                if (!File.Exists(xml))
                {
                    AvisoXmlNaoEncontrado(dt.Rows[0]["nNfe"]);
                    continue;
                }
                // Builds a new ACBrNFe per note from an ini file named after the row's IdUsuario,
                // so notes from different users in one selection use their own configuration.
                ACBrNFe ACBrNFe = new ACBrNFe(Path.Combine(Global.DiretorioConfigInterno, "ACBrLib" + IdUsuario + ".ini"));
                try
                {
                    ACBrNFe.ConfigLer();
                    ACBrNFe.Config.DANFe.MostraStatus = false;
                    // Clears the list before loading, so ObterNFe(0) returns the XML just loaded
                    // and not a leftover one.
                    ACBrNFe.LimparLista();
                    ACBrNFe.CarregarXML(xml);
                    NotaFiscal First = ACBrNFe.ObterNFe(0);
                    if (paraMim)
                    {
                        EmissaoNfe.EnviarMeuEmail(First, xml, ACBrNFe);
                    }
                    else
                    {
                        EmissaoNfe.EnviarEmail(First, xml, ACBrNFe);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Erro ao enviar o email", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                finally { ACBrNFe.Dispose(); }
            }
        }
        private void DanfWatsAppToolStripMenuItem_ClickAsync(object sender, EventArgs e)
        {
            if (!TemSelecao(false))
            {
                return;
            }
            ToolStripMenuItem menu = sender as ToolStripMenuItem;
            if (menu == null || menu.Text == null)
            { return; }
            // The menu caption picks the target: a caption containing "CLIENTE" sends to each
            // note's client phone; any other caption asks for one contact, and cancelling (an
            // empty Cel) aborts the whole action.
            bool EnviarCliente = menu.Text.Contains("CLIENTE");
            string MeuWhatsApp = "";
            if (!EnviarCliente)
            {
                LocalizarFunc locFunc = new LocalizarFunc();
                Sombra.ShowDialogComSombra(locFunc, this);
                if (locFunc.Cel.Length == 0)
                {
                    return;
                }
                MeuWhatsApp = locFunc.Cel;
            }

            List<ViewEnvioDanf> ListDanf = new List<ViewEnvioDanf>();
            foreach (DataGridViewRow item in Selecionadas())
            {
                item.Cells["StatusEnvio"].Value = Resources.Timer24x241;
                // Guid.Parse throws if a selected row's GuidAtual is not a valid Guid. That
                // happens here, before any send starts and before the loop reaches later rows.
                ListDanf.Add(new ViewEnvioDanf { IdUsuario = Celula(item, "IdUsuario"), ChaveNf = Celula(item, "ChaveNfe"), GuidAtual = Guid.Parse(Celula(item, "GuidAtual")) });
            }

            // Runs in the background without being awaited, so the handler returns at once and
            // results show up only through the StatusEnvio icons.
            Task.Run(async () =>
            {
                using SemaphoreSlim semaforo = new SemaphoreSlim(5);
                // The semaphore lets at most 5 EnviarDanf calls run at once. It is disposed only
                // after WhenAll has seen every task finish, so no Release ever runs against a
                // disposed semaphore.
                await Task.WhenAll(ListDanf.Select(async danf =>
                {
                    await semaforo.WaitAsync();
                    try
                    {
                        await EnviarDanf(danf, EnviarCliente, MeuWhatsApp);
                    }
                    catch
                    {
                        // Any exception from a single send is swallowed here and shown only as the
                        // warning icon on that row.
                        MarcarEnvio(danf.GuidAtual, Resources.Aviso24x24);
                    }
                    finally
                    {
                        semaforo.Release();
                    }
                }));
            });
        }
        /// <summary>Marca o ícone de envio da linha que corresponde a este Guid. A linha pode ter sumido ou "correr" durante o envio, por isso procura de novo.</summary>
        void MarcarEnvio(Guid guid, Image imagem)
        {
            NaTela(() =>
            {
                // Looks the row up again by Guid on each call, not by index, because the grid can
                // be re-sorted or reloaded while sends are in flight. If no row matches, nothing
                // is changed.
                DataGridViewRow? linha = dataGridView1.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => Guid.TryParse(Celula(r, "GuidAtual"), out Guid g) && g == guid);
                if (linha is not null)
                {
                    linha.Cells["StatusEnvio"].Value = imagem;
                }
            });
        }
        /// <summary>
        /// Sends one DANF as a PDF over WhatsApp and ends by setting the row icon to done or
        /// warning. A note with no matching database row gets the warning icon, and a note whose
        /// XML file is missing gets ImageVazia24x24 plus a message.
        /// </summary>
        private async Task EnviarDanf(ViewEnvioDanf Danf, bool EnviarCliente, string MeuWhatsApp)
        {
            DataTable dt = MySql.ReadMySql($"select nNfe,CaminhoXml,Cel,Apelido from NfeRelatorios join clientes on NfeRelatorios.IdCliente = clientes.codigo where ChaveNfe = '{Tela.Sql(Danf.ChaveNf)}'");
            if (dt.Rows.Count == 0)
            {
                MarcarEnvio(Danf.GuidAtual, Resources.Aviso24x24); return;
            }
            DataRow row = dt.Rows[0];
            string xml = CaminhoXml(row);
            string Apelido = row["Apelido"]?.ToString() ?? "";
            string Cel = row["Cel"]?.ToString() ?? "";
            string Nmr = row["nNfe"]?.ToString() ?? "";

            if (!File.Exists(xml))
            {
                NaTela(() => Global.Aviso($"Não foi encontrado o caminho da NFe numero {Nmr}."));
                MarcarEnvio(Danf.GuidAtual, Resources.ImageVazia24x24);
                return;
            }

            const string pasta = @"C:\BrinoNor\WhatsApp\Nfe\Danf";
            Directory.CreateDirectory(pasta);
            // Replaces every character that is not allowed in a file name with '-', so the client
            // name "Loja A/B" becomes "Loja A-B" in the PDF name.
            string apelidoSeguro = string.Concat(Apelido.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '-' : c));
            // The name holds only client and number, so sending the same note again overwrites the
            // earlier PDF.
            string caminhoPdf = Path.Combine(pasta, $"Danf - {apelidoSeguro} - {Nmr}.pdf");
            GerarPdfDanf.GerarPdf(xml, caminhoPdf);

            int hora = DateTime.Now.Hour;
            // Greeting by local hour: 0-11 gives "Bom dia,", 12-17 gives "Boa tarde,", and 18-23
            // gives "Boa noite,". For example, hour 18 fails the first test and matches hora >=
            // 18.
            string saud = hora >= 12 && hora < 18 ? "Boa tarde," : hora >= 18 ? "Boa noite," : "Bom dia,";

            string Aviso = saud + " segue a nota fiscal numero " + Nmr + ".";
            if (!EnviarCliente)
            {
                // When sending to the user's own number, the chosen contact replaces the client
                // phone and the caption becomes just the client name.
                Cel = MeuWhatsApp;
                Aviso = "Danf - " + Apelido;
            }
            bool enviado = await WatsApp.SendPdfMensage(Aviso, Cel, caminhoPdf, true);
            MarcarEnvio(Danf.GuidAtual, enviado ? Resources.DoneGreen24x24 : Resources.Aviso24x24);
        }

        private void ENVIARNOTASPRACONToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dataGridView1.Rows.Count == 0)
            { return; }

            // Uses every row in the grid, not only the selected ones. The empty-grid return above
            // keeps the IN list from being empty.
            string Notas = string.Join(",", dataGridView1.Rows.Cast<DataGridViewRow>().Select(r => "'" + Tela.Sql(Celula(r, "ChaveNfe")) + "'"));
            DataTable dt = MySql.ReadMySql($"select CaminhoXml,nNfe from NfeRelatorios where ChaveNfe in({Notas})");
            // Drops rows whose XML file no longer exists on disk, so only readable files reach the
            // zip.
            List<string> ListCaminhoXml = dt.Rows.Cast<DataRow>().Select(CaminhoXml).Where(File.Exists).ToList();
            if (ListCaminhoXml.Count == 0)
            { MessageBox.Show("Nenhum caminho de XML encontrado.", "CalteNia avisa..", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

            LocalizarFunc locFunc = new LocalizarFunc();
            Sombra.ShowDialogComSombra(locFunc, this);
            if (locFunc.Cel.Length == 0)
            {
                return;
            }
            string Cel = locFunc.Cel;
            MostrarCarregando(true, "ENVIANDO XML...");
            Task.Run(async () =>
            {

                try
                {
                    // One folder per day, deleted and recreated, so the zip holds only this run's
                    // files; a second run on the same day replaces the first one's folder.
                    string pasta = $@"C:\BrinoNor\XmlVendas\{DateTime.Now:dd-MM-yyyy}";
                    if (Directory.Exists(pasta))
                    {
                        Directory.Delete(pasta, true);
                    }
                    Directory.CreateDirectory(pasta);
                    string destino = Path.Combine(pasta, "Arquivo.zip");
                    using (ZipArchive zip = ZipFile.Open(destino, ZipArchiveMode.Create))
                    {
                        foreach (string item in ListCaminhoXml)
                        {
                            FileInfo arq = new FileInfo(item);
                            zip.CreateEntryFromFile(arq.FullName, arq.Name);
                        }
                    }

                    // Checks the zip after it is closed, so a missing or empty archive is reported
                    // before any send is attempted.
                    if (!File.Exists(destino) || (new FileInfo(destino)).Length == 0)
                    {
                        NaTela(() => Global.Aviso("Não foi possível gerar o arquivo .zip."));
                        return;
                    }


                    // The count message appears only when the send returns true; a false result
                    // shows nothing here.
                    if (await WatsApp.SendZipMensage("", Cel, destino, true, 5, false))
                    {
                        NaTela(() => Global.Aviso($"{ListCaminhoXml.Count} XML enviados."));
                    }
                }
                catch (Exception ex)
                {
                    NaTela(() => MessageBox.Show(ex.Message, "Erro ao enviar os XML", MessageBoxButtons.OK, MessageBoxIcon.Warning));
                }
                finally
                {
                    // Hides the loading panel in finally, so it also goes away after the early
                    // return for a bad zip and after an exception.
                    NaTela(() => MostrarCarregando(false, "CARREGANDO..."));
                }
            });

        }

        List<(string chave, Guid guid)> NotasSelecionadas()
        {
            // A GuidAtual that does not parse becomes Guid.Empty, so the list still has one entry
            // per selected row in selection order.
            return Selecionadas().Select(r => (Celula(r, "ChaveNfe"), Guid.TryParse(Celula(r, "GuidAtual"), out Guid g) ? g : Guid.Empty)).ToList();
        }

        /// <summary>Tira as letras que não podem aparecer num nome de arquivo (a barra, dois pontos, etc.).</summary>
        static string NomeArquivo(string texto)
        {
            // Same replacement as in EnviarDanf, plus Trim, so leading or trailing spaces in the
            // client name do not reach the file name.
            return string.Concat(texto.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '-' : c)).Trim();
        }
        /// <summary>Lê, do banco, o número / a pasta do XML / telefone / nome de cada nota, e monta a DANF de cada uma na pasta do lote. As notas sem XML entram em "falharam".</summary>
        (List<DanfGerada> geradas, List<string> falharam) GerarDanfs(List<(string chave, Guid guid)> notas, string pasta)
        {
            List<DanfGerada> geradas = new List<DanfGerada>();
            List<string> falharam = new List<string>();
            // Fetches all notes in a single query and indexes the rows by ChaveNfe. If the same
            // key comes back twice, the later row wins.
            string lista = string.Join(",", notas.Select(n => "'" + Tela.Sql(n.chave) + "'"));
            DataTable dt = MySql.ReadMySql($"select ChaveNfe,nNfe,CaminhoXml,Cel,Apelido from NfeRelatorios join clientes on NfeRelatorios.IdCliente = clientes.codigo where ChaveNfe in({lista})");
            Dictionary<string, DataRow> info = new Dictionary<string, DataRow>();
            foreach (DataRow row in dt.Rows)
            {
                info[row["ChaveNfe"]?.ToString() ?? ""] = row;
            }
            int feitas = 0;
            foreach (var nota in notas)
            {
                feitas++;
                // Copies the counter into a local because the lambda may run after the loop has
                // moved on, and capturing feitas would show a later number.
                int atual = feitas;
                NaTela(() => LbCarregando.Text = $"GERANDO DANF {atual} DE {notas.Count}...");
                // A key with no database row is only marked on the grid. It is not added to
                // falharam, so it does not appear in the caller's warning text.
                if (!info.TryGetValue(nota.chave, out DataRow? row))
                {
                    MarcarEnvio(nota.guid, Resources.Aviso24x24);
                    continue;
                }
                string nNfe = row["nNfe"]?.ToString() ?? "";
                string xml = CaminhoXml(row);
                if (!File.Exists(xml))
                {
                    falharam.Add(nNfe);
                    MarcarEnvio(nota.guid, Resources.Aviso24x24);
                    continue;
                }
                string apelido = row["Apelido"]?.ToString() ?? "";
                // Produces names such as "Danf 3423 - Loja A-B.pdf" inside the batch folder.
                string destino = Path.Combine(pasta, $"Danf {nNfe} - {NomeArquivo(apelido)}.pdf");
                try
                {
                    GerarPdfDanf.GerarPdf(xml, destino);
                }
                catch
                {
                    falharam.Add(nNfe);
                    MarcarEnvio(nota.guid, Resources.Aviso24x24);
                    continue;
                }
                // A generator that returns without throwing but writes no file is still treated as
                // a failure.
                if (!File.Exists(destino))
                {
                    falharam.Add(nNfe);
                    MarcarEnvio(nota.guid, Resources.Aviso24x24);
                    continue;
                }
                geradas.Add(new DanfGerada { NNfe = nNfe, Cliente = apelido, Cel = row["Cel"]?.ToString() ?? "", Pdf = destino, Guid = nota.guid });
            }
            return (geradas, falharam);
        }

        /// <summary>Cola as DANFs, nessa ordem, num pdf só: os pdfs ficam inteiros, um depois do outro.</summary>
        static void JuntarPdfs(IEnumerable<string> pdfs, string destino)
        {
            using PdfDocument junto = new PdfDocument();
            // Each source is opened in Import mode, which PdfSharp needs for its pages to be added
            // to another document. Each source is disposed as soon as its pages are copied, and
            // pages keep the order of the input.
            foreach (string arq in pdfs)
            {
                using PdfDocument doc = PdfReader.Open(arq, PdfDocumentOpenMode.Import);
                foreach (PdfPage pagina in doc.Pages)
                {
                    junto.AddPage(pagina);
                }
            }
            junto.Save(destino);
        }

        static void ZiparArquivos(IEnumerable<string> arquivos, string destino)
        {
            // ZipArchiveMode.Create opens the file with CreateNew, so an existing zip of the same
            // name would make the open fail; deleting it first lets a rerun rebuild it.
            if (File.Exists(destino))
            {
                File.Delete(destino);
            }
            using ZipArchive zip = ZipFile.Open(destino, ZipArchiveMode.Create);
            foreach (string arq in arquivos)
            {
                // Entries use only the file name, with no folders, so the zip is flat.
                zip.CreateEntryFromFile(arq, Path.GetFileName(arq));
            }
        }

        /// <summary>Uma pasta nova pra este lote dentro da pasta das DANFs (cada lote fica separado pra não misturar com gerações antigas).</summary>
        static string PastaLote()
        {
            // The folder name is precise to the second, so two batches started in the same second
            // share one folder.
            string raiz = Path.Combine(@"C:\BrinoNor\WhatsApp\Nfe\Danf", "Lote " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
            Directory.CreateDirectory(raiz);
            return raiz;
        }

        /// <summary>"3423", "3423 e 3422", "3423, 3421 e 3420"...</summary>
        static string ListaNumeros(List<DanfGerada> danfs)
        {
            // Joins with ", " and puts " e " before the last number; three numbers give "3423,
            // 3421 e 3420". It needs at least one element, which holds here because groups are
            // built from non-empty lists.
            List<string> numeros = danfs.Select(d => d.NNfe).ToList();
            if (numeros.Count == 1)
            {
                return numeros[0];
            }
            return string.Join(", ", numeros.Take(numeros.Count - 1)) + " e " + numeros[numeros.Count - 1];
        }

        /// <summary>
        /// Manda as DANFs de todas as notas marcadas por WhatsApp:
        /// se zip → um .zip com as DANFs, senão um pdf só; se paraCliente → manda pro cliente de cada nota (um envio por cliente, com o celular do cadastro); senão (o Meu WhatsApp) → tudo num pacote só, pro contato escolhido na hora.
        /// </summary>
        void EnviarLote(bool zip, bool paraCliente)
        {
            // The Ocupado check stops a second batch, or a merge, from starting while one is still
            // running.
            if (!TemSelecao(false) || Ocupado)
            {
                return;
            }
            string meuCel = "";
            if (!paraCliente)
            {
                LocalizarFunc locFunc = new LocalizarFunc();
                Sombra.ShowDialogComSombra(locFunc, this);
                if (locFunc.Cel.Length == 0)
                {
                    return;
                }
                meuCel = locFunc.Cel;
            }
            List<(string chave, Guid guid)> notas = NotasSelecionadas();
            // Marks every selected row as pending before the background work begins, so the user
            // sees the whole batch at once.
            foreach (DataGridViewRow item in Selecionadas())
            {
                item.Cells["StatusEnvio"].Value = Resources.Timer24x241;
            }
            Ocupado = true;
            MostrarCarregando(true, "GERANDO DANF...");
            Task.Run(async () =>
            {
                List<string> avisos = new List<string>();
                int enviados = 0;
                try
                {
                    string pasta = PastaLote();
                    var (geradas, falharam) = GerarDanfs(notas, pasta);
                    // Notes whose XML is missing or whose PDF failed are listed by number in the
                    // final warning, even when the rest of the batch is sent.
                    if (falharam.Count > 0)
                    {
                        avisos.Add("Sem XML / não foi possível gerar a DANF: " + string.Join(", ", falharam));
                    }
                    if (geradas.Count == 0)
                    {
                        // Returning here still runs the finally block, so Ocupado is cleared and
                        // any warnings are shown.
                        return;
                    }
                    // agrupa por cliente (nome + celular): cada cliente recebe UM pacote só, com as notas dele
                    List<(string cliente, string cel, List<DanfGerada> danfs)> grupos = paraCliente
                        ? geradas.GroupBy(d => (d.Cliente, d.Cel)).Select(r => (r.Key.Cliente, r.Key.Cel, r.ToList())).ToList()
                        : new List<(string cliente, string cel, List<DanfGerada> danfs)> { ("", meuCel, geradas) };
                    int n = 0;
                    foreach (var grupo in grupos)
                    {
                        n++;
                        int atual = n;
                        NaTela(() => LbCarregando.Text = grupos.Count > 1 ? $"ENVIANDO {atual} DE {grupos.Count}..." : "ENVIANDO...");
                        // Strips "(", ")", "-" and spaces before counting digits: "(11)
                        // 98765-4321" leaves 11 characters and is sent, while "98765-4321" leaves
                        // 9 and is skipped with a warning.
                        if (grupo.cel.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "").Length < 10)
                        {
                            avisos.Add(grupo.cliente + ": sem celular no cadastro (notas " + ListaNumeros(grupo.danfs) + ")");
                            foreach (DanfGerada danf in grupo.danfs)
                            {
                                MarcarEnvio(danf.Guid, Resources.Aviso24x24);
                            }
                            continue;
                        }
                        // For clients the name is "Notas fiscais - <client> - <date>". For the own
                        // number it uses the client name when all notes share one client, and
                        // otherwise the note count, as in "Danfs - 4 notas - <date>".
                        string nomeBase = paraCliente
                            ? $"Notas fiscais - {NomeArquivo(grupo.cliente)} - {DateTime.Now:dd-MM-yyyy}"
                            : (grupo.danfs.Select(d => d.Cliente).Distinct().Count() == 1
                                ? $"Danfs - {NomeArquivo(grupo.danfs[0].Cliente)} - {DateTime.Now:dd-MM-yyyy}"
                                : $"Danfs - {grupo.danfs.Count} notas - {DateTime.Now:dd-MM-yyyy}");
                        bool enviado;
                        if (zip)
                        {
                            string arqZip = Path.Combine(pasta, nomeBase + ".zip");
                            ZiparArquivos(grupo.danfs.Select(d => d.Pdf), arqZip);
                            enviado = await WatsApp.SendZipMensage("", grupo.cel, arqZip, true, 120, false);
                        }
                        else
                        {
                            string arqPdf = Path.Combine(pasta, nomeBase + ".pdf");
                            JuntarPdfs(grupo.danfs.Select(d => d.Pdf), arqPdf);
                            int hora = DateTime.Now.Hour;
                            string saud = hora >= 12 && hora < 18 ? "Boa tarde," : hora >= 18 ? "Boa noite," : "Bom dia,";
                            // Clients get the greeting plus the singular or plural sentence with
                            // the numbers; the own number gets only the file's base name as its
                            // caption.
                            string aviso = paraCliente
                                ? saud + (grupo.danfs.Count == 1 ? " segue a nota fiscal numero " + grupo.danfs[0].NNfe + "." : " seguem as notas fiscais " + ListaNumeros(grupo.danfs) + ".")
                                : nomeBase;
                            enviado = await WatsApp.SendPdfMensage(aviso, grupo.cel, arqPdf, true, false);
                        }
                        if (enviado)
                        {
                            enviados++;
                        }
                        // Every note in a group gets the same icon, because the group is sent as
                        // one package.
                        foreach (DanfGerada danf in grupo.danfs)
                        {
                            MarcarEnvio(danf.Guid, enviado ? Resources.DoneGreen24x24 : Resources.Aviso24x24);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception stops the remaining groups. Its message is added to the
                    // warnings, while rows already marked keep their icons.
                    avisos.Add("Erro: " + ex.Message);
                }
                finally
                {
                    NaTela(() =>
                    {
                        // All UI cleanup happens in one NaTela call at the end, after every group
                        // is done.
                        Ocupado = false;
                        MostrarCarregando(false, "CARREGANDO...");
                        if (avisos.Count > 0)
                        {
                            MessageBox.Show(string.Join("\n\n", avisos), "CalteNia avisa", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    });
                }
            });
        }

        /// <summary>Mesma geração das DANFs, mas em vez de mandar por WhatsApp, junta tudo num pdf só e salva onde eu escolher (Salvar como).</summary>
        void JuntarDanfsEmPdf()
        {
            if (!TemSelecao(false) || Ocupado)
            {
                return;
            }
            List<(string chave, Guid guid)> notas = NotasSelecionadas();
            using SaveFileDialog save = new SaveFileDialog
            {
                Filter = "PDF (*.pdf)|*.pdf",
                FileName = $"DANFs {DateTime.Now:dd-MM-yyyy} ({notas.Count} notas).pdf",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                OverwritePrompt = true
            };
            // The dialog is shown before Ocupado is set, so cancelling leaves the form free.
            if (save.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            string destino = save.FileName;
            Ocupado = true;
            MostrarCarregando(true, "GERANDO DANF...");
            Task.Run(() =>
            {
                string? erro = null;
                List<string> faltando = new List<string>();
                bool ok = false;
                try
                {
                    // The single-note PDFs are still written to a new batch folder; only the
                    // merged result goes to the chosen path.
                    var (geradas, falharam) = GerarDanfs(notas, PastaLote());
                    faltando = falharam;
                    if (geradas.Count > 0)
                    {
                        NaTela(() => LbCarregando.Text = "JUNTANDO...");
                        JuntarPdfs(geradas.Select(d => d.Pdf), destino);
                        ok = true;
                    }
                    foreach (DanfGerada d in geradas)
                    {
                        // Generated notes get ImageVazia24x24 in place of the timer icon, since
                        // nothing was sent. Failed notes already received the warning icon from
                        // GerarDanfs.
                        MarcarEnvio(d.Guid, Resources.ImageVazia24x24);
                    }
                }
                catch (IOException ex)
                {
                    erro = "Não foi possível gravar o PDF (ele está aberto em outro programa?).\n\n" + ex.Message;
                }
                catch (Exception ex)
                {
                    erro = ex.Message;
                }
                finally
                {
                    NaTela(() =>
                    {
                        Ocupado = false;
                        MostrarCarregando(false, "CARREGANDO...");
                        // An error takes priority, so the list of left-out notes is not shown when
                        // the merge itself failed.
                        if (erro != null)
                        {
                            MessageBox.Show(erro, "Erro ao juntar as DANFs", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else if (faltando.Count > 0)
                        {
                            Global.Aviso("Ficaram de fora (sem XML / não foi possível gerar a DANF): " + string.Join(", ", faltando));
                        }
                        if (ok)
                        {
                            // Opens the merged PDF with the shell's default program; any failure
                            // to open it is ignored, because the file was already saved.
                            try { Process.Start(new ProcessStartInfo(destino) { UseShellExecute = true }); } catch { }
                        }
                    });
                }
            });
        }

        private void MnExportar_Click(object sender, EventArgs e)
        {
            Exportar(false);
        }
        void Exportar(bool pdf)
        {
            // Passes MontarRelatorio as a callback with the pdf flag inverted, along with the grid
            // and the "NotasFiscais" name.
            RelatorioArquivo.Exportar(dataGridView1, "NotasFiscais", () => MontarRelatorio(!pdf), pdf);
        }
    }
}
