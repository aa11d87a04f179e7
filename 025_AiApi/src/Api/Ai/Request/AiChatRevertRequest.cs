/*
 * Pairs a chat history with the version number to revert to.
 */
namespace AiApi.Api.Ai.Request
{
    public class AiChatRevertRequest
    {
        public AiChatHistoryRequest? History { get; set; }

        public int Version { get; set; }
    }
}
