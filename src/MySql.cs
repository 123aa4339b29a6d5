/*
 * Runs SQL text against a MySQL server through MySqlConnector. Each call opens a new connection
 * from the shared string ender_mysql and disposes it when the call ends. Every method first checks
 * the static Conexão flag and, if it is unset, returns an empty table, -1 or false without
 * contacting the server. Read failures are reported through the static Error flag and write
 * failures through the return value, with a message box shown only when the error argument is 1.
 * Overloads taking Venda rewrite queries through ParaCompras first, and EnviarDadosEsp32 combines
 * two reads into a delimited text body that it posts over HTTP.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using BrinoNor.Conf;
using MySqlConnector;

namespace BrinoNor
{
	public class MySql
	{
		/// <summary>
		/// Starts false; while it is false, every method below warns through Global.Aviso and
		/// returns its failure value.
		/// </summary>
		public static bool Conexão = false;

		/// <summary>
		/// Set only by the two ReadMySql overloads: false after a successful read, true when there
		/// is no connection or the query threw. It is shared static state, so a caller must check
		/// it right after its own read, before another read resets it.
		/// </summary>
		public static bool Error;

		/// <summary>
		/// Connection string handed to every new MySqlConnection.
		/// </summary>
		public static string ender_mysql = "";

		/// <summary>
		/// Returns the query's rows. The table is returned even on failure, so check Error rather
		/// than Rows.Count to tell an empty result from a failed one.
		/// </summary>
		public static DataTable ReadMySql(string Query, int MostarError = 1)
		{
			if (!Conexão)
			{
				Global.Aviso("Não a conexão com o banco de dados.");
				Error = true;
				return new DataTable();
			}
			DataTable dataTable = new DataTable();
			Error = false;
			try
			{
				using MySqlConnection mySqlConnection = new MySqlConnection(ender_mysql);
				mySqlConnection.Open();
				using MySqlDataAdapter mySqlDataAdapter = new MySqlDataAdapter(Query, mySqlConnection);
				mySqlDataAdapter.Fill(dataTable);
			}
			catch (Exception ex)
			{
				// Any value other than 1 suppresses the message box; EnviarDadosEsp32 passes 0 so
				// its reads fail silently.
				if (MostarError == 1)
				{
					MessageBox.Show(ex.Message);
				}
				Error = true;
			}
			return dataTable;
		}

		/// <summary>
		/// Returns the auto-increment id reported by the command after the write, or -1 when there
		/// is no connection or the command throws.
		/// </summary>
		public static long WriteMySqlGetId(string Query, int MostarError = 1)
		{
			if (!Conexão)
			{
				Global.Aviso("Não a conexão com o banco de dados.");
				return -1L;
			}
			try
			{
				using MySqlConnection mySqlConnection = new MySqlConnection(ender_mysql);
				mySqlConnection.Open();
				using MySqlCommand mySqlCommand = new MySqlCommand("SET SQL_SAFE_UPDATES=0;" + Query, mySqlConnection);
				mySqlCommand.ExecuteNonQuery();
				return mySqlCommand.LastInsertedId;
			}
			catch (Exception ex)
			{
				if (MostarError == 1)
				{
					MessageBox.Show(ex.Message);
				}
				return -1L;
			}
		}

		/// <summary>
		/// Returns true when the batch ran without an exception. Unlike ReadMySql, it never touches
		/// Error.
		/// </summary>
		public static bool WriteMySql(string Query, int MostarError = 1)
		{
			if (!Conexão)
			{
				Global.Aviso("Não a conexão com o banco de dados.");
				return false;
			}
			try
			{
				using MySqlConnection mySqlConnection = new MySqlConnection(ender_mysql);
				mySqlConnection.Open();
				using MySqlCommand mySqlCommand = new MySqlCommand("SET SQL_SAFE_UPDATES=0;" + Query, mySqlConnection);
				mySqlCommand.ExecuteNonQuery();
				return true;
			}
			catch (Exception ex)
			{
				if (MostarError == 1)
				{
					MessageBox.Show(ex.Message);
				}
				return false;
			}
		}

		/// <summary>
		/// Runs all queries on one connection inside one transaction, reusing a single command, so
		/// either every query is applied or none is. An empty list commits only the SET statement
		/// and returns true.
		/// </summary>
		public static bool WriteMySqlTransaction(List<string> queries, int MostrarError = 1)
		{
			if (!Conexão)
			{
				Global.Aviso("Não há conexão com o banco de dados.");
				return false;
			}
			try
			{
				using MySqlConnection mySqlConnection = new MySqlConnection(ender_mysql);
				mySqlConnection.Open();
				using MySqlTransaction mySqlTransaction = mySqlConnection.BeginTransaction();
				try
				{
					using MySqlCommand mySqlCommand = mySqlConnection.CreateCommand();
					mySqlCommand.Transaction = mySqlTransaction;
					mySqlCommand.CommandText = "SET SQL_SAFE_UPDATES=0;";
					mySqlCommand.ExecuteNonQuery();
					foreach (string query in queries)
					{
						mySqlCommand.CommandText = query;
						mySqlCommand.ExecuteNonQuery();
					}
					mySqlTransaction.Commit();
					return true;
				}
				catch (Exception ex)
				{
					// Undoes every query in the list that had already run before the failure.
					mySqlTransaction.Rollback();
					if (MostrarError == 1)
					{
						MessageBox.Show(ex.Message);
					}
					return false;
				}
			}
			catch (Exception ex)
			{
				// Reached when opening the connection or starting the transaction throws, or when
				// Rollback itself throws.
				if (MostrarError == 1)
				{
					MessageBox.Show(ex.Message);
				}
				return false;
			}
		}

		/// <summary>
		/// Lowercases the whole query, then applies substring replacements in order, for example
		/// "SELECT * FROM vendas WHERE cliente=1" becomes "select * from compras where forn=1".
		/// "clientes" is replaced before "cliente" so it yields "fornecedores" rather than
		/// "fornes". Matches are plain substrings, so literals and other names containing these
		/// words change too.
		/// </summary>
		public static string ParaCompras(string Query)
		{
			return Query.ToLower().Replace("apelido", "nome").Replace("vendas", "compras").Replace("clientes", "fornecedores")
				.Replace("venda", "compra")
				.Replace("cliente", "forn");
		}

		/// <summary>
		/// With Venda true the query runs unchanged; with false it is rewritten by ParaCompras
		/// first. Error is reset before the connection check, but it ends up set the same way as in
		/// the first overload.
		/// </summary>
		public static DataTable ReadMySql(string Query, bool Venda, int MostarError = 1)
		{
			DataTable dataTable = new DataTable();
			Error = false;
			if (!Conexão)
			{
				Global.Aviso("Não a conexão com o banco de dados.");
				Error = true;
				return dataTable;
			}
			if (!Venda)
			{
				Query = ParaCompras(Query);
			}
			try
			{
				using MySqlConnection mySqlConnection = new MySqlConnection(ender_mysql);
				mySqlConnection.Open();
				using MySqlDataAdapter mySqlDataAdapter = new MySqlDataAdapter(Query, mySqlConnection);
				mySqlDataAdapter.Fill(dataTable);
			}
			catch (Exception ex)
			{
				if (MostarError == 1)
				{
					MessageBox.Show(ex.Message);
				}
				Error = true;
			}
			return dataTable;
		}

		/// <summary>
		/// Same as WriteMySql above, with the ParaCompras rewrite applied when Venda is false.
		/// </summary>
		public static bool WriteMySql(string Query, bool Venda, int MostarError = 1)
		{
			if (!Conexão)
			{
				Global.Aviso("Não a conexão com o banco de dados.");
				return false;
			}
			if (!Venda)
			{
				Query = ParaCompras(Query);
			}
			try
			{
				using MySqlConnection mySqlConnection = new MySqlConnection(ender_mysql);
				mySqlConnection.Open();
				using MySqlCommand mySqlCommand = new MySqlCommand("SET SQL_SAFE_UPDATES=0;" + Query, mySqlConnection);
				mySqlCommand.ExecuteNonQuery();
				return true;
			}
			catch (Exception ex)
			{
				if (MostarError == 1)
				{
					MessageBox.Show(ex.Message);
				}
				return false;
			}
		}

		/// <summary>
		/// Returns false when either query errors or returns no rows, when the HTTP call throws, or
		/// when the reply is not "OK".
		/// </summary>
		public static async Task<bool> EnviarDadosEsp32()
		{
			string Query = "select Domingo,Segunda,Terca,Quarta,Quinta,Sexta,Sabado,tabcompras.Preco 'Preco', IdForn,IdRota,IdProd,Nome,Descricao from tabCompras join fornecedores on tabCompras.IdForn = fornecedores.codigo join produtos on tabCompras.IdProd = produtos.codigo order by Nome,Descricao";
			// For each route, every tabCompras row's weekday quantity is divided by its product's
			// ocupacao, rounded up, and summed. For example, 25 units with ocupacao 10 gives
			// CEILING(2.5) = 3. Routes with no tabCompras rows drop out through the inner join.
			string Query2 = "SELECT \r\n    r.codigo,\r\n    r.Nome,\r\n    COALESCE(SUM(calc.DOM),0) AS DOM,\r\n    COALESCE(SUM(calc.SEG),0) AS SEG,\r\n    COALESCE(SUM(calc.TER),0) AS TER,\r\n    COALESCE(SUM(calc.QUA),0) AS QUA,\r\n    COALESCE(SUM(calc.QUI),0) AS QUI,\r\n    COALESCE(SUM(calc.SEX),0) AS SEX,\r\n    COALESCE(SUM(calc.SAB),0) AS SAB\r\nFROM rotasForn r\r\nJOIN (\r\n    SELECT \r\n        t.IdRota,\r\n        CEILING(domingo/ocupacao) AS DOM,\r\n        CEILING(segunda/ocupacao) AS SEG,\r\n        CEILING(terca/ocupacao) AS TER,\r\n        CEILING(quarta/ocupacao) AS QUA,\r\n        CEILING(quinta/ocupacao) AS QUI,\r\n        CEILING(sexta/ocupacao) AS SEX,\r\n        CEILING(sabado/ocupacao) AS SAB\r\n    FROM tabCompras t\r\n    JOIN produtos p ON t.IdProd = p.codigo\r\n    \r\n) AS calc ON r.codigo = calc.IdRota\r\nGROUP BY r.codigo, r.Nome\r\n\r\n";
			// Error is tested immediately after each read because the next ReadMySql call resets
			// it.
			DataTable dataTable = ReadMySql(Query, 0);
			if (Error)
			{
				return false;
			}
			if (dataTable.Rows.Count == 0)
			{
				return false;
			}
			DataTable dataTable2 = ReadMySql(Query2, 0);
			if (Error)
			{
				return false;
			}
			if (dataTable2.Rows.Count == 0)
			{
				return false;
			}
			string text = "";
			foreach (DataRow row in dataTable2.Rows)
			{
				// ':', ';' and '&' are removed because they are the field, record and section
				// separators of the payload.
				string text2 = ((string)row["Nome"]).Replace(":", "").Replace(";", "").Replace("&", "");
				// Route record: codigo;Nome;then seven day counts, Sunday to Saturday, ending in
				// ':'.
				text = text + row["codigo"].ToString() + ";" + text2 + ";";
				text = text + row["Dom"]?.ToString() + ";" + row["Seg"]?.ToString() + ";" + row["Ter"]?.ToString() + ";" + row["Qua"]?.ToString() + ";" + row["Qui"]?.ToString() + ";" + row["Sex"]?.ToString() + ";" + row["Sab"]?.ToString() + ":";
			}
			if (text.Length > 0)
			{
				// Turns the last route record's trailing ':' into '&', which ends the route
				// section, for example "1;Norte;3;0;0;0;0;0;2:" becomes "...;2&".
				text = text[..^1] + "&";
			}
			foreach (DataRow row2 in dataTable.Rows)
			{
				string text3 = ((string)row2["Nome"]).Replace(":", "").Replace(";", "").Replace("&", "");
				string text4 = ((string)row2["Descricao"]).Replace(":", "").Replace(";", "").Replace("&", "");
				// Purchase record: seven day quantities, Preco, IdForn, IdRota, IdProd, Nome and
				// Descricao, ending in ':'.
				text = text + row2["Domingo"].ToString() + ";" + row2["Segunda"].ToString() + ";" + row2["Terca"].ToString() + ";" + row2["Quarta"].ToString() + ";" + row2["Quinta"].ToString() + ";" + row2["Sexta"].ToString() + ";" + row2["Sabado"].ToString() + ";" + row2["Preco"].ToString() + ";" + row2["IdForn"].ToString() + ";" + row2["IdRota"].ToString() + ";" + row2["IdProd"].ToString() + ";" + text3 + ";" + text4 + ":";
			}
			if (text.Length > 0)
			{
				// Drops the final record's ':' so the body ends on the last field.
				text = text[..^1];
			}
			string requestUri = "http://" + ConfigGerais.ConfigGeral.TabCompras.IpEsp32 + "/atualizar";
			using HttpClient httpClient = new HttpClient();
			try
			{
				// Sends the local time as dd/MM/yyyy HH:mm:ss in a Data-Hora header.
				httpClient.DefaultRequestHeaders.Add("Data-Hora", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
				string text5 = "----" + Guid.NewGuid().ToString("N");
				using MultipartFormDataContent multipartFormDataContent = new MultipartFormDataContent(text5);
				// Rewrites Content-Type so the boundary is sent without the quotes the default
				// header places around it.
				multipartFormDataContent.Headers.Remove("Content-Type");
				multipartFormDataContent.Headers.TryAddWithoutValidation("Content-Type", "multipart/form-data; boundary=" + text5);
				ByteArrayContent byteArrayContent = new ByteArrayContent(Encoding.UTF8.GetBytes(text));
				multipartFormDataContent.Add(byteArrayContent, "file", "dados.txt");
				using HttpResponseMessage httpResponseMessage = await httpClient.PostAsync(requestUri, multipartFormDataContent);
				string text6 = await httpResponseMessage.Content.ReadAsStringAsync();
				// Only a success status with a body that trims to "OK" counts. The conf flag is
				// then cleared, and true is returned whatever that write returns.
				if (httpResponseMessage.IsSuccessStatusCode && text6.Trim() == "OK")
				{
					WriteMySql("update conf set enviarDadosEsp32 = false", 0);
					return true;
				}
				return false;
			}
			catch
			{
				// Any exception, such as a network error, timeout or bad address, is reported as
				// false.
				return false;
			}
		}
	}
}
