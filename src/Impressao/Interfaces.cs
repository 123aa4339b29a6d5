using System.Drawing;

namespace BrinoNor.Impressao
{
    /// <summary>Abstração do backend de desenho — desenha UM documento (recibo ou orçamento) numa posição X,Y.</summary>
    internal interface IPincelDoc
    {
        /// <summary>
        /// Returns the text width in the same units as the x, y and largura values passed to the
        /// drawing methods.
        /// </summary>
        double Medir(string texto, FonteDoc fonte);
        double AlturaLinha(FonteDoc fonte);
        void Texto(string texto, FonteDoc fonte, Color cor, double x, double y, double largura, AlinhaDoc alinha = AlinhaDoc.Esquerda);
        void Retangulo(double x, double y, double largura, double altura, Color? fundo, Color? borda = null, double espessura = 0.6);
        void Linha(double x1, double y1, double x2, double y2, Color cor, double espessura);
        /// <summary>Logo carregada, ou null se não houver.</summary>
        LogoDoc? Logo(string caminho);
        void Imagem(LogoDoc logo, double x, double y, double largura, double altura);
    }

    /// <summary>Logo já carregada por backend de impressão. <see cref="Handle"/> é o objeto de imagem da lib de desenho.</summary>
    internal sealed class LogoDoc
    {
        public object Handle;
        public int LarguraPx, AlturaPx;
        /// <summary>
        /// Holds a reference that must outlive Handle, since the image object may still read from
        /// it while it is drawn.
        /// </summary>
        public object? Manter; // referência mantida viva enquanto a logo for usada (ex.: MemoryStream).
        public LogoDoc(object handle, int larguraPx, int alturaPx, object? manter = null) { Handle = handle; LarguraPx = larguraPx; AlturaPx = alturaPx; Manter = manter; }
    }

    /// <summary>Pincel que só mede texto e altura de linha e descarta todo desenho — serve para calcular o layout
    /// sem desenhar.</summary>
    internal sealed class PincelMedidor : IPincelDoc
    {
        /// <summary>
        /// Measuring and logo loading go to the real backend so the measured layout matches what is
        /// later drawn; every drawing call is ignored.
        /// </summary>
        private IPincelDoc _real;
        public PincelMedidor(IPincelDoc real) => _real = real;
        public double Medir(string texto, FonteDoc fonte) => _real.Medir(texto, fonte);
        public double AlturaLinha(FonteDoc fonte) => _real.AlturaLinha(fonte);
        public void Texto(string texto, FonteDoc fonte, Color cor, double x, double y, double largura, AlinhaDoc alinha) { }
        public void Retangulo(double x, double y, double largura, double altura, Color? fundo, Color? borda = null, double espessura = 0.6) { }
        public void Linha(double x1, double y1, double x2, double y2, Color cor, double espessura) { }
        /// <summary>
        /// Loads the logo for real so the layout pass gets the same logo sizes and null result as
        /// the drawing pass.
        /// </summary>
        public LogoDoc? Logo(string caminho) => _real.Logo(caminho);
        public void Imagem(LogoDoc logo, double x, double y, double largura, double altura) { }
    }
}
