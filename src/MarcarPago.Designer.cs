namespace BrinoNor
{
    partial class MarcarPago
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.TxtJaPago = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.TxtQntPedidos = new System.Windows.Forms.TextBox();
            this.CbQuitar = new System.Windows.Forms.CheckBox();
            this.BtMarcarPago = new System.Windows.Forms.Button();
            this.BtCanelar = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.TxtPendente = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.TxtPago = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.TxtDesconto = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.TxtBruto = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(28, 28, 28);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.TxtJaPago);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.TxtQntPedidos);
            this.panel1.Controls.Add(this.CbQuitar);
            this.panel1.Controls.Add(this.BtMarcarPago);
            this.panel1.Controls.Add(this.BtCanelar);
            this.panel1.Controls.Add(this.label12);
            this.panel1.Controls.Add(this.TxtPendente);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Controls.Add(this.TxtPago);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.TxtDesconto);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.TxtBruto);
            this.panel1.ForeColor = System.Drawing.Color.White;
            this.panel1.Location = new System.Drawing.Point(4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(584, 287);
            this.panel1.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label2.ForeColor = System.Drawing.Color.Cyan;
            this.label2.Location = new System.Drawing.Point(385, 98);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(111, 20);
            this.label2.TabIndex = 69;
            this.label2.Text = "TOTAL JA PAGO";
            // 
            // TxtJaPago
            // 
            this.TxtJaPago.BackColor = System.Drawing.Color.Silver;
            this.TxtJaPago.Font = new System.Drawing.Font("Segoe UI", 13F);
            this.TxtJaPago.Location = new System.Drawing.Point(385, 121);
            this.TxtJaPago.Name = "TxtJaPago";
            this.TxtJaPago.ReadOnly = true;
            this.TxtJaPago.Size = new System.Drawing.Size(113, 36);
            this.TxtJaPago.TabIndex = 68;
            this.TxtJaPago.Text = "0,00";
            this.TxtJaPago.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label1.ForeColor = System.Drawing.Color.Fuchsia;
            this.label1.Location = new System.Drawing.Point(234, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(104, 20);
            this.label1.TabIndex = 67;
            this.label1.Text = "QNT PEDIDOS";
            // 
            // TxtQntPedidos
            // 
            this.TxtQntPedidos.BackColor = System.Drawing.Color.LightGray;
            this.TxtQntPedidos.Font = new System.Drawing.Font("Segoe UI", 13F);
            this.TxtQntPedidos.Location = new System.Drawing.Point(234, 37);
            this.TxtQntPedidos.Name = "TxtQntPedidos";
            this.TxtQntPedidos.ReadOnly = true;
            this.TxtQntPedidos.Size = new System.Drawing.Size(113, 36);
            this.TxtQntPedidos.TabIndex = 66;
            this.TxtQntPedidos.Text = "0,00";
            this.TxtQntPedidos.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // CbQuitar
            // 
            this.CbQuitar.AutoSize = true;
            this.CbQuitar.Checked = true;
            this.CbQuitar.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CbQuitar.Location = new System.Drawing.Point(240, 163);
            this.CbQuitar.Name = "CbQuitar";
            this.CbQuitar.Size = new System.Drawing.Size(98, 32);
            this.CbQuitar.TabIndex = 65;
            this.CbQuitar.Text = "Quitar?";
            this.CbQuitar.UseVisualStyleBackColor = true;
            this.CbQuitar.CheckedChanged += new System.EventHandler(this.CbQuitar_CheckedChanged);
            // 
            // BtMarcarPago
            // 
            this.BtMarcarPago.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtMarcarPago.ForeColor = System.Drawing.Color.Transparent;
            this.BtMarcarPago.Image = global::BrinoNor.Properties.Resources.vendas_lista_30x30;
            this.BtMarcarPago.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtMarcarPago.Location = new System.Drawing.Point(307, 211);
            this.BtMarcarPago.Name = "BtMarcarPago";
            this.BtMarcarPago.Size = new System.Drawing.Size(205, 54);
            this.BtMarcarPago.TabIndex = 64;
            this.BtMarcarPago.Text = "         MARCAR PAGO";
            this.BtMarcarPago.UseVisualStyleBackColor = true;
            this.BtMarcarPago.Click += new System.EventHandler(this.BtMarcarPago_Click);
            // 
            // BtCanelar
            // 
            this.BtCanelar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtCanelar.ForeColor = System.Drawing.Color.Transparent;
            this.BtCanelar.Image = global::BrinoNor.Properties.Resources.close;
            this.BtCanelar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtCanelar.Location = new System.Drawing.Point(55, 211);
            this.BtCanelar.Name = "BtCanelar";
            this.BtCanelar.Size = new System.Drawing.Size(187, 54);
            this.BtCanelar.TabIndex = 63;
            this.BtCanelar.Text = "  CANCELAR";
            this.BtCanelar.UseVisualStyleBackColor = true;
            this.BtCanelar.Click += new System.EventHandler(this.BtCanelar_Click);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label12.ForeColor = System.Drawing.Color.Yellow;
            this.label12.Location = new System.Drawing.Point(385, 14);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(127, 20);
            this.label12.TabIndex = 59;
            this.label12.Text = "TOTAL PENDENTE";
            // 
            // TxtPendente
            // 
            this.TxtPendente.BackColor = System.Drawing.Color.LightGray;
            this.TxtPendente.Font = new System.Drawing.Font("Segoe UI", 13F);
            this.TxtPendente.Location = new System.Drawing.Point(385, 37);
            this.TxtPendente.Name = "TxtPendente";
            this.TxtPendente.ReadOnly = true;
            this.TxtPendente.Size = new System.Drawing.Size(113, 36);
            this.TxtPendente.TabIndex = 58;
            this.TxtPendente.Text = "0,00";
            this.TxtPendente.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label11.ForeColor = System.Drawing.Color.MintCream;
            this.label11.Location = new System.Drawing.Point(228, 98);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(114, 20);
            this.label11.TabIndex = 57;
            this.label11.Text = "TOTAL A PAGAR";
            // 
            // TxtPago
            // 
            this.TxtPago.Font = new System.Drawing.Font("Segoe UI", 13F);
            this.TxtPago.Location = new System.Drawing.Point(234, 121);
            this.TxtPago.Name = "TxtPago";
            this.TxtPago.Size = new System.Drawing.Size(113, 36);
            this.TxtPago.TabIndex = 0;
            this.TxtPago.Text = "0,00";
            this.TxtPago.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.TxtPago.TextChanged += new System.EventHandler(this.TxtPago_TextChanged);
            this.TxtPago.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtPago_KeyDown);
            this.TxtPago.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtPago_num);
            this.TxtPago.Leave += new System.EventHandler(this.TxtPago_Leave);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label9.ForeColor = System.Drawing.Color.Red;
            this.label9.Location = new System.Drawing.Point(73, 98);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(116, 20);
            this.label9.TabIndex = 53;
            this.label9.Text = "DESCONTO (R$)";
            // 
            // TxtDesconto
            // 
            this.TxtDesconto.BackColor = System.Drawing.Color.Silver;
            this.TxtDesconto.Font = new System.Drawing.Font("Segoe UI", 13F);
            this.TxtDesconto.Location = new System.Drawing.Point(73, 121);
            this.TxtDesconto.Name = "TxtDesconto";
            this.TxtDesconto.Size = new System.Drawing.Size(113, 36);
            this.TxtDesconto.TabIndex = 52;
            this.TxtDesconto.Text = "0,00";
            this.TxtDesconto.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.TxtDesconto.TextChanged += new System.EventHandler(this.TxtDesconto_TextChanged);
            this.TxtDesconto.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtDesconto_KeyDown);
            this.TxtDesconto.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtPago_num);
            this.TxtDesconto.Leave += new System.EventHandler(this.TxtDesconto_Leave);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label8.ForeColor = System.Drawing.Color.FromArgb(0, 192, 0);
            this.label8.Location = new System.Drawing.Point(73, 14);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(100, 20);
            this.label8.TabIndex = 51;
            this.label8.Text = "TOTAL BRUTO";
            // 
            // TxtBruto
            // 
            this.TxtBruto.BackColor = System.Drawing.Color.LightGray;
            this.TxtBruto.Font = new System.Drawing.Font("Segoe UI", 13F);
            this.TxtBruto.Location = new System.Drawing.Point(73, 37);
            this.TxtBruto.Name = "TxtBruto";
            this.TxtBruto.ReadOnly = true;
            this.TxtBruto.Size = new System.Drawing.Size(113, 36);
            this.TxtBruto.TabIndex = 50;
            this.TxtBruto.Text = "0,00";
            this.TxtBruto.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // MarcarPago
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 28F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Red;
            this.ClientSize = new System.Drawing.Size(592, 296);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "MarcarPago";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.MarcarPago_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button BtCanelar;
        private System.Windows.Forms.Button BtMarcarPago;
        public System.Windows.Forms.TextBox TxtPendente;
        public System.Windows.Forms.TextBox TxtPago;
        public System.Windows.Forms.TextBox TxtBruto;
        public System.Windows.Forms.TextBox TxtDesconto;
        private System.Windows.Forms.CheckBox CbQuitar;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox TxtQntPedidos;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox TxtJaPago;
    }
}
