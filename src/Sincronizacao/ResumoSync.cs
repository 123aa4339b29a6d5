/*
 * Collects the counts and messages of one synchronization run. MexeuNoBanco tells whether anything
 * was imported, and Texto turns the result into a single summary line.
 */
using System.Collections.Generic;

namespace BrinoNor.Sincronizacao;

internal sealed class ResumoSync
{
    public int ImportadosCadastros, ImportadosPedidos, ImportadosPrecos, ImportadosGastos;
    public int ImportadosTabela, ImportadosPromocoes;
    public int Erros, Enviados, SemMudanca, PendentesApp, Removidos;

    public int Reenviar;

    public int Acessos;
    public bool ChaveWhatsApp;

    /// <summary>Itens que ficaram de fora desta vez; são contados como 'Adiados'.</summary>
    public HashSet<string> Esperando = new();

    public bool ContaBloqueada;

    public bool AppDesativado;
    public string Erro = "";
    public List<string> Avisos = new();
    public bool Falhou;

    /// <summary>
    /// Only the import counters count here. Items sent to or removed from the app leave this false.
    /// </summary>
    public bool MexeuNoBanco => ImportadosCadastros + ImportadosPedidos + ImportadosPrecos
                              + ImportadosGastos + ImportadosTabela + ImportadosPromocoes > 0;

    /// <summary>
    /// Esperando is a set, so an item added twice is counted once.
    /// </summary>
    public int Adiados => Esperando.Count;

    public string Texto()
    {
        // When the run failed, only Erro is returned and every counter is ignored.
        if (Falhou) return Erro;
        var partes = new List<string>();
        if (ImportadosPedidos > 0) partes.Add(ImportadosPedidos + " pedido(s) importado(s)");
        if (ImportadosCadastros > 0) partes.Add(ImportadosCadastros + " cadastro(s) importado(s)");
        if (ImportadosPrecos > 0) partes.Add(ImportadosPrecos + " preço(s) alterado(s) pelo app");
        if (ImportadosGastos > 0) partes.Add(ImportadosGastos + " gasto(s) do app");
        if (ImportadosTabela > 0) partes.Add(ImportadosTabela + " linha(s) da tabela semanal do site");
        if (ImportadosPromocoes > 0) partes.Add(ImportadosPromocoes + " promoção(ões) do app");
        if (Enviados > 0) partes.Add(Enviados + " item(ns) enviado(s) ao app");
        if (Erros > 0) partes.Add(Erros + " com erro");
        if (Adiados > 0) partes.Add(Adiados + " esperando outro cadastro");
        if (PendentesApp > 0) partes.Add(PendentesApp + " aguardando importar antes de atualizar o app");
        if (Removidos > 0) partes.Add(Removidos + " removido(s) do app");
        if (Reenviar > 0) partes.Add(Reenviar
            + " item(ns) que o servidor não tinha: vão de novo na próxima sincronização");
        if (Acessos > 0) partes.Add("acesso de " + Acessos + " funcionário(s) atualizado no servidor");
        if (ChaveWhatsApp) partes.Add("chave do WhatsApp de compras guardada no servidor");
        // Nonzero parts are joined with " · " in the order above, so 2 orders and 1 error give "2
        // pedido(s) importado(s) · 1 com erro.", and with nothing to report the text is "Tudo em
        // dia.".
        return partes.Count == 0 ? "Tudo em dia." : string.Join(" · ", partes) + ".";
    }
}
