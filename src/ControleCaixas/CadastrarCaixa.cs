/*
 * Registers a run of consecutive new box codes. On load it proposes the code after the highest one
 * stored. Each edit of the two fields revalidates them through LerCampos and updates the summary
 * and the button. The button finds which codes in the range already exist, asks before skipping
 * them, and inserts the rest in a single statement.
 */
#nullable disable
using System.Data;

namespace BrinoNor.ControleCaixas
{
    // cadastra uma faixa de caixas novas (códigos em sequência, começando no informado)
    // e as deixa no depósito. Pula os códigos que já existirem.
    public class CadastrarCaixa : Form
    {
        // limite por vez — evita abortar no meio com um valor absurdo
        private const int MaximoPorVez = 5000;

        private System.ComponentModel.IContainer components = null;
        private Label LbTitulo;
        private Label label1;
        private TextBox TxtCodigoInicial;
        private Label label2;
        private TextBox TxtQntCaixas;
        private Label LbResumo;
        private Label LbDica;
        private Button BtCadastrar;

        public CadastrarCaixa()
        {
            InitializeComponent();
            Tela.EstilizarBotao(BtCadastrar, Tela.Verde);
        }

        private void CadastrarCaixa_Load(object sender, EventArgs e)
        {
            ProximoCodigo();
            // Setting the code text may not raise TextChanged, for example when the value is
            // unchanged or the read failed, so the summary is refreshed explicitly here.
            Campos_TextChanged(sender, e);
        }

        private void ProximoCodigo()
        {
            // An empty table yields 1000; otherwise the highest code plus one is used, so 1500
            // gives 1501. After a failed read, the field keeps its current text.
            DataTable Dt = MySql.ReadMySql("SELECT coalesce(max(codigo+1), 1000) 'MaxCodigo' FROM caixas");
            if (Dt.Columns.Count == 0 || Dt.Rows.Count == 0) return;
            TxtCodigoInicial.Text = Dt.Rows[0]["MaxCodigo"].ToString();
        }

        // lê (inicial, quantidade) dos campos — false se algum estiver inválido/absurdo
        private bool LerCampos(out int inicial, out int qtd)
        {
            inicial = 0; qtd = 0;
            // Both outs are assigned up front because the && chain can stop before the second
            // TryParse runs. The last check keeps Inicial + Qtd - 1 within int.
            return int.TryParse(TxtCodigoInicial.Text.Trim(), out inicial)
                && int.TryParse(TxtQntCaixas.Text.Trim(), out qtd)
                && inicial > 0 && qtd > 0 && qtd <= MaximoPorVez
                && inicial <= int.MaxValue - qtd; // a faixa não estoura o int
        }

        private void Campos_TextChanged(object sender, EventArgs e)
        {
            // For example, 1000 and 100 show "da 1000 até a 1099"; any invalid field disables the
            // button instead.
            if (LerCampos(out int Inicial, out int Qtd))
            {
                LbResumo.Text = Qtd == 1 ? $"Vai cadastrar a caixa {Inicial}." : $"Vai cadastrar {Qtd} caixas: da {Inicial} até a {Inicial + Qtd - 1}.";
                LbResumo.ForeColor = Color.FromArgb(110, 220, 240);
                BtCadastrar.Enabled = true;
            }
            else
            {
                LbResumo.Text = $"Digite o código inicial e a quantidade (até {MaximoPorVez} por vez).";
                LbResumo.ForeColor = Color.FromArgb(255, 190, 110);
                BtCadastrar.Enabled = false;
            }
        }

        private void BtCadastrar_Click(object sender, EventArgs e)
        {
            if (!LerCampos(out int Inicial, out int Qtd))
            {
                Global.Aviso($"Digite o código inicial e a quantidade (até {MaximoPorVez} por vez).");
                return;
            }

            // códigos da faixa que já existem no banco (serão pulados)
            List<int> Todos = Enumerable.Range(Inicial, Qtd).ToList();
            // The bounds come from LerCampos, so Inicial + Qtd - 1 cannot overflow here. Zero
            // columns is treated as a failed read and ends the click silently.
            DataTable Jaexist = MySql.ReadMySql($"select Codigo from caixas where codigo between {Inicial} and {Inicial + Qtd - 1}");
            if (Jaexist.Columns.Count == 0) return; // erro de leitura

            if (Jaexist.Rows.Count > 0)
            {
                HashSet<int> Existem = Jaexist.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).ToHashSet();
                // At most 15 codes are listed, followed by "..." when there are more, so 20
                // existing codes show 15 of them.
                string ListaJaExistem = string.Join(",", Existem.Take(15)) + (Existem.Count > 15 ? "..." : "");
                if (MessageBox.Show(
                        $"{Existem.Count} desses números já existem e serão pulados.\n" +
                        $"Caixas: {ListaJaExistem}\n\n" +
                        $"Cadastrar as outras assim mesmo?",
                        "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

                Todos.RemoveAll(c => Existem.Contains(c)); // sobram só as que vai cadastrar
            }

            if (Todos.Count == 0)
            {
                Global.Aviso("Nenhuma caixa foi cadastrada (todos os números já existiam).");
                return;
            }

            // uma instrução só para a faixa inteira: tudo ou nada
            if (!MySql.WriteMySql("insert into caixas(codigo)values" + string.Join(",", Todos.Select(c => $"({c})"))))
                return;

            Global.Aviso($"{Todos.Count} caixa(s) cadastrada(s) com sucesso.");
            ProximoCodigo(); // deixa o próximo código da fila pra faixa seguinte
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires both text boxes to Campos_TextChanged and Load to CadastrarCaixa_Load. The
        /// designer defaults of 1000 and 100 stay until the load query fills in the code.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            LbTitulo = new Label();
            label1 = new Label();
            TxtCodigoInicial = new TextBox();
            label2 = new Label();
            TxtQntCaixas = new TextBox();
            LbResumo = new Label();
            LbDica = new Label();
            BtCadastrar = new Button();
            SuspendLayout();
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Text = "CADASTRAR CAIXAS";
            LbTitulo.Name = "LbTitulo";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(16, 52);
            label1.Text = "CÓDIGO INICIAL";
            label1.Name = "label1";
            // 
            // TxtCodigoInicial
            // 
            TxtCodigoInicial.BackColor = Color.White;
            TxtCodigoInicial.BorderStyle = BorderStyle.FixedSingle;
            TxtCodigoInicial.Font = new Font("Segoe UI", 12F);
            TxtCodigoInicial.Location = new Point(14, 70);
            TxtCodigoInicial.Size = new Size(200, 34);
            TxtCodigoInicial.TabIndex = 0;
            TxtCodigoInicial.TextAlign = HorizontalAlignment.Center;
            TxtCodigoInicial.Text = "1000";
            TxtCodigoInicial.MaxLength = 9;
            TxtCodigoInicial.TextChanged += Campos_TextChanged;
            TxtCodigoInicial.Name = "TxtCodigoInicial";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9F);
            label2.ForeColor = Color.Silver;
            label2.Location = new Point(230, 52);
            label2.Text = "QUANTIDADE DE CAIXAS";
            label2.Name = "label2";
            // 
            // TxtQntCaixas
            // 
            TxtQntCaixas.BackColor = Color.White;
            TxtQntCaixas.BorderStyle = BorderStyle.FixedSingle;
            TxtQntCaixas.Font = new Font("Segoe UI", 12F);
            TxtQntCaixas.Location = new Point(228, 70);
            TxtQntCaixas.Size = new Size(218, 34);
            TxtQntCaixas.TabIndex = 1;
            TxtQntCaixas.TextAlign = HorizontalAlignment.Center;
            TxtQntCaixas.Text = "100";
            TxtQntCaixas.MaxLength = 5;
            TxtQntCaixas.TextChanged += Campos_TextChanged;
            TxtQntCaixas.Name = "TxtQntCaixas";
            // 
            // LbResumo
            // 
            LbResumo.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            LbResumo.ForeColor = Color.FromArgb(110, 220, 240);
            LbResumo.Location = new Point(16, 120);
            LbResumo.Size = new Size(430, 50);
            LbResumo.Text = "";
            LbResumo.Name = "LbResumo";
            // 
            // LbDica
            // 
            LbDica.Font = new Font("Segoe UI", 9F);
            LbDica.ForeColor = Color.Gray;
            LbDica.Location = new Point(16, 176);
            LbDica.Size = new Size(430, 44);
            LbDica.Text = "Os números que já existirem são pulados. As caixas novas ficam no depósito até serem enviadas.";
            LbDica.Name = "LbDica";
            // 
            // BtCadastrar
            // 
            BtCadastrar.FlatStyle = FlatStyle.Flat;
            BtCadastrar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtCadastrar.ForeColor = Color.White;
            BtCadastrar.Location = new Point(14, 260);
            BtCadastrar.Size = new Size(432, 50);
            BtCadastrar.TabIndex = 2;
            BtCadastrar.Text = "CADASTRAR";
            BtCadastrar.UseVisualStyleBackColor = false;
            BtCadastrar.Click += BtCadastrar_Click;
            BtCadastrar.Name = "BtCadastrar";
            // 
            // CadastrarCaixa
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(28, 28, 28);
            ClientSize = new Size(460, 330);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "CadastrarCaixa";
            Load += CadastrarCaixa_Load;
            Controls.Add(BtCadastrar);
            Controls.Add(LbDica);
            Controls.Add(LbResumo);
            Controls.Add(TxtQntCaixas);
            Controls.Add(label2);
            Controls.Add(TxtCodigoInicial);
            Controls.Add(label1);
            Controls.Add(LbTitulo);
            Name = "CadastrarCaixa";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
