using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor.Acertos
{
    partial class OutrasInfNfe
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
            groupBox3 = new GroupBox();
            TxtObs = new TextBox();
            BtEnviarNfe = new Button();
            groupBox2 = new GroupBox();
            label2 = new Label();
            CmbFreteConta = new ComboBox();
            TxtPlaca = new TextBox();
            label12 = new Label();
            groupBox1 = new GroupBox();
            label17 = new Label();
            label1 = new Label();
            CbEmissorNfe = new ComboBox();
            CmbTipoNfe = new ComboBox();
            panel1.SuspendLayout();
            groupBox3.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(BtCancelar);
            panel1.Controls.Add(groupBox3);
            panel1.Controls.Add(BtEnviarNfe);
            panel1.Controls.Add(groupBox2);
            panel1.Controls.Add(groupBox1);
            panel1.ForeColor = Color.White;
            panel1.Location = new Point(4, 4);
            panel1.Name = "panel1";
            panel1.Size = new Size(916, 672);
            panel1.TabIndex = 0;
            // 
            // BtCancelar
            // 
            BtCancelar.FlatStyle = FlatStyle.Flat;
            BtCancelar.Image = global::BrinoNor.Properties.Resources.Close_32;
            BtCancelar.Location = new Point(188, 581);
            BtCancelar.Name = "BtCancelar";
            BtCancelar.Size = new Size(190, 55);
            BtCancelar.TabIndex = 51;
            BtCancelar.Text = "  Retornar";
            BtCancelar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtCancelar.UseVisualStyleBackColor = true;
            BtCancelar.Click += BtCancelar_Click;
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(TxtObs);
            groupBox3.ForeColor = Color.White;
            groupBox3.Location = new Point(25, 345);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new Size(836, 206);
            groupBox3.TabIndex = 50;
            groupBox3.TabStop = false;
            groupBox3.Text = "Observação";
            // 
            // TxtObs
            // 
            TxtObs.CharacterCasing = CharacterCasing.Upper;
            TxtObs.Font = new Font("Segoe UI", 12F);
            TxtObs.Location = new Point(18, 43);
            TxtObs.Multiline = true;
            TxtObs.Name = "TxtObs";
            TxtObs.Size = new Size(791, 137);
            TxtObs.TabIndex = 50;
            // 
            // BtEnviarNfe
            // 
            BtEnviarNfe.FlatStyle = FlatStyle.Flat;
            BtEnviarNfe.Image = global::BrinoNor.Properties.Resources.nfe30x30;
            BtEnviarNfe.Location = new Point(472, 581);
            BtEnviarNfe.Name = "BtEnviarNfe";
            BtEnviarNfe.Size = new Size(190, 55);
            BtEnviarNfe.TabIndex = 46;
            BtEnviarNfe.Text = " ENVIAR  NFE";
            BtEnviarNfe.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtEnviarNfe.UseVisualStyleBackColor = true;
            BtEnviarNfe.Click += Button1_Click;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(label2);
            groupBox2.Controls.Add(CmbFreteConta);
            groupBox2.Controls.Add(TxtPlaca);
            groupBox2.Controls.Add(label12);
            groupBox2.ForeColor = Color.White;
            groupBox2.Location = new Point(25, 169);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(836, 152);
            groupBox2.TabIndex = 49;
            groupBox2.TabStop = false;
            groupBox2.Text = "Tranportadora";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 11F);
            label2.Location = new Point(447, 55);
            label2.Name = "label2";
            label2.Size = new Size(140, 25);
            label2.TabIndex = 49;
            label2.Text = "Frete por conta";
            // 
            // CmbFreteConta
            // 
            CmbFreteConta.DropDownStyle = ComboBoxStyle.DropDownList;
            CmbFreteConta.Font = new Font("Segoe UI", 12F);
            CmbFreteConta.FormattingEnabled = true;
            CmbFreteConta.Location = new Point(447, 81);
            CmbFreteConta.Name = "CmbFreteConta";
            CmbFreteConta.Size = new Size(362, 36);
            CmbFreteConta.TabIndex = 48;
            // 
            // TxtPlaca
            // 
            TxtPlaca.CharacterCasing = CharacterCasing.Upper;
            TxtPlaca.Font = new Font("Segoe UI", 12F);
            TxtPlaca.Location = new Point(31, 83);
            TxtPlaca.Name = "TxtPlaca";
            TxtPlaca.Size = new Size(362, 34);
            TxtPlaca.TabIndex = 45;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Font = new Font("Segoe UI", 11F);
            label12.Location = new Point(31, 55);
            label12.Name = "label12";
            label12.Size = new Size(57, 25);
            label12.TabIndex = 44;
            label12.Text = "Placa";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label17);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(CbEmissorNfe);
            groupBox1.Controls.Add(CmbTipoNfe);
            groupBox1.ForeColor = Color.WhiteSmoke;
            groupBox1.Location = new Point(25, 8);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(836, 137);
            groupBox1.TabIndex = 48;
            groupBox1.TabStop = false;
            groupBox1.Text = "Nota";
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Font = new Font("Segoe UI", 11F);
            label17.Location = new Point(31, 39);
            label17.Name = "label17";
            label17.Size = new Size(120, 25);
            label17.TabIndex = 45;
            label17.Text = "Emissor Nf-e";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 11F);
            label1.Location = new Point(447, 39);
            label1.Name = "label1";
            label1.Size = new Size(176, 25);
            label1.TabIndex = 47;
            label1.Text = "Natureza Operação";
            // 
            // CbEmissorNfe
            // 
            CbEmissorNfe.DropDownStyle = ComboBoxStyle.DropDownList;
            CbEmissorNfe.Font = new Font("Segoe UI", 12F);
            CbEmissorNfe.FormattingEnabled = true;
            CbEmissorNfe.Location = new Point(31, 67);
            CbEmissorNfe.Name = "CbEmissorNfe";
            CbEmissorNfe.Size = new Size(362, 36);
            CbEmissorNfe.TabIndex = 44;
            // 
            // CmbTipoNfe
            // 
            CmbTipoNfe.DropDownStyle = ComboBoxStyle.DropDownList;
            CmbTipoNfe.Font = new Font("Segoe UI", 12F);
            CmbTipoNfe.FormattingEnabled = true;
            CmbTipoNfe.Location = new Point(447, 67);
            CmbTipoNfe.Name = "CmbTipoNfe";
            CmbTipoNfe.Size = new Size(362, 36);
            CmbTipoNfe.TabIndex = 46;
            // 
            // OutrasInfNfe
            // 
            AutoScaleDimensions = new SizeF(11F, 28F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Red;
            ClientSize = new Size(924, 679);
            Controls.Add(panel1);
            Font = new Font("Segoe UI", 12F);
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(4);
            Name = "OutrasInfNfe";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "OutrasInfNfe";
            Load += OutrasInfNfe_Load;
            panel1.ResumeLayout(false);
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }

        private Panel panel1;
        private GroupBox groupBox2;
        private GroupBox groupBox1;
        private Label label17;
        private Label label1;
        public ComboBox CbEmissorNfe;
        public ComboBox CmbTipoNfe;
        public TextBox TxtPlaca;
        private Label label12;
        private Button BtEnviarNfe;
        private GroupBox groupBox3;
        public TextBox TxtObs;
        private Label label2;
        public ComboBox CmbFreteConta;
        private Button BtCancelar;
    }
}
