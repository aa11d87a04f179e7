using AiApi.Api.Ai.Request;

namespace AiApi.Api.Ai.Result
{
    /// <summary>
    /// A media item the chat agent looked at or produced in its turn.
    /// </summary>
    public class AiChatAgentMedia
    {
        public string Identifier { get; set; } = string.Empty;
        public eAiMediaType MediaType { get; set; }
        public string Description { get; set; } = string.Empty;
    }
}
