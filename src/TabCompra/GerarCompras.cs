/*
 * Dialog that turns one weekday column of TabCompras into purchase orders dated with the chosen
 * date. Picking a date selects the matching weekday. Saving swaps the main panel for the loading
 * panel and runs SalvarCompras on a new thread. That method builds one multi-statement SQL string
 * with a batch of item inserts and an order per supplier, then writes it in a single call. The
 * form is closed through Invoke on every path.
 */
using System;
using System.Data;
using System.Threading;
using System.Windows.Forms;

namespace BrinoNor.TabCompra
{
    public partial class GerarCompras : Form
    {
        public GerarCompras()
        {
            InitializeComponent();
            Tela.EstilizarDialogo(this, BtSalvar, BtSair);
        }

        private void GerarCompras_Load(object sender, EventArgs e)
        {
            // Lay the loading panel and its image exactly over the main panel so showing it hides
            // the inputs.
            PanelCarregando.Location = panelPrincipal.Location;
            PanelCarregando.Size = panelPrincipal.Size;
            ImageCarregando.Size = panelPrincipal.Size;
            ImageCarregando.Location = new System.Drawing.Point(0, 0);

            // Setting the date normally raises ValueChanged, which preselects today's weekday in
            // the combo.
            DataCompra.Value = DateTime.Now.Date;
        }

        private void BtSalvar_Click(object sender, EventArgs e)
        {
            if (CbDiaSemana.SelectedIndex < 0)
            {
                Global.Aviso("Escolha o dia da semana.");
                return;
            }
            // The combo text is used as a column name, so "Terça" becomes "Terca".
            string Coluna = CbDiaSemana.Text.Replace('ç', 'c');
            panelPrincipal.Visible = false;
            PanelCarregando.Visible = true;
            Thread t = new Thread(() => SalvarCompras(Coluna, DataCompra.Value));
            t.Start();
        }

        private void SalvarCompras(string Coluna, DateTime Data)
        {
            // Formats the date as a literal for the SQL statements below.
            string data = Data.ToString("yyyy-MM-dd");
            string SQLTxt = $"select {Coluna},IdProd,IdForn,Preco,Id from TabCompras" +
                            $" where {Coluna} != 0" +
                            " group by Id order by IdForn";
            // Rows arrive sorted by IdForn, so each supplier's items are contiguous, which the
            // grouping loop depends on.
            DataTable Dt = MySql.ReadMySql(SQLTxt, 1);
            if (MySql.Error)
            {
                Invoke(new MethodInvoker(() => this.Close()));
                return;
            }
            if (Dt.Rows.Count == 0)
            {
                Global.Aviso("Não tem nada para salvar");
                Invoke(new MethodInvoker(() => this.Close()));
                return;
            }
            string IdFornAnt = Dt.Rows[0]["IdForn"].ToString();
            SQLTxt = "insert into comprasItens(IdProd,Quant,Preco)values";
            bool Fim = false;
            for (int i = 0; i < Dt.Rows.Count; i++)
            {
                string IdForn = Dt.Rows[i]["IdForn"].ToString();
                string IdProd = Dt.Rows[i]["IdProd"].ToString();
                string Quant = Dt.Rows[i][Coluna].ToString().Replace(',', '.');
                string Preco = Dt.Rows[i]["Preco"].ToString().Replace(',', '.');
                // Runs when the supplier changes or on the extra final pass, closing the previous
                // supplier's batch.
                if (IdFornAnt != IdForn || Fim)
                {
                    // Swaps the trailing comma of the values list for a statement terminator.
                    SQLTxt = SQLTxt.Remove(SQLTxt.Length - 1, 1) + ";";
                    // Inserts the order, then gives every item without a Codigo the newest order
                    // code, and sets VlNota to the sum of quant * preco over those items.
                    SQLTxt += "insert into comprasPed(IdForn,DataCompra,DataVenc)value" +
                              $"({IdFornAnt},'{data}','{data}');" +
                              "update comprasItens set Codigo = " +
                              "(select max(codigo) from ComprasPed) " +
                              "where codigo is null;" +
                              "update ComprasPed inner join" +
                              "( select (select max(codigo) from comprasItens) as Codigo," +
                              "coalesce(sum(quant * preco),0) as soma from comprasItens " +
                              "where comprasItens.Codigo = (select max(codigo) " +
                              "from ComprasPed) )as b2 on ComprasPed.Codigo = b2.Codigo " +
                              "set ComprasPed.VlNota = b2.soma;";
                    if (Fim) break;
                    SQLTxt += "insert into comprasItens(IdProd,Quant,Preco)values";
                    IdFornAnt = IdForn;
                }
                // After a switch IdFornAnt was just updated, so the current row opens the new
                // supplier's batch.
                if (IdFornAnt == IdForn)
                {
                    SQLTxt += $"({IdProd},{Quant},{Preco}),";
                }
                // On the last row i is stepped back, so the loop revisits it with Fim set. For
                // rows A, A, B: B is added at i=2, then i becomes 1 and then 2 again, and the Fim
                // branch flushes supplier B and breaks.
                if (i == Dt.Rows.Count - 1)
                {
                    Fim = true;
                    i--;
                }
            }
            // Marks the purchase date as noted in the same write as the orders.
            SQLTxt = SQLTxt + "update VerAnotacaoCompra set anotou = true where data = '" + data + "';";
            if (MySql.WriteMySql(SQLTxt, 1) == false)
            {
                Invoke(new MethodInvoker(() => this.Close()));
                return;
            }
            Invoke(new MethodInvoker(() => this.Close()));
        }

        private void BtSair_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void DataCompra_ValueChanged(object sender, EventArgs e)
        {
            // Indexes follow the combo's item order, Domingo = 0 through Sabado = 6.
            if (DataCompra.Value.DayOfWeek == DayOfWeek.Sunday)
                CbDiaSemana.SelectedIndex = 0;
            else if (DataCompra.Value.DayOfWeek == DayOfWeek.Monday)
                CbDiaSemana.SelectedIndex = 1;
            else if (DataCompra.Value.DayOfWeek == DayOfWeek.Tuesday)
                CbDiaSemana.SelectedIndex = 2;
            else if (DataCompra.Value.DayOfWeek == DayOfWeek.Wednesday)
                CbDiaSemana.SelectedIndex = 3;
            else if (DataCompra.Value.DayOfWeek == DayOfWeek.Thursday)
                CbDiaSemana.SelectedIndex = 4;
            else if (DataCompra.Value.DayOfWeek == DayOfWeek.Friday)
                CbDiaSemana.SelectedIndex = 5;
            else if (DataCompra.Value.DayOfWeek == DayOfWeek.Saturday)
                CbDiaSemana.SelectedIndex = 6;
        }
    }
}
