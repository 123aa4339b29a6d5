using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.IO;
using NAudio.Wave;

namespace BrinoNor.WhatsApp
{
    /// <summary>
    /// Plays the arrival sound for the messaging panel. Every public entry swallows its own
    /// exceptions, so a sound failure never reaches the caller.
    /// </summary>
    internal static class AvisoSonoro
    {
        // Tocador nativo (System.Media): usa o driver de audio que ja esta em uso no programa
        private static SoundPlayer? som;
        private static readonly object trava = new object();
        /// <summary>
        /// Keyed by tone and clamped volume, for example "suave|40". It only grows, with at most
        /// one entry per tone and volume pair.
        /// </summary>
        private static readonly Dictionary<string, byte[]> geradas = new();  // toques gerados (toque|volume) -> wav
        private static DateTime ultimo = DateTime.MinValue;

        // Arquivos .wav da pasta Media do Windows, + toques gerados + arquivo proprio
        public static List<(string Chave, string Nome)> ListarToques()
        {
            // Generated tones come first, so the list is never empty even when the Media folder is
            // missing or unreadable.
            var lista = ToqueSintetico.Toques.ToList();
            try
            {
                if (Directory.Exists(PastaMedia))
                {
                    foreach (var arq in Directory.GetFiles(PastaMedia, "*.wav").OrderBy(x => x, StringComparer.CurrentCultureIgnoreCase))
                    {
                        var nome = Path.GetFileNameWithoutExtension(arq);
                        // os Ring*/Alarm* (longos) nao servem de aviso
                        if (nome.StartsWith("Alarm", StringComparison.OrdinalIgnoreCase)) continue;
                        if (nome.StartsWith("Ring", StringComparison.OrdinalIgnoreCase)) continue;
                        // Files over 350000 bytes are skipped. The existing comment reads that
                        // size as roughly 1.8 s.
                        if (new FileInfo(arq).Length > 350000) continue;     // acima de ~1,8s, deixa de ser aviso
                        lista.Add(("win:" + Path.GetFileName(arq),
                                   "Windows: " + (nome.StartsWith("Windows ", StringComparison.OrdinalIgnoreCase) ? nome[8..] : nome)));
                    }
                }
            }
            catch { }
            // The "arquivo" key is last and is what ArquivoDoToque checks to use the user's own
            // file.
            lista.Add(("arquivo", "Escolher um arquivo (.wav ou .mp3)..."));
            return lista;
        }

        // O aviso de chegada: respeita as preferencias todas (tocar, volume, contatos, silenciadas) e o intervalo anti-cascata
        public static void AoChegar(Conversas c)
        {
            try
            {
                var p = PreferenciasAviso.Atual;
                if (!p.Tocar || p.Silenciada(c)) return;
                // With known-contacts-only on, groups are always silent. An unknown number is only
                // silenced once the contact book is loaded, so before loading every private chat
                // still sounds.
                if (p.SoCadastrados && (c.EhGrupo || (AgendaContatos.Carregada && AgendaContatos.Classificar(c.Numero).Tipo == TipoContatoAgenda.Desconhecido))) return;
                Tocar(p);
            }
            catch { }
        }

        // Avisa na hora: forcar = true ignora o intervalo anti-cascata (botao de testar, troca de aba)
        public static void Tocar(PreferenciasAviso p, bool forcar = false)
        {
            try
            {
                if (!forcar)
                {
                    if (!p.Tocar) return;
                    // At most one sound per 1200 ms, so a burst of arriving messages plays once.
                    if (DateTime.Now - ultimo < TimeSpan.FromMilliseconds(1200)) return;
                }
                // The time is stamped before the volume check, so a muted ring at volume 0 still
                // starts the 1200 ms window.
                ultimo = DateTime.Now;
                if (p.Volume <= 0) return;                     // "tocar" ligado mas no volume 0 = so o sinal na aba
                string arq = ArquivoDoToque(p);
                // An empty path means a generated tone. A chosen file that has gone missing falls
                // back to a generated tone rather than staying silent.
                if (arq.Length > 0) TocarArquivo(arq, p.Volume); else TocarGerado(p);
            }
            catch { }
        }

        // Arquivo do toque escolhido: o proprio (p.Toque == "arquivo"), o da pasta Media (prefixo win:) ou vazio (gerado)
        private static string ArquivoDoToque(PreferenciasAviso p)
        {
            if (p.Toque == "arquivo") return p.Arquivo.Length > 0 && File.Exists(p.Arquivo) ? p.Arquivo : "";
            if (p.Toque.StartsWith("win:", StringComparison.Ordinal))
            {
                // GetFileName strips any directory part, so a stored key can only name a file
                // directly inside the Media folder.
                var arq = Path.Combine(PastaMedia, Path.GetFileName(p.Toque[4..]));
                return File.Exists(arq) ? arq : "";
            }
            return "";
        }

        // Toque gerado em memoria (os da ToqueSintetico), em cache por toque+volume
        private static void TocarGerado(PreferenciasAviso p)
        {
            // An unknown or stale key plays "suave" instead of failing.
            string tipo = ToqueSintetico.Toques.Any(t => t.Valor == p.Toque) ? p.Toque : "suave";
            int vol = Math.Clamp(p.Volume, 0, 100);
            string chaveCache = tipo + "|" + vol;
            byte[] dados;
            lock (trava)
                if (!geradas.TryGetValue(chaveCache, out dados))
                    geradas[chaveCache] = dados = ToqueSintetico.Gerar(tipo, vol);
            // troca o som direto pelo driver nativo (sem fila, sem acumular)
            var novo = new SoundPlayer(new MemoryStream(dados));
            SoundPlayer? ant;
            // The current player is swapped under the lock and the old one is stopped outside it,
            // so only the newest sound plays.
            lock (trava) { ant = som; som = novo; }
            try { ant?.Stop(); ant?.Dispose(); } catch { }
            novo.Play();
        }

        // O .wav ou o .mp3 pelo NAudio (NAudio acha o codec MP3 no Windows) com volume e troca limpa.
        private static void TocarArquivo(string caminho, int volume)
        {
            // Stops any file still playing, so two files never overlap.
            PararArquivo();
            var leitor = new AudioFileReader(caminho);
            // Example: volume 50 gives 0.5^1.5 ≈ 0.35, and volume 100 gives 1.0.
            leitor.Volume = (float)Math.Pow(Math.Clamp(volume, 0, 100) / 100.0, 1.5);   // mesma curva percebida do gerado
            var saidaAqui = new WaveOutEvent();
            try { saidaAqui.Init(leitor); }
            catch { saidaAqui.Dispose(); leitor.Dispose(); throw; }
            saidaAqui.PlaybackStopped += (s, e) =>
            {
                // Clears the shared field only if it still points to this output, so a newer sound
                // started meanwhile is left alone.
                lock (trava) { if (ReferenceEquals(saida, saidaAqui)) saida = null; }
                try { saidaAqui.Dispose(); leitor.Dispose(); } catch { }       // libera o arquivo quando termina
            };
            lock (trava) saida = saidaAqui;
            saidaAqui.Play();
        }

        private static void PararArquivo()
        {
            WaveOutEvent? ant;
            lock (trava) { ant = saida; saida = null; }
            try { ant?.Stop(); } catch { }        // o Dispose vem pelo PlaybackStopped
        }

        // Pasta Media do Windows: "C:\Windows\Media"
        private static string PastaMedia => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "Media");
        private static WaveOutEvent? saida;
    }
}
