/*
 * Batch entry screen for expenses: the top inputs add one row at a time to an in-memory grid, and
 * nothing reaches the database until Save writes every row in a single insert into Gastos. Enter
 * moves from date to value to description, and then adds the row. The add path and in-grid edits
 * apply the same rules: the value must be above 0 and the description must have at least 2
 * characters. The Atualizando flag marks grid writes made by code so CellValueChanged ignores
 * them. AtualizarTotal recomputes the count and sum after each change to the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BrinoNor.Properties;

namespace BrinoNor.Gastos
{
    /// <summary>
    /// Lançamento em lote de gastos.
    /// O usuário digita vários gastos seguidos (data, valor, descrição, pago) e grava tudo de uma vez.
    /// Ao abrir, o histórico de descrições dos 30 dias últimos alimenta o autocomplete.
    /// </summary>
    public class Gastos : Form, ITelaResponsiva, ITelaComPendencias
    {
        /// <summary>
        /// Cell value captured at CellBeginEdit; CellValueChanged writes it back when an edited
        /// Valor or Obs fails validation.
        /// </summary>
        private object ValorAntes;
        private IContainer components;
        private GroupBox groupBox1;
        private Label label7;
        private DateTimePicker DataVenda;
        private Label label4;
        private TextBox TxtValor;
        private Label label5;
        private TextBox TxtObs;
        private CheckBox CbPago;
        private Button BtAdd;
        private DataGridViewTextBoxColumn Data;
        private DataGridViewTextBoxColumn Obs;
        private DataGridViewTextBoxColumn Valor;
        private DataGridViewCheckBoxColumn Pago;
        private DataGridView dataGridView1;
        private Label LbDica;
        private Label LbTotal;
        private Button BtLimpar;
        private Button BtSalvar;

        /// <summary>True se há gastos na lista aguardando salvar.</summary>
        public bool TemPendencias => dataGridView1.Rows.Count > 0;

        /// <summary>
        /// Starts true so grid events raised during construction are ignored; Gastos_Load clears
        /// it, and each code-driven cell write sets it around the assignment.
        /// </summary>
        private bool Atualizando = true;

        public Gastos()
        {
            InitializeComponent();

            // Estilo do grid e dos botões
            Tela.EstilizarGrid(dataGridView1, false);
            Tela.EstilizarBotao(BtAdd, Tela.Azul);
            Tela.EstilizarBotao(BtSalvar, Tela.Verde);
            Tela.EstilizarBotao(BtLimpar);
            // Snapshot taken before the user types, so a rejected edit can be rolled back to
            // exactly this value.
            dataGridView1.CellBeginEdit += (s, e) => ValorAntes = dataGridView1[e.ColumnIndex, e.RowIndex].Value;
            // Mono parses an edited Valor by the type of the value it holds (decimal), so text like "x"
            // raises DataError instead of reaching CellValueChanged and the cell would stay in edit mode.
            dataGridView1.DataError += (s, e) => { dataGridView1.CancelEdit(); Global.Aviso("Valor inválido. Use, por exemplo, 12,50."); };
            LbDica.Text = "Enter na descrição adiciona  •  Delete remove a linha  •  F7 marca como pago  •  dá para corrigir valor e descrição na lista";
        }

        /// <summary>
        /// Resets the date to today, enables the grid handlers, loads the autocomplete list, and
        /// then puts the cursor in the value box.
        /// </summary>
        private void Gastos_Load(object sender, EventArgs e)
        {
            DataVenda.Value = DateTime.Today;
            Atualizando = false;
            CarregarHistoricoDescricoes();
            // Queued with BeginInvoke so the focus and selection run after Load returns, once the
            // form is on screen.
            BeginInvoke(new Action(() => { TxtValor.Focus(); TxtValor.SelectAll(); }));
        }

        /// <summary>Sugere as descrições dos gastos digitados nos últimos 30 dias.</summary>
        private void CarregarHistoricoDescricoes()
        {
            try
            {
                // Distinct, non-empty descriptions in alphabetical order, capped at 500 rows.
                DataTable t = MySql.ReadMySql(
                    "select distinct Obs from Gastos " +
                    "where Data >= date_sub(curdate(), interval 30 day) and Obs is not null and Obs <> '' " +
                    "order by Obs limit 500", 0);
                // On a read error the box keeps its default behaviour, with no custom source set.
                if (MySql.Error) return;
                AutoCompleteStringCollection sugestoes = new AutoCompleteStringCollection();
                foreach (DataRow r in t.Rows)
                {
                    // A null cell yields an empty string, and whitespace-only entries are dropped
                    // by the length check.
                    string s = r["Obs"]?.ToString()?.Trim() ?? "";
                    if (s.Length > 0) sugestoes.Add(s);
                }
                TxtObs.AutoCompleteCustomSource = sugestoes;
                TxtObs.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                TxtObs.AutoCompleteSource = AutoCompleteSource.CustomSource;
            }
            catch
            {
                // Autocomplete é cortesia: se falhar, segue sem ele.
            }
        }

        /// <summary>Adiciona o gasto digitado à lista e limpa a entrada para o próximo.</summary>
        private void BtAdd_Click(object sender, EventArgs e)
        {
            decimal valor = LerValor();
            // LerValor returns 0 for unreadable text, so invalid and non-positive values both stop
            // here, with focus back on the value box.
            if (valor <= 0)
            {
                TxtValor.Focus();
                TxtValor.SelectAll();
                return;
            }
            if (TxtObs.Text.Trim().Length < 2)
            {
                TxtObs.Focus();
                TxtObs.SelectAll();
                return;
            }
            // The four cell writes below would otherwise each fire CellValueChanged and its
            // validation.
            Atualizando = true;
            int i = dataGridView1.Rows.Add();
            dataGridView1["Obs", i].Value = TxtObs.Text.Trim();
            dataGridView1["Valor", i].Value = valor;
            // Stored as dd/MM/yyyy text; BtSalvar_Click parses exactly this format back, so the
            // two must change together.
            dataGridView1["Data", i].Value = DataVenda.Value.ToString("dd/MM/yyyy");
            dataGridView1["Pago", i].Value = CbPago.Checked;
            Atualizando = false;
            // Scrolls the grid so the row just added is visible.
            dataGridView1.FirstDisplayedScrollingRowIndex = i;
            AtualizarTotal();
            // Resets the inputs and refocuses the value box, so the next expense can be typed
            // right away; date and Pago keep their values.
            TxtValor.Text = "0,00";
            TxtObs.Text = "";
            TxtValor.Focus();
            TxtValor.SelectAll();
        }

        /// <summary>Grava todos os gastos da lista no banco, em uma única inserção.</summary>
        private void BtSalvar_Click(object sender, EventArgs e)
        {
            // Commits any cell still in edit mode, so its validated value is what gets read below.
            dataGridView1.EndEdit();
            if (dataGridView1.Rows.Count == 0) { Global.Aviso("Nada para salvar."); return; }

            List<string> linhas = new List<string>();
            foreach (DataGridViewRow l in dataGridView1.Rows)
            {
                string obs = Tela.Sql(l.Cells["Obs"].Value?.ToString()?.Trim());
                // Invariant culture gives a dot decimal separator for SQL, e.g. 12,50 becomes
                // 12.50.
                string valor = Tela.Dec(l.Cells["Valor"].Value).ToString(CultureInfo.InvariantCulture);
                string dataTela = l.Cells["Data"].Value?.ToString() ?? "";
                // Turns the dd/MM/yyyy text written by BtAdd_Click into yyyy-MM-dd for the
                // database.
                string dataBanco = DateTime.ParseExact(dataTela, "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                // Anything other than a boxed true counts as unpaid.
                bool pago = l.Cells["Pago"].Value is bool b && b;
                // One tuple per row, in the column order Valor, Obs, Data, Pago; the tuples are
                // joined with commas into one multi-row insert.
                linhas.Add($"({valor},'{obs}','{dataBanco}',{pago})");
            }
            // If the write fails, the method returns before clearing, so the rows stay in the list
            // and can be saved again.
            if (!MySql.WriteMySql("insert into Gastos(Valor,Obs,Data,Pago)values" + string.Join(",", linhas), 1))
                return;

            // Count taken from the rows written, for the confirmation shown in LbDica.
            int qtd = linhas.Count;
            dataGridView1.Rows.Clear();
            AtualizarTotal();
            LbDica.Text = $"{qtd} gasto(s) salvo(s) às {DateTime.Now:HH:mm}.";
            TxtValor.Focus();
            TxtValor.SelectAll();
        }

        /// <summary>Esvazia a lista (com confirmação).</summary>
        private void BtLimpar_Click(object sender, EventArgs e)
        {
            // An empty list needs no confirmation.
            if (dataGridView1.Rows.Count == 0) return;
            if (MessageBox.Show("Limpar a lista sem salvar?", "CalteNia avisa",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            dataGridView1.Rows.Clear();
            AtualizarTotal();
        }

        // ----- atalhos de digitação:  Enter vai passando os campos -----

        private void TxtValor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            // Suppressing the key stops the text box from handling Enter itself.
            e.SuppressKeyPress = true;
            // An unreadable or zero value keeps focus here instead of moving on to the
            // description.
            if (LerValor() <= 0) { TxtValor.SelectAll(); return; }
            TxtObs.Focus();
            TxtObs.SelectAll();
        }

        /// <summary>
        /// Deferred so the selection is applied after focus handling finishes.
        /// </summary>
        private void TxtValor_Enter(object sender, EventArgs e) => BeginInvoke(new Action(TxtValor.SelectAll));

        /// <summary>
        /// Reformats to N2 on leaving. Text that LerValor cannot read shows as 0 in N2 format.
        /// </summary>
        private void TxtValor_Leave(object sender, EventArgs e) => TxtValor.Text = LerValor().ToString("N2");

        /// <summary>
        /// Wired to TxtObs: Enter in the description runs the same validation and add as the
        /// button.
        /// </summary>
        private void TxtVeiculo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            BtAdd.PerformClick();
        }

        private void DataVenda_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            TxtValor.Focus();
            TxtValor.SelectAll();
        }

        /// <summary>Atalhos gerais da tela.</summary>
        private void Gastos_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so these shortcuts reach the form whichever control has focus.
            if (e.KeyCode == Keys.F5) { TxtValor.Focus(); TxtValor.SelectAll(); }
            else if (e.KeyCode == Keys.F6) { TxtObs.Focus(); TxtObs.SelectAll(); }
            else if (e.KeyCode == Keys.F7) CbPago.Checked = !CbPago.Checked;
            else if (e.KeyCode == Keys.S && e.Control) { e.SuppressKeyPress = true; BtSalvar.PerformClick(); }
            else return;
            // Reached only for one of the four shortcuts; other keys returned above without being
            // marked handled.
            e.Handled = true;
        }

        // ----- edição da lista -----

        /// <summary>
        /// Confirma na hora a edição da caixinha "Pago" do grid,
        /// para que o checkbox reaja num único clique.
        /// </summary>
        private void DataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Without this commit, a checkbox cell stays dirty until focus leaves it, and
            // CellValueChanged would fire late.
            if (dataGridView1.CurrentCell is DataGridViewCheckBoxCell)
                dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>Permite corrigir valor e descrição diretamente na lista (com validação).</summary>
        private void DataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Skips code-driven writes and header-row events.
            if (Atualizando || e.RowIndex < 0) return;
            string coluna = dataGridView1.Columns[e.ColumnIndex].Name;
            if (coluna == "Valor")
            {
                // Accepts only a readable value above 0. For example, an edit to 0 fails and the
                // cell goes back to ValorAntes.
                bool ok = Tela.TryDec(dataGridView1[e.ColumnIndex, e.RowIndex].Value, out decimal v) && v > 0;
                Atualizando = true;
                // Writes the parsed decimal back, or the old value, inside the flag so this write
                // does not re-run the handler.
                dataGridView1[e.ColumnIndex, e.RowIndex].Value = ok ? (object)v : ValorAntes;
                Atualizando = false;
                if (!ok) Global.Aviso("Valor inválido. Use, por exemplo, 12,50.");
            }
            else if (coluna == "Obs")
            {
                // A null or blank description counts as length 0 and is rolled back like a
                // one-letter one.
                if ((dataGridView1[e.ColumnIndex, e.RowIndex].Value?.ToString()?.Trim().Length ?? 0) < 2)
                {
                    Atualizando = true;
                    dataGridView1[e.ColumnIndex, e.RowIndex].Value = ValorAntes;
                    Atualizando = false;
                    Global.Aviso("A descrição deve ter pelo menos 2 letras.");
                }
            }
            AtualizarTotal();
        }

        /// <summary>Delete remove a linha selecionada.</summary>
        private void DataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            // Ignored while a cell is being edited, so Delete still removes text inside the cell.
            if (e.KeyCode != Keys.Delete || dataGridView1.CurrentRow == null || dataGridView1.IsCurrentCellInEditMode) return;
            e.Handled = true;
            if (MessageBox.Show("Remover este gasto da lista?", "CalteNia avisa",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // Removes only the current row, even if the selection covers more.
            dataGridView1.Rows.RemoveAt(dataGridView1.CurrentRow.Index);
            AtualizarTotal();
        }

        // ----- apoio -----

        /// <summary>Lê o valor digitado (zero se inválido).</summary>
        private decimal LerValor()
        {
            // Zero is the failure value; callers test with <= 0, so an unreadable value and 0 are
            // treated the same.
            return Tela.TryDec(TxtValor.Text, out decimal v) ? v : 0;
        }

        /// <summary>Soma a lista e mostra o total na tela.</summary>
        private void AtualizarTotal()
        {
            // Sums every row on each call, so it stays correct after adds, edits, removals and
            // clears.
            decimal total = 0;
            foreach (DataGridViewRow l in dataGridView1.Rows)
                total += Tela.Dec(l.Cells["Valor"].Value);
            // Shows both the row count and the formatted sum, e.g. 3 ITEM(NS) followed by the
            // total.
            LbTotal.Text = dataGridView1.Rows.Count + " ITEM(NS)" + "   •   " + "TOTAL: " + Tela.Moeda(total);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on explicit disposal, then lets the base Form
            // release the rest.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The column Names Data, Obs, Valor and Pago are the keys the other
        /// methods use to read cells, and KeyPreview lets Gastos_KeyDown see keys first.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle Estilo_1 = new DataGridViewCellStyle();
            DataGridViewCellStyle Estilo_2 = new DataGridViewCellStyle();
            this.groupBox1 = new GroupBox();
            this.label7 = new Label();
            this.DataVenda = new DateTimePicker();
            this.label4 = new Label();
            this.TxtValor = new TextBox();
            this.label5 = new Label();
            this.TxtObs = new TextBox();
            this.CbPago = new CheckBox();
            this.BtAdd = new Button();
            this.Data = new DataGridViewTextBoxColumn();
            this.Obs = new DataGridViewTextBoxColumn();
            this.Valor = new DataGridViewTextBoxColumn();
            this.Pago = new DataGridViewCheckBoxColumn();
            this.dataGridView1 = new DataGridView();
            this.LbDica = new Label();
            this.LbTotal = new Label();
            this.BtLimpar = new Button();
            this.BtSalvar = new Button();
            groupBox1.SuspendLayout();
            ((ISupportInitialize)this.dataGridView1).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.DataVenda);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.TxtValor);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.TxtObs);
            this.groupBox1.Controls.Add(this.CbPago);
            this.groupBox1.Controls.Add(this.BtAdd);
            this.groupBox1.ForeColor = Color.White;
            this.groupBox1.Location = new Point(9, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(862, 92);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Novo gasto";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new Font("Segoe UI", 9F);
            this.label7.ForeColor = Color.Silver;
            this.label7.Location = new Point(14, 17);
            this.label7.Name = "label7";
            this.label7.Size = new Size(46, 20);
            this.label7.TabIndex = 0;
            this.label7.Text = "DATA";
            // 
            // DataVenda
            // 
            this.DataVenda.Font = new Font("Segoe UI", 12F);
            this.DataVenda.Format = DateTimePickerFormat.Short;
            this.DataVenda.Location = new Point(14, 40);
            this.DataVenda.Name = "DataVenda";
            this.DataVenda.Size = new Size(140, 34);
            this.DataVenda.TabIndex = 0;
            this.DataVenda.KeyDown += DataVenda_KeyDown;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Segoe UI", 9F);
            this.label4.ForeColor = Color.Silver;
            this.label4.Location = new Point(166, 17);
            this.label4.Name = "label4";
            this.label4.Size = new Size(90, 20);
            this.label4.TabIndex = 1;
            this.label4.Text = "VALOR   [F5]";
            // 
            // TxtValor
            // 
            this.TxtValor.BackColor = Color.White;
            this.TxtValor.BorderStyle = BorderStyle.FixedSingle;
            this.TxtValor.Font = new Font("Segoe UI", 12F);
            this.TxtValor.Location = new Point(166, 40);
            this.TxtValor.Name = "TxtValor";
            this.TxtValor.Size = new Size(120, 34);
            this.TxtValor.TabIndex = 1;
            this.TxtValor.Text = "0,00";
            this.TxtValor.TextAlign = HorizontalAlignment.Center;
            this.TxtValor.Enter += TxtValor_Enter;
            this.TxtValor.KeyDown += TxtValor_KeyDown;
            this.TxtValor.Leave += TxtValor_Leave;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font("Segoe UI", 9F);
            this.label5.ForeColor = Color.Silver;
            this.label5.Location = new Point(298, 17);
            this.label5.Name = "label5";
            this.label5.Size = new Size(125, 20);
            this.label5.TabIndex = 2;
            this.label5.Text = "DESCRIÇÃO   [F6]";
            // 
            // TxtObs
            // 
            this.TxtObs.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.TxtObs.BackColor = Color.White;
            this.TxtObs.BorderStyle = BorderStyle.FixedSingle;
            this.TxtObs.CharacterCasing = CharacterCasing.Upper;
            this.TxtObs.Font = new Font("Segoe UI", 12F);
            this.TxtObs.Location = new Point(298, 40);
            this.TxtObs.MaxLength = 120;
            this.TxtObs.Name = "TxtObs";
            this.TxtObs.Size = new Size(264, 34);
            this.TxtObs.TabIndex = 2;
            this.TxtObs.KeyDown += TxtVeiculo_KeyDown;
            // 
            // CbPago
            // 
            this.CbPago.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.CbPago.Appearance = Appearance.Button;
            this.CbPago.BackColor = Color.FromArgb(45, 45, 48);
            this.CbPago.FlatAppearance.BorderSize = 0;
            this.CbPago.FlatAppearance.CheckedBackColor = Color.FromArgb(22, 163, 74);
            this.CbPago.FlatStyle = FlatStyle.Flat;
            this.CbPago.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            this.CbPago.ForeColor = Color.White;
            this.CbPago.Location = new Point(570, 39);
            this.CbPago.Name = "CbPago";
            this.CbPago.Size = new Size(120, 36);
            this.CbPago.TabIndex = 3;
            this.CbPago.Text = "PAGO  [F7]";
            this.CbPago.TextAlign = ContentAlignment.MiddleCenter;
            this.CbPago.UseVisualStyleBackColor = false;
            // 
            // BtAdd
            // 
            this.BtAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.BtAdd.FlatStyle = FlatStyle.Flat;
            this.BtAdd.ForeColor = Color.White;
            this.BtAdd.Image = global::BrinoNor.Properties.Resources.add_20x20;
            this.BtAdd.Location = new Point(698, 38);
            this.BtAdd.Name = "BtAdd";
            this.BtAdd.Size = new Size(150, 40);
            this.BtAdd.TabIndex = 4;
            this.BtAdd.Text = "ADICIONAR";
            this.BtAdd.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.BtAdd.UseVisualStyleBackColor = false;
            this.BtAdd.Click += BtAdd_Click;
            // 
            // Data
            // 
            Estilo_1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.Data.DefaultCellStyle = Estilo_1;
            this.Data.HeaderText = "Data";
            this.Data.MinimumWidth = 6;
            this.Data.Name = "Data";
            this.Data.ReadOnly = true;
            this.Data.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.Data.Width = 110;
            // 
            // Obs
            // 
            this.Obs.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Obs.HeaderText = "Descrição";
            this.Obs.MaxInputLength = 120;
            this.Obs.MinimumWidth = 160;
            this.Obs.Name = "Obs";
            this.Obs.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Valor
            // 
            Estilo_2.Alignment = DataGridViewContentAlignment.MiddleRight;
            Estilo_2.Format = "N2";
            this.Valor.DefaultCellStyle = Estilo_2;
            this.Valor.HeaderText = "Valor";
            this.Valor.MinimumWidth = 6;
            this.Valor.Name = "Valor";
            this.Valor.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.Valor.Width = 120;
            // 
            // Pago
            // 
            this.Pago.HeaderText = "Pago";
            this.Pago.MinimumWidth = 6;
            this.Pago.Name = "Pago";
            this.Pago.Resizable = DataGridViewTriState.False;
            this.Pago.Width = 70;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.Data, this.Obs, this.Valor, this.Pago });
            this.dataGridView1.Location = new Point(9, 104);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidth = 45;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowCellErrors = false;
            this.dataGridView1.ShowCellToolTips = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.Size = new Size(862, 480);
            this.dataGridView1.TabIndex = 1;
            this.dataGridView1.CellValueChanged += DataGridView1_CellValueChanged;
            this.dataGridView1.CurrentCellDirtyStateChanged += DataGridView1_CurrentCellDirtyStateChanged;
            this.dataGridView1.KeyDown += DataGridView1_KeyDown;
            // 
            // LbDica
            // 
            this.LbDica.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.LbDica.Font = new Font("Segoe UI", 9F);
            this.LbDica.ForeColor = Color.Gray;
            this.LbDica.Location = new Point(9, 629);
            this.LbDica.Name = "LbDica";
            this.LbDica.Size = new Size(483, 40);
            this.LbDica.TabIndex = 5;
            this.LbDica.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // LbTotal
            // 
            this.LbTotal.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.LbTotal.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            this.LbTotal.ForeColor = Color.FromArgb(90, 230, 120);
            this.LbTotal.Location = new Point(498, 587);
            this.LbTotal.Name = "LbTotal";
            this.LbTotal.Size = new Size(373, 32);
            this.LbTotal.TabIndex = 4;
            this.LbTotal.Text = "TOTAL: 0,00";
            this.LbTotal.TextAlign = ContentAlignment.MiddleRight;
            // 
            // BtLimpar
            // 
            this.BtLimpar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.BtLimpar.FlatStyle = FlatStyle.Flat;
            this.BtLimpar.ForeColor = Color.White;
            this.BtLimpar.Image = global::BrinoNor.Properties.Resources.Close_32;
            this.BtLimpar.Location = new Point(498, 622);
            this.BtLimpar.Name = "BtLimpar";
            this.BtLimpar.Size = new Size(171, 47);
            this.BtLimpar.TabIndex = 2;
            this.BtLimpar.Text = " LIMPAR";
            this.BtLimpar.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.BtLimpar.UseVisualStyleBackColor = false;
            this.BtLimpar.Click += BtLimpar_Click;
            // 
            // BtSalvar
            // 
            this.BtSalvar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.BtSalvar.FlatStyle = FlatStyle.Flat;
            this.BtSalvar.ForeColor = Color.White;
            this.BtSalvar.Image = global::BrinoNor.Properties.Resources.Salvar_32;
            this.BtSalvar.Location = new Point(687, 622);
            this.BtSalvar.Name = "BtSalvar";
            this.BtSalvar.Size = new Size(184, 47);
            this.BtSalvar.TabIndex = 3;
            this.BtSalvar.Text = "SALVAR [Ctrl+S]";
            this.BtSalvar.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.BtSalvar.UseVisualStyleBackColor = false;
            this.BtSalvar.Click += BtSalvar_Click;
            // 
            // Gastos
            // 
            this.AutoScaleDimensions = new SizeF(9F, 23F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(14, 14, 14);
            this.ClientSize = new Size(880, 673);
            this.Controls.Add(this.BtSalvar);
            this.Controls.Add(this.BtLimpar);
            this.Controls.Add(this.LbTotal);
            this.Controls.Add(this.LbDica);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.groupBox1);
            this.Font = new Font("Segoe UI", 10F);
            this.ForeColor = Color.White;
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "Gastos";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += Gastos_Load;
            this.KeyDown += Gastos_KeyDown;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((ISupportInitialize)this.dataGridView1).EndInit();
            this.ResumeLayout(false);
        }
    }
}
