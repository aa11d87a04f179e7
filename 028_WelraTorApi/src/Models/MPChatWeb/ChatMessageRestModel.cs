/*
 * Describes one chat message: its ids, sender and recipient with their holder types, title and
 * text, typology, recipient typology and state. It also carries media, a command and topic, the
 * sender's name and avatar, an owner guid, a related id and the entry time.
 */
using WelraTor.Api.Models.Request;
using System;

namespace WelraTor.Api.Models.MPChatWeb
{
    public class ChatMessageRestModel
    {
        public int Oid { get; set; }

        public string Identifier { get; set; }

        public int ChatOid { get; set; }

        /// <summary>
        /// The chat is referenced both by numeric ChatOid and by string ChatIdentifier, and the two
        /// are set independently.
        /// </summary>
        public string ChatIdentifier { get; set; }

        public int FromOid { get; set; }

        public int ToOid { get; set; }

        public eHolderType FromType { get; set; }

        public eHolderType ToType { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// XData and MessageData are plain strings, while Data holds a typed
        /// ChatMessageDataRestModel. Nothing in this class converts between them or keeps them in
        /// step.
        /// </summary>
        public string XData { get; set; }
        public string MessageData { get; set; }

        public ChatMessageDataRestModel Data { get; set; }

        public eTypology Type { get; set; }

        public eRecipientTypology RecipientType { get; set; }

        public eMessageState State { get; set; }

        public AttachmentRestModel Media { get; set; }

        public DateTime Entry { get; set; }


        public string Command { get; set; }

        public string Topic { get; set; }

        public string FromName { get; set; }

        public BaseAttachmentRestModel FromAvatar { get; set; }

        public string GuidOwner { get; set; }

        public Int32 RelatedId { get; set; }
    }
}
