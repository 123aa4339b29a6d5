using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WinFormsMessageBox = System.Windows.Forms.MessageBox;
using WinFormsMessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using WinFormsMessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace BrinoNor.WhatsApp
{
    public partial class ChatWhatsApp
    {
        #region Atualização
        /// <summary>Puxa de novo do WhatsApp as mensagens desde a data, troca as gravadas do intervalo por elas e devolve o resultado; se a busca falhar, nada é apagado.</summary>
        async Task<Reimportacao> IRodadaHost.ReimportarDesde(long desde)
        {
            // Without a connected API, or once the window is gone, nothing is fetched and nothing
            // is deleted; every failure result has zero counts, an empty id set and a zero
            // earliest timestamp.
            if (Api == null || IsDisposed) return new Reimportacao(false, "O WhatsApp não está conectado.", 0, 0, new HashSet<string>(), "", 0);
            // Waits up to 60 × 500 ms = 30 s for a running refresh to finish before giving up, so
            // two refreshes never touch the cache at once.
            for (int i = 0; i < 60 && Atualizando; i++) await Task.Delay(500);
            if (Atualizando) return new Reimportacao(false, "A tela do WhatsApp está atualizando agora; tente de novo em alguns segundos.", 0, 0, new HashSet<string>(), "", 0);
            // From here to the finally block, Atualizando is held by this method; the finally
            // always clears it, even on an early return or an exception.
            Atualizando = true;
            // The generation is captured before the fetch so a change of account during the await
            // can be detected and the old account's messages are not merged into the new cache.
            var geracao = Geracao;
            try
            {
                Dictionary<string, Mensagens> achadas; string total;
                (achadas, total) = await PuxarMensagens.Desde(desde, posicao => Api.ListarPaginaMensagens(desde, 100, posicao), () => geracao != Geracao || IsDisposed, 80);
                // This check runs before any removal, so switching accounts mid-fetch leaves the
                // stored messages untouched.
                if (geracao != Geracao || IsDisposed) return new Reimportacao(false, "A conta do WhatsApp mudou durante a busca; nada foi apagado.", 0, 0, new HashSet<string>(), "", 0);
                // The id set starts with every fetched id and then also gets every removed id, so
                // the caller sees both what came back and what was dropped.
                var ids = new HashSet<string>();
                foreach (var id in achadas.Keys) ids.Add(id);
                int removidas = 0;
                foreach (var c in Cache.Conversas.Values)
                {
                    // Only messages at or after the start date are replaced; ids starting with
                    // "local-", "fila-" or "agenda-" are kept because they were made in this
                    // program and would not come back from the fetch.
                    int r = c.Mensagens.RemoveAll(m => { if (m.Timestamp < desde || m.Id.StartsWith("local-") || m.Id.StartsWith("fila-") || m.Id.StartsWith("agenda-")) return false; ids.Add(m.Id); return true; });
                    if (r > 0)
                    {
                        removidas += r;
                        // a última mensagem da conversa pode ter saído do intervalo: o resumo e a data acompanham
                        c.NaoLidas = 0;
                        // An emptied conversation gets date 0 and an empty summary rather than
                        // keeping values from messages that no longer exist.
                        c.UltimaData = c.Mensagens.Count > 0 ? c.Mensagens.Max(x => x.Timestamp) : 0;
                        c.UltimaMsg = c.Mensagens.Count > 0 ? Resumo(c.Mensagens[c.Mensagens.Count - 1]) : "";
                    }
                }
                // Merging in timestamp order keeps each conversation's last message, and the
                // summary taken from it, the newest one.
                foreach (var m in achadas.Values.OrderBy(x => x.Timestamp)) Juntar(m, true);
                // Math.Max keeps the newest timestamp from ever moving backwards when the fetched
                // range ends earlier than what was already seen.
                if (achadas.Count > 0) Cache.UltimoTs = Math.Max(Cache.UltimoTs, achadas.Values.Max(x => x.Timestamp));
                Cache.Alterado = true; Cache.Salvar();
                ListaSuja = true; AtualizarLista();
                if (Atual != null) Painel.Definir(Atual.Mensagens, Atual.EhGrupo);
                // The last field is the earliest fetched timestamp, or 0 when the fetch returned
                // nothing.
                return new Reimportacao(true, "", removidas, achadas.Count, ids, total, achadas.Count > 0 ? achadas.Values.Min(x => x.Timestamp) : 0);
            }
            catch (WhapiException ex) { return new Reimportacao(false, "Não consegui puxar as mensagens do WhatsApp (nada foi apagado): " + ex.Message, 0, 0, new HashSet<string>(), "", 0); }
            finally { Atualizando = false; }
        }

        #endregion

        /// <summary>A conta aberta é a de Vendas.</summary>
        private bool ContaDeVendas => Cache.Conta == "Vendas";

        /// <summary>O robô está de pé: há uma janela aberta, conectada e com o ciclo ligado.</summary>
        internal static bool RoboAtivo => Aberta != null && !Aberta.IsDisposed && Aberta.Api != null && Aberta.TimerRodada != null;

        /// <summary>O robô desta conta, criado na primeira vez que é pedido.</summary>
        private RodadaGestor ObterRodada() => Rodada ??= new RodadaGestor(this, Cache.Conta);

        private void IniciarRodada(Button btUso)
        {
            BtRodada = new Button { Text = "Pedidos", Font = new Font("Segoe UI", 9F, FontStyle.Bold), Size = new Size(76, 25) };
            Tela.EstilizarBotao(BtRodada, Tela.BotaoNeutro);
            new ToolTip().SetToolTip(BtRodada, "Rodada de pedidos: pede o pedido aos clientes, vê quem respondeu, cobra quem não enviou e agradece.");
            PnlTopoEsq.Controls.Add(BtRodada);
            BtRodada.BringToFront();
            BtRodada.Click += (_, _) =>
            {
                if (JanelaRod == null || JanelaRod.IsDisposed) JanelaRod = new JanelaRodada(ObterRodada());
                if (!JanelaRod.Visible) JanelaRod.Show(Dono);
                JanelaRod.Activate();
            };

            // O agente liga e desliga pelo clique esquerdo no botão; o direito abre o menu da IA
            BtAuto = new Button { Font = new Font("Segoe UI", 9F, FontStyle.Bold), Size = new Size(118, 25), AutoEllipsis = true };
            PnlTopoEsq.Controls.Add(BtAuto);
            BtAuto.BringToFront();
            BtAuto.MouseUp += (_, e) =>
            {
                // SuprimirClique blocks the click so a toggle does not also fire in that case; a
                // release outside the button is no click, as for Click.
                if (SuprimirClique || !BtAuto.ClientRectangle.Contains(e.Location)) return;
                // MouseUp carries the released button, so the same event separates a left click,
                // which toggles the agent, from a right click, which opens the menu.
                if (e.Button == MouseButtons.Left)
                    ObterRodada().DefinirAgente(!ObterRodada().Config.AgenteAuto);
                else if (e.Button == MouseButtons.Right)
                    MostrarMenuIaAuto();
            };

            BtConfig = new Button { Text = "⚙ Config.", Font = new Font("Segoe UI", 9F, FontStyle.Bold), Size = new Size(84, 25) };
            Tela.EstilizarBotao(BtConfig, Tela.BotaoNeutro);
            new ToolTip().SetToolTip(BtConfig, "Configurações da IA: horários de pedir e cobrar (cada dia da semana pode ter o seu), IA, responsáveis, segurança e mensagens.");
            PnlTopoEsq.Controls.Add(BtConfig);
            BtConfig.BringToFront();
            BtConfig.Click += (_, _) => ObterRodada().MostrarAjustes();

            // Cotação de fornecedores: quando ligada, a IA lê as tabelas que os fornecedores mandam (texto, foto, PDF ou
            // planilha) e junta tudo numa planilha do dia no sistema (o mais barato de cada produto fica destacado).
            // O clique esquerdo liga/desliga; o direito abre o menu.
            BtCotacao = new Button { Font = new Font("Segoe UI", 9F, FontStyle.Bold), Size = new Size(110, 25), AutoEllipsis = true, TabStop = false };
            PnlTopoEsq.Controls.Add(BtCotacao);
            BtCotacao.BringToFront();
            BtCotacao.MouseUp += (_, e) =>
            {
                if (SuprimirClique || !BtCotacao.ClientRectangle.Contains(e.Location)) return;
                // The config flag is read inside the handler, so each click flips whatever state
                // is current at that moment.
                if (e.Button == MouseButtons.Left) { var r = ObterRodada(); r.DefinirCotacao(!r.Config.CotacaoLigada); }
                else if (e.Button == MouseButtons.Right) MostrarMenuCotacao();
            };

            PnlTopoEsq.Resize += (_, _) => ReposicionarTopo();
            PnlTopoEsq.HandleCreated += (_, _) => ReposicionarTopo();
            PnlTopoEsq.VisibleChanged += (_, _) => ReposicionarTopo();
            CmbConta.SelectedIndexChanged += (_, _) => ReposicionarTopo();
            ReposicionarTopo();

            void ReposicionarTopo()
            {
                // When the account combo is visible, the buttons start after it plus an 8 px gap.
                int ofs = CmbConta.Visible ? CmbConta.Width + 8 : 0;
                // The usable width never drops below 24 px. Example: panel 300, combo 120 gives
                // ofs 128, larg 172, metade 86, so Pedidos is 76 wide at x 128 and the
                // agent/quotation button is 86 wide at x 214.
                int larg = Math.Max(24, PnlTopoEsq.ClientSize.Width - ofs);
                int metade = larg / 2;
                BtRodada.SetBounds(ofs, 4, Math.Min(76, metade), 25);
                // BtAuto and BtCotacao share the same spot; only one of them is shown at a time.
                BtAuto.SetBounds(ofs + metade, 4, metade, 25);
                BtCotacao.SetBounds(ofs + metade, 4, metade, 25);
                // The config button goes on a second row at y 33, at least 40 px wide or one third
                // of the available width.
                BtConfig.SetBounds(ofs, 33, Math.Max(40, larg / 3), 25);
            }

            PnlTopoEsq.Resize += (_, _) => MostrarBotoesDaConta();
            PnlTopoEsq.HandleCreated += (_, _) => MostrarBotoesDaConta();
            PnlTopoEsq.VisibleChanged += (_, _) => MostrarBotoesDaConta();
            // The Tag keeps the visibility refresh so that RodadaTrocouConta can run it after the
            // account changes.
            BtRodada.Tag = new Action(MostrarBotoesDaConta);
            MostrarBotoesDaConta();

            void MostrarBotoesDaConta()
            {
                // Only the Sales account sees the quotation button; every other account sees the
                // agent button in the same place.
                bool mostrarCota = ContaDeVendas && !IsDisposed && !Dono.IsDisposed;
                BtCotacao.Visible = mostrarCota;
                BtAuto.Visible = !mostrarCota;
            }

            if (ContaDeVendas) LigarBotaoAuto();

            AplicarWebhook();
            // The webhook receiver is disposed together with the window, so its listening port is
            // released.
            Disposed += (_, _) => { Webhook?.Dispose(); Webhook = null; };

            // O ciclo da Rodada de Pedidos roda sozinho a cada 20 segundos
            TimerRodada = new System.Windows.Forms.Timer { Interval = 20000 };
            // ObterRodada is called on every tick, so after RodadaTrocouConta sets Rodada to null,
            // the next tick creates the robot for the new account.
            TimerRodada.Tick += (_, _) => ObterRodada().TickRodada();
            TimerRodada.Start();
            // On dispose, everything the cycle launched is removed from ExecucaoIA so no running
            // entry is left behind for a window that no longer exists.
            Disposed += (_, _) => { if (Rodada != null) foreach (var lan in Rodada.LancadosNoCiclo) ExecucaoIA.Remover(lan); };

            TimerPlanilha = new System.Windows.Forms.Timer { Interval = ConsultaComWebhookMs };
            // Async ticks can overlap when one takes longer than the interval; this flag makes a
            // new tick return while the previous one is still awaiting.
            bool processando = false;
            TimerPlanilha.Tick += async (_, _) =>
            {
                if (processando || IsDisposed || Api == null || !ObterRodada().Config.WhatsLigado) return;
                processando = true;
                try
                {
                    var statusSheets = await ObterRodada().TickSheets();
                    var rodada = ObterRodada();
                    bool atualizouChat = false;
                    foreach (var c in Cache.Conversas.Values)
                    {
                        // A conversation is handled only when its last date moved past the mark
                        // saved for it; the first time it is seen, it is always handled.
                        if (MarcaAntes.TryGetValue(c.Id, out var antes) && c.UltimaData <= antes) continue;
                        MarcaAntes[c.Id] = c.UltimaData;
                        var ult = c.Mensagens.Count > 0 ? c.Mensagens[c.Mensagens.Count - 1] : null;
                        // The conversation counts as already read only when it is open on screen,
                        // its last message is the last one painted and it has no unread messages.
                        bool lida = c == Atual && ult != null && ult.Timestamp == UltimoPintado && c.NaoLidas == 0;
                        // When the centre is reliable and the last message was already picked up
                        // by the immediate-action path, the queued work below returns without
                        // doing anything, to avoid answering twice.
                        bool ouvida = rodada.CentroConfiavel && RodadaGestor.UltimaApareceuParaAgirAgora(c);
                        atualizouChat = true;
                        // Even when the work is skipped inside, atualizouChat was already set, so
                        // this tick does not release the accumulator.
                        if (!lida)
                            await ObterRodada().IniciarTick(async () =>
                            {
                                if (ouvida) return;
                                var info = new ContatoInfo
                                {
                                    IdInterno = c.Id, Nome = c.Nome, QueSouEu = rodada.ProximoQueSouEu(),
                                    AhPoucoTempo = rodada.PouquissimoTempo(c), ComecaHoje = rodada.DataDeHojeParaNome(c),
                                    UltimaLida = c.Mensagens.Count > 0 ? c.Mensagens[c.Mensagens.Count - 1] : null,
                                };
                                history_chat(c.Id, info);
                            });
                    }
                    // The sheets-locked accumulator is released only on a tick with no
                    // conversation changes and with the sheets not up to date.
                    if (!atualizouChat && statusSheets != "Em dia")
                        ObterRodada().LiberarAcumuladorTravadoPorSheets();
                }
                finally { processando = false; }
            };
            TimerPlanilha.Start();
            Disposed += (_, _) => TimerPlanilha.Stop();
        }

        /// <summary>Os produtos do cadastro que a IA usa para entender os textos; guardados por 30 minutos</summary>
        private async Task<string> CadastroParaIa()
        {
            // The cache is reused for 30 minutes; after a failure it holds an empty string, which
            // also counts as a valid cache until it expires.
            if (CadastroIa != null && DateTime.Now - CadastroIaEm < TimeSpan.FromMinutes(30)) return CadastroIa;
            try
            {
                // Só o que MOVIMENTOU a casa em 90 dias: o cadastro inteiro (milhares de produtos) inundava o
                // que a IA re-lê a cada mensagem, queimando tokens sem ganho nenhum. Se o período der pouco
                // resultado (cidade pequena, movimento fraco), usa o cadastro inteiro como antes
                string consulta = await Task.Run(() =>
                {
                    var tb = MySql.ReadMySql("SELECT DISTINCT p.descricao FROM produtos p JOIN vendasItens vi ON vi.IdProd = p.codigo JOIN vendasPed vp ON vp.Codigo = vi.Codigo WHERE vp.Cancelado = 0 AND vp.DataVenda >= DATE_SUB(CURDATE(), INTERVAL 90 DAY)");
                    // Fewer than 15 products sold in the period means too little context, so the
                    // whole product register is used instead.
                    if (tb.Rows.Count < 15)
                        tb = MySql.ReadMySql("select descricao from produtos");
                    // Blank names are dropped, duplicates removed and the list capped at 600
                    // names, which limits what goes into every request.
                    return string.Join("; ", tb.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["descricao"])?.Trim() ?? "").Where(n => n.Length > 0).Distinct().Take(600));
                });
                CadastroIa = consulta;
                CadastroIaEm = DateTime.Now;
            }
            catch { CadastroIa ??= ""; }
            return CadastroIa ?? "";
        }

        /// <summary>Devolve o texto com a leitura da IA quando ele não bate no cadastro ("PERLE" → "pérola"); desligado ou sem internet, o próprio texto</summary>
        private async Task<string> IaNoTexto(List<Mensagens> origem, string texto)
        {
            try
            {
                // Without the Sales account, with the option off or with no key, the text is
                // returned unchanged.
                if (!ContaDeVendas || !ObterRodada().Config.IaTexto || !Transcricao.TemChave) return texto;
                // Texts under 3 characters, or with any source message that is not plain text or
                // was already transcribed, are not sent to the AI.
                if (texto.Trim().Length < 3 || origem.Any(x => x.Tipo != TipoMensagem.Texto || x.Transcrita)) return texto;
                string cad = await CadastroParaIa();
                // The AI call is cancelled after 25 s; the cancellation exception is caught below
                // and the original text is returned.
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(25));
                return await Transcricao.EntenderTexto(texto, cad, cts.Token);
            }
            catch { return texto; }
        }

        private void LigarBotaoAuto()
        {
            var rodada = ObterRodada();
            // Unsubscribing before subscribing keeps one handler per event, even when this is
            // called again after an account change.
            rodada.AgenteMudou -= AtualizarBotaoAuto;
            rodada.IaMudou -= AtualizarBotaoAuto;
            rodada.AgenteMudou += AtualizarBotaoAuto;
            rodada.IaMudou += AtualizarBotaoAuto;
            rodada.CotacaoMudou -= AtualizarBotaoCotacao;
            rodada.CotacaoMudou += AtualizarBotaoCotacao;
        }

        /// <summary>Bolinha da cotação de fornecedores: verde ligada, cinza desligada; a dica conta o que ela faz e o estado</summary>
        private void AtualizarBotaoCotacao()
        {
            if (BtCotacao == null || IsDisposed) return;
            // The change events can come from other threads, so the redraw is posted to the
            // button's UI thread.
            if (BtCotacao.InvokeRequired) { BtCotacao.BeginInvoke(new Action(AtualizarBotaoCotacao)); return; }
            if (!ContaDeVendas) return;
            var r = ObterRodada();
            bool ligada = r.Config.CotacaoLigada;
            int n = r.Config.CotacaoFornecedores.Count;
            BtCotacao.Text = ligada ? "●  Cotação ON" : "●  Cotação OFF";
            Tela.EstilizarBotao(BtCotacao, ligada ? Tela.Verde : Tela.BotaoNeutro);
            DicaCotacao.SetToolTip(BtCotacao,
                "Cotação de fornecedores: " + (ligada ? "LIGADA" : "desligada") + ".\n\n" +
                "Ligada, as tabelas de preços que os fornecedores mandam (texto, foto, PDF ou planilha) vão para a planilha do sistema \"" +
                PlanilhaOnline.CotacaoPlanilha.NomeDaPlanilha(DateTime.Today) +
                "\" (uma aba por dia), já com o mais barato de cada produto destacado.\n" +
                (n > 0 ? $"Fornecedores escolhidos: {n} (só eles são lidos e recebem o pedido da tabela)." : "Nenhum fornecedor escolhido: lê qualquer fornecedor do cadastro.") +
                "\n\nClique para ligar/desligar, pedir a tabela agora, escolher os fornecedores ou abrir a planilha.");
        }

        private void MostrarMenuCotacao()
        {
            if (BtCotacao == null) return;
            var r = ObterRodada();
            var menu = new ContextMenuStrip();
            var itLigada = new ToolStripMenuItem("Ligada: ler as tabelas de preços dos fornecedores") { Checked = r.Config.CotacaoLigada };
            itLigada.Click += (_, _) => r.DefinirCotacao(!r.Config.CotacaoLigada);
            menu.Items.Add(itLigada);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("Pedir a tabela aos fornecedores agora…", null, (_, _) => PedirTabelaCotacao(r));
            menu.Items.Add($"Escolher os fornecedores… ({r.Config.CotacaoFornecedores.Count} escolhido(s))", null, (_, _) =>
            {
                using var tela = new TelaFornecedoresCotacao(r.Config.CotacaoFornecedores);
                if (Sombra.ShowDialogComSombra(tela, this) == DialogResult.OK) r.DefinirFornecedoresDaCotacao(tela.Escolhidos);
            });
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("Abrir a planilha de hoje", null, async (_, _) => await AbrirPlanilhaCotacao());
            menu.Items.Add("Montar a planilha de hoje de novo", null, async (_, _) =>
            {
                try
                {
                    int mont = (await Task.Run(() => PlanilhaOnline.CotacaoPlanilha.Atualizar(DateTime.Today))).Item3;
                    LbStatus.ForeColor = Tela.ValorVerde;
                    LbStatus.Text = $"Planilha da cotação de hoje montada de novo ({mont} preço(s)).";
                }
                catch (Exception ex) { WinFormsMessageBox.Show("Não consegui montar a planilha da cotação: " + ex.Message, "Cotação", WinFormsMessageBoxButtons.OK, WinFormsMessageBoxIcon.Warning); }
            });
            // Disposal is deferred with BeginInvoke so the menu is not destroyed while its own
            // Closed event is still running.
            menu.Closed += (_, _) => BeginInvoke(new Action(menu.Dispose));
            menu.Show(BtCotacao, new Point(0, BtCotacao.Height));
        }

        /// <summary>Menu do botão da IA automática: liga/desliga e abre as configurações</summary>
        private void MostrarMenuIaAuto()
        {
            if (BtAuto == null) return;
            var r = ObterRodada();
            var menu = new ContextMenuStrip();
            var itLigada = new ToolStripMenuItem("Ligada: a IA responde e lança os pedidos sozinha") { Checked = r.Config.AgenteAuto };
            itLigada.Click += (_, _) => r.DefinirAgente(!r.Config.AgenteAuto);
            menu.Items.Add(itLigada);
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("Configurações da IA…", null, (_, _) => r.MostrarAjustes());
            menu.Closed += (_, _) => BeginInvoke(new Action(menu.Dispose));
            menu.Show(BtAuto, new Point(0, BtAuto.Height));
        }

        /// <summary>Coloca na fila o pedido da tabela de preços a cada fornecedor escolhido (pela conversa dele)</summary>
        private void PedirTabelaCotacao(RodadaGestor r)
        {
            // With no suppliers chosen, the user picks them first; cancelling, or confirming an
            // empty choice, stops without queuing anything.
            if (r.Config.CotacaoFornecedores.Count == 0)
            {
                using var tela0 = new TelaFornecedoresCotacao(Array.Empty<int>());
                if (Sombra.ShowDialogComSombra(tela0, this) != DialogResult.OK) return;
                r.DefinirFornecedoresDaCotacao(tela0.Escolhidos);
                if (r.Config.CotacaoFornecedores.Count == 0) return;
            }
            using var tela = new TelaPedirTabela(r);
            if (Sombra.ShowDialogComSombra(tela, this) != DialogResult.OK) return;
            var (fila, total) = r.PedirTabelas(tela.Mensagem);
            // Green only when every chosen supplier got a queued request; yellow when some could
            // not be queued.
            LbStatus.ForeColor = fila == total ? Tela.ValorVerde : Tela.ValorAmarelo;
            LbStatus.Text = $"Cotação: pedi a tabela a {fila} de {total} fornecedor(es). As respostas vão para a planilha da cotação.";
        }

        /// <summary>Atualiza a planilha de hoje da cotação e abre para a conta ver as tabelas dos fornecedores</summary>
        private async Task AbrirPlanilhaCotacao()
        {
            try
            {
                var (id, sheet) = await Task.Run(() => RodadaGestor.PlanilhaDaCotacao(DateTime.Today));
                PlanilhaOnline.TelaFolha.AbrirEmJanela(Dono, id, sheet);
            }
            catch (Exception ex) { WinFormsMessageBox.Show("Não consegui abrir a planilha da cotação: " + ex.Message, "Cotação", WinFormsMessageBoxButtons.OK, WinFormsMessageBoxIcon.Warning); }
        }

        /// <summary>Desenha o botão do agente: verde ligado, laranja com a IA parada, vermelho com erro, azul em teste ou só com os responsáveis</summary>
        private void AtualizarBotaoAuto()
        {
            if (BtAuto == null || IsDisposed) return;
            if (BtAuto.InvokeRequired) { BtAuto.BeginInvoke(new Action(AtualizarBotaoAuto)); return; }
            if (!ContaDeVendas) return;
            var r = ObterRodada();
            bool ligado = r.Config.AgenteAuto;
            bool responsaveis = r.Config.SoResponsaveis;
            // IaTexto off counts as the AI being stopped entirely, which overrides the error and
            // test states.
            bool faltaChave = !r.Config.IaTexto; // a IA está completamente desligada
            bool erro = r.IaCor == 3 && !faltaChave;
            bool teste = r.Config.SoObservar;
            // The "only managers" mode is checked before the on/off state, so it shows even when
            // the agent is off.
            BtAuto.Text = responsaveis ? (faltaChave ? "▲  IA parada" : "●  Só responsáveis")
                : !ligado ? "●  IA auto OFF"
                : faltaChave ? "▲  IA parada"
                : erro ? "▲  IA com erro"
                : teste ? "●  IA em teste"
                : "●  IA auto ON";
            Tela.EstilizarBotao(BtAuto, responsaveis ? (faltaChave ? Tela.Laranja : Tela.Azul) : !ligado ? Tela.BotaoNeutro : faltaChave ? Tela.Laranja : erro ? Tela.Vermelho : teste ? Tela.Azul : Tela.Verde);
            DicaAuto.SetToolTip(BtAuto, r.IaEstado
                + (teste ? "\n\nMODO SÓ OBSERVAR (teste): a IA lê as mensagens e lança os pedidos, mas não escreve nada aos clientes. Dúvidas vão ao responsável. Para desligar: Pedidos → Ajustes → \"Só observar\"." : "")
                + "\n\nLiga/desliga o que a IA faz sozinha: responder, lançar o pedido na planilha (também de foto, PDF e áudio, com a data de entrega), acrescentar/cancelar itens ou o pedido inteiro e limpar a linha de quem não vai pedir.\nDesligada, ela só lê; não manda mensagem nem mexe na planilha.\nClique em \"Pedidos\" → \"Testar IA\" para ver o que está faltando.");
        }


        /// <summary>Desfaz o robô e a janela da Rodada: a conta foi trocada e o próximo ciclo usa outro robô</summary>
        private void RodadaTrocouConta()
        {
            // Dropping the robot makes the next ObterRodada build one for the new account.
            Rodada = null;
            if (ContaDeVendas) LigarBotaoAuto();
            if (JanelaRod != null && !JanelaRod.IsDisposed) JanelaRod.Close();
            JanelaRod = null;
            (BtRodada?.Tag as Action)?.Invoke();
            // The webhook depends on the account, so it is closed or reopened for the new one.
            AplicarWebhook();
        }

        /// <summary>Um pedido foi lançado: avisa o robô da conta de Vendas</summary>
        private void AoLancarPedido(LancamentoInfo info)
        {
            if (!ContaDeVendas) return;
            try
            {
                ObterRodada().AoLancar(info);
            }
            catch { }
        }

        /// <summary>Avisa uma falha de leitura no diagnóstico, sem repetir o mesmo aviso em menos de 10 minutos</summary>
        private void AvisarLeituraUmaVez(string texto)
        {
            // Only the same text within 10 minutes is suppressed; a different text is always
            // written and resets the timer.
            if (texto == UltimoAvisoLeitura && DateTime.Now - UltimoAvisoLeituraEm < TimeSpan.FromMinutes(10)) return;
            UltimoAvisoLeitura = texto; UltimoAvisoLeituraEm = DateTime.Now;
            string linha = "⚠ " + texto;
            if (Rodada != null) Rodada.Diagnostico(linha); else Global.Log(linha, "WhatsApp");
        }

        #region Vigia do ciclo

        /// <summary>Liga o vigia do ciclo: um pulso de 1 s na thread da tela e uma thread de fundo que observa o ciclo.</summary>
        private void IniciarVigia()
        {
            // A second call does nothing, so only one watchdog thread exists per window.
            if (ThreadVigia != null) return;
            // O pulso marca a última vez que a thread da tela girou; o vigia compara com o relógio para saber se ela está congestionada
            TimerPulso = new System.Windows.Forms.Timer { Interval = 1000 };
            // Interlocked, because the watchdog reads this value from another thread.
            TimerPulso.Tick += (_, _) => Interlocked.Exchange(ref PulsoTelaMs, Environment.TickCount64);
            TimerPulso.Start();
            PararVigia = new ManualResetEventSlim();
            // A background thread does not keep the process alive, and the higher priority lets it
            // still run when the pool is busy.
            ThreadVigia = new Thread(LacoDoVigia) { IsBackground = true, Name = "BrinoNor.VigiaWhatsApp", Priority = ThreadPriority.AboveNormal };
            ThreadVigia.Start();
            Disposed += (_, _) => { try { PararVigia?.Set(); } catch { } try { TimerPulso?.Dispose(); } catch { } };
        }

        /// <summary>Laço do vigia: a cada 2 s monta a leitura do estado do ciclo e entrega ao <see cref="VigiaDecisor" />.</summary>
        /// <remarks>Cada decisão vira uma linha no diagnóstico e, quando traz ação, ela é executada na thread da tela.</remarks>
        private void LacoDoVigia()
        {
            var decisor = new VigiaDecisor();
            var ultimaVolta = DateTime.UtcNow;
            // Wait returns true once PararVigia is set on dispose, which ends the loop; otherwise
            // it wakes every 2 s.
            while (PararVigia != null && !PararVigia.Wait(2000))
            {
                try
                {
                    var agora = DateTime.UtcNow;
                    // This holds milliseconds despite its name; a value well above 2000 means this
                    // thread itself was held up.
                    long segundos = (long)(agora - ultimaVolta).TotalMilliseconds;
                    ultimaVolta = agora;
                    // Once the window is destroyed, BeginInvoke would throw, so the loop stops
                    // here.
                    if (IsDisposed) break; // a janela foi destruída: a thread da tela não executa mais Invokes
                    if (Api == null) continue;
                    long t = Environment.TickCount64;

                    // Mede quanto o pool de threads demorou para atender o pedido anterior e manda o próximo
                    long creditado;
                    long emAtraso = Interlocked.Read(ref poolRodou);
                    // The previous probe has run, so its delay is credited and a new probe is
                    // sent; on the first pass poolPediu is 0 and the credit is 0.
                    if (emAtraso >= poolPediu)
                    {
                        creditado = poolPediu == 0 ? 0 : emAtraso - poolPediu;
                        poolPediu = t;
                        ThreadPool.UnsafeQueueUserWorkItem(_ => Interlocked.Exchange(ref poolRodou, Environment.TickCount64), null);
                    }
                    else creditado = t - poolPediu;

                    // Fields are copied to locals once so that the whole reading describes one
                    // consistent moment.
                    var ciclo = Rodada;
                    var hook = Webhook;
                    var estadoWebhook = hook?.Estado();
                    bool emRede = Atualizando;
                    long iniciou = Interlocked.Read(ref CicloIniciouMs);
                    long ok = Interlocked.Read(ref CicloOkMs);
                    var leitura = new LeituraDoVigia(
                        agora,
                        segundos,
                        t - Interlocked.Read(ref PulsoTelaMs),
                        Math.Max(0, creditado),
                        ThreadPool.PendingWorkItemCount,
                        emRede,
                        emRede ? t - iniciou : 0,
                        CicloEtapa,
                        t - ok,
                        CicloUltimoErro,
                        TimerPoll.Enabled,
                        ciclo?.IaAgindo ?? false,
                        ciclo?.MsIaAgindo ?? 0,
                        ciclo?.EtapaIa ?? "",
                        ContaDeVendas && ciclo?.Config.WebhookLigado == true && hook != null,
                        estadoWebhook?.Ouvindo ?? false,
                        estadoWebhook?.Erro ?? "",
                        estadoWebhook?.UltimoAviso ?? default(DateTime));

                    foreach (var dec in decisor.Avaliar(leitura))
                    {
                        if (ciclo != null) ciclo.Diagnostico(dec.Linha); else Global.Log(dec.Linha, "WhatsApp");
                        // Actions touch controls, so they are posted to the UI thread; the log
                        // line is always written, even when there is no action.
                        if (dec.Acao is { } acao && !IsDisposed) BeginInvoke(new Action(() => ExecutarAcaoDoVigia(acao)));
                    }
                }
                catch { }
            }
        }

        /// <summary>Executa a ordem do vigia na thread da tela: libera a leitura presa, religa a consulta ou reabre o webhook.</summary>
        private void ExecutarAcaoDoVigia(AcaoDoVigia acao)
        {
            if (IsDisposed) return;
            try
            {
                switch (acao)
                {
                    case AcaoDoVigia.LiberarLeitura:
                        // Raising CicloSeq lets the running cycle notice it was superseded, while
                        // Atualizando is cleared so the next cycle can start.
                        Interlocked.Increment(ref CicloSeq); Atualizando = false; CicloEtapa = "";
                        break;
                    case AcaoDoVigia.ReligarConsulta:
                        // Stop then Start restarts the interval count of the polling timer.
                        TimerPoll.Stop(); TimerPoll.Start();
                        break;
                    case AcaoDoVigia.ReabrirWebhook:
                        AplicarWebhook();
                        break;
                }
            }
            catch (Exception ex) { Global.Log("WhatsApp: o vigia não conseguiu " + acao + ": " + ex.Message, "WhatsApp"); }
        }

        #endregion

        #region Gatilho instantâneo: webhook do Whapi ligado à Vendas (a consulta vira rede de segurança)

        /// <summary>
        /// With no receiver, a not-listening state is reported on the configured port, or 8787.
        /// </summary>
        WebhookEstado IRodadaHost.EstadoWebhook => Webhook?.Estado() ?? new WebhookEstado(false, Rodada?.Config.WebhookPorta ?? 8787, "", default, 0, 0, 0);
        void IRodadaHost.AplicarWebhook() => AplicarWebhook();
        Task IRodadaHost.CarregarChatsAsync() => CarregarChats(Geracao);

        /// <summary>Sobe (ou desliga) o receptor do webhook conforme a conta e o ajuste; toda mudança de configuração passa por aqui.</summary>
        private void AplicarWebhook()
        {
            if (IsDisposed) return;
            // The old receiver is always disposed first, so a change of port or secret opens a
            // fresh listener.
            Webhook?.Dispose();
            Webhook = null;
            if (!ContaDeVendas) { AjustarConsulta(); return; }
            var r = ObterRodada();
            var cfgW = r.Config;
            if (!cfgW.WebhookLigado) { AjustarConsulta(); return; }
            // A secret shorter than 16 characters is replaced with a new one and saved right away,
            // before the receiver starts.
            if (cfgW.WebhookSegredo.Length < 16)
            {
                cfgW.WebhookSegredo = WebhookWhapi.NovoSegredo();
                r.SalvarConfig();
            }
            // An invalid port falls back to 8787.
            var receptor = new WebhookWhapi(WebhookWhapi.PortaValida(cfgW.WebhookPorta) ? cfgW.WebhookPorta : 8787, cfgW.WebhookSegredo);
            // Receiver events arrive off the UI thread and are posted to it; after dispose they
            // are dropped.
            receptor.Registro += linha => { if (!IsDisposed) BeginInvoke(new Action(() => Rodada?.RegistrarExterno(linha))); };
            receptor.ChegouMensagem += () => { if (!IsDisposed) BeginInvoke(new Action(AoChegarAviso)); };
            Webhook = receptor;
            if (receptor.Iniciar())
                r.RegistrarExterno($"Webhook do Whapi ligado (porta {receptor.Porta}). Quando o Funnel e o Whapi estiverem configurados, as mensagens são lidas na hora.");
            else
                r.RegistrarExterno("Webhook do Whapi NÃO ligou: " + receptor.Erro);
            // Polling is readjusted on every path, including when the receiver failed to start.
            AjustarConsulta();
        }

        /// <summary>Aviso de mensagem nova do Whapi: ajusta a consulta, roda o ciclo na hora (ou pede nova busca se ele já está rodando) e deixa o agente agir.</summary>
        private async void AoChegarAviso()
        {
            try
            {
                if (IsDisposed || Api == null || !ContaDeVendas) return;
                AjustarConsulta();
                // If a refresh is already running, a new fetch is only flagged, so two cycles
                // never run in parallel.
                if (Atualizando) { RePuxar = true; return; }
                await Ciclo();
                await AgirAgora();
            }
            catch { }
        }

        /// <summary>Roda o agente da conta de Vendas agora; uma falha vai para o diagnóstico.</summary>
        private async Task AgirAgora()
        {
            if (IsDisposed || !ContaDeVendas || Api == null) return;
            var rodada = ObterRodada();
            foreach (var c in Cache.Conversas.Values) { ExecucaoIA.Adicionar(c.Id, c.UltimaData); rodada.LancadosNoCiclo.Add(c.Id); }
            try
            {
                await rodada.TickAgente();
            }
            catch (Exception ex) { rodada.Diagnostico("ERRO na leitura das mensagens: " + ex.Message); }
        }

        /// <summary>O ciclo das planilhas entrega à IA uma conversa que mudou sem o aviso do webhook; o agente age agora, se o cliente já parou de escrever.</summary>
        private void history_chat(string id, ContatoInfo info)
        {
            ExecucaoIA.Adicionar(id, Cache.Conversas.TryGetValue(id, out var c) ? c.UltimaData : 0);
            ObterRodada().LancadosNoCiclo.Add(id);
            if (!info.AhPoucoTempo) _ = AgirAgora();
        }

        /// <summary>Com o webhook ouvindo e avisando há pouco tempo, a consulta fica espaçada; senão volta ao intervalo normal.</summary>
        private void AjustarConsulta()
        {
            if (IsDisposed) return;
            var w = Webhook;
            // Polling is spaced out only while the webhook is listening and has sent a notice
            // within WebhookSemAviso; a silent webhook brings the normal interval back.
            int ms = w != null && w.Ouvindo && w.UltimoAviso != default && DateTime.Now - w.UltimoAviso < WebhookSemAviso
                ? ConsultaComWebhookMs : ConsultaNormalMs;
            // The interval is set only when it changes, because assigning it restarts the timer's
            // count.
            if (TimerPoll.Interval != ms) TimerPoll.Interval = ms;
        }

        #endregion
    }
}
