/*
 * A dialog for editing the price-table request message and choosing its recipients. The message
 * defaults to the saved template, or to a built-in one when the config is empty. The caller reads
 * `Mensagem` after OK. Choosing suppliers opens `TelaFornecedoresCotacao` and hands its result to
 * the gestor at once, then refreshes the recipient label and the state of the Enviar button.
 * `FormClosing` blocks an OK close that has no message text or no chosen supplier.
 */
using System.Drawing;

namespace BrinoNor.WhatsApp;

/// <summary>Pede a tabela de preços aos fornecedores escolhidos (botão “Pedir a tabela de preços”).</summary>
internal sealed class TelaPedirTabela : Form
{
    private readonly TextBox txtMsg;
    private readonly Label lbPara;
    private readonly RodadaGestor g;

    /// <summary>
    /// Trimmed text, so a message made only of whitespace counts as empty in the closing check.
    /// </summary>
    public string Mensagem => txtMsg.Text.Trim();

    public TelaPedirTabela(RodadaGestor gestor)
    {
        g = gestor;
        Text = "Pedir a tabela de preços";
        Size = new Size(620, 420);
        MinimumSize = new Size(480, 360);
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = MaximizeBox = false;
        BackColor = Tela.FundoPainel;
        ForeColor = Color.White;
        Font = new Font("Segoe UI", 10f);

        var aviso = new Label { Text = "Mensagem que vai para cada fornecedor ({saudacao} vira bom dia/boa tarde/boa noite e {nome} o primeiro nome dele):", Dock = DockStyle.Top, Height = 46, Padding = new Padding(10, 8, 10, 0) };
        txtMsg = new TextBox { Multiline = true, Dock = DockStyle.Fill, BorderStyle = BorderStyle.FixedSingle, BackColor = Tela.FundoCampo, ForeColor = Color.White, ScrollBars = ScrollBars.Vertical, Text = string.IsNullOrWhiteSpace(g.Config.MsgPedirTabela) ? "{saudacao}, {nome}! Pode me mandar a sua tabela de preços de hoje? Obrigado 😊" : g.Config.MsgPedirTabela };

        var corpo = new Panel { Dock = DockStyle.Fill, Padding = new Padding(10, 0, 10, 6) };
        corpo.Controls.Add(txtMsg);

        var meio = new Panel { Dock = DockStyle.Bottom, Height = 70, Padding = new Padding(10, 4, 10, 4) };
        lbPara = new Label { Dock = DockStyle.Fill, ForeColor = Tela.TextoSuave };
        var escolher = new Button { Text = "Escolher fornecedores…", Size = new Size(190, 32), Dock = DockStyle.Right };
        Tela.EstilizarBotao(escolher);
        // `escolher` is added last, so it docks right first, and `lbPara` fills the remaining
        // width.
        meio.Controls.Add(lbPara); meio.Controls.Add(escolher);

        var rodape = new Panel { Dock = DockStyle.Bottom, Height = 56, Padding = new Padding(10) };
        var padrao = new Button { Text = "Mensagem padrão", Size = new Size(150, 34), Dock = DockStyle.Left };
        var ok = new Button { Text = "Enviar", Size = new Size(110, 34), Dock = DockStyle.Right, DialogResult = DialogResult.OK };
        var cancelar = new Button { Text = "Cancelar", Size = new Size(100, 34), Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
        Tela.EstilizarBotao(padrao); Tela.EstilizarBotao(ok, Tela.Verde); Tela.EstilizarBotao(cancelar);
        rodape.Controls.AddRange([padrao, cancelar, new Panel { Width = 8, Dock = DockStyle.Right }, ok]);

        // Docking order here is `aviso` at the top, `rodape` at the bottom, `meio` just above
        // `rodape`, and `corpo` filling the rest.
        Controls.Add(corpo); Controls.Add(meio); Controls.Add(rodape); Controls.Add(aviso);
        CancelButton = cancelar;

        // Resets to the built-in template, not to the template saved in the config.
        padrao.Click += (_, _) => txtMsg.Text = "{saudacao}, {nome}! Pode me mandar a sua tabela de preços de hoje? Obrigado 😊";
        escolher.Click += (_, _) =>
        {
            using var t = new TelaFornecedoresCotacao(g.Config.CotacaoFornecedores);
            // The picker starts from the configured codes. Its result is passed to the gestor as
            // soon as the picker closes with OK, even if this dialog is later cancelled.
            if (Sombra.ShowDialogComSombra(t, this) == DialogResult.OK) { g.DefinirFornecedoresDaCotacao(t.Escolhidos); MostrarPara(ok); }
        };
        FormClosing += (_, e) =>
        {
            // Cancelling or closing without OK skips the checks.
            if (DialogResult != DialogResult.OK) return;
            if (Mensagem.Length == 0) { MessageBox.Show("Escreva a mensagem.", "Cotação"); e.Cancel = true; return; }
            // The check reads the configured code list, not the label, so it can pass even when
            // the label shows no names.
            if (g.Config.CotacaoFornecedores.Count == 0) { MessageBox.Show("Escolha pelo menos um fornecedor.", "Cotação"); e.Cancel = true; }
        };
        MostrarPara(ok);
    }

    private void MostrarPara(Button ok)
    {
        var esc = new HashSet<int>(); foreach (int c in g.Config.CotacaoFornecedores) esc.Add(c);
        var nomes = new List<string>();
        // If the lookup fails, the error is swallowed and `nomes` stays empty. The label then says
        // no supplier has been chosen, and Enviar is disabled. Chosen codes that are not among the
        // suppliers with a phone number are never named.
        try { nomes = [.. RodadaGestor.FornecedoresComCelular().Where(f => esc.Contains(f.codigo)).Select(f => f.nome)]; } catch { }
        // At most 12 names are listed. With 15 names, the first 12 are joined and followed by " e
        // mais 3".
        lbPara.Text = nomes.Count == 0 ? "Nenhum fornecedor escolhido ainda."
            : $"Vai para {nomes.Count} fornecedor(es): " + string.Join(", ", nomes.Take(12)) + (nomes.Count > 12 ? $" e mais {nomes.Count - 12}" : "") + ".";
        // Enviar is enabled only when at least one chosen code matched a listed supplier.
        ok.Enabled = nomes.Count > 0;
    }
}
