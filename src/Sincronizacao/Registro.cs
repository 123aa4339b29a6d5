using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrinoNor.Sincronizacao;

/// <summary>Um registro com tipo, guid, codigo local e dados, pronto para envio.</summary>
internal sealed class Registro
{
    /// <summary>"Tipo|Guid": chave do registro.</summary>
    public string Chave => Tipo + "|" + Guid;

    public string Tipo = "";
    public string Guid = "";
    public int? CodLocal;
    public JObject Dados = new();

    public JObject ParaEnvio() => new()
    {
        ["Tipo"] = Tipo,
        ["GuidApp"] = Guid,
        ["CodLocal"] = CodLocal,
        ["Dados"] = Dados,
    };
}
