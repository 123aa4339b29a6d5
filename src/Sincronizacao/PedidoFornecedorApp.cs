/*
 * Sends each supplier's purchase order as WhatsApp text, either at once through the local send
 * queue or scheduled on a remote queue server. Rodar drives the flow. Ler turns the screen's JSON
 * into a Pedido, SqlProdutos builds the query, and Montar groups the rows by supplier, keeping
 * only usable phone numbers. For an immediate order, Textos splits each supplier's list into
 * message parts, Gravar inserts them and AcordarEnvio starts the timer. For a scheduled order, the
 * raw items go out through Enfileirar with the purchasing key. The static delegates Agora,
 * ChaveCompras, Gravar, AcordarEnvio and Enfileirar are shared, replaceable state, and every
 * outcome is a success flag plus a multi-line report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using static BrinoNor.Conf.Config;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrinoNor.Sincronizacao;

// O pedido de cada fornecedor vira uma mensagem de WhatsApp mandada pela conta de compras.
// Produtos, quantidades e preços saem da tabela de compras, agrupados por fornecedor;
// produto com quantidade zero entra como "Não tem".
// Sem turno escolhido nada é feito.
// Fornecedor sem celular válido cadastrado cai fora, avisado.
internal static class PedidoFornecedorApp
{
    /// <summary>
    /// Indexed by Pedido.Dia, which runs 0 to 6 from Sunday. The chosen entry is interpolated as a
    /// column name in SqlProdutos, so Ler's range check on Dia is what keeps that index valid;
    /// Nomes uses the same order for the message text.
    /// </summary>
    internal static readonly string[] Colunas = ["domingo",
                                           "segunda",
                                           "terca",
                                           "quarta",
                                           "quinta",
                                           "sexta",
                                           "sabado"];

    internal static readonly string[] Nomes = ["Domingo", "Segunda", "Terça", "Quarta", "Quinta", "Sexta", "Sábado"];

    /// <summary>
    /// Upper bound for Horas in Ler: 0 means send now, and 1 to 3 means schedule that many hours
    /// ahead.
    /// </summary>
    internal const int MaxHoras = 3;
    /// <summary>
    /// Size budget for each message part in Textos; a single product line longer than this still
    /// goes out whole in its own part.
    /// </summary>
    internal const int MaxMensagem = 900;

    // Pontos substituíveis: o relógio e a chave da conta de compras.
    internal static Func<DateTime> Agora = () => DateTime.Now;
    /// <summary>
    /// Evaluated on each use, so Rodar checks and sends the current configured key, trimmed.
    /// </summary>
    internal static Func<string> ChaveCompras = () => ConfigWhatsApp.ApiKeyCompra;

    // Leitura e validação do que veio da tela — pura (sem rede).
    internal static bool Ler(string json, out Pedido pedido, out string erro)
    {
        // Both outputs are set before any return, so a failed read still yields a non-null Pedido
        // and the generic message; only the no-shift case replaces that message.
        pedido = new Pedido(false, false, 0, 0, 0);
        erro = "Pedido inválido: não entendi o turno e o dia do pedido. " + "Atualize o BrinoNor e o servidor.";
        if (string.IsNullOrWhiteSpace(json))
            return false;
        JObject? o;
        try
        {
            o = JObject.Parse(json);
        }
        catch (Exception)
        {
            return false;
        }

        // Dia is mandatory, while missing Horas or Rota default to 0 through the integer token
        // built from 0. A present value of the wrong JSON type, such as "2" or 2.0, is rejected.
        if (!Inteiro(o["Dia"], out var dia) || dia is < 0 or > 6)
            return false;
        if (!Inteiro(o["Horas"] ?? 0, out var horas) || horas is < 0 or > MaxHoras)
            return false;
        if (!Inteiro(o["Rota"] ?? 0, out var rota) || rota < 0)
            return false;
        // Both shifts must be real JSON booleans; a missing key or the string "true" fails the
        // read.
        if (o["Manha"] is not { Type: JTokenType.Boolean } manha || o["Tarde"] is not { Type: JTokenType.Boolean } tarde)
            return false;

        var m = manha.Value<bool>();
        var t = tarde.Value<bool>();
        if (!m && !t)
        {
            erro = "Pedido inválido: escolha o turno do pedido (manhã, tarde ou os dois).";
            return false;
        }

        pedido = new Pedido(m, t, dia, rota, horas);
        erro = "";
        return true;
    }

    /// <summary>
    /// Accepts only integer tokens in 0..int.MaxValue. Reading as long first lets 3000000000 be
    /// rejected instead of overflowing the cast.
    /// </summary>
    private static bool Inteiro(JToken? t, out int valor)
    {
        valor = 0;
        if (t is not { Type: JTokenType.Integer })
            return false;
        var v = t.Value<long>();
        if (v is < 0 or > int.MaxValue)
            return false;
        valor = (int)v;
        return true;
    }

    // Os produtos do dia escolhido, filtrados pelo turno e, se houver, pela rota.
    internal static string SqlProdutos(Pedido p)
    {
        // With both shifts, a row counts if either flag is nonzero. With one shift, the other flag
        // must be zero, so products marked for both shifts drop out. Null flags count as 0.
        var turno = p.Manha && p.Tarde
                        ? "(coalesce(t.manha, 0) <> 0 or coalesce(t.tarde, 0) <> 0)"
                        : p.Manha
                            ? "(coalesce(t.manha, 0) <> 0 and coalesce(t.tarde, 0) = 0)"
                            : "(coalesce(t.manha, 0) = 0 and coalesce(t.tarde, 0) <> 0)";
        // Rota 0 means no route filter. Rota is a validated non-negative int, so only digits are
        // interpolated.
        var rota = p.Rota > 0 ? $" and t.IdRota = {p.Rota}" : "";
        // Sorting by supplier name and code keeps each supplier's rows together with products in
        // alphabetical order, which sets both supplier order and line order in the messages.
        return $"select t.Id, t.IdForn, t.Preco, t.{Colunas[p.Dia]} 'Quant', f.nome 'Forn', f.cel 'Cel1', f.cel2 'Cel2', pr.descricao 'Produto' from tabcompras t join fornecedores f on t.IdForn = f.codigo join produtos pr on t.IdProd = pr.codigo where {turno}{rota} order by f.nome, f.codigo, pr.descricao, t.Id";
    }

    // Celular com DDD (10 ou 11 dígitos) ou vazio; sem 55.
    internal static string CelularValido(string cel)
    {
        var d = DanfeApp.Digitos(cel ?? "");
        // Whatever DanfeApp.Digitos returns is kept only at length 10 or 11; any other length
        // becomes empty, which later counts as no phone.
        return d.Length is 10 or 11 ? d : "";
    }

    // Agrupa a tabela de compras por fornecedor (fornecedor e depois produto).
    private static List<Fornecedor> Montar(DataTable tb)
    {
        // The dictionary finds an already-seen supplier by IdForn, while the list keeps first-seen
        // order, which is the query's order.
        var lista = new List<Fornecedor>();
        var indice = new Dictionary<int, Fornecedor>();
        foreach (DataRow r in tb.Rows)
        {
            var id = Convert.ToInt32(r["IdForn"], CultureInfo.InvariantCulture);
            if (!indice.TryGetValue(id, out var f))
            {
                f = new Fornecedor
                {
                    Id = id,
                    Nome = DanfeApp.Texto(r, "Forn"),
                    Cel1 = CelularValido(DanfeApp.Texto(r, "Cel1")),
                    Cel2 = CelularValido(DanfeApp.Texto(r, "Cel2"))
                };
                // Equal numbers in both fields would send every part twice to the same phone, so
                // the second is cleared.
                if (f.Cel2 == f.Cel1)
                    f.Cel2 = "";
                indice[id] = f;
                lista.Add(f);
            }

            // A null quantity counts as 0 and so appears as "Não tem"; a null price becomes 0.
            var quant = r["Quant"] is DBNull ? 0m : Convert.ToDecimal(r["Quant"], CultureInfo.InvariantCulture);
            var preco = r["Preco"] is DBNull ? 0m : Convert.ToDecimal(r["Preco"], CultureInfo.InvariantCulture);
            f.Itens.Add((quant, DanfeApp.Texto(r, "Produto"), preco));
        }

        return lista;
    }

    // "2", "1,5" — uma casa, sem zeros à toa, com vírgula decimal.
    internal static string Quantidade(decimal q)
    {
        // Banker's rounding to one place: 1.25 gives "1,2", 1.35 gives "1,4", and 2 gives "2,0",
        // which is trimmed to "2".
        var s = decimal.Round(q, 1, MidpointRounding.ToEven).ToString("0.0", CultureInfo.InvariantCulture).Replace('.', ',');
        return s.EndsWith(",0", StringComparison.Ordinal) ? s[..^2] : s;
    }

    internal static string Saudacao(DateTime agora)
    {
        // Hours 18 to 23 get the evening greeting, 12 to 17 the afternoon one, and 0 to 11 the
        // morning one.
        if (agora.Hour >= 18)
            return "Boa noite,";
        return agora.Hour >= 12 ? "Boa tarde," : "Bom dia,";
    }

    private static string Produtos(int n) => n == 1 ? "1 produto" : $"{n} produtos";

    // Texto do pedido, dividido em partes de até MaxMensagem caracteres;
    // quantidade zero vira "Não tem {produto}".
    internal static List<string> Textos(int dia, IEnumerable<(decimal Quant, string Produto, decimal Preco)> itens, DateTime agora)
    {
        // The greeting header appears only at the start of the first part; later parts start
        // empty.
        var inicio = Saudacao(agora) + " segue o pedido de " + Nomes[dia] + "\n\n";
        var linhas = itens.Select(i => i.Quant != 0m
                                           ? Quantidade(i.Quant) + " " + i.Produto
                                           : "Não tem " + i.Produto).ToList();
        var partes = new List<string>();
        var balde = new StringBuilder(inicio);
        foreach (var linha in linhas)
        {
            // A new part starts only once the current one holds at least one line, so the header
            // is never sent alone. The +1 counts the newline: with 880 characters held and a
            // 25-character line, 906 > 900 starts a new part.
            if (balde.Length > inicio.Length && balde.Length + linha.Length + 1 > MaxMensagem)
            {
                partes.Add(balde.ToString().TrimEnd('\n'));
                balde = new StringBuilder();
            }

            balde.Append(linha).Append('\n');
        }

        // The last part is always added, so the list is never empty; with no items it holds just
        // the trimmed header.
        partes.Add(balde.ToString().TrimEnd('\n'));
        return partes;
    }

    // Fila do WhatsApp: grava as mensagens na tabela de envios.
    internal static Func<List<Mensagem>, bool> Gravar = mensagens =>
    {
        // An empty list counts as success without touching the database.
        if (mensagens.Count == 0)
            return true;
        // Every message becomes one row of a single multi-row insert, with each value escaped by
        // Escapar.
        var valores = string.Join(",", mensagens.Select(m => $"('{Escapar(m.Cel)}','{Escapar(m.Msg)}','{Escapar(m.Nome)}')"));
        return MySql.WriteMySql("insert into msgenviarwhatsapp(Cel,Msg,Nome)values" + valores);
    };

    internal static Action AcordarEnvio = () => Principal.TimerVerificarAlgoAoVivo.Start();

    // Envio agendado: o pedido vai ao servidor de WhatsApp, que envia na hora marcada.
    internal static Func<string, Task<(bool Ok, string Erro)>> Enfileirar = async json =>
    {
        // A new client is created per call; a timeout or network error throws instead of
        // returning, and Rodar catches it.
        using var cliente = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        using var corpo = new StringContent(json, Encoding.UTF8, "application/json");
        var resp = await cliente.PostAsync($"{Fila("https://pedidos.example/WhatsApp/enqueue.php")}?id={Guid.NewGuid()}", corpo);
        // A non-success response reports its status code name as the error text.
        return resp.IsSuccessStatusCode ? (true, "") : (false, resp.StatusCode.ToString());
    };

    // BRINONOR_FILA_WHATSAPP aponta para outro servidor de fila (o substituto local).
    internal static string Fila(string fixo) => Environment.GetEnvironmentVariable("BRINONOR_FILA_WHATSAPP") is { Length: > 0 } e ? e : fixo;

    // Escapa barra invertida e apóstrofo para o insert.
    internal static string Escapar(string s) => s.Replace("\\", "\\\\").Replace("'", "''");

    /// <summary>
    /// Mutable accumulator filled by Montar. Cel1 and Cel2 hold CelularValido output, and Itens
    /// keeps row order.
    /// </summary>
    private sealed class Fornecedor
    {
        public int Id;
        public string Nome = "";
        public string Cel1 = "";
        public string Cel2 = "";
        public List<(decimal Quant, string Produto, decimal Preco)> Itens = [];
    }

    internal sealed record Mensagem(string Cel, string Msg, string Nome);

    internal sealed record Pedido(bool Manha, bool Tarde, int Dia, int Rota, int Horas);

    // Monta as mensagens dos fornecedores com pedido e envia pelo BrinoNor.
    public static async Task<(bool Ok, string Msg)> Rodar(string dados)
    {
        // The key check comes before the query, so a missing key is reported without reading the
        // database.
        if (!Ler(dados, out var pedido, out var erro))
            return (false, erro);
        if (ChaveCompras().Trim().Length == 0)
            return (false, "A chave do WhatsApp de compras não está configurada no BrinoNor (Configurações > E-mail e WhatsApp). Sem ela o BrinoNor não manda pedido a fornecedor.");

        // The query runs off the screen thread. A table with no columns is taken as a read
        // failure, while zero rows with columns falls through to "no products".
        var tb = await Task.Run(() => MySql.ReadMySql(SqlProdutos(pedido)));
        if (tb.Columns.Count == 0)
            return (false, "Não consegui ler a tabela de compras do banco do BrinoNor. Veja se o BrinoNor está conectado ao banco.");

        var fornecedores = Montar(tb);
        var agora = Agora();
        var dia = Nomes[pedido.Dia];
        var turno = pedido.Manha && pedido.Tarde ? "manhã e tarde" : pedido.Manha ? "manhã" : "tarde";
        // At 14:20 with Horas 2 this reads "marcado para 16:20", using the same agora as the
        // scheduled send time.
        var horario = pedido.Horas == 0 ? "para sair agora" : $"marcado para {agora.AddHours(pedido.Horas):HH:mm}";
        var rota = pedido.Rota > 0 ? $" · rota {pedido.Rota}" : "";

        if (fornecedores.Count == 0)
            return (false, $"Nenhum produto na tabela de compras para o pedido de {dia} ({turno}{rota}). Veja o turno e a rota dos produtos na tabela.");

        // Suppliers with at least one valid phone get the order; the others only produce warnings.
        var comCelular = fornecedores.Where(f => f.Cel1.Length > 0 || f.Cel2.Length > 0).ToList();
        var semCelular = fornecedores.Where(f => f.Cel1.Length == 0 && f.Cel2.Length == 0)
                                     .Select(f => $"⚠ {f.Nome}: sem celular válido no cadastro do fornecedor (precisa de DDD e número)." ).ToList();

        if (comCelular.Count == 0)
            return (false, $"Pedido de {dia} ({turno}{rota}): nenhum fornecedor tem celular válido no cadastro.\n" + string.Join("\n", semCelular));

        var avisos = new List<string>();

        // Each message part goes to each valid phone, so a supplier with two parts and two phones
        // yields four rows.
        if (pedido.Horas == 0)
        {
            var mensagens = new List<Mensagem>();
            foreach (var f in comCelular)
            {
                foreach (var texto in Textos(pedido.Dia, f.Itens, agora))
                    foreach (var cel in new[] { f.Cel1, f.Cel2 }.Where(c => c.Length > 0))
                        mensagens.Add(new Mensagem(cel, texto, f.Nome));
            }

            // Grava fora da thread da tela.
            if (!await Task.Run(() => Gravar(mensagens)))
                return (false, "Não consegui pôr os pedidos na fila de envios do BrinoNor (erro no banco). Nada foi enviado.");

            // The timer starts only after the insert succeeded; a failed insert returns first.
            AcordarEnvio();
            avisos.AddRange(comCelular.Select(f => $"✔ {f.Nome}: {Produtos(f.Itens.Count)} na fila de envio."));
        }
        else
        {
            var quandoEnviar = agora.AddHours(pedido.Horas);
            // The scheduled payload carries raw quantities, products and prices rather than the
            // texts from Textos, including zero-quantity items.
            var mensagens = comCelular.Select(f => new PedidoWhatsApp
            {
                IdForn = f.Id,
                NomeForn = f.Nome,
                Cel1 = f.Cel1,
                Cel2 = f.Cel2,
                DataHoraEnvio = quandoEnviar,
                Itens = f.Itens.Select(i => new PedidoWhatsAppItem { Quant = i.Quant, Produto = i.Produto, Preço = i.Preco }).ToList()
            }).ToList();

            var json = JsonConvert.SerializeObject(new { ApiKey = ChaveCompras().Trim(), Mensagens = mensagens });
            try
            {
                // A refused request and a thrown exception both return failure with "Nada foi
                // enviado", before any confirmations are added.
                var (ok, resp) = await Enfileirar(json);
                if (!ok)
                    return (false, "O servidor de WhatsApp não aceitou o agendamento (" + resp + "). Nada foi enviado; tente de novo.");
                avisos.AddRange(comCelular.Select(f => $"✔ {f.Nome}: {Produtos(f.Itens.Count)} agendado(s) para {quandoEnviar:HH:mm}."));
            }
            catch (Exception ex)
            {
                return (false, "O servidor de WhatsApp não aceitou o agendamento (" + ex.Message + "). Nada foi enviado; tente de novo.");
            }
        }

        // With 3 suppliers sent and 1 without a phone, the summary ends "3 fornecedores, 1 ficou
        // de fora." It is followed by the no-phone warnings and then one confirmation per
        // supplier.
        var aviso = $"Pedido de {dia} ({turno}{rota}), {horario}: " + $"{(comCelular.Count == 1 ? "1 fornecedor" : comCelular.Count + " fornecedores")}" + (semCelular.Count > 0
                     ? $", {(semCelular.Count == 1 ? "1 ficou" : semCelular.Count + " ficaram")} de fora."
                     : ".");
        return (true, string.Join("\n", new[] { aviso }.Concat(semCelular).Concat(avisos)));
    }
}
