/*
 * Runs the spreadsheet editor form: it wires the grid, toolbars, formula bar, tabs and status bar,
 * and sends each cell, size and freeze change to `banco` for storage. The form also fills client
 * and product entries. `Papel` decides from the sheet orientation and frozen panes whether a cell
 * holds a client or product code or name. `Sugestoes` ranks the cached registrations for the typed
 * text. `Escolheu` writes the chosen entry through `LinhaDoCadastro`, which copies a neighbouring
 * entry's formulas shifted to the new position. The registrations are read in the background and
 * cached for ten minutes. `AbrirEmJanela` reuses a form that already has the workbook open instead
 * of creating a second one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace BrinoNor.PlanilhaOnline
{
    /// <summary>
    /// Editor de planilhas: clientes e produtos cadastrados nas áreas de entrada, fórmulas,
    /// formatos de célula e cada célula guardada assim que muda.
    /// </summary>
    internal sealed partial class TelaFolha : Form, ITelaResponsiva, BrinoNor.Gastos.ITelaComPendencias
    {
        private readonly Panel painelEditor = new Panel { Dock = DockStyle.Fill, Visible = false };
        private readonly GradeFolha grade = new GradeFolha { Dock = DockStyle.Fill };
        private readonly AbasFolha abasBar = new AbasFolha { Dock = DockStyle.Bottom };
        private readonly ToolStrip barra = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Padding = new Padding(6, 3, 6, 1), ImageScalingSize = new Size(16, 16) };
        private readonly ToolStrip barra2 = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Padding = new Padding(6, 1, 6, 3), ImageScalingSize = new Size(16, 16) };
        private readonly System.Windows.Forms.Panel painelFormula = new System.Windows.Forms.Panel { Dock = DockStyle.Top, Height = 34, Padding = new Padding(6, 5, 6, 5) };
        private readonly TextBox caixaNome = new TextBox { Dock = DockStyle.Left, Width = 110, TextAlign = HorizontalAlignment.Center, BorderStyle = BorderStyle.FixedSingle };
        private readonly Label lbFx = new Label { Dock = DockStyle.Left, Width = 34, Text = "fx", TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.Silver };
        private readonly TextBox caixaFormula = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.FixedSingle };
        private readonly StatusStrip status = new StatusStrip { SizingGrip = false };
        private readonly ToolStripStatusLabel lbNome = new ToolStripStatusLabel { ForeColor = Color.White, Font = new Font("Segoe UI", 9F, FontStyle.Bold) };
        private readonly ToolStripStatusLabel lbSalvo = new ToolStripStatusLabel { ForeColor = Color.Silver };
        private readonly ToolStripStatusLabel lbPessoas = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft, ForeColor = Color.Silver };
        private readonly ToolStripStatusLabel lbAviso = new ToolStripStatusLabel { ForeColor = Color.FromArgb(255, 190, 110) };
        private readonly ToolStripStatusLabel lbSoma = new ToolStripStatusLabel { ForeColor = Color.White };
        private ToolStripButton btN = null!, btI = null!, btS = null!, btGirar = null!;
        private ToolStripButton btQuebrar = null!, btReduzir = null!;
        private ToolStripButton btEsq = null!, btCentro = null!, btDir = null!;
        private ToolStripComboBox cbTamanho = null!;
        private ToolStripSplitButton btPreencher = null!, btCorLetra = null!;

        private Color corFundo = Color.FromArgb(255, 255, 0), corLetra = Color.FromArgb(220, 0, 0);
        private int idPasta, idAba;
        private string nomePasta = "";
        private long versaoPasta;
        private List<ResumoAba> abas = new List<ResumoAba>();
        private List<OutroUsuario> outrosNoArquivo = new List<OutroUsuario>();
        private BancoFolha? banco;
        private CancellationTokenSource? cts;
        private volatile int presL, presC;
        private volatile bool presEd;
        private bool atualizandoBarra;
        private bool semConexao;
        private bool recarregando;
        private DateTime avisoAte;
        /// <summary>
        /// Cell the current warning points to; clicking the warning label jumps there while the
        /// editor is visible, and the timer clears it.
        /// </summary>
        private (int L, int C)? avisoCelula;
        private (int L, int C) selAnterior = (-1, -1);
        /// <summary>
        /// Ticks once a second and clears the warning text only after `avisoAte` has passed, then
        /// stops itself.
        /// </summary>
        private readonly System.Windows.Forms.Timer timerAviso = new System.Windows.Forms.Timer { Interval = 1000 };
        /// <summary>
        /// Set by `AbrirEmJanela` before `Show`, and consumed once after `Load`, where it is
        /// cleared before the workbook is opened.
        /// </summary>
        private (int pasta, int aba)? abrirAoCarregar;
        private ToolStrip alvo = null!;
        private int px = 16;
        private ToolStripButton btPincel = null!;
        private ToolStripComboBox cbFonte = null!;
        private static string[] fontesInstaladas = null!;
        private TelaLocalizar? localizar;
        private AlvoMenu alvoMenu;
        private ToolStripButton btQuebras = null!;
        private readonly Panel painelInicio = new Panel { Dock = DockStyle.Fill, Padding = new Padding(28, 22, 28, 22) };
        private readonly DataGridView lista = new DataGridView
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            AllowUserToResizeRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            MultiSelect = false,
            AutoGenerateColumns = false
        };
        private readonly TextBox txtProcurar = new TextBox { Width = 260, Font = new Font("Segoe UI", 10.5F), PlaceholderText = "Procurar planilha…" };
        private readonly Label lbInicioStatus = new Label { AutoSize = true, ForeColor = Color.Silver, Margin = new Padding(14, 12, 0, 0) };
        private readonly System.Windows.Forms.Timer timerLista = new System.Windows.Forms.Timer { Interval = 5000 };
        private List<ResumoPasta> pastas = new List<ResumoPasta>();
        private bool tabelasGarantidas;
        private bool buscandoLista;
        private int? pastaCopiada;
        private int? selecionarDepois;
        /// <summary>
        /// Read from the configuration on each access, so `Papel`, `Celulas` and `NaLinha` follow
        /// the current orientation setting.
        /// </summary>
        private static bool Vertical => BrinoNor.Conf.Config.ConfvendaCompra.PlanOrientacaoVertical;

        /// <summary>Clientes e produtos cadastrados (com o texto normalizado para a busca).</summary>
        private List<(Cadastro Item, string Texto, string Codigo)>? clientes, produtos;
        /// <summary>
        /// Keeps a second background read from starting while one is running; it is reset on the
        /// worker thread, hence volatile.
        /// </summary>
        private volatile bool lendoCadastros;
        /// <summary>
        /// Compared in `Sugestoes`: a cache older than ten minutes triggers a quiet re-read while
        /// the old lists stay in use.
        /// </summary>
        private DateTime cadastrosLidosEm;

        /// <summary>
        /// Called once from the constructor; it hooks the grid's suggestion lookup and choice event
        /// to this form.
        /// </summary>
        private void MontarCadastros()
        {
            grade.BuscarSugestoes = Sugestoes;
            grade.SugestaoEscolhida += Escolheu;
            // A lista é lida assim que a planilha aparece na tela.
            VisibleChanged += (_, _) => { if (Visible) LerCadastros(); };
        }

        /// <summary>
        /// Reads clients and products on a worker thread with up to three attempts, sleeping 1.5 s
        /// after the first failure and 3 s after the second; `avisar` forces a message on failure
        /// and enables the "ready" message.
        /// </summary>
        private void LerCadastros(bool avisar = false)
        {
            if (lendoCadastros) return;
            lendoCadastros = true;
            System.Threading.Tasks.Task.Run(() =>
            {
                // `c` stays null until an attempt succeeds, which also ends the loop.
                List<(Cadastro Item, string Texto, string Codigo)>? c = null, p = null;
                string erro = "";
                for (int t = 1; t <= 3 && c == null; t++)
                {
                    // Both lists are converted before `c` is assigned, so a successful attempt
                    // always leaves `p` set as well.
                    try { var (cl, prod) = BancoFolha.LerCadastros(); p = ParaBusca(prod); c = ParaBusca(cl); }
                    catch (Exception ex) { erro = ex.Message; if (t < 3) Thread.Sleep(1500 * t); }
                }
                // On total failure the previous lists and timestamp are kept untouched.
                if (c != null)
                {
                    produtos = p;
                    clientes = c;
                    cadastrosLidosEm = DateTime.Now;
                }
                // Cleared before any UI message, so the next keystroke can start a new read.
                lendoCadastros = false;
                if (c == null)
                {
                    // Só avisa se não tem nada ainda; se já temos os dados de antes, usa esses.
                    if (avisar || clientes == null)
                        NaTela(() => Avisar("⚠ Não consegui ler os clientes e produtos (" + erro + "). Tento de novo quando você digitar."));
                }
                else if (avisar)
                {
                    // Announces readiness only if the "reading" notice was shown, and resets the
                    // flag so the announcement appears once.
                    NaTela(() => { if (avisouLendo) { avisouLendo = false; Avisar($"Clientes e produtos prontos ({c.Count} clientes, {p!.Count} produtos)"); } });
                }
            });
        }

        private bool avisouLendo;

        /// <summary>
        /// Workbooks whose name starts with this prefix get no client or product cells, so `Papel`
        /// returns `Nenhum` for every cell.
        /// </summary>
        private bool PlanilhaDeCotacao => nomePasta.StartsWith("Cotação de preços", StringComparison.OrdinalIgnoreCase);

        /// <summary>Papel da célula: Cliente, Produto ou nenhum (área de valores).</summary>
        private (TipoCadastro Tipo, bool Codigo) Papel(int l, int c)
        {
            // Returns the cell's registration type and whether it is the code cell (true) or the
            // name cell.
            if (PlanilhaDeCotacao) return (TipoCadastro.Nenhum, false);
            Folha f = grade.Folha;
            // The start row or column is the larger of a fixed minimum and the frozen panes.
            // Example, vertical with `CongelarLinhas` = 5: cell (6,1) is a client name, while
            // (4,0) has no role.
            if (Vertical)
            {
                // Clientes em duas colunas (código e nome) na área de entrada à esquerda;
                // produtos em colunas, com o código na linha 1 e o nome na linha 3.
                if ((c == 0 || c == 1) && l >= Math.Max(3, f.CongelarLinhas)) return (TipoCadastro.Cliente, c == 0);
                // Vertical products: code in row 0 and name in row 2, from column max(2, frozen
                // columns). Example: (0,4) is a product code.
                if ((l == 0 || l == 2) && c >= Math.Max(2, f.CongelarColunas)) return (TipoCadastro.Produto, l == 0);
            }
            else
            {
                // Na orientação horizontal, produtos ficam nas linhas e clientes nas colunas.
                if ((c == 0 || c == 2) && l >= Math.Max(2, f.CongelarLinhas)) return (TipoCadastro.Produto, c == 0);
                // Horizontal clients use row 0 for the code and row 1 for the name, from column
                // max(3, frozen columns).
                if ((l == 0 || l == 1) && c >= Math.Max(3, f.CongelarColunas)) return (TipoCadastro.Cliente, l == 0);
            }
            return (TipoCadastro.Nenhum, false);
        }

        /// <summary>Células de um cadastro na posição indicada (código e nome).</summary>
        private static ((int L, int C) Codigo, (int L, int C) Nome) Celulas(TipoCadastro tipo, int indice)
        {
            // Mirrors `Papel` without the start bounds; `indice` is the row for entries that
            // occupy a row, otherwise the column. Example, vertical product 5: code (0,5), name
            // (2,5).
            if (Vertical)
                return tipo switch
                {
                    TipoCadastro.Cliente => ((indice, 0), (indice, 1)),
                    _ => ((0, indice), (2, indice)),
                };
            return tipo == TipoCadastro.Produto
                ? ((indice, 0), (indice, 2))      // produto: código na col A e nome na col C
                : ((0, indice), (1, indice));     // cliente: código na linha 0 e nome na linha 1
        }

        /// <summary>Um cadastro ocupa uma LINHA inteira (os outros ficam acima/abaixo dele).</summary>
        private static bool NaLinha(TipoCadastro tipo) => (tipo == TipoCadastro.Cliente) == Vertical;

        /// <summary>
        /// Returns null, so the grid shows no list, for cells without a role or for empty text.
        /// </summary>
        private List<Sugestao>? Sugestoes(int l, int c, string texto)
        {
            var (tipo, _) = Papel(l, c);
            if (tipo == TipoCadastro.Nenhum || texto.Length == 0) return null;
            var lista = tipo == TipoCadastro.Cliente ? clientes : produtos;
            // Before the first successful read there is nothing to search, so it starts one and
            // shows the "reading" notice only once.
            if (lista == null)
            {
                LerCadastros(avisar: true);
                if (!avisouLendo) { avisouLendo = true; Avisar("Lendo clientes e produtos… a lista aparece em um instante"); }
                return null;
            }
            // Se a última leitura ficou para trás, tenta atualizar (sem barulho).
            if (DateTime.Now - cadastrosLidosEm > TimeSpan.FromMinutes(10)) LerCadastros();
            // Typed text is stripped of accents and upper-cased to compare against the normalized
            // search text.
            string alvo = MotorFormulas.SemAcento(texto).ToUpperInvariant();
            // Code ranks apply only to all-digit input. Example: typing "12" ranks code 12 as 0
            // and code 120 as 1.
            bool ehNumero = texto.All(char.IsDigit);
            var achados = new List<(int Ordem, Cadastro C)>();
            foreach (var (item, nome, codigo) in lista)
            {
                // Ordem: código igual → código começando → nome começando → começo de uma palavra → contém.
                int ordem = ehNumero && codigo == texto ? 0
                    : ehNumero && codigo.StartsWith(texto) ? 1
                    : nome.StartsWith(" " + alvo) ? 2
                    : nome.Contains(" " + alvo) ? 3
                    : nome.Contains(alvo) ? 4 : -1;
                if (ordem >= 0) achados.Add((ordem, item));
            }
            // At most 12 suggestions, ordered by rank and then alphabetically by name.
            return achados.OrderBy(x => x.Ordem).ThenBy(x => x.C.Nome)
                .Take(12).Select(x => new Sugestao(x.C.Codigo.ToString(), x.C.Nome, x.C.Outro, x.C)).ToList();
        }

        /// <summary>
        /// `hzt` means the entry occupies a row, so `indice` is the row; otherwise it is the
        /// column.
        /// </summary>
        private void Escolheu(int l, int c, Sugestao s)
        {
            if (s.Dado is not Cadastro cad) return;
            var (tipo, _) = Papel(l, c);
            if (tipo == TipoCadastro.Nenhum) return;
            bool hzt = NaLinha(tipo);
            int indice = hzt ? l : c;
            var (certo, _) = Celulas(tipo, indice);
            string numero = cad.Codigo.ToString();

            // Avisa se o mesmo cadastro já aparece em outra posição.
            foreach (var kv in grade.Folha.Celulas)
            {
                (int ol, int oc) = Folha.DeChave(kv.Key);
                // Scans the other cells in the code column (or code row) that have the same role
                // and the same code, and warns about the first duplicate only; the pick still
                // proceeds.
                if ((hzt ? oc == certo.C && ol != indice : ol == certo.L && oc != indice)
                    && Papel(ol, oc).Tipo == tipo && kv.Value.Entrada.Trim() == numero)
                { Avisar($"⚠ {cad.Nome} já está na planilha ({(hzt ? "linha " + (ol + 1) : "coluna " + Folha.NomeColuna(oc))})", null); break; }
            }
            // The name is written upper-cased with the `Valores.Br` culture; the code is written
            // as plain digits.
            var celulas = LinhaDoCadastro(tipo, indice, numero, cad.Nome.ToUpper(Valores.Br));
            grade.DefinirCelulas(celulas);
            // Moves one step along the entry axis to the next entry slot, so the user can keep
            // picking.
            if (hzt) grade.IrPara(l + 1, c); else grade.IrPara(l, c + 1);
        }

        /// <summary>Cadastro vizinho que já tem código digitado — serve de modelo para fórmulas.</summary>
        private int? Vizinha(TipoCadastro tipo, int indice)
        {
            // Checks the previous entry before the next one and returns the first that has a
            // non-empty code in a role cell.
            foreach (var d in new[] { indice - 1, indice + 1 })
            {
                if (d < 0) continue;
                var (codigo, _) = Celulas(tipo, d);
                if (Papel(codigo.L, codigo.C).Tipo == tipo && grade.Folha.EntradaEm(codigo.L, codigo.C).Trim().Length > 0)
                    return d;
            }
            return null;
        }

        /// <summary>Todas as colunas (ou linhas) de um cadastro, copiando as fórmulas do vizinho.</summary>
        private List<(int L, int C, string Entrada, EstiloCelula? Estilo)> LinhaDoCadastro(TipoCadastro tipo, int indice,
            string codigo, string nome)
        {
            Folha f = grade.Folha;
            bool hzt = NaLinha(tipo);
            var (codigoCel, nomeCel) = Celulas(tipo, indice);
            var linha = new List<(int, int, string, EstiloCelula?)>();
            int? d = Vizinha(tipo, indice);
            // With no neighbour to copy from, only the code and name cells are written.
            if (d == null)
            {
                // Sem vizinho para copiar: só o código e o nome.
                linha.Add((codigoCel.L, codigoCel.C, codigo, null));
                linha.Add((nomeCel.L, nomeCel.C, nome, null));
                return linha;
            }
            var (usadoL, usadoC) = f.Usado();
            // The span runs to the used extent and at least one past the code and name cells,
            // capped at 5000. Example: horizontal product with `usadoC` = 10 gives 10 columns.
            for (int k = Math.Min(hzt ? Math.Max(usadoC, Math.Max(codigoCel.C, nomeCel.C) + 1) : Math.Max(usadoL, Math.Max(codigoCel.L, nomeCel.L) + 1), 5000), i = 0; i < k; i++)
            {
                int l = hzt ? indice : i, c = hzt ? i : indice;
                // (lm, cm) is the neighbour's matching cell in the same column (or row).
                int lm = hzt ? d.Value : i, cm = hzt ? i : d.Value;
                bool ehCodigo = l == codigoCel.L && c == codigoCel.C;
                bool ehNome = l == nomeCel.L && c == nomeCel.C;
                string atual = f.EntradaEm(l, c);
                string valor = ehCodigo ? codigo : ehNome ? nome : atual;
                EstiloCelula? eAtual = f.EstiloEm(l, c);
                // Products copy the neighbour's style as is. Clients copy it but keep the current
                // cell's background, or the default when the cell has no style.
                EstiloCelula? eModelo = f.EstiloEm(lm, cm) is { } em
                    ? (tipo == TipoCadastro.Produto ? em : em with { Fundo = eAtual is { } ea ? ea.Fundo : default })
                    : null;
                // Fórmula do vizinho é copiada, deslocada para o novo cadastro
                if (!ehCodigo && !ehNome && valor.Length == 0 && f.Celula(lm, cm) is { } fm && fm.EhFormula)
                    valor = "=" + MotorFormulas.Deslocar(fm.Entrada[1..], l - lm, c - cm);
                // Code and name are always written; other cells only when their value or style
                // would change, so unchanged cells are not rewritten.
                if (ehCodigo || ehNome || valor != atual || eModelo != eAtual)
                    linha.Add((l, c, valor, eModelo));
            }
            return linha;
        }

        /// <summary>Isola o cadastro dessa posição em um campo novo, e joga os de depois/abaixo.</summary>
        private void InserirCadastro(TipoCadastro tipo)
        {
            // Commits any open edit before positions are computed or rows and columns are shifted.
            grade.ConfirmarSeEditando();
            if (clientes == null || produtos == null) { LerCadastros(); Avisar("Lendo clientes e produtos… tente de novo em um instante"); return; }
            bool hzt = NaLinha(tipo);
            Folha f = grade.Folha;
            // These start positions match the lower bounds in `Papel` for each orientation and
            // type.
            int inicio = Vertical ? tipo == TipoCadastro.Cliente ? Math.Max(3, f.CongelarLinhas) : Math.Max(2, f.CongelarColunas)
                : tipo == TipoCadastro.Produto ? Math.Max(2, f.CongelarLinhas) : Math.Max(3, f.CongelarColunas);
            int pos = Math.Max(hzt ? grade.LinhaAtual : grade.ColunaAtual, inicio);
            var (codigoCel, nomeCel) = Celulas(tipo, pos);
            // An empty slot is reused in place; an occupied one first gets a new row or column
            // inserted, and the method stops if that insertion fails.
            bool vaziadipo = f.EntradaEm(codigoCel.L, codigoCel.C).Length == 0 && f.EntradaEm(nomeCel.L, nomeCel.C).Length == 0;
            if (!vaziadipo && !MudarEstrutura(hzt ? 'L' : 'C', pos, 1, true, true)) return;
            grade.IrPara(nomeCel.L, nomeCel.C);
            // Opens an empty editor on the name cell so the suggestion list appears as soon as the
            // user types.
            grade.IniciarEdicao("", true);
            Avisar("Digite o nome ou o código do " + (tipo == TipoCadastro.Cliente ? "cliente" : "produto") + " e escolha na lista (Enter)");
            if (!vaziadipo) LerCadastros();
        }

        /// <summary>Procura uma janela já aberta cuidando dessa planilha; existe no máximo uma por planilha.</summary>
        internal static void AbrirEmJanela(IWin32Window? dono, int idPasta, int idAba)
        {
            // Matches only a form that has this workbook open with a live store. A form still on
            // its start screen never matches.
            var existente = telasAbertas.FirstOrDefault(x => !x.IsDisposed && x.EstaCom(idPasta));
            if (existente != null)
            {
                existente.MostrarOndeEsta();
                // Switches tabs only when the requested tab is one the open form already lists.
                if (existente.idAba != idAba && existente.abas.Any(a => a.Id == idAba))
                    existente.AbrirAba(idAba);
                return;
            }
            // The ids are stored and opened after `Load`, once the form has been shown.
            var tela = new TelaFolha { abrirAoCarregar = (idPasta, idAba), StartPosition = FormStartPosition.CenterScreen, Size = new Size(1280, 800), WindowState = FormWindowState.Maximized };
            tela.Show(dono);
        }

        /// <summary>
        /// A positive id and an open store are both required.
        /// </summary>
        private bool EstaCom(int pasta) => pasta > 0 && idPasta == pasta && banco != null;

        /// <summary>Onde essa janela está hoje: "numa janela aberta" ou "na 2ª guia".</summary>
        private string OndeEsta()
        {
            // Walks the parents up to the hosting `Principal`; a tab number of 0 gives the generic
            // "another tab" text.
            if (TopLevel) return "numa janela aberta";
            Principal? principal = null;
            for (Control? c = Parent; c != null && principal == null; c = c.Parent) principal = c as Principal;
            int guia = principal?.NumeroDaGuiaDe(this) ?? 0;
            return guia > 0 ? $"na {guia}ª guia" : "em outra guia";
        }

        private void MostrarOndeEsta()
        {
            Principal? principal = null;
            Control raiz = this;
            // `raiz` ends as the outermost control, and `principal` is the first `Principal` found
            // on the way up.
            for (Control? c = this; c != null; c = c.Parent) { raiz = c; if (principal == null) principal = c as Principal; }
            principal?.MostrarGuiaDe(this);
            if (raiz is Form janela)
            {
                // A minimized window is restored before activation so it becomes visible.
                if (janela.WindowState == FormWindowState.Minimized) janela.WindowState = FormWindowState.Normal;
                janela.Activate();
            }
        }

        /// <summary>Há alterações guardadas esperando a conexão voltar.</summary>
        public bool TemPendencias => semConexao && (banco?.Pendentes ?? 0) > 0;

        public TelaFolha()
        {
            // Registered in the shared list of open forms that `AbrirEmJanela` searches.
            telasAbertas.Add(this);
            Text = "Planilhas";
            BackColor = Tela.Fundo;
            ForeColor = Color.White;
            Font = new Font("Segoe UI", 9F);
            MontarBarra();
            MontarBarraFormula();
            MontarStatus();
            MontarMenuDaGrade();
            MontarAbas();
            MontarCadastros();
            // Docking takes controls in reverse order of addition. The status bar, tabs and
            // toolbars claim the edges first, and the fill grid, added first, gets the remaining
            // space.
            painelEditor.Controls.Add(grade);
            painelEditor.Controls.Add(painelFormula);
            painelEditor.Controls.Add(barra2);
            painelEditor.Controls.Add(barra);
            painelEditor.Controls.Add(abasBar);
            painelEditor.Controls.Add(status);
            Controls.Add(painelEditor);
            MontarInicio();
            grade.SelecaoMudou += AoMudarSelecao;
            grade.EdicaoMudou += () => presEd = grade.Editando;
            grade.TextoEdicaoMudou += t => { if (!caixaFormula.Focused) caixaFormula.Text = t; };
            // While no workbook is open, `banco` is null and changes are not stored, but the
            // saving indicator still updates.
            grade.CelulasMudaram += m => { banco?.Guardar(m); MostrarSalvando(); };
            grade.TamanhosMudaram += m => { banco?.Guardar(m); MostrarSalvando(); };
            grade.CongelarMudou += (l, c) => { banco?.GuardarCongelar(l, c); MostrarSalvando(); };
            grade.PediuInserirExcluir += inserir => InserirOuExcluirPelaSelecao(inserir);
            // Grid row or column insertions and deletions are applied to the store through
            // `MudarEstrutura` with both flags off.
            grade.EstruturaNoBanco = (eixo, pos, qtd) => MudarEstrutura(eixo, pos, qtd, false, false);
            grade.QuebraMovida += MoverQuebra;
            AplicarVistaQuebras();
            timerAviso.Tick += (_, _) =>
            {
                if (DateTime.Now > avisoAte) { lbAviso.Text = ""; lbAviso.IsLink = false; avisoCelula = null; timerAviso.Stop(); }
            };
            lbAviso.Click += (_, _) =>
            {
                if (avisoCelula is { } ac && painelEditor.Visible)
                    grade.IrPara(ac.L, ac.C);
            };
            grade.MostrarAlteracoes = verAlteracoes;
            Load += (_, _) =>
            {
                // Scales the fixed sizes from 96 DPI. Example: at 144 DPI the factor is 1.5, so
                // the formula panel becomes 51 pixels high.
                float escala = this.DeviceDpi / 96f;
                painelFormula.Height = (int)(34 * escala);
                abasBar.Height = (int)(30 * escala);
                caixaNome.Width = (int)(110 * escala);
                lbFx.Width = (int)(34 * escala);
                // Deferred with `BeginInvoke` so the start screen and the pending workbook open
                // only after `Load` has finished.
                BeginInvoke(new Action(() =>
                {
                    MostrarInicio();
                    if (abrirAoCarregar is { } arq) { abrirAoCarregar = null; AbrirPasta(arq.pasta, arq.aba); }
                }));
            };
        }
    }
}
