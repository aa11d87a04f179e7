/*
 * Message delivery states, numbered from Unsent (0) up to Completed (4).
 */
namespace WelraTor.Api.Models.MPChatWeb
{
    public enum eMessageState
    {
        Unsent,
        Sent,
        Received,
        Seen,
        Completed
    }
}
