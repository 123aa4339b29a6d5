/*
 * Registers a WhatsApp chat's phone number on a chosen customer (in cel) or supplier (in cel, or
 * in cel2 when cel is already filled). Executar strips the number with ParaCadastro and checks
 * where it is already registered. It then opens Dialogo, which loads people through Carregar and
 * filters them as the user types. Executar confirms a duplicate registration if needed and hands
 * the choice to Gravar, which picks the column, asks whether to append or replace an existing
 * number, and runs the UPDATE.
 */
using System.Windows.Forms;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

/// <summary>
/// Cadastra o numero de uma conversa do WhatsApp no cliente ou no fornecedor escolhido, pra a pessoa
/// ser reconhecida pelo numero.
/// </summary>
/// <remarks>
/// A janela deixa escolher entre cliente e fornecedor e procurar a pessoa por nome ou codigo.
/// </remarks>
internal static class RegistrarNumero
{
    /// <summary>So os digitos do numero, sem o 55 do pais na frente, pra guardar sempre igual.</summary>
    public static string ParaCadastro(string numeroWhats)
    {
        string dgt = PedidoServico.SoDigitos(numeroWhats);
        // Only a result of 12 or more characters loses a leading 55. For example, 5511987654321
        // becomes 11987654321, while a 10- or 11-digit local number is kept as is.
        if (dgt.Length >= 12 && dgt.StartsWith("55")) dgt = dgt[2..];
        return dgt;
    }

    /// <summary>
    /// 10 digits give (11)3333-4444 and 11 digits give (11)98765-4321. Any other length is returned
    /// unchanged.
    /// </summary>
    private static string Formatar(string d) => d.Length switch
    {
        10 => $"({d[0..2]}){d[2..6]}-{d[6..]}",
        11 => $"({d[0..2]}){d[2..7]}-{d[7..]}",
        _  => d,
    };

    /// <summary>Os clientes ou os fornecedores cadastrados, pra escolher em quem amarrar o numero.</summary>
    private static List<Pessoa> Carregar(AlvoCadastro alvo)
    {
        var lst = new List<Pessoa>();
        // Customers come without a second phone, so their Cel2 is always empty. Suppliers read
        // both cel columns and turn NULL into an empty string.
        if (alvo == AlvoCadastro.Cliente) {
            foreach ((int cod, string nome, string cel) in PedidoServico.CarregarClientes())
                lst.Add(new Pessoa(cod, nome, cel, ""));
        } else {
            var dt = MySql.ReadMySql("select codigo,nome,cel,cel2 from fornecedores", 1);
            foreach (System.Data.DataRow r in dt.Rows)
                lst.Add(new Pessoa(
                    Convert.ToInt32(r["codigo"]),
                    Convert.ToString(r["nome"]) ?? "",
                    r["cel"] == DBNull.Value ? "" : Convert.ToString(r["cel"]) ?? "",
                    r["cel2"] == DBNull.Value ? "" : Convert.ToString(r["cel2"]) ?? ""));
        }
        return lst;
    }

    /// <summary>Mostra a janela e registra o numero no cliente ou fornecedor escolhido.</summary>
    /// <param name="inicial">Se a janela abre com cliente ou com fornecedor marcado.</param>
    public static bool Executar(IWin32Window? dono, string numeroWhats, string nomeConversa, AlvoCadastro inicial = AlvoCadastro.Cliente)
    {
        string dgt = ParaCadastro(numeroWhats);
        // Anything shorter than 8 digits is rejected before the dialog opens, so Gravar never
        // receives it from this path.
        if (dgt.Length < 8) {
            MessageBox.Show("Essa conversa não tem um número de telefone válido.", "Registrar número", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }
        // The existing registration is used twice: as the text shown in the dialog and for the
        // duplicate check after the choice.
        var ja = AgendaContatos.Classificar(dgt);
        using var f = new Dialogo(Formatar(dgt), nomeConversa, ja, inicial);
        // Closing with Escape or the window button leaves DialogResult other than OK, so nothing
        // is written.
        if (f.ShowDialog(dono) != DialogResult.OK || f.Escolhido is null) return false;
        var escolhido = f.Escolhido;
        var alvo = f.Alvo;

        // Only a registration on the same side as the chosen target counts. A number already on a
        // customer gives no question when it is saved to a supplier.
        if (alvo == AlvoCadastro.Cliente ? ja.CodCliente.HasValue : ja.CodFornecedor.HasValue) {
            int cod = alvo == AlvoCadastro.Cliente ? ja.CodCliente!.Value : ja.CodFornecedor!.Value;
            // Choosing the same code that already holds the number skips the question, and Gravar
            // then reports it as already registered.
            if (cod != escolhido.Codigo &&
                MessageBox.Show($"Esse número já está cadastrado em \"{ja.Nome}\".\nRegistrar também em \"{escolhido.Nome}\"?",
                                "Número já cadastrado", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return false;
        }
        return Gravar(alvo, escolhido.Codigo, escolhido.Nome,
                      escolhido.Cel, escolhido.Cel2, dgt);
    }

    /// <summary>
    /// Grava o numero do WhatsApp num cliente, na coluna <c>cel</c>. Pra fornecedor use a
    /// sobrecarga com <paramref name="alvo"/>.
    /// </summary>
    public static bool Gravar(int codigo, string apelido, string celAtual, string numeroWhats)
        => Gravar(AlvoCadastro.Cliente, codigo, apelido, celAtual, "", numeroWhats);

    /// <summary>
    /// Grava o numero do WhatsApp no cliente (coluna <c>cel</c>) ou no fornecedor (<c>cel</c>, ou <c>cel2</c>
    /// se o <c>cel</c> ja esta preenchido). Se a coluna ja tem outro numero, pergunta se acrescenta ou troca.
    /// </summary>
    public static bool Gravar(AlvoCadastro alvo, int codigo, string nome, string celAtual, string cel2Atual, string numeroWhats)
    {
        string digitos = ParaCadastro(numeroWhats);
        string valor = Formatar(digitos);
        string cel = (celAtual ?? "").Trim(), cel2 = (cel2Atual ?? "").Trim();
        // Both columns are checked even when only one will be written. A number already present
        // returns true, so callers treat it as success without an UPDATE.
        if (PedidoServico.CelularContem(cel, digitos) || PedidoServico.CelularContem(cel2, digitos)) {
            MessageBox.Show($"\"{nome}\" já tem esse número cadastrado.", "Registrar número", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }
        string tabela = alvo == AlvoCadastro.Cliente ? "clientes" : "fornecedores";
        // Cliente grava sempre em cel; fornecedor que ja tem cel recebe o numero em cel2.
        string coluna = "cel";
        string atual = cel;
        // A supplier whose cel has at least 8 digits gets the new number in cel2. For example, cel
        // (11)3333-4444 with an empty cel2 writes cel2 with no question.
        if (alvo == AlvoCadastro.Fornecedor && PedidoServico.SoDigitos(cel).Length >= 8) {
            coluna = "cel2";
            atual = cel2;
        }
        string novo = valor;
        // The question appears only when the chosen column already holds 8 or more digits. Yes
        // stores "old / new", No overwrites, and Cancel returns false.
        if (PedidoServico.SoDigitos(atual).Length >= 8) {
            var r = MessageBox.Show(
                $"\"{nome}\" já tem o celular {atual}.\n\n" +
                "Sim = acrescentar este número ao lado do atual\n" +
                "Não = trocar pelo novo\n" +
                "Cancelar = não mexer",
                "Já tem celular", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (r == DialogResult.Cancel) return false;
            if (r == DialogResult.Yes) novo = $"{atual} / {valor}";
        }
        // A failed write returns false with no message from this method, and the success message
        // is skipped.
        if (!MySql.WriteMySql($"UPDATE {tabela} SET {coluna} = '{novo.Replace("'", "''")}' WHERE codigo = {codigo}", 1)) return false;
        MessageBox.Show($"Número {valor} registrado para \"{nome}\" ({(alvo == AlvoCadastro.Cliente ? "cliente" : "fornecedor")}).",
                        "Registrar número", MessageBoxButtons.OK, MessageBoxIcon.Information);
        return true;
    }

    internal sealed record Pessoa(int Codigo, string Nome, string Cel, string Cel2);

    /// <summary>
    /// Modal picker. It reports the selected person through Escolhido, which stays null until
    /// Escolher runs, and the target through Alvo.
    /// </summary>
    private sealed class Dialogo : Form
    {
        public Pessoa? Escolhido { get; private set; }
        public AlvoCadastro Alvo => rbForn.Checked ? AlvoCadastro.Fornecedor : AlvoCadastro.Cliente;

        private List<Pessoa> todos = new();
        private readonly TextBox busca = new() { Dock = DockStyle.Top, Font = new Font("Segoe UI", 12), BackColor = Color.FromArgb(32, 32, 32), ForeColor = Color.White };
        private readonly ListBox lista = new() { Dock = DockStyle.Fill, Font = new Font("Segoe UI", 11), BackColor = Color.White, IntegralHeight = false };
        private readonly Label aviso = new() { Dock = DockStyle.Top, Height = 74, ForeColor = Color.Gainsboro, Font = new Font("Segoe UI", 10), Padding = new Padding(8, 6, 8, 0) };
        private readonly Panel tipos = new() { Dock = DockStyle.Top, Height = 34 };
        private readonly RadioButton rbCliente = new() { Text = "Cliente (venda)", AutoSize = true, ForeColor = Color.White, Font = new Font("Segoe UI", 10.5f, FontStyle.Bold), Location = new Point(10, 6) };
        private readonly RadioButton rbForn = new() { Text = "Fornecedor (compra)", AutoSize = true, ForeColor = Color.White, Font = new Font("Segoe UI", 10.5f, FontStyle.Bold), Location = new Point(190, 6) };
        private readonly Button ok = new() { Text = "Registrar", Dock = DockStyle.Bottom, Height = 42, FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(0, 168, 132), ForeColor = Color.White, Font = new Font("Segoe UI", 10.5f, FontStyle.Bold) };

        private bool montando = true;
        private readonly string nomeConversa;

        public Dialogo(string numero, string nomeConversa, ContatoCadastro ja, AlvoCadastro inicial)
        {
            this.nomeConversa = nomeConversa;
            Text = "Registrar número";
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(500, 640);
            BackColor = Color.FromArgb(28, 28, 28);
            // KeyPreview lets the form's KeyDown see Escape even while the search box has focus.
            KeyPreview = true;
            ok.FlatAppearance.BorderSize = 0;

            string jaTexto = ja.Tipo == TipoContato.Desconhecido ? "Número ainda não cadastrado."
                             : "Já cadastrado como " + ja.Rotulo.ToLower() + ": " + ja.Nome;
            aviso.Text = $"Conversa: {nomeConversa}\nNúmero: {numero}\n{jaTexto}\nQuem usa esse número?";
            tipos.Controls.Add(rbCliente);
            tipos.Controls.Add(rbForn);

            // WinForms docks the last-added control first. So ok takes the bottom, then aviso,
            // tipos and busca stack from the top, and lista, added first, fills what remains.
            Controls.Add(lista);
            Controls.Add(busca);
            Controls.Add(tipos);
            Controls.Add(aviso);
            Controls.Add(ok);
            // Called after Size is set and the controls are added so that the scaling applies to
            // the intended size and to the bars and list.
            Tela.EscalarPorDpi(this);

            rbCliente.Checked = inicial == AlvoCadastro.Cliente;
            rbForn.Checked = inicial == AlvoCadastro.Fornecedor;
            // CheckedChanged fires on both radio buttons when the choice switches. The Checked
            // test makes the list reload once per switch.
            rbCliente.CheckedChanged += (_, _) => { if (rbCliente.Checked) Trocar(); };
            rbForn.CheckedChanged += (_, _) => { if (rbForn.Checked) Trocar(); };
            busca.TextChanged += (_, _) => Filtrar();
            lista.DoubleClick += (_, _) => Escolher();
            ok.Click += (_, _) => Escolher();
            busca.KeyDown += (_, e) => {
                if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; Escolher(); }
                else if (e.KeyCode == Keys.Down && lista.Items.Count > 0) {
                    e.SuppressKeyPress = true;
                    // With nothing selected SelectedIndex is -1, so Down selects the first item.
                    // The index is clamped to the ends of the list.
                    lista.SelectedIndex = Math.Min(lista.Items.Count - 1, lista.SelectedIndex + 1);
                } else if (e.KeyCode == Keys.Up && lista.Items.Count > 0) {
                    e.SuppressKeyPress = true;
                    lista.SelectedIndex = Math.Max(0, lista.SelectedIndex - 1);
                }
            };
            KeyDown += (_, e) => { if (e.KeyCode == Keys.Escape) Close(); };
            montando = false;
            // The initial load happens here because the handlers above fire only on later changes.
            Trocar();
            Shown += (_, _) => { busca.Focus(); busca.SelectAll(); };
        }

        /// <summary>Recarrega a lista no alvo escolhido e sugere o nome da conversa pra procurar.</summary>
        private void Trocar()
        {
            if (montando) return;
            // A load failure is shown and leaves an empty list instead of closing the dialog.
            try { todos = RegistrarNumero.Carregar(Alvo); }
            catch (Exception ex) {
                MessageBox.Show(ex.Message, "Registrar número", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                todos = new();
            }
            // Só sugere se o nome do chat tiver alguma letra.
            busca.Text = nomeConversa.Any(char.IsLetter) ? nomeConversa : "";
            Filtrar();
            // If the suggested name matches nobody, the search is cleared so the whole list
            // appears.
            if (lista.Items.Count == 0) {
                busca.Text = "";
                Filtrar();
            }
            busca.Focus();
            busca.SelectAll();
        }

        private void Filtrar()
        {
            // With an empty search there are no pieces, All is true for each person, and everyone
            // is listed.
            var pedacos = InterpretadorPedido.Norm(busca.Text).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            lista.BeginUpdate();
            lista.Items.Clear();
            foreach (var p in todos.OrderBy(p => p.Nome, StringComparer.CurrentCultureIgnoreCase)) {
                // The code is appended to the name, so typing part of a code also finds the
                // person. Every piece must appear somewhere in this text.
                string alvo = InterpretadorPedido.Norm(p.Nome + " " + p.Codigo);
                if (pedacos.All(alvo.Contains)) lista.Items.Add(new Item(p));
            }
            // Selecting the first item lets Enter in the search box register it right away.
            if (lista.Items.Count > 0) lista.SelectedIndex = 0;
            lista.EndUpdate();
        }

        private void Escolher()
        {
            if (lista.SelectedItem is not Item it) return;
            Escolhido = it.P;
            // Escolhido is set before DialogResult, so Executar sees the person once ShowDialog
            // returns OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        private sealed record Item(Pessoa P)
        {
            /// <summary>
            /// ListBox displays items through ToString, so this is the row text. The phone is added
            /// only when Cel is not blank.
            /// </summary>
            public override string ToString()
                => !string.IsNullOrWhiteSpace(P.Cel) ? $"{P.Codigo} - {P.Nome}   ({P.Cel.Trim()})" : $"{P.Codigo} - {P.Nome}";
        }
    }
}
