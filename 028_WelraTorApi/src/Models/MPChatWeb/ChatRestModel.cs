/*
 * Extends the ticket model with chat data: identifier, name, type, avatar, related item, members,
 * last message, unread count and a display URL.
 */
using WelraTor.Api.Models.Request;
using System;
using System.Collections.Generic;

namespace WelraTor.Api.Models.MPChatWeb
{
    public class ChatRestModel : TicketRestModel
    {


        public string Identifier { get; set; }

        public string Name { get; set; }

        public eChatType ChatType { get; set; }

        /// <summary>
        /// Nullable, so a chat without an update time carries null rather than a default date.
        /// </summary>
        public DateTime? Update { get; set; }

        /// <summary>
        /// Avatar del destinatario
        /// </summary>
        public AttachmentRestModel Avatar { get; set; }

        public AttachmentRestModel RelatedItem { get; set; }

        /// <summary>
        /// Members and LastMessage have no initializer and stay null unless they are filled.
        /// </summary>
        public List<ChatMemberRestModel> Members { get; set; }

        public ChatMessageRestModel LastMessage { get; set; }

        public int UnreadMessagesCount { get; set; }

        /// <summary>
        /// Url per aprire la rappresentazione grafica del record
        /// </summary>
        public string ShowUrl { get; set; }

    }
}
