/*
 * Runs the daily automatic round and guards the responsible person's commands. Each call to Tick
 * checks the day's schedule and does at most the ask, the spreadsheet snapshot, the deadline close
 * and one collection, recording each step in the per-day flags of Dia and persisting them with
 * SalvarDia so none repeats that day. The PIN and the robot password are kept as salted
 * PBKDF2-SHA256 hashes and compared in fixed time. PedirPin parks a command in pinPendente,
 * ResponderPin releases it after a correct PIN, and three wrong PINs block the chat, which
 * ChatBloqueado then enforces. Task commands go from TarefasResp through a SIM/NÃO confirmation
 * held in tarefasPendentes to ExecutarTarefasEscolhidas, beside a heartbeat file and a webhook URL
 * helper.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BrinoNor.FenbeRo;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrinoNor.WhatsApp;

internal sealed partial class RodadaGestor
{
    /// <summary>Ciclo do automático: pede no horário do dia, fotografa a planilha antes do
    /// prazo, fecha o prazo no horário limite e cobra nos horários de cobrança.</summary>
    public async Task Tick()
    {
        // ocupado makes a call that overlaps a Tick still awaiting network work return at once.
        // With neither Auto nor LimparNoPrazo on there is nothing to do. The finally block clears
        // the flag on every path, including the early returns below.
        if (ocupado || (!Config.Auto && !Config.LimparNoPrazo)) return;
        ocupado = true;
        try
        {
            ConferirDia();
            TimeSpan agora = DateTime.Now.TimeOfDay;
            // On a day marked inactive the whole round is skipped. The finally block still resets
            // ocupado.
            var (ativo, horaPedir, horasCobrar, horaLimite) = Config.HorarioDe(DateTime.Today.DayOfWeek);
            if (!ativo) return;

            TimeSpan hPedir = Hora(horaPedir);
            // The ask only runs in the three hours after hPedir. With hPedir at 08:00, a Tick at
            // 10:59 asks and one at 11:00 skips it for the day. PedirFeito is set even when no
            // client is marked, so an empty day is not retried.
            if (Config.Auto && !Dia.PedirFeito && agora >= hPedir && agora < hPedir + TimeSpan.FromHours(3))
            {
                await CarregarClientes(MostrarTodos);
                await AtualizarVendas();
                List<ClienteRodada> marcados = Marcados();
                if (marcados.Count > 0) await Pedir(marcados);
                // The flag is set only after Pedir returns. If Pedir throws, the outer catch
                // swallows the error, the flag stays false and the next Tick inside the window
                // tries again.
                Dia.PedirFeito = true;
                SalvarDia();
            }

            TimeSpan hLimite = Hora(horaLimite);
            // The order date as yyyy-MM-dd keys the snapshot, so it is taken at most once per
            // order date.
            string diaPlan = PedidoServico.DataDoPedido().ToString("yyyy-MM-dd");
            // The snapshot is taken before the deadline only if a deadline is configured
            // (non-zero), the close has not run, this date has no snapshot yet and the queue holds
            // nothing pending for that day's spreadsheet file.
            if (Config.LimparNoPrazo && !Dia.LimparFeito && hLimite > TimeSpan.Zero && agora < hLimite &&
                Dia.FotoPlanilhaDe != diaPlan &&
                !PlanilhaFila.TemPendente(PedidoServico.CaminhoPlanilhaDoDia(PedidoServico.DataDoPedido())))
            {
                try
                {
                    // This runs on the thread pool. A failure is swallowed and leaves
                    // FotoPlanilhaDe unchanged, so a later Tick before the deadline retries.
                    Dia.FotoPlanilha = await Task.Run(() => PedidoServico.FotoDaPlanilha(PedidoServico.DataDoPedido()));
                    Dia.FotoPlanilhaDe = diaPlan;
                    SalvarDia();
                }
                catch { }
            }

            // The close window is [hLimite, hLimite + 3 h). After LimparFeito is set, the snapshot
            // branch above also stops.
            if (Config.LimparNoPrazo && !Dia.LimparFeito && hLimite > TimeSpan.Zero &&
                agora >= hLimite && agora < hLimite + TimeSpan.FromHours(3))
            {
                // Clients are loaded only when the list is still empty. Sales and reply
                // classification are refreshed every time, before the deadline is closed.
                if (Clientes.Count == 0) await CarregarClientes(MostrarTodos);
                await AtualizarVendas();
                await ClassificarRespostas();
                await FecharPrazo();
                Dia.LimparFeito = true;
                SalvarDia();
            }

            List<TimeSpan> horas = HorasDe(horasCobrar);
            // Collections never run on a day whose ask has not been done, and they stop as soon as
            // Auto is off.
            for (int k = 0; Config.Auto && Dia.PedirFeito && k < horas.Count; k++)
            {
                TimeSpan h = horas[k];
                string chave = h.ToString(@"hh\:mm");
                // A slot counts as done when its hh:mm key is recorded. A Dia with CobrarFeito set
                // but no keys at all treats the first hour as done.
                bool feita = Dia.CobrancasFeitas.Contains(chave) ||
                             (k == 0 && Dia.CobrarFeito && Dia.CobrancasFeitas.Count == 0);
                // Like the other steps, each collection hour only fires during the three hours
                // after it.
                if (feita || agora < h || agora >= h + TimeSpan.FromHours(3)) continue;
                // With hours 10:00 and 14:00 and a Tick at 14:30, the 10:00 slot is marked done
                // without collecting, and the loop goes on to the 14:00 slot. That run collects
                // with round number 2.
                if (k + 1 < horas.Count && agora >= horas[k + 1])
                {
                    // A próxima cobrança já chegou: esta fica dada como feita.
                    Dia.CobrancasFeitas.Add(chave);
                    continue;
                }
                if (Clientes.Count == 0) await CarregarClientes(MostrarTodos);
                await AtualizarVendas();
                await ClassificarRespostas();
                // The second argument is the 1-based position of this hour in the list.
                List<ClienteRodada> cobrar = ParaCobrar(30, k + 1);
                if (cobrar.Count > 0) await Cobrar(cobrar);
                Dia.CobrancasFeitas.Add(chave);
                Dia.CobrarFeito = true;
                SalvarDia();
                // At most one collection runs per Tick. Later due slots wait for the next call.
                return;
            }
        }
        catch { }
        finally
        {
            ocupado = false;
        }
    }

    /// <summary>PIN de segurança do robô: guarda-se o hash PBKDF2 com sal, nunca o PIN em si.
    /// Sem PIN definido, a trava fica desligada.</summary>
    internal bool TemPin => Config.PinHash.Length > 0;

    /// <summary>Grava um PIN novo (vazio remove a trava) e devolve "" ou o motivo do erro.</summary>
    internal string DefinirPin(string pin)
    {
        // A null PIN is treated as empty. An empty PIN clears both hash and salt, which makes
        // TemPin false and turns the lock off.
        pin = (pin ?? "").Trim();
        if (pin.Length == 0)
        {
            Config.PinHash = "";
            Config.PinSal = "";
            return "";
        }
        string erro = ErroPin(pin);
        if (erro.Length > 0) return erro;
        // A fresh salt on each change means the same PIN never yields the same stored hash twice.
        Config.PinSal = NovoSal();
        Config.PinHash = HashSegredo(pin, Config.PinSal);
        // Dropping every liberation forces chats released under the old PIN to enter the new one.
        pinLiberadoAte.Clear();
        return "";
    }

    /// <summary>Regra simples: 4-8 números e nada de dígitos iguais / sequenciais.</summary>
    internal static string ErroPin(string pin)
    {
        if (!Regex.IsMatch(pin ?? "", @"^\d{4,8}$"))
            return "O PIN deve ter de 4 a 8 números.";
        // The backreference rejects one repeated digit, such as 7777. The two Contains checks
        // reject any run found in the ascending or descending digit strings, such as 7890 or 3210.
        if (Regex.IsMatch(pin, @"^(\d)\1+$") || "01234567890".Contains(pin) ||
            "98765432109".Contains(pin))
            return "Esse PIN é fácil demais (números iguais ou em sequência). Escolha outro.";
        return "";
    }

    /// <summary>
    /// Returns 16 random bytes as base64. The result is used as the salt for both the PIN and the
    /// robot password.
    /// </summary>
    private static string NovoSal() =>
        Convert.ToBase64String(System.Security.Cryptography.RandomNumberGenerator.GetBytes(16));

    /// <summary>
    /// PBKDF2 over the UTF-8 secret with SHA-256, IteracoesHash rounds and a 32-byte result,
    /// returned as base64.
    /// </summary>
    private static string HashSegredo(string segredo, string sal) =>
        Convert.ToBase64String(System.Security.Cryptography.Rfc2898DeriveBytes.Pbkdf2(
            System.Text.Encoding.UTF8.GetBytes(segredo), Convert.FromBase64String(sal),
            IteracoesHash, System.Security.Cryptography.HashAlgorithmName.SHA256, 32));

    private static bool Confere(string segredo, string hash, string sal)
    {
        // An empty secret, hash or salt never matches, so nothing is accepted when no hash is
        // stored.
        if (string.IsNullOrEmpty(hash) || string.IsNullOrEmpty(sal) || string.IsNullOrEmpty(segredo)) return false;
        try
        {
            // FixedTimeEquals compares the bytes without stopping at the first difference.
            // Malformed base64 in the stored values ends up in the catch, which returns false.
            byte[] calculado = Convert.FromBase64String(HashSegredo(segredo, sal));
            byte[] gravado = Convert.FromBase64String(hash);
            return System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(calculado, gravado);
        }
        catch { return false; }
    }

    private bool PinConfere(string pin) => Confere(pin, Config.PinHash, Config.PinSal);

    /// <summary>Senha do robô: definida quando há hash gravado na configuração.</summary>
    internal bool TemSenhaRobo => Config.SenhaRoboHash.Length > 0;

    /// <summary>Define a senha do robô (vazio apaga) e devolve "" ou o motivo do erro.</summary>
    internal string DefinirSenhaRobo(string senha)
    {
        // Unlike the PIN, the password is not trimmed, so spaces count toward the 6-character
        // minimum.
        senha = senha ?? "";
        if (senha.Length == 0)
        {
            Config.SenhaRoboHash = "";
            Config.SenhaRoboSal = "";
            return "";
        }
        if (senha.Length < 6) return "A senha deve ter pelo menos 6 caracteres.";
        Config.SenhaRoboSal = NovoSal();
        Config.SenhaRoboHash = HashSegredo(senha, Config.SenhaRoboSal);
        return "";
    }

    internal bool SenhaRoboConfere(string senha) => Confere(senha, Config.SenhaRoboHash, Config.SenhaRoboSal);

    /// <summary>Lê a senha do robô direto do rodada_config.json da conta. Sem senha gravada
    /// ou com qualquer erro de leitura, não exige senha.</summary>
    internal static (bool temSenha, Func<string, bool> confere) SenhaRoboDoArquivo(string conta = "Vendas")
    {
        try
        {
            // The static method reads the account's config file directly, without needing a
            // RodadaGestor instance.
            string arq = Path.Combine(CacheWhatsApp.PastaConta(conta), "rodada_config.json");
            if (File.Exists(arq))
            {
                var c = JsonConvert.DeserializeObject<RodadaConfig>(File.ReadAllText(arq));
                // The returned checker holds this deserialized config. Later edits to the file do
                // not change what it accepts.
                if (c != null && c.SenhaRoboHash.Length > 0)
                    return (true, s => Confere(s, c.SenhaRoboHash, c.SenhaRoboSal));
            }
        }
        catch { }
        // With no file, no hash or any read or parse error, there is no password and the checker
        // accepts any input.
        return (false, _ => true);
    }

    /// <summary>Com PIN definido e o chat sem liberação em vigor, guarda o comando e pede o PIN
    /// (devolve true). Senão avisa o principal da alteração e devolve false.</summary>
    private bool PedirPin(string chat, string texto, string oQue)
    {
        // The PIN is required only while a PIN is set and the chat has no liberation in force.
        // Otherwise the command goes ahead and the principal gets an alteration notice.
        if (TemPin && (!pinLiberadoAte.TryGetValue(chat, out DateTime liberadoAte) || DateTime.Now >= liberadoAte))
        {
            // Only one pending command is kept per chat. A new one replaces the previous one and
            // restarts the five-minute window.
            pinPendente[chat] = (texto, oQue, DateTime.Now);
            EnviarPara(chat, "Responsável",
                $"🔐 Para {oQue}, mande o PIN de segurança (só os números) em até 5 minutos.\n" +
                $"Acertando, este número fica liberado por {Math.Clamp(Config.PinMinutos, 1, 240)} min. Depois de mandar o PIN, apague a mensagem dele.");
            Registrar($"🔐 Pedi o PIN para {oQue} (\"{Resumo1(texto)}\").");
            return true;
        }
        AvisarPrincipalDaAlteracao(chat, texto, oQue);
        return false;
    }

    /// <summary>Confere a resposta a um PIN pedido. Devolve se a mensagem foi tratada e, com o
    /// PIN certo, o comando guardado para executar. Três erros bloqueiam o chat por 30 min.</summary>
    private (bool tratado, string comando) ResponderPin(string chat, string texto)
    {
        if (!pinPendente.TryGetValue(chat, out var pend)) return (false, null);
        // Spaces, dots and hyphens are removed, so "12 34-56" becomes 123456. Text that does not
        // look like a PIN returns not-handled and leaves the pending command in place.
        string pin = Regex.Replace(texto ?? "", @"[\s.\-]", "");
        if (!Regex.IsMatch(pin, @"^\d{4,8}$")) return (false, null);
        var (cmd, oQue, em) = pend;
        // Expiry is checked only when a PIN-shaped reply arrives, and an expired entry is dropped
        // then.
        if (DateTime.Now - em > TimeSpan.FromMinutes(5))
        {
            pinPendente.Remove(chat);
            EnviarPara(chat, "Responsável", "⌛ Passou o tempo do PIN. Mande o comando de novo.");
            return (true, null);
        }
        if (PinConfere(pin))
        {
            pinPendente.Remove(chat);
            pinErros.Remove(chat);
            // The liberation lasts PinMinutos, clamped to 1–240, the same value shown in the
            // prompt.
            pinLiberadoAte[chat] = DateTime.Now.AddMinutes(Math.Clamp(Config.PinMinutos, 1, 240));
            EnviarPara(chat, "Responsável", "🔓 PIN certo. Fazendo: " + Resumo1(cmd));
            Registrar($"🔓 PIN certo ({NomeDoNumero(chat)}) → {oQue}.");
            return (true, cmd);
        }
        // The error count is per chat and survives new pending commands. Only a correct PIN or the
        // block resets it.
        int erros = pinErros[chat] = pinErros.GetValueOrDefault(chat) + 1;
        Registrar($"❌ PIN errado ({NomeDoNumero(chat)}), tentativa {erros} de 3.");
        if (erros >= 3)
        {
            pinPendente.Remove(chat);
            pinErros.Remove(chat);
            // ChatBloqueado enforces this deadline. The principal is warned with sempre set, so
            // the warning is sent even when the chat is the principal's own.
            chatBloqueadoAte[chat] = DateTime.Now.AddMinutes(30);
            EnviarPara(chat, "Responsável", "⛔ PIN errado 3 vezes: este número ficou sem poder mandar comandos por 30 minutos.");
            AvisarPrincipal(chat,
                $"⛔ Alguém errou o PIN 3 vezes no número de {NomeDoNumero(chat)} tentando {oQue} (\"{Resumo1(cmd)}\").\n" +
                "Esse número ficou bloqueado para comandos por 30 minutos. Se não foi ele, o WhatsApp dele pode estar nas mãos de outra pessoa.",
                true);
            return (true, null);
        }
        EnviarPara(chat, "Responsável", $"❌ PIN errado ({erros} de 3).");
        return (true, null);
    }

    /// <summary>Chat bloqueado por PIN errado; avisa no máximo a cada 5 minutos.</summary>
    private bool ChatBloqueado(string chat)
    {
        // An expired block is removed when it is next checked.
        if (!chatBloqueadoAte.TryGetValue(chat, out DateTime ate)) return false;
        if (DateTime.Now >= ate)
        {
            chatBloqueadoAte.Remove(chat);
            return false;
        }
        // While blocked the method always returns true, but the reminder message goes out at most
        // once every five minutes per chat.
        if (!avisouBloqueio.TryGetValue(chat, out DateTime avisou) || DateTime.Now - avisou > TimeSpan.FromMinutes(5))
        {
            avisouBloqueio[chat] = DateTime.Now;
            EnviarPara(chat, "Responsável", $"⛔ Este número está bloqueado para comandos até {ate:HH:mm} (PIN errado).");
        }
        return true;
    }

    /// <summary>Nome do responsável com os últimos dígitos do número, ou só o número.</summary>
    private string NomeDoNumero(string chat)
    {
        PessoaResponsavel pessoa = PessoaDoChat(chat);
        string digitos = DigitosDoChat(chat);
        // A number with 10 or more digits keeps its last 11, so a 13-digit number loses its first
        // two. A shorter number is shown whole.
        string numero = digitos.Length < 10 ? digitos : digitos[^Math.Min(11, digitos.Length)..];
        if (pessoa == null || pessoa.Nome.Trim().Length <= 0) return numero;
        return pessoa.Nome.Trim() + " (" + numero + ")";
    }

    private void AvisarPrincipalDaAlteracao(string chat, string texto, string oQue)
    {
        if (!Config.AvisarAlteracoes) return;
        // This is sent only when AvisarAlteracoes is on. sempre is false, so commands from the
        // principal's own chat produce no notice.
        AvisarPrincipal(chat, $"ℹ\uFE0F {NomeDoNumero(chat)} mandou {oQue}: \"{Resumo1(texto)}\"", false);
    }

    /// <summary>Avisa o responsável principal; sem chat dele, guarda como dúvida. Quando o aviso
    /// nasceu no próprio chat do principal, só manda se <paramref name="sempre"/>.</summary>
    private void AvisarPrincipal(string chatOrigem, string texto, bool sempre)
    {
        var principal = ChatDoResponsavel();
        if (!principal.HasValue)
        {
            GuardarDuvida(texto);
            return;
        }
        string origem = DigitosDoChat(chatOrigem);
        string destino = DigitosDoChat(principal.Value.Item1);
        // The last 8 digits are compared, so the same phone written with or without a country code
        // counts as one number.
        bool mesmoNumero = origem.Length >= 8 && destino.Length >= 8 && origem[^8..] == destino[^8..];
        if (mesmoNumero && !sempre) return;
        EnviarPara(principal.Value.Item1, "Responsável", texto);
    }

    private string ArqVivo => Path.Combine(Pasta, "robo_vivo.txt");

    /// <summary>
    /// Batimento do robô: carimbo epoch no robo_vivo.txt (no máximo 1×min). Na PRIMEIRA
    /// volta avisa o responsável se o robô tinha ficado parado mais de 15 min.
    /// </summary>
    private void Batimento()
    {
        // Detection runs only on the first call after start.
        if (!batimentoIniciado)
        {
            batimentoIniciado = true;
            try
            {
                // PRIMEIRO detecta e avisa, DEPOIS sobrescreve o carimbo.
                if (File.Exists(ArqVivo) &&
                    long.TryParse(File.ReadAllText(ArqVivo).Trim(), out long vi))
                {
                    // gap is in seconds because the stamp is read as Unix seconds. A gap of 5400
                    // prints as "1 h 30 min", and anything up to 900 seconds sends no notice.
                    long gap = Agora() - vi;
                    if (gap > 15 * 60)
                    {
                        string quando = DateTimeOffset.FromUnixTimeSeconds(vi).LocalDateTime
                            .ToString("dd/MM HH:mm");
                        string faz = gap >= 3600 ? $"{gap / 3600} h {gap % 3600 / 60} min" : $"{gap / 60} min";
                        AvisarResponsavel(
                            $"🔄 O robô do WhatsApp voltou a funcionar. Ficou parado desde {quando} ({faz}).\n" +
                            "Vou ler agora as mensagens de clientes que chegaram nas últimas 4 horas e ninguém respondeu; o que for mais antigo, confira à mão.");
                        Registrar($"🔄 Robô voltou (parado desde {quando}, {faz}).");
                    }
                }
            }
            catch { }
        }
        // The stamp is rewritten at most once a minute. Failures to write are ignored.
        if ((DateTime.Now - ultimoBatimento).TotalSeconds < 60) return;
        ultimoBatimento = DateTime.Now;
        try
        {
            Directory.CreateDirectory(Pasta);
            File.WriteAllText(ArqVivo, Agora().ToString());
        }
        catch { }
    }

    /// <summary>Há escolha ou confirmação de tarefas aguardando resposta (até 10 min).</summary>
    private bool TemTarefaPendente => tarefasPendentes.Values.Any(p => DateTime.Now - p.Em < TimeSpan.FromMinutes(10));

    /// <summary>
    /// Builds one line per task from its day, client and action summaries, adding "(desativada)"
    /// for inactive tasks.
    /// </summary>
    private static string DescreverTarefa(Tarefas.Tarefa t) =>
        $"{t.Nome} — {t.ResumoDia().ToLowerInvariant()}, {t.ResumoCliente().ToLowerInvariant()} — {t.ResumoAcoes()}" +
        (t.Ativa ? "" : " (desativada)");

    /// <summary>Tarefas citadas pelo nome: a frase inteira igual ao nome ou todas as palavras
    /// principais contidas nele.</summary>
    internal static List<Tarefas.Tarefa> TarefasCitadas(List<Tarefas.Tarefa> todas, IEnumerable<string> citados)
    {
        var ditos = new List<Tarefas.Tarefa>();
        foreach (string cruc in citados)
        {
            // Each citation is normalized, then split into words. Words shorter than three letters
            // and filler words are dropped. A citation whose remaining words are resumo and
            // pedidos matches every task name containing both.
            string p = InterpretadorPedido.Norm(cruc).Trim();
            if (p.Length == 0) continue;
            var palavras = Regex.Split(p, "[^a-z0-9]+")
                .Where(w => w.Length >= 3 && w is not ("tarefa" or "tarefas" or "das" or "dos" or "para" or "com"))
                .ToArray();
            foreach (Tarefas.Tarefa t in todas)
            {
                string tn = InterpretadorPedido.Norm(t.Nome);
                // A citation made only of filler words has no words left, so only an exact name
                // match counts. Results are kept in citation order without duplicates.
                if ((tn == p || (palavras.Length > 0 && palavras.All(w => tn.Contains(w)))) && !ditos.Contains(t))
                    ditos.Add(t);
            }
        }
        return ditos;
    }

    /// <summary>Comando de tarefas do responsável: lista, escolhe pelo número ou nome, ou
    /// pergunta quais executar; a execução sempre passa por confirmação.</summary>
    private bool TarefasResp(Conversas cv, ComandoResp cmd, string texto)
    {
        string chat = cv.Id;
        List<Tarefas.Tarefa> todas = ListarTarefasFn();
        if (todas.Count == 0)
        {
            EnviarPara(chat, "Responsável", "📋 Não há tarefas cadastradas (Ferramentas → Tarefas).");
            return true;
        }

        // 1) A Inteligência resolveu: segue o plano dela.
        JObject plano = cmd.Consulta;
        string norm = InterpretadorPedido.Norm(texto);
        // plano may be null, and the null-conditional access makes every field read empty in that
        // case.
        string acao = InterpretadorPedido.Norm(Txt(plano?["acao"]));
        // The request is list-only when the plan's action starts with ver or list, or when the
        // text asks which tasks exist without any execution verb.
        bool soListar = acao.StartsWith("ver") || acao.StartsWith("list") ||
                        (Regex.IsMatch(norm, @"\b(quais|qual|lista\w*|mostra\w*|que tarefas)\b") &&
                         !Regex.IsMatch(norm, @"\b(exec\w*|rod[ae]\w*|fa[cz]\w*|faca|inicia\w*|dispar\w*)\b"));
        bool todas2 = Txt(plano?["todos"]) == "true" || Txt(plano?["todas"]) == "true" || Regex.IsMatch(norm, @"\b(todas|todos)\b");
        var citados = new List<string>();
        // The plan's tarefas field may be an array of names or a single string.
        if (plano?["tarefas"] is JArray jarr) citados.AddRange(jarr.Select(Txt).Where(x => x.Length > 0));
        else { string um = Txt(plano?["tarefas"]); if (!string.IsNullOrEmpty(um)) citados.Add(um); }
        if (soListar)
        {
            EnviarPara(chat, "Responsável", "📋 Tarefas cadastradas:\n" +
                string.Join("\n", todas.Select((t, i) => $"{i + 1}. {DescreverTarefa(t)}")) +
                "\n\nPara rodar: \"executa a tarefa 2\" ou \"executa todas as tarefas\".");
            return true;
        }

        // 2) Dedução local: número ("tarefa 2") + citação por nome ("o resumo dos pedidos").
        var escolhidas = new List<Tarefas.Tarefa>();
        // Matches phrases such as "tarefa 2" or "tarefas no 3" and takes the 1-based position. A
        // number outside the list is ignored.
        foreach (Match nn in Regex.Matches(norm, @"\btarefas? (?:n[o]? )?(\d{1,2})\b"))
        {
            if (int.TryParse(nn.Groups[1].Value, out int n) && n >= 1 && n <= todas.Count &&
                !escolhidas.Contains(todas[n - 1]))
                escolhidas.Add(todas[n - 1]);
        }
        foreach (Tarefas.Tarefa t in TarefasCitadas(todas, citados))
            if (!escolhidas.Contains(t)) escolhidas.Add(t);
        // "Todas" applies only when nothing specific was picked, and it takes only active tasks.
        if (todas2 && escolhidas.Count == 0) escolhidas = todas.Where(t => t.Ativa).ToList();

        if (escolhidas.Count == 0)
        {
            // Nada casou de forma inequívoca: lista e pergunta (resposta livre do Responsável).
            tarefasPendentes[chat] = new TarefasPendentes(todas, new List<Tarefas.Tarefa>(), false, DateTime.Now);
            EnviarPara(chat, "Responsável", "📋 Quais tarefas eu executo?\n" +
                string.Join("\n", todas.Select((t, i) => $"{i + 1}. {DescreverTarefa(t)}")) +
                "\n\nResponda com os números (ex.: 1 e 3), o nome, ou *todas*. Para desistir: *não*.");
            return true;
        }

        PerguntarConfirmarTarefas(chat, todas, escolhidas);
        return true;
    }

    /// <summary>Guarda as tarefas escolhidas e pede ao responsável SIM/NÃO antes de executar.</summary>
    private void PerguntarConfirmarTarefas(string chat, List<Tarefas.Tarefa> opcoes, List<Tarefas.Tarefa> escolhidas)
    {
        // This replaces any pending state for the chat and restarts its ten-minute window. Tasks
        // run only after a later SIM.
        tarefasPendentes[chat] = new TarefasPendentes(opcoes, escolhidas, true, DateTime.Now);
        // The extra notice is added only when ExecutorTarefas reports a task already running.
        string aviso = Tarefas.ExecutorTarefas.Executando
            ? "\n⏳ Já tem uma tarefa rodando agora; a minha espera ela terminar." : "";
        EnviarPara(chat, "Responsável",
            "🤔 Vou executar " + (escolhidas.Count == 1 ? "esta tarefa" : $"estas {escolhidas.Count} tarefas") + " agora:\n" +
            string.Join("\n", escolhidas.Select((t, i) => $"{i + 1}. {DescreverTarefa(t)}")) +
            aviso + "\n\nConfirma? Responda *SIM* para executar ou *NÃO* para cancelar.");
        Registrar($"Responsável pediu para executar tarefa(s): " + string.Join(", ", escolhidas.Select(t => t.Nome)) + " → perguntei se confirma.");
    }

    /// <summary>Trata o SIM/NÃO de uma confirmação pendente ou a escolha livre das tarefas
    /// (números, nome ou todas). Pendências valem por 10 minutos.</summary>
    private async Task<bool> ResponderTarefasPendente(string chat, string texto)
    {
        if (!tarefasPendentes.TryGetValue(chat, out TarefasPendentes pend)) return false;
        // An expired pending entry is discarded, and the message is left for other handlers.
        if (DateTime.Now - pend.Em > TimeSpan.FromMinutes(10)) { tarefasPendentes.Remove(chat); return false; }
        string n = InterpretadorPedido.Norm(texto).Trim();

        // The refusal is checked first, so NÃO cancels in both the confirming and the choosing
        // state.
        if (RxNaoTarefa.IsMatch(n))
        {
            tarefasPendentes.Remove(chat);
            EnviarPara(chat, "Responsável", "👍 Tudo bem, não executei nenhuma tarefa.");
            Registrar("Responsável desistiu de executar as tarefas.");
            return true;
        }

        if (pend.Confirmando)
        {
            // A reply that is not SIM leaves the confirmation pending and returns false.
            if (!RxSimTarefa.IsMatch(n)) return false; // a mensagem nova talvez seja outro comando
            tarefasPendentes.Remove(chat);
            await ExecutarTarefasEscolhidas(chat, pend.Escolhidas);
            return true;
        }

        // Resposta livre do Responsável: "1 e 3", "todas", "agendamento do dia", "Resumo dos pedidos".
        var escolh = new List<Tarefas.Tarefa>();
        // Only a whole-message "all" counts, and it selects only active tasks.
        if (Regex.IsMatch(n, @"^\W*(todas|todos|todas elas|tudo)\W*$"))
            escolh = pend.Opcoes.Where(t => t.Ativa).ToList();
        else if (Regex.IsMatch(n, @"^[\d\s,e;.+&]+$"))
        {
            foreach (Match m in Regex.Matches(n, @"\d{1,2}"))
            {
                int k = int.Parse(m.Value);
                if (k >= 1 && k <= pend.Opcoes.Count && !escolh.Contains(pend.Opcoes[k - 1]))
                    escolh.Add(pend.Opcoes[k - 1]);
            }
        }
        else if (n.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length <= 8)
            escolh = TarefasCitadas(pend.Opcoes, Regex.Split(n, @"\s+e\s+|[,;]").Select(x => x.Trim()));
        // When nothing matched, the message is left for other handlers and the pending choice
        // stays.
        if (escolh.Count == 0) return false;
        // A free choice always goes back through confirmation and never runs tasks directly.
        PerguntarConfirmarTarefas(chat, pend.Opcoes, escolh);
        return true;
    }

    private async Task ExecutarTarefasEscolhidas(string chat, List<Tarefas.Tarefa> escolhidas)
    {
        if (Tarefas.ExecutorTarefas.Executando)
            EnviarPara(chat, "Responsável", "⏳ Já tem uma tarefa rodando; espero ela terminar para começar.");
        else
            EnviarPara(chat, "Responsável", "▶\uFE0F Executando " + (escolhidas.Count == 1 ? "a tarefa" : $"as {escolhidas.Count} tarefas") + "… aviso quando terminar.");
        var sb = new StringBuilder();
        bool tudoOk = true;
        foreach (Tarefas.Tarefa t in escolhidas)
        {
            bool ok; string msg;
            // An exception in one task is turned into a failure, so the remaining tasks still run.
            try { (ok, msg) = await ExecutarTarefaFn(t); } catch (Exception ex) { ok = false; msg = "erro: " + ex.Message; }
            tudoOk &= ok;
            // Each task's message is cut to 700 characters plus an ellipsis before it goes into
            // the report.
            sb.Append($"{(ok ? "✅" : "⚠\uFE0F")} {t.Nome}\n{(msg.Length > 700 ? msg[..700] + "…" : msg)}\n\n");
            Registrar($"Tarefa \"{t.Nome}\" executada a pedido do responsável: {(ok ? "ok" : "com erros")}.");
        }
        // All task results are sent in one final message after the loop, headed by a single
        // overall status.
        EnviarPara(chat, "Responsável", (tudoOk ? "✅ Terminei.\n\n" : "⚠\uFE0F Terminei, mas teve erro (o histórico está em Ferramentas → Tarefas).\n\n") + sb.ToString().Trim());
    }

    /// <summary>Recalcula o estado do Webhook WhatsApp e reaplica o que estiver pronto.</summary>
    public void AplicarWebhook() => host.AplicarWebhook();

    /// <summary>Estado calculado do Webhook WhatsApp.</summary>
    public WebhookEstado EstadoWebhook => host.EstadoWebhook;

    /// <summary>URL pública do webhook: endereço + "/whapi/" + segredo. Sem endereço ou
    /// segredo, devolve string vazia.</summary>
    public static string UrlDoWebhook(string endereco, string segredo)
    {
        // Trailing slashes are trimmed, so "host/" with the secret "abc" gives "host/whapi/abc".
        // An empty address or secret yields "".
        string ep = (endereco ?? "").Trim().TrimEnd('/');
        if (ep.Length == 0 || segredo.Length == 0) return "";
        return ep + "/whapi/" + segredo;
    }
}
