/*
 * Turns the quantities stored for one weekday in TabVendas into sales orders dated on a chosen
 * date. Picking a date sets the weekday combo. Saving hides the main panel behind a loading panel
 * and runs SalvarVendas on a worker thread. SalvarVendas groups the rows by client and sends one
 * SQL batch that, for each client, inserts the items, inserts the order, links the items to it and
 * fills in the total. The form then closes on success, or shows the main panel again on failure.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.TabVendas
{
    /// <summary>
    /// Gera os pedidos de venda de uma vez, a partir da tabela de vendas
    /// pre-programadas (TabVendas). Cada dia da semana e uma COLUNA na
    /// tabela, guardando a quantidade do produto desse dia. Para cada
    /// cliente e gerado um pedido com a data escolhida.
    /// </summary>
    public class GerarVendas : Form
    {
        private System.ComponentModel.IContainer components;
        private Panel panelPrincipal;
        private Label LbTitulo;
        private Label label1;
        private ComboBox CbDiaSemana;
        private Label label2;
        private DateTimePicker DataVenda;
        private Label LbInfo;
        private Button BtSair;
        private Button BtSalvar;
        private Panel PanelCarregando;
        private PictureBox ImageCarregando;

        public GerarVendas()
        {
            InitializeComponent();
            Tela.EstilizarDialogo(this, BtSalvar, BtSair, null, false, true);
        }

        private void GerarVendas_Load(object sender, EventArgs e)
        {
            // The loading panel and its image take the main panel's exact bounds, so swapping
            // visibility fully covers the form's contents.
            PanelCarregando.Location = panelPrincipal.Location;
            PanelCarregando.Size = panelPrincipal.Size;
            ImageCarregando.Size = panelPrincipal.Size;
            ImageCarregando.Location = new System.Drawing.Point(0, 0);
            DataVenda.Value = DateTime.Now.Date;
            // Called directly so the combo is set even when the assignment above does not raise
            // ValueChanged.
            DataVenda_ValueChanged(sender, e);
        }

        private async void BtSalvar_Click(object sender, EventArgs e)
        {
            // The combo is DropDownList, so a negative index only means nothing is selected.
            if (CbDiaSemana.SelectedIndex < 0)
            {
                Global.Aviso("Escolha o dia da semana.");
                return;
            }
            //DateTimePicker.DayOfWeek e os itens da combo seguem a mesma
            //ordem (Domingo, Segunda, Terça, Quarta, Quinta, Sexta, Sabado)
            string Coluna = CbDiaSemana.Text.Replace('ç', 'c');
            // Values are read from the controls here, on the UI thread, because the worker must
            // not touch the controls.
            DateTime Data = DataVenda.Value;
            panelPrincipal.Visible = false;
            PanelCarregando.Visible = true;
            PanelCarregando.BringToFront();
            string erro = await System.Threading.Tasks.Task.Run(() => SalvarVendas(Coluna, Data));
            // The form may have been closed while the batch was running.
            if (IsDisposed) return;
            if (erro != null)
            {
                PanelCarregando.Visible = false;
                panelPrincipal.Visible = true;
                // An empty string means the database layer already showed its message.
                if (erro.Length > 0) Global.Aviso(erro);
                return;
            }
            Close();
        }

        //devolve null quando salvou, "" para fechar em silencio (mensagem ja
        //mostrada pelo ReadMySql/WriteMySql) ou texto para avisar o usuario.
        //so mexe no banco: os controles seguem na thread da tela.
        private static string SalvarVendas(string Coluna, DateTime Data)
        {
            string DataPed = Data.ToString("yyyy-MM-dd");
            // The column name comes from the combo text, so "Terça" becomes column Terca.
            DataTable rows = MySql.ReadMySql("select " + Coluna + ",IdProd,IdCliente,Preco,Id from TabVendas" +
                " where " + Coluna + " != 0" +
                " group by Id order by IdCliente", 1);
            //ReadMySql ja mostrou o erro e devolveu a tabela vazia
            if (MySql.Error || rows.Columns.Count == 0) return "";
            if (rows.Rows.Count == 0) return "Não tem nada para gerar nesse dia.";
            var SqlCommands = new System.Text.StringBuilder();
            // Rows come back ordered by IdCliente, and each group becomes one order.
            foreach (var grp in rows.Rows.Cast<DataRow>().GroupBy(r => r["IdCliente"].ToString()))
            {
                // Items go in with a null Codigo. The update after the order insert gives them the
                // newest order code, so this order of statements must be kept.
                SqlCommands.Append("insert into VendasItens(IdProd,Quant,Preco)values");
                //quantidades/precos separados por ponto
                SqlCommands.Append(string.Join(",", grp.Select(r =>
                    $"({r["IdProd"]},{r[Coluna].ToString().Replace(',', '.')},{r["Preco"].ToString().Replace(',', '.')})")));
                SqlCommands.Append(';');
                // Example: a client with quantities 2 at 3.5 and 1 at 10 gets one order whose
                // VlNota is 2*3.5 + 1*10 = 17.
                SqlCommands.Append("insert into VendasPed(IdCliente,DataVenda,DataVenc)value" +
                    $"({grp.Key},'{DataPed}','{DataPed}');" +
                    "update VendasItens set Codigo = (select max(codigo) from VendasPed) where codigo is null;" +
                    "update VendasPed inner join( select (select max(codigo) from VendasItens) as Codigo,coalesce(sum(quant * preco),0) as soma from VendasItens where VendasItens.Codigo = (select max(codigo) from VendasPed) )as b2 on VendasPed.Codigo = b2.Codigo set VendasPed.VlNota = b2.soma;");
            }

            //anota que a data escolhida teve os pedidos gerados
            SqlCommands.Append($"update VerAnotacaoVenda set anotou = true where data = '{DataPed}';");

            // The whole batch for every client is sent in a single write.
            if (!MySql.WriteMySql(SqlCommands.ToString(), 1)) return "";
            return null;
        }

        private void BtSair_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// A data muda o dia da semana. Assim a combo acompanha a data
        /// escolhida (e permite gerar o dia da semana sem ser o de "hoje").
        /// </summary>
        private void DataVenda_ValueChanged(object sender, EventArgs e)
        {
            // DayOfWeek runs from Sunday = 0 to Saturday = 6, which matches the combo's item
            // order.
            CbDiaSemana.SelectedIndex = (int)DataVenda.Value.DayOfWeek;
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
            components = new System.ComponentModel.Container();
            panelPrincipal = new Panel();
            LbTitulo = new Label();
            label1 = new Label();
            CbDiaSemana = new ComboBox();
            label2 = new Label();
            DataVenda = new DateTimePicker();
            LbInfo = new Label();
            BtSair = new Button();
            BtSalvar = new Button();
            PanelCarregando = new Panel();
            ImageCarregando = new PictureBox();
            panelPrincipal.SuspendLayout();
            PanelCarregando.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ImageCarregando).BeginInit();
            SuspendLayout();
            // 
            // panelPrincipal
            // 
            panelPrincipal.Controls.Add(LbTitulo);
            panelPrincipal.Controls.Add(label1);
            panelPrincipal.Controls.Add(CbDiaSemana);
            panelPrincipal.Controls.Add(label2);
            panelPrincipal.Controls.Add(DataVenda);
            panelPrincipal.Controls.Add(LbInfo);
            panelPrincipal.Controls.Add(BtSair);
            panelPrincipal.Controls.Add(BtSalvar);
            panelPrincipal.BackColor = Color.FromArgb(28, 28, 28);
            panelPrincipal.Location = new Point(2, 2);
            panelPrincipal.Size = new Size(480, 230);
            panelPrincipal.TabIndex = 0;
            panelPrincipal.Name = "panelPrincipal";
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Text = "GERAR VENDAS";
            LbTitulo.Name = "LbTitulo";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9f);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(16, 48);
            label1.Text = "DIA DA SEMANA (COLUNA DA TABELA)";
            label1.Name = "label1";
            // 
            // CbDiaSemana
            // 
            CbDiaSemana.DropDownStyle = ComboBoxStyle.DropDownList;
            CbDiaSemana.Font = new Font("Segoe UI", 12f);
            CbDiaSemana.FormattingEnabled = true;
            CbDiaSemana.Location = new Point(14, 66);
            CbDiaSemana.Size = new Size(290, 36);
            CbDiaSemana.TabIndex = 0;
            CbDiaSemana.Items.AddRange(new object[] { "Domingo", "Segunda", "Terça", "Quarta", "Quinta", "Sexta", "Sabado" });
            CbDiaSemana.Name = "CbDiaSemana";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9f);
            label2.ForeColor = Color.Silver;
            label2.Location = new Point(322, 48);
            label2.Text = "DATA DA VENDA";
            label2.Name = "label2";
            // 
            // DataVenda
            // 
            DataVenda.Font = new Font("Segoe UI", 12f);
            DataVenda.Format = DateTimePickerFormat.Short;
            DataVenda.Location = new Point(320, 66);
            DataVenda.Size = new Size(146, 34);
            DataVenda.TabIndex = 1;
            DataVenda.Value = new DateTime(2020, 6, 14, 12, 32, 0, 0);
            DataVenda.ValueChanged += DataVenda_ValueChanged;
            DataVenda.Name = "DataVenda";
            // 
            // LbInfo
            // 
            LbInfo.Font = new Font("Segoe UI", 9f);
            LbInfo.ForeColor = Color.Gray;
            LbInfo.Location = new Point(16, 112);
            LbInfo.Size = new Size(450, 44);
            LbInfo.Text = "As quantidades do dia escolhido viram pedidos de venda para cada cliente, com a data informada.";
            LbInfo.Name = "LbInfo";
            // 
            // BtSair
            // 
            BtSair.FlatStyle = FlatStyle.Flat;
            BtSair.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            BtSair.ForeColor = Color.White;
            BtSair.Location = new Point(14, 170);
            BtSair.Size = new Size(150, 44);
            BtSair.TabIndex = 2;
            BtSair.Text = "CANCELAR";
            BtSair.UseVisualStyleBackColor = false;
            BtSair.Click += BtSair_Click;
            BtSair.Name = "BtSair";
            // 
            // BtSalvar
            // 
            BtSalvar.FlatStyle = FlatStyle.Flat;
            BtSalvar.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            BtSalvar.ForeColor = Color.White;
            BtSalvar.Location = new Point(296, 170);
            BtSalvar.Size = new Size(170, 44);
            BtSalvar.TabIndex = 3;
            BtSalvar.Text = "GERAR VENDAS";
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += BtSalvar_Click;
            BtSalvar.Name = "BtSalvar";
            // 
            // PanelCarregando
            // 
            PanelCarregando.Controls.Add(ImageCarregando);
            PanelCarregando.BackColor = Color.FromArgb(28, 28, 28);
            PanelCarregando.Location = new Point(2, 2);
            PanelCarregando.Size = new Size(480, 230);
            PanelCarregando.TabIndex = 1;
            PanelCarregando.Visible = false;
            PanelCarregando.Name = "PanelCarregando";
            // 
            // ImageCarregando
            // 
            ImageCarregando.Image = BrinoNor.Properties.Resources.carregandoAnimado;
            ImageCarregando.Location = new Point(0, 0);
            ImageCarregando.Size = new Size(480, 230);
            ImageCarregando.SizeMode = PictureBoxSizeMode.CenterImage;
            ImageCarregando.TabIndex = 0;
            ImageCarregando.TabStop = false;
            ImageCarregando.Name = "ImageCarregando";
            // 
            // GerarVendas
            // 
            AutoScaleDimensions = new SizeF(9f, 23f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(37, 99, 235);
            ClientSize = new Size(484, 234);
            Font = new Font("Segoe UI", 10f);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Load += GerarVendas_Load;
            Controls.Add(PanelCarregando);
            Controls.Add(panelPrincipal);
            Name = "GerarVendas";
            panelPrincipal.ResumeLayout(false);
            panelPrincipal.PerformLayout();
            PanelCarregando.ResumeLayout(false);
            PanelCarregando.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)ImageCarregando).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
