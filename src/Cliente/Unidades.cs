/*
 * Lists the units of one route from MySQL in saved order and lets the user add, delete and
 * drag-reorder them in the grid, where the hidden Id column holds each row's UUID. Added and
 * deleted units are queued as SQL text in Pendentes and touch the database only when saving, which
 * also writes one order update per grid row in a single transaction call.
 */
using System.Data;

namespace BrinoNor.Cliente {
    public partial class Unidades: Form {

        readonly int IdRota;
        List<string> Pendentes = new List<string>();

        public Unidades(int _IdRota) {
            InitializeComponent();
            IdRota = _IdRota;
            Tela.EstilizarDialogo(this, BtSalvar, BtRetornar);
            Tela.EstilizarBotao(BtAdicionar, Tela.Azul);
            Tela.EstilizarGrid(DgvUnidades);
        }

        private void Unidades_Load(object sender, EventArgs e) {
            // When the result has no columns, the grid stays empty and the focus step is skipped.
            DataTable dt = MySql.ReadMySql($"select UUID, Nome from unidades where IdRota = {IdRota} order by ordem");
            if (dt.Columns.Count == 0) return;
            foreach (DataRow l in dt.Rows)
                DgvUnidades.Rows.Add(l["Nome"]?.ToString() ?? "", l["UUID"]?.ToString() ?? "");
            // Queues the focus call on the message loop so it runs after Load has finished.
            BeginInvoke(TxtNova.Focus);
        }

        private void TxtNova_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            BtAdicionar.PerformClick();
        }

        private void BtAdicionar_Click(object sender, EventArgs e) {
            // Trimmed and uppercased, so "ab " becomes "AB" and is rejected for being shorter than
            // 3 letters.
            string nome = TxtNova.Text.Trim().ToUpper();
            if (nome.Length < 3) {
                Global.Aviso("O nome da unidade deve ter pelo menos 3 letras.");
                TxtNova.Focus();
                return;
            }
            string uuid = Guid.NewGuid().ToString().Replace("-", "");
            // Nova unidade entra na posição da linha selecionada, ou no início.
            int pos = DgvUnidades.SelectedRows.Count == 1 ? DgvUnidades.SelectedRows[0].Index : 0;
            DgvUnidades.Rows.Insert(pos, nome, uuid);
            DgvUnidades.ClearSelection();
            DgvUnidades.Rows[pos].Selected = true;
            // Id = menor Id da tabela menos 1
            Pendentes.Add( "insert into Unidades(Id,IdRota,Nome,UUID)value(" +
                    $"(SELECT COALESCE(MIN_ID, 0) - 1 FROM (SELECT MIN(Id) AS MIN_ID FROM Unidades) AS temp),{IdRota}," +
                    $"'{Tela.Sql(nome)}','{uuid}');");
            TxtNova.Text = "";
            TxtNova.Focus();
        }

        private void BtSalvar_Click(object sender, EventArgs e) {
            // Queued inserts and deletes go first, so new rows already exist when their ordem
            // updates run, and deleted rows are no longer in the grid to be updated.
            List<string> sqlLista = new List<string>(Pendentes);
            for (int i = 0; i < DgvUnidades.Rows.Count; i++) {
                string uuid = Tela.Sql(Convert.ToString(DgvUnidades["Id", i].Value));
                sqlLista.Add($"update unidades set ordem = {i} where UUID = '{uuid}';");
            }
            if (sqlLista.Count == 0) {
                Close();
                return;
            }
            // On failure the queue is kept and the form stays open so the user can retry.
            if (!MySql.WriteMySqlTransaction(sqlLista)) return;
            Pendentes.Clear();
            Close();
        }

        private void BtRetornar_Click(object sender, EventArgs e) {
            // Asks for confirmation only when queued inserts or deletes would be lost.
            if (Pendentes.Count > 0)
                if (MessageBox.Show("Sair sem salvar as unidades novas / excluídas?", "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            Close();
        }

        // -----------------------------------------------------------
        // Arrastar para reordenar
        // -----------------------------------------------------------
        private int linhaArrastada = -1;

        private void DataGridView1_MouseDown(object sender, MouseEventArgs e) {
            DataGridView.HitTestInfo hit = DgvUnidades.HitTest(e.X, e.Y);
            // A drag starts only from a cell; a press on a header or empty area sets -1 to disable
            // MouseMove.
            linhaArrastada = (hit.Type == DataGridViewHitTestType.Cell) ? hit.RowIndex : -1;
        }

        private void DgvUnidades_MouseMove(object sender, MouseEventArgs e) {
            if (e.Button != MouseButtons.Left || linhaArrastada == -1) return;
            DataGridView.HitTestInfo hit = DgvUnidades.HitTest(e.X, e.Y);
            if (hit.Type == DataGridViewHitTestType.Cell && hit.RowIndex != linhaArrastada) {
                TrocarLinhas(DgvUnidades, linhaArrastada, hit.RowIndex);
                // Tracking the new index moves the row one step at a time, so dragging from row 1
                // to row 3 swaps 1↔2 and then 2↔3.
                linhaArrastada = hit.RowIndex;
            }
        }

        private void DgvUnidades_MouseUp(object sender, MouseEventArgs e) {
            linhaArrastada = -1;
        }

        private static void TrocarLinhas(DataGridView dgv, int index1, int index2) {
            // Swaps cell values in every column, including the hidden Id, so each UUID stays with
            // its name.
            for (int i = 0; i < dgv.Columns.Count; i++) {
                object temp = dgv.Rows[index1].Cells[i].Value;
                dgv.Rows[index1].Cells[i].Value = dgv.Rows[index2].Cells[i].Value;
                dgv.Rows[index2].Cells[i].Value = temp;
            }
            dgv.ClearSelection();
            dgv.Rows[index2].Selected = true;
        }

        private void DgvUnidades_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode != Keys.Delete || DgvUnidades.SelectedRows.Count == 0) return;
            e.Handled = true;
            if (MessageBox.Show("Excluir as unidades selecionadas?\n\nA exclusão só vale depois de SALVAR.", "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) return;
            // Copies the selection to a list because removing rows changes SelectedRows during the
            // loop.
            foreach (DataGridViewRow dr in DgvUnidades.SelectedRows.Cast<DataGridViewRow>().ToList()) {
                string uuid = Tela.Sql(Convert.ToString(dr.Cells["Id"].Value));
                Pendentes.Add("delete from unidades where UUID = '" + uuid + "';");
                DgvUnidades.Rows.Remove(dr);
            }
        }
    }
}
