/*
 * Two dialogs for the spreadsheet screen. DialogoWhatsApp lets the user pick a destination either
 * by searching the client list by code or name or by typing a phone number; it closes with OK only
 * once at least 10 digits are present, and the caller then reads Numero, Mensagem and Destino.
 * TelaLocalizar searches the sheet behind a GradeFolha. Encontradas scans every stored cell,
 * optionally limited to the selection captured when the dialog opened, skips hidden rows and
 * columns, and returns hits in row-then-column order. Proxima, Lista, Trocar and TrocarTudo all
 * build on that list, and edits go back through the grid's DefinirEntrada and DefinirEntradas.
 */
using System;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MySqlConnector;

namespace BrinoNor.PlanilhaOnline;

/// <summary>
/// Escolher para qual número mandar a mensagem pelo WhatsApp: procura o cliente enquanto digita (nome ou código) e
/// há campo para digitar o número na mão. Se já vier com 55 na frente, é tirado.
/// </summary>
internal sealed class DialogoWhatsApp : Form
{
    private readonly List<Cadastro> clientes;
    private readonly TextBox txtBusca;
    private readonly ListBox lista;
    private readonly TextBox txtNumero;
    private readonly TextBox txtMensagem;
    private readonly Label lbCliente;
    /// <summary>
    /// The current search hits, kept index-aligned with the items of lista so that a selected index
    /// maps straight back to a Cadastro.
    /// </summary>
    private List<Cadastro> achados;

    public string Numero
    {
        get
        {
            // Keeps only digits and drops a leading 55 only when there are at least 12 digits. For
            // example, "+55 (11) 98765-4321" gives 5511987654321, which becomes 11987654321, while
            // a 10-digit number starting with 55 is kept whole.
            string d = new(txtNumero.Text.Where(char.IsDigit).ToArray());
            return d.Length >= 12 && d.StartsWith("55") ? d[2..] : d;
        }
    }
    public string Mensagem => txtMensagem.Text.Trim();
    /// <summary>
    /// Either the chosen client's name or the typed number text; it stays empty until one of them
    /// is set.
    /// </summary>
    public string Destino { get; private set; } = "";

    public DialogoWhatsApp(List<Cadastro> clientes, string mensagem)
    {
        this.clientes = clientes;
        achados = new List<Cadastro>();
        Text = "Mandar pelo WhatsApp"; StartPosition = FormStartPosition.CenterParent;
        FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = MinimizeBox = false; ShowIcon = false;
        AutoSize = true; AutoSizeMode = AutoSizeMode.GrowAndShrink;
        BackColor = Tela.FundoPainel; ForeColor = Color.White; Font = new Font("Segoe UI", 10f);
        TextBox Caixa(int w, int h = 0) => new() { Width = w, Height = h > 0 ? h : 26, Multiline = h > 0, BackColor = Tela.FundoCampo, ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
        txtBusca = Caixa(420);
        lista = new ListBox { Width = 420, Height = 150, BackColor = Tela.FundoCampo, ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
        lbCliente = new Label { AutoSize = true, ForeColor = Color.Silver, Margin = new Padding(0, 6, 0, 0) };
        txtNumero = Caixa(200);
        txtMensagem = Caixa(420, 70);
        txtMensagem.Text = mensagem;
        var enviar = new Button { Text = "Enviar", Size = new Size(110, 38), Margin = new Padding(0, 12, 6, 0) };
        var cancelar = new Button { Text = "Cancelar", Size = new Size(110, 38), DialogResult = DialogResult.Cancel, Margin = new Padding(0, 12, 0, 0) };
        Tela.EstilizarBotao(enviar, Tela.Verde); Tela.EstilizarBotao(cancelar);
        var bts = new FlowLayoutPanel { AutoSize = true, Margin = new Padding(0) };
        bts.Controls.AddRange([enviar, cancelar]);
        var painel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(18, 4, 18, 14) };
        painel.Controls.AddRange([Rotulo("Cliente (nome ou código) ou o número"), txtBusca, lista, lbCliente,
            Rotulo("Número (com DDD)"), txtNumero, Rotulo("Mensagem"), txtMensagem, bts]);
        Controls.Add(painel);
        CancelButton = cancelar;
        txtBusca.TextChanged += Busca_TextChanged;
        txtBusca.KeyDown += Busca_KeyDown;
        lista.SelectedIndexChanged += Lista_SelectedIndexChanged;
        lista.DoubleClick += Lista_DoubleClick;
        enviar.Click += Enviar_Click;
    }

    private void Procurar()
    {
        // Both the search text and each client's name plus Outro go through SemAcento and
        // ToUpperInvariant, so they are compared on the same normalized form.
        string busca = MotorFormulas.SemAcento(txtBusca.Text.Trim()).ToUpperInvariant();
        // Digitando um número de telefone (só aparecem as marcas do telefone ( ) - +), ele é o destino.
        string soDigitos = new(txtBusca.Text.Where(char.IsDigit).ToArray());
        // The text counts as a phone number only when every non-space character other than ( ) - +
        // is a digit and there are at least 10 of them. For example, "(11) 98765-4321" has 11
        // digits and 11 counted characters, so it is copied into the number box; "Ana 1234567890"
        // fails.
        if (soDigitos.Length >= 10 && soDigitos.Length == txtBusca.Text.Count(ch => !char.IsWhiteSpace(ch) && ch != '(' && ch != ')' && ch != '-' && ch != '+'))
        {
            txtNumero.Text = txtBusca.Text.Trim();
            Destino = txtNumero.Text;
        }
        // An empty search clears the hits. Otherwise a client matches on an exact code string or
        // on a substring of its normalized name and Outro, and at most 30 matches are kept.
        achados = busca.Length == 0
            ? new List<Cadastro>()
            : clientes.Where(c => c.Codigo.ToString() == busca || MotorFormulas.SemAcento(c.Nome + " " + c.Outro).ToUpperInvariant().Contains(busca)).Take(30).ToList();
        // BeginUpdate and EndUpdate make the list redraw once after the whole refill.
        lista.BeginUpdate();
        lista.Items.Clear();
        foreach (Cadastro c in achados)
            lista.Items.Add($"{c.Codigo}  {c.Nome}{(c.Outro.Length > 0 ? "  (" + c.Outro + ")" : string.Empty)}");
        lista.EndUpdate();
    }

    private void Escolher()
    {
        // SelectedIndex is -1 when nothing is selected; the upper bound also guards against the
        // list and achados getting out of step.
        if (lista.SelectedIndex < 0 || lista.SelectedIndex >= achados.Count) return;
        Cadastro cli = achados[lista.SelectedIndex];
        string celular = string.Empty;
        // Any exception from the lookup is swallowed and leaves celular empty, so the warning
        // label asks the user to type the number.
        try { celular = BancoFolha.CelularDoCliente(cli.Codigo); } catch { }
        txtNumero.Text = celular;
        Destino = cli.Nome;
        lbCliente.Text = celular.Length > 0 ? cli.Nome + ": " + celular : "⚠ " + cli.Nome + " não tem celular no cadastro: digite o número";
    }

    private void Confirmar()
    {
        // At least 10 digits are required, that is, an area code plus the number.
        if (Numero.Length < 10)
        {
            MessageBox.Show("Escolha um cliente com celular ou digite o número com DDD.", "Planilha");
            return;
        }
        // When no client was chosen and no phone was typed into the search box, the raw text of
        // the number box becomes the destination.
        if (Destino.Length == 0) Destino = txtNumero.Text;
        DialogResult = DialogResult.OK;
        Close();
    }

    private void Enviar_Click(object s, EventArgs e) => Confirmar();

    internal static Label Rotulo(string t) => new() { Text = t, AutoSize = true, ForeColor = Color.Silver, Margin = new Padding(0, 10, 0, 3) };

    private void Busca_TextChanged(object s, EventArgs e) => Procurar();

    private void Busca_KeyDown(object s, KeyEventArgs e)
    {
        // The Down arrow moves into the list and selects the first item. That fires
        // SelectedIndexChanged and therefore Escolher; SuppressKeyPress keeps the key from acting
        // in the text box.
        if (e.KeyCode == Keys.Down && lista.Items.Count > 0)
        {
            e.SuppressKeyPress = true;
            lista.Focus();
            lista.SelectedIndex = 0;
        }
    }

    private void Lista_SelectedIndexChanged(object s, EventArgs e) => Escolher();

    private void Lista_DoubleClick(object s, EventArgs e)
    {
        Escolher();
        // After a double-click the client is already filled in, so focus jumps to the message.
        txtMensagem.Focus();
    }
}

/// <summary>Localizar e substituir.</summary>
internal sealed class TelaLocalizar : Form
{
    private readonly GradeFolha grade;
    /// <summary>
    /// The selection is captured once, at construction, so selecting other cells later does not
    /// change the "only selected cells" scope.
    /// </summary>
    private readonly (int l1, int c1, int l2, int c2) selecao;
    private readonly TextBox txtBusca = Caixa();
    private readonly TextBox txtTroca = Caixa();
    private readonly CheckBox ckMaiusc = Marca("Diferenciar maiúsculas e minúsculas");
    private readonly CheckBox ckInteira = Marca("A célula inteira (não um pedaço)");
    private readonly CheckBox ckFormulas = Marca("Procurar também dentro das fórmulas");
    private readonly ComboBox cbOnde = new()
    {
        DropDownStyle = ComboBoxStyle.DropDownList, Width = 200,
        BackColor = Tela.FundoCampo, ForeColor = Color.White, FlatStyle = FlatStyle.Flat
    };
    private readonly Label lbResultado = new()
    {
        AutoSize = true, ForeColor = Color.Silver, MaximumSize = new Size(470, 0), Margin = new Padding(0, 10, 0, 0)
    };

    public TelaLocalizar(GradeFolha grade, bool substituir)
    {
        this.grade = grade;
        selecao = grade.Selecao;
        Text = "Localizar e substituir";
        StartPosition = FormStartPosition.Manual;
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        ShowInTaskbar = false;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        BackColor = Tela.FundoPainel;
        ForeColor = Color.White;
        Font = new Font("Segoe UI", 10f);
        KeyPreview = true;

        FlowLayoutPanel painel = new()
        {
            AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(16, 6, 16, 10)
        };
        // A single-cell selection counts as no selection, and the scope defaults to the whole tab
        // in that case.
        bool temSelecao = selecao.l1 != selecao.l2 || selecao.c1 != selecao.c2;
        cbOnde.Items.AddRange(["Nesta aba", "Só nas células selecionadas"]);
        cbOnde.SelectedIndex = temSelecao ? 1 : 0;

        // Icons are sized for the form's DPI.
        int px = IconesFolha.Px(this.DeviceDpi, 16);
        static Button Botao(string t, string icone, Color? cor = null, int w = 150, int px = 0)
        {
            // When an icon is present, a leading space separates the text from the image.
            Button b = new() { Text = icone == null ? t : " " + t, Size = new Size(w, 34), Margin = new Padding(0, 0, 8, 6), TextImageRelation = TextImageRelation.ImageBeforeText };
            if (icone != null) b.Image = IconesFolha.Icone(icone, px);
            Tela.EstilizarBotao(b, cor);
            return b;
        }
        Button bProx = Botao("Localizar próxima", "search", Tela.Azul, 170, px);
        Button bTodas = Botao("Mostrar todas", null, null, 160, px);
        Button bTrocar = Botao("Substituir", "replace", null, 130, px);
        Button bTrocarTudo = Botao("Substituir tudo", null, Tela.Laranja, 150, px);
        Button bFechar = Botao("Fechar", null, null, 100, px);

        static Label R(string t) => new() { Text = t, AutoSize = true, ForeColor = Color.Silver, Margin = new Padding(0, 8, 0, 3) };

        painel.Controls.AddRange([R("Procurar"), txtBusca, R("Trocar por"), txtTroca,
            Linha([new Label { Text = "Onde:", AutoSize = true, Margin = new Padding(0, 5, 8, 0) }, cbOnde]),
            ckMaiusc, ckInteira, ckFormulas,
            Linha([bProx, bTodas]), Linha([bTrocar, bTrocarTudo, bFechar]), lbResultado]);
        Controls.Add(painel);
        AcceptButton = bProx;

        static FlowLayoutPanel Linha(Control[] itens)
        {
            FlowLayoutPanel f = new() { AutoSize = true, FlowDirection = FlowDirection.LeftToRight, WrapContents = false, Margin = new Padding(0, 8, 0, 0) };
            f.Controls.AddRange(itens);
            return f;
        }

        bProx.Click += (s, e) => Proxima();
        bTodas.Click += (s, e) => Lista();
        bTrocar.Click += (s, e) => Trocar();
        bTrocarTudo.Click += (s, e) => TrocarTudo();
        bFechar.Click += (s, e) => Close();
        // KeyPreview lets the form see these keys before the focused control does: Esc closes the
        // dialog and F3 finds the next hit.
        KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) { e.SuppressKeyPress = true; Close(); } else if (e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; Proxima(); } };
        // In replace mode with search text already present, focus goes straight to the "replace
        // with" box.
        Shown += (s, e) => (substituir && txtBusca.Text.Length > 0 ? txtTroca : txtBusca).Focus();
    }

    private static TextBox Caixa() => new() { Width = 340, BackColor = Tela.FundoCampo, ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle };

    private static CheckBox Marca(string t) => new() { Text = t, AutoSize = true, Margin = new Padding(0, 4, 0, 0) };

    /// <summary>Preenche o que procurar, se vier texto, e seleciona a caixa.</summary>
    public void Procurar(string texto)
    {
        if (texto.Length > 0) txtBusca.Text = texto;
        txtBusca.SelectAll();
    }

    private bool Pega(string s)
    {
        string busca = txtBusca.Text;
        // Case-sensitive matching is ordinal; otherwise it ignores case using the current culture.
        StringComparison c = ckMaiusc.Checked ? StringComparison.Ordinal : StringComparison.CurrentCultureIgnoreCase;
        // The whole-cell option compares trimmed text, so surrounding spaces are ignored.
        return ckInteira.Checked ? string.Equals(s.Trim(), busca.Trim(), c) : s.Contains(busca, c);
    }

    /// <summary>Acha pela caixa cheia (fórmula, com a marca de procurar nelas) e pelo que aparece.</summary>
    private bool Achou(CelulaFolha cel)
    {
        // A plain cell matches on its entry or on its displayed value. A formula cell matches on
        // its entry only when the formulas box is checked, but it always matches on its displayed
        // value, because && binds tighter than ||.
        if (!cel.EhFormula)
            return Pega(cel.Entrada) || cel.Valor != null && Pega(Valores.Exibir(cel.Valor, cel.Estilo));
        return ckFormulas.Checked && Pega(cel.Entrada) || cel.Valor != null && Pega(Valores.Exibir(cel.Valor, cel.Estilo));
    }

    /// <summary>Células onde achou, por linha e coluna, na ordem de linha e depois de coluna.</summary>
    private List<(int L, int C)> Encontradas()
    {
        if (txtBusca.Text.Length == 0) return [];
        bool soSelecao = cbOnde.SelectedIndex == 1;
        var (l1, c1, l2, c2) = selecao;
        List<(long Chave, int L, int C)> achados = [];
        foreach (KeyValuePair<long, CelulaFolha> par in grade.Folha.Celulas)
        {
            long chave = par.Key;
            CelulaFolha cel = par.Value;
            // The key holds the row above bit 20 and the column in the low 20 bits. For example,
            // (3 << 20) | 5 decodes to row 3, column 5, so sorting by key gives row-then-column
            // order.
            int l = (int)(chave >> 20), c = (int)(chave & 0xFFFFF);
            if (soSelecao && (l < l1 || l > l2 || c < c1 || c > c2)) continue;
            if (grade.Folha.LinhaOculta(l) || grade.Folha.ColunaOculta(c)) continue;
            if (Achou(cel)) achados.Add((chave, l, c));
        }
        // Stored cells are not iterated in a known order, so hits are sorted by key before being
        // returned.
        return [.. achados.OrderBy(a => a.Chave).Select(a => (a.L, a.C))];
    }

    /// <summary>Vai para a próxima célula onde achou.</summary>
    private void Proxima()
    {
        List<(int L, int C)> lugares = Encontradas();
        if (lugares.Count == 0)
        {
            lbResultado.Text = txtBusca.Text.Length == 0 ? "Escreva o que procurar." : "Não achei.";
            return;
        }
        long atual = Folha.Chave(grade.LinhaAtual, grade.ColunaAtual);
        // Takes the first hit whose key is greater than the current cell's. If the cursor is
        // already past every hit, i is -1 and the search wraps to the first one.
        int i = lugares.FindIndex(x => Folha.Chave(x.L, x.C) > atual);
        if (i < 0) i = 0; // Chegou no fim: volta para o começo.
        (int l, int c) = lugares[i];
        grade.SelecionarIntervalo(l, c, l, c);
        // Shows the address together with the position of the hit among all hits, for example "B5
        // (2 de 7)".
        lbResultado.Text = $"{Folha.Endereco(l, c)}  ({i + 1} de {lugares.Count})";
    }

    /// <summary>Lista todas as células onde achou.</summary>
    private void Lista()
    {
        List<(int L, int C)> lugares = Encontradas();
        if (lugares.Count == 0)
        {
            lbResultado.Text = "Não achei.";
            return;
        }
        // At most 40 addresses are listed, followed by an ellipsis when there are more, and the
        // first hit is selected.
        lbResultado.Text = $"{lugares.Count} célula(s): " + string.Join(", ", lugares.Take(40).Select(x => Folha.Endereco(x.L, x.C))) + (lugares.Count > 40 ? "…" : string.Empty);
        grade.SelecionarIntervalo(lugares[0].L, lugares[0].C, lugares[0].L, lugares[0].C);
    }

    /// <summary>A caixa da célula já trocada, ou null se a troca não muda nada.</summary>
    private string Trocado(CelulaFolha cel)
    {
        // Formula cells are left alone unless searching inside formulas is enabled.
        if (cel.EhFormula && !ckFormulas.Checked) return null;
        string s = cel.Entrada, busca = txtBusca.Text;
        if (ckInteira.Checked)
            return Pega(s) ? txtTroca.Text : null;
        // Troca só o pedaço achado, sem mexer no resto da caixa.
        RegexOptions opc = ckMaiusc.Checked ? RegexOptions.None : RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        // Returns null when the hit came only from the displayed value and the entry itself does
        // not contain the text.
        if (!Regex.IsMatch(s, Regex.Escape(busca), opc)) return null;
        return Regex.Replace(s, Regex.Escape(busca), txtTroca.Text.Replace("$", "$$"), opc);
    }

    /// <summary>Troca na célula atual, se for onde achou, e vai para a próxima.</summary>
    private void Trocar()
    {
        if (txtBusca.Text.Length == 0) { lbResultado.Text = "Escreva o que procurar."; return; }
        int l = grade.LinhaAtual, c = grade.ColunaAtual;
        CelulaFolha cel = grade.Folha.Celula(l, c);
        // The current cell is changed only when it is itself a hit; either way the search then
        // moves on.
        if (cel != null && Achou(cel))
        {
            string nova = Trocado(cel);
            if (nova != null)
            {
                grade.DefinirEntrada(l, c, nova);
                lbResultado.Text = $"Trocado em {Folha.Endereco(l, c)}.";
            }
        }
        // Always advances to the next hit after a replacement, or without one if the cell was not
        // a hit.
        Proxima();
    }

    /// <summary>Troca em todas as células onde achou, não os valores das fórmulas.</summary>
    private void TrocarTudo()
    {
        // All new entries are collected first and then applied in a single DefinirEntradas call.
        List<(int L, int C)> lugares = Encontradas();
        List<(int L, int C, string E)> mexidas = [];
        foreach ((int l, int c) in lugares)
        {
            CelulaFolha cel = grade.Folha.Celula(l, c);
            if (cel == null) continue;
            string nova = Trocado(cel);
            if (nova != null) mexidas.Add((l, c, nova));
        }
        int n = mexidas.Count > 0 ? grade.DefinirEntradas(mexidas) : 0;
        // Counts hits that were not changed: formula cells with the formulas box unchecked, or
        // cells that matched only on their displayed value.
        int pularam = lugares.Count - mexidas.Count;
        lbResultado.Text = n == 0
            ? lugares.Count == 0 ? "Não achei." : "Achei, mas só em fórmulas ou no valor calculado (marque \"dentro das fórmulas\")."
            : $"{n} célula(s) trocada(s).{(pularam > 0 ? $" {pularam} não (fórmula ou valor calculado)." : string.Empty)} Ctrl+Z desfaz.";
    }

}
