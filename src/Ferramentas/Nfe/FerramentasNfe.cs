/*
 * Builds a window with one button per entry in a table of label and form-factory pairs, stacked
 * top to bottom. The table holds a single entry, which opens the recipient manifest screen.
 */
namespace BrinoNor.Ferramentas.Nfe
{
    // "Outras ferramentas" de NF-e: atalhos para as telas de NF-e que não são a emissão.
    public class FerramentasNfe : Form
    {
        public FerramentasNfe()
        {
            Text = "Outras ferramentas";
            BackColor = Tela.Azul;
            var painel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(20) };
            foreach (var (texto, criar) in new (string, Func<Form>)[]
            {
                ("Manifesto do destinatário", () => new BrinoNor.Nfe.ManifestoDest()),
            })
            {
                var bt = new Button { Text = texto, Width = 280, Height = 40 };
                Tela.EstilizarBotao(bt);
                // Each click builds a new form from the factory, shows it modally with this window
                // as owner, and disposes it after it closes.
                bt.Click += (s, e) => { using var f = criar(); f.ShowDialog(this); };
                painel.Controls.Add(bt);
            }
            Controls.Add(painel);
        }
    }
}
