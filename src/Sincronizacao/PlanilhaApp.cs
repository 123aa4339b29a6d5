using BrinoNor.Conf;
using BrinoNor.Exel;
using BrinoNor.PlanilhaOnline;

namespace BrinoNor.Sincronizacao
{
    /// <summary>Uma pasta do menu Planilhas.</summary>
    internal sealed record PastaPlanilha(int Id, string Nome, int Abas,
        DateTime? Alterada);

    /// <summary>
    /// Importação já feita, registrada no estado de sincronização para
    /// evitar repetição.
    /// </summary>
    internal sealed class ImportacaoPlanilha
    {
        public int    Id      { get; set; }
        public string Data    { get; set; } = "";
        public DateTime Em    { get; set; }
        public int    Pedidos { get; set; }
    }

    /// <summary>
    /// As pastas do menu Planilhas e a importação delas pelo processo do
    /// programa.
    /// </summary>
    internal static class PlanilhaApp
    {
        private static readonly System.Globalization.CultureInfo Idioma = new("pt-BR");

        /// <summary>Quantos dias antes ou depois de hoje a data de venda pode estar.</summary>
        internal const int DiasDeFolga = 62;

        /// <summary>Nome em português, minúsculo e sem acento.</summary>
        internal static string NomeDoDia(DateTime dia) =>
            dia.ToString("dddd", Idioma).ToLower().Replace("-feira", "").Replace('á', 'a');

        internal static string Sem(string s) => MotorFormulas.SemAcento(s).ToLowerInvariant();

        internal static readonly string[] DiasDaSemana =
            { "domingo", "segunda", "terca", "quarta", "quinta", "sexta", "sabado" };

        /// <summary>Dias da semana dentro de um nome de pasta ou de botão.</summary>
        internal static List<string> DiasDoNome(string nome)
        {
            string s = Sem(nome);
            return DiasDaSemana.Where(d => s.Contains(d)).ToList();
        }

        /// <summary>
        /// A pasta do dia: a primeira cujo nome tem o dia da semana.
        /// </summary>
        internal static PastaPlanilha? DoDia(List<PastaPlanilha> pastas, DateTime dia) {
            string d = Sem(NomeDoDia(dia));
            // First match wins, so a folder name holding several day names can be taken for any of
            // them.
            return pastas.FirstOrDefault(p => Sem(p.Nome).Contains(d));
        }

        /// <summary>
        /// Converte o texto "pasta/data" do alvo dos dois comandos remotos.
        /// </summary>
        internal static bool Alvo(string alvo, out int idPasta, out DateTime? dataVenda) {
            idPasta = 0; dataVenda = null;
            // An empty target means no choice: id 0 and no date, so Rodar picks the day's folder
            // and the configured day.
            if (alvo.Length == 0) return true;
            string[] p = alvo.Split('/');
            // Accepts only "digits/date", e.g. "12/2024-05-03" or "12/" or "12/0" for no date.
            // NumberStyles.None with at most nine digits rejects signs and spaces and stays within
            // int range.
            return p.Length == 2
                && p[0].Length is > 0 and <= 9
                && int.TryParse(p[0], System.Globalization.NumberStyles.None,
                    System.Globalization.CultureInfo.InvariantCulture, out idPasta)
                && (p[1] is "" or "0" || (p[1].Length == 10 &&
                    DateTime.TryParseExact(p[1], "yyyy-MM-dd",
                        System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.None, out var d)
                    && (dataVenda = d) != null));
        }

        internal static async Task<(bool, string)> Rodar(
            int idPasta = 0, DateTime? dataVenda = null)
        {
            DateTime dia = (dataVenda ?? DiaDaPlanilha()).Date;
            string data = dia.ToString("yyyy-MM-dd", Idioma);
            string nomeDoDia = NomeDoDia(dia);
            var est = SincronizadorApp.Estado;

            // The range check applies only to an explicitly requested date; the configured default
            // (today or tomorrow) is never rejected. With DiasDeFolga = 62, a date 63 days from
            // today is refused.
            if (dataVenda != null && Math.Abs((dia - DateTime.Today).TotalDays) > DiasDeFolga)
                return (false, $"✖ Não importei: a data de venda {dia:dd/MM/yyyy} está longe demais de hoje (o app só pede de {DiasDeFolga} dias atrás até {DiasDeFolga} dias à frente). Confira a data.");

            List<PastaPlanilha> pastas;
            // A failure listing the folders is treated as an empty menu: a chosen id then reports
            // the folder as gone, and the day's folder is simply not found.
            try { pastas = Pastas(); } catch { pastas = new(); }
            PastaPlanilha? pasta = idPasta > 0
                ? pastas.FirstOrDefault(p => p.Id == idPasta)
                : DoDia(pastas, dia);
            // Escolhida e apagada entre o uso e o comando: sem isto o
            // programa importaria a pasta do dia e diria nada sobre a
            // escolha dele.
            if (idPasta > 0 && pasta == null)
                return (false, "✖ Não importei: a planilha escolhida não existe mais no menu Planilhas do BrinoNor (foi excluída?). Atualize a lista no app e escolha de novo.");
            int id = pasta is { } pp ? pp.Id : 0;
            string? alvo = pasta is { } ? "\"" + pasta.Nome + "\"" : "de " + nomeDoDia;

            // Uma vez só ao dia e ao cadastro. Comparando o nome da pasta a
            // importação passava a valer outra vez toda vez que o nome mudava,
            // e os pedidos eram importados em duplicidade.
            DateTime hoje = DateTime.Today;
            // Duplicate detection keys on pasta id plus sale date plus the calendar day of the
            // import, not on the folder name. Id 0 stands for the day's folder when none was
            // found, so two imports without a folder for the same date also collide.
            var ja = est.PlanilhasImportadas.FirstOrDefault(
                x => x.Id == id && x.Data == data && x.Em.Date == hoje);
            // Importação vinda de uma versão antiga: uma planilha por dia, sem
            // cadastro ainda. Vale a data do próprio campo, e não a de quando
            // chegou.
            if (ja == null && est.PlanilhasImportadas.Count == 0 && est.PlanilhaData == data
                && est.PlanilhaEm is { } jaEm && jaEm.Date == hoje)
                ja = new() { Id = id, Data = data, Em = jaEm, Pedidos = est.PlanilhaPedidos };
            if (ja != null)
                return (false, $"✖ Não importei: a planilha {alvo} já foi importada "
                    + $"pelo app hoje às {ja.Em:HH:mm} com data de venda {dia:dd/MM/yyyy} ({ja.Pedidos} pedido(s)). "
                    + "Importar de novo criaria os pedidos repetidos. Se precisa mesmo, use Pedidos > Importar planilha no BrinoNor.");

            ResultadoPlanilha resultado;
            // Any exception from the importer becomes a result with Pedidos = -1 and its message
            // as the only warning, so the caller always gets a text reply instead of a thrown
            // error.
            try { resultado = await Importador(pasta, dia); }
            catch (Exception ex) { resultado = new(-1, new() { ex.Message }, "", data); }

            List<string> linhas = new();
            string planilha = resultado.Planilha.Length > 0 ? " \"" + resultado.Planilha + "\"" : "";
            string de = resultado.Planilha.Length > 0 ? "da planilha" + planilha : "da planilha de " + nomeDoDia;

            if (resultado.Pedidos > 0)
            {
                // State is recorded and saved only when at least one order was imported; an empty
                // or failed run leaves no record, so it can be retried the same day.
                est.PlanilhaData    = data;
                est.PlanilhaEm      = DateTime.Now;
                est.PlanilhaPedidos = resultado.Pedidos;
                // Drops entries older than two days before today, keeping the state small, and
                // removes any older record for the same id and date so the new one replaces it
                // rather than duplicating.
                est.PlanilhasImportadas.RemoveAll(
                    x => x.Em.Date < hoje.AddDays(-2) || (x.Id == id && x.Data == data));
                est.PlanilhasImportadas.Add(new() {
                    Id = id, Data = data, Em = DateTime.Now, Pedidos = resultado.Pedidos });
                est.Salvar();
                linhas.Add($"✔ {resultado.Pedidos} pedido(s) importado(s) da planilha{planilha} "
                    + $"(menu Planilhas), com data de venda {dia:dd/MM/yyyy}.");
            }
            else if (resultado.Pedidos == 0)
                linhas.Add($"✖ Nenhum pedido foi importado {de}: ela não tem quantidade para nenhum "
                    + "cliente com preço cadastrado.");
            else
                linhas.Add($"✖ A importação {de} não terminou. Nada foi importado.");

            // Empty and repeated warnings are dropped and at most five are shown, keeping the
            // phone reply short.
            foreach (string aviso in resultado.Avisos.Where(a => a.Length > 0).Distinct().Take(5))
                linhas.Add($"  • {aviso}");
            return (resultado.Pedidos > 0, string.Join("\n", linhas));
        }

        /// <summary>
        /// O processo do botão "Planilha Manhã", sem a janela azul.
        /// </summary>
        private static async Task<ResultadoPlanilha> ImportarDoPrograma(
            PastaPlanilha? pasta, DateTime dia)
        {
            string data = dia.ToString("yyyy-MM-dd", Idioma);
            // Abbreviated weekday in upper case with Á replaced, e.g. "SÁB." becomes "SAB.".
            string diaSemana = dia.ToString("ddd", Idioma).ToUpper().Replace('Á', 'A');

            string nomeDia = NomeDoDia(dia);
            string? caminho = pasta is { }
                ? PlanilhaDoPrograma.Caminho(pasta.Id, pasta.Nome)
                : PlanilhaDoPrograma.CaminhoDoDia(nomeDia);
            List<string> abas = PlanilhaDoPrograma.Abas(caminho);
            // With no tab to read the import is reported as not finished (-1), not as zero orders.
            if (abas.Count == 0)
                return new(-1, new() {
                    pasta is { } x
                        ? $"A planilha \"{x.Nome}\" não tem nenhuma aba para importar."
                        : $"Não encontrei a planilha de {nomeDia} no menu Planilhas (o nome dela precisa ter o dia)." }, "", data);

            List<string> avisos = new();
            Importar_Exel exel = new() { ImportacaoRapida = true };
            using (Importar_Exel.Silenciar(avisos))
            {
                // The spreadsheet import runs off the calling thread; Silenciar collects its
                // messages into avisos instead of showing them.
                await Task.Run(() => exel.Importar(caminho!, abas[0], data, diaSemana, false));
            }
            return new(exel.PedidosImportados, avisos,
                PlanilhaDoPrograma.Nome(caminho!), data);
        }

        /// <summary>
        /// O dia da planilha: amanhã se a configuração manda, senão hoje.
        /// </summary>
        internal static Func<DateTime> DiaDaPlanilha = () =>
            Config.ConfvendaCompra.ProximoDiaPlanilha ? DateTime.Today.AddDays(1) : DateTime.Today;

        /// <summary>As pastas do menu Planilhas.</summary>
        internal static Func<List<PastaPlanilha>> Pastas = () =>
            BancoFolha.ListarPastas().Select(p => new PastaPlanilha(p.Id, p.Nome, p.Abas, p.Alterada)).ToList();

        /// <summary>Quem faz a importação de uma pasta para um dia.</summary>
        internal static Func<PastaPlanilha?, DateTime, Task<ResultadoPlanilha>> Importador =
            ImportarDoPrograma;
    }

    /// <summary>O que sobrou da importação, o bastante para a tela e o certificador.</summary>
    internal sealed record ResultadoPlanilha(
        int Pedidos, List<string> Avisos, string Planilha, string Data);
}
