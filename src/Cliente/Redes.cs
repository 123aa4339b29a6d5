/*
 * Lists the client networks from the Redes table and lets the user add one by name or rename one
 * in the grid. After each successful write it reloads the list in BrinoNor.Conf.Redes. The
 * Atualizando flag makes the change handler ignore the grid filling done by Atualizar.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace BrinoNor.Cliente
{
    public partial class Redes : Form
    {
        /// <summary>
        /// Starts true so the change handler ignores the grid until the first fill finishes.
        /// </summary>
        private bool Atualizando = true;

        public Redes()
        {
            InitializeComponent();            
            Tela.EstilizarGrid(dataGridView1);
            Tela.EstilizarBotao(BtAddProd, Tela.Verde);
        }
        private void Rotas_Load(object sender, EventArgs e)
        {
            Atualizar();
        }
        private void Atualizar()
        {
            DataTable dt = MySql.ReadMySql("Select * from Redes");
            dataGridView1.Rows.Clear();
            Atualizando = true;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dataGridView1.Rows.Add();
                // The hidden Codigo column holds the row's Id, which the rename uses in its where
                // clause.
                dataGridView1["Codigo", i].Value = dt.Rows[i]["Id"].ToString();
                dataGridView1["Nome", i].Value = dt.Rows[i]["Nome"].ToString();
            }
            Atualizando = false;
        }
        private void BtAddProd_Click(object sender, EventArgs e)
        {
            // The 4-character minimum is checked before single quotes are removed.
            if (TxtNome.Text.Length < 4)
            {
                Global.Aviso("O campo Nome deve conter pelo menos 4 letras.");
                return;
            }
            TxtNome.Text = TxtNome.Text.Replace("'", "");
            if (MySql.WriteMySql("insert into Redes(nome)value('" + Tela.Sql(TxtNome.Text) + "')"))
            {
                TxtNome.Text = "";
                Atualizar();
                BrinoNor.Conf.Redes.GetRedes();
            }
        }
        private void DataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (Atualizando)
            {
                return;
            }
            // Trims and upper-cases the new name. Under 4 characters, only a warning is shown and
            // the database is not updated.
            var v = (dataGridView1["Nome", e.RowIndex].Value?.ToString() ?? "").ToUpper().Trim();
            if (v.Length < 4)
            {
                Global.Aviso("O campo Nome deve conter pelo menos 4 letras.");
                return;
            }
            var cod = (string)dataGridView1["Codigo", e.RowIndex].Value;
            if (MySql.WriteMySql($"update Redes set nome = '{Tela.Sql(v)}' where Id = {cod};"))
            {
                BrinoNor.Conf.Redes.GetRedes();
            }
        }
        private void TxtNome_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter acts like clicking ADICIONAR.
            if (e.KeyCode == Keys.Enter)
                BtAddProd.PerformClick();
        }
    }
}
