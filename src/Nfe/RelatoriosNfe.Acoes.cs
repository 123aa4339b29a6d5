/*
 * Implements the actions of the NF-e report screen: it fills the grid from a list of note lines,
 * keeps the summary cards and the selection footer in step with the grid, shows the right-click
 * and bottom-bar menus according to the selection, and runs the per-note actions (consult or
 * resend, void numbering, cancel, print the DANFE, open the XML). The Status cell text of each row
 * decides which actions are offered, and results go back both to that cell through DefinirStatus
 * and to the NfeRelatorios table. The long SEFAZ actions set the shared Ocupado flag, show a
 * loading overlay and run in Task.Run. Their finally blocks clear Ocupado and the overlay through
 * NaTela, so a second action cannot start while one is running.
 */
using ACBrLib.Core.DFe;
using BrinoNor;
using static BrinoNor.Conf.ConfigGerais;
using BrinoNor.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Tsol = BrinoNor.Tela;

namespace BrinoNor.Nfe
{
    public partial class RelatoriosNfe : Form, ITelaResponsiva
    {
        void PreencherGrid(List<LinhaNota> linhas)
        {
            // Layout is suspended while the grid is rebuilt. Clear drops the previous result, and
            // all new rows are built off-grid and then added in one AddRange call.
            dataGridView1.SuspendLayout();
            dataGridView1.Rows.Clear();
            // The array is sized to linhas.Count and every slot is filled by the loop, so AddRange
            // never receives a null entry. An empty list simply leaves the grid empty.
            var cada = new DataGridViewRow[linhas.Count];
            for (int i = 0; i < linhas.Count; i++)
            {
                var n = linhas[i];
                // The status text is computed once and used both as the cell value and for
                // PintarLinha, so a row's colour always matches its text.
                string statusTxt = TextoStatus(n.Status);
                var row = new DataGridViewRow();
                // The values are positional and must follow the grid's column order: the empty
                // string and the new Guid fill the columns in those positions. Adding, removing or
                // reordering a column means changing this list too.
                row.CreateCells(dataGridView1,
                    Resources.ImageVazia24x24,
                    n.NNfe,
                    n.Data,
                    n.Cliente,
                    n.Emissor,
                    n.VlNota,
                    statusTxt,
                    n.CodVenda,
                    "",
                    n.ChaveNfe,
                    n.CpfEmissor,
                    n.IdEmissor,
                    Guid.NewGuid().ToString(),
                    n.Obs);
                PintarLinha(row, statusTxt);
                cada[i] = row;
            }
            dataGridView1.Rows.AddRange(cada);
            dataGridView1.ResumeLayout();
            // The selection is cleared after the refill, so the footer starts from zero selected
            // rows. The cards and footer are then recomputed from the new rows.
            dataGridView1.ClearSelection();
            AtualizarCards();
            AtualizarSelecao();
        }

        // Os cards de cima mostram o que está na tabela agora — e o que você filtrar também
        void AtualizarCards()
        {
            // Every row counts in qtd and in the sum. "Autorizada" counts as authorized, and
            // anything other than Cancelada or Inutilizada counts as pending, including empty or
            // rejection texts. Example: Autorizada, Cancelada and "Não enviada" give qtd 3, aut 1,
            // pend 1.
            int qtd = 0, aut = 0, pend = 0;
            decimal soma = 0m;
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                qtd++;
                soma += Tsol.Dec(row.Cells["VlNota"].Value);
                // A null cell becomes an empty string, which falls into the pending count.
                string st = row.Cells["Status"].Value?.ToString() ?? "";
                if (st.Equals("Autorizada", StringComparison.OrdinalIgnoreCase)) aut++;
                else if (!st.Equals("Cancelada", StringComparison.OrdinalIgnoreCase)
                      && !st.Equals("Inutilizada", StringComparison.OrdinalIgnoreCase)) pend++;
            }
            TxtQtd.Text = qtd.ToString();
            TxtTotal.Text = Tsol.Moeda(soma);
            TxtAutorizadas.Text = aut.ToString();
            TxtPendentes.Text = pend.ToString();
        }

        // Rodapé: quantas notas estão selecionadas na tabela
        void DataGridView1_SelectionChanged(object sender, EventArgs e) => AtualizarSelecao();

        void AtualizarSelecao()
        {
            int sel = dataGridView1.SelectedRows.Count;
            int total = dataGridView1.RowCount;
            // With zero or one row selected, only the total is shown, singular or plural: a total
            // of 1 gives "1 NOTA". With two or more, the selected VlNota values are summed, for
            // example "3 SELIONADAS DE 10" followed by the formatted sum.
            if (sel <= 1)
            {
                LbSelect.Text = $"{total} {(total == 1 ? "NOTA" : "NOTAS")}";
                return;
            }
            decimal soma = dataGridView1.SelectedRows.Cast<DataGridViewRow>()
                .Sum(r => Tsol.Dec(r.Cells["VlNota"].Value));
            LbSelect.Text = $"{sel} SELECIONADAS DE {total}  •  {Tsol.Moeda(soma)}";
        }

        // Botão direito: o menu do que está selecionado (uma ou várias notas).
        void ContextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            int sel = dataGridView1.SelectedRows.Count;
            // Cancelling the Opening event keeps the menu from appearing when nothing is selected.
            if (sel == 0) { e.Cancel = true; return; }

            bool uma = sel == 1;
            // The void item appears if any selected row passes PodeInutilizar. This is the same
            // rule BtMais_Click and InutilizarSelecionadas use.
            MnInutilizarMenu.Visible = Selecionadas().Any(r => PodeInutilizar(Celula(r, "Status")));
            // cancelar, XML e consulta de erro só pra uma nota de cada vez
            cANCELARNFEToolStripMenuItem.Visible = uma;
            AbrirXmlPastaToolStripMenuItem.Visible = uma;
            AbrirXmlToolStripMenuItem.Visible = uma;
            ConsultaErroToolStripMenuItem.Visible = uma;
        }

        // =================================================================
        //  Barra de baixo: WhatsApp e +
        // =================================================================

        // Abre o menu em cima do botão (a barra de baixo está colada na borda da tela).
        void BtWhatsApp_Click(object sender, EventArgs e)
        {
            // A negative Y equal to the menu's preferred height puts the menu's bottom edge at the
            // button's top edge, so it opens upward.
            MenuWhats.Show(BtWhatsApp, new Point(0, -MenuWhats.PreferredSize.Height));
        }

        void BtMais_Click(object sender, EventArgs e)
        {
            // Cancelar e abrir o XML são de uma nota só de cada vez; o resto vale para várias.
            bool uma = dataGridView1.SelectedRows.Count == 1;
            // The chained assignment sets all four items to the same value. Here single-note items
            // are disabled, while the right-click menu hides them instead.
            MnCancelar.Enabled = MnAbrirXml.Enabled
                = MnMostrarPasta.Enabled = MnConsultarErro.Enabled = uma;
            // The void item is enabled by the same rule that makes it visible in the right-click
            // menu.
            MnInutilizarMais.Enabled = Selecionadas().Any(r => PodeInutilizar(Celula(r, "Status")));
            MenuMais.Show(BtMais, new Point(0, -MenuMais.PreferredSize.Height));
        }

        void DataGridView1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Header clicks (RowIndex below 0) and non-left buttons are ignored. The print handler
            // works on the current selection, not on e.RowIndex.
            if (e.RowIndex < 0 || e.Button != MouseButtons.Left) return;
            // The print handler does not restrict to one note, so a double-click prints every
            // selected note.
            ImprDanfToolStripMenuItem_Click(sender, e); // abre o DANFE
        }

        // Avisa quando não há nota selecionada (ou há mais de uma onde só cabe uma).
        bool TemSelecao(bool somenteUma = false)
        {
            // Callers return as soon as this gives false; the warning has already been shown here.
            int sel = dataGridView1.SelectedRows.Count;
            if (sel == 0) { Global.Aviso("Selecione a nota na lista."); return false; }
            if (somenteUma && sel > 1) { Global.Aviso("Selecione só uma nota para esta opção."); return false; }
            return true;
        }

        // As linhas selecionadas na ordem em que aparecem (montagem das faixas de
        // inutilização depende disso).
        List<DataGridViewRow> Selecionadas() =>
            dataGridView1.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index).ToList();

        /// <summary>Caminho do XML como está no banco. Há caminho antigo com barra "/"
        /// (o Windows não achava o arquivo) — vira "\" antes de usar.</summary>
        static string CaminhoXml(DataRow r) =>
            (r["CaminhoXml"]?.ToString() ?? "").Replace("/", Path.DirectorySeparatorChar.ToString());

        /// <summary>
        /// Shows one modal warning per note whose XML file is missing. When printing, several can
        /// appear one after another.
        /// </summary>
        static void AvisoXmlNaoEncontrado(object nNfe) =>
            MessageBox.Show($"Não foi encontrado o caminho da NFe numero {nNfe}.",
                "CalteNia avisa..", MessageBoxButtons.OK, MessageBoxIcon.Warning);

        // =================================================================
        //  Ações sobre as notas selecionadas (clique direito / barra de baixo)
        // =================================================================

        // 1) Consulta a situação na SEFAZ e reenvia a que não consta lá.
        void EnviarNotaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // TemSelecao runs first, so its warning still appears while another action is busy.
            if (!TemSelecao() || Ocupado) return;
            // Inutilizada rows are dropped. Each tuple holds the row (Item1), IdUsuario (Item2),
            // key (Item3) and CodVenda (Item4), read from the cells before the background task
            // starts.
            var Notas = Selecionadas()
                .Where(r => !Celula(r, "Status").Equals("Inutilizada", StringComparison.OrdinalIgnoreCase))
                .Select(r => (r, (Celula(r, "IdUsuario")), Celula(r, "ChaveNfe"),
                              Celula(r, "CodVenda")))
                .ToList();
            if (Notas.Count == 0)
            { Global.Aviso("As notas selecionadas estão inutilizadas."); return; }

            // Ocupado is set on the UI side before Task.Run and is cleared only in the finally
            // block below.
            Ocupado = true;
            MostrarCarregando(true, "CONSULTANDO...");
            Task.Run(() =>
            {
                var SemPedido = new List<string>();
                int i = 0;
                try
                {
                    foreach (var n in Notas)
                    {
                        // atual is a per-iteration copy, so the lambda shows that note's number
                        // rather than the shared counter.
                        int atual = ++i;
                        NaTela(() => LbCarregando.Text = $"NOTA {atual} DE {Notas.Count}...");
                        // Each note has its own try, so an error on one note shows a message and
                        // the loop moves on to the next.
                        try { EnviarOuConsultar(n.Item1, n.Item2, n.Item3, n.Item4, SemPedido); }
                        catch (Exception ex)
                        {
                            NaTela(() => MessageBox.Show(ex.Message,
                                "Erro ao enviar/consultar a nota",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning));
                        }
                    }
                }
                finally
                {
                    // SemPedido is gathered across all notes and reported once, after the overlay
                    // is hidden.
                    NaTela(() =>
                    {
                        Ocupado = false;
                        MostrarCarregando(false, "CARREGANDO...");
                        if (SemPedido.Count > 0)
                            Global.Aviso("Estas notas não estão na SEFAZ e não têm pedido ligado, então não dá para " +
                                "reenviar: " + string.Join(", ", SemPedido));
                    });
                }
            });
        }

        /// <summary>Consulta a situação na SEFAZ. Se a nota não consta lá, monta a nota
        /// de novo com os dados do pedido (EmissaoNfe.EmitirNfe) e reenvia com o número e
        /// o cNF antigos; em qualquer outro caso grava a situação retornada.</summary>
        void EnviarOuConsultar(DataGridViewRow row, string IdUsuario, string Chave, string CodVenda, List<string> semPedido)
        {
            // Chave2 is the key passed through Tsol.Sql and is used only inside SQL text. The raw
            // Chave goes to ACBr.
            string Chave2 = Tsol.Sql(Chave);
            DataTable dt = MySql.ReadMySql(
                "select Id,nNfe,CaminhoXml,DataEmissao,SR,UfDestino,cNfe from NfeRelatorios where ChaveNfe = '"
                + Chave2 + "'");
            // A key with no row in NfeRelatorios is skipped without any message.
            if (dt.Rows.Count == 0) return;
            DataRow r = dt.Rows[0];
            string UfDestino = r["UfDestino"]?.ToString() ?? "";
            // DBNull becomes 0 for cNfe and nNfe and false for SR. These values are then passed to
            // EmitirNfe as they are.
            int cNfe = r["cNfe"] == DBNull.Value ? 0 : Convert.ToInt32(r["cNfe"]);
            int nNfe = r["nNfe"] == DBNull.Value ? 0 : Convert.ToInt32(r["nNfe"]);
            bool SR = r["SR"] != DBNull.Value && Convert.ToBoolean(r["SR"]);

            // situação na SEFAZ
            using (var acbr = new ACBrLib.NFe.ACBrNFe("", ""))
            {
                try
                {
                    // The configuration file is picked per IdUsuario: an IdUsuario of "12" reads
                    // ACBrLib12.ini from DiretorioConfigInterno.
                    acbr.ConfigLer(Path.Combine(Global.DiretorioConfigInterno, "ACBrLib" + IdUsuario + ".ini"));
                    acbr.LimparLista();
                    int cStat = acbr.Consultar(Chave, false).CStat;
                    switch (cStat)
                    {
                        // cStat 217, 613 and 0 are the only results that fall through to the
                        // resend below. The status is changed on the grid only, not in the
                        // database.
                        case 217: case 613: case 0: // a nota não consta na SEFAZ
                            DefinirStatus(row, "Não enviada");
                            break; // segue e reenvia
                        // Any other code is written to both the grid and the Status column, and
                        // the method returns without resending.
                        default: // qualquer outra situação: grava como está
                            DefinirStatus(row, TextoStatus(cStat));
                            MySql.WriteMySql("update NfeRelatorios set Status=" + cStat
                                + " where ChaveNfe = '" + Chave2 + "'");
                            return;
                    }
                }
                catch (Exception ex)
                {
                    // A failed consult shows a message and returns. The note is not added to
                    // semPedido, and the caller's catch is not reached.
                    NaTela(() => MessageBox.Show(ex.Message, "Verifique sua conexão com a internet.",
                        MessageBoxButtons.OK, MessageBoxIcon.Error));
                    return;
                }
            }

            // reenvia à SEFAZ: emissão do zero com os dados do pedido
            if (CodVenda.Trim('0', ' ').Length == 0)
            {
                // A CodVenda made only of zeros and spaces ("000" or "") counts as no order. The
                // note number is collected for the single warning shown at the end.
                semPedido.Add(nNfe.ToString()); // não tem pedido ligado: não tem o que remontar
                return;
            }
            // The SR column from NfeRelatorios is carried over as SimplesRemessa.
            var extra = new OutrasInforNfe { SimplesRemessa = SR };
            // The nNfe and cNfe read above are passed to EmitirNfe, together with whether CodVenda
            // contains a comma.
            EmissaoNfe.EmitirNfe(CodVenda, this, Convert.ToInt32(IdUsuario), UfDestino, extra,
                CodVenda.Contains(','), nNfe, cNfe, true);

            // confere como ficou a nota no banco
            dt = MySql.ReadMySql("select Status from NfeRelatorios where ChaveNfe = '" + Chave2 + "'");
            // The status is read back from the database after emission. The grid changes only if
            // the row exists and Status is not null.
            if (dt.Rows.Count > 0 && dt.Rows[0]["Status"] != DBNull.Value)
                DefinirStatus(row, TextoStatus(Convert.ToInt32(dt.Rows[0]["Status"]), true));
        }

        // 2) ---- INUTILIZAR ---
        static bool PodeInutilizar(string situacao)
        {
            // "Não enviada" can be voided. Empty, Autorizada, Cancelada and Inutilizada cannot.
            // Any other text must start with digits: a status starting "999" parses to 999, which
            // is not listed, so it gives true. One starting "100" gives false, and text with no
            // leading digit, such as "EM PROCESSAMENTO", fails the parse and gives false.
            if (situacao.Equals("Não enviada", StringComparison.OrdinalIgnoreCase)) return true;
            if (situacao.Length == 0
                || situacao.Equals("Autorizada", StringComparison.OrdinalIgnoreCase)
                || situacao.Equals("Cancelada", StringComparison.OrdinalIgnoreCase)
                || situacao.Equals("Inutilizada", StringComparison.OrdinalIgnoreCase)) return false;
            // rejeição: a SEFAZ deixou passar a numeração sem nota — pode inutilizar;
            // os códigos de nota existente na SEFAZ ficam de fora
            if (!int.TryParse(new string(situacao.TakeWhile(char.IsDigit).ToArray()), out int cStat))
                return false;
            return !(cStat is 100 or 101 or 102 or 103 or 104 or 105 or 110 or 135 or 150 or 151 or 155
                or 205 or 301 or 302 or 303);
        }

        // Inutiliza numeração: pergunta a justificativa (como o Cancelar) e, ao OK, 
        // manda os eventos de inutilização da SEFAZ.
        void InutilizarSelecionadas()
        {
            // Runs in four stages: filtering, grouping, confirmation, and then a background run
            // that first consults and then voids the notes.
            if (!TemSelecao() || Ocupado) return;
            // Só as não autorizadas: Autorizada/Cancelada/Inutilizada não pode ser
            // inutilizada. As comprovadas de verdade serão confirmadas na SEFAZ dentro
            // da execução (consulta antes de inutilizar).
            var itens = Selecionadas()
                .Where(r => PodeInutilizar(Celula(r, "Status")))
                .Select(r => (r, Cnpj: Celula(r, "IdUsuario"), Cpf: Celula(r, "CpfEmissor"),
                              Emissor: Celula(r, "Emissor"), Chave: Celula(r, "ChaveNfe"),
                              nNfe: int.TryParse(Celula(r, "nNfe"), out int n) ? n : 0))
                .Where(x => x.nNfe > 0 && x.Chave.Length == 44 && x.Chave.All(char.IsDigit)
                            && int.TryParse(x.Cnpj, out _)) // int.parse duro depois: um fora do formato (redigitado à mão) não pode gritar
                .ToList();
            // The filter keeps rows passing PodeInutilizar that have nNfe > 0, a 44-digit key and
            // an IdUsuario that parses as int, so the later int.Parse calls on Cnpj and the key
            // cannot throw. Rows that fail are dropped silently.
            if (itens.Count == 0)
            { Global.Aviso("Nenhuma das notas selecionadas pode ser inutilizada (só as que não foram autorizadas)."); return; }

            // Eventos de inutilização: a SEFAZ guarda UM evento por ano de numeração,
            // CNPJ, modelo e SÉRIE — então um grupo por emissor + modelo + série.
            var grupos = itens.GroupBy(x => (int.Parse(x.Cnpj), x.Cpf, x.Emissor,
                int.Parse(x.Chave.Substring(22, 3)),    // série (posição 23-25 da chave)
                int.Parse(x.Chave.Substring(20, 2)),    // modelo (posição 21-22)
                2000 + int.Parse(x.Chave.Substring(2, 2)))).ToList(); // ano (AAMM 3-6)
            // Groups are keyed by CNPJ, CPF, emitter, series (key chars 22-24), model (chars
            // 20-21) and year (2000 + chars 2-3). The summary has one line per group listing its
            // number ranges.
            string resumo = string.Join("\r\n", grupos.Select(g =>
                $"{g.Key.Item3} - série {g.Key.Item4}: {Inutilizacao.Lista(Inutilizacao.Faixas(g.Select(x => x.nNfe)))}"));
            // This count comes from all filtered notes. Notes found to exist at SEFAZ are removed
            // later, so fewer events may actually be sent.
            int eventos = grupos.Sum(g => Inutilizacao.Faixas(g.Select(x => x.nNfe)).Count);

            using (var tela = new TelaInutilizar(
                $"{itens.Count} nota(s) não autorizada(s) • {eventos} evento(s) de inutilização" +
                "\nAntes, cada nota é consultada na SEFAZ (a que foi autorizada fica de fora).", resumo))
            {
                // Only OK continues. The justification and the WhatsApp choice are read here, on
                // the UI thread, before the using block disposes the dialog.
                if (Sombra.ShowDialogComSombra(tela, this) != DialogResult.OK) return;
                string just = tela.Justificativa; // guardada antes de descartar a tela
                string cel = tela.ReceberWhatsApp ? Inutilizacao.EscolherWhatsApp(this) : "";

                Ocupado = true;
                MostrarCarregando(true, "CONSULTANDO...");
                // The lambda is async because EnviarWhatsApp is awaited inside the range loop.
                Task.Run(async () =>
                {
                    try
                    {
                    // Maps "|" + key to whether the note exists at SEFAZ. Each group fills it for
                    // all its notes before the filter below reads it.
                    var visto = new Dictionary<string, bool>(); // '|chave' -> já existe na SEFAZ
                    foreach (var g in grupos)
                    {
                        var lst = g.ToList();
                        var r0 = lst[0];
                        string ctn = Tsol.Sql(r0.Cpf); // o CNPJ é o login do WebServices do ACBr
                        // The group's ACBr configuration file is ACBrLib{Cnpj}.ini. If it is
                        // missing, every note in the group is marked and the group is skipped.
                        string logCnpj = Path.Combine(Global.DiretorioConfigInterno, "ACBrLib" + r0.Cnpj + ".ini");
                        if (!File.Exists(logCnpj)) { MarcarRejeicao(lst, "CNPJ sem configuração de notas (ACBrLib)"); continue; }

                        // 1) consulta: na SEFAZ não se inutiliza nota que existe
                        // (Autorizada, Cancelada ou Em processamento)
                        bool existe;
                        // One ACBr instance consults every note of the group. If any consult
                        // throws, the whole group is marked with the communication error and
                        // skipped, including notes already consulted.
                        using (var acbr = new ACBrLib.NFe.ACBrNFe("", ""))
                        {
                            try
                            {
                                acbr.ConfigLer(logCnpj);
                                foreach (var x in lst)
                                {
                                    int cStat0 = acbr.Consultar(x.Chave, false).CStat;
                                    // 0, 217 and 613 count as not existing, the same set
                                    // EnviarOuConsultar treats as not at SEFAZ. A note that exists
                                    // gets its real status in the grid and the database.
                                    existe = cStat0 != 0 && cStat0 != 217 && cStat0 != 613;
                                    visto["|" + x.Chave] = existe;
                                    if (existe)
                                    {
                                        DefinirStatus(x.r, TextoStatus(cStat0));
                                        MySql.WriteMySql("update NfeRelatorios set Status=" + cStat0
                                            + " where ChaveNfe = '" + Tsol.Sql(x.Chave) + "'");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MarcarRejeicao(lst, "Sem comunicação com a SEFAZ: " + ex.Message);
                                NaTela(() => MessageBox.Show(ex.Message, "Consultando a SEFAZ",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning));
                                continue;
                            }
                        }
                        // Only notes confirmed as not existing are voided. The others get a grid
                        // message explaining why.
                        var aInut = lst.Where(x => !visto["|" + x.Chave]).ToList();
                        foreach (var bar in lst.Where(x => visto["|" + x.Chave]))
                            MarcarRejeicao(new[] { bar },
                                "A NOTA EXISTE NA SEFAZ (NÃO PODE SER INUTILIZADA)");
                        if (aInut.Count == 0) continue;

                        // 2) faixas + eventos (modelo e série saem da chave da própria nota
                        // — todas do grupo têm a mesma, é o que agrupou)
                        foreach (var faixa in Inutilizacao.Faixas(aInut.Select(x => x.nNfe)))
                        {
                            // Year, model and series come from the first note's key; every note in
                            // the group shares them because they are part of the grouping key.
                            var res = Inutilizacao.Inutilizar(int.Parse(r0.Cnpj), r0.Cpf,
                                2000 + int.Parse(r0.Chave.Substring(2, 2)), int.Parse(r0.Chave.Substring(20, 2)),
                                int.Parse(r0.Chave.Substring(22, 3)), faixa, just);
                            // The WhatsApp send happens only when voiding succeeded and returned
                            // XML. Its result text is appended to the message.
                            string env = res.Ok && res.Xml != null ? await Inutilizacao.EnviarWhatsApp(cel, new List<string> { res.Xml }, $"série {r0.Chave.Substring(22, 3)}, número(s) {faixa}") : "";
                            string msg = (res.Ok ? "✅ " : "❌ ") + res.Mensagem + (env.Length > 0 ? " (" + env + ")" : "");
                            // ok follows res.Ok, since only a successful result gets the ✅ prefix.
                            bool ok = msg.StartsWith("✅");
                            // Every note whose number lies within the range shares its result. For
                            // a range of 10 to 12, notes 10, 11 and 12 all become Inutilizada with
                            // Status 150, or all get the failure text without the leading mark and
                            // spaces.
                            foreach (var x in aInut.Where(x => x.nNfe >= faixa.Ini && x.nNfe <= faixa.Fim))
                            {
                                if (ok)
                                {
                                    DefinirStatus(x.r, "Inutilizada");
                                    MySql.WriteMySql("update NfeRelatorios set Status=150 where ChaveNfe = '"
                                        + Tsol.Sql(x.Chave) + "'");
                                }
                                else MarcarRejeicao(new[] { x }, msg.TrimStart('❌', '⚠', ' '));
                            }
                        }
                    }
                    }
                    catch (Exception erro)
                    {
                        // An error that escapes the per-group handling ends the whole run,
                        // including any groups not yet processed.
                        NaTela(() => MessageBox.Show(erro.Message, "Erro ao inutilizar",
                            MessageBoxButtons.OK, MessageBoxIcon.Error));
                    }
                    finally
                    {
                    // After every run, whether it succeeded or failed, the flag and overlay are
                    // reset and Pesquisar is called.
                    NaTela(() => { Ocupado = false; MostrarCarregando(false, "CARREGANDO..."); Pesquisar(); });
                    }
                });
            }
        }

        /// <summary>Mostra na linha de cada nota o motivo de não ter sido inutilizada.</summary>
        void MarcarRejeicao(IEnumerable<(DataGridViewRow r, string Cnpj, string Cpf, string Emissor, string Chave, int nNfe)> itens, string motivo)
        {
            // Only the grid's Status cell is changed; the database is not touched.
            foreach (var x in itens)
                DefinirStatus(x.r, motivo);
        }

        // 3) ---- CANCELAR ---
        void CancelarNfeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Cancelling needs exactly one selected note and no other action running.
            if (!TemSelecao(somenteUma: true) || Ocupado) return;
            var Row = dataGridView1.SelectedRows[0];
            string IdUsuario = Celula(Row, "IdUsuario");
            string ChaveNfe = Celula(Row, "ChaveNfe");
            string CpfEmissor = Celula(Row, "CpfEmissor");
            string nNfe = Celula(Row, "nNfe");

            DialogResult x1 = MessageBox.Show($"Cancelar a NF-e número {nNfe} de {Celula(Row, "Cliente")}?",
                "CalteNia avisa...", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (x1 != DialogResult.Yes) return;

            // Empresa que exige a Justificativa do Cancelamento
            string Justificativa = "Nota com pedido/preço errado";
            // The default justification is used when the configuration does not require one. When
            // it does, the InputBox starts with that text, Cancel aborts, and anything shorter
            // than 15 characters is refused.
            bool exigeJust = ConfigGeral.Config_Nf.JustCancelamento;
            if (exigeJust)
            {
                if (InputBox.Show("WebServices Eventos: Cancelamento",
                    "Justificativa do Cancelamento", false, ref Justificativa) != DialogResult.OK) return;
            }

            if (exigeJust && Justificativa.Length < 15)
            {
                MessageBox.Show("A Justificativa deve conter pelo menos 15 caracteres.",
                    "CalteNia avisa...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The ACBr instance is created on the UI thread, used inside the task and disposed in
            // its finally block.
            var ACBrNFe = new ACBrLib.NFe.ACBrNFe(Path.Combine(Global.DiretorioConfigInterno,
                "ACBrLib" + IdUsuario + ".ini"), "");
            ACBrNFe.ConfigLer("");
            // The SQL text uses the Tsol.Sql form; ACBr receives the raw ChaveNfe.
            string Chave = Tsol.Sql(ChaveNfe);
            Ocupado = true;
            MostrarSefaz("ENVIANDO A SEFAZ...");
            Task.Run(() =>
            {
                bool Pesquisar_ = false;
                try
                {
                    // The note is consulted before cancelling. 101 means it is already cancelled
                    // and above 101 means it is still processing; both write the status and return
                    // with no reload. Codes of 100 or below go on to Cancelar.
                    var resp = ACBrNFe.Consultar(ChaveNfe);
                    if (resp.CStat == 101) // já está cancelada
                    {
                        if (MySql.WriteMySql("update NfeRelatorios set Status=101 where ChaveNfe = '" + Chave + "'"))
                            DefinirStatus(Row, "Cancelada");
                        return;
                    }
                    if (resp.CStat > 101) // Ainda não autorizada, mas tentando...
                    {
                        if (MySql.WriteMySql("update NfeRelatorios set Status=" + resp.CStat +
                            " where ChaveNfe = '" + Chave + "'"))
                            DefinirStatus(Row, "EM PROCESSAMENTO");
                        return;
                    }

                    // If the database write after a 101 fails, the method returns without
                    // reloading the grid.
                    var x = ACBrNFe.Cancelar(ChaveNfe, Justificativa, CpfEmissor, 1);
                    if (x.CStat == 101) // Cancelado com sucesso
                    {
                        if (!MySql.WriteMySql("update NfeRelatorios set Status=101 where ChaveNfe = '"
                            + Chave + "'")) return;
                        NaTela(() => MostrarSefaz("CANCELADO COM SUCESSO"));
                        // The one-second pause keeps the success message on screen before the grid
                        // reloads.
                        Thread.Sleep(1000);
                        Pesquisar_ = true;
                    }
                    else if (x.CStat == 135) // Aguarde...
                    {
                        // Update temporário pra não poder clicar em outro lugar até recarregar a tabela
                        if (!MySql.WriteMySql("update NfeRelatorios set Status=105 where ChaveNfe = '"
                            + Chave + "'")) return;

                        // The counter runs 4 down to 0, giving five one-second waits. s is a
                        // per-iteration copy for the lambda.
                        for (int seg = 4; seg >= 0; seg--) // contador de 5s
                        {
                            int s = seg;
                            NaTela(() => MostrarSefaz("AGUARDANDO RESPOSTA DA SEFAZ (" + s + ")"));
                            Thread.Sleep(1000);
                        }
                        // verifica novamente se ja foi cancelado
                        resp = ACBrNFe.Consultar(ChaveNfe);
                        // A second consult decides the outcome: 101 records the cancel and reloads
                        // the grid, anything else keeps 105 and asks the user to consult again
                        // later.
                        if (resp.CStat == 101) // Cancelada
                        {
                            NaTela(() => MostrarSefaz("CANCELADO COM SUCESSO"));
                            Thread.Sleep(1000);
                            if (!MySql.WriteMySql("update NfeRelatorios set Status=101 where ChaveNfe = '"
                               + Chave + "'")) return;
                            Pesquisar_ = true;
                        }
                        else
                        {
                            MySql.WriteMySql("update NfeRelatorios set Status=105 where ChaveNfe = '"
                            + Chave + "'"); // Aguarde...
                            NaTela(() => Global.Aviso("AGUARDANDO RESPOSTA DA SEFAZ... Consulte a nota de novo em alguns minutos."));
                        }
                    }
                    else
                    {
                        // This writes the status from the first consult, and shows the cancel
                        // response's XMotivo in upper case.
                        MySql.WriteMySql("update NfeRelatorios set Status=" + resp.CStat + " where ChaveNfe = '"
                            + Chave + "'"); // situação consultada antes do cancelamento
                        string Mensagem = (x.XMotivo ?? "").ToUpper();
                        NaTela(() => Global.Aviso(Mensagem));
                    }
                }
                catch (Exception exception)
                {
                    NaTela(() => MessageBox.Show(exception.Message, "Erro",
                        MessageBoxButtons.OK, MessageBoxIcon.Error));
                }
                finally
                {
                    // Dispose errors are swallowed so the UI reset below still runs.
                    try { ACBrNFe.Dispose(); } catch { }
                    NaTela(() =>
                    {
                        Ocupado = false;
                        MostrarSefaz(null);
                        if (Pesquisar_)
                            Pesquisar(); // só atualiza quando há retorno confirmado de que foi cancelado
                    });
                }
            });
        }

        // 4) ---- Imprimir DANFE ---
        void ImprDanfToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Printing accepts several notes. The IdUsuario of the first row on screen is used for
            // all of them.
            if (!TemSelecao()) return;

            var sel = Selecionadas(); // como aparecem na tela
            string IdUsuario = Celula(sel[0], "IdUsuario");

            // The keys become a quoted IN list. Each existing file is printed together, each
            // missing one gets its own warning, and nothing prints if no file is found.
            string chaves = string.Join(",", sel.Select(r => "'" + Tsol.Sql(Celula(r, "ChaveNfe")) + "'"));
            var caminhos = new List<string>();
            foreach (DataRow r in MySql.ReadMySql("select CaminhoXml,nNfe from NfeRelatorios where ChaveNfe in(" + chaves + ")").Rows)
            {
                string path = CaminhoXml(r);
                if (File.Exists(path)) caminhos.Add(path);
                else AvisoXmlNaoEncontrado(r["nNfe"]);
            }
            if (caminhos.Count > 0)
                EmissaoNfe.ImprimirDanf(caminhos, IdUsuario, true);
        }

        // 5) ---- XML ---
        void AbrirXmlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!TemSelecao(somenteUma: true)) return;
            string Chave = Tsol.Sql(Celula(dataGridView1.SelectedRows[0], "ChaveNfe"));
            DataTable dt = MySql.ReadMySql(
                "select nNfe,CaminhoXml from NfeRelatorios where chaveNfe = '" + Chave + "'");
            if (dt.Rows.Count == 0) return;
            string path = CaminhoXml(dt.Rows[0]);
            // The XML opens through Global.OpenBrowser using the path normalised by CaminhoXml.
            if (File.Exists(path)) Global.OpenBrowser(path);
            else AvisoXmlNaoEncontrado(dt.Rows[0]["nNfe"]);
        }

        void AbrirXmlPastaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!TemSelecao(somenteUma: true)) return;
            string Chave = Tsol.Sql(Celula(dataGridView1.SelectedRows[0], "ChaveNfe"));
            DataTable dt = MySql.ReadMySql(
                "select nNfe,CaminhoXml from NfeRelatorios where ChaveNfe = '" + Chave + "'");
            if (dt.Rows.Count == 0) return;
            string path = CaminhoXml(dt.Rows[0]);
            // Explorer's /select opens the folder with the XML file highlighted.
            if (File.Exists(path)) Process.Start("explorer.exe", $"/select, {path}");
            else AvisoXmlNaoEncontrado(dt.Rows[0]["nNfe"]);
        }
    }
}
