/*
 * Picks an icon name for a context-menu item from the start of its visible text, then walks a
 * ToolStrip item collection and puts those icons on its items. Nome checks the text against an
 * ordered table of prefixes and returns the icon of the first prefix that matches. Aplicar calls
 * Nome for each menu item that has no image yet, asks IconesFolha.Icone for an image at the given
 * pixel size and optional colour, and goes down into submenus the same way. The order of the table
 * matters: a short prefix such as "Colar" or "Copiar" placed above a longer one would hide the
 * longer one.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor.PlanilhaOnline;

/// <summary>
/// Ícone do menu de contexto pelo prefixo do texto do item. Texto que não casa com nada fica SEM
/// ícone.
/// </summary>
internal static class IconesMenuFolha {
    // Mais específico ANTES do mais genérico: a primeira regra que casar o prefixo vence.
    private static readonly (string Prefixo, string Icone)[] Regras = new[] {
        ("Colar valores", "clipboard-type"),
        ("Colar especial", "clipboard-list"),
        ("Colar", "clipboard-paste"),
        ("Só os valores", "clipboard-type"),
        ("Só as fórmulas", "square-function"),
        ("Só a formatação condicional", "highlighter"),
        ("Só a formatação", "paintbrush"),
        ("Transpor", "arrow-left-right"),
        ("Transposto", "arrow-left-right"),
        ("Valores transpostos", "arrow-left-right"),
        ("Copiar tudo", "copy"),
        ("Recortar", "scissors"),
        ("Copiar", "copy"),
        ("Inserir células copiadas", "copy"),
        ("Células copiadas", "copy"),
        ("Inserir linha", "rows-3"),
        ("Inserir coluna", "columns-3"),
        ("Linha acima", "rows-3"),
        ("Linha abaixo", "rows-3"),
        ("Coluna à", "columns-3"),
        ("Linhas selecionadas", "rows-3"),
        ("Colunas selecionadas", "columns-3"),
        ("Inserir cliente", "user"),
        ("Inserir produto", "package"),
        ("Cliente", "user"),
        ("Produto", "package"),
        ("Excluir", "trash-2"),
        ("Ajustar a largura", "move-horizontal"),
        ("Largura da coluna", "move-horizontal"),
        ("Ajustar a altura", "move-vertical"),
        ("Altura da linha", "move-vertical"),
        ("Ocultar", "eye-off"),
        ("Reexibir", "eye"),
        ("Congelar a primeira linha", "panel-top"),
        ("Congelar a primeira coluna", "panel-left"),
        ("Congelar", "snowflake"),
        ("Descongelar", "sun"),
        ("Apagar", "delete"),
        ("Limpar o conteúdo", "delete"),
        ("Limpar a formatação", "paint-bucket"),
        ("Limpar tudo", "eraser"),
        ("Limpar todas as regras", "trash-2"),
        ("Limpar as regras", "eraser"),
        ("Limpar as marcas", "eraser"),
        ("Preencher para baixo", "arrow-down-to-line"),
        ("Pincel", "paintbrush"),
        ("Classificar de A", "arrow-down-a-z"),
        ("De A a Z", "arrow-down-a-z"),
        ("Classificar de Z", "arrow-up-z-a"),
        ("De Z a A", "arrow-up-z-a"),
        ("Formatação condicional", "highlighter"),
        ("Destacar células", "list-filter"),
        ("Maior que", "chevron-right"),
        ("Menor que", "chevron-left"),
        ("Entre", "arrow-left-right"),
        ("Igual a", "equal"),
        ("Texto que contém", "text-search"),
        ("Valores repetidos", "files"),
        ("Células vazias", "square-dashed"),
        ("Maiores e menores", "chart-bar-big"),
        ("Os 10 maiores", "trending-up"),
        ("Os 10 menores", "trending-down"),
        ("Acima da média", "chevrons-up"),
        ("Abaixo da média", "chevrons-down"),
        ("Escalas de cor", "palette"),
        ("Barras de dados", "chart-bar-big"),
        ("Mais cores", "palette"),
        ("Usar uma fórmula", "sigma"),
        ("Nova regra", "wand-sparkles"),
        ("Gerenciar regras", "settings-2"),
        ("Alterações dos outros", "users"),
        ("Quem alterou", "user-search"),
        ("Marcar o que os outros", "calendar-check"),
        ("Mostrar as marcas", "eye"),
        ("Marcas do que os outros", "user-pen"),
        ("Linhas de grade", "grid-3x3"),
        ("Quebras de página", "scissors-line-dashed"),
        ("Voltar as quebras", "rotate-ccw"),
        ("Área de impressão", "scan"),
        ("Repetir em cada página", "repeat"),
        ("Imprimir", "printer"),
        ("Em cima", "align-vertical-justify-start"),
        ("No meio", "align-vertical-justify-center"),
        ("Embaixo", "align-vertical-justify-end"),
        ("Geral", "hash"),
        ("Casas decimais", "decimals-arrow-right"),
        ("Sem casas", "decimals-arrow-right"),
        ("1 casa", "decimals-arrow-right"),
        ("2 casas", "decimals-arrow-right"),
        ("3 casas", "decimals-arrow-right"),
        ("4 casas", "decimals-arrow-right"),
        ("Separar o milhar", "ellipsis"),
        ("Moeda", "dollar-sign"),
        ("Porcentagem", "percent"),
        ("Data", "calendar"),
        ("Nova planilha", "file-plus"),
        ("Nova aba", "plus"),
        ("Renomear", "pencil"),
        ("Importar do Excel", "file-up"),
        ("Exportar para Excel", "file-down"),
        ("Mover para a esquerda", "arrow-left"),
        ("Mover para a direita", "arrow-right"),
        ("Abrir", "folder-open"),
        ("Para um funcionário", "id-card"),
        ("Para um cliente", "user"),
    };

    /// <summary>
    /// Ícone para o texto do item, ou null se nada casa.
    /// </summary>
    public static string Nome(string texto) {
        // Null, empty or whitespace-only text returns null before any matching, so blank items get
        // no icon.
        if (string.IsNullOrWhiteSpace(texto)) return null;
        // Rules are checked in order and the first prefix the text starts with wins. For example,
        // "Colar valores" matches the "Colar valores" rule and gets "clipboard-type" before the
        // generic "Colar" rule is reached. The match ignores case under the current culture, so
        // "colar valores" also matches.
        foreach (var (prefixo, icone) in Regras)
            if (texto.StartsWith(prefixo, StringComparison.CurrentCultureIgnoreCase)) return icone;
        // No prefix matched, so the item keeps no image.
        return null;
    }

    /// <summary>
    /// Põe ícone nos itens de um menu de contexto, recursivo e pulando o que já tem imagem.
    /// </summary>
    public static void Aplicar(ToolStripItemCollection itens, int px, Color? cor = null) {
        // Every item in the collection is visited, including ones that are not ToolStripMenuItem,
        // because the submenu recursion below does not depend on the image check.
        foreach (ToolStripItem item in itens) {
            // Only menu items without an image are touched, so an image set earlier, by the caller
            // or by a previous call to Aplicar, is never replaced.
            if (item is ToolStripMenuItem mi && mi.Image == null) {
                var nome = Nome(mi.Text);
                if (nome != null) {
                    // The icon is requested at size px and tinted with cor when a colour is given,
                    // so the same name can yield different images for different menus.
                    var img = IconesFolha.Icone(nome, px, cor);
                    // A null result leaves the item without an image, so a later call with the
                    // same menu can try again for that item.
                    if (img != null) mi.Image = img;
                }
            }
            // Any drop-down item with children is descended into with the same px and cor, so
            // nested submenus get icons at the same size and colour as the top level.
            if (item is ToolStripDropDownItem dd && dd.HasDropDownItems) Aplicar(dd.DropDownItems, px, cor);
        }
    }
}
