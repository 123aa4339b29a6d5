/*
 * Holds a product, its supplier and a list of day strings, each defaulting to empty rather than
 * null.
 */
using System.Collections.Generic;

namespace BrinoNor.TabCompra;

internal class ImprNormal
{
    public string       Produto     { get; set; } = "";
    public string       Fornecedor  { get; set; } = "";
    public List<string> Dias        { get; set; } = new();
}
