namespace AiApi.Api.Ai.Result
{
    /// <summary>
    /// A next prompt the chat agent proposes.
    /// </summary>
    public class AiChatAgentSuggestion
    {
        public string Title { get; set; } = string.Empty;
        public string Prompt { get; set; } = string.Empty;
    }
}
