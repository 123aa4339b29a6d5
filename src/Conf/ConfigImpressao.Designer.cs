using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor.Conf
{
    partial class ConfigImpressao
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
            LbTitulo = new Label();
            LbSub = new Label();
            groupBox2 = new GroupBox();
            label5 = new Label();
            CbTermica = new ComboBox();
            BtConfigImpNormalTermica = new Button();
            label7 = new Label();
            CbNormal = new ComboBox();
            BtConfigImpNormal = new Button();
            label6 = new Label();
            CbEtiquetas = new ComboBox();
            LbDica = new Label();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(9, 4);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new Size(179, 32);
            LbTitulo.TabIndex = 2;
            LbTitulo.Text = "IMPRESSORAS";
            // 
            // LbSub
            // 
            LbSub.AutoSize = true;
            LbSub.Font = new Font("Segoe UI", 9.5F);
            LbSub.ForeColor = Color.Gray;
            LbSub.Location = new Point(11, 34);
            LbSub.Name = "LbSub";
            LbSub.Size = new Size(184, 21);
            LbSub.TabIndex = 1;
            LbSub.Text = "A escolha é salva na hora";
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(label5);
            groupBox2.Controls.Add(CbTermica);
            groupBox2.Controls.Add(BtConfigImpNormalTermica);
            groupBox2.Controls.Add(label7);
            groupBox2.Controls.Add(CbNormal);
            groupBox2.Controls.Add(BtConfigImpNormal);
            groupBox2.Controls.Add(label6);
            groupBox2.Controls.Add(CbEtiquetas);
            groupBox2.Font = new Font("Segoe UI", 10F);
            groupBox2.ForeColor = Color.FromArgb(110, 170, 255);
            groupBox2.Location = new Point(9, 60);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(732, 236);
            groupBox2.TabIndex = 0;
            groupBox2.TabStop = false;
            groupBox2.Text = "Impressoras";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Segoe UI", 9F);
            label5.ForeColor = Color.Silver;
            label5.Location = new Point(14, 25);
            label5.Name = "label5";
            label5.Size = new Size(135, 20);
            label5.TabIndex = 0;
            label5.Text = "TÉRMICA (CUPOM)";
            // 
            // CbTermica
            // 
            CbTermica.DropDownStyle = ComboBoxStyle.DropDownList;
            CbTermica.Font = new Font("Segoe UI", 12F);
            CbTermica.FormattingEnabled = true;
            CbTermica.Location = new Point(14, 48);
            CbTermica.Name = "CbTermica";
            CbTermica.Size = new Size(430, 36);
            CbTermica.TabIndex = 0;
            // 
            // BtConfigImpNormalTermica
            // 
            BtConfigImpNormalTermica.FlatStyle = FlatStyle.Flat;
            BtConfigImpNormalTermica.Font = new Font("Segoe UI", 9F);
            BtConfigImpNormalTermica.ForeColor = Color.White;
            BtConfigImpNormalTermica.Image = Properties.Resources.impressora_30x30;
            BtConfigImpNormalTermica.Location = new Point(456, 46);
            BtConfigImpNormalTermica.Name = "BtConfigImpNormalTermica";
            BtConfigImpNormalTermica.Size = new Size(249, 38);
            BtConfigImpNormalTermica.TabIndex = 1;
            BtConfigImpNormalTermica.Text = " CONFIGURAR PÁGINA";
            BtConfigImpNormalTermica.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtConfigImpNormalTermica.UseVisualStyleBackColor = false;
            BtConfigImpNormalTermica.Click += BtConfigImpNormalTermica_Click;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new Font("Segoe UI", 9F);
            label7.ForeColor = Color.Silver;
            label7.Location = new Point(14, 93);
            label7.Name = "label7";
            label7.Size = new Size(219, 20);
            label7.TabIndex = 2;
            label7.Text = "NORMAL (A4, A5, PDF E FOTOS)";
            // 
            // CbNormal
            // 
            CbNormal.DropDownStyle = ComboBoxStyle.DropDownList;
            CbNormal.Font = new Font("Segoe UI", 12F);
            CbNormal.FormattingEnabled = true;
            CbNormal.Location = new Point(14, 116);
            CbNormal.Name = "CbNormal";
            CbNormal.Size = new Size(430, 36);
            CbNormal.TabIndex = 2;
            // 
            // BtConfigImpNormal
            // 
            BtConfigImpNormal.FlatStyle = FlatStyle.Flat;
            BtConfigImpNormal.Font = new Font("Segoe UI", 9F);
            BtConfigImpNormal.ForeColor = Color.White;
            BtConfigImpNormal.Image = Properties.Resources.impressora_30x30;
            BtConfigImpNormal.Location = new Point(456, 114);
            BtConfigImpNormal.Name = "BtConfigImpNormal";
            BtConfigImpNormal.Size = new Size(249, 38);
            BtConfigImpNormal.TabIndex = 3;
            BtConfigImpNormal.Text = " CONFIGURAR PÁGINA";
            BtConfigImpNormal.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtConfigImpNormal.UseVisualStyleBackColor = false;
            BtConfigImpNormal.Click += BtConfigImpNormal_Click;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new Font("Segoe UI", 9F);
            label6.ForeColor = Color.Silver;
            label6.Location = new Point(14, 161);
            label6.Name = "label6";
            label6.Size = new Size(83, 20);
            label6.TabIndex = 4;
            label6.Text = "ETIQUETAS";
            // 
            // CbEtiquetas
            // 
            CbEtiquetas.DropDownStyle = ComboBoxStyle.DropDownList;
            CbEtiquetas.Font = new Font("Segoe UI", 12F);
            CbEtiquetas.FormattingEnabled = true;
            CbEtiquetas.Location = new Point(14, 184);
            CbEtiquetas.Name = "CbEtiquetas";
            CbEtiquetas.Size = new Size(430, 36);
            CbEtiquetas.TabIndex = 4;
            // 
            // LbDica
            // 
            LbDica.Font = new Font("Segoe UI", 9F);
            LbDica.ForeColor = Color.Gray;
            LbDica.Location = new Point(9, 306);
            LbDica.Name = "LbDica";
            LbDica.Size = new Size(682, 64);
            LbDica.TabIndex = 0;
            LbDica.Text = "Em \"Configurar página\" ficam o nome da empresa, o logo, os contatos, as fontes e a mensagem do rodapé. A página da impressora normal também vale para os PDFs e as fotos enviadas por WhatsApp e email.";
            // 
            // ConfigImpressao
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(14, 14, 14);
            ClientSize = new Size(753, 380);
            Controls.Add(LbDica);
            Controls.Add(groupBox2);
            Controls.Add(LbSub);
            Controls.Add(LbTitulo);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Name = "ConfigImpressao";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Load += ConfigImpressao_Load;
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private Label LbTitulo;
        private Label LbSub;
        private GroupBox groupBox2;
        private Label label5;
        private ComboBox CbTermica;
        private Button BtConfigImpNormalTermica;
        private Label label7;
        private ComboBox CbNormal;
        private Button BtConfigImpNormal;
        private Label label6;
        private ComboBox CbEtiquetas;
        private Label LbDica;
    }
}
