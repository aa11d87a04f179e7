namespace AiApi.Api.Ai.Request
{
    /// <summary>
    /// One media item sent with a request: Content is a URL, base64 data or plain text, as
    /// MediaSourceType says.
    /// </summary>
    public class AiMediaRequest
    {
        public string Identifier { get; set; } = string.Empty;
        public string Content { get; set; } = string.Empty;
        public string ContentType { get; set; } = string.Empty;
        public eAiMediaSourceType MediaSourceType { get; set; }
        public eAiMediaType MediaType { get; set; }
        public string Description { get; set; } = string.Empty;
    }
}
