/*
 * A Windows Forms dialog for creating or editing price promotions, either for one customer or for
 * a comma-separated list of customers at once. The constructor picks the mode and then calls
 * Iniciar to wire events. On Load, any existing promotion is read into Promos, and selecting the
 * first group builds the grid. Grid edits go into two dictionaries: Promos holds promotional
 * prices and PrecosAlterados holds price corrections for a single customer. BtSalvar_Click turns
 * those dictionaries, not the visible rows, into one batch of SQL. InserindoProd stops the cell
 * handler from reacting to values the code writes itself.
 */
using System.Data;
using System.Globalization;
using System.Text.Json;

namespace BrinoNor.Promoçao
{
    /// <summary>
    /// Cadastro das promoções. Uma promoção é gravada POR CLIENTE na tabela Promocao.
    /// O usuário digita os preços promocionais; o grupo (CbGrupoProd) só serve de
    /// filtro de visualização e não é gravado.
    /// </summary>
    public class CadastroPromoção : Form
    {
        /// <summary>
        /// Used for display and for parsing, so 5.9m is shown as "5,90" and "5,90" parses back to
        /// 5.9.
        /// </summary>
        private static readonly CultureInfo Br = new("pt-BR");

        /// <summary>
        /// Each day code stored in DiasSemana is paired with a lambda that fetches its check box
        /// from a form instance, because a static array cannot reference instance fields. The array
        /// order sets the saved order: checking Friday and Monday gives "SEG,SEX".
        /// </summary>
        private static readonly (string Codigo, Func<CadastroPromoção, CheckBox> Caixa)[] Dias =
        {
            ("DOM", f => f.CbDomingo), ("SEG", f => f.CbSegunda), ("TER", f => f.CbTerça),
            ("QUA", f => f.CbQuarta), ("QUI", f => f.CbQuinta), ("SEX", f => f.CbSexta), ("SAB", f => f.CbSabado),
        };

        /// <summary>
        /// Set to true only after a successful write. It also tells the FormClosing handler not to
        /// ask for confirmation.
        /// </summary>
        public bool CadastrouEditou;

        /// <summary>
        /// While true, DgvPreços_CellValueChanged ignores cell changes. It starts true and becomes
        /// false at the end of the first grid load.
        /// </summary>
        private bool InserindoProd = true;
        /// <summary>
        /// Limits the pruning of Promos to the first grid load.
        /// </summary>
        private bool PrimeiraCarga = true;
        /// <summary>
        /// Set on any user edit in the grid, even one that is later undone. Only the closing prompt
        /// reads it.
        /// </summary>
        private bool Alterou;

        /// <summary>
        /// -1 and "" mean the field is unused. Single-customer mode is recognised by IdCliente &gt;
        /// 0 and multi-customer mode by ListIdCliente.Length &gt; 0.
        /// </summary>
        private readonly int IdPromoçao = -1;
        private readonly int IdCliente = -1;
        /// <summary>
        /// Comma-separated ids such as "12,15,30", placed as-is inside the in(...) clauses of the
        /// queries.
        /// </summary>
        private readonly string ListIdCliente = "";
        private readonly string ListIdPromoçao = "";

        // IdProd → preço promocional digitado
        private readonly Dictionary<int, decimal> Promos = new();
        // IdProd → preço novo do cliente (só faz sentido com 1 cliente)
        private readonly Dictionary<int, decimal> PrecosAlterados = new();

        /// <summary>Uma promoção de um cliente só.</summary>
        public CadastroPromoção(int IdCliente_, string NmCliente, int _IdProm = -1)
        {
            // Controls must exist before the lines below touch LbCliente and the grid columns.
            InitializeComponent();

            IdCliente = IdCliente_;
            IdPromoçao = _IdProm;
            LbCliente.Text = NmCliente;

            // com 1 cliente só, dá para corrigir também o preço atual do cliente
            DgvPreços.Columns["Preco"].ReadOnly = false;

            // Runs after the ids are assigned, because the title it sets depends on IdPromoçao.
            Iniciar();
        }

        /// <summary>Promoção de vários clientes de uma vez.</summary>
        public CadastroPromoção(string ListIdCliente_, string _ListIdPromoçao = "")
        {
            InitializeComponent();

            ListIdCliente = ListIdCliente_;
            ListIdPromoçao = _ListIdPromoçao;

            // Empty entries are skipped, so "3,7," counts as 2 customers.
            int qtd = ListIdCliente.Split(',', StringSplitOptions.RemoveEmptyEntries).Length;
            LbCliente.Text = $"{qtd} CLIENTES";
            // o preço de cada um é diferente; o que aparece é a média
            DgvPreços.Columns["Preco"].HeaderText = "PREÇO MÉDIO";

            // Runs after ListIdPromoçao is set, so the title can show editing mode.
            Iniciar();
        }

        #region Inicialização

        /// <summary>
        /// Called from both constructors. Sets styling, title and default dates, and attaches the
        /// handlers that are not wired in InitializeComponent.
        /// </summary>
        private void Iniciar()
        {
            Tela.EstilizarDialogo(this, BtSalvar, BtSair, Tela.Verde, false, true);
            Tela.EstilizarGrid(DgvPreços, true);

            // For example, a list "20,21" or an id of 5 gives "EDITAR PROMOÇÃO", while -1 with an
            // empty list gives "NOVA PROMOÇÃO".
            LbTitulo.Text = IdPromoçao > 0 || ListIdPromoçao.Length > 0 ? "EDITAR PROMOÇÃO" : "NOVA PROMOÇÃO";

            // se a venda já é feita para o dia seguinte, a promoção começa amanhã
            DateTime hoje = Conf.Config.ConfvendaCompra.ProximoDia ? DateTime.Today.AddDays(1) : DateTime.Today;
            // Both pickers start on the same day, giving a one-day period. When editing,
            // CarregarPromocaoExistente may replace these values.
            dateTimePicker1.Value = hoje;
            dateTimePicker2.Value = hoje;

            // dias da semana e período são mutuamente exclusivos
            RbSemana.CheckedChanged += (_, _) => PanelSemanas.Enabled = RbSemana.Checked;
            // RbSemana starts checked and PanelPeriodo starts disabled, so these two handlers keep
            // exactly one panel enabled from then on.
            RbPeriodo.CheckedChanged += (_, _) => PanelPeriodo.Enabled = RbPeriodo.Checked;

            // só pergunta se digitou alguma coisa e não salvou
            FormClosing += (s, e) =>
            {
                // A successful save sets CadastrouEditou before Close, so that path never shows
                // the prompt.
                if (CadastrouEditou || !Alterou)
                    return;

                // Any answer other than Yes cancels the close and keeps the typed prices.
                if (MessageBox.Show("Os preços digitados não foram salvos.\n\nSair mesmo assim?", "CalteNia avisa",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    e.Cancel = true;
            };

            // Refilters on every keystroke. Rows are hidden, not removed, so prices already typed
            // stay in Promos.
            TxtBuscar.TextChanged += (s, e) => Filtrar();

            // Enter/↓ na busca leva para a 1ª linha visível, que é onde o preço é digitado
            TxtBuscar.KeyDown += (s, e) =>
            {
                // Every other key passes through to the text box unchanged.
                if (e.KeyCode is not (Keys.Enter or Keys.Down))
                    return;
                // Stops the key from also being processed by the text box once focus moves to the
                // grid.
                e.SuppressKeyPress = true;
                IrParaPromocao();
            };
        }

        /// <summary>
        /// Promos must be filled before the group combo selects index 0, because that selection
        /// loads the grid, which reads Promos to fill and sort the promotion column.
        /// </summary>
        private void CadastroPromoção_Load(object sender, EventArgs e)
        {
            CarregarPromocaoExistente();

            // o grupo é só um filtro de visualização
            CbGrupoProd.Items.Add("TODOS");
            CbGrupoProd.Items.AddRange(Conf.Config.ListGrupos.Select(x => x.Nome).ToArray());
            // Changing from -1 to 0 fires CbGrupoProd_SelectedIndexChanged, which performs the
            // first grid load.
            CbGrupoProd.SelectedIndex = 0;

            // Focus starts in the search box, so typing and then Enter goes directly to the first
            // matching row.
            TxtBuscar.Focus();
        }

        /// <summary>
        /// Traz a promoção que já existe para a tela ao editar. Com várias linhas, só
        /// preenche se todas tiverem os mesmos dias, datas e preços.
        /// </summary>
        private void CarregarPromocaoExistente()
        {
            // In single mode this is one id; in multi mode it is the comma-separated list of
            // promotion ids.
            string ids = IdPromoçao > 0 ? IdPromoçao.ToString() : ListIdPromoçao;

            // A new promotion has nothing to load.
            if (ids.Length == 0)
                return;

            DataTable promo = MySql.ReadMySql("select * from Promocao where Id in(" + ids + ")", 1);

            // On a read error or no rows, the form stays in its default new-promotion state.
            if (MySql.Error || promo.Columns.Count == 0 || promo.Rows.Count == 0)
                return;

            // preços e dias iguais nas linhas selecionadas → preenche a tela como uma só
            string? assinatura = null;
            // Every row is reduced to a signature made of days, dates and product prices.
            // IdCliente is left out so that rows belonging to different customers can match.
            foreach (DataRow row in promo.Rows)
            {
                var p = Ler(row);
                // Products are sorted by IdProd, so two rows with the same prices in a different
                // JSON order still give the same signature.
                string a = $"{row["DiasSemana"]}|{row["Inicio"]}|{row["Final"]}|" +
                    string.Join(";", p.Produtos.OrderBy(x => x.IdProd).Select(x => $"{x.IdProd}={x.Preco}"));

                // The first row sets the reference. At the first mismatch the method returns with
                // the pickers, days and Promos left as they were.
                if (assinatura == null)
                    assinatura = a;
                else if (assinatura != a)
                    return; // promoções diferentes: não preenche
            }

            // Every row matched, so the first row stands for all of them.
            DataRow r = promo.Rows[0];

            // A DBNull value converts to "", so a null DiasSemana is treated as period mode.
            string diasSemana = r["DiasSemana"]?.ToString() ?? "";
            if (diasSemana.Length > 0)
            {
                RbSemana.Checked = true;
                // Trim allows "SEG, SEX". Codes not found in Dias are ignored.
                foreach (string dia in diasSemana.Split(','))
                    foreach (var d in Dias)
                        if (dia.Trim() == d.Codigo)
                            d.Caixa(this).Checked = true;
            }
            else
            {
                RbPeriodo.Checked = true;
                dateTimePicker1.Value = Convert.ToDateTime(r["Inicio"]);
                dateTimePicker2.Value = Convert.ToDateTime(r["Final"]);
            }

            // Fills Promos from the first row's products. These values drive the promotion column
            // and the top-of-list ordering in the grid.
            foreach (var p in Ler(r).Produtos)
                Promos[p.IdProd] = p.Preco;
        }

        /// <summary>
        /// Deserializes the Precos JSON column. An empty or malformed value makes the serializer
        /// throw, and the catch returns an empty JsonPromocao instead.
        /// </summary>
        private static JsonPromocao Ler(DataRow row)
        {
            try
            {
                return JsonSerializer.Deserialize<JsonPromocao>(row["Precos"]?.ToString() ?? "") ?? new JsonPromocao();
            }
            catch
            {
                return new JsonPromocao();
            }
        }

        #endregion

        #region Lista de produtos

        private void CbGrupoProd_SelectedIndexChanged(object? sender, EventArgs e)
        {
            // Commits any cell still being edited, so its value reaches Promos or PrecosAlterados
            // before the rows are cleared.
            DgvPreços.EndEdit();

            // com um cliente só, mostra os preços dele; com vários, a média dos preços
            string grupo = "";
            // For example, index 3 filters by ListGrupos[2].Id, while index 0 applies no group
            // filter.
            if (CbGrupoProd.SelectedIndex > 0)
                grupo = $"and Grupo = {Conf.Config.ListGrupos[CbGrupoProd.SelectedIndex - 1].Id}";

            // With one customer this shows that customer's own prices. With several, it groups by
            // product and averages only over the listed customers that have a price row for it,
            // rounded to two places.
            var dt = MySql.ReadMySql(IdCliente > 0
                ? "select IdProd,precosClientes.Preco as 'Preco',Descricao from precosClientes join produtos on precosClientes.IdProd = produtos.codigo" +
                  $" where IdCliente = {IdCliente} {grupo} order by Descricao"
                : "select IdProd,round(avg(precosClientes.Preco),2) as 'Preco',Descricao from precosClientes join produtos on precosClientes.IdProd = produtos.codigo" +
                  $" where IdCliente in({ListIdCliente}) {grupo} group by IdProd order by Descricao", 1);

            // On error the grid keeps whatever rows it already had.
            if (MySql.Error || dt.Columns.Count == 0)
                return;

            // Suppresses the cell handler while rows are rebuilt, so loading does not count as a
            // user edit.
            InserindoProd = true;
            DgvPreços.SuspendLayout();

            DgvPreços.Rows.Clear();

            // já promocionados sobem pro topo
            foreach (DataRow row in dt.Rows.Cast<DataRow>().OrderBy(r => !Promos.ContainsKey(Convert.ToInt32(r["IdProd"]))))
            {
                // A correction typed earlier takes priority over the database value, so it
                // survives a change of group. A null price is shown as 0,00.
                int idProd = Convert.ToInt32(row["IdProd"]);
                decimal preco = PrecosAlterados.TryGetValue(idProd, out var alterado)
                    ? alterado
                    : row["Preco"] == DBNull.Value ? 0m : Convert.ToDecimal(row["Preco"]);

                // Values are given in column order: Promocao, Descrição, Preco, IdProd, PreçoAnt.
                // A promotion of 4.5 appears as "4,50", and a product without one gets an empty
                // cell.
                DgvPreços.Rows.Add(
                    Promos.TryGetValue(idProd, out var promo) ? promo.ToString("0.00", Br) : "",
                    row["Descricao"]?.ToString(),
                    preco.ToString("0.00", Br),
                    idProd.ToString(),
                    "");
            }

            DgvPreços.ResumeLayout();
            InserindoProd = false;

            // na 1ª carga com "TODOS", descarta as promoções de produtos que não estão na lista
            if (PrimeiraCarga && CbGrupoProd.SelectedIndex == 0)
            {
                var existentes = dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["IdProd"])).ToHashSet();
                foreach (int k in Promos.Keys.Where(k => !existentes.Contains(k)).ToList())
                    Promos.Remove(k);
            }

            PrimeiraCarga = false;

            // Reapplies the current search text to the freshly built rows.
            Filtrar();
            DgvPreços.ClearSelection();
        }

        /// <summary>Esconde os produtos que não casam com o texto da busca — a linha some, mas o preço já digitado fica em Promos.</summary>
        private void Filtrar()
        {
            string busca = TxtBuscar.Text.Trim();

            // Clears the current cell so that no hidden row keeps the cursor.
            DgvPreços.CurrentCell = null;

            foreach (DataGridViewRow row in DgvPreços.Rows)
            {
                // A case-insensitive substring match on the description. An empty search shows
                // every row.
                row.Visible = busca.Length == 0 || (row.Cells["Descrição"].Value?.ToString() ?? "")
                    .Contains(busca, StringComparison.CurrentCultureIgnoreCase);
            }
        }

        private void IrParaPromocao()
        {
            // Takes the first visible row, which after the top-of-list ordering may be an
            // already-promoted product. If nothing is visible, it does nothing.
            var row = DgvPreços.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Visible);
            if (row == null)
                return;

            DgvPreços.Focus();
            DgvPreços.CurrentCell = row.Cells["Promocao"];
            // Opens the editor with its text selected, so typing replaces the old value.
            DgvPreços.BeginEdit(true);
        }

        /// <summary>Aceita "5,90" e "5.90". Vazio ou negativo não é número válido.</summary>
        private static bool Numero(object? v, out decimal valor)
        {
            // Examples: "5.90" has one dot and no comma, so it becomes "5,90" and then 5.90.
            // "1.234,50" keeps its dots as group separators and gives 1234.50. "-2" parses but
            // fails the >= 0 test.
            valor = 0;
            string s = v?.ToString()?.Trim() ?? "";

            // sem vírgula e com um ponto só, o ponto é a vírgula decimal
            if (!s.Contains(',') && s.Count(c => c == '.') == 1)
                s = s.Replace('.', ',');

            return s.Length > 0 && decimal.TryParse(s, NumberStyles.Number, Br, out valor) && valor >= 0;
        }

        private void DgvPreços_CellValueChanged(object? sender, DataGridViewCellEventArgs e)
        {
            // Ignores changes made by the code and any event with no data row.
            if (InserindoProd || e.RowIndex < 0)
                return;

            var cell = DgvPreços[e.ColumnIndex, e.RowIndex];
            // The product id is read from the hidden IdProd column of the same row.
            int idProd = Convert.ToInt32(DgvPreços["IdProd", e.RowIndex].Value);
            string coluna = DgvPreços.Columns[e.ColumnIndex].Name;

            // The handler writes cell.Value below, which would fire this event again. The finally
            // block releases the flag even if something throws.
            InserindoProd = true;
            try
            {
                Alterou = true;

                if (coluna == "Promocao")
                {
                    // A promotion must be above zero. For example, "3.5" is stored as 3.5 and
                    // shown as "3,50", while "0", text or an empty cell removes the product from
                    // Promos.
                    if (Numero(cell.Value, out decimal preco) && preco > 0)
                    {
                        Promos[idProd] = preco;
                        cell.Value = preco.ToString("0.00", Br);
                    }
                    else
                    {
                        // apagar a célula apaga a promoção
                        Promos.Remove(idProd);
                        cell.Value = "";
                    }
                }
                else if (coluna == "Preco" && IdCliente > 0)
                {
                    // o preço atual do cliente, não a promoção
                    if (Numero(cell.Value, out decimal preco))
                    {
                        // Unlike a promotion, a corrected price may be zero. The Preco column is
                        // editable only in single mode, because the constructor unlocks it there.
                        PrecosAlterados[idProd] = preco;
                        cell.Value = preco.ToString("0.00", Br);
                    }
                    else
                    {
                        // Invalid input restores the last correction or, if none exists, the price
                        // currently in the database.
                        cell.Value = PrecosAlterados.TryGetValue(idProd, out var p) ? p.ToString("0.00", Br) : PrecoOriginal(idProd);
                    }
                }
            }
            finally
            {
                InserindoProd = false;
            }
        }

        /// <summary>
        /// Reads this customer's current database price for the product, formatted with a comma. A
        /// missing or null price gives "0,00".
        /// </summary>
        private string PrecoOriginal(int idProd)
        {
            var dt = MySql.ReadMySql($"select preco from precosClientes where IdCliente = {IdCliente} and IdProd = {idProd}", 1);
            return dt.Columns.Count > 0 && dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value
                ? Convert.ToDecimal(dt.Rows[0][0]).ToString("0.00", Br)
                : "0,00";
        }

        #endregion

        #region Salvar

        private void BtSalvar_Click(object? sender, EventArgs e)
        {
            // Commits any pending cell edit, so its value is in the dictionaries before they are
            // read.
            DgvPreços.EndEdit();

            string diasSemana = "";
            if (RbSemana.Checked)
            {
                // Day codes are joined in Dias order. With no day checked the save stops here.
                diasSemana = string.Join(",", Dias.Where(d => d.Caixa(this).Checked).Select(d => d.Codigo));

                if (diasSemana.Length == 0)
                {
                    Global.Aviso("Você deve selecionar pelo menos 1 dia da semana");
                    return;
                }
            }
            else if (dateTimePicker2.Value.Date < dateTimePicker1.Value.Date)
            {
                // Start and end on the same day are accepted; only an end before the start is
                // rejected.
                Global.Aviso("A data final é antes da data de começo.");
                return;
            }

            // Only Promos counts here, so a save that holds nothing but price corrections is
            // refused.
            if (Promos.Count == 0)
            {
                Global.Aviso("Não há preços promocionais");
                return;
            }

            // Multi mode uses the parsed list, and single mode wraps IdCliente in a one-element
            // list.
            List<int> ListClientes = ListIdCliente.Length > 0
                ? ListIdCliente.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToInt32(x)).ToList()
                : new List<int> { IdCliente };

            // ISO dates ready to be placed in the SQL text.
            string inicio = dateTimePicker1.Value.ToString("yyyy-MM-dd");
            string final = dateTimePicker2.Value.ToString("yyyy-MM-dd");

            bool JaExiste = IdPromoçao > 0 || ListIdPromoçao.Length > 0;
            string sql = "";

            // preço alterado do cliente (1 cliente só)
            if (IdCliente > 0)
            {
                // Corrections exist only in single mode. InvariantCulture writes 5,90 as "5.90",
                // the decimal point form that SQL expects.
                foreach (var (idProd, preco) in PrecosAlterados)
                    sql += $"update precosClientes set preco = {preco.ToString(CultureInfo.InvariantCulture)} where IdProd = {idProd} and IdCliente = {IdCliente};";
            }

            foreach (int idCliente in ListClientes)
            {
                // Each customer gets the same product list under its own IdCliente. The JSON
                // passes through Tela.Sql before being placed between quotes.
                string precos = Tela.Sql(JsonSerializer.Serialize(new JsonPromocao
                {
                    IdCliente = idCliente,
                    Produtos = Promos.Select(p => new ProdutosJson { IdProd = p.Key, Preco = p.Value }).ToList(),
                }));

                // For example, customer 7 with the list "20,21" gives "where IdCliente = 7 and Id
                // in(20,21)". This clause is used only by the update statements.
                string onde = ListIdCliente.Length > 0
                    ? $" where IdCliente = {idCliente} and Id in({ListIdPromoçao});"
                    : $" where Id = {IdPromoçao};";

                // An update clears the other mode: weekday mode writes '3000-01-01' to Inicio and
                // Final, and period mode empties DiasSemana. Inserts leave the unused columns to
                // their database defaults.
                if (RbSemana.Checked)
                    sql += JaExiste
                        ? $"update Promocao set Precos='{precos}',DiasSemana='{diasSemana}',Inicio='3000-01-01',Final='3000-01-01'{onde}"
                        : $"insert into Promocao(IdCliente,Precos,DiasSemana)value({idCliente},'{precos}','{diasSemana}');";
                else
                    sql += JaExiste
                        ? $"update Promocao set Precos='{precos}',Inicio='{inicio}',Final='{final}',DiasSemana=''{onde}"
                        : $"insert into Promocao(IdCliente,Precos,Inicio,Final)value({idCliente},'{precos}','{inicio}','{final}');";
            }

            // All statements go to the database as a single batch. If the write fails, the form
            // stays open with everything typed.
            if (!MySql.WriteMySql(sql, 1))
                return;

            Global.Aviso("Salvo com sucesso");
            // Must be set before Close, so the FormClosing handler skips its prompt.
            CadastrouEditou = true;
            Close();
        }

        /// <summary>
        /// Goes through the FormClosing prompt when prices were typed but not saved.
        /// </summary>
        private void BtSair_Click(object? sender, EventArgs e) => Close();

        #endregion

        #region Layout

        private System.ComponentModel.IContainer? components;
        private Panel panel1 = null!;
        private Label LbTitulo = null!;
        private Label LbCliente = null!;
        private Label label3 = null!;
        private TextBox TxtBuscar = null!;
        private Label label4 = null!;
        private ComboBox CbGrupoProd = null!;
        /// <summary>
        /// The grid's columns. Their Name values ("Promocao", "Descrição", "Preco", "IdProd") are
        /// the keys used to look up cells and columns throughout the form.
        /// </summary>
        private DataGridViewTextBoxColumn Promocao = null!;
        private DataGridViewTextBoxColumn Descrição = null!;
        private DataGridViewTextBoxColumn Preco = null!;
        private DataGridViewTextBoxColumn IdProd = null!;
        private DataGridViewTextBoxColumn PreçoAnt = null!;
        private DataGridView DgvPreços = null!;
        private Label LbDica = null!;
        private Label label5 = null!;
        private Panel PanelTipo = null!;
        private RadioButton RbSemana = null!;
        private RadioButton RbPeriodo = null!;
        private Panel PanelSemanas = null!;
        private CheckBox CbDomingo = null!;
        private CheckBox CbSegunda = null!;
        private CheckBox CbTerça = null!;
        private CheckBox CbQuarta = null!;
        private CheckBox CbQuinta = null!;
        private CheckBox CbSexta = null!;
        private CheckBox CbSabado = null!;
        private Panel PanelPeriodo = null!;
        private Label label1 = null!;
        private DateTimePicker dateTimePicker1 = null!;
        private Label label2 = null!;
        private DateTimePicker dateTimePicker2 = null!;
        private Button BtSair = null!;
        private Button BtSalvar = null!;

        protected override void Dispose(bool disposing)
        {
            // Releases the components container only on an explicit Dispose, then lets the base
            // class release the controls.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Styles a radio button or check box drawn as a button. The flat CheckedBackColor is the
        /// only visual sign of the checked state.
        /// </summary>
        private static void EstilizarBotaoDia(ButtonBase bt, Color marcado)
        {
            bt.BackColor = Color.FromArgb(45, 45, 48);
            bt.FlatAppearance.BorderSize = 0;
            bt.FlatAppearance.CheckedBackColor = marcado;
            bt.FlatStyle = FlatStyle.Flat;
            bt.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
            bt.ForeColor = Color.White;
            bt.TextAlign = ContentAlignment.MiddleCenter;
            bt.UseVisualStyleBackColor = false;
        }

        /// <summary>
        /// Builds the layout and wires the Load, group-change, cell-change and button handlers. It
        /// also sets RbSemana checked and PanelPeriodo disabled as the starting state that the
        /// Iniciar handlers then maintain.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var estiloPromocao = new DataGridViewCellStyle();
            var estiloPreco = new DataGridViewCellStyle();
            panel1 = new Panel();
            LbTitulo = new Label();
            LbCliente = new Label();
            label3 = new Label();
            TxtBuscar = new TextBox();
            label4 = new Label();
            CbGrupoProd = new ComboBox();
            Promocao = new DataGridViewTextBoxColumn();
            Descrição = new DataGridViewTextBoxColumn();
            Preco = new DataGridViewTextBoxColumn();
            IdProd = new DataGridViewTextBoxColumn();
            PreçoAnt = new DataGridViewTextBoxColumn();
            DgvPreços = new DataGridView();
            LbDica = new Label();
            label5 = new Label();
            PanelTipo = new Panel();
            RbSemana = new RadioButton();
            RbPeriodo = new RadioButton();
            PanelSemanas = new Panel();
            CbDomingo = new CheckBox();
            CbSegunda = new CheckBox();
            CbTerça = new CheckBox();
            CbQuarta = new CheckBox();
            CbQuinta = new CheckBox();
            CbSexta = new CheckBox();
            CbSabado = new CheckBox();
            PanelPeriodo = new Panel();
            label1 = new Label();
            dateTimePicker1 = new DateTimePicker();
            label2 = new Label();
            dateTimePicker2 = new DateTimePicker();
            BtSair = new Button();
            BtSalvar = new Button();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DgvPreços).BeginInit();
            PanelTipo.SuspendLayout();
            PanelSemanas.SuspendLayout();
            PanelPeriodo.SuspendLayout();
            SuspendLayout();

            estiloPromocao.Alignment = DataGridViewContentAlignment.MiddleRight;
            estiloPromocao.Font = new Font("Segoe UI", 10.5f, FontStyle.Bold);
            estiloPromocao.ForeColor = Color.FromArgb(22, 128, 61);
            estiloPreco.Alignment = DataGridViewContentAlignment.MiddleRight;

            // panel1
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(LbCliente);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(TxtBuscar);
            panel1.Controls.Add(label4);
            panel1.Controls.Add(CbGrupoProd);
            panel1.Controls.Add(DgvPreços);
            panel1.Controls.Add(LbDica);
            panel1.Controls.Add(label5);
            panel1.Controls.Add(PanelTipo);
            panel1.Controls.Add(PanelSemanas);
            panel1.Controls.Add(PanelPeriodo);
            panel1.Controls.Add(BtSair);
            panel1.Controls.Add(BtSalvar);
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Location = new Point(2, 2);
            panel1.Size = new Size(900, 620);
            panel1.TabIndex = 0;
            panel1.Name = "panel1";

            // LbTitulo
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Text = "PROMOÇÃO";
            LbTitulo.Name = "LbTitulo";

            // LbCliente
            LbCliente.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
            LbCliente.ForeColor = Color.FromArgb(110, 170, 255);
            LbCliente.Location = new Point(16, 42);
            LbCliente.Size = new Size(868, 28);
            LbCliente.Text = "";
            LbCliente.AutoEllipsis = true;
            LbCliente.Name = "LbCliente";

            // label3
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9f);
            label3.ForeColor = Color.Silver;
            label3.Location = new Point(16, 80);
            label3.Text = "BUSCAR PRODUTO";
            label3.Name = "label3";

            // TxtBuscar
            TxtBuscar.BackColor = Color.White;
            TxtBuscar.BorderStyle = BorderStyle.FixedSingle;
            TxtBuscar.Font = new Font("Segoe UI", 12f);
            TxtBuscar.Location = new Point(14, 98);
            TxtBuscar.Size = new Size(330, 34);
            TxtBuscar.TabIndex = 0;
            TxtBuscar.CharacterCasing = CharacterCasing.Upper;
            TxtBuscar.Name = "TxtBuscar";

            // label4
            label4.AutoSize = true;
            label4.Font = new Font("Segoe UI", 9f);
            label4.ForeColor = Color.Silver;
            label4.Location = new Point(356, 80);
            label4.Text = "GRUPO";
            label4.Name = "label4";

            // CbGrupoProd
            CbGrupoProd.DropDownStyle = ComboBoxStyle.DropDownList;
            CbGrupoProd.Font = new Font("Segoe UI", 12f);
            CbGrupoProd.FormattingEnabled = true;
            CbGrupoProd.Location = new Point(354, 98);
            CbGrupoProd.Size = new Size(220, 36);
            CbGrupoProd.TabIndex = 1;
            CbGrupoProd.SelectedIndexChanged += CbGrupoProd_SelectedIndexChanged;
            CbGrupoProd.Name = "CbGrupoProd";

            // Promocao
            Promocao.DefaultCellStyle = estiloPromocao;
            Promocao.HeaderText = "PROMOÇÃO";
            Promocao.MinimumWidth = 6;
            Promocao.SortMode = DataGridViewColumnSortMode.NotSortable;
            Promocao.Width = 120;
            Promocao.MaxInputLength = 12;
            Promocao.Name = "Promocao";

            // Descrição
            Descrição.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Descrição.HeaderText = "DESCRIÇÃO";
            Descrição.MinimumWidth = 160;
            Descrição.ReadOnly = true;
            Descrição.SortMode = DataGridViewColumnSortMode.NotSortable;
            Descrição.Name = "Descrição";

            // Preco
            Preco.DefaultCellStyle = estiloPreco;
            Preco.HeaderText = "PREÇO ATUAL";
            Preco.MinimumWidth = 6;
            Preco.ReadOnly = true;
            Preco.SortMode = DataGridViewColumnSortMode.NotSortable;
            Preco.Width = 120;
            Preco.MaxInputLength = 12;
            Preco.Name = "Preco";

            // IdProd
            IdProd.HeaderText = "IdProd";
            IdProd.MinimumWidth = 6;
            IdProd.ReadOnly = true;
            IdProd.SortMode = DataGridViewColumnSortMode.NotSortable;
            IdProd.Visible = false;
            IdProd.Width = 60;
            IdProd.Name = "IdProd";

            // PreçoAnt
            PreçoAnt.HeaderText = "PreçoAnt";
            PreçoAnt.MinimumWidth = 6;
            PreçoAnt.ReadOnly = true;
            PreçoAnt.SortMode = DataGridViewColumnSortMode.NotSortable;
            PreçoAnt.Visible = false;
            PreçoAnt.Width = 60;
            PreçoAnt.Name = "PreçoAnt";

            // DgvPreços
            DgvPreços.AllowUserToAddRows = false;
            DgvPreços.AllowUserToDeleteRows = false;
            DgvPreços.AllowUserToResizeRows = false;
            DgvPreços.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvPreços.Columns.AddRange(new DataGridViewColumn[] { Promocao, Descrição, Preco, IdProd, PreçoAnt });
            DgvPreços.Location = new Point(14, 146);
            DgvPreços.MultiSelect = false;
            DgvPreços.RowHeadersVisible = false;
            DgvPreços.RowHeadersWidth = 45;
            DgvPreços.SelectionMode = DataGridViewSelectionMode.CellSelect;
            DgvPreços.Size = new Size(560, 400);
            DgvPreços.TabIndex = 2;
            DgvPreços.CellValueChanged += DgvPreços_CellValueChanged;
            DgvPreços.Name = "DgvPreços";

            // LbDica
            LbDica.Font = new Font("Segoe UI", 9f);
            LbDica.ForeColor = Color.Gray;
            LbDica.Location = new Point(14, 552);
            LbDica.Size = new Size(560, 56);
            LbDica.Text = "Digite o preço da promoção na 1ª coluna (vazio = fica de fora). Com um cliente só, o preço atual também pode ser corrigido.";
            LbDica.Name = "LbDica";

            // label5
            label5.AutoSize = true;
            label5.Font = new Font("Segoe UI", 9f);
            label5.ForeColor = Color.Silver;
            label5.Location = new Point(592, 80);
            label5.Text = "QUANDO VALE";
            label5.Name = "label5";

            // PanelTipo
            PanelTipo.Controls.Add(RbSemana);
            PanelTipo.Controls.Add(RbPeriodo);
            PanelTipo.Location = new Point(590, 98);
            PanelTipo.Size = new Size(296, 40);
            PanelTipo.TabIndex = 3;
            PanelTipo.Name = "PanelTipo";

            // RbSemana
            RbSemana.Appearance = Appearance.Button;
            EstilizarBotaoDia(RbSemana, Color.FromArgb(37, 99, 235));
            RbSemana.Checked = true;
            RbSemana.Location = new Point(0, 2);
            RbSemana.Size = new Size(170, 36);
            RbSemana.TabIndex = 0;
            RbSemana.Text = "DIAS DA SEMANA";
            RbSemana.TabStop = true;
            RbSemana.Name = "RbSemana";

            // RbPeriodo
            RbPeriodo.Appearance = Appearance.Button;
            EstilizarBotaoDia(RbPeriodo, Color.FromArgb(37, 99, 235));
            RbPeriodo.Location = new Point(174, 2);
            RbPeriodo.Size = new Size(122, 36);
            RbPeriodo.TabIndex = 1;
            RbPeriodo.Text = "PERÍODO";
            RbPeriodo.Name = "RbPeriodo";

            // PanelSemanas
            PanelSemanas.Controls.Add(CbDomingo);
            PanelSemanas.Controls.Add(CbSegunda);
            PanelSemanas.Controls.Add(CbTerça);
            PanelSemanas.Controls.Add(CbQuarta);
            PanelSemanas.Controls.Add(CbQuinta);
            PanelSemanas.Controls.Add(CbSexta);
            PanelSemanas.Controls.Add(CbSabado);
            PanelSemanas.Location = new Point(590, 150);
            PanelSemanas.Size = new Size(296, 176);
            PanelSemanas.TabIndex = 4;
            PanelSemanas.Name = "PanelSemanas";

            // dias da semana, em duas colunas
            var verde = Color.FromArgb(22, 163, 74);
            var caixas = new (CheckBox Caixa, string Texto, string Nome, int X, int Y)[]
            {
                (CbDomingo, "DOMINGO", "CbDomingo", 0, 0),
                (CbSegunda, "SEGUNDA", "CbSegunda", 150, 0),
                (CbTerça, "TERÇA", "CbTerça", 0, 44),
                (CbQuarta, "QUARTA", "CbQuarta", 150, 44),
                (CbQuinta, "QUINTA", "CbQuinta", 0, 88),
                (CbSexta, "SEXTA", "CbSexta", 150, 88),
                (CbSabado, "SÁBADO", "CbSabado", 0, 132),
            };
            for (int i = 0; i < caixas.Length; i++)
            {
                var c = caixas[i];
                c.Caixa.Appearance = Appearance.Button;
                EstilizarBotaoDia(c.Caixa, verde);
                c.Caixa.Location = new Point(c.X, c.Y);
                c.Caixa.Size = new Size(146, 38);
                c.Caixa.TabIndex = i;
                c.Caixa.Text = c.Texto;
                c.Caixa.Name = c.Nome;
            }

            // PanelPeriodo
            PanelPeriodo.Controls.Add(label1);
            PanelPeriodo.Controls.Add(dateTimePicker1);
            PanelPeriodo.Controls.Add(label2);
            PanelPeriodo.Controls.Add(dateTimePicker2);
            PanelPeriodo.Location = new Point(590, 340);
            PanelPeriodo.Size = new Size(296, 130);
            PanelPeriodo.TabIndex = 5;
            PanelPeriodo.Enabled = false;
            PanelPeriodo.Name = "PanelPeriodo";

            // label1
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9f);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(2, 0);
            label1.Text = "COMEÇA";
            label1.Name = "label1";

            // dateTimePicker1
            dateTimePicker1.CustomFormat = "ddd, dd/MM/yyyy";
            dateTimePicker1.Font = new Font("Segoe UI", 12f);
            dateTimePicker1.Format = DateTimePickerFormat.Custom;
            dateTimePicker1.Location = new Point(0, 18);
            dateTimePicker1.Size = new Size(296, 34);
            dateTimePicker1.TabIndex = 0;
            dateTimePicker1.Name = "dateTimePicker1";

            // label2
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9f);
            label2.ForeColor = Color.Silver;
            label2.Location = new Point(2, 64);
            label2.Text = "TERMINA";
            label2.Name = "label2";

            // dateTimePicker2
            dateTimePicker2.CustomFormat = "ddd, dd/MM/yyyy";
            dateTimePicker2.Font = new Font("Segoe UI", 12f);
            dateTimePicker2.Format = DateTimePickerFormat.Custom;
            dateTimePicker2.Location = new Point(0, 82);
            dateTimePicker2.Size = new Size(296, 34);
            dateTimePicker2.TabIndex = 1;
            dateTimePicker2.Name = "dateTimePicker2";

            // BtSair
            BtSair.FlatStyle = FlatStyle.Flat;
            BtSair.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            BtSair.ForeColor = Color.White;
            BtSair.Location = new Point(590, 562);
            BtSair.Size = new Size(140, 44);
            BtSair.TabIndex = 6;
            BtSair.Text = "SAIR";
            BtSair.UseVisualStyleBackColor = false;
            BtSair.Click += BtSair_Click;
            BtSair.Name = "BtSair";

            // BtSalvar
            BtSalvar.FlatStyle = FlatStyle.Flat;
            BtSalvar.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            BtSalvar.ForeColor = Color.White;
            BtSalvar.Location = new Point(746, 562);
            BtSalvar.Size = new Size(140, 44);
            BtSalvar.TabIndex = 7;
            BtSalvar.Text = "SALVAR";
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += BtSalvar_Click;
            BtSalvar.Name = "BtSalvar";

            // CadastroPromoção
            AutoScaleDimensions = new SizeF(9f, 23f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(37, 99, 235);
            ClientSize = new Size(904, 624);
            Font = new Font("Segoe UI", 10f);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Load += CadastroPromoção_Load;
            Controls.Add(panel1);
            Name = "CadastroPromoção";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)DgvPreços).EndInit();
            PanelTipo.ResumeLayout(false);
            PanelTipo.PerformLayout();
            PanelSemanas.ResumeLayout(false);
            PanelSemanas.PerformLayout();
            PanelPeriodo.ResumeLayout(false);
            PanelPeriodo.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
