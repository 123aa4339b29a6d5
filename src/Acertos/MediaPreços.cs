using System.Data;
using MySqlConnector;

namespace BrinoNor.Acertos
{
    /// <summary>Média de preços por produto dos pedidos selecionados (RELAT. VENDAS/COMPRAS › MÉDIA DE PREÇOS).</summary>
    public class MediaPreços : Form
    {
        public readonly DataGridView dataGridView1 = new() { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
        public DataTable Tabela { get; } = new();

        public MediaPreços(string listPedidos, bool venda)
        {
            Text = "MÉDIA DE PREÇOS";
            Size = new Size(760, 520);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(dataGridView1);
            Tela.EstilizarGrid(dataGridView1, true);
            // Media ponderada pela quantidade: soma(quant*preco)/soma(quant).
            string sql = "select produtos.descricao 'Produto',sum(vendasitens.Quant) 'Quant',round(sum(vendasitens.Quant*vendasitens.Preco)/sum(vendasitens.Quant),2) 'Media'," +
                "min(vendasitens.Preco) 'Menor',max(vendasitens.Preco) 'Maior' from vendasitens join produtos on vendasitens.IdProd = produtos.codigo " +
                "where find_in_set(vendasitens.Codigo, @pedidos) group by vendasitens.IdProd,produtos.descricao having sum(vendasitens.Quant) <> 0 order by produtos.descricao";
            try
            {
                using var con = new MySqlConnection(MySql.ender_mysql);
                using var cmd = new MySqlCommand(venda ? sql : MySql.ParaCompras(sql), con);
                cmd.Parameters.AddWithValue("@pedidos", (listPedidos ?? "").Replace(" ", "").Replace("'", ""));
                new MySqlDataAdapter(cmd).Fill(Tabela);
            }
            catch (Exception ex) { Global.Aviso(ex.Message); }
            dataGridView1.DataSource = Tabela;
        }
    }
}
