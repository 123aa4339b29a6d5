/*
 * Lists the funcionarios table in a read-only grid and filters it as the user types. It opens
 * Func.Cadastro to add or edit an employee and deletes rows after asking for confirmation.
 * AtualizarDataGrid loads the full table into Tabela. The grid is bound to Tabela.DefaultView, so
 * Filtrar only changes RowFilter and never queries again. Editing and creating both go through
 * Abrir, which reloads the grid only when the dialog reports a change. Deleting also reloads
 * afterwards.
 */
using System.Data;
using MySqlConnector;

namespace BrinoNor.Func
{
    /// <summary>Lista de funcionários (FUNCIONÁRIOS): busca, cadastra, edita pelo Func.Cadastro e exclui.</summary>
    public class Funcionarios : Form, ITelaResponsiva
    {
        private readonly Panel PanelPai;
        private readonly TextBox TxtLocalizar = new() { Dock = DockStyle.Top, Font = new Font("Segoe UI", 12F) };
        private readonly DataGridView dataGridView1 = new() { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
        private readonly Button BtCadastrar = new() { Text = "CADASTRAR", Dock = DockStyle.Bottom, Height = 40 };
        private readonly ContextMenuStrip Menu = new();
        /// <summary>
        /// Replaced on every successful load. The grid stays bound to this table's DefaultView,
        /// which Filtrar narrows.
        /// </summary>
        private DataTable Tabela = new();

        public Funcionarios(Panel Pai_)
        {
            PanelPai = Pai_;
            Text = "FUNCIONÁRIOS";
            Size = new Size(800, 560);
            TxtLocalizar.PlaceholderText = "Localizar por nome, celular ou CPF";
            Controls.Add(dataGridView1);
            Controls.Add(TxtLocalizar);
            Controls.Add(BtCadastrar);
            Tela.EstilizarGrid(dataGridView1, true);
            Tela.EstilizarBotao(BtCadastrar, Tela.Verde);
            Menu.Items.Add("EDITAR", null, (s, e) => Editar());
            Menu.Items.Add("EXCLUIR", null, (s, e) => Excluir());
            dataGridView1.ContextMenuStrip = Menu;
            dataGridView1.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Editar(); };
            TxtLocalizar.TextChanged += (s, e) => Filtrar();
            BtCadastrar.Click += (s, e) => Abrir(new Func.Cadastro());
            // The first load waits for the Load event, so constructing the form does not query the
            // database.
            Load += (s, e) => AtualizarDataGrid();
        }

        public void AtualizarDataGrid()
        {
            var dt = MySql.ReadMySql("select codigo 'Codigo',nome 'Nome',cel 'Cel',Cpf,Senha,Acessos from funcionarios order by nome", 1);
            // If the query fails, the previous table and filter stay on screen.
            if (MySql.Error) return;
            Tabela = dt;
            dataGridView1.DataSource = Tabela.DefaultView;
            foreach (var c in new[] { "Senha", "Acessos" })
                if (dataGridView1.Columns.Contains(c)) dataGridView1.Columns[c].Visible = false;
            // Reapplies the current search text to the newly loaded table.
            Filtrar();
        }

        private void Filtrar()
        {
            // Escapes the search text for a DataView LIKE expression. Quotes are doubled, and '[',
            // '%' and '*' are wrapped in brackets so they match literally. For example, "10%"
            // becomes "10[%]".
            string t = TxtLocalizar.Text.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("*", "[*]");
            // An empty box clears the filter. Otherwise a row is shown if the text appears
            // anywhere in Nome, Cel or Cpf.
            Tabela.DefaultView.RowFilter = t.Length == 0 ? "" : $"Nome like '%{t}%' or Cel like '%{t}%' or Cpf like '%{t}%'";
        }

        /// <summary>
        /// Returns null when no row is current, so both menu actions do nothing.
        /// </summary>
        private DataRowView? Selecionado() => dataGridView1.CurrentRow?.DataBoundItem as DataRowView;

        private void Editar()
        {
            var r = Selecionado();
            if (r == null) return;
            // The row's code goes into CodForn, and the text boxes are pre-filled from the same
            // row.
            var frm = new Func.Cadastro { CodForn = Convert.ToInt32(r["Codigo"]) };
            frm.TxtNome.Text = r["Nome"]?.ToString() ?? "";
            frm.TxtCel.Text = r["Cel"]?.ToString() ?? "";
            frm.TxtCpf.Text = r["Cpf"]?.ToString() ?? "";
            frm.TxtSenha.Text = r["Senha"]?.ToString() ?? "";
            frm.DefinirAcessos(r["Acessos"]?.ToString() ?? "-");
            Abrir(frm);
        }

        private void Abrir(Func.Cadastro frm)
        {
            Sombra.ShowDialogComSombra(frm, this);
            // The dialog is modal, so Modificou is read only after it has closed.
            if (frm.Modificou) AtualizarDataGrid();
        }

        private void Excluir()
        {
            var r = Selecionado();
            if (r == null) return;
            if (MessageBox.Show("Excluir o funcionário " + r["Nome"] + "?", "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            try
            {
                using var con = new MySqlConnection(MySql.ender_mysql);
                con.Open();
                using var cmd = new MySqlCommand("delete from funcionarios where codigo = @codigo", con);
                // The code is sent as a parameter rather than inserted into the SQL text.
                cmd.Parameters.AddWithValue("@codigo", Convert.ToInt32(r["Codigo"]));
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex) { Global.Aviso(ex.Message); return; }
            AtualizarDataGrid();
        }
    }
}
