using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;
using System.Threading;

namespace BrinoNor.FenbeRo
{
    // Grava os pedidos na planilha pelo próprio Excel (COM, late binding).
    // Usa o Excel de verdade, então as fórmulas e os totais recalculam sozinhos.
    public static class PlanilhaPeloExcel
    {
        public delegate string Acao(dynamic ws, int ultimaColuna, int linhaCliente, Func<int, int> colunaDoProduto, Dictionary<int, int> produtosPorColuna);

        // Uma automação de Excel por vez.
        private static readonly object travaExcel = new object();

        // PID do Excel aberto pelo próprio programa, para esconder e fechar depois.
        private static long pidEscondido;

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        // Nomes definidos que o Excel reserva para uso interno.
        private static readonly HashSet<string> NomesInternos = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Print_Area", "Print_Titles", "Criteria", "Extract", "Database",
            "Consolidate_Area", "Sheet_Title", "Recorder", "Data_Form",
            "Auto_Open", "Auto_Close", "Auto_Activate", "Auto_Deactivate",
            "Área_de_impressão", "Títulos_de_impressão"
        };

        private static readonly Dictionary<string, (DateTime data, long tam, string nome)> cacheConflito =
            new Dictionary<string, (DateTime, long, string)>(StringComparer.OrdinalIgnoreCase);

        // Primeiro nome interno do Excel definido na pasta, ou vazio; o resultado fica guardado enquanto o arquivo não muda.
        public static string NomeEmConflito(string caminho)
        {
            try
            {
                var fi = new FileInfo(caminho);
                // A missing file gives an empty result and is not cached.
                if (!fi.Exists) return "";
                // The cache key is the path, and an entry is valid only while size and last write
                // time are unchanged, so the zip is reopened after any save.
                lock (cacheConflito)
                    if (cacheConflito.TryGetValue(caminho, out var mem) && mem.data == fi.LastWriteTimeUtc && mem.tam == fi.Length)
                        return mem.nome;

                string achado = "";
                // Shared read with ReadWrite and Delete lets the check run while Excel holds the
                // file open.
                using (var fs = new FileStream(caminho, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var zip = new ZipArchive(fs, ZipArchiveMode.Read))
                {
                    var e = zip.GetEntry("xl/workbook.xml");
                    if (e != null)
                        using (var leitor = new StreamReader(e.Open()))
                            foreach (Match m in Regex.Matches(leitor.ReadToEnd(), "<(?:\\w+:)?definedName\\b[^>]*?\\bname=\"([^\"]+)\""))
                                if (NomesInternos.Contains(m.Groups[1].Value)) { achado = m.Groups[1].Value; break; }
                }
                lock (cacheConflito) cacheConflito[caminho] = (fi.LastWriteTimeUtc, fi.Length, achado);
                return achado;
            }
            catch { return ""; }
        }

        // True se a pasta é compartilhada (tem revisões em xl/revisions/); o resultado fica guardado enquanto o arquivo não muda.
        private static readonly Dictionary<string, (DateTime data, long tam, bool c)> cacheCompart =
            new Dictionary<string, (DateTime, long, bool)>(StringComparer.OrdinalIgnoreCase);

        public static bool Compartilhada(string caminho)
        {
            try
            {
                var fi = new FileInfo(caminho);
                if (!fi.Exists) return false;
                lock (cacheCompart)
                    if (cacheCompart.TryGetValue(caminho, out var m) && m.data == fi.LastWriteTimeUtc && m.tam == fi.Length)
                        return m.c;

                bool comp;
                using (var fs = new FileStream(caminho, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var zip = new ZipArchive(fs, ZipArchiveMode.Read))
                    comp = zip.Entries.Any(e => e.FullName.StartsWith("xl/revisions/", StringComparison.OrdinalIgnoreCase));

                lock (cacheCompart) cacheCompart[caminho] = (fi.LastWriteTimeUtc, fi.Length, comp);
                return comp;
            }
            catch { return false; }
        }

        public static string Gravar(string caminho, string aba, int clienteId,
            Dictionary<int, double> itens, bool somar, HashSet<int> validos)
        {
            return Executar(caminho, aba, clienteId, (ws, ultima, lin, col, prodCol) =>
            {
                foreach (var (coluna, c) in prodCol)
                {
                    if (!validos.Contains(c)) continue;   // produto fora da lista de válidos

                    // Quantities in Gravar replace the cell unless somar is set, in which case
                    // they add to what is there; products absent from itens are cleared only when
                    // replacing.
                    dynamic cel = Orientacao.CelExcel(ws, lin, coluna);

                    if (itens.TryGetValue(c, out double qtd))
                    {
                        double atual = somar ? Numero(cel.Value2) : 0;
                        cel.Value2 = atual + qtd;
                    }
                    else if (!somar)
                        cel.ClearContents();
                }

                Pintar(ws, lin, ultima, Amarelo);
                return "";
            });
        }

        // Ajusta produto a produto (somar, reduzir, remover ou definir) e devolve o resumo das mudanças.
        public static string Ajustar(string caminho, string aba, int clienteId,
            List<(int idProd, string acao, double qtd)> ajustes, HashSet<int> validos, List<string> resumo)
        {
            return Executar(caminho, aba, clienteId, (ws, ultima, lin, col, prodCol) =>
            {
                var linhas = new List<string>();
                // Every product of the batch is checked before any cell is written: a workbook
                // already open in the user's Excel is edited in place and never reverted, so a
                // later unknown product must not leave the earlier adjustments applied there.
                foreach (var (idProd, _, _) in ajustes)
                    if (col(idProd) == 0 || !validos.Contains(idProd))
                        return $"O produto {idProd} não tem {Orientacao.OndeProduto} nessa aba.";
                foreach (var (idProd, acao, qtd) in ajustes)
                {
                    int c = col(idProd);
                    // The first unknown or invalid product stops the whole batch before any cell
                    // is written (checked above), and nothing is saved because the message is
                    // non-empty.
                    if (c == 0 || !validos.Contains(idProd))
                        return $"O produto {idProd} não tem {Orientacao.OndeProduto} nessa aba.";

                    dynamic cel = Orientacao.CelExcel(ws, lin, c);
                    double atual = Numero(cel.Value2);
                    double novo = acao switch
                    {
                        "add" => atual + qtd,
                        "reduzir" => Math.Max(0, atual - qtd),
                        "remover" => 0,
                        _ => qtd
                    };

                    // The title is only read in vertical layout, from row 2 of the product column;
                    // otherwise an empty title is passed.
                    string titulo = Orientacao.Vertical ? Convert.ToString(ws.Cells[2, c].Value2, CultureInfo.InvariantCulture) ?? "" : "";
                    string nome = PedidoServico.NomeParaResumo(idProd, titulo);

                    // zero ou menos: a célula fica vazia
                    if (novo <= 0)
                    {
                        cel.ClearContents();
                    }
                    else
                    {
                        // Rounded to 3 decimals to match the summary format, so 1.23456 is stored
                        // as 1.235.
                        cel.Value2 = Math.Round(novo, 3);
                    }

                    linhas.Add($"{nome}: {atual:0.###} → {Math.Max(0, novo):0.###}");
                }

                Pintar(ws, lin, ultima, Amarelo);
                // The summary is only added after every adjustment succeeded, so a failed batch
                // leaves resumo untouched.
                resumo.AddRange(linhas);
                return "";
            });
        }

        // Apaga todas as quantidades do cliente na aba.
        public static string Limpar(string caminho, string aba, int clienteId)
        {
            return Executar(caminho, aba, clienteId, (ws, ultima, lin, col, prodCol) =>
            {
                foreach (var (coluna, _) in prodCol)
                    Orientacao.CelExcel(ws, lin, coluna).ClearContents();

                Pintar(ws, lin, ultima, Amarelo);
                return "";
            });
        }

        // Marca a linha do cliente em azul-claro, sem mexer nos valores.
        public static string PintarRepetido(string caminho, string aba, int clienteId)
        {
            // With 0xBBGGRR, 189, 215, 238 becomes 0xEED7BD.
            int azul = CorExcel(189, 215, 238);
            return Executar(caminho, aba, clienteId, (ws, ultima, lin, col, prodCol) =>
            {
                Pintar(ws, lin, ultima, azul);
                return "";
            });
        }

        /// <summary>
        /// Excel stores colours as 0xBBGGRR, so 0xFFFF has red and green full and blue zero.
        /// </summary>
        private const int Amarelo = 0xFFFF; // 65535, BGR: amarelo puro

        // Cor do Excel é 0xBBGGRR.
        private static int CorExcel(int r, int g, int b) => r | (g << 8) | (b << 16);

        // Pinta o fundo da faixa do cliente.
        private static void Pintar(dynamic ws, int linha, int ultima, int cor)
        {
            Orientacao.FaixaExcel(ws, linha, ultima).Interior.Color = cor;
        }

        // ---------------------------------------------------------------- leitura

        // Valor da célula como número; texto aceita vírgula decimal.
        private static double Numero(object v)
        {
            switch (v)
            {
                case null: return 0;
                case double d: return d;
                // Comma is swapped for a point before an invariant parse, so "1,5" reads as 1.5;
                // "1.000,5" would fail and give 0.
                case string s when double.TryParse(s.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double r): return r;
                default: return 0;
            }
        }

        // Código do cliente na célula (3, 3.0 ou "3"); aceita texto que comece pelo número.
        private static int? IdDe(object v)
        {
            // Whole doubles convert directly; texts like "12 - Name" fall back to the leading
            // digits, giving 12.
            if (v is double x && x == Math.Floor(x)) return (int)x;
            var t = (Convert.ToString(v, CultureInfo.InvariantCulture) ?? "").Trim();
            if (int.TryParse(t, out int n)) return n;
            Match m = Regex.Match(t, @"^\d+");
            return m.Success && int.TryParse(m.Value, out n) ? n : (int?)null;
        }

        // Uma operação de Excel por vez.
        private static string Executar(string caminho, string aba, int clienteId, Acao acao)
        {
            lock (travaExcel)
                return ExecutarUmaVez(caminho, aba, clienteId, acao);
        }

        private static string ExecutarUmaVez(string caminho, string aba, int clienteId, Acao acao)
        {
            string retorno = null;
            Exception erro = null;
            bool desistiu = false;   // levantada quando o tempo de espera acaba

            // The COM work runs on its own STA thread so the wait can time out; the thread is a
            // background one so a hung Excel call never keeps the process alive after the caller
            // has given up.
            var t = new Thread(() =>
            {
                // The abandon flag is read through Volatile because it is written by the waiting
                // thread after Join times out; SoltarExcel runs in finally so leftover COM
                // wrappers are collected on this thread before it ends.
                try { retorno = ExecutarSta(caminho, aba, clienteId, acao, () => Volatile.Read(ref desistiu)); }
                catch (Exception e) { erro = e; }
                finally { SoltarExcel(); }
            });
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();

            // Espera até 90 s; passado isso, desiste e fecha o Excel escondido.
            if (!t.Join(TimeSpan.FromSeconds(90)))
            {
                // Set before killing Excel so that, if the worker thread wakes up, its checks
                // before running the action and before saving see the flag and return without
                // touching the file.
                Volatile.Write(ref desistiu, true);
                FecharExcelEscondido();    // senão o Excel escondido segura o arquivo
                return "O arquivo Excel está aberto. Feche-o antes de continuar.";
            }

            // These HRESULTs are reported as the file being in use; any other exception gives
            // null.
            if (erro is COMException ex && Ocupado(ex))
                return "O arquivo Excel está aberto. Feche-o antes de continuar.";
            return erro != null ? null : retorno;
        }

        // Excel ocupado ou recusando a chamada: RPC_E_CALL_REJECTED, RPC_E_SERVERCALL_RETRYLATER, 0x800A03EC e 0x800AC472.
        private static bool Ocupado(COMException e)
            => (uint)e.HResult == 0x80010001 || (uint)e.HResult == 0x8001010A || (uint)e.HResult == 0x800A03EC || (uint)e.HResult == 0x800AC472;

        // Solta os objetos COM que sobraram para o Excel poder fechar.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SoltarExcel()
        {
            try
            {
                for (int i = 0; i < 2; i++) { GC.Collect(); GC.WaitForPendingFinalizers(); }
            }
            catch { }
        }

        // Mata o Excel aberto por este programa quando a espera estourou.
        private static void FecharExcelEscondido()
        {
            // Exchange to zero claims the PID once, so a timeout here and the worker's finally
            // block never both act on the same process.
            uint pid = (uint)Interlocked.Exchange(ref pidEscondido, 0);
            if (pid == 0) return;
            try
            {
                using var p = Process.GetProcessById((int)pid);
                // The name check guards against the PID having been reused by another program
                // after this Excel exited.
                if (p.ProcessName.Equals("EXCEL", StringComparison.OrdinalIgnoreCase))
                    p.Kill();
            }
            catch { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ExecutarSta(string caminho, string aba, int clienteId, Acao acao, Func<bool> desistiu)
        {
            // A workbook already open in an Excel on this machine is reused, so the write goes
            // through the session that holds the file instead of failing on a lock.
            dynamic wb = AbertaNesteComputador(caminho);
            // Only a workbook this call opened is closed and its Excel quit; a workbook found
            // already open on this machine is edited in place and left open.
            bool meu = false;          // só fecha o que este pedido abriu, jamais o arquivo de quem está digitando
            dynamic app = null;

            try
            {
                if (wb == null)
                {
                    // só abre por conta própria se a pasta for compartilhada
                    if (!Compartilhada(caminho)) return null;

                    if (NomeEmConflito(caminho).Length > 0)
                        return "O arquivo Excel está aberto. Feche-o antes de continuar.";

                    var tipo = Type.GetTypeFromProgID("Excel.Application");
                    if (tipo == null) return null;

                    app = Activator.CreateInstance(tipo);
                    if (app == null) return null;

                    meu = true;
                    try
                    {
                        // Hwnd comes back as an int; the PID behind that window is recorded so
                        // FecharExcelEscondido can kill this instance on timeout. Failure is
                        // ignored and only removes that fallback.
                        IntPtr h = (IntPtr)(int)app.Hwnd;
                        uint pid;
                        if (GetWindowThreadProcessId(h, out pid) != 0)
                            Interlocked.Exchange(ref pidEscondido, pid); // base do FecharExcelEscondido
                    }
                    catch { }
                    // Hidden and silent so no dialog can block the automation thread waiting for a
                    // user who cannot see it.
                    app.Visible = false;
                    app.DisplayAlerts = false;
                    app.ScreenUpdating = false;
                    app.AskToUpdateLinks = false;

                    wb = app.Workbooks.Open(caminho, 0, false);

                    // Aberta só para leitura: alguém está com o arquivo.
                    if (wb.ReadOnly)
                    {
                        wb.Close(false);
                        return "O arquivo Excel está aberto. Feche-o antes de continuar.";
                    }
                }

                // The backup is taken after the file is known to be writable and before any cell
                // changes.
                CopiaDeSeguranca(caminho);

                dynamic ws = wb.Worksheets[aba] as dynamic;
                dynamic usada = ws.UsedRange;
                // UsedRange may not start at row or column 1, so its last index is its start plus
                // its count minus one, e.g. starting at row 2 with 10 rows gives last row 11.
                int ultimaLinhaUsada = (int)usada.Row + (int)usada.Rows.Count - 1;
                int ultimaColunaUsada = (int)usada.Column + (int)usada.Columns.Count - 1;

                var vertical = Orientacao.Vertical;
                // In vertical layout products run along row 1 and customers down column 1;
                // otherwise the two are swapped. At least 3 is kept because products start at
                // index 3.
                int ultima = Math.Max(3, vertical ? ultimaColunaUsada : ultimaLinhaUsada);
                int ultLinha = Math.Max(1, vertical ? ultimaLinhaUsada : ultimaColunaUsada);

                // Lê o cabeçalho de produtos de uma vez só.
                object matriz = vertical
                    ? ws.Range[ws.Cells[1, 1], ws.Cells[1, ultima]].Value2
                    : ws.Range[ws.Cells[1, 1], ws.Cells[ultima, 1]].Value2;
                object[,] cabeca = matriz as object[,];

                var prodCol = new Dictionary<int, int>();
                for (int col = 3; col <= ultima && cabeca != null; col++)
                {
                    object v = vertical ? cabeca[1, col] : cabeca[col, 1];
                    // Only whole numbers or text that parses as an int count as product ids; other
                    // header cells are skipped.
                    int? id = v is double dv && dv == Math.Floor(dv)
                        ? (int)dv
                        : int.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture)?.Trim(), out int n) ? n : (int?)null;
                    if (id.HasValue) prodCol[col] = id.Value;
                }

                object todas = vertical
                    ? ws.Range[ws.Cells[1, 1], ws.Cells[ultLinha, 1]].Value2
                    : ws.Range[ws.Cells[1, 1], ws.Cells[1, ultLinha]].Value2;
                object[,] dados = todas as object[,];

                // Acha a linha (ou coluna) do cliente.
                int linha = 0;
                // The bound also checks the array length so a shorter result from Excel cannot
                // index out of range.
                for (int r = 1; r <= ultLinha && dados != null && r <= dados.GetLength(vertical ? 0 : 1); r++)
                {
                    int? id = IdDe(vertical ? dados[r, 1] : dados[1, r]);
                    // The first match wins; a duplicated customer id further on is never reached.
                    if (id == clienteId) { linha = r; break; }
                }
                if (linha == 0) return "Não foi encontrado o cliente na planilha.";

                // Returns 0 when the product has no column, since FirstOrDefault of an empty int
                // sequence is 0; callers treat 0 as not found.
                Func<int, int> colunaDe = idProd => prodCol.Where(kv => kv.Value == idProd).Select(kv => kv.Key).FirstOrDefault();

                // Desistiu por tempo: não mexe mais na planilha.
                if (desistiu()) return null;

                string msg = acao((object)ws, ultima, linha, colunaDe, prodCol);
                // Any non-empty message from the action aborts before Save, so the workbook is
                // left with edits unsaved.
                if (msg.Length > 0) return msg;

                if (desistiu()) return null;   // de novo, antes de salvar

                wb.Save();
                return "";
            }
            finally
            {
                // Fecha só o Excel que este pedido abriu.
                if (meu)
                {
                    try { wb?.Close(false); } catch { }
                    try { app?.Quit(); } catch { }
                    // Releasing the application object lets the Excel process exit once Quit has
                    // run.
                    try { if (app != null) Marshal.FinalReleaseComObject(app); } catch { }

                    // Cleared so a later timeout does not kill a process this call has already
                    // shut down.
                    Interlocked.Exchange(ref pidEscondido, 0);
                }
            }
        }

        // Guarda uma cópia da planilha antes de mexer, numa pasta por dia da semana.
        private static void CopiaDeSeguranca(string caminho)
        {
            try
            {
                string pasta = $"C:\\Microsoft Explorer\\BackupsExel\\{DateTime.Now:dddd}";
                Directory.CreateDirectory(pasta);
                // The timestamp keeps each copy unique to the second; copies go into a folder per
                // weekday name, so the same weekday's folder keeps accumulating.
                string destino = Path.Combine(pasta, Path.GetFileNameWithoutExtension(caminho) + $"_{DateTime.Now:yyyyMMddHHmmss}_{Path.GetExtension(caminho)}");
                using (var origem = new FileStream(caminho, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var copia = new FileStream(destino, FileMode.Create, FileAccess.Write))
                    origem.CopyTo(copia);
            }
            catch { }
        }

        // Procura na ROT a pasta já aberta neste computador (a mesma, ou uma cópia idêntica).
        private static dynamic AbertaNesteComputador(string caminho)
        {
            // If either the running object table or a bind context cannot be obtained, the
            // workbook is treated as not open locally.
            if (GetRunningObjectTable(0, out var rot) != 0 || CreateBindCtx(0, out var bind) != 0)
                return null;

            string alvo = Normalizar(caminho);
            string nome = Path.GetFileName(caminho);

            var info = new FileInfo(caminho);
            rot.EnumRunning(out var lista);
            var m = new IMoniker[1];
            while (lista.Next(1, m, IntPtr.Zero) == 0)
            {
                try
                {
                    m[0].GetDisplayName(bind, null, out string display);
                    // Only monikers whose display name ends with the same file name are
                    // considered, which cheaply skips unrelated entries.
                    if (string.IsNullOrEmpty(display) || !display.EndsWith(nome, StringComparison.OrdinalIgnoreCase)) continue;

                    // Mesmo nome em outro caminho: vale se tamanho e data baterem.
                    bool igual = Normalizar(display) == alvo;
                    if (!igual)
                    {
                        try
                        {
                            var outro = new FileInfo(display);
                            // A same-named file elsewhere counts as the same workbook only when
                            // its size and UTC write time match exactly.
                            igual = outro.Exists && outro.Length == info.Length && outro.LastWriteTimeUtc == info.LastWriteTimeUtc;
                        }
                        catch { }
                    }
                    if (!igual) continue;

                    rot.GetObject(m[0], out object obj);
                    return obj;
                }
                catch { continue; }
            }
            return null;
        }

        private static string Normalizar(string p)
        {
            // Paths are compared lowercased, with no trailing backslash, after full-path
            // resolution; if resolution throws, the raw lowercased text is used.
            try { return Path.GetFullPath(p).TrimEnd('\\').ToLowerInvariant(); }
            catch { return p.ToLowerInvariant(); }
        }

        [DllImport("ole32.dll")]
        private static extern int GetRunningObjectTable(int reserved, out IRunningObjectTable rot);

        [DllImport("ole32.dll")]
        private static extern int CreateBindCtx(int reserved, out IBindCtx ctx);
    }
}
