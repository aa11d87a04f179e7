using AiApi.Api.Ai.Request;

namespace AiApi.Api.Ai.Result
{
    /// <summary>
    /// An image made in a chat step from one of its image prompts.
    /// </summary>
    public class AiChatImage
    {
        public string Prompt { get; set; } = string.Empty;
        public eAiMediaSourceType MediaSourceType { get; set; }
        public string Content { get; set; } = string.Empty;
    }
}
