/*
 * Fills each product's sinonimos column by asking the Gemini text model, either for one product or
 * for all products whose list is empty. PreencherVazios reads the empty products, asks the user to
 * confirm, then sends batches of 20 "code | name | unit" lines. It parses the returned JSON with
 * LerResposta, filters each list with Limpar against every other product's name, and commits each
 * batch's updates in one transaction. The progress dialog shares a cancellation token and a
 * finished flag with the loop. SugerirUm uses the same prompt and cleaning for a single product
 * and writes nothing to the database.
 */
using System.Data;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace BrinoNor.Prod;

// Pede ao Gemini os sinônimos de cada produto, mandando código, nome e unidade.
// O que vier com o nome de outro produto é descartado antes de gravar.
internal static class SinonimosIA
{
  /// <summary>
  /// Shared prompt for both calls; it asks for a JSON object keyed by the product code as text,
  /// which LerResposta and the TryGetValue lookups depend on.
  /// </summary>
  const string Instrucao =
    "Você ajuda um atacado de hortifruti (verduras, legumes, frutas, temperos) do Brasil a entender " +
    "pedidos que os clientes (restaurantes, hospitais, mercados) escrevem no WhatsApp.\n" +
    "Vou mandar uma lista de produtos do cadastro no formato \"codigo | nome | unidade\". Para CADA produto, " +
    "devolva os nomes pelos quais um cliente pode pedir esse MESMO produto: o próprio nome, a forma sem acento, " +
    "singular e plural, abreviações comuns, nomes populares/regionais e como se fala na unidade " +
    "(ex.: com \"MAÇO\" ou \"UNIDADE\" quando fizer sentido).\n" +
    "Regras: tudo em LETRAS MAIÚSCULAS; no máximo 8 por produto; cada um com no máximo 40 caracteres; " +
    "NUNCA coloque um nome que também seja de OUTRO produto diferente (ex.: para COUVE não use COUVE-FLOR; " +
    "para CEBOLA não use CEBOLINHA); não invente produtos nem quantidades.\n" +
    "Exemplo: \"HORTELÃ\" → [\"HORTELÃ\", \"HORTELA\", \"HORTELA MAÇO\", \"HORTELA UNIDADE\"].\n" +
    "Responda SOMENTE com um objeto JSON válido: as chaves são os códigos (texto) e os valores são listas de textos. " +
    "Nada de explicação nem de ```.";

  /// <summary>
  /// Treats null, empty text, "[]" and "null" as empty. It is used both to pick products and in
  /// each update's where, so a product that got a list meanwhile is left alone.
  /// </summary>
  const string FiltroVazio = "(sinonimos is null or cast(sinonimos as char) in ('','[]','null'))";

  public sealed record Produto(int Codigo, string Nome, string Unidade);

  // Tira o que veio errado para gravar o mínimo seguro no banco:
  // maiúsculo, sem vazio, até no máximo 40 letras e sem nome de outro produto.
  private static List<string> Limpar(string nome, IEnumerable<string> sugeridos, HashSet<string> outrosNomes)
  {
    var saida = new List<string>();
    // The product's own name goes first when not blank, so identical suggestions are dropped as
    // repeats.
    var nomeCerto = nome.Trim().ToUpper();
    if (nomeCerto.Length > 0) saida.Add(nomeCerto);
    foreach (var sugerido in sugeridos)
    {
      var s = (sugerido ?? "").Trim().ToUpper();
      // Matching is exact after trim and upper-casing, so a suggestion is blocked only when it
      // equals another product's name exactly.
      if (s.Length < 2 || s.Length > 40 || saida.Contains(s) || outrosNomes.Contains(s)) continue;
      saida.Add(s);
      // The cap counts the own name, so at most 9 suggestions follow it.
      if (saida.Count >= 10) break;
    }
    return saida;
  }

  // A resposta vem como {"90": ["A","B"], "120": ["C","D"]}. Se o código for 90, os nomes referem-se ao produto 90.
  private static Dictionary<string, List<string>> LerResposta(string texto)
  {
    // Takes the span from the first { to the last }, so text or code fences around the JSON are
    // tolerated.
    var ini = texto.IndexOf('{');
    var fim = texto.LastIndexOf('}');
    if (ini < 0 || fim <= ini) throw new InvalidOperationException("O Google respondeu algo que não entendi.");

    var raiz = JObject.Parse(texto.Substring(ini, fim - ini + 1));

    var resposta = new Dictionary<string, List<string>>();
    // Keys are trimmed and non-array values are skipped. Null items become "", which Limpar drops
    // because it is shorter than 2.
    foreach (var item in raiz)
      if (item.Value is JArray arr)
        resposta[item.Key.Trim()] = arr.Select(x => (string)x ?? "").ToList();
    return resposta;
  }

  // Para o botão SINÔNIMOS: só nome e unidade de um produto.
  public static async Task<List<string>> SugerirUm(string nome, string unidade, CancellationToken ct = default)
  {
    // The single line uses code 1, so the answer is looked up under key "1".
    var resposta = await BrinoNor.WhatsApp.Transcricao.PerguntarTexto(Instrucao, $"1 | {nome} | {unidade}", ct, false);
    var sugeridos = LerResposta(resposta);
    // With no entry for "1", only the cleaned name is returned. The empty set means no
    // other-product check is made.
    return Limpar(nome, sugeridos.TryGetValue("1", out var lista) ? lista : new List<string>(), new HashSet<string>());
  }

  // Todos os produtos sem sinônimo, pedidos ao Google em blocos de 20.
  public static async Task PreencherVazios(IWin32Window dono)
  {
    // Without a key, the method warns and returns before any database read.
    if (!BrinoNor.WhatsApp.Transcricao.TemChave)
    {
      MessageBox.Show(
        "Falta a chave do Gemini. Crie o arquivo:\n" + BrinoNor.WhatsApp.Transcricao.ArquivoChave +
        "\ncom a chave em uma linha só.",
        "Sinônimos com IA", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      return;
    }

    var existentes = MySql.ReadMySql(
        "select codigo,descricao,unidade from produtos " +
        $"where {FiltroVazio} order by descricao", 1);
    var fila = existentes.Rows.Cast<DataRow>()
        .Select(r => new Produto(Convert.ToInt32(r["codigo"]),
                                 Convert.ToString(r["descricao"]) ?? "",
                                 Convert.ToString(r["unidade"]) ?? ""))
        .Where(p => p.Nome.Trim().Length > 0)
        .ToList();

    if (fila.Count == 0)
    {
      MessageBox.Show("Todos os produtos já têm sinônimos.", "Sinônimos com IA",
                      MessageBoxButtons.OK, MessageBoxIcon.Information);
      return;
    }

    // Ceiling division: 45 products give (45+19)/20 = 3 calls.
    var blocos = (fila.Count + 19) / 20;
    if (MessageBox.Show(
        $"{fila.Count} produto(s) estão sem sinônimos.\n\n" +
        $"Vou mandar os nomes ao Google (Gemini), em {blocos} chamada(s), e gravar o que ele devolver direto no cadastro.\n" +
        "Produtos que já têm lista NÃO são alterados. Depois você pode ajustar cada um no botão SINÔNIMOS.\n\nContinuar?",
        $"Sinônimos com IA", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
      return;

    // Nomes que já pertencem a outros produtos (não podem ser copiados).
    var todos = MySql.ReadMySql("select codigo,descricao from produtos", 1);
    // Includes products that already have lists, upper-cased to match Limpar's comparison.
    var nomes = todos.Rows.Cast<DataRow>()
        .Select(r => (Codigo: Convert.ToInt32(r["codigo"]),
                      Nome: (Convert.ToString(r["descricao"]) ?? "").Trim().ToUpper()))
        .ToList();

    // Janela de progresso com o fundo das outras telas.
    using var form = new Form();
    form.Text = "Sinônimos com IA";
    form.StartPosition = FormStartPosition.CenterParent;
    form.FormBorderStyle = FormBorderStyle.FixedDialog;
    form.MaximizeBox = false;
    form.MinimizeBox = false;
    form.ShowInTaskbar = false;
    form.ClientSize = new System.Drawing.Size(460, 140);
    form.BackColor = Tela.FundoPainel;
    var lb = new Label { ForeColor = System.Drawing.Color.White, Font = new System.Drawing.Font("Segoe UI", 10F),
      Location = new System.Drawing.Point(16, 14), Size = new System.Drawing.Size(428, 44), Text = "Começando..." };
    var pb = new ProgressBar { Location = new System.Drawing.Point(16, 64), Size = new System.Drawing.Size(428, 18), Maximum = fila.Count };
    var bt = new Button { Text = "Parar", Location = new System.Drawing.Point(334, 94), Size = new System.Drawing.Size(110, 34) };
    form.Controls.AddRange(new Control[] { lb, pb, bt });
    Tela.EstilizarBotao(bt, Tela.Vermelho);

    var cts = new CancellationTokenSource();
    var terminou = false;
    // Before the end, Parar only requests cancellation. After the end, it closes the dialog.
    bt.Click += (s, e) => {
      if (terminou) form.Close();
      else { cts.Cancel(); bt.Enabled = false; lb.Text = "Parando..."; }
    };
    // Closing is refused while the loop runs, so the dialog stays until terminou is set.
    form.FormClosing += (s, e) => { if (!terminou) { cts.Cancel(); e.Cancel = true; bt.Enabled = false; lb.Text = "Parando..."; } };

    // Show is non-modal, so the awaited loop below keeps running while the dialog is up.
    form.Show(dono);
    var gravados = 0;
    var feitos = 0;
    var erro = "";
    try
    {
      for (var i = 0; i < fila.Count; i += 20)
      {
        // Cancellation is checked before each batch, and the token is also passed into the request
        // itself.
        cts.Token.ThrowIfCancellationRequested();
        var parte = fila.Skip(i).Take(20).ToList();
        lb.Text = $"Perguntando ao Google... {feitos}/{fila.Count} produtos\n{parte[0].Nome} ...";

        var pergunta = string.Join("\n", parte.Select(p => $"{p.Codigo} | {p.Nome} | {p.Unidade}"));
        var resposta = await BrinoNor.WhatsApp.Transcricao.PerguntarTexto(Instrucao, pergunta, cts.Token, false);
        var sugeridos = LerResposta(resposta);

        var gravacoes = new List<string>();
        foreach (var p in parte)
        {
          // Products missing from the answer are skipped but still counted in feitos.
          if (!sugeridos.TryGetValue(p.Codigo.ToString(), out var lista)) continue;
          // Excludes only this product's own code, so its own name is never treated as another
          // product's.
          var outros = new HashSet<string>(nomes.Where(n => n.Codigo != p.Codigo).Select(n => n.Nome));
          var certos = Limpar(p.Nome, lista, outros);
          if (certos.Count == 0) continue;
          gravacoes.Add($"update produtos set sinonimos = '{Tela.Sql(EditarSinonimos.ParaJson(certos))}' " +
                        $"where codigo = {p.Codigo} and {FiltroVazio}");
        }
        if (gravacoes.Count > 0)
        {
          // On a failed write the loop stops, and this batch is added to neither gravados nor
          // feitos.
          if (!MySql.WriteMySqlTransaction(gravacoes, 1)) { erro = "Não consegui gravar no banco."; break; }
          gravados += gravacoes.Count;
        }
        feitos += parte.Count;
        // Min keeps the value from exceeding Maximum.
        pb.Value = Math.Min(pb.Maximum, feitos);
      }
    }
    catch (OperationCanceledException) { erro = "Parado por você."; }
    catch (Exception ex) { erro = ex.Message; }

    // Must be set before Close, or FormClosing would cancel the close.
    terminou = true;
    form.Close();
    // For example, stopping after two of three batches for 45 products leaves feitos at 40, so the
    // text reports 5 left for later. The warning icon appears only when there was an error and
    // nothing was saved.
    MessageBox.Show(
        $"{gravados} produto(s) com sinônimos gravados" +
        (feitos < fila.Count ? $" ({fila.Count - feitos} ficaram para depois)" : "") +
        "." + (erro.Length > 0 ? "\n\n" + erro : "") +
        (gravados > 0 ? "\n\nConfira no botão SINÔNIMOS de cada produto se quiser ajustar." : ""),
        "Sinônimos com IA", MessageBoxButtons.OK,
        erro.Length > 0 && gravados == 0 ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
  }
}
