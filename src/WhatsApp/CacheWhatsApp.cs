using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace BrinoNor.WhatsApp
{
    public class Mensagens
    {
        /// <summary>
        /// Empty by default so the JSON round trip never yields null strings.
        /// </summary>
        public string Id { get; set; } = "";                   // ID da mensagem no WhatsApp (serve p/ marcar como lida)
        public string ChatId { get; set; } = "";               // conversa (numero@c.us ou id do grupo)...
        public string Autor { get; set; } = "";                // ...quem mandou (no privado igual ao ChatId)
        public bool Minha { get; set; }                        // enviada por mim ou por outro (vem do outro celular)
        public string Mensagem { get; set; } = "";             // texto da mensagem ou legenda da midia
        public long Timestamp { get; set; }                    // epoch em segundos (como vem do WhatsApp)
        [JsonIgnore]
        public DateTime Data => DateTimeOffset.FromUnixTimeSeconds(Timestamp).LocalDateTime;

        // Midia: audio, imagem, video ou documento
        public TipoMensagem Tipo { get; set; }
        public string MidiaId { get; set; } = "";              // id no WhatsApp, p/ pedir o arquivo ao baixar
        public string NomeArquivo { get; set; } = "";          // nome original do arquivo (documento)
        public string MimeType { get; set; } = "";             // tipo real (audio/ogg etc)
        public bool Transcrita { get; set; }                   // audio ja transcrito pela IA? (nao repete/cobra de novo)
        public string CaminhoArquivo { get; set; } = "";       // caminho na pasta da conta (cache de midia)
        public int Duracao { get; set; }                       // duracao do audio, em segundos
        public string CaminhoPreview { get; set; } = "";       // miniatura da imagem (cache, so aparece na conversa)
        [JsonIgnore]
        public string PreviewBase64 { get; set; } = "";        // miniatura na hora do envio (antes do PC guardar)
        public string Link { get; set; } = "";                 // link "ve a mensagem" (tipo grupo/X / privado/X)
        [JsonIgnore]
        public string ErroMidia { get; set; } = "";            // falha ao baixar (so na execucao)
        public string Status { get; set; } = "";               // pendente/enviada/entregue/lida/falhou
    }

    // Conversa com historico: usado tanto na lista de conversas quanto no cache (conversas.json)
    public class Conversas
    {
        public string Id { get; set; } = "";                   // chatId no WhatsApp (numero@c.us ou grupo@g.us)
        public string Numero { get; set; } = "";               // so os numeros/telefone do contato
        public string Nome { get; set; } = "";                 // nome de exibicao (pushname/contato)
        public bool EhGrupo { get; set; }
        public string UltimaMsg { get; set; } = "";            // resumo da ultima mensagem
        public long UltimaData { get; set; }                   // epoch segundos da ultima mensagem
        public int NaoLidas { get; set; }
        public long LidoAte { get; set; }                      // epoch da msg lida mais recente
        public bool Silenciada { get; set; }                   // nao recebe aviso sonoro (escolhido na propria conversa)
        public string CaminhoFoto { get; set; } = "";          // foto de perfil (cache)

        public List<Mensagens> Mensagens { get; set; } = new List<Mensagens>();
        [JsonIgnore]
        public string Titulo => Nome.Length <= 0 ? Numero : Nome;
    }

    public class CacheWhatsApp
    {
        /// <summary>
        /// Older messages beyond this count are dropped on save, because the code removes from the
        /// start of the list, which must be kept oldest first.
        /// </summary>
        private const int MaximoPorConversa = 300;             // no maximo 300 mensagens por conversa no cache

        public Dictionary<string, Conversas> Conversas { get; set; } = new Dictionary<string, Conversas>();
        public long UltimoTs { get; set; }                     // marca de sincronizacao
        [JsonIgnore]
        public string Conta { get; set; } = "";                // "" = conta principal, ou o nome do login alternativo (preenchido na carga)
        [JsonIgnore]
        public bool Alterado { get; set; }                     // tem coisa nao salva?

        // Pasta da conta: config/WhatsApp na principal, config/WhatsApp/<login> nas alternativas
        public static string PastaConta(string conta) =>
            Path.Combine(Global.DiretorioConfigInterno, "WhatsApp", conta);

        // Cache de midia tambem fica separado por conta
        public static string PastaMidia(string conta) => Path.Combine(PastaConta(conta), "Midia");

        private string Arquivo => Path.Combine(PastaConta(Conta), "conversas.json");

        public static CacheWhatsApp Carregar(string conta)
        {
            // A missing, unreadable or "null" file leaves an empty cache, so callers always get an
            // object.
            var cache = new CacheWhatsApp();
            try
            {
                string arq = Path.Combine(PastaConta(conta), "conversas.json");
                if (File.Exists(arq))
                    cache = JsonConvert.DeserializeObject<CacheWhatsApp>(File.ReadAllText(arq)) ?? new CacheWhatsApp();
            }
            catch (Exception erro) { Global.Log("WhatsApp: erro ao ler o cache: " + erro.Message, "WhatsApp"); }
            cache.Conta = conta;
            return cache;
        }

        public void Salvar()
        {
            if (!Alterado) return;
            // Cleared before writing so changes made during the save mark it dirty again. The
            // catch sets it back to true so the next call retries.
            Alterado = false;
            try
            {
                //guarda no maximo as ultimas N mensagens de cada conversa
                foreach (var c in Conversas.Values)
                    if (c.Mensagens.Count > MaximoPorConversa)
                        c.Mensagens.RemoveRange(0, c.Mensagens.Count - MaximoPorConversa);
                //serializa antes (ninguem mexe na lista enquanto o JSON sai)
                string json = JsonConvert.SerializeObject(this, Formatting.None);
                Directory.CreateDirectory(PastaConta(Conta));
                string tmp = Arquivo + ".tmp";
                File.WriteAllText(tmp, json);                                             // salva num temporario
                // Writing to a .tmp file and then moving it over the target means a crash
                // mid-write leaves the previous conversas.json intact.
                File.Move(tmp, Arquivo, true);                                            // e troca de uma vez so (nunca fica meio escrito)
            }
            catch (Exception erro) { Alterado = true; Global.Log("WhatsApp: erro ao salvar o cache: " + erro.Message, "WhatsApp"); }
        }
    }
}
