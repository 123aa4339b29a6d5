/*
 * Lists issued electronic invoices (NF-e) in a grid, filtered by period, client, note number,
 * route, network, issuer, simple-remittance flag and situation. Every filter change ends in
 * Pesquisar, which builds one SQL string with MontarQuery on the UI thread, then reads and maps
 * the rows on a background task and passes them to PreencherGrid. VersaoCarga numbers each search
 * so that only the newest one may touch the screen. Carregado blocks searches until the load
 * handler has filled the combos, and AplicandoPeriodo stops the period combo and the date pickers
 * from firing each other's handlers. Status codes become text and a row colour through TextoStatus
 * and PintarLinha, and NaTela moves updates from other threads onto the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BrinoNor.Conf;
using ClosedXML.Excel;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace BrinoNor.Nfe
{
    public partial class RelatoriosNfe : Form, ITelaResponsiva
    {
        /// <summary>
        /// Created in the load handler, not in the constructor. MontarQuery reads its Id, so no
        /// search may run before it exists, and Carregado enforces that.
        /// </summary>
        private ListaSugestoes SugClientes;
        /// <summary>
        /// Overlay added to the grid's own Controls, so its location is relative to the grid.
        /// </summary>
        private readonly Label LbCarregando;

        /// <summary>
        /// Incremented by every search, which keeps its own copy. If search 3 is still running when
        /// a filter change starts search 4, the result or error of search 3 is dropped.
        /// </summary>
        private int VersaoCarga;
        /// <summary>
        /// Stays false until the load handler ends, so the change events raised while it sets the
        /// initial combo indexes do not start queries.
        /// </summary>
        private bool Carregado;
        /// <summary>
        /// True while code itself changes the period combo or the date pickers, so their change
        /// handlers neither undo each other nor search twice.
        /// </summary>
        private bool AplicandoPeriodo;

        private bool Ocupado;
        private ToolStripMenuItem MnInutilizarMenu, MnInutilizarMais;

        private IContainer components;
        private GroupBox groupBox1;
        private Label label6;
        private ComboBox CbPeriodo;
        private Label label1;
        private DateTimePicker DataInicio;
        private Label label2;
        private DateTimePicker DataFinal;
        private Label label5;
        private TextBox TxtCliente;
        private Label label8;
        private TextBox TxtNumero;
        private Label label4;
        private ComboBox CbRota;
        private Label label7;
        private ComboBox CbRede;
        private Label label3;
        private ComboBox CbEmissorNfe;
        private CheckBox CbSimplesRemessa;
        private Label label9;
        private Panel PanelSituacao;
        private RadioButton RbTodas;
        private RadioButton RbAutorizada;
        private RadioButton RbPendentes;
        private RadioButton RbCancelada;
        private Button BtPesquisar;
        private ToolStripMenuItem EnviarNotaToolStripMenuItem;
        private ToolStripMenuItem IMPRIMIRDANFToolStripMenuItem;
        private ToolStripMenuItem EnviarWhatsAppClienteToolStripMenuItem1;
        private ToolStripMenuItem EnviarWhatsAppMimToolStripMenuItem1;
        private ToolStripMenuItem DanfWatsAppToolStripMenuItem;
        private ToolStripMenuItem EnviarEmailClienteToolStripMenuItem;
        private ToolStripMenuItem EnviarEmailMimToolStripMenuItem;
        private ToolStripMenuItem EnviarEmailToolStripMenuItem;
        private ToolStripMenuItem cANCELARNFEToolStripMenuItem;
        private ToolStripMenuItem AbrirXmlPastaToolStripMenuItem;
        private ToolStripMenuItem AbrirXmlToolStripMenuItem;
        private ToolStripMenuItem ConsultaErroToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip1;
        private DataGridView dataGridView1;
        private Label LbStatusSefaz;
        private FlowLayoutPanel FlowLegenda;
        private Label LbSelect;
        private TableLayoutPanel TabelaTotais;
        private Label label10;
        private TextBox TxtQtd;
        private Label label11;
        private TextBox TxtTotal;
        private Label label12;
        private TextBox TxtAutorizadas;
        private Label label13;
        private TextBox TxtPendentes;
        private Button BtWhatsApp;
        private Button BtMais;
        private ToolStripMenuItem MnWhatsCliente;
        private ToolStripMenuItem MnWhatsMim;
        private ContextMenuStrip MenuWhats;
        private ToolStripMenuItem MnEmailCliente;
        private ToolStripMenuItem MnEmailMim;
        private ToolStripMenuItem MnMostrarPasta;
        private ToolStripMenuItem MnAbrirXml;
        private ToolStripMenuItem MnConsultarErro;
        private ToolStripMenuItem ENVIARNOTASPRACONToolStripMenuItem;
        private ToolStripMenuItem MnExportar;
        private ToolStripMenuItem MnCancelar;
        private ContextMenuStrip MenuMais;
        private DataGridViewImageColumn StatusEnvio;
        private DataGridViewTextBoxColumn nNfe;
        private DataGridViewTextBoxColumn Data;
        private DataGridViewTextBoxColumn Cliente;
        private DataGridViewTextBoxColumn Emissor;
        private DataGridViewTextBoxColumn VlNota;
        private DataGridViewTextBoxColumn Status;
        private DataGridViewTextBoxColumn CodVenda;
        private DataGridViewTextBoxColumn Id;
        private DataGridViewTextBoxColumn ChaveNfe;
        private DataGridViewTextBoxColumn CpfEmissor;
        private DataGridViewTextBoxColumn IdUsuario;
        private DataGridViewTextBoxColumn GuidAtual;
        private DataGridViewTextBoxColumn Obs;

        public RelatoriosNfe()
        {
            InitializeComponent();
            Tela.EstilizarGrid(dataGridView1, false);
            Tela.EstilizarBotao(BtWhatsApp, null);
            Tela.EstilizarBotao(BtMais, null);
            Tela.EstilizarBotao(BtPesquisar, Tela.BotaoNeutro);

            CbPeriodo.Items.AddRange(Tela.Periodos);

            // Stays hidden until MostrarCarregando(true).
            LbCarregando = new Label
            {
                AutoSize = false, Size = new Size(260, 50), Text = "CARREGANDO...",
                TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Segoe UI", 12F, FontStyle.Bold),
                BackColor = Color.FromArgb(45, 45, 48), ForeColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle, Visible = false
            };
            dataGridView1.Controls.Add(LbCarregando);
            // Keeps the overlay and the Sefaz label centred when the grid changes size.
            dataGridView1.Resize += (s, e) => Centralizar();

            MontarLegenda();
            MontarMenusLote();
        }

        // Menus de lote: cada item recebe a própria cópia para não sumirem de um menu ao aparecer no outro.
        private void MontarMenusLote()
        {
            MenuWhats.Items.AddRange(MenuEnviarLote());

            DanfWatsAppToolStripMenuItem.DropDownItems.AddRange(MenuEnviarLote());

            // IndexOf + 1 places the merge item directly below the DANF print item. A separate
            // instance is created for each menu.
            contextMenuStrip1.Items.Insert(contextMenuStrip1.Items.IndexOf(IMPRIMIRDANFToolStripMenuItem) + 1,
                Item("JUNTAR DANFs EM UM PDF", Properties.Resources.impressora_30x30, (s, e) => JuntarDanfsEmPdf()));
            MenuMais.Items.Insert(0, Item("JUNTAR DANFs EM UM PDF", Properties.Resources.impressora_30x30, (s, e) => JuntarDanfsEmPdf()));

            MnExportar.Text = "EXPORTAR LISTA PARA EXCEL";
            // The Excel item keeps its designer handler. The new PDF item sits just below it and
            // calls Exportar(true).
            MenuMais.Items.Insert(MenuMais.Items.IndexOf(MnExportar) + 1,
                Item("EXPORTAR LISTA PARA PDF", Properties.Resources.Pdf, (s, e) => Exportar(true)));

            // Two distinct instances of the same action, one for the context menu (after cancel)
            // and one for the "more" menu (after its cancel item).
            MnInutilizarMenu = Item("INUTILIZAR NUMERAÇÃO", Properties.Resources.close, (s, e) => InutilizarSelecionadas());
            contextMenuStrip1.Items.Insert(contextMenuStrip1.Items.IndexOf(cANCELARNFEToolStripMenuItem) + 1, MnInutilizarMenu);
            MnInutilizarMais = Item("INUTILIZAR NUMERAÇÃO", Properties.Resources.close, (s, e) => InutilizarSelecionadas());
            MenuMais.Items.Insert(MenuMais.Items.IndexOf(MnCancelar) + 1, MnInutilizarMais);
        }

        private void Nfe_Load(object sender, EventArgs e)
        {
            // While the guard is set, CbPeriodo_SelectedIndexChanged returns early, so index 1 is
            // only displayed. Tela.AplicarPeriodo is not called, and both dates stay at today.
            AplicandoPeriodo = true;
            DataInicio.Value = DateTime.Today;
            DataFinal.Value = DateTime.Today;
            CbPeriodo.SelectedIndex = 1;
            AplicandoPeriodo = false;

            CbEmissorNfe.Items.Add("TODOS");
            CbEmissorNfe.Items.AddRange(Config.ListEmissorNfe.Select(x => x.Nome).ToArray());
            CbRota.Items.Add("TODOS");
            CbRota.Items.AddRange(Config.ListRotasClientes.Select(x => x.Nome).ToArray());
            CbRede.Items.Add("TODOS");
            CbRede.Items.AddRange(Redes.ListRedes.Select(x => x.Nome).ToArray());
            CbEmissorNfe.SelectedIndex = 0;
            CbRota.SelectedIndex = 0;
            CbRede.SelectedIndex = 0;

            try
            {
                // The icon associated with an XML file decorates the XML-related menu items. Any
                // failure is ignored, and those items keep their designer images.
                Icon icone = Icon.ExtractAssociatedIcon(Path.Combine(Global.DiretorioConfigInterno, "ConfigSistema.xml"));
                if (icone != null)
                {
                    AbrirXmlToolStripMenuItem.Image = icone.ToBitmap();
                    ConsultaErroToolStripMenuItem.Image = icone.ToBitmap();
                    MnAbrirXml.Image = icone.ToBitmap();
                }
            }
            catch { }

            // Fill não é gravado: o grid preenche o form e gravaria a largura do formulário como largura da coluna.
            ColunasDtgv.GetColuna(this, dataGridView1);
            dataGridView1.ColumnWidthChanged += (s, ev) =>
            {
                if (ev.Column.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill) return;
                ColunasDtgv.SetColuna(this, ev.Column);
            };

            // Picking a suggestion, or pressing Enter with no list open, runs a search.
            SugClientes = new ListaSugestoes(this, TxtCliente, BuscarClientes, 1, 240)
            {
                LarguraMinima = 520
            };
            SugClientes.Selecionou += Pesquisar;
            SugClientes.EnterSemLista += Pesquisar;

            // Marking Enter as an input key lets it reach the KeyDown handler below instead of
            // being handled as a dialog key. SuppressKeyPress keeps it from reaching the box as a
            // character.
            TxtNumero.PreviewKeyDown += (s, ev) => { if (ev.KeyCode == Keys.Enter) ev.IsInputKey = true; };
            TxtNumero.KeyDown += (s, ev) =>
            {
                if (ev.KeyCode != Keys.Enter) return;
                ev.Handled = ev.SuppressKeyPress = true;
                Pesquisar();
            };
            foreach (ComboBox cb in new[] { CbRota, CbRede, CbEmissorNfe })
                cb.SelectedIndexChanged += (s, ev) => Pesquisar();
            CbSimplesRemessa.CheckedChanged += (s, ev) => Pesquisar();
            foreach (RadioButton rb in new[] { RbTodas, RbAutorizada, RbPendentes, RbCancelada })
                rb.CheckedChanged += (s, ev) => { if (rb.Checked) Pesquisar(); };

            // Set last, after SugClientes and every handler exist, then one explicit first search.
            Carregado = true;
            Pesquisar();
        }

        private void Centralizar()
        {
            // The overlay lives inside the grid, so PosicaoCentro is used as is. LbStatusSefaz is
            // shifted by the grid's Location instead.
            LbCarregando.Location = PosicaoCentro(LbCarregando);
            Point g = dataGridView1.Location, p = PosicaoCentro(LbStatusSefaz);
            LbStatusSefaz.Location = new Point(g.X + p.X, g.Y + p.Y);
        }

        private void MostrarCarregando(bool mostrar, string texto = "CARREGANDO...")
        {
            // May run after an await, when the form can already be closed.
            if (IsDisposed) return;
            LbCarregando.Text = texto;
            if (mostrar)
            {
                Centralizar();
                LbCarregando.BringToFront();
            }
            LbCarregando.Visible = mostrar;
            // The AppStarting cursor shows work in progress while the form stays usable.
            Cursor = mostrar ? Cursors.AppStarting : Cursors.Default;
        }

        private void MostrarSefaz(string texto)
        {
            if (IsDisposed) return;
            // Null hides the Sefaz label.
            if (texto == null) { LbStatusSefaz.Visible = false; return; }
            LbStatusSefaz.Text = texto;
            Centralizar();
            LbStatusSefaz.Visible = true;
            LbStatusSefaz.BringToFront();
        }

        /// <summary>Pintura de uma consulta lenta não pode cair em cima do formulário fechado.</summary>
        private void NaTela(System.Action acao)
        {
            if (IsDisposed || Disposing) return;
            try
            {
                // BeginInvoke queues the action without blocking the background caller. Exceptions
                // from a handle torn down mid-call are swallowed.
                if (InvokeRequired) BeginInvoke(acao);
                else acao();
            }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        private void MontarLegenda()
        {
            FlowLegenda.Controls.Clear();
            FlowLegenda.Controls.Add(ItemLegenda("AUTORIZADA", CorAutorizada));
            FlowLegenda.Controls.Add(ItemLegenda("NÃO ENVIADA", CorNaoEnviada));
            FlowLegenda.Controls.Add(ItemLegenda("COM ERRO", CorErro));
            FlowLegenda.Controls.Add(ItemLegenda("CANCELADA / INUTILIZADA", CorCancelada));
            FlowLegenda.Controls.Add(new Label
            {
                AutoSize = true, Text = "Duplo clique: imprimir DANF  •  Botão direito: mais opções",
                ForeColor = Color.Gray, Font = new Font("Segoe UI", 8.5F), Margin = new Padding(10, 5, 0, 0)
            });
        }

        private static Label ItemLegenda(string texto, Color cor)
        {
            return new Label
            {
                AutoSize = true, Text = texto, BackColor = cor, ForeColor = Color.Black,
                Font = new Font("Segoe UI", 8.5F, FontStyle.Bold), Padding = new Padding(6, 3, 6, 3),
                Margin = new Padding(0, 1, 6, 0)
            };
        }

        /// <summary>
        /// 100, 101 and 102 map to fixed texts, and 0 always gives "Não enviada". Codes 103 to 105
        /// also give "Não enviada" only when aposEmissao is true. Otherwise 104 yields "104 - "
        /// plus the Sefaz description.
        /// </summary>
        private static string TextoStatus(int status, bool aposEmissao = false)
        {
            if (status == 100) return "Autorizada";
            if (status == 101) return "Cancelada";
            if (status == 102) return "Inutilizada";
            if (status == 0 || (aposEmissao && status >= 103 && status <= 105)) return "Não enviada";
            return $"{status} - {Global.ObterDescricaoStatusSefaz(status)}";
        }

        private static void PintarLinha(DataGridViewRow row, string status)
        {
            // Compares the texts TextoStatus produces, ignoring case. Any other text, including
            // every "code - description" form, gets CorErro.
            Color cor = status.Equals("Autorizada", StringComparison.OrdinalIgnoreCase) ? CorAutorizada
                      : status.Equals("Cancelada", StringComparison.OrdinalIgnoreCase)
                        || status.Equals("Inutilizada", StringComparison.OrdinalIgnoreCase) ? CorCancelada
                      : status.Equals("Não enviada", StringComparison.OrdinalIgnoreCase) ? CorNaoEnviada : CorErro;
            row.DefaultCellStyle.BackColor = cor;
            // Cancelled and unused rows get grey text on their colour, and all others get black.
            row.DefaultCellStyle.ForeColor = cor == CorCancelada ? Color.DimGray : Color.Black;
        }

        /// <summary>
        /// Safe to call from any thread through NaTela. A row already removed by a newer reload has
        /// no DataGridView and is skipped. The totals are refreshed after each change.
        /// </summary>
        private void DefinirStatus(DataGridViewRow row, string texto)
        {
            NaTela(() =>
            {
                if (row.DataGridView == null) return;
                row.Cells["Status"].Value = texto;
                PintarLinha(row, texto);
                AtualizarCards();
            });
        }

        private DataTable BuscarClientes(string texto)
        {
            // The typed text goes through Tela.Sql before being placed in the query. It matches an
            // exact code, or part of the apelido or the name, and returns at most 15 rows ordered
            // by apelido.
            string s = Tela.Sql(texto);
            return MySql.ReadMySql("select codigo,Apelido,Bairro from clientes" +
                                   $" where codigo = '{s}' or apelido like '%{s}%' or nome like '%{s}%' order by apelido limit 15", 0);
        }

        private void CbPeriodo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 and no selection leave the dates alone. The guard stops Datas_ValueChanged,
            // raised as AplicarPeriodo moves both pickers, from resetting the combo or searching
            // before both dates are set.
            if (AplicandoPeriodo || CbPeriodo.SelectedIndex <= 0) return;
            AplicandoPeriodo = true;
            Tela.AplicarPeriodo(CbPeriodo.SelectedIndex, DataInicio, DataFinal);
            AplicandoPeriodo = false;
            Pesquisar();
        }

        private void Datas_ValueChanged(object sender, EventArgs e)
        {
            if (AplicandoPeriodo) return;
            // A manual date edit switches the combo back to index 0. The guard avoids running a
            // second search from the combo handler.
            if (CbPeriodo.SelectedIndex != 0)
            {
                AplicandoPeriodo = true;
                CbPeriodo.SelectedIndex = 0;
                AplicandoPeriodo = false;
            }
            Pesquisar();
        }

        private void RelatoriosNfe_KeyDown(object sender, KeyEventArgs e)
        {
            // F5 repeats the search, and F2 jumps to the client box with its text selected.
            if (e.KeyCode == Keys.F5)
            {
                e.SuppressKeyPress = true;
                Pesquisar();
            }
            else if (e.KeyCode == Keys.F2)
            {
                e.SuppressKeyPress = true;
                TxtCliente.Focus();
                TxtCliente.SelectAll();
            }
        }

        private void BtPesquisar_Click(object sender, EventArgs e) => Pesquisar();

        /// <summary>
        /// A number made only of digits (NumberStyles.None allows no sign, spaces or separators)
        /// takes the first branch. For example, "1234" yields "nNfe = 1234" with status "!= -1".
        /// Route, network, situation, client and dates are then ignored, but the issuer and SR
        /// filters still apply.
        /// </summary>
        private string MontarQuery()
        {
            string cond;
            string situacao;
            string numeroNota = TxtNumero.Text.Trim();
            int idEmissor = 0;
            if (CbEmissorNfe.SelectedIndex > 0)
                idEmissor = Config.ListEmissorNfe.First(x => x.Nome.Equals(CbEmissorNfe.SelectedItem)).Id;

            if (long.TryParse(numeroNota, NumberStyles.None, CultureInfo.InvariantCulture, out long nNf))
            {
                cond = $"NfeRelatorios.nNfe = {nNf}";
                situacao = "!= -1";
            }
            else
            {
                cond = "NfeRelatorios.Id > 0";
                if (CbRota.SelectedIndex > 0)
                    cond += " and clientes.rota=" + Config.ListRotasClientes.First(x => x.Nome.Equals(CbRota.SelectedItem)).Id;
                if (CbRede.SelectedIndex > 0)
                    cond += " and clientes.IdRede=" + Redes.ListRedes.First(x => x.Nome.Equals(CbRede.SelectedItem)).Id;

                // "Todas" excludes only 101, so cancelled notes are hidden under "all" while
                // unused ones (102) appear. "Pendentes" excludes all three final codes.
                if (RbCancelada.Checked) situacao = "= 101";
                else if (RbAutorizada.Checked) situacao = "= 100";
                else if (RbPendentes.Checked) situacao = "not in (100, 101, 102)";
                else situacao = "!= 101";

                string cli = TxtCliente.Text.Trim();
                // A numeric Id from a chosen suggestion wins over the typed text. Otherwise the
                // text matches part of the apelido or the name.
                if (SugClientes.Id.Length > 0 && Global.E_numero(SugClientes.Id))
                    cond += " and clientes.codigo = " + SugClientes.Id;
                else if (cli.Length > 0)
                {
                    string s = Tela.Sql(cli);
                    cond += $" and (clientes.apelido like '%{s}%' or clientes.nome like '%{s}%')";
                }
                // The end bound is DataFinal plus one day, exclusive, so emissions at any time on
                // the final day are included.
                cond += $" and nfeRelatorios.dataEmissao >= '{DataInicio.Value:yyyy-MM-dd}'" +
                        $" and nfeRelatorios.dataEmissao < '{DataFinal.Value.Date.AddDays(1):yyyy-MM-dd}'";
            }

            if (idEmissor > 0) cond += " and(usuarios.Id = " + idEmissor + ")";
            cond += CbSimplesRemessa.Checked ? " and SR=true" : " and SR=false";

            // The subquery joins all sale codes of a note with GROUP_CONCAT, so a note linked to
            // several sales still gives one row. Newest emissions come first, and within a date
            // the highest note number comes first.
            return "select distinct clientes.Codigo AS 'CodCliente',nfeRelatorios.DataEmissao as 'DataEmissao',nfeRelatorios.Status as 'Status',Usuarios.Id as 'IdEmissor',Usuarios.Nome as 'Emissor'," +
                "clientes.Apelido as 'Apelido',NfeRelatorios.nNfe,caminhoXml,ChaveNfe,NfeRelatorios.VlNota, Cpf_Cnpj,coalesce(Tb1.CodVenda, '') 'CodVenda',descricao 'Obs' from nfeRelatorios " +
                "left join(SELECT GROUP_CONCAT(codVenda) 'CodVenda',IdNfe FROM NfeCodVendas GROUP BY NfeCodVendas.IdNfe) " +
                "Tb1 on nfeRelatorios.Id = Tb1.IdNfe join usuarios on nfeRelatorios.Emissor = usuarios.Cpf_Cnpj " +
                "left join obs on tb1.CodVenda = obs.codigo join clientes ON nfeRelatorios.IdCliente = clientes.codigo " +
                "where nfeRelatorios.Status " + situacao + " and " + cond +
                " order by nfeRelatorios.DataEmissao desc, NfeRelatorios.nNfe desc";
        }

        private async void Pesquisar()
        {
            if (!Carregado) return;
            int Versao = ++VersaoCarga;
            // Built before Task.Run because it reads controls, which must happen on the UI thread.
            string Query = MontarQuery();
            MostrarCarregando(true, "CARREGANDO...");

            List<LinhaNota> LinhasNota;
            try
            {
                LinhasNota = await Task.Run(() =>
                {
                    DataTable dt = MySql.ReadMySql(Query, 1);
                    // A table with no columns makes the task return null. The overlay is then
                    // hidden and the grid keeps its old rows.
                    if (dt.Columns.Count == 0) return null;
                    List<LinhaNota> lista = new List<LinhaNota>(dt.Rows.Count);
                    foreach (DataRow r in dt.Rows)
                    {
                        // CodVenda is padded to six digits, so "42" becomes "000042" and an empty
                        // value becomes "000000". A null Status becomes 0, which TextoStatus shows
                        // as "Não enviada". A non-date DataEmissao gives an empty Data.
                        lista.Add(new LinhaNota
                        {
                            CodVenda = (r["CodVenda"]?.ToString() ?? "").PadLeft(6, '0'),
                            NNfe = r["nNfe"]?.ToString() ?? "",
                            IdEmissor = r["IdEmissor"]?.ToString() ?? "",
                            Cliente = r["Apelido"]?.ToString() ?? "",
                            VlNota = Tela.Dec(r["VlNota"]),
                            ChaveNfe = r["ChaveNfe"]?.ToString() ?? "",
                            CpfEmissor = r["Cpf_Cnpj"]?.ToString() ?? "",
                            Emissor = r["Emissor"]?.ToString() ?? "",
                            Data = r["DataEmissao"] is DateTime dt2 ? dt2.ToShortDateString() : "",
                            Status = r["Status"] == DBNull.Value ? 0 : Convert.ToInt32(r["Status"]),
                            Obs = r["Obs"]?.ToString() ?? ""
                        });
                    }
                    return lista;
                });
            }
            catch (Exception ex)
            {
                // A resposta de uma consulta superada não pode sujar a tela de quem trocou o filtro.
                if (Versao != VersaoCarga || IsDisposed) return;
                MostrarCarregando(false);
                MessageBox.Show("Erro ao carregar as notas: " + ex.Message, "CalteNia avisa", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Execution is back on the UI thread here. A superseded search or a closed form stops
            // before touching the overlay or the grid.
            if (Versao != VersaoCarga || IsDisposed) return;
            MostrarCarregando(false);
            if (LinhasNota == null) return;
            PreencherGrid(LinhasNota);
        }
    }
}
