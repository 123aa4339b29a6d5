/*
 * Keeps scheduled tasks in MySQL. Each task is stored as JSON in Dados, next to columns for the
 * active flag and execution control, and those columns override the JSON when tasks are read back.
 * Listar and Salvar create the tables on first use. Around a scheduled run, Reservar claims the
 * day's slot across machines, and Registrar then logs the outcome and stamps the task.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Data;
using static BrinoNor.Conf.Config;

namespace BrinoNor.Tarefas
{
    public static class BancoTarefas
    {
        /// <summary>
        /// Set only when table creation succeeds, so a failed attempt is retried on the next call
        /// instead of being remembered.
        /// </summary>
        static bool TabelasProntas;

        /// <summary>As tabelas são auto-criadas no primeiro uso.</summary>
        public static bool CriarTabelas()
        {
            if (TabelasProntas) return true;
            TabelasProntas = MySql.WriteMySql(
              "CREATE TABLE IF NOT EXISTS tarefas ( Id INT AUTO_INCREMENT PRIMARY KEY, Nome VARCHAR(120) NOT NULL DEFAULT '', Ativa TINYINT(1) NOT NULL DEFAULT 1, Dados TEXT NOT NULL, UltimaExecucao DATETIME NULL, UltimoResultado TEXT NULL, ExecutandoPor VARCHAR(64) NOT NULL DEFAULT '');" +
              "CREATE TABLE IF NOT EXISTS tarefas_log ( Id INT AUTO_INCREMENT PRIMARY KEY, IdTarefa INT NOT NULL, DataHora DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, Ok TINYINT(1) NOT NULL DEFAULT 1, Mensagem TEXT NOT NULL, INDEX (IdTarefa), INDEX (DataHora));", 0);
            return TabelasProntas;
        }

        /// <summary>Todas as tarefas (ativas ou não), com o controle de execução casado.</summary>
        public static List<Tarefa> Listar()
        {
            List<Tarefa> lista = new List<Tarefa>();
            if (!CriarTabelas()) return lista;

            // Nome is not read here because it comes back inside the JSON. The coalesce turns a
            // NULL UltimoResultado into ''.
            DataTable dt = MySql.ReadMySql("select Id,Ativa,Dados,UltimaExecucao,coalesce(UltimoResultado,'') 'UltimoResultado' from tarefas order by Nome", 0);
            // A result with no columns is taken as nothing read, giving an empty list.
            if (dt.Columns.Count == 0) return lista;

            foreach (DataRow row in dt.Rows)
            {
                Tarefa t;
                try { t = Newtonsoft.Json.JsonConvert.DeserializeObject<Tarefa>(row["Dados"]?.ToString() ?? ""); }
                catch { t = null; }
                // Rows whose JSON fails to parse or parses to null are skipped silently.
                if (t == null) continue;

                // Id, UltimaExecucao and UltimoResultado exist only in columns, the last two being
                // JsonIgnore. Ativa comes from the column because AlterarAtiva updates only the
                // column.
                t.Id = Convert.ToInt32(row["Id"]);
                t.Ativa = Convert.ToBoolean(row["Ativa"]);
                t.UltimaExecucao = row["UltimaExecucao"] is DateTime data ? data : (DateTime?)null;
                t.UltimoResultado = row["UltimoResultado"]?.ToString() ?? "";
                // HorarioDe indexes Dias by DayOfWeek (0–6). A missing or wrong-length array
                // becomes seven false values, meaning no scheduled day.
                if (t.Dias == null || t.Dias.Length != 7) t.Dias = new bool[7];
                lista.Add(t);
            }
            return lista;
        }

        /// <summary>Grava (insert se Id = 0) e guarda o Id gerado na própria tarefa.</summary>
        public static bool Salvar(Tarefa t)
        {
            if (!CriarTabelas()) return false;
            string json = Tela.Sql(Newtonsoft.Json.JsonConvert.SerializeObject(t));
            string nome = Tela.Sql(t.Nome);

            if (t.Id == 0)
            {
                long novo = MySql.WriteMySqlGetId(
                  $"insert into tarefas(Nome,Ativa,Dados) values('{nome}',{t.Ativa},'{json}');", 1);
                // A non-positive id counts as failure and leaves t.Id at 0, so the next Salvar
                // inserts again.
                if (novo <= 0) return false;
                t.Id = (int)novo;
                return true;
            }
            return MySql.WriteMySql(
              $"update tarefas set Nome='{nome}',Ativa={t.Ativa},Dados='{json}' where Id={t.Id};", 1);
        }

        /// <summary>
        /// Log rows go too. Historico's left join labels any log row without a task as
        /// "(excluída)".
        /// </summary>
        public static bool Excluir(int id) =>
            MySql.WriteMySql($"delete from tarefas where Id={id}; delete from tarefas_log where IdTarefa={id};", 1);

        public static void AlterarAtiva(int id, bool ativa) =>
            MySql.WriteMySql($"update tarefas set Ativa={ativa} where Id={id};", 0);

        /// <summary>Rede de segurança entre PCs: só um reserva o disparo do horário.</summary>
        public static bool Reservar(int id, DateTime horario)
        {
            try
            {
                using (MySqlConnection db = new MySqlConnection(MySql.ender_mysql))
                {
                    db.Open();
                    // The claim is this conditional update. It matches only an active task not run
                    // since midnight of horario's date. If another PC already stamped 19:00 that
                    // day, this update matches 0 rows and returns false.
                    using (MySqlCommand cmd = new MySqlCommand(
                      @"update tarefas set UltimaExecucao = @agora, ExecutandoPor = @pc
                     where Id = @id and Ativa = 1
                       and (UltimaExecucao is null or UltimaExecucao < @inicioDia)", db))
                    {
                        cmd.Parameters.AddWithValue("@agora", DateTime.Now);
                        cmd.Parameters.AddWithValue("@pc", BrinoNor.Conf.Config.OpçaoAcess.IdUnico.ToString());
                        cmd.Parameters.AddWithValue("@id", id);
                        // The start of horario's own day is used, not the current time.
                        cmd.Parameters.AddWithValue("@inicioDia", horario.Date);
                        return cmd.ExecuteNonQuery() == 1;
                    }
                }
            }
            catch { return false; }
        }

        public static void Registrar(int id, bool ok, string mensagem)
        {
            // The log keeps up to 4000 characters, and the task row keeps a 300-character summary.
            // A 500-character message becomes "ERRO: " plus 300 characters plus "...".
            string msg = Tela.Sql(mensagem.Length > 4000 ? mensagem.Substring(0, 4000) : mensagem);
            string resumo = Tela.Sql((ok ? "OK: " : "ERRO: ") + (mensagem.Length > 300 ? mensagem.Substring(0, 300) + "..." : mensagem));
            // One call runs the log insert, the task update and a purge of log rows older than 60
            // days. UltimaExecucao is overwritten with the finish time, replacing Reservar's start
            // time.
            MySql.WriteMySql(
              $"insert into tarefas_log(IdTarefa,Ok,Mensagem) values({id},{ok},'{msg}');" +
              $"update tarefas set UltimoResultado='{resumo}',UltimaExecucao='{DateTime.Now:yyyy-MM-dd HH:mm:ss}' where Id={id};" +
              "delete from tarefas_log where DataHora < adddate(now(), interval -60 day);", 0);
        }

        /// <summary>Últimas execuções de uma tarefa (ou de todas, com idTarefa = 0).</summary>
        public static DataTable Historico(int idTarefa = 0)
        {
            // Any id of 0 or less leaves the filter off, so all tasks are listed.
            string filtro = idTarefa > 0 ? $" where l.IdTarefa = {idTarefa}" : "";
            // Returns the newest 200 entries by log Id.
            return MySql.ReadMySql(
              "select l.DataHora,coalesce(t.Nome,'(excluída)') 'Tarefa',l.Ok,l.Mensagem from tarefas_log l left join tarefas t on l.IdTarefa = t.Id"
              + filtro + " order by l.Id desc limit 200", 0);
        }
    }
}
