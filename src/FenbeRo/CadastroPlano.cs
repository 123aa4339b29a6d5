namespace BrinoNor.FenbeRo;

using BrinoNor.PlanilhaOnline;
using MySqlConnector;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// Holds one registered plan: file path, sheet, client, nickname, two numeric bounds and
/// description.
/// </summary>
public sealed record CadastroPlano(string Caminho, string Aba, int Cliente, string Apelido, int Apos, int Antes, string Descricao);
