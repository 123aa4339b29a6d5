namespace BrinoNor.Func
{
    partial class LocalizarFunc
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código gerado pelo Windows Form Designer

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            panel1 = new System.Windows.Forms.Panel();
            LbTitulo = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            TxtLocalizar = new System.Windows.Forms.TextBox();
            Nome = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Numero = new System.Windows.Forms.DataGridViewTextBoxColumn();
            DgvFunc = new System.Windows.Forms.DataGridView();
            BtCancelar = new System.Windows.Forms.Button();
            BtSalvar = new System.Windows.Forms.Button();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DgvFunc).BeginInit();
            SuspendLayout();

            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;

            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(TxtLocalizar);
            panel1.Controls.Add(DgvFunc);
            panel1.Controls.Add(BtCancelar);
            panel1.Controls.Add(BtSalvar);
            panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            panel1.Location = new System.Drawing.Point(2, 2);
            panel1.Size = new System.Drawing.Size(560, 470);
            panel1.TabIndex = 0;
            panel1.Name = "panel1";

            LbTitulo.AutoSize = true;
            LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            LbTitulo.ForeColor = System.Drawing.Color.White;
            LbTitulo.Location = new System.Drawing.Point(14, 10);
            LbTitulo.Text = "ENVIAR PARA QUEM?";
            LbTitulo.Name = "LbTitulo";

            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            label1.ForeColor = System.Drawing.Color.Silver;
            label1.Location = new System.Drawing.Point(16, 50);
            label1.Text = "LOCALIZAR";
            label1.Name = "label1";

            TxtLocalizar.BackColor = System.Drawing.Color.White;
            TxtLocalizar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtLocalizar.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            TxtLocalizar.Font = new System.Drawing.Font("Segoe UI", 12F);
            TxtLocalizar.Location = new System.Drawing.Point(14, 68);
            TxtLocalizar.Size = new System.Drawing.Size(532, 34);
            TxtLocalizar.TabIndex = 0;
            TxtLocalizar.PlaceholderText = "NOME OU CELULAR";
            TxtLocalizar.Name = "TxtLocalizar";

            Nome.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Nome.HeaderText = "Nome";
            Nome.MinimumWidth = 160;
            Nome.ReadOnly = true;
            Nome.SortMode = DataGridViewColumnSortMode.NotSortable;
            Nome.Name = "Nome";

            Numero.DefaultCellStyle = dataGridViewCellStyle1;
            Numero.HeaderText = "Celular";
            Numero.MinimumWidth = 6;
            Numero.ReadOnly = true;
            Numero.SortMode = DataGridViewColumnSortMode.NotSortable;
            Numero.Width = 180;
            Numero.Name = "Numero";

            DgvFunc.AllowUserToAddRows = false;
            DgvFunc.AllowUserToDeleteRows = false;
            DgvFunc.AllowUserToResizeRows = false;
            DgvFunc.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvFunc.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Nome, Numero });
            DgvFunc.MultiSelect = false;
            DgvFunc.Location = new System.Drawing.Point(14, 114);
            DgvFunc.ReadOnly = true;
            DgvFunc.RowHeadersVisible = false;
            DgvFunc.RowHeadersWidth = 45;
            DgvFunc.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DgvFunc.Size = new System.Drawing.Size(532, 280);
            DgvFunc.TabIndex = 1;
            DgvFunc.CellDoubleClick += DgvFunc_CellDoubleClick;
            DgvFunc.KeyDown += DataGridView1_KeyDown;
            DgvFunc.Name = "DgvFunc";

            BtCancelar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtCancelar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtCancelar.ForeColor = System.Drawing.Color.White;
            BtCancelar.Location = new System.Drawing.Point(14, 412);
            BtCancelar.Size = new System.Drawing.Size(150, 44);
            BtCancelar.TabIndex = 3;
            BtCancelar.Text = "CANCELAR";
            BtCancelar.UseVisualStyleBackColor = false;
            BtCancelar.Click += BtCancelar_Click;
            BtCancelar.Name = "BtCancelar";

            BtSalvar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtSalvar.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            BtSalvar.ForeColor = System.Drawing.Color.White;
            BtSalvar.Location = new System.Drawing.Point(396, 412);
            BtSalvar.Size = new System.Drawing.Size(150, 44);
            BtSalvar.TabIndex = 2;
            BtSalvar.Text = "ENVIAR";
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += BtSalvar_Click;
            BtSalvar.Name = "BtSalvar";

            AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            ClientSize = new System.Drawing.Size(564, 474);
            Font = new System.Drawing.Font("Segoe UI", 10F);
            ForeColor = System.Drawing.Color.White;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Load += LocalizarFunc_Load;
            Controls.Add(panel1);
            Name = "LocalizarFunc";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)DgvFunc).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox TxtLocalizar;
        private System.Windows.Forms.DataGridViewTextBoxColumn Nome;
        private System.Windows.Forms.DataGridViewTextBoxColumn Numero;
        private System.Windows.Forms.DataGridView DgvFunc;
        private System.Windows.Forms.Button BtCancelar;
        private System.Windows.Forms.Button BtSalvar;
    }
}
