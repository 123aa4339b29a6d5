/*
 * Moves spreadsheet content in and out of the window and keeps the open tab in step with the
 * database. Excel import reads every sheet before touching the database, then creates a folder
 * with one tab per sheet and writes each tab's cells, sizes and frozen panes. Export and printing
 * combine the grid's live sheet with the others through TodasAsAbas. The page-break view takes
 * page starts from ImpressaoFolha.Paginar; dragging a break rewrites the tab's print settings,
 * shrinks the percentage when needed, and saves through AplicarImpressao. IniciarSincronia starts
 * a background loop that saves pending edits and hands remote changes to DepoisDaSincronia on the
 * UI thread; PararSincronia cancels it and tries one last save.
 */
namespace BrinoNor.PlanilhaOnline;

using System.Diagnostics;
using BrinoNor.Gastos;

/// <summary>A janela da planilha: grade + abas, importando/exportando e sincronizando com o banco.</summary>
internal sealed partial class TelaFolha : Form, ITelaResponsiva, ITelaComPendencias
{
    /// <summary>Lê um arquivo do Excel (todas as abas) e guarda como uma planilha nova no banco.</summary>
    void ImportarExcel()
    {
        // Only .xlsx and .xlsm are offered, and cancelling the dialog leaves everything as it was.
        using var abrir = new OpenFileDialog { Filter = "Excel (*.xlsx;*.xlsm)|*.xlsx;*.xlsm", Title = "Importar planilha do Excel" };
        if (abrir.ShowDialog(this) != DialogResult.OK)
            return;
        // The wait cursor is reset in the finally block on every exit path, including the early
        // returns below.
        Cursor = Cursors.WaitCursor;
        try
        {
            // lê antes de mexer em qualquer coisa: se o arquivo estiver aberto ou corrompido, sai sem criar nada
            var folhas = ExcelFolha.ImportarTodas(abrir.FileName);
            // A workbook with no sheets is rejected before any folder exists in the database.
            if (folhas.Count == 0)
            {
                MessageBox.Show("O arquivo não tem nenhuma aba.", "Planilha");
                return;
            }
            var nome = Path.GetFileNameWithoutExtension(abrir.FileName);
            // On a name clash the cursor is reset so the dialog is usable, and the suggested name
            // is the old one plus " (2)". A null answer means cancel, and nothing has been created
            // yet.
            if (BancoFolha.NomeDePastaExiste(nome))
            {
                Cursor = Cursors.Default;
                MessageBox.Show($"Já existe uma planilha chamada \"{nome}\".\n\nEscolha outro nome para a que vai ser importada.",
                    "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Information);
                var novoNome = PerguntarNomePasta("Importar do Excel", "Nome da planilha importada:", nome + " (2)");
                if (novoNome == null)
                    return;
                nome = novoNome;
                Cursor = Cursors.WaitCursor;
            }
            // CriarPasta creates the folder together with a first tab named after the first sheet.
            // That is why the loop reuses idPrimeira when i is 0 and calls CriarAba only for the
            // later sheets.
            var (idPasta, idPrimeira) = BancoFolha.CriarPasta(nome, folhas[0].Nome);
            int alteradas = 0;
            for (var i = 0; i < folhas.Count; i++)
            {
                var idDestino = i == 0 ? idPrimeira : BancoFolha.CriarAba(idPasta, folhas[i].Nome);
                // Each tab gets its own BancoFolha, which is loaded before changes are queued on
                // it.
                var banco = new BancoFolha(idDestino, idPasta);
                banco.Carregar();
                // Each imported cell becomes a MudancaCelula. Folha.DeChave splits its dictionary
                // key into row and column, and the entry and style come from the sheet.
                banco.Guardar(folhas[i].Celulas.Select(kv => { var (l, c) = Folha.DeChave(kv.Key); return new MudancaCelula(l, c, "", EstiloCelula.Padrao, kv.Value.Entrada, kv.Value.Estilo); }).ToList());
                // Column widths are tagged 'C' and row heights 'L', and both go into one queued
                // batch.
                banco.Guardar(folhas[i].Larguras.Select(x => new MudancaTamanho('C', x.Key, 88, x.Value))
                    .Concat(folhas[i].Alturas.Select(x => new MudancaTamanho('L', x.Key, 21, x.Value))).ToList());
                // Frozen panes are stored only when at least one count is positive.
                if (folhas[i].CongelarLinhas > 0 || folhas[i].CongelarColunas > 0)
                    banco.GuardarCongelar(folhas[i].CongelarLinhas, folhas[i].CongelarColunas);
                banco.Gravar();
                // The count adds up cells across all sheets and is used only in the closing
                // message. If a later sheet throws, the tabs written so far stay, and the catch
                // below shows the warning.
                alteradas += folhas[i].Celulas.Count;
            }
            AbrirPasta(idPasta, null);
            Avisar($"Importada: {folhas.Count} aba(s), {alteradas} células de \"{Path.GetFileName(abrir.FileName)}\"");
        }
        catch (Exception ex)
        {
            // Any failure in reading, creating or writing ends up here.
            MessageBox.Show("Não consegui importar (o arquivo está aberto no Excel?)\n\n" + ex.Message, "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    void ExportarExcel()
    {
        // Commits a cell still being typed so that the export includes it.
        grade.ConfirmarSeEditando();
        // Splitting on invalid file-name characters and joining with underscores cleans the name;
        // for example "Contas:Maio" becomes "Contas_Maio". An empty folder name falls back to
        // "Planilha".
        var nome = string.Join("_", (nomePasta.Length > 0 ? nomePasta : "Planilha").Split(Path.GetInvalidFileNameChars()));
        using var salvar = new SaveFileDialog { Filter = "Excel (*.xlsx)|*.xlsx", FileName = nome + ".xlsx",
            InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) };
        if (salvar.ShowDialog(this) != DialogResult.OK)
            return;
        Cursor = Cursors.WaitCursor;
        try
        {
            // a aba em que você está usa o que está na tela (pode ter coisa que ainda não foi gravada); as outras, o banco
            ExcelFolha.Exportar(TodasAsAbas(), salvar.FileName);
            // The cursor is reset before the question so the dialog does not show a wait cursor.
            Cursor = Cursors.Default;
            if (MessageBox.Show("Planilha exportada. Abrir agora?", "Planilha", MessageBoxButtons.YesNo) == DialogResult.Yes)
                Process.Start(new ProcessStartInfo(salvar.FileName) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            MessageBox.Show("Não consegui salvar (o arquivo está aberto no Excel?)\n\n" + ex.Message, "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    void Imprimir()
    {
        // Does nothing when the editor panel is hidden.
        if (!painelEditor.Visible)
            return;
        grade.ConfirmarSeEditando();
        var (l1, c1, l2, c2) = grade.Selecao;
        var (ul, uc) = grade.Folha.UsadoComConteudo();
        // The range is used only when more than one cell is selected. Its end is clamped to the
        // last used row and column, but never before its start. Example: rows 2–50 selected with
        // ul = 10 gives Min(50, Max(2, 9)) = 9, so rows 2–9 are used. A single-cell selection
        // gives null.
        var intervalo = l1 != l2 || c1 != c2
            ? (l1, c1, Math.Min(l2, Math.Max(l1, ul - 1)), Math.Min(c2, Math.Max(c1, uc - 1)))
            : ((int, int, int, int)?)null;
        // Filled on first use and kept for the dialog's lifetime.
        List<Folha>? todas = null;   // todas as abas, para as propriedades de impressão se repetirem em cada uma
        using var tela = new TelaImpressao(grade.Folha,
            todasAsAbas =>
            {
                if (!todasAsAbas)
                    return [grade.Folha];
                try
                {
                    // Later calls reuse the cached list, so the other tabs are read only once.
                    return todas ??= TodasAsAbas();               // uma leitura por aba: mexer no tamanho só repagina, não relê
                }
                catch (Exception ex)
                {
                    // Rewraps the error with a readable prefix for the print dialog.
                    throw new InvalidOperationException("Não consegui ler as outras abas: " + ex.Message);
                }
            },
            intervalo, abas.Count, nomePasta, () => clientes?.Select(x => x.Item).ToList());

            tela.ShowDialog(this);
            // Only the open tab's print settings are saved back here.
            if (tela.Mudou)                                    // mudou o ajuste de página da aba aberta
            {
                banco?.GuardarImpressao(grade.Folha.Impressao);
                MostrarSalvando();
            }
            // Break lines are redrawn even when nothing changed, because the dialog may have been
            // cancelled after previewing.
            grade.InvalidarQuebras();
            grade.Invalidate();
        }

    /// <summary>Liga/desliga a vista das quebras de página. Fica na sessão (entre abas), como o zoom.</summary>
    void AlternarQuebras()
    {
        verQuebras = !verQuebras;
        // Persists the setting together with the saved zoom.
        VistaSalva.Gravar(zoomSalvo, verQuebras);
        AplicarVistaQuebras();
        if (verQuebras)
            Avisar("Puxe as linhas azuis para mudar onde cada página termina (fica salvo na aba)");
    }

    void AplicarVistaQuebras()
    {
        btQuebras.Checked = verQuebras;
        // The grid gets a callback rather than a snapshot, so it recomputes breaks whenever it
        // needs them; null hides them.
        grade.Quebras = verQuebras ? CalcularQuebras : null;
        grade.Invalidate();
    }

    /// <summary>Onde estão as linhas pontilhadas de página hoje (as mesmas da impressão — Paginar é a fonte única).</summary>
    VistaQuebras? CalcularQuebras()
    {
        var area = ConfigImpressaoFolha.Area(grade.Folha.Impressao);
        // Only the current sheet is paginated, using the printable area from its own settings.
        var paginas = ImpressaoFolha.Paginar([grade.Folha], null, area.Width, area.Height);
        if (paginas.Count == 0)
            return null;
        var uso = ImpressaoFolha.Area(grade.Folha);
        // With no pages or no used area, no break lines are drawn.
        if (uso == null)
            return null;
        // Page starts are reduced to distinct, sorted row starts and column starts.
        return new VistaQuebras(uso.Value.l1, uso.Value.c1, uso.Value.l2, uso.Value.c2,
            paginas.Select(p => p.L1).Distinct().Order().ToList(),
            paginas.Select(p => p.C1).Distinct().Order().ToList());
    }

    /// <summary>Arrasta uma linha azul para mudar onde a página termina: busca o encaixe mais perto e grava na aba.</summary>
    void MoverQuebra(char eixo, int de, int para, TipoLinhaQuebra tipo)
    {
        var v = CalcularQuebras();
        if (v == null)
            return;
        var cfg = grade.Folha.Impressao;
        var horiz = eixo == 'L';
        // 'L' means horizontal lines, which split rows; any other axis works on columns.
        var ini = horiz ? v.L1 : v.C1;          // começo e fim da área impressa nesse eixo
        var fim = horiz ? v.L2 : v.C2;
        var manuais = horiz ? cfg.QuebrasLinhas : cfg.QuebrasColunas;
        var lst = manuais.ToList();
        switch (tipo)
        {
            case TipoLinhaQuebra.Inicio:                       // a área impressa começa em outra linha/coluna
                // Moving the start line clamps the new start to 0..fim.
                ini = Math.Clamp(para, 0, fim);
                break;
            case TipoLinhaQuebra.Fim:                          // termina na linha de antes de onde a linha foi solta
                // Moving the end line never puts the end before the start.
                fim = Math.Max(ini, para - 1);
                break;
            default:                                           // quebra: fixa as de antes, tira a antiga e põe a nova
                // Skip(1) drops the area's own start. Earlier automatic breaks are pinned as
                // manual so they stay where they are. Example: starts [0, 40, 80] and 80 is
                // dragged to 70; 40 is added, 80 is removed and 70 is added, giving [40, 70].
                var anteriores = (horiz ? v.Linhas : v.Colunas).Skip(1).Where(x => x < de).ToList();
                lst.AddRange(anteriores);
                lst.Remove(de);
                lst.Add(para);
                break;
        }
        // Keeps breaks strictly after the start and up to the end, deduplicated and sorted.
        var novo = lst.Distinct().Where(x => x > ini && x <= fim).Order().ToArray();
        var area = new[] { v.L1, v.C1, v.L2, v.C2 };
        if (horiz)
        {
            area[0] = ini;
            area[2] = fim;
        }
        else
        {
            area[1] = ini;
            area[3] = fim;
        }
        var (ul, uc) = grade.Folha.UsadoComConteudo();
        // If no area was set and the new one spans exactly from 0,0 to the last used cell, Area
        // stays null, meaning the whole sheet.
        var cheia = cfg.Area == null && area is [0, 0, _, _] && area[2] == ul - 1 && area[3] == uc - 1;
        cfg = cfg with
        {
            Area = cheia ? null : area,
            QuebrasLinhas = horiz ? novo : cfg.QuebrasLinhas,
            QuebrasColunas = horiz ? cfg.QuebrasColunas : novo,
        };
        // se a região com as quebras não cabe mais na página, encolhe o percentual até caber
        var antes = cfg.Ajuste == AjusteImpressao.Percentual ? cfg.Percentual : -1;
        cfg = EncolherParaCaber(cfg);
        AplicarImpressao(cfg);
        if (cfg.Ajuste == AjusteImpressao.Percentual && cfg.Percentual != antes)
            Avisar($"Para a página caber, a impressão ficou em {cfg.Percentual}% (dá para mudar em Imprimir)");
    }

    /// <summary>Diminui o percentual até a região (com as quebras dela) caber no papel — "ajustar todas as linhas e colunas".</summary>
    ConfigImpressaoAba EncolherParaCaber(ConfigImpressaoAba cfg)
    {
        var f = grade.Folha;
        var guardada = f.Impressao;
        // The helpers below read f.Impressao, so the candidate settings are set for a while and
        // restored in finally.
        f.Impressao = cfg;                                     // Escala/Titulos/AlturaVisivel leem a impressão da aba
        try
        {
            // With no print area there is nothing to fit, and cfg is returned unchanged.
            if (ImpressaoFolha.Area(f) is not var (l1, c1, l2, c2))
                return cfg;
            var area = ConfigImpressaoFolha.Area(cfg);
            // Extras takes its amount off the usable height before scaling.
            area.Height -= ConfigImpressaoFolha.Extras(cfg);
            // max is the scale that fits the whole region; r can only go down from it.
            var max = ImpressaoFolha.Escala(f, (l1, c1, l2, c2), area.Width, area.Height);   // o "100%" da página
            var r = max;
            var (linhas, repLinhas) = ImpressaoFolha.Titulos(f, true, l1, l2);               // as linhas e colunas repetidas
            var altRep = 0f;
            // Sums the visible heights of the first linhas rows, as counted by Titulos.
            for (var i = 0; i < linhas; i++)
                altRep += f.AlturaVisivel(i);
            var (colunas, repColunas) = ImpressaoFolha.Titulos(f, false, c1, c2);
            var largRep = 0f;
            for (var i = 0; i < colunas; i++)
                largRep += f.LarguraVisivel(i);
            var r1 = l1;
            // When rows are not repeated, the first segment adds no title height. From the second
            // segment on, altRep is always added.
            var repetiu = !repLinhas;
            foreach (var q in cfg.QuebrasLinhas.Where(x => x > l1 && x <= l2))
            {
                var alt = (repetiu ? 0f : altRep);
                for (var i = r1; i < q; i++)
                    alt += f.AlturaVisivel(i);
                if (alt > 0)
                    r = Math.Min(r, area.Height / (alt * 1.0416666f));
                r1 = q;
                repetiu = false;                                // as linhas repetidas contam uma vez por página
            }
            var r2 = c1;
            repetiu = !repColunas;
            foreach (var q in cfg.QuebrasColunas.Where(x => x > c1 && x <= c2))
            {
                var larg = repetiu ? 0f : largRep;
                repetiu = false;
                for (var i = r2; i < q; i++)
                    larg += f.LarguraVisivel(i);
                if (larg > 0)
                    r = Math.Min(r, area.Width / (larg * 1.0416666f));
                r2 = q;
            }
            // Within 0.001 of max means no shrink is needed and the settings stay as they were.
            if (r >= max - 0.001f)
                return cfg;
            // Example: r = 0.8 gives Percentual 80. Any value below 0.10 is raised to 10.
            return cfg with { Ajuste = AjusteImpressao.Percentual, Percentual = Math.Max(10, (int)Math.Floor(r * 100)) };
        }
        finally
        {
            f.Impressao = guardada;
        }
    }

    /// <summary>A impressão da aba aberta mudou (zoom, percentual, repetição, área, quebras): grade, banco e vista.</summary>
    void AplicarImpressao(ConfigImpressaoAba cfg)
    {
        // Updates the in-memory settings first, then the database queue, then the status label and
        // the redraw.
        grade.Folha.Impressao = cfg;
        banco?.GuardarImpressao(cfg);
        MostrarSalvando();
        grade.InvalidarQuebras();
        grade.Invalidate();
    }

    void IniciarSincronia()
    {
        if (banco == null)
            return;
        // Each start gets a fresh token source. The BancoFolha and token are captured in locals so
        // the loop keeps working on this instance even if the field changes.
        cts = new CancellationTokenSource();
        var b = banco;
        var ct = cts.Token;
        // Fire-and-forget; the loop ends through the token.
        _ = Task.Run(() => Sincronizar(b, ct));
    }

    void PararSincronia(bool gravar)
    {
        // The field is cleared after cancelling so a later IniciarSincronia creates a new source.
        cts?.Cancel();
        cts = null;
        var b = banco;
        if (b == null)
            return;
        // With gravar false the final save is skipped, as it is when the tab or folder was deleted
        // remotely.
        if (gravar && b.Pendentes > 0)
        {
            // On a structure change the tab is reloaded keeping the pending edits, and the save is
            // tried once more. A second failure is reported to the user.
            try { b.Gravar(); }
            catch (EstruturaMudouException) { try { b.RecarregarComPendentes(); b.Gravar(); } catch (Exception ex) { MessageBox.Show($"Ficaram {b.Pendentes} alteração(ões) sem salvar:\n\n{ex.Message}", "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Warning); } }
            catch (Exception ex) { MessageBox.Show($"Ficaram {b.Pendentes} alteração(ões) sem salvar (sem conexão com o banco):\n\n{ex.Message}", "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        }
        // Errors while leaving are ignored.
        try { b.Sair(); } catch { }
    }

    /// <summary>Grava as suas alterações e lê as dos outros, de tempos em tempos, até pedirem para parar.</summary>
    async Task Sincronizar(BancoFolha b, CancellationToken ct)
    {
        // Counts passes; every fifth pass also reads remote changes, presence, folder state and
        // other tabs.
        var volta = 0;
        while (!ct.IsCancellationRequested)
        {
            // A cancel during the wait ends the loop.
            try { await Task.Delay(300, ct); }
            catch (OperationCanceledException) { break; }
            string? erro = null;
            var gravou = false;
            var estruturaMudou = false;
            MudancasRemotas? rem = null;
            List<OutroUsuario>? outros = null;
            EstadoPasta? est = null;
            List<AbaAtualizada>? outrasAbas = null;
            try
            {
                if (b.Pendentes > 0)
                {
                    b.Gravar();
                    gravou = true;
                }
            }
            catch (EstruturaMudouException)
            {
                // A structure change forces the remote reads on this same pass.
                estruturaMudou = true;
            }
            catch (Exception ex)
            {
                erro = ex.Message;
            }
            if (++volta % 5 == 0 || estruturaMudou)     // estrutura mexida: atualiza o resto logo
            {
                try
                {
                    rem = b.BuscarMudancas();
                    outros = b.Presenca(presL, presC, presEd);
                    est = BancoFolha.Estado(b.IdPasta);
                    outrasAbas = b.Abas?.Atualizacoes();   // o que mudou nas outras abas
                }
                catch (Exception ex)
                {
                    // If both the save and the reads fail, the save error is kept.
                    erro ??= ex.Message;
                }
            }
            // Checked again so that a stopped loop posts no UI update.
            if (ct.IsCancellationRequested)
                return;
            // The results are applied on the UI thread.
            NaTela(() => DepoisDaSincronia(b, gravou, rem, outros, est, estruturaMudou, erro, outrasAbas));
        }
    }

    void NaTela(Action a)
    {
        // Does nothing once the form is gone; BeginInvoke exceptions during shutdown are
        // swallowed.
        if (IsDisposed || !IsHandleCreated)
            return;
        try { BeginInvoke(a); }
        catch (ObjectDisposedException) { }
        catch (InvalidOperationException) { }
    }

    void DepoisDaSincronia(BancoFolha b, bool gravou, MudancasRemotas? rem, List<OutroUsuario>? outros,
        EstadoPasta? est, bool estruturaMudou, string? erro, List<AbaAtualizada>? outrasAbas = null)
    {
        // Results from an older BancoFolha, for example after switching tabs, are ignored.
        if (!ReferenceEquals(b, banco) || IsDisposed)
            return;
        semConexao = erro != null;
        // The status label gives priority to the error, then to pending edits, then to a finished
        // save.
        if (erro != null)
            lbSalvo.Text = $"⚠ Sem conexão com o banco ({b.Pendentes} alteração(ões) esperando; tento de novo sozinho)";
        else if (b.Pendentes > 0)
            lbSalvo.Text = "Salvando…";
        else if (gravou)
            lbSalvo.Text = $"✓ Salvo às {DateTime.Now:HH:mm:ss}";
        if (est != null)
        {
            // The folder was deleted remotely, so the loop stops without saving and the start
            // screen is shown.
            if (est.Excluida)
            {
                PararSincronia(false);
                banco = null;
                MessageBox.Show("Esta planilha foi excluída em outro computador.", "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                MostrarInicio();
                return;
            }
            // Folder state is applied only when its version differs from the one in use.
            if (est.Versao != versaoPasta)
                AplicarEstadoPasta(est);
        }
        if (rem != null)
        {
            if (rem.Excluida)
            {
                PararSincronia(false);
                banco = null;
                // The fallback tab list comes from est, which is read on the same heavy pass; if
                // est is null the start screen is shown.
                var restantes = est?.Abas ?? [];
                Avisar("⚠ Esta aba foi excluída em outro computador");
                if (restantes.Count > 0)
                {
                    abas = restantes;
                    AbrirAba(restantes[0].Id);
                }
                else
                    MostrarInicio();
                return;
            }
            if (rem.Recarregar || estruturaMudou)
            {
                RecarregarAba();
            }
            else
            {
                string? avisoExterno = null;
                (int, int)? localExterno = null;
                // A warning is given only when another user with a non-empty name changed the
                // exact cell being typed in.
                if (grade.Editando)
                {
                    var da = rem.Celulas.FirstOrDefault(x => x.l == grade.LinhaAtual && x.c == grade.ColunaAtual);
                    if (da.ed != null && da.ed.Length > 0)                 // outro está escrevendo EXATAMENTE aí: teu texto ganha
                        avisoExterno = $"⚠ {da.ed} alterou {Folha.Endereco(da.l, da.c)} enquanto você digitava (ao confirmar, vale o seu)";
                }
                if (avisoExterno == null && rem.Celulas.Count > 0)
                {
                    // MinBy picks the top-most, then left-most changed cell as the target for the
                    // clickable notice.
                    var ordem = rem.Celulas.MinBy(x => (x.l, x.c));
                    var quem = rem.Celulas.Select(x => x.ed).Where(x => x.Length > 0).Distinct().ToList();
                    // Example: three changes by two named users read "A e B alterou 3 células —
                    // clique para ver".
                    avisoExterno = (quem.Count == 0 ? "Outra pessoa" : string.Join(" e ", quem))
                        + " alterou " + (rem.Celulas.Count == 1 ? Folha.Endereco(ordem.l, ordem.c) : rem.Celulas.Count + " células") + " — clique para ver";
                    localExterno = (ordem.l, ordem.c);
                }
                // An empty editor name becomes "Outra pessoa" both for the label and for the
                // colour key, so all unnamed edits share one colour.
                grade.AplicarRemoto(rem.Celulas.Select(x => (x.l, x.c, x.texto, x.estilo,
                    ed: x.ed.Length > 0 ? x.ed : "Outra pessoa", cor: BancoFolha.CorDa(x.ed.Length > 0 ? x.ed : "Outra pessoa"))), rem.Tamanhos);     // pintado na cor da pessoa
                if (avisoExterno != null)
                    Avisar(avisoExterno, localExterno);
                grade.AplicarCongelarRemoto(rem.CongelarLinhas, rem.CongelarColunas);   // quem mexer no painel fixo aparece na tela na hora
                // The print settings are compared as text and applied only when they differ.
                if (rem.Impressao is { } imp && imp != grade.Folha.Impressao.ParaTexto())   // ajuste de página de quem usa ESTA aba
                {
                    grade.Folha.Impressao = ConfigImpressaoAba.DeTexto(imp);
                    grade.InvalidarQuebras();
                    grade.Invalidate();
                }
            }
        }
        else if (estruturaMudou)
        {
            // A structure change still reloads the tab even when the remote read failed.
            RecarregarAba();
        }
        if (outros != null)
        {
            outrosNoArquivo = outros;
            AtualizarPessoas();
        }
        // Dependent cells are recalculated only when Aplicar reports that something changed.
        if (outrasAbas is { Count: > 0 } && (b.Abas?.Aplicar(outrasAbas) ?? false))   // outra aba mudou: recalcula o que depende dela
            grade.RecalcularPorOutraAba();
    }

    void AtualizarPessoas()
    {
        // People on this tab go to the grid. Everyone else is grouped by tab, with their colours,
        // for the tab bar.
        grade.DefinirOutros(outrosNoArquivo.Where(o => o.IdAba == idAba).ToList());
        abasBar.DefinirPessoas(outrosNoArquivo.Where(o => o.IdAba != idAba)
            .GroupBy(o => o.IdAba).ToDictionary(g => g.Key, g => g.Select(o => o.Cor).ToList()));
        // The tab name is shown only for people on another tab.
        lbPessoas.Text = outrosNoArquivo.Count == 0
            ? "Só você está nesta planilha"
            : "Também aqui: " + string.Join(",  ", outrosNoArquivo.Select(o => $"{o.Nome} ({(o.IdAba != idAba ? o.Aba + " " : "")}{Folha.Endereco(o.L, o.C)}{(o.Editando ? " ✎ digitando" : "")})"));
    }
}
