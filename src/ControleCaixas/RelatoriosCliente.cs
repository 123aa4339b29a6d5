/*
 * Lists the boxes of the chosen route grouped by client and by unit, filtered by status and by
 * delay or by a given day, with totals below the grid. Form1_Load fills the route combo, builds
 * the suggestion box, sets Carregado and runs the first Pesquisar. After that, filter changes, F5,
 * a chosen suggestion, or a dialog that reports a change all call Pesquisar again, which rebuilds
 * the grid from two queries. The hidden IdsCaixas column holds each row's comma-separated box
 * codes, which the box and state dialogs and both PDF builders read. The PDFs are drawn on A5
 * pages from NovaPagina, and SalvarEEnviar then opens or sends them.
 */
using System.Data;
using System.Windows.Forms;
using BrinoNor.Impressao;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace BrinoNor.ControleCaixas;

/// <summary>
/// Relatório de caixas agrupadas por cliente / unidade.
/// Duplo clique abre o RelatoriosCaixa com todas as caixas do cliente.
/// </summary>
public partial class RelatoriosCliente : Form, ITelaResponsiva
{
    readonly Panel PanelPai;
    /// <summary>
    /// Stays null until Form1_Load builds it, so any code that touches it must run after load.
    /// </summary>
    ListaSugestoes SugPessoa = null!;
    /// <summary>
    /// Stays false until SugPessoa exists and the route combo is filled. Pesquisar and
    /// Filtro_CheckedChanged do nothing while it is false.
    /// </summary>
    bool Carregado;

    public RelatoriosCliente(Panel _PanelPai)
    {
        InitializeComponent();
        PanelPai = _PanelPai;
        Tela.EstilizarGrid(DgvCaixas, true);
        Tela.EstilizarBotao(BtPesquisar, Tela.Azul);
        Tela.EstilizarBotao(BtGerarPdf);
        Tela.EstilizarBotao(BtGerarPdfCompleto);
    }

    private void Form1_Load(object sender, EventArgs e)
    {
        // Names are added in the same order as ListRotasClientes, so a combo index is also a list
        // index; IdRota depends on this.
        CbRota.Items.AddRange([.. Conf.Config.ListRotasClientes.Select(x => x.Nome)]);
        if (CbRota.Items.Count > 0)
            CbRota.SelectedIndex = 0;

        // Attached only after the initial SelectedIndex is set. Setting the index earlier would
        // call SugPessoa.Limpar while SugPessoa is still null.
        CbRota.SelectedIndexChanged += (s, ev) =>
        {
            // Drops the chosen suggestion, so a client Id from the previous route no longer
            // filters the new one.
            SugPessoa.Limpar();
            Pesquisar();
        };

        SugPessoa = new ListaSugestoes(this, TxtPessoa, BuscarPessoas, 1, [160]) { LarguraMinima = 460 };
        SugPessoa.Selecionou += Pesquisar;
        SugPessoa.EnterSemLista += Pesquisar;

        // Set only after SugPessoa exists, because Pesquisar reads SugPessoa.Id.
        Carregado = true;
        Pesquisar();
    }

    /// <summary>Id da rota selecionada na combo (0 se nenhuma).</summary>
    private int IdRota => CbRota.SelectedIndex >= 0 && CbRota.SelectedIndex < Conf.Config.ListRotasClientes.Count
        ? Conf.Config.ListRotasClientes[CbRota.SelectedIndex].Id
        : 0;

    /// <summary>
    /// Combines clients matched by apelido and units matched by nome from the current route, with
    /// units tagged 'UNIDADE' in the third column. Both names are converted to one charset and
    /// collation so the UNION can merge them. The final limit caps the merged result at 12 rows.
    /// </summary>
    private DataTable BuscarPessoas(string texto) => MySql.ReadMySql(
        "SELECT codigo,CONVERT(apelido USING utf8mb4) COLLATE utf8mb4_general_ci AS 'nome',bairro FROM clientes" +
        $" WHERE rota = {IdRota} AND apelido LIKE '%{Tela.Sql(texto)}%'" +
        " UNION SELECT id,CONVERT(nome USING utf8mb4) COLLATE utf8mb4_general_ci AS 'nome','UNIDADE' AS 'bairro' FROM unidades" +
        $" WHERE IdRota = {IdRota} AND nome LIKE '%{Tela.Sql(texto)}%' limit 0,12", 1);

    private void Filtro_CheckedChanged(object? sender, EventArgs e)
    {
        // Switching radios also raises CheckedChanged on the one being cleared. Ignoring that call
        // makes each switch search only once. The date picker is not a RadioButton, so its changes
        // always pass through.
        if (sender is RadioButton rb && !rb.Checked)
            return;  // só reage ao radio que foi selecionado
        bool modoData = RbEnviadosDia.Checked || RbRecebidasDia.Checked;
        dateTimePicker1.Enabled = modoData;
        // The received-on-day query fixes Status = 0, so the status choice would have no effect
        // there.
        PanelSituacao.Enabled = !RbRecebidasDia.Checked;  // recebidas no dia = só as que entraram
        if (Carregado) Pesquisar();
    }

    private void BtPesquisar_Click(object sender, EventArgs e) => Pesquisar();

    private void RelatoriosCliente_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F5)
        {
            // KeyPreview lets the form see F5 first, and suppressing the key keeps it from
            // reaching the focused control.
            e.SuppressKeyPress = true;
            Pesquisar();
        }
    }

    private void Pesquisar()
    {
        if (!Carregado) return;
        string where = $" and Rota = {IdRota}";

        // Maps the status buttons to Status values: Travada → 2, Sumida → 3, anything else (EM
        // DIA) → 1.
        int situacao = RbTravada.Checked ? 2 : RbSumida.Checked ? 3 : 1;
        string whereCaixas = $"where Status = {situacao}";
        // At most one extra condition is added. Received-on-day replaces the whole condition with
        // Status = 0, and TODAS adds nothing. For +7 days, a box last read eight days ago is kept
        // and one read six days ago is dropped.
        if (RbEnviadosDia.Checked)
            whereCaixas += $" and date(DhUltimaLeitura) = date('{dateTimePicker1.Value:yyyy-MM-dd}')";
        else if (RbRecebidasDia.Checked)
            whereCaixas = $"where Status = 0 and date(DhUltimaLeitura) = date('{dateTimePicker1.Value:yyyy-MM-dd}')";
        else if (RbAtraso2Dias.Checked)
            whereCaixas += " and DhUltimaLeitura < adddate(curdate(), interval -2 day)";
        else if (RbAtraso7Dias.Checked)
            whereCaixas += " and DhUltimaLeitura < adddate(curdate(), interval -7 day)";
        else if (RbAtraso15Dias.Checked)
            whereCaixas += " and DhUltimaLeitura < adddate(curdate(), interval -15 day)";

        string buscaTexto = TxtPessoa.Text.Trim();
        string filtroCliente = "";
        string filtroUnidade = "";
        // Precedence is a chosen suggestion's Id, then an all-digit text as a box number, then a
        // name fragment.
        if (SugPessoa.Id != "")
        {
            filtroCliente = " and clientes.codigo = " + SugPessoa.Id;
            filtroUnidade = " and unidades.id = " + SugPessoa.Id;
        }
        // pode ser o número de uma caixa (busca só essa caixa, em qualquer rota)
        else if (long.TryParse(buscaTexto, out _))
        {
            where = "";
            // This replaces the route filter and the status and date conditions, so one box is
            // found whatever its state.
            whereCaixas = $"where caixas.codigo = {long.Parse(buscaTexto)}";
        }
        else if (buscaTexto.Length > 0)
        {
            filtroCliente = " and clientes.apelido like '%" + Tela.Sql(buscaTexto) + "%'";
            filtroUnidade = " and unidades.nome like '%" + Tela.Sql(buscaTexto) + "%'";
        }

        // Raising group_concat_max_len keeps the code list from being cut at MySQL's default
        // length. Atraso counts days since the oldest last reading in the group: readings 3 and 10
        // days ago give 10.
        string sqlClientes =
            "SET SESSION group_concat_max_len = 1000000;" +
            "select apelido 'Nome',count(*) 'Quant',DATEDIFF(CURDATE(), MIN(DhUltimaLeitura)) 'Atraso',IdClienteAtual,group_concat(caixas.codigo) 'IdsCaixas'" +
            " from caixas join clientes on caixas.IdClienteAtual = clientes.codigo" +
            $" {whereCaixas}{filtroCliente} {where}" +
            " group by IdClienteAtual order by Atraso desc,nome";
        // The Replace turns " and Rota = 5" into " and IdRota = 5" for the unidades table. An
        // empty where stays empty.
        string sqlUnidades =
            "SET SESSION group_concat_max_len = 1000000;" +
            "select nome,count(*) 'Quant',DATEDIFF(CURDATE(), MIN(DhUltimaLeitura)) 'Atraso',IdClienteAtual,group_concat(caixas.codigo) 'IdsCaixas'" +
            " from caixas join unidades on caixas.IdClienteAtual = unidades.Id" +
            $" {whereCaixas}{filtroUnidade} {where.Replace("Rota", "IdRota")}" +
            " group by IdClienteAtual order by Atraso desc,nome";

        DataTable DtClientes = MySql.ReadMySql(sqlClientes, 1);
        // A table with no columns is treated as a failed query. The grid is left as it was.
        if (DtClientes.Columns.Count == 0) return;
        DataTable DtUnidades = MySql.ReadMySql(sqlUnidades, 1);
        if (DtUnidades.Columns.Count == 0) return;

        // The grid is cleared only after both queries return, so a failure keeps the previous
        // result on screen.
        DgvCaixas.Rows.Clear();
        long totalCaixas = 0;
        long maiorAtraso = 0;

        // Client rows come first, then unit rows, each sorted by its own query, so the merged list
        // is not sorted as a whole.
        foreach (DataRow Linha in DtClientes.Rows.Cast<DataRow>().Concat(DtUnidades.Rows.Cast<DataRow>()))
        {
            // A NULL Atraso, when no reading is recorded, counts as 0 days.
            long atraso = Linha["Atraso"] == DBNull.Value ? 0 : Convert.ToInt64(Linha["Atraso"]);
            int indice = DgvCaixas.Rows.Add();
            DgvCaixas["IdCliente", indice].Value = Convert.ToInt32(Linha["IdClienteAtual"]);
            DgvCaixas["Cliente", indice].Value = Linha["Nome"]?.ToString() ?? "";
            DgvCaixas["IdsCaixas", indice].Value = Linha["IdsCaixas"]?.ToString() ?? "";
            DgvCaixas["Caixas", indice].Value = Convert.ToInt64(Linha["Quant"]);
            // Singular only for exactly one day; 0 shows "0 dias".
            DgvCaixas["Atraso", indice].Value = atraso == 1 ? "1 dia" : $"{atraso} dias";
            // destaca por faixa de atraso (mais vermelho quanto mais sumida)
            // (no modo "recebidas no dia" o atraso é o de quando saiu, não de quando voltou: não destaca)
            if (!RbRecebidasDia.Checked)
            {
                // Rows at 15 days or more turn light red, and rows at 7 to 14 days get
                // Tela.CorParcial. For example, 10 days gives CorParcial.
                if (atraso >= 15)
                    DgvCaixas.Rows[indice].DefaultCellStyle.BackColor = Color.FromArgb(255, 205, 205);
                else if (atraso >= 7)
                    DgvCaixas.Rows[indice].DefaultCellStyle.BackColor = Tela.CorParcial;
            }
            totalCaixas += Convert.ToInt64(Linha["Quant"]);
            maiorAtraso = Math.Max(maiorAtraso, atraso);
        }

        // Counts grid rows, so clients and units are added together.
        TxtClientes.Text = DgvCaixas.Rows.Count.ToString();
        TxtTotalCaixas.Text = totalCaixas.ToString();
        // Shows "-" instead of "0 dias" when nothing was found.
        TxtMaiorAtraso.Text = DgvCaixas.Rows.Count == 0 ? "-" : $"{maiorAtraso} dias";
    }

    private void DgvCaixas_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
    {
        // RowIndex is -1 on the header row.
        if (e.RowIndex >= 0)
            VerCaixas(DgvCaixas.Rows[e.RowIndex]);
    }

    private void VerCaixasToolStrip_Click(object sender, EventArgs e)
    {
        if (DgvCaixas.CurrentRow != null)
            VerCaixas(DgvCaixas.CurrentRow);
    }

    private void VerCaixas(DataGridViewRow row)
    {
        string ids = row.Cells["IdsCaixas"].Value?.ToString() ?? "";
        // An empty code list would open the dialog with nothing to show.
        if (ids.Length == 0) return;
        using RelatoriosCaixa tela = new(ids, row.Cells["Cliente"].Value?.ToString() ?? "");
        Sombra.ShowDialogComSombra(tela, this);
        if (tela.Alterou)
            Pesquisar();  // refresca a lista para refletir as caixas alteradas
    }

    private void AlterarEstadoToolStrip_Click(object sender, EventArgs e)
    {
        // Joins the code lists of every selected row into one comma list, skipping empty ones, so
        // a single dialog changes them all.
        string ids = string.Join(",", Selecionadas().Select(r => r.Cells["IdsCaixas"].Value?.ToString() ?? "").Where(x => x.Length > 0));
        if (ids.Length == 0) return;
        using AlterarEstado tela = new(ids);
        Sombra.ShowDialogComSombra(tela, this);
        if (tela.Alterou)
            Pesquisar();  // estado alterado: atualiza o relatório
    }

    /// <summary>Linhas selecionadas na ordem em que aparecem na lista.</summary>
    private List<DataGridViewRow> Selecionadas() => DgvCaixas.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index).ToList();

    private void DgvCaixas_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter && DgvCaixas.CurrentRow != null)
        {
            e.Handled = e.SuppressKeyPress = true;
            VerCaixas(DgvCaixas.CurrentRow);
        }
    }

    // botão direito marca a linha antes de abrir o menu
    private void DgvCaixas_CellMouseDown(object? sender, DataGridViewCellMouseEventArgs e)
    {
        // Right-clicking an unselected row replaces the selection. Right-clicking inside a
        // selection keeps it, so the menu acts on every selected row.
        if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && !DgvCaixas.Rows[e.RowIndex].Selected)
        {
            DgvCaixas.ClearSelection();
            DgvCaixas.Rows[e.RowIndex].Selected = true;
            DgvCaixas.CurrentCell = DgvCaixas["Cliente", e.RowIndex];
        }
    }

    private void PdfSimplesToolStrip_Click(object sender, EventArgs e) => GerarPdf(Selecionadas());

    private void PdfDetalhadoToolStrip_Click(object? sender, EventArgs e) => GerarPdfCompleto(Selecionadas());

    /// <summary>
    /// The buttons export every grid row, while the context menu items export only the selected
    /// rows.
    /// </summary>
    private void BtGerarPdf_Click(object sender, EventArgs e) => GerarPdf(DgvCaixas.Rows.Cast<DataGridViewRow>().ToList());

    private void BtGerarPdfCompleto_Click(object? sender, EventArgs e) => GerarPdfCompleto(DgvCaixas.Rows.Cast<DataGridViewRow>().ToList());

    /// <summary>Cria uma página de relatório (título + cabeçalho das colunas) e devolve a posição do primeiro texto.</summary>
    private static double NovaPagina(PdfDocument doc, string titulo, string[] colunas, double[] posicoes, out XGraphics graphics, out double limite, out XFont font)
    {
        PdfPage pagina = doc.AddPage();
        // A5 page. The caller takes page width from the first page, which holds because every page
        // uses this size.
        pagina.Size = PdfSharp.PageSize.A5;
        graphics = XGraphics.FromPdfPage(pagina);

        DadosImpressao dados = ConfigImpr.ImprNormal;
        double largura = pagina.Width.Value;
        // Leaves 8 points below the shared header.
        double posicao = PDF.AddCabeçario(pagina, graphics) + 8;

        font = new XFont("Arial", dados.FontCabeçario, XFontStyleEx.Bold);
        graphics.DrawString(titulo, font, XBrushes.Black, largura * .05, posicao);
        graphics.DrawRectangle(new XPen(XColors.Black), largura * .03, posicao - 10, largura * .93, 12);
        posicao += 15;

        double altura = pagina.Height.Value - posicao - 10;
        // For example, if the header ends at 60: posicao becomes 83 after the title, altura = 595
        // − 83 − 10 = 502, and limite = 83 + 502 − 4 = 581.
        limite = posicao + altura - 4;  // último ponto em que cabe uma linha

        for (int i = 0; i < colunas.Length; i++)
            graphics.DrawString(colunas[i], font, XBrushes.Black, largura * posicoes[i], posicao);
        // The frame starts at the column titles and runs to 5 points above the page bottom.
        graphics.DrawRectangle(new XPen(XColors.Black), largura * .03, posicao - 10, largura * .93, altura + 15);

        return posicao + 12;  // primeira linha embaixo do cabeçalho
    }

    /// <summary>PDF em lista: Cliente | Caixas | Atraso, um por linha.</summary>
    private async void GerarPdf(List<DataGridViewRow> linhas)
    {
        if (linhas.Count == 0)
        {
            Global.Aviso("Não há nada na lista.");
            return;
        }

        PdfDocument document = new();
        string[] colunas = ["Cliente / Unidade", "Caixas", "Atraso"];
        double[] posicoes = [.05, .52, .7];
        double posicao = NovaPagina(document, "Relatório simples por rota", colunas, posicoes, out XGraphics graphics, out double limite, out XFont font);
        double largura = document.Pages[0].Width.Value;
        long total = 0;

        foreach (DataGridViewRow linha in linhas)
        {
            // Each row takes 12 points, so a new page starts as soon as the next row would pass
            // limite.
            if (posicao + 12 > limite)
                posicao = NovaPagina(document, "Relatório simples por rota", colunas, posicoes, out graphics, out limite, out font);

            graphics.DrawString(linha.Cells["Cliente"].Value?.ToString() ?? "", font, XBrushes.Black, largura * .05, posicao);
            graphics.DrawString(linha.Cells["Caixas"].Value?.ToString() ?? "", font, XBrushes.Black, largura * .52, posicao);
            graphics.DrawString(linha.Cells["Atraso"].Value?.ToString() ?? "", font, XBrushes.Black, largura * .7, posicao);
            // A null cell counts as 0 boxes.
            total += Convert.ToInt64(linha.Cells["Caixas"].Value ?? 0);
            posicao += 12;
        }

        // Reserves 22 points for the separator and the total line, so they never split across
        // pages.
        if (posicao + 22 > limite)
            posicao = NovaPagina(document, "Relatório simples por rota", colunas, posicoes, out graphics, out limite, out font);
        graphics.DrawString("-----------------", font, XBrushes.Black, largura * .05, posicao + 3);
        graphics.DrawString($"{total} Caixas", font, XBrushes.Black, largura * .05, posicao + 10);

        await SalvarEEnviar(document);
    }

    /// <summary>PDF completo: cada cliente / unidade com a lista das suas caixas e a última leitura.</summary>
    private async void GerarPdfCompleto(List<DataGridViewRow> linhas)
    {
        if (linhas.Count == 0)
        {
            Global.Aviso("Não há nada na lista.");
            return;
        }

        PdfDocument document = new();
        string[] colunas = ["Cliente / Unidade", "Caixa", "Última leitura"];
        double[] posicoes = [.05, .48, .62];
        double posicao = NovaPagina(document, "Relatório completo por rota", colunas, posicoes, out XGraphics graphics, out double limite, out XFont font);
        double largura = document.Pages[0].Width.Value;
        long total = 0;

        // The per-row queries can be slow; finally restores the cursor even if one throws.
        Cursor = Cursors.WaitCursor;
        try
        {
            foreach (DataGridViewRow linha in linhas)
            {
                string ids = linha.Cells["IdsCaixas"].Value?.ToString() ?? "";
                if (ids.Length == 0) continue;
                // One query per grid row, listing its boxes from the oldest reading.
                DataTable caixas = MySql.ReadMySql($"select codigo, DhUltimaLeitura from caixas where codigo in({ids}) order by DhUltimaLeitura", 1);
                // The first failed query ends the whole loop. The pages drawn so far are still
                // saved and sent.
                if (caixas.Columns.Count == 0) break;   // erro na consulta

                string nome = linha.Cells["Cliente"].Value?.ToString() ?? "";
                foreach (DataRow caixa in caixas.Rows)
                {
                    if (posicao + 12 > limite)
                        posicao = NovaPagina(document, "Relatório completo por rota", colunas, posicoes, out graphics, out limite, out font);

                    // Boxes with no reading show "-".
                    string ultima = caixa["DhUltimaLeitura"] == DBNull.Value ? "-" : Convert.ToDateTime(caixa["DhUltimaLeitura"]).ToString("dd/MM/yyyy HH:mm");
                    graphics.DrawString(nome, font, XBrushes.Black, largura * .05, posicao);
                    graphics.DrawString(caixa["codigo"].ToString() ?? "", font, XBrushes.Black, largura * .48, posicao);
                    graphics.DrawString(ultima, font, XBrushes.Black, largura * .62, posicao);
                    posicao += 12;
                    // Counts boxes actually drawn, not the grid's Caixas value.
                    total++;
                }
                posicao += 6;   // um respiro entre clientes
            }
        }
        finally { Cursor = Cursors.Default; }

        if (posicao + 22 > limite)
            posicao = NovaPagina(document, "Relatório completo por rota", colunas, posicoes, out graphics, out limite, out font);
        graphics.DrawString("-----------------", font, XBrushes.Black, largura * .05, posicao + 3);
        graphics.DrawString($"{total} Caixas", font, XBrushes.Black, largura * .05, posicao + 10);

        await SalvarEEnviar(document);
    }

    /// <summary>Salva o PDF montado e abre (ou manda por WhatsApp, conforme o checkbox).</summary>
    private async Task SalvarEEnviar(PdfDocument document)
    {
        // Every report goes to the same file name and replaces the previous one. Saving fails if
        // that file is still open.
        string path = Path.Combine(Conf.Config.ConfigSistema.CaminhoPdf, "Caixa.pdf");
        try
        {
            document.Save(path);
            document.Close();
        }
        catch (Exception ex)
        {
            Global.Aviso("Não foi possível salvar o PDF (ele está aberto?).\n\n" + ex.Message);
            return;
        }

        // Checked opens the file in the viewer; unchecked sends it to a contact chosen in a lookup
        // dialog.
        if (CbAbrirPdf.Checked)
        {
            Boletos.VisualizadorPdf visor = new(false) { ListcaminhosPdf = { path } };
            visor.ShowDialog();
        }
        else
        {
            Func.LocalizarFunc pesquisaNome = new();
            pesquisaNome.ShowDialog();
            // An empty phone number means no contact was chosen, so nothing is sent.
            if (pesquisaNome.Cel.Length == 0)
                return;
            await WatsApp.SendPdfMensage("", pesquisaNome.Cel, path, true, false, true);
        }
    }
}
