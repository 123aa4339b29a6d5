/*
 * Reads the pending WhatsApp sends from one of two database tables and turns each into an
 * Agendada. Each record holds the last 8 digits of the phone, a text and the send time in Unix
 * seconds. Carregar runs the query on a pool thread.
 */
namespace BrinoNor.WhatsApp;

/// <summary>
/// Quando is 0 when the row has no usable date. The Id prefix "m" or "e" tells which table the row
/// came from.
/// </summary>
sealed record Agendada(string Id, string Chave, string Texto, long Quando);

/// <summary>O que está agendado para enviar no WhatsApp, a partir do banco. Só lê (consulta leve) e roda fora da tela.</summary>
static class AgendadasWhats
{
    /// <summary>compras=true lê a fila da aba Compras (MsgEnviarWhatsApp); false lê os programados da aba Envios (EnviosProgramados, os do WhatsApp).</summary>
    public static async Task<List<Agendada>> Carregar(bool compras) => await Task.Run(() =>
    {
        var lista = new List<Agendada>();
        try
        {
            if (compras)
            {
                // Returns at most 200 rows, the lowest Ids first.
                foreach (System.Data.DataRow r in MySql.ReadMySql("select Id,Msg,Cel,DataHoraMinEnviar from MsgEnviarWhatsApp order by Id limit 200").Rows)
                {
                    // Keeps only the digits. Numbers with fewer than 8 digits cannot form a key
                    // and are skipped.
                    string cel = new([.. (Convert.ToString(r["Cel"]) ?? "").Where(char.IsDigit)]);
                    if (cel.Length < 8)
                        continue;
                    // DateTimeOffset takes the offset from the DateTime's Kind, and an unspecified
                    // Kind counts as local time.
                    long quando = r["DataHoraMinEnviar"] is DateTime d ? new DateTimeOffset(d).ToUnixTimeSeconds() : 0;
                    lista.Add(new Agendada("m" + r["Id"], cel[^8..], Convert.ToString(r["Msg"]) ?? "", quando));
                }
            }
            else
            {
                foreach (System.Data.DataRow r in MySql.ReadMySql("select Id,Contato from EnviosProgramados where JSON_UNQUOTE(JSON_EXTRACT(Contato, '$.WhatsApp.Contato')) is not null and JSON_UNQUOTE(JSON_EXTRACT(Contato, '$.WhatsApp.Contato')) <> '' order by Id limit 200").Rows)
                {
                    if (r["Contato"] == DBNull.Value)
                        continue;
                    var jc = Newtonsoft.Json.Linq.JObject.Parse((string)r["Contato"]);
                    string cel = new([.. ((string?)jc["WhatsApp"]?["Contato"] ?? "").Where(char.IsDigit)]);
                    if (cel.Length < 8)
                        continue;
                    // Boleto is checked before Danf, so a row flagged with both is described as a
                    // boleto.
                    string desc = (bool?)jc["Boleto"] == true ? "Boleto (PDF) na fila de envio automático" : (bool?)jc["Danf"] == true ? "DANFE da nota fiscal na fila de envio automático" : "Arquivo na fila de envio automático";
                    long quando = 0;
                    if (DateTime.TryParse((string?)jc["WhatsApp"]?["DhProximoEnvio"], out var dh))
                        quando = new DateTimeOffset(dh).ToUnixTimeSeconds();
                    lista.Add(new Agendada("e" + r["Id"], cel[^8..], desc, quando));
                }
            }
        }
        catch { }
        return lista;
    });
}
