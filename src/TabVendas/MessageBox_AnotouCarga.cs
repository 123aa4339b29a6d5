/*
 * Borderless dialog whose message label and toggle-style checkbox are public, so callers can set
 * the text and read the checkbox state; the OK button only closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor.TabVendas
{
    public class MessageBox_AnotouCarga : Form
    {
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Label LbTitulo;
        public Label txt_msg;
        /// <summary>
        /// Appearance.Button draws it as a toggle button, and it turns blue while checked.
        /// </summary>
        public CheckBox cb_nao_mostrar;
        private Button bt_ok;

        public MessageBox_AnotouCarga()
        {
            InitializeComponent();
            // This call must come after InitializeComponent, because bt_ok is null until then.
            Tela.EstilizarDialogo(this, bt_ok, null, null, true, true);
        }

        private void bt_ok_Click(object sender, EventArgs e) => Close();

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            panel1 = new Panel();
            LbTitulo = new Label();
            txt_msg = new Label();
            cb_nao_mostrar = new CheckBox();
            bt_ok = new Button();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(txt_msg);
            panel1.Controls.Add(cb_nao_mostrar);
            panel1.Controls.Add(bt_ok);
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Location = new Point(2, 2);
            panel1.Size = new Size(420, 340);
            panel1.TabIndex = 0;
            panel1.Name = "panel1";
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Text = "ATENÇÃO";
            LbTitulo.Name = "LbTitulo";
            // 
            // txt_msg
            // 
            txt_msg.Font = new Font("Segoe UI", 11f);
            txt_msg.ForeColor = Color.White;
            txt_msg.Location = new Point(16, 46);
            txt_msg.Size = new Size(388, 230);
            txt_msg.Text = "Está faltando gerar as vendas dos seguintes dias";
            txt_msg.Name = "txt_msg";
            // 
            // cb_nao_mostrar
            // 
            cb_nao_mostrar.Appearance = Appearance.Button;
            cb_nao_mostrar.BackColor = Color.FromArgb(45, 45, 48);
            cb_nao_mostrar.FlatAppearance.BorderSize = 0;
            cb_nao_mostrar.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            cb_nao_mostrar.FlatStyle = FlatStyle.Flat;
            cb_nao_mostrar.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
            cb_nao_mostrar.ForeColor = Color.White;
            cb_nao_mostrar.Location = new Point(14, 286);
            cb_nao_mostrar.Size = new Size(229, 40);
            cb_nao_mostrar.TabIndex = 1;
            cb_nao_mostrar.Text = "NÃO MOSTRAR DE NOVO";
            cb_nao_mostrar.TextAlign = ContentAlignment.MiddleCenter;
            cb_nao_mostrar.UseVisualStyleBackColor = false;
            cb_nao_mostrar.Name = "cb_nao_mostrar";
            // 
            // bt_ok
            // 
            bt_ok.FlatStyle = FlatStyle.Flat;
            bt_ok.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            bt_ok.ForeColor = Color.White;
            bt_ok.Location = new Point(296, 284);
            bt_ok.Size = new Size(110, 44);
            bt_ok.TabIndex = 0;
            bt_ok.Text = "OK";
            bt_ok.UseVisualStyleBackColor = false;
            bt_ok.Click += new EventHandler(bt_ok_Click);
            bt_ok.Name = "bt_ok";
            // 
            // MessageBox_AnotouCarga
            // 
            AutoScaleDimensions = new SizeF(9f, 23f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(37, 99, 235);
            ClientSize = new Size(424, 344);
            Font = new Font("Segoe UI", 10f);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(panel1);
            Name = "MessageBox_AnotouCarga";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
