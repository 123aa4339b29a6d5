/*
 * Turns purchase-table rows for chosen routes and weekdays into printed lists or WhatsApp sends,
 * from a Windows Forms dialog. The print button copies the dialog's choices into fields and runs
 * one of three print paths on a worker thread: thermal with one day, thermal with two days, or a
 * full-page layout. Each path loads rows through MySql.ReadMySql into the shared table TbImprimir
 * and calls Print; its PrintPage handler removes rows from the end as it draws them and asks for
 * more pages while any remain. The WhatsApp path instead reads rows into LinhaCompra lists and
 * renders them as monospace text, a PNG or an A5 PDF before queueing them. Two static entry points
 * run the same steps on a hidden instance, taking the options from the general settings.
 */
using BrinoNor.Impressao;
using MySqlConnector;
using System.Collections.Concurrent;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using BrinoNor.Conf;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Control = System.Windows.Forms.Control;
using Font = System.Drawing.Font;
using Graphics = System.Drawing.Graphics;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace BrinoNor.TabCompra;

/// <summary>
/// Borderless dialog that holds both the option controls and all print and export state. Callers
/// write the instance fields below just before a print run and the PrintPage handlers read them, so
/// the fields describe one run at a time.
/// </summary>
public class Impressao : Form
{
    /// <summary>
    /// Rows of the current print job. The query methods fill it and the PrintPage handlers remove
    /// each row once it is printed, so the number of rows left decides whether another page is
    /// requested.
    /// </summary>
    private DataTable TbImprimir = new();
    /// <summary>
    /// Weekday names in DayOfWeek order, Sunday first. They fill the day list and, with Ç folded to
    /// C, form the set of column names that DiaValido accepts.
    /// </summary>
    private readonly List<string> ListDia = ["DOMINGO", "SEGUNDA", "TERÇA", "QUARTA", "QUINTA", "SEXTA", "SABADO"];
    /// <summary>
    /// Route and day names shown in page headers and footers, set before each Print call. Dia2Atual
    /// is read only by the two-day thermal layout.
    /// </summary>
    private string RotaAtual = "";
    private string DiaAtual = "";
    private string Dia2Atual = "";
    /// <summary>
    /// Box totals for the first and second day. They are summed across all pages of a thermal job
    /// and printed on its last page, and reset before each Print.
    /// </summary>
    private decimal QntCaixas = 0;
    private decimal QntCaixas2 = 0;
    /// <summary>
    /// Copies of the dialog options, taken from the controls before the worker thread starts so the
    /// print code reads fields instead of controls. ImprimirSemTela sets them from the general
    /// settings instead.
    /// </summary>
    private bool ImprUnicaFolhas = false;
    private bool ImprTermica = true;
    private bool OrganForn = true;
    private bool NaoPegarQntZero = true;
    private bool MostrarPreço = false;
    private bool ImprDoisDiasTermica = false;
    private int X = 0;

    // Estado da impressão normal
    private int PaginaNormal = 0;
    /// <summary>
    /// Group id of the last printed row, kept across pages of a full-page job. It is reset to
    /// int.MinValue before each job.
    /// </summary>
    private int GrupoAntNormal = int.MinValue;
    /// <summary>
    /// Row shading flag. It is a field so the alternating stripes carry on across page breaks
    /// instead of restarting on each page.
    /// </summary>
    private bool ZebraNormal = false;
    /// <summary>
    /// Number of day columns in TbImprimir, set in ImprimirNormal(string).
    /// </summary>
    private int QntDiasNormal = 0;
    /// <summary>
    /// Measured on page one while every row is still in the table, then reused on later pages,
    /// where most rows have already been removed.
    /// </summary>
    private float LargCol1Normal = 0f;   // fornecedor ou produto, conforme a organização
    private float LargCol2Normal = 0f;   // a outra coluna texto
    /// <summary>
    /// Per-day sums and the price-weighted total. They are computed before printing starts because
    /// the page handler deletes rows as it draws them.
    /// </summary>
    private decimal[] TotaisDias = Array.Empty<decimal>();
    private decimal TotalValor = 0m;

    /// <summary>
    /// Popup with the three send formats, opened above the WhatsApp button.
    /// </summary>
    private readonly ContextMenuStrip MenuWhatsApp = new();
    private const float EscalaImg = 4f;

    /// <summary>
    /// Designer component container, disposed in Dispose when it is set.
    /// </summary>
    private System.ComponentModel.IContainer? components = null;
    private Panel panelPrincipal;
    private Label LbTitulo;
    private PictureBox ImageCarregando;
    private Label label1;
    private CheckedListBox ListCbDiaSemana;
    private Label label2;
    private CheckedListBox ListCbRota;
    private Label label3;
    private Panel PanelTipo;
    private RadioButton RbTermica;
    private RadioButton RbNormal;
    private Label label4;
    private Panel PanelOrganizar;
    private RadioButton RbProd;
    private RadioButton RbForn;
    private Label label5;
    private CheckBox CbNãoPegarZero;
    private CheckBox CbTodasMesmaFolha;
    private CheckBox CbMostrarPreço;
    private Button BtSair;
    private Button BtWhatsApp;
    private Button BtImprimir;
    private PrintDocument printTermica;

    /// <summary>
    /// Converts a percentage of the paper width into a pixel offset using integer math, which
    /// truncates: Map(15, 280) gives 15 * 280 / 100 = 42. The thermal layout places every column
    /// this way, so it follows the printable width of the paper.
    /// </summary>
    private static int Map(int x, int out_max)
    {
        int in_min = 0;
        int in_max = 100;
        int out_min = 0;

        return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
    }

    /// <summary>
    /// Builds the controls, then hands the print, exit and WhatsApp buttons to the shared Tela
    /// styling helpers.
    /// </summary>
    public Impressao()
    {
        InitializeComponent();
        Tela.EstilizarDialogo(this, BtImprimir, BtSair, Tela.Azul);
        Tela.EstilizarBotao(BtWhatsApp, Tela.Verde);
    }

    private void Impressao_Load(object sender, EventArgs e)
    {
        // Route names are added in the order of Config.ListRotasForn. EnviarWhatsApp later maps
        // checked indices straight back into that list, so the two orders have to stay the same.
        ListCbRota.Items.AddRange(Conf.Config.ListRotasForn.Select(x => x.Nome).ToArray());
        ListCbDiaSemana.Items.AddRange([.. ListDia]);

        // When there is only one route, it is selected right away.
        if (ListCbRota.Items.Count == 1)
            ListCbRota.SelectedIndex = 0;

        // The loading picture is stretched over the whole panel. Once it is visible and in front,
        // it covers the controls while a job runs.
        ImageCarregando.Size = panelPrincipal.Size;
        ImageCarregando.Location = new Point(0, 0);

        // Grupo Organizar — espelha as configurações gerais
        RbForn.Checked = Conf.ConfigGerais.ConfigGeral.TabCompras.OrgImprForn;
        // The radio states follow the saved settings. Because they are set before the handlers
        // below are attached, loading does not write the settings back.
        RbProd.Checked = !Conf.ConfigGerais.ConfigGeral.TabCompras.OrgImprForn;

        // Grupo Tipo — espelha as configurações gerais
        RbNormal.Checked = !Conf.ConfigGerais.ConfigGeral.TabCompras.ImpressaoTermica;
        RbTermica.Checked = Conf.ConfigGerais.ConfigGeral.TabCompras.ImpressaoTermica;

        // Marcar não pegar zeros - config gerais
        CbNãoPegarZero.Checked = Conf.ConfigGerais.ConfigGeral.TabCompras.NaoGetQntZero;

        // Radio Organizar - Forn/Produ
        RbForn.CheckedChanged += (_, _) =>
        {
            // CheckedChanged also fires on the radio being unchecked, so only the newly checked
            // side of the pair saves.
            if (!RbForn.Checked)
                return;

            // The in-memory setting changes only when SetConfigGeral reports success; a failed
            // save leaves the current value as it was.
            if (Conf.ConfigGerais.SetConfigGeral(x => x.TabCompras.OrgImprForn, true))
                Conf.ConfigGerais.ConfigGeral.TabCompras.OrgImprForn = true;
        };

        RbProd.CheckedChanged += (_, _) =>
        {
            if (!RbProd.Checked)
                return;

            if (Conf.ConfigGerais.SetConfigGeral(x => x.TabCompras.OrgImprForn, false))
                Conf.ConfigGerais.ConfigGeral.TabCompras.OrgImprForn = false;
        };

        // Radio Tipo - Impressa Termica/Normal
        RbTermica.CheckedChanged += (_, _) =>
        {
            // Mostrar Preço e Tudo Mesma Folha nas térmicas com certeza for inválidas
            CbMostrarPreço.Enabled = !RbTermica.Checked;
            // Price and single-sheet only apply to the full-page layout. Choosing thermal disables
            // both and clears any check.
            CbTodasMesmaFolha.Enabled = !RbTermica.Checked;

            if (!RbTermica.Checked)
                return;
            CbMostrarPreço.Checked = false;
            CbTodasMesmaFolha.Checked = false;

            if (Conf.ConfigGerais.SetConfigGeral(x => x.TabCompras.ImpressaoTermica, true))
                Conf.ConfigGerais.ConfigGeral.TabCompras.ImpressaoTermica = true;
        };

        RbNormal.CheckedChanged += (_, _) =>
        {
            if (!RbNormal.Checked)
                return;

            // Same save rule as the other radios: the in-memory value follows only a successful
            // SetConfigGeral.
            if (Conf.ConfigGerais.SetConfigGeral(x => x.TabCompras.ImpressaoTermica, false))
                Conf.ConfigGerais.ConfigGeral.TabCompras.ImpressaoTermica = false;
        };

        // Não pegar quantidade zerada
        CbNãoPegarZero.CheckedChanged += (_, _) =>
        {
            // Unlike the radios, this saves on every toggle, using the new checked value.
            if (Conf.ConfigGerais.SetConfigGeral(x => x.TabCompras.NaoGetQntZero, CbNãoPegarZero.Checked))
                Conf.ConfigGerais.ConfigGeral.TabCompras.NaoGetQntZero = CbNãoPegarZero.Checked;
        };

        // Mostrar preço e Tudo Mesma Folhas nas térmicas
        CbMostrarPreço.Enabled = !RbTermica.Checked;
        // Applies the enabled state once for the loaded setting. The handler above was attached
        // after the radio was set, so it only reacts to later changes.
        CbTodasMesmaFolha.Enabled = !RbTermica.Checked;

        // Menu de envio do WhatsApp no mesmo visual escuro do resto
        MenuWhatsApp.BackColor = Color.FromArgb(28, 28, 28);
        MenuWhatsApp.ForeColor = Color.White;
        MenuWhatsApp.Font = new Font("Segoe UI", 12f);
        MenuWhatsApp.ShowImageMargin = false;

        // Each item calls EnviarWhatsApp with its own format and shows no image.
        MenuWhatsApp.Items.Add("  ENVIAR COMO TEXTO", null!, (_, _) => EnviarWhatsApp(FormatoWhats.Texto));
        MenuWhatsApp.Items.Add("  ENVIAR COMO FOTO", null!, (_, _) => EnviarWhatsApp(FormatoWhats.Foto));
        MenuWhatsApp.Items.Add("  ENVIAR COMO PDF", null!, (_, _) => EnviarWhatsApp(FormatoWhats.Pdf));
    }

    /// <summary>
    /// Validates the choices, copies them into fields, builds the day and route lists and runs the
    /// chosen print path on a worker thread. The print path hides the loading picture through
    /// Invoke when it finishes; the catch hides it when an exception reaches here.
    /// </summary>
    private async void BtImprimir_Click(object sender, EventArgs e)
    {
        // Brought to the front now but only made visible further down, after validation passes.
        ImageCarregando.BringToFront();

        // Single-sheet mode is kept only with exactly one day. With any other count it is
        // unchecked and the per-route path runs instead.
        if (CbTodasMesmaFolha.Checked && ListCbDiaSemana.CheckedItems.Count != 1)
        {
            CbTodasMesmaFolha.Checked = false;
        }

        if (ListCbDiaSemana.CheckedItems.Count == 0)
        {
            Global.Aviso("Voçê deve selecionar um ou mais dias para imprimir.");
            return;
        }

        // Single-sheet mode takes every route in the list, so no route has to be checked in that
        // case.
        if (ListCbRota.CheckedItems.Count == 0 && !CbTodasMesmaFolha.Checked)
        {
            Global.Aviso("Voçê deve selecionar uma ou mais rotas para imprimir.");
            return;
        }
        OrganForn = RbForn.Checked;
        NaoPegarQntZero = CbNãoPegarZero.Checked;
        ImprTermica = RbTermica.Checked;
        ImprUnicaFolhas = CbTodasMesmaFolha.Checked;
        MostrarPreço = CbMostrarPreço.Checked;
        // Exactly two checked days select the two-column thermal layout. The flag only matters
        // when thermal is chosen.
        ImprDoisDiasTermica = ListCbDiaSemana.CheckedItems.Count == 2;

        List<string> ListDiaSemana = new();
        List<string> ListRota = new();

        for (int i = 0; i < ListCbDiaSemana.CheckedItems.Count; i++)
        {
            // Checked items come back in list order, Sunday first. Ç is folded to C, so TERÇA
            // becomes TERCA, the name used as a column in the queries.
            string Dia = ListCbDiaSemana.CheckedItems[i]?.ToString() ?? "";
            ListDiaSemana.Add(Dia.Replace('Ç', 'C'));
        }

        if (!CbTodasMesmaFolha.Checked)
        {
            for (int i = 0; i < ListCbRota.CheckedItems.Count; i++)
            {
                string Rota = ListCbRota.CheckedItems[i]?.ToString() ?? "";
                // Route names are turned back into ids with First, which throws when no route has
                // that name. The ids are kept as strings because they are concatenated into the
                // queries.
                ListRota.Add(Conf.Config.ListRotasForn.First(x => x.Nome.Equals(Rota)).Id.ToString());
            }
        }
        else
        {
            // Single sheet: every route in the list, checked or not.
            for (int i = 0; i < ListCbRota.Items.Count; i++)
            {
                string Rota = ListCbRota.Items[i]?.ToString() ?? "";
                ListRota.Add(Conf.Config.ListRotasForn.First(x => x.Nome.Equals(Rota)).Id.ToString());
            }
        }

        // De acordo com o dia de hoje, deixar Sabado em segundo caso esteja no mesmo dia Sabado e Domingo para poupar trabalho
        var MapeamentoDiaSemana = new Dictionary<DayOfWeek, string>
        {
            { DayOfWeek.Sunday, "DOMINGO" },
            { DayOfWeek.Monday, "SEGUNDA" },
            { DayOfWeek.Tuesday, "TERÇA" },
            { DayOfWeek.Wednesday, "QUARTA" },
            { DayOfWeek.Thursday, "QUINTA" },
            { DayOfWeek.Friday, "SEXTA" },
            { DayOfWeek.Saturday, "SABADO" }
        };
        
        // Today's weekday name, used only to decide the Saturday and Sunday ordering below.
        var diaAtual = MapeamentoDiaSemana[DateTime.Now.DayOfWeek];

        if (diaAtual != "DOMINGO")
        {
            // With both checked, the list holds DOMINGO first and SABADO last, and the two
            // positions are swapped. For example [DOMINGO, SEGUNDA, SABADO] becomes [SABADO,
            // SEGUNDA, DOMINGO]. On a Sunday the checked order is kept.
            if (ListDiaSemana.Contains("SABADO") && ListDiaSemana.Contains("DOMINGO"))
            {
                int iDomingo = ListDiaSemana.IndexOf("DOMINGO"), iSabado = ListDiaSemana.IndexOf("SABADO");
                ListDiaSemana[iSabado] = "DOMINGO";
                ListDiaSemana[iDomingo] = "SABADO";
            }
        }

        // Impressão Termica Dois Dias
        if (RbTermica.Checked && ImprDoisDiasTermica)
        {
            // For two thermal days, the first and second list entries become the two quantity
            // columns, in list order after the swap above.
            DiaAtual = ListDiaSemana[0].Replace('Ç', 'C');
            Dia2Atual = ListDiaSemana[1].Replace('Ç', 'C');
        }

        ImageCarregando.Visible = true;

        // Imprimir
        try
        {
            // Task.Run keeps the dialog responsive while Print runs. Each await resumes on the UI
            // thread, so the catch can touch the controls directly.
            if (ImprTermica && !ImprDoisDiasTermica)
                await Task.Run(() => ImprimirTermica(ListRota, ListDiaSemana));
            else if (ImprTermica && ImprDoisDiasTermica)
                await Task.Run(() => ImprimirDoisDiasTermica(ListRota));
            else
                await Task.Run(() => ImprimirNormal(ListRota, ListDiaSemana));
        }
        catch (Exception ex)
        {
            ImageCarregando.Visible = false;
            Global.Aviso("Erro ao imprimir: " + ex.Message);
        }
    }

    private void BtWhatsApp_Click(object sender, EventArgs e)
    {
        // Opens the format menu upward from the button's top-left corner.
        MenuWhatsApp.Show(BtWhatsApp, new Point(0, 0), ToolStripDropDownDirection.AboveRight);
    }

    /// <summary>
    /// Sends one day's list for each checked route to a number chosen in LocalizarFunc. Text goes
    /// straight into the WhatsApp output queue. Photo and PDF are first written to the configured
    /// folder and queued with apagarOriginal set. Errors are collected per route and shown together
    /// after the loop.
    /// </summary>
    private async void EnviarWhatsApp(FormatoWhats formato)
    {
        // Only these two options affect BuscarLinhasCompra; the print-type options play no part
        // here.
        OrganForn = RbForn.Checked;
        NaoPegarQntZero = CbNãoPegarZero.Checked;

        if (ListCbDiaSemana.CheckedItems.Count == 0)
        {
            Global.Aviso("Voçê deve selecionar um dia para enviar.");
            return;
        }

        // Exactly one day per send.
        if (ListCbDiaSemana.CheckedItems.Count != 1)
        {
            Global.Aviso("Voçê deve selecionar apenas um dia por vez.");
            return;
        }

        if (ListCbRota.CheckedItems.Count == 0)
        {
            Global.Aviso("Voçê deve selecionar uma ou mais rotas.");
            return;
        }

        var telaNum = new BrinoNor.Func.LocalizarFunc();
        telaNum.ShowDialog();

        // Nothing is sent when the number dialog returns an empty number.
        if (telaNum.Cel.Length == 0)
            return;

        var Cel = telaNum.Cel;
        // The display name keeps the cedilla for captions and file names, while diaCol is the
        // folded column name used in the query.
        var dia = ListCbDiaSemana.CheckedItems[0]?.ToString() ?? "";
        var diaCol = dia.Replace('Ç', 'C');

        // Checked indices index straight into Config.ListRotasForn. This relies on the list box
        // having been filled from that list in the same order in Impressao_Load.
        var rotas = ListCbRota.CheckedIndices.Cast<int>()
            .Select(i => Config.ListRotasForn[i]).ToList();

        if (formato != FormatoWhats.Texto)
            GarantirPastaArquivos();

        var erros = "";
        var enviados = 0;

        // The button is disabled during the loop and re-enabled in the finally block, even when a
        // route throws.
        BtWhatsApp.Enabled = false;
        ImageCarregando.BringToFront();
        ImageCarregando.Visible = true;

        try
        {
            for (int i = 0; i < rotas.Count; i++)
            {
                var idRota = rotas[i].Id;
                var nomeRota = rotas[i].Nome;
                // A null list means an unknown day or a failed query; that route is reported and
                // skipped.
                var (linhas, caixas) = BuscarLinhasCompra(idRota, diaCol);

                if (linhas == null)
                {
                    erros += "Erro ao buscar os dados da rota " + nomeRota + "\n\n";
                    continue;
                }

                var legenda = "ROTA: " + nomeRota + " - " + dia;

                if (formato == FormatoWhats.Texto)
                {
                    // Na fila central: sai sozinha, devagar, sem travar o programa
                    BrinoNor.WhatsApp.SaidaGlobal.EnfileirarTexto(MontarTextoCompra(nomeRota, dia, linhas, caixas), Cel, venda: false);
                    enviados++;
                }
                else
                {
                    var ext = formato == FormatoWhats.Foto ? ".png" : ".pdf";
                    // The file name is built from route and day, with characters that file names
                    // cannot hold removed. For example, route A/B on SEXTA gives
                    // Compra_AB_SEXTA.png.
                    var caminho = Path.Combine(Config.ConfigSistema.CaminhoPdf, LimparNomeArquivo("Compra_" + nomeRota + "_" + dia) + ext);

                    if (formato == FormatoWhats.Foto)
                    {
                        using var img = GerarImagemCompra(nomeRota, dia, linhas, caixas);
                        // The bitmap is disposed by the using once it has been saved.
                        img.Save(caminho, ImageFormat.Png);
                    }
                    else
                    {
                        GerarPdfCompra(caminho, nomeRota, dia, linhas, caixas);
                    }

                    // Na fila central: sai um de cada vez, sozinho, sem travar o programa
                    if (BrinoNor.WhatsApp.SaidaGlobal.EnfileirarArquivo(legenda, Cel, caminho, venda: false, apagarOriginal: true))
                        enviados++;
                    else
                        erros += "Erro ao colocar na fila a rota " + nomeRota + "\n\n";
                }
            }
        }
        catch (Exception ex)
        {
            // An exception stops the remaining routes; anything already queued stays queued.
            erros += "Erro: " + ex.Message + "\n\n";
        }
        finally
        {
            ImageCarregando.Visible = false;
            BtWhatsApp.Enabled = true;
        }

        // Shows either the collected errors or the count of queued sends.
        if (erros != "")
            Global.Aviso(erros);
        else
            Global.Aviso($"{enviados} envio(s) colocado(s) na fila do WhatsApp. Eles saem sozinhos, devagar, e você já pode continuar usando o programa.");
    }

    // Aceita só nomes de coluna de dia conhecidos
    private bool DiaValido(string dia)
    {
        // The day is later put straight into SQL as a column name, so only the seven names in
        // ListDia pass, with Ç folded to C and case ignored. For example, terca passes but TERÇA
        // does not.
        return ListDia.Any(x => x.Replace('Ç', 'C').Equals(dia, StringComparison.OrdinalIgnoreCase));
    }

    // Busca as linhas de compra de uma rota/dia — usado pelo WhatsApp (lista de texto/foto/pdf)
    private (List<LinhaCompra>? linhas, decimal caixas) BuscarLinhasCompra(int idRota, string diaColuna)
    {
        // Returns (null, 0) for an unknown day or a failed query. Otherwise it returns the rows in
        // print order together with their box total.
        if (!DiaValido(diaColuna))
            return (null, 0);

        // With the zero option, the where clause gains a condition such as and SEXTA != 0.
        string zeros = NaoPegarQntZero ? " and " + diaColuna + " != 0" : "";

        // Cx is the box count for each row: the day's quantity divided by the product's ocupacao,
        // rounded up. The query sorts ascending by the grouping column first, so rows arrive
        // already in print order.
        var tb = MySql.ReadMySql(
            $"select round({diaColuna},1) 'Quant',Descricao,Nome,IdForn,IdProd," +
            $"coalesce(round(CEILING(sum({diaColuna}/ocupacao)),0),0) 'Cx' from tabCompras" +
            " join produtos on tabCompras.IdProd = produtos.codigo join fornecedores on tabCompras.IdForn = fornecedores.codigo" +
            $" where IdRota = {idRota}{zeros}" +
            " group by Id" +
            (OrganForn ? " order by Nome,Descricao" : " order by Descricao,Nome"), 1);

        if (MySql.Error)
            return (null, 0);

        var linhas = new List<LinhaCompra>();
        decimal caixas = 0;
        int grupoAtual = int.MinValue;

        foreach (DataRow row in tb.Rows)
        {
            // The grouping key follows the chosen organisation: supplier id or product id.
            int grupo = OrganForn ? Convert.ToInt32(row["IdForn"]) : Convert.ToInt32(row["IdProd"]);
            // A null quantity counts as zero. The 0.### format drops trailing zeros, so 3.0 prints
            // as 3.
            decimal quant = row["Quant"] == DBNull.Value ? 0m : Convert.ToDecimal(row["Quant"]);

            linhas.Add(new LinhaCompra
            {
                Quant = quant.ToString("0.###"),
                Produto = row["Descricao"]?.ToString() ?? "",
                Fornecedor = row["Nome"]?.ToString() ?? "",
                NovoGrupo = linhas.Count > 0 && grupo != grupoAtual
            });

            grupoAtual = grupo;

            // Rows with a null box count add nothing to the total.
            if (row["Cx"] != DBNull.Value)
                caixas += Convert.ToDecimal(row["Cx"]);
        }

        return (linhas, caixas);
    }

    /// <summary>
    /// One formatted line of the WhatsApp list: quantity text, product, supplier, and whether a
    /// group break comes before it.
    /// </summary>
    private sealed class LinhaCompra
    {
        public string Quant = "";
        public string Produto = "";
        public string Fornecedor = "";
        public bool NovoGrupo;
    }

    /// <summary>
    /// Send formats offered by the WhatsApp menu.
    /// </summary>
    private enum FormatoWhats
    {
        Texto = 0,
        Foto = 1,
        Pdf = 2
    }

    // ============================================================
    // MONTAGEM DO TEXTO DA COMPRA (tabela fixa com fontfamily mono)
    // ============================================================
    private static string MontarTextoCompra(string rota, string dia, List<LinhaCompra> linhas, decimal caixas)
    {
        // Each line is the quantity padded to four characters, then product and supplier cut to
        // ten characters each and joined by a hyphen. For example, 2.5, ARROZ TIPO 1,
        // DISTRIBUIDORA gives " 2.5 ARROZ TIPO-DISTRIBUID".
        var sb = new StringBuilder();
        sb.Append($"ROTA: {rota}\nDIA: {dia}\n\n");

        foreach (var l in linhas)
        {
            // A blank line separates groups.
            if (l.NovoGrupo)
                sb.Append('\n');

            var p1 = l.Produto.Length > 10 ? l.Produto.Substring(0, 10) : l.Produto;
            var f1 = l.Fornecedor.Length > 10 ? l.Fornecedor.Substring(0, 10) : l.Fornecedor;
            sb.Append($"{l.Quant.PadLeft(4)} {p1}-{f1}\n");
        }

        // Boxes are printed without decimals.
        sb.Append($"\nCAIXAS: {caixas:0}");
        // Triple backticks around the whole text make WhatsApp show it in a monospace font, which
        // keeps the padded quantities aligned.
        return $"```{sb}```";
    }

    // =======================================================
    // GERAÇÃO DA IMAGEM DA COMPRA (formulário fixo)
    // =======================================================
    private static void ConfigurarGraphics(Graphics g)
    {
        // The same quality settings go on the measuring bitmap and the final bitmap, so text
        // measured on one matches text drawn on the other.
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        g.SmoothingMode = SmoothingMode.HighQuality;
        g.PixelOffsetMode = PixelOffsetMode.HighQuality;
        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
        g.CompositingQuality = CompositingQuality.HighQuality;
    }

    /// <summary>
    /// Renders the whole list as one bitmap tall enough for every row, with no paging. A throwaway
    /// bitmap with the same width and resolution first measures the header height and the line
    /// height; the final bitmap is then created with exactly the computed height. The caller owns
    /// the returned bitmap and must dispose it.
    /// </summary>
    private static Bitmap GerarImagemCompra(string rota, string dia, List<LinhaCompra> linhas, decimal caixas)
    {
        const int largura = 1680;
        // At 288 dpi one point is four pixels, so the layout offsets below are in pixels while the
        // font size stays in points.
        const float resolucao = 288f;

        using var fonte = new Font("Arial", ConfigImpr.ImprNormal.FontCabeçario, FontStyle.Bold);

        double alturaTexto;
        double alturaCabeçario;
        // This bitmap only supplies measurements; its contents are discarded.
        using (var ref1 = new Bitmap(largura, 2380))
        {
            ref1.SetResolution(resolucao, resolucao);
            using var gRef = Graphics.FromImage(ref1);
            ConfigurarGraphics(gRef);
            alturaCabeçario = Fotos.AddCabeçario(gRef, largura);
            // Line height is measured on a sample with a capital, a digit, a cedilla and a comma,
            // so ascenders and descenders are both included.
            alturaTexto = gRef.MeasureString("aA0ç,", fonte).Height;
        }

        // The table spans from 3% to 96% of the width: with 1680 pixels, esq is 50.4 and dir is
        // 1612.8.
        float esq = largura * 0.03f, dir = esq + largura * 0.93f;
        double gap = alturaTexto * 0.5;

        // Vertical layout from top to bottom: header, route box with two text lines and 12 px
        // padding, table header, rows with half a line added at each group break, then the totals
        // box. alturaTotal is the bottom of that box plus a 24 px margin.
        double blocoRota = alturaCabeçario + 12;
        double alturaBlocoRota = 12 + 2 * alturaTexto + 12;
        double blocoTabela = blocoRota + alturaBlocoRota + 20;
        double altCabTabela = alturaTexto + 16;
        double primeiraLinha = blocoTabela + altCabTabela + 8;
        // An empty list still reserves one line, for the "Nenhum item" message.
        double totalItens = linhas.Count == 0 ? alturaTexto : linhas.Sum(l => alturaTexto + (l.NovoGrupo ? gap : 0));
        double blocoCaixas = primeiraLinha + totalItens + 12;
        double altTotais = alturaTexto + 16;
        double alturaTotal = blocoCaixas + 16 + altTotais + 24;

        // Rounded up so the last pixel row of the totals box fits inside the bitmap.
        int altura = (int)Math.Ceiling(alturaTotal);
        var bmp = new Bitmap(largura, altura, PixelFormat.Format24bppRgb);
        bmp.SetResolution(resolucao, resolucao);
        using var g = Graphics.FromImage(bmp);
        ConfigurarGraphics(g);
        g.Clear(Color.White);

        using var caneta = new Pen(Color.Black, 4f);
        using var canetaFina = new Pen(Color.Silver, 3f);
        using var fundoCabecalho = new SolidBrush(Color.Gainsboro);
        using var alinhaEsq = new StringFormat { Alignment = StringAlignment.Near };
        using var alinhaDir = new StringFormat { Alignment = StringAlignment.Far };

        // Cabeçário nossas informações
        Fotos.AddCabeçario(g, largura);

        // Bloco da rota
        float textoX = esq + 20f;
        // The two text lines sit 12 px inside the route box.
        g.DrawString("ROTA: " + rota, fonte, Brushes.Black, textoX, (float)(blocoRota + 12));
        g.DrawString("DIA: " + dia, fonte, Brushes.Black, textoX, (float)(blocoRota + 12 + alturaTexto));
        g.DrawRectangle(caneta, esq, (float)blocoRota, dir - esq, (float)alturaBlocoRota);

        // Larguras das colunas (mesma proporção do PDF)
        float surX = largura * 0.15f, quantLargW = largura * 0.18f, prodColW = largura * 0.6f;
        float prodW = prodColW - quantLargW - 16f;
        float fornW = esq + (dir - esq) - prodColW - 16f;

        // Cabeçalho da tabela
        g.FillRectangle(fundoCabecalho, esq, (float)blocoTabela, dir - esq, (float)altCabTabela);
        // Header text sits 8 px below the top of the shaded band.
        float textoY = (float)(blocoTabela + 8);
        g.DrawString("QUANT", fonte, Brushes.Black, surX, textoY, alinhaDir);
        g.DrawString("PRODUTO", fonte, Brushes.Black, quantLargW, textoY, alinhaEsq);
        g.DrawString("FORNECEDOR", fonte, Brushes.Black, prodColW, textoY, alinhaEsq);
        g.DrawLine(caneta, esq, (float)(blocoTabela + altCabTabela), dir, (float)(blocoTabela + altCabTabela));

        // Itens terminam no topo do bloco de totais, jamais por margem de página
        double y = primeiraLinha;
        if (linhas.Count == 0)
        {
            g.DrawString("Nenhum item para este dia.", fonte, Brushes.Black, quantLargW, (float)y, alinhaEsq);
        }

        foreach (var linha in linhas)
        {
            if (linha.NovoGrupo)
            {
                // The separator is drawn in the middle of the gap.
                float yLinha = (float)(y + gap / 2);
                g.DrawLine(canetaFina, esq + 8f, yLinha, dir - 8f, yLinha);
                y += gap;
            }

            g.DrawString(linha.Quant, fonte, Brushes.Black, surX, (float)y, alinhaDir);
            // Product and supplier are cut to their column widths.
            g.DrawString(CortarGdi(g, linha.Produto, fonte, prodW), fonte, Brushes.Black, quantLargW, (float)y, alinhaEsq);
            g.DrawString(CortarGdi(g, linha.Fornecedor, fonte, fornW), fonte, Brushes.Black, prodColW, (float)y, alinhaEsq);
            y += alturaTexto;
        }

        // The table border runs from the table header down to blocoCaixas, enclosing all rows.
        g.DrawRectangle(caneta, esq, (float)blocoTabela, dir - esq, (float)(blocoCaixas - blocoTabela));

        float boxTopY = (float)(blocoCaixas + 16);
        string textoCaixas = $"ITENS: {linhas.Count}     CAIXAS: {caixas:0}";
        // The totals box is as wide as its text plus 20 px of padding on each side.
        float larguraTotais = g.MeasureString(textoCaixas, fonte).Width + 40f;
        g.DrawRectangle(caneta, esq, boxTopY, larguraTotais, (float)altTotais);
        g.DrawString(textoCaixas, fonte, Brushes.Black, esq + 20f, boxTopY + 8, alinhaEsq);

        return bmp;
    }

    // Texto que caiba na largura, em vez de ficar imprimindo fora da caixa
    private static string CortarGdi(Graphics g, string texto, Font fonte, float largura)
    {
        // Returns the text unchanged when it fits. Otherwise it drops one character at a time
        // until the text plus a dot fits; for example, a long supplier name may end up as
        // "FORNECEDOR C.". When nothing fits, the result is a lone dot.
        if (g.MeasureString(texto, fonte).Width <= largura)
            return texto;

        while (texto.Length > 0 && g.MeasureString(texto + ".", fonte).Width > largura)
            texto = texto[..^1];

        return texto + ".";
    }

    // =======================================================
    // GERAÇÃO DO PDF DA COMPRA (formulário único)
    // =======================================================
    private static void GerarPdfCompra(string caminho, string rota, string dia, List<LinhaCompra> linhas, decimal caixas)
    {
        // Builds an A5 PDF and adds pages as needed. The do-while creates at least one page, so an
        // empty list still gives a page with the header and message. Index i carries over between
        // pages; each page redraws the table header and takes as many rows as fit above the space
        // kept for the totals box, which appears only on the last page.
        var pdf = new PdfDocument();
        var fonte = new XFont("Arial", ConfigImpr.ImprNormal.FontCabeçario, XFontStyleEx.Bold);
        var alinhaEsq = new XStringFormat { Alignment = XStringAlignment.Near, LineAlignment = XLineAlignment.Near };
        var alinhaDir = new XStringFormat { Alignment = XStringAlignment.Far, LineAlignment = XLineAlignment.Near };
        var caneta = new XPen(XColors.Black, 0.8);
        var canetaFina = new XPen(XColors.Silver, 0.6);

        int i = 0;
        bool primeiraPagina = true;

        do
        {
            var pagina = pdf.AddPage();
            // A5 is about 420 by 595 points; all offsets here are in points.
            pagina.Size = PdfSharp.PageSize.A5;

            using var g = XGraphics.FromPdfPage(pagina);
            double larguraPagina = pagina.Width.Value;
            double alturaPagina = pagina.Height.Value;
            double alturaTexto = g.MeasureString("aA0ç,", fonte).Height;

            // Same proportions as the image: on a page about 420 points wide, esq is about 12.6
            // and the supplier column starts at about 252.
            double esq = larguraPagina * 0.03;
            double larguraUtil = larguraPagina * 0.93;
            double gap = alturaTexto * 0.5;

            double surX = larguraPagina * 0.15;
            double quantLargW = larguraPagina * 0.18;
            double prodColW = larguraPagina * 0.6;
            double prodW = prodColW - quantLargW - 4;
            double fornW = esq + larguraUtil - prodColW - 4;

            double y;
            // Only the first page carries the company header and the route box.
            if (primeiraPagina)
            {
                // Cabeçário nossas informações
                y = PDF.AddCabeçario(pagina, g) + 3;

                double alturaBlocoRota = 3 + 2 * alturaTexto + 3;
                g.DrawString("ROTA: " + rota, fonte, XBrushes.Black, esq + 5, y + 3, alinhaEsq);
                g.DrawString("DIA: " + dia, fonte, XBrushes.Black, esq + 5, y + 3 + alturaTexto, alinhaEsq);
                g.DrawRectangle(caneta, esq, y, larguraUtil, alturaBlocoRota);
                y += alturaBlocoRota + 5;
            }
            else
            {
                // Continuation pages start 15 points from the top.
                y = 15;
            }

            // Cabeçalho da tabela
            double baseCabecalho = y;
            double alturaCabTabela = alturaTexto + 4;
            g.DrawRectangle(XBrushes.Gainsboro, esq, baseCabecalho, larguraUtil, alturaCabTabela);
            g.DrawString("QUANT", fonte, XBrushes.Black, surX, baseCabecalho + 2, alinhaDir);
            g.DrawString("PRODUTO", fonte, XBrushes.Black, quantLargW, baseCabecalho + 2, alinhaEsq);
            g.DrawString("FORNECEDOR", fonte, XBrushes.Black, prodColW, baseCabecalho + 2, alinhaEsq);
            g.DrawLine(caneta, esq, baseCabecalho + alturaCabTabela, esq + larguraUtil, baseCabecalho + alturaCabTabela);
            y = baseCabecalho + alturaCabTabela + 2;

            // Itens terminam no topo do bloco de totais, jamais por margem de página
            double limiteItens = alturaPagina - 12 - (alturaTexto + 4) - 6;
            if (linhas.Count == 0)
            {
                g.DrawString("Nenhum item para este dia.", fonte, XBrushes.Black, quantLargW, y, alinhaEsq);
                y += alturaTexto;
            }

            bool primeiroDaPagina = true;

            while (i < linhas.Count)
            {
                var linha = linhas[i];
                // No group separator at the top of a page, where the table header already
                // separates.
                bool separar = linha.NovoGrupo && !primeiroDaPagina;
                double incremento = alturaTexto + (separar ? gap : 0);

                // The first row of a page is drawn even if it crosses the limit, so i keeps
                // advancing and the loop cannot stall on one row.
                if (!primeiroDaPagina && y + incremento > limiteItens)
                    break;

                if (separar)
                {
                    g.DrawLine(canetaFina, esq + 2, y + gap / 2, esq + larguraUtil - 2, y + gap / 2);
                    y += gap;
                }

                g.DrawString(linha.Quant, fonte, XBrushes.Black, surX, y, alinhaDir);
                g.DrawString(CortarPdf(g, linha.Produto, fonte, prodW), fonte, XBrushes.Black, quantLargW, y, alinhaEsq);
                g.DrawString(CortarPdf(g, linha.Fornecedor, fonte, fornW), fonte, XBrushes.Black, prodColW, y, alinhaEsq);

                y += alturaTexto;
                i++;
                primeiroDaPagina = false;
            }

            // Borda da tabela
            double topoTabela = baseCabecalho;
            // The table border closes 3 points below the last row.
            double baseTabela = y + 3;
            g.DrawRectangle(caneta, esq, topoTabela, larguraUtil, baseTabela - topoTabela);

            // Totais só na última página
            if (i >= linhas.Count)
            {
                // The totals box sits 4 points under the table, sized to its text plus 5 points on
                // each side.
                string textoCaixas = $"ITENS: {linhas.Count}     CAIXAS: {caixas:0}";
                double totalTopY = baseTabela + 4;
                double totalW = g.MeasureString(textoCaixas, fonte).Width + 10;
                g.DrawRectangle(caneta, esq, totalTopY, totalW, alturaTexto + 4);
                g.DrawString(textoCaixas, fonte, XBrushes.Black, esq + 5, totalTopY + 2, alinhaEsq);
            }

            primeiraPagina = false;
        } while (i < linhas.Count);

        // Saves to the given path, then closes the document.
        pdf.Save(caminho);
        pdf.Close();
    }

    private static string CortarPdf(XGraphics g, string texto, XFont fonte, double largura)
    {
        if (g.MeasureString(texto, fonte).Width <= largura)
            return texto;

        while (texto.Length > 0 && g.MeasureString(texto + ".", fonte).Width > largura)
            texto = texto[..^1];

        return texto + ".";
    }

    private static void GarantirPastaArquivos()
    {
        // Keeps the configured folder when it exists. Otherwise it creates a fixed folder on drive
        // C, stores it as CaminhoPdf and saves the system settings so later runs use it.
        if (Directory.Exists(Config.ConfigSistema.CaminhoPdf))
            return;

        Directory.CreateDirectory(@"C:\BrinoNor\Pdf");
        Config.ConfigSistema.CaminhoPdf = @"C:\BrinoNor\Pdf";
        Conf.ConfigSistema.SerealizarConfig();
    }

    private static string LimparNomeArquivo(string nome)
    {
        // Strips every character the platform forbids in file names; for example, ROTA 1/2 becomes
        // ROTA 12.
        foreach (char c in Path.GetInvalidFileNameChars())
            nome = nome.Replace(c.ToString(), "");

        return nome;
    }

    // =======================================================
    // IMPRESSÃO TERMICA (um dia)
    // =======================================================
    private void ImprimirTermica(List<string> ListRota, List<string> ListDiaSemana)
    {
        // Runs on the worker thread and issues one print job per route per day. For each one it
        // loads the rows into TbImprimir, sets the header fields and calls Print, which raises
        // PrintTermica_PrintPage until the table is empty. Afterwards the loading picture is
        // hidden through Invoke, which needs the form's handle to exist.
        string ComandoHaving = "";

        foreach (string Dia in ListDiaSemana)
        {
            if (NaoPegarQntZero)
            {
                // The filter is rebuilt for each day using that day's column, for example having
                // QUARTA > 0.
                ComandoHaving = "having " + Dia + " > 0";
            }

            foreach (string Rota in ListRota)
            {
                var Query = $"select round({Dia},1) '{Dia}',Descricao,Nome,IdForn,IdProd,coalesce(round(CEILING(sum({Dia}/ocupacao)),0),0)'Cx1' from tabCompras" +
                            " join produtos on tabCompras.IdProd = produtos.codigo join fornecedores on tabCompras.IdForn = fornecedores.codigo where IdRota = " + Rota + " group by Id " + ComandoHaving;

                if (OrganForn)
                {
                    // Sorted descending because the page handler reads rows from the last one
                    // upward, so the printed list comes out ascending.
                    Query += " order by Nome desc";
                }
                else
                {
                    Query += " order by Descricao desc";
                }

                TbImprimir = MySql.ReadMySql(Query, 1);
                // The thermal printer name comes from ConfigImpr on each job.
                printTermica.PrinterSettings.PrinterName = ConfigImpr.ImprTermica.NomeImpressora;
                RotaAtual = Conf.Config.ListRotasForn.First(x => x.Id.Equals(Convert.ToInt32(Rota))).Nome;
                DiaAtual = Dia;
                // Box count restarts for each route and day, before its pages are printed.
                QntCaixas = 0;
                printTermica.Print();
            }
        }

        Invoke(new MethodInvoker(() =>
        {
            ImageCarregando.Visible = false;
        }));
    }

    // =======================================================
    // IMPRESSÃO TERMICA (dois dias)
    // =======================================================
    private void ImprimirDoisDiasTermica(List<string> ListRota)
    {
        // Two-day variant: one query per route returns both day columns and both box counts.
        // Column 0 is DiaAtual and column 1 is Dia2Atual, which the page handler reads by index.
        // The caller must set DiaAtual and Dia2Atual first.
        string ComandoHaving = "";

        if (NaoPegarQntZero)
        {
            // With the zero option, a row is kept when either day is above zero.
            ComandoHaving = $"having {DiaAtual} > 0 or {Dia2Atual} > 0";
        }

        foreach (string Rota in ListRota)
        {
            var Query = $"select round({DiaAtual},1) '{DiaAtual}',round({Dia2Atual},1) '{Dia2Atual}',Descricao,Nome,IdForn,IdProd," +
                        $"coalesce(round(CEILING(sum({DiaAtual}/ocupacao)),0),0) 'Cx1'," +
                        $"coalesce(round(CEILING(sum({Dia2Atual}/ocupacao)),0),0) 'Cx2' from tabCompras" +
                        " join produtos on tabCompras.IdProd = produtos.codigo join fornecedores on tabCompras.IdForn = fornecedores.codigo where IdRota = " + Rota +
                        " group by Id " + ComandoHaving;

            if (OrganForn)
            {
                Query += " order by Nome desc";
            }
            else
            {
                Query += " order by Descricao desc";
            }

            TbImprimir = MySql.ReadMySql(Query, 1);
            printTermica.PrinterSettings.PrinterName = ConfigImpr.ImprTermica.NomeImpressora;
            RotaAtual = Conf.Config.ListRotasForn.First(x => x.Id.Equals(Convert.ToInt32(Rota))).Nome;
            QntCaixas = 0;
            QntCaixas2 = 0;
            printTermica.Print();
        }

        Invoke(new MethodInvoker(() =>
        {
            ImageCarregando.Visible = false;
        }));
    }

    // =======================================================
    // IMPRESSÃO NORMAL
    // =======================================================
    private void ImprimirNormal(List<string> ListRota, List<string> ListDiaSemana)
    {
        // Builds the select list and the zero filter for the full-page layout, then prints either
        // one document for all routes together or one document per route.
        string ComandoHaving = "";
        X = 0;

        string Dias = "";
        // Each day becomes a rounded column named after the day, such as round(SEXTA,1) SEXTA, and
        // the trailing comma joins it to Descricao below. These day columns come first, which
        // ImprimirNormal(string) relies on.
        foreach (string Dia in ListDiaSemana)
        {
            Dias += $"round({Dia},1) {Dia},";
        }

        // Se foi marcado para não puxar produtos com quantidade zero,
        // buscar apenas se um for maior que zero.
        if (NaoPegarQntZero && ListDiaSemana.Count == 1)
        {
            // With exactly one day, cutting the trailing "and" gives and not(SEXTA = 0 ), added
            // after the where condition. With more days no filter is added, so rows that are zero
            // on every day are also printed.
            ComandoHaving = "and not(";
            foreach (string Dia in ListDiaSemana)
            {
                ComandoHaving += ListDiaSemana[0] + " = 0 and";

            }
            ComandoHaving = ComandoHaving[..^3] + ")";
        }

        // Tudo na mesma folha
        if (ImprUnicaFolhas)
        {
            // Route ids joined with commas, such as 3,5,8, for the in() condition; the last comma
            // is removed.
            string GetRotas = "";
            foreach (string Rotasz in ListRota)
            {
                GetRotas += Rotasz + ",";
            }
            GetRotas = GetRotas[..^1];

            var Query = "select " + Dias + "Descricao,Nome,IdForn,IdProd,tabCompras.Preco 'Preco' from tabCompras" +
                        " join produtos on tabCompras.IdProd = produtos.codigo join fornecedores on tabCompras.IdForn = fornecedores.codigo where IdRota in(" + GetRotas + ") " + ComandoHaving + " group by Id";

            if (OrganForn)
            {
                // Descending, since the page handler prints from the last row up.
                Query += " order by Nome desc,Descricao desc";
            }
            else
            {
                Query += " order by Descricao desc,Nome desc";
            }
            // Label used in the title and footer of the combined sheet.
            RotaAtual = "TODAS AS ROTAS";
            ImprimirNormal(Query);
            return;
        }

        foreach (string Rota in ListRota)
        {
            X = 0;
            var Query = "select " + Dias + "Descricao,Nome,IdForn,IdProd,tabCompras.Preco 'Preco' from tabCompras" +
                        " join produtos on tabCompras.IdProd = produtos.codigo join fornecedores on tabCompras.IdForn = fornecedores.codigo where IdRota = " + Rota + " " + ComandoHaving + " group by Id";

            if (OrganForn)
            {
                Query += " order by Nome desc,Descricao desc";
            }
            else
            {
                Query += " order by Descricao desc,Nome desc";
            }

            // Route name for the headers, looked up by id.
            RotaAtual = Conf.Config.ListRotasForn.First(x => x.Id.Equals(Convert.ToInt32(Rota))).Nome;
            ImprimirNormal(Query);
        }
    }

    /// <summary>
    /// Loads one full-page job, computes its totals, resets the page state and prints it
    /// synchronously on a new PrintDocument handled by PrintNormal_PrintPage.
    /// </summary>
    private void ImprimirNormal(string Query)
    {
        TbImprimir = MySql.ReadMySql(Query, 1);

        // Colunas: 0 (qtd) ... até "Nome" / "Descricao" antes do Preco
        QntDiasNormal = Math.Max(0, TbImprimir.Columns.Count - 5);
        TotaisDias = new decimal[QntDiasNormal];
        TotalValor = 0m;

        // Totals are summed here while every row still exists. For example, days of 2 and 3 at a
        // price of 4.50 add 5 to the day totals and 22.50 to TotalValor.
        foreach (DataRow row in TbImprimir.Rows)
        {
            decimal totalLinha = 0;
            for (int d = 0; d < QntDiasNormal; d++)
            {
                decimal valor = ValorDec(row[d]);
                TotaisDias[d] += valor;
                totalLinha += valor;
            }

            TotalValor += ValorDec(row["Preco"]) * totalLinha;
        }

        // Resets page numbering, column widths, group tracking and shading for the new document.
        PaginaNormal = 0;
        LargCol1Normal = 0f;
        LargCol2Normal = 0f;
        GrupoAntNormal = int.MinValue;
        ZebraNormal = false;

        var doc = new PrintDocument
        {
            DocumentName = "Compras - " + RotaAtual,
            PrinterSettings = { PrinterName = ConfigImpr.ImprNormal.NomeImpressora }
        };

        // A new document gets its own handler subscription, so nothing carries over from earlier
        // jobs.
        doc.PrintPage += new PrintPageEventHandler(PrintNormal_PrintPage);

        QntCaixas = 0;

        doc.Print();

        // Runs after each document, so in the per-route loop it runs once per route.
        Invoke(new MethodInvoker(() =>
        {
            ImageCarregando.Visible = false;
        }));
    }

    // =======================================================
    // IMPRESSÃO SEM TELA (para o bot do WhatsApp)
    // rotas e dias já válidos (IDs e nomes do banco);
    // termica: true força térmica, false força normal, null usa a setting do config
    // =======================================================
    public static void ImprimirSemTela(List<int> rotas, List<string> dias, bool? termica = null)
    {
        // A hidden instance exists only to reuse the print methods and their fields, and it is
        // disposed when the method returns.
        using var imp = new Impressao();
        // The print methods end with Invoke, which needs a created handle; reading Handle creates
        // it.
        _ = imp.Handle; // instancia o handle dos controles, mas o formulário nunca é exibido

        // Options come from the general settings, with price and single-sheet turned off.
        imp.OrganForn = Conf.ConfigGerais.ConfigGeral.TabCompras.OrgImprForn;
        imp.NaoPegarQntZero = Conf.ConfigGerais.ConfigGeral.TabCompras.NaoGetQntZero;
        imp.ImprTermica = termica ?? Conf.ConfigGerais.ConfigGeral.TabCompras.ImpressaoTermica;
        imp.ImprUnicaFolhas = false;
        imp.MostrarPreço = false;
        // Two days select the two-column thermal layout only when thermal is in effect.
        imp.ImprDoisDiasTermica = imp.ImprTermica && dias.Count == 2;

        var listRota = rotas.Select(x => x.ToString()).ToList();
        var listDia = dias.Select(x => x.Replace('Ç', 'C')).ToList();

        // Any unknown day stops the whole call without printing, because day names go into the SQL
        // as column names.
        if (!listDia.All(imp.DiaValido))
            return;

        // Unlike the button path, there is no Saturday and Sunday reordering; days print in the
        // order given.
        if (imp.ImprDoisDiasTermica)
        {
            imp.DiaAtual = listDia[0];
            imp.Dia2Atual = listDia[1];
            imp.ImprimirDoisDiasTermica(listRota);
        }
        else if (imp.ImprTermica)
        {
            imp.ImprimirTermica(listRota, listDia);
        }
        else
        {
            imp.ImprimirNormal(listRota, listDia);
        }
    }

    // =======================================================
    // GERA O ARQUIVO (PDF ou PNG) DA COMPRA DE UMA ROTA/DIA SEM TELA
    // foto = true -> gera PNG, senão gera PDF
    // retorna o caminho do arquivo e a quantidade de linhas
    // =======================================================
    public static (string? caminho, int linhas) GerarArquivoSemTela(Conf.Rotas rota, string dia, bool foto)
    {
        // The instance only carries the two query options that BuscarLinhasCompra reads. No handle
        // is needed, because nothing on this path calls Invoke.
        using var imp = new Impressao();

        imp.OrganForn = Conf.ConfigGerais.ConfigGeral.TabCompras.OrgImprForn;
        imp.NaoPegarQntZero = Conf.ConfigGerais.ConfigGeral.TabCompras.NaoGetQntZero;

        var (linhas, caixas) = imp.BuscarLinhasCompra(rota.Id, dia.Replace('Ç', 'C'));

        // An unknown day or a failed query returns no path.
        if (linhas == null)
            return (null, 0);

        GarantirPastaArquivos();

        // Same naming as the WhatsApp path, so files for the same route and day share a name.
        string caminho = Path.Combine(Config.ConfigSistema.CaminhoPdf, LimparNomeArquivo("Compra_" + rota.Nome + "_" + dia) + (foto ? ".png" : ".pdf"));

        if (foto)
        {
            using var img = GerarImagemCompra(rota.Nome, dia, linhas, caixas);
            img.Save(caminho, ImageFormat.Png);
        }
        else
        {
            GerarPdfCompra(caminho, rota.Nome, dia, linhas, caixas);
        }

        // Returns the file path and the number of rows it contains.
        return (caminho, linhas.Count);
    }

    private void BtSair_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Draws one thermal page: the header, day and route, then up to 61 lines taken from the end of
    /// TbImprimir. Consumed rows are removed and HasMorePages stays set while rows remain, so the
    /// next call continues where this one stopped. Box totals print only on the last page.
    /// </summary>
    private void PrintTermica_PrintPage(object sender, PrintPageEventArgs e)
    {
        if (e.Graphics == null)
        {
            return;
        }

        // Printable width, which Map scales every column position against.
        var larguraPapel = (int)e.PageSettings.PrintableArea.Width;
        // The shared header routine returns the y where this page continues.
        int PosYCab = Imprimir.ImprimirCabeçario(e);
        Font font;
        Point PosX;
        SolidBrush brush;

        {
            brush = new SolidBrush(Color.Black);
            font = new Font("Arial", 9, FontStyle.Bold);

            PosYCab += 3;
            PosX = new Point(Map(2, larguraPapel), PosYCab);
            e.Graphics!.DrawString("DIA: " + DiaAtual + "\nROTA: " + RotaAtual, font, brush, PosX);
            // Skips past the two text lines just drawn.
            PosYCab += 27;
            Imprimir.ImprimirPontos(e, PosYCab, brush);
            PosYCab += 4;
        }

        // With no rows, the page holds only the header, day and route.
        if (TbImprimir.Rows.Count == 0)
        {
            return;
        }
        {
            // cont counts printed lines, including blank group lines; the loop stops once it
            // passes 60, so a page holds at most 61 lines.
            const int linhasQuantPage = 60;
            string Quant = "", Quant2 = "", Produto = "", Fornecedor = "";
            int cont = 0;
            // Group trackers start from the last row, which is printed first, so no blank line
            // appears before it. The casts expect IdForn and IdProd to arrive as int.
            int pegarGp = (int)TbImprimir.Rows[^1]["IdForn"]; int pegarProd = (int)TbImprimir.Rows[^1]["IdProd"];

            for (int i = TbImprimir.Rows.Count - 1; i >= 0; i--)
            {
                // Mudar de acordo com a variavel bool OrganForn
                if (OrganForn && pegarGp != (int)TbImprimir.Rows[i]["IdForn"])
                {
                    // A blank line goes into every column so the multi-line strings stay
                    // row-aligned.
                    Quant += "\n"; Fornecedor += "\n"; Produto += "\n"; Quant2 += "\n";
                    cont++;
                    pegarGp = (int)TbImprimir.Rows[i]["IdForn"];
                }
                else if (!OrganForn && pegarProd != (int)TbImprimir.Rows[i]["IdProd"])
                {
                    Quant += "\n"; Fornecedor += "\n"; Produto += "\n"; Quant2 += "\n";
                    cont++;
                    pegarProd = (int)TbImprimir.Rows[i]["IdProd"];
                }

                string Prod = (string)TbImprimir.Rows[i]["Descricao"];
                string Forn = (string)TbImprimir.Rows[i]["Nome"];

                // Names over 13 characters are cut to 11 plus a dot, 12 characters in all.
                if (Prod.Length > 13)
                    Prod = Prod.Substring(0, 11) + ".";
                if (Forn.Length > 13)
                    Forn = Forn.Substring(0, 11) + ".";

                // Dados fixos (não mudam)
                {
                    // Column 0 is the first day, rounded to one decimal by the query. Removing
                    // ",0" drops a zero decimal where the comma is the separator: 3,0 prints as 3
                    // and 2,5 stays.
                    Quant += ((decimal)TbImprimir.Rows[i][0]).ToString().Replace(",0", "") + "\n";
                    // Box counts keep adding up across pages until the last page prints them.
                    QntCaixas += Convert.ToDecimal(TbImprimir.Rows[i]["Cx1"].ToString());

                    if (ImprDoisDiasTermica)
                    {
                        Quant2 += ((decimal)TbImprimir.Rows[i][1]).ToString().Replace(",0", "") + "\n";
                        QntCaixas2 += Convert.ToDecimal(TbImprimir.Rows[i]["Cx2"].ToString());
                    }

                    // Fornecedor collects the product text and Produto the supplier text.
                    // Fornecedor is drawn at 15% under the PRODUTO header and Produto at 50% under
                    // the supplier header.
                    Fornecedor += Prod + "\n";
                    Produto += Forn + "\n";
                }

                // Removing while walking downward leaves the lower indexes still to be visited
                // valid.
                TbImprimir.Rows.RemoveAt(i);
                cont++;
                if (cont > linhasQuantPage)
                    break;
            }

            font = new Font("Arial", 9, FontStyle.Bold);
            PosX = new Point(Map(2, larguraPapel), PosYCab);
            // The quantity header is the first three letters of the day, such as QUI.
            e.Graphics!.DrawString(DiaAtual[..3], font, brush, PosX);
            PosX = new Point(Map(15, larguraPapel), PosYCab);
            e.Graphics!.DrawString("PRODUTO", font, brush, PosX);
            PosX = new Point(Map(50, larguraPapel), PosYCab);
            e.Graphics!.DrawString("FORNCEDOR", font, brush, PosX);

            // Segundo Dia
            if (ImprDoisDiasTermica)
            {

                // The second day's three letters head the right-hand quantity column at 88%.
                PosX = new Point(Map(88, larguraPapel), PosYCab);
                e.Graphics!.DrawString(Dia2Atual.Remove(3, Dia2Atual.Length - 3), font, brush, PosX);
            }

            PosYCab += 13;
            Imprimir.ImprimirPontos(e, PosYCab, brush);
            PosYCab += 10;

            PosX = new Point(Map(13, larguraPapel), PosYCab);
            // Quantities are right-aligned at 13% of the width; the whole multi-line string is
            // drawn in one call.
            e.Graphics!.DrawString(Quant, font, brush, PosX, new StringFormat { Alignment = StringAlignment.Far });
            PosX = new Point(Map(15, larguraPapel), PosYCab);
            e.Graphics!.DrawString(Fornecedor, font, brush, PosX);
            PosX = new Point(Map(50, larguraPapel), PosYCab);
            e.Graphics!.DrawString(Produto, font, brush, PosX);

            if (ImprDoisDiasTermica)
            {
                PosX = new Point(Map(98, larguraPapel), PosYCab);
                e.Graphics!.DrawString(Quant2, font, brush, PosX, new StringFormat { Alignment = StringAlignment.Far });
            }

            // Advances by the measured height of the whole multi-line block.
            PosYCab += (int)e.Graphics!.MeasureString(Fornecedor, font).Height;

            Imprimir.ImprimirPontos(e, PosYCab, brush);

            // Rows are left, so another page is requested and totals wait for it.
            if (TbImprimir.Rows.Count > 0)
            {
                e.HasMorePages = true;
                return;
            }

            PosYCab += 10;
            PosX = new Point(Map(5, larguraPapel), PosYCab);
            // Box totals for the whole job, on the last page only.
            e.Graphics!.DrawString(QntCaixas.ToString() + " Caixas", font, brush, PosX);

            if (ImprDoisDiasTermica)
            {
                PosX = new Point(Map(98, larguraPapel), PosYCab);
                e.Graphics!.DrawString("Caixas: " + QntCaixas2.ToString(), font, brush, PosX, new StringFormat { Alignment = StringAlignment.Far });
            }
        }
    }

    // =======================================================
    // IMPRESSÃO NORMAL — PÁGINAS
    // =======================================================
    private void PrintNormal_PrintPage(object sender, PrintPageEventArgs e)
    {
        // Draws one page of the full-page layout. Page one gets the company header; every page
        // gets the title, days, table header and as many rows as fit, taken from the end of
        // TbImprimir and removed once drawn. If rows remain it adds the footer and requests
        // another page; otherwise it adds the totals row from the sums prepared in
        // ImprimirNormal(string).
        if (e.Graphics == null)
            return;

        var g = e.Graphics;
        // Page counter, reset to zero in ImprimirNormal(string) before each document.
        PaginaNormal++;

        // Margins are 20 units inside the visible area on each side, with the bottom 22 units kept
        // for the footer.
        RectangleF margens = g.VisibleClipBounds;
        float margEsq = margens.Left + 20;
        float margDir = margens.Right - 20;
        float larguraUtil = margDir - margEsq;
        float margBaixo = margens.Bottom - 22;

        using var fonteTexto = new Font("Arial", 9f, FontStyle.Regular);
        using var fonteNegrito = new Font("Arial", 9f, FontStyle.Bold);
        using var fonteTitulo = new Font("Arial", 13f, FontStyle.Bold);
        using var fontePequena = new Font("Arial", 7.5f, FontStyle.Regular);
        using var caneta = new Pen(Color.Black, 1f);
        using var canetaGrossa = new Pen(Color.Black, 1.5f);
        using var canetaFina = new Pen(Color.FromArgb(205, 205, 205), 0.5f);
        using var canetaSep = new Pen(Color.FromArgb(110, 110, 110), 0.8f);
        using var fundoCabec = new SolidBrush(Color.FromArgb(215, 215, 215));
        using var fundoZebra = new SolidBrush(Color.FromArgb(243, 243, 243));
        using var traco = new SolidBrush(Color.FromArgb(150, 150, 150));
        using var cinza = new SolidBrush(Color.FromArgb(80, 80, 80));
        using var alinhaEsq = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };
        using var alinhaCen = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap };
        using var alinhaDir = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap };

        // Page one starts 8 below the company header; later pages start 15 below the top.
        float y = PaginaNormal == 1 ? DesenharCabecalhoNormal(g, margEsq, margDir, margens.Top + 10) + 8 : margens.Top + 15;

        float alturaTitulo = fonteTitulo.GetHeight(g) + 4;
        string titulo = PaginaNormal == 1 ? "PEDIDO DE COMPRA" : "PEDIDO DE COMPRA (continuação)";
        g.DrawString(titulo, fonteTitulo, Brushes.Black, new RectangleF(margEsq, y, larguraUtil * 0.6f, alturaTitulo), alinhaEsq);
        g.DrawString("ROTA: " + RotaAtual, fonteTitulo, Brushes.Black, new RectangleF(margEsq + larguraUtil * 0.4f, y, larguraUtil * 0.6f, alturaTitulo), alinhaDir);
        y += alturaTitulo;

        var nomesDias = NomesDiasNormal();
        float alturaInfo = fonteTexto.GetHeight(g) + 2;
        g.DrawString("Dias: " + string.Join(" / ", nomesDias), fonteTexto, cinza, new RectangleF(margEsq, y, larguraUtil * 0.6f, alturaInfo), alinhaEsq);
        // The print time comes from the local clock at the moment each page is drawn.
        g.DrawString("Impresso em " + DateTime.Now.ToString("dd/MM/yyyy HH:mm"), fonteTexto, cinza, new RectangleF(margEsq + larguraUtil * 0.5f, y, larguraUtil * 0.5f, alturaInfo), alinhaDir);
        y += alturaInfo + 3;

        g.DrawLine(canetaGrossa, margEsq, y, margDir, y);
        y += 10;

        int qtdDias = QntDiasNormal;
        float larguraCelula = 52f;
        // Day cells are 52 wide, and the price and total columns exist only with the price option.
        // Three days with prices take 156 + 62 + 78 = 296.
        float larguraPreco = MostrarPreço ? 62f : 0f;
        float larguraTotal = MostrarPreço ? 78f : 0f;
        float larguraDias = qtdDias * larguraCelula + larguraPreco + larguraTotal;

        // Larguras das colunas de texto (definidas na primeira página, reutilizadas depois)
        if (PaginaNormal == 1 || LargCol1Normal <= 0)
        {
            float maxCol1 = 0f, maxCol2 = 0f;

            foreach (DataRow linha in TbImprimir.Rows)
            {
                string fornecedor = linha["Nome"]?.ToString() ?? "";
                string produto = linha["Descricao"]?.ToString() ?? "";
                string col1 = OrganForn ? fornecedor : produto;
                string col2 = OrganForn ? produto : fornecedor;

                maxCol1 = Math.Max(maxCol1, g.MeasureString(col1, fonteNegrito).Width);
                maxCol2 = Math.Max(maxCol2, g.MeasureString(col2, fonteTexto).Width);
            }

            LargCol1Normal = Math.Max(120f, maxCol1 + 16);
            LargCol2Normal = Math.Max(150f, maxCol2 + 16);
        }

        float larguraCol1 = LargCol1Normal;
        float larguraCol2 = LargCol2Normal;

        // Se excede a folha, encolher as colunas de texto na mesma proporção
        if (larguraCol1 + larguraCol2 + larguraDias > larguraUtil)
        {
            // Shrinks both text columns by one factor, no lower than 0.3. With a usable width of
            // 740, 156 for three days and text widths of 300 and 400, the factor is (740 - 156) /
            // 700 = 0.834, giving about 250 and 334.
            float fator = Math.Max(0.3f, (larguraUtil - larguraDias) / (larguraCol1 + larguraCol2));
            larguraCol1 *= fator;
            larguraCol2 *= fator;
        }

        // Marca lateral da tabela fica sempre centralizada
        float larguraMiolo = larguraCol1 + larguraCol2;
        float larguraTabela = larguraMiolo + larguraDias;
        // The table is centered in the usable width.
        float inicioTabela = margEsq + (larguraUtil - larguraTabela) / 2;
        float fimTabela = inicioTabela + larguraTabela;

        // Boundaries from left to right: text columns end at limiteDir, day cells at
        // limiteDiasDir, price at limitePrecoDir and total at fimTabela.
        float limiteDir = inicioTabela + larguraMiolo;
        float limiteDiasDir = limiteDir + qtdDias * larguraCelula;
        float limitePrecoDir = limiteDiasDir + larguraPreco;
        float col1X = inicioTabela, col1Dir = inicioTabela + larguraCol1;
        float col2X = col1Dir;

        float padH = 4f;
        float alturaCabec = fonteTexto.GetHeight(g) + 6;

        string cab1 = OrganForn ? "FORNECEDOR" : "PRODUTO";
        string cab2 = OrganForn ? "PRODUTO" : "FORNECEDOR";

        var bordasColunas = new List<float>();
        // Vertical border positions, one at the left edge of each day cell, plus the price and
        // total edges when prices show.
        for (int d = 0; d < qtdDias; d++)
        {
            bordasColunas.Add(limiteDir + d * larguraCelula);
        }
        if (MostrarPreço)
        {
            bordasColunas.Add(limiteDiasDir);
            bordasColunas.Add(limitePrecoDir);
        }

        float topoCabec = y;
        g.FillRectangle(fundoCabec, inicioTabela, y, larguraTabela, alturaCabec);

        g.DrawString(cab1, fonteNegrito, Brushes.Black, new RectangleF(col1X + padH, y, larguraCol1 - padH * 2, alturaCabec), alinhaEsq);
        g.DrawString(cab2, fonteNegrito, Brushes.Black, new RectangleF(col2X + padH, y, larguraCol2 - padH * 2, alturaCabec), alinhaEsq);

        for (int d = 0; d < qtdDias; d++)
        {
            // Day headers use three letters, such as SEG, taken from the column names.
            string diaCab = nomesDias[d].Length > 3 ? nomesDias[d].Substring(0, 3) : nomesDias[d];
            g.DrawString(diaCab, fonteNegrito, Brushes.Black, new RectangleF(limiteDir + d * larguraCelula, y, larguraCelula, alturaCabec), alinhaCen);
        }

        if (MostrarPreço)
        {
            g.DrawString("PREÇO", fonteNegrito, Brushes.Black, new RectangleF(limiteDiasDir, y, larguraPreco - padH, alturaCabec), alinhaDir);
            g.DrawString("TOTAL", fonteNegrito, Brushes.Black, new RectangleF(limitePrecoDir, y, larguraTotal - padH, alturaCabec), alinhaDir);
        }

        y += alturaCabec;
        g.DrawLine(caneta, inicioTabela, y, fimTabela, y);

        float alturaLinha = fonteTexto.GetHeight(g) + 6;
        // Rows stop one line above the footer area, which leaves room for the totals row.
        float limiteItens = margBaixo - 8 - alturaLinha;
        bool primeiroItem = true;

        // Walks from the last row, since the query sorted descending.
        for (int idx = TbImprimir.Rows.Count - 1; idx >= 0; idx--)
        {
            // Stops when the next row would cross the limit; the rows left over go to the next
            // page.
            if (y + alturaLinha > limiteItens)
                break;

            DataRow linha = TbImprimir.Rows[idx];

            int grupo = Convert.ToInt32(OrganForn ? linha["IdForn"] : linha["IdProd"]);
            // A group change is detected against the previous printed row, even across a page
            // break.
            bool novoGrupo = grupo != GrupoAntNormal;

            if (novoGrupo)
                GrupoAntNormal = grupo;

            // Toggled before each row, so stripes alternate continuously through the document.
            ZebraNormal = !ZebraNormal;

            if (ZebraNormal)
            {
                g.FillRectangle(fundoZebra, inicioTabela, y, larguraTabela, alturaLinha);
            }

            // No line above the first row of a page, where the header line already sits. A group
            // change uses the darker separator pen.
            if (!primeiroItem)
            {
                g.DrawLine(novoGrupo ? canetaSep : canetaFina, inicioTabela, y, fimTabela, y);
            }

            // outraCol holds the supplier name and ladoEsq the product. OrganForn decides which
            // one goes in the first column, matching cab1 and cab2.
            string outraCol = linha["Nome"]?.ToString() ?? "";
            string ladoEsq = linha["Descricao"]?.ToString() ?? "";

            string textoEsq = OrganForn ? outraCol : ladoEsq;
            string textoDir = OrganForn ? ladoEsq : outraCol;

            g.DrawString(textoEsq, fonteNegrito, Brushes.Black, new RectangleF(col1X + padH, y, larguraCol1 - padH * 2, alturaLinha), alinhaEsq);
            g.DrawString(textoDir, fonteTexto, Brushes.Black, new RectangleF(col2X + padH, y, larguraCol2 - padH * 2, alturaLinha), alinhaEsq);

            decimal totalThis = 0;
            for (int d = 0; d < qtdDias; d++)
            {
                // Day values are read by column index, because the day columns come first.
                decimal valor = ValorDec(linha[d]);
                totalThis += valor;

                RectangleF celula = new RectangleF(limiteDir + d * larguraCelula, y, larguraCelula, alturaLinha);
                // A zero or empty day shows a gray dash instead of a number.
                if (valor == 0)
                {
                    g.DrawString("-", fonteTexto, traco, celula, alinhaCen);
                }
                else
                {
                    g.DrawString(valor.ToString("0.###"), fonteNegrito, Brushes.Black, celula, alinhaCen);
                }
            }

            if (MostrarPreço)
            {
                decimal preco = ValorDec(linha["Preco"]);
                // Price and line total, with the line total being the price times the sum of this
                // row's days, both with two decimals.
                g.DrawString(preco.ToString("N2"), fonteTexto, Brushes.Black, new RectangleF(limiteDiasDir, y, larguraPreco - padH, alturaLinha), alinhaDir);
                g.DrawString((preco * totalThis).ToString("N2"), fonteTexto, Brushes.Black, new RectangleF(limitePrecoDir, y, larguraTotal - padH, alturaLinha), alinhaDir);
            }

            y += alturaLinha;
            // Removing as it goes keeps indexes below idx valid and shrinks the table toward the
            // end of the job.
            TbImprimir.Rows.RemoveAt(idx);
            primeiroItem = false;
        }

        // Linhas separadoras verticais das colunas + borda da tabela
        g.DrawLine(canetaFina, col2X, topoCabec, col2X, y);
        // Vertical lines run from the top of the header to the last row drawn on this page.
        foreach (float borda in bordasColunas)
            g.DrawLine(canetaFina, borda, topoCabec, borda, y);

        // Outer border of this page's part of the table.
        g.DrawRectangle(caneta, inicioTabela, topoCabec, larguraTabela, y - topoCabec);

        // Continua em uma nova página
        if (TbImprimir.Rows.Count > 0)
        {
            // Rows remain: footer, then another page; the totals row waits for the last page.
            DesenharRodapeNormal(g, margEsq, margDir, margBaixo, fontePequena, cinza, canetaFina, alinhaEsq, alinhaDir);
            e.HasMorePages = true;
            return;
        }

        // Linha de totais
        g.FillRectangle(fundoCabec, inicioTabela, y, larguraTabela, alturaLinha);
        // The TOTAL label spans both text columns.
        g.DrawString("TOTAL", fonteNegrito, Brushes.Black, new RectangleF(col1X + padH, y, larguraMiolo - padH * 2, alturaLinha), alinhaEsq);

        for (int d = 0; d < qtdDias; d++)
        {
            // Day totals were summed before printing, so they cover every page.
            g.DrawString(TotaisDias[d].ToString("0.###"), fonteNegrito, Brushes.Black, new RectangleF(limiteDir + d * larguraCelula, y, larguraCelula, alturaLinha), alinhaCen);
        }

        if (MostrarPreço)
        {
            // The grand price total spans both the price and total columns.
            g.DrawString("R$ " + TotalValor.ToString("N2"), fonteNegrito, Brushes.Black, new RectangleF(limiteDiasDir, y, larguraPreco + larguraTotal - padH, alturaLinha), alinhaDir);
        }

        // Linhas verticais da linha de totais (preço e total ficam mesclados)
        foreach (float borda in bordasColunas)
        {
            // Skipping the border between price and total leaves one merged cell for the grand
            // total.
            if (MostrarPreço && borda == limitePrecoDir)
                continue;

            g.DrawLine(canetaFina, borda, y, borda, y + alturaLinha);
        }

        g.DrawRectangle(caneta, inicioTabela, y, larguraTabela, alturaLinha);

        // Footer on the last page, after the totals.
        DesenharRodapeNormal(g, margEsq, margDir, margBaixo, fontePequena, cinza, canetaFina, alinhaEsq, alinhaDir);
    }

    // =======================================================
    // CABEÇALHO NORMAL
    // =======================================================
    private static float DesenharCabecalhoNormal(Graphics g, float esq, float dir, float topo)
    {
        // Draws the company block from the normal-printer settings: an optional logo on the left,
        // name and info lines to its right, both centered vertically in a block as tall as the
        // taller of the two. It then draws a separator and returns its y as the top for the
        // content below.
        var dados = ConfigImpr.ImprNormal;
        using var fonteTitulo = new Font("Arial", dados.FontNome, FontStyle.Bold);
        using var fonteInfo = new Font("Arial", 10f, FontStyle.Bold);
        using var caneta = new Pen(Color.FromArgb(120, 120, 120), 0.8f);
        using var alinhaEsq = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };

        List<string> linhas = [];

        // Logradouro
        var logradouro = string.Join("  -  ", new[] { dados.Ender, dados.Bairro, dados.Municipio }.Where(s => s.Length > 0));
        // Empty parts are skipped in the join, and UF is added only when there is an address line.
        if (logradouro.Length > 0)
            linhas.Add(logradouro + (dados.Uf.Length > 0 ? "  -  " + dados.Uf : ""));

        // A contact line appears only when the number is set, with its extra text when that is set
        // too.
        if (dados.Cel_1.Length > 0)
            linhas.Add("Contato: " + dados.Cel_1 + (dados.MostrarFrenteCel_1.Length > 0 ? "  " + dados.MostrarFrenteCel_1 : ""));

        if (dados.Cel_2.Length > 0)
            linhas.Add("Contato: " + dados.Cel_2 + (dados.MostrarFrenteCel_2.Length > 0 ? "  " + dados.MostrarFrenteCel_2 : ""));

        if (dados.Email.Length > 0)
            linhas.Add("Email: " + dados.Email);

        // The name line takes no height when there is no name.
        float alturaTitulo = dados.Nome.Length > 0 ? fonteTitulo.GetHeight(g) + 2 : 0;
        float alturaInfo = fonteInfo.GetHeight(g) + 3;
        float alturaTexto = alturaTitulo + linhas.Count * alturaInfo;

        float textoX = esq + 6;
        float logoW = 0, logoH = 0;

        // The logo is used for the Logo and Logo_Nome header types, and only if the file exists.
        bool usaLogo = dados.TipoCabeçario.Equals(TipoCabeçario.Logo) || dados.TipoCabeçario.Equals(TipoCabeçario.Logo_Nome);
        // The stored path has its #*# markers replaced by backslashes before use.
        string pathLogo = dados.PathLogo.Replace("#*#", "\\");
        Image? logo = null;

        if (usaLogo && File.Exists(pathLogo))
        {
            logo = Image.FromFile(pathLogo);
            // Scaled to fit 200 by 80 with its proportions kept. A 400 by 100 image gives min(0.5,
            // 0.8) = 0.5, so it is drawn at 200 by 50.
            float escala = Math.Min(200f / logo.Width, 80f / logo.Height);
            logoW = logo.Width * escala;
            logoH = logo.Height * escala;
            // The text starts 14 to the right of the logo.
            textoX = esq + 6 + logoW + 14;
        }

        float altoBloco = Math.Max(logoH, alturaTexto);

        // Image.FromFile keeps the file open until disposal; the finally releases it even when
        // drawing throws.
        try
        {
            if (logo != null)
            {
                // The interpolation mode is restored after the logo so later drawing on the page
                // is unaffected.
                var modoAntes = g.InterpolationMode;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                float yLogo = topo + (altoBloco - logoH) / 2;
                g.DrawImage(logo, new RectangleF(esq + 6, yLogo, logoW, logoH));
                g.InterpolationMode = modoAntes;
            }
        }
        finally
        {
            logo?.Dispose();
        }

        // The text block is centered vertically against the logo.
        float yTexto = topo + (altoBloco - alturaTexto) / 2;
        float larguraTexto = dir - 6 - textoX;

        if (alturaTitulo > 0)
        {
            g.DrawString(dados.Nome, fonteTitulo, Brushes.Black, new RectangleF(textoX, yTexto, larguraTexto, alturaTitulo), alinhaEsq);
            yTexto += alturaTitulo;
        }

        foreach (var linha in linhas)
        {
            g.DrawString(linha, fonteInfo, Brushes.Black, new RectangleF(textoX, yTexto, larguraTexto, alturaInfo), alinhaEsq);
            yTexto += alturaInfo;
        }

        // The separator sits 6 below the block, and its y is returned.
        float fimBloco = topo + altoBloco + 6;
        g.DrawLine(caneta, esq, fimBloco, dir, fimBloco);
        return fimBloco;
    }

    /// <summary>
    /// Footer: a thin line at yRodape, the route in the left 60% and the page number right-aligned
    /// in the remaining 40%.
    /// </summary>
    private void DesenharRodapeNormal(Graphics g, float esq, float dir, float yRodape, Font fonte, Brush brush, Pen caneta, StringFormat alinhaEsq, StringFormat alinhaDir)
    {
        float alt = fonte.GetHeight(g) + 2;
        float larg = dir - esq;

        g.DrawLine(caneta, esq, yRodape, dir, yRodape);
        g.DrawString("Rota: " + RotaAtual, fonte, brush, new RectangleF(esq, yRodape + 3, larg * 0.6f, alt), alinhaEsq);
        g.DrawString("Página " + PaginaNormal, fonte, brush, new RectangleF(esq + larg * 0.6f, yRodape + 3, larg * 0.4f, alt), alinhaDir);
    }

    /// <summary>
    /// Day names from the first QntDiasNormal column names of TbImprimir, with TERCA given back its
    /// cedilla. Columns stay after rows are removed, so this works on every page.
    /// </summary>
    private List<string> NomesDiasNormal()
    {
        var lista = new List<string>();
        for (int d = 0; d < QntDiasNormal; d++)
            lista.Add(TbImprimir.Columns[d].ColumnName.Replace("TERCA", "TERÇA"));

        return lista;
    }

    // ============================================================
    // CONVERSÃO SEGURA DE DBNull -> DECIMAL
    // ============================================================
    private static decimal ValorDec(object valor)
    {
        // DBNull becomes 0, so empty day cells count as zero in totals and print as a dash.
        return valor == DBNull.Value ? 0m : Convert.ToDecimal(valor);
    }

    /// <summary>
    /// Standard designer disposal of the component container before the base form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer-style setup that creates and places the controls and wires the Load, button and
    /// printTermica PrintPage handlers. The panel sits 2 units inside a blue form, leaving a thin
    /// border, and the option toggles are buttons whose checked color is that same blue.
    /// </summary>
    private void InitializeComponent()
    {
        panelPrincipal = new Panel();
        LbTitulo = new Label();
        ImageCarregando = new PictureBox();
        label1 = new Label();
        ListCbDiaSemana = new CheckedListBox();
        label2 = new Label();
        ListCbRota = new CheckedListBox();
        label3 = new Label();
        PanelTipo = new Panel();
        RbTermica = new RadioButton();
        RbNormal = new RadioButton();
        label4 = new Label();
        PanelOrganizar = new Panel();
        RbProd = new RadioButton();
        RbForn = new RadioButton();
        label5 = new Label();
        CbNãoPegarZero = new CheckBox();
        CbTodasMesmaFolha = new CheckBox();
        CbMostrarPreço = new CheckBox();
        BtSair = new Button();
        BtWhatsApp = new Button();
        BtImprimir = new Button();
        printTermica = new PrintDocument();
        panelPrincipal.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)ImageCarregando).BeginInit();
        PanelTipo.SuspendLayout();
        PanelOrganizar.SuspendLayout();
        SuspendLayout();
        // 
        // panelPrincipal
        // 
        panelPrincipal.BackColor = Color.FromArgb(28, 28, 28);
        panelPrincipal.Controls.Add(LbTitulo);
        panelPrincipal.Controls.Add(ImageCarregando);
        panelPrincipal.Controls.Add(label1);
        panelPrincipal.Controls.Add(ListCbDiaSemana);
        panelPrincipal.Controls.Add(label2);
        panelPrincipal.Controls.Add(ListCbRota);
        panelPrincipal.Controls.Add(label3);
        panelPrincipal.Controls.Add(PanelTipo);
        panelPrincipal.Controls.Add(label4);
        panelPrincipal.Controls.Add(PanelOrganizar);
        panelPrincipal.Controls.Add(label5);
        panelPrincipal.Controls.Add(CbNãoPegarZero);
        panelPrincipal.Controls.Add(CbTodasMesmaFolha);
        panelPrincipal.Controls.Add(CbMostrarPreço);
        panelPrincipal.Controls.Add(BtSair);
        panelPrincipal.Controls.Add(BtWhatsApp);
        panelPrincipal.Controls.Add(BtImprimir);
        panelPrincipal.Location = new Point(2, 2);
        panelPrincipal.Name = "panelPrincipal";
        panelPrincipal.Size = new Size(640, 414);
        panelPrincipal.TabIndex = 0;
        // 
        // LbTitulo
        // 
        LbTitulo.AutoSize = true;
        LbTitulo.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
        LbTitulo.ForeColor = Color.White;
        LbTitulo.Location = new Point(14, 10);
        LbTitulo.Name = "LbTitulo";
        LbTitulo.Size = new Size(387, 32);
        LbTitulo.TabIndex = 0;
        LbTitulo.Text = "IMPRIMIR TABELA DE COMPRAS";
        // 
        // ImageCarregando
        // 
        ImageCarregando.Image = Properties.Resources.carregandoAnimado;
        ImageCarregando.Location = new Point(0, 0);
        ImageCarregando.Name = "ImageCarregando";
        ImageCarregando.Size = new Size(10, 10);
        ImageCarregando.SizeMode = PictureBoxSizeMode.CenterImage;
        ImageCarregando.TabIndex = 20;
        ImageCarregando.TabStop = false;
        ImageCarregando.Visible = false;
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Font = new Font("Segoe UI", 9f);
        label1.ForeColor = Color.Silver;
        label1.Location = new Point(14, 42);
        label1.Name = "label1";
        label1.Size = new Size(42, 20);
        label1.TabIndex = 21;
        label1.Text = "DIAS";
        // 
        // ListCbDiaSemana
        // 
        ListCbDiaSemana.BackColor = Color.FromArgb(32, 32, 32);
        ListCbDiaSemana.BorderStyle = BorderStyle.None;
        ListCbDiaSemana.CheckOnClick = true;
        ListCbDiaSemana.Font = new Font("Segoe UI", 11f);
        ListCbDiaSemana.ForeColor = Color.White;
        ListCbDiaSemana.FormattingEnabled = true;
        ListCbDiaSemana.Location = new Point(14, 66);
        ListCbDiaSemana.Name = "ListCbDiaSemana";
        ListCbDiaSemana.Size = new Size(150, 216);
        ListCbDiaSemana.TabIndex = 0;
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Font = new Font("Segoe UI", 9f);
        label2.ForeColor = Color.Silver;
        label2.Location = new Point(174, 43);
        label2.Name = "label2";
        label2.Size = new Size(53, 20);
        label2.TabIndex = 22;
        label2.Text = "ROTAS";
        // 
        // ListCbRota
        // 
        ListCbRota.BackColor = Color.FromArgb(32, 32, 32);
        ListCbRota.BorderStyle = BorderStyle.None;
        ListCbRota.CheckOnClick = true;
        ListCbRota.Font = new Font("Segoe UI", 11f);
        ListCbRota.ForeColor = Color.White;
        ListCbRota.FormattingEnabled = true;
        ListCbRota.Location = new Point(172, 66);
        ListCbRota.Name = "ListCbRota";
        ListCbRota.Size = new Size(190, 216);
        ListCbRota.TabIndex = 1;
        // 
        // label3
        // 
        label3.AutoSize = true;
        label3.Font = new Font("Segoe UI", 9f);
        label3.ForeColor = Color.Silver;
        label3.Location = new Point(374, 43);
        label3.Name = "label3";
        label3.Size = new Size(97, 20);
        label3.TabIndex = 23;
        label3.Text = "IMPRESSORA";
        // 
        // PanelTipo
        // 
        PanelTipo.Controls.Add(RbTermica);
        PanelTipo.Controls.Add(RbNormal);
        PanelTipo.Location = new Point(374, 66);
        PanelTipo.Name = "PanelTipo";
        PanelTipo.Size = new Size(252, 40);
        PanelTipo.TabIndex = 2;
        // 
        // RbTermica
        // 
        RbTermica.Appearance = Appearance.Button;
        RbTermica.BackColor = Color.FromArgb(45, 45, 48);
        RbTermica.FlatAppearance.BorderSize = 0;
        RbTermica.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbTermica.FlatStyle = FlatStyle.Flat;
        RbTermica.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
        RbTermica.ForeColor = Color.White;
        RbTermica.Location = new Point(0, 2);
        RbTermica.Name = "RbTermica";
        RbTermica.Size = new Size(124, 36);
        RbTermica.TabIndex = 0;
        RbTermica.Text = "TÉRMICA";
        RbTermica.TextAlign = ContentAlignment.MiddleCenter;
        RbTermica.UseVisualStyleBackColor = false;
        // 
        // RbNormal
        // 
        RbNormal.Appearance = Appearance.Button;
        RbNormal.BackColor = Color.FromArgb(45, 45, 48);
        RbNormal.FlatAppearance.BorderSize = 0;
        RbNormal.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbNormal.FlatStyle = FlatStyle.Flat;
        RbNormal.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
        RbNormal.ForeColor = Color.White;
        RbNormal.Location = new Point(128, 2);
        RbNormal.Name = "RbNormal";
        RbNormal.Size = new Size(124, 36);
        RbNormal.TabIndex = 1;
        RbNormal.Text = "NORMAL";
        RbNormal.TextAlign = ContentAlignment.MiddleCenter;
        RbNormal.UseVisualStyleBackColor = false;
        // 
        // label4
        // 
        label4.AutoSize = true;
        label4.Font = new Font("Segoe UI", 9f);
        label4.ForeColor = Color.Silver;
        label4.Location = new Point(374, 111);
        label4.Name = "label4";
        label4.Size = new Size(124, 20);
        label4.TabIndex = 24;
        label4.Text = "ORGANIZAR POR";
        // 
        // PanelOrganizar
        // 
        PanelOrganizar.Controls.Add(RbProd);
        PanelOrganizar.Controls.Add(RbForn);
        PanelOrganizar.Location = new Point(374, 132);
        PanelOrganizar.Name = "PanelOrganizar";
        PanelOrganizar.Size = new Size(252, 40);
        PanelOrganizar.TabIndex = 3;
        // 
        // RbProd
        // 
        RbProd.Appearance = Appearance.Button;
        RbProd.BackColor = Color.FromArgb(45, 45, 48);
        RbProd.FlatAppearance.BorderSize = 0;
        RbProd.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbProd.FlatStyle = FlatStyle.Flat;
        RbProd.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
        RbProd.ForeColor = Color.White;
        RbProd.Location = new Point(0, 2);
        RbProd.Name = "RbProd";
        RbProd.Size = new Size(108, 36);
        RbProd.TabIndex = 0;
        RbProd.Text = "PRODUTO";
        RbProd.TextAlign = ContentAlignment.MiddleCenter;
        RbProd.UseVisualStyleBackColor = false;
        // 
        // RbForn
        // 
        RbForn.Appearance = Appearance.Button;
        RbForn.BackColor = Color.FromArgb(45, 45, 48);
        RbForn.FlatAppearance.BorderSize = 0;
        RbForn.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        RbForn.FlatStyle = FlatStyle.Flat;
        RbForn.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
        RbForn.ForeColor = Color.White;
        RbForn.Location = new Point(112, 2);
        RbForn.Name = "RbForn";
        RbForn.Size = new Size(138, 36);
        RbForn.TabIndex = 1;
        RbForn.Text = "FORNECEDOR";
        RbForn.TextAlign = ContentAlignment.MiddleCenter;
        RbForn.UseVisualStyleBackColor = false;
        // 
        // label5
        // 
        label5.AutoSize = true;
        label5.Font = new Font("Segoe UI", 9f);
        label5.ForeColor = Color.Silver;
        label5.Location = new Point(374, 175);
        label5.Name = "label5";
        label5.Size = new Size(64, 20);
        label5.TabIndex = 25;
        label5.Text = "OPÇÕES";
        // 
        // CbNãoPegarZero
        // 
        CbNãoPegarZero.Appearance = Appearance.Button;
        CbNãoPegarZero.BackColor = Color.FromArgb(45, 45, 48);
        CbNãoPegarZero.FlatAppearance.BorderSize = 0;
        CbNãoPegarZero.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbNãoPegarZero.FlatStyle = FlatStyle.Flat;
        CbNãoPegarZero.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
        CbNãoPegarZero.ForeColor = Color.White;
        CbNãoPegarZero.Location = new Point(374, 198);
        CbNãoPegarZero.Name = "CbNãoPegarZero";
        CbNãoPegarZero.Size = new Size(252, 34);
        CbNãoPegarZero.TabIndex = 4;
        CbNãoPegarZero.Text = "NÃO PEGAR QUANT. ZERO";
        CbNãoPegarZero.TextAlign = ContentAlignment.MiddleCenter;
        CbNãoPegarZero.UseVisualStyleBackColor = false;
        // 
        // CbTodasMesmaFolha
        // 
        CbTodasMesmaFolha.Appearance = Appearance.Button;
        CbTodasMesmaFolha.BackColor = Color.FromArgb(45, 45, 48);
        CbTodasMesmaFolha.FlatAppearance.BorderSize = 0;
        CbTodasMesmaFolha.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbTodasMesmaFolha.FlatStyle = FlatStyle.Flat;
        CbTodasMesmaFolha.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
        CbTodasMesmaFolha.ForeColor = Color.White;
        CbTodasMesmaFolha.Location = new Point(374, 236);
        CbTodasMesmaFolha.Name = "CbTodasMesmaFolha";
        CbTodasMesmaFolha.Size = new Size(252, 34);
        CbTodasMesmaFolha.TabIndex = 5;
        CbTodasMesmaFolha.Text = "TUDO NA MESMA FOLHA";
        CbTodasMesmaFolha.TextAlign = ContentAlignment.MiddleCenter;
        CbTodasMesmaFolha.UseVisualStyleBackColor = false;
        // 
        // CbMostrarPreço
        // 
        CbMostrarPreço.Appearance = Appearance.Button;
        CbMostrarPreço.BackColor = Color.FromArgb(45, 45, 48);
        CbMostrarPreço.FlatAppearance.BorderSize = 0;
        CbMostrarPreço.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
        CbMostrarPreço.FlatStyle = FlatStyle.Flat;
        CbMostrarPreço.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
        CbMostrarPreço.ForeColor = Color.White;
        CbMostrarPreço.Location = new Point(374, 274);
        CbMostrarPreço.Name = "CbMostrarPreço";
        CbMostrarPreço.Size = new Size(252, 34);
        CbMostrarPreço.TabIndex = 6;
        CbMostrarPreço.Text = "MOSTRAR PREÇO";
        CbMostrarPreço.TextAlign = ContentAlignment.MiddleCenter;
        CbMostrarPreço.UseVisualStyleBackColor = false;
        // 
        // BtSair
        // 
        BtSair.FlatStyle = FlatStyle.Flat;
        BtSair.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        BtSair.ForeColor = Color.White;
        BtSair.Image = Properties.Resources.Close_32;
        BtSair.Location = new Point(14, 356);
        BtSair.Name = "BtSair";
        BtSair.Size = new Size(150, 44);
        BtSair.TabIndex = 7;
        BtSair.Text = " RETORNAR";
        BtSair.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtSair.UseVisualStyleBackColor = false;
        BtSair.Click += BtSair_Click;
        // 
        // BtWhatsApp
        // 
        BtWhatsApp.FlatStyle = FlatStyle.Flat;
        BtWhatsApp.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        BtWhatsApp.ForeColor = Color.White;
        BtWhatsApp.Image = Properties.Resources.whatsapp;
        BtWhatsApp.Location = new Point(282, 356);
        BtWhatsApp.Name = "BtWhatsApp";
        BtWhatsApp.Size = new Size(160, 44);
        BtWhatsApp.TabIndex = 8;
        BtWhatsApp.Text = "WHATSAPP";
        BtWhatsApp.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtWhatsApp.UseVisualStyleBackColor = false;
        BtWhatsApp.Click += BtWhatsApp_Click;
        // 
        // BtImprimir
        // 
        BtImprimir.FlatStyle = FlatStyle.Flat;
        BtImprimir.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
        BtImprimir.ForeColor = Color.White;
        BtImprimir.Image = Properties.Resources.impressora_30x30;
        BtImprimir.Location = new Point(448, 356);
        BtImprimir.Name = "BtImprimir";
        BtImprimir.Size = new Size(178, 44);
        BtImprimir.TabIndex = 9;
        BtImprimir.Text = "IMPRIMIR";
        BtImprimir.TextImageRelation = TextImageRelation.ImageBeforeText;
        BtImprimir.UseVisualStyleBackColor = false;
        BtImprimir.Click += BtImprimir_Click;
        // 
        // printTermica
        // 
        printTermica.PrintPage += PrintTermica_PrintPage;
        // 
        // Impressao
        // 
        AutoScaleDimensions = new SizeF(9f, 23f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(37, 99, 235);
        ClientSize = new Size(644, 418);
        Controls.Add(panelPrincipal);
        Font = new Font("Segoe UI", 10f);
        ForeColor = Color.White;
        FormBorderStyle = FormBorderStyle.None;
        KeyPreview = true;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "Impressao";
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterScreen;
        Load += Impressao_Load;
        panelPrincipal.ResumeLayout(false);
        panelPrincipal.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)ImageCarregando).EndInit();
        PanelTipo.ResumeLayout(false);
        PanelOrganizar.ResumeLayout(false);
        ResumeLayout(false);
    }
}
