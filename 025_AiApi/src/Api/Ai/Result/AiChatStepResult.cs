using AiApi.Api.Ai.Request;
using AiApi.Definition;

namespace AiApi.Api.Ai.Result
{
    /// <summary>
    /// Result of an interactive chat turn (start, send, revert): the chat it belongs to and the step
    /// it made.
    /// </summary>
    public class AiChatStepResult : AiRestResult
    {
        public string ChatId { get; set; } = string.Empty;

        public AiChatStep? Step { get; set; }

        public AiChatStepResult() : base()
        {
        }

        public AiChatStepResult(Utility.Status.eStatus eStatus, System.Exception? cException = null) : base(eStatus, cException)
        {
        }

        public AiChatStepResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
        {
        }
    }
}
