/*
 * Weekly sales grid, plus static helpers shared with TabCompras. Carregar binds the joined
 * tabvendas query, SomenteLeitura locks every column except Preco and the days, CellEndEdit writes
 * the edited cell through SalvarCelula, and Adicionar and Editar use dialogs and then reload.
 * Every write goes through Executar, which reports failures through Global.Aviso and returns
 * false.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using MySqlConnector;

namespace BrinoNor.TabVendas
{
    /// <summary>
    /// Tabela semanal de vendas (tabvendas): a quantidade de cada produto de cada cliente em
    /// cada dia da semana. Dela saem os pedidos do dia (GerarVendas).
    /// </summary>
    public class TabVendas : Form, ITelaResponsiva
    {
        /// <summary>Colunas dos dias, na ordem de DayOfWeek (como a combo de GerarVendas).</summary>
        internal static readonly string[] Dias = { "domingo", "segunda", "terca", "quarta", "quinta", "sexta", "sabado" };

        /// <summary>
        /// FullRowSelect makes SelectedRows hold whole rows, which IdsSelecionados and Editar
        /// depend on.
        /// </summary>
        internal readonly DataGridView Dgv = new() { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
        private readonly FlowLayoutPanel Barra = new() { Dock = DockStyle.Top, Height = 54, Padding = new Padding(6), BackColor = Tela.FundoPainel };

        public TabVendas()
        {
            Text = "TAB. VENDAS";
            BackColor = Tela.Fundo;
            FormBorderStyle = FormBorderStyle.None;
            Tela.EstilizarGrid(Dgv, true);
            Botao(Barra, "ADICIONAR", Tela.Verde, Adicionar);
            Botao(Barra, "EDITAR", Tela.Azul, Editar);
            Botao(Barra, "GERAR VENDAS", Tela.Laranja, () => { using var f = new GerarVendas(); f.ShowDialog(); });
            Controls.Add(Dgv);
            Controls.Add(Barra);
            Dgv.CellEndEdit += (_, e) => SalvarCelula(Dgv, "tabvendas", e);
            // Same flow as the purchase grid, but marks days in veranotacaovenda.
            Load += (_, _) => { Carregar(); AvisarDiasSemGerar("veranotacaovenda", new MessageBox_AnotouCarga(), m => m.txt_msg, m => m.cb_nao_mostrar); };
        }

        internal void Carregar()
        {
            // The client shows as apelido, unless apelido is null or empty, in which case nome is
            // used. Example: apelido '' turns into null through nullif, so coalesce picks nome.
            Dgv.DataSource = MySql.ReadMySql("select t.Id, coalesce(nullif(c.apelido,''),c.nome) Cliente, p.descricao Produto, t.Preco, " +
                string.Join(", ", Dias.Select(d => "t." + d)) + ", t.manha, t.tarde, t.sec from tabvendas t" +
                " left join clientes c on c.codigo = t.IdCliente left join produtos p on p.codigo = t.IdProd order by Cliente, Produto", 1);
            SomenteLeitura(Dgv);
        }

        private void Adicionar()
        {
            using var f = new AddProdCliente();
            f.ShowDialog();
            // Either negative code stops the insert.
            if (f.CodCliente < 0 || f.CodProd < 0) return;
            Executar("insert into tabvendas (IdProd, IdCliente, Preco, manha, tarde, sec) values (@prod, @pessoa, @preco, @manha, @tarde, @sec)",
                new("@prod", f.CodProd), new("@pessoa", f.CodCliente), new("@preco", decimal.Parse(f.Preço, Tela.PtBr)),
                new("@manha", f.Manha), new("@tarde", f.Tarde), new("@sec", !f.Primario));
            Carregar();
        }

        private void Editar()
        {
            var ids = IdsSelecionados(Dgv);
            if (ids.Length == 0) return;
            using var f = new EditarInfor();
            // Prefilled from the first selected row only. The update applies to every selected Id.
            var linha = Dgv.SelectedRows[0];
            f.CbManha.Checked = Convert.ToBoolean(linha.Cells["manha"].Value);
            f.CbTarde.Checked = Convert.ToBoolean(linha.Cells["tarde"].Value);
            f.RbSecundario.Checked = Convert.ToBoolean(linha.Cells["sec"].Value);
            f.RbPrimario.Checked = !f.RbSecundario.Checked;
            f.ShowDialog();
            // Only manha, tarde and sec are written here. The sales query has no route column.
            if (!f.Salvou) return;
            foreach (int id in ids)
                Executar("update tabvendas set manha = @manha, tarde = @tarde, sec = @sec where Id = @id",
                    new("@manha", f.Manha), new("@tarde", f.Tarde), new("@sec", f.Secundario), new("@id", id));
            Carregar();
        }

        // ---- usados também por TabCompra.TabCompras ----

        internal static void Botao(FlowLayoutPanel barra, string texto, System.Drawing.Color cor, Action acao)
        {
            // The control name drops spaces and dots from the text, so "GERAR VENDAS" becomes
            // "BtGERARVENDAS". The bar shows buttons in the order they are added.
            var bt = new Button { Text = texto, Height = 40, Width = 170, Font = new System.Drawing.Font("Segoe UI", 10f, System.Drawing.FontStyle.Bold), Name = "Bt" + texto.Replace(" ", "").Replace(".", "") };
            Tela.EstilizarBotao(bt, cor);
            bt.Click += (_, _) => acao();
            barra.Controls.Add(bt);
        }

        /// <summary>Só o preço e os dias são editados na grade; o resto passa pelos diálogos.</summary>
        internal static void SomenteLeitura(DataGridView dgv)
        {
            // A column is editable only when it is Preco or one of the Dias names. That makes Id,
            // names, manha, tarde and sec read-only in the grid.
            foreach (DataGridViewColumn c in dgv.Columns)
                c.ReadOnly = c.Name != "Preco" && !Dias.Contains(c.Name);
            // The Id column stays in each row's cells when hidden, and IdsSelecionados and
            // SalvarCelula read it from there.
            if (dgv.Columns.Contains("Id")) dgv.Columns["Id"].Visible = false;
        }

        /// <summary>
        /// Returns the hidden Id of each selected row, or an empty array when nothing is selected.
        /// </summary>
        internal static int[] IdsSelecionados(DataGridView dgv) =>
            dgv.SelectedRows.Cast<DataGridViewRow>().Select(r => Convert.ToInt32(r.Cells["Id"].Value)).ToArray();

        /// <summary>
        /// Ignores every column except Preco and the days, the same set SomenteLeitura leaves
        /// editable. The column name goes into the SQL as it is, and the value and Id go in as
        /// parameters.
        /// </summary>
        internal static void SalvarCelula(DataGridView dgv, string tabela, DataGridViewCellEventArgs e)
        {
            string coluna = dgv.Columns[e.ColumnIndex].Name;
            if (coluna != "Preco" && !Dias.Contains(coluna)) return;
            // A cleared cell is null or DBNull, and is saved as 0.
            var valor = dgv[e.ColumnIndex, e.RowIndex].Value;
            Executar($"update {tabela} set {coluna} = @valor where Id = @id",
                new("@valor", valor is DBNull || valor == null ? 0m : Convert.ToDecimal(valor)), new("@id", Convert.ToInt32(dgv["Id", e.RowIndex].Value)));
        }

        /// <summary>
        /// Anota o dia de hoje em veranotacao*; os dias anteriores ainda sem pedidos gerados são
        /// mostrados no aviso, que pode ser calado ("não mostrar de novo").
        /// </summary>
        internal static void AvisarDiasSemGerar<T>(string tabela, T aviso, Func<T, Label> msg, Func<T, CheckBox> naoMostrar) where T : Form
        {
            // aviso is disposed on every path, including the early return when there is nothing to
            // show.
            using (aviso)
            {
                // Inserts today's row only if it is missing, so opening the screen several times
                // in one day still leaves one row. The day comes from the database server's
                // curdate.
                Executar($"insert into {tabela} (data) select curdate() from dual where not exists (select 1 from {tabela} where data = curdate())");
                // Selects past days only, never today, that are still unmarked and not silenced,
                // oldest first.
                DataTable dt = MySql.ReadMySql($"select data from {tabela} where anotou = 0 and avisar = 1 and data < curdate() order by data", 0);
                // With no pending days, nothing is shown.
                if (dt.Rows.Count == 0) return;
                // Appends the day list to the label's existing text, one day per line, as
                // day/month/year followed by the weekday name in Portuguese.
                msg(aviso).Text += ":\n\n" + string.Join("\n", dt.Rows.Cast<DataRow>().Select(r => Convert.ToDateTime(r[0]).ToString("dd/MM/yyyy - dddd", Tela.PtBr)));
                aviso.ShowDialog();
                // Silencing clears avisar for every past unmarked day at once, not just the ones
                // listed.
                if (naoMostrar(aviso).Checked)
                    Executar($"update {tabela} set avisar = 0 where anotou = 0 and data < curdate()");
            }
        }

        /// <summary>Escreve com os valores em parâmetros; false (e o erro mostrado) quando falha.</summary>
        internal static bool Executar(string sql, params MySqlParameter[] parametros)
        {
            try
            {
                // Each call opens its own connection, and using closes it on every path.
                using var con = new MySqlConnection(MySql.ender_mysql);
                con.Open();
                using var cmd = new MySqlCommand(sql, con);
                cmd.Parameters.AddRange(parametros);
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, whether from the connection or the SQL, is shown through
                // Global.Aviso instead of being thrown, and the method returns false.
                Global.Aviso(ex.Message);
                return false;
            }
        }
    }
}
