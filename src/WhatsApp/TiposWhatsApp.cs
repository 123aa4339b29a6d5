global using TipoContatoAgenda = BrinoNor.WhatsApp.TipoContato;
global using Tipomensagem = BrinoNor.WhatsApp.TipoMensagem;

namespace BrinoNor.WhatsApp;

/// <summary>Tipo da mensagem; vai como número no conversas.json, então a ordem não muda.</summary>
public enum TipoMensagem
{
    Texto, Imagem, Video, Audio, Voz, Documento, Figurinha, Localizacao, Contato, Outro, Sistema,
    // nomes do Whapi usados nas rodadas: são os mesmos tipos
    Text = Texto, texto = Texto, Gif = Video, Voice = Voz, Ptt = Voz, PTT = Voz
}

/// <summary>Como o número aparece nos cadastros; Desconhecido é o mesmo que Novo (não cadastrado).</summary>
public enum TipoContato { Novo, Cliente, Fornecedor, Ambos, Desconhecido = Novo }

/// <summary>O que a mensagem parece pedir (selo na conversa).</summary>
public enum TipoPedidoMsg { Nenhum, Pedido, Acrescentar, Diminuir, Retirar, Talvez }

/// <summary>Em qual cadastro o número vai ser gravado.</summary>
public enum AlvoCadastro { Cliente, Fornecedor }

/// <summary>O que o vigia decidiu fazer sozinho.</summary>
public enum AcaoDoVigia { LiberarLeitura, ReligarConsulta, ReabrirWebhook }

/// <summary>O que a rodada de pedidos usa da tela do WhatsApp (ChatWhatsApp).</summary>
internal interface IRodadaHost
{
    CacheWhatsApp Cache { get; }
    string MeuNumero { get; }
    Mensagens? EnviarTextoRodada(string chatId, string nome, string texto);
    Mensagens? EnviarArquivoRodada(string chatId, string nome, string caminho, string legenda);
    Task<bool> BaixarMidiaRodada(Mensagens m);
    void AoLerMidia(Mensagens m, string texto);
    Task<Reimportacao> ReimportarDesde(long desde);
    WebhookEstado EstadoWebhook { get; }
    void AplicarWebhook();
    Task CarregarChatsAsync();
}
