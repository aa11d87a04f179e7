namespace WelraTor.Api.Models.MPChatWeb
{
    /// <summary>
    /// An image made in a chat step from one of its image prompts.
    /// </summary>
    public class ChatImage
    {
        public string Prompt { get; set; } = string.Empty;
        public string Content { get; set; } = string.Empty;
        public eMediaSourceType MediaSourceType { get; set; }
    }
}
