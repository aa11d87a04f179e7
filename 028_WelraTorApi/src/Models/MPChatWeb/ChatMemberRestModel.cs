using System;

namespace WelraTor.Api.Models.MPChatWeb
{
    /// <summary>
    /// Links one participant to a chat, by user, by person, or both.
    /// </summary>
    public class ChatMemberRestModel
    {
        /// <summary>
        /// Chiave Primaria (Serve per gestire le funzioni)
        /// </summary> 
        public int Oid { get; set; }

        /// <summary>
        /// Id record della Chat
        /// </summary>
        public int ChatOid { get; set; }

        /// <summary>
        /// Id Record dellutente
        /// </summary>
        public int UserOid { get; set; }

        /// <summary>
        /// Id Record della persona
        /// </summary>
        public int PersonOid { get; set; }

        /// <summary>
        /// Id del Ruolo di chi partecipa
        /// </summary>
        public eRole Role { get; set; }

        /// <summary>
        /// Data di Ingresso della persona nella chat
        /// </summary>
        public DateTime Entry { get; set; }
    }
}
