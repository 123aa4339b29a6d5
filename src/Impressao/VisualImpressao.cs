using System.Drawing.Drawing2D;

namespace BrinoNor.Impressao;

// Acabamento visual dos diálogos de impressão: botões estilizados, ícones e atalhos ENTER/ESC.
internal static class VisualImpressao
{
    /// <summary>
    /// The caller owns the new bitmap it returns; it is always square.
    /// </summary>
    public static Image Icone(Image imagem, int tamanho = 26) => new Bitmap(imagem, tamanho, tamanho);

    // Botão com ícone à esquerda do texto.
    public static void ComIcone(Button bt, Image imagem)
    {
        bt.Image = Icone(imagem);
        bt.ImageAlign = ContentAlignment.MiddleLeft;
        bt.TextImageRelation = TextImageRelation.ImageBeforeText;
        bt.Padding = new Padding(8, 0, 8, 0);
    }

    // outros: botões secundários
    public static void Aplicar(Form janela, Panel principal, Panel carregando,
        Button acaoPrincipal, Button sair, Button cancelar, Button fecharErros, params Button[] outros)
    {
        Tela.EstilizarBotao(acaoPrincipal, Tela.Verde);
        Tela.EstilizarBotao(sair);
        Tela.EstilizarBotao(cancelar);
        if (fecharErros != null) Tela.EstilizarBotao(fecharErros);
        foreach (var bt in outros) Tela.EstilizarBotao(bt);

        // ENTER/ESC como em todo diálogo do sistema
        janela.KeyPreview = true;
        janela.AcceptButton = acaoPrincipal;
        // KeyPreview makes the form receive Escape before the focused control does.
        janela.KeyDown += (_, e) =>
        {
            if (e.KeyCode != Keys.Escape) return;
            e.Handled = e.SuppressKeyPress = true;
            // Escape closes the window when no work is running; during the error phase it closes
            // the error list; otherwise it cancels the work in progress.
            if (!carregando.Visible) sair.PerformClick();                                    // principal
            else if (fecharErros != null && fecharErros.Visible) fecharErros.PerformClick(); // fase de erros
            else cancelar.PerformClick();
        };
    }
}
