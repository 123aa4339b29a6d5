namespace BrinoNor.WhatsApp;

/// <summary>Traz todo o histórico desde uma data, uma página de cada vez.</summary>
static class PuxarMensagens {
    public const int PorPagina = 100;

    /// <summary>Quantas páginas pedir no máximo antes de desistir.</summary>
    const int MaximoDePaginas = 80;

    /// <param name="aviso">Preenchido quando o histórico vem incompleto (limite do Whapi ou pedido de cancelamento).</param>
    public static async Task<(Dictionary<string, Mensagens> Mensagens, string Aviso)> Desde(long desde,
            Func<int, Task<PaginaMensagens>> pagina, Func<bool>? cancelado = null, int maxPaginas = MaximoDePaginas) {
        var puxadas = new Dictionary<string, Mensagens>();
        string aviso = "";
        int posicao = 0;
        string primeiroAnterior = "";
        for (int n = 0; n < maxPaginas; n++) {
            // The page is fetched before cancellation is checked, so a page fetched after a cancel
            // request is discarded.
            var lote = await pagina(posicao);
            if (cancelado?.Invoke() == true) break;
            // An empty raw page means the history has ended, so no warning is returned.
            if (lote.Bruto == 0) return (puxadas, aviso);   // não há mais mensagens
            // The same first id on two pages in a row means the offset stopped moving. Asking
            // again would loop until maxPaginas.
            if (lote.PrimeiroId.Length > 0 && lote.PrimeiroId == primeiroAnterior) {
                // Veio a mesma página de novo: não adianta pedir mais.
                return (puxadas, $"O Whapi não deixou puxar mais do que {puxadas.Count} mensagens; pode faltar o começo do período.");
            }
            primeiroAnterior = lote.PrimeiroId;
            bool chegouAoInicio = false;
            foreach (var m in lote.Lista) {
                if (m.Id.Length > 0 && m.Timestamp >= desde) puxadas.TryAdd(m.Id, m);
                else if (m.Id.Length > 0) chegouAoInicio = true;
            }
            // Páginas vêm da mais nova para a mais antiga: achar uma mensagem anterior a "desde" encerra o período.
            if (chegouAoInicio) return (puxadas, aviso);
            // The offset advances by the raw page size, not by how many messages were kept, so
            // filtering never makes a page repeat.
            posicao += lote.Bruto;
        }
        // Reaching maxPaginas (80 pages of 100 by default) ends with a warning, even when more
        // history exists.
        return (puxadas, $"Parei nas {puxadas.Count} mensagens mais recentes; pode faltar o começo do período.");
    }
}

/// <summary>Uma página do histórico (as mensagens + o tamanho da página e o id da primeira, para detectar repetição).</summary>
public sealed record PaginaMensagens(List<Mensagens> Lista, int Bruto, string PrimeiroId);
