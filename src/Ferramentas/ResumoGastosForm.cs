/*
 * Borderless dialog that groups the (category, value) pairs it receives by category and shows the
 * total, count and share of each. The grid is filled on Load and again after the category editor
 * closes with OK. Double-clicking a row stores its category in CategoriaEscolhida and closes, so
 * the caller reads it after the dialog ends; it stays null when closed any other way. COPIAR puts
 * the period, each row and the total on the clipboard.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.Ferramentas;

// Resumo dos gastos do período agrupados por categoria. Duplo clique numa categoria
// devolve a categoria escolhida para filtrar a lista.
public class ResumoGastosForm : Form
{
    private readonly DataGridView Grid = new();
    private readonly Label LbTotal = new();
    /// <summary>
    /// Raw pairs are kept so Carregar can regroup them after the categories are edited.
    /// </summary>
    private readonly List<(string cat, decimal valor)> Gastos;
    private readonly string Periodo;
    public string? CategoriaEscolhida { get; private set; }

    public ResumoGastosForm(List<(string cat, decimal valor)> gastos, string periodo)
    {
        Gastos = gastos;
        Periodo = periodo;
        Text = "Gastos por categoria";
        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(560, 620);
        Padding = new Padding(2);
        // With a 2-pixel padding around the filled panel, this blue shows as a thin frame.
        BackColor = Tela.Azul;

        var painel = new Panel { Dock = DockStyle.Fill, BackColor = Tela.Fundo, Padding = new Padding(16) };
        Controls.Add(painel);

        var lbTitulo = new Label
        {
            Text = "GASTOS POR CATEGORIA",
            Font = new Font("Segoe UI", 14f, FontStyle.Bold),
            ForeColor = Color.White, AutoSize = true, Location = new Point(16, 14),
        };
        var lbPeriodo = new Label
        {
            Text = Periodo + "   •   duplo clique numa categoria filtra a lista",
            Font = new Font("Segoe UI", 9.75f), ForeColor = Tela.TextoSuave, AutoSize = true, Location = new Point(18, 44),
        };

        Grid.Location = new Point(16, 72);
        Grid.Size = new Size(528, 470);
        Grid.AllowUserToAddRows = false;
        Grid.ReadOnly = true;
        Grid.RowHeadersVisible = false;
        Grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        Grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        // Fill weights 50, 28, 10 and 12 add up to 100, so each is that column's share of the grid
        // width.
        Grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Cat", HeaderText = "Categoria", FillWeight = 50 });
        Grid.Columns.Add(new DataGridViewTextBoxColumn
            { Name = "Total", HeaderText = "Total", FillWeight = 28, DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleRight } });
        Grid.Columns.Add(new DataGridViewTextBoxColumn
            { Name = "Qtd", HeaderText = "Qtd", FillWeight = 10, DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleRight } });
        Grid.Columns.Add(new DataGridViewTextBoxColumn
            { Name = "Perc", HeaderText = "%", FillWeight = 12, DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleRight } });
        Grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        Tela.EstilizarGrid(Grid, true);

        LbTotal.Font = new Font("Segoe UI", 12.5f, FontStyle.Bold);
        LbTotal.ForeColor = Tela.ValorVerde;
        LbTotal.AutoSize = true;
        LbTotal.Location = new Point(18, 550);

        var btnEditar = Botao("EDITAR CATEGORIAS", new(16, 576), new(200, 36), Tela.Azul);
        var btnCopiar = Botao("COPIAR", new(324, 576), new(100, 36), null);
        var btnFechar = Botao("FECHAR", new(430, 576), new(114, 36), null);

        painel.Controls.AddRange(new Control[] { lbTitulo, lbPeriodo, Grid, LbTotal, btnEditar, btnCopiar, btnFechar });
        // Scales the fixed pixel sizes above for the current DPI; it runs after the controls are
        // added, so they are scaled with the form.
        Tela.EscalarPorDpi(this);
        Tela.EstilizarDialogo(this, null, btnFechar, null, false, true);

        btnFechar.Click += (_, _) => Close();
        btnCopiar.Click += (_, _) => Copiar();
        Grid.CellDoubleClick += (_, e) =>
        {
            // A header double-click gives RowIndex -1 and is ignored.
            if (e.RowIndex < 0) return;
            CategoriaEscolhida = Grid.Rows[e.RowIndex].Cells["Cat"].Value?.ToString();
            Close();
        };
        btnEditar.Click += (_, _) =>
        {
            using var f = new CategoriasGastoForm();
            // The grid is regrouped only when the editor returns OK.
            if (f.ShowDialog(this) == DialogResult.OK) Carregar();
        };
        Load += (_, _) => Carregar();
    }

    private void Carregar()
    {
        var categorias = GastosCategorias.Carregar();
        var lista = GastosCategorias.Resumir(Gastos, categorias);
        // Item2 is the value in each (category, value, count) tuple from Resumir.
        var total = lista.Sum(r => r.Item2);

        // Cleared first so a reload after editing does not duplicate rows.
        Grid.Rows.Clear();
        foreach (var (cat, valor, qtd) in lista)
        {
            // A zero total leaves the percentage blank, because decimal division by zero throws;
            // otherwise 250 of 1000 becomes 0.25 shown with no decimals.
            int linha = Grid.Rows.Add(cat, Tela.Moeda(valor), qtd, total == 0 ? "" : (valor / total).ToString("P0"));
            // The "OUTROS" row is drawn in the muted text colour.
            if (cat == "OUTROS")
                Grid.Rows[linha].DefaultCellStyle.ForeColor = Tela.TextoSuave;
        }
        LbTotal.Text = "TOTAL: " + Tela.Moeda(total);
    }

    private void Copiar()
    {
        var sb = new System.Text.StringBuilder();
        sb.AppendLine(Periodo);
        // Copies the cells as displayed, so totals keep their currency formatting.
        foreach (DataGridViewRow r in Grid.Rows)
            sb.AppendLine($"{r.Cells["Total"].Value}\t{r.Cells["Cat"].Value}");
        sb.AppendLine(LbTotal.Text);
        // Clipboard failures are ignored and the "Copiado." notice is not shown.
        try { Clipboard.SetText(sb.ToString()); Global.Aviso("Copiado."); } catch { }
    }

    private static Button Botao(string texto, Point local, Size tamanho, Color? cor)
    {
        var b = new Button { Text = texto, Location = local, Size = tamanho,
            Font = new Font("Segoe UI", 9.5f, FontStyle.Bold) };
        Tela.EstilizarBotao(b, cor);
        return b;
    }
}
