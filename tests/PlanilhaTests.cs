/*
 * Tests the online spreadsheet at two levels. Most tests open a TelaFolha the way the app does,
 * drive its GradeFolha with synthetic keyboard, mouse and menu events, and then reload the same
 * pasta and aba from the database to check what was saved. The other tests call Folha,
 * MotorFormulas, RegraCondicional, ColagemFolha, Preenchimento, BancoFolha, ExcelFolha and
 * ImpressaoFolha directly. The static constructor prepares the database before any test runs.
 * Saving is asynchronous, so tests that read the database first wait with Ui.Esperar.
 */
using System.Drawing.Printing;
using System.Reflection;
using BrinoNor.Conf;
using BrinoNor.PlanilhaOnline;

namespace BrinoNor.Tests
{
    /// <summary>The online spreadsheet (src/PlanilhaOnline) on the MariaDB of the build.</summary>
    public class PlanilhaTests
    {
        /// <summary>
        /// Runs once before the first test. The database connection must exist before BancoFolha
        /// can create its tables, so the order of these two calls matters.
        /// </summary>
        static PlanilhaTests()
        {
            InicioTests.Banco();
            BancoFolha.GarantirTabelas();
        }

        // ---------- helpers: the screen as the user sees it ----------

        static T Achar<T>(Control c) where T : Control
            => c as T ?? c.Controls.Cast<Control>().Select(Achar<T>).FirstOrDefault(x => x != null);

        /// <summary>Runs a protected On* handler, as the window system does for a key or a click.</summary>
        static void Evento(Control c, string metodo, EventArgs e)
            => c.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.NonPublic, null, [e.GetType()], null)!.Invoke(c, [e]);

        /// <summary>
        /// Types text the way a user does. The first character goes to the grid as a key press,
        /// which opens the in-cell TextBox editor. The rest is appended to that editor, and the
        /// final key (Enter by default) ends editing. The text must hold at least one character.
        /// </summary>
        static void Digitar(GradeFolha grade, string texto, Keys fim = Keys.Enter)
        {
            // The first character is what opens the editor, so without this key press Achar would
            // find no TextBox and the next line would fail.
            Evento(grade, "OnKeyPress", new KeyPressEventArgs(texto[0]));
            var editor = Achar<TextBox>(grade);
            editor.AppendText(texto[1..]);
            Evento(editor, "OnKeyDown", new KeyEventArgs(fim));
        }

        /// <summary>
        /// Sends a key (a shortcut such as Ctrl+C) to the grid itself. No editor is involved.
        /// </summary>
        static void Tecla(GradeFolha grade, Keys k) => Evento(grade, "OnKeyDown", new KeyEventArgs(k));

        /// <summary>
        /// Follows a menu path by the start of each item's text. The first step searches every
        /// ToolStrip on the screen, and each later step searches only the drop-down of the item
        /// just found. First throws if a step has no match.
        /// </summary>
        static ToolStripItem Menu(Control tela, params string[] caminho)
        {
            ToolStripItem it = null;
            IEnumerable<ToolStripItem> itens = Todos<ToolStrip>(tela).SelectMany(b => b.Items.Cast<ToolStripItem>());
            foreach (var nome in caminho)
            {
                it = itens.First(x => x.Text.StartsWith(nome));
                // An item without a drop-down leaves nothing to search, so any further path step
                // throws.
                itens = it is ToolStripDropDownItem dd ? dd.DropDownItems.Cast<ToolStripItem>() : [];
            }
            return it;
        }

        /// <summary>
        /// Collects the control and all its descendants of type T, parent before children. Menu
        /// needs this because the screen may hold more than one ToolStrip.
        /// </summary>
        static IEnumerable<T> Todos<T>(Control c) where T : Control
            => (c is T t ? [t] : Enumerable.Empty<T>()).Concat(c.Controls.Cast<Control>().SelectMany(Todos<T>));

        /// <summary>A new spreadsheet opened the way the WhatsApp area opens one (TelaFolha.AbrirEmJanela).</summary>
        static (TelaFolha tela, GradeFolha grade, int pasta, int aba) Abrir()
        {
            // Closes any dialog left open by an earlier test, so that the new window is the last
            // TelaFolha in OpenForms.
            Ui.FecharDialogos();
            // The eight-character suffix gives each test its own folder, so tests do not read each
            // other's cells.
            var (pasta, aba) = BancoFolha.CriarPasta("Teste " + Guid.NewGuid().ToString("N")[..8]);
            TelaFolha.AbrirEmJanela(null, pasta, aba);
            var tela = Application.OpenForms.OfType<TelaFolha>().Last();
            // Gives the window time to load the sheet before the grid is used.
            Ui.Esperar(600);
            return (tela, Achar<GradeFolha>(tela), pasta, aba);
        }

        /// <summary>
        /// Reads back what was saved by loading a fresh Folha through a new BancoFolha. The open
        /// screen's in-memory copy is not involved.
        /// </summary>
        static Folha NoBanco(int pasta, int aba) => new BancoFolha(aba, pasta).Carregar();

        // ---------- the jobs, through TelaFolha and GradeFolha ----------

        [Fact]
        public void Digitar_valores_e_formula_calcula_e_grava_no_banco()
        {
            var (tela, grade, pasta, aba) = Abrir();
            try
            {
                // A1 gets 10, A2 gets =A1*2 (20), and A3 gets =SOMA(A1:A2), which is 10+20 = 30.
                // The last entry ends with Tab, so the cursor ends at row 2, column 1.
                Digitar(grade, "10");
                Digitar(grade, "=A1*2");
                Digitar(grade, "=SOMA(A1:A2)", Keys.Tab);
                Assert.Equal((2, 1), (grade.LinhaAtual, grade.ColunaAtual));   // Enter desce, Tab vai para a direita
                Assert.Equal(20.0, grade.Folha.Celula(1, 0).Valor);
                Assert.Equal(30.0, grade.Folha.Celula(2, 0).Valor);
                // Waits long enough for the screen to save to the database before the sheet is
                // reloaded.
                Ui.Esperar(1200);
                var f = NoBanco(pasta, aba);
                // The sheet loaded from the database is recalculated before its Valor is read.
                f.Recalcular();
                Assert.Equal("=A1*2", f.EntradaEm(1, 0));
                Assert.Equal(30.0, f.Celula(2, 0).Valor);
            }
            finally { tela.Close(); }
        }

        [Fact]
        public void Mouse_seleciona_arrasta_a_alca_e_a_largura_da_coluna()
        {
            // Uses a bare window and grid, with no database. Only the grid's mouse handling is
            // tested here.
            using var janela = new Form { Size = new Size(900, 600) };
            var grade = new GradeFolha { Dock = DockStyle.Fill };
            janela.Controls.Add(grade);
            janela.Show();
            var f = new Folha();
            f.Gravar(0, 0, "1", EstiloCelula.Padrao); f.Gravar(1, 0, "2", EstiloCelula.Padrao);
            grade.Carregar(f);
            // One left-button drag: press at the first point, move to the second, release there.
            void Arrastar(int x1, int y1, int x2, int y2)
            {
                Evento(grade, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x1, y1, 0));
                Evento(grade, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x2, y2, 0));
                Evento(grade, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x2, y2, 0));
            }
            // Cabeçalhos de 38 x 22 px, colunas de 88 e linhas de 21 (zoom 100%).
            Arrastar(60, 30, 60, 50);                      // A1 até A2
            // With headers of 38 x 22, point (60, 30) falls in column A, row 0, and point (60, 50)
            // falls in row (50-22)/21 = 1. The selection is therefore rows 0 to 1 of column 0.
            Assert.Equal((0, 0, 1, 0), grade.Selecao);
            Arrastar(124, 62, 100, 120);                   // a alça de A2 puxada até A4: série 1, 2, 3, 4
            // Values 1 and 2 give a step of 1, so the fill writes 4 into the fourth row (index 3).
            Assert.Equal("4", grade.Folha.EntradaEm(3, 0));
            Arrastar(126, 10, 176, 10);                    // a divisa entre A e B, 50 px para a direita
            // The border between A and B sits at x = 38 + 88 = 126. Dragging it 50 px to the right
            // makes the width 88 + 50 = 138.
            Assert.Equal(138, grade.Folha.Largura(0));
            grade.Desfazer();
            // Undo also restores a column width, and not only cell entries.
            Assert.Equal(88, grade.Folha.Largura(0));
        }

        [Fact]
        public void Regra_condicional_pelo_menu_pinta_e_fica_guardada_na_aba()
        {
            var (tela, grade, pasta, aba) = Abrir();
            try
            {
                // The average of 5, 50 and 7 is about 20.7, so only 50 (row 1) is above it.
                foreach (var v in new[] { "5", "50", "7" }) Digitar(grade, v);
                // The rule takes its Area from the current selection, so A1:A3 must be selected
                // before the menu item is clicked.
                grade.SelecionarIntervalo(0, 0, 2, 0);
                ((ToolStripMenuItem)Menu(tela, "Condicional", "Maiores e menores", "Acima da média")).PerformClick();
                var regra = Assert.Single(grade.Folha.Impressao.Condicionais);
                Assert.Equal(TipoRegra.AcimaMedia, regra.Tipo);
                var aval = AvaliadorCondicional.Para(grade.Folha);
                // AvaliadorCondicional applies the rule to a cell's style: row 1 gets a
                // background, while row 0 (value 5) keeps Fundo at 0.
                Assert.NotEqual(0, aval.Aplicar(1, 0, grade.Folha.Celula(1, 0), EstiloCelula.Padrao, out _, out _).Fundo);
                Assert.Equal(0, aval.Aplicar(0, 0, grade.Folha.Celula(0, 0), EstiloCelula.Padrao, out _, out _).Fundo);
                Ui.Esperar(1200);
                // The rule is stored in the aba's Impressao settings, so it comes back when the
                // sheet is reloaded from the database.
                Assert.Equal(TipoRegra.AcimaMedia, Assert.Single(NoBanco(pasta, aba).Impressao.Condicionais).Tipo);
            }
            finally { tela.Close(); }
        }

        [Fact]
        public void Copiar_e_colar_com_o_teclado_leva_a_formula_deslocada_e_desfaz()
        {
            var (tela, grade, _, _) = Abrir();
            try
            {
                Digitar(grade, "3");
                Digitar(grade, "=A1+1");
                // Copies A1 (3) and A2 (=A1+1).
                grade.SelecionarIntervalo(0, 0, 1, 0);
                Tecla(grade, Keys.Control | Keys.C);
                // Pastes at C1. The relative reference in A2's formula moves two columns, so C2
                // gets =C1+1, and with C1 = 3 it evaluates to 4.
                grade.IrPara(0, 2);
                Tecla(grade, Keys.Control | Keys.V);
                Assert.Equal("=C1+1", grade.Folha.EntradaEm(1, 2));
                Assert.Equal(4.0, grade.Folha.Celula(1, 2).Valor);
                Tecla(grade, Keys.Control | Keys.Z);
                // One Ctrl+Z undoes the whole paste, leaving C2 empty.
                Assert.Equal("", grade.Folha.EntradaEm(1, 2));
            }
            finally { tela.Close(); }
        }

        [Fact]
        public void Inserir_linha_pelo_menu_leva_o_intervalo_da_formula()
        {
            var (tela, grade, pasta, aba) = Abrir();
            try
            {
                // A1 to A3 get 1, 2 and 3, and A4 gets their sum, 6.
                foreach (var v in new[] { "1", "2", "3", "=SOMA(A1:A3)" }) Digitar(grade, v);
                grade.IrPara(0, 0);
                ((ToolStripMenuItem)Menu(tela, "Inserir", "Linha acima")).PerformClick();
                // A row inserted above row 0 moves the formula from A4 to A5 and its range to
                // A2:A4, so the sum is still 6.
                Assert.Equal(6.0, grade.Folha.Celula(4, 0).Valor);
                Ui.Esperar(1200);
                Assert.Equal("=SOMA(A2:A4)", NoBanco(pasta, aba).EntradaEm(4, 0));
            }
            finally { tela.Close(); }
        }

        [Fact]
        public void Mudanca_de_outra_pessoa_chega_na_tela_aberta_e_fica_marcada()
        {
            var (tela, grade, pasta, aba) = Abrir();
            try
            {
                // A second BancoFolha with its own Autor plays another user writing to the same
                // aba as the open screen.
                var outro = new BancoFolha(aba, pasta) { Autor = "Maria (OUTRO)" };
                outro.Carregar();
                // A change to B5 (row 4, column 1) from an empty cell to 99. Guardar queues the
                // change, and Gravar writes it to the database.
                outro.Guardar([new MudancaCelula(4, 1, "", EstiloCelula.Padrao, "99", EstiloCelula.Padrao)]);
                outro.Gravar();
                // Gives the open screen time to fetch the change from the database and redraw.
                Ui.Esperar(3000);
                Assert.Equal(99.0, grade.Folha.Celula(4, 1)?.Valor);
                // The grid marks the cell with the writer's Autor and the cell address.
                Assert.StartsWith("Maria (OUTRO) alterou B5", grade.TextoMarca(4, 1));
            }
            finally { tela.Close(); }
        }

        [Fact]
        public void Excel_exportado_volta_igual_na_importacao()
        {
            var f = new Folha { Nome = "Vendas" };
            f.Gravar(0, 0, "Total", EstiloCelula.Padrao with { Negrito = true, Alinha = AlinhaH.Direita, AlinhaV = AlinhaV.Meio });
            // Typed with a comma as the decimal separator, this value is 12.5, so =B1*2 in B2
            // gives 25.
            f.Gravar(0, 1, "12,5", EstiloCelula.Padrao);
            f.Gravar(1, 1, "=B1*2", EstiloCelula.Padrao);
            f.Recalcular();
            var arquivo = Path.Combine(Path.GetTempPath(), "planilha-" + Guid.NewGuid().ToString("N") + ".xlsx");
            ExcelFolha.Exportar(f, arquivo);
            var volta = Assert.Single(ExcelFolha.ImportarTodas(arquivo));
            // The file is removed as soon as it has been read back. The assertions below use only
            // the imported Folha.
            File.Delete(arquivo);
            volta.Recalcular();
            Assert.Equal("Vendas", volta.Nome);
            Assert.Equal(25.0, volta.Celula(1, 1).Valor);
            // Bold and both alignments must survive the export and import.
            Assert.Equal((true, AlinhaH.Direita, AlinhaV.Meio), (volta.EstiloEm(0, 0).Negrito, volta.EstiloEm(0, 0).Alinha, volta.EstiloEm(0, 0).AlinhaV));
        }

        [Fact]
        public void Cotacao_do_dia_escreve_os_precos_recebidos_na_aba_do_dia()
        {
            var dia = new DateTime(2001, 1, 15);
            var produto = "Tomate teste " + Guid.NewGuid().ToString("N")[..6];
            // One price tuple is saved, and SalvarPrecos returns 1 for it. The random product name
            // keeps the row unique across runs.
            Assert.Equal(1, CotacaoPlanilha.SalvarPrecos(dia, 900001, "Fornecedor Teste", [(0, produto, 5.5, "kg")]));
            var (pasta, aba, _) = CotacaoPlanilha.Atualizar(dia);
            // Atualizar and AbaDoDia must point to the same folder and aba for the day.
            Assert.Equal((pasta, aba), CotacaoPlanilha.AbaDoDia(dia, false));
            var f = NoBanco(pasta, aba);
            // The product is found by a case-insensitive search of every cell, so where the sheet
            // places it does not matter.
            var linha = f.Celulas.Values.FirstOrDefault(c => c.Entrada.IndexOf(produto, StringComparison.OrdinalIgnoreCase) >= 0);
            Assert.NotNull(linha);
            Assert.NotNull(f.Celulas.Values.FirstOrDefault(c => c.Entrada.Contains("Fornecedor Teste")));
        }

        // ---------- the rules under them ----------

        [Fact]
        public void Formulas_referencias_entre_abas_e_deslocamento()
        {
            var f = new Folha();
            f.Gravar(0, 0, "2", EstiloCelula.Padrao);
            f.Gravar(1, 0, "3", EstiloCelula.Padrao);
            f.Gravar(2, 0, "=SOMA(A1:A2)*$A$1", EstiloCelula.Padrao);
            f.Gravar(3, 0, "=A9/0", EstiloCelula.Padrao);
            f.Gravar(4, 0, "=SE(A1>1;\"alto\";\"baixo\")", EstiloCelula.Padrao);
            f.Recalcular();
            // (2 + 3) * $A$1 = 5 * 2 = 10.
            Assert.Equal(10.0, f.Celula(2, 0).Valor);
            // A9 is empty, and dividing by zero gives ErroFolha.Div0 as the value instead of
            // throwing.
            Assert.Equal(ErroFolha.Div0, f.Celula(3, 0).Valor);
            // A1 is 2, which is greater than 1, so SE takes its first branch. The ';' is the
            // argument separator.
            Assert.Equal("alto", f.Celula(4, 0).Valor);
            // Shifting by one row and one column moves A1 to B2 and Plan2!B2 to C3. The absolute
            // $A$1 stays as it is.
            Assert.Equal("B2+$A$1+Plan2!C3", MotorFormulas.Deslocar("A1+$A$1+Plan2!B2", 1, 1));
            // Apagar a linha 2 (índice 1) move A3 para A2 e a referência perdida vira #REF!.
            Assert.Equal("A2+#REF!", MotorFormulas.AjustarEstrutura("A3+A2", 'L', 1, -1));
        }

        [Fact]
        public void Regras_condicionais_ladrilham_no_colar_se_juntam_e_andam_com_as_linhas()
        {
            // The rule covers A1:A2. Its formula checks column B of the same row, with the column
            // fixed by $.
            var r = new RegraCondicional { Area = [0, 0, 1, 0], Tipo = TipoRegra.Formula, Valor1 = "=$B1>0", Fundo = 1 };
            // Colar a regra de A1:A2 em A3:A6: dois ladrilhos, a fórmula anda, e tudo se junta com a original.
            var coladas = RegraCondicional.Colar([r], RegraCondicional.DaOrigem([r], (0, 0, 1, 0)), (0, 0, 1, 0), (2, 0, 5, 0), (2, 0));
            var junta = Assert.Single(coladas);
            // Pasting a two-row rule into four rows makes two tiles. These merge with the source
            // area into one rule covering rows 0 to 5.
            Assert.Equal("0,0,5,0", string.Join(",", junta.Area));
            Assert.Equal("=$B1>0", junta.Valor1);
            // Inserir 2 linhas antes da linha 1 empurra a regra e a fórmula.
            var andou = r.Andar('L', 0, 2);
            Assert.Equal("2,0,3,0", string.Join(",", andou.Area));
            // The row in the relative reference moves with the rule: $B1 becomes $B3.
            Assert.Equal("=$B3>0", andou.Valor1);
            // Removing two rows at 0 deletes the rule's whole area, so Andar returns null.
            Assert.Null(r.Andar('L', 0, -2));
            // O tipo vai como número no JSON da aba: a ordem é a da lista de nomes.
            Assert.NotEqual(-1, new ConfigImpressaoAba { Condicionais = [r with { Tipo = TipoRegra.Maiores }] }.ParaTexto().IndexOf("\"Tipo\":16"));
        }

        [Fact]
        public void Colar_valores_formulas_e_transposto()
        {
            var f = new Folha();
            // A one-row cut at A1 holding "1" and "=A1+1", with empty styles and the values 1 and
            // 2.
            var recorte = new Recorte(0, 0, [["1", "=A1+1"]], [["", ""]], [["1", "2"]]);
            var formulas = ColagemFolha.Celulas(f, recorte, ModoColar.Formulas, false, (5, 1, 5, 1), out _);
            // Pasting formulas at (5, 1) moves them five rows and one column, so =A1+1 becomes
            // =B6+1.
            Assert.Equal("1|=B6+1", string.Join("|", formulas.Select(m => m.Entrada)));
            var valores = ColagemFolha.Celulas(f, recorte, ModoColar.Valores, true, (5, 1, 5, 1), out var dest);
            // With transposition, the row of values becomes a column starting at B6. The values
            // paste copies the computed numbers, not the formula.
            Assert.Equal("5,1,1|6,1,2", string.Join("|", valores.Select(m => $"{m.L},{m.C},{m.Entrada}")));
            // The out parameter reports the area actually written, here two rows by one column.
            Assert.Equal((5, 1, 6, 1), dest);
            // A conditional-only paste changes no cell entries.
            Assert.Empty(ColagemFolha.Celulas(f, recorte, ModoColar.SoCondicional, false, (5, 1, 5, 1), out _));
        }

        [Fact]
        public void Mudancas_remotas_nao_passam_por_cima_do_que_esta_pendente_aqui()
        {
            var (pasta, aba) = BancoFolha.CriarPasta("Teste " + Guid.NewGuid().ToString("N")[..8]);
            var eu = new BancoFolha(aba, pasta); eu.Carregar();
            var outro = new BancoFolha(aba, pasta) { Autor = "Outro" }; outro.Carregar();
            // My own change to A1 is queued but not yet written.
            eu.Guardar([new MudancaCelula(0, 0, "", EstiloCelula.Padrao, "meu", EstiloCelula.Padrao)]);
            outro.Guardar([new MudancaCelula(0, 0, "", EstiloCelula.Padrao, "dele", EstiloCelula.Padrao),
                           new MudancaCelula(1, 0, "", EstiloCelula.Padrao, "outra", EstiloCelula.Padrao)]);
            outro.Gravar();
            // Only A2 comes back: A1 has a pending local change, so the other writer's value for
            // it is held back.
            var m = eu.BuscarMudancas();
            var c = Assert.Single(m.Celulas);
            Assert.Equal((1, 0, "outra", "Outro"), (c.l, c.c, c.texto, c.ed));
            Assert.Null(eu.BuscarMudancas());                  // já visto: nada de novo
            eu.Gravar();
            // My later write wins for A1, because the remote value was never applied over the
            // pending one.
            Assert.Equal("meu", NoBanco(pasta, aba).EntradaEm(0, 0));
        }

        [Fact]
        public void Arrastar_a_alca_faz_serie_de_numeros_datas_e_texto_com_numero()
        {
            var f = new Folha();
            f.Gravar(0, 0, "2", EstiloCelula.Padrao); f.Gravar(1, 0, "4", EstiloCelula.Padrao);
            f.Gravar(0, 1, "30/01/2026", EstiloCelula.Padrao); f.Gravar(1, 1, "31/01/2026", EstiloCelula.Padrao);
            f.Gravar(0, 2, "Item 1", EstiloCelula.Padrao); f.Gravar(1, 2, "=A1", EstiloCelula.Padrao);
            f.Recalcular();
            // The source is rows 0 to 1 of columns 0 to 2, and the fill reaches row 3. Results are
            // keyed by (row, column).
            var r = Preenchimento.Calcular(f, (0, 0, 1, 2), (0, 0, 3, 2), false).ToDictionary(x => (x.l, x.c), x => x.entrada);
            // The two dates one day apart go on one day per row.
            Assert.Equal("01/02/2026", r[(2, 1)]);
            // "Item 1" two rows back gives "Item 3", because the source repeats every two rows and
            // its number grows with the offset.
            Assert.Equal("Item 3", r[(2, 2)]);
            // The formula two rows back, =A1, moves down by two to =A3.
            Assert.Equal("=A3", r[(3, 2)]);
            // Um número só copia; com Ctrl vira série.
            Assert.Equal("2", Preenchimento.Calcular(f, (0, 0, 0, 0), (0, 0, 1, 0), false)[0].entrada);
            Assert.Equal("3", Preenchimento.Calcular(f, (0, 0, 0, 0), (0, 0, 1, 0), true)[0].entrada);
        }

        /// <summary>A preview whose page counts in points, not in its device's pixels, as a printer's page does.</summary>
        class PreviaEmPontos : PreviewPrintController
        {
            public override Graphics OnStartPage(PrintDocument d, PrintPageEventArgs e)
            {
                var g = base.OnStartPage(d, e);
                // Switching to points makes the sheet draw in the units it would use on a printer
                // page, which the pixel check below depends on.
                g.PageUnit = GraphicsUnit.Point;
                return g;
            }
        }

        [Fact]
        public void Folha_impressa_traz_o_texto_das_celulas()
        {
            var f = new Folha();
            f.Gravar(10, 3, "MMMM", EstiloCelula.Padrao);
            f.Recalcular();
            using var d = new ImpressaoFolha([f]) { PrintController = new PreviaEmPontos() };
            d.Print();
            // The preview keeps each page as an image. The first page is read pixel by pixel.
            using var bmp = (Bitmap)((PreviewPrintController)d.PrintController).GetPreviewPageInfo()[0].Image;
            // D11 starts 3 x 88 and 10 x 21 model units (1/96 inch) past the 100 pt margin: at 4/3 px a point, x 500, y 425.
            Assert.Contains(Enumerable.Range(505, 100), x => Enumerable.Range(428, 24).Any(y => bmp.GetPixel(x, y).GetBrightness() < 0.5));
        }
    }
}
