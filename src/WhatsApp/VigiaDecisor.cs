using System;
using System.Collections.Generic;

namespace BrinoNor.WhatsApp;

/// <summary>O estado do programa em um instante do vigia — tudo medido em milissegundos.</summary>
internal sealed record LeituraDoVigia(
    DateTime Agora,
    long MsDesdeUltimaVolta, long MsSemPulsoDaTela,
    long MsFilaDoPool, long TarefasNaFila,
    bool Lendo, long MsLendo, string EtapaLeitura,
    long MsDesdeLeituraOk, string UltimoErroLeitura, bool ConsultaLigada,
    bool IaAgindo, long MsIaAgindo, string EtapaIa,
    bool WebhookDeveriaOuvir, bool WebhookOuvindo, string WebhookErro,
    DateTime UltimoAviso);

/// <summary>Uma frase do vigia: a linha deixada no LOG.TXT e, se for o caso, uma ação automática.</summary>
internal sealed record DecisaoDoVigia(string Linha, AcaoDoVigia? Acao = null);

/// <summary>
/// O cérebro do vigia: recebe uma <see cref="LeituraDoVigia"/> e devolve as frases
/// que devem entrar no LOG — e o que o vigia deve fazer sozinho.
///
/// Não depende de nada de Windows: recebe a leitura, responde as frases e guarda o histórico dos avisos
/// (quando o último deu, para não repetir todo minuto).
/// </summary>
internal sealed class VigiaDecisor
{
    // Intervalos para repetir os avisos e para o resumo.
    private static readonly TimeSpan RepetirTela = TimeSpan.FromMinutes(1);
    private static readonly TimeSpan RepetirLeitura = TimeSpan.FromMinutes(10);
    private static readonly TimeSpan RepetirIa = TimeSpan.FromMinutes(10);
    private static readonly TimeSpan RepetirPool = TimeSpan.FromMinutes(10);
    private static readonly TimeSpan Resumo = TimeSpan.FromMinutes(30);

    /// <summary>Depois de uma parada, o programa volta aos poucos e os atrasos da volta não devem virar “travamento”: nada é julgado durante este tempo.</summary>
    private static readonly TimeSpan SilencioDepoisDeParar = TimeSpan.FromSeconds(60);

    // Limiares: acima, o problema está acontecendo; quem cruza primeiro dispara o aviso.
    internal const long TelaPresaMs = 8_000;
    internal const long LeituraPresaMs = 180_000;
    internal const long SemLeituraOkMs = 120_000;
    internal const long IaLongaMs = 600_000;
    internal const long PoolLentoMs = 5_000;
    internal const long ParadoMs = 45_000;

    // O que o vigia lembra entre uma volta e outra: os avisos já dados (dar de novo só depois de um intervalo)
    // e desde quando a tela não responde.
    private bool telaPresa = false;
    private bool semLeitura = false;
    private bool iaLonga = false;
    private DateTime telaDesde = DateTime.MinValue;
    private DateTime telaUltimoAviso = DateTime.MinValue;
    private DateTime semLeituraUltimoAviso = DateTime.MinValue;
    private DateTime iaUltimoAviso = DateTime.MinValue;
    private DateTime poolUltimoAviso = DateTime.MinValue;
    private DateTime leituraUltimaAcao = DateTime.MinValue;
    private DateTime webhookUltimaAcao = DateTime.MinValue;
    private DateTime resumoUltimo = DateTime.MinValue;

    /// <summary>Até quando o vigia só observa, sem julgar nem agir — logo depois de uma parada longa.</summary>
    private DateTime silencioAte = DateTime.MinValue;

    private int webhookParadoVoltas = 0;   // 5 voltas seguidas parado = aviso + tenta reabrir
    private int webhookTentativas = 0;     // depois de 3 tentativas passa de 5 em 5 min para de hora em hora

    // Voltas seguidas com o relógio de consulta desligado: com duas, o vigia religa.
    private int consultaDesligadaVoltas = 0;

    /// <summary>Julga esta leitura e diz o que o vigia deve dizer e fazer:
    /// <see cref="DecisaoDoVigia.Linha"/> é o que vai para o LOG.TXT, linha por linha.</summary>
    public List<DecisaoDoVigia> Avaliar(LeituraDoVigia l)
    {
        var frases = new List<DecisaoDoVigia>();

        // The first reading starts the summary clock, so the first summary comes 30 min after the
        // watchdog starts rather than at once.
        if (resumoUltimo == default) resumoUltimo = l.Agora;

        // O programa parou de rodar: o relógio do vigia não andou desde a volta passada.
        if (l.MsDesdeUltimaVolta >= ParadoMs)
        {
            frases.Add(new DecisaoDoVigia($"💤 O programa ficou cerca de {Dur(l.MsDesdeUltimaVolta)} sem rodar (o Windows suspendeu/hibernou o computador, ou ele travou por inteiro). Nesse tempo nada foi lido; as mensagens que chegaram são buscadas agora."));
            // Clearing the flags drops their matching "voltou" lines; if a problem persists after
            // the silence, it is announced again as new.
            telaPresa = semLeitura = iaLonga = false;
            // Judgement is suspended for 60 s from this reading, so a 50 s pause at 10:00:00 mutes
            // everything until 10:01:00.
            silencioAte = l.Agora + SilencioDepoisDeParar;
            // Returning here skips every other check and leaves the webhook and poll counters
            // untouched; they resume after the silence window.
            return frases;            // uma volta grande não julga a tela nem mais nada: os números não são deste tempo
        }

        if (l.Agora < silencioAte)    // o programa acabou de voltar de uma parada: julgar agora só fabrica aviso falso
            return frases;

        // Tela presa: o relógio funcionando mas sem pulso da tela há vários segundos.
        if (l.MsSemPulsoDaTela >= TelaPresaMs)
        {
            if (!telaPresa)
            {
                telaPresa = true;
                // telaDesde is backdated by the measured gap, so a first warning at 10:00:09 with
                // 9000 ms silent sets it to 10:00:00, and later durations count from there.
                telaDesde = l.Agora.AddMilliseconds(-l.MsSemPulsoDaTela);
                telaUltimoAviso = l.Agora;
                frases.Add(new DecisaoDoVigia($"⚠ A tela do programa ficou {Dur(l.MsSemPulsoDaTela)} sem responder{Onde(l)}. Enquanto ela está presa, nada é lido nem respondido."));
            }
            else if (l.Agora - telaUltimoAviso >= RepetirTela)
            {
                telaUltimoAviso = l.Agora;
                frases.Add(new DecisaoDoVigia("⚠ A tela continua sem responder, já faz " + Dur((long)(l.Agora - telaDesde).TotalMilliseconds) + Onde(l) + "."));
            }
            // Leaving early also freezes the webhook counters and the console-off count for these
            // rounds.
            return frases;            // enquanto a tela está presa, o resto do relato só vira ruído
        }
        // Recovery needs the gap to fall below PoolLentoMs (5 s), not below TelaPresaMs (8 s); a
        // gap between 5 and 8 s keeps telaPresa set without warning or reporting recovery.
        if (telaPresa && l.MsSemPulsoDaTela < PoolLentoMs)
        {
            telaPresa = false;
            frases.Add(new DecisaoDoVigia("✅ A tela voltou a responder (ficou presa por " + Dur((long)(l.Agora - telaDesde).TotalMilliseconds) + ")."));
        }

        // Leitura de mensagens presa há muito tempo: pede para liberar.
        if (l.Lendo && l.MsLendo >= LeituraPresaMs && l.Agora - leituraUltimaAcao >= TimeSpan.FromSeconds(30))
        {
            leituraUltimaAcao = l.Agora;
            frases.Add(new DecisaoDoVigia($"⚠ A leitura das mensagens do WhatsApp estava presa há {Dur(l.MsLendo)}{(l.EtapaLeitura.Length > 0 ? " na etapa «" + l.EtapaLeitura + "»" : "")}; liberei para tentar de novo.", AcaoDoVigia.LiberarLeitura));
        }
        // O relógio que consulta o WhatsApp desligado por duas voltas seguidas: avisa e religa.
        else if (!l.Lendo && !l.ConsultaLigada)
        {
            consultaDesligadaVoltas++;
            // The count only grows on rounds where both reading and polling are off; a round with
            // reading active leaves it as is, and the 30 s gap is shared with the stuck-read
            // release.
            if (consultaDesligadaVoltas >= 2 && l.Agora - leituraUltimaAcao >= TimeSpan.FromSeconds(30))
            {
                leituraUltimaAcao = l.Agora;
                consultaDesligadaVoltas = 0;
                frases.Add(new DecisaoDoVigia("⚠ O relógio que consulta o WhatsApp estava desligado; liguei de novo.", AcaoDoVigia.ReligarConsulta));
            }
        }
        // Any round with polling on restarts the count, so two consecutive off rounds are needed.
        if (l.ConsultaLigada) consultaDesligadaVoltas = 0;

        // Nenhuma leitura termina com sucesso há tempo, com a consulta ligada: avisa.
        if (!l.ConsultaLigada || l.Lendo ? false : l.MsDesdeLeituraOk >= SemLeituraOkMs)
        {
            if (!semLeitura || l.Agora - semLeituraUltimoAviso >= RepetirLeitura)
            {
                semLeitura = true;
                semLeituraUltimoAviso = l.Agora;
                frases.Add(new DecisaoDoVigia($"⚠ Faz {Dur(l.MsDesdeLeituraOk)} que nenhuma leitura de mensagens termina com sucesso{(l.UltimoErroLeitura.Length > 0 ? " (último erro: " + l.UltimoErroLeitura + ")" : "")}. Se a internet está boa, veja se o número ainda está conectado no Whapi."));
            }
        }
        else if (semLeitura && l.MsDesdeLeituraOk >= 0 && l.MsDesdeLeituraOk < 30_000)
        {
            semLeitura = false;
            frases.Add(new DecisaoDoVigia("✅ A leitura de mensagens voltou a funcionar."));
        }

        // IA respondendo há muito tempo na MESMA leitura: as mensagens novas do cliente esperam ela terminar.
        if (l.IaAgindo && l.MsIaAgindo >= IaLongaMs)
        {
            if (!iaLonga || l.Agora - iaUltimoAviso >= RepetirIa)
            {
                iaLonga = true;
                iaUltimoAviso = l.Agora;
                frases.Add(new DecisaoDoVigia($"⚠ A IA está há {Dur(l.MsIaAgindo)} na mesma leitura{(l.EtapaIa.Length > 0 ? " (" + l.EtapaIa + ")" : "")}. As mensagens novas esperam ela terminar."));
            }
        }
        else if (iaLonga && !l.IaAgindo)
        {
            iaLonga = false;
            frases.Add(new DecisaoDoVigia("✅ A IA terminou aquela leitura demorada."));
        }

        // Fila do pool lenta: as tarefas em segundo plano demoram para começar.
        if (l.MsFilaDoPool >= PoolLentoMs && l.Agora - poolUltimoAviso >= RepetirPool)
        {
            poolUltimoAviso = l.Agora;
            frases.Add(new DecisaoDoVigia($"⚠ As tarefas em segundo plano do programa estão demorando {Dur(l.MsFilaDoPool)} para começar ({l.TarefasNaFila} esperando). Isso atrasa a internet e o banco."));
        }

        // Webhook parado por 5 voltas quando deveria ouvir: reabre (de 5 em 5 min nas 3 primeiras tentativas,
        // depois de hora em hora).
        if (l.WebhookDeveriaOuvir && !l.WebhookOuvindo)
        {
            webhookParadoVoltas++;
            // After the third attempt the gap grows to one hour; webhookTentativas is reset only
            // when the webhook listens again or is not meant to.
            var espera = webhookTentativas < 3 ? TimeSpan.FromMinutes(5) : TimeSpan.FromHours(1);
            // Five consecutive stopped rounds are required before each attempt, and the first
            // attempt also waits only on webhookUltimaAcao, which starts at MinValue.
            if (webhookParadoVoltas >= 5 && l.Agora - webhookUltimaAcao >= espera)
            {
                webhookUltimaAcao = l.Agora;
                webhookTentativas++;
                frases.Add(new DecisaoDoVigia("⚠ O receptor do webhook estava parado" + (l.WebhookErro.Length > 0 ? " (" + l.WebhookErro + ")" : "") + "; tentei ligar de novo.", AcaoDoVigia.ReabrirWebhook));
            }
        }
        else
        {
            webhookParadoVoltas = 0;
            // Also runs when the webhook is not meant to listen, so turning it off clears the
            // back-off.
            webhookTentativas = 0;    // recuperado: da próxima queda tenta de novo na cadência rápida
        }

        // A vista de cima a cada 30 min.
        if (l.Agora - resumoUltimo >= Resumo)
        {
            resumoUltimo = l.Agora;
            frases.Add(new DecisaoDoVigia(ResumoDe(l)));
        }

        return frases;
    }

    /// <summary>
    /// Returns an empty string when nothing is active, otherwise a leading space and parenthesised
    /// stages joined by "; ".
    /// </summary>
    private static string Onde(LeituraDoVigia l)
    {
        var partes = new List<string>();
        if (l.Lendo && l.EtapaLeitura.Length > 0) partes.Add("leitura do WhatsApp: " + l.EtapaLeitura);
        if (l.IaAgindo && l.EtapaIa.Length > 0) partes.Add("IA: " + l.EtapaIa);
        return partes.Count == 0 ? "" : " (" + string.Join("; ", partes) + ")";
    }

    private static string ResumoDe(LeituraDoVigia l)
    {
        // A negative value marks that no read has succeeded yet.
        string leitura = l.MsDesdeLeituraOk < 0 ? "ainda sem leitura" : $"última leitura há {Dur(l.MsDesdeLeituraOk)}";
        string ia = l.IaAgindo ? $"IA lendo há {Dur(l.MsIaAgindo)}" : "IA livre";
        string webhook = !l.WebhookDeveriaOuvir ? "webhook desligado"
            : !l.WebhookOuvindo ? "webhook PARADO"
            : l.UltimoAviso == default ? "webhook ouvindo, sem avisos ainda"
            : $"webhook ouvindo (último aviso {l.UltimoAviso:dd/MM HH:mm:ss})";
        // "tela ok" is safe to print because the summary is unreachable while the screen is judged
        // stuck.
        return $"📡 Vigia: tela ok · {leitura} · {ia} · {webhook} · fila de tarefas {l.TarefasNaFila}.";
    }

    internal static string Dur(long ms)
    {
        // Negative input is clamped to 0; values are truncated, never rounded.
        long s = Math.Max(0, ms) / 1000;
        if (s < 120) return s + " s";
        // Minutes are used up to two hours: 7199 s gives "119 min", 7200 s gives "2 h 0 min".
        if (s < 3600 * 2) return (s / 60) + " min";
        return $"{s / 3600} h {(s % 3600) / 60} min";
    }
}
