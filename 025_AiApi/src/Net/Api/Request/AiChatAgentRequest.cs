/*
 * Request body for a chat agent call: a provider, media items, prompt lines and general context.
 * Every list starts empty rather than null.
 */
using System.Collections.Generic;

namespace AiApi.Net.Api.Request
{
    public class AiChatAgentRequest
    {
        public Api.Ai.Request.eAiProvider Provider { get; set; } = Api.Ai.Request.eAiProvider.GeminiAI;
        public List<AiApi.Api.Ai.Request.AiMediaRequest> Media { get; set; } = new List<AiApi.Api.Ai.Request.AiMediaRequest>();
        public List<string> Prompt { get; set; } = new List<string>();
        public List<AiApi.Api.Ai.Request.AiContextRequest> GeneralContext { get; set; } = new List<AiApi.Api.Ai.Request.AiContextRequest>();
    }
}
