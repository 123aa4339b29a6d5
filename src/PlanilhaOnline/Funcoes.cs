/*
 * Implements the spreadsheet functions that formula evaluation reaches by name. Chamar switches on
 * the function name, evaluates argument nodes through MotorFormulas.Avaliar, and returns a double,
 * bool, string, DateTime or an ErroFolha value. Range arguments are flattened by Celulas, which
 * resolves one sheet or a span of sheets through AbasDe and yields only non-null cell values. Many
 * cases return the first ErroFolha they meet instead of a result. COUNTIF and SUMIF build a
 * predicate with Criterio and test each position of a single-sheet range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BrinoNor.PlanilhaOnline;

internal static class Funcoes
{
    // Avalia os argumentos, achatando intervalos em valores de célula.
    private static IEnumerable<(object?, bool)> ValoresDosArgs(List<No> args, Folha f)
    {
        // Each range argument yields its non-empty cells flagged true, and any other argument is
        // evaluated as one formula and flagged false. Callers use the flag to treat text in a cell
        // differently from text given directly. Being an iterator, evaluation only happens as the
        // caller enumerates, so stopping at an error skips later arguments.
        foreach (var a in args)
        {
            if (a is NoIntervalo r)
            {
                foreach (var v in Celulas(r, f)) yield return (v, true);
            }
            else yield return (MotorFormulas.Avaliar(new Formula(a), f), false);
        }
    }

    // As abas de referência. Pelo nome de uma aba, ou por um intervalo entre
    // abas ("Mês Atual1:Mês Atual5").
    internal static List<Folha>? AbasDe(string? aba, string? ate, Folha f)
    {
        // No sheet name means the reference is to the formula's own sheet.
        if (aba is null) return [f];
        // A sheet outside a workbook can only name itself, never a span. Any other name gives
        // null, which callers turn into #REF!.
        if (f.Pasta is null) return ate is null && MotorFormulas.MesmaAba(aba, f.Nome) ? [f] : null;
        if (ate is null) { var o = f.Pasta.Aba(aba); return o is null ? null : [o]; }
        return f.Pasta.Faixa(aba, ate);
    }

    // O intervalo tem de ficar aí: uma faixa de abas serve para somar, não para procurar.
    private static Folha? AbaUnica(NoIntervalo r, Folha f) =>
        r.Aba2 is null ? AbasDe(r.Aba, null, f) is { Count: 1 } a ? a[0] : null : null;

    /// <summary>
    /// An unresolved sheet yields a single #REF! value instead of cells, so functions that stop on
    /// errors return it.
    /// </summary>
    internal static IEnumerable<object?> Celulas(NoIntervalo r, Folha f)
    {
        var abas = AbasDe(r.Aba, r.Aba2, f);
        if (abas is null) { yield return ErroFolha.Ref; yield break; }
        // With a span of sheets, cells come sheet by sheet in the order Faixa returns them.
        foreach (var aba in abas)
        foreach (var v in CelulasDe(r, aba)) yield return v;
    }

    // Percorre o menor dos dois: a folha inteira num intervalo à toa, ou o
    // intervalo vazio de uma planilha grande.
    private static IEnumerable<object?> CelulasDe(NoIntervalo r, Folha f)
    {
        // Example: A1:Z1000 is 26000 positions. On a sheet storing 50 cells, 26000 > 200, so the
        // stored keys are scanned instead. The long casts keep whole-column ranges from
        // overflowing int.
        if ((long)(r.L2 - r.L1 + 1) * (r.C2 - r.C1 + 1) > (long)f.Celulas.Count * 4)
        {
            var cels = new List<(int L, int C)>();
            foreach (var chave in f.Celulas.Keys)
            {
                var (l, c) = Folha.DeChave(chave);
                if (l >= r.L1 && l <= r.L2 && c >= r.C1 && c <= r.C2) cels.Add((l, c));
            }
            // Sorting the (line, column) tuples gives row-major order, the same order the nested
            // loops below produce.
            cels.Sort();
            foreach (var (l, c) in cels)
            {
                var v = f.ValorEm(l, c);
                if (v is not null) yield return v;
            }
        }
        else
            for (int l = r.L1; l <= r.L2; l++)
                for (int c = r.C1; c <= r.C2; c++)
                {
                    var v = f.ValorEm(l, c);
                    if (v is not null) yield return v;
                }
    }

    // Números dos argumentos, devolvendo o erro de um deles (SUM(1/0) dá #DIV/0!).
    private static object? Numeros(List<No> args, Folha f, List<double> saida)
    {
        // Returns either the first error or the filled saida list. Callers test for ErroFolha and
        // otherwise read saida.
        foreach (var (v, doIntervalo) in ValoresDosArgs(args, f))
        {
            if (v is ErroFolha erro) return erro;
            // Inside a range only numbers and dates count, and text or booleans are skipped. A
            // direct argument must convert through ParaNumero or the whole call is #VALOR!.
            if (doIntervalo)
            {
                if (v is double d) saida.Add(d);
                else if (v is DateTime dt) saida.Add(dt.ToOADate()); // datas contam como serial
            }
            else
            {
                var n = Valores.ParaNumero(v);
                if (n is null) return ErroFolha.Valor; // SUM("abc") dá #VALOR!
                saida.Add(n.Value);
            }
        }
        return saida;
    }

    // Argumento opcional i; null se o argumento não existe (aí vale o padrão).
    private static object? Um(List<No> args, int i, Folha f)
        => i < args.Count ? MotorFormulas.Avaliar(new Formula(args[i]), f) : null;

    // Um argumento para número; null se ausente (o chamador trata), erro se não for número.
    private static double? Num(List<No> args, int i, Folha f, out ErroFolha? erro)
    {
        // An error value is passed out unchanged rather than converted. Otherwise the result is
        // ParaNumero's, and a null from it sets #VALOR!.
        var v = Um(args, i, f);
        erro = v as ErroFolha;
        if (erro is not null) return null;
        var n = Valores.ParaNumero(v);
        if (n is null) erro = ErroFolha.Valor;
        return n;
    }

    // Verdadeiro/falso aceitam "VERDADEIRO", "TRUE" e qualquer número diferente de zero.
    private static bool? Logico(object? v) => v switch
    {
        bool b => b,
        double d => d != 0,
        null => false, // célula vazia dentro do IF
        string s when s.Equals("VERDADEIRO", StringComparison.OrdinalIgnoreCase)
                   || s.Equals("TRUE", StringComparison.OrdinalIgnoreCase) => true,
        string s when s.Equals("FALSO", StringComparison.OrdinalIgnoreCase)
                   || s.Equals("FALSE", StringComparison.OrdinalIgnoreCase) => false,
        _ => null,
    };

    /// <summary>
    /// The switch is case-sensitive, so the name must arrive exactly as written in the case labels.
    /// </summary>
    public static object? Chamar(string nome, List<No> a, Folha f)
    {
        switch (nome)
        {
            // ── Matemática ───────────────────────────────────────────
            case "SUM":
            case "MIN":
            case "MAX":
            case "AVERAGE":
            case "COUNT":
                var nums = new List<double>();
                // COUNT reads ValoresDosArgs directly. Range cells count only as numbers or dates,
                // and direct arguments count when convertible, excluding null, "" and errors.
                // Example: COUNT(A1:A2, "7", "x") with A1=2 and A2="a" gives 2.
                if (nome == "COUNT") // COUNT ignora erros e o que não é número
                    return (double)ValoresDosArgs(a, f).Count(x => x.Item1 is double or DateTime
                        || (!x.Item2 && x.Item1 is not (null or "" or ErroFolha) && Valores.ParaNumero(x.Item1) is not null));
                // For the other four functions, the first error stops the call.
                if (Numeros(a, f, nums) is ErroFolha erro) return erro;
                // With no numbers, SUM, MIN and MAX give 0, while AVERAGE gives #DIV/0!.
                return nome switch
                {
                    "SUM" => nums.Sum(),
                    "AVERAGE" => nums.Count == 0 ? ErroFolha.Div0 : nums.Average(),
                    "MIN" => nums.Count == 0 ? 0 : nums.Min(),
                    "MAX" => nums.Count == 0 ? 0 : nums.Max(),
                    _ => (double)nums.Count, // COUNT: só os números
                };

            case "COUNTA": // toda célula que tem algo: número, texto, fórmula
                // An empty string counts when it comes from a cell, but a literal "" argument does
                // not.
                return (double)ValoresDosArgs(a, f).Count(x =>
                    x.Item1 is not null && (x.Item1 is not string s || s.Length > 0 || x.Item2));

            // ── Lógica ───────────────────────────────────────────────
            case "IF":
                // The condition is read through Logico, so text other than the true/false words
                // gives #VALOR!.
                if (a.Count < 2) return ErroFolha.Valor;
                var decisao = Um(a, 0, f);
                if (decisao is ErroFolha) return decisao;
                var cond = Logico(decisao);
                if (cond is null) return ErroFolha.Valor;
                if (!cond.Value)
                {
                    // Only the chosen branch is evaluated, so an error in the other branch never
                    // surfaces.
                    if (a.Count <= 2) return false; // IF sem "senão" e falso dá FALSO
                    var fora = Um(a, 2, f);
                    return fora ?? 0.0; // "senão" célula vazia é zero
                }
                return Um(a, 1, f) ?? 0.0; // "se verdadeiro" vazio é zero

            case "IFERROR":
                // With one argument and an error, Um(a, 1, f) yields null.
                var v = Um(a, 0, f);
                return v is ErroFolha ? Um(a, 1, f) : v;

            case "AND":
            case "OR":
                bool ou = false, todos = true, achei = false;
                foreach (var (arg, doIntervalo) in ValoresDosArgs(a, f))
                {
                    if (arg is ErroFolha) return arg;
                    if (doIntervalo && arg is string) continue; // texto dentro de intervalo é ignorado
                    var b = Logico(arg);
                    if (b is null) return ErroFolha.Valor;
                    achei = true;
                    ou |= b.Value;
                    todos &= b.Value;
                }
                if (!achei) return ErroFolha.Valor; // AND() e OR() sem nada viram #VALOR!
                return nome == "AND" ? todos : ou;

            case "NOT":
                var n1 = Um(a, 0, f);
                if (n1 is ErroFolha) return n1;
                return Logico(n1) is { } bl ? !bl : ErroFolha.Valor;

            // ── Arredondamento e contas ──────────────────────────────
            case "ROUND":
            case "ROUNDUP":
            case "ROUNDDOWN":
                // Example: ROUND(2.345, 2) uses fator 100, 234.5 rounds away from zero to 235,
                // giving 2.35. ROUND(1234, -2) uses fator 0.01, 12.34 becomes 12, giving 1200.
                var numero = Num(a, 0, f, out var erroN);
                if (erroN is not null) return erroN;
                // Digits are truncated, so 1.9 acts as 1. A digits argument that is present but
                // yields no number gives #VALOR!.
                var dec = a.Count > 1 ? Num(a, 1, f, out var erroD) : 0.0;
                if (a.Count > 1 && dec is null) return ErroFolha.Valor;
                double fator = Math.Pow(10, Math.Truncate(dec!.Value));
                double desloc = numero!.Value * fator;
                // ROUNDUP moves away from zero (-2.1 becomes -3), while ROUNDDOWN truncates toward
                // zero.
                desloc = nome switch
                {
                    "ROUND" => Math.Round(desloc, MidpointRounding.AwayFromZero), // Excel arredonda metade para longe de zero
                    "ROUNDUP" => desloc < 0 ? Math.Floor(desloc) : Math.Ceiling(desloc),
                    _ => Math.Truncate(desloc),
                };
                return desloc / fator;

            case "ABS":
                var ab = Num(a, 0, f, out var eAb); return eAb ?? (object)Math.Abs(ab!.Value);
            case "INT":
                // Flooring means INT(-2.5) is -3, not -2.
                var it = Num(a, 0, f, out var eIt); return eIt ?? (object)Math.Floor(it!.Value);
            case "SQRT":
                var rz = Num(a, 0, f, out var eRz);
                if (eRz is not null) return eRz;
                return rz!.Value < 0 ? ErroFolha.Num : Math.Sqrt(rz.Value);
            case "POWER":
                var baseP = Num(a, 0, f, out var eBP);
                if (eBP is not null) return eBP;
                var expP = Num(a, 1, f, out var eEP);
                if (eEP is not null) return eEP;
                var pot = Math.Pow(baseP!.Value, expP!.Value);
                // Overflow to infinity or a NaN, as in POWER(-8, 0.5), gives #NUM!.
                return double.IsFinite(pot) ? pot : ErroFolha.Num;
            case "MOD":
                var dividendo = Num(a, 0, f, out var eMd);
                if (eMd is not null) return eMd;
                var divisor = Num(a, 1, f, out var eDv);
                if (eDv is not null) return eDv;
                if (divisor!.Value == 0) return ErroFolha.Div0;
                // The result takes the divisor's sign: MOD(-7, 3) = -7 - 3*floor(-2.33) = -7 + 9 =
                // 2.
                return dividendo!.Value - divisor.Value * Math.Floor(dividendo.Value / divisor.Value);

            // ── Data e hora ──────────────────────────────────────────
            case "TODAY": return DateTime.Today;
            // Both read the local clock at each evaluation.
            case "NOW": return DateTime.Now;

            // ── Texto ────────────────────────────────────────────────
            case "CONCAT":
            case "CONCATENATE":
                var txt = new StringBuilder();
                // Empty cells in a range add nothing, since Celulas never yields them.
                foreach (var (arg, _) in ValoresDosArgs(a, f))
                {
                    if (arg is ErroFolha erroT) return erroT;
                    txt.Append(Valores.ParaTexto(arg));
                }
                return txt.ToString();

            case "LEN":
            case "UPPER":
            case "LOWER":
            case "TRIM":
                // Case mapping uses the Valores.Br culture. TRIM collapses only runs of the space
                // character: "  a   b " becomes "a b".
                var tx = Um(a, 0, f);
                if (tx is ErroFolha) return tx;
                string s1 = Valores.ParaTexto(tx);
                return nome switch
                {
                    "UPPER" => s1.ToUpper(Valores.Br),
                    "LOWER" => s1.ToLower(Valores.Br),
                    "TRIM" => Regex.Replace(s1.Trim(), " {2,}", " "),
                    _ => (double)s1.Length,
                };

            case "RIGHT":
            case "LEFT":
                var ts = Um(a, 0, f);
                if (ts is ErroFolha) return ts;
                string txs = Valores.ParaTexto(ts);
                // The count defaults to 1. Any failure of the count, including an error value,
                // becomes #VALOR!.
                var qtde = a.Count > 1 ? Num(a, 1, f, out var eQt) : 1.0;
                if (qtde is null || qtde < 0) return ErroFolha.Valor;
                // The count is clipped to the length and truncated, so LEFT("abcdef", 2.9) is "ab"
                // and LEFT("abc", 5) is "abc".
                int c = (int)Math.Min(qtde.Value, txs.Length);
                return nome == "LEFT" ? txs[..c] : txs[^c..];

            // ── Pesquisa ─────────────────────────────────────────────
            case "COUNTIF":
            case "SUMIF":
                // The first argument must be a range node written in the formula, not a value
                // computed from one.
                if (a.Count < 2 || a[0] is not NoIntervalo criterios) return ErroFolha.Valor;
                var critVal = Um(a, 1, f);
                if (critVal is ErroFolha) return critVal;
                var casa = Criterio(critVal);
                // Sem intervalo de soma, soma o próprio intervalo dos critérios; com ele, a célula na mesma posição.
                NoIntervalo intervaloSomar = a.Count > 2 && a[2] is NoIntervalo sm ? sm : criterios;
                var abaCrit = AbaUnica(criterios, f);
                var abaSoma = AbaUnica(intervaloSomar, f);
                // A span of sheets or an unknown sheet in either range gives #REF!.
                if (abaCrit is null || abaSoma is null) return ErroFolha.Ref;

                double somaV = 0, contaV = 0;
                // Positions are visited directly rather than through Celulas, so empty cells reach
                // the predicate and a "" criterion can match them.
                for (int l = criterios.L1; l <= criterios.L2; l++)
                    for (int cc = criterios.C1; cc <= criterios.C2; cc++)
                    {
                        if (!casa(abaCrit.ValorEm(l, cc))) continue;
                        contaV++;
                        if (nome == "SUMIF")
                        {
                            // Only the sum range's top-left corner sets the position. With
                            // criteria B2:B5 and sum range D10:D13, a match at B4 reads D12.
                            var v2 = abaSoma.ValorEm(
                                intervaloSomar.L1 + (l - criterios.L1),
                                intervaloSomar.C1 + (cc - criterios.C1));
                            if (v2 is double d) somaV += d; // células sem número contam zero
                        }
                    }
                return nome == "SUMIF" ? somaV : contaV;

            case "VLOOKUP":
                if (a.Count < 3 || a[1] is not NoIntervalo tabela) return ErroFolha.Valor;
                var abaV = AbaUnica(tabela, f);
                if (abaV is null) return ErroFolha.Ref;
                var alvo = Um(a, 0, f);
                if (alvo is ErroFolha) return alvo;
                var colOp = Num(a, 2, f, out var eCol);
                if (eCol is not null) return eCol;
                // The column index is truncated by the cast and must fall within the table's
                // width, or the result is #REF!.
                int col = (int)colOp!.Value;
                if (col < 1 || col > tabela.C2 - tabela.C1 + 1) return ErroFolha.Ref;
                // Approximate match is the default. Only a fourth argument that Logico reads as
                // false turns it off, so an unreadable one keeps approximate.
                bool porAprox = a.Count < 4 || Logico(Um(a, 3, f)) != false;

                int achouLinha = -1;
                // Scans the first column top-down and skips empty cells. Example: looking for 25
                // in 10, 20, 30 approximately keeps 10, then 20, and stops at 30, returning the
                // row of 20.
                for (int l = tabela.L1; l <= tabela.L2; l++)
                {
                    var v2 = abaV.ValorEm(l, tabela.C1);
                    if (v2 is null) continue;
                    int cmp = MotorFormulas.Comparar(v2, alvo!);
                    if (cmp == 0) { achouLinha = l; break; }
                    if (porAprox && cmp < 0) achouLinha = l; // guarda o maior que sobra menor que o procurado
                    else if (porAprox && cmp > 0) break;     // passou: tabela tem de estar ordenada
                }
                if (achouLinha < 0) return ErroFolha.ND;
                var res = abaV.ValorEm(achouLinha, tabela.C1 + col - 1);
                // An empty result cell gives 0.
                return res ?? 0.0;

            default:
                return ErroFolha.Nome;
        }
    }

    // O predicado do COUNTIF/SUMIF: "=5", ">=5", "<>Pago" ou só o texto "Pago";
    // e no texto vale o curinga (*, ?).
    private static Func<object?, bool> Criterio(object? crit)
    {
        // A numeric criterion matches only number cells equal to it, not the text "5".
        if (crit is double num) return v => v is double d && d == num;
        string s = Valores.ParaTexto(crit);
        string op = "=";
        // Two-character operators are tried first, so ">=5" is not read as ">" followed by "=5".
        foreach (var candidata in new[] { "<>", "<=", ">=", "=", "<", ">" })
            if (s.StartsWith(candidata)) { op = candidata; s = s[candidata.Length..]; break; }
        object alvo = Valores.Numero(s, out double alvoNum) ? alvoNum : s; // "10" casa 10 e "10,50" também
        // Wildcards apply only to = and <>. For example, "Pa*" becomes ^Pa.*$, matched ignoring
        // case, and "<>Pa*" accepts every cell that fails that match.
        if (alvo is string txt && (txt.Contains('*') || txt.Contains('?')) && op is "=" or "<>")
        {
            var rx = new Regex("^" + Regex.Escape(txt).Replace("\\*", ".*").Replace("\\?", ".") + "$",
                RegexOptions.IgnoreCase);
            return v => rx.IsMatch(Valores.ParaTexto(v)) == (op == "=");
        }
        return v =>
        {
            // With an empty target, a null cell matches "=" and fails "<>".
            if (v is null && alvo is string t && t.Length == 0) return op == "="; // <>"": nem vazia
            // A numeric target never matches text or booleans except under "<>", so ">5" skips
            // text cells.
            if (alvo is double && v is not (double or DateTime)) return op == "<>"; // número ≠ texto
            int c = MotorFormulas.Comparar(v, alvo);
            return op switch { "=" => c == 0, "<>" => c != 0, "<" => c < 0, ">" => c > 0, "<=" => c <= 0, _ => c >= 0 };
        };
    }
}
