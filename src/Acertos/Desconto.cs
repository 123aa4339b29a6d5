/*
 * Shows a borderless dialog that loads the gross total and current discount for a set of order
 * codes. It lets the user type a new discount in reais or percent and saves it to every one of
 * those orders as the same percentage. Load fills TotalBruto and the text box. Enter runs
 * DarDesconto, Escape closes, and F5/F6 switch the mode. Modificou turns true only after a
 * successful update, so the caller can read it once the dialog closes.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace BrinoNor.Acertos {
    public class Desconto : Form {
        public bool Modificou = false;
        /// <summary>
        /// Inserted as-is into the IN lists of both the read and the update, so it must be a
        /// comma-separated list of codes.
        /// </summary>
        readonly string ListPedidos;
        readonly bool Venda;
        /// <summary>
        /// Sum of VlNota for the listed orders; stays 0 when the load fails or returns no row.
        /// </summary>
        decimal TotalBruto;
        private System.ComponentModel.IContainer components = null;
        private Panel panel1;

        public Desconto(string _ListPedidos, bool _Venda) {
            InitializeComponent();
            ListPedidos = _ListPedidos;
            Venda = _Venda;
            Tela.EstilizarDialogo(this);
            LbTotalBruto.BackColor = Tela.FundoCampo;
            LbTotalBruto.ForeColor = Tela.ValorVerde;
            label1.ForeColor = Tela.ValorVermelho;
            RbDescReais.ForeColor = Tela.ValorAzul;
            RbDescPorce.ForeColor = Tela.ValorAmarelo;
            label2.ForeColor = System.Drawing.Color.Gray;
            label2.Text = "ENTER CONFIRMA   •   ESC SAI";
            // Centers the hint in the panel; Math.Max keeps it at 0 when the text is wider than
            // the panel.
            label2.Left = Math.Max(0, (panel1.Width - label2.PreferredWidth) / 2);
        }

        private void Desconto_Load(object sender, EventArgs e) {
            var dt = MySql.ReadMySql("SELECT sum(VlNota) as 'VlBruto',sum(VlDesc) as 'VlDesc' FROM vendasPed where codigo in(" + ListPedidos + ")", Venda, 1);
            // On error the form keeps its designer text and TotalBruto stays 0, so any positive
            // discount is later rejected.
            if (MySql.Error || dt.Rows.Count == 0) return;
            TotalBruto = Tela.Dec(dt.Rows[0]["VlBruto"]);
            LbTotalBruto.Text = "TOTAL BRUTO R$ " + Tela.Moeda(TotalBruto);
            TxtDesc.Text = string.Format("{0:0.00}", Tela.Dec(dt.Rows[0]["VlDesc"]));
            TxtDesc.SelectAll();
        }

        private void Desconto_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Enter) {
                // Keeps the Enter key from also reaching the focused text box.
                e.SuppressKeyPress = true;
                DarDesconto();
            } else if (e.KeyCode == Keys.Escape)
                Close();
            else if (e.KeyCode == Keys.F5)
                RbDescReais.Checked = true;
            else if (e.KeyCode == Keys.F6)
                RbDescPorce.Checked = true;
        }

        /// <summary>
        /// Unchecking also raises this event, so switching to percent clears the old value too, and
        /// it is never read in the wrong unit.
        /// </summary>
        private void RbDescReais_CheckedChanged(object sender, EventArgs e) {
            TxtDesc.Text = "";
            TxtDesc.Focus();
        }

        void DarDesconto() {
            // An empty box closes the dialog without writing, leaving Modificou false.
            if (TxtDesc.Text.Trim().Length == 0) {
                Close();
                return;
            }

            if (!decimal.TryParse(TxtDesc.Text.Trim(), out decimal desc) || desc < 0) {
                Global.Aviso("Valor de desconto inválido.");
                TxtDesc.SelectAll();
                return;
            }

            bool emPorcento = RbDescPorce.Checked;
            if (emPorcento && desc > 100) {
                Global.Aviso("O desconto não pode passar de 100%.");
                TxtDesc.SelectAll();
                return;
            }

            if (emPorcento)
                desc = TotalBruto * desc / 100m;
            // Checked after the conversion, so this limit applies in both modes.
            if (desc > TotalBruto) {
                Global.Aviso("O desconto não pode ser maior que o total bruto.");
                TxtDesc.SelectAll();
                return;
            }

            // O total de desconto resultante é refletido em cada item
            // (vlNota / 100 * porcentagem)
            decimal pctFinal = TotalBruto > 0 ? desc / TotalBruto * 100m : 0;
            // A discount in reais becomes a percentage, e.g. 20 off 200 gives 10, so each order
            // gets VlDesc = VlNota/100*10. Invariant culture writes a dot as the decimal
            // separator.
            string pct = pctFinal.ToString(CultureInfo.InvariantCulture);
            // If the write fails, the dialog stays open and Modificou stays false.
            if (MySql.WriteMySql("update vendasPed set VlDesc = ((vlNota/100)*" + pct + ") where codigo in(" + ListPedidos + ")", Venda, 1)) {
                Modificou = true;
                Close();
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Método necessário para suporte ao Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent() {
            panel1 = new Panel();
            LbTotalBruto = new Label();
            label2 = new Label();
            RbDescPorce = new RadioButton();
            label1 = new Label();
            RbDescReais = new RadioButton();
            TxtDesc = new TextBox();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(LbTotalBruto);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(RbDescPorce);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(RbDescReais);
            panel1.Controls.Add(TxtDesc);
            panel1.Location = new System.Drawing.Point(4, 4);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(346, 240);
            panel1.TabIndex = 0;
            // 
            // LbTotalBruto
            // 
            LbTotalBruto.BackColor = Color.LightGray;
            LbTotalBruto.Font = new Font("Segoe UI", 15F);
            LbTotalBruto.ForeColor = Color.Blue;
            LbTotalBruto.Location = new System.Drawing.Point(6, 3);
            LbTotalBruto.Name = "LbTotalBruto";
            LbTotalBruto.Size = new System.Drawing.Size(333, 36);
            LbTotalBruto.TabIndex = 5;
            LbTotalBruto.Text = "TOTAL BRUTO R$:  120,20";
            LbTotalBruto.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 12F);
            label2.Location = new System.Drawing.Point(90, 207);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(151, 21);
            label2.TabIndex = 4;
            label2.Text = "PRECIONE ESC SAIR";
            // 
            // RbDescPorce
            // 
            RbDescPorce.AutoSize = true;
            RbDescPorce.Font = new Font("Segoe UI", 16F);
            RbDescPorce.ForeColor = Color.Yellow;
            RbDescPorce.Location = new System.Drawing.Point(186, 157);
            RbDescPorce.Name = "RbDescPorce";
            RbDescPorce.Size = new System.Drawing.Size(99, 34);
            RbDescPorce.TabIndex = 3;
            RbDescPorce.Text = "% -  F6";
            RbDescPorce.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 13F);
            label1.ForeColor = Color.Red;
            label1.Location = new System.Drawing.Point(90, 66);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(163, 25);
            label1.TabIndex = 2;
            label1.Text = "VALOR DESCONTO";
            // 
            // RbDescReais
            // 
            RbDescReais.AutoSize = true;
            RbDescReais.Checked = true;
            RbDescReais.Font = new Font("Segoe UI", 16F);
            RbDescReais.ForeColor = Color.Cyan;
            RbDescReais.Location = new System.Drawing.Point(59, 157);
            RbDescReais.Name = "RbDescReais";
            RbDescReais.Size = new System.Drawing.Size(106, 34);
            RbDescReais.TabIndex = 1;
            RbDescReais.TabStop = true;
            RbDescReais.Text = "R$ -  F5";
            RbDescReais.UseVisualStyleBackColor = true;
            RbDescReais.CheckedChanged += RbDescReais_CheckedChanged;
            // 
            // TxtDesc
            // 
            TxtDesc.Font = new Font("Segoe UI", 22F);
            TxtDesc.Location = new System.Drawing.Point(90, 94);
            TxtDesc.Name = "TxtDesc";
            TxtDesc.PlaceholderText = "0,00";
            TxtDesc.Size = new System.Drawing.Size(177, 47);
            TxtDesc.TabIndex = 0;
            TxtDesc.TextAlign = HorizontalAlignment.Center;
            // 
            // Desconto
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Red;
            ClientSize = new System.Drawing.Size(355, 249);
            Controls.Add(panel1);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Name = "Desconto";
            StartPosition = FormStartPosition.CenterScreen;
            Load += Desconto_Load;
            KeyDown += Desconto_KeyDown;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
        public TextBox TxtDesc;
        public Label LbTotalBruto;
        private Label label2;
        public RadioButton RbDescPorce;
        private Label label1;
        private RadioButton RbDescReais;
    }
}
