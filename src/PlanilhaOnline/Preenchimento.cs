namespace BrinoNor.PlanilhaOnline;

/// <summary>Arrastar a alça da seleção: o que cada célula nova recebe, como no Excel. Números e
/// datas viram série (com uma célula só, o Ctrl liga a série; com duas ou mais, o Ctrl só copia),
/// texto terminado em número conta para frente, fórmula anda junto e o resto se repete.</summary>
internal static class Preenchimento
{
    public static List<(int l, int c, string entrada, EstiloCelula est)> Calcular(Folha f,
        (int l0, int c0, int l1, int c1) o, (int l0, int c0, int l1, int c1) d, bool ctrl)
    {
        static int Mod(int a, int m) => ((a % m) + m) % m;
        static int Div(int a, int m) => (int)Math.Floor(a / (double)m);
        var r = new List<(int l, int c, string entrada, EstiloCelula est)>();
        bool vertical = d.l0 < o.l0 || d.l1 > o.l1;
        int n = vertical ? o.l1 - o.l0 + 1 : o.c1 - o.c0 + 1;
        int ini = vertical ? d.l0 : d.c0, fim = vertical ? d.l1 : d.c1, orig = vertical ? o.l0 : o.c0;
        for (int x = vertical ? o.c0 : o.l0; x <= (vertical ? o.c1 : o.l1); x++)
        {
            // A linha (ou coluna) de origem, em ordem, com o valor de cada célula.
            var fonte = Enumerable.Range(0, n).Select(i => vertical ? f.Celula(o.l0 + i, x) : f.Celula(x, o.c0 + i)).ToList();
            var valores = fonte.Select(cel => cel is { EhFormula: false } ? Valores.DaEntrada(cel.Entrada) : null).ToList();
            bool numeros = valores.All(v => v is double), datas = valores.All(v => v is DateTime);
            bool serie = (numeros && (n >= 2) != ctrl) || (datas && !ctrl);
            double Num(int i) => valores[i] is DateTime dt ? dt.ToOADate() : (double)valores[i]!;
            double passo = n >= 2 && serie ? (Num(n - 1) - Num(0)) / (n - 1) : 1;
            for (int p = ini; p <= fim; p++)
            {
                int k = p - orig;
                if (k >= 0 && k < n) continue;                   // a própria origem fica como está
                int l = vertical ? p : x, c = vertical ? x : p;
                int i = Mod(k, n);
                var cel = fonte[i];
                string ent = cel?.Entrada ?? "";
                if (serie)
                {
                    double v = Num(0) + passo * k;
                    ent = datas ? DateTime.FromOADate(v).ToString("dd/MM/yyyy", Valores.Br) : v.ToString("0.###############", Valores.Br);
                }
                else if (cel is { EhFormula: true } && ent.Length > 1)
                    ent = "=" + MotorFormulas.Deslocar(ent[1..], l - (vertical ? o.l0 + i : l), c - (vertical ? c : o.c0 + i));
                else if (!ctrl && valores[i] is string s && System.Text.RegularExpressions.Regex.Match(s, @"^(.*?)(\d+)$") is { Success: true } m)
                    ent = m.Groups[1].Value + (long.Parse(m.Groups[2].Value) + (long)Div(k, n) * n);
                r.Add((l, c, ent, cel?.Estilo ?? EstiloCelula.Padrao));
            }
        }
        return r;
    }
}
