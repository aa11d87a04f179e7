/*
 * Pairs a target version number with the chat history it applies to.
 */
namespace WelraTor.Api.Models.MPChatWeb
{
    public class ChatRevertRequest
    {
        public int Version { get; set; }
        public ChatHistoryRequest History { get; set; }
    }
}
