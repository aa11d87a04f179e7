/*
 * Holds page text with left, center or right alignment; Text starts as an empty string.
 */
namespace AiApi.Api.Ai.Request
{
    public enum eAiTextAlign
    {
        Left,
        Center,
        Right
    }
}

namespace AiApi.Api.Ai.Request
{
    public partial class AiPageDecorationRequest
    {
        public eAiTextAlign Align { get; set; }

        public string Text { get; set; } = string.Empty;
    }
}
