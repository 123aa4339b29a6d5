/*
 * Opens, saves and views message media (images, video, PDFs, other files), builds the chat
 * window's layout, and lets rounds send and read through this account via IRodadaHost. Every media
 * action checks first whether CaminhoArquivo points to an existing file; if not, it awaits
 * BaixarMidia and checks again before using the path. The image and video viewers are kept in the
 * Visualizador and JanelaVideo fields, and each new one closes the previous one. Host sends create
 * a provisional message in the conversation, queue an ItemSaida and return the provisional at
 * once, while the queue does the real sending.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BrinoNor.Boletos;

namespace BrinoNor.WhatsApp;

public partial class ChatWhatsApp : Form, IMessageFilter, IRodadaHost
{
    /// <summary>
    /// Abre a janela de salvar arquivo para o usuário escolher onde guardar a mídia.
    /// Se o arquivo ainda não foi baixado, baixa antes.
    /// </summary>
    async System.Threading.Tasks.Task SalvarComo(Mensagens m)
    {
        // The second check below is needed because the result of BaixarMidia is ignored here, so
        // the file on disk is what decides.
        if (m.CaminhoArquivo.Length == 0 || !File.Exists(m.CaminhoArquivo))
            await BaixarMidia(m, mostrarModal: true);
        if (m.CaminhoArquivo.Length == 0 || !File.Exists(m.CaminhoArquivo))
        {
            MessageBox.Show("Não consegui baixar o arquivo.", "Salvar como",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // Name example: NomeArquivo "nota" with a cached path ending ".pdf" gives "nota.pdf", and
        // an empty NomeArquivo gives "arquivo.pdf".
        string origem = Path.GetExtension(m.CaminhoArquivo);
        string nome = m.NomeArquivo.Length > 0 ? m.NomeArquivo : "arquivo" + origem;
        if (Path.GetExtension(nome).Length == 0) nome += origem;

        using SaveFileDialog dlg = new SaveFileDialog
        {
            FileName = SemCaracteresInvalidos(nome),
            Filter = origem.Length > 0 ? $"Arquivo (*{origem})|*{origem}|Todos os arquivos|*.*"
                                       : "Todos os arquivos|*.*",
            Title = "Salvar como"
        };
        // If the user cancels, the method returns without copying anything.
        if (dlg.ShowDialog(Dono) != DialogResult.OK) return;

        try
        {
            // The third argument overwrites an existing file at the chosen target.
            File.Copy(m.CaminhoArquivo, dlg.FileName, true);
        }
        catch (Exception erro)
        {
            MessageBox.Show(erro.Message, "Não foi possível salvar",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// Abre o visualizador em tela cheia (zoom/rotação) com as imagens da conversa:
    /// <paramref name="m"/> aberta primeiro, navegação pelas demais.
    /// </summary>
    async System.Threading.Tasks.Task AbrirImagem(Mensagens m)
    {
        // The nested if returns only when a download was needed and failed.
        if (m.CaminhoArquivo.Length == 0 || !File.Exists(m.CaminhoArquivo))
            if (!await BaixarMidia(m, mostrarModal: true)) return;

        // Uses the cached conversation for the message's ChatId, or the open one (Atual) if the
        // cache has no entry.
        Conversas? conv = Cache.Conversas.GetValueOrDefault(m.ChatId) ?? Atual;
        // Only images already on disk join the gallery, and none of them are downloaded here.
        List<Mensagens> mensagens = conv != null
            ? conv.Mensagens.Where(x => x.Tipo == TipoMensagem.Imagem &&
                                        x.CaminhoArquivo.Length > 0 && File.Exists(x.CaminhoArquivo)).ToList()
            : new List<Mensagens>(1);
        // Adding m makes sure IndexOf below is never -1, even when conv is null.
        if (!mensagens.Contains(m)) mensagens.Add(m);

        List<string> caminhos = mensagens.Select(x => x.CaminhoArquivo).ToList();

        Visualizador?.Close();
        Visualizador = new VisualizadorImagem(caminhos, mensagens.IndexOf(m), conv?.Titulo ?? "WhatsApp");
        Visualizador.Show(Dono);
    }

    /// <summary>
    /// Abre o reprodutor com o vídeo da mensagem — baixa antes se ainda não estiver no PC.
    /// </summary>
    async System.Threading.Tasks.Task AbrirVideo(Mensagens m)
    {
        // Saves the subtitle so it can be restored once the download ends.
        string anterior = LbSub.Text;
        if (m.CaminhoArquivo.Length == 0 || !File.Exists(m.CaminhoArquivo))
        {
            LbSub.Text = "Baixando o vídeo...";
            bool ok = await BaixarMidia(m, mostrarModal: true);
            // With an open conversation its subtitle is redrawn, otherwise the saved text is put
            // back.
            if (Atual != null) MostrarSubtitulo(Atual);
            else LbSub.Text = anterior;
            if (!ok) return;
        }
        // Checks again, because a successful download is not trusted to have left a usable file.
        if (m.CaminhoArquivo.Length == 0 || !File.Exists(m.CaminhoArquivo)) return;

        Conversas? conv = Cache.Conversas.GetValueOrDefault(m.ChatId) ?? Atual;
        JanelaVideo?.Close();
        JanelaVideo = new VisualizadorVideo(m.CaminhoArquivo, conv?.Titulo ?? "WhatsApp");
        JanelaVideo.Show(Dono);
    }

    /// <summary>Abre um PDF baixado no visualizador de PDF.</summary>
    void AbrirPdf(Mensagens m)
    {
        try
        {
            // The collection initializer adds the path to the viewer's existing list, and Show
            // opens a non-modal window.
            VisualizadorPdf? janela = new(false)
            {
                Text = m.NomeArquivo.Length > 0 ? m.NomeArquivo : "PDF",
                ListcaminhosPdf = { m.CaminhoArquivo }
            };
            janela.Show(Dono);
        }
        catch (Exception erro)
        {
            MessageBox.Show(erro.Message, "Não foi possível abrir o PDF",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>Baixa o arquivo da mensagem se preciso e abre com o programa padrão do Windows.</summary>
    async System.Threading.Tasks.Task AbrirArquivo(Mensagens m)
    {
        // BaixarMidia is always called here, and the method goes on if it succeeds or if a file is
        // already present.
        if (!await BaixarMidia(m, mostrarModal: true) &&
            (m.CaminhoArquivo.Length == 0 || !File.Exists(m.CaminhoArquivo))) return;

        // PDFs open in the internal viewer, and all other files open with the shell's default
        // program.
        if (m.CaminhoArquivo.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) && File.Exists(m.CaminhoArquivo))
        {
            AbrirPdf(m);
            return;
        }

        try
        {
            Process.Start(new ProcessStartInfo(m.CaminhoArquivo) { UseShellExecute = true });
        }
        catch (Exception erro)
        {
            MessageBox.Show(erro.Message, "Não foi possível abrir o arquivo",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// Disposing components also releases TimerPoll, which was created inside that container.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Panels are docked in reverse order of addition, so Painel and Lista, added first with Fill,
    /// take the space left after the header, footer and top bars. Lista is OwnerDrawFixed, so its
    /// 62-pixel items are drawn by a DrawItem handler.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.PnlEsquerda = new Panel();
        this.Lista = new System.Windows.Forms.ListBox();
        this.PnlTopoEsq = new Panel();
        this.BtNova = new System.Windows.Forms.Button();
        this.TxtBusca = new System.Windows.Forms.TextBox();
        this.LbStatus = new System.Windows.Forms.Label();
        this.CmbConta = new System.Windows.Forms.ComboBox();
        this.PnlDireita = new Panel();
        this.Painel = new PainelMensagens();
        this.PnlRodape = new Panel();
        this.BtEnviar = new System.Windows.Forms.Button();
        this.TxtMsg = new System.Windows.Forms.TextBox();
        this.BtAnexo = new System.Windows.Forms.Button();
        this.PnlCabecalho = new Panel();
        this.LbSub = new System.Windows.Forms.Label();
        this.LbNome = new System.Windows.Forms.Label();
        this.TimerPoll = new System.Windows.Forms.Timer(this.components);
        this.PnlEsquerda.SuspendLayout();
        this.PnlTopoEsq.SuspendLayout();
        this.PnlDireita.SuspendLayout();
        this.PnlRodape.SuspendLayout();
        this.PnlCabecalho.SuspendLayout();
        this.SuspendLayout();
        //
        // PnlEsquerda
        //
        this.PnlEsquerda.BackColor = System.Drawing.Color.FromArgb(17, 27, 33);
        this.PnlEsquerda.Controls.Add(this.Lista);
        this.PnlEsquerda.Controls.Add(this.PnlTopoEsq);
        this.PnlEsquerda.Dock = System.Windows.Forms.DockStyle.Left;
        this.PnlEsquerda.Location = new System.Drawing.Point(0, 0);
        this.PnlEsquerda.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.PnlEsquerda.Name = "PnlEsquerda";
        this.PnlEsquerda.Size = new System.Drawing.Size(400, 933);
        this.PnlEsquerda.TabIndex = 1;
        //
        // Lista
        //
        this.Lista.BackColor = System.Drawing.Color.FromArgb(17, 27, 33);
        this.Lista.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.Lista.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Lista.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.Lista.IntegralHeight = false;
        this.Lista.ItemHeight = 62;
        this.Lista.Location = new System.Drawing.Point(0, 123);
        this.Lista.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.Lista.Name = "Lista";
        this.Lista.Size = new System.Drawing.Size(400, 810);
        this.Lista.TabIndex = 0;
        //
        // PnlTopoEsq
        //
        this.PnlTopoEsq.BackColor = System.Drawing.Color.FromArgb(32, 44, 51);
        this.PnlTopoEsq.Controls.Add(this.BtNova);
        this.PnlTopoEsq.Controls.Add(this.TxtBusca);
        this.PnlTopoEsq.Controls.Add(this.LbStatus);
        this.PnlTopoEsq.Controls.Add(this.CmbConta);
        this.PnlTopoEsq.Dock = System.Windows.Forms.DockStyle.Top;
        this.PnlTopoEsq.Location = new System.Drawing.Point(0, 0);
        this.PnlTopoEsq.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.PnlTopoEsq.Name = "PnlTopoEsq";
        this.PnlTopoEsq.Size = new System.Drawing.Size(400, 123);
        this.PnlTopoEsq.TabIndex = 1;
        //
        // BtNova
        //
        this.BtNova.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.BtNova.Location = new System.Drawing.Point(320, 48);
        this.BtNova.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.BtNova.Name = "BtNova";
        this.BtNova.Size = new System.Drawing.Size(69, 37);
        this.BtNova.TabIndex = 0;
        this.BtNova.Text = "Nova";
        //
        // TxtBusca
        //
        this.TxtBusca.BackColor = System.Drawing.Color.FromArgb(17, 27, 33);
        this.TxtBusca.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.TxtBusca.Font = new System.Drawing.Font("Segoe UI", 10.5F);
        this.TxtBusca.ForeColor = System.Drawing.Color.White;
        this.TxtBusca.Location = new System.Drawing.Point(11, 50);
        this.TxtBusca.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.TxtBusca.Name = "TxtBusca";
        this.TxtBusca.PlaceholderText = "Pesquisar conversa ou número";
        this.TxtBusca.Size = new System.Drawing.Size(299, 31);
        this.TxtBusca.TabIndex = 1;
        //
        // LbStatus
        //
        this.LbStatus.AutoEllipsis = true;
        this.LbStatus.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.LbStatus.ForeColor = System.Drawing.Color.Silver;
        this.LbStatus.Location = new System.Drawing.Point(158, 11);
        this.LbStatus.Name = "LbStatus";
        this.LbStatus.Size = new System.Drawing.Size(231, 33);
        this.LbStatus.TabIndex = 2;
        this.LbStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // CmbConta
        //
        this.CmbConta.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.CmbConta.Font = new System.Drawing.Font("Segoe UI", 10F);
        this.CmbConta.Location = new System.Drawing.Point(11, 11);
        this.CmbConta.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.CmbConta.Name = "CmbConta";
        this.CmbConta.Size = new System.Drawing.Size(137, 31);
        this.CmbConta.TabIndex = 3;
        //
        // PnlDireita
        //
        this.PnlDireita.BackColor = System.Drawing.Color.FromArgb(11, 20, 26);
        this.PnlDireita.Controls.Add(this.Painel);
        this.PnlDireita.Controls.Add(this.PnlRodape);
        this.PnlDireita.Controls.Add(this.PnlCabecalho);
        this.PnlDireita.Dock = System.Windows.Forms.DockStyle.Fill;
        this.PnlDireita.Location = new System.Drawing.Point(400, 0);
        this.PnlDireita.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.PnlDireita.Name = "PnlDireita";
        this.PnlDireita.Size = new System.Drawing.Size(857, 933);
        this.PnlDireita.TabIndex = 0;
        //
        // Painel
        //
        this.Painel.BackColor = System.Drawing.Color.FromArgb(11, 20, 26);
        this.Painel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Painel.EstaTranscrevendo = null;
        this.Painel.Extras = null;
        this.Painel.Location = new System.Drawing.Point(0, 75);
        this.Painel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.Painel.Name = "Painel";
        this.Painel.SeloDe = null;
        this.Painel.Size = new System.Drawing.Size(857, 765);
        this.Painel.TabIndex = 0;
        this.Painel.TabStop = false;
        //
        // PnlRodape
        //
        this.PnlRodape.BackColor = System.Drawing.Color.FromArgb(32, 44, 51);
        this.PnlRodape.Controls.Add(this.BtEnviar);
        this.PnlRodape.Controls.Add(this.TxtMsg);
        this.PnlRodape.Controls.Add(this.BtAnexo);
        this.PnlRodape.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.PnlRodape.Location = new System.Drawing.Point(0, 840);
        this.PnlRodape.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.PnlRodape.Name = "PnlRodape";
        this.PnlRodape.Size = new System.Drawing.Size(857, 93);
        this.PnlRodape.TabIndex = 1;
        //
        // BtEnviar
        //
        this.BtEnviar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.BtEnviar.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
        this.BtEnviar.Location = new System.Drawing.Point(750, 19);
        this.BtEnviar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.BtEnviar.Name = "BtEnviar";
        this.BtEnviar.Size = new System.Drawing.Size(96, 56);
        this.BtEnviar.TabIndex = 0;
        this.BtEnviar.Text = "Enviar";
        //
        // TxtMsg
        //
        this.TxtMsg.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.TxtMsg.BackColor = System.Drawing.Color.FromArgb(42, 57, 66);
        this.TxtMsg.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.TxtMsg.Font = new System.Drawing.Font("Segoe UI", 11F);
        this.TxtMsg.ForeColor = System.Drawing.Color.White;
        this.TxtMsg.Location = new System.Drawing.Point(112, 13);
        this.TxtMsg.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.TxtMsg.Multiline = true;
        this.TxtMsg.Name = "TxtMsg";
        this.TxtMsg.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.TxtMsg.Size = new System.Drawing.Size(629, 67);
        this.TxtMsg.TabIndex = 1;
        //
        // BtAnexo
        //
        this.BtAnexo.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.BtAnexo.Location = new System.Drawing.Point(11, 19);
        this.BtAnexo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.BtAnexo.Name = "BtAnexo";
        this.BtAnexo.Size = new System.Drawing.Size(91, 56);
        this.BtAnexo.TabIndex = 2;
        this.BtAnexo.Text = "Anexar";
        //
        // PnlCabecalho
        //
        this.PnlCabecalho.BackColor = System.Drawing.Color.FromArgb(32, 44, 51);
        this.PnlCabecalho.Controls.Add(this.LbSub);
        this.PnlCabecalho.Controls.Add(this.LbNome);
        this.PnlCabecalho.Dock = System.Windows.Forms.DockStyle.Top;
        this.PnlCabecalho.Location = new System.Drawing.Point(0, 0);
        this.PnlCabecalho.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.PnlCabecalho.Name = "PnlCabecalho";
        this.PnlCabecalho.Size = new System.Drawing.Size(857, 75);
        this.PnlCabecalho.TabIndex = 2;
        //
        // LbSub
        //
        this.LbSub.AutoEllipsis = true;
        this.LbSub.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.LbSub.ForeColor = System.Drawing.Color.Silver;
        this.LbSub.Location = new System.Drawing.Point(16, 41);
        this.LbSub.Name = "LbSub";
        this.LbSub.Size = new System.Drawing.Size(800, 27);
        this.LbSub.TabIndex = 0;
        //
        // LbNome
        //
        this.LbNome.AutoEllipsis = true;
        this.LbNome.Font = new System.Drawing.Font("Segoe UI", 11.5F, System.Drawing.FontStyle.Bold);
        this.LbNome.ForeColor = System.Drawing.Color.White;
        this.LbNome.Location = new System.Drawing.Point(16, 8);
        this.LbNome.Name = "LbNome";
        this.LbNome.Size = new System.Drawing.Size(800, 35);
        this.LbNome.TabIndex = 1;
        //
        // TimerPoll
        //
        this.TimerPoll.Interval = 3000;
        //
        // ChatWhatsApp
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.FromArgb(11, 20, 26);
        this.ClientSize = new System.Drawing.Size(1257, 933);
        this.Controls.Add(this.PnlDireita);
        this.Controls.Add(this.PnlEsquerda);
        this.MinimumSize = new System.Drawing.Size(935, 624);
        this.Name = "ChatWhatsApp";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "WhatsApp";
        this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.PnlEsquerda.ResumeLayout(false);
        this.PnlTopoEsq.ResumeLayout(false);
        this.PnlTopoEsq.PerformLayout();
        this.PnlDireita.ResumeLayout(false);
        this.PnlRodape.ResumeLayout(false);
        this.PnlRodape.PerformLayout();
        this.PnlCabecalho.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    // ------------------------------------------------------------------
    // Implementação de IRodadaHost: deixa as rodadas enviar e receber sem ligarem nas telas abertas.
    // ------------------------------------------------------------------

    CacheWhatsApp IRodadaHost.Cache => Cache;
    /// <summary>
    /// Gives an empty string while there is no Api.
    /// </summary>
    string IRodadaHost.MeuNumero => Api?.MeuNumero ?? "";

    /// <summary>Envia um texto pela conta do chat (cria a conversa e usa a fila, como o resto do módulo).</summary>
    Mensagens? IRodadaHost.EnviarTextoRodada(string chatId, string nome, string texto)
    {
        // Returns null if there is no Api, the form is disposed or the text is blank, and callers
        // must handle that.
        if (Api == null || IsDisposed || texto.Trim().Length == 0) return null;

        Conversas conversa = ObterConversa(chatId, nome);
        Mensagens provisoria = NovaProvisoria(conversa, TipoMensagem.Texto, texto);

        // The provisional is returned before the queue sends it.
        Enfileirar(new ItemSaida
        {
            Prov = provisoria, Conv = conversa, Api = Api, Cache = Cache,
            Texto = texto
        });

        return provisoria;
    }

    /// <summary>Envia um arquivo pela conta do chat (imagem conforme a extensão, demais vão como documento).</summary>
    Mensagens? IRodadaHost.EnviarArquivoRodada(string chatId, string nome, string caminho, string legenda)
    {
        if (Api == null || IsDisposed || !File.Exists(caminho)) return null;

        // Copia para a pasta da conta para o arquivo continuar disponível (a fila trabalha com o caminho).
        string origem = caminho;
        try
        {
            // Copy name example: "local-" plus the first 10 of the GUID's 32 hex digits, "_", and
            // the sanitized file name, as in "local-1a2b3c4d5e_foto.png". If any step fails, the
            // original path is used.
            string pasta = CacheWhatsApp.PastaMidia(Cache.Conta);
            Directory.CreateDirectory(pasta);
            origem = Path.Combine(pasta, "local-" + Guid.NewGuid().ToString("N").Substring(0, 10) + "_" + SemCaracteresInvalidos(Path.GetFileName(caminho)));
            File.Copy(caminho, origem, true);
        }
        catch { origem = caminho; }

        // The extension is taken from the caller's path, and only these four extensions are sent
        // as images.
        string ext = Path.GetExtension(caminho).ToLowerInvariant();
        bool imagem = ext == ".jpg" || ext == ".jpeg" || ext == ".png" || ext == ".webp";
        TipoMensagem tipo = imagem ? TipoMensagem.Imagem : TipoMensagem.Documento;

        Conversas conversa = ObterConversa(chatId, nome);
        Mensagens provisoria = NovaProvisoria(conversa, tipo, legenda);
        provisoria.NomeArquivo = Path.GetFileName(caminho);
        provisoria.CaminhoArquivo = origem;
        // The provisional's own Id serves as its media id until the send completes.
        provisoria.MidiaId = provisoria.Id;

        Enfileirar(new ItemSaida
        {
            Prov = provisoria, Conv = conversa, Api = Api, Cache = Cache,
            Arquivo = origem, Texto = legenda
        });

        return provisoria;
    }

    /// <summary>Garante o download da mídia (reusa o download do cache) — fica no cache, não no componente.</summary>
    async Task<bool> IRodadaHost.BaixarMidiaRodada(Mensagens m)
    {
        if (IsDisposed) return false;

        // Espera um eventual download em curso terminar antes de decidir.
        for (int i = 0; i < 40 && Baixando.Contains(m.Id); i++) await Task.Delay(500);

        // After waiting at most 40 × 500 ms = 20 s, an existing file is accepted, so a download
        // that finished meanwhile is not repeated. Otherwise it downloads with no modal.
        if (m.CaminhoArquivo.Length > 0 && File.Exists(m.CaminhoArquivo)) return true;
        return await BaixarMidia(m, mostrarModal: false);
    }

    /// <summary>Joga o texto lido na mensagem (vira memória das próximas rodadas) e atualiza a tela.</summary>
    void IRodadaHost.AoLerMidia(Mensagens m, string texto)
    {
        // The Transcrita guard stops the read text from being appended more than once.
        if (IsDisposed || texto.Trim().Length == 0 || m.Transcrita) return;

        // Preserva legenda + conteúdo lido (imagem/documento com legenda chegam assim do WhatsApp).
        m.Mensagem = (m.Tipo == TipoMensagem.Imagem || m.Tipo == TipoMensagem.Documento) && m.Mensagem.Length > 0
            ? m.Mensagem + Environment.NewLine + texto
            : texto;
        m.Transcrita = true;
        // Sets the cache's change flag, since the message text was changed.
        Cache.Alterado = true;

        // Redraws only when the message belongs to the conversation on screen.
        if (Atual != null && m.ChatId == Atual.Id) Painel.Atualizar();
    }
}
