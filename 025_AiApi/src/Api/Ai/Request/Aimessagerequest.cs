/*
 * Groups a message, an output language and two instruction lists, all initialized empty rather
 * than null, so the lists accept items directly.
 */
using System.Collections.Generic;

namespace AiApi.Api.Ai.Request
{
    public class AiMessageRequest
    {
        public string Message { get; set; } = string.Empty;

        public string OutputLang { get; set; } = string.Empty;

        public List<string> InstructionForContext { get; set; } = new List<string>();

        public List<string> InstructionForOutput { get; set; } = new List<string>();
    }
}
