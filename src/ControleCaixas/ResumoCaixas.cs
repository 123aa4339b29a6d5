using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MySqlConnector;

namespace BrinoNor.ControleCaixas;

/// <summary>
/// Resumo da perda de caixas por cliente, mostrado sobreposto no canto da tela.
///
/// Modo percentual: caixas enviadas (caixas_mov, status 1) entre 33 e 3 dias atrás que
/// não voltaram, para clientes com pelo menos 10 envios na janela.
///
/// Quando caixas_mov não tem movimentos recentes (ou ainda não existe), usa o modo
/// frequência: caixas em aberto (status 1 ou 3) com a última leitura entre 3 e 30 dias
/// atrás, contando os dias diferentes em que cada cliente ficou com caixa.
/// </summary>
public sealed class ResumoCaixas : Control
{
    private const int DiasNormais = 3;
    private const int MinimoEnviadas = 10;
    private static readonly TimeSpan Intervalo = TimeSpan.FromMinutes(5);
    private const int MaxLinhas = 5;

    private sealed record Linha(string Nome, double Perc, int Perdidas, int Enviadas);

    private sealed class Dados
    {
        public int Clientes;
        public bool MaisClientes;
        public bool Frequencia;
        public DateTime Hora;
        public string QtdClientes => MaisClientes ? $"{Clientes}+" : $"{Clientes}";
        public List<Linha> Linhas = new();
    }

    private static Dados dados;
    private static DateTime ultimaBusca = DateTime.MinValue;
    private static bool buscando;
    private static volatile bool pendente;

    // Clicar no botão do cartão recolhe para uma barra de texto única. O estado é
    // estático, então vale para todas as instâncias do controle.
    private static bool recolhido;

    public static bool ModoFrequencia => dados?.Frequencia ?? false;

    /// <summary>True quando o cartão inteiro não cabe ao lado da área ocupada — então vira
    /// a barra de texto única.</summary>
    private bool semEspaco;

    /// <summary>Largura efetiva do cartão; encolhe até a folga ao lado da área ocupada.</summary>
    private int larguraCartao;

    /// <summary>Escala da tela em relação a 96 dpi.</summary>
    private float Esc => this.DeviceDpi / 96f;

    private int P(float v) => (int)Math.Round(v * Esc);

    private Rectangle areaRecolher;
    private bool Compacto => recolhido || semEspaco;

    private int AlturaLinha => P(30);

    private readonly System.Windows.Forms.Timer timer = new() { Interval = 60_000 };
    private readonly ToolTip dica = new();

    public event Action AbrirGrafico;

    /// <summary>Disparado quando a reserva de espaço pode ter mudado: o anfitrião que usa
    /// Reserva() deve recalcular o seu layout e reposicionar o controle.</summary>
    public event Action ReservaMudou;

    /// <summary>Avisa o anfitrião para recalcular a reserva; sem anfitrião, reposiciona direto.</summary>
    private void Reajustar()
    {
        if (ReservaMudou is not null) ReservaMudou();
        else Posicionar();
    }

    /// <summary>(width,height) a subtrair da área útil do anfitrião: a largura do cartão ao
    /// lado quando sobra largura suficiente para o centro, senão a altura da barra compacta.</summary>
    public (int Width, int Height) Reserva(int larguraArea, int larguraMinimaCentro)
    {
        if (dados is null) return (0, 0);
        int esticado = P(290) + P(28);
        // The full card sits beside the centre only if the centre keeps its minimum width;
        // otherwise the compact bar's height is reserved. With 96 dpi that is 318 px of width or
        // 58 px of height.
        if (!recolhido && larguraArea - esticado >= larguraMinimaCentro) return (esticado, 0);
        return (0, P(30) + P(28));
    }

    /// <summary>Região do pai onde o cartão pode aparecer. Vazio = o pai todo.</summary>
    public Func<Rectangle> AreaVisivel { get; set; }

    /// <summary>Área do pai que o cartão não deve cobrir. Vazio = sem restrição, fica no
    /// canto inferior direito.</summary>
    public Func<Rectangle> AreaOcupada { get; set; }

    public static void Atualizar(bool forcar = false)
    {
        if (!MySql.Conexão) return;
        // Only one search runs at a time; a forced request during a search is remembered in
        // pendente and replayed once the result reaches the screen.
        if (buscando) { if (forcar) pendente = true; return; }
        // Unforced calls from the timer, parent visibility or reparenting are throttled to one
        // every Intervalo, even though the timer ticks every minute.
        if (!forcar && DateTime.Now - ultimaBusca < Intervalo) return;
        buscando = true;
        // The time is stamped at the start, so a failed search still waits the full interval
        // before an unforced retry.
        ultimaBusca = DateTime.Now;

        Task.Run(() =>
        {
            // dados is replaced whole, never edited, so painting code that copies the reference
            // into a local sees a consistent snapshot.
            try { dados = Buscar(); }
            catch (MySqlException ex) when (ex.ErrorCode == MySqlErrorCode.NoSuchTable) { dados = null; } // tabela inexistente
            catch { }
            finally { buscando = false; ResumoCaixas.Atualizou?.Invoke(); }
        });
    }

    #region Busca.
    private static Dados Buscar()
    {
        using MySqlConnection conn = new(MySql.ender_mysql);
        conn.Open();

        Dados d = null;
        // Any MySqlException from the percentage query, including a missing caixas_mov table,
        // falls through to the frequency mode; a null result, meaning no recent movements, does
        // the same.
        try { d = BuscarPercentual(conn); } catch (MySqlException) { } // caixas_mov indisponível
        // When both modes return null, dados becomes null and the card hides itself in Posicionar.
        return d ?? BuscarFrequencia(conn);
    }

    /// <summary>Modo frequência: dias diferentes com caixas em aberto por cliente.</summary>
    private static Dados BuscarFrequencia(MySqlConnection conn)
    {
        using MySqlCommand teste = new("select exists(select 1 from caixas where DhModificacao >= curdate() - interval 60 day)", conn);
        if (Convert.ToInt32(teste.ExecuteScalar()) == 0) return null;

        string sql = @"
select n.Nome, n.Id,
       count(*)                              as Total,
       count(distinct date(DhUltimaLeitura)) as DiasComPerda,
       sum(datediff(curdate(), DhUltimaLeitura) between @ign    and @ign+6)  as S1,
       sum(datediff(curdate(), DhUltimaLeitura) between @ign+7  and @ign+13) as S2,
       sum(datediff(curdate(), DhUltimaLeitura) between @ign+14 and @ign+20) as S3,
       sum(datediff(curdate(), DhUltimaLeitura) between @ign+21 and @ign+27) as S4,
       cast(group_concat(cx.Codigo order by cx.Codigo separator ', ') as char) as IdsCaixas
from caixas cx
join (
    select cl.codigo as Id, convert(cl.apelido using utf8mb4) collate utf8mb4_general_ci as Nome from clientes cl
    union all
    select u.Id, convert(u.nome using utf8mb4) collate utf8mb4_general_ci from unidades u) n on n.Id = cx.IdClienteAtual
where cx.Status in (1, 3)
  and datediff(curdate(), cx.DhUltimaLeitura) between @ign and @ign+27
group by n.Id, n.Nome
having count(*) >= 2
order by DiasComPerda desc, Total desc
limit 15".Replace("@ign", DiasNormais.ToString());

        DataTable tabela = new();
        using (MySqlDataAdapter da = new(sql, conn)) da.Fill(tabela);

        Dados d = new() { Hora = DateTime.Now, Frequencia = true, Clientes = tabela.Rows.Count, MaisClientes = tabela.Rows.Count >= 15 };
        foreach (DataRow r in tabela.Rows.Cast<DataRow>().Take(MaxLinhas))
            d.Linhas.Add(new Linha(r["Nome"]?.ToString() ?? "", Convert.ToDouble(r["DiasComPerda"]), Convert.ToInt32(r["Total"]), 0));
        return d;
    }

    /// <summary>Modo percentual por caixas enviadas (ver classe). Lança MySqlException
    /// se a tabela ainda não existe, para o chamador tentar o modo frequência.</summary>
    private static Dados BuscarPercentual(MySqlConnection conn)
    {
        using MySqlCommand teste = new("select exists(select 1 from caixas_mov where Dh >= curdate() - interval 60 day)", conn);
        if (Convert.ToInt32(teste.ExecuteScalar()) == 0) return null; // ainda sem movimentos lançados

        string sql = @"
select n.Nome, n.Id,
       count(*)                           as Enviadas,
       sum(e.Perdida)                     as NaoVoltaram,
       round(100 * sum(e.Perdida) / count(*), 1) as PercPerda,
       cast(group_concat(case when e.Perdida then e.Codigo end
                         order by e.Codigo separator ', ') as char) as IdsCaixas
from (
    select m.IdCliente as Id, m.Codigo,
           not exists (select 1 from caixas_mov r
                        where r.Codigo = m.Codigo
                          and r.Dh > m.Dh
                          and (r.Status = 0 or r.IdCliente <> m.IdCliente)) as Perdida
      from caixas_mov m
     where m.Status = 1
       and m.Dh >= curdate() - interval @ign+30 day
       and m.Dh <  curdate() - interval @ign day
) e
join (
    select cl.codigo as Id, convert(cl.apelido using utf8mb4) collate utf8mb4_general_ci as Nome from clientes cl
    union all
    select u.Id, convert(u.nome using utf8mb4) collate utf8mb4_general_ci from unidades u) n on n.Id = e.Id
group by n.Id, n.Nome
having count(*) >= @min and sum(e.Perdida) > 0
order by PercPerda desc, NaoVoltaram desc
limit 15"
            .Replace("@ign", DiasNormais.ToString()).Replace("@min", MinimoEnviadas.ToString());

        DataTable tabela = new();
        using (MySqlDataAdapter da = new(sql, conn)) da.Fill(tabela);

        Dados d = new() { Hora = DateTime.Now, Clientes = tabela.Rows.Count, MaisClientes = tabela.Rows.Count >= 15 };
        foreach (DataRow r in tabela.Rows.Cast<DataRow>().Take(MaxLinhas))
            d.Linhas.Add(new Linha(r["Nome"]?.ToString() ?? "", Convert.ToDouble(r["PercPerda"]), Convert.ToInt32(r["NaoVoltaram"]), Convert.ToInt32(r["Enviadas"])));
        return d;
    }
    #endregion

    #region Visual.
    public ResumoCaixas()
    {
        SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
            | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
        SetStyle(ControlStyles.Selectable, false);
        TabStop = false;
        Cursor = Cursors.Hand; // dá para clicar e abrir o gráfico
        Visible = false;
        BackColor = Tela.FundoPainel;

        // As buscas terminam fora da thread da tela: cada instância reage pela sua janela.
        Action recebeu = () => NaTela(() =>
        {
            Mostrar();
            if (pendente) { pendente = false; Atualizar(forcar: true); }
        });

        Action mudou = () => NaTela(Reajustar);

        Atualizou += recebeu;
        RecolhidoMudou += mudou;
        timer.Tick += (_, _) => { if (Parent?.Visible ?? false) Atualizar(); };
        timer.Start();
        Disposed += (_, _) => { Atualizou -= recebeu; RecolhidoMudou -= mudou; timer.Dispose(); dica.Dispose(); };
    }

    private static event Action Atualizou;
    private static event Action RecolhidoMudou;

    protected override void OnParentChanged(EventArgs e)
    {
        base.OnParentChanged(e);
        if (Parent is null || Disposing || IsDisposed) return;
        // This handler is added on every reparenting and never removed.
        Parent.VisibleChanged += (_, _) => { if (Parent?.Visible ?? false) Atualizar(); };
        Mostrar();
        Atualizar();
    }

    protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); Posicionar(); }

    // Mono's Windows Forms has no DPI-change notification (OnDpiChangedAfterParent): the card is
    // placed on creation and resize only.

    /// <summary>
    /// Marshals to the first ancestor with a window handle; if none has one yet the action is
    /// dropped, and OnHandleCreated repositions later.
    /// </summary>
    private void NaTela(Action acao)
    {
        if (IsDisposed) return;
        Control c = this;
        while (c is not null && !c.IsHandleCreated) c = c.Parent;
        if (c is null)
        {
            return;
        }
        // BeginInvoke can throw when the target handle is being destroyed; the action is then
        // skipped.
        try { c.BeginInvoke(() => { if (!IsDisposed) acao(); }); }
        catch (ObjectDisposedException) { }
        catch (InvalidOperationException) { }
    }

    private void Mostrar()
    {
        if (dados is { } d)
        {
            string corpo = d.Linhas.Count == 0 ? "Nenhum cliente com perda de caixas." : string.Join("\n",
                d.Linhas.Select(l =>
                {
                    if (!d.Frequencia)
                        return $"{l.Nome}: {l.Perc:0.#}% ({l.Perdidas} de {l.Enviadas})";
                    else
                        return $"{l.Nome}: {l.Perc:0} {(l.Perc == 1 ? "dia" : "dias")} com perda ({l.Perdidas} caixas)";
                })
            );
            string cab = d.Frequencia ? "Clientes com caixas que não voltaram (últimas 4 semanas)" : "Caixas enviadas que não voltaram (envios entre 33 e 3 dias atrás)";
            dica.SetToolTip(this, $"{cab}\n\n{corpo}\n\nClique para abrir o gráfico.");
        }
        // Runs even when dados is null so the host can release the reserved space and the card
        // hides.
        Reajustar();
    }

    /// <summary>Posiciona no canto inferior direito da área disponível do Parent, sem cobrir
    /// AreaOcupada: encolhe o cartão, passa para a barra compacta ou se esconde quando não
    /// há espaço.</summary>
    public void Posicionar()
    {
        if (Parent is null || dados is not { } d) { Visible = false; return; }
        Rectangle area = Parent.ClientRectangle;
        // Restringe à área visível quando ela é grande o bastante.
        Rectangle visivel = AreaVisivel?.Invoke() ?? Rectangle.Empty;
        if (!visivel.IsEmpty)
        {
            Rectangle comVisivel = Rectangle.Intersect(area, visivel);
            // A tiny visible region is ignored so the card is not forced into a space smaller than
            // 200 by 100.
            if (comVisivel.Width > P(200) && comVisivel.Height > P(100)) area = comVisivel;
        }

        Rectangle livre = AreaOcupada?.Invoke() ?? Rectangle.Empty;
        // With no AreaOcupada the rectangle is empty, its Right is 0, and folga becomes the whole
        // width minus 28.
        int folga = area.Right - livre.Right - P(28);

        // Cartão inteiro no canto; se cobrir a área ocupada, encolhe até a folga ao lado,
        // e se ainda assim cobrir, vira a barra compacta.
        semEspaco = false;
        larguraCartao = P(290);
        Size tam = TamanhoCartao(d);
        Rectangle destino = NoCanto(area, tam);
        if (!recolhido && destino.IntersectsWith(livre))
        {
            // The card only narrows when at least 210 scaled pixels are free beside the occupied
            // area; it never grows past 290.
            if (folga >= P(210)) { larguraCartao = Math.Min(P(290), folga); tam = TamanhoCartao(d); destino = NoCanto(area, tam); }
            // semEspaco changes Compacto, so the size must be measured again as the one-line bar.
            if (destino.IntersectsWith(livre)) { semEspaco = true; tam = TamanhoCartao(d); destino = NoCanto(area, tam); }
        }

        if (Compacto && destino.IntersectsWith(livre))
        {
            // A barra compacta encurta até a folga antes de se esconder.
            if (folga >= P(120)) destino = NoCanto(area, new Size(Math.Min(tam.Width, folga), tam.Height));
            if (destino.IntersectsWith(livre)) { Visible = false; return; }
        }

        Bounds = destino;
        CalcularAreaRecolher();
        Visible = true;
        BringToFront();
        Invalidate();
    }

    /// <summary>Alvo do botão de expandir/recolher: a ponta direita da barra quando recolhido,
    /// nenhum na barra por falta de espaço, e o "–" no canto superior direito do cartão.</summary>
    private void CalcularAreaRecolher()
    {
        // A bar compacted only for lack of space has no toggle, since expanding could not fit.
        areaRecolher = Compacto && recolhido
            ? new Rectangle(Width - P(22), 0, P(22), Height)
            : Compacto ? Rectangle.Empty
            : new Rectangle(Width - P(28), P(6), P(24), P(24));
    }

    private Rectangle NoCanto(Rectangle livre, Size tam) =>
        new(livre.Right - tam.Width - P(14), livre.Bottom - tam.Height - P(14), tam.Width, tam.Height);

    private static string TextoCompacto(Dados d)
    {
        if (d.Linhas.Count == 0) return "CAIXAS: nenhuma perda";
        Linha l = d.Linhas[0];
        string pior = d.Frequencia
            ? $"{l.Nome} {l.Perc:0} {(l.Perc == 1 ? "dia" : "dias")}"
            : $"{l.Nome} {l.Perc:0.#}%";
        return $"CAIXAS: {d.QtdClientes} {(d.Clientes == 1 ? "cliente" : "clientes")} com perda  •  {pior}";
    }

    private Size TamanhoCartao(Dados d)
    {
        if (Compacto)
        {
            using Font fNota = new("Segoe UI", 9f, FontStyle.Bold);
            int larTexto = TextRenderer.MeasureText(TextoCompacto(d), fNota).Width;
            // The bar is capped at 420 scaled pixels; longer text is cut with an ellipsis when
            // drawn.
            return new Size(Math.Min(P(420), larTexto + P(48)), P(30));
        }
        // The "nenhum" notice still takes one row, so an empty list does not give a zero-height
        // card.
        int linhas = Math.Max(1, d.Linhas.Count); // o aviso de "nenhum" ocupa uma linha
        return new Size(larguraCartao > 0 ? larguraCartao : P(290), P(36) + linhas * AlturaLinha + P(24));
    }

    /// <summary>Cor pelo percentual de perda: amarelo abaixo de 10%, laranja a partir de 10%
    /// e vermelho a partir de 20%.</summary>
    private static Color CorPerc(double perc)
    {
        if (perc >= 20) return Color.FromArgb(220, 60, 60);
        if (perc >= 10) return Color.FromArgb(235, 130, 60);
        return Color.FromArgb(235, 190, 80);
    }

    /// <summary>Cor da mesma escala pelo valor da linha: o percentual no modo enviadas, ou os
    /// dias com perda em dobro no modo frequência.</summary>
    private static Color Cor(Dados d, double valor) => CorPerc(d.Frequencia ? valor * 2 : valor);


    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

        Dados d = dados;
        if (d is null) return;

        Rectangle cart = new(0, 0, Width - 1, Height - 1);
        using (Pen borda = new(Color.FromArgb(55, 55, 55))) g.DrawRectangle(borda, cart);

        Color corPior = d.Linhas.Count == 0 ? Color.FromArgb(70, 170, 100) : Cor(d, d.Linhas[0].Perc);

        if (Compacto)
        {
            // Uma gota de cor do pior e o texto em uma linha só;
            // no modo recolhido avisa que clicar expande.
            int diaDia = P(8); // lado da gota
            using (SolidBrush marca = new(corPior))
                g.FillEllipse(marca, P(10), (Height - diaDia) / 2, diaDia, diaDia);
            using Font fNota = new("Segoe UI", 9f, FontStyle.Bold);
            Rectangle alvo = new(P(24), 0, Width - P(24) - P(22), Height);
            TextRenderer.DrawText(g, TextoCompacto(d), fNota, alvo, Color.Gainsboro, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding | TextFormatFlags.EndEllipsis);
            if (recolhido) TextRenderer.DrawText(g, "▴", fNota, areaRecolher, Color.Gray, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            return;
        }

        using (SolidBrush marca = new(corPior)) g.FillRectangle(marca, 0, 0, P(3), Height);

        int pad = P(12);
        int larg = Width - pad - P(12);

        int y = P(8);

        using Font fTitulo = new("Segoe UI", 8.5f, FontStyle.Bold);
        using Font fNome = new("Segoe UI", 9.5f, FontStyle.Bold);
        using Font fCont = new("Segoe UI", 8f);
        // The client count only shows in the title when more clients exist than the five rows
        // shown.
        string cab = d.Clientes > MaxLinhas ? "PERDA DE CAIXAS  •  " + d.QtdClientes + " CLIENTES"
            : d.Frequencia ? "PERDA DE CAIXAS  •  4 SEMANAS" : "PERDA DE CAIXAS";
        TextRenderer.DrawText(g, cab, fTitulo,
            new Rectangle(pad, y, larg - P(20), P(20)), Color.Silver, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
        // Botão "–" no canto superior direito (recolhe para a barra compacta).
        TextRenderer.DrawText(g, "–", fNome, areaRecolher, Color.Gray, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
        y += P(28);

        if (d.Linhas.Count == 0)
        {
            TextRenderer.DrawText(g, "✓ Nenhum cliente com perda", fNome,
                new Rectangle(pad, y, larg, P(30)), Color.FromArgb(110, 200, 130), TextFormatFlags.VerticalCenter);
            y += AlturaLinha;
        }
        else foreach (Linha l in d.Linhas)
        {
            Color cor = Cor(d, l.Perc);
            // Percentual (modo enviadas) ou dias com perda (modo frequência), alinhados à direita.
            string percTxt = d.Frequencia ? $"{l.Perc:0} {(l.Perc == 1 ? "dia" : "dias")}" : $"{l.Perc:0.#}%";
            string detalhe = d.Frequencia ? $"{l.Perdidas} cx" : $"{l.Perdidas} de {l.Enviadas}";
            Size mp = TextRenderer.MeasureText(percTxt, fNome), md = TextRenderer.MeasureText(detalhe, fCont);
            TextRenderer.DrawText(g, percTxt, fNome, new Rectangle(pad + larg - mp.Width, y, mp.Width, P(20)), cor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
            TextRenderer.DrawText(g, detalhe, fCont,
                new Rectangle(pad + larg - mp.Width - md.Width - P(2), y, md.Width, P(20)), Color.Gray, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
            TextRenderer.DrawText(g, l.Nome, fNome,
                new Rectangle(pad, y, larg - mp.Width - md.Width - P(8), P(20)), Color.White, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding | TextFormatFlags.EndEllipsis);

            // Barra proporcional: cheia em 50% (ou em 14 dias no modo frequência).
            int barTop = y + P(21);
            // The bar is full at 50% or at 14 days; e.g. 25% on a 266-pixel row gives 133 pixels.
            // A minimum of 2 scaled pixels keeps a trace visible for tiny values.
            int barW = (int)(larg * Math.Min(1d, l.Perc / (d.Frequencia ? 14 : 50)));
            using (SolidBrush fundo = new(Color.FromArgb(45, 45, 45)))
                g.FillRectangle(fundo, pad, barTop, larg, P(4));
            using (SolidBrush laranja = new(cor))
                g.FillRectangle(laranja, pad, barTop, Math.Max(P(2), barW), P(4));

            y += AlturaLinha;
        }

        TextRenderer.DrawText(g, $"atualizado {d.Hora:HH:mm}  •  clique para ver o gráfico", fCont,
            new Rectangle(pad, Height - P(22), larg, P(18)), Color.FromArgb(120, 120, 120), TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
        base.OnMouseClick(e);
        if (e.Button != MouseButtons.Left) return;
        // Fora do botão de recolher/expandir, clicar abre o gráfico.
        if (!areaRecolher.IsEmpty && areaRecolher.Contains(e.Location))
        {
            // The collapsed state is static, so every instance reacts through RecolhidoMudou and
            // refreshes its reserve.
            recolhido = !recolhido;
            RecolhidoMudou?.Invoke();
            return;
        }
        AbrirGrafico?.Invoke();
    }
    #endregion
}
