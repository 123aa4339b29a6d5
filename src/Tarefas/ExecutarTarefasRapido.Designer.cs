namespace BrinoNor.Tarefas
{
    partial class ExecutarTarefasRapido
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        #region Código gerado pelo Windows Forms

        private void InitializeComponent()
        {
            Painel = new System.Windows.Forms.Panel();
            LbTitulo = new System.Windows.Forms.Label();
            LbDica = new System.Windows.Forms.Label();
            Grid = new System.Windows.Forms.DataGridView();
            ColNome = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColCliente = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColAcoes = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColUltima = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ColId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            LbStatus = new System.Windows.Forms.Label();
            BtExecutar = new System.Windows.Forms.Button();
            BtFechar = new System.Windows.Forms.Button();
            Painel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)Grid).BeginInit();
            SuspendLayout();
            // 
            // Painel
            // 
            Painel.BackColor = System.Drawing.Color.FromArgb(14, 14, 14);
            Painel.Controls.Add(LbTitulo);
            Painel.Controls.Add(LbDica);
            Painel.Controls.Add(Grid);
            Painel.Controls.Add(LbStatus);
            Painel.Controls.Add(BtExecutar);
            Painel.Controls.Add(BtFechar);
            Painel.Dock = System.Windows.Forms.DockStyle.Fill;
            Painel.Location = new System.Drawing.Point(2, 2);
            Painel.Name = "Painel";
            Painel.Size = new System.Drawing.Size(756, 476);
            Painel.TabIndex = 0;
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            LbTitulo.ForeColor = System.Drawing.Color.White;
            LbTitulo.Location = new System.Drawing.Point(16, 14);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new System.Drawing.Size(213, 32);
            LbTitulo.TabIndex = 0;
            LbTitulo.Text = "EXECUTAR TAREFAS";
            // 
            // LbDica
            // 
            LbDica.AutoSize = true;
            LbDica.Font = new System.Drawing.Font("Segoe UI", 9F);
            LbDica.ForeColor = System.Drawing.Color.Silver;
            LbDica.Location = new System.Drawing.Point(18, 46);
            LbDica.Name = "LbDica";
            LbDica.Size = new System.Drawing.Size(620, 20);
            LbDica.TabIndex = 1;
            LbDica.Text = "Escolha uma ou mais (Ctrl+clique) e clique em Executar. Para criar ou editar: Ferramentas > Tarefas.";
            // 
            // Grid
            // 
            Grid.AllowUserToAddRows = false;
            Grid.AllowUserToDeleteRows = false;
            Grid.AllowUserToResizeRows = false;
            Grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            Grid.BackgroundColor = System.Drawing.Color.FromArgb(28, 28, 28);
            Grid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            Grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            Grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { ColNome, ColCliente, ColAcoes, ColUltima, ColId });
            Grid.Location = new System.Drawing.Point(16, 74);
            Grid.Name = "Grid";
            Grid.ReadOnly = true;
            Grid.RowHeadersVisible = false;
            Grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            Grid.Size = new System.Drawing.Size(724, 320);
            Grid.TabIndex = 2;
            Grid.CellDoubleClick += Grid_CellDoubleClick;
            // 
            // ColNome
            // 
            ColNome.FillWeight = 30F;
            ColNome.HeaderText = "TAREFA";
            ColNome.Name = "ColNome";
            ColNome.ReadOnly = true;
            // 
            // ColCliente
            // 
            ColCliente.FillWeight = 22F;
            ColCliente.HeaderText = "CLIENTE";
            ColCliente.Name = "ColCliente";
            ColCliente.ReadOnly = true;
            // 
            // ColAcoes
            // 
            ColAcoes.FillWeight = 34F;
            ColAcoes.HeaderText = "AÇÕES";
            ColAcoes.Name = "ColAcoes";
            ColAcoes.ReadOnly = true;
            // 
            // ColUltima
            // 
            ColUltima.FillWeight = 14F;
            ColUltima.HeaderText = "ÚLTIMA VEZ";
            ColUltima.Name = "ColUltima";
            ColUltima.ReadOnly = true;
            // 
            // ColId
            // 
            ColId.HeaderText = "Id";
            ColId.Name = "ColId";
            ColId.ReadOnly = true;
            ColId.Visible = false;
            // 
            // LbStatus
            // 
            LbStatus.AutoSize = true;
            LbStatus.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            LbStatus.ForeColor = System.Drawing.Color.FromArgb(255, 215, 90);
            LbStatus.Location = new System.Drawing.Point(16, 408);
            LbStatus.Name = "LbStatus";
            LbStatus.Size = new System.Drawing.Size(0, 21);
            LbStatus.TabIndex = 3;
            // 
            // BtExecutar
            // 
            BtExecutar.BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            BtExecutar.Cursor = System.Windows.Forms.Cursors.Hand;
            BtExecutar.FlatAppearance.BorderSize = 0;
            BtExecutar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtExecutar.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            BtExecutar.ForeColor = System.Drawing.Color.White;
            BtExecutar.Location = new System.Drawing.Point(470, 428);
            BtExecutar.Name = "BtExecutar";
            BtExecutar.Size = new System.Drawing.Size(150, 38);
            BtExecutar.TabIndex = 4;
            BtExecutar.Text = "▶ EXECUTAR";
            BtExecutar.UseVisualStyleBackColor = false;
            BtExecutar.Click += BtExecutar_Click;
            // 
            // BtFechar
            // 
            BtFechar.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            BtFechar.Cursor = System.Windows.Forms.Cursors.Hand;
            BtFechar.FlatAppearance.BorderSize = 0;
            BtFechar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtFechar.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Bold);
            BtFechar.ForeColor = System.Drawing.Color.White;
            BtFechar.Location = new System.Drawing.Point(630, 428);
            BtFechar.Name = "BtFechar";
            BtFechar.Size = new System.Drawing.Size(110, 38);
            BtFechar.TabIndex = 5;
            BtFechar.Text = "FECHAR";
            BtFechar.UseVisualStyleBackColor = false;
            BtFechar.Click += BtFechar_Click;
            // 
            // ExecutarTarefasRapido
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(37, 99, 235);
            ClientSize = new System.Drawing.Size(760, 480);
            Controls.Add(Painel);
            Font = new System.Drawing.Font("Segoe UI", 10F);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "ExecutarTarefasRapido";
            Padding = new System.Windows.Forms.Padding(2);
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Executar tarefas";
            Load += ExecutarTarefasRapido_Load;
            Painel.ResumeLayout(false);
            Painel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)Grid).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel Painel;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label LbDica;
        private System.Windows.Forms.DataGridView Grid;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColNome;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColCliente;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColAcoes;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColUltima;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColId;
        private System.Windows.Forms.Label LbStatus;
        private System.Windows.Forms.Button BtExecutar;
        private System.Windows.Forms.Button BtFechar;
    }
}
