/*
 * Groups a text with an input and an output language, each starting as an empty string.
 */
namespace AiApi.Api.Ai.Request
{
    public class AiTranslationRequest
    {
        public string Text { get; set; } = string.Empty;
        
        public string LangInput { get; set; } = string.Empty;

        public string LangOutput { get; set; } = string.Empty;
    }
}
