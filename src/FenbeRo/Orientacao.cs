using System;
using System.Collections.Generic;
using System.Linq;
using BrinoNor.Conf;
using ClosedXML.Excel;

namespace BrinoNor.FenbeRo;



// Orientação global da planilha do pedido/compra.
// Vertical = LIGADA (padrão):
//     cliente em LINHA, produto em COLUNA (lógica original).
// Vertical = DESLIGADA (rotaciona):
//     cliente em COLUNA, produto em LINHA.
// As regras de pintura acompanham o modo selecionado:
//     LinhaToda      → pinta a faixa inteira do cliente (modo padrão)
//     PrimeiraColuna → pinta o produto 1
//     SegundaColuna  → pinta o produto 2
//     PrimeirasColunas → pinta os N primeiros produtos
public static class Orientacao
{
    public enum ModoPintar { LinhaToda, PrimeiraColuna, SegundaColuna, PrimeirasColunas }

    // Lê direto do config: diz se a orientação é vertical ou não.
    public static bool Vertical => Config.ConfvendaCompra.PlanOrientacaoVertical;

    // Modo de pintura ativo
    public static ModoPintar Pintar { get; set; } = ModoPintar.LinhaToda;

    // Quantidade de colunas pintadas quando o modo é PrimeirasColunas
    public static int ColunasPintadas { get; set; } = 2;

    // Calcula (inicio, fim) dos produtos pintados conforme o modo e o último produto.
    public static (int inicio, int fim) PosicoesPintadas(int ultimoProduto)
    {
        // Values of zero or below are raised to 1, so every mode returns a range of at least one
        // product and start never exceeds end.
        ultimoProduto = Math.Max(1, ultimoProduto);
        switch (Pintar)
        {
            case ModoPintar.PrimeiraColuna: return (1, 1);
            // Clamped to the last product, so a sheet with a single product paints product 1
            // instead of a position past the end; with 5 products this gives (2, 2).
            case ModoPintar.SegundaColuna: return (Math.Min(2, ultimoProduto), Math.Min(2, ultimoProduto));
            // ColunasPintadas is held between 1 and the last product: with 2 requested and 1
            // product the range is (1, 1); with 10 requested and 4 products it is (1, 4).
            case ModoPintar.PrimeirasColunas: return (1, Math.Clamp(ColunasPintadas, 1, ultimoProduto));
            case ModoPintar.LinhaToda:
            default:
                return (1, ultimoProduto);
        }
    }

    // Célula da planilha em coordenadas lógicas.
    // "a" = eixo do cliente, "p" = eixo do produto.
    public static IXLCell Cel(IXLWorksheet ws, int a, int p)
        // normal (vertical): cliente=linha , produto=coluna
        // rotacionado      : cliente=coluna, produto=linha
        => Vertical ? ws.Cell(a, p) : ws.Cell(p, a);

    // Último produto no eixo dos produtos.
    public static int UltimoProduto(IXLWorksheet ws, int padrao = 30)
    {
        // Any failure while reading the sheet falls through to the default, so callers always
        // receive a number.
        try
        {
            // produto vertical    -> última célula da linha 1
            // produto rotacionado -> última célula da coluna 1
            var uc = Vertical ? ws.Row(1).LastCellUsed() : ws.Column(1).LastCellUsed();
            // In vertical mode the product axis is the columns, so the column number is taken;
            // when rotated, the row number is.
            if (uc != null) return Vertical ? uc.Address.ColumnNumber : uc.Address.RowNumber;
        }
        catch { }
        // Also reached when the header line is empty, giving 30 products unless another default is
        // passed.
        return padrao;
    }

    // Posições dos clientes (cada cliente é sua própria faixa).
    public static List<int> PosicoesDeCliente(IXLWorksheet ws)
    {
        // cliente vertical    -> um por LINHA
        // cliente rotacionado -> um por COLUNA
        if (!Vertical) return ws.ColumnsUsed().Select(c => c.ColumnNumber()).ToList();
        // Every used line counts, including a header line in line 1, so callers must skip it
        // themselves if needed.
        return ws.RowsUsed().Select(r => r.RowNumber()).ToList();
    }

    // Faixa pintada na posição lógica "a".
    // "a" é o eixo do cliente; o outro eixo vai do primeiro ao último produto.
    public static IXLRange Faixa(IXLWorksheet ws, int a, int ultimoProduto)
    {
        // Start and end follow the active paint mode, so this range spans only the painted
        // products rather than the whole band.
        var (pi, pf) = PosicoesPintadas(ultimoProduto);
        // normal      -> produto no eixo das COLUNAS : Range(linha a, coluna pi..pf)
        // rotacionado -> produto no eixo das LINHAS  : Range(linha pi..pf, coluna a)
        return Vertical
            ? ws.Range(a, pi, a, pf)
            : ws.Range(pi, a, pf, a);
    }

    // Insere uma nova faixa de cliente na posição lógica "a".
    public static void InserirCliente(IXLWorksheet ws, int a)
    {
        // The new band takes position "a" and the existing band there moves one line down or one
        // column right.
        if (Vertical) ws.Row(a).InsertRowsAbove(1);      // cliente = linha
        else ws.Column(a).InsertColumnsBefore(1);    // cliente = coluna
    }

    // ---------------------------------------------------------------------
    // MESMO ALGORITMO, mas operando direto no objeto COM do Excel (late-bound).
    // Retornam o tipo dinâmico da célula/faixa do Excel.
    // `ws` = planilha, `a` = posição do cliente.
    // ---------------------------------------------------------------------
    public static dynamic CelExcel(dynamic ws, int a, int p)
        => Vertical ? ws.Cells[a, p] : ws.Cells[p, a];

    public static dynamic FaixaExcel(dynamic ws, int a, int ultimoProduto)
    {
        // Same positions as Faixa, so both the workbook and Excel automation paths paint the same
        // cells.
        var (pi, pf) = PosicoesPintadas(ultimoProduto);
        return Vertical
            ? ws.Range[ws.Cells[a, pi], ws.Cells[a, pf]]
            : ws.Range[ws.Cells[pi, a], ws.Cells[pf, a]];
    }

    // ---------------------------------------------------------------------
    // Textos dinâmicos
    // ---------------------------------------------------------------------

    // "cliente → em que direção"
    public static string OndeCliente => Vertical ? "linha" : "coluna";

    // "produto → em que direção"
    public static string OndeProduto => Vertical ? "coluna" : "linha";
}
