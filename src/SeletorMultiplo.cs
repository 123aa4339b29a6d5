/*
 * Shows a CheckedListBox inside a ToolStripDropDown that opens under a button. Each check sets
 * Mudou and queues a caption refresh, and when the drop-down closes Alterou fires once if anything
 * changed since the last close. MarcarSomente sets a single check without raising Alterou, and
 * Travar disables the list and makes MarcarSomente do nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor
{
    /// <summary>
    /// Filtro com seleção múltipla no padrão "marcar vários checkboxes" do Excel
    /// (também usado em Power BI e Google Sheets). Nenhum marcado = sem filtro.
    /// </summary>
    public class SeletorMultiplo
    {
        public CheckedListBox Lista { get; } = new CheckedListBox();
        private readonly Button Bt;
        private readonly ToolStripDropDown Drop = new ToolStripDropDown { Padding = Padding.Empty };
        private readonly string Titulo;
        private bool Mudou;
        private bool Travado;
        public event Action Alterou;

        public SeletorMultiplo(Button bt, string titulo, IEnumerable<string> itens)
        {
            Bt = bt; Titulo = titulo;
            Bt.AutoEllipsis = true;
            Lista.CheckOnClick = true;
            Lista.BorderStyle = BorderStyle.None;
            Lista.IntegralHeight = false;
            Lista.Font = new Font("Segoe UI", 11f);
            Lista.BackColor = Color.FromArgb(32, 32, 32);
            Lista.ForeColor = Color.White;
            Lista.Items.AddRange(itens.Cast<object>().ToArray());

            // One row per item plus 10, counted as one row when empty and capped at 420; e.g. 5
            // items with ItemHeight 20 give 110.
            int altura = Math.Min(420, Math.Max(1, Lista.Items.Count) * Lista.ItemHeight + 10);
            Lista.Size = new Size(Math.Max(Bt.Width, 280), altura);
            var host = new ToolStripControlHost(Lista)
            {
                Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = Lista.Size
            };
            Drop.Items.Add(host);

            Lista.ItemCheck += (s, e) =>
            {
                Mudou = true;
                // ItemCheck fires before the item's check state changes, so CheckedItems still
                // holds the old state here; BeginInvoke defers the caption refresh until the new
                // state applies.
                if (Bt.IsHandleCreated) Bt.BeginInvoke(new Action(AtualizarTexto));
            };
            Drop.Closed += (s, e) =>
            {
                if (!Mudou) return;
                Mudou = false;
                Alterou?.Invoke();
            };
            // An empty list never opens; the drop-down appears just below the button's bottom
            // edge.
            Bt.Click += (s, e) => { if (Lista.Items.Count > 0) Drop.Show(Bt, new Point(0, Bt.Height)); };
            AtualizarTexto();
        }

        public List<int> Marcados => Lista.CheckedIndices.Cast<int>().ToList();

        public bool EstaTravado => Travado;

        /// <summary>Marca único (rádio) — desfaz qualquer outra seleção.
        /// Não dispara Alterou.</summary>
        public void MarcarSomente(int indice)
        {
            if (Travado) return;
            for (int i = 0; i < Lista.Items.Count; i++)
                Lista.SetItemChecked(i, i == indice);
            // SetItemChecked raises ItemCheck, which sets Mudou; clearing it here keeps the next
            // Closed from raising Alterou.
            Mudou = false;
            AtualizarTexto();
        }

        /// <summary>Trava o filtro: a lista deixa de aceitar marcação (Enabled=false) e
        /// MarcarSomente passa a ser ignorado. As marcações atuais ficam como estão.</summary>
        public void Travar()
        {
            Travado = true;
            Lista.Enabled = false;
            AtualizarTexto();
        }

        public void AtualizarTexto()
        {
            var marcados = Lista.CheckedItems.Cast<object>().Select(x => x.ToString() ?? "").ToList();
            Bt.Text = marcados.Count switch
            {
                0 => Titulo + ": TODOS",
                1 => marcados[0],
                _ => Titulo + " (" + marcados.Count + ")",
            };
            Bt.ForeColor = marcados.Count > 0 ? Color.Gold : Color.White;
        }

        public string Resumo()
        {
            var marcados = Lista.CheckedItems.Cast<object>().Select(x => x.ToString() ?? "").ToList();
            if (marcados.Count == 0) return "";
            // Up to three names are joined, e.g. "A, B, C"; four or more give "4 selecionados".
            return marcados.Count <= 3 ? string.Join(", ", marcados) : marcados.Count + " selecionados";
        }
    }
}
