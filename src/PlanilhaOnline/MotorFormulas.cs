using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BrinoNor.PlanilhaOnline;

/// <summary><para>
/// O MOTOR DAS FÓRMULAS: recebe o texto da fórmula e devolve um valor, sem mexer em tela, arquivo ou banco.
/// </para><para>
/// Lê em três passos: TOKENS (número, texto, célula A1, nome de função, operador), depois a ÁRVORE SINTÁTICA
/// e aí AVALIA a árvore, puxando o valor de cada célula citada.
/// </para><para>
/// PRECEDÊNCIA: "%" amarra mais que "^", que amarra mais que "*" e "/", que amarram mais que "+" e "-";
/// "&" e os operadores de comparação amarram menos que todos.
/// </para><para>
/// Também traduz PT <-> EN (o cliente escreve em português com vírgula decimal, o Excel grava em inglês com
/// ponto), e os erros (#DIV/0!, #REF!, #VALOR!..) nascem dentro da conta e caminham pela fórmula.
/// </para></summary>
internal static class MotorFormulas {
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    // NOMES DE FUNÇÃO (forma canônica interna) e os erros, português <-> nome usado pelo Excel em inglês.
    static readonly (string Pt, string En) [] Nomes =
    [
        ("SOMA", "SUM"), ("MÉDIA", "AVERAGE"), ("MÍNIMO", "MIN"), ("MÁXIMO", "MAX"), ("CONT.NÚM", "COUNT"),
        ("CONT.VALORES", "COUNTA"), ("SE", "IF"), ("E", "AND"), ("OU", "OR"), ("NÃO", "NOT"),
        ("ARRED", "ROUND"), ("ARREDONDAR.PARA.CIMA", "ROUNDUP"), ("ARREDONDAR.PARA.BAIXO", "ROUNDDOWN"),
        ("ABS", "ABS"), ("INT", "INT"), ("RAIZ", "SQRT"), ("POTÊNCIA", "POWER"), ("MOD", "MOD"),
        ("HOJE", "TODAY"), ("AGORA", "NOW"), ("CONCATENAR", "CONCATENATE"),
        ("SOMASE", "SUMIF"), ("CONT.SE", "COUNTIF"),
        ("MAIÚSCULA", "UPPER"), ("MINÚSCULA", "LOWER"), ("ESQUERDA", "LEFT"), ("DIREITA", "RIGHT"),
        ("NÚM.CARACT", "LEN"), ("SEERRO", "IFERROR"), ("PROCV", "VLOOKUP"), ("ARRUMAR", "TRIM"),
        // constantes VERDADEIRO/FALSO
        ("VERDADEIRO", "TRUE"), ("FALSO", "FALSE")
    ];
    static readonly Dictionary<string, string> PtParaEn = Nomes.ToDictionary(x => SemAcento(x.Pt), x => x.En);
    static readonly Dictionary<string, string> EnParaPt = Nomes.GroupBy(x => x.En).ToDictionary(g => g.Key, g => g.First().Pt);
    static readonly Regex RxRef = new(@"^(\$?)([A-Za-z]{1,3})(\$?)(\d{1,7})$", RegexOptions.Compiled);
    static readonly (string Pt, string En) [] Erros =
    [
        ("#DIV/0!", "#DIV/0!"), ("#REF!", "#REF!"), ("#VALOR!", "#VALUE!"), ("#NOME?", "#NAME?"),
        ("#N/D", "#N/A"), ("#NÚM!", "#NUM!"), ("#NULO!", "#NULL!")
    ];
    static readonly Regex RxNomeSimples = new(@"^[\p{L}_][\p{L}\p{N}_.]*$", RegexOptions.Compiled);
    static readonly Regex RxComoCelulaR1C1 = new(@"^[RrCc]\d*$|^[Rr]\d*[Cc]\d*$", RegexOptions.Compiled);

    /// <summary>
    /// Forma canônica do nome de função: maiúsculo, sem acento, sem o prefixo "_xlfn." das funções novas, e
    /// o nome que tiver tradução vira o inglês correspondente.
    /// </summary>
    static string Canonico(string nome) {
        string n = SemAcento(nome.ToUpperInvariant());
        if (n.StartsWith("_XLFN.")) n = n[6..];
        return PtParaEn.TryGetValue(n, out string en) ? en : n;
    }

    public static string SemAcento(string t) => new string(t.Normalize(NormalizationForm.FormD).Where(ch => CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark).ToArray());

    // ================= 1) TOKENS =================

    public static List<Tok> Tokens(string f, bool ingles = false) {
        List<Tok> r = [];
        int i = 0;
        while (i < f.Length) {
            char c = f[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            int comeco = i;
            // "," decimal só em português, e só se não vier logo depois de um valor completo.
            bool virgulaDecimal = (c == '.' || c == ',' && !ingles) && i + 1 < f.Length && char.IsDigit(f[i + 1]) && !UltimoEhValor(r);
            if (char.IsDigit(c) || virgulaDecimal) {
                bool temV = false;
                while (i < f.Length) {
                    char d = f[i];
                    if (char.IsDigit(d)) { i++; continue; }
                    // A "." always counts as a decimal point, but "," only in Portuguese, only
                    // once per number and only when a digit follows; "1,5" reads as 1.5 in
                    // Portuguese, while in English the "," closes the number and becomes a
                    // separator.
                    if ((d == '.' || d == ',' && !ingles) && !temV && i + 1 < f.Length && char.IsDigit(f[i + 1])) { temV = true; i++; continue; }
                    // notação científica (1E5, 1.5E-5, 1E+16): o expoente faz parte do número.
                    if ((d is 'E' or 'e') && i + 1 < f.Length) {
                        char a = f[i + 1];
                        bool expoe = char.IsDigit(a)
                            || (a is '+' or '-' && i + 2 < f.Length && char.IsDigit(f[i + 2]));
                        if (expoe) { i += 2; while (i < f.Length && char.IsDigit(f[i])) i++; continue; }
                    }
                    break;
                }
                string n = f[comeco..i];
                // The text is already limited to digits, one decimal mark and an exponent, so the
                // parse result is ignored; a value that overflows double comes back as infinity.
                _ = double.TryParse(n.Replace(',', '.'), NumberStyles.Float, Inv, out double v);
                r.Add(new Tok(TipoTok.Num, n, comeco, i, v));
            } else if (c == '"') {
                StringBuilder sb = new();
                i++;
                // A doubled quote inside the text stands for one quote; an unclosed text runs to
                // the end of the formula and still makes a Texto token.
                while (i < f.Length) { if (f[i] == '"') { if (i + 1 < f.Length && f[i + 1] == '"') { sb.Append('"'); i += 2; continue; } i++; break; } sb.Append(f[i++]); }
                r.Add(new Tok(TipoTok.Texto, sb.ToString(), comeco, i));
            } else if (c == '\'') {
                // nome de aba com espaço ou acento: '...'!
                StringBuilder sb = new();
                i++;
                bool fechou = false;
                while (i < f.Length) { if (f[i] == '\'') { if (i + 1 < f.Length && f[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; fechou = true; break; } sb.Append(f[i++]); }
                // A quoted name only becomes a sheet when it is closed, not empty and followed
                // right away by "!"; otherwise the token is Invalido and Ler turns the whole
                // formula into a syntax error.
                if (fechou && sb.Length > 0 && i < f.Length && f[i] == '!') r.Add(new Tok(TipoTok.Aba, sb.ToString(), comeco, ++i));
                else r.Add(new Tok(TipoTok.Invalido, "'", comeco, i));
            } else if (char.IsLetter(c) || c == '$' || c == '_') {
                while (i < f.Length && (char.IsLetterOrDigit(f[i]) || f[i] is '$' or '.' or '_')) i++;
                string w = f[comeco..i];
                // nome de aba SEM aspa; começar por "$" nunca é aba.
                if (i < f.Length && f[i] == '!' && w[0] != '$') r.Add(new Tok(TipoTok.Aba, w, comeco, ++i));
                else {
                    // "Aba1:Aba2!A1": só é nome composto de aba se fechar num "!".
                    int sep = i + 1;
                    bool composta = false;
                    // The check on the previous token stops "Aba!A1:B2" from reading "A1:B2" as a
                    // second composite sheet name; a "$" start never begins a sheet name.
                    if (i < f.Length && f[i] == ':' && w[0] != '$' && (r.Count == 0 || r[^1].Tipo != TipoTok.Aba)) {
                        while (sep < f.Length && (char.IsLetterOrDigit(f[sep]) || f[sep] is '.' or '_')) sep++;
                        // "sep > i + 1" demands at least one character after ":", so "A1:!" is not
                        // a composite sheet.
                        composta = sep > i + 1 && sep < f.Length && f[sep] == '!';
                    }
                    if (composta) {
                        r.Add(new Tok(TipoTok.Aba, w + ":" + f[(i + 1)..sep], comeco, sep + 1));
                        i = sep + 1;
                    } else {
                        // chamada de função = nome seguido de "(" (espaço entre os dois não conta).
                        int k = i; while (k < f.Length && char.IsWhiteSpace(f[k])) k++;
                        bool temAbre = k < f.Length && f[k] == '(';
                        Match m = RxRef.Match(w);
                        // "A1", com ou sem cifrão ("$A$1"), vira REFERÊNCIA quando não vem "(" depois.
                        if (m.Success && !temAbre) {
                            // Column letters count in base 26 with no zero digit: "A" = 1, "Z" =
                            // 26, "AA" = 27, "XFD" = 16384; row and column are then stored
                            // 0-based.
                            int c1 = 0; string b = m.Groups[2].Value.ToUpperInvariant();
                            foreach (char ch in b) c1 = c1 * 26 + (ch - 'A' + 1);
                            int l1 = int.Parse(m.Groups[4].Value, Inv) - 1;
                            // Group 3 is the "$" before the row and group 1 the one before the
                            // column, so "$A1" fixes only the column.
                            r.Add(new Tok(TipoTok.Ref, w, comeco, i, 0, l1, c1 - 1, m.Groups[3].Value == "$", m.Groups[1].Value == "$"));
                        } else r.Add(new Tok(TipoTok.Nome, w, comeco, i));
                    }
                }
            } else if (c == '#') {
                // erro escrito, em português ou inglês, em qualquer capitalização.
                if (ErroEscrito(f, i) is { } erro) { i += erro.len; r.Add(new Tok(TipoTok.Erro, erro.txt, comeco, i)); continue; }
                r.Add(new Tok(TipoTok.Invalido, c.ToString(), comeco, ++i));
            }
            else switch (c) {
                case '(': r.Add(new Tok(TipoTok.Abre, "(", comeco, ++i)); break;
                case ')': r.Add(new Tok(TipoTok.Fecha, ")", comeco, ++i)); break;
                case ';': r.Add(new Tok(TipoTok.Sep, ";", comeco, ++i)); break;
                case ',': r.Add(new Tok(TipoTok.Sep, ",", comeco, ++i)); break;
                case ':': r.Add(new Tok(TipoTok.DoisPontos, ":", comeco, ++i)); break;
                case '<' when i + 1 < f.Length && (f[i + 1] == '=' || f[i + 1] == '>'):
                    r.Add(new Tok(TipoTok.Op, f.Substring(i, 2), comeco, i + 2)); i += 2; break;
                case '>' when i + 1 < f.Length && f[i + 1] == '=':
                    r.Add(new Tok(TipoTok.Op, f.Substring(i, 2), comeco, i + 2)); i += 2; break;
                case '<':
                case '>':
                case '%':
                case '&':
                case '*':
                case '+':
                case '-':
                case '/':
                case '=':
                case '^':
                    r.Add(new Tok(TipoTok.Op, c.ToString(), comeco, ++i)); break;
                default:
                    r.Add(new Tok(TipoTok.Invalido, c.ToString(), comeco, ++i)); break;
            }
        }
        return r;
    }

    /// <summary>
    /// Se o ponto "i" da fórmula começa a escrita de algum erro do Excel (de qualquer idioma e qualquer capitalização),
    /// devolve essa escrita e quantos caracteres consome; senão, null.
    /// </summary>
    static (string txt, int len)? ErroEscrito(string f, int i) {
        foreach ((string pt, string en) in Erros) {
            if (string.Compare(f, i, pt, 0, pt.Length, StringComparison.OrdinalIgnoreCase) == 0) return (pt, pt.Length);
            // Either spelling is stored in the Portuguese form, but the length counted is that of
            // the text written, since "#VALUE!" and "#VALOR!" differ in size.
            if (string.Compare(f, i, en, 0, en.Length, StringComparison.OrdinalIgnoreCase) == 0) return (pt, en.Length);
        }
        // Reached only when the loop above did not match; it maps "#NUM!" to "#NÚM!" in case the
        // Portuguese entry does not match after casing.
        if (string.Compare(f, i, "#NUM!", 0, 5, StringComparison.OrdinalIgnoreCase) == 0) return ("#NÚM!", 5);
        return null;
    }

    /// <summary>
    /// Diz se o último token fecha um termo completo (número, texto, célula, erro, ")"): nesse caso o que vem
    /// depois não pode começar um número decimal.
    /// </summary>
    static bool UltimoEhValor(List<Tok> r) {
        if (r.Count == 0) return false;
        TipoTok k = r[^1].Tipo;
        return k is TipoTok.Num or TipoTok.Texto or TipoTok.Ref or TipoTok.Fecha or TipoTok.Erro;
    }

    // ================= 2) ÁRVORE SINTÁTICA =================

    /// <summary>
    /// Lê a fórmula (SEM o "=" inicial) e devolve "Formula" como objeto. Erro de leitura vira uma fórmula
    /// que resulta em erro de sintaxe.
    /// </summary>
    public static Formula Ler(string formula) {
        try {
            List<Tok> t = Tokens(formula);
            if (t.Count == 0 || t.Any(x => x.Tipo == TipoTok.Invalido)) return new Formula(new NoErro(ErroFolha.Sintaxe));
            Leitor lei = new(t);
            No raiz = lei.Expr(0);
            return new Formula(lei.Fim ? raiz : new NoErro(ErroFolha.Sintaxe));
        } catch (FormatException) {
            return new Formula(new NoErro(ErroFolha.Sintaxe));
        }
    }

    sealed class Leitor(List<Tok> t) {
        int p;
        Tok? Ver(int k = 0) => p + k < t.Count ? t[p + k] : null;
        Tok Proximo() => t[p++];
        public bool Fim => p >= t.Count;

        /// <summary>
        /// Forca 6 is reserved for unary sign (see Prefixo) and "%" is handled apart as a postfix,
        /// so any other token returns -1 and ends the expression loop.
        /// </summary>
        static int Forca(Tok tk) => tk.Tipo == TipoTok.Op ? tk.Txt switch {
            "<>" or "<" or "<=" or "=" or ">=" or ">" => 1,
            "&" => 2,
            "+" or "-" => 3,
            "*" or "/" => 4,
            "^" => 5,
            _ => -1
        } : -1;

        public No Expr(int min) {
            No n = Prefixo();
            while (Ver() is { } op) {
                // "%" binds to whatever term came just before, with no strength check, so "2^50%"
                // reads as 2^(50%).
                if (op.Tipo == TipoTok.Op && op.Txt == "%") { p++; n = new NoPercent(n); continue; } // "17%" vira 0,17
                int fo = Forca(op);
                // "fo <= min" makes operators of equal strength group to the left: "8-3-2" reads
                // as (8-3)-2 = 3, and "2^3^2" as (2^3)^2 = 64.
                if (fo <= min) break;
                p++;
                n = new NoBinario(op.Txt, n, Expr(fo));
            }
            return n;
        }

        No Prefixo() {
            if (Fim) throw new FormatException("fórmula incompleta");
            Tok tk = Proximo();
            switch (tk.Tipo) {
                case TipoTok.Num: return new NoNum(tk.Num);
                case TipoTok.Texto: return new NoTexto(tk.Txt);
                case TipoTok.Erro: return new NoErro(tk.Txt switch { "#DIV/0!" => ErroFolha.Div0, "#REF!" => ErroFolha.Ref, "#VALOR!" => ErroFolha.Valor, "#NOME?" => ErroFolha.Nome, "#N/D" => ErroFolha.ND, "#NÚM!" => ErroFolha.Num, _ => new ErroFolha(tk.Txt) });
                case TipoTok.Aba: {
                    // "Aba1!B2" (aba simples) ou "Aba1:Aba2!B2" (nome composto).
                    string[] pedidos = tk.Txt.Split(':');
                    // A sheet name must be followed straight by a cell; a composite name with more
                    // than one ":" or an empty half is rejected.
                    if (pedidos.Length > 2 || pedidos.Any(x => x.Trim().Length == 0) || p >= t.Count || t[p] is not { Tipo: TipoTok.Ref } primeira)
                        throw new FormatException("depois do nome da aba e do ! vai uma célula");
                    p++;
                    string n1 = pedidos[0].Trim(), n2 = pedidos.Length > 1 ? pedidos[1].Trim() : "";
                    // passo 1 covers "Aba!A1:B2"; passo 2 covers "Aba!A1:Aba!B2", accepted only
                    // when both sides name the same sheet.
                    int passo = Ver() is { Tipo: TipoTok.DoisPontos } && Ver(1) is { Tipo: TipoTok.Ref }
                        ? 1
                        : Ver() is { Tipo: TipoTok.DoisPontos } && Ver(1) is { Tipo: TipoTok.Aba } outra && MesmaAba(outra.Txt, n1) && Ver(2) is { Tipo: TipoTok.Ref }
                            ? 2
                            : 0;
                    // A composite sheet is only stored in Aba2, which Escalar turns into #VALOR!
                    // when the range is used as a single value.
                    if (passo > 0) { Tok ultima = Ver(passo).Value; p += passo + 1; return new NoIntervalo(primeira.L, primeira.C, ultima.L, ultima.C) { Aba = n1, Aba2 = n2.Length > 0 ? n2 : null }; }
                    return n2.Length > 0 ? new NoIntervalo(primeira.L, primeira.C, primeira.L, primeira.C) { Aba = n1, Aba2 = n2 } : new NoRef(primeira.L, primeira.C) { Aba = n1 };
                }
                case TipoTok.Ref: {
                    if (Ver() is { Tipo: TipoTok.DoisPontos } && Ver(1) is { Tipo: TipoTok.Ref } fim) { p += 2; return new NoIntervalo(tk.L, tk.C, fim.L, fim.C); }
                    return new NoRef(tk.L, tk.C);
                }
                case TipoTok.Nome: {
                    if (Ver() is { Tipo: TipoTok.Abre }) {
                        p++;
                        List<No> args = [];
                        if (Ver() is { Tipo: TipoTok.Fecha }) { p++; return new NoFuncao(Canonico(tk.Txt), args); }
                        while (true) {
                            // argumento ausente entre separadores vira texto vazio na posição.
                            if (Ver() is { Tipo: TipoTok.Sep or TipoTok.Fecha }) args.Add(new NoTexto(""));
                            else args.Add(Expr(0));
                            if (Fim) throw new FormatException("falta fechar o parêntese");
                            Tok sep = Proximo();
                            if (sep.Tipo == TipoTok.Fecha) break;
                            if (sep.Tipo != TipoTok.Sep) throw new FormatException("esperava ; ou )");
                        }
                        return new NoFuncao(Canonico(tk.Txt), args);
                    }
                    // A bare name that is neither TRUE nor FALSE in either language is evaluated
                    // as #NOME?, not rejected when read.
                    return Canonico(tk.Txt) switch { "TRUE" => new NoBool(true), "FALSE" => new NoBool(false), _ => new NoErro(ErroFolha.Nome) };
                }
                case TipoTok.Abre: {
                    No n = Expr(0);
                    if (Fim || Proximo().Tipo != TipoTok.Fecha) throw new FormatException("falta fechar o parêntese");
                    return n;
                }
                case TipoTok.Op when tk.Txt is "-" or "+":
                    // Strength 6 makes the sign bind tighter than "^", so "-2^2" gives 4.
                    return new NoUnario(tk.Txt[0], Expr(6));
            }
            throw new FormatException("não entendi \"" + tk.Txt + "\"");
        }
    }

    sealed record NoIntervaloValor(NoIntervalo R);

    // ================= 3) AVALIAÇÃO =================

    /// <summary>Conta uma fórmula já lida e devolve double, string, bool ou ErroFolha; um intervalo solto
    /// vira o valor da sua primeira célula.</summary>
    public static object Avaliar(Formula f, Folha folha) { object v = Av(f.Raiz, folha); return v is NoIntervaloValor ? Escalar(v, folha) : v; }

    static object Av(No n, Folha f) => n switch {
        NoNum v => v.V,
        NoTexto s => s.V,
        NoBool b => b.V,
        NoErro e => e.E,
        NoRef rf => rf.Aba is null ? f.ValorEm(rf.L, rf.C) : Funcoes.AbasDe(rf.Aba, null, f)?.FirstOrDefault() is { } outra ? outra.ValorEm(rf.L, rf.C) : (object)ErroFolha.Ref,
        NoIntervalo r => new NoIntervaloValor(r),
        NoUnario u => Av(u.X, f) switch {
            ErroFolha e2 => e2,
            var m => Valores.ParaNumero(Escalar(m, f)) is double d ? (u.Op == '-' ? -d : d) : (object)ErroFolha.Valor
        },
        NoPercent p => Escalar(Av(p.X, f), f) switch {
            ErroFolha e3 => e3,
            var v3 => Valores.ParaNumero(v3) is double d3 ? d3 / 100 : (object)ErroFolha.Valor
        },
        NoBinario b => Binario(b.Op, Escalar(Av(b.A, f), f), Escalar(Av(b.B, f), f)),
        NoFuncao fu => Funcoes.Chamar(fu.Nome, fu.Args, f),
        _ => ErroFolha.Valor
    };

    static object Escalar(object v, Folha f) => v is not NoIntervaloValor r ? v : r.R.Aba2 is not null ? ErroFolha.Valor : Funcoes.AbasDe(r.R.Aba, null, f)?.FirstOrDefault() is { } folhaDaAba ? folhaDaAba.ValorEm(r.R.L1, r.R.C1) : ErroFolha.Ref;

    public static bool MesmaAba(string a, string b) => string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

    static object Binario(string op, object a, object b) {
        // The left error wins: "#N/D+#DIV/0!" gives #N/D.
        if (a is ErroFolha) return a;
        if (b is ErroFolha) return b;
        if (op == "&") return Valores.ParaTexto(a) + Valores.ParaTexto(b);
        if (op is "=" or "<>" or "<" or ">" or "<=" or ">=") {
            int c = Comparar(a, b);
            // Comparisons never fail on mixed types; Comparar always returns an order.
            return op switch { "=" => c == 0, "<>" => c != 0, "<" => c < 0, ">" => c > 0, "<=" => c <= 0, _ => c >= 0 };
        }
        double? x = Valores.ParaNumero(a), y = Valores.ParaNumero(b);
        if (x is null || y is null) return ErroFolha.Valor;
        double r;
        switch (op) {
            case "+": r = x.Value + y.Value; break;
            case "-": r = x.Value - y.Value; break;
            case "*": r = x.Value * y.Value; break;
            case "/":
                // Division by zero is caught before the division, because with doubles it would
                // give infinity or NaN instead of an error.
                if (y.Value == 0) return ErroFolha.Div0;
                r = x.Value / y.Value; break;
            case "^": r = Math.Pow(x.Value, y.Value); break;
            default: return ErroFolha.Valor;
        }
        // Overflow and invalid results such as "(-8)^0,5" (NaN) become #NÚM!.
        return double.IsFinite(r) ? r : ErroFolha.Num;
    }

    /// <summary>
    /// Ordem entre dois valores como o Excel compararia, devolvendo negativo/zero/positivo: número com número pelo
    /// valor, texto com texto sem diferenciar maiúscula nem acento, e número antes de texto.
    /// </summary>
    internal static int Comparar(object a, object b) {
        // data é comparada pelo número de série.
        if (a is DateTime da) a = da.ToOADate();
        if (b is DateTime db) b = db.ToOADate();
        // An empty cell (null) takes the type of the other side: empty text next to text, zero
        // next to numbers; two empties compare as 0 = 0.
        a ??= b is string ? "" : 0d;
        b ??= a is string ? "" : 0d;
        if (a is bool ba) a = ba ? 1d : 0d;
        if (b is bool bb) b = bb ? 1d : 0d;
        if (a is double x && b is double y) return x.CompareTo(y);
        if (a is string s1 && b is string s2) return string.Compare(s1, s2, Valores.Br, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace);
        // Whatever is left has mixed types, and text always ranks after the rest, so "a" > 99.
        return a is string ? 1 : -1;
    }

    // ================= AJUSTE DE ESTRUTURA (linha e coluna) =================

    /// <summary>
    /// Reescreve a fórmula pra uma célula que se moveu dl linhas e dc colunas: referência relativa se desloca,
    /// e a que cai fora da planilha vira "#REF!" dentro da fórmula.
    /// </summary>
    public static string Deslocar(string formula, int dl, int dc) {
        if (dl == 0 && dc == 0) return formula;
        StringBuilder sb = new();
        int p = 0;
        foreach (Tok t in Tokens(formula)) {
            if (t.Tipo != TipoTok.Ref) continue;
            // A part fixed by "$" does not move: "$A1" moved 2 rows and 3 columns becomes "$A3".
            int idl = t.AbsL ? t.L : t.L + dl, idc = t.AbsC ? t.C : t.C + dc;
            sb.Append(formula, p, t.Inicio - p);
            // 702 columns is "ZZ" and 100000 rows is the limit here; a reference past them, or
            // before row 1 or column A, becomes "#REF!".
            sb.Append(idl < 0 || idc < 0 || idl >= Folha.MaxLinhas || idc >= Folha.MaxColunas ? "#REF!" : RefTexto(idl, idc, t.AbsL, t.AbsC));
            p = t.Fim;
        }
        sb.Append(formula, p, formula.Length - p);
        return sb.ToString();
    }

    /// <summary>
    /// Reajusta a fórmula depois da inserção (qtd > 0) ou exclusão (qtd < 0) de "qtd" linhas ("L") ou colunas ("C")
    /// numa posição. Só mexe nas referências sem aba ou com a aba "propriaAba"; o que cai no trecho apagado vira "#REF!".
    /// </summary>
    public static string AjustarEstrutura(string formula, char eixo, int pos, int qtd, string propriaAba = null) {
        if (qtd == 0) return formula;
        List<Tok> t = Tokens(formula);
        StringBuilder sb = new();
        int p = 0;
        for (int i = 0; i < t.Count; i++) {
            Tok r = t[i];
            if (r.Tipo != TipoTok.Ref) continue;
            // referência de outra aba fica como está (inclusive o fim do intervalo)
            if (i > 0 && t[i - 1].Tipo == TipoTok.Aba && (propriaAba is null || t[i - 1].Txt.Contains(':') || !MesmaAba(t[i - 1].Txt, propriaAba))) {
                if (i + 2 < t.Count && t[i + 1].Tipo == TipoTok.DoisPontos && t[i + 2].Tipo == TipoTok.Ref) i += 2;
                continue;
            }
            int rp;
            if (i + 2 < t.Count && t[i + 1] is { Tipo: TipoTok.DoisPontos } && t[i + 2] is { Tipo: TipoTok.Ref } outro) { // intervalo "A1:B9"
                int l1 = t[i].L, c1 = t[i].C, l2 = outro.L, c2 = outro.C;
                int a = eixo == 'L' ? Math.Min(l1, l2) : Math.Min(c1, c2), b = eixo == 'L' ? Math.Max(l1, l2) : Math.Max(c1, c2);
                // On delete the start corner, if inside the deleted band, moves to pos; the end
                // corner moves to pos-1. Deleting rows 3 to 4 (pos=2, qtd=-2, 0-based) turns A2:A8
                // into A2:A6, and A3:A4 gives nb < na, so "#REF!".
                int na = qtd > 0 ? Folha.NovaPosicao(eixo, a, pos, qtd) : (a < pos ? a : (a >= pos - qtd ? a + qtd : pos));
                int nb = qtd > 0 ? Folha.NovaPosicao(eixo, b, pos, qtd) : (b < pos ? b : (b >= pos - qtd ? b + qtd : pos - 1));
                sb.Append(formula, p, t[i].Inicio - p);
                if (na < 0 || nb < 0 || nb < na) sb.Append("#REF!");
                else {
                    // mantém a ordem em que as pontas foram escritas
                    bool cres = (eixo == 'L' ? l1 : c1) <= (eixo == 'L' ? l2 : c2);
                    int pa = cres ? na : nb, pb = cres ? nb : na;
                    sb.Append(eixo == 'L' ? RefTexto(pa, c1, t[i].AbsL, t[i].AbsC) : RefTexto(l1, pa, t[i].AbsL, t[i].AbsC));
                    // Copies the original text between the corners, spaces included.
                    sb.Append(formula, t[i].Fim, outro.Inicio - t[i].Fim); // o ":"
                    sb.Append(eixo == 'L' ? RefTexto(pb, c2, outro.AbsL, outro.AbsC) : RefTexto(l2, pb, outro.AbsL, outro.AbsC));
                }
                p = outro.Fim; i += 2;
                continue;
            }
            rp = Folha.NovaPosicao(eixo, eixo == 'L' ? r.L : r.C, pos, qtd);
            sb.Append(formula, p, r.Inicio - p);
            sb.Append(rp < 0 ? "#REF!" : eixo == 'L' ? RefTexto(rp, r.C, r.AbsL, r.AbsC) : RefTexto(r.L, rp, r.AbsL, r.AbsC));
            p = r.Fim;
        }
        sb.Append(formula, p, formula.Length - p);
        return sb.ToString();
    }

    public static string RefTexto(int l, int c, bool absL = false, bool absC = false) => $"{(absC ? "$" : "")}{Folha.NomeColuna(c)}{(absL ? "$" : "")}{(l + 1).ToString(Inv)}";

    // ================= PORTUGUÊS <-> INGLÊS =================

    /// <summary>Fórmula do cliente (português, "," decimal) pro Excel em inglês.</summary>
    public static string ParaIngles(string formula) => Traduzir(formula, ingles: false);
    /// <summary>Fórmula lida de célula do Excel em inglês pro cliente.</summary>
    public static string ParaPortugues(string formula) => Traduzir(formula, ingles: true);

    /// <summary>
    /// Nome de aba como a referência de fórmula escreve: nome simples fica puro; o que tem espaço, acento,
    /// parece célula (A1 ou R1C1) ou é TRUE/FALSE vai entre aspas simples, com cada aspa interna duplicada.
    /// </summary>
    internal static string Qualificador(string nomes) {
        // Each half of a composite name is judged apart; if one needs quotes the whole name is
        // quoted.
        string[] partes = nomes.Split(':').Select(x => x.Trim()).ToArray();
        // Names that look like a cell (A1 or R1C1) or like TRUE/FALSE must be quoted, or the
        // reader would take them as a reference or constant.
        bool esp = partes.Any(n => !RxNomeSimples.IsMatch(n) || RxRef.IsMatch(n) || RxComoCelulaR1C1.IsMatch(n)
            || n.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || n.Equals("FALSE", StringComparison.OrdinalIgnoreCase));
        string juntos = string.Join(":", partes);
        return esp ? "'" + juntos.Replace("'", "''") + "'!" : juntos + "!";
    }

    /// <summary>
    /// Troca o nome de uma aba dentro de todas as referências da fórmula.
    /// </summary>
    public static string RenomearAba(string formula, string de, string para)
        => RenomearAbas(formula, [(de, para)]);

    /// <summary>
    /// <c>RenomearAba</c> de uma passada só, aplicando uma lista de trocas na mesma fórmula.
    /// </summary>
    public static string RenomearAbas(string formula, IReadOnlyList<(string De, string Para)> troca) {
        // Without a "!" there is no sheet token, so the formula is returned as is.
        if (troca.Count == 0 || !formula.Contains('!')) return formula;
        StringBuilder sb = new();
        int p = 0;
        foreach (Tok tk in Tokens(formula)) {
            if (tk.Tipo != TipoTok.Aba) continue;
            string[] partes = tk.Txt.Split(':');
            bool mudou = false;
            for (int i = 0; i < partes.Length; i++) {
                foreach ((string De, string Para) in troca)
                    if (MesmaAba(partes[i], De)) { partes[i] = Para; mudou = true; break; }
            }
            // Sheet tokens with no change keep their original text and quotes.
            if (!mudou) continue;
            sb.Append(formula, p, tk.Inicio - p);
            sb.Append(Qualificador(string.Join(":", partes)));
            p = tk.Fim;
        }
        sb.Append(formula, p, formula.Length - p);
        return sb.ToString();
    }

    static string Traduzir(string formula, bool ingles) {
        StringBuilder sb = new();
        int p = 0;
        // Tokens are read with the source language, so "," is a decimal only when coming from
        // Portuguese.
        foreach (Tok t in Tokens(formula, ingles)) {
            string txt = t.Tipo switch {
                TipoTok.Nome => ingles ? (EnParaPt.TryGetValue(Canonico(t.Txt), out string pt) ? pt : t.Txt) : (PtParaEn.TryGetValue(SemAcento(t.Txt.ToUpperInvariant()), out string en) ? en : t.Txt),
                TipoTok.Sep => ingles ? ";" : ",",
                TipoTok.Erro => ingles ? t.Txt : Erros.FirstOrDefault(x => x.Pt == t.Txt).En ?? t.Txt,
                TipoTok.Num => ingles ? t.Num.ToString("0.###############", Valores.Br) : t.Num.ToString("0.###############", Inv),
                TipoTok.Aba => Qualificador(t.Txt),
                _ => null
            };
            // Tokens with null here are copied unchanged with the text between them.
            if (txt is null) continue;
            sb.Append(formula, p, t.Inicio - p);
            sb.Append(txt);
            p = t.Fim;
        }
        sb.Append(formula, p, formula.Length - p);
        return sb.ToString();
    }
}
