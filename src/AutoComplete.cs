using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor
{
    /// <summary>
    /// Autocompletar sem perder o clique.
    ///
    /// Por quê esta classe existe: o "Leave" do TextBox dispara ANTES do Click da linha
    /// sugerida. O fluxo do AutoCompleteStringCollection do WinForms busca a lista exata
    /// assim que o campo perde o foco — e conclui "sem cadastro", que é o comportamento
    /// errado sempre que o usuário pretendia clicar numa sugestão.
    ///
    /// Aqui a lista é um DataGridView (o mesmo padrão que o resto do programa usa para
    /// todos os seletores) e o Leave só esconde o popup depois de um BeginInvoke,
    /// por onde já o clique na linha terá passado.
    /// </summary>
    public class AutoComplete
    {
        private readonly TextBox _txt;
        private readonly DataGridView _grid;
        private readonly Func<string, DataTable> _buscar;
        private readonly System.Windows.Forms.Timer _timer;
        /// <summary>
        /// Set around programmatic changes to the Text so TextChanged neither clears
        /// ItemSelecionado nor schedules a search.
        /// </summary>
        private bool _bloquear;

        /// <summary>Quantos caracteres antes de começar a buscar. Seja conservador com tabelas grandes.</summary>
        public int MinCaracteres { get; set; } = 1;

        /// <summary>Coluna que vai para o TextBox depois da escolha.</summary>
        public int ColunaTexto { get; set; } = 1;

        /// <summary>Coluna com o código — é ela que o resto do programa usa para o INSERT.</summary>
        public int ColunaCodigo { get; set; } = 0;

        /// <summary>Linhas visíveis antes de aparecer a barra de rolagem.</summary>
        public int MaxLinhasVisiveis { get; set; } = 15;

        /// <summary>
        /// Largura fixa do popup. Se null, acompanha a largura do TextBox — útil quando
        /// as colunas são grandes (produto, descrição) e o campo é estreito demais.
        /// </summary>
        public int? LarguraPopup { get; set; }

        /// <summary>
        /// Pesos relativos de cada coluna para dividir a largura do popup.
        /// Ex.: { 90, 320, 110, 110, 110 } deixa o cadastro proporcional ao código.
        /// A soma não precisa ser 100.
        /// </summary>
        public float[] PesosColunas { get; set; }

        /// <summary>Última linha escolhida. Null quando o usuário digitou mas não confirmou.</summary>
        public DataRow ItemSelecionado { get; private set; }

        /// <summary>
        /// Both are null until a row is confirmed. Texto drops trailing spaces, matching what
        /// Confirmar writes into the box.
        /// </summary>
        public string Codigo => ItemSelecionado?[ColunaCodigo].ToString();
        public string Texto => ItemSelecionado?[ColunaTexto].ToString().TrimEnd();
        public bool TemSelecao => ItemSelecionado != null;

        public event Action<DataRow> Selecionado;
        public event Action Invalido;

        public AutoComplete(TextBox txt, Func<string, DataTable> buscar, int atrasoMs = 250)
        {
            _txt = txt ?? throw new ArgumentNullException(nameof(txt));
            _buscar = buscar ?? throw new ArgumentNullException(nameof(buscar));

            _grid = new DataGridView
            {
                Visible = false,
                ReadOnly = true,
                TabStop = false,
                MultiSelect = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                AllowUserToResizeColumns = false,
                RowHeadersVisible = false,
                ColumnHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BorderStyle = BorderStyle.FixedSingle,
                BackgroundColor = SystemColors.Window,
                ScrollBars = ScrollBars.Vertical,
                StandardTab = true,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    BackColor = Color.White,
                    ForeColor = Color.Black
                }
            };
            // Debounce: each keystroke restarts the timer, so the search runs only after atrasoMs
            // with no typing (250 ms by default).
            _timer = new System.Windows.Forms.Timer { Interval = atrasoMs };
            // Stopping first makes the timer fire once per pause instead of repeating.
            _timer.Tick += (s, e) => { _timer.Stop(); Buscar(); };

            _txt.TextChanged += Txt_TextChanged;
            _txt.KeyDown += Txt_KeyDown;
            _txt.Leave += Txt_Leave;

            // The timer and grid belong to this class. The grid may never have been added to a
            // form, so it is disposed here along with the text box.
            _txt.Disposed += (s, e) => { _timer.Dispose(); _grid.Dispose(); };

            // RowIndex -1 is the header area and is ignored.
            _grid.CellClick += (s, e) => { if (e.RowIndex >= 0) Confirmar(e.RowIndex); };
            // The popup closes when focus leaves the grid for anything other than the text box.
            _grid.Leave += (s, e) => { if (!_txt.Focused) Esconder(); };
        }

        /// <summary>Limpa o texto E a dependência. Use ao zerar o grid de lançamentos.</summary>
        public void Limpar()
        {
            // Clear would otherwise raise TextChanged. That path is blocked, so the selection is
            // reset by hand on the next line.
            _bloquear = true;
            _txt.Clear();
            _bloquear = false;
            ItemSelecionado = null;
            Esconder();
        }

        /// <summary>
        /// Escapa a barra invertida e a aspa simples. Este campo é livre, então tratar aqui
        /// antes de juntar o valor a um SQL.
        /// </summary>
        public static string Esc(string s) => (s ?? "").Replace("\\", "\\\\").Replace("'", "''");

        private void Txt_TextChanged(object sender, EventArgs e)
        {
            if (_bloquear) return;
            ItemSelecionado = null; // digitou de novo, a escolha anterior não vale mais
            _timer.Stop();

            // Only the trimmed text counts, so spaces alone never start a search.
            if (_txt.Text.Trim().Length < MinCaracteres)
            {
                Esconder();
                return;
            }

            _timer.Start(); // atrasa a busca enquanto o usuário ainda está digitando
        }

        private void Buscar()
        {
            if (_txt.IsDisposed) return;

            // The search delegate is called on the UI thread and blocks it until it returns.
            DataTable dt = _buscar(_txt.Text.Trim());
            // No rows hides the popup. ItemSelecionado stays null, so Enter then raises Invalido.
            if (dt == null || dt.Rows.Count == 0) { Esconder(); return; }

            // The grid is attached on the first result, not in the constructor, because the text
            // box may not be in a form yet.
            GarantirNoForm();
            _grid.DataSource = dt;

            // Weights are applied after binding because binding generates the columns. Extra
            // weights or extra columns are left as they are.
            if (PesosColunas != null)
                for (int i = 0; i < _grid.Columns.Count && i < PesosColunas.Length; i++)
                    _grid.Columns[i].FillWeight = PesosColunas[i];

            Posicionar(dt.Rows.Count);
            _grid.Visible = true;
            _grid.BringToFront();
            // The first row is preselected so a plain Enter confirms it.
            Selecionar(0);
        }

        /// <summary>
        /// Setas navegam, Enter confirma a sugestão. Sem lista aberta, o Enter repete a
        /// seleção atual ou, se não houver, dispara Invalido.
        /// </summary>
        private void Txt_KeyDown(object sender, KeyEventArgs e)
        {
            bool aberta = _grid.Visible && _grid.Rows.Count > 0;

            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.Handled = e.SuppressKeyPress = true;
                    // A search still pending on Enter runs immediately, so Enter acts on the
                    // current text and not on the previous list.
                    if (_timer.Enabled) { _timer.Stop(); Buscar(); aberta = _grid.Visible && _grid.Rows.Count > 0; }
                    if (aberta) { Confirmar(IndiceAtual()); return; }
                    // With no list open, an earlier choice is raised again instead of being
                    // treated as invalid.
                    if (TemSelecao) { Selecionado?.Invoke(ItemSelecionado); return; }

                    _txt.SelectAll();
                    Invalido?.Invoke();
                    break;

                case Keys.Down:
                    if (!aberta) break;
                    e.Handled = e.SuppressKeyPress = true;
                    // Wraps around: Down on the last row goes to row 0.
                    Selecionar((IndiceAtual() + 1) % _grid.Rows.Count);
                    break;

                case Keys.Up:
                    if (!aberta) break;
                    e.Handled = e.SuppressKeyPress = true;
                    // Up on row 0 wraps to the last row.
                    int anterior = IndiceAtual() - 1;
                    Selecionar(anterior < 0 ? _grid.Rows.Count - 1 : anterior);
                    break;

                case Keys.Escape:
                    if (!aberta) break;
                    e.Handled = e.SuppressKeyPress = true;
                    Esconder();
                    break;
            }
        }

        private void Txt_Leave(object sender, EventArgs e)
        {
            // BeginInvoke needs a window handle.
            if (!_txt.IsHandleCreated) return;
            // Deferred so a click on the grid can take focus first. If the grid now has focus, the
            // popup stays open.
            _txt.BeginInvoke(new MethodInvoker(() =>
            {
                if (_txt.IsDisposed || _grid.IsDisposed) return;
                if (!_grid.Focused) Esconder();
            }));
        }

        private void Confirmar(int indice)
        {
            if (indice < 0 || indice >= _grid.Rows.Count) return;
            // Only rows bound to a DataRowView can be confirmed.
            if (!(_grid.Rows[indice].DataBoundItem is DataRowView linha)) return;

            ItemSelecionado = linha.Row;

            // Blocked so writing the text does not null ItemSelecionado again or start a new
            // search.
            _bloquear = true;
            _txt.Text = linha.Row[ColunaTexto].ToString().TrimEnd();
            _bloquear = false;

            Esconder();
            _txt.Focus();
            _txt.SelectAll();
            // Raised last, so handlers see the final text, focus and selection.
            Selecionado?.Invoke(ItemSelecionado);
        }

        private void Selecionar(int indice)
        {
            if (indice < 0 || indice >= _grid.Rows.Count) return;
            _grid.ClearSelection();
            _grid.Rows[indice].Selected = true;
            // CurrentCell cannot be a hidden cell, so it is set on the first visible column.
            _grid.CurrentCell = _grid.Rows[indice].Cells[FirstVisibleColumn()];
        }
        /// <summary>
        /// No selected row counts as row 0.
        /// </summary>
        private int IndiceAtual() => _grid.SelectedRows.Count > 0 ? _grid.SelectedRows[0].Index : 0;

        private int FirstVisibleColumn()
        {
            foreach (DataGridViewColumn c in _grid.Columns)
                if (c.Visible) return c.Index;
            return 0;
        }

        private void Esconder()
        {
            _timer.Stop();
            _grid.Visible = false;
        }

        /// <summary>
        /// O DataGridView precisa ser filho do Form (não do painel que contém o TextBox),
        /// senão o BringToFront briga com os outros controles do mesmo container e a lista
        /// fica abaixo deles.
        /// </summary>
        private void GarantirNoForm()
        {
            // Attached only once; later calls keep the existing parent.
            if (_grid.Parent != null) return;

            Form f = _txt.FindForm();
            if (f == null) throw new InvalidOperationException("O TextBox precisa estar em um Form.");

            // Copies the text box font so the list text matches the field.
            _grid.Font = _txt.Font;
            f.Controls.Add(_grid);
        }

        /// <summary>
        /// Ancora-se no TextBox, não no painel. Como o grid agora vive no Form, a
        /// posição tem que ser em coordenadas do Form.
        /// </summary>
        private void Posicionar(int linhas)
        {
            // Location is relative to the text box's parent. Going through screen coordinates
            // gives form coordinates at any nesting depth.
            var pt = _txt.FindForm().PointToClient(_txt.Parent.PointToScreen(_txt.Location));

            // Example: 20 rows, 15 visible, row height 22 gives 15 * 22 + 2 = 332 px. The +2
            // covers the border, and the rest scrolls.
            int altura = Math.Min(linhas, MaxLinhasVisiveis) * _grid.RowTemplate.Height + 2;
            _grid.Location = new Point(pt.X, pt.Y + _txt.Height);
            _grid.Width = LarguraPopup ?? _txt.Width;
            _grid.Height = altura;
        }
    }
}
