namespace BrinoNor.Nfe
{
    partial class PerguntarImprimir
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            panel1 = new System.Windows.Forms.Panel();
            BtGerarNovasNotas = new System.Windows.Forms.Button();
            BtImprimir = new System.Windows.Forms.Button();
            LbMsg = new System.Windows.Forms.Label();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(BtGerarNovasNotas);
            panel1.Controls.Add(BtImprimir);
            panel1.Controls.Add(LbMsg);
            panel1.ForeColor = Color.White;
            panel1.Location = new Point(6, 6);
            panel1.Name = "panel1";
            panel1.Size = new Size(633, 319);
            panel1.TabIndex = 0;
            // 
            // BtGerarNovasNotas
            // 
            BtGerarNovasNotas.FlatStyle = FlatStyle.Flat;
            BtGerarNovasNotas.Location = new Point(12, 252);
            BtGerarNovasNotas.Name = "BtGerarNovasNotas";
            BtGerarNovasNotas.Size = new Size(593, 39);
            BtGerarNovasNotas.TabIndex = 2;
            BtGerarNovasNotas.Text = "GERAR NOVAS NOTAS FISCAIS PRA ESSAS VENDAS";
            BtGerarNovasNotas.UseVisualStyleBackColor = true;
            BtGerarNovasNotas.Click += BtGerarNovasNotas_Click;
            // 
            // BtImprimir
            // 
            BtImprimir.FlatStyle = FlatStyle.Flat;
            BtImprimir.Location = new Point(12, 189);
            BtImprimir.Name = "BtImprimir";
            BtImprimir.Size = new Size(593, 39);
            BtImprimir.TabIndex = 1;
            BtImprimir.Text = "IMPRIMIR AS NOTAS QUE JA FORAM GERADAS";
            BtImprimir.UseVisualStyleBackColor = true;
            BtImprimir.Click += BtImprimir_Click;
            // 
            // LbMsg
            // 
            LbMsg.Location = new Point(12, 13);
            LbMsg.Name = "LbMsg";
            LbMsg.Size = new Size(607, 163);
            LbMsg.TabIndex = 0;
            LbMsg.Text = "Já existe nota fiscal para a venda {CodVenda}, deseja gerar uma nova nota fiscal pra esta venda?";
            // 
            // PerguntarImprimir
            // 
            AutoScaleDimensions = new SizeF(11F, 28F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Red;
            ClientSize = new Size(645, 329);
            Controls.Add(panel1);
            Font = new Font("Segoe UI", 12F);
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(4);
            Name = "PerguntarImprimir";
            StartPosition = FormStartPosition.CenterScreen;
            Load += PerguntarImprimir_Load;
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private Panel panel1;
        private Label LbMsg;
        private Button BtImprimir;
        private Button BtGerarNovasNotas;
    }
}
