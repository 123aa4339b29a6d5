/*
 * Builds PDF reports for a list of orders and can save them, merge them into one file, email them,
 * or queue them for WhatsApp, while showing progress and errors. A button click records the chosen
 * channel and calls Imprimir, which reads the options, swaps the main panel for the loading panel
 * and starts Executar on a pool thread. Gerar asks RelatoriosImpressao for one row per client,
 * builds each document, writes it to disk and hands the path to Enviar. The worker thread touches
 * controls only through Invoke. FinalizarImpressao always runs last to restore the screen or show
 * the error list.
 */
using System.Data;
using System.Globalization;
using System.Net.Mail;
using BrinoNor.Boletos;
using BrinoNor.Conf;
using BrinoNor.Properties;
using BrinoNor.WhatsApp;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;
using Config = BrinoNor.Conf.Config;

namespace BrinoNor.Impressao;

/// <summary>
/// Form that must get ListPedidos, ListIdProd and Venda from the caller before a button is clicked,
/// because Gerar passes them to RelatoriosImpressao.
/// </summary>
public class PDF : Form
{
    /// <summary>
    /// Bounds in seconds for the random pause between WhatsApp sends; Next gets max + 1, so the
    /// pause is 2 to 8 seconds inclusive.
    /// </summary>
    private const int IntervaloWhatsMinSeg = 2;
    private const int IntervaloWhatsMaxSeg = 8;
    /// <summary>
    /// Replaced by a fresh viewer on every run in Imprimir, so paths from an earlier run never
    /// carry over.
    /// </summary>
    private VisualizadorPdf Visualizador = new(false);
    public string ListPedidos = "";
    public string ListIdProd = "";
    public bool Venda = true;
    /// <summary>
    /// When true, AtualizarProgresso does nothing, so the bar and counter text stay unchanged.
    /// </summary>
    public bool ImpressaoRapida;
    private readonly CultureInfo idioma = new("pt-BR");
    private string MeuWhatsApp = "";
    /// <summary>
    /// Reset per run; set after the first successful queue so the random pause applies from the
    /// second WhatsApp onward.
    /// </summary>
    private bool EnviouWhatsAntes;
    private int QntImpressao;
    private int ImpressaoAtual;
    /// <summary>
    /// Channel for the current run: 0 save only, 1 email client, 2 email me, 3 WhatsApp client, 4
    /// WhatsApp me.
    /// </summary>
    private int EnviarRedeSocial = 0;
    /// <summary>
    /// Snapshots of the checkboxes taken on the UI thread in Imprimir, so the worker never reads
    /// the controls.
    /// </summary>
    private bool JuntarTudo = false;
    private bool Visualizar = false;
    /// <summary>
    /// Volatile because the Cancel button sets it on the UI thread while the worker thread polls it
    /// between steps.
    /// </summary>
    private volatile bool Cancelar;

    private System.ComponentModel.IContainer components = null!;
    private Panel panelPrincipal = null!;
    private Label LbTitulo = null!;
    private Label label1 = null!;
    private Panel panelTipos = null!;
    private RadioButton RbPedidos = null!;
    private RadioButton RbProdDetalhado = null!;
    private RadioButton RbTotalProd = null!;
    private RadioButton RbTotalPed = null!;
    private RadioButton RbSomenteQntSimples = null!;
    private Label label2 = null!;
    private CheckBox CbGerarUnicoPdf = null!;
    private CheckBox CbVisualizar = null!;
    private Label label3 = null!;
    private Button BtEnviarWhatsAppCliente = null!;
    private Button BtEnviarEmailCliente = null!;
    private Label label4 = null!;
    private Button BtEnviarWhatsAppMim = null!;
    private Button BtEnviarEmailMim = null!;
    private Button BtCanelar = null!;
    private Button BtGerarPdf = null!;
    private Panel panelCarregando = null!;
    private Button BtCancelar = null!;
    private ProgressBar progressBar1 = null!;
    private Label LbImprimindo = null!;
    private RichTextBox TxtErros = null!;
    private Button BtFecharErros = null!;

    public PDF()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Styling runs before base.OnLoad, which raises Load, so Pdf_Load sees the styled panels.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        VisualImpressao.Aplicar(this, panelPrincipal, panelCarregando, BtGerarPdf, BtCanelar, BtCancelar,
            BtFecharErros,
            BtEnviarWhatsAppCliente, BtEnviarEmailCliente, BtEnviarWhatsAppMim, BtEnviarEmailMim);

        VisualImpressao.ComIcone(BtGerarPdf, Resources.Pdf48x48);
        VisualImpressao.ComIcone(BtEnviarWhatsAppCliente, Resources.WhatsApp48x48);
        VisualImpressao.ComIcone(BtEnviarWhatsAppMim, Resources.WhatsApp48x48);
        VisualImpressao.ComIcone(BtEnviarEmailCliente, Resources.Mail40x40);
        VisualImpressao.ComIcone(BtEnviarEmailMim, Resources.Mail40x40);

        base.OnLoad(e);
    }

    private void PosicionarErros(bool final) => VisualImpressao_Erros.Posicionar(panelCarregando, TxtErros, final);

    //Carregamento do form
    private void Pdf_Load(object sender, EventArgs e)
    {
        // Stacks the loading panel exactly over the main panel so the two can be swapped by
        // visibility alone.
        panelCarregando.Location = panelPrincipal.Location;
        panelCarregando.Size = panelPrincipal.Size;
    }

    //Fechar
    private void BtCanelar_Click(object sender, EventArgs e)
    {
        Close();
    }

    //Qual tipo de relatorio foi escolhido pelo usuario
    private TipoRelatorioImpressao? TipoEscolhido()
    {
        // Checked in a fixed order; null only if no radio is checked, although RbPedidos starts
        // checked.
        if (RbPedidos.Checked) return TipoRelatorioImpressao.Pedidos;
        if (RbProdDetalhado.Checked) return TipoRelatorioImpressao.ProdDetalhado;
        if (RbTotalProd.Checked) return TipoRelatorioImpressao.TotalProd;
        if (RbTotalPed.Checked) return TipoRelatorioImpressao.TotalPedidos;
        if (RbSomenteQntSimples.Checked) return TipoRelatorioImpressao.SomenteQnt;
        return null;
    }

    //Comeca a gerar o PDF depois de escolher a opcao
    private void Imprimir()
    {
        var tipoEscolhido = TipoEscolhido();

        if (tipoEscolhido == null)
        {
            Global.Aviso("Escolha o tipo de PDF.");

            return;
        }

        TipoRelatorioImpressao tipo = tipoEscolhido.Value;

        LbImprimindo.Text = "";
        TxtErros.BringToFront();
        EnviouWhatsAntes = false;

        // Only the "send to me" WhatsApp asks for a number; an empty number aborts before the
        // screen changes.
        if (EnviarRedeSocial == 4)
        {
            var frm = new Func.LocalizarFunc();
            Sombra.ShowDialogComSombra(frm, this);
            if (frm.Cel.Length == 0) return;
            MeuWhatsApp = frm.Cel;
        }

        // When the configured folder is missing, a fixed folder is created and saved as the new
        // setting.
        if (!Directory.Exists(Config.ConfigSistema.CaminhoPdf))
        {
            Directory.CreateDirectory("C:\\BrinoNor\\Pdf");
            Config.ConfigSistema.CaminhoPdf = "C:\\BrinoNor\\Pdf";
            ConfigSistema.SerealizarConfig();
        }

        JuntarTudo = CbGerarUnicoPdf.Checked;
        Visualizar = CbVisualizar.Checked;

        Visualizador = new VisualizadorPdf(false);
        Visualizador.ListcaminhosPdf.Clear();

        progressBar1.Value = 0;
        progressBar1.Style = ProgressBarStyle.Blocks;
        progressBar1.Visible = true;
        LbImprimindo.Visible = true;
        BtCancelar.Visible = true;
        BtFecharErros.Visible = false;
        TxtErros.Visible = true;
        PosicionarErros(false);
        TxtErros.Text = "";

        panelPrincipal.Visible = false;
        panelCarregando.Visible = true;

        Cancelar = false;

        // Returns at once; all generation and sending happens on a pool thread, which is why every
        // control update below uses Invoke.
        Task.Run(() => Executar(tipo));
    }

    private void BtGerarPdf_Click(object sender, EventArgs e)
    {
        EnviarRedeSocial = 0;

        Imprimir();
    }

    private void BtEnviarWhatsAppCliente_Click(object sender, EventArgs e)
    {
        EnviarRedeSocial = 3;

        Imprimir();
    }

    private void BtEnviarEmailCliente_Click(object sender, EventArgs e)
    {
        EnviarRedeSocial = 1;

        Imprimir();
    }

    private void BtEnviarWhatsAppMim_Click(object sender, EventArgs e)
    {
        EnviarRedeSocial = 4;

        Imprimir();
    }

    private void BtEnviarEmailMim_Click(object sender, EventArgs e)
    {
        EnviarRedeSocial = 2;

        Imprimir();
    }

    private void BtCancelar_Click(object sender, EventArgs e)
    {
        Cancelar = true;

        LbImprimindo.Text = "CANCELANDO...";
    }

    //Fechar a tela dos erros
    private void BtFecharErros_Click(object sender, EventArgs e)
    {
        panelCarregando.Visible = false;
        panelPrincipal.Visible = true;
        TxtErros.Visible = false;
    }

    //Roda fora da thread da tela
    private void Executar(TipoRelatorioImpressao tipo)
    {
        // The finally makes sure the screen is restored whether Gerar finishes, returns early, is
        // cancelled or throws.
        try
        {
            Gerar(tipo);
        }
        catch (Exception ex)
        {
            AdicionarErro("Erro ao gerar o PDF: " + ex.Message + "\n");
        }
        finally
        {
            FinalizarImpressao();
        }
    }

    //Pega os clientes e monta cada documento
    private void Gerar(TipoRelatorioImpressao tipo)
    {
        var montador = new RelatoriosImpressao(ListPedidos, ListIdProd, Venda);

        DataTable? data = montador.Clientes(tipo);

        if (data == null)
        {
            AdicionarErro("Erro ao buscar os pedidos.\n");

            return;
        }

        if (data.Rows.Count == 0)
        {
            AdicionarErro("Nenhum pedido encontrado.\n");

            return;
        }

        // Merging is turned off when emailing or sending WhatsApp to clients, since the merged
        // file would go only to the contact of the single document kept in primeiro.
        bool juntar = JuntarTudo && EnviarRedeSocial is not 1 and not 3;

        // Disposed when Gerar returns; it is only saved when merging.
        using var documentoFinal = new PdfDocument();
        DocumentoImpressao? primeiro = null;

        QntImpressao = data.Rows.Count;
        ImpressaoAtual = 0;

        //As linhas do banco vem da mais nova pra mais velha, so inverte
        for (int i = data.Rows.Count - 1; i >= 0; i--)
        {
            // Cancelling also skips the merged save below, and FinalizarImpressao still runs from
            // Executar.
            if (Cancelar) return;

            ImpressaoAtual++;
            AtualizarProgresso();

            DataRow row = data.Rows[i];
            string apelido = $"{row["IdCli"]} {row["Ape"]}";

            try
            {
                // A null document comes with its reason in erro, which is logged; the loop then
                // goes on to the next client.
                DocumentoImpressao? doc = montador.Montar(tipo, row, out string erro);

                if (doc == null)
                {
                    AdicionarErro(erro);

                    continue;
                }

                if (juntar)
                {
                    GeradorDocumento.AdicionarPdf(documentoFinal, doc);
                    // Ends up holding the last document added, row 0; its apelido and contacts are
                    // used when sending the merged file.
                    primeiro = doc;

                    continue;
                }

                //Gera o PDF no disco
                string caminho = Path.Combine(Config.ConfigSistema.CaminhoPdf,
                    LimparNomeArquivo(doc.NomeArquivo) + ".pdf");

                using (var pdf = new PdfDocument())
                {
                    pdf.Info.Title = (doc.Titulo + " " + doc.Numero).Trim();
                    GeradorDocumento.AdicionarPdf(pdf, doc);
                    pdf.Save(caminho);
                }

                // Errors from building, saving or sending one client are caught below, so one
                // failure never stops the others.
                Enviar(doc, caminho);
            }
            catch (Exception ex)
            {
                AdicionarErro(apelido + ": " + ex.Message + "\n");
            }
        }

        // The merged file is written only if at least one page was added and the run was not
        // cancelled.
        if (juntar && primeiro != null && documentoFinal.PageCount > 0 && !Cancelar)
        {
            string caminho = Path.Combine(Config.ConfigSistema.CaminhoPdf, "Pedidos.pdf");

            documentoFinal.Info.Title = "Pedidos";
            documentoFinal.Save(caminho);

            // juntado true makes the email subject "Pedidos" instead of the title and number of
            // the kept document.
            Enviar(primeiro, caminho, true);
        }
    }

    //Envia o PDF por email ou whatsapp, dependendo do botao que o usuario clicou
    private void Enviar(DocumentoImpressao doc, string caminho, bool juntado = false)
    {
        DocumentoImpressao? docEmail = juntado ? null : doc;

        switch (EnviarRedeSocial)
        {
            case 1:
                EnviarEmail(doc.Email, caminho, doc.Apelido, docEmail);
                break;
            case 2:
                EnviarEmail(Config.ConfGerais.Email, caminho, doc.Apelido, docEmail);
                break;
            case 3:
                EnviarWhatsApp(doc.Cel, caminho, doc.TextoWhats, doc.Apelido);
                break;
            case 4:
                EnviarWhatsApp(MeuWhatsApp, caminho, doc.TextoWhats, doc.Apelido);
                break;
        }

        // Paths are listed even when email has already deleted the file; FinalizarImpressao drops
        // them with File.Exists.
        if (Visualizar)
            Visualizador.ListcaminhosPdf.Add(caminho);
    }

    //Atualiza a barra e o texto da tela de carregando (so se nao for rapido)
    private void AtualizarProgresso()
    {
        // Skipped when QntImpressao is 0 to avoid dividing by zero.
        if (ImpressaoRapida || Cancelar || QntImpressao == 0) return;

        // Copied to locals so the delegate shows the values from this call, not whatever the
        // worker has reached by the time Invoke runs.
        int atual = ImpressaoAtual;
        int total = QntImpressao;

        //Invoke porque essa funcao roda fora da thread da tela
        Invoke((MethodInvoker)delegate
        {
            LbImprimindo.Text = $"GERANDO {atual} DE {total}";
            // Percent of rows started, e.g. 3 of 8 gives 3 * 100 / 8 = 37.5, truncated to 37;
            // Math.Min keeps it at 100 or below.
            progressBar1.Value = Math.Min(100, (int)(atual * 100f / total));
        });
    }

    //Adiciona um texto na caixa de erros com segurança entre threads
    private void AdicionarErro(string texto)
    {
        // Montar can give an empty erro, and any text in the box makes FinalizarImpressao treat
        // the run as failed, so empty text is ignored.
        if (texto.Length == 0) return;

        TxtErros.Invoke((MethodInvoker)delegate
        {
            TxtErros.AppendText(texto);
            TxtErros.Visible = true;
        });
    }

    //Chamado no final: se deu certo volta pra tela, se deu erro mostra o botao de fechar
    private void FinalizarImpressao()
    {
        // Invoke on a form that has already been disposed would throw, so the final update is
        // skipped.
        if (IsDisposed) return;

        Invoke((MethodInvoker)delegate
        {
            // Success is judged only by an empty error box; a cancelled run with no errors also
            // comes back here but never opens the viewer.
            if (TxtErros.Text.Length == 0)
            {
                panelCarregando.Visible = false;
                panelPrincipal.Visible = true;
                
                // Distinct removes repeated paths, and Exists drops files that EnviarEmail deleted
                // after sending.
                Visualizador.ListcaminhosPdf = Visualizador.ListcaminhosPdf.Distinct().Where(File.Exists).ToList();

                if (Visualizar && !Cancelar && Visualizador.ListcaminhosPdf.Count > 0)
                    Visualizador.ShowDialog(this);
            }
            else
            {
                BtCancelar.Visible = false;
                LbImprimindo.Visible = false;
                progressBar1.Visible = false;
                BtFecharErros.Visible = true;
                PosicionarErros(true);
            }
        });
    }

    //Tira letras que o windows nao aceita no nome do arquivo (| pode vir do nome do produto)
    private static string LimparNomeArquivo(string nome)
    {
        // Every character Windows rejects is removed, e.g. "Pedido 5 | Caixa" becomes "Pedido 5
        // Caixa", and the result is trimmed.
        foreach (char ch in Path.GetInvalidFileNameChars())
            nome = nome.Replace(ch.ToString(), "");

        return nome.Trim();
    }

    //Continua recebendo os parametros (page, graphics) pra nao quebrar quem chama por fora
    public static int AddCabeçario(PdfPage page, XGraphics graphics) => GeradorDocumento.CabecalhoPdf(page, graphics);

    //Envia o PDF por email (roda fora da thread da tela)
    private bool EnviarEmail(string Destinatario, string Arquivo, string Apelido, DocumentoImpressao? doc = null)
    {
        // The file made for this client is deleted when the address is rejected, so nothing is
        // left on disk.
        if (!Global.ValidaEnderecoEmail(Destinatario))
        {
            File.Delete(Arquivo);
            AdicionarErro("Email invalido cliente " + Apelido + "\n");

            return false;
        }

        LbImprimindo.Invoke((MethodInvoker)delegate { LbImprimindo.Text = "Enviando email cliente " + Apelido; });

        // Created before the try so both paths can dispose them.
        MailMessage menssagem = new();
        SmtpClient servidor = new(Config.ConfigEmail.Email);

        try
        {
            string titulo = ConfigImpr.ImprNormal.Nome.Trim();
            string assunto = doc != null ? (doc.Titulo + " " + doc.Numero).Trim() : "Pedidos";

            menssagem.From = new MailAddress(Config.ConfigEmail.Email);
            menssagem.To.Add(Destinatario);
            // e.g. assunto "Pedido 12" with titulo "Loja" gives "Pedido 12 - Loja"; an empty
            // titulo leaves only assunto.
            menssagem.Subject = titulo.Length > 0 ? assunto + " - " + titulo : assunto;
            menssagem.Body = "Não responder este email.\n\nBuy Sell - (00)90000-0000";
            menssagem.Attachments.Add(new Attachment(Arquivo));

            servidor.Port = Config.ConfigEmail.Porta;
            servidor.Host = Config.ConfigEmail.Host;
            servidor.EnableSsl = true;
            servidor.UseDefaultCredentials = false;
            servidor.Credentials = new System.Net.NetworkCredential(Config.ConfigEmail.Usuario, Config.ConfigEmail.Senha);
            
            servidor.Send(menssagem);

            // The attachment keeps the file open, so it is disposed before File.Delete, which
            // would fail on a locked file.
            foreach (Attachment anexo in menssagem.Attachments) anexo.Dispose();

            menssagem.Dispose();
            servidor.Dispose();

            // The PDF is removed after a successful send as well as on failure.
            File.Delete(Arquivo);

            return true;
        }
        catch
        {
            foreach (Attachment anexo in menssagem.Attachments) anexo.Dispose();

            menssagem.Dispose();
            servidor.Dispose();

            File.Delete(Arquivo);

            AdicionarErro("Nao foi possivel enviar email cliente " + Apelido + "\n");

            return false;
        }
    }

    //Envia o PDF por whatsapp (roda fora da thread da tela)
    private void EnviarWhatsApp(string Cel, string Path, string DataVenda, string Apelido)
    {
        // Checked again after the wait, since cancel may be pressed while the countdown runs.
        if (Cancelar) return;

        //Antes do segundo ja pra tras, um de cada vez pra nao dar ban
        if (EnviouWhatsAntes) AguardarIntervaloWhats(Apelido);

        if (Cancelar) return;

        // Blocks the worker until the queue call finishes; only a successful queue starts the
        // pause for later sends.
        if (EnviarWhatsAppAgora(Cel, Path, DataVenda, Apelido).GetAwaiter().GetResult())
            EnviouWhatsAntes = true;
    }

    //Espera um tempo aleatorio mostrando uma contagem regressiva na tela
    private void AguardarIntervaloWhats(string Apelido)
    {
        int segundos = Random.Shared.Next(IntervaloWhatsMinSeg, IntervaloWhatsMaxSeg + 1);

        while (segundos > 0)
        {
            if (Cancelar) return;

            // Copied so each delegate shows the count of its own second.
            int restante = segundos;

            LbImprimindo.Invoke((MethodInvoker)delegate
            {
                LbImprimindo.Text = $"Aguardando {restante}s pra enviar {Apelido}";
            });

            // Sleeps in one-second steps so a cancel stops the wait within about a second.
            Thread.Sleep(1000);

            segundos--;
        }
    }

    //Coloca o PDF+texto na fila do WhatsApp
    private async Task<bool> EnviarWhatsAppAgora(string Cel, string Path, string DataVenda, string Apelido)
    {
        // After removing parentheses and dashes the number must be 11 characters, e.g.
        // "(12)34567-8901" gives "12345678901".
        if (Cel.Replace("(", "").Replace(")", "").Replace("-", "").Length != 11)
        {
            AdicionarErro("Celular não cadastrado cliente " + Apelido + "\n");

            return false;
        }

        LbImprimindo.Invoke((MethodInvoker)delegate { LbImprimindo.Text = "Enviando WhatsApp " + Apelido; });

        string msg;

        // Greeting by local hour: 0 to 11 morning, 12 to 17 afternoon, 18 to 23 evening.
        if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18)
            msg = "Boa tarde, ";
        else if (DateTime.Now.Hour >= 18 && DateTime.Now.Hour <= 23)
            msg = "Boa noite, ";
        else if (DateTime.Now.Hour >= 0 && DateTime.Now.Hour <= 11)
            msg = "Bom dia, ";
        else
            msg = "";

        // A text that starts with PERIODO is added in lower case, and anything else is treated as
        // a date after "do dia".
        if (DataVenda.StartsWith("PERIODO", StringComparison.CurrentCultureIgnoreCase))
            msg += "segue a nota " + DataVenda.ToLower() + ".";
        else
            msg += "segue a nota do dia " + DataVenda + ".";

        // The file and message are only put in the WhatsApp queue here; a false return is logged
        // as a failure for this client.
        if (!SaidaGlobal.EnfileirarArquivo(msg, Cel, Path, Venda, true))
        {
            AdicionarErro("Não foi possivel colocar na fila o whatsApp do cliente " + Apelido + "\n");

            return false;
        }

        await Task.CompletedTask;

        return true;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds two panels of the same size at the same spot; panelCarregando starts hidden and the
    /// views are switched by visibility.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        panelPrincipal = new Panel();
        LbTitulo = new Label();
        label1 = new Label();
        panelTipos = new Panel();
        RbPedidos = new RadioButton();
        RbProdDetalhado = new RadioButton();
        RbTotalProd = new RadioButton();
        RbTotalPed = new RadioButton();
        RbSomenteQntSimples = new RadioButton();
        label2 = new Label();
        CbGerarUnicoPdf = new CheckBox();
        CbVisualizar = new CheckBox();
        label3 = new Label();
        BtEnviarWhatsAppCliente = new Button();
        BtEnviarEmailCliente = new Button();
        label4 = new Label();
        BtEnviarWhatsAppMim = new Button();
        BtEnviarEmailMim = new Button();
        BtCanelar = new Button();
        BtGerarPdf = new Button();
        panelCarregando = new Panel();
        BtCancelar = new Button();
        progressBar1 = new ProgressBar();
        LbImprimindo = new Label();
        TxtErros = new RichTextBox();
        BtFecharErros = new Button();
        panelPrincipal.SuspendLayout();
        panelTipos.SuspendLayout();
        panelCarregando.SuspendLayout();
        SuspendLayout();
        //
        // panelPrincipal
        //
        panelPrincipal.Controls.Add(LbTitulo);
        panelPrincipal.Controls.Add(label1);
        panelPrincipal.Controls.Add(panelTipos);
        panelPrincipal.Controls.Add(label2);
        panelPrincipal.Controls.Add(CbGerarUnicoPdf);
        panelPrincipal.Controls.Add(CbVisualizar);
        panelPrincipal.Controls.Add(label3);
        panelPrincipal.Controls.Add(BtEnviarWhatsAppCliente);
        panelPrincipal.Controls.Add(BtEnviarEmailCliente);
        panelPrincipal.Controls.Add(label4);
        panelPrincipal.Controls.Add(BtEnviarWhatsAppMim);
        panelPrincipal.Controls.Add(BtEnviarEmailMim);
        panelPrincipal.Controls.Add(BtCanelar);
        panelPrincipal.Controls.Add(BtGerarPdf);
        panelPrincipal.BackColor = Color.FromArgb(28, 28, 28);
        panelPrincipal.Location = new Point(2, 2);
        panelPrincipal.Size = new Size(556, 436);
        panelPrincipal.TabIndex = 0;
        panelPrincipal.Name = "panelPrincipal";
        //
        // LbTitulo
        //
        LbTitulo.AutoSize = true;
        LbTitulo.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
        LbTitulo.ForeColor = Color.White;
        LbTitulo.Location = new Point(14, 10);
        LbTitulo.Text = "GERAR PDF";
        LbTitulo.Name = "LbTitulo";
        //
        // label1
        //
        label1.AutoSize = true;
        label1.Font = new Font("Segoe UI", 9f);
        label1.ForeColor = Color.Silver;
        label1.Location = new Point(16, 46);
        label1.Text = "TIPO DE PDF";
        label1.Name = "label1";
        //
        // panelTipos
        //
        panelTipos.Controls.Add(RbPedidos);
        panelTipos.Controls.Add(RbProdDetalhado);
        panelTipos.Controls.Add(RbTotalProd);
        panelTipos.Controls.Add(RbTotalPed);
        panelTipos.Controls.Add(RbSomenteQntSimples);
        panelTipos.Location = new Point(14, 64);
        panelTipos.Size = new Size(254, 200);
        panelTipos.TabIndex = 0;
        panelTipos.Name = "panelTipos";
        //
        // RbPedidos
        //
        RbPedidos.Appearance = Appearance.Button;
        RbPedidos.BackColor = Color.FromArgb(45, 45, 48);
        RbPedidos.Checked = true;
        RbPedidos.FlatAppearance.BorderSize = 0;
        RbPedidos.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbPedidos.FlatStyle = FlatStyle.Flat;
        RbPedidos.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        RbPedidos.ForeColor = Color.White;
        RbPedidos.Location = new Point(0, 0);
        RbPedidos.Padding = new Padding(10, 0, 0, 0);
        RbPedidos.Size = new Size(254, 36);
        RbPedidos.TabIndex = 0;
        RbPedidos.Text = "PEDIDOS";
        RbPedidos.TextAlign = ContentAlignment.MiddleLeft;
        RbPedidos.UseVisualStyleBackColor = false;
        RbPedidos.TabStop = true;
        RbPedidos.Name = "RbPedidos";
        //
        // RbProdDetalhado
        //
        RbProdDetalhado.Appearance = Appearance.Button;
        RbProdDetalhado.BackColor = Color.FromArgb(45, 45, 48);
        RbProdDetalhado.FlatAppearance.BorderSize = 0;
        RbProdDetalhado.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbProdDetalhado.FlatStyle = FlatStyle.Flat;
        RbProdDetalhado.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        RbProdDetalhado.ForeColor = Color.White;
        RbProdDetalhado.Location = new Point(0, 40);
        RbProdDetalhado.Padding = new Padding(10, 0, 0, 0);
        RbProdDetalhado.Size = new Size(254, 36);
        RbProdDetalhado.TabIndex = 1;
        RbProdDetalhado.Text = "PRODUTOS DETALHADO";
        RbProdDetalhado.TextAlign = ContentAlignment.MiddleLeft;
        RbProdDetalhado.UseVisualStyleBackColor = false;
        RbProdDetalhado.Name = "RbProdDetalhado";
        //
        // RbTotalProd
        //
        RbTotalProd.Appearance = Appearance.Button;
        RbTotalProd.BackColor = Color.FromArgb(45, 45, 48);
        RbTotalProd.FlatAppearance.BorderSize = 0;
        RbTotalProd.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbTotalProd.FlatStyle = FlatStyle.Flat;
        RbTotalProd.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        RbTotalProd.ForeColor = Color.White;
        RbTotalProd.Location = new Point(0, 80);
        RbTotalProd.Padding = new Padding(10, 0, 0, 0);
        RbTotalProd.Size = new Size(254, 36);
        RbTotalProd.TabIndex = 2;
        RbTotalProd.Text = "TOTAL POR PRODUTOS";
        RbTotalProd.TextAlign = ContentAlignment.MiddleLeft;
        RbTotalProd.UseVisualStyleBackColor = false;
        RbTotalProd.Name = "RbTotalProd";
        //
        // RbTotalPed
        //
        RbTotalPed.Appearance = Appearance.Button;
        RbTotalPed.BackColor = Color.FromArgb(45, 45, 48);
        RbTotalPed.FlatAppearance.BorderSize = 0;
        RbTotalPed.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbTotalPed.FlatStyle = FlatStyle.Flat;
        RbTotalPed.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        RbTotalPed.ForeColor = Color.White;
        RbTotalPed.Location = new Point(0, 120);
        RbTotalPed.Padding = new Padding(10, 0, 0, 0);
        RbTotalPed.Size = new Size(254, 36);
        RbTotalPed.TabIndex = 3;
        RbTotalPed.Text = "TOTAL POR PEDIDOS";
        RbTotalPed.TextAlign = ContentAlignment.MiddleLeft;
        RbTotalPed.UseVisualStyleBackColor = false;
        RbTotalPed.Name = "RbTotalPed";
        //
        // RbSomenteQntSimples
        //
        RbSomenteQntSimples.Appearance = Appearance.Button;
        RbSomenteQntSimples.BackColor = Color.FromArgb(45, 45, 48);
        RbSomenteQntSimples.FlatAppearance.BorderSize = 0;
        RbSomenteQntSimples.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbSomenteQntSimples.FlatStyle = FlatStyle.Flat;
        RbSomenteQntSimples.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        RbSomenteQntSimples.ForeColor = Color.White;
        RbSomenteQntSimples.Location = new Point(0, 160);
        RbSomenteQntSimples.Padding = new Padding(10, 0, 0, 0);
        RbSomenteQntSimples.Size = new Size(254, 36);
        RbSomenteQntSimples.TabIndex = 4;
        RbSomenteQntSimples.Text = "SOMENTE QUANTIDADE";
        RbSomenteQntSimples.TextAlign = ContentAlignment.MiddleLeft;
        RbSomenteQntSimples.UseVisualStyleBackColor = false;
        RbSomenteQntSimples.Name = "RbSomenteQntSimples";
        //
        // label2
        //
        label2.AutoSize = true;
        label2.Font = new Font("Segoe UI", 9f);
        label2.ForeColor = Color.Silver;
        label2.Location = new Point(16, 274);
        label2.Text = "OPÇÕES";
        label2.Name = "label2";
        //
        // CbGerarUnicoPdf
        //
        CbGerarUnicoPdf.Appearance = Appearance.Button;
        CbGerarUnicoPdf.BackColor = Color.FromArgb(45, 45, 48);
        CbGerarUnicoPdf.FlatAppearance.BorderSize = 0;
        CbGerarUnicoPdf.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbGerarUnicoPdf.FlatStyle = FlatStyle.Flat;
        CbGerarUnicoPdf.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        CbGerarUnicoPdf.ForeColor = Color.White;
        CbGerarUnicoPdf.Location = new Point(14, 292);
        CbGerarUnicoPdf.Padding = new Padding(10, 0, 0, 0);
        CbGerarUnicoPdf.Size = new Size(254, 36);
        CbGerarUnicoPdf.TabIndex = 1;
        CbGerarUnicoPdf.Text = "JUNTAR TUDO EM UM PDF";
        CbGerarUnicoPdf.TextAlign = ContentAlignment.MiddleLeft;
        CbGerarUnicoPdf.UseVisualStyleBackColor = false;
        CbGerarUnicoPdf.Name = "CbGerarUnicoPdf";
        //
        // CbVisualizar
        //
        CbVisualizar.Appearance = Appearance.Button;
        CbVisualizar.BackColor = Color.FromArgb(45, 45, 48);
        CbVisualizar.FlatAppearance.BorderSize = 0;
        CbVisualizar.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbVisualizar.FlatStyle = FlatStyle.Flat;
        CbVisualizar.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        CbVisualizar.ForeColor = Color.White;
        CbVisualizar.Location = new Point(14, 332);
        CbVisualizar.Padding = new Padding(10, 0, 0, 0);
        CbVisualizar.Size = new Size(284, 36);
        CbVisualizar.TabIndex = 2;
        CbVisualizar.Text = "VISUALIZAR DEPOIS DE GERAR";
        CbVisualizar.TextAlign = ContentAlignment.MiddleLeft;
        CbVisualizar.UseVisualStyleBackColor = false;
        CbVisualizar.Name = "CbVisualizar";
        //
        // label3
        //
        label3.AutoSize = true;
        label3.Font = new Font("Segoe UI", 9f);
        label3.ForeColor = Color.Silver;
        label3.Location = new Point(288, 46);
        label3.Text = "ENVIAR PRO CLIENTE";
        label3.Name = "label3";
        //
        // BtEnviarWhatsAppCliente
        //
        BtEnviarWhatsAppCliente.FlatStyle = FlatStyle.Flat;
        BtEnviarWhatsAppCliente.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        BtEnviarWhatsAppCliente.ForeColor = Color.White;
        BtEnviarWhatsAppCliente.Location = new Point(286, 64);
        BtEnviarWhatsAppCliente.Size = new Size(256, 44);
        BtEnviarWhatsAppCliente.TabIndex = 3;
        BtEnviarWhatsAppCliente.Text = "WHATSAPP";
        BtEnviarWhatsAppCliente.UseVisualStyleBackColor = false;
        BtEnviarWhatsAppCliente.Click += BtEnviarWhatsAppCliente_Click;
        BtEnviarWhatsAppCliente.Name = "BtEnviarWhatsAppCliente";
        //
        // BtEnviarEmailCliente
        //
        BtEnviarEmailCliente.FlatStyle = FlatStyle.Flat;
        BtEnviarEmailCliente.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        BtEnviarEmailCliente.ForeColor = Color.White;
        BtEnviarEmailCliente.Location = new Point(286, 112);
        BtEnviarEmailCliente.Size = new Size(256, 44);
        BtEnviarEmailCliente.TabIndex = 4;
        BtEnviarEmailCliente.Text = "EMAIL";
        BtEnviarEmailCliente.UseVisualStyleBackColor = false;
        BtEnviarEmailCliente.Click += BtEnviarEmailCliente_Click;
        BtEnviarEmailCliente.Name = "BtEnviarEmailCliente";
        //
        // label4
        //
        label4.AutoSize = true;
        label4.Font = new Font("Segoe UI", 9f);
        label4.ForeColor = Color.Silver;
        label4.Location = new Point(288, 166);
        label4.Text = "ENVIAR PRA MIM";
        label4.Name = "label4";
        //
        // BtEnviarWhatsAppMim
        //
        BtEnviarWhatsAppMim.FlatStyle = FlatStyle.Flat;
        BtEnviarWhatsAppMim.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        BtEnviarWhatsAppMim.ForeColor = Color.White;
        BtEnviarWhatsAppMim.Location = new Point(286, 184);
        BtEnviarWhatsAppMim.Size = new Size(256, 44);
        BtEnviarWhatsAppMim.TabIndex = 5;
        BtEnviarWhatsAppMim.Text = "WHATSAPP";
        BtEnviarWhatsAppMim.UseVisualStyleBackColor = false;
        BtEnviarWhatsAppMim.Click += BtEnviarWhatsAppMim_Click;
        BtEnviarWhatsAppMim.Name = "BtEnviarWhatsAppMim";
        //
        // BtEnviarEmailMim
        //
        BtEnviarEmailMim.FlatStyle = FlatStyle.Flat;
        BtEnviarEmailMim.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        BtEnviarEmailMim.ForeColor = Color.White;
        BtEnviarEmailMim.Location = new Point(286, 232);
        BtEnviarEmailMim.Size = new Size(256, 44);
        BtEnviarEmailMim.TabIndex = 6;
        BtEnviarEmailMim.Text = "EMAIL";
        BtEnviarEmailMim.UseVisualStyleBackColor = false;
        BtEnviarEmailMim.Click += BtEnviarEmailMim_Click;
        BtEnviarEmailMim.Name = "BtEnviarEmailMim";
        //
        // BtCanelar
        //
        BtCanelar.FlatStyle = FlatStyle.Flat;
        BtCanelar.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        BtCanelar.ForeColor = Color.White;
        BtCanelar.Location = new Point(14, 378);
        BtCanelar.Size = new Size(140, 44);
        BtCanelar.TabIndex = 7;
        BtCanelar.Text = "SAIR";
        BtCanelar.UseVisualStyleBackColor = false;
        BtCanelar.Click += BtCanelar_Click;
        BtCanelar.Name = "BtCanelar";
        //
        // BtGerarPdf
        //
        BtGerarPdf.FlatStyle = FlatStyle.Flat;
        BtGerarPdf.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        BtGerarPdf.ForeColor = Color.White;
        BtGerarPdf.Location = new Point(286, 378);
        BtGerarPdf.Size = new Size(256, 44);
        BtGerarPdf.TabIndex = 8;
        BtGerarPdf.Text = "SALVAR PDF NO PC";
        BtGerarPdf.UseVisualStyleBackColor = false;
        BtGerarPdf.Click += BtGerarPdf_Click;
        BtGerarPdf.Name = "BtGerarPdf";
        //
        // panelCarregando
        //
        panelCarregando.Controls.Add(BtCancelar);
        panelCarregando.Controls.Add(progressBar1);
        panelCarregando.Controls.Add(LbImprimindo);
        panelCarregando.Controls.Add(TxtErros);
        panelCarregando.Controls.Add(BtFecharErros);
        panelCarregando.BackColor = Color.FromArgb(28, 28, 28);
        panelCarregando.Location = new Point(2, 2);
        panelCarregando.Size = new Size(556, 436);
        panelCarregando.TabIndex = 1;
        panelCarregando.Visible = false;
        panelCarregando.Name = "panelCarregando";
        //
        // BtCancelar
        //
        BtCancelar.FlatStyle = FlatStyle.Flat;
        BtCancelar.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        BtCancelar.ForeColor = Color.White;
        BtCancelar.Image = Resources.close;
        BtCancelar.Location = new Point(178, 20);
        BtCancelar.Size = new Size(200, 44);
        BtCancelar.TabIndex = 0;
        BtCancelar.Text = "CANCELAR";
        BtCancelar.ImageAlign = ContentAlignment.MiddleLeft;
        BtCancelar.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtCancelar.UseVisualStyleBackColor = false;
        BtCancelar.Click += BtCancelar_Click;
        BtCancelar.Name = "BtCancelar";
        //
        // progressBar1
        //
        progressBar1.Location = new Point(30, 84);
        progressBar1.Size = new Size(496, 24);
        progressBar1.TabIndex = 1;
        progressBar1.Name = "progressBar1";
        //
        // LbImprimindo
        //
        LbImprimindo.Font = new Font("Segoe UI", 12f);
        LbImprimindo.ForeColor = Color.White;
        LbImprimindo.Location = new Point(12, 114);
        LbImprimindo.Size = new Size(532, 30);
        LbImprimindo.TabIndex = 2;
        LbImprimindo.Text = "IMPRIMINDO 1 DE 50";
        LbImprimindo.TextAlign = ContentAlignment.MiddleCenter;
        LbImprimindo.Name = "LbImprimindo";
        //
        // TxtErros
        //
        TxtErros.BackColor = Color.FromArgb(32, 32, 32);
        TxtErros.BorderStyle = BorderStyle.None;
        TxtErros.Font = new Font("Segoe UI", 10f);
        TxtErros.ForeColor = Color.White;
        TxtErros.Location = new Point(12, 152);
        TxtErros.ReadOnly = true;
        TxtErros.Size = new Size(532, 220);
        TxtErros.TabIndex = 3;
        TxtErros.Text = "";
        TxtErros.Name = "TxtErros";
        //
        // BtFecharErros
        //
        BtFecharErros.FlatStyle = FlatStyle.Flat;
        BtFecharErros.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        BtFecharErros.ForeColor = Color.White;
        BtFecharErros.Image = Resources.close;
        BtFecharErros.Location = new Point(178, 380);
        BtFecharErros.Size = new Size(200, 44);
        BtFecharErros.TabIndex = 4;
        BtFecharErros.Text = "FECHAR";
        BtFecharErros.ImageAlign = ContentAlignment.MiddleLeft;
        BtFecharErros.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtFecharErros.UseVisualStyleBackColor = false;
        BtFecharErros.Click += BtFecharErros_Click;
        BtFecharErros.Visible = false;
        BtFecharErros.Name = "BtFecharErros";
        //
        // PDF
        //
        AutoScaleDimensions = new SizeF(9f, 23f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(37, 99, 235);
        ClientSize = new Size(560, 440);
        Font = new Font("Segoe UI", 10f);
        ForeColor = Color.White;
        FormBorderStyle = FormBorderStyle.None;
        KeyPreview = true;
        Margin = new Padding(4);
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterScreen;
        Load += Pdf_Load;
        Controls.Add(panelCarregando);
        Controls.Add(panelPrincipal);
        Name = "PDF";
        panelPrincipal.ResumeLayout(false);
        panelPrincipal.PerformLayout();
        panelTipos.ResumeLayout(false);
        panelTipos.PerformLayout();
        panelCarregando.ResumeLayout(false);
        panelCarregando.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
