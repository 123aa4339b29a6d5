/*
 * Holds the nested record and state types the grid control uses for its paste and fill history,
 * grouped actions and structure animations, plus the handler that ticks paste-option menu items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.PlanilhaOnline;

internal sealed partial class GradeFolha : Control 
{
    private void MenuOpcoesColarAbrindo(object s, CancelEventArgs e)
    {
        foreach (var mi in menuOpcoesColar.Items.OfType<ToolStripMenuItem>())
        {
            // Items tagged with a paste mode are checked when it equals the last paste's mode; any
            // other item mirrors the transpose flag, and all stay unchecked when no paste was
            // recorded.
            mi.Checked = mi.Tag is ModoColar m
                ? ultimaColagem?.Modo == m
                : ultimaColagem?.Transpor ?? false;
        }
    }

    private sealed record UltimaColagem(Recorte R, (int, int, int, int) Sel, (int, int, int, int) Destino,
        ModoColar Modo, bool Transpor,
        bool Registrou);

    private sealed class Acao
    {
        public GradeFolha.OpEstrutura Estrutura;
        public bool TemRegras;
        public RegraCondicional[] RegrasAntes, RegrasDepois;
        public List<MudancaCelula> Celulas = [];
        public List<MudancaTamanho> Tamanhos = [];
    }

    private sealed record OpEstrutura(char Eixo, int Pos, int Qtd, List<(int L, int C, string V, EstiloCelula E)> Removidas,
        List<int> Tamanhos, List<(int L, int C, string V, EstiloCelula E)> Formulas);

    private readonly record struct Faixa(int I, int Pos, int Tam) 
    { 
        /// <summary>
        /// Exclusive end: Pos 10 with Tam 5 gives 15.
        /// </summary>
        public int Fim => Pos + Tam; 
    }

    private sealed class AnimEstrutura {
        public char Eixo;
        public int Pos, Qtd, VaoPx;
        /// <summary>
        /// Qtd above zero lasts 800 ms; zero or less lasts 300 ms.
        /// </summary>
        public int Duracao => Qtd > 0 ? 800 : 300;
        /// <summary>
        /// Eases from 0 to 1 over 260 ms: at 130 ms, t is 0.5 and the result is 0.875.
        /// </summary>
        public float Abre => Suave(Math.Min(1f, Cron.ElapsedMilliseconds / 260f));
        /// <summary>
        /// Fades linearly from 1 to 0 across Duracao.
        /// </summary>
        public float Brilho => 1f - Math.Min(1f, (float)Cron.ElapsedMilliseconds / Duracao);
        static float Suave(float t) => 1f - (1f - t) * (1f - t) * (1f - t);
        public readonly Stopwatch Cron = Stopwatch.StartNew();
    }

    private sealed record UltimoPreenchimento(
        (int, int, int, int) O, (int, int, int, int) D,
        bool Arrasto, bool Ctrl, RegraCondicional[] RegrasAntes, ModoPreencher Modo,
        bool Registrou);
}
