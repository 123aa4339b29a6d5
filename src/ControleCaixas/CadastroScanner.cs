/*
 * Creates or edits one scanner entry in a list shared with the caller and its combo box, then
 * saves the whole list as JSON. The constructor picks new or edit mode from the id and, when
 * editing, fills the text boxes. The save handler updates the list, rebuilds or extends the combo
 * items, reselects an item and writes the serialized list to the conf table. Cancel closes without
 * touching the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BrinoNor;
using Newtonsoft.Json;

namespace BrinoNor.ControleCaixas
{
    public class CadastroScanner : Form
    {
        /// <summary>
        /// Owned by the caller; each save changes this same list in place, so the caller sees the
        /// result after the dialog closes.
        /// </summary>
        private readonly List<Scanner> ListScanner;
        private readonly ComboBox CbScanner;
        /// <summary>
        /// Guid.Empty means new-scanner mode; any other value is the id looked up on save.
        /// </summary>
        private readonly Guid IdScanner = Guid.Empty;

        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Label LbTitulo;
        private Label label5;
        private TextBox TxtModelo;
        private Label label1;
        private TextBox TxtGetCodigos;
        private Label label2;
        private TextBox TxtLimparMemoria;
        private Label label3;
        private TextBox TxtModoArmazenamanto;
        private Label label4;
        private TextBox TxtModoTransmissao;
        private Label LbDica;
        private Button BtCanelar;
        private Button BtSalvar;

        public CadastroScanner(List<Scanner> _ListScanner, ComboBox _CbScanner, Guid _IdScanner = default)
        {
            InitializeComponent();
            Tela.EstilizarDialogo(this, BtSalvar, BtCanelar);
            ListScanner = _ListScanner;
            CbScanner = _CbScanner;

            if (_IdScanner == Guid.Empty)
            {
                LbTitulo.Text = "NOVO SCANNER";
            }
            else
            {
                LbTitulo.Text = "EDITAR SCANNER";
                IdScanner = _IdScanner;
                // Fields are loaded from the entry at the combo's selected index, so the combo
                // items must follow ListScanner's order and one must be selected.
                Scanner scanner = ListScanner[CbScanner.SelectedIndex];
                TxtModelo.Text = scanner.Modelo;
                TxtLimparMemoria.Text = scanner.LimparCodArmazenados;
                TxtGetCodigos.Text = scanner.GetCodArmazenados;
                TxtModoArmazenamanto.Text = scanner.ModoArmazenamento;
                TxtModoTransmissao.Text = scanner.ModoTransmissao;
            }
        }

        private void BtSalvar_Click(object sender, EventArgs e)
        {
            // The trimmed length is checked, so "  ab  " counts as 2 and is refused, yet the
            // untrimmed text is what gets stored.
            if (TxtModelo.Text.Trim().Length < 4)
            {
                Global.Aviso("O campo modelo deve conter pelo menos 4 letras.");
                return;
            }

            // Read before the combo is cleared, since clearing drops the selection.
            int selecaoAtual = CbScanner.SelectedIndex;
            if (IdScanner != Guid.Empty)
            {
                Scanner scanner = ListScanner.First(x => x.Id.Equals(IdScanner));
                scanner.Modelo = TxtModelo.Text;
                scanner.ModoTransmissao = TxtModoTransmissao.Text;
                scanner.LimparCodArmazenados = TxtLimparMemoria.Text;
                scanner.GetCodArmazenados = TxtGetCodigos.Text;
                scanner.ModoArmazenamento = TxtModoArmazenamanto.Text;

                // Items are rebuilt from the list so a renamed model shows its new text.
                CbScanner.Items.Clear();
                CbScanner.Items.AddRange(ListScanner.Select(x => x.Modelo).ToArray());
            }
            else
            {
                var scanner = new Scanner()
                {
                    Modelo = TxtModelo.Text,
                    ModoTransmissao = TxtModoTransmissao.Text,
                    LimparCodArmazenados = TxtLimparMemoria.Text,
                    GetCodArmazenados = TxtGetCodigos.Text,
                    ModoArmazenamento = TxtModoArmazenamanto.Text
                };
                ListScanner.Add(scanner);
                CbScanner.Items.Add(scanner.Modelo);
            }

            // New entries were appended, so the last item is selected; when editing, the earlier
            // index is restored, with -1 raised to 0.
            CbScanner.SelectedIndex = IdScanner == Guid.Empty ? CbScanner.Items.Count - 1 : Math.Max(0, selecaoAtual);

            string jsonFormas = JsonConvert.SerializeObject(ListScanner);
            // The list is already changed in memory; if the write fails the dialog stays open.
            if (!MySql.WriteMySql("update conf set Scanner = '" + Tela.Sql(jsonFormas) + "'"))
                return;

            Close();
        }

        private void BtCanelar_Click(object sender, EventArgs e)
        {
            Close();
        }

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
            panel1 = new Panel();
            LbTitulo = new Label();
            label5 = new Label();
            TxtModelo = new TextBox();
            label1 = new Label();
            TxtGetCodigos = new TextBox();
            label2 = new Label();
            TxtLimparMemoria = new TextBox();
            label3 = new Label();
            TxtModoArmazenamanto = new TextBox();
            label4 = new Label();
            TxtModoTransmissao = new TextBox();
            LbDica = new Label();
            BtCanelar = new Button();
            BtSalvar = new Button();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(label5);
            panel1.Controls.Add(TxtModelo);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(TxtGetCodigos);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(TxtLimparMemoria);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(TxtModoArmazenamanto);
            panel1.Controls.Add(label4);
            panel1.Controls.Add(TxtModoTransmissao);
            panel1.Controls.Add(LbDica);
            panel1.Controls.Add(BtCanelar);
            panel1.Controls.Add(BtSalvar);
            panel1.Location = new Point(2, 2);
            panel1.Name = "panel1";
            panel1.Size = new Size(440, 470);
            panel1.TabIndex = 0;
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new Size(126, 32);
            LbTitulo.TabIndex = 0;
            LbTitulo.Text = "SCANNER";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Segoe UI", 9F);
            label5.ForeColor = Color.Silver;
            label5.Location = new Point(14, 47);
            label5.Name = "label5";
            label5.Size = new Size(69, 20);
            label5.TabIndex = 1;
            label5.Text = "MODELO";
            // 
            // TxtModelo
            // 
            TxtModelo.BackColor = Color.White;
            TxtModelo.BorderStyle = BorderStyle.FixedSingle;
            TxtModelo.Font = new Font("Segoe UI", 12F);
            TxtModelo.Location = new Point(14, 70);
            TxtModelo.Name = "TxtModelo";
            TxtModelo.Size = new Size(412, 34);
            TxtModelo.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(14, 109);
            label1.Name = "label1";
            label1.Size = new Size(243, 20);
            label1.TabIndex = 2;
            label1.Text = "COMANDO: RECEBER OS CÓDIGOS";
            // 
            // TxtGetCodigos
            // 
            TxtGetCodigos.BackColor = Color.White;
            TxtGetCodigos.BorderStyle = BorderStyle.FixedSingle;
            TxtGetCodigos.Font = new Font("Segoe UI", 12F);
            TxtGetCodigos.Location = new Point(14, 132);
            TxtGetCodigos.Name = "TxtGetCodigos";
            TxtGetCodigos.Size = new Size(412, 34);
            TxtGetCodigos.TabIndex = 1;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9F);
            label2.ForeColor = Color.Silver;
            label2.Location = new Point(14, 169);
            label2.Name = "label2";
            label2.Size = new Size(214, 20);
            label2.TabIndex = 3;
            label2.Text = "COMANDO: LIMPAR MEMÓRIA";
            // 
            // TxtLimparMemoria
            // 
            TxtLimparMemoria.BackColor = Color.White;
            TxtLimparMemoria.BorderStyle = BorderStyle.FixedSingle;
            TxtLimparMemoria.Font = new Font("Segoe UI", 12F);
            TxtLimparMemoria.Location = new Point(14, 194);
            TxtLimparMemoria.Name = "TxtLimparMemoria";
            TxtLimparMemoria.Size = new Size(412, 34);
            TxtLimparMemoria.TabIndex = 2;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9F);
            label3.ForeColor = Color.Silver;
            label3.Location = new Point(14, 231);
            label3.Name = "label3";
            label3.Size = new Size(272, 20);
            label3.TabIndex = 4;
            label3.Text = "COMANDO: MODO ARMAZENAMENTO";
            // 
            // TxtModoArmazenamanto
            // 
            TxtModoArmazenamanto.BackColor = Color.White;
            TxtModoArmazenamanto.BorderStyle = BorderStyle.FixedSingle;
            TxtModoArmazenamanto.Font = new Font("Segoe UI", 12F);
            TxtModoArmazenamanto.Location = new Point(14, 256);
            TxtModoArmazenamanto.Name = "TxtModoArmazenamanto";
            TxtModoArmazenamanto.Size = new Size(412, 34);
            TxtModoArmazenamanto.TabIndex = 3;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Segoe UI", 9F);
            label4.ForeColor = Color.Silver;
            label4.Location = new Point(14, 295);
            label4.Name = "label4";
            label4.Size = new Size(242, 20);
            label4.TabIndex = 5;
            label4.Text = "COMANDO: MODO TRANSMISSÃO";
            // 
            // TxtModoTransmissao
            // 
            TxtModoTransmissao.BackColor = Color.White;
            TxtModoTransmissao.BorderStyle = BorderStyle.FixedSingle;
            TxtModoTransmissao.Font = new Font("Segoe UI", 12F);
            TxtModoTransmissao.Location = new Point(14, 318);
            TxtModoTransmissao.Name = "TxtModoTransmissao";
            TxtModoTransmissao.Size = new Size(412, 34);
            TxtModoTransmissao.TabIndex = 4;
            // 
            // LbDica
            // 
            LbDica.Font = new Font("Segoe UI", 9F);
            LbDica.ForeColor = Color.Gray;
            LbDica.Location = new Point(16, 362);
            LbDica.Name = "LbDica";
            LbDica.Size = new Size(410, 40);
            LbDica.TabIndex = 6;
            LbDica.Text = "Os comandos estão no manual do scanner (é o texto que vira o QR code).";
            // 
            // BtCanelar
            // 
            BtCanelar.FlatStyle = FlatStyle.Flat;
            BtCanelar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtCanelar.ForeColor = Color.White;
            BtCanelar.Image = Properties.Resources.Close_32;
            BtCanelar.Location = new Point(14, 412);
            BtCanelar.Name = "BtCanelar";
            BtCanelar.Size = new Size(164, 44);
            BtCanelar.TabIndex = 6;
            BtCanelar.Text = "RETORNAR";
            BtCanelar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtCanelar.UseVisualStyleBackColor = false;
            BtCanelar.Click += BtCanelar_Click;
            // 
            // BtSalvar
            // 
            BtSalvar.FlatStyle = FlatStyle.Flat;
            BtSalvar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtSalvar.ForeColor = Color.White;
            BtSalvar.Image = Properties.Resources.Salvar_32;
            BtSalvar.Location = new Point(263, 412);
            BtSalvar.Name = "BtSalvar";
            BtSalvar.Size = new Size(163, 44);
            BtSalvar.TabIndex = 5;
            BtSalvar.Text = "SALVAR";
            BtSalvar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += BtSalvar_Click;
            // 
            // CadastroScanner
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(37, 99, 235);
            ClientSize = new Size(444, 474);
            Controls.Add(panel1);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CadastroScanner";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
