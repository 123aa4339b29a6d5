using MySqlConnector;

namespace BrinoNor.Acertos
{
    /// <summary>Marca como pagos os itens listados (acerto por item, aba Produtos).</summary>
    public class MarcarPagoIten : Form
    {
        public TextBox TxtCliente = new() { ReadOnly = true, Dock = DockStyle.Top, Font = new Font("Segoe UI", 12F) };
        public TextBox TxtProduto = new() { ReadOnly = true, Dock = DockStyle.Top, Font = new Font("Segoe UI", 12F) };
        public TextBox textBox3 = new() { ReadOnly = true, Dock = DockStyle.Top, Font = new Font("Segoe UI", 12F) };
        public Button BtMarcarPago = new() { Text = "MARCAR PAGO", Dock = DockStyle.Bottom, Height = 42 };
        public bool MarcouPago = false;
        private readonly string ListIdsItens;
        private readonly bool Venda;

        public MarcarPagoIten(string listIdsItens, bool venda)
        {
            ListIdsItens = listIdsItens;
            Venda = venda;
            Text = "MARCAR PAGO";
            Size = new Size(420, 230);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(textBox3);
            Controls.Add(TxtProduto);
            Controls.Add(TxtCliente);
            Controls.Add(BtMarcarPago);
            Tela.EstilizarBotao(BtMarcarPago, Tela.Verde);
            BtMarcarPago.Click += BtMarcarPago_Click;
        }

        private void BtMarcarPago_Click(object sender, EventArgs e)
        {
            string sql = "update vendasItens set pg=true,DtPag=@dtpag where find_in_set(Id,@ids)";
            try
            {
                using var con = new MySqlConnection(MySql.ender_mysql);
                con.Open();
                using var cmd = new MySqlCommand(Venda ? sql : MySql.ParaCompras(sql), con);
                cmd.Parameters.AddWithValue("@dtpag", DateTime.Now.ToString("dd/MM/yyyy"));
                cmd.Parameters.AddWithValue("@ids", (ListIdsItens ?? "").Replace(" ", ""));
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex) { Global.Aviso(ex.Message); return; }
            MarcouPago = true;
            Close();
        }
    }
}
