/*
 * Edits a pair's sales and purchases in a borderless modal dialog. Each order gets a tab with an
 * embedded EditarPedidos editor, and a footer shows the sale total, the purchase total and their
 * balance. Each editor raises TotalMudou, which refreshes the footer. Saving gathers the commands
 * from every editor and sends them in one transaction call, then marks only the editors that had
 * changes as saved. Every user close goes through Cancelar, and the fechando flag lets the final
 * Close through.
 */
using BrinoNor.Conf;
using BrinoNor.Impressao;

namespace BrinoNor.Acertos;

/// <summary>
/// Venda e compra de um mesmo cliente, cada uma na sua aba, com o saldo do par na parte de baixo.
/// </summary>
internal sealed class EditarPedidoDuplo : Form
{
    private readonly ParDoDia par;
    private readonly TabControl abas = new TabControl();
    private readonly List<EditarPedidos> editores = new List<EditarPedidos>();
    private readonly Label lbVenda = new Label();
    private readonly Label lbCompra = new Label();
    private readonly Label lbSaldo = new Label();
    /// <summary>
    /// Set just before the dialog's own Close call, so that the FormClosing handler does not cancel
    /// that close and re-enter Cancelar.
    /// </summary>
    private bool fechando;

    /// <summary>True quando algum pedido do par foi salvo.</summary>
    public bool Modificou { get; private set; }

    /// <summary>Abre os lançamentos do par e devolve se alguma coisa foi salva.</summary>
    public static bool Abrir(Control dono, ParDoDia par, bool venda, int pedido)
    {
        using EditarPedidoDuplo tela = new EditarPedidoDuplo(par, venda, pedido);
        Sombra.ShowDialogComSombra(tela, dono);
        // Read after the dialog has closed; it is true only if Gravar sent a transaction that
        // succeeded.
        return tela.Modificou;
    }

    private EditarPedidoDuplo(ParDoDia par, bool venda, int pedido)
    {
        this.par = par;
        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.CenterParent;
        ShowInTaskbar = false;
        MaximizeBox = MinimizeBox = false;
        ClientSize = new Size(816, 724);
        Font = new Font("Segoe UI", 10F);
        BackColor = Tela.Azul;

        abas.Location = new Point(3, 3);
        abas.Size = new Size(810, 628);
        abas.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
        abas.Padding = new Point(16, 6);

        foreach (int codigo in par.Vendas)
        {
            AdicionarAba(true, codigo);
        }

        foreach (int codigo in par.Compras)
        {
            AdicionarAba(false, codigo);
        }

        // Finds the tab whose kind and code match the order that was asked for. If none matches,
        // FindIndex gives -1 and Math.Max falls back to the first tab.
        int foco = editores.FindIndex(e => e.Venda == venda && int.TryParse(e.CodVenda, out int cod) && cod == pedido);
        abas.SelectedIndex = Math.Max(0, foco);

        Panel rodape = new Panel
        {
            BackColor = Tela.FundoPainel,
            Location = new Point(3, 634),
            Size = new Size(810, 87),
        };

        ConfigurarTotal(lbVenda, new Point(16, 10), 13F);
        ConfigurarTotal(lbCompra, new Point(16, 40), 13F);
        ConfigurarTotal(lbSaldo, new Point(300, 14), 14F);
        // Overrides the AutoSize set by ConfigurarTotal, so the balance's two-line text sits in a
        // fixed 300x60 box.
        lbSaldo.AutoSize = false;
        lbSaldo.Size = new Size(300, 60);

        Button btSalvar = Botao("SALVAR OS DOIS", new Point(612, 8), new Size(186, 34), Tela.Verde);
        Button btCancelar = Botao("CANCELAR", new Point(612, 46), new Size(186, 34), Tela.BotaoNeutro);
        btSalvar.Click += (_, _) => Salvar();
        btCancelar.Click += (_, _) => Cancelar();

        rodape.Controls.AddRange(new Control[] { lbVenda, lbCompra, lbSaldo, btSalvar, btCancelar });
        Controls.AddRange(new Control[] { abas, rodape });
        // Scaling runs after the child controls are added, so their fixed positions and sizes,
        // written in 96-DPI units, are scaled with the form.
        Tela.EscalarPorDpi(this);

        FormClosing += (_, e) =>
        {
            // Closes that did not come from the user pass through unchanged, and so does the close
            // that follows Salvar or Cancelar.
            if (fechando || e.CloseReason != CloseReason.UserClosing)
            {
                return;
            }
            // The window's close button is turned into Cancelar, which may ask to save and then
            // closes again with fechando set.
            e.Cancel = true;
            Cancelar();
        };
    }

    /// <summary>Cria a aba do pedido com o editor embutido.</summary>
    private void AdicionarAba(bool venda, int codigo)
    {
        // The tab title pads the code to six digits, so order 42 becomes "VENDA 000042".
        TabPage pagina = new TabPage((venda ? "VENDA " : "COMPRA ") + codigo.ToString().PadLeft(6, '0'))
        {
            BackColor = Tela.Azul,
            Padding = new Padding(0),
        };

        EditarPedidos editor = new EditarPedidos { CodVenda = codigo.ToString(), Venda = venda };
        editor.Embutir();
        editor.TotalMudou += AtualizarTotais;
        DateTime data = par.Data;
        editor.TxtCliente.Text = par.Nome;
        editor.DataVendaAnt = data;
        editor.DataVenda.Value = data;
        editor.TxtNumeroVenda.Text = codigo.ToString().PadLeft(6, '0');

        pagina.Controls.Add(editor);
        abas.TabPages.Add(pagina);
        editores.Add(editor);
        editor.Show();
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);

        // Selecting each page in turn makes WinForms create the controls on pages it has not shown
        // yet. The tab picked in the constructor is then restored, and the totals are computed
        // from every editor.
        int aberta = abas.SelectedIndex;
        for (int i = 0; i < abas.TabPages.Count; i++)
        {
            abas.SelectedIndex = i;
        }
        abas.SelectedIndex = aberta;
        AtualizarTotais();
    }

    /// <summary>Recalcula os dois totais e o saldo do par.</summary>
    private void AtualizarTotais()
    {
        // The balance is sales minus purchases. For example, sales of 150 and purchases of 90 give
        // 60, shown in green; a negative balance shows its absolute value in orange.
        decimal venda = editores.Where(e => e.Venda).Sum(e => e.Total);
        decimal compra = editores.Where(e => !e.Venda).Sum(e => e.Total);
        decimal saldo = venda - compra;

        lbVenda.Text = "VENDA   R$ " + Tela.Moeda(venda);
        lbVenda.ForeColor = Tela.ValorVerde;
        lbCompra.Text = "COMPRA   R$ " + Tela.Moeda(compra);
        lbCompra.ForeColor = Tela.ValorLaranja;
        lbSaldo.Text = PedidoDetalhado.RotuloSaldo(saldo) + "\nR$ " + Tela.Moeda(Math.Abs(saldo));
        lbSaldo.ForeColor = saldo == 0 ? Tela.ValorBranco : saldo > 0 ? Tela.ValorVerde : Tela.ValorLaranja;
    }

    /// <summary>Grava todos os pedidos de uma vez. Só grava os que foram alterados.</summary>
    private bool Gravar()
    {
        List<string> comandos = new List<string>();
        List<EditarPedidos> alterados = new List<EditarPedidos>();

        foreach (EditarPedidos editor in editores)
        {
            // A null result means the editor could not be read, and the whole save stops before
            // anything is sent. An empty list means that editor has nothing to save.
            List<string>? partes = editor.ComandosParaGravar();
            if (partes == null)
            {
                Global.Aviso("Um dos pedidos não pôde ser lido. Feche e abra a tela de novo.");
                return false;
            }
            if (partes.Count == 0)
            {
                continue;
            }
            comandos.AddRange(partes);
            alterados.Add(editor);
        }

        // When nothing changed, this counts as success without a database call, and Modificou
        // stays false.
        if (comandos.Count == 0)
        {
            return true;
        }

        // Every editor's commands go in one call. On failure, no editor is marked as saved, so
        // their pending changes remain.
        if (!MySql.WriteMySqlTransaction(comandos, 1))
        {
            return false;
        }

        foreach (EditarPedidos editor in alterados)
        {
            // Only editors that contributed commands are told they were saved.
            editor.Gravou();
        }
        Modificou = true;
        return true;
    }

    private void Salvar()
    {
        // On a failed save the dialog stays open with the edits intact.
        if (!Gravar())
        {
            return;
        }
        fechando = true;
        Close();
    }

    private void Cancelar()
    {
        // The user is asked only when some editor has pending changes. Yes saves and closes, but
        // stays open if the save fails. No closes without saving, and Cancel keeps the dialog
        // open.
        if (editores.Any(e => e.TemAlteracao))
        {
            DialogResult r = MessageBox.Show("Deseja salvar as alterações feitas nos pedidos?", "CalteNia avisa",
                MessageBoxButtons.YesNoCancel);
            if (r == DialogResult.Cancel)
            {
                return;
            }
            if (r == DialogResult.Yes && !Gravar())
            {
                return;
            }
        }
        fechando = true;
        Close();
    }

    private static void ConfigurarTotal(Label lb, Point local, float tamanho)
    {
        lb.AutoSize = true;
        lb.Location = local;
        lb.Font = new Font("Segoe UI", tamanho, FontStyle.Bold);
        lb.BackColor = Color.Transparent;
        lb.ForeColor = Color.White;
    }

    /// <summary>
    /// Font, size and position are set here, and the remaining look comes from Tela.EstilizarBotao
    /// with the given color.
    /// </summary>
    private static Button Botao(string texto, Point local, Size tamanho, Color cor)
    {
        Button b = new Button { Text = texto, Location = local, Size = tamanho, Font = new Font("Segoe UI", 10F, FontStyle.Bold) };
        Tela.EstilizarBotao(b, cor);
        return b;
    }
}
