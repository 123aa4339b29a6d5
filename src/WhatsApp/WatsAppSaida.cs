/*
 * Outgoing WhatsApp queue that survives restarts and sends one item at a time on a background
 * task. Enqueuing copies an attachment into its own folder named after the item Id, appends the
 * item under the lock, writes the whole queue to fila.json, raises Mudou and starts the loop when
 * none is running. The loop retries each item up to three times, pauses between items, and then
 * either keeps a sent item in a two-hour recent list or deletes its folder. Failures are collected
 * and shown in one warning box when the loop ends. Retomar reloads the saved queue once per
 * process.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BrinoNor.WhatsApp
{
    /// <summary>
    /// One queued message; the public properties are serialized to fila.json, and Venda separates
    /// the two message streams that Pendentes and Recentes filter by.
    /// </summary>
    internal sealed class SaidaItem
    {
        public string Id { get; set; } = Guid.NewGuid().ToString("N");
        public bool Venda { get; set; }
        public string Cel { get; set; } = "";
        public string Texto { get; set; } = "";
        public string Nome { get; set; } = "";
        public string Arquivo { get; set; }
        public long Criado { get; set; } = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        /// <summary>
        /// Persisted with the item, so attempts made before a restart still count toward the limit
        /// of three.
        /// </summary>
        public int Tentativas { get; set; }
        public string Chave
        {
            get
            {
                // Only the digits are kept and the last 8 are used, so formatting and country
                // prefixes don't matter: "(11) 1234-5678" gives "12345678". Fewer than 8 digits
                // gives an empty key.
                var digitos = new string(Cel.Where(char.IsDigit).ToArray());
                return digitos.Length < 8 ? "" : digitos[^8..];
            }
        }
        /// <summary>
        /// Runtime-only flags: they are left out of the JSON, so a reloaded item starts as not
        /// sending and not sent.
        /// </summary>
        [JsonIgnore] public bool Enviando;
        [JsonIgnore] public long EnviadoEm;

        /// <summary>O item como balão da conversa aberta: "fila-" ainda vai sair, "enviado-" já saiu.</summary>
        public Mensagens ParaExibicao(Conversas c)
        {
            // An item with no file and no name is text; otherwise the extension decides between
            // image (.jpg, .jpeg, .png, .webp) and document, ignoring case.
            string ext = Path.GetExtension(Nome).ToLowerInvariant();
            return new Mensagens
            {
                Id = (EnviadoEm > 0 ? "enviado-" : "fila-") + Id, ChatId = c.Id, Minha = true,
                Tipo = Arquivo == null && Nome.Length == 0 ? TipoMensagem.Texto
                    : ext is ".jpg" or ".jpeg" or ".png" or ".webp" ? TipoMensagem.Imagem : TipoMensagem.Documento,
                Mensagem = Texto, NomeArquivo = Nome, CaminhoArquivo = Arquivo ?? "",
                Timestamp = EnviadoEm > 0 ? EnviadoEm : Criado, Status = EnviadoEm > 0 ? "sent" : "pending"
            };
        }
    }

    internal static class SaidaGlobal
    {
        private static readonly object trava = new object();
        private static readonly List<SaidaItem> fila = new List<SaidaItem>();
        private static readonly List<string> falhas = new List<string>();
        private static readonly List<SaidaItem> enviados = new List<SaidaItem>();
        private static bool rodando;
        private static bool retomado;
        private const int MinutosRecentes = 120;

        public static event Action Mudou;
        private static string Pasta => Path.Combine("C:\\BrinoNor", "WhatsApp", "Fila");
        private static string ArquivoFila => Path.Combine(Pasta, "fila.json");
        public static int Quantidade { get { lock (trava) return fila.Count; } }

        private static string PastaEnviados => Path.Combine(Pasta, "Enviados");

        /// <summary>
        /// Returns a new list, so callers can enumerate it without holding the lock while the
        /// sender keeps changing the underlying list.
        /// </summary>
        public static List<SaidaItem> Recentes(bool venda)
        {
            lock (trava) return enviados.Where(f => f.Venda == venda).ToList();
        }

        /// <summary>
        /// Moves the item's whole folder under Enviados so the file can still be shown after it is
        /// sent; if the move fails the item keeps no file path. Then it records the send time and
        /// drops every recent item sent more than two hours before this one.
        /// </summary>
        private static void GuardarEnviado(SaidaItem it)
        {
            try
            {
                if (it.Arquivo != null && File.Exists(it.Arquivo))
                {
                    var destino = Path.Combine(PastaEnviados, it.Id);
                    Directory.CreateDirectory(PastaEnviados);
                    Directory.Move(Path.GetDirectoryName(it.Arquivo), destino);
                    it.Arquivo = Path.Combine(destino, it.Nome);
                }
            }
            catch { it.Arquivo = null; }
            it.EnviadoEm = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            List<SaidaItem> velhos;
            lock (trava)
            {
                enviados.Add(it);
                // The two-hour cutoff is measured from this item's send time: an item sent at t
                // keeps everything sent at t - 7200 or later.
                var corte = it.EnviadoEm - 2 * 3600;
                velhos = enviados.Where(e => e.EnviadoEm < corte).ToList();
                foreach (var v in velhos) enviados.Remove(v);
            }
            // Folders are deleted outside the lock so disk work doesn't block other threads that
            // read the lists.
            foreach (var v in velhos)
                if (v.Arquivo != null) try { Directory.Delete(Path.GetDirectoryName(v.Arquivo), true); } catch { }
        }
        public static List<SaidaItem> Pendentes(bool venda)
        {
            lock (trava) return fila.Where(f => f.Venda == venda).ToList();
        }
        /// <summary>
        /// Returns false when the source file is missing or any step throws. The file is copied
        /// first, so the queue owns its copy before the original may be deleted.
        /// </summary>
        public static bool EnfileirarArquivo(string legenda, string cel, string caminho, bool venda, bool apagarOriginal)
        {
            try
            {
                if (!File.Exists(caminho)) return false;
                var it = new SaidaItem { Venda = venda, Cel = cel, Texto = legenda, Nome = Path.GetFileName(caminho) };
                var pasta = Path.Combine(Pasta, it.Id);
                Directory.CreateDirectory(pasta);
                var copia = Path.Combine(pasta, it.Nome);
                File.Copy(caminho, copia, true);
                it.Arquivo = copia;
                // The original is deleted only after the copy succeeded; a failed delete is
                // ignored because the queued copy is enough to send.
                if (apagarOriginal) { try { File.Delete(caminho); } catch { } }
                Adicionar(it);
                return true;
            }
            catch { return false; }
        }

        public static void EnfileirarTexto(string texto, string cel, bool venda)
        {
            Adicionar(new SaidaItem { Venda = venda, Cel = cel, Texto = texto });
        }

        /// <summary>
        /// The queue is saved before listeners are notified and the loop is started, so the item is
        /// already on disk when sending begins.
        /// </summary>
        private static void Adicionar(SaidaItem it)
        {
            lock (trava) fila.Add(it);
            Salvar();
            Mudou?.Invoke();
            Iniciar();
        }

        /// <summary>
        /// Only the first call does any work. The Enviados folder is cleared because the recent
        /// list lives only in memory and starts empty.
        /// </summary>
        public static void Retomar()
        {
            lock (trava) { if (retomado) return; retomado = true; }
            try { if (Directory.Exists(PastaEnviados)) Directory.Delete(PastaEnviados, true); } catch { }
            try
            {
                if (!File.Exists(ArquivoFila)) return;
                var lista = JsonConvert.DeserializeObject<List<SaidaItem>>(File.ReadAllText(ArquivoFila));
                if (lista == null || lista.Count == 0) return;
                lock (trava)
                {
                    // Saved items whose attachment vanished are dropped, and an Id already in the
                    // queue is skipped, so items added before the reload are not duplicated.
                    foreach (var x in lista.Where(x => x.Arquivo == null || File.Exists(x.Arquivo)))
                        if (!fila.Any(f => f.Id == x.Id)) fila.Add(x);
                }
            }
            catch { }
            Mudou?.Invoke();
            Iniciar();
        }

        /// <summary>
        /// The JSON is built under the lock but written outside it; write errors are swallowed, so
        /// the saved file can lag behind memory until the next successful save.
        /// </summary>
        private static void Salvar()
        {
            try
            {
                Directory.CreateDirectory(Pasta);
                string json;
                lock (trava) json = JsonConvert.SerializeObject(fila);
                File.WriteAllText(ArquivoFila, json);
            }
            catch { }
        }

        private static void Iniciar()
        {
            // The rodando flag, checked and set under the lock, keeps at most one sending loop
            // alive.
            lock (trava) { if (rodando || fila.Count == 0) return; rodando = true; }
            Task.Run(Laco);
        }

        /// <summary>
        /// Takes the head of the queue without removing it, so a crash mid-send leaves the item in
        /// the saved file for the next run.
        /// </summary>
        private static async Task Laco()
        {
            var liberado = false;
            try
            {
                while (true)
                {
                    SaidaItem it;
                    lock (trava)
                    {
                        it = fila.FirstOrDefault();
                        if (it == null) { rodando = false; liberado = true; }
                    }
                    if (it == null) break;
                    it.Enviando = true;
                    var ok = false;
                    string erro = "";
                    // A reloaded item that already used its three attempts skips this loop and is
                    // counted as a failure.
                    while (it.Tentativas < 3 && !ok)
                    {
                        it.Tentativas++;
                        try
                        {
                            if (it.Arquivo != null)
                            {
                                ok = await WatsApp.SendPdfMensage(it.Texto, it.Cel, it.Arquivo, it.Venda, false, false);
                            }
                            else
                            {
                                // The third argument is one unit per 30 characters, capped at 6: a
                                // 90-character text gives 3, and 300 characters gives 6.
                                erro = await WatsApp.SendMensage(it.Texto, it.Cel, Math.Min(6, it.Texto.Length / 30), it.Venda);
                                ok = erro.Length == 0;
                            }
                        }
                        catch (Exception ex) { erro = ex.Message; }
                        // The wait grows with the attempt: 10 s after the first failure and 20 s
                        // after the second; none follows the third.
                        if (!ok && it.Tentativas < 3) await Task.Delay(it.Tentativas * 10000);
                    }
                    it.Enviando = false;
                    lock (trava)
                    {
                        fila.Remove(it);
                        if (!ok) falhas.Add((it.Nome.Length > 0 ? it.Nome : "mensagem") + " para " + it.Cel + (erro.Length > 0 ? " (" + erro + ")" : ""));
                    }
                    // Only successful sends with a usable key go to the recent list; failed items
                    // and sends without a key have their folder deleted.
                    if (ok && it.Chave.Length > 0)
                        GuardarEnviado(it);
                    else if (it.Arquivo != null)
                        try { Directory.Delete(Path.GetDirectoryName(it.Arquivo), true); } catch { }
                    Salvar();
                    Mudou?.Invoke();
                    var temMais = false;
                    lock (trava) temMais = fila.Count > 0;
                    // Pause before the next item only: 1.5 s for text or 3 s for a file, plus a
                    // random 1 to 5 s, so a text item waits 2.5 to just under 6.5 s.
                    if (temMais) await Task.Delay((it.Arquivo != null ? 3000 : 1500) + Random.Shared.Next(1000, 5000));
                }
            }
            finally
            {
                // Cleared before the warning is shown, under the same lock as the loop's last
                // check, so items added afterwards start a new loop on their own.
                if (!liberado) lock (trava) rodando = false;
                AvisarFalhas();
            }
        }

        /// <summary>
        /// Shows at most 15 failure lines plus a count of the rest, and clears the list under the
        /// lock so each failure is reported once.
        /// </summary>
        private static void AvisarFalhas()
        {
            string texto;
            lock (trava)
            {
                if (falhas.Count == 0) return;
                texto = string.Join("\n", falhas.Take(15)) + (falhas.Count > 15 ? $"\n... e mais {falhas.Count - 15}" : "");
                falhas.Clear();
            }
            try
            {
                // The box is posted through BeginInvoke on the first visible open form so it runs
                // on that form's UI thread and not on the sending task; with no visible form
                // nothing is shown.
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible);
                if (form != null && !form.IsDisposed)
                    form.BeginInvoke(new Action(() =>
                        MessageBox.Show("Não foi possível enviar no WhatsApp:\n\n" + texto,
                            "Envios do WhatsApp", MessageBoxButtons.OK, MessageBoxIcon.Warning)));
            }
            catch { }
        }
    }

    internal static class CaixaSenha
    {
        /// <summary>
        /// Modal prompt with a masked text box. With no owner it is centered on the screen, shown
        /// in the taskbar and kept on top so it isn't hidden behind other windows.
        /// </summary>
        public static string Pedir(IWin32Window dono, string titulo, string texto)
        {
            using (var form = new Form())
            {
                form.Text = titulo;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = dono != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = dono == null;
                form.TopMost = dono == null;
                form.Font = new Font("Segoe UI", 10.0f);
                form.AutoScaleMode = AutoScaleMode.Dpi;
                form.ClientSize = new Size(420, 160);
                var rotulo = new Label { Text = texto, AutoSize = false, Location = new Point(14, 12), Size = new Size(392, 58) };
                var caixa = new TextBox { UseSystemPasswordChar = true, Location = new Point(14, 74), Width = 392 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(226, 114), Size = new Size(86, 32) };
                var cancelar = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel, Location = new Point(320, 114), Size = new Size(86, 32) };
                form.Controls.AddRange(new Control[] { rotulo, caixa, ok, cancelar });
                form.AcceptButton = ok;
                form.CancelButton = cancelar;
                // Returns the typed text on OK, even when it is empty, and null on Cancel or when
                // the dialog is closed.
                return (dono != null ? form.ShowDialog(dono) : form.ShowDialog()) == DialogResult.OK ? caixa.Text : null;
            }
        }
    }
}
