using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace BrinoNor.WhatsApp
{
    /// <summary>Rodadas do WhatsApp: busca as mensagens novas, lança os pedidos e responde.
    /// Guarda o que já foi visto para não repetir.</summary>
    internal sealed partial class RodadaGestor
    {
        /// <summary>Valores numéricos escritos no texto, na ordem em que aparecem (1.000,50 → 1000.5).</summary>
        private static List<decimal> Valores(string texto)
        {
            var lista = new List<decimal>();
            // The first alternative takes thousands-grouped numbers whole, so "1.000,50" is one
            // match rather than "1.000" and "50".
            foreach (Match m in Regex.Matches(texto ?? "", @"\d{1,3}(?:\.\d{3})+(?:,\d+)?|\d+(?:[.,]\d+)?"))
            {
                var crú = m.Value;
                // With a comma, dots are thousand separators and the comma is the decimal point:
                // "1.000,50" → "1000.50". Without a comma, "1.000" or "12.345.678" (groups of
                // exactly three) lose their dots, while "2.5" keeps its dot as a decimal point.
                crú = crú.Contains(',') ? crú.Replace(".", "").Replace(',', '.')
                    : Regex.IsMatch(crú, @"^\d{1,3}(\.\d{3})+$") ? crú.Replace(".", "") : crú;
                // Invariant culture is required because the string now always uses '.' as the
                // decimal point; a match that still fails to parse is dropped silently.
                if (decimal.TryParse(crú, NumberStyles.Float, CultureInfo.InvariantCulture, out var n)) lista.Add(n);
            }
            return lista;
        }

        /// <summary>O preço escrito no texto (r$ 15,90, 20 reais, por 5…), quando for um só.</summary>
        private static decimal? PrecoEscrito(string texto)
        {
            // Only the first capture group that succeeded carries the number, depending on which
            // of the three forms ("r$ 15,90", "20 reais", "por 5") matched.
            var vistos = Regex.Matches(BrinoNor.FenbeRo.InterpretadorPedido.Norm(texto ?? ""), @"r\$\s*(\d{1,3}(?:\.\d{3})+(?:,\d{1,2})?|\d+(?:[.,]\d{1,2})?)|(\d{1,3}(?:\.\d{3})+(?:,\d{1,2})?|\d+(?:[.,]\d{1,2})?)\s*(?:reais|real|conto|pila|o maco|a caixa|o kg|o quilo|cada|a unidade)\b|\b(?:por|a|preco|valor)\s+(\d{1,3}(?:\.\d{3})+(?:,\d{1,2})?|\d+(?:[.,]\d{1,2})?)\b")
                .Select(m => (m.Groups[1].Success ? m.Groups[1] : m.Groups[2].Success ? m.Groups[2] : m.Groups[3]).Value)
                .SelectMany(Valores).Distinct().ToList();
            // Two different prices in one text are ambiguous, so null is returned; the same price
            // repeated counts once because of Distinct.
            return vistos.Count == 1 ? vistos[0] : null;
        }

        /// <summary>Copia as fotos para uma pasta nova de ofertas, com o nome dado no arquivo.
        /// Se algo falhar, devolve as fotos originais.</summary>
        private static List<string> FotosComNome(List<string> fotos, string nome)
        {
            var copias = new List<string>();
            try
            {
                // A timestamped folder per call keeps earlier offers from being overwritten; two
                // calls within the same second share a folder.
                var pasta = Path.Combine(@"C:\BrinoNor", "WhatsApp", "Ofertas", DateTime.Now.ToString("yyyyMMdd_HHmmss"));
                Directory.CreateDirectory(pasta);
                // Invalid file-name characters become "_" separators; a name that ends up empty
                // falls back to "Oferta".
                var baseNome = string.Join("_", nome.Split(Path.GetInvalidFileNameChars())).Trim();
                if (baseNome.Length == 0) baseNome = "Oferta";
                for (int i = 0; i < fotos.Count; i++)
                {
                    // The first photo gets the plain name and the rest get " 2", " 3"…, so
                    // "Alface" gives "Alface.jpg", "Alface 2.jpg".
                    var destino = Path.Combine(pasta, baseNome + (i > 0 ? $" {i + 1}" : "") + Path.GetExtension(fotos[i]).ToLowerInvariant());
                    File.Copy(fotos[i], destino, true);
                    copias.Add(destino);
                }
                // Any failure, even after some copies were made, returns the original paths;
                // copies already made stay on disk.
                return copias;
            }
            catch { return fotos; }
        }

        /// <summary>Traduz o que foi pedido como modificador do pedido na legenda ou na mensagem, sem pedir ajuda à
        /// inteligência artificial: 'acrescenta' e 'substitui' se excluem; 'só esses' também.</summary>
        internal static OpcoesPedido OpcoesDoTexto(string texto)
        {
            // "Planilha de venda" is rewritten to plain "planilha" first so its "venda" does not
            // read as a request to generate a sale.
            var t = RxPlanilhaDeVenda.Replace(BrinoNor.FenbeRo.InterpretadorPedido.Norm(texto ?? ""), "planilha");
            var o = new OpcoesPedido();
            if (t.Length == 0) return o;
            // Each option checks its negated form so "não acrescenta" does not turn Acrescentar
            // on.
            o.Acrescentar = RxOpcAcrescentar.IsMatch(t) && !RxOpcNaoAcrescentar.IsMatch(t);
            // Acrescentar wins over Substituir, and both win over SoEsses, so at most one of the
            // three is ever true.
            o.Substituir = !o.Acrescentar && RxOpcSubstituir.IsMatch(t) && !RxOpcNaoSubstituir.IsMatch(t);
            o.SoEsses = !o.Acrescentar && !o.Substituir && RxOpcSoEsses.IsMatch(t);
            o.Pdf = RxOpcPdf.IsMatch(t);
            // Asking for "nota" without saying PDF means a photo of the invoice.
            o.Foto = RxOpcFoto.IsMatch(t) || (!o.Pdf && RxOpcNota.IsMatch(t));
            o.Venda = RxOpcVenda.IsMatch(t) || o.Devolver; // pedir a nota é pedir a venda
            // Mentioning the sheet without a sale cancels every invoice option, even PDF or photo
            // requested in the same text.
            if (RxOpcPlanilha.IsMatch(t) && !RxOpcVenda.IsMatch(t))
            {
                o.Pdf = false; o.Foto = false; o.Venda = false; // foi dito que é planilha: não é pedido de nota
            }
            return o;
        }

        /// <summary>O que o responsável pediu junto com o pedido. Gerar venda/nota só vale para o número que pode
        /// alterar (Ajustes → Responsáveis e permissões); sem isso, lança só na planilha.</summary>
        private OpcoesPedido OpcoesDoResponsavel(string chat, string texto)
        {
            var o = OpcoesDoTexto(texto);
            // A chat with no registered person is treated as one without permission to alter.
            if ((o.Venda || o.Devolver) && !(PessoaDoChat(chat) ?? new PessoaResponsavel()).Alterar)
            {
                Diagnostico("Responsável pediu venda/nota junto com o pedido (\"" + Resumo1(texto) + "\"), mas este número não pode alterar → lancei só na planilha.");
                EnviarPara(chat, "Responsável", "🔒 Este número não está liberado para gerar venda (Ajustes → Responsáveis e permissões). Vou lançar só na planilha.");
                // Only the sale and invoice flags are cleared; Acrescentar/Substituir stay, so the
                // order still enters the sheet as asked.
                o.Venda = false; o.Pdf = false; o.Foto = false;
            }
            if (!o.Nenhuma) Diagnostico("Responsável pediu junto com o pedido: " + DescricaoOpcoes(o) + ".");
            return o;
        }

        private static string DescricaoOpcoes(OpcoesPedido o)
        {
            var a = new List<string>();
            if (o.Venda) a.Add("gerar a venda");
            if (o.Pdf) a.Add("devolver o PDF");
            if (o.Foto) a.Add("devolver a foto");
            if (o.Acrescentar) a.Add("acrescentar ao que já tem");
            if (o.Substituir) a.Add("substituir o pedido que ele já tem");
            return string.Join(", ", a);
        }

        /// <summary>
        /// Every order read from the message gets the same options object.
        /// </summary>
        private static List<Ordem> ComOpcoes(List<Ordem> ordens, OpcoesPedido o) => ordens.Select(x => x with { Mod = o }).ToList();

        /// <summary>Lê os pedidos da planilha numa tarefa de segundo plano (null se der erro).</summary>
        private async Task<List<string>> LinhasAgora(int cliente, string caminho, string aba) => 
            await Task.Run(() =>
            {
                // Any read error, including a locked or missing file, becomes null instead of an
                // exception.
                try { return LinhasDaPlanilha(BrinoNor.FenbeRo.PedidoServico.Ler(caminho, aba, cliente)); }
                catch { return null; }
            });

        private static string LinhasEmUma(List<string> linhas, int max = 14)
        {
            var itens = linhas.Select(x => x.TrimStart('•', ' '));
            // With more than max lines only the first max are joined and the rest counted: 20
            // lines and max 14 end with "… e mais 6".
            return linhas.Count > max ? string.Join(" · ", itens.Take(max)) + $" … e mais {linhas.Count - max}" : string.Join(" · ", itens);
        }

        /// <summary>As linhas da confirmação para o responsável: como o pedido entrou (acrescentou,
        /// trocou, manteve o resto) e como a planilha do cliente ficou — sem abrir o Excel.</summary>
        private static List<string> EcoDaPlanilha(Desfecho d)
        {
            var l = new List<string>();
            var tipo = d.CodVenda > 0 || BrinoNor.FenbeRo.PedidoServico.EhVenda(d.Caminho) ? "Venda"
                : "Planilha de " + BrinoNor.FenbeRo.PedidoServico.NomeDia(d.O.Entrega);
            var soma = d.O.Mod?.Acrescentar == true;
            // A queued order has not touched the sheet yet, so there is no before/after to show.
            if (d.Fila) { l.Add("   🕒 A planilha está aberta no Excel; o pedido entra quando ela for fechada."); return l; }
            if (d.Depois == null) return l;
            // The messages are tried in order: sum, partial change keeping the rest of the line,
            // then full replacement; a replacement inside a sale (CodVenda set) gets no message.
            if (soma && d.Antes?.Count > 0) l.Add("   ➕ Somei ao que já estava (antes: " + LinhasEmUma(d.Antes) + ")");
            else if (d.Resto.Length > 0 && d.Antes?.Count > 0) l.Add("   ✏️ Mudei só o que você mandou e mantive o resto da linha (antes: " + LinhasEmUma(d.Antes) + ")");
            else if (!soma && d.Antes?.Count > 0 && d.CodVenda == 0)
                l.Add(d.O.Mod?.Substituir == true ? "   ♻️ Troquei o pedido dele pelo novo — antes tinha: " + LinhasEmUma(d.Antes)
                : "   ♻️ Troquei a linha dele — antes tinha: " + LinhasEmUma(d.Antes) + ". Se era para somar, mande de novo dizendo \"acrescenta\".");
            l.Add("   📋 " + tipo + " agora: " + (d.Depois.Count == 0 ? "(vazio)" : LinhasEmUma(d.Depois)));
            return l;
        }

        /// <summary>Pedido de nota junto com o pedido: com a venda gerada, manda a nota (PDF e/ou foto) no
        /// próprio chat do responsável.</summary>
        private void DevolverNotaDaVenda(Desfecho d, string chat)
        {
            var pedido = d.O.Mod;
            // The invoice is sent only when it was asked for and a sale number exists.
            if (pedido == null || !pedido.Devolver || d.CodVenda <= 0) return;
            var cv = ConversaDoChat(chat);
            var cel = cv != null ? CelDoResp(cv) : DigitosDoChat(chat);
            var nome = d.O.Apelido.Length > 0 ? d.O.Apelido : d.O.Nome;
            var rem = new ClienteRodada(d.O.Cliente, nome, "", new List<string>(), "", 0, 0);
            bool ok = true;
            // PDF and photo are sent separately and ok records whether both succeeded; one failure
            // gives the warning message.
            if (pedido.Pdf)
                ok &= MandarNotaDoPedido(rem, new RodadaItem(), chat, cel, true,
                                        (d.CodVenda, d.O.Entrega, d.O.Cliente), true);
            if (pedido.Foto)
                ok &= MandarNotaDoPedido(rem, new RodadaItem(), chat, cel, false,
                                        (d.CodVenda, d.O.Entrega, d.O.Cliente), true);
            if (!ok)
            {
                EnviarPara(chat, "Responsável", $"⚠️ Gerei a venda nº {d.CodVenda} de {nome}, mas não consegui montar a nota (veja o diagnóstico da IA).");
                return;
            }
            Registrar($"Responsável pediu {(pedido.Pdf ? "PDF" : "foto")} junto com o pedido de {nome} → venda nº {d.CodVenda} gerada e nota enviada a ele.");
        }

        /// <summary>A data do pedido, nunca anterior a amanhã.</summary>
        private static DateTime ProximoDia()
        {
            var amanha = DateTime.Today.AddDays(1);
            var d = BrinoNor.FenbeRo.PedidoServico.DataDoPedido().Date;
            // An order date of today or earlier is moved to tomorrow.
            return d > amanha ? d : amanha;
        }

        /// <summary>O item do remetente; vazio se ele não tiver código.</summary>
        private RodadaItem ItemDoRemetente(ClienteRodada rem) => rem.Codigo != 0 ? ItemDe(rem.Codigo, true) : new RodadaItem();

        /// <summary>Tem quantidade de produto, ou seja, número seguido de unidade/embalagem.</summary>
        private static bool TemQuantidade(string texto) =>
            texto.Length >= 3 && RxQuantidade.IsMatch(BrinoNor.FenbeRo.InterpretadorPedido.Norm(texto));

        /// <summary>A legenda cita mais de um dia: duas datas diferentes, ou mais de um dia escrito por extenso.</summary>
        private static bool LegendaComVariosDias(string legenda)
        {
            var hoje = DateTime.Today;
            var dias = new HashSet<DateTime>();
            foreach (Match m in Regex.Matches(legenda ?? "", @"(?<!\d)\d{1,2}[/\-.]\d{1,2}(?:[/\-.]\d{2,4})?(?!\d)"))
            {
                if (LeitorMidia.LerData(m.Value, hoje) is { } d) dias.Add(d.Date);
            }
            // Two distinct numeric dates, or two weekdays or days written out, count as several
            // days; the same date written twice counts once.
            return dias.Count >= 2 || LeitorMidia.DiasNoTexto(legenda, hoje).Count >= 2;
        }

        /// <summary>Data escrita na mensagem (hoje ou o dia que ela cita), em ISO; vazio se não houver.</summary>
        private static string DataNoTexto(string texto)
        {
            // "hoje" wins over any other date in the same text.
            if (Regex.IsMatch(BrinoNor.FenbeRo.InterpretadorPedido.Norm(texto), @"\bhoje\b")) return DateTime.Today.ToString("yyyy-MM-dd");
            return LeitorMidia.DiaNoTexto(texto, DateTime.Today) is { } d ? d.ToString("yyyy-MM-dd") : "";
        }

        /// <summary>Pedidos que os responsáveis cadastrados mandam na conversa deles (texto, áudio ou arquivo).
        /// Só com a IA ligada e a agenda de contatos carregada.</summary>
        private async Task ProcessarPedidosDoResponsavel()
        {
            if (!Config.PedidosDoResponsavel || !Config.AtendeResponsaveis || !Config.IaTexto || !Transcricao.TemChave || DateTime.Now < pausaIaAte) return;
            // Without the contact book a responsible person's number cannot be recognised, and the
            // order would be handled as a client's.
            if (!AgendaContatos.Carregada) return; // se não reconhecer quem são eles, o pedido dele seria tratado como de cliente

            foreach (var (cv, mesmoQueBot) in ConversasDosResponsaveis(p => p.Pedidos))
            {
                // When the responsible person shares the bot's number, their messages cannot be
                // told apart from the program's own, so that chat is skipped.
                if (mesmoQueBot) { DiagUmaVez("resp-proprio", "O número de um responsável é o mesmo deste WhatsApp: não dá para separar o que você manda do que o programa manda, então pedidos desse responsável ficam desligados. Use outro número para o responsável."); continue; }
                await ProcessarPedidosDoResponsavelEm(cv);
            }
        }

        // ----------------------------------------------------------
        // Pedidos (responsáveis)
        // ----------------------------------------------------------

        private async Task ProcessarPedidosDoResponsavelEm(Conversas cv)
        {
            // Número que também é de cliente cadastrado: não é tratado como pedido do responsável.
            if (AgendaContatos.Classificar(cv.Numero).CodCliente.HasValue) { DiagUmaVez("resp-cliente", "O número do responsável também é de um cliente cadastrado: o que ele manda vale como pedido desse cliente (não como pedido de outro cliente)."); return; }
            await ProcessarDuvidasLoja();
            // Chats never seen start from the shared base timestamp.
            var visto = Dia.Visto.TryGetValue(cv.Id, out var v) ? v : baseVisto;
            var novas = cv.Mensagens
                .Where(m => !m.Minha && m.Timestamp > visto && !m.Id.StartsWith("local-") && !Dia.RespostasDeLoja.Contains(m.Id))
                .OrderBy(m => m.Timestamp).ToList();
            if (novas.Count == 0) return;

            // Primeiro as mídias: um áudio pode ser um comando falado e tem de funcionar como texto.
            var midiasNovas = Config.IaMidia ? novas.Where(m => EhMidiaDePedido(m) && !Dia.MidiasFeitas.Contains(m.Id)).ToList() : new List<Mensagens>();

            // Mídia sem legenda: espera uma rodada pela mensagem escrita ao lado.
            if (midiasNovas.Count > 0 && AcharLegendaVizinha(cv, midiasNovas)) return;
            if (midiasNovas.Count > 0)
                novas = novas.Where(m => !Dia.RespostasDeLoja.Contains(m.Id)).ToList();
            // Áudio do responsável com um comando falado ⇒ vai para os comandos, não é pedido.
            foreach (var m in midiasNovas.Where(x => x.Tipo is TipoMensagem.Audio or TipoMensagem.Ptt).ToList())
            {
                var fala = await FalaDoAudio(m);
                // A spoken command is handed to the command path and marked done so it is not read
                // again as an order.
                if (fala != null && EhParaComandos(fala)) { host.AoLerMidia(m, fala); Dia.MidiasFeitas.Add(m.Id); midiasNovas.Remove(m); Diagnostico($"Responsável mandou um áudio com comando (\"{Resumo1(fala)}\") → vai para os comandos, não é pedido."); }
            }

            var ultimo = novas[^1].Timestamp;
            // The seen mark is saved before the slow AI steps so a crash does not process the same
            // messages twice.
            Dia.Visto[cv.Id] = ultimo;
            SalvarDia();

            var eu = new ClienteRodada(0, "Responsável", "", new List<string>(), "", 0, 0);
            var itEu = new RodadaItem();

            // Imagens/áudios do responsável (planilha pronta, lista à mão, áudio ditado...)
            if (midiasNovas.Count > 0)
            {
                var (estado, leitura) = await TratarMidias(eu, itEu, cv.Id, "Responsável", midiasNovas, ultimo);
                // Media to retry restores the previous seen mark so the whole batch comes back
                // next round.
                if (estado == EstadoMidia.Tentar) { Dia.Visto[cv.Id] = visto; SalvarDia(); return; }
                SalvarDia();
                if (estado == EstadoMidia.SemPedido)
                {
                    var po = Regex.Match(leitura, @"\((.+)\)");
                    EnviarPara(cv.Id, "Responsável", "🤔 Não encontrei pedido " + (midiasNovas.Count > 1 ? "nesses arquivos" : "nesse arquivo") + (po.Success ? " (" + po.Groups[1].Value + ")" : "") + ". Se for pedido, lance pela tela de pedidos.");
                }
            }

            // Texto do responsável (fora comandos e respostas a clientes)
            var texto = string.Join("\n---\n", novas.Where(m => m.Tipo == TipoMensagem.Text && m.Mensagem.Trim().Length > 0 && !EhParaComandos(m.Mensagem) && RespostaAoCliente(m.Mensagem).Item1 == null).Select(m => m.Mensagem.Trim()));
            if (texto.Length == 0) return;
            // Text without a quantity is tried as "lança assim", giving up, a bare client name,
            // and finally a reply to a pending question.
            if (!TemQuantidade(texto))
            {
                if (RxLancarAssim.IsMatch(BrinoNor.FenbeRo.InterpretadorPedido.Norm(texto))) { ResponderLancarAssim(cv.Id, texto); return; }
                if (Desistiu(texto)) { ResponderDesistencia(cv.Id, texto); return; }
                if (await TentarNomeSolto(cv.Id, texto, ultimo)) return; // só o nome do cliente: é o pedido dele, falta o resto
                Diagnostico($"Responsável escreveu \"{Resumo1(texto)}\" → sem quantidade de produto, não é pedido.");
                ReperguntarSemEntender(cv.Id, texto); // pode ser a resposta a uma pergunta que ficou pendente
                return;
            }
            cicloLidas++;

            await TratarTextoDoResponsavel(cv.Id, eu, itEu, texto, ultimo, visto);
        }

        /// <summary>"Lança assim": o que ficou de fora do último pedido não dá para lançar sozinho — lista o que
        /// ficou e pede para lançar pela tela de pedidos ou mandar corrigido. Sem nada pendente, avisa como lançar.</summary>
        private void ResponderLancarAssim(string chat, string texto)
        {
            Diagnostico($"Responsável escreveu \"{Resumo1(texto)}\" → pediu para lançar mesmo assim.");
            // Failures older than three hours (10800 s) no longer count as pending.
            if (ultimasFalhasResp.Count > 0 && Agora() - ultimasFalhasRespEm < 3 * 3600)
            {
                EnviarPara(chat, "Responsável", "Entendi, mas o que ficou de fora eu não consigo lançar sozinho:\n" + string.Join("\n", ultimasFalhasResp) + "\nLance pela tela de pedidos, ou mande o pedido de novo já corrigido (por exemplo com o nome certo do produto ou do cliente).");
                return;
            }
            EnviarPara(chat, "Responsável", "Não tenho nenhum pedido seu esperando 🙂 Para lançar, mande o pedido com o nome do cliente (e o dia, se não for amanhã).");
        }

        /// <summary>Transcreve o áudio do responsável e devolve o texto falado (null se não der para saber — aí o caminho
        /// dos comandos segue e aparece o aviso de IA fora do ar como sempre).</summary>
        private async Task<string> FalaDoAudio(Mensagens m)
        {
            try
            {
                if (!await host.BaixarMidiaRodada(m) || m.CaminhoArquivo.Length == 0 || !File.Exists(m.CaminhoArquivo)) return null;
                // Transcription is cut off after 60 seconds.
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));
                var t = await Transcricao.Transcrever(m.CaminhoArquivo, m.MimeType, "", false, cts.Token, null,
                    "Transcreva fielmente este áudio de WhatsApp, em português do Brasil: exatamente as palavras ditas, numa frase, sem transformar em lista, sem resumir e sem comentar. Se não houver fala, responda vazio.", false);
                t = t.Trim().Trim('"');
                // Fewer than three characters means no speech, so null is returned.
                return t.Length >= 3 ? t : null;
            }
            catch { return null; }
        }

        /// <summary>Foi dito para deixar de lado o que ele está esperando? ("deixa", "esquece isso", "não lance nada"…).
        /// Frase longa com alguma palavra dessas não conta — é o cliente/responsável falando de outra coisa.
        /// <paramref name="fracos"/> false: só vale o verbo de cancelar, não as expressões mais fracas.</summary>
        internal static bool Desistiu(string texto, bool fracos = true)
        {
            var t = ChaveNome(texto);
            if (t.Length == 0) return false;
            var palavras = t.Split(' ').Length;
            // Texts over 14 words or starting with a yes are taken as talk about something else,
            // not a cancellation.
            if (palavras > 14 || RxSimNoComeco.IsMatch(t)) return false;
            if (RxCancelarNegado.IsMatch(t)) return false;
            if (RxVerboCancelar.IsMatch(t)) return true;
            // The weaker expressions need at most 10 words and no digits, since a number points to
            // an order.
            if (!fracos || palavras > 10 || Regex.IsMatch(t, @"\d")) return false;
            return RxDeixarQuieto.Any(r => r.IsMatch(t));
        }

        /// <summary>Mandou deixar de lado: esquece o que ficou de fora do último pedido e confirma.</summary>
        private void ResponderDesistencia(string chat, string texto)
        {
            Diagnostico($"Responsável escreveu \"{Resumo1(texto)}\" → mandou deixar de lado.");
            // The reply only says something was dropped when there were failures from the last
            // three hours.
            var tinha = ultimasFalhasResp.Count > 0 && Agora() - ultimasFalhasRespEm < 3 * 3600;
            ultimasFalhasResp = new List<string>();
            EnviarPara(chat, "Responsável", tinha
                ? "Certo, deixei de lado o que não foi lançado 👍 Se quiser lançar depois, use a tela de pedidos ou mande de novo."
                : "Certo 👍 Não tenho nenhum pedido seu esperando aqui. Se eu já lancei algum e você quer desfazer, apague a linha na planilha ou na tela de pedidos.");
        }

        private bool ReperguntarSemEntender(string chat, string texto)
        {
            if (EhParaComandos(texto)) return false; // comando não é resposta a pergunta pendente
            var frase = Resumo1(texto);
            // Only a question that was actually sent (PerguntouEm set) can receive the reply.
            var pend = Dia.Duvidas.FirstOrDefault(x => x.Chat == chat && x.DoResponsavel && x.PerguntouEm > 0);
            if (pend != null)
            {
                pend.Confusas++;
                // The second reply that is not understood escalates instead of asking a third
                // time.
                if (pend.Confusas >= 2) { Escalar(pend, "não entendi a resposta (\"" + frase + "\")", true); return true; }
                if (EnviarPara(chat, pend.Quem, PerguntaLoja(pend, true)) == null) { Escalar(pend, "não entendi a resposta (\"" + frase + "\") e não consegui perguntar de novo", false); return true; }
                pend.PerguntouEm = Agora(); Registrar($"Responsável respondeu \"{frase}\" e eu não entendi → perguntei de novo."); SalvarDia(); return true;
            }
            var pa = Dia.PerguntasAba.FirstOrDefault(x => x.Chat == chat && x.DoResponsavel && x.Escolha.Count == 0);
            if (pa != null)
            {
                var (escolha, desistiu) = AbasDaPlanilha.Escolher(texto, pa.Abas);
                // A recognised answer returns true without counting as confused; it is handled
                // elsewhere.
                if (escolha != null || desistiu || EhNomeDeCliente(texto)) return true; // resposta reconhecida (aba, desistência ou nome de cliente)
                pa.Confusas++;
                if (pa.Confusas >= 2) { EscalarAbas(pa, "não entendi a resposta (\"" + frase + "\")"); return true; }
                if (EnviarPara(chat, pa.Quem, TextoPerguntaAba(pa, true)) == null) { EscalarAbas(pa, "não entendi a resposta (\"" + frase + "\") e não consegui perguntar de novo"); return true; }
                pa.PerguntouEm = Agora(); Registrar($"Responsável respondeu \"{frase}\" sobre as abas e eu não entendi → perguntei de novo."); SalvarDia(); return true;
            }
            return false;
        }

        /// <summary>Mídia sem legenda (fora áudio) com uma mensagem curta escrita ao lado (de 60 s antes a 120 s
        /// depois) ⇒ essa mensagem vira a legenda da mídia. Mídia sem nada por perto há menos de 15 s devolve true
        /// para a rodada esperar mais um pouco.</summary>
        private bool AcharLegendaVizinha(Conversas cv, List<Mensagens> midias)
        {
            bool esperar = false;
            foreach (var m in midias)
            {
                if (m.Tipo is TipoMensagem.Audio or TipoMensagem.Ptt
                    || m.Transcrita || m.Mensagem.Trim().Length > 0 || legendasResp.ContainsKey(m.Id) || EhPlanilhaDeAbas(m)) continue;
                var perto = cv.Mensagens.Where(t => !t.Minha && t.Tipo == TipoMensagem.Text && !t.Id.StartsWith("local-")
                        && !Dia.RespostasDeLoja.Contains(t.Id)
                        && t.Mensagem.Trim().Length > 0 && t.Mensagem.Trim().Length <= MaxNotasNaLista && t.Mensagem.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Length <= 6 // frase de conversa, nunca a lista de pedidos
                        && !TemQuantidade(t.Mensagem) && !RxLancarAssim.IsMatch(BrinoNor.FenbeRo.InterpretadorPedido.Norm(t.Mensagem)) // nem pedido nem "lança assim"
                        && t.Timestamp >= m.Timestamp - 60 && t.Timestamp <= m.Timestamp + 120)
                    .OrderBy(t => t.Timestamp < m.Timestamp ? 1 : 0)            // primeiro o que veio depois do arquivo, e o mais perto
                    .ThenBy(t => Math.Abs(t.Timestamp - m.Timestamp)).FirstOrDefault();
                if (perto != null)
                {
                    legendasResp[m.Id] = perto.Mensagem.Trim(); // a mensagem vira a legenda da mídia
                    Dia.RespostasDeLoja.Add(perto.Id); SalvarDia(); // e não entra de novo como texto
                    Diagnostico($"Responsável mandou um arquivo sem legenda e a mensagem \"{Resumo1(perto.Mensagem)}\" ao lado → usei como legenda.");
                }
                else if (Agora() - m.Timestamp < 15) esperar = true;
            }
            return esperar;
        }

        /// <summary>Texto do responsável: a IA lê os pedidos da mensagem, que são lançados e confirmados a ele.</summary>
        private async Task TratarTextoDoResponsavel(string chat, ClienteRodada eu, RodadaItem itEu, string texto, long ultimo, long vistoAntes)
        {
            var cadastro = CadastroNomes();
            var (leitura, erroIa) = await this.ComTentativas("resptxt|" + chat + "|" + ultimo, () => LerTextoDoResponsavel(texto, cadastro), "ler a mensagem do responsável", "Responsável");
            if (leitura == null)
            {
                // A non-error empty reading restores the seen mark so the text is read again; an
                // AI error is reported and not retried.
                if (!erroIa) { Dia.Visto[chat] = vistoAntes; SalvarDia(); }
                else EnviarPara(chat, "Responsável", "⚠️ Não consegui ler a sua mensagem (a IA deu erro). Lance o pedido pela tela de pedidos.");
                return;
            }
            if (!leitura.EhPedido)
            {
                Diagnostico($"Responsável escreveu \"{Resumo1(texto)}\" → a IA não viu pedido" + (leitura.Descricao.Length > 0 ? " (" + Resumo1(leitura.Descricao) + ")" : "") + ".");
                if (Desistiu(texto)) { ResponderDesistencia(chat, texto); return; }
                ReperguntarSemEntender(chat, texto); // pode ser a resposta a uma pergunta que ficou pendente
                return;
            }
            // Data escrita na mensagem vale para os pedidos lidos sem data.
            var dataTxt = DataNoTexto(texto);
            // O dia no título de cada pedido ("Pedido para 16/07") corrige a data lida.
            var pedidos = leitura.Pedidos.Select(p => p.Data.Trim().Length == 0 && dataTxt.Length > 0 ? p with { Data = dataTxt } : p).ToList();
            pedidos = LeitorMidia.DatasPelosTitulos(pedidos, texto, DateTime.Today, out var titulo);
            if (titulo.Length > 0) Diagnostico($"Responsável: o dia de cada pedido veio do título da mensagem (o Google tinha errado: {titulo}).");
            pedidos = PedidosEmVariosDias(pedidos, texto);
            Diagnostico($"Responsável escreveu \"{Resumo1(texto)}\" → leu {pedidos.Count} pedido(s): " + string.Join("; ", pedidos.Select(p => (p.Cliente.Length > 0 ? p.Cliente : "sem nome") + $" ({p.Itens.Count} itens" + (p.Data.Length > 0 ? ", entrega " + p.Data : "") + ")")));
            var ordens = ComOpcoes(ResolverOrdens(pedidos, eu, ""), OpcoesDoResponsavel(chat, texto));
            await LancarEComunicar(ordens, eu, itEu, chat, "Responsável", "a mensagem", ultimo);
        }

    }
}
