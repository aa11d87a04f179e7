/*
 * Reply to a chat message: the output text and its language, the echoed input, and token counts
 * for input and output, plus the base status. AiChatSendMessagePost returns this type and builds
 * one with eStatus.ERROR when its call throws.
 */
using AiApi.Definition;

namespace AiApi.Api.Ai.Result
{
    public class AiChatMessageResult : AiRestResult
    {
        public string? MessageOutput { get; set; }
        public string? LangOutput { get; set; }
        public string? MessageInput { get; set; }
        public int TokenInput { get; set; }
        public int TokenOutput { get; set; }

        public AiChatMessageResult() : base()
        {
        }

        public AiChatMessageResult(Utility.Status.eStatus eStatus, System.Exception? cException = null) : base(eStatus, cException)
        {
        }

        public AiChatMessageResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
        {
        }
    }
}
