/*
 * Lists the stored tasks that have at least one action and runs the chosen ones in sequence
 * through ExecutorTarefas. Load fills the grid from BancoTarefas and keeps the full list in
 * Tarefas, and the hidden Id column maps each selected row back to its Tarefa. The Executar button
 * and a double-click on a row both go through Executar, which asks for confirmation, locks the
 * grid while the tasks run, then reloads the grid and shows a summary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.Tarefas
{
    public partial class ExecutarTarefasRapido : Form
    {
        public ExecutarTarefasRapido()
        {
            InitializeComponent();
            Tela.EstilizarGrid(Grid);
            Grid.MultiSelect = true;
            // The close button's designer colour is read before EstilizarDialogo gets the button,
            // and reapplied afterwards.
            var corNeutro = BtFechar.BackColor;
            Tela.EstilizarBotao(BtExecutar, BtExecutar.BackColor);
            Tela.EstilizarDialogo(this, null, BtFechar);
            Tela.EstilizarBotao(BtFechar, corNeutro);
        }

        public static void Abrir(Control dono)
        {
            using var f = new ExecutarTarefasRapido();
            Sombra.ShowDialogComSombra(f, dono);
        }

        /// <summary>
        /// Holds every task from the last load, including the ones the grid hides; Executar looks
        /// rows up here by Id.
        /// </summary>
        private List<Tarefa> Tarefas = new List<Tarefa>();

        private void ExecutarTarefasRapido_Load(object sender, EventArgs e) { Carregar(); }
        private void BtFechar_Click(object sender, EventArgs e) { Close(); }
        private async void BtExecutar_Click(object sender, EventArgs e) { await Executar(); }
        /// <summary>
        /// Header cells report RowIndex -1, so double-clicking a column header runs nothing.
        /// </summary>
        private async void Grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e) { if (e.RowIndex >= 0) await Executar(); }

        private void Carregar()
        {
            Tarefas = BancoTarefas.Listar();
            Grid.Rows.Clear();
            // Inactive tasks are still listed, greyed out, and can be selected and run.
            foreach (var t in Tarefas.Where(x => x.Acoes.Count > 0))
            {
                int i = Grid.Rows.Add(t.Nome, $"{t.ResumoCliente()} - {t.ResumoDia()}", t.ResumoAcoes(), t.UltimaExecucao?.ToString("dd/MM HH:mm") ?? "-", t.Id);
                if (!t.Ativa) Grid.Rows[i].DefaultCellStyle.ForeColor = System.Drawing.Color.Gray;
            }
            if (Grid.Rows.Count == 0) LbStatus.Text = "Nenhuma tarefa cadastrada. Crie em Ferramentas > Tarefas.";
            else if (ExecutorTarefas.Executando) LbStatus.Text = "Já tem uma tarefa rodando agora; espere ela terminar.";
            BtExecutar.Enabled = Grid.Rows.Count > 0;
            // Every row starts selected, so Executar runs all listed tasks unless the user narrows
            // the selection.
            Grid.SelectAll();
        }

        private async System.Threading.Tasks.Task Executar()
        {
            // Sorting by row index makes the tasks run top to bottom whatever the click order; an
            // Id missing from Tarefas yields null, which OfType drops.
            var escolhidas = Grid.SelectedRows.Cast<DataGridViewRow>()
                .OrderBy(r => r.Index)
                .Select(r => Tarefas.FirstOrDefault(t => t.Id == Convert.ToInt32(r.Cells[ColId.Index].Value)))
                .OfType<Tarefa>()
                .ToList();
            if (escolhidas.Count == 0) return;
            if (ExecutorTarefas.Executando) { Global.Aviso("Já tem uma tarefa rodando. Espere ela terminar."); return; }
            var nomes = string.Join("\n", escolhidas.Select(t => "• " + t.Nome));
            if (MessageBox.Show("Executar agora?\n\n" + nomes, "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            Form principal = Owner?.TopLevelControl as Form ?? (Form)Owner ?? this;
            BtExecutar.Enabled = false;
            Grid.Enabled = false;
            var resumo = new List<string>();
            bool tudoOk = true;
            for (int i = 0; i < escolhidas.Count; i++)
            {
                Tarefa t = escolhidas[i];
                // The dialog can be closed during an await, so its controls are only touched while
                // it is not disposed.
                if (!IsDisposed) LbStatus.Text = $"Executando {i + 1} de {escolhidas.Count}: {t.Nome}...";
                (bool ok, string linha) = await ExecutorTarefas.Executar(t, principal);
                // A failure does not stop the loop; it only makes the final message a warning.
                tudoOk &= ok;
                resumo.Add((ok ? "✔ " : "✖ ") + t.Nome + "\n" + linha);
            }
            if (IsDisposed) return;
            LbStatus.Text = "";
            Grid.Enabled = true;
            // Reloading refreshes the ÚLTIMA VEZ column, re-enables the button and selects all
            // rows again.
            Carregar();
            string msg = string.Join("\n\n", resumo);
            // A 1,800-character summary shows its first 1,500 characters followed by "...".
            MessageBox.Show(msg.Length > 1500 ? msg[..1500] + "\n..." : msg, tudoOk ? "Tarefas concluídas" : "Terminou com erros (veja o histórico em Ferramentas > Tarefas)", MessageBoxButtons.OK, tudoOk ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
        }
    }
}
