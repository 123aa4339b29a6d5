/*
 * A Windows Forms window that opens a list of PDF files, one PdfViewer per file, stacked in a
 * single panel with only one visible at a time. Callers fill ListcaminhosPdf before the form
 * shows; the Load handler then builds every viewer behind a progress screen. The page buttons walk
 * across the files as if they were one document, switching the visible viewer at each file's edge.
 * Each viewer's Tag keeps its PdfDocument, which printing reads and closing disposes.
 */
using System.Drawing.Printing;
using System.Threading;
using System.Xml.Linq;
using BrinoNor.Impressao;
using MySqlConnector;
using PdfiumViewer;

namespace BrinoNor.Boletos;

public class VisualizadorPdf : Form
{
    /// <summary>
    /// The viewer shown now. It stays null until the first file loads, and every page, zoom and
    /// counter action works on it.
    /// </summary>
    private PdfViewer visualizadorAtivo;

    private System.ComponentModel.IContainer components;
    private ToolStrip barraFerramentas;
    private ToolStripLabel lblContadorPaginas;
    private Panel painelContainerPrincipal;
    private ToolStripButton btnImprimir;
    private ToolStripButton btnAnterior;
    private ToolStripButton btnProxima;
    private ToolStripButton btnZoomIn;
    private ToolStripButton btnZoomOut;
    private ToolStripSeparator separador1;
    private ToolStripSeparator separador2;
    private ToolStripSeparator separador3;
    private ToolStripButton BtFechar;
    private MySqlCommandBuilder mySqlCommandBuilder1;

    /// <summary>
    /// Viewers in load order. This order, not the panel's, decides where Anterior and Próxima move,
    /// and the counter takes positions from it.
    /// </summary>
    private readonly List<PdfViewer> listaVisualizadores = new();

    /// <summary>
    /// Read once by the Load handler, so paths added after the form loads are never shown.
    /// </summary>
    public List<string> ListcaminhosPdf = new List<string>();

    /// <summary>
    /// Set only in the constructor. When true, each viewer is zoomed in twice when it is created.
    /// </summary>
    private bool Zoom { get; } = true;

    public VisualizadorPdf(bool _zoom = true)
    {
        InitializeComponent();
        Zoom = _zoom;
    }

    /// <summary>
    /// Covers the whole client area with a panel holding a status label and a progress bar, loads
    /// each path in order, then removes and disposes the cover. Everything runs on the UI thread,
    /// so the DoEvents calls are what let the cover repaint between files.
    /// </summary>
    private void VisualizadorPdf_Load(object sender, EventArgs e)
    {
        #region

        listaVisualizadores.Clear();

        // 1. Cria o Painel de Cobertura que selará a tela inteira
        var painelCobertura = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.FromArgb(245, 245, 245),
        };
        this.Controls.Add(painelCobertura);
        // BringToFront lifts the cover above the toolbar and viewer panel added in
        // InitializeComponent.
        painelCobertura.BringToFront();

        // Usaremos um TableLayoutPanel de 2 linhas e 1 coluna para melhor alinhamento vertical
        var blocoLoading = new TableLayoutPanel
        {
            Size = new Size(500, 100),
            ColumnCount = 1,
            RowCount = 2,
            BackColor = Color.Transparent
        };

        // Centraliza o bloco no container
        blocoLoading.Location = new Point(
            (this.ClientSize.Width - blocoLoading.Width) / 2,
            (this.ClientSize.Height - blocoLoading.Height) / 2
        );
        blocoLoading.Anchor = AnchorStyles.None;
        painelCobertura.Controls.Add(blocoLoading);

        // Linha 0: Status textual com a porcentagem carregada
        var lblStatus = new Label
        {
            Text = "Preparando arquivos... 0%",
            Font = new Font("Segoe UI", 12f, FontStyle.Bold),
            ForeColor = Color.DimGray,
            TextAlign = ContentAlignment.MiddleCenter,
            Dock = DockStyle.Fill
        };
        blocoLoading.Controls.Add(lblStatus, 0, 0);

        // Linha 1: ProgressBar contínua
        var barraProgresso = new ProgressBar
        {
            Size = new Size(500, 30),
            Style = ProgressBarStyle.Continuous,
            Dock = DockStyle.Fill
        };
        blocoLoading.Controls.Add(barraProgresso, 0, 1);

        // Atualiza a tela para garantir que os escudos apareçam corretamente antes de começar os processos lentos
        Application.DoEvents();
        // The half-second pause keeps the cover on screen before loading starts, even when the
        // list is short.
        System.Threading.Thread.Sleep(500);
        barraProgresso.Minimum = 0;
        // Maximum equals the file count so Value can step by one per file. With an empty list the
        // loop never runs and the cover is removed at once.
        barraProgresso.Maximum = ListcaminhosPdf.Count;
        barraProgresso.Value = 0;
        // 3. Roda a carga dos boletos com injeção segura e precisa!
        for (int i = 0; i < ListcaminhosPdf.Count; i++)
        {
            // A file that fails shows a message box and adds no viewer, so the viewer list can end
            // up shorter than ListcaminhosPdf while the bar still counts that file.
            AdicionarPdfNaTela(ListcaminhosPdf[i]);

            // ⬇️ INJEÇÃO SEGURA DE 100% ATÉ O FIM!
            barraProgresso.Value = i + 1;

            // With 3 files, the text after the second reads 66% (2 de 3), because the cast drops
            // the .67.
            int percentual = (int)(((double)(i + 1) / ListcaminhosPdf.Count) * 100);
            lblStatus.Text = $"Carregando pdf... {percentual}% ({i + 1} de {ListcaminhosPdf.Count})";

            // Processa o repaint a cada arquivo lido
            Application.DoEvents();
        }
     
        this.Controls.Remove(painelCobertura);
        painelCobertura.Dispose(); // Libera o escudo

        #endregion
    }
    /// <summary>
    /// Opens one PDF and adds a hidden viewer for it to both the panel and the list, keeping the
    /// document in Tag for printing and cleanup. The first viewer added becomes the active one;
    /// later ones only refresh the counter, whose total grows with the list.
    /// </summary>
    public void AdicionarPdfNaTela(string caminhoArquivo)
    {
        try
        {
            var pdfDoc = PdfDocument.Load(caminhoArquivo);

            var novoViewer = new PdfViewer
            {
                Dock = DockStyle.Fill,
                Document = pdfDoc,
                ShowToolbar = false,
                Tag = pdfDoc,
                Visible = false // Já o cria invisível de fábrica
            };



            // Both ZoomIn steps run before the viewer is ever shown, so every file opens at the
            // same enlarged scale.
            if (Zoom)
            {

                novoViewer.Renderer.ZoomIn();

                novoViewer.Renderer.ZoomIn(); // zoomIn2x


            }

           
            painelContainerPrincipal.Controls.Add(novoViewer);
            listaVisualizadores.Add(novoViewer);

            // 🎯 A Mágica: Se ainda não existe nenhum viewer ativo, o primeiro que carregar ganha o trono!
            if (visualizadorAtivo == null)
            {
                ExibirVisualizador(novoViewer);
            }
            else
            {
                // Se já tem um trono ocupado, apenas atualiza o contador silenciosamente
                AtualizarContadorPagina();
            }
        }
        catch (Exception ex)
        {
            // Any load error is shown and swallowed, so the Load loop goes on to the next path.
            MessageBox.Show("Erro ao carregar o PDF: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Hides every PdfViewer in the panel, then shows and focuses the given one and records it as
    /// active. Passing null leaves no viewer visible.
    /// </summary>
    private void ExibirVisualizador(PdfViewer viewer)
    {
        // 1. Percorre todos que estão dentro do painelContainerPrincipal e os torna invisíveis
        foreach (Control ctrl in painelContainerPrincipal.Controls)
        {
            if (ctrl is PdfViewer v)
            {
                v.Visible = false;
            }
        }

        // 2. Define e torna visível apenas o escolhido
        visualizadorAtivo = viewer;
        if (visualizadorAtivo != null)
        {
            visualizadorAtivo.Visible = true;
            visualizadorAtivo.Focus();
        }

        // 3. Força a atualização do painel
        painelContainerPrincipal.Refresh();
        AtualizarContadorPagina();
    }

    // Focado apenas no PDF que está desenhado na tela agora
    private void BtnAnterior_Click(object sender, EventArgs e)
    {
        MudarPaginaGlobal(-1);
    }

    private void BtnProxima_Click(object sender, EventArgs e)
    {
        MudarPaginaGlobal(1);
    }

    private void BtnZoomIn_Click(object sender, EventArgs e)
    {
        // Zoom acts only on the visible viewer; the other viewers keep their own scale.
        if (visualizadorAtivo != null) visualizadorAtivo.Renderer.ZoomIn();
    }

    private void BtnZoomOut_Click(object sender, EventArgs e)
    {
        if (visualizadorAtivo != null) visualizadorAtivo.Renderer.ZoomOut();
    }

    /// <summary>
    /// Moves one page in direcao and crosses file borders. Say the active file has 2 pages and
    /// shows index 1: +1 gives alvo 2, which equals totalPaginas, so the next viewer is set to page
    /// 0 and shown. From index 0, -1 opens the previous viewer at its last page. At the first or
    /// last file the move does nothing.
    /// </summary>
    private void MudarPaginaGlobal(int direcao)
    {
        if (visualizadorAtivo == null || listaVisualizadores.Count == 0) return;

        int indexIgreja = listaVisualizadores.IndexOf(visualizadorAtivo);
        int pagAtual = visualizadorAtivo.Renderer.Page;
        int totalPaginas = visualizadorAtivo.Document.PageCount;
        int alvo = pagAtual + direcao;

        if (alvo >= totalPaginas && direcao > 0)
        {
            if (indexIgreja + 1 < listaVisualizadores.Count)
            {
                var proxViewer = listaVisualizadores[indexIgreja + 1];
                proxViewer.Renderer.Page = 0;
                ExibirVisualizador(proxViewer);
            }
        }
        else if (alvo < 0 && direcao < 0)
        {
            if (indexIgreja - 1 >= 0)
            {
                var viewerAnt = listaVisualizadores[indexIgreja - 1];
                int ultPag = viewerAnt.Document.PageCount - 1;
                viewerAnt.Renderer.Page = ultPag;
                ExibirVisualizador(viewerAnt);
            }
        }
        else if (alvo >= 0 && alvo < totalPaginas)
        {
            visualizadorAtivo.Renderer.Page = alvo;
            AtualizarContadorPagina();
        }
    }

    private void AtualizarContadorPagina()
    {
        // 🛠️ AJUSTE DE SEGURANÇA: Verifica se o objeto visualizador não é nulo, 
        // mas também checa se o Renderer e o Documento existem antes de puxar o valor
        if (visualizadorAtivo != null && visualizadorAtivo.Renderer != null && visualizadorAtivo.Document != null)
        {
            int pagAtualInterna = visualizadorAtivo.Renderer.Page;
            int totalDaPastaInterna = visualizadorAtivo.Document.PageCount - 1;

            int numeroBoletoAtual = listaVisualizadores.IndexOf(visualizadorAtivo) + 1;
            int totalBoletosPasta = listaVisualizadores.Count;

            // Uses the zero-based page of the active file plus its one-based list position, over
            // the last page index plus the viewer count. For the second of 3 viewers, showing
            // index 1 of a 2-page file, the label reads 1+2 = 3 over 1+3 = 4.
            lblContadorPaginas.Text = $"Página: {(pagAtualInterna + numeroBoletoAtual)} / {(totalDaPastaInterna + totalBoletosPasta)}";
        }
        else
        {
            // Caso o programa tente atualizar durante um milissegundo que o visualizador está resetando
            lblContadorPaginas.Text = "Página: 0 / 0";
        }
    }

    /// <summary>
    /// Prints every loaded document on a worker thread, to the printer picked in a dialog. A
    /// progress panel is shown and the form is disabled while it runs. Failures are collected per
    /// file and shown together at the end, so one failure does not stop the rest of the batch.
    /// </summary>
    private async void BtnImprimirTodos_Click(object sender, EventArgs e)
    {
        if (listaVisualizadores.Count == 0)
        {
            MessageBox.Show("Não há nenhum PDF aberto para imprimir.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        PrintDialog dialogoImpressao = new PrintDialog
        {
            AllowSomePages = true,
            AllowSelection = true
        };

        try
        {
            // 1. Abre a tela de seleção de impressora do Windows
            if (dialogoImpressao.ShowDialog() != DialogResult.OK) return;
            Panel painelProgresso = new Panel
            {
                Size = new Size(350, 100),
                BorderStyle = BorderStyle.FixedSingle,
                BackColor = Color.White,
                Location = new Point((this.ClientSize.Width - 350) / 2, (this.ClientSize.Height - 100) / 2)
            };

            Label labelStatus = new Label
            {
                Text = "Preparando documentos...",
                Location = new Point(20, 15),
                Size = new Size(310, 20),
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font("Segoe UI", 9f, FontStyle.Regular)
            };

            ProgressBar barraProgressoInterna = new ProgressBar
            {
                Location = new Point(20, 45),
                Size = new Size(310, 25),
                Minimum = 0,
                Maximum = 100,
                Value = 0,
                Style = ProgressBarStyle.Continuous
            };

            painelProgresso.Controls.Add(labelStatus);
            painelProgresso.Controls.Add(barraProgressoInterna);
            this.Controls.Add(painelProgresso);
            painelProgresso.BringToFront();

            // Desabilita o formulário para evitar cliques enquanto imprime
            this.Enabled = false;

            // 2. Captura a impressora e as configurações definidas pelo usuário
            PrinterSettings printerSettings = dialogoImpressao.PrinterSettings;

            try
            {
                // 3. Captura as referências asseguradas dos documentos na memória
                var documentosParaImprimir = new List<PdfDocument>();
                // The list is built on the UI thread before the worker starts, and it takes only
                // viewers whose Tag holds a PdfDocument.
                foreach (var viewer in listaVisualizadores)
                {
                    if (viewer.Tag is PdfDocument pdfAssegurado)
                    {
                        documentosParaImprimir.Add(pdfAssegurado);
                    }
                }

                if (documentosParaImprimir.Count > 0)
                {
                    var falhasImpressao = new List<string>();
                    // Roda o loop de impressão em segundo plano para liberar a tela
                    await Task.Run(() =>
                    {
                        for (int i = 0; i < documentosParaImprimir.Count; i++)
                        {
                            var pdf = documentosParaImprimir[i];
                            try
                            {
                                // Tamanho A4 em centésimos de polegada
                                System.Drawing.Printing.PaperSize tamA4 = new System.Drawing.Printing.PaperSize("A4", 827, 1169);

                                // Cria o documento de impressão no formato oficial nativo do C#
                                using (System.Drawing.Printing.PrintDocument docParaImprimir = pdf.CreatePrintDocument())
                                {
                                    // PrinterSettings is replaced by the dialog's settings two
                                    // statements later, so the printer chosen in the dialog is the
                                    // one Print uses.
                                    docParaImprimir.PrinterSettings.PrinterName = ConfigImpr.ImprNormal.NomeImpressora;
                                    // FORÇA o tamanho A4 na configuração interna do documento gráfico
                                    docParaImprimir.DefaultPageSettings.PaperSize = tamA4;

                                    // Aplica as configurações que foram capturadas no diálogo da impressora
                                    docParaImprimir.PrinterSettings = printerSettings;

                                    // COMANDO DE IMPRESSÃO SILENCIOSA (Sem abrir janela do Windows)
                                    docParaImprimir.Print();
                                }
                            }
                            catch (Exception exImpressao)
                            {
                                falhasImpressao.Add($"Arquivo {i + 1}: {exImpressao.Message}");
                            }
                            // Progress still advances when a document fails, because errors from
                            // one print are recorded and the loop goes on. For 4 files the third
                            // gives 75.
                            int progressoAtual = (int)(((double)(i + 1) / documentosParaImprimir.Count) * 100);

                            // 🎯 Captura o texto exato do status
                            string textoStatus = $"Enviando arquivo {i + 1} de {documentosParaImprimir.Count}...";

                            // Invoke is needed because this code runs on the worker thread. It
                            // blocks until the UI thread has updated the bar and the label.
                            this.Invoke(new MethodInvoker(() =>
                            {
                                barraProgressoInterna.Value = progressoAtual;
                                labelStatus.Text = textoStatus;
                            }));
                        }
                    });
                    // The short delay lets the user see the full bar before any error box appears
                    // or the panel is removed.
                    await Task.Delay(500);
                    if (falhasImpressao.Count > 0)
                    {
                        MessageBox.Show("Falha ao imprimir:" + Environment.NewLine + string.Join(Environment.NewLine, falhasImpressao), "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {



                MessageBox.Show("Erro na impressão em lote: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Remove a barra e libera o formulário
            this.Enabled = true;
            // Reached after success and after the inner catch alike, so the form is enabled again
            // once printing ends, whatever happened.
            this.Controls.Remove(painelProgresso);
            painelProgresso.Dispose();
        }
        finally
        {
            // Garante que o PrintDialog será fechado e destruído em qualquer cenário
            dialogoImpressao?.Dispose();
        }
    }

    /// <summary>
    /// Disposes each viewer's PdfDocument taken from Tag, then the viewer itself, and finally
    /// empties the list.
    /// </summary>
    private void LimparTodosDocumentos()
    {
        foreach (var viewer in listaVisualizadores)
        {
            if (viewer.Tag is PdfiumViewer.PdfDocument pdf)
            {
                pdf.Dispose();
            }
            viewer.Dispose();
        }
        listaVisualizadores.Clear();
    }

    /// <summary>
    /// Releases every document when the window closes, then forces a full garbage collection and
    /// waits for pending finalizers.
    /// </summary>
    private void FormVisualizadorCompleto_FormClosing(object sender, FormClosingEventArgs e)
    {
        LimparTodosDocumentos();
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }

    private void BtFechar_Click(object sender, EventArgs e)
    {
        Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the toolbar and wires each button's Click handler. The viewer panel is added before
    /// the toolbar, so the toolbar docks first along the top and the Fill panel takes the rest of
    /// the window.
    /// </summary>
    private void InitializeComponent()
    {
        barraFerramentas = new ToolStrip();
        separador1 = new ToolStripSeparator();
        btnImprimir = new ToolStripButton();
        separador2 = new ToolStripSeparator();
        btnAnterior = new ToolStripButton();
        lblContadorPaginas = new ToolStripLabel();
        btnProxima = new ToolStripButton();
        separador3 = new ToolStripSeparator();
        btnZoomIn = new ToolStripButton();
        btnZoomOut = new ToolStripButton();
        BtFechar = new ToolStripButton();
        painelContainerPrincipal = new Panel();
        mySqlCommandBuilder1 = new MySqlCommandBuilder();
        barraFerramentas.SuspendLayout();
        SuspendLayout();
        // 
        // barraFerramentas
        // 
        barraFerramentas.Font = new Font("Segoe UI", 10f);
        barraFerramentas.ImageScalingSize = new Size(20, 20);
        barraFerramentas.Items.AddRange(new ToolStripItem[] { separador1, btnImprimir, separador2, btnAnterior, lblContadorPaginas, btnProxima, separador3, btnZoomIn, btnZoomOut, BtFechar });
        barraFerramentas.Location = new Point(0, 0);
        barraFerramentas.Name = "barraFerramentas";
        barraFerramentas.Size = new Size(1143, 32);
        barraFerramentas.TabIndex = 1;
        // 
        // separador1
        // 
        separador1.Name = "separador1";
        separador1.Size = new Size(6, 32);
        // 
        // btnImprimir
        // 
        btnImprimir.Image = Properties.Resources.impressora_30x30;
        btnImprimir.Name = "btnImprimir";
        btnImprimir.Size = new Size(90, 29);
        btnImprimir.Text = "Imprimir";
        btnImprimir.Click += BtnImprimirTodos_Click;
        // 
        // separador2
        // 
        separador2.Name = "separador2";
        separador2.Size = new Size(6, 32);
        // 
        // btnAnterior
        // 
        btnAnterior.DisplayStyle = ToolStripItemDisplayStyle.Text;
        btnAnterior.Name = "btnAnterior";
        btnAnterior.Size = new Size(84, 29);
        btnAnterior.Text = "◀ Anterior";
        btnAnterior.Click += BtnAnterior_Click;
        // 
        // lblContadorPaginas
        // 
        lblContadorPaginas.Name = "lblContadorPaginas";
        lblContadorPaginas.Size = new Size(90, 29);
        lblContadorPaginas.Text = "Página: 0 / 0";
        // 
        // btnProxima
        // 
        btnProxima.DisplayStyle = ToolStripItemDisplayStyle.Text;
        btnProxima.Name = "btnProxima";
        btnProxima.Size = new Size(84, 29);
        btnProxima.Text = "Próxima ▶";
        btnProxima.Click += BtnProxima_Click;
        // 
        // separador3
        // 
        separador3.Name = "separador3";
        separador3.Size = new Size(6, 32);
        // 
        // btnZoomIn
        // 
        btnZoomIn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        btnZoomIn.Name = "btnZoomIn";
        btnZoomIn.Size = new Size(67, 29);
        btnZoomIn.Text = "Zoom +";
        btnZoomIn.Click += BtnZoomIn_Click;
        // 
        // btnZoomOut
        // 
        btnZoomOut.DisplayStyle = ToolStripItemDisplayStyle.Text;
        btnZoomOut.Name = "btnZoomOut";
        btnZoomOut.Size = new Size(63, 29);
        btnZoomOut.Text = "Zoom -";
        btnZoomOut.Click += BtnZoomOut_Click;
        // 
        // BtFechar
        // 
        BtFechar.Image = Properties.Resources.close_25x25;
        BtFechar.ImageScaling = ToolStripItemImageScaling.None;
        BtFechar.ImageTransparentColor = Color.Magenta;
        BtFechar.Margin = new Padding(30, 1, 0, 2);
        BtFechar.Name = "BtFechar";
        BtFechar.Size = new Size(81, 29);
        BtFechar.Text = "Fechar";
        BtFechar.Click += BtFechar_Click;
        // 
        // painelContainerPrincipal
        // 
        painelContainerPrincipal.Dock = DockStyle.Fill;
        painelContainerPrincipal.Font = new Font("Segoe UI", 10f);
        painelContainerPrincipal.Location = new Point(0, 32);
        painelContainerPrincipal.Margin = new Padding(3, 4, 3, 4);
        painelContainerPrincipal.Name = "painelContainerPrincipal";
        painelContainerPrincipal.Size = new Size(1143, 1023);
        painelContainerPrincipal.TabIndex = 0;
        // 
        // mySqlCommandBuilder1
        // 
        mySqlCommandBuilder1.DataAdapter = null;
        mySqlCommandBuilder1.QuotePrefix = "`";
        mySqlCommandBuilder1.QuoteSuffix = "`";
        // 
        // VisualizadorPdf
        // 
        AutoScaleDimensions = new SizeF(8f, 20f);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(1143, 1055);
        Controls.Add(painelContainerPrincipal);
        Controls.Add(barraFerramentas);
        Margin = new Padding(3, 4, 3, 4);
        Name = "VisualizadorPdf";
        StartPosition = FormStartPosition.CenterScreen;
        Text = "Visualizador de PDF BrinoNor";
        WindowState = FormWindowState.Maximized;
        FormClosing += FormVisualizadorCompleto_FormClosing;
        Load += VisualizadorPdf_Load;
        barraFerramentas.ResumeLayout(false);
        barraFerramentas.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
