/*
 * Collects vehicle expense entries in a grid and then writes them to the database in one batch.
 * The load handler attaches suggestion lists to the vehicle, expense-type and location boxes, and
 * chains Enter from one field to the next so that confirming the location calls AddItens. AddItens
 * checks the chosen vehicle, amount and type, then appends a row that holds both the display texts
 * and the hidden codes. BtSalvar_Click turns every row into a single multi-row insert and clears
 * the grid only when that write reports success. The Atualizando flag stops CellValueChanged from
 * re-checking values that the code writes itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BrinoNor.Gastos.Veiculos
{
    public class InserirGastos : Form, ITelaResponsiva, ITelaComPendencias
    {
        /// <summary>
        /// These are created in InserirGastos_Load, so members that dereference them with ! depend
        /// on the form having loaded first.
        /// </summary>
        ListaSugestoes? SugVeiculo, SugTipo, SugLocal;
        /// <summary>
        /// Holds the cell value captured when editing starts, so that a rejected Valor edit can be
        /// put back.
        /// </summary>
        object? ValorAntes;
        private System.ComponentModel.IContainer? components = null;

        #region ITelaComPendencias
        /// <summary>
        /// Any row still in the grid counts as pending, because rows leave it only by saving, by
        /// LIMPAR or by Delete.
        /// </summary>
        public bool TemPendencias => dataGridView1.Rows.Count > 0;
        #endregion

        /// <summary>
        /// Starts true so that no grid change made before Load finishes is treated as a user edit.
        /// </summary>
        bool Atualizando = true;

        #region Designer
        private GroupBox groupBox1;
        private Label label7;
        private DateTimePicker DataVenda;
        private Label label1;
        private TextBox TxtVeiculo;
        private Label label4;
        private TextBox TxtValor;
        private Label label2;
        private TextBox TxtTipoGastos;
        private Label label3;
        private TextBox TxtLocalGastos;
        private CheckBox CbPago;
        private Button BtAdd;
        private Label LbErro;
        private DataGridViewTextBoxColumn Data;
        private DataGridViewTextBoxColumn Veiculo;
        private DataGridViewTextBoxColumn TipoGasto;
        private DataGridViewTextBoxColumn Local;
        private DataGridViewTextBoxColumn Valor;
        private DataGridViewCheckBoxColumn Pago;
        private DataGridViewTextBoxColumn CodVeiculo;
        private DataGridViewTextBoxColumn CodTipoGasto;
        private DataGridViewTextBoxColumn CodLocal;
        private DataGridView dataGridView1;
        private Label LbDica;
        private Label LbTotal;
        private Button BtLimpar;
        private Button BtSalvar;

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.DataVenda = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.TxtVeiculo = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.TxtValor = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.TxtTipoGastos = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.TxtLocalGastos = new System.Windows.Forms.TextBox();
            this.CbPago = new System.Windows.Forms.CheckBox();
            this.BtAdd = new System.Windows.Forms.Button();
            this.LbErro = new System.Windows.Forms.Label();
            this.Data = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Veiculo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TipoGasto = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Local = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Valor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Pago = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.CodVeiculo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CodTipoGasto = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CodLocal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.LbDica = new System.Windows.Forms.Label();
            this.LbTotal = new System.Windows.Forms.Label();
            this.BtLimpar = new System.Windows.Forms.Button();
            this.BtSalvar = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();

            // groupBox1
            this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.DataVenda);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.TxtVeiculo);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.TxtValor);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.TxtTipoGastos);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.TxtLocalGastos);
            this.groupBox1.Controls.Add(this.CbPago);
            this.groupBox1.Controls.Add(this.BtAdd);
            this.groupBox1.Controls.Add(this.LbErro);
            this.groupBox1.ForeColor = System.Drawing.Color.White;
            this.groupBox1.Location = new System.Drawing.Point(9, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(862, 150);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Novo gasto de veículo";
            // label7
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label7.ForeColor = System.Drawing.Color.Silver;
            this.label7.Location = new System.Drawing.Point(14, 17);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(46, 20);
            this.label7.TabIndex = 0;
            this.label7.Text = "DATA";
            // DataVenda
            this.DataVenda.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.DataVenda.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DataVenda.Location = new System.Drawing.Point(14, 40);
            this.DataVenda.Name = "DataVenda";
            this.DataVenda.Size = new System.Drawing.Size(140, 34);
            this.DataVenda.TabIndex = 0;
            this.DataVenda.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DataVenda_KeyDown);
            // label1
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label1.ForeColor = System.Drawing.Color.Silver;
            this.label1.Location = new System.Drawing.Point(166, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(103, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "VEÍCULO   [F5]";
            // TxtVeiculo
            this.TxtVeiculo.BackColor = System.Drawing.Color.White;
            this.TxtVeiculo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtVeiculo.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.TxtVeiculo.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtVeiculo.Location = new System.Drawing.Point(166, 40);
            this.TxtVeiculo.Name = "TxtVeiculo";
            this.TxtVeiculo.PlaceholderText = "DIGITE PARA BUSCAR";
            this.TxtVeiculo.Size = new System.Drawing.Size(300, 34);
            this.TxtVeiculo.TabIndex = 1;
            // label4
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label4.ForeColor = System.Drawing.Color.Silver;
            this.label4.Location = new System.Drawing.Point(478, 17);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(90, 20);
            this.label4.TabIndex = 2;
            this.label4.Text = "VALOR   [F6]";
            // TxtValor
            this.TxtValor.BackColor = System.Drawing.Color.White;
            this.TxtValor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtValor.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtValor.Location = new System.Drawing.Point(478, 40);
            this.TxtValor.Name = "TxtValor";
            this.TxtValor.Size = new System.Drawing.Size(130, 34);
            this.TxtValor.TabIndex = 2;
            this.TxtValor.Text = "0,00";
            this.TxtValor.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.TxtValor.Enter += new System.EventHandler(this.TxtValor_Enter);
            this.TxtValor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtQuant_KeyDown);
            this.TxtValor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtValor_KeyPress);
            this.TxtValor.Leave += new System.EventHandler(this.TxtValor_Leave);
            // label2
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label2.ForeColor = System.Drawing.Color.Silver;
            this.label2.Location = new System.Drawing.Point(14, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(150, 20);
            this.label2.TabIndex = 3;
            this.label2.Text = "TIPO DE GASTO   [F7]";
            // TxtTipoGastos
            this.TxtTipoGastos.BackColor = System.Drawing.Color.White;
            this.TxtTipoGastos.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtTipoGastos.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.TxtTipoGastos.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtTipoGastos.Location = new System.Drawing.Point(14, 98);
            this.TxtTipoGastos.Name = "TxtTipoGastos";
            this.TxtTipoGastos.PlaceholderText = "DIGITE PARA BUSCAR";
            this.TxtTipoGastos.Size = new System.Drawing.Size(300, 34);
            this.TxtTipoGastos.TabIndex = 3;
            // label3
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label3.ForeColor = System.Drawing.Color.Silver;
            this.label3.Location = new System.Drawing.Point(326, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 20);
            this.label3.TabIndex = 4;
            this.label3.Text = "LOCAL   [F8]";
            // TxtLocalGastos
            this.TxtLocalGastos.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.TxtLocalGastos.BackColor = System.Drawing.Color.White;
            this.TxtLocalGastos.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtLocalGastos.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.TxtLocalGastos.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtLocalGastos.Location = new System.Drawing.Point(326, 98);
            this.TxtLocalGastos.Name = "TxtLocalGastos";
            this.TxtLocalGastos.PlaceholderText = "OPCIONAL";
            this.TxtLocalGastos.Size = new System.Drawing.Size(236, 34);
            this.TxtLocalGastos.TabIndex = 4;
            // CbPago
            this.CbPago.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.CbPago.Appearance = System.Windows.Forms.Appearance.Button;
            this.CbPago.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.CbPago.FlatAppearance.BorderSize = 0;
            this.CbPago.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(22, 163, 74);
            this.CbPago.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CbPago.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.CbPago.ForeColor = System.Drawing.Color.White;
            this.CbPago.Location = new System.Drawing.Point(570, 97);
            this.CbPago.Name = "CbPago";
            this.CbPago.Size = new System.Drawing.Size(120, 36);
            this.CbPago.TabIndex = 5;
            this.CbPago.Text = "PAGO  [F9]";
            this.CbPago.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.CbPago.UseVisualStyleBackColor = false;
            // BtAdd
            this.BtAdd.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.BtAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtAdd.ForeColor = System.Drawing.Color.White;
            this.BtAdd.Image = global::BrinoNor.Properties.Resources.add_20x20;
            this.BtAdd.Location = new System.Drawing.Point(698, 96);
            this.BtAdd.Name = "BtAdd";
            this.BtAdd.Size = new System.Drawing.Size(150, 40);
            this.BtAdd.TabIndex = 6;
            this.BtAdd.Text = "ADICIONAR";
            this.BtAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.BtAdd.UseVisualStyleBackColor = false;
            this.BtAdd.Click += new System.EventHandler(this.BtAdd_Click);
            // LbErro
            this.LbErro.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.LbErro.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            this.LbErro.ForeColor = System.Drawing.Color.FromArgb(255, 110, 110);
            this.LbErro.Location = new System.Drawing.Point(620, 22);
            this.LbErro.Name = "LbErro";
            this.LbErro.Size = new System.Drawing.Size(228, 50);
            this.LbErro.TabIndex = 7;
            this.LbErro.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            // Colunas da grade
            this.Data.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Data.HeaderText = "Data"; this.Data.MinimumWidth = 6; this.Data.Name = "Data"; this.Data.ReadOnly = true; this.Data.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Veiculo.HeaderText = "Veículo"; this.Veiculo.MinimumWidth = 6; this.Veiculo.Name = "Veiculo"; this.Veiculo.ReadOnly = true; this.Veiculo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable; this.Veiculo.Width = 200;
            this.TipoGasto.HeaderText = "Tipo de gasto"; this.TipoGasto.MinimumWidth = 6; this.TipoGasto.Name = "TipoGasto"; this.TipoGasto.ReadOnly = true; this.TipoGasto.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable; this.TipoGasto.Width = 170;
            this.Local.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Local.HeaderText = "Local"; this.Local.MinimumWidth = 160; this.Local.Name = "Local"; this.Local.ReadOnly = true; this.Local.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Valor.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.Valor.DefaultCellStyle.Format = "N2";
            this.Valor.HeaderText = "Valor"; this.Valor.MinimumWidth = 6; this.Valor.Name = "Valor"; this.Valor.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable; this.Valor.Width = 110;
            this.Pago.HeaderText = "Pago"; this.Pago.MinimumWidth = 6; this.Pago.Name = "Pago"; this.Pago.Resizable = System.Windows.Forms.DataGridViewTriState.False; this.Pago.Width = 60;
            this.CodVeiculo.HeaderText = "CodVeiculo"; this.CodVeiculo.MinimumWidth = 6; this.CodVeiculo.Name = "CodVeiculo"; this.CodVeiculo.ReadOnly = true; this.CodVeiculo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable; this.CodVeiculo.Visible = false; this.CodVeiculo.Width = 60;
            this.CodTipoGasto.HeaderText = "CodTipoGasto"; this.CodTipoGasto.MinimumWidth = 6; this.CodTipoGasto.Name = "CodTipoGasto"; this.CodTipoGasto.ReadOnly = true; this.CodTipoGasto.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable; this.CodTipoGasto.Visible = false; this.CodTipoGasto.Width = 60;
            this.CodLocal.HeaderText = "CodLocal"; this.CodLocal.MinimumWidth = 6; this.CodLocal.Name = "CodLocal"; this.CodLocal.ReadOnly = true; this.CodLocal.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable; this.CodLocal.Visible = false; this.CodLocal.Width = 60;

            // dataGridView1
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.Data, this.Veiculo, this.TipoGasto, this.Local, this.Valor, this.Pago, this.CodVeiculo, this.CodTipoGasto, this.CodLocal });
            this.dataGridView1.Location = new System.Drawing.Point(9, 162);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidth = 45;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowCellErrors = false;
            this.dataGridView1.ShowCellToolTips = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.Size = new System.Drawing.Size(862, 412);
            this.dataGridView1.TabIndex = 1;
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView1_CellValueChanged);
            this.dataGridView1.CurrentCellDirtyStateChanged += new System.EventHandler(this.DataGridView1_CurrentCellDirtyStateChanged);
            this.dataGridView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DataGridView1_KeyDown);

            // LbDica
            this.LbDica.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.LbDica.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.LbDica.ForeColor = System.Drawing.Color.Gray;
            this.LbDica.Location = new System.Drawing.Point(9, 616);
            this.LbDica.Name = "LbDica";
            this.LbDica.Size = new System.Drawing.Size(542, 40);
            this.LbDica.TabIndex = 5;
            this.LbDica.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // LbTotal
            this.LbTotal.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.LbTotal.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.LbTotal.ForeColor = System.Drawing.Color.FromArgb(90, 230, 120);
            this.LbTotal.Location = new System.Drawing.Point(471, 580);
            this.LbTotal.Name = "LbTotal";
            this.LbTotal.Size = new System.Drawing.Size(400, 32);
            this.LbTotal.TabIndex = 4;
            this.LbTotal.Text = "TOTAL: 0,00";
            this.LbTotal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // BtLimpar
            this.BtLimpar.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.BtLimpar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtLimpar.ForeColor = System.Drawing.Color.White;
            this.BtLimpar.Image = global::BrinoNor.Properties.Resources.close;
            this.BtLimpar.Location = new System.Drawing.Point(471, 616);
            this.BtLimpar.Name = "BtLimpar";
            this.BtLimpar.Size = new System.Drawing.Size(177, 40);
            this.BtLimpar.TabIndex = 2;
            this.BtLimpar.Text = " LIMPAR";
            this.BtLimpar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.BtLimpar.UseVisualStyleBackColor = false;
            this.BtLimpar.Click += new System.EventHandler(this.BtLimpar_Click);
            // BtSalvar
            this.BtSalvar.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.BtSalvar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtSalvar.ForeColor = System.Drawing.Color.White;
            this.BtSalvar.Image = global::BrinoNor.Properties.Resources.salvar20x20;
            this.BtSalvar.Location = new System.Drawing.Point(682, 616);
            this.BtSalvar.Name = "BtSalvar";
            this.BtSalvar.Size = new System.Drawing.Size(189, 40);
            this.BtSalvar.TabIndex = 3;
            this.BtSalvar.Text = "SALVAR [Ctrl+S]";
            this.BtSalvar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.BtSalvar.UseVisualStyleBackColor = false;
            this.BtSalvar.Click += new System.EventHandler(this.BtSalvar_Click);

            // form
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(14, 14, 14);
            this.ClientSize = new System.Drawing.Size(880, 660);
            this.Controls.Add(this.BtSalvar);
            this.Controls.Add(this.BtLimpar);
            this.Controls.Add(this.LbTotal);
            this.Controls.Add(this.LbDica);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "InserirGastos";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.InserirGastos_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.InserirGastos_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        public InserirGastos()
        {
            InitializeComponent();
            Tela.EstilizarGrid(dataGridView1);
            Tela.EstilizarBotao(BtAdd, Tela.Azul);
            Tela.EstilizarBotao(BtSalvar, Tela.Verde);
            Tela.EstilizarBotao(BtLimpar);

            dataGridView1.CellBeginEdit += (s, e) => ValorAntes = dataGridView1[e.ColumnIndex, e.RowIndex].Value;
            LbDica.Text = "Enter passa para o próximo campo e, no local, adiciona  •  Delete remove a linha  •  F9 marca como pago";
        }

        private void InserirGastos_Load(object? sender, EventArgs e)
        {
            DataVenda.Value = DateTime.Today;

            // The typed text is matched against the exact code, or as a substring of the name or
            // plate. It is passed through Esc before going into the quoted literals, and results
            // are capped at 15 rows.
            SugVeiculo = new ListaSugestoes(this, TxtVeiculo, t => MySql.ReadMySql($"select codigo,nome,placa from veiculos where codigo = '{Esc(t)}' or nome like '%{Esc(t)}%' or placa like '%{Esc(t)}%' order by nome limit 15"), 1, 110) { LarguraMinima = 380 };
            SugTipo = new ListaSugestoes(this, TxtTipoGastos, t => MySql.ReadMySql($"select codigo,descricao from tipogastosveiculo where codigo = '{Esc(t)}' or descricao like '%{Esc(t)}%' order by descricao limit 15")) { LarguraMinima = 300 };
            SugLocal = new ListaSugestoes(this, TxtLocalGastos, t => MySql.ReadMySql($"select codigo,descricao from locaisgastosveiculos where codigo = '{Esc(t)}' or descricao like '%{Esc(t)}%' order by descricao limit 15")) { LarguraMinima = 300 };

            // The vehicle and type boxes move on only once their list has an Id. The optional
            // location box always ends in AddItens, which runs its own checks.
            SugVeiculo.Selecionou += () => Focar(TxtValor);
            SugVeiculo.EnterSemLista += () => { if (SugVeiculo.Id != "") Focar(TxtValor); else Erro("Escolha um veículo da lista."); };
            SugTipo.Selecionou += () => Focar(TxtLocalGastos);
            SugTipo.EnterSemLista += () => { if (SugTipo.Id != "") Focar(TxtLocalGastos); else Erro("Escolha um tipo de gasto da lista."); };
            SugLocal.Selecionou += AddItens;
            SugLocal.EnterSemLista += AddItens;

            // From here on, cell changes in the grid are treated as user edits.
            Atualizando = false;
            // Deferred with BeginInvoke so the focus is set after Load returns, once the form is
            // shown.
            BeginInvoke(new Action(() => Focar(TxtVeiculo)));
        }

        /// <summary>
        /// Doubles backslashes and single quotes for a quoted MySQL literal, so O'NEIL becomes
        /// O''NEIL. A null value becomes an empty string.
        /// </summary>
        static string Esc(string? t) => (t ?? "").Replace("\\", "\\\\").Replace("'", "''");

        /// <summary>
        /// Selecting all the text lets the next keystroke replace the old value.
        /// </summary>
        static void Focar(TextBox txt) { txt.Focus(); txt.SelectAll(); }

        void Erro(string texto) => LbErro.Text = texto;

        #region Adicionar
        private void BtAdd_Click(object? sender, EventArgs e) => AddItens();

        /// <summary>
        /// Checks run in order: vehicle, then a positive amount, then type. The first failure shows
        /// its message, focuses that field and adds no row.
        /// </summary>
        private void AddItens()
        {
            if (SugVeiculo!.Id == "") { Erro("Escolha um veículo da lista."); Focar(TxtVeiculo); return; }
            decimal valor = LerValor();
            if (valor <= 0) { Erro("Digite o valor do gasto."); Focar(TxtValor); return; }
            if (SugTipo!.Id == "") { Erro("Escolha um tipo de gasto da lista."); Focar(TxtTipoGastos); return; }

            // A location left unchosen is stored as code 0 with the text LOCAL INDEFINIDO, so
            // CodLocal is never empty.
            string codLocal = SugLocal!.Id == "" ? "0" : SugLocal.Id;
            string local = SugLocal.Id == "" ? "LOCAL INDEFINIDO" : TxtLocalGastos.Text;

            Erro("");
            // Suppresses CellValueChanged for each cell write below; the total is refreshed once
            // afterwards instead.
            Atualizando = true;
            int i = dataGridView1.Rows.Add();
            dataGridView1["CodVeiculo", i].Value = SugVeiculo.Id;
            dataGridView1["CodTipoGasto", i].Value = SugTipo.Id;
            dataGridView1["CodLocal", i].Value = codLocal;
            dataGridView1["Veiculo", i].Value = TxtVeiculo.Text;
            dataGridView1["Valor", i].Value = valor;
            dataGridView1["TipoGasto", i].Value = TxtTipoGastos.Text;
            dataGridView1["Local", i].Value = local;
            // Stored as dd/MM/yyyy text, which BtSalvar_Click parses back using exactly this
            // format.
            dataGridView1["Data", i].Value = DataVenda.Value.ToString("dd/MM/yyyy");
            dataGridView1["Pago", i].Value = CbPago.Checked;
            Atualizando = false;

            dataGridView1.FirstDisplayedScrollingRowIndex = i;
            AtualizarTotal();
            // Vehicle, date and paid state are kept, so several expenses for one vehicle can be
            // entered in a row. Only the amount, type and location reset.
            TxtValor.Text = "0,00";
            SugTipo.Limpar();
            SugLocal.Limpar();
            Focar(TxtValor);
        }
        #endregion

        #region Salvar
        private void BtSalvar_Click(object? sender, EventArgs e)
        {
            // Commits any open cell edit so that a value still being typed reaches the rows read
            // below.
            dataGridView1.EndEdit();
            if (dataGridView1.Rows.Count == 0) { Global.Aviso("Nada para salvar."); return; }

            List<string> valores = new();
            foreach (DataGridViewRow r in dataGridView1.Rows)
            {
                // A cell with no value falls back to code 0.
                string veiculo = r.Cells["CodVeiculo"].Value?.ToString() ?? "0";
                string tipo = r.Cells["CodTipoGasto"].Value?.ToString() ?? "0";
                string local = r.Cells["CodLocal"].Value?.ToString() ?? "0";
                // The invariant culture writes a dot as the separator, so 12,50 in the grid
                // becomes 12.50 in the SQL.
                string valor = Tela.Dec(r.Cells["Valor"].Value).ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Converts the dd/MM/yyyy grid text to yyyy-MM-dd for the date literal.
                string data = DateTime.ParseExact(r.Cells["Data"].Value?.ToString() ?? "", "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                // A null or non-bool cell counts as not paid.
                bool pago = r.Cells["Pago"].Value is bool b && b;
                // Each tuple follows the column order of the insert statement.
                valores.Add($"({veiculo},{tipo},{local},{valor},'{data}',{pago})");
            }

            // When WriteMySql returns false the method returns at once, leaving every row in
            // place.
            if (!MySql.WriteMySql("insert into GastosVeiculos(CodVeiculo,CodGasto,Codlocal,valor,Data,Pago)values" + string.Join(",", valores))) return;
            // The count is taken here because the rows are cleared next.
            int qtd = valores.Count;

            dataGridView1.Rows.Clear();
            AtualizarTotal();
            LbDica.Text = $"{qtd} gasto(s) salvo(s) às {DateTime.Now:HH:mm}.";
            Focar(TxtVeiculo);
        }
        #endregion

        private void BtLimpar_Click(object? sender, EventArgs e)
        {
            // With an empty grid there is nothing to confirm.
            if (dataGridView1.Rows.Count == 0) return;
            if (MessageBox.Show("Limpar a lista sem salvar?", "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            dataGridView1.Rows.Clear();
            AtualizarTotal();
        }

        private void DataVenda_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            // Stops the Enter from also reaching the picker as a keystroke.
            e.SuppressKeyPress = true;
            Focar(TxtVeiculo);
        }

        /// <summary>
        /// Runs when Enter is pressed in the amount box. Zero, negative or unparsable text is
        /// rejected; otherwise it is rewritten in N2 format, so 12,5 becomes 12,50, and focus moves
        /// to the type box.
        /// </summary>
        private void TxtQuant_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (LerValor() <= 0) { Erro("Digite o valor do gasto."); TxtValor.SelectAll(); return; }
            Erro("");
            TxtValor.Text = LerValor().ToString("N2");
            Focar(TxtTipoGastos);
        }

        /// <summary>
        /// Deferred so the selection is applied after the focus change completes, for example when
        /// the box is clicked.
        /// </summary>
        private void TxtValor_Enter(object? sender, EventArgs e) => BeginInvoke(new Action(TxtValor.SelectAll));

        /// <summary>
        /// Unparsable text is read as 0 and shown in N2 format.
        /// </summary>
        private void TxtValor_Leave(object? sender, EventArgs e) => TxtValor.Text = LerValor().ToString("N2");

        /// <summary>
        /// Lets through digits, Backspace and a single decimal separator; a typed dot becomes a
        /// comma.
        /// </summary>
        private void TxtValor_KeyPress(object? sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '.' || e.KeyChar == ',')
            {
                e.KeyChar = ',';
                // If the selection contains the existing comma, the keystroke replaces it, so a
                // new comma is allowed.
                if (TxtValor.SelectedText.Contains(',')) return;
                if (TxtValor.Text.Contains(',')) { e.Handled = true; return; }
            }
            else if (!char.IsDigit(e.KeyChar) && e.KeyChar != (char)Keys.Back)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// KeyPreview routes these shortcuts from any child control. Unmatched keys return before
        /// Handled is set, so they still reach the focused control.
        /// </summary>
        private void InserirGastos_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5) Focar(TxtVeiculo);
            else if (e.KeyCode == Keys.F6) Focar(TxtValor);
            else if (e.KeyCode == Keys.F7) Focar(TxtTipoGastos);
            else if (e.KeyCode == Keys.F8) Focar(TxtLocalGastos);
            else if (e.KeyCode == Keys.F9) CbPago.Checked = !CbPago.Checked;
            else if (e.KeyCode == Keys.S && e.Control) { e.SuppressKeyPress = true; BtSalvar.PerformClick(); }
            else return;
            e.Handled = true;
        }

        /// <summary>
        /// Commits checkbox clicks at once, so Pago changes and the total updates without leaving
        /// the cell.
        /// </summary>
        private void DataGridView1_CurrentCellDirtyStateChanged(object? sender, EventArgs e)
        {
            if (dataGridView1.CurrentCell is DataGridViewCheckBoxCell)
                dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void DataGridView1_CellValueChanged(object? sender, DataGridViewCellEventArgs e)
        {
            if (Atualizando || e.RowIndex < 0) return;
            // An edited Valor is kept only if it parses and is positive. Otherwise ValorAntes is
            // written back under Atualizando, so the correction does not trigger this check again.
            if (dataGridView1.Columns[e.ColumnIndex].Name == "Valor")
            {
                bool ok = Tela.TryDec(dataGridView1[e.ColumnIndex, e.RowIndex].Value, out decimal v) && v > 0;
                Atualizando = true;
                dataGridView1[e.ColumnIndex, e.RowIndex].Value = ok ? v : ValorAntes;
                Atualizando = false;
                if (!ok) Global.Aviso("Valor inválido. Use, por exemplo, 12,50.");
            }
            AtualizarTotal();
        }

        private void DataGridView1_KeyDown(object? sender, KeyEventArgs e)
        {
            // Ignored while a cell is in edit mode, so Delete still removes characters there.
            if (e.KeyCode != Keys.Delete || dataGridView1.CurrentRow == null || dataGridView1.IsCurrentCellInEditMode) return;
            e.Handled = true;
            if (MessageBox.Show("Remover este gasto da lista?", "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            dataGridView1.Rows.RemoveAt(dataGridView1.CurrentRow.Index);
            AtualizarTotal();
        }

        /// <summary>
        /// Unparsable text counts as 0, which every caller rejects as not positive.
        /// </summary>
        decimal LerValor() => Tela.TryDec(TxtValor.Text, out decimal v) ? v : 0;

        void AtualizarTotal()
        {
            decimal total = 0;
            // Sums every row through Tela.Dec, so the label always reflects the grid's current
            // contents.
            foreach (DataGridViewRow r in dataGridView1.Rows) total += Tela.Dec(r.Cells["Valor"].Value);
            LbTotal.Text = $"{dataGridView1.Rows.Count} ITEM(NS)   •   TOTAL: {Tela.Moeda(total)}";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }
    }
}
