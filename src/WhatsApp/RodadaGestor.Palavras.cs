/*
 * Holds the static word lists and regular expressions that RodadaGestor matches messages against,
 * and small helpers built on them. The helpers count items and quantity lines, check whether a
 * store or name was mentioned, and validate an expense-type suggestion. Others read a command's
 * action, dates and filters from a JSON query and resolve a cited store network. Several lists and
 * patterns spell words without accents ("terca", "marco", "nao"), so they only match text with
 * accents already removed. The file also holds the shared history-pause settings and the
 * replaceable delegates that issue NF-e and boletos and list or run tasks.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;
using Newtonsoft.Json.Linq;

namespace BrinoNor.WhatsApp;

/// <summary>Padrões e listas de palavras com que o robô lê as mensagens (texto já normalizado: minúsculo, sem acento).</summary>
internal sealed partial class RodadaGestor
{
    /// <summary>
    /// Every pattern in this file is built once, at type initialisation. IgnoreCase lets uppercase
    /// input match the lowercase alternatives. CultureInvariant keeps case folding independent of
    /// the machine's culture.
    /// </summary>
    private static Regex Rx(string padrao) => new(padrao, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    #region Dias e meses

    /// <summary>
    /// Index 0 is Sunday, the same order as DayOfWeek, so (int)date.DayOfWeek indexes this array,
    /// ColunasDia and SiglasDia alike.
    /// </summary>
    private static readonly string[] NomesDia = { "domingo", "segunda", "terça", "quarta", "quinta", "sexta", "sábado" };
    /// <summary>
    /// Same days and order as NomesDia but without accents.
    /// </summary>
    private static readonly string[] ColunasDia = { "domingo", "segunda", "terca", "quarta", "quinta", "sexta", "sabado" };
    private static readonly string[] SiglasDia = { "DOM", "SEG", "TER", "QUA", "QUI", "SEX", "SAB" };
    private static readonly string[] NomesDiaPromo = { "domingo", "segunda", "terça", "quarta", "quinta", "sexta", "sábado" };
    /// <summary>
    /// Index 0 is January, so month m is NomesMeses[m - 1].
    /// </summary>
    private static readonly string[] NomesMeses = { "janeiro", "fevereiro", "marco", "abril", "maio", "junho", "julho", "agosto", "setembro", "outubro", "novembro", "dezembro" };

    #endregion

    #region Listas de palavras

    /// <summary>
    /// Lookups in these sets are exact whole-word matches, so the single letter "s" counts as yes
    /// but "sss" does not.
    /// </summary>
    private static readonly HashSet<string> PalavrasDeSim = new() { "sim", "s", "isso", "ok", "certo", "pode", "confirmo", "confirma", "exato", "correto", "positivo", "essa", "esse", "ela", "ele", "beleza", "blz", "claro", "perfeito", "yes" };
    private static readonly HashSet<string> PalavrasJuntoDeSim = new() { "e", "eh", "a", "o", "mesmo", "mesma", "ser", "pode", "isso", "ai", "por", "favor", "obrigado", "obrigada", "ta", "esta", "deu", "vai", "la" };
    /// <summary>
    /// Mixes thanks, greetings and filler words ("bom", "dia", "de", "nada").
    /// </summary>
    private static readonly HashSet<string> PalavrasDeConfirmacao = new() { "ok", "okay", "blz", "beleza", "certo", "certinho", "combinado", "fechado", "obrigado", "obrigada", "obg", "brigado", "valeu", "vlw", "show", "top", "joia", "perfeito", "otimo", "tranquilo", "sim", "ta", "bom", "dia", "boa", "tarde", "noite", "tudo", "bem", "oi", "ola", "opa", "entendi", "recebido", "anotado", "de", "nada", "muito", "sera", "ja", "e", "pra", "voce", "tambem", "amem", "deus", "abencoe" };
    private static readonly HashSet<string> PalavrasDeSaudacao = new() { "oi", "ola", "opa", "bom", "boa", "dia", "tarde", "noite", "tudo", "bem", "e", "ai", "como", "vai", "esta", "ta", "voce", "vc" };
    private static readonly HashSet<string> PalavrasDeUnidade = new() { "caixa", "caixas", "unidade", "unidades", "unid", "quilo", "quilos", "kilo", "kilos", "maco", "macos", "molho", "molhos", "duzia", "duzias", "saco", "sacos", "bandeja", "bandejas", "penca", "pencas", "amarrado", "amarrados", "fardo", "fardos", "pacote", "pacotes", "litro", "litros", "grama", "gramas" };
    private static readonly HashSet<string> PalavrasComunsDeLoja = new() { "loja", "lojas", "mercado", "mercadinho", "supermercado", "super", "mercearia", "hortifruti", "hortifrutti", "sacolao", "quitanda", "restaurante", "lanchonete", "padaria", "bar", "emporio", "comercial", "comercio", "atacado", "varejo", "distribuidora", "filial", "matriz", "centro", "unidade", "casa", "rede" };
    private static readonly HashSet<string> PalavrasQueNaoSaoRede = new() { "loja", "lojas", "mercado", "mercadinho", "supermercado", "super", "mercearia", "hortifruti", "sacolao", "quitanda", "restaurante", "lanchonete", "padaria", "comercial", "comercio", "filial", "matriz", "centro", "unidade", "pedido", "pedidos" };
    private static readonly HashSet<string> JuntoDoNumero = new() { "o", "a", "e", "eh", "numero", "opcao", "loja", "pode", "ser", "mesmo", "mesma", "isso", "esse", "essa", "do", "da", "no", "na", "codigo", "cod", "#", "sim", "favor", "por" };
    /// <summary>
    /// Covers cardinals and ordinals from 1 to 10 in both genders. "segunda", "quarta", "quinta"
    /// and "sexta" are also weekday names in NomesDia, so a weekday word looks up here as 2, 4, 5
    /// or 6.
    /// </summary>
    private static readonly Dictionary<string, int> NumerosPorExtenso = new()
    {
        ["um"] = 1, ["uma"] = 1, ["primeiro"] = 1, ["primeira"] = 1, ["dois"] = 2, ["duas"] = 2, ["segundo"] = 2, ["segunda"] = 2,
        ["tres"] = 3, ["terceiro"] = 3, ["terceira"] = 3, ["quatro"] = 4, ["quarto"] = 4, ["quarta"] = 4, ["cinco"] = 5, ["quinto"] = 5, ["quinta"] = 5,
        ["seis"] = 6, ["sexto"] = 6, ["sexta"] = 6, ["sete"] = 7, ["oito"] = 8, ["nove"] = 9, ["dez"] = 10,
    };
    /// <summary>
    /// Values are decimal so "meia" and "meio" can be 0.5. Unlike NumerosPorExtenso there are no
    /// ordinals here, and the range goes up to "mil" (1000).
    /// </summary>
    private static readonly Dictionary<string, decimal> NumerosEscritos = new()
    {
        ["um"] = 1, ["uma"] = 1, ["dois"] = 2, ["duas"] = 2, ["tres"] = 3, ["quatro"] = 4, ["cinco"] = 5, ["seis"] = 6, ["sete"] = 7, ["oito"] = 8, ["nove"] = 9,
        ["dez"] = 10, ["onze"] = 11, ["doze"] = 12, ["treze"] = 13, ["quatorze"] = 14, ["catorze"] = 14, ["quinze"] = 15, ["dezesseis"] = 16, ["dezessete"] = 17, ["dezoito"] = 18, ["dezenove"] = 19,
        ["vinte"] = 20, ["trinta"] = 30, ["quarenta"] = 40, ["cinquenta"] = 50, ["sessenta"] = 60, ["setenta"] = 70, ["oitenta"] = 80, ["noventa"] = 90,
        ["cem"] = 100, ["cento"] = 100, ["duzentos"] = 200, ["trezentos"] = 300, ["quatrocentos"] = 400, ["quinhentos"] = 500, ["seiscentos"] = 600, ["setecentos"] = 700, ["oitocentos"] = 800, ["novecentos"] = 900,
        ["mil"] = 1000, ["meia"] = 0.5m, ["meio"] = 0.5m,
    };

    #endregion

    #region Padrões

    /// <summary>
    /// The alternation stops at "cem"/"cento" plus "meia", "meio" and "duzia". "duzentos" and "mil"
    /// are keys of NumerosEscritos but are not matched here, and "duzia" matches here without being
    /// a key there.
    /// </summary>
    private const string PalavraNumero = @"\b(um|uma|dois|duas|tres|quatro|cinco|seis|sete|oito|nove|dez|onze|doze|treze|quatorze|catorze|quinze|dezesseis|dezessete|dezoito|dezenove|vinte|trinta|quarenta|cinquenta|sessenta|setenta|oitenta|noventa|cem|cento|meia|meio|duzia)\b";
    private static readonly Regex RxPalavraDeNumero = Rx(PalavraNumero);
    /// <summary>
    /// A number word followed by a word of at least 3 letters: "duas caixas" matches, "dois" alone
    /// or "dois kg" does not.
    /// </summary>
    private static readonly Regex RxNumeroPorExtenso = Rx(PalavraNumero + @"\s+\w{3,}");
    /// <summary>
    /// A digit or number word, an optional unit-like word, then at least 3 letters. In "2 cx
    /// alface", "2" is the digit, "cx" is taken by \w* and "alface" fills [a-z]{3,}.
    /// </summary>
    private static readonly Regex RxQuantidade = Rx(@"(\d|" + PalavraNumero + @")\s*\w*\s*[a-z]{3,}");
    /// <summary>
    /// Captures 1 to 3 digits at the end of the text. In "1234" no word boundary sits inside the
    /// digits, so nothing is captured, while "loja 12" gives 12.
    /// </summary>
    private static readonly Regex RxNumeroNoFim = Rx(@"\b(\d{1,3})\s*$");
    /// <summary>
    /// The whole message must be an optional "loja" plus 1 to 3 digits and at most one of : . - ).
    /// "loja 3", "2)" and " 15." match, but "3 caixas" does not.
    /// </summary>
    private static readonly Regex RxNumeroSozinho = Rx(@"^\s*(?:loja\s*)?(\d{1,3})\s*[:.\-)]?\s*$");

    // resposta à pergunta de soma/substituição
    private static readonly Regex RxSubstituir = Rx(@"\b(substitu\w*|troc\w*|no lugar|so (esse|esses|essa|essas|este|estes)|vale (esse|este|o novo|a nova)|(o|a) (novo|nova) vale|apag\w* o (outro|anterior)|desconsider\w* o (outro|anterior)|refaz\w*|corrig\w*)\b");
    /// <summary>
    /// "nao substitui" also matches RxSubstituir, so only this pattern tells the negated reply from
    /// the plain one.
    /// </summary>
    private static readonly Regex RxNaoSubstituir = Rx(@"\b(nao|n|sem)\s+(substitu\w*|troc\w*|apag\w*)\b");
    private static readonly Regex RxDeixarDeLado = Rx(@"\b(deixa (quieto|como esta|assim|pra la)|esquece|ignora|desconsidera (esse|este|essa)|nao (lanc\w*|precisa|quero))\b");
    private static readonly Regex RxEOutro = Rx(@"\b(e|eh) (outro|outra|mais um|mais uma|um novo|separad\w*|a parte)\b|\boutro pedido\b|\bpedido (novo|separado)\b");
    /// <summary>
    /// Negated forms of RxSomar's verbs; "nao soma" matches both patterns.
    /// </summary>
    private static readonly Regex RxNaoSomar = Rx(@"\bnao (soma\w*|junta\w*|acrescent\w*|adicion\w*)\b");
    /// <summary>
    /// Also matches bare "sim", "s", "mais", "pode", "isso" and "ok", so a short yes counts as an
    /// order to add.
    /// </summary>
    private static readonly Regex RxSomar = Rx(@"\b(sim|s|soma\w*|junta\w*|acrescent\w*|adicion\w*|inclui\w*|mais|pode|isso|ok|complement\w*)\b");
    private static readonly Regex RxDesistir = Rx(@"\b(desist\w*|cancela\w*|esquece|deixa (pra la|quieto)|nao (quero|precisa) mais|nao vou querer)\b");

    // notas
    private static readonly Regex RxNotaGeral = Rx(@"\b(nota|notas|notinha|cupom|cupons|comprovante do pedido|canhoto)\b");
    private static readonly Regex RxNotaFiscal = Rx(@"\b(nota fiscal|notas fiscais|nf|nfe|nf-e|danfe|xml)\b");
    private static readonly Regex RxPedeEnvio = Rx(@"\b(manda\w*|mande|envi\w*|pass\w*|gera\w*|emit\w*|quero|queria|preciso|precisava|me da|me de|tem como|consegue|pode)\b");
    private static readonly Regex RxProblemaNota = Rx(@"\b(errad\w*|erro|diferente|nao bate|faltou|falta|veio (a mais|a menos)|cobr\w* (a mais|errado)|reclam\w*|problema)\b");
    private static readonly Regex RxPdf = Rx(@"\bpdf\b");
    /// <summary>
    /// A keyword (pedido, nota, venda, numero, nº or n°), an optional "nº"/"n."/"n", then 3 to 9
    /// digits in group 1. "pedido nº 1234" gives 1234, while "nota 12" matches nothing because 12
    /// is too short.
    /// </summary>
    private static readonly Regex RxNumeroPedido = Rx(@"(?:\bpedido|\bnota|\bvenda|\bnumero|n[º°])\s*(?:n[º°.]?\s*)?(\d{3,9})\b");
    /// <summary>
    /// Groups are day, month and an optional 2- or 4-digit year. Values are not range-checked, so
    /// "45/13" matches.
    /// </summary>
    private static readonly Regex RxDiaNota = Rx(@"\b(\d{1,2})/(\d{1,2})(?:/(\d{2}|\d{4}))?\b");
    /// <summary>
    /// Group 1 takes up to 41 letters and spaces after "do/da/de" (skipping "cliente"), so trailing
    /// words come along: "nota do joao de ontem" captures "joao de ontem".
    /// </summary>
    private static readonly Regex RxDeOutro = Rx(@"\b(?:nota|notas|pedido|pedidos|boleto|boletos)\s+(?:do|da|de)\s+(?:cliente\s+)?([a-z][a-z ]{1,40})");
    private static readonly Regex RxQuantoDevo = Rx(@"\b(quanto (eu )?(devo|to devendo|estou devendo|falta pagar)|meu (saldo|debito)|o que (eu )?devo)\b");
    private static readonly Regex RxTotal = Rx(@"\b(total|soma|somatorio|quanto (deu|foi|ficou))\b");
    private static readonly Regex RxPendentes = Rx(@"\b(pendente\w*|em aberto|abert\w*|nao pag\w*|a pagar|vencid\w*)\b");
    /// <summary>
    /// Groups 1–3 are the start date and 4–6 the end date. In "de 01/03 a 15/03", group 1 is 01,
    /// group 2 is 03, group 4 is 15 and group 5 is 03; groups 3 and 6 stay empty.
    /// </summary>
    private static readonly Regex RxPeriodo = Rx(@"\b(?:de|do|dia)?\s*(\d{1,2})/(\d{1,2})(?:/(\d{2}|\d{4}))?\s*(?:a|ate|ao|-)\s*(?:dia\s*)?(\d{1,2})/(\d{1,2})(?:/(\d{2}|\d{4}))?");
    /// <summary>
    /// Has no year part, but it also finds "10/05" inside "10/05/2024" because a word boundary sits
    /// before the second slash.
    /// </summary>
    private static readonly Regex RxDiaDeMes = Rx(@"\b\d{1,2}/\d{1,2}\b");
    private static readonly Regex RxNomeMes = Rx(@"\b(janeiro|fevereiro|marco|abril|maio|junho|julho|agosto|setembro|outubro|novembro|dezembro)\b");

    // ofertas, recados e avisos do responsável
    private static readonly Regex RxOferta = Rx(@"\b(manda|mande|envia|envie|dispara|divulga)\w*\b.{0,40}\b(oferta|promocao)\b|^oferta\b");
    private static readonly Regex RxRecado = Rx(@"\b(manda|mande|envia|envie|dispara|avisa|avise|passa|passe)\w*\b.{0,40}\b(recado|aviso|mensagem|comunicado)\b|^recado\b|^aviso\b");
    private static readonly Regex RxParaTodos = Rx(@"\b(pra|para|a) (todos|todo mundo|todas|os clientes|as lojas)\b");
    /// <summary>
    /// The optional prefix lets the reply name an offer first: "#p12 enviar", "3 ok" and "p2 manda"
    /// all match.
    /// </summary>
    private static readonly Regex RxEnviarOferta = Rx(@"^\s*(#?p?\d+\s*)?(enviar?|envie|mandar?|mande|pode (mandar|enviar)|dispara|sim|ok|confirmo|vai)\b");
    private static readonly Regex RxCancelarOferta = Rx(@"^\s*(#?p?\d+\s*)?(cancela\w*|nao (manda|envia)\w*|desist\w*|esquece|nao)\b");
    private static readonly Regex RxGravarPromo = Rx(@"^\s*(sim|s|pode|grava\w*|confirm\w*|ok|isso|lanca\w*|cria|salva\w*)\b");
    private static readonly Regex RxDescartarPromo = Rx(@"^\s*(nao|n|cancela\w*|descart\w*|esquece|desist\w*|deixa)\b");
    /// <summary>
    /// Only the first word is checked, as in the other ^-anchored yes/no patterns here, so "ok,
    /// nao" matches the yes pattern.
    /// </summary>
    private static readonly Regex RxSimResp = Rx(@"^\s*(sim|s|pode|ok|confirm\w*|isso|mandar?|enviar?|aprova\w*|lanca\w*|autoriz\w*|claro)\b");
    private static readonly Regex RxNaoResp = Rx(@"^\s*(nao|n|cancela\w*|recus\w*|nega\w*|segura|espera|desist\w*)\b");
    private static readonly Regex RxSimTarefa = Rx(@"^\s*(sim|s|pode|ok|confirm\w*|isso|executa\w*|roda|faz|manda|vai)\b");
    private static readonly Regex RxNaoTarefa = Rx(@"^\s*(nao|n|cancela\w*|nenhuma|desist\w*|esquece|deixa)\b");
    private static readonly Regex RxComandoResp = Rx(@"\b(preco\w*|promoc\w*|nota\w*|nf|nfe|danfe|xml|boleto\w*|relatorio\w*|consulta\w*|pedidos|vendas|compras|tabela|caixas|gasto\w*|despesa\w*|planilha|ordem|tarefa\w*|pdf|imprim\w*|fornecedor\w*|cliente\w*|rota|saiu|desceram)\b");

    // gastos de veículo
    private static readonly Regex RxSemLocal = Rx(@"\b(sem local|nenhum local|nao tem local|qualquer (um|local)|tanto faz|indefinido|deixa sem)\b");
    private static readonly Regex RxCancelaGasto = Rx(@"^\s*(cancela\w*|nao lanc\w*|esquece|desist\w*|deixa (pra la|quieto)|nao precisa)\b");
    /// <summary>
    /// Anchored at the very start with no leading \s*, so a leading space prevents a match. "pode
    /// cadastrar" gives pre "pode " and verbo "cadastrar".
    /// </summary>
    private static readonly Regex RxCadastraGasto = Rx(@"^(?<pre>(pode\s+|entao\s+|e\s+)?)(?<verbo>cadastr\w*|adicion\w*|inser\w*|inclui\w*|cria\w*)\b");

    // pedido do cliente
    private static readonly Regex RxPalavraDeMudanca = Rx(@"\b(mud\w*|troc\w*|alter\w*|corrig\w*|tira\w*|retir\w*|diminu\w*|aument\w*|acrescent\w*|mais|menos|cancel\w*|em vez|ao inves|no lugar)\b");
    private static readonly Regex RxPalavrasDeData = Rx(@"\b(pedido|pedidos|para|pra|de|do|da|dia|hoje|amanha|domingo|segunda|terca|quarta|quinta|sexta|sabado|feira|entrega)\b");
    /// <summary>
    /// The whole line must be the "all stores" phrase: "pra todas as lojas" and "as 3 lojas" match,
    /// "todas menos a 2" does not.
    /// </summary>
    private static readonly Regex RxTodasLinha = Rx(@"^\W*(pra|para|nas|nos|as|os)?\s*(todas|todos|ambas|ambos|as duas|os dois|cada loja|as \d+ lojas)(\s+(as|os)?\s*lojas?)?\W*$");
    /// <summary>
    /// Unlike RxTodasLinha this matches anywhere, but only after "pra" or "para".
    /// </summary>
    private static readonly Regex RxTodasNoTexto = Rx(@"\b(pra|para) (todas|todos|as duas|os dois|ambas|ambos|cada loja)( as lojas| os dois| as duas)?\b");
    /// <summary>
    /// Each opener needs a following space, so a lone "e" does not match while "mais 2 caixas"
    /// does.
    /// </summary>
    private static readonly Regex RxSeguimento = Rx(@"^\s*(e |mais |tambem |ah |ainda |so |faltou |esqueci |alias )");
    private static readonly Regex RxSoltasLegenda = Rx(@"\b(pedido|pedidos|de|do|da|dos|das|pra|para|loja|hoje|amanha|segue|ai|o|a|e)\b");
    /// <summary>
    /// Accepts a bare "igual", which RxRepetir does not; RxRepetir needs an article or "de" after
    /// it.
    /// </summary>
    private static readonly Regex RxRepetirAudio = Rx(@"\b(repet\w*|mesmo pedido|o mesmo|a mesma|igual( ao| a)?|de sempre|o de sempre)\b");
    private static readonly Regex RxRepetir = Rx(@"\b(repet\w*|o mesmo|a mesma|mesmo pedido|igual (ao|a|o|de)|de sempre|o de sempre|mesma coisa)\b");
    private static readonly Regex RxCancelarTudo = Rx(@"\b(cancel\w*|desmarc\w*)\b.{0,20}\b(pedido|tudo|todo)\b|\bnao (vou|vamos) (querer|precisar) (mais|nada)\b|\bpode cancelar\b");
    private static readonly Regex RxCondicional = Rx(@"\b(se (nao|for|tiver|der|chegar)|caso|senao|talvez|depende)\b");
    private static readonly Regex RxAumento = Rx(@"\b(mais|aument\w*|acrescent\w*|adicion\w*|inclui\w*|coloca\w* mais|poe mais|bota mais)\b");
    private static readonly Regex RxCapricho = Rx(@"\b(capricha\w*|caprich\w*|escolh\w* bem|bem verd\w*|bonit\w*|melhores|qualidade|bem madur\w*|verdinh\w*|maduro|madura|igual (a|o) anterior|qualquer)\b");
    private static readonly Regex RxReclamacaoLegenda = Rx(@"\b(estragad\w*|podre|podres|murch\w*|machucad\w*|amassad\w*|veio (errad\w*|ruim|faltando)|reclam\w*|ruim|feio|feia|mole|passad\w*|apodrec\w*|problema|devolv\w*|troca)\b");

    // modificadores do pedido na legenda
    private static readonly Regex RxPlanilhaDeVenda = Rx(@"\bplanilhas?\s+(de|da|das|do)\s+(vendas?|pedidos?)\b");
    private static readonly Regex RxOpcAcrescentar = Rx(@"\b(acrescent\w*|soma\w*|adicion\w*|junta\w*|a mais|complement\w*|inclui\w*)\b");
    private static readonly Regex RxOpcNaoAcrescentar = Rx(@"\bnao (acrescent\w*|soma\w*|adicion\w*|junta\w*)\b");
    private static readonly Regex RxOpcSubstituir = Rx(@"\b(substitu\w*|troca\w*|no lugar|refaz\w*|corrig\w*)\b");
    private static readonly Regex RxOpcNaoSubstituir = Rx(@"\bnao (substitu\w*|troca\w*)\b");
    private static readonly Regex RxOpcSoEsses = Rx(@"\b(so (esses|essas|isso|estes|estas)|somente (esses|essas|isso)|apenas (esses|essas|isso))\b");
    private static readonly Regex RxOpcPdf = Rx(@"\bpdf\b");
    private static readonly Regex RxOpcFoto = Rx(@"\b(foto|imagem|print)\b");
    private static readonly Regex RxOpcNota = Rx(@"\b(nota|notinha|cupom)\b");
    private static readonly Regex RxOpcVenda = Rx(@"\b(venda|gera\w* (a )?venda|lanca\w* (como )?venda|fatura\w*)\b");
    private static readonly Regex RxOpcPlanilha = Rx(@"\bplanilha\b");
    private static readonly Regex RxLancarAssim = Rx(@"\b(lanca|lance|pode lancar|lancar) (assim|desse jeito|do jeito que esta|mesmo assim|como esta)\b");

    // desistência
    private static readonly Regex RxSimNoComeco = Rx(@"^(sim|s|ok|isso|certo|beleza|blz)\b");
    private static readonly Regex RxCancelarNegado = Rx(@"\bnao (cancel\w*|desist\w*|precisa cancelar)\b");
    private static readonly Regex RxVerboCancelar = Rx(@"\b(cancel\w*|desist\w*|desmarc\w*)\b");
    /// <summary>
    /// Four separate patterns; each one is a phrase for dropping the matter.
    /// </summary>
    private static readonly Regex[] RxDeixarQuieto =
    {
        Rx(@"\bdeixa (quieto|pra la|como esta|assim)\b"),
        Rx(@"\b(esquece|ignora)\b"),
        Rx(@"\bnao (precisa|quero) mais\b"),
        Rx(@"\bnao vou (querer|precisar)\b"),
    };

    #endregion

    #region Pequenas regras

    /// <summary>Quantos itens a IA leu (ajustes e pedidos de várias lojas).</summary>
    private static int ItensLidos(Entendimento e) => ItensPedidos(e) + (e.Pedidos?.Sum(p => p.Itens.Count) ?? 0);

    /// <summary>Quantas linhas do texto têm quantidade e produto ("2 cx alface").</summary>
    private static int LinhasComQuantidade(string texto) =>
        (texto ?? "").Replace("\r", "").Split('\n').Count(l => TemListaDeProdutos(InterpretadorPedido.Norm(l)));

    /// <summary>O texto tem cara de lista de pedido escrita (alguma linha "quantidade produto").</summary>
    private static bool ParecePedidoEscrito(string texto) => TemListaDeProdutos(InterpretadorPedido.Norm(texto ?? ""));

    /// <summary>
    /// An id missing from the map shows as "#" plus the id, e.g. 7 gives "#7".
    /// </summary>
    private static string NomePara(Dictionary<int, string> nomes, int id) => nomes.TryGetValue(id, out var n) ? n : "#" + id;

    /// <summary>O nome de loja que a IA pôs no pedido é o que a legenda diz?</summary>
    private static bool LojaEhDaLegenda(string cliente, string[] daLegenda)
    {
        // Only words of at least 3 characters are compared, and each must equal a caption word
        // exactly. A name with no such word (empty, or "ab") passes, so it never contradicts the
        // caption.
        var w = ChaveNome(cliente).Split(' ', StringSplitOptions.RemoveEmptyEntries).Where(x => x.Length >= 3).ToList();
        return w.Count == 0 || w.Any(daLegenda.Contains);
    }

    /// <summary>A pessoa falou o nome (alguma palavra dele) no áudio?</summary>
    private static bool NomeFoiDito(string nome, string[] fala)
    {
        // Like LojaEhDaLegenda but also drops common store words. If ChaveNome gives "mercado sao
        // jorge", "mercado" is dropped and "sao" or "jorge" must be heard; if every word is
        // dropped, the result is true.
        var w = ChaveNome(nome).Split(' ', StringSplitOptions.RemoveEmptyEntries).Where(x => x.Length >= 3 && !PalavrasComunsDeLoja.Contains(x)).ToList();
        return w.Count == 0 || w.Any(fala.Contains);
    }

    /// <summary>Tipo de gasto sugerido: de 1 a 3 palavras, sem números.</summary>
    private static bool SugestaoValida(string s)
    {
        var t = (s ?? "").Trim();
        // Length is checked after Trim, and null becomes "" and fails. "troca de oleo" passes (3
        // words, no digit), "oleo 5w30" fails on the digits, and a 4-word text fails.
        return t.Length >= 2 && t.Length <= 40 && !t.Any(char.IsDigit) && t.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length <= 3;
    }

    #endregion

    #region Comandos do responsável

    /// <summary>"ver", "pdf", "foto", "imprimir"...: o que o Google entendeu, ou o que o texto diz.</summary>
    private static string AcaoDoComando(JObject? consulta, string texto)
    {
        string a = InterpretadorPedido.Norm(Txt(consulta?["acao"]));
        // A non-empty "acao" from the JSON wins over the keyword fallback below.
        if (a.Length > 0) return a;
        string t = InterpretadorPedido.Norm(texto ?? "");
        // Tested in this order, so "imprimir o pdf" yields "imprimir"; "" means no action was
        // recognised.
        if (Regex.IsMatch(t, @"\bimprim\w*")) return "imprimir";
        if (Regex.IsMatch(t, @"\bpdf\b")) return "pdf";
        if (Regex.IsMatch(t, @"\b(foto|imagem|print)\b")) return "foto";
        return "";
    }

    private static DateTime? DataDoComando(string s)
    {
        s = (s ?? "").Trim();
        // Formats are tried in order. "dd/MM" and "d/M" have no year, so the current year is used;
        // null, blank or unparseable text gives null.
        return DateTime.TryParseExact(s, new[] { "dd/MM/yyyy", "d/M/yyyy", "dd/MM/yy", "d/M/yy", "dd/MM", "d/M", "yyyy-MM-dd" },
            CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.Date : null;
    }

    /// <summary>Os filtros de uma consulta do responsável; sem data, hoje.</summary>
    private static FiltroConsulta LerFiltro(JObject? o, ComandoResp cmd)
    {
        // "de" comes from the JSON first, else from the command's Data.
        DateTime? de = DataDoComando(Txt(o?["de"])) ?? DataDoComando(cmd?.Data ?? "");
        // "ate" falls back to "de", and then "de" falls back to "ate". A single given date
        // therefore becomes a one-day filter either way.
        DateTime? ate = DataDoComando(Txt(o?["ate"])) ?? de;
        de ??= ate;
        // Items may be objects with a "produto" field or plain values; blanks are dropped. A
        // missing or non-array "produtos" gives an empty list.
        var produtos = o?["produtos"] is JArray arr ? arr.Select(x => x is JObject jo ? Txt(jo["produto"]) : Txt(x)).Where(x => x.Length > 0).ToList() : new List<string>();
        string cliente = Txt(o?["cliente"]);
        if (cliente.Length == 0) cliente = cmd?.Cliente ?? "";
        // True for a JSON boolean true or the string "true" in any case; a missing field is false.
        bool Sim(string campo) => o?[campo] is JToken t && (t.Type == JTokenType.Boolean ? (bool)t : string.Equals(Txt(t), "true", StringComparison.OrdinalIgnoreCase));
        // With no date at all both ends are today.
        DateTime d1 = de ?? DateTime.Today, d2 = ate ?? DateTime.Today;
        // Swaps reversed ends: "de" 10/03 and "ate" 05/03 become 05/03 to 10/03.
        if (d2 < d1) (d1, d2) = (d2, d1);
        // The last argument is true when any date was given, because "de" already took "ate" when
        // only that one parsed.
        return new FiltroConsulta(Sim("compra"), d1, d2, cliente, produtos, InterpretadorPedido.Norm(Txt(o?["situacao"])), Sim("vencidas"),
            Txt(o?["obs"]), InterpretadorPedido.Norm(Txt(o?["ver"])), Txt(o?["rota"]), Sim("ultima"), Txt(o?["numero"]), de.HasValue);
    }

    /// <summary>
    /// Same day gives "em 05/03/2025"; otherwise "de 05/03/2025 a 10/03/2025".
    /// </summary>
    private static string Periodo(FiltroConsulta f) =>
        f.De.Date == f.Ate.Date ? $"em {f.De:dd/MM/yyyy}" : $"de {f.De:dd/MM/yyyy} a {f.Ate:dd/MM/yyyy}";

    /// <summary>O telefone (só dígitos) da conversa do responsável, para a fila de arquivos.</summary>
    private static string CelDoResp(Conversas cv) => cv.Numero.Length > 0 ? PedidoServico.SoDigitos(cv.Numero) : DigitosDoChat(cv.Id);

    /// <summary>A consulta de vendas, ou a mesma nas tabelas de compras.</summary>
    private static string Sql(string q, bool compra) => compra ? MySql.ParaCompras(q) : q;

    /// <summary>A rede de lojas citada ("das lojas da rede X"): (achou ou não precisava, a rede, o que sobra do nome do cliente).</summary>
    private (bool ok, BrinoNor.Conf.Redes? rede, string resto) RedeCitada(JObject? o, string cliente, string texto, string chat)
    {
        string nome = Txt(o?["rede"]);
        // No "rede" in the query is a success with the client name untouched.
        if (nome.Length == 0) return (true, null, cliente);
        // The network list is loaded lazily, the first time it is found empty.
        if (BrinoNor.Conf.Redes.ListRedes.Count == 0) BrinoNor.Conf.Redes.GetRedes();
        string n = ChaveNome(nome);
        // An exact ChaveNome match is tried first, then containment in either direction; the first
        // network in list order wins.
        var rede = BrinoNor.Conf.Redes.ListRedes.FirstOrDefault(r => ChaveNome(r.Nome) == n)
                   ?? BrinoNor.Conf.Redes.ListRedes.FirstOrDefault(r => ChaveNome(r.Nome).Contains(n) || n.Contains(ChaveNome(r.Nome)));
        if (rede == null)
        {
            // The "not found" reply is sent here, so callers only have to stop on ok == false.
            EnviarPara(chat, "Responsável", $"🤔 Não achei a rede \"{nome}\".");
            return (false, null, cliente);
        }
        // When the client name is just the network's name, or the name that was cited, it is
        // cleared so it is not also used as a client filter.
        string resto = ChaveNome(cliente) == ChaveNome(rede.Nome) || ChaveNome(cliente) == n ? "" : cliente;
        return (true, rede, resto);
    }

    #endregion

    #region Histórico dos pedidos e serviços de fora

    /// <summary>
    /// These are static, so the history pause and its lock are shared by every RodadaGestor
    /// instance.
    /// </summary>
    private static readonly object travaHistorico = new();
    /// <summary>
    /// Starts at MinValue, so no pause is in force until one is set.
    /// </summary>
    private static DateTime historicoPausadoAte = DateTime.MinValue;
    private static readonly TimeSpan HistoricoPausa = TimeSpan.FromMinutes(10);
    private static readonly TimeSpan HistoricoValeAte = TimeSpan.FromMinutes(15);
    private static readonly TimeSpan HistoricoEsperaMax = TimeSpan.FromSeconds(5);

    /// <summary>
    /// These delegates are instance fields that default to the task and document executors, so each
    /// instance can have its own.
    /// </summary>
    internal Func<int, bool, Task<Tarefas.ExecutorTarefas.ResultadoDocumento>> EmitirNfeFn = Tarefas.ExecutorTarefas.NfeDaVenda;
    internal Func<int, bool, Task<Tarefas.ExecutorTarefas.ResultadoDocumento>> EmitirBoletoFn = Tarefas.ExecutorTarefas.BoletoDaVenda;
    internal Func<List<Tarefas.Tarefa>> ListarTarefasFn = Tarefas.BancoTarefas.Listar;
    /// <summary>
    /// Passes the first open form, or null when no form is open.
    /// </summary>
    internal Func<Tarefas.Tarefa, Task<(bool ok, string msg)>> ExecutarTarefaFn =
        async t => await Tarefas.ExecutorTarefas.Executar(t, Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null!);

    #endregion
}
