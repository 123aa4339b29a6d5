using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrinoNor.Tarefas
{
    /// <summary>
    /// Uma tarefa: um conjunto de ações (gerar NF-e, criar boleto, imprimir, enviar no
    /// Whatsapp) aplicado aos pedidos de hoje, de ontem ou do próximo dia de entrega.
    /// Pode rodar sozinha num horário (Dias/Hora) ou só quando mandarem.
    /// </summary>
    public class Tarefa
    {
        public int Id { get; set; } = 0;
        public string Nome { get; set; } = "";
        public bool Ativa { get; set; } = true;

        /// <summary>0 = todos os clientes com pedido no dia escolhido; senão só este cliente.</summary>
        public int IdCliente { get; set; } = 0;
        public string NomeCliente { get; set; } = "";

        /// <summary>Hoje, ontem ou o próximo dia de entrega.</summary>
        public DiaPedido Dia { get; set; } = DiaPedido.Hoje;

        public List<AcaoTarefa> Acoes { get; set; } = new List<AcaoTarefa>();

        // ---- Agendamento. Se true, o sistema dispara sozinho nos Dias/Hora abaixo ----
        public bool Agendada { get; set; } = true;
        public int Hora { get; set; } = 19;
        public int Minuto { get; set; } = 0;
        /// <summary>Dom,Seg,Ter,Qua,Qui,Sex,Sáb.</summary>
        public bool[] Dias { get; set; } = new bool[] { true, true, true, true, true, true, true };

        public string WhatsAppDestino { get; set; } = "";

        public bool SemEnvioAutomatico { get; set; } = true;

        // ---- Controle de execução ----
        [JsonIgnore]
        public DateTime? UltimaExecucao { get; set; } = null;
        [JsonIgnore]
        public string UltimoResultado { get; set; } = "";

        /// <summary>
        /// Duplicate entries in Acoes do not change the answer.
        /// </summary>
        public bool Tem(AcaoTarefa acao) => Acoes.Contains(acao);

        public static string NomeAcao(AcaoTarefa a) => a switch
        {
            AcaoTarefa.GerarNfe => "Gerar NF-e do pedido",
            AcaoTarefa.GerarBoleto => "Gerar e registrar boleto",
            AcaoTarefa.ImprimirNfe => "Imprimir NF-e (DANFE)",
            AcaoTarefa.ImprimirBoleto => "Imprimir boleto",
            AcaoTarefa.ImprimirPedido => "Imprimir pedido",
            AcaoTarefa.EnviarNfe => "Enviar NF-e no WhatsApp",
            AcaoTarefa.EnviarBoleto => "Enviar boleto no WhatsApp",
            AcaoTarefa.EnviarPedidoPdf => "Enviar pedido em PDF no WhatsApp",
            AcaoTarefa.EnviarPedidoFotos => "Enviar foto do pedido no WhatsApp",
            _ => a.ToString()
        };

        static readonly string[] NomesDias = { "Dom", "Seg", "Ter", "Qua", "Qui", "Sex", "Sáb" };

        #region Resumos para o grid

        public string ResumoQuando()
        {
            if (!Agendada) return "Só manual";
            string d;
            switch (Dias.Count(x => x))
            {
                case 0: d = "Nenhum dia"; break;
                case 7: d = "Todo dia"; break;
                default:
                    // Only the Mon–Fri and Mon–Sat patterns get a short name. Any other mix lists
                    // the days, e.g. "Seg, Qua, Sex".
                    if (Dias.SequenceEqual(new[] { false, true, true, true, true, true, false })) d = "Seg a Sex";
                    else if (Dias.SequenceEqual(new[] { false, true, true, true, true, true, true })) d = "Seg a Sáb";
                    else d = string.Join(", ", Enumerable.Range(0, 7).Where(i => Dias[i]).Select(i => NomesDias[i]));
                    break;
            }
            return $"{d} às {Hora:00}:{Minuto:00}";
        }

        public string ResumoAcoes() =>
            string.Join(" → ", Acoes.OrderBy(a => a).Select(a => a switch
            {
                AcaoTarefa.GerarNfe => "NF-e",
                AcaoTarefa.GerarBoleto => "Boleto",
                AcaoTarefa.ImprimirNfe => "Imprime NF-e",
                AcaoTarefa.ImprimirBoleto => "Imprime boleto",
                AcaoTarefa.ImprimirPedido => "Imprime pedido",
                AcaoTarefa.EnviarNfe => "Whats NF-e",
                AcaoTarefa.EnviarBoleto => "Whats boleto",
                AcaoTarefa.EnviarPedidoPdf => "Whats PDF",
                AcaoTarefa.EnviarPedidoFotos => "Whats foto",
                _ => a.ToString()
            }));

        /// <summary>
        /// Zero means every customer with an order, matching the IdCliente rule.
        /// </summary>
        public string ResumoCliente() => IdCliente == 0 ? "Todos com pedido" : NomeCliente;

        public string ResumoDia()
        {
            switch (Dia)
            {
                case DiaPedido.Amanha: return "Pedido de amanhã";
                case DiaPedido.Ontem: return "Pedido de ontem";
                default: return "Pedido de hoje";
            }
        }
        #endregion

        /// <summary>Horário, no dia informado, em que a tarefa deveria rodar. Null = não roda nesse dia.</summary>
        public DateTime? HorarioDe(DateTime dia)
        {
            // Dias is indexed by DayOfWeek (Sunday = 0), so it must hold exactly seven entries.
            // Listar replaces any other length with seven false values.
            if (!Ativa || !Agendada || !Dias[(int)dia.DayOfWeek]) return null;
            // Example: Hora = 19, Minuto = 30 on any day gives that day at 19:30:00, with the
            // clock part of the argument dropped.
            return dia.Date.AddHours(Hora).AddMinutes(Minuto);
        }
    }
}
