/*
 * Keeps the rotasForn table in step with a grid. Loading the form fills the grid. The text box and
 * button insert a new name, and editing a Nome cell writes an update straight to the database.
 * After each write, the shared Conf.Config route list is brought in line: it is reloaded after an
 * insert, and the matching entry is renamed after an update. The Atualizando flag separates values
 * the code puts into the grid from values the user types.
 */
using ClosedXML.Excel;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.Forn
{
    public partial class Rotas : Form
    {
        /// <summary>
        /// Starts true, so cell-change events raised while the form is being built are ignored
        /// until the first load finishes.
        /// </summary>
        bool Atualizando = true;
        public Rotas()
        {
            InitializeComponent();
            Tela.EstilizarGrid(dataGridView1);
            Tela.EstilizarBotao(BtAddProd, Tela.Verde);
        }

        private void Rotas_Load(object sender, EventArgs e)
        {
            Atualizar();
        }

        void Atualizar()
        {
            DataTable Dts = MySql.ReadMySql("Select * from rotasForn", 1);
            dataGridView1.Rows.Clear();

            // Raised only around the fill loop, so the values written there do not trigger the
            // database update in dataGridView1_CellValueChanged.
            Atualizando = true;
            for (int i = 0; i < Dts.Rows.Count; i++)
            {
                dataGridView1.Rows.Add();
                dataGridView1.Rows[i].Cells["Codigo"].Value = Dts.Rows[i]["Codigo"].ToString();
                dataGridView1.Rows[i].Cells["Nome"].Value = Dts.Rows[i]["Nome"].ToString();
            }
            Atualizando = false;
        }

        private void BtAddProd_Click(object sender, EventArgs e)
        {
            if (TxtNome.Text.Length < 4)
            {
                Global.Aviso("O campo Nome deve conter pelo menos 4 letras.");
                return;
            }

            // Apostrophes are removed from the text box itself, so the user sees the same stripped
            // name that gets inserted.
            TxtNome.Text = TxtNome.Text.Replace("'", "");
            bool b = MySql.WriteMySql("insert into rotasForn(nome)value('" + Tela.Sql(TxtNome.Text) + "')", 1);
            if (!b)
                return;

            TxtNome.Text = "";
            Atualizar();

            Conf.Config.AtualizarRotasForn();
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (Atualizando)
                return;

            // A missing value becomes an empty string and fails the length check. The stored name
            // is uppercased and trimmed, but the grid cell keeps the text as it was typed.
            var NovoNome = dataGridView1.Rows[e.RowIndex].Cells["Nome"].Value?.ToString().ToUpper().Trim() ?? "";
            if (NovoNome.Length < 4)
            {
                Global.Aviso("O campo Nome deve conter pelo menos 4 letras.");
                return;
            }

            string Codigo = dataGridView1.Rows[e.RowIndex].Cells["Codigo"].Value.ToString();
            if (!MySql.WriteMySql($"update rotasForn set nome = '{Tela.Sql(NovoNome)}' where codigo = {Codigo};", 1))
                return;

            // First throws if Conf.Config.ListRotasForn has no entry whose Id matches this code.
            Conf.Config.ListRotasForn.First(x => x.Id.Equals(Convert.ToInt32(Codigo))).Nome = NovoNome;
        }

        private void TxtNome_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;

            BtAddProd.PerformClick();
        }
    }
}
