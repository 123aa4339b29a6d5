/*
 * A dialog for picking which suppliers receive the price-table request, listing only the suppliers
 * that `RodadaGestor.FornecedoresComCelular` returns. The set `marcados` is the single record of
 * what is chosen; the visible `CheckedListBox` is rebuilt from it by `Preencher` whenever the
 * search text changes or a bulk button is pressed. Ticks in the list flow back into `marcados`
 * through `ItemCheck`. The caller seeds the dialog with the current codes and reads `Escolhidos`
 * after OK.
 */
using System.Drawing;

namespace BrinoNor.WhatsApp;

/// <summary>Escolhe quais fornecedores recebem o pedido da tabela de preços (botão “WhatsApp → Fornecedores”).</summary>
internal sealed class TelaFornecedoresCotacao : Form
{
    private readonly TextBox txtProcurar;
    private readonly CheckedListBox lista;
    private readonly Label lbConta;
    private readonly List<(int Codigo, string Nome, string Celular)> todos;
    /// <summary>
    /// Codes can stay here even when no listed supplier matches them, because the set is seeded
    /// straight from the caller's codes.
    /// </summary>
    private readonly HashSet<int> marcados;
    /// <summary>
    /// Set while `Preencher` repopulates the list, so that any `ItemCheck` raised during the
    /// rebuild is ignored and cannot change `marcados`.
    /// </summary>
    private bool preenchendo;

    public List<int> Escolhidos => marcados.Order().ToList();

    public TelaFornecedoresCotacao(IEnumerable<int> atuais)
    {
        txtProcurar = new TextBox { BorderStyle = BorderStyle.FixedSingle, BackColor = Tela.FundoCampo, ForeColor = Color.White, PlaceholderText = "Procurar fornecedor pelo nome…" };
        lista = new CheckedListBox { BorderStyle = BorderStyle.FixedSingle, BackColor = Tela.FundoCampo, ForeColor = Color.White, CheckOnClick = true, IntegralHeight = false };
        lbConta = new Label { AutoSize = true, ForeColor = Tela.TextoSuave };
        Text = "Fornecedores da cotação";
        Size = new Size(560, 640);
        MinimumSize = new Size(420, 400);
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = MaximizeBox = false;
        BackColor = Tela.FundoPainel;
        ForeColor = Color.White;
        Font = new Font("Segoe UI", 10f);

        marcados = new HashSet<int>(atuais);
        // If reading the suppliers fails, the dialog still opens with an empty list after the
        // warning, and the seeded selection is kept.
        try { todos = RodadaGestor.FornecedoresComCelular(); }
        catch (Exception e) { todos = []; MessageBox.Show("Não consegui ler os fornecedores: " + e.Message, "Cotação", MessageBoxButtons.OK, MessageBoxIcon.Warning); }

        var aviso = new Label { Text = "Marque os fornecedores que recebem o pedido da tabela de preços (só aparecem os que têm celular no cadastro):", Dock = DockStyle.Top, Height = 46, Padding = new Padding(10, 8, 10, 0) };
        var topo = new Panel { Dock = DockStyle.Top, Height = 38, Padding = new Padding(10, 4, 10, 6) };
        txtProcurar.Dock = DockStyle.Fill;
        topo.Controls.Add(txtProcurar);

        var meio = new Panel { Dock = DockStyle.Fill, Padding = new Padding(10, 0, 10, 0) };
        lista.Dock = DockStyle.Fill;
        meio.Controls.Add(lista);

        var rodape = new Panel { Dock = DockStyle.Bottom, Height = 56, Padding = new Padding(10) };
        var marcarLista = new Button { Text = "Marcar os da lista", Size = new Size(150, 34), Dock = DockStyle.Left };
        var desmarcar = new Button { Text = "Desmarcar todos", Size = new Size(140, 34), Dock = DockStyle.Left };
        var ok = new Button { Text = "OK", Size = new Size(100, 34), Dock = DockStyle.Right, DialogResult = DialogResult.OK };
        var cancelar = new Button { Text = "Cancelar", Size = new Size(100, 34), Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
        Tela.EstilizarBotao(marcarLista); Tela.EstilizarBotao(desmarcar); Tela.EstilizarBotao(ok, Tela.Azul); Tela.EstilizarBotao(cancelar);
        lbConta.Dock = DockStyle.Left; lbConta.Padding = new Padding(10, 9, 0, 0);
        // With docking, the last control in the collection docks first. So OK sits at the far
        // right with Cancelar to its left, and "Marcar os da lista" sits at the far left, followed
        // by the spacer, `desmarcar` and the count label.
        rodape.Controls.AddRange([lbConta, desmarcar, new Panel { Width = 8, Dock = DockStyle.Left }, marcarLista, cancelar, new Panel { Width = 8, Dock = DockStyle.Right }, ok]);

        // `aviso` is added last, so it docks first at the very top with `topo` below it. `meio` is
        // added first, so it fills whatever space is left.
        Controls.Add(meio); Controls.Add(rodape); Controls.Add(topo); Controls.Add(aviso);
        Tela.EscalarPorDpi(this);
        AcceptButton = ok; CancelButton = cancelar;

        txtProcurar.TextChanged += (_, _) => Preencher();
        lista.ItemCheck += (_, e) =>
        {
            if (preenchendo) return;
            if (lista.Items[e.Index] is not Item it) return;
            if (e.NewValue == CheckState.Checked) marcados.Add(it.Codigo); else marcados.Remove(it.Codigo);
            BeginInvoke(new Action(Contar));                       // depois do estado mudar
        };
        // Marks only the items the current filter shows. It then rebuilds the list so the newly
        // marked items move to the top.
        marcarLista.Click += (_, _) => { foreach (var it in lista.Items.OfType<Item>()) marcados.Add(it.Codigo); Preencher(); };
        // Clears every selection, including codes hidden by the filter or absent from the list.
        desmarcar.Click += (_, _) => { marcados.Clear(); Preencher(); };
        Preencher();
    }

    static string Sem(string s) => PlanilhaOnline.CotacaoPlanilha.Normalizar(s);

    private void Preencher()
    {
        preenchendo = true;
        lista.BeginUpdate();
        try
        {
            lista.Items.Clear();
            // An empty filter shows every supplier. Both the filter and each name pass through the
            // same `Sem` before `Contains` is called.
            string filtro = Sem(txtProcurar.Text);
            // Marcados primeiro (para ficar visível que estão escolhidos), depois em ordem de nome.
            foreach (var f in todos.Where(x => filtro.Length == 0 || Sem(x.Nome).Contains(filtro))
                                   .OrderBy(x => marcados.Contains(x.Codigo) ? 0 : 1).ThenBy(x => x.Nome))
            {
                string cel = FenbeRo.PedidoServico.SoDigitos(f.Celular);
                // Only the last four characters of the cleaned number are shown, and shorter
                // values are shown whole. For example, "11987654321" appears as "(…4321)". The
                // item's initial tick comes from `marcados`.
                lista.Items.Add(new Item(f.Codigo, $"{f.Nome}   (…{(cel.Length >= 4 ? cel[^4..] : cel)})"), marcados.Contains(f.Codigo));
            }
        }
        finally { lista.EndUpdate(); preenchendo = false; }
        // Called outside the guard so the count matches `marcados` after any rebuild.
        Contar();
    }

    private void Contar() => lbConta.Text = $"{marcados.Count} marcado(s)";

    /// <summary>
    /// The `CheckedListBox` displays `Texto` through `ToString`, while `Codigo` is what the
    /// handlers add to or remove from `marcados`.
    /// </summary>
    private sealed record Item(int Codigo, string Texto) { public override string ToString() => Texto; }
}
