using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BrinoNor.PlanilhaOnline;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrinoNor.Sincronizacao
{
  /// <summary>
  /// Publica as abas das planilhas no site e grava nelas as células editadas lá.
  /// O programa é a fonte da verdade: a planilha é recalculada aqui a cada carga, e o
  /// site recebe a entrada, o que o computador exibe, o estilo e o valor de cada célula.
  /// </summary>
  internal static class PlanilhaSite
  {
    internal const int MaxPastas = 30;
    internal const int MaxAbas = 12;
    internal const int MaxBytesAba = 150_000;
    internal const int MaxCelulasEdicao = 600;
    internal const int MaxTextoCelula = 4_000;
    private static readonly System.Globalization.CultureInfo Inv =
      System.Globalization.CultureInfo.InvariantCulture;
    // A lista das pastas; a produção lê PlanilhaApp.Pastas.
    internal static Func<List<PastaPlanilha>> Pastas = PlanilhaApp.Pastas;

    /// <summary>
    /// Um registro por aba das pastas que têm abas (até MaxPastas pastas e MaxAbas abas em
    /// cada uma). A aba cuja versão, estrutura, assinatura da pasta, nome e ordem não
    /// mudaram volta pronta da memória, sem a pasta ser reaberta nem a planilha recalculada.
    /// </summary>
    public static List<Registro> Registros()
    {
      var itens = new List<Registro>();
      try
      {
        foreach (var pasta in Pastas().Where(p => p.Abas > 0).Take(MaxPastas))
        {
          var estado = BancoFolha.Estado(pasta.Id);
          if (estado == null || estado.Excluida) continue;
          var vers = BancoFolha.VersoesDasAbas(pasta.Id);
          // One text built from every tab version of the folder, sorted by id, e.g. "3:7,5:2"; a
          // change to any tab of the folder invalidates the cache of all its tabs.
          var assinatura = string.Join(",", vers.OrderBy(x => x.Key).Select(x => $"{x.Key}:{x.Value}"));
          foreach (var aba in estado.Abas.Take(MaxAbas))
          {
            try
            {
              var item = DaAba(pasta, aba, vers.GetValueOrDefault(aba.Id, -1), assinatura);
              if (item != null) itens.Add(item);
            }
            catch (Exception ex) { Global.Log($"Não consegui ler a aba \"{aba.Nome}\" de \"{pasta.Nome}\" para o site: {ex.Message}", "AppSync"); }
          }
        }
      }
      catch (Exception ex) { Global.Log("Não consegui listar as planilhas para o site: " + ex.Message, "AppSync"); }

      // As abas que não vieram mais saem da memória.
      var vivas = new HashSet<int>(itens.Select(x => x.CodLocal ?? 0));
      // Cache entries for tabs that were not listed this time are dropped, so a deleted tab does
      // not stay in memory. If listing the folders fails, every entry is dropped.
      lock (trava) foreach (var k in memoria.Keys.Where(k => !vivas.Contains(k)).ToList()) memoria.Remove(k);
      return itens;
    }

    private sealed record Guardada(long Versao, int Estrutura, string Assinatura,
      string Pasta, string Nome, int Ordem, Registro Registro);

    // A trava só protege a memória: a leitura e o recálculo da aba ficam fora dela.
    private static readonly Dictionary<int, Guardada> memoria = new();
    private static readonly object trava = new();

    private static Registro DaAba(PastaPlanilha pasta, ResumoAba aba, long versao, string assinatura)
    {
      if (versao < 0) return null;   // a aba não tem versão gravada
      var estrutura = BancoFolha.VersaoDaAba(aba.Id).Item2;
      if (estrutura < 0) return null;

      // The cached record is reused only when all six fields match; a rename or reorder of the tab
      // or folder, or a change in any tab's version (assinatura), forces a rebuild.
      lock (trava)   // a aba não mudou: devolve o registro guardado
        if (memoria.TryGetValue(aba.Id, out var claro)
            && claro.Versao == versao && claro.Estrutura == estrutura
            && claro.Assinatura == assinatura && claro.Pasta == pasta.Nome
            && claro.Nome == aba.Nome && claro.Ordem == aba.Ordem)
          return claro.Registro;

      var banco = new BancoFolha(aba.Id, pasta.Id);
      var folha = banco.Carregar();
      folha.Recalcular();
      // The version read together with the sheet goes into Dados, which can differ from the versao
      // used as the cache key if the tab was written in between.
      var versaoLida = banco.VersaoLida;
      var item = new Registro
      {
        Tipo = "planilha",
        Guid = CatalogoApp.GuidFixo("planilha", aba.Id),
        CodLocal = aba.Id,
        Dados = Montar(pasta, aba, folha, versaoLida, estrutura),
      };
      // Two threads may rebuild the same tab at once; the last one to finish wins, which is
      // harmless since both hold the same inputs.
      lock (trava) memoria[aba.Id] = new Guardada(versao, estrutura, assinatura, pasta.Nome,
        aba.Nome, aba.Ordem, item);
      return item;
    }

    /// <summary>
    /// O Registro.Dados de uma aba: a lista das células com conteúdo, os estilos usados
    /// (cada um uma vez só), as larguras e as alturas. 0-based. Passando de MaxBytesAba,
    /// corta em linha inteira e marca Truncada, com o total de linhas em LinhasTotal.
    /// </summary>
    internal static JObject Montar(PastaPlanilha pasta, ResumoAba aba, Folha f, long versao, int estrutura)
    {
      var chaves = f.Celulas
        .Where(x => !x.Value.Vazia)
        .Select(x => x.Key)
        .ToList();
      // Cells are visited in key order so that each row's cells come together and the byte cut can
      // fall between rows.
      chaves.Sort();   // a ordem da chave (long ordenado) já ficou por linha e coluna

      var estilosIdx = new Dictionary<string, int>();
      var estilos = new List<JToken>();
      var cel = new JArray();
      var bytes = 0;
      int ultimaL = -1, cortaEm = -1;   // o corte sempre em linha inteira
      for (var k = 0; k < chaves.Count; k++)
      {
        var celula = f.Celulas[chaves[k]];
        var (l, c) = Folha.DeChave(chaves[k]);
        var linha = new JArray { l, c, celula.Entrada };
        var exibido = Alteracoes.Exibido(celula);
        int? estilo = null;
        // The style's text is its dedup key: equal styles share one index into Estilos, numbered
        // in the order they first appear.
        var j = celula.Estilo == EstiloCelula.Padrao ? "" : celula.Estilo.ParaTexto();
        if (j.Length > 0)
        {
          if (!estilosIdx.TryGetValue(j, out var i))
          {
            i = estilos.Count;
            estilosIdx[j] = i;
            estilos.Add(JToken.Parse(j));
          }
          estilo = i;
        }
        // An empty displayed text against an empty entry never counts as a difference, so such a
        // cell sends no displayed value.
        var difere = exibido != celula.Entrada && (exibido.Length != 0 || celula.Entrada.Length != 0);
        // Trailing fields are positional: [l, c, entrada, exibido, estilo, valor]. A null is
        // written in an earlier slot whenever a later slot is needed, so the site can read each
        // field by its index.
        if (difere || estilo != null || celula.EhFormula)
          linha.Add(difere ? exibido : null);   // o que o computador mostra, quando difere da entrada
        if (estilo != null || celula.EhFormula)
          linha.Add(estilo != null ? (JToken)estilo.Value : null);
        if (celula.EhFormula)
          linha.Add(Valor(celula.Valor));

        // Size of the compact JSON of the cell plus one for the separating comma; e.g. [2,3,"x"]
        // is 9 characters, counted as 10.
        var tam = linha.ToString(Formatting.None).Length + 1;
        // Cutting happens only when a new row begins (l != ultimaL), so a row is never split: if
        // its cells pass MaxBytesAba they are still all kept. The first cell never cuts, since
        // ultimaL starts at -1. Linhas becomes the first row left out.
        if (bytes + tam > MaxBytesAba && l != ultimaL) { cortaEm = ultimaL + 1; break; }
        bytes += tam; ultimaL = l;
        cel.Add(linha);
      }

      var (linhasUsadas, colunasUsadas) = f.Usado();
      var linhas = linhasUsadas;
      var colunas = colunasUsadas;
      if (cortaEm >= 0) linhas = cortaEm;

      var larg = new JObject();
      foreach (var (c, v) in f.Larguras.OrderBy(x => x.Key)) larg[c.ToString(Inv)] = v;
      var alt = new JObject();
      foreach (var (l, v) in f.Alturas.OrderBy(x => x.Key))
        if (l < linhas) alt[l.ToString(Inv)] = v;

      var dados = new JObject
      {
        ["Pasta"] = pasta.Id,
        ["PastaNome"] = pasta.Nome,
        ["Alterada"] = pasta.Alterada?.ToString("yyyy-MM-dd HH:mm", Inv) ?? "",
        ["Aba"] = aba.Id,
        ["Nome"] = aba.Nome,
        ["Ordem"] = aba.Ordem,
        ["Versao"] = versao,
        ["Estrutura"] = estrutura,
        ["Linhas"] = linhas,
        ["Colunas"] = colunas,
        ["CongL"] = f.CongelarLinhas,
        ["CongC"] = f.CongelarColunas,
        ["Larg"] = larg,
        ["Alt"] = alt,
        ["Estilos"] = new JArray(estilos),
        ["Cel"] = cel,
      };
      // LinhasTotal is taken from Usado() again, because linhas now holds the cut point.
      if (cortaEm >= 0) { dados["Truncada"] = true; dados["LinhasTotal"] = f.Usado().Item1; }
      return dados;
    }

    private static JToken Valor(object v) => v switch
    {
      null => JValue.CreateNull(),
      double d => double.IsFinite(d) ? new JValue(d) : JValue.CreateNull(),
      bool b => new JValue(b),
      string s => new JValue(s),
      DateTime t => new JObject { ["d"] = t.ToOADate() },
      ErroFolha e => new JObject { ["e"] = e.Codigo },
      _ => new JValue(Convert.ToString(v, Inv) ?? ""),
    };

    /// <summary>
    /// Grava na planilha as células editadas no site:
    /// { "Aba", "Pasta", "Estrutura", "Quem", "Celulas": [[linha, coluna, antes, depois]] }.
    /// Se a estrutura da aba mudou depois que o site a carregou, nada é gravado; a célula
    /// cuja entrada não é mais a que o site viu fica de fora e é listada na resposta.
    /// Devolve "" quando tudo foi gravado, senão a mensagem para o comprador.
    /// </summary>
    public static string Editar(JObject dados)
    {
      var idAba = dados.Value<int?>("Aba") ?? 0;
      var pasta = dados.Value<int?>("Pasta") ?? 0;
      var estrutura = dados.Value<int?>("Estrutura") ?? -1;
      // The author name is cut to 40 characters after control characters are removed.
      var quem = Limpar(dados.Value<string>("Quem") ?? "", 40);
      if (idAba <= 0 || pasta <= 0) return "Edição sem a planilha ou a aba.";
      var celulas = dados["Celulas"] as JArray;
      if (celulas == null || celulas.Count == 0) return "Edição sem células.";
      if (celulas.Count > MaxCelulasEdicao)
        return $"Edição com células demais ({celulas.Count}; o máximo é {MaxCelulasEdicao}).";

      var pendentes = new List<(int L, int C, string Antes, string Depois)>();   // o antes, posto pelo site
      foreach (var itemTok in celulas)
      {
        if (!(itemTok is JArray it) || it.Count < 4 || it[0].Type != JTokenType.Integer || it[1].Type != JTokenType.Integer)
          return "Edição com uma célula fora do formato.";
        int l = it[0].Value<int>(), c = it[1].Value<int>();
        // Bounds of the grid accepted from the site: rows 0..99999, columns 0..701.
        if (l < 0 || c < 0 || l >= 100000 || c >= 702)
          return "Edição com uma célula fora da planilha.";
        // A null or missing value is treated as an empty cell.
        string antes = it[2].Type != JTokenType.Null ? it[2].Value<string>() ?? "" : "";
        string novo = it[3].Type != JTokenType.Null ? it[3].Value<string>() ?? "" : "";
        if (novo.Length > MaxTextoCelula)
          return $"Texto grande demais na célula {Folha.Endereco(l, c)} (máximo {MaxTextoCelula} letras).";
        pendentes.Add((l, c, antes, Sanear(novo)));
      }

      // Up to three attempts, repeated only on EstruturaMudouException; any other error ends at
      // once with its message.
      for (var tentativa = 0; tentativa < 3; tentativa++)
      {
        try
        {
          var estado0 = BancoFolha.Estado(pasta);
          if (estado0 == null || estado0.Excluida || !estado0.Abas.Any(x => x.Id == idAba))
            return "A aba não existe mais no BrinoNor (a planilha ou a aba foi excluída). Nada foi gravado.";
          var banco = new BancoFolha(idAba, pasta) { Autor = quem.Length > 0 ? "Site (" + quem + ")" : "Site" };
          var folha = banco.Carregar();
          var atual = BancoFolha.VersaoDaAba(idAba).Item2;   // a estrutura lida tem a versão que o site guardou?
          // A missing Estrutura (-1) skips this check, so only the per-cell "antes" comparison
          // guards that edit.
          if (estrutura >= 0 && atual != estrutura)
            return "Linhas ou colunas foram inseridas ou excluídas no BrinoNor depois que o site carregou esta aba. Nada foi gravado: atualize e edite de novo.";
          var mudancas = new List<MudancaCelula>();
          var conflitos = new List<string>();
          var fixadas = new HashSet<long>();
          foreach (var (l, c, antes, novo) in pendentes)
          {
            var celula = folha.Celula(l, c);
            var deposita = celula?.Entrada ?? "";
            // When the same cell comes twice, the earlier change is removed and only the later
            // entry is applied. Its antes is still compared with the entry as loaded, not with the
            // first edit's value.
            if (!fixadas.Add(Folha.Chave(l, c)))
              mudancas.RemoveAll(m => m.L == l && m.C == c);   // o último valor da célula é que vale
            // The cell is refused when its entry is no longer what the site saw; the rest of the
            // edit still gets written.
            if (deposita != antes)
            {
              conflitos.Add(Folha.Endereco(l, c));
              continue;
            }
            // Changes that would leave the entry as it is are not stored, so an edit with nothing
            // new writes nothing.
            if (deposita == novo) continue;
            var antigo = celula?.Estilo ?? EstiloCelula.Padrao;
            // The style is passed as both old and new, so an edit changes only the entry and keeps
            // the style.
            mudancas.Add(new MudancaCelula(l, c, deposita, antigo, novo, antigo));
          }
          if (mudancas.Count > 0)
          {
            banco.Guardar(mudancas);
            banco.Gravar();
          }

          if (conflitos.Count == 0) return "";
          // At most eight addresses are listed, e.g. 11 conflicts give the first eight plus " e
          // mais 3".
          var pontos = string.Join(", ", conflitos.Take(8)) + (conflitos.Count > 8 ? $" e mais {conflitos.Count - 8}" : "");
          return mudancas.Count > 0
            ? $"{mudancas.Count} célula(s) gravada(s); {conflitos.Count} não ({pontos}): mudaram no BrinoNor depois que o site carregou."
            : $"Nada foi gravado: {pontos} mudou no BrinoNor depois que o site carregou. Atualize e edite de novo.";
        }
        catch (EstruturaMudouException) { continue; }   // a estrutura mudou durante a gravação: tenta de novo
        catch (Exception ex)
        {
          return "Erro ao gravar na planilha: " + ex.Message;
        }
      }
      // Reached only after three structure changes in a row during the write.
      return "Alguém está inserindo ou excluindo linhas na planilha agora. Nada foi gravado: tente de novo.";
    }

    /// <summary>
    /// Tira os caracteres de controle, menos a tabulação e a quebra de linha.
    /// </summary>
    private static string Sanear(string t)
      => new(t.Where(ch => ch == '\t' || ch == '\n' || !char.IsControl(ch)).ToArray());

    private static string Limpar(string t, int max)
    {
      var s = new string(t.Where(ch => !char.IsControl(ch)).ToArray());
      return s.Length <= max ? s : s[..max];
    }
  }
}
