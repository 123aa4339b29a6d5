using BrinoNor.Conf;
using MySqlConnector;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace BrinoNor.Sincronizacao
{
    /// <summary>
    /// Traz para o BrinoNor as alterações que vieram do app
    /// (cadastros, preços, pedidos), ligando cada registro pelo GuidApp.
    /// </summary>
    internal sealed class ImportadorApp
    {
        /// <summary>
        /// Adiar means a referenced record hasn't arrived yet, so the record should be retried
        /// later.
        /// </summary>
        internal enum Estado { Ok, Erro, Adiar }
        internal readonly record struct Resultado(Estado Estado, int Cod = 0, string Erro = "");
        sealed record Campo(string Json, string Coluna, int Max, bool TiraBarra = false);
        sealed record Linha(int CodProd, decimal Quant, decimal Preco, bool SalvarPreco);

        static readonly System.Globalization.CultureInfo Inv = System.Globalization.CultureInfo.InvariantCulture;

        static readonly Campo[] CamposCliente =
        {
            new("Nome", "nome", 64), new("Apelido", "apelido", 64, TiraBarra: true), new("Cel", "cel", 64),
            new("Cel2", "cel2", 30), new("Tel", "tel", 64), new("Email", "email", 512),
            new("Cidade", "cidade", 128), new("Bairro", "bairro", 128, TiraBarra: true), new("Ender", "ender", 512),
            new("Numero", "numero", 32), new("Estado", "estado", 2), new("Cep", "cep", 16),
            new("Compl", "compl", 256), new("Cpf", "cpf", 64), new("Ie", "ie", 32), new("CodMun", "cMun", 16)
        };

        static readonly Campo[] CamposFornecedor =
        {
            new("Nome", "nome", 64), new("Cel", "cel", 14), new("Cel2", "cel2", 16),
            new("Bairro", "bairro", 32, TiraBarra: true), new("Email", "email", 64), new("Ender", "ender", 128),
            new("Numero", "numero", 16), new("Cidade", "cidade", 256), new("Estado", "estado", 2)
        };

        static readonly Campo[] CamposProduto =
        {
            new("Nome", "descricao", 64), new("Unidade", "unidade", 2)
        };

        static readonly string[] SiglasDias = { "DOM", "SEG", "TER", "QUA", "QUI", "SEX", "SAB" };
        static readonly string[] ColunasDia = { "domingo", "segunda", "terca", "quarta", "quinta", "sexta", "sabado" };

        /// <summary>Quando verdadeiro, registro que aponta para um cadastro ausente dá erro em vez de ser adiado.</summary>
        public bool VimosTodos;

        static Resultado Ok(int cod = 0) => new(Estado.Ok, cod);
        static Resultado Erro(string texto) => new(Estado.Erro, 0, texto);

        public Resultado Importar(JObject registro)
        {
            string tipo = registro.Value<string>("Tipo") ?? "";
            string guid = (registro.Value<string>("GuidApp") ?? "").ToLowerInvariant();
            // The GUID is compared in lower case, so differences in case from the app match the
            // same record.
            if (guid.Length == 0 || registro["Dados"] is not JObject d) return Erro("Registro sem GUID ou sem dados.");
            bool excluido = registro.Value<bool?>("Excluido") == true;

            try
            {
                return tipo switch
                {
                    "cliente" => Cliente(guid, d, excluido),
                    "fornecedor" => Fornecedor(guid, d, excluido),
                    "produto" => Produto(guid, d, excluido),
                    "venda" => Pedido(true, guid, d, excluido),
                    "compra" => Pedido(false, guid, d, excluido),
                    "preco" => Preco(guid, d, excluido),
                    "gasto" => Gasto(guid, d, excluido),
                    "tabela" => Tabela(guid, d, excluido),
                    "gastoveiculo" => GastoVeiculo(guid, d, excluido),
                    "promocao" => Promocao(guid, d, excluido),
                    "planilhaedit" => excluido ? Ok() : EditarPlanilha(d),
                    _ => Erro("Tipo desconhecido: " + tipo)
                };
            }
            catch (Exception ex)
            {
                Global.Log($"Importar {tipo} {guid}: {ex}", "AppSync");
                return Erro("Erro ao gravar no banco: " + ex.Message);
            }
        }

        static Resultado EditarPlanilha(JObject dados)
        {
            string erro = BrinoNor.Sincronizacao.PlanilhaSite.Editar(dados);
            return erro.Length == 0 ? Ok() : Erro(erro);
        }

        // ------------------------------------------------------------- banco

        static MySqlConnection Abrir()
        {
            // Each handler opens its own connection and fails early when the app has no database
            // connection.
            if (!MySql.Conexão) throw new InvalidOperationException("Sem conexão com o banco de dados.");
            var conexao = new MySqlConnection(MySql.ender_mysql);
            conexao.Open();
            return conexao;
        }

        static MySqlCommand Cmd(MySqlConnection c, MySqlTransaction? t, string sql,
                                params (string Nome, object? Valor)[] ps)
        {
            var comando = new MySqlCommand(sql, c, t);
            foreach (var (nome, valor) in ps) comando.Parameters.AddWithValue(nome, valor ?? DBNull.Value);
            return comando;
        }

        static int? Inteiro(MySqlConnection c, MySqlTransaction? t, string sql,
                            params (string Nome, object? Valor)[] ps)
        {
            using var comando = Cmd(c, t, sql, ps);
            object? valor = comando.ExecuteScalar();
            return valor is null or DBNull ? null : Convert.ToInt32(valor, Inv);
        }

        static void Exec(MySqlConnection c, MySqlTransaction? t, string sql,
                         params (string Nome, object? Valor)[] ps)
        {
            using var comando = Cmd(c, t, sql, ps);
            comando.ExecuteNonQuery();
        }

        /// <summary>Insere uma linha e devolve o código gerado.</summary>
        static long Inserir(MySqlConnection c, MySqlTransaction t, string tabela,
                            List<(string Coluna, object? Valor)> valores)
        {
            string colunas = string.Join(",", valores.Select(v => $"`{v.Coluna}`"));
            // Parameter names are positional (@p0, @p1, …), while column and table names are
            // placed directly in the SQL, so they must come only from code.
            string params_ = string.Join(",", valores.Select((_, i) => "@p" + i));
            using var comando = Cmd(c, t, $"insert into `{tabela}`({colunas}) values ({params_})",
                                    valores.Select((v, i) => ("@p" + i, v.Valor)).ToArray());
            comando.ExecuteNonQuery();
            return comando.LastInsertedId;
        }

        static void Atualizar(MySqlConnection c, string tabela, string colunaChave, int chave,
                              List<(string Coluna, object? Valor)> valores)
        {
            // An empty list sends nothing to the database.
            if (valores.Count == 0) return;
            string sets = string.Join(",", valores.Select((v, i) => $"`{v.Coluna}` = @p{i}"));
            var ps = valores.Select((v, i) => ("@p" + i, v.Valor)).ToList();
            ps.Add(("@chave", chave));
            Exec(c, null, $"update `{tabela}` set {sets} where `{colunaChave}` = @chave", ps.ToArray());
        }

        // ------------------------------------------------------ cadastros do app

        static string Maiusculo(string v, Campo campo)
        {
            // Trim, replacement of "/" with "-", upper case, then truncation to the column's Max.
            // For example, "a/b" with Max 2 becomes "A-".
            v = v.Trim();
            if (campo.TiraBarra) v = v.Replace("/", "-");
            v = v.ToUpper(); // o BrinoNor guarda tudo em maiúsculo
            return v.Length <= campo.Max ? v : v[..campo.Max];
        }

        static void Textos(JObject d, Campo[] campos, List<(string, object?)> valores)
        {
            // Only string values are copied. A missing field or a null is skipped, which leaves
            // the column unchanged on update.
            foreach (var campo in campos)
                if (d.TryGetValue(campo.Json, out var token) && token.Type == JTokenType.String)
                    valores.Add((campo.Coluna, Maiusculo(token.ToString(), campo)));
        }

        static bool Numero(JObject d, string chave, out decimal valor)
        {
            valor = 0;
            return d.TryGetValue(chave, out var token) && NumeroDe(token, out valor);
        }

        static bool NumeroDe(JToken? t, out decimal valor)
        {
            valor = 0;
            if (t is null) return false;
            switch (t.Type)
            {
                // JSON numbers that don't fit in decimal count as missing, not as an error.
                // Strings are parsed by NumeroApp.
                case JTokenType.Integer or JTokenType.Float:
                    try { valor = t.Value<decimal>(); return true; }
                    catch (Exception ex) when (ex is OverflowException or InvalidCastException or FormatException) { return false; }
                case JTokenType.String: return NumeroApp.TentarLer(t.Value<string>(), out valor);
            }
            return false;
        }

        static bool Logico(JObject d, string chave, out bool valor)
        {
            valor = false;
            // Only real JSON booleans count. Values like "true" or 1 are ignored.
            if (!d.TryGetValue(chave, out var token) || token.Type != JTokenType.Boolean) return false;
            valor = token.Value<bool>();
            return true;
        }

        // ----------------------------------------------------- gastos

        Resultado Gasto(string guid, JObject d, bool excluido)
        {
            using var c = Abrir();
            int? existente = Inteiro(c, null, "select Codigo from gastos where GuidApp = @g", ("@g", guid));

            if (excluido)
            {
                if (existente is not null) Exec(c, null, "delete from gastos where Codigo = @c", ("@c", existente));
                return Ok(existente ?? 0);
            }

            var v = new List<(string, object?)>();

            if (d.TryGetValue("Obs", out var txt) && txt.Type == JTokenType.String)
            {
                // Drops control characters and anything above code 255 after converting to upper
                // case. The text is trimmed again because removing characters can expose edge
                // spaces.
                string obs = new string(txt.ToString().Trim().ToUpper().Where(ch => ch >= 32 && ch <= 255).ToArray());
                obs = obs.Trim();
                // Truncated to 120 characters before the minimum-length check, so text that
                // becomes short after cleaning is still rejected.
                if (obs.Length > 120) obs = obs[..120].Trim();
                if (obs.Length < 2) return Erro("A descrição do gasto precisa ter pelo menos 2 letras.");
                v.Add(("Obs", obs));
            }
            else if (existente is null) return Erro("O gasto precisa de uma descrição.");

            if (Numero(d, "Valor", out decimal valor))
            {
                if (valor < 0 || valor > 99999999.99m) return Erro("Valor do gasto inválido.");
                // Zero is allowed only when updating an existing expense. A new one must have a
                // value above zero.
                if (valor == 0 && existente is null) return Erro("O valor do gasto precisa ser maior que zero.");
                v.Add(("Valor", Math.Round(valor, 2)));
            }
            else if (existente is null) return Erro("O gasto precisa de um valor.");

            string? data = d.TryGetValue("Data", out var dataTok) && dataTok.Type == JTokenType.String ? dataTok.ToString() : null;
            // Only the first 10 characters are read as yyyy-MM-dd, so "2024-03-05T10:00" reads as
            // 2024-03-05. The year must be between 2000 and 2100.
            if (data != null && data.Length >= 10
                && DateTime.TryParseExact(data[..10], "yyyy-MM-dd", Inv, DateTimeStyles.None, out var dt)
                && dt.Year is >= 2000 and <= 2100)
                v.Add(("Data", dt.Date));
            else if (data != null || existente is null) return Erro("A data do gasto é inválida.");

            if (Logico(d, "Pago", out bool pago)) v.Add(("Pago", pago));

            if (existente is not null)
            {
                Atualizar(c, "gastos", "Codigo", existente.Value, v);
                return Ok(existente.Value);
            }

            v.Add(("GuidApp", guid));
            using var tBesta = c.BeginTransaction();
            try
            {
                long novo = Inserir(c, tBesta, "gastos", v);
                tBesta.Commit();
                return Ok((int)novo);
            }
            catch (MySqlException er) when (er.Number == 1062)
            {
                tBesta.Rollback();
                return Ok(Inteiro(c, null, "select Codigo from gastos where GuidApp = @g", ("@g", guid)) ?? throw er);
            }
        }

        // ------------------------------------------------------------ gastos de veículos

        /// <summary>Gasto ligado a um veículo, com tipo e local do gasto.</summary>
        Resultado GastoVeiculo(string guid, JObject d, bool excluido)
        {
            using var c = Abrir();
            int? existente = Inteiro(c, null, "select Codigo from gastosveiculos where GuidApp = @g", ("@g", guid));

            if (excluido)
            {
                if (existente is not null) Exec(c, null, "delete from gastosveiculos where Codigo = @c", ("@c", existente));
                return Ok(existente ?? 0);
            }

            var v = new List<(string, object?)>();

            foreach (var (json, tabWpf, tabSqlite, coluna, rotulo) in new[]
            {
                ("Veiculo", "veiculo", "veiculos", "CodVeiculo", "veículo"),
                ("Tipo", "tipogastoveiculo", "tipogastosveiculo", "CodGasto", "tipo de gasto"),
                ("Local", "localgastoveiculo", "locaisgastosveiculos", "Codlocal", "local do gasto")
            })
            {
                // Each of vehicle, type and local is given as a GUID. A new expense needs all
                // three. On an update, only the ones sent are changed.
                string guidPar = d.TryGetValue(json, out var t) && t.Type == JTokenType.String ? t.ToString().Trim() : "";
                if (guidPar.Length > 0)
                {
                    int? cod = ResolverFixo(c, tabWpf, tabSqlite, guidPar);
                    if (cod is null) return Erro("O " + rotulo + " do gasto não foi encontrado no BrinoNor (foi apagado?).");
                    v.Add((coluna, cod));
                }
                else if (existente is null) return Erro("O gasto precisa do " + rotulo + ".");
            }

            if (Numero(d, "Valor", out decimal valor))
            {
                // Unlike regular expenses, vehicle expenses never accept zero, even on update.
                if (valor <= 0 || valor > 99999999.99m) return Erro("Valor do gasto inválido.");
                v.Add(("Valor", Math.Round(valor, 2)));
            }
            else if (existente is null) return Erro("O gasto precisa de um valor.");

            string? data = d.TryGetValue("Data", out var dataTok) && dataTok.Type == JTokenType.String ? dataTok.ToString() : null;
            if (data != null && data.Length >= 10
                && DateTime.TryParseExact(data[..10], "yyyy-MM-dd", Inv, DateTimeStyles.None, out var dt)
                && dt.Year is >= 2000 and <= 2100)
                v.Add(("Data", dt.Date));
            else if (data != null || existente is null) return Erro("A data do gasto é inválida.");

            if (Logico(d, "Pago", out bool pago)) v.Add(("Pago", pago));

            if (existente is not null)
            {
                Atualizar(c, "gastosveiculos", "Codigo", existente.Value, v);
                return Ok(existente.Value);
            }

            v.Add(("GuidApp", guid));
            using var tBesta = c.BeginTransaction();
            try
            {
                long novo = Inserir(c, tBesta, "gastosveiculos", v);
                tBesta.Commit();
                return Ok((int)novo);
            }
            catch (MySqlException er) when (er.Number == 1062)
            {
                tBesta.Rollback();
                return Ok(Inteiro(c, null, "select Codigo from gastosveiculos where GuidApp = @g", ("@g", guid)) ?? throw er);
            }
        }

        /// <summary>
        /// Resolve o código de um cadastro (veículo/tipo/local) a partir do GUID que veio do
        /// app, comparando com o GUID fixo de cada registro da tabela.
        /// </summary>
        static int? ResolverFixo(MySqlConnection c, string tipo, string tabela, string guid)
        {
            // Every row of the table is read and the fixed GUID is computed for each code. The
            // first case-insensitive match wins.
            if (guid.Length == 0) return null;
            using var cmd = Cmd(c, null, "select Codigo from `" + tabela + "`");
            using var ler = cmd.ExecuteReader();
            while (ler.Read())
            {
                int cod = Convert.ToInt32(ler.GetValue(0), Inv);
                if (string.Equals(CatalogoApp.GuidFixo(tipo, cod), guid, StringComparison.OrdinalIgnoreCase))
                    return cod;
            }
            return null;
        }

        // ------------------------------------------------------------- promocoes

        Resultado Promocao(string guid, JObject d, bool excluido)
        {
            using var c = Abrir();
            int? existente = Inteiro(c, null, "select Id from promocao where GuidApp = @g", ("@g", guid));

            if (excluido)
            {
                if (existente != null) Exec(c, null, "delete from promocao where Id = @c", ("@c", existente));
                return Ok(existente ?? 0);
            }

            string guidCliente = d.TryGetValue("Cliente", out var tCli) && tCli.Type == JTokenType.String ? tCli.ToString().Trim().ToLowerInvariant() : "";
            int? idCliente = guidCliente.Length > 0 ? ResolverPessoa(c, true, guidCliente) : null;
            // When an existing promotion is sent without a customer, it keeps its stored customer.
            // An unknown GUID is postponed until VimosTodos is set.
            if (idCliente == null)
            {
                if (existente != null && guidCliente.Length == 0)
                    idCliente = Inteiro(c, null, "select IdCliente from promocao where Id = @c", ("@c", existente));
                else return VimosTodos || guidCliente.Length == 0 ? Erro("O cliente da promoção não foi encontrado no BrinoNor (foi apagado?).") : new Resultado(Estado.Adiar);
            }

            var dias = new List<string>();
            if (d["Dias"] is JArray arrDias)
                foreach (var t in arrDias)
                {
                    string sigla = t.Type == JTokenType.String ? t.ToString().Trim().ToUpperInvariant() : "";
                    if (!SiglasDias.Contains(sigla)) return Erro("Dia da semana inválido na promoção.");
                    if (!dias.Contains(sigla)) dias.Add(sigla);
                }
            // Puts the days back in week order with duplicates removed. For example,
            // "SEX","SEG","SEX" becomes "SEG,SEX".
            dias = SiglasDias.Where(dias.Contains).ToList();

            // When weekdays are given, no date period is read. Both dates are stored as 3000-01-01
            // instead.
            DateTime inicio = new DateTime(3000, 1, 1), fim = new DateTime(3000, 1, 1);
            if (dias.Count == 0)
            {
                string? txtInicio = d.TryGetValue("Inicio", out var tIni) && tIni.Type == JTokenType.String ? tIni.ToString() : "";
                string? txtFinal = d.TryGetValue("Final", out var tFim) && tFim.Type == JTokenType.String ? tFim.ToString() : "";
                if (txtInicio.Length < 10 || txtFinal.Length < 10
                    || !DateTime.TryParseExact(txtInicio[..10], "yyyy-MM-dd", Inv, DateTimeStyles.None, out inicio)
                    || !DateTime.TryParseExact(txtFinal[..10], "yyyy-MM-dd", Inv, DateTimeStyles.None, out fim)
                    || inicio.Year is < 2000 or > 2100 || fim.Year is < 2000 or > 2100)
                    return Erro("A promoção precisa de dias da semana ou de um período válido.");
                if (fim < inicio) return Erro("A data final da promoção é antes da data de começo.");
            }

            var precos = new Dictionary<int, decimal>();
            if (d["Produtos"] is JArray arrProd)
                foreach (var t in arrProd)
                {
                    string guidProd = t["Produto"]?.Type == JTokenType.String ? t["Produto"]!.ToString().Trim().ToLowerInvariant() : "";
                    int? idProd = guidProd.Length > 0 ? Inteiro(c, null, "select codigo from produtos where GuidApp = @g", ("@g", guidProd)) : null;
                    if (idProd is null)
                        return VimosTodos || guidProd.Length == 0 ? Erro("Um produto da promoção não foi encontrado no BrinoNor (foi apagado?).") : new Resultado(Estado.Adiar);
                    if (!NumeroDe(t["Preco"], out decimal preco) || preco <= 0 || preco > 999999)
                        return Erro("Preço promocional inválido.");
                    // If a product appears twice, the later price replaces the earlier one.
                    precos[idProd.Value] = Math.Round(preco, 2);
                }
            if (precos.Count == 0) return Erro("A promoção precisa de pelo menos um preço promocional.");

            string precosJson = JsonSerializer.Serialize(new Promoçao.JsonPromocao
            {
                IdCliente = idCliente.Value,
                Produtos = precos.Select(x => new Promoçao.ProdutosJson { IdProd = x.Key, Preco = x.Value }).ToList()
            });

            var valores = new List<(string, object?)>
            {
                ("IdCliente", idCliente.Value),
                ("Precos", precosJson),
                ("DiasSemana", string.Join(",", dias)),
                ("Inicio", inicio.Date),
                ("Final", fim.Date)
            };

            if (existente != null)
            {
                Atualizar(c, "promocao", "Id", existente.Value, valores);
                return Ok(existente.Value);
            }

            valores.Add(("GuidApp", guid));
            using var tBesta = c.BeginTransaction();
            try
            {
                long novo = Inserir(c, tBesta, "promocao", valores);
                tBesta.Commit();
                return Ok((int)novo);
            }
            catch (MySqlException er) when (er.Number == 1062)
            {
                tBesta.Rollback();
                return Ok(Inteiro(c, null, "select Id from promocao where GuidApp = @g", ("@g", guid)) ?? throw er);
            }
        }

        /// <summary>Marca na configuração que os dados do ESP32 precisam ser enviados de novo.</summary>
        static void AvisarEsp32(MySqlConnection c) =>
            Exec(c, null, "update conf set EnviarDadosEsp32 = true");

        /// <summary>
        /// Grava os campos comuns de uma linha da tabela (preço, quantidades, caixas); com Mudou,
        /// só os campos que o app editou. Valor fora da faixa dá erro.
        /// </summary>
        static Resultado? CamposDaTabela(MySqlConnection c, JObject d, bool venda,
                                         HashSet<string>? mudou, List<(string, object?)> v)
        {
            // With a Mudou set, only fields named in it are applied. A null set accepts all
            // fields.
            bool Vale(string campo) => mudou is null || mudou.Contains(campo);

            if (Vale("Preco") && d.ContainsKey("Preco"))
            {
                if (!Numero(d, "Preco", out decimal preco) || preco < 0 || preco > 999999.99m)
                    return Erro("Preço inválido.");
                v.Add(("Preco", Math.Round(preco, 2)));
            }
            // Reads at most 7 quantities, one per weekday from Sunday (index 0) to Saturday. Any
            // extra entries are ignored. Each one checks Mudou as Q0..Q6.
            if (d["Qtd"] is JArray qtd)
                for (int i = 0; i < 7 && i < qtd.Count; i++)
                    if (Vale("Q" + i))
                    {
                        if (!NumeroDe(qtd[i], out decimal q) || q < 0 || q > 999999.99m)
                            return Erro("Quantidade inválida (" + ColunasDia[i] + ").");
                        v.Add((ColunasDia[i], Math.Round(q, 2)));
                    }
            foreach (var (json, coluna) in new[] { ("Manha", "manha"), ("Tarde", "tarde"), ("Sec", "sec") })
                if (Vale(json) && Logico(d, json, out bool caixa))
                    v.Add((coluna, caixa ? 1 : 0));

            if (!venda && Vale("Rota") && d.ContainsKey("Rota"))
            {
                // The route must be a whole number, at least 0, within int range, and present in
                // rotasforn. A value like 2.5 is rejected, not truncated.
                if (!Numero(d, "Rota", out decimal rota) || rota != Math.Truncate(rota)
                    || rota < 0 || rota > int.MaxValue
                    || (Inteiro(c, null, "select count(*) from rotasforn where Codigo = @r", ("@r", (int)rota)) ?? 0) == 0)
                    return Erro("Rota inválida.");
                v.Add(("IdRota", (int)rota));
            }
            return null;
        }

        Resultado Tabela(string guid, JObject d, bool excluido)
        {
            using var c = Abrir();
            // With only the GUID to go on, the line is removed from both purchase and sales
            // tables. The ESP32 is then flagged to refresh its data.
            if (excluido)
            {
                Exec(c, null, "delete from tabcompras where GuidApp = @g", ("@g", guid));
                Exec(c, null, "delete from tabvendas where GuidApp = @g", ("@g", guid));
                AvisarEsp32(c);
                return Ok();
            }

            string para = d.Value<string>("Para") ?? "";
            if (para != "compra" && para != "venda") return Erro("A linha da tabela não diz se é de compra ou de venda.");
            bool venda = para == "venda";
            string tab = venda ? "tabvendas" : "tabcompras";
            string colPessoa = venda ? "IdCliente" : "IdForn";
            string nomePessoa = venda ? "cliente" : "fornecedor";

            int? existente = Inteiro(c, null, "select Id from " + tab + " where GuidApp = @g", ("@g", guid));
            if (existente != null)
            {
                var mudouTok = d["Mudou"] as JArray;
                // An empty or missing Mudou list means every field sent is applied, the same as
                // when creating a row.
                HashSet<string>? mudou = mudouTok is not null && mudouTok.Count > 0
                    ? mudouTok.Select(x => x.ToString()).ToHashSet() : null;
                var v = new List<(string, object?)>();
                // A non-null result is a validation error, and in that case nothing has been
                // written.
                if (CamposDaTabela(c, d, venda, mudou, v) is Resultado erroTab) return erroTab;
                if (v.Count > 0) { Atualizar(c, tab, "Id", existente.Value, v); AvisarEsp32(c); }
                return Ok(existente.Value);
            }

            string produto = (d.Value<string>("Produto") ?? "").ToLowerInvariant();
            string pessoa = (d.Value<string>("Pessoa") ?? "").ToLowerInvariant();
            int? idPessoa = ResolverPessoa(c, venda, pessoa);
            if (idPessoa is null) return VimosTodos || pessoa.Length == 0 ? Erro("O " + nomePessoa + " da linha da tabela não foi encontrado no BrinoNor (foi apagado?).") : new Resultado(Estado.Adiar);
            int? idProd = produto.Length > 0 ? Inteiro(c, null, "select codigo from produtos where GuidApp = @g", ("@g", produto)) : null;
            if (idProd is null) return VimosTodos || produto.Length == 0 ? Erro("O produto da linha da tabela não foi encontrado no BrinoNor (foi apagado?).") : new Resultado(Estado.Adiar);

            // linha (produto, pessoa) que já existe sem GUID: marca essa linha com o GUID em vez de criar outra igual
            int? ndxLivre = Inteiro(c, null, "select Id from " + tab + " where IdProd = @p and "
                + colPessoa + " = @c order by Id limit 1",
                ("@p", idProd.Value), ("@c", idPessoa.Value));
            if (ndxLivre != null)
            {
                if ((Inteiro(c, null, "select count(*) from " + tab + " where Id = @i and (GuidApp is null or GuidApp = '')",
                    ("@i", ndxLivre.Value)) ?? 0) == 0)
                    return Erro("Este produto já está na tabela deste " + nomePessoa + ".");
                var vLivre = new List<(string, object?)>();
                if (CamposDaTabela(c, d, venda, null, vLivre) is Resultado erroLivre) return erroLivre;
                vLivre.Add(("GuidApp", guid));
                Atualizar(c, tab, "Id", ndxLivre.Value, vLivre);
                AvisarEsp32(c);
                return Ok(ndxLivre.Value);
            }

            var v2 = new List<(string, object?)>();
            if (CamposDaTabela(c, d, venda, null, v2) is Resultado erroNova) return erroNova;
            // A new table row always gets a price, both box flags and, on purchases, a route.
            // Missing values fall back to 0, to 0, and to the supplier's route (or 1).
            if (!v2.Any(x => x.Item1 == "Preco")) v2.Add(("Preco", 0m));
            if (!v2.Any(x => x.Item1 == "manha")) v2.Add(("manha", 0));
            if (!v2.Any(x => x.Item1 == "tarde")) v2.Add(("tarde", 0));
            if (!venda && !v2.Any(x => x.Item1 == "IdRota"))
                v2.Add(("IdRota", Inteiro(c, null, "select coalesce(rota, 1) from fornecedores where codigo = @c", ("@c", idPessoa.Value)) ?? 1));
            v2.Add(("IdProd", idProd.Value));
            v2.Add((colPessoa, idPessoa.Value));
            v2.Add(("GuidApp", guid));

            using var tBesta = c.BeginTransaction();
            try
            {
                long novo = Inserir(c, tBesta, tab, v2);
                tBesta.Commit();
                AvisarEsp32(c);
                return Ok((int)novo);
            }
            catch (MySqlException er) when (er.Number == 1062)
            {
                tBesta.Rollback();
                return Ok(Inteiro(c, null, "select Id from " + tab + " where GuidApp = @g", ("@g", guid)) ?? throw er);
            }
        }

        Resultado Cliente(string guid, JObject d, bool excluido)
        {
            using var c = Abrir();
            int? existente = Inteiro(c, null, "select codigo from clientes where GuidApp = @g", ("@g", guid));

            // Deleting in the app never removes the row. The result just reports the code, or 0
            // when the record was never imported.
            if (excluido) return Ok(existente ?? 0);   // o cadastro não é apagado no banco

            var v = new List<(string, object?)>();
            Textos(d, CamposCliente, v);
            // Prazo is limited to 0..3650 days and truncated to a whole number. For example, 4000
            // becomes 3650.
            if (Numero(d, "Prazo", out decimal prazo)) v.Add(("Prazo", (int)Math.Clamp(prazo, 0, 3650)));
            if (Logico(d, "Kg", out bool kg)) v.Add(("kg", kg));

            // The route is used only if it exists in rotasclientes. An unknown route is ignored on
            // update and becomes route 1 on a new record.
            if (Numero(d, "Rota", out decimal rota)
                && (Inteiro(c, null, "select count(*) from rotasclientes where Codigo = @r", ("@r", (int)rota)) ?? 0) > 0)
                v.Add(("rota", (int)rota));
            else if (existente is null) v.Add(("rota", 1));  // sem rota válida: cadastro novo fica na rota 1

            if (existente is not null)
            {
                Atualizar(c, "clientes", "codigo", existente.Value, v);
                return Ok(existente.Value);
            }

            if (!v.Any(x => x.Item1 == "nome" && (string?)x.Item2 is { Length: > 0 })) return Erro("O cliente precisa de um nome.");

            // sem apelido: usa o nome
            if (!v.Any(x => x.Item1 == "apelido" && (string?)x.Item2 is { Length: > 0 }))
            {
                v.RemoveAll(x => x.Item1 == "apelido");
                v.Add(("apelido", v.First(x => x.Item1 == "nome").Item2));
            }

            v.Add(("GuidApp", guid));
            using var tBesta = c.BeginTransaction();
            try
            {
                long novo = Inserir(c, tBesta, "clientes", v);
                // cria as linhas de preço do cliente para todos os produtos
                Exec(c, tBesta, "insert into precosclientes(IdProd, IdCliente) select codigo, @id from produtos", ("@id", novo));
                tBesta.Commit();
                return Ok((int)novo);
            }
            catch (MySqlException er) when (er.Number == 1062)
            {
                tBesta.Rollback();
                return Ok(Inteiro(c, null, "select codigo from clientes where GuidApp = @g", ("@g", guid)) ?? throw er);
            }
        }

        Resultado Fornecedor(string guid, JObject d, bool excluido)
        {
            using var c = Abrir();
            int? existente = Inteiro(c, null, "select codigo from fornecedores where GuidApp = @g", ("@g", guid));

            if (excluido) return Ok(existente ?? 0);   // o cadastro não é apagado no banco

            var v = new List<(string, object?)>();
            Textos(d, CamposFornecedor, v);
            if (Logico(d, "Kg", out bool kg)) v.Add(("kg", kg));

            if (Numero(d, "Rota", out decimal rota)
                && (Inteiro(c, null, "select count(*) from rotasforn where Codigo = @r", ("@r", (int)rota)) ?? 0) > 0)
                v.Add(("rota", (int)rota));
            else if (existente is null) v.Add(("rota", 1));  // sem rota válida: cadastro novo fica na rota 1

            if (existente is not null)
            {
                Atualizar(c, "fornecedores", "codigo", existente.Value, v);
                return Ok(existente.Value);
            }

            if (!v.Any(x => x.Item1 == "nome" && (string?)x.Item2 is { Length: > 0 })) return Erro("O fornecedor precisa de um nome.");

            v.Add(("GuidApp", guid));
            using var tBesta = c.BeginTransaction();
            try
            {
                long novo = Inserir(c, tBesta, "fornecedores", v);
                Exec(c, tBesta, "insert into precosfornecedores(IdProd, IdForn) select codigo, @id from produtos", ("@id", novo));
                tBesta.Commit();
                return Ok((int)novo);
            }
            catch (MySqlException er) when (er.Number == 1062)
            {
                tBesta.Rollback();
                return Ok(Inteiro(c, null, "select codigo from fornecedores where GuidApp = @g", ("@g", guid)) ?? throw er);
            }
        }

        Resultado Produto(string guid, JObject d, bool excluido)
        {
            using var c = Abrir();
            int? existente = Inteiro(c, null, "select codigo from produtos where GuidApp = @g", ("@g", guid));

            if (excluido) return Ok(existente ?? 0);   // o cadastro não é apagado no banco

            var v = new List<(string, object?)>();
            Textos(d, CamposProduto, v);
            // The price is clamped to 0..999999 and rounded to cents. Out-of-range values are
            // stored at the limit instead of being rejected.
            if (Numero(d, "Preco", out decimal preco)) v.Add(("preco", Math.Round(Math.Clamp(preco, 0, 999999), 2)));
            // The group is required and must exist on creation. On update, an unknown group is
            // ignored and the current one is kept.
            if (Numero(d, "Grupo", out decimal grupo))
            {
                if ((Inteiro(c, null, "select count(*) from grupoprod where Codigo = @g", ("@g", (int)grupo)) ?? 0) > 0)
                    v.Add(("grupo", (int)grupo));
                else if (existente is null) return Erro("O grupo do produto não existe no BrinoNor.");
            }
            else if (existente is null) return Erro("Escolha o grupo do produto.");

            if (existente is not null)
            {
                Atualizar(c, "produtos", "codigo", existente.Value, v);
                return Ok(existente.Value);
            }

            if (!v.Any(x => x.Item1 == "descricao" && (string?)x.Item2 is { Length: > 0 })) return Erro("O produto precisa de um nome.");
            // A new product with no unit gets "UN".
            if (!v.Any(x => x.Item1 == "unidade" && (string?)x.Item2 is { Length: > 0 })) v.Add(("unidade", "UN"));

            v.Add(("GuidApp", guid));
            using var tBesta = c.BeginTransaction();
            try
            {
                long novo = Inserir(c, tBesta, "produtos", v);
                // cria as linhas de preço do produto para todos os clientes e fornecedores
                Exec(c, tBesta, "insert into precosclientes(IdProd, IdCliente) select @id, codigo from clientes", ("@id", novo));
                Exec(c, tBesta, "insert into precosfornecedores(IdProd, IdForn) select @id, codigo from fornecedores", ("@id", novo));
                tBesta.Commit();
                return Ok((int)novo);
            }
            catch (MySqlException er) when (er.Number == 1062)
            {
                tBesta.Rollback();
                return Ok(Inteiro(c, null, "select codigo from produtos where GuidApp = @g", ("@g", guid)) ?? throw er);
            }
        }

        // ------------------------------------------------- pessoa (cliente/fornecedor) e preços

        /// <summary>
        /// Devolve o código da pessoa pelo GUID; se o GUID for de um cadastro do outro lado
        /// (fornecedor para cliente ou o contrário), usa ou cria o cadastro ligado a ele.
        /// </summary>
        static int? ResolverPessoa(MySqlConnection c, bool venda, string guid)
        {
            if (guid.Length == 0) return null;

            string tab = venda ? "clientes" : "fornecedores";
            string outra = venda ? "fornecedores" : "clientes";
            string colPar = venda ? "IdCliente" : "IdForn";

            int? codigo = Inteiro(c, null, "select codigo from " + tab + " where GuidApp = @g", ("@g", guid));
            if (codigo is not null) return codigo;

            // A GUID from the other table (a supplier used on a sale, or a customer on a purchase)
            // is followed through its link column to its counterpart.
            int? outro = Inteiro(c, null, "select codigo from " + outra + " where GuidApp = @g", ("@g", guid));
            if (outro is null) return null;

            int par = LerPar(c, outra, colPar, outro.Value);
            if (par == 0)
            {
                int criado = venda
                    ? VinculoCadastro.CriarClienteDoFornecedor(outro.Value, Config.ListRotasClientes.FirstOrDefault()?.Id ?? 1, Config.ListEmissorNfe.FirstOrDefault()?.Id ?? 1)
                    : VinculoCadastro.CriarFornecedorDoCliente(outro.Value, Config.ListRotasForn.FirstOrDefault()?.Id ?? 1);
                // If creation returns 0 or less, the link is read again, since another run may
                // have created it in the meantime. Only when it is still 0 does the import fail
                // with an exception.
                par = criado > 0 ? criado : LerPar(c, outra, colPar, outro.Value);   // o par pode ter sido criado por outra passada
                if (par == 0) throw new InvalidOperationException("Não consegui criar o cadastro ligado para a pessoa " + guid + ".");
            }

            // The linked code must really exist in this table. Otherwise the person counts as not
            // found and the caller postpones the record or reports an error.
            if ((Inteiro(c, null, "select count(*) from " + tab + " where codigo = @p", ("@p", par)) ?? 0) == 0) return null;
            // The linked record gets a fresh GUID only if it has none, so an existing GuidApp is
            // never overwritten.
            Exec(c, null, "update " + tab + " set GuidApp = uuid() where codigo = @p and (GuidApp is null or GuidApp = '')", ("@p", par));
            return par;
        }

        static int LerPar(MySqlConnection c, string tabOutro, string colParNoOutro, int outro) =>
            Inteiro(c, null, "select coalesce(" + colParNoOutro + ", 0) from " + tabOutro + " where codigo = @o", ("@o", outro)) ?? 0;

        Resultado Preco(string guid, JObject d, bool excluido)
        {
            // A deleted price changes nothing in the database.
            if (excluido) return Ok();   // preço excluído no app: nada a fazer
            string para = d.Value<string>("Para") ?? "";
            if (para != "venda" && para != "compra") return Erro("Preço sem a indicação de venda ou compra.");
            bool venda = para == "venda";
            string tab = venda ? "precosclientes" : "precosfornecedores";
            string colPessoa = venda ? "IdCliente" : "IdForn";
            string nomePessoa = venda ? "cliente" : "fornecedor";

            // Prices are accepted from 0 to 999999 and stored rounded to cents.
            if (!Numero(d, "Preco", out decimal preco) || preco < 0 || preco > 999999) return Erro("Preço inválido.");
            preco = Math.Round(preco, 2);
            string pessoa = (d.Value<string>("Pessoa") ?? "").ToLowerInvariant();
            string produto = (d.Value<string>("Produto") ?? "").ToLowerInvariant();

            using var c = Abrir();
            int? idPessoa = ResolverPessoa(c, venda, pessoa);
            if (idPessoa is null) return VimosTodos || pessoa.Length == 0 ? Erro("O " + nomePessoa + " do preço não foi encontrado no BrinoNor (foi apagado?).") : new Resultado(Estado.Adiar);
            int? idProd = produto.Length > 0 ? Inteiro(c, null, "select codigo from produtos where GuidApp = @g", ("@g", produto)) : null;
            if (idProd is null) return VimosTodos || produto.Length == 0 ? Erro("O produto do preço não foi encontrado no BrinoNor (foi apagado?).") : new Resultado(Estado.Adiar);

            // The count and the insert or update run in one transaction, so the pair (person,
            // product) gets exactly one write.
            using var t = c.BeginTransaction();
            int? ja = Inteiro(c, t, "select count(*) from " + tab + " where " + colPessoa + " = @c and IdProd = @pr",
                ("@c", idPessoa.Value), ("@pr", idProd.Value));
            if (ja == 0)
                Exec(c, t, "insert into " + tab + "(" + colPessoa + ", IdProd, Preco) values (@c, @pr, @p)",
                    ("@c", idPessoa.Value), ("@pr", idProd.Value), ("@p", preco));
            else
                Exec(c, t, "update " + tab + " set Preco = @p where " + colPessoa + " = @c and IdProd = @pr",
                    ("@p", preco), ("@c", idPessoa.Value), ("@pr", idProd.Value));
            t.Commit();
            return Ok();
        }

        Resultado Pedido(bool venda, string guid, JObject d, bool excluido)
        {
            string tab = venda ? "vendasped" : "comprasped";
            string tabItens = venda ? "vendasitens" : "comprasitens";
            string colData = venda ? "DataVenda" : "DataCompra";
            string colPessoa = venda ? "IdCliente" : "IdForn";
            string nomePessoa = venda ? "cliente" : "fornecedor";

            using var c = Abrir();
            int? existente = Inteiro(c, null, "select Codigo from " + tab + " where GuidApp = @g", ("@g", guid));

            // pedido já importado e sem sinal de edição: não mexe
            bool edicao = existente is not null && !excluido && d.TryGetValue("Edicao", out var edicaoTok)
                          && edicaoTok.Type != JTokenType.Null && edicaoTok.ToString().Length > 0;
            if (existente is not null && !edicao) return Ok(existente.Value);
            // Only reached when there is no existing order. A deletion of an order that was never
            // imported returns Ok with code 0.
            if (excluido) return Ok();   // pedido excluído no app: nada a fazer

            // Cancelling is handled before any other field is checked, so a cancel message needs
            // no valid date or items.
            if (edicao && Logico(d, "Cancelado", out bool cancelar) && cancelar)
                return CancelarPedido(c, venda, existente!.Value);

            if (!DateTime.TryParseExact(d.Value<string>("Data") ?? "", "yyyy-MM-dd", Inv, DateTimeStyles.None, out var data))
                return Erro("Data do pedido inválida.");
            // Accepts dates from two years before today up to one year after today. For example,
            // with today at 2024-06-10, 2022-06-10 through 2025-06-10 pass.
            if (data < DateTime.Today.AddYears(-2) || data > DateTime.Today.AddYears(1))
                return Erro($"Data do pedido fora do normal ({data:dd/MM/yyyy}).");

            string guidPessoa = (d.Value<string>(venda ? "Cliente" : "Fornecedor") ?? "").ToLowerInvariant();
            int? idPessoa = ResolverPessoa(c, venda, guidPessoa);
            if (idPessoa is null) return VimosTodos || guidPessoa.Length == 0 ? Erro("O " + nomePessoa + " do pedido não foi encontrado no BrinoNor (foi apagado?).") : new Resultado(Estado.Adiar);

            if (d["Itens"] is not JArray arrItens || arrItens.Count == 0) return Erro("O pedido não tem itens.");
            var linhas = new List<Linha>();
            foreach (var token in arrItens)
            {
                if (token is not JObject it) return Erro("Item do pedido inválido.");
                string guidProd = (it.Value<string>("Produto") ?? "").ToLowerInvariant();
                int? idProd = guidProd.Length > 0 ? Inteiro(c, null, "select codigo from produtos where GuidApp = @g", ("@g", guidProd)) : null;
                if (idProd is null)
                    return VimosTodos || guidProd.Length == 0 ? Erro("Um produto do pedido não foi encontrado no BrinoNor (foi apagado?).") : new Resultado(Estado.Adiar);
                if (!Numero(it, "Quant", out decimal quant) || quant <= 0 || quant > 999999) return Erro("Quantidade inválida em um item.");
                if (!Numero(it, "Preco", out decimal preco) || preco < 0 || preco > 999999) return Erro("Preço inválido em um item.");
                linhas.Add(new Linha(idProd.Value, Math.Round(quant, 2), Math.Round(preco, 2),
                                     Logico(it, "SalvarPreco", out bool sp) && sp));
            }

            // Each line is rounded to cents before summing. For example, 3 × 1.333 gives 4.00, not
            // 3.999.
            decimal total = linhas.Sum(l => Math.Round(l.Quant * l.Preco, 2));
            if (total > 9999999) return Erro("Total do pedido grande demais.");

            // vencimento: prazo do cliente na venda; na compra vale o que veio do app, senão o prazo padrão
            DateTime venc;
            if (venda)
            {
                int prazo = Inteiro(c, null, "select coalesce(Prazo, 0) from clientes where codigo = @c",
                    ("@c", idPessoa.Value)) ?? 0;
                venc = data.AddDays(prazo);
            }
            else if (!DateTime.TryParseExact(d.Value<string>("Venc") ?? "", "yyyy-MM-dd", Inv, DateTimeStyles.None, out venc))
                venc = data.AddDays(7 * Config.ConfvendaCompra.PrazoSemanas);

            if (edicao) return CorrigirPedido(c, venda, existente!.Value, idPessoa.Value, data, venc, total, linhas);

            // A missing employee code is stored as 0. Fractions are truncated after the clamp to
            // 0..999999.
            int func = (int)(Numero(d, "FuncionarioCodigo", out decimal fc) ? Math.Clamp(fc, 0, 999999) : 0);

            for (int tent = 0; tent < 5; tent++)
            {
                using var t = c.BeginTransaction();
                try
                {
                    // The next code is max(Codigo) + 1, starting at 1001 on an empty table. Two
                    // imports can read the same max at once. The loser of the insert gets MySQL
                    // error 1062 (duplicate key) and retries, up to five times.
                    int cod = (Inteiro(c, t, "select coalesce(max(Codigo) + 1, 1001) from " + tab) ?? 1001);
                    Exec(c, t, "insert into " + tab + "(Codigo, " + colPessoa + ", " + colData + ", DataVenc, VlNota, "
                             + "GuidApp, IdFuncApp, DoApp) values (@cod, @pessoa, @data, @venc, @total, @g, @func, 1)",
                        ("@cod", cod), ("@pessoa", idPessoa.Value), ("@data", data.Date), ("@venc", venc.Date),
                        ("@total", total), ("@g", guid), ("@func", func));
                    foreach (var l in linhas)
                        Exec(c, t, "insert into " + tabItens + "(Codigo, IdProd, Quant, Preco) values (@cod, @prod, @quant, @preco)",
                            ("@cod", cod), ("@prod", l.CodProd), ("@quant", l.Quant), ("@preco", l.Preco));
                    // Ordem starts equal to the new code. This runs inside the same transaction as
                    // the order and its items.
                    Exec(c, t, "update " + tab + " set Ordem = Codigo where Codigo = @cod", ("@cod", cod));
                    GuardarPrecos(c, t, venda, idPessoa.Value, linhas);
                    t.Commit();
                    return Ok(cod);
                }
                catch (MySqlException er) when (er.Number == 1062)  // corrida de código igual: tenta outro número
                {
                    t.Rollback();
                    // A duplicate may also come from the GuidApp itself, when another run already
                    // stored this same order. In that case that order's code is returned as
                    // success instead of trying a new number.
                    if (Inteiro(c, null, "select Codigo from " + tab + " where GuidApp = @g", ("@g", guid)) is int outra)
                        return Ok(outra);   // a outra passada que ganhou a corrida era do mesmo pedido
                }
            }
            return Erro("Não consegui reservar um código para o pedido. Sincronize de novo.");
        }

        /// <summary>Preço digitado no pedido vira o preço negociado com o cliente/fornecedor.</summary>
        static void GuardarPrecos(MySqlConnection c, MySqlTransaction t, bool venda, int pessoa, List<Linha> linhas)
        {
            // Only lines marked SalvarPreco change the negotiated price. This only updates rows
            // that already exist and never inserts one.
            foreach (var l in linhas.Where(x => x.SalvarPreco))
            {
                if (venda)
                    Exec(c, t, "update precosclientes set Preco = @p where IdCliente = @c and IdProd = @pr",
                        ("@p", l.Preco), ("@c", pessoa), ("@pr", l.CodProd));
                else
                    Exec(c, t, "update precosfornecedores set Preco = @p where IdForn = @c and IdProd = @pr",
                        ("@p", l.Preco), ("@c", pessoa), ("@pr", l.CodProd));
            }
        }

        sealed record SituacaoPedido(bool Cancelado, bool Pago, decimal VlPago, decimal VlDesc, bool TemNfe);

        /// <summary>Lê a situação do pedido, travando a linha; null quando o pedido não existe.</summary>
        static SituacaoPedido? LerSituacao(MySqlConnection c, MySqlTransaction t, bool venda, int cod)
        {
            string tab = venda ? "vendasped" : "comprasped";
            bool canc, pago; decimal vlPago, vlDesc;
            // Adding "+ 0" turns bit or boolean columns into numbers, so Convert.ToInt32 can read
            // them.
            using (var cmd = Cmd(c, t, "select coalesce(Cancelado, 0) + 0, coalesce(Pago, 0) + 0, coalesce(VlPago, 0), coalesce(VlDesc, 0) from " + tab + " where Codigo = @c for update",
                ("@c", cod)))
            using (var ler = cmd.ExecuteReader())
            {
                if (!ler.Read()) return null;
                canc = Convert.ToInt32(ler.GetValue(0), Inv) != 0; pago = Convert.ToInt32(ler.GetValue(1), Inv) != 0;
                vlPago = Convert.ToDecimal(ler.GetValue(2), Inv); vlDesc = Convert.ToDecimal(ler.GetValue(3), Inv);
            }
            // The NF-e check applies only to sales. Purchases always report TemNfe false.
            bool temNfe = venda && (Inteiro(c, t, "select count(*) from nfecodvendas where CodVenda = @c", ("@c", cod)) ?? 0) > 0;
            return new SituacaoPedido(canc, pago, vlPago, vlDesc, temNfe);
        }

        /// <summary>Motivo do app ficar de fora, ou null quando pode mexer.</summary>
        static string? MotivoRecusa(SituacaoPedido s, bool venda, bool cancelando)
        {
            // A payment, even a partial one, blocks both editing and cancelling. A discount blocks
            // only editing.
            if (s.Pago || s.VlPago > 0) return (venda ? "O pedido já foi recebido (todo ou em parte)" : "A compra já foi paga (toda ou em parte)") + " no BrinoNor. Para mudar, use o BrinoNor.";
            if (s.TemNfe) return "O pedido tem NF-e emitida. Para mudar, use o BrinoNor.";
            if (!cancelando && s.VlDesc > 0) return "O pedido tem desconto lançado no BrinoNor. Para mudar, use o BrinoNor.";
            return null;
        }

        static Resultado CancelarPedido(MySqlConnection c, bool venda, int cod)
        {
            string tab = venda ? "vendasped" : "comprasped";
            using var t = c.BeginTransaction();
            var s = LerSituacao(c, t, venda, cod);
            if (s is null) return Erro("O pedido não existe mais no BrinoNor.");
            // Cancelling an order that is already cancelled is not an error, so a repeated cancel
            // message still returns Ok.
            if (s.Cancelado) return Ok(cod);   // já está cancelado
            if (MotivoRecusa(s, venda, true) is { } motivo) return Erro(motivo);
            Exec(c, t, "update " + tab + " set Cancelado = 1 where Codigo = @c", ("@c", cod));
            t.Commit();
            return Ok(cod);
        }

        static Resultado CorrigirPedido(MySqlConnection c, bool venda, int cod, int pessoa, DateTime data,
                                        DateTime venc, decimal total, List<Linha> linhas)
        {
            string tab = venda ? "vendasped" : "comprasped";
            string tabItens = venda ? "vendasitens" : "comprasitens";
            string colData = venda ? "DataVenda" : "DataCompra";
            string colPessoa = venda ? "IdCliente" : "IdForn";

            using var t = c.BeginTransaction();
            var s = LerSituacao(c, t, venda, cod);
            if (s is null) return Erro("O pedido não existe mais no BrinoNor.");
            if (s.Cancelado) return Erro("O pedido está cancelado no BrinoNor.");
            if (MotivoRecusa(s, venda, false) is { } motivo) return Erro(motivo);

            // An edit replaces the order's person, dates and total. It then deletes all items and
            // inserts the new list, so the item list from the app is taken as complete.
            Exec(c, t, "update " + tab + " set " + colPessoa + " = @pessoa, " + colData + " = @data, DataVenc = @venc, VlNota = @total where Codigo = @cod",
                ("@pessoa", pessoa), ("@data", data.Date), ("@venc", venc.Date), ("@total", total), ("@cod", cod));
            Exec(c, t, "delete from " + tabItens + " where Codigo = @cod", ("@cod", cod));
            foreach (var l in linhas)
                Exec(c, t, "insert into " + tabItens + "(Codigo, IdProd, Quant, Preco) values (@cod, @prod, @quant, @preco)",
                    ("@cod", cod), ("@prod", l.CodProd), ("@quant", l.Quant), ("@preco", l.Preco));
            GuardarPrecos(c, t, venda, pessoa, linhas);
            t.Commit();
            return Ok(cod);
        }
    }
}
