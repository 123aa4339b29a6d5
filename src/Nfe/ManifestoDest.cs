/*
 * Shows the incoming NF-e rows stored in the distrNfeNsu table for one recipient company, filtered
 * by period, note type and issuer name, and acts on the rows the user selects. Pesquisar rebuilds
 * the grid and the totals each time a filter changes. The load handler wires the filters so that
 * the first search runs only once, after Carregado is set. Each row action looks up the stored XML
 * path, with ';' turned back into '\', and then prints, emails, opens or sends the DANF by
 * WhatsApp, using an ACBr ini chosen by IdDest. BuscarPelaChave inserts placeholder rows with NSU
 * 0 for the server computer to fill. The ZIP sender runs on a background task that is guarded by
 * Enviando and reports progress through Status.
 */
using ACBrLib.Core.Config;
using ACBrLib.NFe;
using BrinoNor;
using BrinoNor.Conf;
using BrinoNor.Func;
using BrinoNor.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BrinoNor.Nfe
{
    /// <summary>
    /// Form that holds no data of its own beyond the current recipient (CnpjDest, IdDest) and three
    /// flags. Every list refresh goes back to the database through Pesquisar.
    /// </summary>
    public class ManifestoDest : Form, ITelaResponsiva
    {
        private bool Carregado; // a primeira pesquisa só roda depois que os auxiliares existem
        private bool AplicandoPeriodo; // evita pesquisa dobrada ao mudar o período
        /// <summary>
        /// True while the background ZIP task runs, so a second click returns at once. It is set
        /// back to false on the UI thread in that task's finally block.
        /// </summary>
        private bool Enviando;

        // CNPJ e id do destinatário da lista atual (de Config.ListEmissorNfe).
        // O id escolhe o ini do ACBr da empresa.
        private string CnpjDest = "";
        /// <summary>
        /// Stays -1 until Pesquisar sees a valid recipient index. The print and email actions pass
        /// it on as it is, while the ZIP action switches a negative value to ini number 3.
        /// </summary>
        private int IdDest = -1;

        /// <summary>
        /// Builds the designer layout, styles it, and adds the key-search button in code, placed
        /// against the status label.
        /// </summary>
        public ManifestoDest()
        {
            InitializeComponent();
            Tela.EstilizarGrid(DgvManif);
            Tela.EstilizarBotao(BtPesquisar, Tela.Azul);
            Tela.EstilizarBotao(BtImprimirDanf);
            Tela.EstilizarBotao(BtEnviarNotas);
            Tela.EstilizarBotao(BtExportar);

            // Botão de buscar nota pela chave, na mesma linha do status (à direita)
            var BtPelaChave = new Button
            {
                Text = "BUSCAR NOTA PELA CHAVE",
                Font = new Font("Segoe UI", 10F, FontStyle.Bold),
                Size = new Size(230, 40),
                Anchor = AnchorStyles.Top | AnchorStyles.Right
            };
            // Right-aligns the button with the status label and lifts it by a gap scaled to the
            // label's top. With Top = 112 the gap is 8 * 112 / 112 = 8 px, and with Top = 140 it
            // is 10 px.
            BtPelaChave.Location = new Point(LbStatus.Right - BtPelaChave.Width, LbStatus.Top - (int)Math.Round(8 * LbStatus.Top / 112f));
            // Shrinks the status label by the button width plus 10 px, so right-aligned status
            // text does not run under the button.
            LbStatus.Width -= BtPelaChave.Width + 10;
            Tela.EstilizarBotao(BtPelaChave, Tela.Verde);
            BtPelaChave.Click += (s, ev) => BuscarPelaChave();
            Controls.Add(BtPelaChave);
        }

        /// <summary>
        /// The order here keeps the search count to one. Setting the period to index 6 fires its
        /// handler while Carregado is still false, so only the dates change. The recipient is
        /// selected before its SelectedIndexChanged handler is attached, so that change searches
        /// nothing. The single Pesquisar runs at the end.
        /// </summary>
        private void ManifestoDest_Load(object sender, EventArgs e)
        {
            // Larguras/ordem das colunas lembradas
            ColunasDtgv.GetColuna(this, DgvManif, "_ManifestoDest");
            // Saves a user-resized width under the "_ManifestoDest" key so GetColuna can restore
            // it on the next open.
            DgvManif.ColumnWidthChanged += (s, ev) =>
            {
                if (ev.Column.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
                    return; // a Emitente estica: larguras em pixel não dizem nada da máquina
                ColunasDtgv.SetColuna(this, ev.Column, "_ManifestoDest");
            };

            // Período (o mesmo atalho das outras telas)
            CbPeriodo.Items.AddRange(Tela.Periodos.ToArray());

            // Mexer direto nas datas vira período manual
            DtInicio.ValueChanged += (s, ev) => { if (!AplicandoPeriodo) CbPeriodo.SelectedIndex = 0; };
            // Editing either date picker by hand switches the period combo to index 0, the manual
            // entry. The combo handler then returns without touching the dates. AplicandoPeriodo
            // suppresses this while the code itself sets the dates.
            DtFinal.ValueChanged += (s, ev) => { if (!AplicandoPeriodo) CbPeriodo.SelectedIndex = 0; };

            // Mês passado: o mês inteiro já fechado
            CbPeriodo.SelectedIndex = 6;

            // Destinatários
            CbEmissorNfe.Items.AddRange(Config.ListEmissorNfe.Select(x => x.Nome).ToArray());
            // With no companies configured nothing is selected, so CnpjDest stays "" and the
            // search filters on an empty CNPJ.
            if (CbEmissorNfe.Items.Count > 0)
                CbEmissorNfe.SelectedIndex = 0;

            // Trocar o destinatário: pesquisa já na nova empresa
            CbEmissorNfe.SelectedIndexChanged += (s, ev) => Pesquisar();

            // Busca
            Carregado = true;
            Pesquisar();
        }

        /// <summary>
        /// Applies a preset period and searches. Index 0 means manual dates and is left alone.
        /// </summary>
        private void CbPeriodo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0, or -1 when nothing is selected, keeps the dates the user typed.
            if (CbPeriodo.SelectedIndex <= 0)
                return;

            // Raised so that the date ValueChanged handlers, which fire during AplicarPeriodo, do
            // not reset the combo to manual.
            AplicandoPeriodo = true;
            Tela.AplicarPeriodo(CbPeriodo.SelectedIndex, DtInicio, DtFinal);
            if (CbPeriodo.SelectedIndex == 6) // Mês passado: o mês inteiro, não o recorte de 30 dias do AplicarPeriodo
            {
                // Extends the end to the last day of the start month. A start of 01/03 gives 01/04
                // minus one day, which is 31/03.
                DtFinal.Value = DtInicio.Value.AddMonths(1).AddDays(-1);
            }

            AplicandoPeriodo = false;

            // During Load, Carregado is false, so only the dates are set and no query runs.
            if (Carregado)
                Pesquisar();
        }

        /// <summary>
        /// Checking one radio button unchecks another, and both fire CheckedChanged. Reacting only
        /// to the checked one runs a single search per switch.
        /// </summary>
        private void Tipo_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is RadioButton r && r.Checked && Carregado)
                Pesquisar();
        }

        private void BtPesquisar_Click(object sender, EventArgs e)
        {
            Pesquisar();
        }

        private void TxtEmitente_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Stops the Enter key from going on to the text box as a key press after it has
                // started the search.
                e.SuppressKeyPress = true;
                Pesquisar();
            }
        }

        private void ManifestoDest_KeyDown(object sender, KeyEventArgs e)
        {
            // F5 reaches the form even while a child control has focus, because KeyPreview is set
            // to true in InitializeComponent.
            if (e.KeyCode == Keys.F5)
            {
                e.SuppressKeyPress = true;
                Pesquisar();
            }
        }

        // ================= PESQUISA =================

        private void Pesquisar()
        {
            // Qual empresa é o destinatário desta lista
            if (CbEmissorNfe.SelectedIndex >= 0 && CbEmissorNfe.SelectedIndex < Config.ListEmissorNfe.Count)
            {
                // Copied only for an index that exists in Config.ListEmissorNfe. Otherwise the
                // previous recipient stays in use.
                CnpjDest = Config.ListEmissorNfe[CbEmissorNfe.SelectedIndex].Cnpj;
                IdDest = Config.ListEmissorNfe[CbEmissorNfe.SelectedIndex].Id;
            }

            string inicio = DtInicio.Value.ToString("yyyy-MM-dd");
            // The end bound is exclusive and moved one day on. A final date of 31/03 becomes "<
            // 01/04", so notes issued at any time on 31/03 are included.
            string final = DtFinal.Value.Date.AddDays(1).ToString("yyyy-MM-dd"); // pega o dia inteiro do fim

            // The type and name filters sit inside the first branch of the WHERE clause only.
            // Pending key requests (NSU 0, incomplete) always appear, whatever the period or
            // filters.
            string complemento = "";

            // RbTodas adds no condition, so normal and producer notes are both listed.
            if (RbNormal.Checked)
                complemento += " and Produtor = false";
            else if (RbProdutor.Checked)
                complemento += " and Produtor = true";

            // Matches the issuer name anywhere in Nome. The text box forces upper case, and the
            // typed text goes through Tela.Sql before it is concatenated.
            if (TxtEmitente.Text.Trim().Length > 0)
                complemento += " and Nome like '%" + Tela.Sql(TxtEmitente.Text.Trim()) + "%'";

            // Notas completas do período e as pedidas pela chave que ainda não foram baixadas (NSU = 0)
            System.Data.DataTable tabelaR = MySql.ReadMySql(
                "SELECT * FROM distrNfeNsu" +
                $" WHERE cnpjDest = '{Tela.Sql(CnpjDest)}' and ((DhEmissao >= '{inicio}' and DhEmissao < '{final}' and xmlCompleto=true{complemento})" +
                "        or (NSU = 0 and xmlCompleto = false)) ORDER BY xmlCompleto, DhEmissao desc", 1);
            // A table with no columns is the read-failure signal, so the grid keeps its old rows
            // and totals.
            if (tabelaR.Columns.Count == 0)
                return; // o Global.Aviso do banco já avisou do erro

            DgvManif.Rows.Clear();

            decimal TotalValor = 0;
            int QtdProdutor = 0;
            int QtdSemManifesto = 0;

            // The rows arrive incomplete first, because false sorts before true, and then newest
            // first. Pending key requests therefore sit at the top of the list.
            foreach (DataRow dr in tabelaR.Rows)
            {
                int nRow = DgvManif.Rows.Add();
                DataGridViewRow row = DgvManif.Rows[nRow];

                // A null value or null flag counts as 0 or false, so placeholder rows add nothing
                // to the total.
                decimal valor = dr["VlNota"] == DBNull.Value ? 0 : Convert.ToDecimal(dr["VlNota"]);
                bool produtor = dr["Produtor"] != DBNull.Value && Convert.ToBoolean(dr["Produtor"]);
                // A null IdManifesto becomes 0, which is shown as not manifested and painted with
                // the pending colour.
                int idManif = dr["IdManifesto"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdManifesto"]);

                row.Cells["Id"].Value = Convert.ToInt32(dr["Id"]);
                row.Cells["Emitente"].Value = dr["Nome"].ToString();
                row.Cells["ChaveDF"].Value = dr["ChaveDF"].ToString();
                row.Cells["Data"].Value = dr["DhEmissao"] == DBNull.Value ? "" : Convert.ToDateTime(dr["DhEmissao"]).ToString("dd/MM/yyyy");
                row.Cells["Valor"].Value = valor;
                row.Cells["Obs"].Value = dr["Obs"].ToString();
                row.Cells["Produtor"].Value = produtor ? "SIM" : "NÃO";
                // A fresh Guid on every search tags the row for the background DANF sender. If the
                // list is rebuilt before a send finishes, the new rows carry new Guids and that
                // status update finds no row.
                row.Cells["GuidAtual"].Value = Guid.NewGuid();
                row.Cells["Manifesto"].Value = idManif switch
                {
                    1 => "Ciência da operação",
                    -1 => "Não foi possível manifestar",
                    _ => "Não manifestada"
                };

                // -1 rows get light red and 0 rows get Tela.CorPendente. Rows with 1 or any other
                // value keep the default style.
                if (idManif == -1)
                    row.DefaultCellStyle.BackColor = Color.FromArgb(255, 210, 210); // vermelhinho: vai precisar de correção
                else if (idManif == 0)
                    row.DefaultCellStyle.BackColor = Tela.CorPendente;

                // The totals cover every returned row, including placeholders, which count as one
                // note each with value 0.
                TotalValor += valor;

                if (produtor) QtdProdutor++;
                // Placeholders inserted by BuscarPelaChave have a null IdManifesto and so also
                // count as without manifest.
                if (idManif == 0) QtdSemManifesto++;
            }

            // The note count is the number of returned rows.
            TxtQtd.Text = tabelaR.Rows.Count.ToString();
            LbTotal.Text = Tela.Moeda(TotalValor);
            TxtProdutor.Text = QtdProdutor.ToString();
            TxtSemManifesto.Text = QtdSemManifesto.ToString();

            // Rows.Clear and Rows.Add change the row count, so the selection label is refreshed
            // even when no SelectionChanged event fires.
            AtualizarSelecao();
        }

        /// <summary>
        /// Pede o XML de notas pela chave de acesso de 44 dígitos (a do DANFE). Cada chave nova entra na
        /// lista como pedida e o computador servidor baixa o XML. Pode colar várias, uma por linha; nota
        /// antiga demais ganha um aviso.
        /// </summary>
        private void BuscarPelaChave()
        {
            // CnpjDest is filled only by Pesquisar. Without a recipient, the inserted rows would
            // carry no CNPJ.
            if (CnpjDest.Length == 0)
            {
                Global.Aviso("Escolha o destinatário.");
                return;
            }

            // A borderless dialog built in code and disposed by the using declaration. Only BUSCAR
            // sets DialogResult to OK.
            using var f = new Form()
            {
                Text = "Buscar nota pela chave",
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.CenterParent,
                ShowInTaskbar = false,
                ClientSize = new Size(640, 330),
                Font = new Font("Segoe UI", 10F),
                ForeColor = Color.White
            };

            var fPainel = new Panel()
            {
                BackColor = Tela.FundoPainel,
                Location = new Point(2, 2),
                Size = new Size(636, 326)
            };

            var fTitulo = new Label()
            {
                Text = "BUSCAR NOTA PELA CHAVE",
                AutoSize = true,
                Font = new Font("Segoe UI", 14F, FontStyle.Bold),
                Location = new Point(14, 10)
            };

            var fLbTexto = new Label()
            {
                Text = "Cole a chave de acesso da nota (44 números, está no DANFE). Pode colar várias, uma por linha.\n" +
                       "Destinatário: " + CbEmissorNfe.Text,
                Font = new Font("Segoe UI", 9.5F),
                ForeColor = Color.Silver,
                Location = new Point(16, 48),
                Size = new Size(604, 44)
            };

            var fTxtChaves = new TextBox()
            {
                Multiline = true,
                ScrollBars = ScrollBars.Vertical,
                Font = new Font("Consolas", 11F),
                BorderStyle = BorderStyle.FixedSingle,
                Location = new Point(14, 96),
                Size = new Size(608, 160)
            };

            var fBtBuscar = new Button()
            {
                Text = "BUSCAR",
                Font = new Font("Segoe UI", 10F, FontStyle.Bold),
                Size = new Size(150, 44),
                Location = new Point(472, 270)
            };
            var fBtCancelar = new Button()
            {
                Text = "CANCELAR",
                Font = new Font("Segoe UI", 10F, FontStyle.Bold),
                Size = new Size(150, 44),
                Location = new Point(14, 270)
            };

            fPainel.Controls.AddRange(new Control[] { fTitulo, fLbTexto, fTxtChaves, fBtBuscar, fBtCancelar });
            f.Controls.Add(fPainel);
            Tela.EscalarPorDpi(f);
            Tela.EstilizarDialogo(f, fBtBuscar, fBtCancelar);

            fBtBuscar.Click += (s, e) => { f.DialogResult = DialogResult.OK; f.Close(); };
            fBtCancelar.Click += (s, e) => f.Close();

            // Cancelling, or closing the dialog any other way, gives a result other than OK, and
            // nothing is read.
            if (Sombra.ShowDialogComSombra(f, this) != DialogResult.OK)
                return;

            // ===== Conferência das chaves =====
            var (aceitas, invalidas) = ChaveAcesso.Ler(fTxtChaves.Text);

            // With no accepted key, the user sees either up to 10 rejected entries or a note that
            // the box was empty.
            if (aceitas.Count == 0)
            {
                MessageBox.Show(invalidas.Count > 0 ? "Chave inválida:\n\n" + string.Join("\n", invalidas.Take(10))
                    : "Nenhuma chave informada.", "Buscar nota pela chave", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var relatorio = new List<string>();
            int pedidas = 0;

            foreach (string chave in aceitas)
            {
                // Each key is looked up on its own, and only the first matching row is inspected.
                DataTable existe = MySql.ReadMySql("select IdManifesto, XmlCompleto, DhEmissao, CnpjDest from distrNfeNsu where ChaveDF = '" + Tela.Sql(chave) + "'", 1);
                // A read error stops the loop at once. Keys already inserted stay in the table and
                // no report is shown.
                if (MySql.Error)
                    return;

                if (existe.Rows.Count > 0)
                {
                    DataRow jatem = existe.Rows[0];
                    // A complete XML is only reported. A row marked -1 (failed) is reset to 0 so
                    // the server tries again. Any other incomplete row is already pending.
                    if (Convert.ToBoolean(jatem["XmlCompleto"]))
                        relatorio.Add($"Nota {chave.Substring(25, 9).TrimStart('0')}: já está na lista (emitida em " +
                            Convert.ToDateTime(jatem["DhEmissao"]).ToString("dd/MM/yyyy") + ")");
                    else if (Convert.ToInt32(jatem["IdManifesto"]) == -1)
                    {
                        MySql.WriteMySql("update distrNfeNsu set IdManifesto = 0, Obs = 'Buscando na SEFAZ (pedida pela chave)' where ChaveDF = '" + Tela.Sql(chave) + "'", 1);
                        relatorio.Add($"Nota {chave.Substring(25, 9).TrimStart('0')}: vou tentar de novo");
                        pedidas++;
                    }
                    else
                        relatorio.Add($"Nota {chave.Substring(25, 9).TrimStart('0')}: já está sendo buscada");
                    // Keys already in the table never reach the INSERT below.
                    continue;
                }

                // Emissão aproximada pela chave (aa+mm), dia 01
                DateTime emissao = new DateTime(2000 + int.Parse(chave.Substring(2, 2)), Math.Clamp(int.Parse(chave.Substring(4, 2)), 1, 12), 1);
                // Digits 7–20 of the key are the issuer CNPJ. They are formatted into a
                // placeholder name until the real XML brings the issuer's name.
                string cnpjEmit = chave.Substring(6, 14);
                string nome = $"CNPJ {cnpjEmit.Substring(0, 2)}.{cnpjEmit.Substring(2, 3)}.{cnpjEmit.Substring(5, 3)}/{cnpjEmit.Substring(8, 4)}-" + cnpjEmit.Substring(12) + " (buscando...)";
                // The expected path is stored with '\' replaced by ';'. Caminhos, EnviarDanf and
                // the ZIP sender replace ';' with '\' again before touching the file.
                string caminho = ($@"C:\BrinoNor\XmlCompras\{CnpjDest}\{emissao:yyyyMM}\{chave}.xml").Replace('\\', ';');

                // INSERT IGNORE makes MySQL skip a row it rejects as a duplicate instead of
                // failing. A failed write ends the loop without the report.
                if (!MySql.WriteMySql("INSERT IGNORE INTO DistrNfeNSU (NSU,ChaveDF,DhEmissao,VlNota,CaminhoXml,Nome,CnpjDest,Obs) VALUES " +
                    $"(0, '{Tela.Sql(chave)}', '{emissao:yyyy-MM-dd} 00:00:00', 0, '{Tela.Sql(caminho)}', '{Tela.Sql(nome)}', '{Tela.Sql(CnpjDest)}', 'Buscando na SEFAZ (pedida pela chave)');", 1))
                    return;

                // The warning starts at 95 days, a margin over the 90 days named in the message.
                string aviso = emissao < DateTime.Today.AddDays(-95) ? " (cuidado: a SEFAZ só guarda as notas por 90 dias)" : "";
                relatorio.Add($"Nota {chave.Substring(25, 9).TrimStart('0')}: pedida" + aviso);
                pedidas++;
            }

            if (invalidas.Count > 0)
                relatorio.Add("Inválidas: " + string.Join(", ", invalidas.Take(5)));

            // The closing instructions are added only when at least one key was newly requested or
            // retried.
            if (pedidas > 0)
                relatorio.Add("\nO computador servidor manifesta e baixa o XML em até 1 ou 2 minutos (a SEFAZ deixa 20 buscas pela chave por hora). Enquanto isso elas ficam amarelas em cima da lista; aperte PESQUISAR (F5) para atualizar. Se não der, ficam vermelhas com o motivo.");

            MessageBox.Show(string.Join("\n", relatorio), "Buscar nota pela chave", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Searches again so the new placeholder rows show at the top with the pending colour.
            Pesquisar(); // já mostra as novas (amarelas = buscando)
        }

        // ================= AÇÕES NAS NOTAS =================

        /// <summary>Linhas selecionadas, na ordem que aparecem</summary>
        private List<DataGridViewRow> Selecionadas()
        {
            // SelectedRows comes in the order of selection, so sorting by Index gives grid order.
            return DgvManif.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index).ToList();
        }

        private void DgvManif_SelectionChanged(object sender, EventArgs e)
        {
            AtualizarSelecao();
        }

        private void AtualizarSelecao()
        {
            List<DataGridViewRow> sel = Selecionadas();
            // With two or more rows selected, shows their count and summed value. Otherwise shows
            // the row count of the whole grid.
            LbSelect.Text = sel.Count > 1
                ? $"{sel.Count} selecionadas  •  {Tela.Moeda(sel.Sum(r => Tela.Dec(r.Cells["Valor"].Value)))}"
                : $"{DgvManif.RowCount} NOTA(S)"; // com 0 ou 1 selecionada mostra o total da lista
        }

        /// <summary>Botão direito numa linha não selecionada troca a seleção pra ela (como no Windows)</summary>
        private void DgvManif_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Right-clicking an unselected data row selects only that row, so the context menu
            // acts on what was clicked. A header click (RowIndex -1) is ignored.
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && !DgvManif.Rows[e.RowIndex].Selected)
            {
                DgvManif.ClearSelection();
                DgvManif.Rows[e.RowIndex].Selected = true;
                // Moves the current cell to the visible Emitente column of the clicked row.
                DgvManif.CurrentCell = DgvManif["Emitente", e.RowIndex];
            }
        }

        private void ContextMenuStrip2_Opening(object sender, CancelEventArgs e)
        {
            // The row actions and the separator are hidden when nothing is selected. The ZIP and
            // export items stay visible because they work on the whole list.
            bool temLinha = DgvManif.SelectedRows.Count > 0;
            foreach (var item in new ToolStripItem[] { IMPRIMIRDANFToolStripMenuItem, DanfWatsAppToolStripMenuItem, EnviarEmailToolStripMenuItem, AbrirXmlPastaToolStripMenuItem, AbrirXmlToolStripMenuItem, Separador1 })
                item.Visible = temLinha;
        }

        private void DgvManif_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Double-clicking a data row prints its DANF. A header double-click (RowIndex -1) does
            // nothing.
            if (e.RowIndex >= 0)
                IMPRIMIRDANFToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// Caminhos dos XMLs das chaves. XML que não está no computador fica de fora e conta em naoEncontrados.
        /// </summary>
        private static List<(string CaminhoXml, string Chave)> Caminhos(IEnumerable<string> chaves, out int naoEncontrados)
        {
            // Returns the XML files that exist on disk for the given keys, as (path, key) pairs.
            naoEncontrados = 0;
            var lista = new List<(string, string)>();

            // Each key is quoted after Tela.Sql for the IN list. An empty key list skips the query
            // and returns an empty list.
            string ids = string.Join(",", chaves.Select(c => "'" + Tela.Sql(c) + "'"));
            if (ids.Length == 0)
                return lista;

            DataTable tabela = MySql.ReadMySql("select CaminhoXml, ChaveDF from DistrNfeNsu where ChaveDF in(" + ids + ")", 1);
            // On a failed read, the list comes back empty and the missing count stays 0.
            if (tabela.Columns.Count == 0)
                return lista; // deu erro e o aviso já saiu

            foreach (DataRow dr in tabela.Rows)
            {
                // Rebuilds the Windows path from the ';'-separated form stored in the table. A row
                // whose file is absent adds 1 to naoEncontrados. A key with no table row is
                // neither listed nor counted.
                string caminho = dr["CaminhoXml"].ToString().Replace(";", @"\");
                if (File.Exists(caminho))
                    lista.Add((caminho, dr["ChaveDF"].ToString()));
                else
                    naoEncontrados++;
            }

            return lista;
        }

        /// <summary>Chaves das linhas selecionadas</summary>
        private List<string> ChavesSelecionadas()
        {
            // Rows whose hidden ChaveDF cell is null or empty are dropped.
            return Selecionadas().Select(r => r.Cells["ChaveDF"].Value?.ToString() ?? "").Where(c => c.Length > 0).ToList();
        }

        private void IMPRIMIRDANFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<string> chaves = ChavesSelecionadas();
            if (chaves.Count == 0)
                return;

            var notas = Caminhos(chaves, out int naoEncontrados);
            if (naoEncontrados > 0)
                MessageBox.Show($"{naoEncontrados} XML(s) não foram encontrados no computador.", "CalteNia avisa..", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            if (notas.Count == 0)
                return;

            // Sends all found paths in one call, with the recipient id as text.
            EmissaoNfe.ImprimirDanf(notas.Select(c => c.CaminhoXml).ToList(), IdDest.ToString(), true);
        }

        private void DanfWatsAppToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> sel = Selecionadas();
            if (sel.Count == 0)
                return;

            string MeuWhatsApp;
            // The operator picks a contact. An empty Cel, including a cancelled dialog, stops the
            // action before any row changes.
            using (LocalizarFunc localizar = new LocalizarFunc())
            {
                Sombra.ShowDialogComSombra(localizar, this);
                MeuWhatsApp = localizar.Cel;
                if (MeuWhatsApp.Length == 0)
                    return;
            }

            var lista = new List<ViewEnvioDanf>();
            foreach (DataGridViewRow row in sel)
            {
                // Marks each row with the waiting icon and captures its key and Guid now. The
                // background task must not read grid cells.
                row.Cells["StatusEnvio"].Value = Resources.Timer24x241;
                lista.Add(new ViewEnvioDanf { ChaveNf = row.Cells["ChaveDF"].Value?.ToString() ?? "", GuidAtual = (Guid)row.Cells["GuidAtual"].Value });
            }

            // Fire-and-forget task. The DANFs are sent one after another and each updates its own
            // row when done.
            _ = Task.Run(async () =>
            {
                foreach (ViewEnvioDanf danf in lista)
                    await EnviarDanf(danf, MeuWhatsApp);
            });
        }

        /// <summary>
        /// Gera o PDF do DANF a partir do XML e manda pelo WhatsApp.
        /// </summary>
        private async Task EnviarDanf(ViewEnvioDanf danf, string whatsApp)
        {
            bool ok = false;
            try
            {
                // Runs on the background thread and reads the path and issuer name for this key.
                DataTable tabela = MySql.ReadMySql("select CaminhoXml,Nome from DistrNfeNsu where ChaveDF = '" + Tela.Sql(danf.ChaveNf) + "'", 0);
                if (tabela.Columns.Count > 0 && tabela.Rows.Count > 0)
                {
                    // Removes the characters Windows does not allow in file names from the issuer
                    // name, so the name can be used in the PDF file name.
                    string pasta = string.Concat(tabela.Rows[0]["Nome"].ToString().Split(Path.GetInvalidFileNameChars()));
                    string caminho = tabela.Rows[0]["CaminhoXml"].ToString().Replace(";", @"\");

                    if (File.Exists(caminho))
                    {
                        string dir = @"C:\BrinoNor\WhatsApp\Nfe\Danf";
                        Directory.CreateDirectory(dir);

                        // The last 9 characters of the key keep PDF names apart for notes from the
                        // same issuer.
                        string pdf = Path.Combine(dir, $"Danf - {pasta} - {danf.ChaveNf[^9..]}.pdf");
                        // An old PDF with the same name is deleted first, so the file sent is
                        // always the one generated in this call.
                        if (File.Exists(pdf)) File.Delete(pdf);

                        GerarPdfDanf.GerarPdf(caminho, pdf);

                        // The greeting depends on the hour: 11 gives "Bom dia,", 17 gives "Boa
                        // tarde,", and 18 or later gives "Boa noite,".
                        int hora = DateTime.Now.Hour;
                        ok = await WatsApp.SendPdfMensage(hora < 12 ? "Bom dia," : hora < 18 ? "Boa tarde," : "Boa noite,",
                            whatsApp, pdf, true, false, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and leaves ok as false, so the row shows the warning icon.
                Principal.ErroLog("Manifesto - enviar DANF: " + ex.Message);
            }

            // Once the form is disposed, BeginInvoke is not attempted.
            if (IsDisposed)
                return;

            // Cell values are changed on the UI thread. The row is found again by Guid because its
            // index may have changed.
            BeginInvoke(() =>
            {
                DataGridViewRow row = DgvManif.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Cells["GuidAtual"].Value is Guid g && g == danf.GuidAtual);
                if (row != null)
                    row.Cells["StatusEnvio"].Value = ok ? Resources.DoneGreen24x24 : Resources.Aviso24x24;
            });
        }

        private void EnviarEmailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<string> chaves = ChavesSelecionadas();
            if (chaves.Count == 0)
                return;

            var notas = Caminhos(chaves, out int naoEncontrados);
            if (naoEncontrados > 0)
                MessageBox.Show($"{naoEncontrados} XML(s) não foram encontrados no computador.", "CalteNia avisa..", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            // ini do ACBr da empresa destinatária
            Cursor = Cursors.WaitCursor;
            // Each note gets its own ACBr instance, loaded from the recipient's ini and disposed
            // at the end of the loop pass. LimparLista runs before CarregarXML, so ObterNFe(0) is
            // this file.
            try
            {
                foreach (var (caminhoR, _) in notas)
                {
                    using ACBrNFe acbrNfe = new ACBrNFe(Path.Combine(Global.DiretorioConfigInterno, $"ACBrLib{IdDest}.ini"));

                    acbrNfe.ConfigLer();
                    acbrNfe.Config.DANFe.MostraStatus = false;

                    acbrNfe.LimparLista();
                    acbrNfe.CarregarXML(caminhoR);

                    EmissaoNfe.EnviarMeuEmail(acbrNfe.ObterNFe(0), caminhoR, acbrNfe, "000001");
                }
            }
            catch (Exception ex)
            {
                // The first exception ends the loop, so the notes after the failing one are not
                // emailed.
                MessageBox.Show(ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Mostra no Explorer o XML da primeira nota selecionada.
        /// </summary>
        private void AbrirXmlPastaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<string> chaves = ChavesSelecionadas();
            if (chaves.Count == 0)
                return;

            // Only the first selected key is used, so one Explorer window opens.
            var notas = Caminhos(chaves.Take(1), out _);
            if (notas.Count == 0)
            {
                MessageBox.Show("Não foi encontrado o XML da NF-e.", "CalteNia avisa..", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // "/select," opens the folder with the XML highlighted.
            Process.Start("explorer.exe", "/select, " + notas[0].CaminhoXml);
        }

        private void AbrirXmlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<string> chaves = ChavesSelecionadas();
            if (chaves.Count == 0)
                return;

            var notas = Caminhos(chaves.Take(1), out _);
            if (notas.Count == 0)
            {
                MessageBox.Show("Não foi encontrado o XML da NF-e.", "CalteNia avisa..", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Opens the first selected XML with Global.OpenBrowser.
            Global.OpenBrowser(notas[0].CaminhoXml);
        }

        private void BtExportar_Click(object sender, EventArgs e)
        {
            // Exports the whole grid. The heading records the period, the recipient and the total
            // shown.
            Tela.ExportarCsv(DgvManif, "NotasRecebidas", $"Notas recebidas de {DtInicio.Value:dd/MM/yyyy} a {DtFinal.Value:dd/MM/yyyy}  -  {CbEmissorNfe.Text}  -  Total: {LbTotal.Text}");
        }

        // ================= ENVIAR ZIP POR WHATSAPP =================

        /// <summary>
        /// Monta um ZIP com os XMLs + DANFs das notas da lista e manda para um número pelo WhatsApp.
        /// Tudo em segundo plano, com o andamento no status.
        /// </summary>
        private void ENVIARNOTASToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Returns silently while a previous ZIP task is still running.
            if (Enviando)
                return;

            if (DgvManif.Rows.Count == 0)
            {
                Global.Aviso("Não há notas na lista.");
                return;
            }

            // Uses every row in the grid, not the selection. Rows without a key are left out.
            List<string> todas = DgvManif.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["ChaveDF"].Value?.ToString() ?? "").Where(c => c.Length > 0).ToList();
            string ids = string.Join(",", todas.Select(c => "'" + Tela.Sql(c) + "'"));
            DataTable tabela = MySql.ReadMySql("select CaminhoXml,Produtor from distrNfeNsu where ChaveDF in(" + ids + ") and xmlCompleto = true", 1); // incompletas não entram no ZIP
            if (tabela.Columns.Count == 0)
                return;

            var arquivos = new List<(string Caminho, bool Produtor)>();
            foreach (DataRow dr in tabela.Rows)
            {
                string caminho = dr["CaminhoXml"].ToString().Replace(";", @"\");
                // XMLs that are missing on disk are skipped without a count. Only files that exist
                // go into the ZIP.
                if (File.Exists(caminho))
                    arquivos.Add((caminho, dr["Produtor"] != DBNull.Value && Convert.ToBoolean(dr["Produtor"])));
            }

            if (arquivos.Count == 0)
            {
                MessageBox.Show("Nenhum XML encontrado no computador.", "CalteNia avisa..", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (MessageBox.Show($"Gerar o ZIP com {arquivos.Count} nota(s) (XML + DANF) e mandar pelo WhatsApp?", "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            string ini = Path.Combine(Global.DiretorioConfigInterno, $"ACBrLib{(IdDest >= 0 ? IdDest : 3)}.ini"); // empresa certa pra gerar danf
            // The period text and CNPJ are copied on the UI thread because the background task
            // must not read controls.
            string periodo = $"{DtInicio.Value:dd-MM-yy}_a_{DtFinal.Value:dd-MM-yy}";
            string cnpj = CnpjDest;

            Enviando = true;
            BtEnviarNotas.Enabled = false;
            LbStatus.Text = "Gerando o ZIP: 0%";

            _ = Task.Run(async () =>
            {
                try
                {
                    // The working folder depends on the CNPJ and the period, and it is not
                    // emptied. Files from earlier runs for the same period end up in the ZIP too.
                    string pasta = $@"C:\BrinoNor\XmlCompras\Zip\{cnpj}\{periodo}";
                    Directory.CreateDirectory(pasta);

                    string zip = $@"C:\BrinoNor\XmlCompras\Compras_{periodo}.zip";
                    // The ZIP is deleted first because ZipFile.CreateFromDirectory throws when the
                    // destination file already exists.
                    if (File.Exists(zip)) File.Delete(zip);

                    int feito = 0;
                    foreach (var (caminho, produtor) in arquivos)
                    {
                        feito++;
                        // Integer percent of the notes processed so far. Note 3 of 8 shows 300 / 8
                        // = 37%.
                        int percentual = feito * 100 / arquivos.Count;
                        Status($"Gerando o ZIP: {percentual}%");

                        FileInfo info = new FileInfo(caminho);
                        // Notes are split into Produtor and Normal folders, each with Xml and Danf
                        // subfolders.
                        string subPasta = produtor ? "Produtor" : "Normal";
                        string dir = Path.Combine(pasta, subPasta, "Danf");
                        Directory.CreateDirectory(Path.Combine(pasta, subPasta, "Xml"));
                        Directory.CreateDirectory(dir);

                        // "x.xml" becomes "x-nfe.pdf". If that file already exists, no PDF is
                        // generated for the note.
                        string pdf = Path.Combine(dir, info.Name.Replace(".xml", "-nfe.pdf"));
                        string xmlDestino = Path.Combine(pasta, subPasta, "Xml", info.Name);
                        // An XML already copied in an earlier run is not copied again.
                        if (!File.Exists(xmlDestino))
                            File.Copy(info.FullName, xmlDestino);

                        if (!File.Exists(pdf))
                        {
                            using ACBrNFe acbrNfe = new ACBrNFe(ini);

                            acbrNfe.ConfigLer();
                            acbrNfe.CarregarXML(caminho);
                            acbrNfe.Config.DANFe.PathPDF = dir;
                            acbrNfe.Config.DANFe.MostraStatus = false;
                            acbrNfe.ImprimirPDF();
                        }
                    }

                    Status("Compactando...");
                    // Packs the whole working folder, including the Produtor/Normal layout.
                    ZipFile.CreateFromDirectory(pasta, zip);

                    // A missing or empty ZIP ends the task before any contact is asked for.
                    if (!File.Exists(zip) || new FileInfo(zip).Length == 0)
                    {
                        Status("Não foi possível gerar o ZIP.");
                        return;
                    }

                    Status("ZIP pronto. Escolha para quem mandar.");

                    // A cada envio o operador escolhe o contato
                    string cel = "";
                    // Invoke blocks the background thread until the contact dialog closes on the
                    // UI thread, so cel holds the choice when it is checked.
                    Invoke(() =>
                    {
                        using LocalizarFunc localizar = new LocalizarFunc();
                        Sombra.ShowDialogComSombra(localizar, this);
                        cel = localizar.Cel;
                    });
                    if (cel.Length == 0)
                    {
                        Status("");
                        return; // cancelou - o ZIP continua na pasta dele pra mandar no braço depois
                    }

                    Status("Enviando pelo WhatsApp...");
                    bool ok = await WatsApp.SendZipMensage("", cel, zip, false, 5, false);
                    Status(ok ? "ZIP enviado." : "Não foi possível enviar o ZIP.");
                }
                catch (Exception ex)
                {
                    Status("Erro ao gerar o ZIP: " + ex.Message);
                }
                finally
                {
                    // Whatever the outcome, the flag and the button are restored on the UI thread,
                    // unless the form is already disposed.
                    if (!IsDisposed)
                        BeginInvoke(() =>
                        {
                            Enviando = false;
                            BtEnviarNotas.Enabled = true;
                        });
                }
            });
        }

        /// <summary>
        /// Sets the status text from any thread by marshalling to the UI thread. It does nothing
        /// after the form is disposed.
        /// </summary>
        private void Status(string texto)
        {
            if (IsDisposed)
                return;
            BeginInvoke(() => LbStatus.Text = texto);
        }

        // ================= DESIGNER =================

        private IContainer components;
        private GroupBox groupBox1;
        private Label label6;
        private ComboBox CbPeriodo;
        private Label label1;
        private DateTimePicker DtInicio;
        private Label label2;
        private DateTimePicker DtFinal;
        private Label label3;
        private ComboBox CbEmissorNfe;
        private Label label4;
        private TextBox TxtEmitente;
        private Button BtPesquisar;
        private Label label9;
        private Panel PanelTipo;
        private RadioButton RbTodas;
        private RadioButton RbNormal;
        private RadioButton RbProdutor;
        private Label LbStatus;
        private DataGridViewImageColumn StatusEnvio;
        private DataGridViewTextBoxColumn Emitente;
        private DataGridViewTextBoxColumn Data;
        private DataGridViewTextBoxColumn Valor;
        private DataGridViewTextBoxColumn Manifesto;
        private DataGridViewTextBoxColumn Produtor;
        private DataGridViewTextBoxColumn Obs;
        private DataGridViewTextBoxColumn Id;
        private DataGridViewTextBoxColumn ChaveDF;
        private DataGridViewTextBoxColumn GuidAtual;
        private ToolStripMenuItem IMPRIMIRDANFToolStripMenuItem;
        private ToolStripMenuItem DanfWatsAppToolStripMenuItem;
        private ToolStripMenuItem EnviarEmailToolStripMenuItem;
        private ToolStripMenuItem AbrirXmlPastaToolStripMenuItem;
        private ToolStripMenuItem AbrirXmlToolStripMenuItem;
        private ToolStripSeparator Separador1;
        private ToolStripMenuItem ENVIARNOTASToolStripMenuItem;
        private ToolStripMenuItem ExportarToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip2;
        private DataGridView DgvManif;
        private TableLayoutPanel TabelaTotais;
        private Label label10;
        private TextBox TxtQtd;
        private Label label11;
        private TextBox LbTotal;
        private Label label12;
        private TextBox TxtProdutor;
        private Label label13;
        private TextBox TxtSemManifesto;
        private Label LbSelect;
        private Button BtImprimirDanf;
        private Button BtEnviarNotas;
        private Button BtExportar;

        /// <summary>
        /// Disposes the designer component container, which owns the context menu, and then the
        /// form.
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
        /// Builds the layout and wires the event handlers. KeyPreview lets F5 reach the form. The
        /// hidden Id, ChaveDF and GuidAtual columns hold the values that the selection actions and
        /// the DANF status updates read.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            groupBox1 = new GroupBox();
            label6 = new Label();
            CbPeriodo = new ComboBox();
            label1 = new Label();
            DtInicio = new DateTimePicker();
            label2 = new Label();
            DtFinal = new DateTimePicker();
            label3 = new Label();
            CbEmissorNfe = new ComboBox();
            label4 = new Label();
            TxtEmitente = new TextBox();
            BtPesquisar = new Button();
            label9 = new Label();
            PanelTipo = new Panel();
            RbTodas = new RadioButton();
            RbNormal = new RadioButton();
            RbProdutor = new RadioButton();
            LbStatus = new Label();
            StatusEnvio = new DataGridViewImageColumn();
            Emitente = new DataGridViewTextBoxColumn();
            Data = new DataGridViewTextBoxColumn();
            Valor = new DataGridViewTextBoxColumn();
            Manifesto = new DataGridViewTextBoxColumn();
            Produtor = new DataGridViewTextBoxColumn();
            Obs = new DataGridViewTextBoxColumn();
            Id = new DataGridViewTextBoxColumn();
            ChaveDF = new DataGridViewTextBoxColumn();
            GuidAtual = new DataGridViewTextBoxColumn();
            IMPRIMIRDANFToolStripMenuItem = new ToolStripMenuItem();
            DanfWatsAppToolStripMenuItem = new ToolStripMenuItem();
            EnviarEmailToolStripMenuItem = new ToolStripMenuItem();
            AbrirXmlPastaToolStripMenuItem = new ToolStripMenuItem();
            AbrirXmlToolStripMenuItem = new ToolStripMenuItem();
            Separador1 = new ToolStripSeparator();
            ENVIARNOTASToolStripMenuItem = new ToolStripMenuItem();
            ExportarToolStripMenuItem = new ToolStripMenuItem();
            contextMenuStrip2 = new ContextMenuStrip(components);
            DgvManif = new DataGridView();
            TabelaTotais = new TableLayoutPanel();
            label10 = new Label();
            TxtQtd = new TextBox();
            label11 = new Label();
            LbTotal = new TextBox();
            label12 = new Label();
            TxtProdutor = new TextBox();
            label13 = new Label();
            TxtSemManifesto = new TextBox();
            LbSelect = new Label();
            BtImprimirDanf = new Button();
            BtEnviarNotas = new Button();
            BtExportar = new Button();
            groupBox1.SuspendLayout();
            PanelTipo.SuspendLayout();
            contextMenuStrip2.SuspendLayout();
            ((ISupportInitialize)DgvManif).BeginInit();
            TabelaTotais.SuspendLayout();
            SuspendLayout();
            // 
            // estilos das colunas
            // 
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.Format = "N2";
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label6);
            groupBox1.Controls.Add(CbPeriodo);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(DtInicio);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(DtFinal);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(CbEmissorNfe);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(TxtEmitente);
            groupBox1.Controls.Add(BtPesquisar);
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.ForeColor = Color.White;
            groupBox1.Location = new Point(9, 4);
            groupBox1.Size = new Size(1102, 92);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Filtros";
            groupBox1.Name = "groupBox1";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new Font("Segoe UI", 9F);
            label6.ForeColor = Color.Silver;
            label6.Location = new Point(14, 22);
            label6.Text = "PERÍODO";
            label6.Name = "label6";
            // 
            // CbPeriodo
            // 
            CbPeriodo.DropDownStyle = ComboBoxStyle.DropDownList;
            CbPeriodo.Font = new Font("Segoe UI", 12F);
            CbPeriodo.FormattingEnabled = true;
            CbPeriodo.Location = new Point(14, 40);
            CbPeriodo.Size = new Size(170, 36);
            CbPeriodo.TabIndex = 0;
            CbPeriodo.SelectedIndexChanged += CbPeriodo_SelectedIndexChanged;
            CbPeriodo.Name = "CbPeriodo";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(196, 22);
            label1.Text = "INÍCIO";
            label1.Name = "label1";
            // 
            // DtInicio
            // 
            DtInicio.Font = new Font("Segoe UI", 12F);
            DtInicio.Format = DateTimePickerFormat.Short;
            DtInicio.Location = new Point(196, 40);
            DtInicio.Size = new Size(130, 34);
            DtInicio.TabIndex = 1;
            DtInicio.Name = "DtInicio";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9F);
            label2.ForeColor = Color.Silver;
            label2.Location = new Point(338, 22);
            label2.Text = "FINAL";
            label2.Name = "label2";
            // 
            // DtFinal
            // 
            DtFinal.Font = new Font("Segoe UI", 12F);
            DtFinal.Format = DateTimePickerFormat.Short;
            DtFinal.Location = new Point(338, 40);
            DtFinal.Size = new Size(130, 34);
            DtFinal.TabIndex = 2;
            DtFinal.Name = "DtFinal";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9F);
            label3.ForeColor = Color.Silver;
            label3.Location = new Point(480, 22);
            label3.Text = "DESTINATÁRIO (QUEM RECEBEU)";
            label3.Name = "label3";
            // 
            // CbEmissorNfe
            // 
            CbEmissorNfe.DropDownStyle = ComboBoxStyle.DropDownList;
            CbEmissorNfe.Font = new Font("Segoe UI", 12F);
            CbEmissorNfe.FormattingEnabled = true;
            CbEmissorNfe.Location = new Point(480, 40);
            CbEmissorNfe.Size = new Size(260, 36);
            CbEmissorNfe.TabIndex = 3;
            CbEmissorNfe.Name = "CbEmissorNfe";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Segoe UI", 9F);
            label4.ForeColor = Color.Silver;
            label4.Location = new Point(752, 22);
            label4.Text = "EMITENTE (FORNECEDOR)";
            label4.Name = "label4";
            // 
            // TxtEmitente
            // 
            TxtEmitente.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            TxtEmitente.BackColor = Color.White;
            TxtEmitente.BorderStyle = BorderStyle.FixedSingle;
            TxtEmitente.CharacterCasing = CharacterCasing.Upper;
            TxtEmitente.Font = new Font("Segoe UI", 12F);
            TxtEmitente.Location = new Point(752, 40);
            TxtEmitente.Size = new Size(147, 34);
            TxtEmitente.TabIndex = 4;
            TxtEmitente.PlaceholderText = "TODOS";
            TxtEmitente.KeyDown += TxtEmitente_KeyDown;
            TxtEmitente.Name = "TxtEmitente";
            // 
            // BtPesquisar
            // 
            BtPesquisar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            BtPesquisar.FlatStyle = FlatStyle.Flat;
            BtPesquisar.ForeColor = Color.White;
            BtPesquisar.Image = Resources.lupa;
            BtPesquisar.Location = new Point(907, 40);
            BtPesquisar.Size = new Size(181, 40);
            BtPesquisar.TabIndex = 5;
            BtPesquisar.Text = "PESQUISAR [F5]";
            BtPesquisar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtPesquisar.UseVisualStyleBackColor = false;
            BtPesquisar.Click += BtPesquisar_Click;
            BtPesquisar.Name = "BtPesquisar";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Font = new Font("Segoe UI", 9F);
            label9.ForeColor = Color.Silver;
            label9.Location = new Point(9, 116);
            label9.Text = "NOTAS";
            label9.Name = "label9";
            // 
            // PanelTipo
            // 
            PanelTipo.Controls.Add(RbTodas);
            PanelTipo.Controls.Add(RbNormal);
            PanelTipo.Controls.Add(RbProdutor);
            PanelTipo.Location = new Point(70, 104);
            PanelTipo.Size = new Size(330, 42);
            PanelTipo.TabIndex = 1;
            PanelTipo.Name = "PanelTipo";
            // 
            // RbTodas
            // 
            RbTodas.Appearance = Appearance.Button;
            RbTodas.BackColor = Color.FromArgb(45, 45, 48);
            RbTodas.Checked = true;
            RbTodas.FlatAppearance.BorderSize = 0;
            RbTodas.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbTodas.FlatStyle = FlatStyle.Flat;
            RbTodas.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbTodas.ForeColor = Color.White;
            RbTodas.Location = new Point(2, 4);
            RbTodas.Size = new Size(100, 34);
            RbTodas.TabIndex = 0;
            RbTodas.Text = "TODAS";
            RbTodas.TextAlign = ContentAlignment.MiddleCenter;
            RbTodas.UseVisualStyleBackColor = false;
            RbTodas.TabStop = true;
            RbTodas.CheckedChanged += Tipo_CheckedChanged;
            RbTodas.Name = "RbTodas";
            // 
            // RbNormal
            // 
            RbNormal.Appearance = Appearance.Button;
            RbNormal.BackColor = Color.FromArgb(45, 45, 48);
            RbNormal.FlatAppearance.BorderSize = 0;
            RbNormal.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbNormal.FlatStyle = FlatStyle.Flat;
            RbNormal.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbNormal.ForeColor = Color.White;
            RbNormal.Location = new Point(104, 4);
            RbNormal.Size = new Size(110, 34);
            RbNormal.TabIndex = 1;
            RbNormal.Text = "NORMAIS";
            RbNormal.TextAlign = ContentAlignment.MiddleCenter;
            RbNormal.UseVisualStyleBackColor = false;
            RbNormal.CheckedChanged += Tipo_CheckedChanged;
            RbNormal.Name = "RbNormal";
            // 
            // RbProdutor
            // 
            RbProdutor.Appearance = Appearance.Button;
            RbProdutor.BackColor = Color.FromArgb(45, 45, 48);
            RbProdutor.FlatAppearance.BorderSize = 0;
            RbProdutor.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbProdutor.FlatStyle = FlatStyle.Flat;
            RbProdutor.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            RbProdutor.ForeColor = Color.White;
            RbProdutor.Location = new Point(216, 4);
            RbProdutor.Size = new Size(110, 34);
            RbProdutor.TabIndex = 2;
            RbProdutor.Text = "PRODUTOR";
            RbProdutor.TextAlign = ContentAlignment.MiddleCenter;
            RbProdutor.UseVisualStyleBackColor = false;
            RbProdutor.CheckedChanged += Tipo_CheckedChanged;
            RbProdutor.Name = "RbProdutor";
            // 
            // LbStatus
            // 
            LbStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            LbStatus.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            LbStatus.ForeColor = Color.FromArgb(110, 220, 240);
            LbStatus.Location = new Point(410, 112);
            LbStatus.Size = new Size(701, 26);
            LbStatus.Text = "";
            LbStatus.TextAlign = ContentAlignment.MiddleRight;
            LbStatus.Name = "LbStatus";
            // 
            // StatusEnvio
            // 
            StatusEnvio.HeaderText = "";
            StatusEnvio.MinimumWidth = 6;
            StatusEnvio.ReadOnly = true;
            StatusEnvio.Resizable = DataGridViewTriState.False;
            StatusEnvio.Width = 30;
            StatusEnvio.Image = Resources.ImageVazia24x24;
            StatusEnvio.Name = "StatusEnvio";
            // 
            // Emitente
            // 
            Emitente.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Emitente.HeaderText = "Emitente";
            Emitente.MinimumWidth = 160;
            Emitente.ReadOnly = true;
            Emitente.SortMode = DataGridViewColumnSortMode.NotSortable;
            Emitente.Name = "Emitente";
            // 
            // Data
            // 
            Data.DefaultCellStyle = dataGridViewCellStyle1;
            Data.HeaderText = "Emissão";
            Data.MinimumWidth = 6;
            Data.ReadOnly = true;
            Data.SortMode = DataGridViewColumnSortMode.NotSortable;
            Data.Width = 110;
            Data.Name = "Data";
            // 
            // Valor
            // 
            Valor.DefaultCellStyle = dataGridViewCellStyle2;
            Valor.HeaderText = "Valor";
            Valor.MinimumWidth = 6;
            Valor.ReadOnly = true;
            Valor.SortMode = DataGridViewColumnSortMode.NotSortable;
            Valor.Width = 120;
            Valor.Name = "Valor";
            // 
            // Manifesto
            // 
            Manifesto.HeaderText = "Manifesto";
            Manifesto.MinimumWidth = 6;
            Manifesto.ReadOnly = true;
            Manifesto.SortMode = DataGridViewColumnSortMode.NotSortable;
            Manifesto.Width = 200;
            Manifesto.Name = "Manifesto";
            // 
            // Produtor
            // 
            Produtor.DefaultCellStyle = dataGridViewCellStyle3;
            Produtor.HeaderText = "Produtor";
            Produtor.MinimumWidth = 6;
            Produtor.ReadOnly = true;
            Produtor.SortMode = DataGridViewColumnSortMode.NotSortable;
            Produtor.Width = 90;
            Produtor.Name = "Produtor";
            // 
            // Obs
            // 
            Obs.HeaderText = "Obs";
            Obs.MinimumWidth = 6;
            Obs.ReadOnly = true;
            Obs.SortMode = DataGridViewColumnSortMode.NotSortable;
            Obs.Width = 160;
            Obs.Name = "Obs";
            // 
            // Id
            // 
            Id.HeaderText = "Id";
            Id.MinimumWidth = 6;
            Id.ReadOnly = true;
            Id.SortMode = DataGridViewColumnSortMode.NotSortable;
            Id.Visible = false;
            Id.Width = 60;
            Id.Name = "Id";
            // 
            // ChaveDF
            // 
            ChaveDF.HeaderText = "ChaveDF";
            ChaveDF.MinimumWidth = 6;
            ChaveDF.ReadOnly = true;
            ChaveDF.SortMode = DataGridViewColumnSortMode.NotSortable;
            ChaveDF.Visible = false;
            ChaveDF.Width = 60;
            ChaveDF.Name = "ChaveDF";
            // 
            // GuidAtual
            // 
            GuidAtual.HeaderText = "GuidAtual";
            GuidAtual.MinimumWidth = 6;
            GuidAtual.ReadOnly = true;
            GuidAtual.SortMode = DataGridViewColumnSortMode.NotSortable;
            GuidAtual.Visible = false;
            GuidAtual.Width = 60;
            GuidAtual.Name = "GuidAtual";
            // 
            // IMPRIMIRDANFToolStripMenuItem
            // 
            IMPRIMIRDANFToolStripMenuItem.Image = Resources.impressora_30x30;
            IMPRIMIRDANFToolStripMenuItem.Size = new Size(300, 28);
            IMPRIMIRDANFToolStripMenuItem.Text = "IMPRIMIR DANF";
            IMPRIMIRDANFToolStripMenuItem.Click += IMPRIMIRDANFToolStripMenuItem_Click;
            IMPRIMIRDANFToolStripMenuItem.Name = "IMPRIMIRDANFToolStripMenuItem";
            // 
            // DanfWatsAppToolStripMenuItem
            // 
            DanfWatsAppToolStripMenuItem.Image = Resources.whatsapp;
            DanfWatsAppToolStripMenuItem.Size = new Size(300, 28);
            DanfWatsAppToolStripMenuItem.Text = "ENVIAR DANF PELO WHATSAPP";
            DanfWatsAppToolStripMenuItem.Click += DanfWatsAppToolStripMenuItem_Click;
            DanfWatsAppToolStripMenuItem.Name = "DanfWatsAppToolStripMenuItem";
            // 
            // EnviarEmailToolStripMenuItem
            // 
            EnviarEmailToolStripMenuItem.Image = Resources.gmail;
            EnviarEmailToolStripMenuItem.Size = new Size(300, 28);
            EnviarEmailToolStripMenuItem.Text = "ENVIAR PARA O MEU EMAIL";
            EnviarEmailToolStripMenuItem.Click += EnviarEmailToolStripMenuItem_Click;
            EnviarEmailToolStripMenuItem.Name = "EnviarEmailToolStripMenuItem";
            // 
            // AbrirXmlPastaToolStripMenuItem
            // 
            AbrirXmlPastaToolStripMenuItem.Image = Resources.Pasta;
            AbrirXmlPastaToolStripMenuItem.Size = new Size(300, 28);
            AbrirXmlPastaToolStripMenuItem.Text = "MOSTRAR XML NA PASTA";
            AbrirXmlPastaToolStripMenuItem.Click += AbrirXmlPastaToolStripMenuItem_Click;
            AbrirXmlPastaToolStripMenuItem.Name = "AbrirXmlPastaToolStripMenuItem";
            // 
            // AbrirXmlToolStripMenuItem
            // 
            AbrirXmlToolStripMenuItem.Image = Resources.Xml1;
            AbrirXmlToolStripMenuItem.Size = new Size(300, 28);
            AbrirXmlToolStripMenuItem.Text = "ABRIR XML";
            AbrirXmlToolStripMenuItem.Click += AbrirXmlToolStripMenuItem_Click;
            AbrirXmlToolStripMenuItem.Name = "AbrirXmlToolStripMenuItem";
            // 
            // Separador1
            // 
            Separador1.Size = new Size(297, 6);
            Separador1.Name = "Separador1";
            // 
            // ENVIARNOTASToolStripMenuItem
            // 
            ENVIARNOTASToolStripMenuItem.Image = Resources.whatsapp;
            ENVIARNOTASToolStripMenuItem.Size = new Size(300, 28);
            ENVIARNOTASToolStripMenuItem.Text = "ENVIAR NOTAS DA LISTA (ZIP) PELO WHATSAPP";
            ENVIARNOTASToolStripMenuItem.Click += ENVIARNOTASToolStripMenuItem_Click;
            ENVIARNOTASToolStripMenuItem.Name = "ENVIARNOTASToolStripMenuItem";
            // 
            // ExportarToolStripMenuItem
            // 
            ExportarToolStripMenuItem.Image = Resources.exel_30x30;
            ExportarToolStripMenuItem.Size = new Size(300, 28);
            ExportarToolStripMenuItem.Text = "EXPORTAR LISTA (EXCEL)";
            ExportarToolStripMenuItem.Click += BtExportar_Click;
            ExportarToolStripMenuItem.Name = "ExportarToolStripMenuItem";
            // 
            // contextMenuStrip2
            // 
            contextMenuStrip2.ImageScalingSize = new Size(20, 20);
            contextMenuStrip2.Items.AddRange(new ToolStripItem[] { IMPRIMIRDANFToolStripMenuItem, DanfWatsAppToolStripMenuItem, EnviarEmailToolStripMenuItem, AbrirXmlPastaToolStripMenuItem, AbrirXmlToolStripMenuItem, Separador1, ENVIARNOTASToolStripMenuItem, ExportarToolStripMenuItem });
            contextMenuStrip2.Size = new Size(301, 32);
            contextMenuStrip2.Opening += ContextMenuStrip2_Opening;
            contextMenuStrip2.Name = "contextMenuStrip2";
            // 
            // DgvManif
            // 
            DgvManif.AllowUserToAddRows = false;
            DgvManif.AllowUserToDeleteRows = false;
            DgvManif.AllowUserToResizeRows = false;
            DgvManif.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            DgvManif.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvManif.Columns.AddRange(new DataGridViewColumn[] { StatusEnvio, Emitente, Data, Valor, Manifesto, Produtor, Obs, Id, ChaveDF, GuidAtual });
            DgvManif.ContextMenuStrip = contextMenuStrip2;
            DgvManif.Location = new Point(9, 154);
            DgvManif.ReadOnly = true;
            DgvManif.RowHeadersVisible = false;
            DgvManif.RowHeadersWidth = 45;
            DgvManif.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DgvManif.ShowCellErrors = false;
            DgvManif.ShowCellToolTips = false;
            DgvManif.ShowEditingIcon = false;
            DgvManif.ShowRowErrors = false;
            DgvManif.Size = new Size(1102, 390);
            DgvManif.TabIndex = 2;
            DgvManif.SelectionChanged += DgvManif_SelectionChanged;
            DgvManif.CellMouseDown += DgvManif_CellMouseDown;
            DgvManif.CellDoubleClick += DgvManif_CellDoubleClick;
            DgvManif.Name = "DgvManif";
            // 
            // TabelaTotais
            // 
            TabelaTotais.Controls.Add(label10, 0, 0);
            TabelaTotais.Controls.Add(TxtQtd, 0, 1);
            TabelaTotais.Controls.Add(label11, 1, 0);
            TabelaTotais.Controls.Add(LbTotal, 1, 1);
            TabelaTotais.Controls.Add(label12, 2, 0);
            TabelaTotais.Controls.Add(TxtProdutor, 2, 1);
            TabelaTotais.Controls.Add(label13, 3, 0);
            TabelaTotais.Controls.Add(TxtSemManifesto, 3, 1);
            TabelaTotais.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            TabelaTotais.ColumnCount = 4;
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            TabelaTotais.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            TabelaTotais.Location = new Point(9, 552);
            TabelaTotais.RowCount = 2;
            TabelaTotais.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            TabelaTotais.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            TabelaTotais.Size = new Size(1102, 62);
            TabelaTotais.TabIndex = 3;
            TabelaTotais.Name = "TabelaTotais";
            // 
            // label10
            // 
            label10.Dock = DockStyle.Fill;
            label10.Font = new Font("Segoe UI", 9F);
            label10.ForeColor = Color.Silver;
            label10.Text = "NOTAS";
            label10.TextAlign = ContentAlignment.BottomLeft;
            label10.Name = "label10";
            // 
            // TxtQtd
            // 
            TxtQtd.BackColor = Color.FromArgb(32, 32, 32);
            TxtQtd.BorderStyle = BorderStyle.FixedSingle;
            TxtQtd.Dock = DockStyle.Fill;
            TxtQtd.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtQtd.ForeColor = Color.White;
            TxtQtd.ReadOnly = true;
            TxtQtd.TabStop = false;
            TxtQtd.Text = "0";
            TxtQtd.TextAlign = HorizontalAlignment.Center;
            TxtQtd.Name = "TxtQtd";
            // 
            // label11
            // 
            label11.Dock = DockStyle.Fill;
            label11.Font = new Font("Segoe UI", 9F);
            label11.ForeColor = Color.Silver;
            label11.Text = "VALOR TOTAL";
            label11.TextAlign = ContentAlignment.BottomLeft;
            label11.Name = "label11";
            // 
            // LbTotal
            // 
            LbTotal.BackColor = Color.FromArgb(32, 32, 32);
            LbTotal.BorderStyle = BorderStyle.FixedSingle;
            LbTotal.Dock = DockStyle.Fill;
            LbTotal.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            LbTotal.ForeColor = Color.FromArgb(90, 230, 120);
            LbTotal.ReadOnly = true;
            LbTotal.TabStop = false;
            LbTotal.Text = "0";
            LbTotal.TextAlign = HorizontalAlignment.Center;
            LbTotal.Name = "LbTotal";
            // 
            // label12
            // 
            label12.Dock = DockStyle.Fill;
            label12.Font = new Font("Segoe UI", 9F);
            label12.ForeColor = Color.Silver;
            label12.Text = "NOTAS DE PRODUTOR";
            label12.TextAlign = ContentAlignment.BottomLeft;
            label12.Name = "label12";
            // 
            // TxtProdutor
            // 
            TxtProdutor.BackColor = Color.FromArgb(32, 32, 32);
            TxtProdutor.BorderStyle = BorderStyle.FixedSingle;
            TxtProdutor.Dock = DockStyle.Fill;
            TxtProdutor.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtProdutor.ForeColor = Color.FromArgb(110, 220, 240);
            TxtProdutor.ReadOnly = true;
            TxtProdutor.TabStop = false;
            TxtProdutor.Text = "0";
            TxtProdutor.TextAlign = HorizontalAlignment.Center;
            TxtProdutor.Name = "TxtProdutor";
            // 
            // label13
            // 
            label13.Dock = DockStyle.Fill;
            label13.Font = new Font("Segoe UI", 9F);
            label13.ForeColor = Color.Silver;
            label13.Text = "SEM MANIFESTO";
            label13.TextAlign = ContentAlignment.BottomLeft;
            label13.Name = "label13";
            // 
            // TxtSemManifesto
            // 
            TxtSemManifesto.BackColor = Color.FromArgb(32, 32, 32);
            TxtSemManifesto.BorderStyle = BorderStyle.FixedSingle;
            TxtSemManifesto.Dock = DockStyle.Fill;
            TxtSemManifesto.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            TxtSemManifesto.ForeColor = Color.FromArgb(255, 215, 90);
            TxtSemManifesto.ReadOnly = true;
            TxtSemManifesto.TabStop = false;
            TxtSemManifesto.Text = "0";
            TxtSemManifesto.TextAlign = HorizontalAlignment.Center;
            TxtSemManifesto.Name = "TxtSemManifesto";
            // 
            // LbSelect
            // 
            LbSelect.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            LbSelect.Font = new Font("Segoe UI", 10F);
            LbSelect.ForeColor = Color.Silver;
            LbSelect.Location = new Point(9, 628);
            LbSelect.Size = new Size(260, 26);
            LbSelect.Text = "0 NOTAS";
            LbSelect.TextAlign = ContentAlignment.MiddleLeft;
            LbSelect.Name = "LbSelect";
            // 
            // BtImprimirDanf
            // 
            BtImprimirDanf.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            BtImprimirDanf.FlatStyle = FlatStyle.Flat;
            BtImprimirDanf.ForeColor = Color.White;
            BtImprimirDanf.Image = Resources.impressora_30x30;
            BtImprimirDanf.Location = new Point(517, 622);
            BtImprimirDanf.Size = new Size(180, 40);
            BtImprimirDanf.TabIndex = 4;
            BtImprimirDanf.Text = "IMPRIMIR DANF";
            BtImprimirDanf.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtImprimirDanf.UseVisualStyleBackColor = false;
            BtImprimirDanf.Click += IMPRIMIRDANFToolStripMenuItem_Click;
            BtImprimirDanf.ImageAlign = ContentAlignment.MiddleLeft;
            BtImprimirDanf.Name = "BtImprimirDanf";
            // 
            // BtEnviarNotas
            // 
            BtEnviarNotas.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            BtEnviarNotas.FlatStyle = FlatStyle.Flat;
            BtEnviarNotas.ForeColor = Color.White;
            BtEnviarNotas.Image = Resources.whatsapp;
            BtEnviarNotas.Location = new Point(701, 622);
            BtEnviarNotas.Size = new Size(254, 40);
            BtEnviarNotas.TabIndex = 5;
            BtEnviarNotas.Text = "ENVIAR ZIP (WHATSAPP)";
            BtEnviarNotas.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtEnviarNotas.UseVisualStyleBackColor = false;
            BtEnviarNotas.Click += ENVIARNOTASToolStripMenuItem_Click;
            BtEnviarNotas.ImageAlign = ContentAlignment.MiddleLeft;
            BtEnviarNotas.Name = "BtEnviarNotas";
            // 
            // BtExportar
            // 
            BtExportar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            BtExportar.FlatStyle = FlatStyle.Flat;
            BtExportar.ForeColor = Color.White;
            BtExportar.Image = Resources.exel_30x30;
            BtExportar.Location = new Point(961, 622);
            BtExportar.Size = new Size(150, 40);
            BtExportar.TabIndex = 6;
            BtExportar.Text = "EXPORTAR";
            BtExportar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtExportar.UseVisualStyleBackColor = false;
            BtExportar.Click += BtExportar_Click;
            BtExportar.ImageAlign = ContentAlignment.MiddleLeft;
            BtExportar.Name = "BtExportar";
            // 
            // ManifestoDest
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(14, 14, 14);
            ClientSize = new Size(1120, 672);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            MinimumSize = new Size(900, 500);
            Load += ManifestoDest_Load;
            KeyDown += ManifestoDest_KeyDown;
            Controls.Add(BtExportar);
            Controls.Add(BtEnviarNotas);
            Controls.Add(BtImprimirDanf);
            Controls.Add(LbSelect);
            Controls.Add(TabelaTotais);
            Controls.Add(DgvManif);
            Controls.Add(LbStatus);
            Controls.Add(PanelTipo);
            Controls.Add(label9);
            Controls.Add(groupBox1);
            Name = "ManifestoDest";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            PanelTipo.ResumeLayout(false);
            PanelTipo.PerformLayout();
            contextMenuStrip2.ResumeLayout(false);
            ((ISupportInitialize)DgvManif).EndInit();
            TabelaTotais.ResumeLayout(false);
            TabelaTotais.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
