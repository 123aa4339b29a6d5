namespace BrinoNor
{
    partial class MySqlBank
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

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SelectOsPrimeiros500RegistrosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            LbTabelas = new System.Windows.Forms.Label();
            BtAtualizar = new System.Windows.Forms.Button();
            TxtFiltroTabelas = new System.Windows.Forms.TextBox();
            lstTables = new System.Windows.Forms.ListBox();
            LbStatus = new System.Windows.Forms.Label();
            txtQuery = new System.Windows.Forms.TextBox();
            btnExecute = new System.Windows.Forms.Button();
            btnSave = new System.Windows.Forms.Button();
            btnImport = new System.Windows.Forms.Button();
            dgvData = new System.Windows.Forms.DataGridView();
            rtbLog = new System.Windows.Forms.RichTextBox();
            contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvData).BeginInit();
            SuspendLayout();
            // 
            // SelectOsPrimeiros500RegistrosToolStripMenuItem
            // 
            SelectOsPrimeiros500RegistrosToolStripMenuItem.Image = Properties.Resources.lupa20x20;
            SelectOsPrimeiros500RegistrosToolStripMenuItem.Name = "SelectOsPrimeiros500RegistrosToolStripMenuItem";
            SelectOsPrimeiros500RegistrosToolStripMenuItem.Size = new System.Drawing.Size(300, 28);
            SelectOsPrimeiros500RegistrosToolStripMenuItem.Text = "VER OS PRIMEIROS 500 REGISTROS";
            SelectOsPrimeiros500RegistrosToolStripMenuItem.Click += SelectOsPrimeiros500RegistrosToolStripMenuItem_Click;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { SelectOsPrimeiros500RegistrosToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new System.Drawing.Size(301, 32);
            // 
            // LbTabelas
            // 
            LbTabelas.AutoSize = true;
            LbTabelas.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold);
            LbTabelas.ForeColor = System.Drawing.Color.White;
            LbTabelas.Location = new System.Drawing.Point(12, 14);
            LbTabelas.Name = "LbTabelas";
            LbTabelas.Text = "TABELAS";
            // 
            // BtAtualizar
            // 
            BtAtualizar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtAtualizar.ForeColor = System.Drawing.Color.White;
            BtAtualizar.Image = Properties.Resources.atualizar__2_;
            BtAtualizar.Location = new System.Drawing.Point(214, 8);
            BtAtualizar.Name = "BtAtualizar";
            BtAtualizar.Size = new System.Drawing.Size(40, 36);
            BtAtualizar.TabIndex = 0;
            BtAtualizar.Text = "";
            BtAtualizar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            BtAtualizar.UseVisualStyleBackColor = false;
            BtAtualizar.Click += BtAtualizar_Click;
            // 
            // TxtFiltroTabelas
            // 
            TxtFiltroTabelas.BackColor = System.Drawing.Color.White;
            TxtFiltroTabelas.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            TxtFiltroTabelas.Font = new System.Drawing.Font("Segoe UI", 11F);
            TxtFiltroTabelas.Location = new System.Drawing.Point(12, 50);
            TxtFiltroTabelas.Name = "TxtFiltroTabelas";
            TxtFiltroTabelas.PlaceholderText = "filtrar tabelas";
            TxtFiltroTabelas.Size = new System.Drawing.Size(242, 32);
            TxtFiltroTabelas.TabIndex = 1;
            // 
            // lstTables
            // 
            lstTables.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            lstTables.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            lstTables.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            lstTables.ContextMenuStrip = contextMenuStrip1;
            lstTables.Font = new System.Drawing.Font("Segoe UI", 10.5F);
            lstTables.ForeColor = System.Drawing.Color.White;
            lstTables.FormattingEnabled = true;
            lstTables.IntegralHeight = false;
            lstTables.Location = new System.Drawing.Point(12, 90);
            lstTables.Name = "lstTables";
            lstTables.Size = new System.Drawing.Size(242, 598);
            lstTables.TabIndex = 2;
            // 
            // LbStatus
            // 
            LbStatus.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            LbStatus.Font = new System.Drawing.Font("Segoe UI", 10F);
            LbStatus.ForeColor = System.Drawing.Color.Silver;
            LbStatus.Location = new System.Drawing.Point(20, 100);
            LbStatus.Name = "LbStatus";
            LbStatus.Size = new System.Drawing.Size(220, 24);
            LbStatus.Text = "Carregando...";
            LbStatus.Visible = false;
            // 
            // txtQuery
            // 
            txtQuery.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtQuery.BackColor = System.Drawing.Color.FromArgb(32, 32, 32);
            txtQuery.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            txtQuery.Font = new System.Drawing.Font("Consolas", 11F);
            txtQuery.ForeColor = System.Drawing.Color.White;
            txtQuery.Location = new System.Drawing.Point(266, 12);
            txtQuery.Multiline = true;
            txtQuery.Name = "txtQuery";
            txtQuery.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            txtQuery.Size = new System.Drawing.Size(902, 120);
            txtQuery.TabIndex = 3;
            // 
            // btnExecute
            // 
            btnExecute.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnExecute.ForeColor = System.Drawing.Color.White;
            btnExecute.Image = Properties.Resources.lupa20x20;
            btnExecute.Location = new System.Drawing.Point(266, 140);
            btnExecute.Name = "btnExecute";
            btnExecute.Size = new System.Drawing.Size(178, 40);
            btnExecute.TabIndex = 4;
            btnExecute.Text = "EXECUTAR [F5]";
            btnExecute.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            btnExecute.UseVisualStyleBackColor = false;
            btnExecute.Click += BtnExecute_Click;
            // 
            // btnSave
            // 
            btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnSave.ForeColor = System.Drawing.Color.White;
            btnSave.Image = Properties.Resources.salvar20x20;
            btnSave.Location = new System.Drawing.Point(450, 140);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(228, 40);
            btnSave.TabIndex = 5;
            btnSave.Text = "SALVAR ALTERAÇÕES";
            btnSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += BtnSave_Click;
            // 
            // btnImport
            // 
            btnImport.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnImport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnImport.ForeColor = System.Drawing.Color.White;
            btnImport.Location = new System.Drawing.Point(921, 140);
            btnImport.Name = "btnImport";
            btnImport.Size = new System.Drawing.Size(247, 40);
            btnImport.TabIndex = 6;
            btnImport.Text = "IMPORTAR ARQUIVO .SQL";
            btnImport.UseVisualStyleBackColor = false;
            btnImport.Click += BtnImport_Click;
            // 
            // dgvData
            // 
            dgvData.AllowUserToResizeRows = false;
            dgvData.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            dgvData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvData.Location = new System.Drawing.Point(266, 190);
            dgvData.Name = "dgvData";
            dgvData.RowHeadersWidth = 30;
            dgvData.Size = new System.Drawing.Size(902, 384);
            dgvData.TabIndex = 7;
            dgvData.CellFormatting += DgvData_CellFormatting;
            // 
            // rtbLog
            // 
            rtbLog.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            rtbLog.BackColor = System.Drawing.Color.FromArgb(24, 24, 24);
            rtbLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            rtbLog.Font = new System.Drawing.Font("Consolas", 9.5F);
            rtbLog.ForeColor = System.Drawing.Color.Gainsboro;
            rtbLog.Location = new System.Drawing.Point(266, 584);
            rtbLog.Name = "rtbLog";
            rtbLog.ReadOnly = true;
            rtbLog.Size = new System.Drawing.Size(902, 104);
            rtbLog.TabIndex = 8;
            rtbLog.Text = "";
            // 
            // MySqlBank
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(14, 14, 14);
            ClientSize = new System.Drawing.Size(1180, 700);
            Controls.Add(rtbLog);
            Controls.Add(dgvData);
            Controls.Add(btnImport);
            Controls.Add(btnSave);
            Controls.Add(btnExecute);
            Controls.Add(txtQuery);
            Controls.Add(LbStatus);
            Controls.Add(lstTables);
            Controls.Add(TxtFiltroTabelas);
            Controls.Add(BtAtualizar);
            Controls.Add(LbTabelas);
            Font = new System.Drawing.Font("Segoe UI", 10F);
            ForeColor = System.Drawing.Color.White;
            KeyPreview = true;
            MinimumSize = new System.Drawing.Size(900, 560);
            Name = "MySqlBank";
            ShowIcon = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Banco de dados";
            Load += MySqlBank_Load;
            contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvData).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.ToolStripMenuItem SelectOsPrimeiros500RegistrosToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.Label LbTabelas;
        private System.Windows.Forms.Button BtAtualizar;
        private System.Windows.Forms.TextBox TxtFiltroTabelas;
        private System.Windows.Forms.ListBox lstTables;
        private System.Windows.Forms.Label LbStatus;
        private System.Windows.Forms.TextBox txtQuery;
        private System.Windows.Forms.Button btnExecute;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.DataGridView dgvData;
        private System.Windows.Forms.RichTextBox rtbLog;
    }
}
