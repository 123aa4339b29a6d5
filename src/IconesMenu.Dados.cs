/*
 * Fills the icon tables with one entry for each listed name. Tamanhos gets a single size of 1.
 * Each name in Pngs maps to a one-element array holding the same EmBranco base64 string. The
 * static constructor runs before the class is first used, so both tables are ready before any
 * lookup.
 */
namespace BrinoNor
{
    // Os desenhos dos ícones não vieram: cada nome pedido tem um PNG transparente de 1 px
    // (em branco) até a arte chegar.
    internal static partial class IconesMenu
    {
        private const string EmBranco = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=";

        static IconesMenu()
        {
            Tamanhos = new[] { 1 };
            Pngs = new Dictionary<string, string[]>();
            // A name not in this list has no key in Pngs.
            foreach (var nome in new[]
            {
                "inicio", "venda", "planilha_vendas", "relatorio_vendas", "lucros", "planilhas", "promocoes", "compra",
                "planilha_compras", "relatorio_compras", "compras_mensais", "nfe", "manifesto", "boletos", "clientes",
                "produtos", "fornecedores", "funcionarios", "importar_excel", "ferramentas", "configuracoes",
                "sec_impressao", "impressoras", "opcoes_sistema", "email_whatsapp", "sec_rotas", "redes", "rotas_clientes",
                "rotas_forn", "emitentes", "cedentes", "padrao_boleto", "sec_app", "celular",
                "caixas_cadastro", "caixas_grafico", "caixas_relatorios", "caixas_scanner", "gasto_lancar", "gasto_relatorio",
                "locais", "nfe_ferramentas", "nfe_xml", "pedidos_auto", "sec_automacao", "sec_caixas", "sec_gastos",
                "sec_veiculos", "tarefas", "tipos_gasto", "veic_lancar", "veic_relatorio", "veiculos",
            })
                Pngs[nome] = new[] { EmBranco };
        }
    }
}
