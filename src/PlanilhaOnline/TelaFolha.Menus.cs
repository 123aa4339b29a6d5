using System.Globalization;

namespace BrinoNor.PlanilhaOnline;

/// <summary>Barra de formatação + grade de uma aba.</summary>
internal sealed partial class TelaFolha : Form, ITelaResponsiva, Gastos.ITelaComPendencias
{
    private void AdicionarOpcoesDeColagem(ToolStripItemCollection itens)
    {
        void Opcao(string texto, ModoColar modo, bool transposto)
        {
            ToolStripMenuItem m = new(texto);
            m.Click += (_, _) =>
            {
                grade.ColarEspecial(modo, transposto);
                // Focus returns to the grid only while the editor panel is shown and no cell is
                // being edited, so an edit in progress isn't interrupted.
                if (painelEditor.Visible && !grade.Editando)
                    grade.Focus();
            };
            itens.Add(m);
        }
        Opcao("Colar tudo (Ctrl+V)", ModoColar.Tudo, false);
        Opcao("Só os valores (Ctrl+Shift+V)", ModoColar.Valores, false);
        Opcao("Só as fórmulas (sem o visual)", ModoColar.Formulas, false);
        Opcao("Só a formatação (cores, bordas e formatação condicional)", ModoColar.Formatos, false);
        Opcao("Só a formatação condicional", ModoColar.SoCondicional, false);
        itens.Add(new ToolStripSeparator());
        Opcao("Transposto (linhas viram colunas)", ModoColar.Tudo, true);
        Opcao("Valores transpostos", ModoColar.Valores, true);
        itens.Add(new ToolStripSeparator());
        ToolStripMenuItem especial = Item("Colar especial… (Ctrl+Alt+V)", (_, _) => grade.PedirColarEspecial());
        itens.Add(especial);
    }

    private ToolStripMenuItem Item(string texto, EventHandler clique, string? icone = null)
    {
        ToolStripMenuItem it = new(texto) { ForeColor = Color.White };
        // Without an explicit icon, it is looked up by the item text, and the item gets no image
        // if none is found.
        icone ??= IconesMenuFolha.Nome(texto);
        if (icone is not null)
            it.Image = Ic(icone);
        it.Click += (s, e) =>
        {
            clique(s, e);
            if (painelEditor.Visible && !grade.Editando)
                grade.Focus();
        }; //clicou em item do menu, entao o foco voltou pro menu: devolve pra grade
        return it;
    }

    private ToolStripButton Bt(string texto, string dica, Action acao, string? icone = null)
    {
        ToolStripButton b = new(texto)
        {
            ToolTipText = dica,
            ForeColor = Color.White,
            AutoSize = true,
        };
        if (icone is not null)
            b.Image = Ic(icone);
        // No icon means text only; an empty text with an icon means image only.
        b.DisplayStyle = icone is null ? ToolStripItemDisplayStyle.Text
            : texto.Length == 0 ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
        b.Click += (s, e) =>
        {
            acao();
            if (painelEditor.Visible && !grade.Editando)
                grade.Focus();
        }; //mesmo cuidado: o clique devolve o foco pro menu, e F4/atalhos iam pra la
        alvo.Items.Add(b);
        return b;
    }

    private ToolStripDropDownButton Menu(string texto, string dica, string? icone = null)
    {
        ToolStripDropDownButton b = new(texto)
        {
            ToolTipText = dica,
            ForeColor = Color.White,
        };
        if (icone is not null)
            b.Image = Ic(icone);
        b.DisplayStyle = icone is null ? ToolStripItemDisplayStyle.Text
            : texto.Length == 0 ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
        alvo.Items.Add(b);
        return b;
    }

    private void Sep() => alvo.Items.Add(new ToolStripSeparator());

    /// <summary>Pinta de branco os itens de dentro dos menus (e de escuro o fundo dos submenus).</summary>
    private static void PintarItens(ToolStripItemCollection itens)
    {
        foreach (ToolStripItem it in itens)
        {
            // Combo boxes are skipped so they keep their own colors.
            if (it is ToolStripComboBox)
                continue;
            it.ForeColor = Color.White;
            if (it is ToolStripDropDownItem dd)
            {
                dd.DropDown.BackColor = Color.FromArgb(30, 30, 32);
                PintarItens(dd.DropDownItems);
            }
        }
    }

    /// <summary>
    /// Botão de cor com seta no canto: o botão principal aplica a cor da vez (ícone com aquela cor,
    /// como o Excel), a seta abre a paleta da folha e mais cores.
    /// </summary>
    private ToolStripSplitButton BotaoDeCor(string dica, bool letra, Action<Color?> aplicar, string semCor, string icone)
    {
        ToolStripSplitButton b = new() { ToolTipText = dica, ForeColor = Color.White, DisplayStyle = ToolStripItemDisplayStyle.Image, ImageScaling = ToolStripItemImageScaling.None };
        //imagem com a cor da vez (letra ou fundo); ComCor ja traz o tamanho certo pro px
        b.Image = IconesFolha.ComCor(icone, px, letra ? corLetra : corFundo);
        // null means "apply the current color"; the "no color" item passes Color.Empty instead, so
        // the two must not be mixed up.
        b.ButtonClick += (_, _) => aplicar(null);
        b.DropDownItems.Add(new ToolStripMenuItem(semCor, IconesFolha.Amostra(null, px), (_, _) => aplicar(Color.Empty)));
        b.DropDownItems.Add(new ToolStripSeparator());
        foreach ((string nome, Color cor) in Paleta)
            b.DropDownItems.Add(new ToolStripMenuItem(nome, IconesFolha.Amostra(cor, px), (_, _) => aplicar(cor)));
        b.DropDownItems.Add(new ToolStripSeparator());
        b.DropDownItems.Add(new ToolStripMenuItem("Mais cores…", Ic("palette"), (_, _) => { if (TelaFolhaCoresFolha(b.Image) is Color c) aplicar(c); }));
        alvo.Items.Add(b);
        return b;
    }

    /// <summary>Combo de fontes: lista do sistema uma vez, cada item desenhado com uma amostra da própria fonte.</summary>
    private void MontarFontes(ComboBox cb)
    {
        try
        {
            // The family list is read once and reused. Duplicate names are dropped, ignoring case.
            fontesInstaladas ??= FontFamily.Families.Select(f => f.Name).Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase).ToArray();
        }
        catch
        {
            // If reading the system fonts fails, only the common list is offered, and AplicarFonte
            // then accepts only those names.
            fontesInstaladas = FontesComuns.ToArray();
        }
        // Common fonts that are installed are listed first and then appear again in the full list.
        // The separator below is drawn after the last of them.
        string[] comuns = FontesComuns.Where(n => fontesInstaladas.Contains(n, StringComparer.OrdinalIgnoreCase)).ToArray();
        cb.Items.AddRange([.. comuns, .. fontesInstaladas]);
        cb.DrawMode = DrawMode.OwnerDrawFixed;
        cb.ItemHeight = (int)(22 * px / 16f);
        cb.DropDownWidth = (int)(300 * px / 16f);
        cb.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
        cb.AutoCompleteSource = AutoCompleteSource.ListItems;
        Dictionary<string, Font> amostras = new();
        Font normal = new("Segoe UI", 9f);
        cb.DrawItem += (_, e) =>
        {
            if (e.Index < 0)
                return;
            string nome = (string)cb.Items[e.Index];
            bool sel = (e.State & DrawItemState.Selected) != 0;
            using (SolidBrush fundo = new(sel ? Color.FromArgb(37, 99, 235) : Color.FromArgb(40, 40, 44)))
                e.Graphics.FillRectangle(fundo, e.Bounds);
            // The edit part of the combo shows only the name, without the sample.
            if ((e.State & DrawItemState.ComboBoxEdit) != 0)
            {
                TextRenderer.DrawText(e.Graphics, nome, normal, e.Bounds, Color.White, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
                return;
            }
            int corte = e.Bounds.X + e.Bounds.Width * 55 / 100;
            Rectangle nomeArea = new(e.Bounds.X + 4, e.Bounds.Y, corte - e.Bounds.X - 8, e.Bounds.Height);
            Rectangle areaAmostra = new(corte, e.Bounds.Y, e.Bounds.Right - corte - 4, e.Bounds.Height);
            TextRenderer.DrawText(e.Graphics, nome, normal, nomeArea, Color.White, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
            // One sample Font per name is created on first draw and kept until the combo is
            // disposed, where all of them are released.
            if (!amostras.TryGetValue(nome, out Font? amostra))
                amostras[nome] = amostra = EstiloCelula.CriarFonte(nome, 11f, FontStyle.Regular);
            TextRenderer.DrawText(e.Graphics, "AaBbCc 123", amostra, areaAmostra, sel ? Color.White : Color.FromArgb(200, 200, 205), TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
            // With no common fonts installed, comuns.Length - 1 is -1, so no separator is drawn.
            if (e.Index == comuns.Length - 1)
                using (Pen sep = new(Color.FromArgb(110, 110, 118)))
                    e.Graphics.DrawLine(sep, e.Bounds.X, e.Bounds.Bottom - 1, e.Bounds.Right, e.Bounds.Bottom - 1);
        };
        cb.Disposed += (_, _) =>
        {
            foreach (Font f in amostras.Values)
                f.Dispose();
            normal.Dispose();
        };
    }

    private void AplicarFonte(string nome)
    {
        nome = nome.Trim();
        if (nome.Length == 0)
            return;
        // The match ignores case, but the name saved is the installed spelling.
        string? familia = fontesInstaladas?.FirstOrDefault(n => string.Equals(n, nome, StringComparison.OrdinalIgnoreCase));
        if (familia is null)
        {
            Avisar($"A fonte \"{nome}\" não está instalada neste computador", null);
            // The combo is set back to the active cell's real font, so invalid text doesn't stay
            // in it.
            cbFonte!.Text = grade.EstiloAtivo.FonteReal; //volta pro que estava (Segoe se foi padrao)
            return;
        }
        // Segoe UI is stored as null, the cell default, instead of as an explicit font name.
        string? escolha = string.Equals(familia, "Segoe UI", StringComparison.OrdinalIgnoreCase) ? null : familia;
        grade.AplicarEstilo(e => e with { Fonte = escolha });
    }

    private void FormatoRapido(string f)
    {
        // Picking the same format again clears it to "", so the button works as a toggle.
        string valor = grade.EstiloAtivo.Formato == f ? "" : f;
        grade.AplicarEstilo(e => e with { Formato = valor });
    }

    private void AlternarPincel()
    {
        if (grade.PincelAtivo)
        {
            grade.CancelarPincel();
            return;
        }
        grade.CopiarFormato();
        Avisar("Pincel: clique ou arraste nas células que vão receber o visual (Esc cancela)");
    }


    private void Classificar(bool crescente)
    {
        Avisar(grade.Classificar(crescente).Item2);
    }

    private void SomaAutomatica()
    {
        string r = grade.SomaAutomatica();
        if (r.Length > 0)
            Avisar(r);
    }


    private void AbrirLocalizar(bool substituir = false)
    {
        if (localizar is null || localizar.IsDisposed)
        {
            localizar = new TelaLocalizar(grade, substituir);
            Form? dono = TopLevelControl as Form;
            // It opens near the grid's top right, 520 px in from the right edge, but never left of
            // the grid's left edge.
            Point canto = grade.PointToScreen(new Point(Math.Max(0, grade.Width - 520), 30));
            localizar.Location = canto;
            // The search window is created once and reused. Later calls only bring it to the front
            // and search again.
            localizar.Show(dono!); //com dono: a localizar é parceira da folha, fecha/esconde junto
        }
        else
            localizar.Activate();
        //Ctrl+F aberto: o texto da célula vai pro campo e já mostra a primeira ocorrência
        //(número não)
        object? bruto = grade.Folha.Celula(grade.LinhaAtual, grade.ColunaAtual)?.Valor;
        // Numbers and empty cells don't fill the search box. Only texts shorter than 60 characters
        // start a search.
        string atual = bruto is null or double ? "" : Valores.Exibir(bruto, EstiloCelula.Padrao);
        if (atual.Length > 0 && atual.Length < 60)
            localizar.Procurar(atual);
    }

    /// <summary>Menu Condicional: destacar, maiores/menores, escalas, barras, fórmula e gerência das regras, como no Excel.</summary>
    private void MontarMenuCondicional(ToolStripDropDownButton cond)
    {
        ToolStripMenuItem Submenu(string texto, string icone)
        {
            ToolStripMenuItem m = new(texto) { ForeColor = Color.White, Image = Ic(icone) };
            cond.DropDownItems.Add(m);
            return m;
        }
        ToolStripMenuItem destacar = Submenu("Destacar células", "list-filter");
        foreach ((string nome, TipoRegra tipo) in new[]
        {
            ("Maior que…", TipoRegra.Maior), ("Menor que…", TipoRegra.Menor), ("Entre…", TipoRegra.Entre),
            ("Igual a…", TipoRegra.Igual), ("Texto que contém…", TipoRegra.Contem), ("Valores repetidos…", TipoRegra.Duplicados), ("Células vazias…", TipoRegra.Vazia),
        })
            destacar.DropDownItems.Add(Item(nome, (_, _) => NovaRegra(tipo)));
        ToolStripMenuItem extremos = Submenu("Maiores e menores", "chart-bar-big");
        extremos.DropDownItems.Add(Item("Os 10 maiores…", (_, _) => RegraRapida(new RegraCondicional { Tipo = TipoRegra.MaioresDez, Valor1 = "" })));
        extremos.DropDownItems.Add(Item("Os 10 menores…", (_, _) => RegraRapida(new RegraCondicional { Tipo = TipoRegra.MenoresDez, Valor1 = "" })));
        extremos.DropDownItems.Add(Item("Acima da média…", (_, _) => RegraRapida(new RegraCondicional { Tipo = TipoRegra.AcimaMedia, Valor1 = "" })));
        extremos.DropDownItems.Add(Item("Abaixo da média…", (_, _) => RegraRapida(new RegraCondicional { Tipo = TipoRegra.AbaixoMedia, Valor1 = "" })));
        ToolStripMenuItem escalas = Submenu("Escalas de cor", "palette");
        foreach ((string nome, int min, int meio, int max) in EstilosCondicionais.Escalas)
        {
            RegraCondicional modelo = new() { Tipo = TipoRegra.Escala, CorMin = min, CorMeio = meio, CorMax = max };
            ToolStripMenuItem item = Item(nome, (_, _) => RegraRapida(modelo));
            item.Image = EstilosCondicionais.Amostra(modelo, px * 2, px); //duas faixas pra ler o degrade de verdade
            item.ImageScaling = ToolStripItemImageScaling.None;
            escalas.DropDownItems.Add(item);
        }
        ToolStripMenuItem barras = Submenu("Barras de dados", "chart-bar-big");
        foreach ((string nome, int cor) in EstilosCondicionais.Barras)
        {
            RegraCondicional modelo = new() { Tipo = TipoRegra.Barra, CorMin = cor };
            ToolStripMenuItem item = Item(nome, (_, _) => RegraRapida(modelo));
            item.Image = EstilosCondicionais.Amostra(modelo, px * 2, px);
            item.ImageScaling = ToolStripItemImageScaling.None;
            barras.DropDownItems.Add(item);
        }
        cond.DropDownItems.Add(Item("Usar uma fórmula (pintar a linha toda, olhar outra coluna…)", (_, _) => NovaRegra(TipoRegra.Formula, FormulaSugerida()), "sigma"));
        cond.DropDownItems.Add(new ToolStripSeparator());
        cond.DropDownItems.Add(Item("Nova regra…", (_, _) => NovaRegra(TipoRegra.Maior), "wand-sparkles"));
        cond.DropDownItems.Add(Item("Gerenciar regras…", (_, _) => GerenciarRegras(), "settings-2"));
        cond.DropDownItems.Add(new ToolStripSeparator());
        cond.DropDownItems.Add(Item("Limpar as regras das células selecionadas", (_, _) => LimparRegras(true), "eraser"));
        cond.DropDownItems.Add(Item("Limpar todas as regras desta aba", (_, _) => LimparRegras(false)));
    }

    /// <summary>Regras de formatação condicional da aba (vazio se não houver).</summary>
    private RegraCondicional[] RegrasDaAba() => grade.Folha.Impressao.Condicionais ?? Array.Empty<RegraCondicional>();

    private void SalvarRegras(IEnumerable<RegraCondicional> regras)
    {
        RegraCondicional[] arr = regras.ToArray();
        // An empty list is stored as null, matching RegrasDaAba, which treats null as no rules.
        AplicarImpressao(grade.Folha.Impressao with { Condicionais = arr.Length > 0 ? arr : null });
    }

    /// <summary>A área das regras novas: a seleção, com coluna inteira (ou a aba toda) cortada até onde há conteúdo.</summary>
    private int[] AreaDaRegra()
    {
        (int l1, int c1, int l2, int c2) = grade.Selecao;
        (int maxL, int maxC) = grade.Folha.UsadoComConteudo();
        // When the selection reaches column 701, the last column is cut back to the last one with
        // content, but never before the first selected column.
        if (c2 == 701) c2 = Math.Max(c1, maxC - 1);
        // Rows are cut only when the whole sheet is selected: the selection starts at column 0,
        // the original selection ends at 701 and reaches row 99999. Selecao is read again because
        // c2 was already changed above. The last row never ends above l1.
        if (l2 == 99999 && c1 == 0 && c2 == Math.Max(0, maxC - 1) && grade.Selecao.Item4 == 701) l2 = Math.Max(l1, maxL - 1);
        return new[] { l1, c1, l2, c2 };
    }

    private void NovaRegra(TipoRegra tipo, string valor1 = "")
    {
        (string ordem, int fundo, int cor, _) = EstilosCondicionais.Destaques[0];
        RegraCondicional modelo = new() { Area = AreaDaRegra(), Tipo = tipo, Valor1 = valor1, Fundo = fundo, Cor = cor };
        using TelaRegraCondicional tela = new(modelo, "Formatação condicional");
        if (tela.ShowDialog(this) != DialogResult.OK)
            return;
        RegraCondicional nova = tela.Regra;
        RegraCondicional[] atuais = RegrasDaAba();
        // The new rule goes first so it takes precedence over existing rules that cover the same
        // cells.
        SalvarRegras([nova, .. atuais]); //regra nova primeiro (manda), como aplicar regra faz no Excel
        Avisar("Regra aplicada em " + tela.Regra.Intervalo() + " (Condicional → Gerenciar regras para mudar ou tirar)");
    }

    /// <summary>Fórmula de exemplo: pinta quando a coluna C da linha da seleção tem "x".</summary>
    private string FormulaSugerida()
    {
        int linha = grade.Selecao.Item1;
        // This is always column index 2, column C.
        int col = Math.Min(2, 701);
        // The row is shown 1-based, so selection row 0 becomes row 1 in the formula.
        return "=$" + Folha.NomeColuna(col) + (linha + 1) + "=\"x\""; //coluna fixa com $: cada linha olha a mesma coluna
    }

    private void RegraRapida(RegraCondicional r)
    {
        r = r with { Area = AreaDaRegra() };
        // Os destaques rápidos (maiores, menores, média) vêm sem visual: ganham o destaque padrão, senão não pintariam nada.
        if (r.Fundo == 0 && r.Cor == 0 && !r.Negrito && r.Tipo is not (TipoRegra.Escala or TipoRegra.Barra))
            r = r with { Fundo = EstilosCondicionais.Destaques[0].Fundo, Cor = EstilosCondicionais.Destaques[0].Cor };
        RegraCondicional nova = r;
        // Same order as NovaRegra: the quick rule goes in front of the existing ones.
        SalvarRegras([nova, .. RegrasDaAba()]);
        Avisar(RegraCondicional.NomeDo(r.Tipo) + " em " + r.Intervalo() + " (Condicional → Gerenciar regras para mudar ou tirar)");
    }

    private void GerenciarRegras()
    {
        using TelaRegrasCondicionais tela = new(RegrasDaAba(), grade.Selecao);
        if (tela.ShowDialog(this) == DialogResult.OK)
            SalvarRegras(tela.Regras);
    }

    private void LimparRegras(bool soSelecao)
    {
        RegraCondicional[] atuais = RegrasDaAba();
        if (atuais.Length == 0)
        {
            Avisar("Esta aba não tem formatação condicional");
            return;
        }
        if (!soSelecao)
        {
            // Removing every rule needs a Yes; removing only from the selection (below) goes ahead
            // without asking.
            if (MessageBox.Show(this, $"Tirar as {atuais.Length} regra(s) de formatação condicional desta aba?", "Planilha", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            SalvarRegras(Array.Empty<RegraCondicional>());
            return;
        }
        //tira das células selecionadas: a regra que encosta fica só com os pedaços de fora da seleção
        (int l1, int c1, int l2, int c2) = grade.Selecao;
        List<RegraCondicional> novas = new();
        int tiradas = 0;
        foreach (RegraCondicional r in atuais)
        {
            void Parte(int a, int b, int c, int d)
            {
                // Skips empty rectangles, so a side that the selection covers completely adds
                // nothing and a fully covered rule disappears.
                if (a <= c && b <= d)
                    novas.Add(r with { Area = new[] { a, b, c, d } });
            }
            // Rules that don't touch the selection are kept unchanged and in their original order.
            if (!r.Encosta(l1, c1, l2, c2))
            {
                novas.Add(r);
                continue;
            }
            tiradas++;
            // The four pieces cover the rule's area minus the overlap: full-width bands above and
            // below the overlap rows, then left and right strips inside those rows. Example: rule
            // rows 0–9, cols 0–4, selection rows 3–5, cols 1–2 gives rows 0–2 × cols 0–4, rows 6–9
            // × cols 0–4, rows 3–5 × col 0 and rows 3–5 × cols 3–4.
            int mid1 = Math.Max(l1, r.L1), mid2 = Math.Min(l2, r.L2), mc1 = Math.Max(c1, r.C1), mc2 = Math.Min(c2, r.C2);
            Parte(r.L1, r.C1, mid1 - 1, r.C2);
            Parte(mid2 + 1, r.C1, r.L2, r.C2);
            Parte(mid1, r.C1, mid2, mc1 - 1);
            Parte(mid1, mc2 + 1, mid2, r.C2);
        }
        // No touching rule means nothing is saved, so the stored list stays exactly as it was.
        if (tiradas == 0)
        {
            Avisar("Nenhuma regra pega as células selecionadas");
            return;
        }
        SalvarRegras(novas);
        Avisar($"Formatação condicional tirada das células selecionadas ({tiradas} regra(s))");
    }


    /// <summary>Digitou um pt na caixa da barra (o Excel também aceita Enter no campo).</summary>
    private void AplicarTamanho(string texto)
    {
        // Skips the change that comes from filling the bar with the active cell's style, so
        // showing a size doesn't reapply it.
        if (atualizandoBarra)
            return;
        // '.' is changed to ',' so both decimal separators parse under the Br culture. Values
        // outside 4–96 pt, or text that isn't a number, are ignored without a message.
        if (!float.TryParse(texto.Replace('.', ','), NumberStyles.Float, Valores.Br, out float pt) || pt is < 4 or > 96)
            return;
        // 10 pt is stored as 0, so a cell set back to 10 has no size of its own. Example: typing
        // "10.0" gives 0, typing "10.5" gives 10.5.
        float valor = Math.Abs(pt - 10f) < 0.01f ? 0f : pt; //volta ao padrão = sem gravar
        grade.AplicarEstilo(e => e with { Tamanho = valor });
    }

    private void Alinhar(AlinhaH a)
    {
        // Clicking the active alignment again goes back to Geral.
        AlinhaH valor = grade.EstiloAtivo.Alinha == a ? AlinhaH.Geral : a; //clicar de novo volta ao automatico
        grade.AplicarEstilo(e => e with { Alinha = valor });
    }

    /// <summary>Rotaciona o texto em 90° (e cresce a linha pro texto não cortar, igual autoajuste manda); de novo volta ao normal.</summary>
    private void GirarTexto()
    {
        // Any angle other than 90 counts as not rotated, so the click rotates to 90; at 90 the
        // click resets to 0.
        bool girar = grade.EstiloAtivo.Rotacao != 90;
        grade.AplicarEstilo(e => e with { Rotacao = girar ? 90 : 0 });
        if (girar)
            foreach (int l in LinhasDaSelecao().Take(100))
                grade.AjustarAltura(l);
    }

    /// <summary>Linhas tocadas pela seleção, sem repetir.</summary>
    private IEnumerable<int> LinhasDaSelecao() => grade.CelulasSelecionadas().Select(x => x.Item1).Distinct();

    /// <summary>Esconde as linhas/colunas da seleção (do jeito do Excel) e diz como reexibir.</summary>
    private void Ocultar(char eixo)
    {
        (int l, int c) = grade.FaixaDaSelecao(eixo, true);
        int n = grade.Ocultar(eixo, l, c);
        // The notice appears only when something was actually hidden.
        if (n > 0)
            Avisar(eixo == 'C'
                ? $"{n} coluna(s) oculta(s). Para voltar: selecione as colunas em volta → botão direito → Reexibir (ou duplo clique no risco azul)"
                : $"{n} linha(s) oculta(s). Para voltar: selecione as linhas em volta → botão direito → Reexibir (ou duplo clique no risco azul)");
    }

    /// <summary>Depois de mexer na vista: guarda a preferência e redesenha as quebras.</summary>
    private void DepoisDeMexer()
    {
        VistaSalva.Gravar(zoomSalvo, verQuebras);
        grade.InvalidarQuebras();
        grade.Invalidate();
    }

    /// <summary>Fundo da seleção: null = a cor da vez, Color.Empty = sem preenchimento; outra cor vira a da vez.</summary>
    private void AplicarFundo(Color? cor)
    {
        if (cor is { IsEmpty: false } c) corFundo = c;
        int argb = cor is { IsEmpty: true } ? 0 : corFundo.ToArgb();
        grade.AplicarEstilo(e => e with { Fundo = argb });
    }

    /// <summary>Cor da letra da seleção: null = a cor da vez, Color.Empty = automática (preta).</summary>
    private void AplicarCorLetra(Color? cor)
    {
        if (cor is { IsEmpty: false } c) corLetra = c;
        int argb = cor is { IsEmpty: true } ? 0 : corLetra.ToArgb();
        grade.AplicarEstilo(e => e with { Cor = argb });
    }

    private void LimparFormatacao() => grade.LimparFormatacao();

    /// <summary>"Mais cores…": o seletor de cores do sistema (null se cancelou).</summary>
    private Color? TelaFolhaCoresFolha(Image icone)
    {
        using ColorDialog c = new() { FullOpen = true };
        return c.ShowDialog(this) == DialogResult.OK ? c.Color : null;
    }

    /// <summary>O menu da grade mostra só o que vale para onde foi o clique: célula, cabeçalho de linha ou de coluna.</summary>
    private void FiltrarMenuDaGrade(ContextMenuStrip menu)
    {
        (int l, int c, _) = grade.OndeEsta(grade.PointToClient(Control.MousePosition));
        alvoMenu = l == -1 && c >= 0 ? AlvoMenu.Coluna : c == -1 && l >= 0 ? AlvoMenu.Linha : AlvoMenu.Celula;
        foreach (ToolStripItem it in menu.Items)
            it.Visible = it.Tag is not AlvoMenu[] alvos || alvos.Contains(alvoMenu);
    }
}
