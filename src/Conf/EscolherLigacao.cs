/*
 * Modal, borderless dialog listing candidate records similar to one being saved, so the user can
 * link to one, create a new record, or cancel. Perguntar builds the form, shows it over the owner
 * and turns the dialog result into an action. Yes with a selection gives Ligar with that
 * candidate's Codigo, No gives Criar, and anything else gives Cancelar. List items are added in
 * the same order as candidatos, so the selected index finds the code directly. Each button carries
 * its own DialogResult, so a click closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor.Conf {
    internal sealed class EscolherLigacao : Form {
        internal enum Acao { Cancelar, Ligar, Criar }

        private readonly ListBox lista = new();
        private readonly List<VinculoCadastro.Candidato> candidatos;

        /// <summary>
        /// outroLado is the kind of record named in the title, text and buttons; headings use it
        /// upper-cased.
        /// </summary>
        public static (Acao Acao, int Codigo) Perguntar(IWin32Window dono, string outroLado,
                                                        List<VinculoCadastro.Candidato> candidatos) {
            using var f = new EscolherLigacao(outroLado, candidatos);
            var r = f.ShowDialog(dono);
            // Yes with no selection is not No, so it falls through to Cancelar.
            if (r == DialogResult.Yes && f.lista.SelectedIndex >= 0)
                return (Acao.Ligar, f.candidatos[f.lista.SelectedIndex].Codigo);
            return r == DialogResult.No ? (Acao.Criar, 0) : (Acao.Cancelar, 0);
        }

        private EscolherLigacao(string outroLado, List<VinculoCadastro.Candidato> candidatos) {
            this.candidatos = candidatos;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(560, 380);
            Font = new Font("Segoe UI", 10F);
            KeyPreview = true;

            // The card sits 2 pixels inside the 560x380 client area. The form's Tela.Azul
            // background shows around it as a thin frame.
            var card = new Panel {
                BackColor = Color.FromArgb(28, 28, 28),
                Location = new Point(2, 2), Size = new Size(556, 376)
            };

            var titulo = new Label {
                Text = "JÁ EXISTE " + outroLado.ToUpper() + " PARECIDO",
                Font = new Font("Segoe UI", 13F, FontStyle.Bold),
                ForeColor = Color.White, AutoSize = true,
                Location = new Point(16, 14)
            };
            var explica = new Label {
                Text = $"Escolha o {outroLado} que é a mesma pessoa para ligar os dois cadastros " +
                       $"(nada é apagado nem renomeado), ou crie um {outroLado} novo.",
                ForeColor = Color.Gainsboro,
                Location = new Point(16, 52), Size = new Size(524, 46)
            };

            lista.Location = new Point(16, 104);
            lista.Size = new Size(524, 190);
            lista.Font = new Font("Segoe UI", 11F);
            lista.BackColor = Color.White;
            lista.BorderStyle = BorderStyle.FixedSingle;
            lista.ItemHeight = 26;
            foreach (var c in candidatos)
                lista.Items.Add($"{c.Nome}   (código {c.Codigo}){(c.Exato ? "   · mesmo nome" : "")}");
            // Preselects the first candidate so the link button works without a click.
            lista.SelectedIndex = 0;
            // Double-clicking an item closes the dialog like the link button, as Yes.
            lista.DoubleClick += (_, _) => {
                if (lista.SelectedIndex >= 0) DialogResult = DialogResult.Yes;
            };

            var ligar = Botao("LIGAR A ESTE " + outroLado.ToUpper(), new Point(16, 314), new Size(250, 50), Tela.Verde, DialogResult.Yes);
            var criar = Botao("CRIAR " + outroLado.ToUpper() + " NOVO", new Point(278, 314), new Size(180, 50), Tela.Azul, DialogResult.No);
            var cancelar = Botao("AGORA NÃO", new Point(470, 314), new Size(70, 50), Tela.BotaoNeutro, DialogResult.Cancel);
            // The cancel button is only 70 pixels wide, so its text uses a smaller font.
            cancelar.Font = new Font("Segoe UI", 8F, FontStyle.Bold);

            card.Controls.AddRange(new Control[] { titulo, explica, lista, ligar, criar, cancelar });
            Controls.Add(card);
            // DPI scaling runs after the client size is set and the card is added, so the base
            // size and the card and controls, written in unscaled coordinates, are scaled together.
            Tela.EscalarPorDpi(this);
            BackColor = Tela.Azul;
            // CancelButton makes Escape close the dialog as Cancel, which Perguntar maps to
            // Cancelar.
            CancelButton = cancelar;
        }

        /// <summary>
        /// Setting DialogResult on the button makes a click close the modal form with that result.
        /// Tela.EstilizarBotao then applies the colour.
        /// </summary>
        private static Button Botao(string texto, Point local, Size tamanho, Color cor, DialogResult resultado) {
            var b = new Button {
                Text = texto, Location = local, Size = tamanho,
                Font = new Font("Segoe UI", 9.5F, FontStyle.Bold),
                DialogResult = resultado
            };
            Tela.EstilizarBotao(b, cor);
            return b;
        }
    }
}
