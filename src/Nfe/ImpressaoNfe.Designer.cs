#pragma warning disable CA1416

namespace BrinoNor.Nfe
{
    partial class ImpressaoNfe
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button BtImprimir;
        private System.Windows.Forms.CheckBox CbVisualizar;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox CbImpressora;
        private System.Windows.Forms.Button BtSair;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            panel1 = new Panel();
            BtSair = new Button();
            CbVisualizar = new CheckBox();
            label1 = new Label();
            CbImpressora = new ComboBox();
            BtImprimir = new Button();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(BtSair);
            panel1.Controls.Add(CbVisualizar);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(CbImpressora);
            panel1.Controls.Add(BtImprimir);
            panel1.ForeColor = Color.White;
            panel1.Location = new Point(5, 6);
            panel1.Margin = new Padding(4);
            panel1.Name = "panel1";
            panel1.Size = new Size(442, 173);
            panel1.TabIndex = 0;
            // 
            // BtSair
            // 
            BtSair.FlatStyle = FlatStyle.Flat;
            BtSair.Font = new Font("Segoe UI", 10F);
            BtSair.ForeColor = Color.White;
            BtSair.Image = Properties.Resources.Close_32;
            BtSair.Location = new Point(63, 99);
            BtSair.Margin = new Padding(4);
            BtSair.Name = "BtSair";
            BtSair.Size = new Size(137, 48);
            BtSair.TabIndex = 4;
            BtSair.Text = "  RETORNAR";
            BtSair.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtSair.UseVisualStyleBackColor = true;
            BtSair.Click += BtSair_Click;
            // 
            // CbVisualizar
            // 
            CbVisualizar.AutoSize = true;
            CbVisualizar.Location = new Point(326, 13);
            CbVisualizar.Name = "CbVisualizar";
            CbVisualizar.Size = new Size(96, 25);
            CbVisualizar.TabIndex = 3;
            CbVisualizar.Text = "Visualizar";
            CbVisualizar.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(16, 14);
            label1.Name = "label1";
            label1.Size = new Size(88, 21);
            label1.TabIndex = 2;
            label1.Text = "Impressora";
            // 
            // CbImpressora
            // 
            CbImpressora.DropDownStyle = ComboBoxStyle.DropDownList;
            CbImpressora.FormattingEnabled = true;
            CbImpressora.Location = new Point(16, 38);
            CbImpressora.Name = "CbImpressora";
            CbImpressora.Size = new Size(406, 29);
            CbImpressora.TabIndex = 1;
            // 
            // BtImprimir
            // 
            BtImprimir.FlatStyle = FlatStyle.Flat;
            BtImprimir.Font = new Font("Segoe UI", 10F);
            BtImprimir.ForeColor = Color.White;
            BtImprimir.Image = Properties.Resources.impressora_30x30;
            BtImprimir.Location = new Point(246, 99);
            BtImprimir.Margin = new Padding(4);
            BtImprimir.Name = "BtImprimir";
            BtImprimir.Size = new Size(137, 48);
            BtImprimir.TabIndex = 0;
            BtImprimir.Text = "  IMPRIMIR";
            BtImprimir.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtImprimir.UseVisualStyleBackColor = true;
            BtImprimir.Click += BtImprimir_Click;
            // 
            // ImpressaoNfe
            // 
            AutoScaleDimensions = new SizeF(9F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Red;
            ClientSize = new Size(452, 184);
            Controls.Add(panel1);
            Font = new Font("Segoe UI", 12F);
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(4);
            Name = "ImpressaoNfe";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Impressao";
            Load += Impressao_Load;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
