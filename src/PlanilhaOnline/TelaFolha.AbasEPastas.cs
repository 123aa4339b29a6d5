/*
 * Manages a workbook's tabs, the workbooks themselves, row and column changes, and the edit-sync
 * and authorship views on the sheet screen. Tab and workbook actions ask the user through
 * Perguntar or a MessageBox, call BancoFolha, then refresh through RecarregarAbas, which hands the
 * stored state to AplicarEstadoPasta. Every row and column insertion or deletion goes through
 * MudarEstrutura, which writes the new structure to the database first and shifts the grid only
 * after that write succeeds. The methods share the idPasta, idAba, abas, banco and recarregando
 * fields. The sync helpers reload the open tab, colour changed cells by author and report who
 * changed what.
 */
using BrinoNor.Gastos;
using ClosedXML.Excel;

namespace BrinoNor.PlanilhaOnline;

internal sealed partial class TelaFolha : Form, ITelaResponsiva, ITelaComPendencias
{
    private void RenomearAba(int id)
    {
        // An id that is not in the cached tab list ends the rename without any prompt.
        ResumoAba? aba = abas.FirstOrDefault(x => x.Id == id);
        if (aba == null) return;
        string? novo = Perguntar("Renomear aba", "Nome da aba:", aba.Nome);
        // A cancelled dialog (null), a blank name or a trimmed name equal to the current one
        // returns without touching the database.
        if (string.IsNullOrWhiteSpace(novo) || novo.Trim() == aba.Nome)
            return;
        try
        {
            // Commits any cell still being edited, so the typed text is not lost when the tab is
            // reloaded below.
            grade.ConfirmarSeEditando();
            int trocadas = BancoFolha.RenomearAba(idPasta, id, novo.Trim(), banco);
            // Only the open tab keeps an in-memory sheet, so only its name is updated here; the
            // other tabs get their names from the refreshed list.
            if (id == idAba) grade.Folha.Nome = novo.Trim();
            RecarregarAbas();
            if (trocadas > 0)
            {
                // The open tab is reloaded only when formulas were rewritten, so that the grid
                // shows their new text.
                RecarregarAba();
                Avisar($"{trocadas} fórmula(s) que apontavam para \"{aba.Nome}\" agora apontam para \"{novo.Trim()}\"");
            }
        }
        catch (InvalidOperationException ex)
        {
            // An InvalidOperationException is shown as information with its own message; any other
            // error is shown with a generic prefix.
            MessageBox.Show(ex.Message, "Renomear aba", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show("Não consegui renomear: " + ex.Message, "Planilha");
        }
    }

    private void MoverAba(int id, int delta)
    {
        // FindIndex gives -1 for an unknown id, and a target outside the list is rejected. For
        // example, with 3 tabs, moving the one at index 2 by +1 gives j = 3, so nothing happens.
        int i = abas.FindIndex(x => x.Id == id);
        int j = i + delta;
        if (i < 0 || j < 0 || j >= abas.Count)
            return;
        // The whole id order is sent after swapping the two neighbours, not just the moved tab.
        List<int> ordem = abas.Select(x => x.Id).ToList();
        (ordem[i], ordem[j]) = (ordem[j], ordem[i]);
        try
        {
            BancoFolha.OrdenarAbas(idPasta, ordem);
            RecarregarAbas();
        }
        catch (Exception ex)
        {
            MessageBox.Show("Não consegui mover: " + ex.Message, "Planilha");
        }
    }

    private void ExcluirAba(int id)
    {
        ResumoAba? aba = abas.FirstOrDefault(x => x.Id == id);
        // The last remaining tab cannot be deleted, so the workbook still has a tab to open after
        // the reload.
        if (aba == null || abas.Count <= 1)
            return;
        if (MessageBox.Show($"Excluir a aba \"{aba.Nome}\" e tudo o que tem nela?",
                "Planilha", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            return;
        try
        {
            // When the open tab is the one being deleted, sync is stopped and banco is cleared
            // first, so nothing keeps syncing against a tab that is about to disappear.
            if (id == idAba)
            {
                PararSincronia(false);
                banco = null;
            }
            BancoFolha.ExcluirAba(idPasta, id);
            RecarregarAbas();
            // Opens the first tab of the refreshed list when the deleted tab was open or no tab
            // connection exists.
            if (id == idAba || banco == null)
                AbrirAba(abas[0].Id);
        }
        catch (Exception ex)
        {
            MessageBox.Show("Não consegui excluir: " + ex.Message, "Planilha");
        }
    }

    // ---------------- Abas
    private void RecarregarAbas()
    {
        EstadoPasta? est = BancoFolha.Estado(idPasta);
        // A null state leaves the screen as it was.
        if (est == null) return;
        AplicarEstadoPasta(est);
    }

    /// <summary>Aplica o nome, a versão e as abas de um <see cref="EstadoPasta"/> na tela.</summary>
    private void AplicarEstadoPasta(EstadoPasta est)
    {
        versaoPasta = est.Versao;
        nomePasta = est.Nome;
        abas = est.Abas;
        abasBar.Definir(abas, idAba);
        AtualizarTitulo();
        AtualizarPessoas();
        AbasDaPasta? abasBanco = banco?.Abas;
        // Short-circuit order: the cross-tab recalculation runs only if a tab is open, DefinirAbas
        // returns true and the open sheet refers to other tabs.
        if (abasBanco != null && abasBanco.DefinirAbas(est.Abas) && abasBanco.UsaOutrasAbas)
            grade.RecalcularPorOutraAba();
    }

    private string? PerguntarNomePasta(string titulo, string texto, string padrao, int ignorarId = 0)
    {
        string atual = padrao;
        // Keeps prompting until the name is free, the user cancels or the input is blank. Passing
        // ignorarId leaves that workbook out of the duplicate check, so renaming it may keep its
        // own name.
        while (true)
        {
            // Trimming turns a whitespace-only entry into an empty string, which is treated the
            // same as Cancel.
            string? nome = Perguntar(titulo, texto, atual)?.Trim();
            if (string.IsNullOrEmpty(nome)) return null;
            bool ja;
            try { ja = BancoFolha.NomeDePastaExiste(nome, ignorarId); }
            catch (Exception ex)
            {
                MessageBox.Show("Não consegui conferir os nomes das planilhas: " + ex.Message, "Planilha");
                return null;
            }
            if (!ja) return nome;
            MessageBox.Show($"Já existe uma planilha chamada \"{nome}\".\n\nEscolha outro nome.",
                "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // The rejected name is shown again in the next prompt so the user can edit it rather
            // than retype it.
            atual = nome;
        }
    }

    private void NovaPlanilha()
    {
        // The suggested name is "Planilha " followed by the current day/month and hour:minute.
        string? nome = PerguntarNomePasta("Nova planilha", "Nome da planilha:", "Planilha " + DateTime.Now.ToString("dd/MM HH:mm"));
        if (nome == null)
            return;
        try
        {
            (int pasta, int aba) = BancoFolha.CriarPasta(nome, "Plan1");
            // The new workbook starts with a single tab named Plan1. Only the workbook id is used,
            // because opening the workbook picks its tab.
            AbrirPasta(pasta);
        }
        catch (Exception ex)
        {
            MessageBox.Show("Não consegui criar: " + ex.Message, "Planilha");
        }
    }

    private void RenomearPasta()
    {
        // An idPasta of 0 is what ExcluirPasta leaves before showing the start screen; there is no
        // workbook to rename in that state.
        if (idPasta == 0)
            return;
        string? novo = PerguntarNomePasta("Renomear planilha", "Novo nome da planilha:", nomePasta, idPasta);
        if (novo == null)
            return;
        try
        {
            BancoFolha.RenomearPasta(idPasta, novo);
            RecarregarAbas();
        }
        catch (Exception ex)
        {
            MessageBox.Show("Não consegui renomear: " + ex.Message, "Planilha");
        }
    }

    private void ExcluirPasta()
    {
        if (idPasta == 0)
            return;
        if (MessageBox.Show($"Excluir a planilha \"{nomePasta}\" (todas as abas)?\n\nQuem estiver com ela aberta em outro PC vai ser avisado.",
                "Planilha", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            return;
        try
        {
            // Sync is stopped and the tab connection dropped before the delete call. idPasta is
            // cleared only after a successful delete.
            PararSincronia(false);
            banco = null;
            BancoFolha.ExcluirPasta(idPasta);
            idPasta = 0;
            MostrarInicio();
        }
        catch (Exception ex)
        {
            MessageBox.Show("Não consegui excluir: " + ex.Message, "Planilha");
        }
    }

    private string? Perguntar(string titulo, string texto, string padrao)
    {
        // A new modal dialog is built on every call. It returns the untrimmed text on OK and null
        // on Cancel or close, so callers do the trimming.
        Form f = new()
        {
            Text            = titulo,
            Size            = new Size(460, 170),
            StartPosition   = FormStartPosition.CenterParent,
            FormBorderStyle = FormBorderStyle.FixedDialog,
            MinimizeBox     = false,
            MaximizeBox     = false,
            BackColor       = Tela.FundoPainel,
            ForeColor       = Color.White,
            Font            = new Font("Segoe UI", 10)
        };
        // The using block disposes the form and its controls after ShowDialog returns; tb.Text is
        // read before that happens.
        using (f)
        {
            Label lbl = new() { Text = texto, Location = new Point(14, 14), AutoSize = true };
            TextBox tb = new() { Text = padrao, Location = new Point(14, 40), Width = 415 };
            Button bOk = new() { Text = "OK", Location = new Point(214, 80), Size = new Size(100, 32), DialogResult = DialogResult.OK };
            Button bCanc = new() { Text = "Cancelar", Location = new Point(329, 80), Size = new Size(100, 32), DialogResult = DialogResult.Cancel };
            Tela.EstilizarBotao(bOk, Tela.Azul);
            Tela.EstilizarBotao(bCanc);
            f.Controls.AddRange([lbl, tb, bOk, bCanc]);
            // AcceptButton and CancelButton make Enter and Esc close the dialog with OK and
            // Cancel.
            f.AcceptButton = bOk;
            f.CancelButton = bCanc;
            // The default text starts selected, so typing replaces it.
            tb.SelectAll();
            return f.ShowDialog(this) == DialogResult.OK ? tb.Text : null;
        }
    }

    /// <summary>
    /// Insere (<paramref name="qtd"/> &gt; 0) ou exclui (<paramref name="qtd"/> &lt; 0) linhas ('L') ou
    /// colunas ('C') a partir de <paramref name="pos"/>: grava no banco a estrutura nova, com as fórmulas
    /// ajustadas, os painéis congelados e a impressão, e só depois aplica na grade.
    /// </summary>
    private bool MudarEstrutura(char eixo, int pos, int qtd, bool perguntar = true, bool registrar = true)
    {
        // Commits the cell being edited before any check, so its text is part of the sheet whose
        // formulas are adjusted below.
        grade.ConfirmarSeEditando();
        if (banco == null || qtd == 0 || pos < 0)
            return false;
        int limite = eixo == 'L' ? Folha.MaxLinhas : Folha.MaxColunas;
        // An insertion at or beyond the row or column limit is refused; deletions are not checked
        // against the limit here.
        if (qtd > 0 && pos >= limite)
            return false;
        int fim;
        if (qtd < 0)
        {
            // fim is exclusive. For example, pos 4 and qtd -3 give fim 7, which removes indexes 4,
            // 5 and 6, and the prompt reads "as linhas 5 a 7" in 1-based terms.
            fim = pos - qtd;
            // Confirmation is asked only when some stored cell lies in the range, so deleting
            // empty rows or columns does not prompt; perguntar = false never prompts.
            bool tem = grade.Folha.Celulas.Keys.Any(k => { (int l, int c) = Folha.DeChave(k); int p = eixo == 'L' ? l : c; return p >= pos && p < fim; });
            string oQue = eixo == 'L'
                ? (qtd == -1 ? $"a linha {pos + 1}" : $"as linhas {pos + 1} a {fim}")
                : (qtd == -1 ? "a coluna " + Folha.NomeColuna(pos) : "as colunas " + Folha.NomeColuna(pos) + " a " + Folha.NomeColuna(fim - 1));
            if (perguntar && tem && MessageBox.Show($"Excluir {oQue}?\n\nO que está nelas some (não dá para desfazer).",
                    "Planilha", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return false;
        }
        // Os painéis congelados são recalculados antes de gravar; a grade só muda em AplicarEstrutura, depois do envio.
        (int qCols, int qLinhas) = grade.Folha.CongelarDepois(eixo, pos, qtd);
        // Rewritten formulas are computed from the unchanged in-memory sheet and sent together
        // with the structure change in a single GravarEstrutura call.
        List<(int Linha, int Coluna, string Texto, EstiloCelula Estilo)> formulas = grade.Folha.FormulasAjustadas(eixo, pos, qtd);
        Cursor = Cursors.WaitCursor;
        try
        {
            banco.GravarEstrutura(eixo, pos, qtd, formulas, qCols, qLinhas, grade.Folha.Impressao.Andar(eixo, pos, qtd));
        }
        catch (EstruturaMudouException)
        {
            // Outro computador mudou as linhas/colunas na hora em que este ia mudar.
            RecarregarAba();
            Avisar("⚠ Outra pessoa inseriu/excluiu linhas ou colunas agora: veja onde ficou e tente de novo");
            return false;
        }
        catch (Exception ex)
        {
            // On any other failure the grid stays unshifted and false is returned, so callers such
            // as InserirCopiadas stop before pasting.
            MessageBox.Show("Não deu para " + (qtd > 0 ? "inserir" : "excluir") + " agora (precisa da conexão com o banco):\n\n" + ex.Message, "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
        finally
        {
            // Restores the cursor on every path, including the early returns from the catch
            // blocks.
            Cursor = Cursors.Default;
        }
        // The grid is shifted only after the database accepted the change; registrar is passed
        // straight through.
        grade.AplicarEstrutura(eixo, pos, qtd, registrar);
        lbSalvo.Text = $"✓ Salvo às {DateTime.Now:HH:mm:ss}";
        return true;
    }

    /// <summary>Primeira linha da seleção e quantas linhas ela tem (até 1000); null se a seleção vai até o fim da coluna.</summary>
    private (int Linha, int Qtd)? LinhasSel()
    {
        (int linha, _, int linhaFim, _) = grade.Selecao;
        if (linhaFim == 99999)
        {
            Avisar("Selecione as linhas: clique no número da linha (ou numa célula dela)");
            return null;
        }
        // The count is inclusive and capped at 1000. For example, rows 4 to 9 give (4, 6).
        return (linha, Math.Min(linhaFim - linha + 1, 1000));
    }

    private (int Coluna, int Qtd)? ColunasSel()
    {
        (_, int coluna, _, int colunaFim) = grade.Selecao;
        if (colunaFim == 701)
        {
            Avisar("Selecione as colunas: clique na letra da coluna (ou numa célula dela)");
            return null;
        }
        // Same as LinhasSel but for columns, capped at 100 per operation.
        return (coluna, Math.Min(colunaFim - coluna + 1, 100));
    }

    private void InserirLinhas(bool acima)
    {
        if (LinhasSel() is not (int linha, int n)) return;
        // Inserting below starts right after the selection. For example, with rows 4 to 6 selected
        // (n = 3), 3 rows are inserted at index 7.
        MudarEstrutura('L', acima ? linha : linha + n, n);
    }

    /// <summary>
    /// Insere o que foi copiado na posição da seleção atual: linhas copiadas entram acima da linha
    /// atual e colunas inteiras copiadas, à esquerda da coluna atual. Nada do que já estava é apagado,
    /// só empurrado.
    /// </summary>
    private void InserirCopiadas()
    {
        grade.ConfirmarSeEditando();
        // A null from CopiadoParaInserir means nothing suitable was copied.
        if (grade.CopiadoParaInserir() is not (int ql, int qc, bool linhasInteiras, bool colunasInteiras))
        {
            Avisar("Copie antes (Ctrl+C) as linhas, colunas ou células que quer inserir");
            return;
        }
        (int linhaSel, int colunaSel, _, _) = grade.Selecao;
        // Only whole columns that are not also whole rows are inserted as columns; whole rows and
        // plain cell blocks are inserted as rows.
        if (colunasInteiras && !linhasInteiras)
        {
            // Colunas inteiras: empurra as colunas para a direita.
            int n = Math.Min(qc, 100);
            // If the structure change is refused or fails, nothing is pasted, so the existing data
            // is never overwritten.
            if (!MudarEstrutura('C', colunaSel, n)) return;
            grade.ColarNoInserido(0, colunaSel);
            Avisar(n == 1 ? "Inseriu 1 coluna com o que foi copiado" : $"Inseriu {n} colunas com o que foi copiado");
        }
        else
        {
            // Uses the same 1000-row cap as LinhasSel.
            int n = Math.Min(ql, 1000);
            if (!MudarEstrutura('L', linhaSel, n)) return;
            grade.ColarNoInserido(linhaSel, linhasInteiras ? 0 : colunaSel); // linhas inteiras colam a partir da primeira coluna
            Avisar(n == 1 ? "Inseriu 1 linha com o que foi copiado" : $"Inseriu {n} linhas com o que foi copiado");
        }
    }

    private void InserirColunas(bool esquerda)
    {
        if (ColunasSel() is not (int coluna, int n)) return;
        MudarEstrutura('C', esquerda ? coluna : coluna + n, n);
    }

    private void ExcluirLinhas()
    {
        if (LinhasSel() is not (int linha, int n)) return;
        MudarEstrutura('L', linha, -n);
    }

    private void ExcluirColunas()
    {
        if (ColunasSel() is not (int coluna, int n)) return;
        MudarEstrutura('C', coluna, -n);
    }

    /// <summary>O “Ctrl +” corresponde a inserir a dimensão da seleção atual (ver <see cref="GradeFolha.ColunasInteiras"/>).</summary>
    private void InserirOuExcluirPelaSelecao(bool inserir)
    {
        // When whole columns are selected, columns are inserted to the left or deleted; otherwise
        // rows are inserted above or deleted.
        if (grade.ColunasInteiras) { if (inserir) InserirColunas(true); else ExcluirColunas(); return; }
        if (inserir) InserirLinhas(true); else ExcluirLinhas();
    }

    // ---------------- Sincronia e autoria

    private void RecarregarAba()
    {
        // While a reload is running, the recarregando flag makes any nested call return at once;
        // the finally block always clears it.
        if (banco == null || recarregando)
            return;
        recarregando = true;
        try
        {
            grade.ConfirmarSeEditando(); // confirma a edição em curso antes de trocar o conteúdo da grade
            (Folha Folha, int Puladas, (char Eixo, int Pos, int Qtd)? Estrutura) remoto = banco.RecarregarComPendentes();
            Folha novo = remoto.Folha;
            int puladas = remoto.Puladas;
            (char Eixo, int Pos, int Qtd)? mexeu = remoto.Estrutura;
            // grade.Recarregar returns the cells whose content changed, and MarcarQuemMudou
            // colours them by author.
            List<(int Linha, int Coluna, string Texto)> mudou = grade.Recarregar(novo, mexeu);
            // A generic label is used when no single author can be named.
            string? outro = MarcarQuemMudou(mudou) ?? "Outra pessoa";
            // The warning about skipped edits takes precedence over the notice about inserted or
            // deleted rows or columns.
            if (puladas > 0)
                Avisar($"⚠ {puladas} alteração(ões) suas não puderam ser salvas: outra pessoa mudou as linhas/colunas no meio");
            else if (mexeu is (char eixo, int pos, int qtd))
                Avisar($"{outro} {(qtd > 0 ? "inseriu" : "excluiu")} {Math.Abs(qtd)} {(eixo == 'L' ? "linha(s)" : "coluna(s)")} nesta aba" + (qtd > 0 ? " — clique para ver" : ""),
                    qtd > 0 ? eixo == 'L' ? (pos, grade.ColunaAtual) : (grade.LinhaAtual, pos) : null);
        }
        catch (Exception ex) { lbSalvo.Text = "⚠ Não consegui ler a aba de novo: " + ex.Message; }
        finally { recarregando = false; }
    }

    /// <summary>
    /// Marca, com a cor de cada autor, as células que mudaram na recarga e devolve o nome do autor
    /// quando todas foram mudadas por uma pessoa só.
    /// </summary>
    private string? MarcarQuemMudou(List<(int Linha, int Coluna, string Texto)> mudou)
    {
        // No author query is made when there are no changes or more than 3000 of them; null is
        // returned in both cases.
        if (banco == null || mudou.Count == 0 || mudou.Count > 3000)
            return null;
        try
        {
            // The author lookup is keyed by Folha.Chave(linha, coluna); cells without an author
            // record are left unmarked.
            Dictionary<long, (string Autor, DateTime Quando)> autores = banco.Autores(mudou.Select(x => (x.Linha, x.Coluna)));
            List<(int Linha, int Coluna, string Autor, Color Cor, DateTime Em, string? Texto)> marcas = [];
            foreach ((int l, int c, string texto) in mudou)
                if (autores.TryGetValue(Folha.Chave(l, c), out (string Autor, DateTime Quando) a))
                    marcas.Add((l, c, a.Autor, BancoFolha.CorDa(a.Autor), a.Quando, texto));
            grade.MarcarAlteracoes(marcas, true);
            List<string> quem = marcas.Select(x => x.Autor).Distinct().ToList();
            // A name is returned only when exactly one distinct author appears. Any failure only
            // skips the marking and returns null.
            return quem.Count == 1 ? quem[0] : null;
        }
        catch { return null; }
    }

    private void QuemAlterou()
    {
        if (banco == null)
            return;
        int linha = grade.LinhaAtual;
        int coluna = grade.ColunaAtual;
        string onde = Folha.Endereco(linha, coluna);
        try
        {
            string texto;
            if (banco.UltimaAlteracao(linha, coluna) is (string autor, DateTime em))
            {
                // The current user's own edits are labelled "você" with the author name in
                // parentheses.
                string quem = autor == banco.Autor ? "você (" + autor + ")" : autor;
                // Shows "hoje" or "ontem" when the edit was today or yesterday, and the full
                // day/month/year otherwise.
                string quando = em.Date == DateTime.Today ? "hoje" : em.Date == DateTime.Today.AddDays(-1) ? "ontem" : "em " + em.ToString("dd/MM/yyyy");
                texto = $"{onde} foi alterada por último por {quem}, {quando} às {em:HH:mm}.";
            }
            else
            {
                texto = "Ninguém gravou nada em " + onde + " ainda.";
            }
            // Marks collected while this tab has been open are added when TextoMarca returns any.
            string? selecionando = grade.TextoMarca(linha, coluna);
            if (selecionando != null)
                texto += "\n\nEnquanto esta aba está aberta:\n" + selecionando;
            MessageBox.Show(texto, "Quem alterou", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show("Não consegui ver agora (sem conexão com o banco?):\n\n" + ex.Message, "Quem alterou", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>Borda com a cor de cada pessoa no que os outros mexeram hoje + aviso com quantas células cada um alterou.</summary>
    private void MarcarAlteracoesDeHoje()
    {
        if (banco == null)
            return;
        try
        {
            List<(int Linha, int Coluna, string Autor, DateTime Em)> lista = banco.AlteracoesDosOutros(DateTime.Today);
            if (lista.Count == 0)
            {
                Avisar("Ninguém mais alterou esta aba hoje");
                return;
            }
            // This turns the changes view on if it is off; nothing here turns it off again.
            if (!verAlteracoes)
            {
                verAlteracoes = true;
                grade.MostrarAlteracoes = true;
            }
            grade.MarcarAlteracoes(lista.Select(x => (x.Linha, x.Coluna, x.Autor, BancoFolha.CorDa(x.Autor), x.Em, null as string)), false);
            (int linha1, int coluna1, _, _) = lista.MinBy(x => (x.Linha, x.Coluna));
            // Counts cells per author. For example, two cells by one author and one by another
            // give "X: 2 célula(s), Y: 1 célula(s)".
            string quem = string.Join(", ", lista.GroupBy(x => x.Autor).Select(g => g.Key + ": " + g.Count() + " célula(s)"));
            Avisar(
                "Hoje — " + quem + ". Passe o mouse nas células com borda colorida para ver (clique aqui para ir à primeira)",
                (linha1, coluna1));
        }
        catch (Exception ex)
        {
            MessageBox.Show("Não consegui ver agora (sem conexão com o banco?):\n\n" + ex.Message, "Planilha", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// Todas as abas da planilha (a atual com o conteúdo da tela, as outras lidas do banco e recalculadas),
    /// cada uma com o nome que tem na lista de abas, para que referências entre abas como =Plan2!A1 batam.
    /// </summary>
    private List<Folha> TodasAsAbas()
    {
        List<Folha> todas = [];
        // The result follows the order of the tab list. Each tab that is not open costs one
        // database read and one full recalculation.
        foreach (ResumoAba aba in abas)
        {
            if (aba.Id == idAba)
            {
                // The open sheet is renamed to match the list, so references such as =Plan2!A1
                // resolve by the listed name.
                grade.Folha.Nome = aba.Nome;
                todas.Add(grade.Folha);
            }
            else
            {
                Folha outra = new BancoFolha(aba.Id, idPasta).Carregar();
                outra.Nome = aba.Nome;
                outra.Recalcular(); // as fórmulas vêm do banco sem valor calculado
                todas.Add(outra);
            }
        }
        return todas;
    }
}
