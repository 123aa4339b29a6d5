using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

// Verifica se uma mensagem do cliente tem cara de pedido e diz de que tipo ela é
// (pedido, acréscimo, retirada, diminuição ou talvez), com um resumo dos produtos reconhecidos.
//
// Reusa o interpretador do desktop (FenbeRo.InterpretadorPedido): "2cx de cola" vira Cola 2 Cx.
// Ele casa pelos apelidos do produto + pelo multiplicador (cx = caixa) das unidades, e guarda o
// nível de certeza de cada leitura. Itens lidos com certeza abaixo de 55 são descartados.
internal static class ClassificadorPedido
{
    // catálogo e listas de unidades carregados uma vez, do MESMO jeito do interpretador do desktop.
    // o catálogo só é carregado sob demanda, em segundo plano.
    static List<GetProdutos> produtos = new();
    static List<string> comMult = new(), semMult = new();
    static volatile bool pronto;
    static int carregando;
    public static bool Pronto => pronto;

    /// <summary>
    /// Returns at once when already loaded or when another call is loading; in that second case the
    /// returned task completes before the catalogue is ready, so callers must check Pronto rather
    /// than await this.
    /// </summary>
    public static Task Carregar()
    {
        if (pronto) return Task.CompletedTask;
        // Only the first caller gets 1 back from 0 here and starts the background load.
        if (Interlocked.Exchange(ref carregando, 1) == 1) return Task.CompletedTask;
        return Task.Run(() => {
            try {
                produtos = PedidoServico.CarregarProdutosComSinonimos();
                comMult = PedidoServico.UnidadesComMultiplicador();
                semMult = PedidoServico.UnidadesSemMultiplicador();
                // Set last, after all three lists are assigned, so Classificar never sees pronto
                // true with lists still missing.
                pronto = true;
            } catch (Exception ex) {
                Global.Log("WhatsApp: classificador de pedidos não carregou: " + ex.Message, "WhatsApp");
                // Resets the flag on failure so a later call to Carregar can retry the load.
                Interlocked.Exchange(ref carregando, 0);
            }
        });
    }

    // o que pedem com esta mensagem: acrescentar/retirar/diminuir.
    static readonly Regex RxRetirar = new(@"\b(tira|tirar|tire|retira|retirar|retire|remove|remover|remova|cancela|cancelar|cancele|esquece|esquecer)\b|\bnao (quero|precisa|manda|mande|vou querer)\b", RegexOptions.Compiled);
    static readonly Regex RxDiminuir = new(@"\b(diminui|diminuir|diminua|reduz|reduzir|reduza|menos|abaixa|abaixar)\b", RegexOptions.Compiled);
    static readonly Regex RxAcrescentar = new(@"\b(acrescenta|acrescentar|acrescente|adiciona|adicionar|adicione|add|inclui|incluir|inclua|mais|tambem|tbm|esqueci|faltou|aumenta|aumentar|aumente)\b", RegexOptions.Compiled);
    static readonly Regex RxPergunta = new(@"\b(quanto|quanta|preco|valor|custa|tem\b.*\?|qual)\b", RegexOptions.Compiled);

    public static ResultadoPedido Classificar(string texto)
    {
        // Until loading finishes, every message classifies as Nenhum.
        if (!pronto || string.IsNullOrWhiteSpace(texto))
            return new ResultadoPedido(TipoPedidoMsg.Nenhum, 0, "");
        string norm = InterpretadorPedido.Norm(texto);

        List<InterpretadorPedido.Item> itens;
        // Any exception from the interpreter is treated as "not an order" instead of reaching the
        // caller.
        try { itens = InterpretadorPedido.Interpretar(texto, produtos, comMult, semMult); }
        catch { return new ResultadoPedido(TipoPedidoMsg.Nenhum, 0, ""); }
        var casados = itens.Where(i => i.Produto != null && i.Certeza >= 55d).ToList();

        // retirar/diminuir sem item lido: procura os produtos citados pelos apelidos (4+ letras).
        if (casados.Count == 0 && (RxRetirar.IsMatch(norm) || RxDiminuir.IsMatch(norm)))
        {
            // Aliases shorter than 4 letters are skipped, and each alias must match as a whole
            // word of the normalised text.
            var alvos = produtos
                .Where(p => p.Sinonimos.Any(sn => sn.Length >= 4 && Regex.IsMatch(norm, @"\b" + Regex.Escape(InterpretadorPedido.Norm(sn)) + @"\b")))
                .Select(p => p.Nome).Distinct().ToList();
            if (alvos.Count > 0)
                return new ResultadoPedido(
                    RxRetirar.IsMatch(norm) ? TipoPedidoMsg.Retirar : TipoPedidoMsg.Diminuir, alvos.Count,
                    string.Join(", ", alvos.Take(6)));
        }
        if (casados.Count == 0) return new ResultadoPedido(TipoPedidoMsg.Nenhum, 0, "");

        // até 6 itens no resumo; os demais só aparecem na contagem.
        var resumo = string.Join(", ", casados.Take(6).Select(i =>
            (i.TemQuantidade ? i.Quantidade.ToString("0.###") + " " : "") + i.Produto!.Nome));
        if (casados.Count > 6) resumo += $" e mais {casados.Count - 6}";

        // The question mark is checked on the raw text, the words on the normalised text.
        bool pergunta = texto.Contains('?') || RxPergunta.IsMatch(norm);
        int palavras = norm.Split(new[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Length;

        // pergunta com um item só não conta como pedido.
        if (pergunta && casados.Count <= 1) return new ResultadoPedido(TipoPedidoMsg.Nenhum, 0, "");

        TipoPedidoMsg tipo;
        // Removal wins over reduction, and both win over addition, whatever else the message says.
        if (RxRetirar.IsMatch(norm)) tipo = TipoPedidoMsg.Retirar;
        else if (RxDiminuir.IsMatch(norm)) tipo = TipoPedidoMsg.Diminuir;
        else if (RxAcrescentar.IsMatch(norm) && casados.Count <= 4 && palavras <= 14) tipo = TipoPedidoMsg.Acrescentar;
        else if (casados.Count >= 2 || casados.Count == 1 && casados[0].TemQuantidade && palavras <= 5) tipo = TipoPedidoMsg.Pedido;
        else tipo = TipoPedidoMsg.Talvez;

        return new ResultadoPedido(tipo, casados.Count, resumo);
    }
}
