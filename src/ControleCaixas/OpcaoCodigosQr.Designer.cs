using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor.ControleCaixas
{
    partial class OpcaoCodigosQr
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label LbTitulo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox CbScanner;
        private System.Windows.Forms.Button BtAddScanner;
        private System.Windows.Forms.Button BtEditar;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button BtGetCodArmazenados;
        private System.Windows.Forms.Button BtLimparCodArmazenados;
        private System.Windows.Forms.Button BtModoArmazenamento;
        private System.Windows.Forms.Button ModoTransmissao;
        private System.Windows.Forms.Label LbDica;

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
            LbTitulo = new Label();
            label1 = new Label();
            CbScanner = new ComboBox();
            BtAddScanner = new Button();
            BtEditar = new Button();
            groupBox2 = new GroupBox();
            BtGetCodArmazenados = new Button();
            BtLimparCodArmazenados = new Button();
            BtModoArmazenamento = new Button();
            ModoTransmissao = new Button();
            LbDica = new Label();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new Size(257, 32);
            LbTitulo.TabIndex = 5;
            LbTitulo.Text = "SCANNER DE CAIXAS";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(14, 45);
            label1.Name = "label1";
            label1.Size = new Size(165, 20);
            label1.TabIndex = 4;
            label1.Text = "MODELO DO SCANNER";
            // 
            // CbScanner
            // 
            CbScanner.DropDownStyle = ComboBoxStyle.DropDownList;
            CbScanner.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            CbScanner.FormattingEnabled = true;
            CbScanner.Location = new Point(14, 68);
            CbScanner.Name = "CbScanner";
            CbScanner.Size = new Size(250, 26);
            CbScanner.TabIndex = 0;
            // 
            // BtAddScanner
            // 
            BtAddScanner.FlatStyle = FlatStyle.Flat;
            BtAddScanner.Image = Properties.Resources.add_box_24dp;
            BtAddScanner.ForeColor = Color.White;
            BtAddScanner.Location = new Point(272, 67);
            BtAddScanner.Name = "BtAddScanner";
            BtAddScanner.Size = new Size(84, 36);
            BtAddScanner.TabIndex = 1;
            BtAddScanner.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtAddScanner.UseVisualStyleBackColor = false;
            BtAddScanner.Click += BtAddScanner_Click;
            // 
            // BtEditar
            // 
            BtEditar.FlatStyle = FlatStyle.Flat;
            BtEditar.Image = Properties.Resources.edit_document_24dp;
            BtEditar.ForeColor = Color.White;
            BtEditar.Location = new Point(362, 67);
            BtEditar.Name = "BtEditar";
            BtEditar.Size = new Size(84, 36);
            BtEditar.TabIndex = 2;
            BtEditar.UseVisualStyleBackColor = false;
            BtEditar.Click += BtEditar_Click;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(BtGetCodArmazenados);
            groupBox2.Controls.Add(BtLimparCodArmazenados);
            groupBox2.Controls.Add(BtModoArmazenamento);
            groupBox2.Controls.Add(ModoTransmissao);
            groupBox2.ForeColor = Color.White;
            groupBox2.Location = new Point(14, 120);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(432, 290);
            groupBox2.TabIndex = 3;
            groupBox2.TabStop = false;
            groupBox2.Text = "Comandos (o scanner lê o QR code que aparece)";
            // 
            // BtGetCodArmazenados
            // 
            BtGetCodArmazenados.FlatStyle = FlatStyle.Flat;
            BtGetCodArmazenados.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            BtGetCodArmazenados.ForeColor = Color.White;
            BtGetCodArmazenados.Location = new Point(16, 32);
            BtGetCodArmazenados.Name = "BtGetCodArmazenados";
            BtGetCodArmazenados.Size = new Size(400, 50);
            BtGetCodArmazenados.TabIndex = 0;
            BtGetCodArmazenados.Text = "OBTER CÓDIGOS ARMAZENADOS (DAR BAIXA)";
            BtGetCodArmazenados.UseVisualStyleBackColor = false;
            BtGetCodArmazenados.Click += BtGetCodArmazenados_Click;
            // 
            // BtLimparCodArmazenados
            // 
            BtLimparCodArmazenados.FlatStyle = FlatStyle.Flat;
            BtLimparCodArmazenados.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            BtLimparCodArmazenados.ForeColor = Color.White;
            BtLimparCodArmazenados.Location = new Point(16, 94);
            BtLimparCodArmazenados.Name = "BtLimparCodArmazenados";
            BtLimparCodArmazenados.Size = new Size(400, 50);
            BtLimparCodArmazenados.TabIndex = 1;
            BtLimparCodArmazenados.Text = "LIMPAR CÓDIGOS ARMAZENADOS";
            BtLimparCodArmazenados.UseVisualStyleBackColor = false;
            BtLimparCodArmazenados.Click += BtLimparCodArmazenados_Click;
            // 
            // BtModoArmazenamento
            // 
            BtModoArmazenamento.FlatStyle = FlatStyle.Flat;
            BtModoArmazenamento.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            BtModoArmazenamento.ForeColor = Color.White;
            BtModoArmazenamento.Location = new Point(16, 156);
            BtModoArmazenamento.Name = "BtModoArmazenamento";
            BtModoArmazenamento.Size = new Size(400, 50);
            BtModoArmazenamento.TabIndex = 2;
            BtModoArmazenamento.Text = "MODO ARMAZENAMENTO";
            BtModoArmazenamento.UseVisualStyleBackColor = false;
            BtModoArmazenamento.Click += BtModoArmazenamento_Click;
            // 
            // ModoTransmissao
            // 
            ModoTransmissao.FlatStyle = FlatStyle.Flat;
            ModoTransmissao.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            ModoTransmissao.ForeColor = Color.White;
            ModoTransmissao.Location = new Point(16, 218);
            ModoTransmissao.Name = "ModoTransmissao";
            ModoTransmissao.Size = new Size(400, 50);
            ModoTransmissao.TabIndex = 3;
            ModoTransmissao.Text = "MODO TRANSMISSÃO";
            ModoTransmissao.UseVisualStyleBackColor = false;
            ModoTransmissao.Click += ModoTransmissao_Click;
            // 
            // LbDica
            // 
            LbDica.Font = new Font("Segoe UI", 9F);
            LbDica.ForeColor = Color.Gray;
            LbDica.Location = new Point(14, 418);
            LbDica.Name = "LbDica";
            LbDica.Size = new Size(432, 44);
            LbDica.TabIndex = 0;
            LbDica.Text = "Obter códigos: o scanner manda as caixas lidas e elas voltam para o depósito (devolvidas).";
            // 
            // OpcaoCodigosQr
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(28, 28, 28);
            ClientSize = new Size(460, 470);
            Controls.Add(LbDica);
            Controls.Add(groupBox2);
            Controls.Add(BtEditar);
            Controls.Add(BtAddScanner);
            Controls.Add(CbScanner);
            Controls.Add(label1);
            Controls.Add(LbTitulo);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            Name = "OpcaoCodigosQr";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "OpcaoCodigosQr";
            Load += OpcaoCodigosQr_Load;
            groupBox2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
