/*
 * A modal dialog that sets one status number on a comma-separated list of box codes. The
 * constructor stores the list and shows how many codes were picked. BtSalvar_Click maps the
 * checked option to a number and sends a single update for all the codes. Alterou then tells the
 * caller whether that update went through.
 */
#nullable disable
namespace BrinoNor.ControleCaixas
{
    public class AlterarEstado : Form
    {
        private System.ComponentModel.IContainer components = null;

        private Panel panel1;
        private Label LbTitulo;
        private Label LbQtd;
        private RadioButton RbCxEmDia;
        private RadioButton RbCxDevolvida;
        private RadioButton RbCxTravada;
        private RadioButton RbCxSumida;
        private Button BtCancelar;
        private Button BtSalvar;

        /// <summary>
        /// Set to true only after the update succeeds. A caller reading it once the dialog closes
        /// can tell a save from a cancel or a failed write.
        /// </summary>
        public bool Alterou { get; private set; }

        // códigos das caixas (separados por vírgula) que vão mudar de estado
        private readonly string Codigos = "";

        public AlterarEstado(string _codigos)
        {
            InitializeComponent();
            Codigos = _codigos;
            int qtd = Codigos.Split(',', StringSplitOptions.RemoveEmptyEntries).Length;
            // A single code shows the raw text, so "1234" gives "Caixa 1234", while "1,2,3" gives
            // "3 caixas selecionadas".
            LbQtd.Text = qtd == 1 ? "Caixa " + Codigos : $"{qtd} caixas selecionadas";
            Tela.EstilizarDialogo(this, BtSalvar, BtCancelar);
        }

        private void BtSalvar_Click(object sender, EventArgs e)
        {
            // Maps the option to the stored number: DEVOLVIDA is 0, EM DIA 1, TRAVADA 2 and SUMIDA
            // 3, and -1 means nothing is checked. All four share one panel, so at most one can be
            // checked at a time.
            int Sts = RbCxDevolvida.Checked ? 0 : RbCxEmDia.Checked ? 1
                    : RbCxTravada.Checked ? 2 : RbCxSumida.Checked ? 3 : -1;
            if (Sts == -1)
            {
                MessageBox.Show("Selecione um estado para as caixas!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // só códigos numéricos entram na instrução
            string CodigosValidos = string.Join(",", Codigos.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(c => long.TryParse(c.Trim(), out long n) ? n.ToString(System.Globalization.CultureInfo.InvariantCulture) : null)
                .Where(c => c != null));
            // For example, " 12, x,0034" becomes "12,34". When WriteMySql returns false, the
            // dialog stays open and Alterou is left unchanged.
            if (!MySql.WriteMySql($"update caixas set Status={Sts} where codigo in({CodigosValidos})"))
                return;

            Alterou = true;
            Close();
        }

        private void BtCanelar_Click(object sender, EventArgs e) => Close();

        /// <summary>
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            panel1 = new Panel();
            LbTitulo = new Label();
            LbQtd = new Label();
            RbCxEmDia = new RadioButton();
            RbCxDevolvida = new RadioButton();
            RbCxTravada = new RadioButton();
            RbCxSumida = new RadioButton();
            BtCancelar = new Button();
            BtSalvar = new Button();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(LbQtd);
            panel1.Controls.Add(RbCxEmDia);
            panel1.Controls.Add(RbCxDevolvida);
            panel1.Controls.Add(RbCxTravada);
            panel1.Controls.Add(RbCxSumida);
            panel1.Controls.Add(BtCancelar);
            panel1.Controls.Add(BtSalvar);
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Location = new Point(2, 2);
            panel1.Size = new Size(420, 300);
            panel1.TabIndex = 0;
            panel1.Name = "panel1";
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Text = "ALTERAR ESTADO DAS CAIXAS";
            LbTitulo.Name = "LbTitulo";
            // 
            // LbQtd
            // 
            LbQtd.AutoSize = true;
            LbQtd.Font = new Font("Segoe UI", 10F);
            LbQtd.ForeColor = Color.Silver;
            LbQtd.Location = new Point(16, 48);
            LbQtd.Text = "";
            LbQtd.Name = "LbQtd";
            // 
            // RbCxEmDia
            // 
            RbCxEmDia.Appearance = Appearance.Button;
            RbCxEmDia.BackColor = Color.FromArgb(45, 45, 48);
            RbCxEmDia.FlatAppearance.BorderSize = 0;
            RbCxEmDia.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbCxEmDia.FlatStyle = FlatStyle.Flat;
            RbCxEmDia.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            RbCxEmDia.ForeColor = Color.White;
            RbCxEmDia.Location = new Point(14, 84);
            RbCxEmDia.Size = new Size(190, 52);
            RbCxEmDia.TabIndex = 0;
            RbCxEmDia.Text = "EM DIA (COM O CLIENTE)";
            RbCxEmDia.TextAlign = ContentAlignment.MiddleCenter;
            RbCxEmDia.UseVisualStyleBackColor = false;
            RbCxEmDia.Name = "RbCxEmDia";
            // 
            // RbCxDevolvida
            // 
            RbCxDevolvida.Appearance = Appearance.Button;
            RbCxDevolvida.BackColor = Color.FromArgb(45, 45, 48);
            RbCxDevolvida.FlatAppearance.BorderSize = 0;
            RbCxDevolvida.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbCxDevolvida.FlatStyle = FlatStyle.Flat;
            RbCxDevolvida.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            RbCxDevolvida.ForeColor = Color.White;
            RbCxDevolvida.Location = new Point(212, 84);
            RbCxDevolvida.Size = new Size(194, 52);
            RbCxDevolvida.TabIndex = 1;
            RbCxDevolvida.Text = "DEVOLVIDA";
            RbCxDevolvida.TextAlign = ContentAlignment.MiddleCenter;
            RbCxDevolvida.UseVisualStyleBackColor = false;
            RbCxDevolvida.Name = "RbCxDevolvida";
            // 
            // RbCxTravada
            // 
            RbCxTravada.Appearance = Appearance.Button;
            RbCxTravada.BackColor = Color.FromArgb(45, 45, 48);
            RbCxTravada.FlatAppearance.BorderSize = 0;
            RbCxTravada.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbCxTravada.FlatStyle = FlatStyle.Flat;
            RbCxTravada.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            RbCxTravada.ForeColor = Color.White;
            RbCxTravada.Location = new Point(14, 140);
            RbCxTravada.Size = new Size(190, 52);
            RbCxTravada.TabIndex = 2;
            RbCxTravada.Text = "TRAVADA";
            RbCxTravada.TextAlign = ContentAlignment.MiddleCenter;
            RbCxTravada.UseVisualStyleBackColor = false;
            RbCxTravada.Name = "RbCxTravada";
            // 
            // RbCxSumida
            // 
            RbCxSumida.Appearance = Appearance.Button;
            RbCxSumida.BackColor = Color.FromArgb(45, 45, 48);
            RbCxSumida.FlatAppearance.BorderSize = 0;
            RbCxSumida.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 99, 235);
            RbCxSumida.FlatStyle = FlatStyle.Flat;
            RbCxSumida.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            RbCxSumida.ForeColor = Color.White;
            RbCxSumida.Location = new Point(212, 140);
            RbCxSumida.Size = new Size(194, 52);
            RbCxSumida.TabIndex = 3;
            RbCxSumida.Text = "SUMIDA";
            RbCxSumida.TextAlign = ContentAlignment.MiddleCenter;
            RbCxSumida.UseVisualStyleBackColor = false;
            RbCxSumida.Name = "RbCxSumida";
            // 
            // BtCancelar
            // 
            BtCancelar.FlatStyle = FlatStyle.Flat;
            BtCancelar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtCancelar.ForeColor = Color.White;
            BtCancelar.Location = new Point(14, 242);
            BtCancelar.Size = new Size(150, 44);
            BtCancelar.TabIndex = 5;
            BtCancelar.Text = "SAIR - ESC";
            BtCancelar.UseVisualStyleBackColor = false;
            BtCancelar.Click += BtCanelar_Click;
            BtCancelar.Name = "BtCancelar";
            // 
            // BtSalvar
            // 
            BtSalvar.FlatStyle = FlatStyle.Flat;
            BtSalvar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtSalvar.ForeColor = Color.White;
            BtSalvar.Location = new Point(256, 242);
            BtSalvar.Size = new Size(150, 44);
            BtSalvar.TabIndex = 4;
            BtSalvar.Text = "SALVAR";
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += BtSalvar_Click;
            BtSalvar.Name = "BtSalvar";
            // 
            // AlterarEstado
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(37, 99, 235);
            ClientSize = new Size(424, 304);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(panel1);
            Name = "AlterarEstado";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
