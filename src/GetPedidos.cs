/*
 * Turns a customer's free-text order, or text pulled from an image or a generative model, into
 * product lines and writes them into that day's order spreadsheet for the selected client. Load
 * fills the product list (with synonyms) from the database, loads the two unit-word lists from
 * text files, and picks a workbook by weekday. Validar normalizes the text and passes it to
 * InterpretarPedido. That method applies client regex files and a replace file, then calls
 * InterpretadorPedido and settles a conversion factor per product, learning it through
 * confirmation dialogs. It then scores each quantity against sales history and the result fills
 * the colored grid. Export merges rows with the same code and hands them to PedidoServico.Gravar,
 * while the BloquearText and AtualizandoDgv flags stop event handlers from reacting to the form's
 * own writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ClosedXML.Excel;
using BrinoNor.Nfe;
using BrinoNor.FenbeRo;
using BrinoNor.Properties;
using Google.Apis.Auth.OAuth2;
using Google.Cloud.Vision.V1;
using Newtonsoft.Json;
using DataGridViewTextBoxColumn = BrinoNor.ColunaDeTexto;

namespace BrinoNor
{
    /// <summary>
    /// Only one client id is active at a time: it sits in TxtPessoa.PlaceholderText and every
    /// action reads it from there.
    /// </summary>
    public class GetPedidos : Form
    {
         /// <summary>
         /// Set around the code's own writes to TxtPessoa.Text so that TxtPessoa_TextChanged
         /// returns at once and keeps the client id just stored in PlaceholderText.
         /// </summary>
         bool BloquearText;

        readonly List<KeyValuePair<int, string>> ListCliente = [];
        /// <summary>
        /// Filled once in Load, with only the products whose synonyms column is not NULL; used both
        /// as match candidates and as the set of valid codes at export.
        /// </summary>
        readonly List<GetProdutos> produtos = [];
        /// <summary>
        /// True while the grid is filled or a cell is reset by code, so
        /// DataGridView1_CellValueChanged ignores those changes and writes nothing to the database.
        /// </summary>
        bool AtualizandoDgv;
        /// <summary>
        /// Static, so every instance of the form shares it; Load clears it and refills it from
        /// ListUnComMult.txt. It holds lowercase unit words whose quantity is multiplied by the
        /// product's package count.
        /// </summary>
        public static readonly List<string> ListUnComMult = [];

        /// <summary>
        /// Static and refilled on Load from ListUnSemMult.txt; a term starting with one of these
        /// words keeps its quantity as typed (factor 1).
        /// </summary>
        public static readonly List<string> ListUnSemMult = [];
        public GetPedidos()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: the PedidosAut folder must exist before the unit lists are read or
        /// written, and the products must be loaded before any interpretation or export.
        /// </summary>
        private void  GetPedidos_Load(object sender, EventArgs e)
        {
            // Cria pasta se não existir
            Directory.CreateDirectory(Path.Combine(Global.DiretorioConfigInterno, "PedidosAut"));

            // The lists are static, so clearing them before AddRange keeps a reopened form from
            // doubling every word.
            ListUnComMult.Clear();
            ListUnSemMult.Clear();
            ListUnComMult.AddRange(GetListUnComMult());
            ListUnSemMult.AddRange(GetListUnSemMult());
            

            DgvPessoa.BringToFront();

            #region Produtos

            // codigo and QntEmbalagem are cast directly to int, so these columns must come back as
            // 32-bit integers or the cast throws.
            foreach (DataRow item in MySql.ReadMySql("select codigo,sinonimos,descricao,QntEmbalagem from produtos", 1).Rows)
            {
                // Products with NULL synonyms are skipped entirely, so they can never be matched
                // and are also rejected as invalid codes at export.
                if (item["sinonimos"] != DBNull.Value)
                {
                    // Synonyms are stored as a JSON array of strings; a JSON null deserializes to
                    // null and is replaced by an empty list.
                    var g = new GetProdutos()
                    {
                        Sinonimos = item["sinonimos"] == DBNull.Value ? new List<string>() : System.Text.Json.JsonSerializer.Deserialize<List<string>>((string)item["sinonimos"]) ?? new List<string>(),
                        Codigo = (int)item["codigo"],
                        Nome = (string)item["descricao"],
                        Multiplicador = (int)item["QntEmbalagem"]
                    };
                    produtos.Add(g);
                }
            }

            #endregion

            
            
            // The target day depends on the setting and on the 18:00 cutoff: with
            // ProximoDiaPlanilha on, it is tomorrow before 18:00 and the day after tomorrow from
            // 18:00; with it off, it is today, or tomorrow from 18:00. Example: Monday 19:00 with
            // the option on gives Wednesday.
            string dia = "";
            if(Conf.Config.ConfvendaCompra.ProximoDiaPlanilha && DateTime.Now.Hour >= 18)
            {
                dia = DateTime.Today.AddDays(2).ToString("dddd");
            }
           else if (Conf.Config.ConfvendaCompra.ProximoDiaPlanilha && DateTime.Now.Hour < 18)
            {
                dia = DateTime.Today.AddDays(1).ToString("dddd");
            }
           else if (!Conf.Config.ConfvendaCompra.ProximoDiaPlanilha && DateTime.Now.Hour >= 18)
            {
                dia = DateTime.Today.AddDays(1).ToString("dddd");
            }
            else if (!Conf.Config.ConfvendaCompra.ProximoDiaPlanilha && DateTime.Now.Hour < 18)
            {
                dia = DateTime.Today.ToString("dddd");
            }

            // "dddd" gives the weekday name in the current culture; under Portuguese,
            // "segunda-feira" becomes "segunda" and "sábado" becomes "sabado", which must match
            // the workbook file names.
            dia = dia.ToLower().Replace("-feira", "").Replace('á','a');
            // Without a matching file the path boxes stay empty and the user has to pick a
            // workbook with BtSelecPlan.
            if (!File.Exists(Path.Combine(Conf.Config.ConfigSistema.CaminhoPlanilhas, dia + ".xlsx")))
            {
                return;
            }
            string s = Path.Combine(Conf.Config.ConfigSistema.CaminhoPlanilhas, dia + ".xlsx");
            TxtCaminhoPlan.Text = s;
            TxtPlanlha.Text = Path.GetFileName(s);

            string[] sheetNames;

            // Any failure to open the workbook clears the path and leaves the sheet list empty, so
            // export later stops at "Selecione uma aba válida."
            try
            {
                sheetNames = NomesDasAbas(TxtCaminhoPlan.Text);
            }
            catch
            {
                TxtCaminhoPlan.Text = "";
                return;
            }

            Cb_tabelas.Items.Clear();
            Cb_tabelas.Items.AddRange(sheetNames);
            // The first sheet is selected by default; an empty workbook leaves nothing selected.
            if (Cb_tabelas.Items.Count == 0) { return; }
            Cb_tabelas.SelectedIndex = 0;
        }


        

        /// <summary>
        /// Reads one word per line, trimmed, lowercased, with blank lines dropped. On first run it
        /// writes the defaults to the file and returns them, and the file can be edited afterwards.
        /// The PedidosAut folder must already exist, as Load ensures.
        /// </summary>
        internal static List<string> GetListUnComMult()
        {
            string pasta = Path.Combine(Global.DiretorioConfigInterno, "PedidosAut");
            string caminho = Path.Combine(pasta, "ListUnComMult.txt");

            // Se o arquivo existir, apenas lê e retorna
            if (File.Exists(caminho))
            {
                List<string> lista = new List<string>();
                string[] linhas = File.ReadAllLines(caminho);
                foreach (string linha in linhas)
                {
                    string item = linha.Trim();
                    if (!string.IsNullOrEmpty(item))
                    {
                        lista.Add(item.ToLower());
                    }
                }
                return lista;
            }

            // Cria lista com palavras padrão
            List<string> lista2 =
            [
                "amarrado",
                "amarrados",
                "amarradinhos",
                "penca",
                "pencas",
            ];

            // Salva no arquivo
            foreach (string item in lista2)
            {
                // Each word is appended with its own newline, so the file created here reads back
                // to the same list.
                File.AppendAllText(caminho, item + Environment.NewLine);
            }

            return lista2;
        }

        /// <summary>
        /// Same read-or-create logic as GetListUnComMult, but for words that mean "take the
        /// quantity as typed" (units, boxes, kilos).
        /// </summary>
        internal static List<string> GetListUnSemMult()
        {
            string pasta = Path.Combine(Global.DiretorioConfigInterno, "PedidosAut");
            string caminho = Path.Combine(pasta, "ListUnSemMult.txt");

            // Se o arquivo existir, apenas lê e retorna
            if (File.Exists(caminho))
            {
                List<string> lista = new List<string>();
                string[] linhas = File.ReadAllLines(caminho);
                foreach (string linha in linhas)
                {
                    string item = linha.Trim();
                    if (!string.IsNullOrEmpty(item))
                    {
                        lista.Add(item.ToLower());
                    }
                }
                return lista;
            }

            // Cria lista com palavras padrão
            List<string> lista2 =
            [
                "un", "und", "unidades", "unidade", "molho", "molhos", "cx", "cxs", "caixa", "caixas", "kg", "pe", "pé"

            ];

            // Salva no arquivo
            foreach (string item in lista2)
            {
                // Appends the defaults one per line; the next call finds the file and reads it
                // instead.
                File.AppendAllText(caminho, item + Environment.NewLine);
            }

            return lista2;
        }

        /// <summary>
        /// Rebuilds the grid from scratch from the current order text and the selected client.
        /// </summary>
        private void BtValidar_Click(object sender, EventArgs e)
        {
            dataGridView1.Rows.Clear();
            #region Replaces
            // The order of steps matters: lowercase, then Greek iota to i, then a lone CR to CRLF,
            // then dots to decimal commas, and accents are removed last. Example: "1.5 Pé" becomes
            // "1,5 pe".
            string item = RemoverAcentos(TxtPedidos.Text.ToLower().Replace('ι', 'i').Replace("\r", "\r\n").Replace('.', ','));
            item = item.Replace('\t', ' ');
            // Adds a leading zero to a decimal comma that has no digit before it: ",5 kg" becomes
            // "0,5 kg", so the quantity has an integer part.
            item = System.Text.RegularExpressions.Regex.Replace(item, @"(?<!\d)[,](?=\d)", "0,");



            #endregion
            #region Interpreta
            // The client id is read from PlaceholderText, which is set only when a suggestion is
            // chosen and cleared on any typing, so typed text alone never counts as a client.
            if (!Global.E_numero(TxtPessoa.PlaceholderText))
            {
                MessageBox.Show("Selecione um cliente.");
                return;
            }
            int id = Convert.ToInt32(TxtPessoa.PlaceholderText);
            var cliente = ClienteRepository.LoadCliente(id);
            // A client missing from the repository is replaced by a blank one with an empty
            // ConversionData, so factor lookups fall back to 1 and the regex file names use this
            // id and network 0.
            if(cliente == null)
            {
                cliente = new Client() {Nome = "", Id = id, IdRede = 0, ConversionData = new()};
            }
            var listaInterpretada = InterpretarPedido(item, produtos, cliente);
            #endregion
            // -- Exibição --
            int linhaexibe = 0;
            // Guards the handler during filling; without it every cell written below would run the
            // Quant/Mult validation and the database write for Mult.
            AtualizandoDgv = true;
            foreach (var idexibe in listaInterpretada)
            {
                string codigoStr = idexibe.Codigo;
                string nome = idexibe.Produto;
                double quantidade = idexibe.Quant;
                double certezaProduto = idexibe.ProdCer; // 0-100%, quanto mais próximo de 100, mais certeza
                // QntCer is a doubt score (100 = worst, -1 = no history); the QC column shows it
                // inverted as certainty.
                double certezaQuantidade = idexibe.QntCer; // 0-100%, quanto mais próximo de 100, mais duvida
                int multiplicador = idexibe.Mult;

                dataGridView1.Rows.Add();

                // Rows not found carry an empty code, stored as null so export's integer parse
                // skips them.
                dataGridView1["Codigo", linhaexibe].Value = string.IsNullOrEmpty(codigoStr) ? null : codigoStr;
                dataGridView1["Produto", linhaexibe].Value = nome;
                // Formatted with two decimals in the current culture, and export parses it back
                // with the same culture.
                dataGridView1["Quant", linhaexibe].Value = string.Format("{0:0.00}", quantidade);
                dataGridView1["ProdCer", linhaexibe].Value = string.Format("{0:0}%", certezaProduto);
                // Example: a doubt of 25 shows as "75%"; the -1 sentinel for products without
                // history shows an empty cell.
                dataGridView1["QntCer", linhaexibe].Value = certezaQuantidade >= 0 ? string.Format("{0:0}%", Inverter(certezaQuantidade)) : "";
                dataGridView1["Mult", linhaexibe].Value = string.Format("{0:0}", multiplicador);

               
                // -- Definição de cor de fundo da linha conforme o nível de aviso --
                if (certezaQuantidade >= 60)
                {
                    // Bands are tested from the highest down: 60+ red, 40–59 orange, 25–39 green,
                    // and anything lower, including -1, light green. Rows not found or without
                    // quantity are forced to 100, so they always come out red.
                    dataGridView1.Rows[linhaexibe].DefaultCellStyle.BackColor = Color.Red; // Crítico
                }
                else if (certezaQuantidade >= 40)
                {
                    dataGridView1.Rows[linhaexibe].DefaultCellStyle.BackColor = Color.FromArgb(255, 192, 128); // Muito suspeito
                }
                else if (certezaQuantidade >= 25)
                {
                    dataGridView1.Rows[linhaexibe].DefaultCellStyle.BackColor = Color.FromArgb(128, 255, 128); // Atenção
                }
                else
                {
                    dataGridView1.Rows[linhaexibe].DefaultCellStyle.BackColor = Color.FromArgb(192, 255, 192); // Normal
                }
                linhaexibe++;
            }

            // Cleared only after the whole loop, so edits made by the user from here on are
            // validated.
            AtualizandoDgv = false;
        }
        /// <summary>
        /// Sends the order text with a fixed instruction prompt to a generative model and replaces
        /// the text box with the reply, one line at a time.
        /// </summary>
        private void BtIa_Click(object sender, EventArgs e)
        {
            string Texto = TxtPedidos.Text;
            // An empty text box does nothing and leaves the buttons enabled.
            if (Texto.Length == 0) { return; }
            Texto = "você consegue identificar cada produto e quant, corrigir o nome caso esteja\r\n                     errado ou usando sinonimo e me retornar em lista com quant(decimal 1 casa) e produto. pode remover un,kg,cx,pe,etc\r\n                    ai nao precisa responder nada somente a quant e produto\r\n                    porque eu vou usar o texto recebido direto.\\n\\n" + Texto;
            // Disables all action buttons until the reply arrives, so Validar or Export cannot run
            // on a half-filled text box.
            MostrarCarregando(true);
            TxtPedidos.Text = "";
            // The request runs on a pool thread, so every access to a control inside it goes
            // through Invoke.
            _ = Task.Run(async () =>
            {
                var respotas = await VerificarIaAsync(Texto);
                // A null or failed reply becomes an empty string; the box stays cleared and the
                // spinner is still hidden below.
                Texto = respotas ?? "";
                // Splitting on both CR and LF with empty entries removed drops blank lines,
                // including the empty piece between CR and LF.
                string[] linhas = Texto.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string line in linhas)
                {
                    TxtPedidos.Invoke(() => {TxtPedidos.AppendLine(line); });
                }
                Invoke(() => {MostrarCarregando(false); });
            });
        }

        /// <summary>
        /// Reads the text of an image with Google Cloud Vision document text detection and puts it
        /// in the order box, one word per line.
        /// </summary>
        private async void BtImageIa_Click(object sender, EventArgs e)
        {
            string Chave = @"C:\Microsoft Explorer\ChaveIaGoogle.json";
            // Clears the box before any check, so cancelling the dialog or lacking a key still
            // empties it.
            TxtPedidos.Text = "";
            // Runs only when the service-account key file exists at the fixed location; otherwise
            // it warns and stops.
            if (!File.Exists(Chave))
            {
                Global.Aviso("Chave nao cadastrada");
                return;
            }
            
            OpenFileDialog openFile = new OpenFileDialog
            {
                Filter = "Image Files|*.jpg;*.jpeg;*.png;*.bmp;*.gif"
            };
            
            if (openFile.ShowDialog() != DialogResult.OK){ return; }
            
            // The spinner is shown only after a valid file is chosen, so returning early here
            // needs no cleanup.
            if (!File.Exists(openFile.FileName)) { return; }
            MostrarCarregando(true);
            string nameImage = openFile.FileName;

            
            // The Vision call is blocking, so it runs on the pool while the awaited task keeps the
            // form responsive.
            await Task.Run(() =>
            {
                try
                {
                    // Credentials come from the JSON key file and are scoped to the image
                    // annotator.
                    GoogleCredential credential = GoogleCredential.FromFile(Chave).CreateScoped(ImageAnnotatorClient.DefaultScopes);
                    ImageAnnotatorClientBuilder builder = new()
                    {
                        Credential = credential
                    };
                    
                    ImageAnnotatorClient client = builder.Build();
                    // Carregar a imagem
                    Google.Cloud.Vision.V1.Image image = Google.Cloud.Vision.V1.Image.FromFile(openFile.FileName);
                    // Chamar a API
                    TextAnnotation document = client.DetectDocumentText(image);
                    
                    var wordText = "";
                    // A null result hides the spinner here because this early return skips the
                    // final Invoke below.
                    if (document == null)
                    {
                        Invoke(() => { MostrarCarregando(false); });
                        return;
                    }
                    // Walks pages, blocks, paragraphs, words and symbols, joining the symbols of
                    // each word and ending every word with a newline, so each word becomes its own
                    // line in the text box.
                    foreach (Page page in document.Pages){
                        foreach (Block block in page.Blocks){
                            foreach (Paragraph paragraph in block.Paragraphs){
                                foreach (Word word in paragraph.Words){
                                   foreach (Symbol symbol in word.Symbols){
                                       wordText += symbol.Text;
                                   }
                                   wordText += "\n";
                                }
                            }
                        }
                    }

                    // The text box is filled on the UI thread; blank pieces are dropped by
                    // RemoveEmptyEntries.
                    this.TxtPedidos.Invoke(() => {
                        string[] linhas = wordText.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

                        foreach (string linha in linhas)
                        {
                            TxtPedidos.AppendLine(linha);
                        }
                    });
                



                }
                catch (Exception ex)
                {
                    // Captura outras exceções e exibe as mensagens
                    Invoke(() => {return MessageBox.Show(ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);});
                }
               

              
                // Reached after both success and a caught exception, so the buttons are re-enabled
                // either way.
                Invoke(() => {MostrarCarregando(false); });
            });
        }

        /// <summary>
        /// Returns the text of the first part of the first candidate, or "" when the key is
        /// missing, no candidate comes back, or the call throws; each of these cases shows a
        /// message box. The result can also be null, which the caller replaces with "".
        /// </summary>
        private static async Task<string> VerificarIaAsync(string Pergunta)
        {
            // A null key means the key file is absent, and the message tells the user which file
            // to create.
            string apiKey = WhatsApp.Transcricao.ChaveGemini();
            if (apiKey == null) {
                MessageBox.Show("Falta a chave do Gemini. Crie o arquivo:\n"
                    + WhatsApp.Transcricao.ArquivoChave
                    + "\ncom a chave em uma linha só.", "Pedidos automáticos",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return "";
            }
            
            try
            {
                Google.GenAI.Client client = new (apiKey: apiKey);
                Google.GenAI.Types.GenerateContentResponse response = await client.Models.GenerateContentAsync("gemini-2.5-flash", Pergunta);
                // An empty candidate list is reported and treated like no answer.
                if (response.Candidates.Count == 0)
                {
                    MessageBox.Show("Nada retornado");
                    return "";
                }
                string? msg = response?.Candidates[0]?.Content?.Parts[0]?.Text;
                return msg;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return "";
            }
            
        }

        #region idenitifica o produto 
        /// <summary>
        /// Turns a doubt score into the certainty shown: 25 becomes 75.
        /// </summary>
        private static double Inverter(double valor)
        {
            return 100 - valor;
        }

        // Função para calcular a distância de Levenshtein entre duas palavras
        public static int Levenshtein(string a, string b)
        {
            // Classic edit distance: distance[i, j] is the fewest single-character insertions,
            // deletions or substitutions that turn the first i characters of a into the first j of
            // b. Comparison is case-sensitive and uses (n+1)×(m+1) cells. Example: "alface" and
            // "alfase" give 1.
            int n = a.Length;
            int m = b.Length;
            int[,] distance = new int[n + 1, m + 1];

            // Inicializar a matriz de distância
            for (int i = 0; i <= n; distance[i, 0] = i++) { }
            // First row and column hold the cost of building a prefix from nothing: j insertions
            // or i deletions.
            for (int j = 0; j <= m; distance[0, j] = j++) { }

            for (int i = 1; i <= n; i++)
            {
                for (int j = 1; j <= m; j++)
                {
                    int cost = (a[i - 1] == b[j - 1]) ? 0 : 1;

                    // Takes the cheapest of deletion, insertion, or substitution (free when the
                    // characters match).
                    distance[i, j] = Math.Min(
                        Math.Min(distance[i - 1, j] + 1, distance[i, j - 1] + 1),
                        distance[i - 1, j - 1] + cost);
                }
            }

            return distance[n, m];
        }


        // interpreta o texto
        public List<(string Codigo, string Produto, double Quant,  double ProdCer, double QntCer, int Mult)> InterpretarPedido
        (string texto
            , List<GetProdutos> produtos
            , Client cliente
        )
        {
            // Pipeline: optional regex extraction, then term replacement, then matching by
            // InterpretadorPedido, then a conversion factor per product, then a history-based
            // doubt score. Besides the returned rows it rewrites TxtPedidos, may show confirmation
            // dialogs, and may save conversion data for the client.
            var lista = new List<(string Codigo, string Produto, double Quant, double ProdCer, double QntCer, int Mult)>();
            // verifica se existe regex
            var regexCaminho = Path.Combine(@"C:\BrinoNor\Regex", $"Regex{cliente.Id}.txt");
            var regexCaminhoRede = Path.Combine(@"C:\BrinoNor\Regex", $"RegexRede{cliente.IdRede}.txt");
            string pasta = Path.Combine(Global.DiretorioConfigInterno, "PedidosAut");
            string caminho = Path.Combine(pasta, "replace.txt");
            
            if (File.Exists(regexCaminho) || File.Exists(regexCaminhoRede))
            {
                string[] regex =
                    File.Exists(regexCaminho) ? File.ReadAllLines(regexCaminho) : File.ReadAllLines(regexCaminhoRede);
                var textoReplaceRegex = "";
                // The same "quantity product" line produced by several patterns or matches is kept
                // once.
                var UsedLines = new HashSet<string>(); // pra evitar duplicatas
                // o regex recebe o texto original e deve retornar o texto no formato "quantidade produto"
                // a quantidade deve estar em um grupo de captura com o nome "quantidade" e o produto em um grupo de captura com o nome "produto"
                // se não tiver nome no grupo, vai usar o primeiro grupo de captura como quantidade e o segundo como produto
                foreach (var pattern in regex)
                {
                    
                        // Blank lines and lines starting with # are comments in the regex file.
                        if (string.IsNullOrWhiteSpace(pattern) || pattern.TrimStart().StartsWith("#"))
                            continue;

                        try
                        {
                            // Multiline makes ^ and $ match at each line of the order, and
                            // IgnoreCase makes the patterns case-insensitive. A pattern that fails
                            // to parse throws and is skipped by the empty catch.
                            MatchCollection matches = Regex.Matches(
                                input: texto,
                                pattern: pattern,
                                options: RegexOptions.IgnoreCase | RegexOptions.Multiline
                            );

                            foreach (Match match in matches)
                            {
                                string quantidade = "";
                                string produto = "";
                                
                                // Unnamed groups fall back to position: group 1 and group 2 are
                                // trimmed here for the cases below.
                                string g1 = match.Groups[1].Value.Trim();
                                string g2 = match.Groups[2].Value.Trim();
                                if (match.Groups["produto"].Success) { produto = match.Groups["produto"].Value.Trim(); } else { produto = g1; }
                                if (match.Groups["quantidade"].Success) { quantidade = match.Groups["quantidade"].Value.Trim(); } else { quantidade = g2; }
                                // Without a named "produto" group, whichever of the first two
                                // groups parses as a pt-BR number is the quantity. Example:
                                // pattern "(\d+) (.+)" on "3 alface" gives g1 "3", which parses,
                                // so quantity "3" and product "alface"; "alface 3" with "(.+)
                                // (\d+)" gives the reverse.
                                if(!match.Groups["produto"].Success)
                                {
                                    // pt-BR reads a comma as decimal and a dot as thousands, so
                                    // "1,5" is a number here.
                                    if (double.TryParse(g1, System.Globalization.NumberStyles.Any, new System.Globalization.CultureInfo("pt-BR"), out double test))
                                    {
                                        quantidade = g1;
                                        produto = g2;
                                    }
                                    else
                                    {
                                        produto = g1;
                                        quantidade = g2;
                                    }
                                }

                                // Strips fixed header words and a trailing "- KG" from the
                                // product, then collapses runs of whitespace to one space.
                                produto = Regex.Replace(produto, "qtde planej ", "");

                                produto = Regex.Replace(produto, @"(TEMPEROS|LEGUMES|FRUTAS|FOLHAS|RESUMO|HF)\s*", "", RegexOptions.IgnoreCase);

                                produto = Regex.Replace(produto, @"- KG$", "", RegexOptions.IgnoreCase);
                                produto = Regex.Replace(produto, @"\s+", " ").Trim();
                                var linhaTemp = (quantidade + " " + produto);
                                // Matches with an empty quantity or product are dropped;
                                // UsedLines.Add returns false for a repeat, so duplicates are
                                // skipped in the same step.
                                if (quantidade.Length > 0 && produto.Length > 0 && UsedLines.Add(linhaTemp))
                                    textoReplaceRegex += (linhaTemp) + Environment.NewLine;
                            }
                        }
                        catch (Exception e)
                        {

                        }
                    }
                    // The regex output replaces the whole text only when at least one line was
                    // produced; otherwise the original text goes on unchanged.
                    if (!string.IsNullOrEmpty(textoReplaceRegex))
                    {
                        texto = textoReplaceRegex;
                    }
                // verifica se existe de=>para pra serem trocados antes de identificar os produtos, pois é mais eficiente mudar os termos antes de fazer as comparações
            }
        

        // replace.txt holds "from=>to" rules, applied in file order on the already normalized
        // text, so an earlier rule's output can be changed by a later one.
        if (File.Exists(caminho))
            {
                foreach (var line in File.ReadAllLines(caminho))
                {
                    if (string.IsNullOrWhiteSpace(line) || line.TrimStart().StartsWith("#"))
                        continue;

                    // Splitting into at most two parts keeps any further "=>" inside the
                    // replacement; lines without "=>" are ignored.
                    var parts = line.Split(new[] { "=>" }, 2, StringSplitOptions.None);
                    if (parts.Length == 2)
                    {
                        string termoOriginal = parts[0].Trim();
                        string termoSubstituto = parts[1].Trim();

                        try
                        {
                            // Plain, case-sensitive substring replace that also hits inside longer
                            // words: "alf=>alface" turns every "alf" into "alface".
                            texto = 
                                texto.Replace(termoOriginal, termoSubstituto);
                            
                        }
                        catch (Exception e)
                        {
                            // An empty left side makes string.Replace throw ArgumentException,
                            // which lands here as a message box, and the remaining rules still
                            // run.
                            MessageBox.Show(e.Message, @"Erro no replace");
                        }
                    }
                }
            }
            // começa a identificar os produtos
            // Chama o interpretador novo
            var itensInterpretados = InterpretadorPedido.Interpretar
                (
                    texto,
                    produtos,
                    listUnComMult: ListUnComMult,
                    listUnSemMult: ListUnSemMult
                 
                );

            // When anything was recognized, the order box is rewritten to InterpretadorPedido's
            // own text form of the items.
            if(itensInterpretados.Count > 0)
            {
                TxtPedidos.Text = InterpretadorPedido.ParaTexto(itensInterpretados);
            }
            // Agora ajusta os itens pros padrões do seu sistema (com código, conversão, aprendizado, alerta, etc)
            var HsetToChange = new HashSet<int>();
            // HsetToChange records the indices in lista of rows that must end with QntCer 100 (not
            // found, or no quantity), reapplied after the history check.
            foreach (var item in itensInterpretados)
            {
                // A null Produto means no candidate scored high enough; the row gets an empty
                // code, certainty 0 and Mult 1, so history checks and export skip it.
                if (item.Produto == null)
                {
                    // Não encontrou com score suficiente
                    HsetToChange.Add(lista.Count);
                    lista.Add((
                        Codigo: "",
                        Produto: "NÃO ENCONTRADO: " + item.TextoProduto.ToUpper(),
                        Quant: item.Quantidade,
                        0,
                        100,
                        Mult: 1));
                }
                else
                {
                    var produtoEncontrado = item.Produto;
                    double quantidade = item.Quantidade;
                    // Unit text plus product text, used in the confirmation dialog and to test for
                    // unit words during inference.
                    string termo = (item.TextoUnidade + " " + item.TextoProduto).Trim();
                    bool isUnSemMult = item.Unidade == InterpretadorPedido.TipoUnidade.SemMultiplicador;
                    bool isUnComMult = item.Unidade == InterpretadorPedido.TipoUnidade.ComMultiplicador;
                    
                    // Conversion factor handling
                    var (conversionFactor, conversionCount) =
                        GetConversionData(cliente, produtoEncontrado.Codigo, 1);
                    // Factor precedence: a unit without a multiplier gives 1, a unit with one
                    // gives the product's Multiplicador, otherwise the learned factor. Only when
                    // nothing was learned yet (factor 1, count 0) does the code infer a factor and
                    // ask.
                    double confirmedFactor = conversionFactor;
                    if (isUnSemMult)
                        confirmedFactor = 1.0;
                    else if (isUnComMult)
                        confirmedFactor = produtoEncontrado.Multiplicador;
                    else if (Math.Abs(conversionFactor - 1.0) < 1e-9 && conversionCount == 0)
                    {
                        // Example: quantity 2 of a product with Multiplicador 12 and no unit word
                        // gives 12, and the dialog offers 24 units.
                        double inferredFactor = InferirFatorPeloContexto(quantidade, termo, produtoEncontrado, ListUnComMult, ListUnSemMult);

                        // Inferred factors of 1 or less are used without asking and without saving
                        // anything.
                        if (inferredFactor > 1.0)
                        {
                            var confirmation = MessageBox.Show(
                                $"Interpretar {quantidade} {produtoEncontrado.Nome} como {quantidade * inferredFactor} unidades ({quantidade} {termo} = {quantidade} * {inferredFactor} unidades)?",
                                "Confirmar conversão e aprendizado",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                            // Either answer is saved with Count 1, so the question is not asked
                            // again for this client and product: Yes keeps the factor, No keeps 1.
                            if (confirmation == DialogResult.Yes)
                            {
                                UpdateConversionFactor(cliente, produtoEncontrado.Codigo.ToString(), inferredFactor);
                                confirmedFactor = inferredFactor;
                            }
                            else
                            {
                                UpdateConversionFactor(cliente, produtoEncontrado.Codigo.ToString(), 1.0);
                                confirmedFactor = 1.0;
                            }
                        }
                        else confirmedFactor = 1.0;
                    }
                    // Example: learned factor 10.5 with quantity 2 gives 21.
                    var quantidadeConvertida = quantidade * confirmedFactor;
                    // Encontrou mas está sem quantidade — avisa na linha
                    if (!item.TemQuantidade)
                    {
                        // A product found without a quantity is flagged so its row ends red.
                        HsetToChange.Add(lista.Count); // para colorir
                    }

                    // QntCer starts at 100 for every found item and is replaced by the history
                    // score only for items checked below. Mult truncates the factor: 10.5 shows as
                    // 10 while Quant still uses 10.5.
                    lista.Add((
                        Codigo: produtoEncontrado.Codigo.ToString(),
                        Produto: produtoEncontrado.Nome,
                        Quant: quantidadeConvertida, 
                        ProdCer: item.Certeza,
                        QntCer: 100,
                        Mult: (int)confirmedFactor));
                }
            }
            // Após o laço, obtém a lista de itens com ProdCer ≥ 50 e envia em lote
            var itensParaAlerta = new List<(int id, double quantidade)>();
            // Only rows with product certainty 50 or more and an integer code are checked against
            // history; the rest keep QntCer 100 and show red.
            foreach (var item in lista.Where(x => x.ProdCer >= 50.0))
            {
                if (int.TryParse(item.Codigo, out int idProduto))
                {
                    itensParaAlerta.Add((idProduto, item.Quant));
                }
            }

            // Chama o novo método em lote e ajusta QntCer para cada item
            var existentes = CheckAndAlertProductDeviation(itensParaAlerta, cliente.Id);
            // Each score is written to every row with that code, so repeated products share one
            // value.
            foreach (var (id,qnt) in existentes)
            {
                var (id1, qnt1) = (id, qnt);
                for (int i = 0; i < lista.Count; i++)
                {
                    if (lista[i].Codigo == id1.ToString())
                    {
                        lista[i] = (lista[i].Codigo, lista[i].Produto, lista[i].Quant, lista[i].ProdCer, qnt1, lista[i].Mult);
                    }
                }
            }


            // Runs after the history scores, so flagged rows keep 100 even if their product had a
            // score.
            foreach (var index in HsetToChange)
            {
                lista[index] = (lista[index].Codigo, lista[index].Produto, lista[index].Quant, lista[index].ProdCer, 100, lista[index].Mult);
            }
            return lista;
        }


        /// <summary>
        /// Returns 1 when the term equals, or starts with, a no-multiplier word followed by a
        /// space; for any other term it returns the product's Multiplicador.
        /// </summary>
        private static double InferirFatorPeloContexto(
            double qtd,
            string termo,
            GetProdutos produto,
            List<string> listUnComMult,
            List<string> listUnSemMult)
        {
            // Lowercased to match the lists, which are lowercase as loaded.
            string lowerTermo = termo.ToLower();

            // Se for unidade isolada, NÃO converte (usa o fator padrão, normalmente 1)
            if (listUnSemMult.Any(unidade => lowerTermo == unidade || lowerTermo.StartsWith(unidade + " ")))
            {
                // The trailing space in the prefix test keeps "pe" from matching "pera" while "pe
                // alface" and plain "pe" still match.
                return 1.0;
            }

            // Espera do usuário: unidade com multiplicador
            listUnComMult.Any(unidade => lowerTermo == unidade || lowerTermo.StartsWith(unidade + " "));
            // Example: "amarrado salsa" with Multiplicador 10 returns 10; "cx alface" returns 1.
            return produto.Multiplicador;
           
        }

        // normaliza as letras removendo os acentos
        private static string RemoverAcentos(string texto)
        {

            // Splits letters from their accent marks (FormD) and drops the marks: "pé" becomes
            // "pe", "ç" becomes "c".
            return new string(texto
                .Normalize(System.Text.NormalizationForm.FormD) // Separa os acentos das letras
                .Where(ch => System.Globalization.CharUnicodeInfo.GetUnicodeCategory(ch) != System.Globalization.UnicodeCategory.NonSpacingMark) // Remove acentos
                .ToArray());
        }
        // verifica a certeza que é o produto
        // Recebe os dois textos, o levenshreins, pega o maior termo de comparação e faz o calculo
        private static double CalcularCerteza(string termo, string sinonimo, int score)
        {
            // Certainty is 100 × (1 − distance ÷ longer length), clamped at 0. Example: "alface"
            // vs "alfase", distance 1 and length 6, gives about 83.3.
            int maior = Math.Max(termo.Length, sinonimo.Length);
            // Two empty strings give 0 instead of dividing by zero.
            if (maior == 0) return 0f;

            // Quanto menor o score (melhor match), maior a certeza (mais perto de 100)
            // Se score = menor possível (ou seja, só 1 letra diferente), certeza é mais alta
            // Se score ≈ tamanho da string → certeza baixa (quase nenhuma letra em comum)
            double certeza = 100 * (1 - ((double)score / maior));
            return Math.Max(0, certeza); // Evita negativo
        }

        // ajeita a quantidade se tiver caracteres estranhos(alguns) ou decimal
        private static bool TryParseQuantidade(string s, out double value)
        {
            // value is 0 on every false return.
            value = 0;
            if (string.IsNullOrEmpty(s)) return false;

            try
            {
                // Se tiver barra, faz divisão manual
                if (s.Contains('/'))
                {
                    // Fractions are divided by hand: "1/2" gives 0.5, while a zero denominator or
                    // more than one slash returns false.
                    var partes = s.Split('/');
                    // Both sides are parsed with the invariant culture, where the dot is the
                    // decimal mark.
                    if (partes.Length == 2
                        && double.TryParse(partes[0], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out double num)
                        && double.TryParse(partes[1], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out double den)
                        && den != 0)
                    {
                        value = num / den;
                        return true;
                    }
                    return false;
                }
                // Se não for fração, tenta converter normalmente (aceita vírgula e ponto)
                return double.TryParse(s, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out value);
            }
            catch { return false; }
        }
        //fator de convercão
        /// <summary>
        /// Obtém o fator de conversão (Factor) e a quantidade de registros (Count) para o produto especificado no JSON de conversão do cliente.
        /// Se o produto não existir, retorna defaultFactor e Count = 0.
        /// </summary>
        public static (double Factor, int Count) GetConversionData(Client cliente, int produtoKey, double defaultFactor = 1)
        {
            // The key is the product code as text, lowercased to match how UpdateConversionFactor
            // stores it.
            string key = produtoKey.ToString().ToLower();
            // A null client or a null ConversionData falls through to the default with count 0,
            // which InterpretarPedido reads as "nothing learned yet".
            if (cliente?.ConversionData != null && cliente.ConversionData.TryGetValue(key, out ConversionInfo ci))
            {
                return (ci.Factor, ci.Count);
            }
            return (defaultFactor, 0);
        }

        

        /// <summary>
        /// Returns one HistoricalData per id in the order given; ids with no sales, or all ids
        /// after a query error, keep the -1 / "sem_dados" sentinels.
        /// </summary>
        private static List<HistoricalData> GetHistoricalProductData(List<int> productIds, int clienteId)
        {
            // Dicionário com todos os IDs, já inicializados como "sem_dados"
            var resultado = productIds
                .Distinct()
                .ToDictionary(id => id, id => new HistoricalData
                {
                    Mean = -1,
                    StdDev = -1,
                    Tipo = "sem_dados",
                    IdProduto = id
                });

            // Distinct comes first because ToDictionary throws on a repeated key.
            if (productIds == null || productIds.Count == 0)
                return resultado.Values.ToList();

            try
            {
                // The ids are integers joined into the SQL IN list.
                var productIdList = string.Join(",", productIds);

                // Query SQL que calcula os dados estatísticos para cada produto solicitado.
                var query = $@"
            SELECT IdProd, tipo, media_quant, desvio_padrao_quant, score
            FROM (
                SELECT combinado.*,
                       ROW_NUMBER() OVER (PARTITION BY IdProd ORDER BY score DESC) AS rn
                FROM (
                    SELECT IdProd, tipo, media_quant, desvio_padrao_quant,
                           (media_quant / (1 + desvio_padrao_quant)) AS score
                    FROM (
                        -- Histórico dos últimos 30 dias (nome mantido do original: 'ultimos_7_dias')
                        SELECT vi.IdProd,
                               'ultimos_7_dias' AS tipo,
                               AVG(vi.Quant) AS media_quant,
                               STDDEV(vi.Quant) AS desvio_padrao_quant
                        FROM vendasitens vi
                        JOIN vendasped vp ON vi.Codigo = vp.Codigo
                        WHERE vi.IdProd IN ({productIdList})
                          AND vp.IdCliente = {clienteId}
                          AND vp.DataVenda >= DATE_SUB(CURDATE(), INTERVAL 30 DAY)
                          AND vp.DataVenda < CURDATE()
                          AND vp.Cancelado = 0
                        GROUP BY vi.IdProd

                        UNION ALL

                        -- Histórico das últimas 5 ocorrências do mesmo dia da semana
                        SELECT IdProd,
                               'ultimos_5_dias_semana' AS tipo,
                               AVG(media_por_dia) AS media_quant,
                               STDDEV(media_por_dia) AS desvio_padrao_quant
                        FROM (
                            SELECT sub.IdProd, sub.media_por_dia,
                                   ROW_NUMBER() OVER (PARTITION BY sub.IdProd ORDER BY sub.DataVenda DESC) AS rn5
                            FROM (
                                SELECT vi.IdProd, vp.DataVenda, AVG(vi.Quant) AS media_por_dia
                                FROM vendasitens vi
                                JOIN vendasped vp ON vi.Codigo = vp.Codigo
                                WHERE vi.IdProd IN ({productIdList})
                                  AND vp.IdCliente = {clienteId}
                                  AND vp.Cancelado = 0
                                  AND DAYOFWEEK(vp.DataVenda) = DAYOFWEEK(ADDDATE(CURDATE(), INTERVAL 1 DAY))
                                  AND vp.DataVenda <= CURDATE()
                                  AND vp.DataVenda > ADDDATE(NOW(), INTERVAL -30 DAY)
                                GROUP BY vi.IdProd, vp.DataVenda
                            ) sub
                        ) ranked
                        WHERE rn5 <= 5
                        GROUP BY IdProd
                    ) t
                ) combinado
            ) final
            WHERE rn = 1;
        ";

                // Each product has two candidate statistics. One is the 30-day average and
                // population stddev of item quantity. The other is the average and stddev of
                // per-date averages over up to 5 recent dates on tomorrow's weekday. The one with
                // the larger mean ÷ (1 + stddev) wins: mean 10/sd 4 scores 2, mean 8/sd 1 scores
                // 4.
                var dbRows = MySql.ReadMySql(query, 1).Rows;

                // Products absent from the result keep their sentinel entry from the dictionary.
                foreach (DataRow row in dbRows)
                {
                    int idProduto = Convert.ToInt32(row["IdProd"]);
                    // NULL columns map back to -1, and STDDEV over a single value is 0, which
                    // sends that product to the ratio bands in CheckAndAlertProductDeviation.
                    resultado[idProduto] = new HistoricalData
                    {
                        Mean = row["media_quant"] != DBNull.Value ? Convert.ToDouble(row["media_quant"]) : -1,
                        StdDev = row["desvio_padrao_quant"] != DBNull.Value ? Convert.ToDouble(row["desvio_padrao_quant"]) : -1,
                        Tipo = row["tipo"] != DBNull.Value ? row["tipo"].ToString() : "sem_dados",
                        IdProduto = idProduto
                    };
                }
            }
            catch (Exception ex)
            {
                // On error the message is shown and the sentinel entries are still returned, so
                // the caller shows blank QC values.
                MessageBox.Show("Erro ao buscar dados históricos dos produtos: " + ex.Message);
            }

            // Retorna apenas para os produtos pedidos (mesmo os sem dados, já inicializados)
            return productIds.Select(id => resultado[id]).ToList();
        }

        /// <summary>
        /// Produces a doubt score per product (0 = expected quantity, 100 = far off, -1 = no
        /// history) from the ordered quantity and the chosen historical mean and stddev.
        /// </summary>
        private static List<(int produtoId, double show)> CheckAndAlertProductDeviation(List<(int id, double Quant)> values, int clienteId)
        {
            // Collection expression builds the id list; the order of the result follows these ids.
            var dados = GetHistoricalProductData([.. values.Select(x => x.id)], clienteId);
            var show = new List<(int, double)>();
            foreach (HistoricalData historicos in dados)
            {
                var alert = new List<(int, double)>();
               
                // No history: -1, shown as an empty QC cell and the lightest row color.
                if (historicos.StdDev == -1 && historicos.Mean == -1)
                {
                    // Sem dado histórico: simples aviso informativo, baixa certeza.
                    show.Add((produtoId: historicos.IdProduto, show: -1));
                    continue;
                }

                // With repeated ids the first matching quantity is the one compared.
                double Quant = values.FirstOrDefault(x => x.id == historicos.IdProduto).Quant;
                double media = historicos.Mean;
                double desvio = historicos.StdDev;

                // A mean near zero would make the ratio meaningless, so the score is 0.
                if (media <= 0.001)
                {
                    // Evita divisão por zero
                    show.Add((produtoId: historicos.IdProduto, show: 0));
                    continue;
                }

                // Without spread the ratio to the mean is banded: 0.85–1.5 → 0, 0.75–0.85 or 1.5–2
                // → 25, 0.5–0.75 or 2–3 → 50, 0.3–0.5 or 3–5 → 75, beyond that → 100. Example:
                // mean 10 and quantity 25 gives ratio 2.5, score 50.
                if (desvio <= 0.001)
                {
                    // Comportamento clássico para distribuição uniforme
                    double ratio = Quant / media;
                    if (ratio >= 0.85 && ratio <= 1.5)
                    {
                        show.Add((produtoId: historicos.IdProduto, show: 0));
                    }
                    else if ((ratio >= 0.75 && ratio < 0.85) || (ratio > 1.5 && ratio <= 2.0))
                    {
                        show.Add((produtoId: historicos.IdProduto, show: 25));
                    }
                    else if ((ratio >= 0.5 && ratio < 0.75) || (ratio > 2.0 && ratio <= 3.0))
                    {
                        show.Add((produtoId: historicos.IdProduto, show: 50));
                    }
                    else if ((ratio >= 0.3 && ratio < 0.5) || (ratio > 3.0 && ratio <= 5.0))
                    {
                        show.Add((produtoId: historicos.IdProduto, show: 75));
                    }
                    else if (ratio < 0.3 || ratio > 5.0)
                    {
                        show.Add((produtoId: historicos.IdProduto, show: 100));
                    }
                    else
                    {
                        // The bands above cover every real ratio, so only NaN reaches this branch.
                        show.Add((produtoId: historicos.IdProduto, show: 50)); // Fora dos padrões
                    }
                    continue;
                }

                // A partir daqui, desvio real
                // Evita desvio muito baixo
                desvio = Math.Max(desvio, 1.0);

                // Faixas "seguras"
                if (Math.Abs(Quant - media) <= 1.0)
                {
                    // Within one unit of the mean, the score is 0 whatever the stddev; the stddev
                    // was first raised to at least 1.
                    show.Add((produtoId: historicos.IdProduto, show: 0));
                }
                else if (Quant < media * 0.1 || Quant > media * 10)
                {
                    // Below a tenth or above ten times the mean is always 100.
                    show.Add((produtoId: historicos.IdProduto, show: 100));
                }
                else
                {
                    // Distância absoluta, para simetria perfeita dos lados
                    double distancia = Math.Abs(Quant - media);
                    // z is the distance in stddevs, and the score is a logistic curve centered at
                    // z = 3: z 1 gives 12, z 3 gives 50, z 5 gives 88.
                    double z = distancia / desvio;

                    // Função sigmoide escalada
                    int show1 = (int)Math.Round(100.0 / (1.0 + Math.Exp(-1.0 * (z - 3.0))));
                    show.Add((produtoId: historicos.IdProduto, show: show1));
                }

            }
            // One entry per product id passed in, in the same order.
            return show;
        }
        /// <summary>
        /// Learns a factor per client and product and saves the whole ConversionData through
        /// ClienteRepository.
        /// </summary>
        public static void UpdateConversionFactor(Client cliente, string produtoKey, double inferredFactor)
        {
            // Keys are lowercased to match GetConversionData; a null key becomes "".
            produtoKey = produtoKey?.ToLower() ?? "";
            if (cliente.ConversionData == null)
                cliente.ConversionData = new Dictionary<string, ConversionInfo>();
            // A new entry starts with Count 1, which stops the code from inferring and asking
            // again for this product.
            if (!cliente.ConversionData.TryGetValue(produtoKey, out var ci))
            {
                cliente.ConversionData[produtoKey] = new ConversionInfo
                {
                    Factor = inferredFactor,
                    Count = 1,
                    LastUpdated = DateTime.UtcNow
                };
            }
            else
            {
                double oldFactor = ci.Factor;
                int count = ci.Count;
                // A different factor is averaged in, weighted by Count, unless the new value is 1.
                // Example: old 12 with Count 2 and a new 6 gives (24 + 6) ÷ 3 = 10. A new 1 leaves
                // the factor unchanged but still raises Count.
                if (Math.Abs(inferredFactor - oldFactor) > 1e-9 && count > 0)
                {
                    if (Math.Abs(inferredFactor - 1.0) > 1e-9) // Só aprende se não for unidade pura
                    {
                        double newFactor = ((oldFactor * count) + inferredFactor) / (count + 1);
                        ci.Factor = newFactor;
                    }
                }
                else if (count == 0 || Math.Abs(oldFactor - 1.0) < 1e-9)
                {
                    // With the same factor, only an entry with Count 0 or factor 1 is overwritten;
                    // otherwise only Count and the timestamp move.
                    ci.Factor = inferredFactor;
                }
                ci.Count = count + 1;
                ci.LastUpdated = DateTime.UtcNow;
                // Writing ci back keeps the change whether ConversionInfo is a class or a struct.
                cliente.ConversionData[produtoKey] = ci;
            }
            // Trimmed before saving so the stored data never holds more than 200 entries.
            TrimConversionData(cliente.ConversionData);
            ClienteRepository.SaveClienteConversionData(cliente.Id, cliente.ConversionData);
        }

        // Limita o número de entradas do ConversionData (por exemplo, 200)
        public static void TrimConversionData(Dictionary<string, ConversionInfo> data, int maxEntries = 200)
        {
            // Only acts above maxEntries. Example: with 201 entries, the one with the lowest Count
            // (the oldest among ties) is dropped.
            if (data == null || data.Count <= maxEntries)
                return;

            // Ordena por Count DESC e depois data mais recente (LastUpdated DESC)
            var toKeep = data
                .OrderByDescending(kv => kv.Value.Count)
                .ThenByDescending(kv => kv.Value.LastUpdated)
                .Take(maxEntries)
                .ToDictionary(kv => kv.Key, kv => kv.Value);

            // Limpa o dicionário antigo e adiciona os melhores
            data.Clear();
            // toKeep was materialized with ToDictionary before Clear; the dictionary is refilled
            // in place so the client keeps the same instance.
            foreach (var kv in toKeep)
                data[kv.Key] = kv.Value;
        }
        #endregion
        #region Botoes e textboxes

        /// <summary>
        /// Picks a workbook by hand and reloads the sheet list, replacing the one chosen on Load.
        /// </summary>
        private void BtSelecPlan_Click(object sender, EventArgs e)
        {
            OpenFileDialog openPlanilhas = new OpenFileDialog
            {
                Filter = "Exel Arquivos | *.xlsx;"
            };
            if(openPlanilhas.ShowDialog() != DialogResult.OK) { return; }
            
            string s = openPlanilhas.FileName;
            // The path is shown before the extension check, so a rejected file still appears in
            // the boxes while the sheet list keeps its old entries.
            TxtCaminhoPlan.Text = s;
            TxtPlanlha.Text = Path.GetFileName(s);

            string extension = Path.GetExtension(s);
            // The comparison is case-sensitive, so ".XLSX" is rejected.
            if (extension != ".xlsx")
            {
                MessageBox.Show("Selecione um arquivo exel.");
                return;
            }
            string[] sheetNames;

            try
            {
                sheetNames = NomesDasAbas(TxtCaminhoPlan.Text);
            }
            catch (Exception exc) 
            {
                // Clearing the path makes a later export stop, because the file check fails.
                TxtCaminhoPlan.Text = "";
                Global.Aviso("Não foi possivel abrir a planilha...\n\n" + exc.Message);
                return;
            }

            // Cleared before the new names are added so sheets from another workbook do not
            // remain.
            Cb_tabelas.Items.Clear();

            Cb_tabelas.Items.AddRange(sheetNames);
            

            if (Cb_tabelas.Items.Count == 0) { return; }
            Cb_tabelas.SelectedIndex = 0;
        }

        

        /// <summary>
        /// Typeahead for the client: every typed change drops the chosen id and lists up to 15
        /// clients whose apelido contains the text.
        /// </summary>
        private void TxtPessoa_TextChanged(object sender, EventArgs e)
        {

            // Writes made by the selection code set BloquearText, so choosing a client does not
            // restart the search or clear the id just stored.
            if (BloquearText) { return; } // Evita loop infinito
          

            DgvPessoa.Rows.Clear();
            // Clearing the id on every edit means Validar and Export need a fresh selection after
            // any typing.
            TxtPessoa.PlaceholderText = "";

            if (TxtPessoa.Text.Length < 1)
            {
                DgvPessoa.Visible = false;
                return;
            }




            DgvPessoa.BringToFront();
            // Backslashes and single quotes are doubled so the typed text stays inside the SQL
            // string literal.
            string tx = TxtPessoa.Text.TrimEnd().Replace("\\", "\\\\").Replace("'", "''");

            DataTable dt = BrinoNor.MySql.ReadMySql($"SELECT codigo,apelido,bairro FROM clientes WHERE apelido LIKE '%{tx}%' limit 0,15", 1);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DgvPessoa.Rows.Add();
                DgvPessoa[0, i].Value = dt.Rows[i][0].ToString();
                DgvPessoa[1, i].Value = dt.Rows[i][1].ToString();
                DgvPessoa[2, i].Value = dt.Rows[i][2].ToString();
            }
            // Height is set to rows × row height because the grid has no scroll bars and starts
            // with height 0.
            DgvPessoa.Size = new Size(DgvPessoa.Width, DgvPessoa.RowTemplate.Height * DgvPessoa.Rows.Count);
            DgvPessoa.Visible = true;

            // The first row is preselected so Enter picks it right away.
            if (DgvPessoa.Rows.Count > 0)
                DgvPessoa.Rows[0].Selected = true;

        }

        /// <summary>
        /// Enter confirms the highlighted client; Up and Down move through the suggestions and wrap
        /// at both ends.
        /// </summary>
        private void TxtPessoa_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && DgvPessoa.SelectedRows.Count > 0)
            {
                e.SuppressKeyPress = true;
                // The flag keeps TextChanged from clearing the id that is stored just before the
                // visible name.
                BloquearText = true;
                // The hidden first column holds the client code, stored as PlaceholderText; the
                // second column (apelido) becomes the visible text.
                TxtPessoa.PlaceholderText = DgvPessoa.SelectedRows[0].Cells[0].Value.ToString();
                TxtPessoa.Text = DgvPessoa.SelectedRows[0].Cells[1].Value.ToString();
                BloquearText = false;
                DgvPessoa.Visible = false;
                LbFornInvalido.Visible = false;
                TxtPessoa.Focus();
                TxtPessoa.SelectAll();
                // Focus moves on to the order box once a client is chosen.
                TxtPedidos.Focus();
            }
            else if (e.KeyCode == Keys.Enter && DgvPessoa.SelectedRows.Count == 0)
            {
                e.SuppressKeyPress = true;

                // Enter with no suggestion shows the invalid-client label only when something was
                // typed.
                LbFornInvalido.Visible = TxtPessoa.Text.Length > 0;

                TxtPessoa.SelectAll();
            }
            else if (e.KeyCode == Keys.Down && DgvPessoa.SelectedRows.Count > 0)
            {
                int rowIndex = DgvPessoa.SelectedRows[0].Index;
                DgvPessoa.ClearSelection();
                // Moving down from the last row selects the first one.
                if (rowIndex < DgvPessoa.Rows.Count - 1)
                {
                    DgvPessoa.Rows[rowIndex + 1].Selected = true;
                }
                else
                {
                    DgvPessoa.Rows[0].Selected = true;
                }
            }
            else if (e.KeyCode == Keys.Up && DgvPessoa.SelectedRows.Count > 0)
            {
                int rowIndex = DgvPessoa.SelectedRows[0].Index;
                DgvPessoa.ClearSelection();
                if (rowIndex == 0)
                {
                    DgvPessoa.Rows[DgvPessoa.Rows.Count - 1].Selected = true;
                }
                else
                {
                    DgvPessoa.Rows[rowIndex - 1].Selected = true;
                }
                // Puts the caret at the end of the text.
                TxtPessoa.Select(TxtPessoa.TextLength, 1);
            }
        }

        /// <summary>
        /// Clicking a suggestion has the same effect as Enter on the highlighted row.
        /// </summary>
        private void DgvPessoa_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DgvPessoa.ClearSelection();
            DgvPessoa.Rows[e.RowIndex].Selected = true;
            BloquearText = true;
            // Direct string casts work because the cells were filled with ToString() in
            // TextChanged.
            TxtPessoa.PlaceholderText = (string)DgvPessoa.SelectedRows[0].Cells[0].Value;
            TxtPessoa.Text = (string)DgvPessoa.SelectedRows[0].Cells[1].Value;
            BloquearText = false;
            DgvPessoa.Visible = false;
            LbFornInvalido.Visible = false;
            TxtPessoa.Focus();
            TxtPessoa.SelectAll();
            TxtPedidos.Focus();
        }

        private void TxtPessoa_Leave(object sender, EventArgs e)
        {
            // After a 200 ms pause on a pool thread, the suggestions are hidden, through Invoke,
            // only when at least one AddProdForn form is open; otherwise the method returns and
            // the list stays as it is.
            _ = Task.Run(() =>
            {
                Thread.Sleep(200);
                if (!Application.OpenForms.OfType<BrinoNor.TabCompra.AddProdForn>().Any()) { return; }
                DgvPessoa.Invoke(new MethodInvoker(delegate { DgvPessoa.Visible = false; }));
                TxtPessoa.Invoke(new MethodInvoker(delegate { TxtPessoa.SelectAll(); }));
            });
        }



        /// <summary>
        /// Merges rows with the same code, checks the client and sheet, then writes the items
        /// through PedidoServico.Gravar on a pool thread.
        /// </summary>
        private async void BtExportarExel_Click(object sender, EventArgs e)
        {
            dataGridView1.SuspendLayout();
            try
            {
                // Walks from the bottom; each row absorbs the quantities of the rows above it with
                // the same code and removes them. Example: [A 2, B 1, A 3] becomes [B 1, A 5].
                for (int i = dataGridView1.Rows.Count - 1; i >= 0; i--)
                {
                    var rowA = dataGridView1.Rows[i];
                    if (rowA.IsNewRow) continue;

                    // Rows without an integer code (not found) are neither merged nor exported.
                    var codigoAObj = rowA.Cells["Codigo"].Value;
                    if (codigoAObj == null || !int.TryParse(codigoAObj.ToString(), out int codigoA))
                        continue;
                    decimal desompilarA;
                    // Parsed with the current culture, the same one used to format the Quant
                    // cells.
                    if (!decimal.TryParse(rowA.Cells["Quant"].Value.ToString(), out desompilarA))
                        continue;

                    // Busca linhas abaixo
                    for (int j = i - 1; j >= 0; j--)
                    {
                        var rowBObj = dataGridView1["Quant", j].Value;
                        var codigoBObj = dataGridView1["Codigo", j].Value;

                        if (codigoBObj == null || codigoBObj.ToString() != codigoAObj.ToString())
                            continue;
                        if (rowBObj == null || !decimal.TryParse(rowBObj.ToString(), out decimal desompilarB))
                            continue;
                        desompilarA += desompilarB;
                        // Only rows above the current one are removed, and the loop keeps a
                        // reference to its own row, so the merge is not thrown off by the index
                        // shift.
                        dataGridView1.Rows.RemoveAt(j);
                    }

                    // The merged value goes in as a decimal, and DataGridView1_CellValueChanged
                    // reformats it to two decimals.
                    rowA.Cells["Quant"].Value = desompilarA;

                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            // An empty grid, or one holding only the new-row placeholder, stops here.
            if (dataGridView1.Rows.Count == 0 || dataGridView1.Rows.Cast<DataGridViewRow>().All(r => r.IsNewRow))
            {
                MessageBox.Show("Não há pedidos.");
                return;
            }


            // The client id comes from PlaceholderText, set only by choosing a suggestion.
            if (!Global.E_numero(TxtPessoa.PlaceholderText))
            {
                MessageBox.Show("Selecione um cliente.");
                return;
            }

            if (Cb_tabelas.SelectedItem == null)
            {
                MessageBox.Show("Selecione uma aba válida.");
                return;
            }

            int codigoCliente = Convert.ToInt32(TxtPessoa.PlaceholderText);
            string caminhoArquivo = TxtCaminhoPlan.Text;
            string aba = Cb_tabelas.SelectedItem.ToString() ?? "";

            // A workbook path that no longer exists ends the export without a message.
            if (!File.Exists(caminhoArquivo))
            {
                return;
            }

            // Monta o dicionário de itens com base no DataGridView
            var itens = new Dictionary<int, double>();
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                if (row.IsNewRow) continue;

                // Rows without a code or a decimal quantity are skipped; TryAdd keeps the first
                // quantity for a code.
                if (int.TryParse(row.Cells["Codigo"].Value?.ToString(), out int codigo) &&
                    row.Cells["Quant"].Value != null &&
                    decimal.TryParse(row.Cells["Quant"].Value.ToString(), out decimal quantidade))
                {
                    itens.TryAdd(codigo, (double)quantidade);
                }
            }

            // Lista de produtos válidos (supondo que já carregada anteriormente na classe)
            var validos = new HashSet<int>();
            // Valid codes are those loaded in produtos, which includes only products with
            // synonyms.
            foreach (var p in produtos.Select(p => p.Codigo))
            {
                validos.Add(p);
            }
            // Chama o método de gravação
            BtExportarExel.Enabled = false;
            string msg;
            try
            {
                // An empty return string means success; any other text is an error message to
                // show.
                msg = await Task.Run(() =>PedidoServico.Gravar(caminhoArquivo, aba, codigoCliente, itens, false, validos));
            }
            catch (Exception ex)
            {
                msg = "Erro: " + ex.Message;
            }
            finally
            {
                // The button is re-enabled whether Gravar succeeded or threw.
                BtExportarExel.Enabled = true;
            }
            // Resultado
            if (msg.Length == 0)
            {
                MessageBox.Show("Pedidos adicionados com sucesso.");
                TxtPedidos.Text = "";
                // Clearing the client name also clears the stored id through TextChanged, so the
                // next order needs a new client.
                TxtPessoa.Text = "";
                TxtPessoa.Focus();
            }
            else if (msg == "Não foi encontrado o cliente na planilha.")
            {
                // The client-not-found message is shown in a plain box; other messages use
                // Global.Aviso.
                MessageBox.Show(msg);
            }
            else
            {
                Global.Aviso(msg);
            }
        }
        #endregion


        /// <summary>
        /// ToArray copies the sheet names while the workbook is still open; the using declaration
        /// disposes it when the method returns.
        /// </summary>
        private static string[] NomesDasAbas(string caminho)
        {

            using XLWorkbook wb = PlanilhaXlsx.Abrir(caminho);
            return wb.Worksheets.Select(w => w.Name).ToArray();

        }    


        /// <summary>
        /// Must run on the UI thread. The spinner has the same position and size as TxtPedidos, so
        /// it covers the order box while the five action buttons are off.
        /// </summary>
        private void MostrarCarregando(bool mostrar)
        {
            if (mostrar)
            {
                ImageCarregando.BringToFront();
                ImageCarregando.Visible = true;
                // desabilitar botões durante carregamento
                BtExportarExel.Enabled = false;
                BtIa.Enabled = false;
                BtImageIa.Enabled = false;
                BtValidar.Enabled = false;
                BtSelecPlan.Enabled = false;
            }
            else
            {
                ImageCarregando.Visible = false;
                BtValidar.Enabled = true;
                BtSelecPlan.Enabled = true;
                BtImageIa.Enabled = true;
                BtIa.Enabled = true;
                BtExportarExel.Enabled = true;
            }
        }

        /// <summary>
        /// Keeps user edits valid: Quant must be a decimal and is shown with two decimals, and Mult
        /// must be an integer that is also saved as this client's factor for the row's product.
        /// </summary>
        private void DataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Edits made by code under AtualizandoDgv are ignored, including the grid fill in
            // BtValidar_Click.
            if (AtualizandoDgv) return;
            if (dataGridView1.Columns[e.ColumnIndex].Name == "Quant")
            {
                DataGridViewCell cell = dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex];
                // Empty or non-numeric input is reset to "0,00" under the flag, so the reset does
                // not trigger the check again.
                if (cell.Value == null || !decimal.TryParse(cell.Value.ToString(), out decimal value))
                {
                    AtualizandoDgv = true;
                    cell.Value = "0,00";
                    AtualizandoDgv = false;
                    return;
                }
                // This assignment is not under the flag; any nested call receives the formatted
                // text, which parses and formats to the same string.
                dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = string.Format("{0:0.00}", Convert.ToDecimal(cell.Value));
            }
            else if (dataGridView1.Columns[e.ColumnIndex].Name == "Mult")
            {
                DataGridViewCell cell = dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex];
                // Invalid Mult falls back to "1" without touching the database.
                if (cell.Value == null || !int.TryParse(cell.Value.ToString(), out int value))
                {
                    AtualizandoDgv = true;
                    cell.Value = "1";
                    AtualizandoDgv = false;
                    return;
                }
                if (!Global.E_numero(TxtPessoa.PlaceholderText))
                {
                    Global.Aviso("Selecione um cliente.");
                    return;
                }

                // Rows not found have no code, so their Mult is validated but not saved.
                if (!int.TryParse(dataGridView1["Codigo", e.RowIndex].Value?.ToString(), out int codigo))
                    return;

                int conversionValor = Convert.ToInt32(cell.Value);
                int idCliente = Convert.ToInt32(TxtPessoa.PlaceholderText);

                // Updates only Factor and LastUpdated inside the JSON entry for this code with
                // JSON_MERGE_PATCH, keeping other fields such as Count. The client object used by
                // InterpretarPedido is not changed; it is reloaded from ClienteRepository on the
                // next Validar.
                BrinoNor.MySql.WriteMySql(
                    "UPDATE clientes SET conversionData = JSON_SET(" +
                    "   COALESCE(conversionData, '{}'), " +
                    $"  '$.\"{codigo}\"', JSON_MERGE_PATCH( " +
                    $"       IFNULL(JSON_EXTRACT(COALESCE(conversionData, '{{}}'), '$.\"{codigo}\"'), '{{}}'), " +
                    "       JSON_OBJECT( " +
                    $"           'Factor', {conversionValor}, " +
                    "           'LastUpdated', DATE_FORMAT(NOW(), '%Y-%m-%dT%H:%i:%sZ')" +
                    "        )" +
                    "   ) " +
                    ") " +
                    $"WHERE codigo = {idCliente};", 1
                );
            }
        }

        #region Designer

        private System.ComponentModel.IContainer components;
        private TextBox TxtPedidos;
        private DataGridView dataGridView1;
        private Button BtValidar;
        private Label label1;
        private Button BtIa;
        private Button BtImageIa;
        private TextBox TxtCaminhoPlan;
        private TextBox TxtPlanlha;
        private Label label2;
        private Label label3;
        private Button BtSelecPlan;
        /// <summary>
        /// Besides the typed name, its PlaceholderText holds the selected client's code.
        /// </summary>
        private TextBox TxtPessoa;
        private Button BtExportarExel;
        private ComboBox Cb_tabelas;
        private Label label4;
        /// <summary>
        /// Starts with height 0 and is resized to its row count on each search.
        /// </summary>
        private DataGridView DgvPessoa;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn Nome;
        private DataGridViewTextBoxColumn Bairro;
        private Label LbFornInvalido;
        /// <summary>
        /// Same location and size as TxtPedidos, so it covers the order box while visible.
        /// </summary>
        private PictureBox ImageCarregando;
        private DataGridViewTextBoxColumn Quant;
        private DataGridViewTextBoxColumn Produto;
        private DataGridViewTextBoxColumn ProdCer;
        private DataGridViewTextBoxColumn QntCer;
        /// <summary>
        /// Hidden column with the product code; export, the merge, and the Mult handler look it up
        /// by the name "Codigo".
        /// </summary>
        private DataGridViewTextBoxColumn Codigo;
        private DataGridViewTextBoxColumn Mult;

        /// <summary>
        /// Disposes the designer container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the column Name values ("Quant", "Produto", "ProdCer", "QntCer",
        /// "Codigo", "Mult") are the keys used by the grid code, so renaming them breaks those
        /// lookups.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            TxtPedidos = new TextBox();
            dataGridView1 = new DataGridView();
            BtValidar = new Button();
            label1 = new Label();
            BtIa = new Button();
            BtImageIa = new Button();
            TxtCaminhoPlan = new TextBox();
            TxtPlanlha = new TextBox();
            label2 = new Label();
            label3 = new Label();
            BtSelecPlan = new Button();
            TxtPessoa = new TextBox();
            BtExportarExel = new Button();
            Cb_tabelas = new ComboBox();
            label4 = new Label();
            DgvPessoa = new DataGridView();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            Nome = new DataGridViewTextBoxColumn();
            Bairro = new DataGridViewTextBoxColumn();
            LbFornInvalido = new Label();
            ImageCarregando = new PictureBox();
            Quant = new DataGridViewTextBoxColumn();
            Produto = new DataGridViewTextBoxColumn();
            ProdCer = new DataGridViewTextBoxColumn();
            QntCer = new DataGridViewTextBoxColumn();
            Codigo = new DataGridViewTextBoxColumn();
            Mult = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)DgvPessoa).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ImageCarregando).BeginInit();
            SuspendLayout();
            // 
            // TxtPedidos
            // 
            TxtPedidos.BackColor = Color.White;
            TxtPedidos.Font = new Font("Segoe UI", 12F);
            TxtPedidos.Location = new Point(12, 81);
            TxtPedidos.Multiline = true;
            TxtPedidos.Name = "TxtPedidos";
            TxtPedidos.ScrollBars = ScrollBars.Vertical;
            TxtPedidos.Size = new Size(329, 471);
            TxtPedidos.TabIndex = 0;
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeColumns = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { Quant, Produto, ProdCer, QntCer, Codigo, Mult });
            dataGridView1.Location = new Point(375, 25);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidth = 45;
            dataGridViewCellStyle1.BackColor = Color.White;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = Color.Black;
            dataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle1;
            dataGridView1.Size = new Size(478, 527);
            dataGridView1.TabIndex = 1;
            dataGridView1.CellValueChanged += DataGridView1_CellValueChanged;
            // 
            // BtValidar
            // 
            BtValidar.FlatStyle = FlatStyle.Flat;
            BtValidar.Font = new Font("Segoe UI", 12F);
            BtValidar.ForeColor = Color.White;
            BtValidar.ImageAlign = ContentAlignment.MiddleLeft;
            BtValidar.Location = new Point(192, 571);
            BtValidar.Name = "BtValidar";
            BtValidar.Size = new Size(149, 47);
            BtValidar.TabIndex = 2;
            BtValidar.Text = "Validar";
            BtValidar.UseVisualStyleBackColor = true;
            BtValidar.Click += BtValidar_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.ForeColor = Color.White;
            label1.Location = new Point(12, 3);
            label1.Name = "label1";
            label1.Size = new Size(55, 20);
            label1.TabIndex = 4;
            label1.Text = "Cliente";
            // 
            // BtIa
            // 
            BtIa.FlatStyle = FlatStyle.Flat;
            BtIa.Font = new Font("Segoe UI", 12F);
            BtIa.ForeColor = Color.White;
            BtIa.ImageAlign = ContentAlignment.MiddleLeft;
            BtIa.Location = new Point(12, 571);
            BtIa.Name = "BtIa";
            BtIa.Size = new Size(151, 46);
            BtIa.TabIndex = 5;
            BtIa.Text = "Correção IA";
            BtIa.UseVisualStyleBackColor = true;
            BtIa.Click += BtIa_Click;
            // 
            // BtImageIa
            // 
            BtImageIa.FlatStyle = FlatStyle.Flat;
            BtImageIa.Font = new Font("Segoe UI", 12F);
            BtImageIa.ForeColor = Color.White;
            BtImageIa.ImageAlign = ContentAlignment.MiddleLeft;
            BtImageIa.Location = new Point(894, 571);
            BtImageIa.Name = "BtImageIa";
            BtImageIa.Size = new Size(259, 47);
            BtImageIa.TabIndex = 6;
            BtImageIa.Text = "Selecionar image IA";
            BtImageIa.UseVisualStyleBackColor = true;
            BtImageIa.Click += BtImageIa_Click;
            // 
            // TxtCaminhoPlan
            // 
            TxtCaminhoPlan.Font = new Font("Segoe UI", 12F);
            TxtCaminhoPlan.Location = new Point(874, 54);
            TxtCaminhoPlan.Name = "TxtCaminhoPlan";
            TxtCaminhoPlan.Size = new Size(275, 31);
            TxtCaminhoPlan.TabIndex = 7;
            // 
            // TxtPlanlha
            // 
            TxtPlanlha.Font = new Font("Segoe UI", 12F);
            TxtPlanlha.Location = new Point(874, 135);
            TxtPlanlha.Name = "TxtPlanlha";
            TxtPlanlha.Size = new Size(275, 31);
            TxtPlanlha.TabIndex = 8;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.ForeColor = Color.White;
            label2.Location = new Point(894, 32);
            label2.Name = "label2";
            label2.Size = new Size(125, 20);
            label2.TabIndex = 9;
            label2.Text = "Caminho planilha";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.ForeColor = Color.White;
            label3.Location = new Point(894, 113);
            label3.Name = "label3";
            label3.Size = new Size(61, 20);
            label3.TabIndex = 10;
            label3.Text = "Planilha";
            // 
            // BtSelecPlan
            // 
            BtSelecPlan.FlatStyle = FlatStyle.Flat;
            BtSelecPlan.Font = new Font("Segoe UI", 12F);
            BtSelecPlan.ForeColor = Color.White;
            BtSelecPlan.Image = Resources.exel_30x30;
            BtSelecPlan.Location = new Point(1086, 207);
            BtSelecPlan.Name = "BtSelecPlan";
            BtSelecPlan.Size = new Size(46, 36);
            BtSelecPlan.TabIndex = 11;
            BtSelecPlan.UseVisualStyleBackColor = true;
            BtSelecPlan.Click += BtSelecPlan_Click;
            // 
            // TxtPessoa
            // 
            TxtPessoa.CharacterCasing = CharacterCasing.Upper;
            TxtPessoa.Font = new Font("Segoe UI", 12F);
            TxtPessoa.Location = new Point(12, 25);
            TxtPessoa.Name = "TxtPessoa";
            TxtPessoa.Size = new Size(329, 31);
            TxtPessoa.TabIndex = 12;
            TxtPessoa.TextChanged += TxtPessoa_TextChanged;
            TxtPessoa.KeyDown += TxtPessoa_KeyDown;
            TxtPessoa.Leave += TxtPessoa_Leave;
            // 
            // BtExportarExel
            // 
            BtExportarExel.FlatStyle = FlatStyle.Flat;
            BtExportarExel.Font = new Font("Segoe UI", 12F);
            BtExportarExel.ForeColor = Color.White;
            BtExportarExel.ImageAlign = ContentAlignment.MiddleLeft;
            BtExportarExel.Location = new Point(548, 562);
            BtExportarExel.Name = "BtExportarExel";
            BtExportarExel.Size = new Size(134, 65);
            BtExportarExel.TabIndex = 13;
            BtExportarExel.Text = "Exportar Pedido Exel";
            BtExportarExel.UseVisualStyleBackColor = true;
            BtExportarExel.Click += BtExportarExel_Click;
            // 
            // Cb_tabelas
            // 
            Cb_tabelas.DropDownStyle = ComboBoxStyle.DropDownList;
            Cb_tabelas.Font = new Font("Segoe UI", 12F);
            Cb_tabelas.FormattingEnabled = true;
            Cb_tabelas.Location = new Point(874, 210);
            Cb_tabelas.Name = "Cb_tabelas";
            Cb_tabelas.Size = new Size(183, 33);
            Cb_tabelas.TabIndex = 14;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.ForeColor = Color.White;
            label4.Location = new Point(894, 188);
            label4.Name = "label4";
            label4.Size = new Size(52, 20);
            label4.TabIndex = 15;
            label4.Text = "Tabela";
            // 
            // DgvPessoa
            // 
            DgvPessoa.AllowUserToAddRows = false;
            DgvPessoa.AllowUserToDeleteRows = false;
            DgvPessoa.AllowUserToResizeColumns = false;
            DgvPessoa.AllowUserToResizeRows = false;
            DgvPessoa.BackgroundColor = Color.White;
            DgvPessoa.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvPessoa.ColumnHeadersVisible = false;
            DgvPessoa.Columns.AddRange(new DataGridViewColumn[] { dataGridViewTextBoxColumn1, Nome, Bairro });
            DgvPessoa.GridColor = Color.White;
            DgvPessoa.Location = new Point(12, 50);
            DgvPessoa.MultiSelect = false;
            DgvPessoa.Name = "DgvPessoa";
            DgvPessoa.ReadOnly = true;
            DgvPessoa.RowHeadersVisible = false;
            DgvPessoa.RowHeadersWidth = 45;
            dataGridViewCellStyle2.BackColor = Color.White;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 10F);
            dataGridViewCellStyle2.ForeColor = Color.Black;
            DgvPessoa.RowsDefaultCellStyle = dataGridViewCellStyle2;
            DgvPessoa.ScrollBars = ScrollBars.None;
            DgvPessoa.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DgvPessoa.ShowCellErrors = false;
            DgvPessoa.ShowCellToolTips = false;
            DgvPessoa.ShowEditingIcon = false;
            DgvPessoa.ShowRowErrors = false;
            DgvPessoa.Size = new Size(329, 0);
            DgvPessoa.TabIndex = 61;
            DgvPessoa.CellClick += DgvPessoa_CellClick;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.HeaderText = "Codigo";
            dataGridViewTextBoxColumn1.MaxInputLength = 32;
            dataGridViewTextBoxColumn1.MinimumWidth = 6;
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            dataGridViewTextBoxColumn1.Visible = false;
            dataGridViewTextBoxColumn1.Width = 110;
            // 
            // Nome
            // 
            Nome.HeaderText = "Nome";
            Nome.MaxInputLength = 64;
            Nome.MinimumWidth = 6;
            Nome.Name = "Nome";
            Nome.ReadOnly = true;
            Nome.Width = 200;
            // 
            // Bairro
            // 
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F);
            Bairro.DefaultCellStyle = dataGridViewCellStyle3;
            Bairro.HeaderText = "Bairro";
            Bairro.MaxInputLength = 64;
            Bairro.MinimumWidth = 6;
            Bairro.Name = "Bairro";
            Bairro.ReadOnly = true;
            Bairro.Width = 110;
            // 
            // LbFornInvalido
            // 
            LbFornInvalido.AutoSize = true;
            LbFornInvalido.ForeColor = Color.Red;
            LbFornInvalido.Location = new Point(111, 57);
            LbFornInvalido.Name = "LbFornInvalido";
            LbFornInvalido.Size = new Size(112, 20);
            LbFornInvalido.TabIndex = 62;
            LbFornInvalido.Text = "Cliente invalido";
            LbFornInvalido.Visible = false;
            // 
            // ImageCarregando
            // 
            ImageCarregando.Image = Resources.CarregandoAnime;
            ImageCarregando.Location = new Point(12, 81);
            ImageCarregando.Name = "ImageCarregando";
            ImageCarregando.Size = new Size(329, 471);
            ImageCarregando.SizeMode = PictureBoxSizeMode.CenterImage;
            ImageCarregando.TabIndex = 63;
            ImageCarregando.TabStop = false;
            ImageCarregando.Visible = false;
            // 
            // Quant
            // 
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
            Quant.DefaultCellStyle = dataGridViewCellStyle4;
            Quant.HeaderText = "Quant";
            Quant.MaxInputLength = 32;
            Quant.MinimumWidth = 6;
            Quant.Name = "Quant";
            Quant.Width = 80;
            // 
            // Produto
            // 
            Produto.HeaderText = "Produto";
            Produto.MaxInputLength = 128;
            Produto.MinimumWidth = 6;
            Produto.Name = "Produto";
            Produto.ReadOnly = true;
            Produto.Width = 240;
            // 
            // ProdCer
            // 
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleCenter;
            ProdCer.DefaultCellStyle = dataGridViewCellStyle5;
            ProdCer.HeaderText = "PC";
            ProdCer.MaxInputLength = 5;
            ProdCer.MinimumWidth = 6;
            ProdCer.Name = "ProdCer";
            ProdCer.ReadOnly = true;
            ProdCer.Width = 50;
            // 
            // QntCer
            // 
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleCenter;
            QntCer.DefaultCellStyle = dataGridViewCellStyle6;
            QntCer.HeaderText = "QC";
            QntCer.MaxInputLength = 5;
            QntCer.MinimumWidth = 6;
            QntCer.Name = "QntCer";
            QntCer.Width = 50;
            // 
            // Codigo
            // 
            Codigo.HeaderText = "Codigo";
            Codigo.MaxInputLength = 32;
            Codigo.MinimumWidth = 6;
            Codigo.Name = "Codigo";
            Codigo.ReadOnly = true;
            Codigo.Visible = false;
            Codigo.Width = 70;
            // 
            // Mult
            // 
            Mult.HeaderText = "Mul";
            Mult.MinimumWidth = 6;
            Mult.Name = "Mult";
            Mult.Width = 50;
            // 
            // GetPedidos
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(28, 28, 28);
            ClientSize = new Size(1165, 643);
            Controls.Add(ImageCarregando);
            Controls.Add(LbFornInvalido);
            Controls.Add(DgvPessoa);
            Controls.Add(label4);
            Controls.Add(Cb_tabelas);
            Controls.Add(BtExportarExel);
            Controls.Add(TxtPessoa);
            Controls.Add(BtSelecPlan);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(TxtPlanlha);
            Controls.Add(TxtCaminhoPlan);
            Controls.Add(BtImageIa);
            Controls.Add(BtIa);
            Controls.Add(label1);
            Controls.Add(BtValidar);
            Controls.Add(dataGridView1);
            Controls.Add(TxtPedidos);
            Font = new Font("Segoe UI", 10F);
            FormBorderStyle = FormBorderStyle.None;
            Name = "GetPedidos";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "GetPedidos";
            Load += GetPedidos_Load;
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            ((System.ComponentModel.ISupportInitialize)DgvPessoa).EndInit();
            ((System.ComponentModel.ISupportInitialize)ImageCarregando).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

    }

    
}
