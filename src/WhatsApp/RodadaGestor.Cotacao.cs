using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BrinoNor.Impressao;
using BrinoNor.FenbeRo;
using BrinoNor.PlanilhaOnline;
using MySqlConnector;
using Newtonsoft.Json;
using PlanilhaCotacao = BrinoNor.PlanilhaOnline.CotacaoPlanilha;

namespace BrinoNor.WhatsApp;

internal sealed partial class RodadaGestor
{
    /// <summary>Avisa na <b>Tela 2</b> que a cotação mudou (ligou/desligou, fornecedores, pedido de tabelas).</summary>
    public event Action? CotacaoMudou;

    /// <summary>
    /// The start time is stamped only on the off-to-on change, so switching it on again while it is
    /// on keeps the first stamp.
    /// </summary>
    public void DefinirCotacao(bool ligada)
    {
        // Ligada agora: guarda o momento em que a cotação foi ligada —
        if (ligada && !Config.CotacaoLigada) Config.CotacaoLigadaEm = Agora();
        Config.CotacaoLigada = ligada;
        SalvarConfig();
        Registrar(ligada ? "📊 Cotação de fornecedores LIGADA: as tabelas de preços que os fornecedores mandarem vão para a planilha da cotação." : "📊 Cotação de fornecedores desligada.");
        CotacaoMudou?.Invoke();
    }

    /// <summary>Escolha dos fornecedores que recebem os pedidos de tabela (aba "Cotação → Fornecedores" da Tela 2).</summary>
    public void DefinirFornecedoresDaCotacao(IEnumerable<int> codigos)
    {
        // Duplicates are removed and codes sorted so the stored list stays stable.
        Config.CotacaoFornecedores = codigos.Distinct().Order().ToList();
        SalvarConfig();
        CotacaoMudou?.Invoke();
    }

    /// <summary>Fornecedores com celular cadastrado (fornecedores.cel/cel2) — para a tela de Cotação montar o
    /// pedido de tabela e para o pedido de tabela escolher os destinatários (WhatsApp).</summary>
    public static List<(int codigo, string nome, string celular)> FornecedoresComCelular()
    {
        var lista = new List<(int, string, string)>();
        using var con = BancoFolha.Abrir();
        using var qry = new MySqlCommand("SELECT codigo, nome, cel, cel2 FROM fornecedores ORDER BY nome", con);
        using var rd = qry.ExecuteReader();
        while (rd.Read())
        {
            string cel = rd.IsDBNull(2) ? "" : rd.GetString(2), cel2 = rd.IsDBNull(3) ? "" : rd.GetString(3);
            // cel is preferred; cel2 is used only when cel does not yield a number. The raw string
            // is kept; suppliers with neither are left out.
            string num = Numero55(cel).Length > 0 ? cel : (Numero55(cel2).Length > 0 ? cel2 : "");   // 1º celular válido do cadastro
            if (num.Length > 0)
                lista.Add((rd.GetInt32(0), (rd.IsDBNull(1) ? "" : rd.GetString(1)).Trim(), num));
        }
        return lista;
    }

    private static string PrimeiroNome(string nome)
    {
        // Text in parentheses is dropped before taking the first word. For example "SILVA (Zé)
        // LTDA" gives "Silva".
        var n = Regex.Replace(nome ?? "", @"\(.*?\)", " ").Trim();       // tira apelido entre parênteses
        n = n.Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? "";
        // Lowercased first, because ToTitleCase leaves all-uppercase words unchanged.
        return n.Length == 0 ? "" : CultureInfo.GetCultureInfo("pt-BR").TextInfo.ToTitleCase(n.ToLowerInvariant());
    }

    /// <summary>Manda a mensagem de pedido de tabela para cada fornecedor ESCOLHIDO na Gestão e que tenha celular
    /// (placeholders {nome} = primeiro nome; {saudacao} = Bom dia/tarde/noite pelo horário); guarda o texto e liga a cotação.</summary>
    public (int enviados, int comCelular) PedirTabelas(string mensagem)
    {
        var escolhidos = new HashSet<int>();                       // só os fornecedores marcados recebem o pedido
        foreach (int c in Config.CotacaoFornecedores) escolhidos.Add(c);
        var fornecedores = FornecedoresComCelular().Where(f => escolhidos.Contains(f.codigo)).ToList();
        int enviados = 0;
        foreach (var (codigo, nome, celular) in fornecedores)
        {
            string num = Numero55(celular);
            // An existing private chat for the number is reused. Otherwise the id is built from
            // the number with the WhatsApp user suffix.
            var cv = host.Cache.Conversas.Values.FirstOrDefault(v => !v.EhGrupo && TelefoneBr.Igual(v.Numero, num));
            string comSaudacao = mensagem.Replace("{saudacao}", Saudacao()).Replace("{nome}", PrimeiroNome(nome));
            // This cleans up what an empty name leaves behind: " ," becomes "," and ", !" becomes
            // "!".
            string msg = System.Text.RegularExpressions.Regex.Replace(comSaudacao, @"\s+,", ",").Replace(", !", "!").Trim();   // sem nome, a sobra fica esquisita ("Bom dia , sei que...")
            if (EnviarPara(cv?.Id ?? (num + "@s.whatsapp.net"), nome, msg) != null) enviados++;
        }
        // The template is stored before filling in the placeholders, so it can be reused for the
        // next request.
        Config.MsgPedirTabela = mensagem;                  // guarda o texto com os placeholders
        // Sending requests switches the quote on, but the start time is reset only if it was off.
        if (!Config.CotacaoLigada) { Config.CotacaoLigada = true; Config.CotacaoLigadaEm = Agora(); }   // ← cotação ligada
        SalvarConfig();
        Registrar($"📊 Cotação: pedi a tabela de preços a {enviados} de {fornecedores.Count} fornecedor(es).");
        CotacaoMudou?.Invoke();
        return (enviados, fornecedores.Count);
    }

    /// <summary>A aba da <b>planilha da cotação</b> (MySQL) do dia <paramref name="dia"/>. Se ainda não existir,
    /// recalcula o dia <b>inteiro</b>, o que cria a aba da data. Devolve (linhas, orçamentos).</summary>
    public static (int linhas, int orcs) PlanilhaDaCotacao(DateTime dia)
    {
        PlanilhaCotacao.GarantirTabela();
        var aba = PlanilhaCotacao.AbaDoDia(dia, false);
        // An existing tab is returned without recalculating. Only a missing day triggers the full
        // recalculation, which writes the tab.
        if (aba.HasValue) return aba.Value;
        var (linhas, orcs, _) = PlanilhaCotacao.Atualizar(dia);             // ainda não existe: calcula e grava o dia
        return (linhas, orcs);
    }

    /// <summary>Texto no jeito de tabela de preço: ao menos dois preços, ou duas linhas de item com preço.</summary>
    internal static bool PareceTabela(string texto)
    {
        var t = texto ?? "";
        // At least three letters in a row are required, so a list made only of numbers is
        // rejected.
        if (!System.Text.RegularExpressions.Regex.IsMatch(t, @"[A-Za-zÀ-ú]{3}")) return false;   // sem palavra alguma, não é tabela
        // A price counts as "R$" with up to 5 digits, or a bare number with exactly two decimals,
        // such as 12,50.
        int precos = System.Text.RegularExpressions.Regex.Matches(t, @"(R\$\s*\d{1,5}([.,]\d{1,2})?)|(\b\d{1,5}[.,]\d{2}\b)").Count;
        // An item line is text with no digits, an optional separator, then a single price and an
        // optional unit, for example "Tomate - 8,50 cx".
        int linhasItem = t.Split('\n').Count(l => System.Text.RegularExpressions.Regex.IsMatch(l.Trim(), @"^[^\d\n]*[A-Za-zÀ-ú]{3}[^\d\n]*[-:=…\.]*\s*(R\$\s*)?\d{1,5}([.,]\d{1,2})?\s*(reais|real|cx|kg|un|dz|mc|sc)?\s*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
        return precos >= 2 || linhasItem >= 2;
    }

    /// <summary>Imagem ou documento legível é candidato a tabela de preço.</summary>
    private static bool EhArquivoDeTabela(Mensagens m)
    {
        if (m.Tipo == TipoMensagem.Imagem) return true;
        // For a document, the original file name is checked when there is one; otherwise the
        // stored path is used.
        return m.Tipo == TipoMensagem.Documento && Transcricao.EhDocumentoLegivel(m.NomeArquivo.Length > 0 ? m.NomeArquivo : m.CaminhoArquivo);
    }

    /// <summary>Produtos cadastrados (descrição + sinônimos) p/ reconhecer o que o fornecedor mandou —
    /// cache curto p/ não reler o banco a cada mensagem.</summary>
    private List<(int codigo, string pesquisa, List<string> sinonimos)> ProdutosDaCotacao()
    {
        // The product list is reused for 10 minutes. Changes made to products in that time are not
        // seen until it expires.
        if (produtosCotacao != null && DateTime.Now - produtosCotacaoEm < TimeSpan.FromMinutes(10)) return produtosCotacao;
        var lista = new List<(int codigo, string pesquisa, List<string> sinonimos)>();
        using (var con = BancoFolha.Abrir())
        using (var qry = new MySqlCommand("SELECT codigo, descricao, sinonimos FROM produtos ORDER BY codigo", con))
        using (var rd = qry.ExecuteReader())
            while (rd.Read())
            {
                var sinonimos = new List<string>();
                // Synonyms that are not valid JSON are ignored, leaving an empty list, so one bad
                // row does not stop the load.
                if (!rd.IsDBNull(2)) try { sinonimos = JsonConvert.DeserializeObject<List<string>>(rd.GetString(2)) ?? new List<string>(); } catch { }
                string pesquisa = rd.IsDBNull(1) ? "" : rd.GetString(1).Trim();
                // Products with a blank description are left out because there is nothing to match
                // against.
                if (pesquisa.Length > 0) lista.Add((rd.GetInt32(0), pesquisa, sinonimos));
            }
        produtosCotacao = lista;
        produtosCotacaoEm = DateTime.Now;
        return lista;
    }
}
