namespace BrinoNor.Func
{
    public partial class Cadastro : Form
    {
        // ================================================
        // CAMPOS
        // ================================================
        public bool Modificou = false;
        /// <summary>
        /// Values above zero mean edit the row with that codigo; the default -1 or 0 means insert a
        /// new row.
        /// </summary>
        public int CodForn = -1;

        // Os acessos: chave (gravada) + botão que o aplicativo reconhece
        private readonly List<(string Chave, CheckBox Box)> BotoesAcesso = new();
        private readonly Button BtTodosAcessos = new();
        private readonly TableLayoutPanel GradeAcessos = new();
        /// <summary>
        /// Item i goes to column i / 5 and row 1 + i % 5, so the eighth item (i = 7) lands in
        /// column 1, row 3.
        /// </summary>
        private const int LinhasAcesso = 5; // 5 acessos por coluna

        public Cadastro()
        {
            InitializeComponent();

            // Visual
            Tela.EstilizarDialogo(this, BtSalvar, BtSair);

            // Mostrar/ocultar senha
            CbMostrarSenha.CheckedChanged += (s, e) => TxtSenha.PasswordChar = CbMostrarSenha.Checked ? '\0' : '●';

            // Acessos que o funcionário pode usar no app
            MontarAcessos();
            // Must run after MontarAcessos, because it only touches toggles already in
            // BotoesAcesso. It also sets the all/none button text.
            DefinirAcessos("-");

            // Runs after the caller has had a chance to set CodForn; read in the constructor,
            // CodForn would still be -1.
            Shown += (s, e) =>
            {
                LbTitulo.Text = CodForn > 0 ? "EDITAR FUNCIONÁRIO" : "NOVO FUNCIONÁRIO";
                TxtNome.Focus();
            };
        }

        // ================================================
        // BOTÃO SALVAR
        // ================================================
        private void Bt_salvar_Click(object sender, EventArgs e)
        {
            string nome = TxtNome.Text.Trim();
            // The length is checked after trimming, so "  ANA " becomes "ANA" and is rejected with
            // 3 letters.
            if (nome.Length < 4)
            {
                Global.Aviso("O campo nome deve conter pelo menos 4 letras...");
                TxtNome.Focus();
                return;
            }

            // Celular precisa do DDD + número
            string digitados = new string(TxtCel.Text.Where(char.IsDigit).ToArray());
            // An empty cell field is allowed and saved as "". A partly filled one is rejected:
            // "(11)9876" gives 6 digits. Ten or eleven digits pass.
            if (digitados.Length > 0 && digitados.Length < 10)
            {
                Global.Aviso("Verifique o celular (DDD + número).");
                TxtCel.Focus();
                return;
            }

            nome = Tela.Sql(nome);
            string acessos = AcessosFunc.ParaBanco(BotoesAcesso.Where(b => b.Box.Checked).Select(b => b.Chave));
            // The cell is stored as masked text, while the CPF on the next line keeps only its
            // digits.
            string cel = digitados.Length == 0 ? "" : Tela.Sql(TxtCel.Text.Trim());
            string cpf = Tela.Sql(new string(TxtCpf.Text.Where(char.IsDigit).ToArray()));
            string senha = Tela.Sql(TxtSenha.Text.Trim());

            if (CodForn > 0)
            {
                // If the write fails, the method returns with the form open and the typed data
                // kept.
                if (!MySql.WriteMySql($"update funcionarios set nome='{nome}', cel='{cel}', cpf='{cpf}', senha='{senha}', acessos='{acessos}' where codigo={CodForn}", 1))
                    return;

                Modificou = true;
                Close();
            }
            else
            {
                // After an insert the form is cleared and stays open, so another employee can be
                // entered straight away.
                if (!MySql.WriteMySql($"insert into funcionarios(nome,cel,cpf,senha,acessos)value('{nome}','{cel}','{cpf}','{senha}','{acessos}')", 1))
                    return;

                Modificou = true;
                Limpar_inf();
                Global.Aviso("Cadastrado com sucesso.");
                TxtNome.Focus();
            }
        }

        private void Limpar_inf()
        {
            TxtNome.Text = "";
            TxtCel.Text = "";
            TxtCpf.Text = "";
            TxtSenha.Text = "";
            DefinirAcessos("-");
        }

        // ================================================
        // GRADE DOS ACESSOS
        // ================================================
        private void MontarAcessos()
        {
            // 2 colunas x 5 linhas de acessos, com título em cima e rodapé embaixo
            GradeAcessos.ColumnCount = 2;
            GradeAcessos.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            GradeAcessos.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));

            GradeAcessos.RowCount = LinhasAcesso + 2;
            GradeAcessos.RowStyles.Add(new RowStyle(SizeType.Percent, 15));
            for (int l = 0; l < LinhasAcesso; l++)
                GradeAcessos.RowStyles.Add(new RowStyle(SizeType.Percent, 14));
            GradeAcessos.RowStyles.Add(new RowStyle(SizeType.Percent, 15));

            GradeAcessos.BackColor = Color.Transparent;
            GradeAcessos.Margin = Padding.Empty;
            GradeAcessos.Padding = Padding.Empty;

            GradeAcessos.Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Text = "ACESSOS NO APLICATIVO E NO SITE",
                ForeColor = Color.Silver,
                Font = new Font("Segoe UI", 9F),
                TextAlign = ContentAlignment.BottomLeft,
                Margin = Padding.Empty
            }, 0, 0);

            BtTodosAcessos.FlatStyle = FlatStyle.Flat;
            BtTodosAcessos.FlatAppearance.BorderSize = 0;
            BtTodosAcessos.BackColor = Color.FromArgb(45, 45, 48);
            BtTodosAcessos.Font = new Font("Segoe UI", 8.5F, FontStyle.Bold);
            BtTodosAcessos.ForeColor = Color.White;
            BtTodosAcessos.Dock = DockStyle.Fill;
            BtTodosAcessos.Margin = new Padding(40, 1, 0, 1);
            BtTodosAcessos.UseVisualStyleBackColor = false;
            BtTodosAcessos.TabStop = false;
            BtTodosAcessos.Cursor = Cursors.Hand;
            BtTodosAcessos.Click += (s, e) =>
            {
                // If any toggle is unchecked, every toggle is checked; if all are checked, every
                // toggle is cleared. Each change fires AtualizarBotaoTodos.
                bool marcar = BotoesAcesso.Any(b => !b.Box.Checked);
                foreach ((string _, CheckBox box) in BotoesAcesso)
                    box.Checked = marcar;
            };
            GradeAcessos.Controls.Add(BtTodosAcessos, 1, 0);

            for (int i = 0; i < AcessosFunc.Todos.Length; i++)
            {
                AcessosFunc.Item item = AcessosFunc.Todos[i];
                int coluna = i / LinhasAcesso;

                // The margins leave a 4-pixel gap on the inner side of each column.
                CheckBox caixa = new()
                {
                    Appearance = Appearance.Button,
                    BackColor = Color.FromArgb(45, 45, 48),
                    Dock = DockStyle.Fill,
                    FlatStyle = FlatStyle.Flat,
                    Font = new Font("Segoe UI", 9F, FontStyle.Bold),
                    ForeColor = Color.White,
                    Margin = new Padding(coluna == 0 ? 0 : 4, 1, coluna == 0 ? 4 : 0, 1),
                    Text = item.Titulo,
                    TextAlign = ContentAlignment.MiddleLeft,
                    UseVisualStyleBackColor = false,
                    Cursor = Cursors.Hand
                };
                caixa.FlatAppearance.BorderSize = 0;
                caixa.FlatAppearance.CheckedBackColor = Color.FromArgb(22, 163, 74);
                // Keeps the all/none label correct when a single toggle is clicked.
                caixa.CheckedChanged += (s, e) => AtualizarBotaoTodos();

                BotoesAcesso.Add((item.Chave, caixa));
                GradeAcessos.Controls.Add(caixa, coluna, 1 + i % LinhasAcesso);
            }

            Label rodape = new()
            {
                Dock = DockStyle.Fill,
                Text = "Quem não tem o acesso não vê essa parte no aplicativo.",
                ForeColor = Color.Gray,
                Font = new Font("Segoe UI", 9F),
                TextAlign = ContentAlignment.BottomLeft,
                Margin = Padding.Empty
            };
            GradeAcessos.Controls.Add(rodape, 0, LinhasAcesso + 1);
            GradeAcessos.SetColumnSpan(rodape, 2);

            panel1.Controls.Add(GradeAcessos);
            // The grid is placed again on every panel layout and on Shown, because the sizes of
            // the designer controls can change after the constructor runs, for example through
            // font scaling.
            panel1.Layout += (s, e) => PosicionarAcessos();
            Shown += (s, e) => PosicionarAcessos();
            PosicionarAcessos();
        }

        // Caixa da grade em largura TOTAL: vai por baixo da dica até acima dos botões,
        // com altura mínima de 100
        private void PosicionarAcessos()
        {
            const int folga = 6;
            int topo = LbDica.Bottom + 4;
            int base_ = Math.Min(BtSair.Top, BtSalvar.Top) - folga;
            // With the designer sizes, LbDica ends at 260, so topo is 264. The buttons start at
            // 478, so base_ is 472, and the grid is 432 wide at x 14 and 208 tall. The height
            // never goes below 100.
            Rectangle area = new(TxtNome.Left, topo, TxtNome.Width, Math.Max(100, base_ - topo));
            // Setting Bounds on a child raises the panel's Layout again, which calls this method.
            // The comparison stops that from repeating once the bounds match.
            if (GradeAcessos.Bounds != area)
                GradeAcessos.Bounds = area;
        }

        private void AtualizarBotaoTodos()
        {
            // Reports the action a click will take, which is the same test the click handler uses.
            BtTodosAcessos.Text = BotoesAcesso.Any(b => !b.Box.Checked) ? "MARCAR TODOS" : "LIMPAR TODOS";
        }

        // 'texto' é a lista de acessos gravada no banco
        public void DefinirAcessos(string texto)
        {
            // Keys missing from the returned set leave their toggle unchecked.
            HashSet<string> liberados = AcessosFunc.Liberados(texto);
            foreach ((string chave, CheckBox box) in BotoesAcesso)
                box.Checked = liberados.Contains(chave);
            AtualizarBotaoTodos();
        }

        private void Bt_cancelar_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Editar_Cadastrar_Clientes_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see Enter before the focused control. Enter moves from name
            // to cell to CPF to password, and on the password it saves.
            if (e.KeyCode != Keys.Enter)
                return;

            // Stops the Enter keystroke from reaching the focused control.
            e.SuppressKeyPress = true;

            if (TxtNome.Focused)
                TxtCel.Focus();
            else if (TxtCel.Focused)
                TxtCpf.Focus();
            else if (TxtCpf.Focused)
                TxtSenha.Focus();
            else if (TxtSenha.Focused)
                BtSalvar.PerformClick();
        }
    }
}
