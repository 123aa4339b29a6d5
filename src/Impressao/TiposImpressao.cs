namespace BrinoNor.Impressao
{
    /// <summary>Papel da impressão. Termica/Térmica e Normal são os nomes antigos dos mesmos papéis.</summary>
    public enum TipoPapel
    {
        PapelTermico80,
        Papel_A4,
        Papel_A5,
        Termica = PapelTermico80,
        Térmica = PapelTermico80,
        Normal = Papel_A4,
    }

    /// <summary>O que vai no cabeçalho impresso (gravado como número nas configurações).</summary>
    public enum TipoCabeçario
    {
        Nome,
        Logo,
        LogoNome,
        Logo_Nome = LogoNome,
    }

    /// <summary>Alinhamento horizontal de um texto no documento.</summary>
    public enum AlinhaDoc { Esquerda, Centro, Direita }

    /// <summary>Relatório que Imprimir, PDF e Fotos geram.</summary>
    public enum TipoRelatorioImpressao { Pedidos, ProdDetalhado, TotalProd, TotalPedidos, SomenteQnt }

    /// <summary>Linha do documento: as de item não marcam Tipo, por isso Item (= Texto) é o padrão.</summary>
    public enum TipoLinhaDoc { Item, Texto = Item, Grupo, Subtotal }

    /// <summary>Como o valor de uma coluna de RelatorioTabela é escrito.</summary>
    public enum TipoColunaRel { Texto, Numero, Moeda, Data }

    /// <summary>Detalhe do relatório de lucros em PDF.</summary>
    public enum ModoLucro { Resumido, PorDia, Completo }
}
