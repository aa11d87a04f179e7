/*
 * Holds a heading, a changed flag and a preview text.
 */
namespace AiApi.Api.Ai.Result
{
    public class AiChixriVoInfo
    {
        public string Heading { get; set; } = string.Empty;
        public bool Changed { get; set; }
        public string Preview { get; set; } = string.Empty;
    }
}
