using NAudio.Wave;
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Collections.Concurrent;
using System.Drawing.Drawing2D;
using System.IO.Compression;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using Google.GenAI;
using Velopack;
using Path = System.IO.Path;
using PdfSharp.Drawing;
using PdfSharp;
using QRCoder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MySqlConnector;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Text.Json;

namespace BrinoNor.WhatsApp
{
    /// <summary>Preferências de aviso sonoro deste computador: se o aviso apita, qual toque, qual arquivo e o volume.
    /// Ficam em arquivo, por computador.</summary>
    internal sealed class PreferenciasAviso
    {
        /// <summary>Só dispara o aviso para conversas que já estão em "Meus Clientes".</summary>
        public bool SoCadastrados { get; set; }
        /// <summary>
        /// Defaults for a computer that has no saved file yet.
        /// </summary>
        public bool Tocar { get; set; } = true;
        public string Toque { get; set; } = "suave";
        public string Arquivo { get; set; } = "";
        public int Volume { get; set; } = 70;

        /// <summary>Avisa que as preferências foram salvas.</summary>
        public static event Action? Mudou;

        /// <summary>Quando ligado, os grupos de WhatsApp não apitam (só as conversas individuais).</summary>
        public bool SilenciarGrupos { get; set; }
        private static string Caminho => Path.Combine(Global.DiretorioConfigInterno, "WhatsApp", "avisos.json");
        private static PreferenciasAviso Carregar()
        {
            // A missing, unreadable or invalid file, or one that holds JSON null, falls back to
            // the defaults without an error.
            try { if (File.Exists(Caminho)) return JsonConvert.DeserializeObject<PreferenciasAviso>(File.ReadAllText(Caminho)) ?? new(); } catch { }
            return new PreferenciasAviso();
        }
        public void Salvar()
        {
            // Volume is kept between 0 and 100 before writing, so a value out of range never
            // reaches the file.
            Volume = Math.Clamp(Volume, 0, 100);
            // Write errors are swallowed, but Mudou still fires, so listeners may see values that
            // did not reach the disk.
            try { Directory.CreateDirectory(Path.GetDirectoryName(Caminho)!); File.WriteAllText(Caminho, JsonConvert.SerializeObject(this, Formatting.Indented)); } catch { }
            // An exception thrown by a listener is swallowed so that saving never fails because of
            // a subscriber.
            try { Mudou?.Invoke(); } catch { }
        }

        /// <summary>O que está valendo para uma conversa: silenciada ou um grupo com o "silenciar grupos" ligado.</summary>
        public bool Silenciada(Conversas c) => c.Silenciada || (c.EhGrupo && SilenciarGrupos);

        /// <summary>A preferência salva, carregada do disco uma vez.</summary>
        public static PreferenciasAviso Atual { get; } = Carregar();
    }
}
