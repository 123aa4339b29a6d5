namespace BrinoNor.PlanilhaOnline;

/// <summary>
/// Quais células o Inserir/Excluir linha e coluna alterou na tela.</summary>
internal static class Alteracoes
{
    /// <summary>O que a célula mostra; "" quando não tem valor.</summary>
    public static string Exibido(CelulaFolha? cel)
        => cel?.Valor is null ? "" : Valores.Exibir(cel.Valor, cel.Estilo);

    /// <summary>false = o texto mostrado (ou, fora de fórmula, a entrada) mudou; true = só o
    /// estilo mudou; null = igual.</summary>
    public static bool? Comparar(string entradaAntes, EstiloCelula estiloAntes, string textoAntes, CelulaFolha? agora)
    {
        // A change in a formula's text alone does not count as a difference, because its
        // references are expected to be rewritten. Only what the formula shows is compared.
        bool formula = entradaAntes.Length > 1 && entradaAntes[0] == '=' && (agora?.EhFormula ?? false);
        if (Exibido(agora) != textoAntes || (!formula && entradaAntes != (agora?.Entrada ?? ""))) return false;
        return estiloAntes != (agora?.Estilo ?? EstiloCelula.Padrao) ? true : null;
    }

    /// <summary>As células da folha nova que diferem do que estava na posição correspondente da
    /// folha velha, com o texto de antes ("" para as que vieram do intervalo inserido).</summary>
    public static List<(int l, int c, string texto)> Diferencas(Folha velha, Folha nova, (char eixo, int pos, int qtd) o)
    {
        // The positions checked include both the new cells and where each old cell landed. This
        // also catches cells that disappeared.
        var toque = new HashSet<long>();
        foreach (long k in nova.Celulas.Keys) toque.Add(k);
        foreach (long k in velha.Celulas.Keys)        // onde cada célula da velha foi parar
        {
            var (l, c) = Folha.DeChave(k);
            int ln = Folha.NovaPosicao(o.eixo, o.eixo == 'L' ? l : c, o.pos, o.qtd);
            if (ln >= 0) toque.Add(o.eixo == 'L' ? Folha.Chave(ln, c) : Folha.Chave(l, ln));
        }
        // posição na folha velha de uma posição da nova; -1 = linha/coluna inserida
        static int Antiga(int t, (char eixo, int pos, int qtd) p) => p.qtd > 0
            ? (t < p.pos ? t : t < p.pos + p.qtd ? -1 : t - p.qtd)
            : (t < p.pos ? t : t - p.qtd);
        var difs = new List<(int, int, string)>();
        foreach (long k in toque)
        {
            var (l, c) = Folha.DeChave(k);
            int t = o.eixo == 'L' ? l : c;
            int ta = Antiga(t, o);
            var agora = nova.Celula(l, c);
            // A cell in an inserted band is reported only when it shows something, and its text
            // before is "".
            if (ta < 0) { if (Exibido(agora).Length > 0) difs.Add((l, c, "")); continue; }
            var antes = o.eixo == 'L' ? velha.Celula(ta, c) : velha.Celula(l, ta);
            string texto = Exibido(antes);
            if (Comparar(antes?.Entrada ?? "", antes?.Estilo ?? EstiloCelula.Padrao, texto, agora) != null) difs.Add((l, c, texto));
        }
        return difs;
    }
}
