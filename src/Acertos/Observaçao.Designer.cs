using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor.Acertos
{
    partial class Observaçao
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
            panel1 = new Panel();
            BtCancelar = new Button();
            BtSalvar = new Button();
            TxtObs = new TextBox();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = Color.FromArgb(14, 14, 14);
            panel1.Controls.Add(BtCancelar);
            panel1.Controls.Add(BtSalvar);
            panel1.Controls.Add(TxtObs);
            panel1.Location = new Point(4, 4);
            panel1.Name = "panel1";
            panel1.Size = new Size(397, 306);
            panel1.TabIndex = 0;
            // 
            // BtCancelar
            // 
            BtCancelar.BackColor = Color.FromArgb(14, 14, 14);
            BtCancelar.FlatStyle = FlatStyle.Flat;
            BtCancelar.ForeColor = Color.White;
            BtCancelar.Image = global::BrinoNor.Properties.Resources.Close_32;
            BtCancelar.Location = new Point(9, 244);
            BtCancelar.Margin = new Padding(4);
            BtCancelar.Name = "BtCancelar";
            BtCancelar.Size = new Size(168, 54);
            BtCancelar.TabIndex = 41;
            BtCancelar.Text = "CANCELAR";
            BtCancelar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtCancelar.UseVisualStyleBackColor = false;
            BtCancelar.Click += BtCancelar_Click;
            // 
            // BtSalvar
            // 
            BtSalvar.BackColor = Color.FromArgb(14, 14, 14);
            BtSalvar.FlatStyle = FlatStyle.Flat;
            BtSalvar.ForeColor = Color.White;
            BtSalvar.Image = global::BrinoNor.Properties.Resources.Salvar_32;
            BtSalvar.Location = new Point(220, 244);
            BtSalvar.Margin = new Padding(4);
            BtSalvar.Name = "BtSalvar";
            BtSalvar.Size = new Size(168, 54);
            BtSalvar.TabIndex = 40;
            BtSalvar.Text = "SALVAR";
            BtSalvar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += BtSalvar_Click;
            // 
            // TxtObs
            // 
            TxtObs.BackColor = Color.Silver;
            TxtObs.CharacterCasing = CharacterCasing.Upper;
            TxtObs.Location = new Point(8, 8);
            TxtObs.MaxLength = 510;
            TxtObs.Multiline = true;
            TxtObs.Name = "TxtObs";
            TxtObs.Size = new Size(381, 229);
            TxtObs.TabIndex = 0;
            // 
            // Observaçao
            // 
            AutoScaleDimensions = new SizeF(11F, 28F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Red;
            ClientSize = new Size(405, 315);
            Controls.Add(panel1);
            Font = new Font("Segoe UI", 12F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(4);
            Name = "Observaçao";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Load += Observaçao_Load;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        private Panel panel1;
        private Button BtCancelar;
        private Button BtSalvar;
        public TextBox TxtObs;
    }
}
