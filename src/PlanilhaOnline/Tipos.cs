namespace BrinoNor.PlanilhaOnline;

/// <summary>O tipo de uma regra condicional; vai como número no JSON da aba, na ordem de <see cref="RegraCondicional.Nomes"/>.</summary>
internal enum TipoRegra
{
    Maior, MaiorIgual, Menor, MenorIgual, Entre, ForaDe, Igual, Diferente, Contem, NaoContem, ComecaCom, TerminaCom,
    Vazia, NaoVazia, Duplicados, Unicos, Maiores, Menores, AcimaMedia, AbaixoMedia, Escala, Barra, Formula,
    MaioresDez = Maiores, MenoresDez = Menores,
}

/// <summary>Tipos dos pedaços de uma fórmula lida por <see cref="MotorFormulas"/>.</summary>
internal enum TipoTok { Num, Texto, Ref, Aba, Nome, Op, Abre, Fecha, Sep, DoisPontos, Erro, Invalido }

/// <summary>Alinhamento horizontal (vai como número no estilo da célula). Geral: a coluna decide pelo valor.</summary>
internal enum AlinhaH { Geral, Esquerda, Centro, Direita }

/// <summary>Alinhamento vertical (vai como número no estilo da célula). Baixo é o padrão do XLSX.</summary>
internal enum AlinhaV { Baixo, Meio, Cima }

/// <summary>Como a impressão cabe no papel; na ordem da caixa "tamanho" da tela de impressão.</summary>
internal enum AjusteImpressao { Percentual, Largura, Pagina }

/// <summary>As bordas do menu Bordas.</summary>
internal enum TipoBorda { Todas, Externa, ExternaGrossa, Baixo, Nenhuma }

/// <summary>Qual linha azul da vista de páginas foi puxada.</summary>
internal enum TipoLinhaQuebra { Quebra, Inicio, Fim }

/// <summary>O que entra ao colar.</summary>
internal enum ModoColar { Tudo, Valores, Formulas, Formatos, SoCondicional, FormatacaoCondicional = SoCondicional }

/// <summary>O papel de uma célula nas áreas de entrada: cliente, produto ou nenhum.</summary>
internal enum TipoCadastro { Nenhum, Cliente, Produto }

/// <summary>Ponto de partida da procura da soma automática.</summary>
internal struct Fronteira { public int l, c; }
