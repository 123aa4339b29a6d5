using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace BrinoNor
{
    /// <summary>
    /// Autocomplete dos cadastros: você começa a digitar e uma lista aparece com os
    /// cadastros que batem com o que foi digitado.
    ///
    /// Aqui o TextBox e a lista são controles separados, o que dá o controle total sobre
    /// o que acontece a cada tecla.
    ///
    /// A lista é um DataGridView e aparece logo abaixo do TextBox como uma janelinha
    /// sobre o formulário.
    ///
    /// Como usar: passe uma função que devolve as linhas que batem com o termo digitado
    /// (1ª coluna = código, 2ª = texto) e quantos caracteres disparam a busca:
    ///     var sug = new ListaSugestoes(this, txtNome, termo => BuscarNomes(termo), 2);
    ///     sug.Selecionou += () => { /* sug.Id tem o código escolhido */ };
    /// </summary>
    public class ListaSugestoes
    {
        /// <summary>Identificador do cadastro escolhido no autocomplete; "" quando o texto foi só digitado.</summary>
        public string Id { get; private set; } = "";

        /// <summary>Disparado ao escolher um item na lista (clique ou Enter).</summary>
        public event Action Selecionou;

        /// <summary>Disparado ao apertar Enter com a lista fechada ou sem nenhuma sugestão.</summary>
        public event Action EnterSemLista;

        private readonly Form Tela;
        private readonly TextBox Txt;
        private readonly Func<string, DataTable> Buscar;
        private readonly int MinCaracteres;
        private readonly DataGridView Lista = new DataGridView();
        /// <summary>
        /// Grace period after the text box loses focus, so a click on the list lands before it
        /// hides.
        /// </summary>
        private readonly Timer TimerEsconder = new Timer { Interval = 200 };
        private bool Bloquear;

        /// <summary>Mostra a 1ª coluna (o id) na lista — útil para o lançamento com código.</summary>
        public bool MostrarCodigo
        {
            // Relies on the column named "Id" that the constructor creates.
            get { return Lista.Columns["Id"].Visible; }
            set
            {
                var c = Lista.Columns["Id"];
                c.Visible = value;
                if (!value) return;
                c.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                // Wide enough for six digits plus 12 px for padding and margin.
                c.Width = TextRenderer.MeasureText("000000", Lista.DefaultCellStyle.Font).Width + 12;
                c.DefaultCellStyle.ForeColor = Color.Gray;                        // código em cinza, nome em destaque
                c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                c.DefaultCellStyle.Padding = new Padding(0, 0, 8, 0);
            }
        }

        /// <summary>
        /// Largura mínima da lista. A lista nunca fica mais estreita que os campos de texto,
        /// só não aperta a descrição longa (nomes de marca/produto extrapolam o campo).
        /// </summary>
        public int LarguraMinima { get; set; } = 700;

        /// <summary>
        /// Escapa ' \ e outros caracteres no que o usuário digitou antes de juntar à consulta.
        /// Desligue se a sua consulta parametriza de outro jeito (@p, ?, etc.) — com a
        /// parametrização, escapar deixa o valor literal dentro do parâmetro.
        /// </summary>
        public bool EscaparSql { get; set; } = true;

        /// <summary>
        /// tela          — o formulário onde a lista aparece
        /// txt           — o TextBox monitorado
        /// buscar        — função que devolve as linhas que batem com o termo.
        ///                 IMPORTANTE: limitar o resultado; sem limite, termos curtos trazem
        ///                 milhares de linhas e o grid fica lento.
        /// minCaracteres — quantos caracteres precisa digitar antes da busca disparar
        /// largurasExtras — (opcional) larguras das colunas que a consulta traz além
        ///                 dos 2 primeiros campos (código e texto).
        /// </summary>
        public ListaSugestoes(Form tela, TextBox txt, Func<string, DataTable> buscar, int minCaracteres = 1, params int[] largurasExtras)
        {
            Tela = tela; Txt = txt; Buscar = buscar; MinCaracteres = minCaracteres;

            Lista.AllowUserToAddRows = false;
            Lista.AllowUserToDeleteRows = false;
            Lista.AllowUserToResizeRows = false;
            Lista.AllowUserToResizeColumns = false;
            Lista.ReadOnly = true;
            Lista.RowHeadersVisible = false;
            Lista.ColumnHeadersVisible = false;
            Lista.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            Lista.MultiSelect = false;
            // No scrollbar. Txt_KeyDown scrolls the list itself as the selection moves.
            Lista.ScrollBars = ScrollBars.None;
            Lista.BackgroundColor = Color.White;
            Lista.BorderStyle = BorderStyle.FixedSingle;
            Lista.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            Lista.GridColor = Color.Gainsboro;
            Lista.DefaultCellStyle.Font = new Font("Segoe UI", 12f);   // nome do cadastro
            Lista.DefaultCellStyle.BackColor = Color.White;
            Lista.DefaultCellStyle.ForeColor = Color.Black;
            Lista.DefaultCellStyle.SelectionBackColor = Color.FromArgb(30, 110, 200);
            Lista.DefaultCellStyle.SelectionForeColor = Color.White;
            Lista.RowTemplate.Height = 34;
            Lista.TabStop = false;
            Lista.Visible = false;

            // Cells are filled by position: query column 0 is the code, column 1 the text, and
            // then the extras in order.
            Lista.Columns.Add(new DataGridViewTextBoxColumn { Name = "Id", Visible = false });   // código, fora da tela
            Lista.Columns.Add(new DataGridViewTextBoxColumn { Name = "Texto", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            foreach (int largura in largurasExtras)
                Lista.Columns.Add(new DataGridViewTextBoxColumn { Width = largura });

            // The list lives on Tela, so Tela must be the form that holds Txt. Posicionar computes
            // in Tela coordinates.
            tela.Controls.Add(Lista);       // a lista fica acima de tudo no formulário
            Txt.TextChanged += Txt_TextChanged;
            Txt.PreviewKeyDown += Txt_PreviewKeyDown;
            Txt.KeyDown += Txt_KeyDown;                              // setas / Enter / Esc navegam na lista
            Txt.Leave += (s, e) => TimerEsconder.Start();            // dá tempo de clicar na lista antes de fechar
            TimerEsconder.Tick += (s, e) => { TimerEsconder.Stop(); if (!Lista.Focused) Lista.Visible = false; };
            Lista.CellClick += (s, e) => { if (e.RowIndex >= 0) SelecionarLinha(e.RowIndex); };
            // Without IsInputKey the form could take Enter/Esc as dialog keys before the list's
            // KeyDown sees them.
            Lista.PreviewKeyDown += (s, e) => { if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape) e.IsInputKey = true; }; // deixa o Enter/Esc chegar no KeyDown da lista
            Lista.KeyDown += (s, e) =>   // Enter numa linha selecionada equivale a clicar nela
            {
                if (e.KeyCode == Keys.Enter && Lista.SelectedRows.Count > 0)
                    { e.Handled = e.SuppressKeyPress = true; SelecionarLinha(Lista.SelectedRows[0].Index); }
                else if (e.KeyCode == Keys.Escape)
                    { e.Handled = e.SuppressKeyPress = true; Esconder(); Txt.Focus(); }
            };
        }

        /// <summary>Carrega um cadastro já conhecido: mostra o texto e guarda o Id, sem abrir a lista.</summary>
        public void Definir(string id, string texto)
        {
            // Blocked so TextChanged does not clear Id or search. Id is assigned after the text
            // for the same reason.
            Bloquear = true; Txt.Text = texto; Bloquear = false;
            Id = id; Esconder();
        }

        /// <summary>Esvazia o campo e o Id.</summary>
        public void Limpar() => Definir("", "");

        /// <summary>Fecha a lista de sugestões.</summary>
        public void Esconder() => Lista.Visible = false;
        private void Txt_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Com modifier (Ctrl+X corta texto do textbox, etc) as teclas de navegação da
            // lista NÃO devem ser consumidas. Só trata setas/Enter/Esc quando não há
            // modifier, sem atropelar comandos de edição do WinForms.
            if (e.Modifiers != Keys.None) return;

            // Enter is always claimed, so the form's default button does not take it. Esc and the
            // arrows are claimed only while the list is visible, so they behave normally
            // otherwise.
            if (e.KeyCode == Keys.Enter
                || (Lista.Visible && (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)))
                e.IsInputKey = true;
        }

        private void Txt_TextChanged(object sender, EventArgs e)
        {
            if (Bloquear) return;
            // Any typing drops the chosen Id.
            Id = "";
            string digitado = Txt.Text.Trim();
            if (digitado.Length < MinCaracteres) { Esconder(); return; }

            // The search runs synchronously on every text change, with no delay.
            DataTable dt = Buscar(EscaparSql ? BrinoNor.Tela.Sql(digitado) : digitado);

            Lista.Rows.Clear();
            foreach (DataRow r in dt.Rows)
            {
                var valores = new object[Lista.Columns.Count];
                // Copies as many values as both grids have columns. Result columns beyond the
                // list's columns are dropped, and missing ones stay empty. Decimals go through
                // Moeda.
                for (int i = 0; i < valores.Length && i < dt.Columns.Count; i++)
                    valores[i] = r[i] is decimal d ? BrinoNor.Tela.Moeda(d) : (object)r[i]?.ToString();
                Lista.Rows.Add(valores);
            }
            // No matches closes the list instead of showing an empty box.
            if (Lista.Rows.Count == 0) { Esconder(); return; }

            Posicionar();
            Lista.Visible = true;
            Lista.BringToFront();
            // The first row is preselected so Enter picks it.
            Lista.Rows[0].Selected = true;
        }
        /// <summary>Posiciona a lista logo abaixo do campo de texto.</summary>
        private void Posicionar()
        {
            // O campo geralmente mora num painel/groupbox e suas coordenadas são relativas
            // a ele. PointToClient faz a conversão para o form independente da topologia.
            Point pt = Tela.PointToClient(Txt.Parent.PointToScreen(new Point(Txt.Left, Txt.Bottom)));

            // Example: Txt 300, LarguraMinima 700, client width 1000 gives min(max(300, 700), 980)
            // = 700. The x clamp keeps the right edge inside: pt.X 500 becomes min(500, 300) =
            // 300.
            int largura = Math.Min(Math.Max(Txt.Width, LarguraMinima), Tela.ClientSize.Width - 20);
            int x = Math.Max(0, Math.Min(pt.X, Tela.ClientSize.Width - largura));
            // Row height times rows plus 2 for the border, capped by the space below the field
            // minus 10. The next line keeps at least one row: 5 rows give 172 px.
            int altura = Math.Min(Tela.ClientSize.Height - pt.Y - 10, Lista.RowTemplate.Height * Lista.Rows.Count + 2);
            Lista.SetBounds(x, pt.Y, largura, Math.Max(altura, Lista.RowTemplate.Height + 2));
        }

        private void Txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (Lista.Visible && Lista.Rows.Count > 0)
            {
                // With no selected row, navigation starts from row 0.
                int i = Lista.SelectedRows.Count > 0 ? Lista.SelectedRows[0].Index : 0;
                if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up) Lista.ClearSelection();
                switch (e.KeyCode)
                {
                    case Keys.Down: Lista.Rows[(i + 1) % Lista.Rows.Count].Selected = true; e.Handled = e.SuppressKeyPress = true; break;
                    // Adding Count before the modulo keeps the index non-negative: from row 0, Up
                    // goes to the last row.
                    case Keys.Up: Lista.Rows[(i - 1 + Lista.Rows.Count) % Lista.Rows.Count].Selected = true; e.Handled = e.SuppressKeyPress = true; break;
                    case Keys.Enter: e.Handled = e.SuppressKeyPress = true; SelecionarLinha(i); break;
                    case Keys.Escape: e.Handled = e.SuppressKeyPress = true; Esconder(); break;
                }
                // a lista não tem barra de rolagem: rola até a linha escolhida quando ela sai da parte visível
                int j = Lista.SelectedRows.Count > 0 ? Lista.SelectedRows[0].Index : 0, cabem = Math.Max(1, Lista.Height / Lista.RowTemplate.Height), primeira = Lista.FirstDisplayedScrollingRowIndex;
                // Keeps the selected row inside the visible window. Example: height 172 fits 5
                // rows, first shown 0, selected 5, so the first shown becomes 5 - 5 + 1 = 1.
                if ((e.KeyCode == Keys.Down || e.KeyCode == Keys.Up) && (j < primeira || j >= primeira + cabem)) Lista.FirstDisplayedScrollingRowIndex = j < primeira ? j : j - cabem + 1;
            }
            else if (e.KeyCode == Keys.Enter)
            { e.Handled = e.SuppressKeyPress = true; EnterSemLista?.Invoke(); }   // sem lista aberta, o Enter confirma o cadastro digitado
        }

        /// <summary>Escolhe a linha na lista: coloca o texto no campo, guarda o Id e avisa o form.</summary>
        private void SelecionarLinha(int indice)
        {
            DataGridViewRow r = Lista.Rows[indice];
            // Blocked so TextChanged does not reset Id or search again. Null cells become "".
            Bloquear = true; Txt.Text = (r.Cells[1].Value ?? "").ToString(); Bloquear = false;
            Id = (r.Cells[0].Value ?? "").ToString();
            Esconder();
            Txt.Focus(); Txt.SelectAll();
            Selecionou?.Invoke();
        }
    }
}
