/*
 * Sends audio, images, PDFs, spreadsheets or plain text to the Gemini generateContent endpoint and
 * returns the model's reply, which is either an item list or a JSON object describing one or more
 * orders. The API key is read from a file in the internal config folder, moved into an encrypted
 * store on first read, and cached; a second line in that file can pin a single model. The public
 * entry points build a prompt, turn spreadsheets into pipe-separated text, and all end in
 * Transcrever. Transcrever runs one call at a time behind a semaphore, keeps calls at least seven
 * seconds apart through a shared timestamp, moves to the next model on a 404, and waits and
 * retries on rate limits.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using ClosedXML.Excel;
using Newtonsoft.Json.Linq;

namespace BrinoNor.WhatsApp
{
    /// <summary>
    /// Transcrição de áudio com o Gemini, para ler os pedidos
    /// que os clientes mandam por áudio no WhatsApp.
    /// </summary>
    internal static class Transcricao
    {
        /// <summary>
        /// One client is shared by every call. A request slower than 90 s fails with a timeout
        /// exception that Transcrever does not catch, but its finally block still releases the
        /// semaphore.
        /// </summary>
        private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(90) };

        /// <summary>Endereço do Gemini; a variável BRINONOR_GEMINI aponta para outro (o substituto de stubs/GeminiServidor).</summary>
        public static string EnderecoGemini { get; set; } =
            Environment.GetEnvironmentVariable("BRINONOR_GEMINI") is { Length: > 0 } e ? e : "https://generativelanguage.googleapis.com/";

        // Modelo que respondeu por último.
        public static string UltimoModelo { get; private set; } = "";
        /// <summary>
        /// One-slot semaphore held for the whole model loop in Transcrever, so only one request is
        /// in flight and ProximaChamada is read and written by a single holder at a time.
        /// </summary>
        private static readonly SemaphoreSlim Vez = new(1, 1);
        /// <summary>
        /// Earliest moment the next request may be sent. It starts at MinValue so the first call
        /// does not wait, and it is moved forward after every response, whether the call succeeded
        /// or failed.
        /// </summary>
        private static DateTime ProximaChamada = DateTime.MinValue;
        /// <summary>
        /// Minimum gap between the end of one response and the next request. With a 7 s gap, two
        /// photos sent back to back make the second wait about seven seconds.
        /// </summary>
        private static readonly TimeSpan Intervalo = TimeSpan.FromSeconds(7);

        /// <summary>
        /// Plain-text key path; it is quoted in the missing-key error message and is the first name
        /// ConteudoChave looks for.
        /// </summary>
        public static string ArquivoChave => Path.Combine(Global.DiretorioConfigInterno, "WhatsApp", "gemini.txt");
        private static string ArquivoCofre =>
            Path.Combine(Global.DiretorioConfigInterno, "WhatsApp", "gemini.dat");

        /// <summary>
        /// Key file contents after the first successful read, so later calls skip the store. It is
        /// cleared after a migration so the value is read back from the store.
        /// </summary>
        private static string? conteudoCache;

        // Lê a chave do cofre cifrado; se ainda houver um arquivo em aberto, apaga.
        private static string? ConteudoChave()
        {
            // Checks the three plain names in order and handles only the first one that has
            // content. That content is written to the store and read back, and the plain file is
            // deleted only when the read-back matches. If the store throws, the plain text is
            // cached and returned and the file stays in place. Any other exception makes the
            // method return null.
            try
            {
                foreach (var nome in new[] { "gemini.txt", "gemini.json", "gemini.key" })
                {
                    var aberto = Path.Combine(Global.DiretorioConfigInterno, "WhatsApp", nome);
                    if (File.Exists(aberto))
                    {
                        var puro = File.ReadAllText(aberto).Trim();
                        // An empty or whitespace-only file is skipped, and the next name is tried.
                        if (puro.Length == 0)
                            continue;
                        try
                        {
                            Conf.CofreLocal.Gravar(ArquivoCofre, puro);
                            if (Conf.CofreLocal.Ler(ArquivoCofre) == puro)
                                Conf.CofreLocal.ApagarAberto(aberto);
                        }
                        catch
                        {
                            // Sem o cofre: mantém o arquivo de sempre.
                            return conteudoCache = puro;
                        }
                        // Clearing the cache makes the line after the loop read the freshly
                        // written value from the store instead of returning an older cached one.
                        conteudoCache = null;
                        break;
                    }
                }
                // With no plain file present, this returns the cached value or reads the store
                // once. If the store returns null, the cache stays null and the next call tries
                // the store again.
                return conteudoCache ??= Conf.CofreLocal.Ler(ArquivoCofre);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Exposes the same parsed key that Transcrever uses, found through the same search.
        /// </summary>
        internal static string? ChaveGemini() => LerChave();

        // A chave pode estar em texto puro, como do Google AI Studio:
        //     AIzaSyB...
        // ou dentro de um JSON de conta de serviço. Se houver mais de uma linha,
        // a segunda pode dizer o modelo:  gemini-flash-lite-latest
        private static string? LerChave()
        {
            try
            {
                // Reads the cached or stored content on every call. Null or blank content means no
                // key.
                var conteudo = ConteudoChave()?.Trim();
                if (string.IsNullOrEmpty(conteudo))
                    return null;

                // Quem colou a chave às vezes inclui lixo antes dela.
                // A chave do Google sempre começa por "AIza".
                var achada = Regex.Match(conteudo, @"AIza[0-9A-Za-z_\-]{30,}");
                // The first match anywhere in the text wins, even when it sits inside a
                // service-account JSON or follows pasted junk. The match needs at least 30
                // letters, digits, '_' or '-' after the prefix.
                if (achada.Success)
                    return achada.Value;

                // Fallback when no match is found: only the first line is used. It is accepted if
                // it is not empty, does not open a JSON object and has no spaces, and surrounding
                // quotes are stripped. For example, a first line of "abc123" in quotes returns
                // abc123, while a JSON first line returns null.
                var primeira = conteudo.Replace("\r", "").Split('\n')[0].Trim();
                if (primeira.Length > 0 && !primeira.StartsWith('{') && !primeira.Contains(' '))
                    return primeira.Trim('"');
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Instruction Transcrever uses when foto is true and no ready prompt is given. The catalog
        /// clause is appended only when contexto is non-empty.
        /// </summary>
        private static string PromptFoto(string contexto) =>
            "Você ajuda um atacado de hortifruti (verduras, legumes, frutas) a anotar pedidos que clientes " +
            "mandam por foto de WhatsApp, em português do Brasil.\n" +
            "A foto (ou documento/PDF/planilha) pode ser uma lista escrita à mão, um caderno, um print de conversa, " +
            "uma planilha ou um pedido impresso. Se for um PEDIDO, responda SOMENTE com a lista, um item por linha, " +
            "no formato \"quantidade produto\" (ex.: \"5 coentro\"). Regras: use algarismos; \"meia\"/\"1/2\" = 0,5; " +
            "mantenha a unidade se estiver escrita (ex.: \"2 cx tomate\"); ignore cabeçalhos, datas, nomes, preços e rabiscos; " +
            "itens riscados ou cortados NÃO entram; se a letra estiver ilegível, escreva o que der para entender seguido " +
            "de \"(?)\"; não invente itens nem quantidades.\n" +
            "Se o documento tiver VÁRIAS unidades/lojas/ordens de compra (por exemplo uma por página, cada uma com " +
            "\"Endereço de entrega\" e \"Unidade\" diferentes), SEPARE: antes dos itens de cada unidade escreva uma linha " +
            "\"### UNIDADE: nome da unidade\" (use o nome que está em \"Unidade\") e depois os itens só dessa unidade. " +
            "Em ordens de compra use a coluna de quantidade na unidade de medida (ex.: 22,00 KG vira \"22 alface crespa\"), sem " +
            "escrever KG e sem preços. Se houver só uma unidade, NÃO escreva a linha \"###\".\n" +
            "Se NÃO for um pedido, descreva em uma frase curta o que a foto mostra. Nunca explique nem comente além disso.\n" +
            (contexto.Length > 0 ? "Produtos do cadastro (use exatamente estes nomes quando reconhecer o produto, sem inventar outros): " + contexto : "");

        // Modelos: tente o mais econômico primeiro; se um não estiver disponível, tente o próximo.
        // Se a segunda linha do arquivo da chave começar por "gemini", usa só aquele modelo.
        private static IEnumerable<string> Modelos()
        {
            // Reads the key content again, normally from the cache. A second line that starts with
            // "gemini", ignoring case, becomes the only model. For example,
            // "AIza...\ngemini-2.5-flash" gives just that one model. Any other content gives the
            // fixed list, which Transcrever walks in order and leaves only after a 404.
            try
            {
                var linhas = (ConteudoChave() ?? "").Replace("\r", "").Split('\n');
                if (linhas.Length > 1 && linhas[1].Trim().StartsWith("gemini", StringComparison.OrdinalIgnoreCase))
                    return new[] { linhas[1].Trim() };
            }
            catch
            {
            }
            return new[]
            {
                "gemini-flash-lite-latest", "gemini-3.8-flash-lite", "gemini-3.8-flash",
                "gemini-3-flash", "gemini-flash-latest", "gemini-2.5-flash",
            };
        }

        /// <summary>
        /// Runs the full key lookup on each access, so a key file added while the program runs is
        /// picked up on the next check.
        /// </summary>
        public static bool TemChave => LerChave() != null;

        // O que o cliente escreveu, já em pedido de produtos com quantidade.
        public static async Task<string> EntenderTexto(string texto, string cadastro, CancellationToken ct = default)
        {
            // Plain-text order prompt. The catalog clause is added only when cadastro is
            // non-empty, and the customer's text goes as a separate part through PerguntarTexto.
            var instrucao =
                "Você ajuda um atacado de hortifruti (verduras, legumes, frutas) a anotar pedidos que clientes mandam por texto " +
                "de WhatsApp, em português do Brasil.\n" +
                "Reescreva o pedido SOMENTE com a lista, um item por linha, no formato \"quantidade produto\" (ex.: \"5 coentro\"). " +
                "Regras: use algarismos; \"meia\"/\"meio\" = 0,5; \"dúzia\" = 12; mantenha a unidade se estiver escrita (ex.: \"2 caixas " +
                "de tomate\", \"3 pencas de coentro\"); corrija erros de digitação; ignore cumprimentos, agradecimentos e conversa que " +
                "não é pedido; se o cliente se corrigir, vale o que ele disse por último; não invente itens nem quantidades; se não " +
                "entender a quantidade, escreva só o produto. Se aparecerem nomes de lojas/unidades (ex.: \"Vila:\", \"pra Sta Rita\"), " +
                "mantenha cada um como uma linha própria antes dos itens daquela loja.\n" +
                "Se NÃO houver nenhum pedido no texto, devolva o texto exatamente como veio. Nunca explique nem comente.\n" +
                (cadastro.Length > 0 ? "Produtos do cadastro (use exatamente estes nomes quando reconhecer o produto, sem inventar outros): " + cadastro : "");
            var resposta = await PerguntarTexto(instrucao, texto, ct);
            // A blank reply falls back to the customer's original text, so the caller never gets
            // an empty string for a non-empty input.
            return resposta.Trim().Length > 0 ? resposta.Trim() : texto;
        }

        // Envia os dados em TEXTO (sem arquivo) com uma instrução livre.
        public static Task<string> PerguntarTexto(string instrucao, string dados, CancellationToken ct = default, bool json = false) =>
            Transcrever("", null!, "", false, ct, textoPlanilha: dados, promptPronto: instrucao, json: json);

        /// <summary>
        /// Decides which attachments LerDocumento can handle. A null name is treated as empty, and
        /// the extension is lower-cased so ".PDF" also matches.
        /// </summary>
        public static bool EhDocumentoLegivel(string nomeOuCaminho)
        {
            var ext = Path.GetExtension(nomeOuCaminho ?? "").ToLowerInvariant();
            return ext is ".pdf" or ".xlsx" or ".xlsm" or ".csv";
        }

        // PDF vai como está; planilha (ou CSV) vai convertida em texto.
        public static async Task<string> LerDocumento(string caminho, string mime, string contexto, CancellationToken ct = default)
        {
            // A PDF is sent as an inline file with the photo prompt, because foto is true.
            if (Path.GetExtension(caminho).ToLowerInvariant() == ".pdf")
                return await Transcrever(caminho, "application/pdf", contexto, true, ct);

            // Any other extension is converted to text first, so it must be CSV or a workbook the
            // spreadsheet reader can open.
            var txt = PlanilhaParaTexto(caminho);
            // An empty conversion returns "" without calling the service.
            if (txt.Trim().Length == 0)
                return "";
            // With no ready prompt, Transcrever puts the photo prompt first and adds its own
            // "Conteúdo da planilha" header before the text. The mime is not used on this text
            // path.
            return await Transcrever(caminho, mime, contexto, true, ct, txt);
        }

        /// <summary>
        /// Builds the JSON-answer prompt used by LerPedidosDeMidia. Today's date is written as
        /// dd/MM/yyyy with the pt-BR weekday name, followed by whatever LeitorMidia.Calendario
        /// returns. Sections for the owner, history, recent items and the caption are added only
        /// when their flags or strings are set. Double quotes in the caption become single quotes
        /// so the caption's own quoted string stays closed.
        /// </summary>
        private static string PromptMidia(
            string cadastro, DateTime hoje, bool doResponsavel = false, string legenda = "", string historico = "", string recentes = "") =>
            "Você ajuda um atacado de hortifruti (verduras, legumes, frutas) a anotar pedidos que clientes mandam por WhatsApp, em português do Brasil.\n" +
            $"Hoje é {hoje:dd/MM/yyyy} ({hoje.ToString("dddd", new System.Globalization.CultureInfo("pt-BR"))}). " +
            LeitorMidia.Calendario(hoje) + "\n" +
            "O arquivo (foto, PDF, planilha, print de conversa ou ÁUDIO) pode ter um pedido ou VÁRIOS (por exemplo uma ordem de compra por unidade/loja). " +
            "Responda SOMENTE com um objeto JSON neste formato:\n" +
            "{\"pedido\": true, \"descricao\": \"\", \"texto\": \"\", \"pedidos\": [{\"cliente\": \"\", \"campo\": \"\", \"data\": \"\", \"oc\": \"\", \"itens\": [\"22 alface crespa\"], \"duvidas\": []}], \"preferidos\": []}\n" +
            "Regras:\n" +
            (doResponsavel
                ? "- \"pedido\": quem mandou este arquivo é o DONO do atacado e ele só manda arquivo para lançar pedido. Lista, tabela ou planilha de produtos com quantidades É pedido (true), mesmo que tenha preços, totais, datas, títulos como \"resumo\", \"entrada\" ou \"previsão\", ou que não diga de qual loja é. Use false só se NÃO há produto com quantidade ou se é claramente outro documento (boleto, comprovante, nota fiscal de compra, foto de produto ou de problema, conversa sem pedido). Se a tabela tem várias colunas numéricas (quantidade, preço, total em R$), use a coluna da QUANTIDADE (kg, un, cx, maço), nunca preço nem valor em reais. Título como \"resumo\" ou \"entrada\" NÃO é nome de loja (deixe \"cliente\" vazio) e \"entrada\"/emissão NÃO é data de entrega.\n"
                : "- \"pedido\": true se há pelo menos um pedido de produtos; false se NÃO é pedido (nota fiscal, boleto, foto de produto ou de problema, conversa...). ") +
            "Quando false, \"pedidos\" fica vazio e \"descricao\" resume em uma frase curta o que é (ou o que foi dito).\n" +
            "- COMPROVANTE de pagamento (Pix, transferência, TED/DOC, depósito, boleto pago): \"pedido\": false e inclua também \"comprovante\": {\"valor\": \"1.234,56\", \"pagador\": \"\", \"recebedor\": \"\", \"data\": \"dd/mm/aaaa\"}, copiando do comprovante (valor em reais como está escrito; pagador = quem pagou/origem; recebedor = quem recebeu/destino). Se NÃO é comprovante de pagamento, não inclua \"comprovante\".\n" +
            "- \"texto\": só para ÁUDIO, escreva o que a pessoa disse (resuma se for longo), mesmo quando é só um recado (\"cancela o pedido de sexta\", \"tem alface?\"). Para foto, PDF e planilha deixe vazio.\n" +
            "- ÁUDIO que pede para REPETIR um pedido já feito (\"repete o pedido de ontem\", \"o mesmo de hoje\", \"igual semana passada\", \"o de sempre\"): NÃO é lista de produtos e NÃO é dúvida (o programa acha o pedido no histórico): \"pedido\": false, \"pedidos\" vazio, \"duvidas\" vazio e \"texto\" com o que foi dito.\n" +
            "- ÁUDIO que só diz o NOME da loja/unidade, sem nenhum produto (a pessoa fala apenas o nome da loja): um item em \"pedidos\" com \"cliente\" preenchido, \"itens\" vazio e \"duvidas\" vazio (os produtos vêm no arquivo seguinte); não faça pergunta nenhuma.\n" +
            "- Um item de \"pedidos\" para cada unidade/loja/ordem de compra diferente. Não repita o mesmo pedido. Se o conteúdo é de uma planilha com várias abas (cada uma começa com \"=== ABA: nome ===\"), cada aba costuma ser um pedido: um item de \"pedidos\" por aba. O nome da aba só vale como \"cliente\" se parecer nome de loja; se for dia da semana ou data (\"Segunda\", \"20-10\"), use como \"data\" de entrega e deixe o cliente vazio, a menos que o nome da loja esteja escrito dentro da aba.\n" +
            "- \"cliente\": nome de quem RECEBE a mercadoria (campos como \"Unidade\", \"Loja\", \"Entrega\", \"Cliente\", ou o nome escrito no alto da lista), exatamente como está escrito. NÃO use o nome do fornecedor/vendedor (quem vende), nem nome de pessoa. Se não estiver escrito (lista de caderno, áudio sem nome de loja), deixe vazio. Em ÁUDIO só preencha \"cliente\" com o nome de loja que a pessoa DISSE em voz alta; nunca deduza a loja pelo contexto nem copie nomes de lojas do cadastro ou de exemplos destas instruções: na dúvida, deixe vazio.\n" +
            "- Em ORDEM DE COMPRA de rede (uma por página), \"cliente\" é SOMENTE o texto que vem depois de \"Unidade:\" na seção ENDEREÇO DE ENTREGA, copiado por inteiro (ex.: \"UNIDADE CENTRAL DE EXEMPLO\", \"UNX - UNIDADE NORTE\"). IGNORE a seção ENDEREÇO DE FATURAMENTO (Faturamento, Endereço Fat, Cidade, Bairro), o título no topo da página (a empresa que compra), cidades, bairros e ruas: nunca use \"Itaguaí\" ou outra cidade como nome da loja. Cada página tem uma unidade e um Nº OC próprios; se duas ordens parecem ter o mesmo nome, releia: a unidade de cada uma costuma ser diferente.\n" +
            "- \"campo\": o rótulo do documento de onde você copiou o nome da loja (ex.: \"Unidade\"); vazio se não havia rótulo.\n" +
            "- \"data\": a data de ENTREGA (ou de quando o cliente quer a mercadoria) no formato AAAA-MM-DD; exemplo: \"Dt. Entrega 16/10/2026\" vira \"2026-10-16\". Em áudio ou texto (\"amanhã\", \"sexta\", \"dia 20\") calcule a partir de hoje. NÃO use a data de emissão/impressão do documento nem a data de hoje se ela não foi pedida. Sem data de entrega: vazio. \"1/2\", \"1/3\", \"1/4\" ao lado de um produto (\"1/2 lisa\", \"1crespa e 1/2\") são frações de caixa (meia caixa...), NUNCA data: escreva a quantidade como \"0,5 lisa\" e não use isso como data.\n" +
            "- \"oc\": número da ordem de compra/pedido do documento, se existir; senão vazio.\n" +
            "- \"duvidas\" (dentro de cada pedido): perguntas curtas e educadas para fazer ao CLIENTE, somente quando você NÃO tem certeza de qual produto ou de qual quantidade ele quis dizer (áudio abafado ou cortado, palavra que pode ser dois produtos do cadastro, letra ilegível, número que não deu para ouvir ou ler). Nesse caso NÃO adivinhe e NÃO ponha o item em \"itens\": escreva a pergunta em \"duvidas\" (ex.: \"No áudio entendi 'rúcula' ou 'ruibarbo'. Qual dos dois, e quantos?\"). Os itens de que você tem certeza continuam em \"itens\". Normalmente \"duvidas\" fica vazio: não pergunte o que dá para entender pelo contexto.\n" +
            "- \"itens\": um por linha no formato \"quantidade produto\" (ex.: \"5 coentro\"). Use algarismos; \"meia\"/\"meio\" = 0,5; \"dúzia\" = 12; mantenha a unidade e a fração que a pessoa disse (\"2 cx tomate\"; \"uma caixa e meia de crespa\" = \"1,5 caixas de crespa\"; \"4 amarrados de hortelã\"; \"2 chicória na unidade\" = \"2 unidades de chicória\"), sem converter caixa em unidade; se disse só o NOME do produto, sem quantidade, escreva só o produto. Em ordens de compra use a coluna de quantidade na unidade de medida (22,00 KG vira \"22 alface crespa\"), sem escrever KG e sem preços. Ignore cabeçalhos, nomes, preços, observações e rabiscos; itens riscados ou cortados NÃO entram; se o cliente se corrigir no áudio, vale o último; se a letra ou a fala estiver ilegível, use \"duvidas\" (não escreva o item); não invente itens nem quantidades. Quem fala pode dizer qualquer coisa (conversa, o tempo, recado): só entra em \"itens\" o que é produto pedido.\n" +
            "- Nota impressa (ou foto de produto) com anotação de PROBLEMA escrita por cima ou ao lado (\"NAO VEIO ...\", \"FALTOU\", \"VEIO ERRADO\", \"ESTRAGADO\"): é reclamação de entrega, NÃO é pedido novo (\"pedido\": false).\n" +
            "- NOTA ou PEDIDO IMPRESSO DO FORNECEDOR reaproveitado (papel com \"Nº VENDA\", \"CLIENTE:\", preço e total, com quantidades riscadas ou escritas à mão por cima): é o pedido NOVO. Vale a quantidade escrita à mão quando houver (no lugar da impressa); item riscado não entra. A data e o Nº VENDA impressos são do pedido ANTIGO: deixe \"data\" e \"oc\" vazios (a menos que haja uma data nova escrita à mão). O nome impresso costuma vir cortado (\"ALF. AMERIC.\"): escreva o nome COMPLETO do cadastro (\"0,5 cx ALF. AMERICANA\"), nunca só \"alf\".\n" +
            (historico.Length > 0
                ? "- O QUE ESTE CLIENTE COSTUMA PEDIR (quantidade habitual de cada produto nas últimas semanas):\n" + historico + "\n" +
                  "Use isso SÓ para conferir uma leitura duvidosa: número escrito à mão, vírgula fraca ou de outra caneta (\"2,5\" que parece \"25\"), número riscado ou escrito por cima, nome abreviado. Quando o número permite duas leituras, fique com a que está perto do habitual (ex.: costuma levar 2 caixas e está escrito \"2,5\" ou \"25\" → 2,5). NUNCA troque um número lido com clareza pelo habitual, e NUNCA acrescente produtos do histórico que não estão no arquivo.\n"
                : "") +
            (recentes.Length > 0 ? RodadaGestor.PromptPreferidos(recentes, "itens", "escreveu ou falou") : "") +
            (legenda.Length > 0
                ? "A pessoa escreveu esta LEGENDA junto com o arquivo: \"" + legenda.Replace("\"", "'") + "\". Ela pode dizer a loja (\"Pedido Matriz\": use em \"cliente\" se o arquivo não trouxer o nome) ou o dia da entrega (use em \"data\"). A legenda NÃO é lista de produtos: só entra em \"itens\" o que está no arquivo. Se a legenda é uma RECLAMAÇÃO ou AVISO sobre uma entrega (\"não veio o cheiro verde\", \"faltou alface\", \"veio errado\", \"estragado\"), a foto é a nota ou o produto do problema e NÃO é pedido: \"pedido\": false e \"descricao\" = \"reclamação: \" + a legenda.\n"
                : "") +
            (cadastro.Length > 0 ? "Produtos do cadastro (use exatamente estes nomes quando reconhecer o produto, sem inventar outros): " + cadastro : "");

        // --- Leitura de fotos, PDFs e planilhas de pedido ---
        public static async Task<string> LerPedidosDeMidia(
            string caminho, string mime, string cadastro, DateTime hoje, CancellationToken ct = default, bool doResponsavel = false,
            IReadOnlyList<string>? abas = null, string legenda = "", string historico = "", string recentes = "")
        {
            // The same instruction serves every media type. Only the way the file travels changes
            // below.
            var instrucao = PromptMidia(cadastro, hoje, doResponsavel, legenda, historico, recentes);
            var ext = Path.GetExtension(caminho).ToLowerInvariant();

            // Planilha: vai convertida em texto.
            if (ext is ".xlsx" or ".xlsm" or ".csv")
            {
                // Com lista de abas, só as abas pedidas vão.
                var texto = PlanilhaParaTexto(caminho, abas);
                // An empty sheet gets a fixed reply in the same JSON shape the model is asked for,
                // so callers parse it like any other reply and no request is spent.
                if (texto.Trim().Length == 0)
                    return "{\"pedido\": false, \"descricao\": \"planilha vazia\", \"pedidos\": []}";
                // A ready prompt is passed here, so Transcrever adds no header of its own; the
                // header is written here instead, and json asks for a JSON response.
                return await Transcrever(caminho, mime, "", false, ct,
                    "Conteúdo da planilha (linhas e colunas separadas por \" | \"):\n" + texto, instrucao, true);
            }

            // PDFs are forced to application/pdf. Any other type uses the caller's mime, which
            // TipoMime may still replace based on the extension.
            var tipo = ext == ".pdf" ? "application/pdf" : mime;
            return await Transcrever(caminho, tipo, "", false, ct, promptPronto: instrucao, json: true);
        }

        // Converte a planilha em texto.
        public static string TextoDaPlanilha(string caminho) =>
            PlanilhaParaTexto(caminho);

        /// <summary>
        /// Turns a CSV or workbook into pipe-separated lines for the prompt. Without a tab list it
        /// reads the first three worksheets; with one, it reads only sheets whose names are in the
        /// list, compared exactly and case-sensitively, and writes a marker line before each.
        /// </summary>
        private static string PlanilhaParaTexto(string caminho, IReadOnlyList<string>? abas = null)
        {
            var sb = new System.Text.StringBuilder();

            if (Path.GetExtension(caminho).ToLowerInvariant() == ".csv")
            {
                // The bytes are kept so they can be decoded a second time if UTF-8 fails.
                var bytes = File.ReadAllBytes(caminho);
                var csv = System.Text.Encoding.UTF8.GetString(bytes);
                // A replacement character after UTF-8 decoding means the bytes were not valid
                // UTF-8, so they are decoded again as Latin-1 and accented letters survive.
                if (csv.Contains('�'))
                    csv = System.Text.Encoding.Latin1.GetString(bytes);
                // Only the first 300 non-empty lines are kept. A file with ';' uses it as the
                // separator and keeps decimal commas such as 2,5; otherwise ',' becomes '|'.
                var separador = csv.Contains(';') ? ';' : ',';
                // Splitting on both '\r' and '\n' and dropping empty entries keeps CRLF files from
                // producing blank lines between rows.
                foreach (var l in csv.Split(['\n', '\r'], StringSplitOptions.RemoveEmptyEntries).Take(300))
                    sb.AppendLine(l.Replace(separador, '|'));
            }
            else
            {
                // The workbook is opened through PlanilhaXlsx.Abrir and disposed by the using
                // block after every selected sheet has been read.
                using (var wb = BrinoNor.FenbeRo.PlanilhaXlsx.Abrir(caminho))
                    foreach (var ws in abas == null ? wb.Worksheets.Take(3) : wb.Worksheets.Where(w => abas.Contains(w.Name)))
                    {
                        // Com lista de abas, cada aba costuma ser um pedido.
                        if (abas != null)
                            sb.AppendLine($"=== ABA: {ws.Name} ===");
                        // Per-sheet counter. It counts used rows before the blank check, so rows
                        // that turn out to be empty still count toward the 300-row limit.
                        var linhas = 0;
                        foreach (var row in ws.RowsUsed())
                        {
                            if (++linhas > 300)
                                break;
                            // Takes columns 1 through the last used column, capped at 25, as
                            // displayed formatted strings. A row with no used cell falls back to
                            // column 1.
                            var linha = string.Join(" | ",
                                row.Cells(1, Math.Min(25, row.LastCellUsed()?.Address.ColumnNumber ?? 1))
                                    .Select(c => c.GetFormattedString().Trim()));
                            // Drops rows that hold only separators, for example " |  | " from
                            // cells that are all blank.
                            if (linha.Replace("|", "").Trim().Length > 0)
                                sb.AppendLine(linha);
                        }
                        // Tabelas dinâmicas, que o leitor de células não alcança.
                        foreach (var l in TabelasDinamicas.Linhas(caminho, wb, ws).Take(300))
                            sb.AppendLine(l);
                    }
            }
            // The text is cut to a size limit. A run of tab-selected sheets is allowed more room
            // because it may hold several orders.
            var texto = sb.ToString();
            var limite = abas != null ? 60000 : 20000;
            // The cut can fall mid-line. For example, 25,000 characters without a tab list keeps
            // only the first 20,000.
            return texto.Length <= limite ? texto : texto[..limite];
        }

        /// <summary>
        /// Receives the countdown text from Esperar, and then an empty string when the wait ends so
        /// a listener can clear its display.
        /// </summary>
        public static event Action<string>? Aviso;

        // Espera mostrando a contagem, para o usuário saber que não travou.
        private static async Task Esperar(TimeSpan quanto, string motivo, CancellationToken ct)
        {
            // Shows the remaining seconds rounded up and sleeps at most one second per tick. For
            // example, with 2.3 s left it shows 3 s, then 2 s, then 1 s, and the last sleep is 0.3
            // s. If ct is cancelled, Task.Delay throws and the final empty notice is not raised.
            var fim = DateTime.Now + quanto;
            while (true)
            {
                var faltando = fim - DateTime.Now;
                if (faltando <= TimeSpan.Zero)
                    break;
                Aviso?.Invoke($"{motivo} ({Math.Ceiling(faltando.TotalSeconds)} s)...");
                await Task.Delay(TimeSpan.FromMilliseconds(Math.Min(1000, faltando.TotalMilliseconds)), ct);
            }
            Aviso?.Invoke("");
        }

        /// <summary>
        /// Returns the wait the service asked for, or null so the caller can use its 30 s default.
        /// </summary>
        private static TimeSpan? EsperaPedida(string corpo, HttpResponseMessage resp)
        {
            // A Retry-After header with a delta takes precedence over the body.
            if (resp.Headers.RetryAfter?.Delta is { } pelaHeader)
                return pelaHeader;
            // Otherwise it looks for a body field such as "retryDelay": "17.5s", parsed with the
            // invariant culture, which gives 17.5 seconds.
            var m = Regex.Match(corpo, "\"retryDelay\"\\s*:\\s*\"(\\d+(?:\\.\\d+)?)s\"");
            if (m.Success && double.TryParse(m.Groups[1].Value, System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out var segundos))
                return TimeSpan.FromSeconds(segundos);
            return null;
        }

        /// <summary>
        /// The file extension takes precedence over the mime the caller supplies. For an unknown
        /// extension, the caller's mime is used with any parameters removed, so "audio/ogg;
        /// codecs=opus" becomes "audio/ogg". A blank mime defaults to audio/ogg.
        /// </summary>
        private static string TipoMime(string caminho, string mimeInformado)
        {
            var ext = Path.GetExtension(caminho).ToLowerInvariant();
            return ext switch
            {
                ".ogg" or ".oga" or ".opus" => "audio/ogg",
                ".mp3" => "audio/mp3",
                ".wav" => "audio/wav",
                ".m4a" or ".aac" => "audio/aac",
                ".flac" => "audio/flac",
                ".jpg" or ".jpeg" or ".jfif" => "image/jpeg",
                ".png" => "image/png",
                ".webp" => "image/webp",
                ".heic" => "image/heic",
                ".pdf" => "application/pdf",
                _ => string.IsNullOrWhiteSpace(mimeInformado) ? "audio/ogg" : mimeInformado.Split(';')[0].Trim(),
            };
        }

        /// <summary>
        /// The shared path for every request. When textoPlanilha is set, no file is read and the
        /// text goes as a second part; otherwise the file at caminho is sent inline. The prompt is
        /// promptPronto if given, else the photo prompt when foto is true, else the audio prompt.
        /// It returns the concatenated text of the first candidate, or throws with a user-facing
        /// message.
        /// </summary>
        public static async Task<string> Transcrever(
            string caminho, string mime, string contexto, bool foto = false, CancellationToken ct = default,
            string? textoPlanilha = null, string? promptPronto = null, bool json = false)
        {
            // Without a key the method throws at once, and the message tells the user which file
            // to create.
            var chave = LerChave() ?? throw new InvalidOperationException(
                "Para transcrever áudio, crie o arquivo:\n" + ArquivoChave +
                "\ncom a chave do Gemini (a mesma usada nos pedidos automáticos) em uma linha só.");

            var base64 = "";
            if (textoPlanilha == null)
            {
                if (!File.Exists(caminho))
                    throw new FileNotFoundException("Arquivo não encontrado.");
                var tam = new FileInfo(caminho).Length;
                // The limit is 14 MiB, which is 14,680,064 bytes, checked before the file is read.
                if (tam > 14 * 1024 * 1024)
                    throw new InvalidOperationException("Arquivo grande demais para transcrever.");
                base64 = Convert.ToBase64String(await File.ReadAllBytesAsync(caminho, ct));
            }
            var instrucao = promptPronto != null ? promptPronto
                : foto ? PromptFoto(contexto)
                : "Você ajuda um atacado de hortifruti (verduras, legumes, frutas) a anotar pedidos que clientes mandam por áudio de WhatsApp, em português do Brasil.\nOuça o áudio. Se for um PEDIDO, responda SOMENTE com a lista, um item por linha, no formato \"quantidade produto\" (ex.: \"5 coentro\"). Regras: use algarismos; \"meia\"/\"meio\" = 0,5; \"dúzia\" = 12; mantenha a unidade se ela for dita (ex.: \"2 caixas de tomate\", \"3 pencas de coentro\"); ignore cumprimentos, agradecimentos, \"né\", \"tá\" e conversa que não é pedido; se o cliente se corrigir, vale o que ele disse por último; não invente itens nem quantidades; se não entender a quantidade, escreva só o produto.\nSe NÃO for um pedido, transcreva fielmente o que foi dito. Se não houver fala, responda vazio. Nunca explique nem comente.\n" +
                (contexto.Length > 0 ? "Produtos do cadastro (use exatamente estes nomes quando reconhecer o produto, sem inventar outros): " + contexto : "");
            // The instruction always comes first, followed by either the inline file or the text
            // part.
            var partes = new JArray { new JObject { ["text"] = instrucao } };
            if (textoPlanilha == null)
                partes.Add(new JObject
                {
                    ["inline_data"] = new JObject { ["mime_type"] = TipoMime(caminho, mime), ["data"] = base64 },
                });
            else
                partes.Add(new JObject { ["text"] = promptPronto != null ? textoPlanilha
                    : "Conteúdo da planilha (linhas e colunas separadas por \" | \"):\n" + textoPlanilha });

            // Temperature 0 asks for the most repeatable reading of the same file.
            var corpo = new JObject
            {
                ["contents"] = new JArray { new JObject { ["parts"] = partes } },
                ["generationConfig"] = new JObject { ["temperature"] = 0 },
            };
            // The JSON response type is set only on request; older models that reject it are
            // handled in the loop.
            if (json)
                corpo["generationConfig"]!["responseMimeType"] = "application/json";
            // Tracks whether the JSON setting has already been dropped. Because the body is shared
            // by all models, once it is removed every later model also gets the body without it.
            var semJson = false;
            var corpoTexto = corpo.ToString(Newtonsoft.Json.Formatting.None);

            var txt = "";
            var erro = "";
            var ok = false;
            var usado = "";
            // Waiting happens before the try block, so a cancellation here throws without a
            // matching Release.
            await Vez.WaitAsync(ct);
            try
            {
                foreach (var modelo in Modelos())
                {
                    // Rate-limit retries are counted per model, up to three.
                    var tentativas = 0;
                    while (true)
                    {
                        // Honors the shared spacing before each attempt, including retries on the
                        // same model.
                        var espera = ProximaChamada - DateTime.Now;
                        if (espera > TimeSpan.Zero)
                            await Esperar(espera, "Aguardando para não passar do limite do Google", ct);
                        using var req = new HttpRequestMessage(
                            HttpMethod.Post, EnderecoGemini + "v1beta/models/" + modelo + ":generateContent");
                        // The key goes in a header, not in the URL.
                        req.Headers.Add("x-goog-api-key", chave);
                        req.Content = new StringContent(corpoTexto, System.Text.Encoding.UTF8, "application/json");
                        using var resp = await Http.SendAsync(req, ct);
                        txt = await resp.Content.ReadAsStringAsync(ct);
                        // The spacing starts from the end of this response, whatever its status.
                        ProximaChamada = DateTime.Now + Intervalo;
                        if (resp.IsSuccessStatusCode)
                        {
                            ok = true;
                            usado = modelo;
                            break;
                        }
                        // Modelo antigo não aceita resposta em JSON: repete sem.
                        if (json && !semJson && resp.StatusCode == HttpStatusCode.BadRequest)
                        {
                            // Retries the same model once without the JSON setting after a 400.
                            // The continue does not increase tentativas.
                            semJson = true;
                            ((JObject)corpo["generationConfig"]!).Remove("responseMimeType");
                            corpoTexto = corpo.ToString(Newtonsoft.Json.Formatting.None);
                            continue;
                        }
                        var detalhe = "";
                        try
                        {
                            // Pulls error.message when the body is JSON; any other body leaves the
                            // detail empty.
                            detalhe = (string?)JObject.Parse(txt)["error"]?["message"] ?? "";
                        }
                        catch
                        {
                        }
                        // A 429 is recorded with UsoGemini each time, including before each retry.
                        if (resp.StatusCode == HttpStatusCode.TooManyRequests)
                        {
                            UsoGemini.RegistrarLimite();
                            var esperaGoogle = EsperaPedida(txt, resp);
                            // A body that mentions a per-day quota ends the attempts, since
                            // waiting seconds will not help.
                            var acabou = txt.Contains("PerDay", StringComparison.OrdinalIgnoreCase) || txt.Contains("per day", StringComparison.OrdinalIgnoreCase);
                            // Retries only for a short-term limit, while fewer than three retries
                            // have been made, and when the requested wait is at most 90 s. For
                            // example, a retryDelay of 40 s waits 42 s and tries again, while 120
                            // s gives up.
                            if (!acabou && tentativas < 3 && (esperaGoogle ?? TimeSpan.FromSeconds(30)) <= TimeSpan.FromSeconds(90))
                            {
                                tentativas++;
                                await Esperar((esperaGoogle ?? TimeSpan.FromSeconds(30)) + TimeSpan.FromSeconds(2), "O Google pediu uma pausa", ct);
                                continue;
                            }
                            erro = acabou
                                ? "O limite diário do plano gratuito do Google acabou. Ele volta amanhã (ou ative o faturamento no Google AI Studio para ter mais). Enquanto isso, digite o pedido na mão."
                                : "O Google está limitando as chamadas agora (muitos áudios/fotos em pouco tempo). Espere um ou dois minutos e tente de novo.";
                            // The rate-limit message has no "(404)", so the model loop also stops
                            // and the next model is not tried.
                            break;
                        }
                        // The numeric status goes in parentheses. The check after the loop looks
                        // for "(404)" here to decide whether to try the next model, so all models
                        // failing with 404 throws the last model's message.
                        erro = $"O serviço de transcrição recusou ({(int)resp.StatusCode}). {detalhe}".Trim();
                        break;
                    }
                    if (ok || !erro.Contains("(404)"))
                        break; // sucesso, ou erro que não é de modelo indisponível
                }
            }
            finally
            {
                // Released on success, failure and cancellation once the semaphore has been
                // acquired.
                Vez.Release();
            }
            if (!ok)
                throw new InvalidOperationException(erro);

            // At this point txt holds the successful response body of the model that answered.
            var dados = JObject.Parse(txt);
            UsoGemini.Registrar(usado, dados["usageMetadata"]);
            UltimoModelo = usado;
            // Reads only the first candidate. A reply without candidates, content or parts returns
            // "".
            var parts = dados["candidates"]?[0]?["content"]?["parts"];
            // All text parts are joined without separators and then trimmed. A part with no text
            // adds nothing.
            return parts == null ? "" : string.Concat(parts.Select(p => (string?)p["text"] ?? "")).Trim();
        }
    }
}
