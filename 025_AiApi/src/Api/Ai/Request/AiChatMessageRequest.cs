/*
 * Carries one new chat message with its media, optionally the history it continues, and a flag to
 * reexamine attachments.
 */
using System.Collections.Generic;

namespace AiApi.Api.Ai.Request
{
    public class AiChatMessageRequest
    {
        public string Message { get; set; } = string.Empty;
        public List<AiMediaRequest> Media { get; set; } = new();
        public AiChatHistoryRequest? History { get; set; }

        public bool ReexamineAttachments { get; set; }
    }
}
