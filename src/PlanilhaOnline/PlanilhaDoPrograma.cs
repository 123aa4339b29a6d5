using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using BrinoNor.FenbeRo;

namespace BrinoNor.PlanilhaOnline
{
    // O pedido do WhatsApp escreve DIRETO na planilha do programa — a mesma do menu "Planilhas",
    // a que fica no banco — pelo mesmo caminho de gravação por célula que a interface usa.
    static class PlanilhaDoPrograma
    {
        // Caminho de uma planilha do programa: "PLANILHA|<id da pasta>|<nome>".
        public const string Prefixo = "PLANILHA|";

        // Autor das mudanças gravadas a partir dos pedidos do WhatsApp.
        public const string AutorPedidos = "Pedidos do WhatsApp";

        public static bool EhCaminho(string caminho)
        {
            return (caminho ?? "").StartsWith(Prefixo, StringComparison.Ordinal);
        }

        public static string Caminho(int idPasta, string nome)
        {
            return $"{Prefixo}{idPasta}|{nome}";
        }

        private static int IdPasta(string caminho)
        {
            var partes = caminho.Split('|');
            return partes.Length >= 2 && int.TryParse(partes[1], out int id) ? id : 0;
        }

        // O nome que aparece para o operador: "PLANILHA|11|TABELA.xlsm" -> "TABELA.xlsm".
        public static string Nome(string caminho)
        {
            var partes = caminho.Split('|', 3);
            return partes.Length == 3 ? partes[2] : caminho;
        }

        // Sem acento, minúsculo: o combo mostra "Domingo", o aprendido guardou "DOMINGO" — tem que casar.
        private static string Sem(string s)
        {
            return MotorFormulas.SemAcento(s).ToLowerInvariant();
        }

        // A planilha cujo nome contém o dia pedido; não achando, um caminho com a pasta 0.
        public static string CaminhoDoDia(string nomeDia)
        {
            string dia = Sem(nomeDia);
            try
            {
                foreach (var pasta in BancoFolha.ListarPastas())
                {
                    if (Sem(pasta.Nome).Contains(dia))
                        return Caminho(pasta.Id, pasta.Nome);
                }
            }
            catch { }
            return Caminho(0, nomeDia);
        }

        public static bool Existe(string caminho)
        {
            int id = IdPasta(caminho);
            if (id <= 0) return false;
            try
            {
                var estado = BancoFolha.Estado(id);
                return estado != null && !estado.Excluida && estado.Abas?.Count > 0;
            }
            catch { return false; }
        }

        public static List<string> Abas(string caminho)
        {
            int id = IdPasta(caminho);
            var estado = id > 0 ? BancoFolha.Estado(id) : null;
            return estado == null || estado.Excluida
                ? new List<string>()
                : estado.Abas.Select(a => a.Nome).ToList();
        }

        private static ResumoAba AchaAba(int idPasta, string aba)
        {
            var estado = BancoFolha.Estado(idPasta);
            if (estado == null || estado.Excluida) return null;
            return estado.Abas.FirstOrDefault(a => a.Nome == aba)
                ?? estado.Abas.FirstOrDefault(a => Sem(a.Nome) == Sem(aba));
        }

        // Folhas já carregadas, por aba: valem enquanto a versão e a estrutura da aba não mudam.
        private static readonly Dictionary<int, (long Versao, int Estrutura, Folha Folha)> cache
            = new Dictionary<int, (long, int, Folha)>();
        private static readonly object travaCache = new object();
        private static Folha Ler(string caminho, string aba, out ResumoAba info)
        {
            int idPasta = IdPasta(caminho);
            info = idPasta > 0 ? AchaAba(idPasta, aba) : null;
            if (info == null) return null;
            var (versao, estrutura) = BancoFolha.VersaoDaAba(info.Id);
            lock (travaCache)
                if (cache.TryGetValue(info.Id, out var noCache) && noCache.Versao == versao && noCache.Estrutura == estrutura)
                    return noCache.Folha;

            Folha f;
            f = new BancoFolha(info.Id, idPasta).Carregar();
            f.Recalcular();
            // The lock is released during loading, so two threads may load the same tab at once;
            // the last one to finish wins the cache slot, which is harmless since both read the
            // same version.
            lock (travaCache) cache[info.Id] = (versao, estrutura, f);
            return f;
        }

        private static int? Codigo(CelulaFolha c)
        {
            object v = c?.Valor;
            if (v is double d)
            {
                // Only whole numbers inside the int range count as codes: 7.0 gives 7, 7.5 and
                // 3e10 give null.
                if (d != Math.Floor(d) || Math.Abs(d) >= int.MaxValue) return null;
                return (int)d;
            }
            if (v is string txt)
            {
                txt = txt.Trim();
                if (int.TryParse(txt, out int n)) return n;
                // A text like "7,0" or "7.0" is read as 7; the comma is swapped for a dot and
                // parsed with the invariant culture so the machine's locale does not change the
                // result.
                if (double.TryParse(txt.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double dd) && dd == Math.Floor(dd))
                    return (int)dd;
                // Last resort: leading digits of a label, so "123 - Loja" yields 123. Digit runs
                // too long for an int yield null.
                var m = Regex.Match(txt, @"^\d+");
                if (m.Success && int.TryParse(m.Value, out int cod)) return cod;
            }
            return null;
        }

        // Orientação escolhida na configuração: na vertical o cliente é a linha e o produto a
        // coluna; na horizontal o cliente é uma coluna e o produto a linha.
        private static bool Vertical => Conf.Config.ConfvendaCompra.PlanOrientacaoVertical;

        // Célula do jogo: na vertical a = LINHA do cliente e p = COLUNA do produto.
        private static CelulaFolha Cel(Folha f, int a, int p)
            => Vertical ? f.Celula(a, p) : f.Celula(p, a);

        // Posição na grade de (cliente, produto), conforme a orientação.
        private static (int L, int C) Pos(int a, int p)
            => Vertical ? (a, p) : (p, a);

        // "Horizonte" = até onde vão os clientes; "Ate" = até onde vão os produtos, conforme a orientação.
        private static (int Horizonte, int Ate) Extensao(Folha f)
        {
            var (linhas, colunas) = f.UsadoComConteudo();
            return Vertical ? (linhas, colunas) : (colunas, linhas);
        }

        // Produtos da aba: o código de cada produto fica no cabeçalho, a partir da terceira posição.
        private static Dictionary<int, int> ColunasDeProduto(Folha f)
        {
            int cols = Extensao(f).Ate;
            var mapa = new Dictionary<int, int>();
            // Positions 0 and 1 hold the client code and name, so products start at position 2;
            // position 0 along the other axis is the header holding product codes.
            for (int c = 2; c < cols; c++)
            {
                var cod = Codigo(Cel(f, 0, c));
                if (cod.HasValue) mapa[c] = cod.Value;
            }
            return mapa;
        }

        // Linhas do cliente: as que trazem o código dele na primeira posição.
        // Casa pelo número INTEIRO, não pelo texto — "00000000007" lê igual a "7" e é o mesmo
        // cliente.
        private static List<int> LinhasDoCliente(Folha f, int cliente)
        {
            int linhas = Extensao(f).Horizonte;
            var linhasDoCliente = new List<int>();
            // Client rows start at 1 because row 0 is the header; several rows may carry the same
            // code and all of them are returned.
            for (int l = 1; l < linhas; l++)
            {
                if (Codigo(Cel(f, l, 0)) == cliente) linhasDoCliente.Add(l);
            }
            return linhasDoCliente;
        }

        // Quantidade da célula: texto que não é número conta como zero.
        private static double Numero(CelulaFolha c)
        {
            object v = c?.Valor;
            return v is double d ? d : Valores.ParaNumero(c?.Valor) ?? 0;
        }

        public static DadosPlanilha Ler(string caminho, string aba, int clienteId)
        {
            var dados = new DadosPlanilha();
            var f = Ler(caminho, aba, out _);
            if (f == null)
            {
                dados.Diagnostico = $"A aba \"{aba}\" não existe na planilha {Nome(caminho)} do programa.";
                return dados;
            }

            var colunas = ColunasDeProduto(f);
            foreach (int cod in colunas.Values) dados.Colunas.Add(cod);

            var linhasDoCliente = LinhasDoCliente(f, clienteId);
            if (linhasDoCliente.Count > 0)
            {
                dados.ClienteEncontrado = true;
                foreach (var (c, cod) in colunas)
                {
                    // Reading uses only the first matching row, while the writing methods change
                    // every matching row.
                    double qtd = Numero(Cel(f, linhasDoCliente[0], c));
                    // Zero quantities are left out, so an absent key and an explicit zero mean the
                    // same thing to the caller.
                    if (qtd != 0) dados.Valores[cod] = qtd;
                }
            }

            // Diagnóstico: quantos clientes a aba tem, com alguns códigos de exemplo.
            int linhas = Extensao(f).Horizonte;
            int total = 0;
            var codigos = new List<string>();
            for (int l = 1; l < linhas; l++)
            {
                var cod = Codigo(Cel(f, l, 0));
                if (!cod.HasValue) continue;
                total++;
                if (codigos.Count < 8) codigos.Add(cod.Value.ToString());
            }
            string onde = Vertical ? "linha(s) com código na coluna A" : "coluna(s) com código na linha 1 (planilha horizontal)";
            dados.Diagnostico = $"Planilha do programa: {Nome(caminho)}\n" +
                                $"Procurei o código {clienteId} na aba \"{aba}\": {total} {onde}{(codigos.Count > 0 ? " (ex.: " + string.Join(", ", codigos) + ")" : "")}; " +
                                $"{dados.Colunas.Count} {(Vertical ? "coluna" : "linha")}(s) de produto.";
            return dados;
        }

        // Retrato de cada cliente: "produto=quantidade" separados por ';', em ordem de produto;
        // vale a primeira aba em que o cliente aparece.
        public static Dictionary<int, string> Foto(string caminho)
        {
            var fotos = new Dictionary<int, string>();
            foreach (string aba in Abas(caminho))
                {
                    var f = Ler(caminho, aba, out _);
                    if (f == null) continue;
                    var colunas = ColunasDeProduto(f);
                    if (colunas.Count == 0) continue;
                    int linhas = Extensao(f).Horizonte;
                    for (int l = 1; l < linhas; l++)
                    {
                        var cod = Codigo(Cel(f, l, 0));
                        // A client already captured from an earlier tab is skipped, so the first
                        // tab in Abas order wins, and within a tab the first row wins.
                        if (!cod.HasValue || fotos.ContainsKey(cod.Value)) continue;
                        var itens = new List<string>();
                        // Items are ordered by product code, not by position, so two snapshots
                        // compare equal as strings even if product columns are moved.
                        foreach (var (c, cod2) in colunas.OrderBy(x => x.Value))
                        {
                            double q = Numero(Cel(f, l, c));
                            if (q != 0) itens.Add($"{cod2}={q.ToString(CultureInfo.InvariantCulture)}");
                        }
                        fotos[cod.Value] = string.Join(";", itens);
                    }
                }
            return fotos;
        }

        // As abas pedidas (separadas por vírgula; vazio = todas) como tabelas de texto, sem as
        // linhas vazias.
        public static List<DataTable> Tabelas(string caminho, string abas)
        {
            // An empty or blank list means every tab; names that do not exist are silently
            // skipped, so the result can hold fewer tables than names asked for.
            var nomes = abas.Trim().Length > 0
                ? abas.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList()
                : Abas(caminho);
            var tabelas = new List<DataTable>();
            foreach (string nome in nomes)
            {
                var f = Ler(caminho, nome, out _);
                if (f == null) continue;
                // Unlike the rest of the class this uses raw row/column order, not the
                // client/product orientation, so tables keep the sheet's own layout.
                var (linhas, colunas) = f.Usado();
                var dt = new DataTable();
                for (int i = 0; i < colunas; i++) dt.Columns.Add($"A{i + 1}");
                for (int l = 0; l < linhas; l++)
                {
                    var cols = new object[colunas];
                    bool algo = false;
                    for (int c = 0; c < colunas; c++)
                    {
                        object v = f.Celula(l, c)?.Valor;
                        string txt = v == null
                            ? ""
                            : v is double d
                                ? d.ToString("0.##########", Valores.Br)
                                : Valores.ParaTexto(v);
                        cols[c] = txt;
                        if (txt.Length > 0) algo = true;
                    }
                    if (algo) dt.Rows.Add(cols);
                }
                tabelas.Add(dt);
            }
            return tabelas;
        }

        // Clientes de cada aba com produtos (linha, código e o nome da posição seguinte), com as
        // abas do dia primeiro.
        public static List<(string Aba, List<(int Linha, int Codigo, string Nome)> Clientes)> ListasDeClientes(string caminho, string hoje)
        {
            var r = new List<(string, List<(int, int, string)>)>();
            // Tabs whose name contains today's name, compared without accents or case, come first;
            // OrderBy is stable, so the original tab order is kept within each group.
            foreach (string aba in Abas(caminho).OrderBy(a => Sem(a).Contains(Sem(hoje)) ? 0 : 1))
            {
                var f = Ler(caminho, aba, out _);
                // Tabs with no product codes in the header are treated as not being order grids
                // and left out.
                if (f == null || ColunasDeProduto(f).Count == 0) continue;
                int linhas = Extensao(f).Horizonte;
                var clientes = new List<(int, int, string)>();
                for (int l = 1; l < linhas; l++)
                {
                    var cod = Codigo(Cel(f, l, 0));
                    if (cod.HasValue) clientes.Add((l, cod.Value, Valores.ParaTexto(Cel(f, l, 1)?.Valor).Trim()));
                }
                if (clientes.Count > 0) r.Add((aba, clientes));
            }
            return r;
        }

        // Insere o cliente na aba: uma linha nova depois do cliente "apos", ou antes do cliente
        // "antes", ou no fim, com o estilo, as fórmulas e o tamanho da linha vizinha. Já estando
        // lá, nada muda. Se alguém mudar a estrutura no meio, tenta de novo.
        public static string InserirCliente(string caminho, string aba, int cliente, string apelido, int apos, int antes)
        {
            int idPasta = IdPasta(caminho);
            if (idPasta <= 0) return "Não achei a planilha " + Nome(caminho) + " no programa.";
            // At most three full attempts; each one reloads the sheet, so positions decided in a
            // failed attempt are never reused. After three structure conflicts the operator gets
            // the retry message below.
            for (int tent = 0; tent < 3; tent++)
            {
                try
                {
                    var info = AchaAba(idPasta, aba);
                    if (info == null) return $"A aba \"{aba}\" não existe na planilha {Nome(caminho)}.";
                    var banco = new BancoFolha(info.Id, idPasta) { Autor = AutorPedidos };
                    var f = banco.Carregar();
                    f.Recalcular();
                    var (linhas, colunas) = Extensao(f);
                    char eixo = Vertical ? 'L' : 'C';   // na horizontal o cliente é uma coluna
                    var existentes = new List<(int Linha, int Codigo)>();
                    for (int l = 1; l < linhas; l++)
                    {
                        var cod = Codigo(Cel(f, l, 0));
                        if (cod.HasValue) existentes.Add((l, cod.Value));
                    }
                    // An existing client returns an empty string, the same result as a successful
                    // insertion, so callers cannot tell "inserted" from "already there".
                    if (existentes.Any(x => x.Codigo == cliente)) return "";
                    if (existentes.Count == 0) return "a planilha não tem linhas de clientes";
                    // Codes of 0 mean "not given": a default tuple has Codigo 0, so the test
                    // apo.Codigo != 0 below is how "not found" is told apart; a real client with
                    // code 0 can never serve as an anchor.
                    var apo = existentes.FirstOrDefault(x => apos != 0 && x.Codigo == apos);
                    var antesDe = existentes.FirstOrDefault(x => antes != 0 && x.Codigo == antes);
                    int destino, formato;
                    if (apo.Codigo != 0) { destino = apo.Linha + 1; formato = apo.Linha; }   // depois do cliente
                    else if (antesDe.Codigo != 0) { destino = antesDe.Linha; formato = antesDe.Linha; }
                    else { var fim = existentes.MaxBy(x => x.Linha); destino = fim.Linha + 1; formato = fim.Linha; }
                    // Order matters: the structure change is recorded and applied to the loaded
                    // sheet before any cell change, so the cell positions computed below already
                    // refer to the layout after the insertion.
                    var (primeira, ultima) = f.CongelarDepois(eixo, destino, 1);
                    banco.GravarEstrutura(eixo, destino, 1, f.FormulasAjustadas(eixo, destino, 1), primeira, ultima, f.Impressao.Andar(eixo, destino, 1));
                    f.AplicarEstrutura(eixo, destino, 1);
                    // The structure call shifted every row at or past destino by one, so a model
                    // row at or below the insert point (the "antes" case) now sits one further
                    // down; without this the style and formulas would be copied from the new empty
                    // row itself.
                    if (formato >= destino) formato++;                   // o formato de cima mudou de número
                    var mudancas = new List<MudancaCelula>();
                    for (int c = 0; c < Math.Max(colunas, 2); c++)
                    {
                        var (l0, c0) = Pos(formato, c);
                        var (lx, cx) = Pos(destino, c);
                        EstiloCelula antes0 = f.EstiloEm(l0, c0);
                        // Position 0 gets the code, position 1 the nickname; other positions copy
                        // a formula from the model row shifted by the row/column offset, e.g. a
                        // model at row 5 and destino 6 shifts references by one row.
                        string entrada = c == 0 ? cliente.ToString() : c == 1 ? apelido : "";
                        if (entrada.Length == 0)
                        {
                            var fm = f.Celula(l0, c0);
                            if (fm != null && fm.EhFormula)
                                entrada = "=" + MotorFormulas.Deslocar(fm.Entrada[1..], lx - l0, cx - c0);
                        }
                        // Cells that would stay empty with the default style are skipped so the
                        // change list only carries real edits.
                        if (entrada.Length > 0 || antes0 != EstiloCelula.Padrao)
                            mudancas.Add(new MudancaCelula(lx, cx, "", EstiloCelula.Padrao, entrada, antes0));
                    }
                    banco.Guardar(mudancas);
                    // A linha nova fica com o tamanho da linha modelo.
                    if (Vertical)
                    {
                        // 21 and 88 are compared as the size the new row or column already has; a
                        // size change is only recorded when the model differs from them.
                        int altForm = f.Altura(formato);
                        if (altForm != 21)
                            banco.Guardar(new[] { new MudancaTamanho('L', destino, 21, altForm) });
                    }
                    else
                    {
                        int largForm = f.Largura(formato);
                        if (largForm != 88)
                            banco.Guardar(new[] { new MudancaTamanho('C', destino, 88, largForm) });
                    }
                    try
                    {
                        banco.Gravar();
                    }
                    catch (EstruturaMudouException)
                    {
                        banco.RecarregarComPendentes();
                        banco.Gravar();
                    }
                    return "";
                }
                catch (EstruturaMudouException) { continue; }
                catch (Exception ex) { return "Erro: " + ex.Message; }
            }
            return "Alguém está inserindo/excluindo linhas na planilha agora: tente de novo.";
        }

        // Base de qualquer mudança feita a partir do WhatsApp: decide sobre a folha recalculada e
        // grava POR CÉLULA. Tenta de novo se alguém inseriu/excluiu linhas no meio
        // (EstruturaMudouException).
        private static string Mudar(string caminho, string aba,
            Func<Folha, (string Erro, List<MudancaCelula> Mudancas)> decidir)
        {
            int idPasta = IdPasta(caminho);
            if (idPasta <= 0) return "Não achei a planilha " + Nome(caminho) + " no programa (menu Planilhas).";
            for (int tent = 0; tent < 3; tent++)
            {
                try
                {
                    var info = AchaAba(idPasta, aba);
                    if (info == null) return $"A aba \"{aba}\" não existe na planilha {Nome(caminho)}.";
                    var banco = new BancoFolha(info.Id, idPasta) { Autor = AutorPedidos };
                    var f = banco.Carregar();
                    // Decisions use computed values: without recalculation, formula cells would
                    // show stale results and sums or comparisons would be wrong.
                    f.Recalcular(); // as colunas de conta aqui são fórmulas; a decisão lê valores
                    var (erro, mudancas) = decidir(f);
                    if (erro.Length > 0) return erro;
                    // No change means no save at all, so nothing is stamped with the author when
                    // the order matches the sheet.
                    if (mudancas.Count == 0) return "";
                    banco.Guardar(mudancas);
                    banco.Gravar();
                    return "";
                }
                catch (EstruturaMudouException) { continue; }
                catch (Exception ex) { return "Erro: " + ex.Message; }
            }
            return "Alguém está inserindo/excluindo linhas na planilha agora: tente de novo.";
        }

        // Mudança de célula a partir do estilo atual; fundo = cor nova, ou null para
        // manter o que estiver.
        private static MudancaCelula Mudanca(Folha f, int l, int c, string entrada = null, int? fundo = null)
        {
            var celula = f.Celula(l, c);
            var antes = celula?.Estilo ?? EstiloCelula.Padrao;
            string atual = celula?.Entrada ?? "";
            // The original entry and style travel with the change as the "before" values; passing
            // null for entrada keeps the current content, and only the fill colour is replaced
            // when fundo is given.
            return new MudancaCelula(l, c, atual, antes, entrada ?? atual,
                fundo.HasValue ? antes with { Fundo = fundo.Value } : antes);
        }

        // Amarelo marca o que o pedido escreveu; azul claro, o repetido.
        private static readonly int Amarelo = Color.FromArgb(255, 255, 0).ToArgb();
        private static readonly int AzulRepetido = Color.FromArgb(189, 215, 238).ToArgb();

        // Quantidades como elas ficam na grade (número limpo).
        private static string Qtd(double v) => Math.Round(v, 3).ToString("0.###", Valores.Br);

        // Escreve as quantidades na linha do cliente e pinta com a cor as posições da faixa
        // pintada; só entra o que de fato muda.
        private static List<MudancaCelula> ComCor(Folha f, int linha, Dictionary<int, string> quantidades, int cor)
        {
            int dados = Extensao(f).Ate;  // até onde vão os produtos, na orientação do jogo
            var (primeiraCell, ultimaCell) = BrinoNor.FenbeRo.Orientacao.PosicoesPintadas(dados);
            var mudancas = new List<MudancaCelula>();
            // The loop reaches past the used extent when a quantity targets a position beyond it,
            // so a write is never dropped for lying outside the current used area.
            for (int c = 0; c < Math.Max(dados, quantidades.Count == 0 ? 0 : quantidades.Keys.Max() + 1); c++)
            {
                string novo = quantidades.TryGetValue(c, out var q) ? q : null;
                // PosicoesPintadas works with 1-based positions, hence c + 1 against the 0-based
                // loop index.
                bool pintado = c + 1 >= primeiraCell && c + 1 <= ultimaCell;
                if (novo == null && !pintado) continue;
                var (ml, mc) = Pos(linha, c);
                var mud = Mudanca(f, ml, mc, novo, fundo: pintado ? cor : null);
                // Cells whose entry and style would end up identical are dropped, so a repeated
                // order produces no save.
                if (mud.Entrada != mud.EntradaAntes || mud.Estilo != mud.EstiloAntes) mudancas.Add(mud);
            }
            return mudancas;
        }

        public static string Gravar(string caminho, string aba, int clienteId,
            Dictionary<int, double> itens, bool somar, HashSet<int> produtosValidos)
        {
            return Mudar(caminho, aba, f =>
            {
                var linhasDoCliente = LinhasDoCliente(f, clienteId);
                if (linhasDoCliente.Count == 0) return ("Não foi encontrado o cliente na planilha.", new List<MudancaCelula>());
                var colunas = ColunasDeProduto(f); // coluna → produto
                var mudancas = new List<MudancaCelula>();
                foreach (int l in linhasDoCliente)
                {
                    var porCol = new Dictionary<int, string>();
                    foreach (var (c, cod) in colunas)
                    {
                        // Products outside produtosValidos are never touched, neither written nor
                        // cleared.
                        if (!produtosValidos.Contains(cod)) continue;
                        // When adding, the new amount is current plus ordered; when replacing,
                        // products of the sheet that are valid but missing from the order are
                        // cleared, so the row ends up holding exactly the order.
                        if (itens.TryGetValue(cod, out double q)) porCol[c] = Qtd((somar ? Numero(Cel(f, l, c)) : 0) + q);
                        else if (!somar) porCol[c] = "";
                    }
                    mudancas.AddRange(ComCor(f, l, porCol, Amarelo));
                }
                return ("", mudancas);
            });
        }

        // Ajustes por produto: "add" soma, "reduzir" subtrai (sem passar de zero), "remover" zera
        // e qualquer outra ação substitui. O resumo traz o antes e o depois de cada um.
        public static string Ajustar(string caminho, string aba, int clienteId,
            List<(int Cod, string Acao, double Qtd)> ajustes, HashSet<int> produtosValidos,
            out List<string> resumo)
        {
            var r = new List<string>();
            string erro = Mudar(caminho, aba, f =>
            {
                // The lambda can run again on a retry after a structure conflict, so the summary
                // is reset to describe only the final attempt.
                r.Clear();
                var linhasDoCliente = LinhasDoCliente(f, clienteId);
                if (linhasDoCliente.Count == 0) return ("Não foi encontrado o cliente na planilha.", new List<MudancaCelula>());
                var colunas = ColunasDeProduto(f);
                var mudancas = new List<MudancaCelula>();
                foreach (int l in linhasDoCliente)
                {
                    var porCol = new Dictionary<int, string>();
                    foreach (var (cod, acao, q) in ajustes)
                    {
                        var coluna = colunas.FirstOrDefault(x => x.Value == cod);
                        // A single unknown or invalid product aborts the whole adjustment with
                        // nothing saved, even if other items were fine.
                        if (!colunas.ContainsValue(cod) || !produtosValidos.Contains(cod))
                            return ($"O produto {cod} não tem {(Vertical ? "coluna" : "linha")} nessa aba.", new List<MudancaCelula>());
                        double atual = Numero(Cel(f, l, coluna.Key));
                        double novo = acao switch
                        {
                            "add" => atual + q,
                            "reduzir" => Math.Max(0, atual - q),
                            "remover" => 0,
                            _ => q
                        };
                        // Zero or negative results clear the cell instead of writing 0; a replace
                        // with a negative quantity therefore clears too, and the summary shows it
                        // as 0.
                        porCol[coluna.Key] = novo <= 0 ? "" : Qtd(novo);
                        // The product name from row 1 is only read in vertical layout; in
                        // horizontal layout an empty name is passed.
                        string nome = PedidoServico.NomeParaResumo(cod, Vertical ? Valores.ParaTexto(f.Celula(1, coluna.Key)?.Valor) : "");
                        r.Add($"{nome}: {atual:0.###} → {Math.Max(0, novo):0.###}");
                    }
                    mudancas.AddRange(ComCor(f, l, porCol, Amarelo));
                }
                return ("", mudancas);
            });
            resumo = r;
            return erro;
        }

        // Zera as quantidades das linhas do cliente, pintando a faixa de amarelo.
        public static string Limpar(string caminho, string aba, int clienteId)
        {
            return Mudar(caminho, aba, f =>
            {
                var linhasDoCliente = LinhasDoCliente(f, clienteId);
                if (linhasDoCliente.Count == 0) return ("Não foi encontrado o cliente na planilha.", new List<MudancaCelula>());
                var colunas = ColunasDeProduto(f);
                var mudancas = new List<MudancaCelula>();
                foreach (int l in linhasDoCliente)
                    mudancas.AddRange(ComCor(f, l, colunas.Keys.ToDictionary(c => c, _ => ""), Amarelo));
                return ("", mudancas);
            });
        }

        // Pinta de azul claro a faixa pintada das linhas do cliente, sem mudar as quantidades.
        public static string PintarRepetido(string caminho, string aba, int clienteId)
        {
            return Mudar(caminho, aba, f =>
            {
                var linhasDoCliente = LinhasDoCliente(f, clienteId);
                if (linhasDoCliente.Count == 0) return ("Não foi encontrado o cliente na planilha.", new List<MudancaCelula>());
                var mudancas = new List<MudancaCelula>();
                foreach (int l in linhasDoCliente)
                    mudancas.AddRange(ComCor(f, l, new Dictionary<int, string>(), AzulRepetido));
                return ("", mudancas);
            });
        }
    }
}
