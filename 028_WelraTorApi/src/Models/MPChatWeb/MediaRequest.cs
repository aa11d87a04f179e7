using WelraTor.Api.Models.Request;

namespace WelraTor.Api.Models.MPChatWeb
{
    /// <summary>
    /// One media item sent with a chat request: Content is a URL or base-64 data, as
    /// MediaSourceType says.
    /// </summary>
    public class MediaRequest
    {
        public string Identifier { get; set; } = string.Empty;
        public string Content { get; set; } = string.Empty;
        public string ContentType { get; set; } = string.Empty;
        public eMediaSourceType MediaSourceType { get; set; }
        public eMediaType MediaType { get; set; }
        public string Description { get; set; } = string.Empty;
    }
}
