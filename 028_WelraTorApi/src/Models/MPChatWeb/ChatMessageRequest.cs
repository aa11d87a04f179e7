/*
 * Carries a message's text and media, the chat history it belongs to, and a flag asking for
 * attachments to be re-examined.
 */
using System.Collections.Generic;

namespace WelraTor.Api.Models.MPChatWeb
{
    public class ChatMessageRequest
    {
        public string Message { get; set; } = string.Empty;

        public List<MediaRequest> Media { get; set; } = new List<MediaRequest>();
        public ChatHistoryRequest History { get; set; }
        public bool ReexamineAttachments { get; set; }
    }
}
