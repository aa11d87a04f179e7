namespace WelraTor.Api.Models.MPChatWeb
{
    /// <summary>
    /// One context item of a chat or project: Content is read as SourceType says.
    /// </summary>
    public class ContextRequest
    {
        public string Name { get; set; } = string.Empty;
        public string Content { get; set; } = string.Empty;
        public eAiContextSourceType SourceType { get; set; }
    }
}
