/*
 * Shows the scheduled tasks from BancoTarefas in the upper grid and, in the lower grid, the run
 * history of the selected task, or of all tasks when none is selected. Carregar rebuilds the task
 * rows, restores the previous selection, then refreshes the buttons and the history. It runs on
 * load, after a dialog edit or delete, after a manual run, and whenever AgendadorTarefas raises
 * Executou. The Carregando flag keeps the grid events from saving checkbox values or reloading
 * history while rows are rebuilt, and rows map back to the Tarefas list through the hidden ColId
 * column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BrinoNor.Tarefas;

public partial class TelaTarefas : Form, ITelaResponsiva
{
    /// <summary>
    /// Cache behind GridTarefas rows; Selecionada and the checkbox handler find entries here by the
    /// id in ColId, so it is replaced together with the rows.
    /// </summary>
    private List<Tarefa> Tarefas = new();
    /// <summary>
    /// True while Carregar fills the grid, because Rows.Add and setting Selected raise
    /// CellValueChanged and SelectionChanged.
    /// </summary>
    private bool Carregando;

    public TelaTarefas()
    {
        InitializeComponent();

        Tela.EstilizarGrid(GridTarefas, true);
        Tela.EstilizarGrid(GridHistorico, false);
        GridHistorico.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
        GridHistorico.DefaultCellStyle.Font = new Font("Consolas", 9.5F);

        foreach (var botao in new[] { BtNova, BtEditar, BtExecutar, BtExcluir })
            Tela.EstilizarBotao(botao, botao.BackColor);

        // Static event, removed again in TelaTarefas_FormClosed so the scheduler stops calling
        // into this form once it is closed.
        AgendadorTarefas.Executou += AoExecutar;
    }

    private void TelaTarefas_Load(object sender, EventArgs e)
    {
        // Half the height with a floor of 120: a height of 560 gives 280, a height of 200 gives
        // 120. Any exception from a distance that does not fit the panels is ignored.
        try { Divisao.SplitterDistance = Math.Max(120, (int)(Divisao.Height * 0.5)); } catch { }
        Carregar();
    }

    private void TelaTarefas_FormClosed(object sender, FormClosedEventArgs e)
    {
        AgendadorTarefas.Executou -= AoExecutar;
    }

    // ================= GRADE DE TAREFAS =================

    private void BtNova_Click(object sender, EventArgs e) => Abrir(null);

    private void BtEditar_Click(object sender, EventArgs e)
    {
        var t = Selecionada();
        if (t != null) Abrir(t);
    }

    private void BtExcluir_Click(object sender, EventArgs e) => Excluir();

    private async void BtExecutar_Click(object sender, EventArgs e) => await ExecutarAgora();

    private void GridTarefas_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
        // Header double-clicks have RowIndex -1, and double-clicking the Ativa column should
        // toggle the checkbox rather than open the editor.
        if (e.RowIndex < 0 || e.ColumnIndex == ColAtiva.Index) return;
        var t = Selecionada();
        if (t != null) Abrir(t);
    }

    private void GridTarefas_CurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
        // pra a checkbox de ativa responder na hora, e nao so quando o campo perde o foco
        if (GridTarefas.IsCurrentCellDirty)
            GridTarefas.CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    private void GridTarefas_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        // Only user edits of the Ativa checkbox are written back.
        if (Carregando || e.RowIndex < 0 || e.ColumnIndex != ColAtiva.Index) return;

        int id = Convert.ToInt32(GridTarefas.Rows[e.RowIndex].Cells[ColId.Index].Value);
        bool ativa = Convert.ToBoolean(GridTarefas.Rows[e.RowIndex].Cells[ColAtiva.Index].Value);
        // Saves to the database and updates the cached Tarefa, so later reads see the new state
        // without a reload.
        BancoTarefas.AlterarAtiva(id, ativa);

        var tarefa = Tarefas.FirstOrDefault(x => x.Id == id);
        if (tarefa != null) tarefa.Ativa = ativa;
    }

    private void GridTarefas_SelectionChanged(object sender, EventArgs e)
    {
        if (!Carregando && !Disposing) CarregarHistorico();   // Mono's grid changes the selection while the screen is disposed
    }

    private void AoExecutar()
    {
        if (IsDisposed) return;
        // Executou may be raised off the UI thread; BeginInvoke queues Carregar on it without
        // blocking the caller.
        if (InvokeRequired) BeginInvoke(new Action(Carregar));
        else Carregar();
    }

    private void Carregar()
    {
        if (!BancoTarefas.CriarTabelas())
        {
            LbStatus.Text = "Não foi possível criar as tabelas de tarefas no banco (verifique a permissão do usuário do MySQL).";
            return;
        }

        // Read before the rows are cleared so the same task can be reselected; 0 means nothing was
        // selected.
        int selecionadaId = Selecionada()?.Id ?? 0;
        Carregando = true;
        Tarefas = BancoTarefas.Listar();

        GridTarefas.Rows.Clear();
        foreach (var t in Tarefas)
        {
            // Values follow the column order, ending with the id in hidden ColId. The client cell
            // holds two lines, which is why ColCliente wraps.
            int i = GridTarefas.Rows.Add(
                t.Ativa,
                t.Nome,
                t.ResumoCliente() + "\n" + t.ResumoDia(),
                t.ResumoQuando(),
                t.ResumoAcoes(),
                t.UltimaExecucao?.ToString("dd/MM HH:mm") ?? "-",
                t.UltimoResultado,
                t.Id);

            var linha = GridTarefas.Rows[i];
            linha.Cells[ColCliente.Index].Style.WrapMode = DataGridViewTriState.True;

            // Results starting with "ERRO" turn red, with "OK" green; anything else keeps the
            // default color.
            if (t.UltimoResultado.StartsWith("ERRO"))
                linha.Cells[ColResultado.Index].Style.ForeColor = Color.FromArgb(190, 30, 30);
            else if (t.UltimoResultado.StartsWith("OK"))
                linha.Cells[ColResultado.Index].Style.ForeColor = Color.FromArgb(20, 120, 50);

            if (!t.Ativa) linha.DefaultCellStyle.ForeColor = Color.Gray;
            if (t.Id == selecionadaId) linha.Selected = true;
        }

        GridTarefas.AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCells);
        Carregando = false;

        // The status is cleared only when no run is active, so the running message survives a
        // reload during a run.
        if (Tarefas.Count == 0)
            LbStatus.Text = "Nenhuma tarefa ainda. Clique em \"+ NOVA TAREFA\".";
        else if (!ExecutorTarefas.Executando)
            LbStatus.Text = "";

        AtualizarBotoes();
        // Needed because SelectionChanged was skipped while Carregando was set.
        CarregarHistorico();
    }

    private void CarregarHistorico()
    {
        var t = Selecionada();
        LbHistorico.Text = t == null ? "HISTÓRICO (todas)" : "HISTÓRICO: " + t.Nome;

        // Id 0 asks for the history of all tasks, matching the label; a table with no columns
        // shows nothing.
        var dt = BancoTarefas.Historico(t?.Id ?? 0);
        GridHistorico.Rows.Clear();
        if (dt.Columns.Count == 0) return;

        foreach (DataRow r in dt.Rows)
        {
            bool ok = Convert.ToBoolean(r["Ok"]);
            int i = GridHistorico.Rows.Add(
                ((DateTime)r["DataHora"]).ToString("dd/MM/yy HH:mm"),
                r["Tarefa"],
                ok ? "✔" : "✖",
                r["Mensagem"]);
            GridHistorico.Rows[i].Cells[ColHOk.Index].Style.ForeColor = ok
                ? Color.FromArgb(20, 140, 60) : Color.FromArgb(200, 30, 30);
        }
    }

    private Tarefa Selecionada()
    {
        // MultiSelect is off, so the first selected row is the only one.
        if (GridTarefas.SelectedRows.Count == 0) return null;
        int id = Convert.ToInt32(GridTarefas.SelectedRows[0].Cells[ColId.Index].Value);
        return Tarefas.FirstOrDefault(t => t.Id == id);
    }

    private void AtualizarBotoes()
    {
        bool temTarefa = GridTarefas.Rows.Count > 0;
        BtEditar.Enabled = BtExcluir.Enabled = temTarefa;
        BtExecutar.Enabled = temTarefa && !ExecutorTarefas.Executando;
    }

    // ================= EDITAR / EXCLUIR / EXECUTAR =================

    private void Abrir(Tarefa t)
    {
        // The list reloads only when the editor returns OK.
        using (var f = new EditarTarefa(t))
            if (Sombra.ShowDialogComSombra(f, this) == DialogResult.OK)
                Carregar();
    }

    private void Excluir()
    {
        var t = Selecionada();
        if (t == null) return;

        if (MessageBox.Show($"Excluir a tarefa \"{t.Nome}\" e o histórico dela?", "CalteNia avisa",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;

        if (BancoTarefas.Excluir(t.Id)) Carregar();
    }

    private async Task ExecutarAgora()
    {
        var t = Selecionada();
        if (t == null) return;

        if (ExecutorTarefas.Executando)
        {
            Global.Aviso("Já tem uma tarefa rodando. Espere ela terminar.");
            return;
        }
        if (t.Acoes.Count == 0)
        {
            Global.Aviso("Esta tarefa não tem nenhuma ação marcada.");
            return;
        }
        if (MessageBox.Show($"Executar agora a tarefa \"{t.Nome}\"?\n\n{t.ResumoCliente()} - {t.ResumoDia()}\n{t.ResumoAcoes()}",
                "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

        // When this screen sits inside another form, the executor gets that top-level form as
        // owner.
        var dono = TopLevelControl as Form ?? this;
        LbStatus.Text = $"Executando \"{t.Nome}\"... (pode continuar usando o programa)";
        BtExecutar.Enabled = false;

        // The UI stays usable while awaiting, so the form may be closed before this returns.
        var (ok, resumo) = await ExecutorTarefas.Executar(t, dono);

        if (IsDisposed) return;
        LbStatus.Text = "";
        Carregar();

        // Long summaries are cut to 1500 characters plus "..." so the message box stays readable.
        MessageBox.Show(resumo.Length > 1500 ? resumo.Substring(0, 1500) + "\n..." : resumo,
            ok ? "Tarefa concluída" : "Tarefa terminou com erros",
            MessageBoxButtons.OK, ok ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
    }
}
