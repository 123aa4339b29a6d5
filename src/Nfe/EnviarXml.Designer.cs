namespace BrinoNor.Nfe
{
    partial class EnviarXml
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
            panel1 = new System.Windows.Forms.Panel();
            BtCanelar = new System.Windows.Forms.Button();
            groupBox5 = new System.Windows.Forms.GroupBox();
            BtEnviarEmailMim = new System.Windows.Forms.Button();
            BtEnviarWhatsAppMim = new System.Windows.Forms.Button();
            groupBox4 = new System.Windows.Forms.GroupBox();
            BtEnviarEmailCliente = new System.Windows.Forms.Button();
            BtEnviarWhatsAppCliente = new System.Windows.Forms.Button();
            groupBox1 = new System.Windows.Forms.GroupBox();
            CbCompactarArq = new System.Windows.Forms.CheckBox();
            RbTpArqXml = new System.Windows.Forms.RadioButton();
            RbTpArqDanf = new System.Windows.Forms.RadioButton();
            RbTpArqDanfXml = new System.Windows.Forms.RadioButton();
            panel1.SuspendLayout();
            groupBox5.SuspendLayout();
            groupBox4.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(BtCanelar);
            panel1.Controls.Add(groupBox5);
            panel1.Controls.Add(groupBox4);
            panel1.Controls.Add(groupBox1);
            panel1.Location = new System.Drawing.Point(4, 4);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(400, 252);
            panel1.TabIndex = 0;
            // 
            // BtCanelar
            // 
            BtCanelar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtCanelar.ForeColor = System.Drawing.Color.White;
            BtCanelar.Image = Properties.Resources.Close_32;
            BtCanelar.Location = new System.Drawing.Point(138, 194);
            BtCanelar.Name = "BtCanelar";
            BtCanelar.Size = new System.Drawing.Size(127, 46);
            BtCanelar.TabIndex = 73;
            BtCanelar.Text = "  Retornar";
            BtCanelar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            BtCanelar.UseVisualStyleBackColor = true;
            BtCanelar.Click += BtCancelar_Click;
            // 
            // groupBox5
            // 
            groupBox5.Controls.Add(BtEnviarEmailMim);
            groupBox5.Controls.Add(BtEnviarWhatsAppMim);
            groupBox5.ForeColor = System.Drawing.Color.White;
            groupBox5.Location = new System.Drawing.Point(210, 82);
            groupBox5.Name = "groupBox5";
            groupBox5.Size = new System.Drawing.Size(180, 95);
            groupBox5.TabIndex = 72;
            groupBox5.TabStop = false;
            groupBox5.Text = "Enviar para mim";
            // 
            // BtEnviarEmailMim
            // 
            BtEnviarEmailMim.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtEnviarEmailMim.ForeColor = System.Drawing.Color.FromArgb(28, 28, 28);
            BtEnviarEmailMim.Image = Properties.Resources.Mail40x40;
            BtEnviarEmailMim.Location = new System.Drawing.Point(106, 31);
            BtEnviarEmailMim.Name = "BtEnviarEmailMim";
            BtEnviarEmailMim.Size = new System.Drawing.Size(57, 43);
            BtEnviarEmailMim.TabIndex = 69;
            BtEnviarEmailMim.Text = " ";
            BtEnviarEmailMim.UseVisualStyleBackColor = true;
            BtEnviarEmailMim.Click += BtEnviarEmailMim_Click;
            // 
            // BtEnviarWhatsAppMim
            // 
            BtEnviarWhatsAppMim.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtEnviarWhatsAppMim.ForeColor = System.Drawing.Color.FromArgb(28, 28, 28);
            BtEnviarWhatsAppMim.Image = Properties.Resources.WhatsApp48x48;
            BtEnviarWhatsAppMim.Location = new System.Drawing.Point(18, 31);
            BtEnviarWhatsAppMim.Name = "BtEnviarWhatsAppMim";
            BtEnviarWhatsAppMim.Size = new System.Drawing.Size(55, 43);
            BtEnviarWhatsAppMim.TabIndex = 68;
            BtEnviarWhatsAppMim.Text = " ";
            BtEnviarWhatsAppMim.UseVisualStyleBackColor = true;
            BtEnviarWhatsAppMim.Click += BtEnviarWhatsAppMim_Click;
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(BtEnviarEmailCliente);
            groupBox4.Controls.Add(BtEnviarWhatsAppCliente);
            groupBox4.ForeColor = System.Drawing.Color.White;
            groupBox4.Location = new System.Drawing.Point(8, 82);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new System.Drawing.Size(180, 95);
            groupBox4.TabIndex = 71;
            groupBox4.TabStop = false;
            groupBox4.Text = "Enviar para o cliente";
            // 
            // BtEnviarEmailCliente
            // 
            BtEnviarEmailCliente.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtEnviarEmailCliente.ForeColor = System.Drawing.Color.FromArgb(28, 28, 28);
            BtEnviarEmailCliente.Image = Properties.Resources.Mail40x40;
            BtEnviarEmailCliente.Location = new System.Drawing.Point(106, 31);
            BtEnviarEmailCliente.Name = "BtEnviarEmailCliente";
            BtEnviarEmailCliente.Size = new System.Drawing.Size(57, 43);
            BtEnviarEmailCliente.TabIndex = 69;
            BtEnviarEmailCliente.Text = " ";
            BtEnviarEmailCliente.UseVisualStyleBackColor = true;
            BtEnviarEmailCliente.Click += BtEnviarEmailCliente_Click;
            // 
            // BtEnviarWhatsAppCliente
            // 
            BtEnviarWhatsAppCliente.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            BtEnviarWhatsAppCliente.ForeColor = System.Drawing.Color.FromArgb(28, 28, 28);
            BtEnviarWhatsAppCliente.Image = Properties.Resources.WhatsApp48x48;
            BtEnviarWhatsAppCliente.Location = new System.Drawing.Point(18, 31);
            BtEnviarWhatsAppCliente.Name = "BtEnviarWhatsAppCliente";
            BtEnviarWhatsAppCliente.Size = new System.Drawing.Size(55, 43);
            BtEnviarWhatsAppCliente.TabIndex = 68;
            BtEnviarWhatsAppCliente.Text = " ";
            BtEnviarWhatsAppCliente.UseVisualStyleBackColor = true;
            BtEnviarWhatsAppCliente.Click += BtEnviarWhatsAppCliente_Click;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(CbCompactarArq);
            groupBox1.Controls.Add(RbTpArqXml);
            groupBox1.Controls.Add(RbTpArqDanf);
            groupBox1.Controls.Add(RbTpArqDanfXml);
            groupBox1.ForeColor = System.Drawing.Color.White;
            groupBox1.Location = new System.Drawing.Point(8, 8);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(382, 59);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Tipo de arquivo a ser enviado";
            // 
            // CbCompactarArq
            // 
            CbCompactarArq.AutoSize = true;
            CbCompactarArq.Location = new System.Drawing.Point(270, 29);
            CbCompactarArq.Name = "CbCompactarArq";
            CbCompactarArq.Size = new System.Drawing.Size(105, 25);
            CbCompactarArq.TabIndex = 3;
            CbCompactarArq.Text = "Compactar";
            CbCompactarArq.UseVisualStyleBackColor = true;
            // 
            // RbTpArqXml
            // 
            RbTpArqXml.AutoSize = true;
            RbTpArqXml.Location = new System.Drawing.Point(202, 28);
            RbTpArqXml.Name = "RbTpArqXml";
            RbTpArqXml.Size = new System.Drawing.Size(55, 25);
            RbTpArqXml.TabIndex = 2;
            RbTpArqXml.Text = "Xml";
            RbTpArqXml.UseVisualStyleBackColor = true;
            // 
            // RbTpArqDanf
            // 
            RbTpArqDanf.AutoSize = true;
            RbTpArqDanf.Location = new System.Drawing.Point(119, 28);
            RbTpArqDanf.Name = "RbTpArqDanf";
            RbTpArqDanf.Size = new System.Drawing.Size(61, 25);
            RbTpArqDanf.TabIndex = 1;
            RbTpArqDanf.Text = "Danf";
            RbTpArqDanf.UseVisualStyleBackColor = true;
            // 
            // RbTpArqDanfXml
            // 
            RbTpArqDanfXml.AutoSize = true;
            RbTpArqDanfXml.Checked = true;
            RbTpArqDanfXml.Location = new System.Drawing.Point(6, 28);
            RbTpArqDanfXml.Name = "RbTpArqDanfXml";
            RbTpArqDanfXml.Size = new System.Drawing.Size(104, 25);
            RbTpArqDanfXml.TabIndex = 0;
            RbTpArqDanfXml.TabStop = true;
            RbTpArqDanfXml.Text = "Danf e Xml";
            RbTpArqDanfXml.UseVisualStyleBackColor = true;
            // 
            // EnviarXml
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 21F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Red;
            ClientSize = new System.Drawing.Size(409, 261);
            Controls.Add(panel1);
            Font = new System.Drawing.Font("Segoe UI", 12F);
            ForeColor = System.Drawing.Color.White;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Margin = new System.Windows.Forms.Padding(4);
            Name = "EnviarXml";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "LocalizarFunc";
            panel1.ResumeLayout(false);
            groupBox5.ResumeLayout(false);
            groupBox4.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton RbTpArqXml;
        private System.Windows.Forms.RadioButton RbTpArqDanf;
        private System.Windows.Forms.RadioButton RbTpArqDanfXml;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Button BtEnviarEmailMim;
        private System.Windows.Forms.Button BtEnviarWhatsAppMim;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button BtEnviarEmailCliente;
        private System.Windows.Forms.Button BtEnviarWhatsAppCliente;
        private System.Windows.Forms.CheckBox CbCompactarArq;
        private System.Windows.Forms.Button BtCanelar;
    }
}
