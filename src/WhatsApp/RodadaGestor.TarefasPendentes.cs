using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using BrinoNor.Tarefas;

namespace BrinoNor.WhatsApp
{
    internal sealed partial class RodadaGestor
    {       
        /// <summary>
        /// Escolha pendente do gestor. O usuário recebe uma lista numerada
        /// de tarefas e responde com os números.
        /// 
        /// Guarda as opções apresentadas, as já escolhidas, se aguarda
        /// confirmação e o momento em que a escolha foi criada.
        /// </summary>
        private sealed record TarefasPendentes(
            List<BrinoNor.Tarefas.Tarefa> Opcoes,
            List<BrinoNor.Tarefas.Tarefa> Escolhidas,
            bool Confirmando,
            DateTime Em);
    }
}
