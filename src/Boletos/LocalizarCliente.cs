/*
 * Shows a borderless dialog for finding a client by typing a code or part of a nickname, with up
 * to seven matches listed under the text box. Each keystroke runs a query and refills the grid.
 * Enter or a click on a row copies the row's code into the box's PlaceholderText and its nickname
 * into Text. It then triggers Continue, which turns that code into CodCliente and closes the form.
 * Callers read CodCliente and ApelidoCliente after the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BrinoNor.Boletos
{
    public class LocalizarCliente : Form
    {
        /// <summary>
        /// After closing this is the chosen code on Continue or -1 on Return; the new-client button
        /// leaves it as it was, 0 unless set earlier.
        /// </summary>
        public int CodCliente;
        /// <summary>
        /// Set while the code itself writes TxtCliente.Text, so TextChanged does not run a new
        /// search or clear the stored code.
        /// </summary>
        private bool BloquearText;
        private IContainer components;
        private Panel panel1;
        private Label LbCliente;
        private TextBox TxtCliente;
        private DataGridView DgvClientes;
        private DataGridViewTextBoxColumn Codigo;
        private DataGridViewTextBoxColumn Apelido;
        private DataGridViewTextBoxColumn Bairro;
        private Button BtContinar;
        private Button BtSair;
        private Button BtInfoNovoCliente;
        public string ApelidoCliente = "";

        public LocalizarCliente(bool MostrarBtInforBoleto = true)
        {
            InitializeComponent();
            Tela.EstilizarDialogo(this, BtContinar, BtSair, null, false, true);

            BtInfoNovoCliente.Visible = MostrarBtInforBoleto;
            if (!MostrarBtInforBoleto)
            {
                // With the new-client option hidden, Continue shrinks to nothing and Return is
                // centred: with a panel 467 wide and a button 187 wide, X = 233 - 93 = 140.
                BtContinar.Size = new Size(0, 0);
                BtSair.Location = new Point(panel1.Width / 2 - BtSair.Width / 2, BtSair.Location.Y);
            }
        }

        private void BtInfoNovoCliente_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void BtContinar_Click(object sender, EventArgs e)
        {
            // PlaceholderText holds the selected client code, so Continue does nothing until a row
            // has been chosen.
            if (!Global.E_numero(TxtCliente.PlaceholderText)) return;
            CodCliente = Convert.ToInt32(TxtCliente.PlaceholderText);
            Close();
        }

        private void BtSair_Click(object sender, EventArgs e)
        {
            CodCliente = -1;
            Close();
        }

        private void TxtCliente_TextChanged(object sender, EventArgs e)
        {
            if (BloquearText)
                return;
            
            DgvClientes.Rows.Clear();
            // Any typed change discards the previously chosen code, so Continue needs a fresh
            // choice.
            TxtCliente.PlaceholderText = "";

            if (TxtCliente.Text.Length < 1)
            {
                DgvClientes.Visible = false;
                return;
            }

            DgvClientes.BringToFront();
            // Trailing spaces are dropped, and backslashes and single quotes are doubled before
            // the text goes into the quoted literals below.
            var filtro = TxtCliente.Text.TrimEnd().Replace("\\", "\\\\").Replace("'", "''");
            var SQL = "select codigo,Apelido,Bairro from clientes" +
                      $" where codigo = '{filtro}' or apelido like '%{filtro}%' limit 0,7";

            var resultado = MySql.ReadMySql(SQL, 1);
            for (var i = 0; i < resultado.Rows.Count; i++)
            {
                DgvClientes.Rows.Add();
                DgvClientes[0, i].Value = resultado.Rows[i][0].ToString();
                DgvClientes[1, i].Value = resultado.Rows[i][1].ToString();
                DgvClientes[2, i].Value = resultado.Rows[i][2].ToString();
            }

            // The grid has no scroll bars and is sized to exactly its rows, so seven rows of
            // height 22 make it 154 tall and zero rows make it 0.
            DgvClientes.Size = new Size(DgvClientes.Width, DgvClientes.RowTemplate.Height * DgvClientes.Rows.Count);
            DgvClientes.Visible = true;
            if (DgvClientes.Rows.Count > 0)
                DgvClientes.Rows[0].Selected = true;
        }

        private void TxtCliente_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && DgvClientes.SelectedRows.Count > 0)
            {
                e.SuppressKeyPress = true;
                BloquearText = true;
                
                // Hidden column 0 holds the code and column 1 the nickname; BloquearText keeps the
                // next assignment from restarting the search.
                TxtCliente.PlaceholderText = DgvClientes.SelectedRows[0].Cells[0].Value.ToString();
                TxtCliente.Text = DgvClientes.SelectedRows[0].Cells[1].Value.ToString();
                ApelidoCliente = TxtCliente.Text;

                BloquearText = false;
                DgvClientes.Visible = false;
                BtContinar.PerformClick();
            }
            else if (e.KeyCode == Keys.Down && DgvClientes.SelectedRows.Count > 0)
            {
                // Down moves the highlight one row and wraps from the last row back to the first.
                var i = DgvClientes.SelectedRows[0].Index;
                DgvClientes.ClearSelection();
                if (i < DgvClientes.Rows.Count - 1)
                    DgvClientes.Rows[i + 1].Selected = true;
                else
                    DgvClientes.Rows[0].Selected = true;
            }
            else if (e.KeyCode == Keys.Up && DgvClientes.SelectedRows.Count > 0)
            {
                var i = DgvClientes.SelectedRows[0].Index;
                DgvClientes.ClearSelection();
                if (i == 0)
                    DgvClientes.Rows[DgvClientes.Rows.Count - 1].Selected = true;
                else
                    DgvClientes.Rows[i - 1].Selected = true;
                // Up wraps from the first row to the last, and the caret is then put back at the
                // end of the text.
                TxtCliente.Select(TxtCliente.TextLength, 1);
            }
        }

        private void DataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DgvClientes.ClearSelection();
            DgvClientes.Rows[e.RowIndex].Selected = true;
            BloquearText = true;
            
            TxtCliente.PlaceholderText = DgvClientes.SelectedRows[0].Cells[0].Value.ToString();
            TxtCliente.Text = DgvClientes.SelectedRows[0].Cells[1].Value.ToString();
            ApelidoCliente = TxtCliente.Text;

            BloquearText = false;
            DgvClientes.Visible = false;
            TxtCliente.Focus();
            
            BtContinar.PerformClick();
        }

        private void TxtCliente_Leave(object sender, EventArgs e)
        {
            // The 200 ms delay on a pool thread keeps the grid visible long enough for a click on
            // one of its rows to be handled. The UI changes are then marshalled back with Invoke,
            // and only while a LocalizarCliente form is still open.
            Task.Run(() =>
            {
                Thread.Sleep(200);
                
                var Open = Application.OpenForms.OfType<LocalizarCliente>().Any();
                
                if(!Open) return;
                
                DgvClientes.Invoke(new MethodInvoker(delegate
                {
                    DgvClientes.Visible = false;
                }));
                TxtCliente.Invoke(new MethodInvoker(delegate
                {
                    TxtCliente.SelectAll();
                }));
            });

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The red form is 8 pixels larger than the dark panel inset at (4,4), leaving a 4-pixel
        /// red border on each side.
        /// </summary>
        private void InitializeComponent()
        {
            var estiloLinhas = new DataGridViewCellStyle();
            var estiloBairro = new DataGridViewCellStyle();
            panel1 = new Panel();
            BtInfoNovoCliente = new Button();
            BtContinar = new Button();
            BtSair = new Button();
            DgvClientes = new DataGridView();
            Codigo = new DataGridViewTextBoxColumn();
            Apelido = new DataGridViewTextBoxColumn();
            Bairro = new DataGridViewTextBoxColumn();
            LbCliente = new Label();
            TxtCliente = new TextBox();
            panel1.SuspendLayout();
            ((ISupportInitialize)DgvClientes).BeginInit();
            SuspendLayout();

            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(BtInfoNovoCliente);
            panel1.Controls.Add(BtContinar);
            panel1.Controls.Add(BtSair);
            panel1.Controls.Add(DgvClientes);
            panel1.Controls.Add(LbCliente);
            panel1.Controls.Add(TxtCliente);
            panel1.ForeColor = Color.White;
            panel1.Location = new Point(4, 4);
            panel1.Name = "panel1";
            panel1.Size = new Size(467, 227);
            panel1.TabIndex = 0;

            BtInfoNovoCliente.FlatStyle = FlatStyle.Flat;
            BtInfoNovoCliente.Location = new Point(8, 71);
            BtInfoNovoCliente.Name = "BtInfoNovoCliente";
            BtInfoNovoCliente.Size = new Size(447, 36);
            BtInfoNovoCliente.TabIndex = 34;
            BtInfoNovoCliente.Text = "INFORMA CLIENTE QUE NAO ESTA NA LISTA";
            BtInfoNovoCliente.UseVisualStyleBackColor = true;
            BtInfoNovoCliente.Click += BtInfoNovoCliente_Click;

            BtContinar.BackColor = Color.Transparent;
            BtContinar.FlatStyle = FlatStyle.Flat;
            BtContinar.Font = new Font("Segoe UI", 12f);
            BtContinar.ForeColor = SystemColors.ButtonFace;
            BtContinar.Image = Properties.Resources.editar_25x25;
            BtContinar.Location = new Point(251, 156);
            BtContinar.Name = "BtContinar";
            BtContinar.Size = new Size(204, 52);
            BtContinar.TabIndex = 33;
            BtContinar.Text = "  CONTINUAR";
            BtContinar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtContinar.UseVisualStyleBackColor = false;
            BtContinar.Click += BtContinar_Click;

            BtSair.BackColor = Color.Transparent;
            BtSair.FlatStyle = FlatStyle.Flat;
            BtSair.Font = new Font("Segoe UI", 12f);
            BtSair.ForeColor = SystemColors.ButtonFace;
            BtSair.Image = Properties.Resources.Close_32;
            BtSair.Location = new Point(8, 156);
            BtSair.Name = "BtSair";
            BtSair.Size = new Size(187, 52);
            BtSair.TabIndex = 32;
            BtSair.Text = "  RETORNAR";
            BtSair.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtSair.UseVisualStyleBackColor = false;
            BtSair.Click += BtSair_Click;

            DgvClientes.AllowUserToAddRows = false;
            DgvClientes.AllowUserToDeleteRows = false;
            DgvClientes.AllowUserToResizeColumns = false;
            DgvClientes.AllowUserToResizeRows = false;
            DgvClientes.BackgroundColor = Color.White;
            DgvClientes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvClientes.ColumnHeadersVisible = false;
            DgvClientes.Columns.AddRange(new DataGridViewColumn[] { Codigo, Apelido, Bairro });
            DgvClientes.GridColor = Color.White;
            DgvClientes.Location = new Point(8, 50);
            DgvClientes.MultiSelect = false;
            DgvClientes.Name = "DgvClientes";
            DgvClientes.ReadOnly = true;
            DgvClientes.RowHeadersVisible = false;
            DgvClientes.RowHeadersWidth = 51;
            estiloLinhas.BackColor = Color.White;
            estiloLinhas.Font = new Font("Microsoft Sans Serif", 10f);
            estiloLinhas.ForeColor = Color.Black;
            DgvClientes.RowsDefaultCellStyle = estiloLinhas;
            DgvClientes.ScrollBars = ScrollBars.None;
            DgvClientes.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DgvClientes.ShowCellErrors = false;
            DgvClientes.ShowCellToolTips = false;
            DgvClientes.ShowEditingIcon = false;
            DgvClientes.ShowRowErrors = false;
            DgvClientes.Size = new Size(447, 0);
            DgvClientes.TabIndex = 8;
            DgvClientes.CellClick += DataGridView1_CellClick;

            Codigo.HeaderText = "Codigo";
            Codigo.MaxInputLength = 32;
            Codigo.MinimumWidth = 6;
            Codigo.Name = "Codigo";
            Codigo.ReadOnly = true;
            Codigo.Visible = false;
            Codigo.Width = 125;

            Apelido.HeaderText = "Apelido";
            Apelido.MaxInputLength = 64;
            Apelido.MinimumWidth = 6;
            Apelido.Name = "Apelido";
            Apelido.ReadOnly = true;
            Apelido.Width = 250;

            estiloBairro.Alignment = DataGridViewContentAlignment.MiddleCenter;
            estiloBairro.Font = new Font("Microsoft Sans Serif", 8.25f);
            Bairro.DefaultCellStyle = estiloBairro;
            Bairro.HeaderText = "Bairro";
            Bairro.MaxInputLength = 64;
            Bairro.MinimumWidth = 6;
            Bairro.Name = "Bairro";
            Bairro.ReadOnly = true;
            Bairro.Width = 180;

            LbCliente.AutoSize = true;
            LbCliente.Font = new Font("Segoe UI", 9f);
            LbCliente.Location = new Point(8, 5);
            LbCliente.Name = "LbCliente";
            LbCliente.Size = new Size(64, 20);
            LbCliente.TabIndex = 7;
            LbCliente.Text = "CLIENTE";

            TxtCliente.CharacterCasing = CharacterCasing.Upper;
            TxtCliente.Font = new Font("Segoe UI", 12f);
            TxtCliente.Location = new Point(8, 24);
            TxtCliente.MaxLength = 64;
            TxtCliente.Name = "TxtCliente";
            TxtCliente.Size = new Size(447, 34);
            TxtCliente.TabIndex = 0;
            TxtCliente.TextChanged += TxtCliente_TextChanged;
            TxtCliente.KeyDown += TxtCliente_KeyDown;
            TxtCliente.Leave += TxtCliente_Leave;

            AutoScaleDimensions = new SizeF(11f, 28f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Red;
            ClientSize = new Size(475, 235);
            Controls.Add(panel1);
            Font = new Font("Segoe UI", 12f);
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(4);
            Name = "LocalizarCliente";
            StartPosition = FormStartPosition.CenterScreen;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((ISupportInitialize)DgvClientes).EndInit();
            ResumeLayout(false);
        }
    }
}
