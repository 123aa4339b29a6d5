/*
 * Holds the client data that automatic orders use and reads and writes it in MySQL. LoadCliente
 * builds a Client, including the dictionary parsed from the ConversionData JSON column.
 * SaveClienteConversionData writes that dictionary back as JSON for the same codigo. Each call
 * opens its own connection, and failures are logged instead of thrown. A caller must therefore
 * test for Id 0 to tell a missing or failed load from a real client.
 */
using System;
using System.Collections.Generic;
using MySqlConnector;
using Newtonsoft.Json;

namespace BrinoNor
{
    /// <summary>Cliente dos pedidos automáticos, com os fatores de conversão aprendidos (clientes.ConversionData).</summary>
    public class Client
    {
        public int Id { get; set; }
        public string Nome { get; set; } = "";
        public int IdRede { get; set; }
        /// <summary>
        /// After LoadCliente this is never null: it is empty when the column is NULL or holds JSON
        /// null.
        /// </summary>
        public Dictionary<string, ConversionInfo> ConversionData { get; set; } = new();
    }

    /// <summary>Fator aprendido para um produto; as chaves são as do JSON em clientes.ConversionData.</summary>
    public class ConversionInfo
    {
        public double Factor { get; set; }
        public int Count { get; set; }
        public DateTime LastUpdated { get; set; }
    }

    /// <summary>Média e desvio das quantidades recentes de um produto para um cliente.</summary>
    public class HistoricalData
    {
        public double Mean { get; set; }
        public double StdDev { get; set; }
        public string Tipo { get; set; } = "";
        public int IdProduto { get; set; }
    }

    public static class ClienteRepository
    {
        /// <summary>Lê o cliente; Id fica 0 quando não existe ou o banco falha.</summary>
        public static Client LoadCliente(int id)
        {
            try
            {
                using var con = new MySqlConnection(MySql.ender_mysql);
                con.Open();
                using var cmd = new MySqlCommand("select codigo, nome, IdRede, ConversionData from clientes where codigo = @id", con);
                cmd.Parameters.AddWithValue("@id", id);
                using var r = cmd.ExecuteReader();
                // A codigo with no row returns a blank Client with Id 0, the same result as a
                // database error.
                if (!r.Read()) return new Client();
                return new Client
                {
                    Id = Convert.ToInt32(r["codigo"]),
                    Nome = r["nome"] as string ?? "",
                    IdRede = r["IdRede"] is DBNull ? 0 : Convert.ToInt32(r["IdRede"]),
                    ConversionData = r["ConversionData"] is string json
                        ? JsonConvert.DeserializeObject<Dictionary<string, ConversionInfo>>(json) ?? new() : new()
                };
            }
            catch (Exception ex)
            {
                Global.Log(ex.Message, "ClienteRepository");
                return new Client();
            }
        }

        public static void SaveClienteConversionData(int id, Dictionary<string, ConversionInfo> dados)
        {
            try
            {
                using var con = new MySqlConnection(MySql.ender_mysql);
                con.Open();
                using var cmd = new MySqlCommand("update clientes set ConversionData = @dados where codigo = @id", con);
                // The whole dictionary replaces the stored JSON. An id with no row updates nothing
                // and raises no error.
                cmd.Parameters.AddWithValue("@dados", JsonConvert.SerializeObject(dados));
                cmd.Parameters.AddWithValue("@id", id);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex) { Global.Log(ex.Message, "ClienteRepository"); }
        }
    }
}
