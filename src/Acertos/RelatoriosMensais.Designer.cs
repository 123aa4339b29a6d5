namespace BrinoNor.Acertos {
    partial class RelatoriosMensais {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox CbPeriodo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker DataInicio;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DateTimePicker DataFinal;
        private System.Windows.Forms.Button BtAnterior;
        private System.Windows.Forms.Button BtProximo;
        private System.Windows.Forms.Button BtPesquisar;
        private System.Windows.Forms.Button BtPdf;
        private System.Windows.Forms.Label LbCarregando;
        private System.Windows.Forms.TableLayoutPanel TabelaCards;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Designer generated code

        private void InitializeComponent() {
            groupBox1 = new System.Windows.Forms.GroupBox();
            label1 = new System.Windows.Forms.Label();
            CbPeriodo = new System.Windows.Forms.ComboBox();
            label2 = new System.Windows.Forms.Label();
            DataInicio = new System.Windows.Forms.DateTimePicker();
            label3 = new System.Windows.Forms.Label();
            DataFinal = new System.Windows.Forms.DateTimePicker();
            BtAnterior = new System.Windows.Forms.Button();
            BtProximo = new System.Windows.Forms.Button();
            BtPesquisar = new System.Windows.Forms.Button();
            BtPdf = new System.Windows.Forms.Button();
            LbCarregando = new System.Windows.Forms.Label();
            TabelaCards = new System.Windows.Forms.TableLayoutPanel();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(CbPeriodo);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(DataInicio);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(DataFinal);
            groupBox1.Controls.Add(BtAnterior);
            groupBox1.Controls.Add(BtProximo);
            groupBox1.Controls.Add(BtPesquisar);
            groupBox1.Controls.Add(BtPdf);
            groupBox1.Controls.Add(LbCarregando);
            groupBox1.ForeColor = System.Drawing.Color.White;
            groupBox1.Location = new System.Drawing.Point(9, 4);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(1102, 94);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Período";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.ForeColor = System.Drawing.Color.Silver;
            label1.Location = new System.Drawing.Point(14, 20);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(76, 23);
            label1.TabIndex = 0;
            label1.Text = "PERÍODO";
            // 
            // CbPeriodo
            // 
            CbPeriodo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            CbPeriodo.FormattingEnabled = true;
            CbPeriodo.Location = new System.Drawing.Point(14, 46);
            CbPeriodo.Name = "CbPeriodo";
            CbPeriodo.Size = new System.Drawing.Size(200, 31);
            CbPeriodo.TabIndex = 1;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.ForeColor = System.Drawing.Color.Silver;
            label2.Location = new System.Drawing.Point(226, 20);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(29, 23);
            label2.TabIndex = 2;
            label2.Text = "DE";
            // 
            // DataInicio
            // 
            DataInicio.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            DataInicio.Location = new System.Drawing.Point(226, 46);
            DataInicio.Name = "DataInicio";
            DataInicio.Size = new System.Drawing.Size(150, 30);
            DataInicio.TabIndex = 3;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.ForeColor = System.Drawing.Color.Silver;
            label3.Location = new System.Drawing.Point(388, 20);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(39, 23);
            label3.TabIndex = 4;
            label3.Text = "ATÉ";
            // 
            // DataFinal
            // 
            DataFinal.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            DataFinal.Location = new System.Drawing.Point(388, 46);
            DataFinal.Name = "DataFinal";
            DataFinal.Size = new System.Drawing.Size(150, 30);
            DataFinal.TabIndex = 5;
            // 
            // BtAnterior
            // 
            BtAnterior.Location = new System.Drawing.Point(550, 45);
            BtAnterior.Name = "BtAnterior";
            BtAnterior.Size = new System.Drawing.Size(44, 33);
            BtAnterior.TabIndex = 6;
            BtAnterior.Text = "◀";
            BtAnterior.Click += BtAnterior_Click;
            // 
            // BtProximo
            // 
            BtProximo.Location = new System.Drawing.Point(598, 45);
            BtProximo.Name = "BtProximo";
            BtProximo.Size = new System.Drawing.Size(44, 33);
            BtProximo.TabIndex = 7;
            BtProximo.Text = "▶";
            BtProximo.Click += BtProximo_Click;
            // 
            // BtPesquisar
            // 
            BtPesquisar.Location = new System.Drawing.Point(654, 45);
            BtPesquisar.Name = "BtPesquisar";
            BtPesquisar.Size = new System.Drawing.Size(170, 33);
            BtPesquisar.TabIndex = 8;
            BtPesquisar.Text = "PESQUISAR [F5]";
            BtPesquisar.Click += BtPesquisar_Click;
            // 
            // BtPdf
            // 
            BtPdf.Location = new System.Drawing.Point(836, 45);
            BtPdf.Name = "BtPdf";
            BtPdf.Size = new System.Drawing.Size(170, 33);
            BtPdf.TabIndex = 9;
            BtPdf.Text = "GERAR PDF ▾";
            BtPdf.Click += BtPdf_Click;
            // 
            // LbCarregando
            // 
            LbCarregando.AutoSize = true;
            LbCarregando.ForeColor = System.Drawing.Color.Silver;
            LbCarregando.Location = new System.Drawing.Point(654, 20);
            LbCarregando.Name = "LbCarregando";
            LbCarregando.Size = new System.Drawing.Size(122, 23);
            LbCarregando.TabIndex = 10;
            LbCarregando.Text = "Carregando...";
            LbCarregando.Visible = false;
            // 
            // TabelaCards
            // 
            TabelaCards.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            TabelaCards.AutoScroll = true;
            TabelaCards.Location = new System.Drawing.Point(9, 104);
            TabelaCards.Name = "TabelaCards";
            TabelaCards.Size = new System.Drawing.Size(1102, 560);
            TabelaCards.TabIndex = 1;
            // 
            // RelatoriosMensais
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(14, 14, 14);
            ClientSize = new System.Drawing.Size(1120, 672);
            Controls.Add(TabelaCards);
            Controls.Add(groupBox1);
            Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            ForeColor = System.Drawing.Color.White;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            KeyPreview = true;
            Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            MinimumSize = new System.Drawing.Size(900, 560);
            Name = "RelatoriosMensais";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Load += RelatoriosMensais_Load;
            KeyDown += RelatoriosMensais_KeyDown;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
