/*
 * Read-only dialog that shows one product's prices in two grids, clients on top and suppliers
 * below. The grids are filled on Load by two queries that both bind the product code as @IdProd. A
 * failed query is reported through Global.Aviso and leaves that grid showing an empty table.
 */
using System.Data;
using MySqlConnector;

namespace BrinoNor.Prod
{
    /// <summary>
    /// Preços de um produto em cada cliente (precosClientes) e em cada fornecedor (precosFornecedores).
    /// </summary>
    public class PrecosDoProduto : Form
    {
        private readonly int CodProd;
        internal readonly DataGridView DgvClientes = new() { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
        internal readonly DataGridView DgvFornecedores = new() { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
        private readonly Button BtSair = new() { Text = "SAIR", Dock = DockStyle.Bottom, Height = 36 };

        public PrecosDoProduto(int codProd, string descricao)
        {
            CodProd = codProd;
            Text = "Preços - " + descricao;
            Size = new Size(640, 560);
            StartPosition = FormStartPosition.CenterParent;
            var divisao = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            divisao.Panel1.Controls.Add(DgvClientes);
            // Each grid is added before its Top label. The label therefore claims its strip first
            // and the Fill grid takes the rest. The same order applies to the split container, the
            // bottom button and the top label on the form.
            divisao.Panel1.Controls.Add(new Label { Text = "CLIENTES", Dock = DockStyle.Top, Height = 22 });
            divisao.Panel2.Controls.Add(DgvFornecedores);
            divisao.Panel2.Controls.Add(new Label { Text = "FORNECEDORES", Dock = DockStyle.Top, Height = 22 });
            Controls.Add(divisao);
            Controls.Add(BtSair);
            Controls.Add(new Label { Text = "PRODUTO: " + descricao, Dock = DockStyle.Top, Height = 26 });
            BtSair.Click += (s, e) => Close();
            Tela.EstilizarDialogo(this, null, BtSair);
            Tela.EstilizarGrid(DgvClientes);
            Tela.EstilizarGrid(DgvFornecedores);
            // The queries run when the form loads, not in the constructor. Carregar is internal,
            // so it can be called again to refresh both grids.
            Load += (s, e) => Carregar();
        }

        internal void Carregar()
        {
            // The quoted aliases become the grid's column headers. Rows are sorted by client
            // nickname.
            DgvClientes.DataSource = Ler("select clientes.codigo as 'Código',apelido as 'Cliente',precosClientes.Preco as 'Preço' from precosClientes" +
                " join clientes on precosClientes.IdCliente = clientes.codigo where precosClientes.IdProd = @IdProd order by apelido");
            DgvFornecedores.DataSource = Ler("select fornecedores.codigo as 'Código',nome as 'Fornecedor',precosFornecedores.Preco as 'Preço' from precosFornecedores" +
                " join fornecedores on precosFornecedores.IdForn = fornecedores.codigo where precosFornecedores.IdProd = @IdProd order by nome");
        }

        /// <summary>
        /// Each call uses its own connection. MySqlDataAdapter.Fill opens and closes the connection
        /// itself. The method always returns a table, which is empty when the query fails.
        /// </summary>
        private DataTable Ler(string sql)
        {
            var tabela = new DataTable();
            try
            {
                using var conexao = new MySqlConnection(MySql.ender_mysql);
                using var comando = new MySqlCommand(sql, conexao);
                comando.Parameters.AddWithValue("@IdProd", CodProd);
                using var adaptador = new MySqlDataAdapter(comando);
                adaptador.Fill(tabela);
            }
            catch (Exception ex)
            {
                // The exception message goes to Global.Aviso, and the empty table is still
                // returned.
                Global.Aviso(ex.Message);
            }
            return tabela;
        }
    }
}
