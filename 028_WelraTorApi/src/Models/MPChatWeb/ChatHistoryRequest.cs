/*
 * Bundles a chat id, the document-generation request behind the chat, and the list of its steps.
 */
using System.Collections.Generic;

namespace WelraTor.Api.Models.MPChatWeb
{
    public class ChatHistoryRequest
    {
        public string ChatId { get; set; } = string.Empty;

        public GenerateDocumentRequest Request { get; set; }
        public List<ChatStep> Steps { get; set; } = new List<ChatStep>();
    }
}
