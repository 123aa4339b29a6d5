namespace BrinoNor.FenbeRo;

/// <summary>
/// Coluna de quantidade de itens por caixa no produto.
/// Usada para o cliente pedir caixa e o sistema converter em itens.
/// </summary>
public static class ProdutoCaixa
{
    private static readonly object trava = new object();
    private static bool? existe;

    public static bool Garantir()
    {
        lock (trava)
        {
            // The result is cached for the process lifetime, including a failure, so the schema is
            // checked at most once.
            if (existe.HasValue) return existe.Value;
            try
            {
                // Checks again after ALTER so the cached value reflects the actual table, not just
                // the fact that the statement ran.
                bool Tem() => MySql.ReadMySql("show columns from produtos like 'QntCaixa'", 0).Rows.Count > 0;
                if (!Tem())
                    MySql.WriteMySql("alter table produtos add column QntCaixa int not null default 1", 0);
                existe = Tem();
            }
            catch { existe = false; }
            return existe.Value;
        }
    }
}
