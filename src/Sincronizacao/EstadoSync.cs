/*
 * Keeps the synchronization state in one JSON file per database, named after the database in the
 * MySQL connection string. Carregar reads that file and, the first time an older file is loaded,
 * moves a stored DiasPedidos of 31 to 90, then saves again. Salvar writes through a temporary
 * file. Read and write failures are logged under "AppSync" and never thrown, so callers always get
 * an object back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MySqlConnector;
using Newtonsoft.Json;

namespace BrinoNor.Sincronizacao;

/// <summary>Estado da sincronização gravado em JSON, um arquivo por banco: o que já foi
/// enviado, o intervalo automático e o resultado da última sincronização.</summary>
internal sealed class EstadoSync
{
    public Dictionary<string, string> Enviados { get; set; } = new();

    public Dictionary<string, string> ErrosEdicao { get; set; } = new();

    public string AcessosEnviados { get; set; } = "";
    public string ChaveWhatsAppEnviada { get; set; } = "";
    public DateTime? AcessosEm { get; set; }
    public DateTime? ChaveWhatsAppEm { get; set; }

    public bool Automatico { get; set; }
    public int Minutos { get; set; } = 10;
    public bool ExecutarTarefasDoApp { get; set; }
    public int DiasPedidos { get; set; } = 90;
    public bool ManterAberto { get; set; }

    public DateTime? UltimaSincronizacao { get; set; }
    public string UltimoResultado { get; set; } = "";
    public DateTime? UltimaTentativa { get; set; }

    /// <summary>Última importação de planilha.</summary>
    public DateTime? PlanilhaEm { get; set; }
    public int PlanilhaPedidos { get; set; }

    public string PlanilhaData { get; set; } = "";

    public List<ImportacaoPlanilha> PlanilhasImportadas { get; set; } = new();

    /// <summary>Estados antigos podiam ter 31 dias gravados; ao carregar, esse valor passa a 90 uma única vez.</summary>
    public bool Dias90 { get; set; }

    private static string Arquivo()
    {
        var banco = "banco";
        // If the connection string can't be parsed or has no database, the name stays "banco".
        try { banco = new MySqlConnectionStringBuilder(MySql.ender_mysql).Database ?? "banco"; }
        catch { }
        // Only letters and digits are kept, so "loja-01" becomes "loja01" and gives
        // "estado_loja01.json".
        banco = new string(banco.Where(char.IsLetterOrDigit).ToArray());
        return Path.Combine(Global.DiretorioConfigInterno, "AppSync",
          "estado_" + banco + ".json");
    }

    public static EstadoSync Carregar()
    {
        try
        {
            var arq = Arquivo();
            if (File.Exists(arq))
            {
                var estado = JsonConvert.DeserializeObject<EstadoSync>(File.ReadAllText(arq))
                            ?? new EstadoSync();
                // A false flag marks a file from before this migration. Only 31 is replaced and
                // other values stay. Saving at once keeps the change from running on every load.
                if (!estado.Dias90)
                {
                    if (estado.DiasPedidos == 31) estado.DiasPedidos = 90;
                    estado.Dias90 = true;
                    estado.Salvar();
                }
                return estado;
            }
        }
        catch (Exception ex)
        {
            Global.Log("Não consegui ler o estado da sincronização: " + ex.Message, "AppSync");
        }
        // A missing or unreadable file gives defaults with Dias90 already true, so a new state is
        // never migrated.
        return new EstadoSync { Dias90 = true };
    }

    public void Salvar()
    {
        try
        {
            var arq = Arquivo();
            Directory.CreateDirectory(Path.GetDirectoryName(arq)!);
            // The whole JSON goes to the ".tmp" file first and is then moved over the real file,
            // so the old file is replaced only after the write has finished.
            var tmp = arq + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(this));
            File.Move(tmp, arq, true);
        }
        catch (Exception ex)
        {
            Global.Log("Não consegui gravar o estado da sincronização: " + ex.Message, "AppSync");
        }
    }
}
