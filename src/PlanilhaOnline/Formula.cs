/*
 * Defines the pieces of a parsed spreadsheet formula. Tok is one token read from the formula text.
 * The No subclasses are the nodes of its syntax tree: literals, cell references and ranges, unary,
 * percent and binary operators, function calls and error values. Formula holds the root node.
 */
using System;
using System.Collections.Generic;

namespace BrinoNor.PlanilhaOnline;

/// <summary>Um pedaço da fórmula lida.</summary>
internal readonly record struct Tok(TipoTok Tipo, string Txt, int Inicio, int Fim, double Num = 0, int L = 0, int C = 0, bool AbsL = false, bool AbsC = false);

/// <summary>A árvore da fórmula lida.</summary>
internal abstract class No;

internal sealed class NoNum : No { public readonly double V; public NoNum(double v) => V = v; }

internal sealed class NoTexto : No { public readonly string V; public NoTexto(string v) => V = v; }

internal sealed class NoBool : No { public readonly bool V; public NoBool(bool v) => V = v; }

/// <summary>
/// A reference to a single cell by row L and column C. Aba is not readonly, so it can be filled in
/// after construction.
/// </summary>
internal sealed class NoRef(int l, int c) : No { public readonly int L = l, C = c; public string Aba; }

internal sealed class NoIntervalo : No
{
    public readonly int L1, C1, L2, C2;
    public string Aba, Aba2;
    /// <summary>
    /// Corners are normalized so that L1 &lt;= L2 and C1 &lt;= C2 whatever order they arrive in.
    /// For example, (5, 3, 2, 7) becomes L1=2, C1=3, L2=5, C2=7.
    /// </summary>
    public NoIntervalo(int l1, int c1, int l2, int c2) { L1 = Math.Min(l1, l2); C1 = Math.Min(c1, c2); L2 = Math.Max(l1, l2); C2 = Math.Max(c1, c2); }
}

internal sealed class NoUnario(char op, No x) : No { public readonly char Op = op; public readonly No X = x; }

internal sealed class NoPercent(No x) : No { public readonly No X = x; }

/// <summary>
/// Op is a string, unlike NoUnario's char, so an operator may be longer than one character.
/// </summary>
internal sealed class NoBinario(string op, No a, No b) : No { public readonly string Op = op; public readonly No A = a, B = b; }

internal sealed class NoFuncao(string nome, List<No> args) : No { public readonly string Nome = nome; public readonly List<No> Args = args; }

/// <summary>
/// A leaf that carries an error value in place of a computed subtree.
/// </summary>
internal sealed class NoErro(ErroFolha e) : No { public readonly ErroFolha E = e; }

internal sealed class Formula(No raiz)
{
    public readonly No Raiz = raiz;
}
