/*
 * Shows promotions joined with their clients in a grid, filtered by search text, network and
 * route, and shades and sorts first the ones that are valid tomorrow. Load fills both combos and
 * then clears Carregando. After that, combo changes and a debounced timer on the search box call
 * AtualizarDataGrid, which re-queries and rebuilds the grid. Editing through double click, Enter
 * or the context menu opens CadastroPromoção and, if it saved, refreshes only the affected rows'
 * period text. Cancelling deletes the selected promotions and removes their rows. The hidden Id
 * and IdCliente columns hold, as strings, the keys every handler reads back.
 */
using System.Data;
using System.Globalization;

namespace BrinoNor.Promoçao;

public partial class ListPromoção : Form, ITelaResponsiva
{
    private readonly Panel PanelPai;

    /// <summary>
    /// pt-BR culture, so the weekday abbreviation and the dd/MMM/yyyy month names come out in
    /// Portuguese.
    /// </summary>
    static readonly CultureInfo Br = new("pt-BR");
    /// <summary>
    /// Light green background for rows valid tomorrow, matching the hint in LbDica.
    /// </summary>
    static readonly System.Drawing.Color CorAmanha = System.Drawing.Color.FromArgb(214, 245, 222);

    /// <summary>
    /// Each keystroke restarts this 250 ms timer, so the search runs once, 250 ms after typing
    /// pauses; Tick stops it first so a pause gives a single query.
    /// </summary>
    readonly System.Windows.Forms.Timer TimerBusca = new() { Interval = 250 };
    /// <summary>
    /// Keeps AtualizarDataGrid a no-op until Load has filled and defaulted both combos.
    /// </summary>
    bool Carregando = true;

    public ListPromoção(Panel _PanelPai)
    {
        InitializeComponent();
        PanelPai = _PanelPai;
        Tela.EstilizarGrid(DgvPromoçoes, true);
        Tela.EstilizarBotao(BtCadastrar, Tela.Verde);
        // Multi-selection is what lets the context menu and Delete act on several promotions at
        // once.
        DgvPromoçoes.MultiSelect = true;
        TimerBusca.Tick += (_, _) => { TimerBusca.Stop(); AtualizarDataGrid(); };
        Disposed += (_, _) => TimerBusca.Dispose();
    }

    void CadastrarPromoção_Load(object sender, EventArgs e)
    {
        // Index 0 is "TODAS", so the filters only apply when SelectedIndex > 0.
        CbRedes.Items.Add("TODAS");
        CbRotas.Items.Add("TODAS");
        CbRedes.Items.AddRange(Conf.Redes.ListRedes.Select(x => x.Nome).ToArray());
        CbRotas.Items.AddRange(Conf.Config.ListRotasClientes.Select(x => x.Nome).ToArray());
        CbRedes.SelectedIndex = 0;
        CbRotas.SelectedIndex = 0;
        // Handlers are attached after the default index is set, so filling the combos fires no
        // query.
        CbRedes.SelectedIndexChanged += (_, _) => AtualizarDataGrid();
        CbRotas.SelectedIndexChanged += (_, _) => AtualizarDataGrid();
        Carregando = false;
        AtualizarDataGrid();
        TxtLocalizar.Focus();
    }

    // "Quando vale" legível: dias da semana quando existirem, senão o período.
    static string QuandoVale(DataRow r)
    {
        var ds = r["DiasSemana"]?.ToString() ?? "";
        // Weekdays take priority over the date range, e.g. "seg,qua" becomes "SEG, QUA".
        if (ds.Length > 0) return ds.Replace(",", ", ").ToUpper();
        // With no weekdays, both Inicio and Final are expected to hold dates.
        var ini = Convert.ToDateTime(r["Inicio"]);
        var fim = Convert.ToDateTime(r["Final"]);
        return (ini.ToString("dd/MMM/yyyy", Br) + " ATÉ " + fim.ToString("dd/MMM/yyyy", Br)).ToUpper();
    }

    void AtualizarDataGrid()
    {
        if (Carregando) return;
        var sql = Tela.Sql(TxtLocalizar.Text.ToUpper().Trim());

        var where = "";

        // Tomorrow's pt-BR abbreviation, uppercased, with Á replaced and the dot dropped, e.g.
        // "sáb." becomes "SAB", for the LIKE test on DiasSemana.
        var diaAmanha = DateTime.Today.AddDays(1).ToString("ddd", Br).ToUpper().Replace('Á', 'A').Replace(".", "");

        if (CbRedes.SelectedIndex > 0)
        {
            // Maps the selected name back to its Id by the first Nome match; no match means no
            // filter.
            var rede = Conf.Redes.ListRedes.FirstOrDefault(x => x.Nome.Equals(CbRedes.Text));
            if (rede != null) where += " and IdRede = " + rede.Id;
        }
        if (CbRotas.SelectedIndex > 0)
        {
            var rota = Conf.Config.ListRotasClientes.FirstOrDefault(x => x.Nome.Equals(CbRotas.Text));
            if (rota != null) where += " and Rota = " + rota.Id;
        }

        // Ordem1 is 0 when DiasSemana contains tomorrow, and Ordem2 is 0 when tomorrow falls
        // between Inicio and Final. Sorting by them puts weekday matches first, then range
        // matches, then the rest by Apelido.
        var dt = MySql.ReadMySql("SELECT Id,Apelido,Bairro,clientes.Codigo 'IdCliente',DiasSemana,Inicio,Final,"
            + $"if(DiasSemana like '%{diaAmanha}%',0,1) 'Ordem1',if((adddate(curdate(), interval 1 day) BETWEEN Inicio AND Final),0,1) 'Ordem2' "
            + "FROM clientes join Promocao on clientes.Codigo = Promocao.IdCliente "
            + "left join RotasClientes on clientes.Rota = RotasClientes.codigo "
            + $"where ((clientes.codigo = '{sql}') or (apelido like '%{sql}%') or "
            + $" (clientes.nome like '%{sql}%')) {where} order by Ordem1,Ordem2,Apelido", 1);

        // On error or a result with no columns the current grid is left untouched.
        if (MySql.Error || dt.Columns.Count == 0) return;

        DgvPromoçoes.SuspendLayout();
        DgvPromoçoes.Rows.Clear();

        var amanha = 0;
        foreach (DataRow r in dt.Rows)
        {
            var linha = DgvPromoçoes.Rows.Add(r["Id"].ToString(), r["Apelido"].ToString(), r["Bairro"].ToString(), QuandoVale(r), r["IdCliente"].ToString());
            // A row is shaded and counted if either flag is 0.
            if (Convert.ToInt32(r["Ordem1"]) == 0 || Convert.ToInt32(r["Ordem2"]) == 0)
            {
                DgvPromoçoes.Rows[linha].DefaultCellStyle.BackColor = CorAmanha;
                amanha++;
            }
        }

        DgvPromoçoes.ResumeLayout();
        // Starts with nothing selected, so the context menu stays closed until a row is picked.
        DgvPromoçoes.ClearSelection();
        LbTotal.Text = $"{dt.Rows.Count} PROMOÇÃO(ÕES)  •  {amanha} VALEM AMANHÃ";
    }

    void TxtLocalizar_TextChanged(object sender, EventArgs e)
    {
        TimerBusca.Stop();
        TimerBusca.Start();
    }

    // Recarrega somente os períodos das linhas afetadas (depois de editar),
    // sem refazer a busca inteira.
    void AtualizarLinhas(string listIdPromoçao)
    {
        // listIdPromoçao is comma-separated, e.g. "12,15"; only the Periodo cell changes, and the
        // shading and order are not recomputed.
        var dt = MySql.ReadMySql($"SELECT Id,DiasSemana,Inicio,Final FROM Promocao where Id in({listIdPromoçao})", 1);
        if (MySql.Error || dt.Columns.Count == 0) return;
        foreach (DataRow r in dt.Rows)
        {
            var Id = r["Id"].ToString() ?? "";
            // Id cells were added as strings, so the lookup is string equality.
            var linha = DgvPromoçoes.Rows.Cast<DataGridViewRow>().FirstOrDefault(x => (string)x.Cells["Id"].Value == Id);
            if (linha != null) linha.Cells["Periodo"].Value = QuandoVale(r);
        }
    }

    void DataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
        // RowIndex -1 is the header row.
        if (e.RowIndex < 0) return;
        EditarLinha(e.RowIndex);
    }

    void EditarLinha(int linha)
    {
        var IdPromoçao = Convert.ToInt32((string)DgvPromoçoes["Id", linha].Value!);
        var IdCliente = Convert.ToInt32((string)DgvPromoçoes["IdCliente", linha].Value!);
        var Cliente = (string)DgvPromoçoes["Cliente", linha].Value!;
        using CadastroPromoção f = new(IdCliente, Cliente, IdPromoçao);
        f.ShowDialogComSombra(this);
        // Refreshes just the edited promotion's row.
        if (f.CadastrouEditou) AtualizarLinhas(IdPromoçao.ToString());
    }

    void EditarPromoçaoToolStripMenuItem_Click(object sender, EventArgs e)
    {
        var linhas = DgvPromoçoes.SelectedRows.Cast<DataGridViewRow>().ToList();
        if (linhas.Count == 0) return;
        // One row goes through the single-edit path. More rows use the batch constructor with
        // comma-joined keys, e.g. client ids "3,7" and promotion ids "12,15".
        if (linhas.Count == 1) { EditarLinha(linhas[0].Index); return; }

        var IdCliente = string.Join(",", linhas.Select(r => r.Cells["IdCliente"].Value));
        var Ids = string.Join(",", linhas.Select(r => r.Cells["Id"].Value));
        using CadastroPromoção f = new(IdCliente, Ids);
        f.ShowDialogComSombra(this);
        if (f.CadastrouEditou) AtualizarLinhas(Ids);
    }

    void CancelarPromoçaoToolStripMenuItem_Click(object sender, EventArgs e)
    {
        var linhas = DgvPromoçoes.SelectedRows.Cast<DataGridViewRow>().ToList();
        if (linhas.Count == 0) return;

        var msg = linhas.Count > 1 ? $"Tem certeza que deseja cancelar as {linhas.Count} promoções?"
                                   : $"Tem certeza que deseja cancelar a promoção de {linhas[0].Cells["Cliente"].Value}?";
        // Nothing is deleted unless the user answers Yes.
        if (MessageBox.Show(msg, "CalteNia Avisa...", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

        var Ids = string.Join(",", linhas.Select(r => r.Cells["Id"].Value));
        // One DELETE covers all ids; rows leave the grid only when the write reports success.
        var r = MySql.WriteMySql($"delete from Promocao where Id in({Ids})", 1);
        if (!r) return;

        foreach (var linha in linhas) DgvPromoçoes.Rows.Remove(linha);
    }

    void BtCadastrar_Click(object sender, EventArgs e)
    {
        using BrinoNor.Boletos.LocalizarCliente f = new(false);
        f.ShowDialogComSombra(this);
        // A code of 0 or less means no client was picked.
        if (f.CodCliente <= 0) return;

        using CadastroPromoção p = new(f.CodCliente, f.ApelidoCliente, -1);
        p.ShowDialogComSombra(this);
        if (!p.CadastrouEditou) return;
        AtualizarDataGrid();
    }

    void ContextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
        var sel = DgvPromoçoes.SelectedRows.Count;
        // Suppresses the menu when no row is selected.
        if (sel == 0) { e.Cancel = true; return; }
        EditarPromoçaoToolStripMenuItem.Text = sel > 1 ? $"EDITAR AS {sel} PROMOÇÕES JUNTAS" : "EDITAR PROMOÇÃO";
        CancelarPromoçaoToolStripMenuItem.Text = sel > 1 ? $"CANCELAR AS {sel} PROMOÇÕES" : "CANCELAR PROMOÇÃO";
    }

    void DgvPromoçoes_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
        // Right-clicking an unselected row makes it the only selection, so the menu acts on it;
        // right-clicking inside a multi-selection keeps that selection.
        if (e.Button != MouseButtons.Right || e.RowIndex < 0) return;
        if (!DgvPromoçoes.Rows[e.RowIndex].Selected)
        {
            DgvPromoçoes.ClearSelection();
            DgvPromoçoes.Rows[e.RowIndex].Selected = true;
            // Uses the visible Cliente column, since Id is hidden.
            DgvPromoçoes.CurrentCell = DgvPromoçoes["Cliente", e.RowIndex];
        }
    }

    void DgvPromoçoes_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter && DgvPromoçoes.CurrentRow != null)
        {
            // SuppressKeyPress stops the grid's own Enter handling from moving to the next row.
            e.Handled = e.SuppressKeyPress = true;
            // Routes through the menu handler, so Enter also edits several selected rows together.
            EditarPromoçaoToolStripMenuItem_Click(sender, e);
        }
        else if (e.KeyCode == Keys.Delete && DgvPromoçoes.SelectedRows.Count > 0)
        {
            e.Handled = e.SuppressKeyPress = true;
            CancelarPromoçaoToolStripMenuItem_Click(sender, e);
        }
    }
}
