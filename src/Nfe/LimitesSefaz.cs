using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace BrinoNor.Nfe
{
    /// <summary>Limites da SEFAZ para não bloquear o emissor por consumo indevido.
    /// O controle vale entre os computadores, no banco, e o registro antigo é apagado depois de 2 dias.</summary>
    public static class LimitesSefaz
    {
        /// <summary>O que fazer depois de uma consulta, devolvido por DepoisDaDistribuicao. NSU é o ponto
        /// em que a próxima consulta pela distribuição DF-e começa.</summary>
        public readonly record struct Proxima(int Minutos, long Nsu, string Motivo);

        // Retornos da distribuição: 137 sem documento novo, 138 trouxe documentos, 656 consumo indevido,
        // 589 NSU maior que o da SEFAZ.
        public const int UmaHoraComFolga = 65;

        /// <summary>Consultas pela chave de acesso por emissor em uma hora.</summary>
        public const int ConsultasPelaChavePorHora = 18;
        /// <summary>Consultas da mesma chave em uma hora.</summary>
        public const int ConsultasDaMesmaChavePorHora = 6;

        /// <summary>
        /// Keys with an 'evento_erro' record whose Ate deadline is still ahead, meaning they are
        /// still waiting out their pause.
        /// </summary>
        public const string ChavesEsperandoEvento = "select Chave from sefaz_consultas where Servico = 'evento_erro' and Ate > now()";

        /// <summary>
        /// A predicate meant to be placed inside a query that reads the usuarios table, since it
        /// refers to usuarios.cpf_cnpj.
        /// </summary>
        public const string CnpjEventoEmPausa = "exists (select 1 from sefaz_consultas s where s.Cnpj = usuarios.cpf_cnpj and s.Servico = 'evento_pausa' and s.Ate > now())";

        /// <summary>Do retorno da distribuição DF-e, quantos minutos esperar até a próxima consulta,
        /// o NSU a usar e o porquê.</summary>
        public static LimitesSefaz.Proxima DepoisDaDistribuicao(int cStat, long enviado, string ultNsuDevolvido, string maxNsuDevolvido)
        {
            // Null, blank or non-numeric NSU text becomes -1. That is below any sent NSU, so
            // maiorNsu falls back to the sent value.
            bool planouUlt = long.TryParse((ultNsuDevolvido ?? "").Trim(), out var ult);
            bool planouMax = long.TryParse((maxNsuDevolvido ?? "").Trim(), out var max);
            long ultNsu = planouUlt ? ult : -1;
            long maxNsu = planouMax ? max : -1;
            // A próxima consulta começa no maior NSU entre o enviado e o último devolvido.
            long maiorNsu = ultNsu >= enviado ? ultNsu : enviado;
            if (cStat > 0)
            {
                switch (cStat)
                {
                    case 138:
                        // Tem documento. Se o MaxNSU ainda está à frente, o lote seguinte sai já.
                        if (maxNsu > maiorNsu) return new Proxima(1, maiorNsu, "ainda tem documentos na SEFAZ: pede o lote seguinte");
                        return new Proxima(UmaHoraComFolga, maiorNsu, "chegou ao último documento: 1 hora sem consultar");
                    case 137:
                        return new Proxima(UmaHoraComFolga, maiorNsu, "nenhum documento novo: 1 hora sem consultar");
                    case 656:
                        // Consumo indevido: espera 1 hora antes de consultar de novo.
                        return new Proxima(UmaHoraComFolga, ultNsu > 0 ? ultNsu : enviado, "consumo indevido: bloqueado por 1 hora");
                    case 589:
                        // NSU maior que o da SEFAZ: usa o MaxNSU devolvido se for menor que o enviado.
                        return new Proxima(UmaHoraComFolga, maxNsu >= 0 && maxNsu < enviado ? maxNsu : enviado, "NSU maior que o da SEFAZ");
                }
            }
            // Sem cStat: não houve resposta, consulta de novo em 10 minutos. Outros retornos esperam 30.
            if (cStat <= 0)
                return new Proxima(10, enviado, "sem resposta da SEFAZ");
            // This line is reached only for positive cStat values outside 137, 138, 656 and 589.
            return new Proxima(30, enviado, $"recusa {cStat}");
        }

        /// <summary>Reserva a consulta e lê o NSU de uma vez; -1 se não conseguiu reservar.</summary>
        public static long ReservarConsultaNsu(int idUsuario)
        {
            var tb = MySql.ReadMySql(SqlReservarConsultaNsu(idUsuario), 0);
            return MySql.Error ? -1 : NsuDaReserva(tb);
        }

        /// <summary>As duas coisas em uma ida ao servidor: reservar a consulta por 10 minutos E ler o NSU.</summary>
        public static string SqlReservarConsultaNsu(int idUsuario)
        {
            // The update takes the slot only when the previous one has expired and an NSU already
            // exists. row_count() is 1 only for the computer that won, so two machines cannot
            // query at once.
            return $"update usuarios set dhProxConsulta = now() + interval 10 minute where Id = {idUsuario} and dhProxConsulta < now() and UltNsu > 0;" +
                " select row_count() as n, (select UltNsu from usuarios where Id = " + idUsuario + ") as ult";
        }

        /// <summary>O NSU lido da reserva, ou -1 se outro computador já tinha reservado.</summary>
        public static long NsuDaReserva(DataTable tb)
        {
            // A count other than 1 means the slot was already taken, the user id did not match, or
            // UltNsu was not positive.
            if (tb.Rows.Count == 0 || Convert.ToInt64(tb.Rows[0]["n"]) != 1) return -1;
            return tb.Rows[0]["ult"] == DBNull.Value ? -1 : Convert.ToInt64(tb.Rows[0]["ult"]);
        }

        /// <summary>Agenda a próxima consulta e, se vier, grava o NSU (ver SqlProximaConsultaNsu).</summary>
        public static bool ProximaConsultaNsu(int idUsuario, int minutos, long? nsu = null)
        {
            return MySql.WriteMySql(SqlProximaConsultaNsu(idUsuario, minutos, nsu), 0);
        }

        /// <summary>Agenda a próxima consulta daqui a pelo menos 1 minuto e grava o NSU quando informado.</summary>
        public static string SqlProximaConsultaNsu(int idUsuario, int minutos, long? nsu = null)
        {
            // Math.Max keeps the next query at least 1 minute away even when passed 0 or a
            // negative number. Leaving nsu null keeps the stored UltNsu.
            return $"update usuarios set {(nsu.HasValue ? $"UltNsu = {nsu}," : "")}dhProxConsulta = now() + interval {Math.Max(1, minutos)} minute where Id = {idUsuario}";
        }

        /// <summary>Consultas pela chave de acesso na última hora deste emissor, ou -1 se não deu para ler.</summary>
        public static int ConsultasPelaChaveNaUltimaHora(string cnpj)
        {
            var tb = MySql.ReadMySql(SqlConsultasPelaChave(cnpj), 0);
            return MySql.Error || tb.Rows.Count == 0 ? -1 : Convert.ToInt32(tb.Rows[0][0]);
        }

        /// <summary>Conta as consultas anotadas como serviço chave na última hora.</summary>
        public static string SqlConsultasPelaChave(string cnpj)
        {
            return $"select count(*) from sefaz_consultas where Cnpj = '{Tela.Sql(cnpj)}' and Servico = 'chave' and Quando > now() - interval 1 hour";
        }

        /// <summary>As chaves consultadas na última hora tantas vezes quanto o limite da mesma chave.</summary>
        public static string ChavesNoLimite => $"select Chave from sefaz_consultas where Servico = 'chave' and Quando > now() - interval 1 hour group by Chave having count(*) >= {ConsultasDaMesmaChavePorHora}";

        /// <summary>Quando os registros antigos foram apagados pela última vez.</summary>
        private static DateTime ultimaLimpeza = DateTime.MinValue;

        private static readonly object travaPendentes = new object();

        /// <summary>Registro de consulta; com minutos, Ate fica preenchido até esse prazo.</summary>
        public static string SqlAnotar(string cnpj, string servico, string chave = "", int minutos = 0)
        {
            // minutos of 0 or less stores a null Ate, so the row counts only by Quando and no
            // pause is set.
            return "insert into sefaz_consultas (Cnpj, Servico, Chave, Quando, Ate) values ('" + Tela.Sql(cnpj) + "', '" + Tela.Sql(servico) +
                "', '" + Tela.Sql(chave) + "', now(), " + (minutos > 0 ? $"now() + interval {minutos} minute" : "null") + ");";
        }

        public static bool Anotar(string cnpj, string servico, string chave = "", int minutos = 0)
        {
            return MySql.WriteMySql(SqlAnotar(cnpj, servico, chave, minutos), 0);
        }

        /// <summary>No máximo uma vez por hora, apaga registros com mais de 2 dias e sem prazo em aberto.</summary>
        public static void LimparAntigas()
        {
            // The timestamp lives in this process only. Each computer can still delete once per
            // hour, and the first call after startup always runs.
            if ((DateTime.Now - ultimaLimpeza).TotalMinutes < 60) return;
            ultimaLimpeza = DateTime.Now;
            // Rows with an Ate still ahead are kept even after 2 days, so long pauses are not
            // lost.
            MySql.WriteMySql("delete from sefaz_consultas where Quando < now() - interval 2 day and (Ate is null or Ate < now())", 0);
        }

        /// <summary>Comandos que não foram gravados no banco, guardados em arquivo para gravar depois.</summary>
        private static string ArquivoPendentes => Path.Combine(Global.DiretorioConfigInterno, "nsu_pendentes.txt");

        public static void GuardarPendentes(IEnumerable<string> comandos)
        {
            lock (travaPendentes)
                File.AppendAllLines(ArquivoPendentes, comandos.Select(c => Convert.ToBase64String(Encoding.UTF8.GetBytes(c))));
        }

        public static int AplicarPendentes()
        {
            lock (travaPendentes)
            {
                if (!File.Exists(ArquivoPendentes))
                    return 0;
                var sobram = new List<string>();
                int aplicados = 0;
                foreach (var linha in File.ReadAllLines(ArquivoPendentes))
                {
                    if (string.IsNullOrWhiteSpace(linha)) continue;
                    string sql;
                    // A line that cannot be decoded is not added to sobram, so it is dropped the
                    // next time the file is rewritten.
                    try { sql = Encoding.UTF8.GetString(Convert.FromBase64String(linha.Trim())); }
                    catch { continue; }
                    if (MySql.WriteMySql(sql, 0)) aplicados++;
                    else sobram.Add(linha);
                }
                // Only the commands that failed stay in the file, in their original order. If all
                // succeed, the file is removed.
                if (sobram.Count == 0) File.Delete(ArquivoPendentes);
                else File.WriteAllLines(ArquivoPendentes, sobram);
                return aplicados;
            }
        }
    }
}
