using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace BrinoNor.FenbeRo
{
    /// <summary>Ajuste de quantidade de um código na planilha.</summary>
    public sealed class AjusteOp
    {
        public int Cod { get; set; }
        public string Acao { get; set; } = "";
        public double Qtd { get; set; }
    }

    /// <summary>Uma operação de planilha combinada na interface, esperando o arquivo ser fechado.</summary>
    public sealed class OpPlanilha
    {
        /// <summary>
        /// A fresh Id per operation is what Remover matches on, so it must stay unique and survive
        /// the JSON round trip.
        /// </summary>
        public string Id { get; set; } = Guid.NewGuid().ToString("N");
        public string Tipo { get; set; } = "";   // "gravar", "ajustar", "limpar", "repetir" ou "inserir"
        public string Caminho { get; set; } = "";
        public string Aba { get; set; } = "";
        public int Cliente { get; set; }
        public Dictionary<int, double> Itens { get; set; } = new Dictionary<int, double>();
        /// <summary>
        /// Passed through to Gravar for "gravar" only.
        /// </summary>
        public bool Somar { get; set; } = true;
        public List<AjusteOp> Ajustes { get; set; } = new List<AjusteOp>();
        public string Apelido { get; set; } = "";   // usado pelo “inserir”
        public int Apos { get; set; }               // usado pelo “inserir”
        public int Antes { get; set; }              // usado pelo “inserir”
        public string Descricao { get; set; } = ""; // como a operação aparece na tela
        public DateTime Criado { get; set; } = DateTime.Now;
    }

    /// <summary>
    /// Guarda as combinações de planilha feitas na interface e grava na hora em que cada arquivo
    /// for fechado.
    /// </summary>
    public static class PlanilhaFila
    {
        private static List<OpPlanilha> fila;
        private static readonly object trava = new object();

        // Avisos de planilha travada já dados nesta execução, para não repetir a cada varredura.
        private static readonly Dictionary<string, DateTime> avisados =
            new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        private static string Arquivo =>
            Path.Combine("C:\\BrinoNor", "Planilha", "pendentes.json");

        private static List<OpPlanilha> Lista()
        {
            // The queue is read from disk only once per run; afterwards the in-memory list is the
            // source and the file is only written.
            if (fila != null) return fila;
            try
            {
                // A missing, unreadable or corrupt file, or a JSON null, gives an empty queue
                // instead of an error; the next Salvar then overwrites the bad file.
                fila = File.Exists(Arquivo)
                    ? (JsonConvert.DeserializeObject<List<OpPlanilha>>(File.ReadAllText(Arquivo)) ?? new List<OpPlanilha>())
                    : new List<OpPlanilha>();
            }
            catch { fila = new List<OpPlanilha>(); }
            return fila;
        }

        private static void Salvar()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Arquivo));
                File.WriteAllText(Arquivo, JsonConvert.SerializeObject(Lista(), Formatting.Indented));
            }
            catch { }
        }

        public static void Adicionar(OpPlanilha op)
        {
            lock (trava) { Lista().Add(op); Salvar(); }
        }

        public static int Quantidade { get { lock (trava) return Lista().Count; } }

        /// <summary>Há alguma operação dessa planilha esperando para ser aplicada?</summary>
        public static bool TemPendente(string caminho)
        {
            lock (trava) return Lista().Any(o => string.Equals(o.Caminho, caminho, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Verdadeiro se o arquivo pode ser aberto para escrita, isto é, ninguém o tem aberto.</summary>
        public static bool EstaLivre(string caminho)
        {
            try
            {
                // FileShare.None fails whenever any other process holds the file open, so success
                // means nobody else has it; the stream is closed at once.
                using (new FileStream(caminho, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Quem está com a planilha aberta no Excel, lendo o arquivo de trava (~$) que o Excel
        /// cria do lado dele. Sem esse arquivo, a planilha está fechada e pode gravar.
        /// </summary>
        public static string QuemTemAberto(string caminho)
        {
            try
            {
                string trava = Path.Combine(Path.GetDirectoryName(caminho), "~$" + Path.GetFileName(caminho));
                if (!File.Exists(trava)) return "";
                using (var fs = new FileStream(trava, FileMode.Open, FileAccess.Read,
                                               FileShare.ReadWrite | FileShare.Delete))
                {
                    // At most 80 bytes are read; a lock file shorter than two bytes yields an
                    // empty owner.
                    byte[] b = new byte[Math.Min(fs.Length, 80)];
                    int n = fs.Read(b, 0, b.Length);
                    if (n < 2) return "";
                    // The first byte is read as a length prefix and capped to the bytes actually
                    // read, so a short or truncated lock file cannot read past the buffer.
                    int tam = Math.Min(b[0], n - 1);
                    return System.Text.Encoding.Latin1.GetString(b, 1, tam).Trim('\0', ' ');
                }
            }
            catch { return ""; }
        }

        /// <summary>
        /// Tenta aplicar todas as operações das planilhas que estão fechadas agora.
        /// O que ainda estiver aberto continua na fila, sem dar erro em lugar nenhum.
        /// </summary>
        public static List<string> Processar()
        {
            var avisos = new List<string>();
            List<OpPlanilha> copias;
            // The snapshot lets the slow spreadsheet writes run without holding the lock, so
            // Adicionar can still queue new operations meanwhile; those wait for the next scan.
            lock (trava) copias = Lista().ToList();
            if (copias.Count == 0) return avisos;

            var ignorados = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Códigos do catálogo, lidos uma vez por varredura.
            HashSet<int> existentes = null;

            foreach (var op in copias)
            {
                // Once a workbook is found open, its remaining operations in this scan are skipped
                // too, so they are never applied out of their queued order.
                if (ignorados.Contains(op.Caminho)) continue;
                if (!File.Exists(op.Caminho))
                {
                    // Apagaram a planilha antes de gravar: descarta mesmo.
                    Remover(op);
                    avisos.Add("Descartei " + op.Descricao + ": a planilha não existe mais.");
                    continue;
                }
                // Arquivo aberto fica para a próxima varredura.
                if (!EstaLivre(op.Caminho)) { ignorados.Add(op.Caminho); continue; }

                string erro;
                try
                {
                    // The catalogue is loaded lazily, only when a closed workbook is actually
                    // processed, and reused for every later operation in the same scan.
                    if (existentes == null)
                    {
                        var set = new HashSet<int>();
                        foreach (int c in PedidoServico.CarregarProdutosComSinonimos().Select(p => p.Codigo)) set.Add(c);
                        existentes = set;
                    }
                    switch (op.Tipo)
                    {
                        case "gravar":
                            erro = PedidoServico.Gravar(op.Caminho, op.Aba, op.Cliente, op.Itens, op.Somar, existentes);
                            break;
                        case "ajustar":
                            erro = PedidoServico.AjustarPlanilha(
                                op.Caminho, op.Aba, op.Cliente,
                                op.Ajustes.Select(a => (a.Cod, a.Acao, a.Qtd)).ToList(),
                                existentes,
                                out _);
                            break;
                        case "limpar":
                            erro = PedidoServico.LimparLinha(op.Caminho, op.Aba, op.Cliente);
                            break;
                        case "repetir":
                            erro = PedidoServico.PintarRepetido(op.Caminho, op.Aba, op.Cliente);
                            break;
                        case "inserir":
                            erro = CadastroNaPlanilha.Inserir(new CadastroPlano(
                                op.Caminho, op.Aba, op.Cliente, op.Apelido, op.Apos, op.Antes, op.Descricao));
                            break;
                        default:
                            erro = "tipo desconhecido";
                            break;
                    }
                }
                catch (Exception ex) { erro = ex.Message; }

                // Only this exact message keeps the operation queued; any other non-empty error,
                // including an unknown type or an exception, removes it and is reported as a
                // failure.
                if (erro == "O arquivo Excel está aberto. Feche-o antes de continuar.")
                {
                    ignorados.Add(op.Caminho);
                    // Nome repetido na planilha faz o Excel travar pedindo "Nomes em conflito";
                    // o aviso sai no máximo uma vez por hora para cada planilha.
                    string nome = PlanilhaPeloExcel.NomeEmConflito(op.Caminho);
                    if (nome.Length > 0 && AvisarAgora(op.Caminho))
                        avisos.Add($"A planilha {Path.GetFileName(op.Caminho)} tem o nome “{nome}” repetido " +
                                   "e o Excel trava perguntando “Nomes em conflito”. " +
                                   $"{op.Descricao} fica guardado: entra quando a planilha estiver aberta " +
                                   "neste computador, ou depois de apagar esse nome (Fórmulas → " +
                                   "Gerenciador de Nomes) e salvar.");
                    continue; // ficou trancado de novo entre a conferência e a gravação
                }
                Remover(op);
                avisos.Add(erro.Length == 0
                    ? "Planilha liberada: gravei " + op.Descricao + "."
                    : "Não consegui gravar " + op.Descricao + ": " + erro);
            }
            return avisos;
        }

        /// <summary>Diz se esta planilha pode ser avisada agora, isto é, se não foi avisada na
        /// última hora nesta execução.</summary>
        private static bool AvisarAgora(string caminho)
        {
            // Locking on the dictionary itself keeps concurrent scans from both warning about the
            // same workbook.
            lock (avisados)
            {
                // Example: warned at 10:00, a scan at 10:40 returns false and one at 11:05 returns
                // true and resets the time to 11:05.
                if (avisados.TryGetValue(caminho, out var quando) &&
                    DateTime.Now - quando < TimeSpan.FromHours(1)) return false;
                avisados[caminho] = DateTime.Now;
                return true;
            }
        }

        private static void Remover(OpPlanilha op)
        {
            // Removal is by Id rather than by reference, because the operation came from a
            // snapshot and the list may have been reloaded or changed since.
            lock (trava) { Lista().RemoveAll(o => o.Id == op.Id); Salvar(); }
        }
    }
}
