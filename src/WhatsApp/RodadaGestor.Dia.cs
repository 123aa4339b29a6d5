/*
 * Keeps a per-day record of a WhatsApp ordering round and the actions that update it. RodadaDia is
 * stored as one JSON file per date: LerDia loads it, SalvarDia writes it, and ConferirDia replaces
 * it when the date changes. The RodadaGestor methods load customers and sales from MySQL, send the
 * ask, reminder and thank-you messages through EnviarPara, and record each step on a RodadaItem
 * keyed by customer code. Per-weekday customer lists and settings are saved through SalvarConfig,
 * which also copies three flags into PedidoServico. Diagnostic lines and store questions are kept
 * in memory and appended to text files under their own locks.
 */
using System.Data;
using BrinoNor.FenbeRo;
using MySqlConnector;
using Newtonsoft.Json;

namespace BrinoNor.WhatsApp;

/// <summary>O que a rodada fez no dia (rodada_yyyyMMdd.json).</summary>
internal sealed class RodadaDia
{
    public List<string> Registro { get; set; } = new();
    /// <summary>
    /// Keyed by customer code. Entries are added only through ItemDe with criar set to true, so
    /// lookups that pass false never grow this dictionary.
    /// </summary>
    public Dictionary<int, RodadaItem> Itens { get; set; } = new();
    public Dictionary<string, long> Visto { get; set; } = new();
    public List<DuvidaLoja> Duvidas { get; set; } = new();
    public HashSet<string> RespostasDeLoja { get; set; } = new();
    public HashSet<string> MidiasFeitas { get; set; } = new();
    public HashSet<string> FotosOferta { get; set; } = new();
    public HashSet<string> CotacaoLidas { get; set; } = new();
    public HashSet<string> RepetidosPintados { get; set; } = new();
    public List<PerguntaAba> PerguntasAba { get; set; } = new();
    public List<PedidoForaDoPrazo> ForaDoPrazo { get; set; } = new();
    public int ProximoForaDoPrazo { get; set; }
    public List<OfertaPendente> Ofertas { get; set; } = new();
    public int ProximaOferta { get; set; }
    public long RelayTs { get; set; }
    public long ComandosTs { get; set; }
    /// <summary>
    /// These three flags are cleared by ResetarHoje together with Itens and CobrancasFeitas, and a
    /// new RodadaDia starts them as false.
    /// </summary>
    public bool PedirFeito { get; set; }
    public bool CobrarFeito { get; set; }
    public bool LimparFeito { get; set; }
    public List<string> CobrancasFeitas { get; set; } = new();
    public Dictionary<int, string> FotoPlanilha { get; set; } = new();
    public string FotoPlanilhaDe { get; set; } = "";
}

internal sealed partial class RodadaGestor
{
    /// <summary>
    /// Status colours used by Situacao and Estado. The literal 0 elsewhere is the neutral grey.
    /// </summary>
    private const int Sucesso = 1, Alerta = 2, Erro = 3;
    /// <summary>
    /// The date that the current Dia belongs to. SalvarDia writes to this date's file, so
    /// ConferirDia must move it forward only after the old day has been saved.
    /// </summary>
    private DateTime diaDe = DateTime.Today;
    /// <summary>
    /// Holds the keys that DiagUmaVez has already logged, so each key is logged only once while it
    /// stays in this set.
    /// </summary>
    private readonly HashSet<string> diagUmaVez = new();
    /// <summary>
    /// Serialises SalvarDia so that two concurrent saves cannot interleave their writes to the day
    /// file.
    /// </summary>
    private readonly object travaDia = new();

    /// <summary>
    /// Raised by Estado after IaEstado and IaCor are updated, so handlers read the new values.
    /// </summary>
    public event Action? IaMudou;
    public int IaCor { get; private set; }

    /// <summary>
    /// The date is evaluated on every access, so lines logged after midnight go to a new file while
    /// the in-memory list still holds the earlier lines.
    /// </summary>
    private string ArqDiag => Path.Combine(Pasta, $"diagnostico_{DateTime.Today:yyyyMMdd}.txt");
    private string ArqDuvidas => Path.Combine(Pasta, "duvidas.txt");

    /// <summary>Agora, em segundos Unix (como os Timestamp do WhatsApp).</summary>
    internal static long Agora() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    /// <summary>O ciclo do temporizador da conversa (20 s): a agenda do dia e depois a IA.</summary>
    public async void TickRodada()
    {
        // The method is async void, so this catch is all that keeps an exception from escaping.
        // The steps run in order, and a failure in Tick skips the agent and the sheet release for
        // that cycle.
        try
        {
            await Tick();
            await TickAgente();
            await LiberarAcumuladorTravadoPorSheets();   // planilhas liberadas recebem o que ficou na fila
        }
        catch (Exception ex) { Diagnostico("ERRO no ciclo da rodada: " + Simplificar(ex)); }
    }

    #region Dia

    private void LerDia()
    {
        // diaDe is set before reading, so a failed read still saves later to today's file name.
        diaDe = DateTime.Today;
        try
        {
            string arq = ArqDia(diaDe);
            // When no file exists for today, Dia is left unchanged rather than reset.
            if (File.Exists(arq)) Dia = JsonConvert.DeserializeObject<RodadaDia>(File.ReadAllText(arq)) ?? new RodadaDia();
        }
        catch (Exception ex) { Dia = new RodadaDia(); Diagnostico("Não consegui ler o dia salvo: " + ex.Message); }
    }

    private void SalvarDia()
    {
        lock (travaDia)
        {
            try
            {
                Directory.CreateDirectory(Pasta);
                // Each save rewrites the whole file. A failure is swallowed without any
                // diagnostic, so the file keeps its previous content.
                File.WriteAllText(ArqDia(diaDe), JsonConvert.SerializeObject(Dia));
            }
            catch { }
        }
    }

    /// <summary>Virou o dia: avisa o que ficou sem resposta e começa um dia novo.</summary>
    private void ConferirDia()
    {
        // The order matters. Unanswered questions are reported and the old day is saved under the
        // old date, and only then does the date move. An empty day is then saved so that today's
        // file exists.
        if (DateTime.Today == diaDe) return;
        AvisarDuvidasPerdidas();
        SalvarDia();
        diaDe = DateTime.Today;
        Dia = new RodadaDia();
        SalvarDia();
    }

    /// <summary>
    /// With criar false and no entry, this returns a detached blank item. Reading it gives zeros
    /// and empty strings, but anything written to it is lost. Pedir relies on this: it reads with
    /// false and switches to true only after a send succeeds.
    /// </summary>
    private RodadaItem ItemDe(int codigo, bool criar)
    {
        if (Dia.Itens.TryGetValue(codigo, out var it)) return it;
        it = new RodadaItem();
        if (criar) Dia.Itens[codigo] = it;
        return it;
    }

    public void ResetarHoje()
    {
        // Only the per-customer items, the three flags and the reminder list are cleared.
        // Questions, offers and the other sets of the day stay as they are.
        Dia.Itens.Clear();
        Dia.PedirFeito = Dia.CobrarFeito = Dia.LimparFeito = false;
        Dia.CobrancasFeitas.Clear();
        Registrar("Rodada de hoje zerada à mão.");
    }

    /// <summary>Recebe o pedido lançado à mão na conversa.</summary>
    public void AoLancar(LancamentoInfo info)
    {
        var it = ItemDe(info.Cliente, true);
        it.LancouEm = Agora();
        it.Resposta = "ENTROU";
        it.Destino = info.Destino;
        it.VendaCodigo = info.Venda;
        it.Caminho = info.Caminho;
        it.Aba = info.Aba;
        it.UltimaAcao = "Pedido lançado pela conversa";
        // The chat is built from the phone digits only when none is known yet, so a chat the round
        // has already used is kept.
        if (it.ChatId.Length == 0 && info.Numero.Length > 0) it.ChatId = PedidoServico.SoDigitos(info.Numero) + "@s.whatsapp.net";
        Registrar($"Pedido de #{info.Cliente} lançado pela conversa ({info.Destino}).");
        // The returned task is discarded, so thank-you messages go out in the background and this
        // method returns at once.
        if (Config.AgradecerAuto) _ = AgradecerPendentes();
    }

    #endregion

    #region Config

    internal void SalvarConfig()
    {
        lock (travaConfig)
        {
            try
            {
                Directory.CreateDirectory(Pasta);
                // The previous file is copied to .bak before it is overwritten, so a write that
                // fails partway still leaves a copy.
                if (File.Exists(ArqConfig)) File.Copy(ArqConfig, ArqConfig + ".bak", true);
                File.WriteAllText(ArqConfig, JsonConvert.SerializeObject(Config, Formatting.Indented));
            }
            catch (Exception ex) { Diagnostico("Não consegui salvar as configurações: " + ex.Message); }
        }
        // These flags are copied into PedidoServico even when the write failed, so the running
        // session follows the in-memory Config.
        PedidoServico.ModoVenda = Config.LancarComoVenda;
        PedidoServico.ModoPrograma = Config.LancarNaPlanilhaDoPrograma;
        PedidoServico.AbaPorRota = Config.AbaPorRota;
    }

    /// <summary>Perguntar também a quem já tem venda (o "Modo teste" dos ajustes).</summary>
    public bool PerguntarComVenda
    {
        get => Config.ModoTeste;
        // Every change is saved to disk immediately.
        set { Config.ModoTeste = value; SalvarConfig(); }
    }

    public List<ClienteRodada> Marcados()
    {
        // Lists are keyed by (int)DayOfWeek, Sunday being 0 and Saturday 6. A weekday with no
        // entry gives an empty set. Marked codes that are not in Clientes are dropped.
        var cods = Config.Marcados.TryGetValue((int)DateTime.Today.DayOfWeek, out var l) ? new HashSet<int>(l) : new HashSet<int>();
        return Clientes.Where(c => cods.Contains(c.Codigo)).ToList();
    }

    public HashSet<int> Repetem() =>
        Config.Repetem.TryGetValue((int)DateTime.Today.DayOfWeek, out var l) ? new HashSet<int>(l) : new HashSet<int>();

    public void GuardarMarcados(HashSet<int> codigos)
    {
        // Replaces only today's weekday list. The other days keep theirs.
        Config.Marcados[(int)DateTime.Today.DayOfWeek] = codigos.ToList();
        SalvarConfig();
    }

    public void GuardarRepetem(HashSet<int> codigos)
    {
        Config.Repetem[(int)DateTime.Today.DayOfWeek] = codigos.ToList();
        SalvarConfig();
    }

    /// <summary>Abre as configurações da IA (botão "⚙ Config." da conversa).</summary>
    public void MostrarAjustes()
    {
        var dono = Form.ActiveForm;
        // When Liberar returns false, the settings screen is not opened.
        if (!TelaConfiguracoes.Liberar(dono, this)) return;
        using var tela = new TelaConfiguracoes(this, "IA");
        if (tela.ShowDialog(dono) == DialogResult.OK) AvisarMudanca();
    }

    /// <summary>"13:30" → 13:30; vazio ou inválido → zero.</summary>
    internal static TimeSpan Hora(string hhmm) =>
        TimeSpan.TryParse((hhmm ?? "").Trim(), out var t) && t >= TimeSpan.Zero && t < TimeSpan.FromDays(1) ? t : TimeSpan.Zero;

    /// <summary>"13:30; 14:15" → as horas válidas, em ordem.</summary>
    internal static List<TimeSpan> HorasDe(string texto) =>
        System.Text.RegularExpressions.Regex.Split(texto ?? "", @"[;,/\s]+")
            .Select(Hora).Where(t => t > TimeSpan.Zero).Distinct().OrderBy(t => t).ToList();

    #endregion

    #region Clientes da rodada

    /// <summary>
    /// Opens and disposes a new connection on every call and blocks while it runs, which is why the
    /// callers wrap it in Task.Run.
    /// </summary>
    private static DataTable Consultar(string sql, params MySqlParameter[] p)
    {
        var t = new DataTable();
        using var con = new MySqlConnection(MySql.ender_mysql);
        con.Open();
        using var cmd = new MySqlCommand(sql, con);
        cmd.Parameters.AddRange(p);
        using var da = new MySqlDataAdapter(cmd);
        da.Fill(t);
        return t;
    }

    /// <summary>Clientes que compraram nos últimos 90 dias (todos, com <paramref name="todos"/>); quem não tem celular vai para SemWhatsApp.</summary>
    public async Task CarregarClientes(bool todos)
    {
        var t = await Task.Run(() => Consultar(
            "select c.codigo, c.apelido, c.cel, count(distinct date(vp.DataVenda)) dias, count(vp.Codigo) compras from clientes c " +
            "left join vendasPed vp on vp.IdCliente = c.codigo and vp.Cancelado = 0 and vp.DataVenda >= @desde " +
            "group by c.codigo, c.apelido, c.cel" + (todos ? "" : " having compras > 0"),
            new MySqlParameter("@desde", DateTime.Today.AddDays(-90))));
        var com = new List<ClienteRodada>();
        var sem = new List<ClienteRodada>();
        foreach (DataRow r in t.Rows)
        {
            string cel = Convert.ToString(r["cel"]) ?? "";
            // An empty result from Numero55 sends the customer to SemWhatsApp.
            string fone = Numero55(cel);
            var c = new ClienteRodada(Convert.ToInt32(r["codigo"]), Convert.ToString(r["apelido"]) ?? "", cel,
                PedidoServico.ChavesTelefone(cel).ToList(), fone, Convert.ToInt32(r["dias"]), Convert.ToInt32(r["compras"]));
            (fone.Length > 0 ? com : sem).Add(c);
        }
        // Only customers with a usable number enter Clientes, sorted by Apelido. SemWhatsApp keeps
        // the query's order.
        Clientes = com.OrderBy(c => c.Apelido).ToList();
        SemWhatsApp = sem;
    }

    /// <summary>Quem já tem venda no dia do pedido (hoje ou o dia da planilha).</summary>
    public async Task AtualizarVendas()
    {
        // The query covers both today and the order date from PedidoServico, because these can
        // differ. When they are the same day, the IN list simply repeats it.
        var t = await Task.Run(() => Consultar(
            "select distinct IdCliente from vendasPed where Cancelado = 0 and date(DataVenda) in (@hoje, @dia)",
            new MySqlParameter("@hoje", DateTime.Today), new MySqlParameter("@dia", PedidoServico.DataDoPedido().Date)));
        // The whole set is replaced, so customers whose sale was cancelled drop out on the next
        // refresh.
        comVenda = new HashSet<int>(t.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["IdCliente"])));
    }

    /// <summary>
    /// Group chats are excluded. Empty keys are skipped because every number ends with an empty
    /// string and would match any conversation.
    /// </summary>
    private IEnumerable<Conversas> ConversasDe(ClienteRodada c) =>
        host.Cache.Conversas.Values.Where(v => !v.EhGrupo && c.Chaves.Any(k => k.Length > 0 && v.Numero.EndsWith(k))).ToList();

    /// <summary>O cliente escreveu depois que perguntamos?</summary>
    private bool Respondeu(ClienteRodada c)
    {
        // A PediuEm of zero means the customer was never asked, so this returns false without
        // scanning messages.
        long desde = ItemDe(c.Codigo, false).PediuEm;
        return desde > 0 && ConversasDe(c).Any(v => v.Mensagens.Any(m => !m.Minha && m.Timestamp > desde));
    }

    public IEnumerable<(string id, string nome)> GruposDoWhatsApp() =>
        host.Cache.Conversas.Values.Where(v => v.EhGrupo).OrderBy(v => v.Titulo).Select(v => (v.Id, v.Titulo)).ToList();

    /// <summary>A última fala do cliente no texto montado por Conversa().</summary>
    private static string UltimaFalaDoCliente(string conversa)
    {
        // 9 is the length of "CLIENTE: ". Example: "CLIENTE: oi\nNÓS: olá\nCLIENTE: 2 caixas"
        // gives "2 caixas".
        int i = (conversa ?? "").LastIndexOf("CLIENTE: ", StringComparison.Ordinal);
        if (i < 0) return "";
        string resto = conversa!.Substring(i + 9);
        int fim = resto.IndexOf("\nNÓS: ", StringComparison.Ordinal);
        return fim < 0 ? resto : resto.Substring(0, fim);
    }

    #endregion

    #region Ações da rodada

    /// <summary>
    /// Before 12:00 gives "Bom dia", 12:00 to 17:59 gives "Boa tarde", and 18:00 onward gives "Boa
    /// noite".
    /// </summary>
    internal static string Saudacao() =>
        DateTime.Now.Hour < 12 ? "Bom dia" : DateTime.Now.Hour < 18 ? "Boa tarde" : "Boa noite";

    /// <summary>Preenche {saudacao}, {prazo} e {nome} de uma mensagem.</summary>
    public string Montar(string modelo, string nome) =>
        (modelo ?? "").Replace("{saudacao}", Saudacao()).Replace("{prazo}", Config.LimiteHoje).Replace("{nome}", nome ?? "").Trim();

    /// <summary>
    /// Messages from every matching conversation are merged in time order before ChatDoCliente
    /// chooses the chat.
    /// </summary>
    private string ChatDe(ClienteRodada c) =>
        ChatDoCliente(c, ConversasDe(c).SelectMany(v => v.Mensagens).OrderBy(m => m.Timestamp).ToList());

    /// <summary>Manda a pergunta do pedido aos clientes, pulando quem tem venda, já foi perguntado ou já mandou.</summary>
    public async Task<int> Pedir(List<ClienteRodada> alvo)
    {
        // The skip counters are reset here, so they describe only this call.
        PulouVenda = PulouJaPerguntado = PulouJaMandou = NaoEnviou = 0;
        var repetem = Repetem();
        int n = 0;
        foreach (var c in alvo)
        {
            var it = ItemDe(c.Codigo, false);
            // Customers on today's repeat list are skipped without being counted.
            if (repetem.Contains(c.Codigo)) continue;
            // The skip for existing sales applies only when sale mode is off and PerguntarComVenda
            // is false.
            if (!PedidoServico.ModoVenda && comVenda.Contains(c.Codigo) && !PerguntarComVenda) { PulouVenda++; continue; }
            if (it.PediuEm > 0) { PulouJaPerguntado++; continue; }
            if (it.LancouEm > 0 || it.Resposta is "PEDIDO" or "ENTROU") { PulouJaMandou++; continue; }
            string chat = ChatDe(c);
            // A failed send creates no item, so the customer can be asked again on the next call.
            if (EnviarPara(chat, c.Apelido, Montar(Config.MsgPedir, c.Apelido)) == null) { NaoEnviou++; continue; }
            it = ItemDe(c.Codigo, true);
            it.PediuEm = Agora();
            it.ChatId = chat;
            it.Nome = c.Apelido;
            n++;
            // Yields between sends so the caller's context can process other work.
            await Task.Yield();
        }
        if (n > 0) Registrar($"Pedi o pedido a {n} cliente(s).");
        // The day is saved even when nobody was asked.
        SalvarDia();
        return n;
    }

    /// <summary>Perguntados há mais de <paramref name="minutosSemResposta"/> min, sem resposta e com menos cobranças que <paramref name="numeroDaCobranca"/>.</summary>
    public List<ClienteRodada> ParaCobrar(int minutosSemResposta, int numeroDaCobranca)
    {
        var repetem = Repetem();
        // Example: with 30 minutes and the current time T, only customers asked at or before T −
        // 1800 s qualify.
        long limite = Agora() - minutosSemResposta * 60L;
        return Clientes.Where(c =>
        {
            var it = ItemDe(c.Codigo, false);
            // numeroDaCobranca is an ordinal. Passing 2 selects those reminded 0 or 1 times, so
            // each reminder round reaches a customer once.
            return it.PediuEm > 0 && it.PediuEm <= limite && it.Cobrancas < numeroDaCobranca && !repetem.Contains(c.Codigo)
                   && NaoPassouPedido(c);
        }).ToList();
    }

    public async Task<int> Cobrar(List<ClienteRodada> alvo)
    {
        int n = 0;
        foreach (var c in alvo)
        {
            var it = ItemDe(c.Codigo, true);
            // The stored chat is preferred, so the reminder goes where the question was sent.
            string chat = it.ChatId.Length > 0 ? it.ChatId : ChatDe(c);
            if (EnviarPara(chat, c.Apelido, Montar(Config.MsgCobrar, c.Apelido)) == null) continue;
            it.CobrouEm = Agora();
            it.Cobrancas++;
            n++;
            await Task.Yield();
        }
        if (n > 0) Registrar($"Cobrei {n} cliente(s) que não mandaram o pedido.");
        SalvarDia();
        return n;
    }

    /// <summary>Agradece quem teve o pedido lançado e ainda não recebeu o obrigado.</summary>
    public async Task<int> AgradecerPendentes()
    {
        int n = 0;
        // The loop runs over a snapshot because the awaits let other code add items, and changing
        // a dictionary while enumerating it throws.
        foreach (var kv in Dia.Itens.ToList())
        {
            var it = kv.Value;
            if (it.LancouEm == 0 || it.AgradeceuEm > 0) continue;
            var c = Clientes.FirstOrDefault(x => x.Codigo == kv.Key);
            // The stored chat is tried first, then the customer's conversations. A customer that
            // is not in Clientes and has no stored chat is skipped.
            string chat = it.ChatId.Length > 0 ? it.ChatId : c != null ? ChatDe(c) : "";
            if (chat.Length == 0) continue;
            string nome = c?.Apelido ?? it.Nome;
            if (EnviarPara(chat, nome, Montar(Config.MsgAgradecer, nome)) == null) continue;
            it.AgradeceuEm = Agora();
            n++;
            await Task.Yield();
        }
        if (n > 0) Registrar($"Agradeci {n} pedido(s) lançado(s).");
        SalvarDia();
        return n;
    }

    public (int perguntados, int jaMandaram, int lancados, int semCompra, int aguardando) Resumo()
    {
        var itens = Dia.Itens.Values.ToList();
        int perguntados = itens.Count(i => i.PediuEm > 0);
        int lancados = itens.Count(i => i.LancouEm > 0);
        // Counts the "ACRESC" answer as well, unlike the skip check in Pedir.
        int jaMandaram = itens.Count(i => i.LancouEm > 0 || i.Resposta is "PEDIDO" or "ENTROU" or "ACRESC");
        int semCompra = itens.Count(i => i.Resposta == "SEM");
        // Counts over Clientes rather than Itens, so items of customers outside Clientes are not
        // included.
        int aguardando = Clientes.Count(c => ItemDe(c.Codigo, false).PediuEm > 0 && NaoPassouPedido(c) && ItemDe(c.Codigo, false).Resposta != "SEM");
        return (perguntados, jaMandaram, lancados, semCompra, aguardando);
    }

    /// <summary>O que a rodada sabe do cliente, e a cor (0 cinza, 1 verde, 2 amarelo, 3 vermelho).</summary>
    public (string Texto, int Estado) Situacao(ClienteRodada c)
    {
        // The order of the checks sets the priority. For example, a customer with no item but an
        // existing sale outside sale mode shows "Já tem venda" in green.
        var it = ItemDe(c.Codigo, false);
        if (it.LancouEm > 0) return (it.UltimaAcao.Length > 0 ? it.UltimaAcao : "Pedido lançado", Sucesso);
        if (it.AguardaResponsavel) return (it.UltimaAcao.Length > 0 ? it.UltimaAcao : "Esperando o responsável", Alerta);
        if (it.Resposta == "SEM") return (it.UltimaAcao.Length > 0 ? it.UltimaAcao : "Hoje não vai pedir", 0);
        if (it.Resposta.Length > 0) return (it.UltimaAcao.Length > 0 ? it.UltimaAcao : it.Resposta, Alerta);
        if (comVenda.Contains(c.Codigo) && !PedidoServico.ModoVenda) return ("Já tem venda", Sucesso);
        if (it.PediuEm == 0) return ("", 0);
        if (Respondeu(c)) return ("Respondeu — lendo", Alerta);
        return it.Cobrancas > 0 ? ($"Cobrado {it.Cobrancas}x, sem resposta", Erro) : ("Perguntado, sem resposta", Alerta);
    }

    public string QuandoPediu(ClienteRodada c)
    {
        long ts = ItemDe(c.Codigo, false).PediuEm;
        // Shown as local HH:mm. A customer who was never asked gets an empty string.
        return ts > 0 ? DateTimeOffset.FromUnixTimeSeconds(ts).LocalDateTime.ToString("HH:mm") : "";
    }

    #endregion

    #region Diagnóstico, estado e dúvidas

    internal void Diagnostico(string linha)
    {
        string l = $"{DateTime.Now:HH:mm:ss}  {linha}";
        lock (travaDiag)
        {
            diag.Add(l);
            // Memory keeps the newest 500 lines, while the file keeps every line.
            if (diag.Count > 500) diag.RemoveRange(0, diag.Count - 500);
            // Line breaks are flattened so that each entry takes one line of the file.
            try { Directory.CreateDirectory(Pasta); File.AppendAllText(ArqDiag, l.Replace("\r", "").Replace("\n", " ⏎ ") + Environment.NewLine); } catch { }
        }
    }

    private void CarregarDiag()
    {
        lock (travaDiag)
        {
            // Restores the last 500 lines of today's file, in their original order.
            try { if (File.Exists(ArqDiag)) diag.AddRange(File.ReadAllLines(ArqDiag).AsEnumerable().Reverse().Take(500).Reverse()); } catch { }
        }
    }

    private void DiagUmaVez(string chave, string texto)
    {
        if (diagUmaVez.Add(chave)) Diagnostico(texto);
    }

    public string TextoDiag()
    {
        // Newest first, at most 300 lines.
        lock (travaDiag)
            return diag.Count == 0 ? "Nada registrado ainda." : string.Join(Environment.NewLine, diag.AsEnumerable().Reverse().Take(300));
    }

    private void Estado(string texto, int cor)
    {
        IaEstado = texto;
        IaCor = cor;
        IaMudou?.Invoke();
    }

    private void Falha(string oQue, Exception ex)
    {
        cicloComErro = true;
        Diagnostico($"ERRO ao {oQue}: {Simplificar(ex)}");
        Estado($"IA com problema ao {oQue}: {Simplificar(ex)}", Erro);
    }

    /// <summary>O erro em uma linha que o usuário entende.</summary>
    private static string Simplificar(Exception ex)
    {
        while (ex is AggregateException { InnerException: not null } a) ex = a.InnerException!;
        // Nested AggregateExceptions are unwrapped first, so these checks see the innermost
        // exception.
        if (ex is OperationCanceledException) return "o Google demorou demais para responder";
        if (ex is HttpRequestException) return "sem conexão com a internet (" + Resumo1(ex.Message) + ")";
        return Resumo1(ex.Message.Replace("\r", "").Replace('\n', ' ').Trim());
    }

    private void GuardarDuvida(string texto)
    {
        lock (travaDuvidas)
        {
            var agora = DateTime.Now;
            duvidasGuardadas.Add((agora, texto));
            // The timestamp takes 16 characters followed by one space, and CarregarDuvidas relies
            // on that layout when reading the file back.
            try { Directory.CreateDirectory(Pasta); File.AppendAllText(ArqDuvidas, $"{agora:yyyy-MM-dd HH:mm} {texto.Replace("\r", "").Replace("\n", " ⏎ ")}{Environment.NewLine}"); } catch { }
        }
    }

    private void CarregarDuvidas()
    {
        lock (travaDuvidas)
        {
            try
            {
                if (!File.Exists(ArqDuvidas)) return;
                // Lines need text after the 17-character prefix. Substring(17) drops the date and
                // the space, and " ⏎ " is turned back into a line break.
                foreach (string l in File.ReadAllLines(ArqDuvidas))
                    if (l.Length > 17 && DateTime.TryParseExact(l.Substring(0, 16), "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture,
                            System.Globalization.DateTimeStyles.None, out var ts))
                        duvidasGuardadas.Add((ts, l.Substring(17).Replace(" ⏎ ", "\n")));
            }
            catch { }
        }
    }

    public int DuvidasDeHoje
    {
        // Counts only the questions stored with today's date.
        get { lock (travaDuvidas) return duvidasGuardadas.Count(d => d.Quando.Date == DateTime.Today); }
    }

    public string TextoDuvidas()
    {
        // The newest 100 questions, newest first, separated by blank lines.
        lock (travaDuvidas)
            return duvidasGuardadas.Count == 0 ? "Nenhuma dúvida guardada."
                : string.Join(Environment.NewLine + Environment.NewLine, duvidasGuardadas.AsEnumerable().Reverse().Take(100).Select(d => $"{d.Quando:dd/MM HH:mm}  {d.Texto}"));
    }

    #endregion
}
