/*
 * Describes one scheduled send: three attachment flags, a sender id, and separate WhatsApp and
 * email channels, each with contact, status, next send time and attempt count.
 */
using System;

namespace BrinoNor
{
    class ViewEnvioProgramado
    {


        public bool Danf { get; set; }

        public bool Xml { get; set; }
        public bool Boleto { get; set; }
        public ViewTipoEnvio WhatsApp { get; set; } = new();
        public ViewTipoEnvio Email { get; set; } = new();
        public string IdTransmissor { get; set; } = "";
    }

    class ViewTipoEnvio
    {


        public string Contato { get; set; } = "";
        public bool Status { get; set; }
        /// <summary>
        /// Defaults to the moment the object is created.
        /// </summary>
        public DateTime DhProximoEnvio { get; set; } = DateTime.Now;
        public int Tentativas { get; set; }



    }
}
