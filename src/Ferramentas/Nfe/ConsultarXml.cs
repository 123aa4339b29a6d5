/*
 * Loads the NF-e XML files picked in a multi-select dialog and lists each note's number, issue
 * date, issuer, recipient and value in a read-only grid, with the count and summed value in a
 * label. The button opens the dialog and passes the chosen paths to Carregar. Carregar clears the
 * grid first, so the rows and the total reflect only the latest selection.
 */
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace BrinoNor.Ferramentas.Nfe
{
    // "Consultar e somar XML": lê os XML de NF-e escolhidos e mostra número, data, emitente,
    // destinatário e valor de cada nota, com a soma dos valores.
    public class ConsultarXml : Form
    {
        private readonly DataGridView Grade = new() { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
        private readonly Button BtEscolher = new() { Text = "Escolher XML", Width = 160, Height = 34 };
        internal readonly Label LbTotal = new() { AutoSize = true, ForeColor = Color.White, Font = new Font("Segoe UI", 12F, FontStyle.Bold) };

        public ConsultarXml()
        {
            Text = "Consultar e somar XML";
            BackColor = Tela.Azul;
            var topo = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 50, Padding = new Padding(8) };
            topo.Controls.AddRange(new Control[] { BtEscolher, LbTotal });
            Controls.Add(Grade);
            Controls.Add(topo);
            foreach (var c in new[] { "Arquivo", "Número", "Emissão", "Emitente", "Destinatário", "Valor" }) Grade.Columns.Add(c, c);
            Tela.EstilizarGrid(Grade, true);
            Tela.EstilizarBotao(BtEscolher, Tela.Verde);
            BtEscolher.Click += (s, e) =>
            {
                using var dlg = new OpenFileDialog { Filter = "XML de NF-e|*.xml", Multiselect = true };
                if (dlg.ShowDialog() == DialogResult.OK) Carregar(dlg.FileNames);
            };
        }

        internal void Carregar(IEnumerable<string> arquivos)
        {
            Grade.Rows.Clear();
            decimal total = 0;
            foreach (string arq in arquivos)
            {
                // If a file fails to load or parse, it still gets a row, with the exception
                // message in the issuer column, and adds nothing to the total.
                try
                {
                    var x = XDocument.Load(arq);
                    // Finds the first element anywhere in the document whose local name is pai,
                    // ignoring its namespace, then the first direct child of that element named
                    // nome. Returns "" if either one is absent.
                    string V(string pai, string nome) => x.Descendants().FirstOrDefault(d => d.Name.LocalName == pai)?
                        .Elements().FirstOrDefault(d => d.Name.LocalName == nome)?.Value ?? "";
                    // vNF is parsed with the invariant culture, so "1234.56" reads as 1234.56. A
                    // missing or unparsable value counts as 0.
                    decimal valor = decimal.TryParse(V("ICMSTot", "vNF"), NumberStyles.Number, CultureInfo.InvariantCulture, out var v) ? v : 0;
                    total += valor;
                    string emissao = V("ide", "dhEmi");
                    // The emission value keeps only its first 10 characters, so
                    // "yyyy-MM-ddThh:mm:ss" becomes "yyyy-MM-dd". Shorter strings are kept whole.
                    Grade.Rows.Add(Path.GetFileName(arq), V("ide", "nNF"), emissao.Length >= 10 ? emissao.Substring(0, 10) : emissao,
                        V("emit", "xNome"), V("dest", "xNome"), valor.ToString("C2", new CultureInfo("pt-BR")));
                }
                catch (Exception ex) { Grade.Rows.Add(Path.GetFileName(arq), "", "", "XML inválido: " + ex.Message, "", ""); }
            }
            // The count comes from the grid rows, so rows for invalid files are counted too.
            LbTotal.Text = $"{Grade.Rows.Count} nota(s) — total {total.ToString("C2", new CultureInfo("pt-BR"))}";
        }
    }
}
