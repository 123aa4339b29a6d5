/*
 * Runs a dialog that fills its controls from a task, or from a new task with four default actions,
 * and checks the user's edits on save. The checks cover the client, at least one action, the
 * weekdays when scheduled and the other phone's digit count. Saving copies the fields back onto
 * the same Tarefa object and stores it through BancoTarefas.Salvar. The constructor must assign
 * CbDias and SugClientes before Preencher, which reads both.
 */
using System.Data;

namespace BrinoNor.Tarefas;

//============================ EDITAR UMA TAREFA ============================
// Criar/editar uma tarefa: nome, cliente, quando (pedido de hoje/amanhã/ontem e o horário
// de rodar sozinha com os dias) e a lista do que fazer. A lista roda de cima pra baixo na ordem marcada.
public partial class EditarTarefa : Form
{
    private readonly Tarefa Tarefa;
    private readonly CheckBox[] CbDias;
    private readonly ListaSugestoes SugClientes;

    // Tarefa nova
    public EditarTarefa() : this(null)
    {
    }

    // tarefa = null cria uma tarefa nova; passando uma tarefa, edita ela.
    public EditarTarefa(Tarefa? tarefa)
    {
        InitializeComponent();
        Tarefa = tarefa ?? new Tarefa()
        {
            Acoes = [AcaoTarefa.GerarNfe, AcaoTarefa.GerarBoleto, AcaoTarefa.EnviarNfe, AcaoTarefa.EnviarBoleto]
        };
        // An Id of 0 marks a task not yet stored.
        LbTitulo.Text = Tarefa.Id == 0 ? "NOVA TAREFA" : "EDITAR TAREFA";
        CbDias = [CbDom, CbSeg, CbTer, CbQua, CbQui, CbSex, CbSab];

        // as ações que o usuário pode marcar
        LstAcoes.Items.Clear();
        foreach (AcaoTarefa a in Enum.GetValues<AcaoTarefa>())
            LstAcoes.Items.Add(Tarefa.NomeAcao(a));

        // The Cancel color is read before EstilizarDialogo runs and is applied to Cancel again
        // after it.
        Color corCancelar = BtCancelar.BackColor;
        Tela.EstilizarDialogo(this, BtSalvar, BtCancelar, BtSalvar.BackColor);
        Tela.EstilizarBotao(BtCancelar, corCancelar);

        // sugestões de cliente pelo nome ou pelo código
        SugClientes = new ListaSugestoes(this, TxtCliente, BuscarClientes, 1, 200)
        {
            LarguraMinima = 480,
            MostrarCodigo = true
        };

        Preencher();
    }

    // sugestões de cliente
    private static DataTable BuscarClientes(string texto)
    {
        // Backslashes and single quotes are doubled so the typed text stays inside the quoted
        // literals. Null becomes empty, and then like '%%' matches any apelido, up to 15 rows.
        string seguro = (texto ?? "").Replace("\\", "\\\\").Replace("'", "''");
        return MySql.ReadMySql(
            "select codigo,Apelido,Bairro from clientes" +
            $" where codigo = '{seguro}' or apelido like '%{seguro}%' order by apelido limit 15");
    }

    // ============================ MOSTRAR A TAREFA ============================
    private void Preencher()
    {
        TxtNome.Text = Tarefa.Nome;
        // Only a stored task with no client starts as "all clients"; a new task (Id 0) starts
        // unchecked.
        CbTodos.Checked = Tarefa.Id > 0 && Tarefa.IdCliente == 0;
        if (Tarefa.IdCliente > 0)
            SugClientes.Definir(Tarefa.IdCliente.ToString(), Tarefa.NomeCliente);
        TxtCliente.Enabled = !CbTodos.Checked;

        // tarefa nova: segue o pedido configurado no Config Venda Compra
        CmbDia.SelectedIndex = Tarefa.Id > 0
            ? (int)Tarefa.Dia
            : Conf.Config.ConfvendaCompra.ProximoDia ? 1 : 0;

        CbAgendada.Checked = Tarefa.Agendada;
        // Only the time part is used; Salvar reads back just Hour and Minute.
        DtHora.Value = DateTime.Today.AddHours(Tarefa.Hora).AddMinutes(Tarefa.Minuto);
        // Index 0 is Sunday through 6 Saturday, the order of CbDias, which Salvar writes back in
        // the same order.
        for (int i = 0; i < 7; i++) CbDias[i].Checked = Tarefa.Dias[i];
        AtualizarAgendamento();

        // The list index is the enum value, because the constructor adds one item per value in
        // Enum.GetValues order; Salvar casts checked indices back the same way.
        foreach (AcaoTarefa a in Tarefa.Acoes)
            LstAcoes.SetItemChecked((int)a, true);

        RbOutroCel.Checked = Tarefa.WhatsAppDestino.Length > 0;
        RbCelCliente.Checked = !RbOutroCel.Checked;
        TxtOutroCel.Text = Tarefa.WhatsAppDestino;
        TxtOutroCel.Enabled = RbOutroCel.Checked;

        CbAtiva.Checked = Tarefa.Ativa;
        CbSemEnvio.Checked = Tarefa.SemEnvioAutomatico;
    }

    // com "rodar sozinha" desmarcado, hora e dias ficam cinza (mas seguem guardados)
    private void AtualizarAgendamento()
    {
        DtHora.Enabled = CbAgendada.Checked;
        foreach (CheckBox c in CbDias)
            c.Enabled = CbAgendada.Checked;
    }

    private void CbTodos_CheckedChanged(object sender, EventArgs e)
    {
        TxtCliente.Enabled = !CbTodos.Checked;
    }

    private void CbAgendada_CheckedChanged(object sender, EventArgs e)
    {
        // Guards calls that arrive before the constructor assigns CbDias.
        if (CbDias != null)
            AtualizarAgendamento();
    }

    private void RbOutroCel_CheckedChanged(object sender, EventArgs e)
    {
        TxtOutroCel.Enabled = RbOutroCel.Checked;
    }

    // ============================ SALVAR ============================
    private void BtCancelar_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void BtSalvar_Click(object sender, EventArgs e)
    {
        Salvar();
    }

    private void Salvar()
    {
        List<AcaoTarefa> acoes = LstAcoes.CheckedIndices.Cast<int>().Select(i => (AcaoTarefa)i).ToList();

        int idCliente = 0;
        string nomeCliente = "";
        if (!CbTodos.Checked)
        {
            // The client Id comes from the suggestion list; an empty or non-numeric Id blocks
            // saving.
            if (SugClientes.Id.Length == 0 || !int.TryParse(SugClientes.Id, out idCliente))
            {
                Global.Aviso("Escolha o cliente na lista (ou marque \"Todos os clientes com pedido\").");
                TxtCliente.Focus();
                return;
            }
            nomeCliente = TxtCliente.Text.Trim();
        }
        if (acoes.Count == 0)
        {
            Global.Aviso("Marque pelo menos uma ação.");
            return;
        }
        if (CbAgendada.Checked && !CbDias.Any(c => c.Checked))
        {
            Global.Aviso("Marque pelo menos um dia da semana.");
            return;
        }

        // o outro celular leva só os números (com DDD: 10 ou 11 dígitos)
        string soNumeros = new string(TxtOutroCel.Text.Where(char.IsDigit).ToArray());
        // Only counted when "other phone" is selected; for example "(11) 98765-4321" keeps 11
        // digits and passes. Otherwise the destination is saved empty.
        if (RbOutroCel.Checked && soNumeros.Length is < 10 or > 11)
        {
            Global.Aviso("Digite o outro número com DDD (10 ou 11 números).");
            TxtOutroCel.Focus();
            return;
        }

        // aviso: tarefa pra todos os clientes que gera nota/boleto, rodando sozinha no horário
        bool gerarDocs = acoes.Contains(AcaoTarefa.GerarNfe) || acoes.Contains(AcaoTarefa.GerarBoleto);
        // Asks only when all three hold (all clients, generating NF-e or boleto, and scheduled);
        // any answer but Yes leaves without saving.
        if (CbTodos.Checked && gerarDocs && CbAgendada.Checked &&
            MessageBox.Show(
                "Esta tarefa vai gerar NF-e/boleto para TODOS os clientes com pedido no dia, sozinha no horário.\n\n" +
                "Confirma?", "CalteNia avisa", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            return;

        Tarefa.Acoes = acoes;
        Tarefa.Nome = TxtNome.Text.Trim().Length > 0
            ? TxtNome.Text.Trim()
            : (CbTodos.Checked ? "Todos" : nomeCliente) + " - " + Tarefa.ResumoAcoes();
        Tarefa.IdCliente = idCliente;
        Tarefa.NomeCliente = nomeCliente;
        // A SelectedIndex of -1 (nothing chosen) is stored as 0.
        Tarefa.Dia = (DiaPedido)Math.Max(0, CmbDia.SelectedIndex);
        Tarefa.Agendada = CbAgendada.Checked;
        Tarefa.Hora = DtHora.Value.Hour;
        Tarefa.Minuto = DtHora.Value.Minute;
        Tarefa.Dias = CbDias.Select(c => c.Checked).ToArray();
        Tarefa.WhatsAppDestino = RbOutroCel.Checked ? soNumeros : "";
        Tarefa.Ativa = CbAtiva.Checked;
        Tarefa.SemEnvioAutomatico = CbSemEnvio.Checked;
        // The 120-character cut also applies to the built name.
        if (Tarefa.Nome.Length > 120)
            Tarefa.Nome = Tarefa.Nome.Substring(0, 120);

        // On failure the form stays open with the edits, although the Tarefa object already holds
        // them.
        if (!BancoTarefas.Salvar(Tarefa))
        {
            Global.Aviso("Não foi possível salvar a tarefa.");
            return;
        }
        DialogResult = DialogResult.OK;
        Close();
    }
}
